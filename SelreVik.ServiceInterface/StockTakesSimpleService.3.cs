/*
 * Creates a stock take document from a web request, stores its header and lines in one
 * transaction, then runs a database posting procedure and returns the stored document. Post works
 * through fixed stages: a first validator checks the request shape, then database lookups add
 * custom failure rules to a second validator that is rerun after each check, so the first failing
 * stage stops the request. Line cost, price and old quantity come from a stock view for the
 * location's company, and the variance and totals are worked out per line. Save and posting errors
 * are also reported as validation failures, so callers see one error format.
 */
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Linq;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Data;
using ServiceStack.OrmLite;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack rejects unauthenticated callers before Post runs.
    /// </summary>
    [Authenticate]
    public class StockTakesSimpleService : Service
    {
        const int PageCount = 20;

        /// <summary>
        /// The caller's session must also hold this permission, checked by ServiceStack before the
        /// method body runs.
        /// </summary>
        [RequiredPermission("StockTake-Transaction.ADD")]
        public object Post(CreateStockTakeSimple request)
        {
            AcStockTakeMSimple docHeader = docHeader = request.StockTake.DocumentHeader.ConvertTo<AcStockTakeMSimple>();
            List<AcStockTakeDSimple> docRows = docRows = request.StockTake.DocumentDetails.ConvertTo<List<AcStockTakeDSimple>>();

            AcStockTakeM ac = new AcStockTakeM();
            List<AcStockTakeD> acLine = new List<AcStockTakeD>();

            // This validator checks the request itself before any database lookup, so a malformed
            // request fails without touching the tables.
            StockTakeSimple_Add_Validator headerValidator = new StockTakeSimple_Add_Validator();
            ValidationResult headerValidatorRst = new ValidationResult();
            headerValidatorRst = headerValidator.Validate(request.StockTake);
            if (!headerValidatorRst.IsValid) { throw headerValidatorRst.ToException(); }

            // This validator starts empty and gains one always-failing Custom rule per problem
            // found below; every later Validate call reruns all the rules added so far.
            StockTakeSimpleValidator validator = new StockTakeSimpleValidator();

            IDbCommand cmdAcExists = Db.CreateCommand();
            cmdAcExists.CommandText = "SELECT 1 As Record FROM AcStockTakeM WHERE AcStockTakeMID = @AcStockTakeMID";
            cmdAcExists.CommandType = CommandType.Text;
            IDbDataParameter paramAcExists = Db.CreateParam("AcStockTakeMID", docHeader.AcStockTakeMID, fieldType: typeof(string));
            cmdAcExists.Parameters.Add(paramAcExists);
            // ExecuteScalar returns null when the query yields no row, so a non-null value means
            // the document number is already taken.
            object objAcExists = cmdAcExists.ExecuteScalar();

            if (objAcExists != null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyPath = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var description = $"Record already exists. Stock Takes Number: {docHeader.AcStockTakeMID}";
                    var e = new ValidationFailure(propertyPath, description, docHeader.AcStockTakeMID, "RecordExists");
                    context.AddFailure(e);
                });
            }

            IDbCommand cmdAcLOCExists = Db.CreateCommand();
            cmdAcLOCExists.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmdAcLOCExists.CommandType = CommandType.Text;
            IDbDataParameter paramAcLOCExists = Db.CreateParam("AcLocationID", docHeader.AcLocationID, fieldType: typeof(string));
            cmdAcLOCExists.Parameters.Add(paramAcLOCExists);
            object objAcLOCExists = cmdAcLOCExists.ExecuteScalar();

            // Here a null result means the location ID is unknown, which is reported with the
            // error code RecordNotExists.
            if (objAcLOCExists == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyPath = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var description = $"Location not exists. Location ID: {docHeader.AcLocationID}";
                    var e = new ValidationFailure(propertyPath, description, docHeader.AcStockTakeMID, "RecordNotExists");
                    context.AddFailure(e);
                });
            }

            IDbDataParameter paramAcLOCExists2 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);
            // The company ID is read from the location and scopes the stock lookups below; Scalar
            // gives null for an unknown location, but the validation before the loop throws in
            // that case before the value is used.
            string intCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { paramAcLOCExists2 });

            IDbDataParameter paramAcCompanyID = Db.CreateParam("AcCompanyID", intCompanyID, dbType: DbType.String);

            // Every header and line row is stamped with this tag as creator and last editor.
            string strCreateByApp = "WEB API";


            ac.AcStockTakeMID = docHeader.AcStockTakeMID;
            ac.AcLocationID = docHeader.AcLocationID;
            // Only the date part is stored, so a request time of 14:30 is saved as midnight of
            // that day.
            ac.DocumentDate = docHeader.DocumentDate.Date;
            ac.RefDocumentNo = docHeader.RefDocumentNo;
            ac.DocumentRemark = docHeader.DocumentRemark;
            ac.ExtraRemark1 = docHeader.ExtraRemark1;
            ac.ExtraRemark2 = docHeader.ExtraRemark2;
            ac.ExtraRemark3 = docHeader.ExtraRemark3;
            ac.ExtraRemark4 = docHeader.ExtraRemark4;
            ac.DocumentNote = "";
            ac.IsCancel = "N";
            ac.CreateBy = strCreateByApp;
            ac.CreateDate = DateTime.Now;
            ac.EditBy = strCreateByApp;
            ac.EditDate = DateTime.Now;
            ac.Stamp = 0;
            ac.IsHold = "N";

            // Runs the document-exists and location rules, so header problems throw before any
            // stock line is looked up.
            headerValidatorRst = validator.Validate(request.StockTake);
            if (!headerValidatorRst.IsValid) { throw headerValidatorRst.ToException(); }

            foreach (AcStockTakeDSimple detRow in docRows)
            {
                List<Acvw_AcStockCompany> acvw = null;

                IDbDataParameter paramStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                IDbDataParameter paramAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);
                
                // A line whose stock ID and UOM ID are both empty strings skips the lookup and
                // takes a blank view row, so its cost, price and old quantity are that row's
                // default values; a null ID does not match this test and goes to the query.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "") {
                    acvw = new List<Acvw_AcStockCompany>();
                    acvw.Add(new Acvw_AcStockCompany());
                } else {
                    // The lookup must match company, stock and UOM together; when several rows
                    // match, only the first is used below.
                    acvw = Db.SqlList<Acvw_AcStockCompany>("SELECT * FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new IDbDataParameter[] { paramAcCompanyID, paramStockID, paramAcStockUOMID });
                }

                // No matching stock row adds a failure naming this line's stock and UOM IDs.
                if (acvw.Count == 0)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyPath = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var description = $"Stock not exists. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}";
                        var e = new ValidationFailure(propertyPath, description, docHeader.AcStockTakeMID, "RecordNotExists");
                        context.AddFailure(e);
                    });

                }

                // This runs every rule added so far. Header and location failures have already
                // thrown before the loop, so the request stops on the first line that fails.
                headerValidatorRst = validator.Validate(request.StockTake);
                if (!headerValidatorRst.IsValid) { throw headerValidatorRst.ToException(); }

                AcStockTakeD line = new AcStockTakeD();
                // Each line gets a new GUID string as its key, so resubmitted lines never share an
                // ID.
                line.AcStockTakeDID = Guid.NewGuid().ToString();
                line.AcStockTakeMID = docHeader.AcStockTakeMID;
                line.ItemNo = detRow.ItemNo;
                line.ItemDisplaySeq = (decimal)detRow.ItemNo;
                line.AcCompanyID = intCompanyID;
                line.AcStockID = detRow.AcStockID;
                line.AcStockUOMID = detRow.AcStockUOMID;
                line.ItemUnitCost = acvw[0].StockCost;
                line.ItemUnitPrice = acvw[0].StockPrice1;
                line.ItemQuantityOld = acvw[0].StockBalanceQuantity;
                line.ItemQuantityNew = detRow.ItemQuantityNew;
                // Variance is counted minus system balance: with an old quantity of 10 and a new
                // count of 7 the variance is -3, and with a unit price of 5 the total price
                // becomes -15.
                line.ItemQuantityVariance = line.ItemQuantityNew - line.ItemQuantityOld;
                line.ItemTotalPrice = line.ItemUnitPrice * line.ItemQuantityVariance;
                line.ItemTotalCost = line.ItemUnitCost * line.ItemQuantityVariance;
                // The accumulated quantities in stock UOM are left at zero when the line is
                // created.
                line.ItemQuantityOldAccumulateByStockInUOM = 0;
                line.ItemQuantityNewAccumulateByStockInUOM = 0;
                line.ItemQuantityVarianceAccumulateByStockInUOM = 0;
                line.ItemRemark1 = detRow.ItemRemark1;
                line.ItemRemark2 = "";
                line.CreateBy = strCreateByApp;
                line.CreateDate = DateTime.Now;
                line.EditBy = strCreateByApp;
                line.EditDate = DateTime.Now;
                line.Stamp = 0;
                line.StockBarcode = acvw[0].StockBarcode;
                line.ItemRemark3 = "";
                acLine.Add(line);
            }

            // OrmLite's timeout is in seconds, so the save and posting commands below may each run
            // for up to ten minutes.
            Db.SetCommandTimeout(600);

            // Header and lines are saved together, so either all rows are stored or, after a
            // rollback, none are.
            IDbTransaction dbTrans = Db.OpenTransaction();
            try
            {
                // The false argument saves only this row and not any referenced child objects.
                Db.Save(ac, false);

                foreach (AcStockTakeD add in acLine)
                {
                    Db.Save(add, false);
                }

                dbTrans.Commit();
            }
            catch (Exception ex)
            {
                // After rolling back, a failure holding the database error message is added; since
                // that rule always fails, the Validate call below always throws and the catch
                // never falls through.
                dbTrans.Rollback();

                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyPath = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var description = $"Document failed to save. Document Number: {docHeader.AcStockTakeMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
                    var e = new ValidationFailure(propertyPath, description, docHeader.AcStockTakeMID, "DocumentSaving");
                    context.AddFailure(e);
                });

                headerValidatorRst = validator.Validate(request.StockTake);
                if (!headerValidatorRst.IsValid) { throw headerValidatorRst.ToException(); }

            }

            // Names the posting stage in progress so a failure message can report where posting
            // stopped.
            string strPostingSteps = "";

            try
            {
                strPostingSteps = "Posting Document";
                IDbCommand stmtPosting = Db.CreateCommand();
                // The posting procedure runs after the save has been committed, so a posting
                // failure is reported while the saved header and lines stay in the database.
                stmtPosting.CommandText = "EXEC dbo.pfPostStockTake @DocumentNumber";
                stmtPosting.CommandType = CommandType.Text;
                stmtPosting.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcStockTakeMID));
                stmtPosting.ExecNonQuery();

            }
            catch (Exception ex)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyPath = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var description = $"Document failed to post at [{strPostingSteps}]. Document Number: {docHeader.AcStockTakeMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
                    var e = new ValidationFailure(propertyPath, description, docHeader.AcStockTakeMID, "DocumentPosting");
                    context.AddFailure(e);
                });

                headerValidatorRst = validator.Validate(request.StockTake);
                if (!headerValidatorRst.IsValid) { throw headerValidatorRst.ToException(); }

            }

            // The response is read back from the database by document number rather than echoed
            // from the request.
            StockTakeSimple stkTake = new StockTakeSimple();
            stkTake.DocumentHeader = Db.Single<AcStockTakeMSimple>(x => x.AcStockTakeMID == docHeader.AcStockTakeMID);
            // Select returns a list, and the document filter and ItemNo ordering are then applied
            // to that list in memory.
            stkTake.DocumentDetails = Db.Select<AcStockTakeDSimple>().Where(o => o.AcStockTakeMID == docHeader.AcStockTakeMID).OrderBy(p => p.ItemNo).ToList();

            var response = new CreateStockTakeSimpleResponse
            {
                StockTake = stkTake,
                ResponseStatus = new ServiceStack.ResponseStatus { Message = "Stock Take created successfully" }
            };

            return response;

        }
    }
}
