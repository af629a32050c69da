/*
 * Declares a GET request for one location's stock balance quantity in a subsidiary company, with
 * the stock chosen one of three ways. When IsSearchByAcStockCompanyID is true, the stock is chosen
 * by AcStockCompanyID. When it is false, the stock is chosen by AcStockID with AcStockUOMID, or by
 * StockArticleNo.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.ComponentModel.DataAnnotations;
using SelreVik.ServiceModel.Types.SubsidiaryCompany;

namespace SelreVik.ServiceModel
{
    #region "Subsidiary Company Stock Balance Location"

    /// <summary>
    /// Get subsidiary company location stock balance quantity (AcStockBalLocation.Quantity) by:
    ///   Stock table  : AcStockID + AcStockUOMID
    ///   Stock table  : AcStockCompanyID (record ID)
    ///   Stock table  : or StockArticleNo (exact article-number match)
    /// </summary>

    [TagAttribute("Subsidiary Company Module - Enquiry")]
    [ApiAttribute("Subsidiary Company Stock Balance Location API")]
    [RouteAttribute("/SubCompStockBalanceLocation", "GET", Summary = "Get subsidiary company location stock balance quantity by given the corresponding Location ID and Stock params", Notes = "")]
    public class SubCompStockBalanceLocation : IReturn<SubCompStockBalanceLocationResponse>
    {
        /// <summary>
        /// This is needed on every path, whichever stock selector is used.
        /// </summary>
        [ApiMember(Description = "Location ID", IsRequired = true)]
        public string AcLocationID { get; set; }

        /// <summary>
        /// This is a plain bool, so a request that omits it gets false and takes the AcStockID or
        /// StockArticleNo path.
        /// </summary>
        [ApiMember(Description = "Use AcStockCompanyID for search? true; false")]
        public bool IsSearchByAcStockCompanyID { get; set; }

        [ApiMember(Description = "Stock ID. Required when IsSearchByAcStockCompanyID = false")]
        public string AcStockID { get; set; }

        [ApiMember(Description = "Stock UOM ID (e.g. UNIT). Required when IsSearchByAcStockCompanyID = false")]
        public string AcStockUOMID { get; set; }

        [ApiMember(Description = "Stock Company ID (Record ID). Required when IsSearchByAcStockCompanyID = true")]
        public string AcStockCompanyID { get; set; }

        [ApiMember(Description = "Stock Article No (EXACT match). Alternative to AcStockID + AcStockUOMID when IsSearchByAcStockCompanyID = false. One article number can match several stock/UOM records - this endpoint returns the first only; use /SubCompStockBalanceLocationLANVAFEN to get the full list")]
        public string StockArticleNo { get; set; }
    }

    #endregion "Subsidiary Company Stock Balance Location"
}
