/*
 * Holds a customer refund note header as a plain ServiceStack DTO that OrmLite maps, through its
 * alias, onto the AcCusRefundNoteM table, while the API metadata pages document it field by field.
 * The class has no behaviour. Every value is whatever a caller assigned, and none is derived from
 * another here. The ApiMember DataType and IsRequired settings only feed the generated API
 * documentation: OrmLite takes column types from the C# property types, and nothing here enforces
 * required fields. Two flags carry Ignore, so OrmLite leaves them out of table reads and writes,
 * while they stay ordinary properties of the object.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types.CustomerRefundNote
{
    /// <summary>
    /// Alias sets the table name OrmLite uses in place of the class name. This class therefore
    /// works on the AcCusRefundNoteM table and reads or writes only the columns it declares.
    /// </summary>
    [Alias("AcCusRefundNoteM")]
    public class AcCusRefundNoteMSimple
    {
        /// <summary>
        /// PrimaryKey makes this caller-supplied string the row key OrmLite uses for lookups,
        /// updates and deletes by id, so two headers with the same number address the same row.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Refund Note Number")]
        [DataMember]
        [PrimaryKey]
        public string AcCusRefundNoteMID { get; set; }

        /// <summary>
        /// IsRequired is documentation only, so a null customer ID passes through this class
        /// unchanged.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Customer ID")]
        [DataMember]
        public string AcCustomerID { get; set; }

        [ApiMember(DataType = "NVARCHAR(40)", IsRequired = false, Description = "Term ID")]
        [DataMember]
        public string AcTermID { get; set; }

        /// <summary>
        /// Nothing in this class fills in the customer's salesman. The property stays null until
        /// something assigns it.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "Salesman ID. Default to customer's salesman if not specified")]
        [DataMember]
        public string AcSalesmanID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Location ID")]
        [DataMember]
        public string AcLocationID { get; set; }

        /// <summary>
        /// This is a plain DateTime, not a nullable one. An absent value reads as DateTime.MinValue
        /// rather than null, and any time-of-day part stays in the object even though the
        /// documented type is DATE.
        /// </summary>
        [ApiMember(DataType = "DATE", IsRequired = true, Description = "Refund Note Date")]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        /// <summary>
        /// The net, cent-balance and final amounts are three independent properties, and nothing
        /// here computes one from the others. A C# decimal can also hold more than the two
        /// documented places (for example 10.005), and no rounding happens in this class.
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

        /// <summary>
        /// Holds only the invoice number as a string. Nothing here checks that such an invoice
        /// exists or that it belongs to AcCustomerID.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Customer Invoice Number")]
        [DataMember]
        public string AcCusInvoiceMID { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = true, Description = "Reason")]
        [DataMember]
        public string DocumentReason { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Reference Number")]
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

        [ApiMember(DataType = "NVARCHAR(50)", IsRequired = false, Description = "Your Reference")]
        [DataMember]
        public string DocumentYourReference { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Remark")]
        [DataMember]
        public string ShipToRemark { get; set; }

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

        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Ship To: Phone 2")]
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
        /// EditDate is not stamped by this class. The saved value is whatever the caller last
        /// assigned, or DateTime.MinValue if nothing was assigned.
        /// </summary>
        [ApiMember(DataType = "DATETIME", IsRequired = true, Description = "Edit Date")]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// Ignore keeps this flag out of the SQL OrmLite generates, so it is never stored in or
        /// loaded from the table. When a caller omits it, it is false, which per its description
        /// means validation by AcStockID and AcStockUOMID.
        /// </summary>
        [ApiMember(DataType = "Boolean", IsRequired = false, Description = "Use AcStockCompanyID for Stock Validation?. True: Use given AcStockID to search from AcStockCompany.AcStockCompanyID and use result AcStockID, AcStockUOMID; False: Validation will be performed using AcStockID; AcStockUOMID")]
        [Ignore]
        public bool IsUseAcStockCompanyIDForStockValidation { get; set; }

        /// <summary>
        /// Also excluded from the table by Ignore, and false when omitted. Its value decides
        /// whether the EInvoice buyer properties that follow are taken from this object or from the
        /// customer profile.
        /// </summary>
        [ApiMember(DataType = "Boolean", IsRequired = false, Description = "Use Transaction's Buyer Element?. True: Buyer Elements will stored based on provided value; False: Buyer Elements will stored based on Customer Profile's E-Invoice Elements")]
        [Ignore]
        public bool IsUseTransactionBuyerElement { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "E-Invoice Document Flow ID. Open; Ready to Submit; Not Applicable")]
        [DataMember]
        public string AcEInvoiceDocumentFlowID { get; set; }

        [ApiMember(DataType = "NVARCHAR(300)", IsRequired = false, Description = "E-Invoice Registration Name Buyer")]
        [DataMember]
        public string EInvoiceRegName_Buyer { get; set; }

        [ApiMember(DataType = "NVARCHAR(40)", IsRequired = false, Description = "E-Invoice Registration TIN Buyer")]
        [DataMember]
        public string EInvoiceRegTIN_Buyer { get; set; }

        [ApiMember(DataType = "NVARCHAR(40)", IsRequired = false, Description = "E-Invoice Registration Number Buyer")]
        [DataMember]
        public string EInvoiceRegNumber_Buyer { get; set; }

        /// <summary>
        /// Y/N is kept as a one-character string rather than a bool. Comparisons must test the
        /// string, and null is possible because IsRequired is not enforced.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(1)", IsRequired = true, Description = "E-Invoice Buyer Is Malaysian. Y/N")]
        [DataMember]
        public string EInvoiceBuyerIsMalaysian { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "E-Invoice Buyer Registration Type. NRIC/BRN/PASSPORT/ARMY")]
        [DataMember]
        public string EInvoiceBuyerRegType { get; set; }

        [ApiMember(DataType = "NVARCHAR(40)", IsRequired = false, Description = "E-Invoice Registration SST Number Buyer")]
        [DataMember]
        public string EInvoiceRegSSTNumber_Buyer { get; set; }

        [ApiMember(DataType = "NVARCHAR(320)", IsRequired = false, Description = "E-Invoice Registration Email Buyer")]
        [DataMember]
        public string EInvoiceRegEmail_Buyer { get; set; }

        [ApiMember(DataType = "NVARCHAR(150)", IsRequired = false, Description = "E-Invoice Address Line 0 Buyer")]
        [DataMember]
        public string EInvoiceAddressLine0_Buyer { get; set; }

        [ApiMember(DataType = "NVARCHAR(150)", IsRequired = false, Description = "E-Invoice Address Line 1 Buyer")]
        [DataMember]
        public string EInvoiceAddressLine1_Buyer { get; set; }

        [ApiMember(DataType = "NVARCHAR(150)", IsRequired = false, Description = "E-Invoice Address Line 2 Buyer")]
        [DataMember]
        public string EInvoiceAddressLine2_Buyer { get; set; }

        [ApiMember(DataType = "NVARCHAR(50)", IsRequired = false, Description = "E-Invoice Address Postal Zone Buyer")]
        [DataMember]
        public string EInvoiceAddressPostalZone_Buyer { get; set; }

        [ApiMember(DataType = "NVARCHAR(50)", IsRequired = false, Description = "E-Invoice Address City Name Buyer")]
        [DataMember]
        public string EInvoiceAddressCityName_Buyer { get; set; }

        /// <summary>
        /// Kept as a string, so two-digit codes such as 05 keep their leading zero.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "E-Invoice Address State ID Buyer. 00 to 17")]
        [DataMember]
        public string AcEInvoiceAddressStateID_Buyer { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "E-Invoice Address Country ID Buyer. MYS")]
        [DataMember]
        public string AcEInvoiceAddressCountryID_Buyer { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "E-Invoice Registration Contact Number Buyer")]
        [DataMember]
        public string EInvoiceRegContactNumber_Buyer { get; set; }

        /// <summary>
        /// The read-only markers from here down exist only in the documentation. These properties
        /// have public setters and, lacking Ignore, are mapped columns that OrmLite writes on
        /// insert and update like the rest.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(1)", IsRequired = false, Description = "E-Invoice Is Enabled. (Read-Only)")]
        [DataMember]
        public string IsEnableEInvoiceMYS { get; set; }

        [ApiMember(DataType = "NVARCHAR(40)", IsRequired = false, Description = "E-Invoice Document Status ID. (Read-Only). Valid;Invalid;Submitted;Cancelled")]
        [DataMember]
        public string AcEInvoiceDocumentStatusID { get; set; }

        [ApiMember(DataType = "NVARCHAR(1)", IsRequired = false, Description = "E-Invoice Is Marked for Consolidated E-Invoice. Y/N. (Read-Only)")]
        [DataMember]
        public string IsConsolidatedEInvoice { get; set; }

        [ApiMember(DataType = "NVARCHAR(50)", IsRequired = false, Description = "E-Invoice Consolidated E-Invoice Document Number. (Read-Only)")]
        [DataMember]
        public string EInvoiceDocumentNumber_Consolidated { get; set; }

        [ApiMember(DataType = "NVARCHAR(40)", IsRequired = false, Description = "E-Invoice Submission UUID. (Read-Only)")]
        [DataMember]
        public string EInvoiceSubmissionUUID { get; set; }

        [ApiMember(DataType = "NVARCHAR(40)", IsRequired = false, Description = "E-Invoice Validation UUID. (Read-Only)")]
        [DataMember]
        public string EInvoiceValidationUUID { get; set; }

        /// <summary>
        /// This property is non-nullable, so a document that has not been validated holds
        /// DateTime.MinValue here rather than null. Test for that value, not for null.
        /// </summary>
        [ApiMember(DataType = "DATETIME", IsRequired = false, Description = "E-Invoice Validated Datetime. (Read-Only)")]
        [DataMember]
        public DateTime EInvoiceValidationDateTime { get; set; }

        [ApiMember(DataType = "NVARCHAR(MAX)", IsRequired = false, Description = "E-Invoice Validation Link. (Read-Only)")]
        [DataMember]
        public string EInvoiceValidationLink { get; set; }

        /// <summary>
        /// This is the only property without DataMember. It has no Ignore either, so OrmLite still
        /// treats it as a column of AcCusRefundNoteM like the others.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Customer Name (Read-Only)")]
        public string AcCustomerName { get; set; }

    }
}
