/*
 * Carries one enquiry row per stock item and location. With no Alias attribute, OrmLite maps it to
 * the table or view named like the class, and ApiMember and DataMember expose each column in the
 * metadata and in serialized output.
 */
using System.Runtime.Serialization;
using ServiceStack;

namespace SelreVik.ServiceModel.Types.SubsidiaryCompany.Enquiry
{
    /// <summary>
    /// Row of dbo.pfapi50011SubCompStockBalanceLocationLANVAFEN: one stock item's balance at one
    /// location, as pfapi50010SubCompStockBalanceLocation, searchable by article number.
    /// </summary>
    public class pfapi50011SubCompStockBalanceLocationLANVAFEN
    {
        /// <summary>
        /// Location ID and description together identify the balance location the row belongs to.
        /// </summary>
        [ApiMember(Description = "Location ID")]
        [DataMember]
        public string AcLocationID { get; set; }

        [ApiMember(Description = "Location Description")]
        [DataMember]
        public string AcLocationDesc { get; set; }

        [ApiMember(Description = "Stock ID")]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(Description = "Stock UOM ID")]
        [DataMember]
        public string AcStockUOMID { get; set; }

        [ApiMember(Description = "Stock Company ID")]
        [DataMember]
        public string AcStockCompanyID { get; set; }

        [ApiMember(Description = "Stock Article Number")]
        [DataMember]
        public string StockArticleNo { get; set; }

        [ApiMember(Description = "Stock Description 1")]
        [DataMember]
        public string StockDescription1 { get; set; }

        /// <summary>
        /// Non-nullable, so a row with no quantity reads as 0.
        /// </summary>
        [ApiMember(Description = "Balance Quantity")]
        [DataMember]
        public decimal BalanceQuantity { get; set; }
    }
}
