/*
 * POST /MemberEthnics body, wrapping the single AcMemberEthnic record to create.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack;

namespace SelreVik.ServiceModel
{
    [ApiAttribute(Description = "Member Ethnics API")]
    [TagAttribute(Name = "Customer Module")]
    [Route("/MemberEthnics", "POST")]
    public class CreateMemberEthnic
    {
        public AcMemberEthnic MemberEthnic { get; set; }
    }
}
