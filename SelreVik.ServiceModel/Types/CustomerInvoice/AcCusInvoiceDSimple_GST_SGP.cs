/*
 * Models a customer invoice line for Singapore GST on the same AcCusInvoiceD table, carrying each
 * price in both tax-inclusive and tax-exclusive form. The caller says through ItemIsGSTInclusive
 * which form ItemUnitPriceInput is in. The WithGST and WithoutGST fields then hold unit price,
 * gross, discount and total on each basis, alongside the rate and tax amount that reconcile them.
 * The class does no arithmetic, so the fields agree only if whoever fills them keeps them
 * consistent.
 */
using ServiceStack.DataAnnotations;
using System;
using System.Runtime.Serialization;
using System.Web;

namespace SelreVik.ServiceModel.Types.CustomerInvoice
{
    /// <summary>
    /// Shares the AcCusInvoiceD alias with the other line classes, so it is one more column view
    /// over the same table.
    /// </summary>
    [Alias("AcCusInvoiceD")]
    public class AcCusInvoiceDSimple_GST_SGP   
    {

        [DataMember]
        [ServiceStack.ApiMember(Description = "Invoice Number", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AcCusInvoiceMID { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Number", IsRequired = true, DataType = "INT")]
        public int ItemNo { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Stock ID", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AcStockID { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Stock UOM ID", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AcStockUOMID { get; set; }
        /// <summary>
        /// Tax-exclusive price, the same meaning as ItemUnitPriceWithoutGST but at four decimal
        /// places instead of six.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Unit Price (Tax Exclusive Price)", IsRequired = true, DataType = "NUMERIC(18,4)")]
        public decimal ItemUnitPrice { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Quantity", IsRequired = true, DataType = "NUMERIC(18,4)")]
        public decimal ItemQuantity { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Gross Total (Tax Exlusive). [Item Unit Price] x [Item Quantity]", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemGrossTotal { get; set; }
        /// <summary>
        /// Discount taken on the tax-exclusive gross. The inclusive-basis discount is held
        /// separately in ItemDiscountAmountWithGST.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Discount Amount (Discount given based on Tax Exclusive Gross Total)", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemDiscountAmount { get; set; }
        /// <summary>
        /// Optional, while ItemGSTPercent is a non-nullable decimal, so a line with no tax code
        /// still carries a rate, which is 0 if never set.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "Tax Code. SGP GST Tax Codes Only", IsRequired = false, DataType = "NVARCHAR(20)")]
        public string AcTaxID { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Tax Rate.", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemGSTPercent { get; set; }
        /// <summary>
        /// Six decimal places keep the unrounded tax. For example, 100.00 inclusive at 9 percent
        /// leaves 91.743119 exclusive and 8.256881 tax, before totals drop to two places.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "Tax Amount", IsRequired = true, DataType = "NUMERIC(18,6)")]
        public decimal ItemGSTAmount { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount - Tax Amount]", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemTotalPrice { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Remark 1", IsRequired = true, DataType = "NVARCHAR(MAX)")]
        public string ItemRemark1 { get; set; }
        /// <summary>
        /// A Y/N string that decides which basis ItemUnitPriceInput is read in, and null until set.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Unit Price is GST Inclusive? (Y/N)", IsRequired = true, DataType = "NVARCHAR(1)")]
        public string ItemIsGSTInclusive { get; set; }
        /// <summary>
        /// With ItemIsGSTInclusive Y, a 9 percent rate and an input of 100.00, the inclusive unit
        /// price is 100.00 and the exclusive one is 100 / 1.09 = 91.743119. With N, the input is
        /// the exclusive price and the inclusive one is input x 1.09.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Unit Price Input (If ItemIsGSTInclusive = Y, provide Unit Price with Tax Inclusive; If ItemIsGSTInclusive = Y, provide Unit Price with Tax Exclusive )", IsRequired = true, DataType = "NUMERIC(18,4)")]
        public decimal ItemUnitPriceInput { get; set; }
        /// <summary>
        /// Six decimal places here and in the gross totals hold the result of dividing the rate
        /// out, which seldom ends within four places.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Unit Price (Tax Inclusive)", IsRequired = true, DataType = "NUMERIC(18,6)")]
        public decimal ItemUnitPriceWithGST { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Gross Total (Tax Inclusive), [ItemUnitPriceWithGST] x [Quantity]", IsRequired = true, DataType = "NUMERIC(18,6)")]
        public decimal ItemGrossTotalWithGST { get; set; }
        /// <summary>
        /// Inclusive-basis discount, stored on its own rather than derived from
        /// ItemDiscountAmountWithoutGST.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Discount Amount (Tax Inclusive). (Discount given based on Tax Inclusive Gross Total)", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemDiscountAmountWithGST { get; set; }
        /// <summary>
        /// Expected to be the inclusive gross less the inclusive discount, e.g. 300.00 - 10.00 =
        /// 290.00, at two decimal places.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Total Price. (Tax Inclusive)", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemTotalPriceWithGST { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Unit Price (Tax Exclusive)", IsRequired = true, DataType = "NUMERIC(18,6)")]
        public decimal ItemUnitPriceWithoutGST { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Gross Total (Tax Exclusive), [ItemUnitPriceWithoutGST] x [Quantity]", IsRequired = true, DataType = "NUMERIC(18,6)")]
        public decimal ItemGrossTotalWithoutGST { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Discount Amount (Tax Exclusive). (Discount given based on Tax Exclusive Gross Total)", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemDiscountAmountWithoutGST { get; set; }
        /// <summary>
        /// The exclusive counterpart, e.g. 275.229358 gross less 9.17 discount gives 266.06 once
        /// cut to two places.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Total Price. (Tax Exclusive)", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemTotalPriceWithoutGST { get; set; }
        /// <summary>
        /// A Y/N string with no initializer, so it is null rather than N until set.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "Match Is Active. (Y/N). Default to N. If Y, please provide MatchType;MatchDocumentNo;MatchItemNo", IsRequired = true, DataType = "NVARCHAR(1)")]
        public string MatchIsActive { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Match Document Type. Valid Value: Sales Order; Delivery Order", IsRequired = false, DataType = "NVARCHAR(20)")]
        public string MatchType { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Match Document Number.", IsRequired = false, DataType = "NVARCHAR(20)")]
        public string MatchDocumentNo { get; set; }
        /// <summary>
        /// A plain int, so it serializes as 0 when no match applies.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "Match Document Item Number. ", IsRequired = true, DataType = "INT")]
        public int MatchItemNo { get; set; }
    }
}
