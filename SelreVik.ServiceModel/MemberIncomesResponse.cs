/*
 * List response for member income records. The constructor starts with an empty list and a blank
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
    public class MemberIncomesResponse : IHasResponseStatus
    {
        public MemberIncomesResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.MemberIncomes = new List<AcMemberIncome>();
        }

        [DataMember]
        public List<AcMemberIncome> MemberIncomes { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
