/*
 * Maps one customer row for OrmLite and for ServiceStack's data-contract serialization.
 * AcCustomerID is the primary key, and every property except ShipToAddresses is treated as a
 * column; ShipToAddresses is carried only in serialized payloads. Yes/no settings are stored as
 * strings, dates as non-nullable DateTime, and money and point figures as decimal. The class holds
 * these values without checking them. The ApiMember marks are metadata for the API description,
 * giving each field its text and required flag.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
  [DataContract]
  public class AcCustomer
  {
    /// <summary>
    /// OrmLite uses this string as the row key, so two instances with the same ID address the same
    /// row.
    /// </summary>
    [PrimaryKey]
    [ApiMember(Description = "Customer ID", IsRequired = true)]
    [DataMember]
    public string AcCustomerID { get; set; }

    [ApiMember(Description = "Customer Name", IsRequired = true)]
    [DataMember]
    public string AcCustomerName { get; set; }

    [ApiMember(Description = "Term ID", IsRequired = true)]
    [DataMember]
    public string AcTermID { get; set; }

    [ApiMember(Description = "Area ID", IsRequired = true)]
    [DataMember]
    public string AcAreaID { get; set; }

    /// <summary>
    /// AcCusGroupID and AcCusUDGroupID are separate plain strings; AcCusUDGroupID takes the same
    /// kind of value as the key of AcCusUDGroup.
    /// </summary>
    [ApiMember(Description = "Customer Group ID", IsRequired = true)]
    [DataMember]
    public string AcCusGroupID { get; set; }

    [ApiMember(Description = "Customer User Define Group ID", IsRequired = true)]
    [DataMember]
    public string AcCusUDGroupID { get; set; }

    [ApiMember(Description = "Billing Address 1")]
    [DataMember]
    public string BillingAddress1 { get; set; }

    [ApiMember(Description = "Billing Address 2")]
    [DataMember]
    public string BillingAddress2 { get; set; }

    [ApiMember(Description = "Billing Address 3")]
    [DataMember]
    public string BillingAddress3 { get; set; }

    [ApiMember(Description = "Billing Address 4")]
    [DataMember]
    public string BillingAddress4 { get; set; }

    [ApiMember(Description = "Billing Phone 1")]
    [DataMember]
    public string BillingTel1 { get; set; }

    [ApiMember(Description = "Billing Phone 2")]
    [DataMember]
    public string BillingTel2 { get; set; }

    [ApiMember(Description = "Billing Fax 1")]
    [DataMember]
    public string BillingFax1 { get; set; }

    [ApiMember(Description = "Billing Fax 2")]
    [DataMember]
    public string BillingFax2 { get; set; }

    [ApiMember(Description = "Billing Postal Code")]
    [DataMember]
    public string BillingPostalCode { get; set; }

    [ApiMember(Description = "Billing Contact 1")]
    [DataMember]
    public string BillingContact1 { get; set; }

    [ApiMember(Description = "Billing Contact 2")]
    [DataMember]
    public string BillingContact2 { get; set; }

    [ApiMember(Description = "Billing Email Address")]
    [DataMember]
    public string BillingEmail { get; set; }

    [ApiMember(Description = "Billing Home Page")]
    [DataMember]
    public string BillingHomePage { get; set; }

    /// <summary>
    /// The flag is a string with the expected values Y or N; any other text is stored as given.
    /// </summary>
    [ApiMember(Description = "Is Active? (Y/N)", IsRequired = true)]
    [DataMember]
    public string IsActive { get; set; }

    [ApiMember(Description = "Notes")]
    [DataMember]
    public string Notes { get; set; }

    [ApiMember(Description = "Create By", IsRequired = true)]
    [DataMember]
    public string CreateBy { get; set; }

    /// <summary>
    /// Because DateTime is a value type, a customer created without setting this field carries
    /// DateTime.MinValue, not null.
    /// </summary>
    [ApiMember(Description = "Create Date & Time", IsRequired = true)]
    [DataMember]
    public DateTime CreateDate { get; set; }

    [ApiMember(Description = "Edit By", IsRequired = true)]
    [DataMember]
    public string EditBy { get; set; }

    [ApiMember(Description = "Edit Date", IsRequired = true)]
    [DataMember]
    public DateTime EditDate { get; set; }

    /// <summary>
    /// The description gives 0 as the default, which matches what a new instance holds before Stamp
    /// is assigned.
    /// </summary>
    [ApiMember(Description = "Record Stamp. Default 0", IsRequired = true)]
    [DataMember]
    public int Stamp { get; set; }

    [ApiMember(Description = "Customer Nickname")]
    [DataMember]
    public string AcCustomerNickName { get; set; }

    /// <summary>
    /// DateOfBirth is optional in the API metadata but cannot be null here, so an unknown birth
    /// date holds DateTime.MinValue.
    /// </summary>
    [ApiMember(Description = "Date of Birth")]
    [DataMember]
    public DateTime DateOfBirth { get; set; }

    [ApiMember(Description = "Is Member? (Y/N)", IsRequired = true)]
    [DataMember]
    public string IsMember { get; set; }

    [ApiMember(Description = "Gender (M/F)", IsRequired = true)]
    [DataMember]
    public string Gender { get; set; }

    [ApiMember(Description = "Member Number")]
    [DataMember]
    public string MemberNo { get; set; }

    [ApiMember(Description = "Mobile Number")]
    [DataMember]
    public string MobileNo { get; set; }

    [ApiMember(Description = "Identity Number")]
    [DataMember]
    public string IdentityNo { get; set; }

    [ApiMember(Description = "Member Join Date", IsRequired = true)]
    [DataMember]
    public DateTime MemberJoinDate { get; set; }

    /// <summary>
    /// The join, expiry and marriage dates are all non-nullable, so a customer who is not a member
    /// still carries DateTime values in these fields.
    /// </summary>
    [ApiMember(Description = "Member Expiry Date", IsRequired = true)]
    [DataMember]
    public DateTime MemberExpireDate { get; set; }

    [ApiMember(Description = "Member Marriage Date", IsRequired = true)]
    [DataMember]
    public DateTime MemberMarriageDate { get; set; }

    [ApiMember(Description = "Member Ethnic (Race) ID", IsRequired = true)]
    [DataMember]
    public string AcMemberEthnicID { get; set; }

    [ApiMember(Description = "Member Income ID", IsRequired = true)]
    [DataMember]
    public string AcMemberIncomeID { get; set; }

    [ApiMember(Description = "Member Occupation ID, IsRequired = true")]
    [DataMember]
    public string AcMemberOccupationID { get; set; }

    /// <summary>
    /// Points are decimal rather than int, so fractional balances such as 12.5 are kept exactly.
    /// </summary>
    [ApiMember(Description = "Member Point Balance", IsRequired = true)]
    [DataMember]
    public decimal MemberPointBalance { get; set; }

    [ApiMember(Description = "Member Accumulated Point", IsRequired = true)]
    [DataMember]
    public decimal MemberPointAccumulated { get; set; }

    /// <summary>
    /// The code is held as a string, so "3" is a valid value but 3 is not; the range of 1 to 5 is
    /// documented only in the description.
    /// </summary>
    [ApiMember(Description = "Price Code. (Value valid from 1 - 5)", IsRequired = true)]
    [DataMember]
    public string PriceCode { get; set; }

    [ApiMember(Description = "Salesman ID", IsRequired = true)]
    [DataMember]
    public string AcSalesmanID { get; set; }

    [ApiMember(Description = "Is GST Registered. (Y/N)", IsRequired = true)]
    [DataMember]
    public string IsGSTRegister { get; set; }

    [ApiMember(Description = "GST Registration Number")]
    [DataMember]
    public string GSTRegisterNumber { get; set; }

    [ApiMember(Description = "Business Registration Number")]
    [DataMember]
    public string BusinessRegisterNumber { get; set; }

    [ApiMember(Description = "Currency ID", IsRequired = true)]
    [DataMember]
    public string AcCurrencyID { get; set; }

    [ApiMember(Description = "Is Allow Print Statement? (Y/N)", IsRequired =true)]
    [DataMember]
    public string IsAllowPrintStatement { get; set; }

    [ApiMember(Description = "Is Allow Exceed Credit Term? (Y/N)", IsRequired = true)]
    [DataMember]
    public string IsAllowExceedCreditTerm { get; set; }

    [ApiMember(Description = "Is Allow Exceed Credit Limit? (Y/N)", IsRequired = true)]
    [DataMember]
    public string IsAllowExceedCreditLimit { get; set; }

    /// <summary>
    /// The limit and the outstanding amount are both in local currency, separate from AcCurrencyID;
    /// the two IsAllowExceed flags above sit beside them as Y/N strings.
    /// </summary>
    [ApiMember(Description = "Credit Limit Amount (Local Currency)", IsRequired = true)]
    [DataMember]
    public decimal LocalCreditLimit { get; set; }

    [ApiMember(Description = "Outstanding Amount (Local Currency)", IsRequired = true)]
    [DataMember]
    public decimal LocalBalanceAmount { get; set; }

    [ApiMember(Description = "Tax ID")]
    [DataMember]
    public string AcTaxID { get; set; }

    [ApiMember(Description = "Is Allow Credit Sales at Point of Sales? (Y/N)", IsRequired = true)]
    [DataMember]
    public string IsAllowCreditSalesForPOS { get; set; }

    [ApiMember(Description = "Notes")]
    [DataMember]
    public string MemberNotes { get; set; }

    [ApiMember(Description = "INCard Package ID")]
    [DataMember]
    public string AcINCardPackageID { get; set; }

    /// <summary>
    /// The description says this defaults to the customer's own ID, but the class does not copy
    /// AcCustomerID into it, so a new instance holds null.
    /// </summary>
    [ApiMember(Description = "Parent Customer ID. Default to Customer ID", IsRequired = true)]
    [DataMember]
    public string AcCustomerIDParentID { get; set; }

    [ApiMember(Description = "Sales Tax Registration Number")]
    [DataMember]
    public string TaxSLTRegistrationNo { get; set; }

    [ApiMember(Description = "Service Tax Registration Number")]
    [DataMember]
    public string TaxSVTRegistrationNo { get; set; }

    [ApiMember(Description = "Tax ID for SST")]
    [DataMember]
    public string AcTaxIDSST { get; set; }

    [ApiMember(Description = "SST Exemption Certificate Number")]
    [DataMember]
    public string SSTExemptionCertNumber { get; set; }
    /// <summary>
    /// The e-invoice properties that follow have no ApiMember metadata, so the API description
    /// gives them no text or required flag. They are still serialized and mapped as columns.
    /// </summary>
    [DataMember]
    public string AcEInvoiceAddressCountryID { get; set; }
    [DataMember]
    public string AcEInvoiceAddressStateID { get; set; }
    [DataMember]
    public string AcEInvoiceSupplierMSICID { get; set; }
    [DataMember]
    public string EInvoiceAddressCityName { get; set; }
    [DataMember]
    public string EInvoiceAddressLine0 { get; set; }
    [DataMember]
    public string EInvoiceAddressLine1 { get; set; }
    [DataMember]
    public string EInvoiceAddressLine2 { get; set; }
    [DataMember]
    public string EInvoiceAddressPostalZone { get; set; }
    /// <summary>
    /// These e-invoice flags are strings like the other yes/no fields, not bool.
    /// </summary>
    [DataMember]
    public string EInvoiceIsEnabledAutoTINValidation { get; set; }
    [DataMember]
    public string EInvoiceIsEnabledTINValidation { get; set; }
    [DataMember]
    public string EInvoiceIsMalaysian { get; set; }
    [DataMember]
    public string EInvoiceIsNotApplicable { get; set; }
    [DataMember]
    public string EInvoiceIsTINValidateSuccess { get; set; }
    [DataMember]
    public string EInvoiceRegBusinessActivityDescription { get; set; }
    [DataMember]
    public string EInvoiceRegContactNumber { get; set; }
    [DataMember]
    public string EInvoiceRegEmail { get; set; }
    [DataMember]
    public string EInvoiceRegName { get; set; }
    [DataMember]
    public string EInvoiceRegNumber { get; set; }
    /// <summary>
    /// Each registration number kind has its own column, alongside the general EInvoiceRegNumber
    /// and EInvoiceRegType.
    /// </summary>
    [DataMember]
    public string EInvoiceRegNumber_ARMY { get; set; }
    [DataMember]
    public string EInvoiceRegNumber_BRN { get; set; }
    [DataMember]
    public string EInvoiceRegNumber_NRIC { get; set; }
    [DataMember]
    public string EInvoiceRegNumber_PASSPORT { get; set; }
    [DataMember]
    public string EInvoiceRegSSTNumber { get; set; }
    [DataMember]
    public string EInvoiceRegTIN { get; set; }
    [DataMember]
    public string EInvoiceRegTourismTaxRegNumber { get; set; }
    [DataMember]
    public string EInvoiceRegType { get; set; }
    /// <summary>
    /// Ignore keeps the list out of OrmLite's column mapping, so reading or writing a customer row
    /// does not load or save it; DataMember still lets it travel in requests and responses.
    /// </summary>
    [Ignore]
    [DataMember]
    public System.Collections.Generic.List<AcCusShipToAddressSimple> ShipToAddresses { get; set; }
  }
  
}
