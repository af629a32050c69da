/*
 * List response for customer user-defined groups. The constructor sets an empty list and a blank
 * ResponseStatus, so a result with no groups serializes as an empty array, not null.
 * IHasResponseStatus lets ServiceStack place error details into ResponseStatus.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    [DataContract]
    public class CustomerUDGroupsResponse : IHasResponseStatus
    {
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
}
