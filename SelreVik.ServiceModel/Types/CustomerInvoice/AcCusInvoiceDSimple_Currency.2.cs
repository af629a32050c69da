/*
 * Describes one customer-invoice line whose amounts are kept in both the document currency and the
 * local currency. OrmLite maps it onto the AcCusInvoiceD table through its Alias. Each property's
 * ApiMember attribute records, for the service's API metadata, a description, the database column
 * type and whether callers are expected to send it. The class holds data only and has no behaviour
 * of its own. The local-currency fields restate the gross, discount and total amounts, and split
 * each one into tax-inclusive and tax-exclusive forms.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types.CustomerInvoice
{
  /// <summary>
  /// Alias points OrmLite at the AcCusInvoiceD table instead of a table named after the class, so
  /// this type reads and writes only the subset of that table's columns declared here.
  /// </summary>
  [Alias("AcCusInvoiceD")]
  public class AcCusInvoiceDSimple_Currency
  {
    /// <summary>
    /// Links the line to its invoice header. As a string it stays null when a request leaves it
    /// out, whatever IsRequired says in the metadata.
    /// </summary>
    [ApiMember(Description="Invoice Number", DataType="NVARCHAR(20)", IsRequired=true)]
    [DataMember]
    public string AcCusInvoiceMID { get; set; }

    [ApiMember(Description="Item Number", DataType="INT", IsRequired=true)]
    [DataMember]
    public int ItemNo { get; set; }

    [ApiMember(Description="Stock ID", DataType="NVARCHAR(40)", IsRequired=true)]
    [DataMember]
    public string AcStockID { get; set; }

    [ApiMember(Description="Stock UOM ID", DataType="NVARCHAR(20)", IsRequired=true)]
    [DataMember]
    public string AcStockUOMID { get; set; }

    [ApiMember(Description="Item Unit Price", DataType="NUMERIC(18,4)", IsRequired=true)]
    [DataMember]
    public decimal ItemUnitPrice { get; set; }

    [ApiMember(Description="Item Quantity", DataType="NUMERIC(18,4)", IsRequired=true)]
    [DataMember]
    public decimal ItemQuantity { get; set; }

    /// <summary>
    /// Worked example: a unit price of 12.5000 times a quantity of 3.0000 gives 37.50. The two
    /// inputs carry four decimals but this column carries two, so a product such as 1.2345 × 3 =
    /// 3.7035 does not fit exactly.
    /// </summary>
    [ApiMember(Description="Item Gross Total. [Item Unit Price] x [Item Quantity]", DataType="NUMERIC(18,2)", IsRequired=true)]
    [DataMember]
    public decimal ItemGrossTotal { get; set; }

    [ApiMember(Description="Item Discount Amount", DataType="NUMERIC(18,2)", IsRequired=true)]
    [DataMember]
    public decimal ItemDiscountAmount { get; set; }

    /// <summary>
    /// Continuing the example, a discount of 2.50 taken from the gross total of 37.50 gives a total
    /// price of 35.00.
    /// </summary>
    [ApiMember(Description="Item Total Price. [(Unit Price x Quantity) - Discount Amount]", DataType="NUMERIC(18,2)", IsRequired=true)]
    [DataMember]
    public decimal ItemTotalPrice { get; set; }

    [ApiMember(Description="Item Remark 1", DataType="NVARCHAR(MAX)", IsRequired=true)]
    [DataMember]
    public string ItemRemark1 { get; set; }

    /// <summary>
    /// This is a one-character flag, and only the Y case calls for the three match fields that
    /// follow.
    /// </summary>
    [ApiMember(Description="Match Is Active. (Y/N). Default to N. If Y, please provide MatchType;MatchDocumentNo;MatchItemNo", DataType="NVARCHAR(1)", IsRequired=true)]
    [DataMember]
    public string MatchIsActive { get; set; }

    [ApiMember(Description="Match Document Type. Valid Value: Sales Order; Delivery Order", DataType="NVARCHAR(20)", IsRequired=false)]
    [DataMember]
    public string MatchType { get; set; }

    [ApiMember(Description="Match Document Number.", DataType="NVARCHAR(20)", IsRequired=false)]
    [DataMember]
    public string MatchDocumentNo { get; set; }

    /// <summary>
    /// Because it is a non-nullable int, MatchItemNo reads 0 whenever the caller leaves it out,
    /// including when MatchIsActive is N.
    /// </summary>
    [ApiMember(Description="Match Document Item Number. ", DataType="INT", IsRequired=true)]
    [DataMember]
    public int MatchItemNo { get; set; }

    /// <summary>
    /// Each Local field pairs with a document-currency field above: ItemLocalGrossTotal with
    /// ItemGrossTotal, ItemLocalDiscountAmount with ItemDiscountAmount, and ItemLocalTotalPrice
    /// with ItemTotalPrice.
    /// </summary>
    [ApiMember(Description="Item Gross Total in Local Currency.", DataType="NUMERIC(18,2)", IsRequired=true)]
    [DataMember]
    public decimal ItemLocalGrossTotal { get; set; }

    [ApiMember(Description="Item Discount Amount in Local Currency.", DataType="NUMERIC(18,2)", IsRequired=true)]
    [DataMember]
    public decimal ItemLocalDiscountAmount { get; set; }

    [ApiMember(Description="Item Total Amount in Local Currency.", DataType="NUMERIC(18,2)", IsRequired=true)]
    [DataMember]
    public decimal ItemLocalTotalPrice { get; set; }

    [ApiMember(Description="Item Taxable Amount in Local Currency", DataType="NUMERIC(18,2)", IsRequired=true)]
    [DataMember]
    public decimal ItemLocalGSTAmount { get; set; }

    /// <summary>
    /// The WithGST and WithoutGST pairs split each local amount into tax-inclusive and
    /// tax-exclusive forms. At a 10% rate, for example, a local exclusive gross of 100.00 pairs
    /// with an inclusive 110.00.
    /// </summary>
    [ApiMember(Description="Item Gross Total with Tax Inclusive in Local Currency", DataType="NUMERIC(18,2)", IsRequired=true)]
    [DataMember]
    public decimal ItemLocalGrossTotalWithGST { get; set; }

    [ApiMember(Description="Item Gross Total without Tax Inclusive in Local Currency", DataType="NUMERIC(18,2)", IsRequired=true)]
    [DataMember]
    public decimal ItemLocalGrossTotalWithoutGST { get; set; }

    [ApiMember(Description="Item Discount Amount with Tax Inclusive in Local Currency", DataType="NUMERIC(18,2)", IsRequired=true)]
    [DataMember]
    public decimal ItemLocalDiscountAmountWithGST { get; set; }

    [ApiMember(Description="Item Discount Amount without Tax Inclusive in Local Currency", DataType="NUMERIC(18,2)", IsRequired=true)]
    [DataMember]
    public decimal ItemLocalDiscountAmountWithoutGST { get; set; }

    [ApiMember(Description="Item Total Amount with Tax Inclusive in Local Currency", DataType="NUMERIC(18,2)", IsRequired=true)]
    [DataMember]
    public decimal ItemLocalTotalPriceWithGST { get; set; }

    [ApiMember(Description="Item Total Amount without Tax Inclusive in Local Currency", DataType="NUMERIC(18,2)", IsRequired=true)]
    [DataMember]
    public decimal ItemLocalTotalPriceWithoutGST { get; set; }

    /// <summary>
    /// Both e-invoice code fields are optional strings with IsRequired false, so a null value is
    /// expected input.
    /// </summary>
    [ApiMember(Description="E-Invoice Item Classification Code (Read-Only)", DataType="NVARCHAR(20)", IsRequired=false)]
    [DataMember]
    public string AcEInvoiceItemClassificationID { get; set; }

    [ApiMember(Description="E-Invoice Item Tax Type Code (Read-Only)", DataType="NVARCHAR(20)", IsRequired=false)]
    [DataMember]
    public string AcEInvoiceItemTaxTypeID { get; set; }

    /// <summary>
    /// Lets OrmLite and the serializers create an empty instance before setting its properties one
    /// by one. Nothing is initialised, so strings start null and numbers start at zero.
    /// </summary>
    public AcCusInvoiceDSimple_Currency() { }
  }
}
