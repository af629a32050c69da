/*
 * Describes one row of the AcCusCreditNoteAs table for OrmLite and documents each column for the
 * API metadata through ApiMember. Each row ties a credit note line, identified by
 * AcCusCreditNoteMID and ItemNo, to a matched document identified by its type, number and date. It
 * carries amount figures in both base and currency terms, along with the resulting exchange gain
 * and loss. The class holds data only; no method computes or checks any of these values.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack.DataAnnotations;
using ServiceStack;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Alias fixes the table name independently of the class name.
    /// </summary>
    [Alias("AcCusCreditNoteAs")]
    public class AcCusCreditNoteAs
    {
        /// <summary>
        /// The class's only primary key; being a string, it has to be supplied by the caller, since
        /// nothing here generates it.
        /// </summary>
        [ApiMember(Description = "Record ID. Recommend use GUID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcCusCreditNoteAsID { get; set; }

        [ApiMember(Description = "Credit Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCusCreditNoteMID { get; set; }

        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }

        /// <summary>
        /// NUMERIC(18,2) allows fractional positions, so a line can be ordered between
        /// whole-numbered lines, for example 1.50 between 1 and 2.
        /// </summary>
        [ApiMember(Description = "Item Display Sequence", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemDisplaySeq { get; set; }

        [ApiMember(Description = "Match Document Type", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string MatchType { get; set; }

        [ApiMember(Description = "Match Document Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string MatchDocumentNo { get; set; }

        /// <summary>
        /// Non-nullable DateTime, so it holds DateTime.MinValue if never assigned; the same applies
        /// to CreateDate and EditDate.
        /// </summary>
        [ApiMember(Description = "Match Document Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime MatchDocumentDate { get; set; }

        [ApiMember(Description = "Term ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcTermID { get; set; }

        /// <summary>
        /// All amount columns here are NUMERIC(18,2), which allows up to 16 digits before the
        /// decimal point and 2 after it.
        /// </summary>
        [ApiMember(Description = "Item Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemAmount { get; set; }

        [ApiMember(Description = "Item Applied Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemAppliedAmount { get; set; }

        [ApiMember(Description = "Item Balance Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemBalanceAmount { get; set; }

        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        [ApiMember(Description = "Item Remark 2. RichText format", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string ItemRemark2 { get; set; }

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

        /// <summary>
        /// An unassigned int is already 0, so leaving Stamp unset matches the stated value.
        /// </summary>
        [ApiMember(Description = "Record Stamp. Set to 0", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }

        /// <summary>
        /// Unlike Stamp, C# leaves this at 0 when it is unassigned, so callers must set 1
        /// explicitly to get the stated default. NUMERIC(18,6) keeps six fractional digits, for
        /// example 4.123456.
        /// </summary>
        [ApiMember(Description = "Currency Rate. Default to 1", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyRate { get; set; }

        [ApiMember(Description = "Item Currency Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyAmount { get; set; }

        [ApiMember(Description = "Item Currency Applied Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyAppliedAmount { get; set; }

        [ApiMember(Description = "Item Currency Balance Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyBalanceAmount { get; set; }

        [ApiMember(Description = "Item Currency Exchange (Gain Amount)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemExchangeGainAmount { get; set; }

        [ApiMember(Description = "Item Currency Exchange (Loss Amount)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemExchangeLossAmount { get; set; }

        /// <summary>
        /// Worked example: a gain of 5.00 and a loss of 2.00 give 3.00 here, while a gain of 0 and
        /// a loss of 2.00 give -2.00. Nothing in this class computes the value, so the caller must
        /// keep it consistent with the two fields above.
        /// </summary>
        [ApiMember(Description = "Item Currency Exchange Gain/Loss Amount = (Gain - Loss Amount)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemExchangeGainLossAmount { get; set; }

        [ApiMember(Description = "Tax ID for Realized Gain & Loss. Leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcTaxIDRealizedGainLoss { get; set; }

        /// <summary>
        /// Uses the same six-decimal precision as ItemCurrencyRate, but applies to the matched
        /// document rather than to the credit note line.
        /// </summary>
        [ApiMember(Description = "Match Document Currency Rate", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal MatchDocumentCurrencyRate { get; set; }

        /// <summary>
        /// Together with MatchDocumentAcLocationID, this names the customer and location of the
        /// matched document, not of the credit note itself.
        /// </summary>
        [ApiMember(Description = "Match Document Customer ID.", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCustomerID { get; set; }

        [ApiMember(Description = "Match Document Location ID.", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string MatchDocumentAcLocationID { get; set; }
    }
}
