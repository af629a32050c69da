/*
 * Declares a paged GET for stocks with their location price. The caller must give a location and
 * may filter by edit date or stock ID. The response is a list of AcStockLocation rows.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Stocks API")]
    [Tag("Stock Module - Enquiry")]
    [Route("/StocksWithLocationPrice/", "GET", Summary = "Get records that since last changed for a given date.")]
    public class StocksWithLocationPrice : IReturn<StocksWithLocationPriceResponse>
    {
        /// <summary>
        /// The paging defaults are set here because PageNumber and RecordsPerPage are plain ints.
        /// ServiceStack builds the DTO first and overwrites only the values sent, so
        /// ?AcLocationID=X&amp;PageNumber=3 yields page 3 of 100 records.
        /// </summary>
        public StocksWithLocationPrice()
        {
            this.PageNumber = 1;
            this.RecordsPerPage = 100;
        }

        [ApiMember(Description = "Provide Location ID to get it's Stock POS Price", IsRequired = true)]
        public string AcLocationID { get; set; }

        [ApiMember(Description = "Record last modified date. Default: 1899-01-01", IsRequired = false)]
        public DateTime? EditDate { get; set; }

        [ApiMember(Description = "Stock ID.", IsRequired = false)]
        public string AcStockID { get; set; }

        [ApiMember(Description = "Page Number. Default 1", IsRequired = true)]
        public int PageNumber { get; set; }

        [ApiMember(Description = "Records Per Page. Default 100", IsRequired = true)]
        public int RecordsPerPage { get; set; }


    }

    public class StocksWithLocationPriceResponse : IHasResponseStatus
    {
        /// <summary>
        /// Unlike the other responses here, this one has no total counts, so a caller gets no total
        /// from which to work out the last page.
        /// </summary>
        public StocksWithLocationPriceResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.StocksWithLocationPrice = new List<AcStockLocation>();
        }

        [DataMember]
        public List<AcStockLocation> StocksWithLocationPrice { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

}
