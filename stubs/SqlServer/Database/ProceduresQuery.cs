// Stand-in for the accounting database's stored procedures (SQL Server): query procedures, result sets computed from the tables.
namespace SqlServerStandIn;

/// <summary>
/// Serves named stored-procedure calls by running a query over the tables and handing its rows to
/// the call as the result set; every method returns 0. Each method is bound to a procedure name and
/// its argument names by the Procedure attribute, reads arguments through PArg by position or by
/// name, and passes them to c.Result as named parameters. Shared SQL fragments feed several
/// methods: Matched sums the quantities that later document lines take over, Lines picks the detail
/// table for a match type, SalesLines joins invoices with cash sales, and PromotionFrom,
/// PromotionColumns and Modifiers build the promotion and partner-menu queries.
/// </summary>
public static class QueryProcedures
{
	// Quantity of a document line already taken over by later documents (their lines that match it).
	static readonly string[] MatchingLines = { "AcCusQuotationD", "AcCusSalesOrderD", "AcCusDeliveryOrderD", "AcCusInvoiceD", "AcCSD", "AcCusCreditNoteD", "AcCusDebitNoteD",
		"AcCusRefundNoteD", "AcSupPurchaseOrderD", "AcSupGoodsReceiveNoteD", "AcSupGoodsReturnNoteD", "AcSupInvoiceD", "AcSupCreditNoteD", "AcSupDebitNoteD", "AcSupRefundNoteD",
		"AcStockTransitD", "AcStockTransferD" };
	static string Matched(string type, string no, string item) => "IFNULL((SELECT SUM(q) FROM (" + string.Join(" UNION ALL ", MatchingLines.Select(t =>
		$"SELECT ItemQuantity AS q FROM {t} WHERE MatchType = {type} AND MatchDocumentNo = {no} AND MatchItemNo = {item} AND IFNULL(MatchIsActive, 'Y') = 'Y'")) + ")), 0)";

	// Matchable document lines by match type.
	static readonly Dictionary<string, (string D, string M)> Lines = new(StringComparer.OrdinalIgnoreCase)
	{
		["Quotation"] = ("AcCusQuotationD", "AcCusQuotationMID"), ["Sales Order"] = ("AcCusSalesOrderD", "AcCusSalesOrderMID"),
		["Delivery Order"] = ("AcCusDeliveryOrderD", "AcCusDeliveryOrderMID"), ["Customer Invoice"] = ("AcCusInvoiceD", "AcCusInvoiceMID"),
		["Purchase Order"] = ("AcSupPurchaseOrderD", "AcSupPurchaseOrderMID"), ["Goods Receive Note"] = ("AcSupGoodsReceiveNoteD", "AcSupGoodsReceiveNoteMID"),
		["Supplier Invoice"] = ("AcSupInvoiceD", "AcSupInvoiceMID"), ["Stock Transit"] = ("AcStockTransitD", "AcStockTransitMID"),
	};

	[Procedure("pfGetDocumentStockMatchInfo", "MatchType", "MatchDocumentNo", "MatchItemNo")]
	public static int DocumentStockMatchInfo(ProcCall c)
	{
		string type = PArg.S(c, 0, "MatchType"), no = PArg.S(c, 1, "MatchDocumentNo");
		var item = PArg.I(c, 2, "MatchItemNo") ?? 0;
		if (!Lines.TryGetValue(type, out var l)) { c.Result("SELECT '' AS DocumentNo, 0 AS ItemNo, '' AS AcCompanyID, '' AS AcStockID, '' AS AcStockUOMID, '' AS StockDescription1, 0 AS ItemQuantity, 0 AS ItemBalanceQuantity, 0 AS TotalMatchQuantity WHERE 0"); return 0; }
		c.Result($@"SELECT DocumentNo, ItemNo, AcCompanyID, AcStockID, AcStockUOMID, StockDescription1, ItemQuantity, ItemQuantity - TotalMatchQuantity AS ItemBalanceQuantity, TotalMatchQuantity FROM (
			SELECT d.{l.M} AS DocumentNo, d.ItemNo, d.AcCompanyID, d.AcStockID, d.AcStockUOMID, IFNULL(d.ItemRemark1, '') AS StockDescription1, IFNULL(d.ItemQuantity, 0) AS ItemQuantity,
				{Matched("@type", "d." + l.M, "d.ItemNo")} AS TotalMatchQuantity
			FROM {l.D} d WHERE d.{l.M} = @no AND d.ItemNo = @item)", ("type", type), ("no", no), ("item", item));
		return 0;
	}

	[Procedure("pfapi71660GetCustomerSalesOrderOutstandingListing", "AcCustomerID", "DateFrom", "DateTo")]
	public static int SalesOrderOutstanding(ProcCall c)
	{
		c.Result($@"SELECT * FROM (SELECT d.AcCusSalesOrderDID, d.AcCusSalesOrderMID, m.AcCustomerID, m.DocumentDate, m.AcLocationID, d.ItemNo, d.AcStockID, d.AcStockUOMID,
				IFNULL(d.ItemQuantity, 0) AS ItemQuantity, {Matched("'Sales Order'", "d.AcCusSalesOrderMID", "d.ItemNo")} AS TotalMatchQuantity,
				IFNULL(d.ItemQuantity, 0) - {Matched("'Sales Order'", "d.AcCusSalesOrderMID", "d.ItemNo")} AS ItemBalanceQuantity
			FROM AcCusSalesOrderD d JOIN AcCusSalesOrderM m ON m.AcCusSalesOrderMID = d.AcCusSalesOrderMID
			WHERE IFNULL(m.IsCancel, 'N') <> 'Y' AND (@cus = '' OR m.AcCustomerID = @cus) AND (@from IS NULL OR m.DocumentDate >= @from) AND (@to IS NULL OR m.DocumentDate <= @to))
			WHERE ItemBalanceQuantity > 0 ORDER BY DocumentDate, AcCusSalesOrderMID, ItemNo",
			("cus", PArg.S(c, 0, "AcCustomerID")), ("from", PArg.D(c, 1, "DateFrom")), ("to", PArg.D(c, 2, "DateTo")));
		return 0;
	}

	// Open invoices and debit notes of a customer less what receipts and credit notes have applied to them.
	[Procedure("pfapi70060GetCustomerOutstandingDocumentListing", "AcCustomerID", "AcCurrencyID", "strAcCompanyID")]
	public static int CustomerOutstanding(ProcCall c)
	{
		const string applied = @"IFNULL((SELECT SUM(IFNULL(r.ItemCurrencyAppliedAmount, r.ItemAppliedAmount) + IFNULL(r.ItemCurrencyAppliedDiscountAmount, IFNULL(r.ItemAppliedDiscountAmount, 0))) FROM AcCusReceiptD r WHERE r.MatchType = x.MatchType AND r.MatchDocumentNo = x.MatchDocumentNo), 0)
			+ IFNULL((SELECT SUM(IFNULL(a.ItemCurrencyAppliedAmount, a.ItemAppliedAmount)) FROM AcCusCreditNoteAs a WHERE a.MatchType = x.MatchType AND a.MatchDocumentNo = x.MatchDocumentNo), 0)";
		c.Result($@"SELECT x.MatchDocumentNo, x.MatchType, x.MatchDocumentDate, x.AcCurrencyID, x.MatchDocumentCurrencyRate, x.MatchDocumentAcLocationID, x.AcCustomerID, x.ItemRemark1,
				cu.AcCustomerName, x.ItemAmount, x.ItemAmount - ({applied}) * x.MatchDocumentCurrencyRate AS ItemBalanceAmount,
				x.ItemCurrencyAmount, x.ItemCurrencyAmount - ({applied}) AS ItemCurrencyBalanceAmount,
				x.AcTermID, IFNULL(t.TermDays, 0) AS TermDays, 'N' AS IsBadDebtRelief, 'N' AS IsOpenBalance, 0 AS TotalItemAppliedAmountOnPDC, 0 AS TotalItemCurrencyAppliedAmountOnPDC, x.ItemRemark3
			FROM (SELECT AcCusInvoiceMID AS MatchDocumentNo, 'Customer Invoice' AS MatchType, DocumentDate AS MatchDocumentDate, AcCurrencyID, IFNULL(CurrencyRate, 1) AS MatchDocumentCurrencyRate,
					AcLocationID AS MatchDocumentAcLocationID, AcCustomerID, IFNULL(DocumentRemark, '') AS ItemRemark1, IFNULL(DocumentLocalFinalAmount, DocumentFinalAmount) AS ItemAmount,
					DocumentFinalAmount AS ItemCurrencyAmount, AcTermID, IFNULL(RefDocumentNo, '') AS ItemRemark3, AcCompanyID, IsCancel FROM AcCusInvoiceM
				UNION ALL SELECT AcCusDebitNoteMID, 'Customer Debit Note', DocumentDate, AcCurrencyID, IFNULL(CurrencyRate, 1), AcLocationID, AcCustomerID, IFNULL(DocumentRemark, ''),
					IFNULL(DocumentLocalFinalAmount, DocumentFinalAmount), DocumentFinalAmount, AcTermID, IFNULL(RefDocumentNo, ''), AcCompanyID, IsCancel FROM AcCusDebitNoteM) x
			LEFT JOIN AcCustomer cu ON cu.AcCustomerID = x.AcCustomerID LEFT JOIN AcTerm t ON t.AcTermID = x.AcTermID
			WHERE x.AcCustomerID = @cus AND IFNULL(x.IsCancel, 'N') <> 'Y' AND (@cur = '' OR x.AcCurrencyID = @cur)
				AND (@co = '' OR x.AcCompanyID = @co OR x.MatchDocumentAcLocationID IN (SELECT AcLocationId FROM AcLocation WHERE AcCompanyID = @co))
				AND x.ItemCurrencyAmount - ({applied}) > 0
			ORDER BY x.MatchDocumentDate, x.MatchDocumentNo",
			("cus", PArg.S(c, 0, "AcCustomerID")), ("cur", PArg.S(c, 1, "AcCurrencyID", "strAcCurrencyID")), ("co", PArg.S(c, 2, "strAcCompanyID", "AcCompanyID")));
		return 0;
	}

	// Open supplier invoices and debit notes less what payments and credit notes have applied to them.
	[Procedure("pfapi70110GetSupplierOutstandingDocumentListing", "AcSupplierID", "AcCurrencyID", "strAcCompanyID")]
	public static int SupplierOutstanding(ProcCall c)
	{
		const string applied = @"IFNULL((SELECT SUM(IFNULL(p.ItemCurrencyAppliedAmount, p.ItemAppliedAmount) + IFNULL(p.ItemCurrencyAppliedDiscountAmount, IFNULL(p.ItemAppliedDiscountAmount, 0))) FROM AcSupPaymentD p WHERE p.MatchType = x.MatchType AND p.MatchDocumentNo = x.MatchDocumentNo), 0)
			+ IFNULL((SELECT SUM(IFNULL(a.ItemCurrencyAppliedAmount, a.ItemAppliedAmount)) FROM AcSupCreditNoteAs a WHERE a.MatchType = x.MatchType AND a.MatchDocumentNo = x.MatchDocumentNo), 0)";
		c.Result($@"SELECT x.MatchDocumentNo, x.MatchType, x.MatchReferenceNumber, x.MatchDocumentDate, x.AcCurrencyID, x.MatchDocumentCurrencyRate, x.MatchDocumentAcLocationID, x.AcSupplierID,
				x.ItemRemark1, s.AcSupplierName, x.ItemAmount, x.ItemAmount - ({applied}) * x.MatchDocumentCurrencyRate AS ItemBalanceAmount,
				x.ItemCurrencyAmount, x.ItemCurrencyAmount - ({applied}) AS ItemCurrencyBalanceAmount,
				x.AcTermID, IFNULL(t.TermDays, 0) AS TermDays, 'N' AS IsBadDebtRelief, 'N' AS IsOpenBalance, 0 AS TotalItemAppliedAmountOnPDC, 0 AS TotalItemCurrencyAppliedAmountOnPDC, x.ItemRemark3
			FROM (SELECT AcSupInvoiceMID AS MatchDocumentNo, 'Supplier Invoice' AS MatchType, IFNULL(SupplierInvoiceNumber, '') AS MatchReferenceNumber, DocumentDate AS MatchDocumentDate, AcCurrencyID,
					IFNULL(CurrencyRate, 1) AS MatchDocumentCurrencyRate, AcLocationID AS MatchDocumentAcLocationID, AcSupplierID, IFNULL(DocumentRemark, '') AS ItemRemark1,
					IFNULL(DocumentLocalFinalAmount, DocumentFinalAmount) AS ItemAmount, DocumentFinalAmount AS ItemCurrencyAmount, AcTermID, IFNULL(RefDocumentNo, '') AS ItemRemark3, AcCompanyID, IsCancel FROM AcSupInvoiceM
				UNION ALL SELECT AcSupDebitNoteMID, 'Supplier Debit Note', IFNULL(SupplierInvoiceNumber, ''), DocumentDate, AcCurrencyID, IFNULL(CurrencyRate, 1), AcLocationID, AcSupplierID, IFNULL(DocumentRemark, ''),
					IFNULL(DocumentLocalFinalAmount, DocumentFinalAmount), DocumentFinalAmount, AcTermID, IFNULL(RefDocumentNo, ''), AcCompanyID, IsCancel FROM AcSupDebitNoteM) x
			LEFT JOIN AcSupplier s ON s.AcSupplierID = x.AcSupplierID LEFT JOIN AcTerm t ON t.AcTermID = x.AcTermID
			WHERE x.AcSupplierID = @sup AND IFNULL(x.IsCancel, 'N') <> 'Y' AND (@cur = '' OR x.AcCurrencyID = @cur)
				AND (@co = '' OR x.AcCompanyID = @co OR x.MatchDocumentAcLocationID IN (SELECT AcLocationId FROM AcLocation WHERE AcCompanyID = @co))
				AND x.ItemCurrencyAmount - ({applied}) > 0
			ORDER BY x.MatchDocumentDate, x.MatchDocumentNo",
			("sup", PArg.S(c, 0, "AcSupplierID")), ("cur", PArg.S(c, 1, "AcCurrencyID", "strAcCurrencyID")), ("co", PArg.S(c, 2, "strAcCompanyID", "AcCompanyID")));
		return 0;
	}

	// Tax code of a stock for sales (the SST code where set, else the GST code) with its rate.
	[Procedure("pfapi70120GetStockTaxInfo", "AcCompanyID", "AcStockID", "AcStockUOMID")]
	public static int StockTaxInfo(ProcCall c)
	{
		c.Result(@"SELECT s.AcStockID, s.AcStockUOMID, t.AcTaxID, t.TaxPercent, IFNULL(s.StockIsGSTInclusive, 'N') AS StockIsGSTInclusive, s.AcTariffID
			FROM AcStockCompany s LEFT JOIN AcTax t ON t.AcTaxID = COALESCE(NULLIF(s.AcTaxIDSupplySST, ''), NULLIF(s.AcTaxIDSupply, ''))
			WHERE s.AcCompanyID = @co AND s.AcStockID = @stk AND s.AcStockUOMID = @uom",
			("co", PArg.S(c, 0, "AcCompanyID")), ("stk", PArg.S(c, 1, "AcStockID")), ("uom", PArg.S(c, 2, "AcStockUOMID")));
		return 0;
	}

	// Selling price: the location's POS price where set, else the company price 1.
	[Procedure("pfGetStockSellingPrice", "AcCompanyID", "AcStockID", "AcStockUOMID", "AcLocationID")]
	public static int StockSellingPrice(ProcCall c)
	{
		c.Result(@"SELECT COALESCE((SELECT CAST(l.StockPosPrice AS REAL) FROM AcStockLocation l WHERE l.AcCompanyID = s.AcCompanyID AND l.AcLocationID = @loc AND l.AcStockID = s.AcStockID
				AND l.AcStockUOMID = s.AcStockUOMID AND IFNULL(l.StockPosPrice, '') <> ''), s.StockPrice1, 0) AS ItemUnitPrice
			FROM AcStockCompany s WHERE s.AcCompanyID = @co AND s.AcStockID = @stk AND s.AcStockUOMID = @uom",
			("co", PArg.S(c, 0, "AcCompanyID")), ("stk", PArg.S(c, 1, "AcStockID")), ("uom", PArg.S(c, 2, "AcStockUOMID")), ("loc", PArg.S(c, 3, "AcLocationID")));
		return 0;
	}

	[Procedure("pfGetStockAsAtDateBalanceInfoByLocationExcludeDocument", "AcCompanyID", "AcStockID", "AcStockUOMID", "AcLocationID", "AsAtDate", "DocumentType", "DocumentNo")]
	public static int StockBalanceAsAt(ProcCall c)
	{
		c.Result(@"SELECT SUM(BalanceQuantity) AS BalanceQuantity FROM AcStockBalanceLocation WHERE AcCompanyID = @co AND AcStockID = @stk AND AcStockUOMID = @uom AND AcLocationID = @loc",
			("co", PArg.S(c, 0, "AcCompanyID")), ("stk", PArg.S(c, 1, "AcStockID")), ("uom", PArg.S(c, 2, "AcStockUOMID")), ("loc", PArg.S(c, 3, "AcLocationID")));
		return 0;
	}

	[Procedure("pfapi50010SubCompStockBalanceLocation", "AcLocationID", "strIsSearchByAcStockCompanyID", "AcStockID", "AcStockUOMID", "AcStockCompanyID")]
	public static int SubCompStockBalance(ProcCall c)
	{
		c.Result(@"SELECT l.AcLocationId AS AcLocationID, l.AcLocationDesc, s.AcStockID, s.AcStockUOMID, s.AcStockCompanyID, s.StockDescription1, s.StockArticleNo, s.StockLocationBalance AS BalanceQuantity
			FROM (SELECT s.*, b.AcLocationID AS BalLocationID, b.BalanceQuantity AS StockLocationBalance FROM AcStockCompany s JOIN AcStockBalanceLocation b
				ON b.AcCompanyID = s.AcCompanyID AND b.AcStockID = s.AcStockID AND b.AcStockUOMID = s.AcStockUOMID) s
			JOIN AcLocation l ON l.AcLocationId = s.BalLocationID
			WHERE (@loc = '' OR l.AcLocationId = @loc)
				AND ((@byId = 'Y' AND s.AcStockCompanyID = @scid) OR (@byId <> 'Y' AND (@stk = '' OR s.AcStockID = @stk) AND (@uom = '' OR s.AcStockUOMID = @uom)))
			ORDER BY l.AcLocationId, s.AcStockID, s.AcStockUOMID",
			("loc", PArg.S(c, 0, "AcLocationID")), ("byId", PArg.S(c, 1, "strIsSearchByAcStockCompanyID", "IsSearchByAcStockCompanyID")), ("stk", PArg.S(c, 2, "AcStockID")),
			("uom", PArg.S(c, 3, "AcStockUOMID")), ("scid", PArg.S(c, 4, "AcStockCompanyID")));
		return 0;
	}

	// As pfapi50010 with lists (comma separated) and the article-number search.
	[Procedure("pfapi50011SubCompStockBalanceLocationLANVAFEN", "AcLocationID", "IsSearchByAcStockCompanyID", "AcStockID", "AcStockUOMID", "AcStockCompanyID", "AcStockCompanyIDList", "AcStockIDList", "AcStockUOMIDList", "IsSearchByStockArticleNo", "StockArticleNo")]
	public static int SubCompStockBalanceLists(ProcCall c)
	{
		c.Result(@"SELECT l.AcLocationId AS AcLocationID, l.AcLocationDesc, s.AcStockID, s.AcStockUOMID, s.AcStockCompanyID, s.StockDescription1, s.StockArticleNo, b.BalanceQuantity
			FROM AcStockCompany s JOIN AcStockBalanceLocation b ON b.AcCompanyID = s.AcCompanyID AND b.AcStockID = s.AcStockID AND b.AcStockUOMID = s.AcStockUOMID
			JOIN AcLocation l ON l.AcLocationId = b.AcLocationID
			WHERE (@loc = '' OR l.AcLocationId = @loc)
				AND (@byArt <> 'Y' OR s.StockArticleNo = @art)
				AND ((@byId = 'Y' AND (s.AcStockCompanyID = @scid OR instr(',' || @scids || ',', ',' || s.AcStockCompanyID || ',') > 0))
					OR (@byId <> 'Y' AND (@stk = '' OR s.AcStockID = @stk) AND (@uom = '' OR s.AcStockUOMID = @uom)
						AND (@stks = '' OR instr(',' || @stks || ',', ',' || s.AcStockID || ',') > 0) AND (@uoms = '' OR instr(',' || @uoms || ',', ',' || s.AcStockUOMID || ',') > 0)))
			ORDER BY l.AcLocationId, s.AcStockID, s.AcStockUOMID",
			("loc", PArg.S(c, 0, "AcLocationID")), ("byId", PArg.S(c, 1, "IsSearchByAcStockCompanyID")), ("stk", PArg.S(c, 2, "AcStockID")), ("uom", PArg.S(c, 3, "AcStockUOMID")),
			("scid", PArg.S(c, 4, "AcStockCompanyID")), ("scids", PArg.S(c, 5, "AcStockCompanyIDList")), ("stks", PArg.S(c, 6, "AcStockIDList")), ("uoms", PArg.S(c, 7, "AcStockUOMIDList")),
			("byArt", PArg.S(c, 8, "IsSearchByStockArticleNo")), ("art", PArg.S(c, 9, "StockArticleNo")));
		return 0;
	}

	// Stocks with company and location balances; count only, one page, or all rows (no paging arguments).
	[Procedure("pfapi70050GetStockWithLocationBalanceListing", "strIsSearchByStockArticleNo", "strStockArticleNo", "strIsSearchByStockID", "strAcStockID", "strAcStockUOMID", "strAcCompanyID", "strIsSearchByLocation", "strLocationID", "strIsSearchByEditDateFrom", "EditDate", "strIsSearchByEditDateRange", "EditDateFrom", "EditDateTo", "PageNumber", "PageSize", "IsCountOnly")]
	public static int StockWithLocationBalance(ProcCall c)
	{
		const string where = @"FROM Acvw_api70010LocationStockBalance v WHERE (@byArt <> 'Y' OR v.StockArticleNo = @art)
			AND (@byStk <> 'Y' OR (v.AcStockID = @stk AND (@uom = '' OR v.AcStockUOMID = @uom)))
			AND (@co = '' OR v.AcStockID IN (SELECT AcStockID FROM AcStockCompany WHERE AcCompanyID = @co))
			AND (@byLoc <> 'Y' OR @loc = 'ALL' OR v.AcLocationID = @loc)
			AND (@byEdit <> 'Y' OR v.EditDate >= @edit) AND (@byRange <> 'Y' OR (v.EditDate >= @from AND v.EditDate <= @to))";
		var ps = new (string, object?)[] { ("byArt", PArg.S(c, 0, "strIsSearchByStockArticleNo")), ("art", PArg.S(c, 1, "strStockArticleNo")), ("byStk", PArg.S(c, 2, "strIsSearchByStockID")),
			("stk", PArg.S(c, 3, "strAcStockID")), ("uom", PArg.S(c, 4, "strAcStockUOMID")), ("co", PArg.S(c, 5, "strAcCompanyID")), ("byLoc", PArg.S(c, 6, "strIsSearchByLocation")),
			("loc", PArg.S(c, 7, "strLocationID", "paramLocationID", "strLocationIDForAll")), ("byEdit", PArg.S(c, 8, "strIsSearchByEditDateFrom")), ("edit", PArg.D(c, 9, "EditDate")),
			("byRange", PArg.S(c, 10, "strIsSearchByEditDateRange")), ("from", PArg.D(c, 11, "EditDateFrom")), ("to", PArg.D(c, 12, "EditDateTo")) };
		if (PArg.S(c, 15, "IsCountOnly") == "Y") { c.Result("SELECT COUNT(*) AS TotalRecords " + where, ps); return 0; }
		int? page = PArg.I(c, 13, "PageNumber"), size = PArg.I(c, 14, "PageSize");
		var limit = page != null && size != null ? $" LIMIT {size.Value} OFFSET {(Math.Max(page.Value, 1) - 1) * size.Value}" : "";
		c.Result("SELECT v.* " + where + " ORDER BY v.AcStockID, v.AcStockUOMID, v.AcLocationID" + limit, ps);
		return 0;
	}

	// Customer purchase lines (invoices and cash sales) since a date.
	const string SalesLines = @"SELECT 'Customer Invoice' AS DocumentType, m.AcCusInvoiceMID AS DocumentNo, m.DocumentDate, m.AcLocationID, m.AcCustomerID, m.AcSalesmanID, m.CreateBy, m.IsCancel,
			d.ItemNo, d.ItemDisplaySeq, d.AcCompanyID, d.AcStockID, d.AcStockUOMID, d.ItemUnitPrice, d.ItemQuantity, d.ItemGrossTotal, d.ItemDiscountType, d.ItemDiscountAmount, d.ItemTotalPrice,
			d.ItemCurrencyRate, d.ItemLocalGrossTotal, d.ItemLocalDiscountAmount, d.ItemLocalTotalPrice, d.ItemRemark1, d.ItemRemark2, d.ItemRemark3, d.StockBarcode AS ItemStockBarcode,
			d.ItemUnitPriceWithGST, d.ItemDiscountAmountWithGST, d.ItemGSTAmount, d.AcSalesmanID AS AcSalesmanID_Item
		FROM AcCusInvoiceM m JOIN AcCusInvoiceD d ON d.AcCusInvoiceMID = m.AcCusInvoiceMID
		UNION ALL SELECT 'Cash Sales', m.DocumentNo, m.DocumentDate, m.AcLocationID, m.AcCustomerID, m.AcSalesmanID, m.CreateBy, 'N',
			d.ItemNo, d.ItemDisplaySeq, d.AcCompanyID, d.AcStockID, d.AcStockUOMID, d.ItemPrice, d.ItemQuantity, d.ItemAmount, d.ItemDiscountType, d.ItemDiscountAmount, d.ItemTotal,
			1, d.ItemAmount, d.ItemDiscountAmount, d.ItemTotal, d.ItemNotes, NULL, NULL, d.StockBarcode,
			d.ItemPriceWithGST, d.ItemDiscountAmountWithGST, d.ItemGSTAmount, d.AcSalesmanID
		FROM AcCSM m JOIN AcCSD d ON d.DocumentNo = m.DocumentNo";

	[Procedure("pfapi70010CustomerPurchaseHistory", "AcCustomerID", "FromDate")]
	public static int CustomerPurchaseHistory(ProcCall c)
	{
		c.Result($@"SELECT x.DocumentType, x.DocumentNo, x.DocumentDate, x.AcLocationID, x.AcCustomerID, x.AcSalesmanID, x.ItemNo, x.ItemDisplaySeq, x.AcCompanyID, x.AcStockID, x.AcStockUOMID,
				x.ItemUnitPrice, x.ItemQuantity, x.ItemGrossTotal, x.ItemDiscountType, x.ItemDiscountAmount, x.ItemTotalPrice, x.ItemCurrencyRate, x.ItemLocalGrossTotal, x.ItemLocalDiscountAmount,
				x.ItemLocalTotalPrice, x.ItemRemark1, x.ItemRemark2, x.ItemRemark3, x.ItemStockBarcode, s.StockDescription1, s.StockDescription2, s.StockArticleNo,
				s.AcStockBrandID, s.AcStockCategoryID, s.AcStockGroupID, s.AcStockColorID, s.AcStockSizeID, s.AcStockUDGroup1ID, s.AcStockUDGroup2ID, s.AcStockUDGroup3ID,
				s.AcStockBrandDesc, s.AcStockCategoryDesc, s.AcStockGroupDesc, s.AcStockColorDesc, s.AcStockSizeDesc, s.AcStockUDGroup1Desc, s.AcStockUDGroup2Desc, s.AcStockUDGroup3Desc,
				l.AcLocationDesc, sm.AcSalesmanName
			FROM ({SalesLines}) x LEFT JOIN Acvw_AcStockCompany s ON s.AcCompanyID = x.AcCompanyID AND s.AcStockID = x.AcStockID AND s.AcStockUOMID = x.AcStockUOMID
			LEFT JOIN AcLocation l ON l.AcLocationId = x.AcLocationID LEFT JOIN AcSalesman sm ON sm.AcSalesmanID = x.AcSalesmanID
			WHERE x.AcCustomerID = @cus AND IFNULL(x.IsCancel, 'N') <> 'Y' AND (@from IS NULL OR x.DocumentDate >= @from)
			ORDER BY x.DocumentDate DESC, x.DocumentNo, x.ItemNo", ("cus", PArg.S(c, 0, "AcCustomerID")), ("from", PArg.D(c, 1, "FromDate")));
		return 0;
	}

	[Procedure("pfapi70011POSGetCustomerPurchaseHistory", "AcCustomerID")]
	public static int POSCustomerPurchaseHistory(ProcCall c)
	{
		c.Result($@"SELECT x.DocumentNo, x.AcLocationID, l.AcLocationDesc, x.AcSalesmanID, sm.AcSalesmanName, x.AcSalesmanID_Item, si.AcSalesmanName AS AcSalesmanName_Item, x.DocumentDate,
				x.AcStockID, x.AcStockUOMID, x.ItemStockBarcode, x.ItemRemark1, s.StockDescription1, s.StockDescription2, x.ItemQuantity, x.ItemUnitPrice, x.ItemGrossTotal, x.ItemDiscountAmount,
				x.ItemTotalPrice, x.ItemUnitPriceWithGST AS ItemPriceWithGST, x.ItemDiscountAmountWithGST, x.ItemGSTAmount, x.CreateBy, strftime('%H:%M:%S', x.DocumentDate) AS DocumentTime,
				'' AS SourceDBName, 'N' AS IsStockDiscontinued, '' AS StockDiscontinuedCreateBy, NULL AS StockDiscontinuedCreateDate, '' AS StockDiscontinuedAcLocationID, '' AS StockDiscontinuedSourceDBName
			FROM ({SalesLines}) x LEFT JOIN AcStockCompany s ON s.AcCompanyID = x.AcCompanyID AND s.AcStockID = x.AcStockID AND s.AcStockUOMID = x.AcStockUOMID
			LEFT JOIN AcLocation l ON l.AcLocationId = x.AcLocationID LEFT JOIN AcSalesman sm ON sm.AcSalesmanID = x.AcSalesmanID LEFT JOIN AcSalesman si ON si.AcSalesmanID = x.AcSalesmanID_Item
			WHERE x.AcCustomerID = @cus AND IFNULL(x.IsCancel, 'N') <> 'Y' ORDER BY x.DocumentDate DESC, x.DocumentNo, x.ItemNo", ("cus", PArg.S(c, 0, "AcCustomerID")));
		return 0;
	}

	// Promotion plans running now at a location (AcPromotionPlanSchStock), priced from the stock's POS price at that location.
	const string PromotionFrom = @"FROM AcPromotionPlanSchStock p JOIN Acvw_AcStockCompany s ON s.AcStockID = p.AcStockID AND s.AcStockUOMID = p.AcStockUOMID
			JOIN (SELECT x.AcStockID AS PriceStockID, x.AcStockUOMID AS PriceUOMID, IFNULL((SELECT CAST(l.StockPosPrice AS REAL) FROM AcStockLocation l WHERE l.AcLocationID = @loc
				AND l.AcStockID = x.AcStockID AND l.AcStockUOMID = x.AcStockUOMID), x.StockPosPrice) AS POSPrice FROM AcStockCompany x) pr ON pr.PriceStockID = p.AcStockID AND pr.PriceUOMID = p.AcStockUOMID
			WHERE p.AcLocationID = @loc AND @now >= p.SchPromoStartDate AND @now <= p.SchPromoEndDate";
	const string PromotionColumns = @"p.AcPromotionPlanID, p.AcPromotionPlanID AS AcPromotionPlanSchPromoMID, p.AcPromotionPlanID AS AcPromotionPlanSchPromoMBatchID, p.AcPromotionPlanSchStockID,
		p.AcPromotionPlanRefNo, p.AcPromotionPlanDesc, p.AcPromotionPlanDesc AS AcPromotionPlanSchPromoMDesc, p.AcPromotionPlanRefNo AS AcPromotionPlanSchPromoMBatchRefNo,
		p.AcPromotionPlanDesc AS AcPromotionPlanSchPromoMBatchDesc, 'N' AS SchPromoIsAllDayEvent, p.SchPromoStartDate, p.SchPromoEndDate, IFNULL(p.PromotionPriority, '') AS PromotionPriority,
		'Current' AS PromotionTimeline, s.EditDate AS EditDateStock, s.AcStockID, s.AcStockUOMID, s.StockArticleNo, s.AcStockColorID, s.AcStockColorDesc, s.AcStockSizeID, s.AcStockSizeDesc,
		s.StockPrice1, s.StockPrice2, s.StockPrice3, s.StockPrice4, s.StockPrice5, pr.POSPrice, IFNULL(p.DiscountAmount, 0) AS DiscountAmount, pr.POSPrice - IFNULL(p.DiscountAmount, 0) AS POSPromoPrice,
		IFNULL(p.DiscountAmountForMember, 0) AS DiscountAmountForMember, pr.POSPrice - IFNULL(p.DiscountAmountForMember, 0) AS PosPromoMemberPrice, p.PromotionPlanType";

	[Procedure("pfapi70020GetPromotionPlanStockByLocation", "AcLocationID", "strIsSearchByStockID", "AcStockID", "AcStockUOMID", "strIsSearchByStockArticleNo", "strStockArticleNo")]
	public static int PromotionPlan(ProcCall c)
	{
		c.Result("SELECT " + PromotionColumns + " " + PromotionFrom + @" AND p.PromotionPlanType <> 'MEMBERGROUP'
				AND (@byStk <> 'Y' OR (s.AcStockID = @stk AND s.AcStockUOMID = @uom)) AND (@byArt <> 'Y' OR s.StockArticleNo = @art) ORDER BY s.AcStockID, s.AcStockUOMID, p.AcPromotionPlanID",
			("loc", PArg.S(c, 0, "AcLocationID")), ("byStk", PArg.S(c, 1, "strIsSearchByStockID")), ("stk", PArg.S(c, 2, "AcStockID")), ("uom", PArg.S(c, 3, "AcStockUOMID")),
			("byArt", PArg.S(c, 4, "strIsSearchByStockArticleNo")), ("art", PArg.S(c, 5, "strStockArticleNo")), ("now", PArg.Now));
		return 0;
	}

	// Plans whose row or stock changed since the given date.
	[Procedure("pfapi70040GetPromotionPlanStockByLocationListing", "AcLocationID", "LastUpdateDate")]
	public static int PromotionPlanListing(ProcCall c)
	{
		c.Result("SELECT " + PromotionColumns + " " + PromotionFrom + @" AND p.PromotionPlanType <> 'MEMBERGROUP'
				AND (@last IS NULL OR p.EditDate >= @last OR s.EditDate >= @last) ORDER BY s.AcStockID, s.AcStockUOMID, p.AcPromotionPlanID",
			("loc", PArg.S(c, 0, "AcLocationID")), ("last", PArg.D(c, 1, "LastUpdateDate")), ("now", PArg.Now));
		return 0;
	}

	[Procedure("pfapi70030GetPromotionMemberGroupPlanStockByLocation", "AcLocationID", "AcStockID", "AcStockUOMID")]
	public static int PromotionMemberGroupPlan(ProcCall c)
	{
		c.Result(@"SELECT p.AcPromotionPlanID AS AcPromotionMemberGroupPlanID, p.AcPromotionPlanID AS AcPromotionMemberGroupPlanSchPromoMID, p.AcPromotionPlanID AS AcPromotionMemberGroupPlanSchPromoMBatchID,
				p.AcPromotionPlanSchStockID AS AcPromotionMemberGroupPlanSchStockID, p.AcPromotionPlanRefNo AS AcPromotionMemberGroupPlanRefNo, p.AcPromotionPlanDesc AS AcPromotionMemberGroupPlanDesc,
				p.AcPromotionPlanDesc AS AcPromotionMemberGroupPlanSchPromoMDesc, p.AcPromotionPlanRefNo AS AcPromotionMemberGroupPlanSchPromoMBatchRefNo,
				p.AcPromotionPlanDesc AS AcPromotionMemberGroupPlanSchPromoMBatchDesc, 'N' AS SchPromoIsAllDayEvent, s.AcStockID, s.AcStockUOMID, s.StockPrice1, s.StockPrice2, s.StockPrice3, s.StockPrice4, s.StockPrice5,
				pr.POSPrice, IFNULL(p.DiscountAmount, 0) AS DiscountAmount, pr.POSPrice - IFNULL(p.DiscountAmount, 0) AS POSPromoPrice, p.PromotionPlanType
			" + PromotionFrom + " AND p.PromotionPlanType = 'MEMBERGROUP' AND s.AcStockID = @stk AND s.AcStockUOMID = @uom ORDER BY p.AcPromotionPlanID",
			("loc", PArg.S(c, 0, "AcLocationID")), ("stk", PArg.S(c, 1, "AcStockID")), ("uom", PArg.S(c, 2, "AcStockUOMID")), ("now", PArg.Now));
		return 0;
	}

	[Procedure("pfapi70070GetPOSMenu", "strRequestAcPOSMenuID", "strRequestAcLocationID", "strRequestAcCompanyID")]
	public static int POSMenu(ProcCall c)
	{
		c.Result("SELECT * FROM AcPOSMenu WHERE @id = '' OR AcPOSMenuID = @id ORDER BY AcPOSMenuID", ("id", PArg.S(c, 0, "strRequestAcPOSMenuID")));
		return 0;
	}

	[Procedure("pfapi70070GetPOSMenuCategoryAs", "strAcPOSMenuID", "strRequestAcLocationID", "strRequestAcCompanyID")]
	public static int POSMenuCategory(ProcCall c)
	{
		c.Result("SELECT * FROM AcPOSMenuCategoryAs WHERE AcPOSMenuID = @id ORDER BY MenuPageNumber, PositionInPage", ("id", PArg.S(c, 0, "strAcPOSMenuID")));
		return 0;
	}

	[Procedure("pfapi70070GetPOSMenuCategoryItemAs", "strAcPOSMenuCategoryAsID", "strRequestAcLocationID", "strRequestAcCompanyID")]
	public static int POSMenuCategoryItem(ProcCall c)
	{
		c.Result("SELECT * FROM AcPOSMenuCategoryItemAs WHERE AcPOSMenuCategoryAsID = @id ORDER BY ItemPageNumber, ItemPositionInPage", ("id", PArg.S(c, 0, "strAcPOSMenuCategoryAsID")));
		return 0;
	}

	[Procedure("pfapi70080GetPOSModifierGroup", "strRequestAcPOSModifierGroupID")]
	public static int POSModifierGroup(ProcCall c)
	{
		c.Result("SELECT * FROM AcPOSModifierGroupCompany WHERE @id = '' OR AcPOSModifierGroupID = @id ORDER BY AcPOSModifierGroupID", ("id", PArg.S(c, 0, "strRequestAcPOSModifierGroupID")));
		return 0;
	}

	[Procedure("pfapi70080GetPOSModifierGroupItem", "strAcPOSModifierGroupID", "strRequestAcCompanyID")]
	public static int POSModifierGroupItem(ProcCall c)
	{
		c.Result("SELECT * FROM AcPOSModifierGroupCompanyItem WHERE AcPOSModifierGroupID = @id ORDER BY StockBarcode", ("id", PArg.S(c, 0, "strAcPOSModifierGroupID")));
		return 0;
	}

	// The listing passes 3000-01-01 when no edit date is asked for.
	[Procedure("pfapi70090GetStockPriceBook", "strRequestAcStockPriceBookMID", "dRequestEditDate")]
	public static int StockPriceBook(ProcCall c)
	{
		c.Result("SELECT * FROM AcStockPriceBookM WHERE (@id = '' OR AcStockPriceBookMID = @id) AND (@ed IS NULL OR @ed < '1900-01-02' OR @ed >= '3000-01-01' OR EditDate >= @ed) ORDER BY AcStockPriceBookMID",
			("id", PArg.S(c, 0, "strRequestAcStockPriceBookMID")), ("ed", PArg.D(c, 1, "dRequestEditDate")));
		return 0;
	}

	[Procedure("pfapi70090GetStockPriceBookCustomerList", "strAcStockPriceBookMID")]
	public static int StockPriceBookCustomers(ProcCall c)
	{
		c.Result("SELECT * FROM AcStockPriceBookCustomerAs WHERE AcStockPriceBookMID = @id ORDER BY AcCustomerID", ("id", PArg.S(c, 0, "strAcStockPriceBookMID")));
		return 0;
	}

	[Procedure("pfapi70090GetStockPriceBookLocationList", "strAcStockPriceBookMID")]
	public static int StockPriceBookLocations(ProcCall c)
	{
		c.Result("SELECT * FROM AcStockPriceBookLocationAs WHERE AcStockPriceBookMID = @id ORDER BY AcLocationID", ("id", PArg.S(c, 0, "strAcStockPriceBookMID")));
		return 0;
	}

	[Procedure("pfapi70090GetStockPriceBookStockList", "strAcStockPriceBookMID", "strRequestAcStockID")]
	public static int StockPriceBookStocks(ProcCall c)
	{
		c.Result("SELECT * FROM AcStockPriceBookD WHERE AcStockPriceBookMID = @id AND (@stk = '' OR AcStockID = @stk) ORDER BY ItemDisplaySeq, ItemNo",
			("id", PArg.S(c, 0, "strAcStockPriceBookMID")), ("stk", PArg.S(c, 1, "strRequestAcStockID")));
		return 0;
	}

	[Procedure("pfapi70100GetCurrencyAsAtDateRate", "strAcCurrencyID", "AsAtDate", "strIsFilterByCurrency")]
	public static int CurrencyRate(ProcCall c)
	{
		c.Result("SELECT AcCurrencyID, AcCurrencyDesc, CurrencySymbol, BankBuyRate, BankSellRate FROM AcCurrency WHERE @filter <> 'Y' OR AcCurrencyID = @cur ORDER BY AcCurrencyID",
			("cur", PArg.S(c, 0, "strAcCurrencyID")), ("filter", PArg.S(c, 2, "strIsFilterByCurrency")));
		return 0;
	}

	[Procedure("pfGetRazerInvoiceStoreByDomainMapping", "Domain")]
	public static int RazerStoreByDomain(ProcCall c)
	{
		c.Result(@"SELECT * FROM AcRazerInvoiceStore WHERE IFNULL(IsActive, 'Y') = 'Y' AND @d <> ''
				AND (MerchantID = @d OR instr(IFNULL(ServiceUrlProduction, ''), @d) > 0 OR instr(IFNULL(ServiceUrlSandbox, ''), @d) > 0)
			ORDER BY AcRazerInvoiceStoreID", ("d", PArg.S(c, 0, "Domain")));
		return 0;
	}

	// Partner menus (JallaFen, VelriNix) come from the POS menu of the store: one all-day selling time at the store's location,
	// the POS menu categories and items (VelriNix: under the POS menu as parent category), the items' stock balance at the
	// store's location, and the modifier groups of the items.
	const string AllDay = "'ALLDAY'";
	static string Modifiers(string brand) => string.Join(" UNION ALL ", Enumerable.Range(1, 10).Select(i =>
		$@"SELECT g.AcPOSModifierGroupID AS Ac{brand}ModifierGroupID, g.AcPOSModifierGroupDesc AS Ac{brand}ModifierGroupName, it.AcPOSMenuCategoryItemAsID AS Ac{brand}SellingTimePlanCategoryItemAsID,
			0 AS MinSelection, CAST(IFNULL(NULLIF(it.ModifierGroupQty{i:00}, ''), 1) AS INTEGER) AS MaxSelection, g.AcPOSModifierGroupCompanyItemID AS Ac{brand}ModifierItemID,
			g.ModifierItemDesc AS Ac{brand}ModifierItemName, IFNULL(g.ModifierItemPrice, 0) AS ModifierItemPrice, g.AcStockID, g.StockBarcode AS AcStockBarcode, g.AcStockUOMID
		FROM AcPOSMenuCategoryItemAs it JOIN AcPOSModifierGroupCompanyItem g ON g.AcPOSModifierGroupID = it.AcPOSModifierGroupID{i:00}"));

	[Procedure("pfGetJallaFenMenuSellingTime", "MerchantID")]
	public static int JallaFenSellingTime(ProcCall c)
	{
		c.Result($@"SELECT {AllDay} AS AcJallaFenSellingTimePlanSchMID, 'All Day' AS AcJallaFenSellingTimePlanSchMDesc, 'MON' AS ScheduleDayCode, 'OpenPeriod' AS OpenPeriodType,
				'2000-01-01 00:00:00.000' AS StartTime, '2099-12-31 23:59:00.000' AS EndTime, 'Y' AS IsAllDayEvent, AcLocationID
			FROM AcJallaFenStore2LocationAs WHERE JallaFenStoreID = @m AND IsActive = 'Y'", ("m", PArg.S(c, 0, "MerchantID")));
		return 0;
	}

	[Procedure("pfGetJallaFenMenuCategoriesAndItems", "MerchantID")]
	public static int JallaFenCategoriesAndItems(ProcCall c)
	{
		c.Result($@"SELECT {AllDay} AS AcJallaFenSellingTimePlanSchMID, it.AcPOSMenuCategoryID AS AcJallaFenCategoryID, IFNULL(it.AcPOSMenuCategoryDesc, it.AcPOSMenuCategoryID) AS AcJallaFenCategoryName,
				it.AcPOSMenuCategoryAsID AS AcJallaFenSellingTimePlanCategoryAsID, it.AcPOSMenuCategoryItemAsID AS AcJallaFenSellingTimePlanCategoryItemAsID, it.AcPOSMenuCategoryItemAsID AS AcJallaFenItemID,
				it.StockDescription1 AS MenuItemName, IFNULL(it.StockDescription2, '') AS MenuItemDescription, IFNULL(it.StockPosPrice, 0) AS JallaFenItemPrice, '' AS MenuItemImageUrl,
				it.StockBarcode, 1 AS StockVolume, it.AcStockID, it.AcStockUOMID, st.AcJallaFenStoreLocationAsID || '-' || it.AcStockID || '-' || it.AcStockUOMID AS AcJallaFenItemBalanceLocationID,
				IFNULL((SELECT SUM(b.BalanceQuantity) FROM AcStockBalanceLocation b WHERE b.AcLocationID = st.AcLocationID AND b.AcStockID = it.AcStockID AND b.AcStockUOMID = it.AcStockUOMID), 0) AS QuantityToJallaFen
			FROM AcPOSMenuCategoryItemAs it JOIN AcJallaFenStore2LocationAs st ON st.JallaFenStoreID = @m AND st.IsActive = 'Y'
			ORDER BY it.AcPOSMenuCategoryAsID, it.ItemPageNumber, it.ItemPositionInPage", ("m", PArg.S(c, 0, "MerchantID")));
		return 0;
	}

	[Procedure("pfGetJallaFenMenuModifiers", "MerchantID")]
	public static int JallaFenModifiers(ProcCall c)
	{
		c.Result($"SELECT * FROM ({Modifiers("JallaFen")}) WHERE EXISTS (SELECT 1 FROM AcJallaFenStore2LocationAs WHERE JallaFenStoreID = @m AND IsActive = 'Y')", ("m", PArg.S(c, 0, "MerchantID")));
		return 0;
	}

	[Procedure("pfGetVelriNixMenuSellingTime", "MerchantID")]
	public static int VelriNixSellingTime(ProcCall c)
	{
		c.Result($@"SELECT {AllDay} AS AcVelriNixSellingTimePlanSchMID, 'All Day' AS AcVelriNixSellingTimePlanSchMDesc, 'MON' AS ScheduleDayCode, 'OpenPeriod' AS OpenPeriodType,
				'2000-01-01 00:00:00.000' AS EffectiveFrom, '2099-12-31 23:59:00.000' AS InvalidFrom, '2000-01-01 00:00:00.000' AS StartTime, '2000-01-01 23:59:00.000' AS EndTime,
				'Y' AS IsAllDayEvent, AcLocationID, 'Y' AS IsActive
			FROM AcVelriNixStore2LocationAs WHERE VelriNixStoreID = @m AND IsActive = 'Y'", ("m", PArg.S(c, 0, "MerchantID")));
		return 0;
	}

	[Procedure("pfGetVelriNixMenuCategoriesAndItems", "MerchantID")]
	public static int VelriNixCategoriesAndItems(ProcCall c)
	{
		c.Result($@"SELECT {AllDay} AS AcVelriNixSellingTimePlanSchMID, it.AcPOSMenuCategoryID AS AcVelriNixCategoryID, IFNULL(it.AcPOSMenuCategoryDesc, it.AcPOSMenuCategoryID) AS AcVelriNixCategoryName,
				it.AcPOSMenuID AS ParentAcVelriNixCategoryID, it.AcPOSMenuCategoryAsID AS AcVelriNixSellingTimePlanCategoryAsID, it.AcPOSMenuCategoryItemAsID AS AcVelriNixSellingTimePlanCategoryItemAsID,
				IFNULL(it.StockPosPrice, 0) AS ItemPrice, it.AcPOSMenuCategoryItemAsID AS AcVelriNixItemID, 'N' AS IsSpecialTypeItem, '' AS SpecialType,
				st.AcVelriNixStoreLocationAsID || '-' || it.AcStockID || '-' || it.AcStockUOMID AS AcVelriNixItemBalanceLocationID,
				IFNULL((SELECT SUM(b.BalanceQuantity) FROM AcStockBalanceLocation b WHERE b.AcLocationID = st.AcLocationID AND b.AcStockID = it.AcStockID AND b.AcStockUOMID = it.AcStockUOMID), 0) AS QuantityToVelriNix,
				0 AS MaxCount, '' AS WeightUnit, 0 AS WeightValue, 0 AS WeightCount, 'N' AS SoldByWeight, 0 AS SellingUOMLen, 0 AS SellingUOMWidth, 0 AS SellingUOMHeight, 0 AS SellingUOMWeight,
				it.StockDescription1 AS MenuItemName, IFNULL(it.StockDescription2, '') AS MenuItemDescription, IFNULL(it.StockPosPrice, 0) AS VelriNixItemPrice, '' AS MenuItemImageUrl,
				it.StockBarcode, 1 AS StockVolume, it.AcStockID, it.AcStockUOMID
			FROM AcPOSMenuCategoryItemAs it JOIN AcVelriNixStore2LocationAs st ON st.VelriNixStoreID = @m AND st.IsActive = 'Y'
			ORDER BY it.AcPOSMenuCategoryAsID, it.ItemPageNumber, it.ItemPositionInPage", ("m", PArg.S(c, 0, "MerchantID")));
		return 0;
	}

	[Procedure("pfGetVelriNixMenuModifiers", "MerchantID")]
	public static int VelriNixModifiers(ProcCall c)
	{
		c.Result($"SELECT * FROM ({Modifiers("VelriNix")}) WHERE EXISTS (SELECT 1 FROM AcVelriNixStore2LocationAs WHERE VelriNixStoreID = @m AND IsActive = 'Y')", ("m", PArg.S(c, 0, "MerchantID")));
		return 0;
	}
}
