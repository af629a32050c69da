/*
 * Describes the header of a supplier goods receive note as a plain data type with no behaviour of
 * its own. It holds identifiers, dates, Y/N flags, money totals in document and local currency,
 * tax splits and posting account numbers. The DataContract and DataMember attributes decide which
 * properties contract-based serializers carry. PrimaryKey from ServiceStack.DataAnnotations marks
 * the key column for ServiceStack's OrmLite, and each ApiMember attribute only adds a description,
 * a required flag and a column type string to generated API metadata. No value here is computed
 * from another, so whatever code fills the object must keep the totals consistent with each other.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Because the class carries DataContract, a property added without DataMember is left out by
    /// contract-based serializers, so new fields need the attribute to travel with the rest.
    /// </summary>
    [DataContract]
    public class AcSupGoodsReceiveNoteM
    {
        /// <summary>
        /// The note number is the row key. As a string it starts out null, so it must be set before
        /// the object is saved or used to look up a row. The NVARCHAR(20) limit is metadata only
        /// and is not checked here.
        /// </summary>
        [DataMember]
        [PrimaryKey]
        [ApiMember(Description = "Goods Receive Note Number", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AcSupGoodsReceiveNoteMID { get; set; }

        /// <summary>
        /// Supplier, location and term are held as plain string IDs. Nothing in this type checks
        /// that they refer to existing records or fit the 20-character type string.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Supplier ID", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AcSupplierID { get; set; }

        [DataMember]
        [ApiMember(Description = "Location ID", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AcLocationID { get; set; }

        /// <summary>
        /// DocumentDate is a non-nullable DateTime, so an unset value is DateTime.MinValue rather
        /// than null. The DATE type string is metadata only, and the property keeps any time of day
        /// it is given.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Goods Receive Note Date", IsRequired = true, DataType = "DATE")]
        public DateTime DocumentDate { get; set; }

        [DataMember]
        [ApiMember(Description = "Term ID", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AcTermID { get; set; }

        [DataMember]
        [ApiMember(Description = "Supplier DO Number", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string SupplierDONumber { get; set; }

        /// <summary>
        /// Flags like this one are strings, not bool. Values other than "Y" or "N", such as lower
        /// case or null, can reach this property, and any code reading it has to handle them.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Is Consignment IN Stock Only", IsRequired = true, DataType = "NVARCHAR(1)")]
        public string IsConsignmentINStockOnly { get; set; }

        /// <summary>
        /// Document-currency totals start at 0 when unset. The decimal type keeps every digit it is
        /// given, so a value such as 12.345 is not cut to the two places that NUMERIC(18,2)
        /// describes; any rounding is up to the caller.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentItemGrossTotal { get; set; }

        [DataMember]
        [ApiMember(Description = "Total of detail.ItemDiscountAmount", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentItemDiscountTotal { get; set; }

        [DataMember]
        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentItemTotalPrice { get; set; }

        [DataMember]
        [ApiMember(Description = "Document Discount Type. Leave it blank", IsRequired = false, DataType = "NVARCHAR(20)")]
        public string DocumentDiscountType { get; set; }

        /// <summary>
        /// This decimal is marked required, but a required decimal can never be missing, since it
        /// always holds at least 0.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Document Discount Amount. Always 0", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentDiscountAmount { get; set; }

        [DataMember]
        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentNetAmount { get; set; }

        [DataMember]
        [ApiMember(Description = "Round Cent Adjustment Amount", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentCentBalance { get; set; }

        [DataMember]
        [ApiMember(Description = "Invoice Amount. Amount After Minus Round Cent", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentFinalAmount { get; set; }

        [DataMember]
        [ApiMember(Description = "Currency ID. Default to MYR", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AcCurrencyID { get; set; }

        /// <summary>
        /// The rate is described with six decimal places against two for amounts, so a value such
        /// as 4.123456 fits its type string. Setting it converts nothing: the Local amounts below
        /// are separate stored values.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Currency Rate. Default to 1", IsRequired = true, DataType = "NUMERIC(18,6)")]
        public decimal CurrencyRate { get; set; }

        /// <summary>
        /// Each Local total is an independent property mirroring a document-currency total above.
        /// Changing one side does not update the other.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentLocalItemTotalPrice { get; set; }

        [DataMember]
        [ApiMember(Description = "Document Discount Amount. Always 0", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentLocalDiscountAmount { get; set; }

        [DataMember]
        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentLocalNetAmount { get; set; }

        [DataMember]
        [ApiMember(Description = "Round Cent Adjustment Amount.", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentLocalCentBalance { get; set; }

        [DataMember]
        [ApiMember(Description = "Invoice Amount. Amount After Minus Round Cent", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentLocalFinalAmount { get; set; }

        [DataMember]
        [ApiMember(Description = "Reference Number", IsRequired = false, DataType = "NVARCHAR(50)")]
        public string RefDocumentNo { get; set; }

        [DataMember]
        [ApiMember(Description = "Document Remark", IsRequired = false, DataType = "NVARCHAR(100)")]
        public string DocumentRemark { get; set; }

        [DataMember]
        [ApiMember(Description = "Extra Remark 1", IsRequired = false, DataType = "NVARCHAR(100)")]
        public string ExtraRemark1 { get; set; }

        [DataMember]
        [ApiMember(Description = "Extra Remark 2", IsRequired = false, DataType = "NVARCHAR(100)")]
        public string ExtraRemark2 { get; set; }

        [DataMember]
        [ApiMember(Description = "Extra Remark 3", IsRequired = false, DataType = "NVARCHAR(100)")]
        public string ExtraRemark3 { get; set; }

        [DataMember]
        [ApiMember(Description = "Extra Remark 4", IsRequired = false, DataType = "NVARCHAR(100)")]
        public string ExtraRemark4 { get; set; }

        [DataMember]
        [ApiMember(Description = "Document Note. Leave it blank", IsRequired = false, DataType = "NVARCHAR(MAX)")]
        public string DocumentNote { get; set; }

        /// <summary>
        /// IsCancel follows the same string Y/N pattern as the other flags, with no default value,
        /// so a new instance holds null until it is set.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Is Cancel. (Y/N). Always N", IsRequired = true, DataType = "NVARCHAR(1)")]
        public string IsCancel { get; set; }

        /// <summary>
        /// Audit fields: the DateTime values fall back to DateTime.MinValue if not assigned. EditBy
        /// and EditDate are marked required even though they describe an edit.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Create By", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string CreateBy { get; set; }

        [DataMember]
        [ApiMember(Description = "Create Date", IsRequired = true, DataType = "DATETIME")]
        public DateTime CreateDate { get; set; }

        [DataMember]
        [ApiMember(Description = "Edit By", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string EditBy { get; set; }

        [DataMember]
        [ApiMember(Description = "Create Date", IsRequired = true, DataType = "DATETIME")]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// Stamp is an int, so an unset instance already holds 0.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Record Stamp. Always 0", IsRequired = true, DataType = "INT")]
        public int Stamp { get; set; }

        [DataMember]
        [ApiMember(Description = "Import Declaration Number", IsRequired = true, DataType = "NVARCHAR(30)")]
        public string ImportDeclarationNumber { get; set; }

        [DataMember]
        [ApiMember(Description = "Company ID", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AcCompanyID { get; set; }

        /// <summary>
        /// The GST flag and the WithGST/WithoutGST amount pairs below are not linked by any code
        /// here. A caller setting the flag must also fill each pair itself.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Is Enabled GST? (Y/N)", IsRequired = true, DataType = "NVARCHAR(1)")]
        public string IsEnableGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentItemGrossTotalWithGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentItemGrossTotalWithoutGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Total of detail.ItemDiscountAmount", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentItemDiscountAmountWithGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Total of detail.ItemDiscountAmount", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentItemDiscountAmountWithoutGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentItemTotalPriceWithGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentItemTotalPriceWithoutGST { get; set; }

        [DataMember]
        [ApiMember(Description = "GST Amount. Always 0", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentItemGSTAmount { get; set; }

        [DataMember]
        [ApiMember(Description = "GST Amount. Always 0", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentItemLocalGSTAmount { get; set; }

        [DataMember]
        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentLocalItemGrossTotal { get; set; }

        [DataMember]
        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentLocalItemGrossTotalWithGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentLocalItemGrossTotalWithoutGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Total of detail.ItemDiscountAmount", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentLocalItemDiscountTotalWithGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Total of detail.ItemDiscountAmount", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal DocumentLocalItemDiscountTotalWithoutGST { get; set; }

        /// <summary>
        /// Account numbers are posting codes, kept separate from the Ac*ID reference fields. The
        /// "Eg" values in the descriptions are examples, not defaults assigned by this type.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Trade Debtor Account Number. Eg: 31000", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AccountNoTrade { get; set; }

        [DataMember]
        [ApiMember(Description = "Account Department ID. Eg: COM", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AcAccountDepartmentID { get; set; }

        [DataMember]
        [ApiMember(Description = "Account Job ID. Eg: NA", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AcAccountJobID { get; set; }

        [DataMember]
        [ApiMember(Description = "Account Number for Discount. Eg: 52000", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AccountNoDiscount { get; set; }

        [DataMember]
        [ApiMember(Description = "Account Number for Tax. Eg: 41010", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AccountNoTax { get; set; }

        /// <summary>
        /// The purchase group and the SST certificate number are the only optional IDs in this
        /// block, so either may be null.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Purchase Group ID", IsRequired = false, DataType = "NVARCHAR(20)")]
        public string AcPurchaseGroupMID { get; set; }

        [DataMember]
        [ApiMember(Description = "SST Exemption Certificate Number.", IsRequired = false, DataType = "NVARCHAR(30)")]
        public string SSTExemptionCertNumber { get; set; }

        /// <summary>
        /// The service tax and sales tax flags are separate Y/N strings. Nothing here ties them to
        /// each other or to IsEnableGST.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Is Enabled Service Tax? (Y/N)", IsRequired = true, DataType = "NVARCHAR(1)")]
        public string IsEnableSVT { get; set; }

        [DataMember]
        [ApiMember(Description = "Is Enabled Sales Tax? (Y/N)", IsRequired = true, DataType = "NVARCHAR(1)")]
        public string IsEnableSLT { get; set; }
    }
}
