/*
 * Describes a cash sales document header as a plain ServiceStack data object that OrmLite maps
 * onto the AcCSM table. It has no behavior of its own: every field is an auto-property, so values
 * pass straight through. The ApiMember attributes only feed ServiceStack's API metadata, while
 * column mapping comes from the property names and CLR types together with Alias, PrimaryKey and
 * Ignore. Fields fall into three groups: the sale's identity and totals, free-text ship-to
 * details, and e-invoice buyer and status data. The last group is described as read-only, yet its
 * setters are public.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Alias points OrmLite at the AcCSM table while the class keeps its own name, so queries
    /// written against AcCSMSimple read and write AcCSM rows. Renaming the class leaves the mapping
    /// intact; changing the alias does not.
    /// </summary>
    [Alias("AcCSM")]
    public class AcCSMSimple
    {
        /// <summary>
        /// DocumentNo is the only OrmLite key on this type, so lookups, updates and deletes by id
        /// go through this value. The payment lines in CSMPayment carry the same cash sales number.
        /// The NVARCHAR(20) length and the IsRequired flag are API documentation only and are not
        /// checked by this class.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Cash Sales Number", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public string DocumentNo { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Company ID", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Location ID", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Terminal ID. Eg: 01, 02, 03.", IsRequired = true)]
        [DataMember]
        public string AcTerminalID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Customer ID", IsRequired = true)]
        [DataMember]
        public string AcCustomerID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Salesman ID", IsRequired = true)]
        [DataMember]
        public string AcSalesmanID { get; set; }

        /// <summary>
        /// Date and time are kept in two separate DateTime fields, and nothing here keeps them
        /// consistent. Code that needs a single moment must combine DocumentDate's date with
        /// DocumentTime's time itself. Both fields read as DateTime.MinValue when never set.
        /// </summary>
        [ApiMember(DataType = "DATE", Description = "Document Date", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        [ApiMember(DataType = "DATETIME", Description = "Document Time", IsRequired = true)]
        [DataMember]
        public DateTime DocumentTime { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Cashier ID", IsRequired = true)]
        [DataMember]
        public string AcPersonalID { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Document Remark", IsRequired = false)]
        [DataMember]
        public string DocumentRemark { get; set; }

        /// <summary>
        /// The four amounts are independent decimals. Nothing in this class derives AmountFinal
        /// from AmountNet and AmountCentBalance, or AmountChange from anything else. Whoever
        /// changes one amount must keep the others in step, and each defaults to 0 when not
        /// supplied.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Change of Amount", IsRequired = true)]
        [DataMember]
        public decimal AmountChange { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Round Cent Adjustment Amount", IsRequired = true)]
        [DataMember]
        public decimal AmountCentBalance { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Net Amount. Before Round Cent Adjustment", IsRequired = true)]
        [DataMember]
        public decimal AmountNet { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Final Amount. After Round Cent Adjustment", IsRequired = true)]
        [DataMember]
        public decimal AmountFinal { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Remark", IsRequired = false)]
        [DataMember]
        public string ShipToRemark { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Ship To: Ship Via", IsRequired = false)]
        [DataMember]
        public string ShipToShipVia { get; set; }

        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Ship To: Address 1", IsRequired = false)]
        [DataMember]
        public string ShipToAddress1 { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Address 2", IsRequired = false)]
        [DataMember]
        public string ShipToAddress2 { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Address 3", IsRequired = false)]
        [DataMember]
        public string ShipToAddress3 { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Address 4", IsRequired = false)]
        [DataMember]
        public string ShipToAddress4 { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Phone 1", IsRequired = false)]
        [DataMember]
        public string ShipToPhone1 { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Phone 1", IsRequired = false)]
        [DataMember]
        public string ShipToPhone2 { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Fax", IsRequired = false)]
        [DataMember]
        public string ShipToFax { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Contact 1", IsRequired = false)]
        [DataMember]
        public string ShipToContact1 { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Contact 2", IsRequired = false)]
        [DataMember]
        public string ShipToContact2 { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Attention", IsRequired = false)]
        [DataMember]
        public string ShipToAttention { get; set; }

        [ApiMember(DataType = "DATETIME", Description = "Edit Date", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// Ignore keeps OrmLite from reading or writing a column for this flag, so it lives only on
        /// the object as it travels through a request. After a load from the database it is false.
        /// Nothing in this class acts on it; its description says it chooses where the buyer fields
        /// below come from.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Use Transaction's Buyer Element?. True: Buyer Elements will stored based on provided value; False: Buyer Elements will stored based on Customer Profile's E-Invoice Elements", IsRequired = false)]
        [Ignore]
        public bool IsUseTransactionBuyerElement { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "E-Invoice Document Flow ID. Open; Ready to Submit; Not Applicable", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceDocumentFlowID { get; set; }

        [ApiMember(DataType = "NVARCHAR(300)", Description = "E-Invoice Registration Name Buyer", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegName_Buyer { get; set; }

        [ApiMember(DataType = "NVARCHAR(40)", Description = "E-Invoice Registration TIN Buyer", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegTIN_Buyer { get; set; }

        [ApiMember(DataType = "NVARCHAR(40)", Description = "E-Invoice Registration Number Buyer", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegNumber_Buyer { get; set; }

        /// <summary>
        /// This flag is a one-character string rather than a bool, so checks must compare text (Y
        /// or N per the description). Null, lowercase or any other string is accepted as-is.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(1)", Description = "E-Invoice Buyer Is Malaysian. Y/N", IsRequired = true)]
        [DataMember]
        public string EInvoiceBuyerIsMalaysian { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "E-Invoice Buyer Registration Type. NRIC/BRN/PASSPORT/ARMY", IsRequired = false)]
        [DataMember]
        public string EInvoiceBuyerRegType { get; set; }

        [ApiMember(DataType = "NVARCHAR(40)", Description = "E-Invoice Registration SST Number Buyer", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegSSTNumber_Buyer { get; set; }

        [ApiMember(DataType = "NVARCHAR(320)", Description = "E-Invoice Registration Email Buyer", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegEmail_Buyer { get; set; }

        [ApiMember(DataType = "NVARCHAR(150)", Description = "E-Invoice Address Line 0 Buyer", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressLine0_Buyer { get; set; }

        [ApiMember(DataType = "NVARCHAR(150)", Description = "E-Invoice Address Line 1 Buyer", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressLine1_Buyer { get; set; }

        [ApiMember(DataType = "NVARCHAR(150)", Description = "E-Invoice Address Line 2 Buyer", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressLine2_Buyer { get; set; }

        [ApiMember(DataType = "NVARCHAR(50)", Description = "E-Invoice Address Postal Zone Buyer", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressPostalZone_Buyer { get; set; }

        [ApiMember(DataType = "NVARCHAR(50)", Description = "E-Invoice Address City Name Buyer", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressCityName_Buyer { get; set; }

        /// <summary>
        /// The state and country IDs are plain strings, and the values listed in their descriptions
        /// are not validated here.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "E-Invoice Address State ID Buyer. 00 to 17", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressStateID_Buyer { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "E-Invoice Address Country ID Buyer. MYS", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressCountryID_Buyer { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "E-Invoice Registration Contact Number Buyer", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegContactNumber_Buyer { get; set; }

        /// <summary>
        /// From here on the fields are labelled read-only, but each still has a public setter and a
        /// DataMember mark, so nothing in this type stops them from being assigned.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(1)", Description = "E-Invoice Is Enabled. (Read-Only)", IsRequired = false)]
        [DataMember]
        public string IsEnableEInvoiceMYS { get; set; }

        [ApiMember(DataType = "NVARCHAR(40)", Description = "E-Invoice Document Status ID. (Read-Only). Valid;Invalid;Submitted;Cancelled", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceDocumentStatusID { get; set; }

        [ApiMember(DataType = "NVARCHAR(1)", Description = "E-Invoice Is Marked for Consolidated E-Invoice. Y/N. (Read-Only)", IsRequired = false)]
        [DataMember]
        public string IsConsolidatedEInvoice { get; set; }

        [ApiMember(DataType = "NVARCHAR(50)", Description = "E-Invoice Consolidated E-Invoice Document Number. (Read-Only)", IsRequired = false)]
        [DataMember]
        public string EInvoiceDocumentNumber_Consolidated { get; set; }

        [ApiMember(DataType = "NVARCHAR(40)", Description = "E-Invoice Submission UUID. (Read-Only)", IsRequired = false)]
        [DataMember]
        public string EInvoiceSubmissionUUID { get; set; }

        [ApiMember(DataType = "NVARCHAR(40)", Description = "E-Invoice Validation UUID. (Read-Only)", IsRequired = false)]
        [DataMember]
        public string EInvoiceValidationUUID { get; set; }

        /// <summary>
        /// As a non-nullable DateTime this reads as DateTime.MinValue rather than null when it was
        /// never set.
        /// </summary>
        [ApiMember(DataType = "DATETIME", Description = "E-Invoice Validated Datetime. (Read-Only)", IsRequired = false)]
        [DataMember]
        public DateTime EInvoiceValidationDateTime { get; set; }

        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "E-Invoice Validation Link. (Read-Only)", IsRequired = false)]
        [DataMember]
        public string EInvoiceValidationLink { get; set; }
    }
}
