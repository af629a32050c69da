using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Transit document header. Lines refer to it through AcStockTransitMID, and only [DataMember]
    /// members are serialized.
    /// </summary>
    [DataContract]
    public class AcStockTransitM
    {
        /// <summary>
        /// Document number, capped at 20 characters. Every line and serial row of the document
        /// repeats this value as its link.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Transit Document Number", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcStockTransitMID { get; set; }

        /// <summary>
        ///     Location ID From
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Location ID From", IsRequired = true)]
        [DataMember]
        public string AcLocationIDFrom { get; set; }

        /// <summary>
        ///     Location ID To
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Location ID To", IsRequired = true)]
        [DataMember]
        public string AcLocationIDTo { get; set; }

        /// <summary>
        ///     Location ID Transit
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Location ID Transit", IsRequired = true)]
        [DataMember]
        public string AcLocationIDTransit { get; set; }

        /// <summary>
        ///     Document Date
        ///     Required Default CurrentDate
        /// </summary>
        [ApiMember(DataType = "DATE", Description = "Document Date", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        /// <summary>
        ///     Total Cost. Calculated by SmartServer
        ///     Suggested to be sum (Detail.TotalCostWithTransitFactor)
        ///     Required to refer to Stock Transit Settings.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Total Cost detail.ItemTotalCostWithTransitFactor", IsRequired = true)]
        [DataMember]
        public decimal DocumentTotalCost { get; set; }

        /// <summary>
        ///     Total Price. Calculated by SmartServer
        ///     Required to refer to Stock Transit Settings.
        ///     Suggested to be sum (Detail.TotalPriceWithTransitFactor)
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Total Cost detail.ItemTotalPriceWithTransitFactor", IsRequired = true)]
        [DataMember]
        public decimal DocumentTotalPrice { get; set; }

        /// <summary>
        ///     Reference No
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Reference Number", IsRequired = false)]
        [DataMember]
        public string RefDocumentNo { get; set; }

        /// <summary>
        ///     Document Remark
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Document Remark", IsRequired = false)]
        [DataMember]
        public string DocumentRemark { get; set; }

        /// <summary>
        ///     Extra Remark 1
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 1", IsRequired = false)]
        [DataMember]
        public string ExtraRemark1 { get; set; }

        /// <summary>
        ///     Extra Remark 2
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 2", IsRequired = false)]
        [DataMember]
        public string ExtraRemark2 { get; set; }

        /// <summary>
        ///     Extra Remark 3
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 3", IsRequired = false)]
        [DataMember]
        public string ExtraRemark3 { get; set; }

        /// <summary>
        ///     Extra Remark 4
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 4", IsRequired = false)]
        [DataMember]
        public string ExtraRemark4 { get; set; }

        /// <summary>
        ///     Document Note (not display)
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Document Note", IsRequired = false)]
        [DataMember]
        public string DocumentNote { get; set; }

        /// <summary>
        ///     Is Cancel
        ///     Auto Update. Default N
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(1)", Description = "Is Cancel. Obsoleted. Default N", IsRequired = true)]
        [DataMember]
        public string IsCancel { get; set; }

        /// <summary>
        ///     Ship From Address 1
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(200)", Description = "ShipFromAddress1", IsRequired = true)]
        [DataMember]
        public string ShipFromAddress1 { get; set; }

        /// <summary>
        ///     Ship From Address 2
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(200)", Description = "ShipFromAddress2", IsRequired = true)]
        [DataMember]
        public string ShipFromAddress2 { get; set; }

        /// <summary>
        ///     Ship From Address 3
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(200)", Description = "ShipFromAddress3", IsRequired = true)]
        [DataMember]
        public string ShipFromAddress3 { get; set; }

        /// <summary>
        ///     Ship From Address 4
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(200)", Description = "ShipFromAddress4", IsRequired = true)]
        [DataMember]
        public string ShipFromAddress4 { get; set; }

        /// <summary>
        ///     Ship From Phone 1
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(200)", Description = "ShipFromPhone1", IsRequired = true)]
        [DataMember]
        public string ShipFromPhone1 { get; set; }

        /// <summary>
        ///     Ship From Phone 2
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(200)", Description = "ShipFromPhone2", IsRequired = true)]
        [DataMember]
        public string ShipFromPhone2 { get; set; }

        /// <summary>
        ///     Ship From Fax
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(200)", Description = "ShipFromFax", IsRequired = true)]
        [DataMember]
        public string ShipFromFax { get; set; }

        /// <summary>
        ///     Ship From Contact 1
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(200)", Description = "ShipFromContact1", IsRequired = true)]
        [DataMember]
        public string ShipFromContact1 { get; set; }

        /// <summary>
        ///     Ship From Contact 2
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(200)", Description = "ShipFromContact2", IsRequired = true)]
        [DataMember]
        public string ShipFromContact2 { get; set; }

        /// <summary>
        ///     Ship From Attention
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(200)", Description = "ShipFromAttention", IsRequired = true)]
        [DataMember]
        public string ShipFromAttention { get; set; }

        /// <summary>
        ///     Ship To Address 1
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(200)", Description = "ShipToAddress1", IsRequired = true)]
        [DataMember]
        public string ShipToAddress1 { get; set; }

        /// <summary>
        ///     Ship To Address 2
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(200)", Description = "ShipToAddress2", IsRequired = true)]
        [DataMember]
        public string ShipToAddress2 { get; set; }

        /// <summary>
        ///     Ship To Address 3
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(200)", Description = "ShipToAddress3", IsRequired = true)]
        [DataMember]
        public string ShipToAddress3 { get; set; }

        /// <summary>
        ///     Ship To Address 4
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(200)", Description = "ShipToAddress4", IsRequired = true)]
        [DataMember]
        public string ShipToAddress4 { get; set; }

        /// <summary>
        ///     Ship To Phone 1
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(200)", Description = "ShipToPhone1", IsRequired = true)]
        [DataMember]
        public string ShipToPhone1 { get; set; }

        /// <summary>
        ///     Ship To Phone 2
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(200)", Description = "ShipToPhone2", IsRequired = true)]
        [DataMember]
        public string ShipToPhone2 { get; set; }

        /// <summary>
        ///     Ship To Fax
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(200)", Description = "ShipToFax", IsRequired = true)]
        [DataMember]
        public string ShipToFax { get; set; }

        /// <summary>
        ///     Ship To Contact 1
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(200)", Description = "ShipToContact1", IsRequired = true)]
        [DataMember]
        public string ShipToContact1 { get; set; }

        /// <summary>
        ///     Ship To Contact 2
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(200)", Description = "ShipToContact2", IsRequired = true)]
        [DataMember]
        public string ShipToContact2 { get; set; }

        /// <summary>
        ///     Ship To Attention
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(200)", Description = "ShipToAttention", IsRequired = true)]
        [DataMember]
        public string ShipToAttention { get; set; }

        /// <summary>
        ///     Vehicle
        ///     (Null or ID Is Required)
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(40)", Description = "AcVehicleID", IsRequired = false)]
        [DataMember]
        public string AcVehicleID { get; set; }

        /// <summary>
        ///     Driver
        ///     (Null or ID Is Required)
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(40)", Description = "AcDriverID", IsRequired = false)]
        [DataMember]
        public string AcDriverID { get; set; }

        /// <summary>
        ///     Create By
        ///     Not Required
        ///     Set By System
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Create By", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }

        /// <summary>
        ///     Create Date
        ///     Not Required
        ///     Set By System
        /// </summary>
        [ApiMember(DataType = "DATETIME", Description = "Create Date", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        /// <summary>
        ///     Edit By
        ///     Not Required
        ///     Set By System
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Edit By", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }

        /// <summary>
        ///     Edit Date
        ///     Not Required
        ///     Set By System
        /// </summary>
        [ApiMember(DataType = "DATETIME", Description = "Create Date", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        ///     Stamp for the record. Always 0
        ///     Set By System
        /// </summary>
        [ApiMember(DataType = "INT", Description = "Record Stamp. Always 0", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }
    }
}
