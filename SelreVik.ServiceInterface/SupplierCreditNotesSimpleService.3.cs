/*
 * Creates a supplier credit note from one request in a single Post handler. The request is mapped
 * to header, detail and settlement rows and checked against the database. The stored header is
 * filled from company settings, the supplier master and the company's e-invoice data. Every row is
 * then saved in one transaction, and a chain of posting procedures runs after that. One validator
 * object, additionalValidator, collects a rule for each problem found, and Validate runs at fixed
 * checkpoints, so the first checkpoint with a failure throws and ends the request. The response is
 * read back from the database after posting.
 */
using SelreVik.ServiceModel;
using System;
using System.Collections.Generic;
using System.Data;
using ServiceStack;
using ServiceStack.OrmLite;
using System.Linq;
using SelreVik.ServiceModel.Types;
using ServiceStack.FluentValidation.Results;
using SelreVik.ServiceInterface.lib;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;
using SelreVik.ServiceModel.Types.SupplierCreditNote;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every call to this service needs an authenticated session. The permission attribute on Post
    /// adds a per-operation check on top of that.
    /// </summary>
    [Authenticate]
    public class SupplierCreditNotesSimpleService : Service
    {
        const int PageCount = 20;

        // CREATE
        [RequiredPermission("SupplierCreditNote-Transaction.ADD")]
        public object Post(CreateSupplierCreditNoteSimple request)
        {
            // Allows up to 600 seconds per command, because the posting procedures below run on
            // the same connection and can be slow.
            Db.SetCommandTimeout(600);

            // Keypoint: http://docs.servicestack.net/automap
            var docHeader = request.SupplierCreditNote.DocumentHeader.ConvertTo<AcSupCreditNoteMSimple>();

            // Detail lines become the rows that the first loop below checks and copies one by one
            // into detailList_Save.
            var detailList = request.SupplierCreditNote.DocumentDetails.ConvertTo<List<AcSupCreditNoteDSimple>>();

            // Settlement lines each name an outstanding document and an applied amount. The second
            // loop checks them against the outstanding listing, and for document type "12" they
            // also feed the single-match check.
            var knockOffDetailList = request.SupplierCreditNote.DocumentKnockOffDetails.ConvertTo<List<AcSupCreditNoteAsSimple>>();

            // Create new object
            AcSupCreditNoteM docHeader_Save = new AcSupCreditNoteM();
            // A row is added here only after its line passes validation. The list is written to
            // the database only inside the transaction near the end.
            List<AcSupCreditNoteD> detailList_Save = new List<AcSupCreditNoteD>();
            // Settlement rows are collected the same way. The header's applied total is later
            // summed from this list, not from the request.
            List<AcSupCreditNoteAs> knockOffDetailList_Save = new List<AcSupCreditNoteAs>();


            // Validation check start
            var headerValidator = new SupplierCreditNoteSimple_Add_Validator();

            // This first validator checks the request shape before any database lookup is made.
            var resultHeader = headerValidator.Validate(request.SupplierCreditNote);

            // A failure here ends the request before any query runs. ToException wraps the result
            // in a validation exception, which ServiceStack reports to the caller as an error
            // response.
            if (!resultHeader.IsValid)
            {
                throw resultHeader.ToException();
            }

            // Additional validation
            var additionalValidator = new SupplierCreditNoteSimpleValidator();

            // Check whether record with same credit note number exists
            var headerAcSupCreditNoteMIDCountIDbCommand = Db.CreateCommand();
            // ExecuteScalar returns null when no row matches, so a non-null result means the
            // credit note number is already taken.
            headerAcSupCreditNoteMIDCountIDbCommand.CommandText = "SELECT 1 As Record FROM AcSupCreditNoteM WHERE AcSupCreditNoteMID = @AcSupCreditNoteMID";
            // Each check below builds its own text command with named parameters, so parameter
            // names can repeat across checks without clashing.
            headerAcSupCreditNoteMIDCountIDbCommand.CommandType = CommandType.Text;
            // The value is read from the mapped header, not from the raw request object.
            var headerParamAcSupCreditNoteMID = Db.CreateParam("AcSupCreditNoteMID", docHeader.AcSupCreditNoteMID);
            headerAcSupCreditNoteMIDCountIDbCommand.Parameters.Add(headerParamAcSupCreditNoteMID);

            // No check throws on its own. If the number is taken, SELECT 1 returns 1 and a
            // RecordExists rule is queued, but the method still goes on to the remaining lookups.
            // All header problems found by these four checks are then reported together by one
            // Validate call.
            if (headerAcSupCreditNoteMIDCountIDbCommand.ExecuteScalar() != null)
            {
                // Rules are only added to additionalValidator at this point. No failure is raised
                // until Validate runs further down. The lambda reads docHeader when it runs, not
                // when it is added.
                additionalValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    // The failure is reported under a property named IsExists, built on the parent
                    // property chain. Several different checks share this name and are told apart
                    // by their message and error code.
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errorMsg = string.Format("Record already exists. Credit Note Number: {0}", docHeader.AcSupCreditNoteMID);
                    // The third argument is the attempted value. Every failure this method raises
                    // passes the credit note number there, so the caller can tie each error to the
                    // document whichever check raised it.
                    var validationFailure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "RecordExists"); // Last ErrorCode for view_model
                    context.AddFailure(validationFailure);
                });
            }

            // Check whether record with same supplier credit number exists
            var headerSupplierCreditNoteNumberIDbCommand = Db.CreateCommand();
            // A supplier's credit note number must be unique for that supplier, on top of the
            // document number itself.
            headerSupplierCreditNoteNumberIDbCommand.CommandText = "SELECT 1 As Record FROM AcSupCreditNoteM WHERE AcSupplierID = @AcSupplierID AND SupplierCreditNoteNumber = @SupplierCreditNoteNumber";
            headerSupplierCreditNoteNumberIDbCommand.CommandType = CommandType.Text;
            // Both parameters are needed because uniqueness covers the pair of supplier and
            // supplier number. The same supplier credit note number under a different supplier is
            // accepted.
            var headerParamAcSupplerID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID);
            var headerParamSupplierCreditNoteNumber = Db.CreateParam("SupplierCreditNoteNumber", docHeader.SupplierCreditNoteNumber);
            headerSupplierCreditNoteNumberIDbCommand.Parameters.Add(headerParamAcSupplerID);
            headerSupplierCreditNoteNumberIDbCommand.Parameters.Add(headerParamSupplierCreditNoteNumber);

            // For example, supplier S1 already holding supplier number CN-5 makes a second CN-5
            // for S1 fail here, while CN-5 for supplier S2 passes.
            if (headerSupplierCreditNoteNumberIDbCommand.ExecuteScalar() != null)
            {
                additionalValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    // The message names both parts of the pair, while the attempted value stays
                    // the document number, as in the other failures.
                    var errorMsg = string.Format("Record already exists. Supplier ID: {0}; Supplier Credit Note Number: {1}", docHeader.AcSupplierID, docHeader.SupplierCreditNoteNumber);
                    var validationFailure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "RecordExists"); // Last ErrorCode for view_model
                    context.AddFailure(validationFailure);
                });
            }

            // Check whether Location exists
            var headerAcLocationIDCountIDbCommand = Db.CreateCommand();
            // Location and supplier existence use the same SELECT 1 pattern as the duplicate
            // checks, but queue a rule when nothing comes back.
            headerAcLocationIDCountIDbCommand.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            headerAcLocationIDCountIDbCommand.CommandType = CommandType.Text;
            var headerParamAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            headerAcLocationIDCountIDbCommand.Parameters.Add(headerParamAcLocationID);

            // Here a null result means the location is missing, the opposite of the duplicate
            // checks above.
            if (headerAcLocationIDCountIDbCommand.ExecuteScalar() == null)
            {
                additionalValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errorMsg = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    // The RecordNotExists code is shared by missing location and supplier and,
                    // further down, by missing stock, a missing match document and the
                    // single-match rule, so the message is what tells them apart.
                    var validationFailure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "RecordNotExists"); // Last ErrorCode for view_model
                    context.AddFailure(validationFailure);
                });
            }

            // Check whether Supplier exists
            var acSupplierIDCountIDbCommand = Db.CreateCommand();
            acSupplierIDCountIDbCommand.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            acSupplierIDCountIDbCommand.CommandType = CommandType.Text;
            // The supplier ID is bound again in a new command. The earlier pair check cannot prove
            // the supplier row exists; only this lookup on AcSupplier does.
            var acSupplierIDParamID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID);
            acSupplierIDCountIDbCommand.Parameters.Add(acSupplierIDParamID);

            if (acSupplierIDCountIDbCommand.ExecuteScalar() == null)
            {
                additionalValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errorMsg = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                    var validationFailure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "RecordNotExists"); // Last ErrorCode for view_model
                    context.AddFailure(validationFailure);
                });
            }
     
            // Runs every rule added so far. Rules are never removed from additionalValidator, so
            // each later Validate call re-runs all of them. Any rule that failed would already
            // have thrown, so only the newly added ones can fail.
            resultHeader = additionalValidator.Validate(request.SupplierCreditNote);

            // Getting past this point means the document number is free, the supplier-number pair
            // is free, and both the location and supplier rows exist. The queries below rely on
            // all four.
            if (!resultHeader.IsValid)
            {
                throw resultHeader.ToException();
            }


            // Check Company ID
            IDbDataParameter AcLocationIDParam = Db.CreateParam("AcLocationID", docHeader.AcLocationID, type: null, dbType: DbType.String, size: null, scale: null, parameterSize: null);
            // Takes the company from the location. The location's existence was checked above, so
            // a row is expected here.
            String acCompanyID = Db.Scalar<String>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", AcLocationIDParam);

            // Added by User
            String user = "WEB API";

            // Get Account Default setting
            List<AcCompanySystemSetting> acCompanySystemSettingResult = null;
            // This parameter object is kept. The stock lookup in the detail loop passes it again
            // to supply @AcCompanyID.
            IDbDataParameter acCompanySystemSetting_AcCompanyIDParam = Db.CreateParam("AcCompanyID", acCompanyID, type: null, dbType: DbType.String, size: null, scale: null, parameterSize: null);
            // Only the first returned row is read below. If the company has no settings row, each
            // [0] index throws ArgumentOutOfRangeException. EInvoiceMYSConsolidateByDaysAfterMonth
            // from this row also drives the scheduled consolidated submit date.
            acCompanySystemSettingResult = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoTradeCreditorBadDebtControl, AccountNoGSTInputControl, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, EInvoiceMYSConsolidateByDaysAfterMonth FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", acCompanySystemSetting_AcCompanyIDParam);

            // Get Supplier default setting
            List<AcSupplier> acSupplierResult = null;
            // Term and currency are the only supplier columns read here. Both go to the header in
            // place of any request value.
            IDbDataParameter acSupplier_AcSupplierIDParam = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, type: null, dbType: DbType.String, size: null, scale: null, parameterSize: null);
            // The supplier's existence was checked above, so one row is expected at [0] when term
            // and currency are read.
            acSupplierResult = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", acSupplier_AcSupplierIDParam);

            // Populate required fields
            docHeader_Save.AcAccountDepartmentID = acCompanySystemSettingResult[0].AcAccountDepartmentID;
            // The department and job defaults set on the header are copied again to every detail
            // row in the loop below.
            docHeader_Save.AcAccountJobID = acCompanySystemSettingResult[0].AcAccountJobID;
            // The company is derived from the location. The location therefore decides which
            // settings, which stock view rows and which outstanding documents apply to the whole
            // document.
            docHeader_Save.AcCompanyID = acCompanyID;
            // The discount, tax and trade account numbers come from the settings columns selected
            // above. The request carries no account numbers for the header.
            docHeader_Save.AccountNoDiscount = acCompanySystemSettingResult[0].AccountNoSalesDiscount;
            docHeader_Save.AccountNoTax = acCompanySystemSettingResult[0].AccountNoSalesTax;
            docHeader_Save.AccountNoTrade = acCompanySystemSettingResult[0].AccountNoTradeDebtorControl;
            // The supplier was confirmed to exist above. Currency and term come from the supplier
            // master, not from the request.
            docHeader_Save.AcCurrencyID = acSupplierResult[0].AcCurrencyID;
            // Identity fields come from the mapped request. The number stored here is the one the
            // duplicate check found unused.
            docHeader_Save.AcSupCreditNoteMID = docHeader.AcSupCreditNoteMID;
            docHeader_Save.AcSupplierID = docHeader.AcSupplierID;
            docHeader_Save.AcLocationID = docHeader.AcLocationID;
            docHeader_Save.AccountNoGSTForDiscount = acCompanySystemSettingResult[0].AccountNoGSTInputControl;
            docHeader_Save.AccountNoTradeBadDebt = acCompanySystemSettingResult[0].AccountNoTradeCreditorBadDebtControl;
            docHeader_Save.SupplierCreditNoteNumber = docHeader.SupplierCreditNoteNumber;
            docHeader_Save.AcTermID = acSupplierResult[0].AcTermID;
            // The fixed user name is written to CreateBy and EditBy on the header and on every
            // detail and settlement row.
            docHeader_Save.CreateBy = user;
            // Timestamps use the server's local clock.
            docHeader_Save.CreateDate = DateTime.Now;
            // The rate is fixed at 1, so every "Local" amount below equals its document-currency
            // amount.
            docHeader_Save.CurrencyRate = 1;
            // Sum over an empty detail list gives 0, so a document with no lines still gets zero
            // totals here.
            docHeader_Save.DocumentItemGrossTotal = detailList.Sum(item => item.ItemGrossTotal);
            // For example, two lines with gross 60 and 50, discounts 5 and 5, and total prices 55
            // and 45 give gross total 110, discount total 10 and item total 100. These totals are
            // summed from the request lines as sent, not recomputed.
            docHeader_Save.DocumentItemDiscountTotal = detailList.Sum(item => item.ItemDiscountAmount);
            docHeader_Save.DocumentItemTotalPrice = detailList.Sum(item => item.ItemTotalPrice);
            // Net equals the item total because no document-level discount is applied.
            // DocumentDiscountAmount is set to 0 further down.
            docHeader_Save.DocumentNetAmount = docHeader_Save.DocumentItemTotalPrice;
            // Document Total start
            docHeader_Save.DocumentCentBalance = docHeader.DocumentCentBalance;
            // Cent balance is a rounding adjustment added to the net. For example, net 100.00 with
            // cent balance -0.02 gives a final amount of 99.98.
            docHeader_Save.DocumentFinalAmount = docHeader_Save.DocumentNetAmount + docHeader_Save.DocumentCentBalance;
            // Document Total end
            docHeader_Save.GSTDocumentDate = docHeader.DocumentDate.Date;
            // The same fixed purchase group value is stored on every document this method creates.
            docHeader_Save.AcPurchaseGroupMID = "SYSTEM";
            // Only the date part is kept, so any time of day in the request is dropped from both
            // the document date and the GST date.
            docHeader_Save.DocumentDate = docHeader.DocumentDate.Date;
            // The document discount is zero and its type is empty. The totals above already
            // include item-level discounts only.
            docHeader_Save.DocumentDiscountAmount = 0;
            docHeader_Save.DocumentDiscountType = "";
            // With GST switched off and the GST amounts at zero, each with-GST and without-GST
            // pair below holds the same figure.
            docHeader_Save.DocumentItemDiscountAmountWithGST = docHeader_Save.DocumentItemDiscountTotal;
            docHeader_Save.DocumentItemDiscountAmountWithoutGST = docHeader_Save.DocumentItemDiscountTotal;
            docHeader_Save.DocumentItemGrossTotalWithGST = docHeader_Save.DocumentItemGrossTotal;
            docHeader_Save.DocumentItemGrossTotalWithoutGST = docHeader_Save.DocumentItemGrossTotal;
            docHeader_Save.DocumentItemGSTAmount = 0;
            docHeader_Save.DocumentItemLocalGSTAmount = 0;
            docHeader_Save.DocumentItemTotalPriceWithGST = docHeader_Save.DocumentItemTotalPrice;
            docHeader_Save.DocumentItemTotalPriceWithoutGST = docHeader_Save.DocumentItemTotalPrice;
            // The local figures copy the document figures because the currency rate is 1.
            docHeader_Save.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            docHeader_Save.DocumentLocalDiscountAmount = 0;
            docHeader_Save.DocumentLocalFinalAmount = docHeader_Save.DocumentFinalAmount;
            docHeader_Save.DocumentLocalItemDiscountTotalWithGST = docHeader_Save.DocumentItemDiscountTotal;
            docHeader_Save.DocumentLocalItemDiscountTotalWithoutGST = docHeader_Save.DocumentItemDiscountTotal;
            docHeader_Save.DocumentLocalItemGrossTotal = docHeader_Save.DocumentItemGrossTotal;
            docHeader_Save.DocumentLocalItemGrossTotalWithGST = docHeader_Save.DocumentItemGrossTotal;
            docHeader_Save.DocumentLocalItemGrossTotalWithoutGST = docHeader_Save.DocumentItemGrossTotal;
            docHeader_Save.DocumentLocalItemTotalPrice = docHeader_Save.DocumentItemTotalPrice;
            docHeader_Save.DocumentLocalNetAmount = docHeader_Save.DocumentItemTotalPrice;
            // The document note is cleared. The remark and the four extra remarks come from the
            // request as sent.
            docHeader_Save.DocumentNote = "";
            docHeader_Save.DocumentRemark = docHeader.DocumentRemark;
            docHeader_Save.EditBy = user;
            docHeader_Save.EditDate = DateTime.Now;
            docHeader_Save.ExtraRemark1 = docHeader.ExtraRemark1;
            docHeader_Save.ExtraRemark2 = docHeader.ExtraRemark2;
            docHeader_Save.ExtraRemark3 = docHeader.ExtraRemark3;
            docHeader_Save.ExtraRemark4 = docHeader.ExtraRemark4;
            // New documents start not cancelled, with the GST, SLT and SVT flags set to "N".
            docHeader_Save.IsCancel = "N";
            docHeader_Save.IsEnableGST = "N";
            docHeader_Save.IsEnableSLT = "N";
            docHeader_Save.IsEnableSVT = "N";
            docHeader_Save.RefDocumentNo = docHeader.RefDocumentNo;
            docHeader_Save.SupplierCreditNoteNumber = docHeader.SupplierCreditNoteNumber;
            docHeader_Save.SSTExemptionCertNumber = "";
            // Stamp starts at 0 here and on each detail and settlement row.
            docHeader_Save.Stamp = 0;

            var docHeaderValidator = new SupplierCreditNoteSimpleValidator();

            // The helper is built on the same connection as the rest of the method, so its reads
            // run on that connection too.
            EInvoiceMYSHelper eInvoiceMYSHelper = new EInvoiceMYSHelper(Db);

            // Whether e-invoicing applies depends on the document date as well as the company.
            Boolean isEInvoiceMYSEnable = eInvoiceMYSHelper.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, acCompanyID);

            eInvoiceMYSHelper.GetCompanySystemSetting(acCompanyID);

            // This company record supplies the buyer e-invoice fields copied further down.
            AcCompany acCompany = eInvoiceMYSHelper.GetAcCompany(acCompanyID);

            // This supplier record supplies the self-billed flag that picks the document flow, the
            // supplier e-invoice fields and their fallbacks, and the e-invoice currency.
            AcSupplier acSupplier = eInvoiceMYSHelper.GetAcSupplier(docHeader.AcSupplierID);

            // The request flag chooses between the two supplier-field branches below: master data
            // only, or request values with master fallback.
            Boolean isUseTransactionSupplierElement = docHeader.IsUseTransactionSupplierElement;

            docHeader_Save.IsEnableEInvoiceMYS = eInvoiceMYSHelper.BooleanToStringYN(isEInvoiceMYSEnable);
            // Documents created here are never consolidated, so the consolidated document number
            // stays empty.
            docHeader_Save.IsConsolidatedEInvoice = "N";
            docHeader_Save.EInvoiceDocumentNumber_Consolidated = string.Empty;

            // An explicit flow value in the request wins. If none of the three known values is
            // given, the supplier's self-billed flag decides between "Ready to Submit" and "Not
            // Applicable".
            if (docHeader.AcEInvoiceDocumentFlowID == "Open")
            {
                docHeader_Save.AcEInvoiceDocumentFlowID = "Open";
                docHeader_Save.AcEInvoiceDocumentTypeID = "12";
                docHeader_Save.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Ready to Submit")
            {
                // "Open" and "Ready to Submit" set the same document type and tax type. Only the
                // stored flow value differs between them.
                docHeader_Save.AcEInvoiceDocumentFlowID = "Ready to Submit";
                docHeader_Save.AcEInvoiceDocumentTypeID = "12";
                docHeader_Save.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Not Applicable")
            {
                // The comparisons are exact and case-sensitive. A value such as "open", an empty
                // flow or any other text falls through to the supplier's self-billed flag.
                docHeader_Save.AcEInvoiceDocumentFlowID = "Not Applicable";
                docHeader_Save.AcEInvoiceDocumentTypeID = "NA";
                docHeader_Save.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else if (acSupplier.EInvoiceIsSelfBilledSupplier != "Y")
            {
                // For example, no flow in the request and a supplier flag of "N" or empty give
                // "Not Applicable", type "NA" and an empty document tax type.
                docHeader_Save.AcEInvoiceDocumentFlowID = "Not Applicable";
                docHeader_Save.AcEInvoiceDocumentTypeID = "NA";
                docHeader_Save.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else
            {
                // Only a supplier flag of exactly "Y" reaches this branch.
                docHeader_Save.AcEInvoiceDocumentFlowID = "Ready to Submit";
                docHeader_Save.AcEInvoiceDocumentTypeID = "12";
                docHeader_Save.AcEInvoiceItemTaxTypeID_Document = "06";
            }

            // The consolidated submit dates are set only when e-invoicing is enabled for this
            // company and document date. Otherwise those three fields keep whatever value the new
            // header object starts with.
            if (isEInvoiceMYSEnable)
            {
                DateTime documentDateStart = docHeader.DocumentDate.Date;

                // This is the first day of the month after the document date. AddMonths rolls
                // December over into January of the next year.
                DateTime nextMonthStart = new DateTime(documentDateStart.AddMonths(1).Year, documentDateStart.AddMonths(1).Month, 1);

                DateTime consolidatedEInvoiceEligibleSubmitDateFrom = documentDateStart;
                // The eligible window ends on day 7 of the month after the document month.
                DateTime consolidatedEInvoiceEligibleSubmitDateTo = new DateTime(nextMonthStart.Year, nextMonthStart.Month, 7);
                // Scheduled submit day is day N of the next month, where N is the company setting.
                // N = 7 gives day 7. N = 0 gives the last day of the document month.
                DateTime consolidatedEInvoiceScheduledSubmitDate = nextMonthStart.AddDays(acCompanySystemSettingResult[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);
                // For example, a document dated 15 March with a company setting of 10 gives
                // nextMonthStart 1 April, an eligible window from 15 March to 7 April, and a
                // scheduled date of 10 April.
                docHeader_Save.ConsolidatedEInvoiceEligibleSubmitDateFrom = consolidatedEInvoiceEligibleSubmitDateFrom;
                docHeader_Save.ConsolidatedEInvoiceEligibleSubmitDateTo = consolidatedEInvoiceEligibleSubmitDateTo;
                docHeader_Save.ConsolidatedEInvoiceScheduledSubmitDate = consolidatedEInvoiceScheduledSubmitDate;
            }

            // Without the flag, every supplier e-invoice field comes from the supplier master, and
            // empty values are replaced by fixed defaults.
            if (!isUseTransactionSupplierElement)
            {
                // Each field is read straight from the supplier master. Where a default follows,
                // only a null or empty master value is replaced.
                docHeader_Save.EInvoiceRegName_Supplier = acSupplier.EInvoiceRegName;
                docHeader_Save.EInvoiceRegTIN_Supplier = acSupplier.EInvoiceRegTIN;

                // An empty TIN falls back to the fixed placeholder value used in both branches.
                if (string.IsNullOrEmpty(docHeader_Save.EInvoiceRegTIN_Supplier)) { docHeader_Save.EInvoiceRegTIN_Supplier = "EI00000000010"; }

                // The general registration number also serves as the fallback for whichever
                // per-type number is chosen below.
                docHeader_Save.EInvoiceRegNumber_Supplier = acSupplier.EInvoiceRegNumber;
                // Nationality and registration type are copied with no default in this branch. An
                // empty type therefore fills none of the four per-type fields.
                docHeader_Save.EInvoiceSupplierIsMalaysian = acSupplier.EInvoiceIsMalaysian;
                docHeader_Save.EInvoiceSupplierRegType = acSupplier.EInvoiceRegType;

                // Only one per-type registration field is filled, chosen by the registration type.
                // When it is empty on the supplier, the general registration number is used. Any
                // other type leaves all four per-type fields unset.
                if (docHeader_Save.EInvoiceSupplierRegType == "NRIC")
                {
                    docHeader_Save.EInvoiceSupplierRegNumber_NRIC = acSupplier.EInvoiceRegNumber_NRIC;
                    if (string.IsNullOrEmpty(docHeader_Save.EInvoiceSupplierRegNumber_NRIC))
                    {
                        docHeader_Save.EInvoiceSupplierRegNumber_NRIC = docHeader_Save.EInvoiceRegNumber_Supplier;
                    }
                }
                else if (docHeader_Save.EInvoiceSupplierRegType == "BRN")
                {
                    // For example, type "BRN" with an empty BRN on the supplier and a general
                    // number of 123 stores 123 as the BRN number and leaves NRIC, PASSPORT and
                    // ARMY unset.
                    docHeader_Save.EInvoiceSupplierRegNumber_BRN = acSupplier.EInvoiceRegNumber_BRN;
                    if (string.IsNullOrEmpty(docHeader_Save.EInvoiceSupplierRegNumber_BRN))
                    {
                        docHeader_Save.EInvoiceSupplierRegNumber_BRN = docHeader_Save.EInvoiceRegNumber_Supplier;
                    }
                }
                else if (docHeader_Save.EInvoiceSupplierRegType == "PASSPORT")
                {
                    docHeader_Save.EInvoiceSupplierRegNumber_PASSPORT = acSupplier.EInvoiceRegNumber_PASSPORT;
                    if (string.IsNullOrEmpty(docHeader_Save.EInvoiceSupplierRegNumber_PASSPORT))
                    {
                        docHeader_Save.EInvoiceSupplierRegNumber_PASSPORT = docHeader_Save.EInvoiceRegNumber_Supplier;
                    }
                }
                else if (docHeader_Save.EInvoiceSupplierRegType == "ARMY")
                {
                    docHeader_Save.EInvoiceSupplierRegNumber_ARMY = acSupplier.EInvoiceRegNumber_ARMY;
                    if (string.IsNullOrEmpty(docHeader_Save.EInvoiceSupplierRegNumber_ARMY))
                    {
                        docHeader_Save.EInvoiceSupplierRegNumber_ARMY = docHeader_Save.EInvoiceRegNumber_Supplier;
                    }
                }

                // SST number, tourism tax number, email, postal zone, city and contact number each
                // fall back to "NA" when the master value is null or empty.
                docHeader_Save.EInvoiceRegSSTNumber_Supplier = acSupplier.EInvoiceRegSSTNumber;

                if (string.IsNullOrEmpty(docHeader_Save.EInvoiceRegSSTNumber_Supplier)) { docHeader_Save.EInvoiceRegSSTNumber_Supplier = "NA"; }

                docHeader_Save.EInvoiceRegTourismTaxRegNumber_Supplier = acSupplier.EInvoiceRegTourismTaxRegNumber;

                if (string.IsNullOrEmpty(docHeader_Save.EInvoiceRegTourismTaxRegNumber_Supplier)) { docHeader_Save.EInvoiceRegTourismTaxRegNumber_Supplier = "NA"; ; }

                docHeader_Save.EInvoiceRegEmail_Supplier = acSupplier.EInvoiceRegEmail;

                if (string.IsNullOrEmpty(docHeader_Save.EInvoiceRegEmail_Supplier)) { docHeader_Save.EInvoiceRegEmail_Supplier = "NA"; ; }

                docHeader_Save.AcEInvoiceSupplierMSICID_Supplier = acSupplier.AcEInvoiceSupplierMSICID;

                // The MSIC, state and country IDs fall back to fixed codes. This method stores
                // those codes as plain values and does not check them.
                if (string.IsNullOrEmpty(docHeader_Save.AcEInvoiceSupplierMSICID_Supplier)) { docHeader_Save.AcEInvoiceSupplierMSICID_Supplier = "00000"; }

                docHeader_Save.EInvoiceRegBusinessActivityDescription_Supplier = acSupplier.EInvoiceRegBusinessActivityDescription;

                if (string.IsNullOrEmpty(docHeader_Save.EInvoiceRegBusinessActivityDescription_Supplier)) { docHeader_Save.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable"; }

                docHeader_Save.EInvoiceAddressLine0_Supplier = acSupplier.EInvoiceAddressLine0;
                docHeader_Save.EInvoiceAddressLine1_Supplier = acSupplier.EInvoiceAddressLine1;
                docHeader_Save.EInvoiceAddressLine2_Supplier = acSupplier.EInvoiceAddressLine2;
                docHeader_Save.EInvoiceAddressPostalZone_Supplier = acSupplier.EInvoiceAddressPostalZone;

                if (string.IsNullOrEmpty(docHeader_Save.EInvoiceAddressPostalZone_Supplier)) { docHeader_Save.EInvoiceAddressPostalZone_Supplier = "NA"; }

                docHeader_Save.EInvoiceAddressCityName_Supplier = acSupplier.EInvoiceAddressCityName;

                if (string.IsNullOrEmpty(docHeader_Save.EInvoiceAddressCityName_Supplier)) { docHeader_Save.EInvoiceAddressCityName_Supplier = "NA"; }

                docHeader_Save.AcEInvoiceAddressStateID_Supplier = acSupplier.AcEInvoiceAddressStateID;
                if (string.IsNullOrEmpty(docHeader_Save.AcEInvoiceAddressStateID_Supplier)) { docHeader_Save.AcEInvoiceAddressStateID_Supplier = "17"; }

                docHeader_Save.AcEInvoiceAddressCountryID_Supplier = acSupplier.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(docHeader_Save.AcEInvoiceAddressCountryID_Supplier)) { docHeader_Save.AcEInvoiceAddressCountryID_Supplier = "MYS"; }

                docHeader_Save.EInvoiceRegContactNumber_Supplier = acSupplier.EInvoiceRegContactNumber;

                if (string.IsNullOrEmpty(docHeader_Save.EInvoiceRegContactNumber_Supplier)) { docHeader_Save.EInvoiceRegContactNumber_Supplier = "NA"; }
            }
            else
            {
                // In this branch, null means "not supplied" and falls back to the supplier master.
                // An empty string counts as supplied. For fields with a default, the IsNullOrEmpty
                // check that follows still replaces it.
                if (docHeader.EInvoiceRegName_Supplier != null) { docHeader_Save.EInvoiceRegName_Supplier = docHeader.EInvoiceRegName_Supplier; } else { docHeader_Save.EInvoiceRegName_Supplier = acSupplier.EInvoiceRegName; }

                // For example, a request TIN of "" counts as supplied and is then replaced by the
                // placeholder on the next check. A request TIN of null takes the master TIN
                // instead, and that is replaced only if it is empty too.
                if (docHeader.EInvoiceRegTIN_Supplier != null) { docHeader_Save.EInvoiceRegTIN_Supplier = docHeader.EInvoiceRegTIN_Supplier; } else { docHeader_Save.EInvoiceRegTIN_Supplier = acSupplier.EInvoiceRegTIN; }

                if (string.IsNullOrEmpty(docHeader_Save.EInvoiceRegTIN_Supplier)) { docHeader_Save.EInvoiceRegTIN_Supplier = "EI00000000010"; }

                if (docHeader.EInvoiceRegNumber_Supplier != null) { docHeader_Save.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier; } else { docHeader_Save.EInvoiceRegNumber_Supplier = acSupplier.EInvoiceRegNumber; }

                // Nationality follows the same null-means-fallback rule. An empty result from
                // either source becomes "Y" on the next check.
                if (docHeader.EInvoiceSupplierIsMalaysian != null) { docHeader_Save.EInvoiceSupplierIsMalaysian = docHeader.EInvoiceSupplierIsMalaysian; } else { docHeader_Save.EInvoiceSupplierIsMalaysian = acSupplier.EInvoiceIsMalaysian; }

                // This branch defaults nationality to "Y" and registration type to "NRIC". The
                // master-data branch above does not.
                if (string.IsNullOrEmpty(docHeader_Save.EInvoiceSupplierIsMalaysian)) { docHeader_Save.EInvoiceSupplierIsMalaysian = "Y"; }

                // For example, a null request type with an empty master type ends up as "NRIC"
                // after the next check.
                if (docHeader.EInvoiceSupplierRegType != null) { docHeader_Save.EInvoiceSupplierRegType = docHeader.EInvoiceSupplierRegType; } else { docHeader_Save.EInvoiceSupplierRegType = acSupplier.EInvoiceRegType; }

                if (string.IsNullOrEmpty(docHeader_Save.EInvoiceSupplierRegType)) { docHeader_Save.EInvoiceSupplierRegType = "NRIC"; }

                // Repeats the assignment made above, so the registration number is the same when
                // the per-type field is chosen below.
                if (docHeader.EInvoiceRegNumber_Supplier != null) { docHeader_Save.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier; } else { docHeader_Save.EInvoiceRegNumber_Supplier = acSupplier.EInvoiceRegNumber; }

                // Unlike the master-data branch, the per-type number here is always the general
                // registration number, never the supplier's per-type value.
                if (docHeader_Save.EInvoiceSupplierRegType == "NRIC")
                {
                    // For example, type "PASSPORT" with a registration number of A1 stores A1 as
                    // the passport number. The other three per-type fields stay unset.
                    docHeader_Save.EInvoiceSupplierRegNumber_NRIC = docHeader_Save.EInvoiceRegNumber_Supplier;
                }
                else if (docHeader_Save.EInvoiceSupplierRegType == "BRN")
                {
                    docHeader_Save.EInvoiceSupplierRegNumber_BRN = docHeader_Save.EInvoiceRegNumber_Supplier;
                }
                else if (docHeader_Save.EInvoiceSupplierRegType == "PASSPORT")
                {
                    docHeader_Save.EInvoiceSupplierRegNumber_PASSPORT = docHeader_Save.EInvoiceRegNumber_Supplier;
                }
                else if (docHeader_Save.EInvoiceSupplierRegType == "ARMY")
                {
                    docHeader_Save.EInvoiceSupplierRegNumber_ARMY = docHeader_Save.EInvoiceRegNumber_Supplier;
                }

                // The SST, tourism tax and email fields each pick the request value when it is
                // non-null, else the master value, and then default to "NA" when empty.
                if (docHeader.EInvoiceRegSSTNumber_Supplier != null) { docHeader_Save.EInvoiceRegSSTNumber_Supplier = docHeader.EInvoiceRegSSTNumber_Supplier; } else { docHeader_Save.EInvoiceRegSSTNumber_Supplier = acSupplier.EInvoiceRegSSTNumber; }

                if (string.IsNullOrEmpty(docHeader_Save.EInvoiceRegSSTNumber_Supplier)) { docHeader_Save.EInvoiceRegSSTNumber_Supplier = "NA"; }

                if (docHeader.EInvoiceRegTourismTaxRegNumber_Supplier != null) { docHeader_Save.EInvoiceRegTourismTaxRegNumber_Supplier = docHeader.EInvoiceRegTourismTaxRegNumber_Supplier; } else { docHeader_Save.EInvoiceRegTourismTaxRegNumber_Supplier = acSupplier.EInvoiceRegTourismTaxRegNumber; }

                if (string.IsNullOrEmpty(docHeader_Save.EInvoiceRegTourismTaxRegNumber_Supplier)) { docHeader_Save.EInvoiceRegTourismTaxRegNumber_Supplier = "NA"; ; }

                if (docHeader.EInvoiceRegEmail_Supplier != null) { docHeader_Save.EInvoiceRegEmail_Supplier = docHeader.EInvoiceRegEmail_Supplier; } else { docHeader_Save.EInvoiceRegEmail_Supplier = acSupplier.EInvoiceRegEmail; }

                if (string.IsNullOrEmpty(docHeader_Save.EInvoiceRegEmail_Supplier)) { docHeader_Save.EInvoiceRegEmail_Supplier = "NA"; ; }

                // The MSIC code and business activity description follow the same pattern, with
                // the same fallbacks as in the master-data branch.
                if (docHeader.AcEInvoiceSupplierMSICID_Supplier != null) { docHeader_Save.AcEInvoiceSupplierMSICID_Supplier = docHeader.AcEInvoiceSupplierMSICID_Supplier; } else { docHeader_Save.AcEInvoiceSupplierMSICID_Supplier = acSupplier.AcEInvoiceSupplierMSICID; }

                if (string.IsNullOrEmpty(docHeader_Save.AcEInvoiceSupplierMSICID_Supplier)) { docHeader_Save.AcEInvoiceSupplierMSICID_Supplier = "00000"; }

                if (docHeader.EInvoiceRegBusinessActivityDescription_Supplier != null) { docHeader_Save.EInvoiceRegBusinessActivityDescription_Supplier = docHeader.EInvoiceRegBusinessActivityDescription_Supplier; } else { docHeader_Save.EInvoiceRegBusinessActivityDescription_Supplier = acSupplier.EInvoiceRegBusinessActivityDescription; }

                if (string.IsNullOrEmpty(docHeader_Save.EInvoiceRegBusinessActivityDescription_Supplier)) { docHeader_Save.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable"; }

                // All three address lines come from the request only when Line0 is non-null. Line1
                // and Line2 are then taken as given, even if null.
                if (docHeader.EInvoiceAddressLine0_Supplier != null) { docHeader_Save.EInvoiceAddressLine0_Supplier = docHeader.EInvoiceAddressLine0_Supplier; docHeader_Save.EInvoiceAddressLine1_Supplier = docHeader.EInvoiceAddressLine1_Supplier; docHeader_Save.EInvoiceAddressLine2_Supplier = docHeader.EInvoiceAddressLine2_Supplier; } else { docHeader_Save.EInvoiceAddressLine0_Supplier = acSupplier.EInvoiceAddressLine0; docHeader_Save.EInvoiceAddressLine1_Supplier = acSupplier.EInvoiceAddressLine1; docHeader_Save.EInvoiceAddressLine2_Supplier = acSupplier.EInvoiceAddressLine2; }

                // Postal zone and city are chosen one field at a time, unlike the address lines
                // above, and each defaults to "NA" when empty.
                if (docHeader.EInvoiceAddressPostalZone_Supplier != null) { docHeader_Save.EInvoiceAddressPostalZone_Supplier = docHeader.EInvoiceAddressPostalZone_Supplier; } else { docHeader_Save.EInvoiceAddressPostalZone_Supplier = acSupplier.EInvoiceAddressPostalZone; }

                if (string.IsNullOrEmpty(docHeader_Save.EInvoiceAddressPostalZone_Supplier)) { docHeader_Save.EInvoiceAddressPostalZone_Supplier = "NA"; }

                if (docHeader.EInvoiceAddressCityName_Supplier != null) { docHeader_Save.EInvoiceAddressCityName_Supplier = docHeader.EInvoiceAddressCityName_Supplier; } else { docHeader_Save.EInvoiceAddressCityName_Supplier = acSupplier.EInvoiceAddressCityName; }

                if (string.IsNullOrEmpty(docHeader_Save.EInvoiceAddressCityName_Supplier)) { docHeader_Save.EInvoiceAddressCityName_Supplier = "NA"; }

                // State and country fall back to the same fixed codes as the master-data branch
                // when the chosen value is null or empty.
                if (docHeader.AcEInvoiceAddressStateID_Supplier != null) { docHeader_Save.AcEInvoiceAddressStateID_Supplier = docHeader.AcEInvoiceAddressStateID_Supplier; } else { docHeader_Save.AcEInvoiceAddressStateID_Supplier = acSupplier.AcEInvoiceAddressStateID; }
                if (string.IsNullOrEmpty(docHeader_Save.AcEInvoiceAddressStateID_Supplier)) { docHeader_Save.AcEInvoiceAddressStateID_Supplier = "17"; }

                if (docHeader.AcEInvoiceAddressCountryID_Supplier != null) { docHeader_Save.AcEInvoiceAddressCountryID_Supplier = docHeader.AcEInvoiceAddressCountryID_Supplier; } else { docHeader_Save.AcEInvoiceAddressCountryID_Supplier = acSupplier.AcEInvoiceAddressCountryID; }
                if (string.IsNullOrEmpty(docHeader_Save.AcEInvoiceAddressCountryID_Supplier)) { docHeader_Save.AcEInvoiceAddressCountryID_Supplier = "MYS"; }

                // The contact number is the last supplier field and also defaults to "NA".
                if (docHeader.EInvoiceRegContactNumber_Supplier != null) { docHeader_Save.EInvoiceRegContactNumber_Supplier = docHeader.EInvoiceRegContactNumber_Supplier; } else { docHeader_Save.EInvoiceRegContactNumber_Supplier = acSupplier.EInvoiceRegContactNumber; }

                if (string.IsNullOrEmpty(docHeader_Save.EInvoiceRegContactNumber_Supplier)) { docHeader_Save.EInvoiceRegContactNumber_Supplier = "NA"; }
            }

            // Buyer details are copied from the company record as they are, with no default
            // substitution.
            docHeader_Save.EInvoiceRegName_Buyer = acCompany.EInvoiceRegName;
            docHeader_Save.EInvoiceRegTIN_Buyer = acCompany.EInvoiceRegTIN;
            docHeader_Save.EInvoiceRegNumber_Buyer = acCompany.EInvoiceRegNumber;
            docHeader_Save.EInvoiceBuyerIsMalaysian = acCompany.EInvoiceIsMalaysian;
            // All four buyer registration numbers are copied whatever the buyer registration type
            // is. The supplier side fills only the one that matches its type.
            docHeader_Save.EInvoiceBuyerRegType = acCompany.EInvoiceRegType;
            docHeader_Save.EInvoiceBuyerRegNumber_NRIC = acCompany.EInvoiceRegNumber_NRIC;
            docHeader_Save.EInvoiceBuyerRegNumber_PASSPORT = acCompany.EInvoiceRegNumber_PASSPORT;
            docHeader_Save.EInvoiceBuyerRegNumber_BRN = acCompany.EInvoiceRegNumber_BRN;
            docHeader_Save.EInvoiceBuyerRegNumber_ARMY = acCompany.EInvoiceRegNumber_ARMY;
            docHeader_Save.EInvoiceRegSSTNumber_Buyer = acCompany.EInvoiceRegSSTNumber;
            docHeader_Save.EInvoiceRegEmail_Buyer = acCompany.EInvoiceRegEmail;
            docHeader_Save.EInvoiceAddressLine0_Buyer = acCompany.EInvoiceAddressLine0;
            docHeader_Save.EInvoiceAddressLine1_Buyer = acCompany.EInvoiceAddressLine1;
            docHeader_Save.EInvoiceAddressLine2_Buyer = acCompany.EInvoiceAddressLine2;
            docHeader_Save.EInvoiceAddressPostalZone_Buyer = acCompany.EInvoiceAddressPostalZone;
            docHeader_Save.EInvoiceAddressCityName_Buyer = acCompany.EInvoiceAddressCityName;
            docHeader_Save.AcEInvoiceAddressStateID_Buyer = acCompany.AcEInvoiceAddressStateID;
            docHeader_Save.AcEInvoiceAddressCountryID_Buyer = acCompany.AcEInvoiceAddressCountryID;
            docHeader_Save.EInvoiceRegContactNumber_Buyer = acCompany.EInvoiceRegContactNumber;

            // This call runs after the supplier and buyer fields are filled. Here its result only
            // decides the stored e-invoice version.
            MyInvoisEndpoints myInvoisEndpoints = eInvoiceMYSHelper.InitEInvoiceData(acCompanyID);

            // Falls back to version "1.0" when no endpoint data is returned for the company.
            if (myInvoisEndpoints != null)
            {
                docHeader_Save.EInvoiceVersion = myInvoisEndpoints.EInvoiceVersion;
            }
            else
            {
                docHeader_Save.EInvoiceVersion = "1.0";
            }

            // The e-invoice document number is the credit note number itself.
            docHeader_Save.EInvoiceDocumentNumber = docHeader_Save.AcSupCreditNoteMID;

            // Cleared here. When the document type is "12", it is replaced further down by a
            // lookup on the matched document.
            docHeader_Save.EInvoiceValidationUUID_Original = string.Empty;
            docHeader_Save.EInvoiceCancelReason = string.Empty;
            // EInvoiceDate and EInvoiceDateTime share the document's date part.
            docHeader_Save.EInvoiceDate = docHeader.DocumentDate.Date;
            // The date part comes from the document and the time of day from the server clock at
            // save time.
            docHeader_Save.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(DateTime.Now.TimeOfDay);
            docHeader_Save.EInvoiceIssuerDigitalSignature = string.Empty;
            // The e-invoice currency is the supplier's currency, and its rate is fixed at 1, the
            // same as the header.
            docHeader_Save.AcEInvoiceCurrencyID = acSupplier.AcCurrencyID;
            docHeader_Save.EInvoiceCurrencyRate = 1;
            // Billing frequency, billing period and tax exemption details are left null for
            // documents created here.
            docHeader_Save.AcEInvoiceBillingFrequencyID = null;
            docHeader_Save.EInvoiceBillingPeriodStartDate = null;
            docHeader_Save.EInvoiceBillingPeriodEndDate = null;
            // Per-tax-type totals and exempted amounts are zero because no line on this document
            // carries GST or any other tax.
            docHeader_Save.EInvoiceDocumentTaxAmountPerTaxType = 0;
            docHeader_Save.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0;
            docHeader_Save.EInvoiceDocumentTaxExemptionDetails = null;
            docHeader_Save.EInvoiceDocumentAmountExemptedFromTax = 0;
            docHeader_Save.EInvoiceTotalFeeChargeAmount = 0;
            // For example, item totals of 100.00 with a cent balance of -0.02 give rounding -0.02,
            // total tax 0, total net 100.00 and total payable 99.98.
            docHeader_Save.EInvoiceRoundingAmount = docHeader_Save.DocumentLocalCentBalance;
            docHeader_Save.EInvoiceTotalTaxAmount = docHeader_Save.DocumentItemGSTAmount;
            docHeader_Save.EInvoiceTotalNetAmount = docHeader_Save.DocumentItemTotalPriceWithoutGST;
            // Document-level discount is 0 above, so excluding-tax equals the item total. For
            // example, 100.00 - 0 = 100.00, and including-tax adds a GST of 0.
            docHeader_Save.EInvoiceTotalExcludingTax = docHeader_Save.DocumentItemTotalPriceWithoutGST - docHeader_Save.DocumentDiscountAmount;
            docHeader_Save.EInvoiceTotalIncludingTax = docHeader_Save.EInvoiceTotalExcludingTax + docHeader_Save.DocumentItemGSTAmount;
            docHeader_Save.EInvoiceTotalPayableAmount = docHeader_Save.DocumentFinalAmount;
            // Payment mode, bank account, payment terms and all prepayment and bill reference
            // fields stay null, with the prepayment amount at 0.
            docHeader_Save.AcEInvoicePaymentModeID = null;
            docHeader_Save.EInvoiceSupplierBankAccountNumber = null;
            docHeader_Save.EInvoicePaymentTerms = null;
            docHeader_Save.EInvoicePrePaymentAmount = 0;
            docHeader_Save.EInvoicePrePaymentDate = null;
            docHeader_Save.EInvoicePrePaymentDateTime = null;
            docHeader_Save.EInvoicePrePaymentReferenceNumber = null;
            docHeader_Save.EInvoiceBillReferenceNumber = null;
            // The shipping recipient is marked not applicable and billing is marked equal to
            // shipping. Its name, address and ID fields are null, while nationality "Y" and type
            // "BRN" are still set.
            docHeader_Save.EInvoiceIsShippingRecipientApplicable = "N";
            docHeader_Save.EInvoiceIsBillingSameAsShipping = "Y";
            docHeader_Save.EInvoiceShippingRecipientName = null;
            docHeader_Save.EInvoiceShippingRecipientAddressLine0 = null;
            docHeader_Save.EInvoiceShippingRecipientAddressLine1 = null;
            docHeader_Save.EInvoiceShippingRecipientAddressLine2 = null;
            docHeader_Save.EInvoiceShippingRecipientAddressPostalZone = null;
            docHeader_Save.EInvoiceShippingRecipientAddressCityName = null;
            docHeader_Save.AcEInvoiceAddressStateID_ShippingRecipient = null;
            docHeader_Save.AcEInvoiceAddressCountryID_ShippingRecipient = null;
            docHeader_Save.EInvoiceShippingRecipientTIN = null;
            docHeader_Save.EInvoiceShippingRecipientRegNumber = null;
            docHeader_Save.EInvoiceShippingRecipientIsMalaysian = "Y";
            docHeader_Save.EInvoiceShippingRecipientRegType = "BRN";
            docHeader_Save.EInvoiceShippingRecipientRegNumber_NRIC = null;
            docHeader_Save.EInvoiceShippingRecipientRegNumber_PASSPORT = null;
            docHeader_Save.EInvoiceShippingRecipientRegNumber_BRN = null;
            docHeader_Save.EInvoiceShippingRecipientRegNumber_ARMY = null;
            docHeader_Save.EInvoiceCustomsFormReferenceNumber = null;
            docHeader_Save.EInvoiceIncoterms = null;
            docHeader_Save.EInvoiceFreeTradeAgreement = null;
            docHeader_Save.EInvoiceAuthorisationNumberForCertifiedExporter = null;
            docHeader_Save.EInvoiceCustomsFormNo2ReferenceNumber = null;
            // Additional discounts, additional fees and other charges are all zero, with other
            // charges switched off.
            docHeader_Save.EInvoiceAdditionalDiscountAmount = 0;
            docHeader_Save.EInvoiceAdditionalFeeAmount = 0;
            docHeader_Save.EInvoiceOtherChargesIsEnabled = "N";
            docHeader_Save.EInvoiceOtherChargesAmount = 0;
            docHeader_Save.EInvoiceOtherChargesReason = null;

            // Matching details are only needed when the document type resolved above is "12".
            if (docHeader_Save.AcEInvoiceDocumentTypeID == "12")
            {
                // Only one matching document allowed
                var knockOffDetailList_Final = knockOffDetailList.Where(d => d.ItemCurrencyAppliedAmount > 0).ToList();
                // For example, settlement lines applying 50 and 0 count as one match and pass.
                // Lines applying 50 and 30 count as two and queue the failure.
                if(knockOffDetailList_Final.Count > 1)
                {
                    // The rule takes effect at the next Validate call, inside the detail loop,
                    // before any line is accepted.
                    additionalValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("MatchDocumentNo");
                        var errorMsg = "E-Invoice Credit Note document only allowed 1 matching document";
                        var validationFailure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "RecordNotExists"); // Last ErrorCode for view_model
                        context.AddFailure(validationFailure);
                    });
                }

                // The match comes from the first detail line only. An empty detail list throws
                // here.
                docHeader_Save.EInvoiceMatchType = detailList[0].MatchType;
                docHeader_Save.EInvoiceMatchDocumentNo = detailList[0].MatchDocumentNo;
                docHeader_Save.EInvoiceMatchReferenceNumber = detailList[0].MatchDocumentNo;
                // The original validation UUID is looked up through the helper by the first line's
                // match type and number. This happens before any detail line is validated, so it
                // may run for a line that is rejected later.
                docHeader_Save.EInvoiceValidationUUID_Original = eInvoiceMYSHelper.GetEInvoiceValidationUUID_ByDocumentNumber(detailList[0].MatchType, detailList[0].MatchDocumentNo);
            }


            //checking on detail table 
            foreach (var detRow in detailList)
            {
                // Nulls become "N" or empty so the checks and messages below always see strings.
                if (detRow.MatchIsActive == null) { detRow.MatchIsActive = "N"; }
                if (detRow.MatchType == null) { detRow.MatchType = ""; }
                if (detRow.MatchDocumentNo == null) { detRow.MatchDocumentNo = ""; }

                // The list starts empty, so a stock lookup that finds nothing leaves Count at 0
                // and queues the stock rule.
                List<Acvw_AcStockCompany> validationStockItem = new List<Acvw_AcStockCompany>();

                // A line whose stock and UOM are both exactly empty counts as a non-stock line. A
                // blank placeholder is added so that the count check passes and the [0] lookups
                // below work. Null IDs do not take this path.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    // Only the count check and the [0] reads below depend on this placeholder. No
                    // database row stands behind it.
                    var dummyAcvw_AcStockCompany = new Acvw_AcStockCompany();
                    validationStockItem.Add(dummyAcvw_AcStockCompany);
                }
                else
                {
                    // For example, stock X with an empty UOM still goes to the lookup, because the
                    // placeholder path needs both IDs to be empty.
                    var acStockID_ID_Param = Db.CreateParam("AcStockID", detRow.AcStockID, type: null, dbType: DbType.String, size: null, scale: null, parameterSize: null);
                    var acStockUOMID_ID_Param = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, type: null, dbType: DbType.String, size: null, scale: null, parameterSize: null);

                    // Reuses the company parameter created for the settings query. It is bound
                    // again here by name.
                    validationStockItem = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", acCompanySystemSetting_AcCompanyIDParam, acStockID_ID_Param, acStockUOMID_ID_Param);
                }

                // For example, stock A in UOM PCS with no row for this company in the view returns
                // nothing and queues "Stock not exists".
                if (validationStockItem.Count == 0)
                {
                    additionalValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMsg = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var validationFailure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "RecordNotExists"); // Last ErrorCode for view_model
                        context.AddFailure(validationFailure);
                    });
                }

                //Validate OB Item
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    // After the normalisation above, the value is never empty here. Anything other
                    // than Y or N is rejected.
                    if (detRow.MatchIsActive != "Y" && detRow.MatchIsActive != "N")
                    {
                        additionalValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("MatchIsActive");
                            var errorMsg = string.Format("MatchIsActive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            var validationFailure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "Invalid_YN"); // Last ErrorCode for view_model
                            context.AddFailure(validationFailure);
                        });
                    }
                    else if (detRow.MatchIsActive == "Y")
                    {
                        //Validate match stock compulsory input fields
                        var docStockMatchInfo = Db.SqlList<DocumentStockMatchInfo>("EXEC dbo.pfGetDocumentStockMatchInfo @MatchType, @MatchDocumentNo, @MatchItemNo", new
                        {
                            MatchType = detRow.MatchType,
                            MatchDocumentNo = detRow.MatchDocumentNo,
                            MatchItemNo = detRow.MatchItemNo
                        });

                        // The match procedure receives the match type, document number and item
                        // number. Only its first returned row is compared.
                        if (docStockMatchInfo.Count > 0) // Document Found
                        {
                            // Rejects matching more than the source line still has open. For
                            // example, a balance of 5 with a quantity of 6 fails, while 5 with 5
                            // passes.
                            if (docStockMatchInfo[0].ItemBalanceQuantity < detRow.ItemQuantity)
                            {
                                additionalValidator.RuleFor(r => r).Custom((r, context) =>
                                {
                                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("QuantityOvermatched");
                                    // Quantities are printed with four decimals, the same format
                                    // used in the match-not-found message.
                                    var errorMsg = string.Format("Quantity overmatched. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}; Quantity Available for Matching: {3:n4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, docStockMatchInfo[0].ItemBalanceQuantity);
                                    var validationFailure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "QuantityOvermatched"); // Last ErrorCode for view_model
                                    context.AddFailure(validationFailure);
                                });
                            }
                        }
                        else // Document Not Found
                        {
                            // "Document not found" covers a wrong type, number or item number
                            // alike, because all three go to the procedure together.
                            additionalValidator.RuleFor(r => r).Custom((r, context) =>
                            {
                                var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("MatchInfoNotFound");
                                var errorMsg = string.Format("Match document not exists. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}. Match Document Type: {3}; Match Document Number {4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, detRow.MatchType, detRow.MatchDocumentNo);
                                var validationFailure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "RecordNotExists"); // Last ErrorCode for view_model
                                context.AddFailure(validationFailure);
                            });
                        }
                    }
                }

                // Validates after each line, so processing stops at the first failing line. Rules
                // from earlier lines are evaluated again each time.
                resultHeader = additionalValidator.Validate(request.SupplierCreditNote);

                // Stock, Y/N and match rules for this line, together with the single-match rule if
                // it was queued, are checked here before the line is copied.
                if (!resultHeader.IsValid)
                {
                    throw resultHeader.ToException();
                }


                // Add to children object
                var detRow_Save = new AcSupCreditNoteD();
                // Each detail row gets a new GUID key. ItemNo from the request is kept only as the
                // sequence.
                detRow_Save.AcSupCreditNoteDID = Guid.NewGuid().ToString();
                // Every detail row points back to the header by the credit note number.
                detRow_Save.AcSupCreditNoteMID = docHeader.AcSupCreditNoteMID;

                // Autogenerated field
                detRow_Save.ItemNo = detRow.ItemNo;
                // ItemNo and the display sequence are equal, so the stored order follows the item
                // numbers sent in the request.
                detRow_Save.ItemDisplaySeq = detRow.ItemNo;

                // Document detail foreign key
                detRow_Save.AcCompanyID = acCompanyID;
                // Stock and UOM are stored as sent, including the empty pair of a non-stock line.
                detRow_Save.AcStockID = detRow.AcStockID;
                detRow_Save.AcStockUOMID = detRow.AcStockUOMID;

                // Input fields and default setting.
                detRow_Save.ItemUnitPrice = detRow.ItemUnitPrice;
                // Quantity, gross total, discount and total price are taken from the request as
                // given. The method does not recompute them from unit price and quantity.
                detRow_Save.ItemQuantity = detRow.ItemQuantity;
                detRow_Save.ItemGrossTotal = detRow.ItemGrossTotal;
                // The discount type is stored as the text of the discount amount.
                detRow_Save.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                detRow_Save.ItemDiscountAmount = detRow.ItemDiscountAmount;
                detRow_Save.ItemTotalPrice = detRow.ItemTotalPrice;

                // Default setting
                detRow_Save.ItemCurrencyRate = 1;
                // Local amounts equal the request amounts because the item currency rate is 1.
                detRow_Save.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                detRow_Save.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                detRow_Save.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                detRow_Save.ItemRemark1 = detRow.ItemRemark1;
                detRow_Save.ItemRemark2 = "";
                // Match fields are given defaults here and replaced by the request values further
                // down.
                detRow_Save.MatchIsActive = "N";
                detRow_Save.MatchType = "";
                detRow_Save.MatchDocumentNo = "";
                detRow_Save.MatchItemNo = 0;

                // Autogenerated field
                detRow_Save.CreateBy = user;
                detRow_Save.CreateDate = DateTime.Now;
                detRow_Save.EditBy = user;
                detRow_Save.EditDate = DateTime.Now;
                detRow_Save.Stamp = 0;

                // System Default Setting Tab
                detRow_Save.AcTaxID = "";
                // Prices are marked GST-inclusive with a GST rate of 0. Each with-GST and
                // without-GST field below therefore holds the same request value.
                detRow_Save.ItemIsGSTInclusive = "Y";
                detRow_Save.ItemIsCapitalGoods = "N";
                detRow_Save.ItemGSTPercent = 0;

                // GST Information Tab
                detRow_Save.ItemUnitPriceInput = detRow.ItemUnitPrice;
                detRow_Save.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                detRow_Save.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;

                detRow_Save.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                detRow_Save.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;

                detRow_Save.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                detRow_Save.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;

                detRow_Save.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                detRow_Save.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;

                // GST amounts are zero in both document and local currency, in line with the zero
                // GST rate.
                detRow_Save.ItemGSTAmount = 0;
                detRow_Save.ItemLocalGSTAmount = 0;

                detRow_Save.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                detRow_Save.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;

                detRow_Save.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                detRow_Save.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;

                detRow_Save.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                detRow_Save.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                // Others
                detRow_Save.AcLocationID = docHeader.AcLocationID;




                // Get default account no start

                if (!string.IsNullOrEmpty(validationStockItem[0].AccountNoSalesReturn)) { detRow_Save.AccountNoItem = validationStockItem[0].AccountNoSalesReturn; } else { detRow_Save.AccountNoItem = acCompanySystemSettingResult[0].AccountNoSalesReturn; }
                // The item account is the stock's sales-return account when the view row has one,
                // else the company's. The GST account always comes from company settings.
                detRow_Save.AccountNoGST = acCompanySystemSettingResult[0].AccountNoGSTOutputControl;

                // Get default account no end

                detRow_Save.AcAccountDepartmentID = acCompanySystemSettingResult[0].AcAccountDepartmentID;
                // Department and job are the company defaults, the same values set on the header.
                detRow_Save.AcAccountJobID = acCompanySystemSettingResult[0].AcAccountJobID;

                // Tariff and the third remark are cleared. The barcode comes from the stock view
                // row, or from the placeholder for a non-stock line.
                detRow_Save.AcTariffID = "";
                detRow_Save.StockBarcode = validationStockItem[0].StockBarcode;
                detRow_Save.ItemRemark3 = "";

                // After the normalisation at the top of the loop, each of these stores the request
                // value. An empty MatchType or document number ends up as "" either way.
                if (!string.IsNullOrEmpty(detRow.MatchIsActive)) { detRow_Save.MatchIsActive = detRow.MatchIsActive; } else { detRow_Save.MatchIsActive = "N"; }
                if (!string.IsNullOrEmpty(detRow.MatchType)) { detRow_Save.MatchType = detRow.MatchType; } else { detRow_Save.MatchType = ""; }
                if (!string.IsNullOrEmpty(detRow.MatchDocumentNo)) { detRow_Save.MatchDocumentNo = detRow.MatchDocumentNo; } else { detRow_Save.MatchDocumentNo = ""; }
                // MatchItemNo is copied as sent. It is only checked when MatchIsActive is "Y",
                // where it is passed to the match procedure.
                detRow_Save.MatchItemNo = detRow.MatchItemNo;




                // Same as supplier invoice
                detRow_Save.EInvoiceItemDescription = detRow.ItemRemark1.Length <= 300 ? detRow.ItemRemark1 : detRow.ItemRemark1.Substring(0, 300);
                // The description keeps at most 300 characters of ItemRemark1, so a 350-character
                // remark is cut to its first 300.
                detRow_Save.EInvoiceItemUnitPrice = detRow_Save.ItemUnitPriceWithoutGST;
                // The e-invoice tax rate and tax amount are zero, in line with the zero GST on the
                // line.
                detRow_Save.EInvoiceItemTaxRate = 0;
                detRow_Save.EInvoiceItemTaxAmount = 0;
                // The subtotal is the gross before discount and the excluding-tax total is after
                // discount. For gross 60, discount 5 and total 55 they are 60 and 55.
                detRow_Save.EInvoiceItemSubTotal = detRow_Save.ItemGrossTotalWithoutGST;
                detRow_Save.EInvoiceItemTotalExcludingTax = detRow_Save.ItemTotalPriceWithoutGST;
                // The quantity is copied from the request. For example, UOM "CARTON" is stored as
                // "CARTO" in the measurement field on the next line.
                detRow_Save.EInvoiceItemQuantity = detRow.ItemQuantity;
                // The UOM is cut to at most 5 characters for the e-invoice measurement field.
                detRow_Save.EInvoiceItemMeasurement = detRow.AcStockUOMID.Length <= 5 ? detRow.AcStockUOMID : detRow.AcStockUOMID.Substring(0, 5);
                detRow_Save.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;
                // Order of preference is the stock item's value, then the request line's value,
                // then a fixed default. For non-stock lines the placeholder holds nulls, so the
                // request value is used.
                detRow_Save.AcEInvoiceItemTaxTypeID = validationStockItem?.FirstOrDefault()?.AcEInvoiceItemTaxTypeID ?? detRow?.AcEInvoiceItemTaxTypeID ?? "06";
                // For example, a stock row with no classification and a request line with none
                // gives "022". A stock row that has a value wins over the request.
                detRow_Save.AcEInvoiceItemClassificationID = validationStockItem?.FirstOrDefault()?.AcEInvoiceItemClassificationID ?? detRow?.AcEInvoiceItemClassificationID ?? "022";

                // Only lines that passed Validate reach this point, so the list holds accepted
                // lines only.
                detailList_Save.Add(detRow_Save);
            }





            // Validator for header & detail (field from header tab)
            var qAcCreditNoteSimpleValidation = new SupplierCreditNoteSimpleValidator();

            // Get Outstanding document
            var qListAcCreditNoteMatchDocSelectionView = Db.SqlList<pfapi70110GetSupplierOutstandingDocumentListing>("EXEC dbo.pfapi70110GetSupplierOutstandingDocumentListing @AcSupplierID, @AcCurrencyID, @strAcCompanyID", new
            {
                AcSupplierID = docHeader_Save.AcSupplierID,
                AcCurrencyID = docHeader_Save.AcCurrencyID,
                strAcCompanyID = acCompanyID
            });




            Int32 lineCount = 0;
            foreach (var detRow in knockOffDetailList)
            {
                // Get Match Document (if any) from Outstanding list result
                var matchDoc = qListAcCreditNoteMatchDocSelectionView.Where(x => x.MatchDocumentNo == detRow.MatchDocumentNo && x.MatchType == detRow.MatchType).FirstOrDefault();

                // No matching outstanding document queues MatchDocumentNotExists, and the amount
                // checks are skipped for that line.
                if (matchDoc == null)
                {
                    additionalValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("MatchDocumentNo");
                        var errorMsg = string.Format("Outstanding document number not exists. Match Type: {0}; Match Doucment Number: {1}", detRow.MatchType, detRow.MatchDocumentNo);
                        var validationFailure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "MatchDocumentNotExists"); // Last ErrorCode for view_model
                        context.AddFailure(validationFailure);
                    });
                }
                else
                {
                    // Match Doc Validation
                    if (detRow.ItemCurrencyAppliedAmount > matchDoc.ItemCurrencyBalanceAmount)
                    {
                        additionalValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("ItemCurrencyAppliedAmount");
                            var errorMsg = string.Format("Applied amount shouldn't greater than outstanding amount. Match Type: {0}; Match Doucment Number: {1}; Balance Amount: {2:n2}", detRow.MatchType, detRow.MatchDocumentNo, matchDoc.ItemCurrencyBalanceAmount);
                            var validationFailure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "AppliedAmountViolation"); // Last ErrorCode for view_model
                            context.AddFailure(validationFailure);
                        });
                    }

                    // Exact equality detects that the outstanding document changed after the
                    // client loaded it, so the client is asked to refresh.
                    if (detRow.ItemCurrencyAmount != matchDoc.ItemCurrencyAmount)
                    {
                        additionalValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("ItemCurrencyAmount");
                            var errorMsg = string.Format("Outdated data for ItemCurrencyAmount. Please refresh and submit again. Match Type: {0}; Match Doucment Number: {1}; Item Amount: {2:n2}; Updated Item Amount: {3:n2}", detRow.MatchType, detRow.MatchDocumentNo, detRow.ItemCurrencyAmount, matchDoc.ItemCurrencyAmount);
                            var validationFailure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "OutdatedData"); // Last ErrorCode for view_model
                            context.AddFailure(validationFailure);
                        });
                    }
                }


                // As with the detail lines, the first failing settlement line stops processing
                // before anything is saved.
                resultHeader = additionalValidator.Validate(request.SupplierCreditNote);

                if (!resultHeader.IsValid)
                {
                    throw resultHeader.ToException();
                }

                // Add to children object
                var detRow_Save = new AcSupCreditNoteAs();
                // Settlement rows also get new GUID keys and link to the header by the credit note
                // number.
                detRow_Save.AcSupCreditNoteAsID = System.Guid.NewGuid().ToString();
                detRow_Save.AcSupCreditNoteMID = docHeader.AcSupCreditNoteMID;

                detRow_Save.ItemNo = detRow.ItemNo;

                // Settlement rows take their item and GST accounts from company settings only,
                // with no per-stock override.
                detRow_Save.AccountNoItem = acCompanySystemSettingResult[0].AccountNoSalesReturn;
                detRow_Save.AccountNoGST = acCompanySystemSettingResult[0].AccountNoGSTOutputControl;

                detRow_Save.ItemDisplaySeq = detRow.ItemNo;
                detRow_Save.MatchType = detRow.MatchType;
                detRow_Save.MatchDocumentNo = detRow.MatchDocumentNo;
                // matchDoc cannot be null here. A missing match added a failing rule, and Validate
                // above threw.
                detRow_Save.MatchDocumentDate = matchDoc.MatchDocumentDate;
                detRow_Save.MatchReferenceNumber = matchDoc.MatchReferenceNumber;
                // Document date, reference number, term, currency rate and location come from the
                // outstanding listing, not the request.
                detRow_Save.AcTermID = matchDoc.AcTermID;
                detRow_Save.ItemRemark1 = detRow.ItemRemark1;
                detRow_Save.ItemRemark2 = "";

                // Autogenerated field
                detRow_Save.CreateBy = user;
                detRow_Save.CreateDate = DateTime.Now;
                detRow_Save.EditBy = user;
                detRow_Save.EditDate = DateTime.Now;
                detRow_Save.Stamp = 0;

                detRow_Save.ItemCurrencyRate = 1;
                // This equals the request's amount, because any difference was rejected by the
                // outdated-data check above.
                detRow_Save.ItemCurrencyAmount = matchDoc.ItemCurrencyAmount;
                detRow_Save.ItemCurrencyAppliedAmount = detRow.ItemCurrencyAppliedAmount;
                // For example, an amount of 500.00 with 200.00 applied leaves 300.00.
                detRow_Save.ItemCurrencyBalanceAmount = matchDoc.ItemCurrencyAmount - detRow.ItemCurrencyAppliedAmount;
                // Exchange gain and loss are zero, in line with the rate of 1.
                detRow_Save.ItemExchangeGainAmount = 0;
                detRow_Save.ItemExchangeLossAmount = 0;
                detRow_Save.ItemExchangeGainLossAmount = 0;
                detRow_Save.AcTaxIDRealizedGainLoss = "";
                detRow_Save.MatchDocumentCurrencyRate = matchDoc.MatchDocumentCurrencyRate;
                detRow_Save.MatchDocumentAcLocationID = matchDoc.MatchDocumentAcLocationID;
                // ItemAmount, ItemAppliedAmount and ItemBalanceAmount are copied from the request
                // line, while ItemCurrencyBalanceAmount above is computed.
                detRow_Save.ItemAmount = detRow.ItemCurrencyAmount;
                detRow_Save.ItemAppliedAmount = detRow.ItemCurrencyAppliedAmount;
                detRow_Save.ItemBalanceAmount = detRow.ItemCurrencyBalanceAmount;

                // Added only after the line passed Validate, in the same order as the request.
                knockOffDetailList_Save.Add(detRow_Save);

                lineCount++;
            }


            // Update overallDocOB total from detail
            docHeader_Save.DocumentItemCurrencyAppliedAmount = 0;

            // The guard keeps the applied total at 0 when there are no settlement lines.
            if (knockOffDetailList_Save.Count > 0) { docHeader_Save.DocumentItemCurrencyAppliedAmount = knockOffDetailList_Save.Sum(item => item.ItemCurrencyAppliedAmount); }


            // Document Total start
            docHeader_Save.DocumentUnappliedCurrencyAmount = docHeader_Save.DocumentFinalAmount - docHeader_Save.DocumentItemCurrencyAppliedAmount;
            // Document and currency forms of the applied and unapplied amounts are equal because
            // the rate is 1. For example, a final amount of 99.98 with 50.00 applied leaves 49.98
            // unapplied.
            docHeader_Save.DocumentItemAppliedAmount = docHeader_Save.DocumentItemCurrencyAppliedAmount;
            docHeader_Save.DocumentUnappliedAmount = docHeader_Save.DocumentUnappliedCurrencyAmount;



            // Save all (header & details) with a transaction
            var trans = Db.OpenTransaction();
            // Save inserts or updates each object by its primary key on the connection the
            // transaction was opened on, so all writes commit or roll back together.
            try
            {
                // The header is saved first, then the detail rows, then the settlement rows.
                Db.Save(docHeader_Save);

                foreach (var detRow_Save in detailList_Save)
                {
                    Db.Save(detRow_Save);
                }

                foreach (var detRow_Save in knockOffDetailList_Save)
                {
                    Db.Save(detRow_Save);
                }

                // Once committed, these rows stay even if a posting step fails later.
                trans.Commit();
            }
            catch (Exception ex)
            {
                // Rolls back first, then reports the failure through the validator with the
                // exception message. Earlier rules all passed, so only this new rule fails.
                trans.Rollback();

                // The message joins the document number and the exception message with two line
                // breaks between them.
                additionalValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var errorMsg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupCreditNoteMID, Environment.NewLine, ex.Message);
                    var validationFailure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "DocumentSaving"); // Last ErrorCode for view_model
                    context.AddFailure(validationFailure);
                });

                // The rule just added adds a failure when it runs, so this throws and the posting
                // stage is not reached after a failed save.
                resultHeader = additionalValidator.Validate(request.SupplierCreditNote);

                if (!resultHeader.IsValid)
                {
                    throw resultHeader.ToException();
                }
            }




            // Posting stage
            String strPostingSteps = "";

            // Posting runs after the commit. A failure here therefore leaves the saved document in
            // place and reports only the stage reached.
            try
            {
                // Each step records its stage name before it runs, so the error message names the
                // step that threw.
                strPostingSteps = "Posting State";
                // Posting RESET State
                var pfPostCusCreditNotePostingStateDbCommand = Db.CreateCommand();
                // Called with 'RESET' ahead of every other posting procedure. The steps run one
                // after another in this order on the document number.
                pfPostCusCreditNotePostingStateDbCommand.CommandText = "EXEC dbo.pfPostCusCreditNotePostingState @DocumentNumber, 'RESET'";
                // Each posting command takes the credit note number as @DocumentNumber.
                pfPostCusCreditNotePostingStateDbCommand.CommandType = CommandType.Text;
                pfPostCusCreditNotePostingStateDbCommand.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                // ExecNonQuery runs the command. Its affected-row count is not used.
                pfPostCusCreditNotePostingStateDbCommand.ExecNonQuery();



                // Matching runs right after the state reset and before the e-invoice, statement,
                // GST and account steps.
                strPostingSteps = "Posting Matching";
                // Knock Off Doc Posting
                var pfPostCusCreditNoteMatchingDbCommand = Db.CreateCommand();
                pfPostCusCreditNoteMatchingDbCommand.CommandText = "EXEC dbo.pfPostCusCreditNoteMatching @DocumentNumber";
                pfPostCusCreditNoteMatchingDbCommand.CommandType = CommandType.Text;
                pfPostCusCreditNoteMatchingDbCommand.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                pfPostCusCreditNoteMatchingDbCommand.ExecNonQuery();



                strPostingSteps = "Posting EInvoice";
                var pfPostSupCreditNoteEInvoiceDbCommand = Db.CreateCommand();
                pfPostSupCreditNoteEInvoiceDbCommand.CommandText = "EXEC dbo.pfPostSupCreditNoteEInvoice @DocumentNumber";
                pfPostSupCreditNoteEInvoiceDbCommand.CommandType = CommandType.Text;
                pfPostSupCreditNoteEInvoiceDbCommand.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                // This step calls ExecuteNonQuery on the command directly, where the other steps
                // use ExecNonQuery. Both execute the command.
                pfPostSupCreditNoteEInvoiceDbCommand.ExecuteNonQuery();



                // Each step is a separate call. A throw stops the chain, so the steps after it do
                // not run for this document.
                strPostingSteps = "Posting Statement";
                // Posting to Statement
                var pfPostCusCreditNoteToStatementDbCommand = Db.CreateCommand();
                pfPostCusCreditNoteToStatementDbCommand.CommandText = "EXEC dbo.pfPostCusCreditNoteToStatement @DocumentNumber";
                pfPostCusCreditNoteToStatementDbCommand.CommandType = CommandType.Text;
                pfPostCusCreditNoteToStatementDbCommand.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                pfPostCusCreditNoteToStatementDbCommand.ExecNonQuery();



                // GST posting follows the statement step and comes before account posting.
                strPostingSteps = "Posting GST";
                // Posting GST
                var pfPostCusCreditNoteGSTDbCommand = Db.CreateCommand();
                pfPostCusCreditNoteGSTDbCommand.CommandText = "EXEC dbo.pfPostCusCreditNoteGST @DocumentNumber";
                pfPostCusCreditNoteGSTDbCommand.CommandType = CommandType.Text;
                pfPostCusCreditNoteGSTDbCommand.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                pfPostCusCreditNoteGSTDbCommand.ExecNonQuery();




                // Account posting follows GST and comes before member points and stock.
                strPostingSteps = "Posting Account";
                // Posting to ACCOUNT
                var pfPostCusCreditNoteAccountDbCommand = Db.CreateCommand();
                pfPostCusCreditNoteAccountDbCommand.CommandText = "EXEC dbo.pfPostCusCreditNoteAccount @DocumentNumber";
                pfPostCusCreditNoteAccountDbCommand.CommandType = CommandType.Text;
                pfPostCusCreditNoteAccountDbCommand.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                pfPostCusCreditNoteAccountDbCommand.ExecNonQuery();




                // Member points are posted between the account and stock steps.
                strPostingSteps = "Posting Member Point";
                var pfPostCusCreditNoteMemberPointDbCommand = Db.CreateCommand();
                pfPostCusCreditNoteMemberPointDbCommand.CommandText = "EXEC dbo.pfPostCusCreditNoteMemberPoint @DocumentNumber";
                pfPostCusCreditNoteMemberPointDbCommand.CommandType = CommandType.Text;
                pfPostCusCreditNoteMemberPointDbCommand.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                pfPostCusCreditNoteMemberPointDbCommand.ExecNonQuery();



                // Stock is posted before the auto BOM step, which is the last in the chain.
                strPostingSteps = "Posting Stock";
                // Posting to Stock Module
                var pfPostCusCreditNoteStockDbCommand = Db.CreateCommand();
                pfPostCusCreditNoteStockDbCommand.CommandText = "EXEC dbo.pfPostCusCreditNoteStock @DocumentNumber";
                pfPostCusCreditNoteStockDbCommand.CommandType = CommandType.Text;
                pfPostCusCreditNoteStockDbCommand.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                pfPostCusCreditNoteStockDbCommand.ExecNonQuery();




                strPostingSteps = "Posting Stock AUTO BOM";
                // Posting to Stock Module (auto BOM)
                var pfPostCusCreditNoteStockAutoBOMDbCommand = Db.CreateCommand();
                pfPostCusCreditNoteStockAutoBOMDbCommand.CommandText = "EXEC dbo.pfPostCusCreditNoteStockAutoBOM @DocumentNumber";
                pfPostCusCreditNoteStockAutoBOMDbCommand.CommandType = CommandType.Text;
                pfPostCusCreditNoteStockAutoBOMDbCommand.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                pfPostCusCreditNoteStockAutoBOMDbCommand.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // The stage named in the message is the last one assigned before the throw. For
                // example, a failure inside the GST procedure reports "Posting GST".
                additionalValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var errorMsg = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupCreditNoteMID, Environment.NewLine, ex.Message);
                    var validationFailure = new ValidationFailure(propertyName, errorMsg, docHeader.AcSupCreditNoteMID, "DocumentPosting"); // Last ErrorCode for view_model
                    context.AddFailure(validationFailure);
                });

                resultHeader = additionalValidator.Validate(request.SupplierCreditNote);

                // This throws as in the save branch. The read-back document is returned only when
                // every posting step succeeds.
                if (!resultHeader.IsValid)
                {
                    throw resultHeader.ToException();
                }
            }






            // Returns AcSupCreditNoteMSimple start
            var returnObj = new SupplierCreditNoteSimple();



            // Reads back the stored header and detail rows, not the objects built above.
            // Settlement lines are not part of the response.
            returnObj.DocumentHeader = Db.Single<AcSupCreditNoteMSimple>(x => x.AcSupCreditNoteMID == docHeader.AcSupCreditNoteMID);
            // Details are returned sorted by ItemNo, whatever order they were saved in.
            returnObj.DocumentDetails = Db.Select<AcSupCreditNoteDSimple>(o => o.AcSupCreditNoteMID == docHeader.AcSupCreditNoteMID).OrderBy(p => p.ItemNo).ToList();


            // Returns AcSupCreditNoteMSimple end

            return new CreateSupplierCreditNoteSimpleResponse()
            {
                SupplierCreditNote = returnObj
            };
            // Create end
        }
    }
}
