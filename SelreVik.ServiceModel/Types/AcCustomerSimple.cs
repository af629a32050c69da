/*
 * Maps a narrower view of the same AcCustomer table, so an OrmLite insert or update through this
 * type touches only the columns listed here. The audit fields (other than EditDate), Stamp, the
 * credit and tax settings, and the e-invoice fields are left out of such statements. Property
 * names and types match AcCustomer, so values copy across by name. Several fields that are
 * optional on AcCustomer are marked required in this API metadata.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
  // Using this class to set the insert command without 'Customer' (Table name alias).
  [Alias("AcCustomer")]
  public class AcCustomerSimple
  {
    /// <summary>
    /// Same primary key as AcCustomer, so both types address one row through one ID.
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

    [ApiMember(Description = "Is Active? (Y/N)", IsRequired = true)]
    [DataMember]
    public string IsActive { get; set; }

    [ApiMember(Description = "Notes")]
    [DataMember]
    public string Notes { get; set; }

    /// <summary>
    /// Nickname, date of birth, member number and identity number are flagged required here but not
    /// on AcCustomer; the flags only change the API description.
    /// </summary>
    [ApiMember(Description = "Customer Nickname", IsRequired = true)]
    [DataMember]
    public string AcCustomerNickName { get; set; }

    /// <summary>
    /// DateOfBirth and the member dates are non-nullable, so an insert through this type always
    /// writes a date value, DateTime.MinValue if none was set.
    /// </summary>
    [ApiMember(Description = "Date of Birth", IsRequired = true)]
    [DataMember]
    public DateTime DateOfBirth { get; set; }

    [ApiMember(Description = "Is Member? (Y/N)", IsRequired = true)]
    [DataMember]
    public string IsMember { get; set; }

    [ApiMember(Description = "Gender (M/F)", IsRequired = true)]
    [DataMember]
    public string Gender { get; set; }

    [ApiMember(Description = "Member Number", IsRequired = true)]
    [DataMember]
    public string MemberNo { get; set; }

    [ApiMember(Description = "Mobile Number")]
    [DataMember]
    public string MobileNo { get; set; }

    [ApiMember(Description = "Identity Number", IsRequired = true)]
    [DataMember]
    public string IdentityNo { get; set; }

    [ApiMember(Description = "Member Join Date", IsRequired = true)]
    [DataMember]
    public DateTime MemberJoinDate { get; set; }

    [ApiMember(Description = "Member Expiry Date", IsRequired = true)]
    [DataMember]
    public DateTime MemberExpireDate { get; set; }

    [ApiMember(Description = "Member Ethnic (Race) ID", IsRequired = true)]
    [DataMember]
    public string AcMemberEthnicID { get; set; }

    [ApiMember(Description = "Member Income ID", IsRequired = true)]
    [DataMember]
    public string AcMemberIncomeID { get; set; }

    [ApiMember(Description = "Member Occupation ID", IsRequired = true)]
    [DataMember]
    public string AcMemberOccupationID { get; set; }

    /// <summary>
    /// Kept as a string, as on AcCustomer; the range of 1 to 5 is not checked here.
    /// </summary>
    [ApiMember(Description = "Price Code. (Value valid from 1 - 5)", IsRequired = true)]
    [DataMember]
    public string PriceCode { get; set; }

    [ApiMember(Description = "Salesman ID", IsRequired = true)]
    [DataMember]
    public string AcSalesmanID { get; set; }

    [ApiMember(Description = "Notes")]
    [DataMember]
    public string MemberNotes { get; set; }

    /// <summary>
    /// EditDate is the only audit field in this type, so saving through it can set the edit time
    /// but never CreateBy, CreateDate, EditBy or Stamp.
    /// </summary>
    [ApiMember(Description="EditDate")]
    [DataMember]
    public DateTime EditDate { get; set; }

  }
}
