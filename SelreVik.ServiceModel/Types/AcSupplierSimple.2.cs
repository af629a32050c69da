/*
 * Maps a supplier record for OrmLite and ServiceStack. The class-level [Alias] points it at the
 * AcSupplier table, and AcSupplierID is the key. It groups identity and billing contact details,
 * Y/N flags for GST and purchase pricing, SST registration data, and a large set of e-invoice
 * registration and TIN-validation fields. It only holds values: no code here validates formats,
 * enforces the IsRequired metadata, or keeps the related e-invoice fields consistent. Dates are
 * the only non-string members, and only the TIN validation time can be null.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack.DataAnnotations;
using ServiceStack;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// OrmLite reads and writes this type against the AcSupplier table, so every property name must
    /// match a column name in that table.
    /// </summary>
    [Alias("AcSupplier")]
    public class AcSupplierSimple
    {
        /// <summary>
        /// This is the OrmLite primary key, so single-record loads, updates and deletes by ID match
        /// on this string.
        /// </summary>
        [ApiMember(Description="Supplier ID", IsRequired=true)]
        [PrimaryKey]
        [DataMember]
        public string AcSupplierID { get; set; }

        [ApiMember(Description="Supplier Name", IsRequired=true)]
        [DataMember]
        public string AcSupplierName { get; set; }

        [ApiMember(Description="Term ID", IsRequired=true)]
        [DataMember]
        public string AcTermID { get; set; }

        [ApiMember(Description="Supplier Group ID", IsRequired=true)]
        [DataMember]
        public string AcSupGroupID { get; set; }

        [ApiMember(Description="Supplier User Define Group ID", IsRequired=true)]
        [DataMember]
        public string AcSupUDGroupID { get; set; }

        [ApiMember(Description="Billing Address 1")]
        [DataMember]
        public string BillingAddress1 { get; set; }

        [ApiMember(Description="Billing Address 2")]
        [DataMember]
        public string BillingAddress2 { get; set; }

        [ApiMember(Description="Billing Address 3")]
        [DataMember]
        public string BillingAddress3 { get; set; }

        [ApiMember(Description="Billing Address 4")]
        [DataMember]
        public string BillingAddress4 { get; set; }

        [ApiMember(Description="Billing Phone 1")]
        [DataMember]
        public string BillingTel1 { get; set; }

        [ApiMember(Description="Billing Phone 2")]
        [DataMember]
        public string BillingTel2 { get; set; }

        [ApiMember(Description="Billing Fax 1")]
        [DataMember]
        public string BillingFax1 { get; set; }

        [ApiMember(Description="Billing Fax 2")]
        [DataMember]
        public string BillingFax2 { get; set; }

        [ApiMember(Description="Billing Postal Code")]
        [DataMember]
        public string BillingPostalCode { get; set; }

        [ApiMember(Description="Billing Contact 1")]
        [DataMember]
        public string BillingContact1 { get; set; }

        [ApiMember(Description="Billing Contact 2")]
        [DataMember]
        public string BillingContact2 { get; set; }

        [ApiMember(Description="Billing Email Address")]
        [DataMember]
        public string BillingEmail { get; set; }

        [ApiMember(Description="Billing Home Page")]
        [DataMember]
        public string BillingHomePage { get; set; }

        /// <summary>
        /// Flags across this type are "Y"/"N" strings rather than bool. A null or any other text is
        /// stored without complaint, so readers should compare against "Y" explicitly.
        /// </summary>
        [ApiMember(Description="Is Active? (Y/N)", IsRequired=true)]
        [DataMember]
        public string IsActive { get; set; }

        [ApiMember(Description="Notes")]
        [DataMember]
        public string Notes { get; set; }

        /// <summary>
        /// The GST registration number and self-billed approval number below are optional, and
        /// nothing here ties them to these flags. A "Y" flag with no number is not rejected.
        /// </summary>
        [ApiMember(Description="Is GST Registered (Y/N)", IsRequired=true)]
        [DataMember]
        public string IsGSTRegister { get; set; }

        [ApiMember(Description="GST Registration Number", IsRequired=false)]
        [DataMember]
        public string GSTRegisterNumber { get; set; }

        [ApiMember(Description="GST Is Self-billed (Y/N)", IsRequired=true)]
        [DataMember]
        public string IsGSTSelfBilled { get; set; }

        [ApiMember(Description="GST Self-billed Approval Number", IsRequired=false)]
        [DataMember]
        public string GSTSelfBilledApprovalNumber { get; set; }

        [ApiMember(Description="Business Registration Number", IsRequired=false)]
        [DataMember]
        public string BusinessRegisterNumber { get; set; }

        [ApiMember(Description="GST Tax ID", IsRequired=false)]
        [DataMember]
        public string AcTaxID { get; set; }

        [ApiMember(Description="Supplier Nickname", IsRequired=false)]
        [DataMember]
        public string AcSupplierNickName { get; set; }

        /// <summary>
        /// This is a supplier-level Y/N default for whether purchase prices include tax, and it is
        /// stored as a string.
        /// </summary>
        [ApiMember(Description="GST Purchase Price Is Inclusive (Y/N)", IsRequired=true)]
        [DataMember]
        public string PurchasePriceIsGSTInclusive { get; set; }

        [ApiMember(Description="SST Sales Tax Registration Number", IsRequired=false)]
        [DataMember]
        public string TaxSLTRegistrationNo { get; set; }

        [ApiMember(Description="SST Service Tax Registration Number", IsRequired=false)]
        [DataMember]
        public string TaxSVTRegistrationNo { get; set; }

        /// <summary>
        /// The SST tax ID is kept apart from the GST one in AcTaxID, so both can be present on one
        /// supplier.
        /// </summary>
        [ApiMember(Description="SST Tax ID", IsRequired=false)]
        [DataMember]
        public string AcTaxIDSST { get; set; }

        [ApiMember(Description="SST Tax Exemption Certificate Number", IsRequired=false)]
        [DataMember]
        public string SSTExemptionCertNumber { get; set; }

        /// <summary>
        /// The description says WhatsApp number but the property is named WhatsAppID. Both refer to
        /// this one field.
        /// </summary>
        [ApiMember(Description="Whastapp Number", IsRequired=false)]
        [DataMember]
        public string WhatsAppID { get; set; }

        /// <summary>
        /// The e-invoice fields form a separate identity block. The name and address here are not
        /// copied from the billing fields above, so the two sets can differ.
        /// </summary>
        [ApiMember(Description="E-Invoice Registration Name")]
        [DataMember]
        public string EInvoiceRegName { get; set; }

        [ApiMember(Description="E-Invoice Registration TIN")]
        [DataMember]
        public string EInvoiceRegTIN { get; set; }

        [ApiMember(Description="E-Invoice Registration Number")]
        [DataMember]
        public string EInvoiceRegNumber { get; set; }

        /// <summary>
        /// Although this reads as a yes/no question, it is a string like the other flags, with no
        /// type-level restriction on its values.
        /// </summary>
        [ApiMember(Description="Is Malaysian")]
        [DataMember]
        public string EInvoiceIsMalaysian { get; set; }

        /// <summary>
        /// Several registration-number fields follow, one for each identification kind. This class
        /// does not link them to the value of EInvoiceRegType, so callers must choose which one to
        /// fill and read.
        /// </summary>
        [ApiMember(Description="Registration Type")]
        [DataMember]
        public string EInvoiceRegType { get; set; }

        [ApiMember(Description="Registration Number NRIC")]
        [DataMember]
        public string EInvoiceRegNumber_NRIC { get; set; }

        [ApiMember(Description="Registration Number Passport")]
        [DataMember]
        public string EInvoiceRegNumber_PASSPORT { get; set; }

        [ApiMember(Description="Registration Number BRN")]
        [DataMember]
        public string EInvoiceRegNumber_BRN { get; set; }

        [ApiMember(Description="Registration Number Army")]
        [DataMember]
        public string EInvoiceRegNumber_ARMY { get; set; }

        [ApiMember(Description="Registration SST Number")]
        [DataMember]
        public string EInvoiceRegSSTNumber { get; set; }

        [ApiMember(Description="Tourism Tax Registration Number")]
        [DataMember]
        public string EInvoiceRegTourismTaxRegNumber { get; set; }

        [ApiMember(Description="Registration Email")]
        [DataMember]
        public string EInvoiceRegEmail { get; set; }

        /// <summary>
        /// The state and country fields hold IDs rather than names, so they need a matching lookup
        /// value elsewhere to display properly.
        /// </summary>
        [ApiMember(Description="MSIC ID Supplier")]
        [DataMember]
        public string AcEInvoiceSupplierMSICID { get; set; }

        [ApiMember(Description="Business Activity Description Supplier")]
        [DataMember]
        public string EInvoiceRegBusinessActivityDescription { get; set; }

        [ApiMember(Description="Contact Number Supplier")]
        [DataMember]
        public string EInvoiceRegContactNumber { get; set; }

        [ApiMember(Description="Address Line 0 Supplier")]
        [DataMember]
        public string EInvoiceAddressLine0 { get; set; }

        [ApiMember(Description="Address Line 1 Supplier")]
        [DataMember]
        public string EInvoiceAddressLine1 { get; set; }

        [ApiMember(Description="Address Line 2 Supplier")]
        [DataMember]
        public string EInvoiceAddressLine2 { get; set; }

        [ApiMember(Description="Postal Zone Supplier")]
        [DataMember]
        public string EInvoiceAddressPostalZone { get; set; }

        [ApiMember(Description="City Name Supplier")]
        [DataMember]
        public string EInvoiceAddressCityName { get; set; }

        [ApiMember(Description="State ID Supplier")]
        [DataMember]
        public string AcEInvoiceAddressStateID { get; set; }

        [ApiMember(Description="Country ID Supplier")]
        [DataMember]
        public string AcEInvoiceAddressCountryID { get; set; }

        /// <summary>
        /// These two flags control whether TIN checks are enabled and whether they run
        /// automatically. They are just stored values, and nothing in this type runs a check.
        /// </summary>
        [ApiMember(Description="Is Enabled TIN Validation")]
        [DataMember]
        public string EInvoiceIsEnabledTINValidation { get; set; }

        [ApiMember(Description="Is Enabled Auto TIN Validation")]
        [DataMember]
        public string EInvoiceIsEnabledAutoTINValidation { get; set; }

        /// <summary>
        /// This field and the ones after it record the result of a TIN check: who ran it, when, the
        /// raw request and response, the status and a log. Whatever code performs the check sets
        /// all of them.
        /// </summary>
        [ApiMember(Description="Is TIN Validate Success")]
        [DataMember]
        public string EInvoiceIsTINValidateSuccess { get; set; }

        /// <summary>
        /// This is nullable, unlike EditDate, so a supplier whose TIN was never checked can keep
        /// null instead of DateTime.MinValue.
        /// </summary>
        [ApiMember(Description="TIN Validate DateTime")]
        [DataMember]
        public DateTime? EInvoiceTINValidateDateTime { get; set; }

        [ApiMember(Description="TIN Validate By")]
        [DataMember]
        public string EInvoiceTINValidateBy { get; set; }

        /// <summary>
        /// The raw request and response bodies are kept as plain strings, so their size and format
        /// depend entirely on what the validation code stores.
        /// </summary>
        [ApiMember(Description="TIN Validate Request Body")]
        [DataMember]
        public string EInvoiceTINValidateRequestBody { get; set; }

        [ApiMember(Description="TIN Validate Response Body")]
        [DataMember]
        public string EInvoiceTINValidateResponseBody { get; set; }

        [ApiMember(Description="TIN Validate Response Status")]
        [DataMember]
        public string EInvoiceTINValidateResponseStatus { get; set; }

        [ApiMember(Description="TIN Validate Process Log")]
        [DataMember]
        public string EInvoiceTINValidateProcessLog { get; set; }

        [ApiMember(Description="Is Self Billed Supplier")]
        [DataMember]
        public string EInvoiceIsSelfBilledSupplier { get; set; }

        /// <summary>
        /// This is not nullable, so an unset value becomes DateTime.MinValue and is written to the
        /// column as that value.
        /// </summary>
        [ApiMember(Description="EditDate")]
        [DataMember]
        public DateTime EditDate { get; set; }
    }
}
