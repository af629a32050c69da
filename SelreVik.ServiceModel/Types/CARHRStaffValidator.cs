/*
 * Validator for AcCARHRStaff with no rules, so any instance passes.
 */
using ServiceStack.FluentValidation;


namespace SelreVik.ServiceModel.Types
{
    public class CARHRStaffValidator : AbstractValidator<AcCARHRStaff>
    {
        public CARHRStaffValidator()
        {

        }



    }
}
