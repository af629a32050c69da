/*
 * Parameterless GET /MemberIncomes request. IReturn links it to MemberIncomesResponse for typed
 * clients.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack;

namespace SelreVik.ServiceModel
{
    [ApiAttribute(Description = "Member Incomes API")]
    [TagAttribute(Name = "Customer Module")]
    [Route("/MemberIncomes", "GET")]
    public class MemberIncomes : IReturn<MemberIncomesResponse>
    {
    }
}
