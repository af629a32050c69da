/*
 * Defines the GET contract that returns a merchant's menu as a tree: selling times with per-day
 * service hours, and categories holding items, which in turn hold modifier groups and their
 * modifiers. The flat SellingTimeResult, CategoryItemResult and ModifierGroupResult rows carry the
 * same data, linked by string IDs, so they can be grouped into that tree. Between the two shapes,
 * prices change from decimal to int cents and times change from DateTime to strings. Nested lists
 * and the service-hours dictionary start out empty, except photos, which stays null until it is
 * set.
 */
using System;
using ServiceStack;
using System.Collections.Generic;
using ApiResult = ServiceStack.ApiResult<string>;

namespace SelreVik.ServiceModel
{
    // Request
    [Api("JallaFen Get Menu API")]
    [Tag("JallaFen Module")]
    [Route("/JallaFen/merchant/menu", "GET")]
    public class JallaFenGetMenu : IReturn<GrabGetMenuResponse>
    {
        /// <summary>
        /// Lower-case names match the JSON keys as written, so no naming setting is needed; the
        /// response has the same two fields.
        /// </summary>
        public string merchantID { get; set; }
        public string partnerMerchantID { get; set; }
    }

    // Response (base)
    public class GrabGetMenuResponse
    {
        public string merchantID { get; set; }
        public string partnerMerchantID { get; set; }
        public Currency currency { get; set; }

        /// <summary>
        /// Each entry's id is the value that Category.sellingTimeID and Item.sellingTimeID refer
        /// to.
        /// </summary>
        public List<JallaFenSellingTimeResponse> sellingTimes { get; set; }

        public List<Category> categories { get; set; }

        public ResponseStatus responseStatus { get; set; }
    }
    #region SellingTime's
    /// <summary>
    /// Namespace-level Currency used by the menu response; JallaFenOrder declares its own nested
    /// Currency that hides this one inside that class.
    /// </summary>
    public class Currency
    {
        // E.g. MYR
        public string code { get; set; }

        // E.g. RM
        public string symbol { get; set; }

        // E.g. 2
        public int exponent { get; set; }
    }

    public class JallaFenSellingTimeResponse
    {
        public string id { get; set; }

        public string name { get; set; }
        public string startTime { get; set; }
        public string endTime { get; set; }
        /// <summary>
        /// String-keyed, with one ServiceHours per key; assigning to an existing key replaces its
        /// entry, while Add throws on a duplicate key.
        /// </summary>
        public Dictionary<string, ServiceHours> serviceHours { get; set; } = new Dictionary<string, ServiceHours>();
    }

    public class ServiceHours
    {
        // CLOSED,DELIVERY,CUSTOM,PICKUP
        public string openPeriodType { get; set; }

        public List<Period> periods { get; set; } = new List<Period>();
    }

    public class Period
    {
        /// <summary>
        /// Times are kept as strings here, while SellingTimeResult holds them as DateTime, so their
        /// format is set wherever they are converted.
        /// </summary>
        public string startTime { get; set; }
        public string endTime { get; set; }
    }

    public class Category
    {
        public string id { get; set; }
        public string name { get; set; }
        public string availableStatus { get; set; }
        /// <summary>
        /// Matches a JallaFenSellingTimeResponse.id in the same response.
        /// </summary>
        public string sellingTimeID { get; set; }
        public List<Item> items { get; set; } = new List<Item>();
    }

    /// <summary>
    /// price is an int in cents while CategoryItemResult.JallaFenItemPrice is decimal; e.g. 12.50
    /// becomes 1250. An int caps the price at 21,474,836.47 in currency units.
    /// </summary>
    public class Item
    {
        public string id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        // In cent
        public int price { get; set; }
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

        /// <summary>
        /// Pairs with selectionRangeMax; the flat rows carry the same bounds as MinSelection and
        /// MaxSelection.
        /// </summary>
        public int selectionRangeMin { get; set; }

        public int selectionRangeMax { get; set; }
        public List<Modifier> modifiers { get; set; } = new List<Modifier>();
    }

    public class Modifier
    {
        public string id { get; set; }
        public string name { get; set; }
        public string availableStatus { get; set; }
        /// <summary>
        /// An int like Item.price, while the flat ModifierItemPrice is decimal.
        /// </summary>
        public int price { get; set; }
        public string barcode { get; set; }
    }
    #endregion

    #region Custom Class
    /// <summary>
    /// Flat rows. CategoryItemResult links to a selling time through
    /// AcJallaFenSellingTimePlanSchMID, and ModifierGroupResult links to a category item through
    /// AcJallaFenSellingTimePlanCategoryItemAsID.
    /// </summary>
    public class SellingTimeResult
    {
        /// <summary>
        /// Shared by every CategoryItemResult row under this selling time, which is how items are
        /// grouped under it.
        /// </summary>
        public string AcJallaFenSellingTimePlanSchMID { get; set; }
        public string AcJallaFenSellingTimePlanSchMDesc { get; set; }
        /// <summary>
        /// Each row holds one day code with its period type and one start-end pair.
        /// </summary>
        public string ScheduleDayCode { get; set; }
        public string OpenPeriodType { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string IsAllDayEvent { get; set; }
        public string AcLocationID { get; set; }
    }

    /// <summary>
    /// One row per item placed in a category under a selling time, so the category ID and name
    /// repeat across all rows of that category.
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
        public decimal JallaFenItemPrice  { get; set; }
        public string MenuItemImageUrl { get; set; }
        public string StockBarcode { get; set; }
        public int StockVolume { get; set; }
        public string AcStockID { get; set; }
        public string AcStockUOMID { get; set; }

        public string AcJallaFenItemBalanceLocationID { get; set; }
        public int QuantityToJallaFen { get; set; }
    }

    /// <summary>
    /// One row per modifier item, so the group ID, name and selection bounds repeat across the rows
    /// of one group.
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
    #endregion
}
