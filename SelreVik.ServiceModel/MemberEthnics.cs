/*
 * Parameterless GET /MemberEthnics request. IReturn links it to MemberEthnicsResponse for typed
 * clients.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack;

namespace SelreVik.ServiceModel
{
    [ApiAttribute(Description = "Member Ethnics API")]
    [TagAttribute(Name = "Customer Module")]
    [Route("/MemberEthnics", "GET")]
    public class MemberEthnics : IReturn<MemberEthnicsResponse>
    {
    }
}
