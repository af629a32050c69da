/*
 * Defines the customer and INCard card-holder records, the wrappers that nest one record inside a
 * request, and the FluentValidation rules and code checks applied to them. Alias and PrimaryKey
 * map the record classes onto tables and columns, so the Simple classes read and write AcCustomer
 * and AcINCardCustomer through a subset of their columns. Validators target the wrapper types and
 * reach into the nested record, checking required fields, 20-character limits and allowed gender
 * codes. The gender and price-code checks are plain classes behind one-method interfaces, and a
 * validator calls them from a Must rule.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    #region Parent_Company
    /// <summary>
    /// Holds one parent-company record under CustomerRecord and has the same shape as
    /// CustomerSimpleParentCompany further down. With [DataContract] on the class, data-contract
    /// serializers include only its [DataMember] property.
    /// </summary>
    [DataContract]
    public class CustomersSimpleParentCompany
    {
        [DataMember]
        public AcCustomerSimpleParentCompany CustomerRecord{get;set;}
    }

    /// <summary>
    /// Model AcCustomer
    /// </summary>
    [Alias("AcCustomer")]
    public class AcCustomerSimpleParentCompany
    {
        /// <summary>
        /// This is the primary key of the AcCustomer mapping. The parent-company validator requires
        /// it non-empty and no longer than 20 characters.
        /// </summary>
        [ApiMember(Description= "Customer ID", IsRequired=true)]
        [PrimaryKey]
        [DataMember]
        public string AcCustomerID { get; set; }

        [ApiMember(Description = "Salesman ID", IsRequired = true)]
        [DataMember]
        public string AcSalesmanID { get; set; }

        /// <summary>
        /// The validator requires this field to be non-empty, so a customer that is its own parent
        /// must send its own ID here rather than leaving it blank.
        /// </summary>
        [ApiMember(Description = "Parent Customer ID. Default to Customer ID", IsRequired = true)]
        [DataMember]
        public string AcCustomerIDParentID { get; set; }
    }
    #endregion Parent_Company

    #region INCardCustomersSimple
    /// <summary>
    /// INCard Customers
    /// </summary>
    [DataContract]
    public class AcINCardCustomer
    {
        /// <summary>
        /// Primary key of the full card-holder record. The DataType strings in ApiMember only
        /// describe the column types in API metadata and do not limit values, so lengths are
        /// enforced only where a validator checks them.
        /// </summary>
        [ApiMember(Description = "Card Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [PrimaryKey]    
        [DataMember]
        public string CardNumber { get; set; }

        [ApiMember(Description = "Customer Name", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string Name { get; set; }

        [ApiMember(Description = "ID Number", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string IDNo { get; set; }

        /// <summary>
        /// The full record has no gender validator of its own, and only the Simple update path
        /// checks the code.
        /// </summary>
        [ApiMember(Description = "Gender (F: Female; M: Male; N: Not Applicable/Speficed)", DataType = "NVARCHAR(1)", IsRequired = false)]    
        [DataMember]
        public string Gender { get; set; }

        [ApiMember(Description = "Race", DataType = "NVARCHAR(20)", IsRequired = false)]    
        [DataMember]
        public string Race { get; set; }    

        [ApiMember(Description = "Phone Number (Home)", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string HomeNo { get; set; }

        [ApiMember(Description = "Mobile Number", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string MobileNo { get; set; }

        [ApiMember(Description = "Email Address", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string Email { get; set; }

        [ApiMember(Description = "City", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string City { get; set; }

        /// <summary>
        /// These dates are non-nullable DateTime, so a date missing from a request deserializes as
        /// DateTime.MinValue rather than null.
        /// </summary>
        [ApiMember(Description = "Card Register Date", DataType = "DATE", IsRequired = false)]    
        [DataMember]
        public DateTime CardRegister { get; set; }

        [ApiMember(Description = "Card Expiry Date", DataType = "DATE", IsRequired = false)]    
        [DataMember]
        public DateTime CardExpiry { get; set; }

        [ApiMember(Description = "Member Last Updated Date", DataType = "DATETIME", IsRequired = false)]    
        [DataMember]
        public DateTime MemberLastUpdated { get; set; }

        /// <summary>
        /// AcCusGroupID, IsRequestSync and LastSyncDate appear only on this full record. The Simple
        /// mapping of the same table leaves them out, so it neither reads nor carries these
        /// columns.
        /// </summary>
        [ApiMember(Description = "Customer Group ID", DataType = "NVARCHAR(20)", IsRequired = false)]    
        [DataMember]
        public string AcCusGroupID { get; set; }

        [ApiMember(Description = "Is Request Sync (Y/N)", DataType = "NVARCHAR(1)", IsRequired = false)]    
        [DataMember]
        public string IsRequestSync { get; set; }

        [ApiMember(Description = "Last Sync Date", DataType = "DATETIME", IsRequired = false)]    
        [DataMember]
        public DateTime LastSyncDate { get; set; }

        [ApiMember(Description = "Member Level", DataType = "NVARCHAR(20)", IsRequired = false)]    
        [DataMember]
        public string MemberLevel { get; set; }

        [ApiMember(Description = "Price Level", DataType = "NVARCHAR(20)", IsRequired = false)]    
        [DataMember]
        public string PriceLevel { get; set; }

        [ApiMember(Description = "Discount Level", DataType = "NVARCHAR(20)", IsRequired = false)]    
        [DataMember]
        public string DiscountLevel { get; set; }

        [ApiMember(Description = "Address 1", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string Address1 { get; set; }

        [ApiMember(Description = "Address 2", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string Address2 { get; set; }

        [ApiMember(Description = "Postal Code", DataType = "NVARCHAR(20)", IsRequired = false)]    
        [DataMember]
        public string PostCode { get; set; }

        [ApiMember(Description = "State", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string State { get; set; }

        /// <summary>
        /// Both balances are decimal to match NUMERIC(18,2), and an omitted amount arrives as 0
        /// rather than null.
        /// </summary>
        [ApiMember(Description = "Balance", DataType = "NUMERIC(18,2)", IsRequired = false)]    
        [DataMember]
        public decimal Balance { get; set; }

        [ApiMember(Description = "Credit Balance", DataType = "NUMERIC(18,2)", IsRequired = false)]    
        [DataMember]
        public decimal CreditBalance { get; set; }

        [ApiMember(Description = "PackageName", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string PackageName { get; set; }

        [ApiMember(Description = "Owner ID", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string OwnerID { get; set; }

        [ApiMember(Description = "Card Package ID", DataType = "NVARCHAR(20)", IsRequired = false)]    
        [DataMember]
        public string CardPackageID { get; set; }

        [ApiMember(Description = "Register Outlet", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string RegisterOutlet { get; set; }

        [ApiMember(Description = "Remarks", DataType = "NVARCHAR(200)", IsRequired = false)]    
        [DataMember]
        public string Remarks { get; set; }

        [ApiMember(Description = "Remarks 2", DataType = "NVARCHAR(200)", IsRequired = false)]    
        [DataMember]
        public string Remarks2 { get; set; }

        [ApiMember(Description = "Date of Birth", DataType = "DATE", IsRequired = false)]    
        [DataMember]
        public DateTime DOB { get; set; }

        [ApiMember(Description = "Card Status Description", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string CardStatusDesc { get; set; }

        [ApiMember(Description = "Referer Card", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string RefererCard { get; set; }

        [ApiMember(Description = "Corporate ID", DataType = "NVARCHAR(20)", IsRequired = false)]    
        [DataMember]
        public string CorporateID { get; set; }

        [ApiMember(Description = "Salesman ID", DataType = "NVARCHAR(20)", IsRequired = false)]    
        [DataMember]
        public string AcSalesmanID { get; set; }
    }

    /// <summary>
    /// Alias(AcINCardCustomer) for simple CardHolders to be created or edited from an external system
    /// </summary>
    [Alias("AcINCardCustomer")]
    public class AcINCardCustomerSimple
    {
        /// <summary>
        /// The class Alias maps this type onto the AcINCardCustomer table, and CardNumber is its
        /// primary key. The update validator caps the key at 20 characters, the same width as the
        /// NVARCHAR(20) stated for the column.
        /// </summary>
        [ApiMember(Description = "Card Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [PrimaryKey]    
        [DataMember]
        public string CardNumber { get; set; }

        [ApiMember(Description = "Customer Name", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string Name { get; set; }

        [ApiMember(Description = "ID Number", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string IDNo { get; set; }

        /// <summary>
        /// Only the exact uppercase strings F, M or N pass INCardCustomerGenderValidator, so a
        /// lowercase f, a null or an empty value fails the update rule.
        /// </summary>
        [ApiMember(Description = "Gender (F: Female; M: Male; N: Not Applicable/Speficed)", DataType = "NVARCHAR(1)", IsRequired = false)]    
        [DataMember]
        public string Gender { get; set; }

        [ApiMember(Description = "Race", DataType = "NVARCHAR(20)", IsRequired = false)]    
        [DataMember]
        public string Race { get; set; }    

        [ApiMember(Description = "Phone Number (Home)", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string HomeNo { get; set; }

        [ApiMember(Description = "Mobile Number", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string MobileNo { get; set; }

        [ApiMember(Description = "Email Address", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string Email { get; set; }

        [ApiMember(Description = "City", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string City { get; set; }

        /// <summary>
        /// JoinDate, Expiry and LastUpdated are the names clients see, and each property-level
        /// Alias maps them onto the CardRegister, CardExpiry and MemberLastUpdated columns.
        /// Renaming one of these properties changes the JSON field name but not the column it maps
        /// to.
        /// </summary>
        [ApiMember(Description = "Card Register Date", DataType = "DATE", IsRequired = false)]    
        [DataMember]
        [Alias("CardRegister")]
        public DateTime JoinDate { get; set; }

        [ApiMember(Description = "Card Expiry Date", DataType = "DATE", IsRequired = false)]    
        [DataMember]
        [Alias("CardExpiry")]
        public DateTime Expiry { get; set; }

        [ApiMember(Description = "Member Last Updated Date", DataType = "DATETIME", IsRequired = false)]    
        [DataMember]
        [Alias("MemberLastUpdated")]
        public DateTime LastUpdated { get; set; }

        [ApiMember(Description = "Member Level", DataType = "NVARCHAR(20)", IsRequired = false)]    
        [DataMember]
        public string MemberLevel { get; set; }

        [ApiMember(Description = "Price Level", DataType = "NVARCHAR(20)", IsRequired = false)]    
        [DataMember]
        public string PriceLevel { get; set; }

        [ApiMember(Description = "Discount Level", DataType = "NVARCHAR(20)", IsRequired = false)]    
        [DataMember]
        public string DiscountLevel { get; set; }

        [ApiMember(Description = "Address 1", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string Address1 { get; set; }

        [ApiMember(Description = "Address 2", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string Address2 { get; set; }

        [ApiMember(Description = "Postal Code", DataType = "NVARCHAR(20)", IsRequired = false)]    
        [DataMember]
        public string PostCode { get; set; }

        [ApiMember(Description = "State", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string State { get; set; }

        /// <summary>
        /// As on the full record, an amount left out of the request is stored as 0 because decimal
        /// cannot be null.
        /// </summary>
        [ApiMember(Description = "Balance", DataType = "NUMERIC(18,2)", IsRequired = false)]    
        [DataMember]
        public decimal Balance { get; set; }

        [ApiMember(Description = "Credit Balance", DataType = "NUMERIC(18,2)", IsRequired = false)]    
        [DataMember]
        public decimal CreditBalance { get; set; }

        [ApiMember(Description = "PackageName", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string PackageName { get; set; }

        [ApiMember(Description = "Owner ID", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string OwnerID { get; set; }

        [ApiMember(Description = "Card Package ID", DataType = "NVARCHAR(20)", IsRequired = false)]    
        [DataMember]
        public string CardPackageID { get; set; }

        [ApiMember(Description = "Register Outlet", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string RegisterOutlet { get; set; }

        [ApiMember(Description = "Remarks", DataType = "NVARCHAR(200)", IsRequired = false)]    
        [DataMember]
        public string Remarks { get; set; }

        [ApiMember(Description = "Remarks 2", DataType = "NVARCHAR(200)", IsRequired = false)]    
        [DataMember]
        public string Remarks2 { get; set; }

        [ApiMember(Description = "Date of Birth", DataType = "DATE", IsRequired = false)]    
        [DataMember]
        public DateTime DOB { get; set; }

        [ApiMember(Description = "Card Status Description", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string CardStatusDesc { get; set; }

        [ApiMember(Description = "Referer Card", DataType = "NVARCHAR(100)", IsRequired = false)]    
        [DataMember]
        public string RefererCard { get; set; }

        [ApiMember(Description = "Corporate ID", DataType = "NVARCHAR(20)", IsRequired = false)]    
        [DataMember]
        public string CorporateID { get; set; }

        [ApiMember(Description = "Salesman ID", DataType = "NVARCHAR(20)", IsRequired = false)]    
        [DataMember]
        public string AcSalesmanID { get; set; }    
    }
    #endregion INCardCustomersSimple

    #region AACustomers_Simple
    /// <summary>
    /// This is the wrapper type that the parent-company update request and
    /// CustomerSimple_Update_ParentCompany_Validator use, and every rule reads the nested record
    /// through CustomerRecord.
    /// </summary>
    [DataContract]
    public class CustomerSimpleParentCompany
    {
        [DataMember]
        public AcCustomerSimpleParentCompany CustomerRecord{get;set;}
    }

    public class CustomerSimple_Update_ParentCompany_Validator : AbstractValidator<CustomerSimpleParentCompany>
    {
        public IYesNoValidator YNValidator { get; set; }

        /// <summary>
        /// All rules are registered in the constructor, so each call to Validate runs every one of
        /// them against the same instance.
        /// </summary>
        public CustomerSimple_Update_ParentCompany_Validator()
            : base()
        {
            // NotEmpty rejects null, empty and whitespace-only strings, so all three IDs are
            // required.
            RuleFor(f => f.CustomerRecord.AcCustomerID).NotEmpty();
            RuleFor(f => f.CustomerRecord.AcSalesmanID).NotEmpty();
            RuleFor(f => f.CustomerRecord.AcCustomerIDParentID).NotEmpty();

            // The When guards keep Length from being read on a null string, a case NotEmpty has
            // already reported. For example, a 20-character ID passes and a 21-character ID fails.
            RuleFor(f => f.CustomerRecord.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcCustomerID != null);
            RuleFor(f => f.CustomerRecord.AcSalesmanID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcSalesmanID != null);
            RuleFor(f => f.CustomerRecord.AcCustomerIDParentID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcCustomerIDParentID != null);
        }
    }
    #endregion AACustomers_Simple

    #region INCardCustomersSimple
    /// <summary>
    /// Wraps one AcINCardCustomerSimple, and the three validators below all target this wrapper and
    /// reach its fields through INCardCustomerRecord.
    /// </summary>
    [DataContract]
    public class INCardCustomerSimple
    {
        [DataMember]
        public AcINCardCustomerSimple INCardCustomerRecord { get; set; }
    }

    public class INCardCustomerSimpleValidator : AbstractValidator<INCardCustomerSimple>
    {
        /// <summary>
        /// Requires only a card number and a name. Unlike the update validator, it makes no length
        /// or gender checks.
        /// </summary>
        public INCardCustomerSimpleValidator()
            : base()
        {
            RuleFor(f => f.INCardCustomerRecord.CardNumber).NotEmpty();
            RuleFor(f => f.INCardCustomerRecord.Name).NotEmpty();
        }
    }

    public class INCardCustomerSimple_Add_Validator : AbstractValidator<INCardCustomerSimple>
    {
        /// <summary>
        /// Registers no rules, so every instance passes this validator.
        /// </summary>
        public INCardCustomerSimple_Add_Validator()
            : base()
        {

        }
    }

    public class INCardCustomerPriceCodeValidator : IINCardCustomerPriceCodeValidator
    {
        /// <summary>
        /// Accepts only the exact strings 1 through 5. Null returns false, and so do 6, 0 or a
        /// padded value such as " 1", because the string comparison is exact and does no trimming
        /// or numeric parsing.
        /// </summary>
        public bool ValidPriceCode(string strPriceCode)
        {
            bool boolValid = false;

            if (strPriceCode == null)
                boolValid = false;
            else if (strPriceCode == "1")
                boolValid = true;
            else if (strPriceCode == "2")
                boolValid = true;
            else if (strPriceCode == "3")
                boolValid = true;
            else if (strPriceCode == "4")
                boolValid = true;
            else if (strPriceCode == "5")
                boolValid = true;
            else
                boolValid = false;

            return boolValid;
        }
    }

    public class INCardCustomerGenderValidator : IINCardCustomerGenderValidator
    {
        /// <summary>
        /// Accepts only the exact uppercase strings F, M and N. Null, empty, lowercase or longer
        /// values such as "Male" return false.
        /// </summary>
        public bool ValidGender(string strGender)
        {
            bool boolValid = false;

            if (strGender == null)
                boolValid = false;
            else if (strGender == "F")
                boolValid = true;
            else if (strGender == "M")
                boolValid = true;
            else if (strGender == "N")
                boolValid = true;
            else
                boolValid = false;

            return boolValid;
        }
    }

    public class INCardCustomerSimple_Update_Validator : AbstractValidator<INCardCustomerSimple>
    {
        public IYesNoValidator YNValidator { get; set; }

        /// <summary>
        /// The rules are built once when the validator is constructed and then applied on each
        /// validation.
        /// </summary>
        public INCardCustomerSimple_Update_Validator()
            : base()
        {
            YNValidator = new YNValidator();

            // One gender checker is created per validator, and the Must lambda below captures it
            // and calls it on every validation.
            INCardCustomerGenderValidator genderCodeValidator = new INCardCustomerGenderValidator();

            RuleFor(f => f.INCardCustomerRecord.CardNumber).NotEmpty();
            // The guard skips the length check when CardNumber is null, a case already reported by
            // NotEmpty. A 21-character card number fails here.
            RuleFor(f => f.INCardCustomerRecord.CardNumber.Length).LessThanOrEqualTo(20).When(x => x.INCardCustomerRecord.CardNumber != null);

            // This rule has no When guard, so a null or missing Gender fails with this message. An
            // update must therefore always send F, M or N.
            RuleFor(x => x.INCardCustomerRecord.Gender).Must(v => genderCodeValidator.ValidGender(v))
                .WithMessage("Value must be F for Female, M for Male, N for Not Applicable/Speficied only");
        }
    }

    /// <summary>
    /// Lets a validator depend on the gender check through this single method instead of the
    /// concrete class.
    /// </summary>
    public interface IINCardCustomerGenderValidator
    {
        bool ValidGender(string strGender);
    }

    /// <summary>
    /// Exposes the price-code check as a single method so a validator can call it through the
    /// interface.
    /// </summary>
    public interface IINCardCustomerPriceCodeValidator
    {
        bool ValidPriceCode(string strPriceCode);
    }
    #endregion INCardCustomersSimple
}
