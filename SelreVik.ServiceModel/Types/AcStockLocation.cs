/*
 * Ties a company's stock item and unit of measure to one location, holding its point-of-sale price
 * and active flag as a single row keyed by AcStockLocationID.
 */
using System;
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    public class AcStockLocation
    {
        /// <summary>
        /// The key is a separate record ID, not the combination of company, location, stock and
        /// unit, so nothing here stops two rows for the same combination.
        /// </summary>
        [ApiMember(IsRequired = true, Description = "Record ID")]
        [PrimaryKey]
        [DataMember]
        public string AcStockLocationID { get; set; }

        [ApiMember(IsRequired = true, Description = "Company ID")]
        [DataMember]
        public string AcCompanyID { get; set; }

        [ApiMember(IsRequired = true, Description = "Location ID")]
        [DataMember]
        public string AcLocationID { get; set; }

        [ApiMember(IsRequired = true, Description = "Stock ID")]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(IsRequired = true, Description = "Stock UOM ID")]
        [DataMember]
        public string AcStockUOMID { get; set; }

        /// <summary>
        /// Price and POS flag are both stored and sent as strings, so any number parsing or flag
        /// check happens in the code that reads them.
        /// </summary>
        [ApiMember(IsRequired = true, Description = "POS Price")]
        [DataMember]
        public string StockPosPrice { get; set; }

        [ApiMember(IsRequired = true, Description = "Stock Is Active At POS")]
        [DataMember]
        public string StockIsActiveAtPOS { get; set; }

        [ApiMember(IsRequired = true, Description = "Edit Date")]
        [DataMember]
        public DateTime EditDate { get; set; }
    }
}
