/*
 * Handles a create request for a stock write-off document: it converts the request's header and
 * detail rows into entity objects, checks them against the database, saves them in one
 * transaction, runs a posting stored procedure and returns the stored record. Validation has two
 * stages: a fixed validator on the request, then a second validator that gains custom rules at
 * runtime, each added only when an existence check found a problem. Every later error, including
 * save and posting failures, is reported the same way, by adding a rule to that second validator
 * and running it, which throws. Header checks throw before any detail row is looked up, and
 * posting runs only after the transaction has committed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;

using SmartAccLibrary;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

//Create, Update, Delete, Query
namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Callers must be authenticated, and the Post method also requires the write-off add
    /// permission.
    /// </summary>
    [Authenticate]
    public class StockWriteOffsSimpleService : Service
    {
        const int PageCount = 20;

        //Create
        [RequiredPermission("StockWriteOff-Transaction.ADD")]
        public object Post(CreateStockWriteOffSimple request)
        {
            //Set variable
            var docHeader = request.StockWriteOff.DocumentHeader.ConvertTo<AcStockWriteOffMSimple>();
            // docHeader and docDetails are the incoming values; objDocHeader and objDocDetails are
            // the entities that are actually saved, filled in field by field below.
            var docDetails = request.StockWriteOff.DocumentDetails.ConvertTo<List<AcStockWriteOffDSimple>>();
            AcStockWriteOffM objDocHeader = new AcStockWriteOffM();
            List<AcStockWriteOffD> objDocDetails = new List<AcStockWriteOffD>();

            //Header Validation
            var cls_StockWriteOffValidator = new StockWriteOffSimple_Add_Validator();
            // The results variable is reused for every validation run in this method, so it always
            // holds the outcome of the most recent Validate call.
            ValidationResult results = new ValidationResult();
            results = cls_StockWriteOffValidator.Validate(request.StockWriteOff);
            if (!results.IsValid)
                throw results.ToException();

            //Extra Validation
            var cls_StockWriteOffValidator1 = new StockWriteOffSimpleValidator();

            // ExecuteScalar returns null when no row matches, so a non-null result means the
            // document ID is already in use.
            var cmd1 = Db.CreateCommand();
            cmd1.CommandText = "SELECT 1 As Record FROM AcStockWriteOffM WHERE AcStockWriteOffMID = @AcStockWriteOffMID";
            cmd1.CommandType = CommandType.Text;
            cmd1.Parameters.Add(Db.CreateParam("AcStockWriteOffMID", docHeader.AcStockWriteOffMID));
            object cmd1Result = (object)cmd1.ExecuteScalar();
            if (cmd1Result != null)
            {
                // The rule is added only when the ID is already taken. The failure is raised
                // later, when the validator runs before the detail loop.
                cls_StockWriteOffValidator1.RuleFor(r => r).Custom((r, context) =>
                {
                    //Error Message
                    var errorMsgName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errorMsgValue = String.Format("Record already exists. Stock WriteOffs Number: {0}",
                                            docHeader.AcStockWriteOffMID);

                    // The failure carries the property name, the message, the document ID as the
                    // attempted value, and an error code that lets a client tell a duplicate apart
                    // from a missing reference.
                    ValidationFailure failure = new ValidationFailure(errorMsgName, errorMsgValue,
                                                    docHeader.AcStockWriteOffMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }
            var cmd2 = Db.CreateCommand();
            cmd2.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmd2.CommandType = CommandType.Text;
            cmd2.Parameters.Add(Db.CreateParam("AcLocationID", docHeader.AcLocationID));
            object cmd2Result = (object)cmd2.ExecuteScalar();
            // The test is the reverse of the duplicate check: a null result means the location
            // does not exist, and only then is a rule added.
            if (cmd2Result == null)
            {
                cls_StockWriteOffValidator1.RuleFor(r => r).Custom((r, context) =>
                {
                    //Error Message
                    var errorMsgName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errorMsgValue = String.Format("Location not exists. Location ID: {0}",
                                            docHeader.AcLocationID);

                    // The attempted value is the document ID, not the missing location ID; the
                    // location ID appears only in the message text.
                    ValidationFailure failure = new ValidationFailure(errorMsgName, errorMsgValue,
                                                    docHeader.AcStockWriteOffMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }
            var cmd3 = Db.CreateCommand();
            cmd3.CommandText = "SELECT 1 As Record FROM AcStockWriteOffType WHERE AcStockWriteOffTypeID = @AcStockWriteOffTypeID";
            cmd3.CommandType = CommandType.Text;
            cmd3.Parameters.Add(Db.CreateParam("AcStockWriteOffTypeID", docHeader.AcStockWriteOffTypeID));
            object cmd3Result = (object)cmd3.ExecuteScalar();
            // Same pattern as the location check, applied to the write-off type.
            if (cmd3Result == null)
            {
                cls_StockWriteOffValidator1.RuleFor(r => r).Custom((r, context) =>
                {
                    //Error Message
                    var errorMsgName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errorMsgValue = String.Format("Stock Write-Off Type not exists. Stock Write-Off Type ID: {0}",
                                            docHeader.AcStockWriteOffTypeID);

                    ValidationFailure failure = new ValidationFailure(errorMsgName, errorMsgValue,
                                                    docHeader.AcStockWriteOffMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            //Set Header Data (Default)
            var AcLocationID_param = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, System.Data.DbType.String, null, null, null);
            // temp is the company that owns the location. This query runs before the location rule
            // is enforced, so it also runs for a missing location. That failure is thrown at the
            // validation below, before temp is used. The company parameter built from it is reused
            // for every detail lookup and price call.
            var temp = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID",
                                            new[] { AcLocationID_param });
            var AcCompanyID_param = Db.CreateParam("AcCompanyID", temp, null, System.Data.DbType.String, null, null, null);
            // Every header and detail row records this fixed name as both creator and last editor.
            string strCreateEditByName = "WEB API";
            objDocHeader.AcStockWriteOffMID = docHeader.AcStockWriteOffMID;
            objDocHeader.AcLocationID = docHeader.AcLocationID;
            // Only the date part is kept, so a document date with a 14:30 time is stored at
            // midnight of the same day.
            objDocHeader.DocumentDate = docHeader.DocumentDate.Date;
            objDocHeader.AcStockWriteOffTypeID = docHeader.AcStockWriteOffTypeID;
            objDocHeader.RefDocumentNo = docHeader.RefDocumentNo;
            objDocHeader.DocumentRemark = docHeader.DocumentRemark;
            objDocHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            objDocHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            objDocHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            objDocHeader.ExtraRemark4 = docHeader.ExtraRemark4;
            // New documents start with an empty note, a not-cancelled flag and a stamp of zero.
            objDocHeader.DocumentNote = "";
            objDocHeader.IsCancel = "N";
            objDocHeader.CreateBy = strCreateEditByName;
            objDocHeader.CreateDate = System.DateTime.Now;
            objDocHeader.EditBy = strCreateEditByName;
            objDocHeader.EditDate = System.DateTime.Now;
            objDocHeader.Stamp = 0;

            // Runs the duplicate, location and type rules together, so a client gets all header
            // failures in one exception before any detail row is queried.
            results = cls_StockWriteOffValidator1.Validate(request.StockWriteOff);
            if (!results.IsValid)
                throw results.ToException();

            //Child Validation
            foreach (AcStockWriteOffDSimple detRow in docDetails)
            {
                //AcStockID
                //AcStockUOMID
                //ItemQuantity
                //ItemRemark1
                List<Acvw_AcStockCompany> resultSet = null;
                var AcStockID_param = Db.CreateParam("AcStockID", detRow.AcStockID, null, System.Data.DbType.String, null, null, null);
                var AcStockUOMID_param = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, System.Data.DbType.String, null, null, null);
                // Only when both IDs are empty strings is a placeholder row with default values
                // used instead of a query. The list is then never empty, so the row passes the
                // stock check and takes its cost and barcode from that default object. If just one
                // ID is empty, the query still runs.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    resultSet = new List<Acvw_AcStockCompany>();
                    Acvw_AcStockCompany noStock = new Acvw_AcStockCompany();
                    resultSet.Add(noStock);
                }
                else
                {
                    // The stock must exist for the location's company with the given UOM; no match
                    // gives an empty list and triggers the rule below.
                    resultSet = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, StockCost " +
                                                                    "FROM AcStockCompany " +
                                                                    "WHERE AcCompanyID = @AcCompanyID " +
                                                                    "AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID",
                                                                    new[] { AcCompanyID_param, AcStockID_param, AcStockUOMID_param });
                }

                //Validation for item
                if (resultSet.Count == 0)
                {
                    // The lambda captures this iteration's detRow, so the message names the stock
                    // and UOM of the row that failed.
                    cls_StockWriteOffValidator1.RuleFor(r => r).Custom((r, context) =>
                    {
                        //Error Message
                        var errorMsgName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMsgValue = String.Format("Stock not exists. Stock ID: {0}; UOM ID {1}",
                                                detRow.AcStockID, detRow.AcStockUOMID);

                        ValidationFailure failure = new ValidationFailure(errorMsgName, errorMsgValue,
                                                        docHeader.AcStockWriteOffMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                //Detail Validation
                results = cls_StockWriteOffValidator1.Validate(request.StockWriteOff);
                // The validator keeps every rule added so far and runs them all on each call. A
                // failed header check has already thrown before the loop, and a missing
                // stock throws at its own row before later rows are looked up.
                if (!results.IsValid)
                    throw results.ToException();

                //Set details data (Default)
                AcStockWriteOffD objDocDetailRow = new AcStockWriteOffD();
                // Each detail row gets a new GUID as its key, so resubmitting the same rows never
                // reuses an ID.
                objDocDetailRow.AcStockWriteOffDID = System.Guid.NewGuid().ToString();
                objDocDetailRow.AcStockWriteOffMID = docHeader.AcStockWriteOffMID;
                objDocDetailRow.ItemNo = detRow.ItemNo;
                // The display sequence is copied from ItemNo, which also sets the order of the
                // details returned at the end.
                objDocDetailRow.ItemDisplaySeq = detRow.ItemNo;
                objDocDetailRow.AcCompanyID = temp;
                objDocDetailRow.AcStockID = detRow.AcStockID;
                objDocDetailRow.AcStockUOMID = detRow.AcStockUOMID;
                // Only the first matching row's cost is used, and the barcode is taken from the
                // same row further down.
                objDocDetailRow.ItemUnitCost = resultSet[0].StockCost;
                List<StockWithItemUnitPrice> unitPrice = null;
                objDocDetailRow.ItemUnitPrice = Decimal.Zero;
                objDocDetailRow.ItemQuantity = detRow.ItemQuantity;
                objDocDetailRow.ItemTotalCost = Decimal.Zero;
                objDocDetailRow.ItemTotalPrice = Decimal.Zero;
                // The selling price comes from a stored procedure keyed by company, stock, UOM and
                // location. If it returns no rows, the price stays at the zero set above.
                unitPrice = Db.SqlList<StockWithItemUnitPrice>("EXEC dbo.pfGetStockSellingPrice @AcCompanyID, @AcStockID, @AcStockUOMID, @AcLocationID",
                                                                        new[] { AcCompanyID_param, AcStockID_param, AcStockUOMID_param, AcLocationID_param }).ToList();
                if (unitPrice.Count > 0)
                {
                    objDocDetailRow.ItemUnitPrice = unitPrice[0].ItemUnitPrice;
                }
                // Totals are unit value times quantity: a price of 2.50 and quantity 4 give 10.00,
                // and a cost of 1.20 gives 4.80.
                objDocDetailRow.ItemTotalPrice = objDocDetailRow.ItemUnitPrice * objDocDetailRow.ItemQuantity;
                objDocDetailRow.ItemTotalCost = objDocDetailRow.ItemUnitCost * objDocDetailRow.ItemQuantity;
                objDocDetailRow.ItemRemark1 = detRow.ItemRemark1;
                objDocDetailRow.ItemRemark2 = "";
                objDocDetailRow.CreateBy = strCreateEditByName;
                objDocDetailRow.CreateDate = System.DateTime.Now;
                objDocDetailRow.EditBy = strCreateEditByName;
                objDocDetailRow.EditDate = System.DateTime.Now;
                objDocDetailRow.Stamp = 0;
                objDocDetailRow.StockBarcode = resultSet[0].StockBarcode;
                objDocDetailRow.ItemRemark3 = "";
                objDocDetails.Add(objDocDetailRow);
            }

            // Document totals are the sums over all detail rows; with no details both sums are
            // zero.
            objDocHeader.DocumentTotalCost = objDocDetails.Sum(item => item.ItemTotalCost);
            objDocHeader.DocumentTotalPrice = objDocDetails.Sum(item => item.ItemTotalPrice);

            // Scope: OrmLite create Stock Write-off document
            Db.SetCommandTimeout(600);
            // The header is saved before its details inside one transaction, so a failure on any
            // row leaves none of the document behind.
            using (var trans = Db.OpenTransaction())
            {
                try
                {
                    Db.Save<AcStockWriteOffM>(objDocHeader);
                    foreach (AcStockWriteOffD objRow in objDocDetails)
                    {
                        Db.Save<AcStockWriteOffD>(objRow);
                    }

                    //Commit data if no error
                    trans.Commit();
                }
                catch (Exception ex)
                {
                    //Rollback if got error
                    trans.Rollback();

                    //Error Message
                    cls_StockWriteOffValidator1.RuleFor(r => r).Custom((r, context) =>
                    {
                        //Error Message
                        var errorMsgName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        // The database error text follows the document number after a blank line,
                        // because {1} inserts the newline twice.
                        var errorMsgValue = String.Format("Document failed to save. Document Number: {0}{1}{1}{2}",
                                                docHeader.AcStockWriteOffMID, System.Environment.NewLine, ex.Message);

                        ValidationFailure failure = new ValidationFailure(errorMsgName, errorMsgValue,
                                                        docHeader.AcStockWriteOffMID, "DocumentSaving");
                        context.AddFailure(failure);
                    });

                    // The rule just added always fails, so this call always throws, and execution
                    // never reaches posting after a failed save.
                    results = cls_StockWriteOffValidator1.Validate(request.StockWriteOff);
                    if (!results.IsValid)
                        throw results.ToException();
                }
            }

            //Posting for Stock Write-off
            string strPostingSteps = "";
            // Posting runs outside the save transaction. If it fails, the document stays saved and
            // the caller still receives an error.
            try
            {
                // strPostingSteps names the step in progress so the error message can say where
                // posting stopped; only one step is set here.
                strPostingSteps = "Posting Document";
                var cmd10 = Db.CreateCommand();
                cmd10.CommandText = "EXEC dbo.pfPostStockWriteOff @DocumentNumber";
                cmd10.CommandType = CommandType.Text;
                cmd10.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcStockWriteOffMID));
                cmd10.ExecNonQuery();
            }
            catch (Exception msg)
            {
                cls_StockWriteOffValidator1.RuleFor(r => r).Custom((r, context) =>
                {
                    //Error Message
                    var errorMsgName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var errorMsgValue = String.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}",
                                            strPostingSteps, 
                                            docHeader.AcStockWriteOffMID, System.Environment.NewLine, msg.Message);

                    ValidationFailure failure = new ValidationFailure(errorMsgName, errorMsgValue,
                                                    docHeader.AcStockWriteOffMID, "DocumentPosting");
                    context.AddFailure(failure);
                });
                // As with the save failure, the added rule always fails, so a posting error always
                // ends the request with an exception.
                results = cls_StockWriteOffValidator1.Validate(request.StockWriteOff);
                if (!results.IsValid)
                    throw results.ToException();
            }

            // Retrive back the record
            StockWriteOffSimple objDoc = new StockWriteOffSimple();
            // The document is read back after posting so the response shows the stored values,
            // including any that the posting procedure changed.
            objDoc.DocumentHeader = Db.Single<AcStockWriteOffMSimple>(x => x.AcStockWriteOffMID == docHeader.AcStockWriteOffMID);
            // Select with no filter loads every detail row of the table; filtering by document and
            // ordering by ItemNo happen in memory.
            objDoc.DocumentDetails = Db.Select<AcStockWriteOffDSimple>().
                                    Where(o => o.AcStockWriteOffMID == docHeader.AcStockWriteOffMID).
                                    OrderBy(p => p.ItemNo).ToList();

            // The response carries the read-back document and a success message in its status.
            CreateStockWriteOffSimpleResponse response = new CreateStockWriteOffSimpleResponse();
            response.StockWriteOff = objDoc;
            response.ResponseStatus = new ResponseStatus();
            response.ResponseStatus.Message = "Stock Write-Off created successfully";
            return response;
        }
    }
}
