/*
 * Describes the tax enquiry endpoint. Taxes carries paging and filter values bound from the route
 * or the query string. TaxesResponse returns the matching Tax rows with record counts. The IReturn
 * link tells ServiceStack's typed clients which response type to deserialize.
 */
using System;
using System.Collections.Generic;

using ServiceStack;
using SelreVik.ServiceModel.Types;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace SelreVik.ServiceModel
{
    #region Tax Code

    [Api("Tax API")]
    [Tag("Common Module - Enquiry")]
    [Route("/Taxes", "GET")]
    [Route("/Taxes/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/Taxes/AcTaxID/{AcTaxID}", "GET", Summary = "Get record for given Tax ID", Notes = "")]
    [Route("/Taxes/TaxType/{TaxType}", "GET", Summary = "Get records for given Tax Type", Notes = "Each page consists of 20 records")]
    public class Taxes : IReturn<TaxesResponse>
    {
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }
        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }

        [ApiMember(Description = "Tax ID (Tax Code)")]
        public string AcTaxID { get; set; }

        /// <summary>
        /// The initializer runs before binding. A request to /Taxes/page/2 with no TaxType query
        /// value still carries "SVT". /Taxes/TaxType/GST replaces it with "GST".
        /// </summary>
        [ApiMember(Description = "Tax Type (SVT: Service Tax; SLT; Sales Tax; GST; Goods & Service Tax)")]
        public string TaxType { get; set; } = "SVT";
    }

    /// <summary>
    /// The class has no [DataContract], so all of its public properties are serialized, including
    /// the two counters that carry no [DataMember].
    /// </summary>
    public class TaxesResponse : IHasResponseStatus
    {
        public TaxesResponse()
        {
            this.ResponseStatus  = new ResponseStatus();
            this.TaxList = new List<Tax>();
            this.TotalRecords = 0;
            this.TotalRecordsInPage = 0;
        }

        [DataMember]
        public List<Tax> TaxList { get; set; }
        
        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }

        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }

    #endregion

}
