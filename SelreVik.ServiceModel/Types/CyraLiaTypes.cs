/*
 * Validates CustomerSimple requests with FluentValidation, using a basic rule set for the record's
 * ID and name and an update rule set that checks required fields, maximum lengths and fixed code
 * lists. The update validator builds small checkers for yes/no flags, price codes and gender in
 * its constructor, and its Must rules call them when a request is validated. Each rule reports its
 * own failure, so one bad field can give several messages. For example, a null IsActive fails both
 * its NotEmpty rule and its Y/N rule.
 */
using System;
using ServiceStack;
using System.Linq;
using ServiceStack.DataAnnotations;
using System.ComponentModel.DataAnnotations;
using ServiceStack.FluentValidation;


namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Applies the same two checks as the Customer validator to CustomerSimple, where NotEmpty
    /// fails on a null, empty or whitespace-only ID or name.
    /// </summary>
    public class CustomerSimpleValidator : AbstractValidator<CustomerSimple>
    {
        public CustomerSimpleValidator()
        {
            RuleFor(f => f.CustomerRecord.AcCustomerID)
                .NotEmpty();
            RuleFor(f => f.CustomerRecord.AcCustomerName)
                .NotEmpty();

        }
    }

    public class CustomerSimple_Add_Validator : AbstractValidator<CustomerSimple>
    {
        public CustomerSimple_Add_Validator()
        {
        }
    }

    public class PriceCodeValidator : IPriceCodeValidator
    {
        public bool ValidPriceCode(string strPriceCode)
        {
            bool blnPriceCodeIsValid = false;
            if (strPriceCode == null)
            {
                blnPriceCodeIsValid = false;
            }
            else if (strPriceCode == "1" || strPriceCode == "2" || strPriceCode == "3" || strPriceCode == "4" || strPriceCode == "5")
            {
                blnPriceCodeIsValid = true;
            }
            else
            {
                blnPriceCodeIsValid = false;
            }            
            return blnPriceCodeIsValid;
        }
    }

    public class GenderValidator : IGenderValidator
    {
        public bool ValidGender(string strGender)
        {
            bool blnGenderIsValid = false;
            if (strGender == null)
            {
                blnGenderIsValid = false;
            }
            else if (strGender == "F" || strGender == "M")
            {
                blnGenderIsValid = true;
            }
            else
            {
                blnGenderIsValid = false;
            }
            return blnGenderIsValid;
        }
    }

    public class CustomerSimple_Update_Validator : AbstractValidator<CustomerSimple>
    {
        /// <summary>
        /// The IsActive, IsMember and EInvoiceIsNotApplicable rules read this property at
        /// validation time, so assigning another IYesNoValidator after construction changes those
        /// checks. The price and gender checkers are captured locals and cannot be swapped.
        /// </summary>
        public IYesNoValidator YNValidator { get; set; }
        public CustomerSimple_Update_Validator()
        {
            this.YNValidator = new YNValidator();
            var priceCodeValidator = new PriceCodeValidator();
            var genderCodeValidator = new GenderValidator();
            // These fields are required, and NotEmpty fails on null, empty or whitespace-only
            // strings; the e-invoice fields further down are not in this list.
            RuleFor(f => f.CustomerRecord.AcCustomerID).NotEmpty();
            RuleFor(f => f.CustomerRecord.AcCustomerName).NotEmpty();
            RuleFor(f => f.CustomerRecord.AcTermID).NotEmpty();
            RuleFor(f => f.CustomerRecord.AcAreaID).NotEmpty();
            RuleFor(f => f.CustomerRecord.AcCusGroupID).NotEmpty();
            RuleFor(f => f.CustomerRecord.AcCusUDGroupID).NotEmpty();
            RuleFor(f => f.CustomerRecord.IsActive).NotEmpty();
            RuleFor(f => f.CustomerRecord.IsMember).NotEmpty();
            RuleFor(f => f.CustomerRecord.Gender).NotEmpty();
            RuleFor(f => f.CustomerRecord.AcMemberEthnicID).NotEmpty();
            RuleFor(f => f.CustomerRecord.AcMemberIncomeID).NotEmpty();
            RuleFor(f => f.CustomerRecord.AcMemberOccupationID).NotEmpty();
            RuleFor(f => f.CustomerRecord.PriceCode).NotEmpty();
            RuleFor(f => f.CustomerRecord.AcSalesmanID).NotEmpty();
            // Length caps run only when the field is non-null, so a null optional field such as
            // BillingAddress1 passes, and the When guard keeps the Length access from running on
            // null. Example: a 21-character AcCustomerID fails here, and an empty one passes this
            // rule but fails NotEmpty above.
            RuleFor(f => f.CustomerRecord.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcCustomerID != null);
            RuleFor(f => f.CustomerRecord.AcCustomerName.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.AcCustomerName != null);
            RuleFor(f => f.CustomerRecord.AcTermID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcTermID != null);
            RuleFor(f => f.CustomerRecord.AcAreaID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcAreaID != null);
            RuleFor(f => f.CustomerRecord.AcCusGroupID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcCusGroupID != null);
            RuleFor(f => f.CustomerRecord.AcCusUDGroupID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcCusUDGroupID != null);
            RuleFor(f => f.CustomerRecord.BillingAddress1.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingAddress1 != null);
            RuleFor(f => f.CustomerRecord.BillingAddress2.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingAddress2 != null);
            RuleFor(f => f.CustomerRecord.BillingAddress3.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingAddress3 != null);
            RuleFor(f => f.CustomerRecord.BillingAddress4.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingAddress4 != null);
            RuleFor(f => f.CustomerRecord.BillingTel1.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingTel1 != null);
            RuleFor(f => f.CustomerRecord.BillingTel2.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingTel2 != null);
            RuleFor(f => f.CustomerRecord.BillingFax1.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingFax1 != null);
            RuleFor(f => f.CustomerRecord.BillingFax2.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingFax2 != null);
            // The postal code is capped at 10 characters, tighter than the 100 allowed for the
            // other billing fields.
            RuleFor(f => f.CustomerRecord.BillingPostalCode.Length).LessThanOrEqualTo(10).When(x => x.CustomerRecord.BillingPostalCode != null);
            RuleFor(f => f.CustomerRecord.BillingContact1.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingContact1 != null);
            RuleFor(f => f.CustomerRecord.BillingContact2.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingContact2 != null);
            RuleFor(f => f.CustomerRecord.BillingEmail.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingEmail != null);
            RuleFor(f => f.CustomerRecord.BillingHomePage.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingHomePage != null);
            // IsActive, IsMember, Gender and PriceCode are one-character fields that are also
            // checked against their allowed values below, so for example "YES" fails both this
            // length rule and the Y/N rule.
            RuleFor(f => f.CustomerRecord.IsActive.Length).LessThanOrEqualTo(1).When(x => x.CustomerRecord.IsActive != null);
            RuleFor(f => f.CustomerRecord.AcCustomerNickName.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.AcCustomerNickName != null);
            RuleFor(f => f.CustomerRecord.IsMember.Length).LessThanOrEqualTo(1).When(x => x.CustomerRecord.IsMember != null);
            RuleFor(f => f.CustomerRecord.Gender.Length).LessThanOrEqualTo(1).When(x => x.CustomerRecord.Gender != null);
            RuleFor(f => f.CustomerRecord.MemberNo.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.MemberNo != null);
            RuleFor(f => f.CustomerRecord.MobileNo.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.MobileNo != null);
            RuleFor(f => f.CustomerRecord.IdentityNo.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.IdentityNo != null);
            RuleFor(f => f.CustomerRecord.AcMemberEthnicID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcMemberEthnicID != null);
            RuleFor(f => f.CustomerRecord.AcMemberIncomeID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcMemberIncomeID != null);
            RuleFor(f => f.CustomerRecord.AcMemberOccupationID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcMemberOccupationID != null);
            RuleFor(f => f.CustomerRecord.PriceCode.Length).LessThanOrEqualTo(1).When(x => x.CustomerRecord.PriceCode != null);
            RuleFor(f => f.CustomerRecord.AcSalesmanID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcSalesmanID != null);

            // MUST follow YN setting
            RuleFor(x => x.CustomerRecord.IsActive).Must(v => this.YNValidator.ValidYesOrNo(v))
                .WithMessage("Value must be Y or N only");
            // Like IsActive, IsMember must be exactly "Y" or "N", so a lowercase "n" passes the
            // NotEmpty and length rules but fails this one.
            RuleFor(x => x.CustomerRecord.IsMember).Must(v => this.YNValidator.ValidYesOrNo(v))
                .WithMessage("Value must be Y or N only");
            // MUST follow PriceCode setting
            RuleFor(x => x.CustomerRecord.PriceCode).Must(v => priceCodeValidator.ValidPriceCode(v))
                .WithMessage("Value must be 1, 2, 3, 4, or 5 only");
            // MUST follow Gneder Setting
            RuleFor(x => x.CustomerRecord.Gender).Must(v => genderCodeValidator.ValidGender(v))
                .WithMessage("Value must be F for Female, M for Male only");
            // This flag is optional because null or empty is accepted before the Y/N check is
            // reached, unlike IsActive and IsMember, so only a non-empty value such as "X" fails.
            RuleFor(x => x.CustomerRecord.EInvoiceIsNotApplicable)
                // MUST follow YN setting
                .Must(v => string.IsNullOrEmpty(v) || this.YNValidator.ValidYesOrNo(v))
                .WithMessage("Value must be Y or N only");
            // The rule below captures these allowed registration types, and Contains compares
            // exactly, so "nric" or "Passport" is rejected.
            string[] reg = new string[] { "BRN", "NRIC", "PASSPORT", "ARMY" };
            // Null or empty passes, so the registration type is optional, and any other value must
            // equal one of the four entries.
            RuleFor(x => x.CustomerRecord.EInvoiceRegType)
                .Must(v => string.IsNullOrEmpty(v) || reg.Contains(v))
                .WithMessage("Value must be BRN, NRIC, PASSPORT, ARMY, or empty.");
        }
    }

}
