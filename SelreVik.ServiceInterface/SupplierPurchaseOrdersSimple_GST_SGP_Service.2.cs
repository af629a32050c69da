/*
 * Handles three requests for a supplier purchase order: create, cancel and re-create. Create and
 * re-create share one path: they map the request header and rows into stored header and detail
 * entities, check that the records they refer to exist, fill accounts and totals from company
 * settings and the supplier, save in one transaction, run a matching procedure, then return the
 * order reloaded from the database. Errors are collected on one validator instance per call: a
 * failed check registers a Custom rule that always adds a failure, and a later Validate call turns
 * every registered rule into an exception. Cancel checks that the order exists and is not matched,
 * then runs void procedures and stamps the edit fields. Private helpers add failures for unknown
 * departments and item accounts to the caller's validator.
 */
using System.Linq;
using System.Collections.Generic;	using ServiceStack;
using ServiceStack.Logging;
using ServiceStack.Text;
using ServiceStack.OrmLite;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;

using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

using System;
using System.Text;
using System.Configuration;
using System.Data;

namespace SelreVik.ServiceInterface
{
	/// <summary>
	/// Every operation here requires an authenticated session, and each Post also demands the
	/// permission named on it: ADD for create, UPDATE for cancel and re-create.
	/// </summary>
	[Authenticate]
	public class SupplierPurchaseOrdersSimple_GST_SGP_Service : Service
	{
		private const int PageCount = 20;

		/// <summary>
		/// The stages run in order: request-shape validation, database existence checks, mapping
		/// with a stock lookup per row, a transactional save, then posting. A failure at any stage
		/// throws and later stages do not run. Posting happens after the commit, so a posting
		/// failure leaves the saved order in place.
		/// </summary>
		[RequiredPermission("SupplierPurchaseOrder-Transaction.ADD")]
		public object Post(CreateSupplierPurchaseOrderSimple_GST_SGP request)
		{
			// ConvertTo is ServiceStack's auto-mapping and copies same-named properties. docHeader
			// and docDetails are the source of every request value mapped below.
			AcSupPurchaseOrderMSimple_GST_SGP docHeader = request.SupplierPurchaseOrder.DocumentHeader.ConvertTo<AcSupPurchaseOrderMSimple_GST_SGP>();
			List<AcSupPurchaseOrderDSimple_GST_SGP> docDetails = request.SupplierPurchaseOrder.DocumentDetails.ConvertTo<List<AcSupPurchaseOrderDSimple_GST_SGP>>();
			// objHeader and objDetails are the entities that get saved. They start empty and are
			// built entirely in this method.
			AcSupPurchaseOrderM objHeader = new AcSupPurchaseOrderM();
			List<AcSupPurchaseOrderD> objDetails = new List<AcSupPurchaseOrderD>();

			// ValidationResult 
			SupplierPurchaseOrderSimple_GST_SGP_Add_Validator validAdd = new SupplierPurchaseOrderSimple_GST_SGP_Add_Validator();
			var vr = new ValidationResult();
			// The add validator checks only the request itself. It runs before any database query,
			// so malformed input is rejected without touching the database.
			vr = validAdd.Validate(request.SupplierPurchaseOrder);

			if (!vr.IsValid)
			{
				// ToException turns the collected failures into one exception, which ends the
				// request here.
				throw vr.ToException();
			}

			// From here on this instance is the method's error collector. A rule is registered
			// only after a check has already failed, and the rule adds its failure
			// unconditionally. Rules are never removed, so every later Validate call reports them
			// all again.
			SupplierPurchaseOrderSimple_GST_SGP_Validator validator = new SupplierPurchaseOrderSimple_GST_SGP_Validator();

			// Validation on Document IsExists
			IDbCommand dbCmd = Db.CreateCommand();
			// SELECT 1 returns a row only when the ID is present. ExecuteScalar then returns 1, or
			// null when there is no row, and the null tests below depend on that.
			dbCmd.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
			dbCmd.CommandType = CommandType.Text;
			// The value is sent as a parameter rather than built into the SQL text. The command
			// and parameter variables are reused by the checks that follow.
			IDbDataParameter dbParam = Db.CreateParam("AcSupPurchaseOrderMID", docHeader.AcSupPurchaseOrderMID, typeof(string));
			dbCmd.Parameters.Add(dbParam);

			// For create, finding the order number already stored is the failure. Without this
			// check the later Save would update the existing header instead of inserting a new
			// one.
			if (dbCmd.ExecuteScalar() != null)
			{
				// The lambda runs only during Validate, not now. It reads docHeader, which is
				// never reassigned, so the message shows the requested order number.
				validator.RuleFor(r => r).Custom((r, context) =>
				{
					string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
					string message = string.Format("Record already exists. SalesOrder Number: {0}", docHeader.AcSupPurchaseOrderMID);

					// Each failure carries a pseudo-property name, the message, the order number
					// as the attempted value, and a code such as RecordExists that a caller can
					// match on.
					ValidationFailure vf = new ValidationFailure(propertyName, message, docHeader.AcSupPurchaseOrderMID, "RecordExists");
					context.AddFailure(vf);
				});
			}

			// Validation on AcLocationID IsExists
			dbCmd = Db.CreateCommand();
			dbCmd.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
			dbCmd.CommandType = CommandType.Text;
			dbParam = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
			dbCmd.Parameters.Add(dbParam);

			// The location and supplier checks fail on a missing row, the opposite test from the
			// duplicate check above.
			if (dbCmd.ExecuteScalar() == null)
			{
				validator.RuleFor(r => r).Custom((r, context) =>
				{
					string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
					string message = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);

					// The attempted value is the order number, not the location ID, so every
					// failure in one request points at the same document.
					ValidationFailure vf = new ValidationFailure(propertyName, message, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
					context.AddFailure(vf);
				});
			}

			// Validation on AcSupplierID IsExists
			dbCmd = Db.CreateCommand();
			dbCmd.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
			dbCmd.CommandType = CommandType.Text;
			dbParam = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string));
			dbCmd.Parameters.Add(dbParam);

			// A missing supplier registers its own rule, so a request with both a bad location and
			// a bad supplier reports both failures at once.
			if (dbCmd.ExecuteScalar() == null)
			{
				validator.RuleFor(r => r).Custom((r, context) =>
				{
					string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
					string message = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);

					ValidationFailure vf = new ValidationFailure(propertyName, message, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
					context.AddFailure(vf);
				});
			}


			// Validation on AcAccountDepartmentID IsExists (Update Validator)
			bool isUpdateDepartmentID = !String.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID);

			// A non-blank header department does two things: it triggers the department existence
			// checks here, and later it lets the header and row departments replace the company
			// default.
			if (isUpdateDepartmentID)
			{
				// The helper reads the raw request object, not docHeader, so it sees the request's
				// own DocumentHeader and DocumentDetails lists.
				CheckDepartmentIDIsExist(request.SupplierPurchaseOrder, ref validator);
			}
			
			
			// Validation on AccountNoItem IsExists(Update Validator)
			
			bool isUpdateDetailAccountNoItem = false;

			// The flag becomes true as soon as any row supplies a non-blank AccountNoItem, and the
			// loop stops at that row. Example: rows holding "", "  " and "5000" set the flag on
			// the third row.
			foreach (AcSupPurchaseOrderDSimple_GST_SGP rowDet in docDetails)
			{
				if (!String.IsNullOrWhiteSpace(rowDet.AccountNoItem)) 
				{
					isUpdateDetailAccountNoItem = true;
					break;
				}
			}

			if(isUpdateDetailAccountNoItem)
			{
				// The helper registers a failure only for rows whose AccountNoItem is non-blank
				// and absent from the company's account chart.
				CheckDetailAccountNoItemIsExist(request.SupplierPurchaseOrder, ref validator);
			}

			// A single Validate reports every failed existence check together, because all their
			// rules were registered before this call.
			vr = validator.Validate(request.SupplierPurchaseOrder);

			if (!vr.IsValid)
			{
				throw vr.ToException();
			}

			// Assign Value
			IDbDataParameter dbCom = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
			// The company is taken from the location row. The location was confirmed to exist
			// above, so this lookup has a row to read.
			string strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { dbCom });
			string strUserID = "WEB API";

			// Get Setting from AcCompanySystemSetting
			List<AcCompanySystemSetting> objsetting = null;
			IDbDataParameter dbParamAcCompany = Db.CreateParam("AcCompanyID", strAcCompanyID, null, DbType.String);
			// Only the first settings row is read below. The code assumes the company has at least
			// one such row; with none, indexing [0] throws.
			objsetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeCreditorControl, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTInputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { dbParamAcCompany });

			// Get Setting from AcSupplier
			List<AcSupplier> objAcSupp = null;
			IDbDataParameter dbParamAcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, null, DbType.String);
			// Term and currency come from the supplier record, not the request. The supplier was
			// confirmed to exist above, so objAcSupp[0] is present.
			objAcSupp = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new[] { dbParamAcSupplierID });

			// Department and job start from the company defaults. The department may be replaced
			// further down by the request header's value.
			objHeader.AcAccountDepartmentID = objsetting[0].AcAccountDepartmentID;
			objHeader.AcAccountJobID = objsetting[0].AcAccountJobID;
			
			objHeader.AcCompanyID = strAcCompanyID;
			// The discount, tax and trade accounts are always taken from company settings; the
			// request cannot set them.
			objHeader.AccountNoDiscount = objsetting[0].AccountNoPurchaseDiscount;
			objHeader.AccountNoTax = objsetting[0].AccountNoPurchaseTax;
			objHeader.AccountNoTrade = objsetting[0].AccountNoTradeCreditorControl;
			
			objHeader.AcCurrencyID = objAcSupp[0].AcCurrencyID;
			objHeader.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
			objHeader.AcLocationID = docHeader.AcLocationID;
			objHeader.AcSupplierID = docHeader.AcSupplierID;
			objHeader.AcTermID = objAcSupp[0].AcTermID;
			objHeader.CreateBy = strUserID;
			objHeader.CreateDate = DateTime.Now;
			// With the currency rate fixed at 1, every Local amount below is a straight copy of
			// the matching document amount.
			objHeader.CurrencyRate = 1;
			// Header totals are sums over the request rows, and summing an empty detail list gives
			// 0. Example: item totals of 100 and 50 with GST of 7 and 3.5 give
			// DocumentItemTotalPrice 150 and DocumentNetAmount 160.5. A cent balance of 0.02 then
			// makes DocumentFinalAmount 160.52.
			objHeader.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
			objHeader.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
			objHeader.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
			objHeader.DocumentNetAmount = objHeader.DocumentItemTotalPrice + docDetails.Sum(item => item.ItemGSTAmount);
			objHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
			objHeader.DocumentFinalAmount = objHeader.DocumentNetAmount + objHeader.DocumentCentBalance;
			// .Date drops the time of day, so only the calendar date is stored for the document
			// and delivery dates.
			objHeader.DocumentDate = docHeader.DocumentDate.Date;
			objHeader.DeliveryDate = docHeader.DeliveryDate.Date;
			// No document-level discount is applied. Discounts exist only per item, and those are
			// summed into the item discount totals.
			objHeader.DocumentDiscountAmount = 0;
			objHeader.DocumentDiscountType = "";
			objHeader.DocumentItemDiscountAmountWithGST = docDetails.Sum(item => item.ItemDiscountAmountWithGST);
			objHeader.DocumentItemDiscountAmountWithoutGST = docDetails.Sum(item => item.ItemDiscountAmountWithoutGST);
			objHeader.DocumentItemGrossTotalWithGST = docDetails.Sum(item => item.ItemGrossTotalWithGST);
			objHeader.DocumentItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemGrossTotalWithoutGST);
			objHeader.DocumentItemGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
			// The local GST total repeats the GST sum because the currency rate is 1.
			objHeader.DocumentItemLocalGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
			objHeader.DocumentItemTotalPriceWithGST = docDetails.Sum(item => item.ItemTotalPriceWithGST);
			objHeader.DocumentItemTotalPriceWithoutGST = docDetails.Sum(item => item.ItemTotalPriceWithoutGST);
			objHeader.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
			objHeader.DocumentLocalDiscountAmount = 0;
			objHeader.DocumentLocalFinalAmount = objHeader.DocumentFinalAmount;
			objHeader.DocumentLocalItemDiscountTotalWithGST = objHeader.DocumentItemDiscountAmountWithGST;
			objHeader.DocumentLocalItemDiscountTotalWithoutGST = objHeader.DocumentItemDiscountAmountWithoutGST;
			objHeader.DocumentLocalItemGrossTotal = objHeader.DocumentItemGrossTotal;
			objHeader.DocumentLocalItemGrossTotalWithGST = objHeader.DocumentItemGrossTotalWithGST;
			objHeader.DocumentLocalItemGrossTotalWithoutGST = objHeader.DocumentItemGrossTotalWithoutGST;
			objHeader.DocumentLocalItemTotalPrice = objHeader.DocumentItemTotalPrice;
			objHeader.DocumentLocalNetAmount = objHeader.DocumentNetAmount;
			objHeader.DocumentNote = "";
			objHeader.DocumentRemark = docHeader.DocumentRemark;
			objHeader.EditBy = strUserID;
			objHeader.EditDate = DateTime.Now;
			objHeader.ExtraRemark1 = docHeader.ExtraRemark1;
			objHeader.ExtraRemark2 = docHeader.ExtraRemark2;
			objHeader.ExtraRemark3 = docHeader.ExtraRemark3;
			objHeader.ExtraRemark4 = docHeader.ExtraRemark4;
			// A new order is stored as not cancelled. The GST flag comes from the request, while
			// the two other tax flags are fixed to "N".
			objHeader.IsCancel = "N";
			objHeader.IsEnableGST = docHeader.IsEnableGST;
			objHeader.IsEnableSLT = "N";
			objHeader.IsEnableSVT = "N";
			objHeader.RefDocumentNo = docHeader.RefDocumentNo;
			objHeader.ShipToAddress1 = docHeader.ShipToAddress1;
			objHeader.ShipToAddress2 = docHeader.ShipToAddress2;
			objHeader.ShipToAddress3 = docHeader.ShipToAddress3;
			objHeader.ShipToAddress4 = docHeader.ShipToAddress4;
			objHeader.ShipToAttention = docHeader.ShipToAttention;
			objHeader.ShipToContact1 = docHeader.ShipToContact1;
			objHeader.ShipToContact2 = docHeader.ShipToContact2;
			objHeader.ShipToFax = docHeader.ShipToFax;
			objHeader.ShipToPhone1 = docHeader.ShipToPhone1;
			objHeader.ShipToPhone2 = docHeader.ShipToPhone2;
			objHeader.ShipToShipVia = docHeader.ShipToShipVia;
			objHeader.SSTExemptionCertNumber = "";
			objHeader.Stamp = 0;
			// Every order created here gets the fixed purchase group "SYSTEM".
			objHeader.AcPurchaseGroupMID = "SYSTEM";

			// The request's header department replaces the company default only when it is
			// non-blank. The flag and the repeated blank test here express the same condition.
			if (isUpdateDepartmentID && !String.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
			{
				objHeader.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
			}

			var validAddRow = new SupplierPurchaseOrderSimple_GST_SGP_Validator();

			// Each row is looked up, validated and mapped in turn. A row with unknown stock throws
			// before later rows are examined, and nothing has been written to the database at that
			// point.
			foreach (AcSupPurchaseOrderDSimple_GST_SGP detRow in docDetails)
			{
				List<Acvw_AcStockCompany> objStk = new List<Acvw_AcStockCompany>();

				// No Stock and UOM
				if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
				{
					// When both stock ID and UOM are empty strings the row is treated as a
					// non-stock line. A blank stock row is added so that objStk[0] below has an
					// element, and its empty account fields let the company accounts apply. If
					// only one of the two is empty, or either is null, the view query runs
					// instead.
					Acvw_AcStockCompany stockRow = new Acvw_AcStockCompany();
					objStk.Add(stockRow);
				}
				else
				{
					IDbDataParameter dbParamAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
					IDbDataParameter dbParamAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);
					// This reuses the company parameter from the settings query. Stock is matched
					// within the document's company on stock ID and UOM together; if several rows
					// match, only the first is read.
					objStk = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { dbParamAcCompany, dbParamAcStockID, dbParamAcStockUOMID });
				}

				// Validate Stock Exists
				if (objStk.Count == 0)
				{
					// Zero rows means this stock and UOM pair is unknown for the company. The rule
					// registered here makes the Validate call that follows throw.
					validator.RuleFor(r => r).Custom((r, context) =>
					{
						string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
						string message = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);

						ValidationFailure vf = new ValidationFailure(propertyName, message, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
						context.AddFailure(vf);
					});
				}

				// Validation
				vr = validator.Validate(request.SupplierPurchaseOrder);

				// The earlier rules in this method were registered only when their checks failed,
				// and those failures would already have thrown. So, among this method's rules,
				// only a new stock failure can make this throw.
				if (!vr.IsValid)
				{
					throw vr.ToException();
				}

				// Add Each Detail for insert
				AcSupPurchaseOrderD purchaseOrderDetails = new AcSupPurchaseOrderD();
				// Each detail gets a fresh GUID string as its key, so resubmitting the same rows
				// never collides on detail IDs.
				purchaseOrderDetails.AcSupPurchaseOrderDID = Guid.NewGuid().ToString();
				purchaseOrderDetails.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
				purchaseOrderDetails.ItemNo = detRow.ItemNo;
				// The display sequence is the item number as a decimal, so item 3 displays at
				// position 3.
				purchaseOrderDetails.ItemDisplaySeq = (decimal)detRow.ItemNo;
				purchaseOrderDetails.AcCompanyID = strAcCompanyID;
				purchaseOrderDetails.AcStockID = detRow.AcStockID;
				purchaseOrderDetails.AcStockUOMID = detRow.AcStockUOMID;
				purchaseOrderDetails.ItemUnitPrice = detRow.ItemUnitPrice;
				purchaseOrderDetails.ItemQuantity = detRow.ItemQuantity;
				purchaseOrderDetails.ItemGrossTotal = detRow.ItemGrossTotal;
				purchaseOrderDetails.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
				purchaseOrderDetails.ItemDiscountAmount = detRow.ItemDiscountAmount;
				purchaseOrderDetails.ItemTotalPrice = detRow.ItemTotalPrice;
				purchaseOrderDetails.AcLocationID = docHeader.AcLocationID;
				// As on the header, the rate is 1 and the local detail amounts copy the document
				// amounts.
				purchaseOrderDetails.ItemCurrencyRate = 1;
				purchaseOrderDetails.ItemLocalGrossTotal = detRow.ItemGrossTotal;
				purchaseOrderDetails.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
				purchaseOrderDetails.ItemLocalTotalPrice = detRow.ItemTotalPrice;
				purchaseOrderDetails.ItemRemark1 = detRow.ItemRemark1;
				purchaseOrderDetails.ItemRemark2 = "";
				// New rows start with matching inactive and no matched document or item.
				purchaseOrderDetails.MatchIsActive = "N";
				purchaseOrderDetails.MatchType = "";
				purchaseOrderDetails.MatchDocumentNo = "";
				purchaseOrderDetails.MatchItemNo = 0;
				purchaseOrderDetails.CreateBy = strUserID;
				purchaseOrderDetails.CreateDate = DateTime.Now;
				purchaseOrderDetails.EditBy = strUserID;
				purchaseOrderDetails.EditDate = DateTime.Now;
				purchaseOrderDetails.Stamp = 0;
				purchaseOrderDetails.AcTaxID = detRow.AcTaxID;
				purchaseOrderDetails.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;
				purchaseOrderDetails.ItemIsCapitalGoods = "N";
				purchaseOrderDetails.ItemGSTPercent = detRow.ItemGSTPercent;
				purchaseOrderDetails.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
				purchaseOrderDetails.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
				purchaseOrderDetails.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
				purchaseOrderDetails.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
				purchaseOrderDetails.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
				purchaseOrderDetails.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
				purchaseOrderDetails.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
				purchaseOrderDetails.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
				purchaseOrderDetails.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
				purchaseOrderDetails.ItemGSTAmount = detRow.ItemGSTAmount;
				purchaseOrderDetails.ItemLocalGSTAmount = detRow.ItemGSTAmount;
				purchaseOrderDetails.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
				purchaseOrderDetails.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
				purchaseOrderDetails.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
				purchaseOrderDetails.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
				purchaseOrderDetails.ItemLocalTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
				purchaseOrderDetails.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;

				// The item account is chosen in two steps. A negative quantity uses the
				// purchase-return accounts, and any other quantity uses the purchase accounts.
				// Within that choice the stock's own account wins when non-empty; otherwise the
				// company setting is used. Example: quantity -2 with an empty stock return account
				// takes the company AccountNoPurchaseReturn.
				if (detRow.ItemQuantity < 0)
				{
					if (!String.IsNullOrEmpty(objStk[0].AccountNoPurchaseReturn))
					{
						purchaseOrderDetails.AccountNoItem = objStk[0].AccountNoPurchaseReturn;
					}
					else
					{
						purchaseOrderDetails.AccountNoItem = objsetting[0].AccountNoPurchaseReturn;
					}
				}
				else
				{
					if (!String.IsNullOrEmpty(objStk[0].AccountNoPurchase))
					{
						purchaseOrderDetails.AccountNoItem = objStk[0].AccountNoPurchase;
					}
					else
					{
						purchaseOrderDetails.AccountNoItem = objsetting[0].AccountNoPurchase;
					}
				}
				
				// A row's own AccountNoItem overrides the chosen account when it is non-blank; it
				// was checked against the account chart earlier. Whenever this row's value is
				// non-blank the flag is also true, so the row test is what decides.
				if (isUpdateDetailAccountNoItem && !String.IsNullOrWhiteSpace(detRow.AccountNoItem)) {
					purchaseOrderDetails.AccountNoItem = detRow.AccountNoItem;
				}
				
				// The GST account is always the company's GST input control account, whatever the
				// stock or request holds.
				purchaseOrderDetails.AccountNoGST = objsetting[0].AccountNoGSTInputControl;
				
				purchaseOrderDetails.AcAccountDepartmentID = objsetting[0].AcAccountDepartmentID;
				
				// A row's department replaces the company default only when the header also
				// supplied one. With a blank header department, row departments are ignored here,
				// and they were not checked earlier either.
				if (isUpdateDepartmentID && !String.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID)) 
				{
					purchaseOrderDetails.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
				}
				
				purchaseOrderDetails.AcAccountJobID = objsetting[0].AcAccountJobID;

				purchaseOrderDetails.AcTariffID = "";
				// The barcode comes from the stock lookup. For a non-stock line it is whatever the
				// blank stock row holds.
				purchaseOrderDetails.StockBarcode = objStk[0].StockBarcode;
				purchaseOrderDetails.ItemRemark3 = "";

				objDetails.Add(purchaseOrderDetails);
			}

			// Get TimeOut
			Db.SetCommandTimeout(600);
			// Start Save Transaction
			var trans = Db.OpenTransaction();

			// The command timeout was set to 600 seconds just before opening the transaction. The
			// header and all details are saved in that one transaction, so either every row is
			// committed or none is.
			try
			{
				// Save inserts or updates by primary key. The duplicate check above makes the
				// header an insert, and the new GUIDs make each detail an insert.
				Db.Save(objHeader);
				foreach (AcSupPurchaseOrderD objDet in objDetails)
				{
					Db.Save(objDet);
				}
				trans.Commit();
			}
			catch (Exception ex)
			{
				// The rollback comes first so no partial rows remain. The registered rule then
				// makes Validate throw, so posting below never runs after a failed save.
				trans.Rollback();
				validator.RuleFor(r => r).Custom((r, context) =>
				{
					string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
					// The message holds the order number, a blank line, and then the database
					// error text.
					string message = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);

					ValidationFailure vf = new ValidationFailure(propertyName, message, docHeader.AcSupPurchaseOrderMID, "DocumentSaving");
					context.AddFailure(vf);
				});

				vr = validator.Validate(request.SupplierPurchaseOrder);

				if (!vr.IsValid)
				{
					throw vr.ToException();
				}
			}

			// Post Document
			string strPostingSteps = "";

			// Posting runs after the commit and outside the transaction. If the procedure fails,
			// the saved order stays stored and the caller gets a DocumentPosting failure.
			try
			{
				// strPostingSteps names the current step so that the failure message can say where
				// posting stopped. Create has a single step.
				strPostingSteps = "Posting Document";
				IDbCommand dbCmdPost = Db.CreateCommand();
				dbCmdPost.CommandText = "EXEC dbo.pfPostSupPurchaseOrderMatching @DocumentNumber";
				dbCmdPost.CommandType = CommandType.Text;
				dbCmdPost.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID));
				dbCmdPost.ExecNonQuery();
			}
			catch (Exception ex)
			{
				validator.RuleFor(r => r).Custom((r, context) =>
				{
					string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
					string message = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);

					ValidationFailure vf = new ValidationFailure(propertyName, message, docHeader.AcSupPurchaseOrderMID, "DocumentPosting");
					context.AddFailure(vf);
				});

				vr = validator.Validate(request.SupplierPurchaseOrder);

				if (!vr.IsValid)
				{
					throw vr.ToException();
				}
			}

			SupplierPurchaseOrderSimple_GST_SGP outPurchaseOrder = new SupplierPurchaseOrderSimple_GST_SGP();

			// The response is reloaded from the database, so it shows the stored values, including
			// any the posting procedure wrote, rather than echoing the request.
			outPurchaseOrder.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple_GST_SGP>(x => x.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID);
			// Select with no predicate reads every detail row of the table. The Where and OrderBy
			// then run in memory on that list, sorting by item number.
			outPurchaseOrder.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple_GST_SGP>().Where(o => o.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList();

			return new CreateSupplierPurchaseOrderSimple_GST_SGP_Response { SupplierPurchaseOrder = outPurchaseOrder };
		}

		/// <summary>
		/// Cancel takes only an order number and runs in order: existence and matching checks,
		/// loading the order, the void procedures, then the edit stamp. It refuses an order that
		/// any match has used.
		/// </summary>
		[RequiredPermission("SupplierPurchaseOrder-Transaction.UPDATE")]
		public object Post(CancelSupplierPurchaseOrderSimple_GST_SGP request)
		{
			string strAcSupPurchaseOrderMID = request.AcSupPurchaseOrderMID;
			// The edit stamp records the fixed user text "WEB API".
			string strUserID = "WEB API";

			// ValidationResult
			var vr = new ValidationResult();

			// Only the two rules registered below are added by this method. There is no
			// request-shape validation step here.
			SupplierPurchaseOrderSimple_GST_SGP_Validator validator = new SupplierPurchaseOrderSimple_GST_SGP_Validator();

			// Validation on Document IsExists
			IDbCommand dbCmd = Db.CreateCommand();
			dbCmd.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
			dbCmd.CommandType = CommandType.Text;
			IDbDataParameter dbParam = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID, typeof(string));
			dbCmd.Parameters.Add(dbParam);

			// For cancel, a missing order is the failure case.
			if (dbCmd.ExecuteScalar() == null)
			{
				validator.RuleFor(r => r).Custom((r, context) =>
				{
					string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
					string message = string.Format("Record not exists. SalesOrder Number: {0}", strAcSupPurchaseOrderMID);

					ValidationFailure vf = new ValidationFailure(propertyName, message, strAcSupPurchaseOrderMID, "RecordNotExists");
					context.AddFailure(vf);
				});
			}

			// Validation on Document IsMatched
			dbCmd = Db.CreateCommand();
			// An order counts as matched when a match header row of type 'Purchase Order' has
			// TotalMatchQuantity above 0. Such orders cannot be cancelled.
			dbCmd.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderMatchH WHERE DocumentNo = @AcSupPurchaseOrderMID AND DocumentType = 'Purchase Order' AND TotalMatchQuantity > 0";
			dbCmd.CommandType = CommandType.Text;
			dbParam = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID, typeof(string));
			dbCmd.Parameters.Add(dbParam);

			// A non-null scalar means at least one matched row exists, and a rule is registered
			// for it.
			if (dbCmd.ExecuteScalar() != null)
			{
				validator.RuleFor(r => r).Custom((r, context) =>
				{
					string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
					string message = string.Format("Not allowed to cancel since record already been matched. SalesOrder Number: {0}", strAcSupPurchaseOrderMID);

					ValidationFailure vf = new ValidationFailure(propertyName, message, strAcSupPurchaseOrderMID, "RecordMatched");
					context.AddFailure(vf);
				});
			}

			// Validation
			SupplierPurchaseOrderSimple_GST_SGP purchaseOrder = new SupplierPurchaseOrderSimple_GST_SGP();

			// The order is loaded before Validate runs. If the number does not exist, Single gives
			// a null header, but the existence rule then makes Validate throw before the void
			// starts.
			purchaseOrder.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple_GST_SGP>(x => x.AcSupPurchaseOrderMID == strAcSupPurchaseOrderMID);
			// Unlike the create response, this Select filters in the database before sorting by
			// item number.
			purchaseOrder.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple_GST_SGP>(x => x.AcSupPurchaseOrderMID == strAcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList();

			// Both checks are reported together. The validated object is the loaded order, not the
			// request.
			vr = validator.Validate(purchaseOrder);

			if (!vr.IsValid)
			{
				throw vr.ToException();
			}

			// Void Document
			try
			{
				// Void Document - Stock & Account WriteBack
				IDbCommand dbCmdVoid = Db.CreateCommand();
				// With CommandType.StoredProcedure the procedure name alone is executed, and the
				// parameters are bound by name.
				dbCmdVoid.CommandText = "pfAcDocumentMatchHVoidDocument";
				dbCmdVoid.CommandType = CommandType.StoredProcedure;
				IDbDataParameter dbParamVD = Db.CreateParam("DocumentNo", strAcSupPurchaseOrderMID);
				IDbDataParameter dbParamDT = Db.CreateParam("DocumentType", "Purchase Order");
				// This procedure receives the acting user; the export-removal call below receives
				// only the document number and type.
				IDbDataParameter dbParamUser = Db.CreateParam("AcUserID", strUserID);
				dbCmdVoid.Parameters.Add(dbParamVD);
				dbCmdVoid.Parameters.Add(dbParamDT);
				dbCmdVoid.Parameters.Add(dbParamUser);
				// The three void commands run without an explicit transaction. If a later one
				// fails, the earlier ones stay applied and the caller gets a DocumentPosting
				// failure.
				dbCmdVoid.ExecNonQuery();

				// Void Document - Export Remove
				dbCmdVoid = Db.CreateCommand();
				dbCmdVoid.CommandText = "pfAcWMSBCSCancelVoidDocument";
				dbCmdVoid.CommandType = CommandType.StoredProcedure;
				dbParamVD = Db.CreateParam("DocumentNo", strAcSupPurchaseOrderMID);
				dbParamDT = Db.CreateParam("DocumentType", "Purchase Order");
				dbCmdVoid.Parameters.Add(dbParamVD);
				dbCmdVoid.Parameters.Add(dbParamDT);
				dbCmdVoid.ExecNonQuery();

				// Void Document - Update Edit Date
				StringBuilder sbUpd = new StringBuilder();
				// Both UPDATE statements go in one command and share the two parameters. GETDATE
				// uses the database server's clock, while create and re-create stamp DateTime.Now
				// from the web server.
				sbUpd.AppendLine("UPDATE AcSupPurchaseOrderM SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID");
				sbUpd.AppendLine("UPDATE AcSupPurchaseOrderD SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID");
				IDbCommand dbCmdUpd = Db.CreateCommand();
				dbCmdUpd.CommandText = sbUpd.ToString();
				dbCmdUpd.CommandType = CommandType.Text;
				IDbDataParameter dbParamDocNo = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID);
				IDbDataParameter dbParamEditBy = Db.CreateParam("EditBy", strUserID);
				dbCmdUpd.Parameters.Add(dbParamDocNo);
				dbCmdUpd.Parameters.Add(dbParamEditBy);
				// Header and detail rows receive the same EditBy and edit time.
				dbCmdUpd.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				validator.RuleFor(r => r).Custom((r, context) =>
				{
					string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
					// The message has no step name, so any of the three void commands may have
					// raised the error.
					string message = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", strAcSupPurchaseOrderMID, Environment.NewLine, ex.Message);

					ValidationFailure vf = new ValidationFailure(propertyName, message, strAcSupPurchaseOrderMID, "DocumentPosting");
					context.AddFailure(vf);
				});

				vr = validator.Validate(purchaseOrder);

				if (!vr.IsValid)
				{
					throw vr.ToException();
				}
			}

			// The response holds the order as it was loaded before the void procedures ran.
			return new CancelSupplierPurchaseOrderSimple_GST_SGP_Response { SupplierPurchaseOrder = purchaseOrder };
		}

		/// <summary>
		/// Re-create replaces an existing order with the request's content. It maps the order the
		/// same way as create, but the order must already exist and be unmatched, and the old rows
		/// are deleted inside the same transaction that saves the new ones.
		/// </summary>
		[RequiredPermission("SupplierPurchaseOrder-Transaction.UPDATE")]
		public object Post(ReCreateSupplierPurchaseOrderSimple_GST_SGP request)
		{
			AcSupPurchaseOrderMSimple_GST_SGP docHeader = request.SupplierPurchaseOrder.DocumentHeader.ConvertTo<AcSupPurchaseOrderMSimple_GST_SGP>();
			List<AcSupPurchaseOrderDSimple_GST_SGP> docDetails = request.SupplierPurchaseOrder.DocumentDetails.ConvertTo<List<AcSupPurchaseOrderDSimple_GST_SGP>>();
			AcSupPurchaseOrderM objHeader = new AcSupPurchaseOrderM();
			List<AcSupPurchaseOrderD> objDetails = new List<AcSupPurchaseOrderD>();

			// ValidationResult 
			SupplierPurchaseOrderSimple_GST_SGP_Add_Validator validAdd = new SupplierPurchaseOrderSimple_GST_SGP_Add_Validator();
			var vr = new ValidationResult();
			// Request-shape validation runs first, as in create, before any database query.
			vr = validAdd.Validate(request.SupplierPurchaseOrder);

			if (!vr.IsValid)
			{
				throw vr.ToException();
			}

			SupplierPurchaseOrderSimple_GST_SGP_Validator validator = new SupplierPurchaseOrderSimple_GST_SGP_Validator();

			// Validation on Document IsExists
			IDbCommand dbCmd = Db.CreateCommand();
			dbCmd.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
			dbCmd.CommandType = CommandType.Text;
			IDbDataParameter dbParam = Db.CreateParam("AcSupPurchaseOrderMID", docHeader.AcSupPurchaseOrderMID, typeof(string));
			dbCmd.Parameters.Add(dbParam);

			// This is the reverse of create: here a missing order is the failure.
			if (dbCmd.ExecuteScalar() == null)
			{
				validator.RuleFor(r => r).Custom((r, context) =>
				{
					string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
					string message = string.Format("Record not exists. SalesOrder Number: {0}", docHeader.AcSupPurchaseOrderMID);

					ValidationFailure vf = new ValidationFailure(propertyName, message, docHeader.AcSupPurchaseOrderMID, "RecordExists");
					context.AddFailure(vf);
				});
			}

			// Validation on Document IsMatched
			dbCmd = Db.CreateCommand();
			// This is the same matched test as cancel, with the document type passed as a
			// parameter. TOP 1 returns at most one number, and a non-null result means the order
			// is matched.
			dbCmd.CommandText = "SELECT TOP 1 DocumentNo FROM AcSupPurchaseOrderMatchH WHERE TotalMatchQuantity > 0 AND DocumentType = @DocumentType AND DocumentNo = @DocumentNo";
			dbCmd.CommandType = CommandType.Text;
			IDbDataParameter dbParamDocNo = Db.CreateParam("DocumentNo", docHeader.AcSupPurchaseOrderMID, typeof(string));
			IDbDataParameter dbParamDocType = Db.CreateParam("DocumentType", "Purchase Order", typeof(string));
			dbCmd.Parameters.Add(dbParamDocNo);
			dbCmd.Parameters.Add(dbParamDocType);

			if (dbCmd.ExecuteScalar() != null)
			{
				validator.RuleFor(r => r).Custom((r, context) =>
				{
					string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
					string message = string.Format("Record being matched. SalesOrder Number: {0}", docHeader.AcSupPurchaseOrderMID);

					ValidationFailure vf = new ValidationFailure(propertyName, message, docHeader.AcSupPurchaseOrderMID, "RecordMatched");
					context.AddFailure(vf);
				});
			}

			// Validation on AcLocationID IsExists
			dbCmd = Db.CreateCommand();
			dbCmd.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
			dbCmd.CommandType = CommandType.Text;
			dbParam = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
			dbCmd.Parameters.Add(dbParam);

			if (dbCmd.ExecuteScalar() == null)
			{
				validator.RuleFor(r => r).Custom((r, context) =>
				{
					string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
					string message = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);

					ValidationFailure vf = new ValidationFailure(propertyName, message, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
					context.AddFailure(vf);
				});
			}

			// Validation on AcSupplierID IsExists
			dbCmd = Db.CreateCommand();
			dbCmd.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
			dbCmd.CommandType = CommandType.Text;
			dbParam = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string));
			dbCmd.Parameters.Add(dbParam);

			if (dbCmd.ExecuteScalar() == null)
			{
				validator.RuleFor(r => r).Custom((r, context) =>
				{
					string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
					string message = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);

					ValidationFailure vf = new ValidationFailure(propertyName, message, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
					context.AddFailure(vf);
				});
			}
			
			// Validation on AcAccountDepartmentID IsExists (Update Validator)
			bool isUpdateDepartmentID = !String.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID);

			// The department rules match create: a non-blank header department triggers the checks
			// and allows the overrides.
			if (isUpdateDepartmentID)
			{
				CheckDepartmentIDIsExist(request.SupplierPurchaseOrder, ref validator);
			}
			
			// Validation on AccountNoItem IsExists(Update Validator)
			
			bool isUpdateDetailAccountNoItem = false;

			foreach (AcSupPurchaseOrderDSimple_GST_SGP rowDet in docDetails)
			{
				if (!String.IsNullOrWhiteSpace(rowDet.AccountNoItem)) 
				{
					isUpdateDetailAccountNoItem = true;
					break;
				}
			}

			if(isUpdateDetailAccountNoItem)
			{
				CheckDetailAccountNoItemIsExist(request.SupplierPurchaseOrder, ref validator);
			}

			// All header-level failures are reported together, before any settings or stock are
			// read and before anything is deleted.
			vr = validator.Validate(request.SupplierPurchaseOrder);

			if (!vr.IsValid)
			{
				throw vr.ToException();
			}

			// Assign Value
			IDbDataParameter dbCom = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
			// The company comes from the request's location, which may differ from the one stored
			// on the old order.
			string strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { dbCom });
			string strUserID = "WEB API";

			// Get Setting from AcCompanySystemSetting
			List<AcCompanySystemSetting> objsetting = null;
			IDbDataParameter dbParamAcCompany = Db.CreateParam("AcCompanyID", strAcCompanyID, null, DbType.String);
			objsetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeCreditorControl, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTInputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { dbParamAcCompany });

			// Get Setting from AcSupplier
			List<AcSupplier> objAcSupp = null;
			IDbDataParameter dbParamAcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, null, DbType.String);
			objAcSupp = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new[] { dbParamAcSupplierID });
			
			objHeader.AcAccountDepartmentID = objsetting[0].AcAccountDepartmentID;
			objHeader.AcAccountJobID = objsetting[0].AcAccountJobID;
			
			objHeader.AcCompanyID = strAcCompanyID;
			objHeader.AccountNoDiscount = objsetting[0].AccountNoPurchaseDiscount;
			objHeader.AccountNoTax = objsetting[0].AccountNoPurchaseTax;
			objHeader.AccountNoTrade = objsetting[0].AccountNoTradeCreditorControl;
			
			objHeader.AcCurrencyID = objAcSupp[0].AcCurrencyID;
			objHeader.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
			objHeader.AcLocationID = docHeader.AcLocationID;
			// The purchase group is fixed to "SYSTEM", as on create.
			objHeader.AcPurchaseGroupMID = "SYSTEM";
			objHeader.AcSupplierID = docHeader.AcSupplierID;
			objHeader.AcTermID = objAcSupp[0].AcTermID;
			// CreateBy and CreateDate are reset, because the old header row is deleted and a new
			// one is inserted.
			objHeader.CreateBy = strUserID;
			objHeader.CreateDate = DateTime.Now;
			objHeader.CurrencyRate = 1;
			objHeader.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
			objHeader.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
			objHeader.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
			// The totals use the same formulas as create. Example: item totals of 80 and 20 with
			// GST of 5.6 and 1.4 give a net amount of 107.
			objHeader.DocumentNetAmount = objHeader.DocumentItemTotalPrice + docDetails.Sum(item => item.ItemGSTAmount);
			objHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
			objHeader.DocumentFinalAmount = objHeader.DocumentNetAmount + objHeader.DocumentCentBalance;
			objHeader.DocumentDate = docHeader.DocumentDate.Date;
			objHeader.DeliveryDate = docHeader.DeliveryDate.Date;
			objHeader.DocumentDiscountAmount = 0;
			objHeader.DocumentDiscountType = "";
			objHeader.DocumentItemDiscountAmountWithGST = docDetails.Sum(item => item.ItemDiscountAmountWithGST);
			objHeader.DocumentItemDiscountAmountWithoutGST = docDetails.Sum(item => item.ItemDiscountAmountWithoutGST);
			objHeader.DocumentItemGrossTotalWithGST = docDetails.Sum(item => item.ItemGrossTotalWithGST);
			objHeader.DocumentItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemGrossTotalWithoutGST);
			objHeader.DocumentItemGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
			objHeader.DocumentItemLocalGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
			objHeader.DocumentItemTotalPriceWithGST = docDetails.Sum(item => item.ItemTotalPriceWithGST);
			objHeader.DocumentItemTotalPriceWithoutGST = docDetails.Sum(item => item.ItemTotalPriceWithoutGST);
			objHeader.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
			objHeader.DocumentLocalDiscountAmount = 0;
			objHeader.DocumentLocalFinalAmount = objHeader.DocumentFinalAmount;
			objHeader.DocumentLocalItemDiscountTotalWithGST = objHeader.DocumentItemDiscountAmountWithGST;
			objHeader.DocumentLocalItemDiscountTotalWithoutGST = objHeader.DocumentItemDiscountAmountWithoutGST;
			objHeader.DocumentLocalItemGrossTotal = objHeader.DocumentItemGrossTotal;
			objHeader.DocumentLocalItemGrossTotalWithGST = objHeader.DocumentItemGrossTotalWithGST;
			objHeader.DocumentLocalItemGrossTotalWithoutGST = objHeader.DocumentItemGrossTotalWithoutGST;
			objHeader.DocumentLocalItemTotalPrice = objHeader.DocumentItemTotalPrice;
			objHeader.DocumentLocalNetAmount = objHeader.DocumentNetAmount;
			objHeader.DocumentNote = "";
			objHeader.DocumentRemark = docHeader.DocumentRemark;
			objHeader.EditBy = strUserID;
			objHeader.EditDate = DateTime.Now;
			objHeader.ExtraRemark1 = docHeader.ExtraRemark1;
			objHeader.ExtraRemark2 = docHeader.ExtraRemark2;
			objHeader.ExtraRemark3 = docHeader.ExtraRemark3;
			objHeader.ExtraRemark4 = docHeader.ExtraRemark4;
			objHeader.IsCancel = "N";
			// Here the GST flag is fixed to "N", while create copies it from the request.
			objHeader.IsEnableGST = "N";
			objHeader.IsEnableSLT = "N";
			objHeader.IsEnableSVT = "N";
			objHeader.RefDocumentNo = docHeader.RefDocumentNo;
			objHeader.ShipToAddress1 = docHeader.ShipToAddress1;
			objHeader.ShipToAddress2 = docHeader.ShipToAddress2;
			objHeader.ShipToAddress3 = docHeader.ShipToAddress3;
			objHeader.ShipToAddress4 = docHeader.ShipToAddress4;
			objHeader.ShipToAttention = docHeader.ShipToAttention;
			objHeader.ShipToContact1 = docHeader.ShipToContact1;
			objHeader.ShipToContact2 = docHeader.ShipToContact2;
			objHeader.ShipToFax = docHeader.ShipToFax;
			objHeader.ShipToPhone1 = docHeader.ShipToPhone1;
			objHeader.ShipToPhone2 = docHeader.ShipToPhone2;
			objHeader.ShipToShipVia = docHeader.ShipToShipVia;
			objHeader.SSTExemptionCertNumber = "";
			objHeader.Stamp = 0;
			
			// The request's header department replaces the company default only when non-blank, as
			// in create.
			if (isUpdateDepartmentID && !String.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
			{
				objHeader.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
			}

			var validAddRow = new SupplierPurchaseOrderSimple_GST_SGP_Validator();

			// The stock lookup, item account choice and department rules per row match the create
			// path. A row with unknown stock throws here, before anything is deleted.
			foreach (AcSupPurchaseOrderDSimple_GST_SGP detRow in docDetails)
			{
				List<Acvw_AcStockCompany> objStk = new List<Acvw_AcStockCompany>();

				// No Stock and UOM
				if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
				{
					// The blank stock row makes objStk[0] readable for a non-stock line, so the
					// company accounts apply.
					Acvw_AcStockCompany stockRow = new Acvw_AcStockCompany();
					objStk.Add(stockRow);
				}
				else
				{
					IDbDataParameter dbParamAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
					IDbDataParameter dbParamAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);
					// The stock lookup uses the company resolved from the request's location.
					objStk = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { dbParamAcCompany, dbParamAcStockID, dbParamAcStockUOMID });
				}

				// Validate Stock Exists
				if (objStk.Count == 0)
				{
					validator.RuleFor(r => r).Custom((r, context) =>
					{
						string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
						string message = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);

						ValidationFailure vf = new ValidationFailure(propertyName, message, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
						context.AddFailure(vf);
					});
				}

				// Validation
				vr = validator.Validate(request.SupplierPurchaseOrder);

				// Among this method's rules only a new stock failure can throw here, because every
				// earlier registered rule would already have thrown.
				if (!vr.IsValid)
				{
					throw vr.ToException();
				}

				// Add Each Detail for insert
				AcSupPurchaseOrderD purchaseOrderDetails = new AcSupPurchaseOrderD();
				// New GUIDs are generated, so the replacement details never reuse the deleted
				// detail IDs.
				purchaseOrderDetails.AcSupPurchaseOrderDID = Guid.NewGuid().ToString();
				purchaseOrderDetails.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
				purchaseOrderDetails.ItemNo = detRow.ItemNo;
				purchaseOrderDetails.ItemDisplaySeq = (decimal)detRow.ItemNo;
				purchaseOrderDetails.AcCompanyID = strAcCompanyID;
				purchaseOrderDetails.AcStockID = detRow.AcStockID;
				purchaseOrderDetails.AcStockUOMID = detRow.AcStockUOMID;
				purchaseOrderDetails.ItemUnitPrice = detRow.ItemUnitPrice;
				purchaseOrderDetails.ItemQuantity = detRow.ItemQuantity;
				purchaseOrderDetails.ItemGrossTotal = detRow.ItemGrossTotal;
				purchaseOrderDetails.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
				purchaseOrderDetails.ItemDiscountAmount = detRow.ItemDiscountAmount;
				purchaseOrderDetails.ItemTotalPrice = detRow.ItemTotalPrice;
				purchaseOrderDetails.AcLocationID = docHeader.AcLocationID;
				purchaseOrderDetails.ItemCurrencyRate = 1;
				purchaseOrderDetails.ItemLocalGrossTotal = detRow.ItemGrossTotal;
				purchaseOrderDetails.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
				purchaseOrderDetails.ItemLocalTotalPrice = detRow.ItemTotalPrice;
				purchaseOrderDetails.ItemRemark1 = detRow.ItemRemark1;
				purchaseOrderDetails.ItemRemark2 = "";
				purchaseOrderDetails.MatchIsActive = "N";
				purchaseOrderDetails.MatchType = "";
				purchaseOrderDetails.MatchDocumentNo = "";
				purchaseOrderDetails.MatchItemNo = 0;
				purchaseOrderDetails.CreateBy = strUserID;
				purchaseOrderDetails.CreateDate = DateTime.Now;
				purchaseOrderDetails.EditBy = strUserID;
				purchaseOrderDetails.EditDate = DateTime.Now;
				purchaseOrderDetails.Stamp = 0;
				purchaseOrderDetails.AcTaxID = detRow.AcTaxID;
				purchaseOrderDetails.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;
				purchaseOrderDetails.ItemIsCapitalGoods = "N";
				purchaseOrderDetails.ItemGSTPercent = detRow.ItemGSTPercent;
				purchaseOrderDetails.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
				purchaseOrderDetails.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
				purchaseOrderDetails.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
				purchaseOrderDetails.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
				purchaseOrderDetails.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
				purchaseOrderDetails.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
				purchaseOrderDetails.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
				purchaseOrderDetails.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
				purchaseOrderDetails.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
				purchaseOrderDetails.ItemGSTAmount = detRow.ItemGSTAmount;
				purchaseOrderDetails.ItemLocalGSTAmount = detRow.ItemGSTAmount;
				purchaseOrderDetails.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
				purchaseOrderDetails.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
				purchaseOrderDetails.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
				purchaseOrderDetails.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
				purchaseOrderDetails.ItemLocalTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
				
				// The item account follows the same choice as create: quantity sign first, then
				// the stock account, falling back to the company account.
				if (detRow.ItemQuantity < 0)
				{
					if (!String.IsNullOrEmpty(objStk[0].AccountNoPurchaseReturn))
					{
						purchaseOrderDetails.AccountNoItem = objStk[0].AccountNoPurchaseReturn;
					}
					else
					{
						purchaseOrderDetails.AccountNoItem = objsetting[0].AccountNoPurchaseReturn;
					}
				}
				else
				{
					if (!String.IsNullOrEmpty(objStk[0].AccountNoPurchase))
					{
						purchaseOrderDetails.AccountNoItem = objStk[0].AccountNoPurchase;
					}
					else
					{
						purchaseOrderDetails.AccountNoItem = objsetting[0].AccountNoPurchase;
					}
				}
				
				// A non-blank row account, already checked against the chart, overrides the chosen
				// account.
				if (isUpdateDetailAccountNoItem && !String.IsNullOrWhiteSpace(detRow.AccountNoItem)) {
					purchaseOrderDetails.AccountNoItem = detRow.AccountNoItem;
				}
				
				purchaseOrderDetails.AccountNoGST = objsetting[0].AccountNoGSTInputControl;
				
				purchaseOrderDetails.AcAccountDepartmentID = objsetting[0].AcAccountDepartmentID;
				
				// A row department applies only when the header also supplied one.
				if (isUpdateDepartmentID && !String.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID)) 
				{
					purchaseOrderDetails.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
				}
				
				purchaseOrderDetails.AcAccountJobID = objsetting[0].AcAccountJobID;

				purchaseOrderDetails.AcTariffID = "";
				purchaseOrderDetails.StockBarcode = objStk[0].StockBarcode;
				purchaseOrderDetails.ItemRemark3 = "";

				// objDetails is complete only when every row has passed its stock check.
				objDetails.Add(purchaseOrderDetails);
			}

			// Start Create New Document
			var trans = Db.OpenTransaction();
			// The transaction was opened just before this block and is committed only after the
			// new rows are saved, so it covers both the delete and the save.
			try
			{
				// Delete Document for Re-Create
				StringBuilder sb = new StringBuilder();
				// The delete batch runs in the save transaction below. If the save then fails, the
				// rollback undoes the new rows and this delete. The matching-delete procedure runs first, then file,
				// detail and header rows are removed in child-before-parent order.
				sb.AppendLine("BEGIN TRAN");
				sb.AppendLine("EXEC dbo.pfPostSupPurchaseOrderMatchingDelete @DocumentNumber ");
				sb.AppendLine("DELETE AcSupPurchaseOrderFile WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
				sb.AppendLine("DELETE AcSupPurchaseOrderD WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
				sb.AppendLine("DELETE AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
				sb.AppendLine("COMMIT TRAN");
				IDbCommand dbCmdDel = Db.CreateCommand();
				dbCmdDel.CommandText = sb.ToString();
				dbCmdDel.CommandType = CommandType.Text;
				// One parameter serves all four statements of the batch.
				IDbDataParameter dbParamR = Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID);
				dbCmdDel.Parameters.Add(dbParamR);
				dbCmdDel.ExecNonQuery();
			}
			catch (Exception ex)
			{
				// A delete failure rolls back and the registered rule makes Validate throw, so the
				// save block below is never reached after the rollback.
				trans.Rollback();
				validator.RuleFor(r => r).Custom((r, context) =>
				{
					string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
					string message = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);

					ValidationFailure vf = new ValidationFailure(propertyName, message, docHeader.AcSupPurchaseOrderMID, "DocumentPosting");
					context.AddFailure(vf);
				});

				vr = validator.Validate(request.SupplierPurchaseOrder);

				if (!vr.IsValid)
				{
					throw vr.ToException();
				}
			}

			// Get TimeOut
			Db.SetCommandTimeout(600);
			// Start Save Transaction

			try
			{
				// The timeout was set to 600 seconds just before this block. The saves reuse the
				// transaction opened before the delete, and the commit here finishes both.
				Db.Save(objHeader);
				foreach (AcSupPurchaseOrderD objDet in objDetails)
				{
					Db.Save(objDet);
				}
				// Only this commit makes the delete permanent. Until then, a save error rolls back
				// to the old order.
				trans.Commit();
			}
			catch (Exception ex)
			{
				// Rolling back here also restores the deleted old rows, so a failed re-create
				// leaves the previous order in place.
				trans.Rollback();
				validator.RuleFor(r => r).Custom((r, context) =>
				{
					string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
					string message = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);

					ValidationFailure vf = new ValidationFailure(propertyName, message, docHeader.AcSupPurchaseOrderMID, "DocumentSaving");
					context.AddFailure(vf);
				});

				vr = validator.Validate(request.SupplierPurchaseOrder);

				if (!vr.IsValid)
				{
					throw vr.ToException();
				}
			}

			// Post Document
			string strPostingSteps = "";

			// Posting has two steps after the commit. strPostingSteps is updated before each one,
			// so a failure names its step. Example: if the WMS export fails after matching
			// succeeded, the message reads "failed to post at [Posting WMS Export]" and the
			// matching result stays.
			try
			{
				strPostingSteps = "Posting Document";
				IDbCommand dbCmdPost = Db.CreateCommand();
				dbCmdPost.CommandText = "EXEC dbo.pfPostSupPurchaseOrderMatching @DocumentNumber";
				dbCmdPost.CommandType = CommandType.Text;
				dbCmdPost.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID));
				dbCmdPost.ExecNonQuery();

				// Export Remove
				strPostingSteps = "Posting WMS Export";
				IDbCommand dbCmdExport = Db.CreateCommand();
				// The export-removal call passes the document type first and the number second,
				// matching the named parameters added below.
				dbCmdExport.CommandText = "EXEC dbo.pfAcWMSBCSExportRemove @DocumentType, @DocumentNo";
				dbCmdExport.CommandType = CommandType.Text;
				dbCmdExport.Parameters.Add(Db.CreateParam("DocumentType", "Purchase Order"));
				dbCmdExport.Parameters.Add(Db.CreateParam("DocumentNo", docHeader.AcSupPurchaseOrderMID));
				dbCmdExport.ExecNonQuery();
			}
			catch (Exception ex)
			{
				validator.RuleFor(r => r).Custom((r, context) =>
				{
					string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
					string message = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);

					ValidationFailure vf = new ValidationFailure(propertyName, message, docHeader.AcSupPurchaseOrderMID, "DocumentPosting");
					context.AddFailure(vf);
				});

				vr = validator.Validate(request.SupplierPurchaseOrder);

				if (!vr.IsValid)
				{
					throw vr.ToException();
				}
			}

			SupplierPurchaseOrderSimple_GST_SGP outPurchaseOrder = new SupplierPurchaseOrderSimple_GST_SGP();

			// The response is reloaded from the database after posting, as in create.
			outPurchaseOrder.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple_GST_SGP>(x => x.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID);
			outPurchaseOrder.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple_GST_SGP>().Where(o => o.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList();

			// Re-create returns the same response type as the create path.
			return new CreateSupplierPurchaseOrderSimple_GST_SGP_Response { SupplierPurchaseOrder = outPurchaseOrder };
		}


		/// <summary>
		/// Checks the header department, then each row's department. Blank values are skipped. A
		/// rule is registered for each department not found, one per row, and no validation runs
		/// here; the caller's next Validate reports the failures.
		/// </summary>
		private void CheckDepartmentIDIsExist(SupplierPurchaseOrderSimple_GST_SGP purchaseOrderSimple, ref SupplierPurchaseOrderSimple_GST_SGP_Validator validator) 
		{
			// The method reads the request objects directly, so values typed into the request are
			// checked before any defaults are applied.
			AcSupPurchaseOrderMSimple_GST_SGP docHeader = purchaseOrderSimple.DocumentHeader;
			List<AcSupPurchaseOrderDSimple_GST_SGP> docDetails = purchaseOrderSimple.DocumentDetails;
			
			string strAcAccountDepartmentID = docHeader.AcAccountDepartmentID;
			
			// Header AcAccountDepartmentID 
			if (!String.IsNullOrWhiteSpace(strAcAccountDepartmentID) && DatabaseIsExist_AcAccountDepartmentID(strAcAccountDepartmentID) == null)
			{
				validator.RuleFor(r => r).Custom((r, context) =>
				{
					string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
					string message = string.Format("AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0}", docHeader.AcAccountDepartmentID);

					ValidationFailure vf = new ValidationFailure(propertyName, message, docHeader.AcAccountDepartmentID, "RecordNotExists");
					context.AddFailure(vf);
				});
			}
			
			// Item AcAccountDepartmentID  
			foreach (AcSupPurchaseOrderDSimple_GST_SGP rowDet in docDetails)
			{
				// The item number is copied into a local inside the loop, so each closure reports
				// its own row's number.
				int rowItemNo = rowDet.ItemNo;
				
				string strDetailAcAccountDepartmentID = rowDet.AcAccountDepartmentID;
				
				// Each non-blank row department costs one database query, even when several rows
				// name the same department.
				if (!String.IsNullOrWhiteSpace(strDetailAcAccountDepartmentID) && DatabaseIsExist_AcAccountDepartmentID(strDetailAcAccountDepartmentID) == null)
				{
					
					validator.RuleFor(r => r).Custom((r, context) =>
					{
						string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
						string message = string.Format("Detail's AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0} ItemNo: {1}", docHeader.AcAccountDepartmentID, rowItemNo.ToString());

						ValidationFailure vf = new ValidationFailure(propertyName, message, docHeader.AcAccountDepartmentID, "RecordNotExists");
						context.AddFailure(vf);
					});
				}
			}
		}

		/// <summary>
		/// Resolves the company once from the header's location, then checks each non-blank row
		/// account against that company's account chart. It registers one rule per unknown account.
		/// </summary>
		private void CheckDetailAccountNoItemIsExist(SupplierPurchaseOrderSimple_GST_SGP purchaseOrderSimple, ref SupplierPurchaseOrderSimple_GST_SGP_Validator validator)
		{			
			List<AcSupPurchaseOrderDSimple_GST_SGP> docDetails = purchaseOrderSimple.DocumentDetails;
			
			IDbDataParameter dbParamAcLocation = Db.CreateParam("AcLocationID", purchaseOrderSimple.DocumentHeader.AcLocationID, null, DbType.String);
			// The same company is used for every row, because all rows belong to the header's
			// location.
			string strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { dbParamAcLocation });

			foreach (AcSupPurchaseOrderDSimple_GST_SGP rowDet in docDetails)
			{
				int rowItemNo = rowDet.ItemNo;
				
				string strDetailAccountNoItem = rowDet.AccountNoItem;
				string strAcCompany = strAcCompanyID;
				
				// Blank accounts are skipped, which matches the mapping step, where blank row
				// accounts leave the chosen default in place.
				if(!String.IsNullOrWhiteSpace(strDetailAccountNoItem) && DatabaseIsExist_DetailAccountNoItem(strDetailAccountNoItem, strAcCompany) == null) 
				{
					validator.RuleFor(r => r).Custom((r, context) =>
					{
						string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
						// The message holds the unknown account and the row's item number, for
						// example an account of "9999" on item 2.
						string message = string.Format("Detail's AccountNoItem not exists. AccountNoItem ID: {0} ItemNo: {1}", strDetailAccountNoItem, rowItemNo.ToString());

						ValidationFailure vf = new ValidationFailure(propertyName, message, strDetailAccountNoItem, "RecordNotExists");
						context.AddFailure(vf);
					});
				}		
			}		
		}

		/// <summary>
		/// Returns the scalar from the query: a boxed 1 when the department row exists, and null
		/// when it does not. Callers test only for null.
		/// </summary>
		private object DatabaseIsExist_AcAccountDepartmentID(string departmentID)
		{	
			IDbCommand dbCmd = Db.CreateCommand();
			dbCmd.CommandText = "SELECT 1 As Record FROM AcAccountDepartment WHERE AcAccountDepartmentID = @AcAccountDepartmentID";
			dbCmd.CommandType = CommandType.Text;
			IDbDataParameter dbParam = Db.CreateParam("AcAccountDepartmentID", departmentID, typeof(string));
			dbCmd.Parameters.Add(dbParam);
			
			return dbCmd.ExecuteScalar();	
		}

		/// <summary>
		/// Works the same way, but the account must exist under the given company. The same account
		/// number stored under another company does not count.
		/// </summary>
		private object DatabaseIsExist_DetailAccountNoItem(string AccountNoItem, string AcCompanyID)
		{	
			IDbCommand dbCmd = Db.CreateCommand();
			// Both the account number and the company are matched in one query, which returns a
			// row only when the pair exists.
			dbCmd.CommandText = "SELECT 1 As Record FROM AcAccountChart WHERE AccountNo = @AccountNo AND AcCompanyID = @AcCompanyID";
			dbCmd.CommandType = CommandType.Text;
			IDbDataParameter dbParamAccountNo = Db.CreateParam("AccountNo", AccountNoItem, typeof(string));
			IDbDataParameter dbParamCompanyID = Db.CreateParam("AcCompanyID", AcCompanyID, typeof(string));
			dbCmd.Parameters.Add(dbParamAccountNo);
			dbCmd.Parameters.Add(dbParamCompanyID);
			
			return dbCmd.ExecuteScalar();	
		}
	}
}
