/*
 * Describes one line of a supplier refund note as a plain data class stored in the
 * AcSupRefundNoteD table. Each line carries its item amounts in two sets, the note's own currency
 * and local currency, and the local set is split further into tax-inclusive and tax-exclusive
 * totals. The class computes nothing: callers must fill every amount consistently before saving or
 * sending it.
 */
namespace SelreVik.ServiceModel.Types.SupplierRefundNote
{
    using ServiceStack;
    using ServiceStack.DataAnnotations;
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;

    /// <summary>
    /// OrmLite reads and writes this class against the AcSupRefundNoteD table because of this
    /// alias, not a table named after the class.
    /// </summary>
    [Alias("AcSupRefundNoteD")]
    public class AcSupRefundNoteDSimple_Currency
    {
        /// <summary>
        /// OrmLite uses this key to target updates and deletes, so each line needs its own value
        /// before it is saved.
        /// </summary>
        [ApiMember(Description = "Record ID. Recommend use GUID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public string AcSupRefundNoteDID { get; set; }

        /// <summary>
        /// Holds the refund note number that ties this line to its note, and ItemNo orders lines
        /// within that note. Nothing here checks that the pair is unique.
        /// </summary>
        [ApiMember(Description = "Refund Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcSupRefundNoteMID { get; set; }

        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }

        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        [ApiMember(Description = "Item Unit Price", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }

        [ApiMember(Description = "Item Quantity", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// The class does not enforce this product. For example, 12.5 x 4 gives 50.00. With four
        /// decimal places on both factors, the product can carry more places than this two-place
        /// column holds, for example 1.2345 x 3 = 3.7035.
        /// </summary>
        [ApiMember(Description = "Item Gross Total. [Item Unit Price] x [Item Quantity]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemGrossTotal { get; set; }

        [ApiMember(Description = "Item Discount Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemDiscountAmount { get; set; }

        /// <summary>
        /// Continuing the example, a discount of 5.00 gives 50.00 - 5.00 = 45.00.
        /// </summary>
        [ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }

        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        /// <summary>
        /// The class has no exchange rate field, so local amounts must arrive already converted.
        /// </summary>
        [ApiMember(Description = "Item Gross Total in Local Currency.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGrossTotal { get; set; }

        [ApiMember(Description = "Item Discount Amount in Local Currency.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalDiscountAmount { get; set; }

        [ApiMember(Description = "Item Total Amount in Local Currency.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalTotalPrice { get; set; }

        /// <summary>
        /// The WithGST and WithoutGST pairs give the same local amount with and without tax.
        /// Callers must keep each pair and the plain local figure in agreement.
        /// </summary>
        [ApiMember(Description = "Item Gross Total with Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Item Gross Total without Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGrossTotalWithoutGST { get; set; }

        [ApiMember(Description = "Item Discount Amount with Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalDiscountAmountWithGST { get; set; }

        [ApiMember(Description = "Item Discount Amount without Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalDiscountAmountWithoutGST { get; set; }

        [ApiMember(Description = "Item Total Amount with Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalTotalPriceWithGST { get; set; }

        [ApiMember(Description = "Item Total Amount without Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// "Read-Only" appears only in the description, and the setter is public like the others.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "E-Invoice Item Classification Code (Read-Only)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceItemClassificationID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "E-Invoice Item Tax Type Code (Read-Only)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceItemTaxTypeID { get; set; }
        /// <summary>
        /// Carries no attributes, so it is mapped by its property name alone.
        /// </summary>
        public string ItemTaxInput { get; set; }
    }
}
