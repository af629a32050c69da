/*
 * Defines the GET contract for cashier records, read in full, by page, or by a single code. The
 * response returns them as a list of AcPersonal with a status.
 */
using System.Collections.Generic;
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Cashier API")]
    [Tag("POS Management Module")]
    [Route("/Cashiers", "GET")]
    [Route("/Cashiers/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/Cashiers/Code/{Code}", "GET", Summary = "Get records for given ID", Notes = "")]
    public class Cashiers : IReturn<CashiersResponse>
    {
        /// <summary>
        /// Null when the call used a route without {Page}, such as plain /Cashiers.
        /// </summary>
        public int? Page { get; set; }
        public string Code { get; set; }
    }

    [DataContract]
    public class CashiersResponse : IHasResponseStatus
    {

        /// <summary>
        /// The list starts empty, so a reply with no matches carries an empty list rather than
        /// null.
        /// </summary>
        public CashiersResponse()
        {
            ResponseStatus = new ResponseStatus();
            Cashiers = new List<AcPersonal>();
        }

        [DataMember]
        public List<AcPersonal> Cashiers { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
