/*
 * Creates a supplier invoice from a simplified API request, posts it and returns the stored copy.
 * The single Post handler first checks the request DTO. It then queues database existence and
 * duplicate checks as custom rules on one shared validator and throws at a checkpoint whenever
 * Validate finds a failure, so nothing is written until the header and every line have passed.
 * Header values come partly from the request and partly from the location's company settings, the
 * supplier master and the e-invoice helper, with GST disabled and a currency rate of 1.0. Each
 * line is looked up as stock, checked against serial and matching rules, and turned into a detail
 * row plus one serial row per serial number; the three sets are then saved in one transaction, a
 * fixed series of posting procedures runs, and the result is read back from the tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.Types.SupplierInvoice;
using SelreVik.ServiceInterface.Helpers;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;

namespace SelreVik.ServiceInterface
{
    using SelreVik.ServiceModel.Types.SupplierInvoice;
    /// <summary>
    /// Creates supplier invoices through the API. Every database call uses the request's Db
    /// connection.
    /// </summary>
    [Authenticate]
    public class SupplierInvoicesSimpleService : Service
    {
        private const int PageCount = 20;

        /// <summary>
        /// Validates in stages, throwing a ValidationException with all failures gathered so far.
        /// It then saves the header, lines and serials in one transaction, runs the posting
        /// procedures and returns the invoice as stored.
        /// </summary>
        [RequiredPermission("SupplierInvoice-Transaction.ADD")]
        public object Post(CreateSupplierInvoiceSimple request)
        {
            // Gives commands on this connection up to 600 seconds (10 minutes), covering the
            // lookups and the posting procedures.
            Db.SetCommandTimeout(600);

            // ServiceStack's ConvertTo copies values between properties with matching names.
            var docHeader = request.SupplierInvoice.DocumentHeader.ConvertTo<AcSupInvoiceMSimple>();
            // This converted list is what the header totals are summed from and what the per-line
            // loop walks. The loop writes default match values into these rows, and the rules it
            // queues read them back.
            var docDetails = request.SupplierInvoice.DocumentDetails.ConvertTo<List<AcSupInvoiceDSimple>>();

            // The header, detail and serial objects are only built in memory during validation.
            // The database sees them only in the transaction near the end, after every checkpoint
            // has passed.
            var doc_order = new AcSupInvoiceM();
            var doc_order_details = new List<AcSupInvoiceD>();
            var doc_order_details_serial = new List<AcSupInvoiceDSerial>();

            //Validation 1: Run through the DTO to ensure all fields are valid
            var validator1 = new SupplierInvoiceSimple_Add_Validator();
            // DTO field rules run first, and a failure throws before any database query.
            var response1 = new ValidationResult();
            // This validator is separate from the shared one used below, so its rules run only
            // here and are never re-run at the later checkpoints.
            response1 = validator1.Validate(request.SupplierInvoice);
            if (!response1.IsValid)
            {
                // ToException wraps the failures in ServiceStack's ValidationException, which the
                // framework sends back to the caller as an error response listing each failure.
                throw response1.ToException();
            }

            //Validation 1a: Prepare: SupplierInvoiceSimpleValidator
            var validator = new SupplierInvoiceSimpleValidator();

            //Validation 2: Check if document already exists based on unique index AcSupInvoiceMID
            var idparamIDcheck = Db.CreateCommand();
            // ExecuteScalar returns null when no row matches, so a non-null result means the
            // invoice ID is already used.
            idparamIDcheck.CommandText = "SELECT 1 As Record FROM AcSupInvoiceM WHERE AcSupInvoiceMID = @AcSupInvoiceMID";
            // The query only tests for presence, so its single column is never read beyond the
            // null check below.
            idparamIDcheck.CommandType = CommandType.Text;

            // The invoice ID from the request is bound as a string parameter rather than
            // concatenated into the SQL text.
            var prid0AcSupInvoiceMIDParameter = Db.CreateParam("AcSupInvoiceMID", docHeader.AcSupInvoiceMID, typeof(string));

            idparamIDcheck.Parameters.Add(prid0AcSupInvoiceMIDParameter);

            // For example, an ID already in AcSupInvoiceM returns 1 and leads to a queued failure,
            // while a new ID returns null and adds no rule.
            var recordExistsA = idparamIDcheck.ExecuteScalar();

            // The rule is only added when the row exists, and its lambda always adds a failure.
            // Adding it therefore guarantees that the next Validate call fails.
            if (recordExistsA != null)
            {
                // The failure is queued rather than thrown, so all header checks are reported
                // together at the header checkpoint below.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    // RuleFor only stores this lambda; it runs inside each later
                    // validator.Validate call, so the failure first appears at the header
                    // checkpoint. The property name is "IsExists", prefixed by whatever chain the
                    // parent context carries.
                    var error = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    // The message reads docHeader at the time the rule runs, which is the same
                    // header converted at the top of the method.
                    var message = string.Format("Record already exists. Invoice Number: {0}", docHeader.AcSupInvoiceMID);
                    // The attempted value reported is the invoice ID for all header-level
                    // failures, and "RecordExists" is the code attached to this failure.
                    var failure = new ValidationFailure(error, message, docHeader.AcSupInvoiceMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }

            //Validation 3: Check if document already exists based on unique index AcSupplierID and SupplierInvoiceNumber
            var idparamAcSupplierIDcheck = Db.CreateCommand();

            // A supplier may not reuse the same supplier invoice number, even under a different
            // invoice ID.
            idparamAcSupplierIDcheck.CommandText = "SELECT 1 As Record FROM AcSupInvoiceM WHERE AcSupplierID = @AcSupplierID AND SupplierInvoiceNumber = @SupplierInvoiceNumber";
            // This check catches a clash that the ID check above misses. For example, a new
            // invoice ID with a supplier number already used by the same supplier still fails
            // here.
            idparamAcSupplierIDcheck.CommandType = CommandType.Text;

            // Both values come from the request header and are bound as strings. The match is on
            // the pair, so the same supplier invoice number under a different supplier passes.
            var prid0AcSupplierIDParameter = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string));
            var prid1SupplierInvoiceNumberParameter = Db.CreateParam("SupplierInvoiceNumber", docHeader.SupplierInvoiceNumber, typeof(string));

            idparamAcSupplierIDcheck.Parameters.Add(prid0AcSupplierIDParameter);
            idparamAcSupplierIDcheck.Parameters.Add(prid1SupplierInvoiceNumberParameter);

            // As with the first check, any row found makes the result non-null.
            var recordExistsB = idparamAcSupplierIDcheck.ExecuteScalar();

            // A duplicate pair queues its own failure, so a request that repeats both the invoice
            // ID and the supplier pair reports two "RecordExists" failures together.
            if (recordExistsB != null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var error = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Record already exists. Supplier ID: {0}; Supplier Invoice Number: {1}", docHeader.AcSupplierID, docHeader.SupplierInvoiceNumber);
                    var failure = new ValidationFailure(error, message, docHeader.AcSupInvoiceMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }

            //Validation 4: Check if valid AcLocationID
            var idparamAcLocationIDcheck = Db.CreateCommand();
            // The location must exist because the company, its settings and the stock lookups are
            // all derived from it after the header checkpoint.
            idparamAcLocationIDcheck.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            idparamAcLocationIDcheck.CommandType = CommandType.Text;

            // A new parameter object is created for each command, and none is shared between the
            // header checks.
            var prid0AcLocationIDParameter = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));

            idparamAcLocationIDcheck.Parameters.Add(prid0AcLocationIDParameter);

            // Here null is the failing case, the opposite of the duplicate checks.
            var recordExistsAcLocationIDcheck = idparamAcLocationIDcheck.ExecuteScalar();

            // This test is the reverse of the duplicate checks: null here means the location ID
            // was not found.
            if (recordExistsAcLocationIDcheck == null)
            {
                // The queued failure carries the code "RecordNotExists" rather than
                // "RecordExists", so callers can tell a missing reference from a duplicate.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var error = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var failure = new ValidationFailure(error, message, docHeader.AcSupInvoiceMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            //Validation 5: Check if valid AcSupplierID
            var idparamAcSupplierIDcheck2 = Db.CreateCommand();
            // The supplier must exist because its term and currency are read from supplierInfo[0]
            // once the header checkpoint passes.
            idparamAcSupplierIDcheck2.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            idparamAcSupplierIDcheck2.CommandType = CommandType.Text;

            // This repeats the supplier parameter of the pair check as a fresh object for this
            // command.
            var prid0AcSupplierIDParameter2 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string));

            idparamAcSupplierIDcheck2.Parameters.Add(prid0AcSupplierIDParameter2);

            // A missing supplier returns null and queues the failure below.
            var recordExistsAcSupplierIDcheck = idparamAcSupplierIDcheck2.ExecuteScalar();

            // An unknown supplier and an unknown location can both be reported in the same
            // response, since neither check throws by itself.
            if (recordExistsAcSupplierIDcheck == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var error = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                    var failure = new ValidationFailure(error, message, docHeader.AcSupInvoiceMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            // Header checkpoint. It throws before the company and supplier lookups, which read
            // element [0] and need the location and supplier to exist.
            var response = validator.Validate(request.SupplierInvoice);

            // This Validate runs the validator's own rules plus every custom rule queued above. A
            // single failing check makes the whole result invalid.
            if (!response.IsValid)
            {
                // Throwing here means none of the settings, supplier or stock queries below run
                // for a request whose header checks failed.
                throw response.ToException();
            }

            //CompanyID
            var prAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);

            // The company is taken from the location, not from the request. The location was
            // confirmed to exist above, and this value scopes the settings and stock lookups.
            var companyID = Db.Scalar<string>("SELECT AcCompanyID " +
                                                 "FROM AcLocation " +
                                                 "WHERE AcLocationID = @AcLocationID", new[] { prAcLocationID });

            //Create By and Mdofiy By
            var by_user = "WEB API";

            //Get AcCompanySystemSetting
            var prAcCompanyIDSystem = Db.CreateParam("AcCompanyID", companyID, dbType: DbType.String);
            // Expects a settings row for the company. Only companySettings[0] is read, and with no row that
            // index throws ArgumentOutOfRangeException.
            var companySettings = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, " +
                                        "AccountNoTradeDebtorControl, " +
                                        "AccountNoPurchase, AccountNoGSTInputControl, " +
                                        "AccountNoPurchaseReturn, AccountNoPurchaseTax, " +
                                        "AccountNoPurchaseDiscount, AccountNoGSTOutputControl, " +
                                        "AcAccountDepartmentID, AcAccountJobID, EInvoiceMYSConsolidateByDaysAfterMonth " +
                                     "FROM AcCompanySystemSetting " +
                                     "WHERE AcCompanyID = @AcCompanyID", new[] { prAcCompanyIDSystem });

            //Get AcSupplierID info
            var prAcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, dbType: DbType.String);
            // The supplier was confirmed to exist above, so supplierInfo[0] is present. Currency
            // and term always come from the supplier master.
            var supplierInfo = Db.SqlList<AcSupplier>("SELECT AcSupplierID, " +
                                        "AcTermID, AcCurrencyID " +
                                     "FROM AcSupplier " +
                                     "WHERE AcSupplierID = @AcSupplierID", new[] { prAcSupplierID });

            //Prepare AcSupInvoiceM
            doc_order.AcAccountDepartmentID = companySettings[0].AcAccountDepartmentID;

            // Department and job come from the company settings row, and each detail line later
            // receives the same two values.
            doc_order.AcAccountJobID = companySettings[0].AcAccountJobID;

            // The company ID stored on the header is the one looked up from the location, never a
            // value from the request.
            doc_order.AcCompanyID = companyID;
            // The discount and tax accounts are the company's purchase discount and purchase tax
            // accounts from the settings row.
            doc_order.AccountNoDiscount = companySettings[0].AccountNoPurchaseDiscount;
            doc_order.AccountNoTax = companySettings[0].AccountNoPurchaseTax;
            // The trade account takes the company's AccountNoTradeDebtorControl setting as it
            // stands.
            doc_order.AccountNoTrade = companySettings[0].AccountNoTradeDebtorControl;

            // The currency is the supplier's. With the rate fixed at 1.0 below, the request
            // amounts are stored unconverted under this currency.
            doc_order.AcCurrencyID = supplierInfo[0].AcCurrencyID;
            // This ID passed the duplicate check at the start. It also becomes the e-invoice
            // document number and the key that every line and serial row carries.
            doc_order.AcSupInvoiceMID = docHeader.AcSupInvoiceMID;
            doc_order.AcSupplierID = docHeader.AcSupplierID;
            doc_order.AcLocationID = docHeader.AcLocationID;
            doc_order.SupplierInvoiceNumber = docHeader.SupplierInvoiceNumber;
            // Payment term comes from the supplier master. The request has no way to choose it in
            // this code.
            doc_order.AcTermID = supplierInfo[0].AcTermID;
            // by_user is the fixed string "WEB API" and is used for every create and edit field on
            // the header, lines and serials.
            doc_order.CreateBy = by_user;
            // DateTime.Now is server local time. CreateDate and EditDate are taken by separate
            // calls, so they can differ slightly.
            doc_order.CreateDate = DateTime.Now;
            // With a rate of 1.0, every Local amount below is the same as its document amount.
            doc_order.CurrencyRate = 1.0m;
            // Date keeps only the calendar day, so any time part sent in the request is dropped
            // from both GST and document dates.
            doc_order.GSTDocumentDate = docHeader.DocumentDate.Date;

            // The GST account for discounts is the company's GST input control account.
            doc_order.AccountNoGSTForDiscount = companySettings[0].AccountNoGSTInputControl;
            // Every invoice created here carries the fixed purchase group "SYSTEM".
            doc_order.AcPurchaseGroupMID = "SYSTEM";
            // Header totals are sums over the request lines, and no lines give zero totals. For
            // example, line totals of 60.00 and 40.03 give a net of 100.03. A cent balance of
            // -0.03 then gives a final amount of 100.00.
            doc_order.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            doc_order.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            doc_order.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            // Net amount equals the summed line totals because no document-level discount is
            // applied; DocumentDiscountAmount is set to zero below.
            doc_order.DocumentNetAmount = doc_order.DocumentItemTotalPrice;
            // The cent balance is taken from the request as is and added to the net to give the
            // final amount.
            doc_order.DocumentCentBalance = docHeader.DocumentCentBalance;
            doc_order.DocumentFinalAmount = doc_order.DocumentNetAmount + doc_order.DocumentCentBalance;
            // DocumentDate and GSTDocumentDate end up holding the same day.
            doc_order.DocumentDate = docHeader.DocumentDate.Date;
            // With GST disabled, each With/Without GST pair holds the same value and the GST
            // amounts are zero.
            doc_order.DocumentDiscountAmount = 0.0m;
            // An empty discount type goes with the zero document discount above.
            doc_order.DocumentDiscountType = "";
            // The discount, gross and total-price pairs copy the same summed figures into both the
            // with-GST and without-GST fields.
            doc_order.DocumentItemDiscountAmountWithGST = doc_order.DocumentItemDiscountTotal;
            doc_order.DocumentItemDiscountAmountWithoutGST = doc_order.DocumentItemDiscountTotal;
            doc_order.DocumentItemGrossTotalWithGST = doc_order.DocumentItemGrossTotal;
            doc_order.DocumentItemGrossTotalWithoutGST = doc_order.DocumentItemGrossTotal;
            // Both GST amounts are zero, and the e-invoice tax totals below are derived from this
            // zero.
            doc_order.DocumentItemGSTAmount = 0.0m;
            doc_order.DocumentItemLocalGSTAmount = 0.0m;
            doc_order.DocumentItemTotalPriceWithGST = doc_order.DocumentItemTotalPrice;
            doc_order.DocumentItemTotalPriceWithoutGST = doc_order.DocumentItemTotalPrice;
            // Because the rate is 1.0, the local cent balance and local final amount repeat the
            // document values.
            doc_order.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            doc_order.DocumentLocalDiscountAmount = 0.0m;
            // Every Local field in this block mirrors its document-currency field without any
            // multiplication.
            doc_order.DocumentLocalFinalAmount = doc_order.DocumentFinalAmount;
            doc_order.DocumentLocalItemDiscountTotalWithGST = doc_order.DocumentItemDiscountTotal;
            doc_order.DocumentLocalItemDiscountTotalWithoutGST = doc_order.DocumentItemDiscountTotal;
            doc_order.DocumentLocalItemGrossTotal = doc_order.DocumentItemGrossTotal;
            doc_order.DocumentLocalItemGrossTotalWithGST = doc_order.DocumentItemGrossTotal;
            doc_order.DocumentLocalItemGrossTotalWithoutGST = doc_order.DocumentItemGrossTotal;
            doc_order.DocumentLocalItemTotalPrice = doc_order.DocumentItemTotalPrice;
            doc_order.DocumentLocalNetAmount = doc_order.DocumentItemTotalPrice;
            doc_order.DocumentNetAmount = doc_order.DocumentItemTotalPrice;
            // The note starts empty, while the remark and the four extra remarks below come from
            // the request.
            doc_order.DocumentNote = "";
            // The remark is copied without trimming or a default, so a null from the request stays
            // null.
            doc_order.DocumentRemark = docHeader.DocumentRemark;
            doc_order.EditBy = by_user;
            // EditDate is set at creation so that the row has an edit time from the start.
            doc_order.EditDate = DateTime.Now;
            // The four extra remark fields are copied one-to-one from the request header.
            doc_order.ExtraRemark1 = docHeader.ExtraRemark1;
            doc_order.ExtraRemark2 = docHeader.ExtraRemark2;
            doc_order.ExtraRemark3 = docHeader.ExtraRemark3;
            doc_order.ExtraRemark4 = docHeader.ExtraRemark4;
            // A new invoice always starts uncancelled.
            doc_order.IsCancel = "N";
            // GST, SLT and SVT are all switched off, which matches the zero tax amounts set
            // throughout the header and lines.
            doc_order.IsEnableGST = "N";
            doc_order.IsEnableSLT = "N";
            doc_order.IsEnableSVT = "N";
            // The reference document number is copied from the request with no check against any
            // table.
            doc_order.RefDocumentNo = docHeader.RefDocumentNo;
            doc_order.SSTExemptionCertNumber = "";
            // Stamp starts at zero on the header, and each line and serial row also starts at
            // zero.
            doc_order.Stamp = 0;

            // ------------------------------------------------------------
            // E-INVOICE (DOCUMENT HEADER)
            // ------------------------------------------------------------
            {
                // The helper is given the same Db connection, so its lookups run on the request's
                // connection and under the long command timeout set at the start.
                var eInvoiceHelperDoc = new EInvoiceMYSHelper(Db);

                // Whether e-invoicing applies depends on both the document date and the company.
                // It is stored on the header as "Y"/"N".
                var isEnableEInvoiceMYS = eInvoiceHelperDoc.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, companyID);
                var acCompanySystemSetting = eInvoiceHelperDoc.GetCompanySystemSetting(companyID);
                // The company record supplies all the buyer e-invoice fields below, because the
                // company is the buyer on a supplier invoice.
                var acCompany = eInvoiceHelperDoc.GetAcCompany(companyID);
                // The helper's supplier record drives the self-billed default and every supplier
                // e-invoice fallback in this block.
                var acSupplierSetting = eInvoiceHelperDoc.GetAcSupplier(docHeader.AcSupplierID);
                // Decides whether supplier e-invoice details come only from the supplier master or
                // may be overridden by the request.
                var isUseTransactionSupplierElement = docHeader.IsUseTransactionSupplierElement;

                // E-Invoice toggle
                doc_order.IsEnableEInvoiceMYS = eInvoiceHelperDoc.BooleanToStringYN(isEnableEInvoiceMYS);

                // Initialize hierarchy fields (explicit)
                doc_order.IsConsolidatedEInvoice = "N";
                // An empty consolidated number together with IsConsolidatedEInvoice "N" marks this
                // invoice as not yet part of any consolidated e-invoice.
                doc_order.EInvoiceDocumentNumber_Consolidated = string.Empty;

                // ------------------------------------------------------------
                // EInvoice flow / document type
                // - Allow caller to POST these 2 fields (or Not Applicable)
                // - Self-billed suppliers => force Ready to Submit + Self-Billed Invoice
                // ------------------------------------------------------------

                if (docHeader.AcEInvoiceDocumentFlowID == "Open")
                {
                    // The string comparisons are exact and case-sensitive. A value such as "open"
                    // is not matched here and falls through to the supplier-based default.
                    doc_order.AcEInvoiceDocumentFlowID = "Open";
                    doc_order.AcEInvoiceDocumentTypeID = "11"; // System Default: Self-Billed Invoice
                    doc_order.AcEInvoiceItemTaxTypeID_Document = "06";
                }
                else if (docHeader.AcEInvoiceDocumentFlowID == "Ready to Submit")
                {
                    // An explicit "Ready to Submit" uses the same type "11" and tax type "06" as
                    // "Open"; only the flow value differs.
                    doc_order.AcEInvoiceDocumentFlowID = "Ready to Submit";
                    doc_order.AcEInvoiceDocumentTypeID = "11"; // System Default: Self-Billed Invoice
                    doc_order.AcEInvoiceItemTaxTypeID_Document = "06";
                }
                else if (docHeader.AcEInvoiceDocumentFlowID == "Not Applicable")
                {
                    // "Not Applicable" clears the document tax type to an empty string and sets
                    // the type to "NA".
                    doc_order.AcEInvoiceDocumentFlowID = "Not Applicable";
                    doc_order.AcEInvoiceDocumentTypeID = "NA";
                    doc_order.AcEInvoiceItemTaxTypeID_Document = String.Empty;
                }
                else
                {
                    // Default
                    if (acSupplierSetting.EInvoiceIsSelfBilledSupplier != "Y") // Default
                    {
                        // Any supplier flag other than exactly "Y", including null or "y", leads
                        // to the Not Applicable defaults.
                        doc_order.AcEInvoiceDocumentFlowID = "Not Applicable";
                        doc_order.AcEInvoiceDocumentTypeID = "NA";
                        doc_order.AcEInvoiceItemTaxTypeID_Document = String.Empty;
                    }
                    else
                    {
                        // A self-billed supplier with no flow sent in the request gets Ready to
                        // Submit automatically. This applies whether or not e-invoicing is enabled
                        // for the date.
                        doc_order.AcEInvoiceDocumentFlowID = "Ready to Submit";
                        doc_order.AcEInvoiceDocumentTypeID = "11"; // System Default: Self-Billed Invoice
                        doc_order.AcEInvoiceItemTaxTypeID_Document = "06";
                    }
                }


                // ------------------------------------------------------------
                // CONSOLIDATED (HEADER-LEVEL) - Window (Doc-level only)
                // ------------------------------------------------------------
                if (isEnableEInvoiceMYS == true)
                {
                    // 1) month + 1 month (defensive against 31-day issues)
                    var dateBase = docHeader.DocumentDate.Date;

                    // AddMonths clamps the day to the end of the target month, so day 31 becomes
                    // day 30 or 28/29. Building day 1 from the result's Year and Month is
                    // therefore always a valid date. December rolls into January of the following
                    // year.
                    var firstOfNextMonth = new DateTime(dateBase.AddMonths(1).Year, dateBase.AddMonths(1).Month, 1);

                    // 2) Window START: the document date
                    var eligibleFrom = dateBase;

                    // 3) Window END: day 7 of the next month (default deadline)
                    var eligibleTo = new DateTime(firstOfNextMonth.Year, firstOfNextMonth.Month, 7);

                    // 4) Scheduled submit: day (N) after 1st of that month (DB-driven)
                    var scheduledSubmitDate = firstOfNextMonth.AddDays(companySettings[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);

                    // Header-level: store window fields
                    doc_order.ConsolidatedEInvoiceEligibleSubmitDateFrom = eligibleFrom;
                    // For a document dated on the 31st of some month, From is that date,
                    // firstOfNextMonth is the 1st of the following month, and To is the 7th of
                    // that following month. When e-invoicing is off, none of these three fields is
                    // set.
                    doc_order.ConsolidatedEInvoiceEligibleSubmitDateTo = eligibleTo;
                    // The scheduled date is the first of the next month plus N−1 days. For
                    // example, a setting of 10 gives the 10th, a setting of 1 gives the 1st, and a
                    // setting of 0 gives the last day of the document's own month.
                    doc_order.ConsolidatedEInvoiceScheduledSubmitDate = scheduledSubmitDate;
                }

                // ------------------------------------------------------------
                // Supplier - generic, overridable per transaction
                // ------------------------------------------------------------
                if (isUseTransactionSupplierElement == false)
                {
                    // Default Supplier E-Invoice Setting
                    doc_order.EInvoiceRegName_Supplier = acSupplierSetting.EInvoiceRegName;
                    // In this branch every supplier field comes only from the helper's supplier
                    // record, whatever the request sends.
                    doc_order.EInvoiceRegTIN_Supplier = acSupplierSetting.EInvoiceRegTIN;
                    // An empty supplier TIN is replaced with a fixed value so the field is never
                    // empty.
                    if (string.IsNullOrEmpty(doc_order.EInvoiceRegTIN_Supplier)) 
                    {
                        doc_order.EInvoiceRegTIN_Supplier = "EI00000000010";
                    }
                    // The general registration number is kept as it stands. It also serves as the
                    // fallback for the type-specific number below.
                    doc_order.EInvoiceRegNumber_Supplier = acSupplierSetting.EInvoiceRegNumber;
                    // No default is applied to the Malaysian flag in this branch, so an empty
                    // value in the master stays empty.
                    doc_order.EInvoiceSupplierIsMalaysian = acSupplierSetting.EInvoiceIsMalaysian;
                    // The registration type chosen here decides which of the four type-specific
                    // number fields is filled. A type outside NRIC, BRN, PASSPORT and ARMY, or
                    // null, fills none of them.
                    doc_order.EInvoiceSupplierRegType = acSupplierSetting.EInvoiceRegType;
                    // Supplier E-Invoice Setting Type
                    if (doc_order.EInvoiceSupplierRegType == "NRIC") // Not Core Set
                    {
                        // Each type takes its own number from the master first. If that number is
                        // empty it falls back to the general registration number. For example, an
                        // NRIC supplier with no NRIC number but registration number "X" stores
                        // "X".
                        doc_order.EInvoiceSupplierRegNumber_NRIC = acSupplierSetting.EInvoiceRegNumber_NRIC;
                        if (string.IsNullOrEmpty(doc_order.EInvoiceSupplierRegNumber_NRIC))
                        {
                            // Only the field for the chosen type is filled. The other three
                            // type-specific fields are left unset.
                            doc_order.EInvoiceSupplierRegNumber_NRIC = doc_order.EInvoiceRegNumber_Supplier;
                        }
                    }
                    else if (doc_order.EInvoiceSupplierRegType == "BRN")
                    {
                        doc_order.EInvoiceSupplierRegNumber_BRN = acSupplierSetting.EInvoiceRegNumber_BRN;
                        if (string.IsNullOrEmpty(doc_order.EInvoiceSupplierRegNumber_BRN))
                        {
                            doc_order.EInvoiceSupplierRegNumber_BRN = doc_order.EInvoiceRegNumber_Supplier;
                        }
                    }
                    else if (doc_order.EInvoiceSupplierRegType == "PASSPORT") // Not Core Set
                    {
                        doc_order.EInvoiceSupplierRegNumber_PASSPORT = acSupplierSetting.EInvoiceRegNumber_PASSPORT;
                        if (string.IsNullOrEmpty(doc_order.EInvoiceSupplierRegNumber_PASSPORT))
                        {
                            doc_order.EInvoiceSupplierRegNumber_PASSPORT = doc_order.EInvoiceRegNumber_Supplier;
                        }
                    }
                    else if (doc_order.EInvoiceSupplierRegType == "ARMY") // Not Core Set
                    {
                        doc_order.EInvoiceSupplierRegNumber_ARMY = acSupplierSetting.EInvoiceRegNumber_ARMY;
                        if (string.IsNullOrEmpty(doc_order.EInvoiceSupplierRegNumber_ARMY))
                        {
                            doc_order.EInvoiceSupplierRegNumber_ARMY = doc_order.EInvoiceRegNumber_Supplier;
                        }
                    }

                    // The SST and tourism tax numbers fall back to "NA" when empty, whereas the
                    // registration name has no fallback.
                    doc_order.EInvoiceRegSSTNumber_Supplier = acSupplierSetting.EInvoiceRegSSTNumber;
                    if (string.IsNullOrEmpty(doc_order.EInvoiceRegSSTNumber_Supplier))
                    {
                        doc_order.EInvoiceRegSSTNumber_Supplier = "NA";
                    }
                    doc_order.EInvoiceRegTourismTaxRegNumber_Supplier = acSupplierSetting.EInvoiceRegTourismTaxRegNumber;
                    if (string.IsNullOrEmpty(doc_order.EInvoiceRegTourismTaxRegNumber_Supplier))
                    {
                        doc_order.EInvoiceRegTourismTaxRegNumber_Supplier = "NA";
                    }
                    // An empty email becomes "NA", the same fallback used for the SST, postal and
                    // city fields.
                    doc_order.EInvoiceRegEmail_Supplier = acSupplierSetting.EInvoiceRegEmail;

                    if (string.IsNullOrEmpty(doc_order.EInvoiceRegEmail_Supplier))
                    {
                        doc_order.EInvoiceRegEmail_Supplier = "NA";
                    }
                    // An empty MSIC code becomes the fixed "00000", and an empty activity
                    // description becomes "Not Applicable".
                    doc_order.AcEInvoiceSupplierMSICID_Supplier = acSupplierSetting.AcEInvoiceSupplierMSICID;
                    if (string.IsNullOrEmpty(doc_order.AcEInvoiceSupplierMSICID_Supplier))
                    {
                        doc_order.AcEInvoiceSupplierMSICID_Supplier = "00000";
                    }
                    doc_order.EInvoiceRegBusinessActivityDescription_Supplier = acSupplierSetting.EInvoiceRegBusinessActivityDescription;
                    if (string.IsNullOrEmpty(doc_order.EInvoiceRegBusinessActivityDescription_Supplier))
                    {
                        doc_order.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable";
                    }
                    // The three address lines are copied with no fallback, so they can be stored
                    // null or empty while postal zone and city get "NA".
                    doc_order.EInvoiceAddressLine0_Supplier = acSupplierSetting.EInvoiceAddressLine0;
                    doc_order.EInvoiceAddressLine1_Supplier = acSupplierSetting.EInvoiceAddressLine1;
                    doc_order.EInvoiceAddressLine2_Supplier = acSupplierSetting.EInvoiceAddressLine2;
                    // Postal zone, city, state and country each have a fixed fallback, applied one
                    // field at a time.
                    doc_order.EInvoiceAddressPostalZone_Supplier = acSupplierSetting.EInvoiceAddressPostalZone;
                    if (string.IsNullOrEmpty(doc_order.EInvoiceAddressPostalZone_Supplier))
                    {
                        doc_order.EInvoiceAddressPostalZone_Supplier = "NA";
                    }
                    doc_order.EInvoiceAddressCityName_Supplier = acSupplierSetting.EInvoiceAddressCityName;
                    if (string.IsNullOrEmpty(doc_order.EInvoiceAddressCityName_Supplier))
                    {
                        doc_order.EInvoiceAddressCityName_Supplier = "NA";
                    }
                    doc_order.AcEInvoiceAddressStateID_Supplier = acSupplierSetting.AcEInvoiceAddressStateID;
                    if (string.IsNullOrEmpty(doc_order.AcEInvoiceAddressStateID_Supplier)) // 17: Not Applicable
                    {
                        doc_order.AcEInvoiceAddressStateID_Supplier = "17";
                    }
                    // An empty country falls back to "MYS".
                    doc_order.AcEInvoiceAddressCountryID_Supplier = acSupplierSetting.AcEInvoiceAddressCountryID;
                    if (string.IsNullOrEmpty(doc_order.AcEInvoiceAddressCountryID_Supplier))
                    {
                        doc_order.AcEInvoiceAddressCountryID_Supplier = "MYS";
                    }
                    // The master contact number goes through
                    // ContactNumberSanitizerHelper.SanitizePhone20 with the ten-zero string as its
                    // second argument, the same call the override branch makes.
                    doc_order.EInvoiceRegContactNumber_Supplier = ContactNumberSanitizerHelper.SanitizePhone20(acSupplierSetting.EInvoiceRegContactNumber, "0000000000");
                }
                else
                {
                    // Trasaction Supplier E-Invoice Setting
                    // Initialize from requester, allow override
                    if ((docHeader.EInvoiceRegName_Supplier) != null)
                    { 
                        // The request value wins whenever it is non-null, even when it is an empty
                        // string, so sending "" for the name stores an empty name rather than the
                        // master's.
                        doc_order.EInvoiceRegName_Supplier = (docHeader.EInvoiceRegName_Supplier);
                    }
                    else
                    {
                        doc_order.EInvoiceRegName_Supplier = acSupplierSetting.EInvoiceRegName;
                    }

                    if ((docHeader.EInvoiceRegTIN_Supplier) != null)
                    {
                        // For example, a request TIN of "" is not null, so it replaces the master
                        // TIN. The empty check below then turns it into the fixed TIN rather than
                        // restoring the master value.
                        doc_order.EInvoiceRegTIN_Supplier = (docHeader.EInvoiceRegTIN_Supplier);
                    }
                    else
                    {
                        doc_order.EInvoiceRegTIN_Supplier = acSupplierSetting.EInvoiceRegTIN;
                    }
                    // The fixed TIN is applied after the override choice, so it covers both an
                    // empty request value and an empty master value.
                    if (string.IsNullOrEmpty(doc_order.EInvoiceRegTIN_Supplier))
                    {
                        doc_order.EInvoiceRegTIN_Supplier = "EI00000000010";
                    }

                    // The general registration number is resolved here and again in the same way
                    // further down. It then feeds whichever type-specific field the type selects.
                    if ((docHeader.EInvoiceRegNumber_Supplier) != null)
                    {
                        doc_order.EInvoiceRegNumber_Supplier = (docHeader.EInvoiceRegNumber_Supplier);
                    }
                    else
                    {
                        doc_order.EInvoiceRegNumber_Supplier = acSupplierSetting.EInvoiceRegNumber;
                    }

                    // Unlike the master branch, this branch defaults an empty Malaysian flag to
                    // "Y" after choosing between request and master.
                    if ((docHeader.EInvoiceSupplierIsMalaysian) != null)
                    {
                        doc_order.EInvoiceSupplierIsMalaysian = (docHeader.EInvoiceSupplierIsMalaysian);
                    }
                    else
                    {
                        doc_order.EInvoiceSupplierIsMalaysian = acSupplierSetting.EInvoiceIsMalaysian;
                    }
                    if (string.IsNullOrEmpty(doc_order.EInvoiceSupplierIsMalaysian))
                    {
                        doc_order.EInvoiceSupplierIsMalaysian = "Y";
                    }

                    // A request type overrides the master type. If both are empty, the type
                    // becomes "NRIC" below.
                    if ((docHeader.EInvoiceSupplierRegType) != null)
                    {
                        doc_order.EInvoiceSupplierRegType = (docHeader.EInvoiceSupplierRegType);
                    }
                    else
                    {
                        doc_order.EInvoiceSupplierRegType = acSupplierSetting.EInvoiceRegType;
                    }
                    // The override branch defaults an empty registration type to "NRIC" and an
                    // empty Malaysian flag to "Y". The master branch above has no such defaults.
                    if (string.IsNullOrEmpty(doc_order.EInvoiceSupplierRegType))
                    {
                        doc_order.EInvoiceSupplierRegType = "NRIC";
                    }

                    // This resolution gives the same result as the one above, because both read
                    // the same request and master fields.
                    if ((docHeader.EInvoiceRegNumber_Supplier) != null)
                    {
                        doc_order.EInvoiceRegNumber_Supplier = (docHeader.EInvoiceRegNumber_Supplier);
                    }
                    else
                    {
                        doc_order.EInvoiceRegNumber_Supplier = acSupplierSetting.EInvoiceRegNumber;
                    }
                    // Supplier E-Invoice Setting Type
                    if (doc_order.EInvoiceSupplierRegType == "NRIC") // Not Core Set
                    {
                        // In this branch the type-specific field always takes the general
                        // registration number. The master's own NRIC, BRN, PASSPORT or ARMY number
                        // is not consulted.
                        doc_order.EInvoiceSupplierRegNumber_NRIC = doc_order.EInvoiceRegNumber_Supplier;
                    }
                    else if (doc_order.EInvoiceSupplierRegType == "BRN")
                    {
                        doc_order.EInvoiceSupplierRegNumber_BRN = doc_order.EInvoiceRegNumber_Supplier;
                    }
                    else if (doc_order.EInvoiceSupplierRegType == "PASSPORT") // Not Core Set
                    {
                        doc_order.EInvoiceSupplierRegNumber_PASSPORT = doc_order.EInvoiceRegNumber_Supplier;
                    }
                    else if (doc_order.EInvoiceSupplierRegType == "ARMY") // Not Core Set
                    {
                        doc_order.EInvoiceSupplierRegNumber_ARMY = doc_order.EInvoiceRegNumber_Supplier;
                    }

                    // SST and tourism tax numbers follow the same pattern: a non-null request
                    // value, else the master value, and "NA" if the result is empty.
                    if ((docHeader.EInvoiceRegSSTNumber_Supplier) != null)
                    {
                        doc_order.EInvoiceRegSSTNumber_Supplier = (docHeader.EInvoiceRegSSTNumber_Supplier);
                    }
                    else
                    {
                        doc_order.EInvoiceRegSSTNumber_Supplier = acSupplierSetting.EInvoiceRegSSTNumber;
                    }
                    if (string.IsNullOrEmpty(doc_order.EInvoiceRegSSTNumber_Supplier))
                    {
                        doc_order.EInvoiceRegSSTNumber_Supplier = "NA";
                    }

                    // A request value of "" is kept by the null check and then replaced with "NA",
                    // not with the master's number.
                    if ((docHeader.EInvoiceRegTourismTaxRegNumber_Supplier) != null)
                    {
                        doc_order.EInvoiceRegTourismTaxRegNumber_Supplier = (docHeader.EInvoiceRegTourismTaxRegNumber_Supplier);
                    }
                    else
                    {
                        doc_order.EInvoiceRegTourismTaxRegNumber_Supplier = acSupplierSetting.EInvoiceRegTourismTaxRegNumber;
                    }
                    if (string.IsNullOrEmpty(doc_order.EInvoiceRegTourismTaxRegNumber_Supplier))
                    {
                        doc_order.EInvoiceRegTourismTaxRegNumber_Supplier = "NA";
                    }

                    // Email resolves in the same order, with "NA" as the final fallback.
                    if ((docHeader.EInvoiceRegEmail_Supplier) != null)
                    {
                        doc_order.EInvoiceRegEmail_Supplier = (docHeader.EInvoiceRegEmail_Supplier);
                    }
                    else
                    {
                        doc_order.EInvoiceRegEmail_Supplier = acSupplierSetting.EInvoiceRegEmail;
                    }

                    if (string.IsNullOrEmpty(doc_order.EInvoiceRegEmail_Supplier))
                    {
                        doc_order.EInvoiceRegEmail_Supplier = "NA";
                    }

                    // MSIC resolves in the same order and falls back to "00000" if still empty.
                    if ((docHeader.AcEInvoiceSupplierMSICID_Supplier) != null)
                    {
                        doc_order.AcEInvoiceSupplierMSICID_Supplier = (docHeader.AcEInvoiceSupplierMSICID_Supplier);
                    }
                    else
                    {
                        doc_order.AcEInvoiceSupplierMSICID_Supplier = acSupplierSetting.AcEInvoiceSupplierMSICID;
                    }
                    if (string.IsNullOrEmpty(doc_order.AcEInvoiceSupplierMSICID_Supplier))
                    {
                        doc_order.AcEInvoiceSupplierMSICID_Supplier = "00000";
                    }
                    // The business activity description falls back to "Not Applicable" after the
                    // request-or-master choice.
                    if ((docHeader.EInvoiceRegBusinessActivityDescription_Supplier) != null)
                    {
                        doc_order.EInvoiceRegBusinessActivityDescription_Supplier = (docHeader.EInvoiceRegBusinessActivityDescription_Supplier);
                    }
                    else
                    {
                        doc_order.EInvoiceRegBusinessActivityDescription_Supplier = acSupplierSetting.EInvoiceRegBusinessActivityDescription;
                    }
                    if (string.IsNullOrEmpty(doc_order.EInvoiceRegBusinessActivityDescription_Supplier))
                    {
                        doc_order.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable";
                    }

                    if ((docHeader.EInvoiceAddressLine0_Supplier) != null)
                    {
                        doc_order.EInvoiceAddressLine0_Supplier = (docHeader.EInvoiceAddressLine0_Supplier);
                        doc_order.EInvoiceAddressLine1_Supplier = (docHeader.EInvoiceAddressLine1_Supplier);
                        doc_order.EInvoiceAddressLine2_Supplier = (docHeader.EInvoiceAddressLine2_Supplier);
                    }
                    else
                    {
                        doc_order.EInvoiceAddressLine0_Supplier = acSupplierSetting.EInvoiceAddressLine0;
                        doc_order.EInvoiceAddressLine1_Supplier = acSupplierSetting.EInvoiceAddressLine1;
                        doc_order.EInvoiceAddressLine2_Supplier = acSupplierSetting.EInvoiceAddressLine2;
                    }

                    // Postal zone is resolved on its own, independently of the address-line group.
                    if ((docHeader.EInvoiceAddressPostalZone_Supplier) != null)
                    {
                        doc_order.EInvoiceAddressPostalZone_Supplier = (docHeader.EInvoiceAddressPostalZone_Supplier);
                    }
                    else
                    {
                        doc_order.EInvoiceAddressPostalZone_Supplier = acSupplierSetting.EInvoiceAddressPostalZone;
                    }
                    if (string.IsNullOrEmpty(doc_order.EInvoiceAddressPostalZone_Supplier))
                    {
                        doc_order.EInvoiceAddressPostalZone_Supplier = "NA";
                    }

                    // City follows the same non-null override, master fallback and "NA" rule.
                    if ((docHeader.EInvoiceAddressCityName_Supplier) != null)
                    {
                        doc_order.EInvoiceAddressCityName_Supplier = (docHeader.EInvoiceAddressCityName_Supplier);
                    }
                    else
                    {
                        doc_order.EInvoiceAddressCityName_Supplier = acSupplierSetting.EInvoiceAddressCityName;
                    }
                    if (string.IsNullOrEmpty(doc_order.EInvoiceAddressCityName_Supplier))
                    {
                        doc_order.EInvoiceAddressCityName_Supplier = "NA";
                    }

                    // State follows the same rule, falling back to "17" when empty.
                    if ((docHeader.AcEInvoiceAddressStateID_Supplier) != null)
                    {
                        doc_order.AcEInvoiceAddressStateID_Supplier = (docHeader.AcEInvoiceAddressStateID_Supplier);
                    }
                    else
                    {
                        doc_order.AcEInvoiceAddressStateID_Supplier = acSupplierSetting.AcEInvoiceAddressStateID;
                    }
                    if (string.IsNullOrEmpty(doc_order.AcEInvoiceAddressStateID_Supplier)) // 17: Not Applicable
                    {
                        doc_order.AcEInvoiceAddressStateID_Supplier = "17";
                    }

                    // Country falls back to "MYS" when both the request and master values are
                    // empty.
                    if ((docHeader.AcEInvoiceAddressCountryID_Supplier) != null)
                    {
                        doc_order.AcEInvoiceAddressCountryID_Supplier = (docHeader.AcEInvoiceAddressCountryID_Supplier);
                    }
                    else
                    {
                        doc_order.AcEInvoiceAddressCountryID_Supplier = acSupplierSetting.AcEInvoiceAddressCountryID;
                    }
                    if (string.IsNullOrEmpty(doc_order.AcEInvoiceAddressCountryID_Supplier))
                    {
                        doc_order.AcEInvoiceAddressCountryID_Supplier = "MYS";
                    }

                    // The contact number is the one field here where a whitespace-only request
                    // value also falls back to the supplier master value. The other fields fall
                    // back only on null.
                    var contactNumSrc_Supplier = string.IsNullOrWhiteSpace(docHeader.EInvoiceRegContactNumber_Supplier)
                    ? acSupplierSetting.EInvoiceRegContactNumber
                    : docHeader.EInvoiceRegContactNumber_Supplier;
                    // The chosen contact number goes through the same sanitizer call as the master
                    // branch.
                    doc_order.EInvoiceRegContactNumber_Supplier = ContactNumberSanitizerHelper.SanitizePhone20(contactNumSrc_Supplier, "0000000000");
                }

                // Company (Buyer) E-Invoice Setting
                doc_order.EInvoiceRegName_Buyer = acCompany.EInvoiceRegName;
                // Buyer fields are copied straight from the company record with no fallbacks,
                // unlike the supplier fields above.
                doc_order.EInvoiceRegTIN_Buyer = acCompany.EInvoiceRegTIN;
                // The general registration number and all four type-specific numbers are copied
                // whatever the buyer's registration type is.
                doc_order.EInvoiceRegNumber_Buyer = acCompany.EInvoiceRegNumber;
                doc_order.EInvoiceBuyerIsMalaysian = acCompany.EInvoiceIsMalaysian;
                doc_order.EInvoiceBuyerRegType = acCompany.EInvoiceRegType;
                // The NRIC, PASSPORT, BRN and ARMY numbers each mirror the company's corresponding
                // field.
                doc_order.EInvoiceBuyerRegNumber_NRIC = acCompany.EInvoiceRegNumber_NRIC;
                doc_order.EInvoiceBuyerRegNumber_PASSPORT = acCompany.EInvoiceRegNumber_PASSPORT;
                doc_order.EInvoiceBuyerRegNumber_BRN = acCompany.EInvoiceRegNumber_BRN;
                doc_order.EInvoiceBuyerRegNumber_ARMY = acCompany.EInvoiceRegNumber_ARMY;
                doc_order.EInvoiceRegSSTNumber_Buyer = acCompany.EInvoiceRegSSTNumber;
                doc_order.EInvoiceRegEmail_Buyer = acCompany.EInvoiceRegEmail;
                doc_order.EInvoiceAddressLine0_Buyer = acCompany.EInvoiceAddressLine0;
                doc_order.EInvoiceAddressLine1_Buyer = acCompany.EInvoiceAddressLine1;
                doc_order.EInvoiceAddressLine2_Buyer = acCompany.EInvoiceAddressLine2;
                doc_order.EInvoiceAddressPostalZone_Buyer = acCompany.EInvoiceAddressPostalZone;
                doc_order.EInvoiceAddressCityName_Buyer = acCompany.EInvoiceAddressCityName;
                doc_order.AcEInvoiceAddressStateID_Buyer = acCompany.AcEInvoiceAddressStateID;
                doc_order.AcEInvoiceAddressCountryID_Buyer = acCompany.AcEInvoiceAddressCountryID;
                // The buyer's contact number is copied without going through the sanitizer used
                // for the supplier.
                doc_order.EInvoiceRegContactNumber_Buyer = acCompany.EInvoiceRegContactNumber;

                // E-Invoice Main data
                var eInvoiceData = eInvoiceHelperDoc.InitEInvoiceData(companyID);

                // Uses the company's configured e-invoice version when one is returned, and "1.0"
                // otherwise.
                if (eInvoiceData != null)
                {
                    // When the helper returns data, its version is used as is, even if it is
                    // empty.
                    doc_order.EInvoiceVersion = eInvoiceData.EInvoiceVersion;
                }
                else
                {
                    // "1.0" is used only when InitEInvoiceData returns null.
                    doc_order.EInvoiceVersion = "1.0";
                }
                // The e-invoice document number is the same as the invoice ID.
                doc_order.EInvoiceDocumentNumber = doc_order.AcSupInvoiceMID;
                // A new invoice has no original validation UUID and no cancel reason, so both
                // start empty.
                doc_order.EInvoiceValidationUUID_Original = string.Empty;
                doc_order.EInvoiceCancelReason = string.Empty;
                // EInvoiceDate keeps only the document's calendar day; EInvoiceDateTime adds the
                // server's time of day to it.
                doc_order.EInvoiceDate = docHeader.DocumentDate.Date;
                // The date part comes from the document, and the time of day comes from the server
                // clock at save time.
                doc_order.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(DateTime.Now.TimeOfDay);
                // The issuer signature starts empty at creation.
                doc_order.EInvoiceIssuerDigitalSignature = string.Empty;
                // The e-invoice currency comes from the helper's supplier record, which is read
                // separately from the supplierInfo row that supplies AcCurrencyID.
                doc_order.AcEInvoiceCurrencyID = acSupplierSetting.AcCurrencyID;
                // The e-invoice rate matches the header's fixed rate of 1.0.
                doc_order.EInvoiceCurrencyRate = 1.0m;
                // No billing frequency or billing period is recorded for invoices created here.
                doc_order.AcEInvoiceBillingFrequencyID = null;
                doc_order.EInvoiceBillingPeriodStartDate = null;
                doc_order.EInvoiceBillingPeriodEndDate = null;
                doc_order.AcEInvoiceItemTaxTypeID_Document = doc_order.AcEInvoiceItemTaxTypeID_Document ?? string.Empty;
                // The per-tax-type amounts, exemption amount and fee total are all zero,
                // consistent with GST being disabled.
                doc_order.EInvoiceDocumentTaxAmountPerTaxType = 0.0m;
                doc_order.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0.0m;
                doc_order.EInvoiceDocumentTaxExemptionDetails = null;
                doc_order.EInvoiceDocumentAmountExemptedFromTax = 0.0m;
                doc_order.EInvoiceTotalFeeChargeAmount = 0.0m;
                // These totals follow the header values. For example, a net of 100.03 with a cent
                // balance of -0.03 gives Rounding -0.03, Excluding and Including tax 100.03 (no
                // tax or document discount), and Payable 100.00.
                doc_order.EInvoiceRoundingAmount = doc_order.DocumentLocalCentBalance;
                // Total tax follows the header GST amount, which is always zero here, so the total
                // including tax equals the total excluding tax.
                doc_order.EInvoiceTotalTaxAmount = doc_order.DocumentItemGSTAmount;
                // The e-invoice net amount is the summed line total price taken from the
                // without-GST field.
                doc_order.EInvoiceTotalNetAmount = doc_order.DocumentItemTotalPriceWithoutGST;
                // The document discount is always zero at this point, so the subtraction leaves
                // the total price unchanged.
                doc_order.EInvoiceTotalExcludingTax = doc_order.DocumentItemTotalPriceWithoutGST - doc_order.DocumentDiscountAmount;
                doc_order.EInvoiceTotalIncludingTax = doc_order.EInvoiceTotalExcludingTax + doc_order.DocumentItemGSTAmount;
                // Payable takes the header final amount, so it already includes the cent balance
                // that is also reported as the rounding amount.
                doc_order.EInvoiceTotalPayableAmount = doc_order.DocumentFinalAmount;
                // Payment mode, bank account, payment terms and prepayment details are all left
                // empty, with a prepayment amount of zero.
                doc_order.AcEInvoicePaymentModeID = null;
                doc_order.EInvoiceSupplierBankAccountNumber = null;
                doc_order.EInvoicePaymentTerms= null;
                doc_order.EInvoicePrePaymentAmount = 0.0m;
                doc_order.EInvoicePrePaymentDate = null;
                doc_order.EInvoicePrePaymentDateTime = null;
                doc_order.EInvoicePrePaymentReferenceNumber = null;
                doc_order.EInvoiceBillReferenceNumber = null;
                // Shipping recipient details are switched off, and billing is marked as the same
                // as shipping.
                doc_order.EInvoiceIsShippingRecipientApplicable = "N";
                doc_order.EInvoiceIsBillingSameAsShipping = "Y";
                doc_order.EInvoiceShippingRecipientName = null;
                doc_order.EInvoiceShippingRecipientAddressLine0 = null;
                doc_order.EInvoiceShippingRecipientAddressLine1 = null;
                doc_order.EInvoiceShippingRecipientAddressLine2 = null;
                doc_order.EInvoiceShippingRecipientAddressPostalZone = null;
                doc_order.EInvoiceShippingRecipientAddressCityName = null;
                doc_order.AcEInvoiceAddressStateID_ShippingRecipient = null;
                doc_order.AcEInvoiceAddressCountryID_ShippingRecipient = null;
                doc_order.EInvoiceShippingRecipientTIN = null;
                doc_order.EInvoiceShippingRecipientRegNumber = null;
                // The shipping recipient still gets default Malaysian "Y" and type "BRN" even
                // though its name, address and numbers are all null.
                doc_order.EInvoiceShippingRecipientIsMalaysian = "Y";
                doc_order.EInvoiceShippingRecipientRegType = "BRN";
                doc_order.EInvoiceShippingRecipientRegNumber_NRIC = null;
                doc_order.EInvoiceShippingRecipientRegNumber_PASSPORT = null;
                doc_order.EInvoiceShippingRecipientRegNumber_BRN = null;
                doc_order.EInvoiceShippingRecipientRegNumber_ARMY = null;
                doc_order.EInvoiceCustomsFormReferenceNumber = null;
                doc_order.EInvoiceIncoterms = null;
                doc_order.EInvoiceFreeTradeAgreement = null;
                doc_order.EInvoiceAuthorisationNumberForCertifiedExporter = null;
                doc_order.EInvoiceCustomsFormNo2ReferenceNumber = null;
                // The additional discount and fee, and the other charges, are zero, with other
                // charges switched off.
                doc_order.EInvoiceAdditionalDiscountAmount = 0.0m;
                doc_order.EInvoiceAdditionalFeeAmount = 0.0m;
                // The other-charges flag is "N", matching the zero amount and null reason around
                // it.
                doc_order.EInvoiceOtherChargesIsEnabled = "N";
                doc_order.EInvoiceOtherChargesAmount = 0.0m;
                doc_order.EInvoiceOtherChargesReason = null;
            }

            // Lines are handled one at a time. A failure on any line throws before later lines are
            // looked up, and nothing is saved, since the transaction comes after this loop.
            foreach (var detRow in docDetails)
            {
                //Default match info
                if (detRow.MatchIsActive == null)
                {
                    // This default makes MatchIsActive non-empty, so a row sent without it still
                    // passes through the Y/N check below as "N".
                    detRow.MatchIsActive = "N";
                }

                // Null match type and document number become empty strings before any rule or
                // procedure call reads them.
                if (detRow.MatchType == null)
                {
                    detRow.MatchType = "";
                }

                // The empty match document number is what the match procedure receives if
                // MatchIsActive is "Y" but no number was sent.
                if (detRow.MatchDocumentNo == null)
                {
                    detRow.MatchDocumentNo = "";
                }

                // Find AcStockID With AcStockUOMID in AcCompanyID
                var stockInfo = new List<Acvw_AcStockCompany>();

                // Only a row whose stock ID and UOM ID are both exactly empty strings skips the
                // lookup. An empty placeholder row is added so stockInfo[0] can be read below. Its
                // StockIsSerialNumber is unset, so neither serial check applies. Its purchase
                // accounts are empty, so the company defaults are used.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "") // For Empty Stock Row
                {
                    var temp = new Acvw_AcStockCompany();
                    // The placeholder means stockInfo.Count is 1, so the "Stock not exists" check
                    // never fires for an empty stock row.
                    stockInfo.Add(temp);
                } 
                else // For others are normal checking
                {
                    // The company parameter reused in the lookup is the same object created for
                    // the settings query.
                    var prAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                    var prAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);

                    // The lookup is scoped to the location's company and to the exact stock and
                    // UOM pair.
                    stockInfo = Db.SqlList<Acvw_AcStockCompany>("SELECT " +
                                                                    "AcStockID, " +
                                                                    "StockIsSerialNumber, " +
                                                                    "AcStockUOMID, " +
                                                                    "StockBarcode, " +
                                                                    "AccountNoPurchase, " +
                                                                    "AccountNoPurchaseReturn, " +
                                                                    "AcEInvoiceItemTaxTypeID, " +
                                                                    "AcEInvoiceItemClassificationID " +
                                                               "FROM Acvw_AcStockCompany " +
                                                               "WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { prAcCompanyIDSystem, prAcStockID, prAcStockUOMID });
                } 

                //Validation 2: Check if stock not exists;
                if (stockInfo.Count == 0)
                {
                    // An empty result means no stock row for that stock and UOM pair exists under
                    // this company.
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        // Stock and UOM failures share the "IsExists" property name with the
                        // header checks; the message gives the stock and UOM IDs.
                        var error = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ValidationFailure(error, message, docHeader.AcSupInvoiceMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                //Validation 3: Check if serial number items
                if (stockInfo.Count > 0 && stockInfo[0].StockIsSerialNumber == "Y")
                {
                    // The rule is added for each serial-tracked line and then re-run at every
                    // later checkpoint, including those for following lines and the save-failure
                    // handler.
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        // ItemQuantity is decimal and Count is an integer, so only a whole,
                        // non-negative quantity can match. For example, 3 serials pass for
                        // quantity 3 but fail for 2.5 or -3, so a serial-stock line can never
                        // carry a negative quantity. The condition is evaluated when Validate
                        // runs, not when the rule is added.
                        if (detRow.AcSupInvoiceDSerialSimple == null || detRow.AcSupInvoiceDSerialSimple.Count != detRow.ItemQuantity)
                        {
                            // Both the missing-list case and the count-mismatch case are reported
                            // under "SerialStock" with the code "SerialNumberMismatch".
                            var error = context.ParentContext.PropertyChain.BuildPropertyName("SerialStock");
                            string message;

                            // A null list gets the message asking for serial numbers. An empty
                            // list with a non-zero quantity gets the count message instead.
                            if (detRow.AcSupInvoiceDSerialSimple == null)
                            {
                                message = "Is Serial Number Stock. Stock ID: " + detRow.AcStockID + "; UOM ID: " + detRow.AcStockUOMID + ". Please add AcSupInvoiceDSerialSimple.";
                            } else
                            {
                                // For example, 2 serials on quantity 3 reports "The count of
                                // serial numbers (2) must be equal to the ItemQuantity (3)".
                                message = string.Format("The count of serial numbers ({0}) must be equal to the ItemQuantity ({1}). Stock ID: {2}; UOM ID: {3}.", detRow.AcSupInvoiceDSerialSimple.Count, detRow.ItemQuantity, detRow.AcStockID, detRow.AcStockUOMID);
                            }

                            // The attempted value is the invoice ID here too, not the stock ID or
                            // the count.
                            var failure = new ValidationFailure(error, message, docHeader.AcSupInvoiceMID, "SerialNumberMismatch");
                            context.AddFailure(failure);
                        }
                    });
                }

                //Validation 4: Check if not serial number items
                if (stockInfo.Count > 0 && stockInfo[0].StockIsSerialNumber == "N")
                {
                    // Non-serial stock must send no serial numbers. A null or empty list is
                    // accepted.
                    if (detRow.AcSupInvoiceDSerialSimple != null && detRow.AcSupInvoiceDSerialSimple.Any())
                    {
                        // This rule is queued only when serials were actually sent, and its lambda
                        // always fails, so it stops the request at this row's checkpoint.
                        validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var error = context.ParentContext.PropertyChain.BuildPropertyName("SerialStock");
                            var message = string.Format("Is not Serial Number Stock . Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            var failure = new ValidationFailure(error, message, docHeader.AcSupInvoiceMID, "Unnecessary AcSupInvoiceDSerialSimple");
                            context.AddFailure(failure);
                        });
                    }
                }

                //Validation 5: Check if Match Info are valid
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    // After the null defaults above, MatchIsActive is never null, so only an empty
                    // string skips this block. The comparison is case-sensitive, so "y" is
                    // rejected.
                    if (detRow.MatchIsActive != "Y" && detRow.MatchIsActive != "N")
                    {
                        // Any value other than exactly "Y" or "N" fails, and no match lookup is
                        // made for that row.
                        validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var error = context.ParentContext.PropertyChain.BuildPropertyName("MatchIsActive");
                            var message = string.Format("MatchIsActive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            var failure = new ValidationFailure(error, message, docHeader.AcSupInvoiceMID, "Invalid_YN");
                            context.AddFailure(failure);
                        });
                    } else
                    {
                        //Match Info exists, validate
                        if (detRow.MatchIsActive == "Y") 
                        {
                            //Check MatchInfo
                            var docStockMatchInfo = Db.SqlList<DocumentStockMatchInfo>("EXEC dbo.pfGetDocumentStockMatchInfo @MatchType, @MatchDocumentNo, @MatchItemNo",
                              new { MatchType = @detRow.MatchType, MatchDocumentNo = @detRow.MatchDocumentNo, MatchItemNo = @detRow.MatchItemNo });

                            // The @ before detRow above is C#'s verbatim-identifier prefix, so the
                            // values are simply the row's match fields. The SQL parameter names
                            // come from the anonymous object's property names.
                            if (docStockMatchInfo.Count > 0)
                            {
                                // A quantity equal to the remaining balance is accepted, and only
                                // one above it is rejected. For example, with a balance of 5.0000,
                                // quantity 5 passes and 6 fails. Only the first row returned by
                                // the procedure is checked.
                                if (docStockMatchInfo[0].ItemBalanceQuantity < detRow.ItemQuantity)
                                {
                                    // The failure captures docStockMatchInfo, so its message shows
                                    // the same balance the comparison used.
                                    validator.RuleFor(r => r).Custom((r, context) =>
                                    {
                                        var error = context.ParentContext.PropertyChain.BuildPropertyName("QuantityOvermatched");
                                        // The n4 format prints four decimal places with group
                                        // separators under the current culture, for example 1234.5
                                        // as "1,234.5000".
                                        var message = string.Format("Quantity overmatched. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}; Quantity Available for Matching: {3:n4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, docStockMatchInfo[0].ItemBalanceQuantity);
                                        var failure = new ValidationFailure(error, message, docHeader.AcSupInvoiceMID, "QuantityOvermatched");
                                        context.AddFailure(failure);
                                    });
                                }
                            } 
                            else
                            {
                                // An empty result from the procedure is treated as a missing match
                                // document, with the type and number in the message.
                                validator.RuleFor(r => r).Custom((r, context) =>
                                {
                                    var error = context.ParentContext.PropertyChain.BuildPropertyName("MatchInfoNotFound");
                                    // The message carries both the match type and the match
                                    // document number, so an empty type or number shows up blank
                                    // in it.
                                    var message = string.Format("Match document not exists. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}. Match Document Type: {3}; Match Document Number {4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, detRow.MatchType, detRow.MatchDocumentNo);
                                    var failure = new ValidationFailure(error, message, docHeader.AcSupInvoiceMID, "RecordNotExists");
                                    context.AddFailure(failure);
                                });
                            }
                        }
                    }
                }

                // Per-row checkpoint. The first failing row stops the request before anything is
                // saved. Passing it guarantees stockInfo has a row for the code below.
                response = validator.Validate(request.SupplierInvoice);
                // Rules added for earlier lines stay on the validator, but each of them passed
                // when its own checkpoint ran. A new failure here therefore comes from this row's
                // rules.
                if (!response.IsValid)
                {
                    throw response.ToException();
                }

                //Prepare AcSupInvoiceD
                var doc_order_details_ex = new AcSupInvoiceD();
                // Each line gets a new GUID key. Serial rows link to their line only through
                // ItemNo, both here and on the reload below, so ItemNo must be unique within the
                // invoice.
                doc_order_details_ex.AcSupInvoiceDID = Guid.NewGuid().ToString();
                // Every line carries the invoice ID as its link to the header saved in the same
                // transaction.
                doc_order_details_ex.AcSupInvoiceMID = docHeader.AcSupInvoiceMID;
                // ItemNo is taken from the request without any uniqueness or sequence check, and
                // the display sequence repeats it.
                doc_order_details_ex.ItemNo = detRow.ItemNo;
                doc_order_details_ex.ItemDisplaySeq = detRow.ItemNo;
                // Company and location on each line come from the header lookup, not from the
                // request line.
                doc_order_details_ex.AcCompanyID = companyID;
                doc_order_details_ex.AcStockID = detRow.AcStockID;

                // All lines share the header's location.
                doc_order_details_ex.AcLocationID = docHeader.AcLocationID;

                doc_order_details_ex.AcStockUOMID = detRow.AcStockUOMID;
                // Unit price, quantity, gross, discount and total are copied as sent and are not
                // recomputed from each other.
                doc_order_details_ex.ItemUnitPrice = detRow.ItemUnitPrice;
                doc_order_details_ex.ItemQuantity = detRow.ItemQuantity;
                doc_order_details_ex.ItemGrossTotal = detRow.ItemGrossTotal;
                // ItemDiscountType receives the discount amount's ToString text. For example, a
                // discount of 5.50 is stored as "5.50" under the current culture.
                doc_order_details_ex.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                doc_order_details_ex.ItemDiscountAmount = detRow.ItemDiscountAmount;
                doc_order_details_ex.ItemTotalPrice = detRow.ItemTotalPrice;
                // The line rate is 1.0, so each Local amount below is the same request value.
                doc_order_details_ex.ItemCurrencyRate = 1.0m;
                // The local gross, discount and total mirror the document amounts.
                doc_order_details_ex.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                doc_order_details_ex.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                doc_order_details_ex.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                // ItemRemark1 is copied as sent; it also feeds the e-invoice description and each
                // serial row's remark.
                doc_order_details_ex.ItemRemark1 = detRow.ItemRemark1;
                doc_order_details_ex.ItemRemark2 = "";
                // Placeholder match values, replaced by the request's match fields after the
                // e-invoice block.
                doc_order_details_ex.MatchIsActive = "N";
                doc_order_details_ex.MatchType = "";
                doc_order_details_ex.MatchDocumentNo = "";
                doc_order_details_ex.MatchItemNo = 0;
                // Create and edit fields use the same "WEB API" user and local server time as the
                // header.
                doc_order_details_ex.CreateBy = by_user;
                // Each DateTime.Now call is separate, so line timestamps can differ slightly from
                // the header's.
                doc_order_details_ex.CreateDate = DateTime.Now;
                doc_order_details_ex.EditBy = by_user;
                doc_order_details_ex.EditDate = DateTime.Now;
                doc_order_details_ex.Stamp = 0;
                // The tax code is empty, matching the zero GST percent and amounts on this line.
                doc_order_details_ex.AcTaxID = "";
                // The line is marked GST-inclusive with a zero rate, so every with-GST and
                // without-GST pair below holds the same request value.
                doc_order_details_ex.ItemIsGSTInclusive = "Y";
                doc_order_details_ex.ItemIsCapitalGoods = "N";
                // A zero GST percent means the GST amounts set below are zero as well.
                doc_order_details_ex.ItemGSTPercent = 0.0m;
                // The input, with-GST and without-GST unit prices all repeat the request's unit
                // price.
                doc_order_details_ex.ItemUnitPriceInput = detRow.ItemUnitPrice;
                doc_order_details_ex.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                doc_order_details_ex.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                doc_order_details_ex.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                doc_order_details_ex.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                doc_order_details_ex.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                doc_order_details_ex.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                doc_order_details_ex.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                doc_order_details_ex.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                // Line GST and local GST are zero, consistent with the header's zero GST totals.
                doc_order_details_ex.ItemGSTAmount = 0.0m;
                doc_order_details_ex.ItemLocalGSTAmount = 0.0m;
                doc_order_details_ex.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                doc_order_details_ex.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                doc_order_details_ex.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                doc_order_details_ex.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                doc_order_details_ex.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                doc_order_details_ex.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;
                // For example, " ABC " is stored as "ABC", and a null tax input becomes an empty
                // string.
                doc_order_details_ex.ItemTaxInput = (detRow.ItemTaxInput ?? "").Trim();

                // A negative quantity is a return and uses the purchase return account, while zero
                // or more uses the purchase account. The stock-level account takes priority, and
                // the company default applies when it is empty.
                if (detRow.ItemQuantity < 0)
                {
                    // For example, quantity −2 on stock with no return account stores the
                    // company's AccountNoPurchaseReturn.
                    if (!string.IsNullOrEmpty(stockInfo[0].AccountNoPurchaseReturn))
                    {
                        doc_order_details_ex.AccountNoItem = stockInfo[0].AccountNoPurchaseReturn;
                    }
                    else
                    {
                        // The company fallback reads the same settings row used for the header
                        // accounts.
                        doc_order_details_ex.AccountNoItem = companySettings[0].AccountNoPurchaseReturn;
                    }
                }
                else
                {
                    // Quantity zero counts as a purchase, not a return.
                    if (!string.IsNullOrEmpty(stockInfo[0].AccountNoPurchase))
                    {
                        doc_order_details_ex.AccountNoItem = stockInfo[0].AccountNoPurchase;
                    }
                    else
                    {
                        doc_order_details_ex.AccountNoItem = companySettings[0].AccountNoPurchase;
                    }
                }
                // The line's GST account and its SRCA_C account are both set to the company's GST
                // output control account.
                doc_order_details_ex.AccountNoGST = companySettings[0].AccountNoGSTOutputControl;
                doc_order_details_ex.AccountNoGST_SRCA_C = companySettings[0].AccountNoGSTOutputControl;
                // Department and job repeat the header values from the same settings row.
                doc_order_details_ex.AcAccountDepartmentID = companySettings[0].AcAccountDepartmentID;
                doc_order_details_ex.AcAccountJobID = companySettings[0].AcAccountJobID;
                // The tariff code and ItemRemark3 are left empty.
                doc_order_details_ex.AcTariffID = "";
                // The barcode comes from the stock lookup and is unset for the empty placeholder
                // row.
                doc_order_details_ex.StockBarcode = stockInfo[0].StockBarcode;
                doc_order_details_ex.ItemRemark3 = "";
                {
                    // ---------- EInvoiceItemDescription (<=300) ----------
                    var desc = detRow.ItemRemark1 ?? "";
                    // Keeps at most the first 300 characters, so a 350-character remark is cut to
                    // 300. A null remark becomes an empty description.
                    doc_order_details_ex.EInvoiceItemDescription = desc.Length <= 300 ? desc : desc.Substring(0, 300);

                    // ---------- Mirror fields required by EXISTING EInvoiceMYS pipeline ----------
                    doc_order_details_ex.EInvoiceItemUnitPrice = doc_order_details_ex.ItemUnitPriceWithoutGST;
                    // The item tax rate and tax amount are zero, in line with GST being disabled.
                    doc_order_details_ex.EInvoiceItemTaxRate = 0.0m;
                    doc_order_details_ex.EInvoiceItemTaxAmount = 0.0m;
                    // For example, unit 10, quantity 3, gross 30, discount 2 and total 28 give a
                    // subtotal of 30 and a total excluding tax of 28.
                    doc_order_details_ex.EInvoiceItemSubTotal = doc_order_details_ex.ItemGrossTotalWithoutGST;
                    // The total excluding tax is the line total price, so it already has the line
                    // discount taken off.
                    doc_order_details_ex.EInvoiceItemTotalExcludingTax = doc_order_details_ex.ItemTotalPriceWithoutGST;

                    // Quantity & measurement for E-Invoice
                    doc_order_details_ex.EInvoiceItemQuantity = detRow.ItemQuantity;

                    // A null UOM becomes an empty measurement rather than causing the Substring
                    // below to throw.
                    var uom = detRow.AcStockUOMID ?? "";
                    // The UOM is cut to 5 characters, so "CARTON" becomes "CARTO".
                    doc_order_details_ex.EInvoiceItemMeasurement = uom.Length <= 5 ? uom : uom.Substring(0, 5);

                    // The e-invoice discount is the request's line discount, unchanged.
                    doc_order_details_ex.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;

                    // ---------- E-Invoice Classification/TaxType resolution ----------
                    // Priority:
                    // (A) Caller explicit value (request)
                    // (B) Stock config from Acvw_AcStockCompany
                    // (C) WebApi default

                    var postedClassId = (detRow.AcEInvoiceItemClassificationID ?? "").Trim();
                    // Trimming means a whitespace-only value counts as not provided and falls
                    // through to the stock or default value.
                    var postedTaxTypeId = (detRow.AcEInvoiceItemTaxTypeID ?? "").Trim();

                    // (A) Validate posted Classification if provided
                    if (!string.IsNullOrWhiteSpace(postedClassId))
                    {
                        // Both lookups use a parameter named "Id", each created for its own query.
                        var prClsId = Db.CreateParam("Id", postedClassId, dbType: DbType.String);
                        // COUNT(1) always returns a row, so Scalar<int> yields 0 rather than null
                        // for an unknown code.
                        var clsExists = Db.Scalar<int>(
                            "SELECT COUNT(1) FROM AcEInvoiceItemClassification WHERE AcEInvoiceItemClassificationID = @Id",
                            new[] { prClsId });

                        // Only codes the caller actually sent are checked against the table.
                        if (clsExists == 0)
                        {
                            validator.RuleFor(r => r).Custom((r, context) =>
                            {
                                var error = context.ParentContext.PropertyChain.BuildPropertyName("AcEInvoiceItemClassificationID");
                                // Unlike the header failures, this failure's attempted value is
                                // the posted code, and the message names the line's ItemNo.
                                var message = $"E-Invoice Item Classification not exists. Code: {postedClassId} (ItemNo: {detRow.ItemNo})";
                                context.AddFailure(new ValidationFailure(error, message, postedClassId, "RecordNotExists"));
                            });
                        }
                    }

                    // (A) Validate posted TaxType if provided
                    if (!string.IsNullOrWhiteSpace(postedTaxTypeId))
                    {
                        // The tax type is checked in the same way and independently of the
                        // classification, so both failures can be reported together.
                        var prTaxId = Db.CreateParam("Id", postedTaxTypeId, dbType: DbType.String);
                        var taxExists = Db.Scalar<int>(
                            "SELECT COUNT(1) FROM AcEInvoiceItemTaxType WHERE AcEInvoiceItemTaxTypeID = @Id",
                            new[] { prTaxId });

                        // A count of zero queues the failure, which then throws at the checkpoint
                        // below.
                        if (taxExists == 0)
                        {
                            validator.RuleFor(r => r).Custom((r, context) =>
                            {
                                var error = context.ParentContext.PropertyChain.BuildPropertyName("AcEInvoiceItemTaxTypeID");
                                // The message includes the posted tax type code and the line's
                                // ItemNo.
                                var message = $"E-Invoice Item Tax Type not exists. Code: {postedTaxTypeId} (ItemNo: {detRow.ItemNo})";
                                context.AddFailure(new ValidationFailure(error, message, postedTaxTypeId, "RecordNotExists"));
                            });
                        }
                    }
                    // Posted e-invoice codes must exist before they are used. Stock-level values
                    // and the fixed defaults below are not checked against these tables.
                    response = validator.Validate(request.SupplierInvoice);
                    // Throwing here stops the loop before this line is added to the detail list,
                    // so no partial line set is kept.
                    if (!response.IsValid)
                        throw response.ToException();

                    // (B) Get stock-level defaults (from stockInfo)
                    var stockTaxTypeId = (stockInfo?.FirstOrDefault()?.AcEInvoiceItemTaxTypeID ?? "").Trim();
                    // stockInfo always has a row here. For the empty placeholder row both IDs are
                    // null, so they become "" and the posted value or the fixed default is used.
                    var stockClassId = (stockInfo?.FirstOrDefault()?.AcEInvoiceItemClassificationID ?? "").Trim();

                    // (C) Final resolve: posted -> stock -> default
                    doc_order_details_ex.AcEInvoiceItemTaxTypeID =
                        !string.IsNullOrWhiteSpace(postedTaxTypeId) ? postedTaxTypeId :
                        !string.IsNullOrWhiteSpace(stockTaxTypeId) ? stockTaxTypeId :
                        "06";

                    // The classification resolves in the same way. For example, nothing posted on
                    // a placeholder row gives "022", while a posted code overrides the stock's own
                    // code.
                    doc_order_details_ex.AcEInvoiceItemClassificationID =
                        !string.IsNullOrWhiteSpace(postedClassId) ? postedClassId :
                        !string.IsNullOrWhiteSpace(stockClassId) ? stockClassId :
                        "022";
                }
                //Match Info exists, Insert into detail table
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    // After the defaults and the Y/N check, this stores "Y" or "N"; only an empty
                    // string sent by the caller maps to "N" here.
                    doc_order_details_ex.MatchIsActive = detRow.MatchIsActive;
                } else
                {
                    doc_order_details_ex.MatchIsActive = "N";
                }

                // MatchType and MatchDocumentNo were already defaulted from null to "", so these
                // checks keep the request value or an empty string.
                if (!string.IsNullOrEmpty(detRow.MatchType))
                {
                    doc_order_details_ex.MatchType = detRow.MatchType;
                } else
                {
                    doc_order_details_ex.MatchType = "";
                }

                // The stored match document number is the one passed to the match procedure for
                // rows marked "Y".
                if (!string.IsNullOrEmpty(detRow.MatchDocumentNo))
                {
                    doc_order_details_ex.MatchDocumentNo = detRow.MatchDocumentNo;
                }
                else
                {
                    doc_order_details_ex.MatchDocumentNo = "";
                }

                // Apply row-level MatchItemNo from request
                doc_order_details_ex.MatchItemNo = detRow.MatchItemNo;

                // The line is kept only after every checkpoint for it has passed.
                doc_order_details.Add(doc_order_details_ex);

                //Serial Data
                if (detRow.AcSupInvoiceDSerialSimple != null)
                {
                    // One serial row is written per serial number, each with quantity 1. For
                    // serial stock the serial rows add up to the line's ItemQuantity.
                    foreach (var detailsRow in detRow.AcSupInvoiceDSerialSimple)
                    {
                        //Validation: run before save
                        response = validator.Validate(request.SupplierInvoice);
                        // No rule has been added since the last checkpoint, so this re-runs the
                        // checks already passed, once for each serial number.
                        if (!response.IsValid)
                        {
                            throw response.ToException();
                        }

                        //Prepare AcSupInvoiceDSerial
                        var doc_order_details_serial_ex = new AcSupInvoiceDSerial()
                        {
                            AcSupInvoiceDSerialID = Guid.NewGuid().ToString(),
                            AcSupInvoiceMID = docHeader.AcSupInvoiceMID,
                            ItemNo = detRow.ItemNo,
                            ItemDisplaySeq = detRow.ItemNo,
                            AcCompanyID = companyID,
                            AcStockID = detRow.AcStockID,
                            AcStockUOMID = detRow.AcStockUOMID,
                            StockSerialNumber = detailsRow.StockSerialNumber,
                            ItemQuantity = 1.0m,
                            ItemRemark1 = detRow.ItemRemark1,
                            ItemRemark2 = "",
                            CreateBy = by_user,
                            CreateDate = DateTime.Now,
                            EditBy = by_user,
                            EditDate = DateTime.Now,
                            Stamp = 0,
                            //Match Info
                            MatchIsActive = "N",
                            MatchItemNo = 0
                        };

                        // Serial rows carry the line's ItemNo and remark but always have match off
                        // and MatchItemNo 0, whatever the line's own match values are.
                        doc_order_details_serial.Add(doc_order_details_serial_ex);
                    }
                }
            }

            //Insert into AcSupInvoiceM, AcSupInvoiceD and AcSupInvoiceDSerial
            var trans = Db.OpenTransaction();

            // Header, then lines, then serials are saved inside the open OrmLite transaction. If
            // any Save throws, the catch rolls back, so no header is kept without its lines.
            try
            {
                // OrmLite's Save inserts when the key is not yet present; the invoice ID was
                // checked as unused at the start.
                Db.Save(doc_order);

                // Lines are saved in request order.
                foreach (var row in doc_order_details)
                {
                    Db.Save(row);
                }
                // Serial rows follow all the lines, each under its own GUID key.
                foreach (var row in doc_order_details_serial)
                {
                    Db.Save(row);
                }

                //Commit
                trans.Commit();
            } catch (Exception ex)
            {
                //Roll Back
                trans.Rollback();

                //Validation 5: Check document save failed
                //--------- Cannot do error handling without validator
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    // The save failure is reported under "DocumentSaving", both as the property
                    // name and as the code.
                    var error = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    // The message is the document number, a blank line (two newlines), then the
                    // exception text.
                    var message = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupInvoiceMID, Environment.NewLine, ex.Message);
                    // The attempted value is the invoice ID, the same as for the other
                    // header-level failures.
                    var failure = new ValidationFailure(error, message, docHeader.AcSupInvoiceMID, "DocumentSaving");
                    context.AddFailure(failure);
                });

                // The rule just added always fails, so this Validate always throws. The caller
                // sees the database exception only through its message text.
                response = validator.Validate(request.SupplierInvoice);
                if (!response.IsValid)
                {
                    throw response.ToException();
                }
                //---------
            }

            // Holds the name of the step in progress so the posting error can report where it
            // stopped.
            string strPostingSteps = "";

            // Posting runs after the save has committed and outside that transaction. If a step
            // fails, nothing here removes the saved invoice or undoes earlier steps. The error
            // names the step that was running.
            try
            {
                //Posting State
                strPostingSteps = "Posting State";
                // Each step gets its own command on the same connection. The first one resets the
                // posting state with the 'RESET' argument.
                var cmd0 = Db.CreateCommand();
                // The procedures run in this fixed order: reset posting state, matching,
                // statement, e-invoice, GST, account, stock. Each receives only the document
                // number.
                cmd0.CommandText = "EXEC dbo.pfPostSupInvoicePostingState @DocumentNumber, 'RESET'";
                // The command text calls the procedure through EXEC, so the command type stays
                // Text.
                cmd0.CommandType = CommandType.Text;

                // The document number parameter is created without an explicit type, unlike the
                // typed lookup parameters above.
                cmd0.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));

                // The returned row count is not used; a step counts as failed only if it throws.
                cmd0.ExecNonQuery();

                //Posting Matching
                strPostingSteps = "Posting Matching";
                // The matching step runs second, before statement posting.
                var cmd5 = Db.CreateCommand();
                cmd5.CommandText = "EXEC dbo.pfPostSupInvoiceMatching @DocumentNumber";
                cmd5.CommandType = CommandType.Text;
                cmd5.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                cmd5.ExecNonQuery();

                //Posting Statement
                strPostingSteps = "Posting Statement";
                // Statement posting runs after matching.
                var cmd1 = Db.CreateCommand();
                cmd1.CommandText = "EXEC dbo.pfPostSupInvoiceToStatement @DocumentNumber";
                cmd1.CommandType = CommandType.Text;

                cmd1.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));

                cmd1.ExecNonQuery();

                //Posting EInvoice
                strPostingSteps = "Posting EInvoice";
                // E-invoice posting comes after statement posting and before GST.
                var cmd2 = Db.CreateCommand();
                cmd2.CommandText = "EXEC dbo.pfPostSupInvoiceEInvoice @DocumentNumber";
                cmd2.CommandType = CommandType.Text;

                cmd2.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));

                // This step calls ADO.NET's ExecuteNonQuery directly, where the other steps use
                // OrmLite's ExecNonQuery; both run the command and the count is ignored.
                cmd2.ExecuteNonQuery();

                //Posting GST
                strPostingSteps = "Posting GST";
                // GST posting follows the e-invoice step.
                var cmd3 = Db.CreateCommand();
                cmd3.CommandText = "EXEC dbo.pfPostSupInvoiceGST @DocumentNumber";
                cmd3.CommandType = CommandType.Text;

                cmd3.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));

                cmd3.ExecNonQuery();

                //Posting Account
                strPostingSteps = "Posting Account";
                // Account posting runs after GST.
                var cmd4 = Db.CreateCommand();
                cmd4.CommandText = "EXEC dbo.pfPostSupInvoiceAccount @DocumentNumber";
                cmd4.CommandType = CommandType.Text;

                cmd4.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));

                cmd4.ExecNonQuery();

                //Posting Stock
                strPostingSteps = "Posting Stock";
                // Stock posting is the last step.
                var cmd6 = Db.CreateCommand();
                cmd6.CommandText = "EXEC dbo.pfPostSupInvoiceStock @DocumentNumber";
                cmd6.CommandType = CommandType.Text;

                cmd6.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));

                // When this last call returns without an exception, posting is complete and the
                // method moves on to reading the invoice back.
                cmd6.ExecNonQuery();
            } catch (Exception ex)
            {
                //Validation 5: Check posting error
                //--------- Cannot do error handling without validator
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    // Posting failures are reported under "DocumentPosting", both as the property
                    // name and as the code.
                    var error = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    // For example, a failure in the GST step yields "Document failed to post at
                    // [Posting GST]. Document Number: …", then a blank line and the exception
                    // message.
                    var message = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupInvoiceMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(error, message, docHeader.AcSupInvoiceMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                // This always throws because the rule just added always fails. The invoice stays
                // committed, so resending the same request fails the duplicate ID check at the
                // start.
                response = validator.Validate(request.SupplierInvoice);
                if (!response.IsValid)
                {
                    throw response.ToException();
                }
                //---------
            }

            // The response is read back from the database after posting, so it shows the stored
            // rows rather than the request.
            var found = new SupplierInvoiceSimple();
            // OrmLite's Single returns the first matching header row, mapped onto the simple
            // header type.
            found.DocumentHeader = Db.Single<AcSupInvoiceMSimple>(x => x.AcSupInvoiceMID == docHeader.AcSupInvoiceMID);
            // Lines are sorted by ItemNo in memory after the select, not by the database.
            found.DocumentDetails = Db.Select<AcSupInvoiceDSimple>(o => o.AcSupInvoiceMID == docHeader.AcSupInvoiceMID).OrderBy(p => p.ItemNo).ToList();

            // All serial rows for the invoice are loaded in one query and then shared out to the
            // lines.
            var found_details_serial = Db.Select<AcSupInvoiceDSerialSimple>(serial => serial.AcSupInvoiceMID == docHeader.AcSupInvoiceMID).OrderBy(p => p.ItemNo).ToList();

            // Each line receives the serials whose invoice ID and ItemNo match its own; a line
            // with no serials gets an empty list.
            foreach (var detail in found.DocumentDetails)
            {
                // Serials are attached to lines by ItemNo within this invoice.
                detail.AcSupInvoiceDSerialSimple = found_details_serial.Where(x => x.AcSupInvoiceMID == detail.AcSupInvoiceMID && x.ItemNo == detail.ItemNo).ToList();
            }

            // The response wraps the reloaded invoice rather than the request's header and lines.
            return new CreateSupplierInvoiceSimpleResponse()
            {
                SupplierInvoice = found
            };
        }
    }
}
