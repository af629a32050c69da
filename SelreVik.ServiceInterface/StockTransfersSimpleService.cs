/*
 * Serves stock transfer documents over ServiceStack. Get reads a filtered, paged set of transfer
 * headers and attaches their detail rows. Post validates, stores and posts one new transfer in
 * stages: a fixed validator runs first, then database lookups add custom rules to one shared
 * validator, which is re-run after each check so the first failure throws. Valid rows are built in
 * memory, saved in a single transaction, and only then handed to a posting procedure. Both methods
 * use the service's OrmLite connection Db, and Post returns the stored document reloaded from the
 * database.
 */
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack;
using ServiceStack.OrmLite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ServiceStack.DataAnnotations;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;

namespace SelreVik.ServiceInterface
{
	/// <summary>
	/// Every method here needs an authenticated session, and Post also demands its own permission.
	/// </summary>
	[Authenticate]
	public class StockTransfersSimpleService : Service
	{
		/// <summary>
		/// Default page size, used by Get when the request gives no RecordCount.
		/// </summary>
		private const int PageCount = 20;

		
		/// <summary>
		/// Resolves the request's filter values, loads the matching headers, pages them, then
		/// fetches the details for just that page in one more query.
		/// </summary>
		public Object Get(StockTransfersSimple request)
		{
			DateTime fromDocumentDate = new DateTime();
			DateTime toDocumentDate = new DateTime();

			DateTime fromEditDate = new DateTime();
			DateTime toEditDate = new DateTime();

			// An empty or missing value counts as "not given" here; the routes fill AcStockTransferMID and the from/to dates.
			request.DocumentNumber = request.DocumentNumber ?? request.AcStockTransferMID;
			request.DocumentDateFrom = request.DocumentDateFrom ?? request.fromDocumentDate;
			request.DocumentDateTo = request.DocumentDateTo ?? request.toDocumentDate;
			request.EditDateFrom = request.EditDateFrom ?? request.fromEditDate;
			request.EditDateTo = request.EditDateTo ?? request.toEditDate;
			// Document dates are cut to midnight with .Date, while edit dates keep their time of
			// day. Post also stores DocumentDate as a bare date, so an inclusive To date still
			// matches documents of that day. Convert.ToDateTime parses with the current culture
			// and throws on a string it cannot read.
			if (!string.IsNullOrEmpty(request.DocumentDateFrom))
			{
				fromDocumentDate = Convert.ToDateTime(request.DocumentDateFrom).Date;
			}
			else
			{
				fromDocumentDate = Convert.ToDateTime(DateTime.Now).Date;
			}

			if (!string.IsNullOrEmpty(request.DocumentDateTo))
			{
				toDocumentDate = Convert.ToDateTime(request.DocumentDateTo).Date;
			}
			else
			{
				toDocumentDate = Convert.ToDateTime(DateTime.Now).Date;
			}

			if (!string.IsNullOrEmpty(request.EditDateFrom))
			{
				fromEditDate = Convert.ToDateTime(request.EditDateFrom);
			}
			else
			{
				fromEditDate = Convert.ToDateTime(DateTime.Now);
			}

			if (!string.IsNullOrEmpty(request.EditDateTo))
			{
				toEditDate = Convert.ToDateTime(request.EditDateTo);
			}
			else
			{
				toEditDate = Convert.ToDateTime(DateTime.Now);
			}

			// PageNumber is zero-based, so with the defaults the first 20 rows come back.
			if (request.RecordCount == null)
			{
				request.RecordCount = PageCount;
			}
			else
			{
				request.RecordCount = request.RecordCount.Value;
			}

			if (request.PageNumber == null)
			{
				request.PageNumber = 0;
			}
			else
			{
				request.PageNumber = request.PageNumber.Value;
			}

			// Each filter collapses to 1 == 1 when its request value is null or empty, so only the
			// given criteria apply, joined by AND and matched exactly. Db.Select returns a list,
			// so Skip and Take page it in memory. For example, PageNumber 2 with RecordCount 20
			// skips 40 rows and returns rows 41 to 60.
			var orders = Db.Select<AcStockTransferMSimple>(q => (string.IsNullOrEmpty(request.DocumentNumber) ? 1 == 1 : q.AcStockTransferMID == request.DocumentNumber)
				&& (string.IsNullOrEmpty(request.LocationIDFrom) ? 1 == 1 : q.AcLocationIDFrom == request.LocationIDFrom)
				&& (string.IsNullOrEmpty(request.LocationIDTo) ? 1 == 1 : q.AcLocationIDTo == request.LocationIDTo)
				&& (string.IsNullOrEmpty(request.RefDocumentNo) ? 1 == 1 : q.RefDocumentNo == request.RefDocumentNo)
				&& (string.IsNullOrEmpty(request.DocumentRemark) ? 1 == 1 : q.DocumentRemark == request.DocumentRemark)
				&& (string.IsNullOrEmpty(request.VehicleID) ? 1 == 1 : q.AcVehicleID == request.VehicleID)
				&& (string.IsNullOrEmpty(request.DriverID) ? 1 == 1 : q.AcDriverID == request.DriverID)
				&& (string.IsNullOrEmpty(request.IsCancel) ? 1 == 1 : q.IsCancel == request.IsCancel)
				&& (string.IsNullOrEmpty(request.DocumentDateFrom) ? 1 == 1 : q.DocumentDate >= fromDocumentDate)
				&& (string.IsNullOrEmpty(request.DocumentDateTo) ? 1 == 1 : q.DocumentDate <= toDocumentDate)
				&& (string.IsNullOrEmpty(request.EditDateFrom) ? 1 == 1 : q.EditDate >= fromEditDate)
				&& (string.IsNullOrEmpty(request.EditDateTo) ? 1 == 1 : q.EditDate <= toEditDate)
				).Skip(request.PageNumber.Value * request.RecordCount.Value).Take(request.RecordCount.Value).ToList();

			// A single query fetches the details of every header on the page, matching on the IDs
			// in orders; they are grouped per header in memory below.
			var orderDetails = Db.Select<AcStockTransferDSimple>(q =>
				orders.Select(x => x.AcStockTransferMID).Contains(q.AcStockTransferMID)
				);

			// Each header is paired with the detail rows that share its AcStockTransferMID. A
			// header with no details gets an empty list.
			return new StockTransfersSimpleResponse
			{
				StockTransfers = orders.Select(o => new StockTransferSimple
				{
					DocumentHeader = o,
					DocumentDetails = orderDetails.Where(d => d.AcStockTransferMID == o.AcStockTransferMID).ToList()
				}).ToList()
			};
		}

		/// <summary>
		/// Builds and checks the whole document before any write. It saves header, detail and
		/// serial rows together, runs the posting procedure, and returns the saved document.
		/// </summary>
		[RequiredPermission("StockTransfer-Transaction.ADD")]
		public Object Post(CreateStockTransferSimple request)
		{
			// ConvertTo maps the request DTOs onto the simple row types, so later checks read
			// docHeader and detailRecords rather than the request.
			var docHeader = request.StockTransfer.DocumentHeader.ConvertTo<AcStockTransferMSimple>();
			var detailRecords = request.StockTransfer.DocumentDetails.ConvertTo<List<AcStockTransferDSimple>>();

			AcStockTransferM acStockTransferM = new AcStockTransferM();
			List<AcStockTransferD> acStockTransferD = new List<AcStockTransferD>();
			List<AcStockTransferDSerial> acStockTransferSD = new List<AcStockTransferDSerial>();

			#region Validation
			// This first stage uses only the fixed validator, so it throws before any database
			// lookup is made.
			var stockTransferValidator = new StockTransferSimple_Add_Validator();
			ValidationResult validationResult = new ValidationResult();

			validationResult = stockTransferValidator.Validate(request.StockTransfer);

			if (!validationResult.IsValid)
			{
				throw validationResult.ToException();
			}
			#endregion Validation

			// A second validator that starts with no rules. Each failed lookup below adds one
			// Custom rule to it, and later Validate calls report those failures.
			var addStockTransferMValidator = new StockTransferSimpleValidator();

			var hql0 = "SELECT 1 As Record FROM AcStockTransferM WHERE AcStockTransferMID = @AcStockTransferMID";
			var cmd0 = Db.CreateCommand();
			cmd0.CommandText = hql0;
			cmd0.CommandType = CommandType.Text;
			var pAcStockTransferMID = Db.CreateParam("AcStockTransferMID", docHeader.AcStockTransferMID);
			cmd0.Parameters.Add(pAcStockTransferMID);
			// ExecuteScalar returns null when the query finds no row, so a non-null result means
			// this document number is already taken.
			object count = cmd0.ExecuteScalar();

			if (count != null)
			{
				addStockTransferMValidator.RuleFor(r => r)
					.Custom((r, context) =>
					{
						var fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
						var message = string.Format("Record already exists. Stock Transfers Number: {0}", docHeader.AcStockTransferMID);
						var failure = new ValidationFailure(fieldName, message, docHeader.AcStockTransferMID, "RecordExists");
						context.AddFailure(failure);
					});
			}

			// The source location must exist. The rule added here fails only when the lookup
			// returns no row.
			var hql1 = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
			var cmd1 = Db.CreateCommand();
			cmd1.CommandText = hql1;
			cmd1.CommandType = CommandType.Text;
			var pAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationIDFrom);
			cmd1.Parameters.Add(pAcLocationID);
			object count2 = cmd1.ExecuteScalar();

			if (count2 == null)
			{
				addStockTransferMValidator.RuleFor(r => r)
					.Custom((r, context) =>
					{
						var fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
						var message = string.Format("Location From not exists. Location ID From: {0}", docHeader.AcLocationIDFrom);
						var failure = new ValidationFailure(fieldName, message, docHeader.AcStockTransferMID, "RecordNotExists");
						context.AddFailure(failure);
					});
			}

			// The destination location is checked the same way, with its own parameter.
			var hql2 = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
			var cmd2 = Db.CreateCommand();
			cmd2.CommandText = hql2;
			cmd2.CommandType = CommandType.Text;
			var pAcLocationID2 = Db.CreateParam("AcLocationID", docHeader.AcLocationIDTo);
			cmd2.Parameters.Add(pAcLocationID2);
			object count3 = cmd2.ExecuteScalar();

			if (count3 == null)
			{
				addStockTransferMValidator.RuleFor(r => r)
					.Custom((r, context) =>
					{
						var fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
						var message = string.Format("Location To not exists. Location ID To: {0}", docHeader.AcLocationIDTo);
						var failure = new ValidationFailure(fieldName, message, docHeader.AcStockTransferMID, "RecordNotExists");
						context.AddFailure(failure);
					});
			}

			var pAcLocationID_To = Db.CreateParam("AcLocationID", docHeader.AcLocationIDTo, dbType: DbType.String);
			var acCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", pAcLocationID_To);
			var pAcCompanyID = Db.CreateParam("AcCompanyID", acCompanyID, dbType: DbType.String);
			string strCreatedEditBy = "WEB API";

			// The header takes only the caller's IDs, dates and remarks. Cancel flag, vehicle,
			// driver, audit fields and stamp are fixed here rather than taken from the request.
			acStockTransferM.AcStockTransferMID = docHeader.AcStockTransferMID;
			acStockTransferM.AcLocationIDFrom = docHeader.AcLocationIDFrom;
			acStockTransferM.AcLocationIDTo = docHeader.AcLocationIDTo;
			acStockTransferM.DocumentDate = docHeader.DocumentDate.Date;
			acStockTransferM.RefDocumentNo = docHeader.RefDocumentNo;
			acStockTransferM.DocumentRemark = docHeader.DocumentRemark;
			acStockTransferM.ExtraRemark1 = docHeader.ExtraRemark1;
			acStockTransferM.ExtraRemark2 = docHeader.ExtraRemark2;
			acStockTransferM.ExtraRemark3 = docHeader.ExtraRemark3;
			acStockTransferM.ExtraRemark4 = docHeader.ExtraRemark4;
			acStockTransferM.DocumentNote = "";
			acStockTransferM.IsCancel = "N";
			acStockTransferM.AcVehicleID = "NA";
			acStockTransferM.AcDriverID = "NA";
			acStockTransferM.CreateBy = strCreatedEditBy;
			acStockTransferM.CreateDate = DateTime.Now;
			acStockTransferM.EditBy = strCreatedEditBy;
			acStockTransferM.EditDate = DateTime.Now;
			acStockTransferM.Stamp = 0;

			#region header and detail validation

			// Runs the existence rules added above, so a duplicate number or an unknown location
			// stops the request here.
			validationResult = addStockTransferMValidator.Validate(request.StockTransfer);
			if (!validationResult.IsValid)
			{
				throw validationResult.ToException();
			}

			// Each detail row is checked and built in turn. Because rules pile up on the shared
			// validator, every Validate call re-runs all earlier rules and throws on the first row
			// or serial that fails.
			foreach (var detRow in detailRecords)
			{

				#region Validation for Stock
				List<Acvw_AcStockCompany> stockData = null;
				var pAcStockID_IsExists = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
				var pAcStockUOMID_IsExists = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);
				Acvw_AcStockCompany acvw_AcStockCompany;

				// When both stock ID and UOM ID are empty strings, the lookup is skipped and a
				// blank record stands in. The row passes the stock check and takes that record's
				// default cost and barcode.
				if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
				{
					acvw_AcStockCompany = new Acvw_AcStockCompany();
					stockData = new List<Acvw_AcStockCompany>();
					stockData.Add(acvw_AcStockCompany);
				}
				else
				{
					// The stock must be set up for the destination location's company. The first
					// matching row supplies unit cost and barcode.
					stockData = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, StockCost FROM AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", pAcCompanyID, pAcStockID_IsExists, pAcStockUOMID_IsExists);
				}

				if (stockData.Count == 0)
				{
					addStockTransferMValidator.RuleFor(r => r)
						.Custom((r, context) =>
						{
							var fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
							var message = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
							var failure = new ValidationFailure(fieldName, message, docHeader.AcStockTransferMID, "RecordNotExists");
							context.AddFailure(failure);
						});
				}
				#endregion Validation for Stock

				validationResult = addStockTransferMValidator.Validate(request.StockTransfer);

				if (!validationResult.IsValid)
				{
					throw validationResult.ToException();
				}

				// ItemNo doubles as the display sequence. Prices and totals start at zero and are
				// filled after the price lookup.
				AcStockTransferD newRow = new AcStockTransferD
				{
					AcStockTransferDID = Guid.NewGuid().ToString(),
					AcStockTransferMID = docHeader.AcStockTransferMID,
					ItemNo = detRow.ItemNo,
					ItemDisplaySeq = detRow.ItemNo,
					AcCompanyID = acCompanyID,
					AcStockID = detRow.AcStockID,
					AcStockUOMID = detRow.AcStockUOMID,
					ItemUnitCost = stockData[0].StockCost,
					ItemUnitPrice = 0,
					ItemQuantity = detRow.ItemQuantity,
					ItemTotalCost = 0,
					ItemTotalPrice = 0,
					ItemRemark1 = detRow.ItemRemark1,
					ItemRemark2 = "",
					CreateBy = strCreatedEditBy,
					CreateDate = DateTime.Now,
					EditBy = strCreatedEditBy,
					EditDate = DateTime.Now,
					Stamp = 0,
					StockBarcode = stockData[0].StockBarcode,
					ItemRemark3 = "",
				};

				#region Query Stock Price

				List<StockWithItemUnitPrice> price = null;

				// The selling price comes from a stored procedure keyed on company, stock, UOM and
				// destination location. If it returns no row, ItemUnitPrice stays 0.
				price = Db.SqlList<StockWithItemUnitPrice>(
					"EXEC dbo.pfGetStockSellingPrice @AcCompanyID, @AcStockID, @AcStockUOMID, @AcLocationID",
					pAcCompanyID, pAcStockID_IsExists, pAcStockUOMID_IsExists, pAcLocationID_To).ToList();

				if (price.Count > 0)
				{
					newRow.ItemUnitPrice = price[0].ItemUnitPrice;
				}

				#endregion Query Stock Price

				// Totals are unit value times quantity. For example, a unit price of 2.50 and a
				// quantity of 4 give an ItemTotalPrice of 10.00, and cost is worked out the same
				// way.
				newRow.ItemTotalPrice = newRow.ItemUnitPrice * newRow.ItemQuantity;
				newRow.ItemTotalCost = newRow.ItemUnitCost * newRow.ItemQuantity;

				// Empty match fields fall back to "N" and empty strings, while MatchItemNo is
				// copied as given.
				if (!string.IsNullOrEmpty(detRow.MatchIsActive))
				{
					newRow.MatchIsActive = detRow.MatchIsActive;
				}
				else
				{
					newRow.MatchIsActive = "N";
				}

				if (!string.IsNullOrEmpty(detRow.MatchType))
				{
					newRow.MatchType = detRow.MatchType;
				}
				else
				{
					newRow.MatchType = "";
				}

				if (!string.IsNullOrEmpty(detRow.MatchDocumentNo))
				{
					newRow.MatchDocumentNo = detRow.MatchDocumentNo;
				}
				else
				{
					newRow.MatchDocumentNo = "";
				}

				newRow.MatchItemNo = detRow.MatchItemNo;

				acStockTransferD.Add(newRow);

				// Each listed serial number becomes its own serial row with quantity 1. A null
				// list simply adds no serial rows.
				if (detRow.AcStockTransferDSerial != null)
				{
					foreach (var serialDetail in detRow.AcStockTransferDSerial)
					{
						AcStockTransferDSerial serialDetails;

						var docNumber = docHeader.AcStockTransferMID;
						var strAcStockID = detRow.AcStockID;
						var strAcStockUOMID = detRow.AcStockUOMID;
						// Serial balances are checked at the source location, the one the stock
						// leaves from.
						var strAcLocationID = docHeader.AcLocationIDFrom;

						List<AcStockTransferDSerial> dataSerial = null;
						List<AcStockTransitDSerial> dataSerial_StockTransit = null;
						var pAcCompanyID_Serial = Db.CreateParam("AcCompanyID", acCompanyID, dbType: DbType.String);
						var pAcStockID_Serial = Db.CreateParam("AcStockID", strAcStockID, dbType: DbType.String);
						var pAcStockUOMID_Serial = Db.CreateParam("AcStockUOMID", strAcStockUOMID, dbType: DbType.String);
						var pAcLocationID_Serial = Db.CreateParam("AcLocationID", strAcLocationID, dbType: DbType.String);
						var pStockSerialNumber = Db.CreateParam("StockSerialNumber", serialDetail.StockSerialNumber, dbType: DbType.String);
						var pMatchDocumentNo_Serial = Db.CreateParam("MatchDocumentNo", newRow.MatchDocumentNo, dbType: DbType.String);

						// With matching on and type "Stock Transit", the serial must belong to the
						// named transit document. The left join with the IS NULL test keeps only
						// serials whose item has no row in AcStockTransitMatchD yet.
						if (newRow.MatchIsActive == "Y" && newRow.MatchType == "Stock Transit")
						{
							// validate which serial number already been matched in location
							dataSerial_StockTransit = Db.SqlList<AcStockTransitDSerial>(
								"SELECT s.* " +
								"FROM AcStockTransitDSerial s " +
								"LEFT JOIN AcStockTransitMatchD d ON s.AcStockTransitMID = d.DocumentNo AND s.ItemNo = d.MatchItemNo AND d.DocumentType = 'Stock Transit' " +
								"WHERE s.AcCompanyID = @AcCompanyID " +
								"AND s.AcStockID = @AcStockID AND s.AcStockUOMID = @AcStockUOMID AND s.StockSerialNumber = @StockSerialNumber " +
								"AND s.AcStockTransitMID = @MatchDocumentNo " +
								"AND d.DocumentNo IS NULL",
								pAcCompanyID_Serial, pAcStockID_Serial, pAcStockUOMID_Serial, pStockSerialNumber, pMatchDocumentNo_Serial);

							if (dataSerial_StockTransit.Count == 0)
							{
								addStockTransferMValidator.RuleFor(r => r)
									.Custom((r, context) =>
									{
										var fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
										var message = string.Format("Serial number has either already been matched or does not exist in the Match Document for Stock Transit.Serial Number: {0}; Match Document: {1}", serialDetail.StockSerialNumber, newRow.MatchDocumentNo);
										var failure = new ValidationFailure(fieldName, message, docHeader.AcStockTransferMID, "RecordNotExists");
										context.AddFailure(failure);
									});
							}
						}
						else
						{
							// In every other case, the serial must have a positive balance at the
							// source location for the same company, stock and UOM.
							dataSerial = Db.SqlList<AcStockTransferDSerial>(
							"SELECT StockSerialNumber FROM AcStockSerialBalanceLocation a " +
							"WHERE a.AcCompanyID = @AcCompanyID " +
							"AND a.AcStockID = @AcStockID AND a.AcStockUOMID = @AcStockUOMID AND a.AcLocationID = @AcLocationID " +
							"AND a.BalanceQuantity > 0 AND a.StockSerialNumber = @StockSerialNumber",
							pAcCompanyID_Serial, pAcStockID_Serial, pAcStockUOMID_Serial, pAcLocationID_Serial, pStockSerialNumber);

							if (dataSerial.Count == 0)
							{
								addStockTransferMValidator.RuleFor(r => r)
								.Custom((r, context) =>
								{
									var fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
									var message = string.Format("Serial number not exists at the specified location. Serial Number: {0}; Location ID: {1}", serialDetail.StockSerialNumber, strAcLocationID);
									var failure = new ValidationFailure(fieldName, message, docHeader.AcStockTransferMID, "RecordNotExists");
									context.AddFailure(failure);
								});
							}
						}
						// Checked after each serial, so the first serial that fails stops the
						// whole request before anything is saved.
						validationResult = addStockTransferMValidator.Validate(request.StockTransfer);

						if (!validationResult.IsValid)
						{
							throw validationResult.ToException();
						}

						// Serial rows are stored with matching switched off and MatchItemNo 0,
						// whatever the detail row's match settings are.
						serialDetails = new AcStockTransferDSerial { AcStockTransferDSerialID = Guid.NewGuid().ToString(), AcStockTransferMID = docNumber, ItemNo = detRow.ItemNo, ItemDisplaySeq = detRow.ItemNo, AcCompanyID = acCompanyID, AcStockID = strAcStockID, AcStockUOMID = strAcStockUOMID, StockSerialNumber = serialDetail.StockSerialNumber, ItemQuantity = 1, ItemRemark1 = detRow.ItemRemark1, ItemRemark2 = "", CreateBy = strCreatedEditBy, CreateDate = DateTime.Now, EditBy = strCreatedEditBy, EditDate = DateTime.Now, Stamp = 0, MatchIsActive = "N", MatchItemNo = 0 };

						acStockTransferSD.Add(serialDetails);
					}
				}
			}
			#endregion header and detail validation

			// Header totals are sums over the built detail rows. With no details, both are 0.
			acStockTransferM.DocumentTotalCost = acStockTransferD.Sum(item => item.ItemTotalCost);
			acStockTransferM.DocumentTotalPrice = acStockTransferD.Sum(item => item.ItemTotalPrice);

			// Start atomic
			Db.SetCommandTimeout(600);

			// Header, details and serials are written inside one transaction, so a failure in any
			// save rolls back all of them.
			IDbTransaction trans = Db.OpenTransaction();
			try
			{
				Db.Save(acStockTransferM);

				foreach (var item in acStockTransferD)
				{
					Db.Save(item);
				}

				foreach (var item in acStockTransferSD)
				{
					Db.Save(item);
				}

				trans.Commit();
			}
			catch (Exception ex)
			{
				// After the rollback, the database error is turned into a validation failure
				// carrying the document number and the exception message, and then thrown.
				trans.Rollback();

				addStockTransferMValidator.RuleFor(r => r)
					.Custom((r, context) =>
					{
						var fieldName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
						var message = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcStockTransferMID, Environment.NewLine, ex.Message);
						var failure = new ValidationFailure(fieldName, message, docHeader.AcStockTransferMID, "DocumentSaving");
						context.AddFailure(failure);
					});

				validationResult = addStockTransferMValidator.Validate(request.StockTransfer);

				if (!validationResult.IsValid)
				{
					throw validationResult.ToException();
				}
			}
			// End atomic

			string strPostingSteps = "";

			// Posting runs after the commit. If it fails, the error is thrown, but the saved rows
			// stay in the database.
			try
			{
				// Names the current step for the error message below.
				strPostingSteps = "Posting Document";

				var cmdDR0 = Db.CreateCommand();
				cmdDR0.CommandText = "EXEC dbo.pfPostStockTransfer @DocumentNumber";
				cmdDR0.CommandType = CommandType.Text;
				cmdDR0.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcStockTransferMID));
				cmdDR0.ExecNonQuery();
			}
			catch (Exception ex)
			{
				addStockTransferMValidator.RuleFor(r => r)
					.Custom((r, context) =>
					{
						var fieldName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
						var message = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcStockTransferMID, Environment.NewLine, ex.Message);
						var failure = new ValidationFailure(fieldName, message, docHeader.AcStockTransferMID, "DocumentPosting");
						context.AddFailure(failure);
					});

				validationResult = addStockTransferMValidator.Validate(request.StockTransfer);

				if (!validationResult.IsValid)
				{
					throw validationResult.ToException();
				}
			}

			// The response is reloaded from the database rather than built from the request, so it
			// reflects what was actually stored and posted.
			var data = new StockTransferSimple();
			data.DocumentHeader = Db.Single<AcStockTransferMSimple>(x => x.AcStockTransferMID == docHeader.AcStockTransferMID);
			data.DocumentDetails = Db.Select<AcStockTransferDSimple>(o => o.AcStockTransferMID == docHeader.AcStockTransferMID).OrderBy(p => p.ItemNo).ToList();
			var data_D_Serial = Db.Select<AcStockTransferDSerialSimple>(serial => serial.AcStockTransferMID == docHeader.AcStockTransferMID).OrderBy(p => p.ItemNo).ToList();

			//Query and Filter Barcode Serial for each record.
			foreach (var detail in data.DocumentDetails)
			{
				// Serials are attached to a detail by document number and ItemNo, both ordered by
				// ItemNo as loaded above.
				detail.AcStockTransferDSerial = data_D_Serial.Where(x => x.AcStockTransferMID == detail.AcStockTransferMID && x.ItemNo == detail.ItemNo).ToList();
			}

			return new CreateStockTransferSimpleResponse
			{
				StockTransfer = data,
				ResponseStatus = new ResponseStatus
				{
					Message = "Stock Transfer created successfully"
				}
			};
		}
	}
}
