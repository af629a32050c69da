/*
 * Declares the member income endpoints: a GET list at /MemberIncomes, a POST that carries one
 * AcMemberIncome to create, and an AutoQuery search at /query/MemberIncomes.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Member Incomes API")]
    [Tag("Customer Module")]
    [Route("/MemberIncomes", "GET")]
    public class MemberIncomes : IReturn<MemberIncomesResponse>
    {

    }

    [DataContract]
    public class MemberIncomesResponse : IHasResponseStatus
    {
        /// <summary>
        /// Both members exist from construction, so a handler that finds no incomes still returns
        /// an empty array.
        /// </summary>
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

    [Api("Member Incomes API")]
    [Tag("Customer Module")]
    [Route("/MemberIncomes", "POST")]
    public class CreateMemberIncome
    {
        public AcMemberIncome MemberIncome { get; set; }
    }

    /// <summary>
    /// Paired with CreateMemberIncome by the Response-suffix convention. It lacks
    /// IHasResponseStatus, so ResponseStatus is null until set.
    /// </summary>
    public class CreateMemberIncomeResponse
    {
        [DataMember]
        public AcMemberIncome MemberIncome { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Route("/query/MemberIncomes")]
    public class QueryMemberIncomes : QueryDb<AcMemberIncome>
    {
    }
}
