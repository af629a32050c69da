/*
 * Creates a stock transit document from an authenticated request. It checks the header, the three
 * location ids and each detail row's stock record and serial numbers. It then saves the header,
 * details and serials in one transaction and runs a posting procedure. Every failure, whether from
 * a lookup, a save or the posting, becomes a FluentValidation failure on one shared
 * StockTransitSimpleValidator, which is validated again after each addition so the first failing
 * check throws. Detail and serial rows are built in memory while the rows are checked and are
 * written only after every row passes. The response reads the stored rows back, so the caller sees
 * what the database holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.Logging;
using System.Data.SqlClient;
using System.Data;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack rejects calls to this service that have no authenticated session.
    /// </summary>
    [Authenticate]
    public class StockTransitsSimpleService : Service
    {
        private const int PageCount = 20;

        /// <summary>
        /// Besides being authenticated, the caller must hold this permission to create a document.
        /// </summary>
        [RequiredPermission("StockTransit-Transaction.ADD")]
        public object Post(CreateStockTransitSimple request)
        {
            // This header is the source for the entity docHeaderDto, which is filled field by
            // field below rather than converted.
            var docHeader = request.StockTransit.DocumentHeader.ConvertTo<AcStockTransitMSimple>();
            
            // The loop below walks these converted rows in request order and reads each row's
            // AcStockTransitDSerial list.
            var docDetail = ServiceStack.AutoMappingUtils.ConvertTo<List<AcStockTransitDSimple>>(request.StockTransit.DocumentDetails);
            // These three holders collect the header, detail and serial entities. Nothing reaches
            // the database until the transaction near the end.
            var docHeaderDto = new AcStockTransitM();
            var docDetailDto = new List<AcStockTransitD>();
            var docSerialDetailDto = new List<AcStockTransitDSerial>();

            //// validate the model
            StockTransitSimple_Add_Validator addValidator = new StockTransitSimple_Add_Validator();
            ValidationResult validateResult = new ValidationResult();
            // The static rules run on the request's StockTransit, so a malformed request is
            // rejected before any database query.
            validateResult = addValidator.Validate(request.StockTransit);
            if (!validateResult.IsValid)
            {
                // Raises the collected failures as an exception, which ends the request.
                throw validateResult.ToException();
            }

            // Custom rules added to validateCheck stay registered for the rest of the method. Each
            // later Validate call reruns all of them along with the newest one.
            var validateCheck = new StockTransitSimpleValidator();
            IDbCommand cmd = Db.CreateCommand();
            // Check if Stock Transits exist
            cmd.CommandText = "SELECT 1 As Record FROM AcStockTransitM WHERE AcStockTransitMID = @AcStockTransitMID";
            cmd.CommandType = CommandType.Text;
            // The parameter name has no @ and binds to @AcStockTransitMID in the query text.
            IDbDataParameter param = Db.CreateParam("AcStockTransitMID", docHeader.AcStockTransitMID, typeof(string));
            cmd.Parameters.Add(param);

            // ExecuteScalar returns null when the query yields no row, so a non-null result means
            // the document id is already in use.
            var oScalar = cmd.ExecuteScalar();
            if (oScalar != null)
            {
                // The failure is only reported when validateCheck.Validate runs before the detail
                // loop.
                validateCheck.RuleFor(r => r).Custom((r, context) =>
                {
                    string propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMsg = $"Record already exists. Stock Transits Number: {docHeader.AcStockTransitMID}";
                    var failure = new ValidationFailure(propName, errorMsg, docHeader.AcStockTransitMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }

            // next check if the ids for AcLocationIDFrom and AcLocationIDTo and AcLocationIDTransit is valid
            if (!Location_Check(docHeader.AcLocationIDFrom))
            {
                // The helper only registers a failing rule. The failure is raised by the Validate
                // call made before the detail loop.
                PropertyGreaterThanLocation_Check("AcLocationIDFrom", docHeader.AcLocationIDFrom);
            }
            if (!Location_Check(docHeader.AcLocationIDTo))
            {
                PropertyGreaterThanLocation_Check("AcLocationIDTo", docHeader.AcLocationIDTo);
            }
            if (!Location_Check(docHeader.AcLocationIDTransit))
            {
                PropertyGreaterThanLocation_Check("AcLocationIDTransit", docHeader.AcLocationIDTransit);
            }

            // need to validate the ids
            IDbDataParameter paramLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationIDFrom, dbType: System.Data.DbType.String);
            // The company id comes from the From location. It scopes the stock lookup, the
            // selling-price procedure and the serial balance query, and it is stored on every
            // detail and serial row. If the From location does not exist, its rule fails at the
            // Validate call before the loop, so no row is built without a company.
            var strAcCompanyId = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { paramLocationID });
            IDbDataParameter paramCompanyID = Db.CreateParam("AcCompanyID", strAcCompanyId, dbType: System.Data.DbType.String);
            // The same label is written to CreateBy and EditBy on the header, each detail and each
            // serial row.
            var createBy = "WEB API";


            //// Database
            docHeaderDto.AcStockTransitMID = docHeader.AcStockTransitMID;
            docHeaderDto.AcLocationIDFrom = docHeader.AcLocationIDFrom;
            docHeaderDto.AcLocationIDTo = docHeader.AcLocationIDTo;
            docHeaderDto.AcLocationIDTransit = docHeader.AcLocationIDTransit;
            // Date drops the time of day, so a request date of 14:30 is stored as midnight of that
            // day.
            docHeaderDto.DocumentDate = docHeader.DocumentDate.Date;
            // Driver and vehicle are set to "NA" whatever the request holds.
            docHeaderDto.AcDriverID = "NA";
            docHeaderDto.AcVehicleID = "NA";
            docHeaderDto.RefDocumentNo = docHeader.RefDocumentNo;
            docHeaderDto.DocumentRemark = docHeader.DocumentRemark;
            docHeaderDto.ExtraRemark1 = docHeader.ExtraRemark1;
            docHeaderDto.ExtraRemark2 = docHeader.ExtraRemark2;
            docHeaderDto.ExtraRemark3 = docHeader.ExtraRemark3;
            docHeaderDto.ExtraRemark4 = docHeader.ExtraRemark4;
            docHeaderDto.DocumentNote = "";
            docHeaderDto.IsCancel = "N";
            docHeaderDto.CreateBy = createBy;
            // CreateDate and EditDate come from separate DateTime.Now calls and can differ
            // slightly.
            docHeaderDto.CreateDate = DateTime.Now;
            docHeaderDto.EditBy = createBy;
            docHeaderDto.EditDate = DateTime.Now;
            docHeaderDto.Stamp = 0;

            // Holds the name of the current posting stage for the posting error message.
            string strPostingSteps = "";

            // First evaluation of the duplicate-id and location rules. Any of them throws here,
            // before any detail row is looked up.
            validateResult = validateCheck.Validate(request.StockTransit);
            if (!validateResult.IsValid)
            {
                throw validateResult.ToException();
            }

            // The first row that fails throws at once. Entities built for earlier rows are
            // dropped, because nothing has been saved yet.
            foreach (var detRow in docDetail)
            {
                // at each row may trigger some error that will stop the posting.
                var detailValidationError = new List<Acvw_AcStockCompany>();

                // These two parameters serve both the stock lookup and the selling-price procedure
                // for this row.
                IDbDataParameter paramStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: System.Data.DbType.String);
                IDbDataParameter paramUomId = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: System.Data.DbType.String);

                // if no value then create record
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    var acvw_AcStockCompany = new Acvw_AcStockCompany();
                    detailValidationError.Add(acvw_AcStockCompany);
                }
                else
                {
                    // The lookup is filtered by company, stock and UOM. Only the first record
                    // found is used below.
                    detailValidationError = detailValidationError.Concat(
                        Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, StockCost FROM AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID",
                            new[] { paramCompanyID, paramStockID, paramUomId })).ToList();
                }

                // No matching record means this stock and UOM pair is not set up for the company.
                if (detailValidationError.Count == 0)
                {
                    validateCheck.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMsg = $"Stock not exists. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}";
                        var failure = new ValidationFailure(propName, errorMsg, docHeader.AcStockTransitMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                // validateCheck accumulates every Custom rule added so far, and each Validate call
                // reruns all of them. The duplicate-header and location failures registered before
                // the loop have already thrown there. This call throws before
                // detailValidationError[0] is read when no stock row matched.
                var validateResult1 = validateCheck.Validate(request.StockTransit);
                if (!validateResult1.IsValid)
                {
                    throw validateResult1.ToException();
                }

                // if it is a serial stock, we need the AcStockTransitDSerial and the item No should be unique as we had restrict it as a primary key
                if (detailValidationError[0].StockIsSerialNumber == "Y")
                {
                    validateCheck.RuleFor(r => r).Custom((r, context) =>
                    {
                        // A missing list and a wrong count share one rule. The message below tells
                        // the two cases apart.
                        if ((detRow.AcStockTransitDSerial == null) || detRow.AcStockTransitDSerial.Count != detRow.ItemQuantity)
                        {
                            string propName = context.ParentContext.PropertyChain.BuildPropertyName("SerialStock");
                            string errorMsg;

                            if (detRow.AcStockTransitDSerial == null)
                            {
                                errorMsg = $"Is Serial Number Stock. Stock ID: {detRow.AcStockID}; UOM ID: {detRow.AcStockUOMID} is a Serial Number Stock. Please add AcStockTransitDSerial.";
                            }
                            else
                            {
                                errorMsg = $"The count of serial numbers ({detRow.AcStockTransitDSerial.Count}) must be equal to the ItemQuantity ({detRow.ItemQuantity}). Stock ID: {detRow.AcStockID}; UOM ID: {detRow.AcStockUOMID}.";
                            }
                            
                            var failure = new ValidationFailure(propName, errorMsg, docHeader.AcStockTransitMID, "SerialNumberMismatch");
                            context.AddFailure(failure);
                        }
                    });
                } else if (detailValidationError[0].StockIsSerialNumber == "N")
                {
                    // A non-serial stock may send no list or an empty one. Only a non-empty list
                    // is rejected.
                    if (detRow.AcStockTransitDSerial != null && detRow.AcStockTransitDSerial.Any())
                    {
                        validateCheck.RuleFor(r => r).Custom((r, context) =>
                        {
                            string propName = context.ParentContext.PropertyChain.BuildPropertyName("SerialStock");
                            string errorMsg = $"Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID} is not a Serial Number Stock";
                            var failure = new ValidationFailure(propName, errorMsg, docHeader.AcStockTransitMID, "Unnecessary AcStockTransitDSerial");
                            context.AddFailure(failure);
                        });
                    }
                }

                // if there is validation error, make sure to stop at this step and report error
                var validateResultSerial = validateCheck.Validate(request.StockTransit);
                if (!validateResultSerial.IsValid)
                {
                    throw validateResultSerial.ToException();
                }

                // now we create cost from the latest information
                var docDetailsDto = new AcStockTransitD();
                // Each detail row gets a new GUID string as its key.
                docDetailsDto.AcStockTransitDID = Guid.NewGuid().ToString();
                docDetailsDto.AcStockTransitMID = docHeaderDto.AcStockTransitMID;
                docDetailsDto.ItemNo = detRow.ItemNo;
                // The display sequence mirrors ItemNo.
                docDetailsDto.ItemDisplaySeq = detRow.ItemNo;
                docDetailsDto.AcCompanyID = strAcCompanyId;
                docDetailsDto.AcStockID = detRow.AcStockID;
                docDetailsDto.AcStockUOMID = detRow.AcStockUOMID;
                docDetailsDto.MatchIsActive = "N";

                // Unit cost is taken from the matched stock record, or from the new object for a
                // row with empty ids.
                docDetailsDto.ItemUnitCost = detailValidationError[0].StockCost;
                List<StockWithItemUnitPrice> listlastPrice = null;
                // Stays 0 when the price procedure returns no row.
                docDetailsDto.ItemUnitPrice = 0;

                // The procedure is called with the company, stock, UOM and From location. Only the
                // first row's ItemUnitPrice is used.
                listlastPrice = Db.SqlList<StockWithItemUnitPrice>("EXEC dbo.pfGetStockSellingPrice @AcCompanyID, @AcStockID, @AcStockUOMID, @AcLocationID", new[] { paramCompanyID, paramStockID, paramUomId, paramLocationID }).ToList();

                if (listlastPrice.Count > 0)
                {
                    docDetailsDto.ItemUnitPrice = listlastPrice[0].ItemUnitPrice;
                }

                docDetailsDto.ItemQuantity = detRow.ItemQuantity;

                docDetailsDto.ItemTotalPrice = 0;
                docDetailsDto.ItemTotalCost = 0;

                // Totals are unit value times quantity. For example, price 12.50 × quantity 4
                // gives 50.00, and cost is worked the same way. These assignments replace the
                // zeros set just above.
                docDetailsDto.ItemTotalPrice = docDetailsDto.ItemUnitPrice * docDetailsDto.ItemQuantity;
                docDetailsDto.ItemTotalCost = docDetailsDto.ItemUnitCost * docDetailsDto.ItemQuantity;

                docDetailsDto.ItemRemark1 = detRow.ItemRemark1;
                docDetailsDto.ItemRemark2 = "";
                docDetailsDto.CreateBy = createBy;
                docDetailsDto.CreateDate = DateTime.Now;
                docDetailsDto.EditBy = createBy;
                docDetailsDto.EditDate = DateTime.Now;
                docDetailsDto.Stamp = 0;
                docDetailsDto.StockBarcode = detailValidationError[0].StockBarcode;
                docDetailsDto.ItemRemark3 = "";

                docDetailDto.Add(docDetailsDto);

                // Serials are processed whenever a list is present. A non-empty list on an "N"
                // stock has already thrown above, so such rows arrive here with an empty list.
                if (detRow.AcStockTransitDSerial != null)
                {
                    // since the AcCompanyID, AcStockID, AcStockUOMID is already set above, we do not need to get the records again
                    foreach (var serialDetail in detRow.AcStockTransitDSerial)
                    {
                        var strAcStockID = detRow.AcStockID;
                        var strAcStockUOMID = detRow.AcStockUOMID;
                        var strAcLocationID = docHeader.AcLocationIDFrom;

                        // These five parameters are created anew for each serial: company, stock,
                        // UOM, From location and serial number.
                        IDbDataParameter paramStockID1 = Db.CreateParam("AcCompanyID", strAcCompanyId, dbType: System.Data.DbType.String);
                        IDbDataParameter paramStockID2 = Db.CreateParam("AcStockID", strAcStockID, dbType: System.Data.DbType.String);
                        IDbDataParameter paramStockID3 = Db.CreateParam("AcStockUOMID", strAcStockUOMID, dbType: System.Data.DbType.String);
                        IDbDataParameter paramStockID4 = Db.CreateParam("AcLocationID", strAcLocationID, dbType: System.Data.DbType.String);
                        IDbDataParameter paramStockID5 = Db.CreateParam("StockSerialNumber", serialDetail.StockSerialNumber, dbType: System.Data.DbType.String);

                        // A serial counts as available only if it has a positive balance at the
                        // From location for the same company, stock and UOM.
                        var serialNumberXist = Db.SqlList<AcStockTransitDSerial>(
                            "SELECT StockSerialNumber FROM AcStockSerialBalanceLocation a " +
                            "WHERE " +
                            "a.AcCompanyID = @AcCompanyID AND " +
                            "a.AcStockID = @AcStockID AND " +
                            "a.AcStockUOMID = @AcStockUOMID AND " +
                            "a.AcLocationID = @AcLocationID AND " +
                            "a.BalanceQuantity > 0 AND " +
                            "a.StockSerialNumber = @StockSerialNumber",
                            new[] { paramStockID1, paramStockID2, paramStockID3, paramStockID4, paramStockID5 });

                        // A missing serial adds a rule, and the Validate call that follows throws,
                        // so the first unavailable serial ends the request.
                        if (serialNumberXist.Count() == 0)
                        {
                            validateCheck.RuleFor(r => r).Custom((r, context) =>
                            {
                                string propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                string errorMsg = $"Serial number not exists at the specified location. Serial Number: {serialDetail.StockSerialNumber}; Location ID: {strAcLocationID}";
                                var failure = new ValidationFailure(propName, errorMsg, docHeader.AcStockTransitMID, "RecordNotExists");
                                context.AddFailure(failure);
                            });
                        }

                        var validateResult2 = validateCheck.Validate(request.StockTransit);
                        if (!validateResult2.IsValid)
                        {
                            throw validateResult2.ToException();
                        }

                        var AcStockTransitDSerialDto = new AcStockTransitDSerial();
                        // Each serial becomes its own row with a new GUID and quantity 1. A detail
                        // row with ItemQuantity 3 therefore yields three serial rows sharing its
                        // ItemNo.
                        AcStockTransitDSerialDto.AcStockTransitDSerialID = Guid.NewGuid().ToString();
                        AcStockTransitDSerialDto.AcStockTransitMID = docHeaderDto.AcStockTransitMID;
                        AcStockTransitDSerialDto.ItemNo = detRow.ItemNo;
                        AcStockTransitDSerialDto.ItemDisplaySeq = detRow.ItemNo;
                        AcStockTransitDSerialDto.AcCompanyID = strAcCompanyId;

                        AcStockTransitDSerialDto.AcStockID = detRow.AcStockID;
                        AcStockTransitDSerialDto.AcStockUOMID = detRow.AcStockUOMID;
                        AcStockTransitDSerialDto.StockSerialNumber = serialDetail.StockSerialNumber;

                        AcStockTransitDSerialDto.ItemQuantity = 1;
                        AcStockTransitDSerialDto.ItemRemark1 = detRow.ItemRemark1;
                        AcStockTransitDSerialDto.ItemRemark2 = "";
                        AcStockTransitDSerialDto.CreateBy = createBy;
                        AcStockTransitDSerialDto.CreateDate = DateTime.Now;
                        AcStockTransitDSerialDto.EditBy = createBy;
                        AcStockTransitDSerialDto.EditDate = DateTime.Now;
                        AcStockTransitDSerialDto.Stamp = 0;
                        AcStockTransitDSerialDto.MatchIsActive = "N";
                        AcStockTransitDSerialDto.MatchItemNo = 0;

                        docSerialDetailDto.Add(AcStockTransitDSerialDto);
                    }
                }
            }

            // Raises the command timeout on this connection to 600 seconds for the saves and the
            // posting that follow.
            OrmLiteConfig.SetCommandTimeout(Db, 600);

            // let this code take on database before commit
            // https://stackoverflow.com/questions/14338268/ormlite-transactions-support
            using (var trans = Db.OpenTransaction())
            {
                try
                {
                    // The header, then every detail, then every serial are saved in that order
                    // inside the one transaction.
                    Db.Save(docHeaderDto);

                    foreach (var docDetail1 in docDetailDto)
                    {
                        Db.Save(docDetail1);
                    }

                    if (docSerialDetailDto.Count > 0)
                    {
                        foreach (var docSerialDetail in docSerialDetailDto)
                        {
                            Db.Save(docSerialDetail);
                        }
                    }

                    // The commit runs only after every save has succeeded.
                    trans.Commit();
                }
                catch (Exception ex)
                {
                    // The rollback undoes all saves from this attempt. The exception message is
                    // then carried into a DocumentSaving failure.
                    trans.Rollback();
                    validateCheck.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        string errorMsg = $"Document failed to save. Document Number: {docHeader.AcStockTransitMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
                        var failure = new ValidationFailure(propName, errorMsg, docHeader.AcStockTransitMID, "DocumentSaving");
                        context.AddFailure(failure);
                    });

                    // All earlier rules passed before the transaction, so the new saving failure
                    // is the one that makes this call throw.
                    validateResult = validateCheck.Validate(request.StockTransit);
                    if (!validateResult.IsValid)
                    {
                        throw validateResult.ToException();
                    }
                }
            }

            // force cleanup of any database connection problems
            strPostingSteps = "";
            // Posting runs after the commit and outside the transaction. If it fails, the saved
            // document stays in the database and a DocumentPosting failure is raised.
            try
            {
                strPostingSteps = "Posting Document";

                IDbCommand cmd1 = Db.CreateCommand();
                // The procedure receives only the document number and works on the rows just
                // committed.
                cmd1.CommandText = "EXEC dbo.pfPostStockTransit @DocumentNumber";

                cmd1.CommandType = CommandType.Text;
                var paramAcStockTransitMID = Db.CreateParam("DocumentNumber", docHeader.AcStockTransitMID);
                cmd1.Parameters.Add(paramAcStockTransitMID);
                cmd1.ExecNonQuery();
            }
            catch (Exception ex)
            {
                validateCheck.RuleFor(r => r).Custom((r, context) =>
                {
                    string propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string errorMsg = $"Document failed to post at [{strPostingSteps}]. Document Number: {docHeader.AcStockTransitMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
                    var failure = new ValidationFailure(propName, errorMsg, docHeader.AcStockTransitMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                validateResult = validateCheck.Validate(request.StockTransit);
                if (!validateResult.IsValid)
                {
                    throw validateResult.ToException();
                }
            }

            // need to return the value to be more user friendly
            var docCreate = new StockTransitSimple();
            // The response is read back from the database by document id rather than echoed from
            // the request.
            docCreate.DocumentHeader = Db.Single<AcStockTransitMSimple>(x => x.AcStockTransitMID == docHeader.AcStockTransitMID);
            // Select with no filter loads every detail row. The document filter and the ItemNo
            // ordering are then applied in memory.
            docCreate.DocumentDetails = Db.Select<AcStockTransitDSimple>().Where(p => p.AcStockTransitMID == docHeaderDto.AcStockTransitMID).OrderBy(p => p.ItemNo).ToList();

            foreach (var detail in docCreate.DocumentDetails)
            {
                // Each detail receives the stored serial rows of the same document and ItemNo.
                detail.AcStockTransitDSerial = Db.Select<AcStockTransitDSerialSimple>().Where(o => o.AcStockTransitMID == detail.AcStockTransitMID).Where(p => p.ItemNo == detail.ItemNo).OrderBy(p => p.ItemNo).ToList();
            }

            return new CreateStockTransitSimpleResponse()
            {
                StockTransit = docCreate,
                ResponseStatus = new ResponseStatus()
                {
                    Message = "Stock Transit created successfully"
                }
            };

            // Local function that reports whether a location id exists. It writes to the method's
            // oScalar, which the duplicate check has already used by the time this runs.
            bool Location_Check(string acLocationId)
            {
                IDbCommand cmdLocation = Db.CreateCommand();
                cmdLocation.CommandText = "SELECT 1 FROM AcLocation WHERE AcLocationID = @AcLocationID";
                cmdLocation.CommandType = CommandType.Text;
                IDbDataParameter paramLocation = Db.CreateParam("AcLocationID", acLocationId, typeof(string));
                cmdLocation.Parameters.Add(paramLocation);
                oScalar = cmdLocation.ExecuteScalar();
                return oScalar != null;
            }

            // The failure is built when the helper runs and is added by the registered rule on
            // each later Validate call. The helper itself never throws.
            void PropertyGreaterThanLocation_Check(string propName, string locationId)
            {
                string errorMsg = propName + " not exists. Location ID: " + locationId;
                var failure = new ValidationFailure(propName, errorMsg, locationId, "RecordNotExists");
                validateCheck.RuleFor(r => r).Custom((r, context) =>
                {
                    context.AddFailure(failure);
                });
            }
        }
    }
}
