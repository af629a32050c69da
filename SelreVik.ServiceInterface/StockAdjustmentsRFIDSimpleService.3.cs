/*
 * Creates an RFID stock adjustment document from a web request. The header and detail rows are
 * checked against the database, then turned into one header row, one row per detail and one row
 * per RFID serial number. These are saved in one transaction, posted by a stored procedure and
 * read back for the response. When a check finds a problem, it adds an always-failing custom rule
 * to a shared validator, and the next Validate call throws the collected failures as an exception.
 * The company ID taken from the location feeds the later stock and price lookups through a reused
 * parameter.
 */
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.OrmLite;
using SmartAccLibrary;
using SelreVik.ServiceInterface.Account;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Policy;
using ServiceStack.Auth;
using FluentValidation = ServiceStack.FluentValidation;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every request to this service must come from an authenticated session before any of its
    /// methods runs.
    /// </summary>
    [Authenticate]
    public class StockAdjustmentsRFIDSimpleService : Service
    {
        private const int PageCount = 20;

        /// <summary>
        /// The caller also needs this permission; without it the request is rejected before Post
        /// starts.
        /// </summary>
        [RequiredPermission("StockAdjustmentRFID-Transaction.ADD")]
        public object Post(CreateStockAdjustmentRFIDSimple request)
        {
            // ConvertTo copies matching properties from the request DTOs into the simple header
            // and detail types that the rest of the method reads.
            AcRFIDCyrivelStockAdjustmentMSimple docHeader = request.StockAdjustment.DocumentHeader.ConvertTo<AcRFIDCyrivelStockAdjustmentMSimple>();
            List<AcRFIDCyrivelStockAdjustmentDPOSTSimple> detailsTemp = request.StockAdjustment.DocumentDetails.ConvertTo<List<AcRFIDCyrivelStockAdjustmentDPOSTSimple>>();
            AcRFIDCyrivelStockAdjustmentM addUpdDoc = new AcRFIDCyrivelStockAdjustmentM();
            List<AcRFIDCyrivelStockAdjustmentD> addUpdOrderDetail = new List<AcRFIDCyrivelStockAdjustmentD>();
            List<AcRFIDCyrivelStockAdjustmentDSerial> addUpdOrderDetailSerials = new List<AcRFIDCyrivelStockAdjustmentDSerial>();

            //Validation
            StockAdjustmentRFIDSimple_Add_Validator validator0 = new StockAdjustmentRFIDSimple_Add_Validator();
            // result0 is reused for every validation run in this method, so it always holds the
            // most recent result.
            FluentValidation.Results.ValidationResult result0 = new FluentValidation.Results.ValidationResult();
            // This first validator checks only the request shape; the database checks below go
            // through the separate validator created next.
            result0 = validator0.Validate(request.StockAdjustment);
            if (!result0.IsValid)
            {
                throw result0.ToException();
            }

            // Database checks register rules on this validator instead of throwing at once. The
            // rules run together at the first validator.Validate call inside the detail loop, so a
            // header failure surfaces there.
            StockAdjustmentRFIDSimpleValidator validator = new StockAdjustmentRFIDSimpleValidator();

            //Check Exists
            IDbCommand dbCmd4 = Db.CreateCommand();
            // Any returned row means the document number is already taken; ExecuteScalar returns
            // null when no row matches.
            dbCmd4.CommandText = "SELECT 1 As Record FROM AcRFIDCyrivelStockAdjustmentM WHERE AcRFIDCyrivelStockAdjustmentMID = @AcRFIDCyrivelStockAdjustmentMID";
            dbCmd4.CommandType = CommandType.Text;
            var prm = Db.CreateParam("AcRFIDCyrivelStockAdjustmentMID", docHeader.AcRFIDCyrivelStockAdjustmentMID);
            dbCmd4.Parameters.Add(prm);

            var result4 = dbCmd4.ExecuteScalar();
            if (result4 != null)
            {
                // The rule ignores its input and always adds a failure, so registering it is
                // enough to make the next Validate call throw.
                validator.RuleFor(r => r)
                .Custom((r, context) => {
                    var fieldPath = string.Format(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"));
                    var errorMessage = string.Format("Record already exists. Stock Adjustments Number: {0}", docHeader.AcRFIDCyrivelStockAdjustmentMID);
                    var failure = new FluentValidation.Results.ValidationFailure(fieldPath, errorMessage, docHeader.AcRFIDCyrivelStockAdjustmentMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }

            //Check exists - Location
            IDbCommand dbCmd3 = Db.CreateCommand();
            // Here the check is reversed: a null scalar means no location row, and that case adds
            // the failure.
            dbCmd3.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmd3.CommandType = CommandType.Text;
            var prm2 = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            dbCmd3.Parameters.Add(prm2);

            var result3 = dbCmd3.ExecuteScalar();
            if (result3 == null)
            {
                validator.RuleFor(r => r)
                .Custom((r, context) => {
                    var fieldPath = string.Format(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"));
                    var errorMessage = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var failure = new FluentValidation.Results.ValidationFailure(fieldPath, errorMessage, docHeader.AcRFIDCyrivelStockAdjustmentMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            //Get Company ID
            var prm6 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, DbType.String);
            // The company comes from the location row; for an unknown location the scalar is
            // empty, but the location rule above then fails the first Validate.
            var companyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { prm6 });
            // prm5 is shared by the stock lookup and the selling-price call for every detail row.
            var prm5 = Db.CreateParam("AcCompanyID", companyID, DbType.String);

            // Every audit column written below records this fixed name, not the signed-in user.
            string LogUserName = "WEB API";

            addUpdDoc.AcRFIDCyrivelStockAdjustmentMID = docHeader.AcRFIDCyrivelStockAdjustmentMID; //string
            addUpdDoc.AcLocationID = docHeader.AcLocationID; //string
            // Only the date part is kept, so 14:30 on a given day is stored as midnight of that
            // day.
            addUpdDoc.DocumentDate = docHeader.DocumentDate.Date; //DateTime
            // The type ID is upper-cased here, on each detail row and in the serial check, so
            // "new" and "NEW" are treated alike there.
            addUpdDoc.DefaultAcRFIDCyrivelStockAdjustmentTypeID = docHeader.DefaultAcRFIDCyrivelStockAdjustmentTypeID.ToUpper(); //string
            addUpdDoc.RefDocumentNo = docHeader.RefDocumentNo; //string
            addUpdDoc.DocumentRemark = docHeader.DocumentRemark; //string
            addUpdDoc.ExtraRemark1 = docHeader.ExtraRemark1; //string
            addUpdDoc.ExtraRemark2 = docHeader.ExtraRemark2; //string
            addUpdDoc.ExtraRemark3 = docHeader.ExtraRemark3; //string
            addUpdDoc.ExtraRemark4 = docHeader.ExtraRemark4; //string
            addUpdDoc.DocumentNote = ""; //string
            // A new document always starts as not cancelled with stamp 0.
            addUpdDoc.IsCancel = "N"; //string
            addUpdDoc.CreateBy = LogUserName; //string
            addUpdDoc.CreateDate = DateTime.Now; //DateTime
            addUpdDoc.EditBy = LogUserName; //string
            addUpdDoc.EditDate = DateTime.Now; //DateTime
            addUpdDoc.Stamp = 0; //int
            addUpdDoc.DocumentImportFileName = "";

            StockAdjustmentRFIDSimpleValidator detailValidator = new StockAdjustmentRFIDSimpleValidator();

            //Loop for detail
            foreach (var detRow in detailsTemp)
            {
                //Check exists - Stock
                List<Acvw_AcStockCompany> acvw_AcStockCompanys = null;
                // These parameters are reused by the selling-price call further down for the same
                // row.
                var prm7 = Db.CreateParam("AcStockID", detRow.AcStockID, DbType.String);
                var prm8 = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, DbType.String);
                // When both stock ID and UOM are empty strings, a single blank placeholder row
                // takes the place of the lookup. The existence check then passes, and cost and
                // barcode come from that default object.
                if ((detRow.AcStockID == "") && (detRow.AcStockUOMID == ""))
                {
                    Acvw_AcStockCompany acvw_AcStockCompany = new Acvw_AcStockCompany();
                    acvw_AcStockCompanys = new List<Acvw_AcStockCompany>();
                    acvw_AcStockCompanys.Add(acvw_AcStockCompany);
                }
                else
                {
                    // The stock must exist for this company, stock ID and UOM together; a match on
                    // stock ID alone is not enough.
                    acvw_AcStockCompanys = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, StockCost FROM AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID",
                        new[] { prm5, prm7, prm8 });
                }
                if (acvw_AcStockCompanys.Count == 0)
                {
                    validator.RuleFor(r => r)
                    .Custom((r, context) => {
                        var fieldPath = string.Format(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"));
                        var errorMessage = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new FluentValidation.Results.ValidationFailure(fieldPath, errorMessage, docHeader.AcRFIDCyrivelStockAdjustmentMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                //Check exists - Stock Adjustment Type
                List<AcRFIDCyrivelStockAdjustmentType> tmpStockAdjustmentType_UnitCost = null;

                // The adjustment type comes from the header, so every detail row looks up the same
                // type.
                var prm9 = Db.CreateParam("AcRFIDCyrivelStockAdjustmentTypeID", docHeader.DefaultAcRFIDCyrivelStockAdjustmentTypeID, DbType.String);

                tmpStockAdjustmentType_UnitCost = Db.SqlList<AcRFIDCyrivelStockAdjustmentType>("SELECT AcRFIDCyrivelStockAdjustmentTypeID, PlusMinus, AdjustmentFactor FROM AcRFIDCyrivelStockAdjustmentType WHERE AcRFIDCyrivelStockAdjustmentTypeID = @AcRFIDCyrivelStockAdjustmentTypeID",
                    new[] { prm9 });
                if (tmpStockAdjustmentType_UnitCost.Count == 0)
                {
                    validator.RuleFor(r => r)
                    .Custom((r, context) => {
                        var fieldPath = string.Format(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"));
                        var errorMessage = string.Format("Stock Adjustment Type not exists. Stock Adjustment Type ID: {0}", docHeader.DefaultAcRFIDCyrivelStockAdjustmentTypeID);
                        var failure = new FluentValidation.Results.ValidationFailure(fieldPath, errorMessage, docHeader.AcRFIDCyrivelStockAdjustmentMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
                // This runs every rule registered so far, including the header checks. Because any
                // empty lookup registered a failing rule, reaching the [0] indexing below means
                // both lists have at least one row.
                result0 = validator.Validate(request.StockAdjustment);
                if (!result0.IsValid)
                {
                    throw result0.ToException();
                }

                //Add or Edit
                AcRFIDCyrivelStockAdjustmentD addUpdOrder_D1 = new AcRFIDCyrivelStockAdjustmentD();
                // Each detail row gets a fresh GUID key, so two rows with the same ItemNo are
                // still stored separately.
                addUpdOrder_D1.AcRFIDCyrivelStockAdjustmentDID = Guid.NewGuid().ToString(); //string
                addUpdOrder_D1.AcRFIDCyrivelStockAdjustmentMID = docHeader.AcRFIDCyrivelStockAdjustmentMID; //string
                addUpdOrder_D1.ItemNo = detRow.ItemNo; //int
                addUpdOrder_D1.ItemDisplaySeq = detRow.ItemNo; //decimal
                addUpdOrder_D1.AcCompanyID = companyID; //string
                addUpdOrder_D1.AcStockID = detRow.AcStockID; //string
                addUpdOrder_D1.AcStockUOMID = detRow.AcStockUOMID; //string
                addUpdOrder_D1.AcRFIDCyrivelStockAdjustmentTypeID = docHeader.DefaultAcRFIDCyrivelStockAdjustmentTypeID.ToUpper(); //string
                // This zero is overwritten two lines down by the type's factor.
                addUpdOrder_D1.ItemAdjustmentFactor = 0;
                addUpdOrder_D1.ItemPlusMinus = tmpStockAdjustmentType_UnitCost[0].PlusMinus; //int
                addUpdOrder_D1.ItemAdjustmentFactor = tmpStockAdjustmentType_UnitCost[0].AdjustmentFactor; //int
                // Cost comes from the company stock row, while the sign and factor come from the
                // adjustment type.
                addUpdOrder_D1.ItemUnitCost = acvw_AcStockCompanys[0].StockCost; //decimal
                List<StockWithItemUnitPrice> sWIUP = null;
                addUpdOrder_D1.ItemUnitPrice = Decimal.Zero; //decimal
                addUpdOrder_D1.ItemQuantity = detRow.ItemQuantity; //decimal
                addUpdOrder_D1.ItemTotalCost = Decimal.Zero; //decimal
                addUpdOrder_D1.ItemTotalPrice = Decimal.Zero; //decimal
                addUpdOrder_D1.ItemTotalCostWithAdjustmentFactor = Decimal.Zero; //decimal
                addUpdOrder_D1.ItemTotalPriceWithAdjustmentFactor = Decimal.Zero; //decimal
                // The selling price comes from a stored procedure for this company, stock, UOM and
                // location. With no result row the unit price stays at zero.
                sWIUP = Db.SqlList<StockWithItemUnitPrice>("EXEC dbo.pfGetStockSellingPrice @AcCompanyID, @AcStockID, @AcStockUOMID, @AcLocationID", new[] { prm5, prm7, prm8, prm6 }).ToList();
                if (sWIUP.Count > 0)
                {
                    addUpdOrder_D1.ItemUnitPrice = sWIUP[0].ItemUnitPrice; //decimal
                }
                // Example: unit price 3 and quantity 4 give a total price of 12; unit cost 2.5 and
                // quantity 4 give a total cost of 10.
                addUpdOrder_D1.ItemTotalPrice = addUpdOrder_D1.ItemUnitPrice * addUpdOrder_D1.ItemQuantity; //decimal
                addUpdOrder_D1.ItemTotalCost = addUpdOrder_D1.ItemUnitCost * addUpdOrder_D1.ItemQuantity; //decimal
                // The factor scales the totals: with factor -1, a total cost of 10 becomes -10 and
                // a total price of 12 becomes -12.
                addUpdOrder_D1.ItemTotalCostWithAdjustmentFactor = addUpdOrder_D1.ItemTotalCost * addUpdOrder_D1.ItemAdjustmentFactor; //decimal
                addUpdOrder_D1.ItemTotalPriceWithAdjustmentFactor = addUpdOrder_D1.ItemTotalPrice * addUpdOrder_D1.ItemAdjustmentFactor; //decimal
                addUpdOrder_D1.ItemRemark1 = detRow.ItemRemark1; //string
                addUpdOrder_D1.ItemRemark2 = "";
                addUpdOrder_D1.CreateBy = LogUserName; //string
                addUpdOrder_D1.CreateDate = DateTime.Now; //DateTime
                addUpdOrder_D1.EditBy = LogUserName; //string
                addUpdOrder_D1.EditDate = DateTime.Now; //DateTime
                addUpdOrder_D1.Stamp = 0; //int
                addUpdOrder_D1.StockBarcode = acvw_AcStockCompanys[0].StockBarcode; //string
                addUpdOrder_D1.ItemRemark3 = "";

                addUpdOrderDetail.Add(addUpdOrder_D1);

                // Collects serials that belong to a different stock or UOM, so they are reported
                // together in one failure instead of one at a time.
                List<string> mismatchedSerialNumbers = new List<string>();
                //Loop for Serials
                foreach (var serialNumber in detRow.RFIDSerialNumbers)
                {
                    var prm101 = Db.CreateParam("RFIDSerialNumber", serialNumber, DbType.String);

                    // A serial lookup filters by serial number only, not by company, so a match
                    // from any company counts.
                    List<AcRFIDCyrivelStockCompany> acRFIDCyrivelStockCompanys = Db.SqlList<AcRFIDCyrivelStockCompany>("SELECT RFIDSerialNumber, AcStockID, AcStockUOMID FROM AcRFIDCyrivelStockCompany WHERE RFIDSerialNumber = @RFIDSerialNumber",
                        new[] { prm101 });

                    // A serial number with no AcRFIDCyrivelStockCompany row passes for every
                    // adjustment type and is saved as is.
                    if (acRFIDCyrivelStockCompanys.Count > 0)
                    {
                        // Retrieve the first element directly
                        AcRFIDCyrivelStockCompany acStockCompany = acRFIDCyrivelStockCompanys.First();

                        // Check if stockAdjustmentType id == "NEW"
                        if (docHeader.DefaultAcRFIDCyrivelStockAdjustmentTypeID.ToUpper() == "NEW")
                        {
                            // For the NEW type, any serial already on file fails at once.
                            // Validation runs straight away, so the first such serial stops the
                            // request.
                            validator.RuleFor(r => r)
                           .Custom((r, context) => {
                               var fieldPath = string.Format(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"));
                               var errorMessage = string.Format("RFID Serial Number exists. RFID Serial Number: {0}", serialNumber);
                               var failure = new FluentValidation.Results.ValidationFailure(fieldPath, errorMessage, docHeader.AcRFIDCyrivelStockAdjustmentMID, "RecordExists");
                               context.AddFailure(failure);
                           });
                            result0 = validator.Validate(request.StockAdjustment);
                            if (!result0.IsValid)
                            {
                                throw result0.ToException();
                            }
                        }
                        else
                        {
                            // For other types, an existing serial must belong to the same stock ID
                            // and UOM as this detail row; otherwise it is collected.
                            if (acStockCompany.AcStockID != detRow.AcStockID || acStockCompany.AcStockUOMID != detRow.AcStockUOMID)
                            {
                                mismatchedSerialNumbers.Add(serialNumber);
                            }
                        }
                    }
                }

                // Check if there are any mismatched serial numbers and add a single failure message
                if (mismatchedSerialNumbers.Any())
                {
                    // Example: serials A1 and B2 on the wrong stock produce one message ending
                    // "A1, B2".
                    string mismatchMessage = $"RFID Serial Numbers exist but do not match with the provided Stock ID and UOM ID: {string.Join(", ", mismatchedSerialNumbers)}";
                    // The failure is keyed to the property name "RFIDSerialNumbers" and carries no
                    // attempted value or error code, unlike the other rules.
                    validator.RuleFor(r => detRow.RFIDSerialNumbers).Custom((_, context) =>
                    {
                        context.AddFailure(new FluentValidation.Results.ValidationFailure("RFIDSerialNumbers", mismatchMessage));
                    });

                    result0 = validator.Validate(request.StockAdjustment);
                    if (!result0.IsValid)
                    {
                        throw result0.ToException();
                    }
                }

                // Proceed with adding to the database if all serial numbers match and no action is needed for existing ones
                int i = 1;
                // The serial rows are built only after every serial of this detail has passed, so
                // a rejected detail adds no serial rows.
                foreach (string serialNumber in detRow.RFIDSerialNumbers)
                {
                    AcRFIDCyrivelStockAdjustmentDSerial addUpdOrderS_D2 = new AcRFIDCyrivelStockAdjustmentDSerial();
                    addUpdOrderS_D2.AcRFIDCyrivelStockAdjustmentDSerialID = Guid.NewGuid().ToString(); //string
                    addUpdOrderS_D2.AcRFIDCyrivelStockAdjustmentMID = docHeader.AcRFIDCyrivelStockAdjustmentMID; //string
                    addUpdOrderS_D2.ItemNo = detRow.ItemNo; //int
                    addUpdOrderS_D2.ItemDisplaySeq = detRow.ItemNo; //decimal
                    addUpdOrderS_D2.AcCompanyID = companyID; //string
                    addUpdOrderS_D2.AcStockID = detRow.AcStockID; //string
                    addUpdOrderS_D2.AcStockUOMID = detRow.AcStockUOMID; //string
                    addUpdOrderS_D2.RFIDSerialNumber = serialNumber; //string
                    // Each serial row counts as quantity 1, whatever quantity the detail row
                    // carries.
                    addUpdOrderS_D2.ItemQuantity = 1; //decimal
                    addUpdOrderS_D2.ItemRemark1 = detRow.ItemRemark1; //string
                    addUpdOrderS_D2.ItemRemark2 = "";
                    addUpdOrderS_D2.CreateBy = LogUserName; //string
                    addUpdOrderS_D2.CreateDate = DateTime.Now; //DateTime
                    addUpdOrderS_D2.EditBy = LogUserName; //string
                    addUpdOrderS_D2.EditDate = DateTime.Now; //DateTime
                    addUpdOrderS_D2.Stamp = 0; //int
                    // Serial rows start with MatchIsActive "N" and MatchItemNo 0.
                    addUpdOrderS_D2.MatchIsActive = "N"; //string
                    addUpdOrderS_D2.MatchItemNo = 0; //int
                    
                    i++;

                    addUpdOrderDetailSerials.Add(addUpdOrderS_D2);
                }
            }

            // Document totals add the factor-adjusted row totals; for example, rows of -10 and 6
            // give a document total cost of -4.
            addUpdDoc.DocumentTotalCost = addUpdOrderDetail.Sum(item => item.ItemTotalCostWithAdjustmentFactor);
            addUpdDoc.DocumentTotalPrice = addUpdOrderDetail.Sum(item => item.ItemTotalPriceWithAdjustmentFactor);

            // The command timeout is raised to 600 seconds before the multi-row save.
            Db.SetCommandTimeout(600);
            var trans = Db.OpenTransaction();
            try
            {
                // Save inserts or updates by primary key; the header goes in first, then detail
                // rows, then serial rows, all in one transaction.
                Db.Save<AcRFIDCyrivelStockAdjustmentM>(addUpdDoc);

                foreach (AcRFIDCyrivelStockAdjustmentD addUpdOrderD1Row in addUpdOrderDetail)
                {
                    Db.Save<AcRFIDCyrivelStockAdjustmentD>(addUpdOrderD1Row);
                }
                foreach (AcRFIDCyrivelStockAdjustmentDSerial addUpdOrderDSerialRow in addUpdOrderDetailSerials)
                {
                    Db.Save<AcRFIDCyrivelStockAdjustmentDSerial>(addUpdOrderDSerialRow);
                }
                trans.Commit();
            }
            catch (Exception ex)
            {
                // On any save error, the rollback drops every row written in this transaction. The
                // always-failing rule added below then makes the following Validate throw with the
                // database message attached.
                trans.Rollback();
                validator.RuleFor(r => r)
                .Custom((r, context) => {
                    var fieldPath = string.Format(context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving"));
                    // The document number and the exception text are separated by two line breaks.
                    var errorMessage = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcRFIDCyrivelStockAdjustmentMID, Environment.NewLine, ex.Message);
                    var failure = new FluentValidation.Results.ValidationFailure(fieldPath, errorMessage, docHeader.AcRFIDCyrivelStockAdjustmentMID, "DocumentSaving");
                    context.AddFailure(failure);
                });
                result0 = validator.Validate(request.StockAdjustment);
                if (!result0.IsValid)
                {
                    throw result0.ToException();
                }
            }

            //Posting - Manual
            string strPostingSteps = "";
            // Posting runs after the commit, outside the transaction, so a posting failure still
            // leaves the saved document in the database.
            try
            {
                // strPostingSteps names the step that was running, so the error message can say
                // where posting stopped.
                strPostingSteps = "Posting Document";

                IDbCommand dbCmd2 = Db.CreateCommand();
                // The stored procedure receives only the document number and works from the rows
                // just committed.
                dbCmd2.CommandText = "EXEC dbo.pfPostStockAdjustmentRFID @DocumentNumber";
                dbCmd2.CommandType = CommandType.Text;
                dbCmd2.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcRFIDCyrivelStockAdjustmentMID));
                dbCmd2.ExecNonQuery();
            }
            catch (Exception ex)
            {
                validator.RuleFor(r => r)
                .Custom((r, context) => {
                    var fieldPath = string.Format(context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting"));
                    var errorMessage = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcRFIDCyrivelStockAdjustmentMID, Environment.NewLine, ex.Message);
                    var failure = new FluentValidation.Results.ValidationFailure(fieldPath, errorMessage, docHeader.AcRFIDCyrivelStockAdjustmentMID, "DocumentPosting");
                    context.AddFailure(failure);
                });
                result0 = validator.Validate(request.StockAdjustment);
                if (!result0.IsValid)
                {
                    throw result0.ToException();
                }
            }

            //Return
            StockAdjustmentRFIDGETSimple retStockAdjustment = new StockAdjustmentRFIDGETSimple();
            // The response is read back from the database rather than built from the objects
            // above, so it shows any changes made by posting.
            retStockAdjustment.DocumentHeader = Db.Single<AcRFIDCyrivelStockAdjustmentMSimple>(x => x.AcRFIDCyrivelStockAdjustmentMID == docHeader.AcRFIDCyrivelStockAdjustmentMID);
            // Details and serials are each sorted by ItemNo before serials are attached to their
            // detail.
            List<AcRFIDCyrivelStockAdjustmentDGETSimple> StockAdjustmentDetails = Db.Select<AcRFIDCyrivelStockAdjustmentDGETSimple>(o => o.AcRFIDCyrivelStockAdjustmentMID == docHeader.AcRFIDCyrivelStockAdjustmentMID).OrderBy(p => p.ItemNo).ToList<AcRFIDCyrivelStockAdjustmentDGETSimple>();
            List<AcRFIDCyrivelStockAdjustmentDSerialSimple> StockAdjustmentDetailSerials = Db.Select<AcRFIDCyrivelStockAdjustmentDSerialSimple>(serial => serial.AcRFIDCyrivelStockAdjustmentMID == docHeader.AcRFIDCyrivelStockAdjustmentMID).OrderBy(p => p.ItemNo).ToList<AcRFIDCyrivelStockAdjustmentDSerialSimple>();
            foreach (var detail in StockAdjustmentDetails)
            {
                // Filter serials for the current detail
                detail.AcRFIDCyrivelStockAdjustmentDSerialSimples = StockAdjustmentDetailSerials.Where(x => x.AcRFIDCyrivelStockAdjustmentMID == detail.AcRFIDCyrivelStockAdjustmentMID && x.ItemNo == detail.ItemNo).ToList();
            }
            retStockAdjustment.DocumentDetails = StockAdjustmentDetails;
            // A success message is returned only when every check, the save and the posting
            // completed without throwing.
            return new CreateStockAdjustmentRFIDSimpleResponse() { StockAdjustment = retStockAdjustment, ResponseStatus = new ResponseStatus() { Message = "Stock Adjustment created successfully" } };
        }
    }
}
