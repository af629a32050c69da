/*
 * Creates one supplier refund note in a foreign currency from a request made of a header, item
 * lines and payment lines, and returns the stored document. The request is checked in stages:
 * request shape, then duplicates and referenced records, then the invoice, then each payment
 * method and stock item, then the payment total. One validator instance collects failure rules
 * across these stages, and each stage throws before the next stage reads any looked-up row. The
 * header, lines and payments are saved in one transaction. Posting procedures then run against the
 * saved note, and the stored rows are read back for the response.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using ServiceStack;
using ServiceStack.Text;
using ServiceStack.Validation;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceInterface.lib;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;
using types = SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every operation in this service requires an authenticated session.
    /// </summary>
    [Authenticate]
    public class SupplierRefundNotesSimple_Currency_Service : Service
    {
        /// <summary>
        /// The page size for listing. The create path does not read it.
        /// </summary>
        const int PageCount = 20;

        #region POST
        /// <summary>
        /// Callers need the add permission for supplier refund notes.
        /// </summary>
        [RequiredPermission("SupplierRefundNote-Transaction.ADD")]
        public object Post(CreateSupplierRefundNoteSimple_Currency request)
        {
            #region Init Data and Check Data
            // ConvertTo copies properties by matching name into the currency-specific types, so
            // request fields with no matching property are dropped. These three objects are the
            // only input; every stored value below comes from them, from the database, or from a
            // fixed value.
            types.SupplierRefundNote.AcSupRefundNoteMSimple_Currency docHeader = request.SupplierRefundNote.DocumentHeader.ConvertTo<types.SupplierRefundNote.AcSupRefundNoteMSimple_Currency>();
            // Each request line becomes one stored item line in the loop further down. The header
            // totals are summed from this same list before that loop runs.
            List<types.SupplierRefundNote.AcSupRefundNoteDSimple_Currency> docDetails = request.SupplierRefundNote.DocumentDetails.ConvertTo<List<types.SupplierRefundNote.AcSupRefundNoteDSimple_Currency>>();
            // Each payment line becomes one stored payment row, and their sum must equal the
            // header's final amount before anything is saved.
            List<types.SupplierRefundNote.AcSupRefundNotePaySimple_Currency> docPayDetails = request.SupplierRefundNote.DocumentPaymentDetails.ConvertTo<List<types.SupplierRefundNote.AcSupRefundNotePaySimple_Currency>>();
            //----------
            types.SupplierRefundNote.AcSupRefundNoteM recHeader = new types.SupplierRefundNote.AcSupRefundNoteM();
            // These stored-row lists are filled by the loops below and written only after every
            // check has passed.
            List<types.SupplierRefundNote.AcSupRefundNoteD> recDetails = new List<types.SupplierRefundNote.AcSupRefundNoteD>();
            // Payment rows are built before the item lines, so an unknown payment method is
            // reported even when an item line would also fail.
            List<types.SupplierRefundNote.AcSupRefundNotePay> recPayDetails = new List<types.SupplierRefundNote.AcSupRefundNotePay>();
            //----------
            types.SupplierRefundNoteSimple_Currency_Add_Validator validatorAdd = new types.SupplierRefundNoteSimple_Currency_Add_Validator();
            // This starting value is replaced at once by the add validator's result and then by
            // each later Validate call.
            ValidationResult results = new ValidationResult();
            // The add validator checks the request shape first and throws before any database
            // lookups run.
            results = validatorAdd.Validate(request.SupplierRefundNote);
            // ToException turns the collected failures into one exception, so the request ends
            // here with all shape errors at once and no database lookups run.
            if (!results.IsValid) { throw results.ToException(); }
            //----------
            types.SupplierRefundNoteSimple_Currency_Validator validator = new types.SupplierRefundNoteSimple_Currency_Validator();
            //Check Header Duplicate
            IDbCommand dbCmdCheckDup001 = Db.CreateCommand();
            // The query returns a value only when a matching row exists. ExecuteScalar gives null
            // when there are no rows, so the null test alone tells existing from new.
            dbCmdCheckDup001.CommandText = @"SELECT 1 As Record FROM AcSupRefundNoteM WHERE AcSupRefundNoteMID = @AcSupRefundNoteMID";
            dbCmdCheckDup001.CommandType = CommandType.Text;
            // The ID is passed as a parameter rather than placed in the SQL text. All the checks
            // below follow this pattern.
            IDbDataParameter paramsCheckDup001 = Db.CreateParam("AcSupRefundNoteMID", docHeader.AcSupRefundNoteMID, typeof(string));
            dbCmdCheckDup001.Parameters.Add(paramsCheckDup001);
            // The refund note ID must be new. On a match, a rule is registered and reported
            // together with the other failures at the next Validate call.
            if (dbCmdCheckDup001.ExecuteScalar() != null)
            {
                // The rule targets the whole request object and always adds a failure when it
                // runs. It is registered only when the check above found a match, so registering
                // it is what marks the check as failed.
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        // Every existence failure uses the same property name, "IsExists". The
                        // message text and the final label ("RecordExists" or "RecordNotExists")
                        // tell the failures apart.
                        var propertyName = context.ParentContext.PropertyChain
                            .BuildPropertyName("IsExists");
                        // The lambda captures docHeader and runs later, during Validate, so the
                        // message shows the header values as they are at that moment.
                        var message = string.Format("Record already exists. Refund Note Number: {0}", docHeader.AcSupRefundNoteMID);
                        // The failure carries the refund note ID as its attempted value, so a
                        // caller can match it to the document sent.
                        var error = new ValidationFailure(propertyName, message, docHeader.AcSupRefundNoteMID, "RecordExists");
                        context.AddFailure(error);
                    });
            }
            //Check Header Duplicate
            IDbCommand dbCmdCheckDup002 = Db.CreateCommand();
            // The supplier's own refund note number must be unique per supplier, not across all
            // suppliers.
            dbCmdCheckDup002.CommandText = @"SELECT 1 As Record FROM AcSupRefundNoteM WHERE AcSupplierID = @AcSupplierID AND SupplierRefundNoteNumber = @SupplierRefundNoteNumber";
            dbCmdCheckDup002.CommandType = CommandType.Text;
            IDbDataParameter paramsCheckDup002A = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string));
            IDbDataParameter paramsCheckDup002B = Db.CreateParam("SupplierRefundNoteNumber", docHeader.SupplierRefundNoteNumber, typeof(string));
            dbCmdCheckDup002.Parameters.Add(paramsCheckDup002A);
            dbCmdCheckDup002.Parameters.Add(paramsCheckDup002B);
            // Both duplicate checks can fail in one request. Their rules sit in the same
            // validator, so both messages come back together.
            if (dbCmdCheckDup002.ExecuteScalar() != null)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain
                            .BuildPropertyName("IsExists");
                        var message = string.Format("Record already exists. Supplier ID: {0}; Supplier Refund Note Number: {1}", docHeader.AcSupplierID, docHeader.SupplierRefundNoteNumber);
                        var error = new ValidationFailure(propertyName, message, docHeader.AcSupInvoiceMID, "RecordExists");
                        context.AddFailure(error);
                    });
            }
            //Check Location
            IDbCommand dbCmdCheck001 = Db.CreateCommand();
            // The location must exist. Unlike the duplicate checks, a null result here means
            // failure.
            dbCmdCheck001.CommandText = @"SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmdCheck001.CommandType = CommandType.Text;
            IDbDataParameter paramsCheck001 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            dbCmdCheck001.Parameters.Add(paramsCheck001);
            // A location that passes this check is also the source of the company ID read below,
            // so this check comes before that lookup.
            if (dbCmdCheck001.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain
                            .BuildPropertyName("IsExists");
                        var message = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                        var error = new ValidationFailure(propertyName, message, docHeader.AcSupRefundNoteMID, "RecordNotExists");
                        context.AddFailure(error);
                    });
            }
            //Check Supplier
            IDbCommand dbCmdCheck002 = Db.CreateCommand();
            // The supplier must exist. Because a failure here throws at the next Validate, the
            // supplier lookup further down, which reads supplierRow[0], runs only for a supplier
            // that passed this check.
            dbCmdCheck002.CommandText = @"SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            dbCmdCheck002.CommandType = CommandType.Text;
            IDbDataParameter paramsCheck002 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string));
            dbCmdCheck002.Parameters.Add(paramsCheck002);
            // As with the location check, null means no such supplier, and the rule added below
            // makes the next Validate fail.
            if (dbCmdCheck002.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain
                            .BuildPropertyName("IsExists");
                        var message = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                        var error = new ValidationFailure(propertyName, message, docHeader.AcSupRefundNoteMID, "RecordNotExists");
                        context.AddFailure(error);
                    });
            }
            // The validator only ever holds rules added because a check above failed, so this call
            // fails exactly when a duplicate, location or supplier check failed. All failures
            // collected so far are reported together before the invoice lookup runs.
            results = validator.Validate(request.SupplierRefundNote);
            if (!results.IsValid) { throw results.ToException(); }
            //Check AcSupInvoiceM
            IDbCommand dbCmdCheck003 = Db.CreateCommand();
            // The referenced supplier invoice must exist. This check runs only after the first
            // group has passed, so an unknown invoice is reported on its own once the other
            // problems are resolved.
            dbCmdCheck003.CommandText = @"SELECT 1 As Record FROM AcSupInvoiceM WHERE AcSupInvoiceMID = @AcSupInvoiceMID";
            dbCmdCheck003.CommandType = CommandType.Text;
            IDbDataParameter paramsCheck003 = Db.CreateParam("AcSupInvoiceMID", docHeader.AcSupInvoiceMID, typeof(string));
            dbCmdCheck003.Parameters.Add(paramsCheck003);
            // A blank or unknown invoice ID both give null here and are rejected.
            if (dbCmdCheck003.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain
                            .BuildPropertyName("IsExists");
                        var message = string.Format("Supplier Invoice Number not exists. Supplier Invoice Number: {0}", docHeader.AcSupInvoiceMID);
                        var error = new ValidationFailure(propertyName, message, docHeader.AcSupInvoiceMID, "RecordNotExists");
                        context.AddFailure(error);
                    });
            }
            // At this point the validator holds only the invoice rule, if one was added. Every
            // earlier rule would already have thrown at the previous Validate.
            results = validator.Validate(request.SupplierRefundNote);
            if (!results.IsValid) { throw results.ToException(); }
            #endregion

            #region Create AcSupRefundNoteM
            // The location ID is passed as a string parameter for the company lookup.
            IDbDataParameter acLocationIDPrm = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: System.Data.DbType.String);
            // The company is taken from the location. Every company-level lookup below depends on
            // this value.
            string acCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { acLocationIDPrm });
            //Common
            string createUpdateBy = "WEB API";
            List<types.AcCompanySystemSetting> companyRow = null;
            IDbDataParameter acCompanyIDPrm = Db.CreateParam("AcCompanyID", acCompanyID, dbType: System.Data.DbType.String);
            // One settings row for the company supplies the account numbers, the department and
            // job IDs, and the day offset used for the consolidation schedule. All later reads go
            // through companyRow[0].
            companyRow = Db.SqlList<types.AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoGSTInputControl, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, EInvoiceMYSConsolidateByDaysAfterMonth FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { acCompanyIDPrm });
            //AcSupplier
            List<types.AcSupplier> supplierRow = null;
            IDbDataParameter acSupplierIDPrm = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, dbType: System.Data.DbType.String);
            // Only the term and currency are selected. The term goes to the header, while the
            // header currency is taken from the request instead.
            supplierRow = Db.SqlList<types.AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new[] { acSupplierIDPrm });
            //AcSupRefundNoteM
            recHeader.AcAccountDepartmentID = companyRow[0].AcAccountDepartmentID;
            recHeader.AcAccountJobID = companyRow[0].AcAccountJobID;
            recHeader.AcCompanyID = acCompanyID;
            // These three header accounts come from company settings with fixed field choices.
            // Nothing in the request can change them.
            recHeader.AccountNoDiscount = companyRow[0].AccountNoSalesDiscount;
            recHeader.AccountNoTax = companyRow[0].AccountNoSalesTax;
            recHeader.AccountNoTrade = companyRow[0].AccountNoTradeDebtorControl;
            // The header currency comes from the request, not from the supplier master read above.
            recHeader.AcCurrencyID = docHeader.AcCurrencyID;
            recHeader.AcSupRefundNoteMID = docHeader.AcSupRefundNoteMID;
            recHeader.AcSupplierID = docHeader.AcSupplierID;
            recHeader.AcLocationID = docHeader.AcLocationID;
            // The supplier delivery order number is stored blank for every note created here.
            recHeader.SupplierDONumber = string.Empty;
            recHeader.SupplierRefundNoteNumber = docHeader.SupplierRefundNoteNumber;
            // The payment term comes from the supplier master, not from the request.
            recHeader.AcTermID = supplierRow[0].AcTermID;
            recHeader.CreateBy = createUpdateBy;
            recHeader.CreateDate = System.DateTime.Now;
            // The request's rate is stored on the header and on every item line. Apart from the
            // cent balance, no local amount is computed from it here.
            recHeader.CurrencyRate = docHeader.CurrencyRate;
            // Header totals are sums of the request lines. With no lines they are all zero.
            recHeader.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            // The discount total is the plain sum of the line discount amounts. For example, lines
            // with discounts of 5.00 and 2.50 give 7.50.
            recHeader.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            recHeader.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            // Both the GST date and the document date keep only the date part of the request's
            // document date.
            recHeader.GSTDocumentDate = docHeader.DocumentDate.Date;
            // The net amount equals the item total price because the document-level discount is
            // always stored as zero just below.
            recHeader.DocumentNetAmount = recHeader.DocumentItemTotalPrice;
            recHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
            // The final amount is the line total plus the cent balance. For example, an item total
            // of 99.97 with a 0.03 cent balance gives 100.00. This is the figure the payments must
            // match.
            recHeader.DocumentFinalAmount = recHeader.DocumentNetAmount + recHeader.DocumentCentBalance;
            recHeader.DocumentDate = docHeader.DocumentDate.Date;
            // The document discount is always zero with an empty type, so no header-level discount
            // applies on top of the line amounts.
            recHeader.DocumentDiscountAmount = decimal.Zero;
            recHeader.DocumentDiscountType = "";
            // Every WithGST and WithoutGST pair holds the same value, because GST is disabled for
            // this document and all GST amounts are zero.
            recHeader.DocumentItemDiscountAmountWithGST = recHeader.DocumentItemDiscountTotal;
            recHeader.DocumentItemDiscountAmountWithoutGST = recHeader.DocumentItemDiscountTotal;
            recHeader.DocumentItemGrossTotalWithGST = recHeader.DocumentItemGrossTotal;
            recHeader.DocumentItemGrossTotalWithoutGST = recHeader.DocumentItemGrossTotal;
            // Both GST amounts are zero, matching the disabled GST flag set further down.
            recHeader.DocumentItemGSTAmount = decimal.Zero;
            recHeader.DocumentItemLocalGSTAmount = decimal.Zero;
            recHeader.DocumentItemTotalPriceWithGST = recHeader.DocumentItemTotalPrice;
            recHeader.DocumentItemTotalPriceWithoutGST = recHeader.DocumentItemTotalPrice;
            // The local discount totals sum each line's local discount as the request sent it,
            // with no conversion by the rate.
            recHeader.DocumentLocalItemDiscountTotalWithGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            recHeader.DocumentLocalItemDiscountTotalWithoutGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            // The local gross total is the sum of the request's per-line local gross totals.
            recHeader.DocumentLocalItemGrossTotal = docDetails.Sum(item => item.ItemLocalGrossTotal);
            recHeader.DocumentLocalItemGrossTotalWithGST = recHeader.DocumentLocalItemGrossTotal;
            recHeader.DocumentLocalItemGrossTotalWithoutGST = recHeader.DocumentLocalItemGrossTotal;
            // The local item total and the local net amount are both the sum of the line local
            // totals, so they always match.
            recHeader.DocumentLocalItemTotalPrice = docDetails.Sum(item => item.ItemLocalTotalPrice);
            recHeader.DocumentLocalNetAmount = docDetails.Sum(item => item.ItemLocalTotalPrice);
            // The local cent balance is rounded on its own rather than derived from local totals.
            // For example, 0.03 at rate 4.4725 gives 0.134175, stored as 0.13. A half cent rounds
            // up in size, so 0.125 becomes 0.13 and -0.125 becomes -0.13.
            recHeader.DocumentLocalCentBalance = Math.Round((docHeader.DocumentCentBalance * docHeader.CurrencyRate), 2, MidpointRounding.AwayFromZero);
            // The local document discount is zero, matching the zero document discount in the
            // document currency.
            recHeader.DocumentLocalDiscountAmount = decimal.Zero;
            // Local totals come from the request's per-line local amounts plus the separately
            // rounded cent balance. They are never recomputed here by multiplying by the rate.
            recHeader.DocumentLocalFinalAmount = recHeader.DocumentLocalNetAmount + recHeader.DocumentLocalCentBalance;
            // The document note is blank, while the remark and the four extra remarks come from
            // the request.
            recHeader.DocumentNote = "";
            recHeader.DocumentRemark = docHeader.DocumentRemark;
            recHeader.EditBy = createUpdateBy;
            recHeader.EditDate = System.DateTime.Now;
            recHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            recHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            recHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            recHeader.ExtraRemark4 = docHeader.ExtraRemark4;
            // Flags are stored as the strings "Y" and "N". A new note is not cancelled, and GST,
            // SLT and SVT are all off.
            recHeader.IsCancel = "N";
            recHeader.IsEnableGST = "N";
            recHeader.IsEnableSLT = "N";
            recHeader.IsEnableSVT = "N";
            recHeader.RefDocumentNo = docHeader.RefDocumentNo;
            // This invoice ID has already been confirmed to exist by the invoice check above.
            recHeader.AcSupInvoiceMID = docHeader.AcSupInvoiceMID;
            recHeader.DocumentReason = docHeader.DocumentReason;
            recHeader.SSTExemptionCertNumber = "";
            // Every newly created header, line and payment row starts with a Stamp of zero.
            recHeader.Stamp = 0;
            // The purchase group is the fixed value "SYSTEM" for every note created through this
            // path.
            recHeader.AcPurchaseGroupMID = "SYSTEM";
            //---------- e-Invoice ----------
            types.SupplierRefundNoteSimple_Currency_Validator validatorEInvoiceMYS = new types.SupplierRefundNoteSimple_Currency_Validator();
            // The helper uses this service's database connection for its own lookups.
            EInvoiceMYSHelper lib = new EInvoiceMYSHelper(Db);
            // Whether e-invoicing is on depends on the company and the document date, not on the
            // current date. The result is stored on the header and controls whether the
            // consolidation dates are set.
            bool isEnableEInvoiceMYS = lib.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, acCompanyID);
            lib.GetCompanySystemSetting(acCompanyID);
            // The company's e-invoice record supplies the buyer fields, and the supplier's
            // e-invoice record supplies the supplier fields and the e-invoice currency.
            types.AcCompany companyRowEInvoice = lib.GetAcCompany(acCompanyID);
            types.AcSupplier supplierRowEInvoice = lib.GetAcSupplier(docHeader.AcSupplierID);
            // This request flag chooses between the two branches below that fill the supplier
            // e-invoice fields.
            bool isUseTransactionSupplierElement = docHeader.IsUseTransactionSupplierElement;
            // The enabled result is stored as "Y" or "N" through the helper.
            recHeader.IsEnableEInvoiceMYS = lib.BooleanToStringYN(isEnableEInvoiceMYS);
            // Notes created here are never marked as consolidated and have no consolidated
            // document number.
            recHeader.IsConsolidatedEInvoice = "N";
            recHeader.EInvoiceDocumentNumber_Consolidated = string.Empty;
            // An explicit flow from the request wins. Only when the request gives none of the
            // three known values does the supplier's self-billed flag decide: "Y" makes the note
            // ready to submit, anything else makes it not applicable.
            if (docHeader.AcEInvoiceDocumentFlowID == "Open")
            {
                // "Open" and "Ready to Submit" both store document type "14" and tax type "06".
                // Only "Not Applicable" stores "NA" with an empty tax type. The comparisons are
                // exact and case-sensitive, so "open" falls through to the supplier's self-billed
                // flag.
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
                recHeader.AcEInvoiceDocumentFlowID = "Not Applicable";
                recHeader.AcEInvoiceDocumentTypeID = "NA";
                recHeader.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else if (supplierRowEInvoice.EInvoiceIsSelfBilledSupplier != "Y")
            {
                // This branch is taken for any flag value other than "Y", including null or empty.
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
            // The consolidation dates are set only when e-invoicing is enabled for this company on
            // the document date. Otherwise they keep the record's default values.
            if (isEnableEInvoiceMYS)
            {
                // Only the date part of the document date is used, so the time sent in the request
                // has no effect on any of the schedule dates.
                DateTime now = (docHeader.DocumentDate.Date);
                // Because of the date-only value above, the start of the eligible window is the
                // document date itself.
                DateTime cnDateInvoiceNowBegin = (now.Date);
                // The first day of the following month. AddMonths carries a December document date
                // into January of the next year.
                DateTime cnDateInvoiceNextMonthBegin = new DateTime((now.Date.AddMonths(1)).Year, (now.Date.AddMonths(1)).Month, 1);
                DateTime cnDateEligibleSubmitDateFrom = cnDateInvoiceNowBegin;
                // The eligible window runs from the document date to the 7th of the following
                // month. For example, a document on the 15th gives the 15th through the 7th of
                // next month.
                DateTime cnDateEligibleSubmitDateTo = new DateTime(cnDateInvoiceNextMonthBegin.Year, cnDateInvoiceNextMonthBegin.Month, 7);
                // The offset counts from the 1st of the next month. A setting of 3 schedules the
                // 3rd, a setting of 1 the 1st, and a setting of 0 the last day of the document's
                // month.
                DateTime cnDateScheduledSubmitDate = cnDateInvoiceNextMonthBegin.AddDays(companyRow[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);
                // All three consolidation dates are set together and only inside this branch.
                recHeader.ConsolidatedEInvoiceEligibleSubmitDateFrom = cnDateEligibleSubmitDateFrom;
                recHeader.ConsolidatedEInvoiceEligibleSubmitDateTo = cnDateEligibleSubmitDateTo;
                recHeader.ConsolidatedEInvoiceScheduledSubmitDate = cnDateScheduledSubmitDate;
            }
            // Without the transaction flag, every supplier e-invoice field comes from the supplier
            // master, and empty values are replaced by fixed defaults. The registration number
            // type selects which single typed registration field is filled.
            if(!isUseTransactionSupplierElement)
            {
                // In this branch the registration name has no fallback value and is stored exactly
                // as the supplier master holds it.
                recHeader.EInvoiceRegName_Supplier = supplierRowEInvoice.EInvoiceRegName;
                recHeader.EInvoiceRegTIN_Supplier = supplierRowEInvoice.EInvoiceRegTIN;
                // An empty TIN is replaced by a fixed value, so the stored supplier TIN is never
                // empty.
                if(string.IsNullOrEmpty(recHeader.EInvoiceRegTIN_Supplier)) { recHeader.EInvoiceRegTIN_Supplier = "EI00000000010"; }
                // The general registration number is read first, because the typed registration
                // fields below fall back to it.
                recHeader.EInvoiceRegNumber_Supplier = supplierRowEInvoice.EInvoiceRegNumber;
                recHeader.EInvoiceSupplierIsMalaysian = supplierRowEInvoice.EInvoiceIsMalaysian;
                recHeader.EInvoiceSupplierRegType = supplierRowEInvoice.EInvoiceRegType;
                // The registration type is compared exactly. Any other value, including empty,
                // leaves all four typed registration fields unset.
                if (recHeader.EInvoiceSupplierRegType == "NRIC")
                {
                    recHeader.EInvoiceSupplierRegNumber_NRIC = supplierRowEInvoice.EInvoiceRegNumber_NRIC;
                    // When the typed NRIC number is blank, the general registration number is used
                    // instead. The BRN, PASSPORT and ARMY branches below follow the same rule.
                    if (string.IsNullOrEmpty(recHeader.EInvoiceSupplierRegNumber_NRIC)) { recHeader.EInvoiceSupplierRegNumber_NRIC = recHeader.EInvoiceRegNumber_Supplier; }
                }
                else if (recHeader.EInvoiceSupplierRegType == "BRN")
                {
                    recHeader.EInvoiceSupplierRegNumber_BRN = supplierRowEInvoice.EInvoiceRegNumber_BRN;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceSupplierRegNumber_BRN)) { recHeader.EInvoiceSupplierRegNumber_BRN = recHeader.EInvoiceRegNumber_Supplier; }
                }
                else if (recHeader.EInvoiceSupplierRegType == "PASSPORT")
                {
                    recHeader.EInvoiceSupplierRegNumber_PASSPORT = supplierRowEInvoice.EInvoiceRegNumber_PASSPORT;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceSupplierRegNumber_PASSPORT)) { recHeader.EInvoiceSupplierRegNumber_PASSPORT = recHeader.EInvoiceRegNumber_Supplier; }
                }
                else if (recHeader.EInvoiceSupplierRegType == "ARMY")
                {
                    recHeader.EInvoiceSupplierRegNumber_ARMY = supplierRowEInvoice.EInvoiceRegNumber_ARMY;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceSupplierRegNumber_ARMY)) { recHeader.EInvoiceSupplierRegNumber_ARMY = recHeader.EInvoiceRegNumber_Supplier; }
                }
                // Empty SST, tourism tax, email, postal zone, city and contact fields become "NA".
                // The MSIC code, activity description, state and country get their own fixed
                // defaults.
                recHeader.EInvoiceRegSSTNumber_Supplier = supplierRowEInvoice.EInvoiceRegSSTNumber;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegSSTNumber_Supplier)) { recHeader.EInvoiceRegSSTNumber_Supplier = "NA"; }
                recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = supplierRowEInvoice.EInvoiceRegTourismTaxRegNumber;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegTourismTaxRegNumber_Supplier)) { recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = "NA"; }
                recHeader.EInvoiceRegEmail_Supplier = supplierRowEInvoice.EInvoiceRegEmail;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegEmail_Supplier)) { recHeader.EInvoiceRegEmail_Supplier = "NA"; }
                recHeader.AcEInvoiceSupplierMSICID_Supplier = supplierRowEInvoice.AcEInvoiceSupplierMSICID;
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceSupplierMSICID_Supplier)) { recHeader.AcEInvoiceSupplierMSICID_Supplier = "00000"; }
                recHeader.EInvoiceRegBusinessActivityDescription_Supplier = supplierRowEInvoice.EInvoiceRegBusinessActivityDescription;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegBusinessActivityDescription_Supplier)) { recHeader.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable"; }
                // The three address lines get no default, so they may stay empty.
                recHeader.EInvoiceAddressLine0_Supplier = supplierRowEInvoice.EInvoiceAddressLine0;
                recHeader.EInvoiceAddressLine1_Supplier = supplierRowEInvoice.EInvoiceAddressLine1;
                recHeader.EInvoiceAddressLine2_Supplier = supplierRowEInvoice.EInvoiceAddressLine2;
                recHeader.EInvoiceAddressPostalZone_Supplier = supplierRowEInvoice.EInvoiceAddressPostalZone;
                if (string.IsNullOrEmpty(recHeader.EInvoiceAddressPostalZone_Supplier)) { recHeader.EInvoiceAddressPostalZone_Supplier = "NA"; }
                recHeader.EInvoiceAddressCityName_Supplier = supplierRowEInvoice.EInvoiceAddressCityName;
                if (string.IsNullOrEmpty(recHeader.EInvoiceAddressCityName_Supplier)) { recHeader.EInvoiceAddressCityName_Supplier = "NA"; }
                recHeader.AcEInvoiceAddressStateID_Supplier = supplierRowEInvoice.AcEInvoiceAddressStateID;
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceAddressStateID_Supplier)) { recHeader.AcEInvoiceAddressStateID_Supplier = "17"; }
                recHeader.AcEInvoiceAddressCountryID_Supplier = supplierRowEInvoice.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceAddressCountryID_Supplier)) { recHeader.AcEInvoiceAddressCountryID_Supplier = "MYS"; }
                recHeader.EInvoiceRegContactNumber_Supplier = supplierRowEInvoice.EInvoiceRegContactNumber;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegContactNumber_Supplier)) { recHeader.EInvoiceRegContactNumber_Supplier = "NA"; }
            }
            else
            {
                // With the transaction flag set, any non-null request value overrides the supplier
                // master. An empty string counts as supplied. For fields followed by an
                // IsNullOrEmpty check, the fixed default then replaces it.
                if (docHeader.EInvoiceRegName_Supplier != null) { recHeader.EInvoiceRegName_Supplier = docHeader.EInvoiceRegName_Supplier; }
                else { recHeader.EInvoiceRegName_Supplier = supplierRowEInvoice.EInvoiceRegName; }
                // The TIN follows the override-then-default pattern, so both an empty request
                // value and an empty master value end as the fixed TIN.
                if (docHeader.EInvoiceRegTIN_Supplier != null) { recHeader.EInvoiceRegTIN_Supplier = docHeader.EInvoiceRegTIN_Supplier; }
                else { recHeader.EInvoiceRegTIN_Supplier = supplierRowEInvoice.EInvoiceRegTIN; }
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegTIN_Supplier)) { recHeader.EInvoiceRegTIN_Supplier = "EI00000000010"; }
                // The registration number has no default, so an empty string sent in the request
                // is stored as empty and flows into the typed field below.
                if (docHeader.EInvoiceRegNumber_Supplier != null) { recHeader.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier; }
                else { recHeader.EInvoiceRegNumber_Supplier = supplierRowEInvoice.EInvoiceRegNumber; }
                // The Malaysian flag is taken from the request when sent, otherwise from the
                // supplier master.
                if (docHeader.EInvoiceSupplierIsMalaysian != null) { recHeader.EInvoiceSupplierIsMalaysian = docHeader.EInvoiceSupplierIsMalaysian; }
                else { recHeader.EInvoiceSupplierIsMalaysian = supplierRowEInvoice.EInvoiceIsMalaysian; }
                // Only in this branch do the Malaysian flag and registration type get defaults
                // ("Y" and "NRIC"). The master-data branch leaves them as stored.
                if (string.IsNullOrEmpty(recHeader.EInvoiceSupplierIsMalaysian)) { recHeader.EInvoiceSupplierIsMalaysian = "Y"; }
                // An empty or missing registration type ends as "NRIC", so one typed field is
                // always filled in this branch.
                if (docHeader.EInvoiceSupplierRegType != null) { recHeader.EInvoiceSupplierRegType = docHeader.EInvoiceSupplierRegType; }
                else { recHeader.EInvoiceSupplierRegType = supplierRowEInvoice.EInvoiceRegType; }
                if (string.IsNullOrEmpty(recHeader.EInvoiceSupplierRegType)) { recHeader.EInvoiceSupplierRegType = "NRIC"; }
                if (docHeader.EInvoiceRegNumber_Supplier != null) { recHeader.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier; }
                else { recHeader.EInvoiceRegNumber_Supplier = supplierRowEInvoice.EInvoiceRegNumber; }
                // Here the typed registration field always takes the general registration number,
                // whatever typed numbers the supplier master holds.
                if (recHeader.EInvoiceSupplierRegType == "NRIC") { recHeader.EInvoiceSupplierRegNumber_NRIC = recHeader.EInvoiceRegNumber_Supplier; }
                else if (recHeader.EInvoiceSupplierRegType == "BRN") { recHeader.EInvoiceSupplierRegNumber_BRN = recHeader.EInvoiceRegNumber_Supplier; }
                else if (recHeader.EInvoiceSupplierRegType == "PASSPORT") { recHeader.EInvoiceSupplierRegNumber_PASSPORT = recHeader.EInvoiceRegNumber_Supplier; }
                else if (recHeader.EInvoiceSupplierRegType == "ARMY") { recHeader.EInvoiceSupplierRegNumber_ARMY = recHeader.EInvoiceRegNumber_Supplier; }
                // The SST, tourism tax and email fields each take the request value when it is not
                // null, then replace an empty result with "NA".
                if (docHeader.EInvoiceRegSSTNumber_Supplier != null) { recHeader.EInvoiceRegSSTNumber_Supplier = docHeader.EInvoiceRegSSTNumber_Supplier; }
                else { recHeader.EInvoiceRegSSTNumber_Supplier = supplierRowEInvoice.EInvoiceRegSSTNumber; }
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegSSTNumber_Supplier)) { recHeader.EInvoiceRegSSTNumber_Supplier = "NA"; }
                if (docHeader.EInvoiceRegTourismTaxRegNumber_Supplier != null) { recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = docHeader.EInvoiceRegTourismTaxRegNumber_Supplier; }
                else { recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = supplierRowEInvoice.EInvoiceRegTourismTaxRegNumber; }
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegTourismTaxRegNumber_Supplier)) { recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = "NA"; }
                if (docHeader.EInvoiceRegEmail_Supplier != null) { recHeader.EInvoiceRegEmail_Supplier = docHeader.EInvoiceRegEmail_Supplier; }
                else { recHeader.EInvoiceRegEmail_Supplier = supplierRowEInvoice.EInvoiceRegEmail; }
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegEmail_Supplier)) { recHeader.EInvoiceRegEmail_Supplier = "NA"; }
                // The MSIC code falls back to the master and then to "00000", the same as in the
                // master-data branch.
                if (docHeader.AcEInvoiceSupplierMSICID_Supplier != null) { recHeader.AcEInvoiceSupplierMSICID_Supplier = docHeader.AcEInvoiceSupplierMSICID_Supplier; }
                else { recHeader.AcEInvoiceSupplierMSICID_Supplier = supplierRowEInvoice.AcEInvoiceSupplierMSICID; }
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceSupplierMSICID_Supplier)) { recHeader.AcEInvoiceSupplierMSICID_Supplier = "00000"; }
                if (docHeader.EInvoiceRegBusinessActivityDescription_Supplier != null) { recHeader.EInvoiceRegBusinessActivityDescription_Supplier = docHeader.EInvoiceRegBusinessActivityDescription_Supplier; }
                else { recHeader.EInvoiceRegBusinessActivityDescription_Supplier = supplierRowEInvoice.EInvoiceRegBusinessActivityDescription; }
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegBusinessActivityDescription_Supplier)) { recHeader.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable"; }
                // Address lines 1 and 2 follow the source of line 0. If line 0 is sent, all three
                // come from the request, even when lines 1 or 2 are null.
                if (docHeader.EInvoiceAddressLine0_Supplier != null) { recHeader.EInvoiceAddressLine0_Supplier = docHeader.EInvoiceAddressLine0_Supplier; recHeader.EInvoiceAddressLine1_Supplier = docHeader.EInvoiceAddressLine1_Supplier; recHeader.EInvoiceAddressLine2_Supplier = docHeader.EInvoiceAddressLine2_Supplier; }
                else { recHeader.EInvoiceAddressLine0_Supplier = supplierRowEInvoice.EInvoiceAddressLine0; recHeader.EInvoiceAddressLine1_Supplier = supplierRowEInvoice.EInvoiceAddressLine1; recHeader.EInvoiceAddressLine2_Supplier = supplierRowEInvoice.EInvoiceAddressLine2; }
                // The postal zone, city, state, country and contact number use the same
                // override-then-default steps as the fields above.
                if (docHeader.EInvoiceAddressPostalZone_Supplier != null) { recHeader.EInvoiceAddressPostalZone_Supplier = docHeader.EInvoiceAddressPostalZone_Supplier; }
                else { recHeader.EInvoiceAddressPostalZone_Supplier = supplierRowEInvoice.EInvoiceAddressPostalZone; }
                if (string.IsNullOrEmpty(recHeader.EInvoiceAddressPostalZone_Supplier)) { recHeader.EInvoiceAddressPostalZone_Supplier = "NA"; }
                if (docHeader.EInvoiceAddressCityName_Supplier != null) { recHeader.EInvoiceAddressCityName_Supplier = docHeader.EInvoiceAddressCityName_Supplier; }
                else { recHeader.EInvoiceAddressCityName_Supplier = supplierRowEInvoice.EInvoiceAddressCityName; }
                if (string.IsNullOrEmpty(recHeader.EInvoiceAddressCityName_Supplier)) { recHeader.EInvoiceAddressCityName_Supplier = "NA"; }
                if (docHeader.AcEInvoiceAddressStateID_Supplier != null) { recHeader.AcEInvoiceAddressStateID_Supplier = docHeader.AcEInvoiceAddressStateID_Supplier; }
                else { recHeader.AcEInvoiceAddressStateID_Supplier = supplierRowEInvoice.AcEInvoiceAddressStateID; }
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceAddressStateID_Supplier)) { recHeader.AcEInvoiceAddressStateID_Supplier = "17"; }
                if (docHeader.AcEInvoiceAddressCountryID_Supplier != null) { recHeader.AcEInvoiceAddressCountryID_Supplier = docHeader.AcEInvoiceAddressCountryID_Supplier; }
                else { recHeader.AcEInvoiceAddressCountryID_Supplier = supplierRowEInvoice.AcEInvoiceAddressCountryID; }
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceAddressCountryID_Supplier)) { recHeader.AcEInvoiceAddressCountryID_Supplier = "MYS"; }
                if (docHeader.EInvoiceRegContactNumber_Supplier != null) { recHeader.EInvoiceRegContactNumber_Supplier = docHeader.EInvoiceRegContactNumber_Supplier; }
                else { recHeader.EInvoiceRegContactNumber_Supplier = supplierRowEInvoice.EInvoiceRegContactNumber; }
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegContactNumber_Supplier)) { recHeader.EInvoiceRegContactNumber_Supplier = "NA"; }
            }
            // Buyer details are copied from the company as stored, with no defaults applied to
            // empty values.
            recHeader.EInvoiceRegName_Buyer = companyRowEInvoice.EInvoiceRegName;
            // The company's registration fields are copied into all four typed buyer fields
            // whatever its registration type is, unlike the supplier side, which fills only one.
            recHeader.EInvoiceRegTIN_Buyer = companyRowEInvoice.EInvoiceRegTIN;
            recHeader.EInvoiceRegNumber_Buyer = companyRowEInvoice.EInvoiceRegNumber;
            recHeader.EInvoiceBuyerIsMalaysian = companyRowEInvoice.EInvoiceIsMalaysian;
            recHeader.EInvoiceBuyerRegType = companyRowEInvoice.EInvoiceRegType;
            recHeader.EInvoiceBuyerRegNumber_NRIC = companyRowEInvoice.EInvoiceRegNumber_NRIC;
            recHeader.EInvoiceBuyerRegNumber_PASSPORT = companyRowEInvoice.EInvoiceRegNumber_PASSPORT;
            recHeader.EInvoiceBuyerRegNumber_BRN = companyRowEInvoice.EInvoiceRegNumber_BRN;
            recHeader.EInvoiceBuyerRegNumber_ARMY = companyRowEInvoice.EInvoiceRegNumber_ARMY;
            recHeader.EInvoiceRegSSTNumber_Buyer = companyRowEInvoice.EInvoiceRegSSTNumber;
            recHeader.EInvoiceRegEmail_Buyer = companyRowEInvoice.EInvoiceRegEmail;
            recHeader.EInvoiceAddressLine0_Buyer = companyRowEInvoice.EInvoiceAddressLine0;
            recHeader.EInvoiceAddressLine1_Buyer = companyRowEInvoice.EInvoiceAddressLine1;
            recHeader.EInvoiceAddressLine2_Buyer = companyRowEInvoice.EInvoiceAddressLine2;
            recHeader.EInvoiceAddressPostalZone_Buyer = companyRowEInvoice.EInvoiceAddressPostalZone;
            recHeader.EInvoiceAddressCityName_Buyer = companyRowEInvoice.EInvoiceAddressCityName;
            recHeader.AcEInvoiceAddressStateID_Buyer = companyRowEInvoice.AcEInvoiceAddressStateID;
            recHeader.AcEInvoiceAddressCountryID_Buyer = companyRowEInvoice.AcEInvoiceAddressCountryID;
            recHeader.EInvoiceRegContactNumber_Buyer = companyRowEInvoice.EInvoiceRegContactNumber;
            // The endpoint data for the company is read only to get the e-invoice version stored
            // on the header.
            types.MyInvoisEndpoints myInvoisEndpoints = lib.InitEInvoiceData(acCompanyID);
            // When no endpoint data is returned for the company, the e-invoice version falls back
            // to "1.0".
            if (myInvoisEndpoints != null) {
                recHeader.EInvoiceVersion = myInvoisEndpoints.EInvoiceVersion;
            }
            else {
                recHeader.EInvoiceVersion = "1.0";
            }
            // The e-invoice document number is the supplier's own refund note number, not the
            // internal refund note ID.
            recHeader.EInvoiceDocumentNumber = recHeader.SupplierRefundNoteNumber;
            // No original validation UUID, cancel reason or digital signature is set when the note
            // is created.
            recHeader.EInvoiceValidationUUID_Original = string.Empty;
            recHeader.EInvoiceCancelReason = string.Empty;
            // The e-invoice date matches the stored document date without any time part.
            recHeader.EInvoiceDate = docHeader.DocumentDate.Date;
            // The e-invoice timestamp combines the document's date with the server's current time
            // of day.
            recHeader.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(System.DateTime.Now.TimeOfDay);
            recHeader.EInvoiceIssuerDigitalSignature = string.Empty;
            // The e-invoice currency comes from the supplier master, independent of the header
            // currency taken from the request.
            recHeader.AcEInvoiceCurrencyID = supplierRowEInvoice.AcCurrencyID;
            // The e-invoice currency rate is the fixed value 1.00, not the header's currency rate.
            recHeader.EInvoiceCurrencyRate = 1.00M;
            // Billing frequency and billing period are left null, so the note describes no billing
            // period.
            recHeader.AcEInvoiceBillingFrequencyID = null;
            recHeader.EInvoiceBillingPeriodStartDate = null;
            recHeader.EInvoiceBillingPeriodEndDate = null;
            recHeader.AcEInvoiceItemTaxTypeID_Document = recHeader.AcEInvoiceItemTaxTypeID_Document ?? string.Empty;
            // All tax, exemption and fee amounts are zero, consistent with GST being disabled on
            // this document.
            recHeader.EInvoiceDocumentTaxAmountPerTaxType = decimal.Zero;
            recHeader.EInvoiceDocumentTotalTaxableAmountPerTaxType = decimal.Zero;
            recHeader.EInvoiceDocumentTaxExemptionDetails = null;
            recHeader.EInvoiceDocumentAmountExemptedFromTax = decimal.Zero;
            recHeader.EInvoiceTotalFeeChargeAmount = decimal.Zero;
            // The rounding amount uses the document cent balance, in the same currency as the
            // payable amount below, the document-currency final amount.
            recHeader.EInvoiceRoundingAmount = recHeader.DocumentCentBalance;
            // This is zero, because the header's GST amount is always zero here.
            recHeader.EInvoiceTotalTaxAmount = recHeader.DocumentItemGSTAmount;
            // The net amount is the item total price without GST, which equals the plain item
            // total price.
            recHeader.EInvoiceTotalNetAmount = recHeader.DocumentItemTotalPriceWithoutGST;
            // The document discount is always zero here, so this equals the net item total. With
            // the tax amount also zero, the including-tax total equals it as well.
            recHeader.EInvoiceTotalExcludingTax = recHeader.DocumentItemTotalPriceWithoutGST - recHeader.DocumentDiscountAmount;
            recHeader.EInvoiceTotalIncludingTax = recHeader.EInvoiceTotalExcludingTax + recHeader.DocumentItemGSTAmount;
            // For example, an item total of 99.97 with a 0.03 cent balance gives a payable amount
            // of 100.00.
            recHeader.EInvoiceTotalPayableAmount = recHeader.DocumentFinalAmount;
            // Payment mode, bank account, payment terms and prepayment details are all left empty.
            recHeader.AcEInvoicePaymentModeID = null;
            recHeader.EInvoiceSupplierBankAccountNumber = null;
            recHeader.EInvoicePaymentTerms = null;
            recHeader.EInvoicePrePaymentAmount = decimal.Zero;
            recHeader.EInvoicePrePaymentDate = null;
            recHeader.EInvoicePrePaymentDateTime = null;
            recHeader.EInvoicePrePaymentReferenceNumber = null;
            recHeader.EInvoiceBillReferenceNumber = null;
            // No separate shipping recipient applies, and billing is marked as the same as
            // shipping, so every shipping recipient field is null.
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
            // The recipient's Malaysian flag and registration type still get the fixed values "Y"
            // and "BRN", even though the other recipient fields are null.
            recHeader.EInvoiceShippingRecipientIsMalaysian = "Y";
            recHeader.EInvoiceShippingRecipientRegType = "BRN";
            recHeader.EInvoiceShippingRecipientRegNumber_NRIC = null;
            recHeader.EInvoiceShippingRecipientRegNumber_PASSPORT = null;
            recHeader.EInvoiceShippingRecipientRegNumber_BRN = null;
            recHeader.EInvoiceShippingRecipientRegNumber_ARMY = null;
            // Customs, incoterm, trade agreement and exporter fields are null.
            recHeader.EInvoiceCustomsFormReferenceNumber = null;
            recHeader.EInvoiceIncoterms = null;
            recHeader.EInvoiceFreeTradeAgreement = null;
            recHeader.EInvoiceAuthorisationNumberForCertifiedExporter = null;
            recHeader.EInvoiceCustomsFormNo2ReferenceNumber = null;
            // Additional discounts, additional fees and other charges are all zero or off.
            recHeader.EInvoiceAdditionalDiscountAmount = decimal.Zero;
            recHeader.EInvoiceAdditionalFeeAmount = decimal.Zero;
            recHeader.EInvoiceOtherChargesIsEnabled = "N";
            recHeader.EInvoiceOtherChargesAmount = decimal.Zero;
            recHeader.EInvoiceOtherChargesReason = null;
            #endregion
            #region Create AcSupRefundNotePay
            // Each payment line needs a known payment method. The method supplies the payment and
            // bank charge accounts for the stored row.
            foreach (types.SupplierRefundNote.AcSupRefundNotePaySimple_Currency detRow in docPayDetails)
            {
                types.SupplierRefundNote.AcSupRefundNotePay detTable = new types.SupplierRefundNote.AcSupRefundNotePay();
                List<types.AcBillPaymentMethod> acBillPaymentMethodRow = null;
                IDbDataParameter acBillPaymentMethodIDPrm = Db.CreateParam("AcBillPaymentMethodID", detRow.AcBillPaymentMethodID, dbType: System.Data.DbType.String);
                // The query returns every matching row, and only the first row's accounts are used
                // below.
                acBillPaymentMethodRow = Db.SqlList<types.AcBillPaymentMethod>("SELECT AcBillPaymentMethodID, AccountNoPayment, AccountNoBankCharge FROM AcBillPaymentMethod WHERE AcBillPaymentMethodID = @AcBillPaymentMethodID", new[] { acBillPaymentMethodIDPrm });
                // Both a null result and an empty list count as an unknown method.
                if (acBillPaymentMethodRow == null || acBillPaymentMethodRow.Count == 0)
                {
                    // The lambda captures this iteration's detRow, so the message names the method
                    // of the line that failed.
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain
                                .BuildPropertyName("IsExists");
                            // The message names the payment method, while the attempted value
                            // stays the refund note ID.
                            var message = string.Format("Bill Payment Method ID not exists. Bill Payment Method ID: {0}", detRow.AcBillPaymentMethodID);
                            var error = new ValidationFailure(propertyName, message, docHeader.AcSupRefundNoteMID, "RecordNotExists");
                            context.AddFailure(error);
                        });
                }
                // This runs once per payment line. The validator still holds only rules for failed
                // checks, and any earlier failure would already have thrown. So a missing payment
                // method throws here, before acBillPaymentMethodRow[0] is read below.
                results = validator.Validate(request.SupplierRefundNote);
                if (!results.IsValid) { throw results.ToException(); }
                //AcSupRefundNotePay
                detTable.AcSupRefundNotePayID = System.Guid.NewGuid().ToString();
                detTable.AcSupRefundNoteMID = docHeader.AcSupRefundNoteMID;
                // The display sequence always equals the request's ItemNo. Duplicate item numbers
                // are not checked here.
                detTable.ItemNo = detRow.ItemNo;
                detTable.ItemDisplaySeq = detRow.ItemNo;
                detTable.AcBillPaymentMethodID = detRow.AcBillPaymentMethodID;
                detTable.ItemReferenceNumber = detRow.ItemReferenceNumber;
                detTable.ItemRemark1 = detRow.ItemRemark1;
                // The second remark is always blank. Only the first remark and the reference
                // number come from the request.
                detTable.ItemRemark2 = "";
                // Payment lines are stored at rate 1, with the local amount equal to the currency
                // amount sent.
                detTable.ItemCurrencyRate = decimal.One;
                // No bank charge is recorded on payment rows created here.
                detTable.ItemBankCharge = decimal.Zero;
                detTable.ItemPaymentAmount = detRow.ItemCurrencyPaymentAmount;
                detTable.CreateBy = createUpdateBy;
                detTable.CreateDate = System.DateTime.Now;
                detTable.EditBy = createUpdateBy;
                detTable.EditDate = System.DateTime.Now;
                detTable.Stamp = 0;
                detTable.AcCompanyID = acCompanyID;
                detTable.AcLocationID = docHeader.AcLocationID;
                // The payment and bank charge accounts come from the payment method, not from the
                // request or company settings.
                detTable.AccountNoPayment = acBillPaymentMethodRow[0].AccountNoPayment;
                detTable.AccountNoBankCharge = acBillPaymentMethodRow[0].AccountNoBankCharge;
                // Department and job are copied from the header, which took them from company
                // settings.
                detTable.AcAccountDepartmentID = recHeader.AcAccountDepartmentID;
                detTable.AcAccountJobID = recHeader.AcAccountJobID;
                // A new payment row is neither voided nor matched and has no payment date.
                detTable.IsPaymentVoid = "N";
                detTable.PaymentDate = null;
                detTable.PaymentVoidDate = null;
                detTable.MatchIsActive = "N";
                // The match fields start empty and at item zero.
                detTable.MatchType = string.Empty;
                detTable.MatchDocumentNo = string.Empty;
                detTable.MatchItemNo = 0;
                // Local, currency and plain payment amounts are all the same request value. For
                // example, a payment line of 250.00 stores 250.00 in each.
                detTable.ItemLocalPaymentAmount = detRow.ItemCurrencyPaymentAmount;
                detTable.ItemCurrencyPaymentAmount = detRow.ItemCurrencyPaymentAmount;
                // The row is kept in memory and saved only after the payment total check passes.
                recPayDetails.Add(detTable);
            }
            #endregion
            #region Create AcSupRefundNoteD
            foreach (types.SupplierRefundNote.AcSupRefundNoteDSimple_Currency detRow in docDetails)
            {
                // An empty list here would fail the Count check below. The placeholder branch
                // fills it so non-stock lines pass.
                List<types.Acvw_AcStockCompany> acStockRow = new List<types.Acvw_AcStockCompany>();
                // A line with both stock ID and UOM empty is a non-stock line. It gets an empty
                // placeholder row so the lookup is skipped and the Count check passes. Its null
                // account fields then fall back to company accounts, and its e-invoice codes fall
                // back to the request line or the defaults.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    // The placeholder has every property at its default value, so its account,
                    // barcode and e-invoice code fields are all null.
                    types.Acvw_AcStockCompany nullAcStockRow = new types.Acvw_AcStockCompany();
                    acStockRow.Add(nullAcStockRow);
                }
                else
                {
                    // The company parameter created for the settings query is used again here for
                    // the stock lookup.
                    IDbDataParameter acStockIDPrm = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: System.Data.DbType.String);
                    IDbDataParameter acStockUOMIDPrm = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: System.Data.DbType.String);
                    // The stock must belong to the location's company and match on both stock ID
                    // and UOM. A valid stock with the wrong UOM is rejected.
                    acStockRow = Db.SqlList<types.Acvw_AcStockCompany>("SELECT AcStockID, StockIsSerialNumber, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { acCompanyIDPrm, acStockIDPrm, acStockUOMIDPrm });
                }
                // Any line with a stock ID or a UOM that is not empty must match a row, so a line
                // with only one of the two empty is rejected unless such a row exists.
                if (acStockRow.Count == 0)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain
                                .BuildPropertyName("IsExists");
                            // The message names both the stock and the UOM, because the match
                            // needs both of them.
                            var message = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            var error = new ValidationFailure(propertyName, message, docHeader.AcSupRefundNoteMID, "RecordNotExists");
                            context.AddFailure(error);
                        });
                }
                // This works like the payment loop. An unknown stock/UOM pair throws here, so
                // acStockRow[0] below always has a row: either a real one or the placeholder.
                results = validator.Validate(request.SupplierRefundNote);
                if (!results.IsValid) { throw results.ToException(); }
                //AcSupRefundNoteD
                types.SupplierRefundNote.AcSupRefundNoteD detTable = new types.SupplierRefundNote.AcSupRefundNoteD();
                // Each item line gets a new GUID as its key. It is linked to the header through
                // the refund note ID.
                detTable.AcSupRefundNoteDID = System.Guid.NewGuid().ToString();
                detTable.AcSupRefundNoteMID = docHeader.AcSupRefundNoteMID;
                detTable.ItemNo = detRow.ItemNo;
                detTable.ItemDisplaySeq = detRow.ItemNo;
                detTable.AcCompanyID = acCompanyID;
                // For non-stock lines the stored stock ID and UOM are the empty strings that were
                // sent.
                detTable.AcStockID = detRow.AcStockID;
                detTable.AcStockUOMID = detRow.AcStockUOMID;
                detTable.ItemUnitPrice = detRow.ItemUnitPrice;
                detTable.ItemQuantity = detRow.ItemQuantity;
                detTable.ItemGrossTotal = detRow.ItemGrossTotal;
                detTable.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                detTable.ItemDiscountAmount = detRow.ItemDiscountAmount;
                detTable.ItemTotalPrice = detRow.ItemTotalPrice;
                detTable.AcLocationID = docHeader.AcLocationID;
                // Every line stores the header's currency rate, not a rate of its own.
                detTable.ItemCurrencyRate = docHeader.CurrencyRate;
                // The local amounts are stored as the request sent them, with no conversion from
                // the document-currency amounts by the rate.
                detTable.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                detTable.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                detTable.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                // Only the first remark comes from the request, and it also feeds the e-invoice
                // description below.
                detTable.ItemRemark1 = detRow.ItemRemark1;
                detTable.ItemRemark2 = "";
                // Item lines start unmatched, with empty match fields and item zero.
                detTable.MatchIsActive = "N";
                detTable.MatchType = "";
                detTable.MatchDocumentNo = "";
                detTable.MatchItemNo = 0;
                detTable.CreateBy = createUpdateBy;
                detTable.CreateDate = System.DateTime.Now;
                detTable.EditBy = createUpdateBy;
                detTable.EditDate = System.DateTime.Now;
                detTable.Stamp = 0;
                // No tax code or tariff is set. The line is marked GST-inclusive with a zero GST
                // percent and no capital goods.
                detTable.AcTaxID = "";
                detTable.ItemIsGSTInclusive = "Y";
                detTable.ItemIsCapitalGoods = "N";
                detTable.ItemGSTPercent = decimal.Zero;
                // All unit price variants equal the request's unit price, since no GST is
                // separated out.
                detTable.ItemUnitPriceInput = detRow.ItemUnitPrice;
                detTable.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                detTable.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                detTable.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                detTable.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                detTable.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                detTable.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                detTable.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                detTable.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                detTable.ItemGSTAmount = decimal.Zero;
                detTable.ItemLocalGSTAmount = decimal.Zero;
                // The local WithGST and WithoutGST pairs equal the request's local amounts, for
                // the same reason as in the document currency.
                detTable.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotal;
                detTable.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotal;
                detTable.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmount;
                detTable.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmount;
                detTable.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPrice;
                detTable.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPrice;
                // A negative quantity posts to the sales return account and any other quantity to
                // the sales account. In both cases the stock's own account wins when it is
                // non-empty, and the company account is used otherwise.
                if (detRow.ItemQuantity < decimal.Zero)
                {
                    // For example, a quantity of -2 takes the stock's sales return account when it
                    // has one. A placeholder row has none, so the company's sales return account
                    // is used.
                    detTable.AccountNoItem = (acStockRow[0].AccountNoSalesReturn != null && !string.IsNullOrEmpty(acStockRow[0].AccountNoSalesReturn)) ? acStockRow[0].AccountNoSalesReturn : companyRow[0].AccountNoSalesReturn;
                }
                else
                {
                    // A quantity of zero also uses the sales account, since only negative
                    // quantities take the return account.
                    detTable.AccountNoItem = (acStockRow[0].AccountNoSales != null && !string.IsNullOrEmpty(acStockRow[0].AccountNoSales)) ? acStockRow[0].AccountNoSales : companyRow[0].AccountNoSales;
                }
                // The GST account always comes from company settings, whatever the stock is.
                detTable.AccountNoGST = companyRow[0].AccountNoGSTInputControl;
                detTable.AcAccountDepartmentID = companyRow[0].AcAccountDepartmentID;
                detTable.AcAccountJobID = companyRow[0].AcAccountJobID;
                detTable.AcTariffID = "";
                // The barcode comes from the stock row, so non-stock lines store a null barcode.
                detTable.StockBarcode = acStockRow[0].StockBarcode;
                detTable.ItemRemark3 = "";
                //E-Invoice
                detTable.EInvoiceItemDescription = detRow.ItemRemark1.Length <= 300 ? detRow.ItemRemark1 : (detRow.ItemRemark1.Substring(0, 300));
                // The e-invoice unit price, subtotal and total are the without-GST values, which
                // equal the request amounts because GST is zero.
                detTable.EInvoiceItemUnitPrice = detTable.ItemUnitPriceWithoutGST;
                // The tax rate and tax amount are both zero on every line.
                detTable.EInvoiceItemTaxRate = 0.00M;
                detTable.EInvoiceItemTaxAmount = 0.00M;
                detTable.EInvoiceItemSubTotal = detTable.ItemGrossTotalWithoutGST;
                detTable.EInvoiceItemTotalExcludingTax = detTable.ItemTotalPriceWithoutGST;
                // The quantity keeps its sign, so a return line with a negative quantity reports a
                // negative e-invoice quantity.
                detTable.EInvoiceItemQuantity = detRow.ItemQuantity;
                // The measurement is the UOM ID cut to 5 characters, so UOM IDs that differ only
                // after the fifth character map to the same value.
                detTable.EInvoiceItemMeasurement = detRow.AcStockUOMID.Length <= 5 ? detRow.AcStockUOMID : (detRow.AcStockUOMID.Substring(0, 5));
                // The e-invoice discount is the line's discount in the document currency.
                detTable.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;
                // The precedence is the stock's code, then the request line's code, then "06". The
                // classification below uses the same order with "022" as its default.
                detTable.AcEInvoiceItemTaxTypeID = (acStockRow != null && acStockRow.FirstOrDefault()?.AcEInvoiceItemTaxTypeID != null) ? acStockRow.FirstOrDefault()?.AcEInvoiceItemTaxTypeID : (detRow?.AcEInvoiceItemTaxTypeID ?? "06");
                detTable.AcEInvoiceItemClassificationID = (acStockRow != null && acStockRow.FirstOrDefault()?.AcEInvoiceItemClassificationID != null) ? acStockRow.FirstOrDefault()?.AcEInvoiceItemClassificationID : (detRow?.AcEInvoiceItemClassificationID ?? "022");
                // The line is kept in memory and saved only after the payment total check passes.
                recDetails.Add(detTable);
            }
            #endregion
            //Check Payment
            recHeader.DocumentPaymentCurrencyAmount = decimal.Zero;
            // The sum uses the currency amounts, which equal the request's payment amounts.
            if (recPayDetails.Count > 0) { recHeader.DocumentPaymentCurrencyAmount = recPayDetails.Sum(item => item.ItemCurrencyPaymentAmount); }
            // The stored payment amount always equals the currency payment amount, matching the
            // rate of 1 used on payment rows.
            recHeader.DocumentPaymentAmount = recHeader.DocumentPaymentCurrencyAmount;
            // This is an exact decimal comparison with no tolerance. Payments must sum to the
            // final amount including the cent balance. With no payment lines the total is zero, so
            // only a zero-value document passes.
            if (recHeader.DocumentPaymentCurrencyAmount != recHeader.DocumentFinalAmount) {
                // For example, a final amount of 100.00 with payments of 60.00 and 39.99 gives
                // 99.99, so this rule is added and the save never runs.
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain
                            .BuildPropertyName("IsExists");
                        // Both figures are shown with two decimals and group separators, so a
                        // difference smaller than a cent can appear as two equal numbers in the
                        // message.
                        var message = string.Format("Total payment amount should matched Document Total Amount. Total Payment Amount: {0:n2}; Document Total Amount: {1:n2}", recHeader.DocumentPaymentCurrencyAmount, recHeader.DocumentFinalAmount);
                        var error = new ValidationFailure(propertyName, message, docHeader.AcSupRefundNoteMID, "PaymentAmountNotMatchDocumentTotalAmount");
                        context.AddFailure(error);
                    });
            }
            // This is the last check before saving. After it, failures can only come from saving
            // or posting.
            results = validator.Validate(request.SupplierRefundNote);
            if (!results.IsValid) { throw results.ToException(); }

            #region Save Document Data
            // Saving and posting can run long, so the timeout is raised to 600 seconds for the
            // rest of this request.
            Db.SetCommandTimeout(600);
            // Header, lines and payments are committed together or not at all. A failure in any
            // save leaves none of them stored.
            IDbTransaction dbTrans = Db.OpenTransaction();
            // The timeout set just above stays in force for the posting commands too.
            try
            {
                // Passing false to Save skips saving references, so each child row is saved
                // explicitly below.
                Db.Save(recHeader, false);
                // Item lines are saved in request order, followed by payment rows, all inside the
                // same transaction.
                foreach (types.SupplierRefundNote.AcSupRefundNoteD detTable in recDetails) { Db.Save(detTable, false); }
                foreach (types.SupplierRefundNote.AcSupRefundNotePay detTable in recPayDetails) { Db.Save(detTable, false); }
                // The commit happens only after the header and every child row have been saved
                // without error.
                dbTrans.Commit();
            }
            catch (Exception ex)
            {
                // The rollback runs before the failure is reported, so nothing from this document
                // stays in the tables.
                dbTrans.Rollback();
                //Check For Any Error
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain
                            .BuildPropertyName("DocumentSaving");
                        // The message gives the refund note ID, then a blank line, then the
                        // database error text.
                        var message = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupRefundNoteMID, Environment.NewLine, ex.Message);
                        var error = new ValidationFailure(propertyName, message, docHeader.AcSupRefundNoteMID, "DocumentSaving");
                        context.AddFailure(error);
                    });
                // This rule was added without any condition, so this Validate always fails and the
                // request ends here with the save error.
                results = validator.Validate(request.SupplierRefundNote);
                if (!results.IsValid) { throw results.ToException(); }
            }
            #endregion
            #region Save Document Posting Data
            // Posting runs after the commit and outside any transaction. If a step fails, the
            // saved document stays, along with whatever earlier steps wrote. This variable names
            // the step reached so the error can report it.
            string strPostingSteps = "";
            try
            {
                //Posting State
                strPostingSteps = "Posting State";
                // Each posting step uses a new command against the committed refund note ID. The
                // step name is set before the command runs, so a failure reports the step that was
                // running.
                IDbCommand dbCmd = Db.CreateCommand();
                // The posting state is reset first, before the GST, account, e-invoice and stock
                // postings run in this fixed order.
                dbCmd.CommandText = "EXEC dbo.pfPostSupRefundNotePostingState @DocumentNumber, 'RESET'";
                dbCmd.CommandType = CommandType.Text;
                // The procedures receive the internal refund note ID, not the supplier's refund
                // note number.
                dbCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupRefundNoteMID));
                dbCmd.ExecNonQuery();
                //Posting GST
                strPostingSteps = "Posting GST";
                IDbCommand dbCmdGST = Db.CreateCommand();
                // The GST posting runs after the state reset and before the account posting.
                dbCmdGST.CommandText = "EXEC dbo.pfPostSupRefundNoteGST @DocumentNumber";
                dbCmdGST.CommandType = CommandType.Text;
                dbCmdGST.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupRefundNoteMID));
                dbCmdGST.ExecNonQuery();
                //Posting Account
                strPostingSteps = "Posting Account";
                IDbCommand dbCmdAccount = Db.CreateCommand();
                // The account posting runs after the GST posting.
                dbCmdAccount.CommandText = "EXEC dbo.pfPostSupRefundNoteAccount @DocumentNumber";
                dbCmdAccount.CommandType = CommandType.Text;
                dbCmdAccount.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupRefundNoteMID));
                dbCmdAccount.ExecNonQuery();
                //Posting e-Invoice
                strPostingSteps = "Posting E-Invoice";
                IDbCommand dbCmdMYSeInvoice = Db.CreateCommand();
                // The e-invoice posting runs after the account posting, using the e-invoice fields
                // stored on the header.
                dbCmdMYSeInvoice.CommandText = "EXEC dbo.pfPostSupRefundNoteEInvoice @DocumentNumber";
                dbCmdMYSeInvoice.CommandType = CommandType.Text;
                dbCmdMYSeInvoice.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupRefundNoteMID));
                dbCmdMYSeInvoice.ExecuteNonQuery();
                //Posting Stock
                strPostingSteps = "Posting Stock";
                IDbCommand dbCmdStock = Db.CreateCommand();
                // The stock posting runs last, so a failure at any earlier step means no stock
                // posting for this note.
                dbCmdStock.CommandText = "EXEC dbo.pfPostSupRefundNoteStock @DocumentNumber";
                dbCmdStock.CommandType = CommandType.Text;
                dbCmdStock.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupRefundNoteMID));
                dbCmdStock.ExecNonQuery();
            }
            catch (Exception ex)
            {
                //Check For Any Error
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        // Posting failures use the property name "DocumentPosting", separate from
                        // save failures.
                        var propertyName = context.ParentContext.PropertyChain
                            .BuildPropertyName("DocumentPosting");
                        // For example, a failure in the account step begins "Document failed to
                        // post at [Posting Account]", followed by the refund note ID and the
                        // database error text.
                        var message = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupRefundNoteMID, Environment.NewLine, ex.Message);
                        var error = new ValidationFailure(propertyName, message, docHeader.AcSupRefundNoteMID, "DocumentPosting");
                        context.AddFailure(error);
                    });
                // This Validate always throws. The note is already committed, so sending the same
                // request again fails the duplicate refund note ID check.
                results = validator.Validate(request.SupplierRefundNote);
                if (!results.IsValid) { throw results.ToException(); }
            }
            #endregion
            #region "Return newly added / updated record(s)"
            // The response is built from the simple record types rather than the currency-specific
            // ones used for input.
            types.SupplierRefundNoteSimple response = new types.SupplierRefundNoteSimple();
            const string sqlSelectHeader = @"
SELECT a.* FROM Acvw_AcSupRefundNoteM a
WHERE a.AcSupRefundNoteMID = @AcSupRefundNoteMID
";
            // The header is read from the view by refund note ID, so it shows the values as stored
            // after posting rather than the in-memory record.
            response.DocumentHeader = Db.Single<types.SupplierRefundNote.AcSupRefundNoteMSimple>(sqlSelectHeader, new[] { Db.CreateParam("AcSupRefundNoteMID", docHeader.AcSupRefundNoteMID) });
            // Lines and payments are sorted by ItemNo in memory after they are fetched, so the
            // response order does not depend on the database.
            response.DocumentDetails = Db.Select<types.SupplierRefundNote.AcSupRefundNoteDSimple>(o => o.AcSupRefundNoteMID == docHeader.AcSupRefundNoteMID).OrderBy(p => p.ItemNo).ToList();
            // Payment rows are read back and sorted by ItemNo in the same way as the item lines.
            response.DocumentPaymentDetails = Db.Select<types.SupplierRefundNote.AcSupRefundNotePaySimple>(o => o.AcSupRefundNoteMID == docHeader.AcSupRefundNoteMID).OrderBy(p => p.ItemNo).ToList();
            // The response wraps the header, lines and payments that were read back from the
            // database.
            return new CreateSupplierRefundNoteSimpleResponse { SupplierRefundNote = response };
            #endregion
        }
        #endregion
    }
}
