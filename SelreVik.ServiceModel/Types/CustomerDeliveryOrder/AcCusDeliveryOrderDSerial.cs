/*
 * Describes the serial-number rows of a customer delivery order as two ServiceStack data models,
 * and both map to the same AcCusDeliveryOrderDSerial table through the Alias attribute. The full
 * class carries every column. These are a string record ID used as primary key, the owning order
 * and item numbers, stock and unit identifiers, remarks, audit fields, and match fields that tie a
 * serial to a line on another document. The Simple class is a narrower view of the same rows. It
 * declares the order and item numbers as foreign keys to AcCusDeliveryOrderDSimple and omits the
 * audit and match columns.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;


namespace SelreVik.ServiceModel.Types.CustomerDeliveryOrder
{
    /// <summary>
    /// Customer Delivery Order API - Phase 2
    /// </summary>
    [Alias("AcCusDeliveryOrderDSerial")]
    public partial class AcCusDeliveryOrderDSerial
    {
        /// <summary>
        /// The primary key is a string the caller supplies rather than a generated number, so each
        /// insert must set a unique value, for example a new GUID in text form.
        /// </summary>
        [ApiMember(Description = "Record ID. Recommend use GUID", IsRequired = true)]
        [DataMember()]
        [PrimaryKey]
        [Required()]
        public virtual string AcCusDeliveryOrderDSerialID { get; set; }

        /// <summary>
        /// Together with ItemNo this names the delivery order line the serial belongs to. Only the
        /// record ID is a key, so several serial rows may share the same order and item pair.
        /// </summary>
        [ApiMember(Description = "Customer Delivery Order Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember()]
        [Required()]
        public virtual string AcCusDeliveryOrderMID { get; set; }

        [ApiMember(Description = "Item Number (Referred to AcCusDeliveryOrderD.ItemNo)", DataType = "INTEGER", IsRequired = true)]
        [DataMember()]
        [Required()]
        public virtual int ItemNo { get; set; }

        /// <summary>
        /// Stored with two decimal places, so a sequence such as 1.50 can sit between 1 and 2
        /// without renumbering the other items.
        /// </summary>
        [ApiMember(Description = "Item Display Sequence. Default 0.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember()]		
        public virtual decimal ItemDisplaySeq { get; set; }	

        [ApiMember(Description = "Company ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember()]		
        public virtual string AcCompanyID { get; set; }

        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember()]		
        public virtual string AcStockID { get; set; }		

        [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember()]		
        public virtual string AcStockUOMID { get; set; }	

        [ApiMember(Description = "Stock Serial Number", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember()]		
        public virtual string StockSerialNumber { get; set; }	

        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember()]	
        public virtual string ItemRemark1 { get; set; }

        [ApiMember(Description = "Item Remark 2", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember()]	
        public virtual string ItemRemark2 { get; set; }	

        /// <summary>
        /// Documented as always 1, so each row counts as one unit of the line it refers to.
        /// </summary>
        [ApiMember(Description = "Item Quantity. Always 1.", DataType = "INT", IsRequired = true)]
        [DataMember()]	
        public virtual decimal ItemQuantity { get; set; }	

        [ApiMember(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember()]		    
        public virtual string CreateBy { get; set; }	

        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember()]		    
        public virtual DateTime CreateDate { get; set; }

        [ApiMember(Description = "Edit By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember()]		    
        public virtual string EditBy { get; set; }	

        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember()]		    
        public virtual DateTime EditDate { get; set; }	

        [ApiMember(Description = "Record Stamp. Always 0", DataType = "INT", IsRequired = true)]
        [DataMember()]		        
        public virtual int Stamp { get; set; }	

        /// <summary>
        /// This Y/N flag belongs with the three match fields below, which name a document type,
        /// document number and item number.
        /// </summary>
        [ApiMember(Description = "Match Is Active (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember()]		        
        public virtual string MatchIsActive { get; set; }	

        [ApiMember(Description = "Match Document Type", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember()]		
        public virtual string MatchType { get; set; }	

        [ApiMember(Description = "Match Document Number", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember()]		
        public virtual string MatchDocumentNo { get; set; }

        /// <summary>
        /// As a non-nullable int this reads 0 whenever no match item has been set, while MatchType
        /// and MatchDocumentNo can stay null.
        /// </summary>
        [ApiMember(Description = "Match Document Item Number", DataType = "INTEGER", IsRequired = true)]
        [DataMember()]		
        public virtual int MatchItemNo { get; set; }

    }


    /// <summary>
    /// Customer Delivery Order API - Phase 2
    /// Simple: Foreign keys
    /// </summary>
    [Alias("AcCusDeliveryOrderDSerial")]
    public partial class AcCusDeliveryOrderDSerialSimple
    {
        /// <summary>
        /// Both this and ItemNo carry a ForeignKey attribute pointing at AcCusDeliveryOrderDSimple,
        /// which links a serial row to its delivery order detail line in OrmLite's table mapping.
        /// </summary>
        [ApiMember(Description = "Customer Delivery Order Number", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember()]
        [Required()]
        [ForeignKey(typeof(AcCusDeliveryOrderDSimple))]
        public virtual string AcCusDeliveryOrderMID { get; set; }

        [ApiMember(Description = "Item Number (Referred to AcCusDeliveryOrderD.ItemNo)", DataType = "INTEGER", IsRequired = false)]
        [DataMember()]
        [Required()]
        [ForeignKey(typeof(AcCusDeliveryOrderDSimple))]
        public virtual int ItemNo { get; set; }

        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember()]		
        public virtual string AcStockID { get; set; }		

        [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember()]		
        public virtual string AcStockUOMID { get; set; }	

        /// <summary>
        /// The serial number is the only field in this view that the API description marks as
        /// required.
        /// </summary>
        [ApiMember(Description = "Stock Serial Number", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember()]		
        public virtual string StockSerialNumber { get; set; }	

        [ApiMember(Description = "Item Quantity. Always 1.", DataType = "INT", IsRequired = false)]
        [DataMember()]	
        public virtual decimal ItemQuantity { get; set; }	
    }

}
