/*
 * Declares the GET for stock balance at one location. IsSearchByAcStockCompanyID chooses how stock
 * is identified: by stock company ID (single or list), or by stock ID with UOM (single or list) or
 * by article number. The route has no path segments, so every value comes from the query string.
 */
using ServiceStack;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel
{
    // -----------------------------------------------------------------
    // Request DTO
    // -----------------------------------------------------------------
    [Api("Subsidiary Company Stock Balance Location API For LANVAFEN")]
    [Tag("Subsidiary Company Module - Enquiry")]
    [Route("/SubCompStockBalanceLocationLANVAFEN", "GET",
        Summary = "Get subsidiary company location stock balance quantity by given the corresponding Location ID and Stock params",
        Notes = "")]
    public class SubCompStockBalanceLocationLANVAFEN : IReturn<SubCompStockBalanceLocationLANVAFENResponse>
    {
        /// <summary>
        /// IsRequired only documents the parameter; the separate validator is what rejects an empty
        /// value.
        /// </summary>
        [ApiMember(Description = "Location ID", IsRequired = true)]
        public string AcLocationID { get; set; }

        [ApiMember(Description = "Stock ID. Required (or AcStockIDList) when IsSearchByAcStockCompanyID = false")]
        public string AcStockID { get; set; }

        [ApiMember(Description = "Stock UOM ID (e.g. UNIT). Required when AcStockID is supplied")]
        public string AcStockUOMID { get; set; }

        [ApiMember(Description = "Stock Company ID (Record ID). Required (or AcStockCompanyIDList) when IsSearchByAcStockCompanyID = true")]
        public string AcStockCompanyID { get; set; }

        [ApiMember(Description = "Stock Article No (EXACT match). " +
            "Alternative to AcStockID/AcStockIDList when IsSearchByAcStockCompanyID = false; " +
            "returns every stock/UOM record carrying the article number")]
        public string StockArticleNo { get; set; }

        /// <summary>
        /// Defaults to false, so a request that omits it is treated as a stock ID or article number
        /// search.
        /// </summary>
        [ApiMember(Description = "Use AcStockCompanyID for search? true; false")]
        public bool IsSearchByAcStockCompanyID { get; set; } = false;

        /// <summary>
        /// These list properties default to an empty string rather than null; the validator treats
        /// both as absent through IsNullOrEmpty.
        /// </summary>
        [ApiMember(Description = "Stock Company ID List (comma separated) - used when IsSearchByAcStockCompanyID = true")]
        public string AcStockCompanyIDList { get; set; } = "";

        [ApiMember(Description = "Stock ID List (comma separated) - used when IsSearchByAcStockCompanyID = false")]
        public string AcStockIDList { get; set; } = "";

        /// <summary>
        /// Entries pair with AcStockIDList by position: "A,B" with "UNIT,BOX" means A in UNIT and B
        /// in BOX. The validator checks only that the two lists have the same count.
        /// </summary>
        [ApiMember(Description = "Stock UOM ID List (comma separated) - used when IsSearchByAcStockCompanyID = false. Must match AcStockIDList count/order.")]
        public string AcStockUOMIDList { get; set; } = "";
    }
}
