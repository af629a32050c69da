/*
 * Validates an update request for a simplified customer by attaching FluentValidation rules to
 * fields of its CustomerRecord. All rules are registered once in the constructor and then run
 * together on each validation call. The rules come in three groups: required fields must be
 * non-empty, string lengths are capped, and flag or code fields are checked for allowed values by
 * helper validators.
 */
using ServiceStack.FluentValidation;
namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// AcCustomer.
    /// </summary>
    public class CustomerSimple_Update_Validator : AbstractValidator<CustomerSimple> {
        /// <summary>
        /// Public and settable, so it can be swapped after construction; the Y/N rules below read
        /// this property each time they run, so a replacement takes effect on later validations.
        /// </summary>
        public IYesNoValidator YNValidator { get; set; }
        public CustomerSimple_Update_Validator()
        {
            
            
            // Default Y/N checker; unlike the price and gender checkers below, it is reachable
            // from outside through the property.
            YNValidator = new YNValidator();
            // These two are locals captured by the rule lambdas, so the instances created here are
            // the ones used for the life of this validator.
            PriceCodeValidator priceCodeValidator = new PriceCodeValidator();
            GenderValidator genderCodeValidator = new GenderValidator();

            // NotEmpty fails on null, an empty string or whitespace only, so each of these fields
            // must carry real text.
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


            // The When guard skips the length check on null, since reading Length on null would
            // throw; null is left to the NotEmpty rules, and optional fields such as the billing
            // ones pass when null. For example, a 21-character AcCustomerID fails the cap of 20,
            // while a 20-character one passes.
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

            // The postal code has a tighter cap of 10, unlike the 100 allowed for the other
            // billing text fields.
            RuleFor(f => f.CustomerRecord.BillingPostalCode.Length).LessThanOrEqualTo(10).When(x => x.CustomerRecord.BillingPostalCode != null);
            RuleFor(f => f.CustomerRecord.BillingContact1.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingContact1 != null);
            RuleFor(f => f.CustomerRecord.BillingContact2.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingContact2 != null);
            RuleFor(f => f.CustomerRecord.BillingEmail.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingEmail != null);
            RuleFor(f => f.CustomerRecord.BillingHomePage.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingHomePage != null);
            // The one-character cap overlaps the Y/N rule below, so a value such as "YES" fails
            // both and reports two errors.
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
            // PriceCode is limited to one character, and its allowed values are checked again
            // further down.
            RuleFor(f => f.CustomerRecord.PriceCode.Length).LessThanOrEqualTo(1).When(x => x.CustomerRecord.PriceCode != null);
            RuleFor(f => f.CustomerRecord.AcSalesmanID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcSalesmanID != null);

            // These value rules have no null guard, so a null IsActive reaches ValidYesOrNo, which
            // returns false; the field then reports both this message and the NotEmpty failure.
            RuleFor(x => x.CustomerRecord.IsActive).Must(v => YNValidator.ValidYesOrNo(v)).WithMessage("Value must be Y or N only");
            RuleFor(x => x.CustomerRecord.IsMember).Must(v => YNValidator.ValidYesOrNo(v)).WithMessage("Value must be Y or N only");
            // The accepted values come from the price and gender checker instances created at the
            // top; this rule only attaches the message shown on failure.
            RuleFor(x => x.CustomerRecord.PriceCode).Must(v => priceCodeValidator.ValidPriceCode(v)).WithMessage("Value must be 1, 2, 3, 4, or 5 only");
            RuleFor(x => x.CustomerRecord.Gender).Must(v => genderCodeValidator.ValidGender(v)).WithMessage("Value must be F for Female, M for Male only");

        }

    }
}
