/*
 * Declares the member occupation endpoints. GET /MemberOccupations lists AcMemberOccupation rows,
 * POST /MemberOccupations carries one to create, and /query/MemberOccupations is an AutoQuery
 * search over them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Member Occupations API")]
    [Tag("Customer Module")]
    [Route("/MemberOccupations", "GET")]
    public class MemberOccupations : IReturn<MemberOccupationsResponse>
    {

    }

    [DataContract]
    public class MemberOccupationsResponse : IHasResponseStatus
    {
        /// <summary>
        /// A non-null list and status let a handler add rows directly and return an empty array
        /// when none exist.
        /// </summary>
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

    /// <summary>
    /// The POST body binds to the MemberOccupation property. No IReturn is declared, so the
    /// response type comes from the CreateMemberOccupationResponse name.
    /// </summary>
    [Api("Member Occupations API")]
    [Tag("Customer Module")]
    [Route("/MemberOccupations", "POST")]
    public class CreateMemberOccupation
    {
        public AcMemberOccupation MemberOccupation { get; set; }
    }

    public class CreateMemberOccupationResponse
    {
        [DataMember]
        public AcMemberOccupation MemberOccupation { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Route("/query/MemberOccupations")]
    public class QueryMemberOccupations : QueryDb<AcMemberOccupation>
    {
    }
}
