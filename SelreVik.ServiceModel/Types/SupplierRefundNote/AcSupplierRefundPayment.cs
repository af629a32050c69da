namespace SelreVik.ServiceModel.Types.SupplierRefundNote
{
    using ServiceStack;
    using ServiceStack.DataAnnotations;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// AcSupRefundNotePay
    /// </summary>
    public class AcSupRefundNotePay
    {
        /// <summary>
        /// Gets or sets the ac sup refund note pay identifier.
        /// </summary>
        /// <value>
        /// The ac sup refund note pay identifier.
        /// </value>
        [ApiMember(Description = "Record ID. Recommend use GUID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcSupRefundNotePayID { get; set; }
        /// <summary>
        /// Gets or sets the ac sup refund note mid.
        /// </summary>
        /// <value>
        /// The ac sup refund note mid.
        /// </value>
        [ApiMember(Description = "Refund Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcSupRefundNoteMID { get; set; }
        /// <summary>
        /// Gets or sets the item no.
        /// </summary>
        /// <value>
        /// The item no.
        /// </value>
        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }
        /// <summary>
        /// Gets or sets the item display sequence.
        /// </summary>
        /// <value>
        /// The item display sequence.
        /// </value>
        [ApiMember(Description = "Item Display Sequence", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemDisplaySeq { get; set; }
        /// <summary>
        /// Gets or sets the ac bill payment method identifier.
        /// </summary>
        /// <value>
        /// The ac bill payment method identifier.
        /// </value>
        [ApiMember(Description = "Bill Payment Method ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcBillPaymentMethodID { get; set; }
        /// <summary>
        /// Gets or sets the item reference number.
        /// </summary>
        /// <value>
        /// The item reference number.
        /// </value>
        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ItemReferenceNumber { get; set; }
        /// <summary>
        /// Gets or sets the item remark1.
        /// </summary>
        /// <value>
        /// The item remark1.
        /// </value>
        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }
        /// <summary>
        /// Gets or sets the item remark2.
        /// </summary>
        /// <value>
        /// The item remark2.
        /// </value>
        [ApiMember(Description = "Item Remark 2. RichText format", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string ItemRemark2 { get; set; }
        /// <summary>
        /// Gets or sets the item currency rate.
        /// </summary>
        /// <value>
        /// The item currency rate.
        /// </value>
        [ApiMember(Description = "Currency Rate. Default to 1", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyRate { get; set; }
        /// <summary>
        /// Gets or sets the item bank charge.
        /// </summary>
        /// <value>
        /// The item bank charge.
        /// </value>
        [ApiMember(Description = "Bank Charge Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemBankCharge { get; set; }
        /// <summary>
        /// Gets or sets the item payment amount.
        /// </summary>
        /// <value>
        /// The item payment amount.
        /// </value>
        [ApiMember(Description = "Payment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemPaymentAmount { get; set; }
        /// <summary>
        /// Gets or sets the create by.
        /// </summary>
        /// <value>
        /// The create by.
        /// </value>
        [ApiMember(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }
        /// <summary>
        /// Gets or sets the create date.
        /// </summary>
        /// <value>
        /// The create date.
        /// </value>
        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// Gets or sets the edit by.
        /// </summary>
        /// <value>
        /// The edit by.
        /// </value>
        [ApiMember(Description = "Edit By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }
        /// <summary>
        /// Gets or sets the edit date.
        /// </summary>
        /// <value>
        /// The edit date.
        /// </value>
        [ApiMember(Description = "Edit Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }
        /// <summary>
        /// Gets or sets the stamp.
        /// </summary>
        /// <value>
        /// The stamp.
        /// </value>
        [ApiMember(Description = "Record Stamp. Set to 0", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }
        /// <summary>
        /// Gets or sets the ac company identifier.
        /// </summary>
        /// <value>
        /// The ac company identifier.
        /// </value>
        [ApiMember(Description = "Company ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }
        /// <summary>
        /// Gets or sets the ac location identifier.
        /// </summary>
        /// <value>
        /// The ac location identifier.
        /// </value>
        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }
        /// <summary>
        /// Gets or sets the account no payment.
        /// </summary>
        /// <value>
        /// The account no payment.
        /// </value>
        [ApiMember(Description = "Account Number. Payment Account.", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AccountNoPayment { get; set; }
        /// <summary>
        /// Gets or sets the account no bank charge.
        /// </summary>
        /// <value>
        /// The account no bank charge.
        /// </value>
        [ApiMember(Description = "Account Number. Bank Charge Account.", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AccountNoBankCharge { get; set; }
        /// <summary>
        /// Gets or sets the ac account department identifier.
        /// </summary>
        /// <value>
        /// The ac account department identifier.
        /// </value>
        [ApiMember(Description = "Account Department ID. Eg: COM", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }
        /// <summary>
        /// Gets or sets the ac account job identifier.
        /// </summary>
        /// <value>
        /// The ac account job identifier.
        /// </value>
        [ApiMember(Description = "Account Job ID. Eg: NA", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcAccountJobID { get; set; }
        /// <summary>
        /// Gets or sets the is payment void.
        /// </summary>
        /// <value>
        /// The is payment void.
        /// </value>
        [ApiMember(Description = "Is Payment Void. (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsPaymentVoid { get; set; }
        /// <summary>
        /// Gets or sets the payment date.
        /// </summary>
        /// <value>
        /// The payment date.
        /// </value>
        [ApiMember(Description = "Payment Date", DataType = "DATE", IsRequired = false)]
        [DataMember]
        public DateTime? PaymentDate { get; set; }
        /// <summary>
        /// Gets or sets the void payment date.
        /// </summary>
        /// <value>
        /// The void payment date.
        /// </value>
        [ApiMember(Description = "Payment Void Date", DataType = "DATE", IsRequired = false)]
        [DataMember]
        public DateTime? PaymentVoidDate { get; set; }
        /// <summary>
        /// Gets or sets the match is active.
        /// </summary>
        /// <value>
        /// The match is active.
        /// </value>
        [ApiMember(Description = "Match Is Active. (Y/N). Always set to N", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string MatchIsActive { get; set; }
        /// <summary>
        /// Gets or sets the type of the match.
        /// </summary>
        /// <value>
        /// The type of the match.
        /// </value>
        [ApiMember(Description = "Match Document Type. Leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string MatchType { get; set; }
        /// <summary>
        /// Gets or sets the match document no.
        /// </summary>
        /// <value>
        /// The match document no.
        /// </value>
        [ApiMember(Description = "Match Document Number. Leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string MatchDocumentNo { get; set; }
        /// <summary>
        /// Gets or sets the match item no.
        /// </summary>
        /// <value>
        /// The match item no.
        /// </value>
        [ApiMember(Description = "Match Document Item Number. Set to 1", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int MatchItemNo { get; set; }
        /// <summary>
        /// Gets or sets the item local payment amount.
        /// </summary>
        /// <value>
        /// The item local payment amount.
        /// </value>
        [ApiMember(Description = "Item Local Payment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalPaymentAmount { get; set; }
        /// <summary>
        /// Gets or sets the item currency payment amount.
        /// </summary>
        /// <value>
        /// The item currency payment amount.
        /// </value>
        [ApiMember(Description = "Item Currency Payment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyPaymentAmount { get; set; }
    }

    /// <summary>
    /// AcSupRefundNotePaySimple
    /// </summary>
    [Alias("AcSupRefundNotePay")]
    public class AcSupRefundNotePaySimple
    {
        /// <summary>
        /// Gets or sets the ac sup refund note mid.
        /// </summary>
        /// <value>
        /// The ac sup refund note mid.
        /// </value>
        [ApiMember(Description = "Refund Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcSupRefundNoteMID { get; set; }
        /// <summary>
        /// Gets or sets the item no.
        /// </summary>
        /// <value>
        /// The item no.
        /// </value>
        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }
        /// <summary>
        /// Gets or sets the ac bill payment method identifier.
        /// </summary>
        /// <value>
        /// The ac bill payment method identifier.
        /// </value>
        [ApiMember(Description = "Bill Payment Method ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcBillPaymentMethodID { get; set; }
        /// <summary>
        /// Gets or sets the item reference number.
        /// </summary>
        /// <value>
        /// The item reference number.
        /// </value>
        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ItemReferenceNumber { get; set; }
        /// <summary>
        /// Gets or sets the item remark1.
        /// </summary>
        /// <value>
        /// The item remark1.
        /// </value>
        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }
        /// <summary>
        /// Gets or sets the item currency payment amount.
        /// </summary>
        /// <value>
        /// The item currency payment amount.
        /// </value>
        [ApiMember(Description = "Item Currency Payment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyPaymentAmount { get; set; }
    }

    /// <summary>
    /// AcSupRefundNotePaySimple_Currency
    /// </summary>
    [Alias("AcSupRefundNotePay")]
    public class AcSupRefundNotePaySimple_Currency
    {
        /// <summary>
        /// Gets or sets the ac sup refund note mid.
        /// </summary>
        /// <value>
        /// The ac sup refund note mid.
        /// </value>
        [ApiMember(Description = "Refund Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcSupRefundNoteMID { get; set; }
        /// <summary>
        /// Gets or sets the item no.
        /// </summary>
        /// <value>
        /// The item no.
        /// </value>
        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }
        /// <summary>
        /// Gets or sets the ac bill payment method identifier.
        /// </summary>
        /// <value>
        /// The ac bill payment method identifier.
        /// </value>
        [ApiMember(Description = "Bill Payment Method ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcBillPaymentMethodID { get; set; }
        /// <summary>
        /// Gets or sets the item reference number.
        /// </summary>
        /// <value>
        /// The item reference number.
        /// </value>
        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ItemReferenceNumber { get; set; }
        /// <summary>
        /// Gets or sets the item remark1.
        /// </summary>
        /// <value>
        /// The item remark1.
        /// </value>
        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }
        /// <summary>
        /// Gets or sets the item currency payment amount.
        /// </summary>
        /// <value>
        /// The item currency payment amount.
        /// </value>
        [ApiMember(Description = "Item Currency Payment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyPaymentAmount { get; set; }
    }
}
