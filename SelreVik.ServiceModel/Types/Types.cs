/*
 * Plain data shapes used both as ServiceStack API contracts and as OrmLite table mappings, with no
 * behaviour of their own: ApiMember attributes feed the API metadata, while PrimaryKey, Alias and
 * Ignore steer how OrmLite maps each class to a table. Customer, location, payment, cashier and
 * POS menu records are flat property bags. The three member lookup classes (ethnic, income,
 * occupation) share one layout of ID, description and audit columns, and AcPOSMenuCategoryAs joins
 * a menu ID to a category ID with a page slot. Yes/no flags are one-letter strings rather than
 * bools, and dates are non-nullable DateTime values.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// OrmLite reads and writes this class against the AcCustomer table because of the Alias, so
    /// renaming the class does not move the data. The class carries no DataContract attribute even
    /// though every property is marked DataMember.
    /// </summary>
    [Alias("AcCustomer")]
    public class AcCustomerSimple
    {
        /// <summary>
        /// Primary key for OrmLite, so inserts and updates match rows on this string. IsRequired
        /// only marks the field as required in the API metadata; nothing in this class rejects a
        /// null or empty ID.
        /// </summary>
        [ApiMember(Description = "Customer ID", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcCustomerID { get; set; }

        [ApiMember(Description = "Customer Name", IsRequired = true)]
        [DataMember]
        public string AcCustomerName { get; set; }

        /// <summary>
        /// The term, area, group and user-defined group IDs are plain strings. Nothing here checks
        /// that they name existing records, so a wrong ID is stored as sent.
        /// </summary>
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

        /// <summary>
        /// The four billing address lines are separate columns rather than a list, so an address
        /// longer than four lines has nowhere to go in this shape.
        /// </summary>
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
        /// Stored as a one-letter string, not a bool, so any string other than the documented Y or
        /// N still deserializes and can be saved.
        /// </summary>
        [ApiMember(Description = "Is Active? (Y/N)", IsRequired = true)]
        [DataMember]
        public string IsActive { get; set; }

        [ApiMember(Description = "Notes")]
        [DataMember]
        public string Notes { get; set; }

        [ApiMember(Description = "Customer Nickname", IsRequired = true)]
        [DataMember]
        public string AcCustomerNickName { get; set; }

        /// <summary>
        /// DateTime is a non-nullable value type, so a request that leaves this out deserializes as
        /// DateTime.MinValue rather than null. Code reading the field cannot tell a missing date
        /// from that value. The same holds for MemberJoinDate, MemberExpireDate and EditDate.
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

        /// <summary>
        /// MemberNo and IdentityNo are separate columns. Nothing in this class keeps them unique or
        /// ties either one to AcCustomerID.
        /// </summary>
        [ApiMember(Description = "Member Number", IsRequired = true)]
        [DataMember]
        public string MemberNo { get; set; }

        [ApiMember(Description = "Mobile Number")]
        [DataMember]
        public string MobileNo { get; set; }

        [ApiMember(Description = "Identity Number", IsRequired = true)]
        [DataMember]
        public string IdentityNo { get; set; }

        /// <summary>
        /// Nothing here checks that the join date comes before the expiry date, so a record whose
        /// expiry precedes its join date is accepted and saved as given.
        /// </summary>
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
        /// Kept as a string even though the documented range is numeric. A value such as "7" or "A"
        /// passes deserialization, because this class does no range check.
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
        /// No audit-by fields sit alongside this date in the customer shape, unlike the member
        /// lookup classes further down.
        /// </summary>
        [ApiMember(Description = "EditDate")]
        [DataMember]
        public DateTime EditDate { get; set; }


        /// <summary>
        /// The E-Invoice fields below carry a DataType string and IsRequired = false. DataType only
        /// labels the column width for API metadata; nothing in this class trims or rejects values
        /// longer than the stated NVARCHAR length.
        /// </summary>
        [ApiMember(Description = "E-Invoice Is Not Applicable. Y/N", DataType = "NVARCHAR(1)", IsRequired = false)]
        [DataMember]
        public string EInvoiceIsNotApplicable { get; set; }


        [ApiMember(Description = "E-Invoice Registration Name", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegName { get; set; }

        /// <summary>
        /// The TIN, registration number, SST number and tourism tax number are all free text. Their
        /// format depends on EInvoiceRegType, but nothing here ties the two together.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration TIN (BRN/PASSPORT/NRIC/ARMY)", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegTIN { get; set; }

        [ApiMember(Description = "E-Invoice Registration Number", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegNumber { get; set; }

        [ApiMember(Description = "Is Malaysian (Y/N)", DataType = "NVARCHAR(1)", IsRequired = false)]
        [DataMember]
        public string EInvoiceIsMalaysian { get; set; }

        [ApiMember(Description = "E-Invoice Registration Type", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegType { get; set; }

        [ApiMember(Description = "E-Invoice Registration SST Number", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegSSTNumber { get; set; }

        [ApiMember(Description = "E-Invoice Registration Tourism Tax Number", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegTourismTaxRegNumber { get; set; }

        [ApiMember(Description = "E-Invoice Registration Email", DataType = "NVARCHAR(320)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegEmail { get; set; }

        /// <summary>
        /// AcEInvoiceSupplierMSICID and the State and Country IDs at the end of the class are codes
        /// held as strings. Nothing in this class checks them against any list of valid values.
        /// </summary>
        [ApiMember(Description = "Supplier MSIC ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceSupplierMSICID { get; set; }

        [ApiMember(Description = "Business Activity Description", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegBusinessActivityDescription { get; set; }

        [ApiMember(Description = "Contact Number", DataType = "NVARCHAR(15)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegContactNumber { get; set; }

        /// <summary>
        /// These E-Invoice address lines are separate from the Billing address fields above.
        /// Filling one set does not fill the other.
        /// </summary>
        [ApiMember(Description = "Address Line 0", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressLine0 { get; set; }

        [ApiMember(Description = "Address Line 1", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressLine1 { get; set; }

        [ApiMember(Description = "Address Line 2", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressLine2 { get; set; }

        [ApiMember(Description = "Postal Zone", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressPostalZone { get; set; }

        [ApiMember(Description = "City Name", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressCityName { get; set; }

        [ApiMember(Description = "State ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressStateID { get; set; }

        [ApiMember(Description = "Country ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressCountryID { get; set; }

        /// <summary>
        /// Ignore makes OrmLite skip this property on every read and write against AcCustomer, so a
        /// customer loaded through OrmLite comes back with this list null. The value only travels
        /// in API payloads. Null and an empty list mean different things on update, so giving this
        /// property a default empty list would turn leave-as-is into remove-all.
        /// </summary>
        [ApiMember(Description = "Customer shipping (Ship To) address details, ordered by ItemDisplaySeq. On update, omit this element (null) to leave the existing shipping details untouched; supply an empty array to remove all of them", IsRequired = false)]
        [Ignore]
        [DataMember]
        public List<AcCusShipToAddressSimple> ShipToAddresses { get; set; }
    }

    /// <summary>
    /// DataContract is present here, so data-contract serializers take only the DataMember
    /// properties. Every property in this class is marked, so all of them are included.
    /// </summary>
    [DataContract]
    public class AcLocation
    {
        /// <summary>
        /// String primary key. AcCompanyID is stored beside it, but nothing here makes the pair
        /// unique together.
        /// </summary>
        [ApiMember(Description = "Location ID", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcLocationId { get; set; }

        [ApiMember(Description = "Description", IsRequired = true)]
        [DataMember]
        public string AcLocationDesc { get; set; }

        [ApiMember(Description = "Company ID", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }

        [ApiMember(Description = "Address 1", IsRequired = false)]
        [DataMember]
        public string Address1 { get; set; }

        [ApiMember(Description = "Address 2", IsRequired = false)]
        [DataMember]
        public string Address2 { get; set; }

        [ApiMember(Description = "Address 3", IsRequired = false)]
        [DataMember]
        public string Address3 { get; set; }

        [ApiMember(Description = "Address 4", IsRequired = false)]
        [DataMember]
        public string Address4 { get; set; }

        [ApiMember(Description = "Phone 1", IsRequired = false)]
        [DataMember]
        public string Phone1 { get; set; }

        [ApiMember(Description = "Phone 2", IsRequired = false)]
        [DataMember]
        public string Phone2 { get; set; }

        [ApiMember(Description = "Fax Number", IsRequired = false)]
        [DataMember]
        public string Fax { get; set; }

        [ApiMember(Description = "Contact 1", IsRequired = false)]
        [DataMember]
        public string Contact1 { get; set; }

        [ApiMember(Description = "Contact 2", IsRequired = false)]
        [DataMember]
        public string Contact2 { get; set; }

        [ApiMember(Description = "Attention", IsRequired = false)]
        [DataMember]
        public string Attention { get; set; }

        /// <summary>
        /// Unlike the customer flag, the description gives no Y/N hint and IsRequired is false, so
        /// null is a legal value for this field.
        /// </summary>
        [ApiMember(Description = "Active?", IsRequired = false)]
        [DataMember]
        public string IsActive { get; set; }

        /// <summary>
        /// Each day has a From and To string with no declared format. Nothing compares the two, so
        /// a To time earlier than its From time, or a closed day left null, is accepted as given.
        /// All fourteen fields follow this pattern.
        /// </summary>
        [ApiMember(Description = "Business Hours Monday From", IsRequired = false)]
        [DataMember]
        public string BusinessHourMonFrom { get; set; }

        [ApiMember(Description = "Business Hours Monday To", IsRequired = false)]
        [DataMember]
        public string BusinessHourMonTo { get; set; }

        [ApiMember(Description = "Business Hours Tuesday From", IsRequired = false)]
        [DataMember]
        public string BusinessHourTueFrom { get; set; }

        [ApiMember(Description = "Business Hours Tuesday To", IsRequired = false)]
        [DataMember]
        public string BusinessHourTueTo { get; set; }

        [ApiMember(Description = "Business Hours Wednesday From", IsRequired = false)]
        [DataMember]
        public string BusinessHourWedFrom { get; set; }

        [ApiMember(Description = "Business Hours Wednesday To", IsRequired = false)]
        [DataMember]
        public string BusinessHourWedTo { get; set; }

        [ApiMember(Description = "Business Hours Thursday From", IsRequired = false)]
        [DataMember]
        public string BusinessHourThuFrom { get; set; }

        [ApiMember(Description = "Business Hours Thursday To", IsRequired = false)]
        [DataMember]
        public string BusinessHourThuTo { get; set; }

        [ApiMember(Description = "Business Hours Friday From", IsRequired = false)]
        [DataMember]
        public string BusinessHourFriFrom { get; set; }

        [ApiMember(Description = "Business Hours Friday To", IsRequired = false)]
        [DataMember]
        public string BusinessHourFriTo { get; set; }

        [ApiMember(Description = "Business Hours Saturday From", IsRequired = false)]
        [DataMember]
        public string BusinessHourSatFrom { get; set; }

        [ApiMember(Description = "Business Hours Saturday To", IsRequired = false)]
        [DataMember]
        public string BusinessHourSatTo { get; set; }

        [ApiMember(Description = "Business Hours Sunday From", IsRequired = false)]
        [DataMember]
        public string BusinessHourSunFrom { get; set; }

        [ApiMember(Description = "Business Hours Sunday To", IsRequired = false)]
        [DataMember]
        public string BusinessHourSunTo { get; set; }
    }

    /// <summary>
    /// The three member lookup classes share the same layout: an ID key, a description, then
    /// CreateBy, CreateDate, EditBy, EditDate and Stamp.
    /// </summary>
    [DataContract]
    public class AcMemberEthnic
    {
        [ApiMember(Description = "Member Ethnic ID", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcMemberEthnicID { get; set; }

        [ApiMember(Description = "Description", IsRequired = true)]
        [DataMember]
        public string AcMemberEthnicDesc { get; set; }

        /// <summary>
        /// The audit fields have no ApiMember attribute, so they are absent from the documented API
        /// fields while still being serialized and stored. CreateDate and EditDate default to
        /// DateTime.MinValue when not supplied.
        /// </summary>
        [DataMember]
        public string CreateBy { get; set; }

        [DataMember]
        public DateTime CreateDate { get; set; }

        [DataMember]
        public string EditBy { get; set; }

        [DataMember]
        public DateTime EditDate { get; set; }

        [DataMember]
        public int Stamp { get; set; }
    }

    [DataContract]
    public class AcMemberIncome
    {
        /// <summary>
        /// The value of this key is what AcCustomerSimple.AcMemberIncomeID refers to. Nothing in
        /// either class enforces that link.
        /// </summary>
        [ApiMember(Description = "Member Income ID", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcMemberIncomeID { get; set; }

        [ApiMember(Description = "Description", IsRequired = true)]
        [DataMember]
        public string AcMemberIncomeDesc { get; set; }

        [DataMember]
        public string CreateBy { get; set; }

        [DataMember]
        public DateTime CreateDate { get; set; }

        [DataMember]
        public string EditBy { get; set; }

        [DataMember]
        public DateTime EditDate { get; set; }

        [DataMember]
        public int Stamp { get; set; }
    }


    [DataContract]
    public class AcMemberOccupation
    {
        /// <summary>
        /// The value of this key is what AcCustomerSimple.AcMemberOccupationID refers to. As with
        /// the other lookups, the reference is kept only by matching strings.
        /// </summary>
        [ApiMember(Description = "Member Occupation ID", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcMemberOccupationID { get; set; }

        [ApiMember(Description = "Description", IsRequired = true)]
        [DataMember]
        public string AcMemberOccupationDesc { get; set; }

        [DataMember]
        public string CreateBy { get; set; }

        [DataMember]
        public DateTime CreateDate { get; set; }

        [DataMember]
        public string EditBy { get; set; }

        [DataMember]
        public DateTime EditDate { get; set; }

        [DataMember]
        public int Stamp { get; set; }
    }

    /// <summary>
    /// Wrapper whose only content is one header object. It has no PrimaryKey of its own, and the
    /// header property documents AcALROVIKSalesReconID as the key.
    /// </summary>
    public class ALROVIKSalesReconSimple
    {
        /// <summary>
        /// The explicit parameterless constructor leaves DocumentHeader null. Any caller or
        /// serializer that builds this type must set the header before reading its fields.
        /// </summary>
        public ALROVIKSalesReconSimple() { }

        /// <summary>
        /// The DataType value here is a label for the API metadata, not a SQL column type.
        /// </summary>
        [ApiMember(Description = "ALROVIK Sales Recon Header - Primary Key: AcALROVIKSalesReconID", DataType = "DocumentHeader", IsRequired = true)]
        [DataMember]
        public AcALROVIKSalesRecon DocumentHeader { get; set; }
    }

    /// <summary>
    /// No DataMember attributes appear in this class or in the POS and cashier classes that follow.
    /// Their shape on the wire therefore comes from their public properties alone.
    /// </summary>
    public class AcPayment
    {  
        [ApiMember(Description = "Payment Code", DataType = "NVARCHAR(10)")]
        [PrimaryKey]
        public string AcPaymentCode { get; set; }

        [ApiMember(Description = "Payment Description", DataType = "NVARCHAR(100)")]
        public string AcPaymentDesc { get; set; }

        [ApiMember(Description = "Payment Type", DataType = "NVARCHAR(20)")]
        public string PaymentType { get; set; }

        [ApiMember(Description = "Active (Y/N)", DataType = "NVARCHAR(1)")]
        public string Active { get; set; }

        /// <summary>
        /// A decimal defaults to 0 when omitted, so a payment code without a value looks the same
        /// as one worth zero. Numeric(18,2) describes two decimal places, but this class does no
        /// rounding, so a value such as 10.005 is kept until storage handles it.
        /// </summary>
        [ApiMember(Description = "Payment Value of the code. Typically applicable to Payment Type = 'CASH'", DataType = "Numeric(18,2)")]
        public decimal PaymentValue { get; set; }

    }

    public class AcPersonal
    {
        /// <summary>
        /// The cashier's key is called Code rather than following the Ac...ID naming used by the
        /// other classes.
        /// </summary>
        [ApiMember(Description = "Cashier ID", DataType = "NVARCHAR(10)")]
        [PrimaryKey]
        public string Code { get; set; }

        [ApiMember(Description = "Cashier Name", DataType = "NVARCHAR(100)")]
        public string Name { get; set; }

        [ApiMember(Description = "Active (Y/N)", DataType = "NVARCHAR(1)")]
        public string Active { get; set; }
    }

    /// <summary>
    /// AcPOSMenu and AcPOSMenuCategory are each an ID and a description. They are tied together
    /// only through AcPOSMenuCategoryAs below.
    /// </summary>
    public class AcPOSMenu
    {

        [ApiMember(Description = "POS Menu ID", DataType = "NVARCHAR(20)")]
        [PrimaryKey]
        public string AcPOSMenuID { get; set; }

        [ApiMember(Description = "POS Menu Description", DataType = "NVARCHAR(100)")]
        public string AcPOSMenuDesc { get; set; }

    }

    public class AcPOSMenuCategory
    {
        [ApiMember(Description = "POS Menu Category ID", DataType = "NVARCHAR(20)")]
        [PrimaryKey]
        public string AcPOSMenuCategoryID { get; set; }

        [ApiMember(Description = "POS Menu Category Description", DataType = "NVARCHAR(100)")]
        public string AcPOSMenuCategoryDesc { get; set; }

    }

    /// <summary>
    /// Link row placing one category on one menu. It has its own 40-character key instead of a
    /// composite key of menu and category, so nothing here stops the same pair from being stored
    /// twice.
    /// </summary>
    public class AcPOSMenuCategoryAs
    {

        [ApiMember(Description = "POS Menu Category Record ID", DataType = "NVARCHAR(40)")]
        [PrimaryKey]
        public string AcPOSMenuCategoryAsID { get; set; }


        [ApiMember(Description = "POS Menu ID", DataType = "NVARCHAR(20)")]
        public string AcPOSMenuID { get; set; }

        [ApiMember(Description = "POS Menu Category ID", DataType = "NVARCHAR(20)")]
        public string AcPOSMenuCategoryID { get; set; }

        /// <summary>
        /// Each slot is the pair of page and position. Five pages with nine positions each give 45
        /// slots per menu, for example page 2 position 9. Both fields are plain ints with no range
        /// check, so 0 or 6 is stored as given, and two rows can claim the same slot.
        /// </summary>
        [ApiMember(Description = "Menu Page Number. Support up-to 5 pages for menu categories. Each page can consists of up-to 9 categories.", DataType = "INTEGER")]
        public int MenuPageNumber { get; set; }

        [ApiMember(Description = "Category position in a Menu Page. Possible possible value from 1 to 9.", DataType = "INTEGER")]
        public int PositionInPage { get; set; }

        /// <summary>
        /// Both descriptions are copied from AcPOSMenu and AcPOSMenuCategory into this row, so they
        /// go stale if the source description changes and this row is not rewritten.
        /// </summary>
        [ApiMember(Description = "POS Menu Description", DataType = "NVARCHAR(100)")]
        public string AcPOSMenuDesc { get; set; }

        [ApiMember(Description = "POS Menu Category Description", DataType = "NVARCHAR(100)")]
        public string AcPOSMenuCategoryDesc { get; set; }

        /// <summary>
        /// Non-nullable, so an omitted date defaults to DateTime.MinValue.
        /// </summary>
        [ApiMember(Description = "POS Menu Edit Date", DataType = "DATETIME")]
        public DateTime EditDate { get; set; }

    }

}
