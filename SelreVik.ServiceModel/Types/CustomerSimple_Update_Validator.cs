/*
 * Validates a CustomerSimple update by checking the fields of its CustomerRecord in three groups.
 * Required fields must be non-empty, string fields are capped at fixed lengths, and coded fields
 * must hold allowed values. The coded checks hand off to YNValidator, PriceCodeValidator and
 * GenderValidator, while the e-invoice registration type is matched against a fixed list inline.
 * FluentValidation runs each rule independently, so one bad field can produce several messages.
 * All rules are registered once in the constructor and applied every time the validator runs.
 */
using ServiceStack.FluentValidation;
using System.Linq;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerSimple_Update_Validator : AbstractValidator<CustomerSimple>
    {
        /* Difine used validators */
        public IYesNoValidator YNValidator { get; set; }

        public CustomerSimple_Update_Validator()
        {
            // The Must lambdas below read this property each time they run rather than capturing
            // its value now, so assigning a different IYesNoValidator after construction changes
            // how IsActive, IsMember and EInvoiceIsNotApplicable are checked.
            YNValidator = new YNValidator();
            // These two checkers are locals captured by the PriceCode and Gender lambdas, so
            // unlike YNValidator they cannot be replaced after construction.
            var priceCodeValidator = new PriceCodeValidator();
            var genderCodeValidator = new GenderValidator();

            /* Required */
            RuleFor(f => f.CustomerRecord.AcCustomerID).NotEmpty();
            // Like the customer ID rule above, NotEmpty on a string fails for null, empty or
            // whitespace-only values, and each of the fourteen required fields reports its own
            // error.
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


            /* Length */
            RuleFor(f => f.CustomerRecord.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcCustomerID != null);
            // Each length rule reads .Length, so the When guard skips the rule for a null field
            // instead of letting it throw. Required fields still fail through NotEmpty, while
            // optional ones such as the billing fields may stay null. Example: a 21-character
            // AcCustomerID fails the limit of 20, and a 20-character one passes.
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
            // The postal code is the only billing field capped at 10 characters instead of 100.
            RuleFor(f => f.CustomerRecord.BillingPostalCode.Length).LessThanOrEqualTo(10).When(x => x.CustomerRecord.BillingPostalCode != null);
            RuleFor(f => f.CustomerRecord.BillingContact1.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingContact1 != null);
            RuleFor(f => f.CustomerRecord.BillingContact2.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingContact2 != null);
            RuleFor(f => f.CustomerRecord.BillingEmail.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingEmail != null);
            RuleFor(f => f.CustomerRecord.BillingHomePage.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingHomePage != null);
            // The one-character caps on the flag and code fields overlap with the allowed-value
            // checks below, so a value such as "YES" gets two errors: one for length and one for
            // not being Y or N.
            RuleFor(f => f.CustomerRecord.IsActive.Length).LessThanOrEqualTo(1).When(x => x.CustomerRecord.IsActive != null);
            RuleFor(f => f.CustomerRecord.AcCustomerNickName.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.AcCustomerNickName != null);
            RuleFor(f => f.CustomerRecord.IsMember.Length).LessThanOrEqualTo(1).When(x => x.CustomerRecord.IsMember != null);
            RuleFor(f => f.CustomerRecord.Gender.Length).LessThanOrEqualTo(1).When(x => x.CustomerRecord.Gender != null);
            RuleFor(f => f.CustomerRecord.MemberNo.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.MemberNo != null);
            RuleFor(f => f.CustomerRecord.MobileNo.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.MobileNo != null);

            RuleFor(f => f.CustomerRecord.IdentityNo.Length).LessThanOrEqualTo(100).When(x => (x.CustomerRecord.IdentityNo != null));
            RuleFor(f => f.CustomerRecord.AcMemberEthnicID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcMemberEthnicID != null);
            RuleFor(f => f.CustomerRecord.AcMemberIncomeID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcMemberIncomeID != null);
            RuleFor(f => f.CustomerRecord.AcMemberOccupationID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcMemberOccupationID != null);
            RuleFor(f => f.CustomerRecord.PriceCode.Length).LessThanOrEqualTo(1).When(x => x.CustomerRecord.PriceCode != null);
            RuleFor(f => f.CustomerRecord.AcSalesmanID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcSalesmanID != null);


            /* Data Validation */
            RuleFor(x => x.CustomerRecord.IsActive)
                .Must(v => YNValidator.ValidYesOrNo(v))
                .WithMessage("Value must be Y or N only");

            // Neither this rule nor the IsActive rule above guards against null. The same holds
            // for the PriceCode and Gender rules. Each helper returns false on null, so a missing
            // value gets this message on top of its NotEmpty error.
            RuleFor(x => x.CustomerRecord.IsMember)
                .Must(v => YNValidator.ValidYesOrNo(v))
                .WithMessage("Value must be Y or N only");

            // PriceCode must be one of the strings "1" to "5". "0", "6" and "a" fail only this
            // rule, while "01" also fails the one-character length cap.
            RuleFor(x => x.CustomerRecord.PriceCode)
                .Must(v => priceCodeValidator.ValidPriceCode(v))
                .WithMessage("Value must be 1, 2, 3, 4, or 5 only");

            // The gender match is case-sensitive, so "f" is rejected here even though it passes
            // NotEmpty and the length cap.
            RuleFor(x => x.CustomerRecord.Gender)
                .Must(v => genderCodeValidator.ValidGender(v))
                .WithMessage("Value must be F for Female, M for Male only");

            // Unlike the required flags, this field has no NotEmpty or length rule and may be left
            // null or empty.
            RuleFor(x => x.CustomerRecord.EInvoiceIsNotApplicable)
                .Must(v =>
                {
                    // A whitespace-only value is not treated as empty here, so " " goes on to the
                    // Y/N check and fails.
                    if (string.IsNullOrEmpty(v))
                    {
                        return true;
                    }
                    else
                    {
                        return YNValidator.ValidYesOrNo(v);
                    }
                })
                .WithMessage("Value must be Y or N only");

            // This field is also optional, so null or empty passes without any type check.
            RuleFor(x => x.CustomerRecord.EInvoiceRegType)
                .Must(v =>
                {
                    if (string.IsNullOrEmpty(v))
                    {
                        return true;
                    }
                    else
                    {
                        string[] regTypes = { "BRN", "NRIC", "PASSPORT", "ARMY" };

                        // Contains uses default string equality, which is ordinal and
                        // case-sensitive. "NRIC" passes, but "nric" or "Passport" fails.
                        return regTypes.Contains(v);
                    } 
                })
                .WithMessage("Value must be BRN, NRIC, PASSPORT, ARMY, or empty.");
        }
    }
}
