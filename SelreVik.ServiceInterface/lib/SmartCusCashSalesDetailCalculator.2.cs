/*
 * Computes the figures of one cash sales line: price, amount, discount and total, each in a
 * with-tax and without-tax form, plus the tax amount and its value in local currency. All work
 * happens once in the constructor, which stores the inputs, zeroes the results and calls
 * DoCalculation. The read-only properties then expose the stored results, and nothing recalculates
 * them. The discount comes from a SmartDiscountCalculator built from the discount type string and
 * a base amount. When any of the GST, SLT or SVT flags is set, the single percentage
 * FItemGSTPercent drives the tax, and the plain Item* results hold the tax-exclusive figures.
 */
using System;
namespace SelreVik.ServiceInterface.lib
{
    public class SmartCusCashSalesDetailCalculator
    {
        /// <summary>
        /// Inputs, fixed at construction; FItemPriceInput is read as tax-inclusive or tax-exclusive
        /// according to FIsGSTInclusive.
        /// </summary>
        private decimal FItemPriceInput;
        private decimal FItemQuantity;
        private string FItemDiscountType;
        private decimal FItemCurrencyRate;
        private bool FIsEnableGST;
        private bool FIsGSTInclusive;
        private decimal FItemGSTPercent;
        private string FItemTaxInput;
        private bool FIsEnableSLT;
        private bool FIsEnableSVT;

        //Result
        private decimal FItemPrice;
        private decimal FItemAmount;
        /// <summary>
        /// Discount amounts are stored as absolute values, so totals subtract them for positive
        /// quantities and add them for negative ones.
        /// </summary>
        private decimal FItemDiscountAmount;
        private decimal FItemTaxAmount;
        private decimal FItemTotal;
        
        private decimal FItemPriceWithGST;
        private decimal FItemAmountWithGST;
        private decimal FItemDiscountAmountWithGST;
        private decimal FItemTotalWithGST;

        private decimal FItemPriceWithoutGST;
        private decimal FItemAmountWithoutGST;
        private decimal FItemDiscountAmountWithoutGST;
        private decimal FItemTotalWithoutGST;
        
  
        private decimal FItemGSTAmount;
        /// <summary>
        /// FItemGSTAmount multiplied by FItemCurrencyRate, rounded to two places.
        /// </summary>
        private decimal FItemLocalGSTAmount;

        public decimal ItemPrice
        {
            get { return FItemPrice; }
        }

        public decimal ItemAmount
        {
            get { return FItemAmount; }
        }

        public decimal ItemDiscountAmount
        {
            get { return FItemDiscountAmount; }
        }

        public decimal ItemTaxAmount
        {
            get { return FItemTaxAmount; }
        }

        public decimal ItemTotal
        {
            get { return FItemTotal; }
        }

        /// Item Price With GST ///
        public decimal ItemPriceWithGST
        {
            get { return FItemPriceWithGST; }
        }

        public decimal ItemAmountWithGST
        {
            get { return FItemAmountWithGST; }
        }

        public decimal ItemDiscountAmountWithGST
        {
            get { return FItemDiscountAmountWithGST; }
        }

        public decimal ItemTotalWithGST
        {
            get { return FItemTotalWithGST; }
        }

        /// Item Price Without GST ///
        public decimal ItemPriceWithoutGST
        {
            get { return FItemPriceWithoutGST; }
        }

        public decimal ItemAmountWithoutGST
        {
            get { return FItemAmountWithoutGST; }
        }

        public decimal ItemDiscountAmountWithoutGST
        {
            get { return FItemDiscountAmountWithoutGST; }
        }

        public decimal ItemTotalWithoutGST
        {
            get { return FItemTotalWithoutGST; }
        }

        public decimal ItemGSTAmount
        {
            get { return FItemGSTAmount; }
        }

        public decimal ItemLocalGSTAmount
        {
            get { return FItemLocalGSTAmount; }
        }

        /// <summary>
        /// Every result field is zeroed before DoCalculation, so each property reads 0 unless a
        /// branch sets it.
        /// </summary>
        public SmartCusCashSalesDetailCalculator(decimal paramItemPriceInput, decimal paramItemQuantity, string paramItemDiscountType, decimal paramItemCurrencyRate, bool paramIsEnableGST, bool paramIsGSTInclusive, decimal paramItemGSTPercent, bool paramIsEnableSLT, bool paramIsEnableSVT, string paramTaxInput = "")
        {
            FItemPriceInput = paramItemPriceInput;
            FItemQuantity = paramItemQuantity;
            FItemDiscountType = paramItemDiscountType;
            FItemCurrencyRate = paramItemCurrencyRate;
            FIsEnableGST = paramIsEnableGST;
            FIsGSTInclusive = paramIsGSTInclusive;
            FItemGSTPercent = paramItemGSTPercent;
            FIsEnableSLT = paramIsEnableSLT;
            FIsEnableSVT = paramIsEnableSVT;

            FItemPrice = 0;
            FItemAmount = 0;
            FItemDiscountAmount = 0;
            FItemTaxAmount = 0;
            FItemTotal = 0;

            FItemPriceWithGST = 0;
            FItemAmountWithGST = 0;
            FItemDiscountAmountWithGST = 0;
            FItemTotalWithGST = 0;

            FItemPriceWithoutGST = 0;
            FItemAmountWithoutGST = 0;
            FItemDiscountAmountWithoutGST = 0;
            FItemTotalWithoutGST = 0;

            FItemGSTAmount = 0;
            FItemLocalGSTAmount = 0;

            DoCalculation();
        }

        private void DoCalculation()
        {
            // The non-short-circuit | gives the same result as || here. Any one tax flag is enough
            // to take this branch, and the later condition is its exact complement, so exactly one
            // of the two blocks runs.
            if (FIsEnableGST | FIsEnableSLT | FIsEnableSVT)
            {
                if (FIsGSTInclusive)
                {
                    FItemPriceWithGST = FItemPriceInput;
                    // Inclusive mode: the input price already contains tax. Example: price 10.60,
                    // quantity 3 and 6% give an amount with tax of 31.80, rounded to two places
                    // with midpoints away from zero.
                    FItemAmountWithGST = Math.Round(FItemPriceInput * FItemQuantity, 2, MidpointRounding.AwayFromZero);

                    // In inclusive mode the discount is worked out on the tax-inclusive amount.
                    SmartDiscountCalculator SmartDiscountWithGSTCalculator = new SmartDiscountCalculator(FItemDiscountType, FItemAmountWithGST);
                    SmartDiscountWithGSTCalculator.Calculate();

                    FItemDiscountAmountWithGST = Math.Abs(Math.Round(SmartDiscountWithGSTCalculator.AmountDiscount, 2, MidpointRounding.AwayFromZero));

                    // A negative quantity gives a negative amount, so the positive discount is
                    // added to shrink its size: amount -20.00 with discount 2.00 gives -18.00.
                    if (FItemQuantity < 0)
                        FItemTotalWithGST = FItemAmountWithGST + FItemDiscountAmountWithGST;
                    else
                        FItemTotalWithGST = FItemAmountWithGST - FItemDiscountAmountWithGST;

                    // Strips tax from the price without rounding: 10.60 / 106 * 100 = 10.00, and
                    // the amount from it rounds to 30.00.
                    FItemPriceWithoutGST = FItemPriceInput / (100 + FItemGSTPercent) * 100;
                    FItemAmountWithoutGST = Math.Round(FItemPriceWithoutGST * FItemQuantity, 2, MidpointRounding.AwayFromZero);  
                  
                    // The tax-exclusive discount is derived from the inclusive one. A discount of
                    // 1.80 gives 1.80 * 100 / 106 = 1.698..., rounded to 1.70, so the total
                    // without tax is 30.00 - 1.70 = 28.30.
                    FItemDiscountAmountWithoutGST = Math.Round(FItemDiscountAmountWithGST * 100 / (100 + FItemGSTPercent), 2, MidpointRounding.AwayFromZero);

                    if (FItemQuantity < 0)
                        FItemTotalWithoutGST = FItemAmountWithoutGST + FItemDiscountAmountWithoutGST;
                    else
                        FItemTotalWithoutGST = FItemAmountWithoutGST - FItemDiscountAmountWithoutGST;
  
                    // Tax is taken out of the inclusive total: with a total of 31.80 - 1.80 =
                    // 30.00, 30.00 * 6 / 106 = 1.698... rounds to 1.70. Each figure is rounded on
                    // its own, so the net total plus tax need not match the gross total to the
                    // cent.
                    FItemGSTAmount = Math.Round(FItemTotalWithGST * FItemGSTPercent / (100 + FItemGSTPercent), 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    // Exclusive mode: tax is added to the input price, unrounded. 10.00 at 6%
                    // gives 10.60, so quantity 3 yields 31.80 with tax and 30.00 without.
                    FItemPriceWithGST = FItemPriceInput + FItemPriceInput * FItemGSTPercent / 100;
                    FItemAmountWithGST = Math.Round(FItemPriceWithGST * FItemQuantity, 2, MidpointRounding.AwayFromZero);

                    FItemPriceWithoutGST = FItemPriceInput;
                    FItemAmountWithoutGST = Math.Round(FItemPriceWithoutGST * FItemQuantity, 2, MidpointRounding.AwayFromZero);

                    // Here the discount is worked out on the tax-exclusive amount, the reverse of
                    // the inclusive branch.
                    SmartDiscountCalculator SmartDiscountWithGSTCalculator = new SmartDiscountCalculator(FItemDiscountType, FItemAmountWithoutGST);
                    SmartDiscountWithGSTCalculator.Calculate();

                    FItemDiscountAmountWithoutGST = Math.Abs(Math.Round(SmartDiscountWithGSTCalculator.AmountDiscount, 2, MidpointRounding.AwayFromZero));
                    // Tax is added to the net discount: a net discount of 3.00 at 6% becomes 3.18.
                    FItemDiscountAmountWithGST = Math.Abs(Math.Round(FItemDiscountAmountWithoutGST + (FItemDiscountAmountWithoutGST * FItemGSTPercent / 100), 2, MidpointRounding.AwayFromZero));

                    if (FItemQuantity < 0)
                    {
                        FItemTotalWithGST = FItemAmountWithGST + FItemDiscountAmountWithGST;
                        FItemTotalWithoutGST = FItemAmountWithoutGST + FItemDiscountAmountWithoutGST;
                    }
                    else
                    {
                        FItemTotalWithGST = FItemAmountWithGST - FItemDiscountAmountWithGST;
                        FItemTotalWithoutGST = FItemAmountWithoutGST - FItemDiscountAmountWithoutGST;
                    }

                    // Tax is charged on the net total after discount: 30.00 - 3.00 = 27.00, and
                    // 27.00 * 6 / 100 = 1.62.
                    FItemGSTAmount = Math.Round(FItemTotalWithoutGST * FItemGSTPercent / 100, 2, MidpointRounding.AwayFromZero);
                }

                // With tax enabled, the plain Item* results hold the tax-exclusive figures.
                FItemPrice = FItemPriceWithoutGST;
                FItemAmount = FItemAmountWithoutGST;
                FItemDiscountAmount = FItemDiscountAmountWithoutGST;
                FItemTotal = FItemTotalWithoutGST;
            }

            if(FIsEnableGST == false & FIsEnableSLT == false & FIsEnableSVT == false)
            {
                // No tax: the with-tax and without-tax forms of price, amount, discount and total
                // all equal the plain values.
                FItemPrice = FItemPriceInput;
                FItemPriceWithGST = FItemPriceInput;
                FItemPriceWithoutGST = FItemPriceInput;

                FItemAmount = Math.Round(FItemPriceInput * FItemQuantity, 2, MidpointRounding.AwayFromZero);
                FItemAmountWithGST = Math.Round(FItemPriceInput * FItemQuantity, 2, MidpointRounding.AwayFromZero);
                FItemAmountWithoutGST = Math.Round(FItemPriceInput * FItemQuantity, 2, MidpointRounding.AwayFromZero);

                // The discount is computed once on the rounded amount and copied to all three
                // discount fields.
                SmartDiscountCalculator SmartDiscountWithGSTCalculator = new SmartDiscountCalculator(FItemDiscountType, FItemAmount);
                SmartDiscountWithGSTCalculator.Calculate();
                FItemDiscountAmount = Math.Abs(Math.Round(SmartDiscountWithGSTCalculator.AmountDiscount, 2, MidpointRounding.AwayFromZero));

                FItemDiscountAmountWithGST = Math.Abs(Math.Round(SmartDiscountWithGSTCalculator.AmountDiscount, 2, MidpointRounding.AwayFromZero));
                FItemDiscountAmountWithoutGST = Math.Abs(Math.Round(SmartDiscountWithGSTCalculator.AmountDiscount, 2, MidpointRounding.AwayFromZero));

                if (FItemQuantity < 0)
                    FItemTotal = FItemAmount + FItemDiscountAmount;
                else
                    FItemTotal = FItemAmount - FItemDiscountAmount;

                FItemTotalWithoutGST = FItemTotal;
                FItemTotalWithGST = FItemTotal;

                // No tax amount here, so the local tax amount below also comes out 0.
                FItemGSTAmount = 0;
            }

            // Runs after either branch: 1.62 at a rate of 4.2 is 6.804, rounded to 6.80.
            FItemLocalGSTAmount = Math.Round(FItemGSTAmount * FItemCurrencyRate, 2, MidpointRounding.AwayFromZero);
        }
    }
}
