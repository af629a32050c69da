/*
 * Gives a second view of the AcCusInvoiceD line table that sets local-currency amounts beside the
 * document-currency ones. Unlike AcCusInvoiceDSimple, it has no line ID property, no serial child
 * list, and no meter or tax override fields. Each local figure also appears as a tax-inclusive and
 * tax-exclusive pair. The class does no arithmetic, so the document, local, inclusive and
 * exclusive values agree only if whoever fills them keeps them consistent.
 */
using ServiceStack.DataAnnotations;
using System;
using System.Runtime.Serialization;
using System.Web;

namespace SelreVik.ServiceModel.Types.CustomerInvoice
{
    /// <summary>
    /// Same alias as AcCusInvoiceDSimple, so both classes read one table and differ only in which
    /// columns they expose.
    /// </summary>
    [Alias("AcCusInvoiceD")]
    public class AcCusInvoiceDSimple_Currency   
    {

        /// <summary>
        /// With no line ID here, only the invoice number together with ItemNo places a row within
        /// its invoice.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "Invoice Number", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AcCusInvoiceMID { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Number", IsRequired = true, DataType = "INT")]
        public int ItemNo { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Stock ID", IsRequired = true, DataType = "NVARCHAR(40)")]
        public string AcStockID { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Stock UOM ID", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AcStockUOMID { get; set; }
        /// <summary>
        /// Four decimal places for price and quantity against two for the totals, so 1.3333 x 3 =
        /// 3.9999 must be cut to two places before it fits ItemGrossTotal.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Unit Price", IsRequired = true, DataType = "NUMERIC(18,4)")]
        public decimal ItemUnitPrice { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Quantity", IsRequired = true, DataType = "NUMERIC(18,4)")]
        public decimal ItemQuantity { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Gross Total. [Item Unit Price] x [Item Quantity]", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemGrossTotal { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Discount Amount", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemDiscountAmount { get; set; }
        /// <summary>
        /// Document-currency total, e.g. 37.50 - 2.50 = 35.00. ItemLocalTotalPrice holds the same
        /// figure in local currency, and the rate linking the two is not held on this type.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemTotalPrice { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Remark 1", IsRequired = true, DataType = "NVARCHAR(MAX)")]
        public string ItemRemark1 { get; set; }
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
        /// <summary>
        /// Local-currency counterparts of the three document-currency totals above, each stored as
        /// given rather than converted here.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Gross Total in Local Currency.", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemLocalGrossTotal { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Discount Amount in Local Currency.", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemLocalDiscountAmount { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Total Amount in Local Currency.", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemLocalTotalPrice { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Taxable Amount in Local Currency", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemLocalGSTAmount { get; set; }
        /// <summary>
        /// Each WithGST/WithoutGST pair splits one local figure into tax-inclusive and
        /// tax-exclusive forms. For example, an exclusive total of 100.00 at a 6 percent rate would
        /// pair with an inclusive 106.00.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Gross Total with Tax Inclusive in Local Currency", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemLocalGrossTotalWithGST { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Gross Total without Tax Inclusive in Local Currency", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemLocalGrossTotalWithoutGST { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Discount Amount with Tax Inclusive in Local Currency", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemLocalDiscountAmountWithGST { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Discount Amount without Tax Inclusive in Local Currency", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemLocalDiscountAmountWithoutGST { get; set; }
        /// <summary>
        /// Within each pair, the inclusive value minus the exclusive one is that figure's tax
        /// portion, e.g. 106.00 - 100.00 = 6.00.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Total Amount with Tax Inclusive in Local Currency", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemLocalTotalPriceWithGST { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Total Amount without Tax Inclusive in Local Currency", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemLocalTotalPriceWithoutGST { get; set; }
        /// <summary>
        /// Nothing in the class stops these codes from being set, and the read-only note lives only
        /// in the published description.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "E-Invoice Item Classification Code (Read-Only)", IsRequired = false, DataType = "NVARCHAR(20)")]
        public string AcEInvoiceItemClassificationID { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "E-Invoice Item Tax Type Code (Read-Only)", IsRequired = false, DataType = "NVARCHAR(20)")]
        public string AcEInvoiceItemTaxTypeID { get; set; }
    }
}
