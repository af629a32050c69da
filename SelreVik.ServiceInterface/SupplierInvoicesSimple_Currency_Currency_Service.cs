/*
 * Creates a foreign-currency supplier invoice from one request, saves it, posts it through stored
 * procedures and returns the stored rows. Post first checks the request with a fixed validator. It
 * then runs database lookups, and for each lookup that fails it adds an always-failing rule to a
 * second validator, so each Validate call on that validator turns the collected failures into one
 * exception. The header comes from the request, the company settings reached through the location,
 * the supplier master and an e-invoice helper, and each line adds a stock lookup. Lines are saved
 * with the header in one transaction only after every line passes, and posting runs after the
 * commit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Windows.Forms;

using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;

using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.Types.SupplierInvoice;
using SmartAccLibrary;
using System.Data.Odbc;

using SelreVik.ServiceInterface.lib.EInvoiceMYS;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Net.Mail;
using System.Net.Http.Headers;
using ServiceStack.Text;
using SelreVik.ServiceInterface.Helpers;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// AcSupInvoiceMSimple_Currency
    /// </summary>
    [Authenticate]
    public class SupplierInvoicesSimple_Currency_Currency_Service : Service
    {
        private const Int32 PageCount = 20;

        #region Document
        //
        // Document
        //
        /// <summary>
        /// Post
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [RequiredPermission("SupplierInvoice-Transaction.ADD")]
        public object Post(CreateSupplierInvoiceSimple_Currency request)
        {
            // (R) Alert: Increase command timeout duration (To fix SQLTimeout Error.)
            OrmLiteConfig.SetCommandTimeout(Db, 600);

            // The header and lines are mapped into the entity shapes the method reads from here
            // on. The validators keep receiving the original request.SupplierInvoice, while
            // docHeader and docDetails feed every lookup and every stored value.
            SupplierInvoiceSimple_Currency reqSupplierInvoice = request.SupplierInvoice;
            AcSupInvoiceMSimple_Currency docHeader = reqSupplierInvoice.DocumentHeader.ConvertTo<AcSupInvoiceMSimple_Currency>();
            List<AcSupInvoiceDSimple_Currency> docDetails = reqSupplierInvoice.DocumentDetails.ConvertTo<List<AcSupInvoiceDSimple_Currency>>();

            // Built field by field below and written only in the Saving region, so an exception
            // thrown before then stores nothing for this request.
            AcSupInvoiceM acSupInvoiceM = new AcSupInvoiceM();
            // Collects one entity per request line, in request order. An entity is added only
            // after its line passes every check, and the list is saved after the header.
            List<AcSupInvoiceD> acSupInvoiceD = new List<AcSupInvoiceD>();

            #region Validation (Booking)
            //
            // Validation (Booking)
            //
            SupplierInvoiceSimple_Currency_Add_Validator validator_booking = new SupplierInvoiceSimple_Currency_Add_Validator();
            // This empty result is replaced at once. The same variable is reused for every later
            // Validate call and for the failures built in the two catch blocks.
            ValidationResult results_booking = new ValidationResult();
            results_booking = validator_booking.Validate(request.SupplierInvoice);

            // A failure in this first stage throws before any database lookup runs.
            if (!results_booking.IsValid)
                throw results_booking.ToException();
            #endregion
            #region Validation
            //
            // Validation
            //
            SupplierInvoiceSimpleValidator_Currency validator = new SupplierInvoiceSimpleValidator_Currency();

            #region Header > Record Exists (AcSupInvoiceMID)
            // Each existence check builds its own command on the service connection and reads one
            // scalar. The result only decides whether a failing rule is added and is not kept.
            IDbCommand dbCmdRecExist_AcSupInvoiceMID = Db.CreateCommand();
            // ExecuteScalar returns null when no row matches, and that null is what the checks
            // below test.
            dbCmdRecExist_AcSupInvoiceMID.CommandText = @"SELECT 1 As Record FROM AcSupInvoiceM WHERE AcSupInvoiceMID = @AcSupInvoiceMID";
            dbCmdRecExist_AcSupInvoiceMID.CommandType = CommandType.Text;

            // The invoice ID from the request is both the key checked here and the key the header
            // is saved under, so a match means an invoice with this ID is already stored.
            IDbDataParameter pAcSupInvoiceMID = Db.CreateParam("AcSupInvoiceMID", docHeader.AcSupInvoiceMID, typeof(String));
            dbCmdRecExist_AcSupInvoiceMID.Parameters.Add(pAcSupInvoiceMID);

            // ExecuteScalar reads the first column of the first row, so any matching invoice
            // returns 1 and the rule below is added.
            Object dbCmdRecExist_AcSupInvoiceMIDObj = dbCmdRecExist_AcSupInvoiceMID.ExecuteScalar();

            if (dbCmdRecExist_AcSupInvoiceMIDObj != null)
            {
                // The rule always fails when it runs. It is added only after the lookup found a
                // match, so adding it is what rejects the request.
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        // The failure is reported under the name IsExists, as are the duplicate,
                        // location, supplier and stock failures in this method, with the invoice
                        // ID as the attempted value.
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        // The message is built when Validate runs, not when the rule is added,
                        // from the captured docHeader.
                        var failureMsg = String.Format("Record already exists. Invoice Number: {0}", docHeader.AcSupInvoiceMID);
                        var newFailure = new ValidationFailure(propName, failureMsg, docHeader.AcSupInvoiceMID) { ErrorCode = "RecordExists" };
                        // AddFailure records the failure with its error code, and ToException
                        // later turns all collected failures into one validation exception.
                        context.AddFailure(newFailure);
                    });
            }
            #endregion
            #region Header > Record Exists (SupplierInvoiceNumber + AcSupplierID)
            IDbCommand dbCmdRecExist_SupplierInvoiceNumber = Db.CreateCommand();
            // A supplier invoice number may appear only once per supplier.
            dbCmdRecExist_SupplierInvoiceNumber.CommandText = @"SELECT 1 As Record FROM AcSupInvoiceM WHERE AcSupplierID = @AcSupplierID AND SupplierInvoiceNumber = @SupplierInvoiceNumber";
            dbCmdRecExist_SupplierInvoiceNumber.CommandType = CommandType.Text;

            // Both values are sent as string parameters.
            IDbDataParameter pAcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(String));
            IDbDataParameter pSupplierInvoiceNumber = Db.CreateParam("SupplierInvoiceNumber", docHeader.SupplierInvoiceNumber, typeof(String));
            dbCmdRecExist_SupplierInvoiceNumber.Parameters.Add(pAcSupplierID);
            dbCmdRecExist_SupplierInvoiceNumber.Parameters.Add(pSupplierInvoiceNumber);

            // A null result means this supplier has no stored invoice under that number yet, and
            // no rule is added.
            Object dbCmdRecExist_SupplierInvoiceNumberObj = dbCmdRecExist_SupplierInvoiceNumber.ExecuteScalar();

            // This check is independent of the ID check, so a request that repeats both the ID and
            // the supplier's invoice number gets two failures.
            if (dbCmdRecExist_SupplierInvoiceNumberObj != null)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var failureMsg = String.Format("Record already exists. Supplier ID: {0}; Invoice Number: {1}", docHeader.AcSupplierID, docHeader.SupplierInvoiceNumber);
                        // The attempted value is still the invoice ID, even though the duplicate
                        // is about the supplier and invoice number.
                        var newFailure = new ValidationFailure(propName, failureMsg, docHeader.AcSupInvoiceMID) { ErrorCode = "RecordExists" };
                        context.AddFailure(newFailure);
                    });
            }
            #endregion

            #region Header > Location not exists (AcLocationID)
            // Unlike the duplicate checks, the rule here is added when the lookup finds nothing: a
            // null scalar means the location ID is unknown.
            IDbCommand dbCmdNotExistLoc = Db.CreateCommand();
            dbCmdNotExistLoc.CommandText = @"SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmdNotExistLoc.CommandType = CommandType.Text;

            // The request location is used again in the Header region to find the company, so that
            // lookup only runs once this check has passed.
            IDbDataParameter pAcLocationIDNotExist = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(String));
            dbCmdNotExistLoc.Parameters.Add(pAcLocationIDNotExist);

            Object dbCmdNotExistLocObj = dbCmdNotExistLoc.ExecuteScalar();

            if (dbCmdNotExistLocObj == null)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var failureMsg = String.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                        // RecordNotExists marks a missing reference, as opposed to RecordExists
                        // for a duplicate.
                        var newFailure = new ValidationFailure(propName, failureMsg, docHeader.AcSupInvoiceMID) { ErrorCode = "RecordNotExists" };
                        context.AddFailure(newFailure);
                    });
            }
            #endregion
            #region Header > Supplier not exists (AcSupplierID)
            // Same pattern for the supplier. A null result adds the failure, and the supplier rows
            // read in the Header region rely on this check having passed.
            IDbCommand dbCmdNotExistSupplier = Db.CreateCommand();
            dbCmdNotExistSupplier.CommandText = @"SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            dbCmdNotExistSupplier.CommandType = CommandType.Text;

            IDbDataParameter pAcSupplierIDNotExist = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(String));
            dbCmdNotExistSupplier.Parameters.Add(pAcSupplierIDNotExist);

            // The result is only compared with null, and its value is not used.
            Object dbCmdNotExistSupplierObj = dbCmdNotExistSupplier.ExecuteScalar();

            if (dbCmdNotExistSupplierObj == null)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var failureMsg = String.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                        var newFailure = new ValidationFailure(propName, failureMsg, docHeader.AcSupInvoiceMID) { ErrorCode = "RecordNotExists" };
                        context.AddFailure(newFailure);
                    });
            }
            #endregion
            #region Header > Validate
            // Every header rule added above is checked in this one call, so a duplicate invoice
            // and a missing location come back together in one exception.
            results_booking = validator.Validate(request.SupplierInvoice);

            // If any of the four lookups added a rule, or any other rule on this validator fails,
            // the request stops here and nothing has been written.
            if (!results_booking.IsValid) {
                throw results_booking.ToException();
            }
            #endregion

            #endregion

            #region Header
            //
            // Header
            //
            IDbDataParameter pAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);
            // The location was confirmed to exist above. Its company drives the settings, the
            // stock lookups and the e-invoice data.
            string AcCompanyID = Db.Scalar<string>(@"SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { pAcLocationID });
            // All audit fields for this request carry this fixed user name.
            string loginUserName = "WEB API";

            // Only the columns named in the query are filled on each settings object. The header
            // and every line read their accounts, department, job and consolidation day count from
            // the first row.
            List<AcCompanySystemSetting> acSystemSetting_01 = null;
            // This parameter is created once and passed again to the stock query for every line,
            // so all lines are looked up within the invoice's company.
            IDbDataParameter pAcCompanyID = Db.CreateParam("AcCompanyID", AcCompanyID, dbType: DbType.String);
            acSystemSetting_01 = Db.SqlList<AcCompanySystemSetting>(@"SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoPurchase, AccountNoGSTInputControl, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, EInvoiceMYSConsolidateByDaysAfterMonth FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { pAcCompanyID });

            List<AcSupplier> acSupplier_01 = null;
            IDbDataParameter pAcSupplierID_01 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, dbType: DbType.String);
            // Only the term is read from this list. The e-invoice supplier fields and the
            // e-invoice currency come from the separate supplier object loaded by the e-invoice
            // helper further down.
            acSupplier_01 = Db.SqlList<AcSupplier>(@"SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new[] { pAcSupplierID_01 });

            // This assumes the company has a settings row. With none, indexing [0] throws before
            // anything is saved.
            acSupInvoiceM.AcAccountDepartmentID = acSystemSetting_01[0].AcAccountDepartmentID;
            acSupInvoiceM.AcAccountJobID = acSystemSetting_01[0].AcAccountJobID;
            acSupInvoiceM.AcCompanyID = AcCompanyID;
            // The trade, tax and discount accounts are copied from the company settings; the
            // request does not supply them.
            acSupInvoiceM.AccountNoDiscount = acSystemSetting_01[0].AccountNoPurchaseDiscount;
            acSupInvoiceM.AccountNoTax = acSystemSetting_01[0].AccountNoPurchaseTax;
            acSupInvoiceM.AccountNoTrade = acSystemSetting_01[0].AccountNoTradeDebtorControl;
            // The request's invoice ID becomes the header key, the link on every line, the
            // e-invoice document number and the argument to every posting procedure.
            acSupInvoiceM.AcSupInvoiceMID = docHeader.AcSupInvoiceMID;
            acSupInvoiceM.AcSupplierID = docHeader.AcSupplierID;
            acSupInvoiceM.AcLocationID = docHeader.AcLocationID;
            acSupInvoiceM.SupplierInvoiceNumber = docHeader.SupplierInvoiceNumber;
            // The term comes from the supplier master, not the request. The supplier was confirmed
            // to exist above.
            acSupInvoiceM.AcTermID = acSupplier_01[0].AcTermID;
            acSupInvoiceM.CreateBy = loginUserName;
            // Create and edit dates use the server's local clock.
            acSupInvoiceM.CreateDate = DateTime.Now;
            acSupInvoiceM.AccountNoGSTForDiscount = acSystemSetting_01[0].AccountNoGSTInputControl;
            // Time of day is removed, so only the calendar date is stored.
            acSupInvoiceM.GSTDocumentDate = docHeader.DocumentDate.Date;
            // The purchase group is a fixed value, not anything from the request.
            acSupInvoiceM.AcPurchaseGroupMID = "SYSTEM";
            // The currency and rate come straight from the request. The rate converts the cent
            // balance and is copied onto every line, but line local amounts are taken as sent and
            // not recomputed from it.
            acSupInvoiceM.AcCurrencyID = docHeader.AcCurrencyID;
            acSupInvoiceM.CurrencyRate = docHeader.CurrencyRate;
            // Totals are summed from the request lines, so an empty line list gives zero for each.
            acSupInvoiceM.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            acSupInvoiceM.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            acSupInvoiceM.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            // Net equals the item total because the document-level discount is always 0 here.
            acSupInvoiceM.DocumentNetAmount = acSupInvoiceM.DocumentItemTotalPrice;
            // The cent balance is the adjustment sent with the request and is added to the net to
            // get the final amount.
            acSupInvoiceM.DocumentCentBalance = docHeader.DocumentCentBalance;
            // For example, lines totalling 100.00 and 50.00 with a cent balance of -0.02 give a
            // net of 150.00 and a final of 149.98.
            acSupInvoiceM.DocumentFinalAmount = acSupInvoiceM.DocumentNetAmount + acSupInvoiceM.DocumentCentBalance;
            // Both the document date and the GST date hold only the date part of the request date.
            acSupInvoiceM.DocumentDate = docHeader.DocumentDate.Date;
            acSupInvoiceM.DocumentDiscountAmount = 0;
            acSupInvoiceM.DocumentDiscountType = "";
            // GST is disabled below, so each with-GST and without-GST total equals the plain total
            // it copies.
            acSupInvoiceM.DocumentItemDiscountAmountWithGST = acSupInvoiceM.DocumentItemDiscountTotal;
            acSupInvoiceM.DocumentItemDiscountAmountWithoutGST = acSupInvoiceM.DocumentItemDiscountTotal;
            acSupInvoiceM.DocumentItemGrossTotalWithGST = acSupInvoiceM.DocumentItemGrossTotal;
            acSupInvoiceM.DocumentItemGrossTotalWithoutGST = acSupInvoiceM.DocumentItemGrossTotal;
            acSupInvoiceM.DocumentItemGSTAmount = 0;
            acSupInvoiceM.DocumentItemLocalGSTAmount = 0;
            acSupInvoiceM.DocumentItemTotalPriceWithGST = acSupInvoiceM.DocumentItemTotalPrice;
            acSupInvoiceM.DocumentItemTotalPriceWithoutGST = acSupInvoiceM.DocumentItemTotalPrice;
            // Local totals are sums of the local amounts supplied on each request line, so they
            // always agree with the stored lines.
            acSupInvoiceM.DocumentLocalItemDiscountTotalWithGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            acSupInvoiceM.DocumentLocalItemDiscountTotalWithoutGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            acSupInvoiceM.DocumentLocalItemGrossTotal = docDetails.Sum(item => item.ItemLocalGrossTotal);
            acSupInvoiceM.DocumentLocalItemGrossTotalWithGST = acSupInvoiceM.DocumentLocalItemGrossTotal;
            acSupInvoiceM.DocumentLocalItemGrossTotalWithoutGST = acSupInvoiceM.DocumentLocalItemGrossTotal;
            acSupInvoiceM.DocumentLocalItemTotalPrice = docDetails.Sum(item => item.ItemLocalTotalPrice);
            // Local net is the same sum as the local item total, again because there is no
            // document discount.
            acSupInvoiceM.DocumentLocalNetAmount = docDetails.Sum(item => item.ItemLocalTotalPrice);
            // Converts the cent balance to local currency at the header rate, rounded half away
            // from zero. For example, 0.50 at rate 0.25 gives 0.125, which is stored as 0.13, not
            // 0.12.
            acSupInvoiceM.DocumentLocalCentBalance = Math.Round(docHeader.DocumentCentBalance * docHeader.CurrencyRate, 2, MidpointRounding.AwayFromZero);
            acSupInvoiceM.DocumentLocalDiscountAmount = 0;
            // For example, a local net of 600.00 plus a local cent balance of 0.13 gives a local
            // final amount of 600.13.
            acSupInvoiceM.DocumentLocalFinalAmount = acSupInvoiceM.DocumentLocalNetAmount + acSupInvoiceM.DocumentLocalCentBalance;
            acSupInvoiceM.DocumentNote = "";
            acSupInvoiceM.DocumentRemark = docHeader.DocumentRemark;
            acSupInvoiceM.EditBy = loginUserName;
            acSupInvoiceM.EditDate = DateTime.Now;
            // The four extra remarks and the reference number pass through unchanged.
            acSupInvoiceM.ExtraRemark1 = docHeader.ExtraRemark1;
            acSupInvoiceM.ExtraRemark2 = docHeader.ExtraRemark2;
            acSupInvoiceM.ExtraRemark3 = docHeader.ExtraRemark3;
            acSupInvoiceM.ExtraRemark4 = docHeader.ExtraRemark4;
            // The invoice is stored as not cancelled, with GST, SLT and SVT off, which matches the
            // zero tax amounts on the header and on each line.
            acSupInvoiceM.IsCancel = "N";
            acSupInvoiceM.IsEnableGST = "N";
            acSupInvoiceM.IsEnableSLT = "N";
            acSupInvoiceM.IsEnableSVT = "N";
            acSupInvoiceM.RefDocumentNo = docHeader.RefDocumentNo;
            acSupInvoiceM.SSTExemptionCertNumber = "";
            // Stamp starts at 0 on the header, and every line gets the same.
            acSupInvoiceM.Stamp = 0;

            #region Header > E-Invoicing

            // The helper works on the same connection as the rest of the method.
            EInvoiceMYSHelper eInvoiceHelper = new EInvoiceMYSHelper(Db);
            // Whether e-invoicing applies depends on both the document date and the company.
            bool isEnableEInvoiceMYS = eInvoiceHelper.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, AcCompanyID);
            AcCompanySystemSetting acCompanySystemSetting = eInvoiceHelper.GetCompanySystemSetting(AcCompanyID);
            // The company record feeds the buyer fields, and the supplier record feeds the
            // supplier fields and the e-invoice currency.
            AcCompany acCompany = eInvoiceHelper.GetAcCompany(AcCompanyID);
            AcSupplier acSupplier = eInvoiceHelper.GetAcSupplier(docHeader.AcSupplierID);
            // This request flag chooses between the two supplier branches below.
            bool isUseTransactionSupplierElement = docHeader.IsUseTransactionSupplierElement;

            acSupInvoiceM.IsEnableEInvoiceMYS = eInvoiceHelper.BooleanToStringYN(isEnableEInvoiceMYS);
            // A new invoice is stored as not consolidated and with no consolidated document
            // number.
            acSupInvoiceM.IsConsolidatedEInvoice = "N";
            acSupInvoiceM.EInvoiceDocumentNumber_Consolidated = string.Empty;

            // The three known flow values are taken as given. Any other value, including null, is
            // derived from the supplier's self-billed flag.
            if (docHeader.AcEInvoiceDocumentFlowID == "Open")
            {
                // An explicit Open uses the same document type and tax type codes as Ready to
                // Submit; only the flow name differs.
                acSupInvoiceM.AcEInvoiceDocumentFlowID = "Open";
                acSupInvoiceM.AcEInvoiceDocumentTypeID = "11";
                acSupInvoiceM.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Ready to Submit")
            {
                acSupInvoiceM.AcEInvoiceDocumentFlowID = "Ready to Submit";
                acSupInvoiceM.AcEInvoiceDocumentTypeID = "11";
                acSupInvoiceM.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Not Applicable")
            {
                // Not Applicable stores type NA and an empty document tax type.
                acSupInvoiceM.AcEInvoiceDocumentFlowID = "Not Applicable";
                acSupInvoiceM.AcEInvoiceDocumentTypeID = "NA";
                acSupInvoiceM.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else
            {
                // The comparison is exact, so only an upper-case "Y" counts. A null, empty or
                // lower-case value gives Not Applicable.
                if (acSupplier.EInvoiceIsSelfBilledSupplier != "Y")
                {
                    acSupInvoiceM.AcEInvoiceDocumentFlowID = "Not Applicable";
                    acSupInvoiceM.AcEInvoiceDocumentTypeID = "NA";
                    acSupInvoiceM.AcEInvoiceItemTaxTypeID_Document = string.Empty;
                }
                else
                {
                    // A self-billed supplier with no known flow in the request goes straight to
                    // Ready to Submit, with the same codes as an explicit Ready to Submit.
                    acSupInvoiceM.AcEInvoiceDocumentFlowID = "Ready to Submit";
                    acSupInvoiceM.AcEInvoiceDocumentTypeID = "11";
                    acSupInvoiceM.AcEInvoiceItemTaxTypeID_Document = "06";
                }
            }

            // The consolidation dates are set only when e-invoicing applies to this date and
            // company. Otherwise they keep their defaults.
            if (isEnableEInvoiceMYS)
            {
                // The time of day is dropped first, so the window and the schedule below are whole
                // dates.
                DateTime documentDate = docHeader.DocumentDate.Date;
                // AddMonths carries across the year end, so a document in December gets the 1st of
                // January of the next year.
                DateTime nextMonthFirstDay = new DateTime(documentDate.AddMonths(1).Year, documentDate.AddMonths(1).Month, 1);
                // The window starts on the document date itself.
                DateTime eligibleSubmitDateFrom = documentDate;
                // The eligible window runs from the document date to the 7th of the following
                // month. For a document dated the 15th, it runs to the 7th of next month.
                DateTime eligibleSubmitDateTo = new DateTime(nextMonthFirstDay.Year, nextMonthFirstDay.Month, 7);
                // The setting counts days from the first of the next month. A setting of 10 gives
                // the 10th of the next month, 1 gives the 1st, and 0 gives the last day of the
                // document's own month.
                DateTime scheduledSubmitDate = nextMonthFirstDay.AddDays(acSystemSetting_01[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);

                // The schedule uses the consolidation day count from the settings row loaded at
                // the start of the Header region.
                acSupInvoiceM.ConsolidatedEInvoiceEligibleSubmitDateFrom = eligibleSubmitDateFrom;
                acSupInvoiceM.ConsolidatedEInvoiceEligibleSubmitDateTo = eligibleSubmitDateTo;
                acSupInvoiceM.ConsolidatedEInvoiceScheduledSubmitDate = scheduledSubmitDate;
            }

            #region Header > E-Invoicing > Supplier
            // Without this flag, supplier details come only from the supplier master. With it,
            // request values win and the master fills the gaps.
            if (!isUseTransactionSupplierElement)
            {
                // The name is stored as found in the master, even when empty. Only fields followed
                // by an IsNullOrEmpty check get a placeholder.
                acSupInvoiceM.EInvoiceRegName_Supplier = acSupplier.EInvoiceRegName;
                acSupInvoiceM.EInvoiceRegTIN_Supplier = acSupplier.EInvoiceRegTIN;
                // An empty TIN is replaced with this fixed fallback value.
                if (String.IsNullOrEmpty(acSupInvoiceM.EInvoiceRegTIN_Supplier)) { acSupInvoiceM.EInvoiceRegTIN_Supplier = "EI00000000010"; }
                // The general reg number has no placeholder. It is stored as is and also serves as
                // the fallback for the per-type number below.
                acSupInvoiceM.EInvoiceRegNumber_Supplier = acSupplier.EInvoiceRegNumber;
                // The Malaysian flag and the reg type are copied without defaults.
                acSupInvoiceM.EInvoiceSupplierIsMalaysian = acSupplier.EInvoiceIsMalaysian;
                acSupInvoiceM.EInvoiceSupplierRegType = acSupplier.EInvoiceRegType;

                // Only these four reg types get a type-specific number. An unknown or empty type
                // leaves all four unset.
                if (acSupInvoiceM.EInvoiceSupplierRegType == "NRIC")
                {
                    // For example, a master reg type of NRIC with an empty NRIC number and a
                    // general number of 123 stores 123 in the NRIC field.
                    acSupInvoiceM.EInvoiceSupplierRegNumber_NRIC = acSupplier.EInvoiceRegNumber_NRIC;
                    if (String.IsNullOrEmpty(acSupInvoiceM.EInvoiceSupplierRegNumber_NRIC)) { acSupInvoiceM.EInvoiceSupplierRegNumber_NRIC = acSupInvoiceM.EInvoiceRegNumber_Supplier; }
                }
                else if (acSupInvoiceM.EInvoiceSupplierRegType == "BRN")
                {
                    acSupInvoiceM.EInvoiceSupplierRegNumber_BRN = acSupplier.EInvoiceRegNumber_BRN;
                    if (String.IsNullOrEmpty(acSupInvoiceM.EInvoiceSupplierRegNumber_BRN)) { acSupInvoiceM.EInvoiceSupplierRegNumber_BRN = acSupInvoiceM.EInvoiceRegNumber_Supplier; }
                }
                else if (acSupInvoiceM.EInvoiceSupplierRegType == "PASSPORT")
                {
                    acSupInvoiceM.EInvoiceSupplierRegNumber_PASSPORT = acSupplier.EInvoiceRegNumber_PASSPORT;
                    if (String.IsNullOrEmpty(acSupInvoiceM.EInvoiceSupplierRegNumber_PASSPORT)) { acSupInvoiceM.EInvoiceSupplierRegNumber_PASSPORT = acSupInvoiceM.EInvoiceRegNumber_Supplier; }
                }
                else if (acSupInvoiceM.EInvoiceSupplierRegType == "ARMY")
                {
                    acSupInvoiceM.EInvoiceSupplierRegNumber_ARMY = acSupplier.EInvoiceRegNumber_ARMY;
                    if (String.IsNullOrEmpty(acSupInvoiceM.EInvoiceSupplierRegNumber_ARMY)) { acSupInvoiceM.EInvoiceSupplierRegNumber_ARMY = acSupInvoiceM.EInvoiceRegNumber_Supplier; }
                }

                // Empty SST and tourism tax numbers, email, business activity text, postal zone
                // and city each become a fixed placeholder, while the three address lines keep
                // whatever the master holds.
                acSupInvoiceM.EInvoiceRegSSTNumber_Supplier = acSupplier.EInvoiceRegSSTNumber;
                if (String.IsNullOrEmpty(acSupInvoiceM.EInvoiceRegSSTNumber_Supplier)) { acSupInvoiceM.EInvoiceRegSSTNumber_Supplier = "NA"; }
                acSupInvoiceM.EInvoiceRegTourismTaxRegNumber_Supplier = acSupplier.EInvoiceRegTourismTaxRegNumber;
                if (String.IsNullOrEmpty(acSupInvoiceM.EInvoiceRegTourismTaxRegNumber_Supplier)) { acSupInvoiceM.EInvoiceRegTourismTaxRegNumber_Supplier = "NA"; }
                acSupInvoiceM.EInvoiceRegEmail_Supplier = acSupplier.EInvoiceRegEmail;
                if (String.IsNullOrEmpty(acSupInvoiceM.EInvoiceRegEmail_Supplier)) { acSupInvoiceM.EInvoiceRegEmail_Supplier = "NA"; }
                // An empty classification code becomes a fixed code.
                acSupInvoiceM.AcEInvoiceSupplierMSICID_Supplier = acSupplier.AcEInvoiceSupplierMSICID;
                if (String.IsNullOrEmpty(acSupInvoiceM.AcEInvoiceSupplierMSICID_Supplier)) { acSupInvoiceM.AcEInvoiceSupplierMSICID_Supplier = "00000"; }
                acSupInvoiceM.EInvoiceRegBusinessActivityDescription_Supplier = acSupplier.EInvoiceRegBusinessActivityDescription;
                if (String.IsNullOrEmpty(acSupInvoiceM.EInvoiceRegBusinessActivityDescription_Supplier)) { acSupInvoiceM.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable"; }
                acSupInvoiceM.EInvoiceAddressLine0_Supplier = acSupplier.EInvoiceAddressLine0;
                acSupInvoiceM.EInvoiceAddressLine1_Supplier = acSupplier.EInvoiceAddressLine1;
                acSupInvoiceM.EInvoiceAddressLine2_Supplier = acSupplier.EInvoiceAddressLine2;
                acSupInvoiceM.EInvoiceAddressPostalZone_Supplier = acSupplier.EInvoiceAddressPostalZone;
                if (String.IsNullOrEmpty(acSupInvoiceM.EInvoiceAddressPostalZone_Supplier)) { acSupInvoiceM.EInvoiceAddressPostalZone_Supplier = "NA"; }
                acSupInvoiceM.EInvoiceAddressCityName_Supplier = acSupplier.EInvoiceAddressCityName;
                if (String.IsNullOrEmpty(acSupInvoiceM.EInvoiceAddressCityName_Supplier)) { acSupInvoiceM.EInvoiceAddressCityName_Supplier = "NA"; }
                // Empty state and country codes get fixed default codes.
                acSupInvoiceM.AcEInvoiceAddressStateID_Supplier = acSupplier.AcEInvoiceAddressStateID;
                if (String.IsNullOrEmpty(acSupInvoiceM.AcEInvoiceAddressStateID_Supplier)) { acSupInvoiceM.AcEInvoiceAddressStateID_Supplier = "17"; }
                acSupInvoiceM.AcEInvoiceAddressCountryID_Supplier = acSupplier.AcEInvoiceAddressCountryID;
                if (String.IsNullOrEmpty(acSupInvoiceM.AcEInvoiceAddressCountryID_Supplier)) { acSupInvoiceM.AcEInvoiceAddressCountryID_Supplier = "MYS"; }
                // The master contact number goes through the sanitizer with a fixed fallback
                // number, and the helper's result is what is stored.
                acSupInvoiceM.EInvoiceRegContactNumber_Supplier = ContactNumberSanitizerHelper.SanitizePhone20(acSupplier.EInvoiceRegContactNumber, "0000000000");
            }
            else
            {
                // Each request field overrides the master only when it is non-null. An empty
                // string from the request is kept. Where an IsNullOrEmpty check follows, it is
                // then replaced by the placeholder; otherwise, as with the name, it is stored
                // empty.
                acSupInvoiceM.EInvoiceRegName_Supplier = docHeader.EInvoiceRegName_Supplier != null ? docHeader.EInvoiceRegName_Supplier : acSupplier.EInvoiceRegName;

                // For example, an empty TIN in the request is kept over the master, and the check
                // below then replaces it with the fixed fallback; a null TIN takes the master's
                // value instead.
                acSupInvoiceM.EInvoiceRegTIN_Supplier = docHeader.EInvoiceRegTIN_Supplier != null ? docHeader.EInvoiceRegTIN_Supplier : acSupplier.EInvoiceRegTIN;
                if (String.IsNullOrEmpty(acSupInvoiceM.EInvoiceRegTIN_Supplier)) { acSupInvoiceM.EInvoiceRegTIN_Supplier = "EI00000000010"; }

                // As in the master branch, the general reg number gets no placeholder.
                acSupInvoiceM.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier != null ? docHeader.EInvoiceRegNumber_Supplier : acSupplier.EInvoiceRegNumber;

                acSupInvoiceM.EInvoiceSupplierIsMalaysian = docHeader.EInvoiceSupplierIsMalaysian != null ? docHeader.EInvoiceSupplierIsMalaysian : acSupplier.EInvoiceIsMalaysian;
                // The "Y" and "NRIC" defaults below exist only in this branch. The master branch
                // stores the master's values even when they are empty.
                if (String.IsNullOrEmpty(acSupInvoiceM.EInvoiceSupplierIsMalaysian)) { acSupInvoiceM.EInvoiceSupplierIsMalaysian = "Y"; }

                // With the NRIC default, a request and a master that both lack a reg type always
                // fill the NRIC field below.
                acSupInvoiceM.EInvoiceSupplierRegType = docHeader.EInvoiceSupplierRegType != null ? docHeader.EInvoiceSupplierRegType : acSupplier.EInvoiceRegType;
                if (String.IsNullOrEmpty(acSupInvoiceM.EInvoiceSupplierRegType)) { acSupInvoiceM.EInvoiceSupplierRegType = "NRIC"; }

                acSupInvoiceM.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier != null ? docHeader.EInvoiceRegNumber_Supplier : acSupplier.EInvoiceRegNumber;

                // In this branch the number for the reg type is always the general reg number. In
                // the master branch, the master's own per-type number is preferred.
                if (acSupInvoiceM.EInvoiceSupplierRegType == "NRIC")
                {
                    // For example, reg type BRN with a general number of 123 stores 123 in the BRN
                    // field and leaves the other three per-type fields unset.
                    acSupInvoiceM.EInvoiceSupplierRegNumber_NRIC = acSupInvoiceM.EInvoiceRegNumber_Supplier;
                }
                else if (acSupInvoiceM.EInvoiceSupplierRegType == "BRN")
                {
                    acSupInvoiceM.EInvoiceSupplierRegNumber_BRN = acSupInvoiceM.EInvoiceRegNumber_Supplier;
                }
                else if (acSupInvoiceM.EInvoiceSupplierRegType == "PASSPORT")
                {
                    acSupInvoiceM.EInvoiceSupplierRegNumber_PASSPORT = acSupInvoiceM.EInvoiceRegNumber_Supplier;
                }
                else if (acSupInvoiceM.EInvoiceSupplierRegType == "ARMY")
                {
                    acSupInvoiceM.EInvoiceSupplierRegNumber_ARMY = acSupInvoiceM.EInvoiceRegNumber_Supplier;
                }

                // From here on, each field follows the request-then-master rule and gets the same
                // placeholder as in the master branch.
                acSupInvoiceM.EInvoiceRegSSTNumber_Supplier = docHeader.EInvoiceRegSSTNumber_Supplier != null ? docHeader.EInvoiceRegSSTNumber_Supplier : acSupplier.EInvoiceRegSSTNumber;
                if (String.IsNullOrEmpty(acSupInvoiceM.EInvoiceRegSSTNumber_Supplier)) { acSupInvoiceM.EInvoiceRegSSTNumber_Supplier = "NA"; }

                acSupInvoiceM.EInvoiceRegTourismTaxRegNumber_Supplier = docHeader.EInvoiceRegTourismTaxRegNumber_Supplier != null ? docHeader.EInvoiceRegTourismTaxRegNumber_Supplier : acSupplier.EInvoiceRegTourismTaxRegNumber;
                if (String.IsNullOrEmpty(acSupInvoiceM.EInvoiceRegTourismTaxRegNumber_Supplier)) { acSupInvoiceM.EInvoiceRegTourismTaxRegNumber_Supplier = "NA"; }

                acSupInvoiceM.EInvoiceRegEmail_Supplier = docHeader.EInvoiceRegEmail_Supplier != null ? docHeader.EInvoiceRegEmail_Supplier : acSupplier.EInvoiceRegEmail;
                if (String.IsNullOrEmpty(acSupInvoiceM.EInvoiceRegEmail_Supplier)) { acSupInvoiceM.EInvoiceRegEmail_Supplier = "NA"; }

                acSupInvoiceM.AcEInvoiceSupplierMSICID_Supplier = docHeader.AcEInvoiceSupplierMSICID_Supplier != null ? docHeader.AcEInvoiceSupplierMSICID_Supplier : acSupplier.AcEInvoiceSupplierMSICID;
                if (String.IsNullOrEmpty(acSupInvoiceM.AcEInvoiceSupplierMSICID_Supplier)) { acSupInvoiceM.AcEInvoiceSupplierMSICID_Supplier = "00000"; }

                acSupInvoiceM.EInvoiceRegBusinessActivityDescription_Supplier = docHeader.EInvoiceRegBusinessActivityDescription_Supplier != null ? docHeader.EInvoiceRegBusinessActivityDescription_Supplier : acSupplier.EInvoiceRegBusinessActivityDescription;
                if (String.IsNullOrEmpty(acSupInvoiceM.EInvoiceRegBusinessActivityDescription_Supplier)) { acSupInvoiceM.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable"; }

                if (docHeader.EInvoiceAddressLine0_Supplier != null)
                {
                    acSupInvoiceM.EInvoiceAddressLine0_Supplier = docHeader.EInvoiceAddressLine0_Supplier;
                    acSupInvoiceM.EInvoiceAddressLine1_Supplier = docHeader.EInvoiceAddressLine1_Supplier;
                    acSupInvoiceM.EInvoiceAddressLine2_Supplier = docHeader.EInvoiceAddressLine2_Supplier;
                }
                else
                {
                    acSupInvoiceM.EInvoiceAddressLine0_Supplier = acSupplier.EInvoiceAddressLine0;
                    acSupInvoiceM.EInvoiceAddressLine1_Supplier = acSupplier.EInvoiceAddressLine1;
                    acSupInvoiceM.EInvoiceAddressLine2_Supplier = acSupplier.EInvoiceAddressLine2;
                }

                acSupInvoiceM.EInvoiceAddressPostalZone_Supplier = docHeader.EInvoiceAddressPostalZone_Supplier != null ? docHeader.EInvoiceAddressPostalZone_Supplier : acSupplier.EInvoiceAddressPostalZone;
                if (String.IsNullOrEmpty(acSupInvoiceM.EInvoiceAddressPostalZone_Supplier)) { acSupInvoiceM.EInvoiceAddressPostalZone_Supplier = "NA"; }

                acSupInvoiceM.EInvoiceAddressCityName_Supplier = docHeader.EInvoiceAddressCityName_Supplier != null ? docHeader.EInvoiceAddressCityName_Supplier : acSupplier.EInvoiceAddressCityName;
                if (String.IsNullOrEmpty(acSupInvoiceM.EInvoiceAddressCityName_Supplier)) { acSupInvoiceM.EInvoiceAddressCityName_Supplier = "NA"; }

                acSupInvoiceM.AcEInvoiceAddressStateID_Supplier = docHeader.AcEInvoiceAddressStateID_Supplier != null ? docHeader.AcEInvoiceAddressStateID_Supplier : acSupplier.AcEInvoiceAddressStateID;
                if (String.IsNullOrEmpty(acSupInvoiceM.AcEInvoiceAddressStateID_Supplier)) { acSupInvoiceM.AcEInvoiceAddressStateID_Supplier = "17"; }

                acSupInvoiceM.AcEInvoiceAddressCountryID_Supplier = docHeader.AcEInvoiceAddressCountryID_Supplier != null ? docHeader.AcEInvoiceAddressCountryID_Supplier : acSupplier.AcEInvoiceAddressCountryID;
                if (String.IsNullOrEmpty(acSupInvoiceM.AcEInvoiceAddressCountryID_Supplier)) { acSupInvoiceM.AcEInvoiceAddressCountryID_Supplier = "MYS"; }

                // Unlike the other fields, a whitespace-only contact number also falls back to the
                // supplier master.
                string supplierContactNumber = String.IsNullOrWhiteSpace(docHeader.EInvoiceRegContactNumber_Supplier) ? acSupplier.EInvoiceRegContactNumber : docHeader.EInvoiceRegContactNumber_Supplier;
                // Both branches pass the chosen number through the same sanitizer with the same
                // fallback.
                acSupInvoiceM.EInvoiceRegContactNumber_Supplier = ContactNumberSanitizerHelper.SanitizePhone20(supplierContactNumber, "0000000000");
            }
            #endregion
            #region Header > E-Invoicing > Buyer
            // The buyer is the purchasing company itself. Its values are copied without
            // placeholders, so empty master fields stay empty.
            acSupInvoiceM.EInvoiceRegName_Buyer = acCompany.EInvoiceRegName;
            acSupInvoiceM.EInvoiceRegTIN_Buyer = acCompany.EInvoiceRegTIN;
            acSupInvoiceM.EInvoiceRegNumber_Buyer = acCompany.EInvoiceRegNumber;
            acSupInvoiceM.EInvoiceBuyerIsMalaysian = acCompany.EInvoiceIsMalaysian;
            acSupInvoiceM.EInvoiceBuyerRegType = acCompany.EInvoiceRegType;
            // All four per-type numbers are copied whatever the company's reg type is, unlike the
            // supplier, where only the field for the reg type is set.
            acSupInvoiceM.EInvoiceBuyerRegNumber_NRIC = acCompany.EInvoiceRegNumber_NRIC;
            acSupInvoiceM.EInvoiceBuyerRegNumber_PASSPORT = acCompany.EInvoiceRegNumber_PASSPORT;
            acSupInvoiceM.EInvoiceBuyerRegNumber_BRN = acCompany.EInvoiceRegNumber_BRN;
            acSupInvoiceM.EInvoiceBuyerRegNumber_ARMY = acCompany.EInvoiceRegNumber_ARMY;
            acSupInvoiceM.EInvoiceRegSSTNumber_Buyer = acCompany.EInvoiceRegSSTNumber;
            acSupInvoiceM.EInvoiceRegEmail_Buyer = acCompany.EInvoiceRegEmail;
            acSupInvoiceM.EInvoiceAddressLine0_Buyer = acCompany.EInvoiceAddressLine0;
            acSupInvoiceM.EInvoiceAddressLine1_Buyer = acCompany.EInvoiceAddressLine1;
            acSupInvoiceM.EInvoiceAddressLine2_Buyer = acCompany.EInvoiceAddressLine2;
            acSupInvoiceM.EInvoiceAddressPostalZone_Buyer = acCompany.EInvoiceAddressPostalZone;
            acSupInvoiceM.EInvoiceAddressCityName_Buyer = acCompany.EInvoiceAddressCityName;
            acSupInvoiceM.AcEInvoiceAddressStateID_Buyer = acCompany.AcEInvoiceAddressStateID;
            acSupInvoiceM.AcEInvoiceAddressCountryID_Buyer = acCompany.AcEInvoiceAddressCountryID;
            // The buyer contact number is copied as stored, without the sanitizer used for the
            // supplier.
            acSupInvoiceM.EInvoiceRegContactNumber_Buyer = acCompany.EInvoiceRegContactNumber;
            #endregion
            #region Header > E-Invoicing > Document
            // The version comes from the company's endpoint setup when one is returned; otherwise
            // "1.0" is used.
            MyInvoisEndpoints myInvoisEndpoints = eInvoiceHelper.InitEInvoiceData(AcCompanyID);
            if (myInvoisEndpoints != null)
            {
                // A non-null endpoint object supplies the version as it stands, even if that value
                // is empty.
                acSupInvoiceM.EInvoiceVersion = myInvoisEndpoints.EInvoiceVersion;
            }
            else
            {
                acSupInvoiceM.EInvoiceVersion = "1.0";
            }

            // The e-invoice document number is always the invoice ID.
            acSupInvoiceM.EInvoiceDocumentNumber = acSupInvoiceM.AcSupInvoiceMID;
            acSupInvoiceM.EInvoiceValidationUUID_Original = string.Empty;
            acSupInvoiceM.EInvoiceCancelReason = string.Empty;
            // The e-invoice date holds only the calendar date, and the date-time field below adds
            // a time of day.
            acSupInvoiceM.EInvoiceDate = docHeader.DocumentDate.Date;
            // Keeps the document's date but takes the time of day from the moment of saving. A
            // document dated the 15th saved at 14:30 gets the 15th at 14:30.
            acSupInvoiceM.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(DateTime.Now.TimeOfDay);
            acSupInvoiceM.EInvoiceIssuerDigitalSignature = string.Empty;
            // The e-invoice currency is the supplier master's currency, not the AcCurrencyID sent
            // with the request, and its rate is fixed at 1.
            acSupInvoiceM.AcEInvoiceCurrencyID = acSupplier.AcCurrencyID;
            acSupInvoiceM.EInvoiceCurrencyRate = 1;
            // The billing frequency and billing period are left empty for this document.
            acSupInvoiceM.AcEInvoiceBillingFrequencyID = null;
            acSupInvoiceM.EInvoiceBillingPeriodStartDate = null;
            acSupInvoiceM.EInvoiceBillingPeriodEndDate = null;
            acSupInvoiceM.AcEInvoiceItemTaxTypeID_Document = acSupInvoiceM.AcEInvoiceItemTaxTypeID_Document ?? string.Empty;
            // Tax totals per tax type and the exemption fields are zero or null, which matches the
            // disabled GST.
            acSupInvoiceM.EInvoiceDocumentTaxAmountPerTaxType = 0;
            acSupInvoiceM.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0;
            acSupInvoiceM.EInvoiceDocumentTaxExemptionDetails = null;
            acSupInvoiceM.EInvoiceDocumentAmountExemptedFromTax = 0;
            acSupInvoiceM.EInvoiceTotalFeeChargeAmount = 0;
            // The e-invoice rounding amount is the cent balance in document currency, for example
            // -0.02.
            acSupInvoiceM.EInvoiceRoundingAmount = acSupInvoiceM.DocumentCentBalance;
            acSupInvoiceM.EInvoiceTotalTaxAmount = acSupInvoiceM.DocumentItemGSTAmount;
            // The net and excluding-tax totals come from the item total, not the final amount, so
            // the cent balance shows up only in the rounding and payable amounts.
            acSupInvoiceM.EInvoiceTotalNetAmount = acSupInvoiceM.DocumentItemTotalPriceWithoutGST;
            // With the document discount and item GST both 0, the totals excluding and including
            // tax both equal the item total price. For example, 150.00 gives 150.00 for each.
            acSupInvoiceM.EInvoiceTotalExcludingTax = acSupInvoiceM.DocumentItemTotalPriceWithoutGST - acSupInvoiceM.DocumentDiscountAmount;
            acSupInvoiceM.EInvoiceTotalIncludingTax = acSupInvoiceM.EInvoiceTotalExcludingTax + acSupInvoiceM.DocumentItemGSTAmount;
            // For example, items totalling 150.00 with a cent balance of -0.02 give 149.98
            // payable, while both tax totals stay at 150.00.
            acSupInvoiceM.EInvoiceTotalPayableAmount = acSupInvoiceM.DocumentFinalAmount;
            // Payment mode, bank account, terms and prepayment details are all left empty or zero.
            acSupInvoiceM.AcEInvoicePaymentModeID = null;
            acSupInvoiceM.EInvoiceSupplierBankAccountNumber = null;
            acSupInvoiceM.EInvoicePaymentTerms = null;
            acSupInvoiceM.EInvoicePrePaymentAmount = 0;
            acSupInvoiceM.EInvoicePrePaymentDate = null;
            acSupInvoiceM.EInvoicePrePaymentDateTime = null;
            acSupInvoiceM.EInvoicePrePaymentReferenceNumber = null;
            acSupInvoiceM.EInvoiceBillReferenceNumber = null;
            // Shipping is marked not applicable and billing the same as shipping, so the recipient
            // name, address and ID fields are left null.
            acSupInvoiceM.EInvoiceIsShippingRecipientApplicable = "N";
            acSupInvoiceM.EInvoiceIsBillingSameAsShipping = "Y";
            acSupInvoiceM.EInvoiceShippingRecipientName = null;
            acSupInvoiceM.EInvoiceShippingRecipientAddressLine0 = null;
            acSupInvoiceM.EInvoiceShippingRecipientAddressLine1 = null;
            acSupInvoiceM.EInvoiceShippingRecipientAddressLine2 = null;
            acSupInvoiceM.EInvoiceShippingRecipientAddressPostalZone = null;
            acSupInvoiceM.EInvoiceShippingRecipientAddressCityName = null;
            acSupInvoiceM.AcEInvoiceAddressStateID_ShippingRecipient = null;
            acSupInvoiceM.AcEInvoiceAddressCountryID_ShippingRecipient = null;
            acSupInvoiceM.EInvoiceShippingRecipientTIN = null;
            acSupInvoiceM.EInvoiceShippingRecipientRegNumber = null;
            // The recipient's Malaysian flag and reg type still get fixed values, even though the
            // rest of the recipient is empty.
            acSupInvoiceM.EInvoiceShippingRecipientIsMalaysian = "Y";
            acSupInvoiceM.EInvoiceShippingRecipientRegType = "BRN";
            acSupInvoiceM.EInvoiceShippingRecipientRegNumber_NRIC = null;
            acSupInvoiceM.EInvoiceShippingRecipientRegNumber_PASSPORT = null;
            acSupInvoiceM.EInvoiceShippingRecipientRegNumber_BRN = null;
            acSupInvoiceM.EInvoiceShippingRecipientRegNumber_ARMY = null;
            // Customs, trade agreement and exporter references are null, and additional discounts,
            // fees and other charges are off or zero.
            acSupInvoiceM.EInvoiceCustomsFormReferenceNumber = null;
            acSupInvoiceM.EInvoiceIncoterms = null;
            acSupInvoiceM.EInvoiceFreeTradeAgreement = null;
            acSupInvoiceM.EInvoiceAuthorisationNumberForCertifiedExporter = null;
            acSupInvoiceM.EInvoiceCustomsFormNo2ReferenceNumber = null;
            acSupInvoiceM.EInvoiceAdditionalDiscountAmount = 0;
            acSupInvoiceM.EInvoiceAdditionalFeeAmount = 0;
            acSupInvoiceM.EInvoiceOtherChargesIsEnabled = "N";
            acSupInvoiceM.EInvoiceOtherChargesAmount = 0;
            acSupInvoiceM.EInvoiceOtherChargesReason = null;
            #endregion

            #endregion
            #endregion

            #region Detail
            // Each pass checks one line, throws at the first line with a failure, and otherwise
            // adds one entity to the save list. A request with no lines adds nothing here, so only
            // the header is saved.
            foreach (AcSupInvoiceDSimple_Currency detRow in docDetails)
            {
                #region Detail (Match) > Set default values if empty

                // Null match fields become defaults here, so the check below never sees null. An
                // empty MatchIsActive skips the Y/N check and is stored as "N" further down.
                if (detRow.MatchIsActive == null) { detRow.MatchIsActive = "N"; }
                if (detRow.MatchType == null) { detRow.MatchType = ""; }
                if (detRow.MatchDocumentNo == null) { detRow.MatchDocumentNo = ""; }

                #endregion

                #region Detail > Stock Not Exists (AcStockID, AcStockUOMID)
                // Holds the stock row for this line. The count check, the account choice, the
                // barcode and the e-invoice code defaults all read its first element.
                var acStocks_01 = new List<Acvw_AcStockCompany>();
                // Lines with both stock ID and UOM blank get an empty placeholder row instead of a
                // lookup. It passes the count check, its empty accounts send the line to the
                // company accounts below, and its empty e-invoice codes send the line to the
                // defaults. Only exact empty strings take this path; null IDs go to the query.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "") {
                    Acvw_AcStockCompany acStock_01 = new Acvw_AcStockCompany();
                    acStocks_01.Add(acStock_01);
                }
                else {
                    // The company parameter created for the header is reused, so a stock that
                    // exists only under another company fails the count check.
                    IDbDataParameter pAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                    IDbDataParameter pAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);
                    
                    // The stock must exist for the company of the invoice's location, in the given
                    // UOM.
                    acStocks_01 = Db.SqlList<Acvw_AcStockCompany>(@"SELECT AcStockID, StockIsSerialNumber, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { pAcCompanyID, pAcStockID, pAcStockUOMID });
                }
                

                // A stock ID with no row in the given UOM for this company adds the failure here,
                // and the Validate after the match checks then stops the request.
                if (acStocks_01.Count == 0)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var failureMsg = String.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            // foreach gives each pass its own detRow, so this lambda reports the
                            // row that failed, even though the validator runs again on later
                            // passes.
                            var newFailure = new ValidationFailure(propName, failureMsg, docHeader.AcSupInvoiceMID) { ErrorCode = "RecordNotExists" };
                            context.AddFailure(newFailure);
                        });
                }
                #endregion

                #region Detail (Match) > MatchIsActive Y/N Provided

                // Null was already turned into "N", so only an empty string skips all match
                // checks.
                if (!String.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    // The check is exact, so "y", "yes" or any other value adds the Y/N failure
                    // below.
                    if (detRow.MatchIsActive == "Y" || detRow.MatchIsActive == "N")
                    {
                        // Only an active match is looked up; "N" passes without a query.
                        if (detRow.MatchIsActive == "Y")
                        {
                            // Only the first row returned by the procedure is used.
                            List<DocumentStockMatchInfo> docStockMatchInfo = Db.SqlList<DocumentStockMatchInfo>("EXEC dbo.pfGetDocumentStockMatchInfo @MatchType, @MatchDocumentNo, @MatchItemNo", new { MatchType = detRow.MatchType, MatchDocumentNo = detRow.MatchDocumentNo, MatchItemNo = detRow.MatchItemNo });

                            // The procedure gets the match type, document number and item number
                            // from the request line. No returned row means the referenced line was
                            // not found.
                            if (docStockMatchInfo.Count > 0)
                            {
                                // An equal quantity is allowed; only a quantity larger than the
                                // remaining balance fails. A negative quantity never fails this
                                // check.
                                if (docStockMatchInfo[0].ItemBalanceQuantity < detRow.ItemQuantity)
                                {
                                    // For example, a balance of 5 against a quantity of 6 fails
                                    // here.
                                    validator.RuleFor(r => r)
                                        .Custom((r, context) =>
                                        {
                                            var propName = context.ParentContext.PropertyChain.BuildPropertyName("QuantityOvermatched");
                                            // Both quantities are shown with four decimal places,
                                            // for example 6.0000 and 5.0000.
                                            var failureMsg = String.Format("Quantity overmatched. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}; Quantity Available for Matching: {3:n4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, docStockMatchInfo[0].ItemBalanceQuantity);
                                            var newFailure = new ValidationFailure(propName, failureMsg, docHeader.AcSupInvoiceMID) { ErrorCode = "QuantityOvermatched" };
                                            context.AddFailure(newFailure);
                                        });
                                }
                            }
                            else
                            {
                                validator.RuleFor(r => r)
                                    .Custom((r, context) =>
                                    {
                                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("MatchInfoNotFound");
                                        var failureMsg = String.Format("Match document not exists. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}. Match Document Type: {3}; Match Document Number {4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, detRow.MatchType, detRow.MatchDocumentNo);
                                        var newFailure = new ValidationFailure(propName, failureMsg, docHeader.AcSupInvoiceMID) { ErrorCode = "RecordNotExists" };
                                        context.AddFailure(newFailure);
                                    });
                            }
                        }
                    }
                    else
                    {
                        // A value other than Y or N adds a failure here, and the Validate below
                        // throws.
                        validator.RuleFor(r => r)
                            .Custom((r, context) =>
                            {
                                var propName = context.ParentContext.PropertyChain.BuildPropertyName("MatchIsActive");
                                var failureMsg = String.Format("MatchIsActive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                                var newFailure = new ValidationFailure(propName, failureMsg, docHeader.AcSupInvoiceMID) { ErrorCode = "Invalid_YN" };
                                context.AddFailure(newFailure);
                            });
                    }
                }

                #endregion

                // All DB-driven rules are kept in one validator and re-run here for each row. Any
                // rule added so far was added only because its check failed, so this Validate
                // throws on the first bad row. No row is written before that, because saving
                // starts only after the loop.
                results_booking = validator.Validate(request.SupplierInvoice);

                if (!results_booking.IsValid) {
                    throw results_booking.ToException();
                }

                // The stored line is built from scratch. Fields not set below keep their defaults,
                // and many are fixed because GST is off.
                AcSupInvoiceD acSupInvoiceD_SubData = new AcSupInvoiceD();

                // Line IDs are always fresh GUIDs and are never taken from the request.
                acSupInvoiceD_SubData.AcSupInvoiceDID = Guid.NewGuid().ToString();

                // Each line links to the header through the request's invoice ID.
                acSupInvoiceD_SubData.AcSupInvoiceMID = docHeader.AcSupInvoiceMID;
                acSupInvoiceD_SubData.ItemNo = detRow.ItemNo;
                // The display sequence mirrors ItemNo, which is also the order of the lines in the
                // response.
                acSupInvoiceD_SubData.ItemDisplaySeq = (decimal)detRow.ItemNo;
                acSupInvoiceD_SubData.AcCompanyID = AcCompanyID;
                acSupInvoiceD_SubData.AcStockID = detRow.AcStockID;
                acSupInvoiceD_SubData.AcLocationID = docHeader.AcLocationID;
                acSupInvoiceD_SubData.AcStockUOMID = detRow.AcStockUOMID;
                // Prices, quantities and totals are stored as sent, without being recomputed from
                // one another.
                acSupInvoiceD_SubData.ItemUnitPrice = detRow.ItemUnitPrice;
                acSupInvoiceD_SubData.ItemQuantity = detRow.ItemQuantity;
                acSupInvoiceD_SubData.ItemGrossTotal = detRow.ItemGrossTotal;
                acSupInvoiceD_SubData.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                acSupInvoiceD_SubData.ItemDiscountAmount = detRow.ItemDiscountAmount;
                acSupInvoiceD_SubData.ItemTotalPrice = detRow.ItemTotalPrice;
                // Every line carries the header's currency rate, while its local amounts are the
                // ones the request supplied.
                acSupInvoiceD_SubData.ItemCurrencyRate = docHeader.CurrencyRate;
                acSupInvoiceD_SubData.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                acSupInvoiceD_SubData.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                acSupInvoiceD_SubData.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                acSupInvoiceD_SubData.ItemRemark1 = detRow.ItemRemark1;
                acSupInvoiceD_SubData.ItemRemark2 = "";
                // These match values are placeholders that the end of the loop body overwrites
                // with the request's match values.
                acSupInvoiceD_SubData.MatchIsActive = "N";
                acSupInvoiceD_SubData.MatchType = "";
                acSupInvoiceD_SubData.MatchDocumentNo = "";
                acSupInvoiceD_SubData.MatchItemNo = 0;
                acSupInvoiceD_SubData.CreateBy = loginUserName;
                acSupInvoiceD_SubData.CreateDate = DateTime.Now;
                acSupInvoiceD_SubData.EditBy = loginUserName;
                acSupInvoiceD_SubData.EditDate = DateTime.Now;
                acSupInvoiceD_SubData.Stamp = 0;
                // With no tax code, 0 percent and GST-inclusive set, the with-GST and without-GST
                // prices and totals below all copy the same request amount.
                acSupInvoiceD_SubData.AcTaxID = "";
                acSupInvoiceD_SubData.ItemIsGSTInclusive = "Y";
                acSupInvoiceD_SubData.ItemIsCapitalGoods = "N";
                acSupInvoiceD_SubData.ItemGSTPercent = 0;
                acSupInvoiceD_SubData.ItemUnitPriceInput = detRow.ItemUnitPrice;
                acSupInvoiceD_SubData.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                acSupInvoiceD_SubData.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                acSupInvoiceD_SubData.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                acSupInvoiceD_SubData.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                acSupInvoiceD_SubData.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                acSupInvoiceD_SubData.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                acSupInvoiceD_SubData.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                acSupInvoiceD_SubData.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                acSupInvoiceD_SubData.ItemGSTAmount = 0;
                acSupInvoiceD_SubData.ItemLocalGSTAmount = 0;
                acSupInvoiceD_SubData.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotal;
                acSupInvoiceD_SubData.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotal;
                acSupInvoiceD_SubData.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmount;
                acSupInvoiceD_SubData.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmount;
                acSupInvoiceD_SubData.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPrice;
                acSupInvoiceD_SubData.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPrice;

                #region Assign Account ID (AccountNoItem) by Quantity ( + => Purchase; - => Purchase Return)

                // Negative quantities post to the purchase return account and zero or positive
                // ones to purchase. In each case the stock's own account wins over the company
                // setting when it is non-empty.
                if (detRow.ItemQuantity < 0)
                {
                    // acStocks_01[0] always exists here. An empty list added a failing rule, and
                    // the Validate above threw before reaching this point.
                    if (!String.IsNullOrEmpty(acStocks_01[0].AccountNoPurchaseReturn))
                    {
                        acSupInvoiceD_SubData.AccountNoItem = acStocks_01[0].AccountNoPurchaseReturn;
                    }
                    else
                    {
                        // For example, a quantity of -2 on a stock whose return account is empty
                        // posts to the company's purchase return account.
                        acSupInvoiceD_SubData.AccountNoItem = acSystemSetting_01[0].AccountNoPurchaseReturn;
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(acStocks_01[0].AccountNoPurchase))
                    {
                        acSupInvoiceD_SubData.AccountNoItem = acStocks_01[0].AccountNoPurchase;
                    }
                    else
                    {
                        // A blank-stock line has the placeholder row, whose accounts are empty, so
                        // it always takes the company account.
                        acSupInvoiceD_SubData.AccountNoItem = acSystemSetting_01[0].AccountNoPurchase;
                    }
                }

                #endregion

                // Both GST account fields take the same account from the company settings, even
                // though GST is off on every line.
                acSupInvoiceD_SubData.AccountNoGST = acSystemSetting_01[0].AccountNoGSTOutputControl;
                acSupInvoiceD_SubData.AccountNoGST_SRCA_C = acSystemSetting_01[0].AccountNoGSTOutputControl;
                // Department and job match the header's, both taken from the first settings row.
                acSupInvoiceD_SubData.AcAccountDepartmentID = acSystemSetting_01[0].AcAccountDepartmentID;
                acSupInvoiceD_SubData.AcAccountJobID = acSystemSetting_01[0].AcAccountJobID;
                acSupInvoiceD_SubData.AcTariffID = "";
                // The barcode comes from the matched stock row. For a blank-stock line, the
                // placeholder row leaves it unset.
                acSupInvoiceD_SubData.StockBarcode = acStocks_01[0].StockBarcode;
                acSupInvoiceD_SubData.ItemRemark3 = "";

                #region E-Invoicing

                // The line's first remark is the source for the e-invoice item description.
                string docRemark = detRow.ItemRemark1;

                // Truncate to at most 300 characters
                if (docRemark != null && docRemark.Length > 300)
                {
                    // For example, a 350-character remark keeps its first 300 characters, and a
                    // null remark stays null.
                    docRemark = docRemark.Substring(0, 300);
                }

                acSupInvoiceD_SubData.EInvoiceItemDescription = docRemark;
                // The e-invoice unit price, subtotal and excluding-tax total copy the without-GST
                // values, and the tax rate and amount are zero.
                acSupInvoiceD_SubData.EInvoiceItemUnitPrice = acSupInvoiceD_SubData.ItemUnitPriceWithoutGST;
                acSupInvoiceD_SubData.EInvoiceItemTaxRate = 0;
                acSupInvoiceD_SubData.EInvoiceItemTaxAmount = 0;
                acSupInvoiceD_SubData.EInvoiceItemSubTotal = acSupInvoiceD_SubData.ItemGrossTotalWithoutGST;
                acSupInvoiceD_SubData.EInvoiceItemTotalExcludingTax = acSupInvoiceD_SubData.ItemTotalPriceWithoutGST;
                acSupInvoiceD_SubData.EInvoiceItemQuantity = detRow.ItemQuantity;

                string stockUOM = detRow.AcStockUOMID;

                // Truncate to at most 5 characters
                if (stockUOM != null && stockUOM.Length > 5)
                {
                    // For example, a UOM of "PIECES" is sent as "PIECE", while the stored
                    // AcStockUOMID keeps the full value.
                    stockUOM = stockUOM.Substring(0, 5);
                }

                acSupInvoiceD_SubData.EInvoiceItemMeasurement = stockUOM;
                acSupInvoiceD_SubData.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;

                // --- E-Invoice item classification override ---
                acSupInvoiceD_SubData.ItemTaxInput = (detRow.ItemTaxInput ?? "").Trim();

                // Trimming makes a whitespace-only code count as not provided, so it falls through
                // to the stock or default value.
                string postedClassId = (detRow.AcEInvoiceItemClassificationID ?? "").Trim();
                string postedTaxTypeId = (detRow.AcEInvoiceItemTaxTypeID ?? "").Trim();

                // Validate if provided (does the code exist?)
                if (!string.IsNullOrWhiteSpace(postedClassId))
                {
                    // The rule added below runs only when the code is not found; a blank code is
                    // not checked at all.
                    var pClsId = Db.CreateParam("Id", postedClassId, dbType: DbType.String);
                    // COUNT(1) returns 0 rather than null when the code is absent, which is what
                    // the check below tests.
                    int clsExists = Db.Scalar<int>("SELECT COUNT(1) FROM AcEInvoiceItemClassification WHERE AcEInvoiceItemClassificationID = @Id", new[] { pClsId });
                    if (clsExists == 0)
                    {
                        // Fluent Validation failure
                        validator.RuleFor(r => r)
                            .Custom((r, context) =>
                            {
                                var propName = context.ParentContext.PropertyChain.BuildPropertyName("AcEInvoiceItemClassificationID");
                                var failureMsg = $"E-Invoice Item Classification not exists. Code: {postedClassId} (ItemNo: {detRow.ItemNo})";
                                // Unlike the header rules, the attempted value is the posted code,
                                // and the message names the line's item number.
                                context.AddFailure(new ValidationFailure(propName, failureMsg, postedClassId) { ErrorCode = "RecordNotExists" });
                            });
                    }
                }

                if (!string.IsNullOrWhiteSpace(postedTaxTypeId))
                {
                    var pTtId = Db.CreateParam("Id", postedTaxTypeId, dbType: DbType.String);
                    // Same check as for the classification code, against the tax type table.
                    int ttExists = Db.Scalar<int>("SELECT COUNT(1) FROM AcEInvoiceItemTaxType WHERE AcEInvoiceItemTaxTypeID = @Id", new[] { pTtId });
                    if (ttExists == 0)
                    {
                        validator.RuleFor(r => r)
                            .Custom((r, context) =>
                            {
                                var propName = context.ParentContext.PropertyChain.BuildPropertyName("AcEInvoiceItemTaxTypeID");
                                var failureMsg = $"E-Invoice Item Tax Type not exists. Code: {postedTaxTypeId} (ItemNo: {detRow.ItemNo})";
                                context.AddFailure(new ValidationFailure(propName, failureMsg, postedTaxTypeId) { ErrorCode = "RecordNotExists" });
                            });
                    }
                }

                // Re-check after adding new validation rules
                results_booking = validator.Validate(request.SupplierInvoice);
                // Both code checks add their rules before this one call, so a line with two
                // unknown codes reports both together.
                if (!results_booking.IsValid) throw results_booking.ToException();

                // Stock defaults
                string taxTypeIDFromStock = (acStocks_01.FirstOrDefault()?.AcEInvoiceItemTaxTypeID ?? "").Trim();
                string classIDFromStock = (acStocks_01.FirstOrDefault()?.AcEInvoiceItemClassificationID ?? "").Trim();

                // Final selection: posted → Stock → default
                acSupInvoiceD_SubData.AcEInvoiceItemTaxTypeID =
                    !string.IsNullOrWhiteSpace(postedTaxTypeId) ? postedTaxTypeId :
                    !string.IsNullOrWhiteSpace(taxTypeIDFromStock) ? taxTypeIDFromStock : "06";

                // For example, a blank posted code on a line whose stock row has no class code
                // gets "022".
                acSupInvoiceD_SubData.AcEInvoiceItemClassificationID =
                    !string.IsNullOrWhiteSpace(postedClassId) ? postedClassId :
                    !string.IsNullOrWhiteSpace(classIDFromStock) ? classIDFromStock : "022";
                // --- end override ---

                #endregion

                if (!String.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    // Only "Y" or "N" can reach here, since any other non-empty value threw above,
                    // and an empty value is stored as "N".
                    acSupInvoiceD_SubData.MatchIsActive = detRow.MatchIsActive;
                }
                else
                {
                    acSupInvoiceD_SubData.MatchIsActive = "N";
                }

                if (!String.IsNullOrEmpty(detRow.MatchType))
                {
                    // Match type and document number are stored as sent, with null or empty stored
                    // as an empty string.
                    acSupInvoiceD_SubData.MatchType = detRow.MatchType;
                }
                else
                {
                    acSupInvoiceD_SubData.MatchType = "";
                }

                if (!String.IsNullOrEmpty(detRow.MatchDocumentNo))
                {
                    acSupInvoiceD_SubData.MatchDocumentNo = detRow.MatchDocumentNo;
                }
                else
                {
                    acSupInvoiceD_SubData.MatchDocumentNo = "";
                }

                // The match item number is copied even when matching is off, replacing the 0 set
                // earlier.
                acSupInvoiceD_SubData.MatchItemNo = detRow.MatchItemNo;

                // An entity is added only after every check for its line has passed.
                acSupInvoiceD.Add(acSupInvoiceD_SubData);
            }
            #endregion

            #region Saving
            //
            // Saving
            //
            var trans = Db.OpenTransaction();
            // The header and all lines are saved inside this transaction, and the posting
            // procedures run only after it commits.
            try
            {
                // The header is saved before its lines, inside one transaction, so either all rows
                // are stored or none.
                Db.Save(acSupInvoiceM);

                // Lines are saved in request order, each under its own fresh GUID.
                foreach (var tmpAcSupInvoiceD in acSupInvoiceD)
                {
                    Db.Save(tmpAcSupInvoiceD);
                }

                // After the commit, the invoice stays stored even if a posting step fails.
                trans.Commit();
            }
            catch (Exception ex)
            {
                #region Transcation Rollback and Validation Failure Message
                // Rollback undoes the header and any lines saved before the failure.
                trans.Rollback();

                // The validator is run again and its result cleared, so the exception carries only
                // the saving failure added below and no rule failures.
                results_booking.Errors.Clear();
                results_booking = validator.Validate(request.SupplierInvoice);

                results_booking.Errors.Clear();
                // The failure added here makes IsValid false, so this catch always throws after
                // the rollback, with the database error text appended.
                results_booking.Errors.Add(new ValidationFailure("DocumentSaving", $"Document failed to save. Document Number: {docHeader.AcSupInvoiceMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}", docHeader.AcSupInvoiceMID) { ErrorCode = "DocumentSaving" });

                // The saving failure added above makes IsValid false, so the catch ends with a
                // throw.
                if (!results_booking.IsValid)
                {
                    throw results_booking.ToException();
                }
                #endregion
            }
            #endregion

            #region Posting
            //
            // Posting
            //
            string strPostingSteps = "";
            
            // Posting runs after the commit and outside any transaction. If a step throws, the
            // saved invoice stays in the database along with whatever earlier steps did, and the
            // error names the step that threw.
            try { 

                #region Posting State
                // Each step records its name before it runs, so strPostingSteps holds the step
                // that threw, for the message below. The steps always run in this order, starting
                // with the posting-state reset.
                strPostingSteps = "Posting State";
                // Each posting step builds a new command whose only parameter is the invoice ID,
                // and runs one stored procedure.
                IDbCommand dbPostStateCmd = Db.CreateCommand();
                // The reset mode is passed as a literal second argument rather than as a
                // parameter.
                dbPostStateCmd.CommandText = "EXEC dbo.pfPostSupInvoicePostingState @DocumentNumber, 'RESET'";
                dbPostStateCmd.CommandType = CommandType.Text;
                dbPostStateCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                dbPostStateCmd.ExecNonQuery();
                #endregion
                #region Posting Matching
                // Matching runs before the statement, e-invoice, GST, account and stock steps, and
                // a failure at any step skips all later ones.
                strPostingSteps = "Posting Matching";
                IDbCommand dbPostMatchCmd = Db.CreateCommand();
                dbPostMatchCmd.CommandText = "EXEC dbo.pfPostSupInvoiceMatching @DocumentNumber";
                dbPostMatchCmd.CommandType = CommandType.Text;
                dbPostMatchCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                dbPostMatchCmd.ExecNonQuery();
                #endregion
                #region Posting Statement
                strPostingSteps = "Posting Statement";
                IDbCommand dbPostStatementCmd = Db.CreateCommand();
                dbPostStatementCmd.CommandText = "EXEC dbo.pfPostSupInvoiceToStatement @DocumentNumber";
                dbPostStatementCmd.CommandType = CommandType.Text;
                dbPostStatementCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                dbPostStatementCmd.ExecNonQuery();
                #endregion
                #region Posting EInvoice
                strPostingSteps = "Posting EInvoice";
                IDbCommand dbPostEInvoiceCmd = Db.CreateCommand();
                dbPostEInvoiceCmd.CommandText = "EXEC dbo.pfPostSupInvoiceEInvoice @DocumentNumber";
                dbPostEInvoiceCmd.CommandType = CommandType.Text;
                dbPostEInvoiceCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                dbPostEInvoiceCmd.ExecuteNonQuery();
                #endregion
                #region Posting GST
                strPostingSteps = "Posting GST";
                IDbCommand dbPostGSTCmd = Db.CreateCommand();
                dbPostGSTCmd.CommandText = "EXEC dbo.pfPostSupInvoiceGST @DocumentNumber";
                dbPostGSTCmd.CommandType = CommandType.Text;
                dbPostGSTCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                dbPostGSTCmd.ExecNonQuery();
                #endregion
                #region Posting Account
                strPostingSteps = "Posting Account";
                IDbCommand dbPostAccountCmd = Db.CreateCommand();
                dbPostAccountCmd.CommandText = "EXEC dbo.pfPostSupInvoiceAccount @DocumentNumber";
                dbPostAccountCmd.CommandType = CommandType.Text;
                dbPostAccountCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                dbPostAccountCmd.ExecNonQuery();
                #endregion
                #region Posting Stock
                strPostingSteps = "Posting Stock";
                IDbCommand dbPostStockCmd = Db.CreateCommand();
                dbPostStockCmd.CommandText = "EXEC dbo.pfPostSupInvoiceStock @DocumentNumber";
                dbPostStockCmd.CommandType = CommandType.Text;
                dbPostStockCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                dbPostStockCmd.ExecNonQuery();
                #endregion

            } catch (Exception ex) {

                #region Validation Failure Message
                // As in the saving catch, earlier failures are cleared, so only the posting
                // failure is returned. For example, if the GST procedure throws, the message names
                // [Posting GST].
                results_booking.Errors.Clear();
                results_booking = validator.Validate(request.SupplierInvoice);

                results_booking.Errors.Clear();
                // The failure added here makes IsValid false, so this catch always throws.
                results_booking.Errors.Add(new ValidationFailure("DocumentPosting", $"Document failed to post at [{strPostingSteps}]. Document Number: {docHeader.AcSupInvoiceMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}", docHeader.AcSupInvoiceMID) { ErrorCode = "DocumentPosting" });

                // IsValid is always false after the failure above, so the request ends with this
                // exception and no response is built.
                if (!results_booking.IsValid)
                {
                    throw results_booking.ToException();
                }
                #endregion

            }
            #endregion

            //
            // Response
            //
            var response = new SupplierInvoiceSimple_Currency();

            // Reads the invoice back from the database, so the response shows what the posting
            // procedures left in place rather than the request values.
            response.DocumentHeader = Db.Single<AcSupInvoiceMSimple_Currency>(x => x.AcSupInvoiceMID == docHeader.AcSupInvoiceMID);
            // Lines are filtered in SQL by invoice ID and then sorted by ItemNo in memory.
            response.DocumentDetails = Db.Select<AcSupInvoiceDSimple_Currency>(o => o.AcSupInvoiceMID == docHeader.AcSupInvoiceMID).OrderBy(p => p.ItemNo).ToList();

            // The caller gets the re-read header and lines wrapped in the create response.
            return new CreateSupplierInvoiceSimple_Currency_Response { SupplierInvoice = response };
        }
        #endregion
    }
}
