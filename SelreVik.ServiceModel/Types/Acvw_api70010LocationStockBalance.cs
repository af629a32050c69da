/*
 * Flat read model pairing one stock item with one location. It repeats the item, price and
 * classification fields of the company-wide stock view, then adds a company balance and a balance
 * for the named location. Unlike that view, it has no minimum level or sales account numbers.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System;
using System.Runtime.Serialization;


namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public class Acvw_api70010LocationStockBalance
    {
	  [DataMember]
	  public string AcStockID { get; set; }

	  [DataMember]
	  public string AcStockUOMID { get; set; }

	  [DataMember]
	  public string StockDescription1 { get; set; }

	  [DataMember]
	  public string StockDescription2 { get; set; }

	  [DataMember]
	  public string StockBarcode { get; set; }

	  [DataMember]
	  public string StockArticleNo { get; set; }

	  /// <summary>
	  /// Five separate price fields, stored as decimals so amounts keep exact base-10 values.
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
	  public string AcStockBrandID { get; set; }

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

	  [DataMember]
	  public DateTime EditDate { get; set; }

	  /// <summary>
	  /// The two balances are separate decimals: StockBalanceQuantityCompany is the company-wide
	  /// figure and StockBalanceQuantityLocation the figure for AcLocationID; neither is computed
	  /// from the other here.
	  /// </summary>
	  [DataMember]
	  public decimal StockBalanceQuantityCompany { get; set; }

	  /// <summary>
	  /// Each instance names only one location, so reporting one item across several locations
	  /// takes one instance per location.
	  /// </summary>
	  [DataMember]
	  public string AcLocationID { get; set; }

	  [DataMember]
	  public string AcLocationDesc { get; set; }

	  [DataMember]
	  public decimal StockBalanceQuantityLocation { get; set; }
    }
}
