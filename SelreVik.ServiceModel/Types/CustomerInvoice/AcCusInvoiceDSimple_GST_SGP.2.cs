/*
 * Describes one customer-invoice line priced under SGP GST, mapped by its Alias onto the
 * AcCusInvoiceD table. Pricing starts from ItemUnitPriceInput and the ItemIsGSTInclusive flag.
 * From there the line carries tax-exclusive and tax-inclusive versions of the unit price, gross
 * total, discount and total, alongside the tax code, rate and amount. Match fields can tie the
 * line to a sales order or delivery order line. The properties marked Ignore live only on the
 * object and are left out of the table mapping.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types.CustomerInvoice
{
  /// <summary>
  /// This is the same table used by the currency line type, but this class maps the GST columns
  /// rather than the local-currency ones.
  /// </summary>
  [Alias("AcCusInvoiceD")]
  public class AcCusInvoiceDSimple_GST_SGP
  {
    [ApiMember(Description="Invoice Number", DataType="NVARCHAR(20)", IsRequired=true)]
    [DataMember]
    public string AcCusInvoiceMID { get; set; }

    [ApiMember(Description="Item Number", DataType="INT", IsRequired=true)]
    [DataMember]
    public int ItemNo { get; set; }

    [ApiMember(Description="Stock ID", DataType="NVARCHAR(20)", IsRequired=true)]
    [DataMember]
    public string AcStockID { get; set; }

    [ApiMember(Description="Stock UOM ID", DataType="NVARCHAR(20)", IsRequired=true)]
    [DataMember]
    public string AcStockUOMID { get; set; }

    /// <summary>
    /// ItemUnitPrice is declared with four decimals. The tax-split unit prices further down are
    /// declared with six, so an exclusive price such as 18.181818 fits only the six-decimal fields.
    /// </summary>
    [ApiMember(Description="Item Unit Price (Tax Exclusive Price)", DataType="NUMERIC(18,4)", IsRequired=true)]
    [DataMember]
    public decimal ItemUnitPrice { get; set; }

    [ApiMember(Description="Item Quantity", DataType="NUMERIC(18,4)", IsRequired=true)]
    [DataMember]
    public decimal ItemQuantity { get; set; }

    [ApiMember(Description="Item Gross Total (Tax Exlusive). [Item Unit Price] x [Item Quantity]", DataType="NUMERIC(18,2)", IsRequired=true)]
    [DataMember]
    public decimal ItemGrossTotal { get; set; }

    [ApiMember(Description="Item Discount Amount (Discount given based on Tax Exclusive Gross Total)", DataType="NUMERIC(18,2)", IsRequired=true)]
    [DataMember]
    public decimal ItemDiscountAmount { get; set; }

    [ApiMember(Description="Tax Code. SGP GST Tax Codes Only", DataType="NVARCHAR(20)", IsRequired=false)]
    [DataMember]
    public string AcTaxID { get; set; }

    /// <summary>
    /// Worked example at a 10% rate: an exclusive unit price of 20.00 and a quantity of 2 give an
    /// exclusive gross total of 40.00, tax of 4.00, and an inclusive gross total of 44.00.
    /// </summary>
    [ApiMember(Description="Tax Rate.", DataType="NUMERIC(18,2)", IsRequired=true)]
    [DataMember]
    public decimal ItemGSTPercent { get; set; }

    /// <summary>
    /// The tax amount is declared with six decimals, which is finer than the two-decimal totals
    /// around it.
    /// </summary>
    [ApiMember(Description="Tax Amount", DataType="NUMERIC(18,6)", IsRequired=true)]
    [DataMember]
    public decimal ItemGSTAmount { get; set; }

    [ApiMember(Description="Item Total Price. [(Unit Price x Quantity) - Discount Amount - Tax Amount]", DataType="NUMERIC(18,2)", IsRequired=true)]
    [DataMember]
    public decimal ItemTotalPrice { get; set; }

    [ApiMember(Description="Item Remark 1", DataType="NVARCHAR(MAX)", IsRequired=true)]
    [DataMember]
    public string ItemRemark1 { get; set; }

    /// <summary>
    /// This one-character Y/N flag decides which of the two unit prices ItemUnitPriceInput stands
    /// for.
    /// </summary>
    [ApiMember(Description="Item Unit Price is GST Inclusive? (Y/N)", DataType="NVARCHAR(1)", IsRequired=true)]
    [DataMember]
    public string ItemIsGSTInclusive { get; set; }

    /// <summary>
    /// When ItemIsGSTInclusive is Y, the input is the tax-inclusive price. At a 10% rate, an input
    /// of 22.00 therefore corresponds to an exclusive unit price of 20.00.
    /// </summary>
    [ApiMember(Description="Item Unit Price Input (If ItemIsGSTInclusive = Y, provide Unit Price with Tax Inclusive; If ItemIsGSTInclusive = Y, provide Unit Price with Tax Exclusive )", DataType="NUMERIC(18,4)", IsRequired=true)]
    [DataMember]
    public decimal ItemUnitPriceInput { get; set; }

    [ApiMember(Description="Item Unit Price (Tax Inclusive)", DataType="NUMERIC(18,6)", IsRequired=true)]
    [DataMember]
    public decimal ItemUnitPriceWithGST { get; set; }

    [ApiMember(Description="Item Gross Total (Tax Inclusive), [ItemUnitPriceWithGST] x [Quantity]", DataType="NUMERIC(18,6)", IsRequired=true)]
    [DataMember]
    public decimal ItemGrossTotalWithGST { get; set; }

    /// <summary>
    /// There are two discount fields because the inclusive discount applies to the inclusive gross
    /// total and the exclusive discount to the exclusive gross total. At a 10% rate, an exclusive
    /// discount of 2.00 becomes an inclusive 2.20.
    /// </summary>
    [ApiMember(Description="Item Discount Amount (Tax Inclusive). (Discount given based on Tax Inclusive Gross Total)", DataType="NUMERIC(18,2)", IsRequired=true)]
    [DataMember]
    public decimal ItemDiscountAmountWithGST { get; set; }

    [ApiMember(Description="Item Total Price. (Tax Inclusive)", DataType="NUMERIC(18,2)", IsRequired=true)]
    [DataMember]
    public decimal ItemTotalPriceWithGST { get; set; }

    [ApiMember(Description="Item Unit Price (Tax Exclusive)", DataType="NUMERIC(18,6)", IsRequired=true)]
    [DataMember]
    public decimal ItemUnitPriceWithoutGST { get; set; }

    [ApiMember(Description="Item Gross Total (Tax Exclusive), [ItemUnitPriceWithoutGST] x [Quantity]", DataType="NUMERIC(18,6)", IsRequired=true)]
    [DataMember]
    public decimal ItemGrossTotalWithoutGST { get; set; }

    [ApiMember(Description="Item Discount Amount (Tax Exclusive). (Discount given based on Tax Exclusive Gross Total)", DataType="NUMERIC(18,2)", IsRequired=true)]
    [DataMember]
    public decimal ItemDiscountAmountWithoutGST { get; set; }

    [ApiMember(Description="Item Total Price. (Tax Exclusive)", DataType="NUMERIC(18,2)", IsRequired=true)]
    [DataMember]
    public decimal ItemTotalPriceWithoutGST { get; set; }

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
    /// Because it is a non-nullable int, MatchItemNo reads 0 whenever it is omitted, including when
    /// MatchIsActive is N.
    /// </summary>
    [ApiMember(Description="Match Document Item Number. ", DataType="INT", IsRequired=true)]
    [DataMember]
    public int MatchItemNo { get; set; }

    /// <summary>
    /// Gives OrmLite and the serializers an empty instance to fill. Strings start null and numbers
    /// start at zero.
    /// </summary>
    public AcCusInvoiceDSimple_GST_SGP() { }
    /// <summary>
    /// Ignore keeps these nine properties out of OrmLite's column mapping, so they are never read
    /// from or written to AcCusInvoiceD. They also carry no DataMember or ApiMember attributes.
    /// </summary>
    [Ignore] public string ItemRemark { get; set; }
    [Ignore] public string Location { get; set; }
    [Ignore] public string Batch { get; set; }
    [Ignore] public string NetExclAmount { get; set; }
    [Ignore] public string ToLocation { get; set; }
    [Ignore] public string ExtraRemark1 { get; set; }
    [Ignore] public string ExtraRemark2 { get; set; }
    [Ignore] public string ExtraRemark3 { get; set; }
    [Ignore] public string ExtraRemark4 { get; set; }
  }
}
