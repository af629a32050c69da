using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Quotation Header | AC_cus_Quotation
    /// </summary>
    [Alias("AcCusQuotationM")]
    public class AcCusQuotationMSimple
    {
        /// <summary>
        /// Quotation Number | NVARCHAR(20) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NVARCHAR(20)", Description="Quotation Number", IsRequired=true)]
        [PrimaryKey]
        [DataMember]
        public string AcCusQuotationMID { get; set; }

        /// <summary>
        /// Customer ID | NVARCHAR(20) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NVARCHAR(20)", Description="Customer ID", IsRequired=true)]
        [DataMember]
        public string AcCustomerID { get; set; }

        /// <summary>
        /// Salesman ID. Default to customer's salesman if not specified | NVARCHAR(20)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(20)", Description="Salesman ID. Default to customer's salesman if not specified", IsRequired=false)]
        [DataMember]
        public string AcSalesmanID { get; set; }

        /// <summary>
        /// Location ID | NVARCHAR(20) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NVARCHAR(20)", Description="Location ID", IsRequired=true)]
        [DataMember]
        public string AcLocationID { get; set; }

        /// <summary>
        /// Document Date | DATE | NOT NULL   
        /// </summary>
        [ApiMember(DataType="DATE", Description="Document Date", IsRequired=true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        /// <summary>
        /// Expected Delivery Date | DATE | NOT NULL   
        /// </summary>
        [ApiMember(DataType="DATE", Description="Expected Delivery Date", IsRequired=true)]
        [DataMember]
        public DateTime DeliveryDate { get; set; }

        /// <summary>
        /// Net Amount. Before Round Cent Adjustment | NUMERIC(18,2) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,2)", Description="Net Amount. Before Round Cent Adjustment", IsRequired=true)]
        [DataMember]
        public decimal DocumentNetAmount { get; set; }

        /// <summary>
        /// Round Cent Adjustment Amount | NUMERIC(18,2) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,2)", Description="Round Cent Adjustment Amount", IsRequired=true)]
        [DataMember]
        public decimal DocumentCentBalance { get; set; }

        /// <summary>
        /// Final Amount. After Round Cent Adjustment | NUMERIC(18,2) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,2)", Description="Final Amount. After Round Cent Adjustment", IsRequired=true)]
        [DataMember]
        public decimal DocumentFinalAmount { get; set; }

        /// <summary>
        /// Reference Number | NVARCHAR(50)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(50)", Description="Reference Number", IsRequired=false)]
        [DataMember]
        public string RefDocumentNo { get; set; }

        /// <summary>
        /// Document Remark | NVARCHAR(100)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(100)", Description="Document Remark", IsRequired=false)]
        [DataMember]
        public string DocumentRemark { get; set; }

        /// <summary>
        /// Extra Remark 1 | NVARCHAR(100)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(100)", Description="Extra Remark 1", IsRequired=false)]
        [DataMember]
        public string ExtraRemark1 { get; set; }

        /// <summary>
        /// Extra Remark 2 | NVARCHAR(100)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(100)", Description="Extra Remark 2", IsRequired=false)]
        [DataMember]
        public string ExtraRemark2 { get; set; }

        /// <summary>
        /// Extra Remark 3 | NVARCHAR(100)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(100)", Description="Extra Remark 3", IsRequired=false)]
        [DataMember]
        public string ExtraRemark3 { get; set; }

        /// <summary>
        /// Extra Remark 4 | NVARCHAR(100)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(100)", Description="Extra Remark 4", IsRequired=false)]
        [DataMember]
        public string ExtraRemark4 { get; set; }

        /// <summary>
        /// Quotation Delivery Term | NVARCHAR(100)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(100)", Description="Quotation Delivery Term", IsRequired=false)]
        [DataMember]
        public string DocumentValidityTerm { get; set; }

        /// <summary>
        /// Quotation Delivery Term | NVARCHAR(100)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(100)", Description="Quotation Delivery Term", IsRequired=false)]
        [DataMember]
        public string DocumentDeliveryTerm { get; set; }

        /// <summary>
        /// Your Reference | NVARCHAR(100)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(100)", Description="Your Reference", IsRequired=false)]
        [DataMember]
        public string DocumentYourReference { get; set; }

        /// <summary>
        /// Quotation CC | NVARCHAR(100)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(100)", Description="Quotation CC", IsRequired=false)]
        [DataMember]
        public string DocumentCC { get; set; }

        /// <summary>
        /// Quotation Payment Term | NVARCHAR(100)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(100)", Description="Quotation Payment Term", IsRequired=false)]
        [DataMember]
        public string DocumentPaymentTerm { get; set; }

        /// <summary>
        /// Ship To: Remark | NVARCHAR(100)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(100)", Description="Ship To: Remark", IsRequired=false)]
        [DataMember]
        public string ShipToRemark { get; set; }

        /// <summary>
        /// Ship To: Ship Via | NVARCHAR(20)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(20)", Description="Ship To: Ship Via", IsRequired=false)]
        [DataMember]
        public string ShipToShipVia { get; set; }

        /// <summary>
        /// Ship To: Address 1 | NVARCHAR(MAX)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(MAX)", Description="Ship To: Address 1", IsRequired=false)]
        [DataMember]
        public string ShipToAddress1 { get; set; }

        /// <summary>
        /// Ship To: Address 2 | NVARCHAR(100)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(100)", Description="Ship To: Address 2", IsRequired=false)]
        [DataMember]
        public string ShipToAddress2 { get; set; }

        /// <summary>
        /// Ship To: Address 3 | NVARCHAR(100)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(100)", Description="Ship To: Address 3", IsRequired=false)]
        [DataMember]
        public string ShipToAddress3 { get; set; }

        /// <summary>
        /// Ship To: Address 4 | NVARCHAR(100)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(100)", Description="Ship To: Address 4", IsRequired=false)]
        [DataMember]
        public string ShipToAddress4 { get; set; }

        /// <summary>
        /// Ship To: Phone 1 | NVARCHAR(100)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(100)", Description="Ship To: Phone 1", IsRequired=false)]
        [DataMember]
        public string ShipToPhone1 { get; set; }

        /// <summary>
        /// Ship To: Phone 1 | NVARCHAR(100)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(100)", Description="Ship To: Phone 1", IsRequired=false)]
        [DataMember]
        public string ShipToPhone2 { get; set; }

        /// <summary>
        /// Ship To: Fax | NVARCHAR(100)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(100)", Description="Ship To: Fax", IsRequired=false)]
        [DataMember]
        public string ShipToFax { get; set; }

        /// <summary>
        /// Ship To: Contact 1 | NVARCHAR(100)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(100)", Description="Ship To: Contact 1", IsRequired=false)]
        [DataMember]
        public string ShipToContact1 { get; set; }

        /// <summary>
        /// Ship To: Contact 2 | NVARCHAR(100)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(100)", Description="Ship To: Contact 2", IsRequired=false)]
        [DataMember]
        public string ShipToContact2 { get; set; }

        /// <summary>
        /// Ship To: Attention | NVARCHAR(100)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(100)", Description="Ship To: Attention", IsRequired=false)]
        [DataMember]
        public string ShipToAttention { get; set; }
    }
}
