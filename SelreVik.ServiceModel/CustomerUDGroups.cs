/*
 * Parameterless GET /CustomerUDGroups request. IReturn ties it to CustomerUDGroupsResponse for
 * typed clients.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack;

namespace SelreVik.ServiceModel
{
    [ApiAttribute(Description = "Customer User Define Groups API")]
    [TagAttribute(Name = "Customer Module")]
    [Route("/CustomerUDGroups", "GET")]
    public class CustomerUDGroups : IReturn<CustomerUDGroupsResponse>
    {
    }
}
