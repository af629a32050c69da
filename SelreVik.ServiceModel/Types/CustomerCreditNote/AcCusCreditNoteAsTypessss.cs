/*
 * Two ServiceStack data classes describe the lines of a customer credit note: each line matches
 * the note against another document and records the amounts applied to it. Both classes map
 * through OrmLite's Alias attribute to the same table, AcCusCreditNoteAs. The first class carries
 * every column. The second reads or writes only the identifying columns, the remark and the
 * currency amounts. Neither class has logic, so the balance and gain/loss relations given in the
 * ApiMember descriptions are kept by whoever fills the objects, not by this code.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types.CustomerCreditNote
{
    #region AutoCompleteSearch
    /// <summary>
    /// The alias names the table, so renaming the class does not move its data; both classes here
    /// must keep the same alias to share rows.
    /// </summary>
    [Alias("AcCusCreditNoteAs")]    
    public class AcCusCreditNoteAs
    {
        /// <summary>
        /// This is the only PrimaryKey in the file, and it is a caller-supplied string rather than
        /// a generated one, so inserting two lines with the same ID fails as a key clash.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(40)", Description = "Record ID. Recommend use GUID", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public string AcCusCreditNoteAsID { get; set; }
        /// <summary>
        /// This holds the credit note number, so every line of one note repeats it; ItemNo tells
        /// the lines of one note apart.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Credit Note Number", IsRequired = true)]
        [DataMember]
        public string AcCusCreditNoteMID { get; set; }
        [ApiMember(DataType = "INT", Description = "Item Number", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }
        /// <summary>
        /// The display sequence is decimal with two places rather than int, so a line can be placed
        /// between two others, for example 1.50 between 1.00 and 2.00, without renumbering.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Display Sequence", IsRequired = true)]
        [DataMember]
        public decimal ItemDisplaySeq { get; set; }
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Match Document Type", IsRequired = true)]
        [DataMember]
        public string MatchType { get; set; }
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Match Document Number", IsRequired = true)]
        [DataMember]
        public string MatchDocumentNo { get; set; }
        /// <summary>
        /// DateTime is a non-nullable value type, so an unset date serialises as DateTime.MinValue
        /// rather than null.
        /// </summary>
        [ApiMember(DataType = "DATE", Description = "Match Document Date", IsRequired = true)]
        [DataMember]
        public DateTime MatchDocumentDate { get; set; }
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Term ID", IsRequired = true)]
        [DataMember]
        public string AcTermID { get; set; }
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Amount", IsRequired = true)]
        [DataMember]
        public decimal ItemAmount { get; set; }
        /// <summary>
        /// In the base amounts the balance is intended to be ItemAmount minus ItemAppliedAmount,
        /// for example 1000.00 - 400.00 = 600.00, but this class computes nothing.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Applied Amount", IsRequired = true)]
        [DataMember]
        public decimal ItemAppliedAmount { get; set; }
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Balance Amount", IsRequired = true)]
        [DataMember]
        public decimal ItemBalanceAmount { get; set; }
        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Item Remark 1", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Item Remark 2. RichText format", IsRequired = false)]
        [DataMember]
        public string ItemRemark2 { get; set; }
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Create By", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }
        [ApiMember(DataType = "DATETIME", Description = "Create Date", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Edit By", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }
        [ApiMember(DataType = "DATETIME", Description = "Edit Date", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }
        /// <summary>
        /// The description asks callers to send 0 here.
        /// </summary>
        [ApiMember(DataType = "INT", Description = "Record Stamp. Set to 0", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }        
        /// <summary>
        /// The rate has six decimal places, while the amounts have two, so a rate such as 4.123456
        /// fits without rounding; 1 is the default for same-currency lines.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,6)", Description = "Currency Rate. Default to 1", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyRate { get; set; }
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Currency Amount", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyAmount { get; set; }
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Currency Applied Amount", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyAppliedAmount { get; set; }
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Currency Balance Amount", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyBalanceAmount { get; set; }
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Currency Exchange (Gain Amount)", IsRequired = true)]
        [DataMember]
        public decimal ItemExchangeGainAmount { get; set; }
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Currency Exchange (Loss Amount)", IsRequired = true)]
        [DataMember]
        public decimal ItemExchangeLossAmount { get; set; }
        /// <summary>
        /// For example, gain 12.50 and loss 0.00 give 12.50, while gain 0.00 and loss 3.20 give
        /// -3.20, so the sign shows the direction.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Currency Exchange Gain/Loss Amount = (Gain - Loss Amount)", IsRequired = true)]
        [DataMember]
        public decimal ItemExchangeGainLossAmount { get; set; }
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Tax ID for Realized Gain & Loss. Leave it blank", IsRequired = false)]
        [DataMember]
        public string AcTaxIDRealizedGainLoss { get; set; }
        /// <summary>
        /// This rate belongs to the matched document and is kept apart from ItemCurrencyRate, so
        /// the two rates can differ.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,6)", Description = "Match Document Currency Rate", IsRequired = true)]
        [DataMember]
        public decimal MatchDocumentCurrencyRate { get; set; }
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Match Document Customer ID.", IsRequired = true)]
        [DataMember]
        public string AcCustomerID { get; set; }
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Match Document Location ID.", IsRequired = true)]
        [DataMember]
        public string MatchDocumentAcLocationID { get; set; }
    }
    #endregion

    #region AutoCompleteSearch
    /// <summary>
    /// This is a narrower view of the same table: columns such as the ID, dates, audit fields,
    /// rates and gain/loss amounts are left out, so a query through this class neither reads nor
    /// sets them.
    /// </summary>
    [Alias("AcCusCreditNoteAs")]    
    public class AcCusCreditNoteAsSimple
    {        
        /// <summary>
        /// Together with ItemNo, this identifies the line, because the primary key column is not in
        /// this view.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Credit Note Number", IsRequired = true)]
        [DataMember]
        public string AcCusCreditNoteMID { get; set; }
        [ApiMember(DataType = "INT", Description = "Item Number", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Match Document Type", IsRequired = true)]
        [DataMember]
        public string MatchType { get; set; }
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Match Document Number", IsRequired = true)]
        [DataMember]
        public string MatchDocumentNo { get; set; }
        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Item Remark 1. Match Document Remark", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }        
        /// <summary>
        /// Here the description treats the amount as the matched document's current outstanding
        /// amount.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Currency Amount. Current outstanding amount.", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyAmount { get; set; }
        /// <summary>
        /// The description says the applied amount should stay at or below the outstanding
        /// ItemCurrencyAmount, but nothing in this class checks it.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Currency Applied Amount. Amount used to knock-off the oustanding amount. Applied amount should not greater than outstanding amount.", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyAppliedAmount { get; set; }
        /// <summary>
        /// For example, an outstanding amount of 500.00 with 200.00 applied gives a balance of
        /// 300.00; applying more than the outstanding amount would give the negative balance that
        /// the description rules out.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Currency Balance Amount. Balance amount after knock-off the outstanding amount. (ItemCurrencyBalanceAmount = ItemCurrencyAmount - ItemCurrencyAppliedAmount). Should not have negative balance.", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyBalanceAmount { get; set; }        
    }
    #endregion

}
