/*
 * Describes one company record as a plain data type that ServiceStack can serialize in requests
 * and responses and that OrmLite can persist, keyed by AcCompanyID. It holds general identity and
 * address data, followed by a block of e-invoice registration, contact and address fields. Every
 * value, including IDs and flags, is a string, and the class has no behaviour, so no format or
 * required-value checks happen in this type.
 */
using System;
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;
namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// With DataContract on the class, contract-based serializers include only members marked
    /// DataMember. Every property below carries one, so a new property added without it would drop
    /// out of the payload.
    /// </summary>
    [DataContract]
    public class AcCompany
    {
        /// <summary>
        /// IsRequired only describes the field in the API metadata and nothing in this class
        /// enforces it, so a missing value arrives as null. PrimaryKey makes this string the
        /// OrmLite key for this type's table.
        /// </summary>
        [ApiMember(Description = "Company ID", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcCompanyID { get; set; }

        [ApiMember(Description = "Company Name", IsRequired = true)]
        [DataMember]
        public string AcCompanyName { get; set; }

        /// <summary>
        /// The currency is held as an ID string rather than a currency object, so resolving it to a
        /// currency record is left to the caller.
        /// </summary>
        [ApiMember(Description = "Company's Currency ID", IsRequired = true)]
        [DataMember]
        public string AcCurrencyID { get; set; }

        [ApiMember(Description = "Address 1", IsRequired = true)]
        [DataMember]
        public string Address1 { get; set; }

        [ApiMember(Description = "Address 2", IsRequired = true)]
        [DataMember]
        public string Address2 { get; set; }

        [ApiMember(Description = "Address 3", IsRequired = true)]
        [DataMember]
        public string Address3 { get; set; }

        [ApiMember(Description = "Address 4", IsRequired = true)]
        [DataMember]
        public string Address4 { get; set; }

        [ApiMember(Description = "Business Registration Number (BRN)", IsRequired = true)]
        [DataMember]
        public string RegistrationNo { get; set; }

        [ApiMember(Description = "E-Invoice Registration Name", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegName { get; set; }

        [ApiMember(Description = "E-Invoice Registration TIN", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegTIN { get; set; }

        [ApiMember(Description = "E-Invoice Registration Number", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegNumber { get; set; }

        /// <summary>
        /// This is a string rather than a bool, so its accepted values are set by whatever reads
        /// it, not by this type.
        /// </summary>
        [ApiMember(Description = "E-Invoice Buyer Is Malaysian", IsRequired = true)]
        [DataMember]
        public string EInvoiceIsMalaysian { get; set; }

        /// <summary>
        /// Each registration-type variant below has its own optional number field. Nothing here
        /// links the chosen type to which of those fields is filled, so several can be set at once.
        /// </summary>
        [ApiMember(Description = "E-Invoice Buyer Registration Type", IsRequired = true)]
        [DataMember]
        public string EInvoiceRegType { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Registration Number (NRIC)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegNumber_NRIC { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Registration Number (PASSPORT)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegNumber_PASSPORT { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Registration Number (BRN)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegNumber_BRN { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Registration Number (ARMY)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegNumber_ARMY { get; set; }

        [ApiMember(Description = "E-Invoice Registration SST Number", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegSSTNumber { get; set; }

        [ApiMember(Description = "E-Invoice Registration Tourism Tax Registration Number", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegTourismTaxRegNumber { get; set; }

        [ApiMember(Description = "E-Invoice Registration Email", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegEmail { get; set; }
        
        [ApiMember(Description = "E-Invoice Supplier MSIC ID", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceSupplierMSICID { get; set; }

        [ApiMember(Description = "E-Invoice Registration Business Activity Description", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegBusinessActivityDescription { get; set; }

        [ApiMember(Description = "E-Invoice Registration Contact Number", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegContactNumber { get; set; }

        /// <summary>
        /// These e-invoice address fields are separate from Address1 to Address4 and are numbered
        /// from 0, so changing one address leaves the other unchanged.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address Line 0", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressLine0 { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 1", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressLine1 { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 2", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressLine2 { get; set; }

        [ApiMember(Description = "E-Invoice Address Postal Zone", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressPostalZone { get; set; }

        [ApiMember(Description = "E-Invoice Address City Name", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressCityName { get; set; }
        
        /// <summary>
        /// State and country are stored as IDs rather than names, so they must match keys known to
        /// the code that turns them into an address.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address State ID", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressStateID { get; set; }

        [ApiMember(Description = "E-Invoice Address Country ID", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressCountryID { get; set; }
    }
}
