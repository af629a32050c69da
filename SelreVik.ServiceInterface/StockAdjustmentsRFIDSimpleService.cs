/*
 * Creates and posts an RFID stock adjustment document from one request, and returns the stored
 * document or an error in the same response shape. Post first checks the request, then runs
 * database lookups for the document number, location, owning company, adjustment type, each
 * stock/UOM pair and each RFID serial, building header, detail and serial rows in memory. Only
 * when every check passes are the rows inserted in one transaction. After the commit, a stored
 * procedure posts the document. The saved rows are then read back, with the serials grouped under
 * their lines. Every failure path returns through ErrorResponse instead of throwing.
 */
using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.OrmLite;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Callers must be authenticated, and Post also requires the add permission on top of that.
    /// </summary>
    [Authenticate]
    public class StockAdjustmentsRFIDSimpleService : Service
    {
        private const int PageCount = 20;
        /// <summary>
        /// Applied both to the connection through OrmLiteConfig and to each hand-built command
        /// below.
        /// </summary>
        private const int DbTimeoutSeconds = 1800; // 30 minutes for document operations

        /// <summary>
        /// Returns either a filled CreateStockAdjustmentRFIDSimpleResponse or an ErrorResponse
        /// whose ErrorCode names the failed stage. Nothing is written until all lines and serials
        /// have passed validation.
        /// </summary>
        [RequiredPermission("StockAdjustmentRFID-Transaction.ADD")]
        public object Post(CreateStockAdjustmentRFIDSimple request)
        {
            // Any exception not handled by an inner catch becomes an error response, with the
            // exception's type name as the code.
            try
            {
                // Set database command timeout for large operations
                OrmLiteConfig.SetCommandTimeout(Db, DbTimeoutSeconds);
                
                #region Validation & Null Checking
                // The null-conditional also covers a null request, so both cases give the same
                // message.
                if (request?.StockAdjustment == null)
                    return ErrorResponse("ValidationError", "StockAdjustment cannot be null.");

                if (request.StockAdjustment.DocumentHeader == null)
                    return ErrorResponse("ValidationError", "DocumentHeader cannot be null.");

                // Empty details are rejected, so the document totals always come from at least one
                // line.
                if (request.StockAdjustment.DocumentDetails == null || !request.StockAdjustment.DocumentDetails.Any())
                    return ErrorResponse("ValidationError", "DocumentDetails cannot be empty.");

                var validator = new StockAdjustmentRFIDSimple_Add_Validator();
                // FluentValidation's ValidationResult.ToString joins the failure messages, and
                // that joined text becomes the response message.
                var validationResults = validator.Validate(request.StockAdjustment);

                if (!validationResults.IsValid)
                    return ErrorResponse("ValidationError", validationResults.ToString());
                #endregion

                // ConvertTo maps matching properties by name into the internal header and detail
                // shapes used from here on.
                var docHeader = request.StockAdjustment.DocumentHeader.ConvertTo<AcRFIDCyrivelStockAdjustmentMSimple>();
                var docDetails = request.StockAdjustment.DocumentDetails.ConvertTo<List<AcRFIDCyrivelStockAdjustmentDPOSTSimple>>();
                
                // These three collections gather every row to insert, and they stay in memory
                // until the transaction phase.
                var dataHeader = new AcRFIDCyrivelStockAdjustmentM();
                var dataDetails = new List<AcRFIDCyrivelStockAdjustmentD>();
                var dataSerials = new List<AcRFIDCyrivelStockAdjustmentDSerial>();

                #region Pre-Validation Checks
                // 1. Check if Document Number exists
                using (var command = Db.CreateCommand())
                {
                    // ExecuteScalar returns null when no row matches, so a non-null result means
                    // the document number is already taken.
                    command.CommandText = @"SELECT 1 FROM AcRFIDCyrivelStockAdjustmentM 
                                              WHERE AcRFIDCyrivelStockAdjustmentMID = @AcRFIDCyrivelStockAdjustmentMID";
                    command.CommandType = CommandType.Text;
                    command.CommandTimeout = DbTimeoutSeconds;
                    command.Parameters.Add(Db.CreateParam("AcRFIDCyrivelStockAdjustmentMID", docHeader.AcRFIDCyrivelStockAdjustmentMID, typeof(string)));

                    var result = command.ExecuteScalar();
                    if (result != null)
                        return ErrorResponse("RecordExists", $"Record already exists. Stock Adjustments Number: {docHeader.AcRFIDCyrivelStockAdjustmentMID}");
                }

                // 2. Check if Location exists
                using (var command = Db.CreateCommand())
                {
                    // Location existence is checked on its own first, so a missing location gets a
                    // different message from a location with no company.
                    command.CommandText = "SELECT 1 FROM AcLocation WHERE AcLocationID = @AcLocationID";
                    command.CommandType = CommandType.Text;
                    command.CommandTimeout = DbTimeoutSeconds;
                    command.Parameters.Add(Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string)));

                    var result = command.ExecuteScalar();
                    if (result == null)
                        return ErrorResponse("RecordNotExists", $"Location not exists. Location ID: {docHeader.AcLocationID}");
                }

                // 3. Get Company ID from Location
                var paramLocation = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
                // A location whose AcCompanyID is null or blank is rejected. Every later stock and
                // price lookup is scoped to this company.
                var acCompanyID = Db.Scalar<string>(@"SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", paramLocation);

                if (string.IsNullOrWhiteSpace(acCompanyID))
                    return ErrorResponse("RecordNotExists", $"AcCompanyID not found by Location ID: {docHeader.AcLocationID}");

                // This parameter is reused for each line's stock lookup and for the price
                // procedure call.
                var paramAcCompanyID = Db.CreateParam("AcCompanyID", acCompanyID, null, DbType.String);
                var createBy = "WEB API";

                // 4. Get Stock Adjustment Type
                var paramAcRFIDCyrivelStockAdjustmentTypeID = Db.CreateParam("AcRFIDCyrivelStockAdjustmentTypeID", docHeader.DefaultAcRFIDCyrivelStockAdjustmentTypeID, null, DbType.String);
                // Only the first matching row is used, and its PlusMinus and AdjustmentFactor are
                // copied onto every detail line.
                var objStockAdjustmentType = Db.SqlList<AcRFIDCyrivelStockAdjustmentType>(@"SELECT AcRFIDCyrivelStockAdjustmentTypeID, PlusMinus, AdjustmentFactor
                      FROM AcRFIDCyrivelStockAdjustmentType
                      WHERE AcRFIDCyrivelStockAdjustmentTypeID = @AcRFIDCyrivelStockAdjustmentTypeID", paramAcRFIDCyrivelStockAdjustmentTypeID);

                if (objStockAdjustmentType == null || objStockAdjustmentType.Count == 0)
                    return ErrorResponse("RecordNotExists", $"Stock Adjustment Type not exists. Stock Adjustment Type ID: {docHeader.DefaultAcRFIDCyrivelStockAdjustmentTypeID}");

                var itemTypePlusMinus = objStockAdjustmentType[0];
                #endregion

                #region Build Header
                dataHeader.AcRFIDCyrivelStockAdjustmentMID = docHeader.AcRFIDCyrivelStockAdjustmentMID;
                dataHeader.AcLocationID = docHeader.AcLocationID;
                // The time of day is dropped, so the stored document date is midnight of the given
                // day.
                dataHeader.DocumentDate = docHeader.DocumentDate.Date;
                // A null type becomes an empty string and the value is uppercased. The NEW check
                // in the serial loop compares against this uppercased value, so a lowercase "new"
                // is treated as NEW.
                dataHeader.DefaultAcRFIDCyrivelStockAdjustmentTypeID = (docHeader.DefaultAcRFIDCyrivelStockAdjustmentTypeID ?? "").ToUpper();
                dataHeader.RefDocumentNo = docHeader.RefDocumentNo;
                dataHeader.DocumentRemark = docHeader.DocumentRemark;
                dataHeader.ExtraRemark1 = docHeader.ExtraRemark1;
                dataHeader.ExtraRemark2 = docHeader.ExtraRemark2;
                dataHeader.ExtraRemark3 = docHeader.ExtraRemark3;
                dataHeader.ExtraRemark4 = docHeader.ExtraRemark4;
                dataHeader.DocumentNote = "";
                dataHeader.IsCancel = "N";
                dataHeader.CreateBy = createBy;
                dataHeader.CreateDate = DateTime.Now;
                dataHeader.EditBy = createBy;
                dataHeader.EditDate = DateTime.Now;
                // Stamp starts at zero on every new row this method builds.
                dataHeader.Stamp = 0;
                dataHeader.DocumentImportFileName = "";
                #endregion

                #region Process Line Items
                // Each line is validated and built in turn. The first failing line returns at
                // once, and nothing has been inserted at that point.
                foreach (var item in docDetails)
                {
                    // Validate Stock & UOM exists
                    var paramAcStockID = Db.CreateParam("AcStockID", item.AcStockID, null, DbType.String);
                    var paramAcStockUOMID = Db.CreateParam("AcStockUOMID", item.AcStockUOMID, null, DbType.String);
                    
                    // The query is skipped only when both IDs are blank, and the empty list then
                    // triggers the error below. If only one ID is blank, the query still runs with
                    // that blank value.
                    var objStock = string.IsNullOrWhiteSpace(item.AcStockID) && string.IsNullOrWhiteSpace(item.AcStockUOMID) 
                        ? new List<Acvw_AcStockCompany>()
                        : Db.SqlList<Acvw_AcStockCompany>(@"SELECT AcStockID, AcStockUOMID, StockBarcode, StockCost
                              FROM AcStockCompany
                              WHERE AcCompanyID = @AcCompanyID
                                AND AcStockID = @AcStockID
                                AND AcStockUOMID = @AcStockUOMID", paramAcCompanyID, paramAcStockID, paramAcStockUOMID);

                    if (objStock == null || objStock.Count == 0)
                        return ErrorResponse("RecordNotExists", $"Stock not exists. Stock ID: {item.AcStockID}; UOM ID: {item.AcStockUOMID}");

                    // Cost and barcode come from the first matching company stock row, not from
                    // the request.
                    var currentStockItem = objStock[0];

                    // Build Detail
                    var detail = new AcRFIDCyrivelStockAdjustmentD
                    {
                        AcRFIDCyrivelStockAdjustmentDID = Guid.NewGuid().ToString(),
                        AcRFIDCyrivelStockAdjustmentMID = docHeader.AcRFIDCyrivelStockAdjustmentMID,
                        ItemNo = item.ItemNo,
                        ItemDisplaySeq = item.ItemNo,
                        AcCompanyID = acCompanyID,
                        AcStockID = item.AcStockID,
                        AcStockUOMID = item.AcStockUOMID,
                        AcRFIDCyrivelStockAdjustmentTypeID = dataHeader.DefaultAcRFIDCyrivelStockAdjustmentTypeID,
                        ItemPlusMinus = itemTypePlusMinus.PlusMinus,
                        ItemAdjustmentFactor = itemTypePlusMinus.AdjustmentFactor,
                        ItemUnitCost = currentStockItem.StockCost,
                        ItemUnitPrice = 0,
                        ItemQuantity = item.ItemQuantity,
                        ItemTotalCost = 0,
                        ItemTotalPrice = 0,
                        ItemTotalCostWithAdjustmentFactor = 0,
                        ItemTotalPriceWithAdjustmentFactor = 0,
                        ItemRemark1 = item.ItemRemark1,
                        ItemRemark2 = "",
                        ItemRemark3 = "",
                        CreateBy = createBy,
                        CreateDate = DateTime.Now,
                        EditBy = createBy,
                        EditDate = DateTime.Now,
                        Stamp = 0,
                        StockBarcode = currentStockItem.StockBarcode
                    };

                    // Get selling price and calculate totals
                    var unitPriceList = Db.SqlList<StockWithItemUnitPrice>(
                        "EXEC dbo.pfGetStockSellingPrice @AcCompanyID, @AcStockID, @AcStockUOMID, @AcLocationID",
                        paramAcCompanyID, paramAcStockID, paramAcStockUOMID, paramLocation).ToList();

                    // If the procedure returns no rows, the unit price stays at the zero set in
                    // the initializer.
                    if (unitPriceList.Count > 0)
                    {
                        detail.ItemUnitPrice = unitPriceList[0].ItemUnitPrice;
                    }

                    // For example, unit price 12.50, quantity 4, unit cost 8 and factor -1 give
                    // total price 50 and total cost 32. The adjusted totals are then -32 for cost
                    // and -50 for price.
                    detail.ItemTotalPrice = detail.ItemUnitPrice * detail.ItemQuantity;
                    detail.ItemTotalCost = detail.ItemUnitCost * detail.ItemQuantity;
                    // The factor is cast to decimal so the multiplication stays in decimal
                    // arithmetic.
                    detail.ItemTotalCostWithAdjustmentFactor = detail.ItemTotalCost * (decimal)detail.ItemAdjustmentFactor;
                    detail.ItemTotalPriceWithAdjustmentFactor = detail.ItemTotalPrice * (decimal)detail.ItemAdjustmentFactor;

                    // The detail is added before its serials are checked, but any serial failure
                    // returns before the insert, so this row is discarded.
                    dataDetails.Add(detail);

                    // Build Serial Numbers
                    var serialList = item.RFIDSerialNumbers ?? new List<string>();

                    // Pre-validate all serial numbers BEFORE any database insertion to prevent partial writes
                    var mismatchedSerialsForItem = new List<string>(); // Collect mismatches for this item
                    // One lookup per serial. Each serial is only read against stored RFID stock
                    // rows here, and nothing is written.
                    foreach (var serialNo in serialList)
                    {
                        var paramRFIDSerialNumber = Db.CreateParam("RFIDSerialNumber", serialNo, null, DbType.String);
                        
                        var listSerials = Db.SqlList<AcRFIDCyrivelStockCompany>(@"SELECT RFIDSerialNumber, AcStockID, AcStockUOMID
                              FROM AcRFIDCyrivelStockCompany
                              WHERE RFIDSerialNumber = @RFIDSerialNumber", paramRFIDSerialNumber);
                        
                        // For NEW type: RFID Serial Number must not exist - return error immediately
                        if (listSerials.Count > 0 && dataHeader.DefaultAcRFIDCyrivelStockAdjustmentTypeID == "NEW")
                        {
                            // For type NEW, any serial already on record fails the whole request
                            // immediately, without gathering the others.
                            return ErrorResponse("RecordExists", $"RFID Serial Number exists. RFID Serial Number: {serialNo}");
                        }
                        
                        // For non-NEW types: Verify that if the serial number exists, it matches the item's StockID and UOMID
                        if (listSerials.Count > 0)
                        {
                            // Only the first stored row for the serial is compared with the line's
                            // stock and UOM.
                            var existingSerial = listSerials.First();
                            // This is an ordinal, case-sensitive string comparison, so IDs that
                            // differ only in letter case count as a mismatch.
                            if (existingSerial.AcStockID != item.AcStockID || existingSerial.AcStockUOMID != item.AcStockUOMID)
                            {
                                // Collect error but continue checking other serials for this item
                                mismatchedSerialsForItem.Add(serialNo);
                            }
                        }
                    }

                    // If mismatches found for this item, return error with all mismatched serials
                    if (mismatchedSerialsForItem.Any())
                    {
                        // The message lists all mismatched serials for this line only. Earlier
                        // lines passed, and later lines are never checked.
                        return ErrorResponse("ValidationError", $"RFID Serial Numbers exist but do not match with the provided Stock ID and UOM ID: {string.Join(", ", mismatchedSerialsForItem)}");
                    }

                    // Now that all serials are validated, build the detail rows
                    foreach (var serialNo in serialList)
                    {
                        // One serial row is built per RFID, each with quantity 1, linked to its
                        // line through ItemNo.
                        var dataSerial = new AcRFIDCyrivelStockAdjustmentDSerial
                        {
                            AcRFIDCyrivelStockAdjustmentDSerialID = Guid.NewGuid().ToString(),
                            AcRFIDCyrivelStockAdjustmentMID = docHeader.AcRFIDCyrivelStockAdjustmentMID,
                            ItemNo = item.ItemNo,
                            ItemDisplaySeq = item.ItemNo,
                            AcCompanyID = acCompanyID,
                            AcStockID = item.AcStockID,
                            AcStockUOMID = item.AcStockUOMID,
                            RFIDSerialNumber = serialNo,
                            ItemQuantity = 1,
                            ItemRemark1 = item.ItemRemark1,
                            ItemRemark2 = "",
                            CreateBy = createBy,
                            CreateDate = DateTime.Now,
                            EditBy = createBy,
                            EditDate = DateTime.Now,
                            Stamp = 0,
                            MatchIsActive = "N",
                            MatchItemNo = 0
                        };

                        // Serial rows from all lines gather into one list and are inserted
                        // together with a single InsertAll.
                        dataSerials.Add(dataSerial);
                    }
                }
                #endregion

                // Header Totals
                dataHeader.DocumentTotalCost = dataDetails.Sum(item => item.ItemTotalCostWithAdjustmentFactor);
                // The header totals sum the factor-adjusted line values. Continuing the example, a
                // single such line gives a document cost of -32 and a price of -50.
                dataHeader.DocumentTotalPrice = dataDetails.Sum(item => item.ItemTotalPriceWithAdjustmentFactor);

                // PHASE 1: Save entire document using transaction
                using (var trans = Db.OpenTransaction())
                {
                    // The header goes in first, then the details, then the serials. A failure at
                    // any step rolls back all three.
                    try
                    {
                        // Save Header
                        Db.Insert(dataHeader);

                        // Save Line Items
                        if (dataDetails.Any())
                            Db.InsertAll(dataDetails);

                        // Save Serial Numbers
                        if (dataSerials.Any())
                            Db.InsertAll(dataSerials);

                        // Posting runs only after this commit succeeds.
                        trans.Commit();
                    }
                    catch (Exception ex)
                    {
                        // The error code DocumentSaving marks a failed insert, as distinct from a
                        // failed post.
                        trans.Rollback();
                        return ErrorResponse("DocumentSaving", $"Document failed to save. Document Number: {docHeader.AcRFIDCyrivelStockAdjustmentMID}\r\n\r\n{ex.Message}");
                    }
                }

                // PHASE 2: Post document to inventory (separate error handling)
                try
                {
                    // Posting runs outside the transaction, so if the procedure fails the
                    // committed document rows stay in place while the response reports an error.
                    using (var command = Db.CreateCommand())
                    {
                        command.CommandText = "EXEC dbo.pfPostStockAdjustmentRFID @DocumentNumber";
                        command.CommandType = CommandType.Text;
                        command.CommandTimeout = DbTimeoutSeconds;
                        // The document number is bound without an explicit type, unlike the
                        // earlier parameters.
                        command.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcRFIDCyrivelStockAdjustmentMID));
                        
                        // ExecNonQuery is OrmLite's extension on the command. Its result is
                        // ignored.
                        command.ExecNonQuery();
                    }
                }
                catch (Exception ex)
                {
                    return ErrorResponse("ValidationError", $"Document failed to post at [Posting Document]. Document Number: {docHeader.AcRFIDCyrivelStockAdjustmentMID}\r\n\r\n{ex.Message}");
                }

                // PHASE 3: Retrieve and return the complete response
                var orderDetailInfo = new StockAdjustmentRFIDGETSimple();
                // The rows are read back after posting so the response shows what is stored,
                // including any columns set by the procedure.
                var docHeaderComplete = Db.Single<AcRFIDCyrivelStockAdjustmentMSimple>(x => x.AcRFIDCyrivelStockAdjustmentMID == docHeader.AcRFIDCyrivelStockAdjustmentMID);
                orderDetailInfo.DocumentHeader = docHeaderComplete;

                // Retrieve document details
                var orderDetails = Db.Select<AcRFIDCyrivelStockAdjustmentDGETSimple>(o => o.AcRFIDCyrivelStockAdjustmentMID == docHeader.AcRFIDCyrivelStockAdjustmentMID)
                    .OrderBy(p => p.ItemNo).ToList();

                // Retrieve serial numbers
                var serialDetails = Db.Select<AcRFIDCyrivelStockAdjustmentDSerialSimple>(serial => serial.AcRFIDCyrivelStockAdjustmentMID == docHeader.AcRFIDCyrivelStockAdjustmentMID)
                    .OrderBy(p => p.ItemNo).ToList();

                // Map serial numbers to detail records
                foreach (var detail in orderDetails)
                {
                    // Serials attach to a line by ItemNo, since all rows share one document
                    // number. Two lines with the same ItemNo would both get each other's serials.
                    detail.AcRFIDCyrivelStockAdjustmentDSerialSimples = serialDetails
                        .Where(x => x.AcRFIDCyrivelStockAdjustmentMID == detail.AcRFIDCyrivelStockAdjustmentMID && x.ItemNo == detail.ItemNo)
                        .ToList();
                }

                // The details are ordered by ItemNo, as are the serials nested under each line.
                orderDetailInfo.DocumentDetails = orderDetails;

                // A success response has a message but no ErrorCode, which is how callers can tell
                // it apart from ErrorResponse output.
                return new CreateStockAdjustmentRFIDSimpleResponse
                {
                    StockAdjustment = orderDetailInfo,
                    ResponseStatus = new ResponseStatus { Message = "Stock Adjustment created successfully" }
                };
            }
            catch (Exception ex)
            {
                return ErrorResponse(ex.GetType().Name, ex.Message);
            }
        }

        /// <summary>
        /// Helper method to return error response with the same structure as success responses
        /// </summary>
        private CreateStockAdjustmentRFIDSimpleResponse ErrorResponse(string errorCode, string message)
        {
            // The error response keeps the success shape, with an empty details list, so clients
            // can read DocumentDetails without a null check.
            return new CreateStockAdjustmentRFIDSimpleResponse
            {
                StockAdjustment = new StockAdjustmentRFIDGETSimple
                {
                    DocumentDetails = new List<AcRFIDCyrivelStockAdjustmentDGETSimple>()
                },
                ResponseStatus = new ResponseStatus
                {
                    ErrorCode = errorCode,
                    Message = message
                }
            };
        }
    }
}
