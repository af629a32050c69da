/*
 * Carries the header of a customer other-receipt: customer, location, date, remarks, payee,
 * salesman and the buyer fields used for Malaysian e-invoicing. OrmLite maps it onto the
 * AcCusReceiptM table. Item lines and payment lines repeat its key, AcCusReceiptMID, to attach
 * themselves to this header. IsUseTransactionBuyerElement is the only property marked [Ignore], so
 * it is left out of the table mapping; every other property is a column.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
	/// <summary>
	/// The Alias points OrmLite at the AcCusReceiptM table, so this type reads and writes the same
	/// rows as any other type aliased to that name.
	/// </summary>
	[Alias("AcCusReceiptM")]
	public class AcCusOtherReceiptMSimple
	{
        /// <summary>
        /// Primary key, and the value that item and payment lines carry in their own
        /// AcCusReceiptMID; changing it leaves those lines pointing at the old number unless they
        /// change too.
        /// </summary>
        [ApiMember(Description = "Receipt Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
		public string AcCusReceiptMID { get; set; }

        [ApiMember(Description = "Customer ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCustomerID { get; set; }

        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }

        /// <summary>
        /// Non-nullable DateTime, so a receipt date left unset stays at DateTime.MinValue and
        /// cannot be told apart from a real value of that date.
        /// </summary>
        [ApiMember(Description = "Receipt Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string RefDocumentNo { get; set; }

        [ApiMember(Description = "Document Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string DocumentRemark { get; set; }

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
        /// Mapped like any other column; the read-only note is documentation only, since the public
        /// setter lets a caller assign it.
        /// </summary>
        [ApiMember(Description = "Receipt Type ID (OTHER RECEIPT) (Read-Only)", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCusReceiptTypeID { get; set; }

        /// <summary>
        /// The documented default is the customer name, but nothing in this class copies that name
        /// in, so a payee left unset stays null here.
        /// </summary>
        [ApiMember(Description = "Payee Name. Default to Customer Name", DataType = "NVARCHAR(100)", IsRequired = true)]
        [DataMember]
        public string Payee { get; set; }

        [ApiMember(Description = "Salesman ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcSalesmanID { get; set; }

        /// <summary>
        /// Documented as the total of the item lines, yet nothing here adds up ItemAmount, so it
        /// matches the lines only if the saving code keeps it in step; lines of 10.50 and 4.25
        /// should give 14.75.
        /// </summary>
        [ApiMember(Description = "Total Item Amount. (Read-Only)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemCurrencyAmount { get; set; }

        /// <summary>
        /// A request that leaves this out gets false, the bool default, which picks the
        /// customer-profile path; with [Ignore] the choice is not stored, so a saved receipt does
        /// not record which source filled the buyer fields.
        /// </summary>
        [ApiMember(Description = "Use Transaction's Buyer Element?. True: Buyer Elements will stored based on provided value; False: Buyer Elements will stored based on Customer Profile's E-Invoice Elements", DataType = "Boolean", IsRequired = false)]
        [Ignore]
        public bool IsUseTransactionBuyerElement { get; set; }

        [ApiMember(Description = "E-Invoice Document Flow ID. Open; Ready to Submit; Not Applicable", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceDocumentFlowID { get; set; }

        [ApiMember(Description = "E-Invoice Registration Name Buyer", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegName_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Registration TIN Buyer", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegTIN_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Registration Number Buyer", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegNumber_Buyer { get; set; }

        /// <summary>
        /// Y/N flags in this class are one-character strings, not bools, so readers can meet null,
        /// empty or other letters as well as Y and N.
        /// </summary>
        [ApiMember(Description = "E-Invoice Buyer Is Malaysian. Y/N", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string EInvoiceBuyerIsMalaysian { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Registration Type. NRIC/BRN/PASSPORT/ARMY", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceBuyerRegType { get; set; }

        [ApiMember(Description = "E-Invoice Registration SST Number Buyer", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegSSTNumber_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Registration Email Buyer", DataType = "NVARCHAR(320)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegEmail_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 0 Buyer", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressLine0_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 1 Buyer", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressLine1_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 2 Buyer", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressLine2_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Address Postal Zone Buyer", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressPostalZone_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Address City Name Buyer", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressCityName_Buyer { get; set; }

        /// <summary>
        /// State and country are codes, documented as 00 to 17 and MYS, kept as strings so a state
        /// such as 05 keeps its leading zero.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address State ID Buyer. 00 to 17", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressStateID_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Address Country ID Buyer. MYS", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressCountryID_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Registration Contact Number Buyer", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegContactNumber_Buyer { get; set; }

        /// <summary>
        /// The documented read-only group from here on reports e-invoice status; the class itself
        /// does not stop a caller from setting these values.
        /// </summary>
        [ApiMember(Description = "E-Invoice Is Enabled. (Read-Only)", DataType = "NVARCHAR(1)", IsRequired = false)]
        [DataMember]
        public string IsEnableEInvoiceMYS { get; set; }

        [ApiMember(Description = "E-Invoice Document Status ID. (Read-Only). Valid;Invalid;Submitted;Cancelled", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceDocumentStatusID { get; set; }

        [ApiMember(Description = "E-Invoice Is Marked for Consolidated E-Invoice. Y/N. (Read-Only)", DataType = "NVARCHAR(1)", IsRequired = false)]
        [DataMember]
        public string IsConsolidatedEInvoice { get; set; }

        [ApiMember(Description = "E-Invoice Consolidated E-Invoice Document Number. (Read-Only)", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceDocumentNumber_Consolidated { get; set; }

        [ApiMember(Description = "E-Invoice Submission UUID. (Read-Only)", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceSubmissionUUID { get; set; }

        [ApiMember(Description = "E-Invoice Validation UUID. (Read-Only)", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceValidationUUID { get; set; }

        /// <summary>
        /// Non-nullable like DocumentDate, so a receipt that was never validated shows
        /// DateTime.MinValue here rather than null.
        /// </summary>
        [ApiMember(Description = "E-Invoice Validated Datetime. (Read-Only)", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime EInvoiceValidationDateTime { get; set; }

        [ApiMember(Description = "E-Invoice Validation Link. (Read-Only)", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public string EInvoiceValidationLink { get; set; }
    }
}
