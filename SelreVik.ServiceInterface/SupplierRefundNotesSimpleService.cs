/*
 * Creates a single supplier refund note, with its payment and detail rows, for an authenticated
 * caller who holds the add permission. The request's header, detail and payment objects are
 * converted to simple types and checked for shape. They are then checked against the database and
 * turned into full records. Account numbers, currency, term and e-invoice fields on those records
 * come from company settings, the supplier master, stock records and payment-method records. All
 * checks share one accumulating validator, so any failure reaches the caller as a validation
 * exception, whether it is a missing record, a payment mismatch, a save error or a posting error.
 * The rows are saved in one transaction, five stored procedures then post the document in a fixed
 * order outside that transaction, and the stored document is read back as the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack;
using SelreVik.ServiceModel;
using ServiceStack.OrmLite;
using ServiceStack.Web;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.Types.SupplierRefundNote;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.Text;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;
using SelreVik.ServiceInterface.Helpers;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// A service for creating supplier refund notes; every call needs an authenticated session.
    /// </summary>
    [Authenticate]
    public class SupplierRefundNotesSimpleService : Service
    {

        private const int PageCount = 20; // default page count

        /// <summary>
        /// Creates one refund note in stages. It validates the request and referenced records,
        /// builds the header from supplier and company settings, and builds payment and detail
        /// rows. It then saves everything in one transaction, runs the posting procedures, and
        /// returns the stored document. Any failure surfaces as a validation exception.
        /// </summary>
        [RequiredPermission("SupplierRefundNote-Transaction.ADD")]
        public object Post(CreateSupplierRefundNoteSimple request)
        {
            // This raises the command timeout to 600 seconds for commands on this connection,
            // which includes the posting procedures below.
            OrmLiteConfig.SetCommandTimeout(Db, 600);

            // ConvertTo maps properties by name into the simple types. From here on, every read of
            // request data goes through docHeader, docDetails and docPayments, apart from the
            // validators, which receive the request's own SupplierRefundNote object.
            var docHeader = request.SupplierRefundNote.DocumentHeader.ConvertTo<AcSupRefundNoteMSimple>();
            // The detail list drives the header totals below. Later each entry also becomes one
            // stored detail row, in request order.
            var docDetails = request.SupplierRefundNote.DocumentDetails.ConvertTo<List<AcSupRefundNoteDSimple>>();
            // Each payment entry becomes one stored payment row, and the sum of these rows must
            // equal the document's final amount before anything is saved.
            var docPayments = request.SupplierRefundNote.DocumentPaymentDetails.ConvertTo<List<AcSupRefundNotePaySimple>>();

            // The full records start empty and are filled field by field. Only this header and the
            // two lists are written at save time, so any field not assigned below keeps the
            // default of its type.
            var recHeader = new AcSupRefundNoteM();
            var recDetails = new List<AcSupRefundNoteD>();
            var recPayments = new List<AcSupRefundNotePay>();

            // Request-shape validation runs first, so a malformed request throws before any
            // database lookup.
            var v = new SupplierRefundNoteSimple_Add_Validator();
            // The empty result is replaced by every Validate call, so r always holds the outcome
            // of the most recent check.
            var r = new ValidationResult();

            // The validator receives the whole SupplierRefundNote object rather than the converted
            // header, so its rules see the request exactly as it was sent.
            r = v.Validate(request.SupplierRefundNote);
            // ToException gathers every failure in the result into one exception, so the caller
            // sees all shape errors together rather than only the first.
            if (!r.IsValid) throw r.ToException();

            // This second validator collects database-dependent failures. A rule is added only
            // after a check has failed, and every added rule always reports its failure. Because
            // rules are never removed, any rule on this instance makes every later Validate call
            // fail.
            var v2 = new SupplierRefundNoteSimpleValidator();
            // Each lookup builds its own command inside a using block, so the command is disposed
            // before the next check creates another.
            using (IDbCommand cmd = Db.CreateCommand())
            {
                // A header ID that already exists is rejected; this endpoint only creates.
                cmd.CommandText = @"SELECT 1 As Record FROM AcSupRefundNoteM WHERE AcSupRefundNoteMID = @AcSupRefundNoteMID";
                cmd.CommandType = CommandType.Text;
                // The ID is bound as a parameter, so its value is compared as data and never
                // becomes part of the SQL text.
                var o = cmd.CreateParam("AcSupRefundNoteMID", docHeader.AcSupRefundNoteMID);
                cmd.Parameters.Add(o);

                // ExecuteScalar returns null when the query finds no row. A non-null result
                // therefore means a header with this ID is already stored.
                object objOut = cmd.ExecuteScalar();
                if (objOut != null)
                {
                    // The lambda captures docHeader, so the message shows the request's values at
                    // the time Validate later runs the rule.
                    v2.RuleFor(r2 => r2).Custom((r2, context) =>
                    {
                        // Every existence failure in this method is reported under a property name
                        // built from IsExists, whichever record it concerns.
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = $"Record already exists. Refund Note Number: {docHeader.AcSupRefundNoteMID}";
                        var failure = new ValidationFailure(property, msg, docHeader.AcSupRefundNoteMID, "RecordExists");
                        context.AddFailure(failure);
                    });
                }
            }

            using (IDbCommand cmd = Db.CreateCommand())
            {
                // The supplier's own refund note number must be unique per supplier, independent
                // of the header ID.
                cmd.CommandText = @"SELECT 1 As Record FROM AcSupRefundNoteM WHERE AcSupplierID = @AcSupplierID AND SupplierRefundNoteNumber = @SupplierRefundNoteNumber";
                cmd.CommandType = CommandType.Text;
                // Both values are bound as parameters, so a note number that contains quotes or
                // other SQL characters is matched literally.
                var o = cmd.CreateParam("AcSupplierID", docHeader.AcSupplierID);
                var o2 = cmd.CreateParam("SupplierRefundNoteNumber", docHeader.SupplierRefundNoteNumber);
                cmd.Parameters.Add(o);
                cmd.Parameters.Add(o2);

                // A row here means this supplier already has a note with the same number, even
                // when its header ID differs from the one requested.
                object objOut = cmd.ExecuteScalar();
                if (objOut != null)
                {
                    v2.RuleFor(r2 => r2).Custom((r2, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = $"Record already exists. Supplier ID: {docHeader.AcSupplierID}; Supplier Refund Note Number: {docHeader.SupplierRefundNoteNumber}";
                        var failure = new ValidationFailure(property, msg, docHeader.AcSupInvoiceMID, "RecordExists");
                        context.AddFailure(failure);
                    });
                }
            }

            using (IDbCommand cmd = Db.CreateCommand())
            {
                // This query only tests existence. The company that owns the location is read
                // separately once all checks have passed.
                cmd.CommandText = @"SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
                cmd.CommandType = CommandType.Text;
                var o = cmd.CreateParam("AcLocationID", docHeader.AcLocationID);
                cmd.Parameters.Add(o);

                object objOut = cmd.ExecuteScalar();
                // The test is reversed from the duplicate checks: here a missing row, not a found
                // one, adds the failure.
                if (objOut == null)
                {
                    v2.RuleFor(r2 => r2).Custom((r2, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = $"Location not exists. Location ID: {docHeader.AcLocationID}";
                        var failure = new ValidationFailure(property, msg, docHeader.AcSupRefundNoteMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }

            using (IDbCommand cmd = Db.CreateCommand())
            {
                // The supplier is checked only for existence here; its currency and term are read
                // after validation.
                cmd.CommandText = @"SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
                cmd.CommandType = CommandType.Text;
                var o = cmd.CreateParam("AcSupplierID", docHeader.AcSupplierID);
                cmd.Parameters.Add(o);

                object objOut = cmd.ExecuteScalar();
                if (objOut == null)
                {
                    v2.RuleFor(r2 => r2).Custom((r2, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = $"Supplier not exists. Supplier ID: {docHeader.AcSupplierID}";
                        var failure = new ValidationFailure(property, msg, docHeader.AcSupRefundNoteMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }

            using (IDbCommand cmd = Db.CreateCommand())
            {
                // The invoice is looked up by its ID alone.
                cmd.CommandText = @"SELECT 1 As Record FROM AcSupInvoiceM WHERE AcSupInvoiceMID = @AcSupInvoiceMID";
                cmd.CommandType = CommandType.Text;
                var o = cmd.CreateParam("AcSupInvoiceMID", docHeader.AcSupInvoiceMID);
                cmd.Parameters.Add(o);

                object objOut = cmd.ExecuteScalar();
                if (objOut == null)
                {
                    v2.RuleFor(r2 => r2).Custom((r2, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = $"Supplier Invoice Number not exists. Supplier Invoice Number: {docHeader.AcSupInvoiceMID}";
                        var failure = new ValidationFailure(property, msg, docHeader.AcSupInvoiceMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }

            // Location, supplier, invoice and both duplicate checks are reported together in one
            // exception rather than one at a time.
            r = v2.Validate(request.SupplierRefundNote);
            // Past this throw, the location, supplier and invoice are known to exist, and neither
            // the header ID nor the supplier's note number is already in use.
            if (!r.IsValid) throw r.ToException();

            // p is reused, first for the location parameter and then for the supplier parameter.
            IDbDataParameter p;

            p = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: System.Data.DbType.String);
            // The company is taken from the location rather than from the request. The location's
            // existence is checked above.
            var acCompanyId = Db.Scalar<string>(@"SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { p });

            // Every create and edit audit field on the header and rows records this fixed user,
            // whoever called.
            var userId = "WEB API";

            // Every later read takes row 0 of this list, so the method requires the company to
            // have a settings row.
            List<AcCompanySystemSetting> dtCoSysSetting = null;
            var pCompanyID = Db.CreateParam("AcCompanyID", acCompanyId, dbType: System.Data.DbType.String);
            // This one settings row supplies several values: the header's default accounts,
            // department and job, the detail fallbacks for purchase and purchase-return accounts,
            // the detail GST account, and the day count for the consolidation schedule.
            dtCoSysSetting = Db.SqlList<AcCompanySystemSetting>(@"SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoPurchase, AccountNoGSTInputControl, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, EInvoiceMYSConsolidateByDaysAfterMonth FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { pCompanyID });

            List<AcSupplier> dtCompSupp = null;
            p = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, dbType: System.Data.DbType.String);
            // The supplier's existence was checked above, so this lookup returns a row for the
            // reads below.
            dtCompSupp = Db.SqlList<AcSupplier>(@"SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new[] { p });

            // Department and job on the header come from company settings and are later copied
            // onto every payment and detail row.
            recHeader.AcAccountDepartmentID = dtCoSysSetting[0].AcAccountDepartmentID;
            recHeader.AcAccountJobID = dtCoSysSetting[0].AcAccountJobID;
            recHeader.AcCompanyID = acCompanyId;
            // The header's discount, tax and trade accounts all come from the company's settings,
            // not from the supplier or the request.
            recHeader.AccountNoDiscount = dtCoSysSetting[0].AccountNoPurchaseDiscount;
            recHeader.AccountNoTax = dtCoSysSetting[0].AccountNoPurchaseTax;
            recHeader.AccountNoTrade = dtCoSysSetting[0].AccountNoTradeDebtorControl;
            // Currency and term come from row 0 of the supplier lookup, which exists because the
            // supplier was validated above.
            recHeader.AcCurrencyID = dtCompSupp[0].AcCurrencyID;
            // The request's header ID becomes the key that links every detail and payment row to
            // this header. It is also the document number passed to each posting procedure.
            recHeader.AcSupRefundNoteMID = docHeader.AcSupRefundNoteMID;
            recHeader.AcSupplierID = docHeader.AcSupplierID;
            recHeader.AcLocationID = docHeader.AcLocationID;
            recHeader.SupplierDONumber = string.Empty;
            recHeader.SupplierRefundNoteNumber = docHeader.SupplierRefundNoteNumber;
            recHeader.AcTermID = dtCompSupp[0].AcTermID;
            // The create and edit stamps each read DateTime.Now separately, so on one record they
            // can differ slightly.
            recHeader.CreateBy = userId;
            recHeader.CreateDate = DateTime.Now;
            // The rate is fixed at 1, so every Local field below copies its document-currency
            // figure unchanged.
            recHeader.CurrencyRate = 1;
            // Only the date part of the request date is kept, so any time of day the caller sends
            // is dropped from the GST date and the document date.
            recHeader.GSTDocumentDate = docHeader.DocumentDate.Date;
            recHeader.AcPurchaseGroupMID = "SYSTEM";
            // These sums are 0 when there are no detail lines.
            recHeader.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            recHeader.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            recHeader.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            // The net amount equals the item total price because the document-level discount is
            // set to 0 below.
            recHeader.DocumentNetAmount = recHeader.DocumentItemTotalPrice;
            recHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
            // The final amount is the net item total plus the request's cent balance. For example,
            // lines of 100.00 and 50.50 with a cent balance of -0.50 give a net of 150.50 and a
            // final amount of 150.00.
            recHeader.DocumentFinalAmount = recHeader.DocumentNetAmount + recHeader.DocumentCentBalance;
            recHeader.DocumentDate = docHeader.DocumentDate.Date;
            // No document-level discount is applied, which keeps the net amount and the item total
            // equal.
            recHeader.DocumentDiscountAmount = 0;
            recHeader.DocumentDiscountType = "";
            recHeader.DocumentItemDiscountAmountWithGST = recHeader.DocumentItemDiscountTotal;
            recHeader.DocumentItemDiscountAmountWithoutGST = recHeader.DocumentItemDiscountTotal;
            recHeader.DocumentItemGrossTotalWithGST = recHeader.DocumentItemGrossTotal;
            recHeader.DocumentItemGrossTotalWithoutGST = recHeader.DocumentItemGrossTotal;
            recHeader.DocumentItemGSTAmount = 0;
            recHeader.DocumentItemLocalGSTAmount = 0;
            recHeader.DocumentItemTotalPriceWithGST = recHeader.DocumentItemTotalPrice;
            recHeader.DocumentItemTotalPriceWithoutGST = recHeader.DocumentItemTotalPrice;
            // The local cent balance is copied straight from the request, in line with the fixed
            // rate of 1.
            recHeader.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            recHeader.DocumentLocalDiscountAmount = 0;
            recHeader.DocumentLocalFinalAmount = recHeader.DocumentFinalAmount;
            recHeader.DocumentLocalItemDiscountTotalWithGST = recHeader.DocumentItemDiscountTotal;
            recHeader.DocumentLocalItemDiscountTotalWithoutGST = recHeader.DocumentItemDiscountTotal;
            recHeader.DocumentLocalItemGrossTotal = recHeader.DocumentItemGrossTotal;
            recHeader.DocumentLocalItemGrossTotalWithGST = recHeader.DocumentItemGrossTotal;
            recHeader.DocumentLocalItemGrossTotalWithoutGST = recHeader.DocumentItemGrossTotal;
            recHeader.DocumentLocalItemTotalPrice = recHeader.DocumentItemTotalPrice;
            recHeader.DocumentLocalNetAmount = recHeader.DocumentItemTotalPrice;
            recHeader.DocumentNote = "";
            recHeader.DocumentRemark = docHeader.DocumentRemark;
            recHeader.EditBy = userId;
            recHeader.EditDate = DateTime.Now;
            recHeader.ImportDeclarationNumber = "";
            recHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            recHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            recHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            recHeader.ExtraRemark4 = docHeader.ExtraRemark4;
            recHeader.IsCancel = "N";
            // GST, SLT and SVT are all off. That is why the GST amounts are 0 and each WithGST and
            // WithoutGST pair holds the same figure.
            recHeader.IsEnableGST = "N";
            recHeader.IsEnableSLT = "N";
            recHeader.IsEnableSVT = "N";
            recHeader.AcSupInvoiceMID = docHeader.AcSupInvoiceMID;
            recHeader.DocumentReason = docHeader.DocumentReason;
            recHeader.RefDocumentNo = docHeader.RefDocumentNo;
            recHeader.SSTExemptionCertNumber = "";
            // Stamp starts at 0 on the new header, as it does on every new row built below.
            recHeader.Stamp = 0;


            // =========== E-Invoice MYS ===========
            var eInvHelper = new EInvoiceMYSHelper(Db);

            // Whether e-invoicing applies is decided for this company on the document's date. The
            // result sets the flag stored on the header and decides whether consolidation dates
            // are filled.
            var isEnableEInvoiceMYS = eInvHelper.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, acCompanyId);
            var acCompanySystemSetting = eInvHelper.GetCompanySystemSetting(acCompanyId);
            // The company record fills the buyer side of the e-invoice fields further down.
            var acCompany = eInvHelper.GetAcCompany(acCompanyId);
            // This second supplier read supplies the e-invoice fields, the self-billed flag and
            // the e-invoice currency.
            var acSupplier = eInvHelper.GetAcSupplier(docHeader.AcSupplierID);

            #region "E-Invoice"
            // The flag chooses between two sources. When it is false, the supplier e-invoice
            // fields come from the supplier master alone. Otherwise non-null request values
            // override the master values.
            var useSuppTxnSupplierEInvoiceElements = docHeader.IsUseTransactionSupplierElement;

            recHeader.IsEnableEInvoiceMYS = eInvHelper.BooleanToStringYN(isEnableEInvoiceMYS);
            // A note created here is never marked consolidated, so the consolidated document
            // number stays empty.
            recHeader.IsConsolidatedEInvoice = "N";
            recHeader.EInvoiceDocumentNumber_Consolidated = string.Empty;

            // Only these three exact flow strings are honoured. Any other value, null included, is
            // decided by the supplier's self-billed flag, where anything but "Y" gives Not
            // Applicable.
            if (docHeader.AcEInvoiceDocumentFlowID == "Open")
            {
                // Open and Ready to Submit set the same document type and tax type; only the
                // stored flow name differs.
                recHeader.AcEInvoiceDocumentFlowID = "Open";
                recHeader.AcEInvoiceDocumentTypeID = "14";
                recHeader.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Ready to Submit")
            {
                recHeader.AcEInvoiceDocumentFlowID = "Ready to Submit";
                recHeader.AcEInvoiceDocumentTypeID = "14";
                recHeader.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Not Applicable")
            {
                // Not Applicable sets the document tax type to an empty string rather than null.
                recHeader.AcEInvoiceDocumentFlowID = "Not Applicable";
                recHeader.AcEInvoiceDocumentTypeID = "NA";
                recHeader.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else
            {
                // Determine based on the supplier's self-billed setting
                if (acSupplier.EInvoiceIsSelfBilledSupplier != "Y")
                {
                    recHeader.AcEInvoiceDocumentFlowID = "Not Applicable";
                    recHeader.AcEInvoiceDocumentTypeID = "NA";
                    recHeader.AcEInvoiceItemTaxTypeID_Document = string.Empty;
                }
                else
                {
                    recHeader.AcEInvoiceDocumentFlowID = "Ready to Submit";
                    recHeader.AcEInvoiceDocumentTypeID = "14";
                    recHeader.AcEInvoiceItemTaxTypeID_Document = "06";
                }
            }

            #region "E-Invoice Consolidation - Supplier"

            // The consolidation dates are set only when e-invoicing is enabled for this company
            // and document date; otherwise they are left as the new header has them.
            if (isEnableEInvoiceMYS == true)
            {
                var docDate = docHeader.DocumentDate.Date; // already date part

                // Eligible submit date range: document date to the 7th day of next month

                // schedule = firstDayNextMonth + (consolidateByDaysAfterMonth - 1)
                var firstDayNextMonth = new DateTime(docDate.AddMonths(1).Year, docDate.AddMonths(1).Month, 1);
                var SubmitDateFrom = docDate;
                var SubmitDateTo = new DateTime(firstDayNextMonth.Year, firstDayNextMonth.Month, 7);
                // For example, a setting of 7 schedules day 7 of the next month and a setting of 1
                // schedules day 1. A setting of 0 lands on the last day of the document's month.
                // The upper bound of the eligible range stays on day 7 whatever the setting is.
                var scheduledDate = firstDayNextMonth.AddDays(dtCoSysSetting[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);

                // These three dates are the only consolidation fields written here, and
                // IsConsolidatedEInvoice stays N whether or not they are set.
                recHeader.ConsolidatedEInvoiceEligibleSubmitDateFrom = SubmitDateFrom;
                recHeader.ConsolidatedEInvoiceEligibleSubmitDateTo = SubmitDateTo;
                recHeader.ConsolidatedEInvoiceScheduledSubmitDate = scheduledDate;
            }

            #endregion

            // With this flag off, the supplier master alone supplies the supplier e-invoice
            // fields. Empty values are replaced by fixed fallback literals, except name,
            // registration number and address lines, which have none.
            if (useSuppTxnSupplierEInvoiceElements == false)
            {
                recHeader.EInvoiceRegName_Supplier = acSupplier.EInvoiceRegName;
                recHeader.EInvoiceRegTIN_Supplier = acSupplier.EInvoiceRegTIN;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegTIN_Supplier))
                    recHeader.EInvoiceRegTIN_Supplier = "EI00000000010";
                // The general registration number is always stored, and the matching type-specific
                // field below may copy it.
                recHeader.EInvoiceRegNumber_Supplier = acSupplier.EInvoiceRegNumber;
                recHeader.EInvoiceSupplierIsMalaysian = acSupplier.EInvoiceIsMalaysian;
                // The registration type decides which one of the four type-specific number fields
                // is filled. Any other value, including null, leaves all four unset in this
                // branch.
                recHeader.EInvoiceSupplierRegType = acSupplier.EInvoiceRegType;
                // User based to set the EInvoiceRegNumber_Supplier to above fields
                if (recHeader.EInvoiceSupplierRegType == "NRIC")
                {
                    // For NRIC, the supplier's own NRIC value is preferred and the general number
                    // fills in when it is empty. For example, an empty NRIC value with a general
                    // number present stores that general number in both fields. The other three
                    // types follow the same pattern.
                    recHeader.EInvoiceSupplierRegNumber_NRIC = acSupplier.EInvoiceRegNumber_NRIC;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceSupplierRegNumber_NRIC))
                        recHeader.EInvoiceSupplierRegNumber_NRIC = recHeader.EInvoiceRegNumber_Supplier;
                }
                else if (recHeader.EInvoiceSupplierRegType == "BRN")
                {
                    recHeader.EInvoiceSupplierRegNumber_BRN = acSupplier.EInvoiceRegNumber_BRN;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceSupplierRegNumber_BRN))
                        recHeader.EInvoiceSupplierRegNumber_BRN = recHeader.EInvoiceRegNumber_Supplier;
                }
                else if (recHeader.EInvoiceSupplierRegType == "PASSPORT")
                {
                    recHeader.EInvoiceSupplierRegNumber_PASSPORT = acSupplier.EInvoiceRegNumber_PASSPORT;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceSupplierRegNumber_PASSPORT))
                        recHeader.EInvoiceSupplierRegNumber_PASSPORT = recHeader.EInvoiceRegNumber_Supplier;
                }
                else if (recHeader.EInvoiceSupplierRegType == "ARMY")
                {
                    recHeader.EInvoiceSupplierRegNumber_ARMY = acSupplier.EInvoiceRegNumber_ARMY;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceSupplierRegNumber_ARMY))
                        recHeader.EInvoiceSupplierRegNumber_ARMY = recHeader.EInvoiceRegNumber_Supplier;
                }

                recHeader.EInvoiceRegSSTNumber_Supplier = acSupplier.EInvoiceRegSSTNumber;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegSSTNumber_Supplier))
                    recHeader.EInvoiceRegSSTNumber_Supplier = "NA";

                recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = acSupplier.EInvoiceRegTourismTaxRegNumber;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegTourismTaxRegNumber_Supplier))
                    recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = "NA";

                recHeader.EInvoiceRegEmail_Supplier = acSupplier.EInvoiceRegEmail;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegEmail_Supplier))
                    recHeader.EInvoiceRegEmail_Supplier = "NA";

                recHeader.AcEInvoiceSupplierMSICID_Supplier = acSupplier.AcEInvoiceSupplierMSICID;
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceSupplierMSICID_Supplier))
                    recHeader.AcEInvoiceSupplierMSICID_Supplier = "00000";

                recHeader.EInvoiceRegBusinessActivityDescription_Supplier = acSupplier.EInvoiceRegBusinessActivityDescription;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegBusinessActivityDescription_Supplier))
                    recHeader.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable";

                recHeader.EInvoiceAddressLine0_Supplier = acSupplier.EInvoiceAddressLine0;
                recHeader.EInvoiceAddressLine1_Supplier = acSupplier.EInvoiceAddressLine1;
                recHeader.EInvoiceAddressLine2_Supplier = acSupplier.EInvoiceAddressLine2;

                recHeader.EInvoiceAddressPostalZone_Supplier = acSupplier.EInvoiceAddressPostalZone;
                if (string.IsNullOrEmpty(recHeader.EInvoiceAddressPostalZone_Supplier))
                    recHeader.EInvoiceAddressPostalZone_Supplier = "NA";

                recHeader.EInvoiceAddressCityName_Supplier = acSupplier.EInvoiceAddressCityName;
                if (string.IsNullOrEmpty(recHeader.EInvoiceAddressCityName_Supplier))
                    recHeader.EInvoiceAddressCityName_Supplier = "NA";

                recHeader.AcEInvoiceAddressStateID_Supplier = acSupplier.AcEInvoiceAddressStateID;
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceAddressStateID_Supplier))
                    recHeader.AcEInvoiceAddressStateID_Supplier = "17";

                recHeader.AcEInvoiceAddressCountryID_Supplier = acSupplier.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceAddressCountryID_Supplier))
                    recHeader.AcEInvoiceAddressCountryID_Supplier = "MYS";

                // The master's raw contact number and a ten-zero fallback are passed to
                // SanitizePhone20, and its result is the stored value.
                recHeader.EInvoiceRegContactNumber_Supplier = ContactNumberSanitizerHelper.SanitizePhone20(acSupplier.EInvoiceRegContactNumber, "0000000000"); ;
            }
            else
            {
                // A request value is used whenever it is not null, and an empty string counts as
                // supplied. The empty-value fallbacks that follow then apply to it as well.
                if (docHeader.EInvoiceRegName_Supplier != null)
                    recHeader.EInvoiceRegName_Supplier = docHeader.EInvoiceRegName_Supplier;
                else
                    recHeader.EInvoiceRegName_Supplier = acSupplier.EInvoiceRegName;
                if (docHeader.EInvoiceRegTIN_Supplier != null)
                    recHeader.EInvoiceRegTIN_Supplier = docHeader.EInvoiceRegTIN_Supplier;
                else
                    recHeader.EInvoiceRegTIN_Supplier = acSupplier.EInvoiceRegTIN;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegTIN_Supplier))
                    recHeader.EInvoiceRegTIN_Supplier = "EI00000000010";
                // The general registration number is chosen here and chosen again in the same way
                // just before the type-specific fields are set, so both assignments give the same
                // value.
                if (docHeader.EInvoiceRegNumber_Supplier != null)
                    recHeader.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier;
                else
                    recHeader.EInvoiceRegNumber_Supplier = acSupplier.EInvoiceRegNumber;
                if (docHeader.EInvoiceSupplierIsMalaysian != null)
                    recHeader.EInvoiceSupplierIsMalaysian = docHeader.EInvoiceSupplierIsMalaysian;
                else
                    recHeader.EInvoiceSupplierIsMalaysian = acSupplier.EInvoiceIsMalaysian;
                // Unlike the master-only branch, an empty or missing Malaysian flag defaults to Y
                // in this branch.
                if (string.IsNullOrEmpty(recHeader.EInvoiceSupplierIsMalaysian))
                    recHeader.EInvoiceSupplierIsMalaysian = "Y";
                if (docHeader.EInvoiceSupplierRegType != null)
                    recHeader.EInvoiceSupplierRegType = docHeader.EInvoiceSupplierRegType;
                else
                    recHeader.EInvoiceSupplierRegType = acSupplier.EInvoiceRegType;
                // Unlike the master-only branch, a missing registration type defaults to NRIC
                // here. As a result, one of the four type-specific fields is always filled when
                // the type is absent.
                if (string.IsNullOrEmpty(recHeader.EInvoiceSupplierRegType))
                    recHeader.EInvoiceSupplierRegType = "NRIC";
                // User based to set the EInvoiceRegNumber_Supplier to above fields
                if (docHeader.EInvoiceRegNumber_Supplier != null)
                    recHeader.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier;
                else
                    recHeader.EInvoiceRegNumber_Supplier = acSupplier.EInvoiceRegNumber;
                // The type-specific field always takes the general registration number in this
                // branch; the supplier's type-specific values are not consulted.
                if (recHeader.EInvoiceSupplierRegType == "NRIC")
                    recHeader.EInvoiceSupplierRegNumber_NRIC = recHeader.EInvoiceRegNumber_Supplier;
                else if (recHeader.EInvoiceSupplierRegType == "BRN")
                    recHeader.EInvoiceSupplierRegNumber_BRN = recHeader.EInvoiceRegNumber_Supplier;
                else if (recHeader.EInvoiceSupplierRegType == "PASSPORT")
                    recHeader.EInvoiceSupplierRegNumber_PASSPORT = recHeader.EInvoiceRegNumber_Supplier;
                else if (recHeader.EInvoiceSupplierRegType == "ARMY")
                    recHeader.EInvoiceSupplierRegNumber_ARMY = recHeader.EInvoiceRegNumber_Supplier;
                if (docHeader.EInvoiceRegSSTNumber_Supplier != null)
                    recHeader.EInvoiceRegSSTNumber_Supplier = docHeader.EInvoiceRegSSTNumber_Supplier;
                else
                    recHeader.EInvoiceRegSSTNumber_Supplier = acSupplier.EInvoiceRegSSTNumber;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegSSTNumber_Supplier))
                    recHeader.EInvoiceRegSSTNumber_Supplier = "NA";
                if (docHeader.EInvoiceRegTourismTaxRegNumber_Supplier != null)
                    recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = docHeader.EInvoiceRegTourismTaxRegNumber_Supplier;
                else
                    recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = acSupplier.EInvoiceRegTourismTaxRegNumber;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegTourismTaxRegNumber_Supplier))
                    recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = "NA";
                if (docHeader.EInvoiceRegEmail_Supplier != null)
                    recHeader.EInvoiceRegEmail_Supplier = docHeader.EInvoiceRegEmail_Supplier;
                else
                    recHeader.EInvoiceRegEmail_Supplier = acSupplier.EInvoiceRegEmail;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegEmail_Supplier))
                    recHeader.EInvoiceRegEmail_Supplier = "NA";
                if (docHeader.AcEInvoiceSupplierMSICID_Supplier != null)
                    recHeader.AcEInvoiceSupplierMSICID_Supplier = docHeader.AcEInvoiceSupplierMSICID_Supplier;
                else
                    recHeader.AcEInvoiceSupplierMSICID_Supplier = acSupplier.AcEInvoiceSupplierMSICID;
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceSupplierMSICID_Supplier))
                    recHeader.AcEInvoiceSupplierMSICID_Supplier = "00000";
                if (docHeader.EInvoiceRegBusinessActivityDescription_Supplier != null)
                    recHeader.EInvoiceRegBusinessActivityDescription_Supplier = docHeader.EInvoiceRegBusinessActivityDescription_Supplier;
                else
                    recHeader.EInvoiceRegBusinessActivityDescription_Supplier = acSupplier.EInvoiceRegBusinessActivityDescription;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegBusinessActivityDescription_Supplier))
                    recHeader.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable";

                if (docHeader.EInvoiceAddressLine0_Supplier != null)
                {
                    recHeader.EInvoiceAddressLine0_Supplier = docHeader.EInvoiceAddressLine0_Supplier;
                    recHeader.EInvoiceAddressLine1_Supplier = docHeader.EInvoiceAddressLine1_Supplier;
                    recHeader.EInvoiceAddressLine2_Supplier = docHeader.EInvoiceAddressLine2_Supplier;
                }
                else
                {
                    recHeader.EInvoiceAddressLine0_Supplier = acSupplier.EInvoiceAddressLine0;
                    recHeader.EInvoiceAddressLine1_Supplier = acSupplier.EInvoiceAddressLine1;
                    recHeader.EInvoiceAddressLine2_Supplier = acSupplier.EInvoiceAddressLine2;
                }

                if (docHeader.EInvoiceAddressPostalZone_Supplier != null)
                    recHeader.EInvoiceAddressPostalZone_Supplier = docHeader.EInvoiceAddressPostalZone_Supplier;
                else
                    recHeader.EInvoiceAddressPostalZone_Supplier = acSupplier.EInvoiceAddressPostalZone;
                if (string.IsNullOrEmpty(recHeader.EInvoiceAddressPostalZone_Supplier))
                    recHeader.EInvoiceAddressPostalZone_Supplier = "NA";
                if (docHeader.EInvoiceAddressCityName_Supplier != null)
                    recHeader.EInvoiceAddressCityName_Supplier = docHeader.EInvoiceAddressCityName_Supplier;
                else
                    recHeader.EInvoiceAddressCityName_Supplier = acSupplier.EInvoiceAddressCityName;
                if (string.IsNullOrEmpty(recHeader.EInvoiceAddressCityName_Supplier))
                    recHeader.EInvoiceAddressCityName_Supplier = "NA";
                if (docHeader.AcEInvoiceAddressStateID_Supplier != null)
                    recHeader.AcEInvoiceAddressStateID_Supplier = docHeader.AcEInvoiceAddressStateID_Supplier;
                else
                    recHeader.AcEInvoiceAddressStateID_Supplier = acSupplier.AcEInvoiceAddressStateID;
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceAddressStateID_Supplier))
                    recHeader.AcEInvoiceAddressStateID_Supplier = "17";
                // The country fallback is the same literal as in the master-only branch, so both
                // branches store the same value when no country is given.
                if (docHeader.AcEInvoiceAddressCountryID_Supplier != null)
                    recHeader.AcEInvoiceAddressCountryID_Supplier = docHeader.AcEInvoiceAddressCountryID_Supplier;
                else
                    recHeader.AcEInvoiceAddressCountryID_Supplier = acSupplier.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceAddressCountryID_Supplier))
                    recHeader.AcEInvoiceAddressCountryID_Supplier = "MYS";

                // Here a whitespace-only contact number counts as not supplied, which is stricter
                // than the null checks used for the other fields.
                var contactNumberToUse1 = string.IsNullOrWhiteSpace(docHeader.EInvoiceRegContactNumber_Supplier) ? acSupplier.EInvoiceRegContactNumber : docHeader.EInvoiceRegContactNumber_Supplier;
                // The chosen number passes through the same sanitizer and fallback as in the
                // master-only branch.
                recHeader.EInvoiceRegContactNumber_Supplier = ContactNumberSanitizerHelper.SanitizePhone20(contactNumberToUse1, "0000000000");
            }

            // The company fills the buyer side and is copied as stored, with no fallback values.
            recHeader.EInvoiceRegName_Buyer = acCompany.EInvoiceRegName;
            recHeader.EInvoiceRegTIN_Buyer = acCompany.EInvoiceRegTIN;
            recHeader.EInvoiceRegNumber_Buyer = acCompany.EInvoiceRegNumber;
            recHeader.EInvoiceBuyerIsMalaysian = acCompany.EInvoiceIsMalaysian;
            recHeader.EInvoiceBuyerRegType = acCompany.EInvoiceRegType;
            // All four buyer type-specific numbers are copied, whereas the supplier side fills at
            // most one of its four.
            recHeader.EInvoiceBuyerRegNumber_NRIC = acCompany.EInvoiceRegNumber_NRIC;
            recHeader.EInvoiceBuyerRegNumber_PASSPORT = acCompany.EInvoiceRegNumber_PASSPORT;
            recHeader.EInvoiceBuyerRegNumber_BRN = acCompany.EInvoiceRegNumber_BRN;
            recHeader.EInvoiceBuyerRegNumber_ARMY = acCompany.EInvoiceRegNumber_ARMY;
            recHeader.EInvoiceRegSSTNumber_Buyer = acCompany.EInvoiceRegSSTNumber;
            recHeader.EInvoiceRegEmail_Buyer = acCompany.EInvoiceRegEmail;
            recHeader.EInvoiceAddressLine0_Buyer = acCompany.EInvoiceAddressLine0;
            recHeader.EInvoiceAddressLine1_Buyer = acCompany.EInvoiceAddressLine1;
            recHeader.EInvoiceAddressLine2_Buyer = acCompany.EInvoiceAddressLine2;
            recHeader.EInvoiceAddressPostalZone_Buyer = acCompany.EInvoiceAddressPostalZone;
            recHeader.EInvoiceAddressCityName_Buyer = acCompany.EInvoiceAddressCityName;
            recHeader.AcEInvoiceAddressStateID_Buyer = acCompany.AcEInvoiceAddressStateID;
            recHeader.AcEInvoiceAddressCountryID_Buyer = acCompany.AcEInvoiceAddressCountryID;
            // The buyer contact number is copied as stored, without the sanitizer used on the
            // supplier side.
            recHeader.EInvoiceRegContactNumber_Buyer = acCompany.EInvoiceRegContactNumber;

            // The version comes from the company's e-invoice setup when there is one, else "1.0".
            var acSetup = eInvHelper.InitEInvoiceData(acCompanyId);
            if (acSetup != null)
                recHeader.EInvoiceVersion = acSetup.EInvoiceVersion;
            else
                recHeader.EInvoiceVersion = "1.0";

            // The e-invoice document number is the supplier's refund note number, not this
            // system's document ID.
            recHeader.EInvoiceDocumentNumber = recHeader.SupplierRefundNoteNumber;

            recHeader.EInvoiceValidationUUID_Original = string.Empty;
            recHeader.EInvoiceCancelReason = string.Empty;

            // EInvoiceDate keeps only the date part, while EInvoiceDateTime below also carries a
            // time.
            recHeader.EInvoiceDate = docHeader.DocumentDate.Date;
            // The document date is combined with the current time of day, because the request
            // supplies only the date part.
            recHeader.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(DateTime.Now.TimeOfDay);
            // The signature and the original validation UUID start empty, and nothing in this
            // method fills them later.
            recHeader.EInvoiceIssuerDigitalSignature = string.Empty;

            // Two reads supply currency. The e-invoice currency comes from the e-invoice supplier
            // record, and the header currency at the top came from the earlier supplier lookup.
            // Both reads use the same supplier ID.
            recHeader.AcEInvoiceCurrencyID = acSupplier.AcCurrencyID;
            // The e-invoice rate matches the header's fixed rate of 1, so e-invoice amounts equal
            // the document amounts.
            recHeader.EInvoiceCurrencyRate = 1;

            // Debit/Credit Note Only
            recHeader.AcEInvoiceBillingFrequencyID = null;
            // Billing frequency and billing period are all left null on this note.
            recHeader.EInvoiceBillingPeriodStartDate = null;
            recHeader.EInvoiceBillingPeriodEndDate = null;

            recHeader.AcEInvoiceItemTaxTypeID_Document = recHeader.AcEInvoiceItemTaxTypeID_Document ?? string.Empty;
            // Tax per type, taxable amount, exemption amount and fees are all 0, consistent with
            // tax being switched off on the header.
            recHeader.EInvoiceDocumentTaxAmountPerTaxType = 0;
            recHeader.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0;
            recHeader.EInvoiceDocumentTaxExemptionDetails = null;
            recHeader.EInvoiceDocumentAmountExemptedFromTax = 0;
            recHeader.EInvoiceTotalFeeChargeAmount = 0;
            recHeader.EInvoiceRoundingAmount = recHeader.DocumentLocalCentBalance;
            recHeader.EInvoiceTotalTaxAmount = recHeader.DocumentItemGSTAmount;
            // With GST and document discount both 0, the excluding-tax and including-tax totals
            // both equal the item total price. The payable amount still carries the cent balance,
            // which also goes to rounding. For example, 150.50 with -0.50 gives 150.50 excluding
            // and including tax, -0.50 rounding and 150.00 payable.
            recHeader.EInvoiceTotalNetAmount = recHeader.DocumentItemTotalPriceWithoutGST;
            recHeader.EInvoiceTotalExcludingTax = recHeader.DocumentItemTotalPriceWithoutGST - recHeader.DocumentDiscountAmount;
            recHeader.EInvoiceTotalIncludingTax = recHeader.EInvoiceTotalExcludingTax + recHeader.DocumentItemGSTAmount;
            recHeader.EInvoiceTotalPayableAmount = recHeader.DocumentFinalAmount;

            // Payment mode, bank account, terms and prepayment details are cleared to null or 0 on
            // the e-invoice header; the payment rows below hold the actual payments.
            recHeader.AcEInvoicePaymentModeID = null;
            recHeader.EInvoiceSupplierBankAccountNumber = null;
            recHeader.EInvoicePaymentTerms = null;
            recHeader.EInvoicePrePaymentAmount = 0;
            recHeader.EInvoicePrePaymentDate = null;
            recHeader.EInvoicePrePaymentDateTime = null;
            recHeader.EInvoicePrePaymentReferenceNumber = null;
            recHeader.EInvoiceBillReferenceNumber = null;
            // Shipping is marked as not going to a separate recipient, and billing as the same as
            // shipping. Every shipping recipient field below is therefore null, apart from the
            // Malaysian flag and registration type defaults.
            recHeader.EInvoiceIsShippingRecipientApplicable = "N";
            recHeader.EInvoiceIsBillingSameAsShipping = "Y";
            recHeader.EInvoiceShippingRecipientName = null;
            recHeader.EInvoiceShippingRecipientAddressLine0 = null;
            recHeader.EInvoiceShippingRecipientAddressLine1 = null;
            recHeader.EInvoiceShippingRecipientAddressLine2 = null;
            recHeader.EInvoiceShippingRecipientAddressPostalZone = null;
            recHeader.EInvoiceShippingRecipientAddressCityName = null;
            recHeader.AcEInvoiceAddressStateID_ShippingRecipient = null;
            recHeader.AcEInvoiceAddressCountryID_ShippingRecipient = null;
            recHeader.EInvoiceShippingRecipientTIN = null;
            recHeader.EInvoiceShippingRecipientRegNumber = null;
            recHeader.EInvoiceShippingRecipientIsMalaysian = "Y";
            recHeader.EInvoiceShippingRecipientRegType = "BRN";
            recHeader.EInvoiceShippingRecipientRegNumber_NRIC = null;
            recHeader.EInvoiceShippingRecipientRegNumber_PASSPORT = null;
            recHeader.EInvoiceShippingRecipientRegNumber_BRN = null;
            recHeader.EInvoiceShippingRecipientRegNumber_ARMY = null;
            recHeader.EInvoiceCustomsFormReferenceNumber = null;
            recHeader.EInvoiceIncoterms = null;
            recHeader.EInvoiceFreeTradeAgreement = null;
            recHeader.EInvoiceAuthorisationNumberForCertifiedExporter = null;
            recHeader.EInvoiceCustomsFormNo2ReferenceNumber = null;
            // Additional discount, additional fee and other charges are all 0 or off, so they
            // leave the e-invoice totals above unchanged.
            recHeader.EInvoiceAdditionalDiscountAmount = 0;
            recHeader.EInvoiceAdditionalFeeAmount = 0;
            recHeader.EInvoiceOtherChargesIsEnabled = "N";
            recHeader.EInvoiceOtherChargesAmount = 0;
            recHeader.EInvoiceOtherChargesReason = null;
            #endregion


            // =========== Payment Details ===========
            foreach (AcSupRefundNotePaySimple detRow in docPayments)
            {
                // Each payment row is built from one request entry plus the account numbers of its
                // payment method.
                var recRow = new AcSupRefundNotePay();

                List<AcBillPaymentMethod> dtBillPaymentMethod = null;
                // The method ID is bound as a string parameter.
                var p2 = Db.CreateParam("AcBillPaymentMethodID", detRow.AcBillPaymentMethodID, dbType: System.Data.DbType.String);

                // The payment account and bank-charge account on the row both come from this
                // method record.
                dtBillPaymentMethod = Db.SqlList<AcBillPaymentMethod>(@"SELECT AcBillPaymentMethodID, AccountNoPayment, AccountNoBankCharge FROM AcBillPaymentMethod WHERE AcBillPaymentMethodID = @AcBillPaymentMethodID", new[] { p2 });

                // A null result and an empty result both add the failure.
                if (dtBillPaymentMethod == null || dtBillPaymentMethod.Count == 0)
                {
                    // The lambda captures this iteration's detRow, so the message names the method
                    // ID of the entry that failed.
                    v2.RuleFor(r2 => r2).Custom((r2, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = $"Bill Payment Method ID not exists. Bill Payment Method ID: {detRow.AcBillPaymentMethodID}";
                        var failure = new ValidationFailure(property, msg, docHeader.AcSupRefundNoteMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                // Validation runs inside the loop, before the row is built. A missing payment
                // method therefore throws before the first-row read below is reached on an empty
                // list.
                r = v2.Validate(request.SupplierRefundNote);
                if (!r.IsValid) throw r.ToException();

                // Every row gets a new GUID key, and the request's ItemNo also serves as the
                // display order.
                recRow.AcSupRefundNotePayID = Guid.NewGuid().ToString();
                recRow.AcSupRefundNoteMID = docHeader.AcSupRefundNoteMID;
                recRow.ItemNo = detRow.ItemNo;
                recRow.ItemDisplaySeq = detRow.ItemNo;
                recRow.AcBillPaymentMethodID = detRow.AcBillPaymentMethodID;
                recRow.ItemReferenceNumber = detRow.ItemReferenceNumber;
                recRow.ItemRemark1 = detRow.ItemRemark1;
                // The second remark is always empty; only the first remark comes from the request.
                recRow.ItemRemark2 = "";
                recRow.ItemCurrencyRate = 1;
                // No bank charge amount is recorded, although the bank-charge account is still
                // copied from the method.
                recRow.ItemBankCharge = 0;
                // ItemPaymentAmount also takes the request's currency amount, so all three payment
                // amount fields on the row hold the same figure.
                recRow.ItemPaymentAmount = detRow.ItemCurrencyPaymentAmount;
                recRow.CreateBy = userId;
                recRow.CreateDate = DateTime.Now;
                recRow.EditBy = userId;
                recRow.EditDate = DateTime.Now;
                recRow.Stamp = 0;
                // Company and location on the row match the header's.
                recRow.AcCompanyID = acCompanyId;
                recRow.AcLocationID = docHeader.AcLocationID;
                recRow.AccountNoPayment = dtBillPaymentMethod[0].AccountNoPayment;
                recRow.AccountNoBankCharge = dtBillPaymentMethod[0].AccountNoBankCharge;
                // Department and job are the header's, which came from company settings.
                recRow.AcAccountDepartmentID = recHeader.AcAccountDepartmentID;
                recRow.AcAccountJobID = recHeader.AcAccountJobID;
                // A new payment row is not void, has no payment or void date, and is not matched
                // to any other document.
                recRow.IsPaymentVoid = "N";
                recRow.PaymentDate = null;
                recRow.PaymentVoidDate = null;
                recRow.MatchIsActive = "N";
                recRow.MatchType = string.Empty;
                recRow.MatchDocumentNo = string.Empty;
                recRow.MatchItemNo = 0;
                // The rate is 1, so the local and currency payment amounts equal the request
                // amount.
                recRow.ItemLocalPaymentAmount = detRow.ItemCurrencyPaymentAmount;
                recRow.ItemCurrencyPaymentAmount = detRow.ItemCurrencyPaymentAmount;

                recPayments.Add(recRow);
            }

            // =========== Detail ===========
            foreach (AcSupRefundNoteDSimple detRow in docDetails)
            {
                {
                    // dt holds either the single placeholder or the stock lookup result. Every
                    // later read on a line takes its row 0.
                    List<Acvw_AcStockCompany> dt = new List<Acvw_AcStockCompany>();

                    // A line counts as non-stock only when both IDs are exactly empty strings; a
                    // null stock or UOM ID still goes to the lookup. The blank placeholder row
                    // gives the reads below something to index. Its account and e-invoice fields
                    // are empty, so they fall back to company settings and the literal defaults.
                    if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                    {
                        var blankStock = new Acvw_AcStockCompany();
                        dt.Add(blankStock);
                    }
                    else
                    {
                        // The company parameter built for the settings lookup is reused here, so
                        // each line's stock must belong to the location's company.
                        var pStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: System.Data.DbType.String);
                        var p2 = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: System.Data.DbType.String);

                        // The view is filtered by company, stock and UOM together, so a stock that
                        // exists only under another UOM counts as missing.
                        dt = Db.SqlList<Acvw_AcStockCompany>(@"SELECT AcStockID, StockIsSerialNumber, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { pCompanyID, pStockID, p2 });

                        // A placeholder line never reaches this check, because it skips the
                        // lookup.
                        if (dt.Count == 0)
                        {
                            v2.RuleFor(r2 => r2).Custom((r2, context) =>
                            {
                                var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                var msg = $"Stock not exists. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}";
                                var failure = new ValidationFailure(property, msg, docHeader.AcSupRefundNoteMID, "RecordNotExists");
                                context.AddFailure(failure);
                            });
                        }

                        // The stock check is enforced right away, so the first-row reads below
                        // never run on an empty lookup result.
                        r = v2.Validate(request.SupplierRefundNote);
                        if (!r.IsValid) throw r.ToException();
                    }

                    var recRow = new AcSupRefundNoteD();

                    // Detail keys are new GUIDs. Creating the same document twice is stopped by
                    // the header ID check at the top, not by these keys.
                    recRow.AcSupRefundNoteDID = Guid.NewGuid().ToString();
                    recRow.AcSupRefundNoteMID = docHeader.AcSupRefundNoteMID;
                    recRow.ItemNo = detRow.ItemNo;
                    recRow.ItemDisplaySeq = detRow.ItemNo;

                    recRow.AcCompanyID = acCompanyId;
                    recRow.AcStockID = detRow.AcStockID;
                    recRow.AcLocationID = docHeader.AcLocationID;
                    recRow.AcStockUOMID = detRow.AcStockUOMID;
                    // Price, quantity and totals are stored as the request gives them, and gross
                    // or total is not recomputed from price and quantity. For example, a line sent
                    // with price 10, quantity 3 and gross 25 is stored with gross 25.
                    recRow.ItemUnitPrice = detRow.ItemUnitPrice;
                    recRow.ItemQuantity = detRow.ItemQuantity;
                    recRow.ItemGrossTotal = detRow.ItemGrossTotal;
                    recRow.ItemDiscountType = System.Convert.ToString(System.Convert.ToString(detRow.ItemDiscountAmount));
                    recRow.ItemDiscountAmount = detRow.ItemDiscountAmount;
                    recRow.ItemTotalPrice = detRow.ItemTotalPrice;
                    // The local figures copy the currency figures because the line rate is 1.
                    recRow.ItemCurrencyRate = 1;
                    recRow.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                    recRow.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                    recRow.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                    recRow.ItemRemark1 = detRow.ItemRemark1;
                    recRow.ItemRemark2 = "";
                    recRow.MatchIsActive = "N";
                    recRow.MatchType = "";
                    recRow.MatchDocumentNo = "";
                    recRow.MatchItemNo = 0;
                    recRow.CreateBy = userId;
                    recRow.CreateDate = DateTime.Now;
                    recRow.EditBy = userId;
                    recRow.EditDate = DateTime.Now;
                    recRow.Stamp = 0;

                    // The line has no tax code, a GST percent of 0 and the GST-inclusive flag.
                    // With GST at 0, every WithGST and WithoutGST pair below holds the same
                    // figure.
                    recRow.AcTaxID = "";
                    recRow.ItemIsGSTInclusive = "Y";
                    recRow.ItemIsCapitalGoods = "N";
                    recRow.ItemGSTPercent = 0;
                    recRow.ItemUnitPriceInput = detRow.ItemUnitPrice;
                    recRow.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                    recRow.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                    recRow.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                    recRow.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                    recRow.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                    recRow.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                    recRow.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                    recRow.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                    recRow.ItemGSTAmount = 0;
                    recRow.ItemLocalGSTAmount = 0;
                    recRow.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                    recRow.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                    recRow.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                    recRow.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                    recRow.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                    recRow.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;
                    // A null tax input is stored as an empty string, and any spaces around a given
                    // value are removed.
                    recRow.ItemTaxInput = (detRow.ItemTaxInput ?? "").Trim();

                    // A negative quantity books to the purchase-return account and zero or
                    // positive to the purchase account. In both cases the stock's own account
                    // comes first and the company setting is the fallback.
                    if (detRow.ItemQuantity < 0)
                    {
                        if (!string.IsNullOrEmpty(dt[0].AccountNoPurchaseReturn))
                            recRow.AccountNoItem = dt[0].AccountNoPurchaseReturn;
                        else
                            recRow.AccountNoItem = dtCoSysSetting[0].AccountNoPurchaseReturn;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(dt[0].AccountNoPurchase))
                            recRow.AccountNoItem = dt[0].AccountNoPurchase;
                        else
                            recRow.AccountNoItem = dtCoSysSetting[0].AccountNoPurchase;
                    }
                    // Every line's GST account is the company's output-control account, whatever
                    // the sign of the quantity.
                    recRow.AccountNoGST = dtCoSysSetting[0].AccountNoGSTOutputControl;
                    // Department and job match the header's, which also came from company
                    // settings.
                    recRow.AcAccountDepartmentID = dtCoSysSetting[0].AcAccountDepartmentID;
                    recRow.AcAccountJobID = dtCoSysSetting[0].AcAccountJobID;
                    recRow.AcTariffID = "";

                    // A placeholder line stores the placeholder's barcode, which this method never
                    // sets.
                    recRow.StockBarcode = dt[0].StockBarcode;
                    recRow.ItemRemark3 = "";

                    // =========== E-Invoice MYS ===========
                    recRow.EInvoiceItemDescription = (detRow.ItemRemark1 == null ? string.Empty : detRow.ItemRemark1).Length <= 300 ? detRow.ItemRemark1 : detRow.ItemRemark1.Substring(0, 300);
                    // The e-invoice unit price, subtotal and total excluding tax reuse the line's
                    // without-GST figures, and the e-invoice tax rate and tax amount are 0.
                    recRow.EInvoiceItemUnitPrice = recRow.ItemUnitPriceWithoutGST;
                    recRow.EInvoiceItemTaxRate = 0;
                    recRow.EInvoiceItemTaxAmount = 0;
                    recRow.EInvoiceItemSubTotal = recRow.ItemGrossTotalWithoutGST;
                    recRow.EInvoiceItemTotalExcludingTax = recRow.ItemTotalPriceWithoutGST;
                    // The quantity keeps its sign, so a negative line is stored negative here as
                    // well.
                    recRow.EInvoiceItemQuantity = detRow.ItemQuantity;
                    // The measurement is cut to 5 characters, so "CARTON" is stored as "CARTO". A
                    // null UOM stays null.
                    recRow.EInvoiceItemMeasurement = (detRow.AcStockUOMID == null ? string.Empty : detRow.AcStockUOMID).Length <= 5 ? detRow.AcStockUOMID : detRow.AcStockUOMID.Substring(0, 5);
                    recRow.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;

                    // ============================================================
                    // Respect user-selected Classification & Tax Type if provided.
                    // Validate against DB first.
                    // ============================================================
                    var postedClassId = (detRow.AcEInvoiceItemClassificationID ?? string.Empty).Trim();
                    var postedTaxTypeId = (detRow.AcEInvoiceItemTaxTypeID ?? string.Empty).Trim();

                    // A posted code must exist in its table. Failures for both codes are collected
                    // and thrown together at the validation below.
                    if (!string.IsNullOrWhiteSpace(postedClassId))
                    {
                        // Each check builds its own Id parameter, even though both use the same
                        // name.
                        var pChk = Db.CreateParam("Id", postedClassId, dbType: System.Data.DbType.String);
                        // COUNT(1) always returns a row, so a 0 result means the code is unknown
                        // and the integer can be tested directly.
                        int classExists = Db.Scalar<int>(
                            @"SELECT COUNT(1) FROM AcEInvoiceItemClassification WHERE AcEInvoiceItemClassificationID = @Id", new[] { pChk });
                        if (classExists == 0)
                        {
                            v2.RuleFor(r2 => r2).Custom((r2, context) =>
                            {
                                var property = context.ParentContext.PropertyChain.BuildPropertyName(nameof(AcSupRefundNoteD.AcEInvoiceItemClassificationID));
                                var msg = $"E-Invoice Item Classification not exists. Code: {postedClassId} (ItemNo: {detRow.ItemNo})";
                                context.AddFailure(new ValidationFailure(property, msg, postedClassId, "RecordNotExists"));
                            });
                        }
                    }

                    // The tax type check works the same way as the classification check, against
                    // its own table.
                    if (!string.IsNullOrWhiteSpace(postedTaxTypeId))
                    {
                        var pChk = Db.CreateParam("Id", postedTaxTypeId, dbType: System.Data.DbType.String);
                        int taxTypeExists = Db.Scalar<int>(
                            @"SELECT COUNT(1) FROM AcEInvoiceItemTaxType WHERE AcEInvoiceItemTaxTypeID = @Id", new[] { pChk });
                        if (taxTypeExists == 0)
                        {
                            v2.RuleFor(r2 => r2).Custom((r2, context) =>
                            {
                                var property = context.ParentContext.PropertyChain.BuildPropertyName(nameof(AcSupRefundNoteD.AcEInvoiceItemTaxTypeID));
                                var msg = $"E-Invoice Item Tax Type not exists. Code: {postedTaxTypeId} (ItemNo: {detRow.ItemNo})";
                                context.AddFailure(new ValidationFailure(property, msg, postedTaxTypeId, "RecordNotExists"));
                            });
                        }
                    }

                    // This throw covers both code checks for this line, so a failing line stops
                    // the method before any later line is examined.
                    r = v2.Validate(request.SupplierRefundNote);
                    if (!r.IsValid) throw r.ToException();

                    // The stock's own codes are trimmed the same way. A placeholder line gives
                    // empty strings here, because its fields are never set.
                    var taxTypeIdFromDb = (dt.FirstOrDefault()?.AcEInvoiceItemTaxTypeID ?? string.Empty).Trim();
                    var classIdFromDb = (dt.FirstOrDefault()?.AcEInvoiceItemClassificationID ?? string.Empty).Trim();

                    // The tax type and classification come from the posted code first, then the
                    // stock's own code, then the literal fallback. Placeholder non-stock lines
                    // always fall through to the stock-less choices.
                    recRow.AcEInvoiceItemTaxTypeID = !string.IsNullOrWhiteSpace(postedTaxTypeId) ? postedTaxTypeId : (!string.IsNullOrWhiteSpace(taxTypeIdFromDb) ? taxTypeIdFromDb : "06");
                    // For example, a classification posted as spaces, on a stock line with no
                    // classification of its own, ends as the literal fallback, because both
                    // candidates trim to empty.
                    recRow.AcEInvoiceItemClassificationID = !string.IsNullOrWhiteSpace(postedClassId) ? postedClassId : (!string.IsNullOrWhiteSpace(classIdFromDb) ? classIdFromDb : "022");

                    // Lines are added in request order; the response later re-sorts them by
                    // ItemNo.
                    recDetails.Add(recRow);
                }
            }

            // =========== Payment Currency Amount ===========
            recHeader.DocumentPaymentCurrencyAmount = (decimal)0;
            // An empty payment list leaves the amount at 0 instead of summing.
            if (recPayments.Count > 0)
                recHeader.DocumentPaymentCurrencyAmount = recPayments.Sum(item => item.ItemCurrencyPaymentAmount);

            // The document payment amount equals the currency amount because the rate is 1.
            recHeader.DocumentPaymentAmount = recHeader.DocumentPaymentCurrencyAmount;

            // The payments must add up to the final amount exactly, cent balance included. For
            // example, a final amount of 150.00 is met by 100.00 plus 50.00 but rejected at
            // 149.99. With no payments the sum is 0, so a note with a non-zero total is rejected.
            if (recHeader.DocumentPaymentCurrencyAmount != recHeader.DocumentFinalAmount)
            {
                // The message shows both amounts to two decimals, but the comparison is exact. For
                // example, 150.004 against 150.00 fails, while the message shows 150.00 for both.
                v2.RuleFor(r2 => r2).Custom((r2, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = $"Total payment amount should matched Document Total Amount. Total Payment Amount: {recHeader.DocumentPaymentCurrencyAmount:n2}; Document Total Amount: {recHeader.DocumentFinalAmount:n2}";
                        var failure = new ValidationFailure(property, msg, docHeader.AcSupRefundNoteMID, "PaymentAmountNotMatchDocumentTotalAmount");
                        context.AddFailure(failure);
                    });
            }

            // This is the last check before anything is written; no rows have been saved up to
            // this point.
            r = v2.Validate(request.SupplierRefundNote);
            if (!r.IsValid) throw r.ToException();

            // =========== Saving Data ===========
            using (var trans = Db.OpenTransaction())
            {
                try
                {
                    // Save inserts or updates by primary key. The false argument skips referenced
                    // child objects, so details and payments are saved in their own loops below.
                    Db.Save(recHeader, false);

                    // The header is saved first, then the details, then the payments.
                    foreach (AcSupRefundNoteD rec in recDetails)
                        Db.Save(rec, false);

                    foreach (AcSupRefundNotePay rec in recPayments)
                        Db.Save(rec, false);

                    trans.Commit();
                }
                catch (Exception ex)
                {
                    // Rollback undoes every save made before the failure.
                    trans.Rollback();

                    // The failure text adds the database error's message after two line breaks.
                    v2.RuleFor(r2 => r2).Custom((r2, context) =>
                        {
                            var property = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                            var msg = $"Document failed to save. Document Number: {docHeader.AcSupRefundNoteMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
                            var failure = new ValidationFailure(property, msg, docHeader.AcSupRefundNoteMID, "DocumentSaving");
                            context.AddFailure(failure);
                        });

                    r = v2.Validate(request.SupplierRefundNote);
                    // The rule just added always fails, so this always throws; the method never
                    // reaches posting after a failed save.
                    if (!r.IsValid) throw r.ToException();
                }
            }

            // =========== Posting ===========
            string strPostingSteps = "";
            try
            {
                // The step label is updated before each procedure runs. That way the failure
                // message names the procedure that threw.
                strPostingSteps = "Posting State"; // Step 1
                // Each posting step builds a new command instead of reusing the previous one.
                IDbCommand cmd;
                cmd = Db.CreateCommand();
                // The first procedure receives the document number and the literal RESET; the
                // other four receive only the document number.
                cmd.CommandText = @"EXEC dbo.pfPostSupRefundNotePostingState @DocumentNumber, 'RESET'";
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add(cmd.CreateParam("DocumentNumber", docHeader.AcSupRefundNoteMID));
                cmd.ExecNonQuery();

                // The steps run in a fixed order: posting state, GST, account, e-invoice, then
                // stock. An exception stops the chain, so the later steps do not run.
                strPostingSteps = "Posting GST"; // Step 2
                cmd = Db.CreateCommand();
                cmd.CommandText = @"EXEC dbo.pfPostSupRefundNoteGST @DocumentNumber";
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add(cmd.CreateParam("DocumentNumber", docHeader.AcSupRefundNoteMID));
                cmd.ExecNonQuery();

                strPostingSteps = "Posting Account"; // Step 3
                cmd = Db.CreateCommand();
                cmd.CommandText = @"EXEC dbo.pfPostSupRefundNoteAccount @DocumentNumber";
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add(cmd.CreateParam("DocumentNumber", docHeader.AcSupRefundNoteMID));
                cmd.ExecNonQuery();

                strPostingSteps = "Posting E-Invoice"; // Step 4
                cmd = Db.CreateCommand();
                cmd.CommandText = @"EXEC dbo.pfPostSupRefundNoteEInvoice @DocumentNumber";
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add(cmd.CreateParam("DocumentNumber", docHeader.AcSupRefundNoteMID));
                cmd.ExecuteNonQuery();

                strPostingSteps = "Posting Stock"; // Step 5
                cmd = Db.CreateCommand();
                cmd.CommandText = @"EXEC dbo.pfPostSupRefundNoteStock @DocumentNumber";
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add(cmd.CreateParam("DocumentNumber", docHeader.AcSupRefundNoteMID));
                cmd.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // Posting runs after the commit, so after a posting failure the saved rows remain
                // stored, and the caller gets an exception that names the failed step.
                v2.RuleFor(r2 => r2).Custom((r2, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var msg = $"Document failed to post at [{strPostingSteps}]. Document Number: {docHeader.AcSupRefundNoteMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
                    var failure = new ValidationFailure(property, msg, docHeader.AcSupRefundNoteMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                r = v2.Validate(request.SupplierRefundNote);
                // The rule just added always fails, so this always throws and no response is
                // returned for a document that failed to post.
                if (!r.IsValid) throw r.ToException();
            }

            // The response is read back from storage after posting, with detail and payment rows
            // ordered by ItemNo. It reflects what the posting procedures left rather than the
            // objects built above.
            var response2 = new SupplierRefundNoteSimple();

            // The query selects every column of the view for this one document.
            var sql_ = $@"
SELECT a.* FROM Acvw_AcSupRefundNoteM a
WHERE a.AcSupRefundNoteMID = @AcSupRefundNoteMID
";
            // The header is read through the view, not the base table.
            response2.DocumentHeader = Db.Single<AcSupRefundNoteMSimple>(sql_, new[] { Db.CreateParam("AcSupRefundNoteMID", docHeader.AcSupRefundNoteMID) });

            // Details and payments are read with typed selects keyed by the header ID, then sorted
            // in memory by ItemNo.
            response2.DocumentDetails = Db.Select<AcSupRefundNoteDSimple>(o => o.AcSupRefundNoteMID == docHeader.AcSupRefundNoteMID).OrderBy(x => x.ItemNo).ToList();

            response2.DocumentPaymentDetails = Db.Select<AcSupRefundNotePaySimple>(o => o.AcSupRefundNoteMID == docHeader.AcSupRefundNoteMID).OrderBy(x => x.ItemNo).ToList();

            // The response wraps the document as read back from storage.
            var response = new CreateSupplierRefundNoteSimpleResponse { SupplierRefundNote = response2 };

            return response;

        }

    }
}
