/*
 * Holds one supplier invoice header as a flat set of properties. These cover the keys to supplier,
 * location, term and company, totals in the document currency and in local currency, and audit
 * fields. They also cover tax switches, posting account codes, and a long block of e-invoice data
 * for supplier, buyer, shipping recipient, payment and customs. The class has no methods, so
 * outside code sets and reads every value, and nothing here derives one total from another or
 * checks that related fields agree. DataContract with DataMember decides what serializers include,
 * PrimaryKey marks the OrmLite key, and ApiMember feeds ServiceStack's API metadata. No call order
 * is needed, and any property left unset keeps its CLR default.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types.SupplierInvoice
{
    /// <summary>
    /// Because the class carries DataContract, DataContractSerializer and ServiceStack's
    /// serializers treat it as opt-in and include only members marked DataMember. Every property
    /// below has that mark. A new property added without it would still compile and work in memory,
    /// but it would be left out of serialized requests and responses without any error.
    /// </summary>
    [DataContract]
    public class AcSupInvoiceM
    {
        /// <summary>
        /// PrimaryKey makes OrmLite use this string as the table key instead of looking for an Id
        /// property. It is a string with no auto-generation attribute, so nothing fills it in: the
        /// caller must assign it before an insert, and a second insert with the same value fails as
        /// a key conflict. ApiMember, here and on every property, only shapes published API
        /// metadata. Its IsRequired and DataType values do not validate or limit what a property
        /// accepts.
        /// </summary>
        [ApiMember(Description = "Invoice Number", DataType = "NVARCHAR(20)", IsRequired = true)]
		[PrimaryKey]
        [DataMember]
        public string AcSupInvoiceMID { get; set; }
        
		/// <summary>
		/// The foreign identifiers (supplier, location, term, company and the like) are plain
		/// strings with no reference to other types. The class cannot tell whether a given ID
		/// exists, and it keeps any string or null exactly as assigned.
		/// </summary>
		[ApiMember(Description = "Supplier ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcSupplierID { get; set; }
        
		[ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }

        /// <summary>
        /// This number is kept apart from the primary key above, so the two can differ. No unique
        /// or index attribute is applied, so nothing in this class keeps the value unique.
        /// </summary>
        [ApiMember(Description = "Supplier Invoice Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string SupplierInvoiceNumber { get; set; }

        /// <summary>
        /// DocumentDate is a non-nullable DateTime, so a record built without setting it holds
        /// DateTime.MinValue rather than null. The DATE type in the metadata is descriptive only,
        /// and any time-of-day part assigned here stays on the value.
        /// </summary>
        [ApiMember(Description = "Invoice Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }
        
		[ApiMember(Description = "Term ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcTermID { get; set; }
        
		/// <summary>
		/// The money properties are C# decimals, which hold more precision than the two places the
		/// metadata lists. For example, assigning 10.005 keeps 10.005 exactly, because this class
		/// does no rounding; rounding to cents has to happen before assignment or where the value
		/// is stored. The class holds no detail lines, so these three totals stay exactly as
		/// assigned and are never recomputed.
		/// </summary>
		[ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemGrossTotal { get; set; }
        
		[ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemDiscountTotal { get; set; }
        
		[ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemTotalPrice { get; set; }
        
		/// <summary>
		/// This is an optional string. It stays null when a request omits it, and the discount
		/// amount that follows does not depend on it within this class.
		/// </summary>
		[ApiMember(Description = "Document Discount Type. Leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string DocumentDiscountType { get; set; }
        
		/// <summary>
		/// Leaving this property unset already yields 0m, the decimal default, which matches the
		/// value its description expects. Nothing stops a caller from assigning another amount.
		/// </summary>
		[ApiMember(Description = "Document Discount Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentDiscountAmount { get; set; }
        
		[ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentNetAmount { get; set; }
        
		/// <summary>
		/// The cent balance and the final amount are stored independently, and the class never
		/// subtracts one from the other. A caller that changes the net amount must update both
		/// itself to keep them consistent.
		/// </summary>
		[ApiMember(Description = "Round Cent Adjustment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentCentBalance { get; set; }

        [ApiMember(Description = "Invoice Amount. Amount After Minus Round Cent", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentFinalAmount { get; set; }

        /// <summary>
        /// An unset currency ID is null, because this class applies no default value to the
        /// property.
        /// </summary>
        [ApiMember(Description = "Currency ID. Default to MYR", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCurrencyID { get; set; }

        /// <summary>
        /// CurrencyRate has no initializer, so an unset rate is 0m, not 1; a caller that wants a
        /// rate of 1 must assign it. The six decimal places in the metadata are descriptive: a rate
        /// such as 4.1234567 is held in full here.
        /// </summary>
        [ApiMember(Description = "Currency Rate. Default to 1", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal CurrencyRate { get; set; }
        
		/// <summary>
		/// The Local properties parallel the document-currency item total, discount, net, cent
		/// balance and final amount. No code here links the two sets through CurrencyRate, so each
		/// local figure is stored exactly as assigned and is never reconciled with its counterpart.
		/// </summary>
		[ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemTotalPrice { get; set; }
        
		[ApiMember(Description = "Document Discount Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalDiscountAmount { get; set; }
        
		[ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalNetAmount { get; set; }
        
		[ApiMember(Description = "Round Cent Adjustment Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalCentBalance {  get; set; }

        [ApiMember(Description = "Invoice Amount. Amount After Minus Round Cent", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalFinalAmount { get; set; }

        /// <summary>
        /// Reference and remark fields are optional strings that stay null when omitted. The
        /// lengths in their metadata are not enforced by the property type, so a longer string is
        /// held in full on the object.
        /// </summary>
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

        [ApiMember(Description = "Document Note. Leave it blank", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public string DocumentNote { get; set; }

        /// <summary>
        /// Flags such as IsCancel are strings rather than bools. The type accepts any text or null,
        /// so reading code has to compare the string value, and an unset flag is null rather than
        /// N.
        /// </summary>
        [ApiMember(Description = "Is Cancel. (Y/N). Always N", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsCancel { get; set; }

        /// <summary>
        /// Nothing in this class stamps CreateBy, CreateDate, EditBy or EditDate. They hold
        /// whatever the caller assigns, and the two dates read DateTime.MinValue when left unset.
        /// </summary>
        [ApiMember(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }

        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(Description = "Edit By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// Stamp is an int that defaults to 0, so leaving it unset matches its described value. It
        /// carries no row-version attribute, so OrmLite handles it as an ordinary column.
        /// </summary>
        [ApiMember(Description = "Record Stamp. Always 0", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }

		[ApiMember(Description = "Company ID", DataType = "NVARCHAR(20)", IsRequired = true)]
		[DataMember]
        public string AcCompanyID { get; set; }

        /// <summary>
        /// The IsEnableGST flag does not gate the GST totals that follow. They remain on the object
        /// with whatever values were assigned, whether the flag reads Y, N or null.
        /// </summary>
        [ApiMember(Description = "Is Enabled GST? (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsEnableGST { get; set; }  // Added By GST

        /// <summary>
        /// Each With/Without pair is stored separately. The class neither adds the pair nor
        /// compares it with DocumentItemGrossTotal: With 60.00 and Without 40.00 leave the gross
        /// total at whatever it was, not 100.00, unless the caller sets it.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemGrossTotalWithGST { get; set; } // Added By GST

        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemGrossTotalWithoutGST { get; set; } // Added By GST

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemDiscountAmountWithGST { get; set; } // Added By GST

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemDiscountAmountWithoutGST { get; set; } // Added By GST

        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemTotalPriceWithGST { get; set; } // Added By GST

        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemTotalPriceWithoutGST { get; set; } // Added By GST

        /// <summary>
        /// Both GST amount properties default to 0m when unset, matching their described value.
        /// </summary>
        [ApiMember(Description = "GST Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemGSTAmount { get; set; } // Added By GST

        [ApiMember(Description = "GST Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemLocalGSTAmount { get; set; } // Added By GST

        /// <summary>
        /// The local GST split totals follow the same pattern as the document-currency ones above.
        /// Each is assigned independently, with no link to CurrencyRate or to its non-local
        /// counterpart.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemGrossTotal { get; set; } // Added By GST

        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemGrossTotalWithGST { get; set; } // Added By GST

        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemGrossTotalWithoutGST { get; set; } // Added By GST

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemDiscountTotalWithGST { get; set; } // Added By GST

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemDiscountTotalWithoutGST { get; set; } // Added By GST

        /// <summary>
        /// Account codes, department and job are strings, so codes keep leading zeros and non-digit
        /// characters exactly as assigned. The class does not check them against any list of
        /// accounts.
        /// </summary>
        [ApiMember(Description = "Trade Debtor Account Number. Eg: 31000", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AccountNoTrade { get; set; }

        [ApiMember(Description = "Account Department ID. Eg: COM", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }

        [ApiMember(Description = "Account Job ID. Eg: NA", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcAccountJobID { get; set; }

        [ApiMember(Description = "Account Number for Discount. Eg: 52000", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AccountNoDiscount { get; set; }

        [ApiMember(Description = "Account Number for Tax. Eg: 41010", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AccountNoTax { get; set; }

        /// <summary>
        /// The service tax and sales tax flags are independent of IsEnableGST and of each other.
        /// The class can hold any combination at once, including all three set to Y.
        /// </summary>
        [ApiMember(Description = "Is Enabled Service Tax? (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsEnableSVT { get; set; }

        [ApiMember(Description = "Is Enabled Sales Tax? (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsEnableSLT { get; set; }

        /// <summary>
        /// The exemption certificate number is optional and null when absent. Nothing in this class
        /// requires it when either tax flag is set.
        /// </summary>
        [ApiMember(Description = "SST Exemption Certificate Number.", DataType = "NVARCHAR(30)", IsRequired = false)]
        [DataMember]
        public string SSTExemptionCertNumber { get; set; }

        [ApiMember(Description = "Account Number GST For Discount", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string AccountNoGSTForDiscount { get; set; }

        /// <summary>
        /// GSTDocumentDate is separate from DocumentDate and is not copied from it. Like the other
        /// non-nullable dates, it reads DateTime.MinValue when unset.
        /// </summary>
        [ApiMember(Description = "GST Document Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime GSTDocumentDate { get; set; }

        [ApiMember(Description = "AcPurchaseGroupMID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        public string AcPurchaseGroupMID { get; set; }

        /// <summary>
        /// This flag gates nothing within the class: every e-invoice property below stays on the
        /// object with its assigned or default value, whatever the flag holds.
        /// </summary>
        [ApiMember(Description = "Is Enable E-Invoice MYS", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsEnableEInvoiceMYS { get; set; }

        [ApiMember(Description = "AC E-Invoice Document Flow ID", DataType = "NVARCHAR(100)", IsRequired = true)]
        [DataMember]
        public string AcEInvoiceDocumentFlowID { get; set; }

        [ApiMember(Description = "AC E-Invoice Document Status ID", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceDocumentStatusID { get; set; }

        [ApiMember(Description = "AC E-Invoice Document Overall Status ID", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceDocumentOverallStatusID { get; set; }

        /// <summary>
        /// These three scheduling dates are DateTime?, so null means not set, unlike the
        /// non-nullable dates above. The class does not check that From falls before To, and it
        /// does not derive the scheduled date from that window.
        /// </summary>
        [ApiMember(Description = "Consolidated E-Invoice Eligible Submit Date From", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? ConsolidatedEInvoiceEligibleSubmitDateFrom { get; set; }

        [ApiMember(Description = "Consolidated E-Invoice Eligible Submit Date To", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? ConsolidatedEInvoiceEligibleSubmitDateTo { get; set; }

        [ApiMember(Description = "Consolidated E-Invoice Scheduled Submit Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? ConsolidatedEInvoiceScheduledSubmitDate { get; set; }

        /// <summary>
        /// The consolidated document number is a separate property from EInvoiceDocumentNumber
        /// further down, and the class does not fill either one from the other or from this flag.
        /// </summary>
        [ApiMember(Description = "Is Consolidated E-Invoice", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsConsolidatedEInvoice { get; set; }

        [ApiMember(Description = "E-Invoice Document Number Consolidated", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceDocumentNumber_Consolidated { get; set; }

        /// <summary>
        /// Supplier and buyer details come as parallel sets that only their _Supplier and _Buyer
        /// suffixes tell apart. The tourism tax number, MSIC ID and business activity description
        /// exist only on the supplier side.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Name Supplier", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegName_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Name Buyer", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegName_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Registration TIN Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegTIN_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegNumber_Supplier { get; set; }

        /// <summary>
        /// The IsMalaysian flags for supplier, buyer and shipping recipient are strings like the
        /// other Y/N flags and read null when unset.
        /// </summary>
        [ApiMember(Description = "E-Invoice Supplier Is Malaysian", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string EInvoiceSupplierIsMalaysian { get; set; }

        [ApiMember(Description = "E-Invoice Supplier Registration Type", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceSupplierRegType { get; set; }

        /// <summary>
        /// The four registration-number properties for NRIC, PASSPORT, BRN and ARMY sit beside a
        /// single RegType string. The class never selects among them by RegType, so all four can
        /// hold values at once, and a reader has to choose the one that matches the type.
        /// </summary>
        [ApiMember(Description = "E-Invoice Supplier Registration Number NRIC", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceSupplierRegNumber_NRIC { get; set; }

        [ApiMember(Description = "E-Invoice Supplier Registration Number PASSPORT", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceSupplierRegNumber_PASSPORT { get; set; }

        [ApiMember(Description = "E-Invoice Supplier Registration Number BRN", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceSupplierRegNumber_BRN { get; set; }

        [ApiMember(Description = "E-Invoice Supplier Registration Number ARMY", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceSupplierRegNumber_ARMY { get; set; }

        [ApiMember(Description = "E-Invoice Registration SST Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegSSTNumber_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Tourism Tax Reg Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegTourismTaxRegNumber_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Email Supplier", DataType = "NVARCHAR(320)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegEmail_Supplier { get; set; }

        /// <summary>
        /// The metadata allows five characters for this ID, but the string is neither trimmed nor
        /// limited here.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Supplier MSIC ID Supplier", DataType = "NVARCHAR(5)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceSupplierMSICID_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Business Activity Description Supplier", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegBusinessActivityDescription_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration TIN Buyer", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegTIN_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Registration Number Buyer", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegNumber_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Is Malaysian", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string EInvoiceBuyerIsMalaysian { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Registration Type", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceBuyerRegType { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Registration Number NRIC", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceBuyerRegNumber_NRIC { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Registration Number PASSPORT", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceBuyerRegNumber_PASSPORT { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Registration Number BRN", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceBuyerRegNumber_BRN { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Registration Number ARMY", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceBuyerRegNumber_ARMY { get; set; }

        [ApiMember(Description = "E-Invoice Registration SST Number Buyer", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegSSTNumber_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Registration Email Buyer", DataType = "NVARCHAR(320)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegEmail_Buyer { get; set; }

        /// <summary>
        /// Address lines are numbered from 0, and state and country are held as ID strings rather
        /// than names. None of these address strings is validated in this class.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address Line 0 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressLine0_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 1 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressLine1_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 2 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressLine2_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address Postal Zone Supplier", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressPostalZone_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address City Name Supplier", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressCityName_Supplier { get; set; }

        [ApiMember(Description = "AC E-Invoice Address State ID Supplier", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressStateID_Supplier { get; set; }

        [ApiMember(Description = "AC E-Invoice Address Country ID Supplier", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressCountryID_Supplier { get; set; }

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

        [ApiMember(Description = "E-Invoice Address State ID Buyer", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressStateID_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Address Country ID Buyer", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressCountryID_Buyer { get; set; }

        /// <summary>
        /// Contact numbers are strings, so leading zeros, spaces and plus signs stay exactly as
        /// assigned.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Contact Number Supplier", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegContactNumber_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Contact Number Buyer", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegContactNumber_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Version", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceVersion { get; set; }

        [ApiMember(Description = "E-Invoice Document Type ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceDocumentTypeID { get; set; }

        [ApiMember(Description = "E-Invoice Document Number", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceDocumentNumber { get; set; }

        /// <summary>
        /// This UUID is held as a string, not a Guid, so no format is parsed or checked.
        /// </summary>
        [ApiMember(Description = "E-Invoice Validation UUID Original", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceValidationUUID_Original { get; set; }

        [ApiMember(Description = "E-Invoice Cancel Reason", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceCancelReason { get; set; }

        /// <summary>
        /// Unlike the nullable dates elsewhere, EInvoiceDate and EInvoiceDateTime are non-nullable.
        /// Despite IsRequired being false, they hold DateTime.MinValue when unset and cannot use
        /// null to mark absence.
        /// </summary>
        [ApiMember(Description = "E-Invoice Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime EInvoiceDate { get; set; }

        [ApiMember(Description = "E-Invoice DateTime", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime EInvoiceDateTime { get; set; }

        [ApiMember(Description = "E-Invoice Issuer Digital Signature", DataType = "NVARCHAR(-1)", IsRequired = false)]
        [DataMember]
        public string EInvoiceIssuerDigitalSignature { get; set; }

        [ApiMember(Description = "AC E-Invoice Currency ID", DataType = "NVARCHAR(5)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceCurrencyID { get; set; }

        /// <summary>
        /// EInvoiceCurrencyRate is separate from CurrencyRate and is not copied from it. Left
        /// unset, it reads 0m.
        /// </summary>
        [ApiMember(Description = "E-Invoice Currency Rate", DataType = "NUMERIC(18, 6)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceCurrencyRate { get; set; }

        [ApiMember(Description = "E-Invoice Billing Frequency ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceBillingFrequencyID { get; set; }

        /// <summary>
        /// The billing period bounds are nullable and have no ordering check, so an end date before
        /// the start date is held as given.
        /// </summary>
        [ApiMember(Description = "E-Invoice Billing Period Start Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? EInvoiceBillingPeriodStartDate { get; set; }

        [ApiMember(Description = "E-Invoice Billing Period End Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? EInvoiceBillingPeriodEndDate { get; set; }

        [ApiMember(Description = "E-Invoice Item Tax Type ID Document", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceItemTaxTypeID_Document { get; set; }

        /// <summary>
        /// The e-invoice tax and total amounts are stored values only. None is computed from the
        /// others or from the document totals above, and each reads 0m when left unset.
        /// </summary>
        [ApiMember(Description = "E-Invoice Document Tax Amount Per Tax Type", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceDocumentTaxAmountPerTaxType { get; set; }

        [ApiMember(Description = "E-Invoice Document Total Taxable Amount Per Tax Type", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceDocumentTotalTaxableAmountPerTaxType { get; set; }

        [ApiMember(Description = "E-Invoice Document Tax Exemption Details", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceDocumentTaxExemptionDetails { get; set; }

        [ApiMember(Description = "E-Invoice Document Amount Exempted From Tax", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceDocumentAmountExemptedFromTax { get; set; }

        [ApiMember(Description = "E-Invoice Total Excluding Tax", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceTotalExcludingTax { get; set; }

        [ApiMember(Description = "E-Invoice Total Including Tax", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceTotalIncludingTax { get; set; }

        [ApiMember(Description = "E-Invoice Total Net Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceTotalNetAmount { get; set; }

        [ApiMember(Description = "E-Invoice Total Discount Value", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceTotalDiscountValue { get; set; }

        [ApiMember(Description = "E-Invoice Total Fee Charge Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceTotalFeeChargeAmount { get; set; }

        [ApiMember(Description = "E-Invoice Total Tax Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceTotalTaxAmount { get; set; }

        [ApiMember(Description = "E-Invoice Total Payable Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceTotalPayableAmount { get; set; }

        [ApiMember(Description = "E-Invoice Rounding Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceRoundingAmount { get; set; }

        [ApiMember(Description = "AC E-Invoice Payment Mode ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoicePaymentModeID { get; set; }

        /// <summary>
        /// The bank account number is a string, so any separators or leading zeros are kept as
        /// assigned.
        /// </summary>
        [ApiMember(Description = "E-Invoice Supplier Bank Account Number", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceSupplierBankAccountNumber { get; set; }

        [ApiMember(Description = "E-Invoice Payment Terms", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoicePaymentTerms { get; set; }

        /// <summary>
        /// The prepayment amount is a non-nullable decimal that defaults to 0m, while its date,
        /// datetime and reference are nullable or null. A zero amount with a date set can therefore
        /// be represented, and the class does not reject it.
        /// </summary>
        [ApiMember(Description = "E-Invoice Pre Payment Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoicePrePaymentAmount { get; set; }

        [ApiMember(Description = "E-Invoice Pre Payment Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? EInvoicePrePaymentDate { get; set; }

        [ApiMember(Description = "E-Invoice Pre Payment DateTime", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? EInvoicePrePaymentDateTime { get; set; }

        [ApiMember(Description = "E-Invoice Pre Payment Reference Number", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoicePrePaymentReferenceNumber { get; set; }

        [ApiMember(Description = "E-Invoice Bill Reference Number", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceBillReferenceNumber { get; set; }

        /// <summary>
        /// These two shipping flags are flags only. Nothing here copies buyer details into the
        /// shipping recipient fields, or clears those fields, when a flag says Y or N.
        /// </summary>
        [ApiMember(Description = "E-Invoice Is Shipping Recipient Applicable", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string EInvoiceIsShippingRecipientApplicable { get; set; }

        [ApiMember(Description = "E-Invoice Is Billing Same As Shipping", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string EInvoiceIsBillingSameAsShipping { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Name", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientName { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Address Line 0", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientAddressLine0 { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Address Line 1", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientAddressLine1 { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Address Line 2", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientAddressLine2 { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Address Postal Zone", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientAddressPostalZone { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Address City Name", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientAddressCityName { get; set; }

        [ApiMember(Description = "AC E-Invoice Address State ID Shipping Recipient", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressStateID_ShippingRecipient { get; set; }

        [ApiMember(Description = "AC E-Invoice Address Country ID Shipping Recipient", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressCountryID_ShippingRecipient { get; set; }

        /// <summary>
        /// The shipping recipient has a single RegNumber as well as per-type numbers. All of them
        /// are independent strings, and none is filled from another.
        /// </summary>
        [ApiMember(Description = "E-Invoice Shipping Recipient TIN", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientTIN { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientRegNumber { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Is Malaysian", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string EInvoiceShippingRecipientIsMalaysian { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Type", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientRegType { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number NRIC", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientRegNumber_NRIC { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number PASSPORT", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientRegNumber_PASSPORT { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number BRN", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientRegNumber_BRN { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number ARMY", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientRegNumber_ARMY { get; set; }

        /// <summary>
        /// The customs and trade strings have metadata lengths such as 12 and 3 characters, but the
        /// string type does not enforce those lengths.
        /// </summary>
        [ApiMember(Description = "E-Invoice Customs Form Reference Number", DataType = "NVARCHAR(12)", IsRequired = false)]
        [DataMember]
        public string EInvoiceCustomsFormReferenceNumber { get; set; }

        [ApiMember(Description = "E-Invoice Incoterms", DataType = "NVARCHAR(3)", IsRequired = false)]
        [DataMember]
        public string EInvoiceIncoterms { get; set; }

        [ApiMember(Description = "E-Invoice Free Trade Agreement", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceFreeTradeAgreement { get; set; }

        [ApiMember(Description = "E-Invoice Authorisation Number For Certified Exporter", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAuthorisationNumberForCertifiedExporter { get; set; }

        [ApiMember(Description = "E-Invoice Customs Form No2 Reference Number", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceCustomsFormNo2ReferenceNumber { get; set; }

        /// <summary>
        /// The additional discount and fee amounts are independent decimals that default to 0m. The
        /// class does not fold them into EInvoiceTotalDiscountValue or
        /// EInvoiceTotalFeeChargeAmount.
        /// </summary>
        [ApiMember(Description = "E-Invoice Additional Discount Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceAdditionalDiscountAmount { get; set; }

        [ApiMember(Description = "E-Invoice Additional Fee Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceAdditionalFeeAmount { get; set; }

        /// <summary>
        /// The other-charges amount and reason are kept whatever the IsEnabled flag holds: an
        /// amount of 25.00 with the flag at N stays 25.00. Readers have to check the flag
        /// themselves.
        /// </summary>
        [ApiMember(Description = "E-Invoice Other Charges Is Enabled", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string EInvoiceOtherChargesIsEnabled { get; set; }

        [ApiMember(Description = "E-Invoice Other Charges Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceOtherChargesAmount { get; set; }

        [ApiMember(Description = "E-Invoice Other Charges Reason", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceOtherChargesReason { get; set; }
        
    }
}
