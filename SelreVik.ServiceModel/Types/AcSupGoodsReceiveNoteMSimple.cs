/*
 * Gives a narrower view of the goods receive note header with no logic. The Alias attribute maps
 * it to the AcSupGoodsReceiveNoteM name, so OrmLite uses the same table as the full type but reads
 * and writes only the columns declared here. It keeps the key, supplier, location, date, net, cent
 * and final amounts, remarks, EditDate and SupplierDONumber. It drops the currency, tax, account
 * and other audit fields.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Unlike the full type, this class has no DataContract attribute. Its DataMember attributes
    /// therefore do not restrict which public properties serializers include.
    /// </summary>
    [Alias("AcSupGoodsReceiveNoteM")]
    public class AcSupGoodsReceiveNoteMSimple
    {
        /// <summary>
        /// The same key as the full type, so an instance of this class addresses the same row while
        /// covering fewer columns.
        /// </summary>
        [DataMember]
        [PrimaryKey]
        [ApiMember(Description = "Goods Receive Note Number", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AcSupGoodsReceiveNoteMID { get; set; }

        [DataMember]
        [ApiMember(Description = "Supplier ID", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AcSupplierID { get; set; }

        [DataMember]
        [ApiMember(Description = "Location ID", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AcLocationID { get; set; }

        [DataMember]
        [ApiMember(Description = "Goods Receive Note Date", IsRequired = true, DataType = "DATE")]
        public DateTime DocumentDate { get; set; }

        [DataMember]
        [ApiMember(Description = "Is Consignment IN Stock Only", IsRequired = true, DataType = "NVARCHAR(1)")]
        public string IsConsignmentINStockOnly { get; set; }

        /// <summary>
        /// The three amounts default to 0 when unset and are not derived from one another here.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Net Amount. Before Round Cent Adjustment", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentNetAmount { get; set; }

        [DataMember]
        [ApiMember(Description = "Round Cent Adjustment Amount", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentCentBalance { get; set; }

        [DataMember]
        [ApiMember(Description = "Final Amount. After Round Cent Adjustment", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentFinalAmount { get; set; }

        [DataMember]
        [ApiMember(Description = "Total Applied Amount. Total knock-off amount that applied to outstanding invoices.", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public string RefDocumentNo { get; set; }

        [DataMember]
        [ApiMember(Description = "Document Remark", IsRequired = false, DataType = "NVARCHAR(100)")]
        public string DocumentRemark { get; set; }

        [DataMember]
        [ApiMember(Description = "Extra Remark 1", IsRequired = false, DataType = "NVARCHAR(100)")]
        public string ExtraRemark1 { get; set; }

        [DataMember]
        [ApiMember(Description = "Extra Remark 2", IsRequired = false, DataType = "NVARCHAR(100)")]
        public string ExtraRemark2 { get; set; }

        [DataMember]
        [ApiMember(Description = "Extra Remark 3", IsRequired = false, DataType = "NVARCHAR(100)")]
        public string ExtraRemark3 { get; set; }

        [DataMember]
        [ApiMember(Description = "Extra Remark 4", IsRequired = false, DataType = "NVARCHAR(100)")]
        public string ExtraRemark4 { get; set; }

        /// <summary>
        /// EditDate is the only audit field kept. Unset, it holds DateTime.MinValue.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Edit Date", IsRequired = true, DataType = "DATETIME")]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// Unlike the other strings, this property is initialised, so a new instance holds an empty
        /// string rather than null. It is also marked optional here, while the full type marks the
        /// same field required.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Supplier DO Number", IsRequired = false, DataType = "NVARCHAR(20)")]
        public string SupplierDONumber { get; set; } = string.Empty;
    }
}
