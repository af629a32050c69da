/*
 * Maps one cash sales detail line onto the AcCSD table, with stock, quantity, pricing, tax and
 * account columns plus two reference lists holding the line's serial numbers and MIFARE
 * transactions. A line is identified by DocumentNo together with ItemNo, and the child rows in
 * AcCSDSerial and AcCSDMifare carry the same pair. Several properties are stored under different
 * column names through Alias, so raw SQL must use the column names. The class computes no totals;
 * callers supply amounts that agree with the formulas in the descriptions.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// # Cash Sales Details
    /// </summary>
    [Alias("AcCSD")]
    public class AcCSDSimple
    {
        /// <summary>
        /// Both DocumentNo and ItemNo carry PrimaryKey, so the pair identifies a line, and one
        /// document can hold many lines numbered by ItemNo.
        /// </summary>
        [DataMember, Required, PrimaryKey, ApiMember(DataType = "NVARCHAR(20)", Description = "Cash Sales Number", IsRequired = true)]
        public string DocumentNo { get; set; }

        [DataMember, Required, PrimaryKey, ApiMember(DataType = "INTEGER", Description = "Item Number", IsRequired = true)]
        public int ItemNo { get; set; }

        [DataMember, ApiMember(DataType = "NVARCHAR(20)", Description = "Stock ID", IsRequired = false)]
        public string AcStockID { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(20)", Description = "Stock UOM ID", IsRequired = false)]
        public string AcStockUOMID { get; set; }
        /// <summary>
        /// Stored in column ItemPrice with four decimals and excluding tax.
        /// </summary>
        [DataMember, Alias("ItemPrice"), ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Unit Price. (Tax Exclusive, Data stored to column ItemPrice)", IsRequired = true)]
        public decimal ItemUnitPrice { get; set; }
        [DataMember, ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Quantity", IsRequired = true)]
        public decimal ItemQuantity { get; set; }
        /// <summary>
        /// Stored in column ItemAmount and not computed here; for a unit price of 2.5000 and a
        /// quantity of 4, the caller supplies 10.00.
        /// </summary>
        [DataMember, Alias("ItemAmount"), ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Gross Total. [Item Unit Price] x [Item Quantity]. (Data stored to column ItemAmount)", IsRequired = true)]
        public decimal ItemGrossTotal { get; set; }
        [DataMember, ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Discount Amount", IsRequired = true)]
        public decimal ItemDiscountAmount { get; set; }
        /// <summary>
        /// Stored in column ItemTotal as the gross total minus the discount; continuing the
        /// example, 10.00 less a 1.50 discount gives 8.50.
        /// </summary>
        [DataMember, Alias("ItemTotal"), ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Total Price. (Exclusive Tax) [(Unit Price x Quantity) - Discount Amount]. (Data stored to column ItemTotal)", IsRequired = true)]
        public decimal ItemTotalPrice { get; set; }

        [DataMember, Alias("ItemNotes"), ApiMember(DataType = "NVARCHAR(MAX)", Description = "Item Remark 1 aka Item Notes. (Data stored to column ItemNotes)", IsRequired = false)]
        public string ItemRemark1 { get; set; }
        /// <summary>
        /// Y/N flag stored in column AccountNoItem; per its description, Y matters only for a
        /// negative quantity such as -2, and nothing here checks either rule.
        /// </summary>
        [Alias("AccountNoItem"), ApiMember(DataType = "NVARCHAR(1)", Description = "Use Purchase Account? Y/N. Default N. If Y, then stock's purchase account would be used instead. Applicable to Quantity less than zero only.", IsRequired = true)]
        public string IsUsePurchaseAccount { get; set; }

        /// <summary>
        /// When a tax ID is set, AccountNoGST becomes required per its description; this class does
        /// not enforce that pairing.
        /// </summary>
        [DataMember, ApiMember(DataType = "NVARCHAR(20)", Description = "Tax ID. Only Available in Malaysia.", IsRequired = false)]
        public string AcTaxID { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(1)", Description = "REQUEST DO NOT USE. Indicate Is GST Exclusive (Y/N)", IsRequired = true)]
        public string ItemIsGSTExclusive { get; set; }
        [DataMember, ApiMember(DataType = "NUMERIC(18,2)", Description = "REQUEST DO NOT USE. Item GST Percent", IsRequired = true)]
        public decimal ItemGSTPercent { get; set; }

        [DataMember, ApiMember(DataType = "NUMERIC(18,4)", Description = "REQUEST DO NOT USE. Item Price Input", IsRequired = false)]
        public decimal ItemPriceInput { get; set; }
        [DataMember, ApiMember(DataType = "NUMERIC(18,6)", Description = "REQUEST DO NOT USE. Item Price with GST", IsRequired = false)]
        public decimal ItemPriceWithGST { get; set; }
        [DataMember, ApiMember(DataType = "NUMERIC(18,6)", Description = "REQUEST DO NOT USE. Item Price without GST", IsRequired = false)]
        public decimal ItemPriceWithoutGST { get; set; }
        [DataMember, ApiMember(DataType = "NUMERIC(18,6)", Description = "REQUEST DO NOT USE. Item Discount Amount with GST", IsRequired = false)]
        public decimal ItemDiscountAmountWithGST { get; set; }
        [DataMember, ApiMember(DataType = "NUMERIC(18,6)", Description = "REQUEST DO NOT USE. Item Discount Amount without GST", IsRequired = false)]
        public decimal ItemDiscountAmountWithoutGST { get; set; }
        [DataMember, ApiMember(DataType = "NUMERIC(18,6)", Description = "REQUEST DO NOT USE. Item Total Amount with Tax [((Unit Price x Quantity) - Discount Amount) * Tax] (Data stored to column ItemTotalWithGST)", IsRequired = true)]
        public decimal ItemTotalWithGST { get; set; }
        /// <summary>
        /// Kept separately from ItemTotalWithGST with six decimals; the class does not keep the two
        /// consistent.
        /// </summary>
        [DataMember, ApiMember(DataType = "NUMERIC(18,6)", Description = "Item total Tax/GST Amount", IsRequired = false)]
        public decimal ItemGSTAmount { get; set; }
        [DataMember, ApiMember(DataType = "NUMERIC(18,6)", Description = "REQUEST DO NOT USE. Item Total Amount without GST", IsRequired = false)]
        public decimal ItemTotalWithoutGST { get; set; }

        [DataMember, ApiMember(DataType = "NVARCHAR(20)", Description = "Account No - GST. *Required if has AcTaxID", IsRequired = false)]
        public string AccountNoGST { get; set; }

        /// <summary>
        /// Reference marks this list as related rows rather than a column: OrmLite fills it when
        /// loading with references and can save it along with the parent, and a plain select leaves
        /// it null.
        /// </summary>
        [ApiMember(DataType = "List", Description = "Item Serial Number List.", IsRequired = false), Reference]
        public List<AcCSDSerialSimple> AcCSDSerialSimples { get; set; }
        /// <summary>
        /// Loaded and saved the same way as the serial list, holding the line's MIFARE card
        /// transactions.
        /// </summary>
        [ApiMember(DataType = "List", Description = "Item Mifare Transaction List.", IsRequired = false), Reference]
        public List<AcCSDMifareSimple> AcCSDMifareSimples { get; set; }

        /// <summary>
        /// Marked read-only in its description, though nothing in the class stops a caller from
        /// setting it; the same holds for the tax type code below.
        /// </summary>
        [DataMember, ApiMember(DataType = "NVARCHAR(20)", Description = "E-Invoice Item Classification Code (Read-Only)", IsRequired = false)]
        public string AcEInvoiceItemClassificationID { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(20)", Description = "E-Invoice Item Tax Type Code (Read-Only)", IsRequired = false)]
        public string AcEInvoiceItemTaxTypeID { get; set; }
    }
}
