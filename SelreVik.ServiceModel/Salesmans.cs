/*
 * Declares the salesman GET request, which lists all salesmen, one page or one ID. Its response
 * carries the records plus total and per-page counts.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Salesmans API")]
    [Tag("Customer Module")]
    [Route("/Salesmans", "GET", Summary = "Salesmans List", Notes = "Salesmans records available in system")]
    [Route("/Salesmans/page/{Page}", "GET", Summary = "Salesman List. Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/Salesmans/AcSalesmanID/{AcSalesmanID}", "GET", Summary = "Get records for given ID", Notes = "")]
    public class Salesmans : IReturn<SalesmansResponse>
    {
        public int? Page { get; set; }
        public string AcSalesmanID { get; set; }
        public int? RecordsPerPage { get; set; }
    }

    /// <summary>
    /// [DataContract] makes serialization opt-in, so only members marked [DataMember] are written.
    /// A new property without the mark would be left out of the response.
    /// </summary>
    [DataContract]
    public class SalesmansResponse: IHasResponseStatus
    {
        /// <summary>
        /// The list and status object start empty, so the service can add to them and a client
        /// never sees null for an empty result.
        /// </summary>
        public SalesmansResponse()
        {
            this.ResponseStatus= new ResponseStatus();
            this.Salesmans = new List<AcSalesman>();
        }

        [DataMember]
        public List<AcSalesman> Salesmans { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
        [DataMember]
        public int TotalRecords { get; set; }
        [DataMember]
        public int TotalRecordsInPage { get; set; }
    }
}
