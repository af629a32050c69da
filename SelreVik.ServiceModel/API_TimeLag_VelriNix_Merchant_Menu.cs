/*
 * Declares the GET request for one merchant's menu, the nested JSON reply, and flat row types
 * whose fields line up with that reply. The reply nests categories, then subCategories, then
 * items, then modifierGroups, then modifiers. Categories, subCategories and items each name a
 * VelriNixSellingTime through sellingTimeID. Of the three row classes, VelriNixSellingTimeResult
 * matches selling times and their hours, VelriNixCategoryItemResult matches categories and items,
 * and VelriNixModifierGroupResult matches modifier groups. Modifier groups are tied to item rows
 * by the shared AcVelriNixSellingTimePlanCategoryItemAsID.
 */
using System;
using System.Collections.Generic;
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    /* --- API Endpoints ---*/

    [AddHeader(ContentType = MimeTypes.Json)]
    [Api("VelriNix Get Menu API")]
    [Tag("VelriNix Module")]
    [Route("/velrinix/merchant/menu", "GET")]
    public class VelriNixGetMartMenu : IReturn<VelriNixGetMartMenuResponse>
    {

        /// <summary>
        /// These two IDs are the only inputs, and the response has fields of the same two names.
        /// </summary>
        [DataMember]
        public string merchantID { get; set; }

        [DataMember]
        public string partnerMerchantID { get; set; }

    }

    public class VelriNixGetMartMenuResponse
    {

        [DataMember]
        public string merchantID { get; set; }

        [DataMember]
        public string partnerMerchantID { get; set; }

        /// <summary>
        /// The exponent gives how many decimal places the int prices in VelriNixItem and
        /// VelriNixModifier stand for, so with exponent 0 a price is in whole units.
        /// </summary>
        [DataMember]
        public VelriNixCurrency currency { get; set; }

        [DataMember]
        public List<VelriNixSellingTime> sellingTimes { get; set; }

        [DataMember]
        public List<VelriNixCategory> categories { get; set; }

        /// <summary>
        /// No constructor sets this, so it stays null unless it is assigned.
        /// </summary>
        [DataMember]
        public ResponseStatus responseStatus { get; set; }
    }

    /* --- JSON Model ---*/

    //VelriNixGetMartMenu
    //VelriNixGetMartMenuResponse
    //VelriNixCurrency
    //VelriNixSellingTime
    //VelriNixServiceHours
    //VelriNixPeriod
    //VelriNixCategory
    //VelriNixSubCategory
    //VelriNixItem
    //VelriNixModifierGroup
    //VelriNixModifier

    public class VelriNixCurrency
    {
        [DataMember]
        public string code { get; set; }

        [DataMember]
        public string symbol { get; set; }

        [DataMember]
        public int exponent { get; set; }
    }

    public class VelriNixSellingTime
    {
        /// <summary>
        /// Creating serviceHours up front lets entries be added without a null check.
        /// </summary>
        public VelriNixSellingTime()
        {
            this.serviceHours = new Dictionary<string, VelriNixServiceHours>();
        }

        [DataMember]
        public string id { get; set; }

        [DataMember]
        public string name { get; set; }

        [DataMember]
        public string startTime { get; set; }

        [DataMember]
        public string endTime { get; set; }

        /// <summary>
        /// Keys are not checked here, so adding one key twice with Add throws, while the indexer
        /// replaces the earlier entry.
        /// </summary>
        public Dictionary<string, VelriNixServiceHours> serviceHours { get; set; }
    }

    public class VelriNixServiceHours
    {
        public VelriNixServiceHours()
        {
            // Starts empty so that period ranges can be appended one row at a time.
            this.periods = new List<VelriNixPeriod>();
        }

        /// <summary>
        /// This is free text, and no set of allowed values is checked here.
        /// </summary>
        public string openPeriodType { get; set; }
        public List<VelriNixPeriod> periods { get; set; }
    }

    public class VelriNixPeriod
    {
        public string startTime { get; set; }
        public string endTime { get; set; }
    }

    public class VelriNixCategory
    {
        public VelriNixCategory()
        {
            // Only subCategories is pre-created here. VelriNixSubCategory.items is not, so it
            // stays null until a list is assigned.
            this.subCategories = new List<VelriNixSubCategory>();
        }

        public string id { get; set; }
        public string name { get; set; }
        public string availableStatus { get; set; }
        public string sellingTimeID { get; set; }
        /// <summary>
        /// Sequence is a plain int, so an unset value is 0 and ties with every other unset entry.
        /// </summary>
        public int sequence { get; set; }
        public List<VelriNixSubCategory> subCategories { get; set; }
    }

    public class VelriNixSubCategory
    {
        public string id { get; set; }
        public string name { get; set; }
        public string availableStatus { get; set; }
        public string sellingTimeID { get; set; }
        public int sequence { get; set; }
        public List<VelriNixItem> items { get; set; }
    }

    public class VelriNixItem
    {
        /// <summary>
        /// Only modifierGroups is pre-created. Photos, weight, sellingUom, advancedPricing and
        /// purchasability stay null until they are set.
        /// </summary>
        public VelriNixItem()
        {
            this.modifierGroups = new List<VelriNixModifierGroup>();
        }

        public string id { get; set; }
        public string name { get; set; }
        public string availableStatus { get; set; }
        public string description { get; set; }
        public int price { get; set; }
        public List<string> photos { get; set; }
        public string specialType { get; set; }
        public bool taxable { get; set; }
        public string barcode { get; set; }
        public int maxStock { get; set; }
        public int maxCount { get; set; }
        /// <summary>
        /// Weight and sellingUom are separate objects, and the soldByWeight bool beside them is not
        /// tied to either one being set.
        /// </summary>
        public VelriNixWeight weight { get; set; }
        public bool soldByWeight { get; set; }
        public VelriNixSellingUOM sellingUom { get; set; }
        public string sellingTimeID { get; set; }
        public int sequence { get; set; }
        /// <summary>
        /// The same pricing type is reused on VelriNixModifier, which has no purchasability
        /// counterpart.
        /// </summary>
        public VelriNixAdvancePricing advancedPricing { get; set; }
        public VelriNixPurchasability purchasability { get; set; }
        public List<VelriNixModifierGroup> modifierGroups { get; set; }

    }

    /// <summary>
    /// Six fixed channel keys each hold an int price, and a channel left unset reads as 0 rather
    /// than as missing.
    /// </summary>
    public class VelriNixAdvancePricing
    {

        public int Delivery_OnDemand_GrabApp { get; set; }

        public int Delivery_Scheduled_GrabApp { get; set; }

        public int SelfPickUp_OnDemand_GrabApp { get; set; }

        public int Delivery_OnDemand_StoreFront { get; set; }

        public int Delivery_Scheduled_StoreFront { get; set; }

        public int SelfPickUp_OnDemand_StoreFront { get; set; }

    }

    /// <summary>
    /// This is the bool counterpart of VelriNixAdvancePricing, and a flag left unset reads as
    /// false.
    /// </summary>
    public class VelriNixPurchasability
    {

        /// <summary>
        /// These are the same six keys as VelriNixAdvancePricing, one flag per key. A key added to
        /// one class has no counterpart in the other unless it is added there too.
        /// </summary>
        public bool Delivery_OnDemand_GrabApp { get; set; }

        public bool Delivery_Scheduled_GrabApp { get; set; }

        public bool SelfPickUp_OnDemand_GrabApp { get; set; }

        public bool Delivery_OnDemand_StoreFront { get; set; }

        public bool Delivery_Scheduled_StoreFront { get; set; }

        public bool SelfPickUp_OnDemand_StoreFront { get; set; }
    }

    /// <summary>
    /// All four measures are floats, and no unit is stated for them here.
    /// </summary>
    public class VelriNixSellingUOM
    {
        public float len { get; set; }
        public float width { get; set; }
        public float height { get; set; }
        public float weight { get; set; }
    }

    /// <summary>
    /// The unit is free text paired with a float value and an int count.
    /// </summary>
    public class VelriNixWeight
    {
        public string unit { get; set; }
        public float value { get; set; }
        public int count { get; set; }
    }

    public class VelriNixModifierGroup
    {
        /// <summary>
        /// Modifiers starts empty so that rows can be appended while grouping them by group ID.
        /// </summary>
        public VelriNixModifierGroup()
        {
            this.modifiers = new List<VelriNixModifier>();
        }

        public string id { get; set; }
        public string name { get; set; }
        public string availableStatus { get; set; }
        /// <summary>
        /// Nothing here checks that selectionRangeMin is not above selectionRangeMax, or that
        /// either fits the number of modifiers.
        /// </summary>
        public int selectionRangeMin { get; set; }
        public int selectionRangeMax { get; set; }
        public int sequence { get; set; }
        public List<VelriNixModifier> modifiers { get; set; }

    }

    public class VelriNixModifier
    {
        public string id { get; set; }
        public string name { get; set; }
        public string availableStatus { get; set; }
        public int price { get; set; }
        public string barcode { get; set; }
        public int sequence { get; set; }
        public VelriNixAdvancePricing advancedPricing { get; set; }
    }


    /* --- Sub Query---*/

    /*
     * AcVelriNixSellingTimePlanSch
     * AcVelriNixSellingTimePlanCategoryAs
     */

    public class VelriNixSellingTimeResult
    {
        /// <summary>
        /// VelriNixCategoryItemResult has a column of the same name, so rows from the two queries
        /// can be matched on it.
        /// </summary>
        public string AcVelriNixSellingTimePlanSchMID { get; set; }

        public string AcVelriNixSellingTimePlanSchMDesc { get; set; }

        public string ScheduleDayCode { get; set; }
        public string OpenPeriodType { get; set; }
        /// <summary>
        /// These are non-nullable DateTime values, so there is no null state, and an unset value
        /// reads as DateTime.MinValue.
        /// </summary>
        public DateTime EffectiveFrom { get; set; }
        public DateTime InvalidFrom { get; set; }
        /// <summary>
        /// These are DateTime here, while VelriNixSellingTime and VelriNixPeriod carry times as
        /// strings, so mapping has to format them.
        /// </summary>
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        /// <summary>
        /// IsAllDayEvent and IsActive are text flags rather than bools, so tests on them depend on
        /// the exact stored spelling.
        /// </summary>
        public string IsAllDayEvent { get; set; }
        public string AcLocationID { get; set; }
        public string IsActive { get; set; }
    }

    /*
     * AcItemCat
     * AcVelriNixCategory
     */

    public class VelriNixCategoryResult
    {
        public string AcVelriNixCategoryID { get; set; }
        public string AcVelriNixCategoryName { get; set; }

        public string AcCompanyID { get; set; }
        /// <summary>
        /// This holds another row's AcVelriNixCategoryID, while the reply nests only two levels,
        /// categories and subCategories.
        /// </summary>
        public string ParentAcVelriNixCategoryID { get; set; }
        public string CreateBy { get; set; }
        public DateTime CreateDate { get; set; }
        public string EditBy { get; set; }

        public DateTime EditDate { get; set; }

    }

    /// <summary>
    /// Each row is one item under a category, and the category fields repeat on every item row, so
    /// categories are built by grouping rows.
    /// </summary>
    public class VelriNixCategoryItemResult
    {
        public string AcVelriNixSellingTimePlanSchMID { get; set; }
        public string AcVelriNixCategoryID { get; set; }
        public string AcVelriNixCategoryName { get; set; }
        public string ParentAcVelriNixCategoryID { get; set; }
        public string AcVelriNixSellingTimePlanCategoryAsID { get; set; }
        /// <summary>
        /// VelriNixModifierGroupResult rows carry this same key, which is how modifier groups are
        /// attached to this item.
        /// </summary>
        public string AcVelriNixSellingTimePlanCategoryItemAsID { get; set; }
        /// <summary>
        /// ItemPrice is float and VelriNixItemPrice is decimal, while VelriNixItem.price is int.
        /// Converting 12.50 with exponent 2 gives 1250. A float such as 0.29 times 100 truncates to
        /// 28, so round before casting.
        /// </summary>
        public float ItemPrice { get; set; }

        public string AcVelriNixItemID { get; set; }

        public string IsSpecialTypeItem { get; set; }
        public string SpecialType { get; set; }

        public string AcVelriNixItemBalanceLocationID { get; set; }

        /// <summary>
        /// QuantityToVelriNix and MaxCount are non-nullable ints, so a missing value reads as 0.
        /// </summary>
        public int QuantityToVelriNix { get; set; }

        public int MaxCount { get; set; }

        public string WeightUnit { get; set; }

        public float WeightValue { get; set; }

        public int WeightCount { get; set; }

        /// <summary>
        /// Text flag, while VelriNixItem.soldByWeight is bool, so the stored value has to be
        /// translated.
        /// </summary>
        public string SoldByWeight { get; set; }

        public float SellingUOMLen { get; set; }
        public float SellingUOMWidth { get; set; }
        public float SellingUOMHeight { get; set; }
        public float SellingUOMWeight { get; set; }


        public string MenuItemName { get; set; }
        public string MenuItemDescription { get; set; }

        public decimal VelriNixItemPrice { get; set; }

        /// <summary>
        /// This is a single URL string, while VelriNixItem.photos is a list, so it has to be
        /// wrapped in one.
        /// </summary>
        public string MenuItemImageUrl { get; set; }
        public string StockBarcode { get; set; }
        public int StockVolume { get; set; }
        public string AcStockID { get; set; }
        public string AcStockUOMID { get; set; }

    }

    /*
     * AcVelriNixSellingTimePlanCategoryAsModifierGrp
     * AcVelriNixModifierGroup
     * AcVelriNixModifierGroupItem
     */

    public class VelriNixModifierGroupResult
    {
        /// <summary>
        /// Each row holds one modifier item, and the group's ID, name and selection limits repeat
        /// on every row of that group. Rows must be grouped by AcVelriNixModifierGroupID to build
        /// one VelriNixModifierGroup.
        /// </summary>
        public string AcVelriNixModifierGroupID { get; set; }
        public string AcVelriNixModifierGroupName { get; set; }
        public string AcVelriNixSellingTimePlanCategoryItemAsID { get; set; }

        public int MinSelection { get; set; }
        public int MaxSelection { get; set; }

        public string AcVelriNixModifierItemID { get; set; }
        public string AcVelriNixModifierItemName { get; set; }
        /// <summary>
        /// This is decimal, while VelriNixModifier.price is an int in minor units.
        /// </summary>
        public decimal ModifierItemPrice { get; set; }

        /// <summary>
        /// These give the stock record behind each modifier item, and VelriNixModifier.barcode is
        /// the only wire field that matches one of them.
        /// </summary>
        public string AcStockID { get; set; }
        public string AcStockBarcode { get; set; }
        public string AcStockUOMID { get; set; }
    }

   }
