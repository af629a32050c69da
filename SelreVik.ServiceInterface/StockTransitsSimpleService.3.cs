/*
 * Creates a stock transit document from a simple request and returns the stored document. The
 * request is validated first, then checked against the database: the document number must be new,
 * the three locations must exist, each stock line must exist for the company of the source
 * location, and serial numbers must match the quantity and the source-location balance. Header,
 * detail and serial rows are built in memory, saved in one transaction, and then posted by a
 * stored procedure. Every failure is reported by adding a custom rule to one shared
 * StockTransitSimpleValidator and calling Validate, which throws. Rules accumulate on that
 * instance, so each later Validate re-runs every earlier rule.
 */
namespace SelreVik.ServiceInterface
{
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using ServiceStack;
    using ServiceStack.FluentValidation;
    using ServiceStack.FluentValidation.Results;
    using ServiceStack.OrmLite;

    using SelreVik.ServiceModel;
    using SelreVik.ServiceModel.Types;

    /// <summary>
    /// Callers must be authenticated, and Post also requires its own permission.
    /// </summary>
    [Authenticate]
    public class StockTransitsSimpleService : Service
    {
        const int PageCount = 20;

        /// <summary>
        /// Steps run in a fixed order: payload validation, database checks, header build, per-row
        /// checks and build, save, post, and read-back. Any failure before the save throws, so no
        /// row is written.
        /// </summary>
        [RequiredPermission("StockTransit-Transaction.ADD")]
        public object Post(CreateStockTransitSimple request)
        {
            // ConvertTo maps the request DTOs onto the simple types by matching property names.
            // Later code reads these copies, not the original request objects.
            var docHeader = request.StockTransit.DocumentHeader.ConvertTo<AcStockTransitMSimple>();
            var detailsList = request.StockTransit.DocumentDetails.ConvertTo<List<AcStockTransitDSimple>>();

            // These three collections stay in memory and are written to the database only after
            // every check has passed.
            var oDocHdr = new AcStockTransitM();
            var oDocDet = new List<AcStockTransitD>();
            var oDetailsSerial = new List<AcStockTransitDSerial>();

            // Shape and required-field rules run on the request before any database query. A
            // failure throws at once.
            var valid = new StockTransitSimple_Add_Validator();
            var v = new ValidationResult();
            v = valid.Validate(request.StockTransit);
            if (!v.IsValid)
            {
                throw v.ToException();
            }

            // Database-backed checks add rules to this validator only when a problem is found, so
            // Validate fails only for the problems detected below.
            var validateCheck = new StockTransitSimpleValidator();
            var cmd1 = Db.CreateCommand();
            // ExecuteScalar returns null when no row matches, so a non-null result means the
            // document number is already taken.
            cmd1.CommandText = "SELECT 1 As Record FROM AcStockTransitM WHERE AcStockTransitMID = @AcStockTransitMID";
            cmd1.CommandType = System.Data.CommandType.Text;
            var param13 = Db.CreateParam("AcStockTransitMID", docHeader.AcStockTransitMID, typeof(string));
            cmd1.Parameters.Add(param13);

            var oScalar = cmd1.ExecuteScalar();
            // Check Header Record Exists
            if (oScalar != null)
            {
                // The duplicate-number failure is not thrown here. It surfaces at the Validate
                // call before the details loop.
                validateCheck.RuleFor(r => r).Custom(
                    (r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        // For a document number ST001, the message reads "Record already exists.
                        // Stock Transits Number: ST001".
                        var strMessage = string.Format("Record already exists. Stock Transits Number: {0}", docHeader.AcStockTransitMID);
                        var failure = new ValidationFailure(
                            propName,
                            strMessage,
                            docHeader.AcStockTransitMID,
                            "RecordExists");
                        context.AddFailure(failure);
                    });
            }

            // A missing location only registers a failure here. All three locations and the
            // duplicate number are then reported together by the Validate call after the header is
            // built.
            if (!CheckLocationExist(docHeader.AcLocationIDFrom))
            {
                ValidationLocationNotExists("AcLocationIDFrom", docHeader.AcLocationIDFrom);
            }

            if (!CheckLocationExist(docHeader.AcLocationIDTo))
            {
                ValidationLocationNotExists("AcLocationIDTo", docHeader.AcLocationIDTo);
            }

            if (!CheckLocationExist(docHeader.AcLocationIDTransit))
            {
                ValidationLocationNotExists("AcLocationIDTransit", docHeader.AcLocationIDTransit);
            }

            // This parameter is reused later for the selling-price lookup, so prices are resolved
            // at the source location.
            var pLocationId = Db.CreateParam("AcLocationID", docHeader.AcLocationIDFrom, null, DbType.String);
            // The company comes from the source location and is applied to every detail and serial
            // row. If the source location is missing, the Validate call after the header is built
            // throws before this value is used.
            var strAcCompanyId = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { pLocationId });
            var pCompanyId = Db.CreateParam("AcCompanyID", strAcCompanyId, null, DbType.String);

            // This fixed name fills the create and edit audit fields on every row written.
            var strCreateUser = "WEB API";

            // Create transaction header
            oDocHdr.AcStockTransitMID = docHeader.AcStockTransitMID;
            oDocHdr.AcLocationIDFrom = docHeader.AcLocationIDFrom;
            oDocHdr.AcLocationIDTo = docHeader.AcLocationIDTo;
            oDocHdr.AcLocationIDTransit = docHeader.AcLocationIDTransit;
            // Only the date part is kept, so the time of day sent by the client is dropped.
            oDocHdr.DocumentDate = docHeader.DocumentDate.Date;
            // Driver and vehicle are fixed to "NA" because the simple request does not carry them.
            oDocHdr.AcDriverID = "NA";
            oDocHdr.AcVehicleID = "NA";
            oDocHdr.RefDocumentNo = docHeader.RefDocumentNo;
            oDocHdr.DocumentRemark = docHeader.DocumentRemark;
            oDocHdr.ExtraRemark1 = docHeader.ExtraRemark1;
            oDocHdr.ExtraRemark2 = docHeader.ExtraRemark2;
            oDocHdr.ExtraRemark3 = docHeader.ExtraRemark3;
            oDocHdr.ExtraRemark4 = docHeader.ExtraRemark4;
            oDocHdr.DocumentNote = "";
            // A new document is stored as not cancelled.
            oDocHdr.IsCancel = "N";
            oDocHdr.CreateBy = strCreateUser;
            oDocHdr.CreateDate = System.DateTime.Now;
            oDocHdr.EditBy = strCreateUser;
            oDocHdr.EditDate = System.DateTime.Now;
            oDocHdr.Stamp = 0;

            // This runs the duplicate-number and location rules registered so far. The thrown
            // exception carries every failure collected.
            v = validateCheck.Validate(request.StockTransit);
            if (!v.IsValid)
            {
                throw v.ToException();
            }

            // Each detail row is checked, turned into a detail entity, and expanded into one
            // serial entity per serial number.
            foreach (var detRow in detailsList)
            {
                List<Acvw_AcStockCompany> vStockList = null;
                var pStockId = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                var pStockUomId = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);

                // When both IDs are empty, a single default record stands in for the lookup. The
                // row passes the existence check, and its cost and barcode take default values.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    vStockList = new List<Acvw_AcStockCompany> { new Acvw_AcStockCompany() };
                }
                else
                {
                    // The lookup is limited to the source location's company. A stock or UOM not
                    // set up for that company yields an empty list.
                    vStockList = Db.SqlList<Acvw_AcStockCompany>(
                        "SELECT AcStockID, AcStockUOMID, StockBarcode, StockCost FROM AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID",
                        new[] { pCompanyId, pStockId, pStockUomId });
                }

                // Check stock ID
                if (vStockList.Count == 0)
                {
                    // The lambda captures detRow. In C# each foreach iteration has its own
                    // variable, so every registered rule reports its own row.
                    validateCheck.RuleFor(r => r).Custom(
                        (r, context) =>
                        {
                            var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var strMessage = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            var failure = new ValidationFailure(
                                propName,
                                strMessage,
                                docHeader.AcStockTransitMID,
                                "RecordNotExists");
                            context.AddFailure(failure);
                        });
                }

                // This throws on the first failure found so far. Header and location failures
                // have already thrown before the loop; this covers the stock checks.
                v = validateCheck.Validate(request.StockTransit);
                if (!v.IsValid)
                {
                    throw v.ToException();
                }

                // Rules registered here are not evaluated yet. They run at the next Validate call
                // on validateCheck, either in the next row or inside the serial loop.
                if (vStockList[0].StockIsSerialNumber == "Y")
                {
                    validateCheck.RuleFor(r => r).Custom(
                        (r, context) =>
                        {
                            // For a quantity of 3 with two serials, the message reads "The count
                            // of serial numbers (2) must be equal to the ItemQuantity (3)". A null
                            // list gets the "Please add AcStockTransitDSerial" message instead.
                            if (detRow.AcStockTransitDSerial == null || detRow.AcStockTransitDSerial.Count != detRow.ItemQuantity)
                            {
                                var propName = context.ParentContext.PropertyChain.BuildPropertyName("SerialStock");
                                var strMessage = detRow.AcStockTransitDSerial == null
                                    ? "Is Serial Number Stock. Stock ID: " + detRow.AcStockID + "; UOM ID: " + detRow.AcStockUOMID + " is a Serial Number Stock. Please add AcStockTransitDSerial."
                                    : string.Format("The count of serial numbers ({0}) must be equal to the ItemQuantity ({1}). Stock ID: {2}; UOM ID: {3}.", detRow.AcStockTransitDSerial.Count, detRow.ItemQuantity, detRow.AcStockID, detRow.AcStockUOMID);

                                var failure = new ValidationFailure(
                                    propName,
                                    strMessage,
                                    docHeader.AcStockTransitMID,
                                    "SerialNumberMismatch");
                                context.AddFailure(failure);
                            }
                        });
                }

                // A non-serial stock may arrive with a null or empty serial list. Only a non-empty
                // list is reported.
                if (vStockList[0].StockIsSerialNumber == "N" && detRow.AcStockTransitDSerial != null && detRow.AcStockTransitDSerial.Any())
                {
                    validateCheck.RuleFor(r => r).Custom(
                        (r, context) =>
                        {
                            var propName = context.ParentContext.PropertyChain.BuildPropertyName("SerialStock");
                            var strMessage = string.Format("Stock ID: {0}; UOM ID {1} is not a Serial Number Stock", detRow.AcStockID, detRow.AcStockUOMID);
                            var failure = new ValidationFailure(
                                propName,
                                strMessage,
                                docHeader.AcStockTransitMID,
                                "Unnecessary AcStockTransitDSerial");
                            context.AddFailure(failure);
                        });
                }

                var oDetail = new AcStockTransitD();

                // Each detail row gets a new GUID string as its key. The link to the header is the
                // document number.
                oDetail.AcStockTransitDID = System.Guid.NewGuid().ToString();
                oDetail.AcStockTransitMID = docHeader.AcStockTransitMID;
                oDetail.ItemNo = detRow.ItemNo;
                // The display sequence is set to the same value as ItemNo.
                oDetail.ItemDisplaySeq = detRow.ItemNo;
                oDetail.AcCompanyID = strAcCompanyId;
                oDetail.AcStockID = detRow.AcStockID;
                oDetail.AcStockUOMID = detRow.AcStockUOMID;
                oDetail.MatchIsActive = "N";
                // Unit cost is taken from the company stock record, not from the request.
                oDetail.ItemUnitCost = vStockList[0].StockCost;

                var decItemUnitPrice = new List<StockWithItemUnitPrice>();
                // Price defaults to zero and stays zero when the stored procedure returns no rows.
                oDetail.ItemUnitPrice = decimal.Zero;
                oDetail.ItemQuantity = detRow.ItemQuantity;
                oDetail.ItemTotalCost = decimal.Zero;
                oDetail.ItemTotalPrice = decimal.Zero;

                // Only the first row returned by the stored procedure is used. Its inputs are
                // company, stock, UOM and source location.
                decItemUnitPrice = Db.SqlList<StockWithItemUnitPrice>("EXEC dbo.pfGetStockSellingPrice @AcCompanyID, @AcStockID, @AcStockUOMID, @AcLocationID", new[] { pCompanyId, pStockId, pStockUomId, pLocationId }).ToList();
                if (decItemUnitPrice.Count > 0)
                {
                    oDetail.ItemUnitPrice = decItemUnitPrice[0].ItemUnitPrice;
                }

                // For example, a unit price of 12.50 and a quantity of 4 give a total price of
                // 50.00. Total cost is computed the same way from the unit cost.
                oDetail.ItemTotalPrice = oDetail.ItemUnitPrice * oDetail.ItemQuantity;
                oDetail.ItemTotalCost = oDetail.ItemUnitCost * oDetail.ItemQuantity;
                oDetail.ItemRemark1 = detRow.ItemRemark1;
                oDetail.ItemRemark2 = "";
                oDetail.CreateBy = strCreateUser;
                oDetail.CreateDate = System.DateTime.Now;
                oDetail.EditBy = strCreateUser;
                oDetail.EditDate = System.DateTime.Now;
                oDetail.Stamp = 0;
                oDetail.StockBarcode = vStockList[0].StockBarcode;
                oDetail.ItemRemark3 = "";
                // The detail is queued before its serials are checked. If a serial check throws,
                // nothing has been saved yet.
                oDocDet.Add(oDetail);

                // A null serial list creates no serial rows.
                if (detRow.AcStockTransitDSerial != null)
                {
                    foreach (var serialDetail in detRow.AcStockTransitDSerial)
                    {
                        var strAcStockID = detRow.AcStockID;
                        var strAcStockUOMID = detRow.AcStockUOMID;
                        // Serial balances are checked at the source location, which is where the
                        // stock leaves from.
                        var strAcLocationID = docHeader.AcLocationIDFrom;

                        var ppcAcCompanyID = Db.CreateParam("AcCompanyID", strAcCompanyId, null, DbType.String);
                        var ppcAcStockID = Db.CreateParam("AcStockID", strAcStockID, null, DbType.String);
                        var ppcAcStockUOMID = Db.CreateParam("AcStockUOMID", strAcStockUOMID, null, DbType.String);
                        var ppcAcLocationID = Db.CreateParam("AcLocationID", strAcLocationID, null, DbType.String);
                        var ppcStockSerialNumber = Db.CreateParam("StockSerialNumber", serialDetail.StockSerialNumber, null, DbType.String);

                        // A serial qualifies only if it has a positive balance at the source
                        // location for the same company, stock and UOM.
                        var listOfSerialBalance = Db.SqlList<AcStockTransitDSerial>(
                            "SELECT StockSerialNumber FROM AcStockSerialBalanceLocation a WHERE a.AcCompanyID = @AcCompanyID AND a.AcStockID = @AcStockID AND a.AcStockUOMID = @AcStockUOMID AND a.AcLocationID = @AcLocationID AND a.BalanceQuantity > 0 AND a.StockSerialNumber = @StockSerialNumber",
                            new[] { ppcAcCompanyID, ppcAcStockID, ppcAcStockUOMID, ppcAcLocationID, ppcStockSerialNumber });

                        if (listOfSerialBalance.Count == 0)
                        {
                            validateCheck.RuleFor(r => r).Custom(
                                (r, context) =>
                                {
                                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                    var strMessage = string.Format("Serial number not exists at the specified location. Serial Number: {0}; Location ID: {1}", serialDetail.StockSerialNumber, strAcLocationID);
                                    var failure = new ValidationFailure(
                                        propName,
                                        strMessage,
                                        docHeader.AcStockTransitMID,
                                        "RecordNotExists");
                                    context.AddFailure(failure);
                                });
                        }

                        // This throws on the first serial that is not found. It also reports any
                        // rule registered earlier for this row, such as the serial-count rule.
                        v = validateCheck.Validate(request.StockTransit);
                        if (!v.IsValid)
                        {
                            throw v.ToException();
                        }

                        // Each serial becomes its own row with quantity 1. ItemNo ties it to its
                        // detail row, and the read-back uses ItemNo to regroup the serials.
                        var oSerial = new AcStockTransitDSerial
                        {
                            AcStockTransitDSerialID = System.Guid.NewGuid().ToString(),
                            AcStockTransitMID = docHeader.AcStockTransitMID,
                            ItemNo = detRow.ItemNo,
                            ItemDisplaySeq = detRow.ItemNo,
                            AcCompanyID = strAcCompanyId,
                            AcStockID = detRow.AcStockID,
                            AcStockUOMID = detRow.AcStockUOMID,
                            StockSerialNumber = serialDetail.StockSerialNumber,
                            ItemQuantity = 1,
                            ItemRemark1 = detRow.ItemRemark1,
                            ItemRemark2 = "",
                            CreateBy = strCreateUser,
                            CreateDate = System.DateTime.Now,
                            EditBy = strCreateUser,
                            EditDate = System.DateTime.Now,
                            Stamp = 0,
                            MatchIsActive = "N",
                            MatchItemNo = 0
                        };

                        oDetailsSerial.Add(oSerial);
                    }
                }
            }

            // Allow up to 600 seconds for long insert SQL transactions
            Db.SetCommandTimeout(600);

            // Save the data into the AcStockTransitM, AcStockTransitD, and AcStockTransitDSerial tables
            var trans = Db.OpenTransaction();
            // The header is saved first, then the details, then the serials, all inside one
            // transaction.
            try
            {
                // OrmLite's Save inserts or updates by primary key. Passing false skips saving
                // referenced child objects, because the details and serials are saved explicitly
                // below.
                Db.Save(oDocHdr, false);

                foreach (var oDetail in oDocDet)
                {
                    Db.Save(oDetail, false);
                }

                foreach (var oSerialDetail in oDetailsSerial)
                {
                    Db.Save(oSerialDetail, false);
                }

                // The commit runs only after every row has been saved, so a failure partway leaves
                // nothing committed.
                trans.Commit();
            }
            catch (System.Exception ex)
            {
                // Rolling back discards the header and any details or serials already written in
                // this transaction.
                trans.Rollback();

                validateCheck.RuleFor(r => r).Custom(
                    (r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        // The message holds the document number, two line breaks, and then the
                        // database exception message.
                        var strMessage = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcStockTransitMID, System.Environment.NewLine, ex.Message);
                        var failure = new ValidationFailure(
                            propName,
                            strMessage,
                            docHeader.AcStockTransitMID,
                            "DocumentSaving");
                        context.AddFailure(failure);
                    });

                // The failure rule was just added, so this Validate always throws. The caller
                // receives a validation error instead of the raw exception.
                v = validateCheck.Validate(request.StockTransit);
                if (!v.IsValid)
                {
                    throw v.ToException();
                }
            }

            // This label records which posting step was running, so the error message can name it.
            var strPostingSteps = string.Empty;

            // Posting
            try
            {
                strPostingSteps = "Posting Document";

                var cmdPost = Db.CreateCommand();
                // Posting runs after the commit and outside the transaction. If it fails, the
                // saved document remains and the caller receives a DocumentPosting failure.
                cmdPost.CommandText = "EXEC dbo.pfPostStockTransit @DocumentNumber";
                cmdPost.CommandType = CommandType.Text;
                cmdPost.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcStockTransitMID));

                // ExecNonQuery is the OrmLite extension that executes the prepared command without
                // reading rows.
                cmdPost.ExecNonQuery();
            }
            catch (System.Exception ex)
            {
                // As with the save failure, this rule always fails, so the following Validate
                // always throws with the step name and the exception message.
                validateCheck.RuleFor(r => r).Custom(
                    (r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                        var strMessage = string.Format(
                            "Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}",
                            strPostingSteps,
                            docHeader.AcStockTransitMID,
                            System.Environment.NewLine,
                            ex.Message);
                        var failure = new ValidationFailure(
                            propName,
                            strMessage,
                            docHeader.AcStockTransitMID,
                            "DocumentPosting");
                        context.AddFailure(failure);
                    });

                v = validateCheck.Validate(request.StockTransit);
                if (!v.IsValid)
                {
                    throw v.ToException();
                }
            }

            // Return the record with detail
            var oRetrieve = new StockTransitSimple();
            // The response is read back from the database rather than built from the in-memory
            // rows, so it reflects whatever the posting procedure changed.
            oRetrieve.DocumentHeader = Db.Single<AcStockTransitMSimple>(x => x.AcStockTransitMID == docHeader.AcStockTransitMID);
            // Details are sorted by ItemNo in memory after the query.
            oRetrieve.DocumentDetails = Db.Select<AcStockTransitDSimple>(o => o.AcStockTransitMID == docHeader.AcStockTransitMID).OrderBy(p => p.ItemNo).ToList();

            // Serials for the whole document are loaded in one query and then split per detail row
            // below.
            var oDataSerial = Db.Select<AcStockTransitDSerialSimple>(serial => serial.AcStockTransitMID == docHeader.AcStockTransitMID).OrderBy(p => p.ItemNo).ToList();

            foreach (var detail in oRetrieve.DocumentDetails)
            {
                // Serials are matched to details by document number and ItemNo, the same keys used
                // when the serial rows were built.
                detail.AcStockTransitDSerial = oDataSerial.Where(x => x.AcStockTransitMID == detail.AcStockTransitMID && x.ItemNo == detail.ItemNo).ToList();
            }

            // A success response is returned only if both the save and the posting succeeded.
            return new CreateStockTransitSimpleResponse()
            {
                StockTransit = oRetrieve,
                ResponseStatus = new ResponseStatus
                {
                    Message = "Stock Transit created successfully"
                }
            };

            // This local function writes the enclosing oScalar. Those calls come after the
            // duplicate-number rule has already been registered or skipped, so overwriting it does
            // not change that check.
            bool CheckLocationExist(string acLocationId)
            {
                var cmdLocation = Db.CreateCommand();
                cmdLocation.CommandText = "SELECT 1 FROM AcLocation WHERE AcLocationID = @AcLocationID";
                cmdLocation.CommandType = System.Data.CommandType.Text;
                var paramLocation = Db.CreateParam("AcLocationID", acLocationId, typeof(string));
                cmdLocation.Parameters.Add(paramLocation);

                oScalar = cmdLocation.ExecuteScalar();
                return oScalar != null;
            }

            // Builds the failure up front with the given property name; for AcLocationIDTo and
            // location L9, the message reads "AcLocationIDTo not exists. Location ID: L9". The
            // rule only adds that failure, which is reported at the next Validate call.
            void ValidationLocationNotExists(string propName, string locationId)
            {
                var strMessage = propName + " not exists. Location ID: " + locationId;
                var failure = new ValidationFailure(propName, strMessage, locationId, "RecordNotExists");
                validateCheck.RuleFor(r => r).Custom(
                    (r, context) =>
                    {
                        context.AddFailure(failure);
                    });
            }
        }
    }
}
