/*
 * Parameterless GET /MemberOccupations request. IReturn links it to MemberOccupationsResponse for
 * typed clients.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack;

namespace SelreVik.ServiceModel
{
    [ApiAttribute(Description = "Member Occupations API")]
    [TagAttribute(Name = "Customer Module")]
    [Route("/MemberOccupations", "GET")]
    public class MemberOccupations : IReturn<MemberOccupationsResponse>
    {
    }
}
