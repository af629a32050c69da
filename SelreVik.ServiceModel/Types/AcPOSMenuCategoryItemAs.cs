/*
 * Describes the data a point-of-sale menu exchanges, with no logic beyond one constructor.
 * AcPOSMenuCategoryItemAs is the central shape: one item placed on a category screen, with its
 * stock identity, price and image, plus ten numbered modifier steps. Each step is a group ID, a
 * description, a quantity and a list of selectable AcPOSModifierGroupCompanyItem entries.
 * AcPOSMenuCompany ties a company and location to a menu, AcPOSModifierGroupCompany names a group,
 * and AcPOSModifierItemFlow repeats the ten step slots per stock item without the item lists.
 * ApiMember gives each field's meaning and SQL type for ServiceStack's API metadata, and
 * PrimaryKey marks key properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// One sellable item on a menu category screen. The numbered members form ten parallel slots:
    /// slot 03, for example, is AcPOSModifierGroupID03, AcPOSModifierGroupDesc03,
    /// ModifierGroupQty03 and POSModifierGroup03ItemAs, and code that reads or fills a slot has to
    /// use the same number across all four.
    /// </summary>
    public class AcPOSMenuCategoryItemAs
    {
        /// <summary>
        /// Every list starts empty rather than null, so a new instance can be added to or iterated
        /// over without a null check; the setters stay public, so any list can still be replaced or
        /// set to null afterwards.
        /// </summary>
        public AcPOSMenuCategoryItemAs()
        {
            this.POSModifierGroup01ItemAs = new List<AcPOSModifierGroupCompanyItem>();
            this.POSModifierGroup02ItemAs = new List<AcPOSModifierGroupCompanyItem>();
            this.POSModifierGroup03ItemAs = new List<AcPOSModifierGroupCompanyItem>();
            this.POSModifierGroup04ItemAs = new List<AcPOSModifierGroupCompanyItem>();
            this.POSModifierGroup05ItemAs = new List<AcPOSModifierGroupCompanyItem>();
            this.POSModifierGroup06ItemAs = new List<AcPOSModifierGroupCompanyItem>();
            this.POSModifierGroup07ItemAs = new List<AcPOSModifierGroupCompanyItem>();
            this.POSModifierGroup08ItemAs = new List<AcPOSModifierGroupCompanyItem>();
            this.POSModifierGroup09ItemAs = new List<AcPOSModifierGroupCompanyItem>();
            this.POSModifierGroup10ItemAs = new List<AcPOSModifierGroupCompanyItem>();
        }

        /// <summary>
        /// Record ID of this item row, allowed 40 characters, twice the width of the 20-character
        /// menu and category codes below.
        /// </summary>
        [ApiMember(Description = "POS Menu Category Item Record ID", DataType = "NVARCHAR(40)")]
        [PrimaryKey]
        public string AcPOSMenuCategoryItemAsID { get; set; }

        [ApiMember(Description = "POS Menu Category Record ID", DataType = "NVARCHAR(40)")]
        public string AcPOSMenuCategoryAsID { get; set; }

        /// <summary>
        /// The menu and category each travel as both a code and a description, so every item row
        /// carries the display text next to the code it belongs to.
        /// </summary>
        [ApiMember(Description = "POS Menu ID", DataType = "NVARCHAR(20)")]
        public string AcPOSMenuID { get; set; }

        [ApiMember(Description = "POS Menu Description", DataType = "NVARCHAR(100)")]
        public string AcPOSMenuDesc { get; set; }

        [ApiMember(Description = "POS Menu Category ID", DataType = "NVARCHAR(20)")]
        [PrimaryKey]
        public string AcPOSMenuCategoryID { get; set; }

        [ApiMember(Description = "POS Menu Category Description", DataType = "NVARCHAR(100)")]
        public string AcPOSMenuCategoryDesc { get; set; }

        /// <summary>
        /// Per the description a category holds at most 3 pages of 3 columns by 8 items, so 3 × 24
        /// = 72 item places; the range is only documented, and the int property itself accepts any
        /// value.
        /// </summary>
        [ApiMember(Description = "Item Page Number. Support up-to 3 pages for a category. Each page can consists 3 columns, each column up-to 8 items.", DataType = "INTEGER")]
        public int ItemPageNumber { get; set; }

        /// <summary>
        /// Column and row follow from the position with integer division: column = (position − 1) /
        /// 8 + 1 and row = (position − 1) % 8 + 1, so position 10 gives column 2, row 2, and
        /// position 17 gives column 3, row 1.
        /// </summary>
        [ApiMember(Description = "Item position in a Menu Category Page. Possible possible value from 1 to 24. 1st Column: 1 to 8; 2nd Column: 9 to 16; 3rd Column: 17 to 24.", DataType = "INTEGER")]
        public int ItemPositionInPage { get; set; }

        [ApiMember(Description = "Stock Barcode.", DataType = "NVARCHAR(20)")]
        public string StockBarcode { get; set; }

        /// <summary>
        /// StockBarcode, AcStockID and AcStockUOMID appear under the same names on
        /// AcPOSModifierGroupCompanyItem and AcPOSModifierItemFlow, which keeps the stock identity
        /// in one form across all three types.
        /// </summary>
        [ApiMember(Description = "Stock ID.", DataType = "NVARCHAR(20)")]
        public string AcStockID { get; set; }

        [ApiMember(Description = "Stock UOM ID.", DataType = "NVARCHAR(20)")]
        public string AcStockUOMID { get; set; }

        /// <summary>
        /// Two separate description lines, each documented at up to 100 characters by its
        /// NVARCHAR(100) DataType.
        /// </summary>
        [ApiMember(Description = "Stock Desription 1.", DataType = "NVARCHAR(100)")]
        public string StockDescription1 { get; set; }

        [ApiMember(Description = "Stock Desription 2.", DataType = "NVARCHAR(100)")]
        public string StockDescription2 { get; set; }

        /// <summary>
        /// Held as decimal to match NUMERIC(18,2), so a price such as 12.50 is kept exactly; per
        /// its description it is the location's POS price when one exists, falling back to
        /// StockPrice1, a choice made by whatever fills this object.
        /// </summary>
        [ApiMember(Description = "Stock POS Price. (POS Price by AcLocationID. Else it default as StockPrice1).", DataType = "NUMERIC(18,2)")]
        public decimal StockPosPrice { get; set; }

        /// <summary>
        /// The image travels inline as Base64 text, which takes 4 characters for every 3 bytes, so
        /// a 30,000-byte picture becomes 40,000 characters inside each serialized item.
        /// </summary>
        [ApiMember(Description = "Stock Display Image in Base64 Encoding.", DataType = "VARCHAR(MAX)")]
        public string ImageDisplayBase64 { get; set; }

        /// <summary>
        /// The flag is the text Y or N, not a bool; per the description, Y means the ten slots are
        /// taken as selection steps in order from 01 up to at most 10.
        /// </summary>
        [ApiMember(Description = "Is Modifier Item Flow? Y/N. Indicate whether current selected item should follow steps in Modifier Item Flow. If Y, follow the steps for items selection in List<POSModifierGroup01ItemAs> to List<POSModifierGroup010ItemAs>. Maximum 10 steps of selection. ", DataType = "NVARCHAR(1)")]
        public string IsModifierItemFlow { get; set; }

        /// <summary>
        /// Step 01 of ten; each step's group ID, description and quantity sit together here, and
        /// its selectable items live in the list with the same number further down.
        /// </summary>
        [ApiMember(Description = "POS Modifier Group ID - 01", DataType = "NVARCHAR(20)")]
        public string AcPOSModifierGroupID01 { get; set; }

        [ApiMember(Description = "POS Modifier Group Description - 01", DataType = "NVARCHAR(100)")]
        public string AcPOSModifierGroupDesc01 { get; set; }

        /// <summary>
        /// The quantity travels as a string and has to be read as a number before its rule applies:
        /// "0" leaves the group open for free selection, while "2" means any 2 items from that
        /// group's list.
        /// </summary>
        [ApiMember(Description = "Quantity of POS Modifier Group ID - 01. If 0 mean open for selection; If greater than 0 mean Any of [x] quantity from the modifier group items list. ", DataType = "INT")]
        public string ModifierGroupQty01 { get; set; }

        [ApiMember(Description = "POS Modifier Group ID - 02", DataType = "NVARCHAR(20)")]
        public string AcPOSModifierGroupID02 { get; set; }

        [ApiMember(Description = "POS Modifier Group Description - 02", DataType = "NVARCHAR(100)")]
        public string AcPOSModifierGroupDesc02 { get; set; }

        [ApiMember(Description = "Quantity of POS Modifier Group ID - 02. If 0 mean open for selection; If greater than 0 mean Any of [x] quantity from the modifier group items list.", DataType = "INT")]
        public string ModifierGroupQty02 { get; set; }

        [ApiMember(Description = "POS Modifier Group ID - 03", DataType = "NVARCHAR(20)")]
        public string AcPOSModifierGroupID03 { get; set; }

        [ApiMember(Description = "POS Modifier Group Description - 03", DataType = "NVARCHAR(100)")]
        public string AcPOSModifierGroupDesc03 { get; set; }

        [ApiMember(Description = "Quantity of POS Modifier Group ID - 03. If 0 mean open for selection; If greater than 0 mean Any of [x] quantity from the modifier group items list.", DataType = "INT")]
        public string ModifierGroupQty03 { get; set; }

        [ApiMember(Description = "POS Modifier Group ID - 04", DataType = "NVARCHAR(20)")]
        public string AcPOSModifierGroupID04 { get; set; }

        [ApiMember(Description = "POS Modifier Group Description - 04", DataType = "NVARCHAR(100)")]
        public string AcPOSModifierGroupDesc04 { get; set; }

        [ApiMember(Description = "Quantity of POS Modifier Group ID - 04. If 0 mean open for selection; If greater than 0 mean Any of [x] quantity from the modifier group items list.", DataType = "INT")]
        public string ModifierGroupQty04 { get; set; }

        [ApiMember(Description = "POS Modifier Group ID - 05", DataType = "NVARCHAR(20)")]
        public string AcPOSModifierGroupID05 { get; set; }

        [ApiMember(Description = "POS Modifier Group Description - 05", DataType = "NVARCHAR(100)")]
        public string AcPOSModifierGroupDesc05 { get; set; }

        [ApiMember(Description = "Quantity of POS Modifier Group ID - 05. If 0 mean open for selection; If greater than 0 mean Any of [x] quantity from the modifier group items list.", DataType = "INT")]
        public string ModifierGroupQty05 { get; set; }

        [ApiMember(Description = "POS Modifier Group ID - 06", DataType = "NVARCHAR(20)")]
        public string AcPOSModifierGroupID06 { get; set; }

        [ApiMember(Description = "POS Modifier Group Description - 06", DataType = "NVARCHAR(100)")]
        public string AcPOSModifierGroupDesc06 { get; set; }

        [ApiMember(Description = "Quantity of POS Modifier Group ID - 06. If 0 mean open for selection; If greater than 0 mean Any of [x] quantity from the modifier group items list.", DataType = "INT")]
        public string ModifierGroupQty06 { get; set; }

        [ApiMember(Description = "POS Modifier Group ID - 07", DataType = "NVARCHAR(20)")]
        public string AcPOSModifierGroupID07 { get; set; }

        [ApiMember(Description = "POS Modifier Group Description - 07", DataType = "NVARCHAR(100)")]
        public string AcPOSModifierGroupDesc07 { get; set; }

        [ApiMember(Description = "Quantity of POS Modifier Group ID - 07. If 0 mean open for selection; If greater than 0 mean Any of [x] quantity from the modifier group items list.", DataType = "INT")]
        public string ModifierGroupQty07 { get; set; }

        [ApiMember(Description = "POS Modifier Group ID - 08", DataType = "NVARCHAR(20)")]
        public string AcPOSModifierGroupID08 { get; set; }

        [ApiMember(Description = "POS Modifier Group Description - 08", DataType = "NVARCHAR(100)")]
        public string AcPOSModifierGroupDesc08 { get; set; }

        [ApiMember(Description = "Quantity of POS Modifier Group ID - 08. If 0 mean open for selection; If greater than 0 mean Any of [x] quantity from the modifier group items list.", DataType = "INT")]
        public string ModifierGroupQty08 { get; set; }

        [ApiMember(Description = "POS Modifier Group ID - 09", DataType = "NVARCHAR(20)")]
        public string AcPOSModifierGroupID09 { get; set; }

        [ApiMember(Description = "POS Modifier Group Description - 09", DataType = "NVARCHAR(100)")]
        public string AcPOSModifierGroupDesc09 { get; set; }

        [ApiMember(Description = "Quantity of POS Modifier Group ID - 09. If 0 mean open for selection; If greater than 0 mean Any of [x] quantity from the modifier group items list.", DataType = "INT")]
        public string ModifierGroupQty09 { get; set; }

        /// <summary>
        /// Step 10 is the last slot; the type has no field for an eleventh step, matching the
        /// maximum of 10 in the IsModifierItemFlow description.
        /// </summary>
        [ApiMember(Description = "POS Modifier Group ID - 10", DataType = "NVARCHAR(20)")]
        public string AcPOSModifierGroupID10 { get; set; }

        [ApiMember(Description = "POS Modifier Group Description - 10", DataType = "NVARCHAR(100)")]
        public string AcPOSModifierGroupDesc10 { get; set; }

        [ApiMember(Description = "Quantity of POS Modifier Group ID - 10. If 0 mean open for selection; If greater than 0 mean Any of [x] quantity from the modifier group items list.", DataType = "INT")]
        public string ModifierGroupQty10 { get; set; }


        /// <summary>
        /// Each list holds the choices for the step with the same number as full
        /// AcPOSModifierGroupCompanyItem records, including price and Base64 image, so an item with
        /// many pictured modifiers grows quickly when serialized.
        /// </summary>
        [ApiMember(Description = "POS Modifier Group 01 - Items", DataType = "List<AcPOSModifierGroupCompanyItem>")]
        public List<AcPOSModifierGroupCompanyItem> POSModifierGroup01ItemAs { get; set; }

        [ApiMember(Description = "POS Modifier Group 02 - Items", DataType = "List<AcPOSModifierGroupCompanyItem>")]
        public List<AcPOSModifierGroupCompanyItem> POSModifierGroup02ItemAs { get; set; }

        [ApiMember(Description = "POS Modifier Group 03 - Items", DataType = "List<AcPOSModifierGroupCompanyItem>")]
        public List<AcPOSModifierGroupCompanyItem> POSModifierGroup03ItemAs { get; set; }

        [ApiMember(Description = "POS Modifier Group 04 - Items", DataType = "List<AcPOSModifierGroupCompanyItem>")]
        public List<AcPOSModifierGroupCompanyItem> POSModifierGroup04ItemAs { get; set; }

        [ApiMember(Description = "POS Modifier Group 05 - Items", DataType = "List<AcPOSModifierGroupCompanyItem>")]
        public List<AcPOSModifierGroupCompanyItem> POSModifierGroup05ItemAs { get; set; }

        [ApiMember(Description = "POS Modifier Group 06 - Items", DataType = "List<AcPOSModifierGroupCompanyItem>")]
        public List<AcPOSModifierGroupCompanyItem> POSModifierGroup06ItemAs { get; set; }

        [ApiMember(Description = "POS Modifier Group 07 - Items", DataType = "List<AcPOSModifierGroupCompanyItem>")]
        public List<AcPOSModifierGroupCompanyItem> POSModifierGroup07ItemAs { get; set; }

        [ApiMember(Description = "POS Modifier Group 08 - Items", DataType = "List<AcPOSModifierGroupCompanyItem>")]
        public List<AcPOSModifierGroupCompanyItem> POSModifierGroup08ItemAs { get; set; }

        [ApiMember(Description = "POS Modifier Group 09 - Items", DataType = "List<AcPOSModifierGroupCompanyItem>")]
        public List<AcPOSModifierGroupCompanyItem> POSModifierGroup09ItemAs { get; set; }

        [ApiMember(Description = "POS Modifier Group 10 - Items", DataType = "List<AcPOSModifierGroupCompanyItem>")]
        public List<AcPOSModifierGroupCompanyItem> POSModifierGroup10ItemAs { get; set; }

    }

    /// <summary>
    /// Maps a company and location to one menu through AcPOSMenuID and AcPOSMenuDesc, the same two
    /// fields AcPOSMenuCategoryItemAs carries; with no constructor, every property starts null.
    /// </summary>
    public class AcPOSMenuCompany
    {
        [ApiMember(Description = "Record ID", DataType = "NVARCHAR(40)")]
        [PrimaryKey]
        public string AcPOSMenuCompanyID { get; set; }

        [ApiMember(Description = "Company ID", DataType = "NVARCHAR(20)")]
        public string AcCompanyID { get; set; }

        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)")]
        public string AcLocationID { get; set; }

        [ApiMember(Description = "POS Menu ID", DataType = "NVARCHAR(20)")]
        public string AcPOSMenuID { get; set; }

        [ApiMember(Description = "POS Menu Description", DataType = "NVARCHAR(100)")]
        public string AcPOSMenuDesc { get; set; }
    }

    /// <summary>
    /// Header of a modifier group: a 40-character record key plus the 20-character group code and
    /// description that the numbered step fields of AcPOSMenuCategoryItemAs and
    /// AcPOSModifierItemFlow also carry.
    /// </summary>
    public class AcPOSModifierGroupCompany
    {
        [ApiMember(Description = "POS Modifier Group Record ID", DataType = "NVARCHAR(40)")]
        [PrimaryKey]
        public string AcPOSModifierGroupCompanyID { get; set; }

        [ApiMember(Description = "POS Modifier Group ID", DataType = "NVARCHAR(20)")]
        public string AcPOSModifierGroupID { get; set; }

        [ApiMember(Description = "POS Modifier Group Description", DataType = "NVARCHAR(100)")]
        public string AcPOSModifierGroupDesc { get; set; }
    }

    /// <summary>
    /// One selectable choice inside a modifier group, and the element type of all ten lists on
    /// AcPOSMenuCategoryItemAs; it repeats AcPOSModifierGroupID and AcPOSModifierGroupDesc, so an
    /// entry still names its group when taken out of its list.
    /// </summary>
    public class AcPOSModifierGroupCompanyItem
    {
        [ApiMember(Description = "POS Modifier Group Item Record ID", DataType = "NVARCHAR(40)")]
        [PrimaryKey]
        public string AcPOSModifierGroupCompanyItemID { get; set; }

        [ApiMember(Description = "POS Modifier Group ID", DataType = "NVARCHAR(20)")]
        public string AcPOSModifierGroupID { get; set; }

        [ApiMember(Description = "Stock Barcode", DataType = "NVARCHAR(20)")]
        public string StockBarcode { get; set; }

        /// <summary>
        /// Y/N text saying whether the modifier is a stock item; the stock fields below are there
        /// for that case, while ModifierItemDesc and ModifierItemPrice describe the modifier
        /// itself.
        /// </summary>
        [ApiMember(Description = "Modifier Item is Stock? Y/N", DataType = "NVARCHAR(1)")]
        public string ModifierItemIsStock { get; set; }

        [ApiMember(Description = "Modifier Item Description", DataType = "NVARCHAR(100)")]
        public string ModifierItemDesc { get; set; }

        /// <summary>
        /// Decimal for NUMERIC(18,2), so an added charge such as 1.50 stays exact; being a value
        /// type, an unset price reads as 0 rather than null.
        /// </summary>
        [ApiMember(Description = "Modifier Item Price", DataType = "NUMERIC(18,2)")]
        public decimal ModifierItemPrice { get; set; }

        [ApiMember(Description = "POS Modifier Group Description", DataType = "NVARCHAR(100)")]
        public string AcPOSModifierGroupDesc { get; set; }

        [ApiMember(Description = "Stock ID.", DataType = "NVARCHAR(20)")]
        public string AcStockID { get; set; }

        [ApiMember(Description = "Stock UOM ID.", DataType = "NVARCHAR(20)")]
        public string AcStockUOMID { get; set; }

        [ApiMember(Description = "Stock Desription 1.", DataType = "NVARCHAR(100)")]
        public string StockDescription1 { get; set; }

        [ApiMember(Description = "Stock Desription 2.", DataType = "NVARCHAR(100)")]
        public string StockDescription2 { get; set; }

        [ApiMember(Description = "Stock Display Image in Base64 Encoding.", DataType = "VARCHAR(MAX)")]
        public string ImageDisplayBase64 { get; set; }

        /// <summary>
        /// DateTime is a value type, so an item built without setting this reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        [ApiMember(Description = "Edit Date Item", DataType = "DATETIME")]
        public DateTime EditDate { get; set; }
    }

    /// <summary>
    /// Lists, per company and stock item, up to ten modifier groups with their quantities; unlike
    /// AcPOSMenuCategoryItemAs it has no item lists, page position, price or image, so it names the
    /// groups without their items.
    /// </summary>
    public class AcPOSModifierItemFlow
    {
        [ApiMember(Description = "POS Modifier Item Flow Record ID", DataType = "NVARCHAR(40)")]
        [PrimaryKey]
        public string AcPOSModifierItemFlowID { get; set; }

        [ApiMember(Description = "Company ID", DataType = "NVARCHAR(20)")]
        public string AcCompanyID { get; set; }

        [ApiMember(Description = "Stock Barcode", DataType = "NVARCHAR(20)")]
        public string StockBarcode { get; set; }

        [ApiMember(Description = "Stock ID.", DataType = "NVARCHAR(20)")]
        public string AcStockID { get; set; }

        [ApiMember(Description = "Stock UOM ID.", DataType = "NVARCHAR(20)")]
        public string AcStockUOMID { get; set; }

        [ApiMember(Description = "Stock Desription 1.", DataType = "NVARCHAR(100)")]
        public string StockDescription1 { get; set; }

        [ApiMember(Description = "Stock Desription 2.", DataType = "NVARCHAR(100)")]
        public string StockDescription2 { get; set; }

        [ApiMember(Description = "POS Modifier Group ID - 01", DataType = "NVARCHAR(20)")]
        public string AcPOSModifierGroupID01 { get; set; }

        [ApiMember(Description = "POS Modifier Group Description - 01", DataType = "NVARCHAR(100)")]
        public string AcPOSModifierGroupDesc01 { get; set; }

        /// <summary>
        /// Quantity as text, as on AcPOSMenuCategoryItemAs; its description here leaves out the 0
        /// versus greater-than-0 meaning given there.
        /// </summary>
        [ApiMember(Description = "Quantity of POS Modifier Group ID - 01", DataType = "INT")]
        public string ModifierGroupQty01 { get; set; }

        [ApiMember(Description = "POS Modifier Group ID - 02", DataType = "NVARCHAR(20)")]
        public string AcPOSModifierGroupID02 { get; set; }

        [ApiMember(Description = "POS Modifier Group Description - 02", DataType = "NVARCHAR(100)")]
        public string AcPOSModifierGroupDesc02 { get; set; }

        [ApiMember(Description = "Quantity of POS Modifier Group ID - 02", DataType = "INT")]
        public string ModifierGroupQty02 { get; set; }

        [ApiMember(Description = "POS Modifier Group ID - 03", DataType = "NVARCHAR(20)")]
        public string AcPOSModifierGroupID03 { get; set; }

        [ApiMember(Description = "POS Modifier Group Description - 03", DataType = "NVARCHAR(100)")]
        public string AcPOSModifierGroupDesc03 { get; set; }

        [ApiMember(Description = "Quantity of POS Modifier Group ID - 03", DataType = "INT")]
        public string ModifierGroupQty03 { get; set; }

        [ApiMember(Description = "POS Modifier Group ID - 04", DataType = "NVARCHAR(20)")]
        public string AcPOSModifierGroupID04 { get; set; }

        [ApiMember(Description = "POS Modifier Group Description - 04", DataType = "NVARCHAR(100)")]
        public string AcPOSModifierGroupDesc04 { get; set; }

        [ApiMember(Description = "Quantity of POS Modifier Group ID - 04", DataType = "INT")]
        public string ModifierGroupQty04 { get; set; }

        [ApiMember(Description = "POS Modifier Group ID - 05", DataType = "NVARCHAR(20)")]
        public string AcPOSModifierGroupID05 { get; set; }

        [ApiMember(Description = "POS Modifier Group Description - 05", DataType = "NVARCHAR(100)")]
        public string AcPOSModifierGroupDesc05 { get; set; }

        [ApiMember(Description = "Quantity of POS Modifier Group ID - 05", DataType = "INT")]
        public string ModifierGroupQty05 { get; set; }

        [ApiMember(Description = "POS Modifier Group ID - 06", DataType = "NVARCHAR(20)")]
        public string AcPOSModifierGroupID06 { get; set; }

        [ApiMember(Description = "POS Modifier Group Description - 06", DataType = "NVARCHAR(100)")]
        public string AcPOSModifierGroupDesc06 { get; set; }

        [ApiMember(Description = "Quantity of POS Modifier Group ID - 06", DataType = "INT")]
        public string ModifierGroupQty06 { get; set; }

        [ApiMember(Description = "POS Modifier Group ID - 07", DataType = "NVARCHAR(20)")]
        public string AcPOSModifierGroupID07 { get; set; }

        [ApiMember(Description = "POS Modifier Group Description - 07", DataType = "NVARCHAR(100)")]
        public string AcPOSModifierGroupDesc07 { get; set; }

        [ApiMember(Description = "Quantity of POS Modifier Group ID - 07", DataType = "INT")]
        public string ModifierGroupQty07 { get; set; }

        [ApiMember(Description = "POS Modifier Group ID - 08", DataType = "NVARCHAR(20)")]
        public string AcPOSModifierGroupID08 { get; set; }

        [ApiMember(Description = "POS Modifier Group Description - 08", DataType = "NVARCHAR(100)")]
        public string AcPOSModifierGroupDesc08 { get; set; }

        [ApiMember(Description = "Quantity of POS Modifier Group ID - 08", DataType = "INT")]
        public string ModifierGroupQty08 { get; set; }

        [ApiMember(Description = "POS Modifier Group ID - 09", DataType = "NVARCHAR(20)")]
        public string AcPOSModifierGroupID09 { get; set; }

        [ApiMember(Description = "POS Modifier Group Description - 09", DataType = "NVARCHAR(100)")]
        public string AcPOSModifierGroupDesc09 { get; set; }

        [ApiMember(Description = "Quantity of POS Modifier Group ID - 09", DataType = "INT")]
        public string ModifierGroupQty09 { get; set; }

        [ApiMember(Description = "POS Modifier Group ID - 10", DataType = "NVARCHAR(20)")]
        public string AcPOSModifierGroupID10 { get; set; }

        [ApiMember(Description = "POS Modifier Group Description - 10", DataType = "NVARCHAR(100)")]
        public string AcPOSModifierGroupDesc10 { get; set; }

        [ApiMember(Description = "Quantity of POS Modifier Group ID - 10", DataType = "INT")]
        public string ModifierGroupQty10 { get; set; }
    }

}
