using System.Collections.Generic;
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types.CustomerDeliveryOrder
{
  /// <summary>
  /// Reduced view of the same AcCusDeliveryOrderD table, mapped to it by the Alias attribute. It
  /// carries only identity, stock, quantity, price, discount, remark, matching and serial fields.
  /// There are no tax, currency-rate, local-currency, account, audit or stamp fields here. Unlike
  /// the full form, this view lets a line be matched to a sales order. When MatchIsActive is Y,
  /// MatchType, MatchDocumentNo and MatchItemNo are expected, and the only documented MatchType
  /// value is Sales Order. MatchItemNo is an int and is marked required, so it is always sent and
  /// will be 0 if it is left unset. ItemNo is documented as unique within one delivery order. The
  /// totals follow the same caller-supplied arithmetic as the full form, with the same 4-place
  /// inputs and 2-place results. The serial list uses the same [Reference] child-row handling as
  /// the full form.
  /// </summary>
  [Alias("AcCusDeliveryOrderD")]
  public class AcCusDeliveryOrderDSimple
  {
        //Record ID. Recommend use GUID
        [ApiMember(Description="Record ID. Recommend use GUID",DataType="NVARCHAR(40)",IsRequired=true)]
        [PrimaryKey]
        [DataMember]
        public string AcCusDeliveryOrderDID { get; set; }

        //Delivery Order Number
        [ApiMember(Description="Delivery Order Number",DataType="NVARCHAR(20)",IsRequired=true)]
        [DataMember]
        public string AcCusDeliveryOrderMID { get; set; }

        //Item Number. Unique in a document.
        [ApiMember(Description="Item Number. Unique in a document.",DataType="INT",IsRequired=true)]
        [DataMember]
        public int ItemNo { get; set; }

        //Stock ID
        [ApiMember(Description="Stock ID",DataType="NVARCHAR(20)",IsRequired=true)]
        [DataMember]
        public string AcStockID { get; set; }

        //Stock UOM ID
        [ApiMember(Description="Stock UOM ID",DataType="NVARCHAR(20)",IsRequired=true)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        //Item Unit Price
        [ApiMember(Description="Item Unit Price",DataType="NUMERIC(18,4)",IsRequired=true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }

        //Item Quantity
        [ApiMember(Description="Item Quantity",DataType="NUMERIC(18,4)",IsRequired=true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        //Item Gross Total. [Item Unit Price] x [ Item Quantity ]
        [ApiMember(Description="Item Gross Total. [Item Unit Price] x [ Item Quantity ]",DataType="NUMERIC(18,2)",IsRequired=true)]
        [DataMember]
        public decimal ItemGrossTotal { get; set; }

        //Item Discount Amount
        [ApiMember(Description="Item Discount Amount",DataType="NUMERIC(18,2)",IsRequired=true)]
        [DataMember]
        public decimal ItemDiscountAmount { get; set; }

        //Item Total Price. [(Unit Price x Quantity) - Discount Amount]
        [ApiMember(Description="Item Total Price. [(Unit Price x Quantity) - Discount Amount]",DataType="NUMERIC(18,2)",IsRequired=true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }

        //Item Remark 1
        [ApiMember(Description="Item Remark 1",DataType="NVARCHAR(MAX)",IsRequired=true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        //Match Is Active. (Y/N). Default to N. If Y, please provide MatchType;MatchDocumentNo;MatchItemNo
        [ApiMember(Description="Match Is Active. (Y/N). Default to N. If Y, please provide MatchType;MatchDocumentNo;MatchItemNo",DataType="NVARCHAR(1)",IsRequired=true)]
        [DataMember]
        public string MatchIsActive { get; set; }

        //Match Document Type. Valid Value: Sales Order
        [ApiMember(Description="Match Document Type. Valid Value: Sales Order",DataType="NVARCHAR(20)",IsRequired=false)]
        [DataMember]
        public string MatchType { get; set; }

        //Match Document Number. 
        [ApiMember(Description="Match Document Number.",DataType="NVARCHAR(20)",IsRequired=false)]
        [DataMember]
        public string MatchDocumentNo { get; set; }

        //Match Document Item Number. 
        [ApiMember(Description="Match Document Item Number. ",DataType="INT",IsRequired=true)]
        [DataMember]
        public int MatchItemNo { get; set; }

        //Customer Delivery Order Serial List.
        [ApiMember(Description="Customer Delivery Order Serial List.",DataType="List",IsRequired=false)]
        [Reference]
        public List<AcCusDeliveryOrderDSerialSimple> AcCusDeliveryOrderDSerial { get; set; }

  }
}
