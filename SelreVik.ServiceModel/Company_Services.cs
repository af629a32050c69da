/*
 * Declares a parameterless GET on /Companies whose response holds the AcCompany list and a
 * ResponseStatus. The request has nothing to page or filter by.
 */
using System.Collections.Generic;

using ServiceStack;
using SelreVik.ServiceModel.Types;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    #region Service / Company / Location

    [Api("Companies API")]
    [Tag("Common Module")]
    [Route("/Companies", "GET", Summary = "Companies records" , Notes = "List of company available")]
    public class Companies : IReturn<CompaniesResponse>
    {
    }

    [DataContract]
    public class CompaniesResponse : IHasResponseStatus
    {
        public CompaniesResponse()
        {
           ResponseStatus   = new ResponseStatus();
            // Starting with an empty list means a result with no companies serializes as an empty
            // array, not null.
            Companies = new List<AcCompany>();
        }

        [DataMember]
        public List<AcCompany> Companies { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion

}
