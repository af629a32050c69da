/*
 * POST /MemberOccupations body, wrapping the single AcMemberOccupation record to create.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack;

namespace SelreVik.ServiceModel
{
    [ApiAttribute(Description = "Member Occupations API")]
    [TagAttribute(Name = "Customer Module")]
    [Route("/MemberOccupations", "POST")]
    public class CreateMemberOccupation
    {
        public AcMemberOccupation MemberOccupation { get; set; }
    }
}
