/*
 * Serves the invoice endpoints: voiding one invoice, reading one invoice with its detail lines,
 * and two paged invoice lists. A void runs in a fixed order: validate, load the header, reject
 * Voided or Settled, resolve the owning user, build a plan with CreditNoteVoidEngine, post the
 * credit note, then finalize and write meter-reading audit rows in one transaction. The two list
 * endpoints build a SqlExpression and share their helpers. ClampPageSize and TryDate check the
 * input, TryFilterByContract may end the request early with an empty page, and Paginate counts,
 * orders, pages and fills in missing statuses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using ServiceStack.FluentValidation.Results;
using ServiceStack.OrmLite;
using SelreVik.ServiceInterface.Engines;
using SelreVik.ServiceModel.Types.CustomerInvoice;
using SelreVik.ServiceModel.Types.MeterReading;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public partial class InvoicesService : Service
    {
        /// <summary>
        /// Audit actor used when there is no session; it is not the user that owns the credit note.
        /// </summary>
        private const string ApiUser = "WEB API";
        /// <summary>
        /// One engine per service instance; the same instance builds the plan in Prepare and
        /// completes it in FinalizeAfterPost.
        /// </summary>
        private readonly CreditNoteVoidEngine _cnVoid = new CreditNoteVoidEngine();

        // ------------------------------------------------------------------
        // POST /api/invoices/void
        // ------------------------------------------------------------------
        [RequiredPermission("Invoice-Transaction.VOID")]
        public ApiResponse<VoidInvoiceResponse> Post(VoidInvoiceRequest request)
        {
            const int tout = 600;
            // ADO.NET command timeouts are in seconds, so every command on Db in this request may
            // run up to ten minutes.
            OrmLiteConfig.SetCommandTimeout(Db, tout);
            // One timestamp is shared by the plan, the finalize step, every audit row and the
            // response, so they all carry the same time.
            var now = DateTime.Now;
            // When there is no session, the audit actor falls back to "WEB API". The actor is kept
            // apart from the GalsaRo user that raises the credit note.
            var apiUser = GetSession(false)?.UserAuthName ?? ApiUser;
            // Keeps the audit actor to at most 36 characters; a 40-character name keeps its first
            // 36.
            if (apiUser != null && apiUser.Length > 36) apiUser = apiUser.Substring(0, 36);

            // Each failed rule becomes one ApiErrorDetail, and nothing is read or written before
            // this check passes.
            var v = new VoidInvoiceRequest_Validator().Validate(request);
            if (!v.IsValid)
                return ApiResponseFactory.ValidationError<VoidInvoiceResponse>("Validation failed.",
                    v.Errors.Select(x => new ApiErrorDetail { Field = x.PropertyName, Message = x.ErrorMessage, ErrorCode = x.ErrorCode }).ToList());

            var header = Db.SingleById<AcCusInvoiceMSimple>(request.Id);          // primary-key lookup
            if (header == null)
                return ApiResponseFactory.NotFound<VoidInvoiceResponse>("Invoice '" + request.Id + "' not found.");

            // A null or empty status counts as "Generated". The comparison ignores case, so
            // "voided" or "SETTLED" also returns 409.
            var status = string.IsNullOrEmpty(header.Status) ? "Generated" : header.Status;
            if (string.Equals(status, "Voided", StringComparison.OrdinalIgnoreCase)
                || string.Equals(status, "Settled", StringComparison.OrdinalIgnoreCase))
                return ApiResponseFactory.Fail<VoidInvoiceResponse>(409, "Conflict",
                    "Invoice '" + request.Id + "' is already " + status + "; cannot void.");

            // This GalsaRo user owns the credit note. The session user is only written to the
            // audit trail.
            var user = GalsaRoUserResolver.Resolve(Db);
            // Returns a 500 before any write when no owning user can be resolved.
            if (string.IsNullOrEmpty(user))
                return ApiResponseFactory.ServerError<VoidInvoiceResponse>(
                    "No GalsaRo user found in AcUser. Create a user (e.g. 'WEB API') in GalsaRo, or set appSetting 'MeterReadingApi.GalsaRoUserID' to an existing AcUserID.");

            // Prepare runs before anything is written, and its ErrorCode picks the HTTP answer:
            // 404, 409, or 500 for any other code.
            CreditNoteVoidEngine.Plan plan = _cnVoid.Prepare(Db, request.Id, request.voidReason, user, now);
            if (plan.Error != null)
            {
                if (plan.ErrorCode == "NotFound") return ApiResponseFactory.NotFound<VoidInvoiceResponse>(plan.Error);
                if (plan.ErrorCode == "NoOutstanding" || plan.ErrorCode == "AlreadyMatched" || plan.ErrorCode == "EInvoiceSubmitted")
                    return ApiResponseFactory.Fail<VoidInvoiceResponse>(409, "Conflict", plan.Error);
                return ApiResponseFactory.ServerError<VoidInvoiceResponse>(plan.Error);
            }

            // The credit note is posted through the resolved service outside the transaction
            // below. If that call throws, the method returns at once and the finalize and audit
            // steps never run.
            try
            {
                using (var cnSvc = ResolveService<CustomerCreditNotesSimpleService>())
                {
                    cnSvc.Post(plan.CreateRequest);
                }
            }
            catch (Exception ex)
            {
                // Credit note couldn't be created -> do NOT void.
                return ApiResponseFactory.ServerError<VoidInvoiceResponse>("Credit note creation failed; invoice NOT voided. " + ex.Message);
            }

            // Credit note is confirmed. Finish + void + audit atomically.
            using (var tran = Db.OpenTransaction())
            {
                // Finalize and audit share one transaction; if either throws before Commit,
                // disposing the uncommitted transaction rolls it back.
                _cnVoid.FinalizeAfterPost(Db, plan, apiUser, request.voidReason, now);

                // Writes one audit row for each meter reading linked to this invoice, and none
                // when no reading points at it.
                foreach (var reading in Db.Select<AcMeterReading>(x => x.AcInvoiceID == request.Id))
                    Db.Insert(new AcMeterReadingAuditLog
                    {
                        AcAuditID = Guid.NewGuid().ToString(),
                        AcReadingID = reading.AcReadingID,
                        Action = "InvoiceVoided",
                        AmendmentReason = Truncate(request.voidReason + " (CN " + plan.CreditNoteNo + ")", 500),
                        ActionAt = now,
                        ActionBy = apiUser
                    });

                tran.Commit();
            }

            // creditNoteApplied comes from the plan's AppliedAmount.
            var data = new VoidInvoiceResponse
            {
                invoiceId = request.Id,
                status = "Voided",
                voidedAt = now,
                voidReason = request.voidReason,
                creditNoteId = plan.CreditNoteNo,
                creditNoteApplied = plan.AppliedAmount
            };
            return ApiResponseFactory.Success(data, "Invoice voided; credit note " + plan.CreditNoteNo + " issued and knocked off.");
        }

        /// <summary>
        /// Returns null or empty strings unchanged and cuts longer text to max, so a 600-character
        /// reason keeps its first 500.
        /// </summary>
        private static string Truncate(string s, int max) => string.IsNullOrEmpty(s) ? s : (s.Length <= max ? s : s.Substring(0, max));

        // ------------------------------------------------------------------
        // GET /api/invoices/{id}
        // ------------------------------------------------------------------
        [RequiredPermission("Invoice-Transaction.GET")]
        public ApiResponse<GetInvoiceResponse> Get(GetInvoice request)
        {
            // Unlike the void path, the status is not checked here, so voided invoices can still
            // be read.
            var header = Db.SingleById<AcCusInvoiceMSimple>(request.Id);   // primary-key lookup
            if (header == null)
                return ApiResponseFactory.NotFound<GetInvoiceResponse>("Invoice '" + request.Id + "' not found.");

            // The default status is set only on the returned object and is never saved.
            if (string.IsNullOrEmpty(header.Status))
                header.Status = "Generated"; // Status column may be null

            // The detail lines are sorted in memory after the select.
            var lines = Db.Select<AcCusInvoiceDSimple>(d => d.AcCusInvoiceMID == request.Id)
                .OrderBy(d => d.ItemNo)
                .ToList();

            var data = new GetInvoiceResponse { invoice = header, details = lines };
            return ApiResponseFactory.Success(data, "OK");
        }

        // ------------------------------------------------------------------
        // GET /api/invoices?contractNo=&status=&fromDate=&toDate=&page=&pageSize=
        // ------------------------------------------------------------------
        [RequiredPermission("Invoice-Transaction.GET")]
        public ApiResponse<InvoiceListResponse> Get(GetInvoices request)
        {
            // A missing page becomes 1, and 0 or a negative page is raised to 1.
            var page = request.page.GetValueOrDefault(1);
            if (page < 1) page = 1;
            var pageSize = ClampPageSize(request.pageSize);

            DateTime fromD, toD;
            var fromOk = TryDate(request.fromDate, out fromD);
            var toOk = TryDate(request.toDate, out toD);
            // An empty date means no bound, while a non-empty date that fails to parse is a
            // validation error.
            if ((!string.IsNullOrEmpty(request.fromDate) && !fromOk)
                || (!string.IsNullOrEmpty(request.toDate) && !toOk))
            {
                return ApiResponseFactory.ValidationError<InvoiceListResponse>("Date must be in yyyy-MM-dd format.",
                    new List<ApiErrorDetail> { new ApiErrorDetail { Field = "fromDate/toDate", ErrorCode = "DateFormat", Message = "Use yyyy-MM-dd." } });
            }

            var q = Db.From<AcCusInvoiceMSimple>();
            if (fromOk) q.Where(x => x.DocumentDate >= fromD);
            // toD is parsed as midnight, so the upper bound is the start of that day.
            if (toOk) q.Where(x => x.DocumentDate <= toD);
            if (!string.IsNullOrEmpty(request.status))
                q.Where(x => x.Status == request.status);
            else
                q.Where(x => x.Status == null || x.Status != "Voided"); // default: hide voided invoices

            ApiResponse<InvoiceListResponse> err;
            // When the contract has no invoices, err holds a ready empty page and is returned as
            // is.
            if (!TryFilterByContract(request.contractNo, q, out err, page, pageSize)) return err;

            return Paginate(q, page, pageSize);
        }

        // ------------------------------------------------------------------
        // GET /api/invoices/pending-review?flagDate=&contractNo=&page=&pageSize=
        // ------------------------------------------------------------------
        [RequiredPermission("Invoice-Transaction.GET")]
        public ApiResponse<InvoiceListResponse> Get(GetPendingReviewInvoices request)
        {
            // Page and page size follow the same rules as the general list.
            var page = request.page.GetValueOrDefault(1);
            if (page < 1) page = 1;
            var pageSize = ClampPageSize(request.pageSize);

            DateTime flagD;
            var flagOk = TryDate(request.flagDate, out flagD);
            if (!string.IsNullOrEmpty(request.flagDate) && !flagOk)
            {
                return ApiResponseFactory.ValidationError<InvoiceListResponse>("flagDate must be in yyyy-MM-dd format.",
                    new List<ApiErrorDetail> { new ApiErrorDetail { Field = "flagDate", ErrorCode = "DateFormat", Message = "Use yyyy-MM-dd." } });
            }

            var q = Db.From<AcCusInvoiceMSimple>()
                .Where(x => x.Status == "PendingReview");
            // flagD is midnight, so this matches only DocumentDate values at exactly that instant.
            if (flagOk) q.Where(x => x.DocumentDate == flagD);

            ApiResponse<InvoiceListResponse> err;
            if (!TryFilterByContract(request.contractNo, q, out err, page, pageSize)) return err;

            return Paginate(q, page, pageSize);
        }

        private ApiResponse<InvoiceListResponse> Paginate(SqlExpression<AcCusInvoiceMSimple> q, int page, int pageSize)
        {
            // The count runs before ordering and Limit are added, so totalRecords covers every
            // matching row and not just this page.
            var total = (int)Db.Count(q);

            q.OrderByDescending(x => x.DocumentDate);
            // Page 3 with a page size of 50 skips 100 rows and takes 50.
            q.Limit((page - 1) * pageSize, pageSize);

            var list = Db.Select(q);
            foreach (var inv in list)
                if (string.IsNullOrEmpty(inv.Status)) inv.Status = "Generated";
            // With 101 rows and a page size of 50, Ceiling(2.02) gives 3 pages.
            var totalPages = pageSize > 0 ? (int)Math.Ceiling(total / (double)pageSize) : 0;

            var data = new InvoiceListResponse
            {
                invoices = list,
                totalRecords = total,
                totalPages = totalPages,
                page = page,
                pageSize = pageSize,
                nextPage = page < totalPages ? (int?)(page + 1) : null
            };

            return ApiResponseFactory.Success(data, "OK");
        }

        /// <summary>
        /// Narrows the query to the invoices raised from meter readings of the given contract. With no
        /// contract it adds nothing; a contract with no invoices answers an empty page at once.
        /// </summary>
        private bool TryFilterByContract(string contractNo, SqlExpression<AcCusInvoiceMSimple> q, out ApiResponse<InvoiceListResponse> err, int page, int pageSize)
        {
            err = null;
            // With no contract the query is left unchanged and the caller goes on.
            if (string.IsNullOrEmpty(contractNo)) return true;
            // Invoice ids come from the meter readings of the contract; empty ids are dropped and
            // duplicates removed before the IN list is built.
            var ids = Db.Select<AcMeterReading>(x => x.ContractNo == contractNo)
                .Where(r => !string.IsNullOrEmpty(r.AcInvoiceID)).Select(r => r.AcInvoiceID).Distinct().ToList();
            if (ids.Count > 0)
            {
                q.Where(x => Sql.In(x.AcCusInvoiceMID, ids));
                return true;
            }
            // No matching invoice gives a successful empty page, not a 404. Returning false tells
            // the caller to send err.
            err = ApiResponseFactory.Success(new InvoiceListResponse
            {
                invoices = new List<AcCusInvoiceMSimple>(),
                totalRecords = 0,
                totalPages = 0,
                page = page,
                pageSize = pageSize,
                nextPage = null
            }, "OK");
            return false;
        }

        private static int ClampPageSize(int? requested)
        {
            // Null or values below 1 become 50, and values above 200 are capped at 200.
            var ps = requested.GetValueOrDefault(50);
            if (ps < 1) ps = 50;
            if (ps > 200) ps = 200;
            return ps;
        }

        private static bool TryDate(string s, out DateTime d)
        {
            // Only the exact yyyy-MM-dd form in the invariant culture is accepted. Null or empty
            // input returns false with d set to default.
            return DateTime.TryParseExact(s, "yyyy-MM-dd",
                System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out d);
        }
    }
}
