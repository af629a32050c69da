/*
 * Handles an authenticated request to create an RFID stock adjustment. It checks the header and
 * each detail line against the location, stock, adjustment type and RFID serial tables, then
 * builds the master, detail and per-serial rows in memory. It saves them in one transaction, runs
 * a posting stored procedure, and reads the saved document back for the response. Failures are
 * raised by adding a custom rule to the one shared validator and then calling Validate, which
 * throws. Those rules stay on the validator, so every later Validate call runs all failure rules
 * added before it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.OrmLite;
using SmartAccLibrary;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceInterface;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class StockAdjustmentsRFIDSimpleService : Service
    {
        // Define page count
        private const int PageCount = 20;  // Get 20 rows per page each time

        /// <summary>
        /// Post runs in a fixed order: checks and row building, then the transactional save, then
        /// posting, then the read-back. Posting and the read-back both look the document up by the
        /// master ID, so they only work after the save has committed.
        /// </summary>
        [RequiredPermission("StockAdjustmentRFID-Transaction.ADD")]
        public object Post(CreateStockAdjustmentRFIDSimple request)
        {
            // Mapping request object to database type
            var docHeader = request.StockAdjustment.DocumentHeader.ConvertTo<AcRFIDCyrivelStockAdjustmentMSimple>();
            var docDetails = request.StockAdjustment.DocumentDetails.ConvertTo<List<AcRFIDCyrivelStockAdjustmentDPOSTSimple>>();

            // Create instance of Database Row
            var stockAdjustmentM = new AcRFIDCyrivelStockAdjustmentM();
            var stockAdjustmentDs = new List<AcRFIDCyrivelStockAdjustmentD>();
            var stockAdjustmentDSerials = new List<AcRFIDCyrivelStockAdjustmentDSerial>();

            // Additional Validation
            var additionalValidator = new StockAdjustmentRFIDSimple_Add_Validator();

            // Declare and perform initial validation
            var validator = new StockAdjustmentRFIDSimpleValidator();
            ValidationResult validationOptions;

            // The additional validator checks the request shape before any database query is run,
            // so a malformed request never reaches the lookups.
            validationOptions = additionalValidator.Validate(request.StockAdjustment);
            // Perform API level validation.
            if (!validationOptions.IsValid)
            {
                throw validationOptions.ToException();
            }

            // Check Duplicated Record
            IDbCommand dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcRFIDCyrivelStockAdjustmentM WHERE AcRFIDCyrivelStockAdjustmentMID = @AcRFIDCyrivelStockAdjustmentMID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter pDocNo = Db.CreateParam("AcRFIDCyrivelStockAdjustmentMID", docHeader.AcRFIDCyrivelStockAdjustmentMID, typeof(string));
            dbCmd.Parameters.Add(pDocNo);
            // ExecuteScalar gives null when the query returns no row, so a non-null result means a
            // master row with this ID already exists.
            if (dbCmd.ExecuteScalar() != null)
            {
                // Registering the rule does not report anything yet. The failure only surfaces at
                // the next validator.Validate call, which is inside the detail loop.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var msg = string.Format("Record already exists. Stock Adjustments Number: {0}", docHeader.AcRFIDCyrivelStockAdjustmentMID);
                    var failure = new ValidationFailure(fieldName, msg, docHeader.AcRFIDCyrivelStockAdjustmentMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }

            // Check location
            dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter pAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            dbCmd.Parameters.Add(pAcLocationID);
            // Here a null result means the location ID was not found, which is the opposite test
            // to the duplicate check above.
            if (dbCmd.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var msg = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var failure = new ValidationFailure(fieldName, msg, docHeader.AcRFIDCyrivelStockAdjustmentMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            // Get company ID
            IDbDataParameter pAcLocationIDFilter = Db.CreateParam("AcLocationID", docHeader.AcLocationID, System.Data.DbType.String);
            // The company ID is taken from the location row. It scopes the stock lookup, the
            // selling price procedure, and the detail and serial rows.
            string acCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", pAcLocationIDFilter);
            IDbDataParameter pAcCompanyID = Db.CreateParam("AcCompanyID", acCompanyID, System.Data.DbType.String);

            // This fixed text fills every CreateBy and EditBy field written by this request.
            string bizSessionID = "WEB API";

            // Assign value to DatabaseRow object
            stockAdjustmentM.AcRFIDCyrivelStockAdjustmentMID = docHeader.AcRFIDCyrivelStockAdjustmentMID;
            stockAdjustmentM.AcLocationID = docHeader.AcLocationID;
            // Only the date part is kept, so any time of day sent by the client is dropped.
            stockAdjustmentM.DocumentDate = docHeader.DocumentDate.Date;
            // The type ID is stored upper-cased on the header here and on each detail row further
            // down.
            stockAdjustmentM.DefaultAcRFIDCyrivelStockAdjustmentTypeID = docHeader.DefaultAcRFIDCyrivelStockAdjustmentTypeID.ToUpper();
            stockAdjustmentM.RefDocumentNo = docHeader.RefDocumentNo;
            stockAdjustmentM.DocumentRemark = docHeader.DocumentRemark;
            stockAdjustmentM.ExtraRemark1 = docHeader.ExtraRemark1;
            stockAdjustmentM.ExtraRemark2 = docHeader.ExtraRemark2;
            stockAdjustmentM.ExtraRemark3 = docHeader.ExtraRemark3;
            stockAdjustmentM.ExtraRemark4 = docHeader.ExtraRemark4;
            stockAdjustmentM.DocumentNote = "";
            stockAdjustmentM.IsCancel = "N";
            stockAdjustmentM.CreateBy = bizSessionID;
            stockAdjustmentM.CreateDate = DateTime.Now;
            stockAdjustmentM.EditBy = bizSessionID;
            stockAdjustmentM.EditDate = DateTime.Now;
            stockAdjustmentM.Stamp = 0;
            stockAdjustmentM.DocumentImportFileName = "";

            var detRowValidator = new StockAdjustmentRFIDSimpleValidator();

            // Each detail line is checked, priced and turned into one detail row plus one serial
            // row per RFID serial number.
            foreach (var detRow in docDetails)
            {
                // Obtaining ItemUnitCost
                // Get StockName, StockBarcode, ItemUnitPrice, ItemUnitCost based on AcStockID, AcStockUOMID and AcLocationID
                List<Acvw_AcStockCompany> stocks = null;
                IDbDataParameter pAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, System.Data.DbType.String);
                IDbDataParameter pUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, System.Data.DbType.String);

                // When both IDs are empty, no stock lookup is done. The single default-constructed
                // row lets the empty-list check pass, and it supplies the cost and barcode read
                // later.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    // Skip this step because user does not need select AcStockID & AcStockUOMID
                    stocks = new List<Acvw_AcStockCompany>();
                    var emptyRow = new Acvw_AcStockCompany();  // Simply add an empty Acvw_AcStockCompany object and perform other adjustment
                    stocks.Add(emptyRow);
                }
                else
                {
                    // The stock must match the company, the stock ID and the UOM together. A stock
                    // that exists only under another company or UOM gives zero rows.
                    stocks = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, StockCost FROM AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", pAcCompanyID, pAcStockID, pUOMID);
                }

                if (stocks.Count == 0)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ValidationFailure(fieldName, msg, docHeader.AcRFIDCyrivelStockAdjustmentMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                // Get adjustment type information
                List<AcRFIDCyrivelStockAdjustmentType> adjustmentTypes = null;
                // The type lookup uses the header value on every line, so all lines share one
                // adjustment type, sign and factor.
                IDbDataParameter pAcRFIDCyrivelStockAdjustmentTypeID = Db.CreateParam("AcRFIDCyrivelStockAdjustmentTypeID", docHeader.DefaultAcRFIDCyrivelStockAdjustmentTypeID, System.Data.DbType.String);

                adjustmentTypes = Db.SqlList<AcRFIDCyrivelStockAdjustmentType>("SELECT AcRFIDCyrivelStockAdjustmentTypeID, PlusMinus, AdjustmentFactor FROM AcRFIDCyrivelStockAdjustmentType WHERE AcRFIDCyrivelStockAdjustmentTypeID = @AcRFIDCyrivelStockAdjustmentTypeID", pAcRFIDCyrivelStockAdjustmentTypeID);

                if (adjustmentTypes.Count == 0)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = string.Format("Stock Adjustment Type not exists. Stock Adjustment Type ID: {0}", docHeader.DefaultAcRFIDCyrivelStockAdjustmentTypeID);
                        var failure = new ValidationFailure(fieldName, msg, docHeader.AcRFIDCyrivelStockAdjustmentMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                // Reaching the lines below means stocks and adjustmentTypes each hold at least one
                // row. Each empty case added a rule that always fails, and this call throws before
                // [0] is read. The call also reports the duplicate and location rules added before
                // the loop.
                validationOptions = validator.Validate(request.StockAdjustment);
                // Perform API level validation.
                if (!validationOptions.IsValid)
                {
                    throw validationOptions.ToException();
                }

                var stockAdjustmentD = new AcRFIDCyrivelStockAdjustmentD();
                // Each detail row gets a new GUID as its own key. The master ID and ItemNo link it
                // to its header and serials.
                stockAdjustmentD.AcRFIDCyrivelStockAdjustmentDID = Guid.NewGuid().ToString();
                stockAdjustmentD.AcRFIDCyrivelStockAdjustmentMID = docHeader.AcRFIDCyrivelStockAdjustmentMID;
                stockAdjustmentD.ItemNo = detRow.ItemNo;
                // The display sequence simply mirrors ItemNo.
                stockAdjustmentD.ItemDisplaySeq = detRow.ItemNo;
                stockAdjustmentD.AcCompanyID = acCompanyID;
                stockAdjustmentD.AcStockID = detRow.AcStockID;
                stockAdjustmentD.AcStockUOMID = detRow.AcStockUOMID;
                stockAdjustmentD.AcRFIDCyrivelStockAdjustmentTypeID = docHeader.DefaultAcRFIDCyrivelStockAdjustmentTypeID.ToUpper();
                // The sign and factor come from the first matching type row.
                stockAdjustmentD.ItemPlusMinus = adjustmentTypes[0].PlusMinus;
                stockAdjustmentD.ItemAdjustmentFactor = adjustmentTypes[0].AdjustmentFactor;
                stockAdjustmentD.ItemUnitCost = stocks[0].StockCost;
                stockAdjustmentD.ItemAdjustmentFactor = adjustmentTypes[0].AdjustmentFactor;

                List<StockWithItemUnitPrice> stockSellingPriceds = null;
                // The price stays 0 unless the selling price procedure returns a row. The zeroed
                // totals are all recomputed further down.
                stockAdjustmentD.ItemUnitPrice = 0;
                stockAdjustmentD.ItemQuantity = detRow.ItemQuantity;
                stockAdjustmentD.ItemTotalCost = 0;
                stockAdjustmentD.ItemTotalPrice = 0;
                stockAdjustmentD.ItemTotalCostWithAdjustmentFactor = 0;
                stockAdjustmentD.ItemTotalPriceWithAdjustmentFactor = 0;

                // Only the first row of the procedure result is used. The procedure runs even for
                // a line with empty stock and UOM IDs.
                stockSellingPriceds = Db.SqlList<StockWithItemUnitPrice>("EXEC dbo.pfGetStockSellingPrice @AcCompanyID, @AcStockID, @AcStockUOMID, @AcLocationID", pAcCompanyID, pAcStockID, pUOMID, pAcLocationIDFilter).ToList(); // Use pAcLocationIDFilter which is obtained earlier
                if (stockSellingPriceds.Count > 0)
                    stockAdjustmentD.ItemUnitPrice = stockSellingPriceds[0].ItemUnitPrice;

                // Example: a unit price of 12.50 and a quantity of 4 give a total price of 50.
                // With a factor of -1, the factored total becomes -50. Cost follows the same steps
                // using the unit cost.
                stockAdjustmentD.ItemTotalPrice = stockAdjustmentD.ItemUnitPrice * stockAdjustmentD.ItemQuantity;
                stockAdjustmentD.ItemTotalCost = stockAdjustmentD.ItemUnitCost * stockAdjustmentD.ItemQuantity;
                stockAdjustmentD.ItemTotalCostWithAdjustmentFactor = stockAdjustmentD.ItemTotalCost * ((decimal)stockAdjustmentD.ItemAdjustmentFactor);
                stockAdjustmentD.ItemTotalPriceWithAdjustmentFactor = stockAdjustmentD.ItemTotalPrice * ((decimal)stockAdjustmentD.ItemAdjustmentFactor);

                stockAdjustmentD.ItemRemark1 = detRow.ItemRemark1;
                stockAdjustmentD.ItemRemark2 = "";
                stockAdjustmentD.CreateBy = bizSessionID;
                stockAdjustmentD.CreateDate = DateTime.Now;
                stockAdjustmentD.EditBy = bizSessionID;
                stockAdjustmentD.EditDate = DateTime.Now;
                stockAdjustmentD.Stamp = 0;
                stockAdjustmentD.StockBarcode = stocks[0].StockBarcode;
                stockAdjustmentD.ItemRemark3 = "";

                // Rows are only collected here. Nothing is written until the transaction below.
                stockAdjustmentDs.Add(stockAdjustmentD); // Add AcRFIDCyrivelStockAdjustmentD to a list

                // Mismatches are gathered for the whole line, so one failure can list every
                // offending serial at once.
                var mismatchedSerialNumbers = new List<string>();

                // Get all serial numbers for processing
                foreach (var serialNumber in detRow.RFIDSerialNumbers)
                {
                    // Obtain RFIDSerialNumber information
                    List<AcRFIDCyrivelStockCompany> rfidInLocations = null;
                    IDbDataParameter pSerialNumber = Db.CreateParam("RFIDSerialNumber", serialNumber, System.Data.DbType.String);

                    // The serial is looked up by serial number alone, with no filter on company or
                    // location.
                    rfidInLocations = Db.SqlList<AcRFIDCyrivelStockCompany>("SELECT RFIDSerialNumber, AcStockID, AcStockUOMID FROM AcRFIDCyrivelStockCompany WHERE RFIDSerialNumber = @RFIDSerialNumber", pSerialNumber);

                    // A serial with no row in AcRFIDCyrivelStockCompany passes both for NEW and for
                    // other adjustment types.
                    if (rfidInLocations.Count > 0)
                    {
                        // RFID exists in database, check whether match with AcStockID & AcStockUOMID
                        var rfidInLocation = rfidInLocations.First();

                        // The upper-cased comparison matches "new" in any casing. For NEW, the
                        // first serial already in AcRFIDCyrivelStockCompany stops the request at
                        // once.
                        if (docHeader.DefaultAcRFIDCyrivelStockAdjustmentTypeID.ToUpper() == "NEW")
                        {
                            // Creation of new serial number, serial should not be found in database
                            validator.RuleFor(r => r).Custom((r, context) =>
                            {
                                var fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                var msg = string.Format("RFID Serial Number exists. RFID Serial Number: {0}", serialNumber);
                                var failure = new ValidationFailure(fieldName, msg, docHeader.AcRFIDCyrivelStockAdjustmentMID, "RecordExists");
                                context.AddFailure(failure);
                            });

                            validationOptions = validator.Validate(request.StockAdjustment);
                            // Perform API level validation.
                            if (!validationOptions.IsValid)
                            {
                                throw validationOptions.ToException();
                            }
                        }
                        else // For adjustment perform checking
                        {
                            // Existing serial number must match the provided stock and UOM
                            if (rfidInLocation.AcStockID != detRow.AcStockID || rfidInLocation.AcStockUOMID != detRow.AcStockUOMID)
                            {
                                mismatchedSerialNumbers.Add(serialNumber);
                            }
                        }
                    }
                }

                // Validation for checking
                if (mismatchedSerialNumbers.Any())
                {
                    string mismatchMessage = "RFID Serial Numbers exist but do not match with the provided Stock ID and UOM ID: " + string.Join(", ", mismatchedSerialNumbers);
                    validator.RuleFor(r => detRow.RFIDSerialNumbers).Custom((_, context) =>
                    {
                        context.AddFailure(new ValidationFailure("RFIDSerialNumbers", mismatchMessage));
                    });

                    validationOptions = validator.Validate(request.StockAdjustment);
                    // Perform API level validation.
                    if (!validationOptions.IsValid)
                    {
                        throw validationOptions.ToException();
                    }
                }

                int SubDCtr = 1;

                // For valid checking, write RFID Serial Numbers to database
                foreach (var serialNumber in detRow.RFIDSerialNumbers)
                {
                    // Write RFID Serial Numbers to database
                    var stockAdjustmentDSerial = new AcRFIDCyrivelStockAdjustmentDSerial();
                    stockAdjustmentDSerial.AcRFIDCyrivelStockAdjustmentDSerialID = Guid.NewGuid().ToString();
                    stockAdjustmentDSerial.AcRFIDCyrivelStockAdjustmentMID = docHeader.AcRFIDCyrivelStockAdjustmentMID;
                    stockAdjustmentDSerial.ItemNo = detRow.ItemNo;
                    stockAdjustmentDSerial.ItemDisplaySeq = detRow.ItemNo;
                    stockAdjustmentDSerial.AcCompanyID = acCompanyID;
                    stockAdjustmentDSerial.AcStockID = detRow.AcStockID;
                    stockAdjustmentDSerial.AcStockUOMID = detRow.AcStockUOMID;
                    stockAdjustmentDSerial.RFIDSerialNumber = serialNumber;
                    // Each serial row carries a quantity of 1, whatever ItemQuantity the line
                    // itself has.
                    stockAdjustmentDSerial.ItemQuantity = 1;
                    stockAdjustmentDSerial.ItemRemark1 = detRow.ItemRemark1;
                    stockAdjustmentDSerial.ItemRemark2 = "";
                    stockAdjustmentDSerial.CreateBy = bizSessionID;
                    stockAdjustmentDSerial.CreateDate = DateTime.Now;
                    stockAdjustmentDSerial.EditBy = bizSessionID;
                    stockAdjustmentDSerial.EditDate = DateTime.Now;
                    stockAdjustmentDSerial.Stamp = 0;
                    // Serial rows start with no match: "N" and item 0.
                    stockAdjustmentDSerial.MatchIsActive = "N";
                    stockAdjustmentDSerial.MatchItemNo = 0;

                    SubDCtr++;
                    stockAdjustmentDSerials.Add(stockAdjustmentDSerial);
                }
            }

            // The document totals are sums of the factored line totals. An empty detail list gives
            // 0.
            stockAdjustmentM.DocumentTotalCost = stockAdjustmentDs.Sum(item => item.ItemTotalCostWithAdjustmentFactor);
            stockAdjustmentM.DocumentTotalPrice = stockAdjustmentDs.Sum(item => item.ItemTotalPriceWithAdjustmentFactor);

            // The longer timeout covers the save commands and the posting procedure that follow on
            // this connection.
            Db.SetCommandTimeout(600);
            // The master, detail and serial rows are written together. Any failing save rolls all
            // of them back.
            var trans = Db.OpenTransaction();
            try
            {
                // The master is saved first, then the details, then the serials, so that each row
                // is written after the row whose ID it carries.
                Db.Save(stockAdjustmentM); // Save master
                foreach (var stockAdjustmentD in stockAdjustmentDs)  // Save each of the details
                {
                    Db.Save(stockAdjustmentD);
                }

                foreach (var stockAdjustmentDSerial in stockAdjustmentDSerials)  // Save each of the details of details
                {
                    Db.Save(stockAdjustmentDSerial);
                }

                trans.Commit();
            }
            catch (Exception ex)
            {
                // After the rollback, the added rule always fails, so the Validate call below
                // throws. Control never continues past this catch into posting.
                trans.Rollback();
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var fieldName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    // The message puts the document number, two line breaks and the database error
                    // text into one string.
                    var msg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcRFIDCyrivelStockAdjustmentMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(fieldName, msg, docHeader.AcRFIDCyrivelStockAdjustmentMID, "DocumentSaving");
                    context.AddFailure(failure);
                });
                validationOptions = validator.Validate(request.StockAdjustment);
                // Perform API level validation.
                if (!validationOptions.IsValid)
                {
                    throw validationOptions.ToException();
                }
            }

            // This label records which posting step was running, so the failure message can name
            // it.
            string strPostingSteps = "";
            // Posting the document
            try
            {
                strPostingSteps = "Posting Document";
                IDbCommand dbPostDoc = Db.CreateCommand();
                // Posting runs after the commit and outside the transaction. If it fails, the
                // saved rows stay in the database and the request still throws.
                dbPostDoc.CommandText = "EXEC dbo.pfPostStockAdjustmentRFID @DocumentNumber";
                dbPostDoc.CommandType = CommandType.Text;
                dbPostDoc.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcRFIDCyrivelStockAdjustmentMID));
                dbPostDoc.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // Error will be stored in database, must allow reposting to get the error
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var fieldName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var msg = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcRFIDCyrivelStockAdjustmentMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(fieldName, msg, docHeader.AcRFIDCyrivelStockAdjustmentMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                validationOptions = validator.Validate(request.StockAdjustment);
                // Perform API level validation.
                if (!validationOptions.IsValid)
                {
                    throw validationOptions.ToException();
                }
            }

            // The response is built by reading the rows back from the database, so it shows any
            // changes made by the posting procedure.
            var resultStockAdjustment = new StockAdjustmentRFIDGETSimple();

            // Perform query of the saved document
            var docHeaderRow = Db.Single<AcRFIDCyrivelStockAdjustmentMSimple>(x => x.AcRFIDCyrivelStockAdjustmentMID == docHeader.AcRFIDCyrivelStockAdjustmentMID);

            resultStockAdjustment.DocumentHeader = docHeaderRow;

            // Perform query of its detail
            var docDetailRow = Db.Select<AcRFIDCyrivelStockAdjustmentDGETSimple>()
                                   .Where(o => o.AcRFIDCyrivelStockAdjustmentMID == docHeader.AcRFIDCyrivelStockAdjustmentMID)
                                   .OrderBy(p => p.ItemNo)
                                   .ToList();

            foreach (var detail in docDetailRow)
            {
                // Query detail of Serial
                detail.AcRFIDCyrivelStockAdjustmentDSerialSimples = Db.Select<AcRFIDCyrivelStockAdjustmentDSerialSimple>()
                                                            .Where(o => o.AcRFIDCyrivelStockAdjustmentMID == docHeader.AcRFIDCyrivelStockAdjustmentMID)
                                                            .Where(p => p.ItemNo == detail.ItemNo)
                                                            .OrderBy(p => p.ItemNo)
                                                            .ToList();
            }
            resultStockAdjustment.DocumentDetails = docDetailRow;

            // The success message is only reached when the save and the posting both finished
            // without throwing.
            var response = new CreateStockAdjustmentRFIDSimpleResponse
            {
                StockAdjustment = resultStockAdjustment,
                ResponseStatus = new ResponseStatus { Message = "Stock Adjustment created successfully" }
            };
            return response;
        }
    }
}
