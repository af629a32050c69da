/*
 * Exposes two authenticated ServiceStack services over OrmLite: one creates a stock issue document
 * from a simple header-and-details request, and the other returns stock issue types one page at a
 * time. The create path first checks the request's shape. It then checks the database for a
 * duplicate document, the location, the issue type and each stock/UOM pair, adding each failure as
 * a custom rule on one validator so they are all reported together before anything is written.
 * Rows that pass get their cost and selling price looked up for the location's company. They are
 * saved in one transaction, posted by a stored procedure, and then read back for the response. The
 * type service either filters by ID or lists all types sorted by description, then slices the list
 * in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SmartAccLibrary.MessageFilter;
using SmartAccLibrary.StockFunction;
using System.Data;
using ServiceStack.OrmLite;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.FluentValidation.Validators;

namespace SelreVik.ServiceInterface
{
	#region service - stock issue

	[Authenticate]
	public class StockIssuesSimpleService : Service
	{
		private const int PageCount = 20;

		[RequiredPermission("StockIssue-Transaction.ADD")]
		public object Post(CreateStockIssueSimple request)
		{			
			var docHeader = request.StockIssue.DocumentHeader.ConvertTo<AcStockIssueMSimple>();
			var docDetails = request.StockIssue.DocumentDetails.ConvertTo<List<AcStockIssueDSimple>>();
			var DocInsertToSave = new AcStockIssueM();
			var DetInsertToSave = new List<AcStockIssueD>();
			// Collects deferred failures: each check below attaches a custom rule only when that
			// check fails, and every such rule adds its failure unconditionally, so nothing is
			// reported until Validate runs after the detail loop.
			var stockIssueSimpleValidator = new StockIssueSimpleValidator();

			#region Pre-Validate
			var validator = new StockIssueSimple_Add_Validator();
			var validationResults = new ValidationResult();
			// Shape validation runs first and throws at once, so the database lookups below only
			// ever see requests that passed it.
			validationResults = validator.Validate(request.StockIssue);
			if (!validationResults.IsValid)
            {
				throw validationResults.ToException(); // This exception will be caught by ValidationFeature.
			}
			#endregion

			#region Check Document Existence

			var IsExists_Doc = Db.CreateCommand();
			IsExists_Doc.CommandText = "SELECT 1 As Record FROM AcStockIssueM WHERE AcStockIssueMID = @AcStockIssueMID";
			IsExists_Doc.CommandType = CommandType.Text;
			var param = Db.CreateParam("AcStockIssueMID", docHeader.AcStockIssueMID);
			IsExists_Doc.Parameters.Add(param);

			// ExecuteScalar returns null when the query yields no row, so a non-null result means
			// this document number is already taken.
			if (IsExists_Doc.ExecuteScalar() != null)
            {
				stockIssueSimpleValidator.RuleFor(r => r)
										.Custom((r, context) =>
										{
											// All existence failures share the "IsExists" property
											// name; the error code ("RecordExists" or
											// "RecordNotExists") and the message tell them apart.
											string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
											string message = $"Record already exists. Stock Issues Number: {docHeader.AcStockIssueMID}";
											var fail = new ValidationFailure(propertyName, message, docHeader.AcStockIssueMID, "RecordExists");
											context.AddFailure(fail);
										});
			}
			#endregion
			#region Check Location Existence

			var IsExists_Location = Db.CreateCommand();
			IsExists_Location.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
			IsExists_Location.CommandType = CommandType.Text;
			var param_Location = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
			IsExists_Location.Parameters.Add(param_Location);

			if (IsExists_Location.ExecuteScalar() == null)
			{
				stockIssueSimpleValidator.RuleFor(r => r)
										.Custom((r, context) =>
										{
											string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
											string message = $"Location not exists. Location ID: {docHeader.AcLocationID}";
											var fail = new ValidationFailure(propertyName, message, docHeader.AcStockIssueMID, "RecordNotExists");
											context.AddFailure(fail);
										});
			}
			#endregion

			#region Check Stock Issue Type Existence
			var prm_AcStockIssueTypeID = Db.CreateParam("AcStockIssueTypeID", docHeader.AcStockIssueTypeID, System.Data.DbType.String);

			// Validation for AcStockIssueTypeID
			if (Db.SqlList<AcStockIssueType>("SELECT AcStockIssueTypeID,AcStockIssueTypeDesc FROM AcStockIssueType WHERE AcStockIssueTypeID = @AcStockIssueTypeID", new[] { prm_AcStockIssueTypeID} ).Count == 0)
			{
				stockIssueSimpleValidator.RuleFor(r => r)
										.Custom((r, context) =>
										{
											string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
											string message = $"Stock Issue Type not exists. Stock Issue Type ID: {docHeader.AcStockIssueTypeID}";
											var fail = new ValidationFailure(propertyName, message, docHeader.AcStockIssueMID, "RecordNotExists");
											context.AddFailure(fail);
										});
			}
			#endregion

			var prm_AcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, System.Data.DbType.String);
			// The company comes from the location, not from the request. If the location is
			// missing, the lookups below still run with whatever this returns, and every failure
			// surfaces together at the check after the loop.
			var AcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { prm_AcLocationID });

			// Prepare Doc Header
			var prm_AcCompanyID = Db.CreateParam("AcCompanyID", AcCompanyID, System.Data.DbType.String);
			// This fixed audit name is stamped on both header and detail rows as creator and
			// editor.
			var CreateEditBy = "WEB API";
			DocInsertToSave.AcStockIssueMID = docHeader.AcStockIssueMID;
			DocInsertToSave.AcLocationID = docHeader.AcLocationID;
			// Only the date part is stored; the time of day from the request is dropped.
			DocInsertToSave.DocumentDate = docHeader.DocumentDate.Date;
			DocInsertToSave.AcStockIssueTypeID = docHeader.AcStockIssueTypeID;
			DocInsertToSave.RefDocumentNo = docHeader.RefDocumentNo;
			DocInsertToSave.DocumentRemark = docHeader.DocumentRemark;
			DocInsertToSave.ExtraRemark1 = docHeader.ExtraRemark1;
			DocInsertToSave.ExtraRemark2 = docHeader.ExtraRemark2;
			DocInsertToSave.ExtraRemark3 = docHeader.ExtraRemark3;
			DocInsertToSave.ExtraRemark4 = docHeader.ExtraRemark4;
			DocInsertToSave.DocumentNote = "";
			DocInsertToSave.IsCancel = "N";
			DocInsertToSave.CreateBy = CreateEditBy;
			DocInsertToSave.CreateDate = DateTime.Now;
			DocInsertToSave.EditBy = CreateEditBy;
			DocInsertToSave.EditDate = DateTime.Now;
			DocInsertToSave.Stamp = 0;

			// Prepare Doc Detail
			foreach (var detRow in docDetails)
			{
				// Each detail row needs at least one matching stock/company row to supply its cost
				// and barcode.
				List<Acvw_AcStockCompany> validatedAcStockCompany = null;

				var prm_AcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, System.Data.DbType.String);
				var prm_AcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, System.Data.DbType.String);

				// Do not check for service charge
				if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
				{
					var acvwserviceRecord = new Acvw_AcStockCompany();
					validatedAcStockCompany = new List<Acvw_AcStockCompany>();
					validatedAcStockCompany.Add(acvwserviceRecord);
				}
				else
				{
					// The lookup is scoped to the location's company, so a stock/UOM pair that
					// exists only under another company fails here.
					validatedAcStockCompany = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, StockCost FROM AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { prm_AcCompanyID, prm_AcStockID, prm_AcStockUOMID });
				}

				// Validate whether the stock and UOM combination exists
				if (validatedAcStockCompany.Count == 0)
				{
					// The lambda captures this iteration's detRow, so each failure message names
					// its own row even though the rules run later.
					stockIssueSimpleValidator.RuleFor(r => r)
										.Custom((r, context) =>
										{
											string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
											string message = $"Stock not exists. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}";
											var fail = new ValidationFailure(propertyName, message, docHeader.AcStockIssueMID, "RecordNotExists");
											context.AddFailure(fail);
										});
					// A failed row is skipped rather than built. Since any failure throws before
					// saving, a partial detail list is never written.
					continue;
				}

				var docDetInsertToSave = new AcStockIssueD();
				// Each detail row gets a fresh GUID as its key; ItemNo is used as both item number
				// and display sequence.
				docDetInsertToSave.AcStockIssueDID = Guid.NewGuid().ToString();
				docDetInsertToSave.AcStockIssueMID = docHeader.AcStockIssueMID;
				docDetInsertToSave.ItemNo = detRow.ItemNo;
				docDetInsertToSave.ItemDisplaySeq = detRow.ItemNo;
				docDetInsertToSave.AcCompanyID = AcCompanyID;
				docDetInsertToSave.AcStockID = detRow.AcStockID;
				docDetInsertToSave.AcStockUOMID = detRow.AcStockUOMID;
				docDetInsertToSave.ItemUnitCost = validatedAcStockCompany[0].StockCost;
				List<StockWithItemUnitPrice> validatedStockSellingPrice = null;
				docDetInsertToSave.ItemUnitPrice = 0m;
				docDetInsertToSave.ItemQuantity = detRow.ItemQuantity;
				docDetInsertToSave.ItemTotalCost = 0m;
				docDetInsertToSave.ItemTotalPrice = 0m;
				// The selling price comes from a stored procedure keyed by company, stock, UOM and
				// location. When it returns no rows, the unit price stays at the 0 set above.
				validatedStockSellingPrice = Db.SqlList<StockWithItemUnitPrice>("EXEC dbo.pfGetStockSellingPrice @AcCompanyID, @AcStockID, @AcStockUOMID, @AcLocationID", new[] { prm_AcCompanyID, prm_AcStockID, prm_AcStockUOMID, prm_AcLocationID }).ToList();

				// Handle ItemUnitPrice
				if (validatedStockSellingPrice.Count > 0)
				{
					docDetInsertToSave.ItemUnitPrice = validatedStockSellingPrice[0].ItemUnitPrice;
				}

				// Totals are unit value times quantity; for example, price 12.50 and cost 8 with
				// quantity 4 give a total price of 50.00 and a total cost of 32.
				docDetInsertToSave.ItemTotalPrice = docDetInsertToSave.ItemUnitPrice * docDetInsertToSave.ItemQuantity;
				docDetInsertToSave.ItemTotalCost = docDetInsertToSave.ItemUnitCost * docDetInsertToSave.ItemQuantity;
				docDetInsertToSave.ItemRemark1 = detRow.ItemRemark1;
				docDetInsertToSave.ItemRemark2 = "";
				docDetInsertToSave.CreateBy = CreateEditBy;
				docDetInsertToSave.CreateDate = DateTime.Now;
				docDetInsertToSave.EditBy = CreateEditBy;
				docDetInsertToSave.EditDate = DateTime.Now;
				docDetInsertToSave.Stamp = 0;
				docDetInsertToSave.StockBarcode = validatedAcStockCompany[0].StockBarcode;
				docDetInsertToSave.ItemRemark3 = "";
				DetInsertToSave.Add(docDetInsertToSave);
			}

			// Runs every rule gathered above. Since each rule was added only after its check
			// failed, any rule at all makes the result invalid.
			validationResults = stockIssueSimpleValidator.Validate(request.StockIssue);
			if (!validationResults.IsValid)
			{
				throw validationResults.ToException(); // This exception will be caught by ValidationFeature.
			}

			// Allows up to 600 seconds per command for the save and posting that follow.
			Db.SetCommandTimeout(600);
			// Header and details are committed together or rolled back together.
			using (var trans = Db.OpenTransaction())
			{
				try
				{
					// Save Doc Header and Details
					Db.Save(DocInsertToSave);
					foreach (var docDetInsertToSave in DetInsertToSave)
					{
						Db.Save(docDetInsertToSave);
					}

					trans.Commit();
				}
				catch (System.Exception ex)
				{
					trans.Rollback();

					// A save error is turned into a validation failure carrying the database
					// message. Validating again then throws it in the same shape as the earlier
					// failures.
					stockIssueSimpleValidator.RuleFor(r => r)
										.Custom((r, context) =>
										{
											string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
											string message = $"Document failed to save. Document Number: {docHeader.AcStockIssueMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
											var fail = new ValidationFailure(propertyName, message, docHeader.AcStockIssueMID, "DocumentSaving");
											context.AddFailure(fail);
										});

					// This method, as per docs, can be used to throw an Exception and/or Execute/Run ValidatorResult.
					validationResults = stockIssueSimpleValidator.Validate(request.StockIssue);
					if (!validationResults.IsValid)
					{
						throw validationResults.ToException(); // This exception will be caught by ValidationFeature.
					}
				}
			}

			// Posting Document
			var strPostingSteps = "";
			// Posting runs after the commit and outside the transaction, so if posting throws, the
			// saved document stays in the database and the error is reported.
			try
            {
				// The step label is put into the failure message to show where posting stopped.
				strPostingSteps = "Posting Document";
				var cmdPost = Db.CreateCommand();
				cmdPost.CommandText = "EXEC dbo.pfPostStockIssue @DocumentNumber";
				cmdPost.CommandType = CommandType.Text;
				cmdPost.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcStockIssueMID));
				cmdPost.ExecNonQuery();
			}
			catch (System.Exception exPost)
			{

				stockIssueSimpleValidator.RuleFor(r => r)
										.Custom((r, context) =>
										{
											string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
											string message = $"Document failed to post at [{strPostingSteps}]. Document Number: {docHeader.AcStockIssueMID}{Environment.NewLine}{Environment.NewLine}{exPost.Message}";
											var fail = new ValidationFailure(propertyName, message, docHeader.AcStockIssueMID, "DocumentPosting");
											context.AddFailure(fail);
										});

				// This method, as per docs, can be used to throw an Exception and/or Execute/Run ValidatorResult.
				validationResults = stockIssueSimpleValidator.Validate(request.StockIssue);
				if (!validationResults.IsValid)
				{
					throw validationResults.ToException(); // This exception will be caught by ValidationFeature.
				}
			}

			var response_StockIssue = new StockIssueSimple();
			// The document is read back after posting, so the response shows the stored values
			// rather than the request's.
			response_StockIssue.DocumentHeader = Db.Single<AcStockIssueMSimple>(x => x.AcStockIssueMID == docHeader.AcStockIssueMID);
			// Select with no filter loads the detail table; LINQ then keeps this document's rows
			// and orders them by ItemNo in memory.
			response_StockIssue.DocumentDetails = Db.Select<AcStockIssueDSimple>().Where(o => o.AcStockIssueMID == docHeader.AcStockIssueMID).OrderBy(p => p.ItemNo).ToList();
			return new CreateStockIssueSimpleResponse
			{
				StockIssue = response_StockIssue,
				ResponseStatus = new ResponseStatus
				{
					Message = "Stock Issue created successfully"
				}
			};
		}
	}
	#endregion
	
	#region service - stock issue type

	[Authenticate]
	public class StockIssueTypesService : Service
	{
		/// <summary>
		/// Defaults to 20 and is replaced per request by RecordsPerPage when one is given.
		/// </summary>
		private int RecordPerPage = 20;

		[RequiredPermission("StockIssueType-Setup.GET")]
		public StockIssueTypesResponse Get(StockIssueTypes request)
		{
			RecordPerPage = request.RecordsPerPage ?? RecordPerPage;
			int debug_totalrecords = 0;
			int debug_totalrecordinpage = 0;

			var orders = new List<AcStockIssueType>();
			var recordCountToCheck = new List<AcStockIssueType>();

			if (request.AcStockIssueTypeID != null)
			{
				// An ID search returns at most the matching rows, unsorted; with no ID, every type
				// is returned in description order.
				recordCountToCheck = Db.Select<AcStockIssueType>().Where(o =>
					o.AcStockIssueTypeID == request.AcStockIssueTypeID
				).ToList();
			}
			else
			{
				// Search for all stock issue types
				recordCountToCheck = Db.Select<AcStockIssueType>().OrderBy(p => p.AcStockIssueTypeDesc).ToList();
			}

			if (recordCountToCheck.Count > 0)
			{
				// Getting list of stock issue types based on criteria and pagination Take
				orders.AddRange(recordCountToCheck.Skip((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage).Take(RecordPerPage).ToList());

				// TotalRecords counts every match before paging, and TotalRecordsInPage counts the
				// rows returned.
				debug_totalrecords = recordCountToCheck.Count;
				debug_totalrecordinpage = orders.Count;
			}

			if (orders.Count == 0)
			{
				// An empty page or no matches at all gives a response with no list and no counts
				// set.
				return new StockIssueTypesResponse();
			}

			return new StockIssueTypesResponse
			{
				StockIssueTypes = orders,
				TotalRecords = debug_totalrecords,
				TotalRecordsInPage = debug_totalrecordinpage
			};
		}
	}
	#endregion
}
