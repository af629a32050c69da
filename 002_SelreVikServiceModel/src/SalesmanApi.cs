using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// Lists all salesmen; the request has no paging or filter fields.
    /// </summary>
    [Route("/Salesmans", "GET", Summary = "Salesmans List", Notes = "Salesmans records available in system")]
    [Api("Salesmans API")]
    public class Salesmans : IReturn<SalesmansResponse>
    {

    }

    [DataContract]
    public class SalesmansResponse : IHasResponseStatus
    {
        /// <summary>
        /// The list starts empty rather than null, so a client can iterate it without a null check.
        /// </summary>
        public SalesmansResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.Salesmans = new List<AcSalesman>();
        }
        [DataMember]
        public List<AcSalesman> Salesmans { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Route("/query/Salesmans")]
    public class QuerySalesmans : QueryDb<AcSalesman>
    {
    }



}
