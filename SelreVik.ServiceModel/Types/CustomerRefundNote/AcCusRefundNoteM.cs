/*
 * Holds the header of a customer refund note as a plain data class that ServiceStack can
 * serialize, and that OrmLite can map as a table keyed by the refund note number. It has no
 * constructor, methods or logic. Each property is an auto-property whose ApiMember attribute
 * records a SQL type, a required flag and a description for the service metadata. The amounts come
 * in a document-currency set and a local-currency set, alongside GST, SST and e-invoice fields for
 * the supplier, buyer and shipping recipient. No property is derived from another inside the
 * class, so whoever fills an instance must set every total, flag and rate consistently.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types.CustomerRefundNote
{
    /// <summary>
    /// With DataContract on the class, serializers that honour data contracts include only members
    /// marked DataMember. Every property here carries that mark, and a new property added without
    /// it would drop out of the wire contract. An instance built without setting anything holds the
    /// C# defaults: null strings, 0 for decimals and Stamp, DateTime.MinValue for DateTime, and
    /// null for DateTime?.
    /// </summary>
    [DataContract]
    public class AcCusRefundNoteM
    {
        /// <summary>
        /// This is the OrmLite primary key. It is a string with no auto-increment attribute, so no
        /// value is generated for it and it stays null until the caller assigns the refund note
        /// number. In every ApiMember on this class, IsRequired and DataType are metadata only and
        /// do not validate the value or limit its length.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Refund Note Number")]
        [PrimaryKey]
        [DataMember]
        public string AcCusRefundNoteMID { get; set; }

        /// <summary>
        /// The ID fields in this block are plain strings with no reference attribute. Nothing in
        /// this class ties them to customer, location, term or salesman records, or checks that
        /// they are filled.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Customer ID")]
        [DataMember]
        public string AcCustomerID { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Location ID")]
        [DataMember]
        public string AcLocationID { get; set; }

        /// <summary>
        /// The description gives DATE while CreateDate gives DATETIME, but both are C# DateTime.
        /// Any time-of-day part set here is carried in memory, and an unset value is
        /// DateTime.MinValue rather than null.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "DATE", Description = "Refund Note Date")]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Term ID")]
        [DataMember]
        public string AcTermID { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Salesman ID")]
        [DataMember]
        public string AcSalesmanID { get; set; }

        /// <summary>
        /// These header totals are described as sums over the detail lines, but the class holds no
        /// detail collection and adds nothing up. The caller must set them from the lines it has.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemGrossTotal")]
        [DataMember]
        public decimal DocumentItemGrossTotal { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemDiscountAmount")]
        [DataMember]
        public decimal DocumentItemDiscountTotal { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemTotalPrice")]
        [DataMember]
        public decimal DocumentItemTotalPrice { get; set; }

        /// <summary>
        /// This field is optional and described as left blank. It is null unless a value is
        /// assigned, since the property has no initializer.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "Document Discount Type. Leave it blank")]
        [DataMember]
        public string DocumentDiscountType { get; set; }

        /// <summary>
        /// The description fixes this at 0, which is also the decimal default, so an unassigned
        /// property already holds the value the description asks for.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Document Discount Amount. Always 0")]
        [DataMember]
        public decimal DocumentDiscountAmount { get; set; }

        /// <summary>
        /// The description matches DocumentItemTotalPrice. With the document discount held at 0, a
        /// refund whose lines total 250.00 carries 250.00 in both fields. The caller must keep the
        /// two equal, because neither property reads the other.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemTotalPrice")]
        [DataMember]
        public decimal DocumentNetAmount { get; set; }

        /// <summary>
        /// This is the rounding adjustment applied to reach DocumentFinalAmount and belongs with
        /// the IsRoundCent flag. This class does not apply the adjustment, check it, or zero it
        /// when rounding is off.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Round Cent Adjustment Amount")]
        [DataMember]
        public decimal DocumentCentBalance { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Invoice Amount. Amount After Minus Round Cent")]
        [DataMember]
        public decimal DocumentFinalAmount { get; set; }

        /// <summary>
        /// The description names MYR as the default, but the property has no initializer, so the ID
        /// stays null until the caller sets it.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Currency ID. Default to MYR")]
        [DataMember]
        public string AcCurrencyID { get; set; }

        /// <summary>
        /// This rate is documented with six decimal places, against two for the amount fields. With
        /// no initializer, an instance that never sets it carries 0, so the default of 1 named in
        /// the description has to be applied by whoever fills the object.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,6)", Description = "Currency Rate. Default to 1")]
        [DataMember]
        public decimal CurrencyRate { get; set; }

        /// <summary>
        /// This begins the local-currency counterparts of the document totals. No property here
        /// multiplies or divides by CurrencyRate, so the caller must convert and set each local
        /// figure separately from its document-currency twin.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemTotalPrice")]
        [DataMember]
        public decimal DocumentLocalItemTotalPrice { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Document Discount Amount. Always 0")]
        [DataMember]
        public decimal DocumentLocalDiscountAmount { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemTotalPrice")]
        [DataMember]
        public decimal DocumentLocalNetAmount { get; set; }

        /// <summary>
        /// This is the local-currency twin of DocumentCentBalance. Like the rest of the local set,
        /// it is not derived from the document-currency value.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Round Cent Adjustment Amount.")]
        [DataMember]
        public decimal DocumentLocalCentBalance { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Invoice Amount. Amount After Minus Round Cent")]
        [DataMember]
        public decimal DocumentLocalFinalAmount { get; set; }

        /// <summary>
        /// This is the number of the customer invoice the refund is raised against. It is required
        /// in the metadata, yet it is an unchecked string like the other IDs.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Customer Invoice Number")]
        [DataMember]
        public string AcCusInvoiceMID { get; set; }

        /// <summary>
        /// The reason is the only required free-text field in this group. The remark and reference
        /// fields that follow are optional and stay null when not given.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(100)", Description = "Reason")]
        [DataMember]
        public string DocumentReason { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(50)", Description = "Reference Number")]
        [DataMember]
        public string RefDocumentNo { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(100)", Description = "Document Remark")]
        [DataMember]
        public string DocumentRemark { get; set; }

        /// <summary>
        /// These four extra remarks share one shape, optional text documented at 100 characters.
        /// Nothing distinguishes them beyond their names.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(100)", Description = "Extra Remark 1")]
        [DataMember]
        public string ExtraRemark1 { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(100)", Description = "Extra Remark 2")]
        [DataMember]
        public string ExtraRemark2 { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(100)", Description = "Extra Remark 3")]
        [DataMember]
        public string ExtraRemark3 { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(100)", Description = "Extra Remark 4")]
        [DataMember]
        public string ExtraRemark4 { get; set; }

        /// <summary>
        /// The note is documented as NVARCHAR(MAX) and "leave it blank", so callers normally leave
        /// it null.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(MAX)", Description = "Document Note. Leave it blank")]
        [DataMember]
        public string DocumentNote { get; set; }

        /// <summary>
        /// This Y/N flag is held as a string, not a bool. Its description says it is always N, but
        /// an unassigned instance holds null, not "N", so the caller must set it.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "Is Cancel. (Y/N). Always N")]
        [DataMember]
        public string IsCancel { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(100)", Description = "Your Reference")]
        [DataMember]
        public string DocumentYourReference { get; set; }

        /// <summary>
        /// These ship-to fields are free text for the printed document. They are separate from the
        /// EInvoiceShippingRecipient fields further down, and nothing copies values between the two
        /// groups.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(100)", Description = "Ship To: Remark")]
        [DataMember]
        public string ShipToRemark { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "Ship To: Ship Via")]
        [DataMember]
        public string ShipToShipVia { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(MAX)", Description = "Ship To: Address 1")]
        [DataMember]
        public string ShipToAddress1 { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(100)", Description = "Ship To: Address 2")]
        [DataMember]
        public string ShipToAddress2 { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(100)", Description = "Ship To: Address 3")]
        [DataMember]
        public string ShipToAddress3 { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(100)", Description = "Ship To: Address 4")]
        [DataMember]
        public string ShipToAddress4 { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(100)", Description = "Ship To: Phone 1")]
        [DataMember]
        public string ShipToPhone1 { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(100)", Description = "Ship To: Phone 2")]
        [DataMember]
        public string ShipToPhone2 { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(100)", Description = "Ship To: Fax")]
        [DataMember]
        public string ShipToFax { get; set; }
 
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(100)", Description = "Ship To: Contact 1")]
        [DataMember]
        public string ShipToContact1 { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(100)", Description = "Ship To: Contact 2")]
        [DataMember]
        public string ShipToContact2 { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(100)", Description = "Ship To: Attention")]
        [DataMember]
        public string ShipToAttention { get; set; }

        /// <summary>
        /// The audit fields are ordinary setters. This class never stamps the creating or editing
        /// user or time on its own, so an unset CreateDate or EditDate is DateTime.MinValue.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Create By")]
        [DataMember]
        public string CreateBy { get; set; }

        [ApiMember(IsRequired = true, DataType = "DATETIME", Description = "Create Date")]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Edit By")]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(IsRequired = true, DataType = "DATETIME", Description = "Edit Date")]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// The description says this is always 0, which is the int default. An instance that never
        /// touches Stamp already meets it.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "INT", Description = "Record Stamp. Always 0")]
        [DataMember]
        public int Stamp { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Country ID")]
        [DataMember]
        public string AcCountryID { get; set; }

        /// <summary>
        /// The company and country IDs are plain required strings, set by the caller like the other
        /// header IDs.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Company ID")]
        [DataMember]
        public string AcCompanyID { get; set; }

        /// <summary>
        /// This GST switch is a Y/N string. The GST amount fields below are described as always 0,
        /// and nothing here ties their values to this flag.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "Is Enabled GST? (Y/N)")]
        [DataMember]
        public string IsEnableGST { get; set; }

        /// <summary>
        /// Each with-GST and without-GST pair carries the same description as its plain total.
        /// These are separate decimals, so all of them must be set; leaving one out leaves it at 0
        /// rather than copying its twin.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemGrossTotal")]
        [DataMember]
        public decimal DocumentItemGrossTotalWithGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemGrossTotal")]
        [DataMember]
        public decimal DocumentItemGrossTotalWithoutGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemDiscountAmount")]
        [DataMember]
        public decimal DocumentItemDiscountAmountWithGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemDiscountAmount")]
        [DataMember]
        public decimal DocumentItemDiscountAmountWithoutGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemTotalPrice")]
        [DataMember]
        public decimal DocumentItemTotalPriceWithGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemTotalPrice")]
        [DataMember]
        public decimal DocumentItemTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// Both GST amounts are described as always 0, matching the decimal default when they are
        /// not assigned.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "GST Amount. Always 0")]
        [DataMember]
        public decimal DocumentItemGSTAmount { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "GST Amount. Always 0")]
        [DataMember]
        public decimal DocumentItemLocalGSTAmount { get; set; }

        /// <summary>
        /// These are the local-currency versions of the gross and discount totals, split the same
        /// way into with-GST and without-GST figures. Like the other local fields, they are set by
        /// the caller and not computed from CurrencyRate.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemGrossTotal")]
        [DataMember]
        public decimal DocumentLocalItemGrossTotal { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemGrossTotal")]
        [DataMember]
        public decimal DocumentLocalItemGrossTotalWithGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemGrossTotal")]
        [DataMember]
        public decimal DocumentLocalItemGrossTotalWithoutGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemDiscountAmount")]
        [DataMember]
        public decimal DocumentLocalItemDiscountTotalWithGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemDiscountAmount")]
        [DataMember]
        public decimal DocumentLocalItemDiscountTotalWithoutGST { get; set; }

        /// <summary>
        /// The ledger account codes and their department and job IDs are strings, so codes such as
        /// the documented examples are kept exactly as typed, including any leading zeros.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Trade Debtor Account Number. Eg: 31000")]
        [DataMember]
        public string AccountNoTrade { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Account Department ID. Eg: COM")]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Account Job ID. Eg: NA")]
        [DataMember]
        public string AcAccountJobID { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Account Number for Discount. Eg: 52000")]
        [DataMember]
        public string AccountNoDiscount { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Account Number for Tax. Eg: 41010")]
        [DataMember]
        public string AccountNoTax { get; set; }

        /// <summary>
        /// This Y/N flag goes with DocumentCentBalance and DocumentLocalCentBalance. The class
        /// itself does not use the flag to decide whether those balances may be non-zero.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "Is Rounding Adjustment Active?. (Y/N)")]
        [DataMember]
        public string IsRoundCent { get; set; }

        /// <summary>
        /// The export declaration number is optional and documented at 30 characters.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(30)", Description = "Export Declaration Number for Custom")]
        [DataMember]
        public string ExportDeclarationNumber { get; set; }

        /// <summary>
        /// The service tax and sales tax switches are separate Y/N strings. Each must be set on its
        /// own, and they default to null rather than "N".
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "Is Enabled Service Tax? (Y/N)")]
        [DataMember]
        public string IsEnableSVT { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "Is Enabled Sales Tax? (Y/N)")]
        [DataMember]
        public string IsEnableSLT { get; set; }

        /// <summary>
        /// The SST exemption certificate number is optional. It is stored without any link to the
        /// IsEnableSVT or IsEnableSLT flags.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(30)", Description = "SST Exemption Certificate Number.")]
        [DataMember]
        public string SSTExemptionCertNumber { get; set; }

        /// <summary>
        /// This Y/N switch heads the e-invoice block. The fields that follow are populated
        /// independently of it, since the class does not clear or require them based on the flag.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "Is Enable E-Invoice MYS")]
        [DataMember]
        public string IsEnableEInvoiceMYS { get; set; }

        /// <summary>
        /// The document flow ID is documented as required, while the status and overall status IDs
        /// after it are optional.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(100)", Description = "AC E-Invoice Document Flow ID")]
        [DataMember]
        public string AcEInvoiceDocumentFlowID { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "AC E-Invoice Document Status ID")]
        [DataMember]
        public string AcEInvoiceDocumentStatusID { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "AC E-Invoice Document Overall Status ID")]
        [DataMember]
        public string AcEInvoiceDocumentOverallStatusID { get; set; }

        /// <summary>
        /// The consolidated submission dates are nullable, so null means not set. An unset required
        /// DateTime elsewhere in the class shows DateTime.MinValue instead.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "DATETIME", Description = "Consolidated E-Invoice Eligible Submit Date From")]
        [DataMember]
        public DateTime? ConsolidatedEInvoiceEligibleSubmitDateFrom { get; set; }

        [ApiMember(IsRequired = false, DataType = "DATETIME", Description = "Consolidated E-Invoice Eligible Submit Date To")]
        [DataMember]
        public DateTime? ConsolidatedEInvoiceEligibleSubmitDateTo { get; set; }

        [ApiMember(IsRequired = false, DataType = "DATETIME", Description = "Consolidated E-Invoice Scheduled Submit Date")]
        [DataMember]
        public DateTime? ConsolidatedEInvoiceScheduledSubmitDate { get; set; }

        /// <summary>
        /// This Y/N flag marks a consolidated e-invoice. The consolidated document number and the
        /// consolidated dates are separate optional fields, and nothing here links them to the
        /// flag.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "Is Consolidated E-Invoice")]
        [DataMember]
        public string IsConsolidatedEInvoice { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(50)", Description = "E-Invoice Document Number Consolidated")]
        [DataMember]
        public string EInvoiceDocumentNumber_Consolidated { get; set; }

        /// <summary>
        /// The supplier's registered name starts the supplier identity fields. The buyer's
        /// registered name sits beside it, ahead of the rest of the buyer fields.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(300)", Description = "E-Invoice Registration Name Supplier")]
        [DataMember]
        public string EInvoiceRegName_Supplier { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(300)", Description = "E-Invoice Registration Name Buyer")]
        [DataMember]
        public string EInvoiceRegName_Buyer { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Registration TIN Supplier")]
        [DataMember]
        public string EInvoiceRegTIN_Supplier { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Registration Number Supplier")]
        [DataMember]
        public string EInvoiceRegNumber_Supplier { get; set; }

        /// <summary>
        /// The "is Malaysian" flag is a required Y/N string. The registration type after it is a
        /// free string with no fixed set of values in this class.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "E-Invoice Supplier Is Malaysian")]
        [DataMember]
        public string EInvoiceSupplierIsMalaysian { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "E-Invoice Supplier Registration Type")]
        [DataMember]
        public string EInvoiceSupplierRegType { get; set; }

        /// <summary>
        /// One field is kept for each registration kind (NRIC, passport, BRN, army). Changing the
        /// type does not clear the others, and nothing here chooses one or copies it into
        /// EInvoiceRegNumber_Supplier.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Supplier Registration Number NRIC")]
        [DataMember]
        public string EInvoiceSupplierRegNumber_NRIC { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Supplier Registration Number PASSPORT")]
        [DataMember]
        public string EInvoiceSupplierRegNumber_PASSPORT { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Supplier Registration Number BRN")]
        [DataMember]
        public string EInvoiceSupplierRegNumber_BRN { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Supplier Registration Number ARMY")]
        [DataMember]
        public string EInvoiceSupplierRegNumber_ARMY { get; set; }

        /// <summary>
        /// The SST and tourism tax registration numbers are optional strings, independent of the
        /// SST flags on the header.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Registration SST Number Supplier")]
        [DataMember]
        public string EInvoiceRegSSTNumber_Supplier { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Registration Tourism Tax Reg Number Supplier")]
        [DataMember]
        public string EInvoiceRegTourismTaxRegNumber_Supplier { get; set; }

        /// <summary>
        /// The email is documented at 320 characters. The class does not check its format.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(320)", Description = "E-Invoice Registration Email Supplier")]
        [DataMember]
        public string EInvoiceRegEmail_Supplier { get; set; }

        /// <summary>
        /// The MSIC ID is documented at 5 characters. It and the business activity description
        /// after it have no buyer counterpart in this class.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(5)", Description = "AC E-Invoice Supplier MSIC ID Supplier")]
        [DataMember]
        public string AcEInvoiceSupplierMSICID_Supplier { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(300)", Description = "E-Invoice Registration Business Activity Description Supplier")]
        [DataMember]
        public string EInvoiceRegBusinessActivityDescription_Supplier { get; set; }

        /// <summary>
        /// The buyer block mirrors the supplier fields: TIN, registration number, nationality flag,
        /// type, one number per registration kind, SST number and email. It has no tourism tax,
        /// MSIC or business activity fields.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Registration TIN Buyer")]
        [DataMember]
        public string EInvoiceRegTIN_Buyer { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Registration Number Buyer")]
        [DataMember]
        public string EInvoiceRegNumber_Buyer { get; set; }

        /// <summary>
        /// Like the supplier's flag, this is a required Y/N string that is null until assigned.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "E-Invoice Buyer Is Malaysian")]
        [DataMember]
        public string EInvoiceBuyerIsMalaysian { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "E-Invoice Buyer Registration Type")]
        [DataMember]
        public string EInvoiceBuyerRegType { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Buyer Registration Number NRIC")]
        [DataMember]
        public string EInvoiceBuyerRegNumber_NRIC { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Buyer Registration Number PASSPORT")]
        [DataMember]
        public string EInvoiceBuyerRegNumber_PASSPORT { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Buyer Registration Number BRN")]
        [DataMember]
        public string EInvoiceBuyerRegNumber_BRN { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Buyer Registration Number ARMY")]
        [DataMember]
        public string EInvoiceBuyerRegNumber_ARMY { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Registration SST Number Buyer")]
        [DataMember]
        public string EInvoiceRegSSTNumber_Buyer { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(320)", Description = "E-Invoice Registration Email Buyer")]
        [DataMember]
        public string EInvoiceRegEmail_Buyer { get; set; }

        /// <summary>
        /// Supplier address lines are numbered from 0. Each address set has three lines plus postal
        /// zone, city, and state and country IDs, and the buyer set that follows uses the same
        /// layout.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(150)", Description = "E-Invoice Address Line 0 Supplier")]
        [DataMember]
        public string EInvoiceAddressLine0_Supplier { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(150)", Description = "E-Invoice Address Line 1 Supplier")]
        [DataMember]
        public string EInvoiceAddressLine1_Supplier { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(150)", Description = "E-Invoice Address Line 2 Supplier")]
        [DataMember]
        public string EInvoiceAddressLine2_Supplier { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(50)", Description = "E-Invoice Address Postal Zone Supplier")]
        [DataMember]
        public string EInvoiceAddressPostalZone_Supplier { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(50)", Description = "E-Invoice Address City Name Supplier")]
        [DataMember]
        public string EInvoiceAddressCityName_Supplier { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "AC E-Invoice Address State ID Supplier")]
        [DataMember]
        public string AcEInvoiceAddressStateID_Supplier { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "AC E-Invoice Address Country ID Supplier")]
        [DataMember]
        public string AcEInvoiceAddressCountryID_Supplier { get; set; }

        /// <summary>
        /// The buyer address is kept apart from the ShipTo fields and from the shipping recipient
        /// address, with no copying between them.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(150)", Description = "E-Invoice Address Line 0 Buyer")]
        [DataMember]
        public string EInvoiceAddressLine0_Buyer { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(150)", Description = "E-Invoice Address Line 1 Buyer")]
        [DataMember]
        public string EInvoiceAddressLine1_Buyer { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(150)", Description = "E-Invoice Address Line 2 Buyer")]
        [DataMember]
        public string EInvoiceAddressLine2_Buyer { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(50)", Description = "E-Invoice Address Postal Zone Buyer")]
        [DataMember]
        public string EInvoiceAddressPostalZone_Buyer { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(50)", Description = "E-Invoice Address City Name Buyer")]
        [DataMember]
        public string EInvoiceAddressCityName_Buyer { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "AC E-Invoice Address State ID Buyer")]
        [DataMember]
        public string AcEInvoiceAddressStateID_Buyer { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "AC E-Invoice Address Country ID Buyer")]
        [DataMember]
        public string AcEInvoiceAddressCountryID_Buyer { get; set; }

        /// <summary>
        /// The supplier and buyer contact numbers sit apart from their address blocks and are
        /// documented at 20 characters each.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "E-Invoice Registration Contact Number Supplier")]
        [DataMember]
        public string EInvoiceRegContactNumber_Supplier { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "E-Invoice Registration Contact Number Buyer")]
        [DataMember]
        public string EInvoiceRegContactNumber_Buyer { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "E-Invoice Version")]
        [DataMember]
        public string EInvoiceVersion { get; set; }

        /// <summary>
        /// The e-invoice document type and number are optional and separate from
        /// AcCusRefundNoteMID, so the e-invoice number need not match the refund note number.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "AC E-Invoice Document Type ID")]
        [DataMember]
        public string AcEInvoiceDocumentTypeID { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(50)", Description = "E-Invoice Document Number")]
        [DataMember]
        public string EInvoiceDocumentNumber { get; set; }

        /// <summary>
        /// The UUID is stored as a string, not a Guid. Whatever text the caller supplies is kept
        /// as-is, up to the documented 40 characters.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Validation UUID Original")]
        [DataMember]
        public string EInvoiceValidationUUID_Original { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(300)", Description = "E-Invoice Cancel Reason")]
        [DataMember]
        public string EInvoiceCancelReason { get; set; }

        /// <summary>
        /// Both e-invoice date fields are optional in the metadata but use non-nullable DateTime.
        /// When they are not set they hold DateTime.MinValue, unlike the DateTime? fields.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "DATETIME", Description = "E-Invoice Date")]
        [DataMember]
        public DateTime EInvoiceDate { get; set; }

        [ApiMember(IsRequired = false, DataType = "DATETIME", Description = "E-Invoice DateTime")]
        [DataMember]
        public DateTime EInvoiceDateTime { get; set; }

        /// <summary>
        /// The signature is held as a string, with no length limit in the C# type.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(-1)", Description = "E-Invoice Issuer Digital Signature")]
        [DataMember]
        public string EInvoiceIssuerDigitalSignature { get; set; }

        /// <summary>
        /// The e-invoice currency ID is kept apart from AcCurrencyID and is documented at 5
        /// characters.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(5)", Description = "AC E-Invoice Currency ID")]
        [DataMember]
        public string AcEInvoiceCurrencyID { get; set; }

        /// <summary>
        /// This required rate is documented with six decimals, like CurrencyRate. It also has no
        /// initializer, so it is 0 until set.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 6)", Description = "E-Invoice Currency Rate")]
        [DataMember]
        public decimal EInvoiceCurrencyRate { get; set; }

        /// <summary>
        /// The billing frequency is an optional ID, and the period start and end dates are
        /// nullable. Nothing in this class checks that the start date comes before the end date.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "AC E-Invoice Billing Frequency ID")]
        [DataMember]
        public string AcEInvoiceBillingFrequencyID { get; set; }

        [ApiMember(IsRequired = false, DataType = "DATETIME", Description = "E-Invoice Billing Period Start Date")]
        [DataMember]
        public DateTime? EInvoiceBillingPeriodStartDate { get; set; }

        [ApiMember(IsRequired = false, DataType = "DATETIME", Description = "E-Invoice Billing Period End Date")]
        [DataMember]
        public DateTime? EInvoiceBillingPeriodEndDate { get; set; }

        /// <summary>
        /// These fields summarize tax for a single document-level tax type. The required amounts
        /// default to 0, and the exemption details are optional text.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "E-Invoice Item Tax Type ID Document")]
        [DataMember]
        public string AcEInvoiceItemTaxTypeID_Document { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Document Tax Amount Per Tax Type")]
        [DataMember]
        public decimal EInvoiceDocumentTaxAmountPerTaxType { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Document Total Taxable Amount Per Tax Type")]
        [DataMember]
        public decimal EInvoiceDocumentTotalTaxableAmountPerTaxType { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(300)", Description = "E-Invoice Document Tax Exemption Details")]
        [DataMember]
        public string EInvoiceDocumentTaxExemptionDetails { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Document Amount Exempted From Tax")]
        [DataMember]
        public decimal EInvoiceDocumentAmountExemptedFromTax { get; set; }

        /// <summary>
        /// The e-invoice totals form a set separate from the Document* amounts. No property keeps
        /// the two sets in step, so each e-invoice total has to be filled explicitly; otherwise it
        /// reads 0.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Total Excluding Tax")]
        [DataMember]
        public decimal EInvoiceTotalExcludingTax { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Total Including Tax")]
        [DataMember]
        public decimal EInvoiceTotalIncludingTax { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Total Net Amount")]
        [DataMember]
        public decimal EInvoiceTotalNetAmount { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Total Discount Value")]
        [DataMember]
        public decimal EInvoiceTotalDiscountValue { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Total Fee Charge Amount")]
        [DataMember]
        public decimal EInvoiceTotalFeeChargeAmount { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Total Tax Amount")]
        [DataMember]
        public decimal EInvoiceTotalTaxAmount { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Total Payable Amount")]
        [DataMember]
        public decimal EInvoiceTotalPayableAmount { get; set; }

        /// <summary>
        /// The e-invoice rounding amount is independent of DocumentCentBalance and is not copied
        /// from it.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Rounding Amount")]
        [DataMember]
        public decimal EInvoiceRoundingAmount { get; set; }

        /// <summary>
        /// The payment mode, bank account and payment terms are optional strings that stay null
        /// when no payment details are given.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "AC E-Invoice Payment Mode ID")]
        [DataMember]
        public string AcEInvoicePaymentModeID { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(150)", Description = "E-Invoice Supplier Bank Account Number")]
        [DataMember]
        public string EInvoiceSupplierBankAccountNumber { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(300)", Description = "E-Invoice Payment Terms")]
        [DataMember]
        public string EInvoicePaymentTerms { get; set; }

        /// <summary>
        /// The prepayment amount is required and defaults to 0, while its date, time and reference
        /// are optional and default to null.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Pre Payment Amount")]
        [DataMember]
        public decimal EInvoicePrePaymentAmount { get; set; }

        [ApiMember(IsRequired = false, DataType = "DATETIME", Description = "E-Invoice Pre Payment Date")]
        [DataMember]
        public DateTime? EInvoicePrePaymentDate { get; set; }

        [ApiMember(IsRequired = false, DataType = "DATETIME", Description = "E-Invoice Pre Payment DateTime")]
        [DataMember]
        public DateTime? EInvoicePrePaymentDateTime { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(150)", Description = "E-Invoice Pre Payment Reference Number")]
        [DataMember]
        public string EInvoicePrePaymentReferenceNumber { get; set; }

        /// <summary>
        /// The bill reference number is optional text documented at 150 characters.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(150)", Description = "E-Invoice Bill Reference Number")]
        [DataMember]
        public string EInvoiceBillReferenceNumber { get; set; }

        /// <summary>
        /// These two Y/N strings describe the shipping recipient. Setting them does not fill or
        /// clear the shipping recipient fields that follow.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "E-Invoice Is Shipping Recipient Applicable")]
        [DataMember]
        public string EInvoiceIsShippingRecipientApplicable { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "E-Invoice Is Billing Same As Shipping")]
        [DataMember]
        public string EInvoiceIsBillingSameAsShipping { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(300)", Description = "E-Invoice Shipping Recipient Name")]
        [DataMember]
        public string EInvoiceShippingRecipientName { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(150)", Description = "E-Invoice Shipping Recipient Address Line 0")]
        [DataMember]
        public string EInvoiceShippingRecipientAddressLine0 { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(150)", Description = "E-Invoice Shipping Recipient Address Line 1")]
        [DataMember]
        public string EInvoiceShippingRecipientAddressLine1 { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(150)", Description = "E-Invoice Shipping Recipient Address Line 2")]
        [DataMember]
        public string EInvoiceShippingRecipientAddressLine2 { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(50)", Description = "E-Invoice Shipping Recipient Address Postal Zone")]
        [DataMember]
        public string EInvoiceShippingRecipientAddressPostalZone { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(50)", Description = "E-Invoice Shipping Recipient Address City Name")]
        [DataMember]
        public string EInvoiceShippingRecipientAddressCityName { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "AC E-Invoice Address State ID Shipping Recipient")]
        [DataMember]
        public string AcEInvoiceAddressStateID_ShippingRecipient { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "AC E-Invoice Address Country ID Shipping Recipient")]
        [DataMember]
        public string AcEInvoiceAddressCountryID_ShippingRecipient { get; set; }

        /// <summary>
        /// The shipping recipient identity mirrors the buyer's, with a TIN, a general registration
        /// number, a required nationality flag, a type, and one number per registration kind.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Shipping Recipient TIN")]
        [DataMember]
        public string EInvoiceShippingRecipientTIN { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Shipping Recipient Reg Number")]
        [DataMember]
        public string EInvoiceShippingRecipientRegNumber { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "E-Invoice Shipping Recipient Is Malaysian")]
        [DataMember]
        public string EInvoiceShippingRecipientIsMalaysian { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "E-Invoice Shipping Recipient Reg Type")]
        [DataMember]
        public string EInvoiceShippingRecipientRegType { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Shipping Recipient Reg Number NRIC")]
        [DataMember]
        public string EInvoiceShippingRecipientRegNumber_NRIC { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Shipping Recipient Reg Number PASSPORT")]
        [DataMember]
        public string EInvoiceShippingRecipientRegNumber_PASSPORT { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Shipping Recipient Reg Number BRN")]
        [DataMember]
        public string EInvoiceShippingRecipientRegNumber_BRN { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Shipping Recipient Reg Number ARMY")]
        [DataMember]
        public string EInvoiceShippingRecipientRegNumber_ARMY { get; set; }

        /// <summary>
        /// The customs and trade fields are optional strings with differing documented widths, for
        /// example 12 characters for the customs form reference and 3 for incoterms.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(12)", Description = "E-Invoice Customs Form Reference Number")]
        [DataMember]
        public string EInvoiceCustomsFormReferenceNumber { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(3)", Description = "E-Invoice Incoterms")]
        [DataMember]
        public string EInvoiceIncoterms { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(300)", Description = "E-Invoice Free Trade Agreement")]
        [DataMember]
        public string EInvoiceFreeTradeAgreement { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(300)", Description = "E-Invoice Authorisation Number For Certified Exporter")]
        [DataMember]
        public string EInvoiceAuthorisationNumberForCertifiedExporter { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(300)", Description = "E-Invoice Customs Form No2 Reference Number")]
        [DataMember]
        public string EInvoiceCustomsFormNo2ReferenceNumber { get; set; }

        /// <summary>
        /// The additional discount and fee amounts are required decimals that read 0 when not set.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Additional Discount Amount")]
        [DataMember]
        public decimal EInvoiceAdditionalDiscountAmount { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Additional Fee Amount")]
        [DataMember]
        public decimal EInvoiceAdditionalFeeAmount { get; set; }

        /// <summary>
        /// This Y/N switch goes with the other-charges amount and reason. Nothing here zeroes the
        /// amount when the switch is off.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "E-Invoice Other Charges Is Enabled")]
        [DataMember]
        public string EInvoiceOtherChargesIsEnabled { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Other Charges Amount")]
        [DataMember]
        public decimal EInvoiceOtherChargesAmount { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(300)", Description = "E-Invoice Other Charges Reason")]
        [DataMember]
        public string EInvoiceOtherChargesReason { get; set; }

        /// <summary>
        /// "Read-Only" appears only in the descriptions. These properties have ordinary public
        /// setters, so any restriction on assigning them must come from code outside this class.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "E-Invoice Match Document Type (Read-Only)")]
        [DataMember]
        public string EInvoiceMatchType { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "E-Invoice Match Document Number (Read-Only)")]
        [DataMember]
        public string EInvoiceMatchDocumentNo { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "E-Invoice Match Document Reference Number (Read-Only)")]
        [DataMember]
        public string EInvoiceMatchReferenceNumber { get; set; }

        /// <summary>
        /// The payment amounts are optional in the metadata but are non-nullable decimals. An
        /// amount that was never provided reads 0, the same as an explicit zero payment.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NUMERIC(18,2)", Description = "Payment Amount")]
        [DataMember]
        public decimal DocumentPaymentAmount { get; set; }

        /// <summary>
        /// The description calls this the local payment amount. It is an independent decimal, not
        /// computed from DocumentPaymentAmount or either currency rate.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NUMERIC(18,2)", Description = "Payment Amount (Local)")]
        [DataMember]
        public decimal DocumentPaymentCurrencyAmount { get; set; }
    }
}
