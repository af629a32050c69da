/*
 * Creates a stock transfer document from a simplified request and returns it as stored. The
 * request is validated first, then database lookups check the header (transfer ID not already
 * used, From and To locations exist), each detail line (stock and UOM under the company) and each
 * serial number. A failed lookup appends a custom rule to one shared validator, and the next
 * Validate call throws, so the first problem found stops the request. After checks pass, the
 * header, detail and serial rows are saved in one transaction, a stored procedure posts the
 * document, and the document is read back for the response.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.OrmLite.Dapper;
using ServiceStack.Configuration;
using ServiceStack.Data;
using System.Data;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every request to this service needs an authenticated session; the create operation below
    /// also checks a permission.
    /// </summary>
    [Authenticate] 
    public class StockTransfersSimpleService : Service  
    {
        private const int PageCount = 20;

        #region "POST"

        /// <summary>
        /// The caller must hold this permission before the method body runs.
        /// </summary>
        [RequiredPermission("StockTransfer-Transaction.ADD")]
        public object Post(CreateStockTransferSimple request)
        {
            // ConvertTo maps the request's header and detail objects onto the simple entity types,
            // so the lookups and row building below work on these copies.
            AcStockTransferMSimple docHeader = request.StockTransfer.DocumentHeader.ConvertTo<AcStockTransferMSimple>();
            List<AcStockTransferDSimple> docDetails = request.StockTransfer.DocumentDetails.ConvertTo<List<AcStockTransferDSimple>>();

            // These three accumulate the entities to save; nothing is written until every line and
            // serial has passed its checks.
            AcStockTransferM doc = new AcStockTransferM();
            List<AcStockTransferD> docDetailNew = new List<AcStockTransferD>();
            List<AcStockTransferDSerial> docSerialDetailNew = new List<AcStockTransferDSerial>();
                        
            // First pass validates the request's shape before any database query runs, so
            // malformed input never reaches the lookups.
            var validlDocHeader = new StockTransferSimple_Add_Validator();
            var vr1 = new ValidationResult();

            vr1 = validlDocHeader.Validate(request.StockTransfer);
            if (!vr1.IsValid)
            {
                throw vr1.ToException();
            }

            // Custom rules are appended to this validator as lookups fail, and each Validate call
            // reruns every rule added so far.
            var validHeader = new StockTransferSimpleValidator();

            #region Header validation

            // ID not duplicated
            IDbCommand dcmdChkDoc = Db.CreateCommand();
            // Each query returns the constant 1 for a matching row, so ExecuteScalar gives null
            // when no row exists.
            dcmdChkDoc.CommandText = "SELECT 1 As Record FROM AcStockTransferM WHERE AcStockTransferMID = @AcStockTransferMID";
            dcmdChkDoc.CommandType = CommandType.Text;
            IDbDataParameter pAcDocIDChk = Db.CreateParam("AcStockTransferMID", docHeader.AcStockTransferMID);
            dcmdChkDoc.Parameters.Add(pAcDocIDChk);

            // A non-null result means the transfer ID is already taken, which queues a failure
            // with the RecordExists code.
            if (dcmdChkDoc.ExecuteScalar() != null)
            {
                // The rule always adds its failure when run; it only exists because the lookup
                // failed, so adding it is what marks the request invalid.
                validHeader.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Record already exists. Stock Transfers Number: {0}", docHeader.AcStockTransferMID);
                    var failure = new ValidationFailure(property, message, docHeader.AcStockTransferMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }

            // Check whether From Location exists
            IDbCommand dcmdChkLocFrom = Db.CreateCommand();
            dcmdChkLocFrom.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dcmdChkLocFrom.CommandType = CommandType.Text;
            IDbDataParameter pAcLocChkFrom = Db.CreateParam("AcLocationID", docHeader.AcLocationIDFrom);
            dcmdChkLocFrom.Parameters.Add(pAcLocChkFrom);
            
            // Here null is the failure case: the From location is missing.
            if (dcmdChkLocFrom.ExecuteScalar() == null)
            {
                validHeader.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Location From not exists. Location ID From: {0}", docHeader.AcLocationIDFrom);
                    // The failure's attempted value is the transfer ID, not the location ID; the
                    // location appears only in the message.
                    var failure = new ValidationFailure(property, message, docHeader.AcStockTransferMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            // Check whether To Location exists
            IDbCommand dcmdChkLocTo = Db.CreateCommand();
            dcmdChkLocTo.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dcmdChkLocTo.CommandType = CommandType.Text;
            IDbDataParameter pAcLocChkTo = Db.CreateParam("AcLocationID", docHeader.AcLocationIDTo);
            dcmdChkLocTo.Parameters.Add(pAcLocChkTo);

            // Same check for the To location, using its own command and parameter.
            if (dcmdChkLocTo.ExecuteScalar() == null)
            {
                validHeader.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Location To not exists. Location ID To: {0}", docHeader.AcLocationIDTo);
                    var failure = new ValidationFailure(property, message, docHeader.AcStockTransferMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            #endregion

            #region Construct Header
            // The company is taken from the To location and is then used for stock lookups,
            // pricing and every detail and serial row. If that location is missing this lookup
            // yields no company, but the header check below throws before the value is used.
            var refAcLocID = Db.CreateParam("AcLocationID", docHeader.AcLocationIDTo, dbType: DbType.String); 
            string strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", refAcLocID);

            // This parameter is built once and reused for every detail row's stock lookup and
            // price call.
            IDbDataParameter pAcCompanyID = Db.CreateParam("AcCompanyID", strAcCompanyID, dbType: DbType.String);            

            // This fixed user name is written to the create and edit audit fields of all rows.
            string strUser = "WEB API";

            doc.AcStockTransferMID = docHeader.AcStockTransferMID;
            doc.AcLocationIDFrom = docHeader.AcLocationIDFrom;
            doc.AcLocationIDTo = docHeader.AcLocationIDTo;
            // Only the date part is kept, so a value such as 14:30 on a given day is stored as
            // midnight of that day.
            doc.DocumentDate = docHeader.DocumentDate.Date;
            doc.RefDocumentNo = docHeader.RefDocumentNo;                        
            doc.DocumentRemark = docHeader.DocumentRemark;
            doc.ExtraRemark1 = docHeader.ExtraRemark1;
            doc.ExtraRemark2 = docHeader.ExtraRemark2;
            doc.ExtraRemark3 = docHeader.ExtraRemark3;
            doc.ExtraRemark4 = docHeader.ExtraRemark4;
            doc.DocumentNote = "";
            // The header starts as not cancelled, with placeholder vehicle and driver IDs and
            // Stamp zero.
            doc.IsCancel = "N";
            doc.AcVehicleID = "NA";
            doc.AcDriverID = "NA";

            doc.CreateBy = strUser;
            doc.CreateDate = DateTime.Now;
            doc.EditBy = strUser;
            doc.EditDate = DateTime.Now;
            doc.Stamp = 0;
            #endregion

            // Header failures queued above surface here, before any detail line is examined.
            vr1 = validHeader.Validate(request.StockTransfer);
            if (!vr1.IsValid)
            {
                throw vr1.ToException();
            }

            #region Detail validation
            // Each detail line is checked and turned into a row in turn; the first failing line
            // throws, so later lines are never looked at.
            foreach (AcStockTransferDSimple detRow in docDetails)
            {
                #region Validation of Stock ID and Stock UOM ID
                List<Acvw_AcStockCompany> stockData = null;

                // Parameters are created fresh for each line because each carries that line's
                // stock and UOM values.
                IDbDataParameter pAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String); 
                IDbDataParameter pAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String); 

                // A placeholder with default values takes the place of a stock lookup, so the
                // existence check passes and the cost and barcode below come from that
                // placeholder.
                if ((detRow.AcStockID == "" && detRow.AcStockUOMID == ""))
                { // For those case only MatchDocumentNo and MatchItemNo are filled. (ie. imported from PO/GR when using 3 ways match)
                    var wrongSingle = new Acvw_AcStockCompany();
                    stockData = new List<Acvw_AcStockCompany>();
                    stockData.Add(wrongSingle);
                }
                else
                {
                    // Stock must exist for the To location's company with this exact stock ID and
                    // UOM pair; a match under another company counts as missing.
                    stockData = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, StockCost FROM AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID"
                                                                , pAcCompanyID, pAcStockID, pAcStockUOMID);
                }


                // No matching stock row queues a RecordNotExists failure naming both IDs.
                if (stockData.Count == 0)
                {
                    validHeader.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ValidationFailure(property, message, docHeader.AcStockTransferMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                // After all records validation
                vr1 = validHeader.Validate(request.StockTransfer);
                // Validate re-runs every rule added so far. Header failures from the ID and
                // location checks are raised before this loop. Any rule that has been added is a
                // failure, so the first one stops the request.
                if (!vr1.IsValid)
                {
                    throw vr1.ToException();
                }
                #endregion
                                
                #region Construct docDetailNew and Validate Serial Number Detail row
                // Every detail line becomes one new row with a fresh GUID key tied to the header's
                // transfer ID.
                AcStockTransferD newRow = new AcStockTransferD(); //Reset DocD Row

                newRow.AcStockTransferDID = Guid.NewGuid().ToString();
                newRow.AcStockTransferMID = docHeader.AcStockTransferMID;

                newRow.ItemNo = detRow.ItemNo;
                // The display sequence is simply the line's item number.
                newRow.ItemDisplaySeq = detRow.ItemNo;

                newRow.AcCompanyID = strAcCompanyID;
                newRow.AcStockID = detRow.AcStockID;
                newRow.AcStockUOMID = detRow.AcStockUOMID;
                // Reaching this line means stockData has at least one entry, since an empty lookup
                // already threw above.
                newRow.ItemUnitCost = stockData[0].StockCost;
                
                List<StockWithItemUnitPrice> pricePerPiece = null;

                newRow.ItemUnitPrice = 0M;
                newRow.ItemQuantity = detRow.ItemQuantity;
                newRow.ItemTotalCost = 0M;
                newRow.ItemTotalPrice = 0M;

                // The selling price comes from a stored procedure keyed by company, stock, UOM and
                // the To location; only its first returned row is used.
                pricePerPiece = Db.SqlList<StockWithItemUnitPrice>("EXEC dbo.pfGetStockSellingPrice @AcCompanyID, @AcStockID, @AcStockUOMID, @AcLocationID", pAcCompanyID, pAcStockID, pAcStockUOMID, refAcLocID).ToList();

                // With no row returned, the unit price stays at zero.
                if (pricePerPiece.Count > 0)
                { // Sometimes pricePerPiece can be zero.
                    newRow.ItemUnitPrice = pricePerPiece[0].ItemUnitPrice;
                }
                
                // Totals are unit value times quantity: unit price 12.50 and quantity 4 give
                // 50.00; unit cost 8 and quantity 4 give 32.
                newRow.ItemTotalPrice = newRow.ItemUnitPrice * newRow.ItemQuantity;
                newRow.ItemTotalCost = newRow.ItemUnitCost * newRow.ItemQuantity;
                newRow.ItemRemark1 = detRow.ItemRemark1;
                newRow.ItemRemark2 = "";

                // These defaults are overwritten just below whenever the request supplies a value.
                newRow.MatchIsActive = "N";
                newRow.MatchType = "";
                newRow.MatchDocumentNo = "";
                newRow.MatchItemNo = 0;
                
                newRow.CreateBy = strUser;
                newRow.CreateDate = DateTime.Now;
                newRow.EditBy = strUser;
                newRow.EditDate = DateTime.Now;
                newRow.Stamp = 0;

                newRow.StockBarcode = stockData[0].StockBarcode;
                newRow.ItemRemark3 = "";
                
                // Null or empty match values from the request fall back to "N" for the active flag
                // and to empty strings for the type and document number.
                if (!String.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    newRow.MatchIsActive = detRow.MatchIsActive;
                }
                else
                {
                    newRow.MatchIsActive = "N";
                }

                if (!String.IsNullOrEmpty(detRow.MatchType))
                {
                    newRow.MatchType = detRow.MatchType;
                }
                else
                {
                    newRow.MatchType = "";
                }

                if (!String.IsNullOrEmpty(detRow.MatchDocumentNo))
                {
                    newRow.MatchDocumentNo = detRow.MatchDocumentNo;
                }
                else
                {
                    newRow.MatchDocumentNo = "";
                }

                // The match item number is copied as given, with no default applied.
                newRow.MatchItemNo = detRow.MatchItemNo;

                docDetailNew.Add(newRow);
                #endregion

                #region Construct docSerialDetailNew
                // A line with no serial list gets no serial rows and skips the serial checks.
                if (detRow.AcStockTransferDSerial != null)
                {
                    foreach (AcStockTransferDSerialSimple serialDetail in detRow.AcStockTransferDSerial)
                    {
                        string strAcStockID = detRow.AcStockID;
                        string strAcStockUOMID = detRow.AcStockUOMID;
                        // Serials are checked at the From location, where the stock leaves.
                        string strAcLocationID = docHeader.AcLocationIDFrom;

                        IDbDataParameter pAcSerialCompanyID = Db.CreateParam("AcCompanyID", strAcCompanyID, dbType: DbType.String);
                        IDbDataParameter pAcSerialStockID = Db.CreateParam("AcStockID", strAcStockID, dbType: DbType.String);
                        IDbDataParameter pAcSerialStockUomID = Db.CreateParam("AcStockUOMID", strAcStockUOMID, dbType: DbType.String);
                        IDbDataParameter pAcSerialLocationID = Db.CreateParam("AcLocationID", strAcLocationID, dbType: DbType.String);
                        IDbDataParameter pAcSerialSerialNo = Db.CreateParam("StockSerialNumber", serialDetail.StockSerialNumber, dbType: DbType.String);
                        // The match document number comes from the row built above, so it is
                        // already defaulted to empty when the request left it blank.
                        IDbDataParameter pAcSerialMatchDocumentNo = Db.CreateParam("MatchDocumentNo", newRow.MatchDocumentNo, dbType: DbType.String);

                        // The check depends on the line's match settings: only an active match of
                        // type "Stock Transit" checks against a transit document, and every other
                        // line checks the From location's serial balance.
                        if (newRow.MatchIsActive == "Y" && newRow.MatchType == "Stock Transit")
                        {

                            // The left join with the IS NULL filter keeps only serials in the
                            // named transit document whose item number has no match row yet, so a
                            // serial already matched, or absent from that document, returns
                            // nothing.
                            var checkExistItem = Db.SqlList<AcStockTransitDSerial>("SELECT s.* FROM AcStockTransitDSerial s LEFT JOIN AcStockTransitMatchD d ON s.AcStockTransitMID = d.DocumentNo " +
                                                                                    "AND s.ItemNo = d.MatchItemNo AND d.DocumentType = 'Stock Transit' WHERE s.AcCompanyID = @AcCompanyID AND s.AcStockID = @AcStockID AND s.AcStockUOMID = @AcStockUOMID " +
                                                                                    "AND s.StockSerialNumber = @StockSerialNumber AND s.AcStockTransitMID = @MatchDocumentNo AND d.DocumentNo IS NULL"
                                                                                    , pAcSerialCompanyID, pAcSerialStockID, pAcSerialStockUomID, pAcSerialSerialNo, pAcSerialMatchDocumentNo);

                            if (checkExistItem.Count == 0)
                            {
                                validHeader.RuleFor(r => r).Custom((r, context) =>
                                {
                                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                    var message = string.Format("Serial number has either already been matched or does not exist in the Match Document for Stock Transit." +
                                                                                "Serial Number: {0}; Match Document: {1}", serialDetail.StockSerialNumber, newRow.MatchDocumentNo);
                                    var failure = new ValidationFailure(property, message, docHeader.AcStockTransferMID, "RecordNotExists");
                                    context.AddFailure(failure);
                                });
                            }
                        }
                        else
                        { // Normal or Stock Transfer Match Type
                            // The serial must still have a positive balance at the From location
                            // for this company, stock and UOM.
                            var checkExistLoc = Db.SqlList<AcStockTransferDSerial>("SELECT StockSerialNumber FROM AcStockSerialBalanceLocation a WHERE a.AcCompanyID = @AcCompanyID AND a.AcStockID = @AcStockID " +
                                                                                    "AND a.AcStockUOMID = @AcStockUOMID AND a.AcLocationID = @AcLocationID AND a.BalanceQuantity > 0 AND a.StockSerialNumber = @StockSerialNumber"
                                                                                    , pAcSerialCompanyID, pAcSerialStockID, pAcSerialStockUomID, pAcSerialLocationID, pAcSerialSerialNo);

                            if (checkExistLoc.Count == 0)
                            {
                                validHeader.RuleFor(r => r).Custom((r, context) =>
                                {
                                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                    var message = string.Format("Serial number not exists at the specified location. Serial Number: {0}; Location ID: {1}", serialDetail.StockSerialNumber, strAcLocationID);
                                    var failure = new ValidationFailure(property, message, docHeader.AcStockTransferMID, "RecordNotExists");
                                    context.AddFailure(failure);
                                });
                            }
                        }

                        // After all records validation
                        vr1 = validHeader.Validate(request.StockTransfer);
                        // Validation runs after each serial, so the first bad serial throws before
                        // its row is built.
                        if (!vr1.IsValid)
                        {
                            throw vr1.ToException();
                        }

                        //Insert Serial relation row
                        AcStockTransferDSerial newSerialRow = new AcStockTransferDSerial()
                        {
                            AcStockTransferDSerialID = Guid.NewGuid().ToString(),

                            AcStockTransferMID = docHeader.AcStockTransferMID,
                            ItemNo = detRow.ItemNo,
                            ItemDisplaySeq = detRow.ItemNo,

                            AcCompanyID = strAcCompanyID,
                            AcStockID = detRow.AcStockID,
                            AcStockUOMID = detRow.AcStockUOMID,
                            StockSerialNumber = serialDetail.StockSerialNumber,

                            ItemQuantity = 1,
                            ItemRemark1 = detRow.ItemRemark1,
                            ItemRemark2 = "",

                            CreateBy = strUser,
                            CreateDate = DateTime.Now,
                            EditBy = strUser,
                            EditDate = DateTime.Now,
                            Stamp = 0,

                            MatchIsActive = "N",
                            MatchItemNo = 0
              
                        };

                        // Every serial becomes its own row with quantity 1, linked to the detail
                        // by transfer ID and item number; its match flag is "N" and its match item
                        // is 0 whatever the detail line holds.
                        docSerialDetailNew.Add(newSerialRow);

                    }
                }
                #endregion

            }

            // Document totals are the sums of the line totals; with no detail lines both sums are
            // zero.
            doc.DocumentTotalCost = docDetailNew.Sum(item => item.ItemTotalCost);
            doc.DocumentTotalPrice = docDetailNew.Sum(item => item.ItemTotalPrice);
            #endregion

            #region Save to Database
            // Alter timeout
            Db.SetCommandTimeout(600);

            // The header, then all detail rows, then all serial rows are written inside one
            // transaction, so a failure part way through keeps none of them.
            var trans = Db.OpenTransaction();
            try
            {
                // OrmLite Save inserts when the key is not found and updates otherwise; the
                // transfer ID was checked as unused above.
                Db.Save<AcStockTransferM>(doc);
                foreach (AcStockTransferD d in docDetailNew)
                {
                    Db.Save<AcStockTransferD>(d);
                }
                foreach (AcStockTransferDSerial ds in docSerialDetailNew)
                {
                    Db.Save<AcStockTransferDSerial>(ds);
                }

                // Commit transaction
                trans.Commit();
            }
            catch (Exception ex)
            {
                // After rollback the error is reported through the same validator. The message
                // holds the document number, two line breaks and the exception text, and the next
                // Validate call always throws, since the rule just added always fails.
                trans.Rollback();

                validHeader.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var message = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcStockTransferMID, Environment.NewLine, ex.Message);
                    var recordSaved = new ValidationFailure(property, message, docHeader.AcStockTransferMID, "DocumentSaving");
                    context.AddFailure(recordSaved);
                });
                // After all records validation
                vr1 = validHeader.Validate(request.StockTransfer);
                if (!vr1.IsValid)
                {
                    throw vr1.ToException();
                }
            }
            #endregion

            #region Post Transaction
            // Names the posting step in progress so a failure message can say where posting
            // stopped.
            string strPostingSteps = "";

            try
            {
                strPostingSteps = "Posting Document";

                // Posting runs after the commit and outside the transaction, so if it fails the
                // saved document rows stay in the database while the caller gets an error.
                IDbCommand dcmdSP1 = Db.CreateCommand();

                // The stored procedure is given only the document number and works from the rows
                // just saved.
                dcmdSP1.CommandText = "EXEC dbo.pfPostStockTransfer @DocumentNumber";
                dcmdSP1.CommandType = CommandType.Text;

                IDbDataParameter pDocumentNumber = Db.CreateParam("DocumentNumber", docHeader.AcStockTransferMID);
                dcmdSP1.Parameters.Add(pDocumentNumber);

                dcmdSP1.ExecNonQuery();

            }
            catch (Exception ex)
            {

                // A posting failure is reported like a save failure, with the step name in
                // brackets, and always ends in a thrown exception.
                validHeader.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var message = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcStockTransferMID, Environment.NewLine, ex.Message);
                    var recordNonPost = new ValidationFailure(property, message, docHeader.AcStockTransferMID, "DocumentPosting");
                    context.AddFailure(recordNonPost);
                });

                vr1 = validHeader.Validate(request.StockTransfer);
                if (!vr1.IsValid)
                {
                    throw vr1.ToException();
                }                                
            }

            #endregion

            #region Return Result
            var DocumentHeader = new StockTransferSimple();
            // The response is built by reading the document back rather than from the objects
            // written, so it shows what the database holds after posting.
            DocumentHeader.DocumentHeader = Db.Single<AcStockTransferMSimple>(x => x.AcStockTransferMID == docHeader.AcStockTransferMID);

            // All detail rows are read, then filtered in memory to this document and sorted by
            // item number.
            var DocumentDetailsResults = Db.Select<AcStockTransferDSimple>();
            var DocumentDetailsResultsByDocNo = DocumentDetailsResults.Where(o => o.AcStockTransferMID == docHeader.AcStockTransferMID);
            DocumentHeader.DocumentDetails = DocumentDetailsResultsByDocNo.OrderBy(p => p.ItemNo).ToList();

            foreach (AcStockTransferDSimple detail in DocumentHeader.DocumentDetails)
            {
                // For each detail, all serial rows are read and filtered in memory by document and
                // item number, so each detail gets only its own serials.
                var serialDetailsData = Db.Select<AcStockTransferDSerialSimple>();
                var serialDetailsDataByDocNo = serialDetailsData.Where(o => o.AcStockTransferMID == detail.AcStockTransferMID);
                var serialDetailsDataByDocNoItemNo = serialDetailsDataByDocNo.Where(p => p.ItemNo == detail.ItemNo);
                detail.AcStockTransferDSerial = serialDetailsDataByDocNoItemNo.OrderBy(p => p.ItemNo).ToList();

            }

            // The success message is fixed; the document content is in StockTransfer.
            return new CreateStockTransferSimpleResponse()
            {
                StockTransfer = DocumentHeader,
                ResponseStatus = new ResponseStatus { Message = "Stock Transfer created successfully" }
            };
            #endregion

        }
        #endregion
    }
}
