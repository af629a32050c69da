/*
 * Defines the shape of customer purchase history rows, and an object that carries a customer ID, a
 * date and a list of those rows. CustomerPurchaseHistory holds one document line per instance: the
 * document header fields, pricing, remarks, and stock classification IDs alongside their
 * descriptions. pfapi70010CustomerPurchaseHistory is mapped through ServiceStack's Alias and
 * Schema attributes to a dbo object of the same name, and nests the rows as a list.
 */
using System;
using System.Collections.Generic;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// One instance per document line, so the document type, number and date repeat on every line
    /// of a document, while ItemNo and ItemDisplaySeq place the line within it. Every value is a
    /// plain settable property, so nothing here derives or checks the totals; whatever fills the
    /// row must supply amounts that agree with each other.
    /// </summary>
    public class CustomerPurchaseHistory
    {
        [ApiMember(Description = "Document Type: CASH SALES, INVOICE, CREDIT NOTE, DEBIT NOTE")]
        public string DocumentType { get; set; }
        [ApiMember(Description = "Document Number")]
        public string DocumentNo { get; set; }
        [ApiMember(Description = "Document Date")]
        public DateTime DocumentDate { get; set; }
        [ApiMember(Description = "Location ID")]
        public string AcLocationID { get; set; }
        [ApiMember(Description = "Customer ID")]
        [Alias("AcCustomerID")]
        public string AcCustomerID { get; set; }
        [ApiMember(Description = "Salesman ID")]
        public string AcSalesmanID { get; set; }
        [ApiMember(Description = "Document Item Number")]
        public int ItemNo { get; set; }
        [ApiMember(Description = "Document Line Display Sequence")]
        public decimal ItemDisplaySeq { get; set; }
        [ApiMember(Description = "System Company ID")]
        public string AcCompanyID { get; set; }
        [ApiMember(Description = "Stock ID")]
        public string AcStockID { get; set; }
        [ApiMember(Description = "Stock UOM ID")]
        public string AcStockUOMID { get; set; }
        [ApiMember(Description = "Unit Price")]
        public decimal ItemUnitPrice { get; set; }
        [ApiMember(Description = "Quantity")]
        public decimal ItemQuantity { get; set; }
        [ApiMember(Description = "Gross Total. Unit Price * Quantity")]
        public decimal ItemGrossTotal { get; set; }
        [ApiMember(Description = "Discount Given")]
        public string ItemDiscountType { get; set; }
        [ApiMember(Description = "Document Amount")]
        public decimal ItemDiscountAmount { get; set; }
        [ApiMember(Description = "Item Total Price. Gross Total - Discount")]
        public decimal ItemTotalPrice { get; set; }
        /// <summary>
        /// Goes with the three Local amounts below, which have no ApiMember attribute and so carry
        /// no description in the API metadata.
        /// </summary>
        [ApiMember(Description = "Currency Rate")]
        public decimal ItemCurrencyRate { get; set; }
        public decimal ItemLocalGrossTotal { get; set; }
        public decimal ItemLocalDiscountAmount { get; set; }
        public decimal ItemLocalTotalPrice { get; set; }
        [ApiMember(Description = "Item Remark 1")]
        public string ItemRemark1 { get; set; }
        [ApiMember(Description = "Item Remark 2")]
        public string ItemRemark2 { get; set; }
        [ApiMember(Description = "Item Remark 3")]
        public string ItemRemark3 { get; set; }
        [ApiMember(Description = "Barcode")]
        public string ItemStockBarcode { get; set; }
        [ApiMember(Description = "Stock Description 1")]
        public string StockDescription1 { get; set; }
        [ApiMember(Description = "Stock Description 2")]
        public string StockDescription2 { get; set; }
        [ApiMember(Description = "Stock Article Number")]
        public string StockArticleNo { get; set; }
        /// <summary>
        /// Each classification ID from here on has a matching Desc property further down, so a row
        /// carries both the code and its text.
        /// </summary>
        [ApiMember(Description = "Stock Brand ID")]
        public string AcStockBrandID { get; set; }
        [ApiMember(Description = "Stock Category ID")]
        public string AcStockCategoryID { get; set; }
        [ApiMember(Description = "Stock Group ID")]
        public string AcStockGroupID { get; set; }
        [ApiMember(Description = "Stock Color ID")]
        public string AcStockColorID { get; set; }
        [ApiMember(Description = "Stock Size ID")]
        public string AcStockSizeID { get; set; }
        [ApiMember(Description = "Stock User Define Group 1 ID")]
        public string AcStockUDGroup1ID { get; set; }
        [ApiMember(Description = "Stock User Define Group 2 ID")]
        public string AcStockUDGroup2ID { get; set; }
        [ApiMember(Description = "Stock User Define Group 3 ID")]
        public string AcStockUDGroup3ID { get; set; }
        [ApiMember(Description = "Stock Brand Description")]
        public string AcStockBrandDesc { get; set; }
        [ApiMember(Description = "Stock Category Description")]
        public string AcStockCategoryDesc { get; set; }
        [ApiMember(Description = "Stock Group Description")]
        public string AcStockGroupDesc { get; set; }
        [ApiMember(Description = "Stock Color Description")]
        public string AcStockColorDesc { get; set; }
        [ApiMember(Description = "Stock Size Description")]
        public string AcStockSizeDesc { get; set; }
        [ApiMember(Description = "Stock User Define Group 1 Description")]
        public string AcStockUDGroup1Desc { get; set; }
        [ApiMember(Description = "Stock User Define Group 2 Description")]
        public string AcStockUDGroup2Desc { get; set; }
        [ApiMember(Description = "Stock User Define Group 3 Description")]
        public string AcStockUDGroup3Desc { get; set; }
        [ApiMember(Description = "Location Description")]
        public string AcLocationDesc { get; set; }
        [ApiMember(Description = "Salesman Name")]
        public string AcSalesmanName { get; set; }
    }

    /// <summary>
    /// The Alias and Schema attributes bind this class to the dbo schema for ServiceStack's data
    /// mapping; the alias repeats the class name.
    /// </summary>
    [Alias("pfapi70010CustomerPurchaseHistory")]
    [Schema("dbo")]
    public class pfapi70010CustomerPurchaseHistory
    {
        public string AcCustomerID { get; set; }
        public DateTime FromDate { get; set; }
        /// <summary>
        /// No constructor sets this list, so it stays null until assigned.
        /// </summary>
        public List<CustomerPurchaseHistory> CustomerPurchaseHistory { get; set; }
    }
}
