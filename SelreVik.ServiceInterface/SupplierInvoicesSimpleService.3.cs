/*
 * Builds, saves and posts one supplier invoice per call. The request is mapped into the Simple
 * header and line types, and shape rules run first. Each database lookup that fails adds an
 * always-failing rule to one shared customValidator. That validator is run and thrown at fixed
 * checkpoints: after the header lookups, once per line, before each serial row, and after a failed
 * save or posting step. Amounts are copied from the request with tax at zero and currency rate 1.
 * Rows are written in one transaction, the posting procedures follow in a fixed order, and the
 * response is read back from the database.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceInterface.lib;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack.DataAnnotations;
using ServiceStack.FluentValidation;
using FluentValidation = ServiceStack.FluentValidation;
using Format = ServiceStack.Format;
using SelreVik.ServiceModel.Types.SupplierInvoice;
using SelreVik.ServiceModel.Types.SalesOrder;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Creates a supplier invoice from a simplified request. It validates the input, builds the
    /// header, lines and serials, saves them in one transaction, runs the posting procedures, and
    /// returns the stored invoice.
    /// </summary>
    [Authenticate]
    public class SupplierInvoicesSimpleService : Service
    {
        private const int PageCount = 20;

        /// <summary>
        /// Only callers holding the add permission for supplier invoices reach this method.
        /// </summary>
        [RequiredPermission("SupplierInvoice-Transaction.ADD")]
        public object Post(CreateSupplierInvoiceSimple request)
        {
            //Default SQL timeout set to 600 seconds
            Db.SetCommandTimeout(600);

            // Initialize
            var docHeader = request.SupplierInvoice.DocumentHeader.ConvertTo<AcSupInvoiceMSimple>();
            // ConvertTo copies properties with matching names into the Simple header and line
            // types. The stored AcSupInvoiceM, AcSupInvoiceD and AcSupInvoiceDSerial rows are then
            // filled field by field below.
            var docDetail = request.SupplierInvoice.DocumentDetails.ConvertTo<List<AcSupInvoiceDSimple>>();
            // The header, the line list and the serial list are only built in memory. Nothing is
            // written until the transaction near the end, by which point every check has passed.
            var xacsupInvoicem = new AcSupInvoiceM();
            var detList = new List<AcSupInvoiceD>();
            var deSerialtList = new List<AcSupInvoiceDSerial>();

            //Validator
            var validator = new SupplierInvoiceSimple_Add_Validator();
            var validationResult = new FluentValidation.Results.ValidationResult();
            // Shape rules from SupplierInvoiceSimple_Add_Validator run on the whole invoice before
            // any database lookup, so a malformed request never reaches the queries below.
            validationResult = validator.Validate(request.SupplierInvoice);
            if (!validationResult.IsValid)
            {
                // ToException turns the result into the service's validation error, carrying every
                // failed rule at once.
                throw validationResult.ToException();
            }

            // Rules added to this validator ignore the object passed to Validate and report values
            // captured from this method, such as docHeader and detRow. Each added rule fails
            // unconditionally, so adding one means the next Validate call throws.
            var customValidator = new SupplierInvoiceSimpleValidator();

            {
                //Check document already exists
                var command = Db.CreateCommand();
                // SELECT 1 returns 1 for a match and no row otherwise. ExecuteScalar returns null
                // when there is no row, so only null means the invoice ID is still free.
                command.CommandText = "SELECT 1 As Record FROM AcSupInvoiceM WHERE AcSupInvoiceMID = @AcSupInvoiceMID";
                command.CommandType = CommandType.Text;

                IDbDataParameter paramAcSupInvoiceMID = Db.CreateParam("AcSupInvoiceMID", docHeader.AcSupInvoiceMID);
                command.Parameters.Add(paramAcSupInvoiceMID);

                object recordExists = command.ExecuteScalar();
                if (recordExists != null)
                {
                    // The existence checks only add a rule when they fail, and nothing is thrown
                    // until all four lookups have run, so the caller sees every missing or
                    // duplicate key in one response.
                    customValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        // The failure is reported under the property name IsExists, with the
                        // invoice ID as the attempted value and RecordExists as the error code.
                        // This lets a caller tell a duplicate from a missing master record, which
                        // uses RecordNotExists.
                        context.AddFailure(new FluentValidation.Results.ValidationFailure(
                                    context.ParentContext.PropertyChain.BuildPropertyName("IsExists"),
                                    $"Record already exists. Invoice Number: {docHeader.AcSupInvoiceMID}",
                                    docHeader.AcSupInvoiceMID,
                                    "RecordExists")
                        );
                    });
                }
            }

            {
                //Check supplier invoice number already exists
                var command = Db.CreateCommand();
                // The supplier's own invoice number must be unique per supplier. The same number
                // under a different supplier passes this check.
                command.CommandText = "SELECT 1 As Record FROM AcSupInvoiceM WHERE AcSupplierID = @AcSupplierID AND SupplierInvoiceNumber = @SupplierInvoiceNumber";
                command.CommandType = CommandType.Text;

                IDbDataParameter paramAcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID);
                IDbDataParameter paramSupplierInvoiceNumber = Db.CreateParam("SupplierInvoiceNumber", docHeader.SupplierInvoiceNumber);

                command.Parameters.Add(paramAcSupplierID);
                command.Parameters.Add(paramSupplierInvoiceNumber);

                // A match here reports a duplicate even when the invoice ID itself is new. Both
                // duplicate failures can appear in the same response.
                object recordExists = command.ExecuteScalar();
                if (recordExists != null)
                {
                    customValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        // The message names both the supplier and its invoice number. The
                        // attempted value is still the internal invoice ID, as in every failure
                        // this method reports.
                        context.AddFailure(new FluentValidation.Results.ValidationFailure(
                                    context.ParentContext.PropertyChain.BuildPropertyName("IsExists"),
                                    $"Record already exists. Supplier ID: {docHeader.AcSupplierID}; Supplier Invoice Number: {docHeader.SupplierInvoiceNumber}",
                                    docHeader.AcSupInvoiceMID,
                                    "RecordExists")
                        );
                    });
                }
            }

            {
                //Check Location
                var command = Db.CreateCommand();
                // The location must exist because its company decides the settings, accounts and
                // e-invoice data used for the whole invoice.
                command.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
                command.CommandType = CommandType.Text;

                IDbDataParameter paramAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
                command.Parameters.Add(paramAcLocationID);
                object recordExists = command.ExecuteScalar();
                // Unlike the two duplicate checks, here a missing row, seen as a null scalar, is
                // the failure.
                if (recordExists == null)
                {
                    customValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        context.AddFailure(new FluentValidation.Results.ValidationFailure(
                                    context.ParentContext.PropertyChain.BuildPropertyName("IsExists"),
                                    $"Location not exists. Location ID: {docHeader.AcLocationID}",
                                    docHeader.AcSupInvoiceMID,
                                    "RecordNotExists")
                        );
                    });

                }
            }

            {
                //Check Supplier
                var command = Db.CreateCommand();
                // The supplier must exist because its term, currency and e-invoice details are
                // read below.
                command.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
                command.CommandType = CommandType.Text;

                IDbDataParameter paramAcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID);
                command.Parameters.Add(paramAcSupplierID);
                object recordExists = command.ExecuteScalar();
                if (recordExists == null)
                {
                    customValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        context.AddFailure(new FluentValidation.Results.ValidationFailure(
                                    context.ParentContext.PropertyChain.BuildPropertyName("IsExists"),
                                    $"Supplier not exists. Supplier ID: {docHeader.AcSupplierID}",
                                    docHeader.AcSupInvoiceMID,
                                    "RecordNotExists")
                        );
                    });

                }
            }
            // customValidator keeps every rule added so far. Each later Validate call reruns all
            // of them, which is safe because any failing rule has already thrown.
            validationResult = customValidator.Validate(request.SupplierInvoice);
            if (!validationResult.IsValid)
            {
                throw validationResult.ToException();
            }


            // Conversion
            var paramHHH = Db.CreateParam("AcLocationID", docHeader.AcLocationID, System.Data.DbType.String);
            // The company comes from the invoice location. The location was confirmed to exist
            // above, and its company is assumed to have a settings row at index 0.
            string acCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { paramHHH });

            // Every header, line and serial row is stamped with this fixed name in its create and
            // edit fields, whoever the authenticated caller is.
            string createby = "WEB API";

            List<AcCompanySystemSetting> accompanysystemsetting = null;
            IDbDataParameter paramacCompanyID = Db.CreateParam("AcCompanyID", acCompanyID, System.Data.DbType.String);
            // The settings row supplies the header accounts, each line's fallback sales and return
            // accounts, the GST accounts, department and job, and the day number used for the
            // consolidation schedule.
            accompanysystemsetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoGSTInputControl, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, EInvoiceMYSConsolidateByDaysAfterMonth FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { paramacCompanyID });

            List<AcSupplier> acsupplier = null;
            IDbDataParameter paramacSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, System.Data.DbType.String);
            // The supplier was confirmed to exist above, so index 0 is present. It supplies the
            // term and the currency.
            acsupplier = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new[] { paramacSupplierID });

            //-----------------------------------------------------------------------------------
            // AcSupInvoiceM
            //-----------------------------------------------------------------------------------
            xacsupInvoicem.AcAccountDepartmentID = accompanysystemsetting[0].AcAccountDepartmentID;
            // Department and job on the header come from the company settings, and every line
            // below repeats the same two values.
            xacsupInvoicem.AcAccountJobID = accompanysystemsetting[0].AcAccountJobID;
            xacsupInvoicem.AcCompanyID = acCompanyID;
            // Discount, tax and trade accounts on the header use the sales-side settings: sales
            // discount, sales tax and trade debtor control.
            xacsupInvoicem.AccountNoDiscount = accompanysystemsetting[0].AccountNoSalesDiscount;
            xacsupInvoicem.AccountNoTax = accompanysystemsetting[0].AccountNoSalesTax;
            xacsupInvoicem.AccountNoTrade = accompanysystemsetting[0].AccountNoTradeDebtorControl;
            // The currency always comes from the supplier master, and the request cannot choose
            // it.
            xacsupInvoicem.AcCurrencyID = acsupplier[0].AcCurrencyID;
            xacsupInvoicem.AcSupInvoiceMID = docHeader.AcSupInvoiceMID;
            xacsupInvoicem.AcSupplierID = docHeader.AcSupplierID;
            xacsupInvoicem.AcLocationID = docHeader.AcLocationID;
            xacsupInvoicem.SupplierInvoiceNumber = docHeader.SupplierInvoiceNumber;
            xacsupInvoicem.AcTermID = acsupplier[0].AcTermID;
            xacsupInvoicem.CreateBy = createby;
            xacsupInvoicem.CreateDate = System.DateTime.Now;
            // The rate is fixed at 1, so every local amount below is a copy of the document
            // amount.
            xacsupInvoicem.CurrencyRate = 1;
            // The discount GST account uses the input-control setting, while each line's GST
            // accounts below use output control.
            xacsupInvoicem.AccountNoGSTForDiscount = accompanysystemsetting[0].AccountNoGSTInputControl;
            // .Date drops any time of day sent with DocumentDate. The same cut applies to
            // DocumentDate and to the e-invoice date below.
            xacsupInvoicem.GSTDocumentDate = docHeader.DocumentDate.Date;

            //Item
            xacsupInvoicem.AcPurchaseGroupMID = "SYSTEM";
            // Header totals are plain sums of the request lines. An empty detail list gives zero
            // totals and an invoice with no lines.
            xacsupInvoicem.DocumentItemGrossTotal = docDetail.Sum(item => item.ItemGrossTotal);
            xacsupInvoicem.DocumentItemDiscountTotal = docDetail.Sum(item => item.ItemDiscountAmount);
            // Line totals are used as sent. Nothing checks that quantity times unit price equals
            // gross, or that gross minus discount equals total price. For example, lines totalling
            // 40.00 and 60.50 give an item total of 100.50, whatever their quantities and prices
            // are.
            xacsupInvoicem.DocumentItemTotalPrice = docDetail.Sum(item => item.ItemTotalPrice);

            //Document
            xacsupInvoicem.DocumentNetAmount = xacsupInvoicem.DocumentItemTotalPrice;
            // The cent balance is taken as sent, with no range check. It also becomes the local
            // cent balance and, further down, the e-invoice rounding amount.
            xacsupInvoicem.DocumentCentBalance = docHeader.DocumentCentBalance;
            // Final amount is item total plus cent balance. For example, 250.47 plus 0.03 gives
            // 250.50.
            xacsupInvoicem.DocumentFinalAmount = xacsupInvoicem.DocumentNetAmount + xacsupInvoicem.DocumentCentBalance;
            xacsupInvoicem.DocumentDate = docHeader.DocumentDate.Date;
            // Only line discounts count. The document-level discount is always zero, with an empty
            // discount type.
            xacsupInvoicem.DocumentDiscountAmount = 0;
            xacsupInvoicem.DocumentDiscountType = "";
            // With GST disabled, each with-GST and without-GST pair below holds the same base
            // total, and every GST amount is zero.
            xacsupInvoicem.DocumentItemDiscountAmountWithGST = xacsupInvoicem.DocumentItemDiscountTotal;
            xacsupInvoicem.DocumentItemDiscountAmountWithoutGST = xacsupInvoicem.DocumentItemDiscountTotal;
            xacsupInvoicem.DocumentItemGrossTotalWithGST = xacsupInvoicem.DocumentItemGrossTotal;
            xacsupInvoicem.DocumentItemGrossTotalWithoutGST = xacsupInvoicem.DocumentItemGrossTotal;
            xacsupInvoicem.DocumentItemGSTAmount = 0;
            xacsupInvoicem.DocumentItemLocalGSTAmount = 0;
            xacsupInvoicem.DocumentItemTotalPriceWithGST = xacsupInvoicem.DocumentItemTotalPrice;
            xacsupInvoicem.DocumentItemTotalPriceWithoutGST = xacsupInvoicem.DocumentItemTotalPrice;
            xacsupInvoicem.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            xacsupInvoicem.DocumentLocalDiscountAmount = 0;
            xacsupInvoicem.DocumentLocalFinalAmount = xacsupInvoicem.DocumentFinalAmount;
            xacsupInvoicem.DocumentLocalItemDiscountTotalWithGST = xacsupInvoicem.DocumentItemDiscountTotal;
            xacsupInvoicem.DocumentLocalItemDiscountTotalWithoutGST = xacsupInvoicem.DocumentItemDiscountTotal;
            xacsupInvoicem.DocumentLocalItemGrossTotal = xacsupInvoicem.DocumentItemGrossTotal;
            xacsupInvoicem.DocumentLocalItemGrossTotalWithGST = xacsupInvoicem.DocumentItemGrossTotal;
            xacsupInvoicem.DocumentLocalItemGrossTotalWithoutGST = xacsupInvoicem.DocumentItemGrossTotal;
            xacsupInvoicem.DocumentLocalItemTotalPrice = xacsupInvoicem.DocumentItemTotalPrice;
            xacsupInvoicem.DocumentLocalNetAmount = xacsupInvoicem.DocumentItemTotalPrice;
            xacsupInvoicem.DocumentNetAmount = xacsupInvoicem.DocumentItemTotalPrice;

            //Update
            xacsupInvoicem.DocumentNote = "";
            xacsupInvoicem.DocumentRemark = docHeader.DocumentRemark;
            xacsupInvoicem.EditBy = createby;
            xacsupInvoicem.EditDate = System.DateTime.Now;
            xacsupInvoicem.ExtraRemark1 = docHeader.ExtraRemark1;
            xacsupInvoicem.ExtraRemark2 = docHeader.ExtraRemark2;
            xacsupInvoicem.ExtraRemark3 = docHeader.ExtraRemark3;
            xacsupInvoicem.ExtraRemark4 = docHeader.ExtraRemark4;
            // The invoice is stored as not cancelled, with GST, SLT and SVT all disabled. This is
            // why no tax is computed anywhere in this method.
            xacsupInvoicem.IsCancel = "N";
            xacsupInvoicem.IsEnableGST = "N";
            xacsupInvoicem.IsEnableSLT = "N";
            xacsupInvoicem.IsEnableSVT = "N";
            xacsupInvoicem.RefDocumentNo = docHeader.RefDocumentNo;
            xacsupInvoicem.SSTExemptionCertNumber = "";
            xacsupInvoicem.Stamp = 0;

            //-----------------------------------------------------------------------------------
            // E-Invoice Header
            //-----------------------------------------------------------------------------------
            //Plugin Operation
            var helper = new EInvoiceMYSHelper(Db);
            // Whether e-invoicing applies depends on the document date and the company. The answer
            // sets the header flag and decides whether the consolidation dates are filled in.
            bool isEnableEInvoiceMYS = helper.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, acCompanyID);
            helper.GetCompanySystemSetting(acCompanyID);
            var acCompany = helper.GetAcCompany(acCompanyID);
            // acSupplier is the helper's full supplier record and feeds every supplier e-invoice
            // field below. It is a separate object from the acsupplier list read earlier.
            var acSupplier = helper.GetAcSupplier(docHeader.AcSupplierID);

            // When this is true, supplier fields on the request header that are not null override
            // the supplier master. When it is false, the request's supplier fields are ignored
            // completely.
            bool IsUseTransactionSupplierElement = docHeader.IsUseTransactionSupplierElement;

            // The boolean is stored as a Y/N string.
            xacsupInvoicem.IsEnableEInvoiceMYS = helper.BooleanToStringYN(isEnableEInvoiceMYS);
            // Each invoice starts as its own e-invoice and does not belong to any consolidated
            // document.
            xacsupInvoicem.IsConsolidatedEInvoice = "N";
            xacsupInvoicem.EInvoiceDocumentNumber_Consolidated = string.Empty;

            // An explicit flow in the request is used as given. Any other value, including none,
            // is decided by whether the supplier is marked self-billed.
            if (docHeader.AcEInvoiceDocumentFlowID == "Open")
            {
                // Flow names are compared exactly, so "open" or "Open " falls through to the
                // supplier-based choice in the last branch.
                xacsupInvoicem.AcEInvoiceDocumentFlowID = "Open";
                xacsupInvoicem.AcEInvoiceDocumentTypeID = "11";
                xacsupInvoicem.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Ready to Submit")
            {
                xacsupInvoicem.AcEInvoiceDocumentFlowID = "Ready to Submit";
                xacsupInvoicem.AcEInvoiceDocumentTypeID = "11";
                xacsupInvoicem.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Not Applicable")
            {
                // Not Applicable sets the document type to "NA" and leaves the tax type empty. The
                // two submitting flows use "11" and "06".
                xacsupInvoicem.AcEInvoiceDocumentFlowID = "Not Applicable";
                xacsupInvoicem.AcEInvoiceDocumentTypeID = "NA";
                xacsupInvoicem.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else
            {
                // Only exactly "Y" counts as self-billed. Null or any other value gives Not
                // Applicable.
                if (acSupplier.EInvoiceIsSelfBilledSupplier != "Y")
                {
                    xacsupInvoicem.AcEInvoiceDocumentFlowID = "Not Applicable";
                    xacsupInvoicem.AcEInvoiceDocumentTypeID = "NA";
                    xacsupInvoicem.AcEInvoiceItemTaxTypeID_Document = string.Empty;
                }
                else
                {
                    xacsupInvoicem.AcEInvoiceDocumentFlowID = "Ready to Submit";
                    xacsupInvoicem.AcEInvoiceDocumentTypeID = "11";
                    xacsupInvoicem.AcEInvoiceItemTaxTypeID_Document = "06";
                }
            }
            // Worked example: a document dated the 15th of a month gives an eligible window from
            // that date to the 7th of the next month. With EInvoiceMYSConsolidateByDaysAfterMonth
            // set to 10, the scheduled date is the 10th of the next month.
            if (isEnableEInvoiceMYS)
            {
                var dt = docHeader.DocumentDate.Date;
                DateTime dtstart = dt.AddMonths(+1);
                // Only the year and month of the shifted date are used, so AddMonths clamping a
                // 31st to a shorter month does not change the result.
                DateTime firstDateOfNextMonth = new DateTime(dtstart.Year, dtstart.Month, 1);
                // The eligible window opens on the document date itself.
                DateTime fdFrom = dt;
                // The window always closes on the 7th of the following month. The company setting
                // affects only the scheduled date.
                DateTime fdTo2 = new DateTime(firstDateOfNextMonth.Year, firstDateOfNextMonth.Month, 7);
                // A setting of 1 schedules on the first day of the next month. A setting of 0
                // schedules on the last day of the document's own month.
                DateTime fdTo = firstDateOfNextMonth.AddDays(accompanysystemsetting[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);

                // When e-invoicing is off, all three consolidation dates are left unset.
                xacsupInvoicem.ConsolidatedEInvoiceEligibleSubmitDateFrom = fdFrom;
                xacsupInvoicem.ConsolidatedEInvoiceEligibleSubmitDateTo = fdTo2;
                xacsupInvoicem.ConsolidatedEInvoiceScheduledSubmitDate = fdTo;
            }

            //Supplier - Start
            if (!IsUseTransactionSupplierElement)
            {
                // In the master branch, each supplier e-invoice field is copied from the supplier
                // record, and selected fields that are null or empty get a fixed default. Name,
                // registration number, Malaysian flag, registration type and address lines get no
                // default and may stay empty.
                xacsupInvoicem.EInvoiceRegName_Supplier = acSupplier.EInvoiceRegName;
                xacsupInvoicem.EInvoiceRegTIN_Supplier = acSupplier.EInvoiceRegTIN;
                // IsNullOrEmpty treats whitespace as a value, so a TIN made only of spaces is kept
                // rather than replaced by the default.
                if (string.IsNullOrEmpty(xacsupInvoicem.EInvoiceRegTIN_Supplier))
                {
                    //Default Supplier TIN  = “EI00000000010”
                    xacsupInvoicem.EInvoiceRegTIN_Supplier = "EI00000000010";
                }
                xacsupInvoicem.EInvoiceRegNumber_Supplier = acSupplier.EInvoiceRegNumber;
                xacsupInvoicem.EInvoiceSupplierIsMalaysian = acSupplier.EInvoiceIsMalaysian;
                // The registration type picks the single per-type number to fill, and the other
                // three stay unset. A type other than NRIC, BRN, PASSPORT or ARMY fills none of
                // them.
                xacsupInvoicem.EInvoiceSupplierRegType = acSupplier.EInvoiceRegType;
                // Each per-type number falls back to the general registration number when the
                // master leaves it empty.
                if (xacsupInvoicem.EInvoiceSupplierRegType == "NRIC")
                {
                    xacsupInvoicem.EInvoiceSupplierRegNumber_NRIC = acSupplier.EInvoiceRegNumber_NRIC;
                    if (string.IsNullOrEmpty(xacsupInvoicem.EInvoiceSupplierRegNumber_NRIC))
                    {
                        xacsupInvoicem.EInvoiceSupplierRegNumber_NRIC = xacsupInvoicem.EInvoiceRegNumber_Supplier;
                    }
                }
                else if (xacsupInvoicem.EInvoiceSupplierRegType == "BRN")
                {
                    xacsupInvoicem.EInvoiceSupplierRegNumber_BRN = acSupplier.EInvoiceRegNumber_BRN;
                    if (string.IsNullOrEmpty(xacsupInvoicem.EInvoiceSupplierRegNumber_BRN))
                    {
                        xacsupInvoicem.EInvoiceSupplierRegNumber_BRN = xacsupInvoicem.EInvoiceRegNumber_Supplier;
                    }
                }
                else if (xacsupInvoicem.EInvoiceSupplierRegType == "PASSPORT")
                {
                    xacsupInvoicem.EInvoiceSupplierRegNumber_PASSPORT = acSupplier.EInvoiceRegNumber_PASSPORT;
                    if (string.IsNullOrEmpty(xacsupInvoicem.EInvoiceSupplierRegNumber_PASSPORT))
                    {
                        xacsupInvoicem.EInvoiceSupplierRegNumber_PASSPORT = xacsupInvoicem.EInvoiceRegNumber_Supplier;
                    }
                }
                else if (xacsupInvoicem.EInvoiceSupplierRegType == "ARMY")
                {
                    xacsupInvoicem.EInvoiceSupplierRegNumber_ARMY = acSupplier.EInvoiceRegNumber_ARMY;
                    if (string.IsNullOrEmpty(xacsupInvoicem.EInvoiceSupplierRegNumber_ARMY))
                    {
                        xacsupInvoicem.EInvoiceSupplierRegNumber_ARMY = xacsupInvoicem.EInvoiceRegNumber_Supplier;
                    }
                }
                // An empty SST number becomes "NA". The tourism tax number, email, postal zone,
                // city and contact number below follow the same pattern.
                xacsupInvoicem.EInvoiceRegSSTNumber_Supplier = acSupplier.EInvoiceRegSSTNumber;
                if (string.IsNullOrEmpty(xacsupInvoicem.EInvoiceRegSSTNumber_Supplier))
                {
                    xacsupInvoicem.EInvoiceRegSSTNumber_Supplier = "NA";
                }
                xacsupInvoicem.EInvoiceRegTourismTaxRegNumber_Supplier = acSupplier.EInvoiceRegTourismTaxRegNumber;
                if (string.IsNullOrEmpty(xacsupInvoicem.EInvoiceRegTourismTaxRegNumber_Supplier))
                {
                    //Default Supplier TTAX =  “NA”
                    xacsupInvoicem.EInvoiceRegTourismTaxRegNumber_Supplier = "NA";
                }
                xacsupInvoicem.EInvoiceRegEmail_Supplier = acSupplier.EInvoiceRegEmail;
                if (string.IsNullOrEmpty(xacsupInvoicem.EInvoiceRegEmail_Supplier))
                {
                    xacsupInvoicem.EInvoiceRegEmail_Supplier = "NA";
                }
                xacsupInvoicem.AcEInvoiceSupplierMSICID_Supplier = acSupplier.AcEInvoiceSupplierMSICID;// Fourth, use "00000".
                if (string.IsNullOrEmpty(xacsupInvoicem.AcEInvoiceSupplierMSICID_Supplier))
                {
                    xacsupInvoicem.AcEInvoiceSupplierMSICID_Supplier = "00000";
                }
                xacsupInvoicem.EInvoiceRegBusinessActivityDescription_Supplier = acSupplier.EInvoiceRegBusinessActivityDescription;// Third, use “Not Applicable”
                if (string.IsNullOrEmpty(xacsupInvoicem.EInvoiceRegBusinessActivityDescription_Supplier))
                {
                    xacsupInvoicem.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable";
                }
                // Address lines have no default and may stay null, while postal zone, city, state
                // and country each get one.
                xacsupInvoicem.EInvoiceAddressLine0_Supplier = acSupplier.EInvoiceAddressLine0;
                xacsupInvoicem.EInvoiceAddressLine1_Supplier = acSupplier.EInvoiceAddressLine1;
                xacsupInvoicem.EInvoiceAddressLine2_Supplier = acSupplier.EInvoiceAddressLine2;
                xacsupInvoicem.EInvoiceAddressPostalZone_Supplier = acSupplier.EInvoiceAddressPostalZone;
                if (string.IsNullOrEmpty(xacsupInvoicem.EInvoiceAddressPostalZone_Supplier))
                {
                    xacsupInvoicem.EInvoiceAddressPostalZone_Supplier = "NA"; //<BuildingName|StreetName|PostalZone|CityName[CountrySubentityCode]|Region + CityName, PostalZone(List))
                }
                xacsupInvoicem.EInvoiceAddressCityName_Supplier = acSupplier.EInvoiceAddressCityName;
                if (string.IsNullOrEmpty(xacsupInvoicem.EInvoiceAddressCityName_Supplier))
                {
                    xacsupInvoicem.EInvoiceAddressCityName_Supplier = "NA";//<BuildingName|StreetName|PostalZone|CityName|Region + CityName, PostalZone (List)
                }
                xacsupInvoicem.AcEInvoiceAddressStateID_Supplier = acSupplier.AcEInvoiceAddressStateID;
                if (string.IsNullOrEmpty(xacsupInvoicem.AcEInvoiceAddressStateID_Supplier))
                {
                    xacsupInvoicem.AcEInvoiceAddressStateID_Supplier = "17";//Fourth, use “17”
                }
                xacsupInvoicem.AcEInvoiceAddressCountryID_Supplier = acSupplier.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(xacsupInvoicem.AcEInvoiceAddressCountryID_Supplier))
                {
                    xacsupInvoicem.AcEInvoiceAddressCountryID_Supplier = "MYS";// Third, use “MYS”
                }
                xacsupInvoicem.EInvoiceRegContactNumber_Supplier = acSupplier.EInvoiceRegContactNumber;
                if (string.IsNullOrEmpty(xacsupInvoicem.EInvoiceRegContactNumber_Supplier))
                {
                    // Default Supplier Contact Number = “NA”
                    xacsupInvoicem.EInvoiceRegContactNumber_Supplier = "NA";
                }
            }
            //Supplier - End

            //Supplier (Use Snapshot Fields because transaction based setting) - Start
            else
            {
                // In the snapshot branch, a request field that is not null wins even when it is an
                // empty string. The empty-value default is then applied to the chosen value. For
                // example, an empty TIN in the request replaces a TIN held in the master and then
                // becomes the fixed default TIN.
                if (docHeader.EInvoiceRegName_Supplier != null)
                {
                    xacsupInvoicem.EInvoiceRegName_Supplier = docHeader.EInvoiceRegName_Supplier;
                }
                else
                {
                    xacsupInvoicem.EInvoiceRegName_Supplier = acSupplier.EInvoiceRegName;
                }

                if (docHeader.EInvoiceRegTIN_Supplier != null)
                {
                    xacsupInvoicem.EInvoiceRegTIN_Supplier = docHeader.EInvoiceRegTIN_Supplier;
                }
                else
                {
                    xacsupInvoicem.EInvoiceRegTIN_Supplier = acSupplier.EInvoiceRegTIN;
                }
                if (string.IsNullOrEmpty(xacsupInvoicem.EInvoiceRegTIN_Supplier))
                {
                    //Default Supplier TIN  = “EI00000000010”
                    xacsupInvoicem.EInvoiceRegTIN_Supplier = "EI00000000010";
                }

                if (docHeader.EInvoiceRegNumber_Supplier != null)
                {
                    xacsupInvoicem.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier;
                }
                else
                {
                    xacsupInvoicem.EInvoiceRegNumber_Supplier = acSupplier.EInvoiceRegNumber;
                }

                // This branch defaults the Malaysian flag to "Y" and the registration type to
                // "NRIC". The master branch above applies neither default.
                if (docHeader.EInvoiceSupplierIsMalaysian != null)
                {
                    xacsupInvoicem.EInvoiceSupplierIsMalaysian = docHeader.EInvoiceSupplierIsMalaysian;
                }
                else
                {
                    xacsupInvoicem.EInvoiceSupplierIsMalaysian = acSupplier.EInvoiceIsMalaysian;
                }
                if (string.IsNullOrEmpty(xacsupInvoicem.EInvoiceSupplierIsMalaysian))
                {
                    xacsupInvoicem.EInvoiceSupplierIsMalaysian = "Y";
                }

                if (docHeader.EInvoiceSupplierRegType != null)
                {
                    xacsupInvoicem.EInvoiceSupplierRegType = docHeader.EInvoiceSupplierRegType;
                }
                else
                {
                    xacsupInvoicem.EInvoiceSupplierRegType = acSupplier.EInvoiceRegType;
                }
                if (string.IsNullOrEmpty(xacsupInvoicem.EInvoiceSupplierRegType))
                {
                    xacsupInvoicem.EInvoiceSupplierRegType = "NRIC";
                }

                if (docHeader.EInvoiceRegNumber_Supplier != null)
                {
                    xacsupInvoicem.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier;
                }
                else
                {
                    xacsupInvoicem.EInvoiceRegNumber_Supplier = acSupplier.EInvoiceRegNumber;
                }

                // In this branch the per-type number always equals the general registration
                // number. Separate per-type values from the master are not read.
                if (xacsupInvoicem.EInvoiceSupplierRegType == "NRIC")
                {
                    xacsupInvoicem.EInvoiceSupplierRegNumber_NRIC = xacsupInvoicem.EInvoiceRegNumber_Supplier;
                }
                else if (xacsupInvoicem.EInvoiceSupplierRegType == "BRN")
                {
                    xacsupInvoicem.EInvoiceSupplierRegNumber_BRN = xacsupInvoicem.EInvoiceRegNumber_Supplier;
                }
                else if (xacsupInvoicem.EInvoiceSupplierRegType == "PASSPORT")
                {
                    xacsupInvoicem.EInvoiceSupplierRegNumber_PASSPORT = xacsupInvoicem.EInvoiceRegNumber_Supplier;
                }
                else if (xacsupInvoicem.EInvoiceSupplierRegType == "ARMY")
                {
                    xacsupInvoicem.EInvoiceSupplierRegNumber_ARMY = xacsupInvoicem.EInvoiceRegNumber_Supplier;
                }


                // The same rule applies here: a request value that is not null, even an empty one,
                // replaces the master value before the "NA" default is applied.
                if (docHeader.EInvoiceRegSSTNumber_Supplier != null)
                {
                    xacsupInvoicem.EInvoiceRegSSTNumber_Supplier = docHeader.EInvoiceRegSSTNumber_Supplier;
                }
                else
                {
                    xacsupInvoicem.EInvoiceRegSSTNumber_Supplier = acSupplier.EInvoiceRegSSTNumber;
                }
                if (string.IsNullOrEmpty(xacsupInvoicem.EInvoiceRegSSTNumber_Supplier))
                {
                    xacsupInvoicem.EInvoiceRegSSTNumber_Supplier = "NA";
                }

                if (docHeader.EInvoiceRegTourismTaxRegNumber_Supplier != null)
                {
                    xacsupInvoicem.EInvoiceRegTourismTaxRegNumber_Supplier = docHeader.EInvoiceRegTourismTaxRegNumber_Supplier;
                }
                else
                {
                    xacsupInvoicem.EInvoiceRegTourismTaxRegNumber_Supplier = acSupplier.EInvoiceRegTourismTaxRegNumber;
                }
                if (string.IsNullOrEmpty(xacsupInvoicem.EInvoiceRegTourismTaxRegNumber_Supplier))
                {
                    xacsupInvoicem.EInvoiceRegTourismTaxRegNumber_Supplier = "NA";
                }

                if (docHeader.EInvoiceRegEmail_Supplier != null)
                {
                    xacsupInvoicem.EInvoiceRegEmail_Supplier = docHeader.EInvoiceRegEmail_Supplier;
                }
                else
                {
                    xacsupInvoicem.EInvoiceRegEmail_Supplier = acSupplier.EInvoiceRegEmail;
                }
                if (string.IsNullOrEmpty(xacsupInvoicem.EInvoiceRegEmail_Supplier))
                {
                    xacsupInvoicem.EInvoiceRegEmail_Supplier = "NA";
                }

                // An MSIC code sent as an empty string ends as "00000", even when the master holds
                // a code.
                if (docHeader.AcEInvoiceSupplierMSICID_Supplier != null)
                {
                    xacsupInvoicem.AcEInvoiceSupplierMSICID_Supplier = docHeader.AcEInvoiceSupplierMSICID_Supplier;
                }
                else
                {
                    xacsupInvoicem.AcEInvoiceSupplierMSICID_Supplier = acSupplier.AcEInvoiceSupplierMSICID;// Fourth, use "00000".
                }
                if (string.IsNullOrEmpty(xacsupInvoicem.AcEInvoiceSupplierMSICID_Supplier))
                {
                    xacsupInvoicem.AcEInvoiceSupplierMSICID_Supplier = "00000";
                }

                // A description sent as an empty string ends as "Not Applicable", even when the
                // master holds one.
                if (docHeader.EInvoiceRegBusinessActivityDescription_Supplier != null)
                {
                    xacsupInvoicem.EInvoiceRegBusinessActivityDescription_Supplier = docHeader.EInvoiceRegBusinessActivityDescription_Supplier;
                }
                else
                {
                    xacsupInvoicem.EInvoiceRegBusinessActivityDescription_Supplier = acSupplier.EInvoiceRegBusinessActivityDescription;// Third, use “Not Applicable”
                }

                if (string.IsNullOrEmpty(xacsupInvoicem.EInvoiceRegBusinessActivityDescription_Supplier))
                {
                    xacsupInvoicem.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable";
                }

                // Only Line0 decides the source. If Line0 is given, Lines 1 and 2 come from the
                // request even when they are null.
                if (docHeader.EInvoiceAddressLine0_Supplier != null)
                {
                    xacsupInvoicem.EInvoiceAddressLine0_Supplier = docHeader.EInvoiceAddressLine0_Supplier;
                    xacsupInvoicem.EInvoiceAddressLine1_Supplier = docHeader.EInvoiceAddressLine1_Supplier;
                    xacsupInvoicem.EInvoiceAddressLine2_Supplier = docHeader.EInvoiceAddressLine2_Supplier;
                }
                else
                {
                    xacsupInvoicem.EInvoiceAddressLine0_Supplier = acSupplier.EInvoiceAddressLine0;
                    xacsupInvoicem.EInvoiceAddressLine1_Supplier = acSupplier.EInvoiceAddressLine1;
                    xacsupInvoicem.EInvoiceAddressLine2_Supplier = acSupplier.EInvoiceAddressLine2;
                }


                // Postal zone, city, state, country and contact number each follow the same order:
                // a non-null request value first, then the master value, then the fixed default.
                if (docHeader.EInvoiceAddressPostalZone_Supplier != null)
                {
                    xacsupInvoicem.EInvoiceAddressPostalZone_Supplier = docHeader.EInvoiceAddressPostalZone_Supplier;
                }
                else
                {
                    xacsupInvoicem.EInvoiceAddressPostalZone_Supplier = acSupplier.EInvoiceAddressPostalZone;
                }
                if (string.IsNullOrEmpty(xacsupInvoicem.EInvoiceAddressPostalZone_Supplier))
                {
                    xacsupInvoicem.EInvoiceAddressPostalZone_Supplier = "NA"; //<BuildingName|StreetName|PostalZone|CityName[CountrySubentityCode]|Region + CityName, PostalZone(List))
                }

                if (docHeader.EInvoiceAddressCityName_Supplier != null)
                {
                    xacsupInvoicem.EInvoiceAddressCityName_Supplier = docHeader.EInvoiceAddressCityName_Supplier;
                }
                else
                {
                    xacsupInvoicem.EInvoiceAddressCityName_Supplier = acSupplier.EInvoiceAddressCityName;
                }
                if (string.IsNullOrEmpty(xacsupInvoicem.EInvoiceAddressCityName_Supplier))
                {
                    xacsupInvoicem.EInvoiceAddressCityName_Supplier = "NA";//<BuildingName|StreetName|PostalZone|CityName|Region + CityName, PostalZone (List)
                }

                if (docHeader.AcEInvoiceAddressStateID_Supplier != null)
                {
                    xacsupInvoicem.AcEInvoiceAddressStateID_Supplier = docHeader.AcEInvoiceAddressStateID_Supplier;
                }
                else
                {
                    xacsupInvoicem.AcEInvoiceAddressStateID_Supplier = acSupplier.AcEInvoiceAddressStateID;
                }
                if (string.IsNullOrEmpty(xacsupInvoicem.AcEInvoiceAddressStateID_Supplier))
                {
                    xacsupInvoicem.AcEInvoiceAddressStateID_Supplier = "17";//Fourth, use “17”
                }

                if (docHeader.AcEInvoiceAddressCountryID_Supplier != null)
                {
                    xacsupInvoicem.AcEInvoiceAddressCountryID_Supplier = docHeader.AcEInvoiceAddressCountryID_Supplier;
                }
                else
                {
                    xacsupInvoicem.AcEInvoiceAddressCountryID_Supplier = acSupplier.AcEInvoiceAddressCountryID;
                }
                if (string.IsNullOrEmpty(xacsupInvoicem.AcEInvoiceAddressCountryID_Supplier))
                {
                    xacsupInvoicem.AcEInvoiceAddressCountryID_Supplier = "MYS";// Third, use “MYS”
                }


                if (docHeader.EInvoiceRegContactNumber_Supplier != null)
                {
                    xacsupInvoicem.EInvoiceRegContactNumber_Supplier = docHeader.EInvoiceRegContactNumber_Supplier;
                }
                else
                {
                    xacsupInvoicem.EInvoiceRegContactNumber_Supplier = acSupplier.EInvoiceRegContactNumber;
                }
                if (string.IsNullOrEmpty(xacsupInvoicem.EInvoiceRegContactNumber_Supplier))
                {
                    // Default Supplier Contact Number = “NA”
                    xacsupInvoicem.EInvoiceRegContactNumber_Supplier = "NA";
                }
            }
            //Supplier (Use Snapshot Fields because transaction based setting) - End

            //Company - Start
            xacsupInvoicem.EInvoiceRegName_Buyer = acCompany.EInvoiceRegName;
            // Buyer fields copy the company record as it stands, with no defaults for blank
            // values, unlike the supplier fields above.
            xacsupInvoicem.EInvoiceRegTIN_Buyer = acCompany.EInvoiceRegTIN;
            xacsupInvoicem.EInvoiceRegNumber_Buyer = acCompany.EInvoiceRegNumber;
            xacsupInvoicem.EInvoiceBuyerIsMalaysian = acCompany.EInvoiceIsMalaysian;
            xacsupInvoicem.EInvoiceBuyerRegType = acCompany.EInvoiceRegType;
            // All four per-type buyer numbers are copied, whatever the company's registration type
            // is.
            xacsupInvoicem.EInvoiceBuyerRegNumber_NRIC = acCompany.EInvoiceRegNumber_NRIC;
            xacsupInvoicem.EInvoiceBuyerRegNumber_PASSPORT = acCompany.EInvoiceRegNumber_PASSPORT;
            xacsupInvoicem.EInvoiceBuyerRegNumber_BRN = acCompany.EInvoiceRegNumber_BRN;
            xacsupInvoicem.EInvoiceBuyerRegNumber_ARMY = acCompany.EInvoiceRegNumber_ARMY;
            xacsupInvoicem.EInvoiceRegSSTNumber_Buyer = acCompany.EInvoiceRegSSTNumber;
            xacsupInvoicem.EInvoiceRegEmail_Buyer = acCompany.EInvoiceRegEmail;
            xacsupInvoicem.EInvoiceAddressLine0_Buyer = acCompany.EInvoiceAddressLine0;
            xacsupInvoicem.EInvoiceAddressLine1_Buyer = acCompany.EInvoiceAddressLine1;
            xacsupInvoicem.EInvoiceAddressLine2_Buyer = acCompany.EInvoiceAddressLine2;
            xacsupInvoicem.EInvoiceAddressPostalZone_Buyer = acCompany.EInvoiceAddressPostalZone;
            xacsupInvoicem.EInvoiceAddressCityName_Buyer = acCompany.EInvoiceAddressCityName;
            xacsupInvoicem.AcEInvoiceAddressStateID_Buyer = acCompany.AcEInvoiceAddressStateID;
            xacsupInvoicem.AcEInvoiceAddressCountryID_Buyer = acCompany.AcEInvoiceAddressCountryID;
            xacsupInvoicem.EInvoiceRegContactNumber_Buyer = acCompany.EInvoiceRegContactNumber;
            //Company - End

            // Initialize EInvoice EInvoice Version
            var EInvoiceDataSet = helper.InitEInvoiceData(acCompanyID);
            // When no e-invoice data set is returned for the company, the version falls back to
            // "1.0".
            if (EInvoiceDataSet != null)
            {
                xacsupInvoicem.EInvoiceVersion = EInvoiceDataSet.EInvoiceVersion;
            }
            else
            {
                xacsupInvoicem.EInvoiceVersion = "1.0";
            }

            // The e-invoice document number is the internal invoice ID, not the supplier's invoice
            // number.
            xacsupInvoicem.EInvoiceDocumentNumber = xacsupInvoicem.AcSupInvoiceMID;
            // The original validation UUID, the cancel reason and the issuer signature start empty
            // on a new invoice.
            xacsupInvoicem.EInvoiceValidationUUID_Original = string.Empty;
            xacsupInvoicem.EInvoiceCancelReason = string.Empty;
            xacsupInvoicem.EInvoiceDate = docHeader.DocumentDate.Date;
            // The e-invoice timestamp pairs the document's date with the server's current time of
            // day.
            xacsupInvoicem.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(System.DateTime.Now.TimeOfDay);
            xacsupInvoicem.EInvoiceIssuerDigitalSignature = string.Empty;
            // The e-invoice currency comes from acSupplier, the helper's record. The header's
            // AcCurrencyID came from the earlier acsupplier lookup.
            xacsupInvoicem.AcEInvoiceCurrencyID = acSupplier.AcCurrencyID;
            xacsupInvoicem.EInvoiceCurrencyRate = 1;
            xacsupInvoicem.AcEInvoiceBillingFrequencyID = null;
            xacsupInvoicem.EInvoiceBillingPeriodStartDate = null;
            xacsupInvoicem.EInvoiceBillingPeriodEndDate = null;
            // Every flow branch above sets this field, so the coalesce only turns a null into an
            // empty string and keeps any value already set.
            xacsupInvoicem.AcEInvoiceItemTaxTypeID_Document = xacsupInvoicem.AcEInvoiceItemTaxTypeID_Document ?? string.Empty;
            xacsupInvoicem.EInvoiceDocumentTaxAmountPerTaxType = 0;
            xacsupInvoicem.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0;
            xacsupInvoicem.EInvoiceDocumentTaxExemptionDetails = null;
            xacsupInvoicem.EInvoiceDocumentAmountExemptedFromTax = 0;
            xacsupInvoicem.EInvoiceTotalFeeChargeAmount = 0;
            // With currency rate 1 and no GST, these totals equal the document totals. For
            // example, items of 100.03 with a cent balance of -0.03 give a payable amount of
            // 100.00.
            xacsupInvoicem.EInvoiceRoundingAmount = xacsupInvoicem.DocumentLocalCentBalance;// Document EInvoice Rounding Amount = Document CentBalance
            xacsupInvoicem.EInvoiceTotalTaxAmount = xacsupInvoicem.DocumentItemGSTAmount;// Document EInvoice Total Tax Amount = Doc GST Amount
            xacsupInvoicem.EInvoiceTotalNetAmount = xacsupInvoicem.DocumentItemTotalPriceWithoutGST; // Document EInvoice Total Net Amount = Doc Net Amount
            // DocumentDiscountAmount is always zero, so the total excluding tax equals the item
            // total.
            xacsupInvoicem.EInvoiceTotalExcludingTax = xacsupInvoicem.DocumentItemTotalPriceWithoutGST - xacsupInvoicem.DocumentDiscountAmount; // Document EInvoice Total Excl Tax = Doc Net Amount - Doc Discount Amount
            // GST is zero, so the total including tax equals the total excluding tax.
            xacsupInvoicem.EInvoiceTotalIncludingTax = xacsupInvoicem.EInvoiceTotalExcludingTax + xacsupInvoicem.DocumentItemGSTAmount;//Document EInvoice Total Incl Tax = Doc EInvoice Total Excl Tax + Doc Item GST Amount
            // The payable amount includes the cent balance and the tax totals do not. So payable
            // minus the total including tax always equals the rounding amount.
            xacsupInvoicem.EInvoiceTotalPayableAmount = xacsupInvoicem.DocumentFinalAmount; // Document EInvoice Payable Amount = Doc Final Amount
            xacsupInvoicem.AcEInvoicePaymentModeID = null;
            xacsupInvoicem.EInvoiceSupplierBankAccountNumber = null;
            xacsupInvoicem.EInvoicePaymentTerms = null;
            xacsupInvoicem.EInvoicePrePaymentAmount = 0;
            xacsupInvoicem.EInvoicePrePaymentDate = null;
            xacsupInvoicem.EInvoicePrePaymentDateTime = null;
            xacsupInvoicem.EInvoicePrePaymentReferenceNumber = null;
            xacsupInvoicem.EInvoiceBillReferenceNumber = null;
            // The shipping recipient is marked not applicable and billing is the same as shipping.
            // Every recipient field is therefore null, except the fixed Malaysian flag and
            // registration type.
            xacsupInvoicem.EInvoiceIsShippingRecipientApplicable = "N";
            xacsupInvoicem.EInvoiceIsBillingSameAsShipping = "Y";
            xacsupInvoicem.EInvoiceShippingRecipientName = null;
            xacsupInvoicem.EInvoiceShippingRecipientAddressLine0 = null;
            xacsupInvoicem.EInvoiceShippingRecipientAddressLine1 = null;
            xacsupInvoicem.EInvoiceShippingRecipientAddressLine2 = null;
            xacsupInvoicem.EInvoiceShippingRecipientAddressPostalZone = null;
            xacsupInvoicem.EInvoiceShippingRecipientAddressCityName = null;
            xacsupInvoicem.AcEInvoiceAddressStateID_ShippingRecipient = null;
            xacsupInvoicem.AcEInvoiceAddressCountryID_ShippingRecipient = null;
            xacsupInvoicem.EInvoiceShippingRecipientTIN = null;
            xacsupInvoicem.EInvoiceShippingRecipientRegNumber = null;
            xacsupInvoicem.EInvoiceShippingRecipientIsMalaysian = "Y";
            xacsupInvoicem.EInvoiceShippingRecipientRegType = "BRN";
            xacsupInvoicem.EInvoiceShippingRecipientRegNumber_NRIC = null;
            xacsupInvoicem.EInvoiceShippingRecipientRegNumber_PASSPORT = null;
            xacsupInvoicem.EInvoiceShippingRecipientRegNumber_BRN = null;
            xacsupInvoicem.EInvoiceShippingRecipientRegNumber_ARMY = null;
            xacsupInvoicem.EInvoiceCustomsFormReferenceNumber = null;
            xacsupInvoicem.EInvoiceIncoterms = null;
            xacsupInvoicem.EInvoiceFreeTradeAgreement = null;
            xacsupInvoicem.EInvoiceAuthorisationNumberForCertifiedExporter = null;
            xacsupInvoicem.EInvoiceCustomsFormNo2ReferenceNumber = null;
            // Additional discounts, fees and other charges are all zero or disabled.
            xacsupInvoicem.EInvoiceAdditionalDiscountAmount = 0;
            xacsupInvoicem.EInvoiceAdditionalFeeAmount = 0;
            xacsupInvoicem.EInvoiceOtherChargesIsEnabled = "N";
            xacsupInvoicem.EInvoiceOtherChargesAmount = 0;
            xacsupInvoicem.EInvoiceOtherChargesReason = null;

            //-----------------------------------------------------------------------------------
            // AcSupInvoiceD
            //-----------------------------------------------------------------------------------
            foreach (var detRow in docDetail)
            {
                // A null MatchIsActive becomes "N" so the Y/N check below always runs for it. An
                // empty string is left as it is and skips the check.
                if (detRow.MatchIsActive == null) { detRow.MatchIsActive = "N"; }
                // Null match type and document number become empty strings, so the match lookup
                // and the copies into the detail row never get null for them.
                if (detRow.MatchType == null) { detRow.MatchType = ""; }
                if (detRow.MatchDocumentNo == null) { detRow.MatchDocumentNo = ""; }

                // Holds the stock view row for this line. The query below replaces it unless both
                // stock and UOM are empty.
                List<Acvw_AcStockCompany> acstockcompany = new List<Acvw_AcStockCompany>();
                // A line with both stock and UOM blank gets an empty placeholder row. It has no
                // serial flag, so neither serial check applies, the accounts fall back to the
                // company settings, and the tax type and classification come from the request line
                // or the fixed defaults.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany dummy = new Acvw_AcStockCompany();
                    acstockcompany.Add(dummy);
                }
                else
                {
                    //AcStockID + AcStockUOMID must be the key to retrieve accurate information
                    IDbDataParameter paramStockID = Db.CreateParam("AcStockID", detRow.AcStockID, System.Data.DbType.String);
                    // paramacCompanyID is the parameter object built for the settings query. It is
                    // reused on every line to limit the view to the invoice's company.
                    IDbDataParameter paramUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, System.Data.DbType.String);
                    // The selected columns supply the serial flag, the barcode, the line's sales
                    // and return accounts, and the e-invoice tax type and classification.
                    acstockcompany = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, StockIsSerialNumber, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { paramacCompanyID, paramStockID, paramUOMID });
                }

                if (acstockcompany.Count == 0)
                {
                    // A line whose stock and UOM pair is not found for the company throws here.
                    // This keeps the acstockcompany[0] reads below from indexing an empty list.
                    customValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        // foreach gives each iteration its own detRow, so a rule added for one
                        // line keeps reporting that line's stock and UOM after the loop moves on.
                        context.AddFailure(new FluentValidation.Results.ValidationFailure(
                                    context.ParentContext.PropertyChain.BuildPropertyName("IsExists"),
                                    $"Stock not exists. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}",
                                    docHeader.AcSupInvoiceMID,
                                    "RecordNotExists")
                        );
                    });
                    validationResult = customValidator.Validate(request.SupplierInvoice);
                    if (!validationResult.IsValid)
                    {
                        throw validationResult.ToException();
                    }
                }



                if (acstockcompany[0].StockIsSerialNumber == "Y")
                {
                    // This rule runs when Validate is called, not when it is added. It requires
                    // exactly one serial per unit, for example ItemQuantity 3 needs 3 serials.
                    customValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        // A fractional or negative ItemQuantity can never equal a serial count, so
                        // such a line of serial stock always fails this rule.
                        if (detRow.AcSupInvoiceDSerialSimple == null || detRow.AcSupInvoiceDSerialSimple.Count != detRow.ItemQuantity)
                        {
                            string message = "";
                            if (detRow.AcSupInvoiceDSerialSimple == null)
                            {
                                // A missing serial list gets its own message. A list of the wrong
                                // size reports both counts, for example 2 serials against
                                // ItemQuantity 3.
                                message = "Is Serial Number Stock. Stock ID: " + detRow.AcStockID + "; UOM ID: " + detRow.AcStockUOMID + ". Please add AcSupInvoiceDSerialSimple.";
                            }
                            else
                            {
                                message = $"The count of serial numbers ({detRow.AcSupInvoiceDSerialSimple.Count}) must be equal to the ItemQuantity ({detRow.ItemQuantity}). Stock ID: {detRow.AcStockID}; UOM ID: {detRow.AcStockUOMID}.";
                            }

                            // The missing-list and wrong-count cases share the error code
                            // SerialNumberMismatch and the property name SerialStock. Only the
                            // message tells them apart.
                            context.AddFailure(new FluentValidation.Results.ValidationFailure(
                                context.ParentContext.PropertyChain.BuildPropertyName("SerialStock"),
                                message,
                                docHeader.AcSupInvoiceMID,
                                "SerialNumberMismatch"));
                        }
                    });
                }


                // Non-serial stock may send a null or empty serial list, and only a list with
                // entries is rejected. A flag other than Y or N skips both serial checks,
                // including the null flag on a blank line's placeholder row.
                if (acstockcompany[0].StockIsSerialNumber == "N")
                {
                    if (detRow.AcSupInvoiceDSerialSimple != null)
                    {
                        if (detRow.AcSupInvoiceDSerialSimple.Any())
                        {
                            customValidator.RuleFor(r => r).Custom((r, context) =>
                            {
                                // The error code is the phrase "Unnecessary
                                // AcSupInvoiceDSerialSimple", with spaces, unlike the single-word
                                // codes used elsewhere.
                                context.AddFailure(new FluentValidation.Results.ValidationFailure(
                                    context.ParentContext.PropertyChain.BuildPropertyName("SerialStock"),
                                    $"Is not Serial Number Stock . Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}",
                                    docHeader.AcSupInvoiceMID,
                                    "Unnecessary AcSupInvoiceDSerialSimple")
                                );
                            });
                        }
                    }
                }

                //Auto Match Scenario
                if ((!string.IsNullOrEmpty(detRow.MatchIsActive)))
                {
                    // Only uppercase Y and N pass, so "y" or "yes" adds an Invalid_YN failure. An
                    // N line skips the match lookup.
                    if (detRow.MatchIsActive != "Y" && detRow.MatchIsActive != "N")
                    {
                        customValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            context.AddFailure(new FluentValidation.Results.ValidationFailure(

                                        context.ParentContext.PropertyChain.BuildPropertyName("MatchIsActive"),
                                        $"MatchIsActive value provided must be Y/N. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}",
                                        docHeader.AcSupInvoiceMID,
                                        "Invalid_YN")
                            );
                        });

                    }
                    else if (detRow.MatchIsActive == "Y")
                    {
                        // The match source must exist, and its remaining balance must cover this
                        // line's quantity. Otherwise the line is rejected before anything is
                        // saved.
                        var docStockMatchInfo = Db.SqlList<DocumentStockMatchInfo>("EXEC dbo.pfGetDocumentStockMatchInfo @MatchType, @MatchDocumentNo, @MatchItemNo",
                                                                                        new
                                                                                        {
                                                                                            @MatchType = detRow.MatchType,
                                                                                            @MatchDocumentNo = detRow.MatchDocumentNo,
                                                                                            @MatchItemNo = detRow.MatchItemNo
                                                                                        }
                            );

                        // Only the first row the procedure returns is compared. An empty result
                        // means the match source was not found.
                        if (docStockMatchInfo.Count > 0)
                        {
                            // A line quantity equal to the balance is allowed. Only a quantity
                            // above the balance fails, for example 10 against a balance of 8.
                            if (docStockMatchInfo[0].ItemBalanceQuantity < detRow.ItemQuantity)
                            {
                                customValidator.RuleFor(r => r).Custom((r, context) =>
                                {
                                    // n4 prints four decimals with group separators in the server
                                    // culture. Under an English culture, a quantity of 10 against
                                    // a balance of 8 shows as 10.0000 and 8.0000.
                                    context.AddFailure(new FluentValidation.Results.ValidationFailure(

                                                context.ParentContext.PropertyChain.BuildPropertyName("QuantityOvermatched"),
                                                $"Quantity overmatched. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}. Quantity: {detRow.ItemQuantity:n4}; Quantity Available for Matching: {docStockMatchInfo[0].ItemBalanceQuantity:n4}",
                                                docHeader.AcSupInvoiceMID,
                                                "QuantityOvermatched")
                                    );
                                });

                            }

                        }
                        else
                        {
                            customValidator.RuleFor(r => r).Custom((r, context) =>
                            {
                                // The message carries the match type and document number as sent,
                                // after nulls were turned into empty strings at the top of the
                                // loop.
                                context.AddFailure(new FluentValidation.Results.ValidationFailure(

                                            context.ParentContext.PropertyChain.BuildPropertyName("MatchInfoNotFound"),
                                            $"Match document not exists. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}. Quantity: {detRow.ItemQuantity:n4}. Match Document Type: {detRow.MatchType}; Match Document Number {detRow.MatchDocumentNo}",
                                            docHeader.AcSupInvoiceMID,
                                            "RecordNotExists")
                                );
                            });
                        }
                    }
                }

                // This validates once per line, so processing stops at the first line with a
                // failure. Lines after it are not looked up.
                validationResult = customValidator.Validate(request.SupplierInvoice);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }

                var detailRow = new AcSupInvoiceD();
                // Each line gets a new GUID as its row ID and is tied to the header through
                // AcSupInvoiceMID.
                detailRow.AcSupInvoiceDID = Guid.NewGuid().ToString();
                detailRow.AcSupInvoiceMID = xacsupInvoicem.AcSupInvoiceMID;
                detailRow.ItemNo = detRow.ItemNo;
                // The display sequence copies ItemNo, so lines show in the order of their item
                // numbers.
                detailRow.ItemDisplaySeq = detRow.ItemNo;
                detailRow.AcCompanyID = acCompanyID;
                detailRow.AcStockID = detRow.AcStockID;
                detailRow.AcLocationID = docHeader.AcLocationID;
                detailRow.AcStockUOMID = detRow.AcStockUOMID;
                detailRow.ItemUnitPrice = detRow.ItemUnitPrice;
                // The quantity is stored as sent. Its sign decides the posting account further
                // down.
                detailRow.ItemQuantity = detRow.ItemQuantity;
                detailRow.ItemGrossTotal = detRow.ItemGrossTotal;
                detailRow.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                detailRow.ItemDiscountAmount = detRow.ItemDiscountAmount;
                detailRow.ItemTotalPrice = detRow.ItemTotalPrice;
                // With the rate at 1, every local amount on the line equals the document amount.
                detailRow.ItemCurrencyRate = 1;
                detailRow.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                detailRow.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                detailRow.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                detailRow.ItemRemark1 = detRow.ItemRemark1;
                detailRow.ItemRemark2 = "";
                // These match fields are placeholders. They are overwritten from the request line
                // further down, before the row is added to detList.
                detailRow.MatchIsActive = "N";
                detailRow.MatchType = "";
                detailRow.MatchDocumentNo = "";
                detailRow.MatchItemNo = 0;
                detailRow.CreateBy = createby;
                detailRow.CreateDate = System.DateTime.Now;
                detailRow.EditBy = createby;
                detailRow.EditDate = System.DateTime.Now;
                detailRow.Stamp = 0;
                detailRow.AcTaxID = "";
                // The line is marked GST-inclusive at 0 percent, so the with-GST and without-GST
                // prices and totals below all hold the same request values.
                detailRow.ItemIsGSTInclusive = "Y";
                detailRow.ItemIsCapitalGoods = "N";
                detailRow.ItemGSTPercent = 0;
                detailRow.ItemUnitPriceInput = detRow.ItemUnitPrice;
                detailRow.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                detailRow.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                detailRow.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                detailRow.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                detailRow.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                detailRow.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                detailRow.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                detailRow.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                detailRow.ItemGSTAmount = 0;
                detailRow.ItemLocalGSTAmount = 0;
                detailRow.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                detailRow.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                detailRow.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                detailRow.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                detailRow.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                detailRow.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                // Negative quantities post to the sales-return account. Zero and positive
                // quantities post to the sales account. The stock-level account is used first,
                // then the company default.
                if (detRow.ItemQuantity < 0)
                {
                    // For example, a line of quantity -2 whose stock has no return account posts
                    // to the company's AccountNoSalesReturn.
                    if (!string.IsNullOrEmpty(acstockcompany[0].AccountNoSalesReturn))
                    {
                        detailRow.AccountNoItem = acstockcompany[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        detailRow.AccountNoItem = accompanysystemsetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(acstockcompany[0].AccountNoSales))
                    {
                        detailRow.AccountNoItem = acstockcompany[0].AccountNoSales;
                    }
                    else
                    {
                        detailRow.AccountNoItem = accompanysystemsetting[0].AccountNoSales;
                    }
                }
                // Both GST account fields take the output-control account, even though the GST
                // amounts are zero.
                detailRow.AccountNoGST = accompanysystemsetting[0].AccountNoGSTOutputControl;
                detailRow.AccountNoGST_SRCA_C = accompanysystemsetting[0].AccountNoGSTOutputControl; //for SST
                detailRow.AcAccountDepartmentID = accompanysystemsetting[0].AcAccountDepartmentID;
                // Department and job repeat the header's values from the company settings.
                detailRow.AcAccountJobID = accompanysystemsetting[0].AcAccountJobID;
                detailRow.AcTariffID = "";

                //-----------------------------------------------------------------------------------
                // E-Invoice Details
                //-----------------------------------------------------------------------------------
                detailRow.StockBarcode = acstockcompany[0].StockBarcode;
                detailRow.ItemRemark3 = "";
                // The e-invoice description is capped at 300 characters of ItemRemark1.
                detailRow.EInvoiceItemDescription = detRow.ItemRemark1.Length <= 300 ? detRow.ItemRemark1 : detRow.ItemRemark1.Substring(0, 300);
                // E-invoice line values repeat the without-GST amounts, with tax rate and tax
                // amount both at zero.
                detailRow.EInvoiceItemUnitPrice = detailRow.ItemUnitPriceWithoutGST;
                detailRow.EInvoiceItemTaxRate = 0;
                detailRow.EInvoiceItemTaxAmount = 0;
                detailRow.EInvoiceItemSubTotal = detailRow.ItemGrossTotalWithoutGST;
                detailRow.EInvoiceItemTotalExcludingTax = detailRow.ItemTotalPriceWithoutGST;
                // A negative quantity is passed to the e-invoice quantity unchanged.
                detailRow.EInvoiceItemQuantity = detRow.ItemQuantity;
                // The e-invoice measurement is the UOM ID cut to at most 5 characters.
                detailRow.EInvoiceItemMeasurement = detRow.AcStockUOMID.Length <= 5 ? detRow.AcStockUOMID : detRow.AcStockUOMID.Substring(0, 5);
                // The e-invoice discount is the request line's discount amount, the same value
                // stored on the line.
                detailRow.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;
                // The stock's value wins, then the request line's value, then the fixed default.
                // An empty string from the stock row counts as a value and is kept.
                detailRow.AcEInvoiceItemTaxTypeID = acstockcompany?.FirstOrDefault()?.AcEInvoiceItemTaxTypeID ?? detRow?.AcEInvoiceItemTaxTypeID ?? "06";
                // The classification follows the same order as the tax type: stock row, then
                // request line, then fixed default. On a blank line's placeholder row both stock
                // values are null, so the request line decides.
                detailRow.AcEInvoiceItemClassificationID = acstockcompany?.FirstOrDefault()?.AcEInvoiceItemClassificationID ?? detRow?.AcEInvoiceItemClassificationID ?? "022";

                // MatchIsActive was set to "N" at the top of the loop if it was null, so only an
                // empty string reaches the else branch.
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    detailRow.MatchIsActive = detRow.MatchIsActive;
                }
                else
                {
                    detailRow.MatchIsActive = "N";
                }

                // Type and document number were set to empty at the top of the loop if null, so
                // these branches keep whatever the request sent.
                if (!string.IsNullOrEmpty(detRow.MatchType))
                {
                    detailRow.MatchType = detRow.MatchType;
                }
                else
                {
                    detailRow.MatchType = "";
                }
                if (!string.IsNullOrEmpty(detRow.MatchDocumentNo))
                {
                    detailRow.MatchDocumentNo = detRow.MatchDocumentNo;
                }
                else
                {
                    detailRow.MatchDocumentNo = "";
                }
                // MatchItemNo is copied even when matching is off.
                detailRow.MatchItemNo = detRow.MatchItemNo;
                // The row is only queued here. Nothing is written until the transaction below.
                detList.Add(detailRow);


                //-----------------------------------------------------------------------------------
                // AcSupInvoiceDSerial
                //-----------------------------------------------------------------------------------
                if (detRow.AcSupInvoiceDSerialSimple != null)
                {
                    // Each serial row has quantity 1, so for serial stock the rows of one line add
                    // up to its quantity. For example, ItemQuantity 3 with three serials gives
                    // three rows. A non-serial line with an empty list adds none.
                    foreach (var serialrow in detRow.AcSupInvoiceDSerialSimple)
                    {
                        // Each serial first reruns all rules collected so far. The serials are
                        // only built after the line has passed validation.
                        validationResult = customValidator.Validate(request.SupplierInvoice);
                        if (!validationResult.IsValid)
                        {
                            throw validationResult.ToException();
                        }

                        // Serial rows share their line's ItemNo, and the response uses it to group
                        // them back under their line.
                        var detailserialRow = new AcSupInvoiceDSerial()
                        {
                            AcSupInvoiceDSerialID = Guid.NewGuid().ToString(),
                            AcSupInvoiceMID = xacsupInvoicem.AcSupInvoiceMID,
                            ItemNo = detRow.ItemNo,
                            ItemDisplaySeq = detRow.ItemNo,
                            AcCompanyID = acCompanyID,
                            AcStockID = detRow.AcStockID,
                            AcStockUOMID = detRow.AcStockUOMID,
                            StockSerialNumber = serialrow.StockSerialNumber,
                            ItemQuantity = 1,
                            ItemRemark1 = detRow.ItemRemark1,
                            ItemRemark2 = "",
                            CreateBy = createby,
                            CreateDate = System.DateTime.Now,
                            EditBy = createby,
                            EditDate = System.DateTime.Now,
                            Stamp = 0,
                            MatchIsActive = "N",
                            MatchItemNo = 0
                        };
                        deSerialtList.Add(detailserialRow);
                    }
                }
            }

            // The header, lines and serials are saved together or not at all. The posting
            // procedures below run only after this commit and outside the transaction.
            using (IDbTransaction trans = Db.OpenTransaction())
            {
                try
                {
                    // The header is saved first, then every line, then every serial. A failure at
                    // any row rolls back everything this transaction has saved.
                    Db.Save(xacsupInvoicem);

                    foreach (AcSupInvoiceD gridData in detList)
                    {
                        Db.Save(gridData);
                    }

                    foreach (AcSupInvoiceDSerial gridData in deSerialtList)
                    {
                        Db.Save(gridData);
                    }

                    // After the commit the rows stay stored, even if a posting step below fails.
                    trans.Commit();

                }
                catch (Exception ex)
                {
                    // After the rollback, the database error text is wrapped in a validation
                    // failure so the caller gets the same error shape as an input error. No row
                    // from this request remains.
                    trans.Rollback();
                    //Oops! Error Raised

                    customValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        // The message adds the database error text after two blank lines, and the
                        // error code DocumentSaving marks it as a save failure rather than an
                        // input error.
                        context.AddFailure(new FluentValidation.Results.ValidationFailure(
                                    context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving"),
                                    $"Document failed to save. Document Number: {docHeader.AcSupInvoiceMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}",
                                    docHeader.AcSupInvoiceMID,
                                    "DocumentSaving")
                        );
                    });
                    // The rule just added always fails, so this call always throws. Execution
                    // never continues past a failed save.
                    validationResult = customValidator.Validate(request.SupplierInvoice);
                    if (!validationResult.IsValid)
                    {
                        throw validationResult.ToException();
                    }
                }
            }

            //=======================================================
            // Post
            //=======================================================
            string strPostingSteps = "";
            // Each step label is set before its procedure runs, so the error message names the
            // step that failed. The posting order is reset state, matching, statement, e-invoice,
            // GST, account, stock.
            try
            {
                // The state procedure gets the fixed argument 'RESET' before any other posting
                // step runs.
                strPostingSteps = "Posting State";
                var commandState = Db.CreateCommand();
                commandState.CommandText = "EXEC dbo.pfPostSupInvoicePostingState @DocumentNumber, 'RESET'";
                commandState.CommandType = CommandType.Text;
                // Each step receives the request's invoice ID as its document number.
                commandState.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                commandState.ExecNonQuery();

                strPostingSteps = "Posting Matching";
                var commandMatchinging = Db.CreateCommand();
                commandMatchinging.CommandText = "EXEC dbo.pfPostSupInvoiceMatching @DocumentNumber";
                commandMatchinging.CommandType = CommandType.Text;
                commandMatchinging.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                commandMatchinging.ExecNonQuery();

                strPostingSteps = "Posting Statement";
                var commandStatement = Db.CreateCommand();
                commandStatement.CommandText = "EXEC dbo.pfPostSupInvoiceToStatement @DocumentNumber";
                commandStatement.CommandType = CommandType.Text;
                commandStatement.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                commandStatement.ExecNonQuery();

                strPostingSteps = "Posting EInvoice";
                var commandEInvoice = Db.CreateCommand();
                commandEInvoice.CommandText = "EXEC dbo.pfPostSupInvoiceEInvoice @DocumentNumber";
                commandEInvoice.CommandType = CommandType.Text;
                commandEInvoice.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                commandEInvoice.ExecuteNonQuery();

                strPostingSteps = "Posting GST";
                var commandGST = Db.CreateCommand();
                commandGST.CommandText = "EXEC dbo.pfPostSupInvoiceGST @DocumentNumber";
                commandGST.CommandType = CommandType.Text;
                commandGST.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                commandGST.ExecNonQuery();

                strPostingSteps = "Posting Account";
                var commandAccount = Db.CreateCommand();
                commandAccount.CommandText = "EXEC dbo.pfPostSupInvoiceAccount @DocumentNumber";
                commandAccount.CommandType = CommandType.Text;
                commandAccount.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                commandAccount.ExecNonQuery();

                strPostingSteps = "Posting Stock";
                var commandStock = Db.CreateCommand();
                commandStock.CommandText = "EXEC dbo.pfPostSupInvoiceStock @DocumentNumber";
                commandStock.CommandType = CommandType.Text;
                commandStock.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                commandStock.ExecNonQuery();

            }
            catch (Exception ex)
            {
                //Oops! Error Raised

                customValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    // The error code DocumentPosting separates a posting failure from a save
                    // failure, and the bracketed label shows which step threw.
                    context.AddFailure(new FluentValidation.Results.ValidationFailure(
                                context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting"),
                                $"Document failed to post at [{strPostingSteps}]. Document Number: {docHeader.AcSupInvoiceMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}",
                                docHeader.AcSupInvoiceMID,
                                "DocumentPosting")
                    );
                });
                // As with the save, this always throws. The committed invoice and any posting
                // steps that already finished are not undone here. Only the failing step and the
                // steps after it are skipped.
                validationResult = customValidator.Validate(request.SupplierInvoice);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }
            }

            //-----------------------------------------------------------------------------------
            // Response Preparation
            //-----------------------------------------------------------------------------------
            SupplierInvoiceSimple mySalesInvoice = new SupplierInvoiceSimple();
            // The response is read back from the database, so it reflects any values changed by
            // the posting procedures.
            mySalesInvoice.DocumentHeader = Db.Single<AcSupInvoiceMSimple>(x => (x.AcSupInvoiceMID == docHeader.AcSupInvoiceMID));
            // Lines are sorted by ItemNo in memory after the query.
            mySalesInvoice.DocumentDetails = Db.Select<AcSupInvoiceDSimple>(o => o.AcSupInvoiceMID == docHeader.AcSupInvoiceMID).OrderBy(p => p.ItemNo).ToList();
            // All serials for the invoice are read in one query and matched to their lines in
            // memory below.
            var mySalesDtSerial = Db.Select<AcSupInvoiceDSerialSimple>(serial => serial.AcSupInvoiceMID == docHeader.AcSupInvoiceMID).OrderBy(p => p.ItemNo).ToList();

            foreach (var detail in mySalesInvoice.DocumentDetails)
            {

                // Serials are grouped under their line by ItemNo. Item numbers must therefore be
                // unique within an invoice for each line to get only its own serials.
                detail.AcSupInvoiceDSerialSimple = mySalesDtSerial.Where(x => (x.AcSupInvoiceMID == detail.AcSupInvoiceMID && x.ItemNo == detail.ItemNo)).ToList();
            }

            return new CreateSupplierInvoiceSimpleResponse
            {
                SupplierInvoice = mySalesInvoice
            };
        }
    }
}
