/*
 * Describes one fulfillment row keyed by AcQuavilorOMSV2FulfillmentID and tied to a stock issue
 * master by AcStockIssueMID, with a status string and audit fields. ApiMember gives the column
 * types and requiredness for ServiceStack metadata, and [PrimaryKey] tells OrmLite which member is
 * the key.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    public partial class AcQuavilorOMSV2Fulfillment
    {
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Fulfilment ID", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcQuavilorOMSV2FulfillmentID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Master Record ID", IsRequired = true)]
        [DataMember]
        public string AcStockIssueMID { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Fulfillment Status", IsRequired = true)]
        [DataMember]
        public string FulfillmentStatus { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Create By", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }

        /// <summary>
        /// CreateDate and EditDate are non-nullable, so a row built without them holds
        /// DateTime.MinValue, not null.
        /// </summary>
        [ApiMember(DataType = "DATETIME", Description = "Create Date", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Edit By", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(DataType = "DATETIME", Description = "Edit Date", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// An int left unassigned is already 0, which matches the value the description asks for.
        /// </summary>
        [ApiMember(DataType = "INT", Description = "Record Stamp. Set to 0", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }
    }

}
