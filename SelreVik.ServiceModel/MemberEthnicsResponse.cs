/*
 * List response for member ethnic records. The constructor starts with an empty list and a blank
 * ResponseStatus, so no results serialize as an empty array. IHasResponseStatus lets errors be
 * reported through ResponseStatus.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    [DataContract]
    public class MemberEthnicsResponse : IHasResponseStatus
    {
        public MemberEthnicsResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.MemberEthnics = new List<AcMemberEthnic>();
        }

        [DataMember]
        public List<AcMemberEthnic> MemberEthnics { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
