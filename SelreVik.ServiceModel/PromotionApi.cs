/*
 * Declares three GET requests that look up promotion prices for stock at a location. One looks up
 * by stock and unit, one by article number, and one returns a paged listing of stock changed since
 * a date. Each response starts with an empty result list and a non-null ResponseStatus.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Promotion API")]
    [Tag("Promotion Module")]
    [Route("/Promotion/Stock/{AcLocationID}/{AcStockID}/{AcStockUOMID}", "GET", Summary = "Get Stock Promotion Price by given Location, StockID, Stock UOM ID")]
    [Route("/Promotion/Stock/StockArticleNo/{AcLocationID}/{StockArticleNo}", "GET", Summary = "Get Stock Promotion Price by given Location, Stock Article Number")]
    public class PromotionPlanStockByLocation : IReturn<PromotionPlanStockByLocationResponse>
    {
        /// <summary>
        /// The first route fills AcStockID and AcStockUOMID and leaves StockArticleNo null. The
        /// second fills StockArticleNo and leaves those two null. So which fields are set shows
        /// which lookup was asked for.
        /// </summary>
        public string AcLocationID { get; set; }
        public string AcStockID { get; set; }
        public string AcStockUOMID { get; set; }
        public string StockArticleNo { get; set; }
    }

    public class PromotionPlanStockByLocationResponse : IHasResponseStatus
    {
        /// <summary>
        /// An empty list here means no promotion matched, not that the response is null.
        /// </summary>
        public PromotionPlanStockByLocationResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.PromotionPlanStockByLocation = new List<pfapi70020GetPromotionPlanStockByLocation>();
        }

        [DataMember]
        public List<pfapi70020GetPromotionPlanStockByLocation> PromotionPlanStockByLocation { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// Takes the same three path parameters as the stock lookup, but the result rows are of the
    /// member-group type, and there is no article-number route.
    /// </summary>
    [Api("Promotion API")]
    [Tag("Promotion Module")]
    [Route("/Promotion/MemberGroup/{AcLocationID}/{AcStockID}/{AcStockUOMID}", "GET", Summary = "Get Member Group Stock Promotion Price by given Location, StockID, Stock UOM ID")]
    public class PromotionMemberGroupPlanStockByLocation : IReturn<PromotionMemberGroupPlanStockByLocationResponse>
    {
        public string AcLocationID { get; set; }
        public string AcStockID { get; set; }
        public string AcStockUOMID { get; set; }
    }

    public class PromotionMemberGroupPlanStockByLocationResponse : IHasResponseStatus
    {
        public PromotionMemberGroupPlanStockByLocationResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.PromotionMemberGroupPlanStockByLocation = new List<pfapi70030GetPromotionMemberGroupPlanStockByLocation>();
        }

        [DataMember]
        public List<pfapi70030GetPromotionMemberGroupPlanStockByLocation> PromotionMemberGroupPlanStockByLocation { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Promotion API")]
    [Tag("Promotion Module")]
    [Route("/Promotion/Listing/Stock/{AcLocationID}/{EditDateStock}/{PageNumber}/{RecordsPerPage}", "GET", Summary = "Get Stock Promotion Price by given Location, Last Changed Date of Stock Registered to promotion campaign")]
    public class PromotionPlanStockByLocationListing : IReturn<PromotionPlanStockByLocationListingResponse>
    {
        /// <summary>
        /// These defaults apply only when a value is not bound, such as in a request built in
        /// client code. The declared route puts all four values in the path, so a call through it
        /// overrides both.
        /// </summary>
        public PromotionPlanStockByLocationListing()
        {
            this.PageNumber = 1;
            this.RecordsPerPage = 100;
        }

        public string AcLocationID { get; set; }
        /// <summary>
        /// This is non-nullable, so if it is never bound it holds DateTime.MinValue rather than
        /// null.
        /// </summary>
        public System.DateTime EditDateStock { get; set; }
        public int PageNumber { get; set; }
        public int RecordsPerPage { get; set; }
    }

    public class PromotionPlanStockByLocationListingResponse : IHasResponseStatus
    {
        /// <summary>
        /// Starts empty, so a page past the last record still returns an empty array.
        /// </summary>
        public PromotionPlanStockByLocationListingResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.PromotionPlanStockByLocationListing = new List<pfapi70040GetPromotionPlanStockByLocationListing>();
        }

        [DataMember]
        public List<pfapi70040GetPromotionPlanStockByLocationListing> PromotionPlanStockByLocationListing { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
