/*
 * Holds one stock issue type code with its text description, a lookup row keyed by
 * AcStockIssueTypeID that AcStockIssueMSimple carries as a plain string with no declared link.
 */
using System;
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public class AcStockIssueType
    {
        [ApiMember(IsRequired = true, Description = "Stock Issue Type ID", DataType = "NVARCHAR(20)")]
        [PrimaryKey]
        [DataMember]
        public string AcStockIssueTypeID { get; set; }

        [ApiMember(IsRequired = true, Description = "Description", DataType = "NVARCHAR(100)")]
        [DataMember]
        public string AcStockIssueTypeDesc { get; set; }

    }
}
