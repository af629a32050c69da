/*
 * Defines the request and response pair for reading cashier records as AcPersonal items. A GET on
 * any of the three routes fills a Cashiers object, and the handler's result comes back in
 * CashiersResponse beside its ResponseStatus.
 */
using System.Collections.Generic;

using ServiceStack;
using SelreVik.ServiceModel.Types;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace SelreVik.ServiceModel
{
    #region Cashiers

    [Api("Cashier API")]
    [Tag("POS Management Module")]
    [Route("/Cashiers", "GET")]
    [Route("/Cashiers/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/Cashiers/Code/{Code}", "GET", Summary = "Get records for given ID", Notes = "")]
    public class Cashiers : IReturn<CashiersResponse>
    {
        /// <summary>
        /// Null unless the page route or a query value supplies it. Nothing in this class enforces
        /// the page size.
        /// </summary>
        public int? Page { get; set; }
        
        public string Code { get; set; }
    }

    [DataContract]
    public class CashiersResponse : IHasResponseStatus
    {
        public CashiersResponse()
        {
           ResponseStatus  = new ResponseStatus();
           Cashiers = new List<AcPersonal>();
        }
        [DataMember]
        public List<AcPersonal> Cashiers { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    #endregion
}
