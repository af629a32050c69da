/*
 * Creates a stock transfer document from a web request, checks it against the database, saves it
 * and then posts it. The single Post handler first validates the request shape. It then runs
 * existence queries for the document number, both locations, each stock line and each serial, and
 * turns every miss into a custom rule on one shared validator that is re-run to raise failures.
 * Header, detail and serial rows are built in memory and written only after all checks pass,
 * inside one transaction, before a stored procedure posts the document. The saved document is then
 * read back and returned.
 */
using ServiceStack;
using System;
using SelreVik.ServiceModel.Types;
using System.Data;
using SelreVik.ServiceModel;
using System.Linq;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.OrmLite;
using System.Collections.Generic;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Callers must be authenticated, and the one operation also requires the ADD permission for
    /// stock transfer transactions.
    /// </summary>
    [Authenticate]
    public class StockTransfersSimpleService : Service
    {
        private const int PageCount = 20;

        //STOCK TRANSFER - ADD
        [RequiredPermission("StockTransfer-Transaction.ADD")]
        public object Post(CreateStockTransferSimple request)
        {
            // Runs the whole create flow in a fixed order: shape validation, database checks, row
            // building, transactional save, posting and reload. Any failure is thrown as a
            // validation exception, so nothing after it runs. The header and detail DTOs are
            // converted into the simple entity types here so their fields can be read directly.
            AcStockTransferMSimple docHeader = request.StockTransfer.DocumentHeader.ConvertTo<AcStockTransferMSimple>();
            var docRows = request.StockTransfer.DocumentDetails.ConvertTo<List<AcStockTransferDSimple>>();
            var objStockTransfer = new AcStockTransferM();
            var objStockTransferDetails = new List<AcStockTransferD>();
            var objStockTransferDetailsSerial = new List<AcStockTransferDSerial>();
            // This first pass checks only the request contents with a fixed validator and throws
            // before any database query is made.
            var actualValidator = new StockTransferSimple_Add_Validator();
            ValidationResult vresult = new ValidationResult();
            vresult = actualValidator.Validate(request.StockTransfer);
            if (!vresult.IsValid)
            {
                throw vresult.ToException();
            }

            // Starts with no rules. Each failed lookup below adds a Custom rule that
            // unconditionally adds one failure, so the next Validate call on this validator
            // reports it. The rules are closures over the request values, so their messages are
            // built when Validate runs.
            var validator = new StockTransferSimpleValidator();
            //Check document number exists
            IDbCommand dbCmd = this.Db.CreateCommand();
            dbCmd.CommandText = @"SELECT 1 As Record FROM AcStockTransferM WHERE AcStockTransferMID = @AcStockTransferMID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter AcStockTransferMID = Db.CreateParam("AcStockTransferMID", docHeader.AcStockTransferMID, typeof(string));
            dbCmd.Parameters.Add(AcStockTransferMID);
            // ExecuteScalar gives null when the query returns no row, so a non-null result means a
            // header with this number is already stored and the request is refused as a duplicate.
            if (dbCmd.ExecuteScalar() != null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var description = String.Format("Record already exists. Stock Transfers Number: {0}", docHeader.AcStockTransferMID);
                    var validatorFailure = new ValidationFailure(key, description, docHeader.AcStockTransferMID, "RecordExists");
                    context.AddFailure(validatorFailure);
                });
            }

            //Check Location from exits
            IDbCommand dbCmd1 = this.Db.CreateCommand();
            dbCmd1.CommandText = @"SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmd1.CommandType = CommandType.Text;
            IDbDataParameter AcLocationIDFrom = Db.CreateParam("AcLocationID", docHeader.AcLocationIDFrom, typeof(string));
            dbCmd1.Parameters.Add(AcLocationIDFrom);
            // Here a null result is the failure case: no row means the From location ID is
            // unknown.
            if (dbCmd1.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var description = String.Format("Location From not exists. Location ID From: {0}", docHeader.AcLocationIDFrom);
                    var validatorFailure = new ValidationFailure(key, description, docHeader.AcStockTransferMID, "RecordNotExists");
                    context.AddFailure(validatorFailure);
                });
            }

            //Check Location To exits
            IDbCommand dbCmd2 = this.Db.CreateCommand();
            dbCmd2.CommandText = @"SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmd2.CommandType = CommandType.Text;
            // Uses the same parameter name as the From check, but each command has its own
            // parameter collection, so the two values do not mix.
            IDbDataParameter AcLocationIDTo = Db.CreateParam("AcLocationID", docHeader.AcLocationIDTo, typeof(string));
            dbCmd2.Parameters.Add(AcLocationIDTo);
            if (dbCmd2.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var description = String.Format("Location To not exists. Location ID To: {0}", docHeader.AcLocationIDTo);
                    var validatorFailure = new ValidationFailure(key, description, docHeader.AcStockTransferMID, "RecordNotExists");
                    context.AddFailure(validatorFailure);
                });
            }

            //Get Company ID by Location ID
            IDbDataParameter param1 = Db.CreateParam("AcLocationID", docHeader.AcLocationIDTo, dbType: DbType.String);
            // The company is resolved from the To location, and that company ID is used for every
            // stock, price and serial lookup below. If the To location is missing, this returns
            // null, but the failure already queued for it is only raised at the validate
            // before the loop.
            string strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { param1 });
            // Created once and passed to the stock and selling-price lookups for every detail row.
            IDbDataParameter AcCompanyID = Db.CreateParam("AcCompanyID", strAcCompanyID, dbType: DbType.String);

            // This fixed user name is stamped into the create and edit fields of the header,
            // detail and serial rows alike.
            var createBy = "WEB API";

            //Add into AcStockTransferM
            objStockTransfer.AcStockTransferMID = docHeader.AcStockTransferMID;
            objStockTransfer.AcLocationIDFrom = docHeader.AcLocationIDFrom;
            objStockTransfer.AcLocationIDTo = docHeader.AcLocationIDTo;
            // Only the date part is kept, so a request date with a time of 14:30 is stored as
            // midnight of the same day.
            objStockTransfer.DocumentDate = docHeader.DocumentDate.Date;
            objStockTransfer.RefDocumentNo = docHeader.RefDocumentNo;
            objStockTransfer.DocumentRemark = docHeader.DocumentRemark;
            objStockTransfer.ExtraRemark1 = docHeader.ExtraRemark1;
            objStockTransfer.ExtraRemark2 = docHeader.ExtraRemark2;
            objStockTransfer.ExtraRemark3 = docHeader.ExtraRemark3;
            objStockTransfer.ExtraRemark4 = docHeader.ExtraRemark4;
            // Header fields not supplied by the request get fixed values: an empty note, not
            // cancelled, NA for vehicle and driver, and a zero stamp. Totals are filled in only
            // after all detail rows are built.
            objStockTransfer.DocumentNote = "";
            objStockTransfer.IsCancel = "N";
            objStockTransfer.AcVehicleID = "NA";
            objStockTransfer.AcDriverID = "NA";
            objStockTransfer.CreateBy = createBy;
            objStockTransfer.CreateDate = System.DateTime.Now;
            objStockTransfer.EditBy = createBy;
            objStockTransfer.EditDate = System.DateTime.Now;
            objStockTransfer.Stamp = 0;

            // Raises the header failures queued above. Passing here means the number is free and
            // both locations exist.
            vresult = validator.Validate(request.StockTransfer);
            if (!vresult.IsValid)
            {
                throw vresult.ToException();
            }

            //Add into AcStockTransferD and AcStockTransferDSerial
            foreach (var detRow in docRows)
            {
                List<Acvw_AcStockCompany> stockTransferInfo = null;
                //Get specific stock info
                IDbDataParameter AcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                IDbDataParameter AcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);
                // A line with both stock ID and UOM ID empty skips the company lookup and gets one
                // blank stock record. It therefore passes the existence check and takes its cost
                // and barcode from that blank record's default values.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    stockTransferInfo = new List<Acvw_AcStockCompany>();
                    var stockInfo = new Acvw_AcStockCompany();
                    stockTransferInfo.Add(stockInfo);
                }
                else
                {
                    // Looks the stock up in the company resolved from the To location. If more
                    // than one row matches, only the first is used below.
                    stockTransferInfo = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, StockCost FROM AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { AcCompanyID, AcStockID, AcStockUOMID });
                }
                
                // An empty result queues a failure that the next Validate throws at once. So the
                // first-row reads further down only run when at least one row was found.
                if (stockTransferInfo.Count == 0)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var description = String.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var validatorFailure = new ValidationFailure(key, description, docHeader.AcStockTransferMID, "RecordNotExists");
                        context.AddFailure(validatorFailure);
                    });
                }

                // Failures accumulate on one shared validator, so each re-validation rechecks
                // every rule added so far. Any earlier failure (duplicate document number, missing
                // location) has already been raised before the loop.
                vresult = validator.Validate(request.StockTransfer);
                if (!vresult.IsValid)
                {
                    throw vresult.ToException();
                }

                var newRow = new AcStockTransferD();
                // Each detail row gets a new GUID as its key, while ItemNo from the request is
                // copied into both the item number and the display sequence.
                newRow.AcStockTransferDID = Guid.NewGuid().ToString();
                newRow.AcStockTransferMID = docHeader.AcStockTransferMID;
                newRow.ItemNo = detRow.ItemNo;
                newRow.ItemDisplaySeq = detRow.ItemNo;
                newRow.AcCompanyID = strAcCompanyID;
                newRow.AcStockID = detRow.AcStockID;
                newRow.AcStockUOMID = detRow.AcStockUOMID;
                // Unit cost comes from the stock record, not from the request.
                newRow.ItemUnitCost = stockTransferInfo[0].StockCost;
                List<StockWithItemUnitPrice> stockWithItemUnitPrices = null;
                // The price stays 0 when the selling-price procedure returns no row.
                newRow.ItemUnitPrice = 0;
                newRow.ItemQuantity = detRow.ItemQuantity;
                newRow.ItemTotalCost = 0;
                newRow.ItemTotalPrice = 0;
                // The price is looked up by the procedure for the To location, using the same
                // parameter that found the company, and only its first row is read.
                stockWithItemUnitPrices = Db.SqlList<StockWithItemUnitPrice>("EXEC dbo.pfGetStockSellingPrice @AcCompanyID, @AcStockID, @AcStockUOMID, @AcLocationID", new[] { AcCompanyID, AcStockID, AcStockUOMID, param1 }).ToList();
                if (stockWithItemUnitPrices.Count > 0)
                {
                    newRow.ItemUnitPrice = stockWithItemUnitPrices[0].ItemUnitPrice;
                }
                // Totals are unit value times quantity. For example, unit price 12.50, unit cost 8
                // and quantity 4 give a total price of 50 and a total cost of 32.
                newRow.ItemTotalPrice = newRow.ItemUnitPrice * newRow.ItemQuantity;
                newRow.ItemTotalCost = newRow.ItemUnitCost * newRow.ItemQuantity;
                newRow.ItemRemark1 = detRow.ItemRemark1;
                newRow.ItemRemark2 = "";
                newRow.MatchIsActive = "N";
                newRow.MatchType = "";
                newRow.MatchDocumentNo = "";
                newRow.MatchItemNo = 0;
                newRow.CreateBy = createBy;
                newRow.CreateDate = System.DateTime.Now;
                newRow.EditBy = createBy;
                newRow.EditDate = System.DateTime.Now;
                newRow.Stamp = 0;
                newRow.StockBarcode = stockTransferInfo[0].StockBarcode;
                newRow.ItemRemark3 = "";

                // Match fields come from the request when non-empty. Otherwise MatchIsActive falls
                // back to N and the match type and document number to empty strings; MatchItemNo
                // is copied as given.
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    newRow.MatchIsActive = detRow.MatchIsActive;
                }
                else
                {
                    newRow.MatchIsActive = "N";
                }

                if (!string.IsNullOrEmpty(detRow.MatchType))
                {
                    newRow.MatchType = detRow.MatchType;
                }
                else
                {
                    newRow.MatchType = "";
                }

                if (!string.IsNullOrEmpty(detRow.MatchDocumentNo))
                {
                    newRow.MatchDocumentNo = detRow.MatchDocumentNo;
                }
                else
                {
                    newRow.MatchDocumentNo = "";
                }

                newRow.MatchItemNo = detRow.MatchItemNo;
                // The detail is queued before its serials are checked. A later serial failure
                // throws, so queued rows are then never saved.
                objStockTransferDetails.Add(newRow);

                // A null serial list means the line carries no serial numbers, and an empty list
                // adds nothing either.
                if (detRow.AcStockTransferDSerial != null)
                {
                    foreach (var serialDetail in detRow.AcStockTransferDSerial)
                    {
                        //check serial data
                        string strAcStockID = detRow.AcStockID;
                        string strAcStockUOMID = detRow.AcStockUOMID;
                        // Serials are checked at the From location, whereas the company and price
                        // come from the To location.
                        string strAcLocationID = docHeader.AcLocationIDFrom;

                        IDbDataParameter param2 = Db.CreateParam("AcCompanyID", strAcCompanyID, dbType: DbType.String);
                        IDbDataParameter param3 = Db.CreateParam("AcStockID", strAcStockID, dbType: DbType.String);
                        IDbDataParameter param4 = Db.CreateParam("AcStockUOMID", strAcStockUOMID, dbType: DbType.String);
                        IDbDataParameter param5 = Db.CreateParam("AcLocationID", strAcLocationID, dbType: DbType.String);
                        IDbDataParameter param6 = Db.CreateParam("StockSerialNumber", serialDetail.StockSerialNumber, dbType: DbType.String);
                        IDbDataParameter param7 = Db.CreateParam("MatchDocumentNo", newRow.MatchDocumentNo, dbType: DbType.String);

                        // The stock transit check runs only when the line is flagged Y with the
                        // type exactly Stock Transit. Any other combination uses the location
                        // balance check.
                        if (newRow.MatchIsActive == "Y" && newRow.MatchType == "Stock Transit")
                        {
                            // The left join with d.DocumentNo IS NULL keeps only serial rows from
                            // the named transit document that have no match record yet. A serial
                            // that is already matched, or that is not on that transit document,
                            // gives zero rows.
                            var sql = Db.SqlList<AcStockTransitDSerial>(@"SELECT s.* FROM AcStockTransitDSerial s LEFT JOIN AcStockTransitMatchD d ON s.AcStockTransitMID = d.DocumentNo AND s.ItemNo = d.MatchItemNo AND d.DocumentType = 'Stock Transit' WHERE s.AcCompanyID = @AcCompanyID AND s.AcStockID = @AcStockID AND s.AcStockUOMID = @AcStockUOMID AND s.StockSerialNumber = @StockSerialNumber AND s.AcStockTransitMID = @MatchDocumentNo AND d.DocumentNo IS NULL", new[] { param2, param3, param4, param6, param7 });
                            if (sql.Count == 0)
                            {
                                validator.RuleFor(r => r).Custom((r, context) =>
                                {
                                    var key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                    var description = String.Format("Serial number has either already been matched or does not exist in the Match Document for Stock Transit.Serial Number: {0}; Match Document: {1}", serialDetail.StockSerialNumber, newRow.MatchDocumentNo);
                                    var validatorFailure = new ValidationFailure(key, description, docHeader.AcStockTransferMID, "RecordNotExists");
                                    context.AddFailure(validatorFailure);
                                });
                            }
                        }
                        else
                        {
                            // Accepts the serial only if the From location holds a positive
                            // balance for it under the same company, stock and UOM.
                            var sql = Db.SqlList<AcStockTransferDSerial>("SELECT StockSerialNumber FROM AcStockSerialBalanceLocation a WHERE a.AcCompanyID = @AcCompanyID AND a.AcStockID = @AcStockID AND a.AcStockUOMID = @AcStockUOMID AND a.AcLocationID = @AcLocationID AND a.BalanceQuantity > 0 AND a.StockSerialNumber = @StockSerialNumber", new[] { param2, param3, param4, param5, param6 });
                            //if record not found, then serial was not added
                            if (sql.Count == 0)
                            {
                                validator.RuleFor(r => r).Custom((r, context) =>
                                {
                                    var key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                    var description = String.Format("Serial number not exists at the specified location. Serial Number: {0}; Location ID: {1}", serialDetail.StockSerialNumber, strAcLocationID);
                                    var validatorFailure = new ValidationFailure(key, description, docHeader.AcStockTransferMID, "RecordNotExists");
                                    context.AddFailure(validatorFailure);
                                });
                            }
                        }
                        
                        // Stops at the first bad serial, before its row is built.
                        vresult = validator.Validate(request.StockTransfer);
                        if (!vresult.IsValid)
                        {
                            throw vresult.ToException();
                        }
                        // Each serial becomes its own row with quantity 1 and matching turned off.
                        // It is tied to its detail by document number and ItemNo.
                        var newSerialRow = new AcStockTransferDSerial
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
                            CreateBy = createBy,
                            CreateDate = System.DateTime.Now,
                            EditBy = createBy,
                            EditDate = System.DateTime.Now,
                            Stamp = 0,
                            MatchIsActive = "N",
                            MatchItemNo = 0
                        };
                        objStockTransferDetailsSerial.Add(newSerialRow);

                    }
                }
            }

            // Header totals are sums over the detail rows, so details costing 32 and 10 give a
            // document total cost of 42. Serial rows do not add to them.
            objStockTransfer.DocumentTotalCost = objStockTransferDetails.Sum(item => item.ItemTotalCost);
            objStockTransfer.DocumentTotalPrice = objStockTransferDetails.Sum(item => item.ItemTotalPrice);

            // The timeout applies to the save and posting commands that follow.
            Db.SetCommandTimeout(600); //10 minutes to run

            // Header, details and serials are written in that order in one transaction, so either
            // the whole document is stored or, on any error, none of it is.
            IDbTransaction trans = Db.OpenTransaction();
            try
            {
                Db.Save(objStockTransfer);
                foreach (var objStockTransferDetail in objStockTransferDetails)
                {
                    Db.Save(objStockTransferDetail);
                }

                foreach (var objStockTransferDetailSerial in objStockTransferDetailsSerial)
                {
                    Db.Save(objStockTransferDetailSerial);
                }

                trans.Commit();
            }
            catch (Exception ex)
            {
                trans.Rollback();
                // The custom rule always adds a failure, so the Validate below throws here every
                // time, carrying the database error message after two line breaks.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var key = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var description = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcStockTransferMID, Environment.NewLine, ex.Message);
                    var validatorFailure = new ValidationFailure(key, description, docHeader.AcStockTransferMID, "DocumentSaving");
                    context.AddFailure(validatorFailure);
                });

                vresult = validator.Validate(request.StockTransfer);
                if (!vresult.IsValid)
                {
                    throw vresult.ToException();
                }
            }

            // Records which posting step was reached so the error message can name it.
            string strPostingSteps = "";
            try
            {
                strPostingSteps = "Posting Document";
                IDbCommand dbCmd15 = this.Db.CreateCommand();
                // Runs after the commit, so if posting fails the saved document stays in the
                // tables and the caller receives only the posting failure.
                dbCmd15.CommandText = @"EXEC dbo.pfPostStockTransfer @DocumentNumber";
                dbCmd15.CommandType = CommandType.Text;
                dbCmd15.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcStockTransferMID));
                dbCmd15.ExecNonQuery();
            }
            catch (Exception ex)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var key = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var description = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcStockTransferMID, Environment.NewLine, ex.Message);
                    var validatorFailure = new ValidationFailure(key, description, docHeader.AcStockTransferMID, "DocumentPosting");
                    context.AddFailure(validatorFailure);
                });

                vresult = validator.Validate(request.StockTransfer);
                if (!vresult.IsValid)
                {
                    throw vresult.ToException();
                }
            }

            // The response is read back from the tables rather than built from the request, so it
            // shows what was stored and whatever the posting procedure left there.
            var model = new StockTransferSimple();
            model.DocumentHeader = Db.Single<AcStockTransferMSimple>(x => x.AcStockTransferMID == docHeader.AcStockTransferMID);
            model.DocumentDetails = Db.Select<AcStockTransferDSimple>(o => o.AcStockTransferMID == docHeader.AcStockTransferMID).OrderBy(p => p.ItemNo).ToList();
            var detailsSerial = Db.Select<AcStockTransferDSerialSimple>(serial => serial.AcStockTransferMID == docHeader.AcStockTransferMID).OrderBy(p => p.ItemNo).ToList();
            foreach (var detail in model.DocumentDetails)
            {
                // Serials are attached to their detail by ItemNo, matching how the serial rows
                // were keyed when they were built.
                detail.AcStockTransferDSerial = detailsSerial.Where(x => x.AcStockTransferMID == detail.AcStockTransferMID && x.ItemNo == detail.ItemNo).ToList();
            }
            // Reaching this point means both the save and the posting succeeded, and the success
            // message is fixed.
            return new CreateStockTransferSimpleResponse { StockTransfer = model, ResponseStatus = new ResponseStatus { Message = "Stock Transfer created successfully" } };
        }
    }
}
