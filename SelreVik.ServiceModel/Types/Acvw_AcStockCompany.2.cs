/*
 * Flat read model of one stock item. It holds the unit of measure, two descriptions, a single
 * balance quantity, barcode and article number, and five price fields. It also holds a minimum
 * level, classification IDs each paired with its description, a last edit date and three sales
 * account numbers. No property carries ApiMember or PrimaryKey attributes, unlike the category,
 * group and term types.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System;
using System.Runtime.Serialization;


namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public class Acvw_AcStockCompany
    {
	  [DataMember]
	  public string AcStockID { get; set; }

	  [DataMember]
	  public string AcStockUOMID { get; set; }

	  [DataMember]
	  public string StockDescription1 { get; set; }

	  [DataMember]
	  public string StockDescription2 { get; set; }

	  /// <summary>
	  /// Balance is a non-nullable decimal, so an unset value reads as 0 rather than null.
	  /// </summary>
	  [DataMember]
	  public decimal StockBalanceQuantity { get; set; }

	  [DataMember]
	  public string StockBarcode { get; set; }

	  [DataMember]
	  public string StockArticleNo { get; set; }

	  /// <summary>
	  /// StockPrice1 to StockPrice5 are five independent decimal fields; nothing in this type links
	  /// any of them to a customer or a rule.
	  /// </summary>
	  [DataMember]
	  public decimal StockPrice1 { get; set; }

	  [DataMember]
	  public decimal StockPrice2 { get; set; }

	  [DataMember]
	  public decimal StockPrice3 { get; set; }

	  [DataMember]
	  public decimal StockPrice4 { get; set; }

	  [DataMember]
	  public decimal StockPrice5 { get; set; }

	  [DataMember]
	  public decimal QuantityMinimumLevel { get; set; }

	  [DataMember]
	  public string AcStockBrandID { get; set; }

	  /// <summary>
	  /// Each ID from brand through the third user-defined group has a matching Desc property
	  /// further down, so a reader can show a label without a separate lookup.
	  /// </summary>
	  [DataMember]
	  public string AcStockGroupID { get; set; }

	  [DataMember]
	  public string AcStockCategoryID { get; set; }

	  [DataMember]
	  public string AcStockColorID { get; set; }

	  [DataMember]
	  public string AcStockSizeID { get; set; }

	  [DataMember]
	  public string AcStockUDGroup1ID { get; set; }

	  [DataMember]
	  public string AcStockUDGroup2ID { get; set; }

	  [DataMember]
	  public string AcStockUDGroup3ID { get; set; }

	  [DataMember]
	  public string AcStockBrandDesc { get; set; }

	  [DataMember]
	  public string AcStockGroupDesc { get; set; }

	  [DataMember]
	  public string AcStockCategoryDesc { get; set; }

	  [DataMember]
	  public string AcStockColorDesc { get; set; }

	  [DataMember]
	  public string AcStockSizeDesc { get; set; }

	  [DataMember]
	  public string AcStockUDGroup1Desc { get; set; }

	  [DataMember]
	  public string AcStockUDGroup2Desc { get; set; }

	  [DataMember]
	  public string AcStockUDGroup3Desc { get; set; }

	  /// <summary>
	  /// EditDate is non-nullable, so an unset value is DateTime.MinValue.
	  /// </summary>
	  [DataMember]
	  public DateTime EditDate { get; set; }

	  /// <summary>
	  /// The three account numbers are plain strings with no format enforced here.
	  /// </summary>
	  [DataMember]
	  public string AccountNoSales { get; set; }

        [DataMember]
	  public string AccountNoSalesDiscount { get; set; }

	  [DataMember]
	  public string AccountNoSalesReturn { get; set; }
    }
}
