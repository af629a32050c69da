/*
 * Holds the header of a customer invoice as a plain data carrier. Every member is an auto-property
 * with no logic, so nothing here calculates totals, converts currency or checks values.
 * [DataContract] with [DataMember] puts each property into the serialized message, [PrimaryKey]
 * tells ServiceStack OrmLite which column keys the row, and each [ApiMember] supplies the
 * description, SQL type and required flag shown in service metadata. The properties are grouped
 * into identity and parties, document and local totals, remarks and ship-to text, audit fields,
 * and blocks for GST, service tax, sales tax and Malaysian e-invoice data. Whatever fills the
 * object must keep related totals consistent with each other and with the detail lines they
 * summarize.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types.CustomerInvoice
{
    //Header
    [DataContract]
    public class AcCusInvoiceM
    {
        /// <summary>
        /// [PrimaryKey] makes this string the OrmLite key, so each invoice needs a distinct value.
        /// Being a string, it is not generated by the attribute, and the caller must assign it
        /// before insert. The NVARCHAR(20) width is metadata only: a longer string is not cut here,
        /// and the database column decides what happens to it. With no Name set on the DataContract
        /// or DataMember attributes, property names are the wire names, so renaming any property
        /// here changes the serialized contract.
        /// </summary>
        [ApiMember(Description = "Invoice Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcCusInvoiceMID { get; set; }

        /// <summary>
        /// Customer, location, term and salesman are held only as ID strings, not as linked
        /// objects, so reading this header gives no customer details without a separate lookup.
        /// IsRequired = true documents the field in API metadata, but no code in this class rejects
        /// null, so an unset ID stays null until something else checks it.
        /// </summary>
        [ApiMember(Description = "Customer ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCustomerID { get; set; }

        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }

        /// <summary>
        /// Described as DATE but typed as DateTime, so any time part a caller sets travels with the
        /// object. Because the property is not nullable, an unset value is DateTime.MinValue rather
        /// than null, and readers cannot use null to detect a missing date.
        /// </summary>
        [ApiMember(Description = "Invoice Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        [ApiMember(Description = "Term ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcTermID { get; set; }

        [ApiMember(Description = "Salesman ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcSalesmanID { get; set; }

        /// <summary>
        /// The three DocumentItem totals are described as sums over the detail lines' gross,
        /// discount and total-price fields. This class stores them as given and never adds them up,
        /// so any change to a detail line needs these recomputed by the caller. For example, two
        /// lines with gross 50.00 and 30.00 would be expected here as 80.00.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemGrossTotal { get; set; }

        /// <summary>
        /// This is the sum of line-level discounts. It is kept apart from DocumentDiscountAmount
        /// below, which is a document-level discount described as always 0.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemDiscountTotal { get; set; }

        /// <summary>
        /// DocumentNetAmount carries the same description as this total. While the document
        /// discount stays at 0, the two are expected to match, but nothing here copies one into the
        /// other.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemTotalPrice { get; set; }

        /// <summary>
        /// DocumentDiscountType and DocumentDiscountAmount form the document-level discount. The
        /// descriptions ask for a blank type and a 0 amount, and because decimal defaults to 0, an
        /// unset amount already meets that.
        /// </summary>
        [ApiMember(Description = "Document Discount Type. Leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string DocumentDiscountType { get; set; }

        [ApiMember(Description = "Document Discount Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentDiscountAmount { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentNetAmount { get; set; }

        /// <summary>
        /// This holds the round-cent adjustment. IsRoundCent further down is described as saying
        /// whether rounding adjustment is active, and this class does not tie the two together.
        /// </summary>
        [ApiMember(Description = "Round Cent Adjustment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentCentBalance { get; set; }

        /// <summary>
        /// Described as the amount after the round-cent balance is taken off. For example, a net of
        /// 10.03 with a cent balance of 0.03 would give 10.00. The value is stored, not computed,
        /// so the filler keeps net, balance and final in step.
        /// </summary>
        [ApiMember(Description = "Invoice Amount. Amount After Minus Round Cent", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentFinalAmount { get; set; }

        /// <summary>
        /// Described as defaulting to MYR and 1, but no initializer sets either value, so a new
        /// instance starts with a null currency and a rate of 0. Callers must assign both.
        /// </summary>
        [ApiMember(Description = "Currency ID. Default to MYR", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCurrencyID { get; set; }

        /// <summary>
        /// Its described scale is six decimals, unlike the two used by the amount fields, so rates
        /// such as 4.123456 fit the column while amounts do not carry that many places.
        /// </summary>
        [ApiMember(Description = "Currency Rate. Default to 1", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal CurrencyRate { get; set; }

        /// <summary>
        /// The DocumentLocal fields pair with the document totals above under matching
        /// descriptions. No property here multiplies by CurrencyRate, so the code that fills the
        /// object keeps each pair consistent. With a rate of 1, each local value would equal its
        /// partner.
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
        public decimal DocumentLocalCentBalance { get; set; }

        [ApiMember(Description = "Invoice Amount. Amount After Minus Round Cent", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalFinalAmount { get; set; }

        /// <summary>
        /// The reference and remark fields are optional free text. This class allows both null and
        /// empty, and does not enforce the NVARCHAR widths in C#.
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

        /// <summary>
        /// DocumentNote is the only remark-like field described as NVARCHAR(MAX) and is meant to be
        /// left blank. A null here serializes as an absent or null member rather than as an empty
        /// string.
        /// </summary>
        [ApiMember(Description = "Document Note. Leave it blank", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public string DocumentNote { get; set; }

        /// <summary>
        /// Flags such as IsCancel are strings, not bool, so any string is accepted here, including
        /// lowercase or null. Readers that compare against "Y" or "N" must decide how to treat
        /// other values. The description fixes this one at N.
        /// </summary>
        [ApiMember(Description = "Is Cancel. (Y/N). Always N", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsCancel { get; set; }

        [ApiMember(Description = "Your Reference", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string DocumentYourReference { get; set; }

        /// <summary>
        /// The ShipTo fields are a free-text delivery block stored flat on the header. They are
        /// separate from the structured e-invoice shipping-recipient fields further down, and
        /// nothing here copies one set into the other.
        /// </summary>
        [ApiMember(Description = "Ship To: Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ShipToRemark { get; set; }

        [ApiMember(Description = "Ship To: Ship Via", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string ShipToShipVia { get; set; }

        /// <summary>
        /// Address 1 is described as NVARCHAR(MAX), while Address 2 to 4 are NVARCHAR(100). Long
        /// text therefore fits only in the first of them once stored.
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

        [ApiMember(Description = "Ship To: Phone 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ShipToPhone2 { get; set; }

        [ApiMember(Description = "Ship To: Fax", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ShipToFax { get; set; }

        [ApiMember(Description = "Ship To: Contact 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ShipToContact1 { get; set; }

        [ApiMember(Description = "Ship To: Contact 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ShipToContact2 { get; set; }

        [ApiMember(Description = "Ship To: Attention", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ShipToAttention { get; set; }

        /// <summary>
        /// CreateBy, CreateDate, EditBy and EditDate are plain settable values, and nothing here
        /// stamps them, so each save path must set them. An unset date is DateTime.MinValue, which
        /// lies below the range a SQL Server DATETIME column accepts.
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

        [ApiMember(Description = "Edit Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// Described as always 0. Since an int defaults to 0, leaving it unset matches the
        /// description.
        /// </summary>
        [ApiMember(Description = "Record Stamp. Always 0", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }

        // ---------------- GST & E-Invoice Fields -----------------

        [ApiMember(Description = "Country ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCountryID { get; set; }

        /// <summary>
        /// Country and company IDs open the tax and e-invoice section. Like the other IDs, they are
        /// bare strings that are resolved elsewhere.
        /// </summary>
        [ApiMember(Description = "Company ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }

        /// <summary>
        /// IsEnableGST, IsEnableSVT and IsEnableSLT are independent Y/N strings. This class does
        /// not stop more than one of them from being Y, so any rule about which tax applies lives
        /// in the code that reads them.
        /// </summary>
        [ApiMember(Description = "Is Enabled GST? (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsEnableGST { get; set; }

        /// <summary>
        /// Each WithGST/WithoutGST pair carries the same description as its plain total, giving
        /// tax-inclusive and tax-exclusive forms. None is derived from another, so all three must
        /// be filled together. When no tax applies, inclusive and exclusive values would both equal
        /// the plain total, for example 80.00 each.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemGrossTotalWithoutGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemDiscountAmountWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemDiscountAmountWithoutGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemTotalPriceWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// Both GST amounts are described as always 0, which matches a decimal left unset.
        /// </summary>
        [ApiMember(Description = "GST Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemGSTAmount { get; set; }

        [ApiMember(Description = "GST Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemLocalGSTAmount { get; set; }

        /// <summary>
        /// These local gross and discount totals repeat the With/Without split in local terms. Like
        /// the other local fields, they are not computed from CurrencyRate here.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemGrossTotal { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemGrossTotalWithoutGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemDiscountTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemDiscountTotalWithoutGST { get; set; }

        /// <summary>
        /// The ledger account codes are strings even though the description examples look numeric.
        /// Leading zeros and letters are kept, and code that matches them must compare text, not
        /// numbers.
        /// </summary>
        [ApiMember(Description = "Trade Debtor Account Number. Eg: 31000", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AccountNoTrade { get; set; }

        /// <summary>
        /// Department and job IDs accompany the account codes. The examples in the descriptions
        /// show typical values, but nothing here validates them.
        /// </summary>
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
        /// Described as a Y/N flag fixed at N. Like the other flags, it accepts any string.
        /// </summary>
        [ApiMember(Description = "Is Deposit Transaction. (Y/N). Always N", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string IsDepositTransaction { get; set; }

        /// <summary>
        /// Holds a sales order ID as a plain string, described as left blank. No link to that order
        /// is checked here.
        /// </summary>
        [ApiMember(Description = "Sales Order Number. Leave it blank", DataType = "NVARCHAR(1)", IsRequired = false)]
        [DataMember]
        public string AcCusSalesOrderMID { get; set; }

        /// <summary>
        /// This is the switch that the round-cent fields above depend on. When it is N, the cent
        /// balance would be expected to be 0 and the final amount to equal the net amount, but the
        /// class does not enforce that.
        /// </summary>
        [ApiMember(Description = "Is Rounding Adjustment Active?. (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsRoundCent { get; set; }

        [ApiMember(Description = "Export Declartion Number for Custom", DataType = "NVARCHAR(30)", IsRequired = false)]
        [DataMember]
        public string ExportDeclarationNumber { get; set; }

        /// <summary>
        /// SubCompanyIsImport is fixed at N by its description. SubCompanyActionDate is a
        /// non-nullable DateTime although it is optional, so "not set" shows up as
        /// DateTime.MinValue rather than null, and readers must test for that value.
        /// </summary>
        [ApiMember(Description = "Is Import from Subsidiary Company. (Y/N). Always N", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string SubCompanyIsImport { get; set; }

        [ApiMember(Description = "Subsidiary Company Import By", DataType = "NVARCHAR(1)", IsRequired = false)]
        [DataMember]
        public string SubCompanyActionBy { get; set; }

        [ApiMember(Description = "Subsidiary Company Action Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime SubCompanyActionDate { get; set; }

        // ----------- SVT(Service Tax) Fields -------------

        [ApiMember(Description = "Is Enabled Service Tax? (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsEnableSVT { get; set; }

        // ----------- SLT(Sales Tax) Fields ---------------

        [ApiMember(Description = "Is Enabled Sales Tax? (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsEnableSLT { get; set; }

        /// <summary>
        /// Optional exemption certificate reference. It is stored independently of whether the
        /// sales or service tax flags are on.
        /// </summary>
        [ApiMember(Description = "SST Exemption Certificate Number.", DataType = "NVARCHAR(30)", IsRequired = false)]
        [DataMember]
        public string SSTExemptionCertNumber { get; set; }
        
        // ----------- E-Invoice Fields ---------------

        [ApiMember(Description = "Is Enable E-Invoice MYS", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsEnableEInvoiceMYS { get; set; }

        /// <summary>
        /// The flow ID is marked required while the status and overall status IDs are optional, so
        /// a header can carry a chosen flow with no status recorded yet.
        /// </summary>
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
        /// These consolidation dates are DateTime?, so null means not set, unlike the non-nullable
        /// dates elsewhere. The From and To pair is not checked for order here, so From after To is
        /// not rejected.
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
        /// IsConsolidatedEInvoice is a required flag, and the consolidated document number beside
        /// it is optional. Neither one clears or requires the other in this class.
        /// </summary>
        [ApiMember(Description = "Is Consolidated E-Invoice", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsConsolidatedEInvoice { get; set; }

        [ApiMember(Description = "E-Invoice Document Number Consolidated", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceDocumentNumber_Consolidated { get; set; }

        /// <summary>
        /// Supplier and buyer registration names are optional text up to 300 characters in the
        /// described column. They are kept apart from the customer ID at the top of the header.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Name Supplier", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegName_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Name Buyer", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegName_Buyer { get; set; }

        /// <summary>
        /// The supplier has a general TIN and registration number plus a registration type with
        /// four per-kind number fields (NRIC, PASSPORT, BRN, ARMY). All are independent properties,
        /// and nothing enforces that only the field matching the type is filled.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration TIN Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegTIN_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegNumber_Supplier { get; set; }

        /// <summary>
        /// A required Y/N flag. Like the other flags, it is not tied to any of the registration
        /// fields it might govern.
        /// </summary>
        [ApiMember(Description = "E-Invoice Supplier Is Malaysian", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string EInvoiceSupplierIsMalaysian { get; set; }

        [ApiMember(Description = "E-Invoice Supplier Registration Type", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceSupplierRegType { get; set; }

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

        /// <summary>
        /// Email is described as up to 320 characters. Its format is not checked here.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Email Supplier", DataType = "NVARCHAR(320)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegEmail_Supplier { get; set; }

        /// <summary>
        /// The MSIC ID is described as a five-character code, stored as a string.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Supplier MSIC ID Supplier", DataType = "NVARCHAR(5)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceSupplierMSICID_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Business Activity Description Supplier", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegBusinessActivityDescription_Supplier { get; set; }

        /// <summary>
        /// The buyer registration block mirrors the supplier block above: a general TIN and number,
        /// an is-Malaysian flag, a type, and four per-kind numbers. Each is filled independently.
        /// </summary>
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
        /// Supplier and buyer e-invoice addresses each use three text lines numbered from 0, plus
        /// postal zone, city, and state and country IDs. These are separate from the ShipTo text
        /// above and from the shipping-recipient address below.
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

        [ApiMember(Description = "AC E-Invoice Address State ID Buyer", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressStateID_Buyer { get; set; }

        [ApiMember(Description = "AC E-Invoice Address Country ID Buyer", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressCountryID_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Registration Contact Number Supplier", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegContactNumber_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Contact Number Buyer", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegContactNumber_Buyer { get; set; }

        /// <summary>
        /// Version, document type and document number are optional strings that hold whatever the
        /// caller supplies.
        /// </summary>
        [ApiMember(Description = "E-Invoice Version", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceVersion { get; set; }

        [ApiMember(Description = "AC E-Invoice Document Type ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceDocumentTypeID { get; set; }

        [ApiMember(Description = "E-Invoice Document Number", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceDocumentNumber { get; set; }

        /// <summary>
        /// The original validation UUID and the cancel reason are optional text. They are
        /// independent of IsCancel above.
        /// </summary>
        [ApiMember(Description = "E-Invoice Validation UUID Original", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceValidationUUID_Original { get; set; }

        [ApiMember(Description = "E-Invoice Cancel Reason", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceCancelReason { get; set; }

        /// <summary>
        /// EInvoiceDate and EInvoiceDateTime are both non-nullable although optional, so unset
        /// values read as DateTime.MinValue. Any time part on EInvoiceDate is kept as given.
        /// </summary>
        [ApiMember(Description = "E-Invoice Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime EInvoiceDate { get; set; }

        [ApiMember(Description = "E-Invoice DateTime", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime EInvoiceDateTime { get; set; }

        /// <summary>
        /// The issuer signature is held as a string, and this class neither produces nor checks it.
        /// </summary>
        [ApiMember(Description = "E-Invoice Issuer Digital Signature", DataType = "NVARCHAR(-1)", IsRequired = false)]
        [DataMember]
        public string EInvoiceIssuerDigitalSignature { get; set; }

        /// <summary>
        /// The e-invoice currency ID and rate are separate from AcCurrencyID and CurrencyRate near
        /// the top. Nothing here keeps the two pairs in agreement, and an unset rate is 0.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Currency ID", DataType = "NVARCHAR(5)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceCurrencyID { get; set; }

        [ApiMember(Description = "E-Invoice Currency Rate", DataType = "NUMERIC(18, 6)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceCurrencyRate { get; set; }

        /// <summary>
        /// The billing period start and end are DateTime?, so null marks "no period". Their order
        /// is not checked against each other.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Billing Frequency ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceBillingFrequencyID { get; set; }

        [ApiMember(Description = "E-Invoice Billing Period Start Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? EInvoiceBillingPeriodStartDate { get; set; }

        [ApiMember(Description = "E-Invoice Billing Period End Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? EInvoiceBillingPeriodEndDate { get; set; }

        /// <summary>
        /// These hold one document-level tax type with its tax amount, taxable amount and exemption
        /// details. Only a single tax type can be stored on the header.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Item Tax Type ID Document", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceItemTaxTypeID_Document { get; set; }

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

        /// <summary>
        /// The e-invoice totals are stored apart from the Document totals, and neither set is
        /// derived from the other. A consistent record would hold, for example, 100.00 excluding
        /// tax and 6.00 tax with 106.00 including tax, but the class does not check it.
        /// </summary>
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

        /// <summary>
        /// Payable and rounding amounts are plain decimals that default to 0. Any rounding
        /// relationship with the payable total is left to the filler.
        /// </summary>
        [ApiMember(Description = "E-Invoice Total Payable Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceTotalPayableAmount { get; set; }

        [ApiMember(Description = "E-Invoice Rounding Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceRoundingAmount { get; set; }

        /// <summary>
        /// Payment mode, bank account number and payment terms are optional strings with no
        /// validation here.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Payment Mode ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoicePaymentModeID { get; set; }

        [ApiMember(Description = "E-Invoice Supplier Bank Account Number", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceSupplierBankAccountNumber { get; set; }

        [ApiMember(Description = "E-Invoice Payment Terms", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoicePaymentTerms { get; set; }

        /// <summary>
        /// The prepayment amount is a required decimal, so it reads 0 when unset. Its date, time
        /// and reference are nullable or optional, so an amount can exist without them.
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
        /// These two required Y/N flags describe the shipping recipient, but the recipient fields
        /// below are not cleared or required by this class when the flags change.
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
        /// The shipping-recipient identity block repeats the supplier and buyer pattern: a TIN, a
        /// number, an is-Malaysian flag, a type, and four per-kind numbers, each stored
        /// independently.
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
        /// These are customs and trade references. Incoterms is described as three characters and
        /// the customs form reference as twelve, and neither width is enforced in C#.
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
        /// Additional discount and fee amounts default to 0. They are not folded into any total by
        /// this class.
        /// </summary>
        [ApiMember(Description = "E-Invoice Additional Discount Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceAdditionalDiscountAmount { get; set; }

        [ApiMember(Description = "E-Invoice Additional Fee Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceAdditionalFeeAmount { get; set; }

        /// <summary>
        /// The other-charges amount and reason are kept even when the flag is N, so readers should
        /// consult the flag before using the amount.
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
