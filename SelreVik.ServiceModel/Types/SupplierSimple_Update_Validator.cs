/*
 * Checks a SupplierSimple before an update: the record itself must be present, and then its IDs,
 * name, yes/no flags, registration type and billing fields are tested for presence, length or
 * allowed values. All field rules sit behind a null guard on the record.
 */
using System.Linq;
using ServiceStack;
using ServiceStack.FluentValidation;
using System.ComponentModel.DataAnnotations;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// SupplierSimple - update Validator.
    /// </summary>
    public class SupplierSimple_Update_Validator : AbstractValidator<SupplierSimple>
    {
        public IYesNoValidator YNValidator { get; set; }

        public SupplierSimple_Update_Validator()
        {
            // The rules below read this property when validation runs, not when they are built, so
            // assigning another IYesNoValidator after construction changes the flag checks.
            YNValidator = new YNValidator();

            RuleFor(f => f.SupplierRecord).NotNull().WithMessage("SupplierRecord cannot be null.");

            // Without this guard the nested rules would dereference a null SupplierRecord; a null
            // record yields only the NotNull error above.
            When(
                f => f.SupplierRecord != null,
                () =>
                {
                    RuleFor(f => f.SupplierRecord.AcSupplierID).NotEmpty().Length(1, 20);
                    RuleFor(f => f.SupplierRecord.AcSupplierName).NotEmpty().Length(1, 100);
                    RuleFor(f => f.SupplierRecord.AcTermID).NotEmpty().Length(1, 20);
                    RuleFor(f => f.SupplierRecord.AcSupGroupID).NotEmpty().Length(1, 20);
                    // Unlike the optional flags below, IsActive is required and must be exactly
                    // one character long before the yes/no check applies.
                    RuleFor(f => f.SupplierRecord.IsActive).NotEmpty().WithMessage("IsActive cannot be empty.").Length(1).WithMessage("IsActive must be 1 character long.").Must(v => YNValidator.ValidYesOrNo(v)).WithMessage("Value must be Y or N only.");
                    RuleFor(f => f.SupplierRecord.EInvoiceIsSelfBilledSupplier).Must(v => (string.IsNullOrEmpty(v) || YNValidator.ValidYesOrNo(v))).WithMessage("Value must be Y or N only.");
                    RuleFor(x => x.SupplierRecord.IsGSTSelfBilled).Must(v => (string.IsNullOrEmpty(v) || YNValidator.ValidYesOrNo(v))).WithMessage("Value must be Y or N only");
                    RuleFor(x => x.SupplierRecord.IsGSTRegister).Must(v => (string.IsNullOrEmpty(v) || YNValidator.ValidYesOrNo(v))).WithMessage("Value must be Y or N only");
                    // Matching is case-sensitive, so "BRN" passes and "brn" fails; null or ""
                    // passes.
                    RuleFor(f => f.SupplierRecord.EInvoiceRegType).Must(v => (string.IsNullOrEmpty(v) || new string[] { "BRN", "NRIC", "PASSPORT", "ARMY" }.Contains(v))).WithMessage("Value must be BRN, NRIC, PASSPORT, ARMY, or empty.");
                    RuleFor(f => f.SupplierRecord.BillingAddress1).MaximumLength(100);
                    RuleFor(f => f.SupplierRecord.BillingTel1).MaximumLength(100);
                    RuleFor(f => f.SupplierRecord.BillingPostalCode).MaximumLength(10);
                    RuleFor(f => f.SupplierRecord.BillingEmail).MaximumLength(100);
                }
            ); 
        }
    }
}
