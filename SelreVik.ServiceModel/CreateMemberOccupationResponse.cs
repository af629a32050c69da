/*
 * Response for creating a member occupation record. With no constructor, both properties stay null
 * until set.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    public class CreateMemberOccupationResponse
    {
        [DataMember]
        public AcMemberOccupation MemberOccupation { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
