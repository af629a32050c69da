/*
 * Defines a ServiceStack GET request for a location's stock balance and its response. The response
 * wraps a pfapi50010SubCompStockBalanceLocation result together with a ResponseStatus.
 */
using ServiceStack;
using SelreVik.ServiceModel.Types.SubsidiaryCompany.Enquiry;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// The route has no path variables, so every field is bound from the query string. The bool is
    /// false when it is omitted.
    /// </summary>
    [Api("Subsidiary Company Stock Balance Location API")]
    [Tag("Subsidiary Company Module - Enquiry")]
    [Route("/SubCompStockBalanceLocation", "GET", Summary = "Get subsidiary company location stock balance quantity by given the corresponding Location ID and Stock params", Notes = "")]

    public class SubCompStockBalanceLocation : IReturn<SubCompStockBalanceLocationResponse>
    {
        [ApiMember(Description = "Location ID")]
        public string AcLocationID { get; set; }
        [ApiMember(Description = "Use AcStockCompanyID for search? true; false")]
        public bool IsSearchByAcStockCompanyID { get; set; }
        [ApiMember(Description = "Stock ID")]
        public string AcStockID { get; set; }
        [ApiMember(Description = "Stock UOM ID")]
        public string AcStockUOMID { get; set; }
        [ApiMember(Description = "Stock Company ID (Record ID)")]
        public string AcStockCompanyID { get; set; }
    }

    public class SubCompStockBalanceLocationResponse : IHasResponseStatus
    {
        /// <summary>
        /// Both members are created up front, so the response never carries a null Result or
        /// ResponseStatus unless a handler replaces them.
        /// </summary>
        public SubCompStockBalanceLocationResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.Result = new pfapi50010SubCompStockBalanceLocation();
        }

        [DataMember]
        public pfapi50010SubCompStockBalanceLocation Result { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
