// Stand-in for the accounting database's stored procedures (SQL Server): posting, numbering, security and write procedures.
using System.Globalization;

namespace SqlServerStandIn;

// Argument access shared by the procedures: by parameter name, else by position (callers pass positional EXEC lists).
static class PArg
{
	public static object? A(ProcCall c, int pos, params string[] names)
	{
		foreach (var n in names)
			if (c.Args.TryGetValue(n, out var v)) return v;
		return pos >= 0 && pos < c.Args.Count ? c.Args.Values.ElementAt(pos) : null;
	}
	public static string S(ProcCall c, int pos, params string[] names) => Convert.ToString(A(c, pos, names), CultureInfo.InvariantCulture) ?? "";
	public static string? D(ProcCall c, int pos, params string[] names) => Date(A(c, pos, names));
	public static string? Date(object? v) => v switch
	{
		null => null,
		DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture),
		DateTimeOffset d => d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture),
		_ => DateTime.TryParse(v.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) : v.ToString()
	};
	public static int? I(ProcCall c, int pos, params string[] names)
	{
		var v = A(c, pos, names);
		return v == null || v.ToString() == "" ? null : Convert.ToInt32(v, CultureInfo.InvariantCulture);
	}
	public static string Now => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
}

/// <summary>
/// The procedures here run statements with LIMIT, || concatenation, IFNULL and CREATE TABLE IF NOT
/// EXISTS, which SQL Server itself does not accept.
/// </summary>
public static class PostingProcedures
{
	// Posting procedures of the accounting package (stock, ledger, GST, matching, e-invoice, posting state): the stand-in keeps
	// the documents as the Web API saved them and posts nothing.
	[Procedure("pfAcWMSBCSCancelVoidDocument")]
	[Procedure("pfAcWMSBCSExportRemove")]
	[Procedure("pfPostCARHRNewEmployee")]
	[Procedure("pfPostCARHRStaff")]
	[Procedure("pfPostCARHRStaffMovement")]
	[Procedure("pfPostCusCashSalesAccount")]
	[Procedure("pfPostCusCashSalesEInvoice")]
	[Procedure("pfPostCusCashSalesGST")]
	[Procedure("pfPostCusCashSalesMatching")]
	[Procedure("pfPostCusCashSalesMemberPoint")]
	[Procedure("pfPostCusCashSalesPostingState")]
	[Procedure("pfPostCusCashSalesStock")]
	[Procedure("pfPostCusCashSalesStockAutoBOM")]
	[Procedure("pfPostCusCreditNoteAccount")]
	[Procedure("pfPostCusCreditNoteEInvoice")]
	[Procedure("pfPostCusCreditNoteGST")]
	[Procedure("pfPostCusCreditNoteMatching")]
	[Procedure("pfPostCusCreditNoteMemberPoint")]
	[Procedure("pfPostCusCreditNotePostingState")]
	[Procedure("pfPostCusCreditNoteStock")]
	[Procedure("pfPostCusCreditNoteStockAutoBOM")]
	[Procedure("pfPostCusCreditNoteToStatement")]
	[Procedure("pfPostCusDebitNoteAccount")]
	[Procedure("pfPostCusDebitNoteEInvoice")]
	[Procedure("pfPostCusDebitNoteGST")]
	[Procedure("pfPostCusDebitNoteMemberPoint")]
	[Procedure("pfPostCusDebitNotePostingState")]
	[Procedure("pfPostCusDebitNoteStock")]
	[Procedure("pfPostCusDebitNoteStockAutoBOM")]
	[Procedure("pfPostCusDebitNoteToStatement")]
	[Procedure("pfPostCusDeliveryOrder")]
	[Procedure("pfPostCusDeliveryOrderGST")]
	[Procedure("pfPostCusDeliveryOrderMatching")]
	[Procedure("pfPostCusDeliveryOrderPostingState")]
	[Procedure("pfPostCusDeliveryOrderStock")]
	[Procedure("pfPostCusDeliveryOrderStockAutoBOM")]
	[Procedure("pfPostCusInvoice")]
	[Procedure("pfPostCusInvoiceAccount")]
	[Procedure("pfPostCusInvoiceDelete")]
	[Procedure("pfPostCusInvoiceEInvoice")]
	[Procedure("pfPostCusInvoiceGST")]
	[Procedure("pfPostCusInvoiceMatching")]
	[Procedure("pfPostCusInvoiceMemberPoint")]
	[Procedure("pfPostCusInvoicePostingState")]
	[Procedure("pfPostCusInvoiceStock")]
	[Procedure("pfPostCusInvoiceStockAutoBOM")]
	[Procedure("pfPostCusInvoiceToStatement")]
	[Procedure("pfPostCusQuotation")]
	[Procedure("pfPostCusQuotationDelete")]
	[Procedure("pfPostCusReceiptAccount")]
	[Procedure("pfPostCusReceiptEInvoice")]
	[Procedure("pfPostCusReceiptGST")]
	[Procedure("pfPostCusReceiptPDC")]
	[Procedure("pfPostCusReceiptPostingState")]
	[Procedure("pfPostCusReceiptSalesOrderDeposit")]
	[Procedure("pfPostCusReceiptToStatement")]
	[Procedure("pfPostCusRefundNoteAccount")]
	[Procedure("pfPostCusRefundNoteEInvoice")]
	[Procedure("pfPostCusRefundNoteGST")]
	[Procedure("pfPostCusRefundNoteMemberPoint")]
	[Procedure("pfPostCusRefundNotePostingState")]
	[Procedure("pfPostCusRefundNoteStock")]
	[Procedure("pfPostCusRefundNoteStockAutoBOM")]
	[Procedure("pfPostCusSalesOrder")]
	[Procedure("pfPostCusSalesOrderDelete")]
	[Procedure("pfPostRazerDirectPaymentLinkCallback")]
	[Procedure("pfPostStockAdjustment")]
	[Procedure("pfPostStockAdjustmentRFID")]
	[Procedure("pfPostStockIssue")]
	[Procedure("pfPostStockReceive")]
	[Procedure("pfPostStockTake")]
	[Procedure("pfPostStockTransfer")]
	[Procedure("pfPostStockTransit")]
	[Procedure("pfPostStockWriteOff")]
	[Procedure("pfPostSupCreditNoteAccount")]
	[Procedure("pfPostSupCreditNoteEInvoice")]
	[Procedure("pfPostSupCreditNoteGST")]
	[Procedure("pfPostSupCreditNoteMatching")]
	[Procedure("pfPostSupCreditNotePostingState")]
	[Procedure("pfPostSupCreditNoteStock")]
	[Procedure("pfPostSupCreditNoteToStatement")]
	[Procedure("pfPostSupDebitNoteAccount")]
	[Procedure("pfPostSupDebitNoteEInvoice")]
	[Procedure("pfPostSupDebitNoteGST")]
	[Procedure("pfPostSupDebitNotePostingState")]
	[Procedure("pfPostSupDebitNoteStock")]
	[Procedure("pfPostSupDebitNoteToStatement")]
	[Procedure("pfPostSupGoodsReceiveNote")]
	[Procedure("pfPostSupGoodsReturnNote")]
	[Procedure("pfPostSupInvoiceAccount")]
	[Procedure("pfPostSupInvoiceEInvoice")]
	[Procedure("pfPostSupInvoiceGST")]
	[Procedure("pfPostSupInvoiceMatching")]
	[Procedure("pfPostSupInvoicePostingState")]
	[Procedure("pfPostSupInvoiceStock")]
	[Procedure("pfPostSupInvoiceToStatement")]
	[Procedure("pfPostSupPurchaseOrderMatchingDelete")]
	[Procedure("pfPostSupRefundNoteAccount")]
	[Procedure("pfPostSupRefundNoteEInvoice")]
	[Procedure("pfPostSupRefundNoteGST")]
	[Procedure("pfPostSupRefundNotePostingState")]
	[Procedure("pfPostSupRefundNoteStock")]	public static int Post(ProcCall c) => 0;

	// Posting a purchase order opens its balance: the full amount, nothing matched yet.
	[Procedure("pfPostSupPurchaseOrderMatching", "DocumentNumber")]
	public static int PostPurchaseOrderMatching(ProcCall c)
	{
		c.Exec("UPDATE AcSupPurchaseOrderM SET DocumentBalance = DocumentFinalAmount WHERE AcSupPurchaseOrderMID = @no", ("no", PArg.S(c, 0, "DocumentNumber")));
		return 0;
	}

	// Voids a document by its number and type: it is marked cancelled, so matching and outstanding listings pass it over.
	[Procedure("pfAcDocumentMatchHVoidDocument", "DocumentNo", "DocumentType", "AcUserID")]
	public static int VoidDocument(ProcCall c)
	{
		var table = PArg.S(c, 1, "DocumentType") switch { "Purchase Order" => "AcSupPurchaseOrder", "Sales Order" => "AcCusSalesOrder", "Quotation" => "AcCusQuotation", _ => null };
		if (table != null)
			c.Exec($"UPDATE {table}M SET IsCancel = 'Y', EditBy = @by, EditDate = @now WHERE {table}MID = @no", ("no", PArg.S(c, 0, "DocumentNo")), ("by", PArg.S(c, 2, "AcUserID")), ("now", PArg.Now));
		return 0;
	}

	// Next number of a document type for a company: prefix + zero-padded running number of its AcDocumentAs row.
	[Procedure("pfGetSystemDocument", "AcDocumentDID", "AcCompanyID", "AcUserID")]
	public static int GetSystemDocument(ProcCall c)
	{
		c.Result(@"SELECT AcDocumentAsID, AcDocumentDID, AcCompanyID, Prefix, NextNumber,
				IFNULL(Prefix, '') || substr('000000000000' || IFNULL(NextNumber, 1), -MAX(IFNULL(NumberLength, 6), length(IFNULL(NextNumber, 1)))) AS NextPossibleNumber
			FROM AcDocumentAs WHERE AcDocumentDID = @did AND AcCompanyID = @co ORDER BY AcDocumentAsID LIMIT 1",
			("did", PArg.S(c, 0, "AcDocumentDID", "DocumentID")), ("co", PArg.S(c, 1, "AcCompanyID", "CompanyID")));
		return 0;
	}

	// Advances the running number handed out by pfGetSystemDocument.
	[Procedure("pfSetSystemDocumentNextNumber", "AcDocumentDID", "AcDocumentAsID", "AcCompanyID", "DocumentDate")]
	public static int SetSystemDocumentNextNumber(ProcCall c)
	{
		string did = PArg.S(c, 0, "AcDocumentDID"), asId = PArg.S(c, 1, "AcDocumentAsID"), co = PArg.S(c, 2, "AcCompanyID");
		c.Exec(@"UPDATE AcDocumentAs SET NextNumber = IFNULL(NextNumber, 1) + 1, EditDate = @now
			WHERE (@as <> '' AND AcDocumentAsID = @as) OR (@as = '' AND AcDocumentAsID = (SELECT MIN(AcDocumentAsID) FROM AcDocumentAs WHERE AcDocumentDID = @did AND AcCompanyID = @co))",
			("as", asId), ("did", did), ("co", co), ("now", PArg.Now));
		return 0;
	}

	// Adds the user's missing AcWebApiUserSecurityAs rows (one per AcWebApiObjectSecurityAs row) with the given allow flag.
	// The program creates its first user before its upgrade scripts run: the two tables are then created here as the last
	// upgrade script declares them (that script skips tables that exist), so start-up goes on with no rows to add.
	[Procedure("pfapiUserSecurityAddNewOnly", "userId", "allow", "by")]
	public static int UserSecurityAddNewOnly(ProcCall c)
	{
		c.Exec(@"CREATE TABLE IF NOT EXISTS AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID NVARCHAR(100) COLLATE MSSQL NOT NULL PRIMARY KEY,
				AcWebApiObjectID NVARCHAR(100) COLLATE MSSQL NOT NULL, AcWebApiObjectSecurityDesc NVARCHAR(200) COLLATE MSSQL NULL)");
		c.Exec(@"CREATE TABLE IF NOT EXISTS AcWebApiUserSecurityAs (AcWebApiUserID NVARCHAR(50) COLLATE MSSQL NOT NULL, AcWebApiObjectSecurityID NVARCHAR(100) COLLATE MSSQL NOT NULL,
				IsAllow NVARCHAR(1) COLLATE MSSQL NOT NULL DEFAULT 'N', CreateBy NVARCHAR(50) COLLATE MSSQL NULL, CreateDate DATETIME NULL, PRIMARY KEY (AcWebApiUserID, AcWebApiObjectSecurityID))");
		c.Exec(@"INSERT INTO AcWebApiUserSecurityAs (AcWebApiUserID, AcWebApiObjectSecurityID, IsAllow, CreateBy, CreateDate)
			SELECT @user, o.AcWebApiObjectSecurityID, @allow, @by, @now FROM AcWebApiObjectSecurityAs o
			WHERE NOT EXISTS (SELECT 1 FROM AcWebApiUserSecurityAs u WHERE u.AcWebApiUserID = @user AND u.AcWebApiObjectSecurityID = o.AcWebApiObjectSecurityID)",
			("user", PArg.S(c, 0, "userId", "AcWebApiUserID")), ("allow", PArg.S(c, 1, "isAllow", "allow", "IsAllow") is "Y" ? "Y" : "N"),
			("by", PArg.S(c, 2, "by", "CreateBy")), ("now", PArg.Now));
		return 0;
	}

	[Procedure("pfAcCARHRNewEmployeeAddNewUpdateExists", "UserID", "UserName", "AcLocationID", "LocationName", "PositionName", "JoinDate", "AcLocationID02", "Location02Name", "Grade", "UserPassword", "mDate")]
	public static int CARHRNewEmployee(ProcCall c)
	{
		var ps = new (string, object?)[] { ("UserID", PArg.S(c, 0, "UserID")), ("UserName", PArg.S(c, 1, "UserName")), ("AcLocationID", PArg.S(c, 2, "AcLocationID")),
			("LocationName", PArg.S(c, 3, "LocationName")), ("PositionName", PArg.S(c, 4, "PositionName")), ("JoinDate", PArg.D(c, 5, "JoinDate")),
			("AcLocationID02", PArg.S(c, 6, "AcLocationID02")), ("Location02Name", PArg.S(c, 7, "Location02Name")), ("Grade", PArg.S(c, 8, "Grade")),
			("UserPassword", PArg.S(c, 9, "UserPassword")), ("mDate", PArg.D(c, 10, "mDate")) };
		if (c.Exec(@"UPDATE AcCARHRNewEmployee SET UserName = @UserName, AcLocationID = @AcLocationID, LocationName = @LocationName, PositionName = @PositionName,
				JoinDate = @JoinDate, AcLocationID02 = @AcLocationID02, Location02Name = @Location02Name, Grade = @Grade, UserPassword = @UserPassword, mDate = @mDate
				WHERE UserID = @UserID", ps) == 0)
			c.Exec(@"INSERT INTO AcCARHRNewEmployee (AcCARHRNewEmployeeID, UserID, UserName, AcLocationID, LocationName, PositionName, JoinDate, AcLocationID02, Location02Name, Grade, UserPassword, mDate)
				VALUES (@UserID, @UserID, @UserName, @AcLocationID, @LocationName, @PositionName, @JoinDate, @AcLocationID02, @Location02Name, @Grade, @UserPassword, @mDate)", ps);
		return 0;
	}

	[Procedure("pfAcCARHRStaffMovementAddNewUpdateExists", "UserID", "UserName", "AcLocationID", "LocationName", "EffectiveDate", "Status", "mDate")]
	public static int CARHRStaffMovement(ProcCall c)
	{
		var ps = new (string, object?)[] { ("UserID", PArg.S(c, 0, "UserID")), ("UserName", PArg.S(c, 1, "UserName")), ("AcLocationID", PArg.S(c, 2, "AcLocationID")),
			("LocationName", PArg.S(c, 3, "LocationName")), ("EffectiveDate", PArg.D(c, 4, "EffectiveDate")), ("Status", PArg.S(c, 5, "Status")), ("mDate", PArg.D(c, 6, "mDate")) };
		if (c.Exec(@"UPDATE AcCARHRStaffMovement SET UserName = @UserName, AcLocationID = @AcLocationID, LocationName = @LocationName, Status = @Status, mDate = @mDate
				WHERE UserID = @UserID AND EffectiveDate = @EffectiveDate", ps) == 0)
			c.Exec(@"INSERT INTO AcCARHRStaffMovement (UserID, UserName, AcLocationID, LocationName, EffectiveDate, Status, mDate)
				VALUES (@UserID, @UserName, @AcLocationID, @LocationName, @EffectiveDate, @Status, @mDate)", ps);
		return 0;
	}

	// Marks the member card for the next synchronisation.
	[Procedure("pfAcINCardCustomerUpdateSyncByCardNumber", "CardNumber")]
	public static int INCardCustomerUpdateSync(ProcCall c)
	{
		c.Exec("UPDATE AcINCardCustomer SET IsRequestSync = 'Y', MemberLastUpdated = @now WHERE CardNumber = @card", ("card", PArg.S(c, 0, "CardNumber")), ("now", PArg.Now));
		return 0;
	}

	// Turns a received SDS purchase order into a customer sales order numbered from AcDocumentAs; returns its number.
	[Procedure("pfSDSPurchaseOrderConvertToCusSalesOrder", "PONumber", "AcCompanyID", "SiteCode", "AcDocumentDID", "Prefix", "AcCusSalesOrderMID")]
	public static int SDSPurchaseOrderConvert(ProcCall c)
	{
		string po = PArg.S(c, 0, "PONumber"), co = PArg.S(c, 1, "AcCompanyID"), site = PArg.S(c, 2, "SiteCode"), did = PArg.S(c, 3, "AcDocumentDID");
		var m = c.Scalar("SELECT AcSDSPurchaseOrderMID FROM AcSDSPurchaseOrderM WHERE PONumber = @po", ("po", po))?.ToString();
		var cus = c.Scalar("SELECT AcCustomerID FROM AcCustomer WHERE BillingFax1 = @site ORDER BY AcCustomerID LIMIT 1", ("site", site))?.ToString();
		var loc = c.Scalar("SELECT AcLocationId FROM AcLocation WHERE AcCompanyID = @co ORDER BY AcLocationId LIMIT 1", ("co", co))?.ToString();
		var asId = c.Scalar("SELECT AcDocumentAsID FROM AcDocumentAs WHERE AcDocumentDID = @did AND AcCompanyID = @co ORDER BY AcDocumentAsID LIMIT 1", ("did", did), ("co", co))?.ToString();
		if (m == null || cus == null || loc == null || asId == null) throw new InvalidOperationException("SDS purchase order " + po + " cannot be converted: purchase order, customer (site " + site + "), location or document numbering not found.");
		var no = c.Scalar(@"SELECT IFNULL(Prefix, '') || substr('000000000000' || IFNULL(NextNumber, 1), -MAX(IFNULL(NumberLength, 6), length(IFNULL(NextNumber, 1)))) FROM AcDocumentAs WHERE AcDocumentAsID = @as", ("as", asId))!.ToString()!;
		c.Exec("UPDATE AcDocumentAs SET NextNumber = IFNULL(NextNumber, 1) + 1 WHERE AcDocumentAsID = @as", ("as", asId));
		var ps = new (string, object?)[] { ("no", no), ("m", m), ("cus", cus), ("loc", loc), ("co", co), ("po", po), ("now", PArg.Now) };
		c.Exec(@"INSERT INTO AcCusSalesOrderD (AcCusSalesOrderDID, AcCusSalesOrderMID, ItemNo, AcCompanyID, AcStockID, AcStockUOMID, ItemRemark1, ItemUnitPrice, ItemQuantity,
				ItemGrossTotal, ItemDiscountAmount, ItemTotalPrice, ItemCurrencyRate, MatchIsActive, CreateBy, CreateDate)
			SELECT @no || '-' || d.ItemNo, @no, d.ItemNo, @co, d.ModelCode,
				IFNULL((SELECT s.AcStockUOMID FROM AcStockCompany s WHERE s.AcCompanyID = @co AND s.AcStockID = d.ModelCode ORDER BY s.AcStockUOMID LIMIT 1), ''),
				IFNULL((SELECT s.StockDescription1 FROM AcStockCompany s WHERE s.AcCompanyID = @co AND s.AcStockID = d.ModelCode ORDER BY s.AcStockUOMID LIMIT 1), d.ModelCode),
				d.Price, d.OrderQuantity, d.Price * d.OrderQuantity, IFNULL(d.Price * d.OrderQuantity, 0) - IFNULL(d.TotalPrice, d.Price * d.OrderQuantity), d.TotalPrice, 1, 'N', 'SDS', @now
			FROM AcSDSPurchaseOrderD d WHERE d.AcSDSPurchaseOrderMID = @m", ps);
		c.Exec(@"INSERT INTO AcCusSalesOrderM (AcCusSalesOrderMID, AcCustomerID, AcLocationID, AcCompanyID, DocumentDate, RefDocumentNo, DocumentYourReference, AcCurrencyID, CurrencyRate,
				AcTermID, AcSalesmanID, DocumentItemGrossTotal, DocumentItemTotalPrice, DocumentFinalAmount, DocumentLocalItemTotalPrice, DocumentLocalFinalAmount, IsCancel, CreateBy, CreateDate, EditBy, EditDate)
			SELECT @no, @cus, @loc, @co, IFNULL(m.OrderDate, @now), @po, @po, IFNULL(cu.AcCurrencyID, co.AcCurrencyID), 1, cu.AcTermID, cu.AcSalesmanID,
				(SELECT SUM(ItemGrossTotal) FROM AcCusSalesOrderD WHERE AcCusSalesOrderMID = @no), t.s, t.s, t.s, t.s, 'N', 'SDS', @now, 'SDS', @now
			FROM AcSDSPurchaseOrderM m JOIN AcCustomer cu ON cu.AcCustomerID = @cus LEFT JOIN AcCompany co ON co.AcCompanyID = @co,
				(SELECT IFNULL(SUM(ItemTotalPrice), 0) AS s FROM AcCusSalesOrderD WHERE AcCusSalesOrderMID = @no) t
			WHERE m.AcSDSPurchaseOrderMID = @m", ps);
		c.Output["AcCusSalesOrderMID"] = no;
		return 0;
	}
}
