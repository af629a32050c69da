/*
 * Holds one customer invoice header row, with its currency amounts and its e-invoice buyer and
 * status fields, as a ServiceStack data type. OrmLite maps it onto the AcCusInvoiceM table, and
 * the ApiMember attributes feed the API metadata. The class has only auto-properties and no logic,
 * so each value is whatever a caller or a database read puts there. Besides the document amounts
 * it carries a second set of Local-prefixed totals and a block of e-invoice fields that are
 * described as read-only. It shares its table name with the GST variant in this namespace, so both
 * classes work on the same rows through different sets of columns.
 */
namespace SelreVik.ServiceModel.Types.CustomerInvoice {
    using ServiceStack;
    using ServiceStack.DataAnnotations;
    using System;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using SelreVik.ServiceModel.Types;

    /// <summary>
    /// Alias sets the OrmLite table name apart from the class name, so changing this string points
    /// every query on this type at a different table.
    /// </summary>
    [Alias("AcCusInvoiceM")]
    public class AcCusInvoiceMSimple_Currency
    {
        /// <summary>
        /// PrimaryKey makes the invoice number the row key for OrmLite, so its updates and deletes
        /// of this type find the row by this value. Two instances with the same number refer to the
        /// same row.
        /// </summary>
        [ApiMember(Description = "Invoice Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [PrimaryKey] [DataMember] public string AcCusInvoiceMID { get; set; }

        /// <summary>
        /// IsRequired on ApiMember only documents the field, and nothing in this class checks it,
        /// so a required string that nobody sets stays null.
        /// </summary>
        [ApiMember(Description = "Customer ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember] public string AcCustomerID { get; set; }

        /// <summary>
        /// The fallback to the customer's salesman does not happen in this class, so a null
        /// AcSalesmanID stays null in the object.
        /// </summary>
        [ApiMember(Description = "Salesman ID. Default to customer's salesman if not specified", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember] public string AcSalesmanID { get; set; }

        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember] public string AcLocationID { get; set; }

        /// <summary>
        /// DocumentDate is a non-nullable DateTime, so an instance built without it holds
        /// DateTime.MinValue rather than an absent value, and any time of day is kept as given.
        /// </summary>
        [ApiMember(Description = "Invoice Date", DataType = "DATE", IsRequired = true)]
        [DataMember] public DateTime DocumentDate { get; set; }

        /// <summary>
        /// The document amounts are plain decimals that start at 0. The NUMERIC(18,2) text only
        /// describes the column, and nothing here rounds them to two places.
        /// </summary>
        [ApiMember(Description = "Net Amount. Before Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember] public decimal DocumentNetAmount { get; set; }

        /// <summary>
        /// The cent adjustment is stored in its own field so that the net and final amounts can
        /// both be kept, and the class never computes or checks one of the three from the other
        /// two.
        /// </summary>
        [ApiMember(Description = "Round Cent Adjustment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember] public decimal DocumentCentBalance { get; set; }

        [ApiMember(Description = "Final Amount. After Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember] public decimal DocumentFinalAmount { get; set; }

        /// <summary>
        /// The lengths given for the reference and remark strings are documentation only, and the
        /// object itself holds text of any length.
        /// </summary>
        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string RefDocumentNo { get; set; }

        [ApiMember(Description = "Document Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string DocumentRemark { get; set; }

        [ApiMember(Description = "Extra Remark 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ExtraRemark1 { get; set; }

        [ApiMember(Description = "Extra Remark 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ExtraRemark2 { get; set; }

        [ApiMember(Description = "Extra Remark 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ExtraRemark3 { get; set; }

        [ApiMember(Description = "Extra Remark 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ExtraRemark4 { get; set; }

        [ApiMember(Description = "Your Reference", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember] public string DocumentYourReference { get; set; }

        // Ship To Section

        [ApiMember(Description = "Ship To: Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ShipToRemark { get; set; }

        [ApiMember(Description = "Ship To: Ship Via", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember] public string ShipToShipVia { get; set; }

        /// <summary>
        /// Address 1 is the only ship-to line documented as NVARCHAR(MAX), while the other lines
        /// are documented at 100 characters. None of these limits is enforced here.
        /// </summary>
        [ApiMember(Description = "Ship To: Address 1", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember] public string ShipToAddress1 { get; set; }

        [ApiMember(Description = "Ship To: Address 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ShipToAddress2 { get; set; }

        [ApiMember(Description = "Ship To: Address 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ShipToAddress3 { get; set; }

        [ApiMember(Description = "Ship To: Address 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ShipToAddress4 { get; set; }

        [ApiMember(Description = "Ship To: Phone 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ShipToPhone1 { get; set; }

        [ApiMember(Description = "Ship To: Phone 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ShipToPhone2 { get; set; }

        [ApiMember(Description = "Ship To: Fax", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ShipToFax { get; set; }

        [ApiMember(Description = "Ship To: Contact 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ShipToContact1 { get; set; }

        [ApiMember(Description = "Ship To: Contact 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ShipToContact2 { get; set; }

        [ApiMember(Description = "Ship To: Attention", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ShipToAttention { get; set; }

        // Currency Section

        [ApiMember(Description = "Currency ID. Default to home currency eg: MYR", DataType = "NVARCHAR(5)", IsRequired = true)]
        [DataMember] public string AcCurrencyID { get; set; }

        /// <summary>
        /// CurrencyRate is documented with six decimal places, unlike the two-place amounts, so it
        /// can carry a finer rate such as 4.123456. Like every decimal in this class, it is 0 in
        /// the object until something sets it.
        /// </summary>
        [ApiMember(Description = "Currency Rate. Default to 1", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember] public decimal CurrencyRate { get; set; }

        /// <summary>
        /// The Local-prefixed totals are stored next to the document amounts above, and this class
        /// never converts between the two sets with CurrencyRate.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemTotalPrice in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember] public decimal DocumentLocalItemTotalPrice { get; set; }

        [ApiMember(Description = "Document Discount Amount in Local Currency. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember] public decimal DocumentLocalDiscountAmount { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember] public decimal DocumentLocalNetAmount { get; set; }

        [ApiMember(Description = "Round Cent Adjustment Amount in Local Currency.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember] public decimal DocumentLocalCentBalance { get; set; }

        [ApiMember(Description = "Invoice Amount. Amount After Minus Round Cent", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember] public decimal DocumentLocalFinalAmount { get; set; }

        [ApiMember(Description = "GST Amount in Local Currency. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember] public decimal DocumentItemLocalGSTAmount { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember] public decimal DocumentLocalItemGrossTotal { get; set; }

        /// <summary>
        /// The gross totals with and without GST are separate stored values, and no property here
        /// derives one from the other or from the plain gross total.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember] public decimal DocumentLocalItemGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember] public decimal DocumentLocalItemGrossTotalWithoutGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember] public decimal DocumentLocalItemDiscountTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember] public decimal DocumentLocalItemDiscountTotalWithoutGST { get; set; }

        /// <summary>
        /// Ignore keeps this flag out of OrmLite's table mapping, so OrmLite never reads it from or
        /// writes it to the AcCusInvoiceM row. As a bool it is false unless it is set.
        /// </summary>
        [ApiMember(Description = "Use Transaction's Buyer Element?. True: Buyer Elements will stored based on provided value; False: Buyer Elements will stored based on Customer Profile's E-Invoice Elements", DataType = "NVARCHAR(100)", IsRequired = false)]
        [Ignore] public bool IsUseTransactionBuyerElement { get; set; }

        /// <summary>
        /// The flow ID is a free string here, and the listed values only describe it.
        /// </summary>
        [ApiMember(Description = "E-Invoice Document Flow ID. Open; Ready to Submit; Not Applicable", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string AcEInvoiceDocumentFlowID { get; set; }

        /// <summary>
        /// The buyer name, TIN, registration and address fields are the buyer elements that
        /// IsUseTransactionBuyerElement describes. In this class they are plain strings with no
        /// link to that flag.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Name Buyer", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember] public string EInvoiceRegName_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Registration TIN Buyer", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember] public string EInvoiceRegTIN_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Registration Number Buyer", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember] public string EInvoiceRegNumber_Buyer { get; set; }

        /// <summary>
        /// The Y/N indicators are one-character strings rather than bools, so null, empty or any
        /// other character can be held and none is rejected here.
        /// </summary>
        [ApiMember(Description = "E-Invoice Buyer Is Malaysian. Y/N", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember] public string EInvoiceBuyerIsMalaysian { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Registration Type. NRIC/BRN/PASSPORT/ARMY", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember] public string EInvoiceBuyerRegType { get; set; }

        [ApiMember(Description = "E-Invoice Registration SST Number Buyer", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember] public string EInvoiceRegSSTNumber_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Registration Email Buyer", DataType = "NVARCHAR(320)", IsRequired = false)]
        [DataMember] public string EInvoiceRegEmail_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 0 Buyer", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember] public string EInvoiceAddressLine0_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 1 Buyer", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember] public string EInvoiceAddressLine1_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 2 Buyer", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember] public string EInvoiceAddressLine2_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Address Postal Zone Buyer", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember] public string EInvoiceAddressPostalZone_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Address City Name Buyer", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember] public string EInvoiceAddressCityName_Buyer { get; set; }

        /// <summary>
        /// State IDs are strings, so a code such as "05" keeps its leading zero, which it would
        /// lose if stored as the number 5.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address State ID Buyer. 00 to 17", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember] public string AcEInvoiceAddressStateID_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Address Country ID Buyer. MYS", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember] public string AcEInvoiceAddressCountryID_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Registration Contact Number Buyer", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember] public string EInvoiceRegContactNumber_Buyer { get; set; }

        /// <summary>
        /// The fields from here to the end are marked read-only only in their descriptions. They
        /// still have public setters, so the class does not stop a caller from assigning them.
        /// </summary>
        [ApiMember(Description = "E-Invoice Is Enabled. (Read-Only)", DataType = "NVARCHAR(1)", IsRequired = false)]
        [DataMember] public string IsEnableEInvoiceMYS { get; set; }

        [ApiMember(Description = "E-Invoice Document Status ID. (Read-Only). Valid;Invalid;Submitted;Cancelled", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember] public string AcEInvoiceDocumentStatusID { get; set; }

        [ApiMember(Description = "E-Invoice Is Marked for Consolidated E-Invoice. Y/N. (Read-Only)", DataType = "NVARCHAR(1)", IsRequired = false)]
        [DataMember] public string IsConsolidatedEInvoice { get; set; }

        [ApiMember(Description = "E-Invoice Consolidated E-Invoice Document Number. (Read-Only)", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember] public string EInvoiceDocumentNumber_Consolidated { get; set; }

        /// <summary>
        /// The UUIDs are stored as strings rather than Guid, so any text fits and no format check
        /// happens on assignment.
        /// </summary>
        [ApiMember(Description = "E-Invoice Submission UUID. (Read-Only)", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember] public string EInvoiceSubmissionUUID { get; set; }

        [ApiMember(Description = "E-Invoice Validation UUID. (Read-Only)", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember] public string EInvoiceValidationUUID { get; set; }

        /// <summary>
        /// EInvoiceValidationDateTime is non-nullable, so when nothing sets it the object holds
        /// DateTime.MinValue rather than null.
        /// </summary>
        [ApiMember(Description = "E-Invoice Validated Datetime. (Read-Only)", DataType = "DATETIME", IsRequired = false)]
        [DataMember] public DateTime EInvoiceValidationDateTime { get; set; }

        [ApiMember(Description = "E-Invoice Validation Link. (Read-Only)", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember] public string EInvoiceValidationLink { get; set; }
    }
}
