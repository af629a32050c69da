/*
 * Holds one payment line of a supplier payment as a plain data record with no logic of its own.
 * ServiceStack OrmLite maps it to a table through the Alias attribute. The ApiMember attributes
 * publish each field's SQL type, whether it is required, and how it should be filled in the
 * service's API metadata. Callers must set every field before saving or sending a line, including
 * the audit fields and the fixed defaults the descriptions prescribe.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Alias fixes the table name, so renaming the class does not change which table OrmLite reads
    /// and writes.
    /// </summary>
    [Alias("AcSupPaymentPay")]
    public class AcSupPaymentPay
    {
        /// <summary>
        /// PrimaryKey makes this string the row key. Nothing here generates it, so callers must
        /// supply a unique value of at most 40 characters.
        /// </summary>
        [PrimaryKey]
        [DataMember]
        [ApiMember(DataType = "NVARCHAR(40)", IsRequired = true, Description = "Record ID. Recommend use GUID")]
        public string AcSupPaymentPayID { get; set; }
        /// <summary>
        /// Ties the line to its payment header by payment number.
        /// </summary>
        [DataMember]
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Payment Number")]
        public string AcSupPaymentMID { get; set; }
        [DataMember]
        [ApiMember(DataType = "INT", IsRequired = true, Description = "Item Number")]
        public int ItemNo { get; set; }
        /// <summary>
        /// Unlike ItemNo, the display sequence is a decimal, so a line can be ordered between two
        /// others, for example 1.50 between 1 and 2, without renumbering.
        /// </summary>
        [DataMember]
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Display Sequence")]
        public decimal ItemDisplaySeq { get; set; }
        [DataMember]
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Bill Payment Method ID")]
        public string AcBillPaymentMethodID { get; set; }
        [DataMember]
        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Reference Number")]
        public string ItemReferenceNumber { get; set; }
        [DataMember]
        [ApiMember(DataType = "NVARCHAR(MAX)", IsRequired = true, Description = "Item Remark 1")]
        public string ItemRemark1 { get; set; }
        [DataMember]
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "Item Remark 2. RichText format")]
        public string ItemRemark2 { get; set; }
        /// <summary>
        /// Six decimal places keep rate precision finer than the two-place amounts.
        /// </summary>
        [DataMember]
        [ApiMember(DataType = "NUMERIC(18,6)", IsRequired = true, Description = "Currency Rate. Default to 1")]
        public decimal ItemCurrencyRate { get; set; }
        [DataMember]
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Bank Charge Amount")]
        public decimal ItemBankCharge { get; set; }
        [DataMember]
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Payment Amount")]
        public decimal ItemPaymentAmount { get; set; }
        [DataMember]
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Create By")]
        public string CreateBy { get; set; }
        /// <summary>
        /// CreateDate and EditDate are not nullable, so an unset value stays DateTime.MinValue
        /// instead of NULL.
        /// </summary>
        [DataMember]
        [ApiMember(DataType = "DATETIME", IsRequired = true, Description = "Create Date")]
        public DateTime CreateDate { get; set; }
        [DataMember]
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Edit By")]
        public string EditBy { get; set; }
        [DataMember]
        [ApiMember(DataType = "DATETIME", IsRequired = true, Description = "Edit Date")]
        public DateTime EditDate { get; set; }
        /// <summary>
        /// The record stamp must be sent as 0, as its description states.
        /// </summary>
        [DataMember]
        [ApiMember(DataType = "INT", IsRequired = true, Description = "Record Stamp. Set to 0")]
        public int Stamp { get; set; }
        [DataMember]
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Company ID")]
        public string AcCompanyID { get; set; }
        [DataMember]
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Location ID")]
        public string AcLocationID { get; set; }
        [DataMember]
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Account Number. Payment Account.")]
        public string AccountNoPayment { get; set; }
        [DataMember]
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Account Number. Bank Charge Account.")]
        public string AccountNoBankCharge { get; set; }
        [DataMember]
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Account Department ID. Eg: COM")]
        public string AcAccountDepartmentID { get; set; }
        [DataMember]
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Account Job ID. Eg: NA")]
        public string AcAccountJobID { get; set; }
        /// <summary>
        /// Flags are single-character Y/N strings, not booleans. This class does not reject other
        /// values.
        /// </summary>
        [DataMember]
        [ApiMember(DataType = "NVARCHAR(1)", IsRequired = true, Description = "Is Payment Void. (Y/N)")]
        public string IsPaymentVoid { get; set; }
        /// <summary>
        /// Nullable, so a line may carry no payment date at all.
        /// </summary>
        [DataMember]
        [ApiMember(DataType = "DATE", IsRequired = false, Description = "Payment Date")]
        public DateTime? PaymentDate { get; set; }
        [DataMember]
        [ApiMember(DataType = "DATE", IsRequired = false, Description = "Payment Void Date")]
        public DateTime? PaymentVoidDate { get; set; }
        /// <summary>
        /// The match fields below are filled with fixed values, N, blank and 1, rather than real
        /// match data.
        /// </summary>
        [DataMember]
        [ApiMember(DataType = "NVARCHAR(1)", IsRequired = true, Description = "Match Is Active. (Y/N). Always set to N")]
        public string MatchIsActive { get; set; }
        [DataMember]
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "Match Document Type. Leave it blank")]
        public string MatchType { get; set; }
        [DataMember]
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "Match Document Number. Leave it blank")]
        public string MatchDocumentNo { get; set; }
        /// <summary>
        /// As a non-nullable int, this becomes 0 if never assigned, so callers must set the
        /// required 1 explicitly.
        /// </summary>
        [DataMember]
        [ApiMember(DataType = "INT", IsRequired = true, Description = "Match Document Item Number. Set to 1")]
        public int MatchItemNo { get; set; }
        /// <summary>
        /// The amount in local currency and the amount in the payment currency are kept as separate
        /// two-decimal fields. Nothing here computes one from the other through ItemCurrencyRate,
        /// so callers must set both.
        /// </summary>
        [DataMember]
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Local Payment Amount")]
        public decimal ItemLocalPaymentAmount { get; set; }
        [DataMember]
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Currency Payment Amount")]
        public decimal ItemCurrencyPaymentAmount { get; set; }
    }
}
