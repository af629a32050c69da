/*
 * Declares the member ethnic endpoints. GET /MemberEthnics returns a list, POST /MemberEthnics
 * carries one AcMemberEthnic to create, and /query/MemberEthnics is an AutoQuery search over the
 * same type.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Member Ethnics API")]
    [Tag("Customer Module")]
    [Route("/MemberEthnics", "GET")]
    public class MemberEthnics : IReturn<MemberEthnicsResponse>
    {

    }

    [DataContract]
    public class MemberEthnicsResponse : IHasResponseStatus
    {
        /// <summary>
        /// Both members are pre-filled, so handlers can append to the list and an empty result
        /// serializes as an empty array.
        /// </summary>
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


    [Api("Member Ethnics API")]
    [Tag("Customer Module")]
    [Route("/MemberEthnics", "POST")]
    public class CreateMemberEthnic
    {
        public AcMemberEthnic MemberEthnic { get; set; }
    }

    /// <summary>
    /// Matched to CreateMemberEthnic by name. With no constructor, both members are null until a
    /// handler sets them.
    /// </summary>
    public class CreateMemberEthnicResponse
    {
        [DataMember]
        public AcMemberEthnic MemberEthnic { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Route("/query/MemberEthnics")]
    public class QueryMemberEthnics : QueryDb<AcMemberEthnic>
    {
    }
}
