/*
 * Holds one row of a subsidiary company stock balance enquiry. Each row gives the quantity of a
 * stock item, in one unit of measure and for one owning company, held at one location, with the
 * location and stock descriptions included for display. The class declares no table alias or key
 * attribute.
 */
using System.Runtime.Serialization;

using ServiceStack;
using ServiceStack.DataAnnotations;


namespace SelreVik.ServiceModel.Types.SubsidiaryCompany.Enquiry
{
    /// <summary>
    /// Subsidiary Company API
    /// </summary>
    public partial class pfapi50010SubCompStockBalanceLocation
    {
        [ApiMember(Description = "Location ID")]
        [DataMember()]
        public virtual string AcLocationID { get; set; }

        [ApiMember(Description = "Location Description")]
        [DataMember()]
        public virtual string AcLocationDesc { get; set; }

        [ApiMember(Description = "Stock ID")]
        [DataMember()]
        public virtual string AcStockID { get; set; }

        [ApiMember(Description = "Stock UOM ID")]
        [DataMember()]
        public virtual string AcStockUOMID { get; set; }

        [ApiMember(Description = "Stock Company ID")]
        [DataMember()]
        public virtual string AcStockCompanyID { get; set; }

        [ApiMember(Description = "Stock Description 1")]
        [DataMember()]
        public virtual string StockDescription1 { get; set; }

        /// <summary>
        /// A decimal, so fractional balances in the given unit are kept as they are.
        /// </summary>
        [ApiMember(Description = "Location Balance Quantity")]
        [DataMember()]
        public virtual decimal BalanceQuantity { get; set; }

    }

}
