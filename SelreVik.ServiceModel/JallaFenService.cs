/*
 * Request and response contracts for a ServiceStack GET endpoint that returns a merchant's menu,
 * plus the flat row types used to assemble that menu. The response is a tree: a currency, selling
 * times with keyed service hours and their periods, and categories that hold items, which hold
 * modifier groups, which hold modifiers. Categories and items refer to a selling time through
 * sellingTimeID instead of being nested under it. SellingTimeResult, CategoryItemResult and
 * ModifierGroupResult are join rows that have to be grouped by their ID fields to build that tree.
 */
using ServiceStack;
using System;
using System.Collections.Generic;

namespace SelreVik.ServiceModel
{
    #region JallaFen
    /// <summary>
    /// The route has no path variables, so ServiceStack binds merchantID and partnerMerchantID from
    /// the query string. IReturn declares GrabGetMenuResponse as the typed result for clients.
    /// </summary>
    [Api("JallaFen Get Menu API")]
    [Tag("JallaFen Module")]
    [Route("/JallaFen/merchant/menu", "GET")]
    public class JallaFenGetMenu : IReturn<GrabGetMenuResponse>
    {
        public string merchantID { get; set; }
        public string partnerMerchantID { get; set; }
    }

    public class GrabGetMenuResponse
    {
        public string merchantID { get; set; }
        public string partnerMerchantID { get; set; }
        public Currency currency { get; set; }
        /// <summary>
        /// Unlike the nested lists further down, sellingTimes and categories have no initialiser. A
        /// response built without setting them carries null here, not an empty list.
        /// </summary>
        public List<JallaFenSellingTimeResponse> sellingTimes { get; set; }
        public List<Category> categories { get; set; }
        public ResponseStatus responseStatus { get; set; }
    }

    public class Currency
    {
        public string code { get; set; }
        public string symbol { get; set; }
        public int exponent { get; set; }
    }

    public class JallaFenSellingTimeResponse
    {
        public string id { get; set; }
        public string name { get; set; }
        public string startTime { get; set; }
        public string endTime { get; set; }
        /// <summary>
        /// Starts as an empty dictionary so a builder can add entries without a null check. The
        /// string key is whatever the code filling it supplies.
        /// </summary>
        public Dictionary<string, ServiceHours> serviceHours { get; set; } = new Dictionary<string, ServiceHours>();
    }

    public class ServiceHours
    {
        public string openPeriodType { get; set; }
        public List<Period> periods { get; set; } = new List<Period>();
    }

    public class Period
    {
        public string startTime { get; set; }
        public string endTime { get; set; }
    }

    public class Category
    {
        public string id { get; set; }
        public string name { get; set; }
        public string availableStatus { get; set; }
        public string sellingTimeID { get; set; }
        public List<Item> items { get; set; } = new List<Item>();
    }

    public class Item
    {
        public string id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        /// <summary>
        /// price is an int, while the source row's JallaFenItemPrice is a decimal, so filling it
        /// from a CategoryItemResult needs an explicit conversion in C#.
        /// </summary>
        public int price { get; set; }
        /// <summary>
        /// photos has no initialiser and stays null until it is assigned.
        /// </summary>
        public List<string> photos { get; set; }
        public string sellingTimeID { get; set; }
        public string availableStatus { get; set; }
        public bool taxable { get; set; }
        public string barcode { get; set; }
        public int maxStock { get; set; }
        public List<ModifierGroup> modifierGroups { get; set; } = new List<ModifierGroup>();
    }
    
    public class ModifierGroup
    {
        public string id { get; set; }
        public string name { get; set; }
        public string availableStatus { get; set; }
        public int selectionRangeMin { get; set; }
        public int selectionRangeMax { get; set; }
        public List<Modifier> modifiers { get; set; } = new List<Modifier>();
    }

    public class Modifier
    {
        public string id { get; set; }
        public string name { get; set; }
        public string availableStatus { get; set; }
        public int price { get; set; }
        public string barcode { get; set; }
    }
    #endregion

    #region JallaFen Sync MenuItem
    /// <summary>
    /// One flat row per selling-time schedule and day, from which JallaFenSellingTimeResponse and
    /// its per-day periods are built.
    /// </summary>
    public class SellingTimeResult
    {
        public string AcJallaFenSellingTimePlanSchMID { get; set; }
        public string AcJallaFenSellingTimePlanSchMDesc { get; set; }
        public string ScheduleDayCode { get; set; }
        public string OpenPeriodType { get; set; }
        /// <summary>
        /// These are full DateTime values, whereas Period and JallaFenSellingTimeResponse hold
        /// their times as strings, so building the response means formatting them.
        /// </summary>
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string IsAllDayEvent { get; set; }
        public string AcLocationID { get; set; }
    }

    /// <summary>
    /// A flat join row for a category and one item. Many rows share a category and have to be
    /// grouped by AcJallaFenCategoryID.
    /// </summary>
    public class CategoryItemResult
    {
        public string AcJallaFenSellingTimePlanSchMID { get; set; }
        public string AcJallaFenCategoryID { get; set; }
        public string AcJallaFenCategoryName { get; set; }
        public string AcJallaFenSellingTimePlanCategoryAsID { get; set; }
        public string AcJallaFenSellingTimePlanCategoryItemAsID { get; set; }
        public string AcJallaFenItemID { get; set; }
        public string MenuItemName { get; set; }
        public string MenuItemDescription { get; set; }
        public decimal JallaFenItemPrice { get; set; }
        public string MenuItemImageUrl { get; set; }
        public string StockBarcode { get; set; }
        public int StockVolume { get; set; }
        public string AcStockID { get; set; }
        public string AcStockUOMID { get; set; }
    }

    /// <summary>
    /// A flat join row for a modifier group and one modifier. It is linked to its item through
    /// AcJallaFenSellingTimePlanCategoryItemAsID and grouped by AcJallaFenModifierGroupID.
    /// </summary>
    public class ModifierGroupResult
    {
        public string AcJallaFenModifierGroupID { get; set; }
        public string AcJallaFenModifierGroupName { get; set; }
        public string AcJallaFenSellingTimePlanCategoryItemAsID { get; set; }
        public int MinSelection { get; set; }
        public int MaxSelection { get; set; }
        public string AcJallaFenModifierItemID { get; set; }
        public string AcJallaFenModifierItemName { get; set; }
        public decimal ModifierItemPrice { get; set; }
        public string AcStockID { get; set; }
        public string AcStockBarcode { get; set; }
        public string AcStockUOMID { get; set; }
    }

    /// <summary>
    /// Either bound can be absent (null), and null is distinct from TimeSpan.Zero, which is
    /// midnight.
    /// </summary>
    public class TimeRange
    {
        public TimeSpan? Start { get; set; }
        public TimeSpan? End { get; set; }
    }
    #endregion
}
