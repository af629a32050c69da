/*
 * Response for creating a customer group. It has no constructor, so both properties start null
 * until the service sets them.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    public class CreateCustomerUDGroupResponse
    {
        [DataMember]
        public AcCusUDGroup CustomerUDGroup { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
