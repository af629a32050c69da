/*
 * Carries the same supplier invoice header as AcSupInvoiceMSimple, over the same table. It adds a
 * currency code, an exchange rate and a group of local-currency totals, so code that needs those
 * columns can read or write them through this type. Every property is a plain getter and setter
 * over a private field, with no checks or calculations. Document-currency and local-currency
 * amounts sit side by side without any conversion, so callers must fill CurrencyRate and every
 * local total themselves. The e-invoice supplier fields, the status fields and the Ignore-marked
 * flag behave as they do in the simpler class.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System;
using System.Runtime.Serialization;
using System.Web;

namespace SelreVik.ServiceModel.Types.SupplierInvoice
{
    /// <summary>
    /// This type has the same Alias as AcSupInvoiceMSimple, so both types read and write the same
    /// rows of AcSupInvoiceM. An OrmLite update through either type writes only the columns that
    /// its own properties name.
    /// </summary>
    [Alias("AcSupInvoiceM")]
    public class AcSupInvoiceMSimple_Currency

		{

		/// <summary>
		/// The PrimaryKey attribute makes this the value OrmLite uses to locate the row for reads,
		/// updates and deletes by id, so it must be set before such a call. The setter accepts null
		/// or any length, whatever the documented width.
		/// </summary>
		private string _AcSupInvoiceMID;
		[ApiMember(Description = "Invoice Number", DataType = "NVARCHAR(20)", IsRequired = true)]
		[PrimaryKey]
		[DataMember]
		public string AcSupInvoiceMID
		{
			get { return _AcSupInvoiceMID; }
			set { _AcSupInvoiceMID = value; }
		}
		private string _AcSupplierID;
		[ApiMember(Description = "Supplier ID", DataType = "NVARCHAR(20)", IsRequired = true)]
		[DataMember]
		public string AcSupplierID
		{
			get { return _AcSupplierID; }
			set { _AcSupplierID = value; }
		}
		private string _AcLocationID;
		[ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
		[DataMember]
		public string AcLocationID
		{
			get { return _AcLocationID; }
			set { _AcLocationID = value; }
		}
		private string _SupplierInvoiceNumber;
		[ApiMember(Description = "Supplier Invoice Number", DataType = "NVARCHAR(20)", IsRequired = true)]
		[DataMember]
		public string SupplierInvoiceNumber
		{
			get { return _SupplierInvoiceNumber; }
			set { _SupplierInvoiceNumber = value; }
		}
		/// <summary>
		/// An unset DateTime holds DateTime.MinValue, not null. The documented DATE type keeps only
		/// the date part.
		/// </summary>
		private DateTime _DocumentDate;
		[ApiMember(Description = "Invoice Date", DataType = "DATE", IsRequired = true)]
		[DataMember]
		public DateTime DocumentDate
		{
			get { return _DocumentDate; }
			set { _DocumentDate = value; }
		}
		/// <summary>
		/// The net, cent balance and final amounts are stored separately, and none is computed from
		/// the others. A caller that changes one must set the others to match. An unset decimal is
		/// 0.
		/// </summary>
		private decimal _DocumentNetAmount;
		[ApiMember(Description = "Net Amount. Before Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal DocumentNetAmount
		{
			get { return _DocumentNetAmount; }
			set { _DocumentNetAmount = value; }
		}
		private decimal _DocumentCentBalance;
		[ApiMember(Description = "Round Cent Adjustment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal DocumentCentBalance
		{
			get { return _DocumentCentBalance; }
			set { _DocumentCentBalance = value; }
		}
		private decimal _DocumentFinalAmount;
		[ApiMember(Description = "Final Amount. After Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal DocumentFinalAmount
		{
			get { return _DocumentFinalAmount; }
			set { _DocumentFinalAmount = value; }
		}
		/// <summary>
		/// The reference and remark fields are documented as up to 100 characters. The setters do
		/// not shorten longer text.
		/// </summary>
		private string _RefDocumentNo;
		[ApiMember(Description = "Reference Number", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string RefDocumentNo
		{
			get { return _RefDocumentNo; }
			set { _RefDocumentNo = value; }
		}
		private string _DocumentRemark;
		[ApiMember(Description = "Document Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string DocumentRemark
		{
			get { return _DocumentRemark; }
			set { _DocumentRemark = value; }
		}
		private string _ExtraRemark1;
		[ApiMember(Description = "Extra Remark 1", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ExtraRemark1
		{
			get { return _ExtraRemark1; }
			set { _ExtraRemark1 = value; }
		}
		private string _ExtraRemark2;
		[ApiMember(Description = "Extra Remark 2", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ExtraRemark2
		{
			get { return _ExtraRemark2; }
			set { _ExtraRemark2 = value; }
		}
		private string _ExtraRemark3;
		[ApiMember(Description = "Extra Remark 3", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ExtraRemark3
		{
			get { return _ExtraRemark3; }
			set { _ExtraRemark3 = value; }
		}
		private string _ExtraRemark4;
		[ApiMember(Description = "Extra Remark 4", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ExtraRemark4
		{
			get { return _ExtraRemark4; }
			set { _ExtraRemark4 = value; }
		}
		/// <summary>
		/// EditDate defaults to DateTime.MinValue when never set. Its documented DATETIME type
		/// keeps the time of day.
		/// </summary>
		private DateTime _EditDate;
		[ApiMember(Description = "Edit Date", DataType = "DATETIME", IsRequired = true)]
		[DataMember]
		public DateTime EditDate
		{
			get { return _EditDate; }
			set { _EditDate = value; }
		}
		/// <summary>
		/// This is documented as defaulting to MYR, but nothing in this class applies that default.
		/// A new instance holds null until a caller sets it.
		/// </summary>
		private string _AcCurrencyID;
		[ApiMember(Description = "Currency ID. Default to MYR", DataType = "NVARCHAR(20)", IsRequired = true)]
		[DataMember]
		public string AcCurrencyID
		{
			get { return _AcCurrencyID; }
			set { _AcCurrencyID = value; }
		}
		/// <summary>
		/// The exchange rate has a documented scale of six decimals, for example 4.725000, against
		/// two for the amounts. The documented default of 1 is not applied here: a new instance
		/// holds 0. The rate therefore has to be set explicitly, because multiplying by 0 zeroes an
		/// amount and dividing a decimal by 0 throws DivideByZeroException.
		/// </summary>
		private decimal _CurrencyRate;
		[ApiMember(Description = "Currency Rate. Default to 1", DataType = "NUMERIC(18,6)", IsRequired = true)]
		[DataMember]
		public decimal CurrencyRate
		{
			get { return _CurrencyRate; }
			set { _CurrencyRate = value; }
		}
		/// <summary>
		/// The local totals are documented as sums over detail lines, such as
		/// detail.ItemTotalPrice. This class holds only the header, so those sums are set here by
		/// the caller and are not refreshed when lines change.
		/// </summary>
		private decimal _DocumentLocalItemTotalPrice;
		[ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal DocumentLocalItemTotalPrice
		{
			get { return _DocumentLocalItemTotalPrice; }
			set { _DocumentLocalItemTotalPrice = value; }
		}
		/// <summary>
		/// This is documented as always 0. The property still accepts any value, and 0 is also what
		/// an unset decimal holds, so a new instance already matches the documented value.
		/// </summary>
		private decimal _DocumentLocalDiscountAmount;
		[ApiMember(Description = "Document Discount Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal DocumentLocalDiscountAmount
		{
			get { return _DocumentLocalDiscountAmount; }
			set { _DocumentLocalDiscountAmount = value; }
		}
		/// <summary>
		/// This shares its documented source, the total of detail.ItemTotalPrice, with
		/// DocumentLocalItemTotalPrice, so both carry the same figure. For example, lines of 30.00
		/// and 20.00 give 50.00 in each.
		/// </summary>
		private decimal _DocumentLocalNetAmount;
		[ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal DocumentLocalNetAmount
		{
			get { return _DocumentLocalNetAmount; }
			set { _DocumentLocalNetAmount = value; }
		}
		/// <summary>
		/// This is the cent adjustment in local currency. It is stored with no link to
		/// DocumentCentBalance, so the two are set separately.
		/// </summary>
		private decimal _DocumentLocalCentBalance;
		[ApiMember(Description = "Round Cent Adjustment Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal DocumentLocalCentBalance
		{
			get { return _DocumentLocalCentBalance; }
			set { _DocumentLocalCentBalance = value; }
		}
		/// <summary>
		/// This is documented as the amount after the round cent. The class does not subtract
		/// DocumentLocalCentBalance from DocumentLocalNetAmount, so the three local figures agree
		/// only if the caller sets them that way.
		/// </summary>
		private decimal _DocumentLocalFinalAmount;
		[ApiMember(Description = "Invoice Amount. Amount After Minus Round Cent", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal DocumentLocalFinalAmount
		{
			get { return _DocumentLocalFinalAmount; }
			set { _DocumentLocalFinalAmount = value; }
		}
		/// <summary>
		/// The GST amount is documented as always 0. Like the document discount, its unset default
		/// already equals that value.
		/// </summary>
		private decimal _DocumentItemLocalGSTAmount;
		[ApiMember(Description = "GST Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal DocumentItemLocalGSTAmount
		{
			get { return _DocumentItemLocalGSTAmount; }
			set { _DocumentItemLocalGSTAmount = value; }
		}
		/// <summary>
		/// The three gross totals share one description, the total of detail.ItemGrossTotal, so by
		/// that description they hold the same sum. For example, lines of 30.00 and 20.00 give
		/// 50.00 in each. Nothing here keeps them equal when one changes.
		/// </summary>
		private decimal _DocumentLocalItemGrossTotal;
		[ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal DocumentLocalItemGrossTotal
		{
			get { return _DocumentLocalItemGrossTotal; }
			set { _DocumentLocalItemGrossTotal = value; }
		}
		private decimal _DocumentLocalItemGrossTotalWithGST;
		[ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal DocumentLocalItemGrossTotalWithGST
		{
			get { return _DocumentLocalItemGrossTotalWithGST; }
			set { _DocumentLocalItemGrossTotalWithGST = value; }
		}
		private decimal _DocumentLocalItemGrossTotalWithoutGST;
		[ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal DocumentLocalItemGrossTotalWithoutGST
		{
			get { return _DocumentLocalItemGrossTotalWithoutGST; }
			set { _DocumentLocalItemGrossTotalWithoutGST = value; }
		}
		/// <summary>
		/// Both discount totals are documented as the sum of detail.ItemDiscountAmount, so they
		/// hold the same figure. The class keeps them as separate values and does not check that
		/// they match.
		/// </summary>
		private decimal _DocumentLocalItemDiscountTotalWithGST;
		[ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal DocumentLocalItemDiscountTotalWithGST
		{
			get { return _DocumentLocalItemDiscountTotalWithGST; }
			set { _DocumentLocalItemDiscountTotalWithGST = value; }
		}
		private decimal _DocumentLocalItemDiscountTotalWithoutGST;
		[ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal DocumentLocalItemDiscountTotalWithoutGST
		{
			get { return _DocumentLocalItemDiscountTotalWithoutGST; }
			set { _DocumentLocalItemDiscountTotalWithoutGST = value; }
		}
		/// <summary>
		/// The Ignore attribute keeps this flag out of OrmLite's column list, so it is neither
		/// stored nor loaded, and a row read from the table yields false. Its description says it
		/// decides whether the supplier e-invoice fields below are used as given or taken from the
		/// supplier profile.
		/// </summary>
		private bool _IsUseTransactionSupplierElement;
		[ApiMember(Description = "Use Transaction's Supplier Element?. True: Supplier Elements will stored based on provided value; False: Supplier Elements will stored based on Supplier Profile's E-Invoice Elements", DataType = "Boolean", IsRequired = false)]
		[Ignore]
		public bool IsUseTransactionSupplierElement
		{
			get { return _IsUseTransactionSupplierElement; }
			set { _IsUseTransactionSupplierElement = value; }
		}
		/// <summary>
		/// This is a plain string, so a value outside the documented Open, Ready to Submit and Not
		/// Applicable passes through unchecked.
		/// </summary>
		private string _AcEInvoiceDocumentFlowID;
		[ApiMember(Description = "E-Invoice Document Flow ID. Open; Ready to Submit; Not Applicable", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string AcEInvoiceDocumentFlowID
		{
			get { return _AcEInvoiceDocumentFlowID; }
			set { _AcEInvoiceDocumentFlowID = value; }
		}
		private string _EInvoiceRegName_Supplier;
		[ApiMember(Description = "E-Invoice Registration Name Supplier", DataType = "NVARCHAR(300)", IsRequired = false)]
		[DataMember]
		public string EInvoiceRegName_Supplier
		{
			get { return _EInvoiceRegName_Supplier; }
			set { _EInvoiceRegName_Supplier = value; }
		}
		private string _EInvoiceRegTIN_Supplier;
		[ApiMember(Description = "E-Invoice Registration TIN Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
		[DataMember]
		public string EInvoiceRegTIN_Supplier
		{
			get { return _EInvoiceRegTIN_Supplier; }
			set { _EInvoiceRegTIN_Supplier = value; }
		}
		private string _EInvoiceRegNumber_Supplier;
		[ApiMember(Description = "E-Invoice Registration Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
		[DataMember]
		public string EInvoiceRegNumber_Supplier
		{
			get { return _EInvoiceRegNumber_Supplier; }
			set { _EInvoiceRegNumber_Supplier = value; }
		}
		/// <summary>
		/// This is a Y or N flag kept as a string. Among the e-invoice fields, only this one is
		/// documented as required, but it holds null until set.
		/// </summary>
		private string _EInvoiceSupplierIsMalaysian;
		[ApiMember(Description = "E-Invoice Supplier Is Malaysian. Y/N", DataType = "NVARCHAR(1)", IsRequired = true)]
		[DataMember]
		public string EInvoiceSupplierIsMalaysian
		{
			get { return _EInvoiceSupplierIsMalaysian; }
			set { _EInvoiceSupplierIsMalaysian = value; }
		}
		private string _EInvoiceSupplierRegType;
		[ApiMember(Description = "E-Invoice Supplier Registration Type. NRIC/BRN/PASSPORT/ARMY", DataType = "NVARCHAR(20)", IsRequired = false)]
		[DataMember]
		public string EInvoiceSupplierRegType
		{
			get { return _EInvoiceSupplierRegType; }
			set { _EInvoiceSupplierRegType = value; }
		}
		private string _EInvoiceRegSSTNumber_Supplier;
		[ApiMember(Description = "E-Invoice Registration SST Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
		[DataMember]
		public string EInvoiceRegSSTNumber_Supplier
		{
			get { return _EInvoiceRegSSTNumber_Supplier; }
			set { _EInvoiceRegSSTNumber_Supplier = value; }
		}
		private string _EInvoiceRegTourismTaxRegNumber_Supplier;
		[ApiMember(Description = "E-Invoice Tourism Tax Registration Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
		[DataMember]
		public string EInvoiceRegTourismTaxRegNumber_Supplier
		{
			get { return _EInvoiceRegTourismTaxRegNumber_Supplier; }
			set { _EInvoiceRegTourismTaxRegNumber_Supplier = value; }
		}
		private string _EInvoiceRegEmail_Supplier;
		[ApiMember(Description = "E-Invoice Registration Email Supplier", DataType = "NVARCHAR(320)", IsRequired = false)]
		[DataMember]
		public string EInvoiceRegEmail_Supplier
		{
			get { return _EInvoiceRegEmail_Supplier; }
			set { _EInvoiceRegEmail_Supplier = value; }
		}
		/// <summary>
		/// The code is kept as text, documented as five characters wide, so a leading zero in the
		/// code is preserved.
		/// </summary>
		private string _AcEInvoiceSupplierMSICID_Supplier;
		[ApiMember(Description = "E-Invoice MSIC Code Supplier", DataType = "NVARCHAR(5)", IsRequired = false)]
		[DataMember]
		public string AcEInvoiceSupplierMSICID_Supplier
		{
			get { return _AcEInvoiceSupplierMSICID_Supplier; }
			set { _AcEInvoiceSupplierMSICID_Supplier = value; }
		}
		private string _EInvoiceRegBusinessActivityDescription_Supplier;
		[ApiMember(Description = "E-Invoice Business Activity Description (MSIC) Supplier", DataType = "NVARCHAR(300)", IsRequired = false)]
		[DataMember]
		public string EInvoiceRegBusinessActivityDescription_Supplier
		{
			get { return _EInvoiceRegBusinessActivityDescription_Supplier; }
			set { _EInvoiceRegBusinessActivityDescription_Supplier = value; }
		}
		private string _EInvoiceAddressLine0_Supplier;
		[ApiMember(Description = "E-Invoice Address Line 0 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)]
		[DataMember]
		public string EInvoiceAddressLine0_Supplier
		{
			get { return _EInvoiceAddressLine0_Supplier; }
			set { _EInvoiceAddressLine0_Supplier = value; }
		}
		private string _EInvoiceAddressLine1_Supplier;
		[ApiMember(Description = "E-Invoice Address Line 1 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)]
		[DataMember]
		public string EInvoiceAddressLine1_Supplier
		{
			get { return _EInvoiceAddressLine1_Supplier; }
			set { _EInvoiceAddressLine1_Supplier = value; }
		}
		private string _EInvoiceAddressLine2_Supplier;
		[ApiMember(Description = "E-Invoice Address Line 2 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)]
		[DataMember]
		public string EInvoiceAddressLine2_Supplier
		{
			get { return _EInvoiceAddressLine2_Supplier; }
			set { _EInvoiceAddressLine2_Supplier = value; }
		}
		private string _EInvoiceAddressPostalZone_Supplier;
		[ApiMember(Description = "E-Invoice Address Postal Zone Buyer", DataType = "NVARCHAR(50)", IsRequired = false)]
		[DataMember]
		public string EInvoiceAddressPostalZone_Supplier
		{
			get { return _EInvoiceAddressPostalZone_Supplier; }
			set { _EInvoiceAddressPostalZone_Supplier = value; }
		}
		private string _EInvoiceAddressCityName_Supplier;
		[ApiMember(Description = "E-Invoice Address City Name Supplier", DataType = "NVARCHAR(50)", IsRequired = false)]
		[DataMember]
		public string EInvoiceAddressCityName_Supplier
		{
			get { return _EInvoiceAddressCityName_Supplier; }
			set { _EInvoiceAddressCityName_Supplier = value; }
		}
		/// <summary>
		/// Documented values are 00 to 17. As a string, a value such as 05 keeps its leading zero
		/// instead of becoming 5.
		/// </summary>
		private string _AcEInvoiceAddressStateID_Supplier;
		[ApiMember(Description = "E-Invoice Address State ID Supplier. 00 to 17", DataType = "NVARCHAR(20)", IsRequired = false)]
		[DataMember]
		public string AcEInvoiceAddressStateID_Supplier
		{
			get { return _AcEInvoiceAddressStateID_Supplier; }
			set { _AcEInvoiceAddressStateID_Supplier = value; }
		}
		/// <summary>
		/// The description names MYS, but the class sets no default, so the value is null until
		/// assigned.
		/// </summary>
		private string _AcEInvoiceAddressCountryID_Supplier;
		[ApiMember(Description = "E-Invoice Address Country ID Supplier. MYS", DataType = "NVARCHAR(20)", IsRequired = false)]
		[DataMember]
		public string AcEInvoiceAddressCountryID_Supplier
		{
			get { return _AcEInvoiceAddressCountryID_Supplier; }
			set { _AcEInvoiceAddressCountryID_Supplier = value; }
		}
		private string _EInvoiceRegContactNumber_Supplier;
		[ApiMember(Description = "E-Invoice Registration Contact Number Supplier", DataType = "NVARCHAR(20)", IsRequired = false)]
		[DataMember]
		public string EInvoiceRegContactNumber_Supplier
		{
			get { return _EInvoiceRegContactNumber_Supplier; }
			set { _EInvoiceRegContactNumber_Supplier = value; }
		}
		/// <summary>
		/// This is documented as read-only, yet it has a public setter like every other property
		/// here. A value sent by a client is accepted by this class.
		/// </summary>
		private string _IsEnableEInvoiceMYS;
		[ApiMember(Description = "E-Invoice Is Enabled. (Read-Only)", DataType = "NVARCHAR(1)", IsRequired = false)]
		[DataMember]
		public string IsEnableEInvoiceMYS
		{
			get { return _IsEnableEInvoiceMYS; }
			set { _IsEnableEInvoiceMYS = value; }
		}
		/// <summary>
		/// The status is documented as Valid, Invalid, Submitted or Cancelled. Any other string is
		/// accepted here as well.
		/// </summary>
		private string _AcEInvoiceDocumentStatusID;
		[ApiMember(Description = "E-Invoice Document Status ID. (Read-Only). Valid;Invalid;Submitted;Cancelled", DataType = "NVARCHAR(40)", IsRequired = false)]
		[DataMember]
		public string AcEInvoiceDocumentStatusID
		{
			get { return _AcEInvoiceDocumentStatusID; }
			set { _AcEInvoiceDocumentStatusID = value; }
		}
		private string _IsConsolidatedEInvoice;
		[ApiMember(Description = "E-Invoice Is Marked for Consolidated E-Invoice. Y/N. (Read-Only)", DataType = "NVARCHAR(1)", IsRequired = false)]
		[DataMember]
		public string IsConsolidatedEInvoice
		{
			get { return _IsConsolidatedEInvoice; }
			set { _IsConsolidatedEInvoice = value; }
		}
		private string _EInvoiceDocumentNumber_Consolidated;
		[ApiMember(Description = "E-Invoice Consolidated E-Invoice Document Number. (Read-Only)", DataType = "NVARCHAR(50)", IsRequired = false)]
		[DataMember]
		public string EInvoiceDocumentNumber_Consolidated
		{
			get { return _EInvoiceDocumentNumber_Consolidated; }
			set { _EInvoiceDocumentNumber_Consolidated = value; }
		}
		/// <summary>
		/// The submission and validation UUIDs are strings rather than Guid, so nothing checks
		/// their format when set. Their documented width is 40 characters.
		/// </summary>
		private string _EInvoiceSubmissionUUID;
		[ApiMember(Description = "E-Invoice Submission UUID. (Read-Only)", DataType = "NVARCHAR(40)", IsRequired = false)]
		[DataMember]
		public string EInvoiceSubmissionUUID
		{
			get { return _EInvoiceSubmissionUUID; }
			set { _EInvoiceSubmissionUUID = value; }
		}
		private string _EInvoiceValidationUUID;
		[ApiMember(Description = "E-Invoice Validation UUID. (Read-Only)", DataType = "NVARCHAR(40)", IsRequired = false)]
		[DataMember]
		public string EInvoiceValidationUUID
		{
			get { return _EInvoiceValidationUUID; }
			set { _EInvoiceValidationUUID = value; }
		}
		/// <summary>
		/// Because DateTime cannot be null, an invoice with no validation yet shows
		/// DateTime.MinValue here. Readers must treat that value as not validated.
		/// </summary>
		private DateTime _EInvoiceValidationDateTime;
		[ApiMember(Description = "E-Invoice Validated Datetime. (Read-Only)", DataType = "DATETIME", IsRequired = false)]
		[DataMember]
		public DateTime EInvoiceValidationDateTime
		{
			get { return _EInvoiceValidationDateTime; }
			set { _EInvoiceValidationDateTime = value; }
		}
		/// <summary>
		/// This is the only column in the class documented as NVARCHAR(MAX). Every other text
		/// column has a fixed documented width.
		/// </summary>
		private string _EInvoiceValidationLink;
		[ApiMember(Description = "E-Invoice Validation Link. (Read-Only)", DataType = "NVARCHAR(MAX)", IsRequired = false)]
		[DataMember]
		public string EInvoiceValidationLink
		{
			get { return _EInvoiceValidationLink; }
			set { _EInvoiceValidationLink = value; }
		}

    }



}
