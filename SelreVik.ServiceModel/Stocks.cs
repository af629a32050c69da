/*
 * Declares two stock enquiry requests with their responses. Stocks looks up stock records by page,
 * edit date, date range, stock ID, barcode, ID list or article number, each chosen by its route.
 * It returns a page of records with overall and per-page counts. StocksWithLocationBalance returns
 * per-location balance rows by article number, by stock and UOM, by edit date or by date range,
 * with an optional separate list of serial number balances. Both responses start with empty lists
 * and zero counts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// None of these routes is a bare /Stocks, so every GET needs one of the prefixes below. The
    /// EditDateRange and StockIDList routes end in a slash and take their values from the query
    /// string. The trailing * on the StockID route makes AcStockID take the rest of the path,
    /// slashes included, so /Stocks/StockID/AB/12 binds AB/12.
    /// </summary>
    [Api("Stocks API")]
    [Tag("Stock Module")]
    [Route("/Stocks/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/Stocks/EditDate/{EditDate}", "GET", Summary = "Get records that since last changed for a given date.", Notes = "Each page consinsts of 20 records.")]
    [Route("/Stocks/EditDateRange/", "GET", Summary = "Get records that since last changed for a given date range (SearchEditDateFrom, SearchEditDateTo).", Notes = "Each page consinsts of 20 records.")]
    [Route("/Stocks/StockID/{AcStockID*}", "GET", Summary = "Get records for given stock ID", Notes = "Multiple records could be returned for multi-uom stocks")]
    [Route("/Stocks/StockBarcode/{StockBarcode}", "GET", Summary = "Get record for given barcode", Notes = "Please provide value for AcLocationID in order to get POS Price")]
    [Route("/Stocks/StockIDList/", "GET", Summary = "Get records for given stock ID List", Notes = "Multiple records could be returned for multi-uom stocks")]
    [Route("/Stocks/StockArticleNo/{StockArticleNo}", "GET", Summary = "Get records by given Article Number", Notes = "All colors and sizes of the stock would be presented if found for the given Article Number.")]
    public class Stocks : IReturn<StocksResponse>
    {
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }

        [ApiMember(Description = "Edit Date. YYYY-MM-DD.")]
        public DateTime? EditDate { get; set; }

        [ApiMember(Description = "Get product info by providing Stock ID", IsRequired = false)]
        public string AcStockID { get; set; }

        /// <summary>
        /// This is used with the barcode route to choose which location's POS price comes back.
        /// When absent, it stays null.
        /// </summary>
        [ApiMember(Description = "Provide Location ID to get it's StockPosPrice", IsRequired = false)]
        public string AcLocationID { get; set; }

        [ApiMember(Description = "Get product info by providing Barcode", IsRequired = false)]
        public string StockBarcode { get; set; }

        /// <summary>
        /// ServiceStack reads a comma-separated query value into this array, so ?AcStockIDList=A,B
        /// gives two IDs.
        /// </summary>
        [ApiMember(Description = "Get product info by providing Stock ID list")]
        public string[] AcStockIDList { get; set; }

        /// <summary>
        /// This is a plain bool, so leaving it out means false.
        /// </summary>
        [ApiMember(Description = "Indicate whether should return image data (if any). true;false", IsRequired = false)]
        public bool IsReturnImage { get; set; }

        /// <summary>
        /// Only the EditDateRange route uses this pair. Both come from the query string there and
        /// are null when omitted.
        /// </summary>
        [ApiMember(Description = "Edit Date From (Search By Edit Date From). YYYY-MM-DD.")]
        public DateTime? SearchEditDateFrom { get; set; }

        [ApiMember(Description = "Edit Date To (Search By Edit Date To). YYYY-MM-DD.")]
        public DateTime? SearchEditDateTo { get; set; }

        [ApiMember(Description = "Get product info by providing Stock Article Number")]
        public string StockArticleNo { get; set; }
    }

    public class StocksResponse : IHasResponseStatus
    {
        /// <summary>
        /// The list, status and zero counts are set up front, so a lookup that finds nothing
        /// serializes without nulls.
        /// </summary>
        public StocksResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.Stocks = new List<Acvw_AcStockCompany>();
            this.TotalRecords = 0;
            this.TotalRecordsInPage = 0;


        }

        [DataMember]
        public List<Acvw_AcStockCompany> Stocks { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }


        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }

    // The fallback route serves the bare /StocksWithLocationBalance path only when no other route
    // matches. The StockID route needs both the stock ID and the UOM ID in the path. The
    // EditDateRange route takes both dates as path segments.
    [Api("Stocks With Location Balance Quatity API")]
    [Tag("Stock Module - Enquiry")]
    [FallbackRoute("/StocksWithLocationBalance")]
    [Route("/StocksWithLocationBalance/StockArticleNo/{StockArticleNo}", "GET", Summary = "Get all stocks record's location balance quantity by given the corresponding Article Number", Notes = "All colors and sizes of the stock would be presented if found for the given Article Number. Pass in list of AcLocationID (Optional). Pass in EditDate if only want to return for those info and quantity changed since the given date.")]
    [Route("/StocksWithLocationBalance/StockID/{AcStockID}/{AcStockUOMID}", "GET", Summary = "Get specific stock record's location balance quantity", Notes = "Stock's location balance quantity would be return if found. Pass in list of AcLocationID (Optional). Pass in EditDate if only want to return for those info and quantity changed since the given date.")]
    [Route("/StocksWithLocationBalance/{EditDate}", "GET", Summary = "Get stock record's location balance quantity listing since last edit date. (Changed of Stock Maintenance info and Inventory Movement)", Notes = "Stock's location balance quantity would be return if found. Pass in list of AcLocationID (Optional). Pass in EditDate (Compulsory) if only want to return for those info and quantity changed since the given date. Default return 20 records per page. Not recommended due to tentative very long query time needed.")]
    [Route("/StocksWithLocationBalance/EditDateRange/{SearchEditDateFrom}/{SearchEditDateTo}", "GET", Summary = "Get records that since last changed for a given date range (SearchEditDateFrom, SearchEditDateTo).", Notes = "Each page consinsts of 20 records.")]
    public class StocksWithLocationBalance : IReturn<StocksWithLocationBalanceResponse>
    {
        public string StockArticleNo { get; set; }

        [ApiMember]
        public string AcStockID { get; set; }

        [ApiMember]
        public string AcStockUOMID { get; set; }

        // This is an array here, unlike the single AcLocationID on Stocks. Send several values to
        // get balances for several locations, or none to leave it null.
        [ApiMember(Description = "Location ID list")]
        public string[] AcLocationID { get; set; }

        // This is non-nullable, so when no date comes in, as on the article number or stock ID
        // routes without one, it holds DateTime.MinValue rather than null.
        [ApiMember(Description = "Edit Date. YYYY-MM-DD")]
        public DateTime EditDate { get; set; }

        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }

        [ApiMember(Description = "Edit Date From (Search By Edit Date From). YYYY-MM-DD.")]
        public DateTime? SearchEditDateFrom { get; set; }

        [ApiMember(Description = "Edit Date To (Search By Edit Date To). YYYY-MM-DD.")]
        public DateTime? SearchEditDateTo { get; set; }

        // This is text, not a bool, so any string binds. The description gives Y or N as the
        // expected form.
        [ApiMember(Description = "Return Stock Serial Number listing. Y / N")]
        public string IncludeSerialNumber { get; set; }
    }

    public class StocksWithLocationBalanceResponse : IHasResponseStatus
    {
        /// <summary>
        /// Both lists start empty, so a response without serial numbers still carries an empty
        /// SerialNumberDetails.
        /// </summary>
        public StocksWithLocationBalanceResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.Stocks = new List<pfapi70050GetStockWithLocationBalanceListing>();
            this.SerialNumberDetails = new List<AcStockSerialBalanceLocation>();
            this.TotalRecords = 0;
            this.TotalRecordsInPage = 0;

        }

        [DataMember]
        public List<pfapi70050GetStockWithLocationBalanceListing> Stocks { get; set; }

        /// <summary>
        /// This is a flat list of its own, not nested under the Stocks rows.
        /// </summary>
        [DataMember]
        public List<AcStockSerialBalanceLocation> SerialNumberDetails { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }


        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }

}
