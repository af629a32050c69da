/*
 * Holds three ServiceStack model classes for rows of the supplier credit note matching table, each
 * tagged with the same OrmLite Alias so any of them can read or write that table. The first class
 * carries the record ID as primary key plus the match, account, amount, audit and multi-currency
 * fields, while the two lighter classes expose only the credit note link, the matched document and
 * its currency amounts. ApiMember attributes only feed ServiceStack's metadata with descriptions,
 * SQL types and required flags. The properties are plain values set by callers, with no
 * computation or validation in these classes.
 */
using System;
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types.SupplierCreditNote
{
    #region AcSupCreditNoteAs

    /// <summary>
    /// Full row shape; the Alias fixes the table name OrmLite uses, so renaming the class would not
    /// change the table it maps to.
    /// </summary>
    [Alias("AcSupCreditNoteAs")]
    public class AcSupCreditNoteAs
    {
        #region AcSupCreditNoteAs

        /// <summary>
        /// Marked PrimaryKey, so OrmLite identifies the row by this string on updates and deletes;
        /// nothing here generates it, so the caller must fill it before saving.
        /// </summary>
        [ApiMember(Description = "Record ID. Recommend use GUID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public string AcSupCreditNoteAsID { get; set; }

        /// <summary>
        /// Ties the line to its parent credit note through the note number, not through this
        /// table's own primary key.
        /// </summary>
        [ApiMember(Description = "Credit Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcSupCreditNoteMID { get; set; }

        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }

        /// <summary>
        /// Stored as a two-place decimal rather than an int, so a line can be placed between
        /// others, e.g. 1.50 sorts between 1.00 and 2.00, without changing ItemNo.
        /// </summary>
        [ApiMember(Description = "Item Display Sequence", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemDisplaySeq { get; set; }

        /// <summary>
        /// Together with MatchDocumentNo this names the supplier document that this line is applied
        /// against.
        /// </summary>
        [ApiMember(Description = "Match Document Type", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string MatchType { get; set; }

        [ApiMember(Description = "Match Document Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string MatchDocumentNo { get; set; }

        [ApiMember(Description = "Match Reference Number", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        public string MatchReferenceNumber { get; set; }

        [ApiMember(Description = "Account No Item", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        public string AccountNoItem { get; set; }

        [ApiMember(Description = "Account No GST", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        public string AccountNoGST { get; set; }

        /// <summary>
        /// DateTime is not nullable, so a date left unset is sent as DateTime.MinValue instead of
        /// null; the same holds for CreateDate and EditDate.
        /// </summary>
        [ApiMember(Description = "Match Document Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime MatchDocumentDate { get; set; }

        [ApiMember(Description = "Term ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcTermID { get; set; }

        /// <summary>
        /// The base-currency amount, applied and balance fields are independent properties; keeping
        /// balance equal to amount minus applied is up to the caller.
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
        /// An int already starts at 0, so a new instance meets the described value unless a caller
        /// changes it.
        /// </summary>
        [ApiMember(Description = "Record Stamp. Set to 0", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }

        #region Multi-Currency
        /// <summary>
        /// Nothing in the class assigns the default of 1 from the description; a new instance holds
        /// 0 until the caller sets the rate.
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
        /// Not derived from the two fields above; the caller must keep them consistent, e.g. gain
        /// 15.00 and loss 4.00 give 11.00, gain 0 and loss 6.50 give -6.50.
        /// </summary>
        [ApiMember(Description = "Item Currency Exchange Gain/Loss Amount = (Gain - Loss Amount)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemExchangeGainLossAmount { get; set; }

        /// <summary>
        /// Optional and a reference type, so it may be null when left blank.
        /// </summary>
        [ApiMember(Description = "Tax ID for Realized Gain & Loss. Leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcTaxIDRealizedGainLoss { get; set; }

        /// <summary>
        /// Kept beside ItemCurrencyRate with the same six-decimal precision, so the line's rate and
        /// the matched document's rate can differ.
        /// </summary>
        [ApiMember(Description = "Match Document Currency Rate", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal MatchDocumentCurrencyRate { get; set; }

        [ApiMember(Description = "Match Document Location ID.", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string MatchDocumentAcLocationID { get; set; }
        #endregion
        #endregion
    }
    
    #endregion

    /// <summary>
    /// A slim view of the same table with no PrimaryKey, ID, account, date, audit or rate members;
    /// it carries only what is needed to say which document a credit note line is applied to and by
    /// how much.
    /// </summary>
    [Alias("AcSupCreditNoteAs")]
    public class AcSupCreditNoteAsSimple_Currency
    {
        [ApiMember(Description = "Credit Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcSupCreditNoteMID { get; set; }

        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }

        [ApiMember(Description = "Match Document Type", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string MatchType { get; set; }

        [ApiMember(Description = "Match Document Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string MatchDocumentNo { get; set; }

        [ApiMember(Description = "Match Reference Number", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        public string MatchReferenceNumber { get; set; }

        [ApiMember(Description = "Item Remark 1. Match Document Remark", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        /// <summary>
        /// In this view the currency amount is the outstanding amount of the matched document, not
        /// a base-currency figure.
        /// </summary>
        [ApiMember(Description = "Item Currency Amount. Current outstanding amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyAmount { get; set; }

        /// <summary>
        /// The rule that applied must not exceed outstanding is stated only in the description; no
        /// code here checks it.
        /// </summary>
        [ApiMember(Description = "Item Currency Applied Amount. Amount used to knock-off the oustanding amount. Applied amount should not greater than outstanding amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyAppliedAmount { get; set; }

        /// <summary>
        /// The caller supplies this value; for example an outstanding 500.00 with 120.00 applied
        /// should give 380.00, and applying 600.00 would give -100.00, which the description rules
        /// out.
        /// </summary>
        [ApiMember(Description = "Item Currency Balance Amount. Balance amount after knock-off the outstanding amount. (ItemCurrencyBalanceAmount = ItemCurrencyAmount - ItemCurrencyAppliedAmount). Should not have negative balance.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyBalanceAmount { get; set; }
    }

    /// <summary>
    /// Matches AcSupCreditNoteAsSimple_Currency property for property, including descriptions, and
    /// maps to the same table through the same Alias.
    /// </summary>
    [Alias("AcSupCreditNoteAs")]
    public class AcSupCreditNoteAsSimple
    {
        [ApiMember(Description = "Credit Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcSupCreditNoteMID { get; set; }

        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }

        [ApiMember(Description = "Match Document Type", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string MatchType { get; set; }

        [ApiMember(Description = "Match Document Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string MatchDocumentNo { get; set; }

        [ApiMember(Description = "Match Reference Number", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        public string MatchReferenceNumber { get; set; }

        [ApiMember(Description = "Item Remark 1. Match Document Remark", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        /// <summary>
        /// As in the other slim view, this currency figure is the document's outstanding amount
        /// before this application.
        /// </summary>
        [ApiMember(Description = "Item Currency Amount. Current outstanding amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyAmount { get; set; }

        [ApiMember(Description = "Item Currency Applied Amount. Amount used to knock-off the oustanding amount. Applied amount should not greater than outstanding amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyAppliedAmount { get; set; }

        /// <summary>
        /// The balance is not computed here; with 250.00 outstanding and 250.00 applied the caller
        /// should send 0.00, and any negative result breaks the described rule.
        /// </summary>
        [ApiMember(Description = "Item Currency Balance Amount. Balance amount after knock-off the outstanding amount. (ItemCurrencyBalanceAmount = ItemCurrencyAmount - ItemCurrencyAppliedAmount). Should not have negative balance.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyBalanceAmount { get; set; }

    }
    


   
}
