/*
 * Defines the GET contract for tax codes. The routes list all codes, page through them, fetch one
 * by AcTaxID, or list them by TaxType. The response holds the taxes along with counts for the page
 * and overall.
 */
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Tax API")]
    [Tag("Common Module - Enquiry")]
    [Route("/Taxes", "GET")]
    [Route("/Taxes/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/Taxes/AcTaxID/{AcTaxID}", "GET", Summary = "Get record for given Tax ID", Notes = "")]
    [Route("/Taxes/TaxType/{TaxType}", "GET", Summary = "Get records for given Tax Type", Notes = "Each page consists of 20 records")]
    public class Taxes : IReturn<TaxesResponse>
    {
        /// <summary>
        /// Null on routes without {Page}; the description gives 1 as the default.
        /// </summary>
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        /// <summary>
        /// An absent value means 20 rows; it can only come from the query string or body.
        /// </summary>
        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }

        [ApiMember(Description = "Tax ID (Tax Code)")]
        public string AcTaxID { get; set; }

        /// <summary>
        /// The initializer gives every request that does not set TaxType the value "SVT", including
        /// calls through /Taxes/AcTaxID/{AcTaxID} and /Taxes/page/{Page}, so a caller who wants
        /// another type must pass it.
        /// </summary>
        [ApiMember(Description = "Tax Type (SVT: Service Tax; SLT; Sales Tax; GST; Goods & Service Tax)")]
        public string TaxType { get; set; } = "SVT";
    }

    public class TaxesResponse : IHasResponseStatus
    {
        /// <summary>
        /// The counts start at zero and the list empty, so an unmatched tax ID or type yields an
        /// empty, zeroed reply unless the handler fills it.
        /// </summary>
        public TaxesResponse()
        {
            ResponseStatus = new ResponseStatus();
            TaxList = new List<Tax>();
            TotalRecords = 0;
            TotalRecordsInPage = 0;
        }

        [DataMember]
        public List<Tax> TaxList { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }

        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        /// <summary>
        /// For example, 30 taxes at 20 per page give TotalRecordsInPage 20 on page 1 and 10 on page
        /// 2.
        /// </summary>
        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }
}
