/*
 * Holds the same AcCusInvoiceM invoice header row for the SGP GST case. It drops the currency and
 * e-invoice fields of the currency variant and adds a GST flag and item totals split with and
 * without GST. Like that variant, it is a ServiceStack data type with only auto-properties, mapped
 * by OrmLite and documented through ApiMember, and it has no logic of its own.
 */
namespace SelreVik.ServiceModel.Types.CustomerInvoice {
    using ServiceStack;
    using ServiceStack.DataAnnotations;
    using System;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using SelreVik.ServiceModel.Types;

    /// <summary>
    /// This class is aliased to the same table as AcCusInvoiceMSimple_Currency, so a row written
    /// through one class can be read through the other. Columns this class lacks are neither read
    /// nor written through it.
    /// </summary>
    [Alias("AcCusInvoiceM")]
    public class AcCusInvoiceMSimple_GST_SGP
    {
        /// <summary>
        /// This is the same invoice-number key as in the currency variant, so both classes find a
        /// row by this value.
        /// </summary>
        [ApiMember(Description = "Invoice Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [PrimaryKey] [DataMember] public string AcCusInvoiceMID { get; set; }

        [ApiMember(Description = "Customer ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember] public string AcCustomerID { get; set; }

        [ApiMember(Description = "Salesman ID. Default to customer's salesman if not specified", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember] public string AcSalesmanID { get; set; }

        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember] public string AcLocationID { get; set; }

        [ApiMember(Description = "Invoice Date", DataType = "DATE", IsRequired = true)]
        [DataMember] public DateTime DocumentDate { get; set; }

        /// <summary>
        /// The header amounts match the currency variant field for field. They start at 0, and the
        /// class neither rounds them nor checks them against each other.
        /// </summary>
        [ApiMember(Description = "Net Amount. Before Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember] public decimal DocumentNetAmount { get; set; }

        [ApiMember(Description = "Round Cent Adjustment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember] public decimal DocumentCentBalance { get; set; }

        [ApiMember(Description = "Final Amount. After Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember] public decimal DocumentFinalAmount { get; set; }

        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string RefDocumentNo { get; set; }

        [ApiMember(Description = "Document Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string DocumentRemark { get; set; }

        [ApiMember(Description = "Extra Remark 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ExtraRemark1 { get; set; }

        [ApiMember(Description = "Extra Remark 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ExtraRemark2 { get; set; }

        [ApiMember(Description = "Extra Remark 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ExtraRemark3 { get; set; }

        [ApiMember(Description = "Extra Remark 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ExtraRemark4 { get; set; }

        [ApiMember(Description = "Your Reference", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember] public string DocumentYourReference { get; set; }

        // Ship To Section

        [ApiMember(Description = "Ship To: Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ShipToRemark { get; set; }

        [ApiMember(Description = "Ship To: Ship Via", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember] public string ShipToShipVia { get; set; }

        /// <summary>
        /// As in the currency variant, only Address 1 is documented as NVARCHAR(MAX), and no length
        /// is enforced in the object.
        /// </summary>
        [ApiMember(Description = "Ship To: Address 1", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember] public string ShipToAddress1 { get; set; }

        [ApiMember(Description = "Ship To: Address 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ShipToAddress2 { get; set; }

        [ApiMember(Description = "Ship To: Address 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ShipToAddress3 { get; set; }

        [ApiMember(Description = "Ship To: Address 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ShipToAddress4 { get; set; }

        [ApiMember(Description = "Ship To: Phone 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ShipToPhone1 { get; set; }

        [ApiMember(Description = "Ship To: Phone 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ShipToPhone2 { get; set; }

        [ApiMember(Description = "Ship To: Fax", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ShipToFax { get; set; }

        [ApiMember(Description = "Ship To: Contact 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ShipToContact1 { get; set; }

        [ApiMember(Description = "Ship To: Contact 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ShipToContact2 { get; set; }

        [ApiMember(Description = "Ship To: Attention", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember] public string ShipToAttention { get; set; }

        // GST Section

        [ApiMember(Description = "Is Enable GST (Y/N). SGP GST Indicator", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember] public string IsEnableGST { get; set; }

        /// <summary>
        /// The IsEnableGST flag above is a one-character Y/N string, so any other value is kept as
        /// it is. The class never recomputes the GST amount or the totals below from that flag or
        /// from each other, even though they are described as system calculated.
        /// </summary>
        [ApiMember(Description = "Total GST Amount (System Calculated based on Items Given)", DataType = "NUMERIC(18,6)", IsRequired = false)]
        [DataMember] public decimal DocumentItemGSTAmount { get; set; }

        /// <summary>
        /// DocumentItemGrossTotal and DocumentItemGrossTotalWithoutGST have the same description
        /// but are separate columns, so a writer that fills only one leaves the other at 0.
        /// </summary>
        [ApiMember(Description = "Gross Total Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        [DataMember] public decimal DocumentItemGrossTotal { get; set; }

        [ApiMember(Description = "Discount Total Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        [DataMember] public decimal DocumentItemDiscountTotal { get; set; }

        /// <summary>
        /// DocumentItemTotalPrice and DocumentItemTotalPriceWithoutGST also share a description
        /// while staying two independent values.
        /// </summary>
        [ApiMember(Description = "Total Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        [DataMember] public decimal DocumentItemTotalPrice { get; set; }

        /// <summary>
        /// The with-GST gross total and the GST amount are documented at six decimal places while
        /// the other totals use two. The decimal properties can hold either, and nothing here
        /// rounds them.
        /// </summary>
        [ApiMember(Description = "Gross Total With GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,6)", IsRequired = false)]
        [DataMember] public decimal DocumentItemGrossTotalWithGST { get; set; }

        /// <summary>
        /// The discount comes in three forms: plain total, with GST and without GST. Each is its
        /// own column with no link between them in code.
        /// </summary>
        [ApiMember(Description = "Discount With GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        [DataMember] public decimal DocumentItemDiscountAmountWithGST { get; set; }

        [ApiMember(Description = "Total With GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        [DataMember] public decimal DocumentItemTotalPriceWithGST { get; set; }

        /// <summary>
        /// The without-GST figures that end the class repeat the documented precision of their
        /// with-GST counterparts: six places for the gross total and two for the discount and
        /// total.
        /// </summary>
        [ApiMember(Description = "Gross Total Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,6)", IsRequired = false)]
        [DataMember] public decimal DocumentItemGrossTotalWithoutGST { get; set; }

        [ApiMember(Description = "Discount Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        [DataMember] public decimal DocumentItemDiscountAmountWithoutGST { get; set; }

        [ApiMember(Description = "Total Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        [DataMember] public decimal DocumentItemTotalPriceWithoutGST { get; set; }
    }
}
