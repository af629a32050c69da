/*
 * Creates and posts a foreign-currency supplier credit note from one web request. The Post handler
 * maps the request into a header row, item rows and knock-off rows, checks them against the
 * database, saves them in one transaction, runs a chain of posting stored procedures and returns
 * the stored header and items. Validation is staged: a fixed validator checks the request shape
 * first, then a second validator collects one failure rule for each database check that fails and
 * is run at several checkpoints, so the first checkpoint after any failure throws. Header totals
 * are summed from the item rows and knock-off totals from the knock-off rows, and the e-invoice
 * fields come from the request, the supplier master, the company master and a helper on the same
 * connection. Posting starts only after the save has committed, and a posting failure reports
 * which step failed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.Types.SupplierCreditNote;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack service that only authenticated callers can reach; its single handler also
    /// requires the credit note add permission, so both checks run before any of the code below.
    /// </summary>
    [Authenticate]
    public class SupplierCreditNotesSimple_Currency_Service : Service
    {

        const int PageCount = 20;

        /// <summary>
        /// Handles the create request end to end and returns the created document as read back from
        /// the database. The order matters: every lookup and check finishes before anything is
        /// written, the header totals need every item line, the knock-off totals need every
        /// knock-off line, and the posting procedures expect the rows to be committed under the
        /// header's key. Each failure comes out as a thrown validation exception with a property
        /// name, a message, the document key and a tag.
        /// </summary>
        [RequiredPermission("SupplierCreditNote-Transaction.ADD")]
        public object Post(CreateSupplierCreditNoteSimple_Currency request)
        {

            // Sets a 600-second (ten-minute) command timeout on the connection before any of the
            // lookups, the save and the posting procedures below run.
            Db.SetCommandTimeout(600);

            // The request's header, item lines and knock-off lines are copied by matching property
            // names into the currency variants of the document types. The rest of the handler
            // reads these copies, and the item copies get their null match fields replaced in the
            // item loop.
            var docHeader = request.SupplierCreditNote.DocumentHeader.ConvertTo<SelreVik.ServiceModel.Types.SupplierCreditNote.AcSupCreditNoteMSimple_Currency>();
            var docDetail = request.SupplierCreditNote.DocumentDetails.ConvertTo<List<SelreVik.ServiceModel.Types.SupplierCreditNote.AcSupCreditNoteDSimple_Currency>>();
            var docKnockOffDetail = request.SupplierCreditNote.DocumentKnockOffDetails.ConvertTo<List<SelreVik.ServiceModel.Types.SupplierCreditNote.AcSupCreditNoteAsSimple_Currency>>();

            // These are the rows that are actually written. The header is filled field by field,
            // and each list gets one new row per request line once that line passes its
            // checkpoint.
            var docHeaderRow = new SelreVik.ServiceModel.Types.SupplierCreditNote.AcSupCreditNoteM();
            var docItemRow = new List<SelreVik.ServiceModel.Types.SupplierCreditNote.AcSupCreditNoteD>();
            var docKnockOffItemRow = new List<SelreVik.ServiceModel.Types.SupplierCreditNote.AcSupCreditNoteAs>();

            #region Validation - Start
            // First gate: a validator over the request object itself. It throws before any
            // database lookup, so a malformed request never reaches the existence checks.
            var v_AddValidator = new SupplierCreditNoteSimple_Add_Validator_Currency();
            ValidationResult validationResult = new ValidationResult();
            validationResult = v_AddValidator.Validate(request.SupplierCreditNote);
            if (!validationResult.IsValid)
                throw validationResult.ToException();

            // Second validator, built up as the handler runs. Each database check that fails adds
            // a custom rule that always adds its failure. Because such a rule fails every time it
            // runs, every later Validate call on this instance throws once one rule has been
            // added. Rules are never removed, so a failure found for one line still stops the
            // handler at the next checkpoint.
            var v_Validator = new SupplierCreditNoteSimple_Currency_Validator();

            #region Duplicate CheckHeader
            // Checks whether the credit note's own key is already used. SELECT 1 returns no row
            // when the key is free, and ExecuteScalar then returns null, so any non-null result
            // means the key is taken.
            var dupCheckDocHeaderQuery = Db.CreateCommand();
            dupCheckDocHeaderQuery.CommandText = "SELECT 1 As Record FROM AcSupCreditNoteM WHERE AcSupCreditNoteMID = @AcSupCreditNoteMID";
            dupCheckDocHeaderQuery.CommandType = System.Data.CommandType.Text;
            IDbDataParameter p_dupCheckDocHeaderKey = Db.CreateParam("AcSupCreditNoteMID", docHeader.AcSupCreditNoteMID);
            dupCheckDocHeaderQuery.Parameters.Add(p_dupCheckDocHeaderKey);

            if (dupCheckDocHeaderQuery.ExecuteScalar() != null)
            {
                // The lambda reads docHeader when the validator runs, not when the rule is added.
                // The failure is reported under the property IsExists, with the document key as
                // the attempted value and the tag RecordExists.
                v_Validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain
                        .BuildPropertyName("IsExists");
                    var errorMsg = string.Format("Record already exists. Credit Note Number: {0}", docHeader.AcSupCreditNoteMID);
                    var error = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "RecordExists");
                    context.AddFailure(error);

                });
            }
            #endregion

            #region Duplicate CheckSupplier + DocumentNumber
            // Second duplicate rule: a supplier may not reuse its own credit note number, even
            // under a different credit note key. Both parameters must match the same row for the
            // check to fire.
            var dupCheckDocHeaderSupCreditNoteQuery = Db.CreateCommand();
            dupCheckDocHeaderSupCreditNoteQuery.CommandText = "SELECT 1 As Record FROM AcSupCreditNoteM WHERE AcSupplierID = @AcSupplierID AND SupplierCreditNoteNumber = @SupplierCreditNoteNumber";
            dupCheckDocHeaderSupCreditNoteQuery.CommandType = System.Data.CommandType.Text;
            IDbDataParameter p_dupCheckDocHeader_AcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID);
            IDbDataParameter p_dupCheckDocHeader_SupplierCreditNoteNumber = Db.CreateParam("SupplierCreditNoteNumber", docHeader.SupplierCreditNoteNumber);
            dupCheckDocHeaderSupCreditNoteQuery.Parameters.Add(p_dupCheckDocHeader_AcSupplierID);
            dupCheckDocHeaderSupCreditNoteQuery.Parameters.Add(p_dupCheckDocHeader_SupplierCreditNoteNumber);

            if (dupCheckDocHeaderSupCreditNoteQuery.ExecuteScalar() != null)
            {
                v_Validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain
                        .BuildPropertyName("IsExists");
                    var errorMsg = String.Format("Record already exists. Supplier ID: {0}; Supplier Credit Note Number: {1}", docHeader.AcSupplierID, docHeader.SupplierCreditNoteNumber);
                    var error = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "RecordExists");
                    context.AddFailure(error);

                });
            }
            #endregion

            #region Valid AcLocationID
            // The location must exist, because the company code is read from it further down. Here
            // a null scalar is the failing case, the reverse of the duplicate checks.
            var validLocationQuery = Db.CreateCommand();
            validLocationQuery.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            validLocationQuery.CommandType = System.Data.CommandType.Text;
            IDbDataParameter p_vLocation_AcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            validLocationQuery.Parameters.Add(p_vLocation_AcLocationID);

            if (validLocationQuery.ExecuteScalar() == null)
            {
                v_Validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain
                        .BuildPropertyName("IsExists");
                    var errorMsg = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var error = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "RecordNotExists");
                    context.AddFailure(error);

                });
            }
            #endregion

            #region Valid AcSupplierID
            // The supplier must exist. The supplier term lookup and the e-invoice supplier master
            // read further down both key on this ID.
            var validSupplierQuery = Db.CreateCommand();
            validSupplierQuery.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            validSupplierQuery.CommandType = System.Data.CommandType.Text;
            IDbDataParameter p_vSupplier_AcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID);
            validSupplierQuery.Parameters.Add(p_vSupplier_AcSupplierID);

            if (validSupplierQuery.ExecuteScalar() == null)
            {
                v_Validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain
                        .BuildPropertyName("IsExists");
                    var errorMsg = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                    var error = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "RecordNotExists");
                    context.AddFailure(error);

                });
            }
            #endregion

            // Checkpoint for the header checks. Any of the four rules added above makes it throw,
            // and all of their failures are reported together in one exception.
            validationResult = v_Validator.Validate(request.SupplierCreditNote);
            if (!validationResult.IsValid)
                throw validationResult.ToException();
            #endregion - End

            // The company code comes from the location row, not from the request. It drives the
            // company settings, the e-invoice helper, the stock lookup and the
            // outstanding-document listing. The parameter is typed as a string.
            IDbDataParameter p_companyKey = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);
            string dbcompanyCode = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { p_companyKey });

            // Audit name written into CreateBy and EditBy on every row saved by this handler.
            string createEditby = "WEB API";

            #region Get Company/Department/Job Info
            // Reads company-level default accounts, the department, the job and the day offset
            // used for e-invoice consolidation. Only the first row is ever read. The p_compyKey
            // parameter object is reused later in each item line's stock query.
            List<AcCompanySystemSetting> compInfo = null;
            IDbDataParameter p_compyKey = Db.CreateParam("AcCompanyID", dbcompanyCode, dbType: DbType.String);
            compInfo = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoTradeCreditorBadDebtControl, AccountNoGSTInputControl, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, EInvoiceMYSConsolidateByDaysAfterMonth FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { p_compyKey });
            #endregion

            #region Get Supplier Info
            // Reads the supplier master row; only its term ID is copied onto the header.
            List<AcSupplier> vbinfo = null;
            IDbDataParameter p_vbKey = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, dbType: DbType.String);
            vbinfo = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new[] { p_vbKey });
            #endregion

            #region Fill AcSupCreditNoteM Value Details
            // Header accounts, department and job come from the company settings, not from the
            // request. The discount and tax accounts take the company's sales discount and sales
            // tax accounts, the trade account takes its trade debtor control account, and the
            // discount GST account takes its GST input control account.
            docHeaderRow.AcAccountDepartmentID = compInfo[0].AcAccountDepartmentID;
            docHeaderRow.AcAccountJobID = compInfo[0].AcAccountJobID;
            docHeaderRow.AcCompanyID = dbcompanyCode;
            docHeaderRow.AccountNoDiscount = compInfo[0].AccountNoSalesDiscount;
            docHeaderRow.AccountNoTax = compInfo[0].AccountNoSalesTax;
            docHeaderRow.AccountNoTrade = compInfo[0].AccountNoTradeDebtorControl;
            docHeaderRow.AcSupCreditNoteMID = docHeader.AcSupCreditNoteMID;
            docHeaderRow.AcSupplierID = docHeader.AcSupplierID;
            docHeaderRow.AcLocationID = docHeader.AcLocationID;
            docHeaderRow.AccountNoGSTForDiscount = compInfo[0].AccountNoGSTInputControl;
            docHeaderRow.AccountNoTradeBadDebt = compInfo[0].AccountNoTradeCreditorBadDebtControl;
            docHeaderRow.SupplierCreditNoteNumber = docHeader.SupplierCreditNoteNumber;
            docHeaderRow.AcTermID = vbinfo[0].AcTermID;
            docHeaderRow.CreateBy = createEditby;
            docHeaderRow.CreateDate = System.DateTime.Now;
            // Header totals are sums over the request lines. For example, two lines with
            // ItemTotalPrice 600.00 and 400.00 give a DocumentItemTotalPrice and DocumentNetAmount
            // of 1000.00, and a cent balance of 0.02 makes the final amount 1000.02. An empty line
            // list gives zero sums.
            docHeaderRow.DocumentItemGrossTotal = docDetail.Sum(item => item.ItemGrossTotal);
            docHeaderRow.DocumentItemDiscountTotal = docDetail.Sum(item => item.ItemDiscountAmount);
            docHeaderRow.DocumentItemTotalPrice = docDetail.Sum(item => item.ItemTotalPrice);
            docHeaderRow.DocumentNetAmount = docHeaderRow.DocumentItemTotalPrice;
            docHeaderRow.DocumentCentBalance = docHeader.DocumentCentBalance;
            docHeaderRow.DocumentFinalAmount = docHeaderRow.DocumentNetAmount + docHeaderRow.DocumentCentBalance;

            // .Date drops the time part, so both date fields hold midnight of the document date
            // sent.
            docHeaderRow.GSTDocumentDate = docHeader.DocumentDate.Date;
            // Every document created through this handler gets this fixed purchase group value.
            docHeaderRow.AcPurchaseGroupMID = "SYSTEM";
            // Currency and rate are taken as sent. In this handler the rate is only used to
            // convert the cent balance into local currency.
            docHeaderRow.AcCurrencyID = docHeader.AcCurrencyID;
            docHeaderRow.CurrencyRate = docHeader.CurrencyRate;
            docHeaderRow.DocumentDate = docHeader.DocumentDate.Date;
            // There is no document-level discount: its amount and type are cleared, so all
            // discounting sits in the line amounts.
            docHeaderRow.DocumentDiscountAmount = 0;
            docHeaderRow.DocumentDiscountType = string.Empty;

            // GST is off for this document (IsEnableGST is N and the GST amounts are 0), so each
            // with-GST and without-GST pair holds the same total.
            docHeaderRow.DocumentItemDiscountAmountWithGST = docHeaderRow.DocumentItemDiscountTotal;
            docHeaderRow.DocumentItemDiscountAmountWithoutGST = docHeaderRow.DocumentItemDiscountTotal;

            docHeaderRow.DocumentItemGrossTotalWithGST = docHeaderRow.DocumentItemGrossTotal;
            docHeaderRow.DocumentItemGrossTotalWithoutGST = docHeaderRow.DocumentItemGrossTotal;
            docHeaderRow.DocumentItemGSTAmount = 0;
            docHeaderRow.DocumentItemLocalGSTAmount = 0;

            // Local-currency totals are sums of the local amounts sent on each line. They are not
            // the foreign totals multiplied by the header rate.
            docHeaderRow.DocumentLocalItemDiscountTotalWithGST = docDetail.Sum(item => item.ItemLocalDiscountAmount);
            docHeaderRow.DocumentLocalItemDiscountTotalWithoutGST = docDetail.Sum(item => item.ItemLocalDiscountAmount);

            docHeaderRow.DocumentLocalItemGrossTotal = docDetail.Sum(item => item.ItemLocalGrossTotal);
            docHeaderRow.DocumentLocalItemGrossTotalWithGST = docHeaderRow.DocumentLocalItemGrossTotal;
            docHeaderRow.DocumentLocalItemGrossTotalWithoutGST = docHeaderRow.DocumentLocalItemGrossTotal;

            docHeaderRow.DocumentLocalItemTotalPrice = docDetail.Sum(item => item.ItemLocalTotalPrice);
            docHeaderRow.DocumentLocalNetAmount = docDetail.Sum(item => item.ItemLocalTotalPrice);
            // Only the cent balance is converted here. It is rounded to 2 places, with midpoints
            // rounded away from zero. For example, 0.01 at rate 4.5 gives 0.045, stored as 0.05
            // where banker's rounding would give 0.04. The local final amount then adds this to
            // the local net amount.
            docHeaderRow.DocumentLocalCentBalance = Math.Round(docHeader.DocumentCentBalance * docHeader.CurrencyRate, 2, MidpointRounding.AwayFromZero);
            docHeaderRow.DocumentLocalDiscountAmount = 0;
            docHeaderRow.DocumentLocalFinalAmount = docHeaderRow.DocumentLocalNetAmount + docHeaderRow.DocumentLocalCentBalance;

            // Remarks and the reference number pass through from the request; the note is left
            // blank.
            docHeaderRow.DocumentNote = "";
            docHeaderRow.DocumentRemark = docHeader.DocumentRemark;
            docHeaderRow.EditBy = createEditby;
            docHeaderRow.EditDate = System.DateTime.Now;
            docHeaderRow.ExtraRemark1 = docHeader.ExtraRemark1;
            docHeaderRow.ExtraRemark2 = docHeader.ExtraRemark2;
            docHeaderRow.ExtraRemark3 = docHeader.ExtraRemark3;
            docHeaderRow.ExtraRemark4 = docHeader.ExtraRemark4;
            // Y/N flag columns: the document starts as not cancelled, and IsEnableGST, IsEnableSLT
            // and IsEnableSVT are all set to N.
            docHeaderRow.IsCancel = "N";
            docHeaderRow.IsEnableGST = "N";
            docHeaderRow.IsEnableSLT = "N";
            docHeaderRow.IsEnableSVT = "N";
            docHeaderRow.RefDocumentNo = docHeader.RefDocumentNo;
            docHeaderRow.SupplierCreditNoteNumber = docHeader.SupplierCreditNoteNumber;
            docHeaderRow.SSTExemptionCertNumber = "";

            docHeaderRow.Stamp = 0;
            #endregion

            // E-invoice helper that shares this connection. It supplies the enable flag, the
            // supplier and company masters, the version, and the lookup of the original validation
            // UUID.
            var oEInvoice = new lib.EInvoiceMYS.EInvoiceMYSHelper(Db);

            #region Get EInvoiceMYS enable flag

            // Whether e-invoicing applies depends on both the document date and the company. The
            // result is stored as Y/N on the header and decides whether the consolidation dates
            // are set.
            var isEnableEInvoiceMYS = oEInvoice.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, dbcompanyCode);

            var eInvSysSet = oEInvoice.GetCompanySystemSetting(dbcompanyCode);
            var acCompany = oEInvoice.GetAcCompany(dbcompanyCode);
            var acSupplier = oEInvoice.GetAcSupplier(docHeader.AcSupplierID);
            // Chooses where the supplier e-invoice fields come from. False means the supplier
            // master plus fallback values; true means request values first, with the master as
            // fallback.
            bool isUseTransactionSupplierElement = docHeader.IsUseTransactionSupplierElement;

            #region EInvoice Document Flow
            // This handler marks every document it creates as not part of a consolidated
            // e-invoice, so the consolidated number starts empty.
            docHeaderRow.IsEnableEInvoiceMYS = oEInvoice.BooleanToStringYN(isEnableEInvoiceMYS);
            docHeaderRow.IsConsolidatedEInvoice = "N";
            docHeaderRow.EInvoiceDocumentNumber_Consolidated = string.Empty;
            #endregion

            #region Document Flow
            // The request may name one of three flows, each stored with its fixed document type
            // and document tax type. Any other value, including null, goes to the last branch,
            // where the supplier master's self-billed flag decides.
            if (docHeader.AcEInvoiceDocumentFlowID == "Open")
            {
                docHeaderRow.AcEInvoiceDocumentFlowID = "Open";
                docHeaderRow.AcEInvoiceDocumentTypeID = "12";
                docHeaderRow.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Ready to Submit")
            {
                docHeaderRow.AcEInvoiceDocumentFlowID = "Ready to Submit";
                docHeaderRow.AcEInvoiceDocumentTypeID = "12";
                docHeaderRow.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Not Applicable")
            {
                docHeaderRow.AcEInvoiceDocumentFlowID = "Not Applicable";
                docHeaderRow.AcEInvoiceDocumentTypeID = "NA";
                docHeaderRow.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else
            {
                // Options: Open / Ready to Submit / Not Applicable
                if (acSupplier.EInvoiceIsSelfBilledSupplier != "Y")
                {
                    // A supplier whose self-billed flag is not Y gets Not Applicable, type NA and
                    // no tax type. Only Y gets Ready to Submit with the same codes as an explicit
                    // Ready to Submit request.
                    docHeaderRow.AcEInvoiceDocumentFlowID = "Not Applicable";
                    docHeaderRow.AcEInvoiceDocumentTypeID = "NA";
                    docHeaderRow.AcEInvoiceItemTaxTypeID_Document = string.Empty;
                }
                else 
                {
                    docHeaderRow.AcEInvoiceDocumentFlowID = "Ready to Submit";
                    docHeaderRow.AcEInvoiceDocumentTypeID = "12";
                    docHeaderRow.AcEInvoiceItemTaxTypeID_Document = "06";
                }
            }
            #endregion

            #region EInvoice Consolidation

            // The consolidation window is set only when e-invoicing is enabled; otherwise these
            // three header dates are not assigned here. For a document on day 15 of a month, the
            // window runs from that day to day 7 of the next month.
            if (isEnableEInvoiceMYS)
            {
                DateTime cInvDate = docHeader.DocumentDate.Date;
                // AddMonths(1) moves a day 31 to the last day of the next month, and the next line
                // resets the day to 1. So every document date lands on the first of the next
                // month, and December rolls into January of the next year.
                System.DateTime firstDayOfMonth = cInvDate.AddMonths(1);
                firstDayOfMonth = new DateTime(firstDayOfMonth.Year, firstDayOfMonth.Month, 1);
                DateTime startdate = cInvDate;
                DateTime enddate = new DateTime(firstDayOfMonth.Year, firstDayOfMonth.Month, 7);
                // One day is subtracted before adding, so a setting of 1 schedules the first of
                // the next month and a setting of 10 schedules day 10.
                DateTime scheduledate = firstDayOfMonth.AddDays(compInfo[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1); // AcCompanySystemSetting.EInvoiceMYSConsolidateByDaysAfterMonth

                docHeaderRow.ConsolidatedEInvoiceEligibleSubmitDateFrom = startdate;
                docHeaderRow.ConsolidatedEInvoiceEligibleSubmitDateTo = enddate;
                docHeaderRow.ConsolidatedEInvoiceScheduledSubmitDate = scheduledate;
            }
            #endregion

            #region Supplier Details
            // Master mode: each supplier e-invoice field is copied from the supplier master, and
            // empty values are replaced by fixed fallback values, such as NA for most text fields.
            if (!isUseTransactionSupplierElement)
            {
                docHeaderRow.EInvoiceRegName_Supplier = acSupplier.EInvoiceRegName;
                docHeaderRow.EInvoiceRegTIN_Supplier = acSupplier.EInvoiceRegTIN;
                // An empty TIN becomes the fixed fallback TIN string, the same one used in
                // transaction mode.
                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceRegTIN_Supplier))
                {
                    docHeaderRow.EInvoiceRegTIN_Supplier = "EI00000000010";
                }

                docHeaderRow.EInvoiceRegNumber_Supplier = acSupplier.EInvoiceRegNumber;
                docHeaderRow.EInvoiceSupplierIsMalaysian = acSupplier.EInvoiceIsMalaysian;
                docHeaderRow.EInvoiceSupplierRegType = acSupplier.EInvoiceRegType;

                // Only the number column that matches the registration type is filled. It falls
                // back to the general registration number when the master's type-specific number
                // is empty. A type other than NRIC, BRN, PASSPORT or ARMY leaves all four columns
                // unassigned.
                if (docHeaderRow.EInvoiceSupplierRegType == "NRIC")
                {
                    docHeaderRow.EInvoiceSupplierRegNumber_NRIC = acSupplier.EInvoiceRegNumber_NRIC;
                    if (string.IsNullOrEmpty(docHeaderRow.EInvoiceSupplierRegNumber_NRIC))
                    {
                        docHeaderRow.EInvoiceSupplierRegNumber_NRIC = docHeaderRow.EInvoiceRegNumber_Supplier;
                    }
                }
                else if (docHeaderRow.EInvoiceSupplierRegType == "BRN")
                {
                    docHeaderRow.EInvoiceSupplierRegNumber_BRN = acSupplier.EInvoiceRegNumber_BRN;
                    if (string.IsNullOrEmpty(docHeaderRow.EInvoiceSupplierRegNumber_BRN))
                    {
                        docHeaderRow.EInvoiceSupplierRegNumber_BRN = docHeaderRow.EInvoiceRegNumber_Supplier;
                    }
                }
                else if (docHeaderRow.EInvoiceSupplierRegType == "PASSPORT")
                {
                    docHeaderRow.EInvoiceSupplierRegNumber_PASSPORT = acSupplier.EInvoiceRegNumber_PASSPORT;
                    if (string.IsNullOrEmpty(docHeaderRow.EInvoiceSupplierRegNumber_PASSPORT))
                    {
                        docHeaderRow.EInvoiceSupplierRegNumber_PASSPORT = docHeaderRow.EInvoiceRegNumber_Supplier;
                    }
                }
                else if (docHeaderRow.EInvoiceSupplierRegType == "ARMY")
                {
                    docHeaderRow.EInvoiceSupplierRegNumber_ARMY = acSupplier.EInvoiceRegNumber_ARMY;
                    if (string.IsNullOrEmpty(docHeaderRow.EInvoiceSupplierRegNumber_ARMY))
                    {
                        docHeaderRow.EInvoiceSupplierRegNumber_ARMY = docHeaderRow.EInvoiceRegNumber_Supplier;
                    }
                }

                // SST number, tourism tax number, email, postal zone, city and contact number each
                // fall back to NA when empty.
                docHeaderRow.EInvoiceRegSSTNumber_Supplier = acSupplier.EInvoiceRegSSTNumber;
                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceRegSSTNumber_Supplier))
                {
                    docHeaderRow.EInvoiceRegSSTNumber_Supplier = "NA";
                }

                docHeaderRow.EInvoiceRegTourismTaxRegNumber_Supplier = acSupplier.EInvoiceRegTourismTaxRegNumber;
                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceRegTourismTaxRegNumber_Supplier))
                {
                    docHeaderRow.EInvoiceRegTourismTaxRegNumber_Supplier = "NA";
                }

                docHeaderRow.EInvoiceRegEmail_Supplier = acSupplier.EInvoiceRegEmail;
                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceRegEmail_Supplier))
                {
                    docHeaderRow.EInvoiceRegEmail_Supplier = "NA";
                }

                // An empty MSIC code gets five zeros, and an empty business activity description
                // gets the text Not Applicable.
                docHeaderRow.AcEInvoiceSupplierMSICID_Supplier = acSupplier.AcEInvoiceSupplierMSICID;
                if (string.IsNullOrEmpty(docHeaderRow.AcEInvoiceSupplierMSICID_Supplier))
                {
                    docHeaderRow.AcEInvoiceSupplierMSICID_Supplier = "00000"; // Remark: not applicable
                }

                docHeaderRow.EInvoiceRegBusinessActivityDescription_Supplier = acSupplier.EInvoiceRegBusinessActivityDescription;
                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceRegBusinessActivityDescription_Supplier))
                {
                    docHeaderRow.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable";
                }

                // Address lines are copied as they are; unlike the other fields they get no
                // fallback.
                docHeaderRow.EInvoiceAddressLine0_Supplier = acSupplier.EInvoiceAddressLine0;
                docHeaderRow.EInvoiceAddressLine1_Supplier = acSupplier.EInvoiceAddressLine1;
                docHeaderRow.EInvoiceAddressLine2_Supplier = acSupplier.EInvoiceAddressLine2;

                docHeaderRow.EInvoiceAddressPostalZone_Supplier = acSupplier.EInvoiceAddressPostalZone;
                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceAddressPostalZone_Supplier))
                {
                    docHeaderRow.EInvoiceAddressPostalZone_Supplier = "NA";
                }

                docHeaderRow.EInvoiceAddressCityName_Supplier = acSupplier.EInvoiceAddressCityName;
                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceAddressCityName_Supplier))
                {
                    docHeaderRow.EInvoiceAddressCityName_Supplier = "NA";
                }

                // Empty state and country IDs fall back to the fixed codes 17 and MYS.
                docHeaderRow.AcEInvoiceAddressStateID_Supplier = acSupplier.AcEInvoiceAddressStateID;
                if (string.IsNullOrEmpty(docHeaderRow.AcEInvoiceAddressStateID_Supplier))
                {
                    docHeaderRow.AcEInvoiceAddressStateID_Supplier = "17";
                }

                docHeaderRow.AcEInvoiceAddressCountryID_Supplier = acSupplier.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(docHeaderRow.AcEInvoiceAddressCountryID_Supplier))
                {
                    docHeaderRow.AcEInvoiceAddressCountryID_Supplier = "MYS";
                }

                docHeaderRow.EInvoiceRegContactNumber_Supplier = acSupplier.EInvoiceRegContactNumber;
                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceRegContactNumber_Supplier))
                {
                    docHeaderRow.EInvoiceRegContactNumber_Supplier = "NA";
                }
            }
            #endregion
            else
            {
                // Transaction mode: each request value wins when it is not null, even if it is an
                // empty string; only null falls back to the master. Fields that have a fallback
                // then go through the same empty check as in master mode, so an empty request
                // value still ends up as the fallback.
                if (docHeader.EInvoiceRegName_Supplier != null)
                {
                    docHeaderRow.EInvoiceRegName_Supplier = docHeader.EInvoiceRegName_Supplier;
                }
                else
                {
                    docHeaderRow.EInvoiceRegName_Supplier = acSupplier.EInvoiceRegName;
                }

                if (docHeader.EInvoiceRegTIN_Supplier != null)
                {
                    docHeaderRow.EInvoiceRegTIN_Supplier = docHeader.EInvoiceRegTIN_Supplier;
                }
                else
                {
                    docHeaderRow.EInvoiceRegTIN_Supplier = acSupplier.EInvoiceRegTIN;
                }
                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceRegTIN_Supplier))
                {
                    docHeaderRow.EInvoiceRegTIN_Supplier = "EI00000000010";
                }

                if (docHeader.EInvoiceRegNumber_Supplier != null)
                {
                    docHeaderRow.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier;
                }
                else
                {
                    docHeaderRow.EInvoiceRegNumber_Supplier = acSupplier.EInvoiceRegNumber;
                }

                // Unlike master mode, an empty Malaysian flag defaults to Y and an empty
                // registration type defaults to NRIC.
                if (docHeader.EInvoiceSupplierIsMalaysian != null)
                {
                    docHeaderRow.EInvoiceSupplierIsMalaysian = docHeader.EInvoiceSupplierIsMalaysian;
                }
                else
                {
                    docHeaderRow.EInvoiceSupplierIsMalaysian = acSupplier.EInvoiceIsMalaysian;
                }
                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceSupplierIsMalaysian))
                {
                    docHeaderRow.EInvoiceSupplierIsMalaysian = "Y";
                }

                if (docHeader.EInvoiceSupplierRegType != null)
                {
                    docHeaderRow.EInvoiceSupplierRegType = docHeader.EInvoiceSupplierRegType;
                }
                else
                {
                    docHeaderRow.EInvoiceSupplierRegType = acSupplier.EInvoiceRegType;
                }
                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceSupplierRegType))
                {
                    docHeaderRow.EInvoiceSupplierRegType = "NRIC";
                }

                // The general registration number is assigned again with the same
                // request-then-master rule. The branch below copies it into the column for the
                // registration type.
                if (docHeader.EInvoiceRegNumber_Supplier != null)
                {
                    docHeaderRow.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier;
                }
                else
                {
                    docHeaderRow.EInvoiceRegNumber_Supplier = acSupplier.EInvoiceRegNumber;
                }

                // In this mode the type-specific column always equals the general registration
                // number, with no separate type-specific source. A type outside the four listed
                // fills none of the columns.
                if (docHeaderRow.EInvoiceSupplierRegType == "NRIC")
                {
                    docHeaderRow.EInvoiceSupplierRegNumber_NRIC = docHeaderRow.EInvoiceRegNumber_Supplier;
                }
                else if (docHeaderRow.EInvoiceSupplierRegType == "BRN")
                {
                    docHeaderRow.EInvoiceSupplierRegNumber_BRN = docHeaderRow.EInvoiceRegNumber_Supplier;
                }
                else if (docHeaderRow.EInvoiceSupplierRegType == "PASSPORT")
                {
                    docHeaderRow.EInvoiceSupplierRegNumber_PASSPORT = docHeaderRow.EInvoiceRegNumber_Supplier;
                }
                else if (docHeaderRow.EInvoiceSupplierRegType == "ARMY")
                {
                    docHeaderRow.EInvoiceSupplierRegNumber_ARMY = docHeaderRow.EInvoiceRegNumber_Supplier;
                }

                if (docHeader.EInvoiceRegSSTNumber_Supplier != null)
                {
                    docHeaderRow.EInvoiceRegSSTNumber_Supplier = docHeader.EInvoiceRegSSTNumber_Supplier;
                }
                else
                {
                    docHeaderRow.EInvoiceRegSSTNumber_Supplier = acSupplier.EInvoiceRegSSTNumber;
                }
                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceRegSSTNumber_Supplier))
                {
                    docHeaderRow.EInvoiceRegSSTNumber_Supplier = "NA";
                }

                if (docHeader.EInvoiceRegTourismTaxRegNumber_Supplier != null)
                {
                    docHeaderRow.EInvoiceRegTourismTaxRegNumber_Supplier = docHeader.EInvoiceRegTourismTaxRegNumber_Supplier;
                }
                else
                {
                    docHeaderRow.EInvoiceRegTourismTaxRegNumber_Supplier = acSupplier.EInvoiceRegTourismTaxRegNumber;
                }
                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceRegTourismTaxRegNumber_Supplier))
                {
                    docHeaderRow.EInvoiceRegTourismTaxRegNumber_Supplier = "NA";
                }

                if (docHeader.EInvoiceRegEmail_Supplier != null)
                {
                    docHeaderRow.EInvoiceRegEmail_Supplier = docHeader.EInvoiceRegEmail_Supplier;
                }
                else
                {
                    docHeaderRow.EInvoiceRegEmail_Supplier = acSupplier.EInvoiceRegEmail;
                }
                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceRegEmail_Supplier))
                {
                    docHeaderRow.EInvoiceRegEmail_Supplier = "NA";
                }

                if (docHeader.AcEInvoiceSupplierMSICID_Supplier != null)
                {
                    docHeaderRow.AcEInvoiceSupplierMSICID_Supplier = docHeader.AcEInvoiceSupplierMSICID_Supplier;
                }
                else
                {
                    docHeaderRow.AcEInvoiceSupplierMSICID_Supplier = acSupplier.AcEInvoiceSupplierMSICID;
                }
                if (string.IsNullOrEmpty(docHeaderRow.AcEInvoiceSupplierMSICID_Supplier))
                {
                    docHeaderRow.AcEInvoiceSupplierMSICID_Supplier = "00000"; // Remark: not applicable
                }

                if (docHeader.EInvoiceRegBusinessActivityDescription_Supplier != null)
                {
                    docHeaderRow.EInvoiceRegBusinessActivityDescription_Supplier = docHeader.EInvoiceRegBusinessActivityDescription_Supplier;
                }
                else
                {
                    docHeaderRow.EInvoiceRegBusinessActivityDescription_Supplier = acSupplier.EInvoiceRegBusinessActivityDescription;
                }
                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceRegBusinessActivityDescription_Supplier))
                {
                    docHeaderRow.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable";
                }

                // The three address lines move together. A non-null first line takes all three
                // lines from the request, even if the second and third are null; otherwise all
                // three come from the master.
                if (docHeader.EInvoiceAddressLine0_Supplier != null)
                {
                    docHeaderRow.EInvoiceAddressLine0_Supplier = docHeader.EInvoiceAddressLine0_Supplier;
                    docHeaderRow.EInvoiceAddressLine1_Supplier = docHeader.EInvoiceAddressLine1_Supplier;
                    docHeaderRow.EInvoiceAddressLine2_Supplier = docHeader.EInvoiceAddressLine2_Supplier;
                }
                else
                {
                    docHeaderRow.EInvoiceAddressLine0_Supplier = acSupplier.EInvoiceAddressLine0;
                    docHeaderRow.EInvoiceAddressLine1_Supplier = acSupplier.EInvoiceAddressLine1;
                    docHeaderRow.EInvoiceAddressLine2_Supplier = acSupplier.EInvoiceAddressLine2;
                }

                if (docHeader.EInvoiceAddressPostalZone_Supplier != null)
                {
                    docHeaderRow.EInvoiceAddressPostalZone_Supplier = docHeader.EInvoiceAddressPostalZone_Supplier;
                }
                else
                {
                    docHeaderRow.EInvoiceAddressPostalZone_Supplier = acSupplier.EInvoiceAddressPostalZone;
                }
                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceAddressPostalZone_Supplier))
                {
                    docHeaderRow.EInvoiceAddressPostalZone_Supplier = "NA";
                }

                if (docHeader.EInvoiceAddressCityName_Supplier != null)
                {
                    docHeaderRow.EInvoiceAddressCityName_Supplier = docHeader.EInvoiceAddressCityName_Supplier;
                }
                else
                {
                    docHeaderRow.EInvoiceAddressCityName_Supplier = acSupplier.EInvoiceAddressCityName;
                }
                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceAddressCityName_Supplier))
                {
                    docHeaderRow.EInvoiceAddressCityName_Supplier = "NA";
                }

                if (docHeader.AcEInvoiceAddressStateID_Supplier != null)
                {
                    docHeaderRow.AcEInvoiceAddressStateID_Supplier = docHeader.AcEInvoiceAddressStateID_Supplier;
                }
                else
                {
                    docHeaderRow.AcEInvoiceAddressStateID_Supplier = acSupplier.AcEInvoiceAddressStateID;
                }
                if (string.IsNullOrEmpty(docHeaderRow.AcEInvoiceAddressStateID_Supplier))
                {
                    docHeaderRow.AcEInvoiceAddressStateID_Supplier = "17";
                }

                if (docHeader.AcEInvoiceAddressCountryID_Supplier != null)
                {
                    docHeaderRow.AcEInvoiceAddressCountryID_Supplier = docHeader.AcEInvoiceAddressCountryID_Supplier;
                }
                else
                {
                    docHeaderRow.AcEInvoiceAddressCountryID_Supplier = acSupplier.AcEInvoiceAddressCountryID;
                }
                if (string.IsNullOrEmpty(docHeaderRow.AcEInvoiceAddressCountryID_Supplier))
                {
                    docHeaderRow.AcEInvoiceAddressCountryID_Supplier = "MYS";
                }

                if (docHeader.EInvoiceRegContactNumber_Supplier != null)
                {
                    docHeaderRow.EInvoiceRegContactNumber_Supplier = docHeader.EInvoiceRegContactNumber_Supplier;
                }
                else
                {
                    docHeaderRow.EInvoiceRegContactNumber_Supplier = acSupplier.EInvoiceRegContactNumber;
                }
                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceRegContactNumber_Supplier))
                {
                    docHeaderRow.EInvoiceRegContactNumber_Supplier = "NA";
                }
            }

            // Company
            docHeaderRow.EInvoiceRegName_Buyer = acCompany.EInvoiceRegName;
            // The buyer side is the company itself. Its values are copied from the company master
            // with no fallbacks, so empty company values stay empty on the document.
            docHeaderRow.EInvoiceRegTIN_Buyer = acCompany.EInvoiceRegTIN;
            docHeaderRow.EInvoiceRegNumber_Buyer = acCompany.EInvoiceRegNumber;
            docHeaderRow.EInvoiceBuyerIsMalaysian = acCompany.EInvoiceIsMalaysian;
            docHeaderRow.EInvoiceBuyerRegType = acCompany.EInvoiceRegType;
            docHeaderRow.EInvoiceBuyerRegNumber_NRIC = acCompany.EInvoiceRegNumber_NRIC;
            docHeaderRow.EInvoiceBuyerRegNumber_PASSPORT = acCompany.EInvoiceRegNumber_PASSPORT;
            docHeaderRow.EInvoiceBuyerRegNumber_BRN = acCompany.EInvoiceRegNumber_BRN;
            docHeaderRow.EInvoiceBuyerRegNumber_ARMY = acCompany.EInvoiceRegNumber_ARMY;
            docHeaderRow.EInvoiceRegSSTNumber_Buyer = acCompany.EInvoiceRegSSTNumber;
            docHeaderRow.EInvoiceRegEmail_Buyer = acCompany.EInvoiceRegEmail;
            docHeaderRow.EInvoiceAddressLine0_Buyer = acCompany.EInvoiceAddressLine0;
            docHeaderRow.EInvoiceAddressLine1_Buyer = acCompany.EInvoiceAddressLine1;
            docHeaderRow.EInvoiceAddressLine2_Buyer = acCompany.EInvoiceAddressLine2;
            docHeaderRow.EInvoiceAddressPostalZone_Buyer = acCompany.EInvoiceAddressPostalZone;
            docHeaderRow.EInvoiceAddressCityName_Buyer = acCompany.EInvoiceAddressCityName;
            docHeaderRow.AcEInvoiceAddressStateID_Buyer = acCompany.AcEInvoiceAddressStateID;
            docHeaderRow.AcEInvoiceAddressCountryID_Buyer = acCompany.AcEInvoiceAddressCountryID;
            docHeaderRow.EInvoiceRegContactNumber_Buyer = acCompany.EInvoiceRegContactNumber;

            #endregion

            #region Init EInvoice Data
            // The version comes from the helper's company data, and 1.0 is used when the helper
            // returns null.
            var eInvSetting = oEInvoice.InitEInvoiceData(dbcompanyCode);
            if (eInvSetting != null)
            {
                docHeaderRow.EInvoiceVersion = eInvSetting.EInvoiceVersion;
            }
            else
            {
                docHeaderRow.EInvoiceVersion = "1.0";
            }

            // The e-invoice document number is the credit note key. The original validation UUID
            // starts empty and is looked up further down for type 12 documents.
            docHeaderRow.EInvoiceDocumentNumber = docHeaderRow.AcSupCreditNoteMID;
            docHeaderRow.EInvoiceValidationUUID_Original = string.Empty;
            docHeaderRow.EInvoiceCancelReason = string.Empty;

            docHeaderRow.EInvoiceDate = docHeader.DocumentDate.Date;
            // The time part is the server clock when this line runs, added to midnight of the
            // document date.
            docHeaderRow.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(System.DateTime.Now.TimeOfDay);
            docHeaderRow.EInvoiceIssuerDigitalSignature = string.Empty;
            // The e-invoice currency is the supplier master's currency, not the header currency
            // from the request, and its rate is fixed at 1.
            docHeaderRow.AcEInvoiceCurrencyID = acSupplier.AcCurrencyID;
            docHeaderRow.EInvoiceCurrencyRate = Decimal.One;
            // Header EInvoice per line
            docHeaderRow.AcEInvoiceBillingFrequencyID = null;
            docHeaderRow.EInvoiceBillingPeriodStartDate = null;
            docHeaderRow.EInvoiceBillingPeriodEndDate = null;
            // Header EInvoice per tax
            docHeaderRow.EInvoiceDocumentTaxAmountPerTaxType = 0;
            docHeaderRow.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0;
            // Total Amount
            docHeaderRow.EInvoiceDocumentTaxExemptionDetails = null;
            docHeaderRow.EInvoiceDocumentAmountExemptedFromTax = 0;
            docHeaderRow.EInvoiceTotalFeeChargeAmount = 0;
            // Rounding is the foreign-currency cent balance, like the foreign-currency final
            // amount that is payable.
            docHeaderRow.EInvoiceRoundingAmount = docHeaderRow.DocumentCentBalance;
            // The tax total is the GST amount, set to 0 above, so the including-tax total equals
            // the excluding-tax total. The payable amount is the foreign final amount, cent
            // balance included.
            docHeaderRow.EInvoiceTotalTaxAmount = docHeaderRow.DocumentItemGSTAmount; // Total tax amount of the invoice document
            docHeaderRow.EInvoiceTotalNetAmount = docHeaderRow.DocumentItemTotalPriceWithoutGST;
            docHeaderRow.EInvoiceTotalExcludingTax = docHeaderRow.DocumentItemTotalPriceWithoutGST - docHeaderRow.DocumentDiscountAmount;
            docHeaderRow.EInvoiceTotalIncludingTax = docHeaderRow.EInvoiceTotalExcludingTax + docHeaderRow.DocumentItemGSTAmount;
            docHeaderRow.EInvoiceTotalPayableAmount = docHeaderRow.DocumentFinalAmount;
            // Header Payment Information
            docHeaderRow.AcEInvoicePaymentModeID = null;
            // No payment mode, bank account, terms, prepayment or bill reference is recorded, and
            // the prepayment amount is 0.
            docHeaderRow.EInvoiceSupplierBankAccountNumber = null;
            docHeaderRow.EInvoicePaymentTerms = null;
            docHeaderRow.EInvoicePrePaymentAmount = 0;
            docHeaderRow.EInvoicePrePaymentDate = null;
            docHeaderRow.EInvoicePrePaymentDateTime = null;
            docHeaderRow.EInvoicePrePaymentReferenceNumber = null;
            docHeaderRow.EInvoiceBillReferenceNumber = null;

            // Header Shipping Information
            docHeaderRow.EInvoiceIsShippingRecipientApplicable = "N";
            // The shipping recipient is marked not applicable and billing is marked the same as
            // shipping. All recipient fields stay null except the Malaysian flag Y and the
            // registration type BRN.
            docHeaderRow.EInvoiceIsBillingSameAsShipping = "Y";
            docHeaderRow.EInvoiceShippingRecipientName = null;
            docHeaderRow.EInvoiceShippingRecipientAddressLine0 = null;
            docHeaderRow.EInvoiceShippingRecipientAddressLine1 = null;
            docHeaderRow.EInvoiceShippingRecipientAddressLine2 = null;
            docHeaderRow.EInvoiceShippingRecipientAddressPostalZone = null;
            docHeaderRow.EInvoiceShippingRecipientAddressCityName = null;
            docHeaderRow.AcEInvoiceAddressStateID_ShippingRecipient = null;
            docHeaderRow.AcEInvoiceAddressCountryID_ShippingRecipient = null;
            docHeaderRow.EInvoiceShippingRecipientTIN = null;
            docHeaderRow.EInvoiceShippingRecipientRegNumber = null;
            docHeaderRow.EInvoiceShippingRecipientIsMalaysian = "Y";
            docHeaderRow.EInvoiceShippingRecipientRegType = "BRN";
            docHeaderRow.EInvoiceShippingRecipientRegNumber_NRIC = null;
            docHeaderRow.EInvoiceShippingRecipientRegNumber_PASSPORT = null;
            docHeaderRow.EInvoiceShippingRecipientRegNumber_BRN = null;
            docHeaderRow.EInvoiceShippingRecipientRegNumber_ARMY = null;

            // Header Export Information
            docHeaderRow.EInvoiceCustomsFormReferenceNumber = null;
            // Export fields stay null. The additional discount, additional fee and other charges
            // are 0, with other charges switched off.
            docHeaderRow.EInvoiceIncoterms = null;
            docHeaderRow.EInvoiceFreeTradeAgreement = null;
            docHeaderRow.EInvoiceAuthorisationNumberForCertifiedExporter = null;
            docHeaderRow.EInvoiceCustomsFormNo2ReferenceNumber = null;
            docHeaderRow.EInvoiceAdditionalDiscountAmount = 0;
            docHeaderRow.EInvoiceAdditionalFeeAmount = 0;
            docHeaderRow.EInvoiceOtherChargesIsEnabled = "N";
            docHeaderRow.EInvoiceOtherChargesAmount = 0;
            docHeaderRow.EInvoiceOtherChargesReason = null;
            #endregion

            #region EInvoice Knock Off Details
            // Credit Note
            if (docHeaderRow.AcEInvoiceDocumentTypeID == "12")
            {
                // Only knock-off lines with a positive applied amount count as matches. More than
                // one adds a failure, which is raised at the next checkpoint: in the item loop if
                // there are item lines, otherwise in the knock-off loop.
                var checkMatchList = docKnockOffDetail.Where(d => d.ItemCurrencyAppliedAmount > 0).ToList();
                if (checkMatchList.Count > 1)
                {
                    v_Validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain
                            .BuildPropertyName("MatchDocumentNo");
                        var errorMsg = "E-Invoice Credit Note document only allowed 1 matching document";
                        var error = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "RecordNotExists");
                        context.AddFailure(error);

                    });
                }

                #region Perform Matching Info In Header
                // Header match info is read from the first item line as sent, before the item loop
                // replaces null match fields. The original validation UUID is looked up by that
                // line's match type and document number.
                docHeaderRow.EInvoiceMatchType = docDetail[0].MatchType;
                docHeaderRow.EInvoiceMatchDocumentNo = docDetail[0].MatchDocumentNo;
                docHeaderRow.EInvoiceMatchReferenceNumber = docDetail[0].MatchDocumentNo;
                docHeaderRow.EInvoiceValidationUUID_Original = oEInvoice.GetEInvoiceValidationUUID_ByDocumentNumber(docDetail[0].MatchType, docDetail[0].MatchDocumentNo);
                #endregion
            }
            #endregion

            #region Detail Transaction - For Each - Start

            // For each item line: normalize the match fields, check the stock and the matching,
            // pass a checkpoint, then build the row. A line is added to docItemRow only after its
            // checkpoint passes.
            foreach (var detRow in docDetail)
            {
                // Null match fields become N or empty strings so the checks and copies below can
                // compare them as strings. A MatchIsActive sent as an empty string stays empty.
                if (detRow.MatchIsActive == null) { detRow.MatchIsActive = "N"; }
                if (detRow.MatchType == null) { detRow.MatchType = ""; }
                if (detRow.MatchDocumentNo == null) { detRow.MatchDocumentNo = ""; }

                #region Valid AcStockID/AcStockUOMID
                // When the checkpoint passes, this list always has an element at index 0. For a
                // line with both stock and UOM empty it is a placeholder; otherwise it is the
                // looked-up row. If the lookup finds nothing, the added failure throws at the
                // checkpoint before index 0 is read.
                var docDetailStock_details = new List<Acvw_AcStockCompany>();
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany d = new Acvw_AcStockCompany();
                    docDetailStock_details.Add(d);
                }
                else
                {
                    #region Valid AcStockID/AcStockUOMID
                    IDbDataParameter p_vStock_Key = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                    IDbDataParameter p_vStock_KeyUom = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);
                    // The stock must exist for the company with that exact stock and UOM pair. The
                    // company parameter object is the same one used for the company settings
                    // query.
                    docDetailStock_details = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { p_compyKey, p_vStock_Key, p_vStock_KeyUom });
                    #endregion

                    if (docDetailStock_details.Count == 0)
                    {
                        v_Validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var errorMsg = String.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            var error = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "RecordNotExists");
                            context.AddFailure(error);

                        });
                    }
                }
                #endregion

                #region Valid Matching Info
                // Match checks run only when MatchIsActive is not empty. A value other than Y or N
                // fails, N skips the lookup, and Y asks the procedure for the source line's
                // remaining quantity.
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    if (detRow.MatchIsActive != "Y" && detRow.MatchIsActive != "N")
                    {
                        v_Validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain
                                .BuildPropertyName("MatchIsActive");
                            var errorMsg = String.Format("MatchIsActive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            var error = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "Invalid_YN");
                            context.AddFailure(error);

                        });
                    }
                    else if (detRow.MatchIsActive == "Y")
                    {
                        // The properties of the anonymous object fill the @MatchType,
                        // @MatchDocumentNo and @MatchItemNo parameters.
                        var docStockMatchInfo = Db.SqlList<DocumentStockMatchInfo>("EXEC dbo.pfGetDocumentStockMatchInfo @MatchType, @MatchDocumentNo, @MatchItemNo"
                            , new
                            {
                                detRow.MatchType,
                                detRow.MatchDocumentNo,
                                detRow.MatchItemNo,
                            });

                        if (docStockMatchInfo.Count > 0)
                        {
                            // A line may not take more than the remaining quantity. A balance of
                            // 5.0000 with a quantity of 8.0000 fails, while a quantity of 5.0000
                            // passes. Only the first returned row is compared.
                            if (docStockMatchInfo[0].ItemBalanceQuantity < detRow.ItemQuantity)
                            {
                                v_Validator.RuleFor(r => r).Custom((r, context) =>
                                {
                                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("QuantityOvermatched");
                                    var errorMsg = String.Format("Quantity overmatched. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}; Quantity Available for Matching: {3:n4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, docStockMatchInfo[0].ItemBalanceQuantity);
                                    var error = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "QuantityOvermatched");
                                    context.AddFailure(error);

                                });
                            }
                        }
                        else
                        {
                            // When the procedure returns no row, the referenced document line is
                            // reported as not existing.
                            v_Validator.RuleFor(r => r).Custom((r, context) =>
                            {
                                var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("MatchInfoNotFound");
                                var errorMsg = String.Format("Match document not exists. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}. Match Document Type: {3}; Match Document Number {4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, detRow.MatchType, detRow.MatchDocumentNo);
                                var error = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "RecordNotExists");
                                context.AddFailure(error);

                            });
                        }
                    }
                }
                #endregion

                // Checkpoint for each item line. It also throws for the single-match rule above if
                // that rule was added.
                validationResult = v_Validator.Validate(request.SupplierCreditNote);
                if (!validationResult.IsValid)
                    throw validationResult.ToException();

                var itemRow = new SelreVik.ServiceModel.Types.SupplierCreditNote.AcSupCreditNoteD();
                // Each item line gets a new GUID key. ItemNo is kept and also used as the display
                // sequence.
                itemRow.AcSupCreditNoteDID = System.Guid.NewGuid().ToString();
                itemRow.AcSupCreditNoteMID = docHeader.AcSupCreditNoteMID;
                itemRow.ItemNo = detRow.ItemNo;
                itemRow.ItemDisplaySeq = (decimal)detRow.ItemNo;

                itemRow.AcCompanyID = dbcompanyCode;
                itemRow.AcStockID = detRow.AcStockID;
                itemRow.AcStockUOMID = detRow.AcStockUOMID;
                itemRow.ItemUnitPrice = detRow.ItemUnitPrice;
                itemRow.ItemQuantity = detRow.ItemQuantity;
                itemRow.ItemGrossTotal = detRow.ItemGrossTotal;
                itemRow.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                itemRow.ItemDiscountAmount = detRow.ItemDiscountAmount;
                itemRow.ItemTotalPrice = detRow.ItemTotalPrice;
                // Local line amounts take the local amounts sent, the same values the header sums;
                // the line rate is stored as 1.
                itemRow.ItemCurrencyRate = Decimal.One;
                itemRow.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                itemRow.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                itemRow.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                itemRow.ItemRemark1 = detRow.ItemRemark1;
                itemRow.ItemRemark2 = "";
                // Placeholder match values; the normalized request values replace them further
                // down.
                itemRow.MatchIsActive = "N";
                itemRow.MatchType = "";
                itemRow.MatchDocumentNo = "";
                itemRow.MatchItemNo = 0;

                itemRow.CreateBy = createEditby;
                itemRow.CreateDate = System.DateTime.Now;
                itemRow.EditBy = createEditby;
                itemRow.EditDate = System.DateTime.Now;
                itemRow.Stamp = 0;
                itemRow.AcTaxID = "";
                // GST FIELDS
                itemRow.ItemIsGSTInclusive = "Y";
                itemRow.ItemIsCapitalGoods = "N";

                // With a GST percent of 0, each with-GST and without-GST unit price, gross total,
                // discount and total price equals the line value sent, in both currencies.
                itemRow.ItemGSTPercent = 0;

                itemRow.ItemUnitPriceInput = detRow.ItemUnitPrice;
                itemRow.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                itemRow.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                itemRow.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                itemRow.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                itemRow.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                itemRow.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                itemRow.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                itemRow.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;

                itemRow.ItemGSTAmount = 0;
                itemRow.ItemLocalGSTAmount = 0;
                itemRow.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotal;
                itemRow.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotal;
                itemRow.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmount;
                itemRow.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmount;
                itemRow.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPrice;
                itemRow.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPrice;
                // GST FIELDS

                itemRow.AcLocationID = docHeader.AcLocationID;

                #region Update StockInfo

                // The item account is the stock's sales return account when it has one. A
                // stockless line's placeholder row, or a stock without that account, falls back to
                // the company's sales return account.
                if (!string.IsNullOrEmpty(docDetailStock_details[0].AccountNoSalesReturn))
                {
                    itemRow.AccountNoItem = docDetailStock_details[0].AccountNoSalesReturn;
                }
                else
                {
                    itemRow.AccountNoItem = compInfo[0].AccountNoSalesReturn;
                }

                // The GST account, department and job come from the company settings for every
                // line.
                itemRow.AccountNoGST = compInfo[0].AccountNoGSTOutputControl;
                itemRow.AcAccountDepartmentID = compInfo[0].AcAccountDepartmentID;
                itemRow.AcAccountJobID = compInfo[0].AcAccountJobID;
                itemRow.AcTariffID = "";
                // The barcode comes from the stock row. For a stockless line it is whatever the
                // placeholder row holds.
                itemRow.StockBarcode = docDetailStock_details[0].StockBarcode;
                itemRow.ItemRemark3 = "";
                #endregion

                #region Update Matching Field
                // The stored match fields repeat the earlier normalization: null or empty values
                // become N or empty strings, and MatchItemNo is copied as sent.
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    itemRow.MatchIsActive = detRow.MatchIsActive;
                }
                else
                {
                    itemRow.MatchIsActive = "N";
                }

                if (!string.IsNullOrEmpty(detRow.MatchType))
                {
                    itemRow.MatchType = detRow.MatchType;
                }
                else
                {
                    itemRow.MatchType = "";
                }

                if (!string.IsNullOrEmpty(detRow.MatchDocumentNo))
                {
                    itemRow.MatchDocumentNo = detRow.MatchDocumentNo;
                }
                else
                {
                    itemRow.MatchDocumentNo = "";
                }

                itemRow.MatchItemNo = detRow.MatchItemNo;
                #endregion

                #region Update EInvoice Field
                // The e-invoice description is ItemRemark1 cut to 300 characters, so a
                // 350-character remark keeps only its first 300.
                itemRow.EInvoiceItemDescription = (detRow.ItemRemark1.Length <= 300) ? detRow.ItemRemark1 : detRow.ItemRemark1.Substring(0, 300);
                itemRow.EInvoiceItemUnitPrice = itemRow.ItemUnitPriceWithoutGST;
                itemRow.EInvoiceItemTaxRate = 0;
                itemRow.EInvoiceItemTaxAmount = 0;
                itemRow.EInvoiceItemSubTotal = itemRow.ItemGrossTotalWithoutGST;
                itemRow.EInvoiceItemTotalExcludingTax = itemRow.ItemTotalPriceWithoutGST;
                itemRow.EInvoiceItemQuantity = detRow.ItemQuantity;
                // The measurement is the UOM ID cut to 5 characters, so CARTON becomes CARTO.
                itemRow.EInvoiceItemMeasurement = (detRow.AcStockUOMID.Length <= 5) ? detRow.AcStockUOMID : detRow.AcStockUOMID.Substring(0, 5);
                itemRow.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;
                // Tax type and classification prefer the stock row's values, then the line's
                // values, then the fixed codes 06 and 022. Each step is taken only when the value
                // before it is null.
                itemRow.AcEInvoiceItemTaxTypeID = docDetailStock_details?.FirstOrDefault()?.AcEInvoiceItemTaxTypeID ?? detRow?.AcEInvoiceItemTaxTypeID ?? "06";
                itemRow.AcEInvoiceItemClassificationID = docDetailStock_details?.FirstOrDefault()?.AcEInvoiceItemClassificationID ?? detRow?.AcEInvoiceItemClassificationID ?? "022";
                #endregion

                docItemRow.Add(itemRow);
            }

            #endregion - Detail Transaction - For Each - End

            #region Knock Off Details

            #region Get Supplier Transaction Info
            // Reads the supplier's outstanding documents in the header currency and company once,
            // then searches them in memory for each knock-off line.
            var compiled = Db.SqlList<pfapi70110GetSupplierOutstandingDocumentListing>("EXEC dbo.pfapi70110GetSupplierOutstandingDocumentListing @AcSupplierID, @AcCurrencyID, @strAcCompanyID"
                        , new
                        {
                            AcSupplierID = docHeaderRow.AcSupplierID,
                            AcCurrencyID = docHeaderRow.AcCurrencyID,
                            strAcCompanyID = dbcompanyCode,
                        });
            #endregion

            #region Process Lines
            int lineCount = 0;

            foreach (var detRow in docKnockOffDetail)
            {
                #region Validation
                // A knock-off line must name an outstanding document by both number and type. When
                // several rows match, the first one is used.
                var matchDoc = compiled.Where(x => x.MatchDocumentNo == detRow.MatchDocumentNo && x.MatchType == detRow.MatchType).FirstOrDefault();

                if (matchDoc == null)
                {
                    v_Validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain
                            .BuildPropertyName("MatchDocumentNo");
                        var errorMsg = string.Format("Outstanding document number not exists. Match Type: {0}; Match Doucment Number: {1}", detRow.MatchType, detRow.MatchDocumentNo);
                        var error = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "MatchDocumentNotExists");
                        context.AddFailure(error);

                    });
                }
                else
                {
                    // The applied amount is capped by the matched document's currency balance.
                    if (detRow.ItemCurrencyAppliedAmount > matchDoc.ItemCurrencyBalanceAmount)
                    {
                        v_Validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain
                                .BuildPropertyName("ItemCurrencyAppliedAmount");
                            var errorMsg = string.Format("Applied amount shouldn't greater than outstanding amount. Match Type: {0}; Match Doucment Number: {1}; Balance Amount: {2:n2}", detRow.MatchType, detRow.MatchDocumentNo, matchDoc.ItemCurrencyBalanceAmount);
                            var error = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "AppliedAmountViolation");
                            context.AddFailure(error);

                        });
                    }

                    // The line's full amount must equal the amount in the current listing. A
                    // difference is reported as outdated data, and the message asks the caller to
                    // refresh.
                    if (detRow.ItemCurrencyAmount != matchDoc.ItemCurrencyAmount)
                    {
                        v_Validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain
                                .BuildPropertyName("ItemCurrencyAmount");
                            var errorMsg = string.Format("Outdated data for ItemCurrencyAmount. Please refresh and submit again. Match Type: {0}; Match Doucment Number: {1}; Item Amount: {2:n2}; Updated Item Amount: {3:n2}", detRow.MatchType, detRow.MatchDocumentNo, detRow.ItemCurrencyAmount, matchDoc.ItemCurrencyAmount);
                            var error = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "OutdatedData");
                            context.AddFailure(error);

                        });
                    }
                }


                // Checkpoint for each knock-off line. Past it, matchDoc is never null, because a
                // missing match always adds a failure.
                validationResult = v_Validator.Validate(request.SupplierCreditNote);
                if (!validationResult.IsValid)
                    throw validationResult.ToException();
                #endregion

                var itemRow = new AcSupCreditNoteAs();
                // Each knock-off line gets a new GUID key. Its accounts are the company's sales
                // return and GST output accounts.
                itemRow.AcSupCreditNoteAsID = Guid.NewGuid().ToString();
                itemRow.AcSupCreditNoteMID = docHeader.AcSupCreditNoteMID;
                itemRow.ItemNo = detRow.ItemNo;

                itemRow.AccountNoItem = compInfo[0].AccountNoSalesReturn;
                itemRow.AccountNoGST = compInfo[0].AccountNoGSTOutputControl;

                itemRow.ItemDisplaySeq = (decimal)detRow.ItemNo;
                itemRow.MatchType = detRow.MatchType;
                itemRow.MatchDocumentNo = detRow.MatchDocumentNo;

                // Document date, reference number and term come from the outstanding listing, not
                // from the request.
                itemRow.MatchDocumentDate = matchDoc.MatchDocumentDate;
                itemRow.MatchReferenceNumber = matchDoc.MatchReferenceNumber;
                itemRow.AcTermID = matchDoc.AcTermID;
                itemRow.ItemRemark1 = detRow.ItemRemark1;
                itemRow.ItemRemark2 = "";

                itemRow.CreateBy = createEditby;
                itemRow.CreateDate = System.DateTime.Now;
                itemRow.EditBy = createEditby;
                itemRow.EditDate = System.DateTime.Now;
                itemRow.Stamp = 0;

                itemRow.ItemCurrencyRate = Decimal.One;
                itemRow.ItemCurrencyAmount = matchDoc.ItemCurrencyAmount;
                itemRow.ItemCurrencyAppliedAmount = detRow.ItemCurrencyAppliedAmount;
                // The balance after this credit note is the listing's amount minus the applied
                // amount, so 500.00 outstanding with 200.00 applied stores 300.00. The rate is 1
                // and no exchange gain or loss is recorded.
                itemRow.ItemCurrencyBalanceAmount = matchDoc.ItemCurrencyAmount - detRow.ItemCurrencyAppliedAmount;
                itemRow.ItemExchangeGainAmount = 0;
                itemRow.ItemExchangeLossAmount = 0;
                itemRow.ItemExchangeGainLossAmount = 0;
                itemRow.AcTaxIDRealizedGainLoss = "";
                itemRow.MatchDocumentCurrencyRate = matchDoc.MatchDocumentCurrencyRate;
                itemRow.MatchDocumentAcLocationID = matchDoc.MatchDocumentAcLocationID;

                // The non-currency amount columns copy the request's currency amount, applied
                // amount and balance amount as sent.
                itemRow.ItemAmount = detRow.ItemCurrencyAmount;
                itemRow.ItemAppliedAmount = detRow.ItemCurrencyAppliedAmount;
                itemRow.ItemBalanceAmount = detRow.ItemCurrencyBalanceAmount;

                docKnockOffItemRow.Add(itemRow);

                lineCount++;
            }

            #endregion

            #region Compute Knock Off value
            // The header applied total sums the knock-off lines, and the unapplied remainder is
            // the final amount minus that sum: a final amount of 1000.02 with 600.00 applied
            // leaves 400.02. The fields without Currency in their names take the same values.
            docHeaderRow.DocumentItemCurrencyAppliedAmount = 0;
            if (docKnockOffItemRow.Count > 0)
            {
                docHeaderRow.DocumentItemCurrencyAppliedAmount = docKnockOffItemRow.Sum(item => item.ItemCurrencyAppliedAmount);
            }

            docHeaderRow.DocumentUnappliedCurrencyAmount = docHeaderRow.DocumentFinalAmount - docHeaderRow.DocumentItemCurrencyAppliedAmount;

            docHeaderRow.DocumentItemAppliedAmount = docHeaderRow.DocumentItemCurrencyAppliedAmount;
            docHeaderRow.DocumentUnappliedAmount = docHeaderRow.DocumentUnappliedCurrencyAmount;
            #endregion

            #endregion

            #region Save
            // The header, item lines and knock-off lines are saved in one transaction, so either
            // every row commits or a failure rolls all of them back.
            using (IDbTransaction dbTrans = Db.OpenTransaction())
            {
                try
                {
                    Db.Save(docHeaderRow);
                    foreach (var docItem in docItemRow)
                    {
                        Db.Save(docItem);
                    }

                    foreach (var knockOffItem in docKnockOffItemRow)
                    {
                        Db.Save(knockOffItem);
                    }


                    dbTrans.Commit();
                }
                catch (Exception ex)
                {
                    // After the rollback, the exception becomes a DocumentSaving failure that
                    // carries the database message. Because that rule always fails, the Validate
                    // call below throws and the handler stops before posting.
                    dbTrans.Rollback();

                    #region Validation
                    v_Validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain
                            .BuildPropertyName("DocumentSaving");
                        var errorMsg = String.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupCreditNoteMID, Environment.NewLine, ex.Message);
                        var error = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "DocumentSaving");
                        context.AddFailure(error);

                    });

                    validationResult = v_Validator.Validate(request.SupplierCreditNote);
                    if (!validationResult.IsValid)
                        throw validationResult.ToException();
                    #endregion
                }
            }
            #endregion

            #region Posting
            // Holds the name of the step in progress so a failure message can name it.
            string strPostingSteps = "";
            try
            {

                #region Posting State
                // Posting runs after the save has committed, as a fixed sequence of stored
                // procedures that each receive the credit note key. The first call passes RESET to
                // the posting state procedure, and the rest follow in the order written. An
                // exception in any step skips the steps after it.
                strPostingSteps = "Posting State";
                var p_Posting_State = Db.CreateCommand();
                p_Posting_State.CommandText = "EXEC dbo.pfPostCusCreditNotePostingState @DocumentNumber, 'RESET'";
                p_Posting_State.CommandType = System.Data.CommandType.Text;
                p_Posting_State.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                p_Posting_State.ExecNonQuery();
                #endregion

                #region Posting Matching
                strPostingSteps = "Posting Matching";
                var p_Posting_Match = Db.CreateCommand();
                p_Posting_Match.CommandText = "EXEC dbo.pfPostCusCreditNoteMatching @DocumentNumber";
                p_Posting_Match.CommandType = System.Data.CommandType.Text;
                p_Posting_Match.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                p_Posting_Match.ExecNonQuery();
                #endregion

                #region Posting EInvoice
                strPostingSteps = "Posting EInvoice";
                var p_Posting_EInvoice = Db.CreateCommand();
                p_Posting_EInvoice.CommandText = "EXEC dbo.pfPostSupCreditNoteEInvoice @DocumentNumber";
                p_Posting_EInvoice.CommandType = System.Data.CommandType.Text;
                p_Posting_EInvoice.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                p_Posting_EInvoice.ExecuteNonQuery();
                #endregion

                #region Posting Statement
                strPostingSteps = "Posting Statement";
                var p_Posting_CreditDebtStat = Db.CreateCommand();
                p_Posting_CreditDebtStat.CommandText = "EXEC dbo.pfPostCusCreditNoteToStatement @DocumentNumber";
                p_Posting_CreditDebtStat.CommandType = System.Data.CommandType.Text;
                p_Posting_CreditDebtStat.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                p_Posting_CreditDebtStat.ExecNonQuery();
                #endregion

                #region Posting GST
                strPostingSteps = "Posting GST";
                var p_Posting_GST = Db.CreateCommand();
                p_Posting_GST.CommandText = "EXEC dbo.pfPostCusCreditNoteGST @DocumentNumber";
                p_Posting_GST.CommandType = System.Data.CommandType.Text;
                p_Posting_GST.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                p_Posting_GST.ExecNonQuery();
                #endregion

                #region Posting Account
                strPostingSteps = "Posting Account";
                var p_Posting_Account = Db.CreateCommand();
                p_Posting_Account.CommandText = "EXEC dbo.pfPostCusCreditNoteAccount @DocumentNumber";
                p_Posting_Account.CommandType = System.Data.CommandType.Text;
                p_Posting_Account.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                p_Posting_Account.ExecNonQuery();
                #endregion

                #region Posting Member Point
                strPostingSteps = "Posting Member Point";
                var p_Posting_MemberPoint = Db.CreateCommand();
                p_Posting_MemberPoint.CommandText = "EXEC dbo.pfPostCusCreditNoteMemberPoint @DocumentNumber";
                p_Posting_MemberPoint.CommandType = System.Data.CommandType.Text;
                p_Posting_MemberPoint.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                p_Posting_MemberPoint.ExecNonQuery();
                #endregion

                #region Posting Stock
                strPostingSteps = "Posting Stock";
                var p_Posting_Stock = Db.CreateCommand();
                p_Posting_Stock.CommandText = "EXEC dbo.pfPostCusCreditNoteStock @DocumentNumber";
                p_Posting_Stock.CommandType = System.Data.CommandType.Text;
                p_Posting_Stock.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                p_Posting_Stock.ExecNonQuery();
                #endregion

                #region Posting Stock AutoBOM
                strPostingSteps = "Posting Stock AUTO BOM";
                var p_Posting_StockAutoBOM = Db.CreateCommand();
                p_Posting_StockAutoBOM.CommandText = "EXEC dbo.pfPostCusCreditNoteStockAutoBOM @DocumentNumber";
                p_Posting_StockAutoBOM.CommandType = System.Data.CommandType.Text;
                p_Posting_StockAutoBOM.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                p_Posting_StockAutoBOM.ExecNonQuery();
                #endregion
            }
            catch (Exception ex)
            {
                #region Validation
                // A posting failure is reported with the step name and the database message. The
                // saved rows were already committed before posting began.
                v_Validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain
                        .BuildPropertyName("DocumentPosting");
                    var errorMsg = String.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupCreditNoteMID, Environment.NewLine, ex.Message);
                    var error = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "DocumentPosting");
                    context.AddFailure(error);

                });

                validationResult = v_Validator.Validate(request.SupplierCreditNote);
                if (!validationResult.IsValid)
                    throw validationResult.ToException();
                #endregion
            }
            #endregion

            #region Get Document Data
            var docCreatedInfo = new SelreVik.ServiceModel.Types.SupplierCreditNoteSimple_Currency();
            #region Get Header

            // The header and item lines are read back from the database, with items ordered by
            // ItemNo, so the response reflects what was stored and posted. Knock-off lines are not
            // part of the returned document.
            docCreatedInfo.DocumentHeader = Db.Single<SelreVik.ServiceModel.Types.SupplierCreditNote.AcSupCreditNoteMSimple_Currency>(x => x.AcSupCreditNoteMID == docHeader.AcSupCreditNoteMID);
            #endregion Get Header

            #region Get Detail
            docCreatedInfo.DocumentDetails = Db.Select<SelreVik.ServiceModel.Types.SupplierCreditNote.AcSupCreditNoteDSimple_Currency>(o => o.AcSupCreditNoteMID == docHeader.AcSupCreditNoteMID)
                .OrderBy(p => p.ItemNo).ToList();
            #endregion Get Detail
            #endregion Get Document Data

            // The response wraps the document that was read back.
            var response = new SelreVik.ServiceModel.CreateSupplierCreditNotesSimple_Currency_Response();
            response.SupplierCreditNote = docCreatedInfo;

            return response;
        }
    }
}
