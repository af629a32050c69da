/*
 * Combines the SGP GST line fields with local-currency amounts for one customer-invoice line,
 * mapped by its Alias onto the AcCusInvoiceD table. Pricing starts from ItemUnitPriceInput and the
 * ItemIsGSTInclusive flag and is kept in both tax-exclusive and tax-inclusive form, next to the
 * tax code, rate and amount. Each document-currency amount then has a local-currency counterpart
 * with its own inclusive and exclusive splits. Match fields can tie the line to a sales order or
 * delivery order line. The class has no Ignore properties, so OrmLite maps every property it
 * declares.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types.CustomerInvoice
{
  /// <summary>
  /// This shares the AcCusInvoiceD table with the other line types and declares both the GST
  /// columns and the local-currency columns.
  /// </summary>
  [Alias("AcCusInvoiceD")]
  public class AcCusInvoiceDSimple_GST_SGP_Currency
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
    /// ItemUnitPrice is declared with four decimals, while the tax-split unit prices below are
    /// declared with six. An exclusive price such as 18.181818 therefore fits only the six-decimal
    /// fields.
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
    /// The inclusive discount applies to the inclusive gross total and the exclusive discount to
    /// the exclusive gross total. At a 10% rate, an exclusive discount of 2.00 becomes an inclusive
    /// 2.20.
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

    /// <summary>
    /// This one-character flag is Y only when the line is matched, and only that case calls for
    /// MatchType, MatchDocumentNo and MatchItemNo.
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
    /// Because it is a non-nullable int, MatchItemNo reads 0 whenever it is omitted, including when
    /// MatchIsActive is N.
    /// </summary>
    [ApiMember(Description="Match Document Item Number. ", DataType="INT", IsRequired=true)]
    [DataMember]
    public int MatchItemNo { get; set; }

    /// <summary>
    /// The first three Local fields pair with ItemGrossTotal, ItemDiscountAmount and
    /// ItemTotalPrice, holding the same line amounts in the local currency.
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

    /// <summary>
    /// This is the local counterpart of ItemGSTAmount, declared with two decimals where
    /// ItemGSTAmount is declared with six.
    /// </summary>
    [ApiMember(Description="Item Tax Amount in Local Currency", DataType="NUMERIC(18,2)", IsRequired=true)]
    [DataMember]
    public decimal ItemLocalGSTAmount { get; set; }

    /// <summary>
    /// Each WithGST and WithoutGST pair splits one local amount into its tax-inclusive and
    /// tax-exclusive forms. At a 10% rate, a local exclusive gross of 40.00 pairs with an inclusive
    /// 44.00.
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
    /// Gives OrmLite and the serializers an empty instance to fill. Strings start null and every
    /// decimal and int starts at zero.
    /// </summary>
    public AcCusInvoiceDSimple_GST_SGP_Currency() { }
  }
}
