/*
 * Maps the purchase order master table AcSupPurchaseOrderM onto a flat object holding header
 * fields, ship-to details, GST totals and local-currency totals. Every property is a plain
 * auto-property, so the class computes nothing. Whatever fills an instance must keep the net,
 * cent-adjustment and final amounts, and the with-GST and without-GST totals, consistent with one
 * another. The ApiMember attributes feed ServiceStack's API metadata, while Alias and PrimaryKey
 * guide OrmLite's mapping of the class to that table.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{				
	/// <summary>
	/// Alias makes OrmLite read and write the AcSupPurchaseOrderM table rather than a table named
	/// after this class. Because the class has no DataContract attribute, the DataMember marks
	/// below do not narrow which public properties get serialized.
	/// </summary>
	[Alias("AcSupPurchaseOrderM")]
	public class AcSupPurchaseOrderMSimple_GST_SGP_Currency
	{
        /// <summary>
        /// PrimaryKey tells OrmLite this string is the row key used when a single row is read,
        /// updated or deleted by ID. The IsRequired and DataType values in ApiMember only describe
        /// the field in API metadata: they neither reject a null ID nor cut it to 20 characters.
        /// </summary>
        [ApiMember(Description = "Purchase Order Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcSupPurchaseOrderMID { get; set; }

        [ApiMember(Description = "Supplier ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcSupplierID { get; set; }

        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }

        /// <summary>
        /// DocumentDate and DeliveryDate are non-nullable DateTime values, as is EditDate further
        /// down. A caller that leaves any of them unset gets DateTime.MinValue rather than null.
        /// </summary>
        [ApiMember(Description = "Document Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        [ApiMember(Description = "Expected Delivery Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime DeliveryDate { get; set; }

        /// <summary>
        /// The net amount, cent balance and final amount travel together as one rounding step. The
        /// class does no arithmetic between them, so changing one without the others leaves the row
        /// out of step.
        /// </summary>
        [ApiMember(Description = "Net Amount. Before Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentNetAmount { get; set; }

        [ApiMember(Description = "Round Cent Adjustment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentCentBalance { get; set; }

        [ApiMember(Description = "Final Amount. After Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentFinalAmount { get; set; }

        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string RefDocumentNo { get; set; }

        [ApiMember(Description = "Document Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string DocumentRemark { get; set; }

        [ApiMember(Description = "Extra Remark 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark1 { get; set; }

        [ApiMember(Description = "Extra Remark 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark2 { get; set; }

        [ApiMember(Description = "Extra Remark 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark3 { get; set; }

        [ApiMember(Description = "Extra Remark 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark4 { get; set; }

        [ApiMember(Description = "Ship To: Ship Via", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string ShipToShipVia { get; set; }

        [ApiMember(Description = "Ship To: Address 1", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public string ShipToAddress1 { get; set; }

        [ApiMember(Description = "Ship To: Address 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ShipToAddress2 { get; set; }

        [ApiMember(Description = "Ship To: Address 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ShipToAddress3 { get; set; }

        [ApiMember(Description = "Ship To: Address 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ShipToAddress4 { get; set; }

        [ApiMember(Description = "Ship To: Phone 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ShipToPhone1 { get; set; }

        [ApiMember(Description = "Ship To: Phone 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ShipToPhone2 { get; set; }

        [ApiMember(Description = "Ship To: Fax", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ShipToFax { get; set; }

        [ApiMember(Description = "Ship To: Contact 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ShipToContact1 { get; set; }

        [ApiMember(Description = "Ship To: Contact 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ShipToContact2 { get; set; }

        [ApiMember(Description = "Ship To: Attention", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ShipToAttention { get; set; }

        [ApiMember(Description = "Account Department ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }

        [ApiMember(Description = "Edit Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// The GST switch is stored as text rather than a bool. The type accepts any string, so
        /// only the Y/N convention in the description bounds it, and readers must compare strings.
        /// </summary>
        [ApiMember(Description = "Is Enable GST (Y/N). SGP GST Indicator", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsEnableGST { get; set; }

        /// <summary>
        /// This GST amount and the two gross totals described as NUMERIC(18,6) carry six decimal
        /// places, while the other totals carry two. A C# decimal keeps whatever scale it is given,
        /// so this class does not round values to those places.
        /// </summary>
        [ApiMember(Description = "Total GST Amount (System Calculated based on Items Given)", DataType = "NUMERIC(18,6)", IsRequired = false)]
        [DataMember]
        public decimal DocumentItemGSTAmount { get; set; }

        /// <summary>
        /// Item totals come in three sets: plain, WithGST and WithoutGST, each with a gross, a
        /// discount and a total-price figure. The plain and WithoutGST sets have matching
        /// descriptions but are separate properties, so each one must be filled on its own.
        /// </summary>
        [ApiMember(Description = "Gross Total Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        [DataMember]
        public decimal DocumentItemGrossTotal { get; set; }

        [ApiMember(Description = "Discount Total Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        [DataMember]
        public decimal DocumentItemDiscountTotal { get; set; }

        [ApiMember(Description = "Total Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        [DataMember]
        public decimal DocumentItemTotalPrice { get; set; }

        [ApiMember(Description = "Gross Total With GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,6)", IsRequired = false)]
        [DataMember]
        public decimal DocumentItemGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Discount With GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        [DataMember]
        public decimal DocumentItemDiscountAmountWithGST { get; set; }

        [ApiMember(Description = "Total With GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        [DataMember]
        public decimal DocumentItemTotalPriceWithGST { get; set; }

        [ApiMember(Description = "Gross Total Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,6)", IsRequired = false)]
        [DataMember]
        public decimal DocumentItemGrossTotalWithoutGST { get; set; }

        [ApiMember(Description = "Discount Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        [DataMember]
        public decimal DocumentItemDiscountAmountWithoutGST { get; set; }

        [ApiMember(Description = "Total Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        [DataMember]
        public decimal DocumentItemTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// The currency ID and rate go with the Local* totals that follow. As a decimal,
        /// CurrencyRate is 0 on a new instance; the default of 1 named in its description is not
        /// applied by this class.
        /// </summary>
        [ApiMember(Description = "Currency ID. Default to home currency (eg: MYR/SGD)", IsRequired = true)]
        [DataMember]
        public string AcCurrencyID { get; set; }

        [ApiMember(Description = "Currency Rate. Default to 1", IsRequired = true)]
        [DataMember]
        public decimal CurrencyRate { get; set; }

        /// <summary>
        /// The Local* fields mirror the document-currency totals above. Several of them share one
        /// description, such as the three gross-total variants, yet they are independent properties
        /// with no link between their values.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemTotalPrice { get; set; }

        [ApiMember(Description = "Document Discount Amount. Always 0", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalDiscountAmount { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalNetAmount { get; set; }

        [ApiMember(Description = "Round Cent Adjustment Amount.", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalCentBalance { get; set; }

        [ApiMember(Description = "Invoice Amount. Amount After Minus Round Cent", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalFinalAmount { get; set; }

        [ApiMember(Description = "GST Amount. Always 0", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemLocalGSTAmount { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemGrossTotal { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemGrossTotalWithoutGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemDiscountTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemDiscountTotalWithoutGST { get; set; }
        /// <summary>
        /// DocumentBalance carries neither ApiMember nor DataMember, so it has no description in
        /// the API metadata. It is still a public, non-ignored property, so OrmLite maps it like
        /// the other columns of the aliased table.
        /// </summary>
        public decimal DocumentBalance { get; set; }
	}
}
