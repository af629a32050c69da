/*
 * Describes supplier invoice detail lines as plain data in two shapes, both mapped to the same
 * AcSupInvoiceD table through ServiceStack OrmLite's Alias attribute. AcSupInvoiceDSimple_Currency
 * carries posting accounts and local-currency amounts, with and without tax. AcSupInvoiceDSimple
 * instead carries a referenced list of serial rows. Neither class has logic: every total is stored
 * as given, so whatever fills these objects is responsible for the arithmetic the ApiMember
 * descriptions state.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types.SupplierInvoice
{
/// <summary>
/// The Alias points OrmLite at the AcSupInvoiceD table rather than a table named after the class,
/// so this type reads and writes the same rows as AcSupInvoiceDSimple, only with a different set of
/// columns.
/// </summary>
[Alias("AcSupInvoiceD")]
public class AcSupInvoiceDSimple_Currency
{
    /// <summary>
    /// AcSupInvoiceMID together with ItemNo identifies one detail line within an invoice header.
    /// </summary>
    [ApiMember(Description = "Invoice Number", DataType = "NVARCHAR(20)", IsRequired = true)]
    [DataMember]
    public string AcSupInvoiceMID { get; set; }

    [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
    [DataMember]
    public int ItemNo { get; set; }

    [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(40)", IsRequired = true)]
    [DataMember]
    public string AcStockID { get; set; }

    [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
    [DataMember]
    public string AcStockUOMID { get; set; }

    /// <summary>
    /// Unit price and quantity are documented with four decimal places, while the totals below are
    /// documented with two, so a product of two four-place values may need rounding before it is
    /// stored as a total.
    /// </summary>
    [ApiMember(Description = "Item Unit Price", DataType = "NUMERIC(18,4)", IsRequired = true)]
    [DataMember]
    public decimal ItemUnitPrice { get; set; }

    [ApiMember(Description = "Item Quantity", DataType = "NUMERIC(18,4)", IsRequired = true)]
    [DataMember]
    public decimal ItemQuantity { get; set; }

    /// <summary>
    /// Per the description, a unit price of 2.5 and a quantity of 4 give a gross total of 10.00.
    /// The setter accepts any value and checks nothing.
    /// </summary>
    [ApiMember(Description = "Item Gross Total. [Item Unit Price] x [Item Quantity]", DataType = "NUMERIC(18,2)", IsRequired = true)]
    [DataMember]
    public decimal ItemGrossTotal { get; set; }

    [ApiMember(Description = "Item Discount Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
    [DataMember]
    public decimal ItemDiscountAmount { get; set; }

    /// <summary>
    /// Continuing the example, a discount of 1.50 gives a total price of 10.00 - 1.50 = 8.50. This
    /// class neither computes nor compares the three amounts.
    /// </summary>
    [ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", DataType = "NUMERIC(18,2)", IsRequired = true)]
    [DataMember]
    public decimal ItemTotalPrice { get; set; }
    
    [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
    [DataMember]
    public string ItemRemark1 { get; set; }
    
    /// <summary>
    /// The Y/N flag is an unchecked string here; the three match fields below only carry meaning
    /// when it is Y, according to its description.
    /// </summary>
    [ApiMember(Description = "Match Is Active. (Y/N). Default to N. If Y, please provide MatchType;MatchDocumentNo;MatchItemNo", DataType = "NVARCHAR(1)", IsRequired = true)]
    [DataMember]
    public string MatchIsActive { get; set; }
    
    [ApiMember(Description = "Match Document Type. Valid Value: Sales Order; Delivery Order", DataType = "NVARCHAR(20)", IsRequired = false)]
    [DataMember]
    public string MatchType { get; set; }

    [ApiMember(Description = "Match Document Number.", DataType = "NVARCHAR(20)", IsRequired = false)]
    [DataMember]
    public string MatchDocumentNo { get; set; }

    /// <summary>
    /// Being an int, MatchItemNo is 0 when not set, so an unmatched line still carries a value even
    /// though the description marks it as required.
    /// </summary>
    [ApiMember(Description = "Match Document Item Number. ", DataType = "INT", IsRequired = true)]
    [DataMember]
    public int MatchItemNo { get; set; }
    
    [ApiMember(Description = "Account No Item", DataType = "NVARCHAR(20)", IsRequired = false)]
    [DataMember]
    public string AccountNoItem { get; set; }
    
    [ApiMember(Description = "Account Department ID", DataType = "NVARCHAR(20)", IsRequired = false)]
    [DataMember]
    public string AcAccountDepartmentID { get; set; }
    
    /// <summary>
    /// The local-currency amounts mirror the gross, discount and total fields above but in the
    /// local currency. No exchange rate is held on this type, so the conversion happens wherever
    /// these values are set.
    /// </summary>
    [ApiMember(Description = "Item Gross Total in Local Currency.", DataType = "NUMERIC(18,2)", IsRequired = true)]
    [DataMember]
    public decimal ItemLocalGrossTotal { get; set; }
    
    [ApiMember(Description = "Item Discount Amount in Local Currency.", DataType = "NUMERIC(18,2)", IsRequired = true)]
    [DataMember]
    public decimal ItemLocalDiscountAmount { get; set; }

    [ApiMember(Description = "Item Total Amount in Local Currency.", DataType = "NUMERIC(18,2)", IsRequired = true)]
    [DataMember]
    public decimal ItemLocalTotalPrice { get; set; }
    
    /// <summary>
    /// Each local amount is split into a tax-inclusive and a tax-exclusive figure. The difference
    /// between a pair of fields is the tax portion, which is not stored separately here.
    /// </summary>
    [ApiMember(Description = "Item Gross Total with Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
    [DataMember]
    public decimal ItemLocalGrossTotalWithGST { get; set; }
    
    [ApiMember(Description = "Item Gross Total without Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
    [DataMember]
    public decimal ItemLocalGrossTotalWithoutGST { get; set; }
    
    [ApiMember(Description = "Item Discount Amount with Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
    [DataMember]
    public decimal ItemLocalDiscountAmountWithGST { get; set; }
    
    [ApiMember(Description = "Item Discount Amount without Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
    [DataMember]
    public decimal ItemLocalDiscountAmountWithoutGST { get; set; }
    
    [ApiMember(Description = "Item Total Amount with Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
    [DataMember]
    public decimal ItemLocalTotalPriceWithGST { get; set; }
    
    [ApiMember(Description = "Item Total Amount without Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
    [DataMember]
    public decimal ItemLocalTotalPriceWithoutGST { get; set; }
    
    /// <summary>
    /// Marked read-only in its description only; the property still has a public setter, and
    /// nothing here stops a caller from assigning it.
    /// </summary>
    [ApiMember(Description = "E-Invoice Item Classification Code (Read-Only)", DataType = "NVARCHAR(20)", IsRequired = false)]
    [DataMember]
    public string AcEInvoiceItemClassificationID { get; set; }
    
    [ApiMember(Description = "E-Invoice Item Tax Type Code (Read-Only)", DataType = "NVARCHAR(20)", IsRequired = false)]
    [DataMember]
    public string AcEInvoiceItemTaxTypeID { get; set; }
    /// <summary>
    /// Unlike the other members, this property has no ApiMember or DataMember attribute, so it is
    /// missing from the API metadata those attributes feed. OrmLite still treats it as a column of
    /// the aliased table.
    /// </summary>
    public string ItemTaxInput { get; set; }
}


/// <summary>
/// The same table columns as the currency variant, minus the account and local-currency fields,
/// plus the serial list, so it suits callers that work with line items and their serials rather
/// than posting amounts.
/// </summary>
[Alias("AcSupInvoiceD")]
public class AcSupInvoiceDSimple
{
    [ApiMember(Description = "Invoice Number", DataType = "NVARCHAR(20)", IsRequired = true)]
    [DataMember]
    public string AcSupInvoiceMID { get; set; }

    [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
    [DataMember]
    public int ItemNo { get; set; }

    [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(40)", IsRequired = true)]
    [DataMember]
    public string AcStockID { get; set; }

    [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
    [DataMember]
    public string AcStockUOMID { get; set; }

    [ApiMember(Description = "Item Unit Price", DataType = "NUMERIC(18,4)", IsRequired = true)]
    [DataMember]
    public decimal ItemUnitPrice { get; set; }

    [ApiMember(Description = "Item Quantity", DataType = "NUMERIC(18,4)", IsRequired = true)]
    [DataMember]
    public decimal ItemQuantity { get; set; }

    [ApiMember(Description = "Item Gross Total. [Item Unit Price] x [Item Quantity]", DataType = "NUMERIC(18,2)", IsRequired = true)]
    [DataMember]
    public decimal ItemGrossTotal { get; set; }

    [ApiMember(Description = "Item Discount Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
    [DataMember]
    public decimal ItemDiscountAmount { get; set; }

    [ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", DataType = "NUMERIC(18,2)", IsRequired = true)]
    [DataMember]
    public decimal ItemTotalPrice { get; set; }
    
    [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
    [DataMember]
    public string ItemRemark1 { get; set; }
    
    [ApiMember(Description = "Match Is Active. (Y/N). Default to N. If Y, please provide MatchType;MatchDocumentNo;MatchItemNo", DataType = "NVARCHAR(1)", IsRequired = true)]
    [DataMember]
    public string MatchIsActive { get; set; }
    
    [ApiMember(Description = "Match Document Type. Valid Value: Sales Order; Delivery Order", DataType = "NVARCHAR(20)", IsRequired = false)]
    [DataMember]
    public string MatchType { get; set; }

    [ApiMember(Description = "Match Document Number.", DataType = "NVARCHAR(20)", IsRequired = false)]
    [DataMember]
    public string MatchDocumentNo { get; set; }

    [ApiMember(Description = "Match Document Item Number. ", DataType = "INT", IsRequired = true)]
    [DataMember]
    public int MatchItemNo { get; set; }
    
    /// <summary>
    /// With Reference, OrmLite does not store this list as a column. It is filled only by
    /// reference-loading calls such as LoadSelect or LoadSingleById, and it stays null on an
    /// ordinary Select.
    /// </summary>
    [ApiMember(Description = "Supplier Invoice Serial List.", DataType = "List", IsRequired = false)]
    [Reference]
    public List<AcSupInvoiceDSerialSimple> AcSupInvoiceDSerialSimple { get; set; }
    
    [ApiMember(Description = "E-Invoice Item Classification Code (Read-Only)", DataType = "NVARCHAR(20)", IsRequired = false)]
    [DataMember]
    public string AcEInvoiceItemClassificationID { get; set; }
    
    [ApiMember(Description = "E-Invoice Item Tax Type Code (Read-Only)", DataType = "NVARCHAR(20)", IsRequired = false)]
    [DataMember]
    public string AcEInvoiceItemTaxTypeID { get; set; }
    /// <summary>
    /// As in the currency variant, this is a column without API metadata attributes.
    /// </summary>
    public string ItemTaxInput { get; set; }
}
}
