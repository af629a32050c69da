/*
 * Holds the header of a stock issue made from a fulfillment. It carries the location, document
 * date, cost and price totals, the issue type, reference, remarks, notes, a cancel flag and audit
 * fields. OrmLite keys it on AcQuavilorOMSV2FulfillmentID, so each fulfillment ID maps to at most
 * one header row. The stock issue document number sits in AcStockIssueMID as an ordinary column.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    public partial class AcQuavilorOMSV2_AcStockIssueM
    {
        /// <summary>
        /// The key is the fulfillment ID, even though the description text says master record.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Master Record ID", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcQuavilorOMSV2FulfillmentID { get; set; }


        /// <summary>
        /// Not a key here. It holds the same value that the detail rows and fulfillment rows carry
        /// under this name.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "AcStockIssueMID", IsRequired = true)]
        [DataMember]
        public string AcStockIssueMID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Location ID", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }

        [ApiMember(DataType = "DATETIME", Description = "Document Date", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        /// <summary>
        /// The class does not sum anything. DocumentTotalCost and DocumentTotalPrice hold whatever
        /// the caller assigns, so they must be kept consistent with the detail lines separately.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Total Cost", IsRequired = true)]
        [DataMember]
        public decimal DocumentTotalCost { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Total Price", IsRequired = true)]
        [DataMember]
        public decimal DocumentTotalPrice { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Issue Type ID", IsRequired = true)]
        [DataMember]
        public string AcStockIssueTypeID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Reference Document Number", IsRequired = false)]
        [DataMember]
        public string RefDocumentNo { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Remark", IsRequired = false)]
        [DataMember]
        public string DocumentRemark { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 1", IsRequired = false)]
        [DataMember]
        public string ExtraRemark1 { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 2", IsRequired = false)]
        [DataMember]
        public string ExtraRemark2 { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 3", IsRequired = false)]
        [DataMember]
        public string ExtraRemark3 { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 4", IsRequired = false)]
        [DataMember]
        public string ExtraRemark4 { get; set; }

        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Note", IsRequired = false)]
        [DataMember]
        public string DocumentNote { get; set; }

        /// <summary>
        /// A one-character flag held as a string. The values it takes are set outside this class.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(1)", Description = "Cancel Status", IsRequired = true)]
        [DataMember]
        public string IsCancel { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Create By ", IsRequired = false)]
        [DataMember]
        public string CreateBy { get; set; }

        /// <summary>
        /// ApiMember marks it as not required, but as a non-nullable DateTime it still defaults to
        /// DateTime.MinValue when not set.
        /// </summary>
        [ApiMember(IsRequired = false, Description = "Create Date")]
        [DataMember]
        public  DateTime CreateDate { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Edit By", IsRequired = false)]
        [DataMember]
        public  string EditBy { get; set; }  

        [ApiMember(IsRequired = false, Description = "Edit Date")]
        [DataMember]
        public  DateTime EditDate { get; set; } 
    }
}
