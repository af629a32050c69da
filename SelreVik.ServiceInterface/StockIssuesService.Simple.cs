/*
 * Creates and posts a single stock issue document from a simplified header and detail list. The
 * request is first checked by a field validator. Database checks then register custom failure
 * rules on one shared validator: duplicate document number, unknown location, unknown issue type,
 * and unknown stock/UOM pairs. That validator runs once, so every failure is reported together and
 * nothing is written if any fail. Next, the header and details are saved in one transaction, a
 * posting procedure runs, and the stored document is read back.
 */
using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Data;
using ServiceStack.OrmLite;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Validators;
using ServiceStack.FluentValidation.Results;
using System.Data.SqlClient;
using ServiceStack.Web;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class StockIssuesSimpleService : Service
    {
        private const int PageCount = 20;
        [RequiredPermission("StockIssue-Transaction.ADD")]
        public object Post(CreateStockIssueSimple request)
        {
            // Header and details are converted to the simple types so their values can be checked
            // and copied into full AcStockIssueM/AcStockIssueD rows.
            AcStockIssueMSimple docHeader = request.StockIssue.DocumentHeader.ConvertTo<AcStockIssueMSimple>();
            List<AcStockIssueDSimple> docDetail = request.StockIssue.DocumentDetails.ConvertTo<List<AcStockIssueDSimple>>();
            ValidationResult result = new ValidationResult();
            AcStockIssueM objStockIssue = new AcStockIssueM();
            List<AcStockIssueD> objStockIssueDetail = new List<AcStockIssueD>();

            StockIssueSimple_Add_Validator strLanguageValidator = new StockIssueSimple_Add_Validator();
            // This first validation works only on the request's own fields; if it fails, no
            // database check runs.
            result = strLanguageValidator.Validate(request.StockIssue);
            if (!result.IsValid)
            {
                throw result.ToException();
            }

            var validatorSimple = new StockIssueSimpleValidator();

            #region HEADER VALIDATION

            #region DUPLICATED CHECKING

            // SELECT 1 returns a value only when a row exists, so ExecuteScalar gives null for a
            // new document number and non-null for a duplicate.
            IDbCommand dbCmd = Db.CreateCommand();
            dbCmd.CommandText = @"SELECT 1 As Record FROM AcStockIssueM WHERE AcStockIssueMID = @AcStockIssueMID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter parm1 = Db.CreateParam("AcStockIssueMID", docHeader.AcStockIssueMID);
            dbCmd.Parameters.Add(parm1);
            if (dbCmd.ExecuteScalar() != null)
            {
                // RuleFor(r => r).Custom only registers a rule here. The failure is added when the
                // validator runs below, using values captured from docHeader.
                validatorSimple.RuleFor(r => r).Custom((r, context) =>
                {
                    var key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var fieldMessage = string.Format("Record already exists. Stock Issues Number: {0}", docHeader.AcStockIssueMID);
                    var error = new ValidationFailure(key, fieldMessage, docHeader.AcStockIssueMID, "RecordExists");
                    context.AddFailure(error);
                });
            } 

            #endregion

            #endregion

            #region MASTER DATA EXISTS VALIDATION

            #region LOCATION
            dbCmd = Db.CreateCommand();
            dbCmd.CommandText = @"SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmd.CommandType = CommandType.Text;
            parm1 = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            dbCmd.Parameters.Add(parm1);
            // Here null means no matching location, the reverse of the duplicate test above.
            if (dbCmd.ExecuteScalar() == null)
            {
                validatorSimple.RuleFor(r => r).Custom((r, context) =>
                {
                    var key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var fieldMessage = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var error = new ValidationFailure(key, fieldMessage, docHeader.AcStockIssueMID, "RecordNotExists");
                    context.AddFailure(error);
                });
            } 
            #endregion

            #region STOCK ISSUE TYPE
            parm1 = Db.CreateParam("AcStockIssueTypeID", docHeader.AcStockIssueTypeID, DbType.String);

            // An empty result list means the issue type ID does not exist.
            if ((Db.SqlList<AcStockIssueType>("SELECT AcStockIssueTypeID,AcStockIssueTypeDesc FROM AcStockIssueType WHERE AcStockIssueTypeID = @AcStockIssueTypeID", new IDbDataParameter[] { parm1 })).Count == 0)
            {
                validatorSimple.RuleFor(r => r).Custom((r, context) =>
                {
                    var key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var fieldMessage = string.Format("Stock Issue Type not exists. Stock Issue Type ID: {0}", docHeader.AcStockIssueTypeID);
                    var error = new ValidationFailure(key, fieldMessage, docHeader.AcStockIssueMID, "RecordNotExists");
                    context.AddFailure(error);
                });
            }
            #endregion

            #endregion


            #region GET VARIABLE
            IDbDataParameter parm2 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, DbType.String);
            // The company comes from the header's location and scopes the stock lookups below. If
            // the location is missing this is null, but the location rule registered above then
            // stops the request before anything is saved.
            string strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { parm2 });

            #endregion

            #region GENERATE HEADER INFO

            IDbDataParameter parm3 = Db.CreateParam("AcCompanyID", strAcCompanyID, DbType.String);
            // Every header and detail row records this fixed name as creator and editor.
            string strUser = "WEB API";
            objStockIssue.AcStockIssueMID = docHeader.AcStockIssueMID;
            objStockIssue.AcLocationID = docHeader.AcLocationID;
            // Only the date part is kept, so any time of day in the request is dropped.
            objStockIssue.DocumentDate = docHeader.DocumentDate.Date;
            objStockIssue.AcStockIssueTypeID = docHeader.AcStockIssueTypeID;
            objStockIssue.RefDocumentNo = docHeader.RefDocumentNo;
            objStockIssue.DocumentRemark = docHeader.DocumentRemark;
            objStockIssue.ExtraRemark1 = docHeader.ExtraRemark1;
            objStockIssue.ExtraRemark2 = docHeader.ExtraRemark2;
            objStockIssue.ExtraRemark3 = docHeader.ExtraRemark3;
            objStockIssue.ExtraRemark4 = docHeader.ExtraRemark4;
            objStockIssue.DocumentNote = "";
            objStockIssue.IsCancel = "N";

            objStockIssue.CreateBy = strUser;
            objStockIssue.CreateDate = DateTime.Now;
            objStockIssue.EditBy = strUser;
            objStockIssue.EditDate = DateTime.Now;
            objStockIssue.Stamp = 0;

            #endregion

            var validatorDetail = new StockIssueSimpleValidator();
            foreach (AcStockIssueDSimple detRow in docDetail)
            {
                List<Acvw_AcStockCompany> objStockCompany = null;
                IDbDataParameter parm4 = Db.CreateParam("AcStockID", detRow.AcStockID, DbType.String);
                IDbDataParameter parm5 = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, DbType.String);

                // When both the stock ID and the UOM ID are empty strings, a single default row
                // stands in for the lookup. The line passes the existence check and takes its cost
                // and barcode from that default row.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    objStockCompany = new List<Acvw_AcStockCompany>();
                    Acvw_AcStockCompany objStockCompanyRow = new Acvw_AcStockCompany();
                    objStockCompany.Add(objStockCompanyRow);
                }
                else
                {
                    // The stock and UOM pair must exist for the location's company, not just
                    // anywhere.
                    objStockCompany = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, StockCost FROM AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new IDbDataParameter[] { parm3, parm4, parm5 });
                }

                #region DETAIL VALIDATION

                #region STOCKS EXISTS
                if (objStockCompany.Count == 0)
                {
                    // The rule captures detRow, so its message names the exact stock and UOM that
                    // were not found.
                    validatorSimple.RuleFor(r => r).Custom((r, context) =>
                    {
                        var key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var fieldMessage = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var error = new ValidationFailure(key, fieldMessage, docHeader.AcStockIssueMID, "RecordNotExists");
                        context.AddFailure(error);
                    });
                    // Skips building a row for this line. The failure registered above makes
                    // validation fail before any save, so the partial detail list is never
                    // written.
                    continue;
                }
                #endregion

                #endregion

                AcStockIssueD objStockIssueRow = new AcStockIssueD();

                // Each detail row gets a fresh GUID as its own ID, while AcStockIssueMID links it
                // to the header.
                objStockIssueRow.AcStockIssueDID = Guid.NewGuid().ToString();
                objStockIssueRow.AcStockIssueMID = docHeader.AcStockIssueMID;
                objStockIssueRow.ItemNo = detRow.ItemNo;
                // The display order is the same as the request's item number.
                objStockIssueRow.ItemDisplaySeq = detRow.ItemNo;
                objStockIssueRow.AcCompanyID = strAcCompanyID;
                objStockIssueRow.AcStockID = detRow.AcStockID;
                objStockIssueRow.AcStockUOMID = detRow.AcStockUOMID;
                objStockIssueRow.ItemUnitCost = objStockCompany[0].StockCost;
                List<StockWithItemUnitPrice> objItemPrice = null;
                objStockIssueRow.ItemUnitPrice = 0.00M;
                objStockIssueRow.ItemQuantity = detRow.ItemQuantity;
                objStockIssueRow.ItemTotalCost = 0.00M;
                objStockIssueRow.ItemTotalPrice = 0.00M;
                // The selling price comes from a stored procedure called with company, stock, UOM
                // and location. If it returns no rows, the unit price stays 0.00.
                objItemPrice = Db.SqlList<StockWithItemUnitPrice>("EXEC dbo.pfGetStockSellingPrice @AcCompanyID, @AcStockID, @AcStockUOMID, @AcLocationID", new IDbDataParameter[] { parm3, parm4, parm5, parm2 }).ToList();
                if (objItemPrice.Count > 0)
                {
                    objStockIssueRow.ItemUnitPrice = objItemPrice[0].ItemUnitPrice;
                }
                // Both totals are unit value times quantity. For example, price 2.50 and quantity
                // 4 give a total price of 10.00.
                objStockIssueRow.ItemTotalPrice = objStockIssueRow.ItemUnitPrice * objStockIssueRow.ItemQuantity;
                objStockIssueRow.ItemTotalCost = objStockIssueRow.ItemUnitCost * objStockIssueRow.ItemQuantity;
                objStockIssueRow.ItemRemark1 = detRow.ItemRemark1;
                objStockIssueRow.ItemRemark2 = "";
                objStockIssueRow.CreateBy = strUser;
                objStockIssueRow.CreateDate = DateTime.Now;
                objStockIssueRow.EditBy = strUser;
                objStockIssueRow.EditDate = DateTime.Now;
                objStockIssueRow.Stamp = 0;
                objStockIssueRow.StockBarcode = objStockCompany[0].StockBarcode;
                objStockIssueRow.ItemRemark3 = "";
                objStockIssueDetail.Add(objStockIssueRow);
            }

            // This single run reports every header and detail failure registered above.
            result = validatorSimple.Validate(request.StockIssue);
            if (!result.IsValid)
            {
                throw result.ToException();
            }

            // Allows up to 600 seconds for the commands that follow, which include the save and
            // the posting procedure.
            Db.SetCommandTimeout(600);

            // The header and all detail rows are committed together, or none of them are.
            var strTransaction = Db.OpenTransaction();
            try
            {
                Db.Save(objStockIssue);
                foreach (AcStockIssueD objStockIssueRow in objStockIssueDetail)
                {
                    Db.Save(objStockIssueRow);
                }
                strTransaction.Commit();
            }
            catch (Exception ex)
            {
                // After rollback, a saving failure is registered and the validator runs again.
                // Since it passed just before, only this failure can appear, and it is thrown with
                // the document number and the exception message separated by a blank line.
                strTransaction.Rollback();
                validatorSimple.RuleFor(r => r).Custom((r, context) =>
                {
                    var key = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var fieldMessage = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcStockIssueMID, Environment.NewLine, ex.Message);
                    var error = new ValidationFailure(key, fieldMessage, docHeader.AcStockIssueMID, "DocumentSaving");
                    context.AddFailure(error);
                });
                result = validatorSimple.Validate(request.StockIssue);
                if (!result.IsValid)
                {
                    throw result.ToException();
                }
            }

            // Holds the step name that the posting error message reports.
            string strPostingSteps = "";
            try
            {
                strPostingSteps = "Posting Document";
                IDbCommand dbCommand = Db.CreateCommand();
                dbCommand.CommandText = "EXEC dbo.pfPostStockIssue @DocumentNumber";
                dbCommand.CommandType = CommandType.Text;
                dbCommand.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcStockIssueMID));
                // Posting runs after the commit and outside the transaction. If it fails, the
                // saved document stays in the database and the caller still receives a failure.
                dbCommand.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // Registers a posting failure that names the step, and the validator run just
                // after throws it.
                validatorSimple.RuleFor(r => r).Custom((r, context) =>
                {
                    var key = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var fieldMessage = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcStockIssueMID, Environment.NewLine, ex.Message);
                    var error = new ValidationFailure(key, fieldMessage, docHeader.AcStockIssueMID, "DocumentPosting");
                    context.AddFailure(error);
                });
                result = validatorSimple.Validate(request.StockIssue);
                if (!result.IsValid)
                {
                    throw result.ToException();
                }
            }

            var DocumentResult = new StockIssueSimple();
            // The response is read back from the database, so it shows the stored rows rather than
            // the request data.
            DocumentResult.DocumentHeader = Db.Single<AcStockIssueMSimple>(x => x.AcStockIssueMID == docHeader.AcStockIssueMID);
            // Select loads every detail row and then filters this document's lines in memory,
            // ordered by item number.
            DocumentResult.DocumentDetails = Db.Select<AcStockIssueDSimple>().Where(o => o.AcStockIssueMID == docHeader.AcStockIssueMID).OrderBy(p => p.ItemNo).ToList();

            return new CreateStockIssueSimpleResponse { StockIssue = DocumentResult, ResponseStatus = new ResponseStatus { Message = "Stock Issue created successfully" } };
        }
    }
}
