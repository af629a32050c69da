/*
 * Creates one supplier debit note with foreign-currency amounts through a single authenticated
 * POST handler. The request's own content is validated first, then the database is checked for
 * duplicate keys and for the referenced location and supplier. Company settings, the supplier term
 * and e-invoice profiles are combined with the request to build a header entity and one detail
 * entity per line. Header and lines are saved in one transaction, and a fixed sequence of stored
 * procedures then posts the note. The stored rows are read back as the response, and any failed
 * check ends the request with a validation exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Data;
using ServiceStack;
using ServiceStack.Auth;
using ServiceStack.Configuration;
using ServiceStack.DataAnnotations;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.OrmLite;
using ServiceStack.Text;
using SelreVik.ServiceInterface;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.Types.SupplierDebitNote;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;
using ServiceStack.Messaging;
using System.Net.Http;
using ServiceStack.Redis;
using ServiceStack.Logging;
using SelreVik.ServiceInterface.Helpers;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Only authenticated callers reach this service, and the add handler below also requires a
    /// named permission. The class holds no per-request state of its own; all data passes through
    /// the Db connection supplied by the ServiceStack Service base class.
    /// </summary>
    [Authenticate]
    public class SupplierDebitNotesSimple_Currency_Service : Service
    {
        #region Constant
        private const int PageCount = 20;
        #endregion

        #region POST (Add)
        /// <summary>
        /// The handler runs its steps in order: shape checks, existence checks, building the
        /// header, per-line lookups and building the lines, a transactional save, six posting
        /// procedures, and finally a read-back. Posting runs after the commit, so a posting error
        /// returns a failure while the saved header and lines stay in the database.
        /// </summary>
        [RequiredPermission("SupplierDebitNote-Transaction.ADD")]
        public object Post(CreateSupplierDebitNoteSimple_Currency request)
        {
            #region Variable Declaration
            // Doc Header Detail
            var docHeader = request.SupplierDebitNote.DocumentHeader.ConvertTo<AcSupDebitNoteMSimple_Currency>();
            // ConvertTo maps the request header and lines by property name onto the currency-aware
            // simple types. All later sums and lookups read these copies rather than the request
            // object.
            var docDetails = request.SupplierDebitNote.DocumentDetails.ConvertTo<List<AcSupDebitNoteDSimple_Currency>>();

            // The saved header is filled field by field below rather than mapped from the request,
            // so any column not assigned keeps the entity's default value.
            var objAcSupDebitNoteM = new AcSupDebitNoteM();
            // Holds one detail entity per request line, in request order. Nothing is written to
            // the database until every line has passed its checks.
            var objAcSupDebitNoteD_List = new List<AcSupDebitNoteD>();

            // New Supplier Debit Note Validator
            var validatorSuppliers = new SupplierDebitNoteSimple_Currency_Add_Validator();
            var valresultSuppliers = new ValidationResult();
            // This first pass checks only the request's own content with the add validator. It
            // runs before any database query, so malformed input stops here without touching the
            // database.
            valresultSuppliers = validatorSuppliers.Validate(request.SupplierDebitNote);
            if (!valresultSuppliers.IsValid)
            {
                // ToException wraps all collected failures into one exception, which ServiceStack
                // returns to the caller as a validation error response.
                throw valresultSuppliers.ToException();
            }

            // Add Validator
            var validatorErrors = new SupplierDebitNoteSimple_Currency_Validator();

            // Check Supplier Debit Note ID existing
            var dbSuppDebitNoteExisting = Db.CreateCommand();
            // The query returns 1 when a header with this note ID already exists and returns no
            // row otherwise. ExecuteScalar therefore yields null exactly when the ID is still
            // free.
            dbSuppDebitNoteExisting.CommandText = @"SELECT 1 As Record FROM AcSupDebitNoteM WHERE AcSupDebitNoteMID = @AcSupDebitNoteMID";
            dbSuppDebitNoteExisting.CommandType = CommandType.Text;

            // The value is bound as a named parameter, not built into the SQL text. The same
            // pattern is used for every lookup below.
            var dbSuppDebitNoteExisting_param1 = Db.CreateParam("AcSupDebitNoteMID", docHeader.AcSupDebitNoteMID);
            dbSuppDebitNoteExisting.Parameters.Add(dbSuppDebitNoteExisting_param1);

            var dbSuppDebitNoteExisting_obj = dbSuppDebitNoteExisting.ExecuteScalar();
            if (dbSuppDebitNoteExisting_obj != null)
            {
                // A failed check does not throw here. Instead it attaches a Custom rule to the
                // shared validatorErrors, and that rule always adds a failure. Rules are attached
                // only when a check fails, so the combined Validate call further down is invalid
                // exactly when at least one check failed, and it then reports all of their
                // messages together.
                validatorErrors.RuleFor(r => r).Custom((r, context) =>
                {
                    // The property name is built from the parent property chain with the fixed
                    // suffix IsExists. The duplicate, location and supplier checks therefore all
                    // report under the same key.
                    var propName1 = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errMsg1 = string.Format("Record already exists. Debit Note Number: {0}", docHeader.AcSupDebitNoteMID);
                    // The attempted value is always the note ID. The error code RecordExists
                    // separates duplicate failures from the RecordNotExists failures raised for
                    // missing references.
                    var validationFailure = new ValidationFailure(propName1, errMsg1, docHeader.AcSupDebitNoteMID, "RecordExists");
                    context.AddFailure(validationFailure);
                });
            }

            // Check Supplier ID and Supplier Debit Note No existing
            var dbSupIDSuppDebitNoteNoExisting = Db.CreateCommand();
            // The second duplicate rule stops one supplier from reusing the same supplier invoice
            // number, whatever the note ID is. Example: if supplier S1 already has number D-100
            // stored, a new note with a different ID but the pair S1 and D-100 fails here.
            dbSupIDSuppDebitNoteNoExisting.CommandText = @"SELECT 1 As Record FROM AcSupDebitNoteM WHERE AcSupplierID = @AcSupplierID AND SupplierInvoiceNumber = @SupplierInvoiceNumber";
            dbSupIDSuppDebitNoteNoExisting.CommandType = CommandType.Text;

            var dbSupIDSuppDebitNoteNoExisting_param1 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID);
            var dbSupIDSuppDebitNoteNoExisting_param2 = Db.CreateParam("SupplierInvoiceNumber", docHeader.SupplierInvoiceNumber);
            dbSupIDSuppDebitNoteNoExisting.Parameters.Add(dbSupIDSuppDebitNoteNoExisting_param1);
            dbSupIDSuppDebitNoteNoExisting.Parameters.Add(dbSupIDSuppDebitNoteNoExisting_param2);

            var dbSupIDSuppDebitNoteNoExisting_obj = dbSupIDSuppDebitNoteNoExisting.ExecuteScalar();
            if (dbSupIDSuppDebitNoteNoExisting_obj != null)
            {
                validatorErrors.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName1 = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    // The message carries both key values, so the caller can see which supplier
                    // and number pair collided.
                    var errMsg1 = string.Format("Record already exists. Supplier ID: {0}; Supplier Debit Note Number: {1}", docHeader.AcSupplierID, docHeader.SupplierInvoiceNumber);
                    var validationFailure = new ValidationFailure(propName1, errMsg1, docHeader.AcSupDebitNoteMID, "RecordExists");
                    context.AddFailure(validationFailure);
                });
            }

            // Check Location ID existing
            var dbLocationExisting = Db.CreateCommand();
            // Unlike the two duplicate checks above, this check fails on a missing row: a null
            // from ExecuteScalar means the location is unknown.
            dbLocationExisting.CommandText = @"SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbLocationExisting.CommandType = CommandType.Text;

            var dbLocationExisting_param1 = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            dbLocationExisting.Parameters.Add(dbLocationExisting_param1);

            var dbLocationExisting_obj = dbLocationExisting.ExecuteScalar();
            if (dbLocationExisting_obj == null)
            {
                validatorErrors.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName1 = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errMsg1 = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var validationFailure = new ValidationFailure(propName1, errMsg1, docHeader.AcSupDebitNoteMID, "RecordNotExists");
                    context.AddFailure(validationFailure);
                });
            }

            // Check Supplier existing
            var dbSupExisting = Db.CreateCommand();
            // The supplier must exist. Its ID is used again below to read the payment term and the
            // supplier's e-invoice profile.
            dbSupExisting.CommandText = @"SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            dbSupExisting.CommandType = CommandType.Text;

            var dbSupExisting_param1 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID);
            dbSupExisting.Parameters.Add(dbSupExisting_param1);

            var dbSupExisting_obj = dbSupExisting.ExecuteScalar();
            if (dbSupExisting_obj == null)
            {
                validatorErrors.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName1 = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errMsg1 = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                    var validationFailure = new ValidationFailure(propName1, errMsg1, docHeader.AcSupDebitNoteMID, "RecordNotExists");
                    context.AddFailure(validationFailure);
                });
            }

            // Check All Existing
            valresultSuppliers = validatorErrors.Validate(request.SupplierDebitNote);
            // All four database checks are reported together in one response. Nothing has been
            // written yet, so throwing here leaves the database unchanged.
            if (!valresultSuppliers.IsValid)
            {
                throw valresultSuppliers.ToException();
            }

            // Get System Setting and Supplier Term
            var paramAcLocationID_GetCompanySettingTask = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);
            string tmpAcCompanyID = Db.Scalar<string>
                (@"SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", paramAcLocationID_GetCompanySettingTask);
            // This is the audit user name written to CreateBy and EditBy on the header and on
            // every line.
            string tmpPostedBy = "WEB API";

            // Get System Setting
            List<AcCompanySystemSetting> companySettingList = null;
            var paramAcCompanyID_GetCompanySettingTask = Db.CreateParam("AcCompanyID", tmpAcCompanyID, dbType: DbType.String);
            // Only the listed columns are read, so every other setting property keeps its default.
            // The code below reads element 0 of this list with no length check, so a company
            // without a settings row stops with an index exception before anything is saved.
            companySettingList = Db.SqlList<AcCompanySystemSetting>
                (@"SELECT 
                   AcCompanyID, 
                   AccountNoTradeDebtorControl, 
                   AccountNoPurchase, 
                   AccountNoGSTInputControl, 
                   AccountNoPurchaseReturn, 
                   AccountNoPurchaseTax, 
                   AccountNoPurchaseDiscount,
                   AccountNoGSTOutputControl,
                   AcAccountDepartmentID,
                   AcAccountJobID,
                   EInvoiceMYSConsolidateByDaysAfterMonth
                   FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", paramAcCompanyID_GetCompanySettingTask);

            // Get Supplier Term
            List<AcSupplier> supplierObj = null;
            var paramAcSupplierID_GetCompanySettingTask2 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, dbType: DbType.String);
            // Only the term is used from this row. Reading element 0 is safe from index errors
            // because the supplier existence check above has already confirmed that the row
            // exists.
            supplierObj = Db.SqlList<AcSupplier>
                (@"SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", paramAcSupplierID_GetCompanySettingTask2);
            #endregion

            #region Insert into Table

            // Department and job come from the company settings and are copied again onto each
            // line below, so the header and its lines always agree on them.
            objAcSupDebitNoteM.AcAccountDepartmentID = companySettingList[0].AcAccountDepartmentID;
            objAcSupDebitNoteM.AcAccountJobID = companySettingList[0].AcAccountJobID;
            objAcSupDebitNoteM.AcCompanyID = tmpAcCompanyID;
            // Ledger accounts for the header come from the company settings: discount and tax use
            // the purchase-side columns, and the trade account uses the settings column
            // AccountNoTradeDebtorControl. Each line gets its own item and GST accounts later in
            // the loop.
            objAcSupDebitNoteM.AccountNoDiscount = companySettingList[0].AccountNoPurchaseDiscount;
            objAcSupDebitNoteM.AccountNoTax = companySettingList[0].AccountNoPurchaseTax;
            objAcSupDebitNoteM.AccountNoTrade = companySettingList[0].AccountNoTradeDebtorControl;
            // Currency and rate come from the request header, not from the supplier record. The
            // rate is used below only to convert the cent balance into local currency.
            objAcSupDebitNoteM.AcCurrencyID = docHeader.AcCurrencyID;
            objAcSupDebitNoteM.AcSupDebitNoteMID = docHeader.AcSupDebitNoteMID;
            objAcSupDebitNoteM.AcSupplierID = docHeader.AcSupplierID;
            objAcSupDebitNoteM.AcLocationID = docHeader.AcLocationID;
            objAcSupDebitNoteM.SupplierInvoiceNumber = docHeader.SupplierInvoiceNumber;
            objAcSupDebitNoteM.AcTermID= supplierObj[0].AcTermID;
            objAcSupDebitNoteM.CreateBy = tmpPostedBy = "WEB API";
            objAcSupDebitNoteM.CreateDate = DateTime.Now;
            objAcSupDebitNoteM.CurrencyRate = docHeader.CurrencyRate;


            // The document date is cut to midnight. The time part of the requested date is dropped
            // here and appears again only in EInvoiceDateTime, which adds the server's current
            // time of day.
            objAcSupDebitNoteM.GSTDocumentDate = docHeader.DocumentDate.Date;
            objAcSupDebitNoteM.AcPurchaseGroupMID = "SYSTEM";
            // The reference to the supplier invoice being adjusted is copied directly from the
            // request.
            objAcSupDebitNoteM.AcSupInvoiceMID = docHeader.AcSupInvoiceMID;
            objAcSupDebitNoteM.DocumentReason = string.Empty;

            // Document totals are plain sums of the amounts sent on each line; line values are not
            // recomputed from price and quantity. Example: two lines with gross 100 and 50 and
            // discounts 10 and 0 give a gross total of 150 and a discount total of 10.
            objAcSupDebitNoteM.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            objAcSupDebitNoteM.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            objAcSupDebitNoteM.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            // There is no document-level discount and no tax on this path, so the net amount
            // equals the summed line total price.
            objAcSupDebitNoteM.DocumentNetAmount = objAcSupDebitNoteM.DocumentItemTotalPrice;

            objAcSupDebitNoteM.DocumentCentBalance = docHeader.DocumentCentBalance;
            // The final amount adds the rounding adjustment to the net amount. Example: a net of
            // 140.00 with a cent balance of 0.02 gives a final amount of 140.02.
            objAcSupDebitNoteM.DocumentFinalAmount = objAcSupDebitNoteM.DocumentNetAmount + objAcSupDebitNoteM.DocumentCentBalance;
            objAcSupDebitNoteM.DocumentDate = docHeader.DocumentDate.Date;
            objAcSupDebitNoteM.DocumentDiscountAmount = 0;
            objAcSupDebitNoteM.DocumentDiscountType = "";
            // No tax is applied on this path, so every WithGST and WithoutGST pair holds the same
            // value and all GST amounts are zero.
            objAcSupDebitNoteM.DocumentItemDiscountAmountWithGST = objAcSupDebitNoteM.DocumentItemDiscountTotal;
            objAcSupDebitNoteM.DocumentItemDiscountAmountWithoutGST = objAcSupDebitNoteM.DocumentItemDiscountTotal;
            objAcSupDebitNoteM.DocumentItemGrossTotalWithGST = objAcSupDebitNoteM.DocumentItemGrossTotal;
            objAcSupDebitNoteM.DocumentItemGrossTotalWithoutGST = objAcSupDebitNoteM.DocumentItemGrossTotal;
            objAcSupDebitNoteM.DocumentItemGSTAmount = 0;
            objAcSupDebitNoteM.DocumentItemLocalGSTAmount = 0;
            objAcSupDebitNoteM.DocumentItemTotalPriceWithGST = objAcSupDebitNoteM.DocumentItemTotalPrice;
            objAcSupDebitNoteM.DocumentItemTotalPriceWithoutGST = objAcSupDebitNoteM.DocumentItemTotalPrice;

            // Local-currency totals are summed from the local amounts sent on each line, not
            // converted from the foreign totals with the header rate. Whether they match
            // CurrencyRate therefore depends on what the caller sends.
            objAcSupDebitNoteM.DocumentLocalItemDiscountTotalWithGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            objAcSupDebitNoteM.DocumentLocalItemDiscountTotalWithoutGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            objAcSupDebitNoteM.DocumentLocalItemGrossTotal = docDetails.Sum(item => item.ItemLocalGrossTotal);
            objAcSupDebitNoteM.DocumentLocalItemGrossTotalWithGST = objAcSupDebitNoteM.DocumentLocalItemGrossTotal;
            objAcSupDebitNoteM.DocumentLocalItemGrossTotalWithoutGST = objAcSupDebitNoteM.DocumentLocalItemGrossTotal;
            objAcSupDebitNoteM.DocumentLocalItemTotalPrice = docDetails.Sum(item => item.ItemLocalTotalPrice);
            // The local net amount repeats the local total price sum, just as the foreign net
            // amount equals the foreign total price above.
            objAcSupDebitNoteM.DocumentLocalNetAmount = docDetails.Sum(item => item.ItemLocalTotalPrice);

            // The cent balance is the only local figure converted here: the foreign cent balance
            // times the rate, rounded half away from zero to two places. Example: 0.03 at rate
            // 4.4567 gives 0.133701, stored as 0.13. Likewise 0.005 at rate 3 gives 0.015, stored
            // as 0.02.
            objAcSupDebitNoteM.DocumentLocalCentBalance = Math.Round((docHeader.DocumentCentBalance * docHeader.CurrencyRate), 2, MidpointRounding.AwayFromZero);
            objAcSupDebitNoteM.DocumentLocalDiscountAmount = 0;
            // The local final amount is the local net amount plus the converted cent balance,
            // mirroring how the foreign final amount is built.
            objAcSupDebitNoteM.DocumentLocalFinalAmount = objAcSupDebitNoteM.DocumentLocalNetAmount + objAcSupDebitNoteM.DocumentLocalCentBalance;

            objAcSupDebitNoteM.DocumentNote = "";
            objAcSupDebitNoteM.DocumentRemark = docHeader.DocumentRemark;
            objAcSupDebitNoteM.EditBy = tmpPostedBy = "WEB API";
            objAcSupDebitNoteM.EditDate = DateTime.Now;

            objAcSupDebitNoteM.ExtraRemark1 = docHeader.ExtraRemark1;
            objAcSupDebitNoteM.ExtraRemark2 = docHeader.ExtraRemark2;
            objAcSupDebitNoteM.ExtraRemark3 = docHeader.ExtraRemark3;
            objAcSupDebitNoteM.ExtraRemark4 = docHeader.ExtraRemark4;
            // Flags are stored as Y and N strings. This path always creates an active note with
            // GST, SLT and SVT disabled, which matches the zero tax totals above.
            objAcSupDebitNoteM.IsCancel = "N";
            objAcSupDebitNoteM.IsEnableGST = "N";
            objAcSupDebitNoteM.IsEnableSLT = "N";
            objAcSupDebitNoteM.IsEnableSVT = "N";

            objAcSupDebitNoteM.RefDocumentNo = docHeader.RefDocumentNo;
            objAcSupDebitNoteM.SSTExemptionCertNumber = "";
            objAcSupDebitNoteM.Stamp = 0;
            objAcSupDebitNoteM.AcPurchaseGroupMID = "SYSTEM";

            #region EInvoiceMYS

            // The helper reads e-invoice configuration through the same connection. Its four
            // lookups supply the enablement flag, the consolidation setting, the buyer fields and
            // the supplier fallbacks used below.
            var eInvoiceMYSHelper = new EInvoiceMYSHelper(Db);

            // Enablement depends on the document date as well as the company, so one company can
            // produce notes both with and without consolidation dates.
            var isEnableEInvoiceMYS = eInvoiceMYSHelper.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, tmpAcCompanyID);
            var eInvoiceCompanySystemSettingObj = eInvoiceMYSHelper.GetCompanySystemSetting(tmpAcCompanyID);
            var eInvoiceCompanyObj = eInvoiceMYSHelper.GetAcCompany(tmpAcCompanyID);
            // The supplier's e-invoice profile is the fallback source for every supplier field
            // below and also supplies the e-invoice currency.
            var eInvoiceSupplierObj = eInvoiceMYSHelper.GetAcSupplier(docHeader.AcSupplierID);

            // Check if useTransactionSupplierElement
            var useTransactionSupplierElement = docHeader.IsUseTransactionSupplierElement;

            // The boolean result is stored in its Y or N string form.
            objAcSupDebitNoteM.IsEnableEInvoiceMYS = eInvoiceMYSHelper.BooleanToStringYN(isEnableEInvoiceMYS);
            // Notes created here are never marked as consolidated and carry an empty consolidated
            // document number.
            objAcSupDebitNoteM.IsConsolidatedEInvoice = "N";
            objAcSupDebitNoteM.EInvoiceDocumentNumber_Consolidated = string.Empty;

            // When the caller sends one of the three known flow values, it is kept: the two
            // submit-bound flows get type 13 and document tax type 06, and Not Applicable gets NA
            // with an empty tax type. Any other value, including null or different casing, falls
            // to the final branch, which decides the flow from the supplier profile.
            if (docHeader.AcEInvoiceDocumentFlowID == "Open")
            {
                objAcSupDebitNoteM.AcEInvoiceDocumentFlowID = "Open";
                objAcSupDebitNoteM.AcEInvoiceDocumentTypeID = "13"; // Default to Supplier Debit Note Type
                objAcSupDebitNoteM.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Ready to Submit")
            {
                objAcSupDebitNoteM.AcEInvoiceDocumentFlowID = "Ready to Submit";
                objAcSupDebitNoteM.AcEInvoiceDocumentTypeID = "13"; // Default to Supplier Debit Note Type
                objAcSupDebitNoteM.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Not Applicable")
            {
                objAcSupDebitNoteM.AcEInvoiceDocumentFlowID = "Not Applicable";
                objAcSupDebitNoteM.AcEInvoiceDocumentTypeID = "NA";
                objAcSupDebitNoteM.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else
            {
                // By default, only a supplier whose self-billed flag is exactly Y gets a Ready to
                // Submit flow. Any other value, including null, gives Not Applicable.
                if (eInvoiceSupplierObj.EInvoiceIsSelfBilledSupplier != "Y")
                {
                    objAcSupDebitNoteM.AcEInvoiceDocumentFlowID = "Not Applicable";
                    objAcSupDebitNoteM.AcEInvoiceDocumentTypeID = "NA";
                    objAcSupDebitNoteM.AcEInvoiceItemTaxTypeID_Document = string.Empty;
                }
                else
                {
                    objAcSupDebitNoteM.AcEInvoiceDocumentFlowID = "Ready to Submit";
                    objAcSupDebitNoteM.AcEInvoiceDocumentTypeID = "13"; // Default to Supplier Debit Note Type
                    objAcSupDebitNoteM.AcEInvoiceItemTaxTypeID_Document = "06";
                }
            }

            //
            // Consolidated By Days
            // Example
            //   DocumentDate : 2025-01-01
            //   Valid Submit : 2025-02-07
            //

            if (isEnableEInvoiceMYS)
            {
                var eligibleSubmitDateFrom = new DateTime();
                var eligibleSubmitDateTo = new DateTime();
                var scheduledSubmitDate = new DateTime();

                #region Set Date

                // The eligible window runs from the document date to the 7th of the following
                // month. The scheduled date is the first of the following month plus the
                // configured day count minus one. Example: a note dated the 15th with a setting of
                // 10 gets From as the 15th, To as the 7th of the next month and Scheduled as the
                // 10th of the next month.
                var tmpFirstDate = docHeader.DocumentDate.Date;
                // AddMonths followed by forcing day 1 always reaches a valid date. A note on the
                // 31st first moves to the last day of the next month, which may be shorter, and is
                // then reset to that month's first day.
                var tmpNextMonth = tmpFirstDate.AddMonths(1);
                var tmpNextMonthDate = new DateTime(tmpNextMonth.Year, tmpNextMonth.Month, 1);

                eligibleSubmitDateFrom = tmpFirstDate;
                eligibleSubmitDateTo = new DateTime(tmpNextMonthDate.Year, tmpNextMonthDate.Month, 7);
                // A setting of 1 schedules the first of the next month, and a setting of 0
                // schedules the last day of the document's own month.
                scheduledSubmitDate = tmpNextMonthDate.AddDays(companySettingList[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);

                // These three dates are written only when e-invoicing is enabled; otherwise the
                // fields keep the entity's defaults.
                objAcSupDebitNoteM.ConsolidatedEInvoiceEligibleSubmitDateFrom = eligibleSubmitDateFrom;
                objAcSupDebitNoteM.ConsolidatedEInvoiceEligibleSubmitDateTo = eligibleSubmitDateTo;
                objAcSupDebitNoteM.ConsolidatedEInvoiceScheduledSubmitDate = scheduledSubmitDate;

                #endregion
            }

            //
            // Supplier Information
            //
            if (!useTransactionSupplierElement)
            {
                // On the profile path, every supplier field comes from the supplier's stored
                // e-invoice profile, with fixed fallbacks for empty values. The supplier fields in
                // the request are not read on this path.
                objAcSupDebitNoteM.EInvoiceRegName_Supplier = eInvoiceSupplierObj.EInvoiceRegName;
                objAcSupDebitNoteM.EInvoiceRegTIN_Supplier = eInvoiceSupplierObj.EInvoiceRegTIN;
                // An empty TIN is replaced by the same fixed fallback TIN that the override path
                // uses.
                if (string.IsNullOrEmpty(objAcSupDebitNoteM.EInvoiceRegTIN_Supplier))
                {
                    objAcSupDebitNoteM.EInvoiceRegTIN_Supplier = "EI00000000010";
                }
                objAcSupDebitNoteM.EInvoiceRegNumber_Supplier = eInvoiceSupplierObj.EInvoiceRegNumber;
                objAcSupDebitNoteM.EInvoiceSupplierIsMalaysian = eInvoiceSupplierObj.EInvoiceIsMalaysian;
                objAcSupDebitNoteM.EInvoiceSupplierRegType = eInvoiceSupplierObj.EInvoiceRegType;
                // Only the registration number that matches the profile's type is filled, and an
                // empty typed number falls back to the general registration number. An empty type,
                // or a type outside these four, leaves all four typed fields unset.
                if (objAcSupDebitNoteM.EInvoiceSupplierRegType == "NRIC")
                {
                    objAcSupDebitNoteM.EInvoiceSupplierRegNumber_NRIC = eInvoiceSupplierObj.EInvoiceRegNumber_NRIC;
                    if (string.IsNullOrEmpty(objAcSupDebitNoteM.EInvoiceSupplierRegNumber_NRIC))
                    {
                        objAcSupDebitNoteM.EInvoiceSupplierRegNumber_NRIC = objAcSupDebitNoteM.EInvoiceRegNumber_Supplier;
                    }
                }
                else if (objAcSupDebitNoteM.EInvoiceSupplierRegType == "BRN")
                {
                    objAcSupDebitNoteM.EInvoiceSupplierRegNumber_BRN = eInvoiceSupplierObj.EInvoiceRegNumber_BRN;
                    if (string.IsNullOrEmpty(objAcSupDebitNoteM.EInvoiceSupplierRegNumber_BRN))
                    {
                        objAcSupDebitNoteM.EInvoiceSupplierRegNumber_BRN = objAcSupDebitNoteM.EInvoiceRegNumber_Supplier;
                    }
                }
                else if (objAcSupDebitNoteM.EInvoiceSupplierRegType == "PASSPORT")
                {
                    objAcSupDebitNoteM.EInvoiceSupplierRegNumber_PASSPORT = eInvoiceSupplierObj.EInvoiceRegNumber_PASSPORT;
                    if (string.IsNullOrEmpty(objAcSupDebitNoteM.EInvoiceSupplierRegNumber_PASSPORT))
                    {
                        objAcSupDebitNoteM.EInvoiceSupplierRegNumber_PASSPORT = objAcSupDebitNoteM.EInvoiceRegNumber_Supplier;
                    }
                }
                else if (objAcSupDebitNoteM.EInvoiceSupplierRegType == "ARMY")
                {
                    objAcSupDebitNoteM.EInvoiceSupplierRegNumber_ARMY = eInvoiceSupplierObj.EInvoiceRegNumber_ARMY;
                    if (string.IsNullOrEmpty(objAcSupDebitNoteM.EInvoiceSupplierRegNumber_ARMY))
                    {
                        objAcSupDebitNoteM.EInvoiceSupplierRegNumber_ARMY = objAcSupDebitNoteM.EInvoiceRegNumber_Supplier;
                    }
                }

                // When the profile leaves them empty, SST, tourism tax and email fall back to NA,
                // the MSIC code to 00000, and the activity description to Not Applicable.
                objAcSupDebitNoteM.EInvoiceRegSSTNumber_Supplier = eInvoiceSupplierObj.EInvoiceRegSSTNumber;
                if (string.IsNullOrEmpty(objAcSupDebitNoteM.EInvoiceRegSSTNumber_Supplier))
                {
                    objAcSupDebitNoteM.EInvoiceRegSSTNumber_Supplier = "NA";
                }
                objAcSupDebitNoteM.EInvoiceRegTourismTaxRegNumber_Supplier = eInvoiceSupplierObj.EInvoiceRegTourismTaxRegNumber;
                if (string.IsNullOrEmpty(objAcSupDebitNoteM.EInvoiceRegTourismTaxRegNumber_Supplier))
                {
                    objAcSupDebitNoteM.EInvoiceRegTourismTaxRegNumber_Supplier = "NA";
                }
                objAcSupDebitNoteM.EInvoiceRegEmail_Supplier = eInvoiceSupplierObj.EInvoiceRegEmail;
                if (string.IsNullOrEmpty(objAcSupDebitNoteM.EInvoiceRegEmail_Supplier))
                {
                    objAcSupDebitNoteM.EInvoiceRegEmail_Supplier = "NA";
                }
                objAcSupDebitNoteM.AcEInvoiceSupplierMSICID_Supplier = eInvoiceSupplierObj.AcEInvoiceSupplierMSICID;
                if (string.IsNullOrEmpty(objAcSupDebitNoteM.AcEInvoiceSupplierMSICID_Supplier))
                {
                    objAcSupDebitNoteM.AcEInvoiceSupplierMSICID_Supplier = "00000";
                }
                objAcSupDebitNoteM.EInvoiceRegBusinessActivityDescription_Supplier = eInvoiceSupplierObj.EInvoiceRegBusinessActivityDescription;
                if (string.IsNullOrEmpty(objAcSupDebitNoteM.EInvoiceRegBusinessActivityDescription_Supplier))
                {
                    objAcSupDebitNoteM.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable";
                }
                // Address lines are copied as they are, even when empty; only postal zone, city,
                // state and country get fallbacks.
                objAcSupDebitNoteM.EInvoiceAddressLine0_Supplier = eInvoiceSupplierObj.EInvoiceAddressLine0;
                objAcSupDebitNoteM.EInvoiceAddressLine1_Supplier = eInvoiceSupplierObj.EInvoiceAddressLine1;
                objAcSupDebitNoteM.EInvoiceAddressLine2_Supplier = eInvoiceSupplierObj.EInvoiceAddressLine2;
                objAcSupDebitNoteM.EInvoiceAddressPostalZone_Supplier = eInvoiceSupplierObj.EInvoiceAddressPostalZone;
                if (string.IsNullOrEmpty(objAcSupDebitNoteM.EInvoiceAddressPostalZone_Supplier))
                {
                    objAcSupDebitNoteM.EInvoiceAddressPostalZone_Supplier = "NA";
                }
                objAcSupDebitNoteM.EInvoiceAddressCityName_Supplier = eInvoiceSupplierObj.EInvoiceAddressCityName;
                if (string.IsNullOrEmpty(objAcSupDebitNoteM.EInvoiceAddressCityName_Supplier))
                {
                    objAcSupDebitNoteM.EInvoiceAddressCityName_Supplier = "NA";
                }
                // State and country fall back to the fixed codes 17 and MYS when empty, on both
                // paths.
                objAcSupDebitNoteM.AcEInvoiceAddressStateID_Supplier = eInvoiceSupplierObj.AcEInvoiceAddressStateID;
                if (string.IsNullOrEmpty(objAcSupDebitNoteM.AcEInvoiceAddressStateID_Supplier))
                {
                    objAcSupDebitNoteM.AcEInvoiceAddressStateID_Supplier = "17";
                }
                objAcSupDebitNoteM.AcEInvoiceAddressCountryID_Supplier = eInvoiceSupplierObj.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(objAcSupDebitNoteM.AcEInvoiceAddressCountryID_Supplier))
                {
                    objAcSupDebitNoteM.AcEInvoiceAddressCountryID_Supplier = "MYS";
                }
                // The contact number goes through the sanitizer with a ten-zero fallback; how the
                // value is cleaned or shortened is decided inside that helper.
                objAcSupDebitNoteM.EInvoiceRegContactNumber_Supplier = ContactNumberSanitizerHelper.SanitizePhone20
                    (eInvoiceSupplierObj.EInvoiceRegContactNumber, "0000000000");
            }
            else
            {
                // On the override path, each request field wins when it is not null; otherwise the
                // profile value is used, and then the same empty-value fallbacks as the profile
                // path apply. An empty string from the caller counts as supplied, so it replaces
                // the profile value and then triggers the fallback, or is stored as empty where no
                // fallback exists, as for the name.
                if (docHeader.EInvoiceRegName_Supplier != null)
                {
                    objAcSupDebitNoteM.EInvoiceRegName_Supplier = docHeader.EInvoiceRegName_Supplier;
                }
                else
                {
                    objAcSupDebitNoteM.EInvoiceRegName_Supplier = eInvoiceSupplierObj.EInvoiceRegName;
                }

                if (docHeader.EInvoiceRegTIN_Supplier != null)
                {
                    objAcSupDebitNoteM.EInvoiceRegTIN_Supplier = docHeader.EInvoiceRegTIN_Supplier;
                }
                else
                {
                    objAcSupDebitNoteM.EInvoiceRegTIN_Supplier = eInvoiceSupplierObj.EInvoiceRegTIN;
                }
                if (string.IsNullOrEmpty(objAcSupDebitNoteM.EInvoiceRegTIN_Supplier))
                {
                    objAcSupDebitNoteM.EInvoiceRegTIN_Supplier = "EI00000000010";
                }

                if (docHeader.EInvoiceRegNumber_Supplier != null)
                {
                    objAcSupDebitNoteM.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier;
                }
                else
                {
                    objAcSupDebitNoteM.EInvoiceRegNumber_Supplier = eInvoiceSupplierObj.EInvoiceRegNumber;
                }

                if (docHeader.EInvoiceSupplierIsMalaysian != null)
                {
                    objAcSupDebitNoteM.EInvoiceSupplierIsMalaysian = docHeader.EInvoiceSupplierIsMalaysian;
                }
                else
                {
                    objAcSupDebitNoteM.EInvoiceSupplierIsMalaysian = eInvoiceSupplierObj.EInvoiceIsMalaysian;
                }
                // Unlike the profile path, this path defaults an empty Malaysian flag to Y and an
                // empty registration type to NRIC.
                if (string.IsNullOrEmpty(objAcSupDebitNoteM.EInvoiceSupplierIsMalaysian))
                {
                    objAcSupDebitNoteM.EInvoiceSupplierIsMalaysian = "Y";
                }


                if (docHeader.EInvoiceSupplierRegType != null)
                {
                    objAcSupDebitNoteM.EInvoiceSupplierRegType = docHeader.EInvoiceSupplierRegType;
                }
                else
                {
                    objAcSupDebitNoteM.EInvoiceSupplierRegType = eInvoiceSupplierObj.EInvoiceRegType;
                }
                if (string.IsNullOrEmpty(objAcSupDebitNoteM.EInvoiceSupplierRegType))
                {
                    objAcSupDebitNoteM.EInvoiceSupplierRegType = "NRIC";
                }

                if (docHeader.EInvoiceRegNumber_Supplier != null)
                {
                    objAcSupDebitNoteM.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier;
                }
                else
                {
                    objAcSupDebitNoteM.EInvoiceRegNumber_Supplier = eInvoiceSupplierObj.EInvoiceRegNumber;
                }
                // Here the typed number is always the resolved general registration number; the
                // profile's typed numbers are not consulted, unlike on the profile path above.
                if (objAcSupDebitNoteM.EInvoiceSupplierRegType == "NRIC")
                {
                    objAcSupDebitNoteM.EInvoiceSupplierRegNumber_NRIC = objAcSupDebitNoteM.EInvoiceRegNumber_Supplier;
                }
                else if (objAcSupDebitNoteM.EInvoiceSupplierRegType == "BRN")
                {
                    objAcSupDebitNoteM.EInvoiceSupplierRegNumber_BRN = objAcSupDebitNoteM.EInvoiceRegNumber_Supplier;
                }
                else if (objAcSupDebitNoteM.EInvoiceSupplierRegType == "PASSPORT")
                {
                    objAcSupDebitNoteM.EInvoiceSupplierRegNumber_PASSPORT = objAcSupDebitNoteM.EInvoiceRegNumber_Supplier;
                }
                else if (objAcSupDebitNoteM.EInvoiceSupplierRegType == "ARMY")
                {
                    objAcSupDebitNoteM.EInvoiceSupplierRegNumber_ARMY = objAcSupDebitNoteM.EInvoiceRegNumber_Supplier;
                }

                if (docHeader.EInvoiceRegSSTNumber_Supplier != null)
                {
                    objAcSupDebitNoteM.EInvoiceRegSSTNumber_Supplier = docHeader.EInvoiceRegSSTNumber_Supplier;
                }
                else
                {
                    objAcSupDebitNoteM.EInvoiceRegSSTNumber_Supplier = eInvoiceSupplierObj.EInvoiceRegSSTNumber;
                }
                if (string.IsNullOrEmpty(objAcSupDebitNoteM.EInvoiceRegSSTNumber_Supplier))
                {
                    objAcSupDebitNoteM.EInvoiceRegSSTNumber_Supplier = "NA";
                }

                if (docHeader.EInvoiceRegTourismTaxRegNumber_Supplier != null)
                {
                    objAcSupDebitNoteM.EInvoiceRegTourismTaxRegNumber_Supplier = docHeader.EInvoiceRegTourismTaxRegNumber_Supplier;
                }
                else
                {
                    objAcSupDebitNoteM.EInvoiceRegTourismTaxRegNumber_Supplier = eInvoiceSupplierObj.EInvoiceRegTourismTaxRegNumber;
                }
                if (string.IsNullOrEmpty(objAcSupDebitNoteM.EInvoiceRegTourismTaxRegNumber_Supplier))
                {
                    objAcSupDebitNoteM.EInvoiceRegTourismTaxRegNumber_Supplier = "NA";
                }

                if (docHeader.EInvoiceRegEmail_Supplier != null)
                {
                    objAcSupDebitNoteM.EInvoiceRegEmail_Supplier = docHeader.EInvoiceRegEmail_Supplier;
                }
                else
                {
                    objAcSupDebitNoteM.EInvoiceRegEmail_Supplier = eInvoiceSupplierObj.EInvoiceRegEmail;
                }
                if (string.IsNullOrEmpty(objAcSupDebitNoteM.EInvoiceRegEmail_Supplier))
                {
                    objAcSupDebitNoteM.EInvoiceRegEmail_Supplier = "NA";
                }

                if (docHeader.AcEInvoiceSupplierMSICID_Supplier != null)
                {
                    objAcSupDebitNoteM.AcEInvoiceSupplierMSICID_Supplier = docHeader.AcEInvoiceSupplierMSICID_Supplier;
                }
                else
                {
                    objAcSupDebitNoteM.AcEInvoiceSupplierMSICID_Supplier = eInvoiceSupplierObj.AcEInvoiceSupplierMSICID;
                }
                if (string.IsNullOrEmpty(objAcSupDebitNoteM.AcEInvoiceSupplierMSICID_Supplier))
                {
                    objAcSupDebitNoteM.AcEInvoiceSupplierMSICID_Supplier = "00000";
                }

                if (docHeader.EInvoiceRegBusinessActivityDescription_Supplier != null)
                {
                    objAcSupDebitNoteM.EInvoiceRegBusinessActivityDescription_Supplier = docHeader.EInvoiceRegBusinessActivityDescription_Supplier;
                }
                else
                {
                    objAcSupDebitNoteM.EInvoiceRegBusinessActivityDescription_Supplier = eInvoiceSupplierObj.EInvoiceRegBusinessActivityDescription;
                }
                if (string.IsNullOrEmpty(objAcSupDebitNoteM.EInvoiceRegBusinessActivityDescription_Supplier))
                {
                    objAcSupDebitNoteM.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable";
                }

                // The three address lines move as a group. A non-null first line in the request
                // replaces all three, even when the second or third line is null in the request.
                if (docHeader.EInvoiceAddressLine0_Supplier != null)
                {
                    objAcSupDebitNoteM.EInvoiceAddressLine0_Supplier = docHeader.EInvoiceAddressLine0_Supplier;
                    objAcSupDebitNoteM.EInvoiceAddressLine1_Supplier = docHeader.EInvoiceAddressLine1_Supplier;
                    objAcSupDebitNoteM.EInvoiceAddressLine2_Supplier = docHeader.EInvoiceAddressLine2_Supplier;
                }
                else
                {
                    objAcSupDebitNoteM.EInvoiceAddressLine0_Supplier = eInvoiceSupplierObj.EInvoiceAddressLine0;
                    objAcSupDebitNoteM.EInvoiceAddressLine1_Supplier = eInvoiceSupplierObj.EInvoiceAddressLine1;
                    objAcSupDebitNoteM.EInvoiceAddressLine2_Supplier = eInvoiceSupplierObj.EInvoiceAddressLine2;
                }

                if (docHeader.EInvoiceAddressPostalZone_Supplier != null)
                {
                    objAcSupDebitNoteM.EInvoiceAddressPostalZone_Supplier = docHeader.EInvoiceAddressPostalZone_Supplier;
                }
                else
                {
                    objAcSupDebitNoteM.EInvoiceAddressPostalZone_Supplier = eInvoiceSupplierObj.EInvoiceAddressPostalZone;
                }
                if (string.IsNullOrEmpty(objAcSupDebitNoteM.EInvoiceAddressPostalZone_Supplier))
                {
                    objAcSupDebitNoteM.EInvoiceAddressPostalZone_Supplier = "NA";
                }

                if (docHeader.EInvoiceAddressCityName_Supplier != null)
                {
                    objAcSupDebitNoteM.EInvoiceAddressCityName_Supplier = docHeader.EInvoiceAddressCityName_Supplier;
                }
                else
                {
                    objAcSupDebitNoteM.EInvoiceAddressCityName_Supplier = eInvoiceSupplierObj.EInvoiceAddressCityName;
                }
                if (string.IsNullOrEmpty(objAcSupDebitNoteM.EInvoiceAddressCityName_Supplier))
                {
                    objAcSupDebitNoteM.EInvoiceAddressCityName_Supplier = "NA";
                }

                if (docHeader.AcEInvoiceAddressStateID_Supplier != null)
                {
                    objAcSupDebitNoteM.AcEInvoiceAddressStateID_Supplier = docHeader.AcEInvoiceAddressStateID_Supplier;
                }
                else
                {
                    objAcSupDebitNoteM.AcEInvoiceAddressStateID_Supplier = eInvoiceSupplierObj.AcEInvoiceAddressStateID;
                }
                if (string.IsNullOrEmpty(objAcSupDebitNoteM.AcEInvoiceAddressStateID_Supplier))
                {
                    objAcSupDebitNoteM.AcEInvoiceAddressStateID_Supplier = "17";
                }

                if (docHeader.AcEInvoiceAddressCountryID_Supplier != null)
                {
                    objAcSupDebitNoteM.AcEInvoiceAddressCountryID_Supplier = docHeader.AcEInvoiceAddressCountryID_Supplier;
                }
                else
                {
                    objAcSupDebitNoteM.AcEInvoiceAddressCountryID_Supplier = eInvoiceSupplierObj.AcEInvoiceAddressCountryID;
                }
                if (string.IsNullOrEmpty(objAcSupDebitNoteM.AcEInvoiceAddressCountryID_Supplier))
                {
                    objAcSupDebitNoteM.AcEInvoiceAddressCountryID_Supplier = "MYS";
                }

                // The contact number uses a whitespace test instead of the null test used for the
                // other fields. A blank request value therefore falls back to the profile number.
                var rawContact = string.IsNullOrWhiteSpace(docHeader.EInvoiceRegContactNumber_Supplier) ? eInvoiceSupplierObj.EInvoiceRegContactNumber : docHeader.EInvoiceRegContactNumber_Supplier;
                objAcSupDebitNoteM.EInvoiceRegContactNumber_Supplier = ContactNumberSanitizerHelper.SanitizePhone20
                    (rawContact, "0000000000");
            }

            //
            // Buyer Information
            //
            objAcSupDebitNoteM.EInvoiceRegName_Buyer = eInvoiceCompanyObj.EInvoiceRegName;
            // Buyer fields are copied from the company's e-invoice profile with no overrides or
            // fallbacks, so empty profile values stay empty.
            objAcSupDebitNoteM.EInvoiceRegTIN_Buyer = eInvoiceCompanyObj.EInvoiceRegTIN;
            objAcSupDebitNoteM.EInvoiceRegNumber_Buyer = eInvoiceCompanyObj.EInvoiceRegNumber;
            objAcSupDebitNoteM.EInvoiceBuyerIsMalaysian = eInvoiceCompanyObj.EInvoiceIsMalaysian;
            objAcSupDebitNoteM.EInvoiceBuyerRegType = eInvoiceCompanyObj.EInvoiceRegType;
            objAcSupDebitNoteM.EInvoiceBuyerRegNumber_NRIC = eInvoiceCompanyObj.EInvoiceRegNumber_NRIC;
            objAcSupDebitNoteM.EInvoiceBuyerRegNumber_PASSPORT = eInvoiceCompanyObj.EInvoiceRegNumber_PASSPORT;
            objAcSupDebitNoteM.EInvoiceBuyerRegNumber_BRN = eInvoiceCompanyObj.EInvoiceRegNumber_BRN;
            objAcSupDebitNoteM.EInvoiceBuyerRegNumber_ARMY = eInvoiceCompanyObj.EInvoiceRegNumber_ARMY;
            objAcSupDebitNoteM.EInvoiceRegSSTNumber_Buyer = eInvoiceCompanyObj.EInvoiceRegSSTNumber;
            objAcSupDebitNoteM.EInvoiceRegEmail_Buyer = eInvoiceCompanyObj.EInvoiceRegEmail;
            objAcSupDebitNoteM.EInvoiceAddressLine0_Buyer = eInvoiceCompanyObj.EInvoiceAddressLine0;
            objAcSupDebitNoteM.EInvoiceAddressLine1_Buyer = eInvoiceCompanyObj.EInvoiceAddressLine1;
            objAcSupDebitNoteM.EInvoiceAddressLine2_Buyer = eInvoiceCompanyObj.EInvoiceAddressLine2;
            objAcSupDebitNoteM.EInvoiceAddressPostalZone_Buyer = eInvoiceCompanyObj.EInvoiceAddressPostalZone;
            objAcSupDebitNoteM.EInvoiceAddressCityName_Buyer = eInvoiceCompanyObj.EInvoiceAddressCityName;
            objAcSupDebitNoteM.AcEInvoiceAddressStateID_Buyer = eInvoiceCompanyObj.AcEInvoiceAddressStateID;
            objAcSupDebitNoteM.AcEInvoiceAddressCountryID_Buyer = eInvoiceCompanyObj.AcEInvoiceAddressCountryID;
            objAcSupDebitNoteM.EInvoiceRegContactNumber_Buyer = eInvoiceCompanyObj.EInvoiceRegContactNumber;

            //
            // EInvoice Main Header
            // 
            var eInvoiceSetting = eInvoiceMYSHelper.InitEInvoiceData(tmpAcCompanyID);
            // Without a company e-invoice setting, the version defaults to 1.0.
            if (eInvoiceSetting != null)
            {
                objAcSupDebitNoteM.EInvoiceVersion = eInvoiceSetting.EInvoiceVersion;
            }
            else
            {
                objAcSupDebitNoteM.EInvoiceVersion = "1.0";
            }
            // The e-invoice document number is the supplier's own invoice number, not the internal
            // note ID.
            objAcSupDebitNoteM.EInvoiceDocumentNumber = objAcSupDebitNoteM.SupplierInvoiceNumber;
            objAcSupDebitNoteM.EInvoiceValidationUUID_Original = string.Empty;
            objAcSupDebitNoteM.EInvoiceCancelReason = string.Empty;
            objAcSupDebitNoteM.EInvoiceDate = docHeader.DocumentDate.Date;
            // The date part comes from the document and the time part from the server clock at the
            // moment of creation.
            objAcSupDebitNoteM.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(DateTime.Now.TimeOfDay);
            objAcSupDebitNoteM.EInvoiceIssuerDigitalSignature = string.Empty;
            // The e-invoice currency comes from the supplier profile with a fixed rate of 1,
            // whatever the note's own currency and CurrencyRate are.
            objAcSupDebitNoteM.AcEInvoiceCurrencyID = eInvoiceSupplierObj.AcCurrencyID;
            objAcSupDebitNoteM.EInvoiceCurrencyRate = 1;
            objAcSupDebitNoteM.AcEInvoiceBillingFrequencyID = null;
            objAcSupDebitNoteM.EInvoiceBillingPeriodStartDate = null;
            objAcSupDebitNoteM.EInvoiceBillingPeriodEndDate = null;
            // The null guard keeps the document tax type a string. Every flow branch above already
            // assigns it, so the guard only takes effect if those branches change.
            objAcSupDebitNoteM.AcEInvoiceItemTaxTypeID_Document = objAcSupDebitNoteM.AcEInvoiceItemTaxTypeID_Document ?? string.Empty;
            objAcSupDebitNoteM.EInvoiceDocumentTaxAmountPerTaxType = 0;
            objAcSupDebitNoteM.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0;
            objAcSupDebitNoteM.EInvoiceDocumentTaxExemptionDetails = null;
            objAcSupDebitNoteM.EInvoiceDocumentAmountExemptedFromTax = 0;
            objAcSupDebitNoteM.EInvoiceTotalFeeChargeAmount = 0;
            // The rounding amount is the cent balance, in the note's currency like the totals below.
            objAcSupDebitNoteM.EInvoiceRoundingAmount = objAcSupDebitNoteM.DocumentCentBalance;
            // E-invoice totals reuse the foreign-currency document figures. Tax is zero, the total
            // excluding tax equals the summed line totals because the document discount is zero,
            // and the payable amount includes the cent balance. Example: lines totalling 140.00
            // with a cent balance of 0.02 give 140.00 excluding tax, 140.00 including tax and
            // 140.02 payable.
            objAcSupDebitNoteM.EInvoiceTotalTaxAmount = objAcSupDebitNoteM.DocumentItemGSTAmount;
            objAcSupDebitNoteM.EInvoiceTotalNetAmount = objAcSupDebitNoteM.DocumentItemTotalPriceWithoutGST;
            objAcSupDebitNoteM.EInvoiceTotalExcludingTax = objAcSupDebitNoteM.DocumentItemTotalPriceWithoutGST - objAcSupDebitNoteM.DocumentDiscountAmount;
            objAcSupDebitNoteM.EInvoiceTotalIncludingTax = objAcSupDebitNoteM.EInvoiceTotalExcludingTax + objAcSupDebitNoteM.DocumentItemGSTAmount;
            objAcSupDebitNoteM.EInvoiceTotalPayableAmount = objAcSupDebitNoteM.DocumentFinalAmount;
            // Payment, prepayment, shipping, customs and extra charge fields are cleared or
            // zeroed. The shipping defaults mark billing and shipping as the same party.
            objAcSupDebitNoteM.AcEInvoicePaymentModeID = null;
            objAcSupDebitNoteM.EInvoiceSupplierBankAccountNumber = null;
            objAcSupDebitNoteM.EInvoicePaymentTerms = null;
            objAcSupDebitNoteM.EInvoicePrePaymentAmount = 0;
            objAcSupDebitNoteM.EInvoicePrePaymentDate = null;
            objAcSupDebitNoteM.EInvoicePrePaymentDateTime = null;
            objAcSupDebitNoteM.EInvoicePrePaymentReferenceNumber = null;
            objAcSupDebitNoteM.EInvoiceBillReferenceNumber = null;
            objAcSupDebitNoteM.EInvoiceIsShippingRecipientApplicable = "N";
            objAcSupDebitNoteM.EInvoiceIsBillingSameAsShipping = "Y";
            objAcSupDebitNoteM.EInvoiceShippingRecipientName = null;
            objAcSupDebitNoteM.EInvoiceShippingRecipientAddressLine0 = null;
            objAcSupDebitNoteM.EInvoiceShippingRecipientAddressLine1 = null;
            objAcSupDebitNoteM.EInvoiceShippingRecipientAddressLine2 = null;
            objAcSupDebitNoteM.EInvoiceShippingRecipientAddressPostalZone = null;
            objAcSupDebitNoteM.EInvoiceShippingRecipientAddressCityName = null;
            objAcSupDebitNoteM.AcEInvoiceAddressStateID_ShippingRecipient = null;
            objAcSupDebitNoteM.AcEInvoiceAddressCountryID_ShippingRecipient = null;
            objAcSupDebitNoteM.EInvoiceShippingRecipientTIN = null;
            objAcSupDebitNoteM.EInvoiceShippingRecipientRegNumber = null;
            objAcSupDebitNoteM.EInvoiceShippingRecipientIsMalaysian = "Y";
            objAcSupDebitNoteM.EInvoiceShippingRecipientRegType = "BRN";
            objAcSupDebitNoteM.EInvoiceShippingRecipientRegNumber_NRIC = null;
            objAcSupDebitNoteM.EInvoiceShippingRecipientRegNumber_PASSPORT = null;
            objAcSupDebitNoteM.EInvoiceShippingRecipientRegNumber_BRN = null;
            objAcSupDebitNoteM.EInvoiceShippingRecipientRegNumber_ARMY = null;
            objAcSupDebitNoteM.EInvoiceCustomsFormReferenceNumber = null;
            objAcSupDebitNoteM.EInvoiceIncoterms = null;
            objAcSupDebitNoteM.EInvoiceFreeTradeAgreement = null;
            objAcSupDebitNoteM.EInvoiceAuthorisationNumberForCertifiedExporter = null;
            objAcSupDebitNoteM.EInvoiceCustomsFormNo2ReferenceNumber = null;
            objAcSupDebitNoteM.EInvoiceAdditionalDiscountAmount = 0;
            objAcSupDebitNoteM.EInvoiceAdditionalFeeAmount = 0;
            objAcSupDebitNoteM.EInvoiceOtherChargesIsEnabled = "N";
            objAcSupDebitNoteM.EInvoiceOtherChargesAmount = 0;
            objAcSupDebitNoteM.EInvoiceOtherChargesReason = null;

            #endregion

            // Lines are checked and converted in order. The first line that fails any check stops
            // the whole request while the header is still unsaved, so nothing is written.
            foreach (var detRow in docDetails)
            {
                #region Get Account No Item, Account No GST

                var dbAcStock_simple = new List<Acvw_AcStockCompany>();

                // When both stock ID and UOM are empty strings, the line has no stock: a blank
                // stock record is added so the account and barcode lookups below find nulls and
                // fall back to company settings. Null values, or only one empty field, go to the
                // database lookup instead.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {

                    Acvw_AcStockCompany newAcStockCompany = new Acvw_AcStockCompany
                    {
                    };
                    dbAcStock_simple.Add(newAcStockCompany);
                }
                else
                {
                    var paramAcStockID_simple = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                    var paramcUOMID_simple = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);

                    // The view is filtered by company, stock and UOM. It reuses the company
                    // parameter object that was created for the settings query.
                    dbAcStock_simple = Db.SqlList<Acvw_AcStockCompany>
                    (@"SELECT 
                       AcStockID,
                       StockIsSerialNumber,
                       AcStockUOMID,
                       StockBarcode,
                       AccountNoPurchase,
                       AccountNoPurchaseReturn,
                       AcEInvoiceItemTaxTypeID,
                       AcEInvoiceItemClassificationID
                       FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", paramAcCompanyID_GetCompanySettingTask, paramAcStockID_simple, paramcUOMID_simple);

                    // Check if Stock exists
                    if (dbAcStock_simple.Count == 0)
                    {
                        // A missing stock and UOM pair adds a failure that the Validate call just
                        // below turns into an exception. This guarantees that later code can
                        // safely read element 0 of the stock list.
                        validatorErrors.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propName1 = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var errMsg1 = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            var validationFailure = new ValidationFailure(propName1, errMsg1, docHeader.AcSupDebitNoteMID, "RecordNotExists");
                            context.AddFailure(validationFailure);
                        });
                    }
                }

                // Check Stock Existing
                valresultSuppliers = validatorErrors.Validate(request.SupplierDebitNote);
                // Rules were only ever added on failure, so this call passes unless this line's
                // stock lookup has just failed.
                if (!valresultSuppliers.IsValid)
                {
                    throw valresultSuppliers.ToException();
                }

                #endregion

                #region Init Data

                // Each line gets a fresh GUID as its ID, and its item number doubles as its
                // display sequence. Amounts are copied from the request, every WithGST and
                // WithoutGST pair is equal, tax is zero, and the line is not matched to any other
                // document.
                var objAcSupDebitNoteD = new AcSupDebitNoteD
                {
                    AcSupDebitNoteDID = Guid.NewGuid().ToString(),
                    AcSupDebitNoteMID = docHeader.AcSupDebitNoteMID,
                    ItemNo = detRow.ItemNo,
                    ItemDisplaySeq = detRow.ItemNo,
                    AcCompanyID = tmpAcCompanyID,
                    AcStockID = detRow.AcStockID,
                    AcStockUOMID = detRow.AcStockUOMID,
                    ItemUnitPrice = detRow.ItemUnitPrice,
                    ItemQuantity = detRow.ItemQuantity,
                    ItemGrossTotal = detRow.ItemGrossTotal,
                    ItemDiscountType = detRow.ItemDiscountAmount.ToString(),
                    ItemDiscountAmount = detRow.ItemDiscountAmount,
                    ItemTotalPrice = detRow.ItemTotalPrice,
                    AcLocationID = docHeader.AcLocationID,
                    ItemCurrencyRate = docHeader.CurrencyRate,
                    ItemLocalGrossTotal = detRow.ItemLocalGrossTotal,
                    ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount,
                    ItemLocalTotalPrice = detRow.ItemLocalTotalPrice,
                    ItemRemark1 = detRow.ItemRemark1,
                    ItemRemark2 = "",
                    MatchIsActive = "N",
                    MatchType = "",
                    MatchDocumentNo = "",
                    MatchItemNo = 0,
                    CreateBy = tmpPostedBy = "WEB API",
                    CreateDate = DateTime.Now,
                    EditBy = tmpPostedBy = "WEB API",
                    EditDate = DateTime.Now,
                    Stamp = 0,
                    AcTaxID = "",
                    ItemIsGSTInclusive = "Y",
                    ItemIsCapitalGoods = "N",
                    ItemGSTPercent = 0,
                    ItemUnitPriceInput = detRow.ItemUnitPrice,
                    ItemUnitPriceWithGST = detRow.ItemUnitPrice,
                    ItemUnitPriceWithoutGST = detRow.ItemUnitPrice,
                    ItemGrossTotalWithGST = detRow.ItemGrossTotal,
                    ItemGrossTotalWithoutGST = detRow.ItemGrossTotal,
                    ItemDiscountAmountWithGST = detRow.ItemDiscountAmount,
                    ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount,
                    ItemTotalPriceWithGST = detRow.ItemTotalPrice,
                    ItemTotalPriceWithoutGST = detRow.ItemTotalPrice,
                    ItemGSTAmount = 0,
                    ItemLocalGSTAmount = 0,
                    ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotal,
                    ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotal,
                    ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmount,
                    ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmount,
                    ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPrice,
                    ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPrice
                };

                #endregion

                #region Set Info

                // The tax input text is trimmed, and a null value is stored as an empty string.
                objAcSupDebitNoteD.ItemTaxInput = (detRow.ItemTaxInput ?? "").Trim();

                // A negative quantity selects the purchase-return account; otherwise the purchase
                // account is used. In both cases the stock's own account wins when set, and the
                // company default is used otherwise. Example: quantity -2 on a stock without a
                // return account uses the company's AccountNoPurchaseReturn.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(dbAcStock_simple[0].AccountNoPurchaseReturn))
                    {
                        objAcSupDebitNoteD.AccountNoItem = dbAcStock_simple[0].AccountNoPurchaseReturn;
                    }
                    else
                    {
                        objAcSupDebitNoteD.AccountNoItem = companySettingList[0].AccountNoPurchaseReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(dbAcStock_simple[0].AccountNoPurchase))
                    {
                        objAcSupDebitNoteD.AccountNoItem = dbAcStock_simple[0].AccountNoPurchase;
                    }
                    else
                    {
                        objAcSupDebitNoteD.AccountNoItem = companySettingList[0].AccountNoPurchase;
                    }
                }

                // The GST account, department and job always come from the company settings, never
                // from the stock.
                objAcSupDebitNoteD.AccountNoGST = companySettingList[0].AccountNoGSTInputControl;
                objAcSupDebitNoteD.AcAccountDepartmentID = companySettingList[0].AcAccountDepartmentID;
                objAcSupDebitNoteD.AcAccountJobID = companySettingList[0].AcAccountJobID;
                objAcSupDebitNoteD.AcTariffID = "";

                // The barcode comes from the stock view and stays null for lines without a stock.
                objAcSupDebitNoteD.StockBarcode = dbAcStock_simple[0].StockBarcode;
                objAcSupDebitNoteD.ItemRemark3 = "";

                var tmpEInvoiceItemDescription = detRow.ItemRemark1;
                // The description is capped at 300 characters and the UOM at 5 characters below.
                // Longer values are cut, not rejected. Example: a UOM of CARTON becomes CARTO.
                objAcSupDebitNoteD.EInvoiceItemDescription = tmpEInvoiceItemDescription.Length <= 300 ? tmpEInvoiceItemDescription : tmpEInvoiceItemDescription.Substring(0, 300);
                // E-invoice line amounts mirror the without-GST values, with a zero tax rate and
                // zero tax amount.
                objAcSupDebitNoteD.EInvoiceItemUnitPrice = objAcSupDebitNoteD.ItemUnitPriceWithoutGST;
                objAcSupDebitNoteD.EInvoiceItemTaxRate = 0;
                objAcSupDebitNoteD.EInvoiceItemTaxAmount = 0;
                objAcSupDebitNoteD.EInvoiceItemSubTotal = objAcSupDebitNoteD.ItemGrossTotalWithoutGST;
                objAcSupDebitNoteD.EInvoiceItemTotalExcludingTax = objAcSupDebitNoteD.ItemTotalPriceWithoutGST;
                objAcSupDebitNoteD.EInvoiceItemQuantity = detRow.ItemQuantity;

                var tmpEInvoiceItemMeasurement = detRow.AcStockUOMID;
                objAcSupDebitNoteD.EInvoiceItemMeasurement = tmpEInvoiceItemMeasurement.Length <= 5 ? tmpEInvoiceItemMeasurement : tmpEInvoiceItemMeasurement.Substring(0, 5);

                objAcSupDebitNoteD.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;


                // Caller-supplied e-invoice codes are trimmed. A blank code counts as not supplied
                // and skips the existence query.
                string postedClassId = (detRow.AcEInvoiceItemClassificationID ?? "").Trim();
                string postedTaxTypeId = (detRow.AcEInvoiceItemTaxTypeID ?? "").Trim();

                // A supplied classification code must exist in its reference table; COUNT returns
                // 0 for an unknown code.
                if (!string.IsNullOrWhiteSpace(postedClassId))
                {
                    var pClass = Db.CreateParam("Id", postedClassId, dbType: DbType.String);
                    int exists = Db.Scalar<int>("SELECT COUNT(1) FROM AcEInvoiceItemClassification WHERE AcEInvoiceItemClassificationID = @Id", pClass);
                    if (exists == 0)
                    {
                        // These failures use the field name itself as the key and include the item
                        // number, so the caller can tell which line and which code were rejected.
                        validatorErrors.RuleFor(r => r).Custom((r, context) =>
                        {
                            var prop = context.ParentContext.PropertyChain.BuildPropertyName("AcEInvoiceItemClassificationID");
                            var msg = $"E-Invoice Item Classification not exists. Code: {postedClassId} (ItemNo: {detRow.ItemNo})";
                            context.AddFailure(new ValidationFailure(prop, msg, postedClassId, "RecordNotExists"));
                        });
                    }
                }

                if (!string.IsNullOrWhiteSpace(postedTaxTypeId))
                {
                    var pTax = Db.CreateParam("Id", postedTaxTypeId, dbType: DbType.String);
                    int exists = Db.Scalar<int>("SELECT COUNT(1) FROM AcEInvoiceItemTaxType WHERE AcEInvoiceItemTaxTypeID = @Id", pTax);
                    if (exists == 0)
                    {
                        validatorErrors.RuleFor(r => r).Custom((r, context) =>
                        {
                            var prop = context.ParentContext.PropertyChain.BuildPropertyName("AcEInvoiceItemTaxTypeID");
                            var msg = $"E-Invoice Item Tax Type not exists. Code: {postedTaxTypeId} (ItemNo: {detRow.ItemNo})";
                            context.AddFailure(new ValidationFailure(prop, msg, postedTaxTypeId, "RecordNotExists"));
                        });
                    }
                }

                // This throws if either code on this line was unknown, before the line is added to
                // the list.
                valresultSuppliers = validatorErrors.Validate(request.SupplierDebitNote);
                if (!valresultSuppliers.IsValid) throw valresultSuppliers.ToException();

                // These are the defaults from the stock view. For the blank stock record, whose
                // fields are null, the null coalescing turns them into empty strings.
                string acctDefaultTaxTypeId = ((dbAcStock_simple.FirstOrDefault()?.AcEInvoiceItemTaxTypeID) ?? "").Trim();
                string acctDefaultClassId = ((dbAcStock_simple.FirstOrDefault()?.AcEInvoiceItemClassificationID) ?? "").Trim();

                // Both codes follow the same precedence: the caller's code first, then the stock
                // default, then the fixed fallback, which is 06 for the tax type and 022 for the
                // classification. Example: a blank request code with a stock default of 01 gives
                // 01.
                objAcSupDebitNoteD.AcEInvoiceItemTaxTypeID = !string.IsNullOrWhiteSpace(postedTaxTypeId) ? postedTaxTypeId :
                                                                       !string.IsNullOrWhiteSpace(acctDefaultTaxTypeId) ? acctDefaultTaxTypeId : "06";

                objAcSupDebitNoteD.AcEInvoiceItemClassificationID = !string.IsNullOrWhiteSpace(postedClassId) ? postedClassId :
                                                                       !string.IsNullOrWhiteSpace(acctDefaultClassId) ? acctDefaultClassId : "022";
                #endregion

                #region Add to AcSupDebitNoteDList

                objAcSupDebitNoteD_List.Add(objAcSupDebitNoteD);

                #endregion
            }

            #endregion

            #region Save Into Tables: ACID 1003

            // This 600-second timeout applies to commands issued on this connection from here on,
            // which covers the saves and the posting procedures below.
            Db.SetCommandTimeout(600);

            // The header and all lines are written in one transaction, so a failed line write
            // leaves no partial note.
            var trans = Db.OpenTransaction();
            try
            {
                // The header is written first, then each line in list order.
                Db.Save<AcSupDebitNoteM>(objAcSupDebitNoteM);

                foreach (var detRow in objAcSupDebitNoteD_List)
                {
                    Db.Save<AcSupDebitNoteD>(detRow);
                }

                trans.Commit();
            }
            catch (Exception ex)
            {
                // After the rollback, the database message is wrapped into a DocumentSaving
                // failure. The Validate call that follows always fails because that rule was just
                // added, so the method ends here with an error.
                trans.Rollback();

                validatorErrors.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName1 = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var errMsg1 = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupDebitNoteMID, Environment.NewLine, ex.Message);
                    var validationFailure = new ValidationFailure(propName1, errMsg1, docHeader.AcSupDebitNoteMID, "DocumentSaving");
                    context.AddFailure(validationFailure);
                });

                valresultSuppliers = validatorErrors.Validate(request.SupplierDebitNote);
                if (!valresultSuppliers.IsValid)
                {
                    throw valresultSuppliers.ToException();
                }
            }

            #endregion

            #region PostSQL

            // Records which posting step is running, so that a failure message can name it.
            string strPostingSteps = "";
            try
            {
                // The procedures run after the commit and outside the transaction, in a fixed
                // order: reset the posting state, then statement, GST, account, e-invoice and
                // stock. Each step gets a fresh command bound to the note ID. A failure skips the
                // remaining steps, while earlier steps and the saved note stay in place.
                strPostingSteps = "Posting State";
                var dbPostUnpostSupDebitNote = Db.CreateCommand();
                // RESET is passed as a literal in the command text; only the document number is a
                // parameter.
                dbPostUnpostSupDebitNote.CommandText = @"EXEC dbo.pfPostSupDebitNotePostingState @DocumentNumber, 'RESET'";
                dbPostUnpostSupDebitNote.CommandType = CommandType.Text;

                var dbPostUnpostSupDebitNote_param1 = Db.CreateParam("DocumentNumber", docHeader.AcSupDebitNoteMID);
                dbPostUnpostSupDebitNote.Parameters.Add(dbPostUnpostSupDebitNote_param1);

                dbPostUnpostSupDebitNote.ExecNonQuery();

                strPostingSteps = "Posting Statement";
                dbPostUnpostSupDebitNote = Db.CreateCommand();
                dbPostUnpostSupDebitNote.CommandText = @"EXEC dbo.pfPostSupDebitNoteToStatement @DocumentNumber";
                dbPostUnpostSupDebitNote.CommandType = CommandType.Text;

                dbPostUnpostSupDebitNote_param1 = Db.CreateParam("DocumentNumber", docHeader.AcSupDebitNoteMID);
                dbPostUnpostSupDebitNote.Parameters.Add(dbPostUnpostSupDebitNote_param1);

                dbPostUnpostSupDebitNote.ExecNonQuery();

                strPostingSteps = "Posting GST";
                dbPostUnpostSupDebitNote = Db.CreateCommand();
                dbPostUnpostSupDebitNote.CommandText = @"EXEC dbo.pfPostSupDebitNoteGST @DocumentNumber";
                dbPostUnpostSupDebitNote.CommandType = CommandType.Text;

                dbPostUnpostSupDebitNote_param1 = Db.CreateParam("DocumentNumber", docHeader.AcSupDebitNoteMID);
                dbPostUnpostSupDebitNote.Parameters.Add(dbPostUnpostSupDebitNote_param1);

                dbPostUnpostSupDebitNote.ExecNonQuery();

                strPostingSteps = "Posting Account";
                dbPostUnpostSupDebitNote = Db.CreateCommand();
                dbPostUnpostSupDebitNote.CommandText = @"EXEC dbo.pfPostSupDebitNoteAccount @DocumentNumber";
                dbPostUnpostSupDebitNote.CommandType = CommandType.Text;

                dbPostUnpostSupDebitNote_param1 = Db.CreateParam("DocumentNumber", docHeader.AcSupDebitNoteMID);
                dbPostUnpostSupDebitNote.Parameters.Add(dbPostUnpostSupDebitNote_param1);

                dbPostUnpostSupDebitNote.ExecNonQuery();

                strPostingSteps = "Posting EInvoice";
                dbPostUnpostSupDebitNote = Db.CreateCommand();
                dbPostUnpostSupDebitNote.CommandText = @"EXEC dbo.pfPostSupDebitNoteEInvoice @DocumentNumber";
                dbPostUnpostSupDebitNote.CommandType = CommandType.Text;

                dbPostUnpostSupDebitNote_param1 = Db.CreateParam("DocumentNumber", docHeader.AcSupDebitNoteMID);
                dbPostUnpostSupDebitNote.Parameters.Add(dbPostUnpostSupDebitNote_param1);

                dbPostUnpostSupDebitNote.ExecuteNonQuery();

                strPostingSteps = "Posting Stock";
                dbPostUnpostSupDebitNote = Db.CreateCommand();
                dbPostUnpostSupDebitNote.CommandText = @"EXEC dbo.pfPostSupDebitNoteStock @DocumentNumber";
                dbPostUnpostSupDebitNote.CommandType = CommandType.Text;

                dbPostUnpostSupDebitNote_param1 = Db.CreateParam("DocumentNumber", docHeader.AcSupDebitNoteMID);
                dbPostUnpostSupDebitNote.Parameters.Add(dbPostUnpostSupDebitNote_param1);

                dbPostUnpostSupDebitNote.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // A posting failure is reported under the DocumentPosting key with the step name,
                // for example Document failed to post at [Posting GST], followed by the database
                // message.
                validatorErrors.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName1 = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var errMsg1 = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupDebitNoteMID, Environment.NewLine, ex.Message);
                    var validationFailure = new ValidationFailure(propName1, errMsg1, docHeader.AcSupDebitNoteMID, "DocumentPosting");
                    context.AddFailure(validationFailure);
                });

                valresultSuppliers = validatorErrors.Validate(request.SupplierDebitNote);
                if (!valresultSuppliers.IsValid)
                {
                    throw valresultSuppliers.ToException();
                }
            }

            #endregion

            #region Get Transaction Info

            // The response is read back from storage using the non-currency simple types, so it
            // reflects the rows as stored after posting. Lines are ordered by item number.
            var arSuppDebitNoteList = new SupplierDebitNoteSimple();

            arSuppDebitNoteList.DocumentHeader = Db.Single<AcSupDebitNoteMSimple>(x => x.AcSupDebitNoteMID == docHeader.AcSupDebitNoteMID);
            arSuppDebitNoteList.DocumentDetails = Db.Select<AcSupDebitNoteDSimple>(o => o.AcSupDebitNoteMID == docHeader.AcSupDebitNoteMID).OrderBy(p => p.ItemNo).ToList();

            var response = new CreateSupplierDebitNoteSimpleResponse { SupplierDebitNote = arSuppDebitNoteList };
            return response;

            #endregion
        }
        #endregion
    }
}
