/*
 * Holds the payment lines of a cash sales document in two shapes, each tied to the header in
 * AcCSMSimple by the same DocumentNo. AcCSMPaymentSimple maps to Acvw_apiAcCSMPayment and marks
 * both DocumentNo and ItemNo as keys. AcCSMPayment maps to the AcCSMPayment table and gives
 * OrmLite one key by joining those two values. The full shape adds BankCharges and the simple one
 * adds PaymentType; neither has behavior beyond its properties.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    [Alias("Acvw_apiAcCSMPayment")]
    public class AcCSMPaymentSimple
    {
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Cash Sales Number", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        [Required]
        public string DocumentNo { get; set; }

        /// <summary>
        /// ItemNo is held as a string, so comparisons and sorting are textual: "10" sorts before
        /// "2", and "01" and "1" count as different items.
        /// </summary>
        [ApiMember(DataType = "INTEGER", Description = "Item Number", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        [Required]
        public string ItemNo { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Payment Code", IsRequired = true)]
        [DataMember]
        public string AcPaymentCode { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Payment Amount", IsRequired = true)]
        [DataMember]
        public decimal Amount { get; set; }

        [ApiMember(DataType = "NVARCHAR(50)", Description = "Card Number. Credit Card Number", IsRequired = false)]
        [DataMember]
        public string CardNo { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Approval Code. Bank or E-Wallet Approval Code", IsRequired = false)]
        [DataMember]
        public string ApprovalCode { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Bank Name", IsRequired = false)]
        [DataMember]
        public string BankName { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Card Holder Name", IsRequired = false)]
        [DataMember]
        public string CardName { get; set; }

        [ApiMember(DataType = "NVARCHAR(50)", Description = "EWallet Payment Type", IsRequired = false)]
        [DataMember]
        public string EwalletPaymentType { get; set; }

        [ApiMember(DataType = "NVARCHAR(10)", Description = "Internal Verification Used. Leave it blank. CASH;CARD;OTHER (OTHER; VOUCHER; 88UNIFIED; BOOST; FASSPAY; INCARD; SARAWAKPAY; SHOPPE2GO; WECHATPAY)", IsRequired = false)]
        public string PaymentType { get; set; }
    }

    [Alias("AcCSMPayment")]
    public class AcCSMPayment
    {
        /// <summary>
        /// The key is computed on every read from DocumentNo and ItemNo; for example "CS001" and
        /// "3" give "CS001|3". A null part becomes empty, so a null DocumentNo with ItemNo "3"
        /// gives "|3". With no setter, the key always follows the two parts, which must be set
        /// before a save or lookup. Keys stay distinct only while neither part contains "|".
        /// </summary>
        [ApiMember(Description="Workaround Composite Keys with ORMLite", DataType="NVARCHAR(40)", IsRequired=true)]
        [DataMember]
        [PrimaryKey]
        [Required]
        public string AcCSMPaymentID => DocumentNo + "|" + ItemNo;

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Cash Sales Number", IsRequired = true)]
        [DataMember]
        [Required]
        public string DocumentNo { get; set; }

        [ApiMember(DataType = "INTEGER", Description = "Item Number", IsRequired = true)]
        [DataMember]
        [Required]
        public string ItemNo { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Payment Code", IsRequired = true)]
        [DataMember]
        public string AcPaymentCode { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Payment Amount", IsRequired = true)]
        [DataMember]
        public decimal Amount { get; set; }

        [ApiMember(DataType = "NVARCHAR(50)", Description = "Card Number. Credit Card Number", IsRequired = false)]
        [DataMember]
        public string CardNo { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Approval Code. Bank or E-Wallet Approval Code", IsRequired = false)]
        [DataMember]
        public string ApprovalCode { get; set; }

        /// <summary>
        /// BankCharges exists only in this shape and defaults to 0 when unset. Copying a line to
        /// AcCSMPaymentSimple drops it, and copying back leaves it at 0.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Bank Charges Amount", IsRequired = true)]
        [DataMember]
        public decimal BankCharges { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Bank Name", IsRequired = false)]
        [DataMember]
        public string BankName { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Card Holder Name", IsRequired = false)]
        [DataMember]
        public string CardName { get; set; }

        [ApiMember(DataType = "NVARCHAR(50)", Description = "EWallet Payment Type", IsRequired = false)]
        [DataMember]
        public string EwalletPaymentType { get; set; }
    }
}
