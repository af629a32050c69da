/*
 * Creates a stock write-off document through an authenticated, permission-checked ServiceStack
 * POST. The header and detail rows are first checked for shape, then against the database for a
 * duplicate document number, a known location and a known write-off type. Failed checks become
 * validation rules that throw together. Each detail row is matched to the location's company stock
 * for cost and barcode, priced through a stored procedure, and summed into the header totals.
 * Header and details are saved in one transaction, a posting procedure then runs, and the stored
 * document is read back as the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.Text;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Requests reach this service only with an authenticated session; the POST below also needs
    /// its own permission.
    /// </summary>
    [Authenticate]
    public class StockWriteOffsSimpleService : Service
    {
        private const int PageCount = 20;




        /// <summary>
        /// Returns the saved and posted document on success; every rejection or database failure
        /// leaves as a thrown validation exception instead of a response.
        /// </summary>
        [RequiredPermission("StockWriteOff-Transaction.ADD")]
        public object Post(CreateStockWriteOffSimple request)
        {

            #region Document Validation

            // Work on simple copies of the request's header and details, so the database lookups
            // and the entities built below read these values.
            var docHeader = request.StockWriteOff.DocumentHeader.ConvertTo<AcStockWriteOffMSimple>();
            var detRows = request.StockWriteOff.DocumentDetails.ConvertTo<List<AcStockWriteOffDSimple>>();

            AcStockWriteOffM dbItem = new AcStockWriteOffM();
            List<AcStockWriteOffD> dbItems = new List<AcStockWriteOffD>();

            StockWriteOffSimple_Add_Validator addValidator = new StockWriteOffSimple_Add_Validator();
            ServiceStack.FluentValidation.Results.ValidationResult results = new ServiceStack.FluentValidation.Results.ValidationResult();

            // The shape validator runs before any database query, so a malformed request throws
            // here and none of the existence checks run.
            results = addValidator.Validate(request.StockWriteOff);
            if (!results.IsValid)
            {
                throw results.ToException();
            }

            // Collects database-based failures. A rule is added only when a check fails, and all
            // header rules fire together at the Validate call after the header is built, so one
            // response reports every header problem at once.
            StockWriteOffSimpleValidator validator = new StockWriteOffSimpleValidator();

            #region Check if record already exists
            // SELECT 1 yields a value only when a matching row exists, so a null scalar means the
            // key is absent.
            IDbCommand dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcStockWriteOffM WHERE AcStockWriteOffMID = @AcStockWriteOffMID";
            dbCmd.CommandType = CommandType.Text;

            IDbDataParameter paramAcStockWriteOffMID = Db.CreateParam("AcStockWriteOffMID", docHeader.AcStockWriteOffMID, typeof(string));
            dbCmd.Parameters.Add(paramAcStockWriteOffMID);

            Object objRecordExists = dbCmd.ExecuteScalar();

            // A non-null result means the document number is already used, which is rejected as a
            // duplicate.
            if (objRecordExists != null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMessage = string.Format("Record already exists. Stock WriteOffs Number: {0}", docHeader.AcStockWriteOffMID);
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, errorMessage, docHeader.AcStockWriteOffMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }
            #endregion

            #region Check if Location Exists
            dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmd.CommandType = CommandType.Text;

            IDbDataParameter paramAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            dbCmd.Parameters.Add(paramAcLocationID);
            objRecordExists = dbCmd.ExecuteScalar();

            if (objRecordExists == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMessage = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, errorMessage, docHeader.AcStockWriteOffMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }
            #endregion

            #region Check if Stock Write-Off Type Exists
            dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcStockWriteOffType WHERE AcStockWriteOffTypeID = @AcStockWriteOffTypeID";
            dbCmd.CommandType = CommandType.Text;

            IDbDataParameter paramACStockWriteOffTypeID = Db.CreateParam("AcStockWriteOffTypeID", docHeader.AcStockWriteOffTypeID, typeof(string));
            dbCmd.Parameters.Add(paramACStockWriteOffTypeID);
            objRecordExists = dbCmd.ExecuteScalar();

            if (objRecordExists == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMessage = string.Format("Stock Write-Off Type not exists. Stock Write-Off Type ID: {0}", docHeader.AcStockWriteOffTypeID);
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, errorMessage, docHeader.AcStockWriteOffMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }
            #endregion

            // Get AcCompanyID in AcLocationID
            IDbDataParameter paramAcLocationIDtemp = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);
            // The company is taken from the location. If the location is missing, this value is
            // never used, because the header validation below throws before the detail loop.
            String dbAcCompanyID = Db.Scalar<String>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { paramAcLocationIDtemp });

            // Shared by every detail-row stock query and by the selling-price procedure call.
            IDbDataParameter paramAcCompanyID = Db.CreateParam("AcCompanyID", dbAcCompanyID, dbType: DbType.String);

            // Create by, Update by
            String sessionUser = "WEB API";
            
            dbItem.AcStockWriteOffMID = docHeader.AcStockWriteOffMID;
            dbItem.AcLocationID = docHeader.AcLocationID;
            // Only the calendar date is kept; any time part sent by the caller is dropped.
            dbItem.DocumentDate = docHeader.DocumentDate.Date;
            dbItem.AcStockWriteOffTypeID = docHeader.AcStockWriteOffTypeID;
            dbItem.RefDocumentNo = docHeader.RefDocumentNo;
            dbItem.DocumentRemark = docHeader.DocumentRemark;
            dbItem.ExtraRemark1 = docHeader.ExtraRemark1;
            dbItem.ExtraRemark2 = docHeader.ExtraRemark2;
            dbItem.ExtraRemark3 = docHeader.ExtraRemark3;
            dbItem.ExtraRemark4 = docHeader.ExtraRemark4;

            // A new document starts with an empty note and IsCancel set to "N".
            dbItem.DocumentNote = "";
            dbItem.IsCancel = "N";

            // Audit fields use the fixed name set above, not the authenticated user.
            dbItem.CreateBy = sessionUser;
            dbItem.CreateDate = DateTime.Now;
            dbItem.EditBy = sessionUser;
            dbItem.EditDate = DateTime.Now;
            dbItem.Stamp = 0;

            List<Acvw_AcStockCompany> qryResult;
            StockWriteOffSimpleValidator itemValidator = new StockWriteOffSimpleValidator();

            // Fires every header rule added above; any failure throws before a detail row is read.
            results = validator.Validate(request.StockWriteOff);
            if (!results.IsValid)
            {
                throw results.ToException();
            }

            foreach (var detRow in detRows)
            {
                qryResult = null;
                IDbDataParameter paramAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                IDbDataParameter paramAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);

                // A row whose stock ID and UOM are both empty strings skips the lookup and gets
                // one blank placeholder row, so it passes the existence check and takes its cost
                // and barcode from that new object. Null IDs do not match here and go to the
                // query.
                if ((detRow.AcStockID == "") && (detRow.AcStockUOMID == ""))
                {
                    qryResult = new List<Acvw_AcStockCompany>();
                    Acvw_AcStockCompany qryTemp = new Acvw_AcStockCompany();
                    qryResult.Add(qryTemp);
                }
                else
                {
                    // Looks up the stock and unit of measure for the location's company; the first
                    // row supplies unit cost and barcode.
                    qryResult = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, StockCost " +
                                                                "FROM AcStockCompany " +
                                                                "WHERE AcCompanyID = @AcCompanyID " +
                                                                "AND AcStockID = @AcStockID " +
                                                                "AND AcStockUOMID = @AcStockUOMID",
                                                                new IDbDataParameter[] { paramAcCompanyID, paramAcStockID, paramAcStockUOMID });
                }
                // No row means this stock and UOM pair is not set up for the company, so a failing
                // rule is added for this row.
                if (qryResult.Count == 0)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMessage = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, errorMessage, docHeader.AcStockWriteOffMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                // The whole validator runs on every pass, header rules included. Header failures
                // have already thrown before the loop, so a pass throws at the first missing stock.
                results = validator.Validate(request.StockWriteOff);
                if (!results.IsValid)
                {
                    throw results.ToException();
                }

                // Save Details
                var dbItemDet = new AcStockWriteOffD();
                // Each detail gets a fresh GUID string key and is linked to the header by the
                // document number.
                dbItemDet.AcStockWriteOffDID = Guid.NewGuid().ToString();
                dbItemDet.AcStockWriteOffMID = docHeader.AcStockWriteOffMID;
                dbItemDet.ItemNo = detRow.ItemNo;
                // The display order follows the item number, converted to decimal; item number 3
                // gives sequence 3.
                dbItemDet.ItemDisplaySeq = Convert.ToDecimal(detRow.ItemNo);
                dbItemDet.AcCompanyID = dbAcCompanyID;
                dbItemDet.AcStockID = detRow.AcStockID;
                dbItemDet.AcStockUOMID = detRow.AcStockUOMID;
                // qryResult cannot be empty here: an empty result added a failing rule and threw
                // above.
                dbItemDet.ItemUnitCost = qryResult[0].StockCost;

                List<StockWithItemUnitPrice> qrySellingPrice = null;
                dbItemDet.ItemUnitPrice = 0.00m;

                dbItemDet.ItemQuantity = detRow.ItemQuantity;

                dbItemDet.ItemTotalCost = 0.00m;
                dbItemDet.ItemTotalPrice = 0.00m;

                // The selling price comes from the pricing procedure for company, stock, UOM and
                // location; with no row returned the unit price stays 0.00.
                qrySellingPrice = Db.SqlList<StockWithItemUnitPrice>("EXEC dbo.pfGetStockSellingPrice @AcCompanyID, @AcStockID, @AcStockUOMID, @AcLocationID",
                                                             new IDbDataParameter[] { paramAcCompanyID, paramAcStockID, paramAcStockUOMID, paramAcLocationIDtemp }).ToList();
                
                if (qrySellingPrice.Count > 0)
                {
                    dbItemDet.ItemUnitPrice = qrySellingPrice[0].ItemUnitPrice;
                }

                // Totals are unit value times quantity: price 2.50 and quantity 4 give 10.00, cost
                // 1.75 and quantity 4 give 7.00.
                dbItemDet.ItemTotalPrice = dbItemDet.ItemUnitPrice * dbItemDet.ItemQuantity;
                dbItemDet.ItemTotalCost = dbItemDet.ItemUnitCost * dbItemDet.ItemQuantity;
                dbItemDet.ItemRemark1 = detRow.ItemRemark1;
                dbItemDet.ItemRemark2 = "";
                dbItemDet.CreateBy = sessionUser;
                dbItemDet.CreateDate = DateTime.Now;
                dbItemDet.EditBy = sessionUser;
                dbItemDet.EditDate = DateTime.Now;
                dbItemDet.Stamp = 0;

                dbItemDet.StockBarcode = qryResult[0].StockBarcode;
                dbItemDet.ItemRemark3 = "";

                dbItems.Add(dbItemDet);
            }

            // Header totals are the sums of the detail totals, e.g. rows costing 7.00 and 3.00
            // give 10.00; with no detail rows both totals are 0.
            dbItem.DocumentTotalCost = dbItems.Sum(item => item.ItemTotalCost);
            dbItem.DocumentTotalPrice = dbItems.Sum(item => item.ItemTotalPrice);

            // Raises the command timeout to 600 seconds before the saves.
            Db.SetCommandTimeout(600);

            // The header and every detail row are written in one transaction, so a failure leaves
            // none of them saved.
            var dbTrans = Db.OpenTransaction();
            try
            {
                Db.Save(dbItem);
                foreach (AcStockWriteOffD dbItemDet in dbItems)
                {
                    Db.Save(dbItemDet);
                }
                dbTrans.Commit();
            }
            catch (Exception dbEx)
            {
                // After rolling back, the save error is added as a rule and thrown. All earlier
                // rules passed, so this is the only failure reported; its message carries the
                // document number and the database error text.
                dbTrans.Rollback();
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    string errorMessage = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcStockWriteOffMID, Environment.NewLine, dbEx.Message);
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, errorMessage, docHeader.AcStockWriteOffMID, "DocumentSaving");
                    context.AddFailure(failure);
                });

                results = validator.Validate(request.StockWriteOff);
                if (!results.IsValid)
                {
                    throw results.ToException();
                }

            }
            // Names the current posting step so a posting error can say where it stopped.
            String strPostingSteps = "";

            // Posting runs after the commit and outside the transaction, so if it fails the saved
            // document stays in the database and only the error is thrown.
            try
            {
                strPostingSteps = "Posting Document";
                IDbCommand dbCmdPost = Db.CreateCommand();
                dbCmdPost.CommandText = "EXEC dbo.pfPostStockWriteOff @DocumentNumber";
                dbCmdPost.CommandType = CommandType.Text;
                dbCmdPost.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcStockWriteOffMID));

                dbCmdPost.ExecNonQuery();
            }
            catch (Exception dbEx)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string errorMessage = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcStockWriteOffMID, Environment.NewLine, dbEx.Message);
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, errorMessage, docHeader.AcStockWriteOffMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                results = validator.Validate(request.StockWriteOff);
                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }
            #endregion

            var StockWriteOffSimple = new StockWriteOffSimple();

            // The response is read back from the database rather than built from the request, so
            // it shows the values stored by the save and the posting procedure.
            StockWriteOffSimple.DocumentHeader = Db.Single<AcStockWriteOffMSimple>(x => x.AcStockWriteOffMID == docHeader.AcStockWriteOffMID);

            // Select with no filter loads the detail rows; the filter on document number and the
            // ordering by item number are then applied in memory.
            StockWriteOffSimple.DocumentDetails = Db.Select<AcStockWriteOffDSimple>().Where
                                                              (o => o.AcStockWriteOffMID == docHeader.AcStockWriteOffMID).OrderBy(p => p.ItemNo).ToList();

            // The success message is returned only after the save and posting both finished
            // without throwing.
            var response = new CreateStockWriteOffSimpleResponse()
            {
                StockWriteOff = StockWriteOffSimple,
                ResponseStatus = new ResponseStatus
                {
                    Message = "Stock Write-Off created successfully"
                }
            };

            return response;
        }        
    }
}
