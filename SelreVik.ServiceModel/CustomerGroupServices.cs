/*
 * Defines the POST /CustomerGroups create request and its response, and an AutoQuery route over
 * AcCusGroup records. The response has no constructor, so its CustomerGroup and ResponseStatus
 * stay null until a handler assigns them.
 */
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{

    [Api("Customer Groups API")]
    [Tag("Customer Module")]
    [Route("/CustomerGroups", Verbs = "POST")]
    public class CreateCustomerGroup
    {
        public AcCusGroup CustomerGroup { get; set; }
    }

    public class CreateCustomerGroupResponse
    {
        [DataMember]
        public AcCusGroup CustomerGroup { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Route("/query/CustomerGroups")]
    public class QueryCustomerGroups : QueryDb<AcCusGroup>
    {
    }
}
