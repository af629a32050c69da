/*
 * Flat model of one sales order header for the AcCusSalesOrderM table, holding customer, delivery,
 * ship-to, Singapore GST and currency fields in one row with no detail lines. OrmLite reads and
 * writes it by property name against that table, and the ServiceStack metadata describes only the
 * properties that carry ApiMember. The first block holds what a caller sends or reads back through
 * the API. The block with no attributes still maps to table columns but is not documented in the
 * API. No property computes anything here, so every total must be set by the code that fills the
 * object.
 */
using System;
using System.Runtime.Serialization;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.ComponentModel;
using ServiceStack.DataAnnotations;
using ServiceStack.OrmLite;
using ServiceStack;
using ServiceStack.Validation;
using System.Data.SqlClient;
using SelreVik.ServiceModel;
using System.Transactions;
using ServiceStack.ServiceInterface;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Alias points OrmLite at the AcCusSalesOrderM table instead of a table named after the class.
    /// Renaming the class leaves the table unchanged, but renaming a property changes the column it
    /// maps to.
    /// </summary>
    [Alias("AcCusSalesOrderM")]
    public class AcCusSalesOrderMSimple_GST_SGP_Currency
    {   
        /// <summary>
        /// Sales order number and the only primary key, which OrmLite uses to locate the row on
        /// update and delete, so it must be unique per order.
        /// </summary>
        [DataMember]
        [PrimaryKey]
        [ApiMember(Description = "Sales Order Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AcCusSalesOrderMID{get;set;}

        [DataMember]
        [ApiMember(Description = "Customer ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AcCustomerID { get; set; }

        /// <summary>
        /// Any fallback to the customer's salesman happens outside this class, because the class
        /// applies no default and an unset value stays null.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Salesman ID. Default to customer's salesman if not specified", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AcSalesmanID { get; set; }

        [DataMember]
        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AcLocationID { get; set; }

        /// <summary>
        /// DocumentDate and DeliveryDate are non-nullable, so an unset value is DateTime.MinValue
        /// rather than null, unlike ClosedDate further down.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Document Date", DataType = "DATE", IsRequired = true)]
        public DateTime DocumentDate {get;set;}

        [DataMember]
        [ApiMember(Description = "Expected Delivery Date", DataType = "DATE", IsRequired = true)]
        public DateTime DeliveryDate { get; set; }

        /// <summary>
        /// DocumentNetAmount, DocumentCentBalance and DocumentFinalAmount describe one amount
        /// before and after the cent rounding. Nothing here checks that they agree, so the code
        /// that fills the object must set all three together.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Net Amount. Before Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentNetAmount {get;set;}

        [DataMember]        
        [ApiMember(Description = "Round Cent Adjustment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentCentBalance {get;set;}

        [DataMember]
        [ApiMember(Description = "Final Amount. After Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentFinalAmount { get; set; }


        [DataMember]
        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(50)", IsRequired = false)]
        public string RefDocumentNo {get;set;}

        [DataMember]
        [ApiMember(Description = "Document Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string DocumentRemark {get;set;}

        [DataMember]
        [ApiMember(Description = "Extra Remark 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ExtraRemark1 {get;set;}

        [DataMember]
        [ApiMember(Description = "Extra Remark 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ExtraRemark2 {get;set;}

        [DataMember]
        [ApiMember(Description = "Extra Remark 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ExtraRemark3 {get;set;}

        [DataMember]
        [ApiMember(Description = "Extra Remark 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ExtraRemark4 {get;set;}

        [DataMember]
        [ApiMember(Description = "Your Reference", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string DocumentYourReference { get; set; }


        [DataMember]
        [ApiMember(Description = "Ship To: Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ShipToRemark {get;set;}

        [DataMember]
        [ApiMember(Description = "Ship To: Ship Via", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string ShipToShipVia {get;set;}

        [DataMember]
        [ApiMember(Description = "Ship To: Address 1", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        public string ShipToAddress1{get;set;}

        [DataMember]
        [ApiMember(Description = "Ship To: Address 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ShipToAddress2{get;set;}

        [DataMember]
        [ApiMember(Description = "Ship To: Address 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ShipToAddress3{get;set;}

        [DataMember]
        [ApiMember(Description = "Ship To: Address 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ShipToAddress4{get;set;}

        [DataMember]
        [ApiMember(Description = "Ship To: Phone 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ShipToPhone1{get;set;}

        [DataMember]
        [ApiMember(Description = "Ship To: Phone 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ShipToPhone2{get;set;}

        [DataMember]
        [ApiMember(Description = "Ship To: Fax", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ShipToFax {get;set;}
        
        [DataMember]
        [ApiMember(Description = "Ship To: Contact 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ShipToContact1{get;set;}

        [DataMember]
        [ApiMember(Description = "Ship To: Contact 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ShipToContact2{get;set;}

        [DataMember]
        [ApiMember(Description = "Ship To: Attention", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ShipToAttention {get;set;}

        [DataMember]
        [ApiMember(Description = "Account Department ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AcAccountDepartmentID {get;set;}

        [DataMember]
        [ApiMember(Description = "Account Job ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AcAccountJobID {get;set;}

        /// <summary>
        /// The GST indicator is a one-character string rather than a bool. This class does not
        /// limit it to Y or N.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Is Enable GST (Y/N). SGP GST Indicator", DataType = "NVARCHAR(1)", IsRequired = true)]
        public string IsEnableGST {get;set;}

        /// <summary>
        /// These item totals are filled from items held outside this object and are plain stored
        /// values here. The GST amount and the two gross totals at 200 and 212 are declared
        /// NUMERIC(18,6), while the discount and price totals are NUMERIC(18,2).
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Total GST Amount (System Calculated based on Items Given)", DataType = "NUMERIC(18,6)", IsRequired = false)]
        public decimal DocumentItemGSTAmount{get;set;}

        [DataMember]
        [ApiMember(Description = "Gross Total Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        public decimal DocumentItemGrossTotal { get; set; }

        [DataMember]
        [ApiMember(Description = "Discount Total Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        public decimal DocumentItemDiscountTotal { get; set; }

        [DataMember]
        [ApiMember(Description = "Total Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        public decimal DocumentItemTotalPrice { get; set; }

        [DataMember]
        [ApiMember(Description = "Gross Total With GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,6)", IsRequired = false)]
        public decimal DocumentItemGrossTotalWithGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Discount With GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        public decimal DocumentItemDiscountAmountWithGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Total With GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        public decimal DocumentItemTotalPriceWithGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Gross Total Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,6)", IsRequired = false)]
        public decimal DocumentItemGrossTotalWithoutGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Discount Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        public decimal DocumentItemDiscountAmountWithoutGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Total Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        public decimal DocumentItemTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// AcCurrencyID and CurrencyRate qualify the document amounts. The default to home currency
        /// and rate 1 named in the descriptions is not applied by this class. An unset decimal
        /// CurrencyRate is therefore 0, not 1.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Currency ID. Default to home currency (eg: MYR/SGD)", IsRequired = true)]
        public string AcCurrencyID { get; set; }

        [DataMember]
        [ApiMember(Description = "Currency Rate. Default to 1", IsRequired = true)]
        public decimal CurrencyRate { get; set; }

        /// <summary>
        /// The DocumentLocal* fields repeat the document totals under separate columns. Several of
        /// them share the same description text, so match them by property name.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true)]
        public decimal DocumentLocalItemTotalPrice { get; set; }

        [DataMember]
        [ApiMember(Description = "Document Discount Amount. Always 0", IsRequired = true)]
        public decimal DocumentLocalDiscountAmount { get; set; }

        [DataMember]
        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true)]
        public decimal DocumentLocalNetAmount { get; set; }

        [DataMember]
        [ApiMember(Description = "Round Cent Adjustment Amount.", IsRequired = true)]
        public decimal DocumentLocalCentBalance { get; set; }

        [DataMember]
        [ApiMember(Description = "Invoice Amount. Amount After Minus Round Cent", IsRequired = true)]
        public decimal DocumentLocalFinalAmount { get; set; }

        [DataMember]
        [ApiMember(Description = "GST Amount. Always 0", IsRequired = true)]
        public decimal DocumentItemLocalGSTAmount { get; set; }

        [DataMember]
        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true)]
        public decimal DocumentLocalItemGrossTotal { get; set; }

        [DataMember]
        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true)]
        public decimal DocumentLocalItemGrossTotalWithGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true)]
        public decimal DocumentLocalItemGrossTotalWithoutGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Total of detail.ItemDiscountAmount", IsRequired = true)]
        public decimal DocumentLocalItemDiscountTotalWithGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Total of detail.ItemDiscountAmount", IsRequired = true)]
        public decimal DocumentLocalItemDiscountTotalWithoutGST { get; set; }

        /// <summary>
        /// From here on the properties carry no DataMember or ApiMember attributes. OrmLite still
        /// maps each public property to a column of the same name, so these fields are read and
        /// written with the row even though the API metadata does not list them.
        /// </summary>
        public string AcCompanyID { get; set; }
        public string AcCountryID { get; set; }
        public string AcTermID { get; set; }
        public string AccountNoDiscount { get; set; }
        public string AccountNoGST { get; set; }
        public string AccountNoTax { get; set; }
        public string AccountNoTrade { get; set; }
        public string ClosedByUser { get; set; }
        /// <summary>
        /// ClosedDate, LSTExemptionDate and ReCalculateIncludeDate are nullable and hold null when
        /// unset. CreateDate and EditDate are plain DateTime and default to DateTime.MinValue.
        /// </summary>
        public DateTime? ClosedDate { get; set; }
        public string ClosedIsActive { get; set; }
        public string CreateBy { get; set; }
        public DateTime CreateDate { get; set; }
        public decimal DocumentDiscountAmount { get; set; }
        public string DocumentDiscountType { get; set; }
        public decimal DocumentLocalItemDiscountTotal { get; set; }
        public decimal DocumentLocalItemTotalPriceWithoutGST { get; set; }
        public string DocumentNote { get; set; }
        public string EditBy { get; set; }
        public DateTime EditDate { get; set; }
        public string ExportDeclarationNumber { get; set; }
        public string IsCancel { get; set; }
        public string IsDepositTransaction { get; set; }
        public string IsEnableSLT { get; set; }
        public string IsEnableSVT { get; set; }
        public string IsRoundCent { get; set; }
        public DateTime? LSTExemptionDate { get; set; }
        public string ReCalculate { get; set; }
        public DateTime? ReCalculateIncludeDate { get; set; }
        public string SSTExemptionCertNumber { get; set; }
        public string ShowCusItemCode { get; set; }
        public string ShowCusItemDescription { get; set; }
        /// <summary>
        /// Stamp is an int column that nothing in this class changes, so it keeps whatever value
        /// the caller assigns.
        /// </summary>
        public int Stamp { get; set; }
        public string StatusFlag { get; set; }
        /// <summary>
        /// TotalMatchAmount and TotalMatchQuantity are decimals and read as 0 on a newly created
        /// object.
        /// </summary>
        public decimal TotalMatchAmount { get; set; }
        public decimal TotalMatchQuantity { get; set; }
    }
}
