/*
 * Describes one customer invoice header for Singapore GST with a foreign currency, stored through
 * ServiceStack OrmLite and exposed as API fields. The Alias attribute points the class at the
 * AcCusInvoiceM table. The ApiMember attributes supply a description, an SQL-style type and a
 * required flag to the generated API metadata. The type holds only data (header, ship-to, GST
 * totals and local-currency totals) and has no methods, so whatever fills it must keep the amounts
 * consistent with each other and with the item lines they summarise.
 */
using System;
using ServiceStack.DataAnnotations;
using ServiceStack;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types.CustomerInvoice
{
    /// <summary>
    /// Without Alias, OrmLite would look for a table named after the class, so this attribute is
    /// what ties reads and writes to the AcCusInvoiceM rows.
    /// </summary>
    [Alias("AcCusInvoiceM")]
    public class AcCusInvoiceMSimple_GST_SGP_Currency
    {
        /// <summary>
        /// As the primary key, this string is what OrmLite uses to locate the row for updates and
        /// deletes. Nothing here generates it, so the caller must supply a value.
        /// </summary>
        [ApiMember(Description = "Invoice Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public string AcCusInvoiceMID { get; set; }

        // Header Details
        [ApiMember(Description = "Customer ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCustomerID { get; set; }

        /// <summary>
        /// Nothing in this class falls back to the customer's salesman, so an omitted value stays
        /// null here.
        /// </summary>
        [ApiMember(Description = "Salesman ID. Default to customer's salesman if not specified", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcSalesmanID { get; set; }

        /// <summary>
        /// IsRequired only marks the field in the API metadata; the property itself still accepts
        /// null.
        /// </summary>
        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }

        /// <summary>
        /// DateTime is a value type, so a request that omits the date deserializes to
        /// DateTime.MinValue rather than null.
        /// </summary>
        [ApiMember(Description = "Invoice Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        /// <summary>
        /// The declared scale is two places, but a C# decimal can carry more, so a caller passing
        /// extra places sends more precision than the column describes.
        /// </summary>
        [ApiMember(Description = "Net Amount. Before Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentNetAmount { get; set; }

        /// <summary>
        /// This is the adjustment that separates the net amount from the final amount. The class
        /// neither computes nor checks it.
        /// </summary>
        [ApiMember(Description = "Round Cent Adjustment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentCentBalance { get; set; }

        /// <summary>
        /// This is described as the amount after the cent adjustment, but it is an independent
        /// stored value. Changing net or adjustment does not update it.
        /// </summary>
        [ApiMember(Description = "Final Amount. After Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentFinalAmount { get; set; }

        /// <summary>
        /// The NVARCHAR lengths are metadata only, and this class does not truncate longer strings.
        /// </summary>
        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string RefDocumentNo { get; set; }

        [ApiMember(Description = "Document Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string DocumentRemark { get; set; }

        /// <summary>
        /// The four extra remark fields all declare the same 100-character type.
        /// </summary>
        [ApiMember(Description = "Extra Remark 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark1 { get; set; }

        [ApiMember(Description = "Extra Remark 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark2 { get; set; }

        [ApiMember(Description = "Extra Remark 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark3 { get; set; }

        [ApiMember(Description = "Extra Remark 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark4 { get; set; }

        /// <summary>
        /// This field declares 50 characters, shorter than the 100 used by most other text fields.
        /// </summary>
        [ApiMember(Description = "Your Reference", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string DocumentYourReference { get; set; }

        // Ship To Info
        [ApiMember(Description = "Ship To: Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ShipToRemark { get; set; }

        /// <summary>
        /// Ship via declares 20 characters, matching the ID-style fields rather than the
        /// 100-character ship-to texts.
        /// </summary>
        [ApiMember(Description = "Ship To: Ship Via", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string ShipToShipVia { get; set; }

        /// <summary>
        /// The first address line declares NVARCHAR(MAX), while the other three address lines
        /// declare 100 characters.
        /// </summary>
        [ApiMember(Description = "Ship To: Address 1", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public string ShipToAddress1 { get; set; }

        [ApiMember(Description = "Ship To: Address 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ShipToAddress2 { get; set; }

        [ApiMember(Description = "Ship To: Address 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ShipToAddress3 { get; set; }

        [ApiMember(Description = "Ship To: Address 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ShipToAddress4 { get; set; }

        [ApiMember(Description = "Ship To: Phone 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ShipToPhone1 { get; set; }

        [ApiMember(Description = "Ship To: Phone 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ShipToPhone2 { get; set; }

        [ApiMember(Description = "Ship To: Fax", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ShipToFax { get; set; }

        /// <summary>
        /// The two contact fields and the attention field all declare 100 characters.
        /// </summary>
        [ApiMember(Description = "Ship To: Contact 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ShipToContact1 { get; set; }

        [ApiMember(Description = "Ship To: Contact 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ShipToContact2 { get; set; }

        [ApiMember(Description = "Ship To: Attention", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ShipToAttention { get; set; }

        // GST Related Fields
        [ApiMember(Description = "Is Enable GST (Y/N). SGP GST Indicator", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsEnableGST { get; set; }

        /// <summary>
        /// The GST amount and the gross totals with and without GST declare six decimal places. The
        /// discount and price totals declare two, so the six-place fields can hold values that are
        /// not yet rounded to cents.
        /// </summary>
        [ApiMember(Description = "Total GST Amount (System Calculated based on Items Given)", DataType = "NUMERIC(18,6)", IsRequired = false)]
        [DataMember]
        public decimal DocumentItemGSTAmount { get; set; }

        /// <summary>
        /// These item totals are marked as not required, but they are non-nullable decimals. An
        /// omitted value therefore arrives as 0, not as missing.
        /// </summary>
        [ApiMember(Description = "Gross Total Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        [DataMember]
        public decimal DocumentItemGrossTotal { get; set; }

        [ApiMember(Description = "Discount Total Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        [DataMember]
        public decimal DocumentItemDiscountTotal { get; set; }

        [ApiMember(Description = "Total Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        [DataMember]
        public decimal DocumentItemTotalPrice { get; set; }

        /// <summary>
        /// The fields from here to the currency block split each item total into with-GST and
        /// without-GST figures. Nothing in this class makes each pair add up.
        /// </summary>
        [ApiMember(Description = "Gross Total With GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,6)", IsRequired = false)]
        [DataMember]
        public decimal DocumentItemGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Discount With GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        [DataMember]
        public decimal DocumentItemDiscountAmountWithGST { get; set; }

        [ApiMember(Description = "Total With GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        [DataMember]
        public decimal DocumentItemTotalPriceWithGST { get; set; }

        [ApiMember(Description = "Gross Total Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,6)", IsRequired = false)]
        [DataMember]
        public decimal DocumentItemGrossTotalWithoutGST { get; set; }

        [ApiMember(Description = "Discount Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        [DataMember]
        public decimal DocumentItemDiscountAmountWithoutGST { get; set; }

        [ApiMember(Description = "Total Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        [DataMember]
        public decimal DocumentItemTotalPriceWithoutGST { get; set; }

        // Currency Related
        [ApiMember(Description = "Currency ID. Default to home currency eg: MYR", DataType = "NVARCHAR(5)", IsRequired = true)]
        [DataMember]
        public string AcCurrencyID { get; set; }

        /// <summary>
        /// The six-place scale leaves room for fractional exchange rates. The class applies no
        /// default, so a request that omits the rate leaves it at 0.
        /// </summary>
        [ApiMember(Description = "Currency Rate. Default to 1", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal CurrencyRate { get; set; }

        /// <summary>
        /// The local-currency totals that follow are stored separately from the document-currency
        /// totals above. The class does not derive them from CurrencyRate.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemTotalPrice in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemTotalPrice { get; set; }

        /// <summary>
        /// The property has no initializer, so it is already 0 when the caller leaves it unset.
        /// </summary>
        [ApiMember(Description = "Document Discount Amount in Local Currency. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalDiscountAmount { get; set; }

        /// <summary>
        /// This local GST amount declares two decimal places, while the document-currency GST
        /// amount declares six.
        /// </summary>
        [ApiMember(Description = "Total GST Amount in Local Currency (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemLocalGSTAmount { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemGrossTotal { get; set; }

        /// <summary>
        /// The local gross totals with and without GST sit beside the plain local gross total. Each
        /// is its own stored column.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemGrossTotalWithoutGST { get; set; }

        /// <summary>
        /// These are the local discount totals with and without GST. Like the other local fields,
        /// they are required in the metadata but default to 0 when omitted.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemDiscountAmount in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemDiscountTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemDiscountTotalWithoutGST { get; set; }
    }
}
