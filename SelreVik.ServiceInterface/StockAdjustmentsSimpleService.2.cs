/*
 * Creates a stock adjustment document from a request. It first validates the request's shape, then
 * checks the database for a duplicate document number, an unknown location, unknown stock and UOM
 * pairs, and unknown adjustment types. It builds one header and a list of detail entities, with
 * line and document totals worked out from cost, selling price and the adjustment factor. Header
 * and details are saved in one transaction, and then a posting procedure runs. Every failure, from
 * lookups, saving or posting, is raised as a validation exception through one shared validator.
 * The reply holds the document as it is read back from the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceInterface.UserRightPolicy;
using SelreVik.ServiceInterface.SqlProvider;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Only authenticated sessions reach this service; the permission string on Post is a further
    /// requirement per operation.
    /// </summary>
    [Authenticate]
    public class StockAdjustmentsSimpleService : Service
    {
        const int PageCount = 20;

        /// <summary>
        /// Runs in a fixed order: shape validation, header lookups, header checks, then per-row
        /// lookups and checks, save, post and reload. Nothing is written until every row has
        /// passed, so a bad row leaves the database untouched.
        /// </summary>
        [RequiredPermission("StockAdjustment-Transaction.ADD")]
        public object Post(CreateStockAdjustmentSimple request)
        {
            //============ Initialize Data ============
            //--Map Stock Adjustment
            var docHeader = AutoMappingUtils.ConvertTo<AcStockAdjustmentMSimple>(request.StockAdjustment.DocumentHeader);
            // Rows keep the order of the request, and the detail loop and the saves follow that
            // order.
            var docDetails = AutoMappingUtils.ConvertTo<List<AcStockAdjustmentDSimple>>(request.StockAdjustment.DocumentDetails);

            var documentM = new AcStockAdjustmentM();
            var documentDList = new List<AcStockAdjustmentD>();

            //============== Start Validation ==============
            //==========Check Header Information===========

            var validator = new StockAdjustmentSimple_Add_Validator();
            // The value assigned here is replaced at once; the variable is then reused for every
            // later validation result.
            ServiceStack.FluentValidation.Results.ValidationResult validatorResult = new ServiceStack.FluentValidation.Results.ValidationResult();
            validatorResult = validator.Validate(request.StockAdjustment);
            // Shape errors are thrown before any database command runs.
            if (!validatorResult.IsValid) { throw validatorResult.ToException(); }

            // Rules for failed database checks are added to this validator as they are found. They
            // only take effect when Validate is called on it, and the first such call is just
            // before the detail loop. Rules keep piling up on the same instance, so every later call
            // checks all of them again.
            var customValidator = new StockAdjustmentSimpleValidator();

            //--Check Duplicated Document
            var cmdCheckRecordExistence = Db.CreateCommand();
            // The query returns one row with value 1 when the document number is taken, and no row
            // otherwise.
            cmdCheckRecordExistence.CommandText = "SELECT 1 As Record FROM AcStockAdjustmentM WHERE AcStockAdjustmentMID = @AcStockAdjustmentMID";
            cmdCheckRecordExistence.CommandType = CommandType.Text;
            var parASMId = Db.CreateParam("AcStockAdjustmentMID", docHeader.AcStockAdjustmentMID, typeof(string));
            cmdCheckRecordExistence.Parameters.Add(parASMId);
            // ExecuteScalar gives null when no row comes back, so a non-null value means the
            // number is already in use.
            if (cmdCheckRecordExistence.ExecuteScalar() != null)
            {
                customValidator.RuleFor(r => r)
                               .Custom((r, context) =>
                               {
                                   // Each failure is reported under an "IsExists" field built on
                                   // the current property chain, so callers can tell lookup
                                   // failures from shape errors. The lambda captures docHeader and
                                   // reads it only when Validate runs.
                                   string errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                   string customMessage = String.Format("Record already exists. Stock Adjustments Number: {0}", docHeader.AcStockAdjustmentMID);

                                   var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(
                                       errorField,
                                       customMessage,
                                       docHeader.AcStockAdjustmentMID,
                                       "RecordExists");

                                   context.AddFailure(failure);
                               });
            }

            //--Check Valid Location
            var cmdCheckLocationID = Db.CreateCommand();
            cmdCheckLocationID.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmdCheckLocationID.CommandType = CommandType.Text;
            var parLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            cmdCheckLocationID.Parameters.Add(parLocationID);
            // Here the test is reversed: no row means the location ID is unknown.
            if (cmdCheckLocationID.ExecuteScalar() == null)
            {
                customValidator.RuleFor(r => r)
                               .Custom((r, context) =>
                               {
                                   string errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                   string customMessage = String.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);

                                   var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(
                                       errorField,
                                       customMessage,
                                       docHeader.AcStockAdjustmentMID,
                                       "RecordNotExists");

                                   context.AddFailure(failure);
                               });
            }

            //--Get Company ID
            var parLocID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
            // This runs before any location failure is reported. An unknown location gives a null
            // company ID, but its failure is thrown before the stock and price lookups run.
            var strCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { parLocID });
            // This parameter object is reused by every stock lookup and price call in the loop.
            var parCompID = Db.CreateParam("AcCompanyID", strCompanyID, null, DbType.String);
            // Every create and edit audit field on the header and its rows is stamped with this
            // fixed name.
            string doneBy = "WEB API";

            //--Get Default Stock Adjustment Type
            List<AcStockAdjustmentType> sadTypes = null;
            // The type with the largest AdjustmentFactor wins, and ties go to the lowest ID. With
            // factors 1 and -1, for example, the factor-1 type becomes the header default.
            sadTypes = Db.SqlList<AcStockAdjustmentType>("SELECT TOP 1 AcStockAdjustmentTypeID, PlusMinus, AdjustmentFactor FROM AcStockAdjustmentType ORDER BY AdjustmentFactor DESC, AcStockAdjustmentTypeID");

            //=========== Inserting Header Information ===========
            documentM.AcStockAdjustmentMID = docHeader.AcStockAdjustmentMID;
            documentM.AcLocationID = docHeader.AcLocationID;
            // The time part is dropped, so the stored document date is midnight of the given day.
            documentM.DocumentDate = docHeader.DocumentDate.Date;
            documentM.DefaultAcStockAdjustmentTypeID = sadTypes[0].AcStockAdjustmentTypeID;
            documentM.RefDocumentNo = docHeader.RefDocumentNo;
            documentM.DocumentRemark = docHeader.DocumentRemark;
            documentM.ExtraRemark1 = docHeader.ExtraRemark1;
            documentM.ExtraRemark2 = docHeader.ExtraRemark2;
            documentM.ExtraRemark3 = docHeader.ExtraRemark3;
            documentM.ExtraRemark4 = docHeader.ExtraRemark4;
            // The note, the import file name and the cancel flag "N" are fixed for documents made
            // here. Stamp starts at 0.
            documentM.DocumentNote = "";
            documentM.IsCancel = "N";
            documentM.CreateBy = doneBy;
            documentM.CreateDate = DateTime.Now;
            documentM.EditBy = doneBy;
            documentM.EditDate = DateTime.Now;
            documentM.Stamp = 0;
            documentM.DocumentImportFileName = "";

            // Only the duplicate and location rules can exist at this point. A failure stops the
            // request before any per-row query runs.
            validatorResult = customValidator.Validate(request.StockAdjustment);
            if (!validatorResult.IsValid) { throw validatorResult.ToException(); }

            //=========== Inserting Details Information ===========

            foreach (var detRow in docDetails)
            {
                //--Check Stock ID & UOM ID
                List<Acvw_AcStockCompany> stockDetails = null;
                var parStkID = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                var parUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);
                // When a row has both IDs empty, no lookup runs. A single new record is used, so
                // the row passes the existence check and takes its cost and barcode from that
                // record's default values.
                if ((detRow.AcStockID == "") && (detRow.AcStockUOMID == ""))
                {
                    var stkDet = new Acvw_AcStockCompany();
                    stockDetails = new List<Acvw_AcStockCompany>();
                    stockDetails.Add(stkDet);
                }
                else
                {
                    // Stock is matched on the company taken from the location, together with the
                    // stock and UOM IDs, so a pair that belongs to another company counts as
                    // missing.
                    stockDetails = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, StockCost FROM AcStockCompany " +
                                                                    "WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { parCompID, parStkID, parUOMID });
                }
                if (stockDetails.Count == 0)
                {
                    customValidator.RuleFor(r => r)
                                   .Custom((r, context) =>
                                   {
                                       string errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                       // Each foreach iteration has its own detRow, so this
                                       // message names the row that failed, even though the rule
                                       // runs later.
                                       string customMessage = String.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);

                                       var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(
                                           errorField,
                                           customMessage,
                                           docHeader.AcStockAdjustmentMID,
                                           "RecordNotExists");

                                       context.AddFailure(failure);
                                   });
                }

                //--Check Stock Adjustment Type ID
                List<AcStockAdjustmentType> sadDets = null;
                var parSadTypeID = Db.CreateParam("AcStockAdjustmentTypeID", detRow.AcStockAdjustmentTypeID, null, DbType.String);
                // The row's type is checked on its own; the header default picked above plays no
                // part in it.
                sadDets = Db.SqlList<AcStockAdjustmentType>("SELECT AcStockAdjustmentTypeID, PlusMinus, AdjustmentFactor FROM AcStockAdjustmentType WHERE AcStockAdjustmentTypeID = @AcStockAdjustmentTypeID", new[] { parSadTypeID });
                if (sadDets.Count == 0)
                {
                    customValidator.RuleFor(r => r)
                                   .Custom((r, context) =>
                                   {
                                       string errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                       string customMessage = String.Format("Stock Adjustment Type not exists. Stock Adjustment Type ID: {0}", detRow.AcStockAdjustmentTypeID);

                                       var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(
                                           errorField,
                                           customMessage,
                                           docHeader.AcStockAdjustmentMID,
                                           "RecordNotExists");

                                       context.AddFailure(failure);
                                   });
                }

                //============== Start Validation ==============
                validatorResult = customValidator.Validate(request.StockAdjustment);
                // The validator is checked once per row. The first row that fails throws, and no
                // later row is looked up. Earlier rows' rules are checked again, but they have
                // already passed.
                if (!validatorResult.IsValid) { throw validatorResult.ToException(); }

                //=========== Inserting Details Information ===========
                var documentD = new AcStockAdjustmentD();
                // Each detail row gets a fresh GUID as its key, while the header number links it
                // to its document.
                documentD.AcStockAdjustmentDID = Guid.NewGuid().ToString();
                documentD.AcStockAdjustmentMID = docHeader.AcStockAdjustmentMID;
                documentD.ItemNo = detRow.ItemNo;
                // The display order repeats the caller's ItemNo.
                documentD.ItemDisplaySeq = detRow.ItemNo;
                documentD.AcCompanyID = strCompanyID;
                documentD.AcStockID = detRow.AcStockID;
                documentD.AcStockUOMID = detRow.AcStockUOMID;
                documentD.AcStockAdjustmentTypeID = detRow.AcStockAdjustmentTypeID;
                // Indexing [0] is reached only after the checks above threw on empty lookups, so
                // both lists hold a row here.
                documentD.ItemPlusMinus = sadDets[0].PlusMinus;
                documentD.ItemAdjustmentFactor = sadDets[0].AdjustmentFactor;
                documentD.ItemUnitCost = stockDetails[0].StockCost;
                List<StockWithItemUnitPrice> stockPriceWithSPL = null;
                documentD.ItemUnitPrice = 0;
                documentD.ItemQuantity = detRow.ItemQuantity;
                documentD.ItemTotalCost = 0;
                documentD.ItemTotalPrice = 0;
                documentD.ItemTotalCostWithAdjustmentFactor = 0;
                documentD.ItemTotalPriceWithAdjustmentFactor = 0;
                // The selling price comes from a stored procedure that is given company, stock,
                // UOM and location. If it returns no rows, the unit price stays 0.
                stockPriceWithSPL = Db.SqlList<StockWithItemUnitPrice>("EXEC dbo.pfGetStockSellingPrice @AcCompanyID, @AcStockID, @AcStockUOMID," + " @AcLocationID", new[] { parCompID, parStkID, parUOMID, parLocID }).ToList();
                if (stockPriceWithSPL.Count > 0)
                {
                    documentD.ItemUnitPrice = stockPriceWithSPL[0].ItemUnitPrice;
                }
                // Totals are unit value times quantity, then times the factor. For example, cost
                // 2.50, quantity 4 and factor -1 give a total cost of 10 and a factored cost of
                // -10.
                documentD.ItemTotalPrice = (documentD.ItemUnitPrice * documentD.ItemQuantity);
                documentD.ItemTotalCost = (documentD.ItemUnitCost * documentD.ItemQuantity);
                documentD.ItemTotalCostWithAdjustmentFactor = (documentD.ItemTotalCost * documentD.ItemAdjustmentFactor);
                documentD.ItemTotalPriceWithAdjustmentFactor = (documentD.ItemTotalPrice * documentD.ItemAdjustmentFactor);
                documentD.ItemRemark1 = detRow.ItemRemark1;
                documentD.ItemRemark2 = "";
                documentD.CreateBy = doneBy;
                documentD.CreateDate = DateTime.Now;
                documentD.EditBy = doneBy;
                documentD.EditDate = DateTime.Now;
                documentD.Stamp = 0;
                documentD.StockBarcode = stockDetails[0].StockBarcode;
                documentD.ItemRemark3 = "";
                //=========== End of Inserting Details Information ===========

                documentDList.Add(documentD);
            } // Next Detail Row
            // Document totals add the factored line totals, so a line at -10 and one at 6 give -4.
            // No rows give 0.
            documentM.DocumentTotalCost = documentDList.Sum(item => item.ItemTotalCostWithAdjustmentFactor);
            documentM.DocumentTotalPrice = documentDList.Sum(item => item.ItemTotalPriceWithAdjustmentFactor);

            // Commands on this connection may run for up to 600 seconds, which covers the saves
            // and the posting call.
            Db.SetCommandTimeout(600);
            // The header is saved before its rows, and the commit comes only after the last row.
            // Any failure in between undoes the whole document.
            var trans = Db.OpenTransaction();
            try
            {
                Db.Save<AcStockAdjustmentM>(documentM);
                foreach (var docRowDetail in documentDList)
                {
                    Db.Save<AcStockAdjustmentD>(docRowDetail);
                }
                trans.Commit();
            }
            catch (Exception ex)
            {
                // After the rollback, the exception is turned into a validation failure. The rule
                // added here always fails, so the Validate call below always throws and the
                // request stops.
                trans.Rollback();
                customValidator.RuleFor(r => r)
                               .Custom((r, context) =>
                               {
                                   string errorField = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                                   // The number is followed by two line breaks and then the
                                   // database error text.
                                   string customMessage = String.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcStockAdjustmentMID, Environment.NewLine, ex.Message);

                                   var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(
                                       errorField,
                                       customMessage,
                                       docHeader.AcStockAdjustmentMID,
                                       "DocumentSaving");

                                   context.AddFailure(failure);
                               });
                validatorResult = customValidator.Validate(request.StockAdjustment);
                if (!validatorResult.IsValid) { throw validatorResult.ToException(); }
            }

            // This names the step that was running, so the posting error message can say where it
            // stopped.
            string strPostingSteps = "";

            try
            {
                //===================================
                //=============POSTING===============
                //===================================
                strPostingSteps = "Posting Document";
                var cmdPostingDoc = Db.CreateCommand();
                // Posting runs after the commit and outside the transaction. If it fails, the
                // saved document stays in the database, and the caller gets a "DocumentPosting"
                // error.
                cmdPostingDoc.CommandText = "EXEC dbo.pfPostStockAdjustment @DocumentNumber";
                cmdPostingDoc.CommandType = CommandType.Text;
                cmdPostingDoc.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcStockAdjustmentMID));
                cmdPostingDoc.ExecNonQuery();
            }
            catch (Exception ex)
            {
                customValidator.RuleFor(r => r)
                               .Custom((r, context) =>
                               {
                                   string errorField = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                                   string customMessage = String.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcStockAdjustmentMID, Environment.NewLine, ex.Message);

                                   var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(
                                       errorField,
                                       customMessage,
                                       docHeader.AcStockAdjustmentMID,
                                       "DocumentPosting");

                                   context.AddFailure(failure);
                               });
                validatorResult = customValidator.Validate(request.StockAdjustment);
                // This catch always adds a failing rule, so execution goes on past it only when
                // posting succeeded.
                if (!validatorResult.IsValid) { throw validatorResult.ToException(); }
            }
            var result = new StockAdjustmentSimple();
            // The reply is read back from the database, so it shows whatever posting wrote and not
            // only the values built here.
            result.DocumentHeader = Db.Single<AcStockAdjustmentMSimple>(x => x.AcStockAdjustmentMID == docHeader.AcStockAdjustmentMID);
            // Select with no filter reads every detail row; filtering by document and ordering by
            // ItemNo then happen in memory.
            result.DocumentDetails = Db.Select<AcStockAdjustmentDSimple>().Where(o => o.AcStockAdjustmentMID == docHeader.AcStockAdjustmentMID).OrderBy(p => p.ItemNo).ToList();

            // The success message is fixed, and errors never reach this point because each one is
            // thrown as an exception.
            return new CreateStockAdjustmentSimpleResponse
            {
                StockAdjustment = result,
                ResponseStatus = new ResponseStatus
                {
                    Message = "Stock Adjustment created successfully"
                }
            };
        }
    }
}
