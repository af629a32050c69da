/*
 * Plain data shapes with no logic of their own, filled and read by ServiceStack serialization.
 * DocumentStockMatchInfo reports how much of a document line's stock quantity is still open for
 * matching. pfapi70060GetCustomerOutstandingDocumentListing is one row of a customer's outstanding
 * documents, with amounts in both local and document currency. MyInvoisEndpoints carries a single
 * version string. The ApiMember descriptions surface in ServiceStack's generated API metadata but
 * do not check values.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;

namespace SelreVik.ServiceModel.Types
{
	/// <summary>
	/// The three quantities are set by whoever fills the object, and nothing here keeps them
	/// consistent. By the ItemBalanceQuantity description, 10 ordered with 4 matched leaves a
	/// balance of 6.
	/// </summary>
	public class DocumentStockMatchInfo
	{
		[ApiMember( Description = "Document Number" )]
		[DataMember]
		public string DocumentNo { get; set; }

		/// <summary>
		/// Because this is an int, a line number that is never set reads as 0 rather than null.
		/// </summary>
		[ApiMember( Description = "Item Number" )]
		[DataMember]
		public int ItemNo { get; set; }

		[ApiMember( Description = "Company ID" )]
		[DataMember]
		public string AcCompanyID { get; set; }

		[ApiMember( Description = "Stock ID" )]
		[DataMember]
		public string AcStockID { get; set; }

		[ApiMember( Description = "Stock UOM ID" )]
		[DataMember]
		public string AcStockUOMID { get; set; }

		[ApiMember( Description = "Stock Description 1" )]
		[DataMember]
		public string StockDescription1 { get; set; }

		[ApiMember( Description = "Item Quantity. Original Quantity" )]
		[DataMember]
		public decimal ItemQuantity { get; set; }

		[ApiMember( Description = "Item Balance Quantity indicate outstanding quantity that matchable (ItemBalanceQuantity = ItemQuantity - TotalMatchQuantity)" )]
		[DataMember]
		public decimal ItemBalanceQuantity { get; set; }

		[ApiMember( Description = "Total Quantity being matched" )]
		[DataMember]
		public decimal TotalMatchQuantity { get; set; }
	}

	/// <summary>
	/// Holds only one settable string, with no defaults or checks.
	/// </summary>
	public class MyInvoisEndpoints
	{
		public string EInvoiceVersion { get; set; }
	}

	/// <summary>
	/// Amounts come in pairs. Item*Amount fields are stated in local currency, and
	/// ItemCurrency*Amount fields are in the currency named by AcCurrencyID, using the rate in
	/// MatchDocumentCurrencyRate.
	/// </summary>
	public class pfapi70060GetCustomerOutstandingDocumentListing
	{
		[ApiMember(Description = "Match Document Number")]
		[DataMember]
		public string MatchDocumentNo { get; set; }

		[ApiMember(Description = "Match Document Type")]
		[DataMember]
		public string MatchType { get; set; }

		/// <summary>
		/// DateTime is non-nullable, so an unset date reads as DateTime.MinValue.
		/// </summary>
		[ApiMember(Description = "Match Document Date")]
		[DataMember]
		public DateTime MatchDocumentDate { get; set; }

		[ApiMember(Description = "Match Document Currency ID")]
		[DataMember]
		public string AcCurrencyID { get; set; }

		[ApiMember(Description = "Match Document Currency Rate")]
		[DataMember]
		public decimal MatchDocumentCurrencyRate { get; set; }

		[ApiMember(Description = "Match Document Location ID")]
		[DataMember]
		public string MatchDocumentAcLocationID { get; set; }

		[ApiMember(Description = "Match Document Customer ID")]
		[DataMember]
		public string AcCustomerID { get; set; }

		[ApiMember(Description = "Match Document Item Remark 1")]
		[DataMember]
		public string ItemRemark1 { get; set; }

		[ApiMember(Description = "Match Document Customer Name")]
		[DataMember]
		public string AcCustomerName { get; set; }

		[ApiMember(Description = "Match Document Item Amount (Outstanding Amount) (Local Currency Amount)")]
		[DataMember]
		public decimal ItemAmount { get; set; }

		[ApiMember(Description = "Match Document Item Balance Amount (Applicable Amount) (Local Currency Amount)")]
		[DataMember]
		public decimal ItemBalanceAmount { get; set; }

		[ApiMember(Description = "Match Document Item Amount (Outstanding Amount)")]
		[DataMember]
		public decimal ItemCurrencyAmount { get; set; }

		[ApiMember(Description = "Match Document Item Balance Amount (Applicable Amount)")]
		[DataMember]
		public decimal ItemCurrencyBalanceAmount { get; set; }

		[ApiMember(Description = "Term ID")]
		[DataMember]
		public string AcTermID { get; set; }

		[ApiMember(Description = "Term Days")]
		[DataMember]
		public int TermDays { get; set; }

		/// <summary>
		/// Y/N flags are plain strings, so readers compare text rather than a bool, and any other
		/// value passes through unchecked.
		/// </summary>
		[ApiMember(Description = "Is Bad Debt Relief. (GST Related). Y/N.")]
		[DataMember]
		public string IsBadDebtRelief { get; set; }

		[ApiMember(Description = "Match Document is an Opening Document. Y/N.")]
		[DataMember]
		public string IsOpenBalance { get; set; }

		/// <summary>
		/// The PDC totals follow the same local versus document currency split as the item amounts.
		/// </summary>
		[ApiMember(Description = "Total Item Applied Amount on PDC. (Local Currency Amount)")]
		[DataMember]
		public decimal TotalItemAppliedAmountOnPDC { get; set; }

		[ApiMember(Description = "Total Item Applied Amount on PDC.")]
		[DataMember]
		public decimal TotalItemCurrencyAppliedAmountOnPDC { get; set; }

		[ApiMember(Description = "Match Document Item Remark 3")]
		[DataMember]
		public string ItemRemark3 { get; set; }
	}

}
