/*
 * Defines the FluentValidation rules that a Customer update must pass, and every rule reads its
 * value through the Customer's CustomerRecord. The constructor registers three groups of rules.
 * The first group requires fields to be non-blank or non-negative. The second caps string lengths
 * and skips any field that is null. The third sends six flag fields to an IYesNoValidator. With
 * the default cascade behaviour each rule runs on its own, so one bad field can produce several
 * messages.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using ServiceStack.FluentValidation;
using System.Web;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Rules are only registered in the constructor below; they run later, when a caller validates
    /// a Customer instance against this validator.
    /// </summary>
    public class Customer_Update_Validator : AbstractValidator<Customer>
    {
        /// <summary>
        /// Public and settable, so the Y/N checker can be replaced after construction. The six Must
        /// rules at the end look up this property each time they run, so they use whatever checker
        /// it holds at validation time.
        /// </summary>
        public IYesNoValidator YNValidator { get; set; }

        /// <summary>
        /// Rules run in the order they are registered here, so failure messages follow the same
        /// order: required checks first, then length caps, then Y/N checks.
        /// </summary>
        public Customer_Update_Validator()
        {
            // Assigned before any rule is added, so a checker is present by default. A later
            // assignment to the property changes the checker for all six flag rules without
            // re-creating the validator.
            YNValidator = new YNValidator();

            //---- Validation rules -------------
            RuleFor(p => p.CustomerRecord.AcCustomerID).NotEmpty();
            // NotEmpty fails for null, an empty string and a whitespace-only string. A name of "
            // " therefore fails here even though it would pass the 100-character cap below.
            RuleFor(p => p.CustomerRecord.AcCustomerName).NotEmpty();
            RuleFor(p => p.CustomerRecord.AcTermID).NotEmpty();
            RuleFor(p => p.CustomerRecord.AcAreaID).NotEmpty();
            RuleFor(p => p.CustomerRecord.AcCusGroupID).NotEmpty();
            RuleFor(p => p.CustomerRecord.AcCusUDGroupID).NotEmpty();
            // Flag fields get this NotEmpty rule, a one-character cap below and, for six of them,
            // the Y/N check. A value of " " fails only this rule, while "YES" passes this rule but
            // fails the length cap.
            RuleFor(p => p.CustomerRecord.IsActive).NotEmpty();
            // Zero passes and only negative stamps fail, because GreaterThanOrEqualTo includes the
            // bound itself.
            RuleFor(p => p.CustomerRecord.Stamp).GreaterThanOrEqualTo(0);
            RuleFor(p => p.CustomerRecord.IsMember).NotEmpty();
            // Gender must be non-blank and at most one character long, but nothing checks which
            // character it is.
            RuleFor(p => p.CustomerRecord.Gender).NotEmpty();
            // This ID and the two that follow are required on every update whatever IsMember
            // holds, because none of these rules carries a When condition.
            RuleFor(p => p.CustomerRecord.AcMemberEthnicID).NotEmpty();
            RuleFor(p => p.CustomerRecord.AcMemberIncomeID).NotEmpty();
            RuleFor(p => p.CustomerRecord.AcMemberOccupationID).NotEmpty();
            // Point balance and accumulated points may be exactly zero. A value such as -0.01M
            // fails, and there is no upper limit.
            RuleFor(p => p.CustomerRecord.MemberPointBalance).GreaterThanOrEqualTo(0.00M);
            RuleFor(p => p.CustomerRecord.MemberPointAccumulated).GreaterThanOrEqualTo(0.00M);
            // PriceCode is required and capped at one character below, but it is not passed to the
            // Y/N check, so any single non-blank character passes.
            RuleFor(p => p.CustomerRecord.PriceCode).NotEmpty();
            RuleFor(p => p.CustomerRecord.AcSalesmanID).NotEmpty();
            // Only the flag itself is required. GSTRegisterNumber below has just a length cap, so
            // it may be null whichever value this flag holds.
            RuleFor(p => p.CustomerRecord.IsGSTRegister).NotEmpty();
            // Required, and capped at 5 characters below, which is the tightest cap on any ID
            // field here; the other IDs allow 20.
            RuleFor(p => p.CustomerRecord.AcCurrencyID).NotEmpty();
            RuleFor(p => p.CustomerRecord.IsAllowPrintStatement).NotEmpty();
            RuleFor(p => p.CustomerRecord.IsAllowExceedCreditTerm).NotEmpty();
            RuleFor(p => p.CustomerRecord.IsAllowExceedCreditLimit).NotEmpty();
            // Credit limit and balance amount follow the same rule as the points: 0.00M passes,
            // any negative amount fails, and nothing bounds them from above.
            RuleFor(p => p.CustomerRecord.LocalCreditLimit).GreaterThanOrEqualTo(0.00M);
            RuleFor(p => p.CustomerRecord.LocalBalanceAmount).GreaterThanOrEqualTo(0.00M);
            // This flag gets NotEmpty and the one-character cap, but it is not among the six
            // fields sent to the Y/N check at the end, so any single non-blank character passes.
            RuleFor(p => p.CustomerRecord.IsAllowCreditSalesForPOS).NotEmpty();
            // The parent ID is required in the same way as the customer's own ID and is capped at
            // the same 20 characters below, so a blank parent ID fails validation.
            RuleFor(p => p.CustomerRecord.AcCustomerIDParentID).NotEmpty();

            // ac_customerid --varchar(20)
            RuleFor(p => p.CustomerRecord.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcCustomerID != null);
            // ac_customername --varchar(100)
            RuleFor(p => p.CustomerRecord.AcCustomerName.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.AcCustomerName != null);
            // ac_termid -- varchar(20)
            RuleFor(p => p.CustomerRecord.AcTermID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcTermID != null);
            // ac_areaid -- varchar(20)
            RuleFor(p => p.CustomerRecord.AcAreaID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcAreaID != null);
            // ac_cusgroupid -- varchar(20)
            RuleFor(p => p.CustomerRecord.AcCusGroupID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcCusGroupID != null);
            // ac_cusudgroupid -- varchar(20)
            RuleFor(p => p.CustomerRecord.AcCusUDGroupID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcCusUDGroupID != null);
            // billingaddress1 -- varchar(100)
            RuleFor(p => p.CustomerRecord.BillingAddress1.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingAddress1 != null);
            // billingaddress2 -- varchar(100)
            RuleFor(p => p.CustomerRecord.BillingAddress2.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingAddress2 != null);
            // billingaddress3 -- varchar(100)
            RuleFor(p => p.CustomerRecord.BillingAddress3.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingAddress3 != null);
            // billingaddress4 -- varchar(100)
            RuleFor(p => p.CustomerRecord.BillingAddress4.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingAddress4 != null);
            // billingtel1 -- varchar(100)
            RuleFor(p => p.CustomerRecord.BillingTel1.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingTel1 != null);
            // billingtel2 -- varchar(100)
            RuleFor(p => p.CustomerRecord.BillingTel2.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingTel2 != null);
            // billingfax1 -- varchar(100)
            RuleFor(p => p.CustomerRecord.BillingFax1.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingFax1 != null);
            // billingfax2 -- varchar(100)
            RuleFor(p => p.CustomerRecord.BillingFax2.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingFax2 != null);
            // billingpostalcode -- varchar(10)
            RuleFor(p => p.CustomerRecord.BillingPostalCode.Length).LessThanOrEqualTo(10).When(x => x.CustomerRecord.BillingPostalCode != null);
            // billingcontact1 -- varchar(100)
            RuleFor(p => p.CustomerRecord.BillingContact1.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingContact1 != null);
            // billingcontact2 -- varchar(100)
            RuleFor(p => p.CustomerRecord.BillingContact2.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingContact2 != null);
            // billingemail -- varchar(100)
            RuleFor(p => p.CustomerRecord.BillingEmail.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingEmail != null);
            // billinghomepage -- varchar(100)
            RuleFor(p => p.CustomerRecord.BillingHomePage.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.BillingHomePage != null);
            // isactive -- char(1)
            RuleFor(p => p.CustomerRecord.IsActive.Length).LessThanOrEqualTo(1).When(x => x.CustomerRecord.IsActive != null);
            // createby -- char(20)
            RuleFor(p => p.CustomerRecord.CreateBy.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.CreateBy != null);
            // editby -- char(20)
            RuleFor(p => p.CustomerRecord.EditBy.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.EditBy != null);
            // ac_customer.ac_customernickname	-- varchar(100)
            RuleFor(p => p.CustomerRecord.AcCustomerNickName.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.AcCustomerNickName != null);
            //ac_customer.ismember --char(1)
            RuleFor(p => p.CustomerRecord.IsMember.Length).LessThanOrEqualTo(1).When(x => x.CustomerRecord.IsMember != null);
            // ac_customer.gender -- char(1)
            RuleFor(p => p.CustomerRecord.Gender.Length).LessThanOrEqualTo(1).When(x => x.CustomerRecord.Gender != null);
            //ac_customer.memberno -- varchar(100)
            RuleFor(p => p.CustomerRecord.MemberNo.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.MemberNo != null);
            //ac_customer.mobileno -- varchar(100)
            RuleFor(p => p.CustomerRecord.MobileNo.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.MobileNo != null);
            //ac_customer.identityno -- varchar(100) Can Empty
            RuleFor(p => p.CustomerRecord.IdentityNo.Length).LessThanOrEqualTo(100).When(x => x.CustomerRecord.IdentityNo != null);
            //ac_customer.ac_memberethnicid -- char(20)
            RuleFor(p => p.CustomerRecord.AcMemberEthnicID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcMemberEthnicID != null);
            //ac_customer.ac_memberincome -- varchar(20)
            RuleFor(p => p.CustomerRecord.AcMemberIncomeID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcMemberIncomeID != null);
            //ac_customer.ac_memberoccupation -- char(20)
            RuleFor(p => p.CustomerRecord.AcMemberOccupationID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcMemberOccupationID != null);
            //ac_customer.pricecode -- char(1)
            RuleFor(p => p.CustomerRecord.PriceCode.Length).LessThanOrEqualTo(1).When(x => x.CustomerRecord.PriceCode != null);
            //ac_customer.ac_salesmanid -- char(20)
            RuleFor(p => p.CustomerRecord.AcSalesmanID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcSalesmanID != null);
            //ac_customer.isgstregister -- char(1)
            RuleFor(p => p.CustomerRecord.IsGSTRegister.Length).LessThanOrEqualTo(1).When(x => x.CustomerRecord.IsGSTRegister != null);
            //ac_customer.gstregisternumber -- varchar(30)
            RuleFor(p => p.CustomerRecord.GSTRegisterNumber.Length).LessThanOrEqualTo(30).When(x => x.CustomerRecord.GSTRegisterNumber != null);
            //ac_customer.businessregisternumber -- varchar(30)
            RuleFor(p => p.CustomerRecord.BusinessRegisterNumber.Length).LessThanOrEqualTo(30).When(x => x.CustomerRecord.BusinessRegisterNumber != null);
            //ac_customer.ac_currencyid -- nvarchar(5)
            RuleFor(p => p.CustomerRecord.AcCurrencyID.Length).LessThanOrEqualTo(5).When(x => x.CustomerRecord.AcCurrencyID != null);
            //ac_customer.isallowprintstatement -- char(1)
            RuleFor(p => p.CustomerRecord.IsAllowPrintStatement.Length).LessThanOrEqualTo(1).When(x => x.CustomerRecord.IsAllowPrintStatement != null);
            //ac_customer.isallowexceedcreditterm -- char(1)
            RuleFor(p => p.CustomerRecord.IsAllowExceedCreditTerm.Length).LessThanOrEqualTo(1).When(x => x.CustomerRecord.IsAllowExceedCreditTerm != null);
            //ac_customer.isallowexceedcreditlimit -- char(1)
            RuleFor(p => p.CustomerRecord.IsAllowExceedCreditLimit.Length).LessThanOrEqualTo(1).When(x => x.CustomerRecord.IsAllowExceedCreditLimit != null);
            //ac_customer.ac_taxid -- varchar(20)
            RuleFor(p => p.CustomerRecord.AcTaxID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcTaxID != null);
            //ac_customer.isallowcreditsalesforpos -- char(1)
            RuleFor(p => p.CustomerRecord.IsAllowCreditSalesForPOS.Length).LessThanOrEqualTo(1).When(x => x.CustomerRecord.IsAllowCreditSalesForPOS != null);
            //ac_customer.ac_inCardPackageID -- char(20)   Can Be Empty
            RuleFor(p => p.CustomerRecord.AcINCardPackageID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcINCardPackageID != null);
            //ac_customer.ac_customeridparentid -- char(20)
            RuleFor(p => p.CustomerRecord.AcCustomerIDParentID.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcCustomerIDParentID != null);
            //ac_customer.taxsltregistrationno -- nvarchar(40)
            RuleFor(p => p.CustomerRecord.TaxSLTRegistrationNo.Length).LessThanOrEqualTo(40).When(x => x.CustomerRecord.TaxSLTRegistrationNo != null);
            //ac_customer.TaxSVTRegistrationNo -- varchar(40)
            RuleFor(p => p.CustomerRecord.TaxSVTRegistrationNo.Length).LessThanOrEqualTo(40).When(x => x.CustomerRecord.TaxSVTRegistrationNo != null);
            //ac_customer.taxidsst -- char(20)
            RuleFor(p => p.CustomerRecord.AcTaxIDSST.Length).LessThanOrEqualTo(20).When(x => x.CustomerRecord.AcTaxIDSST != null);
            //ac_customer.sstexemptioncertnumber -- nvarchar(30)
            RuleFor(p => p.CustomerRecord.SSTExemptionCertNumber.Length).LessThanOrEqualTo(30).When(x => x.CustomerRecord.SSTExemptionCertNumber != null);

            //---- For Service Fields Validation -------------
            RuleFor(x => x.CustomerRecord.IsActive).Must(v => YNValidator.ValidYesOrNo(v)).WithMessage("Value must be Y or N only");
            // This rule and the others in this group share one message. Whether a value is
            // accepted is decided entirely by ValidYesOrNo, and Must passes it the raw value,
            // including null when the flag is missing, in addition to the NotEmpty failure above.
            RuleFor(x => x.CustomerRecord.IsMember).Must(v => YNValidator.ValidYesOrNo(v)).WithMessage("Value must be Y or N only");
            // The GST flag gets the Y/N check, but its registration number is not tied to it by
            // any rule.
            RuleFor(x => x.CustomerRecord.IsGSTRegister).Must(v => YNValidator.ValidYesOrNo(v)).WithMessage("Value must be Y or N only");
            // The print-statement flag goes through the same checker, so it accepts exactly what
            // ValidYesOrNo accepts.
            RuleFor(x => x.CustomerRecord.IsAllowPrintStatement).Must(v => YNValidator.ValidYesOrNo(v)).WithMessage("Value must be Y or N only");
            // The credit-term override flag is checked the same way. A value that is too long or
            // blank fails here in addition to its earlier rules, so one field can report up to
            // three messages.
            RuleFor(x => x.CustomerRecord.IsAllowExceedCreditTerm).Must(v => YNValidator.ValidYesOrNo(v)).WithMessage("Value must be Y or N only");
            // Last of the six Y/N rules, which together cover IsActive, IsMember, IsGSTRegister,
            // IsAllowPrintStatement, IsAllowExceedCreditTerm and IsAllowExceedCreditLimit. Each
            // failure adds this message on top of any NotEmpty or length failure for the same
            // field.
            RuleFor(x => x.CustomerRecord.IsAllowExceedCreditLimit).Must(v => YNValidator.ValidYesOrNo(v)).WithMessage("Value must be Y or N only");

        }
    }
}
