/*
 * Shapes a customer's purchase history for a POS client. Each CustomerPurchaseHistoryPOS is one
 * sold item line with its document, salesman, stock, pricing and tax values, and its Alias
 * attributes give many properties the names the POS side uses.
 * pfapi70011POSGetCustomerPurchaseHistory pairs a customer ID with the list of those lines and is
 * bound by Alias and Schema to a dbo-schema name.
 */
using System;
using System.Collections.Generic;
using ServiceStack.DataAnnotations;
using ServiceStack;
using ServiceStack.Model;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    #region pfapi70011POSGetCustomerPurchaseHistory
    //POS can't process the field with . in field name. Thus, need this class.
    public class CustomerPurchaseHistoryPOS
    {
        [ApiMember(Description = "Document Number")]
        public string DocumentNo { get; set; }

        /// <summary>
        /// Where an Alias is present, OrmLite maps the property to the aliased column. Here a
        /// Counter column fills AcLocationID, and the same applies to the renamed fields below.
        /// </summary>
        [Alias("Counter")]
        [ApiMember(Description = "Location ID")]
        public string AcLocationID { get; set; }

        [ApiMember(Description = "Location Description")]
        public string AcLocationDesc { get; set; }

        [Alias("SalesPerson")]
        [ApiMember(Description = "Salesman ID")]
        public string AcSalesmanID { get; set; }

        [Alias("SalesPersonName")]
        [ApiMember(Description = "Salesman Name")]
        public string AcSalesmanName { get; set; }

        /// <summary>
        /// Salesman fields appear twice: once for the document and once for the individual item.
        /// One document can therefore show a different salesperson per line.
        /// </summary>
        [Alias("ItemSalesPerson")]
        [ApiMember(Description = "Salesman ID (Item Level)")]
        public string AcSalesmanID_Item { get; set; }

        [Alias("ItemSalesPersonName")]
        [ApiMember(Description = "Salesman Name (Item Level)")]
        public string AcSalesmanName_Item { get; set; }

        [ApiMember(Description = "Document Date")]
        public DateTime DocumentDate { get; set; }

        [Alias("StockId")]
        [ApiMember(Description = "Stock ID")]
        public string AcStockID { get; set; }

        [Alias("Uom")]
        [ApiMember(Description = "Stock UOM ID")]
        public string AcStockUOMID { get; set; }

        [Alias("Barcode")]
        [ApiMember(Description = "Barcode")]
        public string ItemStockBarcode { get; set; }

        [Alias("Description")]
        [ApiMember(Description = "Item Remark 1")]
        public string ItemRemark1 { get; set; }

        [ApiMember(Description = "Stock Description 1")]
        public string StockDescription1 { get; set; }

        [ApiMember(Description = "Stock Description 2")]
        public string StockDescription2 { get; set; }

        [Alias("Quantity")]
        [ApiMember(Description = "Quantity")]
        public decimal ItemQuantity { get; set; }

        [Alias("Price")]
        [ApiMember(Description = "Unit Price")]
        public decimal ItemUnitPrice { get; set; }

        /// <summary>
        /// Gross, discount and total are stored values and are not computed here. Per the
        /// descriptions, 3 units at 10.00 give a gross of 30.00, and a 5.00 discount leaves an item
        /// total of 25.00.
        /// </summary>
        [Alias("ItemAmount")]
        [ApiMember(Description = "Gross Total. Unit Price * Quantity")]
        public decimal ItemGrossTotal { get; set; }

        [Alias("Discount")]
        [ApiMember(Description = "Item Discount Amount")]
        public decimal ItemDiscountAmount { get; set; }

        [Alias("ItemTotal")]
        [ApiMember(Description = "Item Total Price. Gross Total - Discount")]
        public decimal ItemTotalPrice { get; set; }

        /// <summary>
        /// The WithGST fields hold tax-inclusive figures next to the tax-exclusive ones above, with
        /// the tax amount kept separately in ItemGSTAmount.
        /// </summary>
        [Alias("PriceWithGST")]
        [ApiMember(Description = "Item Unit Price (with Tax)")]
        public decimal ItemPriceWithGST { get; set; }

        [Alias("DiscountWithGST")]
        [ApiMember(Description = "Discount Amount (with Tax)")]
        public decimal ItemDiscountAmountWithGST { get; set; }

        [Alias("ItemGSTAmount")]
        [ApiMember(Description = "Tax Amount")]
        public decimal ItemGSTAmount { get; set; }

        [ApiMember(Description = "Create By")]
        public string CreateBy { get; set; }

        [ApiMember(Description = "Document Time")]
        public DateTime DocumentTime { get; set; }

        /// <summary>
        /// SourceDBName records which database a line came from, so one history can combine lines
        /// from more than one source.
        /// </summary>
        [ApiMember(Description = "Source DB Name for the transaction")]
        public string SourceDBName { get; set; }

        /// <summary>
        /// The discontinued flag is a Y/N string, and the four fields after it describe who, when,
        /// where and from which database the stock was marked discontinued.
        /// </summary>
        [ApiMember(Description = "Is Stock discontinued? Y/N")]
        public string IsStockDiscontinued { get; set; }

        [ApiMember(Description = "Stock discontinued create by.")]
        public string StockDiscontinuedCreateBy { get; set; }

        [ApiMember(Description = "Stock discontinued create date.")]
        public DateTime StockDiscontinuedCreateDate { get; set; }

        [ApiMember(Description = "Stock discontinued location ID.")]
        public string StockDiscontinuedAcLocationID { get; set; }

        [ApiMember(Description = "Stock discontinued source DB name.")]
        public string StockDiscontinuedSourceDBName { get; set; }
    }

    /// <summary>
    /// Alias and Schema bind this type to dbo.pfapi70011POSGetCustomerPurchaseHistory rather than
    /// to the class name in the default schema.
    /// </summary>
    [Alias("pfapi70011POSGetCustomerPurchaseHistory")]
    [Schema("dbo")]
    public class pfapi70011POSGetCustomerPurchaseHistory
    {
        public string AcCustomerID { get; set; }

        /// <summary>
        /// The list is not created in a constructor, so it stays null until a caller assigns it.
        /// </summary>
        public List<CustomerPurchaseHistoryPOS> CustomerPurchaseHistoryPOS { get; set; }
    }
    #endregion
}
