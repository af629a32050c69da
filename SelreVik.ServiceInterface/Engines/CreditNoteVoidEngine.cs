/*
 * Voids a customer invoice in two phases around a credit-note post that the caller makes. Prepare
 * reads the invoice header and its lines in ItemNo order. It stops on a missing invoice, a Valid
 * or Submitted e-invoice status, no lines, no outstanding entry, or outstanding below the final
 * amount; otherwise it takes the next credit-note number and builds a request that mirrors the
 * lines and knocks off the invoice. Failures come back in Plan.Error and Plan.ErrorCode rather
 * than as exceptions. FinalizeAfterPost takes the same Plan, reserves the number, marks the
 * invoice Voided and writes the captured meter baselines back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.Types.CustomerCreditNote;

namespace SelreVik.ServiceInterface.Engines
{
    // Voids a sales invoice by issuing a fully-knocked-off Customer Credit Note that
    // REVERSES the invoice.
    //
    //   Prepare(...)  - evaluates knock-off eligibility, reads live lines + meter
    //                   baselines, fetches the next CN number (pfGetSystemDocument),
    //                   and BUILDS the CreateCustomerCreditNoteSimple request.
    //   (the caller posts that request inside the SAME IDbTransaction)
    //   FinalizeAfterPost(...) - marks the invoice Voided and reverses meter readings.
    //
    // The reversed meter rows are unlinked from the invoice (AcCusInvoiceMID = NULL).
    // The debtor knock-off uses the pfapi70060 "Customer Invoice" outstanding listing.
    public class CreditNoteVoidEngine
    {
        public const string CreditNoteDocumentDID = "2070"; // Customer Credit Note
        /// <summary>
        /// Compared with case-sensitive == against the listing's MatchType, and written unchanged
        /// as the knock-off row's MatchType, so both uses must keep the exact spelling.
        /// </summary>
        public const string MatchTypeCustomerInvoice = "Customer Invoice";

        // The request to POST + bookkeeping computed at prepare time.
        public class Plan
        {
            public string InvoiceId { get; set; }
            public string CreditNoteNo { get; set; }        // populated on success
            public string AcDocumentAsID { get; set; }      // needed for the number reservation
            public string AcCompanyID { get; set; }
            public DateTime DocumentDate { get; set; }
            public decimal AppliedAmount { get; set; }     // = min(outstanding, final)
            public decimal UnappliedAmount { get; set; }   // = final - AppliedAmount (>= 0)
            public CreateCustomerCreditNoteSimple CreateRequest { get; set; }
            public List<MeterLineBaseline> MeterLines { get; set; } = new List<MeterLineBaseline>();
            /// <summary>
            /// A non-null Error means Prepare returned early, so CreateRequest stays null and every
            /// field set after the failing step keeps its default.
            /// </summary>
            public string Error { get; set; }
            /// <summary>
            /// One of NotFound (missing invoice or no lines), EInvoiceSubmitted, NoOutstanding,
            /// AlreadyMatched or NoNumber.
            /// </summary>
            public string ErrorCode { get; set; }
        }

        /// <summary>
        /// Snapshot of one metered invoice line. Together with the plan's company and invoice id,
        /// its stock, UOM and meter type select the AcStockMeterReading row that FinalizeAfterPost
        /// rewrites.
        /// </summary>
        public class MeterLineBaseline
        {
            public string AcStockID { get; set; }
            public string AcStockUOMID { get; set; }
            public string AcMRMeterTypeID { get; set; }
            /// <summary>
            /// A null MRLastMeter on the invoice line is stored here as 0, and that 0 is what gets
            /// written back.
            /// </summary>
            public int MRLastMeter { get; set; }
            public DateTime? MRBillDateFrom { get; set; }
            public DateTime? MRBillDateTo { get; set; }
        }

        public Plan Prepare(IDbConnection db, string invoiceId, string voidReason, string galsaroUserId, DateTime now)
        {
            // now.Date drops the time of day; the same date goes on the credit-note header and
            // into the number reservation.
            var plan = new Plan { InvoiceId = invoiceId, DocumentDate = now.Date };

            // 1) Header
            var invoice = db.Single<InvoiceHeaderCtx>(
                @"SELECT AcCusInvoiceMID, AcCustomerID, AcLocationID, DocumentDate,
                         ISNULL(DocumentNetAmount,0) AS DocumentNetAmount,
                         ISNULL(DocumentCentBalance,0) AS DocumentCentBalance,
                         ISNULL(DocumentFinalAmount,0) AS DocumentFinalAmount,
                         AcEInvoiceDocumentStatusID
                  FROM AcCusInvoiceM WHERE AcCusInvoiceMID = @id",
                new { id = invoiceId });
            // Header amounts come through ISNULL, so a null amount column reads as 0 rather than
            // failing the decimal mapping.
            if (invoice == null) { plan.Error = "Invoice '" + invoiceId + "' not found."; plan.ErrorCode = "NotFound"; return plan; }

            // 2) Refuse once the e-invoice has been submitted/validated.
            var status = (invoice.AcEInvoiceDocumentStatusID ?? "").Trim();
            // A null status becomes "" and is trimmed, and the match ignores case, so " valid " is
            // refused while any other status, including empty, passes.
            if (status.Equals("Valid", StringComparison.OrdinalIgnoreCase) ||
                status.Equals("Submitted", StringComparison.OrdinalIgnoreCase))
            {
                plan.Error = "Invoice '" + invoiceId + "' has e-invoice status '" + status + "'; voiding is not allowed once the e-invoice is submitted/validated. Handle it in GalsaRo.";
                plan.ErrorCode = "EInvoiceSubmitted";
                return plan;
            }

            // 3) Detail lines
            var lines = db.Select<InvoiceLineCtx>(
                @"SELECT ItemNo, AcStockID, AcStockUOMID,
                         ISNULL(ItemUnitPrice,0) AS ItemUnitPrice, ISNULL(ItemQuantity,0) AS ItemQuantity,
                         ISNULL(ItemGrossTotal,0) AS ItemGrossTotal, ISNULL(ItemDiscountAmount,0) AS ItemDiscountAmount,
                         ISNULL(ItemTotalPrice,0) AS ItemTotalPrice, ItemRemark1, AcEInvoiceItemTaxTypeID,
                         AcTaxID, ItemIsGSTInclusive,
                         AcMRMeterTypeID, MRLastMeter, MRBillDateFrom, MRBillDateTo
                  FROM AcCusInvoiceD WHERE AcCusInvoiceMID = @id ORDER BY ItemNo",
                new { id = invoiceId });
            // Uses the same NotFound code as a missing invoice, so callers cannot tell the two
            // apart by code alone.
            if (lines.Count == 0) { plan.Error = "Invoice '" + invoiceId + "' has no detail lines."; plan.ErrorCode = "NotFound"; return plan; }

            // The company comes from the invoice's location and is reused for the outstanding
            // listing, the number fetch, the reservation and the meter update.
            plan.AcCompanyID = db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @loc", new { loc = invoice.AcLocationID });
            var customerCurrencyId = db.Scalar<string>("SELECT AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @c", new { c = invoice.AcCustomerID });

            // 4) Live outstanding for THIS invoice from the calc proc.
            var listing = db.SqlList<pfapi70060GetCustomerOutstandingDocumentListing>(
                "EXEC dbo.pfapi70060GetCustomerOutstandingDocumentListing @AcCustomerID, @AcCurrencyID, @strAcCompanyID",
                new { AcCustomerID = invoice.AcCustomerID, AcCurrencyID = customerCurrencyId, strAcCompanyID = plan.AcCompanyID });
            // Only the first row whose type and document number both match is used, so any
            // duplicate rows are ignored.
            var os = listing.FirstOrDefault(x => x.MatchType == MatchTypeCustomerInvoice && x.MatchDocumentNo == invoiceId);
            if (os == null)
            {
                plan.Error = "Invoice '" + invoiceId + "' has no outstanding balance to knock off (already paid or already credited). Issue the credit note manually in GalsaRo.";
                plan.ErrorCode = "NoOutstanding";
                return plan;
            }

            // 5) Money sanity: outstanding must not be below the invoice's own final amount.
            if (os.ItemCurrencyAmount < invoice.DocumentFinalAmount)
            {
                // Example: outstanding 60.00 against a final amount of 100.00 means 40.00 is
                // already settled elsewhere, so the void is refused rather than crediting more
                // than is owed.
                plan.Error = "Invoice '" + invoiceId + "' is already matched by another document "
                           + string.Format("(outstanding {0:n2} of {1:n2} — ", os.ItemCurrencyAmount, invoice.DocumentFinalAmount)
                           + "a receipt/credit note has been applied). Unmatch or credit it manually in GalsaRo.";
                plan.ErrorCode = "AlreadyMatched";
                return plan;
            }

            // 6) Fetch number + create the request
            var docNo = db.SqlList<SystemDocNo>("EXEC pfGetSystemDocument @did, @co, @usr",
                new { did = CreditNoteDocumentDID, co = plan.AcCompanyID, usr = galsaroUserId }).FirstOrDefault();
            // Only the first row of the procedure's result is read; an empty result or an empty
            // number both stop here.
            if (docNo == null || string.IsNullOrEmpty(docNo.NextPossibleNumber))
            {
                plan.Error = "Could not obtain a running credit-note number for company '" + plan.AcCompanyID + "'.";
                plan.ErrorCode = "NoNumber";
                return plan;
            }
            plan.CreditNoteNo = docNo.NextPossibleNumber;
            plan.AcDocumentAsID = docNo.AcDocumentAsID;
            // Step 5 already rejected outstanding below the final amount, so Min yields
            // DocumentFinalAmount. Example: outstanding 100.00, final 100.00 gives applied 100.00
            // and unapplied 0.
            plan.AppliedAmount = Math.Min(os.ItemCurrencyAmount, invoice.DocumentFinalAmount);
            plan.UnappliedAmount = invoice.DocumentFinalAmount - plan.AppliedAmount; // = 0 when fully matched

            // The reason is appended after the invoice id, so a long reason is what gets cut at
            // 100 characters.
            var remark = Truncate("Void of " + invoiceId + ": " + voidReason, 100);

            // Each invoice line is copied one for one with its ItemNo, amounts and tax fields. The
            // line-level match fields are blanked with MatchIsActive "N", so settlement happens
            // only through the knock-off list.
            var creditNoteLines = lines.Select(l => new AcCusCreditNoteDSimple
            {
                AcCusCreditNoteMID = plan.CreditNoteNo,
                ItemNo = l.ItemNo,
                AcStockID = l.AcStockID,
                AcStockUOMID = l.AcStockUOMID,
                ItemUnitPrice = l.ItemUnitPrice,
                ItemQuantity = l.ItemQuantity,
                ItemGrossTotal = l.ItemGrossTotal,
                ItemDiscountAmount = l.ItemDiscountAmount,
                ItemTotalPrice = l.ItemTotalPrice,
                ItemRemark1 = l.ItemRemark1,
                MatchIsActive = "N",
                MatchType = "",
                MatchDocumentNo = "",
                MatchItemNo = 0,
                AcEInvoiceItemTaxTypeID = l.AcEInvoiceItemTaxTypeID,
                AcTaxID = l.AcTaxID,
                ItemIsGSTInclusive = l.ItemIsGSTInclusive,
            }).ToList();

            // A single knock-off row against the invoice. Its balance is outstanding minus
            // applied, which is 0 whenever outstanding equals the final amount.
            var knockOff = new List<AcCusCreditNoteAsSimple>
            {
                new AcCusCreditNoteAsSimple
                {
                    // Every part of the request carries the fetched number as its key, so the
                    // header, lines and knock-off stay tied to one credit note.
                    AcCusCreditNoteMID = plan.CreditNoteNo,
                    ItemNo = 1,
                    MatchType = MatchTypeCustomerInvoice,
                    MatchDocumentNo = invoiceId,
                    ItemRemark1 = Truncate("Knock-off: void of " + invoiceId, 100),
                    ItemCurrencyAmount = os.ItemCurrencyAmount,
                    ItemCurrencyAppliedAmount = plan.AppliedAmount,
                    ItemCurrencyBalanceAmount = os.ItemCurrencyAmount - plan.AppliedAmount,
                },
            };

            // Net, cent-balance and final amounts are copied from the invoice, so the credit note
            // totals exactly what the invoice did.
            var header = new AcCusCreditNoteMSimple
            {
                AcCusCreditNoteMID = plan.CreditNoteNo,
                AcCustomerID = invoice.AcCustomerID,
                AcLocationID = invoice.AcLocationID,
                DocumentDate = plan.DocumentDate,
                DocumentNetAmount = invoice.DocumentNetAmount,
                DocumentCentBalance = invoice.DocumentCentBalance,
                DocumentFinalAmount = invoice.DocumentFinalAmount,
                DocumentItemCurrencyAppliedAmount = plan.AppliedAmount,
                DocumentUnappliedCurrencyAmount = plan.UnappliedAmount,
                RefDocumentNo = Truncate(invoiceId, 100),
                DocumentRemark = remark,
            };

            // This is the request the caller posts; FinalizeAfterPost does not read it and works
            // only from the plan's other fields.
            plan.CreateRequest = new CreateCustomerCreditNoteSimple
            {
                CustomerCreditNote = new CustomerCreditNoteSimple
                {
                    DocumentHeader = header,
                    DocumentDetails = creditNoteLines,
                    DocumentKnockOffDetails = knockOff,
                },
            };

            // 7) Meter baselines
            plan.MeterLines = lines.Where(l => !string.IsNullOrEmpty(l.AcMRMeterTypeID))
                .Select(l => new MeterLineBaseline
                {
                    AcStockID = l.AcStockID,
                    AcStockUOMID = l.AcStockUOMID,
                    AcMRMeterTypeID = l.AcMRMeterTypeID,
                    MRLastMeter = l.MRLastMeter.GetValueOrDefault(),
                    MRBillDateFrom = l.MRBillDateFrom,
                    MRBillDateTo = l.MRBillDateTo,
                }).ToList();

            // Reaching here means Error is null, and CreditNoteNo, CreateRequest and MeterLines
            // are all set. MeterLines may still be empty when no line has a meter type.
            return plan;
        }

        // Call INSIDE the SAME transaction after a successful CreateCustomerCreditNote post:
        // reserves the CN number, marks the invoice Voided, and reverses meter readings
        // (meter reverse guarded to the SAME invoice so a reading already linked to
        // another invoice is never wiped).
        public void FinalizeAfterPost(IDbConnection db, Plan plan, string clientId, string voidReason, DateTime now)
        {
            // Reserve the CN next-number.
            ReserveDocumentNumber(db, plan.AcDocumentAsID, plan.AcCompanyID, plan.DocumentDate);

            // Matches on the invoice id only. If no row matches, the update affects nothing and no
            // error is raised here.
            db.ExecuteSql(
                @"UPDATE AcCusInvoiceM SET Status = 'Voided', VoidedAt = @at, VoidedBy = @by, VoidReason = @rsn WHERE AcCusInvoiceMID = @id",
                new { at = now, by = clientId, rsn = voidReason, id = plan.InvoiceId });

            // An empty MeterLines list skips this loop, so non-metered invoices only get the
            // status update.
            foreach (var ml in plan.MeterLines)
            {
                // The AcCusInvoiceMID = @inv condition restricts the rollback to rows still linked
                // to this invoice. Each matched row gets the line's meter value and bill-from date
                // and is unlinked by setting the id to NULL.
                db.ExecuteSql(
                    @"UPDATE AcStockMeterReading
                      SET MRLastMeter = @lastMeter, MRLastBilling = @lastBilling, AcCusInvoiceMID = NULL
                      WHERE AcCompanyID = @co AND AcStockID = @s AND AcStockUOMID = @u
                        AND AcMRMeterTypeID = @mt AND AcCusInvoiceMID = @inv",
                    new { lastMeter = ml.MRLastMeter, lastBilling = ml.MRBillDateFrom, co = plan.AcCompanyID,
                          s = ml.AcStockID, u = ml.AcStockUOMID, mt = ml.AcMRMeterTypeID, inv = plan.InvoiceId });
            }
        }

        private static void ReserveDocumentNumber(IDbConnection db, string acDocumentAsId, string companyId, DateTime documentDate)
        {
            // A null AcDocumentAsID is sent as an empty string instead of NULL.
            db.ExecuteSql("EXEC dbo.pfSetSystemDocumentNextNumber @AcDocumentDID, @AcDocumentAsID, @AcCompanyID, @DocumentDate",
                new { AcDocumentDID = CreditNoteDocumentDID, AcDocumentAsID = acDocumentAsId ?? "", AcCompanyID = companyId, DocumentDate = documentDate });
        }

        /// <summary>
        /// Null or empty input is returned unchanged; otherwise it keeps at most max characters,
        /// e.g. "abcdef" with max 4 gives "abcd".
        /// </summary>
        private static string Truncate(string s, int max) =>
            string.IsNullOrEmpty(s) ? s : (s.Length <= max ? s : s.Substring(0, max));

        // ---------- internal row readers ----------
        private class InvoiceHeaderCtx
        {
            /// <summary>
            /// Properties map to the query's columns by name, so renaming one here requires the
            /// same alias in the SELECT.
            /// </summary>
            public string AcCusInvoiceMID { get; set; }
            public string AcCustomerID { get; set; }
            public string AcLocationID { get; set; }
            public DateTime DocumentDate { get; set; }
            public decimal DocumentNetAmount { get; set; }
            public decimal DocumentCentBalance { get; set; }
            public decimal DocumentFinalAmount { get; set; }
            public string AcEInvoiceDocumentStatusID { get; set; }
        }

        /// <summary>
        /// One invoice detail row. Amounts are wrapped in ISNULL in the query, but the meter
        /// columns are not, which is why MRLastMeter and the bill dates are nullable.
        /// </summary>
        private class InvoiceLineCtx
        {
            public int ItemNo { get; set; }
            public string AcStockID { get; set; }
            public string AcStockUOMID { get; set; }
            public decimal ItemUnitPrice { get; set; }
            public decimal ItemQuantity { get; set; }
            public decimal ItemGrossTotal { get; set; }
            public decimal ItemDiscountAmount { get; set; }
            public decimal ItemTotalPrice { get; set; }
            public string ItemRemark1 { get; set; }
            public string AcEInvoiceItemTaxTypeID { get; set; }
            public string AcTaxID { get; set; }
            public string ItemIsGSTInclusive { get; set; }
            public string AcMRMeterTypeID { get; set; }
            public int? MRLastMeter { get; set; }
            public DateTime? MRBillDateFrom { get; set; }
            public DateTime? MRBillDateTo { get; set; }
        }

        /// <summary>
        /// Receives the first row of the number procedure's result. NextPossibleNumber becomes the
        /// credit-note id, and AcDocumentAsID is passed back when the number is reserved.
        /// </summary>
        private class SystemDocNo
        {
            public string NextPossibleNumber { get; set; }
            public string AcDocumentAsID { get; set; }
        }
    }
}
