/*
 * Validates a Customer before an update by checking the fields of its CustomerRecord. The
 * constructor registers every rule once, and each validation run evaluates all of them against the
 * record. The rules fall into four kinds: required fields (NotEmpty), numbers that must not be
 * negative, maximum string lengths that apply only when a field is non-null, and Y/N checks on six
 * flag fields through the YNValidator property. Rules do not stop each other, so one bad field can
 * produce several failures.
 */
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class Customer_Update_Validator : AbstractValidator<Customer>
    {
        /// <summary>
        /// The Y/N rules read this property each time they run, not when they are built, so
        /// assigning a different IYesNoValidator after construction changes how all six flag checks
        /// behave.
        /// </summary>
        public IYesNoValidator YNValidator { get; set; }

        public Customer_Update_Validator()
        {
            // This gives the Y/N rules a default checker. Because their lambdas are deferred, the
            // assignment could sit anywhere in the constructor, but it must be non-null by the
            // time validation runs.
            YNValidator = new YNValidator();

            // NotEmpty on a string rejects null, "" and whitespace-only values, so each of these
            // identifiers needs at least one visible character.
            RuleFor(f => f.CustomerRecord.AcCustomerID).NotEmpty();
            RuleFor(f => f.CustomerRecord.AcCustomerName).NotEmpty();
            RuleFor(f => f.CustomerRecord.AcTermID).NotEmpty();
            RuleFor(f => f.CustomerRecord.AcAreaID).NotEmpty();
            RuleFor(f => f.CustomerRecord.AcCusGroupID).NotEmpty();
            RuleFor(f => f.CustomerRecord.AcCusUDGroupID).NotEmpty();
            RuleFor(f => f.CustomerRecord.IsActive).NotEmpty();
            // Zero passes and -1 fails; only negative values are rejected.
            RuleFor(f => f.CustomerRecord.Stamp).GreaterThanOrEqualTo(0);

            // These member fields are required unconditionally: no rule looks at IsMember, so a
            // non-member record still needs a gender and ethnic, income and occupation IDs.
            RuleFor(f => f.CustomerRecord.IsMember).NotEmpty();
            RuleFor(f => f.CustomerRecord.Gender).NotEmpty();
            RuleFor(f => f.CustomerRecord.AcMemberEthnicID).NotEmpty();
            RuleFor(f => f.CustomerRecord.AcMemberIncomeID).NotEmpty();
            RuleFor(f => f.CustomerRecord.AcMemberOccupationID).NotEmpty();
            // The point totals may be zero but not negative, so a record with no points passes.
            RuleFor(f => f.CustomerRecord.MemberPointBalance).GreaterThanOrEqualTo(0);
            RuleFor(f => f.CustomerRecord.MemberPointAccumulated).GreaterThanOrEqualTo(0);

            RuleFor(f => f.CustomerRecord.PriceCode).NotEmpty();
            RuleFor(f => f.CustomerRecord.AcSalesmanID).NotEmpty();
            RuleFor(f => f.CustomerRecord.IsGSTRegister).NotEmpty();
            RuleFor(f => f.CustomerRecord.AcCurrencyID).NotEmpty();
            RuleFor(f => f.CustomerRecord.IsAllowPrintStatement).NotEmpty();
            RuleFor(f => f.CustomerRecord.IsAllowExceedCreditTerm).NotEmpty();
            RuleFor(f => f.CustomerRecord.IsAllowExceedCreditLimit).NotEmpty();
            // A zero credit limit or balance is accepted. A negative balance fails, so credit
            // amounts cannot go below zero here.
            RuleFor(f => f.CustomerRecord.LocalCreditLimit).GreaterThanOrEqualTo(0);
            RuleFor(f => f.CustomerRecord.LocalBalanceAmount).GreaterThanOrEqualTo(0);

            RuleFor(f => f.CustomerRecord.IsAllowCreditSalesForPOS).NotEmpty();
            // The parent customer ID is required on every update, with the same 20-character limit
            // as AcCustomerID further down.
            RuleFor(f => f.CustomerRecord.AcCustomerIDParentID).NotEmpty();
            

            // Start Section DD
            RuleFor(f => f.CustomerRecord.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcCustomerID != null);
            // Every length rule runs only when its field is present, so a null field is reported by
            // its NotEmpty rule, or passes where it has none.
            RuleFor(f => f.CustomerRecord.AcCustomerName.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.AcCustomerName != null);
            // The term, area and both group IDs share the 20-character ID limit, and each also has
            // a NotEmpty rule above, so a null value fails there instead.
            RuleFor(f => f.CustomerRecord.AcTermID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcTermID != null);
            RuleFor(f => f.CustomerRecord.AcAreaID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcAreaID != null);
            RuleFor(f => f.CustomerRecord.AcCusGroupID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcCusGroupID != null);
            RuleFor(f => f.CustomerRecord.AcCusUDGroupID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcCusUDGroupID != null);
            // The billing address lines have no NotEmpty rule, so null or empty passes. A non-null
            // value of 101 characters fails.
            RuleFor(f => f.CustomerRecord.BillingAddress1.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingAddress1 != null);
            RuleFor(f => f.CustomerRecord.BillingAddress2.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingAddress2 != null);
            RuleFor(f => f.CustomerRecord.BillingAddress3.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingAddress3 != null);
            RuleFor(f => f.CustomerRecord.BillingAddress4.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingAddress4 != null);
            RuleFor(f => f.CustomerRecord.BillingTel1.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingTel1 != null);
            RuleFor(f => f.CustomerRecord.BillingTel2.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingTel2 != null);
            RuleFor(f => f.CustomerRecord.BillingFax1.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingFax1 != null);
            RuleFor(f => f.CustomerRecord.BillingFax2.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingFax2 != null);
            // The postal code has the tightest billing limit: "123456789012" has length 12, is
            // greater than 10 and fails.
            RuleFor(f => f.CustomerRecord.BillingPostalCode.Length).LessThanOrEqualTo(10).When(x => x.CustomerRecord.BillingPostalCode != null);
            RuleFor(f => f.CustomerRecord.BillingContact1.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingContact1 != null);
            RuleFor(f => f.CustomerRecord.BillingContact2.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingContact2 != null);
            RuleFor(f => f.CustomerRecord.BillingEmail.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingEmail != null);
            RuleFor(f => f.CustomerRecord.BillingHomePage.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingHomePage != null);
            // Combined with NotEmpty, this leaves IsActive exactly one non-whitespace character.
            // "YES" fails here with length 3, and because rules keep running it is also passed to
            // the Y/N check below.
            RuleFor(f => f.CustomerRecord.IsActive.Length).LessThanOrEqualTo(1).When(x => x.CustomerRecord.IsActive != null);

            // CreateBy and EditBy have no NotEmpty rule, so an update may leave them null; only a
            // supplied value is limited to 20 characters.
            RuleFor(f => f.CustomerRecord.CreateBy.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.CreateBy != null);
            RuleFor(f => f.CustomerRecord.EditBy.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.EditBy != null);
            RuleFor(f => f.CustomerRecord.AcCustomerNickName.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.AcCustomerNickName != null);
            RuleFor(f => f.CustomerRecord.IsMember.Length).LessThanOrEqualTo(1).When(x => x.CustomerRecord.IsMember != null);
            // Gender is required above and limited to one character here, so "M" passes, while ""
            // fails NotEmpty and "Male" fails this rule.
            RuleFor(f => f.CustomerRecord.Gender.Length).LessThanOrEqualTo(1).When(x => x.CustomerRecord.Gender != null);
            RuleFor(f => f.CustomerRecord.MemberNo.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.MemberNo != null);
            RuleFor(f => f.CustomerRecord.MobileNo.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.MobileNo != null);
            // IdentityNo is optional; the When guard skips the length check when it is null,
            // because reading Length on a null string would throw instead of failing validation.
            RuleFor(f => f.CustomerRecord.IdentityNo.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.IdentityNo != null);
            RuleFor(f => f.CustomerRecord.AcMemberEthnicID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcMemberEthnicID != null);
            RuleFor(f => f.CustomerRecord.AcMemberIncomeID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcMemberIncomeID != null);
            RuleFor(f => f.CustomerRecord.AcMemberOccupationID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcMemberOccupationID != null);
            // PriceCode is required and at most one character, so it must be a single
            // non-whitespace character.
            RuleFor(f => f.CustomerRecord.PriceCode.Length).LessThanOrEqualTo(1).When(x => x.CustomerRecord.PriceCode != null);

            RuleFor(f => f.CustomerRecord.AcSalesmanID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcSalesmanID != null);
            RuleFor(f => f.CustomerRecord.IsGSTRegister.Length).LessThanOrEqualTo(1).When(x => x.CustomerRecord.IsGSTRegister != null);
            // The GST and business registration numbers are optional and allow up to 30 characters
            // each.
            RuleFor(f => f.CustomerRecord.GSTRegisterNumber.Length).LessThanOrEqualTo(30).When(x => x.CustomerRecord.GSTRegisterNumber != null);
            RuleFor(f => f.CustomerRecord.BusinessRegisterNumber.Length).LessThanOrEqualTo(30).When(x => x.CustomerRecord.BusinessRegisterNumber != null);
            // The currency ID allows only 5 characters, much less than the 20 used for the other
            // IDs.
            RuleFor(f => f.CustomerRecord.AcCurrencyID.Length).LessThanOrEqualTo(5).When(x => x.CustomerRecord.AcCurrencyID != null);
            RuleFor(f => f.CustomerRecord.IsAllowPrintStatement.Length).LessThanOrEqualTo(1).When(x => x.CustomerRecord.IsAllowPrintStatement != null);
            RuleFor(f => f.CustomerRecord.IsAllowExceedCreditTerm.Length).LessThanOrEqualTo(1).When(x => x.CustomerRecord.IsAllowExceedCreditTerm != null);
            RuleFor(f => f.CustomerRecord.IsAllowExceedCreditLimit.Length).LessThanOrEqualTo(1).When(x => x.CustomerRecord.IsAllowExceedCreditLimit != null);
            // AcTaxID has only a length rule and no NotEmpty, so it may be omitted.
            RuleFor(f => f.CustomerRecord.AcTaxID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcTaxID != null);

            // This flag is required and one character long, but none of the Y/N rules below covers
            // it, so any single character passes.
            RuleFor(f => f.CustomerRecord.IsAllowCreditSalesForPOS.Length).LessThanOrEqualTo(1).When(x => x.CustomerRecord.IsAllowCreditSalesForPOS != null);
            RuleFor(f => f.CustomerRecord.AcINCardPackageID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcINCardPackageID != null);
            // The parent ID gets the same 20-character limit as the customer's own ID.
            RuleFor(f => f.CustomerRecord.AcCustomerIDParentID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcCustomerIDParentID != null);

            // The SLT and SVT registration numbers allow up to 40 characters, the longest limit
            // among the tax fields.
            RuleFor(f => f.CustomerRecord.TaxSLTRegistrationNo.Length).LessThanOrEqualTo(40).When(x => x.CustomerRecord.TaxSLTRegistrationNo != null);
            RuleFor(f => f.CustomerRecord.TaxSVTRegistrationNo.Length).LessThanOrEqualTo(40).When(x => x.CustomerRecord.TaxSVTRegistrationNo != null);
            RuleFor(f => f.CustomerRecord.AcTaxIDSST.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcTaxIDSST != null);
            // The exemption certificate number is optional. When present, it is limited to 30
            // characters, like the other registration numbers.
            RuleFor(f => f.CustomerRecord.SSTExemptionCertNumber.Length).LessThanOrEqualTo(30).When(x => x.CustomerRecord.SSTExemptionCertNumber != null);
            // End Section DD

            RuleFor(x => x.CustomerRecord.IsActive).Must(v => YNValidator.ValidYesOrNo(v)).WithMessage("Value must be Y or N only");
            // Each flag rule hands the raw value to the checker assigned at the time the rule
            // runs, and reports the same fixed message whenever ValidYesOrNo returns false.
            RuleFor(x => x.CustomerRecord.IsMember).Must(v => YNValidator.ValidYesOrNo(v)).WithMessage("Value must be Y or N only");
            RuleFor(x => x.CustomerRecord.IsGSTRegister).Must(v => YNValidator.ValidYesOrNo(v)).WithMessage("Value must be Y or N only");
            RuleFor(x => x.CustomerRecord.IsAllowPrintStatement).Must(v => YNValidator.ValidYesOrNo(v)).WithMessage("Value must be Y or N only");
            RuleFor(x => x.CustomerRecord.IsAllowExceedCreditTerm).Must(v => YNValidator.ValidYesOrNo(v)).WithMessage("Value must be Y or N only");
            // This is the last of the six Y/N checks; every one of them also has a NotEmpty rule
            // and a one-character length rule above.
            RuleFor(x => x.CustomerRecord.IsAllowExceedCreditLimit).Must(v => YNValidator.ValidYesOrNo(v)).WithMessage("Value must be Y or N only");
        }
    }
}
