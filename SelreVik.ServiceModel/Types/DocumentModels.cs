/*
 * Data rows with no behaviour. Acvw_GetNextDocumentRunningNo is an OrmLite-mapped record, keyed by
 * its PrimaryKey property, that holds document numbering settings and the next candidate number.
 * pfapi70100GetCurrencyAsAtDateRate carries a currency's buy and sell rates.
 * pfapi70110GetSupplierOutstandingDocumentListing mirrors the customer outstanding listing for
 * suppliers. The using directives sit inside the namespace, so they apply only within it.
 */
namespace SelreVik.ServiceModel.Types
{
	using System;
	using System.ComponentModel.DataAnnotations;
	using System.ComponentModel.DataAnnotations.Schema;
	using System.Runtime.Serialization;
	using ServiceStack;
	using ServiceStack.DataAnnotations;


	/// <summary>
	/// OrmLite maps this class to a table or view of the same name by default, with AcDocumentAsID
	/// as the key. Every column is a string, including LastNumber and Digit, so any arithmetic or
	/// padding on them needs parsing first. Flag columns such as EnableRunningNumberByYearMonth and
	/// Selected are likewise text.
	/// </summary>
	public class Acvw_GetNextDocumentRunningNo
	{
		[PrimaryKey]
		public string AcDocumentAsID { get; set; }

		public string Prefix { get; set; }

		public string LastNumber { get; set; }

		public string Digit { get; set; }

		public string AcDocumentAsDesc { get; set; }

		public string YearMonthFormat { get; set; }

		public string EnableRunningNumberByYearMonth { get; set; }

		public string Selected { get; set; }

		/// <summary>
		/// NextPossibleNumber and NextPossibleNumberOnly are read as delivered; nothing in this
		/// class derives them from Prefix, LastNumber or Digit.
		/// </summary>
		public string NextPossibleNumber { get; set; }

		public string NextPossibleNumberOnly { get; set; }
	}

	public class pfapi70100GetCurrencyAsAtDateRate
	{
		/// <summary>
		/// The DataType and IsRequired values in ApiMember only document the field for API
		/// consumers. They do not enforce the NVARCHAR(5) length or reject a missing value.
		/// </summary>
		[ApiMember(Description = "Currency ID", DataType = "NVARCHAR(5)", IsRequired = true)]
		[DataMember]
		public string AcCurrencyID { get; set; }

		[ApiMember(Description = "Currency Description", DataType = "NVARCHAR(100)", IsRequired = true)]
		[DataMember]
		public string AcCurrencyDesc { get; set; }

		[ApiMember(Description = "Currency Symbol", DataType = "NVARCHAR(5)", IsRequired = true)]
		[DataMember]
		public string CurrencySymbol { get; set; }

		/// <summary>
		/// NUMERIC(18,6) allows up to six decimal places, which a C# decimal holds without
		/// rounding.
		/// </summary>
		[ApiMember(Description = "Bank Buy Rate", DataType = "NUMERIC(18,6)", IsRequired = true)]
		[DataMember]
		public decimal BankBuyRate { get; set; }

		[ApiMember(Description = "Bank Sell Rate", DataType = "NUMERIC(18,6)", IsRequired = true)]
		[DataMember]
		public decimal BankSellRate { get; set; }
	}

	/// <summary>
	/// Same layout as the customer outstanding listing, with supplier ID and name in place of
	/// customer fields plus a MatchReferenceNumber. Local-currency amounts and document-currency
	/// amounts again come in pairs.
	/// </summary>
	public class pfapi70110GetSupplierOutstandingDocumentListing
	{
		[ApiMember(Description = "Match Document Number")]
		[DataMember]
		public string MatchDocumentNo { get; set; }

		[ApiMember(Description = "Match Document Type")]
		[DataMember]
		public string MatchType { get; set; }

		/// <summary>
		/// This is the only field in the row documented as required, and that flag is documentation
		/// only.
		/// </summary>
		[ApiMember(Description = "Match Reference Number", DataType = "NVARCHAR(40)", IsRequired = true)]
		[DataMember]
		public string MatchReferenceNumber { get; set; }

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

		[ApiMember(Description = "Match Document Supplier ID")]
		[DataMember]
		public string AcSupplierID { get; set; }

		[ApiMember(Description = "Match Document Item Remark 1")]
		[DataMember]
		public string ItemRemark1 { get; set; }

		[ApiMember(Description = "Match Document Supplier Name")]
		[DataMember]
		public string AcSupplierName { get; set; }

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

		/// <summary>
		/// TermDays is an int, so an absent value reads as 0.
		/// </summary>
		[ApiMember(Description = "Term Days")]
		[DataMember]
		public int TermDays { get; set; }

		[ApiMember(Description = "Is Bad Debt Relief. (GST Related). Y/N.")]
		[DataMember]
		public string IsBadDebtRelief { get; set; }

		[ApiMember(Description = "Match Document is an Opening Document. Y/N.")]
		[DataMember]
		public string IsOpenBalance { get; set; }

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
