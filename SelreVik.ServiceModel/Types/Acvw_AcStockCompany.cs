/*
 * A flat data object describing one stock item at company level: its identifiers, descriptions,
 * prices, quantities, classification codes with their descriptions, ledger account numbers,
 * dimensions and tax codes. Every member is a plain auto-property with no logic, so values arrive
 * only from whatever code fills and serializes the object. Each property carries ApiMember
 * metadata whose DataType and Description strings document the field in the service's API
 * description; those strings neither change the C# type nor validate the value. Decimal and
 * DateTime members are non-nullable and default to 0 and DateTime.MinValue when left unset, so a
 * missing value cannot be told apart from a real zero.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// The class itself has no DataContract attribute, so the DataMember marks do not narrow which
    /// public properties are serialized; members without DataMember, such as StockNotes and
    /// StockCost, are still included.
    /// </summary>
    public class Acvw_AcStockCompany
    {
		/// <summary>
		/// Length limits given in DataType, such as NVARCHAR(40), are stated only as metadata;
		/// nothing in this type truncates or rejects a longer string.
		/// </summary>
		[ApiMember(DataType = "NVARCHAR(40)", Description = "Stock ID")]
    	[DataMember]
        public string AcStockID { get; set; }

		[ApiMember(DataType = "NVARCHAR(20)", Description = "UOM ID")]
    	[DataMember]
        public string AcStockUOMID { get; set; }

		[ApiMember(DataType = "NVARCHAR(100)", Description = "Stock Description 1")]
    	[DataMember]
        public string StockDescription1 { get; set; }

		[ApiMember(DataType = "NVARCHAR(100)", Description = "Stock Description 2")]
    	[DataMember]
        public string StockDescription2 { get; set; }

		/// <summary>
		/// The decimal property type, not the DataType text, decides how this quantity is
		/// serialized, so a converted balance such as 2.5 keeps its fraction.
		/// </summary>
		[ApiMember(DataType = "NVARCHAR(100)", Description = "Stock Balance Quantity (Company Level, Converted Multi-Uom if Applicable)")]
    	[DataMember]
        public decimal StockBalanceQuantity { get; set; }

		[ApiMember(DataType = "NVARCHAR(40)", Description = "Stock Barcode")]
    	[DataMember]
        public string StockBarcode { get; set; }

		[ApiMember(DataType = "NVARCHAR(20)", Description = "Article Number")]
    	[DataMember]
        public string StockArticleNo { get; set; }

		/// <summary>
		/// The five price levels are independent fields; NUMERIC(18,4) allows four decimal places,
		/// so a price such as 12.34567 exceeds that scale by one digit.
		/// </summary>
		[ApiMember(DataType = "NUMERIC(18,4)", Description = "Price 1")]
    	[DataMember]
        public decimal StockPrice1 { get; set; }

		[ApiMember(DataType = "NUMERIC(18,4)", Description = "Price 2")]
    	[DataMember]
        public decimal StockPrice2 { get; set; }

		[ApiMember(DataType = "NUMERIC(18,4)", Description = "Price 3")]
    	[DataMember]
        public decimal StockPrice3 { get; set; }

		[ApiMember(DataType = "NUMERIC(18,4)", Description = "Price 4")]
    	[DataMember]
        public decimal StockPrice4 { get; set; }

		[ApiMember(DataType = "NUMERIC(18,4)", Description = "Price 5")]
    	[DataMember]
        public decimal StockPrice5 { get; set; }

		[ApiMember(DataType = "NUMERIC(18,4)", Description = "Quantity Minimum Level")]
    	[DataMember]
        public decimal QuantityMinimumLevel { get; set; }

		/// <summary>
		/// Each classification ID from here to AcStockUDGroup3ID has a matching Desc property
		/// further down, so a reader gets both the code and its display text without a further
		/// lookup.
		/// </summary>
		[ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Brand ID")]
    	[DataMember]
        public string AcStockBrandID { get; set; }

		[ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Group ID")]
    	[DataMember]
        public string AcStockGroupID { get; set; }

		[ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Category ID")]
    	[DataMember]
        public string AcStockCategoryID { get; set; }

		[ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Color ID")]
    	[DataMember]
        public string AcStockColorID { get; set; }

		[ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Size ID")]
    	[DataMember]
        public string AcStockSizeID { get; set; }

		[ApiMember(DataType = "NVARCHAR(20)", Description = "Stock User Define Group 1 ID")]
    	[DataMember]
        public string AcStockUDGroup1ID { get; set; }

		[ApiMember(DataType = "NVARCHAR(20)", Description = "Stock User Define Group 2 ID")]
    	[DataMember]
        public string AcStockUDGroup2ID { get; set; }

		[ApiMember(DataType = "NVARCHAR(20)", Description = "Stock User Define Group 3 ID")]
    	[DataMember]
        public string AcStockUDGroup3ID { get; set; }

		[ApiMember(DataType = "NVARCHAR(100)", Description = "Stock Brand Description")]
    	[DataMember]
        public string AcStockBrandDesc { get; set; }

		[ApiMember(DataType = "NVARCHAR(100)", Description = "Stock Group Description")]
    	[DataMember]
        public string AcStockGroupDesc { get; set; }

		[ApiMember(DataType = "NVARCHAR(100)", Description = "Stock Category Description")]
    	[DataMember]
        public string AcStockCategoryDesc { get; set; }

		[ApiMember(DataType = "NVARCHAR(100)", Description = "Stock Color Description")]
    	[DataMember]
        public string AcStockColorDesc { get; set; }

		[ApiMember(DataType = "NVARCHAR(100)", Description = "Stock Size Description")]
    	[DataMember]
        public string AcStockSizeDesc { get; set; }

		[ApiMember(DataType = "NVARCHAR(100)", Description = "Stock User Define Group 1 Description")]
    	[DataMember]
        public string AcStockUDGroup1Desc { get; set; }

		[ApiMember(DataType = "NVARCHAR(100)", Description = "Stock User Define Group 2 Description")]
    	[DataMember]
        public string AcStockUDGroup2Desc { get; set; }

		[ApiMember(DataType = "NVARCHAR(100)", Description = "Stock User Define Group 3 Description")]
    	[DataMember]
        public string AcStockUDGroup3Desc { get; set; }

		[ApiMember(DataType = "DATETIME", Description = "Record Edit DateTime")]
    	[DataMember]
        public DateTime EditDate { get; set; }

		/// <summary>
		/// Six ledger account numbers: a sales side and a purchase side, each with a main, a
		/// discount and a return account.
		/// </summary>
		[ApiMember(DataType = "NVARCHAR(20)", Description = "Account Number (Sales)")]
    	[DataMember]
        public string AccountNoSales { get; set; }

		[ApiMember(DataType = "NVARCHAR(20)", Description = "Account Number (Sales Discount)")]
    	[DataMember]
        public string AccountNoSalesDiscount { get; set; }

		[ApiMember(DataType = "NVARCHAR(20)", Description = "Account Number (Sales Return)")]
    	[DataMember]
        public string AccountNoSalesReturn { get; set; }

		[ApiMember(DataType = "NVARCHAR(20)", Description = "Account Number (Purchase)")]
    	[DataMember]
        public string AccountNoPurchase { get; set; }

		[ApiMember(DataType = "NVARCHAR(20)", Description = "Account Number (Purchase Discount)")]
    	[DataMember]
        public string AccountNoPurchaseDiscount { get; set; }

		[ApiMember(DataType = "NVARCHAR(20)", Description = "Account Number (Purchase Return)")]
    	[DataMember]
        public string AccountNoPurchaseReturn { get; set; }

		/// <summary>
		/// According to its description, this is 0.00 when no location is supplied, which looks the
		/// same as a genuine zero POS price; a caller must know whether a location was sent to read
		/// it correctly.
		/// </summary>
		[ApiMember(DataType = "NUMERIC(18,4)", Description = "POS Price (Value will presented if AcLocationID in parameter provided). Else 0.00")]
    	[DataMember]
        public decimal StockPosPrice { get; set; }

		/// <summary>
		/// Height, width and length share the single unit in AcStockUOMIDDimension, while
		/// StockWeight has its own unit in AcStockUOMIDWeight; these fields use six decimal places
		/// rather than the four used by prices.
		/// </summary>
		[ApiMember(DataType = "NUMERIC(18,6)", Description = "Dimension - Height")]
    	[DataMember]
        public decimal StockDimensionHeight { get; set; }

		[ApiMember(DataType = "NUMERIC(18,6)", Description = "Dimension - Width")]
    	[DataMember]
        public decimal StockDimensionWidth { get; set; }

		[ApiMember(DataType = "NUMERIC(18,6)", Description = "Dimension - Length")]
    	[DataMember]
        public decimal StockDimensionLength { get; set; }

		[ApiMember(DataType = "NVARCHAR(20)", Description = "Dimension - UOM ID")]
    	[DataMember]
        public string AcStockUOMIDDimension { get; set; }

		[ApiMember(DataType = "NUMERIC(18,6)", Description = "Stock Weight")]
    	[DataMember]
        public decimal StockWeight { get; set; }

		[ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Weight - UOM ID")]
    	[DataMember]
        public string AcStockUOMIDWeight { get; set; }

		[ApiMember(DataType = "NVARCHAR(20)", Description = "Weighing Type - UOM ID")]
    	[DataMember]
        public string AcStockUOMIDWeighingType { get; set; }

		/// <summary>
		/// Held as free text; STOCK, SERVICE and NON-STOCK are listed only in the description, and
		/// nothing in this type restricts the value to them.
		/// </summary>
		[ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Type ID. STOCK; SERVICE; NON-STOCK")]
    	[DataMember]
        public string AcStockTypeID { get; set; }

		[ApiMember(DataType = "NVARCHAR(100)", Description = "Stock ISBN")]
    	[DataMember]
        public string StockISBN { get; set; }

		/// <summary>
		/// This flag is a one-character string rather than a bool, so it can also be null or any
		/// other letter; the later flags follow the same Y/N convention.
		/// </summary>
		[ApiMember(DataType = "NVARCHAR(1)", Description = "Is Active? Y: Active; N: Inactive")]
    	[DataMember]
        public string StockIsActive { get; set; }

		[ApiMember(DataType = "NVARCHAR(100)", Description = "Stock Extra Remark 1")]
    	[DataMember]
        public string StockExtraRemark1 { get; set; }

		[ApiMember(DataType = "NVARCHAR(100)", Description = "Stock Extra Remark 2")]
    	[DataMember]
        public string StockExtraRemark2 { get; set; }

		[ApiMember(DataType = "NVARCHAR(100)", Description = "Stock Extra Remark 3")]
    	[DataMember]
        public string StockExtraRemark3 { get; set; }

		[ApiMember(DataType = "NVARCHAR(100)", Description = "Stock Extra Remark 4")]
    	[DataMember]
        public string StockExtraRemark4 { get; set; }

		/// <summary>
		/// Base64 text is a third larger than the raw bytes, so a 30,000-byte image becomes a
		/// 40,000-character string carried inside the serialized record whenever it is set.
		/// </summary>
		[ApiMember(DataType = "VARCHAR(MAX)", Description = "Stock Display Image in Base64 Encoding.")]
        public string ImageDisplayBase64 { get; set; }

		/// <summary>
		/// IsStockNotesAddToSales applies to StockNotes, and IsStockNotesAddToPurchase applies to
		/// StockNotesPurchase, so each flag should be read together with its notes.
		/// </summary>
		[ApiMember(DataType = "NVARCHAR(1)", Description = "Is Stock Note add to sales? (Y/N)")]
        public string IsStockNotesAddToSales { get; set; }

		[ApiMember(DataType = "NVARCHAR(MAX)", Description = "Stock Notes. Also known as Sales Notes in Galsaro Stock Maintenance.")]
        public string StockNotes { get; set; }

		[ApiMember(DataType = "NVARCHAR(1)", Description = "Is Stock Note Purchase add to purchase? (Y/N)")]
        public string IsStockNotesAddToPurchase { get; set; }

		[ApiMember(DataType = "NVARCHAR(MAX)", Description = "Stock Notes purchases.")]
        public string StockNotesPurchase { get; set; }

		[ApiMember(DataType = "NUMERIC(18,4)", Description = "Stock Cost.")]
        public decimal StockCost { get; set; }

		[ApiMember(DataType = "NVARCHAR(1)", Description = "Is Serial Number Stock (Y/N)")]
        public string StockIsSerialNumber { get; set; }

		/// <summary>
		/// IsRequired only marks the field as required in the API metadata; ApiMember performs no
		/// check, so a null value still passes through this object.
		/// </summary>
		[ApiMember(DataType = "NVARCHAR(40)", IsRequired = true, Description = "E-Invoice Item Classification ID")]
    	[DataMember]
        public string AcEInvoiceItemClassificationID { get; set; }

		[ApiMember(DataType = "NVARCHAR(40)", IsRequired = true, Description = "E-Invoice Item Tax Type ID")]
    	[DataMember]
        public string AcEInvoiceItemTaxTypeID { get; set; }

		/// <summary>
		/// SST and GST tax codes are kept side by side, each with a supply code and a purchase
		/// code, which makes four tax-code fields in all.
		/// </summary>
		[ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Tax Code (SST) (Supply)")]
    	[DataMember]
        public string AcTaxIDSupplySST { get; set; }

		[ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Tax Code (SST) (Purchase)")]
    	[DataMember]
        public string AcTaxIDPurchaseSST { get; set; }

		[ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Tax Code (GST) (Supply)")]
    	[DataMember]
        public string AcTaxIDSupply { get; set; }

		[ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Tax Code (GST) (Purchase)")]
    	[DataMember]
        public string AcTaxIDPurchase { get; set; }
    }
}
