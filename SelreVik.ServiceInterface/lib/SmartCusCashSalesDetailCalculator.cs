/*
 * Computes the price, amount, discount, total and tax figures of one cash-sales detail line in the
 * constructor, from a unit price, quantity, discount type, tax percent and currency rate. When any
 * of the GST, SLT or SVT flags is set, the inclusive flag decides whether the input price already
 * contains tax, and both the with-tax and without-tax figures are derived, with the plain outputs
 * taking the without-tax values. With all three flags off, every variant equals the untaxed figure
 * and tax is zero. Discounts come from SmartDiscountCalculator applied to a line amount. The
 * results cannot be changed afterwards, so new inputs need a new instance.
 */
using System;
using System.Data.SqlClient;
using Microsoft.VisualBasic;

using System.Configuration;

namespace SelreVik.ServiceInterface.lib
{
    #region SmartCusCashSalesDetailCalculator

    public class SmartCusCashSalesDetailCalculator
    {
        private decimal FItemPriceInput;                       //Input Value (RM)
        private decimal FItemQuantity;                         //Input Value
        private string FItemDiscountType;                         //Input Value
        private decimal FItemCurrencyRate;                     //Input Value (RM)
        private bool FIsEnableGST;                               //Input Config - SmartCustomizer Configuration
        private bool FIsGSTInclusive;                            //Input Value - Form Goods Service Tax Inclusive
        private decimal FItemGSTPercent;                       //Input Value - Form Goods Service Tax Rate %
        private string FItemTaxInput;                          //Input Value - Form Goods Service Tax Code
        private bool FIsEnableSLT;                               //Input Config - SmartCustomizer Configuration
        private bool FIsEnableSVT;                               //Input Config - SmartCustomizer Configuration

        //Property
        public decimal ItemPrice
        {
            get
            {
                return FItemPrice;
            }
        }
        public decimal ItemAmount
        {
            get
            {
                return FItemAmount;
            }
        }
        public decimal ItemDiscountAmount
        {
            get
            {
                return FItemDiscountAmount;
            }
        }
        public decimal ItemTaxAmount
        {
            get
            {
                return FItemTaxAmount;
            }
        }
        public decimal ItemTotal
        {
            get
            {
                return FItemTotal;
            }
        }
        public decimal ItemPriceWithGST
        {
            get
            {
                return FItemPriceWithGST;
            }
        }
        public decimal ItemAmountWithGST
        {
            get
            {
                return FItemAmountWithGST;
            }
        }
        public decimal ItemDiscountAmountWithGST
        {
            get
            {
                return FItemDiscountAmountWithGST;
            }
        }
        public decimal ItemTotalWithGST
        {
            get
            {
                return FItemTotalWithGST;
            }
        }
        public decimal ItemPriceWithoutGST
        {
            get
            {
                return FItemPriceWithoutGST;
            }
        }
        public decimal ItemAmountWithoutGST
        {
            get
            {
                return FItemAmountWithoutGST;
            }
        }
        public decimal ItemDiscountAmountWithoutGST
        {
            get
            {
                return FItemDiscountAmountWithoutGST;
            }
        }
        public decimal ItemTotalWithoutGST
        {
            get
            {
                return FItemTotalWithoutGST;
            }
        }
        public decimal ItemGSTAmount
        {
            get
            {
                return FItemGSTAmount;
            }
        }
        public decimal ItemLocalGSTAmount
        {
            get
            {
                return FItemLocalGSTAmount;
            }
        }

        //private & public variables
        private decimal FItemPrice;
        private decimal FItemAmount;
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
        private decimal FItemLocalGSTAmount;

        #region Constructor

        //Constructor
        public SmartCusCashSalesDetailCalculator(decimal paramItemPriceInput,
                                                                decimal paramItemQuantity,
                                                                string paramItemDiscountType,
                                                                decimal paramItemCurrencyRate,
                                                                bool paramIsEnableGST,
                                                                bool paramIsGSTInclusive,
                                                                decimal paramItemGSTPercent,
                                                                bool paramIsEnableSLT,
                                                                bool paramIsEnableSVT,
                                                                string paramTaxInput = "")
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

            // Outputs start at zero, so any output the calculation does not assign reads as zero.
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

            // The calculation runs here, so every property is final as soon as the object exists.
            DoCalculation();
        }

        #endregion

        #region Calculation

        /// <summary>
        /// Exactly one of the two blocks below runs, because the first needs at least one tax flag
        /// set and the second needs all three clear. The local tax figure at the end applies after
        /// either block.
        /// </summary>
        private void DoCalculation()
        {
            // SLT and SVT take the same route as GST and use the same percent, FItemGSTPercent.
            if (this.FIsEnableGST || this.FIsEnableSLT || this.FIsEnableSVT)  //Tax Included
            {
                if (this.FIsGSTInclusive)
                {
                    // In the inclusive case the input price already contains tax. For example, at
                    // 6% with price 10.60, quantity 2 and a zero discount, the amount with tax is
                    // 21.20, the price without tax is 10.60 / 106 * 100 = 10.00 and the amount
                    // without tax is 20.00.
                    this.FItemPriceWithGST = this.FItemPriceInput;
                    // Amounts are rounded to cents with halves going away from zero, so 10.005
                    // becomes 10.01 rather than the banker's 10.00.
                    this.FItemAmountWithGST = Math.Round(this.FItemPriceInput * this.FItemQuantity, 2, MidpointRounding.AwayFromZero);
                    // In this case the discount is worked out on the tax-inclusive amount, and the
                    // without-tax discount is then derived from it by removing the tax share.
                    SmartDiscountCalculator discountWithGST = new SmartDiscountCalculator(this.FItemDiscountType, this.FItemAmountWithGST);
                    discountWithGST.Calculate();
                    // Math.Abs keeps the discount non-negative whatever sign the discount
                    // calculator returns, so the quantity sign alone decides which way the
                    // discount is applied.
                    this.FItemDiscountAmountWithGST = Math.Abs(Math.Round(discountWithGST.AmountDiscount, 2, MidpointRounding.AwayFromZero));
                    // A negative quantity gives a negative amount, so adding the discount shrinks
                    // its size: an amount of -20.00 with a discount of 2.00 totals -18.00.
                    if (this.FItemQuantity < 0)
                        this.FItemTotalWithGST = this.FItemAmountWithGST + this.FItemDiscountAmountWithGST;
                    else
                        this.FItemTotalWithGST = this.FItemAmountWithGST - this.FItemDiscountAmountWithGST;

                    // This price is left unrounded, so 10.00 at 6% keeps its full decimal value of
                    // 9.4339..., and only the amount below is rounded to cents.
                    this.FItemPriceWithoutGST = this.FItemPriceInput / (100 + this.FItemGSTPercent) * 100;
                    this.FItemAmountWithoutGST = Math.Round(this.FItemPriceWithoutGST * this.FItemQuantity, 2, MidpointRounding.AwayFromZero);
                    this.FItemDiscountAmountWithoutGST = Math.Round(this.FItemDiscountAmountWithGST * 100 / (100 + this.FItemGSTPercent), 2, MidpointRounding.AwayFromZero);
                    if (this.FItemQuantity < 0)
                        this.FItemTotalWithoutGST = this.FItemAmountWithoutGST + this.FItemDiscountAmountWithoutGST;
                    else
                        this.FItemTotalWithoutGST = this.FItemAmountWithoutGST - this.FItemDiscountAmountWithoutGST;
                    // The tax is taken as the tax share of the discounted inclusive total, which
                    // in the example above is 21.20 * 6 / 106 = 1.20.
                    this.FItemGSTAmount = Math.Round(this.FItemTotalWithGST * this.FItemGSTPercent / (100 + this.FItemGSTPercent), 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    // In the exclusive case tax is added on top of the input price. At 6% with
                    // price 10.00 and quantity 2, the price with tax is 10.60, the amount with tax
                    // is 21.20 and the amount without tax is 20.00.
                    this.FItemPriceWithGST = this.FItemPriceInput + (this.FItemPriceInput * this.FItemGSTPercent / 100);
                    this.FItemAmountWithGST = Math.Round(this.FItemPriceWithGST * this.FItemQuantity, 2, MidpointRounding.AwayFromZero);

                    this.FItemPriceWithoutGST = this.FItemPriceInput;
                    this.FItemAmountWithoutGST = Math.Round(this.FItemPriceWithoutGST * this.FItemQuantity, 2, MidpointRounding.AwayFromZero);

                    // In this case the discount is worked out on the without-tax amount and then
                    // grossed up by the percent, so a 2.00 discount becomes 2.12 with tax.
                    SmartDiscountCalculator discountWithoutGST = new SmartDiscountCalculator(this.FItemDiscountType, this.FItemAmountWithoutGST);
                    discountWithoutGST.Calculate();

                    this.FItemDiscountAmountWithoutGST = Math.Abs(Math.Round(discountWithoutGST.AmountDiscount, 2, MidpointRounding.AwayFromZero));
                    this.FItemDiscountAmountWithGST = Math.Abs(Math.Round(this.FItemDiscountAmountWithoutGST + (this.FItemDiscountAmountWithoutGST * this.FItemGSTPercent / 100), 2, MidpointRounding.AwayFromZero));

                    if (this.FItemQuantity < 0)
                    {
                        this.FItemTotalWithGST = this.FItemAmountWithGST + this.FItemDiscountAmountWithGST;
                        this.FItemTotalWithoutGST = this.FItemAmountWithoutGST + this.FItemDiscountAmountWithoutGST;
                    }
                    else
                    {
                        this.FItemTotalWithGST = this.FItemAmountWithGST - this.FItemDiscountAmountWithGST;
                        this.FItemTotalWithoutGST = this.FItemAmountWithoutGST - this.FItemDiscountAmountWithoutGST;
                    }

                    // Tax is charged on the discounted without-tax total, so 20.00 - 2.00 = 18.00
                    // at 6% gives 1.08, while the with-tax total is 21.20 - 2.12 = 19.08.
                    this.FItemGSTAmount = Math.Round(this.FItemTotalWithoutGST * this.FItemGSTPercent / 100, 2, MidpointRounding.AwayFromZero);
                }

                // On this taxed route the plain outputs report the without-tax figures, whichever
                // way the price was entered.
                this.FItemPrice = this.FItemPriceWithoutGST;
                this.FItemAmount = this.FItemAmountWithoutGST;
                this.FItemDiscountAmount = this.FItemDiscountAmountWithoutGST;
                this.FItemTotal = this.FItemTotalWithoutGST;
            }

            if (this.FIsEnableGST == false && this.FIsEnableSLT == false && this.FIsEnableSVT == false) //No Tax
            {
                // With no tax, the input price is used unchanged for every price variant, and the
                // single discount feeds all three discount outputs.
                this.FItemPrice = this.FItemPriceInput;

                this.FItemPriceWithGST = this.FItemPriceInput;
                this.FItemPriceWithoutGST = this.FItemPriceInput;

                this.FItemAmount = Math.Round(this.FItemPriceInput * this.FItemQuantity, 2, MidpointRounding.AwayFromZero);

                this.FItemAmountWithGST = Math.Round(this.FItemPriceInput * this.FItemQuantity, 2, MidpointRounding.AwayFromZero);
                this.FItemAmountWithoutGST = Math.Round(this.FItemPriceInput * this.FItemQuantity, 2, MidpointRounding.AwayFromZero);

                SmartDiscountCalculator discount = new SmartDiscountCalculator(this.FItemDiscountType, this.FItemAmount);
                discount.Calculate();
                this.FItemDiscountAmount = Math.Abs(Math.Round(discount.AmountDiscount, 2, MidpointRounding.AwayFromZero));
                this.FItemDiscountAmountWithGST = Math.Abs(Math.Round(discount.AmountDiscount, 2, MidpointRounding.AwayFromZero));
                this.FItemDiscountAmountWithoutGST = Math.Abs(Math.Round(discount.AmountDiscount, 2, MidpointRounding.AwayFromZero));

                // The same sign rule as on the taxed route applies: with a negative quantity, the
                // discount is added to reduce the size of the negative amount.
                if (this.FItemQuantity < 0)
                    this.FItemTotal = this.FItemAmount + this.FItemDiscountAmount;
                else
                    this.FItemTotal = this.FItemAmount - this.FItemDiscountAmount;

                this.FItemTotalWithoutGST = this.FItemTotal;
                this.FItemTotalWithGST = this.FItemTotal;
                this.FItemGSTAmount = 0;
            }

            // The tax figure is converted with the currency rate and rounded to cents, so tax of
            // 1.20 at a rate of 4.5 gives 5.40. With no tax this is zero whatever the rate.
            this.FItemLocalGSTAmount = Math.Round(this.FItemGSTAmount * this.FItemCurrencyRate, 2, MidpointRounding.AwayFromZero);
        }

        #endregion

    }

    #endregion


}
