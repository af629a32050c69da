/*
 * Handles three authenticated supplier purchase order requests over one database connection:
 * create, cancel and re-create. Create and re-create share a path: a field validator runs first,
 * then database lookups append an always-failing custom rule to a second validator for each
 * missing or conflicting record, and that validator is run so all such problems are thrown
 * together as one validation exception. They then build header and line rows from company
 * settings, supplier data and the request lines, save them in a transaction, run the matching
 * posting procedure and read the stored order back. Cancel checks existence and matching, runs
 * void procedures and stamps the edit user. The two private check methods and their lookup helpers
 * append department and account rules to the caller's validator.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using ServiceStack;

using ServiceStack.FluentValidation;
using ServiceStack.OrmLite;
using ServiceStack.Validation;
using ServiceStack.Text;
using ServiceStack.Auth;
using ServiceStack.FluentValidation.Results;

using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
	[Authenticate]
	public partial class SupplierPurchaseOrdersSimple_GST_SGP_Currency_Service : Service
	{
		private const int PageCount = 20;

		/// <summary>
		/// Creates a new order whose number must not exist yet. Every check after the first
		/// validator only appends a rule, and nothing is thrown until Validate is called, so all
		/// header lookup problems are reported in one exception. Rows are built in memory, saved in
		/// one transaction, posted and read back. A failure at any stage reaches the client as a
		/// validation exception with an error code, not as a raw database exception.
		/// </summary>
		[RequiredPermission("SupplierPurchaseOrder-Transaction.ADD")]
		public object Post(CreateSupplierPurchaseOrderSimple_GST_SGP_Currency request)
		{
			// ConvertTo maps the request header and lines by property name onto the view-shaped
			// types. The lookups, totals and row building below read these converted objects,
			// while the validators and the two check methods are given the request itself.
			var docHeader = request.SupplierPurchaseOrder.DocumentHeader.ConvertTo<AcSupPurchaseOrderMSimple_GST_SGP_Currency>();
			var items = request.SupplierPurchaseOrder.DocumentDetails.ConvertTo<List<AcSupPurchaseOrderDSimple_GST_SGP_Currency>>();

			// newDoc and newDets gather the rows to insert. Nothing is written to the database
			// until every check below has passed.
			AcSupPurchaseOrderM newDoc = new AcSupPurchaseOrderM();
			List<AcSupPurchaseOrderD> newDets = new List<AcSupPurchaseOrderD>();

			#region FirstValidation
			var validate = new SupplierPurchaseOrderSimple_GST_SGP_Currency_Add_Validator();

			ValidationResult validateResult = new ValidationResult();
			// Field rules on the request run before any database lookup, so the lookups never see
			// a request that fails them.
			validateResult = validate.Validate(request.SupplierPurchaseOrder);
			if (!validateResult.IsValid)
			{ throw validateResult.ToException(); }
			#endregion

			// A rule is appended to this instance only when a lookup finds a problem, and each
			// appended rule reports its failure unconditionally, so the decision is made at lookup
			// time and Validate only collects it. Later stages keep appending to the same instance
			// and re-running it. Problems found earlier would already have thrown, so any failure
			// from a later run comes from the newest rule.
			var existenceValidator = new SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator();

			var cmd_RecordIsExist = Db.CreateCommand();
			// ExecuteScalar gives null when the query returns no row, so null means the number is
			// still free and any value means it is already stored.
			cmd_RecordIsExist.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
			cmd_RecordIsExist.CommandType = System.Data.CommandType.Text;
			IDbDataParameter cmd_RecordIsExist_Param = Db.CreateParam("AcSupPurchaseOrderMID", docHeader.AcSupPurchaseOrderMID, typeof(string));
			cmd_RecordIsExist.Parameters.Add(cmd_RecordIsExist_Param);
			object obj_RecordIsExist = cmd_RecordIsExist.ExecuteScalar();

			// For create an existing number is the error. Re-create below applies the reverse
			// test.
			if (obj_RecordIsExist != null)
			{
				existenceValidator
					.RuleFor(r => r)
					.Custom((r, context) =>
					{
						// BuildPropertyName puts the failure under an IsExists name. The order
						// number is passed as the attempted value, and RecordExists is the error
						// code for this case.
						var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
						var errorMsg = $"Record already exists. SalesOrder Number: {docHeader.AcSupPurchaseOrderMID}";
						var errorCode = "RecordExists";

						var failure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupPurchaseOrderMID, errorCode);
						context.AddFailure(failure);
					});
			}

			// Location and supplier must both exist. Unlike the order number, here it is a missing
			// row that is the error.
			var cmd_AcLocationIDIsExist = Db.CreateCommand();
			cmd_AcLocationIDIsExist.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
			cmd_AcLocationIDIsExist.CommandType = System.Data.CommandType.Text;
			IDbDataParameter cmd_AcLocationIDIsExist_Param = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
			cmd_AcLocationIDIsExist.Parameters.Add(cmd_AcLocationIDIsExist_Param);
			object obj_AcLocationIDIsExist = cmd_AcLocationIDIsExist.ExecuteScalar();

			if (obj_AcLocationIDIsExist == null)
			{
				existenceValidator
					.RuleFor(r => r)
					.Custom((r, context) =>
					{
						var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
						var errorMsg = $"Location not exists. Location ID: {docHeader.AcLocationID}";
						var errorCode = "RecordNotExists";

						var failure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupPurchaseOrderMID, errorCode);
						context.AddFailure(failure);
					});
			}

			var cmd_AcSupplierIDIsExist = Db.CreateCommand();
			cmd_AcSupplierIDIsExist.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
			cmd_AcSupplierIDIsExist.CommandType = System.Data.CommandType.Text;
			IDbDataParameter cmd_AcSupplierIDIsExist_Param = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string));
			cmd_AcSupplierIDIsExist.Parameters.Add(cmd_AcSupplierIDIsExist_Param);
			object obj_AcSupplierIDIsExist = cmd_AcSupplierIDIsExist.ExecuteScalar();

			if (obj_AcSupplierIDIsExist == null)
			{
				existenceValidator
					.RuleFor(r => r)
					.Custom((r, context) =>
					{
						var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
						var errorMsg = $"Supplier not exists. Supplier ID: {docHeader.AcSupplierID}";
						var errorCode = "RecordNotExists";

						var failure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupPurchaseOrderMID, errorCode);
						context.AddFailure(failure);
					});
			}

			// DOCUMENT HEADER - ACCOUNT DEPARTMENT
			string docHeaderDepartment = docHeader.AcAccountDepartmentID;
			// A blank header department turns off every department check. Below, the header and
			// all lines then keep the company's default department.
			bool isPosting_CheckDepartment = !String.IsNullOrWhiteSpace(docHeaderDepartment);
			if (isPosting_CheckDepartment)
			{
				// The request itself is passed, so the check reads the request's header and line
				// departments. The ref argument is the same validator, and the method appends its
				// rules to it.
				this.CheckDepartmentIDIsExist(request.SupplierPurchaseOrder, ref existenceValidator);
			}

			// DOCUMENT DETAIL - ACCOUNT NO ITEM
			bool isPosting_CheckAccountNoItem = false;
			// The flag becomes true at the first line that names a non-blank account. For lines
			// with accounts "", "  " and "X", it turns true on the third line. It gates the
			// account lookup here and the per-line account override further down.
			foreach (var item in items)
			{
				var AccountNoItem = item.AccountNoItem;
				if (!String.IsNullOrWhiteSpace(AccountNoItem))
				{
					isPosting_CheckAccountNoItem = true;
					break;
				}
			}
			if (isPosting_CheckAccountNoItem)
			{
				this.CheckDetailAccountNoItemIsExist(request.SupplierPurchaseOrder, ref existenceValidator);
			}

			// Every header, department and account failure collected so far is thrown together
			// here, before any company or supplier data is read.
			validateResult = existenceValidator.Validate(request.SupplierPurchaseOrder);
			if (!validateResult.IsValid)
			{ throw validateResult.ToException(); }

			IDbDataParameter parmAcLocationIDAcCompanyID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
			// The company comes from the location, which has just been shown to exist. Settings,
			// stock lookups and every row written below are scoped to this company.
			string AcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { parmAcLocationIDAcCompanyID });

			// Every row this request writes records the fixed name WEB API as creator and editor.
			// The session user is not read.
			string userName = "WEB API";

			List<AcCompanySystemSetting> acCompanySystemSetting = null;
			IDbDataParameter parmAcCompanyID = Db.CreateParam("AcCompanyID", AcCompanyID, null, DbType.String);
			// Both lists are read only at index 0. The code relies on the company having a
			// settings row and the supplier having a row, and an empty list would throw at that
			// index rather than produce a validation failure.
			acCompanySystemSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeCreditorControl, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTInputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new IDbDataParameter[] { parmAcCompanyID });

			List<AcSupplier> acSupplier = null;
			IDbDataParameter parmAcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, null, DbType.String);
			acSupplier = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new IDbDataParameter[] { parmAcSupplierID });

			// Department, job and the discount, tax and trade accounts default from company
			// settings. Currency and term come from the supplier record, not from the request.
			newDoc.AcAccountDepartmentID = acCompanySystemSetting[0].AcAccountDepartmentID;
			newDoc.AcAccountJobID = acCompanySystemSetting[0].AcAccountJobID;
			newDoc.AcCompanyID = AcCompanyID;
			newDoc.AccountNoDiscount = acCompanySystemSetting[0].AccountNoPurchaseDiscount;
			newDoc.AccountNoTax = acCompanySystemSetting[0].AccountNoPurchaseTax;
			newDoc.AccountNoTrade = acCompanySystemSetting[0].AccountNoTradeCreditorControl;
			newDoc.AcCurrencyID = acSupplier[0].AcCurrencyID;
			// The stored order keeps the number, location and supplier from the request; these are
			// the values the lookups above checked.
			newDoc.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
			newDoc.AcLocationID = docHeader.AcLocationID;
			newDoc.AcSupplierID = docHeader.AcSupplierID;
			newDoc.AcTermID = acSupplier[0].AcTermID;
			newDoc.CreateBy = userName;
			// CreateDate and EditDate use the web server's local clock through DateTime.Now.
			newDoc.CreateDate = DateTime.Now;
			newDoc.CurrencyRate = docHeader.CurrencyRate;
			// Header totals are plain sums of the amounts the client sent on each line, and no
			// line amount is recalculated here. With no lines, every sum is 0 and a header with
			// zero totals is still saved.
			newDoc.DocumentItemGrossTotal = items.Sum(item => item.ItemGrossTotal);
			newDoc.DocumentItemDiscountTotal = items.Sum(item => item.ItemDiscountAmount);
			newDoc.DocumentItemTotalPrice = items.Sum(item => item.ItemTotalPrice);
			// Net is the lines' total price plus their GST, and final adds the cent balance. Lines
			// priced 100.00 and 50.00 with GST 9.00 and 4.50 give net 163.50, and a cent balance
			// of 0.02 then gives a final amount of 163.52.
			newDoc.DocumentNetAmount = newDoc.DocumentItemTotalPrice + items.Sum(item => item.ItemGSTAmount);
			newDoc.DocumentCentBalance = docHeader.DocumentCentBalance;
			newDoc.DocumentFinalAmount = newDoc.DocumentNetAmount + newDoc.DocumentCentBalance;
			// Only the date part of the document and delivery dates is kept; any time of day in
			// the request is dropped.
			newDoc.DocumentDate = docHeader.DocumentDate.Date;
			newDoc.DeliveryDate = docHeader.DeliveryDate.Date;
			newDoc.DocumentDiscountAmount = 0.00M;
			newDoc.DocumentDiscountType = "";
			// The WithGST and WithoutGST totals are each summed on their own from the matching
			// line fields. No relation between them is enforced here.
			newDoc.DocumentItemDiscountAmountWithGST = items.Sum(item => item.ItemDiscountAmountWithGST);
			newDoc.DocumentItemDiscountAmountWithoutGST = items.Sum(item => item.ItemDiscountAmountWithoutGST);
			newDoc.DocumentItemGrossTotalWithGST = items.Sum(item => item.ItemGrossTotalWithGST);
			newDoc.DocumentItemGrossTotalWithoutGST = items.Sum(item => item.ItemGrossTotalWithoutGST);
			newDoc.DocumentItemGSTAmount = items.Sum(item => item.ItemGSTAmount);
			newDoc.DocumentItemLocalGSTAmount = items.Sum(item => item.ItemLocalGSTAmount);
			newDoc.DocumentItemTotalPriceWithGST = items.Sum(item => item.ItemTotalPriceWithGST);
			newDoc.DocumentItemTotalPriceWithoutGST = items.Sum(item => item.ItemTotalPriceWithoutGST);
			newDoc.DocumentLocalItemDiscountTotalWithGST = items.Sum(item => item.ItemLocalDiscountAmountWithGST);
			newDoc.DocumentLocalItemDiscountTotalWithoutGST = items.Sum(item => item.ItemLocalDiscountAmountWithoutGST);
			newDoc.DocumentLocalItemGrossTotal = items.Sum(item => item.ItemLocalGrossTotal);
			newDoc.DocumentLocalItemGrossTotalWithGST = items.Sum(item => item.ItemLocalGrossTotalWithGST);
			newDoc.DocumentLocalItemGrossTotalWithoutGST = items.Sum(item => item.ItemLocalGrossTotalWithoutGST);
			newDoc.DocumentLocalItemTotalPrice = items.Sum(item => item.ItemLocalTotalPrice);
			// Local net is summed from the lines' own local amounts, not converted from the
			// document net with CurrencyRate.
			newDoc.DocumentLocalNetAmount = items.Sum(item => item.ItemLocalTotalPrice) + items.Sum(item => item.ItemLocalGSTAmount);
			// Only the cent balance is converted here. With a balance of 0.05 and a rate of 1.35,
			// the product 0.0675 rounds away from zero to 0.07. Local final is then local net plus
			// that rounded value.
			newDoc.DocumentLocalCentBalance = Math.Round((docHeader.DocumentCentBalance * docHeader.CurrencyRate), 2, MidpointRounding.AwayFromZero);
			newDoc.DocumentLocalDiscountAmount = 0.00M;
			newDoc.DocumentLocalFinalAmount = newDoc.DocumentLocalNetAmount + newDoc.DocumentLocalCentBalance;
			newDoc.DocumentNote = "";
			newDoc.DocumentRemark = docHeader.DocumentRemark;
			newDoc.EditBy = userName;
			newDoc.EditDate = DateTime.Now;
			newDoc.ExtraRemark1 = docHeader.ExtraRemark1;
			newDoc.ExtraRemark2 = docHeader.ExtraRemark2;
			newDoc.ExtraRemark3 = docHeader.ExtraRemark3;
			newDoc.ExtraRemark4 = docHeader.ExtraRemark4;
			// A new order starts not cancelled, with SLT and SVT set to N. The GST flag follows
			// the request header.
			newDoc.IsCancel = "N";
			newDoc.IsEnableGST = docHeader.IsEnableGST;
			newDoc.IsEnableSLT = "N";
			newDoc.IsEnableSVT = "N";
			newDoc.RefDocumentNo = docHeader.RefDocumentNo;
			newDoc.ShipToAddress1 = docHeader.ShipToAddress1;
			newDoc.ShipToAddress2 = docHeader.ShipToAddress2;
			newDoc.ShipToAddress3 = docHeader.ShipToAddress3;
			newDoc.ShipToAddress4 = docHeader.ShipToAddress4;
			newDoc.ShipToAttention = docHeader.ShipToAttention;
			newDoc.ShipToContact1 = docHeader.ShipToContact1;
			newDoc.ShipToContact2 = docHeader.ShipToContact2;
			newDoc.ShipToFax = docHeader.ShipToFax;
			newDoc.ShipToPhone1 = docHeader.ShipToPhone1;
			newDoc.ShipToPhone2 = docHeader.ShipToPhone2;
			newDoc.ShipToShipVia = docHeader.ShipToShipVia;
			newDoc.SSTExemptionCertNumber = "";
			// Stamp starts at 0, and the purchase group is fixed to SYSTEM.
			newDoc.Stamp = 0;
			newDoc.AcPurchaseGroupMID = "SYSTEM";


			// This replaces the company default department set above. isPosting_CheckDepartment
			// already implies that the header department is non-blank.
			if (isPosting_CheckDepartment && (!String.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID)))
			{
				newDoc.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
			}


			// Lines are checked and converted in request order. The first line whose stock cannot
			// be found stops the whole request before anything is saved.
			foreach (var detRow in items)
			{
				// Only stock[0] is read below. If the query returns several rows, the first one
				// returned is used.
				List<Acvw_AcStockCompany> stock;
				// The lookup is skipped only when both the stock and the UOM are exactly the empty
				// string. A new, unfilled row is used instead, so the line's accounts come from
				// the company settings. Null ids, whitespace ids, or just one empty id still go to
				// the query.
				if ((detRow.AcStockID == "") && (detRow.AcStockUOMID == ""))
				{
					var tmpStockRow = new Acvw_AcStockCompany();
					stock = new List<Acvw_AcStockCompany>
									{
										tmpStockRow
									};
				}
				else
				{
					IDbDataParameter parmAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
					IDbDataParameter parmAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);
					// The stock must exist for this company with exactly this UOM. parmAcCompanyID
					// is reused from the settings query above.
					stock = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new IDbDataParameter[] { parmAcCompanyID, parmAcStockID, parmAcStockUOMID });
				}

				if (stock.Count == 0)
				{
					// The message names this line's stock and UOM, while the attempted value is
					// still the order number.
					existenceValidator
						.RuleFor(r => r)
						.Custom((r, context) =>
						{
							var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
							var errorMsg = $"Stock not exists. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}";
							var errorCode = "RecordNotExists";

							var failure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupPurchaseOrderMID, errorCode);
							context.AddFailure(failure);
						});
				}

				// Validation is re-run for each line, so a missing stock is thrown at its own
				// line. Earlier rules were added only on failure and would already have thrown, so
				// a failure here comes from this line's stock.
				validateResult = existenceValidator.Validate(request.SupplierPurchaseOrder);
				if (!validateResult.IsValid)
				{ throw validateResult.ToException(); }

				AcSupPurchaseOrderD newDet = new AcSupPurchaseOrderD();

				// Each line gets a fresh GUID key. The request's ItemNo serves as both the item
				// number and the display order, so lines keep the client's numbering, and the
				// read-back at the end sorts by it.
				newDet.AcSupPurchaseOrderDID = Guid.NewGuid().ToString();
				newDet.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
				newDet.ItemNo = detRow.ItemNo;
				newDet.ItemDisplaySeq = detRow.ItemNo;
				newDet.AcCompanyID = AcCompanyID;
				newDet.AcStockID = detRow.AcStockID;
				newDet.AcStockUOMID = detRow.AcStockUOMID;
				newDet.ItemUnitPrice = detRow.ItemUnitPrice;
				newDet.ItemQuantity = detRow.ItemQuantity;
				newDet.ItemGrossTotal = detRow.ItemGrossTotal;
				newDet.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
				newDet.ItemDiscountAmount = detRow.ItemDiscountAmount;
				newDet.ItemTotalPrice = detRow.ItemTotalPrice;
				newDet.AcLocationID = docHeader.AcLocationID;
				// Every line takes its location and currency rate from the header, not from the
				// line.
				newDet.ItemCurrencyRate = docHeader.CurrencyRate;
				newDet.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
				newDet.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
				newDet.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
				newDet.ItemRemark1 = detRow.ItemRemark1;
				newDet.ItemRemark2 = "";
				// The match fields start inactive and empty, with item 0.
				newDet.MatchIsActive = "N";
				newDet.MatchType = "";
				newDet.MatchDocumentNo = "";
				newDet.MatchItemNo = 0;
				newDet.CreateBy = userName;
				newDet.CreateDate = DateTime.Now;
				newDet.EditBy = userName;
				newDet.EditDate = DateTime.Now;
				newDet.Stamp = 0;
				// Tax id, GST flag, GST percent and all the With/WithoutGST and local amounts are
				// copied from the line as sent. None of them are derived from unit price and
				// quantity.
				newDet.AcTaxID = detRow.AcTaxID;
				newDet.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;
				newDet.ItemIsCapitalGoods = "N";
				newDet.ItemGSTPercent = detRow.ItemGSTPercent;
				newDet.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
				newDet.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
				newDet.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
				newDet.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
				newDet.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
				newDet.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
				newDet.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
				newDet.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
				newDet.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
				newDet.ItemGSTAmount = detRow.ItemGSTAmount;
				newDet.ItemLocalGSTAmount = detRow.ItemLocalGSTAmount;
				newDet.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotalWithGST;
				newDet.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotalWithoutGST;
				newDet.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmountWithGST;
				newDet.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmountWithoutGST;
				newDet.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPriceWithGST;
				newDet.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPriceWithoutGST;
				// A null tax input becomes an empty string before it is trimmed.
				newDet.ItemTaxInput = (detRow.ItemTaxInput ?? "").Trim();
				// A negative quantity takes the purchase return account, and zero or more takes
				// the purchase account. In each case the stock's account is used when it is
				// non-empty, otherwise the company setting. For quantity -2 with an empty stock
				// return account, the line gets the company's AccountNoPurchaseReturn.
				if (detRow.ItemQuantity < 0)
				{
					if (!string.IsNullOrEmpty(stock[0].AccountNoPurchaseReturn))
					{
						newDet.AccountNoItem = stock[0].AccountNoPurchaseReturn;
					}
					else
					{
						newDet.AccountNoItem = acCompanySystemSetting[0].AccountNoPurchaseReturn;
					}
				}
				else
				{
					if (!string.IsNullOrEmpty(stock[0].AccountNoPurchase))
					{
						newDet.AccountNoItem = stock[0].AccountNoPurchase;
					}
					else
					{
						newDet.AccountNoItem = acCompanySystemSetting[0].AccountNoPurchase;
					}
				}

				// A non-blank account on the line replaces the one chosen above. The flag is
				// always true when this line has such an account, and
				// CheckDetailAccountNoItemIsExist has already confirmed that account for the
				// company.
				if (isPosting_CheckAccountNoItem && (!String.IsNullOrWhiteSpace(detRow.AccountNoItem)))
				{
					newDet.AccountNoItem = detRow.AccountNoItem;
				}

				// The GST account and the job always come from company settings and cannot be
				// changed per line.
				newDet.AccountNoGST = acCompanySystemSetting[0].AccountNoGSTInputControl;
				newDet.AcAccountDepartmentID = acCompanySystemSetting[0].AcAccountDepartmentID;
				// A line's department overrides the company default only when the header also
				// names a department. With a blank header department, a line's department is
				// neither checked nor stored.
				if (isPosting_CheckDepartment && (!String.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID)))
				{
					newDet.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
				}
				newDet.AcAccountJobID = acCompanySystemSetting[0].AcAccountJobID;
				newDet.AcTariffID = "";
				// The barcode comes from the matched stock row, or from the unfilled row for a
				// line that has no stock.
				newDet.StockBarcode = stock[0].StockBarcode;
				newDet.ItemRemark3 = "";

				newDets.Add(newDet);
			}

			// The command timeout is raised to 600 seconds before the save and posting commands
			// are created.
			Db.SetCommandTimeout(600);

			// The header and all lines are committed together or not at all. With references:
			// false, the header save does not cascade to child references, and the lines are saved
			// one by one below.
			var txn = Db.OpenTransaction();
			try
			{
				Db.Save(newDoc, references: false);

				foreach (var newDet in newDets)
				{
					Db.Save(newDet);
				}

				// Commit happens only after the last line has saved.
				txn.Commit();
			}
			catch (Exception ex)
			{
				// After the rollback, none of the new order is stored. The exception text is
				// carried into a DocumentSaving failure.
				txn.Rollback();

				existenceValidator
					.RuleFor(r => r)
					.Custom((r, context) =>
					{
						var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
						var errorMsg = $"Document failed to save. Document Number: {docHeader.AcSupPurchaseOrderMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
						var errorCode = "DocumentSaving";

						var failure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupPurchaseOrderMID, errorCode);
						context.AddFailure(failure);
					});

				// The rule just added always fails, so this Validate always throws, and posting is
				// never reached after a failed save.
				validateResult = existenceValidator.Validate(request.SupplierPurchaseOrder);
				if (!validateResult.IsValid)
				{ throw validateResult.ToException(); }
			}

			// strPostingSteps holds the name of the step being run, so the failure message can say
			// where posting stopped.
			string strPostingSteps = "";
			try
			{
				strPostingSteps = "Posting Document";
				// Posting runs after the commit and outside the transaction. If it fails, the
				// saved order stays in the database while the request still ends with a
				// DocumentPosting failure.
				var postingCmd = Db.CreateCommand();
				postingCmd.CommandText = "EXEC dbo.pfPostSupPurchaseOrderMatching @DocumentNumber";
				postingCmd.CommandType = System.Data.CommandType.Text;
				postingCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID));
				postingCmd.ExecNonQuery();
			}
			catch (Exception ex)
			{
				existenceValidator
					.RuleFor(r => r)
					.Custom((r, context) =>
					{
						var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
						var errorMsg = $"Document failed to post at [{strPostingSteps}]. Document Number: {docHeader.AcSupPurchaseOrderMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
						var errorCode = "DocumentPosting";

						var failure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupPurchaseOrderMID, errorCode);
						context.AddFailure(failure);
					});

				validateResult = existenceValidator.Validate(request.SupplierPurchaseOrder);
				if (!validateResult.IsValid)
				{ throw validateResult.ToException(); }
			}

			// The response is read back from the database rather than echoed from the request, so
			// it shows what was stored.
			var docRequestRow = new SupplierPurchaseOrderSimple_GST_SGP_Currency();

			docRequestRow.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple_GST_SGP_Currency>(x => x.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID);

			// The lines are fetched with an unfiltered Select, then filtered to this order and
			// sorted by ItemNo in memory.
			var ListDetailRow = Db.Select<AcSupPurchaseOrderDSimple_GST_SGP_Currency>().Where(o => o.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList();
			docRequestRow.DocumentDetails = ListDetailRow;

			var response = new CreateSupplierPurchaseOrderSimple_GST_SGP_Currency_Response()
			{ SupplierPurchaseOrder = docRequestRow };

			return response;
		}

		/// <summary>
		/// Cancels an existing order that has not been matched. Existence and matching are looked
		/// up first, then the stored order is loaded and the validator is run on it. After that,
		/// two void procedures run and the edit user and time are stamped on the header and lines.
		/// </summary>
		[RequiredPermission("SupplierPurchaseOrder-Transaction.UPDATE")]
		public object Post(CancelSupplierPurchaseOrderSimple_GST_SGP_Currency request)
		{
			// Only the order number is read from the request.
			string strAcSupPurchaseOrderMID = request.AcSupPurchaseOrderMID;

			// Cancel also records the fixed name WEB API.
			var userName = "WEB API";

			ValidationResult validateResult = new ValidationResult();
			var validate = new SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator();

			var cmd_RecordIsExist = Db.CreateCommand();
			cmd_RecordIsExist.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
			cmd_RecordIsExist.CommandType = System.Data.CommandType.Text;
			IDbDataParameter cmd_RecordIsExist_Param = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID, typeof(string));
			cmd_RecordIsExist.Parameters.Add(cmd_RecordIsExist_Param);
			object obj_RecordIsExist = cmd_RecordIsExist.ExecuteScalar();

			// Cancelling a number that is not stored is an error.
			if (obj_RecordIsExist == null)
			{
				validate
					.RuleFor(r => r)
					.Custom((r, context) =>
					{
						var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
						var errorMsg = $"Record not exists. SalesOrder Number: {strAcSupPurchaseOrderMID}";
						var errorCode = "RecordNotExists";

						var failure = new ValidationFailure(propertyName, errorMsg, strAcSupPurchaseOrderMID, errorCode);
						context.AddFailure(failure);
					});
			}

			// An order counts as matched when its match header of type 'Purchase Order' has a
			// positive TotalMatchQuantity. Such an order cannot be cancelled.
			var cmd_RecordIsMatched = Db.CreateCommand();
			cmd_RecordIsMatched.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderMatchH WHERE DocumentNo = @AcSupPurchaseOrderMID AND DocumentType = 'Purchase Order' AND TotalMatchQuantity > 0";
			cmd_RecordIsMatched.CommandType = System.Data.CommandType.Text;
			IDbDataParameter cmd_RecordIsMatched_Param = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID, typeof(string));
			cmd_RecordIsMatched.Parameters.Add(cmd_RecordIsMatched_Param);
			object obj_RecordIsMatched = cmd_RecordIsMatched.ExecuteScalar();

			if (obj_RecordIsMatched != null)
			{
				validate
					.RuleFor(r => r)
					.Custom((r, context) =>
					{
						var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
						var errorMsg = $"Not allowed to cancel since record already been matched. SalesOrder Number: {strAcSupPurchaseOrderMID}";
						var errorCode = "RecordMatched";

						var failure = new ValidationFailure(propertyName, errorMsg, strAcSupPurchaseOrderMID, errorCode);
						context.AddFailure(failure);
					});
			}

			// The order is loaded before any cancel step runs, so the response holds it as it was
			// before cancelling.
			var docRequestRow = new SupplierPurchaseOrderSimple_GST_SGP_Currency();

			// Single gives no header when the number does not exist. In that case the not-exists
			// rule above makes the next Validate throw.
			docRequestRow.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple_GST_SGP_Currency>(x => x.AcSupPurchaseOrderMID == strAcSupPurchaseOrderMID);
			var ListDetailRow = Db.Select<AcSupPurchaseOrderDSimple_GST_SGP_Currency>(x => x.AcSupPurchaseOrderMID == strAcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList();
			docRequestRow.DocumentDetails = ListDetailRow;

			// Validation runs on the loaded order, not on the request, so the not-found and
			// matched failures are thrown together here.
			validateResult = validate.Validate(docRequestRow);
			if (!validateResult.IsValid)
			{ throw validateResult.ToException(); }

			// The three steps run one after another with no transaction: match void, then WMS
			// cancel void, then the edit stamp. If a later step fails, the earlier ones stay
			// applied.
			try
			{
				var cancelCmdMatch = Db.CreateCommand();
				// Both void procedures take the order number with document type 'Purchase Order'.
				// Only the match void also takes the user.
				cancelCmdMatch.CommandText = "pfAcDocumentMatchHVoidDocument";
				cancelCmdMatch.CommandType = System.Data.CommandType.StoredProcedure;
				IDbDataParameter paramDocNoMatch = Db.CreateParam("DocumentNo", strAcSupPurchaseOrderMID);
				IDbDataParameter paramDocTypeMatch = Db.CreateParam("DocumentType", "Purchase Order");
				IDbDataParameter paramUserMatch = Db.CreateParam("AcUserID", userName);
				cancelCmdMatch.Parameters.Add(paramDocNoMatch);
				cancelCmdMatch.Parameters.Add(paramDocTypeMatch);
				cancelCmdMatch.Parameters.Add(paramUserMatch);
				cancelCmdMatch.ExecNonQuery();

				var cancelCmd = Db.CreateCommand();
				cancelCmd.CommandText = "pfAcWMSBCSCancelVoidDocument";
				cancelCmd.CommandType = System.Data.CommandType.StoredProcedure;
				IDbDataParameter paramDocNo = Db.CreateParam("DocumentNo", strAcSupPurchaseOrderMID);
				IDbDataParameter paramDocType = Db.CreateParam("DocumentType", "Purchase Order");
				cancelCmd.Parameters.Add(paramDocNo);
				cancelCmd.Parameters.Add(paramDocType);
				cancelCmd.ExecNonQuery();

				// Both updates run in one batch that shares @EditBy and @AcSupPurchaseOrderMID.
				// EditDate comes from the database server's GETDATE, not from the web server's
				// clock.
				var sb = new System.Text.StringBuilder();
				sb.AppendLine("UPDATE AcSupPurchaseOrderM SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID");

				sb.AppendLine("UPDATE AcSupPurchaseOrderD SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID");

				var cancelCmdUser = Db.CreateCommand();
				cancelCmdUser.CommandText = sb.ToString();
				cancelCmdUser.CommandType = System.Data.CommandType.Text;
				IDbDataParameter paramDocNoUser = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID);
				IDbDataParameter paramAcUserID = Db.CreateParam("EditBy", userName);
				cancelCmdUser.Parameters.Add(paramDocNoUser);
				cancelCmdUser.Parameters.Add(paramAcUserID);
				cancelCmdUser.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				// A failure in any of the three steps is reported with code DocumentPosting
				// together with the exception text, and the Validate below then throws.
				validate
					.RuleFor(r => r)
					.Custom((r, context) =>
					{
						var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
						var errorMsg = $"Document failed to post. Document Number: {strAcSupPurchaseOrderMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
						var errorCode = "DocumentPosting";

						var failure = new ValidationFailure(propertyName, errorMsg, strAcSupPurchaseOrderMID, errorCode);
						context.AddFailure(failure);
					});

				validateResult = validate.Validate(docRequestRow);
				if (!validateResult.IsValid)
				{ throw validateResult.ToException(); }
			}


			var response = new CancelSupplierPurchaseOrderSimple_GST_SGP_Currency_Response()
			{ SupplierPurchaseOrder = docRequestRow };

			return response;
		}

		/// <summary>
		/// Replaces an existing, unmatched order with the request's contents under the same number.
		/// It runs the same checks and builds the rows the same way as create, but requires the
		/// number to exist. It deletes the old order in the transaction that saves the new one, and
		/// after the commit it posts matching and removes the order's WMS export.
		/// </summary>
		[RequiredPermission("SupplierPurchaseOrder-Transaction.UPDATE")]
		public object Post(ReCreateSupplierPurchaseOrderSimple_GST_SGP_Currency request)
		{
			// The converted header and lines feed the checks and rows below, as in create.
			var docHeader = request.SupplierPurchaseOrder.DocumentHeader.ConvertTo<AcSupPurchaseOrderMSimple_GST_SGP_Currency>();
			var items = request.SupplierPurchaseOrder.DocumentDetails.ConvertTo<List<AcSupPurchaseOrderDSimple_GST_SGP_Currency>>();

			AcSupPurchaseOrderM newDoc = new AcSupPurchaseOrderM();
			List<AcSupPurchaseOrderD> newDets = new List<AcSupPurchaseOrderD>();

			#region FirstValidation
			// The same field validator as create runs first.
			var validate = new SupplierPurchaseOrderSimple_GST_SGP_Currency_Add_Validator();


			ValidationResult validateResult = new ValidationResult();
			validateResult = validate.Validate(request.SupplierPurchaseOrder);
			if (!validateResult.IsValid)
			{ throw validateResult.ToException(); }
			#endregion

			var existenceValidator = new SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator();

			var cmd_RecordIsExist = Db.CreateCommand();
			cmd_RecordIsExist.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
			cmd_RecordIsExist.CommandType = System.Data.CommandType.Text;
			IDbDataParameter cmd_RecordIsExist_Param = Db.CreateParam("AcSupPurchaseOrderMID", docHeader.AcSupPurchaseOrderMID, typeof(string));
			cmd_RecordIsExist.Parameters.Add(cmd_RecordIsExist_Param);
			object obj_RecordIsExist = cmd_RecordIsExist.ExecuteScalar();

			// This is the reverse of create: the number must already be stored. The error code
			// here is RecordExists.
			if (obj_RecordIsExist == null)
			{
				existenceValidator
					.RuleFor(r => r)
					.Custom((r, context) =>
					{
						var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
						var errorMsg = $"Record not exists. SalesOrder Number: {docHeader.AcSupPurchaseOrderMID}";
						var errorCode = "RecordExists";

						var failure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupPurchaseOrderMID, errorCode);
						context.AddFailure(failure);
					});
			}

			var cmd_RecordIsMatched = Db.CreateCommand();
			// TOP 1 DocumentNo returns the first matching order number, or null when there is
			// none, so any non-null value blocks the re-create.
			cmd_RecordIsMatched.CommandText = "SELECT TOP 1 DocumentNo FROM AcSupPurchaseOrderMatchH WHERE TotalMatchQuantity > 0 AND DocumentType = @DocumentType AND DocumentNo = @DocumentNo";
			cmd_RecordIsMatched.CommandType = System.Data.CommandType.Text;
			IDbDataParameter cmd_RecordIsMatched_Param1 = Db.CreateParam("DocumentNo", docHeader.AcSupPurchaseOrderMID, typeof(string));
			IDbDataParameter cmd_RecordIsMatched_Param2 = Db.CreateParam("DocumentType", "Purchase Order", typeof(string));
			cmd_RecordIsMatched.Parameters.Add(cmd_RecordIsMatched_Param1);
			cmd_RecordIsMatched.Parameters.Add(cmd_RecordIsMatched_Param2);
			object obj_RecordIsMatched = cmd_RecordIsMatched.ExecuteScalar();

			if (obj_RecordIsMatched != null)
			{
				existenceValidator
					.RuleFor(r => r)
					.Custom((r, context) =>
					{
						var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
						var errorMsg = $"Record being matched. SalesOrder Number: {docHeader.AcSupPurchaseOrderMID}";
						var errorCode = "RecordMatched";

						var failure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupPurchaseOrderMID, errorCode);
						context.AddFailure(failure);
					});
			}

			// Location and supplier are checked again, because the request may move the order to
			// another location or supplier.
			var cmd_AcLocationIDIsExist = Db.CreateCommand();
			cmd_AcLocationIDIsExist.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
			cmd_AcLocationIDIsExist.CommandType = System.Data.CommandType.Text;
			IDbDataParameter cmd_AcLocationIDIsExist_Param = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
			cmd_AcLocationIDIsExist.Parameters.Add(cmd_AcLocationIDIsExist_Param);
			object obj_AcLocationIDIsExist = cmd_AcLocationIDIsExist.ExecuteScalar();

			if (obj_AcLocationIDIsExist == null)
			{
				existenceValidator
					.RuleFor(r => r)
					.Custom((r, context) =>
					{
						var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
						var errorMsg = $"Location not exists. Location ID: {docHeader.AcLocationID}";
						var errorCode = "RecordNotExists";

						var failure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupPurchaseOrderMID, errorCode);
						context.AddFailure(failure);
					});
			}

			var cmd_AcSupplierIDIsExist = Db.CreateCommand();
			cmd_AcSupplierIDIsExist.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
			cmd_AcSupplierIDIsExist.CommandType = System.Data.CommandType.Text;
			IDbDataParameter cmd_AcSupplierIDIsExist_Param = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string));
			cmd_AcSupplierIDIsExist.Parameters.Add(cmd_AcSupplierIDIsExist_Param);
			object obj_AcSupplierIDIsExist = cmd_AcSupplierIDIsExist.ExecuteScalar();

			if (obj_AcSupplierIDIsExist == null)
			{
				existenceValidator
					.RuleFor(r => r)
					.Custom((r, context) =>
					{
						var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
						var errorMsg = $"Supplier not exists. Supplier ID: {docHeader.AcSupplierID}";
						var errorCode = "RecordNotExists";

						var failure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupPurchaseOrderMID, errorCode);
						context.AddFailure(failure);
					});
			}

			// DOCUMENT HEADER - ACCOUNT DEPARTMENT
			string docHeaderDepartment = docHeader.AcAccountDepartmentID;
			bool isPosting_CheckDepartment = !String.IsNullOrWhiteSpace(docHeaderDepartment);
			if (isPosting_CheckDepartment)
			{
				this.CheckDepartmentIDIsExist(request.SupplierPurchaseOrder, ref existenceValidator);
			}

			// DOCUMENT DETAIL - ACCOUNT NO ITEM
			bool isPosting_CheckAccountNoItem = false;
			foreach (var item in items)
			{
				var AccountNoItem = item.AccountNoItem;
				if (!String.IsNullOrWhiteSpace(AccountNoItem))
				{
					isPosting_CheckAccountNoItem = true;
					break;
				}
			}
			if (isPosting_CheckAccountNoItem)
			{
				this.CheckDetailAccountNoItemIsExist(request.SupplierPurchaseOrder, ref existenceValidator);
			}

			// As in create, header, department and account failures are thrown together here,
			// before the old order is touched.
			validateResult = existenceValidator.Validate(request.SupplierPurchaseOrder);
			if (!validateResult.IsValid)
			{ throw validateResult.ToException(); }


			IDbDataParameter parmAcLocationIDAcCompanyID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
			string AcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { parmAcLocationIDAcCompanyID });

			string userName = "WEB API";

			List<AcCompanySystemSetting> acCompanySystemSetting = null;
			IDbDataParameter parmAcCompanyID = Db.CreateParam("AcCompanyID", AcCompanyID, null, DbType.String);
			acCompanySystemSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeCreditorControl, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTInputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new IDbDataParameter[] { parmAcCompanyID });

			List<AcSupplier> acSupplier = null;
			IDbDataParameter parmAcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, null, DbType.String);
			acSupplier = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new IDbDataParameter[] { parmAcSupplierID });

			// The header defaults, totals and cent-balance conversion are computed as in create.
			newDoc.AcAccountDepartmentID = acCompanySystemSetting[0].AcAccountDepartmentID;
			newDoc.AcAccountJobID = acCompanySystemSetting[0].AcAccountJobID;
			newDoc.AcCompanyID = AcCompanyID;
			newDoc.AccountNoDiscount = acCompanySystemSetting[0].AccountNoPurchaseDiscount;
			newDoc.AccountNoTax = acCompanySystemSetting[0].AccountNoPurchaseTax;
			newDoc.AccountNoTrade = acCompanySystemSetting[0].AccountNoTradeCreditorControl;
			newDoc.AcCurrencyID = acSupplier[0].AcCurrencyID;
			newDoc.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
			newDoc.AcLocationID = docHeader.AcLocationID;
			newDoc.AcSupplierID = docHeader.AcSupplierID;
			newDoc.AcPurchaseGroupMID = "SYSTEM";
			newDoc.AcTermID = acSupplier[0].AcTermID;
			newDoc.CreateBy = userName;
			// CreateBy and CreateDate are set anew, because the old header row is deleted and
			// replaced.
			newDoc.CreateDate = DateTime.Now;
			newDoc.CurrencyRate = docHeader.CurrencyRate;
			newDoc.DocumentItemGrossTotal = items.Sum(item => item.ItemGrossTotal);
			newDoc.DocumentItemDiscountTotal = items.Sum(item => item.ItemDiscountAmount);
			newDoc.DocumentItemTotalPrice = items.Sum(item => item.ItemTotalPrice);
			newDoc.DocumentNetAmount = newDoc.DocumentItemTotalPrice + items.Sum(item => item.ItemGSTAmount);
			newDoc.DocumentCentBalance = docHeader.DocumentCentBalance;
			newDoc.DocumentFinalAmount = newDoc.DocumentNetAmount + newDoc.DocumentCentBalance;
			newDoc.DocumentDate = docHeader.DocumentDate.Date;
			newDoc.DeliveryDate = docHeader.DeliveryDate.Date;
			newDoc.DocumentDiscountAmount = 0.00M;
			newDoc.DocumentDiscountType = "";
			newDoc.DocumentItemDiscountAmountWithGST = items.Sum(item => item.ItemDiscountAmountWithGST);
			newDoc.DocumentItemDiscountAmountWithoutGST = items.Sum(item => item.ItemDiscountAmountWithoutGST);
			newDoc.DocumentItemGrossTotalWithGST = items.Sum(item => item.ItemGrossTotalWithGST);
			newDoc.DocumentItemGrossTotalWithoutGST = items.Sum(item => item.ItemGrossTotalWithoutGST);
			newDoc.DocumentItemGSTAmount = items.Sum(item => item.ItemGSTAmount);
			newDoc.DocumentItemLocalGSTAmount = items.Sum(item => item.ItemLocalGSTAmount);
			newDoc.DocumentItemTotalPriceWithGST = items.Sum(item => item.ItemTotalPriceWithGST);
			newDoc.DocumentItemTotalPriceWithoutGST = items.Sum(item => item.ItemTotalPriceWithoutGST);
			newDoc.DocumentLocalItemDiscountTotalWithGST = items.Sum(item => item.ItemLocalDiscountAmountWithGST);
			newDoc.DocumentLocalItemDiscountTotalWithoutGST = items.Sum(item => item.ItemLocalDiscountAmountWithoutGST);
			newDoc.DocumentLocalItemGrossTotal = items.Sum(item => item.ItemLocalGrossTotal);
			newDoc.DocumentLocalItemGrossTotalWithGST = items.Sum(item => item.ItemLocalGrossTotalWithGST);
			newDoc.DocumentLocalItemGrossTotalWithoutGST = items.Sum(item => item.ItemLocalGrossTotalWithoutGST);
			newDoc.DocumentLocalItemTotalPrice = items.Sum(item => item.ItemLocalTotalPrice);
			newDoc.DocumentLocalNetAmount = items.Sum(item => item.ItemLocalTotalPrice) + items.Sum(item => item.ItemLocalGSTAmount);
			newDoc.DocumentLocalCentBalance = Math.Round((docHeader.DocumentCentBalance * docHeader.CurrencyRate), 2, MidpointRounding.AwayFromZero);
			newDoc.DocumentLocalDiscountAmount = 0.00M;
			newDoc.DocumentLocalFinalAmount = newDoc.DocumentLocalNetAmount + newDoc.DocumentLocalCentBalance;
			newDoc.DocumentNote = "";
			newDoc.DocumentRemark = docHeader.DocumentRemark;
			newDoc.EditBy = userName;
			newDoc.EditDate = DateTime.Now;
			newDoc.ExtraRemark1 = docHeader.ExtraRemark1;
			newDoc.ExtraRemark2 = docHeader.ExtraRemark2;
			newDoc.ExtraRemark3 = docHeader.ExtraRemark3;
			newDoc.ExtraRemark4 = docHeader.ExtraRemark4;
			newDoc.IsCancel = "N";
			// IsEnableGST is set to N here, while the create handler copies it from the request
			// header.
			newDoc.IsEnableGST = "N";
			newDoc.IsEnableSLT = "N";
			newDoc.IsEnableSVT = "N";
			newDoc.RefDocumentNo = docHeader.RefDocumentNo;
			newDoc.ShipToAddress1 = docHeader.ShipToAddress1;
			newDoc.ShipToAddress2 = docHeader.ShipToAddress2;
			newDoc.ShipToAddress3 = docHeader.ShipToAddress3;
			newDoc.ShipToAddress4 = docHeader.ShipToAddress4;
			newDoc.ShipToAttention = docHeader.ShipToAttention;
			newDoc.ShipToContact1 = docHeader.ShipToContact1;
			newDoc.ShipToContact2 = docHeader.ShipToContact2;
			newDoc.ShipToFax = docHeader.ShipToFax;
			newDoc.ShipToPhone1 = docHeader.ShipToPhone1;
			newDoc.ShipToPhone2 = docHeader.ShipToPhone2;
			newDoc.ShipToShipVia = docHeader.ShipToShipVia;
			newDoc.SSTExemptionCertNumber = "";
			newDoc.Stamp = 0;

			if (isPosting_CheckDepartment && (!String.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID)))
			{
				newDoc.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
			}

			// Lines are built as in create. A missing stock throws here, before the old order is
			// deleted.
			foreach (var detRow in items)
			{
				List<Acvw_AcStockCompany> stock;
				if ((detRow.AcStockID == "") && (detRow.AcStockUOMID == ""))
				{
					var tmpStockRow = new Acvw_AcStockCompany();
					stock = new List<Acvw_AcStockCompany>
									{
										tmpStockRow
									};
				}
				else
				{
					IDbDataParameter parmAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
					IDbDataParameter parmAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);
					stock = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new IDbDataParameter[] { parmAcCompanyID, parmAcStockID, parmAcStockUOMID });
				}

				if (stock.Count == 0)
				{
					existenceValidator
						.RuleFor(r => r)
						.Custom((r, context) =>
						{
							var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
							var errorMsg = $"Stock not exists. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}";
							var errorCode = "RecordNotExists";

							var failure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupPurchaseOrderMID, errorCode);
							context.AddFailure(failure);
						});
				}

				// This is the same per-line re-check as in create.
				validateResult = existenceValidator.Validate(request.SupplierPurchaseOrder);
				if (!validateResult.IsValid)
				{ throw validateResult.ToException(); }

				AcSupPurchaseOrderD newDet = new AcSupPurchaseOrderD();

				newDet.AcSupPurchaseOrderDID = Guid.NewGuid().ToString();
				newDet.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
				newDet.ItemNo = detRow.ItemNo;
				newDet.ItemDisplaySeq = detRow.ItemNo;
				newDet.AcCompanyID = AcCompanyID;
				newDet.AcStockID = detRow.AcStockID;
				newDet.AcStockUOMID = detRow.AcStockUOMID;
				newDet.ItemUnitPrice = detRow.ItemUnitPrice;
				newDet.ItemQuantity = detRow.ItemQuantity;
				newDet.ItemGrossTotal = detRow.ItemGrossTotal;
				newDet.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
				newDet.ItemDiscountAmount = detRow.ItemDiscountAmount;
				newDet.ItemTotalPrice = detRow.ItemTotalPrice;
				newDet.AcLocationID = docHeader.AcLocationID;
				newDet.ItemCurrencyRate = docHeader.CurrencyRate;
				newDet.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
				newDet.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
				newDet.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
				newDet.ItemRemark1 = detRow.ItemRemark1;
				newDet.ItemRemark2 = "";
				newDet.MatchIsActive = "N";
				newDet.MatchType = "";
				newDet.MatchDocumentNo = "";
				newDet.MatchItemNo = 0;
				newDet.CreateBy = userName;
				newDet.CreateDate = DateTime.Now;
				newDet.EditBy = userName;
				newDet.EditDate = DateTime.Now;
				newDet.Stamp = 0;
				newDet.AcTaxID = detRow.AcTaxID;
				newDet.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;
				newDet.ItemIsCapitalGoods = "N";
				newDet.ItemGSTPercent = detRow.ItemGSTPercent;
				newDet.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
				newDet.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
				newDet.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
				newDet.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
				newDet.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
				newDet.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
				newDet.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
				newDet.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
				newDet.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
				newDet.ItemGSTAmount = detRow.ItemGSTAmount;
				newDet.ItemLocalGSTAmount = detRow.ItemLocalGSTAmount;
				newDet.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotalWithGST;
				newDet.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotalWithoutGST;
				newDet.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmountWithGST;
				newDet.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmountWithoutGST;
				newDet.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPriceWithGST;
				newDet.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPriceWithoutGST;
				newDet.ItemTaxInput = (detRow.ItemTaxInput ?? "").Trim();
				if (detRow.ItemQuantity < 0)
				{
					if (!string.IsNullOrEmpty(stock[0].AccountNoPurchaseReturn))
					{
						newDet.AccountNoItem = stock[0].AccountNoPurchaseReturn;
					}
					else
					{
						newDet.AccountNoItem = acCompanySystemSetting[0].AccountNoPurchaseReturn;
					}
				}
				else
				{
					if (!string.IsNullOrEmpty(stock[0].AccountNoPurchase))
					{
						newDet.AccountNoItem = stock[0].AccountNoPurchase;
					}
					else
					{
						newDet.AccountNoItem = acCompanySystemSetting[0].AccountNoPurchase;
					}
				}

				if (isPosting_CheckAccountNoItem && (!String.IsNullOrWhiteSpace(detRow.AccountNoItem)))
				{
					newDet.AccountNoItem = detRow.AccountNoItem;
				}

				newDet.AccountNoGST = acCompanySystemSetting[0].AccountNoGSTInputControl;
				newDet.AcAccountDepartmentID = acCompanySystemSetting[0].AcAccountDepartmentID;
				if (isPosting_CheckDepartment && (!String.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID)))
				{
					newDet.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
				}
				newDet.AcAccountJobID = acCompanySystemSetting[0].AcAccountJobID;
				newDet.AcTariffID = "";
				newDet.StockBarcode = stock[0].StockBarcode;
				newDet.ItemRemark3 = "";

				newDets.Add(newDet);
			}


			// The old order is deleted only after every check above has passed and all new rows
			// have been built, so a validation failure never removes anything. The delete batch
			// runs in the transaction of the save below, so a failed save brings the old order
			// back.
			var txn = Db.OpenTransaction();
			try
			{
				var sb = new System.Text.StringBuilder();
				// The batch clears the old order's matching through its procedure, then deletes
				// the order's files, lines and header, with lines before header.
				sb.AppendLine("BEGIN TRAN");
				sb.AppendLine("EXEC dbo.pfPostSupPurchaseOrderMatchingDelete @DocumentNumber ");
				sb.AppendLine("DELETE AcSupPurchaseOrderFile WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
				sb.AppendLine("DELETE AcSupPurchaseOrderD WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
				sb.AppendLine("DELETE AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
				sb.AppendLine("COMMIT TRAN");

				var deleteCmd = Db.CreateCommand();
				deleteCmd.CommandText = sb.ToString();
				deleteCmd.CommandType = System.Data.CommandType.Text;
				// One @DocumentNumber parameter serves all four statements in the batch.
				IDbDataParameter paramDocNo = Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID);
				deleteCmd.Parameters.Add(paramDocNo);
				deleteCmd.ExecNonQuery();
			}
			catch (Exception ex)
			{
				// A failed delete rolls back and throws, so the new rows are never saved.
				txn.Rollback();
				existenceValidator
					.RuleFor(r => r)
					.Custom((r, context) =>
					{
						var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
						var errorMsg = $"Document failed to post. Document Number: {docHeader.AcSupPurchaseOrderMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
						var errorCode = "DocumentPosting";

						var failure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupPurchaseOrderMID, errorCode);
						context.AddFailure(failure);
					});

				validateResult = existenceValidator.Validate(request.SupplierPurchaseOrder);
				if (!validateResult.IsValid)
				{ throw validateResult.ToException(); }
			}


			// The longer timeout is set only now, after the delete batch has already run.
			Db.SetCommandTimeout(600);

			try
			{
				// The new header and lines reuse the old order number. Committing here makes the
				// delete and the inserts permanent together.
				Db.Save(newDoc, references: false);

				foreach (var newDet in newDets)
				{
					Db.Save(newDet);
				}

				txn.Commit();
			}
			catch (Exception ex)
			{
				// This rollback undoes the delete as well as any partly inserted rows.
				txn.Rollback();

				existenceValidator
					.RuleFor(r => r)
					.Custom((r, context) =>
					{
						var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
						var errorMsg = $"Document failed to save. Document Number: {docHeader.AcSupPurchaseOrderMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
						var errorCode = "DocumentSaving";

						var failure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupPurchaseOrderMID, errorCode);
						context.AddFailure(failure);
					});

				validateResult = existenceValidator.Validate(request.SupplierPurchaseOrder);
				if (!validateResult.IsValid)
				{ throw validateResult.ToException(); }
			}

			string strPostingSteps = "";
			try
			{
				// Matching is posted first, then the order's WMS export is removed. A failure in
				// the second step names 'Posting WMS Export' in the message and leaves the first
				// step's work in place.
				strPostingSteps = "Posting Document";
				var postingCmd = Db.CreateCommand();
				postingCmd.CommandText = "EXEC dbo.pfPostSupPurchaseOrderMatching @DocumentNumber";
				postingCmd.CommandType = System.Data.CommandType.Text;
				postingCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID));
				postingCmd.ExecNonQuery();

				strPostingSteps = "Posting WMS Export";
				var postingCmdWMS = Db.CreateCommand();
				postingCmdWMS.CommandText = "EXEC dbo.pfAcWMSBCSExportRemove @DocumentType, @DocumentNo";
				postingCmdWMS.CommandType = System.Data.CommandType.Text;
				postingCmdWMS.Parameters.Add(Db.CreateParam("DocumentType", "Purchase Order"));
				postingCmdWMS.Parameters.Add(Db.CreateParam("DocumentNo", docHeader.AcSupPurchaseOrderMID));
				postingCmdWMS.ExecNonQuery();

			}
			catch (Exception ex)
			{
				existenceValidator
					.RuleFor(r => r)
					.Custom((r, context) =>
					{
						var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
						var errorMsg = $"Document failed to post at [{strPostingSteps}]. Document Number: {docHeader.AcSupPurchaseOrderMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
						var errorCode = "DocumentPosting";

						var failure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupPurchaseOrderMID, errorCode);
						context.AddFailure(failure);
					});

				validateResult = existenceValidator.Validate(request.SupplierPurchaseOrder);
				if (!validateResult.IsValid)
				{ throw validateResult.ToException(); }
			}

			// The read-back is the same as in create, and the response reuses the create response
			// type.
			var docRequestRow = new SupplierPurchaseOrderSimple_GST_SGP_Currency();

			docRequestRow.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple_GST_SGP_Currency>(x => x.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID);
			var ListDetailRow = Db.Select<AcSupPurchaseOrderDSimple_GST_SGP_Currency>().Where(o => o.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList();
			docRequestRow.DocumentDetails = ListDetailRow;

			var response = new CreateSupplierPurchaseOrderSimple_GST_SGP_Currency_Response()
			{ SupplierPurchaseOrder = docRequestRow };

			return response;
		}

		/// <summary>
		/// Adds a failure when the header department is missing from AcAccountDepartment, then
		/// checks every line's department. A line that names one must name an existing department;
		/// a blank one keeps the default.
		/// </summary>
		private void CheckDepartmentIDIsExist(SupplierPurchaseOrderSimple_GST_SGP_Currency purchaseOrderSimple, ref SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator validator)
		{
			var docHeader = purchaseOrderSimple.DocumentHeader;
			var details = purchaseOrderSimple.DocumentDetails;

			string headerAcAccountDepartmentID = docHeader.AcAccountDepartmentID;
			// Both callers call this method only with a non-blank header department, so the header
			// lookup always runs there.
			if (!String.IsNullOrWhiteSpace(headerAcAccountDepartmentID))
			{
				var obj_AcAccountDepartmentIDIsExist = this.DatabaseIsExist_AcAccountDepartmentID(headerAcAccountDepartmentID);
				if (obj_AcAccountDepartmentIDIsExist == null)
				{
					validator
						.RuleFor(r => r)
						.Custom((r, context) =>
						{
							var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
							var errorMsg = $"AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {docHeader.AcAccountDepartmentID}";
							var errorCode = "RecordNotExists";

							var failure = new ValidationFailure(propertyName, errorMsg, docHeader.AcAccountDepartmentID, errorCode);
							context.AddFailure(failure);
						});
				}
			}

			// Each line that names a department is looked up on its own. Every missing one appends
			// its own failure, and all of them are reported by the caller's next Validate.
			foreach (var detRow in details)
			{
				// ItemNo is held in a local so that each rule's closure reports its own line's
				// number.
				var ItemNo = detRow.ItemNo;
				var detailAcAccountDepartmentID = detRow.AcAccountDepartmentID;
				if (string.IsNullOrWhiteSpace(detailAcAccountDepartmentID)) continue;

				var obj_AcAccountDepartmentIDIsExist = this.DatabaseIsExist_AcAccountDepartmentID(detailAcAccountDepartmentID);
				if (obj_AcAccountDepartmentIDIsExist == null)
				{
					validator
						.RuleFor(r => r)
						.Custom((r, context) =>
						{
							var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
							var errorMsg = $"Detail's AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {docHeader.AcAccountDepartmentID} ItemNo: {ItemNo.ToString()}";
							var errorCode = "RecordNotExists";

							var failure = new ValidationFailure(propertyName, errorMsg, docHeader.AcAccountDepartmentID, errorCode);
							context.AddFailure(failure);
						});
				}
			}
		}

		/// <summary>
		/// Resolves the company from the location again and looks up each line's account in
		/// AcAccountChart for that company. Lines with a blank account are skipped.
		/// </summary>
		private void CheckDetailAccountNoItemIsExist(SupplierPurchaseOrderSimple_GST_SGP_Currency purchaseOrderSimple, ref SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator validator)
		{
			var details = purchaseOrderSimple.DocumentDetails;

			// Only the request is passed in, so the company is resolved again from the header
			// location, the same way the caller does it.
			IDbDataParameter parmAcLocationIDAcCompanyID = Db.CreateParam("AcLocationID", purchaseOrderSimple.DocumentHeader.AcLocationID, null, DbType.String);
			var AcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { parmAcLocationIDAcCompanyID });

			foreach (var detRow in details)
			{
				var ItemNo = detRow.ItemNo;
				var detailAccountNoItem = detRow.AccountNoItem;
				// Lines with a blank account are skipped, so when only some lines name an account,
				// only those lines are checked.
				if (string.IsNullOrWhiteSpace(detailAccountNoItem)) continue;
				var detailCompany = AcCompanyID;

				// An account counts as existing only if AcAccountChart has it for this company.
				// The same number under another company does not count.
				var obj_AccountNoIsExist = this.DatabaseIsExist_DetailAccountNoItem(detailAccountNoItem, detailCompany);
				if (obj_AccountNoIsExist == null)
				{
					validator
						.RuleFor(r => r)
						.Custom((r, context) =>
						{
							var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
							var errorMsg = $"Detail's AccountNoItem not exists. AccountNoItem ID: {detailAccountNoItem} ItemNo: {ItemNo.ToString()}";
							var errorCode = "RecordNotExists";

							var failure = new ValidationFailure(propertyName, errorMsg, detailAccountNoItem, errorCode);
							context.AddFailure(failure);
						});
				}
			}
		}

		/// <summary>
		/// Runs a SELECT 1 lookup on AcAccountDepartment and returns the scalar: null when no row
		/// matches, otherwise the selected value. Callers test only for null.
		/// </summary>
		private object DatabaseIsExist_AcAccountDepartmentID(string departmentID)
		{
			var cmd_AcSupplierIDIsExist = Db.CreateCommand();
			cmd_AcSupplierIDIsExist.CommandText = "SELECT 1 As Record FROM AcAccountDepartment WHERE AcAccountDepartmentID = @AcAccountDepartmentID";
			cmd_AcSupplierIDIsExist.CommandType = System.Data.CommandType.Text;
			IDbDataParameter cmd_AcSupplierIDIsExist_Param = Db.CreateParam("AcAccountDepartmentID", departmentID, typeof(string));
			cmd_AcSupplierIDIsExist.Parameters.Add(cmd_AcSupplierIDIsExist_Param);
			return cmd_AcSupplierIDIsExist.ExecuteScalar();
		}

		/// <summary>
		/// Uses the same null-or-value contract, matching on both the account number and the
		/// company in AcAccountChart.
		/// </summary>
		private object DatabaseIsExist_DetailAccountNoItem(string AccountNoItem, string AcCompanyID)
		{
			var cmd_AcSupplierIDIsExist = Db.CreateCommand();
			cmd_AcSupplierIDIsExist.CommandText = "SELECT 1 As Record FROM AcAccountChart WHERE AccountNo = @AccountNo AND AcCompanyID = @AcCompanyID";
			cmd_AcSupplierIDIsExist.CommandType = System.Data.CommandType.Text;
			IDbDataParameter cmd_AcSupplierIDIsExist_Param1 = Db.CreateParam("AccountNo", AccountNoItem, typeof(string));
			IDbDataParameter cmd_AcSupplierIDIsExist_Param2 = Db.CreateParam("AcCompanyID", AcCompanyID, typeof(string));
			cmd_AcSupplierIDIsExist.Parameters.Add(cmd_AcSupplierIDIsExist_Param1);
			cmd_AcSupplierIDIsExist.Parameters.Add(cmd_AcSupplierIDIsExist_Param2);
			var cmd_AcSupplierIDIsExist_Scalar = cmd_AcSupplierIDIsExist.ExecuteScalar();

			return cmd_AcSupplierIDIsExist_Scalar;
		}
	}
}
