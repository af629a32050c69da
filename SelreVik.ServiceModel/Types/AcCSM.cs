/*
 * Holds one cash sales document as a flat record of auto-properties with no behaviour of its own.
 * It carries header identifiers, payment and total amounts, tax switches, posting account numbers,
 * ship-to details, and e-invoice data for supplier, buyer and shipping recipient. ServiceStack
 * OrmLite maps the class to the table named by its Alias and keys rows on DocumentNo. The
 * ApiMember attributes only describe each field in ServiceStack's generated API metadata. No
 * member reads or changes another, so there is no shared state or required call order; every value
 * is whatever the code that builds or loads the object assigns.
 */
using System;
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// OrmLite takes the table name from this Alias, not from the class name. Renaming the class
    /// leaves queries pointed at the same table, while editing the string repoints every read and
    /// write made through this type.
    /// </summary>
    [Alias("AcCSM")]
    public class AcCSM
    {
        /// <summary>
        /// The PrimaryKey attribute makes DocumentNo the row identity for OrmLite. Calls such as
        /// Update or Delete on an instance build their WHERE clause from it, so changing DocumentNo
        /// on a loaded object makes a later update target a different row rather than renaming this
        /// one. The ApiMember attribute, here and on every property below, is metadata only:
        /// neither the declared length nor IsRequired is checked by this class.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Cash Sales Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [PrimaryKey]
        public string DocumentNo { get; set; }

        /// <summary>
        /// Strings such as the company, location and terminal IDs stay null on a new instance until
        /// a caller sets them, even though their metadata marks them required. Any check for a
        /// missing value has to happen wherever the object is filled.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Company ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AcCompanyID { get; set; }

        [DataMember]
        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AcLocationID { get; set; }

        [DataMember]
        [ApiMember(Description = "Terminal ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AcTerminalID { get; set; }

        /// <summary>
        /// The customer ID is just a string here; the class keeps no link to any customer record,
        /// so matching it to a customer is left to the code that reads it.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Customer ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AcCustomerID { get; set; }

        [DataMember]
        [ApiMember(Description = "Salesman ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AcSalesmanID { get; set; }

        /// <summary>
        /// DocumentDate and DocumentTime are both full DateTime values in C#; the DATE versus
        /// DATETIME split exists only in the metadata text. Nothing here strips the time part from
        /// DocumentDate. An instance that never sets either one holds DateTime.MinValue rather than
        /// null.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Document Date", DataType = "DATE", IsRequired = true)]
        public DateTime DocumentDate { get; set; }

        [DataMember]
        [ApiMember(Description = "Document Time", DataType = "DATETIME", IsRequired = true)]
        public DateTime DocumentTime { get; set; }

        /// <summary>
        /// The 'C' default named in the description is not applied by this class. A newly
        /// constructed instance holds null in DocumentStatus until the code creating the record
        /// assigns a value.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Document Status. Default 'C' as closed", DataType = "NVARCHAR(10)", IsRequired = true)]
        public string DocumentStatus { get; set; }

        /// <summary>
        /// The cashier is stored under AcPersonalID. The property name and its description differ,
        /// so searches for "cashier" in this type have to go through this field.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Cashier ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AcPersonalID { get; set; }

        /// <summary>
        /// The remark is optional and stays null if unset. The 100-character limit is declared only
        /// in metadata; a longer string is accepted by the property, and nothing in this class
        /// truncates it.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Document Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string DocumentRemark { get; set; }

        [DataMember]
        [ApiMember(Description = "Table Number", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string TableNo { get; set; }

        /// <summary>
        /// PaxCount is a non-nullable int, so an unset value and an explicit zero look the same:
        /// both read as 0. Code that needs "not entered" as a separate state cannot get it from
        /// this field.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Number of Pax", DataType = "INTEGER", IsRequired = false)]
        public int PaxCount { get; set; }

        /// <summary>
        /// The payment amounts (cash, card, other, change) are decimal, so each reads as 0 when
        /// never assigned. The class does not relate them to each other or to the totals below; any
        /// balancing happens in whatever code fills the record.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Total Cash Collection Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal AmountCash { get; set; }

        [DataMember]
        [ApiMember(Description = "Total Credit Card Collection Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal AmountCard { get; set; }

        [DataMember]
        [ApiMember(Description = "Total Other Payment Collection Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal AmountOther { get; set; }

        [DataMember]
        [ApiMember(Description = "Change of Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal AmountChange { get; set; }

        /// <summary>
        /// The gross, discount, tax, service charge and bank charge amounts are independent stored
        /// values. This type derives none of them from the others, and it does not recalculate
        /// anything when one of them changes.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Gross Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal AmountGross { get; set; }

        [DataMember]
        [ApiMember(Description = "Bill Discount Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal AmountDiscount { get; set; }

        [DataMember]
        [ApiMember(Description = "Government Tax Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal AmountGovernmentTax { get; set; }

        [DataMember]
        [ApiMember(Description = "Service Charge Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal AmountServiceCharge { get; set; }

        [DataMember]
        [ApiMember(Description = "Bank Charge Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal AmountBankCharge { get; set; }

        /// <summary>
        /// The rounding adjustment is kept apart from AmountNet, whose description places it before
        /// rounding. Both figures are therefore available to any consumer, and this class neither
        /// adds nor subtracts them.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Round Cent Adjustment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal AmountCentBalance { get; set; }

        [DataMember]
        [ApiMember(Description = "Net Amount. Before Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal AmountNet { get; set; }

        /// <summary>
        /// The discount code and reason are free strings, both null when no discount detail is
        /// recorded. Nothing ties them to AmountDiscount, so a non-zero discount with a null code
        /// passes through unchanged.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Discount Code", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AcDiscountCode { get; set; }

        [DataMember]
        [ApiMember(Description = "Discount Reason", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string DiscountReason { get; set; }

        /// <summary>
        /// RefundReceiptNo is a plain string reference to another document number. This class does
        /// not check that the referenced document exists, and it is null on ordinary sales.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Refund Receipt Number", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string RefundReceiptNo { get; set; }

        /// <summary>
        /// The audit fields are plain values that callers assign; nothing here stamps CreateDate or
        /// EditDate automatically. Unset dates hold DateTime.MinValue and unset names hold null.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string CreateBy { get; set; }

        [DataMember]
        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        public DateTime CreateDate { get; set; }

        [DataMember]
        [ApiMember(Description = "Edit By", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string EditBy { get; set; }

        [DataMember]
        [ApiMember(Description = "Edit Date", DataType = "DATETIME", IsRequired = true)]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// Because Stamp is an int, an instance that never assigns it already holds 0, which
        /// matches the value the description states. Nothing in this class increments it or
        /// compares it during an update.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Record Stamp. Always 0", DataType = "INT", IsRequired = true)]
        public int Stamp { get; set; }

        /// <summary>
        /// The Y/N switches are single-character strings, not booleans, so they have three
        /// observable states: "Y", "N" and null when unset. Callers compare the text themselves,
        /// and a lowercase "y" would not equal "Y" under an ordinal comparison.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Is Deposit Transaction (Y/N)", DataType = "NVARCHAR(1)", IsRequired = false)]
        public string IsDepositTransaction { get; set; }

        [DataMember]
        [ApiMember(Description = "Is Enabled GST (Y/N)", DataType = "NVARCHAR(1)", IsRequired = false)]
        public string IsEnableGST { get; set; }

        /// <summary>
        /// The GST amounts are declared with six decimal places in metadata, unlike the two-place
        /// payment totals above. The C# decimal keeps whatever scale the caller supplies, so any
        /// rounding to the declared places is done outside this class.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Total GST Amount", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal AmountGST { get; set; }

        /// <summary>
        /// Each GST figure comes in two forms: the plain amount and a "Local" amount. This class
        /// stores both side by side and applies no rate between them; converting one into the other
        /// is up to the code that fills them.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Total GST Amount (Local Amount)", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal AmountLocalGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Total GST Amount Exclusive", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal AmountGSTExclusive { get; set; }

        [DataMember]
        [ApiMember(Description = "Total GST Amount Exclusive (Local Amount)", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal AmountLocalGSTExclusive { get; set; }

        /// <summary>
        /// The service charge tax settings are the tax ID and the compound flag. They sit next to
        /// the three service charge GST amounts that follow, and all of them are stored as given.
        /// The flag keeps the same "Y"/"N"/null convention as the other switches.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Tax ID for Service Charge", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AcTaxIDServiceCharge { get; set; }

        [DataMember]
        [ApiMember(Description = "Is Service Charge Tax Inclusive (Y/N)", DataType = "NVARCHAR(1)", IsRequired = false)]
        public string IsServiceChargeCompoundTax { get; set; }

        /// <summary>
        /// Service charge taxable, with-tax and without-tax amounts are separate stored decimals at
        /// six places in metadata. Any relation between them, such as the with-tax figure exceeding
        /// the without-tax one, is not enforced by this type.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Service Charge Taxable Amount", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal AmountServiceChargeGSTAmount { get; set; }

        [DataMember]
        [ApiMember(Description = "Service Charge Amount Inclusive Tax", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal AmountServiceChargeWithGSTAmount { get; set; }

        [DataMember]
        [ApiMember(Description = "Service Charge Amount Exclusive Tax", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal AmountServiceChargeWithoutGSTAmount { get; set; }

        [DataMember]
        [ApiMember(Description = "Country ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AcCountryID { get; set; }

        /// <summary>
        /// AmountItemAmountTotal, AmountItemDiscountTotal and AmountGSTTotal hold document-level
        /// roll-ups of item values. This class stores the totals only; it has no item collection
        /// from which to recompute them.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Total Item Amount Before Minus Discount Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal AmountItemAmountTotal { get; set; }

        [DataMember]
        [ApiMember(Description = "Total Item Amount Before Minus Discount Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal AmountItemDiscountTotal { get; set; }

        [DataMember]
        [ApiMember(Description = "Total GST Amount", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal AmountGSTTotal { get; set; }

        [DataMember]
        [ApiMember(Description = "Total Other Balance Amount. Typically referring to excessive amount that paid by voucher. Eg: Bill Amount RM 9, paid by voucher value RM 10, the value of AmountOtherBalance would be RM 1", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal AmountOtherBalance { get; set; }

        /// <summary>
        /// The department and job IDs are optional posting dimensions; both stay null when the
        /// document carries no such assignment.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Account Department ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AcAccountDepartmentID { get; set; }

        [DataMember]
        [ApiMember(Description = "Account Job ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AcAccountJobID { get; set; }

        /// <summary>
        /// The AccountNo fields name the ledger accounts that each charge, discount, tax, rounding,
        /// balance and collection amount belongs to. Each is an independent string that stays null
        /// when unset, and this type pairs none of them with an amount in code.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Account No - Bank Charges", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AccountNoBankCharge { get; set; }

        [DataMember]
        [ApiMember(Description = "Account No - Service Charges", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AccountNoServiceCharge { get; set; }

        [DataMember]
        [ApiMember(Description = "Account No - Discount", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AccountNoDiscount { get; set; }

        [DataMember]
        [ApiMember(Description = "Account No - Tax", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AccountNoTax { get; set; }

        [DataMember]
        [ApiMember(Description = "Account No - Round Cent", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AccountNoRoundCent { get; set; }

        [DataMember]
        [ApiMember(Description = "Account No - Other Balance", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AccountNoOtherBalance { get; set; }

        [DataMember]
        [ApiMember(Description = "Account No - Cash Collection", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AccountNoSalesCashCollect { get; set; }

        [DataMember]
        [ApiMember(Description = "Account No - GST Service Charge", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AccountNoServiceChargeGST { get; set; }

        /// <summary>
        /// The full tax invoice switch follows the same "Y"/"N"/null string convention as the other
        /// flags. Nothing here makes the buyer e-invoice fields below depend on it.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Is Full Tax Invoice (Y/N)", DataType = "NVARCHAR(1)", IsRequired = false)]
        public string IsGSTFullTaxInv { get; set; }

        /// <summary>
        /// The ShipTo fields are free-text delivery details, all optional. Address 1 alone is
        /// declared NVARCHAR(MAX) while the other lines declare 100 characters, so the first line
        /// has no declared length limit.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Ship To: Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ShipToRemark { get; set; }

        [DataMember]
        [ApiMember(Description = "Ship To: Ship Via", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string ShipToShipVia { get; set; }

        [DataMember]
        [ApiMember(Description = "Ship To: Address 1", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        public string ShipToAddress1 { get; set; }

        [DataMember]
        [ApiMember(Description = "Ship To: Address 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ShipToAddress2 { get; set; }

        [DataMember]
        [ApiMember(Description = "Ship To: Address 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ShipToAddress3 { get; set; }

        [DataMember]
        [ApiMember(Description = "Ship To: Address 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ShipToAddress4 { get; set; }

        [DataMember]
        [ApiMember(Description = "Ship To: Phone 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ShipToPhone1 { get; set; }

        [DataMember]
        [ApiMember(Description = "Ship To: Phone 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ShipToPhone2 { get; set; }

        [DataMember]
        [ApiMember(Description = "Ship To: Fax", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ShipToFax { get; set; }

        [DataMember]
        [ApiMember(Description = "Ship To: Contact 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ShipToContact1 { get; set; }

        [DataMember]
        [ApiMember(Description = "Ship To: Contact 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ShipToContact2 { get; set; }

        [DataMember]
        [ApiMember(Description = "Ship To: Attention", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ShipToAttention { get; set; }

        /// <summary>
        /// IsRoundCent is stored separately from AmountCentBalance, and this class does not zero
        /// the adjustment when the flag is "N". Readers needing consistency must check both.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Is Round Cent (Y/N)", DataType = "NVARCHAR(1)", IsRequired = false)]
        public string IsRoundCent { get; set; }

        [DataMember]
        [ApiMember(Description = "Export Declaration Number", DataType = "NVARCHAR(30)", IsRequired = false)]
        public string ExportDeclarationNumber { get; set; }

        /// <summary>
        /// The channel ID and channel order ID record where an order came from. The order ID
        /// declares room for 50 characters, more than most IDs in this class. Both stay null for
        /// documents without a channel.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Document Channel ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AcDocumentChannelID { get; set; }

        [DataMember]
        [ApiMember(Description = "Document Channel Order ID", DataType = "NVARCHAR(50)", IsRequired = false)]
        public string AcDocumentChannelOrderID { get; set; }

        /// <summary>
        /// The service tax and sales tax switches coexist with IsEnableGST. Each flag is
        /// independent here, so more than one can be "Y" on the same instance if a caller sets them
        /// that way.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Is Enable Service Tax (Y/N)", DataType = "NVARCHAR(1)", IsRequired = false)]
        public string IsEnableSVT { get; set; }

        [DataMember]
        [ApiMember(Description = "Is Enable Sales Tax (Y/N)", DataType = "NVARCHAR(1)", IsRequired = false)]
        public string IsEnableSLT { get; set; }

        [DataMember]
        [ApiMember(Description = "SST Exemption Certifcate Number (Y/N)", DataType = "NVARCHAR(1)", IsRequired = false)]
        public string SSTExemptionCertNumber { get; set; }

        /// <summary>
        /// The shipping method ID is optional and stays null when no shipping method is recorded.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Shipping Method ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AcShippingMethodID { get; set; }

        /// <summary>
        /// The e-invoice block starts here. IsEnableEInvoiceMYS and AcEInvoiceDocumentFlowID are
        /// marked required in metadata, but like every string here they stay null on a new instance
        /// until assigned.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Is Enable E-Invoice MYS", DataType = "NVARCHAR(1)", IsRequired = true)]
        public string IsEnableEInvoiceMYS { get; set; }

        [DataMember]
        [ApiMember(Description = "AC E-Invoice Document Flow ID", DataType = "NVARCHAR(100)", IsRequired = true)]
        public string AcEInvoiceDocumentFlowID { get; set; }

        /// <summary>
        /// The document status and the overall status are two separate IDs. This type never updates
        /// one from the other, so whichever code tracks e-invoice progress has to write both.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "AC E-Invoice Document Status ID", DataType = "NVARCHAR(40)", IsRequired = false)]
        public string AcEInvoiceDocumentStatusID { get; set; }

        [DataMember]
        [ApiMember(Description = "AC E-Invoice Document Overall Status ID", DataType = "NVARCHAR(40)", IsRequired = false)]
        public string AcEInvoiceDocumentOverallStatusID { get; set; }

        /// <summary>
        /// The consolidated e-invoice dates are nullable, so null clearly means "not scheduled" or
        /// "not eligible". This differs from the non-nullable DateTime fields, where unset reads as
        /// DateTime.MinValue.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Consolidated E-Invoice Eligible Submit Date From", DataType = "DATETIME", IsRequired = false)]
        public DateTime? ConsolidatedEInvoiceEligibleSubmitDateFrom { get; set; }

        [DataMember]
        [ApiMember(Description = "Consolidated E-Invoice Eligible Submit Date To", DataType = "DATETIME", IsRequired = false)]
        public DateTime? ConsolidatedEInvoiceEligibleSubmitDateTo { get; set; }

        [DataMember]
        [ApiMember(Description = "Consolidated E-Invoice Scheduled Submit Date", DataType = "DATETIME", IsRequired = false)]
        public DateTime? ConsolidatedEInvoiceScheduledSubmitDate { get; set; }

        /// <summary>
        /// The consolidated flag and EInvoiceDocumentNumber_Consolidated are stored independently
        /// of the per-document EInvoiceDocumentNumber further down. A record can carry either, both
        /// or neither number.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Is Consolidated E-Invoice", DataType = "NVARCHAR(1)", IsRequired = true)]
        public string IsConsolidatedEInvoice { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Document Number Consolidated", DataType = "NVARCHAR(50)", IsRequired = false)]
        public string EInvoiceDocumentNumber_Consolidated { get; set; }

        /// <summary>
        /// Supplier and buyer e-invoice identity data comes in parallel groups marked by a
        /// _Supplier or _Buyer suffix; the shipping recipient group later follows the same pattern.
        /// A change to one group's fields usually needs a matching change in the others.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "E-Invoice Registration Name Supplier", DataType = "NVARCHAR(300)", IsRequired = false)]
        public string EInvoiceRegName_Supplier { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Registration Name Buyer", DataType = "NVARCHAR(300)", IsRequired = false)]
        public string EInvoiceRegName_Buyer { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Registration TIN Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        public string EInvoiceRegTIN_Supplier { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Registration Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        public string EInvoiceRegNumber_Supplier { get; set; }

        /// <summary>
        /// The IsMalaysian switch and RegType both govern which registration number field applies.
        /// The four suffixed number fields that follow are plain strings, and this class does not
        /// clear the unused ones or check that the filled one matches RegType.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "E-Invoice Supplier Is Malaysian", DataType = "NVARCHAR(1)", IsRequired = true)]
        public string EInvoiceSupplierIsMalaysian { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Supplier Registration Type", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string EInvoiceSupplierRegType { get; set; }

        /// <summary>
        /// The NRIC, PASSPORT, BRN and ARMY number slots each hold one registration form. In a
        /// group where, for example, RegType names one of these forms, only the matching slot is
        /// expected to be filled, but that pairing lives entirely in calling code.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "E-Invoice Supplier Registration Number NRIC", DataType = "NVARCHAR(40)", IsRequired = false)]
        public string EInvoiceSupplierRegNumber_NRIC { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Supplier Registration Number PASSPORT", DataType = "NVARCHAR(40)", IsRequired = false)]
        public string EInvoiceSupplierRegNumber_PASSPORT { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Supplier Registration Number BRN", DataType = "NVARCHAR(40)", IsRequired = false)]
        public string EInvoiceSupplierRegNumber_BRN { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Supplier Registration Number ARMY", DataType = "NVARCHAR(40)", IsRequired = false)]
        public string EInvoiceSupplierRegNumber_ARMY { get; set; }

        /// <summary>
        /// SST and tourism tax registration numbers for the supplier are optional strings. The
        /// buyer group has an SST number but no tourism tax field.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "E-Invoice Registration SST Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        public string EInvoiceRegSSTNumber_Supplier { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Registration Tourism Tax Reg Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        public string EInvoiceRegTourismTaxRegNumber_Supplier { get; set; }

        /// <summary>
        /// Email fields declare 320 characters, larger than the other contact fields. The property
        /// itself accepts any string length and does no format check.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "E-Invoice Registration Email Supplier", DataType = "NVARCHAR(320)", IsRequired = false)]
        public string EInvoiceRegEmail_Supplier { get; set; }

        /// <summary>
        /// The MSIC ID declares only five characters, the tightest text limit in this class apart
        /// from the single-character flags and Incoterms. Longer values are not rejected by the
        /// property.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "AC E-Invoice Supplier MSIC ID Supplier", DataType = "NVARCHAR(5)", IsRequired = false)]
        public string AcEInvoiceSupplierMSICID_Supplier { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Registration Business Activity Description Supplier", DataType = "NVARCHAR(300)", IsRequired = false)]
        public string EInvoiceRegBusinessActivityDescription_Supplier { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Registration TIN Buyer", DataType = "NVARCHAR(40)", IsRequired = false)]
        public string EInvoiceRegTIN_Buyer { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Registration Number Buyer", DataType = "NVARCHAR(40)", IsRequired = false)]
        public string EInvoiceRegNumber_Buyer { get; set; }

        /// <summary>
        /// The buyer IsMalaysian switch is required in metadata like its supplier counterpart, and
        /// it follows the same "Y"/"N"/null convention; a null reaches whichever code reads it
        /// unchanged.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "E-Invoice Buyer Is Malaysian", DataType = "NVARCHAR(1)", IsRequired = true)]
        public string EInvoiceBuyerIsMalaysian { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Buyer Registration Type", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string EInvoiceBuyerRegType { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Buyer Registration Number NRIC", DataType = "NVARCHAR(40)", IsRequired = false)]
        public string EInvoiceBuyerRegNumber_NRIC { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Buyer Registration Number PASSPORT", DataType = "NVARCHAR(40)", IsRequired = false)]
        public string EInvoiceBuyerRegNumber_PASSPORT { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Buyer Registration Number BRN", DataType = "NVARCHAR(40)", IsRequired = false)]
        public string EInvoiceBuyerRegNumber_BRN { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Buyer Registration Number ARMY", DataType = "NVARCHAR(40)", IsRequired = false)]
        public string EInvoiceBuyerRegNumber_ARMY { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Registration SST Number Buyer", DataType = "NVARCHAR(40)", IsRequired = false)]
        public string EInvoiceRegSSTNumber_Buyer { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Registration Email Buyer", DataType = "NVARCHAR(320)", IsRequired = false)]
        public string EInvoiceRegEmail_Buyer { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Address Line 0 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)]
        public string EInvoiceAddressLine0_Supplier { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Address Line 1 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)]
        public string EInvoiceAddressLine1_Supplier { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Address Line 2 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)]
        public string EInvoiceAddressLine2_Supplier { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Address Postal Zone Supplier", DataType = "NVARCHAR(50)", IsRequired = false)]
        public string EInvoiceAddressPostalZone_Supplier { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Address City Name Supplier", DataType = "NVARCHAR(50)", IsRequired = false)]
        public string EInvoiceAddressCityName_Supplier { get; set; }

        [DataMember]
        [ApiMember(Description = "AC E-Invoice Address State ID Supplier", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AcEInvoiceAddressStateID_Supplier { get; set; }

        [DataMember]
        [ApiMember(Description = "AC E-Invoice Address Country ID Supplier", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AcEInvoiceAddressCountryID_Supplier { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Address Line 0 Buyer", DataType = "NVARCHAR(150)", IsRequired = false)]
        public string EInvoiceAddressLine0_Buyer { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Address Line 1 Buyer", DataType = "NVARCHAR(150)", IsRequired = false)]
        public string EInvoiceAddressLine1_Buyer { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Address Line 2 Buyer", DataType = "NVARCHAR(150)", IsRequired = false)]
        public string EInvoiceAddressLine2_Buyer { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Address Postal Zone Buyer", DataType = "NVARCHAR(50)", IsRequired = false)]
        public string EInvoiceAddressPostalZone_Buyer { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Address City Name Buyer", DataType = "NVARCHAR(50)", IsRequired = false)]
        public string EInvoiceAddressCityName_Buyer { get; set; }

        [DataMember]
        [ApiMember(Description = "AC E-Invoice Address State ID Buyer", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AcEInvoiceAddressStateID_Buyer { get; set; }

        [DataMember]
        [ApiMember(Description = "AC E-Invoice Address Country ID Buyer", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AcEInvoiceAddressCountryID_Buyer { get; set; }

        /// <summary>
        /// The contact numbers declare 20 characters each, shorter than the ShipTo phone fields.
        /// They are kept apart from those phone fields, so the two sets can hold different values
        /// for the same party.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "E-Invoice Registration Contact Number Supplier", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string EInvoiceRegContactNumber_Supplier { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Registration Contact Number Buyer", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string EInvoiceRegContactNumber_Buyer { get; set; }

        /// <summary>
        /// The version, document type and document number identify the e-invoice itself, while
        /// EInvoiceValidationUUID_Original refers to another document. Both stay null until the
        /// e-invoice is prepared.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "E-Invoice Version", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string EInvoiceVersion { get; set; }

        [DataMember]
        [ApiMember(Description = "AC E-Invoice Document Type ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AcEInvoiceDocumentTypeID { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Document Number", DataType = "NVARCHAR(50)", IsRequired = false)]
        public string EInvoiceDocumentNumber { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Validation UUID Original", DataType = "NVARCHAR(40)", IsRequired = false)]
        public string EInvoiceValidationUUID_Original { get; set; }

        /// <summary>
        /// EInvoiceCancelReason is only meaningful after a cancellation; otherwise it stays null.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "E-Invoice Cancel Reason", DataType = "NVARCHAR(300)", IsRequired = false)]
        public string EInvoiceCancelReason { get; set; }

        /// <summary>
        /// Unlike the nullable e-invoice dates nearby, EInvoiceDate and EInvoiceDateTime are plain
        /// DateTime values. An unset one therefore reads as DateTime.MinValue, not null, and code
        /// that treats "no date yet" as a case has to compare against that value despite IsRequired
        /// being false.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "E-Invoice Date", DataType = "DATETIME", IsRequired = false)]
        public DateTime EInvoiceDate { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice DateTime", DataType = "DATETIME", IsRequired = false)]
        public DateTime EInvoiceDateTime { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Issuer Digital Signature", DataType = "NVARCHAR(-1)", IsRequired = false)]
        public string EInvoiceIssuerDigitalSignature { get; set; }

        /// <summary>
        /// AcEInvoiceCurrencyID declares five characters. EInvoiceCurrencyRate, a non-nullable
        /// decimal, reads as 0 on an instance that never sets it.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "AC E-Invoice Currency ID", DataType = "NVARCHAR(5)", IsRequired = false)]
        public string AcEInvoiceCurrencyID { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Currency Rate", DataType = "NUMERIC(18, 6)", IsRequired = true)]
        public decimal EInvoiceCurrencyRate { get; set; }

        /// <summary>
        /// The billing frequency ID and the nullable start and end dates describe a billing period.
        /// The class does not require the end date to follow the start date, and both can be null
        /// independently.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "AC E-Invoice Billing Frequency ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AcEInvoiceBillingFrequencyID { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Billing Period Start Date", DataType = "DATETIME", IsRequired = false)]
        public DateTime? EInvoiceBillingPeriodStartDate { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Billing Period End Date", DataType = "DATETIME", IsRequired = false)]
        public DateTime? EInvoiceBillingPeriodEndDate { get; set; }

        /// <summary>
        /// The per-tax-type figures hold one tax type, one tax amount and one taxable amount. A
        /// single document therefore carries one set of values here rather than a breakdown by
        /// type.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "AC E-Invoice Item Tax Type ID Document", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AcEInvoiceItemTaxTypeID_Document { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Document Tax Amount Per Tax Type", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        public decimal EInvoiceDocumentTaxAmountPerTaxType { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Document Total Taxable Amount Per Tax Type", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        public decimal EInvoiceDocumentTotalTaxableAmountPerTaxType { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Document Tax Exemption Details", DataType = "NVARCHAR(300)", IsRequired = false)]
        public string EInvoiceDocumentTaxExemptionDetails { get; set; }

        /// <summary>
        /// The amount exempted from tax is a decimal and reads 0 when unset. The exemption details
        /// text beside it stays null, so an exemption amount with no reason text passes through
        /// unchanged.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "E-Invoice Document Amount Exempted From Tax", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        public decimal EInvoiceDocumentAmountExemptedFromTax { get; set; }

        /// <summary>
        /// The e-invoice totals (excluding tax, including tax, net, discount, fees, tax, payable,
        /// rounding) are stored separately from the cash sales totals above. This type copies no
        /// value between the two sets, and any agreement between them is up to the code that fills
        /// the record.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "E-Invoice Total Excluding Tax", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        public decimal EInvoiceTotalExcludingTax { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Total Including Tax", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        public decimal EInvoiceTotalIncludingTax { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Total Net Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        public decimal EInvoiceTotalNetAmount { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Total Discount Value", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        public decimal EInvoiceTotalDiscountValue { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Total Fee Charge Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        public decimal EInvoiceTotalFeeChargeAmount { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Total Tax Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        public decimal EInvoiceTotalTaxAmount { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Total Payable Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        public decimal EInvoiceTotalPayableAmount { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Rounding Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        public decimal EInvoiceRoundingAmount { get; set; }

        /// <summary>
        /// The payment mode, supplier bank account and payment terms are optional text, each null
        /// when not recorded.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "AC E-Invoice Payment Mode ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AcEInvoicePaymentModeID { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Supplier Bank Account Number", DataType = "NVARCHAR(150)", IsRequired = false)]
        public string EInvoiceSupplierBankAccountNumber { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Payment Terms", DataType = "NVARCHAR(300)", IsRequired = false)]
        public string EInvoicePaymentTerms { get; set; }

        /// <summary>
        /// EInvoicePrePaymentAmount is a required decimal and reads 0 when no prepayment applies.
        /// Its date, time and reference fields are nullable or string, so they stay null in that
        /// case.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "E-Invoice Pre Payment Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        public decimal EInvoicePrePaymentAmount { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Pre Payment Date", DataType = "DATETIME", IsRequired = false)]
        public DateTime? EInvoicePrePaymentDate { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Pre Payment DateTime", DataType = "DATETIME", IsRequired = false)]
        public DateTime? EInvoicePrePaymentDateTime { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Pre Payment Reference Number", DataType = "NVARCHAR(150)", IsRequired = false)]
        public string EInvoicePrePaymentReferenceNumber { get; set; }

        /// <summary>
        /// The bill reference number is an optional free string, and this class does not check it
        /// against any other document number field.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "E-Invoice Bill Reference Number", DataType = "NVARCHAR(150)", IsRequired = false)]
        public string EInvoiceBillReferenceNumber { get; set; }

        /// <summary>
        /// EInvoiceIsShippingRecipientApplicable and EInvoiceIsBillingSameAsShipping are required
        /// single-character flags. Nothing here clears or copies the shipping recipient fields
        /// based on them, so stale recipient data survives a flag change unless the caller clears
        /// it.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "E-Invoice Is Shipping Recipient Applicable", DataType = "NVARCHAR(1)", IsRequired = true)]
        public string EInvoiceIsShippingRecipientApplicable { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Is Billing Same As Shipping", DataType = "NVARCHAR(1)", IsRequired = true)]
        public string EInvoiceIsBillingSameAsShipping { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Shipping Recipient Name", DataType = "NVARCHAR(300)", IsRequired = false)]
        public string EInvoiceShippingRecipientName { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Shipping Recipient Address Line 0", DataType = "NVARCHAR(150)", IsRequired = false)]
        public string EInvoiceShippingRecipientAddressLine0 { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Shipping Recipient Address Line 1", DataType = "NVARCHAR(150)", IsRequired = false)]
        public string EInvoiceShippingRecipientAddressLine1 { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Shipping Recipient Address Line 2", DataType = "NVARCHAR(150)", IsRequired = false)]
        public string EInvoiceShippingRecipientAddressLine2 { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Shipping Recipient Address Postal Zone", DataType = "NVARCHAR(50)", IsRequired = false)]
        public string EInvoiceShippingRecipientAddressPostalZone { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Shipping Recipient Address City Name", DataType = "NVARCHAR(50)", IsRequired = false)]
        public string EInvoiceShippingRecipientAddressCityName { get; set; }

        [DataMember]
        [ApiMember(Description = "AC E-Invoice Address State ID Shipping Recipient", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AcEInvoiceAddressStateID_ShippingRecipient { get; set; }

        [DataMember]
        [ApiMember(Description = "AC E-Invoice Address Country ID Shipping Recipient", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AcEInvoiceAddressCountryID_ShippingRecipient { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Shipping Recipient TIN", DataType = "NVARCHAR(40)", IsRequired = false)]
        public string EInvoiceShippingRecipientTIN { get; set; }

        /// <summary>
        /// EInvoiceShippingRecipientRegNumber exists alongside the per-type slots that follow. A
        /// value can sit in this general field and in a typed slot at once, and this class does not
        /// reconcile them.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number", DataType = "NVARCHAR(40)", IsRequired = false)]
        public string EInvoiceShippingRecipientRegNumber { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Shipping Recipient Is Malaysian", DataType = "NVARCHAR(1)", IsRequired = true)]
        public string EInvoiceShippingRecipientIsMalaysian { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Type", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string EInvoiceShippingRecipientRegType { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number NRIC", DataType = "NVARCHAR(40)", IsRequired = false)]
        public string EInvoiceShippingRecipientRegNumber_NRIC { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number PASSPORT", DataType = "NVARCHAR(40)", IsRequired = false)]
        public string EInvoiceShippingRecipientRegNumber_PASSPORT { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number BRN", DataType = "NVARCHAR(40)", IsRequired = false)]
        public string EInvoiceShippingRecipientRegNumber_BRN { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number ARMY", DataType = "NVARCHAR(40)", IsRequired = false)]
        public string EInvoiceShippingRecipientRegNumber_ARMY { get; set; }

        /// <summary>
        /// The customs, Incoterms, free trade agreement and certified exporter fields are optional
        /// strings. Incoterms declares three characters and the first customs reference declares
        /// twelve, while the second customs reference allows 300.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "E-Invoice Customs Form Reference Number", DataType = "NVARCHAR(12)", IsRequired = false)]
        public string EInvoiceCustomsFormReferenceNumber { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Incoterms", DataType = "NVARCHAR(3)", IsRequired = false)]
        public string EInvoiceIncoterms { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Free Trade Agreement", DataType = "NVARCHAR(300)", IsRequired = false)]
        public string EInvoiceFreeTradeAgreement { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Authorisation Number For Certified Exporter", DataType = "NVARCHAR(300)", IsRequired = false)]
        public string EInvoiceAuthorisationNumberForCertifiedExporter { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Customs Form No2 Reference Number", DataType = "NVARCHAR(300)", IsRequired = false)]
        public string EInvoiceCustomsFormNo2ReferenceNumber { get; set; }

        /// <summary>
        /// The additional discount and additional fee amounts are separate from
        /// EInvoiceTotalDiscountValue and EInvoiceTotalFeeChargeAmount. Each of the four is stored
        /// as given and reads 0 when unset.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "E-Invoice Additional Discount Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        public decimal EInvoiceAdditionalDiscountAmount { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Additional Fee Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        public decimal EInvoiceAdditionalFeeAmount { get; set; }

        /// <summary>
        /// EInvoiceOtherChargesIsEnabled gates the amount and reason only by convention. A non-zero
        /// EInvoiceOtherChargesAmount can be stored while the flag is "N" or null, so readers
        /// should check the flag before using the amount.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "E-Invoice Other Charges Is Enabled", DataType = "NVARCHAR(1)", IsRequired = true)]
        public string EInvoiceOtherChargesIsEnabled { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Other Charges Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        public decimal EInvoiceOtherChargesAmount { get; set; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Other Charges Reason", DataType = "NVARCHAR(300)", IsRequired = false)]
        public string EInvoiceOtherChargesReason { get; set; }
    }
}
