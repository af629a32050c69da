/*
 * Defines two shapes for the header record of a customer delivery order. Both map to one table:
 * AcCusDeliveryOrderM by its class name, and AcCusDeliveryOrderMSimple through its Alias. The full
 * class carries every header column: customer and location keys, document and local-currency
 * totals, GST and SST flags, ledger account numbers, audit fields and subsidiary-import markers.
 * The simple class exposes a subset of those columns plus a read-only customer name, so code using
 * it reads or writes only those fields. Neither class holds logic, so the relations between totals
 * described in the attribute text are not computed or checked here.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack.DataAnnotations;
using ServiceStack;

namespace SelreVik.ServiceModel.Types.CustomerDeliveryOrder
{
    // ************************* Begin Classes *****************************

    [DataContract]
    public class AcCusDeliveryOrderM
    {
        /// <summary>
        /// The delivery order number is the OrmLite primary key for this table, and the simple
        /// class marks the same column. In both classes ApiMember IsRequired only documents the
        /// field as required in the service metadata; nothing in these classes rejects a missing
        /// value.
        /// </summary>
        [ApiMember(Description = "Delivery Order Number", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public string AcCusDeliveryOrderMID { get; set; }

        /// <summary>
        /// Customer, location, term and salesman are stored only as string IDs with no navigation
        /// to the records they point at.
        /// </summary>
        [ApiMember(Description = "Customer ID", IsRequired = true)]
        [DataMember]
        public string AcCustomerID { get; set; }

        [ApiMember(Description = "Location ID", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }

        /// <summary>
        /// DateTime is a non-nullable value type, so a date left unset reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        [ApiMember(Description = "Document Date", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        [ApiMember(Description = "Delivery Date", IsRequired = true)]
        [DataMember]
        public DateTime DeliveryDate { get; set; }

        [ApiMember(Description = "Term ID", IsRequired = true)]
        [DataMember]
        public string AcTermID { get; set; }

        [ApiMember(Description = "Salesman ID", IsRequired = true)]
        [DataMember]
        public string AcSalesmanID { get; set; }

        /// <summary>
        /// Yes/no flags in this class are plain strings holding Y or N; the type allows any text,
        /// and nothing here restricts the value.
        /// </summary>
        [ApiMember(Description = "Consignment Stock IN only (Y/N)", IsRequired = true)]
        [DataMember]
        public string IsConsignmentINStockOnly { get; set; }

        /// <summary>
        /// This total and the two after it are sums over the detail lines; the header stores them
        /// as given and does not recompute them from any detail collection.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemGrossTotal { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemDiscountTotal { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemTotalPrice { get; set; }

        /// <summary>
        /// With the document discount type blank and the amount at 0, as these descriptions state,
        /// DocumentNetAmount carries the same figure as DocumentItemTotalPrice.
        /// </summary>
        [ApiMember(Description = "Document Discount Type. Leave it blank", IsRequired = false)]
        [DataMember]
        public string DocumentDiscountType { get; set; }

        [ApiMember(Description = "Document Discount Amount. Always 0", IsRequired = true)]
        [DataMember]
        public decimal DocumentDiscountAmount { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true)]
        [DataMember]
        public decimal DocumentNetAmount { get; set; }

        /// <summary>
        /// Round-cent adjustment as the descriptions read it: with a net amount of 10.03 and a cent
        /// balance of 0.03, the final amount after taking off the round cent is 10.00.
        /// </summary>
        [ApiMember(Description = "Round Cent Adjustment Amount", IsRequired = true)]
        [DataMember]
        public decimal DocumentCentBalance { get; set; }

        [ApiMember(Description = "Final Amount. Amount After Minus Round Cent", IsRequired = true)]
        [DataMember]
        public decimal DocumentFinalAmount { get; set; }

        /// <summary>
        /// Currency and rate describe the document-currency amounts above; at the default rate of 1
        /// the document-currency and local-currency figures are the same.
        /// </summary>
        [ApiMember(Description = "Currency ID. Default to MYR", IsRequired = true)]
        [DataMember]
        public string AcCurrencyID { get; set; }

        [ApiMember(Description = "Currency Rate. Default to 1", IsRequired = true)]
        [DataMember]
        public decimal CurrencyRate { get; set; }

        /// <summary>
        /// The Local fields repeat the document totals in local currency, each with the same
        /// description as its document-currency counterpart.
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

        /// <summary>
        /// Local cent balance and final amount follow the same round-cent relation as
        /// DocumentCentBalance and DocumentFinalAmount.
        /// </summary>
        [ApiMember(Description = "Round Cent Adjustment Amount.", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalCentBalance { get; set; }

        [ApiMember(Description = "Final Amount. Amount After Minus Round Cent", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalFinalAmount { get; set; }

        /// <summary>
        /// Free-text references and remarks, all optional; the simple class documents most of them
        /// as NVARCHAR(20) or NVARCHAR(100).
        /// </summary>
        [ApiMember(Description = "Reference Number", IsRequired = false)]
        [DataMember]
        public string RefDocumentNo { get; set; }

        [ApiMember(Description = "Document Remark", IsRequired = false)]
        [DataMember]
        public string DocumentRemark { get; set; }

        [ApiMember(Description = "Extra Remark 1", IsRequired = false)]
        [DataMember]
        public string ExtraRemark1 { get; set; }

        [ApiMember(Description = "Extra Remark 2", IsRequired = false)]
        [DataMember]
        public string ExtraRemark2 { get; set; }

        [ApiMember(Description = "Extra Remark 3", IsRequired = false)]
        [DataMember]
        public string ExtraRemark3 { get; set; }

        [ApiMember(Description = "Extra Remark 4", IsRequired = false)]
        [DataMember]
        public string ExtraRemark4 { get; set; }

        /// <summary>
        /// The description asks callers to leave the note blank even though the property accepts
        /// any text.
        /// </summary>
        [ApiMember(Description = "Document Note. Leave it blank", IsRequired = false)]
        [DataMember]
        public string DocumentNote { get; set; }

        /// <summary>
        /// Documented as always N for orders sent through this model.
        /// </summary>
        [ApiMember(Description = "Is Cancel. (Y/N). Always N", IsRequired = true)]
        [DataMember]
        public string IsCancel { get; set; }

        [ApiMember(Description = "Your Reference", IsRequired = false)]
        [DataMember]
        public string DocumentYourReference { get; set; }

        /// <summary>
        /// Ship-to fields are a free-text delivery address and contact block kept on the order
        /// itself, separate from the customer record.
        /// </summary>
        [ApiMember(Description = "Ship To: Remark", IsRequired = false)]
        [DataMember]
        public string ShipToRemark { get; set; }

        [ApiMember(Description = "Ship To: Ship Via", IsRequired = false)]
        [DataMember]
        public string ShipToShipVia { get; set; }

        [ApiMember(Description = "Ship To: Address 1", IsRequired = false)]
        [DataMember]
        public string ShipToAddress1 { get; set; }

        [ApiMember(Description = "Ship To: Address 2", IsRequired = false)]
        [DataMember]
        public string ShipToAddress2 { get; set; }

        [ApiMember(Description = "Ship To: Address 3", IsRequired = false)]
        [DataMember]
        public string ShipToAddress3 { get; set; }

        [ApiMember(Description = "Ship To: Address 4", IsRequired = false)]
        [DataMember]
        public string ShipToAddress4 { get; set; }

        [ApiMember(Description = "Ship To: Phone 1", IsRequired = false)]
        [DataMember]
        public string ShipToPhone1 { get; set; }

        [ApiMember(Description = "Ship To: Phone 1", IsRequired = false)]
        [DataMember]
        public string ShipToPhone2 { get; set; }

        [ApiMember(Description = "Ship To: Fax", IsRequired = false)]
        [DataMember]
        public string ShipToFax { get; set; }

        [ApiMember(Description = "Ship To: Contact 1", IsRequired = false)]
        [DataMember]
        public string ShipToContact1 { get; set; }

        [ApiMember(Description = "Ship To: Contact 2", IsRequired = false)]
        [DataMember]
        public string ShipToContact2 { get; set; }

        [ApiMember(Description = "Ship To: Attention", IsRequired = false)]
        [DataMember]
        public string ShipToAttention { get; set; }

        /// <summary>
        /// Audit fields: the descriptions mark both creator and editor as required, and both dates
        /// are non-nullable.
        /// </summary>
        [ApiMember(Description = "Create By", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }

        [ApiMember(Description = "Create Date", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(Description = "Edit By", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(Description = "Create Date", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// Integer record stamp, documented as always 0 for orders submitted here.
        /// </summary>
        [ApiMember(Description = "Record Stamp. Always 0", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }

        [ApiMember(Description = "Country ID", IsRequired = true)]
        [DataMember]
        public string AcCountryID { get; set; }

        /// <summary>
        /// Company and country IDs scope the order; both are documented as required.
        /// </summary>
        [ApiMember(Description = "Company ID", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }

        /// <summary>
        /// Only the Y/N switch for GST appears here; whether tax applies is not derived from it in
        /// this class.
        /// </summary>
        [ApiMember(Description = "Is Enabled GST? (Y/N)", IsRequired = true)]
        [DataMember]
        public string IsEnableGST { get; set; }

        /// <summary>
        /// The WithGST and WithoutGST pairs below carry the same detail-total descriptions as the
        /// base totals; the classes leave them as independent stored values.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemGrossTotalWithoutGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemDiscountAmountWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemDiscountAmountWithoutGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemTotalPriceWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// GST amounts in document and local currency are documented as always 0.
        /// </summary>
        [ApiMember(Description = "GST Amount. Always 0", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemGSTAmount { get; set; }

        [ApiMember(Description = "GST Amount. Always 0", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemLocalGSTAmount { get; set; }

        /// <summary>
        /// Local gross and discount totals, again split into with-GST and without-GST variants.
        /// </summary>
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
        /// General-ledger posting targets for trade debtor, discount and tax, plus the department
        /// and job codes; the descriptions give sample values.
        /// </summary>
        [ApiMember(Description = "Trade Debtor Account Number. Eg: 31000", IsRequired = true)]
        [DataMember]
        public string AccountNoTrade { get; set; }

        [ApiMember(Description = "Account Department ID. Eg: COM", IsRequired = true)]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }

        [ApiMember(Description = "Account Job ID. Eg: NA", IsRequired = true)]
        [DataMember]
        public string AcAccountJobID { get; set; }

        [ApiMember(Description = "Account Number for Discount. Eg: 52000", IsRequired = true)]
        [DataMember]
        public string AccountNoDiscount { get; set; }

        [ApiMember(Description = "Account Number for Tax. Eg: 41010", IsRequired = true)]
        [DataMember]
        public string AccountNoTax { get; set; }

        /// <summary>
        /// Y/N switch for the rounding adjustment that the cent-balance fields record.
        /// </summary>
        [ApiMember(Description = "Is Rounding Adjustment Active?. (Y/N)", IsRequired = true)]
        [DataMember]
        public string IsRoundCent { get; set; }

        /// <summary>
        /// Optional customs export declaration number.
        /// </summary>
        [ApiMember(Description = "Export Declartion Number for Custom", IsRequired = false)]
        [DataMember]
        public string ExportDeclarationNumber { get; set; }

        /// <summary>
        /// Subsidiary-import markers: the flag is documented as always N, and the importer and date
        /// are optional.
        /// </summary>
        [ApiMember(Description = "Is Import from Subsidiary Company. (Y/N). Always N", IsRequired = true)]
        [DataMember]
        public string SubCompanyIsImport { get; set; }

        [ApiMember(Description = "Subsidiary Company Import By", IsRequired = false)]
        [DataMember]
        public string SubCompanyActionBy { get; set; }

        /// <summary>
        /// Although optional, this date is non-nullable, so an order with no subsidiary action
        /// carries DateTime.MinValue.
        /// </summary>
        [ApiMember(Description = "Subsidiary Company Action Date", IsRequired = false)]
        [DataMember]
        public DateTime SubCompanyActionDate { get; set; }

        /// <summary>
        /// Separate Y/N switches for service tax and sales tax, with an optional exemption
        /// certificate number.
        /// </summary>
        [ApiMember(Description = "Is Enabled Service Tax? (Y/N)", IsRequired = true)]
        [DataMember]
        public string IsEnableSVT { get; set; }

        [ApiMember(Description = "Is Enabled Sales Tax? (Y/N)", IsRequired = true)]
        [DataMember]
        public string IsEnableSLT { get; set; }

        [ApiMember(Description = "SST Exemption Certificate Number.", IsRequired = false)]
        [DataMember]
        public string SSTExemptionCertNumber { get; set; }
    }

    /// <summary>
    /// The Alias maps this lighter class onto the AcCusDeliveryOrderM table, so OrmLite reads and
    /// writes go to the same rows as the full class but touch only the columns listed here. It has
    /// no DataContract attribute, unlike the full class.
    /// </summary>
    [Alias("AcCusDeliveryOrderM")]
    public class AcCusDeliveryOrderMSimple
    {
        /// <summary>
        /// DataType in ApiMember documents the column type and size, such as NVARCHAR(20) for IDs
        /// and NUMERIC(18,2) for amounts; the attribute only describes these limits and does not
        /// enforce them.
        /// </summary>
        [ApiMember(Description = "Delivery Order Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public string AcCusDeliveryOrderMID { get; set; }

        [ApiMember(Description = "Customer ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCustomerID { get; set; }

        [ApiMember(Description = "Term ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcTermID { get; set; }

        /// <summary>
        /// Unlike the full class, the salesman is optional here; its description says the
        /// customer's salesman is used when none is given.
        /// </summary>
        [ApiMember(Description = "Salesman ID. Default to customer's salesman if not specified", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcSalesmanID { get; set; }

        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }

        [ApiMember(Description = "Document Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        [ApiMember(Description = "Expected Delivery Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime DeliveryDate { get; set; }

        /// <summary>
        /// The simple class carries only net, cent balance and final amount, with two-decimal
        /// precision documented; for example a net of 25.02 with a cent balance of 0.02 gives a
        /// final amount of 25.00.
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

        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(20)", IsRequired = false)]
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

        /// <summary>
        /// The optional reference, remark and ship-to fields mirror those of the full class with
        /// documented sizes.
        /// </summary>
        [ApiMember(Description = "Your Reference", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string DocumentYourReference { get; set; }

        [ApiMember(Description = "Ship To: Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ShipToRemark { get; set; }

        [ApiMember(Description = "Ship To: Ship Via", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string ShipToShipVia { get; set; }

        [ApiMember(Description = "Ship To: Address 1", DataType = "NVARCHAR(100)", IsRequired = false)]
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

        /// <summary>
        /// EditDate is the only audit field exposed here and is documented as DATETIME rather than
        /// DATE.
        /// </summary>
        [ApiMember(Description = "Edit Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// Has no DataMember attribute and no counterpart property in the full class; its
        /// description marks it read-only.
        /// </summary>
        [ApiMember(Description = "Customer Name (Read-Only)", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string AcCustomerName { get; set; }
    }

    // ************************* End Classes *****************************
}
