/*
 * List response for member occupation records. The constructor starts with an empty list and a
 * blank ResponseStatus, so no results serialize as an empty array. IHasResponseStatus lets errors
 * be reported through ResponseStatus.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    [DataContract]
    public class MemberOccupationsResponse : IHasResponseStatus
    {
        public MemberOccupationsResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.MemberOccupations = new List<AcMemberOccupation>();
        }

        [DataMember]
        public List<AcMemberOccupation> MemberOccupations { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
