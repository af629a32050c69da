/*
 * Declares the ServiceStack request and response types for reading companies. A GET to /Companies
 * is answered with a CompaniesResponse, while /query/Companies exposes AutoQuery over AcCompany
 * records.
 */
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Companies API")]
    [Tag("Common Module")]
    [Route("/Companies", "GET", Summary = "Companies records", Notes = "List of company available")]
    public class Companies : IReturn<CompaniesResponse>
    { }

    [DataContract]
    public class CompaniesResponse : IHasResponseStatus
    {
        /// <summary>
        /// Both members start non-null, so a handler can add records and set a status directly, and
        /// an empty result serializes as an empty list.
        /// </summary>
        public CompaniesResponse()
        {
            ResponseStatus = new ResponseStatus();
            Companies = new System.Collections.Generic.List<AcCompany>();
        }
        [DataMember]
        public System.Collections.Generic.List<AcCompany> Companies { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Route("/query/Companies")]
    public class QueryCompanies : QueryDb<AcCompany>
    {
    }
}
