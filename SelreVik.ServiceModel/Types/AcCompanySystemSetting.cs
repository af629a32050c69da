/*
 * Holds one company's default posting accounts, tax IDs, cent-rounding choices per document type
 * and e-invoice processing settings, linked to a company by an AcCompanyID string. The class has
 * no behaviour, and the account numbers and IDs are plain strings that are not checked here.
 */
using System;
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;
namespace SelreVik.ServiceModel.Types
{
    public class AcCompanySystemSetting
    {
        [DataMember]
        public string AcCompanyID { get; set; }
        [DataMember]
        public string AccountNoTradeDebtorControl { get; set; }
        [DataMember]
        public string AccountNoSales { get; set; }
        [DataMember]
        public string AccountNoSalesReturn { get; set; }
        [DataMember]
        public string AccountNoSalesTax { get; set; }
        [DataMember]
        public string AccountNoSalesDiscount { get; set; }
        [DataMember]
        public string AccountNoGSTOutputControl { get; set; }
        public string AccountNoGSTInputControl { get; set; }
        public string AccountNoBankCharge { get; set; }
        public string AccountNoServiceCharge { get; set; }
        public string AccountNoRoundCent { get; set; }
        public string AccountNoOtherBalance { get; set; }
        public string AccountNoSalesCashCollect { get; set; }
        public string AccountNoServiceChargeGST { get; set; }
        [DataMember]
        public string AcAccountDepartmentID { get; set; }
        [DataMember]
        public string AcAccountJobID { get; set; }
        [DataMember]
        public string AccountNoPurchase { get; set; }
        public string AccountNoPurchaseReturn { get; set; }
        public string AccountNoPurchaseTax { get; set; }
        public string AccountNoPurchaseDiscount { get; set; }
        public string AccountNoTradeDebtorBadDebtControl { get; set; }
        public string AcTaxIDSupplyStandardRate { get; set; }
        public string AcTaxIDRealizedGainLoss { get; set; }
        public string AccountNoTradeCreditorBadDebtControl { get; set; }
        public string AccountNoTradeCreditorControl { get; set; }
        
        /// <summary>
        /// This is stored as a string rather than a bool, so which value means enabled is decided
        /// by the code that reads it.
        /// </summary>
        public string IsEnableEInvoiceMYS { get; set; }

        /// <summary>
        /// Both dates are non-nullable, so an unset range reads as DateTime.MinValue rather than
        /// null, and an unset date cannot be told apart by a null check.
        /// </summary>
        public DateTime EInvoiceMYSEffectiveFromDate { get; set; }

        public DateTime EInvoiceMYSEffectiveToDate { get; set; } 

        /// <summary>
        /// Plain ints default to 0 when not supplied, and this type does not define the unit of the
        /// frequency.
        /// </summary>
        public int EInvoiceMYSProcessFrequency { get; set; } 

        /// <summary>
        /// Cent-rounding options are kept separately for refund notes, credit notes, debit notes
        /// and invoices, so each document type can round differently.
        /// </summary>
        public string CentRoundOptionCusRefundNote { get; set; }

        public int EInvoiceMYSConsolidateByDaysAfterMonth { get; set; }
        [DataMember]
        public string CentRoundOptionCusCreditNote { get; set; }
        [DataMember]
        public string CentRoundOptionCusDebitNote { get; set; }
        [DataMember]
        public string CentRoundOptionCusInvoice { get; set; }
    }
}
