/*
 * Describes one customer debit note header as a flat data object that ServiceStack OrmLite maps
 * onto the AcCusDebitNoteM table and that the ServiceStack API describes through its ApiMember
 * metadata. It holds the customer, term, salesman and location keys, the dated amounts, the linked
 * invoice, free-text remarks, the ship-to block and the Malaysian e-invoice buyer and status
 * fields. Two properties are request switches marked Ignore, so they travel with the object but
 * are never read from or written to the table. The class has no methods and no checks, so every
 * rule named in the attribute descriptions has to be kept by whatever code fills or saves it.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types.CustomerDebitNote
{
    /// <summary>
    /// Alias makes OrmLite use the AcCusDebitNoteM table name instead of the class name, so this
    /// lighter class reads and writes the same rows as any other type aliased to that table.
    /// </summary>
    [Alias("AcCusDebitNoteM")]
    public class AcCusDebitNoteMSimple
    {
        /// <summary>
        /// PrimaryKey makes this string the key OrmLite matches on for id-based selects, updates
        /// and deletes; the NVARCHAR length and IsRequired in ApiMember are only metadata and are
        /// not enforced by this class.
        /// </summary>
        [DataMember, ApiMember(DataType = "NVARCHAR(20)",IsRequired = true, Description = "Debit Note Number"), PrimaryKey]
        public string AcCusDebitNoteMID { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(20)",IsRequired = true, Description = "Customer ID")]
        public string AcCustomerID { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(40)", IsRequired = false, Description = "Term ID")]
        public string AcTermID { get; set; }
        /// <summary>
        /// Per its description, an empty salesman is meant to fall back to the customer's salesman;
        /// nothing here does that, so the default has to be applied before saving.
        /// </summary>
        [DataMember, ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "Salesman ID. Default to customer's salesman if not specified")]
        public string AcSalesmanID { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(20)",IsRequired = true, Description = "Location ID")]
        public string AcLocationID { get; set; }
        /// <summary>
        /// DateTime is a value type, so an unset date is DateTime.MinValue rather than null; code
        /// that treats "not given" as missing must test for that value.
        /// </summary>
        [DataMember, ApiMember(DataType = "DATE",IsRequired = true, Description = "Debit Note Date")]
        public DateTime DocumentDate { get; set; }
        /// <summary>
        /// Net amount, cent balance and final amount are three independent decimals, and nothing in
        /// this class ties them together or recomputes one from the others.
        /// </summary>
        [DataMember, ApiMember(DataType = "NUMERIC(18,2)",IsRequired = true, Description = "Net Amount. Before Round Cent Adjustment")]
        public decimal DocumentNetAmount { get; set; }
        [DataMember, ApiMember(DataType = "NUMERIC(18,2)",IsRequired = true, Description = "Round Cent Adjustment Amount")]
        public decimal DocumentCentBalance { get; set; }
        [DataMember, ApiMember(DataType = "NUMERIC(18,2)",IsRequired = true, Description = "Final Amount. After Round Cent Adjustment")]
        public decimal DocumentFinalAmount { get; set; }
        /// <summary>
        /// Reference to the customer invoice this debit note is raised against, kept as a plain
        /// string with no foreign-key attribute, so OrmLite does not check that the invoice exists.
        /// </summary>
        [DataMember, ApiMember(DataType = "NVARCHAR(20)",IsRequired = true, Description = "Customer Invoice Number")]
        public string AcCusInvoiceMID { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(100)",IsRequired = true, Description = "Reason")]
        public string DocumentReason { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Reference Number")]
        public string RefDocumentNo { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Document Remark")]
        public string DocumentRemark { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Extra Remark 1")]
        public string ExtraRemark1 { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Extra Remark 2")]
        public string ExtraRemark2 { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Extra Remark 3")]
        public string ExtraRemark3 { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Extra Remark 4")]
        public string ExtraRemark4 { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(50)", IsRequired = false, Description = "Your Reference")]
        public string DocumentYourReference { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Remark")]
        public string ShipToRemark { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "Ship To: Ship Via")]
        public string ShipToShipVia { get; set; }
        /// <summary>
        /// Unlike the other address lines this one is declared NVARCHAR(MAX) in its metadata, so it
        /// should not be assumed to share their 100-character limit.
        /// </summary>
        [DataMember, ApiMember(DataType = "NVARCHAR(MAX)", IsRequired = false, Description = "Ship To: Address 1")]
        public string ShipToAddress1 { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Address 2")]
        public string ShipToAddress2 { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Address 3")]
        public string ShipToAddress3 { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Address 4")]
        public string ShipToAddress4 { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Phone 1")]
        public string ShipToPhone1 { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Phone 2")]
        public string ShipToPhone2 { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Fax")]
        public string ShipToFax { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Contact 1")]
        public string ShipToContact1 { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Contact 2")]
        public string ShipToContact2 { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Attention")]
        public string ShipToAttention { get; set; }
        /// <summary>
        /// EditDate is required and non-nullable, so a new object carries DateTime.MinValue until a
        /// caller sets it.
        /// </summary>
        [DataMember, ApiMember(DataType = "DATETIME", IsRequired = true, Description = "Edit Date")]
        public DateTime EditDate { get; set; }
        /// <summary>
        /// Ignore keeps this flag out of every OrmLite column list; it defaults to false, which per
        /// its description means stock is checked by AcStockID and AcStockUOMID directly rather
        /// than through AcStockCompany.
        /// </summary>
        [Ignore, ApiMember(DataType = "Boolean", IsRequired = false, Description = "Use AcStockCompanyID for Stock Validation?. True: Use given AcStockID to search from AcStockCompany.AcStockCompanyID and use result AcStockID, AcStockUOMID; False: Validation will be performed using AcStockID; AcStockUOMID")]
        public bool IsUseAcStockCompanyIDForStockValidation { get; set; }
        /// <summary>
        /// Also ignored by OrmLite; left at its default of false, the description says buyer
        /// e-invoice fields are taken from the customer profile and the buyer values sent in this
        /// object are not used.
        /// </summary>
        [Ignore, ApiMember(DataType = "Boolean", IsRequired = false, Description = "Use Transaction's Buyer Element?. True: Buyer Elements will stored based on provided value; False: Buyer Elements will stored based on Customer Profile's E-Invoice Elements")]
        public bool IsUseTransactionBuyerElement { get; set; }

        /// <summary>
        /// Document flow is a free string; the description lists Open, Ready to Submit and Not
        /// Applicable, but no enum or check here limits it to those.
        /// </summary>
        [DataMember, ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "E-Invoice Document Flow ID. Open; Ready to Submit; Not Applicable")]
        public string AcEInvoiceDocumentFlowID { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(300)", IsRequired = false, Description = "E-Invoice Registration Name Buyer")]
        public string EInvoiceRegName_Buyer { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(40)", IsRequired = false, Description = "E-Invoice Registration TIN Buyer")]
        public string EInvoiceRegTIN_Buyer { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(40)", IsRequired = false, Description = "E-Invoice Registration Number Buyer")]
        public string EInvoiceRegNumber_Buyer { get; set; }
        /// <summary>
        /// Y/N flag held as a one-character string rather than a bool, so callers must compare
        /// against the text values; it is the only buyer e-invoice field marked required.
        /// </summary>
        [DataMember, ApiMember(DataType = "NVARCHAR(1)", IsRequired = true, Description = "E-Invoice Buyer Is Malaysian. Y/N")]
        public string EInvoiceBuyerIsMalaysian { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "E-Invoice Buyer Registration Type. NRIC/BRN/PASSPORT/ARMY")]
        public string EInvoiceBuyerRegType { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(40)", IsRequired = false, Description = "E-Invoice Registration SST Number Buyer")]
        public string EInvoiceRegSSTNumber_Buyer { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(320)", IsRequired = false, Description = "E-Invoice Registration Email Buyer")]
        public string EInvoiceRegEmail_Buyer { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(150)", IsRequired = false, Description = "E-Invoice Address Line 0 Buyer")]
        public string EInvoiceAddressLine0_Buyer { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(150)", IsRequired = false, Description = "E-Invoice Address Line 1 Buyer")]
        public string EInvoiceAddressLine1_Buyer { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(150)", IsRequired = false, Description = "E-Invoice Address Line 2 Buyer")]
        public string EInvoiceAddressLine2_Buyer { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(50)", IsRequired = false, Description = "E-Invoice Address Postal Zone Buyer")]
        public string EInvoiceAddressPostalZone_Buyer { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(50)", IsRequired = false, Description = "E-Invoice Address City Name Buyer")]
        public string EInvoiceAddressCityName_Buyer { get; set; }
        /// <summary>
        /// State and country are stored as ID strings; the description gives 00 to 17 for states
        /// and MYS for the country, with no range check in this class.
        /// </summary>
        [DataMember, ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "E-Invoice Address State ID Buyer. 00 to 17")]
        public string AcEInvoiceAddressStateID_Buyer { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "E-Invoice Address Country ID Buyer. MYS")]
        public string AcEInvoiceAddressCountryID_Buyer { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "E-Invoice Registration Contact Number Buyer")]
        public string EInvoiceRegContactNumber_Buyer { get; set; }
        /// <summary>
        /// This field and the ones after it are described as read-only, but they have ordinary
        /// setters and no Ignore, so keeping them unchanged on save is left to the code that writes
        /// the row.
        /// </summary>
        [DataMember, ApiMember(DataType = "NVARCHAR(1)", IsRequired = false, Description = "E-Invoice Is Enabled. (Read-Only)")]
        public string IsEnableEInvoiceMYS { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(40)", IsRequired = false, Description = "E-Invoice Document Status ID. (Read-Only). Valid;Invalid;Submitted;Cancelled")]
        public string AcEInvoiceDocumentStatusID { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(1)", IsRequired = false, Description = "E-Invoice Is Marked for Consolidated E-Invoice. Y/N. (Read-Only)")]
        public string IsConsolidatedEInvoice { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(50)", IsRequired = false, Description = "E-Invoice Consolidated E-Invoice Document Number. (Read-Only)")]
        public string EInvoiceDocumentNumber_Consolidated { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(40)", IsRequired = false, Description = "E-Invoice Submission UUID. (Read-Only)")]
        public string EInvoiceSubmissionUUID { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(40)", IsRequired = false, Description = "E-Invoice Validation UUID. (Read-Only)")]
        public string EInvoiceValidationUUID { get; set; }
        /// <summary>
        /// Non-nullable, so a document not yet validated shows DateTime.MinValue here rather than
        /// an empty value.
        /// </summary>
        [DataMember, ApiMember(DataType = "DATETIME", IsRequired = false, Description = "E-Invoice Validated Datetime. (Read-Only)")]
        public DateTime EInvoiceValidationDateTime { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(MAX)", IsRequired = false, Description = "E-Invoice Validation Link. (Read-Only)")]
        public string EInvoiceValidationLink { get; set; }

        /// <summary>
        /// This is the only property without DataMember, and it is not marked Ignore either, so
        /// OrmLite still treats it as a column of the aliased table on reads and writes.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Customer Name (Read-Only)")]
        public string AcCustomerName { get; set; }
    }
}
