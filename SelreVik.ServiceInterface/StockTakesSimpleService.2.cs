/*
 * Creates and posts a stock-take document from a simplified request. The request is validated
 * first, then checked against the database: the document number must be new and the location must
 * exist. The location's company is then looked up, and full header and detail rows are built, with
 * each line priced from the stock-company view. Header and details are saved in one transaction. A
 * stored procedure then posts the document, and the stored rows are read back and returned. Each
 * database-side problem is recorded as a custom rule on one shared validator, and running that
 * validator throws the accumulated failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;
using SmartAccLibrary;
using System.Data;
using ServiceStack;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack rejects calls to this service that have no authenticated session.
    /// </summary>
    [ServiceStack.Authenticate]
    public class StockTakesSimpleService : Service
    {
        const int PageCount = 20;

        /// <summary>
        /// Callers also need the StockTake-Transaction.ADD permission.
        /// </summary>
        [RequiredPermission("StockTake-Transaction.ADD")]
        public object Post(CreateStockTakeSimple request)
        {

            // ConvertTo copies properties by matching name into the simple header and detail types
            // used below.
            AcStockTakeMSimple docHeader = request.StockTake.DocumentHeader.ConvertTo<AcStockTakeMSimple>();
            List<AcStockTakeDSimple> detail = request.StockTake.DocumentDetails.ConvertTo<List<AcStockTakeDSimple>>();
            AcStockTakeM newDoc = new AcStockTakeM();
            List<AcStockTakeD> newDet = new List<AcStockTakeD>();

            //auto validation
            var customErrors = new StockTakeSimple_Add_Validator();
            var validationResult = new ServiceStack.FluentValidation.Results.ValidationResult();
            validationResult = customErrors.Validate(request.StockTake);
            if (!validationResult.IsValid)
            {
                // ToException wraps the failures in a validation exception, which ServiceStack
                // returns as an error response.
                throw validationResult.ToException();
            }


            // Rules for the database checks are attached to this instance as problems are found.
            // Their lambdas capture local values and only run when Validate is called on it.
            var otherErrors = new StockTakeSimpleValidator();

            //check exists
            IDbCommand dbCmdExistsDocument = Db.CreateCommand();
            dbCmdExistsDocument.CommandText = "SELECT 1 As Record FROM AcStockTakeM WHERE AcStockTakeMID = @AcStockTakeMID";
            dbCmdExistsDocument.CommandType = CommandType.Text;
            IDbDataParameter paramExistsDocuctMID = Db.CreateParam("AcStockTakeMID", docHeader.AcStockTakeMID, typeof(string));
            dbCmdExistsDocument.Parameters.Add(paramExistsDocuctMID);
            // ExecuteScalar gives null when no row matches, so a non-null result means this
            // document number is already stored.
            object objExistsDocument = dbCmdExistsDocument.ExecuteScalar();
            if (objExistsDocument != null)
            {
                // RuleFor(r => r) targets the whole request object. The Custom body adds its
                // failure every time it runs, so the check is the decision to register the rule at
                // all.
                otherErrors.RuleFor(r => r).Custom((r, context) =>
                {
                    // The error key is the parent context's property chain extended with
                    // "IsExists".
                    var errKey = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errValue = string.Format("Record already exists. Stock Takes Number: {0}", docHeader.AcStockTakeMID);
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(errKey, errValue,
                        docHeader.AcStockTakeMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }

            //check location id
            IDbCommand dbCmdExistsLocation = Db.CreateCommand();
            dbCmdExistsLocation.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmdExistsLocation.CommandType = CommandType.Text;
            IDbDataParameter paramExistsLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            dbCmdExistsLocation.Parameters.Add(paramExistsLocationID);
            object objExistsLocation = dbCmdExistsLocation.ExecuteScalar();
            // A null result means no location has this ID.
            if (objExistsLocation == null)
            {
                otherErrors.RuleFor(r => r).Custom((r, context) =>
                {
                    var errKey = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errValue = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(errKey, errValue,
                        docHeader.AcStockTakeMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            //check company ID
            IDbDataParameter pCmdCompany = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);
            // This takes the company of the request's location. If the location is missing, the
            // result is null, but the validation below throws before that value is used for any
            // stock lookup or detail row.
            string strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { pCmdCompany });
            IDbDataParameter pCmdCompany1 = Db.CreateParam("AcCompanyID", strAcCompanyID, dbType: DbType.String);

            // This label is written into both create and edit user fields of the header and of
            // every detail row.
            const string midx = "WEB API";
            newDoc.AcStockTakeMID = docHeader.AcStockTakeMID;
            newDoc.AcLocationID = docHeader.AcLocationID;
            // Only the date part is kept, with the time of day set to midnight.
            newDoc.DocumentDate = docHeader.DocumentDate.Date;
            newDoc.RefDocumentNo = docHeader.RefDocumentNo;
            newDoc.DocumentRemark = docHeader.DocumentRemark;
            newDoc.ExtraRemark1 = docHeader.ExtraRemark1;
            newDoc.ExtraRemark2 = docHeader.ExtraRemark2;
            newDoc.ExtraRemark3 = docHeader.ExtraRemark3;
            newDoc.ExtraRemark4 = docHeader.ExtraRemark4;
            newDoc.DocumentNote = "";
            newDoc.IsCancel = "N";
            newDoc.CreateBy = midx;
            newDoc.CreateDate = DateTime.Now;
            newDoc.EditBy = midx;
            newDoc.EditDate = DateTime.Now;
            newDoc.Stamp = 0;
            newDoc.IsHold = "N";

            //detail validation
            var customErrors_OIDetail = new StockTakeSimpleValidator();

            // This is the first run of the database-check rules. It throws here if the
            // duplicate-document or missing-location rule was added.
            validationResult = otherErrors.Validate(request.StockTake);
            if (!validationResult.IsValid)
            {
                throw validationResult.ToException();
            }

            foreach (AcStockTakeDSimple detRow in detail)
            {
                List<Acvw_AcStockCompany> ds;

                IDbDataParameter pStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                IDbDataParameter pStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);
                string str = "SELECT * FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID";

                // When both the stock ID and UOM ID are empty strings, a blank view row is used
                // instead of a query. The line then passes the stock check and takes that row's
                // default cost, price, balance and barcode. Null IDs do not match "" and are
                // queried as usual.
                if ((detRow.AcStockID == "") && (detRow.AcStockUOMID == ""))
                {
                    Acvw_AcStockCompany ids = new Acvw_AcStockCompany();
                    ds = new List<Acvw_AcStockCompany>();
                    ds.Add(ids);
                }
                else
                {
                    // The query uses the company found for the location, so stock belonging to
                    // other companies is not matched.
                    ds = Db.SqlList<Acvw_AcStockCompany>(str, new[] { pCmdCompany1, pStockID, pStockUOMID });
                }

                // No matching row adds a stock-missing rule, and the Validate call just below then
                // throws. This is why ds[0] can be read safely afterwards.
                if (ds.Count == 0)
                {
                    otherErrors.RuleFor(r => r).Custom((r, context) =>
                    {
                        var errKey = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errValue = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}",
                            detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(errKey, errValue,
                            docHeader.AcStockTakeMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                // Rules pile up on otherErrors, so each call re-runs every rule added so far. Any
                // duplicate-document or missing-location failure added above has already thrown
                // before the loop.
                validationResult = otherErrors.Validate(request.StockTake);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }

                AcStockTakeD detD = new AcStockTakeD();
                // Each detail row gets a fresh GUID as its key.
                detD.AcStockTakeDID = Guid.NewGuid().ToString();
                detD.AcStockTakeMID = docHeader.AcStockTakeMID;
                detD.ItemNo = detRow.ItemNo;
                // The display sequence is set equal to the item number.
                detD.ItemDisplaySeq = detRow.ItemNo;
                detD.AcCompanyID = strAcCompanyID;
                detD.AcStockID = detRow.AcStockID;
                detD.AcStockUOMID = detRow.AcStockUOMID;
                // Cost, price, old balance and barcode come from the first matching row if the
                // view returns more than one.
                detD.ItemUnitCost = ds[0].StockCost;
                detD.ItemUnitPrice = ds[0].StockPrice1;
                detD.ItemQuantityOld = ds[0].StockBalanceQuantity;
                detD.ItemQuantityNew = detRow.ItemQuantityNew;
                // Variance is new minus old. Example: old 10, new 7 gives -3, and with a unit
                // price of 5 the total price is -15.
                detD.ItemQuantityVariance = detD.ItemQuantityNew - detD.ItemQuantityOld;
                detD.ItemTotalPrice = detD.ItemUnitPrice * detD.ItemQuantityVariance;
                detD.ItemTotalCost = detD.ItemUnitCost * detD.ItemQuantityVariance;
                // The accumulate-by-stock-in-UOM quantities are stored as zero.
                detD.ItemQuantityOldAccumulateByStockInUOM = 0;
                detD.ItemQuantityNewAccumulateByStockInUOM = 0;
                detD.ItemQuantityVarianceAccumulateByStockInUOM = 0;
                detD.ItemRemark1 = detRow.ItemRemark1;
                detD.ItemRemark2 = "";
                detD.CreateBy = midx;
                detD.CreateDate = DateTime.Now;
                detD.EditBy = midx;
                detD.EditDate = DateTime.Now;
                detD.Stamp = 0;
                detD.StockBarcode = ds[0].StockBarcode;
                detD.ItemRemark3 = "";

                newDet.Add(detD);
            }

            //save
            Db.SetCommandTimeout(600);
            // The transaction covers the header and all details, so either all of them are stored
            // or none are. OrmLite's Save inserts a row, or updates it if the primary key already
            // exists.
            var trans = Db.OpenTransaction();
            try
            {
                Db.Save(newDoc);
                foreach (AcStockTakeD det in newDet)
                {
                    Db.Save(det);
                }
                trans.Commit();
            }
            catch (Exception ex)
            {
                // Rolling back discards any rows already written. The failure is then recorded as
                // a rule, and Validate throws it with the database message.
                trans.Rollback();
                otherErrors.RuleFor(r => r).Custom((r, context) =>
                {
                    var errKey = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    // The format repeats {1}, so two line breaks separate the document number from
                    // the exception message.
                    var errValue = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcStockTakeMID, Environment.NewLine, ex.Message);
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(errKey, errValue,
                        docHeader.AcStockTakeMID, "DocumentSaving");
                    context.AddFailure(failure);
                });
                validationResult = otherErrors.Validate(request.StockTake);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }
            }

            //posting
            string strPostingSteps = "";
            try
            {
                // This label names the current step in any posting error message.
                strPostingSteps = "Posting Document";
                IDbCommand dbCmdPosting = Db.CreateCommand();
                // The posting procedure runs after the commit and outside the transaction. A
                // posting failure therefore leaves the saved document in place and only reports
                // the error.
                dbCmdPosting.CommandText = "EXEC dbo.pfPostStockTake @DocumentNumber";
                dbCmdPosting.CommandType = CommandType.Text;
                dbCmdPosting.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcStockTakeMID));
                dbCmdPosting.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // The posting failure follows the same pattern as the save failure, with its own
                // key and the step label in the message.
                otherErrors.RuleFor(r => r).Custom((r, context) =>
                {
                    var errKey = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var errValue = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcStockTakeMID, Environment.NewLine, ex.Message);
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(errKey, errValue,
                        docHeader.AcStockTakeMID, "DocumentPosting");
                    context.AddFailure(failure);
                });
                validationResult = otherErrors.Validate(request.StockTake);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }
            }

            StockTakeSimple oIScreen_New = new StockTakeSimple();
            // The header is read back from the database, so the response shows the row as stored
            // after posting.
            oIScreen_New.DocumentHeader = Db.Single<AcStockTakeMSimple>(x => x.AcStockTakeMID == docHeader.AcStockTakeMID);
            // Select with no filter loads every detail row, and the LINQ Where and OrderBy then
            // run in memory. This keeps only this document's lines, ordered by item number.
            oIScreen_New.DocumentDetails = Db.Select<AcStockTakeDSimple>().Where(o => o.AcStockTakeMID == docHeader.AcStockTakeMID).OrderBy(p => p.ItemNo).ToList();

            CreateStockTakeSimpleResponse wdsr = new CreateStockTakeSimpleResponse();
            wdsr.StockTake = oIScreen_New;
            // The response carries the re-read document together with a success message.
            wdsr.ResponseStatus = new ResponseStatus() { Message = "Stock Take created successfully" };

            return wdsr;
        }

    }
}
