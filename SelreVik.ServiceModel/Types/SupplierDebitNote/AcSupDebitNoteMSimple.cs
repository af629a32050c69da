/*
 * Defines the header of a supplier debit note as a ServiceStack data model, which its Alias maps
 * to the AcSupDebitNoteM table, keyed by the debit note number. It carries the supplier, term,
 * location, the supplier's own reference, the date, the supplier invoice number, and free-text
 * reason and remarks. It also holds three amount fields that go from net to final through a cent
 * rounding adjustment. The remaining fields hold Malaysian E-Invoice data: supplier registration,
 * tax, contact and address elements a caller may supply, a flag that decides whether those
 * elements or the supplier profile's are stored, and status fields the descriptions mark as
 * read-only.
 */
using System;
using System.Runtime.Serialization;

using ServiceStack;
using ServiceStack.DataAnnotations;


namespace SelreVik.ServiceModel.Types.SupplierDebitNote
{
    /// <summary>
    /// Supplier Debit Note API
    /// </summary>
    [Alias("AcSupDebitNoteM")]
    public partial class AcSupDebitNoteMSimple
    {

        /// <summary>
        /// This is the only key attribute in the class, so the debit note number itself must be
        /// unique for each header row.
        /// </summary>
        [ApiMember(Description = "Debit Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember()]
        [PrimaryKey()]
        public virtual string AcSupDebitNoteMID { get; set; }

        [ApiMember(Description = "Supplier ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember()]
        public virtual string AcSupplierID { get; set; }	 

        [ApiMember(Description = "Term ID", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember()]
        public virtual string AcTermID { get; set; }

        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember()]
        public virtual string AcLocationID { get; set; }

        /// <summary>
        /// The alias fixes the column name to SupplierInvoiceNumber, while the description calls it
        /// the supplier's debit note number. It is kept apart from AcSupInvoiceMID, which holds the
        /// supplier invoice number.
        /// </summary>
        [ApiMember(Description = "Supplier Debit Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember()]
        [Alias("SupplierInvoiceNumber")]
        public virtual string SupplierInvoiceNumber { get; set; }

        [ApiMember(Description = "Debit Note Date", DataType = "DATE", IsRequired = true)]
        [DataMember()]
        public virtual DateTime DocumentDate { get; set; }

        /// <summary>
        /// The three amount fields are linked by rounding. For example, a net of 10.02 rounded to a
        /// final 10.00 leaves a difference of 0.02, which is recorded as the cent adjustment.
        /// </summary>
        [ApiMember(Description = "Net Amount. Before Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember()]
        public virtual decimal DocumentNetAmount { get; set; }

        [ApiMember(Description = "Round Cent Adjustment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember()]
        public virtual decimal DocumentCentBalance { get; set; }

        [ApiMember(Description = "Final Amount. After Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember()]
        public virtual decimal DocumentFinalAmount { get; set; }

        [ApiMember(Description = "Supplier Invoice Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember()]
        public virtual string AcSupInvoiceMID { get; set; }

        /// <summary>
        /// The reason is documented as required, while the reference and remark fields below are
        /// optional, each up to 100 characters.
        /// </summary>
        [ApiMember(Description = "Reason", DataType = "NVARCHAR(100)", IsRequired = true)]
        [DataMember()]
        public virtual string DocumentReason { get; set; }

        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(100)", IsRequired = false)] 	
        [DataMember()]
        public virtual string RefDocumentNo { get; set; }

        [ApiMember(Description = "Document Remark", DataType = "NVARCHAR(100)", IsRequired = false)] 	
        [DataMember()]
        public virtual string DocumentRemark { get; set; }

        [ApiMember(Description = "Extra Remark 1", DataType = "NVARCHAR(100)", IsRequired = false)] 	
        [DataMember()]
        public virtual string ExtraRemark1 { get; set; }

        [ApiMember(Description = "Extra Remark 2", DataType = "NVARCHAR(100)", IsRequired = false)] 	
        [DataMember()]
        public virtual string ExtraRemark2 { get; set; }

        [ApiMember(Description = "Extra Remark 3", DataType = "NVARCHAR(100)", IsRequired = false)] 	
        [DataMember()]
        public virtual string ExtraRemark3 { get; set; }
	
        [ApiMember(Description = "Extra Remark 4", DataType = "NVARCHAR(100)", IsRequired = false)] 	
        [DataMember()]
        public virtual string ExtraRemark4 { get; set; }

	    /// <summary>
	    /// The edit date is the only audit field on this header.
	    /// </summary>
	    [ApiMember(Description = "Edit Date", DataType = "DATETIME", IsRequired = true)] 	
        [DataMember()]
        public virtual DateTime EditDate { get; set; }

        /// <summary>
        /// This property has Ignore and no DataMember, so OrmLite does not map it to a column. As a
        /// bool it defaults to false when omitted, and by its description that stores the supplier
        /// profile's E-Invoice elements instead of the values in the fields below.
        /// </summary>
        [ApiMember(Description = "Use Transaction's Supplier Element?. True: Supplier Elements will stored based on provided value; False: Supplier Elements will stored based on Supplier Profile's E-Invoice Elements", DataType = "Boolean", IsRequired = false)]
        [Ignore()]
        public virtual bool IsUseTransactionSupplierElement { get; set; }	

	    [ApiMember(Description = "E-Invoice Document Flow ID. Open; Ready to Submit; Not Applicable", DataType = "NVARCHAR(100)", IsRequired = false)] 	
        [DataMember()]
        public virtual string AcEInvoiceDocumentFlowID { get; set; }

	    [ApiMember(Description = "E-Invoice Registration Name Supplier", DataType = "NVARCHAR(300)", IsRequired = false)] 	
        [DataMember()]
        public virtual string EInvoiceRegName_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration TIN Supplier", DataType = "NVARCHAR(40)", IsRequired = false)] 	
        [DataMember()]
        public virtual string EInvoiceRegTIN_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)] 	
        [DataMember()]
        public virtual string EInvoiceRegNumber_Supplier { get; set; }

        /// <summary>
        /// The only supplier E-Invoice element documented as required; the other supplier elements
        /// are optional.
        /// </summary>
        [ApiMember(Description = "E-Invoice Supplier Is Malaysian. Y/N", DataType = "NVARCHAR(1)", IsRequired = true)] 	
        [DataMember()]
        public virtual string EInvoiceSupplierIsMalaysian { get; set; }

        [ApiMember(Description = "E-Invoice Supplier Registration Type. NRIC/BRN/PASSPORT/ARMY", DataType = "NVARCHAR(20)", IsRequired = false)] 	
        [DataMember()]
        public virtual string EInvoiceSupplierRegType { get; set; }

        [ApiMember(Description = "E-Invoice Registration SST Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)] 	
        [DataMember()]
        public virtual string EInvoiceRegSSTNumber_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Tourism Tax Registration Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)] 	
        [DataMember()]
        public virtual string EInvoiceRegTourismTaxRegNumber_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Email Supplier", DataType = "NVARCHAR(320)", IsRequired = false)] 	
        [DataMember()]
        public virtual string EInvoiceRegEmail_Supplier { get; set; }

        /// <summary>
        /// Limited to five characters, the length of the MSIC code it holds, and the matching
        /// business activity description is stored in the next field.
        /// </summary>
        [ApiMember(Description = "E-Invoice MSIC Code Supplier", DataType = "NVARCHAR(5)", IsRequired = false)] 	
        [DataMember()]
        public virtual string AcEInvoiceSupplierMSICID_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Business Activity Description (MSIC) Supplier", DataType = "NVARCHAR(300)", IsRequired = false)] 	
        [DataMember()]
        public virtual string EInvoiceRegBusinessActivityDescription_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 0 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)] 	
        [DataMember()]
        public virtual string EInvoiceAddressLine0_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 1 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)] 	
        [DataMember()]
        public virtual string EInvoiceAddressLine1_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 2 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)] 	
        [DataMember()]
        public virtual string EInvoiceAddressLine2_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address Postal Zone Buyer", DataType = "NVARCHAR(50)", IsRequired = false)] 	
        [DataMember()]
        public virtual string EInvoiceAddressPostalZone_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address City Name Supplier", DataType = "NVARCHAR(50)", IsRequired = false)] 	
        [DataMember()]
        public virtual string EInvoiceAddressCityName_Supplier { get; set; }

        /// <summary>
        /// Kept as a string so the two-digit state codes 00 to 17 keep their leading zero, for
        /// example 05 rather than 5.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address State ID Supplier. 00 to 17", DataType = "NVARCHAR(20)", IsRequired = false)] 
        [DataMember()]
        public virtual string AcEInvoiceAddressStateID_Supplier { get; set; }

        /// <summary>
        /// The documented country value is the three-letter code MYS.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address Country ID Supplier. MYS", DataType = "NVARCHAR(20)", IsRequired = false)] 	
        [DataMember()]
        public virtual string AcEInvoiceAddressCountryID_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Contact Number Supplier", DataType = "NVARCHAR(20)", IsRequired = false)] 	
        [DataMember()]
        public virtual string EInvoiceRegContactNumber_Supplier { get; set; }

        /// <summary>
        /// From here to the end, the fields are documented as read-only and report the E-Invoice
        /// state of the document rather than taking input.
        /// </summary>
        [ApiMember(Description = "E-Invoice Is Enabled. (Read-Only)", DataType = "NVARCHAR(1)", IsRequired = false)] 	
        [DataMember()]
        public virtual string IsEnableEInvoiceMYS { get; set; }

        [ApiMember(Description = "E-Invoice Document Status ID. (Read-Only). Valid;Invalid;Submitted;Cancelled", DataType = "NVARCHAR(40)", IsRequired = false)] 	
        [DataMember()]
        public virtual string AcEInvoiceDocumentStatusID { get; set; }

        /// <summary>
        /// This Y/N flag is paired with EInvoiceDocumentNumber_Consolidated, which carries the
        /// consolidated E-Invoice document number.
        /// </summary>
        [ApiMember(Description = "E-Invoice Is Marked for Consolidated E-Invoice. Y/N. (Read-Only)", DataType = "NVARCHAR(1)", IsRequired = false)] 	
        [DataMember()]
        public virtual string IsConsolidatedEInvoice { get; set; }

        [ApiMember(Description = "E-Invoice Consolidated E-Invoice Document Number. (Read-Only)", DataType = "NVARCHAR(50)", IsRequired = false)] 	
        [DataMember()]
        public virtual string EInvoiceDocumentNumber_Consolidated { get; set; }

        /// <summary>
        /// The submission and validation identifiers each allow 40 characters, which is enough for
        /// a UUID in its usual 36-character text form.
        /// </summary>
        [ApiMember(Description = "E-Invoice Submission UUID. (Read-Only)", DataType = "NVARCHAR(40)", IsRequired = false)] 	
        [DataMember()]
        public virtual string EInvoiceSubmissionUUID { get; set; }

        [ApiMember(Description = "E-Invoice Validation UUID. (Read-Only)", DataType = "NVARCHAR(40)", IsRequired = false)] 	
        [DataMember()]
        public virtual string EInvoiceValidationUUID { get; set; }

        /// <summary>
        /// Non-nullable, so a record that has not been validated still holds a value,
        /// DateTime.MinValue unless something sets it.
        /// </summary>
        [ApiMember(Description = "E-Invoice Validated Datetime. (Read-Only)", DataType = "DATETIME", IsRequired = false)] 	
        [DataMember()]
        public virtual DateTime EInvoiceValidationDateTime { get; set; }

        /// <summary>
        /// Stored as NVARCHAR(MAX), so no length limit applies to the link text.
        /// </summary>
        [ApiMember(Description = "E-Invoice Validation Link. (Read-Only)", DataType = "NVARCHAR(MAX)", IsRequired = false)] 	
        [DataMember()]
        public virtual string EInvoiceValidationLink { get; set; }


    }
}
