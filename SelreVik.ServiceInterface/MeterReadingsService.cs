/*
 * Handles the meter-reading endpoints. POST validates a reading and resolves the machine behind a
 * TMSB number. It builds invoice lines from the per-meter-type configs, takes a running invoice
 * number under a per-company application lock, posts the invoice through
 * CustomerInvoicesSimpleService, and then stores the reading with audit rows. PUT either rewrites
 * only the reading (flagging the invoice PendingReview when asked) or un-posts, deletes and
 * regenerates the linked invoice under the same number after rolling meter baselines back. GET
 * filters and pages stored readings. POST and PUT share BuildMeterLines and differ only in where
 * each meter type's baseline comes from.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.Text;
using ServiceStack.OrmLite;
using ServiceStack.FluentValidation.Results;
using ServiceStack.Logging;
using SmartAccLibrary;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.Types.CustomerInvoice;
using SelreVik.ServiceModel.Types.MeterReading;
using SelreVik.ServiceInterface.Engines;
using System.Linq.Expressions;

namespace SelreVik.ServiceInterface
{
    using SelreVik.ServiceModel.Types.CustomerInvoice;
    /// <summary>
    /// Meter Reading API: submits readings (generating a customer invoice),
    /// amends readings (rebuilding the linked invoice where possible) and
    /// lists readings.
    /// </summary>
    [Authenticate]
    public class MeterReadingsService : Service
    {
        /// <summary>
        /// Passed to the running-number resolver, embedded in the application-lock name and sent to
        /// the next-number procedure, so allocation, locking and reservation all refer to the same
        /// document type.
        /// </summary>
        private const string CusInvoiceDocumentDID = "2060"; // Customer Invoice
        /// <summary>
        /// Fallback user name recorded on readings and audit rows when the request has no session
        /// user name.
        /// </summary>
        private const string ApiUser = "WEB API";

        /// <summary>
        /// Helper engines held per service instance; every call passes Db explicitly, so they all
        /// work on this request's connection.
        /// </summary>
        private readonly MachineResolver _machine = new MachineResolver();
        private readonly TaxDerivationEngine _tax = new TaxDerivationEngine();
        private readonly AddressResolutionEngine _addr = new AddressResolutionEngine();
        private readonly BillingPeriodEngine _period = new BillingPeriodEngine();
        private readonly SupersessionEngine _supersede = new SupersessionEngine();
        private readonly MeterChargeCalculator _calc = new MeterChargeCalculator();
        private readonly AuditLogWriter _audit = new AuditLogWriter();
        private readonly SystemDocumentNumberResolver _docNum = new SystemDocumentNumberResolver();

        // POST /api/meter-readings
        [RequiredPermission("MeterReading-Transaction.ADD")]
        public ApiResponse<CreateMeterReadingResponse> Post(CreateMeterReading request)
        {
            // Raise the command timeout for the invoice generation.
            OrmLiteConfig.SetCommandTimeout(Db, 600);

            // Captured once so the invoice EditDate, the reading's CreatedAt and every audit row
            // written by this request carry the same timestamp.
            var now = DateTime.Now;
            var clientId = GetSession(false)?.UserAuthName ?? ApiUser;
            // Caps the recorded user name at 36 characters; for example, a 40-character name keeps
            // only its first 36.
            if (clientId != null && clientId.Length > 36) clientId = clientId.Substring(0, 36);

            // Runs before any database work, so an invalid request returns the validator's errors
            // without touching the database.
            var validateResult = new CreateMeterReading_Validator().Validate(request);
            if (!validateResult.IsValid) return ReturnValidationError(validateResult);

            // ParseExact throws if the string is not exactly yyyy-MM-dd; the validator has already
            // run by this point.
            var readingDate = DateTime.ParseExact(request.readingDate, "yyyy-MM-dd", CultureInfo.InvariantCulture);

            // Resolve machine → customer, contract, meter stock, types
            var machine = _machine.Resolve(Db, request.tmsbNumber, request.contractNo);
            // A missing machine gives 404. The message adds the contract number only when one was
            // supplied, e.g. "No active meter stock mapped to tmsbNumber 'T1' / contractNo 'C9'."
            if (machine == null)
                return ApiResponseFactory.NotFound<CreateMeterReadingResponse>(
                    "No active meter stock mapped to tmsbNumber '" + request.tmsbNumber + "'" +
                    (string.IsNullOrEmpty(request.contractNo) ? "" : " / contractNo '" + request.contractNo + "'") + ".");

            // Monotonic check against the previous (active) reading
            var previous = _supersede.LatestActive(Db, request.contractNo, request.tmsbNumber);
            // Each counter is checked on its own and equal values pass. With a previous active
            // reading of mono 1000 / colour 500, a new reading of 1000 / 499 is rejected. With no
            // previous active reading the check is skipped.
            if (previous != null && (request.monoReading < previous.MonoReading || request.colourReading < previous.ColourReading))
                return ApiResponseFactory.ValidationError<CreateMeterReadingResponse>(
                    "Reading must be greater than or equal to the previous active reading.",
                    new List<ApiErrorDetail>
                    {
                        new ApiErrorDetail
                        {
                            // One combined error detail covers both counters and lists the
                            // previous active values, so the caller can see which baseline it fell
                            // below.
                            Field = "monoReading/colourReading",
                            ErrorCode = "ReadingRegression",
                            Message = string.Format("Previous active mono={0}, colour={1}.", previous.MonoReading, previous.ColourReading)
                        }
                    });

            // The billing period From/To is derived from the reading date and the machine's
            // billing day; it feeds the line remarks, the line dates, the response and the
            // supersession lookup.
            var period = _period.Derive(readingDate, machine.MRBillingDay);
            // Customer-level tax values. TaxCode, ItemTaxTypeId and PriceInclusiveTax are used for
            // the lines and as fallbacks in the response.
            var tax = _tax.Derive(Db, machine.AcCustomerID, machine.AcCompanyID);

            // Stock Tax and Item Tax Type of the meter stock.
            var ssTaxCode = MeterStockTaxResolver.ResolveSstSupplyTaxCode(Db, machine.AcCompanyID, machine.AcStockID, machine.AcStockUOMID);
            var itemTaxTypeStock = MeterStockTaxResolver.ResolveItemTaxTypeId(Db, machine.AcCompanyID, machine.AcStockID, machine.AcStockUOMID);
            // The meter stock's own item tax type wins; a null or empty stock value falls back to
            // the customer-derived one.
            var itemTaxTypeId = !string.IsNullOrEmpty(itemTaxTypeStock) ? itemTaxTypeStock : tax.ItemTaxTypeId;

            // May be null; every ship-to use below goes through the null-conditional operator, so
            // missing address data leaves those fields null instead of failing.
            var ship = _addr.ResolveStockShipTo(Db, machine.AcCompanyID, machine.AcStockID, machine.AcStockUOMID);

            // Meter-type configs (one invoice line per configured meter type)
            var configs = _machine.GetMeterConfigs(Db, machine);
            // Without configs no meter line could be built, so the request stops here, before a
            // number is taken or any invoice is created.
            if (configs == null || configs.Count == 0)
                return ApiResponseFactory.NotFound<CreateMeterReadingResponse>(
                    "No active meter-type config (AcStockMeterReading) for the resolved stock '" + machine.AcStockID + "'.");

            // The first AcLocation row for the company becomes the invoice location; no location
            // gives a 500 before the lock is taken.
            var locationId = Db.Scalar<string>("SELECT TOP 1 AcLocationID FROM AcLocation WHERE AcCompanyID = @co",
                new { co = machine.AcCompanyID });
            if (string.IsNullOrEmpty(locationId))
                return ApiResponseFactory.ServerError<CreateMeterReadingResponse>(
                    "No location found for company '" + machine.AcCompanyID + "'.");

            // Baselines come from each config's current MRLastMeter. The tax code is the
            // customer's when ApplyCustomerTaxCode is on, otherwise the meter stock's SST supply
            // code. A null discount counts as 0.
            var lines = BuildMeterLines(machine, configs, cfg => cfg.MRLastMeter,
                request.monoReading, request.colourReading, period.From, period.To,
                itemTaxTypeId, MeterReadingApiSettings.ApplyCustomerTaxCode() ? tax.TaxCode : ssTaxCode, tax.PriceInclusiveTax, request.discount ?? 0);

            // The sum of line totals after discount is used as both the net and the final amount,
            // with a zero cent balance.
            decimal invoiceTotal = lines.Sum(d => d.ItemTotalPrice);

            // The running-number proc records the requesting user, which must exist in AcUser.
            var galsaRoUser = GalsaRoUserResolver.Resolve(Db);
            // Checked before the application lock is taken, so this failure never holds or needs
            // to release the lock.
            if (string.IsNullOrEmpty(galsaRoUser))
                return ApiResponseFactory.ServerError<CreateMeterReadingResponse>(
                    "No GalsaRo user found in AcUser. Create a user (e.g. 'WEB API') in GalsaRo, or set appSetting 'MeterReadingApi.GalsaRoUserID' to an existing AcUserID. The invoice running-number proc records the requesting user and requires a valid AcUser row.");

            // Number allocation is serialised per company until the number is reserved.
            var numberLock = "CusInvoiceNo:" + CusInvoiceDocumentDID + ":" + machine.AcCompanyID;
            // Takes an exclusive session-owned lock named like "CusInvoiceNo:2060:<company>".
            // Session ownership keeps it across the separate statements below without a
            // transaction, so it must be released explicitly in the finally block.
            Db.ExecuteSql("EXEC sp_getapplock @Resource = @res, @LockMode = 'Exclusive', @LockOwner = 'Session'", new { res = numberLock });
            // Declared outside the try so the reading insert and the response after the lock is
            // released can use the number.
            string invoiceNumber;
            // Covers resolving, using and reserving the number. Two requests for the same company
            // therefore cannot both be given the same number before it is reserved. Every early
            // return inside still passes through the finally block.
            try
            {
            // Obtain the running invoice number for the new invoice.
            var docNum = _docNum.Resolve(Db, CusInvoiceDocumentDID, machine.AcCompanyID, galsaRoUser, readingDate);
            // A missing number returns 500; no invoice has been posted and the finally block still
            // releases the lock.
            if (docNum == null || string.IsNullOrEmpty(docNum.Number))
                return ApiResponseFactory.ServerError<CreateMeterReadingResponse>(
                    "Could not obtain a running invoice number for company '" + machine.AcCompanyID + "'.");

            // Ensure each line points to the pre-allocated invoice number.
            invoiceNumber = docNum.Number;
            // BuildMeterLines runs before a number exists, so each line is stamped with the
            // invoice number here, before the request is built.
            foreach (var ln in lines) ln.AcCusInvoiceMID = invoiceNumber;

            // The document date is the reading date, not the current time; EditDate carries the
            // request timestamp.
            var invoiceRequest = new CreateCustomerInvoiceSimple
            {
                CustomerInvoice = new CustomerInvoiceSimple
                {
                    DocumentHeader = new AcCusInvoiceMSimple
                    {
                        AcCusInvoiceMID = invoiceNumber,
                        AcCustomerID = machine.AcCustomerID,
                        AcLocationID = locationId,
                        DocumentDate = readingDate,
                        DocumentNetAmount = invoiceTotal,
                        DocumentCentBalance = 0,
                        DocumentFinalAmount = invoiceTotal,
                        EditDate = now,
                        ShipToAddress1 = ship?.Address1,
                        ShipToAddress2 = ship?.Address2,
                        ShipToAddress3 = ship?.Address3,
                        ShipToAddress4 = ship?.Address4,
                        ShipToPhone1 = ship?.Phone1,
                        ShipToContact1 = ship?.Contact1
                    },
                    DocumentDetails = lines
                }
            };

            // Filled inside the using block and checked after the inner service is disposed.
            ApiResponse<CreateCustomerInvoiceSimpleResponse> invoiceResult;
            // Resolved within the current request so it runs under the same request context;
            // disposing it ends its use once Post returns.
            using (var service = base.ResolveService<CustomerInvoicesSimpleService>())
            {
                invoiceResult = service.Post(invoiceRequest);
            }

            // The invoice service's own errors are passed through when present; otherwise a single
            // InvoiceGeneration detail carries its message or "Unknown error.". The number is not
            // reserved on this path.
            if (invoiceResult == null || !invoiceResult.Success)
            {
                // Returning here leaves the number unreserved, and the finally block still
                // releases the lock.
                return ApiResponseFactory.ServerError<CreateMeterReadingResponse>(
                    "Invoice generation failed.",
                    invoiceResult?.Errors ?? new List<ApiErrorDetail>
                    {
                        new ApiErrorDetail { Field = "InvoiceGeneration", ErrorCode = "InvoiceGeneration", Message = invoiceResult?.Message ?? "Unknown error." }
                    });
            }

            // Reserve the next running number now that the invoice exists.
            ReserveDocumentNumber(docNum.AcDocumentAsID, machine.AcCompanyID, readingDate);
            }
            finally
            {
                // Releases with the same resource name and owner used to acquire it; this runs on
                // success, on every early return and on any exception.
                Db.ExecuteSql("EXEC sp_releaseapplock @Resource = @res, @LockOwner = 'Session'", new { res = numberLock });
            }

            // Generated before the transaction because SupersedeIfExists is given the new id along
            // with the period.
            var newReadingId = Guid.NewGuid().ToString();
            // The mono baseline is the first non-colour config's MRLastMeter, read from the
            // configs loaded before the invoice was posted; it is null when no mono type is
            // configured.
            int? monoBase = configs.Where(c => !IsColourMeterType(c.AcMRMeterTypeID)).Select(c => (int?)c.MRLastMeter).FirstOrDefault();
            // The colour baseline is the first colour config's MRLastMeter; it is null when no
            // colour type is configured.
            int? colourBase = configs.Where(c => IsColourMeterType(c.AcMRMeterTypeID)).Select(c => (int?)c.MRLastMeter).FirstOrDefault();
            // Units are the reading minus its baseline. For example, a mono reading of 12500
            // against a baseline of 12000 gives 500. Without a baseline the units stay null.
            decimal? monoUnits = monoBase.HasValue ? (decimal?)(request.monoReading - monoBase.Value) : null;
            // Same rule for colour: a reading of 5300 against a baseline of 5000 gives 300; no
            // colour config leaves it null.
            decimal? colourUnits = colourBase.HasValue ? (decimal?)(request.colourReading - colourBase.Value) : null;

            // Supersession, the new row and both audit rows commit together. The invoice was
            // already committed by the invoice service and is not part of this transaction.
            using (var trans = Db.OpenTransaction())
            {
                // Supersede any active reading for the same contract + period
                var superseded = _supersede.SupersedeIfExists(Db, request.contractNo, request.tmsbNumber, period.From, period.To, newReadingId, now);
                // The superseded reading's audit row keeps its own mono and colour values as the
                // "previous" figures.
                if (superseded != null)
                    _audit.Write(Db, superseded.AcReadingID, "Superseded", clientId, now, superseded.MonoReading, superseded.ColourReading, null);

                // Stored as the active reading for its contract and TMSB number, linked to the
                // invoice just generated.
                var reading = new AcMeterReading
                {
                    AcReadingID = newReadingId,
                    ContractNo = request.contractNo,
                    TMSBNumber = request.tmsbNumber,
                    ReadingDate = readingDate,
                    MonoReading = request.monoReading,
                    ColourReading = request.colourReading,
                    MonoUnits = monoUnits,
                    ColourUnits = colourUnits,
                    Discount = request.discount ?? 0,
                    IsActive = "Y",
                    SubmittedBy = clientId,
                    Notes = request.notes,
                    AcInvoiceID = invoiceNumber,
                    CreatedAt = now,
                    CreatedBy = clientId
                };
                // Inserted inside the transaction, so it only becomes visible together with the
                // supersession and audit rows on commit.
                Db.Insert(reading);

                // The "Submitted" audit row has no previous values because it records a new
                // reading.
                _audit.Write(Db, newReadingId, "Submitted", clientId, now, null, null, null);
                // If anything before the commit throws, the transaction is disposed without
                // committing, while the invoice and the reserved number remain.
                trans.Commit();
            }

            // Surface the tax values the invoice was posted with.
            var invTax = InvoiceTaxReader.Read(Db, invoiceNumber);

            // Units are echoed as computed against the pre-posting baselines; tax fields prefer
            // what the stored invoice shows and fall back to the derived values.
            var response = new CreateMeterReadingResponse
            {
                readingId = newReadingId,
                invoiceId = invoiceNumber,
                invoiceStatus = "Generated",
                monoUnits = monoUnits,
                colourUnits = colourUnits,
                deliveryAddress = ship?.JoinedAddress,
                // Prefer the values stored on the invoice; fall back to the
                // derived ones when none come back.
                taxCode = !string.IsNullOrEmpty(invTax?.AcTaxID) ? invTax.AcTaxID : tax.TaxCode,
                priceInclusiveTax = invTax != null ? string.Equals(invTax.ItemIsGSTInclusive, "Y", StringComparison.OrdinalIgnoreCase) : tax.PriceInclusiveTax,
                itemTaxTypeId = !string.IsNullOrEmpty(invTax?.AcEInvoiceItemTaxTypeID) ? invTax.AcEInvoiceItemTaxTypeID : tax.ItemTaxTypeId,
                billingPeriodFrom = period.From.ToString("yyyy-MM-dd"),
                billingPeriodTo = period.To.ToString("yyyy-MM-dd")
            };

            // The invoice status is reported as "Generated" because the invoice service returned
            // success.
            var ok = ApiResponseFactory.Success(response, "Meter reading submitted; invoice generated.");
            // Marks the response as a creation (201) instead of the default success code.
            ok.HttpStatusCode = 201;
            // The response carries both the new reading id and the invoice number.
            return ok;
        }

        // PUT /api/meter-readings/{id}
        [RequiredPermission("MeterReading-Transaction.EDIT")]
        public ApiResponse<UpdateMeterReadingResponse> Put(UpdateMeterReading request)
        {
            // Raised to 600 seconds because this path may un-post, delete and regenerate an
            // invoice.
            OrmLiteConfig.SetCommandTimeout(Db, 600);

            // One timestamp is shared by every audit row, update and notification in this request.
            var now = DateTime.Now;
            var clientId = GetSession(false)?.UserAuthName ?? ApiUser;
            // Same 36-character cap as POST, applied to the name recorded on audit rows.
            if (clientId != null && clientId.Length > 36) clientId = clientId.Substring(0, 36);

            // The errors are mapped inline because ReturnValidationError is typed for the create
            // response.
            var validateResult = new UpdateMeterReading_Validator().Validate(request);
            if (!validateResult.IsValid)
                return ApiResponseFactory.ValidationError<UpdateMeterReadingResponse>("Validation failed.",
                    validateResult.Errors.Select(x => new ApiErrorDetail { Field = x.PropertyName, Message = x.ErrorMessage, ErrorCode = x.ErrorCode }).ToList());

            // Looked up by primary key; an unknown id gives 404 before any invoice is inspected.
            var reading = Db.SingleById<AcMeterReading>(request.Id);
            if (reading == null)
                return ApiResponseFactory.NotFound<UpdateMeterReadingResponse>("Meter reading '" + request.Id + "' not found.");

            // The stored values are kept so the audit rows can record what the reading was before
            // the amendment.
            var prevMono = reading.MonoReading;
            var prevColour = reading.ColourReading;
            // Omitted fields keep the stored values; sending only colourReading leaves mono
            // unchanged.
            var newMono = request.monoReading ?? prevMono;
            var newColour = request.colourReading ?? prevColour;

            // The invoice this reading billed for. The old one is un-posted
            // and regenerated (same document number).
            var invoiceId = reading.AcInvoiceID;
            // Null status means "no usable invoice" unless a header row exists. A header with a
            // null Status is treated as "Generated"; no header row keeps the status null.
            string invoiceStatus = null;
            // Only looked up when the reading links to an invoice; an empty link skips both
            // queries.
            if (!string.IsNullOrEmpty(invoiceId))
            {
                // Reads the header's Status column; a null result can mean no row or a null
                // column, which the count below tells apart.
                invoiceStatus = Db.Scalar<string>("SELECT Status FROM AcCusInvoiceM WHERE AcCusInvoiceMID = @id", new { id = invoiceId });
                if (invoiceStatus == null &&
                    Db.Scalar<int>("SELECT COUNT(*) FROM AcCusInvoiceM WHERE AcCusInvoiceMID = @id", new { id = invoiceId }) > 0)
                    invoiceStatus = "Generated";
            }

            // No invoice to rebuild, so only the reading changes, and nothing is flagged for
            // PendingReview.
            if (string.IsNullOrEmpty(invoiceId) || invoiceStatus == null)
            {
                return AmendReadingOnly(reading, newMono, newColour, prevMono, prevColour, request.amendmentReason, clientId, now,
                    flagPendingReview: false, invoiceStatusOut: invoiceStatus, note: "no linked invoice");
            }
            // Compared case-insensitively; a voided invoice makes the amendment a 409 conflict and
            // nothing is written.
            if (string.Equals(invoiceStatus, "Voided", StringComparison.OrdinalIgnoreCase))
                return ApiResponseFactory.Fail<UpdateMeterReadingResponse>(409, "Conflict",
                    "Invoice '" + invoiceId + "' linked to this reading is already Voided; the reading cannot be amended. Submit a new reading via POST /api/meter-readings instead.");
            // A settled invoice is left intact: the reading is amended and the invoice header is
            // marked PendingReview.
            if (string.Equals(invoiceStatus, "Settled", StringComparison.OrdinalIgnoreCase))
            {
                return AmendReadingOnly(reading, newMono, newColour, prevMono, prevColour, request.amendmentReason, clientId, now,
                    flagPendingReview: true, invoiceStatusOut: "PendingReview",
                    note: "invoice is settled — billing team must credit/rebill manually");
            }

            // Unlike POST this gives 500, not 404, because the stored reading already references
            // this machine.
            var machine = _machine.Resolve(Db, reading.TMSBNumber, reading.ContractNo);
            if (machine == null)
                return ApiResponseFactory.ServerError<UpdateMeterReadingResponse>(
                    "No active meter stock mapped to tmsbNumber '" + reading.TMSBNumber + "' / contractNo '" + reading.ContractNo + "'.");

            // May be null or empty; that case is caught by the combined check below.
            var configs = _machine.GetMeterConfigs(Db, machine);
            // Old meter baseline per type from the invoice's own lines (its
            // MRLastMeter = the baseline it was billed against).
            var oldLines = Db.Select<OldMeterLine>(@"SELECT AcMRMeterTypeID, ISNULL(MRLastMeter,0) AS MRLastMeter, MRBillDateFrom, MRBillDateTo
                  FROM AcCusInvoiceD
                  WHERE AcCusInvoiceMID = @id AND AcMRMeterTypeID IS NOT NULL", new { id = invoiceId });
            // The rebuild needs both the old invoice's meter lines and current configs; if either
            // is missing, only the reading is changed and the invoice is flagged.
            if (!(oldLines.Count > 0 && configs != null && configs.Count > 0))
            {
                return AmendReadingOnly(reading, newMono, newColour, prevMono, prevColour, request.amendmentReason, clientId, now,
                    flagPendingReview: true, invoiceStatusOut: "PendingReview",
                    note: "original invoice has no meter lines to rebuild from");
            }

            // One old line per meter type; when a type appears more than once, the first row
            // returned is used.
            var byType = oldLines.GroupBy(x => x.AcMRMeterTypeID).ToDictionary(g => g.Key, g => g.First());
            // The billing period is taken from the first type's old line; its null dates fall back
            // to the stored reading date.
            var oldFirst = byType.Values.First();
            var periodFrom = oldFirst.MRBillDateFrom ?? reading.ReadingDate;
            var periodTo = oldFirst.MRBillDateTo ?? reading.ReadingDate;

            // The new reading must not fall below the meter baselines the
            // original invoice billed against.
            foreach (var cfg in configs)
            {
                // Meter types the old invoice never billed are skipped in this check.
                OldMeterLine old;
                if (!byType.TryGetValue(cfg.AcMRMeterTypeID, out old)) continue;
                // The decimal reading is cast to int, which drops any fraction before comparing.
                int newReadingForType = (int)(IsColourMeterType(cfg.AcMRMeterTypeID) ? newColour : newMono);
                // Compared with the baseline the old invoice billed against. For a baseline of
                // 12000, an amended reading of 11950 is rejected and 12000 passes.
                if (newReadingForType < old.MRLastMeter)
                {
                    return ApiResponseFactory.ValidationError<UpdateMeterReadingResponse>(
                        "Amended reading is below the meter baseline billed by the original invoice.",
                        new List<ApiErrorDetail>
                        {
                            new ApiErrorDetail
                            {
                                Field = "monoReading/colourReading",
                                ErrorCode = "ReadingRegression",
                                Message = string.Format("Meter type {0}: baseline {1}, amended {2}.", cfg.AcMRMeterTypeID, old.MRLastMeter, newReadingForType)
                            }
                        });
                }
            }

            // Tax, ship-to and location are derived exactly as in POST, so the rebuilt invoice is
            // priced and addressed the same way.
            var tax = _tax.Derive(Db, machine.AcCustomerID, machine.AcCompanyID);
            var ssTaxCode = MeterStockTaxResolver.ResolveSstSupplyTaxCode(Db, machine.AcCompanyID, machine.AcStockID, machine.AcStockUOMID);
            var itemTaxTypeStock = MeterStockTaxResolver.ResolveItemTaxTypeId(Db, machine.AcCompanyID, machine.AcStockID, machine.AcStockUOMID);
            var itemTaxTypeId = !string.IsNullOrEmpty(itemTaxTypeStock) ? itemTaxTypeStock : tax.ItemTaxTypeId;
            var ship = _addr.ResolveStockShipTo(Db, machine.AcCompanyID, machine.AcStockID, machine.AcStockUOMID);
            var locationId = Db.Scalar<string>("SELECT TOP 1 AcLocationID FROM AcLocation WHERE AcCompanyID = @co",
                new { co = machine.AcCompanyID });
            if (string.IsNullOrEmpty(locationId))
                return ApiResponseFactory.ServerError<UpdateMeterReadingResponse>(
                    "No location found for company '" + machine.AcCompanyID + "'.");

            // Checked before anything destructive: a non-null reason routes to a reading-only
            // amendment and leaves the invoice untouched apart from the PendingReview flag.
            string blocker = GetRebuildBlocker(invoiceId, machine);
            if (blocker != null)
                return AmendReadingOnly(reading, newMono, newColour, prevMono, prevColour, request.amendmentReason, clientId, now,
                    flagPendingReview: true, invoiceStatusOut: "PendingReview", note: blocker);

            // Each type's baseline is the old invoice's MRLastMeter, and types absent from the old
            // invoice return null, which BuildMeterLines skips. The period comes from the old
            // lines and the discount from the stored reading.
            var lines = BuildMeterLines(machine, configs,
                cfg => { OldMeterLine o; return byType.TryGetValue(cfg.AcMRMeterTypeID, out o) ? (int?)o.MRLastMeter : null; },
                newMono, newColour, periodFrom, periodTo,
                itemTaxTypeId, MeterReadingApiSettings.ApplyCustomerTaxCode() ? tax.TaxCode : ssTaxCode, tax.PriceInclusiveTax, reading.Discount);
            // No config type matches an old line, so no line was built; the invoice is kept and
            // flagged instead.
            if (lines.Count == 0)
                return AmendReadingOnly(reading, newMono, newColour, prevMono, prevColour, request.amendmentReason, clientId, now,
                    flagPendingReview: true, invoiceStatusOut: "PendingReview", note: "no active meter-type config matches the original invoice lines");

            // The lines keep the original document number so the regenerated invoice replaces the
            // old one under the same id.
            foreach (var ln in lines) ln.AcCusInvoiceMID = invoiceId;
            decimal invoiceTotal = lines.Sum(d => d.ItemTotalPrice);
            // Dated with the stored reading date so the rebuilt invoice keeps the original
            // document date.
            var invoiceRequest = new CreateCustomerInvoiceSimple
            {
                CustomerInvoice = new CustomerInvoiceSimple
                {
                    DocumentHeader = new AcCusInvoiceMSimple
                    {
                        AcCusInvoiceMID = invoiceId,
                        AcCustomerID = machine.AcCustomerID,
                        AcLocationID = locationId,
                        DocumentDate = reading.ReadingDate,
                        DocumentNetAmount = invoiceTotal,
                        DocumentCentBalance = 0,
                        DocumentFinalAmount = invoiceTotal,
                        EditDate = now,
                        ShipToAddress1 = ship?.Address1,
                        ShipToAddress2 = ship?.Address2,
                        ShipToAddress3 = ship?.Address3,
                        ShipToAddress4 = ship?.Address4,
                        ShipToPhone1 = ship?.Phone1,
                        ShipToContact1 = ship?.Contact1
                    },
                    DocumentDetails = lines
                }
            };

            // Un-post the old invoice only once the replacement is fully
            // prepared; then regenerate under the same document number.
            try { Db.ExecuteSql("EXEC dbo.pfPostCusInvoiceDelete @DocumentNumber", new { DocumentNumber = invoiceId }); }
            catch (Exception ex)
            {
                // The un-post failed before any delete, so the invoice and the reading are
                // unchanged.
                return ApiResponseFactory.ServerError<UpdateMeterReadingResponse>(
                    "Could not un-post invoice " + invoiceId + "; amendment NOT applied. " + ex.Message);
            }

            // Remove the invoice header+lines and roll the meter baselines
            // back to the old readings, atomically.
            using (var trans = Db.OpenTransaction())
            {
                // Lines are deleted before the header, inside one transaction.
                Db.ExecuteSql("DELETE FROM AcCusInvoiceD WHERE AcCusInvoiceMID = @id", new { id = invoiceId });
                // The header goes once its lines are gone.
                Db.ExecuteSql("DELETE FROM AcCusInvoiceM WHERE AcCusInvoiceMID = @id", new { id = invoiceId });
                // Roll back the baseline of every meter type the old invoice billed.
                foreach (var old in byType.Values)
                {
                    // Only config rows still pointing at this invoice are reset. MRLastMeter goes
                    // back to the old baseline and MRLastBilling to the old bill-from date.
                    Db.ExecuteSql(@"UPDATE AcStockMeterReading
                          SET MRLastMeter = @lastMeter, MRLastBilling = @lastBilling, AcCusInvoiceMID = NULL
                          WHERE AcCompanyID = @co AND AcStockID = @s AND AcStockUOMID = @u
                            AND AcMRMeterTypeID = @mt AND AcCusInvoiceMID = @inv",
                        new { lastMeter = old.MRLastMeter, lastBilling = (DateTime?)old.MRBillDateFrom, co = machine.AcCompanyID, s = machine.AcStockID, u = machine.AcStockUOMID, mt = old.AcMRMeterTypeID, inv = invoiceId });
                }
                // From here the old invoice no longer exists, so a failed regeneration still has
                // to save the reading.
                trans.Commit();
            }

            ApiResponse<CreateCustomerInvoiceSimpleResponse> invoiceResult;
            using (var service = base.ResolveService<CustomerInvoicesSimpleService>())
            {
                // Posts the rebuilt invoice under the original number.
                invoiceResult = service.Post(invoiceRequest);
            }
            if (invoiceResult == null || !invoiceResult.Success)
            {
                // Regeneration failed after the un-post — the amended reading
                // must still be saved or the caller is left with a new value
                // (echoed back from the request) that was never persisted.
                PersistAmendedReading(reading, newMono, newColour, prevMono, prevColour, request.amendmentReason, clientId, now, newInvoiceId: null);
                // The reading keeps its old AcInvoiceID, because a null newInvoiceId leaves that
                // field alone; the meter baselines stay rolled back.
                return ApiResponseFactory.ServerError<UpdateMeterReadingResponse>(
                    "Invoice " + invoiceId + " was un-posted for rebuild but the regeneration failed — the amended reading is saved; resubmit via POST /api/meter-readings to bill it again. " + invoiceResult?.Message,
                    invoiceResult?.Errors);
            }

            // Persist the amended reading + audit.
            PersistAmendedReading(reading, newMono, newColour, prevMono, prevColour, request.amendmentReason, clientId, now, newInvoiceId: invoiceId);

            // Recomputes units against the old baselines after the reading is persisted. For
            // example, colour 5300 against a baseline of 5000 gives 300. Types missing from the
            // old invoice leave their units unchanged.
            foreach (var cfg in configs)
            {
                OldMeterLine old;
                if (!byType.TryGetValue(cfg.AcMRMeterTypeID, out old)) continue;
                // Stores colour units from the colour baseline; the mono branch uses the mono
                // baseline.
                if (IsColourMeterType(cfg.AcMRMeterTypeID)) reading.ColourUnits = newColour - old.MRLastMeter;
                else reading.MonoUnits = newMono - old.MRLastMeter;
            }
            // A second write, outside the persistence transaction, that stores the recomputed
            // units.
            Db.Update(reading);

            // Sent after every write; a failure inside the notifier is swallowed and cannot undo
            // the amendment.
            NotifyAmendRecipients(reading, clientId, now, "invoice regenerated in place", request.amendmentReason);

            // Status "Generated" reflects the successful regeneration under the same invoice id.
            var response = new UpdateMeterReadingResponse
            {
                readingId = reading.AcReadingID,
                invoiceId = invoiceId,
                invoiceStatus = "Generated",
                monoReading = reading.MonoReading,
                colourReading = reading.ColourReading,
                amendmentReason = request.amendmentReason
            };
            // Success message names the invoice that was regenerated.
            return ApiResponseFactory.Success(response,
                "Meter reading amended; invoice " + invoiceId + " regenerated in place with the corrected values.");
        }

        // Returns why the original invoice can't be rebuilt in place (locked
        // e-invoice, no outstanding balance, or already partly matched), or
        // null when it is fully outstanding and untouched.
        private string GetRebuildBlocker(string invoiceId, MachineContext machine)
        {
            // Single returns null when the header row is missing; a null final amount reads as 0.
            var hdr = Db.Single<RebuildCheckCtx>(@"SELECT ISNULL(DocumentFinalAmount,0) AS DocumentFinalAmount, AcEInvoiceDocumentStatusID
                  FROM AcCusInvoiceM WHERE AcCusInvoiceMID = @id", new { id = invoiceId });
            // A missing header blocks the rebuild.
            if (hdr == null) return "original invoice not found";
            // Null becomes empty and whitespace is trimmed, so an absent status never matches the
            // checks below.
            var eInv = (hdr.AcEInvoiceDocumentStatusID ?? "").Trim();
            // An e-invoice status of "Valid" or "Submitted" (any case) blocks the rebuild.
            if (eInv.Equals("Valid", StringComparison.OrdinalIgnoreCase) || eInv.Equals("Submitted", StringComparison.OrdinalIgnoreCase))
                return "invoice e-invoice status is '" + eInv + "' (locked with LHDN) — handle manually in GalsaRo";

            // The customer's currency is passed to the outstanding-document procedure with the
            // customer and company.
            var cur = Db.Scalar<string>("SELECT AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @c",
                new { c = machine.AcCustomerID });
            var lines = Db.SqlList<pfapi70060GetCustomerOutstandingDocumentListing>(
                "EXEC dbo.pfapi70060GetCustomerOutstandingDocumentListing @AcCustomerID, @AcCurrencyID, @strAcCompanyID",
                new { AcCustomerID = machine.AcCustomerID, AcCurrencyID = cur, strAcCompanyID = machine.AcCompanyID });
            // The invoice must appear in the outstanding listing as a "Customer Invoice" with this
            // exact document number.
            var match = lines.FirstOrDefault(x => x.MatchType == "Customer Invoice" && x.MatchDocumentNo == invoiceId);
            if (match == null)
                return "invoice has no outstanding balance (already paid/credited) — billing team must credit/rebill manually";
            // For example, a final amount of 1000 with 600 outstanding has been partly matched and
            // is blocked; 1000 outstanding passes.
            if (match.ItemCurrencyAmount < hdr.DocumentFinalAmount)
                return "invoice is already matched by a receipt/credit note — billing team must handle manually";
            // Null means the invoice can be un-posted and rebuilt.
            return null;
        }

        // Amendment that changes no invoice (none, or a settled one the
        // billing team must handle): persist + audit + notify, flag the
        // invoice PendingReview when asked.
        private ApiResponse<UpdateMeterReadingResponse> AmendReadingOnly(AcMeterReading reading, decimal newMono, decimal newColour,
            decimal prevMono, decimal prevColour, string amendmentReason, string clientId, DateTime now,
            bool flagPendingReview, string invoiceStatusOut, string note)
        {
            // The reading update, its audit row and the optional PendingReview flag commit
            // together.
            using (var trans = Db.OpenTransaction())
            {
                // The caller's reading object is mutated, so the response and the notification see
                // the new values.
                reading.MonoReading = newMono;
                reading.ColourReading = newColour;
                Db.Update(reading);
                _audit.Write(Db, reading.AcReadingID, "Amended", clientId, now, prevMono, prevColour, amendmentReason);
                // The flag is set only when asked and only when the reading carries an invoice id.
                if (flagPendingReview && !string.IsNullOrEmpty(reading.AcInvoiceID))
                    Db.ExecuteSql("UPDATE AcCusInvoiceM SET Status = 'PendingReview' WHERE AcCusInvoiceMID = @id", new { id = reading.AcInvoiceID });
                // If any statement fails before the commit, none of the three writes is kept.
                trans.Commit();
            }
            // The outcome text prefers the note, then the status, then "amended".
            NotifyAmendRecipients(reading, clientId, now, note ?? invoiceStatusOut ?? "amended", amendmentReason);
            var response = new UpdateMeterReadingResponse
            {
                readingId = reading.AcReadingID,
                invoiceId = reading.AcInvoiceID,
                invoiceStatus = invoiceStatusOut,
                monoReading = reading.MonoReading,
                colourReading = reading.ColourReading,
                amendmentReason = amendmentReason
            };
            // For the no-invoice path the returned status is whatever was resolved, which may be
            // null.
            return ApiResponseFactory.Success(response, "Meter reading amended (" + note + ").");
        }

        // Persist newly-entered readings (and the regenerated invoice id) plus
        // the audit row. Used by the rebuild path so a regeneration failure
        // can't drop the caller's amended value.
        private void PersistAmendedReading(AcMeterReading reading, decimal newMono, decimal newColour,
            decimal prevMono, decimal prevColour, string amendmentReason, string clientId, DateTime now, string newInvoiceId)
        {
            // The update and the "Amended" audit row commit together.
            using (var trans = Db.OpenTransaction())
            {
                reading.MonoReading = newMono;
                reading.ColourReading = newColour;
                // The invoice link changes only when a new id is given; a null keeps the existing
                // link.
                if (newInvoiceId != null) reading.AcInvoiceID = newInvoiceId;
                Db.Update(reading);
                _audit.Write(Db, reading.AcReadingID, "Amended", clientId, now, prevMono, prevColour, amendmentReason);
                trans.Commit();
            }
        }

        /// <summary>
        /// Null or empty input is returned as is; for example, ("abcdef", 4) gives "abcd" and
        /// ("abc", 4) gives "abc".
        /// </summary>
        private static string Truncate(string s, int max)
        {
            return string.IsNullOrEmpty(s) ? s : (s.Length <= max ? s : s.Substring(0, max));
        }

        // GET /api/meter-readings
        [RequiredPermission("MeterReading-Transaction.GET")]
        public ApiResponse<GetMeterReadingsResponse> Get(GetMeterReadings request)
        {
            // Page defaults to 1; zero or negative values become 1.
            int page = request.page ?? 1;
            if (page < 1) page = 1;
            // Page size defaults to 50; a value below 1 becomes 50 and above 200 becomes 200, e.g.
            // 0→50 and 500→200.
            int pageSize = request.pageSize ?? 50;
            if (pageSize < 1) pageSize = 50;
            if (pageSize > 200) pageSize = 200;

            // Hold the parsed bounds; they are only used when the matching flag is true.
            DateTime fromD, toD;
            // Returns false for null or empty input, so only supplied but malformed dates cause
            // the error below.
            bool hasFrom = TryParseDate(request.fromDate, out fromD);
            bool hasTo = TryParseDate(request.toDate, out toD);
            // A wrong format in either bound rejects the whole request.
            if ((!string.IsNullOrEmpty(request.fromDate) && !hasFrom) || (!string.IsNullOrEmpty(request.toDate) && !hasTo))
                return ApiResponseFactory.ValidationError<GetMeterReadingsResponse>("Date must be in yyyy-MM-dd format.",
                    new List<ApiErrorDetail> { new ApiErrorDetail { Field = "fromDate/toDate", ErrorCode = "DateFormat", Message = "Use yyyy-MM-dd." } });

            // Each supplied filter is added to this query and combined with AND.
            var query = Db.From<AcMeterReading>();
            // A null or empty contract number leaves the query unfiltered by contract.
            if (!string.IsNullOrEmpty(request.contractNo))
                query.Where(x => x.ContractNo == request.contractNo);
            // Same for the TMSB number.
            if (!string.IsNullOrEmpty(request.tmsbNumber))
                query.Where(x => x.TMSBNumber == request.tmsbNumber);
            // Both bounds are inclusive and date-only, so toD is midnight of that day.
            if (hasFrom) query.Where(x => x.ReadingDate >= fromD);
            // A reading whose ReadingDate carries a time after midnight on the end date falls
            // outside the range.
            if (hasTo) query.Where(x => x.ReadingDate <= toD);

            // Counted before ordering and paging, so the total covers every match.
            int total = (int)Db.Count(query);
            // Newest reading date first, with creation time breaking ties.
            query.OrderByDescending(x => x.ReadingDate).ThenByDescending(x => x.CreatedAt);
            // For example, page 3 with a page size of 50 skips 100 rows and takes 50.
            query.Limit((page - 1) * pageSize, pageSize);

            // Returns the raw stored reading rows for this page.
            var items = Db.Select(query);
            // Rounded up; for example, 101 rows at 50 per page gives 3 pages and 0 rows gives 0.
            int totalPages = pageSize > 0 ? (int)Math.Ceiling((double)total / pageSize) : 0;

            // An empty result still returns success, with an empty list and 0 pages.
            var response = new GetMeterReadingsResponse
            {
                readings = items,
                totalRecords = total,
                totalPages = totalPages,
                page = page,
                pageSize = pageSize,
                nextPage = page < totalPages ? (int?)(page + 1) : null
            };
            // Always returns success once the date formats pass.
            return ApiResponseFactory.Success(response, "OK");
        }

        /// <summary>
        /// Build one invoice line per configured meter type. Baseline per type
        /// from <paramref name="baselineOf"/> (types without a baseline are
        /// skipped); a minimum-charge line follows a type's line when one is
        /// due, and a rental line is added when the machine carries rental fees.
        /// </summary>
        private List<AcCusInvoiceDSimple> BuildMeterLines(MachineContext machine, IEnumerable<MeterTypeConfig> configs,
            Func<MeterTypeConfig, int?> baselineOf, decimal monoReading, decimal colourReading,
            DateTime periodFrom, DateTime periodTo, string itemTaxTypeId, string taxCode, bool priceInclusiveTax,
            decimal discount)
        {
            // Lines are built in config order, with a units line followed by its minimum-charge
            // line when one is due; the rental line comes last.
            var lines = new List<AcCusInvoiceDSimple>();
            // Item numbers run across units, minimum-charge and rental lines, so they stay
            // sequential over the whole invoice.
            int itemNo = 0;
            // The discount is a single amount spread over the units lines only.
            decimal discountPool = discount;

            // Resolve the Minimum Charge stock + its Stock Tax / Item Tax Type.
            string mcStock = "", mcUom = "";
            string mcTaxType = null, mcSst = null;
            // Any failure in these lookups resets the minimum-charge stock to empty, so
            // minimum-charge lines are still added but carry no stock.
            try
            {
                // Null becomes empty and whitespace is trimmed.
                mcStock = (Db.Scalar<string>(
                    "SELECT AcStockIDMRMinimumCharge FROM AcCompanySystemSetting WHERE AcCompanyID = @co",
                    new { co = machine.AcCompanyID }) ?? "").Trim();
                // Same null-to-empty and trim rule for the minimum-charge UOM.
                mcUom = (Db.Scalar<string>(
                    "SELECT AcStockUOMIDMRMinimumCharge FROM AcCompanySystemSetting WHERE AcCompanyID = @co",
                    new { co = machine.AcCompanyID }) ?? "").Trim();
                // Tax details are resolved only when a minimum-charge stock is configured.
                if (!string.IsNullOrEmpty(mcStock))
                {
                    // The minimum-charge stock's item tax type is used on its own lines.
                    mcTaxType = MeterStockTaxResolver.ResolveItemTaxTypeId(Db, machine.AcCompanyID, mcStock, mcUom);
                    // Follows the same customer-versus-stock tax-code setting as the meter lines.
                    mcSst = MeterReadingApiSettings.ApplyCustomerTaxCode()
                        ? taxCode
                        : MeterStockTaxResolver.ResolveSstSupplyTaxCode(Db, machine.AcCompanyID, mcStock, mcUom);
                }
            }
            catch { mcStock = ""; }

            // GST-inclusive flag of the meter stock's AcStockCompany row, used
            // for extra lines that carry no stock of their own.
            string mcInc = (Db.Scalar<string>(
                @"SELECT StockIsGSTInclusive FROM AcStockCompany
                  WHERE AcCompanyID = @co AND AcStockID = @s AND AcStockUOMID = @u",
                new { co = machine.AcCompanyID, s = machine.AcStockID, u = machine.AcStockUOMID }) ?? "").Trim();
            // An empty flag becomes null, so those lines send no inclusive flag instead of an
            // empty string.
            if (mcInc.Length == 0) mcInc = null;

            // Each config with a baseline gives exactly one units line.
            foreach (var cfg in configs)
            {
                // A type without a baseline produces no line and does not use up the discount.
                var lastMeter = baselineOf(cfg);
                // Skips this config entirely.
                if (lastMeter == null) continue;

                // Colour types use the colour reading and every other type the mono reading; the
                // fraction is dropped by the cast.
                int newMeter = (int)(IsColourMeterType(cfg.AcMRMeterTypeID) ? colourReading : monoReading);
                // The calculator applies spoilage, the minimum copies and the charge day over the
                // period.
                var calc = _calc.Compute(
                    lastMeter: lastMeter.Value,
                    currentMeter: newMeter,
                    spoilePercent: cfg.MRSpoilePercent,
                    minCopies: cfg.MRMinCopies,
                    chargeDay: cfg.MRChargeDay,
                    minCharge: cfg.MRMinCharge,
                    calculationMethod: machine.MRCalculationMethod,
                    periodFrom: periodFrom,
                    periodTo: periodTo);

                // Quantity is the charged unit count, floored at 0.
                decimal qty = Math.Max(0, (decimal)calc.TotalCharge);
                // For example, 500 units at a price of 0.05 gives a gross of 25.
                decimal grossTotal = qty * cfg.Price;
                decimal lineDiscount = 0;
                // For example, a discount of 30 on a first line of 20 takes 20 and leaves 10 for
                // the next line.
                if (discountPool > 0)
                {
                    // A line's discount never exceeds its gross, so no line total goes negative.
                    lineDiscount = Math.Min(discountPool, grossTotal);
                    // Whatever is left moves on to the next units line.
                    discountPool -= lineDiscount;
                }

                // Incremented before each add, so numbering starts at 1.
                itemNo++;
                // The line records the old and new meters and the period, which a later amendment
                // reads back as baselines.
                lines.Add(new AcCusInvoiceDSimple
                {
                    AcCusInvoiceDID = Guid.NewGuid().ToString(),
                    ItemNo = itemNo,
                    AcStockID = machine.AcStockID,
                    AcStockUOMID = machine.AcStockUOMID,
                    ItemUnitPrice = cfg.Price,
                    ItemQuantity = qty,
                    ItemGrossTotal = grossTotal,
                    ItemDiscountAmount = lineDiscount,
                    ItemTotalPrice = grossTotal - lineDiscount,
                    ItemRemark1 = MeterRemarkFormatter.BuildMeterLineRemark(
                        machine.StockDescription1,
                        cfg.AcMRMeterTypeID,
                        machine.IsStockNotesAddToSales == "Y" ? machine.StockNotes : "",
                        periodFrom, periodTo, newMeter, lastMeter.Value, calc.Printed,
                        cfg.MRSpoilePercent, calc.Spoile, calc.BalanceAfterSpoil,
                        calc.MinCopiesCalc, calc.TotalCharge, machine.MRCalculationMethod),
                    MatchIsActive = "N",
                    MatchItemNo = 0,
                    AcEInvoiceItemTaxTypeID = itemTaxTypeId,
                    AcTaxID = taxCode,
                    ItemIsGSTInclusive = null,
                    AcMRMeterTypeID = cfg.AcMRMeterTypeID,
                    MRLastMeter = lastMeter.Value,
                    MRNewMeter = newMeter,
                    MRBillDateFrom = periodFrom,
                    MRBillDateTo = periodTo
                });

                // Monthly minimum charge as its own line after this type's
                // units line.
                if (calc.TotalMinCharge > 0)
                {
                    // With a minimum-charge stock the line uses that stock's tax details; without
                    // one it has no stock, uses the meter tax code and the meter stock's inclusive
                    // flag.
                    bool mcItemTax = !string.IsNullOrEmpty(mcStock);
                    // The minimum-charge line takes the next item number right after its units
                    // line.
                    itemNo++;
                    // A quantity of 1 at the full minimum charge, with no discount.
                    lines.Add(new AcCusInvoiceDSimple
                    {
                        AcCusInvoiceDID = Guid.NewGuid().ToString(),
                        ItemNo = itemNo,
                        AcStockID = mcItemTax ? mcStock : "",
                        AcStockUOMID = mcItemTax ? mcUom : "",
                        ItemUnitPrice = calc.TotalMinCharge,
                        ItemQuantity = 1m,
                        ItemGrossTotal = calc.TotalMinCharge,
                        ItemDiscountAmount = 0m,
                        ItemTotalPrice = calc.TotalMinCharge,
                        ItemRemark1 = "Monthly Minimum Charge",
                        MatchIsActive = "N",
                        MatchItemNo = 0,
                        AcEInvoiceItemTaxTypeID = mcItemTax ? mcTaxType : null,
                        AcTaxID = mcItemTax ? mcSst : taxCode,
                        ItemIsGSTInclusive = mcItemTax ? null : mcInc
                    });
                }
            }

            // The rental line is added once per invoice, only when the machine's rental fee is
            // positive.
            if (machine.MRRentalFees > 0)
            {
                // Defaults leave the rental line stock-less if no rental stock is configured.
                string rs = "", ru = "";
                // These stay null when no rental stock is configured.
                string rTaxType = null, rSst = null;
                // Any lookup failure resets the rental stock to empty, as for the minimum charge.
                try
                {
                    // Null becomes empty and whitespace is trimmed.
                    rs = (Db.Scalar<string>(
                        "SELECT AcStockIDMRRental FROM AcCompanySystemSetting WHERE AcCompanyID = @co",
                        new { co = machine.AcCompanyID }) ?? "").Trim();
                    // Same rule for the rental UOM.
                    ru = (Db.Scalar<string>(
                        "SELECT AcStockUOMIDMRRental FROM AcCompanySystemSetting WHERE AcCompanyID = @co",
                        new { co = machine.AcCompanyID }) ?? "").Trim();
                    // Tax details are resolved only when a rental stock is configured.
                    if (!string.IsNullOrEmpty(rs))
                    {
                        // The rental stock's own item tax type.
                        rTaxType = MeterStockTaxResolver.ResolveItemTaxTypeId(Db, machine.AcCompanyID, rs, ru);
                        // Follows the same customer-versus-stock tax-code setting.
                        rSst = MeterReadingApiSettings.ApplyCustomerTaxCode()
                            ? taxCode
                            : MeterStockTaxResolver.ResolveSstSupplyTaxCode(Db, machine.AcCompanyID, rs, ru);
                    }
                }
                catch { rs = ""; }

                // A rental stock decides whether the line carries stock tax or falls back to the
                // meter tax code and inclusive flag.
                bool rentalItemTax = !string.IsNullOrEmpty(rs);
                // Rental is numbered after every meter and minimum-charge line.
                itemNo++;
                // A quantity of 1 at the full rental fee, with no discount.
                lines.Add(new AcCusInvoiceDSimple
                {
                    AcCusInvoiceDID = Guid.NewGuid().ToString(),
                    ItemNo = itemNo,
                    AcStockID = rentalItemTax ? rs : "",
                    AcStockUOMID = rentalItemTax ? ru : "",
                    ItemUnitPrice = machine.MRRentalFees,
                    ItemQuantity = 1m,
                    ItemGrossTotal = machine.MRRentalFees,
                    ItemDiscountAmount = 0m,
                    ItemTotalPrice = machine.MRRentalFees,
                    ItemRemark1 = "Rental fees",
                    MatchIsActive = "N",
                    MatchItemNo = 0,
                    AcEInvoiceItemTaxTypeID = rentalItemTax ? rTaxType : null,
                    AcTaxID = rentalItemTax ? rSst : taxCode,
                    ItemIsGSTInclusive = rentalItemTax ? null : mcInc
                });
            }

            // May be empty when no config had a baseline and there is no rental fee.
            return lines;
        }

        // In-app notification to the company's amendment recipients (best-effort).
        private void NotifyAmendRecipients(AcMeterReading reading, string clientId, DateTime now, string outcome, string amendmentReason)
        {
            // Any exception is swallowed, so notification never affects the amendment result.
            try
            {
                // Re-resolved from the reading, since callers pass only the reading.
                var machine = _machine.Resolve(Db, reading.TMSBNumber, reading.ContractNo);
                // No machine means no company to notify, so nothing is sent.
                if (machine == null) return;
                // Used for both the setting lookup and the recipient query.
                var companyId = machine.AcCompanyID;

                // Null becomes empty and whitespace is trimmed.
                var enabled = (Db.Scalar<string>(
                    "SELECT IsEnableMRAPINotification FROM AcCompanySystemSetting WHERE AcCompanyID = @co",
                    new { co = companyId }) ?? "").Trim();
                // Notifications are sent only when the company flag is "Y" (any case).
                if (!string.Equals(enabled, "Y", StringComparison.OrdinalIgnoreCase)) return;

                // Only active in-app recipients with a non-blank user id.
                var recipients = Db.Select<AcMRNotificationRecipient>(
                    @"AcCompanyID = @co AND IsActive = 'Y' AND IsNotifyInApp = 'Y'
                      AND AcUserID IS NOT NULL AND LTRIM(RTRIM(AcUserID)) <> ''",
                    new { co = companyId });
                // No recipients means no messages.
                if (recipients == null || recipients.Count == 0) return;

                // The invoice part and the reason part are omitted when empty; the counts use
                // thousands separators with no decimals.
                string message = "Meter reading amended via API by '" + clientId + "'. " +
                    (string.IsNullOrEmpty(reading.AcInvoiceID) ? "" : "Invoice " + reading.AcInvoiceID + ". ") +
                    string.Format("New mono: {0:n0}, colour: {1:n0}. ", reading.MonoReading, reading.ColourReading) +
                    "Outcome: " + outcome + "." +
                    (string.IsNullOrEmpty(amendmentReason) ? "" : " Reason: " + amendmentReason);
                // One message row per recipient.
                foreach (var r in recipients)
                {
                    // Each insert stands alone; a failure stops the remaining recipients and is
                    // swallowed.
                    Db.Insert(new AcMessage
                    {
                        AcMessageID = Guid.NewGuid().ToString(),
                        AcUserID = r.AcUserID,
                        MessageDate = now.Date,
                        MessageDateTime = now,
                        MessageType = "Meter Reading Amendment Notification",
                        MessageFolder = "Meter Reading Amendment Notification",
                        Message = message,
                        IsRead = "N",
                        DocumentType = "Invoice",
                        DocumentNumber = reading.AcInvoiceID,
                        DocumentDate = now.Date,
                        CreateBy = "SYSTEM",
                        CreateDate = now,
                        EditBy = "SYSTEM",
                        EditDate = now,
                        Stamp = 0
                    });
                }
            }
            catch { }
        }

        private static bool TryParseDate(string s, out DateTime d)
        {
            // Exact yyyy-MM-dd format with invariant culture; null, empty or other formats return
            // false.
            return DateTime.TryParseExact(s, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d);
        }

        // Reserve the next running number after the document.
        private void ReserveDocumentNumber(string acDocumentAsId, string companyId, DateTime documentDate)
        {
            // A command built by hand calls the next-number procedure with four named parameters.
            var cmd = Db.CreateCommand();
            // The procedure receives the document type, the numbering id, the company and the
            // document date.
            cmd.CommandText = "EXEC dbo.pfSetSystemDocumentNextNumber @AcDocumentDID, @AcDocumentAsID, @AcCompanyID, @DocumentDate";
            // Plain-text EXEC rather than a stored-procedure command type.
            cmd.CommandType = System.Data.CommandType.Text;
            // The same document type id used when the number was resolved.
            cmd.Parameters.Add(Db.CreateParam("AcDocumentDID", CusInvoiceDocumentDID, null));
            // A null numbering id is sent as an empty string.
            cmd.Parameters.Add(Db.CreateParam("AcDocumentAsID", acDocumentAsId ?? "", null));
            // The company the number was allocated for.
            cmd.Parameters.Add(Db.CreateParam("AcCompanyID", companyId, null));
            // The reading date, as used when the number was resolved.
            cmd.Parameters.Add(Db.CreateParam("DocumentDate", documentDate, null));
            // Called while the per-company lock is still held.
            cmd.ExecNonQuery();
        }

        /// <summary>
        /// Colour when the meter type name contains COL / CLR / COLOR / COLOUR;
        /// otherwise mono.
        /// </summary>
        private static bool IsColourMeterType(string meterTypeId)
        {
            // A null or empty id counts as mono.
            if (string.IsNullOrEmpty(meterTypeId)) return false;
            // Upper-cased, so the matching ignores case.
            var s = meterTypeId.ToUpperInvariant();
            // Any id containing "COL" or "CLR" counts as colour, e.g. "A3COLOUR" is colour and
            // "MONO" is not; "COLOR" and "COLOUR" already contain "COL".
            return s.Contains("COL") || s.Contains("CLR") || s.Contains("COLOR") || s.Contains("COLOUR");
        }

        // Narrow rows for the rebuild prechecks
        private class OldMeterLine
        {
            /// <summary>
            /// The meter type that keys the baseline dictionary.
            /// </summary>
            public string AcMRMeterTypeID { get; set; }
            /// <summary>
            /// A null baseline in the invoice line arrives as 0 through ISNULL.
            /// </summary>
            public int MRLastMeter { get; set; }
            /// <summary>
            /// Becomes the rebuild's period start and the rolled-back MRLastBilling.
            /// </summary>
            public DateTime? MRBillDateFrom { get; set; }
            /// <summary>
            /// Becomes the rebuild's period end.
            /// </summary>
            public DateTime? MRBillDateTo { get; set; }
        }

        /// <summary>
        /// The header fields the rebuild blocker needs.
        /// </summary>
        private class RebuildCheckCtx
        {
            /// <summary>
            /// ISNULL makes a missing amount 0.
            /// </summary>
            public decimal DocumentFinalAmount { get; set; }
            /// <summary>
            /// Trimmed and compared case-insensitively by the blocker.
            /// </summary>
            public string AcEInvoiceDocumentStatusID { get; set; }
        }

        /// <summary>
        /// Maps each FluentValidation failure to a detail with its property name, message and error
        /// code.
        /// </summary>
        private ApiResponse<CreateMeterReadingResponse> ReturnValidationError(ValidationResult validateResult,
            string message = "Validation failed.")
        {
            // Wraps the mapped failures in a validation error carrying the given message.
            return ApiResponseFactory.ValidationError<CreateMeterReadingResponse>(message,
                validateResult.Errors.Select(x => new ApiErrorDetail
                {
                    Field = x.PropertyName,
                    Message = x.ErrorMessage,
                    ErrorCode = x.ErrorCode
                }).ToList());
        }
    }
}
