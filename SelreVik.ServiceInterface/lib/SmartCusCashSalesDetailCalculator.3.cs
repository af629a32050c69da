/*
 * Works out every money figure for one cash-sale line at construction: price, amount, discount and
 * total, each with and without GST, plus the GST amount and that amount times the currency rate.
 * The constructor stores the inputs, zeroes the outputs and runs DoCalculation once. Callers then
 * read the results through get-only properties, and because inputs cannot change afterwards, each
 * line needs a new instance. The discount comes from SmartDiscountCalculator, given the discount
 * type and a base amount. When any of the GST, SLT or SVT flags is set, tax is worked from
 * FItemGSTPercent, either extracted from an inclusive price or added to an exclusive one; with no
 * flag set every variant equals the plain figure and GST is zero.
 */
using System;

namespace SelreVik.ServiceInterface.lib
{
    public class SmartCusCashSalesDetailCalculator
    {
        #region basic properties

        private decimal FItemPriceInput;
        private decimal FItemQuantity;
        /// <summary>
        /// Passed unchanged to SmartDiscountCalculator together with the base amount the discount
        /// applies to.
        /// </summary>
        private string FItemDiscountType;
        private decimal FItemCurrencyRate;
        private bool FIsEnableGST;
        private bool FIsGSTInclusive;
        private decimal FItemGSTPercent;
        private string FItemTaxInput;
        private bool FIsEnableSLT;
        private bool FIsEnableSVT;

        #endregion basic properties

        #region super properties

        /// <summary>
        /// Headline figures: in the taxed branch they copy the without-GST values, otherwise they
        /// hold the untaxed figures.
        /// </summary>
        private decimal FItemPrice;
        private decimal FItemAmount;
        private decimal FItemDiscountAmount;
        private decimal FItemTaxAmount;
        private decimal FItemTotal;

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
        /// GST amount multiplied by FItemCurrencyRate and rounded to 2 decimals.
        /// </summary>
        private decimal FItemLocalGSTAmount;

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
        #endregion

        /// <summary>
        /// Every result is computed here, once; outputs are zeroed before DoCalculation runs.
        /// </summary>
        public SmartCusCashSalesDetailCalculator(
            decimal paramItemPriceInput,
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
            this.FItemPriceInput = paramItemPriceInput;
            this.FItemQuantity = paramItemQuantity;
            this.FItemDiscountType = paramItemDiscountType;
            this.FItemCurrencyRate = paramItemCurrencyRate;
            this.FIsEnableGST = paramIsEnableGST;
            this.FIsGSTInclusive = paramIsGSTInclusive;
            this.FItemGSTPercent = paramItemGSTPercent;
            this.FIsEnableSLT = paramIsEnableSLT;
            this.FIsEnableSVT = paramIsEnableSVT;
            this.FItemPrice = 0;
            this.FItemAmount = 0;
            this.FItemDiscountAmount = 0;
            this.FItemTaxAmount = 0;
            this.FItemTotal = 0;
            this.FItemPriceWithGST = 0;
            this.FItemAmountWithGST = 0;
            this.FItemDiscountAmountWithGST = 0;
            this.FItemTotalWithGST = 0;
            this.FItemPriceWithoutGST = 0;
            this.FItemAmountWithoutGST = 0;
            this.FItemDiscountAmountWithoutGST = 0;
            this.FItemTotalWithoutGST = 0;
            this.FItemGSTAmount = 0;
            this.FItemLocalGSTAmount = 0;
            DoCalculation();
        }

        private void DoCalculation()
        {
            // Any of the three flags selects the taxed branch, and every one of them uses the same
            // FItemGSTPercent rate.
            if (FIsEnableGST | FIsEnableSLT | FIsEnableSVT)
            {
                if (FIsGSTInclusive)
                {
                    // The input price already includes GST. With price 106, quantity 2 and 6%,
                    // AmountWithGST is 212.00, PriceWithoutGST 100 and AmountWithoutGST 200.00,
                    // and with no discount GST is 12.00.
                    FItemPriceWithGST = FItemPriceInput;

                    FItemAmountWithGST = Math.Round(FItemPriceInput * FItemQuantity, 2, MidpointRounding.AwayFromZero);

                    var DiscountCalculatorForAmountWithGST = new SmartDiscountCalculator(FItemDiscountType, FItemAmountWithGST);
                    DiscountCalculatorForAmountWithGST.Calculate();

                    // The discount is taken on the GST-inclusive amount and kept as a positive
                    // magnitude, whatever its sign from the calculator.
                    FItemDiscountAmountWithGST = Math.Abs(Math.Round(DiscountCalculatorForAmountWithGST.AmountDiscount, 2, MidpointRounding.AwayFromZero));

                    // A negative quantity makes the amount negative, so the positive discount is
                    // added to shrink it: -212.00 with a 10.00 discount gives -202.00.
                    if (FItemQuantity < 0)
                    {
                        FItemTotalWithGST = FItemAmountWithGST + FItemDiscountAmountWithGST;
                    }
                    else
                    {
                        FItemTotalWithGST = FItemAmountWithGST - FItemDiscountAmountWithGST;
                    }

                    // Left unrounded so only the amount below is rounded; 106 at 6% gives 106 /
                    // 106 * 100 = 100.
                    FItemPriceWithoutGST = FItemPriceInput / (100 + FItemGSTPercent) * 100;
                    FItemAmountWithoutGST = Math.Round(FItemPriceWithoutGST * FItemQuantity, 2, MidpointRounding.AwayFromZero);

                    // Removes GST from the already rounded inclusive discount: 10.60 at 6% gives
                    // 10.00. Each figure is rounded on its own, so the net total plus GST need not
                    // sum exactly to the inclusive total.
                    FItemDiscountAmountWithoutGST = Math.Round(
                    FItemDiscountAmountWithGST * 100 / (100 + FItemGSTPercent), 2, MidpointRounding.AwayFromZero);

                    if (FItemQuantity < 0)
                    {
                        FItemTotalWithoutGST = FItemAmountWithoutGST + FItemDiscountAmountWithoutGST;
                    }
                    else
                    {
                        FItemTotalWithoutGST = FItemAmountWithoutGST - FItemDiscountAmountWithoutGST;
                    }

                    // Extracts the GST share from the inclusive total: 212.00 * 6 / 106 = 12.00.
                    FItemGSTAmount = Math.Round(FItemTotalWithGST * FItemGSTPercent / (100 + FItemGSTPercent), 2, MidpointRounding.AwayFromZero);

                }
                else
                {
                    // The input price excludes GST: 100 at 6% gives 106, so quantity 2 yields
                    // AmountWithGST 212.00 and AmountWithoutGST 200.00.
                    FItemPriceWithGST = FItemPriceInput + (FItemPriceInput * FItemGSTPercent / 100);

                    FItemAmountWithGST = Math.Round(FItemPriceWithGST * FItemQuantity, 2, MidpointRounding.AwayFromZero);

                    FItemPriceWithoutGST = FItemPriceInput;

                    FItemAmountWithoutGST = Math.Round(FItemPriceWithoutGST * FItemQuantity, 2, MidpointRounding.AwayFromZero);

                    // Here the discount is taken on the net amount and then grossed up by the GST
                    // rate, so a 10.00 net discount becomes 10.60.
                    var DiscountCalculatorForAmount = new SmartDiscountCalculator(FItemDiscountType, FItemAmountWithoutGST);
                    DiscountCalculatorForAmount.Calculate();

                    FItemDiscountAmountWithoutGST = Math.Abs(Math.Round(DiscountCalculatorForAmount.AmountDiscount, 2, MidpointRounding.AwayFromZero));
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

                    // GST is charged on the net total after discount: (200.00 - 10.00) * 6 / 100 =
                    // 11.40.
                    FItemGSTAmount = Math.Round(FItemTotalWithoutGST * FItemGSTPercent / 100, 2, MidpointRounding.AwayFromZero);
                }

                // In this branch the headline figures report the net, without-GST values.
                FItemPrice = FItemPriceWithoutGST;
                FItemAmount = FItemAmountWithoutGST;
                FItemDiscountAmount = FItemDiscountAmountWithoutGST;
                FItemTotal = FItemTotalWithoutGST;
            }

            // Exact complement of the first condition, so exactly one of the two branches runs.
            if (!FIsEnableGST & !FIsEnableSLT & !FIsEnableSVT)
            {
                FItemPrice = FItemPriceInput;
                FItemPriceWithGST = FItemPriceInput;
                FItemPriceWithoutGST = FItemPriceInput;

                // Untaxed, so price, amount and discount are the same for every variant, each
                // rounded to 2 decimals.
                FItemAmount = Math.Round(FItemPriceInput * FItemQuantity, 2, MidpointRounding.AwayFromZero);
                FItemAmountWithGST = Math.Round(FItemPriceInput * FItemQuantity, 2, MidpointRounding.AwayFromZero);
                FItemAmountWithoutGST = Math.Round(FItemPriceInput * FItemQuantity, 2, MidpointRounding.AwayFromZero);


                var DiscountCalculatorForAmount = new SmartDiscountCalculator(FItemDiscountType, FItemAmount);
                DiscountCalculatorForAmount.Calculate();

                FItemDiscountAmount = Math.Abs(Math.Round(DiscountCalculatorForAmount.AmountDiscount, 2, MidpointRounding.AwayFromZero));
                FItemDiscountAmountWithGST = Math.Abs(Math.Round(DiscountCalculatorForAmount.AmountDiscount, 2, MidpointRounding.AwayFromZero));
                FItemDiscountAmountWithoutGST = Math.Abs(Math.Round(DiscountCalculatorForAmount.AmountDiscount, 2, MidpointRounding.AwayFromZero));

                if (FItemQuantity < 0)
                {
                    FItemTotal = FItemAmount + FItemDiscountAmount;
                }
                else
                {
                    FItemTotal = FItemAmount - FItemDiscountAmount;
                }

                FItemTotalWithoutGST = FItemTotal;
                FItemTotalWithGST = FItemTotal;
                FItemGSTAmount = 0;
            }

            // Runs after either branch: 11.40 GST at a rate of 4.2 gives 47.88, and the untaxed
            // branch's zero GST gives 0.
            FItemLocalGSTAmount = Math.Round(FItemGSTAmount * FItemCurrencyRate, 2, MidpointRounding.AwayFromZero);

        }

    }


}
