/*
 * Creates a supplier refund note in a foreign currency from one API request. The posted header,
 * detail lines and payment lines are mapped to storage records and checked against the database.
 * The records are then filled with company, supplier and e-invoice values, saved in one
 * transaction and posted by five stored procedures. All checks share one validator, validator2,
 * which gets a custom rule only when a check fails, so each Validate call throws as soon as any
 * failure has been registered. Header totals come from the detail lines, and the payment lines
 * must add up to the header's final amount before anything is written. After posting, the stored
 * note is read back and returned.
 */
using ServiceStack;
using System.Collections.Generic;
using System.Linq;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System;
using SmartAccLibrary;
using System.Data.SqlClient;
using DataTable = System.Data.DataTable;
using Microsoft.VisualBasic;
using ServiceStack.OrmLite;
using ServiceStack.FluentValidation.Results;
using System.Data;
using SelreVik.ServiceModel.Types.SupplierRefundNote;
using SelreVik.ServiceModel.Types.SupplierInvoice;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;
using SelreVik.ServiceInterface.Helpers;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Requests must come from an authenticated session; otherwise ServiceStack rejects the call
    /// before Post runs.
    /// </summary>
    [Authenticate]
    public class SupplierRefundNotesSimple_Currency_Service : Service
    {
        private const int PageCount = 20;

        /// <summary>
        /// Callers also need the named permission, which ServiceStack checks before the method body
        /// runs. The method returns the stored note read back after posting. Otherwise it throws a
        /// validation exception carrying every failure registered up to that point, so callers get
        /// either a complete saved note or an error list.
        /// </summary>
        [RequiredPermission("SupplierRefundNote-Transaction.ADD")]
        public object Post(CreateSupplierRefundNoteSimple_Currency request)
        {
            // The posted DTOs are mapped by property name into the currency variants of the
            // header, detail and payment types. All later reads of posted values go through these
            // three objects, not through the request itself.
            var docHeader = request.SupplierRefundNote.DocumentHeader.ConvertTo<AcSupRefundNoteMSimple_Currency>();
            var detTable = request.SupplierRefundNote.DocumentDetails.ConvertTo<List<AcSupRefundNoteDSimple_Currency>>();
            var detPayment = request.SupplierRefundNote.DocumentPaymentDetails.ConvertTo<List<AcSupRefundNotePaySimple_Currency>>();

            // These are the records that are actually saved. They start empty and are filled field
            // by field below, so any field this method never sets keeps its type default when
            // written.
            var recHeader = new AcSupRefundNoteM();
            var recTable = new List<AcSupRefundNoteD>();
            var recPayment = new List<AcSupRefundNotePay>();

            // The add validator runs on the raw request before any database query, so a malformed
            // request fails without touching the database.
            var validator = new SupplierRefundNoteSimple_Currency_Add_Validator();
            var PreloadValidationResult = new ValidationResult();
            object response;

            PreloadValidationResult = validator.Validate(request.SupplierRefundNote);
            if (PreloadValidationResult.IsValid == false)
            {
                throw PreloadValidationResult.ToException();
            }

            // Each failed database check below attaches a custom rule to validator2 that always
            // adds one failure. Every later Validate call runs all the rules attached so far, so
            // the failures pile up until the next checkpoint throws them together.
            var validator2 = new SupplierRefundNoteSimple_Currency_Validator();

            //Document Number Validation
            var strSQL0 = "SELECT 1 As Record FROM AcSupRefundNoteM WHERE AcSupRefundNoteMID = @AcSupRefundNoteMID";
            // Checks whether the internal refund note id is already used; ids must be unique
            // before anything is built.
            IDbCommand dbCmd0 = Db.CreateCommand();
            dbCmd0.CommandText = strSQL0;
            dbCmd0.CommandType = CommandType.Text;
            var param0 = Db.CreateParam("AcSupRefundNoteMID", docHeader.AcSupRefundNoteMID, typeof(string));
            dbCmd0.Parameters.Add(param0);

            // ExecuteScalar yields null when the query returns no row, so a non-null result means
            // the id is already taken.
            var isValuesExist0 = dbCmd0.ExecuteScalar() != null;
            if (isValuesExist0)
            {
                // The rule is only attached here; it reports nothing until validator2.Validate
                // runs. That delay lets this failure be reported together with the
                // supplier-number, location and supplier checks that follow.
                validator2
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        // The failure is filed under the property name IsExists with error code
                        // RecordExists, which lets callers tell duplicates apart from the
                        // RecordNotExists failures used for missing references.
                        var errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMessage = string.Format("Record already exists. Refund Note Number: {0}", docHeader.AcSupRefundNoteMID);
                        var failure = new ValidationFailure(errorField, errorMessage, docHeader.AcSupRefundNoteMID, "RecordExists");
                        context.AddFailure(failure);
                    });
            }

            // A second duplicate rule: one supplier may not have two notes with the same supplier
            // refund note number, even under different internal ids.
            var strSQL2 = "SELECT 1 As Record FROM AcSupRefundNoteM WHERE AcSupplierID = @AcSupplierID AND SupplierRefundNoteNumber = @SupplierRefundNoteNumber";
            IDbCommand dbCmd2 = Db.CreateCommand();
            dbCmd2.CommandText = strSQL2;
            dbCmd2.CommandType = CommandType.Text;
            var param1 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string));
            var param2 = Db.CreateParam("SupplierRefundNoteNumber", docHeader.SupplierRefundNoteNumber, typeof(string));
            dbCmd2.Parameters.Add(param1);
            dbCmd2.Parameters.Add(param2);
            var isValuesExist = dbCmd2.ExecuteScalar() != null;
            if (isValuesExist)
            {
                validator2
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMessage = string.Format("Record already exists. Supplier ID: {0}; Supplier Refund Note Number: {1}", docHeader.AcSupplierID, docHeader.SupplierRefundNoteNumber);
                        var failure = new ValidationFailure(errorField, errorMessage, docHeader.AcSupInvoiceMID, "RecordExists");
                        context.AddFailure(failure);
                    });
            }

            //Location Validation
            var strSQL3 = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            // The supplier query text is prepared here but only run by dbCmd4 further down.
            var strSQL4 = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            IDbCommand dbCmd3 = Db.CreateCommand();
            dbCmd3.CommandText = strSQL3;
            dbCmd3.CommandType = CommandType.Text;
            var param3 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            dbCmd3.Parameters.Add(param3);
            // Here the flag is true when no location row is found, the opposite sense from the two
            // duplicate checks above.
            var isValuesExist1 = (dbCmd3.ExecuteScalar() == null);
            if (isValuesExist1)
            {
                validator2
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMessage = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                        var failure = new ValidationFailure(errorField, errorMessage, docHeader.AcSupRefundNoteMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
            }

            //Supplier Validation
            IDbCommand dbCmd4 = Db.CreateCommand();
            dbCmd4.CommandText = strSQL4;
            dbCmd4.CommandType = CommandType.Text;
            var param4 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string));
            dbCmd4.Parameters.Add(param4);
            // True when the supplier id matches no row. This check must pass before the supplier
            // lookup further down, so that lookup's first element always exists.
            var isValuesExist2 = (dbCmd4.ExecuteScalar() == null);
            if (isValuesExist2)
            {
                validator2
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMessage = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                        var failure = new ValidationFailure(errorField, errorMessage, docHeader.AcSupRefundNoteMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
            }

            // First checkpoint. It throws one exception listing every failure attached by the four
            // checks above; for example, a duplicate id and an unknown location are reported
            // together in a single response.
            var result = validator2.Validate(request.SupplierRefundNote);
            if (!result.IsValid)
            {
                throw result.ToException();
            }

            //Purchase Invoice Validation
            var strSQL5 = "SELECT 1 As Record FROM AcSupInvoiceM WHERE AcSupInvoiceMID = @AcSupInvoiceMID";
            // The linked supplier invoice must exist. This check runs after the first checkpoint,
            // so its failure only appears once all header checks have passed.
            IDbCommand dbCmd5 = Db.CreateCommand();
            dbCmd5.CommandText = strSQL5;
            dbCmd5.CommandType = CommandType.Text;
            var param5 = Db.CreateParam("AcSupInvoiceMID", docHeader.AcSupInvoiceMID, typeof(string));
            dbCmd5.Parameters.Add(param5);
            var isValuesExist3 = (dbCmd5.ExecuteScalar() == null);
            if (isValuesExist3)
            {
                validator2
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMessage = string.Format("Supplier Invoice Number not exists. Supplier Invoice Number: {0}", docHeader.AcSupInvoiceMID);
                        var failure = new ValidationFailure(errorField, errorMessage, docHeader.AcSupInvoiceMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
            }

            // Second checkpoint. When it passes, validator2 holds no failing rules, so each later
            // checkpoint only reports failures added after this point.
            var result3 = validator2.Validate(request.SupplierRefundNote);
            if (!result3.IsValid)
            {
                throw result3.ToException();
            }

            var paramLocation = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);
            // The company is derived from the location rather than posted. The location was proven
            // to exist above, so the lookup finds a row.
            var coCode = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { paramLocation });
            // A fixed user name that is stamped into every CreateBy and EditBy field this method
            // writes.
            var userID = "WEB API";
            var paramCompany = Db.CreateParam("AcCompanyID", coCode, dbType: DbType.String);
            // The company settings supply default ledger accounts, the department, the job and the
            // consolidation day offset. Only the first row returned is used, here and in the
            // detail loop.
            var companySystemSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoPurchase, AccountNoGSTInputControl, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, EInvoiceMYSConsolidateByDaysAfterMonth FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { paramCompany });
            var paramSupplier = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, dbType: DbType.String);
            // Only the supplier's term is taken from this lookup; the header's currency comes from
            // the request instead.
            var supplier = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new[] { paramSupplier });

            recHeader.AcAccountDepartmentID = companySystemSetting[0].AcAccountDepartmentID;
            recHeader.AcAccountJobID = companySystemSetting[0].AcAccountJobID;
            recHeader.AcCompanyID = coCode;
            recHeader.AccountNoDiscount = companySystemSetting[0].AccountNoPurchaseDiscount;
            recHeader.AccountNoTax = companySystemSetting[0].AccountNoPurchaseTax;
            recHeader.AccountNoTrade = companySystemSetting[0].AccountNoTradeDebtorControl;
            // The document currency and rate are stored as posted; the supplier currency read
            // above is not used for the header.
            recHeader.AcCurrencyID = docHeader.AcCurrencyID;
            recHeader.AcSupRefundNoteMID = docHeader.AcSupRefundNoteMID;
            recHeader.AcSupplierID = docHeader.AcSupplierID;
            recHeader.AcLocationID = docHeader.AcLocationID;
            recHeader.SupplierDONumber = string.Empty;
            recHeader.SupplierRefundNoteNumber = docHeader.SupplierRefundNoteNumber;
            recHeader.AcTermID = supplier[0].AcTermID;
            recHeader.CreateBy = userID;
            recHeader.CreateDate = DateTime.Now;
            recHeader.CurrencyRate = docHeader.CurrencyRate;
            recHeader.GSTDocumentDate = docHeader.DocumentDate.Date;
            // Document totals are sums over the posted lines. For two lines with gross 60 and 40,
            // discounts 5 and 0, and totals 55 and 40, the gross is 100, the discount 5 and the
            // total price 95.
            recHeader.DocumentItemGrossTotal = detTable.Sum(item => item.ItemGrossTotal);
            recHeader.DocumentItemDiscountTotal = detTable.Sum(item => item.ItemDiscountAmount);
            recHeader.DocumentItemTotalPrice = detTable.Sum(item => item.ItemTotalPrice);
            // No document-level discount applies, since DocumentDiscountAmount is set to 0 below,
            // so the net amount equals the item total.
            recHeader.DocumentNetAmount = recHeader.DocumentItemTotalPrice;
            recHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
            // The posted cent balance adjusts the final amount. A net of 95.00 with a cent balance
            // of 0.02 gives 95.02, and the payment lines must later match that figure exactly.
            recHeader.DocumentFinalAmount = recHeader.DocumentNetAmount + recHeader.DocumentCentBalance;
            recHeader.DocumentDate = docHeader.DocumentDate.Date;
            recHeader.DocumentDiscountAmount = 0;
            recHeader.DocumentDiscountType = "";
            // GST is disabled for this note, so each with-GST and without-GST pair holds the same
            // figure and all GST amounts are zero.
            recHeader.DocumentItemDiscountAmountWithGST = recHeader.DocumentItemDiscountTotal;
            recHeader.DocumentItemDiscountAmountWithoutGST = recHeader.DocumentItemDiscountTotal;
            recHeader.DocumentItemGrossTotalWithGST = recHeader.DocumentItemGrossTotal;
            recHeader.DocumentItemGrossTotalWithoutGST = recHeader.DocumentItemGrossTotal;
            recHeader.DocumentItemGSTAmount = 0;
            recHeader.DocumentItemLocalGSTAmount = 0;
            recHeader.DocumentItemTotalPriceWithGST = recHeader.DocumentItemTotalPrice;
            recHeader.DocumentItemTotalPriceWithoutGST = recHeader.DocumentItemTotalPrice;
            // Local-currency totals are summed from the posted local line amounts rather than
            // recomputed from the rate, so they follow the caller's local figures.
            recHeader.DocumentLocalItemDiscountTotalWithGST = detTable.Sum(item => item.ItemLocalDiscountAmount);
            recHeader.DocumentLocalItemDiscountTotalWithoutGST = detTable.Sum(item => item.ItemLocalDiscountAmount);
            recHeader.DocumentLocalItemGrossTotal = detTable.Sum(item => item.ItemLocalGrossTotal);
            recHeader.DocumentLocalItemGrossTotalWithGST = recHeader.DocumentLocalItemGrossTotal;
            recHeader.DocumentLocalItemGrossTotalWithoutGST = recHeader.DocumentLocalItemGrossTotal;
            recHeader.DocumentLocalItemTotalPrice = detTable.Sum(item => item.ItemLocalTotalPrice);
            recHeader.DocumentLocalNetAmount = detTable.Sum(item => item.ItemLocalTotalPrice);
            // Only the cent balance is converted here. 0.05 at a rate of 2.5 is 0.125, which
            // rounds away from zero to 0.13; the default banker's rounding would give 0.12.
            recHeader.DocumentLocalCentBalance = Math.Round(docHeader.DocumentCentBalance * docHeader.CurrencyRate, 2, MidpointRounding.AwayFromZero);
            recHeader.DocumentLocalDiscountAmount = 0;
            // The local final amount is the summed local line totals plus the converted cent
            // balance.
            recHeader.DocumentLocalFinalAmount = recHeader.DocumentLocalNetAmount + recHeader.DocumentLocalCentBalance;
            recHeader.DocumentNote = "";
            recHeader.DocumentRemark = docHeader.DocumentRemark;
            recHeader.EditBy = userID;
            recHeader.EditDate = DateTime.Now;
            recHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            recHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            recHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            recHeader.ExtraRemark4 = docHeader.ExtraRemark4;
            // A new note starts active, with GST, SLT and SVT all switched off.
            recHeader.IsCancel = "N";
            recHeader.IsEnableGST = "N";
            recHeader.IsEnableSLT = "N";
            recHeader.IsEnableSVT = "N";
            recHeader.RefDocumentNo = docHeader.RefDocumentNo;
            recHeader.AcSupInvoiceMID = docHeader.AcSupInvoiceMID;
            recHeader.DocumentReason = docHeader.DocumentReason;
            recHeader.SSTExemptionCertNumber = "";
            recHeader.Stamp = 0;
            recHeader.AcPurchaseGroupMID = "SYSTEM";

            #region E-Invoice MYS

            var postedCoCode = coCode;
            // The helper uses this service's connection. Its lookups read the company, supplier
            // and e-invoice settings used in the rest of this region.
            var eInvoiceMYSHelper = new EInvoiceMYSHelper(Db);
            // Whether e-invoicing applies depends on both the document date and the company, so
            // one company can get different results for different dates.
            var isEnabledEInvoiceMYS = eInvoiceMYSHelper.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, postedCoCode);
            var acCompanySystemSetting = eInvoiceMYSHelper.GetCompanySystemSetting(postedCoCode);
            var refCompany = eInvoiceMYSHelper.GetAcCompany(postedCoCode);
            var refSupplier = eInvoiceMYSHelper.GetAcSupplier(docHeader.AcSupplierID);
            var useTransactionSupplierElements = docHeader.IsUseTransactionSupplierElement;

            // The boolean is stored as a Y/N string, like the other flags on the header.
            recHeader.IsEnableEInvoiceMYS = eInvoiceMYSHelper.BooleanToStringYN(isEnabledEInvoiceMYS);

            //DEFAULT BELOW COLUMN VALUE
            recHeader.IsConsolidatedEInvoice = "N";
            // A note created here is never marked as consolidated and has no consolidated document
            // number.
            recHeader.EInvoiceDocumentNumber_Consolidated = string.Empty;

            // Sets the flow, document type and document-level tax type from the posted flow. Open
            // and Ready to Submit share the same type and tax codes. Not Applicable gets NA with
            // no tax type. Any other value, null included, is decided by the supplier master's
            // self-billed flag.
            switch (docHeader.AcEInvoiceDocumentFlowID)
            {
                case "Open":
                    {
                        recHeader.AcEInvoiceDocumentFlowID = "Open";
                        recHeader.AcEInvoiceDocumentTypeID = "14";
                        recHeader.AcEInvoiceItemTaxTypeID_Document = "06";
                    }
                    break;
                case "Ready to Submit":
                    {
                        recHeader.AcEInvoiceDocumentFlowID = "Ready to Submit";
                        recHeader.AcEInvoiceDocumentTypeID = "14";
                        recHeader.AcEInvoiceItemTaxTypeID_Document = "06";
                    }
                    break;
                case "Not Applicable":
                    {
                        recHeader.AcEInvoiceDocumentFlowID = "Not Applicable";
                        recHeader.AcEInvoiceDocumentTypeID = "NA";
                        recHeader.AcEInvoiceItemTaxTypeID_Document = string.Empty;
                    }
                    break;
                default:
                    {
                        // Only an exact Y marks a self-billed supplier; a null, empty or
                        // lower-case value leads to Not Applicable.
                        if (refSupplier.EInvoiceIsSelfBilledSupplier != "Y")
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
                    break;
            }

            // The consolidation dates are filled only when e-invoicing is enabled for this date
            // and company; otherwise the three fields keep their defaults.
            if (isEnabledEInvoiceMYS)
            {
                var dDate = docHeader.DocumentDate.Date;
                // Gives the first day of the month after the document date. AddMonths also rolls a
                // December document into January of the next year.
                var consolidateMonthDate = new DateTime((dDate.AddMonths(1)).Year, (dDate.AddMonths(1)).Month, 1);
                var consolidateEligibleSubmitDateFrom = dDate;
                // For a document dated day 15 of a month, the eligible window runs from that day
                // to day 7 of the following month.
                var consolidateEligibleSubmitDateTo = new DateTime(consolidateMonthDate.Year, consolidateMonthDate.Month, 7);
                // The scheduled date counts from day 1 of the next month. A setting of 10 gives
                // day 10, and a setting of 1 gives day 1.
                var consolidateScheduledSubmitDate = consolidateMonthDate.AddDays(companySystemSetting[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);
                recHeader.ConsolidatedEInvoiceEligibleSubmitDateFrom = consolidateEligibleSubmitDateFrom;
                recHeader.ConsolidatedEInvoiceEligibleSubmitDateTo = consolidateEligibleSubmitDateTo;
                recHeader.ConsolidatedEInvoiceScheduledSubmitDate = consolidateScheduledSubmitDate;
            }

            // Without the per-transaction flag, every supplier e-invoice field comes from the
            // supplier master and empty values get fixed fallbacks. The name, registration number,
            // nationality flag, registration type and address lines have no fallback.
            if (!useTransactionSupplierElements)
            {
                recHeader.EInvoiceRegName_Supplier = refSupplier.EInvoiceRegName;
                recHeader.EInvoiceRegTIN_Supplier = refSupplier.EInvoiceRegTIN;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegTIN_Supplier))
                {
                    // This fallback tax id is used whenever neither source supplies one; the
                    // per-transaction branch uses the same value.
                    recHeader.EInvoiceRegTIN_Supplier = "EI00000000010";
                }
                recHeader.EInvoiceRegNumber_Supplier = refSupplier.EInvoiceRegNumber;
                recHeader.EInvoiceSupplierIsMalaysian = refSupplier.EInvoiceIsMalaysian;
                recHeader.EInvoiceSupplierRegType = refSupplier.EInvoiceRegType;
                // Copies the registration number for the supplier's type into its own column, or
                // the general registration number when the type-specific one is empty. An
                // unrecognised type leaves all four type-specific columns unset.
                if (recHeader.EInvoiceSupplierRegType == "NRIC")
                {
                    recHeader.EInvoiceSupplierRegNumber_NRIC = refSupplier.EInvoiceRegNumber_NRIC;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceSupplierRegNumber_NRIC))
                    {
                        recHeader.EInvoiceSupplierRegNumber_NRIC = recHeader.EInvoiceRegNumber_Supplier;
                    }
                }
                else if (recHeader.EInvoiceSupplierRegType == "BRN")
                {
                    recHeader.EInvoiceSupplierRegNumber_BRN = refSupplier.EInvoiceRegNumber_BRN;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceSupplierRegNumber_BRN))
                    {
                        recHeader.EInvoiceSupplierRegNumber_BRN = recHeader.EInvoiceRegNumber_Supplier;
                    }
                }
                else if (recHeader.EInvoiceSupplierRegType == "PASSPORT")
                {
                    recHeader.EInvoiceSupplierRegNumber_PASSPORT = refSupplier.EInvoiceRegNumber_PASSPORT;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceSupplierRegNumber_PASSPORT))
                    {
                        recHeader.EInvoiceSupplierRegNumber_PASSPORT = recHeader.EInvoiceRegNumber_Supplier;
                    }
                }
                else if (recHeader.EInvoiceSupplierRegType == "ARMY")
                {
                    recHeader.EInvoiceSupplierRegNumber_ARMY = refSupplier.EInvoiceRegNumber_ARMY;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceSupplierRegNumber_ARMY))
                    {
                        recHeader.EInvoiceSupplierRegNumber_ARMY = recHeader.EInvoiceRegNumber_Supplier;
                    }
                }
                // The SST, tourism tax, email, MSIC and business activity fields each fall back to
                // a fixed value when the master leaves them empty.
                recHeader.EInvoiceRegSSTNumber_Supplier = refSupplier.EInvoiceRegSSTNumber;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegSSTNumber_Supplier))
                {
                    recHeader.EInvoiceRegSSTNumber_Supplier = "NA";
                }
                recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = refSupplier.EInvoiceRegTourismTaxRegNumber;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegTourismTaxRegNumber_Supplier))
                {
                    recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = "NA";
                }
                recHeader.EInvoiceRegEmail_Supplier = refSupplier.EInvoiceRegEmail;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegEmail_Supplier))
                {
                    recHeader.EInvoiceRegEmail_Supplier = "NA";
                }
                recHeader.AcEInvoiceSupplierMSICID_Supplier = refSupplier.AcEInvoiceSupplierMSICID;
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceSupplierMSICID_Supplier))
                {
                    recHeader.AcEInvoiceSupplierMSICID_Supplier = "00000";
                }
                recHeader.EInvoiceRegBusinessActivityDescription_Supplier = refSupplier.EInvoiceRegBusinessActivityDescription;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegBusinessActivityDescription_Supplier))
                {
                    recHeader.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable";
                }
                // The address lines are copied without fallbacks; the postal zone, city, state and
                // country below do get them.
                recHeader.EInvoiceAddressLine0_Supplier = refSupplier.EInvoiceAddressLine0;
                recHeader.EInvoiceAddressLine1_Supplier = refSupplier.EInvoiceAddressLine1;
                recHeader.EInvoiceAddressLine2_Supplier = refSupplier.EInvoiceAddressLine2;
                recHeader.EInvoiceAddressPostalZone_Supplier = refSupplier.EInvoiceAddressPostalZone;
                if (string.IsNullOrEmpty(recHeader.EInvoiceAddressPostalZone_Supplier))
                {
                    recHeader.EInvoiceAddressPostalZone_Supplier = "NA";
                }
                recHeader.EInvoiceAddressCityName_Supplier = refSupplier.EInvoiceAddressCityName;
                if (string.IsNullOrEmpty(recHeader.EInvoiceAddressCityName_Supplier))
                {
                    recHeader.EInvoiceAddressCityName_Supplier = "NA";
                }
                recHeader.AcEInvoiceAddressStateID_Supplier = refSupplier.AcEInvoiceAddressStateID;
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceAddressStateID_Supplier))
                {
                    recHeader.AcEInvoiceAddressStateID_Supplier = "17";
                }
                recHeader.AcEInvoiceAddressCountryID_Supplier = refSupplier.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceAddressCountryID_Supplier))
                {
                    recHeader.AcEInvoiceAddressCountryID_Supplier = "MYS";
                }

                // The master contact number goes through the shared phone sanitizer, with a string
                // of ten zeros as its second argument.
                recHeader.EInvoiceRegContactNumber_Supplier = ContactNumberSanitizerHelper.SanitizePhone20(refSupplier.EInvoiceRegContactNumber, "0000000000");
            }
            else
            {
                // Per-transaction mode takes each field from the request when it is not null and
                // from the supplier master otherwise. An empty string in the request still counts
                // as supplied. It is then replaced by the fixed fallback, and the master value is
                // not consulted.
                if (docHeader.EInvoiceRegName_Supplier != null)
                {
                    recHeader.EInvoiceRegName_Supplier = docHeader.EInvoiceRegName_Supplier;
                }
                else
                {
                    recHeader.EInvoiceRegName_Supplier = refSupplier.EInvoiceRegName;
                }
                if (docHeader.EInvoiceRegTIN_Supplier != null)
                {
                    recHeader.EInvoiceRegTIN_Supplier = docHeader.EInvoiceRegTIN_Supplier;
                }
                else
                {
                    recHeader.EInvoiceRegTIN_Supplier = refSupplier.EInvoiceRegTIN;
                }
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegTIN_Supplier))
                {
                    recHeader.EInvoiceRegTIN_Supplier = "EI00000000010";
                }
                if (docHeader.EInvoiceRegNumber_Supplier != null)
                {
                    recHeader.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier;
                }
                else
                {
                    recHeader.EInvoiceRegNumber_Supplier = refSupplier.EInvoiceRegNumber;
                }
                if (docHeader.EInvoiceSupplierIsMalaysian != null)
                {
                    recHeader.EInvoiceSupplierIsMalaysian = docHeader.EInvoiceSupplierIsMalaysian;
                }
                else
                {
                    recHeader.EInvoiceSupplierIsMalaysian = refSupplier.EInvoiceIsMalaysian;
                }
                // Unlike the master-only branch, this branch gives the nationality flag and
                // registration type defaults of Y and NRIC.
                if (string.IsNullOrEmpty(recHeader.EInvoiceSupplierIsMalaysian))
                {
                    recHeader.EInvoiceSupplierIsMalaysian = "Y";
                }
                if (docHeader.EInvoiceSupplierRegType != null)
                {
                    recHeader.EInvoiceSupplierRegType = docHeader.EInvoiceSupplierRegType;
                }
                else
                {
                    recHeader.EInvoiceSupplierRegType = refSupplier.EInvoiceRegType;
                }
                if (string.IsNullOrEmpty(recHeader.EInvoiceSupplierRegType))
                {
                    recHeader.EInvoiceSupplierRegType = "NRIC";
                }

                // The registration number is resolved again by the same rule as above before being
                // copied into the type-specific column.
                if (docHeader.EInvoiceRegNumber_Supplier != null)
                {
                    recHeader.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier;
                }
                else
                {
                    recHeader.EInvoiceRegNumber_Supplier = refSupplier.EInvoiceRegNumber;
                }
                // In this branch the type-specific column always receives the general registration
                // number; the master's type-specific numbers are not read.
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
                {
                    recHeader.EInvoiceRegSSTNumber_Supplier = docHeader.EInvoiceRegSSTNumber_Supplier;
                }
                else
                {
                    recHeader.EInvoiceRegSSTNumber_Supplier = refSupplier.EInvoiceRegSSTNumber;
                }
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegSSTNumber_Supplier))
                {
                    recHeader.EInvoiceRegSSTNumber_Supplier = "NA";
                }
                if (docHeader.EInvoiceRegTourismTaxRegNumber_Supplier != null)
                {
                    recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = docHeader.EInvoiceRegTourismTaxRegNumber_Supplier;
                }
                else
                {
                    recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = refSupplier.EInvoiceRegTourismTaxRegNumber;

                }
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegTourismTaxRegNumber_Supplier))
                {
                    recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = "NA";
                }
                if (docHeader.EInvoiceRegEmail_Supplier != null)
                {
                    recHeader.EInvoiceRegEmail_Supplier = docHeader.EInvoiceRegEmail_Supplier;
                }
                else
                {
                    recHeader.EInvoiceRegEmail_Supplier = refSupplier.EInvoiceRegEmail;
                }
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegEmail_Supplier))
                {
                    recHeader.EInvoiceRegEmail_Supplier = "NA";
                }
                if (docHeader.AcEInvoiceSupplierMSICID_Supplier != null)
                {
                    recHeader.AcEInvoiceSupplierMSICID_Supplier = docHeader.AcEInvoiceSupplierMSICID_Supplier;
                }
                else
                {
                    recHeader.AcEInvoiceSupplierMSICID_Supplier = refSupplier.AcEInvoiceSupplierMSICID;
                }
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceSupplierMSICID_Supplier))
                {
                    recHeader.AcEInvoiceSupplierMSICID_Supplier = "00000";
                }
                if (docHeader.EInvoiceRegBusinessActivityDescription_Supplier != null)
                {
                    recHeader.EInvoiceRegBusinessActivityDescription_Supplier = docHeader.EInvoiceRegBusinessActivityDescription_Supplier;
                }
                else
                {
                    recHeader.EInvoiceRegBusinessActivityDescription_Supplier = refSupplier.EInvoiceRegBusinessActivityDescription;
                }
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegBusinessActivityDescription_Supplier))
                {
                    recHeader.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable";
                }
                // The three address lines move as a group. If the request's first address line is
                // null, all three come from the master, even when the request sent the other two.
                if (docHeader.EInvoiceAddressLine0_Supplier != null)
                {
                    recHeader.EInvoiceAddressLine0_Supplier = docHeader.EInvoiceAddressLine0_Supplier;
                    recHeader.EInvoiceAddressLine1_Supplier = docHeader.EInvoiceAddressLine1_Supplier;
                    recHeader.EInvoiceAddressLine2_Supplier = docHeader.EInvoiceAddressLine2_Supplier;
                }
                else
                {
                    recHeader.EInvoiceAddressLine0_Supplier = refSupplier.EInvoiceAddressLine0;
                    recHeader.EInvoiceAddressLine1_Supplier = refSupplier.EInvoiceAddressLine1;
                    recHeader.EInvoiceAddressLine2_Supplier = refSupplier.EInvoiceAddressLine2;
                }
                if (docHeader.EInvoiceAddressPostalZone_Supplier != null)
                {
                    recHeader.EInvoiceAddressPostalZone_Supplier = docHeader.EInvoiceAddressPostalZone_Supplier;
                }
                else
                {
                    recHeader.EInvoiceAddressPostalZone_Supplier = refSupplier.EInvoiceAddressPostalZone;
                }
                if (string.IsNullOrEmpty(recHeader.EInvoiceAddressPostalZone_Supplier))
                {
                    recHeader.EInvoiceAddressPostalZone_Supplier = "NA";
                }
                if (docHeader.EInvoiceAddressCityName_Supplier != null)
                {
                    recHeader.EInvoiceAddressCityName_Supplier = docHeader.EInvoiceAddressCityName_Supplier;
                }
                else
                {
                    recHeader.EInvoiceAddressCityName_Supplier = refSupplier.EInvoiceAddressCityName;
                }
                if (string.IsNullOrEmpty(recHeader.EInvoiceAddressCityName_Supplier))
                {
                    recHeader.EInvoiceAddressCityName_Supplier = "NA";
                }
                if (docHeader.AcEInvoiceAddressStateID_Supplier != null)
                {
                    recHeader.AcEInvoiceAddressStateID_Supplier = docHeader.AcEInvoiceAddressStateID_Supplier;
                }
                else
                {
                    recHeader.AcEInvoiceAddressStateID_Supplier = refSupplier.AcEInvoiceAddressStateID;
                }
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceAddressStateID_Supplier))
                {
                    recHeader.AcEInvoiceAddressStateID_Supplier = "17";
                }
                if (docHeader.AcEInvoiceAddressCountryID_Supplier != null)
                {
                    recHeader.AcEInvoiceAddressCountryID_Supplier = docHeader.AcEInvoiceAddressCountryID_Supplier;
                }
                else
                {
                    recHeader.AcEInvoiceAddressCountryID_Supplier = refSupplier.AcEInvoiceAddressCountryID;
                }
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceAddressCountryID_Supplier))
                {
                    recHeader.AcEInvoiceAddressCountryID_Supplier = "MYS";
                }
                // The contact number uses a whitespace test instead of a null test, so a blank or
                // spaces-only request value falls back to the master number before sanitizing.
                var contactNumber = string.IsNullOrWhiteSpace(docHeader.EInvoiceRegContactNumber_Supplier) ? refSupplier.EInvoiceRegContactNumber : docHeader.EInvoiceRegContactNumber_Supplier;
                recHeader.EInvoiceRegContactNumber_Supplier = ContactNumberSanitizerHelper.SanitizePhone20(contactNumber, "0000000000");
            }

            // Buyer details always come from the company record of the location, with no
            // per-transaction override and no fallbacks.
            recHeader.EInvoiceRegName_Buyer = refCompany.EInvoiceRegName;
            recHeader.EInvoiceRegTIN_Buyer = refCompany.EInvoiceRegTIN;
            recHeader.EInvoiceRegNumber_Buyer = refCompany.EInvoiceRegNumber;
            recHeader.EInvoiceBuyerIsMalaysian = refCompany.EInvoiceIsMalaysian;
            recHeader.EInvoiceBuyerRegType = refCompany.EInvoiceRegType;
            recHeader.EInvoiceBuyerRegNumber_NRIC = refCompany.EInvoiceRegNumber_NRIC;
            recHeader.EInvoiceBuyerRegNumber_PASSPORT = refCompany.EInvoiceRegNumber_PASSPORT;
            recHeader.EInvoiceBuyerRegNumber_BRN = refCompany.EInvoiceRegNumber_BRN;
            recHeader.EInvoiceBuyerRegNumber_ARMY = refCompany.EInvoiceRegNumber_ARMY;
            recHeader.EInvoiceRegSSTNumber_Buyer = refCompany.EInvoiceRegSSTNumber;
            recHeader.EInvoiceRegEmail_Buyer = refCompany.EInvoiceRegEmail;
            recHeader.EInvoiceAddressLine0_Buyer = refCompany.EInvoiceAddressLine0;
            recHeader.EInvoiceAddressLine1_Buyer = refCompany.EInvoiceAddressLine1;
            recHeader.EInvoiceAddressLine2_Buyer = refCompany.EInvoiceAddressLine2;
            recHeader.EInvoiceAddressPostalZone_Buyer = refCompany.EInvoiceAddressPostalZone;
            recHeader.EInvoiceAddressCityName_Buyer = refCompany.EInvoiceAddressCityName;
            recHeader.AcEInvoiceAddressStateID_Buyer = refCompany.AcEInvoiceAddressStateID;
            recHeader.AcEInvoiceAddressCountryID_Buyer = refCompany.AcEInvoiceAddressCountryID;
            recHeader.EInvoiceRegContactNumber_Buyer = refCompany.EInvoiceRegContactNumber;

            // Falls back to version 1.0 when the helper returns no e-invoice data for the company.
            var eInvoiceData = eInvoiceMYSHelper.InitEInvoiceData(postedCoCode);
            if (eInvoiceData != null)
            {
                recHeader.EInvoiceVersion = eInvoiceData.EInvoiceVersion;
            }
            else
            {
                recHeader.EInvoiceVersion = "1.0";
            }

            // The e-invoice number is the supplier's refund note number, not the internal id.
            recHeader.EInvoiceDocumentNumber = recHeader.SupplierRefundNoteNumber;
            recHeader.EInvoiceValidationUUID_Original = string.Empty;
            recHeader.EInvoiceCancelReason = string.Empty;
            recHeader.EInvoiceDate = docHeader.DocumentDate.Date;
            // Combines the document date with the current time of day. A call made at 14:30 stores
            // the document date at 14:30.
            recHeader.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(DateTime.Now.TimeOfDay);
            recHeader.EInvoiceIssuerDigitalSignature = string.Empty;
            // The e-invoice currency is the supplier master's currency at a fixed rate of 1,
            // independent of the posted document currency and rate.
            recHeader.AcEInvoiceCurrencyID = refSupplier.AcCurrencyID;
            recHeader.EInvoiceCurrencyRate = 1;
            recHeader.AcEInvoiceBillingFrequencyID = null;
            recHeader.EInvoiceBillingPeriodStartDate = null;
            recHeader.EInvoiceBillingPeriodEndDate = null;
            // Guarantees a non-null document tax type; the Not Applicable branches already use an
            // empty string.
            recHeader.AcEInvoiceItemTaxTypeID_Document = recHeader.AcEInvoiceItemTaxTypeID_Document ?? string.Empty;
            recHeader.EInvoiceDocumentTaxAmountPerTaxType = 0;
            recHeader.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0;
            recHeader.EInvoiceDocumentTaxExemptionDetails = null;
            recHeader.EInvoiceDocumentAmountExemptedFromTax = 0;
            recHeader.EInvoiceTotalFeeChargeAmount = 0;
            // The e-invoice totals mirror the document: rounding is the cent balance, tax is zero,
            // and the payable amount includes the cent balance. With a total price of 95.00 and a
            // cent balance of 0.02, the excluding and including tax totals are both 95.00 and the
            // payable amount is 95.02.
            recHeader.EInvoiceRoundingAmount = recHeader.DocumentCentBalance;
            recHeader.EInvoiceTotalTaxAmount = recHeader.DocumentItemGSTAmount;
            recHeader.EInvoiceTotalNetAmount = recHeader.DocumentItemTotalPriceWithoutGST;
            recHeader.EInvoiceTotalExcludingTax = recHeader.DocumentItemTotalPriceWithoutGST - recHeader.DocumentDiscountAmount;
            recHeader.EInvoiceTotalIncludingTax = recHeader.EInvoiceTotalExcludingTax + recHeader.DocumentItemGSTAmount;
            recHeader.EInvoiceTotalPayableAmount = recHeader.DocumentFinalAmount;
            recHeader.AcEInvoicePaymentModeID = null;
            recHeader.EInvoiceSupplierBankAccountNumber = null;
            recHeader.EInvoicePaymentTerms = null;
            recHeader.EInvoicePrePaymentAmount = 0;
            recHeader.EInvoicePrePaymentDate = null;
            recHeader.EInvoicePrePaymentDateTime = null;
            recHeader.EInvoicePrePaymentReferenceNumber = null;
            recHeader.EInvoiceBillReferenceNumber = null;
            // The shipping recipient is marked not applicable and billing equals shipping, so
            // every shipping field except the nationality and type flags is left null.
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
            // Additional discounts, fees and other charges are all zero and disabled for notes
            // created here.
            recHeader.EInvoiceAdditionalDiscountAmount = 0.00m;
            recHeader.EInvoiceAdditionalFeeAmount = 0.00m;
            recHeader.EInvoiceOtherChargesIsEnabled = "N";
            recHeader.EInvoiceOtherChargesAmount = 0.00m;
            recHeader.EInvoiceOtherChargesReason = null;

            #endregion

            #region Payment Details

            // Each posted payment line needs a known bill payment method, which also supplies the
            // line's payment and bank charge accounts.
            foreach (var detRow in detPayment)
            {
                AcSupRefundNotePay recRow = new AcSupRefundNotePay();

                List<AcBillPaymentMethod> BillPaymentMethod = null;
                var param9 = Db.CreateParam("AcBillPaymentMethodID", detRow.AcBillPaymentMethodID, dbType: DbType.String);
                BillPaymentMethod = Db.SqlList<AcBillPaymentMethod>("SELECT AcBillPaymentMethodID, AccountNoPayment, AccountNoBankCharge FROM AcBillPaymentMethod WHERE AcBillPaymentMethodID = @AcBillPaymentMethodID", new[] { param9 });
                // A null or empty result both count as an unknown method.
                if (BillPaymentMethod == null || BillPaymentMethod.Count == 0)
                {
                    validator2
                        .RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            var errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var errorMessage = string.Format("Bill Payment Method ID not exists. Bill Payment Method ID: {0}", detRow.AcBillPaymentMethodID);
                            var failure = new ValidationFailure(errorField, errorMessage, docHeader.AcSupRefundNoteMID, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                }

                // Checked per line, so the first unknown method throws at once and later lines are
                // never examined. A passing check also guarantees that the first element read
                // below exists.
                var result2 = validator2.Validate(request.SupplierRefundNote);
                if (!result2.IsValid)
                {
                    throw result2.ToException();
                }

                // Each stored line gets a fresh GUID key. The posted ItemNo becomes both its item
                // number and its display sequence.
                recRow.AcSupRefundNotePayID = Guid.NewGuid().ToString();
                recRow.AcSupRefundNoteMID = docHeader.AcSupRefundNoteMID;
                recRow.ItemNo = detRow.ItemNo;
                recRow.ItemDisplaySeq = detRow.ItemNo;
                recRow.AcBillPaymentMethodID = detRow.AcBillPaymentMethodID;
                recRow.ItemReferenceNumber = detRow.ItemReferenceNumber;
                recRow.ItemRemark1 = detRow.ItemRemark1;
                recRow.ItemRemark2 = "";
                // Payment lines are stored with a rate of 1 and no bank charge, and the local
                // amount is the posted currency amount unchanged.
                recRow.ItemCurrencyRate = 1;
                recRow.ItemBankCharge = 0;
                recRow.ItemPaymentAmount = detRow.ItemCurrencyPaymentAmount;
                recRow.CreateBy = userID;
                recRow.CreateDate = DateTime.Now;
                recRow.EditBy = userID;
                recRow.EditDate = DateTime.Now;
                recRow.Stamp = 0;
                // The company and location come from the header, so every payment line shares the
                // header's company and location.
                recRow.AcCompanyID = coCode;
                recRow.AcLocationID = docHeader.AcLocationID;
                recRow.AccountNoPayment = BillPaymentMethod[0].AccountNoPayment;
                recRow.AccountNoBankCharge = BillPaymentMethod[0].AccountNoBankCharge;
                recRow.AcAccountDepartmentID = recHeader.AcAccountDepartmentID;
                recRow.AcAccountJobID = recHeader.AcAccountJobID;
                // New payment lines start unvoided, with no payment date and no match to another
                // document.
                recRow.IsPaymentVoid = "N";
                recRow.PaymentDate = null;
                recRow.PaymentVoidDate = null;
                recRow.MatchIsActive = "N";
                recRow.MatchType = string.Empty;
                recRow.MatchDocumentNo = string.Empty;
                recRow.MatchItemNo = 0;
                recRow.ItemLocalPaymentAmount = detRow.ItemCurrencyPaymentAmount;
                recRow.ItemCurrencyPaymentAmount = detRow.ItemCurrencyPaymentAmount;

                recPayment.Add(recRow);
            }
            #endregion

            #region Detail Check

            // Each detail line is checked against the stock of the location's company, converted
            // into a storage row, given ledger accounts and e-invoice fields, and then queued for
            // saving.
            foreach (var detRow in detTable)
            {
                List<Acvw_AcStockCompany> dtStock = new List<Acvw_AcStockCompany>();
                // A line with both stock id and UOM set to empty strings is treated as a non-stock
                // line. A blank stock object is used instead of a lookup, so the existence check
                // passes and the master-based fallbacks below find empty values. Null ids do not
                // match this test and go to the query.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    var objCompany = new Acvw_AcStockCompany();
                    dtStock.Add(objCompany);
                }
                else
                {
                    var param10 = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                    var param11 = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);
                    // The reused company parameter limits the match to the location's company; a
                    // stock id found only under another company or UOM is reported as missing.
                    dtStock = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, StockIsSerialNumber, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { paramCompany, param10, param11 });
                }

                if (dtStock.Count == 0)
                {
                    validator2
                        .RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            var errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var errorMessage = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            var failure = new ValidationFailure(errorField, errorMessage, docHeader.AcSupRefundNoteMID, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                }

                // Checked per line, so the first missing stock throws before later lines are read.
                // A passing check guarantees dtStock has a first element.
                var result1 = validator2.Validate(request.SupplierRefundNote);
                if (!result1.IsValid)
                {
                    throw result1.ToException();
                }

                var recRow = new AcSupRefundNoteD();

                recRow.AcSupRefundNoteDID = Guid.NewGuid().ToString();
                recRow.AcSupRefundNoteMID = docHeader.AcSupRefundNoteMID;
                recRow.ItemNo = detRow.ItemNo;
                recRow.ItemDisplaySeq = detRow.ItemNo;
                recRow.AcCompanyID = coCode;
                recRow.AcStockID = detRow.AcStockID;
                recRow.AcStockUOMID = detRow.AcStockUOMID;
                recRow.ItemUnitPrice = detRow.ItemUnitPrice;
                recRow.ItemQuantity = detRow.ItemQuantity;
                recRow.ItemGrossTotal = detRow.ItemGrossTotal;
                recRow.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                recRow.ItemDiscountAmount = detRow.ItemDiscountAmount;
                recRow.ItemTotalPrice = detRow.ItemTotalPrice;
                recRow.AcLocationID = docHeader.AcLocationID;
                // Every line uses the header's posted currency rate.
                recRow.ItemCurrencyRate = docHeader.CurrencyRate;
                recRow.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                recRow.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                recRow.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                recRow.ItemRemark1 = detRow.ItemRemark1;
                recRow.ItemRemark2 = "";
                recRow.MatchIsActive = "N";
                recRow.MatchType = "";
                recRow.MatchDocumentNo = "";
                recRow.MatchItemNo = 0;
                recRow.CreateBy = userID;
                recRow.CreateDate = DateTime.Now;
                recRow.EditBy = userID;
                recRow.EditDate = DateTime.Now;
                recRow.Stamp = 0;
                recRow.AcTaxID = "";
                // Lines are stored as GST-inclusive at a 0 percent rate, so the unit price, gross,
                // discount and total each get identical with-GST and without-GST copies.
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
                recRow.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotal;
                recRow.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotal;
                recRow.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmount;
                recRow.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmount;
                recRow.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPrice;
                recRow.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPrice;
                // Trimmed, with null stored as an empty string.
                recRow.ItemTaxInput = detRow.ItemTaxInput?.Trim() ?? "";

                // A negative quantity marks a return line. A quantity of -2 takes the stock's
                // purchase return account, while 3 takes its purchase account; when the stock has
                // no account, the company setting is used instead.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(dtStock[0].AccountNoPurchaseReturn))
                    {
                        recRow.AccountNoItem = dtStock[0].AccountNoPurchaseReturn;
                    }
                    else
                    {
                        recRow.AccountNoItem = companySystemSetting[0].AccountNoPurchaseReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(dtStock[0].AccountNoPurchase))
                    {
                        recRow.AccountNoItem = dtStock[0].AccountNoPurchase;
                    }
                    else
                    {
                        recRow.AccountNoItem = companySystemSetting[0].AccountNoPurchase;
                    }
                }
                // The GST account, department and job always come from the company settings, not
                // from the stock.
                recRow.AccountNoGST = companySystemSetting[0].AccountNoGSTInputControl;
                recRow.AcAccountDepartmentID = companySystemSetting[0].AcAccountDepartmentID;
                recRow.AcAccountJobID = companySystemSetting[0].AcAccountJobID;
                recRow.AcTariffID = "";
                // The barcode is copied from the matched stock row; a non-stock line gets the
                // blank object's value.
                recRow.StockBarcode = dtStock[0].StockBarcode;
                recRow.ItemRemark3 = "";

                #region E-Invoice MYS

                var itemDescription = detRow.ItemRemark1;
                // The e-invoice description is the first remark cut to at most 300 characters; a
                // 350-character remark keeps its first 300.
                recRow.EInvoiceItemDescription = itemDescription.Length <= 300 ? itemDescription : itemDescription.Substring(0, 300);
                recRow.EInvoiceItemUnitPrice = recRow.ItemUnitPriceWithoutGST;
                recRow.EInvoiceItemTaxRate = 0.00m;
                recRow.EInvoiceItemTaxAmount = 0.00m;
                recRow.EInvoiceItemSubTotal = recRow.ItemGrossTotalWithoutGST;
                recRow.EInvoiceItemTotalExcludingTax = recRow.ItemTotalPriceWithoutGST;
                recRow.EInvoiceItemQuantity = detRow.ItemQuantity;
                var stockUOM = detRow.AcStockUOMID;
                // The measurement is the UOM id cut to 5 characters, so a seven-character id keeps
                // its first five.
                recRow.EInvoiceItemMeasurement = stockUOM.Length <= 5 ? stockUOM : stockUOM.Substring(0, 5);
                recRow.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;

                // Gabungkan rules: posted → master → default
                var postedClassId = (detRow.AcEInvoiceItemClassificationID ?? "").Trim();
                // Both posted codes are trimmed with null treated as empty, so a whitespace-only
                // code counts as not posted and goes to the fallback chain.
                var postedTaxTypeId = (detRow.AcEInvoiceItemTaxTypeID ?? "").Trim();

                // 1) VALIDASI DULU: hanya validasi nilai yang DIPOST

                // a) CLASS POSTED → validasi DB
                if (!string.IsNullOrWhiteSpace(postedClassId))
                {
                    // COUNT(1) gives 0 for an unknown code, which attaches a failure naming the
                    // code and the line's item number.
                    var p = Db.CreateParam("Id", postedClassId, dbType: DbType.String);
                    int exists = Db.Scalar<int>(
                        "SELECT COUNT(1) FROM AcEInvoiceItemClassification WHERE AcEInvoiceItemClassificationID = @Id",
                        new[] { p });

                    if (exists == 0)
                    {
                        validator2.RuleFor(r => r).Custom((r, context) =>
                        {
                            var field = context.ParentContext.PropertyChain.BuildPropertyName("AcEInvoiceItemClassificationID");
                            var msg = $"E-Invoice Item Classification not exists. Code: {postedClassId} (ItemNo: {detRow.ItemNo})";
                            context.AddFailure(new ValidationFailure(field, msg, postedClassId, "RecordNotExists"));
                        });
                    }
                }

                // b) TAX POSTED → validasi DB
                if (!string.IsNullOrWhiteSpace(postedTaxTypeId))
                {
                    // Same existence test as for the classification, against the tax type table;
                    // both failures can surface in one exception for the same line.
                    var p = Db.CreateParam("Id", postedTaxTypeId, dbType: DbType.String);
                    int exists = Db.Scalar<int>(
                        "SELECT COUNT(1) FROM AcEInvoiceItemTaxType WHERE AcEInvoiceItemTaxTypeID = @Id",
                        new[] { p });

                    if (exists == 0)
                    {
                        validator2.RuleFor(r => r).Custom((r, context) =>
                        {
                            var field = context.ParentContext.PropertyChain.BuildPropertyName("AcEInvoiceItemTaxTypeID");
                            var msg = $"E-Invoice Item Tax Type not exists. Code: {postedTaxTypeId} (ItemNo: {detRow.ItemNo})";
                            context.AddFailure(new ValidationFailure(field, msg, postedTaxTypeId, "RecordNotExists"));
                        });
                    }
                }

                // 2) RUN VALIDATION & THROW kalau ada error
                var result5 = validator2.Validate(request.SupplierRefundNote);
                if (!result5.IsValid) throw result5.ToException();

                // 3) FIX/GANTI ITEM yang DIPOST (persist sesuai post)
                var masterTax = (dtStock.FirstOrDefault()?.AcEInvoiceItemTaxTypeID ?? "").Trim();
                var masterClass = (dtStock.FirstOrDefault()?.AcEInvoiceItemClassificationID ?? "").Trim();


                // Each code takes the posted value first, then the stock master's value, then a
                // fixed default code. Master values are stored without the table check that posted
                // values get.
                recRow.AcEInvoiceItemTaxTypeID =
                    !string.IsNullOrWhiteSpace(postedTaxTypeId) ? postedTaxTypeId :
                    !string.IsNullOrWhiteSpace(masterTax) ? masterTax : "06";

                recRow.AcEInvoiceItemClassificationID =
                    !string.IsNullOrWhiteSpace(postedClassId) ? postedClassId :
                    !string.IsNullOrWhiteSpace(masterClass) ? masterClass : "022";

                #endregion

                // Only lines that passed every check reach the list, and nothing in it is written
                // until the transaction below.
                recTable.Add(recRow);
            }

            #endregion

            // The payment total starts at 0, so a note with no payment lines has a payment total
            // of zero.
            recHeader.DocumentPaymentCurrencyAmount = 0;
            if (recPayment.Count > 0)
            {
                recHeader.DocumentPaymentCurrencyAmount = recPayment.Sum(item => item.ItemCurrencyPaymentAmount);
            }
            recHeader.DocumentPaymentAmount = recHeader.DocumentPaymentCurrencyAmount;

            // The payment total must equal the final amount exactly, cent balance included. A
            // final amount of 95.02 paid by 50.00 and 45.02 passes, but paid by 95.00 it fails
            // with code PaymentAmountNotMatchDocumentTotalAmount.
            if (recHeader.DocumentPaymentCurrencyAmount != recHeader.DocumentFinalAmount)
            {
                validator2
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMessage = string.Format("Total payment amount should matched Document Total Amount. Total Payment Amount: {0:n2}; Document Total Amount: {1:n2}", recHeader.DocumentPaymentCurrencyAmount, recHeader.DocumentFinalAmount);
                        var failure = new ValidationFailure(errorField, errorMessage, docHeader.AcSupRefundNoteMID, "PaymentAmountNotMatchDocumentTotalAmount");
                        context.AddFailure(failure);
                    });
            }

            // Last checkpoint before writing. Nothing has been saved yet, so any failure up to
            // here leaves the database unchanged.
            var result10 = validator2.Validate(request.SupplierRefundNote);
            if (!result10.IsValid)
            {
                throw result10.ToException();
            }

            // Raises the command timeout to 600 seconds for the saves and the posting procedures
            // that follow.
            Db.SetCommandTimeout(600);
            // The header, detail and payment saves share this transaction, so either all three are
            // kept or none are.
            var transaction = Db.OpenTransaction();
            try
            {
                // The header is written before its detail and payment rows, all of which carry its
                // AcSupRefundNoteMID.
                Db.Save(recHeader);

                foreach (var recRow in recTable)
                {
                    Db.Save(recRow);
                }

                foreach (var recRow in recPayment)
                {
                    Db.Save(recRow);
                }

                // Committing here makes the note visible to the posting procedures, which run
                // outside this transaction.
                transaction.Commit();
            }
            catch (Exception ex)
            {
                // Rollback discards the header and any rows already saved. The rule attached next
                // always fails, so the following Validate always throws, with the database error
                // text after two line breaks.
                transaction.Rollback();
                validator2
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var errorField = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        var errorMessage = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupRefundNoteMID, Environment.NewLine, ex.Message);
                        var failure = new ValidationFailure(errorField, errorMessage, docHeader.AcSupRefundNoteMID, "DocumentSaving");
                        context.AddFailure(failure);
                    });

                var result8 = validator2.Validate(request.SupplierRefundNote);
                if (!result8.IsValid)
                {
                    throw result8.ToException();
                }
            }

            // Holds the name of the current posting step so a failure message can say where
            // posting stopped.
            var strPostingSteps = "";
            try
            {
                // The five procedures run in a fixed order after the commit, each taking the
                // internal document id. A failure stops the remaining steps, and this method does
                // not undo the saved rows or the work of earlier steps.
                strPostingSteps = "Posting State";
                IDbCommand dbCmd6 = Db.CreateCommand();
                // The posting-state procedure receives RESET as a literal second argument before
                // the other postings run.
                dbCmd6.CommandText = "EXEC dbo.pfPostSupRefundNotePostingState @DocumentNumber, 'RESET'";
                dbCmd6.CommandType = CommandType.Text;
                dbCmd6.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupRefundNoteMID));
                dbCmd6.ExecNonQuery();

                strPostingSteps = "Posting GST";
                IDbCommand dbCmd7 = Db.CreateCommand();
                dbCmd7.CommandText = "EXEC dbo.pfPostSupRefundNoteGST @DocumentNumber";
                dbCmd7.CommandType = CommandType.Text;
                dbCmd7.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupRefundNoteMID));
                dbCmd7.ExecNonQuery();

                strPostingSteps = "Posting Account";
                IDbCommand dbCmd8 = Db.CreateCommand();
                dbCmd8.CommandText = "EXEC dbo.pfPostSupRefundNoteAccount @DocumentNumber";
                dbCmd8.CommandType = CommandType.Text;
                dbCmd8.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupRefundNoteMID));
                dbCmd8.ExecNonQuery();

                strPostingSteps = "Posting E-Invoice";
                IDbCommand dbCmd9 = Db.CreateCommand();
                dbCmd9.CommandText = "EXEC dbo.pfPostSupRefundNoteEInvoice @DocumentNumber";
                dbCmd9.CommandType = CommandType.Text;
                dbCmd9.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupRefundNoteMID));
                dbCmd9.ExecuteNonQuery();

                strPostingSteps = "Posting Stock";
                IDbCommand dbCmd10 = Db.CreateCommand();
                dbCmd10.CommandText = "EXEC dbo.pfPostSupRefundNoteStock @DocumentNumber";
                dbCmd10.CommandType = CommandType.Text;
                dbCmd10.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupRefundNoteMID));
                dbCmd10.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // The failure names the step that was running; for example, [Posting Account]
                // appears when the account procedure raised the error.
                validator2
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var errorField = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                        var errorMessage = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupRefundNoteMID, Environment.NewLine, ex.Message);
                        var failure = new ValidationFailure(errorField, errorMessage, docHeader.AcSupRefundNoteMID, "DocumentPosting");
                        context.AddFailure(failure);
                    });

                var result9 = validator2.Validate(request.SupplierRefundNote);
                if (!result9.IsValid)
                {
                    throw result9.ToException();
                }
            }

            // The header is read back from the note view, so the response shows the stored and
            // posted state rather than the records built above.
            var strSQLHeader = "\r\nSELECT a.* FROM Acvw_AcSupRefundNoteM a\r\nWHERE a.AcSupRefundNoteMID = @AcSupRefundNoteMID\r\n";
            // The details and payment lines are selected by note id and then sorted by ItemNo in
            // memory before being returned.
            var dataRec = new SupplierRefundNoteSimple
            {
                DocumentHeader = Db.Single<AcSupRefundNoteMSimple>(strSQLHeader, new[] { Db.CreateParam("AcSupRefundNoteMID", docHeader.AcSupRefundNoteMID) }),
                DocumentDetails = Db.Select<AcSupRefundNoteDSimple>(o => o.AcSupRefundNoteMID == docHeader.AcSupRefundNoteMID).OrderBy(p => p.ItemNo).ToList(),
                DocumentPaymentDetails = Db.Select<AcSupRefundNotePaySimple>(o => o.AcSupRefundNoteMID == docHeader.AcSupRefundNoteMID).OrderBy(p => p.ItemNo).ToList()
            };

            // The response uses the plain refund note types, not the currency variants the request
            // was mapped into.
            response = new CreateSupplierRefundNoteSimpleResponse()
            {
                SupplierRefundNote = dataRec
            };
            return response;
        }
    }
}
