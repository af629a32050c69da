/*
 * Holds one supplier record as a flat set of public auto-properties, with no methods or logic of
 * its own. The ServiceStack ApiMember attributes describe each property for the service's API
 * metadata, PrimaryKey marks the key column, and DataContract with DataMember controls
 * serialization. The properties fall into groups: identity and classification IDs, billing contact
 * details, audit fields, tax registration data, credit and purchase limits with their enabling
 * flags, free-text remarks, and e-invoice registration and TIN validation data. Yes/no settings
 * are plain strings, so callers must write and read the expected text themselves.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Because the class is marked DataContract, serializers that honor data contracts write only
    /// members that carry DataMember. A property added later without that attribute would still be
    /// settable but would drop out of serialized output.
    /// </summary>
    [DataContract]
    public class AcSupplier
    {
        /// <summary>
        /// This is the only property marked PrimaryKey, so the supplier ID alone identifies a
        /// stored row. Being a string, it stays null until set. IsRequired on ApiMember, here and
        /// elsewhere, only describes the field in API metadata; nothing in this class rejects a
        /// missing value.
        /// </summary>
        [ApiMember(Description = "Supplier ID", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcSupplierID { get; set; }
        [ApiMember(Description = "Supplier Name", IsRequired = true)]
        [DataMember]
        public string AcSupplierName { get; set; }
        /// <summary>
        /// Currency, term, group and user-defined group are kept only as ID strings. No attribute
        /// here declares them as references to other records, so any link is resolved outside this
        /// class.
        /// </summary>
        [ApiMember(Description = "Currency ID", IsRequired = true)]
        [DataMember]
        public string AcCurrencyID { get; set; }
        [ApiMember(Description = "Term ID", IsRequired = true)]
        [DataMember]
        public string AcTermID { get; set; }
        [ApiMember(Description = "Supplier Group ID", IsRequired = true)]
        [DataMember]
        public string AcSupGroupID { get; set; }
        [ApiMember(Description = "Supplier User Define Group ID", IsRequired = true)]
        [DataMember]
        public string AcSupUDGroupID { get; set; }
        /// <summary>
        /// The billing fields that follow are all optional free text with no length or format
        /// checks in this class. The four address lines, two phones, two faxes and two contacts are
        /// separate properties rather than lists, so each slot is set on its own.
        /// </summary>
        [ApiMember(Description = "Billing Address 1", IsRequired = false)]
        [DataMember]
        public string BillingAddress1 { get; set; }
        [ApiMember(Description = "Billing Address 2", IsRequired = false)]
        [DataMember]
        public string BillingAddress2 { get; set; }
        [ApiMember(Description = "Billing Address 3", IsRequired = false)]
        [DataMember]
        public string BillingAddress3 { get; set; }
        [ApiMember(Description = "Billing Address 4", IsRequired = false)]
        [DataMember]
        public string BillingAddress4 { get; set; }
        [ApiMember(Description = "Billing Telephone 1", IsRequired = false)]
        [DataMember]
        public string BillingTel1 { get; set; }
        [ApiMember(Description = "Billing Telephone 2", IsRequired = false)]
        [DataMember]
        public string BillingTel2 { get; set; }
        [ApiMember(Description = "Billing Fax 1", IsRequired = false)]
        [DataMember]
        public string BillingFax1 { get; set; }
        [ApiMember(Description = "Billing Fax 2", IsRequired = false)]
        [DataMember]
        public string BillingFax2 { get; set; }
        [ApiMember(Description = "Billing Postal Code", IsRequired = false)]
        [DataMember]
        public string BillingPostalCode { get; set; }
        [ApiMember(Description = "Billing Contact 1", IsRequired = false)]
        [DataMember]
        public string BillingContact1 { get; set; }
        [ApiMember(Description = "Billing Contact 2", IsRequired = false)]
        [DataMember]
        public string BillingContact2 { get; set; }
        [ApiMember(Description = "Billing Email Address", IsRequired = false)]
        [DataMember]
        public string BillingEmail { get; set; }
        [ApiMember(Description = "Billing Home Page", IsRequired = false)]
        [DataMember]
        public string BillingHomePage { get; set; }
        [ApiMember(Description = "Billing Bank Account Info", IsRequired = false)]
        [DataMember]
        public string BillingBankAccountInfo { get; set; }
        /// <summary>
        /// The Y/N in the description is a convention only. The property is a string, so any text
        /// or null can be stored, and code that reads it must compare against the expected values.
        /// </summary>
        [ApiMember(Description = "Is Active (Y/N)", IsRequired = true)]
        [DataMember]
        public string IsActive { get; set; }
        [ApiMember(Description = "Notes", IsRequired = false)]
        [DataMember]
        public string Notes { get; set; }
        [ApiMember(Description = "Create By", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }
        /// <summary>
        /// CreateDate and EditDate are non-nullable DateTime values, so a record built without
        /// setting them carries DateTime.MinValue rather than null.
        /// </summary>
        [ApiMember(Description = "Create Date", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }
        [ApiMember(Description = "Edit By", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }
        [ApiMember(Description = "Edit Date", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }
        /// <summary>
        /// Stamp is an int with no attribute beyond the API description, so it defaults to 0, and
        /// nothing in this class changes it on edits.
        /// </summary>
        [ApiMember(Description = "Stamp", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }
        /// <summary>
        /// GST registration and self-billing each pair a required Y/N flag with an optional number.
        /// The class does not tie them together, so a number may be present while its flag is N, or
        /// absent while it is Y.
        /// </summary>
        [ApiMember(Description = "Is GST Registered (Y/N)", IsRequired = true)]
        [DataMember]
        public string IsGSTRegister { get; set; }
        [ApiMember(Description = "GST Registration Number", IsRequired = false)]
        [DataMember]
        public string GSTRegisterNumber { get; set; }
        [ApiMember(Description = "GST Is Self-billed (Y/N)", IsRequired = true)]
        [DataMember]
        public string IsGSTSelfBilled { get; set; }
        [ApiMember(Description = "GST Self-billed Approval Number", IsRequired = false)]
        [DataMember]
        public string GSTSelfBilledApprovalNumber { get; set; }
        [ApiMember(Description = "Business Registration Number", IsRequired = false)]
        [DataMember]
        public string BusinessRegisterNumber { get; set; }
        [ApiMember(Description = "GST Tax ID", IsRequired = false)]
        [DataMember]
        public string AcTaxID { get; set; }
        [ApiMember(Description = "Supplier Nickname", IsRequired = false)]
        [DataMember]
        public string AcSupplierNickName { get; set; }
        [ApiMember(Description = "GST Purchase Price Is Inclusive (Y/N)", IsRequired = true)]
        [DataMember]
        public string PurchasePriceIsGSTInclusive { get; set; }
        [ApiMember(Description = "Is Purchase Stock By SKU (Y/N)", IsRequired = true)]
        [DataMember]
        public string IsPurchaseStockBySKU { get; set; }
        /// <summary>
        /// The SST fields parallel the GST ones. They hold separate sales tax and service tax
        /// registration numbers, a tax ID distinct from AcTaxID, and an exemption certificate
        /// number, all as optional strings.
        /// </summary>
        [ApiMember(Description = "SST Sales Tax Registration Number", IsRequired = false)]
        [DataMember]
        public string TaxSLTRegistrationNo { get; set; }
        [ApiMember(Description = "SST Service Tax Registration Number", IsRequired = false)]
        [DataMember]
        public string TaxSVTRegistrationNo { get; set; }
        [ApiMember(Description = "SST Tax ID", IsRequired = false)]
        [DataMember]
        public string AcTaxIDSST { get; set; }
        [ApiMember(Description = "SST Tax Exemption Certificate Number", IsRequired = false)]
        [DataMember]
        public string SSTExemptionCertNumber { get; set; }
        [ApiMember(Description = "Is Allow Exceed Credit Term (Y/N)", IsRequired = true)]
        [DataMember]
        public string IsAllowExceedCreditTerm { get; set; }
        [ApiMember(Description = "Is Allow Exceed Credit Limit (Y/N)", IsRequired = true)]
        [DataMember]
        public string IsAllowExceedCreditLimit { get; set; }
        /// <summary>
        /// Money amounts use decimal, which keeps values such as 0.10 exact. An unset amount
        /// defaults to 0, so in this class a credit limit of 0 cannot be told apart from one that
        /// was never set.
        /// </summary>
        [ApiMember(Description = "Credit Limit Balance (Local)", IsRequired = true)]
        [DataMember]
        public decimal LocalCreditLimit { get; set; }
        [ApiMember(Description = "Balance Amount (Local)", IsRequired = true)]
        [DataMember]
        public decimal LocalBalanceAmount { get; set; }
        [ApiMember(Description = "Fast Ordering Data Source", IsRequired = false)]
        [DataMember]
        public string FastOrderDataSource { get; set; }
        /// <summary>
        /// The ten numbered remark slots are separate string properties. Adding an eleventh means
        /// adding another property with its own DataMember attribute.
        /// </summary>
        [ApiMember(Description = "Extra Remark 1", IsRequired = false)]
        [DataMember]
        public string SupplierExtraRemark1 { get; set; }
        [ApiMember(Description = "Extra Remark 2", IsRequired = false)]
        [DataMember]
        public string SupplierExtraRemark2 { get; set; }
        [ApiMember(Description = "Extra Remark 3", IsRequired = false)]
        [DataMember]
        public string SupplierExtraRemark3 { get; set; }
        [ApiMember(Description = "Extra Remark 4", IsRequired = false)]
        [DataMember]
        public string SupplierExtraRemark4 { get; set; }
        [ApiMember(Description = "Extra Remark 5", IsRequired = false)]
        [DataMember]
        public string SupplierExtraRemark5 { get; set; }
        [ApiMember(Description = "Extra Remark 6", IsRequired = false)]
        [DataMember]
        public string SupplierExtraRemark6 { get; set; }
        [ApiMember(Description = "Extra Remark 7", IsRequired = false)]
        [DataMember]
        public string SupplierExtraRemark7 { get; set; }
        [ApiMember(Description = "Extra Remark 8", IsRequired = false)]
        [DataMember]
        public string SupplierExtraRemark8 { get; set; }
        [ApiMember(Description = "Extra Remark 9", IsRequired = false)]
        [DataMember]
        public string SupplierExtraRemark9 { get; set; }
        [ApiMember(Description = "Extra Remark 10", IsRequired = false)]
        [DataMember]
        public string SupplierExtraRemark10 { get; set; }
        [ApiMember(Description = "Is Enabled Purchase By Supplier SKU (Y/N)", IsRequired = true)]
        [DataMember]
        public string IsEnablePurchaseBySupplierSKU { get; set; }
        [ApiMember(Description = "Is Enabled Purchase By Location Zone (Y/N)", IsRequired = true)]
        [DataMember]
        public string IsEnablePurchaseByLocationZone { get; set; }
        [ApiMember(Description = "Location Zone ID", IsRequired = false)]
        [DataMember]
        public string AcLocationZoneID { get; set; }
        [ApiMember(Description = "Is Enabled Purchase By Minimum Order Value (Y/N)", IsRequired = true)]
        [DataMember]
        public string IsEnablePurchaseByMinimumOrderValue { get; set; }
        /// <summary>
        /// This value is read alongside the flag above. The flag is a string and the value is a
        /// decimal that defaults to 0, so a record with the flag set to Y and no value set reads as
        /// a minimum of 0.
        /// </summary>
        [ApiMember(Description = "Minimum Order Value", IsRequired = true)]
        [DataMember]
        public decimal MinimumOrderValue { get; set; }
        [ApiMember(Description = "Is Enabled Purchase Expiry (Y/N)", IsRequired = true)]
        [DataMember]
        public string IsEnablePurchaseExpiry { get; set; }
        /// <summary>
        /// This is a whole-day count that defaults to 0. No range is enforced here, so this class
        /// accepts a negative count.
        /// </summary>
        [ApiMember(Description = "Purchase Expiry Days", IsRequired = true)]
        [DataMember]
        public int PurchaseExpiryDays { get; set; }
        [ApiMember(Description = "Is Enabled Void Expired Purchase (Y/N)", IsRequired = true)]
        [DataMember]
        public string IsEnableVoidExpiredPurchase { get; set; }
        [ApiMember(Description = "Is Enabled Purchase Limit (Y/N)", IsRequired = true)]
        [DataMember]
        public string IsEnablePurchaseLimit { get; set; }
        /// <summary>
        /// The purchase limit and its balance are two independent decimals. Nothing in this class
        /// recalculates the balance when the limit changes.
        /// </summary>
        [ApiMember(Description = "Purchase Limit Amount (Local)", IsRequired = true)]
        [DataMember]
        public decimal LocalPurchaseLimit { get; set; }
        [ApiMember(Description = "Purchase Limit Balance Amount (Local)", IsRequired = true)]
        [DataMember]
        public decimal LocalPurchaseBalance { get; set; }
        [ApiMember(Description = "Whastapp Number", IsRequired = false)]
        [DataMember]
        public string WhatsAppID { get; set; }
        /// <summary>
        /// From here on, the ApiMember attributes omit IsRequired, which leaves it at its default
        /// of false. The e-invoice fields therefore all appear as optional in API metadata.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Name")]
        [DataMember]
        public string EInvoiceRegName { get; set; }
        [ApiMember(Description = "E-Invoice Registration TIN")]
        [DataMember]
        public string EInvoiceRegTIN { get; set; }
        [ApiMember(Description = "E-Invoice Registration Number")]
        [DataMember]
        public string EInvoiceRegNumber { get; set; }
        [ApiMember(Description = "Is Malaysian")]
        [DataMember]
        public string EInvoiceIsMalaysian { get; set; }
        [ApiMember(Description = "Registration Type")]
        [DataMember]
        public string EInvoiceRegType { get; set; }
        /// <summary>
        /// Each registration type has its own number property. The NRIC, passport, BRN and army
        /// numbers are stored side by side rather than in one field keyed by EInvoiceRegType, so
        /// changing the type does not clear the other numbers.
        /// </summary>
        [ApiMember(Description = "Registration Number NRIC")]
        [DataMember]
        public string EInvoiceRegNumber_NRIC { get; set; }
        [ApiMember(Description = "Registration Number Passport")]
        [DataMember]
        public string EInvoiceRegNumber_PASSPORT { get; set; }
        [ApiMember(Description = "Registration Number BRN")]
        [DataMember]
        public string EInvoiceRegNumber_BRN { get; set; }
        [ApiMember(Description = "Registration Number Army")]
        [DataMember]
        public string EInvoiceRegNumber_ARMY { get; set; }
        [ApiMember(Description = "Registration SST Number")]
        [DataMember]
        public string EInvoiceRegSSTNumber { get; set; }
        [ApiMember(Description = "Tourism Tax Registration Number")]
        [DataMember]
        public string EInvoiceRegTourismTaxRegNumber { get; set; }
        [ApiMember(Description = "Registration Email")]
        [DataMember]
        public string EInvoiceRegEmail { get; set; }
        [ApiMember(Description = "MSIC ID Supplier")]
        [DataMember]
        public string AcEInvoiceSupplierMSICID { get; set; }
        [ApiMember(Description = "Business Activity Description Supplier")]
        [DataMember]
        public string EInvoiceRegBusinessActivityDescription { get; set; }
        [ApiMember(Description = "Contact Number Supplier")]
        [DataMember]
        public string EInvoiceRegContactNumber { get; set; }
        [ApiMember(Description = "Address Line 0 Supplier")]
        [DataMember]
        public string EInvoiceAddressLine0 { get; set; }
        [ApiMember(Description = "Address Line 1 Supplier")]
        [DataMember]
        public string EInvoiceAddressLine1 { get; set; }
        [ApiMember(Description = "Address Line 2 Supplier")]
        [DataMember]
        public string EInvoiceAddressLine2 { get; set; }
        [ApiMember(Description = "Postal Zone Supplier")]
        [DataMember]
        public string EInvoiceAddressPostalZone { get; set; }
        [ApiMember(Description = "City Name Supplier")]
        [DataMember]
        public string EInvoiceAddressCityName { get; set; }
        [ApiMember(Description = "State ID Supplier")]
        [DataMember]
        public string AcEInvoiceAddressStateID { get; set; }
        [ApiMember(Description = "Country ID Supplier")]
        [DataMember]
        public string AcEInvoiceAddressCountryID { get; set; }
        /// <summary>
        /// The TIN validation flags are strings like the other yes/no fields. The outcome flag and
        /// the fields below record a validation attempt, and nothing here keeps them consistent
        /// with one another.
        /// </summary>
        [ApiMember(Description = "Is Enabled TIN Validation")]
        [DataMember]
        public string EInvoiceIsEnabledTINValidation { get; set; }
        [ApiMember(Description = "Is Enabled Auto TIN Validation")]
        [DataMember]
        public string EInvoiceIsEnabledAutoTINValidation { get; set; }
        [ApiMember(Description = "Is TIN Validate Success")]
        [DataMember]
        public string EInvoiceIsTINValidateSuccess { get; set; }
        /// <summary>
        /// Unlike CreateDate and EditDate, this timestamp is nullable. Null can therefore mark a
        /// TIN that has never been validated, instead of relying on DateTime.MinValue.
        /// </summary>
        [ApiMember(Description = "TIN Validate DateTime")]
        [DataMember]
        public DateTime? EInvoiceTINValidateDateTime { get; set; }
        [ApiMember(Description = "TIN Validate By")]
        [DataMember]
        public string EInvoiceTINValidateBy { get; set; }
        /// <summary>
        /// The request and response bodies are kept whole as strings, with no size limit in this
        /// class. Together with the response status and the process log, they let a record carry
        /// the full text of a validation exchange.
        /// </summary>
        [ApiMember(Description = "TIN Validate Request Body")]
        [DataMember]
        public string EInvoiceTINValidateRequestBody { get; set; }
        [ApiMember(Description = "TIN Validate Response Body")]
        [DataMember]
        public string EInvoiceTINValidateResponseBody { get; set; }
        [ApiMember(Description = "TIN Validate Response Status")]
        [DataMember]
        public string EInvoiceTINValidateResponseStatus { get; set; }
        [ApiMember(Description = "TIN Validate Process Log")]
        [DataMember]
        public string EInvoiceTINValidateProcessLog { get; set; }
        /// <summary>
        /// Self-billed supplier status for e-invoicing is held separately from IsGSTSelfBilled, and
        /// this class does not set either one from the other.
        /// </summary>
        [ApiMember(Description = "Is Self Billed Supplier")]
        [DataMember]
        public string EInvoiceIsSelfBilledSupplier { get; set; }
    }
}
