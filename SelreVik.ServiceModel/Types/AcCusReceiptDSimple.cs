/*
 * Maps a reduced view of the same AcCusReceiptD table. It carries only the key, the receipt
 * number, the matched document, a remark and the three currency amounts that settle an outstanding
 * document. Through OrmLite it reads or writes just these columns. Like AcCusReceiptD, it only
 * stores values and checks none of the rules stated in its descriptions.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.ComponentModel.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// This alias matches the one on AcCusReceiptD, so both classes address the same table.
    /// </summary>
    [Alias("AcCusReceiptD")]
    public class AcCusReceiptDSimple
    {
        [ApiMember(Description = "Record ID. Recommend use GUID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public string AcCusReceiptDID { get; set; }

        [ApiMember(Description = "Receipt Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCusReceiptMID { get; set; }

        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }

        [ApiMember(Description = "Match Document Type. Source of Document: Eg: Customer Invoice", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string MatchType { get; set; }

        [ApiMember(Description = "Match Document Number. Document Number to be knock-off. Eg: Customer Invoice Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string MatchDocumentNo { get; set; }

        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        /// <summary>
        /// For example, an outstanding amount of 1000.00 with 400.00 applied leaves a balance of
        /// 600.00.
        /// </summary>
        [ApiMember(Description = "Item Currency Amount. Current outstanding amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyAmount { get; set; }

        [ApiMember(Description = "Item Currency Applied Amount. Amount used to knock-off the oustanding amount. Applied amount should not greater than outstanding amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyAppliedAmount { get; set; }

        /// <summary>
        /// Applying 1200.00 against 1000.00 would give a balance of -200.00, which the description
        /// rules out. Nothing here computes or rejects that value.
        /// </summary>
        [ApiMember(Description = "Item Currency Balance Amount. Balance amount after knock-off the outstanding amount. (ItemCurrencyBalanceAmount = ItemCurrencyAmount - ItemCurrencyAppliedAmount). Should not have negative balance.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyBalanceAmount { get; set; }

    }
}
