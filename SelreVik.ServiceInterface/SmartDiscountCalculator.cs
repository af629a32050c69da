/*
 * Applies a chained discount text such as "10%+5" to an amount: the constructor stores the text
 * and the amount, then Calculate or TryCalculate fills AmountDiscount and AmountOutput. The two
 * methods run the same parsing and arithmetic. They differ only in how a parse failure is
 * reported: Calculate silently falls back to no discount, while TryCalculate returns false with a
 * message. The public properties can change the inputs between calls, and the results are only
 * recomputed when one of the methods is called again.
 */
using System;
using System.Linq;
using Microsoft.VisualBasic;
using ServiceStack;
using ServiceStack.Data;
using ServiceStack.DataAnnotations;
using ServiceStack.OrmLite;
using ServiceStack.Text;
using SelreVik.ServiceModel;
using SmartAccLibrary;
using System.Windows.Forms;

namespace SelreVik.ServiceInterface;

/// <summary>
/// This class is used to calculate discount
/// </summary>
public class SmartDiscountCalculator
{
    /// <summary>
    /// Discount Type input
    /// </summary>
    private string FDiscountType;
    public string DiscountType
    {
        get { return FDiscountType; }
        set { FDiscountType = value; }
    }

    /// <summary>
    /// Amount input
    /// </summary>
    private decimal FAmountInput;
    public decimal AmountInput
    {
        get { return FAmountInput; }
        set { FAmountInput = value; }
    }

    /// <summary>
    /// Amount discount
    /// </summary>
    private decimal FAmountDiscount;
    public decimal AmountDiscount
    {
        get { return FAmountDiscount; }
        set { FAmountDiscount = value; }
    }

    /// <summary>
    /// Amount output
    /// </summary>
    private decimal FAmountOutput;
    public decimal AmountOutput
    {
        get { return FAmountOutput; }
        set { FAmountOutput = value; }
    }

    /// <summary>
    /// Class constructor
    /// </summary>
    public SmartDiscountCalculator(string DiscType, decimal AmtInput)
    {
        FDiscountType = DiscType;
        FAmountInput = AmtInput;
        // The results stay zero until Calculate or TryCalculate is called, so reading AmountOutput
        // first gives 0, not the input amount.
        FAmountDiscount = 0;
        FAmountOutput = 0;
    }

    /// <summary>
    /// Calculate discount
    /// </summary>
    public void Calculate()
    {
        FDiscountType = FDiscountType.Trim();
        try
        {
            // Both '+' and '/' act as separators between discount steps. An empty step, as in
            // "10+", reaches Convert.ToDecimal as an empty string and throws, which sends control
            // to the catch block.
            string[] DiscountStructure = FDiscountType.Split(new char[] { '+', '/' });
            FAmountDiscount = 0;
            FAmountOutput = FAmountInput; //AmountOutput hold temporary balanced amount
            if (FDiscountType != string.Empty && DiscountStructure.Length > 0)
            {
                decimal discamt = 0;
                foreach (var Structure in DiscountStructure)
                {
                    // A percent step applies to the balance left after the earlier steps, not to
                    // the original amount. For input 200 and "10%/10%", the first step takes 20
                    // and the second takes 18, for a total discount of 38.
                    if (Structure.Contains("%"))
                    {
                        discamt = FAmountOutput * System.Convert.ToDecimal(Structure.Replace("%", "")) / 100;
                    }
                    else
                    {
                        // A step without '%' is a fixed amount taken straight off the balance. For
                        // input 200 and "10%+5", the discount is 20 + 5 = 25.
                        discamt = System.Convert.ToDecimal(Structure);
                    }
                    FAmountDiscount += discamt;
                    FAmountOutput -= discamt;
                }
            }
            // Only the total discount is rounded, and the output is then derived from it. This
            // keeps AmountDiscount + AmountOutput equal to AmountInput to the cent.
            FAmountDiscount = Math.Round(FAmountDiscount, 2, MidpointRounding.AwayFromZero);
            FAmountOutput = FAmountInput - FAmountDiscount;
        }
        catch (Exception)
        {
            // Any failure discards partial results, leaving no discount rather than a half-applied
            // chain.
            FAmountDiscount = 0;
            FAmountOutput = FAmountInput;
        }

    }

    /// <summary>
    /// Calculate discount outbound string error if Invalid Discount Type
    /// </summary>
    public bool TryCalculate(ref string strError)
    {
        bool bResult = false;
        FDiscountType = FDiscountType.Trim();
        try
        {
            string[] DiscountStructure = FDiscountType.Split(new char[] { '+', '/' });
            FAmountDiscount = 0;
            FAmountOutput = FAmountInput; //AmountOutput hold temporary balanced amount
            if (FDiscountType != string.Empty && DiscountStructure.Length > 0)
            {
                decimal discamt = 0;
                foreach (var Structure in DiscountStructure)
                {
                    if (Structure.Contains("%"))
                    {
                        discamt = FAmountOutput * System.Convert.ToDecimal(Structure.Replace("%", "")) / 100;
                    }
                    else
                    {
                        discamt = System.Convert.ToDecimal(Structure);
                    }
                    FAmountDiscount += discamt;
                    FAmountOutput -= discamt;
                }
            }
            FAmountDiscount = Math.Round(FAmountDiscount, 2, MidpointRounding.AwayFromZero);
            FAmountOutput = FAmountInput - FAmountDiscount;

            strError = string.Empty;
            bResult = true;
        }
        catch (Exception)
        {
            bResult = false;
            // The message is returned through strError, and the amounts are reset exactly as in
            // Calculate.
            strError = "Invalid discount input, input must only consist of number, + or %.";
            FAmountDiscount = 0;
            FAmountOutput = FAmountInput;
        }
        return bResult;
    }


}
