/*
 * Creates a stock receive document from a request through the web API, checks it against the
 * database, saves it and posts it to inventory. The request header and detail rows are mapped to
 * simple types, validated once by rule and then by database lookups. Lookup failures are collected
 * as custom rules on a single validator, whose Validate call throws them as an exception. Detail
 * rows are then priced and costed, and the header and detail rows are saved in one transaction. A
 * stored procedure posts the saved document, and the stored rows are read back as the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.Auth; 
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Only authenticated callers reach this service; the Post method also needs a named
    /// permission.
    /// </summary>
    [Authenticate]
    public class StockReceivesSimpleService : Service
    {
        private const int PageCount = 20;

        [RequiredPermission("StockReceive-Transaction.ADD")]
        public object Post(CreateStockReceiveSimple request)
        {
            // The incoming header and detail rows are mapped onto the simple types, whose values
            // feed the lookups and the saved entities below.
            var docHeader = request.StockReceive.DocumentHeader.ConvertTo<AcStockReceiveMSimple>();
            var docDetailList = request.StockReceive.DocumentDetails.ConvertTo<List<AcStockReceiveDSimple>>();
            var SaveDocHeader = new AcStockReceiveM();
            var SaveDocDetailList = new List<AcStockReceiveD>();
            var validator = new StockReceiveSimple_Add_Validator();
            ValidationResult results = new ValidationResult();
            // Rule-based checks on the request run first, so a malformed request fails before any
            // database query.
            results = validator.Validate(request.StockReceive);
            string strPostingSteps = "";

            if (results.IsValid == false)
            {
                throw results.ToException();
            }

            // Custom Validation
            var customValidator = new StockReceiveSimpleValidator();

            // Each SELECT 1 below returns 1 when the row exists and null when it does not, so the
            // null test alone decides whether a rule is added.
            IDbCommand cmd1 = Db.CreateCommand();
            cmd1.CommandText = "SELECT 1 As Record FROM AcStockReceiveM WHERE AcStockReceiveMID = @AcStockReceiveMID";
            cmd1.CommandType = CommandType.Text;
            var cp1 = Db.CreateParam("AcStockReceiveMID", docHeader.AcStockReceiveMID);
            cmd1.Parameters.Add(cp1);

            var cnt1 = cmd1.ExecuteScalar();

            if (cnt1 != null)
            {
                // A rule is added only when a check fails, and it always adds a failure when run;
                // the Validate call further down then reports every failed header check together.
                customValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string sPropName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string sPropErrMessage = string.Format("Record already exists. Stock Receives Number: {0}", docHeader.AcStockReceiveMID);
                    ValidationFailure vf = new ValidationFailure(sPropName, sPropErrMessage, docHeader.AcStockReceiveMID, "RecordExists");
                    context.AddFailure(vf);
                });
            }

            // The location must already exist; its company ID is read from it below.
            IDbCommand cmd2 = Db.CreateCommand();
            cmd2.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmd2.CommandType = CommandType.Text;
            var cp2 = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            cmd2.Parameters.Add(cp2);

            var cnt2 = cmd2.ExecuteScalar();

            if (cnt2 == null)
            {
                customValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string sPropName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string sPropErrMessage = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    ValidationFailure vf = new ValidationFailure(sPropName, sPropErrMessage, docHeader.AcStockReceiveMID, "RecordNotExists");
                    context.AddFailure(vf);
                });
            }

            // The receive type must exist as well; a missing type adds one more rule.
            IDbCommand cmd3 = Db.CreateCommand();
            cmd3.CommandText = "SELECT 1 As Record FROM AcStockReceiveType WHERE AcStockReceiveTypeID = @AcStockReceiveTypeID";
            cmd3.CommandType = CommandType.Text;
            var cp3 = Db.CreateParam("AcStockReceiveTypeID", docHeader.AcStockReceiveTypeID);
            cmd3.Parameters.Add(cp3);

            var cnt3 = cmd3.ExecuteScalar();

            if (cnt3 == null)
            {
                customValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string sPropName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string sPropErrMessage = string.Format("Stock Receive Type not exists. Stock Receive Type ID: {0}", docHeader.AcStockReceiveTypeID);
                    ValidationFailure vf = new ValidationFailure(sPropName, sPropErrMessage, docHeader.AcStockReceiveMID, "RecordNotExists");
                    context.AddFailure(vf);
                });
            }
            // ./ Custom Validation 

            var cp0 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: System.Data.DbType.String);
            // The company that owns the location selects the stock rows and selling prices for
            // every detail line through cp4.
            string sAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { cp0 });
            var cp4 = Db.CreateParam("AcCompanyID", sAcCompanyID, dbType: System.Data.DbType.String);

            string sPostBy = "WEB API";
            SaveDocHeader.AcStockReceiveMID = docHeader.AcStockReceiveMID;
            SaveDocHeader.AcLocationID = docHeader.AcLocationID;
            // The time part is dropped, so a time of 14:30 is saved as 00:00 of the same day.
            SaveDocHeader.DocumentDate = docHeader.DocumentDate.Date;
            SaveDocHeader.AcStockReceiveTypeID = docHeader.AcStockReceiveTypeID;
            SaveDocHeader.RefDocumentNo = docHeader.RefDocumentNo;
            SaveDocHeader.DocumentRemark = docHeader.DocumentRemark;
            SaveDocHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            SaveDocHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            SaveDocHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            SaveDocHeader.ExtraRemark4 = docHeader.ExtraRemark4;
            SaveDocHeader.DocumentNote = "";
            // New documents start as not cancelled, and each audit field gets the fixed poster
            // name and the current time.
            SaveDocHeader.IsCancel = "N";
            SaveDocHeader.CreateBy = sPostBy;
            SaveDocHeader.CreateDate = DateTime.Now;
            SaveDocHeader.EditBy = sPostBy;
            SaveDocHeader.EditDate = DateTime.Now;
            SaveDocHeader.Stamp = 0;
            
            // Runs the header rules added above and throws if any was added, before detail rows
            // are processed.
            results = customValidator.Validate(request.StockReceive);
            if (results.IsValid == false)
            {
                throw results.ToException();
            }

            // Each request row becomes one saved detail row, with its cost taken from the
            // company's stock record and its price from a stored procedure.
            foreach (var detRow in docDetailList)
            {
                var cp1a = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: System.Data.DbType.String);
                var cp2a = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: System.Data.DbType.String);

                List<Acvw_AcStockCompany> stockQOH = null;

                // A row whose stock ID and UOM ID are both empty skips the lookup and uses a newly
                // constructed Acvw_AcStockCompany, so its cost and barcode are whatever that
                // object holds by default.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    //Case Item = 0 & UOM = 0
                    var dummyAcvw_AcStockCompany = new Acvw_AcStockCompany();
                    stockQOH = new List<Acvw_AcStockCompany>();
                    stockQOH.Add(dummyAcvw_AcStockCompany);
                }
                else  // Case Item <> 0 & UOM <> 0; Match Item & UOM
                {
                    // Otherwise the stock must match company, stock ID and UOM ID together, so a
                    // row with just one of the two IDs empty is looked up with that empty ID.
                    stockQOH = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, StockCost FROM AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID",
                        new[] { cp4, cp1a, cp2a });
                }

                if (stockQOH.Count == 0)
                {
                    // A rule added here for a missing stock stays on the validator, so the
                    // Validate call just below throws on the first row without a match.
                    customValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string sPropName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string sPropErrMessage = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        ValidationFailure vf = new ValidationFailure(sPropName, sPropErrMessage, docHeader.AcStockReceiveMID, "RecordNotExists");
                        context.AddFailure(vf);
                    });
                }

                // Validate re-runs every rule added so far; header rules added earlier would
                // already have thrown at the earlier check, so only a new stock rule can fail
                // here.
                results = customValidator.Validate(request.StockReceive);
                if (results.IsValid == false)
                {
                    throw results.ToException();
                }

                var docDet = new AcStockReceiveD();
                // Every detail row gets a new GUID key, while the header key comes from the
                // request.
                docDet.AcStockReceiveDID = Guid.NewGuid().ToString();
                docDet.AcStockReceiveMID = docHeader.AcStockReceiveMID;
                docDet.ItemNo = detRow.ItemNo;
                // The display sequence copies the item number, so item number 3 gets sequence 3.
                docDet.ItemDisplaySeq = Convert.ToDecimal(detRow.ItemNo);
                docDet.AcCompanyID = sAcCompanyID;
                docDet.AcStockID = detRow.AcStockID;
                docDet.AcStockUOMID = detRow.AcStockUOMID;
                // The first matching stock row supplies cost and barcode; the empty-ID case always
                // has exactly that one default row.
                docDet.ItemUnitCost = stockQOH[0].StockCost;

                // The selling price comes from a stored procedure, called with company, stock, UOM
                // and location.
                var StockSellingPrice = Db.SqlList<StockWithItemUnitPrice>("EXEC dbo.pfGetStockSellingPrice @AcCompanyID, @AcStockID, @AcStockUOMID, @AcLocationID",
                    new[] { cp4, cp1a, cp2a, cp0 }).ToList();

                docDet.ItemUnitPrice = 0.0m;
                // If the procedure returns no row, the unit price stays 0.
                if (StockSellingPrice.Count > 0)
                {
                    docDet.ItemUnitPrice = StockSellingPrice[0].ItemUnitPrice;
                }

                docDet.ItemQuantity = detRow.ItemQuantity;     
                docDet.ItemTotalCost = 0.0m;
                docDet.ItemTotalPrice = 0.0m;
                // Totals are unit value times quantity: price 2.50 and quantity 4 give 10.00, cost
                // 1.75 and quantity 4 give 7.00.
                docDet.ItemTotalPrice = docDet.ItemUnitPrice * (docDet.ItemQuantity);
                docDet.ItemTotalCost = docDet.ItemUnitCost * (docDet.ItemQuantity);
                docDet.ItemRemark1 = detRow.ItemRemark1;
                docDet.ItemRemark2 = "";
                docDet.CreateBy = sPostBy;
                docDet.CreateDate = DateTime.Now;
                docDet.EditBy = sPostBy;
                docDet.EditDate = DateTime.Now;
                docDet.Stamp = 0;
                docDet.StockBarcode = stockQOH[0].StockBarcode;
                docDet.ItemRemark3 = "";
                SaveDocDetailList.Add(docDet);
            }

            // Header totals are sums of the detail totals; a request with no detail rows gives 0
            // for both.
            SaveDocHeader.DocumentTotalCost = SaveDocDetailList.Sum(item => item.ItemTotalCost);
            SaveDocHeader.DocumentTotalPrice = SaveDocDetailList.Sum(item => item.ItemTotalPrice);

            // Save Document
            Db.SetCommandTimeout(600);
            
            // Header and detail rows are saved in one transaction, so a failure on any row rolls
            // back all of them.
            using (var trans = Db.OpenTransaction())
            {
                try
                {
                    Db.Save<AcStockReceiveM>(SaveDocHeader);
                    foreach (var detRow in SaveDocDetailList)
                    {
                        Db.Save<AcStockReceiveD>(detRow);
                    }
                    trans.Commit();
                }
                catch (Exception ex)
                {
                    // After the rollback, the save error message is added as a rule so the caller
                    // gets it through the same validation exception as other failures.
                    trans.Rollback();

                    customValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string sPropName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        string sPropErrMessage = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcStockReceiveMID, Environment.NewLine, ex.Message);
                        ValidationFailure vf = new ValidationFailure(sPropName, sPropErrMessage, docHeader.AcStockReceiveMID, "DocumentSaving");
                        context.AddFailure(vf);
                    });

                    // The rule just added always fails, so this Validate throws and ends the
                    // request.
                    results = customValidator.Validate(request.StockReceive);
                    if (results.IsValid == false)
                    {
                        throw results.ToException();
                    }
                }
                // ./ Save Document
            }

            // Post Inventory
            try
            {
                // Names the current step for the error message, so a failure report says where
                // posting stopped.
                strPostingSteps = "Posting Document";

                IDbCommand cmd = Db.CreateCommand();
                // Posting runs after the save transaction is committed and outside it, so a
                // posting failure leaves the saved document in place.
                cmd.CommandText = "EXEC dbo.pfPostStockReceive @DocumentNumber";
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcStockReceiveMID));
                cmd.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // A posting error is reported through the validator like the other failures, with
                // the step name and the exception message.
                customValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string sPropName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string sPropErrMessage = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcStockReceiveMID, Environment.NewLine, ex.Message);
                    ValidationFailure vf = new ValidationFailure(sPropName, sPropErrMessage, docHeader.AcStockReceiveMID, "DocumentPosting");
                    context.AddFailure(vf);
                });

                results = customValidator.Validate(request.StockReceive);
                if (results.IsValid == false)
                {
                    throw results.ToException();
                }
            }
            // ./ Post Inventory

            var result = new StockReceiveSimple
            {
                DocumentHeader = Db.Single<AcStockReceiveMSimple>(x => x.AcStockReceiveMID == docHeader.AcStockReceiveMID),
                DocumentDetails = Db.Select<AcStockReceiveDSimple>()
                                     .Where(o => o.AcStockReceiveMID == docHeader.AcStockReceiveMID)
                                     .OrderBy(p => p.ItemNo)
                                     .ToList()
            };

            // Success returns the stored document with a fixed message in the response status.
            return new CreateStockReceiveSimpleResponse
            {
                StockReceive = result,
                ResponseStatus = new ResponseStatus
                {
                    Message = "Stock Receive created successfully"
                }
            };
        }
    }
}
