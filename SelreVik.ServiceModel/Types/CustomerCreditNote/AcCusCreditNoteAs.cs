/*
 * Defines two OrmLite-mapped shapes of the AcCusCreditNoteAs table, where each row matches one
 * customer credit note against one document. The full class carries the record key, the match
 * document details, local and foreign-currency amounts, exchange gain and loss, and audit fields.
 * The Simple class maps a subset of the same columns through the same Alias, for callers that only
 * need the match document and its currency amounts. The two classes share no code or state; they
 * are linked only by the table name and the column names they have in common.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types.CustomerCreditNote
{
    /// <summary>
    /// To store selected invoices ids. These invoice ids will be calculated and return outstanding values. User able to apply the amount. 
    /// </summary>
    [Alias("AcCusCreditNoteAs")]
    public class AcCusCreditNoteAs
    {
        /// <summary>
        /// The key is a string the caller supplies, not a database-generated value, so every insert
        /// must set a unique ID before saving. The DataType and IsRequired values in ApiMember only
        /// describe the field in the API metadata: OrmLite derives column types from the CLR
        /// property types, and nothing here enforces the lengths or required flags.
        /// </summary>
        [ApiMember(Description = "Record ID. Recommend use GUID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcCusCreditNoteAsID { get; set; }

        /// <summary>
        /// This field is not part of the primary key, so many rows can carry the same credit note
        /// number.
        /// </summary>
        [ApiMember(Description = "Credit Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCusCreditNoteMID { get; set; }

        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }

        /// <summary>
        /// Because this is a decimal, a row can be ordered between two others without renumbering;
        /// for example, 1.50 sorts between 1.00 and 2.00.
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
        /// The date is non-nullable, so a row whose date was never set holds DateTime.MinValue
        /// rather than null; the same holds for CreateDate and EditDate.
        /// </summary>
        [ApiMember(Description = "Match Document Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime MatchDocumentDate { get; set; }

        [ApiMember(Description = "Term ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcTermID { get; set; }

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

        [ApiMember(Description = "Record Stamp. Set to 0", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }

        /// <summary>
        /// A decimal property starts at 0, not 1, so a caller that skips this property stores a
        /// rate of 0 unless it sets the documented default itself.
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

        /// <summary>
        /// Nothing in this class computes the balance. Callers must keep it equal to
        /// ItemCurrencyAmount minus ItemCurrencyAppliedAmount, as the Simple class describes; for
        /// example, 500.00 minus 120.00 gives 380.00.
        /// </summary>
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
        /// This value is stored next to its two parts and is not derived by a getter, so all three
        /// must be set together. For example, a gain of 15.00 and a loss of 4.00 give 11.00, and a
        /// loss larger than the gain gives a negative value.
        /// </summary>
        [ApiMember(Description = "Item Currency Exchange Gain/Loss Amount = (Gain - Loss Amount)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemExchangeGainLossAmount { get; set; }

        [ApiMember(Description = "Tax ID for Realized Gain & Loss. Leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcTaxIDRealizedGainLoss { get; set; }

        [ApiMember(Description = "Match Document Currency Rate", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal MatchDocumentCurrencyRate { get; set; }

        [ApiMember(Description = "Match Document Customer ID.", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCustomerID { get; set; }

        [ApiMember(Description = "Match Document Location ID.", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string MatchDocumentAcLocationID { get; set; }

    }

    /// <summary>
    /// Minimal DTO for Applied Credit Note: only fields needed for credit note as-against matching.
    /// </summary>
    [Alias("AcCusCreditNoteAs")]
    public class AcCusCreditNoteAsSimple
    {
        /// <summary>
        /// Because this class shares the table Alias, reads through it fill only these columns of
        /// AcCusCreditNoteAs rows. It has no AcCusCreditNoteAsID property, so it cannot carry a
        /// row's record key.
        /// </summary>
        [ApiMember(Description = "Credit Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCusCreditNoteMID { get; set; }

        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }

        [ApiMember(Description = "Match Document Type", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string MatchType { get; set; }

        [ApiMember(Description = "Match Document Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string MatchDocumentNo { get; set; }

        [ApiMember(Description = "Item Remark 1. Match Document Remark", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        [ApiMember(Description = "Item Currency Amount. Current outstanding amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyAmount { get; set; }

        /// <summary>
        /// The limits in these descriptions are not checked by this class. With 500.00 outstanding,
        /// applying 120.00 leaves 380.00, while applying 600.00 would give -100.00, the negative
        /// balance the descriptions rule out.
        /// </summary>
        [ApiMember(Description = "Item Currency Applied Amount. Amount used to knock-off the oustanding amount. Applied amount should not greater than outstanding amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyAppliedAmount { get; set; }

        [ApiMember(Description = "Item Currency Balance Amount. Balance amount after knock-off the outstanding amount. (ItemCurrencyBalanceAmount = ItemCurrencyAmount - ItemCurrencyAppliedAmount). Should not have negative balance.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyBalanceAmount { get; set; }
    }
}
