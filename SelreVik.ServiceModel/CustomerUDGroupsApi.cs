/*
 * Declares the user-defined customer group endpoints: a plain GET list, a POST create, and an
 * AutoQuery search over AcCusUDGroup rows at /query/CustomerUDGroups.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customer User Define Groups API")]
    [Tag("Customer Module")]
    [Route("/CustomerUDGroups", "GET")]
    public class CustomerUDGroups : IReturn<CustomerUDGroupsResponse>
    {

    }

    [DataContract]
    public class CustomerUDGroupsResponse : IHasResponseStatus
    {
        /// <summary>
        /// The list and status begin non-null, so an empty result serializes as an empty array.
        /// </summary>
        public CustomerUDGroupsResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.CustomerUDGroups = new List<AcCusUDGroup>();
        }
        [DataMember]
        public List<AcCusUDGroup> CustomerUDGroups { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }


    /// <summary>
    /// There is no IReturn here, so ServiceStack pairs this with CreateCustomerUDGroupResponse by
    /// the request-name-plus-Response convention.
    /// </summary>
    [Api("Customer User Define Groups API")]
    [Tag("Customer Module")]
    [Route("/CustomerUDGroups", "POST")]
    public class CreateCustomerUDGroup
    {
        public AcCusUDGroup CustomerUDGroup { get; set; }
    }

    /// <summary>
    /// Unlike the GET response, this has no constructor and no IHasResponseStatus, so
    /// ResponseStatus stays null unless set.
    /// </summary>
    public class CreateCustomerUDGroupResponse
    {
        [DataMember]
        public AcCusUDGroup CustomerUDGroup { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Route("/query/CustomerUDGroups")]
    public class QueryCustomerUDGroups : QueryDb<AcCusUDGroup>
    {
    }
}
