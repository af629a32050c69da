/*
 * Declares the storage and transfer shapes for customer receipts: one header row, plus payment
 * lines that link to it through AcCusReceiptMID. Alias attributes map each class to its table name
 * for OrmLite, and PrimaryKey marks the key column where one is declared. The ApiMember text
 * records each field's SQL type and whether it is required; it is API metadata only, and nothing
 * here checks lengths or requiredness. The classes hold no logic, so every amount and flag is
 * whatever the caller sets.
 */
using System;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.Model;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    #region AcCusReceiptM

    /// <summary>
    /// Alias ties this class to the AcCusReceiptM table, so OrmLite reads and writes that table
    /// even though the class name ends in Simple.
    /// </summary>
    [Alias("AcCusReceiptM")]
    public class AcCusReceiptMSimple
    {

        /// <summary>
        /// The receipt number is the key of the header row. Each payment line carries the same
        /// value in its own AcCusReceiptMID.
        /// </summary>
        [ApiMember(Description = "Receipt Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcCusReceiptMID { get; set; }

        [ApiMember(Description = "Customer ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCustomerID { get; set; }

        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }

        [ApiMember(Description = "Receipt Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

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

        [ApiMember(Description = "Receipt Type ID (CUSTOMER RECEIPT)", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCusReceiptTypeID { get; set; }

        /// <summary>
        /// Nothing here fills Payee from the customer. The default to the customer name in the
        /// description has to be applied by whoever builds the row.
        /// </summary>
        [ApiMember(Description = "Payee Name. Default to Customer Name", DataType = "NVARCHAR(100)", IsRequired = true)]
        [DataMember]
        public string Payee { get; set; }

        [ApiMember(Description = "Salesman ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcSalesmanID { get; set; }

        [ApiMember(Description = "Total Item Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemCurrencyAmount { get; set; }

        /// <summary>
        /// Applied, balance, payment and unapplied amounts are separate stored fields, and none is
        /// derived from the others. With a payment of 500.00 and 320.00 applied, the described
        /// balance would be 500.00 - 320.00 = 180.00, and the caller has to set it.
        /// </summary>
        [ApiMember(Description = "Total Applied Amount. Total knock-off amount that applied to outstanding invoices.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemCurrencyAppliedAmount { get; set; }

        [ApiMember(Description = "Total Balance Amount. (DocumentPaymentCurrencyAmount - DocumentItemCurrencyAppliedAmount).", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemCurrencyBalanceAmount { get; set; }

        [ApiMember(Description = "Total Payment Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentPaymentCurrencyAmount { get; set; }

        /// <summary>
        /// A decimal field that is never set stays 0, so a header built without totals reports zero
        /// amounts rather than failing.
        /// </summary>
        [ApiMember(Description = "Total Unapplied Amount. It would be Advanced Amount. Balance amount after knock-off amount to outstanding invoice amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentUnappliedCurrencyAmount { get; set; }
    }

    #endregion

    #region AcCusReceiptPay
    /// <summary>
    /// The full payment-line shape, mapped to the AcCusReceiptPay table with every column,
    /// including the audit, account and matching fields.
    /// </summary>
    [Alias("AcCusReceiptPay")]
    public class AcCusReceiptPay
    {
        /// <summary>
        /// The line's own key is separate from the receipt number. A GUID written as text is 36
        /// characters, which fits the declared NVARCHAR(40).
        /// </summary>
        [ApiMember(Description = "Record ID. Recommend use GUID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcCusReceiptPayID { get; set; }

        /// <summary>
        /// Foreign reference to the header's AcCusReceiptMID. It groups the lines of one receipt,
        /// and OrmLite enforces no link because no reference attribute is declared.
        /// </summary>
        [ApiMember(Description = "Receipt Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCusReceiptMID { get; set; }

        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }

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
        /// An unset decimal is 0, not the described default of 1, so a caller must assign the rate
        /// explicitly.
        /// </summary>
        [ApiMember(Description = "Currency Rate. Default to 1", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyRate { get; set; }

        [ApiMember(Description = "Bank Charge Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemBankCharge { get; set; }

        [ApiMember(Description = "Payment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemPaymentAmount { get; set; }

        [ApiMember(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }

        /// <summary>
        /// CreateDate and EditDate are non-nullable, so a row built without them carries
        /// DateTime.MinValue.
        /// </summary>
        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(Description = "Edit By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(Description = "Edit Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// The described rule is to write 0 here. No code in this class changes the stamp.
        /// </summary>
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
        /// Two accounts are held because one line posts both the payment amount and the bank charge
        /// amount.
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
        /// The Y/N flags are one-character strings, not bools, so any other string or null is also
        /// representable.
        /// </summary>
        [ApiMember(Description = "Is Payment Void. (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsPaymentVoid { get; set; }

        /// <summary>
        /// The payment and void dates are nullable, so an unvoided or undated line stores null
        /// instead of a placeholder date.
        /// </summary>
        [ApiMember(Description = "Payment Date", DataType = "DATE", IsRequired = false)]
        [DataMember]
        public DateTime? PaymentDate { get; set; }

        [ApiMember(Description = "Payment Void Date", DataType = "DATE", IsRequired = false)]
        [DataMember]
        public DateTime? PaymentVoidDate { get; set; }

        /// <summary>
        /// The matching fields come with fixed guidance in their descriptions (N, blank, blank, 1).
        /// The class sets none of them, so MatchItemNo is 0 and the strings are null unless a
        /// caller assigns them.
        /// </summary>
        [ApiMember(Description = "Match Is Active. (Y/N). Always set to N", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string MatchIsActive { get; set; }

        [ApiMember(Description = "Match Document Type. Leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string MatchType { get; set; }

        [ApiMember(Description = "Match Document Number. Leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string MatchDocumentNo { get; set; }

        [ApiMember(Description = "Match Document Item Number. Set to 1", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int MatchItemNo { get; set; }

        /// <summary>
        /// Local and currency payment amounts are stored side by side. No conversion through
        /// ItemCurrencyRate happens in this type.
        /// </summary>
        [ApiMember(Description = "Item Local Payment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalPaymentAmount { get; set; }

        [ApiMember(Description = "Item Currency Payment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyPaymentAmount { get; set; }

    }
    #endregion

    #region AcCusReceiptPay
    /// <summary>
    /// A reduced view of the same AcCusReceiptPay table with six of its columns. It has no
    /// PrimaryKey attribute and no AcCusReceiptPayID, so a line is identified by receipt number and
    /// ItemNo.
    /// </summary>
    [Alias("AcCusReceiptPay")]
    public class AcCusReceiptPaySimple
    {
        [ApiMember(Description = "Receipt Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCusReceiptMID { get; set; }

        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }

        [ApiMember(Description = "Bill Payment Method ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcBillPaymentMethodID { get; set; }

        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ItemReferenceNumber { get; set; }

        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        /// <summary>
        /// Only the currency amount is carried here. Local amount, rate and bank charge are absent
        /// from this shape.
        /// </summary>
        [ApiMember(Description = "Item Currency Payment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyPaymentAmount { get; set; }

    }
    #endregion
}
