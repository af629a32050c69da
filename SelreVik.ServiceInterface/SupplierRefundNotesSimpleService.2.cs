/*
 * Creates a supplier refund note from a simplified request and posts it. The request's header,
 * item lines and payment lines are mapped into DTOs, checked against existing records, and
 * expanded into full header, detail and payment rows. Those rows get fixed defaults, company and
 * supplier accounts, and e-invoice fields. Custom failure rules are attached to one shared
 * validator as each check fails, and the Validate call at each stage throws once a failure is
 * attached. The three row kinds are saved in one transaction, then a chain of posting stored
 * procedures runs, and the stored document is read back as the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using ServiceStack;
using ServiceStack.Auth;
using ServiceStack.OrmLite;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.Types.SupplierRefundNote;
using SelreVik.ServiceInterface;
using SelreVik.ServiceInterface.OssObject;
using SmartAccLibrary;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using System.Net.Http;
using ServiceStack.Text;
using System.Net.Http.Headers;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every request to this service must come from an authenticated ServiceStack session;
    /// unauthenticated calls are rejected before Post runs.
    /// </summary>
    [Authenticate]
    public class SupplierRefundNotesSimpleService : Service
    {
        private const int PageCount = 20;

        /// <summary>
        /// Besides being authenticated, the caller must hold the named add permission for supplier
        /// refund note transactions.
        /// </summary>
        [RequiredPermission("SupplierRefundNote-Transaction.ADD")]
        public object Post(CreateSupplierRefundNoteSimple request)
        {
            // Sets a 600-second command timeout on this connection before the lookups, saves and
            // posting procedure calls that follow in the same request.
            Db.SetCommandTimeout(600);

            // ConvertTo copies the request's header, lines and payments into the Simple DTO types
            // by matching property names. These DTOs are only the input; the rec* objects built
            // below are what gets saved.
            var docHeader = request.SupplierRefundNote.DocumentHeader.ConvertTo<AcSupRefundNoteMSimple>();
            var docDetails = request.SupplierRefundNote.DocumentDetails.ConvertTo<List<AcSupRefundNoteDSimple>>();
            var docPayments = request.SupplierRefundNote.DocumentPaymentDetails.ConvertTo<List<AcSupRefundNotePaySimple>>();

            var recHeader = new AcSupRefundNoteM();
            var recDetails = new List<AcSupRefundNoteD>();
            var recPayments = new List<AcSupRefundNotePay>();

            // The add validator runs first, on the raw request, so a malformed request is rejected
            // before any database lookup is made.
            SupplierRefundNoteSimple_Add_Validator initValidator = new SupplierRefundNoteSimple_Add_Validator();
            ValidationResult validationResult = new ValidationResult();
            validationResult = initValidator.Validate(request.SupplierRefundNote);

            if (!validationResult.IsValid)
            {
                throw validationResult.ToException();
            }

            // This validator collects every later business check. A custom failure rule is
            // attached only after a check has already failed, and the Validate call that follows
            // then throws, so reaching a passing Validate means no custom failure rule has been
            // attached.
            var validator = new SupplierRefundNoteSimpleValidator();

            //Check duplicate
            var dbCmdTemp = Db.CreateCommand();
            // Rejects a refund note whose ID is already stored. ExecuteScalar returns null when
            // the SELECT yields no row, so a non-null result means the ID is taken.
            dbCmdTemp.CommandText = "SELECT 1 As Record FROM AcSupRefundNoteM WHERE AcSupRefundNoteMID = @AcSupRefundNoteMID";
            dbCmdTemp.CommandType = CommandType.Text;
            var param0temp = Db.CreateParam("AcSupRefundNoteMID", docHeader.AcSupRefundNoteMID);
            dbCmdTemp.Parameters.Add(param0temp);
            var checkExistRecord = dbCmdTemp.ExecuteScalar();
            if (checkExistRecord != null)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) => {
                        // Each custom failure is reported under "IsExists" in the current property
                        // chain, with an error code such as RecordExists or RecordNotExists that
                        // the caller can match on.
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = string.Format("Record already exists. Refund Note Number: {0}", docHeader.AcSupRefundNoteMID);
                        var failure = new ValidationFailure(propName, msg, docHeader.AcSupRefundNoteMID, "RecordExists");
                        context.AddFailure(failure);
                    });
            }

            var dbCmdTemp1 = Db.CreateCommand();
            // A second uniqueness rule: the same supplier cannot have two refund notes carrying
            // the same supplier refund note number, even under different IDs.
            dbCmdTemp1.CommandText = "SELECT 1 As Record FROM AcSupRefundNoteM WHERE AcSupplierID = @AcSupplierID AND SupplierRefundNoteNumber = @SupplierRefundNoteNumber";
            dbCmdTemp1.CommandType = CommandType.Text;
            var param1temp1 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID);
            var param2temp1 = Db.CreateParam("SupplierRefundNoteNumber", docHeader.SupplierRefundNoteNumber);
            dbCmdTemp1.Parameters.Add(param1temp1);
            dbCmdTemp1.Parameters.Add(param2temp1);
            var checkExistRecord1 = dbCmdTemp1.ExecuteScalar();
            if (checkExistRecord1 != null)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) => {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = string.Format("Record already exists. Supplier ID: {0}; Supplier Refund Note Number: {1}", docHeader.AcSupplierID, docHeader.SupplierRefundNoteNumber);
                        var failure = new ValidationFailure(propName, msg, docHeader.AcSupInvoiceMID, "RecordExists");
                        context.AddFailure(failure);
                    });
            }

            var dbCmdTemp2 = Db.CreateCommand();
            // The next three checks are the reverse case: a null result means the referenced
            // location, supplier or supplier invoice is missing, and that is what adds the
            // failure.
            dbCmdTemp2.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmdTemp2.CommandType = CommandType.Text;
            var param2temp2 = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            dbCmdTemp2.Parameters.Add(param2temp2);
            var checkExistRecord2 = dbCmdTemp2.ExecuteScalar();
            if (checkExistRecord2 == null)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) => {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                        var failure = new ValidationFailure(propName, msg, docHeader.AcSupRefundNoteMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
            }

            var dbCmdTemp3 = Db.CreateCommand();
            dbCmdTemp3.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            dbCmdTemp3.CommandType = CommandType.Text;
            var param3temp3 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID);
            dbCmdTemp3.Parameters.Add(param3temp3);
            var checkExistRecord3 = dbCmdTemp3.ExecuteScalar();
            if (checkExistRecord3 == null)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) => {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                        var failure = new ValidationFailure(propName, msg, docHeader.AcSupRefundNoteMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
            }

            var dbCmdTemp4 = Db.CreateCommand();
            // Every refund note must point at an existing supplier invoice header; this method has
            // no path for a refund note without one.
            dbCmdTemp4.CommandText = "SELECT 1 As Record FROM AcSupInvoiceM WHERE AcSupInvoiceMID = @AcSupInvoiceMID";
            dbCmdTemp4.CommandType = CommandType.Text;
            var param4temp4 = Db.CreateParam("AcSupInvoiceMID", docHeader.AcSupInvoiceMID);
            dbCmdTemp4.Parameters.Add(param4temp4);
            var checkExistRecord4 = dbCmdTemp4.ExecuteScalar();
            if (checkExistRecord4 == null)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) => {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = string.Format("Supplier Invoice Number not exists. Supplier Invoice Number: {0}", docHeader.AcSupInvoiceMID);
                        var failure = new ValidationFailure(propName, msg, docHeader.AcSupInvoiceMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
            }

            // Runs all checks attached above in one pass, so a request that is both a duplicate
            // and points at a missing supplier reports both failures together instead of one at a
            // time.
            validationResult = validator.Validate(request.SupplierRefundNote);
            if (!validationResult.IsValid)
            {
                throw validationResult.ToException();
            }

            //Get header and detail
            var param0 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, System.Data.DbType.String);

            // The location decides the company. resultLocation holds the company ID, not the
            // location ID, and scopes the settings, stock and helper lookups as well as every
            // saved row's AcCompanyID.
            string resultLocation = Db.Scalar<String>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { param0 });

            // Fixed user name stamped into every CreateBy and EditBy field written by this
            // request.
            string strUserID = "WEB API";

            var param1 = Db.CreateParam("AcCompanyID", resultLocation, System.Data.DbType.String);
            // Only the first settings row is read below, so the company needs at least one
            // AcCompanySystemSetting row. Its accounts feed the header, each line's fallback
            // accounts and the consolidation day setting.
            var resultAcCompanySystemSetting =
                    Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoGSTInputControl, AccountNoSalesReturn, " +
                                                        "AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, " +
                                                        "AcAccountDepartmentID, AcAccountJobID, EInvoiceMYSConsolidateByDaysAfterMonth " +
                                                        "FROM AcCompanySystemSetting " +
                                                        "WHERE AcCompanyID = @AcCompanyID", new[] { param1 });

            // The supplier master supplies the currency and payment term, and again only its first
            // row is used; the supplier's existence was confirmed above.
            var param2 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, System.Data.DbType.String);
            var resultAcSupplier =
                    Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID " +
                                                        "FROM AcSupplier " +
                                                        "WHERE AcSupplierID = @AcSupplierID", new[] { param2 });

            // Department and job come from company settings and are copied again onto every
            // payment row and detail row.
            recHeader.AcAccountDepartmentID = resultAcCompanySystemSetting[0].AcAccountDepartmentID;
            recHeader.AcAccountJobID = resultAcCompanySystemSetting[0].AcAccountJobID;

            // AcCompanyID on the header is the location's company found above, not a value sent in
            // the request.
            recHeader.AcCompanyID = resultLocation;
            // The header's discount, tax and trade accounts are taken from the company's setting
            // columns named in the query above, never from anything in the request.
            recHeader.AccountNoDiscount = resultAcCompanySystemSetting[0].AccountNoSalesDiscount;
            recHeader.AccountNoTax = resultAcCompanySystemSetting[0].AccountNoSalesTax;
            recHeader.AccountNoTrade = resultAcCompanySystemSetting[0].AccountNoTradeDebtorControl;

            // The currency comes from the supplier while CurrencyRate is pinned to 1, which is why
            // every Local field below simply mirrors its document-currency counterpart.
            recHeader.AcCurrencyID = resultAcSupplier[0].AcCurrencyID;
            recHeader.AcSupRefundNoteMID = docHeader.AcSupRefundNoteMID;
            recHeader.AcSupplierID = docHeader.AcSupplierID;
            recHeader.AcLocationID = docHeader.AcLocationID;

            recHeader.SupplierDONumber = string.Empty;
            recHeader.SupplierRefundNoteNumber = docHeader.SupplierRefundNoteNumber;
            // The payment term is the supplier's default term; the request has no way to choose
            // it.
            recHeader.AcTermID = resultAcSupplier[0].AcTermID;
            recHeader.CreateBy = strUserID;
            // CreateDate and EditDate come from separate DateTime.Now calls, so they can differ by
            // a few ticks.
            recHeader.CreateDate = DateTime.Now;
            recHeader.CurrencyRate = 1;
            // Both the GST date and the document date drop the time part of the request date, so a
            // request stamped late in the day still records its calendar day.
            recHeader.GSTDocumentDate = docHeader.DocumentDate.Date;

            // The purchase group is always "SYSTEM" for notes created through this method.
            recHeader.AcPurchaseGroupMID = "SYSTEM";


            // Header totals are recomputed from the lines rather than read from the request.
            // Example: line totals 100.00 and 50.25 with a cent balance of -0.25 give a net amount
            // of 150.25 and a final amount of 150.00.
            recHeader.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            recHeader.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            recHeader.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            recHeader.DocumentNetAmount = recHeader.DocumentItemTotalPrice;
            recHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
            recHeader.DocumentFinalAmount = recHeader.DocumentNetAmount + recHeader.DocumentCentBalance;
            recHeader.DocumentDate = docHeader.DocumentDate.Date;
            recHeader.DocumentDiscountAmount = 0.00M;
            recHeader.DocumentDiscountType = "";

            // GST, SLT and SVT are all switched off further down, so each WithGST and WithoutGST
            // pair holds the same plain total and every GST amount is zero.
            recHeader.DocumentItemDiscountAmountWithGST = recHeader.DocumentItemDiscountTotal;
            recHeader.DocumentItemDiscountAmountWithoutGST = recHeader.DocumentItemDiscountTotal;
            recHeader.DocumentItemGrossTotalWithGST = recHeader.DocumentItemGrossTotal;
            recHeader.DocumentItemGrossTotalWithoutGST = recHeader.DocumentItemGrossTotal;
            recHeader.DocumentItemGSTAmount = 0.00M;
            recHeader.DocumentItemLocalGSTAmount = 0.00M;
            recHeader.DocumentItemTotalPriceWithGST = recHeader.DocumentItemTotalPrice;
            recHeader.DocumentItemTotalPriceWithoutGST = recHeader.DocumentItemTotalPrice;
            // The local cent balance repeats the document cent balance because the rate is fixed
            // at 1; the e-invoice rounding amount is later taken from this field.
            recHeader.DocumentLocalCentBalance = docHeader.DocumentCentBalance;

            recHeader.DocumentLocalDiscountAmount = 0.00M;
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
            recHeader.EditBy = strUserID;
            recHeader.EditDate = DateTime.Now;
            recHeader.ImportDeclarationNumber = "";            
            recHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            recHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            recHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            recHeader.ExtraRemark4 = docHeader.ExtraRemark4;
            // New notes start uncancelled with all three tax switches off, which matches the zero
            // GST amounts set on the header above and on every line below.
            recHeader.IsCancel = "N";
            recHeader.IsEnableGST = "N";
            recHeader.IsEnableSLT = "N";
            recHeader.IsEnableSVT = "N";
            recHeader.AcSupInvoiceMID = docHeader.AcSupInvoiceMID;
            recHeader.DocumentReason = docHeader.DocumentReason;
            recHeader.RefDocumentNo = docHeader.RefDocumentNo;
            recHeader.SSTExemptionCertNumber = "";
            recHeader.Stamp = 0;

            SupplierRefundNoteSimpleValidator validatorEInvoice = new SupplierRefundNoteSimpleValidator();            
            bool blnIsEnableEInvoiceMYS = false;

            // The helper shares this request's connection. The enable flag depends on both the
            // document date and the company, so one company can get e-invoice fields handled
            // differently for documents on different dates.
            EInvoiceMYSHelper eInvoiceMYSHelper = new EInvoiceMYSHelper(Db);            
            blnIsEnableEInvoiceMYS = eInvoiceMYSHelper.IsEnableEInvoiceMYS(recHeader.DocumentDate.Date, resultLocation);
            
            AcCompanySystemSetting acCompanySystemSetting = eInvoiceMYSHelper.GetCompanySystemSetting(resultLocation);            
            AcCompany acCompany = eInvoiceMYSHelper.GetAcCompany(resultLocation);
            // acSupplier is the full supplier master record, used for the e-invoice supplier
            // fields, the self-billed flag and the e-invoice currency. It is fetched separately
            // from resultAcSupplier, which only holds the ID, term and currency.
            AcSupplier acSupplier = eInvoiceMYSHelper.GetAcSupplier(docHeader.AcSupplierID);

            // When true, supplier e-invoice fields come from the request header first and fall
            // back to the master record. When false, the request's supplier e-invoice fields are
            // ignored entirely.
            bool blnDocumentUseTransactionSupplierElement = docHeader.IsUseTransactionSupplierElement;

            // Consolidation is not switched on here: the flag is always "N" and no consolidated
            // document number is set, even though the eligibility dates may be filled below.
            recHeader.IsEnableEInvoiceMYS = eInvoiceMYSHelper.BooleanToStringYN(blnIsEnableEInvoiceMYS);
            recHeader.IsConsolidatedEInvoice = "N";
            recHeader.EInvoiceDocumentNumber_Consolidated = String.Empty;
            // The requested flow picks the document type and the document tax type. "Open" and
            // "Ready to Submit" both get the codes "14" and "06"; "Not Applicable" gets "NA" and
            // no tax type.
            if (docHeader.AcEInvoiceDocumentFlowID == "Open")
            {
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
                recHeader.AcEInvoiceItemTaxTypeID_Document = String.Empty;
            }
            else
            {
                // Any other flow value, including null or an unrecognised string, is decided by
                // the supplier master. Only a supplier flagged "Y" as self-billed gets "Ready to
                // Submit"; every other supplier gets "Not Applicable".
                if (acSupplier.EInvoiceIsSelfBilledSupplier != "Y")
                {
                    recHeader.AcEInvoiceDocumentFlowID = "Not Applicable";
                    recHeader.AcEInvoiceDocumentTypeID = "NA";
                    recHeader.AcEInvoiceItemTaxTypeID_Document = String.Empty;
                }
                else
                {
                    recHeader.AcEInvoiceDocumentFlowID = "Ready to Submit";
                    recHeader.AcEInvoiceDocumentTypeID = "14";
                    recHeader.AcEInvoiceItemTaxTypeID_Document = "06";
                }                                                    
            }

            //ConsolidatedEInvoice
            if (blnIsEnableEInvoiceMYS)
            {
                // Consolidation window, worked for a document on day 31 of month M: AddMonths(1)
                // gives a day in month M+1, clamped to that month's length, which is then reset to
                // day 1 of M+1. The window runs from the document date to day 7 of M+1, and a
                // setting of 10 schedules day 10 of M+1.
                DateTime docDate = docHeader.DocumentDate.Date;
                DateTime firstDayNextMonth = docDate.AddMonths(1);

                DateTime firstDayDateNextMonthNoTime = new DateTime(firstDayNextMonth.Year, firstDayNextMonth.Month, 1);

                DateTime lastDayTodayDateNoTime = docDate;

                DateTime start = new DateTime(firstDayDateNextMonthNoTime.Year, firstDayDateNextMonthNoTime.Month, 7);
                // The day setting counts from one, starting at the first of the next month. A
                // setting of 1 gives the first itself, while 0 gives the last day of the
                // document's own month.
                DateTime target = firstDayDateNextMonthNoTime.AddDays(resultAcCompanySystemSetting[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);

                // The eligible window starts on the document date itself. These three dates are
                // set only when e-invoicing is enabled for that date and company, and stay unset
                // otherwise.
                recHeader.ConsolidatedEInvoiceEligibleSubmitDateFrom = lastDayTodayDateNoTime;
                recHeader.ConsolidatedEInvoiceEligibleSubmitDateTo = start;
                recHeader.ConsolidatedEInvoiceScheduledSubmitDate = target;                
            }

            // Master-record branch: each field is copied from the supplier master and, where that
            // is null or empty, replaced by a fixed fallback, so those e-invoice fields never stay
            // blank.
            if (blnDocumentUseTransactionSupplierElement == false)
            {
                recHeader.EInvoiceRegName_Supplier = acSupplier.EInvoiceRegName;                

                recHeader.EInvoiceRegTIN_Supplier = acSupplier.EInvoiceRegTIN;
                if (String.IsNullOrEmpty(recHeader.EInvoiceRegTIN_Supplier))
                {
                    // Fixed placeholder TIN used when the supplier has no TIN on file; the
                    // request-override branch below uses the same placeholder.
                    recHeader.EInvoiceRegTIN_Supplier = "EI00000000010";
                }

                recHeader.EInvoiceRegNumber_Supplier = acSupplier.EInvoiceRegNumber;

                recHeader.EInvoiceSupplierIsMalaysian = acSupplier.EInvoiceIsMalaysian;
                recHeader.EInvoiceSupplierRegType = acSupplier.EInvoiceRegType;

                // The registration type picks which one of the four per-type number fields gets
                // filled; the other three stay unset. An empty type-specific number is filled from
                // the general registration number, and a type outside these four fills none.
                if (recHeader.EInvoiceSupplierRegType == "NRIC")
                {
                    recHeader.EInvoiceSupplierRegNumber_NRIC = acSupplier.EInvoiceRegNumber_NRIC; 
                    if (String.IsNullOrEmpty(recHeader.EInvoiceSupplierRegNumber_NRIC))
                    {
                        recHeader.EInvoiceSupplierRegNumber_NRIC = recHeader.EInvoiceRegNumber_Supplier;
                    }
                }
                else if (recHeader.EInvoiceSupplierRegType == "BRN")
                {
                    recHeader.EInvoiceSupplierRegNumber_BRN = acSupplier.EInvoiceRegNumber_BRN;
                    if (String.IsNullOrEmpty(recHeader.EInvoiceSupplierRegNumber_BRN))
                    {
                        recHeader.EInvoiceSupplierRegNumber_BRN = recHeader.EInvoiceRegNumber_Supplier;
                    }
                }
                else if (recHeader.EInvoiceSupplierRegType == "PASSPORT")
                {
                    recHeader.EInvoiceSupplierRegNumber_PASSPORT = acSupplier.EInvoiceRegNumber_PASSPORT;
                    if (String.IsNullOrEmpty(recHeader.EInvoiceSupplierRegNumber_PASSPORT))
                    {
                        recHeader.EInvoiceSupplierRegNumber_PASSPORT = recHeader.EInvoiceRegNumber_Supplier;
                    }
                }
                else if (recHeader.EInvoiceSupplierRegType == "ARMY")
                {
                    recHeader.EInvoiceSupplierRegNumber_ARMY = acSupplier.EInvoiceRegNumber_ARMY;
                    if (String.IsNullOrEmpty(recHeader.EInvoiceSupplierRegNumber_ARMY))
                    {
                        recHeader.EInvoiceSupplierRegNumber_ARMY = recHeader.EInvoiceRegNumber_Supplier;
                    }
                }
                
                // The remaining supplier fields follow one pattern: the master value, else a fixed
                // fallback. SST, tourism tax, email, postal zone, city and contact fall back to
                // "NA"; MSIC falls back to "00000", the activity to "Not Applicable", the state to
                // "17" and the country to "MYS".
                recHeader.EInvoiceRegSSTNumber_Supplier = acSupplier.EInvoiceRegSSTNumber;
                if (String.IsNullOrEmpty(recHeader.EInvoiceRegSSTNumber_Supplier))
                {
                    recHeader.EInvoiceRegSSTNumber_Supplier = "NA";
                }

                recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = acSupplier.EInvoiceRegTourismTaxRegNumber;
                if (String.IsNullOrEmpty(recHeader.EInvoiceRegTourismTaxRegNumber_Supplier))
                {
                    recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = "NA";
                }

                recHeader.EInvoiceRegEmail_Supplier = acSupplier.EInvoiceRegEmail;
                if (String.IsNullOrEmpty(recHeader.EInvoiceRegEmail_Supplier))
                {
                    recHeader.EInvoiceRegEmail_Supplier = "NA";
                }

                recHeader.AcEInvoiceSupplierMSICID_Supplier = acSupplier.AcEInvoiceSupplierMSICID;
                if (String.IsNullOrEmpty(recHeader.AcEInvoiceSupplierMSICID_Supplier))
                {
                    recHeader.AcEInvoiceSupplierMSICID_Supplier = "00000";
                }

                recHeader.EInvoiceRegBusinessActivityDescription_Supplier = acSupplier.EInvoiceRegBusinessActivityDescription;
                if (String.IsNullOrEmpty(recHeader.EInvoiceRegBusinessActivityDescription_Supplier))
                {
                    recHeader.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable";
                }

                recHeader.EInvoiceAddressLine0_Supplier = acSupplier.EInvoiceAddressLine0;
                recHeader.EInvoiceAddressLine1_Supplier = acSupplier.EInvoiceAddressLine1;
                recHeader.EInvoiceAddressLine2_Supplier = acSupplier.EInvoiceAddressLine2;

                recHeader.EInvoiceAddressPostalZone_Supplier = acSupplier.EInvoiceAddressPostalZone;
                if (String.IsNullOrEmpty(recHeader.EInvoiceAddressPostalZone_Supplier))
                {
                    recHeader.EInvoiceAddressPostalZone_Supplier = "NA";
                }

                recHeader.EInvoiceAddressCityName_Supplier = acSupplier.EInvoiceAddressCityName;
                if (String.IsNullOrEmpty(recHeader.EInvoiceAddressCityName_Supplier))
                {
                    recHeader.EInvoiceAddressCityName_Supplier = "NA";
                }

                recHeader.AcEInvoiceAddressStateID_Supplier = acSupplier.AcEInvoiceAddressStateID;
                if (String.IsNullOrEmpty(recHeader.AcEInvoiceAddressStateID_Supplier))
                {
                    recHeader.AcEInvoiceAddressStateID_Supplier = "17";
                }

                recHeader.AcEInvoiceAddressCountryID_Supplier = acSupplier.AcEInvoiceAddressCountryID;
                if (String.IsNullOrEmpty(recHeader.AcEInvoiceAddressCountryID_Supplier))
                {
                    recHeader.AcEInvoiceAddressCountryID_Supplier = "MYS";
                }

                recHeader.EInvoiceRegContactNumber_Supplier = acSupplier.EInvoiceRegContactNumber;
                if (String.IsNullOrEmpty(recHeader.EInvoiceRegContactNumber_Supplier))
                {
                    recHeader.EInvoiceRegContactNumber_Supplier = "NA";
                }

            }
            else
            {
                // Override branch: a request field wins whenever it is not null. An empty string
                // from the request therefore still replaces the master value and then meets the
                // empty-value fallback below. For example, a request email of "" becomes "NA", not
                // the supplier's stored email.
                if (docHeader.EInvoiceRegName_Supplier != null)
                    recHeader.EInvoiceRegName_Supplier = docHeader.EInvoiceRegName_Supplier;
                else
                    recHeader.EInvoiceRegName_Supplier = acSupplier.EInvoiceRegName;

                if (docHeader.EInvoiceRegTIN_Supplier != null)
                    recHeader.EInvoiceRegTIN_Supplier = docHeader.EInvoiceRegTIN_Supplier;
                else
                    recHeader.EInvoiceRegTIN_Supplier = acSupplier.EInvoiceRegTIN;

                if (String.IsNullOrEmpty(recHeader.EInvoiceRegTIN_Supplier))
                {
                    recHeader.EInvoiceRegTIN_Supplier = "EI00000000010";
                }

                if (docHeader.EInvoiceRegNumber_Supplier != null)
                    recHeader.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier;
                else
                    recHeader.EInvoiceRegNumber_Supplier = acSupplier.EInvoiceRegNumber;

                // Unlike the master-record branch, this branch defaults the Malaysian flag to "Y"
                // and the registration type to "NRIC" when neither the request nor the master
                // supplies them.
                if (docHeader.EInvoiceSupplierIsMalaysian != null)
                    recHeader.EInvoiceSupplierIsMalaysian = docHeader.EInvoiceSupplierIsMalaysian;
                else
                    recHeader.EInvoiceSupplierIsMalaysian = acSupplier.EInvoiceIsMalaysian;

                if (String.IsNullOrEmpty(recHeader.EInvoiceSupplierIsMalaysian))
                {
                    recHeader.EInvoiceSupplierIsMalaysian = "Y";
                }

                if (docHeader.EInvoiceSupplierRegType != null)
                    recHeader.EInvoiceSupplierRegType = docHeader.EInvoiceSupplierRegType;
                else
                    recHeader.EInvoiceSupplierRegType = acSupplier.EInvoiceRegType;

                if (String.IsNullOrEmpty(recHeader.EInvoiceSupplierRegType))
                {
                    recHeader.EInvoiceSupplierRegType = "NRIC";
                }

                if (docHeader.EInvoiceRegNumber_Supplier != null)
                    recHeader.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier;
                else
                    recHeader.EInvoiceRegNumber_Supplier = acSupplier.EInvoiceRegNumber;

                // In this branch the per-type number fields take the general registration number,
                // never the master's per-type fields. For example, a "BRN" type copies the general
                // number into the BRN field only.
                if (recHeader.EInvoiceSupplierRegType == "NRIC")
                {                    
                    recHeader.EInvoiceSupplierRegNumber_NRIC = recHeader.EInvoiceRegNumber_Supplier;
                }
                else if (recHeader.EInvoiceSupplierRegType == "BRN")
                {
                    recHeader.EInvoiceSupplierRegNumber_BRN = recHeader.EInvoiceRegNumber_Supplier;
                }
                else if (recHeader.EInvoiceSupplierRegType == "PASSPORT")
                {
                    recHeader.EInvoiceSupplierRegNumber_PASSPORT = recHeader.EInvoiceRegNumber_Supplier;
                }
                else if (recHeader.EInvoiceSupplierRegType == "ARMY")
                {
                    recHeader.EInvoiceSupplierRegNumber_ARMY = recHeader.EInvoiceRegNumber_Supplier;
                }

                if (docHeader.EInvoiceRegSSTNumber_Supplier != null)
                    recHeader.EInvoiceRegSSTNumber_Supplier = docHeader.EInvoiceRegSSTNumber_Supplier;
                else
                    recHeader.EInvoiceRegSSTNumber_Supplier = acSupplier.EInvoiceRegSSTNumber;

                if (String.IsNullOrEmpty(recHeader.EInvoiceRegSSTNumber_Supplier))
                {
                    recHeader.EInvoiceRegSSTNumber_Supplier = "NA";
                }

                if (docHeader.EInvoiceRegTourismTaxRegNumber_Supplier != null)
                    recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = docHeader.EInvoiceRegTourismTaxRegNumber_Supplier;
                else
                    recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = acSupplier.EInvoiceRegTourismTaxRegNumber;

                if (String.IsNullOrEmpty(recHeader.EInvoiceRegTourismTaxRegNumber_Supplier))
                {
                    recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = "NA";
                }

                if (docHeader.EInvoiceRegEmail_Supplier != null)
                    recHeader.EInvoiceRegEmail_Supplier = docHeader.EInvoiceRegEmail_Supplier;
                else
                    recHeader.EInvoiceRegEmail_Supplier = acSupplier.EInvoiceRegEmail;

                if (String.IsNullOrEmpty(recHeader.EInvoiceRegEmail_Supplier))
                {
                    recHeader.EInvoiceRegEmail_Supplier = "NA";
                }

                if (docHeader.AcEInvoiceSupplierMSICID_Supplier != null)
                    recHeader.AcEInvoiceSupplierMSICID_Supplier = docHeader.AcEInvoiceSupplierMSICID_Supplier;
                else
                    recHeader.AcEInvoiceSupplierMSICID_Supplier = acSupplier.AcEInvoiceSupplierMSICID;

                if (String.IsNullOrEmpty(recHeader.AcEInvoiceSupplierMSICID_Supplier))
                {
                    recHeader.AcEInvoiceSupplierMSICID_Supplier = "00000";
                }

                if (docHeader.EInvoiceRegBusinessActivityDescription_Supplier != null)
                    recHeader.EInvoiceRegBusinessActivityDescription_Supplier = docHeader.EInvoiceRegBusinessActivityDescription_Supplier;
                else
                    recHeader.EInvoiceRegBusinessActivityDescription_Supplier = acSupplier.EInvoiceRegBusinessActivityDescription;

                if (String.IsNullOrEmpty(recHeader.EInvoiceRegBusinessActivityDescription_Supplier))
                {
                    recHeader.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable";
                }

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

                if (String.IsNullOrEmpty(recHeader.EInvoiceAddressPostalZone_Supplier))
                {
                    recHeader.EInvoiceAddressPostalZone_Supplier = "NA";
                }

                if (docHeader.EInvoiceAddressCityName_Supplier != null)
                    recHeader.EInvoiceAddressCityName_Supplier = docHeader.EInvoiceAddressCityName_Supplier;
                else
                    recHeader.EInvoiceAddressCityName_Supplier = acSupplier.EInvoiceAddressCityName;

                if (String.IsNullOrEmpty(recHeader.EInvoiceAddressCityName_Supplier))
                {
                    recHeader.EInvoiceAddressCityName_Supplier = "NA";
                }

                if (docHeader.AcEInvoiceAddressStateID_Supplier != null)
                    recHeader.AcEInvoiceAddressStateID_Supplier = docHeader.AcEInvoiceAddressStateID_Supplier;
                else
                    recHeader.AcEInvoiceAddressStateID_Supplier = acSupplier.AcEInvoiceAddressStateID;

                if (String.IsNullOrEmpty(recHeader.AcEInvoiceAddressStateID_Supplier))
                {
                    recHeader.AcEInvoiceAddressStateID_Supplier = "17";
                }

                if (docHeader.AcEInvoiceAddressCountryID_Supplier != null)
                    recHeader.AcEInvoiceAddressCountryID_Supplier = docHeader.AcEInvoiceAddressCountryID_Supplier;
                else
                    recHeader.AcEInvoiceAddressCountryID_Supplier = acSupplier.AcEInvoiceAddressCountryID;

                if (String.IsNullOrEmpty(recHeader.AcEInvoiceAddressCountryID_Supplier))
                {
                    recHeader.AcEInvoiceAddressCountryID_Supplier = "MYS";
                }

                if (docHeader.EInvoiceRegContactNumber_Supplier != null)
                    recHeader.EInvoiceRegContactNumber_Supplier = docHeader.EInvoiceRegContactNumber_Supplier;
                else
                    recHeader.EInvoiceRegContactNumber_Supplier = acSupplier.EInvoiceRegContactNumber;

                if (String.IsNullOrEmpty(recHeader.EInvoiceRegContactNumber_Supplier))
                {
                    recHeader.EInvoiceRegContactNumber_Supplier = "NA";
                }
            }

            // Buyer fields describe the company that owns the location. They are copied without
            // any fallback, so an empty company field stays empty on the document.
            recHeader.EInvoiceRegName_Buyer = acCompany.EInvoiceRegName;

            recHeader.EInvoiceRegTIN_Buyer = acCompany.EInvoiceRegTIN;
            recHeader.EInvoiceRegNumber_Buyer = acCompany.EInvoiceRegNumber;

            recHeader.EInvoiceBuyerIsMalaysian = acCompany.EInvoiceIsMalaysian;
            recHeader.EInvoiceBuyerRegType = acCompany.EInvoiceRegType;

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

            recHeader.EInvoiceRegContactNumber_Buyer = acCompany.EInvoiceRegContactNumber;

            // The e-invoice version comes from the company's endpoint configuration; when the
            // helper returns no configuration, "1.0" is stored instead.
            MyInvoisEndpoints eInvoiceMYSConfig = eInvoiceMYSHelper.InitEInvoiceData(resultLocation);
            if (eInvoiceMYSConfig != null)
            {
                recHeader.EInvoiceVersion = eInvoiceMYSConfig.EInvoiceVersion;
            }
            else
            {
                recHeader.EInvoiceVersion = "1.0";
            }

            // The e-invoice document number is the supplier's own refund note number, not the
            // internal AcSupRefundNoteMID.
            recHeader.EInvoiceDocumentNumber = recHeader.SupplierRefundNoteNumber;
            recHeader.EInvoiceValidationUUID_Original = string.Empty;
            recHeader.EInvoiceCancelReason = string.Empty;
            recHeader.EInvoiceDate = docHeader.DocumentDate.Date;
            // Adds the current server time of day to the document's date, so the e-invoice
            // timestamp keeps the document's day but the time of saving. For example, a request
            // date at 00:00 saved at 14:05 stores 14:05 on that day.
            recHeader.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(DateTime.Now.TimeOfDay);
            recHeader.EInvoiceIssuerDigitalSignature = string.Empty;
            // The e-invoice currency follows the supplier master at rate 1, in line with the
            // header currency taken from resultAcSupplier above.
            recHeader.AcEInvoiceCurrencyID = acSupplier.AcCurrencyID;
            recHeader.EInvoiceCurrencyRate = 1.00M;

            recHeader.AcEInvoiceBillingFrequencyID = null;
            recHeader.EInvoiceBillingPeriodStartDate = null;
            recHeader.EInvoiceBillingPeriodEndDate = null;

            recHeader.AcEInvoiceItemTaxTypeID_Document = recHeader.AcEInvoiceItemTaxTypeID_Document ?? string.Empty;


            recHeader.EInvoiceDocumentTaxAmountPerTaxType = 0.00M;
            recHeader.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0.00M;
            recHeader.EInvoiceDocumentTaxExemptionDetails = null;
            recHeader.EInvoiceDocumentAmountExemptedFromTax = 0.00M;

            recHeader.EInvoiceTotalFeeChargeAmount = 0.00M;
            // Tax and document discount are both zero, so the net amount, total excluding tax and
            // total including tax all equal the item total price, while the payable amount adds
            // the cent balance. Example: items 150.25 and cent -0.25 give 150.25 excluding and
            // including tax, and 150.00 payable.
            recHeader.EInvoiceRoundingAmount = recHeader.DocumentLocalCentBalance;
            recHeader.EInvoiceTotalTaxAmount = recHeader.DocumentItemGSTAmount;
            recHeader.EInvoiceTotalNetAmount = recHeader.DocumentItemTotalPriceWithoutGST;
            recHeader.EInvoiceTotalExcludingTax = recHeader.DocumentItemTotalPriceWithoutGST - recHeader.DocumentDiscountAmount;
            recHeader.EInvoiceTotalIncludingTax = recHeader.EInvoiceTotalExcludingTax + recHeader.DocumentItemGSTAmount ;
            recHeader.EInvoiceTotalPayableAmount = recHeader.DocumentFinalAmount;

            //Payment Information
            recHeader.AcEInvoicePaymentModeID = null;
            // Payment, shipping and customs details are not taken from the request. They are left
            // null or set to fixed values, with billing marked as the same as shipping.
            recHeader.EInvoiceSupplierBankAccountNumber = null;

            recHeader.EInvoicePaymentTerms = null;
            recHeader.EInvoicePrePaymentAmount = 0.00M;
            recHeader.EInvoicePrePaymentDate = null;
            recHeader.EInvoicePrePaymentDateTime = null;

            recHeader.EInvoicePrePaymentReferenceNumber = null;
            recHeader.EInvoiceBillReferenceNumber = null;

            // Shipping Information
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

            // Customs
            recHeader.EInvoiceCustomsFormReferenceNumber = null;
            recHeader.EInvoiceIncoterms = null;
            recHeader.EInvoiceFreeTradeAgreement = null;
            recHeader.EInvoiceAuthorisationNumberForCertifiedExporter = null;
            recHeader.EInvoiceCustomsFormNo2ReferenceNumber = null;

            // Extra discounts, fees and other charges are all zero and disabled, so they never
            // alter the totals computed above.
            recHeader.EInvoiceAdditionalDiscountAmount = 0.00M;
            recHeader.EInvoiceAdditionalFeeAmount = 0.00M;
            recHeader.EInvoiceOtherChargesIsEnabled = "N";
            recHeader.EInvoiceOtherChargesAmount = 0.00M;
            recHeader.EInvoiceOtherChargesReason = null;

            // Payment lines are built before item lines. Each one needs a known bill payment
            // method, whose payment and bank-charge accounts are copied onto the saved row.
            foreach (var detRow in docPayments)
            {
                var recDetPay = new AcSupRefundNotePay();
                List<AcBillPaymentMethod> acBillPaymentMethod = null;
                               
                var param2det2 = Db.CreateParam("AcBillPaymentMethodID", detRow.AcBillPaymentMethodID, System.Data.DbType.String);
                acBillPaymentMethod = Db.SqlList<AcBillPaymentMethod>("SELECT AcBillPaymentMethodID, AccountNoPayment, AccountNoBankCharge " +
                                                                            "FROM AcBillPaymentMethod " +
                                                                             "WHERE AcBillPaymentMethodID = @AcBillPaymentMethodID", new[] { param2det2 });

                // A missing method adds a failure that the Validate call just below turns into an
                // exception. Processing therefore stops at the first unknown method, before later
                // payment rows are checked.
                if (acBillPaymentMethod == null || acBillPaymentMethod.Count == 0)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) => {
                            var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var msg = string.Format("Bill Payment Method ID not exists. Bill Payment Method ID: {0}", detRow.AcBillPaymentMethodID);
                            var failure = new ValidationFailure(propName, msg, docHeader.AcSupRefundNoteMID, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                }

                validationResult = validator.Validate(request.SupplierRefundNote);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }

                // Each payment row gets a fresh GUID key. The request's ItemNo serves as both item
                // number and display sequence, so the client sets the order.
                recDetPay.AcSupRefundNotePayID = Guid.NewGuid().ToString();
                recDetPay.AcSupRefundNoteMID = docHeader.AcSupRefundNoteMID;                
                recDetPay.ItemNo = detRow.ItemNo;
                recDetPay.ItemDisplaySeq = detRow.ItemNo;
                recDetPay.AcBillPaymentMethodID = detRow.AcBillPaymentMethodID; 
                recDetPay.ItemReferenceNumber = detRow.ItemReferenceNumber;
                recDetPay.ItemRemark1 = detRow.ItemRemark1;
                recDetPay.ItemRemark2 = "";
                // Rate 1 and zero bank charge mean the local and currency payment amounts below
                // are the same request amount.
                recDetPay.ItemCurrencyRate = 1.00M;
                recDetPay.ItemBankCharge = 0.00M;
                recDetPay.ItemPaymentAmount = detRow.ItemCurrencyPaymentAmount;
                recDetPay.CreateBy = strUserID;
                recDetPay.CreateDate = DateTime.Now;
                recDetPay.EditBy = strUserID;
                recDetPay.EditDate = DateTime.Now;
                recDetPay.Stamp = 0;
                recDetPay.AcCompanyID = resultLocation;
                recDetPay.AcLocationID = docHeader.AcLocationID;                
                recDetPay.AccountNoPayment = acBillPaymentMethod[0].AccountNoPayment;
                recDetPay.AccountNoBankCharge = acBillPaymentMethod[0].AccountNoBankCharge;
                recDetPay.AcAccountDepartmentID = recHeader.AcAccountDepartmentID;
                recDetPay.AcAccountJobID = recHeader.AcAccountJobID;

                // New payments start unvoided and unmatched, with no payment date.
                recDetPay.IsPaymentVoid = "N";
                recDetPay.PaymentDate = null;
                recDetPay.PaymentVoidDate = null;

                recDetPay.MatchIsActive = "N";
                recDetPay.MatchType = string.Empty;
                recDetPay.MatchDocumentNo = string.Empty;
                recDetPay.MatchItemNo = 0;

                recDetPay.ItemLocalPaymentAmount = detRow.ItemCurrencyPaymentAmount;
                recDetPay.ItemCurrencyPaymentAmount = detRow.ItemCurrencyPaymentAmount;
             
                recPayments.Add(recDetPay);
            }


            // Item lines are built after payments, and each line resolves its stock row for the
            // company before it is converted.
            List<Acvw_AcStockCompany> resultAcStockCompany;
            foreach (var detRow in docDetails)
            {
                var recDet = new AcSupRefundNoteD();

                resultAcStockCompany = new List<Acvw_AcStockCompany>();
                // A line whose stock ID and UOM ID are both the empty string is a non-stock line.
                // A blank placeholder row stands in for the lookup, so its null accounts and codes
                // fall through to the company and request fallbacks below. A null ID does not
                // match this test and goes to the query.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany acStockCompany = new Acvw_AcStockCompany();
                    resultAcStockCompany.Add(acStockCompany);
                }
                else
                {
                    var param1det2 = Db.CreateParam("AcStockID", detRow.AcStockID, System.Data.DbType.String);
                    var param2det2 = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, System.Data.DbType.String);

                    // param1 is the company parameter built for the settings query and reused
                    // here, so only stock set up for this document's company is found.
                    resultAcStockCompany =
                            Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, StockIsSerialNumber, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, " +
                                                                     "AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID " +
                                                                     "FROM Acvw_AcStockCompany " +
                                                                     "WHERE AcCompanyID = @AcCompanyID " +
                                                                     "AND AcStockID = @AcStockID " +
                                                                     "AND AcStockUOMID = @AcStockUOMID", new[] { param1, param1det2, param2det2 });
                }

                // No matching stock and UOM pair for the company adds a failure. The Validate
                // below then throws, stopping at the first unknown line.
                if (resultAcStockCompany.Count == 0)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) => {
                            var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var msg = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            var failure = new ValidationFailure(propName, msg, docHeader.AcSupRefundNoteMID, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                }

                validationResult = validator.Validate(request.SupplierRefundNote);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }

                //Detail
                recDet.AcSupRefundNoteDID = Guid.NewGuid().ToString();
                // Detail rows copy the request amounts as they are; nothing here checks that unit
                // price times quantity equals the gross total.
                recDet.AcSupRefundNoteMID = docHeader.AcSupRefundNoteMID;
                recDet.ItemNo = detRow.ItemNo;
                recDet.ItemDisplaySeq = detRow.ItemNo;
                recDet.AcCompanyID = resultLocation;
                recDet.AcStockID = detRow.AcStockID;
                recDet.AcLocationID = docHeader.AcLocationID;
                recDet.AcStockUOMID = detRow.AcStockUOMID;
                // ItemUnitPriceInput and both price variants below reuse this same request unit
                // price.
                recDet.ItemUnitPrice = detRow.ItemUnitPrice;
                recDet.ItemQuantity = detRow.ItemQuantity;
                recDet.ItemGrossTotal = detRow.ItemGrossTotal;
                recDet.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                recDet.ItemDiscountAmount = detRow.ItemDiscountAmount;
                recDet.ItemTotalPrice = detRow.ItemTotalPrice;
                recDet.ItemCurrencyRate = 1.0M;
                recDet.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                recDet.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                recDet.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                recDet.ItemRemark1 = detRow.ItemRemark1;
                recDet.ItemRemark2 = "";
                recDet.MatchIsActive = "N";
                recDet.MatchType = "";
                recDet.MatchDocumentNo = "";
                recDet.MatchItemNo = 0;
                recDet.CreateBy = strUserID;
                recDet.CreateDate = DateTime.Now;
                recDet.EditBy = strUserID;
                recDet.EditDate = DateTime.Now;
                recDet.Stamp = 0;

                // With no tax code and zero GST percent, every WithGST and WithoutGST pair carries
                // the same request value, matching the header's GST-free totals.
                recDet.AcTaxID = "";
                recDet.ItemIsGSTInclusive = "Y";
                recDet.ItemIsCapitalGoods = "N";
                recDet.ItemGSTPercent = 0.00M;
                recDet.ItemUnitPriceInput = detRow.ItemUnitPrice;
                recDet.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                recDet.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                recDet.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                recDet.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                recDet.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                recDet.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                recDet.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                recDet.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                recDet.ItemGSTAmount = 0.00M;
                recDet.ItemLocalGSTAmount = 0.00M;
                recDet.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                recDet.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                recDet.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                recDet.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                recDet.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                recDet.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                // A negative quantity selects the sales return account, anything else, zero
                // included, selects the sales account. In each case the stock-level account wins
                // and the company setting fills in when it is empty. Example: quantity -2 with no
                // stock return account uses the company's AccountNoSalesReturn.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(resultAcStockCompany[0].AccountNoSalesReturn))
                    {
                        recDet.AccountNoItem = resultAcStockCompany[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        recDet.AccountNoItem = resultAcCompanySystemSetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(resultAcStockCompany[0].AccountNoSales))
                    {
                        recDet.AccountNoItem = resultAcStockCompany[0].AccountNoSales;
                    }
                    else
                    {
                        recDet.AccountNoItem = resultAcCompanySystemSetting[0].AccountNoSales;
                    }
                }
                // The GST account, department and job always come from company settings, never
                // from the stock row.
                recDet.AccountNoGST = resultAcCompanySystemSetting[0].AccountNoGSTOutputControl;
                recDet.AcAccountDepartmentID = resultAcCompanySystemSetting[0].AcAccountDepartmentID;
                recDet.AcAccountJobID = resultAcCompanySystemSetting[0].AcAccountJobID;

                recDet.AcTariffID = "";
                // The barcode comes from the matched stock row and is null for a placeholder line.
                recDet.StockBarcode = resultAcStockCompany[0].StockBarcode;

                recDet.ItemRemark3 = "";

                // The e-invoice description is cut to 300 characters; a 350-character remark keeps
                // only its first 300.
                string strItemDescription = detRow.ItemRemark1;
                int maxStrLength = 300;
                recDet.EInvoiceItemDescription = strItemDescription.Length <= maxStrLength ? strItemDescription : strItemDescription.Substring(0, maxStrLength);
                recDet.EInvoiceItemUnitPrice = recDet.ItemUnitPriceWithoutGST;
                recDet.EInvoiceItemTaxRate = 0.00M;
                recDet.EInvoiceItemTaxAmount = 0.00M;
                recDet.EInvoiceItemSubTotal = recDet.ItemGrossTotalWithoutGST;
                recDet.EInvoiceItemTotalExcludingTax = recDet.ItemTotalPriceWithoutGST;
                recDet.EInvoiceItemQuantity = detRow.ItemQuantity;
                // The e-invoice measurement is cut to 5 characters; for example "PIECES" becomes
                // "PIECE".
                string strItemUOMID = detRow.AcStockUOMID;
                int maxStrUOMLength = 5;
                recDet.EInvoiceItemMeasurement = strItemUOMID.Length <= maxStrUOMLength ? strItemUOMID : strItemUOMID.Substring(0, maxStrUOMLength);
                recDet.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;

                // Tax type and classification prefer the stock row, then the request line, then
                // the fixed codes "06" and "022". The ?? operator only skips nulls, so an empty
                // string on the stock row is kept as it is.
                var firstAcStockCompany = resultAcStockCompany?.FirstOrDefault();
                recDet.AcEInvoiceItemTaxTypeID = firstAcStockCompany?.AcEInvoiceItemTaxTypeID ?? detRow?.AcEInvoiceItemTaxTypeID ?? "06";
                var firstAcStockCompany1 = resultAcStockCompany?.FirstOrDefault();
                recDet.AcEInvoiceItemClassificationID = firstAcStockCompany1?.AcEInvoiceItemClassificationID ?? detRow?.AcEInvoiceItemClassificationID ?? "022";

                recDetails.Add(recDet);                
            }


            // The payment total starts at zero, so a request with no payment lines yields 0, which
            // must then equal the document's final amount.
            recHeader.DocumentPaymentCurrencyAmount = 0;
            if (recPayments.Count > 0)
            {
                recHeader.DocumentPaymentCurrencyAmount = recPayments.Sum(item => item.ItemCurrencyPaymentAmount);
            }

            recHeader.DocumentPaymentAmount = recHeader.DocumentPaymentCurrencyAmount;

            // Total payments must equal the final amount exactly, cent balance included. Example:
            // a final amount of 150.00 with payments of 100.00 and 49.99 fails, and the message
            // shows both sums to two decimals.
            if (recHeader.DocumentPaymentCurrencyAmount != recHeader.DocumentFinalAmount)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) => {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = string.Format("Total payment amount should matched Document Total Amount. Total Payment Amount: {0:n2}; Document Total Amount: {1:n2}", recHeader.DocumentPaymentCurrencyAmount, recHeader.DocumentFinalAmount);
                        var failure = new ValidationFailure(propName, msg, docHeader.AcSupRefundNoteMID, "PaymentAmountNotMatchDocumentTotalAmount");
                        context.AddFailure(failure);
                    });
            }

            validationResult = validator.Validate(request.SupplierRefundNote);
            if (!validationResult.IsValid)
            {
                throw validationResult.ToException();
            }

            // Header, detail and payment rows are saved in one transaction, so a failure on any
            // row rolls back all three kinds. The header ID was checked as absent at the start of
            // this method.
            var dbTran = Db.OpenTransaction();
            try
            {
                Db.Save(recHeader);
                foreach (var recDet in recDetails)
                {
                    Db.Save(recDet);
                }
                foreach (var recDetPay in recPayments)
                {
                    Db.Save(recDetPay);
                }

                dbTran.Commit();
            }
            catch (Exception ex)
            {
                // After the rollback, the database error text is wrapped in a validation failure.
                // The caller gets the same error shape as the earlier checks, with two line breaks
                // before the raw message.
                dbTran.Rollback();

                validator.RuleFor(r => r)
                    .Custom((r, context) => {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        var msg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupRefundNoteMID, Environment.NewLine, ex.Message);
                        var failure = new ValidationFailure(propName, msg, docHeader.AcSupRefundNoteMID, "DocumentSaving");
                        context.AddFailure(failure);
                    });

                validationResult = validator.Validate(request.SupplierRefundNote);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }
            }

            // Holds the name of the step being run, so a posting failure can report where it
            // stopped.
            string strPostingSteps = "";

            try
            {
                // Posting runs after the commit and outside that transaction, as five procedure
                // calls in a fixed order keyed by the document ID: posting state reset, GST,
                // account, e-invoice and stock. If one throws, the later ones are skipped and the
                // saved rows stay committed.
                strPostingSteps = "Posting State";
                IDbCommand sqlCmd = Db.CreateCommand();
                sqlCmd.CommandText = "EXEC dbo.pfPostSupRefundNotePostingState @DocumentNumber, 'RESET'";
                sqlCmd.CommandType = CommandType.Text;
                sqlCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupRefundNoteMID));
                sqlCmd.ExecNonQuery();

                strPostingSteps = "Posting GST";
                IDbCommand sqlCmd1 = Db.CreateCommand();
                sqlCmd1.CommandText = "EXEC dbo.pfPostSupRefundNoteGST @DocumentNumber";
                sqlCmd1.CommandType = CommandType.Text;
                sqlCmd1.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupRefundNoteMID));
                sqlCmd1.ExecNonQuery();

                strPostingSteps = "Posting Account";
                IDbCommand sqlCmd2 = Db.CreateCommand();
                sqlCmd2.CommandText = "EXEC dbo.pfPostSupRefundNoteAccount @DocumentNumber";
                sqlCmd2.CommandType = CommandType.Text;
                sqlCmd2.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupRefundNoteMID));
                sqlCmd2.ExecNonQuery();

                strPostingSteps = "Posting E-Invoice";
                IDbCommand sqlCmd4 = Db.CreateCommand();
                sqlCmd4.CommandText = "EXEC dbo.pfPostSupRefundNoteEInvoice @DocumentNumber";
                sqlCmd4.CommandType = CommandType.Text;
                sqlCmd4.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupRefundNoteMID));
                sqlCmd4.ExecuteNonQuery();

                strPostingSteps = "Posting Stock";
                IDbCommand sqlCmd3 = Db.CreateCommand();
                sqlCmd3.CommandText = "EXEC dbo.pfPostSupRefundNoteStock @DocumentNumber";
                sqlCmd3.CommandType = CommandType.Text;
                sqlCmd3.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupRefundNoteMID));
                sqlCmd3.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // The posting error names the failed step and carries the database message. The
                // caller receives it as a validation exception even though the document rows are
                // already stored.
                validator.RuleFor(r => r)
                    .Custom((r, context) => {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                        var msg = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupRefundNoteMID, Environment.NewLine, ex.Message);
                        var failure = new ValidationFailure(propName, msg, docHeader.AcSupRefundNoteMID, "DocumentPosting");
                        context.AddFailure(failure);
                    });

                validationResult = validator.Validate(request.SupplierRefundNote);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }
            }

            // The response is read back from storage rather than echoed from the request, so it
            // shows what the save and the posting procedures left in the database.
            var res = new SupplierRefundNoteSimple();

            // The header comes from the Acvw_AcSupRefundNoteM view, keyed by the document ID.
            var sqlStmt = @"
SELECT a.* FROM Acvw_AcSupRefundNoteM a
WHERE a.AcSupRefundNoteMID = @AcSupRefundNoteMID
";
            res.DocumentHeader = Db.Single<AcSupRefundNoteMSimple>(sqlStmt, new[] { Db.CreateParam("AcSupRefundNoteMID", docHeader.AcSupRefundNoteMID) });
            // Detail and payment rows are sorted by ItemNo in memory after Select. This matches
            // the display sequence set from ItemNo when the rows were built.
            res.DocumentDetails = Db.Select<AcSupRefundNoteDSimple>(o => o.AcSupRefundNoteMID == docHeader.AcSupRefundNoteMID).OrderBy(p => p.ItemNo).ToList();
            res.DocumentPaymentDetails = Db.Select<AcSupRefundNotePaySimple>(o => o.AcSupRefundNoteMID == docHeader.AcSupRefundNoteMID).OrderBy(p => p.ItemNo).ToList();            

            // The response wraps the reloaded document. Reaching this point means every
            // validation, the save and every posting step succeeded.
            return new CreateSupplierRefundNoteSimpleResponse
            {
                SupplierRefundNote = res
            };
        }
    }
}
