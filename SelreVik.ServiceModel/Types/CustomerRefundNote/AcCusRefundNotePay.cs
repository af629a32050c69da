/*
 * Defines a refund note payment line in two shapes that OrmLite maps to the same
 * AcCusRefundNotePay table: the full class through its own name, and the smaller class through its
 * Alias. Each line points back to its header through AcCusRefundNoteMID and is numbered within it
 * by ItemNo. Neither class computes anything. Payment, local, currency and bank charge amounts and
 * the currency rate are all stored exactly as set. As in the header, the ApiMember types and
 * required flags only document the API and are not enforced.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types.CustomerRefundNote
{
    /// <summary>
    /// With no Alias, OrmLite uses the class name as the table name. That is the same name
    /// AcCusRefundNotePaySimple aliases to, so both classes read and write one table.
    /// </summary>
    public class AcCusRefundNotePay
    {
        /// <summary>
        /// The key comes from the caller. Nothing here generates a GUID, so an unset ID stays null.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(40)", IsRequired = true, Description = "Record ID. Recommend use GUID")]
        [DataMember]
        [PrimaryKey]
        public string AcCusRefundNotePayID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Refund Note Number")]
        [DataMember]
        public string AcCusRefundNoteMID { get; set; }

        /// <summary>
        /// ItemNo is an int while ItemDisplaySeq is a decimal, so the display order can hold
        /// fractional values such as 1.5 and is kept apart from the item number.
        /// </summary>
        [ApiMember(DataType = "INT", IsRequired = true, Description = "Item Number")]
        [DataMember]
        public int ItemNo { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Display Sequence")]
        [DataMember]
        public decimal ItemDisplaySeq { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Bill Payment Method ID")]
        [DataMember]
        public string AcBillPaymentMethodID { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Reference Number")]
        [DataMember]
        public string ItemReferenceNumber { get; set; }

        [ApiMember(DataType = "NVARCHAR(MAX)", IsRequired = true, Description = "Item Remark 1")]
        [DataMember]
        public string ItemRemark1 { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "Item Remark 2. RichText format")]
        [DataMember]
        public string ItemRemark2 { get; set; }

        /// <summary>
        /// A decimal starts at 0, so an unassigned rate stays 0, not the documented 1. Nothing in
        /// this class applies that default.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,6)", IsRequired = true, Description = "Currency Rate. Default to 1")]
        [DataMember]
        public decimal ItemCurrencyRate { get; set; }

        /// <summary>
        /// The bank charge is a separate amount with its own account in AccountNoBankCharge.
        /// Nothing here adds it to or subtracts it from the payment amounts.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Bank Charge Amount")]
        [DataMember]
        public decimal ItemBankCharge { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Payment Amount")]
        [DataMember]
        public decimal ItemPaymentAmount { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Create By")]
        [DataMember]
        public string CreateBy { get; set; }

        [ApiMember(DataType = "DATETIME", IsRequired = true, Description = "Create Date")]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Edit By")]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(DataType = "DATETIME", IsRequired = true, Description = "Edit Date")]
        [DataMember]
        public DateTime EditDate { get; set; }

        [ApiMember(DataType = "INT", IsRequired = true, Description = "Record Stamp. Set to 0")]
        [DataMember]
        public int Stamp { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Company ID")]
        [DataMember]
        public string AcCompanyID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Location ID")]
        [DataMember]
        public string AcLocationID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Account Number. Payment Account.")]
        [DataMember]
        public string AccountNoPayment { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Account Number. Bank Charge Account.")]
        [DataMember]
        public string AccountNoBankCharge { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Account Department ID. Eg: COM")]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Account Job ID. Eg: NA")]
        [DataMember]
        public string AcAccountJobID { get; set; }

        /// <summary>
        /// Y/N flags are one-character strings, not bools, and they are null when unset.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(1)", IsRequired = true, Description = "Is Payment Void. (Y/N)")]
        [DataMember]
        public string IsPaymentVoid { get; set; }

        /// <summary>
        /// This date is nullable, unlike CreateDate and EditDate, so a missing payment date stays
        /// null instead of becoming DateTime.MinValue. The same holds for the void date below.
        /// </summary>
        [ApiMember(DataType = "DATE", IsRequired = false, Description = "Payment Date")]
        [DataMember]
        public DateTime? PaymentDate { get; set; }

        [ApiMember(DataType = "DATE", IsRequired = false, Description = "Payment Void Date")]
        [DataMember]
        public DateTime? PaymentVoidDate { get; set; }

        /// <summary>
        /// A string is null until set, so the documented N must be assigned explicitly.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(1)", IsRequired = true, Description = "Match Is Active. (Y/N). Always set to N")]
        [DataMember]
        public string MatchIsActive { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "Match Document Type. Leave it blank")]
        [DataMember]
        public string MatchType { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "Match Document Number. Leave it blank")]
        [DataMember]
        public string MatchDocumentNo { get; set; }

        /// <summary>
        /// An int defaults to 0, so the documented value 1 has to be assigned explicitly.
        /// </summary>
        [ApiMember(DataType = "INT", IsRequired = true, Description = "Match Document Item Number. Set to 1")]
        [DataMember]
        public int MatchItemNo { get; set; }

        /// <summary>
        /// The local and currency amounts are stored separately. Nothing here derives either from
        /// ItemCurrencyRate or from ItemPaymentAmount, so each must be given its own value.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Local Payment Amount")]
        [DataMember]
        public decimal ItemLocalPaymentAmount { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Currency Payment Amount")]
        [DataMember]
        public decimal ItemCurrencyPaymentAmount { get; set; }
    }

    /// <summary>
    /// The Alias points at the same table as the full class. OrmLite reads and writes only the six
    /// columns declared here, so a row loaded into this type carries none of the accounts, dates or
    /// stamps.
    /// </summary>
    [Alias("AcCusRefundNotePay")]
    public class AcCusRefundNotePaySimple
    {
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Refund Note Number")]
        [DataMember]
        public string AcCusRefundNoteMID { get; set; }

        [ApiMember(DataType = "INT", IsRequired = true, Description = "Item Number")]
        [DataMember]
        public int ItemNo { get; set; }
        
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Bill Payment Method ID")]
        [DataMember]
        public string AcBillPaymentMethodID { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", IsRequired = false, Description = "Reference Number")]
        [DataMember]
        public string ItemReferenceNumber { get; set; }

        [ApiMember(DataType = "NVARCHAR(MAX)", IsRequired = true, Description = "Item Remark 1")]
        [DataMember]
        public string ItemRemark1 { get; set; }
        
        /// <summary>
        /// This is the only amount in this shape. The payment amount, local amount, rate and bank
        /// charge exist only on the full class.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Currency Payment Amount")]
        [DataMember]
        public decimal ItemCurrencyPaymentAmount { get; set; }

    }
}
