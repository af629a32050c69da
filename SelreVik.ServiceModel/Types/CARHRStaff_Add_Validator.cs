/*
 * Checks a CARHRStaff request before it is added, looking at its nested Staff record: eight text
 * fields must be present, and each has an upper length limit. The length checks are separate rules
 * that run only for non-null values, so one bad field can produce both a presence error and a
 * length error only when it is blank but not null.
 */
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class CARHRStaff_Add_Validator : AbstractValidator<CARHRStaff>
    {
        public CARHRStaff_Add_Validator()
        {
            // NotEmpty fails on null, "" or whitespace such as "  ".
            RuleFor(f => f.Staff.UserID).NotEmpty();
            RuleFor(f => f.Staff.UserName).NotEmpty();
            RuleFor(f => f.Staff.Grade).NotEmpty();
            RuleFor(f => f.Staff.GradeTitle).NotEmpty();
            RuleFor(f => f.Staff.ContactNo).NotEmpty();
            RuleFor(f => f.Staff.Race).NotEmpty();
            RuleFor(f => f.Staff.Gender).NotEmpty();
            RuleFor(f => f.Staff.IsResign).NotEmpty();
            // The When guard stops Length being read on null.
            RuleFor(f => f.Staff.UserID.Length).LessThanOrEqualTo(20)
                                            .When(x => x.Staff.UserID != null);
            RuleFor(f => f.Staff.UserName.Length).LessThanOrEqualTo(100)
                                            .When(x => x.Staff.UserName != null);
            RuleFor(f => f.Staff.Grade.Length).LessThanOrEqualTo(100)
                                            .When(x => x.Staff.Grade != null);
            RuleFor(f => f.Staff.GradeTitle.Length).LessThanOrEqualTo(100)
                                            .When(x => x.Staff.GradeTitle != null);
            RuleFor(f => f.Staff.ContactNo.Length).LessThanOrEqualTo(100)
                                            .When(x => x.Staff.ContactNo != null);
            RuleFor(f => f.Staff.Race.Length).LessThanOrEqualTo(100)
                                            .When(x => x.Staff.Race != null);
            RuleFor(f => f.Staff.Gender.Length).LessThanOrEqualTo(100)
                                            .When(x => x.Staff.Gender != null);
            // IsResign may hold at most one character, so a one-letter flag passes and "Yes"
            // fails.
            RuleFor(f => f.Staff.IsResign.Length).LessThanOrEqualTo(1)
                                            .When(x => x.Staff.IsResign != null);

        }
    }
}
