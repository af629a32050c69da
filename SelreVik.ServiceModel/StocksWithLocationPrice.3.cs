/*
 * GET request and response DTOs for stocks priced at one location. The request constructor gives
 * the paging defaults of page 1 and 100 per page, and the location, edit date and stock ID narrow
 * the result. The response returns AcStockLocation rows in a list that starts empty, with a
 * ResponseStatus for errors.
 */
using System;
using System.Collections.Generic;
using System.Web;
using ServiceStack;
using SelreVik.ServiceModel.Types;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    [Api("Stocks API")]
    [Tag("Stock Module - Enquiry")]
    [Route("/StocksWithLocationPrice/",
        Verbs = "GET",
        Summary = "Get records that since last changed for a given date.")]
    public class StocksWithLocationPrice : IReturn<StocksWithLocationPriceResponse>
    {
        /// <summary>
        /// IsRequired feeds API metadata only; nothing in this class checks that a location was
        /// given.
        /// </summary>
        [ApiMember(Description = "Provide Location ID to get it's Stock POS Price", IsRequired = true)]
        public string AcLocationID { set; get; }

        /// <summary>
        /// Nullable, so an omitted date is null. The 1899-01-01 default named in the description is
        /// not set here.
        /// </summary>
        [ApiMember(Description = "Record last modified date. Default: 1899-01-01", IsRequired = false)]
        public DateTime? EditDate { set; get; }

        [ApiMember(Description = "Stock ID.", IsRequired = false)]
        public string AcStockID { set; get; }

        /// <summary>
        /// Not nullable. The constructor's 1 stays when the value is omitted, but an explicit 0
        /// overwrites it.
        /// </summary>
        [ApiMember(Description = "Page Number. Default 1", IsRequired = true)]
        public int PageNumber { set; get; }

        [ApiMember(Description = "Records Per Page. Default 100", IsRequired = true)]
        public int RecordsPerPage { set; get; }

        /// <summary>
        /// ServiceStack constructs the request before binding query values, so these defaults apply
        /// only to fields the caller leaves out.
        /// </summary>
        public StocksWithLocationPrice()
        {
            PageNumber = 1;
            RecordsPerPage = 100;
        }
    }

    //response
    public class StocksWithLocationPriceResponse : IHasResponseStatus
    {
        public StocksWithLocationPriceResponse()
        {
            ResponseStatus = new ResponseStatus();
            // The list starts empty, so no priced stocks serializes as an empty array, not null.
            StocksWithLocationPrice = new List<AcStockLocation>();
        }

        [DataMember]
        public List<AcStockLocation> StocksWithLocationPrice { set; get; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
