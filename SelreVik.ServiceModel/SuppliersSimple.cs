/*
 * Defines the GET contract for suppliers. The routes list all suppliers, page through them, filter
 * by edit date, or fetch one by AcSupplierID. The response returns a list of AcSupplierSimple with
 * the page and overall counts.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    [Api("Suppliers API")]
    [Tag("Supplier Module")]
    [Route("/Suppliers/simple", "GET")]
    [Route("/Suppliers/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/Suppliers/simple/EditDate/{EditDate}", "GET")]
    [Route("/Suppliers/simple/SupplierID/{AcSupplierID}", "GET")]

    public class SuppliersSimple : IReturn<SuppliersSimpleResponse>
    {
        /// <summary>
        /// Typed as DateTime?, so the {EditDate} segment has to parse as a date during binding,
        /// unlike the string date ranges used for cash sales.
        /// </summary>
        public DateTime? EditDate { get; set; }
        /// <summary>
        /// Bound only by the /SupplierID/{AcSupplierID} route; null elsewhere.
        /// </summary>
        public string AcSupplierID { get; set; }

        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        /// <summary>
        /// An absent value means 20 rows; no route binds it, so it comes from the query string or
        /// body.
        /// </summary>
        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }
    }

    public class SuppliersSimpleResponse : IHasResponseStatus
    {
        /// <summary>
        /// The counts start at zero and the list empty, so a search with no hits still returns a
        /// well-formed reply.
        /// </summary>
        public SuppliersSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            Suppliers = new List<AcSupplierSimple>();
            TotalRecords = 0;
            TotalRecordsInPage = 0;

        }

        [DataMember]
        public List<AcSupplierSimple> Suppliers { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }

        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        /// <summary>
        /// For example, 25 suppliers at 20 per page give page 2 a TotalRecordsInPage of 5, with
        /// TotalRecords 25 on both pages.
        /// </summary>
        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }
}
