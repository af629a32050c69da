/*
 * Creates a stock adjustment document, with a header and detail rows, from a simplified request,
 * then posts it. The request is first checked by a shape validator. Database lookups for the
 * document number, location, stock and adjustment types then queue custom rules on one shared
 * validator, which is run after the header checks and again for each detail row. Valid rows become
 * detail models whose costs, prices and factored totals are rolled up into the header. Header and
 * details are saved in one transaction, then a stored procedure posts the document, and the stored
 * result is read back for the response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using ServiceStack;
using ServiceStack.Text;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

using System.Runtime.Remoting.Contexts;
using ServiceStack.Auth;
using ServiceStack.FluentValidation;
using FluentValidation = ServiceStack.FluentValidation;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Only authenticated callers reach this service; the single Post handler also requires a
    /// specific permission.
    /// </summary>
    [Authenticate]
    public class StockAdjustmentsSimpleService : Service
    {
        private const int PageCount = 20;

        /// <summary>
        /// Callers without the StockAdjustment-Transaction.ADD permission are rejected before any
        /// of this method runs.
        /// </summary>
        [RequiredPermission("StockAdjustment-Transaction.ADD")]
        public object Post(CreateStockAdjustmentSimple request)
        {
            // Prepare & Validate Model(s)
            var docHeader = request.StockAdjustment.DocumentHeader.ConvertTo<AcStockAdjustmentMSimple>();
            var detRows = request.StockAdjustment.DocumentDetails.ConvertTo<List<AcStockAdjustmentDSimple>>();

            // The full header entity is filled field by field from the request plus looked-up and
            // fixed values, because the Simple type does not carry audit, stamp or default-type
            // columns.
            AcStockAdjustmentM oneModel = new AcStockAdjustmentM();
            var detModels = new List<AcStockAdjustmentD>();

            // This first pass checks only the request itself, with no database access, so
            // malformed input is rejected before any query runs.
            StockAdjustmentSimple_Add_Validator preValidator = new StockAdjustmentSimple_Add_Validator();
            FluentValidation.Results.ValidationResult preResult = new FluentValidation.Results.ValidationResult();            
            preResult = preValidator.Validate(request.StockAdjustment);
            if (!preResult.IsValid)
            {
                throw preResult.ToException();
            }

            // This validator starts with no rules; each failed lookup below adds a Custom rule
            // that always reports a failure, so any queued rule makes the next Validate call
            // invalid.
            StockAdjustmentSimpleValidator validator = new StockAdjustmentSimpleValidator();
            IDbCommand cmdV1 = Db.CreateCommand();            
            // ExecuteScalar returns null when no row matches, so a non-null result means the
            // document number is already taken.
            cmdV1.CommandText = "SELECT 1 As Record FROM AcStockAdjustmentM WHERE AcStockAdjustmentMID = @AcStockAdjustmentMID";
            cmdV1.CommandType = CommandType.Text;
            IDbDataParameter prmV10 = Db.CreateParam("AcStockAdjustmentMID", docHeader.AcStockAdjustmentMID, typeof(string));
            cmdV1.Parameters.Add(prmV10);
            if (cmdV1.ExecuteScalar() != null)
            {
                // Failures are only queued as rules here; they surface when the validator is run
                // before and inside the detail loop.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyPath = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errorMsg = string.Format("Record already exists. Stock Adjustments Number: {0}", docHeader.AcStockAdjustmentMID);
                    var failure = new FluentValidation.Results.ValidationFailure(propertyPath, errorMsg, docHeader.AcStockAdjustmentMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }
            IDbCommand cmdV2 = Db.CreateCommand();
            cmdV2.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmdV2.CommandType = CommandType.Text;
            IDbDataParameter prmV20 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));            
            cmdV2.Parameters.Add(prmV20);
            // Here the test is reversed: a null result means the location ID is unknown.
            if (cmdV2.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyPath = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errorMsg = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var failure = new FluentValidation.Results.ValidationFailure(propertyPath, errorMsg, docHeader.AcStockAdjustmentMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }
            // A second parameter for the same location is built because the first one is already
            // attached to cmdV2. This one is reused for the company lookup and later for the
            // selling price procedure.
            IDbDataParameter prmV21 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String); 
            var acCompanyID = "";
            // The location's company scopes the stock lookups in the detail loop and is stored on
            // every detail row.
            acCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { prmV21 });
            IDbDataParameter prmC0 = Db.CreateParam("AcCompanyID", acCompanyID, dbType: DbType.String); 
            var userName = "WEB API";            
            List<AcStockAdjustmentType> acStkAdjType = null;                        
            // Picks the single type with the highest AdjustmentFactor, with ties broken by lowest
            // ID. It is stored as the header's default type, while each detail row uses its own
            // requested type.
            acStkAdjType = Db.SqlList<AcStockAdjustmentType>("SELECT TOP 1 AcStockAdjustmentTypeID, PlusMinus, AdjustmentFactor FROM AcStockAdjustmentType ORDER BY AdjustmentFactor DESC, AcStockAdjustmentTypeID");

            oneModel.AcStockAdjustmentMID = docHeader.AcStockAdjustmentMID;            
            oneModel.AcLocationID = docHeader.AcLocationID;
            // Only the date part is kept, so a request time such as 14:30 is stored as midnight of
            // the same day.
            oneModel.DocumentDate = docHeader.DocumentDate.Date;
            oneModel.DefaultAcStockAdjustmentTypeID = acStkAdjType[0].AcStockAdjustmentTypeID;
            oneModel.RefDocumentNo = docHeader.RefDocumentNo;
            oneModel.DocumentRemark = docHeader.DocumentRemark;
            oneModel.ExtraRemark1 = docHeader.ExtraRemark1;
            oneModel.ExtraRemark2 = docHeader.ExtraRemark2;
            oneModel.ExtraRemark3 = docHeader.ExtraRemark3;
            oneModel.ExtraRemark4 = docHeader.ExtraRemark4;
            // Fields the simple request does not supply are given fixed values: empty notes, not
            // cancelled, stamp 0, and the "WEB API" user with the current time for the audit
            // columns.
            oneModel.DocumentNote = "";
            oneModel.IsCancel = "N";            
            oneModel.CreateBy = userName;
            oneModel.CreateDate = DateTime.Now;
            oneModel.EditBy = userName;
            oneModel.EditDate = DateTime.Now;
            oneModel.Stamp = 0;
            oneModel.DocumentImportFileName = "";

            // Header failures (duplicate number or unknown location) are thrown here, before any
            // detail row is looked up.
            var headerValResult = validator.Validate(request.StockAdjustment);
            if (!headerValResult.IsValid)
            {
                throw headerValResult.ToException();
            }

            foreach (var detRow in detRows)
            {
                List<Acvw_AcStockCompany> acST_UOM = null;
                IDbDataParameter prmST_0 = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                IDbDataParameter prmUOM_0 = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);
                // A row with both stock ID and UOM ID empty skips the lookup and gets one fresh
                // Acvw_AcStockCompany instance. Its count is 1, so no stock-not-exists rule is
                // queued, and its cost and barcode are taken from that instance.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    acST_UOM = new List<Acvw_AcStockCompany> { new Acvw_AcStockCompany() };
                }
                else
                {
                    // Stock and UOM must exist for the location's company, not just anywhere in
                    // the stock tables.
                    acST_UOM = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, StockCost FROM AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { prmC0, prmST_0, prmUOM_0 });
                };
                if (acST_UOM.Count == 0)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyPath = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMsg = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new FluentValidation.Results.ValidationFailure(propertyPath, errorMsg, docHeader.AcStockAdjustmentMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }                

                List<AcStockAdjustmentType> acStkAdj = null;
                IDbDataParameter prm0 = Db.CreateParam("AcStockAdjustmentTypeID", detRow.AcStockAdjustmentTypeID, dbType: DbType.String);               
                // The row's own adjustment type supplies the sign and factor used in the totals
                // below.
                acStkAdj = Db.SqlList<AcStockAdjustmentType>("SELECT AcStockAdjustmentTypeID, PlusMinus, AdjustmentFactor FROM AcStockAdjustmentType WHERE AcStockAdjustmentTypeID = @AcStockAdjustmentTypeID", new[] { prm0 });
                if (acStkAdj.Count == 0)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyPath = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMsg = string.Format("Stock Adjustment Type not exists. Stock Adjustment Type ID: {0}", detRow.AcStockAdjustmentTypeID);
                        var failure = new FluentValidation.Results.ValidationFailure(propertyPath, errorMsg, docHeader.AcStockAdjustmentMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                // The validator is re-run once per detail row and its rules accumulate, so
                // failures from earlier rows are reported together with the first row
                // that triggers validation. Rows after the first failing one are never checked.
                var oneModelValResult = validator.Validate(request.StockAdjustment);
                if (!oneModelValResult.IsValid)
                {
                    throw oneModelValResult.ToException();
                }

                var detModel = new AcStockAdjustmentD();
                // Each detail gets a new GUID as its key; ItemNo from the request also serves as
                // the display sequence.
                detModel.AcStockAdjustmentDID = Guid.NewGuid().ToString();
                detModel.AcStockAdjustmentMID = docHeader.AcStockAdjustmentMID;
                detModel.ItemNo = detRow.ItemNo;
                detModel.ItemDisplaySeq = detRow.ItemNo;                
                detModel.AcCompanyID = acCompanyID;
                detModel.AcStockID = detRow.AcStockID;
                detModel.AcStockUOMID = detRow.AcStockUOMID;
                detModel.AcStockAdjustmentTypeID = detRow.AcStockAdjustmentTypeID;
                // PlusMinus and the factor below both come from this row's own type.
                detModel.ItemPlusMinus = acStkAdj[0].PlusMinus;
                detModel.ItemAdjustmentFactor = acStkAdj[0].AdjustmentFactor;

                // Unit cost comes from the company stock record, not from the request.
                detModel.ItemUnitCost = acST_UOM[0].StockCost;
                List<StockWithItemUnitPrice> caST_UOM_SSP = null;
                detModel.ItemUnitPrice = 0;
                detModel.ItemQuantity = detRow.ItemQuantity;
                detModel.ItemTotalCost = 0;
                detModel.ItemTotalPrice = 0;
                detModel.ItemTotalCostWithAdjustmentFactor = 0;
                detModel.ItemTotalPriceWithAdjustmentFactor = 0;
                // The selling price procedure takes company, stock, UOM and location. If it
                // returns no rows, ItemUnitPrice keeps the 0 set above.
                caST_UOM_SSP = Db.SqlList<StockWithItemUnitPrice>("EXEC dbo.pfGetStockSellingPrice @AcCompanyID, @AcStockID, @AcStockUOMID, @AcLocationID", new[] { prmC0, prmST_0, prmUOM_0, prmV21 }).ToList();
                if (caST_UOM_SSP.Count > 0)
                {
                    detModel.ItemUnitPrice = caST_UOM_SSP[0].ItemUnitPrice;
                }

                // Totals are quantity times unit value, then times the row's factor. For example,
                // cost 2.5 and quantity 4 give a total cost of 10; with a factor of -1 the
                // factored total is -10.
                detModel.ItemTotalPrice = detModel.ItemUnitPrice * detModel.ItemQuantity;                
                detModel.ItemTotalCost = detModel.ItemUnitCost * detModel.ItemQuantity;
                detModel.ItemTotalCostWithAdjustmentFactor = detModel.ItemTotalCost * detModel.ItemAdjustmentFactor;
                detModel.ItemTotalPriceWithAdjustmentFactor = detModel.ItemTotalPrice * detModel.ItemAdjustmentFactor;
                detModel.ItemRemark1 = detRow.ItemRemark1;
                detModel.ItemRemark2 = "";
                detModel.CreateBy = userName;
                detModel.CreateDate = DateTime.Now;
                detModel.EditBy = userName;
                detModel.EditDate = DateTime.Now;
                detModel.Stamp = 0;
                detModel.StockBarcode = acST_UOM[0].StockBarcode;
                detModel.ItemRemark3 = "";                
                detModels.Add(detModel);
            }

            // Header totals are the sums of the factored detail totals, so rows with opposite
            // signs offset each other. With no detail rows, both totals are 0.
            oneModel.DocumentTotalCost = detModels.Sum(item => item.ItemTotalCostWithAdjustmentFactor);
            oneModel.DocumentTotalPrice = detModels.Sum(item => item.ItemTotalPriceWithAdjustmentFactor);

            // The command timeout is raised to 600 seconds before the saves and the posting call
            // that follow.
            Db.SetCommandTimeout(600);
            // Header and details are saved in one transaction, so a failure on any row leaves none
            // of the document stored.
            var trans = Db.OpenTransaction();
            try
            {                                               
                Db.Save(oneModel);
                foreach (var detModel in detModels)
                {
                    Db.Save(detModel);
                }
                trans.Commit();
            }
            catch (Exception ex)
            {
                // After the rollback, the error is reported by adding one more always-failing rule
                // and validating again. All earlier rules passed, so the thrown exception carries
                // just this save error, including the database message.
                trans.Rollback(); //Rollback only
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyPath = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var errorMsg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcStockAdjustmentMID, Environment.NewLine, ex.Message);                    
                    var failure = new FluentValidation.Results.ValidationFailure(propertyPath, errorMsg, docHeader.AcStockAdjustmentMID, "DocumentSaving");
                    context.AddFailure(failure);
                });
                var ValResult = validator.Validate(request.StockAdjustment);
                if (!ValResult.IsValid)
                {
                    throw ValResult.ToException();
                }

            }

            // Holds the name of the current posting stage so a failure message can say where it
            // stopped.
            var strPostingSteps = "";
            try
            {
                strPostingSteps = "Posting Document";
                IDbCommand cmd = Db.CreateCommand();
                // Posting runs after the commit and outside the transaction, so if this procedure
                // fails, the saved document stays in the database and the caller gets a posting
                // error.
                cmd.CommandText = "EXEC dbo.pfPostStockAdjustment @DocumentNumber";
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcStockAdjustmentMID));
                cmd.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // Like the save failure, the posting error is raised through the validator so it
                // reaches the caller in the same validation-error form as the other checks.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyPath = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var errorMsg = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcStockAdjustmentMID, Environment.NewLine, ex.Message);
                    var failure = new FluentValidation.Results.ValidationFailure(propertyPath, errorMsg, docHeader.AcStockAdjustmentMID, "DocumentPosting");
                    context.AddFailure(failure);
                });
                var ValResult = validator.Validate(request.StockAdjustment);
                if (!ValResult.IsValid)
                {
                    throw ValResult.ToException();
                }
            }

            var createOneModel = new StockAdjustmentSimple();
            // The response is built from what is now stored, after posting, rather than from the
            // in-memory models; details are filtered to this document and ordered by ItemNo.
            createOneModel.DocumentHeader = Db.Single<AcStockAdjustmentMSimple>(x => (x.AcStockAdjustmentMID == docHeader.AcStockAdjustmentMID));
            createOneModel.DocumentDetails = Db.Select<AcStockAdjustmentDSimple>().Where(o => o.AcStockAdjustmentMID == docHeader.AcStockAdjustmentMID).OrderBy(p => p.ItemNo).ToList();
            // Reaching this point means all checks, the save and the posting passed; every failure
            // path above throws instead.
            return new CreateStockAdjustmentSimpleResponse
            {
                StockAdjustment = createOneModel,
                ResponseStatus = new ResponseStatus { Message = "Stock Adjustment created successfully" }
            };
        }
    }
}
