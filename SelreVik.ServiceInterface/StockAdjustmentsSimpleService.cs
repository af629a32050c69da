/*
 * Creates a stock adjustment document from a posted header and detail lines, then saves it and
 * posts it to inventory. Post first runs the add validator on the request. It then builds a second
 * validator and adds one custom rule for each failed check, so that a later Validate call turns
 * those failures into a thrown validation exception. Once the header and each line pass, it finds
 * the company from the location, costs and prices each line, sums the totals, and saves header and
 * lines in one transaction. Posting runs a stored procedure after the commit, and the method
 * returns the document as read back from the database.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

#endregion

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Only authenticated callers reach this service, and the action below also needs its named
    /// permission.
    /// </summary>
    [Authenticate]
    public class StockAdjustmentsSimpleService : Service
    {
        private const int PageCount = 20;

        [RequiredPermission("StockAdjustment-Transaction.ADD")]
        public object Post(CreateStockAdjustmentSimple request)
        {
            // ConvertTo maps the request's header and lines into the simple types by matching
            // property names. The header key and location taken from docHeader drive every lookup
            // below.
            var docHeader = request.StockAdjustment.DocumentHeader.ConvertTo<AcStockAdjustmentMSimple>();
            var docDetails = request.StockAdjustment.DocumentDetails.ConvertTo<List<AcStockAdjustmentDSimple>>();
            var objAcStockAdjustmentMain = new AcStockAdjustmentM();
            var docDetailsTo = new List<AcStockAdjustmentD>();

            #region VALIDATION RULE - H

            // validate header
            var validatorH = new StockAdjustmentSimple_Add_Validator();

            // validate
            var validRs = validatorH.Validate(request.StockAdjustment);

            // check business rule
            if (!validRs.IsValid)
            {
                // Header failures end the request here, before any database query runs.
                throw validRs.ToException();
            }

            #endregion

            #region VALIDATION RULE - HD

            // A rule is added to this validator only when a check has already failed, and every
            // such rule always adds its failure, so any rule present makes Validate throw. Because
            // a failure always ends the request, no rule from an earlier line is still present
            // when a later line passes.
            var validator = new StockAdjustmentSimpleValidator();

            #region CHECK RECORD EXISTS

            // attempt to check for record if exists
            var cmdCheck_Main = Db.CreateCommand();

            // ExecuteScalar returns null when no row matches, so a non-null result means the
            // document number is already taken.
            cmdCheck_Main.CommandText = @"SELECT 1 As Record FROM AcStockAdjustmentM WHERE AcStockAdjustmentMID = @AcStockAdjustmentMID";

            cmdCheck_Main.CommandType = CommandType.Text;

            var parmAcStockAdjustmentMID = Db.CreateParam("AcStockAdjustmentMID", docHeader.AcStockAdjustmentMID);
            cmdCheck_Main.Parameters.Add(parmAcStockAdjustmentMID);

            // execute command
            var resultsCheck_Main = cmdCheck_Main.ExecuteScalar();

            if (resultsCheck_Main != null)
            {
                // Rules added to this validator do nothing when added. They are only checked when
                // validator.Validate is called, before and inside the detail loop or in one of the
                // catch blocks below.
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        // The failure carries the document number as its attempted value and the
                        // error code RecordExists, which callers can test instead of parsing the
                        // message.
                        var validationPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var validationMessage = string.Format("Record already exists. Stock Adjustments Number: {0}",
                            docHeader.AcStockAdjustmentMID);
                        var validationFailed = new ServiceStack.FluentValidation.Results.ValidationFailure(validationPropertyName,
                            validationMessage, docHeader.AcStockAdjustmentMID, "RecordExists");
                        context.AddFailure(validationFailed);
                    });
            }

            #endregion

            #region CHECK LOCATION FOR EXISTANCE

            // attempt to check for record if exists
            var cmdCheck_LocationRef = Db.CreateCommand();

            cmdCheck_LocationRef.CommandText = @"SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";

            cmdCheck_LocationRef.CommandType = CommandType.Text;

            var parmAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            cmdCheck_LocationRef.Parameters.Add(parmAcLocationID);

            // execute command
            var resultsCheck_LocationRef = cmdCheck_LocationRef.ExecuteScalar();

            // The throw for a missing location waits until the Validate call after the header is
            // built. So the company lookup below can run with no match, but its result is never
            // used because that Validate throws first.
            if (resultsCheck_LocationRef == null)
            {
                // apply business rule
                validator.RuleFor(r => r).
                    Custom((r, context) =>
                    {
                        var validationPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var validationMessage = string.Format("Location not exists. Location ID: {0}",
                            docHeader.AcLocationID);
                        var validationFailed = new ServiceStack.FluentValidation.Results.ValidationFailure(validationPropertyName,
                            validationMessage, docHeader.AcStockAdjustmentMID, "RecordNotExists");
                        context.AddFailure(validationFailed);
                    });
            }

            #endregion

            #endregion

            #region TRANSACTION

            // get value
            var parmGetCompanyByLocRef = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
            // The company that owns the location limits the stock lookup and the selling-price
            // procedure for every line, and it is stamped on each detail row.
            var tmp_AcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { parmGetCompanyByLocRef });

            // parameters
            var parmAcCompanyID = Db.CreateParam("AcCompanyID", tmp_AcCompanyID, null, DbType.String);

            // get value
            var strIsCancel = "N";
            // Audit fields on the header and the lines use this fixed user name, not the caller's
            // session.
            var strUserId = "WEB API";

            var docAdjType = new List<AcStockAdjustmentType>();

            // Takes the type with the highest AdjustmentFactor, with ties going to the lowest ID,
            // as the header's default type. Each line still names its own type in the loop below.
            docAdjType = Db.SqlList<AcStockAdjustmentType>("SELECT TOP 1 AcStockAdjustmentTypeID, PlusMinus, AdjustmentFactor FROM AcStockAdjustmentType ORDER BY AdjustmentFactor DESC, AcStockAdjustmentTypeID");

            // construct header
            objAcStockAdjustmentMain.AcStockAdjustmentMID = docHeader.AcStockAdjustmentMID;
            objAcStockAdjustmentMain.AcLocationID = docHeader.AcLocationID;
            // .Date drops the time part, so the document date is stored at midnight.
            objAcStockAdjustmentMain.DocumentDate = docHeader.DocumentDate.Date;
            objAcStockAdjustmentMain.DefaultAcStockAdjustmentTypeID = docAdjType[0].AcStockAdjustmentTypeID;
            objAcStockAdjustmentMain.RefDocumentNo = docHeader.RefDocumentNo;
            objAcStockAdjustmentMain.DocumentRemark = docHeader.DocumentRemark;
            objAcStockAdjustmentMain.ExtraRemark1 = docHeader.ExtraRemark1;
            objAcStockAdjustmentMain.ExtraRemark2 = docHeader.ExtraRemark2;
            objAcStockAdjustmentMain.ExtraRemark3 = docHeader.ExtraRemark3;
            objAcStockAdjustmentMain.ExtraRemark4 = docHeader.ExtraRemark4;
            objAcStockAdjustmentMain.DocumentNote = "";
            objAcStockAdjustmentMain.IsCancel = strIsCancel;
            objAcStockAdjustmentMain.CreateBy = strUserId;
            // Create and edit stamps use the server's local clock and are read separately, so the
            // two can differ slightly.
            objAcStockAdjustmentMain.CreateDate = DateTime.Now;
            objAcStockAdjustmentMain.EditBy = strUserId;
            objAcStockAdjustmentMain.EditDate = DateTime.Now;
            objAcStockAdjustmentMain.Stamp = 0;
            objAcStockAdjustmentMain.DocumentImportFileName = "";

            #region VALIDATION RULE RE-CHECK AGAIN FOR CALCULATED AMOUNT

            // This call raises the duplicate-number and missing-location failures queued above. It
            // runs before the line loop, so no detail is built for a rejected header.
            validRs = validator.Validate(request.StockAdjustment);
            if (!validRs.IsValid)
            {
                throw validRs.ToException();
            }

            // constract detail
            foreach (var detRow in docDetails)
            {
                // get stock UOM
                List<Acvw_AcStockCompany> stockRows = null;
                var parmAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                var parmAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);

                // A line with both IDs empty skips the lookup and uses one blank stock row, so it
                // passes the stock check and takes its cost and barcode from default values. Null
                // IDs do not match this test; they go to the query, which then finds no row.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    stockRows = new List<Acvw_AcStockCompany>();
                    stockRows.Add(new Acvw_AcStockCompany());
                }
                else
                {
                    // Matches on company, stock and UOM together, so a stock that only another
                    // company holds is reported as missing.
                    stockRows = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, StockCost FROM AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { parmAcCompanyID, parmAcStockID, parmAcStockUOMID });
                }

                // The stock check must fail before stockRows[0] is read below. The throw after
                // Validate is what keeps that index in range.
                if (stockRows.Count == 0)
                {
                    validator.RuleFor(r => r).
                        Custom((r,context) =>
                        {
                            var validationPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var validationMessage = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            var validationFailed = new ServiceStack.FluentValidation.Results.ValidationFailure(validationPropertyName, validationMessage, docHeader.AcStockAdjustmentMID, "RecordNotExists");
                            context.AddFailure(validationFailed);
                        });
                }

                // get value
                var parmAcStkAdjustType = Db.CreateParam("AcStockAdjustmentTypeID", detRow.AcStockAdjustmentTypeID, null, DbType.String);
                // Each line's own adjustment type supplies the PlusMinus and AdjustmentFactor
                // copied onto the detail row.
                var docAdj = Db.SqlList<AcStockAdjustmentType>("SELECT AcStockAdjustmentTypeID, PlusMinus, AdjustmentFactor FROM AcStockAdjustmentType WHERE AcStockAdjustmentTypeID = @AcStockAdjustmentTypeID", new[] { parmAcStkAdjustType });

                if (docAdj.Count == 0)
                {
                    validator.RuleFor(r => r).
                        Custom((r, context) =>
                        {
                            var validationPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var validationMessage = string.Format("Stock Adjustment Type not exists. Stock Adjustment Type ID: {0}", detRow.AcStockAdjustmentTypeID);
                            var validationFailed = new ServiceStack.FluentValidation.Results.ValidationFailure(validationPropertyName, validationMessage, docHeader.AcStockAdjustmentMID, "RecordNotExists");
                            context.AddFailure(validationFailed);
                        });
                }

                // validate
                validRs = validator.Validate(request.StockAdjustment);

                // check business rule
                if (!validRs.IsValid)
                {
                    // Throwing here for a missing stock or type keeps the reads of docAdj[0] and
                    // stockRows[0] below in range.
                    throw validRs.ToException();
                }

                var objAdjDetrow = new AcStockAdjustmentD();
                // Each detail gets a fresh GUID key, while the header key is the one the duplicate
                // check guards.
                objAdjDetrow.AcStockAdjustmentDID = Guid.NewGuid().ToString();
                objAdjDetrow.AcStockAdjustmentMID = docHeader.AcStockAdjustmentMID;
                objAdjDetrow.ItemNo = detRow.ItemNo;
                // Display order copies the caller's ItemNo, which also orders the lines in the
                // response.
                objAdjDetrow.ItemDisplaySeq = detRow.ItemNo;
                objAdjDetrow.AcCompanyID = tmp_AcCompanyID;
                objAdjDetrow.AcStockID = detRow.AcStockID;
                objAdjDetrow.AcStockUOMID = detRow.AcStockUOMID;
                objAdjDetrow.AcStockAdjustmentTypeID = detRow.AcStockAdjustmentTypeID;
                objAdjDetrow.ItemPlusMinus = docAdj[0].PlusMinus;
                objAdjDetrow.ItemAdjustmentFactor = docAdj[0].AdjustmentFactor;
                // Unit cost comes from the company's stock record, not from the request.
                objAdjDetrow.ItemUnitCost = stockRows[0].StockCost;

                var sellingPrices = new List<StockWithItemUnitPrice>();
                objAdjDetrow.ItemUnitPrice = decimal.Zero;
                objAdjDetrow.ItemQuantity = detRow.ItemQuantity;
                objAdjDetrow.ItemTotalCost = decimal.Zero;
                objAdjDetrow.ItemTotalPrice = decimal.Zero;
                objAdjDetrow.ItemTotalCostWithAdjustmentFactor = decimal.Zero;
                objAdjDetrow.ItemTotalPriceWithAdjustmentFactor = decimal.Zero;

                // The location parameter built for the company lookup is reused here as
                // @AcLocationID. Only the first returned row's price is used, and with no rows the
                // price stays at the zero set above.
                sellingPrices = Db.SqlList<StockWithItemUnitPrice>("EXEC dbo.pfGetStockSellingPrice @AcCompanyID, @AcStockID, @AcStockUOMID, @AcLocationID", new[] { parmAcCompanyID, parmAcStockID, parmAcStockUOMID, parmGetCompanyByLocRef }).ToList();

                if (sellingPrices.Count > 0)
                {
                    objAdjDetrow.ItemUnitPrice = sellingPrices[0].ItemUnitPrice;
                }

                // Example: a unit cost of 2.50 and a quantity of 4 give a total cost of 10.00. A
                // factor of -1 turns that into -10.00 for the factored total, and a factor of 1
                // leaves it at 10.00. Prices go through the same steps using the unit price.
                objAdjDetrow.ItemTotalPrice = objAdjDetrow.ItemUnitPrice * objAdjDetrow.ItemQuantity;
                objAdjDetrow.ItemTotalCost = objAdjDetrow.ItemUnitCost * objAdjDetrow.ItemQuantity;
                objAdjDetrow.ItemTotalCostWithAdjustmentFactor = objAdjDetrow.ItemTotalCost * objAdjDetrow.ItemAdjustmentFactor;
                objAdjDetrow.ItemTotalPriceWithAdjustmentFactor = objAdjDetrow.ItemTotalPrice * objAdjDetrow.ItemAdjustmentFactor;
                objAdjDetrow.ItemRemark1 = detRow.ItemRemark1;
                objAdjDetrow.ItemRemark2 = "";
                objAdjDetrow.CreateBy = strUserId;
                objAdjDetrow.CreateDate = DateTime.Now;
                objAdjDetrow.EditBy = strUserId;
                objAdjDetrow.EditDate = DateTime.Now;
                objAdjDetrow.Stamp = 0;
                objAdjDetrow.StockBarcode = stockRows[0].StockBarcode;
                objAdjDetrow.ItemRemark3 = "";

                // add detail
                docDetailsTo.Add(objAdjDetrow);
            }

            // re-construct header
            objAcStockAdjustmentMain.DocumentTotalCost = docDetailsTo.Sum(item => item.ItemTotalCostWithAdjustmentFactor);
            // Header totals are sums of the factored line totals, so lines with opposite factors
            // offset each other. With no lines, both totals are zero.
            objAcStockAdjustmentMain.DocumentTotalPrice = docDetailsTo.Sum(item => item.ItemTotalPriceWithAdjustmentFactor);
            #endregion

            // set timeout
            Db.SetCommandTimeout(600);

            // begin saving
            var transactionPurchaseSimple = Db.OpenTransaction();

            // Header and lines are saved inside one transaction with a 600-second command timeout,
            // so a failure on any line also rolls back the header. Save inserts or updates each
            // row by its primary key.
            try
            {
                // save header
                Db.Save(objAcStockAdjustmentMain);

                // save details
                foreach (var orderDetail in docDetailsTo)
                {
                    // Lines are saved after the header so they can refer to a document number that
                    // already exists within the same transaction.
                    Db.Save(orderDetail);
                }

                // Commit transaction
                transactionPurchaseSimple.Commit();
            }
            catch (Exception ex)
            {
                // Rollback transaction
                transactionPurchaseSimple.Rollback();

                // validate header
                validator.RuleFor(r => r).
                    Custom((r, context) =>
                    {
                        // The save failure is reported as a validation error that includes the
                        // database message. Because this rule always fails, the method always
                        // throws here and posting is never reached.
                        var validationPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        var validationMessage = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcStockAdjustmentMID, Environment.NewLine, ex.Message);
                        var validationFailed = new ServiceStack.FluentValidation.Results.ValidationFailure(validationPropertyName, validationMessage, docHeader.AcStockAdjustmentMID, "DocumentSaving");
                        context.AddFailure(validationFailed);
                    });

                // validate
                validRs = validator.Validate(request.StockAdjustment);

                // check business rule
                if (!validRs.IsValid)
                {
                    throw validRs.ToException();
                }
            }
            #endregion TRANSACTION

            #region POST TO INVENTORY
            // declare
            var strPostingSteps = "";

            // Posting runs after the commit and outside the transaction. If it fails, the saved
            // document stays in the tables and the caller gets a DocumentPosting error.
            try
            {
                // post document
                strPostingSteps = "Posting Document";

                var cmdPosting = Db.CreateCommand();

                // configure for stored procedure
                cmdPosting.CommandText = @"EXEC dbo.pfPostStockAdjustment @DocumentNumber";

                // CommandType stays Text because the command is an EXEC statement, not a bare
                // procedure name.
                cmdPosting.CommandType = CommandType.Text;

                // assign parameter
                cmdPosting.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcStockAdjustmentMID));

                // execute sql
                cmdPosting.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // validate header
                validator.RuleFor(r => r).
                    Custom((r, context) =>
                    {
                        var validationPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                        // strPostingSteps names the step that was running when the error happened;
                        // here it is always Posting Document.
                        var validationMessage = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcStockAdjustmentMID, Environment.NewLine, ex.Message);
                        var validationFailed = new ServiceStack.FluentValidation.Results.ValidationFailure(validationPropertyName, validationMessage, docHeader.AcStockAdjustmentMID, "DocumentPosting");
                        context.AddFailure(validationFailed);
                    });

                // validate
                validRs = validator.Validate(request.StockAdjustment);

                // check business rule
                if (!validRs.IsValid)
                {
                    throw validRs.ToException();
                }
            }

            #endregion POST TO INVENTORY

            // get back record
            var result = new StockAdjustmentSimple();

            // The response is reloaded from the database, so it shows values as stored and posted,
            // not the objects built above. Details are matched on the document number and returned
            // in ItemNo order.
            result.DocumentHeader = Db.Single<AcStockAdjustmentMSimple>(x => x.AcStockAdjustmentMID == docHeader.AcStockAdjustmentMID);
            result.DocumentDetails = Db.Select<AcStockAdjustmentDSimple>().Where(o => o.AcStockAdjustmentMID == docHeader.AcStockAdjustmentMID).OrderBy(p => p.ItemNo).ToList();

            // create
            var response = new CreateStockAdjustmentSimpleResponse
            {
                StockAdjustment = result,
                ResponseStatus = new ResponseStatus
                {
                    Message = "Stock Adjustment created successfully",
                }
            };

            // Success returns the reloaded document with a fixed message, while every failure path
            // above throws instead of returning.
            return response;
        }
    }
}
