using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
  /// <summary>
  /// AutoCount AcCusInvoiceD Table
  /// </summary>
  [Alias("AcCusInvoiceD")]
  public class AcCusInvoiceDSimple
  {
    /// <summary>
    /// Document Number
    /// </summary>
    [ApiMember(Description = "Invoice Number", IsRequired = true)]
    [DataMember]
    public string AcCusInvoiceMID { get; set; }

    /// <summary>
    /// Product Item Number
    /// </summary>
    [ApiMember(Description = "Item Number", IsRequired = true)]
    [DataMember]
    public int ItemNo { get; set; }

    /// <summary>
    /// Stock ID. Eg: 3313 or P000157
    /// </summary>
    [ApiMember(Description = "Stock ID", IsRequired = true)]
    [DataMember]
    public string AcStockID { get; set; }

    /// <summary>
    /// Stock UOM ID
    /// </summary>
    [ApiMember(Description = "Stock UOM ID", IsRequired = true)]
    [DataMember]
    public string AcStockUOMID { get; set; }

    /// <summary>
    /// Item Unit Price
    /// </summary>
    [ApiMember(Description = "Item Unit Price", IsRequired = true)]
    [DataMember]
    public decimal ItemUnitPrice { get; set; }

    /// <summary>
    /// Item Quantity
    /// </summary>
    [ApiMember(Description = "Item Quantity", IsRequired = true)]
    [DataMember]
    public decimal ItemQuantity { get; set; }

    /// <summary>
    /// Item Gross Total.
    /// </summary>
    [ApiMember(Description = "Item Gross Total. [Item Unit Price] x [ Item Quantity ]", IsRequired = true)]
    [DataMember]
    public decimal ItemGrossTotal { get; set; }

    /// <summary>
    /// Item Discount Amount
    /// </summary>
    [ApiMember(Description = "Item Discount Amount", IsRequired = true)]
    [DataMember]
    public decimal ItemDiscountAmount { get; set; }

    /// <summary>
    /// Item Total Amount
    /// </summary>
    [ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", IsRequired = true)]
    [DataMember]
    public decimal ItemTotalPrice { get; set; }

    /// <summary>
    /// Item Remark 1
    /// </summary>
    [ApiMember(Description = "Item Remark 1", IsRequired = true)]
    [DataMember]
    public string ItemRemark1 { get; set; }
    public System.Collections.Generic.List<AcCusInvoiceDSerialSimple> AcCusInvoiceDSerial { get; set; }
  }

}
