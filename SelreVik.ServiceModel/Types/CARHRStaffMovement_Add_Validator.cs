/*
 * Checks a CARHRStaffMovement request before it is added, looking only at its nested StaffMovement
 * record: six fields must be present, and five text fields are capped in length.
 */
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class CARHRStaffMovement_Add_Validator : AbstractValidator<CARHRStaffMovement>
    {
        public CARHRStaffMovement_Add_Validator()
        {
            // For string fields, NotEmpty rejects null, empty and whitespace-only values. For a
            // non-string EffectiveDate, it rejects the type's default value.
            RuleFor(f => f.StaffMovement.UserID).NotEmpty();
            RuleFor(f => f.StaffMovement.UserName).NotEmpty();
            RuleFor(f => f.StaffMovement.AcLocationID).NotEmpty();
            RuleFor(f => f.StaffMovement.LocationName).NotEmpty();
            RuleFor(f => f.StaffMovement.EffectiveDate).NotEmpty();
            RuleFor(f => f.StaffMovement.Status).NotEmpty();
            // Reading Length on a null string would throw, so each cap runs only when the value
            // exists. A null is already reported by its NotEmpty rule.
            RuleFor(f => f.StaffMovement.UserID.Length).LessThanOrEqualTo(20)
                                .When(x => x.StaffMovement.UserID != null);
            RuleFor(f => f.StaffMovement.UserName.Length).LessThanOrEqualTo(100)
                                .When(x => x.StaffMovement.UserName != null);
            RuleFor(f => f.StaffMovement.AcLocationID.Length).LessThanOrEqualTo(20)
                                .When(x => x.StaffMovement.AcLocationID != null);
            RuleFor(f => f.StaffMovement.LocationName.Length).LessThanOrEqualTo(100)
                                .When(x => x.StaffMovement.LocationName != null);
            // Status must be exactly one character: "A" passes, "AB" fails here, and "" fails
            // NotEmpty.
            RuleFor(f => f.StaffMovement.Status.Length).LessThanOrEqualTo(1)
                                .When(x => x.StaffMovement.Status != null);

        }
    }
}
