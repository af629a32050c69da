/*
 * Defines the flat shape of one customer sales order header row for database reads and writes. It
 * holds data only: no totals, tax amounts or flags are derived here. Whatever fills an instance
 * must therefore set each field itself and keep related amounts consistent with one another.
 */
using System;
using System.Collections.Generic;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Customer sales order header row (table AcCusSalesOrderM) as the sales order services write and read it.
    /// </summary>
    public class AcCusSalesOrderM
    {
        /// <summary>
        /// Flags here, this one and the Is* fields below, are strings rather than bool, so the
        /// values they accept are set by the code that writes them.
        /// </summary>
        public string IsDepositTransaction { get; set; }
        /// <summary>
        /// This is the only key, so OrmLite matches updates and deletes on it. Because it is a
        /// string, nothing generates it, and the caller must supply a unique value before insert.
        /// </summary>
        [PrimaryKey]
        public string AcCusSalesOrderMID { get; set; }
        public string SortKey { get; set; }
        /// <summary>
        /// Dates are non-nullable DateTime, so an unset date, here or in CreateDate, DeliveryDate
        /// and EditDate, holds DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DocumentDate { get; set; }
        public string AcAccountDepartmentID { get; set; }
        public string AcAccountJobID { get; set; }
        public string AcCompanyID { get; set; }
        public string AccountNoDiscount { get; set; }
        public string AccountNoTax { get; set; }
        public string AccountNoTrade { get; set; }
        public string AcCountryID { get; set; }
        public string AcCurrencyID { get; set; }
        public string AcCustomerID { get; set; }
        public string AcLocationID { get; set; }
        public string AcSalesmanID { get; set; }
        public string AcTermID { get; set; }
        public string CreateBy { get; set; }
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// Amounts and the rate are decimal and default to 0, so an omitted total reads as zero
        /// rather than as missing.
        /// </summary>
        public decimal CurrencyRate { get; set; }
        public decimal DocumentItemGrossTotal { get; set; }
        public decimal DocumentItemDiscountTotal { get; set; }
        public decimal DocumentItemTotalPrice { get; set; }
        public decimal DocumentNetAmount { get; set; }
        public decimal DocumentCentBalance { get; set; }
        public decimal DocumentFinalAmount { get; set; }
        public DateTime DeliveryDate { get; set; }
        public decimal DocumentDiscountAmount { get; set; }
        public string DocumentDiscountType { get; set; }
        public decimal DocumentItemDiscountAmountWithGST { get; set; }
        public decimal DocumentItemDiscountAmountWithoutGST { get; set; }
        public decimal DocumentItemGrossTotalWithGST { get; set; }
        public decimal DocumentItemGrossTotalWithoutGST { get; set; }
        public decimal DocumentItemGSTAmount { get; set; }
        /// <summary>
        /// Document* and DocumentLocal* amounts are stored side by side, and nothing in this class
        /// converts one into the other using CurrencyRate.
        /// </summary>
        public decimal DocumentItemLocalGSTAmount { get; set; }
        public decimal DocumentItemTotalPriceWithGST { get; set; }
        public decimal DocumentItemTotalPriceWithoutGST { get; set; }
        public decimal DocumentLocalCentBalance { get; set; }
        public decimal DocumentLocalDiscountAmount { get; set; }
        public decimal DocumentLocalFinalAmount { get; set; }
        public decimal DocumentLocalItemDiscountTotalWithGST { get; set; }
        public decimal DocumentLocalItemDiscountTotalWithoutGST { get; set; }
        public decimal DocumentLocalItemGrossTotal { get; set; }
        public decimal DocumentLocalItemGrossTotalWithGST { get; set; }
        public decimal DocumentLocalItemGrossTotalWithoutGST { get; set; }
        public decimal DocumentLocalItemTotalPrice { get; set; }
        public decimal DocumentLocalNetAmount { get; set; }
        public string DocumentNote { get; set; }
        public string DocumentRemark { get; set; }
        public string DocumentYourReference { get; set; }
        public string EditBy { get; set; }
        public DateTime EditDate { get; set; }
        public string ExportDeclarationNumber { get; set; }
        public string ExtraRemark1 { get; set; }
        public string ExtraRemark2 { get; set; }
        public string ExtraRemark3 { get; set; }
        public string ExtraRemark4 { get; set; }
        public string IsCancel { get; set; }
        public string IsEnableGST { get; set; }
        public string IsEnableSLT { get; set; }
        public string IsEnableSVT { get; set; }
        public string IsRoundCent { get; set; }
        public string RefDocumentNo { get; set; }
        /// <summary>
        /// Ship-to address and contact fields are free strings with no length limits or required
        /// attributes here.
        /// </summary>
        public string ShipToAddress1 { get; set; }
        public string ShipToAddress2 { get; set; }
        public string ShipToAddress3 { get; set; }
        public string ShipToAddress4 { get; set; }
        public string ShipToAttention { get; set; }
        public string ShipToContact1 { get; set; }
        public string ShipToContact2 { get; set; }
        public string ShipToFax { get; set; }
        public string ShipToPhone1 { get; set; }
        public string ShipToPhone2 { get; set; }
        public string ShipToRemark { get; set; }
        public string ShipToShipVia { get; set; }
        public string SSTExemptionCertNumber { get; set; }
        /// <summary>
        /// Stamp is a plain int with no attribute, so it starts at 0 until set.
        /// </summary>
        public int Stamp { get; set; }
    }
}
