/*
 * Represents one payment line under a supplier payment number. It records the bill payment method,
 * currency rate, bank charge and amounts, the payment and bank charge accounts, department and
 * job, void state and dates, and a block of match fields. AcSupPaymentMID groups lines under their
 * payment and ItemNo and ItemDisplaySeq number each line within it, while the separate
 * AcSupPaymentPayID is the OrmLite primary key. No member is computed from another, so callers
 * must keep the amounts and flags consistent themselves.
 */
using System;
using ServiceStack;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    [Alias("AcSupPaymentPay")]
    public class AcSupPaymentPay
    {
        /// <summary>
        /// The metadata allows 40 characters, which fits a GUID's 36-character hyphenated form;
        /// nothing here creates the ID, so the caller must set it.
        /// </summary>
        [ApiMember(Description = "Record ID. Recommend use GUID", DataType = "NVARCHAR(40)", IsRequired = true), PrimaryKey]
        [DataMember]
        public string AcSupPaymentPayID { get; set; }

        [ApiMember(Description = "Payment Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcSupPaymentMID { get; set; }

        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }

        /// <summary>
        /// ItemDisplaySeq is a decimal while ItemNo is an int, so a display position such as 1.5
        /// can sort between 1 and 2 without changing item numbers.
        /// </summary>
        [ApiMember(Description = "Item Display Sequence", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemDisplaySeq { get; set; }

        [ApiMember(Description = "Bill Payment Method ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcBillPaymentMethodID { get; set; }

        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ItemReferenceNumber { get; set; }

        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        [ApiMember(Description = "Item Remark 2. RichText format", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string ItemRemark2 { get; set; }

        /// <summary>
        /// No constructor sets ItemCurrencyRate, so a new object holds 0 until the caller assigns a
        /// rate such as 1; the documented column keeps six decimal places, for example 4.123456,
        /// against two for the amounts.
        /// </summary>
        [ApiMember(Description = "Currency Rate. Default to 1", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyRate { get; set; }

        [ApiMember(Description = "Bank Charge Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemBankCharge { get; set; }

        /// <summary>
        /// The payment, local and currency payment amounts are separate properties; this class does
        /// not derive one from another through ItemCurrencyRate, so each must be filled by the
        /// caller.
        /// </summary>
        [ApiMember(Description = "Payment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemPaymentAmount { get; set; }

        [ApiMember(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }

        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(Description = "Edit By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(Description = "Edit Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        [ApiMember(Description = "Record Stamp. Set to 0", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }

        [ApiMember(Description = "Company ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }

        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }

        /// <summary>
        /// The account numbers, department and job are plain strings on each line; nothing here
        /// refreshes them from AcBillPaymentMethod, so a line keeps the values it was given.
        /// </summary>
        [ApiMember(Description = "Account Number. Payment Account.", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AccountNoPayment { get; set; }

        [ApiMember(Description = "Account Number. Bank Charge Account.", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AccountNoBankCharge { get; set; }

        [ApiMember(Description = "Account Department ID. Eg: COM", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }

        [ApiMember(Description = "Account Job ID. Eg: NA", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcAccountJobID { get; set; }

        /// <summary>
        /// IsPaymentVoid and PaymentVoidDate are independent properties, and no code here keeps the
        /// flag and the date in step.
        /// </summary>
        [ApiMember(Description = "Is Payment Void. (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsPaymentVoid { get; set; }

        [ApiMember(Description = "Payment Date", DataType = "DATE", IsRequired = false)]
        [DataMember]
        public DateTime? PaymentDate { get; set; }

        [ApiMember(Description = "Payment Void Date", DataType = "DATE", IsRequired = false)]
        [DataMember]
        public DateTime? PaymentVoidDate { get; set; }

        [ApiMember(Description = "Match Is Active. (Y/N). Always set to N", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string MatchIsActive { get; set; }

        [ApiMember(Description = "Match Document Type. Leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string MatchType { get; set; }

        [ApiMember(Description = "Match Document Number. Leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string MatchDocumentNo { get; set; }

        /// <summary>
        /// MatchItemNo is a non-nullable int, so unlike MatchType and MatchDocumentNo it cannot be
        /// left empty and holds 0 until set.
        /// </summary>
        [ApiMember(Description = "Match Document Item Number. Set to 1", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int MatchItemNo { get; set; }

        [ApiMember(Description = "Item Local Payment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalPaymentAmount { get; set; }

        [ApiMember(Description = "Item Currency Payment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyPaymentAmount { get; set; }
    }
}
