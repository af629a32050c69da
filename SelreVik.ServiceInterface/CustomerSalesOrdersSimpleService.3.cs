/*
 * Creates a customer sales order from a simplified request and returns the order as stored. The
 * request is validated first, then checked against the database for a duplicate order number, a
 * known location, a known customer and, per detail, a known stock and unit of measure. Each failed
 * check becomes a rule on one shared custom validator, so the next Validate call reports it and
 * throws before anything is written. The full header and detail rows are then filled from the
 * request plus company and customer defaults, saved and posted inside one transaction, and read
 * back for the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.OrmLite;

namespace SelreVik.ServiceInterface
{
	/// <summary>
	/// A ServiceStack service, so Db is the request's OrmLite connection that every lookup, save
	/// and the posting call in Post run on.
	/// </summary>
	public class CustomerSalesOrdersSimpleService : Service
	{
		private const int PageCount = 20;

		/// <summary>
		/// Handles the create request in a fixed order: format validation, existence checks,
		/// building the header, building and checking each detail, saving and posting in a
		/// transaction, then reading back. Any failure surfaces as a thrown validation exception,
		/// so the caller gets a validation-style error response rather than a partial order.
		/// </summary>
		public object Post(CreateCustomerSalesOrderSimple request)
		{
			// ConvertTo copies matching properties by name, giving simple header and detail
			// objects that the rest of the method reads instead of the request DTOs.
			AcCusSalesOrderMSimple docHeader = request.CustomerSalesOrder.DocumentHeader.ConvertTo<AcCusSalesOrderMSimple>();
			List<AcCusSalesOrderDSimple> docDetails = request.CustomerSalesOrder.DocumentDetails.ConvertTo<List<AcCusSalesOrderDSimple>>();

			AcCusSalesOrderM acCusSalesOrderM = new AcCusSalesOrderM();
			List<AcCusSalesOrderD> lstAcCusSalesOrderD = new List<AcCusSalesOrderD>();

			var val = new CustomerSalesOrderSimple_Add_Validator();
			ValidationResult result = new ValidationResult();

			// This validator checks the request's shape only; it runs before any database access,
			// so a malformed request costs no queries.
			result = val.Validate(request.CustomerSalesOrder);

			if (!result.IsValid)
			{
				//we have a problem, 
				//BUILD the error response and send the error back to the caller.
				throw result.ToException();
			}

			// Shared by every later check: rules are only added, never removed, and each Validate
			// call re-runs all rules added so far.
			CustomerSalesOrderSimpleValidator customValidator = new CustomerSalesOrderSimpleValidator();

			//Check if record exists or not
			var cmd = Db.CreateCommand();
			// ExecuteScalar returns null when no row matches, so a non-null result means the order
			// number is already taken.
			cmd.CommandText = "SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
			cmd.CommandType = CommandType.Text;
			var existAcCusSalesOrderMIDParam = Db.CreateParam("AcCusSalesOrderMID", docHeader.AcCusSalesOrderMID, typeof(string));
			cmd.Parameters.Add(existAcCusSalesOrderMIDParam);
			var recordExist = cmd.ExecuteScalar();
			if (recordExist != null)
			{
				// The custom rule only records a failure when Validate runs further down; the
				// lambda captures docHeader, so the message and attempted value carry the order
				// number.
				customValidator.RuleFor(r => r)
				.Custom((r, context) =>
				{
					string key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
					string errorMsg = string.Format("Record already exists. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
					ValidationFailure failure = new ValidationFailure(key, errorMsg, docHeader.AcCusSalesOrderMID, "RecordExists");
					context.AddFailure(failure);
				});
			}

			//Check Location Exist
			cmd = Db.CreateCommand();
			// Here the test is reversed: a null result means the location is unknown, and the
			// failure uses the "RecordNotExists" code.
			cmd.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
			cmd.CommandType = CommandType.Text;
			var existAcLocationIDParam = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
			cmd.Parameters.Add(existAcLocationIDParam);
			recordExist = cmd.ExecuteScalar();
			if (recordExist == null)
			{
				customValidator.RuleFor(r => r)
				.Custom((r, context) =>
				{
					string key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
					string errorMsg = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
					ValidationFailure failure = new ValidationFailure(key, errorMsg, docHeader.AcCusSalesOrderMID, "RecordNotExists");
					context.AddFailure(failure);
				});
			}

			//Check Customer Exist
			cmd = Db.CreateCommand();
			// Same pattern for the customer; passing this check is what lets the header read
			// lstAcCustomer[0] below without an empty list.
			cmd.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
			cmd.CommandType = CommandType.Text;
			var existAcCustomerIDParam = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, typeof(string));
			cmd.Parameters.Add(existAcCustomerIDParam);
			recordExist = cmd.ExecuteScalar();
			if (recordExist == null)
			{
				customValidator.RuleFor(r => r)
				.Custom((r, context) =>
				{
					string key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
					string errorMsg = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
					ValidationFailure failure = new ValidationFailure(key, errorMsg, docHeader.AcCusSalesOrderMID, "RecordNotExists");
					context.AddFailure(failure);
				});
			}



			//PERFORM ADDITIONAL VALIDATION HERE BEFORE WE RUN OUR VALIDATION
			result = customValidator.Validate(request.CustomerSalesOrder);

			if (!result.IsValid)
			{
				//we have a problem, 
				//BUILD the error response and send the error back to the caller.
				throw result.ToException();
			}

			// The company is not sent by the caller; it is derived from the location, and that
			// company ID also scopes the stock lookups in the detail loop.
			var acLocationIDParam = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: System.Data.DbType.String);
			var acCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { acLocationIDParam });
			// Written to CreateBy and EditBy on the header and on every detail row.
			var createByUpdateBy = "WEB API";

			var lstAcCompanySystemSetting = new List<AcCompanySystemSetting>();
			var acCompanyIDParam = Db.CreateParam("AcCompanyID", acCompanyID, dbType: System.Data.DbType.String);
			// Company default accounts, department and job; the header and details read the first
			// row returned.
			lstAcCompanySystemSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { acCompanyIDParam });

			var lstAcCustomer = new List<AcCustomer>();
			var acCustomerIDParam = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, dbType: System.Data.DbType.String);
			// Term, salesman and currency come from the customer record, not the request.
			lstAcCustomer = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new[] { acCustomerIDParam });
			

			//DocumentHeader
			acCusSalesOrderM.AcAccountDepartmentID = lstAcCompanySystemSetting[0].AcAccountDepartmentID;
			acCusSalesOrderM.AcAccountJobID = lstAcCompanySystemSetting[0].AcAccountJobID;
			acCusSalesOrderM.AcCompanyID = acCompanyID;
			acCusSalesOrderM.AccountNoDiscount = lstAcCompanySystemSetting[0].AccountNoSalesDiscount;
			acCusSalesOrderM.AccountNoTax = lstAcCompanySystemSetting[0].AccountNoSalesTax;
			acCusSalesOrderM.AccountNoTrade = lstAcCompanySystemSetting[0].AccountNoTradeDebtorControl;
			acCusSalesOrderM.AcCountryID = "";
			acCusSalesOrderM.AcCurrencyID = lstAcCustomer[0].AcCurrencyID;
			acCusSalesOrderM.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
			acCusSalesOrderM.AcCustomerID = docHeader.AcCustomerID;
			acCusSalesOrderM.AcLocationID = docHeader.AcLocationID;
			acCusSalesOrderM.AcSalesmanID = lstAcCustomer[0].AcSalesmanID;
			acCusSalesOrderM.AcTermID = lstAcCustomer[0].AcTermID;
			acCusSalesOrderM.CreateBy = createByUpdateBy;
			acCusSalesOrderM.CreateDate = DateTime.Now;
			// With a currency rate of 1 every local amount below equals its document amount, e.g.
			// DocumentLocalFinalAmount is simply DocumentFinalAmount.
			acCusSalesOrderM.CurrencyRate = 1;
			acCusSalesOrderM.DocumentCentBalance = docHeader.DocumentCentBalance;
			acCusSalesOrderM.DocumentDate = docHeader.DocumentDate;
			acCusSalesOrderM.DeliveryDate = docHeader.DeliveryDate;
			acCusSalesOrderM.DocumentDiscountAmount = 0;
			acCusSalesOrderM.DocumentDiscountType = "";
			acCusSalesOrderM.DocumentFinalAmount = docHeader.DocumentFinalAmount;
			// Totals are summed over the details, e.g. two rows with ItemTotalPrice 10 and 15.5
			// give a DocumentItemTotalPrice of 25.5; with no details each sum is 0.
			acCusSalesOrderM.DocumentItemDiscountTotal = (from item in docDetails select item.ItemDiscountAmount).Sum();
			// GST is disabled on this order, so the with-GST and without-GST totals are the same
			// figure.
			acCusSalesOrderM.DocumentItemDiscountAmountWithGST = acCusSalesOrderM.DocumentItemDiscountTotal;
			acCusSalesOrderM.DocumentItemDiscountAmountWithoutGST = acCusSalesOrderM.DocumentItemDiscountTotal;
			acCusSalesOrderM.DocumentItemGrossTotal = (from item in docDetails select item.ItemGrossTotal).Sum();
			acCusSalesOrderM.DocumentItemGrossTotalWithGST = acCusSalesOrderM.DocumentItemGrossTotal;
			acCusSalesOrderM.DocumentItemGrossTotalWithoutGST = acCusSalesOrderM.DocumentItemGrossTotal;
			acCusSalesOrderM.DocumentItemGSTAmount = 0;
			acCusSalesOrderM.DocumentItemLocalGSTAmount = 0;
			acCusSalesOrderM.DocumentItemTotalPrice = (from item in docDetails select item.ItemTotalPrice).Sum();
			acCusSalesOrderM.DocumentItemTotalPriceWithGST = acCusSalesOrderM.DocumentItemTotalPrice;
			acCusSalesOrderM.DocumentItemTotalPriceWithoutGST = acCusSalesOrderM.DocumentItemTotalPrice;
			acCusSalesOrderM.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
			acCusSalesOrderM.DocumentLocalDiscountAmount = 0;
			acCusSalesOrderM.DocumentLocalFinalAmount = docHeader.DocumentFinalAmount;
			acCusSalesOrderM.DocumentLocalItemDiscountTotalWithGST = acCusSalesOrderM.DocumentItemDiscountTotal;
			acCusSalesOrderM.DocumentLocalItemDiscountTotalWithoutGST = acCusSalesOrderM.DocumentItemDiscountTotal;
			acCusSalesOrderM.DocumentLocalItemGrossTotal = acCusSalesOrderM.DocumentItemGrossTotal;
			acCusSalesOrderM.DocumentLocalItemGrossTotalWithGST = acCusSalesOrderM.DocumentItemGrossTotal;
			acCusSalesOrderM.DocumentLocalItemGrossTotalWithoutGST = acCusSalesOrderM.DocumentItemGrossTotal;
			acCusSalesOrderM.DocumentLocalItemTotalPrice = acCusSalesOrderM.DocumentItemTotalPrice;
			acCusSalesOrderM.DocumentLocalNetAmount = docHeader.DocumentNetAmount;
			acCusSalesOrderM.DocumentNetAmount = docHeader.DocumentNetAmount;
			acCusSalesOrderM.DocumentNote = "";
			acCusSalesOrderM.DocumentRemark = docHeader.DocumentRemark;
			acCusSalesOrderM.DocumentYourReference = docHeader.DocumentYourReference;
			acCusSalesOrderM.EditBy = createByUpdateBy;
			acCusSalesOrderM.EditDate = DateTime.Now;
			acCusSalesOrderM.ExportDeclarationNumber = "";
			acCusSalesOrderM.ExtraRemark1 = docHeader.ExtraRemark1;
			acCusSalesOrderM.ExtraRemark2 = docHeader.ExtraRemark2;
			acCusSalesOrderM.ExtraRemark3 = docHeader.ExtraRemark3;
			acCusSalesOrderM.ExtraRemark4 = docHeader.ExtraRemark4;
			// Flags are stored as "Y"/"N" strings: the order is not cancelled, not a deposit, and
			// has GST, SLT and SVT off, with cent rounding on.
			acCusSalesOrderM.IsCancel = "N";
			acCusSalesOrderM.IsDepositTransaction = "N";
			acCusSalesOrderM.IsEnableGST = "N";
			acCusSalesOrderM.IsEnableSLT = "N";
			acCusSalesOrderM.IsEnableSVT = "N";
			acCusSalesOrderM.IsRoundCent = "Y";
			acCusSalesOrderM.RefDocumentNo = docHeader.RefDocumentNo;
			acCusSalesOrderM.ShipToAddress1 = docHeader.ShipToAddress1;
			acCusSalesOrderM.ShipToAddress2 = docHeader.ShipToAddress2;
			acCusSalesOrderM.ShipToAddress3 = docHeader.ShipToAddress3;
			acCusSalesOrderM.ShipToAddress4 = docHeader.ShipToAddress4;
			acCusSalesOrderM.ShipToAttention = docHeader.ShipToAttention;
			acCusSalesOrderM.ShipToContact1 = docHeader.ShipToContact1;
			acCusSalesOrderM.ShipToContact2 = docHeader.ShipToContact2;
			acCusSalesOrderM.ShipToFax = docHeader.ShipToFax;
			acCusSalesOrderM.ShipToPhone1 = docHeader.ShipToPhone1;
			acCusSalesOrderM.ShipToPhone2 = docHeader.ShipToPhone2;
			acCusSalesOrderM.ShipToRemark = docHeader.ShipToRemark;
			acCusSalesOrderM.ShipToShipVia = docHeader.ShipToShipVia;
			acCusSalesOrderM.SSTExemptionCertNumber = "";
			acCusSalesOrderM.Stamp = 0;

			//DocumentDetails
			foreach (var detRow in docDetails)
			{
				// Each detail looks up its stock and unit of measure under the derived company;
				// the first row found supplies the barcode and any stock-specific sales accounts.
				var lstAcvwAcStockCompany = new List<Acvw_AcStockCompany>();
				// A row with both IDs empty skips the lookup and gets a blank placeholder, so it
				// passes the check and its accounts fall back to the company defaults whenever the
				// placeholder's account fields are null or empty.
				if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
				{
					var acvwAcStockCompany = new Acvw_AcStockCompany();
					lstAcvwAcStockCompany.Add(acvwAcStockCompany);
				}
				else
				{
					var acStockIDParam = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: System.Data.DbType.String);
					var acStockUOMIDParam = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: System.Data.DbType.String);
					lstAcvwAcStockCompany = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { acCompanyIDParam, acStockIDParam, acStockUOMIDParam });
				}

				// An empty result adds a rule that always fails, so the Validate call just below
				// throws before lstAcvwAcStockCompany[0] is read; earlier rows stay unsaved
				// because nothing is written until the transaction.
				if (lstAcvwAcStockCompany.Count == 0)
				{
					customValidator.RuleFor(r => r)
					.Custom((r, context) =>
					{
						string key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
						string errorMsg = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
						ValidationFailure failure = new ValidationFailure(key, errorMsg, docHeader.AcCusSalesOrderMID, "RecordNotExists");
						context.AddFailure(failure);
					});
				}


				//PERFORM ADDITIONAL VALIDATION HERE BEFORE WE RUN OUR VALIDATION
				result = customValidator.Validate(request.CustomerSalesOrder);

				if (!result.IsValid)
				{
					//we have a problem, 
					//BUILD the error response and send the error back to the caller.
					throw result.ToException();

				}


				var acCusSalesOrderD = new AcCusSalesOrderD();

				// Each detail gets a new GUID as its own ID and is linked to the header through
				// the order number.
				acCusSalesOrderD.AcCusSalesOrderDID = Guid.NewGuid().ToString();
				acCusSalesOrderD.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
				acCusSalesOrderD.ItemNo = detRow.ItemNo;
				// The display sequence reuses the caller's item number, which also orders the
				// details in the response.
				acCusSalesOrderD.ItemDisplaySeq = detRow.ItemNo;
				acCusSalesOrderD.AcCompanyID = acCompanyID;
				acCusSalesOrderD.AcStockID = detRow.AcStockID;
				acCusSalesOrderD.AcStockUOMID = detRow.AcStockUOMID;
				acCusSalesOrderD.ItemUnitPrice = detRow.ItemUnitPrice;
				acCusSalesOrderD.ItemQuantity = detRow.ItemQuantity;
				acCusSalesOrderD.ItemGrossTotal = detRow.ItemGrossTotal;
				// The detail's discount type field is filled from the discount amount's string
				// form.
				acCusSalesOrderD.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
				acCusSalesOrderD.ItemDiscountAmount = detRow.ItemDiscountAmount;
				acCusSalesOrderD.ItemTotalPrice = detRow.ItemTotalPrice;
				// As on the header, a rate of 1 makes every local amount equal to the request
				// amount, and with GST at 0 the with-GST and without-GST values all match the
				// request figures.
				acCusSalesOrderD.ItemCurrencyRate = 1;
				acCusSalesOrderD.ItemLocalGrossTotal = detRow.ItemGrossTotal;
				acCusSalesOrderD.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
				acCusSalesOrderD.ItemLocalTotalPrice = detRow.ItemTotalPrice;
				acCusSalesOrderD.ItemRemark1 = detRow.ItemRemark1;
				acCusSalesOrderD.ItemRemark2 = "";
				acCusSalesOrderD.MatchIsActive = "N";
				acCusSalesOrderD.MatchType = "";
				acCusSalesOrderD.MatchDocumentNo = "";
				acCusSalesOrderD.MatchItemNo = 0;
				acCusSalesOrderD.CreateBy = createByUpdateBy;
				acCusSalesOrderD.CreateDate = DateTime.Now;
				acCusSalesOrderD.EditBy = createByUpdateBy;
				acCusSalesOrderD.EditDate = DateTime.Now;
				acCusSalesOrderD.Stamp = 0;
				acCusSalesOrderD.AcTaxID = "";
				acCusSalesOrderD.ItemIsGSTInclusive = "Y";
				acCusSalesOrderD.ItemIsCapitalGoods = "N";
				acCusSalesOrderD.ItemGSTPercent = 0;
				acCusSalesOrderD.ItemUnitPriceInput = detRow.ItemUnitPrice;
				acCusSalesOrderD.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
				acCusSalesOrderD.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
				acCusSalesOrderD.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
				acCusSalesOrderD.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
				acCusSalesOrderD.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
				acCusSalesOrderD.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
				acCusSalesOrderD.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
				acCusSalesOrderD.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
				acCusSalesOrderD.ItemGSTAmount = 0;
				acCusSalesOrderD.ItemLocalGSTAmount = 0;
				acCusSalesOrderD.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
				acCusSalesOrderD.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
				acCusSalesOrderD.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
				acCusSalesOrderD.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
				acCusSalesOrderD.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
				acCusSalesOrderD.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;
				// A negative quantity marks a return line and uses the sales return account, e.g.
				// quantity -2 takes the stock's AccountNoSalesReturn, or the company's when the
				// stock has none; zero or positive quantities use the sales account the same way.
				if (detRow.ItemQuantity < 0)
				{
					if (!string.IsNullOrEmpty(lstAcvwAcStockCompany[0].AccountNoSalesReturn))
					{
						acCusSalesOrderD.AccountNoItem = lstAcvwAcStockCompany[0].AccountNoSalesReturn;
					}
					else
					{
						acCusSalesOrderD.AccountNoItem = lstAcCompanySystemSetting[0].AccountNoSalesReturn;
					}
				}
				else
				{
					if (!string.IsNullOrEmpty(lstAcvwAcStockCompany[0].AccountNoSales))
					{
						acCusSalesOrderD.AccountNoItem = lstAcvwAcStockCompany[0].AccountNoSales;
					}
					else
					{
						acCusSalesOrderD.AccountNoItem = lstAcCompanySystemSetting[0].AccountNoSales;
					}
				}
				// The GST account, department and job always come from the company setting,
				// whatever the stock row holds.
				acCusSalesOrderD.AccountNoGST = lstAcCompanySystemSetting[0].AccountNoGSTOutputControl;
				acCusSalesOrderD.AcAccountDepartmentID = lstAcCompanySystemSetting[0].AcAccountDepartmentID;
				acCusSalesOrderD.AcAccountJobID = lstAcCompanySystemSetting[0].AcAccountJobID;
				acCusSalesOrderD.AcDocumentChannelID = "";
				acCusSalesOrderD.AcDocumentChannelStoreID = "";
				acCusSalesOrderD.AcDocumentChannelOrderID = "";
				acCusSalesOrderD.AcDocumentChannelOrderItemID = "";
				acCusSalesOrderD.AcTariffID = "";
				// The barcode comes from the stock lookup; for a placeholder row it is whatever
				// the blank object holds.
				acCusSalesOrderD.StockBarcode = lstAcvwAcStockCompany[0].StockBarcode;
				acCusSalesOrderD.ItemRemark3 = "";

				lstAcCusSalesOrderD.Add(acCusSalesOrderD);
			}

			// Everything above only reads; all writes and the posting happen inside this
			// transaction, so a failure at any step leaves no header or detail rows behind.
			var trans = Db.OpenTransaction();
			try
			{
				// The header is saved before its details, and all of them are saved before
				// posting, because the procedure works from the stored rows for this order number.
				Db.Save(acCusSalesOrderM);

				foreach (var Row in lstAcCusSalesOrderD)
				{
					Db.Save(Row);
				}

				// Posting runs through the stored procedure, keyed by the order number, inside the
				// same transaction, which is committed only once posting succeeds.
				var command = Db.CreateCommand();
				command.CommandText = "pfPostCusSalesOrder";
				command.CommandType = CommandType.StoredProcedure;

				// Only the order number is passed; the procedure finds the header and details by
				// it.
				var documentNumberParam = Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID);
				command.Parameters.Add(documentNumberParam);

				command.ExecNonQuery();

				trans.Commit();
			}
			catch (Exception ex)
			{
				//something has gone wrong.
				//Return an error response back to the caller.
				trans.Rollback();

				//When you get validation errors back from a create fails attempt you do get a HTTP 400 error back

				//EXCEPTIONS TO MATCH VALIDATION ERROR RESPONSE
				customValidator.RuleFor(r => r)
			   .Custom((r, context) =>
			   {
				   // The posting error is turned into a validation failure so the caller gets the
				   // same error shape as the checks above, keyed "DocumentPosting".
				   string key = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
				   // The message places two line breaks between the order number and the exception
				   // text, e.g. order A1 failing with "timeout" reads "Document failed to post.
				   // Document Number: A1", a blank line, then "timeout".
				   string errorMsg = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
				   ValidationFailure failure = new ValidationFailure(key, errorMsg, docHeader.AcCusSalesOrderMID, "DocumentPosting");
				   context.AddFailure(failure);
			   });

				// This rule always adds a failure, so this Validate call throws here after the
				// rollback and the read-back below is not reached.
				result = customValidator.Validate(request.CustomerSalesOrder);

				if (!result.IsValid)
				{
					//we have a problem, 
					//BUILD the error response and send the error back to the caller.
					throw result.ToException();
				}
			}

			var customerSalesOrderSimple = new CustomerSalesOrderSimple();
			// The response is read back from the database rather than echoed from the request, so
			// it shows the values as saved and posted.
			customerSalesOrderSimple.DocumentHeader = Db.Single<AcCusSalesOrderMSimple>(x => x.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID);
			// Select with no predicate returns the table's rows; the filter by order number and
			// the ItemNo ordering are then applied in memory by LINQ.
			customerSalesOrderSimple.DocumentDetails = Db.Select<AcCusSalesOrderDSimple>().Where(o => o.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID).OrderBy(p => p.ItemNo).ToList();

			// Only reached after a successful commit; the response wraps the read-back header and
			// its ordered details.
			return new CreateCustomerSalesOrderSimpleResponse()
			{
				CustomerSalesOrder = customerSalesOrderSimple
			};
		}


	}
}
