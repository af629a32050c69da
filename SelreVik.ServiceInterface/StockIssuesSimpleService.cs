/*
 * Creates a stock issue document from a simplified header-and-details request, then posts it and
 * returns the stored copy. Input is first checked by a static validator and then against the
 * database: duplicate document number, unknown location, unknown issue type, and unknown stock on
 * each row. Database-backed failures are added as custom rules to one shared validator and surface
 * when Validate is re-run and throws; later rules are added on top of earlier ones. Header and
 * detail rows are saved in one transaction, and posting runs afterwards through a stored
 * procedure, outside that transaction.
 */
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.FluentValidation.Validators;
using ServiceStack.OrmLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Types = SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class StockIssuesSimpleService : Service
    {
        const int PageCount = 20;

        [RequiredPermission("StockIssue-Transaction.ADD")]
        public object Post(CreateStockIssueSimple request)
        {
            // Header and details are converted to the simple types up front. They supply the IDs
            // for the lookups below and the values copied into the entity rows.
            Types.AcStockIssueMSimple docHeader = request.StockIssue.DocumentHeader.ConvertTo<Types.AcStockIssueMSimple>();
            List<Types.AcStockIssueDSimple> docDetails = request.StockIssue.DocumentDetails.ConvertTo<List<Types.AcStockIssueDSimple>>();

            AcStockIssueM acStockIssueM = new AcStockIssueM();
            List<AcStockIssueD> acStockIssueDet = new List<AcStockIssueD>();

            // Validation
            var applicationValidator = new StockIssueSimple_Add_Validator();
            var validationResult = new ValidationResult();

            // Static request checks run first, so a request that fails them triggers none of the
            // database lookups.
            validationResult = applicationValidator.Validate(request.StockIssue);
            if (!validationResult.IsValid) throw validationResult.ToException();

            // Collects failures found by querying the database. Each failed check registers a rule
            // that always adds its failure, and the rule only fires when Validate is called.
            var lookupValidator = new StockIssueSimpleValidator();

            //Exists
            IDbCommand cmdExists = Db.CreateCommand();
            cmdExists.CommandText = "SELECT 1 As Record FROM AcStockIssueM WHERE AcStockIssueMID = @AcStockIssueMID";
            cmdExists.CommandType = CommandType.Text;
            IDbDataParameter IDPExists1 = Db.CreateParam("AcStockIssueMID", docHeader.AcStockIssueMID, typeof(System.String));
            cmdExists.Parameters.Add(IDPExists1);

            // ExecuteScalar returns null when no row matches, so a non-null result means this
            // document number is already taken.
            object objExists = cmdExists.ExecuteScalar();

            if (objExists != null)
            {
                lookupValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var propMessage = string.Format("Record already exists. Stock Issues Number: {0}", docHeader.AcStockIssueMID);
                    var failure = new ValidationFailure(propName, propMessage, docHeader.AcStockIssueMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }

            //Location Exists
            IDbCommand cmdExistsLoc = Db.CreateCommand();
            cmdExistsLoc.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmdExistsLoc.CommandType = CommandType.Text;
            IDbDataParameter IDPExists2 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(System.String));
            cmdExistsLoc.Parameters.Add(IDPExists2);

            object objExistsLoc = cmdExistsLoc.ExecuteScalar();

            // Here the test is reversed: a null result means the location ID is unknown.
            if (objExistsLoc == null)
            {
                lookupValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var propMessage = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var failure = new ValidationFailure(propName, propMessage, docHeader.AcStockIssueMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            //SI Type Exists
            List<Types.AcStockIssueType> si_typeList = null;

            IDbDataParameter IDPAcStockIssueTypeID = Db.CreateParam("AcStockIssueTypeID", docHeader.AcStockIssueTypeID, dbType: DbType.String);
            si_typeList = Db.SqlList<Types.AcStockIssueType>(@"SELECT AcStockIssueTypeID,AcStockIssueTypeDesc FROM AcStockIssueType WHERE AcStockIssueTypeID = @AcStockIssueTypeID", new[] { IDPAcStockIssueTypeID });

            if (si_typeList.Count == 0)
            {
                lookupValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var propMessage = string.Format("Stock Issue Type not exists. Stock Issue Type ID: {0}", docHeader.AcStockIssueTypeID);
                    var failure = new ValidationFailure(propName, propMessage, docHeader.AcStockIssueMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            //Get CompanyID from location
            IDbDataParameter IDPAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);
            // Looks up the company that owns the location. If the location is missing this is
            // null, but the Validate call below throws before the value is used in the stock and
            // price lookups.
            string strCompanyID = Db.Scalar<string>(@"SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { IDPAcLocationID });
            IDbDataParameter IDPAcCompanyID = Db.CreateParam("AcCompanyID", strCompanyID, dbType: DbType.String);

            // Raises all header-level failures together, so a duplicate number and an unknown
            // issue type are reported in one exception.
            validationResult = lookupValidator.Validate(request.StockIssue);
            if (!validationResult.IsValid) throw validationResult.ToException();

            //End Validation

            string userName = "WEB API";
            List<Acvw_AcStockCompany> stockCompany_List = null;

            //Header Info
            acStockIssueM.AcStockIssueMID = docHeader.AcStockIssueMID;
            acStockIssueM.AcLocationID = docHeader.AcLocationID;
            // Only the date part of the document date is kept.
            acStockIssueM.DocumentDate = docHeader.DocumentDate.Date;
            acStockIssueM.AcStockIssueTypeID = docHeader.AcStockIssueTypeID;
            acStockIssueM.RefDocumentNo = docHeader.RefDocumentNo;
            acStockIssueM.DocumentRemark = docHeader.DocumentRemark;
            acStockIssueM.ExtraRemark1 = docHeader.ExtraRemark1;
            acStockIssueM.ExtraRemark2 = docHeader.ExtraRemark2;
            acStockIssueM.ExtraRemark3 = docHeader.ExtraRemark3;
            acStockIssueM.ExtraRemark4 = docHeader.ExtraRemark4;
            acStockIssueM.DocumentNote = "";
            acStockIssueM.IsCancel = "N";
            // Audit columns get the fixed user name and the current time. Stamp starts at 0 and
            // the document is marked not cancelled.
            acStockIssueM.CreateBy = userName;
            acStockIssueM.CreateDate = DateTime.Now;
            acStockIssueM.EditBy = userName;
            acStockIssueM.EditDate = DateTime.Now;
            acStockIssueM.Stamp = 0;

            //Detail info
            foreach (var detRow in docDetails)
            {
                stockCompany_List = null;

                //Stock Exists
                IDbDataParameter IDPAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                IDbDataParameter IDPAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);

                // When both the stock ID and the UOM ID are empty strings, no lookup is made. A
                // freshly constructed stock row stands in, so its default cost and barcode are
                // copied into the detail.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany stockRow = new Acvw_AcStockCompany();
                    stockCompany_List = new List<Acvw_AcStockCompany>();
                    stockCompany_List.Add(stockRow);
                }
                else
                {
                    // The stock must exist for the location's company under the given UOM. The
                    // first matching row supplies the cost and the barcode.
                    stockCompany_List = Db.SqlList<Acvw_AcStockCompany>(
                        @"SELECT AcStockID, AcStockUOMID, StockBarcode, StockCost 
                        FROM AcStockCompany 
                        WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID",
                        new[] { IDPAcCompanyID, IDPAcStockID, IDPAcStockUOMID });
                }

                if (stockCompany_List.Count == 0)
                {
                    lookupValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var propMessage = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ValidationFailure(propName, propMessage, docHeader.AcStockIssueMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                //End Stock Exists
                validationResult = lookupValidator.Validate(request.StockIssue);
                // Validation runs once per detail row, so processing stops at the first unknown
                // stock. Earlier rules already passed, so only the rule added in this pass can
                // fail here.
                if (!validationResult.IsValid) throw validationResult.ToException();

                AcStockIssueD stockIssDetRow = new AcStockIssueD();

                // Each detail row gets a new GUID string as its key, and the item number doubles
                // as its display sequence.
                stockIssDetRow.AcStockIssueDID = Guid.NewGuid().ToString();

                stockIssDetRow.AcStockIssueMID = docHeader.AcStockIssueMID;
                stockIssDetRow.ItemNo = detRow.ItemNo;
                stockIssDetRow.ItemDisplaySeq = detRow.ItemNo;

                stockIssDetRow.AcCompanyID = strCompanyID;
                stockIssDetRow.AcStockID = detRow.AcStockID;
                stockIssDetRow.AcStockUOMID = detRow.AcStockUOMID;

                stockIssDetRow.ItemUnitCost = stockCompany_List[0].StockCost;
                // The selling price comes from the stored procedure for company, stock, UOM and
                // location. Only its first row is used, and the price stays 0 when the procedure
                // returns none.
                var unitPrice = Db.SqlList<Types.StockWithItemUnitPrice>(@"EXEC dbo.pfGetStockSellingPrice @AcCompanyID, @AcStockID, @AcStockUOMID, @AcLocationID",
                    new[] { IDPAcCompanyID, IDPAcStockID, IDPAcStockUOMID, IDPAcLocationID }).ToList();

                stockIssDetRow.ItemUnitPrice = 0;
                if (unitPrice.Count > 0)
                {
                    stockIssDetRow.ItemUnitPrice = unitPrice[0].ItemUnitPrice;
                }

                stockIssDetRow.ItemQuantity = detRow.ItemQuantity;

                // Totals are unit value times quantity: price 2.50 × quantity 4 gives 10.00, and
                // cost 1.80 × 4 gives 7.20.
                stockIssDetRow.ItemTotalPrice = stockIssDetRow.ItemUnitPrice * stockIssDetRow.ItemQuantity;
                stockIssDetRow.ItemTotalCost = stockIssDetRow.ItemUnitCost * stockIssDetRow.ItemQuantity;

                stockIssDetRow.ItemRemark1 = detRow.ItemRemark1;
                stockIssDetRow.ItemRemark2 = "";
                stockIssDetRow.CreateBy = userName;
                stockIssDetRow.CreateDate = DateTime.Now;
                stockIssDetRow.EditBy = userName;
                stockIssDetRow.EditDate = DateTime.Now;
                stockIssDetRow.Stamp = 0;
                stockIssDetRow.StockBarcode = stockCompany_List[0].StockBarcode;
                stockIssDetRow.ItemRemark3 = "";

                acStockIssueDet.Add(stockIssDetRow);
            }

            //Save Data
            Db.SetCommandTimeout(600);
            var dbTrans = Db.OpenTransaction();

            try
            {
                // The header is saved before its details, all inside one transaction, so a failure
                // on any row leaves none of them stored.
                Db.Save(acStockIssueM);
                foreach (AcStockIssueD det in acStockIssueDet)
                {
                    Db.Save(det);
                }

                dbTrans.Commit();
            }
            catch (Exception ex)
            {
                // After the rollback, the exception message becomes a validation failure that is
                // thrown as a validation exception. The text is "Document failed to save. Document
                // Number: X", then a blank line, then the message.
                dbTrans.Rollback();

                lookupValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var propMessage = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcStockIssueMID, System.Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(propName, propMessage, docHeader.AcStockIssueMID, "DocumentSaving");
                    context.AddFailure(failure);
                });

                validationResult = lookupValidator.Validate(request.StockIssue);
                if (!validationResult.IsValid) throw validationResult.ToException();
            }

            //Auto Post
            string strPostingSteps = "";
            try
            {
                // Names the step in progress so that a posting failure can report where it
                // stopped.
                strPostingSteps = "Posting Document";

                IDbCommand cmdPostAcStockIssue = Db.CreateCommand();
                cmdPostAcStockIssue.CommandText = "EXEC dbo.pfPostStockIssue @DocumentNumber";
                cmdPostAcStockIssue.CommandType = CommandType.Text;
                cmdPostAcStockIssue.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcStockIssueMID));
                // Posting runs after the commit. If it throws, the saved document remains in the
                // database and the caller receives a DocumentPosting failure instead of the
                // created document.
                cmdPostAcStockIssue.ExecNonQuery();
            }
            catch (Exception ex)
            {
                lookupValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var propMessage = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}",
                        strPostingSteps, docHeader.AcStockIssueMID, System.Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(propName, propMessage, docHeader.AcStockIssueMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                validationResult = lookupValidator.Validate(request.StockIssue);
                if (!validationResult.IsValid) throw validationResult.ToException();
            }

            // The response is reread from the database rather than built from the request, so it
            // reflects values set by saving and posting. All details are selected, then filtered
            // in memory by document number and sorted by item number.
            Types.StockIssueSimple issueSimple = new Types.StockIssueSimple()
            {
                DocumentHeader = Db.Single<Types.AcStockIssueMSimple>(x => x.AcStockIssueMID == docHeader.AcStockIssueMID),
                DocumentDetails = Db.Select<Types.AcStockIssueDSimple>().Where(o => o.AcStockIssueMID == docHeader.AcStockIssueMID).OrderBy(p => p.ItemNo).ToList()
            };

            return new CreateStockIssueSimpleResponse
            {
                StockIssue = issueSimple,
                ResponseStatus = new ResponseStatus
                {
                    Message = "Stock Issue created successfully"
                }
            };
        }
    }
}
