/*
 * Two flat shapes over one purchase-order header table, each exposing a different subset of its
 * columns: one adds a currency ID, a rate and local-amount totals, the other adds a GST flag and
 * totals split with and without GST. Both carry the same Alias, so OrmLite reads and writes them
 * against that one table, and both key on AcSupPurchaseOrderMID. The shared header fields are
 * declared separately in each class rather than inherited, so a column change must be repeated in
 * both. Neither class has methods or computes anything; every total holds whatever the caller or
 * the stored row supplies.
 */
using System;
using System.Runtime.Serialization;

using ServiceStack;
using ServiceStack.DataAnnotations;
using System.ComponentModel.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Currency variant of the header. Because the alias points at the same table as
    /// AcSupPurchaseOrderMSimple_GST_SGP, a row loaded through this class fills only the columns
    /// declared here, and saving through it leaves the other class's columns out of the statement.
    /// </summary>
    [Alias("AcSupPurchaseOrderM")]
    public class AcSupPurchaseOrderMSimple_Currency
    {
        /// <summary>
        /// Primary key of the aliased table; OrmLite matches rows on it for updates and deletes, so
        /// two instances with the same value address the same purchase order. The property itself
        /// accepts null or empty strings without complaint.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Purchase Order Number")]
        [PrimaryKey]
        [DataMember]
        public string AcSupPurchaseOrderMID { get; set; }
        /// <summary>
        /// The ApiMember data types and required flags here describe the member in the service
        /// metadata; the auto-property enforces neither the length nor the presence of a value.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Supplier ID")]
        [DataMember]
        public string AcSupplierID { get; set; }
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Location ID")]
        [DataMember]
        public string AcLocationID { get; set; }
        /// <summary>
        /// A non-nullable DateTime: when a request omits it, the property stays at
        /// DateTime.MinValue instead of null, so a missing required date cannot be found with a
        /// null check.
        /// </summary>
        [ApiMember(DataType = "DATE", IsRequired = true, Description = "Document Date")]
        [DataMember]
        public DateTime DocumentDate { get; set; }
        /// <summary>
        /// The value keeps whatever time part the caller gives it, even though the described column
        /// type is a date.
        /// </summary>
        [ApiMember(DataType = "DATE", IsRequired = true, Description = "Expected Delivery Date")]
        [DataMember]
        public DateTime DeliveryDate { get; set; }
        /// <summary>
        /// The net, cent-balance and final amounts are three independent properties; nothing here
        /// derives one from the others, so whoever fills them must keep them consistent.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Net Amount. Before Round Cent Adjustment")]
        [DataMember]
        public decimal DocumentNetAmount { get; set; }
        /// <summary>
        /// Like every decimal here, an unset value is 0 rather than null, which is
        /// indistinguishable from a real zero adjustment.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Round Cent Adjustment Amount")]
        [DataMember]
        public decimal DocumentCentBalance { get; set; }
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Final Amount. After Round Cent Adjustment")]
        [DataMember]
        public decimal DocumentFinalAmount { get; set; }
        /// <summary>
        /// Optional strings stay null when absent from the payload.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(50)", IsRequired = false, Description = "Reference Number")]
        [DataMember]
        public string RefDocumentNo { get; set; }
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Document Remark")]
        [DataMember]
        public string DocumentRemark { get; set; }
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Extra Remark 1")]
        [DataMember]
        public string ExtraRemark1 { get; set; }
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Extra Remark 2")]
        [DataMember]
        public string ExtraRemark2 { get; set; }
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Extra Remark 3")]
        [DataMember]
        public string ExtraRemark3 { get; set; }
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Extra Remark 4")]
        [DataMember]
        public string ExtraRemark4 { get; set; }
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "Ship To: Ship Via")]
        [DataMember]
        public string ShipToShipVia { get; set; }
        /// <summary>
        /// The first address line is described as unbounded while the other three are described as
        /// 100 characters; neither limit is checked by the property.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(MAX)", IsRequired = false, Description = "Ship To: Address 1")]
        [DataMember]
        public string ShipToAddress1 { get; set; }
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Address 2")]
        [DataMember]
        public string ShipToAddress2 { get; set; }
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Address 3")]
        [DataMember]
        public string ShipToAddress3 { get; set; }
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Address 4")]
        [DataMember]
        public string ShipToAddress4 { get; set; }
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Phone 1")]
        [DataMember]
        public string ShipToPhone1 { get; set; }
        /// <summary>
        /// Second phone number, stored separately from ShipToPhone1 despite the shared description
        /// text.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Phone 1")]
        [DataMember]
        public string ShipToPhone2 { get; set; }
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Fax")]
        [DataMember]
        public string ShipToFax { get; set; }
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Contact 1")]
        [DataMember]
        public string ShipToContact1 { get; set; }
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Contact 2")]
        [DataMember]
        public string ShipToContact2 { get; set; }
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Attention")]
        [DataMember]
        public string ShipToAttention { get; set; }
        /// <summary>
        /// Optional and free text at this level; any lookup against departments happens outside
        /// this class.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "Account Department ID")]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }
        /// <summary>
        /// Unlike the document and delivery dates, this is described as a full date-time, so its
        /// time part is meaningful; it still defaults to DateTime.MinValue when unset.
        /// </summary>
        [ApiMember(DataType = "DATETIME", IsRequired = true, Description = "Edit Date")]
        [DataMember]
        public DateTime EditDate { get; set; }
        /// <summary>
        /// No initializer, so a new instance holds null until a value is assigned; any
        /// home-currency default must be applied by the code that fills the object.
        /// </summary>
        [ApiMember(IsRequired = true, Description = "Currency ID. Default to home currency (eg: MYR/SGD)")]
        [DataMember]
        public string AcCurrencyID { get; set; }
        /// <summary>
        /// No initializer, so a freshly constructed object holds 0 rather than 1; code that
        /// multiplies or divides by this rate must set it first.
        /// </summary>
        [ApiMember(IsRequired = true, Description = "Currency Rate. Default to 1")]
        [DataMember]
        public decimal CurrencyRate { get; set; }
        /// <summary>
        /// This and DocumentLocalNetAmount carry the same description but are separate columns;
        /// nothing copies one into the other.
        /// </summary>
        [ApiMember(IsRequired = true, Description = "Total of detail.ItemTotalPrice")]
        [DataMember]
        public decimal DocumentLocalItemTotalPrice { get; set; }
        /// <summary>
        /// Nothing enforces the described constant zero, though an unset decimal already defaults
        /// to 0.
        /// </summary>
        [ApiMember(IsRequired = true, Description = "Document Discount Amount. Always 0")]
        [DataMember]
        public decimal DocumentLocalDiscountAmount { get; set; }
        [ApiMember(IsRequired = true, Description = "Total of detail.ItemTotalPrice")]
        [DataMember]
        public decimal DocumentLocalNetAmount { get; set; }
        [ApiMember(IsRequired = true, Description = "Round Cent Adjustment Amount.")]
        [DataMember]
        public decimal DocumentLocalCentBalance { get; set; }
        [ApiMember(IsRequired = true, Description = "Invoice Amount. Amount After Minus Round Cent")]
        [DataMember]
        public decimal DocumentLocalFinalAmount { get; set; }
        /// <summary>
        /// Described as always zero in this variant; as with the discount, only the decimal default
        /// of 0 matches that here.
        /// </summary>
        [ApiMember(IsRequired = true, Description = "GST Amount. Always 0")]
        [DataMember]
        public decimal DocumentItemLocalGSTAmount { get; set; }
        /// <summary>
        /// The gross total, its with-GST form and its without-GST form are three separate
        /// properties with identical descriptions, each set on its own.
        /// </summary>
        [ApiMember(IsRequired = true, Description = "Total of detail.ItemGrossTotal")]
        [DataMember]
        public decimal DocumentLocalItemGrossTotal { get; set; }
        [ApiMember(IsRequired = true, Description = "Total of detail.ItemGrossTotal")]
        [DataMember]
        public decimal DocumentLocalItemGrossTotalWithGST { get; set; }
        [ApiMember(IsRequired = true, Description = "Total of detail.ItemGrossTotal")]
        [DataMember]
        public decimal DocumentLocalItemGrossTotalWithoutGST { get; set; }
        /// <summary>
        /// The discount totals with and without GST are separate fields; neither is computed from
        /// the other.
        /// </summary>
        [ApiMember(IsRequired = true, Description = "Total of detail.ItemDiscountAmount")]
        [DataMember]
        public decimal DocumentLocalItemDiscountTotalWithGST { get; set; }
        [ApiMember(IsRequired = true, Description = "Total of detail.ItemDiscountAmount")]
        [DataMember]
        public decimal DocumentLocalItemDiscountTotalWithoutGST { get; set; }
    }
    /// <summary>
    /// GST variant of the same header table, repeating the common fields and adding a GST flag with
    /// totals split with and without GST, in place of the currency fields.
    /// </summary>
    [Alias("AcSupPurchaseOrderM")]
    public class AcSupPurchaseOrderMSimple_GST_SGP
    {
        /// <summary>
        /// Same key as the currency variant, so both classes address the same row for a given
        /// purchase order number.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Purchase Order Number")]
        [PrimaryKey]
        [DataMember]
        public string AcSupPurchaseOrderMID { get; set; }
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Supplier ID")]
        [DataMember]
        public string AcSupplierID { get; set; }
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Location ID")]
        [DataMember]
        public string AcLocationID { get; set; }
        /// <summary>
        /// Defaults to DateTime.MinValue when absent, as in the currency variant.
        /// </summary>
        [ApiMember(DataType = "DATE", IsRequired = true, Description = "Document Date")]
        [DataMember]
        public DateTime DocumentDate { get; set; }
        [ApiMember(DataType = "DATE", IsRequired = true, Description = "Expected Delivery Date")]
        [DataMember]
        public DateTime DeliveryDate { get; set; }
        /// <summary>
        /// The net, cent-balance and final amounts are independent here too; consistency between
        /// them is left to the caller.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Net Amount. Before Round Cent Adjustment")]
        [DataMember]
        public decimal DocumentNetAmount { get; set; }
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Round Cent Adjustment Amount")]
        [DataMember]
        public decimal DocumentCentBalance { get; set; }
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Final Amount. After Round Cent Adjustment")]
        [DataMember]
        public decimal DocumentFinalAmount { get; set; }
        [ApiMember(DataType = "NVARCHAR(50)", IsRequired = false, Description = "Reference Number")]
        [DataMember]
        public string RefDocumentNo { get; set; }
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Document Remark")]
        [DataMember]
        public string DocumentRemark { get; set; }
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Extra Remark 1")]
        [DataMember]
        public string ExtraRemark1 { get; set; }
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Extra Remark 2")]
        [DataMember]
        public string ExtraRemark2 { get; set; }
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Extra Remark 3")]
        [DataMember]
        public string ExtraRemark3 { get; set; }
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Extra Remark 4")]
        [DataMember]
        public string ExtraRemark4 { get; set; }
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "Ship To: Ship Via")]
        [DataMember]
        public string ShipToShipVia { get; set; }
        [ApiMember(DataType = "NVARCHAR(MAX)", IsRequired = false, Description = "Ship To: Address 1")]
        [DataMember]
        public string ShipToAddress1 { get; set; }
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Address 2")]
        [DataMember]
        public string ShipToAddress2 { get; set; }
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Address 3")]
        [DataMember]
        public string ShipToAddress3 { get; set; }
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Address 4")]
        [DataMember]
        public string ShipToAddress4 { get; set; }
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Phone 1")]
        [DataMember]
        public string ShipToPhone1 { get; set; }
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Phone 1")]
        [DataMember]
        public string ShipToPhone2 { get; set; }
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Fax")]
        [DataMember]
        public string ShipToFax { get; set; }
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Contact 1")]
        [DataMember]
        public string ShipToContact1 { get; set; }
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Contact 2")]
        [DataMember]
        public string ShipToContact2 { get; set; }
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Attention")]
        [DataMember]
        public string ShipToAttention { get; set; }
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "Account Department ID")]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }
        /// <summary>
        /// Full date-time edit stamp; a missing value shows up as DateTime.MinValue.
        /// </summary>
        [ApiMember(DataType = "DATETIME", IsRequired = true, Description = "Edit Date")]
        [DataMember]
        public DateTime EditDate { get; set; }
        /// <summary>
        /// Held as a string, not a bool, so any text fits the property; the Y/N values and
        /// one-character length come only from the description.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(1)", IsRequired = true, Description = "Is Enable GST (Y/N). SGP GST Indicator")]
        [DataMember]
        public string IsEnableGST { get; set; }
        /// <summary>
        /// Described with six decimal places while most other totals are described with two; the C#
        /// decimal holds either, and any rounding to the column's scale happens only when the
        /// database stores it, for example 7.123456 would keep only 7.12 in a two-place column.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,6)", IsRequired = false, Description = "Total GST Amount (System Calculated based on Items Given)")]
        [DataMember]
        public decimal DocumentItemGSTAmount { get; set; }
        /// <summary>
        /// These totals are described as system calculated, but the class performs no calculation;
        /// they hold whatever values are assigned or loaded.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = false, Description = "Gross Total Without GST (System Calculated based on Items Given)")]
        [DataMember]
        public decimal DocumentItemGrossTotal { get; set; }
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = false, Description = "Discount Total Without GST (System Calculated based on Items Given)")]
        [DataMember]
        public decimal DocumentItemDiscountTotal { get; set; }
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = false, Description = "Total Without GST (System Calculated based on Items Given)")]
        [DataMember]
        public decimal DocumentItemTotalPrice { get; set; }
        /// <summary>
        /// Another six-place figure, paired with the two-place DocumentItemGrossTotal above; the
        /// two are separate fields and no rule here ties them together.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,6)", IsRequired = false, Description = "Gross Total With GST (System Calculated based on Items Given)")]
        [DataMember]
        public decimal DocumentItemGrossTotalWithGST { get; set; }
        /// <summary>
        /// The with-GST discount and total sit beside the without-GST ones below; their difference
        /// is not computed or checked here.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = false, Description = "Discount With GST (System Calculated based on Items Given)")]
        [DataMember]
        public decimal DocumentItemDiscountAmountWithGST { get; set; }
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = false, Description = "Total With GST (System Calculated based on Items Given)")]
        [DataMember]
        public decimal DocumentItemTotalPriceWithGST { get; set; }
        /// <summary>
        /// Six-place without-GST gross, alongside the two-place DocumentItemGrossTotal that has the
        /// same description; both are set independently.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,6)", IsRequired = false, Description = "Gross Total Without GST (System Calculated based on Items Given)")]
        [DataMember]
        public decimal DocumentItemGrossTotalWithoutGST { get; set; }
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = false, Description = "Discount Without GST (System Calculated based on Items Given)")]
        [DataMember]
        public decimal DocumentItemDiscountAmountWithoutGST { get; set; }
        /// <summary>
        /// Last of the without-GST figures; DocumentItemTotalPrice above carries the same
        /// description but is a different column, so updating one does not change the other.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = false, Description = "Total Without GST (System Calculated based on Items Given)")]
        [DataMember]
        public decimal DocumentItemTotalPriceWithoutGST { get; set; }
    }
}
