/*
 * Creates a stock transit document (a header, its detail lines and any serial numbers) from an
 * authenticated web request, and returns the stored result. The request is checked in stages.
 * First a payload validator runs. Then a second validator, validateCheck, gathers database checks
 * as custom rules; every Validate call re-runs all rules added so far and throws on any failure.
 * After the checks pass, the rows are saved in one transaction and posted by a stored procedure.
 * The document is then read back from the database. The method needs both the Authenticate
 * attribute and the StockTransit-Transaction.ADD permission.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Data;
using System.Collections.Generic;
using ServiceStack;
using ServiceStack.Host;
using ServiceStack.OrmLite;
using ServiceStack.Logging;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.Configuration;


namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Designed for stock transit with no physical location (New Transaction Design)
    /// </summary>
    [Authenticate]
    public class StockTransitsSimpleService : Service
    {
        #region Properties
        private const int PageCount = 20;
        #endregion

        #region Methods
        #region POST
        /// <summary>
        /// Request to create new Stock Transit header + detail + serial data (if any)
        /// </summary>
        /// <returns>The created document and the status of the request. Validation errors are thrown back to the web client.</returns>
        [RequiredPermission("StockTransit-Transaction.ADD")]
        public object Post(CreateStockTransitSimple request)
        {
            #region Declaration
            // ServiceStack's ConvertTo copies the matching properties from the request DTOs into
            // the simple entity types; only these copies are read from here on.
            var docHeader = request.StockTransit.DocumentHeader.ConvertTo<AcStockTransitMSimple>();
            var docDetails = request.StockTransit.DocumentDetails.ConvertTo<List<AcStockTransitDSimple>>();

            // These are the entities that get saved. They are filled in below from docHeader and
            // docDetails and are only written to the database in the save section.
            AcStockTransitM docHeaderMaster = new AcStockTransitM();
            List<AcStockTransitD> docDetailsMaster = new List<AcStockTransitD>();
            List<AcStockTransitDSerial> docSerialsMaster = new List<AcStockTransitDSerial>();
            #endregion

            #region Validation

            #region Header & Detail & Serial - Payload
            // The first stage checks only the payload's shape. It runs before any database access,
            // so a bad payload throws without touching the database.
            StockTransitSimple_Add_Validator session_v = new StockTransitSimple_Add_Validator();
            ValidationResult result = new ValidationResult();
            result = session_v.Validate(request.StockTransit);

            // Check for validation error
            if (!result.IsValid)
                throw result.ToException();
            #endregion

            #region Header - Exists in other branches' database?
            /* 
             * 1. check whether the document exists already
             * 2. check whether the locations id used in the document are valid. e.g AcLocationIDFrom, AcLocationIDTo and AcLocationIDTransit
             * 3. check whether the items combination (AcStockID AcStockUOMID) exists in AcStockCompany. You CANNOT create non existing stock during transaction. 
             *    Unknown UOM ID need to be added to AcStockCompany with StockCost via other web services
             * 4. check if the item is serial stock. Means that is serial stock but AcStockTransitDSerial is not defined. Or the serial quantities != stock quantity.
             */

            // Custom validation #1
            var validateCheck = new StockTransitSimpleValidator();

            // ExecuteScalar returns null when the SELECT finds no row, so a non-null result means
            // a header with this AcStockTransitMID is already stored.
            var dbCmdCheck = Db.CreateCommand();
            dbCmdCheck.CommandText = "SELECT 1 As Record FROM AcStockTransitM WHERE AcStockTransitMID = @AcStockTransitMID";
            dbCmdCheck.CommandType = CommandType.Text;
            dbCmdCheck.Parameters.Add(Db.CreateParam("AcStockTransitMID", docHeader.AcStockTransitMID, typeof(string)));
            var oScalar = dbCmdCheck.ExecuteScalar();
            if (oScalar != null)
            {
                // The rule is only registered here. It reports its failure at the next
                // validateCheck.Validate call, together with any location failures added below.
                validateCheck.RuleFor(r => r).Custom((r, context) =>
                {
                    // The failure is named from the validator's property chain plus "IsExists", so
                    // the client sees the failure under that property name.
                    String name = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    String msg = String.Format("Record already exists. Stock Transits Number: {0}", docHeader.AcStockTransitMID);
                    var error = new ValidationFailure(name, msg, docHeader.AcStockTransitMID, "RecordExists");
                    context.AddFailure(error);
                });
            }

            #region Custom Validation #2
            // This local function reuses the outer oScalar variable. It returns true when at least
            // one AcLocation row matches the given ID.
            bool IsLocationExists(string acLocationId)
            {
                var dbCmdLocation = Db.CreateCommand();
                dbCmdLocation.CommandText = "SELECT 1 FROM AcLocation WHERE AcLocationID = @AcLocationID";
                dbCmdLocation.CommandType = CommandType.Text;
                dbCmdLocation.Parameters.Add(Db.CreateParam("AcLocationID", acLocationId, typeof(string)));
                oScalar = dbCmdLocation.ExecuteScalar();
                return oScalar != null;
            }

            // Each missing location adds its own always-failing rule. With bad From and Transit
            // IDs, for example, one response carries both failures.
            void AddLocationNotExists(string propName, string locationId)
            {
                String msg = propName + " not exists. Location ID: " + locationId;
                var locationFailure = new ValidationFailure(propName, msg, locationId, "RecordNotExists");
                validateCheck.RuleFor(r => r).Custom((r, context) => context.AddFailure(locationFailure));
            }

            // All three header locations are checked before anything throws, so every missing
            // location is reported at once.
            if (!IsLocationExists(docHeader.AcLocationIDFrom))
                AddLocationNotExists("AcLocationIDFrom", docHeader.AcLocationIDFrom);
            if (!IsLocationExists(docHeader.AcLocationIDTo))
                AddLocationNotExists("AcLocationIDTo", docHeader.AcLocationIDTo);
            if (!IsLocationExists(docHeader.AcLocationIDTransit))
                AddLocationNotExists("AcLocationIDTransit", docHeader.AcLocationIDTransit);
            #endregion
            #endregion

            // Get the parent company ID
            #region Other Validation
            var strAcLocationID_p = Db.CreateParam("AcLocationID", docHeader.AcLocationIDFrom, DbType.String);
            // The company is taken from the From location. This company ID limits the stock
            // lookup, the selling price and the serial balance checks for every line.
            string strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", strAcLocationID_p);
            var strAcCompanyID_p = Db.CreateParam("AcCompanyID", strAcCompanyID, DbType.String);
            #endregion

            // Stock transit header set
            docHeaderMaster.AcStockTransitMID = docHeader.AcStockTransitMID;
            docHeaderMaster.AcLocationIDFrom = docHeader.AcLocationIDFrom;
            docHeaderMaster.AcLocationIDTo = docHeader.AcLocationIDTo;
            docHeaderMaster.AcLocationIDTransit = docHeader.AcLocationIDTransit;
            // .Date drops the time of day, so the stored document date is midnight of the
            // requested day.
            docHeaderMaster.DocumentDate = docHeader.DocumentDate.Date;
            // The driver and vehicle are fixed to "NA" because this request type carries neither.
            docHeaderMaster.AcDriverID = "NA";
            docHeaderMaster.AcVehicleID = "NA";
            docHeaderMaster.RefDocumentNo = docHeader.RefDocumentNo;
            docHeaderMaster.DocumentRemark = docHeader.DocumentRemark;
            docHeaderMaster.ExtraRemark1 = docHeader.ExtraRemark1;
            docHeaderMaster.ExtraRemark2 = docHeader.ExtraRemark2;
            docHeaderMaster.ExtraRemark3 = docHeader.ExtraRemark3;
            docHeaderMaster.ExtraRemark4 = docHeader.ExtraRemark4;
            docHeaderMaster.DocumentNote = "";
            // New documents always start as not cancelled ("N"), and the note is empty.
            docHeaderMaster.IsCancel = "N";

            // Audit set
            docHeaderMaster.CreateBy = "WEB API";
            // DateTime.Now is the server's local time. Create and edit values are set the same
            // way, and Stamp starts at 0.
            docHeaderMaster.CreateDate = DateTime.Now;
            docHeaderMaster.EditBy = "WEB API";
            docHeaderMaster.EditDate = DateTime.Now;
            docHeaderMaster.Stamp = 0;

            // This is the first point where existence and location failures throw. The header
            // entity has been built, but nothing has been written yet.
            result = validateCheck.Validate(request.StockTransit);
            if (!result.IsValid)
                throw result.ToException();

            // Loop through the detail list
            foreach (var detRow in docDetails)
            {
                // These parameters are made fresh for each line. The company and From-location
                // parameters are created once before the loop and shared by every line.
                var strAcStockID_p = Db.CreateParam("AcStockID", detRow.AcStockID, DbType.String);
                var strAcStockUOMID_p = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, DbType.String);

                // Get the IsSerialNumber for the AcCompanyID + AcStockID + AcStockUOMID combination
                List<Acvw_AcStockCompany> lstStockCompany;
                // Only when both IDs are empty does the code skip the lookup. It uses one default
                // object instead, so the count check passes and the index [0] below works. Cost,
                // barcode and serial flag then come from that object's defaults.
                if ((detRow.AcStockID == "") && (detRow.AcStockUOMID == ""))
                {
                    lstStockCompany = new List<Acvw_AcStockCompany>();
                    lstStockCompany.Add(new Acvw_AcStockCompany()); // Add empty object to bypass the constraint below lstStockCompany.Count(), nothing else to do
                }
                else
                {
                    // The lookup matches company, stock and UOM together. An unknown combination
                    // returns no rows and triggers custom validation #3.
                    lstStockCompany = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, StockCost FROM AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", strAcCompanyID_p, strAcStockID_p, strAcStockUOMID_p);
                }

                // Custom Validation #3
                if (lstStockCompany.Count == 0)
                {
                    // One "Stock not exists" rule is added per unknown line. The Validate call
                    // just below throws at once.
                    validateCheck.RuleFor(r => r).Custom((r, context) =>
                    {
                        String name = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        String msg = String.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ValidationFailure(name, msg, docHeader.AcStockTransitMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                // Validation checks happens here
                result = validateCheck.Validate(request.StockTransit);
                // If the stock was not found, this throws before lstStockCompany[0] is read. So
                // code below this point always has at least one row.
                if (!result.IsValid)
                    throw result.ToException();


                // Custom Validation #4
                // Serial stock is expected
                if (lstStockCompany[0].StockIsSerialNumber == "Y")
                {
                    // The serial count rule is registered here but is evaluated by later Validate
                    // calls: in this line's serial loop, in the next line's check, or in the
                    // save-failure path.
                    validateCheck.RuleFor(r => r).Custom((r, context) =>
                    {
                        // Count is cast to Decimal to compare with ItemQuantity. For example,
                        // ItemQuantity 3 with 2 serials fails, and a fractional quantity such as
                        // 2.5 can never match a count.
                        if (detRow.AcStockTransitDSerial == null || (Decimal)detRow.AcStockTransitDSerial.Count != detRow.ItemQuantity)
                        {
                            String name = context.ParentContext.PropertyChain.BuildPropertyName("SerialStock");
                            String msg;
                            if (detRow.AcStockTransitDSerial == null)
                            {
                                msg = "Is Serial Number Stock. Stock ID: " + detRow.AcStockID + "; UOM ID: " + detRow.AcStockUOMID + " is a Serial Number Stock. Please add AcStockTransitDSerial.";
                            }
                            else
                            {
                                msg = String.Format("The count of serial numbers ({0}) must be equal to the ItemQuantity ({1}). Stock ID: {2}; UOM ID: {3}.", detRow.AcStockTransitDSerial.Count, detRow.ItemQuantity, detRow.AcStockID, detRow.AcStockUOMID);
                            }
                            // Both cases (serials missing, or the wrong number of serials) use the
                            // error code "SerialNumberMismatch". Only the message differs.
                            var failure = new ValidationFailure(name, msg, docHeader.AcStockTransitMID, "SerialNumberMismatch");
                            context.AddFailure(failure);
                        }
                    });
                }

                // Serial stock is not expected
                if (lstStockCompany[0].StockIsSerialNumber == "N")
                {
                    // A non-serial stock fails only if it comes with a non-empty serial list. A
                    // null or empty list is accepted. A flag value other than "Y" or "N" adds no
                    // serial rule at all.
                    if (detRow.AcStockTransitDSerial != null && detRow.AcStockTransitDSerial.Any())
                    {
                        validateCheck.RuleFor(r => r).Custom((r, context) =>
                        {
                            String name = context.ParentContext.PropertyChain.BuildPropertyName("SerialStock");
                            String msg = String.Format("Stock ID: {0}; UOM ID {1} is not a Serial Number Stock", detRow.AcStockID, detRow.AcStockUOMID);
                            var failure = new ValidationFailure(name, msg, docHeader.AcStockTransitMID, "Unnecessary AcStockTransitDSerial");
                            context.AddFailure(failure);
                        });
                    }
                }
                #endregion

                #region Declaration
                // Stock master set
                AcStockTransitD detailData = new AcStockTransitD();
                // Each detail row gets a new GUID string as its key. ItemNo links it to the line
                // and to the serial rows below.
                detailData.AcStockTransitDID = Guid.NewGuid().ToString();
                detailData.AcStockTransitMID = docHeader.AcStockTransitMID;
                detailData.ItemNo = detRow.ItemNo;
                // The display sequence copies ItemNo, so lines are shown in the order the client
                // numbered them.
                detailData.ItemDisplaySeq = detRow.ItemNo;
                detailData.AcCompanyID = strAcCompanyID;
                detailData.AcStockID = detRow.AcStockID;
                detailData.AcStockUOMID = detRow.AcStockUOMID;
                // New lines start unmatched ("N").
                detailData.MatchIsActive = "N";

                #region Price
                // The unit cost comes from the matched AcStockCompany row. The unit price starts
                // at zero until the price lookup below fills it.
                detailData.ItemUnitCost = lstStockCompany[0].StockCost;
                List<StockWithItemUnitPrice> lstItemPrice = null;
                detailData.ItemUnitPrice = 0m;
                detailData.ItemQuantity = detRow.ItemQuantity;
                detailData.ItemTotalCost = 0m;
                detailData.ItemTotalPrice = 0m;

                // The stored procedure looks up a selling price for company, stock, UOM and the
                // From location. Only the first returned row is used. If no rows come back, the
                // price stays 0.
                lstItemPrice = Db.SqlList<StockWithItemUnitPrice>("EXEC dbo.pfGetStockSellingPrice @AcCompanyID, @AcStockID, @AcStockUOMID, @AcLocationID", strAcCompanyID_p, strAcStockID_p, strAcStockUOMID_p, strAcLocationID_p);
                if (lstItemPrice.Count > 0)
                {
                    detailData.ItemUnitPrice = lstItemPrice[0].ItemUnitPrice;
                }
                // Totals are unit value times quantity. For example, price 12.50 × 4 = 50.00 and
                // cost 8 × 4 = 32.
                detailData.ItemTotalPrice = detailData.ItemUnitPrice * detailData.ItemQuantity;
                detailData.ItemTotalCost = detailData.ItemUnitCost * detailData.ItemQuantity;
                #endregion

                // Only the first remark comes from the request. Remarks 2 and 3 are stored empty,
                // and the barcode is taken from the stock record.
                detailData.ItemRemark1 = detRow.ItemRemark1;
                detailData.ItemRemark2 = "";

                // Audit set
                detailData.CreateBy = "WEB API";
                detailData.CreateDate = DateTime.Now;
                detailData.EditBy = "WEB API";
                detailData.EditDate = DateTime.Now;
                detailData.Stamp = 0;

                // Extended post transaction load 
                detailData.StockBarcode = lstStockCompany[0].StockBarcode;
                detailData.ItemRemark3 = "";

                // Add the data to list
                docDetailsMaster.Add(detailData);

                // Loop through serial data if any
                if (detRow.AcStockTransitDSerial != null)
                {
                    // Each serial number gives one serial row with quantity 1. So for serial
                    // stock, the number of serial rows matches ItemQuantity once #4 passes.
                    foreach (var serialDetail in detRow.AcStockTransitDSerial)
                    {
                        #region Declaration
                        string strAcStockID = detRow.AcStockID;
                        string strAcStockUOMID = detRow.AcStockUOMID;
                        string strAcLocationID = docHeader.AcLocationIDFrom;
                        List<AcStockTransitDSerial> lstStockBalanceLocation;

                        // These parameters are created fresh for each serial, separate from the
                        // line-level ones, so each query gets its own parameter objects.
                        var strAcCompanyID_p_1 = Db.CreateParam("AcCompanyID", strAcCompanyID, DbType.String);
                        var strAcStockID_p_1 = Db.CreateParam("AcStockID", strAcStockID, DbType.String);
                        var strAcStockUOMID_p_1 = Db.CreateParam("AcStockUOMID", strAcStockUOMID, DbType.String);
                        var strAcLocationID_p_1 = Db.CreateParam("AcLocationID", strAcLocationID, DbType.String);
                        var strStockSerialNumber_p_1 = Db.CreateParam("StockSerialNumber", serialDetail.StockSerialNumber, DbType.String);
                        #endregion

                        #region Validation
                        // Check whether serial exists at specified location
                        lstStockBalanceLocation = Db.SqlList<AcStockTransitDSerial>("SELECT StockSerialNumber FROM AcStockSerialBalanceLocation a WHERE a.AcCompanyID = @AcCompanyID AND a.AcStockID = @AcStockID AND a.AcStockUOMID = @AcStockUOMID AND a.AcLocationID = @AcLocationID AND a.BalanceQuantity > 0 AND a.StockSerialNumber = @StockSerialNumber", strAcCompanyID_p_1, strAcStockID_p_1, strAcStockUOMID_p_1, strAcLocationID_p_1, strStockSerialNumber_p_1);

                        // Custom Validation #5
                        if (lstStockBalanceLocation.Count == 0)
                        {
                            // The serial has to be in AcStockSerialBalanceLocation for the same
                            // company, stock, UOM and From location, with BalanceQuantity greater
                            // than 0. Otherwise this failure is added.
                            validateCheck.RuleFor(r => r).Custom((r, context) =>
                            {
                                String name = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                String msg = String.Format("Serial number not exists at the specified location. Serial Number: {0}; Location ID: {1}", serialDetail.StockSerialNumber, strAcLocationID);
                                var failure = new ValidationFailure(name, msg, docHeader.AcStockTransitMID, "RecordNotExists");
                                context.AddFailure(failure);
                            });
                        }

                        // Validation checks happens here
                        result = validateCheck.Validate(request.StockTransit);
                        // Any failure so far throws here, including the serial count rule from #4,
                        // before this serial is added to the save list.
                        if (!result.IsValid)
                            throw result.ToException();
                        #endregion

                        #region Declaration
                        // Create serial set
                        AcStockTransitDSerial serialData = new AcStockTransitDSerial()
                        {
                            AcStockTransitDSerialID = Guid.NewGuid().ToString(),
                            AcStockTransitMID = docHeader.AcStockTransitMID,
                            ItemNo = detRow.ItemNo,
                            ItemDisplaySeq = detRow.ItemNo,
                            AcCompanyID = strAcCompanyID,
                            AcStockID = detRow.AcStockID,
                            AcStockUOMID = detRow.AcStockUOMID,
                            StockSerialNumber = serialDetail.StockSerialNumber,
                            ItemQuantity = 1,
                            ItemRemark1 = detRow.ItemRemark1,
                            ItemRemark2 = "",
                            CreateBy = "WEB API",
                            CreateDate = DateTime.Now,
                            EditBy = "WEB API",
                            EditDate = DateTime.Now,
                            Stamp = 0,
                            MatchIsActive = "N",
                            MatchItemNo = 0
                        };

                        // Add the data to list
                        docSerialsMaster.Add(serialData);
                        #endregion
                    }
                }
            }
            #endregion

            #region Save data
            // OrmLite's SetCommandTimeout sets a 600-second limit for the commands that follow on
            // this connection, including the save and the posting procedure.
            Db.SetCommandTimeout(600); // seconds to execute
            // The header, then all details, then all serials are saved in one transaction. Either
            // every row is committed or, on any exception, none is.
            var trxHeader = Db.OpenTransaction();
            try
            {
                // Save all
                Db.Save(docHeaderMaster);
                // Details are saved after the header whose AcStockTransitMID they carry.
                foreach (var detail in docDetailsMaster)
                {
                    Db.Save(detail);
                }

                foreach (var serial in docSerialsMaster)
                {
                    Db.Save(serial);
                }

                // The commit happens before posting. A later posting failure does not undo these
                // saved rows.
                trxHeader.Commit();
            }
            catch (Exception ex)
            {
                // After rolling back, the exception's message is turned into an always-failing
                // rule. Re-running Validate then throws it to the client as a validation error
                // named "DocumentSaving".
                trxHeader.Rollback();

                validateCheck.RuleFor(r => r).Custom((r, context) =>
                {
                    String name = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    String msg = String.Format("Document failed to save. Document Number: {0}" + Environment.NewLine + Environment.NewLine + "{1}", docHeader.AcStockTransitMID, ex.Message);
                    var failure = new ValidationFailure(name, msg, docHeader.AcStockTransitMID, "DocumentSaving");
                    context.AddFailure(failure);
                });

                // Validation checks happens here
                result = validateCheck.Validate(request.StockTransit);
                if (!result.IsValid)
                    throw result.ToException();
            }
            #endregion

            #region Post document
            // strPostingSteps names the stage being run, so a posting failure message can report
            // where it stopped.
            string strPostingSteps = "";
            // Post the stock transit document
            try
            {
                #region Post
                strPostingSteps = "Posting Document";

                var dbCmd = Db.CreateCommand();
                // Posting runs as a separate command after the commit, outside the save
                // transaction. It is passed only the document number.
                dbCmd.CommandText = "EXEC dbo.pfPostStockTransit @DocumentNumber";
                dbCmd.CommandType = CommandType.Text;
                dbCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcStockTransitMID));
                dbCmd.ExecNonQuery();
                #endregion
            }
            catch (Exception ex)
            {
                // A posting failure is reported the same way as a save failure. The error is named
                // "DocumentPosting" and includes the stage name and the exception message.
                validateCheck.RuleFor(r => r).Custom((r, context) =>
                {
                    String name = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    String msg = String.Format("Document failed to post at [{0}]. Document Number: {1}" + Environment.NewLine + Environment.NewLine + "{2}", strPostingSteps, docHeader.AcStockTransitMID, ex.Message);
                    var failure = new ValidationFailure(name, msg, docHeader.AcStockTransitMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                // Validation checks happens here
                result = validateCheck.Validate(request.StockTransit);
                if (!result.IsValid)
                    throw result.ToException();
            }
            #endregion

            #region Return the update record to the web client
            StockTransitSimple docDataSummary = new StockTransitSimple();
            // The header and details are read back from the database rather than echoed from the
            // request, so the response shows the stored rows, sorted by ItemNo.
            docDataSummary.DocumentHeader = Db.Single<AcStockTransitMSimple>(x => x.AcStockTransitMID == docHeader.AcStockTransitMID);
            docDataSummary.DocumentDetails = Db.Select<AcStockTransitDSimple>(o => o.AcStockTransitMID == docHeader.AcStockTransitMID).OrderBy(p => p.ItemNo).ToList();
            // All serials for the document are fetched in one query. They are then split across
            // the details in memory.
            var getSerials = Db.Select<AcStockTransitDSerialSimple>(serial => serial.AcStockTransitMID == docHeader.AcStockTransitMID).OrderBy(p => p.ItemNo).ToList();
            foreach (var detail in docDataSummary.DocumentDetails)
            {
                // Serials are matched to a detail by document ID and ItemNo. A detail with no
                // serials gets an empty list, not null.
                detail.AcStockTransitDSerial = getSerials.Where(x => x.AcStockTransitMID == detail.AcStockTransitMID && x.ItemNo == detail.ItemNo).ToList();
            }

            // A successful call returns the stored document with a success message. Every failure
            // path before this point throws instead of returning.
            return new CreateStockTransitSimpleResponse()
            {
                StockTransit = docDataSummary,
                ResponseStatus = new ResponseStatus()
                {
                    Message = "Stock Transit created successfully"
                }
            };
            #endregion
        }

        #endregion
        #endregion
    }
}
