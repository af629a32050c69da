/*
 * Creates and posts a stock take document from a web request. The header is first checked by a
 * fluent validator. The database is then checked for a duplicate document number and for the
 * location, and the company is resolved from that location. Each detail line takes its cost, price
 * and barcode from a stock view and its system quantity from a stored procedure. Header and
 * details are saved in one transaction, a posting procedure runs, and the stored rows are read
 * back as the response. All database-driven failures go through a single StockTakeSimpleValidator
 * instance: a rule is added only when a check fails, and the next Validate call throws.
 */
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every method of this service needs an authenticated session, and Post also needs the
    /// permission below.
    /// </summary>
    [Authenticate]
    public class StockTakesSimpleService : Service
    {
        const int PageCount = 20;

        [RequiredPermission("StockTake-Transaction.ADD")]
        public object Post(CreateStockTakeSimple request)
        {
            // ConvertTo copies matching properties into the simple header and detail types. The
            // rest of the method reads docHeader and docDetails, while request.StockTake is only
            // ever passed to the validators.
            var docHeader = request.StockTake.DocumentHeader.ConvertTo<AcStockTakeMSimple>();
            var docDetails = request.StockTake.DocumentDetails.ConvertTo<List<AcStockTakeDSimple>>();

            // Construct Stock Take Document
            AcStockTakeM acStockTakeM = new AcStockTakeM();
            // Details are collected here and saved only after every line has passed its checks, so
            // a failing line leaves nothing in the database.
            List<AcStockTakeD> acStockTakeDs = new List<AcStockTakeD>();

            // Basic Validation
            StockTakeSimple_Add_Validator orderValidation = new StockTakeSimple_Add_Validator();
            ServiceStack.FluentValidation.Results.ValidationResult results = new ServiceStack.FluentValidation.Results.ValidationResult();

            // The static field rules run before any database query, so malformed input throws
            // without touching the database.
            results = orderValidation.Validate(request.StockTake);
            if (!results.IsValid)
            {
                throw results.ToException();
            }

            // Rules added to this instance stay on it. Each later Validate call re-runs every rule
            // added so far, and every added rule always reports a failure, so any Validate call
            // after a rule is added throws.
            StockTakeSimpleValidator customValidation = new StockTakeSimpleValidator();

            // Custom Validation (Duplication Records)
            IDbCommand dbCmd1 = base.Db.CreateCommand();
            // ExecuteScalar returns the first column of the first row, or null when there is no
            // row, so a non-null result means the document number is already taken.
            dbCmd1.CommandText = "SELECT 1 As Record FROM AcStockTakeM WHERE AcStockTakeMID = @AcStockTakeMID";
            dbCmd1.CommandType = CommandType.Text;
            var prm1 = base.Db.CreateParam("AcStockTakeMID", docHeader.AcStockTakeMID, typeof(string));

            dbCmd1.Parameters.Add(prm1);
            object obj1 = dbCmd1.ExecuteScalar();

            // The rule is only registered here. It fires at the Validate call after the header is
            // built, together with the location rule, so both header errors can come back in one
            // response.
            if (obj1 != null)
            {
                customValidation
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propNameCompleted = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errMsg1 = $"Record already exists. Stock Takes Number: {docHeader.AcStockTakeMID}";
                        var validationError1 = new ServiceStack.FluentValidation.Results.ValidationFailure(propNameCompleted, errMsg1, docHeader.AcStockTakeMID, "RecordExists");

                        context.AddFailure(validationError1);
                    });
            }

            // Custom Validation (Location no exists)
            IDbCommand dbCmd2 = base.Db.CreateCommand();
            dbCmd2.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmd2.CommandType = CommandType.Text;
            var prm2 = base.Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));

            dbCmd2.Parameters.Add(prm2);
            object obj2 = dbCmd2.ExecuteScalar();

            // Here the test is inverted: no row means the location is unknown.
            if (obj2 == null)
            {
                customValidation
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propNameCompleted = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errMsg1 = $"Location not exists. Location ID: {docHeader.AcLocationID}";
                        var validationError1 = new ServiceStack.FluentValidation.Results.ValidationFailure(propNameCompleted, errMsg1, docHeader.AcStockTakeMID, "RecordNotExists");

                        context.AddFailure(validationError1);
                    });
            }


            var prm3 = base.Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);
            // This runs before the location failure is raised. Whatever it returns for a missing
            // location is never used, because Validate throws before the loop reads it.
            string acCompanyId = base.Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { prm3 });
            // This one parameter object is passed to every detail lookup in the loop.
            var pramAcCompanyId = base.Db.CreateParam("AcCompanyID", acCompanyId, dbType: DbType.String);
            // Every create and edit audit field on the header and the details is set from this
            // fixed name.
            string userName = "WEB API";

            #region AcStockTakeM
            acStockTakeM.AcStockTakeMID = docHeader.AcStockTakeMID;
            acStockTakeM.AcLocationID = docHeader.AcLocationID;
            // Date drops the time of day, so a 15:30 timestamp is stored as midnight of the same
            // day. The stock balance procedure later gets the same truncated date.
            acStockTakeM.DocumentDate = docHeader.DocumentDate.Date;
            acStockTakeM.RefDocumentNo = docHeader.RefDocumentNo;
            acStockTakeM.DocumentRemark = docHeader.DocumentRemark;
            acStockTakeM.ExtraRemark1 = docHeader.ExtraRemark1;
            acStockTakeM.ExtraRemark2 = docHeader.ExtraRemark2;
            acStockTakeM.ExtraRemark3 = docHeader.ExtraRemark3;
            acStockTakeM.ExtraRemark4 = docHeader.ExtraRemark4;
            acStockTakeM.DocumentNote = "";
            acStockTakeM.IsCancel = "N";
            acStockTakeM.CreateBy = userName;
            acStockTakeM.CreateDate = DateTime.Now;
            acStockTakeM.EditBy = userName;
            acStockTakeM.EditDate = DateTime.Now;
            acStockTakeM.Stamp = 0;
            acStockTakeM.IsHold = "N";
            #endregion AcStockTakeM

            // This raises any header failures registered above before the details are examined.
            results = customValidation.Validate(request.StockTake);
            if (!results.IsValid)
            {
                throw results.ToException();
            }

            // Custom Validation (Detail validation)
            foreach (AcStockTakeDSimple detRow in docDetails)
            {
                List<Acvw_AcStockCompany> acPrice = null;
                var pramAcStockIDD = base.Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                var pramAcStockUOMIDD = base.Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);

                // When both ids are empty, the lookup is skipped and a default-constructed row is
                // used in its place. Such a line passes the existence check and takes its cost,
                // price and barcode from that empty row. When only one id is empty, the query
                // still runs.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    acPrice = new List<Acvw_AcStockCompany>();
                    Acvw_AcStockCompany acPriceRow = new Acvw_AcStockCompany();

                    acPrice.Add(acPriceRow);
                }
                else
                {
                    // This matches on company, stock and unit of measure together. An empty result
                    // means the stock/UOM pair does not exist for this location's company.
                    acPrice = base.Db.SqlList<Acvw_AcStockCompany>("SELECT * FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID "
                                                              + "AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { pramAcCompanyId, pramAcStockIDD, pramAcStockUOMIDD });
                }

                if (acPrice.Count == 0)
                {
                    customValidation
                        .RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            var propNameCompleted = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var errMsg1 = $"Stock not exists. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}";
                            var validationError1 = new ServiceStack.FluentValidation.Results.ValidationFailure(propNameCompleted, errMsg1, docHeader.AcStockTakeMID, "RecordNotExists");

                            context.AddFailure(validationError1);
                        });
                }

                // Validation runs once per line, so the first unknown stock throws before later
                // lines are looked up. Header failures registered above have already thrown before
                // the loop.
                results = customValidation.Validate(request.StockTake);

                if (!results.IsValid)
                {
                    throw results.ToException();
                }

                #region AcStockTakeD
                AcStockTakeD acStockTakeD = new AcStockTakeD();
                // Each line gets a fresh GUID as its key, so resubmitting the same lines never
                // collides on detail ids.
                acStockTakeD.AcStockTakeDID = Guid.NewGuid().ToString();
                acStockTakeD.AcStockTakeMID = docHeader.AcStockTakeMID;
                acStockTakeD.ItemNo = detRow.ItemNo;
                // The display sequence mirrors the submitted item number, which also sets the
                // order of the details in the response.
                acStockTakeD.ItemDisplaySeq = detRow.ItemNo;
                acStockTakeD.AcCompanyID = acCompanyId;
                acStockTakeD.AcStockID = detRow.AcStockID;
                acStockTakeD.AcStockUOMID = detRow.AcStockUOMID;

                // If several view rows match, only the first supplies cost and price, and the
                // barcode below comes from the same row.
                acStockTakeD.ItemUnitCost = acPrice[0].StockCost;
                acStockTakeD.ItemUnitPrice = acPrice[0].StockPrice1;

                var pramDetAcCompanyId = base.Db.CreateParam("AcCompanyID", acCompanyId, dbType: DbType.String);
                var pramAcStockID = base.Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                var pramAcStockUOMID = base.Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);
                var pramAcLocationID = base.Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);
                var pramAsAtDate = base.Db.CreateParam("AsAtDate", docHeader.DocumentDate.Date, dbType: DbType.DateTime);
                var pramDocumentType = base.Db.CreateParam("DocumentType", "STK_TAKE", dbType: DbType.String);
                var pramDocumentNo = base.Db.CreateParam("DocumentNo", docHeader.AcStockTakeMID, dbType: DbType.String);

                // The procedure gets the company, stock, unit, location and document date along
                // with this document's type and number. It returns a balance that may be null, and
                // null is treated as zero below.
                decimal? systemQty = base.Db.Scalar<decimal?>("EXEC dbo.pfGetStockAsAtDateBalanceInfoByLocationExcludeDocument @AcCompanyID, @AcStockID, @AcStockUOMID, @AcLocationID, @AsAtDate, @DocumentType, @DocumentNo",
                    new[] { pramDetAcCompanyId, pramAcStockID, pramAcStockUOMID, pramAcLocationID, pramAsAtDate, pramDocumentType, pramDocumentNo });

                acStockTakeD.ItemQuantityOld = systemQty ?? 0;
                acStockTakeD.ItemQuantityNew = detRow.ItemQuantityNew;

                // The variance is counted minus system quantity, and both totals use the variance,
                // not the counted quantity. For example, a system quantity of 12 and a count of 10
                // give a variance of -2; with a price of 5 and a cost of 3, the total price is -10
                // and the total cost is -6.
                acStockTakeD.ItemQuantityVariance = acStockTakeD.ItemQuantityNew - acStockTakeD.ItemQuantityOld;
                acStockTakeD.ItemTotalPrice = acStockTakeD.ItemUnitPrice * acStockTakeD.ItemQuantityVariance;
                acStockTakeD.ItemTotalCost = acStockTakeD.ItemUnitCost * acStockTakeD.ItemQuantityVariance;
                // The accumulated-by-stock-UOM quantities are always stored as zero by this
                // service.
                acStockTakeD.ItemQuantityOldAccumulateByStockInUOM = 0;
                acStockTakeD.ItemQuantityNewAccumulateByStockInUOM = 0;
                acStockTakeD.ItemQuantityVarianceAccumulateByStockInUOM = 0;

                acStockTakeD.ItemRemark1 = detRow.ItemRemark1;
                acStockTakeD.ItemRemark2 = "";
                acStockTakeD.CreateBy = userName;
                acStockTakeD.CreateDate = DateTime.Now;
                acStockTakeD.EditBy = userName;
                acStockTakeD.EditDate = DateTime.Now;
                acStockTakeD.Stamp = 0;
                acStockTakeD.StockBarcode = acPrice[0].StockBarcode;
                acStockTakeD.ItemRemark3 = "";

                acStockTakeDs.Add(acStockTakeD);
                #endregion AcStockTakeD
            }


            // The 600-second timeout applies to the commands that follow on this connection,
            // including the saves and the posting procedure.
            base.Db.SetCommandTimeout(600);  // 10 Minutes

            // The transaction covers only the header and detail saves. Posting runs after the
            // commit, so a posting failure leaves the document saved but unposted.
            var trans = base.Db.OpenTransaction();
            try
                {
                // Insert Master and Detail
                base.Db.Save(acStockTakeM);

                foreach (var acStockTakeD in acStockTakeDs)
                    {
                    // OrmLite Save inserts or updates by primary key. Each detail has a new GUID,
                    // so each one is inserted.
                    base.Db.Save(acStockTakeD);
                    }

                // Commit
                trans.Commit();
                }
            catch (Exception ex)
                {
                // Rolling back removes a header that was saved before a detail failed. The
                // exception is then reported as a validation failure carrying its message.
                trans.Rollback();

                // Error Message From Data Saving
                customValidation
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propNameCompleted = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        var errMsg1 = $"Document failed to save. Document Number: {docHeader.AcStockTakeMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
                        var validationError1 = new ServiceStack.FluentValidation.Results.ValidationFailure(propNameCompleted, errMsg1, docHeader.AcStockTakeMID, "DocumentSaving");

                        context.AddFailure(validationError1);
                    });

                // The rule just added always fails, so this Validate call always throws, and
                // control never reaches posting after a failed save.
                results = customValidation.Validate(request.StockTake);

                if (!results.IsValid)
                    {
                    throw results.ToException();
                    }
                }


            // This records which posting step was running so that the error message can name it.
            // Only one step is set so far.
            string strPostingSteps = "";

            try  // Post Stock Take
            {
                strPostingSteps = "Posting Document";

                IDbCommand dbCmPostOrder = base.Db.CreateCommand();
                dbCmPostOrder.CommandText = "EXEC dbo.pfPostStockTake @DocumentNumber";
                dbCmPostOrder.CommandType = CommandType.Text;
                dbCmPostOrder.Parameters.Add(base.Db.CreateParam("DocumentNumber", docHeader.AcStockTakeMID));

                // The posting procedure receives only the document number and works on the rows
                // committed above.
                dbCmPostOrder.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // Error Message From Document Posting
                customValidation
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propNameCompleted = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                        // The message contains the step name, the document number and the database
                        // error after a blank line, for example "Document failed to post at
                        // [Posting Document]".
                        var errMsg1 = $"Document failed to post at [{strPostingSteps}]. Document Number: {docHeader.AcStockTakeMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
                        var validationError1 = new ServiceStack.FluentValidation.Results.ValidationFailure(propNameCompleted, errMsg1, docHeader.AcStockTakeMID, "DocumentPosting");

                        context.AddFailure(validationError1);
                    });

                results = customValidation.Validate(request.StockTake);

                if (!results.IsValid)
                {
                    throw results.ToException();
                }                
            }

            // Query Created Document
            StockTakeSimple stockTakeSimple = new StockTakeSimple();

            // The header is read back from the database rather than echoed from the request, so
            // the response shows the stored values, including any changes made by posting.
            stockTakeSimple.DocumentHeader = base.Db.Single<AcStockTakeMSimple>(x => x.AcStockTakeMID == docHeader.AcStockTakeMID);

            // Select with no filter reads all detail rows of the table; the Where and OrderBy then
            // run in memory, sorted by item number.
            stockTakeSimple.DocumentDetails = base.Db.Select<AcStockTakeDSimple>().Where(o => o.AcStockTakeMID == docHeader.AcStockTakeMID)
                .OrderBy(p => p.ItemNo).ToList();

            var response = new CreateStockTakeSimpleResponse
            {
                StockTake = stockTakeSimple,

                ResponseStatus = new ResponseStatus
                {
                    Message = "Stock Take created successfully"
                }
            };

            // On success the response carries the stored document and a fixed success message.
            // Every failure path above throws instead of returning.
            return response;
        }
    }
}
