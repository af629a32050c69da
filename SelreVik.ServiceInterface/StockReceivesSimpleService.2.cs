/*
 * Creates a stock receive document through a web service call. The request is mapped into header
 * and detail rows, checked against the database, saved in one transaction and then posted by a
 * stored procedure. Checks that depend on database lookups are added as custom rules to one
 * validator, which is run at several points; rules stay registered, so each run reports every
 * failure added so far and throws if there is any. Unit cost and barcode come from the
 * stock-company record of the location's company, and unit price comes from a selling-price
 * procedure. The saved document is then read back and returned.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;
using System.Data;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every method of this service needs an authenticated session.
    /// </summary>
    [Authenticate]
    public class StockReceivesSimpleService: Service
    {
        private const int PageCount = 20;

        #region Post 

		/// <summary>
		/// The caller must also hold the add permission for stock receive transactions.
		/// </summary>
		[RequiredPermission("StockReceive-Transaction.ADD")]
		public object Post(CreateStockReceiveSimple request)
		{
            // The request's header and details are converted to the simple types, and the full
            // stored rows are built from them further down.
            AcStockReceiveMSimple docHeader = request.StockReceive.DocumentHeader.ConvertTo<AcStockReceiveMSimple>();
            List<AcStockReceiveDSimple> docDetail = request.StockReceive.DocumentDetails.ConvertTo<List<AcStockReceiveDSimple>>();

            AcStockReceiveM doc = new AcStockReceiveM();
            List<AcStockReceiveD> docD = new List<AcStockReceiveD>();

            StockReceiveSimple_Add_Validator headerValidator = new StockReceiveSimple_Add_Validator();
            ValidationResult headerResult = new ValidationResult();
            // Field-level rules run first, on the raw request, before any database query is made.
            headerResult = headerValidator.Validate(request.StockReceive);
            if (!headerResult.IsValid)
                throw headerResult.ToException();

            #region Validation
            // Database-dependent failures are added to this validator as custom rules. They do not
            // fire when added, only at the next call to Validate.
            StockReceiveSimpleValidator t = new StockReceiveSimpleValidator();

            //Check if Document Number is already exists
            IDbCommand dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcStockReceiveM WHERE AcStockReceiveMID = @AcStockReceiveMID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter testDocNo = Db.CreateParam("AcStockReceiveMID", docHeader.AcStockReceiveMID, fieldType: typeof(string));
            dbCmd.Parameters.Add(testDocNo);

            // ExecuteScalar returns null when no row matches, so a non-null result means this
            // document number is already used.
            if (dbCmd.ExecuteScalar() != null)
            {
                t.RuleFor(r => r).Custom((r, context) =>
                {
                    var f = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var x = string.Format("Record already exists. Stock Receives Number: {0}", docHeader.AcStockReceiveMID);
                    var e = new ValidationFailure(f, x, docHeader.AcStockReceiveMID, "RecordExists");
                    context.AddFailure(e);
                });
            }


            //Check if Location is exists
            IDbCommand dbCmdLocation = Db.CreateCommand();
            dbCmdLocation.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmdLocation.CommandType = CommandType.Text;
            IDbDataParameter locID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, fieldType: typeof(string));
            dbCmdLocation.Parameters.Add(locID);
            // Here the test is reversed: a null result means the location ID is unknown.
            if (dbCmdLocation.ExecuteScalar() == null)
            {
                t.RuleFor(r => r).Custom((r, context) =>
                {
                    var f = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var x = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var e = new ValidationFailure(f, x, docHeader.AcStockReceiveMID, "RecordNotExists");
                    context.AddFailure(e);
                });
            }

            //Check if Stock Receive Type is exists
            IDbCommand dbCmdTransType = Db.CreateCommand();
            dbCmdTransType.CommandText = "SELECT 1 As Record FROM AcStockReceiveType WHERE AcStockReceiveTypeID = @AcStockReceiveTypeID";
            dbCmdTransType.CommandType = CommandType.Text;
            IDbDataParameter transTypeID = Db.CreateParam("AcStockReceiveTypeID", docHeader.AcStockReceiveTypeID, fieldType: typeof(string));
            dbCmdTransType.Parameters.Add(transTypeID);
            if (dbCmdTransType.ExecuteScalar() == null)
            {
                t.RuleFor(r => r).Custom((r, context) =>
                {
                    var f = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var x = string.Format("Stock Receive Type not exists. Stock Receive Type ID: {0}", docHeader.AcStockReceiveTypeID);
                    var e = new ValidationFailure(f, x, docHeader.AcStockReceiveMID, "RecordNotExists");
                    context.AddFailure(e);
                });
            }
            #endregion

            #region Prepare data

            //Find Company ID
            var companyIDPrm = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: System.Data.DbType.String);
            var companyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { companyIDPrm });
            var companyIDParam = Db.CreateParam("AcCompanyID", companyID, dbType: System.Data.DbType.String);
            // Every audit field on header and detail rows uses this fixed user name instead of the
            // logged-in user.
            var userName = "WEB API";

            doc.AcStockReceiveMID = docHeader.AcStockReceiveMID;
            doc.AcLocationID = docHeader.AcLocationID;
            // Only the date part is stored, so a request time of 15:30 on a given day is saved as
            // midnight of that day.
            doc.DocumentDate = docHeader.DocumentDate.Date;
            doc.AcStockReceiveTypeID = docHeader.AcStockReceiveTypeID;
            doc.RefDocumentNo = docHeader.RefDocumentNo;
            doc.DocumentRemark = docHeader.DocumentRemark;
            doc.ExtraRemark1 = docHeader.ExtraRemark1;
            doc.ExtraRemark2 = docHeader.ExtraRemark2;
            doc.ExtraRemark3 = docHeader.ExtraRemark3;
            doc.ExtraRemark4 = docHeader.ExtraRemark4;
            doc.DocumentNote = "";

            // New documents start as not cancelled, with version stamp zero.
            doc.IsCancel = "N";

            doc.CreateBy = userName;
            doc.CreateDate = DateTime.Now;
            doc.EditBy = userName;
            doc.EditDate = DateTime.Now;
            doc.Stamp = 0;

            // This first run reports any duplicate number, missing location or missing receive
            // type together, before any detail line is looked up.
            headerResult = t.Validate(request.StockReceive);
            if (!headerResult.IsValid)
                throw headerResult.ToException();

            foreach (var detRow in docDetail)
            {
                //Check if Item is existed
                IDbDataParameter stockId = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: System.Data.DbType.String);
                IDbDataParameter stockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: System.Data.DbType.String);

                List<Acvw_AcStockCompany> itemCheck = null;
                // The stock lookup runs when either ID is non-empty. When both are empty, a
                // default-constructed row stands in, so the line passes the check and takes its
                // cost and barcode from that row's defaults.
                if (detRow.AcStockID != "" || detRow.AcStockUOMID != "")
                {
                    itemCheck = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, StockCost FROM AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { companyIDParam, stockId, stockUOMID });
                }
                else
                {
                    itemCheck = new List<Acvw_AcStockCompany>();
                    var itemR = new Acvw_AcStockCompany();
                    itemCheck.Add(itemR);
                }

                // An empty result means the stock and UOM pair has no record for this company, and
                // a failure rule is registered for the next Validate call.
                if (itemCheck.Count == 0)
                {
                    t.RuleFor(r => r).Custom((r, context) =>
                    {
                        var w = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var v = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var e = new ValidationFailure(w, v, docHeader.AcStockReceiveMID, "RecordNotExists");
                        context.AddFailure(e);
                    });
                }

                // This runs once per detail line; the header lookups were already checked before
                // the loop. Any line whose stock is missing stops the request before anything is
                // saved.
                var result = t.Validate(request.StockReceive);
                if (!result.IsValid)
                    throw result.ToException();

                AcStockReceiveD item = new AcStockReceiveD();
                // Each detail row gets a new GUID string as its key, and the line number also
                // serves as its display sequence.
                item.AcStockReceiveDID = Guid.NewGuid().ToString();
                item.AcStockReceiveMID = docHeader.AcStockReceiveMID;
                item.ItemNo = detRow.ItemNo;
                item.ItemDisplaySeq = (decimal)detRow.ItemNo;
                item.AcCompanyID = companyID;
                item.AcStockID = detRow.AcStockID;
                item.AcStockUOMID = detRow.AcStockUOMID;
                item.ItemUnitCost = itemCheck[0].StockCost;
                //FIND PRICE
                List<StockWithItemUnitPrice> priceResult = null;                
                // Price starts at zero and keeps that value when the price procedure returns no
                // rows.
                item.ItemUnitPrice = 0;
                item.ItemQuantity = detRow.ItemQuantity;
                item.ItemTotalCost = 0;
                item.ItemTotalPrice = 0;

                // The procedure's first row is taken as the selling price for this company, stock,
                // UOM and the location parameter.
                priceResult = Db.SqlList<StockWithItemUnitPrice>("EXEC dbo.pfGetStockSellingPrice @AcCompanyID, @AcStockID, @AcStockUOMID, @AcLocationID", new[] { companyIDParam, stockId, stockUOMID, companyIDPrm }).ToList();

                if(priceResult.Count > 0)
                {
                    item.ItemUnitPrice = priceResult[0].ItemUnitPrice;
                }
                                               
                // Line totals are unit value times quantity. For example, unit price 12.5 and
                // quantity 4 give a total price of 50.
                item.ItemTotalPrice = item.ItemUnitPrice * item.ItemQuantity;
                item.ItemTotalCost = item.ItemUnitCost* item.ItemQuantity;
                item.ItemRemark1 = detRow.ItemRemark1;
                item.ItemRemark2 = "";

                item.CreateBy = userName;
                item.CreateDate = DateTime.Now;
                item.EditBy = userName;
                item.EditDate = DateTime.Now;
                item.Stamp = 0;

                //More
                item.StockBarcode = itemCheck[0].StockBarcode;
                item.ItemRemark3 = "";
                docD.Add(item);
            }
            // Header totals are sums over the built lines. With no detail lines both sums are
            // zero.
            doc.DocumentTotalCost = docD.Sum(item => item.ItemTotalCost);
            doc.DocumentTotalPrice = docD.Sum(item => item.ItemTotalPrice);

            // The command timeout is raised before the save, so inserting the header and every
            // line in one transaction is not cut short by the default limit.
            Db.SetCommandTimeout(600);
            IDbTransaction trans = Db.OpenTransaction();
            try
            {
                // The header is saved before its lines, and all of them commit or roll back
                // together.
                Db.Save(doc);
                foreach (var detRow in docD)
                {
                    Db.Save(detRow);
                }
                trans.Commit();
            }
            catch (Exception e)
            {
                // After the rollback, the database error message is placed into a validation
                // failure. Running the validator then turns it into the thrown exception, together
                // with any earlier failures.
                trans.Rollback();
                t.RuleFor(r => r).Custom((r, context) =>
                {
                    var f = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var x = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcStockReceiveMID, Environment.NewLine, e.Message);
                    var r1 = new ValidationFailure(f, x, docHeader.AcStockReceiveMID, "DocumentSaving");
                    context.AddFailure(r1);
                });

                var result = t.Validate(request.StockReceive);
                if (!result.IsValid)
                    throw result.ToException();
            }            

            // Holds the name of the step in progress, so a posting failure message can say where
            // it stopped.
            string strPostingSteps = "";
            try
            {
                #region Posting Document
                strPostingSteps = "Posting Document";

                IDbCommand dbCmd1 = Db.CreateCommand();
                // Posting runs only after the commit, so if it fails the saved document stays in
                // the database unposted while the caller still gets an error.
                dbCmd1.CommandText = "EXEC dbo.pfPostStockReceive @DocumentNumber";
                dbCmd1.CommandType = CommandType.Text;
                dbCmd1.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcStockReceiveMID));
                dbCmd1.ExecNonQuery();
                #endregion
            }
            catch (Exception e)
            {
                t.RuleFor(r => r).Custom((r, context) =>
                {
                    var f = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var x = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcStockReceiveMID, Environment.NewLine, e.Message);
                    var r1 = new ValidationFailure(f, x, docHeader.AcStockReceiveMID, "DocumentPosting");
                    context.AddFailure(r1);
                });

                var result = t.Validate(request.StockReceive);
                if (!result.IsValid)
                    throw result.ToException();
            }
            #endregion

            StockReceiveSimple simpleReceive = new StockReceiveSimple();
            // The response is read back from the database rather than copied from the request, so
            // it shows the stored values. Detail rows are filtered to this document and ordered by
            // line number.
            simpleReceive.DocumentHeader = Db.Single<AcStockReceiveMSimple>(x => x.AcStockReceiveMID == docHeader.AcStockReceiveMID);
            simpleReceive.DocumentDetails = Db.Select<AcStockReceiveDSimple>().Where(o => o.AcStockReceiveMID == docHeader.AcStockReceiveMID).OrderBy(p => p.ItemNo).ToList();

            return new CreateStockReceiveSimpleResponse
            {
                StockReceive = simpleReceive,
                #region ResponseStatus
                ResponseStatus = new ResponseStatus
                {
                    Message = "Stock Receive created successfully"
                }
                #endregion
			};
		}
        #endregion
    }
}
