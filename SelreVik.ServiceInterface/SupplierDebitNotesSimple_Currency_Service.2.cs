/*
 * Creates a supplier debit note in a foreign currency and posts it, for an authenticated caller
 * who holds the add permission. Post maps the request header and lines onto currency-aware types
 * and runs a shape validator. It then checks the database for duplicates and for missing location
 * and supplier, adding each failed check to one shared validator as a custom rule. Next it builds
 * an AcSupDebitNoteM row with totals summed from the lines and e-invoice party fields drawn from
 * the request, the supplier master and the company, and one AcSupDebitNoteD row per line. The
 * master and detail rows are saved in one transaction, and a fixed chain of stored procedures then
 * posts the document by its ID. The saved rows are read back and returned. Every error, whether
 * from validation, save or posting, is raised as a FluentValidation exception through that same
 * validator, so a failure message carries a code such as RecordExists or DocumentPosting.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel.Types.SupplierDebitNote;
using SelreVik.ServiceModel.Types;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;
using System.IO;
using SelreVik.ServiceModel;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack rejects any call to this service that has no authenticated session, before Post
    /// runs.
    /// </summary>
    [Authenticate]
    public class SupplierDebitNotesSimple_Currency_Service : Service
    {
        const int PageCount = 20;

        /// <summary>
        /// Callers without this permission are refused by ServiceStack before the method body runs,
        /// so nothing below is reached for them.
        /// </summary>
        [RequiredPermission("SupplierDebitNote-Transaction.ADD")]
        public object Post(CreateSupplierDebitNoteSimple_Currency request)
        {
            // ConvertTo copies properties by matching names into the currency-aware simple types;
            // docHeader and docDetail are the working copies that every lookup, total and mapping
            // below reads from.
            var docHeader = request.SupplierDebitNote.DocumentHeader.ConvertTo<AcSupDebitNoteMSimple_Currency>();
            var docDetail = request.SupplierDebitNote.DocumentDetails.ConvertTo<List<AcSupDebitNoteDSimple_Currency>>();

            // These are the entities that are actually persisted; they are filled field by field
            // below and nothing is written until the transaction block near the end.
            var order = new AcSupDebitNoteM();
            var orderDetails = new List<AcSupDebitNoteD>();

            #region Data Validation currency
            var validatorInit = new SupplierDebitNoteSimple_Currency_Add_Validator();
            var validateInit = new ValidationResult();

            // The shape check runs before any database access, so a malformed request fails here
            // without any query being sent.
            validateInit = validatorInit.Validate(request.SupplierDebitNote);

            if (!validateInit.IsValid) { throw validateInit.ToException(); }
            #endregion

            #region Create Order Processing
            // Database checks do not throw one by one: each failed check attaches a Custom rule to
            // this validator, and the single Validate call after them reports every failed check
            // together in one exception.
            var validator = new SupplierDebitNoteSimple_Currency_Validator();

            IDbCommand DebitNoteExistsCheck = Db.CreateCommand();
            // The query selects a constant, so ExecuteScalar returns null when no row matches and
            // 1 when one does; every existence check in this method tests null in the same way.
            DebitNoteExistsCheck.CommandText = "SELECT 1 As Record FROM AcSupDebitNoteM WHERE AcSupDebitNoteMID = @AcSupDebitNoteMID";
            DebitNoteExistsCheck.CommandType = CommandType.Text;
            IDbDataParameter AcSupDebitNoteMID = Db.CreateParam("AcSupDebitNoteMID", docHeader.AcSupDebitNoteMID);
            DebitNoteExistsCheck.Parameters.Add(AcSupDebitNoteMID);

            if (DebitNoteExistsCheck.ExecuteScalar() != null)
            {
                // The rule ignores its argument and always adds a failure, so attaching it at all
                // is what makes the later Validate fail; the closure reads docHeader when Validate
                // runs, not when the rule is attached.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var name = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Record already exists. Debit Note Number: {0}", docHeader.AcSupDebitNoteMID);
                    var failure = new ValidationFailure(name, message, docHeader.AcSupDebitNoteMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }

            IDbCommand DebitNoteInvoiceExistsCheck = Db.CreateCommand();
            // Checks the supplier plus supplier invoice number pair, so the same supplier document
            // cannot be saved a second time under a different debit note ID.
            DebitNoteInvoiceExistsCheck.CommandText = "SELECT 1 As Record FROM AcSupDebitNoteM WHERE AcSupplierID = @AcSupplierID AND SupplierInvoiceNumber = @SupplierInvoiceNumber";
            DebitNoteInvoiceExistsCheck.CommandType = CommandType.Text;
            IDbDataParameter AcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID);
            IDbDataParameter SupplierInvoiceNumber = Db.CreateParam("SupplierInvoiceNumber", docHeader.SupplierInvoiceNumber);
            DebitNoteInvoiceExistsCheck.Parameters.Add(AcSupplierID);
            DebitNoteInvoiceExistsCheck.Parameters.Add(SupplierInvoiceNumber);

            if (DebitNoteInvoiceExistsCheck.ExecuteScalar() != null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var name = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Record already exists. Supplier ID: {0}; Supplier Debit Note Number: {1}", docHeader.AcSupplierID, docHeader.SupplierInvoiceNumber);
                    var failure = new ValidationFailure(name, message, docHeader.AcSupDebitNoteMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }

            IDbCommand LocationExistsCheck = Db.CreateCommand();
            LocationExistsCheck.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            LocationExistsCheck.CommandType = CommandType.Text;
            IDbDataParameter AcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            LocationExistsCheck.Parameters.Add(AcLocationID);

            // Unlike the two duplicate checks, this one adds a failure when the row is missing
            // (null result), with the code RecordNotExists.
            if (LocationExistsCheck.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var name = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var failure = new ValidationFailure(name, message, docHeader.AcSupDebitNoteMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            IDbCommand SupplierExistsCheck = Db.CreateCommand();
            SupplierExistsCheck.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            SupplierExistsCheck.CommandType = CommandType.Text;
            // A fresh parameter object is created for this command rather than adding the one
            // already attached to DebitNoteInvoiceExistsCheck.
            AcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID);
            SupplierExistsCheck.Parameters.Add(AcSupplierID);

            if (SupplierExistsCheck.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var name = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                    var failure = new ValidationFailure(name, message, docHeader.AcSupDebitNoteMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            var validate = new ValidationResult();

            validate = validator.Validate(request.SupplierDebitNote);

            // Past this point the location and supplier are known to exist, which the lookups
            // below depend on when they read the company ID and suppplierList[0].
            if (!validate.IsValid) { throw validate.ToException(); }

            #region map GST
            IDbDataParameter sqlparam0010 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: System.Data.DbType.String);
            // The company is taken from the location row, and CompanyAcCompanyID then scopes the
            // company settings, the e-invoice helpers and the stock lookups.
            string CompanyAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { sqlparam0010 });
            #endregion

            #region map system setting
            // This fixed name is stamped into CreateBy and EditBy on both the master row and every
            // detail row.
            string user = "WEB API";
            List<AcCompanySystemSetting> CompanySetting = null;
            // sqlparam001 is kept and reused later in every stock lookup inside the line loop.
            IDbDataParameter sqlparam001 = Db.CreateParam("AcCompanyID", CompanyAcCompanyID, dbType: System.Data.DbType.String);
            // Every later use reads CompanySetting[0], so the company needs a settings row; with
            // an empty list the first index throws ArgumentOutOfRangeException before anything is
            // saved.
            CompanySetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoGSTInputControl, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, EInvoiceMYSConsolidateByDaysAfterMonth FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new IDbDataParameter[] { sqlparam001 });
            List<AcSupplier> suppplierList = null;
            IDbDataParameter sqlparam002 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, dbType: System.Data.DbType.String);
            // Only the term is taken from this supplier row; the document currency and rate come
            // from the request header instead.
            suppplierList = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new IDbDataParameter[] { sqlparam002 });

            // Default department and job come from company settings and are copied again onto each
            // detail row.
            order.AcAccountDepartmentID = CompanySetting[0].AcAccountDepartmentID;
            order.AcAccountJobID = CompanySetting[0].AcAccountJobID;
            order.AcCompanyID = CompanyAcCompanyID;
            // The discount, tax and trade accounts are taken from the sales-side settings columns.
            order.AccountNoDiscount = CompanySetting[0].AccountNoSalesDiscount;
            order.AccountNoTax = CompanySetting[0].AccountNoSalesTax;
            order.AccountNoTrade = CompanySetting[0].AccountNoTradeDebtorControl;
            // Currency and CurrencyRate come from the request as sent; the rate is not looked up
            // anywhere in this method.
            order.AcCurrencyID = docHeader.AcCurrencyID;
            order.AcSupDebitNoteMID = docHeader.AcSupDebitNoteMID;
            order.AcSupplierID = docHeader.AcSupplierID;
            order.AcLocationID = docHeader.AcLocationID;
            order.SupplierInvoiceNumber = docHeader.SupplierInvoiceNumber;

            order.AcTermID = suppplierList[0].AcTermID;
            order.CreateBy = user;
            order.CreateDate = DateTime.Now;
            order.CurrencyRate = docHeader.CurrencyRate;
            // .Date drops the time of day, so both GST and document dates are stored as midnight
            // of the document day.
            order.GSTDocumentDate = docHeader.DocumentDate.Date;
            order.AcPurchaseGroupMID = "SYSTEM";
            order.AcSupInvoiceMID = docHeader.AcSupInvoiceMID;
            order.DocumentReason = string.Empty;

            // Document-currency totals are summed from the request lines; an empty line list gives
            // zero for each sum. For example, lines with ItemTotalPrice 100.00 and 50.25 plus a
            // cent balance of -0.25 give a net of 150.25 and a final amount of 150.00.
            order.DocumentItemGrossTotal = docDetail.Sum(item => item.ItemGrossTotal);
            order.DocumentItemDiscountTotal = docDetail.Sum(item => item.ItemDiscountAmount);
            order.DocumentItemTotalPrice = docDetail.Sum(item => item.ItemTotalPrice);
            order.DocumentNetAmount = order.DocumentItemTotalPrice;
            order.DocumentCentBalance = docHeader.DocumentCentBalance;
            order.DocumentFinalAmount = order.DocumentNetAmount + order.DocumentCentBalance;
            order.DocumentDate = docHeader.DocumentDate.Date;
            // GST is disabled on this document (IsEnableGST is N below), so each
            // WithGST/WithoutGST pair gets the same value and every GST amount is zero.
            order.DocumentDiscountAmount = 0;
            order.DocumentDiscountType = "";
            order.DocumentItemDiscountAmountWithGST = order.DocumentItemDiscountTotal;
            order.DocumentItemDiscountAmountWithoutGST = order.DocumentItemDiscountTotal;
            order.DocumentItemGrossTotalWithGST = order.DocumentItemGrossTotal;
            order.DocumentItemGrossTotalWithoutGST = order.DocumentItemGrossTotal;
            order.DocumentItemGSTAmount = 0;
            order.DocumentItemLocalGSTAmount = 0;
            order.DocumentItemTotalPriceWithGST = order.DocumentItemTotalPrice;
            order.DocumentItemTotalPriceWithoutGST = order.DocumentItemTotalPrice;
            // Local-currency totals are sums of the local amounts each line already carries; they
            // are not recomputed from CurrencyRate, so they stay consistent with the lines only if
            // the caller sent matching values.
            order.DocumentLocalItemDiscountTotalWithGST = docDetail.Sum(item => item.ItemLocalDiscountAmount);
            order.DocumentLocalItemDiscountTotalWithoutGST = docDetail.Sum(item => item.ItemLocalDiscountAmount);
            order.DocumentLocalItemGrossTotal = docDetail.Sum(item => item.ItemLocalGrossTotal);
            order.DocumentLocalItemGrossTotalWithGST = order.DocumentLocalItemGrossTotal;
            order.DocumentLocalItemGrossTotalWithoutGST = order.DocumentLocalItemGrossTotal;
            order.DocumentLocalItemTotalPrice = docDetail.Sum(item => item.ItemLocalTotalPrice);
            order.DocumentLocalNetAmount = docDetail.Sum(item => item.ItemLocalTotalPrice);
            // Only the cent balance is converted here: 0.03 at a rate of 4.4567 gives 0.133701,
            // which rounds to 0.13. Away-from-zero rounding turns 0.125 into 0.13 and -0.125 into
            // -0.13.
            order.DocumentLocalCentBalance = Math.Round(docHeader.DocumentCentBalance * docHeader.CurrencyRate, 2, MidpointRounding.AwayFromZero);
            order.DocumentLocalDiscountAmount = 0;
            // Local final = summed local line totals + converted cent balance, mirroring the
            // document-currency final amount above.
            order.DocumentLocalFinalAmount = order.DocumentLocalNetAmount + order.DocumentLocalCentBalance;
            order.DocumentNote = "";
            order.DocumentRemark = docHeader.DocumentRemark;
            order.EditBy = user;
            order.EditDate = DateTime.Now;
            order.ExtraRemark1 = docHeader.ExtraRemark1;
            order.ExtraRemark2 = docHeader.ExtraRemark2;
            order.ExtraRemark3 = docHeader.ExtraRemark3;
            order.ExtraRemark4 = docHeader.ExtraRemark4;
            order.IsCancel = "N";
            order.IsEnableGST = "N";
            order.IsEnableSLT = "N";
            order.IsEnableSVT = "N";
            order.RefDocumentNo = docHeader.RefDocumentNo;
            order.SSTExemptionCertNumber = "";
            order.Stamp = 0;
            #endregion

            #region Map E Invoice and Classification Code
            order.AcPurchaseGroupMID = "SYSTEM";

            // --- 2025-08-01 EINV Customisation for Debit Credit Notes Posting Saving Simulation --- start
            var eInvoiceMYSHelper = new EInvoiceMYSHelper(Db);
            DateTime tAcSupDebitNoteMDate = docHeader.DocumentDate;
            // Whether e-invoicing applies is decided per company and by the document date, not by
            // today's date.
            bool isEnableEInvoiceMYS = eInvoiceMYSHelper.IsEnableEInvoiceMYS(tAcSupDebitNoteMDate.Date, CompanyAcCompanyID);
            var companyDetail = eInvoiceMYSHelper.GetAcCompany(CompanyAcCompanyID);
            var supplierDetail = eInvoiceMYSHelper.GetAcSupplier(docHeader.AcSupplierID);
            // Selects the source of the supplier e-invoice fields: false takes them from the
            // supplier master alone, true lets non-null request values override it.
            bool isUseTransactionSupplierElement = docHeader.IsUseTransactionSupplierElement;

            // Stored as a Y/N string, the same form as the other flag columns on the row.
            order.IsEnableEInvoiceMYS = eInvoiceMYSHelper.BooleanToStringYN(isEnableEInvoiceMYS);
            order.IsConsolidatedEInvoice = "N";
            order.EInvoiceDocumentNumber_Consolidated = string.Empty;

            // The request's flow ID is compared as an exact, case-sensitive string. Any other
            // value, including null, falls through to the two branches that decide by the
            // supplier's self-billed flag.
            if (docHeader.AcEInvoiceDocumentFlowID == "Open")
            {
                // Scenario 1: distributor sync the invoice & invoice auto generated for future use
                order.AcEInvoiceDocumentFlowID = "Open";
                order.AcEInvoiceDocumentTypeID = "13"; // debit note
                order.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Ready to Submit")
            {
                // Scenario 2: distributor sync the invoice & invoice auto generated but need to be process before submit
                order.AcEInvoiceDocumentFlowID = "Ready to Submit";
                order.AcEInvoiceDocumentTypeID = "13"; // debit note
                order.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Not Applicable")
            {
                // Scenario 3: distributor sync the invoice & no need of invoice
                order.AcEInvoiceDocumentFlowID = "Not Applicable";
                order.AcEInvoiceDocumentTypeID = "NA"; // Not Applicable
                order.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else if (supplierDetail.EInvoiceIsSelfBilledSupplier != "Y")
            {
                // Scenario 4: distributor not sync the invoice or all the below params are not provided & backend company not a self billed supplier
                order.AcEInvoiceDocumentFlowID = "Not Applicable";
                order.AcEInvoiceDocumentTypeID = "NA"; // Not Applicable
                order.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else
            {
                // Scenario 5: distributor not sync the invoice or all the below params are not provided & backend company as a self billed supplier
                order.AcEInvoiceDocumentFlowID = "Ready to Submit";
                order.AcEInvoiceDocumentTypeID = "13"; // debit note
                order.AcEInvoiceItemTaxTypeID_Document = "06";
            }

            // The consolidation window is filled only when e-invoicing is enabled for the date;
            // otherwise these three dates are left unset on the row.
            if (isEnableEInvoiceMYS)
            {
                DateTime tFromDate = tAcSupDebitNoteMDate.Date;
                // AddMonths keeps the month right even at month end: the 31st of January becomes
                // the last day of February, so the first of next month is the 1st of February. A
                // December document rolls into January of the following year.
                DateTime tFirstDayOfNextMonth = new DateTime(tFromDate.AddMonths(1).Year, tFromDate.AddMonths(1).Month, 1);
                DateTime tFixedDueDateOfNextMonth = new DateTime(tFirstDayOfNextMonth.Year, tFirstDayOfNextMonth.Month, 7);
                // Counts from the first of next month: a setting of 10 schedules on the 10th, 1
                // schedules on the 1st, and 0 moves back to the last day of the document's own
                // month.
                DateTime tDelayDueDateOfNextMonth = tFirstDayOfNextMonth.AddDays(CompanySetting[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);

                // The eligible window runs from the document date to the 7th of the next month,
                // while the scheduled date follows the company setting and can fall outside that
                // window.
                order.ConsolidatedEInvoiceEligibleSubmitDateFrom = tFromDate;
                order.ConsolidatedEInvoiceEligibleSubmitDateTo = tFixedDueDateOfNextMonth;
                order.ConsolidatedEInvoiceScheduledSubmitDate = tDelayDueDateOfNextMonth;
            }

            // Master-only branch: each field comes from the supplier record, and some fields get a
            // placeholder when the record value is null or empty.
            if (!isUseTransactionSupplierElement)
            {
                order.EInvoiceRegName_Supplier = supplierDetail.EInvoiceRegName;
                order.EInvoiceRegTIN_Supplier = supplierDetail.EInvoiceRegTIN;
                if (string.IsNullOrEmpty(order.EInvoiceRegTIN_Supplier))
                {
                    order.EInvoiceRegTIN_Supplier = "EI00000000010"; // GENERAL PUBLIC
                }
                order.EInvoiceRegNumber_Supplier = supplierDetail.EInvoiceRegNumber;

                order.EInvoiceSupplierIsMalaysian = supplierDetail.EInvoiceIsMalaysian;
                order.EInvoiceSupplierRegType = supplierDetail.EInvoiceRegType;

                // Only one of the four per-type number fields is filled, the one that matches the
                // registration type, and it falls back to the general registration number when
                // empty. Any other type, or none, leaves all four unset.
                if (order.EInvoiceSupplierRegType == "NRIC")
                {
                    order.EInvoiceSupplierRegNumber_NRIC = supplierDetail.EInvoiceRegNumber_NRIC;
                    if (string.IsNullOrEmpty(order.EInvoiceSupplierRegNumber_NRIC))
                    {
                        order.EInvoiceSupplierRegNumber_NRIC = order.EInvoiceRegNumber_Supplier;
                    }
                }
                else if (order.EInvoiceSupplierRegType == "BRN")
                {
                    order.EInvoiceSupplierRegNumber_BRN = supplierDetail.EInvoiceRegNumber_BRN;
                    if (string.IsNullOrEmpty(order.EInvoiceSupplierRegNumber_BRN))
                    {
                        order.EInvoiceSupplierRegNumber_BRN = order.EInvoiceRegNumber_Supplier;
                    }
                }
                else if (order.EInvoiceSupplierRegType == "PASSPORT")
                {
                    order.EInvoiceSupplierRegNumber_PASSPORT = supplierDetail.EInvoiceRegNumber_PASSPORT;
                    if (string.IsNullOrEmpty(order.EInvoiceSupplierRegNumber_PASSPORT))
                    {
                        order.EInvoiceSupplierRegNumber_PASSPORT = order.EInvoiceRegNumber_Supplier;
                    }
                }
                else if (order.EInvoiceSupplierRegType == "ARMY")
                {
                    order.EInvoiceSupplierRegNumber_ARMY = supplierDetail.EInvoiceRegNumber_ARMY;
                    if (string.IsNullOrEmpty(order.EInvoiceSupplierRegNumber_ARMY))
                    {
                        order.EInvoiceSupplierRegNumber_ARMY = order.EInvoiceRegNumber_Supplier;
                    }
                }

                // Empty SST, tourism tax, email, MSIC and activity values are replaced with fixed
                // placeholder text, so these columns are never blank when this branch runs.
                order.EInvoiceRegSSTNumber_Supplier = supplierDetail.EInvoiceRegSSTNumber;
                if (string.IsNullOrEmpty(order.EInvoiceRegSSTNumber_Supplier))
                {
                    order.EInvoiceRegSSTNumber_Supplier = "NA";
                }
                order.EInvoiceRegTourismTaxRegNumber_Supplier = supplierDetail.EInvoiceRegTourismTaxRegNumber;
                if (string.IsNullOrEmpty(order.EInvoiceRegTourismTaxRegNumber_Supplier))
                {
                    order.EInvoiceRegTourismTaxRegNumber_Supplier = "NA";
                }
                order.EInvoiceRegEmail_Supplier = supplierDetail.EInvoiceRegEmail;
                if (string.IsNullOrEmpty(order.EInvoiceRegEmail_Supplier))
                {
                    order.EInvoiceRegEmail_Supplier = "NA";
                }
                order.AcEInvoiceSupplierMSICID_Supplier = supplierDetail.AcEInvoiceSupplierMSICID;
                if (string.IsNullOrEmpty(order.AcEInvoiceSupplierMSICID_Supplier))
                {
                    order.AcEInvoiceSupplierMSICID_Supplier = "00000";
                }
                order.EInvoiceRegBusinessActivityDescription_Supplier = supplierDetail.EInvoiceRegBusinessActivityDescription;
                if (string.IsNullOrEmpty(order.EInvoiceRegBusinessActivityDescription_Supplier))
                {
                    order.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable";
                }

                // The address lines have no placeholder fallback and may stay null or empty.
                order.EInvoiceAddressLine0_Supplier = supplierDetail.EInvoiceAddressLine0;
                order.EInvoiceAddressLine1_Supplier = supplierDetail.EInvoiceAddressLine1;
                order.EInvoiceAddressLine2_Supplier = supplierDetail.EInvoiceAddressLine2;
                order.EInvoiceAddressPostalZone_Supplier = supplierDetail.EInvoiceAddressPostalZone;
                if (string.IsNullOrEmpty(order.EInvoiceAddressPostalZone_Supplier))
                {
                    order.EInvoiceAddressPostalZone_Supplier = "NA";
                }
                order.EInvoiceAddressCityName_Supplier = supplierDetail.EInvoiceAddressCityName;
                if (string.IsNullOrEmpty(order.EInvoiceAddressCityName_Supplier))
                {
                    order.EInvoiceAddressCityName_Supplier = "NA";
                }
                order.AcEInvoiceAddressStateID_Supplier = supplierDetail.AcEInvoiceAddressStateID;
                if (string.IsNullOrEmpty(order.AcEInvoiceAddressStateID_Supplier))
                {
                    order.AcEInvoiceAddressStateID_Supplier = "17"; // Not Applicable
                }
                order.AcEInvoiceAddressCountryID_Supplier = supplierDetail.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(order.AcEInvoiceAddressCountryID_Supplier))
                {
                    order.AcEInvoiceAddressCountryID_Supplier = "MYS"; // Malaysia
                }
                order.EInvoiceRegContactNumber_Supplier = supplierDetail.EInvoiceRegContactNumber;
                if (string.IsNullOrEmpty(order.EInvoiceRegContactNumber_Supplier))
                {
                    order.EInvoiceRegContactNumber_Supplier = "NA";
                }
            }
            else
            {
                #region Supplier = auto generated from customerDetail if string is empty from trans object
                // Request-override branch: a null request value means it was not sent and the
                // supplier master is used instead. An empty string counts as sent, so it is kept,
                // and is then replaced by a placeholder only for the fields that have an
                // IsNullOrEmpty check.
                if (docHeader.EInvoiceRegName_Supplier != null)
                {
                    order.EInvoiceRegName_Supplier = docHeader.EInvoiceRegName_Supplier;
                }
                else
                {
                    order.EInvoiceRegName_Supplier = supplierDetail.EInvoiceRegName;
                }

                if (docHeader.EInvoiceRegTIN_Supplier != null)
                {
                    order.EInvoiceRegTIN_Supplier = docHeader.EInvoiceRegTIN_Supplier;
                }
                else
                {
                    order.EInvoiceRegTIN_Supplier = supplierDetail.EInvoiceRegTIN;
                }
                if (string.IsNullOrEmpty(order.EInvoiceRegTIN_Supplier))
                {
                    order.EInvoiceRegTIN_Supplier = "EI00000000010"; // GENERAL PUBLIC
                }

                if (docHeader.EInvoiceRegNumber_Supplier != null)
                {
                    order.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier;
                }
                else
                {
                    order.EInvoiceRegNumber_Supplier = supplierDetail.EInvoiceRegNumber;
                }

                // This branch also defaults IsMalaysian to Y and the registration type to NRIC
                // when both sources are empty; the master-only branch above leaves them as found.
                if (docHeader.EInvoiceSupplierIsMalaysian != null)
                {
                    order.EInvoiceSupplierIsMalaysian = docHeader.EInvoiceSupplierIsMalaysian;
                }
                else
                {
                    order.EInvoiceSupplierIsMalaysian = supplierDetail.EInvoiceIsMalaysian;
                }
                if (string.IsNullOrEmpty(order.EInvoiceSupplierIsMalaysian))
                {
                    order.EInvoiceSupplierIsMalaysian = "Y";
                }

                if (docHeader.EInvoiceSupplierRegType != null)
                {
                    order.EInvoiceSupplierRegType = docHeader.EInvoiceSupplierRegType;
                }
                else
                {
                    order.EInvoiceSupplierRegType = supplierDetail.EInvoiceRegType;
                }
                if (string.IsNullOrEmpty(order.EInvoiceSupplierRegType))
                {
                    order.EInvoiceSupplierRegType = "NRIC";
                }

                if (docHeader.EInvoiceRegNumber_Supplier != null)
                {
                    order.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier;
                }
                else
                {
                    order.EInvoiceRegNumber_Supplier = supplierDetail.EInvoiceRegNumber;
                }

                // Here the matching per-type number always takes the general registration number,
                // while the master-only branch prefers the supplier's own per-type value.
                if (order.EInvoiceSupplierRegType == "NRIC")
                {
                    order.EInvoiceSupplierRegNumber_NRIC = order.EInvoiceRegNumber_Supplier;
                }
                else if (order.EInvoiceSupplierRegType == "BRN")
                {
                    order.EInvoiceSupplierRegNumber_BRN = order.EInvoiceRegNumber_Supplier;
                }
                else if (order.EInvoiceSupplierRegType == "PASSPORT")
                {
                    order.EInvoiceSupplierRegNumber_PASSPORT = order.EInvoiceRegNumber_Supplier;
                }
                else if (order.EInvoiceSupplierRegType == "ARMY")
                {
                    order.EInvoiceSupplierRegNumber_ARMY = order.EInvoiceRegNumber_Supplier;
                }

                if (docHeader.EInvoiceRegSSTNumber_Supplier != null)
                {
                    order.EInvoiceRegSSTNumber_Supplier = docHeader.EInvoiceRegSSTNumber_Supplier;
                }
                else
                {
                    order.EInvoiceRegSSTNumber_Supplier = supplierDetail.EInvoiceRegSSTNumber;
                }
                if (string.IsNullOrEmpty(order.EInvoiceRegSSTNumber_Supplier))
                {
                    order.EInvoiceRegSSTNumber_Supplier = "NA";
                }

                if (docHeader.EInvoiceRegTourismTaxRegNumber_Supplier != null)
                {
                    order.EInvoiceRegTourismTaxRegNumber_Supplier = docHeader.EInvoiceRegTourismTaxRegNumber_Supplier;
                }
                else
                {
                    order.EInvoiceRegTourismTaxRegNumber_Supplier = supplierDetail.EInvoiceRegTourismTaxRegNumber;
                }
                if (string.IsNullOrEmpty(order.EInvoiceRegTourismTaxRegNumber_Supplier))
                {
                    order.EInvoiceRegTourismTaxRegNumber_Supplier = "NA";
                }

                if (docHeader.EInvoiceRegEmail_Supplier != null)
                {
                    order.EInvoiceRegEmail_Supplier = docHeader.EInvoiceRegEmail_Supplier;
                }
                else
                {
                    order.EInvoiceRegEmail_Supplier = supplierDetail.EInvoiceRegEmail;
                }
                if (string.IsNullOrEmpty(order.EInvoiceRegEmail_Supplier))
                {
                    order.EInvoiceRegEmail_Supplier = "NA";
                }

                if (docHeader.AcEInvoiceSupplierMSICID_Supplier != null)
                {
                    order.AcEInvoiceSupplierMSICID_Supplier = docHeader.AcEInvoiceSupplierMSICID_Supplier;
                }
                else
                {
                    order.AcEInvoiceSupplierMSICID_Supplier = supplierDetail.AcEInvoiceSupplierMSICID;
                }
                if (string.IsNullOrEmpty(order.AcEInvoiceSupplierMSICID_Supplier))
                {
                    order.AcEInvoiceSupplierMSICID_Supplier = "00000";
                }

                if (docHeader.EInvoiceRegBusinessActivityDescription_Supplier != null)
                {
                    order.EInvoiceRegBusinessActivityDescription_Supplier = docHeader.EInvoiceRegBusinessActivityDescription_Supplier;
                }
                else
                {
                    order.EInvoiceRegBusinessActivityDescription_Supplier = supplierDetail.EInvoiceRegBusinessActivityDescription;
                }
                if (string.IsNullOrEmpty(order.EInvoiceRegBusinessActivityDescription_Supplier))
                {
                    order.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable";
                }

                // All three address lines follow Line0: if Line0 is sent, Line1 and Line2 also
                // come from the request, even when they are null there.
                if (docHeader.EInvoiceAddressLine0_Supplier != null)
                {
                    order.EInvoiceAddressLine0_Supplier = docHeader.EInvoiceAddressLine0_Supplier;
                    order.EInvoiceAddressLine1_Supplier = docHeader.EInvoiceAddressLine1_Supplier;
                    order.EInvoiceAddressLine2_Supplier = docHeader.EInvoiceAddressLine2_Supplier;
                }
                else
                {
                    order.EInvoiceAddressLine0_Supplier = supplierDetail.EInvoiceAddressLine0;
                    order.EInvoiceAddressLine1_Supplier = supplierDetail.EInvoiceAddressLine1;
                    order.EInvoiceAddressLine2_Supplier = supplierDetail.EInvoiceAddressLine2;
                }

                if (docHeader.EInvoiceAddressPostalZone_Supplier != null)
                {
                    order.EInvoiceAddressPostalZone_Supplier = docHeader.EInvoiceAddressPostalZone_Supplier;
                }
                else
                {
                    order.EInvoiceAddressPostalZone_Supplier = supplierDetail.EInvoiceAddressPostalZone;
                }
                if (string.IsNullOrEmpty(order.EInvoiceAddressPostalZone_Supplier))
                {
                    order.EInvoiceAddressPostalZone_Supplier = "NA";
                }

                if (docHeader.EInvoiceAddressCityName_Supplier != null)
                {
                    order.EInvoiceAddressCityName_Supplier = docHeader.EInvoiceAddressCityName_Supplier;
                }
                else
                {
                    order.EInvoiceAddressCityName_Supplier = supplierDetail.EInvoiceAddressCityName;
                }
                if (string.IsNullOrEmpty(order.EInvoiceAddressCityName_Supplier))
                {
                    order.EInvoiceAddressCityName_Supplier = "NA";
                }

                if (docHeader.AcEInvoiceAddressStateID_Supplier != null)
                {
                    order.AcEInvoiceAddressStateID_Supplier = docHeader.AcEInvoiceAddressStateID_Supplier;
                }
                else
                {
                    order.AcEInvoiceAddressStateID_Supplier = supplierDetail.AcEInvoiceAddressStateID;
                }
                if (string.IsNullOrEmpty(order.AcEInvoiceAddressStateID_Supplier))
                {
                    order.AcEInvoiceAddressStateID_Supplier = "17";
                }

                if (docHeader.AcEInvoiceAddressCountryID_Supplier != null)
                {
                    order.AcEInvoiceAddressCountryID_Supplier = docHeader.AcEInvoiceAddressCountryID_Supplier;
                }
                else
                {
                    order.AcEInvoiceAddressCountryID_Supplier = supplierDetail.AcEInvoiceAddressCountryID;
                }
                if (string.IsNullOrEmpty(order.AcEInvoiceAddressCountryID_Supplier))
                {
                    order.AcEInvoiceAddressCountryID_Supplier = "MYS";
                }

                if (docHeader.EInvoiceRegContactNumber_Supplier != null)
                {
                    order.EInvoiceRegContactNumber_Supplier = docHeader.EInvoiceRegContactNumber_Supplier;
                }
                else
                {
                    order.EInvoiceRegContactNumber_Supplier = supplierDetail.EInvoiceRegContactNumber;
                }
                if (string.IsNullOrEmpty(order.EInvoiceRegContactNumber_Supplier))
                {
                    order.EInvoiceRegContactNumber_Supplier = "NA";
                }
                #endregion
            }

            // ==== Buyer Setting ==== //

            order.EInvoiceRegName_Buyer = companyDetail.EInvoiceRegName;
            // The buyer party is the company that owns the location, copied straight from the
            // company record with no placeholder fallback, so empty company values stay empty.
            order.EInvoiceRegTIN_Buyer = companyDetail.EInvoiceRegTIN;
            order.EInvoiceRegNumber_Buyer = companyDetail.EInvoiceRegNumber;

            order.EInvoiceBuyerIsMalaysian = companyDetail.EInvoiceIsMalaysian;
            order.EInvoiceBuyerRegType = companyDetail.EInvoiceRegType;
            order.EInvoiceBuyerRegNumber_NRIC = companyDetail.EInvoiceRegNumber_NRIC;
            order.EInvoiceBuyerRegNumber_PASSPORT = companyDetail.EInvoiceRegNumber_PASSPORT;
            order.EInvoiceBuyerRegNumber_BRN = companyDetail.EInvoiceRegNumber_BRN;
            order.EInvoiceBuyerRegNumber_ARMY = companyDetail.EInvoiceRegNumber_ARMY;

            order.EInvoiceRegSSTNumber_Buyer = companyDetail.EInvoiceRegSSTNumber;

            order.EInvoiceRegEmail_Buyer = companyDetail.EInvoiceRegEmail;

            order.EInvoiceAddressLine0_Buyer = companyDetail.EInvoiceAddressLine0;
            order.EInvoiceAddressLine1_Buyer = companyDetail.EInvoiceAddressLine1;
            order.EInvoiceAddressLine2_Buyer = companyDetail.EInvoiceAddressLine2;
            order.EInvoiceAddressPostalZone_Buyer = companyDetail.EInvoiceAddressPostalZone;
            order.EInvoiceAddressCityName_Buyer = companyDetail.EInvoiceAddressCityName;
            order.AcEInvoiceAddressStateID_Buyer = companyDetail.AcEInvoiceAddressStateID;
            order.AcEInvoiceAddressCountryID_Buyer = companyDetail.AcEInvoiceAddressCountryID;
            order.EInvoiceRegContactNumber_Buyer = companyDetail.EInvoiceRegContactNumber;

            // The version comes from the company's e-invoice configuration when there is one, and
            // falls back to a fixed value when the helper returns null.
            var configHQ = eInvoiceMYSHelper.InitEInvoiceData(CompanyAcCompanyID);

            if (configHQ != null)
            {
                order.EInvoiceVersion = configHQ.EInvoiceVersion;
            }
            else
            {
                order.EInvoiceVersion = "1.0"; // https://sdk.myinvois.hasil.gov.my/release-notes/
            }

            // The e-invoice document number is the supplier's invoice number, not the debit note
            // ID.
            order.EInvoiceDocumentNumber = order.SupplierInvoiceNumber;
            order.EInvoiceValidationUUID_Original = string.Empty;
            order.EInvoiceCancelReason = string.Empty;

            order.EInvoiceDate = tAcSupDebitNoteMDate.Date;
            // Keeps the document's calendar day and adds the current time of day; for example, a
            // document dated the 5th and saved at 14:30 gets the 5th at 14:30.
            order.EInvoiceDateTime = tAcSupDebitNoteMDate.Date.Add(DateTime.Now.TimeOfDay);
            order.EInvoiceIssuerDigitalSignature = string.Empty;
            // The e-invoice currency is taken from the supplier master with a fixed rate of 1.00,
            // separately from the request currency and rate stored on the document.
            order.AcEInvoiceCurrencyID = supplierDetail.AcCurrencyID;
            order.EInvoiceCurrencyRate = 1.00m;
            order.AcEInvoiceBillingFrequencyID = null;
            order.EInvoiceBillingPeriodStartDate = null;
            order.EInvoiceBillingPeriodEndDate = null;
            order.AcEInvoiceItemTaxTypeID_Document = order.AcEInvoiceItemTaxTypeID_Document ?? string.Empty;
            order.EInvoiceDocumentTaxAmountPerTaxType = 0.00m;
            order.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0.00m;
            order.EInvoiceDocumentTaxExemptionDetails = null;
            order.EInvoiceDocumentAmountExemptedFromTax = 0.00m;

            order.EInvoiceTotalFeeChargeAmount = 0.00m;
            // Rounding takes the document-currency cent balance, as the other e-invoice totals
            // take the document-currency amounts.
            order.EInvoiceRoundingAmount = order.DocumentCentBalance;
            order.EInvoiceTotalTaxAmount = order.DocumentItemGSTAmount;
            order.EInvoiceTotalNetAmount = order.DocumentItemTotalPriceWithoutGST;
            order.EInvoiceTotalExcludingTax = order.DocumentItemTotalPriceWithoutGST - order.DocumentDiscountAmount;
            order.EInvoiceTotalIncludingTax = order.EInvoiceTotalExcludingTax + order.DocumentItemGSTAmount;
            order.EInvoiceTotalPayableAmount = order.DocumentFinalAmount;

            order.AcEInvoicePaymentModeID = null;
            order.EInvoiceSupplierBankAccountNumber = null;
            order.EInvoicePaymentTerms = null;
            order.EInvoicePrePaymentAmount = 0.00m;
            order.EInvoicePrePaymentDate = null;
            order.EInvoicePrePaymentDateTime = null;
            order.EInvoicePrePaymentReferenceNumber = null;

            order.EInvoiceBillReferenceNumber = null;
            order.EInvoiceIsShippingRecipientApplicable = "N";
            order.EInvoiceIsBillingSameAsShipping = "Y"; // meaning if your are the distributor or you are providing the same goods and services direct to the buyer same as its backend company
            order.EInvoiceShippingRecipientName = null;
            order.EInvoiceShippingRecipientAddressLine0 = null;
            order.EInvoiceShippingRecipientAddressLine1 = null;
            order.EInvoiceShippingRecipientAddressLine2 = null;
            order.EInvoiceShippingRecipientAddressPostalZone = null;
            order.EInvoiceShippingRecipientAddressCityName = null;
            order.AcEInvoiceAddressStateID_ShippingRecipient = null;
            order.AcEInvoiceAddressCountryID_ShippingRecipient = null;
            order.EInvoiceShippingRecipientTIN = null;
            order.EInvoiceShippingRecipientRegNumber = null;

            order.EInvoiceShippingRecipientIsMalaysian = "Y"; // debit / credit note master table does not have supporting
            order.EInvoiceShippingRecipientRegType = "BRN"; // debit / credit note master table does not have supporting
            order.EInvoiceShippingRecipientRegNumber_NRIC = null;
            order.EInvoiceShippingRecipientRegNumber_PASSPORT = null;
            order.EInvoiceShippingRecipientRegNumber_BRN = null;
            order.EInvoiceShippingRecipientRegNumber_ARMY = null;

            order.EInvoiceCustomsFormReferenceNumber = null;
            order.EInvoiceIncoterms = null;
            order.EInvoiceFreeTradeAgreement = null;
            order.EInvoiceAuthorisationNumberForCertifiedExporter = null;

            order.EInvoiceCustomsFormNo2ReferenceNumber = null;
            order.EInvoiceAdditionalDiscountAmount = 0.00m;
            order.EInvoiceAdditionalFeeAmount = 0.00m;
            order.EInvoiceOtherChargesIsEnabled = "N";
            order.EInvoiceOtherChargesAmount = 0.00m;
            order.EInvoiceOtherChargesReason = null;
            #endregion
            // --- 2025-08-01 EINV Customisation for Debit Credit Notes Posting Saving Simulation --- end

            foreach (var detRow in docDetail)
            {
                #region Item Data Validation
                // A fresh list for each line; the code below reads stock[0], which relies on the
                // check that stops lines whose lookup returns no row.
                List<Acvw_AcStockCompany> stock = new List<Acvw_AcStockCompany>();

                // Both IDs must be empty strings, not null, for a line to skip the lookup. Such a
                // line gets one blank stock entry, whose null accounts and codes make the defaults
                // below apply.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany acvw_AcStockCompany = new Acvw_AcStockCompany();
                    stock.Add(acvw_AcStockCompany);
                }
                else
                {
                    IDbDataParameter Param1 = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: System.Data.DbType.String);
                    IDbDataParameter Param2 = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: System.Data.DbType.String);
                    // The view is filtered by company as well as stock and UOM, so a stock code
                    // that exists only under another company counts as missing.
                    stock = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, StockIsSerialNumber, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new IDbDataParameter[] { sqlparam001, Param1, Param2 });
                }

                if (stock.Count == 0)
                {
                    // Each C# foreach iteration has its own detRow variable, so the message names
                    // the line that failed, not the last one in the loop.
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var name = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ValidationFailure(name, message, docHeader.AcSupDebitNoteMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
                #endregion

                #region Second Validation
                // Validate re-runs every rule attached so far, header checks included. The first
                // line whose stock is missing throws here, before later lines are looked at and
                // before anything is saved.
                validate = validator.Validate(request.SupplierDebitNote);

                if (!validate.IsValid) { throw validate.ToException(); }

                #region Map Detail Row
                var orderDetail = new AcSupDebitNoteD();
                // Detail IDs are new GUID strings, so each call creates new detail rows and never
                // reuses earlier ones.
                orderDetail.AcSupDebitNoteDID = Guid.NewGuid().ToString();
                orderDetail.AcSupDebitNoteMID = docHeader.AcSupDebitNoteMID;
                orderDetail.ItemNo = detRow.ItemNo;
                // Display order is the same as the caller's ItemNo, and the response is also
                // sorted by ItemNo.
                orderDetail.ItemDisplaySeq = detRow.ItemNo;
                orderDetail.AcCompanyID = CompanyAcCompanyID;
                orderDetail.AcStockID = detRow.AcStockID;
                orderDetail.AcStockUOMID = detRow.AcStockUOMID;
                orderDetail.ItemUnitPrice = detRow.ItemUnitPrice;
                orderDetail.ItemQuantity = detRow.ItemQuantity;
                orderDetail.ItemGrossTotal = detRow.ItemGrossTotal;
                orderDetail.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                orderDetail.ItemDiscountAmount = detRow.ItemDiscountAmount;
                orderDetail.ItemTotalPrice = detRow.ItemTotalPrice;
                orderDetail.AcLocationID = docHeader.AcLocationID;
                orderDetail.ItemCurrencyRate = docHeader.CurrencyRate;
                orderDetail.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                orderDetail.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                orderDetail.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                orderDetail.ItemRemark1 = detRow.ItemRemark1;
                orderDetail.ItemRemark2 = "";
                orderDetail.MatchIsActive = "N";
                orderDetail.MatchType = "";
                orderDetail.MatchDocumentNo = "";
                orderDetail.MatchItemNo = 0;
                orderDetail.CreateBy = user;
                orderDetail.CreateDate = DateTime.Now;
                orderDetail.EditBy = user;
                orderDetail.EditDate = DateTime.Now;
                orderDetail.Stamp = 0;
                orderDetail.AcTaxID = "";
                // The GST percent and amounts are zero, so each price, gross, discount and total
                // pair has identical with- and without-GST values.
                orderDetail.ItemIsGSTInclusive = "Y";
                orderDetail.ItemIsCapitalGoods = "N";
                orderDetail.ItemGSTPercent = 0;
                orderDetail.ItemUnitPriceInput = detRow.ItemUnitPrice;
                orderDetail.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                orderDetail.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                orderDetail.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                orderDetail.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                orderDetail.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                orderDetail.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                orderDetail.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                orderDetail.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                orderDetail.ItemGSTAmount = 0.00m;
                orderDetail.ItemLocalGSTAmount = 0.00m;
                orderDetail.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotal;
                orderDetail.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotal;
                orderDetail.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmount;
                orderDetail.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmount;
                orderDetail.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPrice;
                orderDetail.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPrice;

                // A negative quantity posts to the sales-return account and any other quantity to
                // the sales account. The stock's own account is used when set, otherwise the
                // company default; for example, quantity -2 on a stock with no return account uses
                // CompanySetting[0].AccountNoSalesReturn.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(stock[0].AccountNoSalesReturn))
                    {
                        orderDetail.AccountNoItem = stock[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        orderDetail.AccountNoItem = CompanySetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(stock[0].AccountNoSales))
                    {
                        orderDetail.AccountNoItem = stock[0].AccountNoSales;
                    }
                    else
                    {
                        orderDetail.AccountNoItem = CompanySetting[0].AccountNoSales;
                    }
                }
                // The GST account is always the company's input control account, even though this
                // document carries no GST.
                orderDetail.AccountNoGST = CompanySetting[0].AccountNoGSTInputControl;
                orderDetail.AcAccountDepartmentID = CompanySetting[0].AcAccountDepartmentID;
                orderDetail.AcAccountJobID = CompanySetting[0].AcAccountJobID;
                orderDetail.AcTariffID = "";
                // Lines that skipped the lookup get a null barcode from the blank stock entry.
                orderDetail.StockBarcode = stock[0].StockBarcode;
                orderDetail.ItemRemark3 = "";

                // --- 2025-08-01 EINV Customisation for Debit Credit Notes Posting Saving Simulation --- start
                orderDetail.EInvoiceItemDescription = detRow.ItemRemark1.Length <= 300 ? detRow.ItemRemark1 : detRow.ItemRemark1.Substring(0, 300);
                orderDetail.EInvoiceItemUnitPrice = orderDetail.ItemUnitPriceWithoutGST;
                orderDetail.EInvoiceItemTaxRate = 0.00m;
                orderDetail.EInvoiceItemTaxAmount = 0.00m;
                orderDetail.EInvoiceItemSubTotal = orderDetail.ItemGrossTotalWithoutGST;
                orderDetail.EInvoiceItemTotalExcludingTax = orderDetail.ItemTotalPriceWithoutGST;
                orderDetail.EInvoiceItemQuantity = detRow.ItemQuantity;
                // Capped at five characters, so a UOM of CARTON becomes CARTO; an empty UOM stays
                // empty.
                orderDetail.EInvoiceItemMeasurement = detRow.AcStockUOMID.Length <= 5 ? detRow.AcStockUOMID : detRow.AcStockUOMID.Substring(0, 5);
                orderDetail.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;
                // Precedence: the stock's tax type first, then the request line's value, then a
                // fixed default. For a line that skipped the lookup, the blank stock entry has
                // null here, so the request value decides.
                orderDetail.AcEInvoiceItemTaxTypeID = (stock?.FirstOrDefault()?.AcEInvoiceItemTaxTypeID)
                       ?? (detRow?.AcEInvoiceItemTaxTypeID)
                       ?? "06";
                orderDetail.AcEInvoiceItemClassificationID = (stock?.FirstOrDefault()?.AcEInvoiceItemClassificationID)
                       ?? (detRow?.AcEInvoiceItemClassificationID)
                       ?? "022"; // Customisation use only
                // --- 2025-08-01 EINV Customisation for Debit Credit Notes Posting Saving Simulation --- end

                orderDetails.Add(orderDetail);
                #endregion
            }

            #endregion

            #region save order and details
            // Raises the command timeout to 600 seconds for the later commands on this connection,
            // which include the save and every posting procedure.
            Db.SetCommandTimeout(600);

            // The master row and all detail rows are saved in one transaction, so a failure on any
            // detail row also undoes the master row.
            using (var trans = Db.OpenTransaction())
            {
                try
                {
                    // OrmLite's Save inserts when no row with the primary key exists and updates
                    // otherwise; the duplicate check above means this call inserts.
                    Db.Save(order);
                    foreach (var item in orderDetails) Db.Save(item);
                    trans.Commit();

                }
                catch (Exception ex)
                {
                    // After rollback, the exception becomes a DocumentSaving failure. Its rule
                    // always adds a failure, so the Validate below always throws and the posting
                    // steps never run for an unsaved document.
                    trans.Rollback();
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var name = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        // The message is the document number, two line breaks, then the database
                        // error text.
                        var message = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupDebitNoteMID, Environment.NewLine, ex.Message);
                        var failure = new ValidationFailure(name, message, docHeader.AcSupDebitNoteMID, "DocumentSaving");
                        context.AddFailure(failure);
                    });

                    validate = validator.Validate(request.SupplierDebitNote);

                    if (!validate.IsValid) { throw validate.ToException(); }
                }
            }

            // Records the step in progress, so a failure message can name the stage at which
            // posting stopped.
            var strPostingSteps = "";

            // Posting runs after the commit and outside any transaction opened here. The
            // procedures run in order: state reset, statement, GST, account, e-invoice, stock. A
            // failure skips the remaining steps, and the saved document and the steps already run
            // are not reversed by this method.
            try
            {
                strPostingSteps = "Posting State";

                IDbCommand StateProcess = Db.CreateCommand();
                // The document is identified only by its debit note ID, and the same ID parameter
                // is passed to every procedure in the chain.
                StateProcess.CommandText = "EXEC dbo.pfPostSupDebitNotePostingState @DocumentNumber, 'RESET'";
                StateProcess.CommandType = CommandType.Text;
                StateProcess.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupDebitNoteMID));
                StateProcess.ExecNonQuery();

                strPostingSteps = "Posting Statement";

                IDbCommand OpenStatement = Db.CreateCommand();
                OpenStatement.CommandText = "EXEC dbo.pfPostSupDebitNoteToStatement @DocumentNumber";
                OpenStatement.CommandType = CommandType.Text;
                OpenStatement.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupDebitNoteMID));
                OpenStatement.ExecNonQuery();

                strPostingSteps = "Posting GST";

                IDbCommand PostGST = Db.CreateCommand();
                PostGST.CommandText = "EXEC dbo.pfPostSupDebitNoteGST @DocumentNumber";
                PostGST.CommandType = CommandType.Text;
                PostGST.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupDebitNoteMID));
                PostGST.ExecNonQuery();

                strPostingSteps = "Posting Account";

                IDbCommand PostAccount = Db.CreateCommand();
                PostAccount.CommandText = "EXEC dbo.pfPostSupDebitNoteAccount @DocumentNumber";
                PostAccount.CommandType = CommandType.Text;
                PostAccount.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupDebitNoteMID));
                PostAccount.ExecNonQuery();

                // --- 2025-08-01 EINV Customisation for Debit Credit Notes Posting Saving Simulation --- start
                strPostingSteps = "Posting EInvoice";

                IDbCommand PostEInvoice = Db.CreateCommand();
                PostEInvoice.CommandText = "EXEC dbo.pfPostSupDebitNoteEInvoice @DocumentNumber";
                PostEInvoice.CommandType = CommandType.Text;
                PostEInvoice.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupDebitNoteMID));
                PostEInvoice.ExecuteNonQuery();
                // --- 2025-08-01 EINV Customisation for Debit Credit Notes Posting Saving Simulation --- end

                strPostingSteps = "Posting Stock";

                IDbCommand PostStock = Db.CreateCommand();
                PostStock.CommandText = "EXEC dbo.pfPostSupDebitNoteStock @DocumentNumber";
                PostStock.CommandType = CommandType.Text;
                PostStock.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupDebitNoteMID));
                PostStock.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // As with the save failure, this rule always adds a failure, so the Validate below
                // throws a DocumentPosting error whose message carries the step name from
                // strPostingSteps.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var name = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var message = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupDebitNoteMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(name, message, docHeader.AcSupDebitNoteMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                validate = validator.Validate(request.SupplierDebitNote);

                if (!validate.IsValid) { throw validate.ToException(); }
            }
            #endregion
            #endregion

            // The response is built only when saving and every posting step succeed.
            var response = new CreateSupplierDebitNoteSimpleResponse();
            response.SupplierDebitNote = new SupplierDebitNoteSimple();
            // The header and lines are read back from the database after posting, so the response
            // shows the stored values, including any the procedures changed, rather than the
            // objects built above.
            response.SupplierDebitNote.DocumentHeader = Db.Single<AcSupDebitNoteMSimple>(x => x.AcSupDebitNoteMID == docHeader.AcSupDebitNoteMID);
            // Lines are sorted by ItemNo in memory after the select.
            response.SupplierDebitNote.DocumentDetails = Db.Select<AcSupDebitNoteDSimple>(o => o.AcSupDebitNoteMID == docHeader.AcSupDebitNoteMID).OrderBy(p => p.ItemNo).ToList();

            return response;

        }

    }
}
