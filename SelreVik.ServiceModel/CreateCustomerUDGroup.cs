/*
 * POST /CustomerUDGroups body, wrapping the single customer user-defined group record to create.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack;

namespace SelreVik.ServiceModel
{
    [ApiAttribute(Description = "Customer User Define Groups API")]
    [TagAttribute(Name = "Customer Module")]
    [Route("/CustomerUDGroups", "POST")]
    public class CreateCustomerUDGroup
    {
        public AcCusUDGroup CustomerUDGroup { get; set; }
    }
}
