/*
 * Creates a stock receive document through a single authenticated endpoint. It validates the
 * request, checks the document, location, receive type and each stock/UOM pair against the
 * database, and looks up cost, barcode and selling price for each row. It then saves the header
 * and rows in one transaction and runs a posting procedure. Finally it reads the stored document
 * back for the response. Problems found along the way are added as rules to one shared validator,
 * and its Validate call throws a validation exception when any of them fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using ServiceStack;
using ServiceStack.Auth;
using ServiceStack.Configuration;
using ServiceStack.OrmLite;
using ServiceStack.Text;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
	/// <summary>
	/// Every action of this service requires an authenticated session.
	/// </summary>
	[Authenticate]
	public class StockReceivesSimpleService : Service
	{
		private const Int32 PageCount = 20;
		
		/// <summary>
		/// Callers also need the add permission for stock receive transactions. The request's
		/// header and details are mapped onto simple DTOs, and from these the database entities are
		/// built by hand.
		/// </summary>
		[RequiredPermission("StockReceive-Transaction.ADD")]
		public object Post(CreateStockReceiveSimple request)
		{
			var docHeader = request.StockReceive.DocumentHeader.ConvertTo<AcStockReceiveMSimple>();
			var docRows = request.StockReceive.DocumentDetails.ConvertTo<List<AcStockReceiveDSimple>>();
			
			var docDB_H = new AcStockReceiveM();
			var docDB_DList = new List<AcStockReceiveD>();
			
            // Validate    
            var validator = new StockReceiveSimple_Add_Validator();
            var vResult = new ValidationResult();
			
			// The shape checks run first, so a malformed request is rejected before any database
			// query.
			vResult = validator.Validate(request.StockReceive);
            if (!vResult.IsValid)
            {
                throw vResult.ToException();
            }
            
            // This validator starts with no rules. Each database check below adds a custom rule
            // only when it finds a problem, and each rule captures the values it reports. Every
            // call to Validate re-runs all rules added so far.
            var validator2 = new StockReceiveSimpleValidator();		

            var cmdCheck = Db.CreateCommand();
            cmdCheck.CommandText = "SELECT 1 As Record FROM AcStockReceiveM WHERE AcStockReceiveMID = @AcStockReceiveMID";
            cmdCheck.CommandType = CommandType.Text;

            IDbDataParameter paramsCheck = Db.CreateParam("AcStockReceiveMID", docHeader.AcStockReceiveMID, typeof(string));
            cmdCheck.Parameters.Add(paramsCheck);

            // ExecuteScalar returns null when the query yields no row. A non-null result here
            // means the document number is already taken.
            if (cmdCheck.ExecuteScalar() != null)
            {
                validator2.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var description = string.Format("Record already exists. Stock Receives Number: {0}", docHeader.AcStockReceiveMID);
                    var validationFailure = new ValidationFailure(propertyName, description, docHeader.AcStockReceiveMID, "RecordExists");
                    context.AddFailure(validationFailure);
                });
            }

            var cmdCheck2 = Db.CreateCommand();
            cmdCheck2.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmdCheck2.CommandType = CommandType.Text;

            IDbDataParameter paramsCheck2 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            cmdCheck2.Parameters.Add(paramsCheck2);

            // Unlike the check above, here a null result is the failure: the location ID is
            // unknown. The failure is only recorded, so the code goes on until the next Validate
            // call throws.
            if (cmdCheck2.ExecuteScalar() == null)
            {
                validator2.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var description = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var validationFailure = new ValidationFailure(propertyName, description, docHeader.AcStockReceiveMID, "RecordNotExists");
                    context.AddFailure(validationFailure);
                });
            }
            
            var cmdCheck3 = Db.CreateCommand();
            cmdCheck3.CommandText = "SELECT 1 As Record FROM AcStockReceiveType WHERE AcStockReceiveTypeID = @AcStockReceiveTypeID";
            cmdCheck3.CommandType = CommandType.Text;

            IDbDataParameter paramsCheck3 = Db.CreateParam("AcStockReceiveTypeID", docHeader.AcStockReceiveTypeID, typeof(string));
            cmdCheck3.Parameters.Add(paramsCheck3);

            if (cmdCheck3.ExecuteScalar() == null)
            {
                validator2.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var description = string.Format("Stock Receive Type not exists. Stock Receive Type ID: {0}", docHeader.AcStockReceiveTypeID);
                    var validationFailure = new ValidationFailure(propertyName, description, docHeader.AcStockReceiveMID, "RecordNotExists");
                    context.AddFailure(validationFailure);
                });
            }

			// The company is derived from the location. This parameter, still named AcLocationID,
			// is also reused later as the location argument of the selling price procedure.
			IDbDataParameter paramsCompany = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);
            var dbAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { paramsCompany });

            IDbDataParameter paramsCompany2 = Db.CreateParam("AcCompanyID", dbAcCompanyID, dbType: DbType.String);
			// All create and edit audit fields on the header and rows are stamped with this fixed
			// user name instead of the session user.
			var dbUserID = "WEB API";

			docDB_H.AcStockReceiveMID = docHeader.AcStockReceiveMID;
			docDB_H.AcLocationID = docHeader.AcLocationID;
			// Only the date part is kept, so a time of day sent with the document date is dropped.
			docDB_H.DocumentDate = docHeader.DocumentDate.Date;
			docDB_H.AcStockReceiveTypeID = docHeader.AcStockReceiveTypeID;
			docDB_H.RefDocumentNo = docHeader.RefDocumentNo;
			docDB_H.DocumentRemark = docHeader.DocumentRemark;	
			docDB_H.ExtraRemark1 = docHeader.ExtraRemark1;
			docDB_H.ExtraRemark2 = docHeader.ExtraRemark2;
			docDB_H.ExtraRemark3 = docHeader.ExtraRemark3;
			docDB_H.ExtraRemark4 = docHeader.ExtraRemark4;
			docDB_H.DocumentNote = "";
			docDB_H.IsCancel = "N";
			docDB_H.CreateBy = dbUserID;
			docDB_H.CreateDate = DateTime.Now;
			docDB_H.EditBy = dbUserID;
			docDB_H.EditDate = DateTime.Now;
			// New records start with a stamp of zero and a cancel flag of "N".
			docDB_H.Stamp = 0;

			foreach (var detRow in docRows)
			{
				List<Acvw_AcStockCompany> itemRows;
				
				IDbDataParameter paramStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                IDbDataParameter paramStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);
                
				// When both stock ID and UOM ID are empty strings, no lookup is made. A single
				// default-constructed row stands in, so the row passes the existence check and
				// takes its cost and barcode from that object's defaults.
				if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
				{
				    var itemData = new Acvw_AcStockCompany();
				    itemRows = new List<Acvw_AcStockCompany>();
				    itemRows.Add(itemData);   
				}
				else
				{
                    // The stock must exist for the location's company with this exact stock and
                    // UOM pair.
                    itemRows = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, StockCost FROM AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { paramsCompany2, paramStockID, paramStockUOMID });
				}

                if (itemRows.Count == 0)
                {
                    validator2.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var description = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var validationFailure = new ValidationFailure(propertyName, description, docHeader.AcStockReceiveMID, "RecordNotExists");
                        context.AddFailure(validationFailure);
                    });
                }

                // Validate
                vResult = validator2.Validate(request.StockReceive);
                if (!vResult.IsValid)
                {
                    throw vResult.ToException();
                }

				var docRowDB = new AcStockReceiveD();

				// Each detail row gets a fresh GUID key. Its display sequence is copied from the
				// caller's item number.
				docRowDB.AcStockReceiveDID = Guid.NewGuid().ToString();
				docRowDB.AcStockReceiveMID = docHeader.AcStockReceiveMID;
				docRowDB.ItemNo = detRow.ItemNo;
				docRowDB.ItemDisplaySeq = detRow.ItemNo;
				docRowDB.AcCompanyID = dbAcCompanyID;
				docRowDB.AcStockID = detRow.AcStockID;
				docRowDB.AcStockUOMID = detRow.AcStockUOMID;
				// If several company stock rows match, the first one supplies the cost and
				// barcode.
				docRowDB.ItemUnitCost = itemRows[0].StockCost;

				List<StockWithItemUnitPrice> stockRows = null;
                // Price and totals default to zero. If the price procedure returns no row, the
                // unit price stays 0.00 and so does the total price.
                docRowDB.ItemUnitPrice = 0.00M;
				docRowDB.ItemQuantity = detRow.ItemQuantity;
				docRowDB.ItemTotalCost = 0.00M;
				docRowDB.ItemTotalPrice = 0.00M;

                stockRows = Db.SqlList<StockWithItemUnitPrice>("EXEC dbo.pfGetStockSellingPrice @AcCompanyID, @AcStockID, @AcStockUOMID, @AcLocationID", new[] { paramsCompany2, paramStockID, paramStockUOMID, paramsCompany }).ToList();

                if (stockRows.Count > 0)
                {
                    docRowDB.ItemUnitPrice = stockRows[0].ItemUnitPrice;
                }

				// Line totals are unit value times quantity. For example, a unit cost of 2.50 and
				// a quantity of 4 give an item total cost of 10.00.
				docRowDB.ItemTotalPrice = docRowDB.ItemUnitPrice * docRowDB.ItemQuantity;
				docRowDB.ItemTotalCost = docRowDB.ItemUnitCost * docRowDB.ItemQuantity;
				docRowDB.ItemRemark1 = detRow.ItemRemark1;
				docRowDB.ItemRemark2 = "";
				docRowDB.CreateBy = dbUserID;
				docRowDB.CreateDate = DateTime.Now;
				docRowDB.EditBy = dbUserID;
				docRowDB.EditDate = DateTime.Now;
				docRowDB.Stamp = 0;
				docRowDB.StockBarcode = itemRows[0].StockBarcode;
                docRowDB.ItemRemark3 = "";

				docDB_DList.Add(docRowDB);
			}

            // Validate
            vResult = validator2.Validate(request.StockReceive);
            if (!vResult.IsValid)
            {
                throw vResult.ToException();
            }

            // Header totals are the sums of the row totals. An empty row list gives zero for both.
            docDB_H.DocumentTotalCost = docDB_DList.Sum(item => item.ItemTotalCost);
            docDB_H.DocumentTotalPrice = docDB_DList.Sum(item => item.ItemTotalPrice);

			// *** DATABASE SAVING ***
			Db.SetCommandTimeout(600);
			// The header and all rows are saved in one transaction, so a failure on any row rolls
			// back the whole document.
			var DbTrans = Db.OpenTransaction();
			try
			{
			    Db.Save(docDB_H);
			    foreach (var docDB_D in docDB_DList)
			    {
			        Db.Save(docDB_D);
			    }
			    DbTrans.Commit();
			}
			catch (Exception ex)
			{
			    DbTrans.Rollback();
                // After the rollback, the database error message is added to a failure and the
                // validator throws with it, so the method ends here.
                validator2.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var description = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcStockReceiveMID, Environment.NewLine, ex.Message);
                    var validationFailure = new ValidationFailure(propertyName, description, docHeader.AcStockReceiveMID, "DocumentSaving");
                    context.AddFailure(validationFailure);
                });

                // Validate
                vResult = validator2.Validate(request.StockReceive);
                if (!vResult.IsValid)
                {
                    throw vResult.ToException();
                }
			}
			
			// strPostingSteps names the step that was running, and a posting failure message
			// includes it.
			var strPostingSteps = "";
			// Posting runs only after the commit. If the procedure fails, the saved document stays
			// in the database while the caller still gets a validation exception.
			try
			{
				strPostingSteps = "Posting Document";
                
                var cmdPostDoc = Db.CreateCommand();
                cmdPostDoc.CommandText = "EXEC dbo.pfPostStockReceive @DocumentNumber";
                cmdPostDoc.CommandType = CommandType.Text;
                
				IDbDataParameter paramsDocNo = Db.CreateParam("DocumentNumber", docHeader.AcStockReceiveMID);
                cmdPostDoc.Parameters.Add(paramsDocNo);
                
                cmdPostDoc.ExecNonQuery();
			}
			catch (Exception ex)
			{
                validator2.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var description = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcStockReceiveMID, Environment.NewLine, ex.Message);
                    var validationFailure = new ValidationFailure(propertyName, description, docHeader.AcStockReceiveMID, "DocumentPosting");
                    context.AddFailure(validationFailure);
                });

                // Validate
                vResult = validator2.Validate(request.StockReceive);
                if (!vResult.IsValid)
                {
                    throw vResult.ToException();
                }
			}
			
            // The response is re-read from the database, so it shows the values as stored after
            // posting and not the request's values.
            var responseDetails = Db.Single<AcStockReceiveMSimple>(x => x.AcStockReceiveMID == docHeader.AcStockReceiveMID);
            // All detail rows are loaded and then filtered in memory to this document, ordered by
            // item number.
            var responseRows = Db.Select<AcStockReceiveDSimple>().Where(o => o.AcStockReceiveMID == docHeader.AcStockReceiveMID).OrderBy(p => p.ItemNo).ToList();

			var result = new StockReceiveSimple
            {
				DocumentHeader = responseDetails,
				DocumentDetails = responseRows
			};
            
            // The success message is set only when every step above has completed without
            // throwing.
            return new CreateStockReceiveSimpleResponse {
                StockReceive = result,
                ResponseStatus = new ResponseStatus { Message = "Stock Receive created successfully" }
            };
		}
	}
}
