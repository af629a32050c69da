/*
 * Creates a stock write-off document from one request. It validates the posted header and details,
 * checks in the database that the document number is new and that the location, write-off type and
 * each stock/UOM pair exist, and builds master and detail rows. Each detail takes its cost from
 * the company stock record and its selling price from a stored procedure. The rows are saved in
 * one transaction, a posting procedure runs, and the stored document is read back as the response.
 * Database checks are collected as custom rules on one validator instance, so each later Validate
 * call re-runs every rule added before it.
 */
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Linq;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel;
using ServiceStack.OrmLite;
using System.Data;
using SmartAccLibrary;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class StockWriteOffsSimpleService : Service
    {
        const int PageCount = 20;

        /// <summary>
        /// Only callers holding this permission reach the handler; the class-level Authenticate
        /// attribute already requires a signed-in session.
        /// </summary>
        [RequiredPermission("StockWriteOff-Transaction.ADD")]
        public object Post(CreateStockWriteOffSimple request)
        {
            // ConvertTo maps the request's header and detail lists onto the Simple entity types by
            // matching property names.
            var docHeader = request.StockWriteOff.DocumentHeader.ConvertTo<AcStockWriteOffMSimple>();
            var docDetails = request.StockWriteOff.DocumentDetails.ConvertTo<List<AcStockWriteOffDSimple>>();

            AcStockWriteOffM transStockWriteOffM = new AcStockWriteOffM();
            List<AcStockWriteOffD> transStockWriteOffD = new List<AcStockWriteOffD>();

            // Shape validation of the request runs first and throws before any database query is
            // made.
            var validator = new StockWriteOffSimple_Add_Validator();
            var results = new ValidationResult();

            results = validator.Validate(request.StockWriteOff);

            if (!results.IsValid)
            {
                throw results.ToException();
            }

            // The database-backed checks below are attached to this validator as custom rules;
            // they report nothing until its Validate is called after the header is built.
            var ruleValidator = new StockWriteOffSimpleValidator();
            IDbCommand dbCmdCheck;
            object exist;

            dbCmdCheck = Db.CreateCommand();
            dbCmdCheck.CommandText = "SELECT 1 As Record FROM AcStockWriteOffM WHERE AcStockWriteOffMID = @AcStockWriteOffMID";
            dbCmdCheck.CommandType = CommandType.Text;

            var param = Db.CreateParam("AcStockWriteOffMID", docHeader.AcStockWriteOffMID, typeof(string));
            dbCmdCheck.Parameters.Add(param);

            // ExecuteScalar returns null when no row matches, so a non-null result here means the
            // document number is already in use.
            exist = dbCmdCheck.ExecuteScalar();

            if (exist != null)
            {
                // The rule closes over docHeader, so its message names the document number that
                // was rejected.
                ruleValidator.RuleFor(r => r)
                            .Custom((r, context) =>
                            {
                                var PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                var ErrorMessage = string.Format("Record already exists. Stock WriteOffs Number: {0}", docHeader.AcStockWriteOffMID);
                                var failure = new ValidationFailure(PropertyName, ErrorMessage, docHeader.AcStockWriteOffMID, "RecordExists");

                                context.AddFailure(failure);
                            });
            }

            dbCmdCheck = Db.CreateCommand();
            dbCmdCheck.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmdCheck.CommandType = CommandType.Text;

            param = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            dbCmdCheck.Parameters.Add(param);

            // For the location and write-off type checks the test is reversed: a null result means
            // the referenced record is missing.
            exist = dbCmdCheck.ExecuteScalar();

            if (exist == null)
            {
                ruleValidator.RuleFor(r => r)
                            .Custom((r, context) =>
                            {
                                var PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                var ErrorMessage = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                                var failure = new ValidationFailure(PropertyName, ErrorMessage, docHeader.AcStockWriteOffMID, "RecordNotExists");

                                context.AddFailure(failure);
                            });
            }

            dbCmdCheck = Db.CreateCommand();
            dbCmdCheck.CommandText = "SELECT 1 As Record FROM AcStockWriteOffType WHERE AcStockWriteOffTypeID = @AcStockWriteOffTypeID";
            dbCmdCheck.CommandType = CommandType.Text;

            param = Db.CreateParam("AcStockWriteOffTypeID", docHeader.AcStockWriteOffTypeID, typeof(string));
            dbCmdCheck.Parameters.Add(param);

            exist = dbCmdCheck.ExecuteScalar();

            if (exist == null)
            {
                ruleValidator.RuleFor(r => r)
                            .Custom((r, context) =>
                            {
                                var PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                var ErrorMessage = string.Format("Stock Write-Off Type not exists. Stock Write-Off Type ID: {0}", docHeader.AcStockWriteOffTypeID);
                                var failure = new ValidationFailure(PropertyName, ErrorMessage, docHeader.AcStockWriteOffMID, "RecordNotExists");

                                context.AddFailure(failure);
                            });
            }

            //Derived Company
            var paramLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, DbType.String);
            // The owning company comes from the location row; if the location is missing this
            // yields null, but the Validate call below throws before the value is used in any
            // stock query.
            var strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { paramLocationID });

            var paramAcCompanyID = Db.CreateParam("AcCompanyID", strAcCompanyID, DbType.String);
            var strUser = "WEB API";

            transStockWriteOffM.AcStockWriteOffMID = docHeader.AcStockWriteOffMID;
            transStockWriteOffM.AcLocationID = docHeader.AcLocationID;            
            // Only the date part is stored, so a posted timestamp with a time of day is truncated
            // to midnight.
            transStockWriteOffM.DocumentDate = docHeader.DocumentDate.Date;
            transStockWriteOffM.AcStockWriteOffTypeID = docHeader.AcStockWriteOffTypeID;

            transStockWriteOffM.RefDocumentNo = docHeader.RefDocumentNo;
            transStockWriteOffM.DocumentRemark = docHeader.DocumentRemark;
            transStockWriteOffM.ExtraRemark1 = docHeader.ExtraRemark1;
            transStockWriteOffM.ExtraRemark2 = docHeader.ExtraRemark2;
            transStockWriteOffM.ExtraRemark3 = docHeader.ExtraRemark3;
            transStockWriteOffM.ExtraRemark4 = docHeader.ExtraRemark4;

            transStockWriteOffM.DocumentNote = "";

            // New documents start uncancelled, with both audit user fields set to the fixed API
            // user name and Stamp at 0.
            transStockWriteOffM.IsCancel = "N";
            transStockWriteOffM.CreateBy = strUser;
            transStockWriteOffM.CreateDate = DateTime.Now;
            transStockWriteOffM.EditBy = strUser;
            transStockWriteOffM.EditDate = DateTime.Now;
            transStockWriteOffM.Stamp = 0;

            // All header failures found so far are raised together here, so the caller sees every
            // missing reference in one response.
            results = ruleValidator.Validate(request.StockWriteOff);
            if (!results.IsValid)
            {
                throw results.ToException();
            }

            foreach (var item in docDetails)
            {
                var detRow = item;
                List<Acvw_AcStockCompany> stockRows = null;

                IDbDataParameter param2 = Db.CreateParam("AcStockID", detRow.AcStockID, DbType.String);
                IDbDataParameter param3 = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, DbType.String);

                // A detail whose stock and UOM IDs are both empty skips the lookup and gets one
                // freshly constructed company stock row, so its cost and barcode are that type's
                // defaults.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    stockRows = new List<Acvw_AcStockCompany>();
                    Acvw_AcStockCompany blankStock = new Acvw_AcStockCompany();
                    stockRows.Add(blankStock);
                }
                else
                {
                    // The lookup is scoped to the company derived from the location, so a
                    // stock/UOM pair that exists only under another company counts as missing.
                    stockRows = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, StockCost FROM AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID",
                                                        new[] { paramAcCompanyID, param2, param3 });
                }

                // A missing stock/UOM pair for this company adds a failure that the Validate call
                // below turns into an exception. Because of that, stockRows[0] further down is only
                // reached when at least one row came back.
                if (stockRows.Count == 0 )
                {
                    // The closure captures this iteration's detRow, so the message names the
                    // failing stock and UOM.
                    ruleValidator.RuleFor(r => r)
                                .Custom((r, context) =>
                                {
                                    var PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                    var ErrorMessage = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                                    var failure = new ValidationFailure(PropertyName, ErrorMessage, docHeader.AcStockWriteOffMID, "RecordNotExists");

                                    context.AddFailure(failure);
                                });
                }

                // This runs every rule added so far, the header checks included; a header failure
                // has already been raised before the loop.
                results = ruleValidator.Validate(request.StockWriteOff);

                if (!results.IsValid)
                {
                    throw results.ToException();
                }

                AcStockWriteOffD newDocDetail = new AcStockWriteOffD();

                // Each detail row gets a new GUID string as its key; ItemNo from the request is
                // copied to both the item number and the display sequence.
                newDocDetail.AcStockWriteOffDID = Guid.NewGuid().ToString();
                newDocDetail.AcStockWriteOffMID = docHeader.AcStockWriteOffMID;
                newDocDetail.ItemNo = detRow.ItemNo;
                newDocDetail.ItemDisplaySeq = detRow.ItemNo;
                newDocDetail.AcCompanyID = strAcCompanyID;
                newDocDetail.AcStockID = detRow.AcStockID;
                newDocDetail.AcStockUOMID = detRow.AcStockUOMID;
                // Unit cost is the first matching company stock row's cost.
                newDocDetail.ItemUnitCost = stockRows[0].StockCost;

                List<StockWithItemUnitPrice> sellingPrices = null;
                newDocDetail.ItemUnitPrice = 0;
                newDocDetail.ItemQuantity = detRow.ItemQuantity;

                newDocDetail.ItemTotalCost = 0;
                newDocDetail.ItemTotalPrice = 0;

                // The selling price procedure receives company, stock, UOM and location; only its
                // first row is used, and the unit price stays 0 when it returns none.
                sellingPrices = Db.SqlList<StockWithItemUnitPrice>("EXEC dbo.pfGetStockSellingPrice @AcCompanyID, @AcStockID, @AcStockUOMID, @AcLocationID",
                                new[] { paramAcCompanyID, param2, param3, paramLocationID }).ToList();

                if (sellingPrices.Count > 0)
                {
                    newDocDetail.ItemUnitPrice = sellingPrices[0].ItemUnitPrice;
                }

                // Line totals are unit value times quantity, e.g. price 2.50 and cost 1.20 with
                // quantity 4 give a total price of 10.00 and a total cost of 4.80.
                newDocDetail.ItemTotalPrice = newDocDetail.ItemUnitPrice * newDocDetail.ItemQuantity;
                newDocDetail.ItemTotalCost = newDocDetail.ItemUnitCost * newDocDetail.ItemQuantity;

                newDocDetail.ItemRemark1 = detRow.ItemRemark1;
                newDocDetail.ItemRemark2 = "";

                newDocDetail.CreateBy = strUser;
                newDocDetail.CreateDate = DateTime.Now;
                newDocDetail.EditBy = strUser;
                newDocDetail.EditDate = DateTime.Now;
                newDocDetail.Stamp = 0;
                newDocDetail.StockBarcode = stockRows[0].StockBarcode;
                newDocDetail.ItemRemark3 = "";

                transStockWriteOffD.Add(newDocDetail);
            }

            // Document totals sum the line totals; with no details both sums are 0.
            transStockWriteOffM.DocumentTotalCost = transStockWriteOffD.Sum(item => item.ItemTotalCost);
            transStockWriteOffM.DocumentTotalPrice = transStockWriteOffD.Sum(item => item.ItemTotalPrice);            

            // Raises the command timeout to 600 seconds for the saves and the posting procedure
            // that follow.
            Db.SetCommandTimeout(600);

            // Master and detail rows are written in a single transaction, so a failure on any row
            // rolls back the whole document.
            var trans = Db.OpenTransaction();

            try
            {
                // references: false saves only this row; the detail rows are saved one by one in
                // the loop below.
                Db.Save(transStockWriteOffM, references: false);

                foreach (AcStockWriteOffD i in transStockWriteOffD)
                {
                    Db.Save(i, references: false);
                }
                
                trans.Commit();
            }
            catch (Exception ex)
            {
                // After rollback the custom rule always adds a failure, so the Validate call below
                // always throws and nothing after this block runs for a failed save.
                trans.Rollback();

                ruleValidator.RuleFor(r => r)
                            .Custom((r, context) =>
                            {
                                var PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                                // The message carries the document number, a blank line, then the
                                // database exception text.
                                var ErrorMessage = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcStockWriteOffMID, System.Environment.NewLine, ex.Message);
                                var failure = new ValidationFailure(PropertyName, ErrorMessage, docHeader.AcStockWriteOffMID, "DocumentSaving");

                                context.AddFailure(failure);
                            });

                results = ruleValidator.Validate(request.StockWriteOff);

                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }

            // Holds the name of the current posting stage so an error message can say where
            // posting stopped.
            String strPostingSteps = "";

            try
            {
                strPostingSteps = "Posting Document";

                var dbCmdPost = Db.CreateCommand();
                // Posting runs after the commit and outside the transaction, so if it fails the
                // saved document stays in place while the caller still receives an error.
                dbCmdPost.CommandText = "EXEC dbo.pfPostStockWriteOff @DocumentNumber";
                dbCmdPost.CommandType = CommandType.Text;
                dbCmdPost.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcStockWriteOffMID));
                dbCmdPost.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // As with the save failure, this rule always fails, so reaching this catch always
                // ends the request with an exception.
                ruleValidator.RuleFor(r => r)
                            .Custom((r, context) =>
                            {
                                var PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                                var ErrorMessage = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcStockWriteOffMID, System.Environment.NewLine, ex.Message);
                                var failure = new ValidationFailure(PropertyName, ErrorMessage, docHeader.AcStockWriteOffMID, "DocumentPosting");

                                context.AddFailure(failure);
                            });

                results = ruleValidator.Validate(request.StockWriteOff);

                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }
            
            StockWriteOffSimple newStockWriteOff = new StockWriteOffSimple();

            // The response is read back from the database after posting, so it shows the stored
            // values rather than the ones built above.
            newStockWriteOff.DocumentHeader = Db.Single<AcStockWriteOffMSimple>(x => x.AcStockWriteOffMID == docHeader.AcStockWriteOffMID);
            // Select with no predicate returns every detail row; the Where and OrderBy then run in
            // memory, keeping this document's lines in ItemNo order.
            newStockWriteOff.DocumentDetails = Db.Select<AcStockWriteOffDSimple>()
                .Where(o => o.AcStockWriteOffMID == docHeader.AcStockWriteOffMID)
                .OrderBy(p => p.ItemNo)
                .ToList();

            // The success message is returned together with the document as read back from the
            // database.
            var response = new CreateStockWriteOffSimpleResponse
            {
                StockWriteOff = newStockWriteOff,
                ResponseStatus = new ResponseStatus
                {
                    Message = "Stock Write-Off created successfully"
                }
            };

            return response;
        }
    }
}
