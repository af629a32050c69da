/*
 * Creates a customer delivery order from a simplified request, then saves and posts it. The single
 * Post handler checks the request with a fixed validator, then looks up the master records. Each
 * failed lookup adds a rule to validatorNormal that always fails, and validatorNormal is re-run at
 * several checkpoints so that the first failed check throws before anything is written. The
 * validated request is expanded into a full header, detail rows and one serial row per serial
 * number, using company settings, customer defaults and stock accounts. These rows are saved in
 * one transaction, five posting procedures run in a fixed order, and the stored document is read
 * back as the response.
 */
using System;
using System.Collections.Generic;
using ServiceStack;
using System.IO;
using System.Data;
using ServiceStack.Logging;
using ServiceStack.OrmLite;
using ServiceStack.OrmLite.Dapper;
using ServiceStack.Data;
using System.Linq;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.Text;
using ServiceStack.Configuration;
using System.Data.SqlClient;
using SelreVik.ServiceInterface;
using SmartAccLibrary;

namespace SelreVik.ServiceInterface
{
		using SelreVik.ServiceModel.Types.CustomerDeliveryOrder;
    public partial class CustomerDeliveryOrdersSimpleService : Service
    {
        const int PageCount = 20;

				[RequiredPermission(("CustomerDeliveryOrder-Transaction.ADD"))]
				public object Post(SelreVik.ServiceModel.CreateCustomerDeliveryOrderSimple request)
        {
            // Sets the command timeout on this connection to 10 * 60 = 600 seconds, which covers
            // the lookups, saves and posting procedures below.
            OrmLiteConfig.SetCommandTimeout(Db, 10 * 60);
			      // The header and detail DTOs are converted to the simple types once. docHeader
			      // and docDetail are then the only inputs read for the rest of the method.
			      var docHeader = request.CustomerDeliveryOrder.DocumentHeader.ConvertTo<SelreVik.ServiceModel.Types.CustomerDeliveryOrder.AcCusDeliveryOrderMSimple>();
            var docDetail = request.CustomerDeliveryOrder.DocumentDetails.ConvertTo<List<SelreVik.ServiceModel.Types.AcCusDeliveryOrderDSimple>>();

			// 1. Convert Simple to Normal
			var acCusDelM = new SelreVik.ServiceModel.Types.CustomerDeliveryOrder.AcCusDeliveryOrderM();
			// These lists collect the fully built detail and serial rows. They are only written to
			// the database after every row has passed validation.
			var acCusDelD = new List<SelreVik.ServiceModel.Types.AcCusDeliveryOrderD>();
			// Filled in the inner serial loop, one entry per submitted serial number. The
			// transaction saves it after the header and details.
			var acCusDelDSerial = new List<SelreVik.ServiceModel.Types.AcCusDeliveryOrderDSerial>();

			// 2. Validation of Root
			var validatorSimple = new SelreVik.ServiceModel.Types.CustomerDeliveryOrderSimple_Add_Validator();
			// This same variable is reused for every later validation pass.
			var validationResultSimple = new ValidationResult();
			// The first check runs only the fixed rules of the add validator, before any database
			// lookup. Malformed input therefore fails without touching the database.
			validationResultSimple = validatorSimple.Validate(request.CustomerDeliveryOrder);
			if (!validationResultSimple.IsValid)
			{
				// ToException turns the collected failures into one exception, so the caller
				// receives every failure from this pass together.
				throw validationResultSimple.ToException();
			}

			// Starts with its own rules, and each failed lookup below appends a rule that always
			// adds its failure. Rules are never removed, so each later Validate call re-runs
			// everything added so far.
			var validatorNormal = new SelreVik.ServiceModel.Types.CustomerDeliveryOrderSimpleValidator();

			// 2.1. Check if DocumentNumber already exists
			var cmdExists = Db.CreateCommand();
			// This duplicate check is the reverse of the lookups that follow. A non-null scalar
			// means a header with this number is already stored, and that is the failure case.
			cmdExists.CommandText = "SELECT 1 As Record FROM AcCusDeliveryOrderM WHERE AcCusDeliveryOrderMID = @AcCusDeliveryOrderMID";
			cmdExists.CommandType = CommandType.Text;
			// The ID is sent as a typed parameter, not concatenated into the SQL text.
			cmdExists.Parameters.Add(Db.CreateParam("AcCusDeliveryOrderMID", docHeader.AcCusDeliveryOrderMID, typeof(String)));
			// ExecuteScalar returns null when the query returns no row. The check passes only when
			// the document number is unused.
			if (cmdExists.ExecuteScalar() != null)
			{
				// The rule is added only after the check has already failed. Its lambda then adds
				// the failure unconditionally whenever the validator runs.
				validatorNormal.RuleFor(r => r).Custom((r, context) =>
				{
					// The failure is keyed under "IsExists" in the property chain, and the
					// document number is attached as the attempted value.
					var fieldKey = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
					var fieldMsg = String.Format("Record already exists. DeliveryOrder Number: {0}",
												 docHeader.AcCusDeliveryOrderMID);
													 context.AddFailure(new ValidationFailure(fieldKey, fieldMsg, docHeader.AcCusDeliveryOrderMID, "RecordExists"));
				});
			}

			// 2.2. Check if LocationID already exists
			var cmdExistsLoc = Db.CreateCommand();
			cmdExistsLoc.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
			cmdExistsLoc.CommandType = CommandType.Text;
			cmdExistsLoc.Parameters.Add(Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(String)));
			// Here a null scalar means the location is missing. The location must exist, because
			// the company is later resolved from it.
			if (cmdExistsLoc.ExecuteScalar() == null)
			{
				validatorNormal.RuleFor(r => r).Custom((r, context) =>
				{
					var fieldKey = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
					var fieldMsg = String.Format("Location not exists. Location ID: {0}"
												 , docHeader.AcLocationID);
													 context.AddFailure(new ValidationFailure(fieldKey, fieldMsg, docHeader.AcCusDeliveryOrderMID, "RecordNotExists"));
				});
			}

			// 2.3. Check if CustomerID already exists
			var cmdExistsCus = Db.CreateCommand();
			cmdExistsCus.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
			cmdExistsCus.CommandType = CommandType.Text;
			cmdExistsCus.Parameters.Add(Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, typeof(String)));
			// The customer must exist, because its term, currency and default salesman are read
			// from it below.
			if (cmdExistsCus.ExecuteScalar() == null)
			{
				validatorNormal.RuleFor(r => r).Custom((r, context) =>
				{
					var fieldKey = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
					var fieldMsg = String.Format("Customer not exists. Customer ID: {0}"
												 , docHeader.AcCustomerID);
													 context.AddFailure(new ValidationFailure(fieldKey, fieldMsg, docHeader.AcCusDeliveryOrderMID, "RecordNotExists"));
				});
			}

			// 2.4. Check if SalesmanID already exists
			Boolean SalesmanIDExists = false;
			// A null salesman is allowed and is not looked up. The customer's default salesman is
			// used instead when the header is populated.
			if (docHeader.AcSalesmanID == null)
			{
				SalesmanIDExists = false;
			}
			else
			{
				// This flag records that an ID was supplied, not that it was found. A supplied but
				// unknown ID is rejected by the rule below before the flag is read.
				SalesmanIDExists = true;
				var cmdExisteSlm = Db.CreateCommand();
				cmdExisteSlm.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
				cmdExisteSlm.CommandType = CommandType.Text;
				cmdExisteSlm.Parameters.Add(Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID, typeof(String)));
				if (cmdExisteSlm.ExecuteScalar() == null)
				{
					validatorNormal.RuleFor(r => r).Custom((r, context) =>
					{
						var fieldKey = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
						var fieldMsg = String.Format("Salesman not exists. Salesman ID: {0}"
													,docHeader.AcSalesmanID);
														 context.AddFailure(new ValidationFailure(fieldKey, fieldMsg, docHeader.AcCusDeliveryOrderMID, "RecordNotExists"));
					});
				}
			}

			// First checkpoint. Any duplicate or missing header reference throws here, so every
			// header rule added so far passes on later Validate calls.
			validationResultSimple = validatorNormal.Validate(request.CustomerDeliveryOrder);
			if (!validationResultSimple.IsValid)
			{
				throw validationResultSimple.ToException();
			}
			
			// Copy Values from Data Mapper to Data Object

			var pdbAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
			// The company is not taken from the request. It is resolved from the location's row,
			// and every company-scoped lookup and saved row then uses this value.
			var localAcCompanyID =
					Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID",
										new[] { pdbAcLocationID });

			// 3.1. Get Data for Response
			var localSignedInUser = "WEB API";
			var localAcCompanyIDParam = Db.CreateParam("AcCompanyID", localAcCompanyID, null, DbType.String);
			List<SelreVik.ServiceModel.Types.AcCompanySystemSetting> resultAcCompanySystemSetting = null;
			// Reads the company's default ledger accounts, department and job. Only the first row
			// returned is used.
			resultAcCompanySystemSetting =
					Db.SqlList<SelreVik.ServiceModel.Types.AcCompanySystemSetting>(
						"SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID",
						new[] { localAcCompanyIDParam });

			var localAcCustomerIDParam = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, null, DbType.String);
			List<SelreVik.ServiceModel.Types.AcCustomer> resultAcCustomer = null;
			// The customer's term, currency and default salesman fill header fields the request
			// does not carry.
			resultAcCustomer = Db.SqlList<SelreVik.ServiceModel.Types.AcCustomer>(
          "SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID",
          new[] { localAcCustomerIDParam });

			// 3.2. Populate Header Table
			acCusDelM.AcAccountDepartmentID = resultAcCompanySystemSetting[0].AcAccountDepartmentID;
			// The header's accounting dimensions and its discount, tax and trade accounts all come
			// from the company settings row.
			acCusDelM.AcAccountJobID = resultAcCompanySystemSetting[0].AcAccountJobID;
			acCusDelM.AcCompanyID = localAcCompanyID;
			acCusDelM.AccountNoDiscount = resultAcCompanySystemSetting[0].AccountNoSalesDiscount;
			acCusDelM.AccountNoTax = resultAcCompanySystemSetting[0].AccountNoSalesTax;
			acCusDelM.AccountNoTrade = resultAcCompanySystemSetting[0].AccountNoTradeDebtorControl;
			acCusDelM.AcCountryID = "";
			// The currency comes from the customer, but the rate is fixed at 1.0 below. Local
			// amounts therefore equal document amounts throughout.
			acCusDelM.AcCurrencyID = resultAcCustomer[0].AcCurrencyID;
			acCusDelM.AcCusDeliveryOrderMID = docHeader.AcCusDeliveryOrderMID;
			acCusDelM.AcCustomerID = docHeader.AcCustomerID;
			acCusDelM.AcLocationID = docHeader.AcLocationID;
			if (SalesmanIDExists)
			{
				acCusDelM.AcSalesmanID = docHeader.AcSalesmanID;
			}
			else
			{
			    // Used when no salesman was supplied. For example, a customer whose default is S01
			    // gets S01 on the order.
			    acCusDelM.AcSalesmanID = resultAcCustomer[0].AcSalesmanID;
			}

			acCusDelM.AcTermID = resultAcCustomer[0].AcTermID;
			acCusDelM.CreateBy = localSignedInUser;
			acCusDelM.CreateDate = System.DateTime.Now;
			acCusDelM.CurrencyRate = 1.0M;
			// Header totals are sums over the submitted detail rows. For example, details with
			// gross 100 and 50, discounts 10 and 0, and total prices 90 and 50 give gross 150,
			// discount 10 and total price 140.
			acCusDelM.DocumentItemGrossTotal = docDetail.Sum(item => item.ItemGrossTotal);
			acCusDelM.DocumentItemDiscountTotal = docDetail.Sum(item => item.ItemDiscountAmount);
			acCusDelM.DocumentItemTotalPrice = docDetail.Sum(item => item.ItemTotalPrice);
			// With no document discount, the net amount equals the item total price.
			acCusDelM.DocumentNetAmount = acCusDelM.DocumentItemTotalPrice;
			acCusDelM.DocumentCentBalance = docHeader.DocumentCentBalance;
			// Continuing the example, a cent balance of -0.02 gives a final amount of 140 +
			// (-0.02) = 139.98.
			acCusDelM.DocumentFinalAmount = acCusDelM.DocumentNetAmount + acCusDelM.DocumentCentBalance;
			// .Date drops the time of day from both the document date and the delivery date.
			acCusDelM.DocumentDate = docHeader.DocumentDate.Date;
			acCusDelM.DeliveryDate = docHeader.DeliveryDate.Date;
			acCusDelM.DocumentDiscountAmount = 0;
			acCusDelM.DocumentDiscountType = "";
			// Tax is disabled for this document (IsEnableGST is "N" and the GST amounts are 0).
			// Every with-GST and without-GST figure is therefore the same plain total.
			acCusDelM.DocumentItemDiscountAmountWithGST = acCusDelM.DocumentItemDiscountTotal;
			acCusDelM.DocumentItemDiscountAmountWithoutGST = acCusDelM.DocumentItemDiscountTotal;
			acCusDelM.DocumentItemGrossTotalWithGST = acCusDelM.DocumentItemGrossTotal;
			acCusDelM.DocumentItemGrossTotalWithoutGST = acCusDelM.DocumentItemGrossTotal;
			acCusDelM.DocumentItemGSTAmount = 0;
			acCusDelM.DocumentItemLocalGSTAmount = 0;
			acCusDelM.DocumentItemTotalPriceWithGST = acCusDelM.DocumentItemTotalPrice;
			acCusDelM.DocumentItemTotalPriceWithoutGST = acCusDelM.DocumentItemTotalPrice;
			acCusDelM.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
			acCusDelM.DocumentLocalDiscountAmount = 0;
			acCusDelM.DocumentLocalFinalAmount = acCusDelM.DocumentFinalAmount;
			acCusDelM.DocumentLocalItemDiscountTotalWithGST = acCusDelM.DocumentItemDiscountTotal;
			acCusDelM.DocumentLocalItemDiscountTotalWithoutGST = acCusDelM.DocumentItemDiscountTotal;
			acCusDelM.DocumentLocalItemGrossTotal = acCusDelM.DocumentItemGrossTotal;
			acCusDelM.DocumentLocalItemGrossTotalWithGST = acCusDelM.DocumentItemGrossTotal;
			acCusDelM.DocumentLocalItemGrossTotalWithoutGST = acCusDelM.DocumentItemGrossTotal;
			acCusDelM.DocumentLocalItemTotalPrice = acCusDelM.DocumentItemTotalPrice;
			acCusDelM.DocumentLocalNetAmount = acCusDelM.DocumentNetAmount;
			acCusDelM.DocumentNote = "";
			acCusDelM.DocumentRemark = docHeader.DocumentRemark;
			acCusDelM.DocumentYourReference = docHeader.DocumentYourReference;
			acCusDelM.EditBy = localSignedInUser;
			acCusDelM.EditDate = System.DateTime.Now;
			acCusDelM.ExportDeclarationNumber = "";
			acCusDelM.ExtraRemark1 = docHeader.ExtraRemark1;
			acCusDelM.ExtraRemark2 = docHeader.ExtraRemark2;
			acCusDelM.ExtraRemark3 = docHeader.ExtraRemark3;
			acCusDelM.ExtraRemark4 = docHeader.ExtraRemark4;
			acCusDelM.IsCancel = "N";
			// The tax-related flags are fixed to "N" here. Nothing in the request can switch them
			// on.
			acCusDelM.IsEnableGST = "N";
			acCusDelM.IsEnableSLT = "N";
			acCusDelM.IsEnableSVT = "N";
			acCusDelM.IsRoundCent = "Y";
			acCusDelM.RefDocumentNo = docHeader.RefDocumentNo;
			acCusDelM.ShipToAddress1 = docHeader.ShipToAddress1;
			acCusDelM.ShipToAddress2 = docHeader.ShipToAddress2;
			acCusDelM.ShipToAddress3 = docHeader.ShipToAddress3;
			acCusDelM.ShipToAddress4 = docHeader.ShipToAddress4;
			acCusDelM.ShipToAttention = docHeader.ShipToAttention;
			acCusDelM.ShipToContact1 = docHeader.ShipToContact1;
			acCusDelM.ShipToContact2 = docHeader.ShipToContact2;
			acCusDelM.ShipToFax = docHeader.ShipToFax;
			acCusDelM.ShipToPhone1 = docHeader.ShipToPhone1;
			acCusDelM.ShipToPhone2 = docHeader.ShipToPhone2;
			acCusDelM.ShipToRemark = docHeader.ShipToRemark;
			acCusDelM.ShipToShipVia = docHeader.ShipToShipVia;
			acCusDelM.SSTExemptionCertNumber = "";
			acCusDelM.Stamp = 0;
			acCusDelM.IsConsignmentINStockOnly = "N";
			acCusDelM.SubCompanyActionBy = "";
			acCusDelM.SubCompanyIsImport = "N";
			// This date is set to Today, a date without a time, while the audit dates use Now.
			acCusDelM.SubCompanyActionDate = System.DateTime.Today;

			// 3.3. Populate Detail Table
			foreach (var detRow in docDetail)
			{
				// Null match fields are normalised to "N" or "" so that the string checks below
				// never meet null. A row with no match data thus enters the match block as "N" and
				// does nothing there.
				if (detRow.MatchIsActive == null)
				{
					detRow.MatchIsActive = "N";
				}

				if (detRow.MatchType == null)
				{
					detRow.MatchType = "";
				}

				if (detRow.MatchDocumentNo == null)
				{
					detRow.MatchDocumentNo = "";
				}

				// 3.3.1. Check Stock existence
				var localAcStockIDParam = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
				var localAcStockUOMIDParam = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);
				List<SelreVik.ServiceModel.Types.Acvw_AcStockCompany> resultAcvw_AcStockCompany = new List<SelreVik.ServiceModel.Types.Acvw_AcStockCompany>();
				// A row whose stock ID and UOM ID are both empty gets one default-constructed
				// stock entry instead of a lookup. The row then passes the existence check, and
				// later indexing at [0] has an element to read.
				if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
				{
					var rowdummy = new SelreVik.ServiceModel.Types.Acvw_AcStockCompany();
					resultAcvw_AcStockCompany.Add(rowdummy);
				}
				else
				{
					var ssql =
						"SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, StockIsSerialNumber FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID";
					// The stock must exist for this company and UOM. A matching row also supplies
					// the barcode, the serial flag and any stock-level sales accounts.
					resultAcvw_AcStockCompany =
						Db.SqlList<SelreVik.ServiceModel.Types.Acvw_AcStockCompany>(ssql,
																							new[]
																							{
																								localAcCompanyIDParam,
																								localAcStockIDParam,
																								localAcStockUOMIDParam
																							});

				}
				// An empty result means an unknown stock or UOM. The rule added here makes the
				// checkpoint below throw before the code indexes the result at [0].
				if (resultAcvw_AcStockCompany.Count == 0)
				{
					validatorNormal.RuleFor(r => r).Custom((r, context) =>
					{
							var fieldKey = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
							var fieldMsg = String.Format("Stock not exists. Stock ID: {0}; UOM ID {1}",
														detRow.AcStockID, detRow.AcStockUOMID);
														context.AddFailure(new ValidationFailure(fieldKey, fieldMsg, docHeader.AcCusDeliveryOrderMID, "RecordNotExists"));
					});
				}

				// 3.3.1.1. Check DO detail records with SerialStock
				if (resultAcvw_AcStockCompany.Count > 0 && resultAcvw_AcStockCompany[0].StockIsSerialNumber == "Y")
				{
					// Unlike the other rules, this one tests its condition when it runs. The
					// lambda captures this iteration's detRow, so it keeps checking the same row
					// on later passes.
					validatorNormal.RuleFor(r => r).Custom((r, context) =>
					{
						// The serial count is cast to decimal and compared with ItemQuantity. For
						// example, quantity 3 with 2 serials fails, and a fractional quantity such
						// as 2.5 can never match.
						if (detRow.AcCusDeliveryOrderDSerial == null || (decimal)detRow.AcCusDeliveryOrderDSerial.Count != detRow.ItemQuantity)
						{
							var fieldKey = context.ParentContext.PropertyChain.BuildPropertyName("SerialStock");
							string fieldMsg;
							if (detRow.AcCusDeliveryOrderDSerial == null)
							{
								fieldMsg = "Is Serial Number Stock. Stock ID: " + detRow.AcStockID + "; UOM ID: " + detRow.AcStockUOMID + " is a Serial Number Stock. Please add AcCusDeliveryOrderDSerial.";
							}
							else
							{
								fieldMsg = String.Format("The count of serial numbers ({0}) must be equal to the ItemQuantity ({1}). Stock ID: {2}; UOM ID: {3}."
														, detRow.AcCusDeliveryOrderDSerial.Count, detRow.ItemQuantity, detRow.AcStockID, detRow.AcStockUOMID);
							}
										
							context.AddFailure(new ValidationFailure(fieldKey, fieldMsg, docHeader.AcCusDeliveryOrderMID, "SerialNumberMismatch"));
						}
					});
				}

				// 3.3.1.2. Check DO detail records without SerialStock
				if (resultAcvw_AcStockCompany.Count > 0 && resultAcvw_AcStockCompany[0].StockIsSerialNumber == "N" && detRow.AcCusDeliveryOrderDSerial != null && detRow.AcCusDeliveryOrderDSerial.Any())
				{
					validatorNormal.RuleFor(r => r).Custom((r, context) =>
					{
						var fieldKey = context.ParentContext.PropertyChain.BuildPropertyName("SerialStock");
						var fieldMsg = String.Format("Stock ID: {0}; UOM ID {1} is not a Serial Number Stock"
													, detRow.AcStockID, detRow.AcStockUOMID);
													context.AddFailure(new ValidationFailure(fieldKey, fieldMsg, docHeader.AcCusDeliveryOrderMID, "Unnecessary AcCusDeliveryOrderDSerial"));
					});
				}

				// 3.3.2. Check Match document exists
				if (!string.IsNullOrEmpty(detRow.MatchIsActive))
				{
					// After the normalisation above, any value other than exactly "Y" or "N" is
					// rejected here, including lowercase input.
					if (detRow.MatchIsActive != "Y" && detRow.MatchIsActive != "N")
					{
						validatorNormal.RuleFor(r => r).Custom((r, context) =>
						{
							var fieldKey = context.ParentContext.PropertyChain.BuildPropertyName("MatchIsActive");
							var fieldMsg = String.Format("MatchIsActive value provided must be Y/N. Stock ID: {0}; UOM ID {1}"
														, detRow.AcStockID, detRow.AcStockUOMID);
														context.AddFailure(new ValidationFailure(fieldKey, fieldMsg, docHeader.AcCusDeliveryOrderMID, "Invalid_YN"));
						});
					}
					else if (detRow.MatchIsActive == "Y")
					{
						// Stock Matching is active
						List<SelreVik.ServiceModel.Types.DocumentStockMatchInfo> docStockMatchInfo = null;
						// The stored procedure is given the match type, document number and item
						// number, and returns the quantity of that source line still open for
						// matching. Only its first row is read.
						docStockMatchInfo =
							Db.SqlList<SelreVik.ServiceModel.Types.DocumentStockMatchInfo>(
									"EXEC dbo.pfGetDocumentStockMatchInfo @MatchType, @MatchDocumentNo, @MatchItemNo",
									new
									{
										MatchType = detRow.MatchType,
										MatchDocumentNo = detRow.MatchDocumentNo,
										MatchItemNo = detRow.MatchItemNo
									});

						if (docStockMatchInfo.Count > 0)
						{
							// Matching Document Record exists
							if (docStockMatchInfo[0].ItemBalanceQuantity < detRow.ItemQuantity)
							{
								validatorNormal.RuleFor(r => r).Custom((r, context) =>
								{
									var fieldKey = context.ParentContext.PropertyChain.BuildPropertyName("QuantityOvermatched");
									var fieldMsg = String.Format("Quantity overmatched. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}; Quantity Available for Matching: {3:n4}"
																, detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, docStockMatchInfo[0].ItemBalanceQuantity);
									context.AddFailure(new ValidationFailure(fieldKey, fieldMsg, docHeader.AcCusDeliveryOrderMID, "QuantityOvermatched"));
								});
							}
						}
						else
						{
							// No row from the procedure means the referenced document line was not
							// found.
							validatorNormal.RuleFor(r => r).Custom((r, context) =>
							{
								var fieldKey = context.ParentContext.PropertyChain.BuildPropertyName("MatchInfoNotFound");
								var fieldMsg = String.Format("Match document not exists. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}. Match Document Type: {3}; Match Document Number {4}"
															, detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, detRow.MatchType, detRow.MatchDocumentNo);
															context.AddFailure(new ValidationFailure(fieldKey, fieldMsg, docHeader.AcCusDeliveryOrderMID, "RecordNotExists"));
							});
						}
					}
				}

				// Per-row checkpoint. It re-runs every rule added so far, so the first detail row
				// with any failure stops processing before its row is built.
				validationResultSimple = validatorNormal.Validate(request.CustomerDeliveryOrder);
				if (!validationResultSimple.IsValid)
				{
					throw validationResultSimple.ToException();
				}

				var localRow = new SelreVik.ServiceModel.Types.AcCusDeliveryOrderD();

				// Each detail row gets a new GUID key. The line is identified by the header number
				// plus ItemNo.
				localRow.AcCusDeliveryOrderDID = System.Guid.NewGuid().ToString();
				localRow.AcCusDeliveryOrderMID = docHeader.AcCusDeliveryOrderMID;
				localRow.ItemNo = detRow.ItemNo;
				// The display sequence simply mirrors the submitted item number.
				localRow.ItemDisplaySeq = detRow.ItemNo;
				localRow.AcCompanyID = localAcCompanyID;
				localRow.AcStockID = detRow.AcStockID;
				localRow.AcStockUOMID = detRow.AcStockUOMID;
				localRow.ItemUnitPrice = detRow.ItemUnitPrice;
				localRow.ItemQuantity = detRow.ItemQuantity;
				localRow.ItemGrossTotal = detRow.ItemGrossTotal;
				localRow.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
				localRow.ItemDiscountAmount = detRow.ItemDiscountAmount;
				localRow.ItemTotalPrice = detRow.ItemTotalPrice;
				// As in the header, the rate is 1.0, so each local amount below is the same value
				// as its document amount.
				localRow.ItemCurrencyRate = 1.0M;
				localRow.ItemLocalGrossTotal = detRow.ItemGrossTotal;
				localRow.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
				localRow.ItemLocalTotalPrice = detRow.ItemTotalPrice;
				localRow.ItemRemark1 = detRow.ItemRemark1;
				localRow.ItemRemark2 = "";
				// These match fields are placeholders. They are overwritten with the submitted
				// values further down.
				localRow.MatchIsActive = "N";
				localRow.MatchType = "";
				localRow.MatchDocumentNo = "";
				localRow.MatchItemNo = 0;
				localRow.CreateBy = localSignedInUser;
				localRow.CreateDate = System.DateTime.Now;
				localRow.EditBy = localSignedInUser;
				localRow.EditDate = System.DateTime.Now;
				localRow.Stamp = 0;

				localRow.AcTaxID = "";
				// The item is marked GST-inclusive at a 0 percent rate, so the with-GST and
				// without-GST prices and totals below are identical.
				localRow.ItemIsGSTInclusive = "Y";
				localRow.ItemIsCapitalGoods = "N";
				localRow.ItemGSTPercent = 0;
				localRow.ItemUnitPriceInput = detRow.ItemUnitPrice;
				localRow.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
				localRow.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
				localRow.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
				localRow.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
				localRow.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
				localRow.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
				localRow.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
				localRow.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
				localRow.ItemGSTAmount = 0;
				localRow.ItemLocalGSTAmount = 0;
				localRow.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
				localRow.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
				localRow.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
				localRow.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
				localRow.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
				localRow.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

				// The income account is chosen by the sign of the quantity, preferring the stock's
				// own account and falling back to the company default. For example, quantity -2
				// with no stock return account uses the company's sales return account.
				if (detRow.ItemQuantity < 0)
				{
					if (!string.IsNullOrEmpty(resultAcvw_AcStockCompany[0].AccountNoSalesReturn))
					{
						localRow.AccountNoItem = resultAcvw_AcStockCompany[0].AccountNoSalesReturn;
					}
					else
					{
						localRow.AccountNoItem = resultAcCompanySystemSetting[0].AccountNoSalesReturn;
					}
				}
				else if (!string.IsNullOrEmpty(resultAcvw_AcStockCompany[0].AccountNoSales))
				{
					localRow.AccountNoItem = resultAcvw_AcStockCompany[0].AccountNoSales;
				}
				else
				{
					localRow.AccountNoItem = resultAcCompanySystemSetting[0].AccountNoSales;
				}

				localRow.AccountNoGST = resultAcCompanySystemSetting[0].AccountNoGSTOutputControl;
				localRow.AcAccountDepartmentID = resultAcCompanySystemSetting[0].AcAccountDepartmentID;
				localRow.AcAccountJobID = resultAcCompanySystemSetting[0].AcAccountJobID;
				localRow.AcTariffID = "";
				// For a row with empty stock IDs, this reads the barcode of the
				// default-constructed entry.
				localRow.StockBarcode = resultAcvw_AcStockCompany[0].StockBarcode;
				localRow.ItemRemark3 = "";
				// Copies the normalised match values, replacing the placeholders set above. Empty
				// values fall back to "N" or "".
				if (!string.IsNullOrEmpty(detRow.MatchIsActive))
				{
					localRow.MatchIsActive = detRow.MatchIsActive;
				}
				else
				{
					localRow.MatchIsActive = "N";
				}
				if (!string.IsNullOrEmpty(detRow.MatchType))
				{
					localRow.MatchType = detRow.MatchType;
				}
				else
				{
					localRow.MatchType = "";
				}
				if (!string.IsNullOrEmpty(detRow.MatchDocumentNo))
				{
					localRow.MatchDocumentNo = detRow.MatchDocumentNo;
				}
				else
				{
					localRow.MatchDocumentNo = "";
				}

				// The match item number is copied as submitted, even when matching is inactive.
				localRow.MatchItemNo = detRow.MatchItemNo;

				// The row is kept in memory only. Nothing is written until every row and serial
				// has passed.
				acCusDelD.Add(localRow);

				// 3.3.1. Detail Serial

				if (detRow.AcCusDeliveryOrderDSerial != null)
				{
					// Each submitted serial becomes its own row with quantity 1. The serial check
					// above ensures their count equals the item quantity for serial-tracked stock.
					foreach (var serialDetail in detRow.AcCusDeliveryOrderDSerial)
					{
						var localAcStockID = detRow.AcStockID;
						var localAcStockUOMID = detRow.AcStockUOMID;
						var localAcLocationID = docHeader.AcLocationID;

						// These parameters are rebuilt for every serial, so each query gets its
						// own parameter objects.
						var localAcCompanyIDSubParam = Db.CreateParam("AcCompanyID", localAcCompanyID, null, DbType.String);
						var localAcStockIDSubParam = Db.CreateParam("AcStockID", localAcStockID, null, DbType.String);
						var localAcStockUOMIDSubParam = Db.CreateParam("AcStockUOMID", localAcStockUOMID, null, DbType.String);
						var localAcLocationIDSubParam = Db.CreateParam("AcLocationID", localAcLocationID, null, DbType.String);
						var localStockSerialNumberSubParam = Db.CreateParam("StockSerialNumber",
																			serialDetail.StockSerialNumber, null, DbType.String);

						// A serial is accepted only if it has a positive balance for this company,
						// stock, UOM and the header's location. A serial held at another location
						// fails.
						var queryAcStockSerialBalanceLocation =
								Db.SqlList<SelreVik.ServiceModel.Types.AcCusDeliveryOrderDSerial>(
										"SELECT StockSerialNumber FROM AcStockSerialBalanceLocation a WHERE a.AcCompanyID = @AcCompanyID AND a.AcStockID = @AcStockID AND a.AcStockUOMID = @AcStockUOMID AND a.AcLocationID = @AcLocationID AND a.BalanceQuantity > 0 AND a.StockSerialNumber = @StockSerialNumber",
										new[]
										{
											localAcCompanyIDSubParam, localAcStockIDSubParam, localAcStockUOMIDSubParam,
											localAcLocationIDSubParam, localStockSerialNumberSubParam
										});

						// No row means the serial is unknown or has no balance left at this
						// location.
						if (queryAcStockSerialBalanceLocation.Count == 0)
						{
							validatorNormal.RuleFor(r => r).Custom((r, context) =>
							{
								var fieldKey = context.ParentContext.PropertyChain.BuildPropertyName("IsNotExists");
								var fieldMsg = String.Format("Serial number not exists. Serial Number: {0}", serialDetail.StockSerialNumber);
								context.AddFailure(new ValidationFailure(fieldKey, fieldMsg, docHeader.AcCusDeliveryOrderMID, "RecordNotExists"));
							});
						}

						// Per-serial checkpoint. The first missing serial throws, and rules from
						// earlier rows and serials are re-run with it.
						validationResultSimple = validatorNormal.Validate(request.CustomerDeliveryOrder);
						if (!validationResultSimple.IsValid)
						{
							throw validationResultSimple.ToException();
						}

						// Serial rows repeat the detail line's ItemNo and display sequence, which
						// ties them to their detail row.
						var localRowSerial = new SelreVik.ServiceModel.Types.AcCusDeliveryOrderDSerial()
						{
							AcCusDeliveryOrderDSerialID = System.Guid.NewGuid().ToString(),
							AcCusDeliveryOrderMID = docHeader.AcCusDeliveryOrderMID,
							ItemNo = detRow.ItemNo,
							ItemDisplaySeq = detRow.ItemNo,
							AcCompanyID = localAcCompanyID,
							AcStockID = detRow.AcStockID,
							AcStockUOMID = detRow.AcStockUOMID,
							StockSerialNumber = serialDetail.StockSerialNumber,
							ItemQuantity = 1,
							ItemRemark1 = detRow.ItemRemark1,
							ItemRemark2 = "",
							CreateBy = localSignedInUser,
							CreateDate = System.DateTime.Now,
							EditBy = localSignedInUser,
							EditDate = System.DateTime.Now,
							Stamp = 0,
							MatchIsActive = "N",
							MatchItemNo = 0
						};

						acCusDelDSerial.Add(localRowSerial);
					}
				}
			}

			// 4.1. Save transaction

			var trans = Db.OpenTransaction();
			try
			{
				// OrmLite's Save inserts the object or updates it by primary key.
				Db.Save(acCusDelM);
				foreach (var saveDet in acCusDelD)
				{
					Db.Save(saveDet);
				}

				foreach (var saveSerial in acCusDelDSerial)
				{
					Db.Save(saveSerial);
				}

				// Posting below runs only after this commit has succeeded. A posting failure
				// therefore leaves the saved document in place.
				trans.Commit();
			}
			catch (Exception ex)
			{
				// After the rollback, the exception is reported through the validator instead of
				// being rethrown as it is.
				trans.Rollback();
				// This rule adds its failure unconditionally, so the Validate call below is always
				// invalid and always throws. The message carries the database error text.
				validatorNormal.RuleFor(r => r).Custom((r, context) =>
				{
						var fieldKey = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
						var fieldMsg = String.Format("Document failed to save. Document Number: {0}{1}{1}{2}"
													, docHeader.AcCusDeliveryOrderMID, Environment.NewLine, ex.Message);
													context.AddFailure(new ValidationFailure(fieldKey, fieldMsg, docHeader.AcCusDeliveryOrderMID, "DocumentSaving"));
				});

				validationResultSimple = validatorNormal.Validate(request.CustomerDeliveryOrder);
				if (!validationResultSimple.IsValid)
				{
					throw validationResultSimple.ToException();
				}
			}

			// 5. Posting
			var strPostingSteps = "";
			try
			{
				// The five procedures run in this fixed order against the saved document number:
				// posting state reset, GST, matching, stock, then stock auto BOM.
				strPostingSteps = "Posting State";
				var cmdPostState = Db.CreateCommand();
				// The literal 'RESET' is passed as the procedure's second argument alongside the
				// document number.
				cmdPostState.CommandText = "EXEC dbo.pfPostCusDeliveryOrderPostingState @DocumentNumber, 'RESET'";
				cmdPostState.CommandType = CommandType.Text;
				cmdPostState.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusDeliveryOrderMID));
				cmdPostState.ExecNonQuery();

				strPostingSteps = "Posting GST";
				var cmdPostTAX = Db.CreateCommand();
				cmdPostTAX.CommandText = "EXEC dbo.pfPostCusDeliveryOrderGST @DocumentNumber";
				cmdPostTAX.CommandType = CommandType.Text;
				cmdPostTAX.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusDeliveryOrderMID));
				cmdPostTAX.ExecNonQuery();

				strPostingSteps = "Posting Matching";
				var cmdPostMatching = Db.CreateCommand();
				cmdPostMatching.CommandText = "EXEC dbo.pfPostCusDeliveryOrderMatching @DocumentNumber";
				cmdPostMatching.CommandType = CommandType.Text;
				cmdPostMatching.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusDeliveryOrderMID));
				cmdPostMatching.ExecNonQuery();

				strPostingSteps = "Posting Stock";
				var cmdPostStock = Db.CreateCommand();
				cmdPostStock.CommandText = "EXEC dbo.pfPostCusDeliveryOrderStock @DocumentNumber";
				cmdPostStock.CommandType = CommandType.Text;
				cmdPostStock.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusDeliveryOrderMID));
				cmdPostStock.ExecNonQuery();

				strPostingSteps = "Posting Stock AUTO BOM";
				var cmdPostStockAutoBOM = Db.CreateCommand();
				cmdPostStockAutoBOM.CommandText = "EXEC dbo.pfPostCusDeliveryOrderStockAutoBOM @DocumentNumber";
				cmdPostStockAutoBOM.CommandType = CommandType.Text;
				cmdPostStockAutoBOM.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusDeliveryOrderMID));
				cmdPostStockAutoBOM.ExecNonQuery();
			}
			catch (Exception ex)
			{
				// As with saving, the rule always fails. The request ends with the step name and
				// the database error, and no posting step after the failed one runs.
				validatorNormal.RuleFor(r => r).Custom((r, context) =>
							{
									var fieldKey = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
									var fieldMsg = String.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}"
																, strPostingSteps, docHeader.AcCusDeliveryOrderMID
																, Environment.NewLine, ex.Message);
																	context.AddFailure(new ValidationFailure(fieldKey, fieldMsg, docHeader.AcCusDeliveryOrderMID, "DocumentPosting"));
							});

				validationResultSimple = validatorNormal.Validate(request.CustomerDeliveryOrder);
				if (!validationResultSimple.IsValid)
				{
					throw validationResultSimple.ToException();
				}
			}

			var respondSimple = new SelreVik.ServiceModel.Types.CustomerDeliveryOrderSimple();

			// The response is read back from the database, not from the built objects. It
			// therefore reflects any changes the posting procedures made.
			respondSimple.DocumentHeader = Db.Single<SelreVik.ServiceModel.Types.CustomerDeliveryOrder.AcCusDeliveryOrderMSimple>(x =>
				x.AcCusDeliveryOrderMID == docHeader.AcCusDeliveryOrderMID);
			// Detail rows are ordered by ItemNo in memory after the Select.
			respondSimple.DocumentDetails = Db.Select<SelreVik.ServiceModel.Types.CustomerDeliveryOrder.AcCusDeliveryOrderDSimple>(o =>
				o.AcCusDeliveryOrderMID == docHeader.AcCusDeliveryOrderMID).OrderBy(p => p.ItemNo).ToList();
			foreach (var detail in respondSimple.DocumentDetails)
			{
				// Serials are selected for the whole document on every pass, then filtered in
				// memory to the current detail's ItemNo.
				detail.AcCusDeliveryOrderDSerial = Db.Select<
					SelreVik.ServiceModel.Types.CustomerDeliveryOrder.AcCusDeliveryOrderDSerialSimple>(o =>
						o.AcCusDeliveryOrderMID == detail.AcCusDeliveryOrderMID)
						.Where(p => p.ItemNo == detail.ItemNo).OrderBy(p => p.ItemNo).ToList();
			}

			// Returns the re-read header, details and their serials, wrapped in the create
			// response.
			return new SelreVik.ServiceModel.CreateCustomerDeliveryOrderSimpleResponse
			{
					CustomerDeliveryOrder = respondSimple
			};
		}
  }
}
