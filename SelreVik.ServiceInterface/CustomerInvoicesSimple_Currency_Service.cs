/*
 * Creates one customer invoice from a simplified, authenticated POST: a header row plus detail
 * rows in a currency the caller chooses. It then posts the invoice through a fixed chain of stored
 * procedures. Post works in stages: a request validator, then header existence checks gathered
 * into one validator, then the header built from request values, company settings, the customer
 * master and the e-invoice helpers, then a loop that validates and builds each detail row. Each
 * validation stage returns through ReturnValidationError before anything is written. Header and
 * lines are saved in one transaction, posting runs after the commit, and the stored rows are read
 * back for the response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ServiceStack;
using System.Data;
using ServiceStack.OrmLite;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using SelreVik.ServiceModel.Types.CustomerInvoice;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    using SelreVik.ServiceModel.Types.CustomerInvoice;
    /// <summary>
    /// This endpoint creates a customer invoice in a chosen currency from a simplified request. It
    /// validates the request, builds the header and detail rows, saves them, then runs the posting
    /// procedures.
    /// </summary>
    [Authenticate]
    public class CustomerInvoicesSimple_Currency_Service : Service
    {
        private const int PageCount = 20;

        /// <summary>
        /// Requires the add permission for customer invoice transactions on top of authentication.
        /// </summary>
        [RequiredPermission("CustomerInvoice-Transaction.ADD")]
        public ApiResponse<CreateCustomerInvoiceSimple_Currency_Response> Post(CreateCustomerInvoiceSimple_Currency request)
        {
            // Set a longer command timeout (10 minutes) for this service/request
            OrmLiteConfig.SetCommandTimeout(Db, 600);
            // The validator below checks request.CustomerInvoice, while these converted copies are
            // the ones used to build the rows.
            AcCusInvoiceMSimple_Currency docHeader = request.CustomerInvoice.DocumentHeader.ConvertTo<AcCusInvoiceMSimple_Currency>();
            // detRows is the working copy of the request lines. The header totals further down are
            // summed over this whole list before any line is validated. The detail loop also
            // writes its null defaults for the matching fields into these copies, not into the
            // request.
            List<AcCusInvoiceDSimple_Currency> detRows = request.CustomerInvoice.DocumentDetails.ConvertTo<List<AcCusInvoiceDSimple_Currency>>();

            //Save Object
            AcCusInvoiceM docHeaderRow = new AcCusInvoiceM();
            // Collects a built detail row only after its request line passes every check in the
            // loop. It is saved in the same order after the loop ends.
            List<AcCusInvoiceD> detRowsList = new List<AcCusInvoiceD>();

            // The first gate runs before any database query. If it fails, nothing has been read
            // from or written to the database.
            var validateAdd = new CustomerInvoiceSimple_Currency__Add_Validator();
            // The whole request invoice, header and details together, is validated here, not the
            // converted docHeader or detRows copies.
            var addValidatorResult = validateAdd.Validate(request.CustomerInvoice);

            if (!addValidatorResult.IsValid)
            {
                // An early return here leaves every later stage unrun, including the existence
                // queries and all row building.
                return ReturnValidationError(addValidatorResult);
            }

            // Only header-level existence problems are added to this instance. The detail loop
            // uses a separate instance, so header failures never show up in the per-line
            // validation results.
            var validatePreCheck = new CustomerInvoiceSimple_Currency_Validator();
            // The existence checks share one pattern: a parameterised "SELECT 1" whose
            // ExecuteScalar result is null when no row matches and 1 when one does. Only the null
            // or non-null outcome is used.
            var docHeaderExistCheck = Db.CreateCommand();
            docHeaderExistCheck.CommandText = @"SELECT 1 As Record FROM AcCusInvoiceM WHERE AcCusInvoiceMID = @AcCusInvoiceMID";
            docHeaderExistCheck.CommandType = CommandType.Text;
            // The invoice number is bound as a typed string parameter rather than concatenated
            // into the SQL text.
            IDbDataParameter docHeaderExistCheckParam = Db.CreateParam("AcCusInvoiceMID", docHeader.AcCusInvoiceMID, fieldType: typeof(string));
            docHeaderExistCheck.Parameters.Add(docHeaderExistCheckParam);

            var docHeaderExistCheckResult = docHeaderExistCheck.ExecuteScalar();

            // A duplicate invoice number is rejected. All header existence checks are collected in
            // validatePreCheck and reported together instead of stopping at the first one.
            if (docHeaderExistCheckResult != null)
            {
                // The custom rule ignores its input and always adds a failure. Adding it is
                // therefore what makes the later Validate call fail, and it is added only when the
                // invoice number is already taken.
                validatePreCheck.RuleFor(r => r).Custom((r, context) =>
                {
                    // Every header existence failure uses the same "IsExists" property name.
                    // Callers tell them apart by the message and by the error code, "RecordExists"
                    // or "RecordNotExists".
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMessage = string.Format("Record already exists. Invoice Number: {0}", docHeader.AcCusInvoiceMID);
                    // The third argument is the attempted value. Every header check here reports
                    // the invoice number in it, not the missing location, currency, customer or
                    // salesman ID.
                    ValidationFailure f = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusInvoiceMID);
                    f.ErrorCode = "RecordExists";
                    context.AddFailure(f);
                });
            }

            // The location must exist because the company ID, and with it every company setting
            // used below, is read from the location row.
            var locationExistCheck = Db.CreateCommand();
            locationExistCheck.CommandText = @"SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            locationExistCheck.CommandType = CommandType.Text;
            IDbDataParameter locationExistCheckParam = Db.CreateParam("AcLocationID", docHeader.AcLocationID, fieldType: typeof(string));
            locationExistCheck.Parameters.Add(locationExistCheckParam);

            var locationExistCheckResult = locationExistCheck.ExecuteScalar();

            // A null result means no location row matched the ID.
            if (locationExistCheckResult == null)
            {
                validatePreCheck.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMessage = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    ValidationFailure f = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusInvoiceMID);
                    f.ErrorCode = "RecordNotExists";
                    context.AddFailure(f);
                });
            }

            // Only the existence of the currency is checked. The header stores the requested
            // currency ID and rate as given.
            var currencyExistCheck = Db.CreateCommand();
            currencyExistCheck.CommandText = @"SELECT 1 As Record FROM AcCurrency WHERE AcCurrencyID = @AcCurrencyID";
            currencyExistCheck.CommandType = CommandType.Text;
            IDbDataParameter currencyExistCheckParam = Db.CreateParam("AcCurrencyID", docHeader.AcCurrencyID, fieldType: typeof(string));
            currencyExistCheck.Parameters.Add(currencyExistCheckParam);

            var currencyExistCheckResult = currencyExistCheck.ExecuteScalar();

            if (currencyExistCheckResult == null)
            {
                // This rule is added only when the currency lookup found no row. Like the other
                // header rules, it fails on every Validate call once added.
                validatePreCheck.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMessage = string.Format("Currency not exists. Currency ID: {0}", docHeader.AcCurrencyID);
                    ValidationFailure f = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusInvoiceMID);
                    f.ErrorCode = "RecordNotExists";
                    context.AddFailure(f);
                });
            }

            // The customer must exist because its term, its default salesman and its e-invoice
            // buyer data are all read later.
            var custExistCheck = Db.CreateCommand();
            custExistCheck.CommandText = @"SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            custExistCheck.CommandType = CommandType.Text;
            IDbDataParameter custExistCheckParam = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, fieldType: typeof(string));
            custExistCheck.Parameters.Add(custExistCheckParam);

            var custExistCheckResult = custExistCheck.ExecuteScalar();

            if (custExistCheckResult == null)
            {
                // This rule is added only when the customer lookup found no row. It shares the
                // "RecordNotExists" error code with the location and currency rules.
                validatePreCheck.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMessage = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    ValidationFailure f = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusInvoiceMID);
                    f.ErrorCode = "RecordNotExists";
                    context.AddFailure(f);
                });
            }

            // A null salesman means "use the customer's default salesman" and skips the check. Any
            // non-null value, including an empty string, must exist in AcSalesman.
            bool IsExistSalesman = false;

            // IsExistSalesman records only whether the request supplied a salesman. A supplied ID
            // that is missing from AcSalesman is still stopped by the pre-check validation below,
            // so the flag is never acted on for it.
            if (docHeader.AcSalesmanID == null)
            {
                IsExistSalesman = false;
            }
            else
            {
                IsExistSalesman = true;

                // This lookup runs only for a non-null salesman and follows the same SELECT 1
                // pattern as the other existence checks.
                var salesmanExistCheck = Db.CreateCommand();
                salesmanExistCheck.CommandText = @"SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                salesmanExistCheck.CommandType = CommandType.Text;
                IDbDataParameter salesmanExistCheckParam = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID, fieldType: typeof(string));
                salesmanExistCheck.Parameters.Add(salesmanExistCheckParam);

                var salesmanExistCheckResult = salesmanExistCheck.ExecuteScalar();

                if (salesmanExistCheckResult == null)
                {
                    validatePreCheck.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMessage = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        ValidationFailure f = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusInvoiceMID);
                        f.ErrorCode = "RecordNotExists";
                        context.AddFailure(f);
                    });
                }
            }

            // Passing here guarantees the location and customer rows exist, which the reads of
            // AcCompanyID and acCustomer[0] below depend on.
            var preCheckValidatorResult = validatePreCheck.Validate(request.CustomerInvoice);

            if (!preCheckValidatorResult.IsValid)
            {
                // Every failed existence check from the steps above is returned in this one
                // response.
                return ReturnValidationError(preCheckValidatorResult);
            }

            // The company lookup uses the same location ID that the pre-check has just confirmed
            // exists.
            IDbDataParameter param1 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);
            // The company is taken from the invoice location, not from the request.
            var AcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", param1);
            // This fixed user name is written to the create and edit fields of the header and of
            // every detail line.
            var LastModifyUserID = "WEB API";

            List<AcCompanySystemSetting> accompanySetting = null;
            IDbDataParameter param2 = Db.CreateParam("AcCompanyID", AcCompanyID, dbType: DbType.String);
            // Only these columns are selected. They supply the header accounts, the fallback sales
            // and sales-return accounts for each line, the GST output account and the cent
            // rounding option.
            accompanySetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, CentRoundOptionCusInvoice FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", param2);

            List<AcCustomer> acCustomer = null;

            IDbDataParameter param3 = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, dbType: DbType.String);
            // Only four columns are loaded, so only the term and the default salesman are read
            // from this list. Buyer e-invoice data comes from the separate GetAcCustomer call
            // further down.
            acCustomer = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", param3);

            // Every index-0 read of accompanySetting assumes the company has a system settings
            // row.
            docHeaderRow.AcAccountDepartmentID = accompanySetting[0].AcAccountDepartmentID;
            docHeaderRow.AcAccountJobID = accompanySetting[0].AcAccountJobID;
            docHeaderRow.AcCompanyID = AcCompanyID;
            docHeaderRow.AccountNoDiscount = accompanySetting[0].AccountNoSalesDiscount;
            docHeaderRow.AccountNoTax = accompanySetting[0].AccountNoSalesTax;
            docHeaderRow.AccountNoTrade = accompanySetting[0].AccountNoTradeDebtorControl;
            // Country is stored as an empty string and is not taken from the request.
            docHeaderRow.AcCountryID = "";
            docHeaderRow.AcCurrencyID = docHeader.AcCurrencyID;
            docHeaderRow.AcCusInvoiceMID = docHeader.AcCusInvoiceMID;
            docHeaderRow.AcCustomerID = docHeader.AcCustomerID;
            docHeaderRow.AcLocationID = docHeader.AcLocationID;

            // A salesman given in the request takes precedence, and otherwise the customer's
            // salesman is used. Every detail line copies this same value.
            if (IsExistSalesman == true)
            {
                docHeaderRow.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                docHeaderRow.AcSalesmanID = acCustomer[0].AcSalesmanID;
            }

            // The payment term always comes from the customer master. The request cannot override
            // it.
            docHeaderRow.AcTermID = acCustomer[0].AcTermID;
            docHeaderRow.CreateBy = LastModifyUserID;
            // Each DateTime.Now call reads the server clock on its own, so CreateDate and EditDate
            // can differ by a few ticks.
            docHeaderRow.CreateDate = System.DateTime.Now;
            docHeaderRow.CurrencyRate = docHeader.CurrencyRate;
            // These sums cover every request line. Example: two lines with gross totals 100 and 50
            // give 150. With no lines, each sum is 0.
            docHeaderRow.DocumentItemGrossTotal = detRows.Sum(item => item.ItemGrossTotal);
            docHeaderRow.DocumentItemDiscountTotal = detRows.Sum(item => item.ItemDiscountAmount);
            docHeaderRow.DocumentItemTotalPrice = detRows.Sum(item => item.ItemTotalPrice);
            // Net equals the item total price because the document-level discount is fixed at 0
            // below.
            docHeaderRow.DocumentNetAmount = docHeaderRow.DocumentItemTotalPrice;
            docHeaderRow.DocumentCentBalance = docHeader.DocumentCentBalance;
            // Example: a net amount of 99.97 with a cent balance of 0.03 gives a final amount of
            // 100.00.
            docHeaderRow.DocumentFinalAmount = docHeaderRow.DocumentNetAmount + docHeaderRow.DocumentCentBalance;
            // .Date drops the time of day, so the invoice is dated at midnight of the requested
            // day.
            docHeaderRow.DocumentDate = docHeader.DocumentDate.Date;
            docHeaderRow.DocumentDiscountAmount = 0;
            docHeaderRow.DocumentDiscountType = "";

            // The WithGST and WithoutGST header pairs all take the same untaxed totals, because
            // GST is fixed at 0 on this endpoint.
            docHeaderRow.DocumentItemDiscountAmountWithGST = docHeaderRow.DocumentItemDiscountTotal;
            docHeaderRow.DocumentItemDiscountAmountWithoutGST = docHeaderRow.DocumentItemDiscountTotal;
            docHeaderRow.DocumentItemGrossTotalWithGST = docHeaderRow.DocumentItemGrossTotal;
            docHeaderRow.DocumentItemGrossTotalWithoutGST = docHeaderRow.DocumentItemGrossTotal;
            docHeaderRow.DocumentItemGSTAmount = 0;
            docHeaderRow.DocumentItemLocalGSTAmount = 0;
            docHeaderRow.DocumentItemTotalPriceWithGST = docHeaderRow.DocumentItemTotalPrice;
            docHeaderRow.DocumentItemTotalPriceWithoutGST = docHeaderRow.DocumentItemTotalPrice;

            // Both local discount totals take the same sum, again because no GST split is made.
            docHeaderRow.DocumentLocalItemDiscountTotalWithGST = detRows.Sum(item => item.ItemLocalDiscountAmount);
            docHeaderRow.DocumentLocalItemDiscountTotalWithoutGST = detRows.Sum(item => item.ItemLocalDiscountAmount);
            docHeaderRow.DocumentLocalItemGrossTotal = detRows.Sum(item => item.ItemLocalGrossTotal);
            docHeaderRow.DocumentLocalItemGrossTotalWithGST = docHeaderRow.DocumentLocalItemGrossTotal;
            docHeaderRow.DocumentLocalItemGrossTotalWithoutGST = docHeaderRow.DocumentLocalItemGrossTotal;
            docHeaderRow.DocumentLocalItemTotalPrice = detRows.Sum(item => item.ItemLocalTotalPrice);
            // This repeats the sum used for DocumentLocalItemTotalPrice, so local net and local
            // item total always match.
            docHeaderRow.DocumentLocalNetAmount = detRows.Sum(item => item.ItemLocalTotalPrice);

            // The local cent balance is rounded to 2 places with midpoints away from zero.
            // Example: balance 0.05 at rate 2.5 gives 0.125, stored as 0.13 (banker's rounding
            // would give 0.12); -0.05 gives -0.13.
            docHeaderRow.DocumentLocalCentBalance = Math.Round(docHeader.DocumentCentBalance * docHeader.CurrencyRate, 2, MidpointRounding.AwayFromZero);
            // There is no document-level discount in either currency.
            docHeaderRow.DocumentLocalDiscountAmount = 0;
            // Local final = sum of line local totals + rounded local cent balance. It is not
            // recomputed as DocumentFinalAmount times the rate, so the two can differ by the
            // rounding of each line.
            docHeaderRow.DocumentLocalFinalAmount = docHeaderRow.DocumentLocalNetAmount + docHeaderRow.DocumentLocalCentBalance;
            docHeaderRow.DocumentNote = "";
            // Remarks and reference are copied unchanged, so a null in the request stays null.
            docHeaderRow.DocumentRemark = docHeader.DocumentRemark;
            docHeaderRow.DocumentYourReference = docHeader.DocumentYourReference;
            docHeaderRow.EditBy = LastModifyUserID;
            docHeaderRow.EditDate = System.DateTime.Now;
            docHeaderRow.ExportDeclarationNumber = "";
            docHeaderRow.ExtraRemark1 = docHeader.ExtraRemark1;
            docHeaderRow.ExtraRemark2 = docHeader.ExtraRemark2;
            docHeaderRow.ExtraRemark3 = docHeader.ExtraRemark3;
            docHeaderRow.ExtraRemark4 = docHeader.ExtraRemark4;

            // The header is stored as not cancelled, with the GST, SLT and SVT flags all off.
            docHeaderRow.IsCancel = "N";
            docHeaderRow.IsEnableGST = "N";
            docHeaderRow.IsEnableSLT = "N";
            docHeaderRow.IsEnableSVT = "N";

            // Trim lets padded setting values match. The comparison is case-sensitive, and a null,
            // unknown or differently cased value gives "N".
            var centRoundOptionCusInvoice = (accompanySetting[0].CentRoundOptionCusInvoice ?? "").Trim();

            // Only "Enabled" and "Enforced" turn cent rounding on ("Y"). "Disabled", "Enabled_N"
            // and anything else give "N".
            switch (centRoundOptionCusInvoice)
            {
                case "Disabled":
                    docHeaderRow.IsRoundCent = "N";
                    break;
                case "Enabled":
                    docHeaderRow.IsRoundCent = "Y";
                    break;
                case "Enabled_N":
                    docHeaderRow.IsRoundCent = "N";
                    break;
                case "Enforced":
                    docHeaderRow.IsRoundCent = "Y";
                    break;
                default:
                    docHeaderRow.IsRoundCent = "N";
                    break;
            }

            // The reference number and all ship-to fields are copied as given, with no defaults,
            // so nulls stay null.
            docHeaderRow.RefDocumentNo = docHeader.RefDocumentNo;

            docHeaderRow.ShipToAddress1 = docHeader.ShipToAddress1;
            docHeaderRow.ShipToAddress2 = docHeader.ShipToAddress2;
            docHeaderRow.ShipToAddress3 = docHeader.ShipToAddress3;
            docHeaderRow.ShipToAddress4 = docHeader.ShipToAddress4;
            docHeaderRow.ShipToAttention = docHeader.ShipToAttention;
            docHeaderRow.ShipToContact1 = docHeader.ShipToContact1;
            docHeaderRow.ShipToContact2 = docHeader.ShipToContact2;
            docHeaderRow.ShipToFax = docHeader.ShipToFax;
            docHeaderRow.ShipToPhone1 = docHeader.ShipToPhone1;
            docHeaderRow.ShipToPhone2 = docHeader.ShipToPhone2;
            docHeaderRow.ShipToRemark = docHeader.ShipToRemark;
            docHeaderRow.ShipToShipVia = docHeader.ShipToShipVia;

            docHeaderRow.SSTExemptionCertNumber = "";
            // Stamp starts at 0 for a new row, and every detail line is given the same starting
            // value.
            docHeaderRow.Stamp = 0;
            docHeaderRow.SubCompanyActionBy = "";
            docHeaderRow.SubCompanyIsImport = "N";
            // Today is the date only, while the create and edit fields use Now, which includes the
            // time.
            docHeaderRow.SubCompanyActionDate = System.DateTime.Today;
            // These two placeholders are replaced after the detail loop, first with "N" and an
            // empty order ID, then possibly by the deposit-order lookups.
            docHeaderRow.IsDepositTransaction = "";
            docHeaderRow.AcCusSalesOrderMID = "";

            //new E-Invoice
            var EInvoiceMYSHelper = new lib.EInvoiceMYS.EInvoiceMYSHelper(Db);
            var stateResolver = new Helpers.EInvoiceStateHelper(Db);
            // Whether e-invoicing applies depends on both the company and the document date, so
            // the same company can differ from one date to another.
            var isEnableEInvoiceMYS = EInvoiceMYSHelper.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, AcCompanyID);
            // This settings object is separate from the accompanySetting list. It is the source of
            // EInvoiceMYSConsolidateByDaysAfterMonth for the scheduled date.
            var acCompanySystemSetting = EInvoiceMYSHelper.GetCompanySystemSetting(AcCompanyID);
            var acCompany = EInvoiceMYSHelper.GetAcCompany(AcCompanyID);
            // acCustomerRow feeds the buyer fields and AcEInvoiceCurrencyID. Both buyer branches
            // below read it, even when the caller supplies buyer values.
            var acCustomerRow = EInvoiceMYSHelper.GetAcCustomer(docHeader.AcCustomerID);
            // This flag picks which buyer branch runs: false uses only customer master data, and
            // any other value lets caller fields override the master.
            var isUseTransactionBuyerElement = docHeader.IsUseTransactionBuyerElement;

            // The boolean is stored as a Y/N string on the header.
            docHeaderRow.IsEnableEInvoiceMYS = EInvoiceMYSHelper.BooleanToStringYN(isEnableEInvoiceMYS);
            // The invoice is never stored as a consolidated e-invoice, so the consolidated
            // document number stays empty.
            docHeaderRow.IsConsolidatedEInvoice = "N";
            docHeaderRow.EInvoiceDocumentNumber_Consolidated = string.Empty;

            // The flow ID must match one of the three values exactly and is case-sensitive. Any
            // other value, including null, is derived from the customer's EInvoiceIsNotApplicable
            // flag.
            if (docHeader.AcEInvoiceDocumentFlowID == "Open")
            {
                docHeaderRow.AcEInvoiceDocumentFlowID = "Open";
                docHeaderRow.AcEInvoiceDocumentTypeID = "01";
                docHeaderRow.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Ready to Submit")
            {
                docHeaderRow.AcEInvoiceDocumentFlowID = "Ready to Submit";
                docHeaderRow.AcEInvoiceDocumentTypeID = "01";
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
                // AcEInvoiceDocumentFlowID not sent by caller - derive from customer master.
                if (acCustomerRow.EInvoiceIsNotApplicable == "Y")
                {
                    docHeaderRow.AcEInvoiceDocumentFlowID = "Not Applicable";
                    docHeaderRow.AcEInvoiceDocumentTypeID = "NA";
                    docHeaderRow.AcEInvoiceItemTaxTypeID_Document = string.Empty;
                }
                else
                {
                    // A customer flag of anything other than "Y", including null or "y", leads to
                    // "Ready to Submit".
                    docHeaderRow.AcEInvoiceDocumentFlowID = "Ready to Submit";
                    docHeaderRow.AcEInvoiceDocumentTypeID = "01";
                    docHeaderRow.AcEInvoiceItemTaxTypeID_Document = "06";
                }
            }

            // These three consolidation dates are set only when e-invoicing is enabled for this
            // company on the document date. Otherwise they keep their defaults.
            if (isEnableEInvoiceMYS)
            {
                // AddMonths clamps to the end of a short month, but only its year and month are
                // used, so the 31st still lands in the next month. For a document in month M the
                // eligible window runs from the document date to the 7th of M+1.
                var date_with_next_month = docHeader.DocumentDate.Date.AddMonths(1);
                var start_of_next_month = new DateTime(date_with_next_month.Year, date_with_next_month.Month, 1);
                var DocumentDate = docHeader.DocumentDate.Date;
                var DateFrom = DocumentDate;
                // Example: for a document dated 31 January, AddMonths gives the end of February,
                // the next month starts on 1 February, and DateTo is 7 February.
                var DateTo = new DateTime(start_of_next_month.Year, start_of_next_month.Month, 7);
                // The scheduled date is day N of month M+1, where N is
                // EInvoiceMYSConsolidateByDaysAfterMonth. Example: N = 7 gives day 7 (1 + 7 - 1).
                // With N = 0 it falls on the last day of month M.
                var DateScheduled = start_of_next_month.AddDays(acCompanySystemSetting.EInvoiceMYSConsolidateByDaysAfterMonth - 1);

                docHeaderRow.ConsolidatedEInvoiceEligibleSubmitDateFrom = DateFrom;
                docHeaderRow.ConsolidatedEInvoiceEligibleSubmitDateTo = DateTo;
                docHeaderRow.ConsolidatedEInvoiceScheduledSubmitDate = DateScheduled;
            }

            // Supplier details are copied from the company record whether or not e-invoicing is
            // enabled.
            docHeaderRow.EInvoiceRegName_Supplier = acCompany.EInvoiceRegName;
            // Supplier values are copied from the company record as they are, with none of the
            // empty-value defaults that the buyer fields get.
            docHeaderRow.EInvoiceRegTIN_Supplier = acCompany.EInvoiceRegTIN;
            docHeaderRow.EInvoiceRegNumber_Supplier = acCompany.EInvoiceRegNumber;
            docHeaderRow.EInvoiceSupplierIsMalaysian = acCompany.EInvoiceIsMalaysian;
            docHeaderRow.EInvoiceSupplierRegType = acCompany.EInvoiceRegType;
            docHeaderRow.EInvoiceSupplierRegNumber_NRIC = acCompany.EInvoiceRegNumber_NRIC;
            docHeaderRow.EInvoiceSupplierRegNumber_PASSPORT = acCompany.EInvoiceRegNumber_PASSPORT;
            docHeaderRow.EInvoiceSupplierRegNumber_BRN = acCompany.EInvoiceRegNumber_BRN;
            docHeaderRow.EInvoiceSupplierRegNumber_ARMY = acCompany.EInvoiceRegNumber_ARMY;
            docHeaderRow.EInvoiceRegSSTNumber_Supplier = acCompany.EInvoiceRegSSTNumber;
            docHeaderRow.EInvoiceRegTourismTaxRegNumber_Supplier = acCompany.EInvoiceRegTourismTaxRegNumber;
            docHeaderRow.EInvoiceRegEmail_Supplier = acCompany.EInvoiceRegEmail;
            docHeaderRow.AcEInvoiceSupplierMSICID_Supplier = acCompany.AcEInvoiceSupplierMSICID;
            docHeaderRow.EInvoiceRegBusinessActivityDescription_Supplier = acCompany.EInvoiceRegBusinessActivityDescription;
            docHeaderRow.EInvoiceAddressLine0_Supplier = acCompany.EInvoiceAddressLine0;
            docHeaderRow.EInvoiceAddressLine1_Supplier = acCompany.EInvoiceAddressLine1;
            docHeaderRow.EInvoiceAddressLine2_Supplier = acCompany.EInvoiceAddressLine2;
            docHeaderRow.EInvoiceAddressPostalZone_Supplier = acCompany.EInvoiceAddressPostalZone;
            docHeaderRow.EInvoiceAddressCityName_Supplier = acCompany.EInvoiceAddressCityName;
            docHeaderRow.AcEInvoiceAddressStateID_Supplier = acCompany.AcEInvoiceAddressStateID;
            docHeaderRow.AcEInvoiceAddressCountryID_Supplier = acCompany.AcEInvoiceAddressCountryID;
            docHeaderRow.EInvoiceRegContactNumber_Supplier = acCompany.EInvoiceRegContactNumber;

            //new E-Invoice - uses Customer Master Data
            if (isUseTransactionBuyerElement == false)
            {
                // The master-data branch copies the customer's name as it is. No caller field is
                // read in this branch.
                docHeaderRow.EInvoiceRegName_Buyer = acCustomerRow.EInvoiceRegName;
                docHeaderRow.EInvoiceRegTIN_Buyer = acCustomerRow.EInvoiceRegTIN;

                // An empty TIN is replaced with the fixed value "EI00000000010" so the field is
                // never stored empty.
                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceRegTIN_Buyer))
                {
                    docHeaderRow.EInvoiceRegTIN_Buyer = "EI00000000010";
                }

                // The general registration number is read first, because each typed number below
                // falls back to it.
                docHeaderRow.EInvoiceRegNumber_Buyer = acCustomerRow.EInvoiceRegNumber;

                docHeaderRow.EInvoiceBuyerIsMalaysian = acCustomerRow.EInvoiceIsMalaysian;

                // The registration type is copied as it is, so an empty or unknown type leaves all
                // four typed numbers unset.
                docHeaderRow.EInvoiceBuyerRegType = acCustomerRow.EInvoiceRegType;

                // Each typed number comes from the master field of the same type and falls back to
                // the general EInvoiceRegNumber when empty. A type other than these four leaves
                // all typed numbers unset.
                if (docHeaderRow.EInvoiceBuyerRegType == "NRIC")
                {
                    docHeaderRow.EInvoiceBuyerRegNumber_NRIC = acCustomerRow.EInvoiceRegNumber_NRIC;

                    if (string.IsNullOrEmpty(docHeaderRow.EInvoiceBuyerRegNumber_NRIC))
                    {
                        docHeaderRow.EInvoiceBuyerRegNumber_NRIC = docHeaderRow.EInvoiceRegNumber_Buyer;
                    }
                }
                else if (docHeaderRow.EInvoiceBuyerRegType == "BRN")
                {
                    docHeaderRow.EInvoiceBuyerRegNumber_BRN = acCustomerRow.EInvoiceRegNumber_BRN;

                    if (string.IsNullOrEmpty(docHeaderRow.EInvoiceBuyerRegNumber_BRN))
                    {
                        docHeaderRow.EInvoiceBuyerRegNumber_BRN = docHeaderRow.EInvoiceRegNumber_Buyer;
                    }
                }
                else if (docHeaderRow.EInvoiceBuyerRegType == "PASSPORT")
                {
                    docHeaderRow.EInvoiceBuyerRegNumber_PASSPORT = acCustomerRow.EInvoiceRegNumber_PASSPORT;

                    if (string.IsNullOrEmpty(docHeaderRow.EInvoiceBuyerRegNumber_PASSPORT))
                    {
                        docHeaderRow.EInvoiceBuyerRegNumber_PASSPORT = docHeaderRow.EInvoiceRegNumber_Buyer;
                    }
                }
                else if (docHeaderRow.EInvoiceBuyerRegType == "ARMY")
                {
                    docHeaderRow.EInvoiceBuyerRegNumber_ARMY = acCustomerRow.EInvoiceRegNumber_ARMY;

                    if (string.IsNullOrEmpty(docHeaderRow.EInvoiceBuyerRegNumber_ARMY))
                    {
                        docHeaderRow.EInvoiceBuyerRegNumber_ARMY = docHeaderRow.EInvoiceRegNumber_Buyer;
                    }
                }

                docHeaderRow.EInvoiceRegSSTNumber_Buyer = acCustomerRow.EInvoiceRegSSTNumber;

                // Empty SST number, email, postal zone and city are stored as "NA", and an empty
                // country as "MYS", so these fields are never empty.
                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceRegSSTNumber_Buyer))
                {
                    docHeaderRow.EInvoiceRegSSTNumber_Buyer = "NA";
                }

                docHeaderRow.EInvoiceRegEmail_Buyer = acCustomerRow.EInvoiceRegEmail;

                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceRegEmail_Buyer))
                {
                    docHeaderRow.EInvoiceRegEmail_Buyer = "NA";
                }
                
                docHeaderRow.EInvoiceAddressLine0_Buyer = acCustomerRow.EInvoiceAddressLine0;
                docHeaderRow.EInvoiceAddressLine1_Buyer = acCustomerRow.EInvoiceAddressLine1;
                docHeaderRow.EInvoiceAddressLine2_Buyer = acCustomerRow.EInvoiceAddressLine2;

                docHeaderRow.EInvoiceAddressPostalZone_Buyer = acCustomerRow.EInvoiceAddressPostalZone;

                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceAddressPostalZone_Buyer))
                {
                    docHeaderRow.EInvoiceAddressPostalZone_Buyer = "NA";
                }

                docHeaderRow.EInvoiceAddressCityName_Buyer = acCustomerRow.EInvoiceAddressCityName;

                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceAddressCityName_Buyer))
                {
                    docHeaderRow.EInvoiceAddressCityName_Buyer = "NA";
                }

                // The country must be settled, including the "MYS" default, before the state is
                // resolved, because the resolver is given this country.
                docHeaderRow.AcEInvoiceAddressCountryID_Buyer = acCustomerRow.AcEInvoiceAddressCountryID;

                if (string.IsNullOrEmpty(docHeaderRow.AcEInvoiceAddressCountryID_Buyer))
                {
                    docHeaderRow.AcEInvoiceAddressCountryID_Buyer = "MYS";
                }

                // The customer's stored state ID and the chosen country go to the resolver, which
                // returns the state ID that is stored.
                docHeaderRow.AcEInvoiceAddressStateID_Buyer = stateResolver
                    .ResolveStateIdOrDefault(acCustomerRow.AcEInvoiceAddressStateID, docHeaderRow.AcEInvoiceAddressCountryID_Buyer);

                if (docHeaderRow.AcEInvoiceAddressStateID_Buyer == "17")
                {
                    docHeaderRow.AcEInvoiceAddressStateID_Buyer = stateResolver
                        .GetStateIdFromAddress(docHeaderRow.EInvoiceAddressLine0_Buyer, docHeaderRow.AcEInvoiceAddressCountryID_Buyer);
                }

                // The contact comes from the customer master only. SanitizePhone20 is given
                // "0000000000" as its fallback value.
                docHeaderRow.EInvoiceRegContactNumber_Buyer = Helpers.ContactNumberSanitizerHelper
                    .SanitizePhone20(acCustomerRow.EInvoiceRegContactNumber, "0000000000");

                {
                    // Locals are needed because properties cannot be passed by ref. Whatever
                    // SplitOverflowToNextLines leaves in l0, l1 and l2 is written back to the
                    // three buyer lines.
                    string l0 = docHeaderRow.EInvoiceAddressLine0_Buyer;
                    string l1 = docHeaderRow.EInvoiceAddressLine1_Buyer;
                    string l2 = docHeaderRow.EInvoiceAddressLine2_Buyer;
                    Helpers.EInvoiceStateHelper.SplitOverflowToNextLines(ref l0, ref l1, ref l2);
                    docHeaderRow.EInvoiceAddressLine0_Buyer = l0;
                    docHeaderRow.EInvoiceAddressLine1_Buyer = l1;
                    docHeaderRow.EInvoiceAddressLine2_Buyer = l2;
                }
            }
            else
            {
                // In this branch each caller field replaces the master value whenever it is
                // non-null. An empty string therefore overrides the master and is then caught by
                // the empty-value defaults that follow.
                if (docHeader.EInvoiceRegName_Buyer != null)
                {
                    docHeaderRow.EInvoiceRegName_Buyer = docHeader.EInvoiceRegName_Buyer;
                }
                else
                {
                    docHeaderRow.EInvoiceRegName_Buyer = acCustomerRow.EInvoiceRegName;
                }

                if (docHeader.EInvoiceRegTIN_Buyer != null)
                {
                    // A caller TIN that is an empty string replaces the master value and is then
                    // turned into "EI00000000010" by the check that follows.
                    docHeaderRow.EInvoiceRegTIN_Buyer = docHeader.EInvoiceRegTIN_Buyer;
                }
                else
                {
                    docHeaderRow.EInvoiceRegTIN_Buyer = acCustomerRow.EInvoiceRegTIN;
                }

                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceRegTIN_Buyer))
                {
                    docHeaderRow.EInvoiceRegTIN_Buyer = "EI00000000010";
                }

                if (docHeader.EInvoiceRegNumber_Buyer != null)
                {
                    docHeaderRow.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer;
                }
                else
                {
                    docHeaderRow.EInvoiceRegNumber_Buyer = acCustomerRow.EInvoiceRegNumber;
                }

                // The caller's flag wins whenever it is non-null. An empty result from either
                // source becomes "Y" below. The master-data branch has no such default.
                if (docHeader.EInvoiceBuyerIsMalaysian != null)
                {
                    docHeaderRow.EInvoiceBuyerIsMalaysian = docHeader.EInvoiceBuyerIsMalaysian;
                }
                else
                {
                    docHeaderRow.EInvoiceBuyerIsMalaysian = acCustomerRow.EInvoiceIsMalaysian;
                }

                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceBuyerIsMalaysian))
                {
                    // Only this branch defaults the buyer's IsMalaysian flag to "Y".
                    docHeaderRow.EInvoiceBuyerIsMalaysian = "Y";
                }

                if (docHeader.EInvoiceBuyerRegType != null)
                {
                    docHeaderRow.EInvoiceBuyerRegType = docHeader.EInvoiceBuyerRegType;
                }
                else
                {
                    docHeaderRow.EInvoiceBuyerRegType = acCustomerRow.EInvoiceRegType;
                }

                // Only this branch defaults an empty registration type to "NRIC". In the
                // master-data branch an empty type stays empty and no typed number is filled.
                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceBuyerRegType))
                {
                    docHeaderRow.EInvoiceBuyerRegType = "NRIC";
                }

                if (docHeader.EInvoiceRegNumber_Buyer != null)
                {
                    docHeaderRow.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer;
                }
                else
                {
                    docHeaderRow.EInvoiceRegNumber_Buyer = acCustomerRow.EInvoiceRegNumber;
                }

                // The typed number always comes from EInvoiceRegNumber_Buyer here. A type other
                // than the four listed leaves all four typed numbers unset.
                if (docHeaderRow.EInvoiceBuyerRegType == "NRIC")
                {
                    docHeaderRow.EInvoiceBuyerRegNumber_NRIC = docHeaderRow.EInvoiceRegNumber_Buyer;
                }
                else if (docHeaderRow.EInvoiceBuyerRegType == "BRN")
                {
                    docHeaderRow.EInvoiceBuyerRegNumber_BRN = docHeaderRow.EInvoiceRegNumber_Buyer;
                }
                else if (docHeaderRow.EInvoiceBuyerRegType == "PASSPORT")
                {
                    docHeaderRow.EInvoiceBuyerRegNumber_PASSPORT = docHeaderRow.EInvoiceRegNumber_Buyer;
                }
                else if (docHeaderRow.EInvoiceBuyerRegType == "ARMY")
                {
                    docHeaderRow.EInvoiceBuyerRegNumber_ARMY = docHeaderRow.EInvoiceRegNumber_Buyer;
                }

                if (docHeader.EInvoiceRegSSTNumber_Buyer  != null)
                {
                    docHeaderRow.EInvoiceRegSSTNumber_Buyer = docHeader.EInvoiceRegSSTNumber_Buyer;
                }
                else
                {
                    docHeaderRow.EInvoiceRegSSTNumber_Buyer = acCustomerRow.EInvoiceRegSSTNumber;
                }

                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceRegSSTNumber_Buyer))
                {
                    docHeaderRow.EInvoiceRegSSTNumber_Buyer = "NA";
                }

                if (docHeader.EInvoiceRegEmail_Buyer != null)
                {
                    docHeaderRow.EInvoiceRegEmail_Buyer = docHeader.EInvoiceRegEmail_Buyer;
                }
                else
                {
                    docHeaderRow.EInvoiceRegEmail_Buyer = acCustomerRow.EInvoiceRegEmail;
                }

                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceRegEmail_Buyer))
                {
                    docHeaderRow.EInvoiceRegEmail_Buyer = "NA";
                }

                if (docHeader.EInvoiceAddressLine0_Buyer != null)
                {
                    docHeaderRow.EInvoiceAddressLine0_Buyer = docHeader.EInvoiceAddressLine0_Buyer;
                    docHeaderRow.EInvoiceAddressLine1_Buyer = docHeader.EInvoiceAddressLine1_Buyer;
                    docHeaderRow.EInvoiceAddressLine2_Buyer = docHeader.EInvoiceAddressLine2_Buyer;
                }
                else
                {
                    docHeaderRow.EInvoiceAddressLine0_Buyer = acCustomerRow.EInvoiceAddressLine0;
                    docHeaderRow.EInvoiceAddressLine1_Buyer = acCustomerRow.EInvoiceAddressLine1;
                    docHeaderRow.EInvoiceAddressLine2_Buyer = acCustomerRow.EInvoiceAddressLine2;
                }

                // The postal zone, city and country follow the same rule as the fields above: a
                // non-null caller value wins, and an empty result gets a default.
                if (docHeader.EInvoiceAddressPostalZone_Buyer != null)
                {
                    docHeaderRow.EInvoiceAddressPostalZone_Buyer = docHeader.EInvoiceAddressPostalZone_Buyer;
                }
                else
                {
                    docHeaderRow.EInvoiceAddressPostalZone_Buyer = acCustomerRow.EInvoiceAddressPostalZone;
                }

                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceAddressPostalZone_Buyer))
                {
                    docHeaderRow.EInvoiceAddressPostalZone_Buyer = "NA";
                }

                if (docHeader.EInvoiceAddressCityName_Buyer != null)
                {
                    docHeaderRow.EInvoiceAddressCityName_Buyer = docHeader.EInvoiceAddressCityName_Buyer;
                }
                else
                {
                    docHeaderRow.EInvoiceAddressCityName_Buyer = acCustomerRow.EInvoiceAddressCityName;
                }

                if (string.IsNullOrEmpty(docHeaderRow.EInvoiceAddressCityName_Buyer))
                {
                    docHeaderRow.EInvoiceAddressCityName_Buyer = "NA";
                }

                // The country is settled before the state is resolved, so the "MYS" default
                // reaches the resolver.
                if (docHeader.AcEInvoiceAddressCountryID_Buyer != null)
                {
                    docHeaderRow.AcEInvoiceAddressCountryID_Buyer = docHeader.AcEInvoiceAddressCountryID_Buyer;
                }
                else
                {
                    docHeaderRow.AcEInvoiceAddressCountryID_Buyer = acCustomerRow.AcEInvoiceAddressCountryID;
                }

                if (string.IsNullOrEmpty(docHeaderRow.AcEInvoiceAddressCountryID_Buyer))
                {
                    docHeaderRow.AcEInvoiceAddressCountryID_Buyer = "MYS";
                }

                // With ?? only a null caller state falls back to the customer master. An empty
                // string from the caller is passed to the resolver as is.
                string rawStateForCust = (docHeader.AcEInvoiceAddressStateID_Buyer ?? acCustomerRow.AcEInvoiceAddressStateID);
                // The resolver is given the caller's state, or the master state when the caller's
                // is null, together with the country settled above.
                docHeaderRow.AcEInvoiceAddressStateID_Buyer = stateResolver
                    .ResolveStateIdOrDefault(rawStateForCust, docHeaderRow.AcEInvoiceAddressCountryID_Buyer);

                if (docHeaderRow.AcEInvoiceAddressStateID_Buyer == "17")
                {
                    docHeaderRow.AcEInvoiceAddressStateID_Buyer = stateResolver
                        .GetStateIdFromAddress(docHeaderRow.EInvoiceAddressLine0_Buyer, docHeaderRow.AcEInvoiceAddressCountryID_Buyer);
                }

                // Unlike the other buyer fields, a blank or whitespace contact also falls back to
                // the customer master, because IsNullOrWhiteSpace is used here and not a null
                // check.
                string contactForCust = string.IsNullOrWhiteSpace(docHeader.EInvoiceRegContactNumber_Buyer)
                    ? acCustomerRow.EInvoiceRegContactNumber
                    : docHeader.EInvoiceRegContactNumber_Buyer;
                // The same SanitizePhone20 call and fallback are used as in the master-data
                // branch. Only the source of the contact differs.
                docHeaderRow.EInvoiceRegContactNumber_Buyer = Helpers.ContactNumberSanitizerHelper
                    .SanitizePhone20(contactForCust, "0000000000");

                {
                    // This is the same ref round trip as in the master-data branch, run last so
                    // that the state lookup saw the unsplit lines.
                    string l0 = docHeaderRow.EInvoiceAddressLine0_Buyer;
                    string l1 = docHeaderRow.EInvoiceAddressLine1_Buyer;
                    string l2 = docHeaderRow.EInvoiceAddressLine2_Buyer;
                    Helpers.EInvoiceStateHelper.SplitOverflowToNextLines(ref l0, ref l1, ref l2);
                    docHeaderRow.EInvoiceAddressLine0_Buyer = l0;
                    docHeaderRow.EInvoiceAddressLine1_Buyer = l1;
                    docHeaderRow.EInvoiceAddressLine2_Buyer = l2;
                }
            }

            // When InitEInvoiceData returns null, the version defaults to "1.0".
            var EInvoiceInit = EInvoiceMYSHelper.InitEInvoiceData(AcCompanyID);
            if (EInvoiceInit != null)
            {
                // The version comes from InitEInvoiceData for this company when that call returns
                // a row.
                docHeaderRow.EInvoiceVersion = EInvoiceInit.EInvoiceVersion;
            }
            else
            {
                docHeaderRow.EInvoiceVersion = "1.0";
            }

            // The e-invoice document number is always the invoice number.
            docHeaderRow.EInvoiceDocumentNumber = docHeaderRow.AcCusInvoiceMID; 

            docHeaderRow.EInvoiceValidationUUID_Original = string.Empty;
            docHeaderRow.EInvoiceCancelReason = string.Empty;
            // EInvoiceDate is the date only. EInvoiceDateTime below adds the current time of day.
            docHeaderRow.EInvoiceDate = docHeader.DocumentDate.Date;
            // Combines the document date with the server's current time of day.
            docHeaderRow.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(DateTime.Now.TimeOfDay);
            docHeaderRow.EInvoiceIssuerDigitalSignature = string.Empty;
            // The e-invoice currency comes from the customer master, not from the requested
            // AcCurrencyID, and its rate is fixed at 1.
            docHeaderRow.AcEInvoiceCurrencyID = acCustomerRow.AcCurrencyID;
            docHeaderRow.EInvoiceCurrencyRate = 1;
            docHeaderRow.AcEInvoiceBillingFrequencyID = null;
            docHeaderRow.EInvoiceBillingPeriodStartDate = null;
            docHeaderRow.EInvoiceBillingPeriodEndDate = null;
            // Each flow branch above leaves a non-null value here, so the value chosen there is
            // kept.
            docHeaderRow.AcEInvoiceItemTaxTypeID_Document = docHeaderRow.AcEInvoiceItemTaxTypeID_Document ?? string.Empty;
            docHeaderRow.EInvoiceDocumentTaxAmountPerTaxType = 0;
            docHeaderRow.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0;
            docHeaderRow.EInvoiceDocumentTaxExemptionDetails = null;
            docHeaderRow.EInvoiceDocumentAmountExemptedFromTax = 0;
            // DocumentDiscountAmount is always 0 here, so this equals the item discount total.
            docHeaderRow.EInvoiceTotalDiscountValue = docHeaderRow.DocumentItemDiscountAmountWithoutGST + docHeaderRow.DocumentDiscountAmount;
            // The rounding amount is the cent balance in the document currency, not the rounded
            // local cent balance.
            docHeaderRow.EInvoiceRoundingAmount = docHeaderRow.DocumentCentBalance;
            docHeaderRow.EInvoiceTotalFeeChargeAmount = 0;

            // Tax is 0 because no item GST is computed, so the including-tax total equals the net
            // amount. Example: net 99.97 with cent 0.03 gives an including-tax total of 99.97 and
            // a payable amount of 100.00.
            docHeaderRow.EInvoiceTotalTaxAmount = docHeaderRow.DocumentItemGSTAmount;
            docHeaderRow.EInvoiceTotalNetAmount = docHeaderRow.DocumentNetAmount;
            // Excluding-tax equals the item total price, since the document discount is 0.
            docHeaderRow.EInvoiceTotalExcludingTax = (docHeaderRow.DocumentItemTotalPriceWithoutGST - docHeaderRow.DocumentDiscountAmount);
            docHeaderRow.EInvoiceTotalIncludingTax = docHeaderRow.DocumentNetAmount;
            docHeaderRow.EInvoiceTotalPayableAmount = docHeaderRow.DocumentFinalAmount;
            // Payment, prepayment and billing reference fields are cleared, and the prepayment
            // amount is 0.
            docHeaderRow.AcEInvoicePaymentModeID = null;
            docHeaderRow.EInvoiceSupplierBankAccountNumber = null;
            docHeaderRow.EInvoicePaymentTerms = null;
            docHeaderRow.EInvoicePrePaymentAmount = 0;
            docHeaderRow.EInvoicePrePaymentDate = null;
            docHeaderRow.EInvoicePrePaymentDateTime = null;
            docHeaderRow.EInvoicePrePaymentReferenceNumber = null;
            docHeaderRow.EInvoiceBillReferenceNumber = null;
            docHeaderRow.EInvoiceIsShippingRecipientApplicable = "N"; //no Shipping Recipient Details
            docHeaderRow.EInvoiceIsBillingSameAsShipping = "Y"; //is same as invoice
            // With no shipping recipient, its name, address and registration fields are left null.
            // Only the IsMalaysian flag and the registration type get fixed values.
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
            docHeaderRow.EInvoiceShippingRecipientRegType = "BRN"; //BRN
            docHeaderRow.EInvoiceShippingRecipientRegNumber_NRIC = null;
            docHeaderRow.EInvoiceShippingRecipientRegNumber_PASSPORT = null;
            docHeaderRow.EInvoiceShippingRecipientRegNumber_BRN = null;
            docHeaderRow.EInvoiceShippingRecipientRegNumber_ARMY = null;
            // The export fields are left null, and additional discount, fee and other charges are
            // all 0 with other charges switched off.
            docHeaderRow.EInvoiceCustomsFormReferenceNumber = null; //no Export Details
            docHeaderRow.EInvoiceIncoterms = null;
            docHeaderRow.EInvoiceFreeTradeAgreement = null;
            docHeaderRow.EInvoiceAuthorisationNumberForCertifiedExporter = null;
            docHeaderRow.EInvoiceCustomsFormNo2ReferenceNumber = null;
            docHeaderRow.EInvoiceAdditionalDiscountAmount = 0;
            docHeaderRow.EInvoiceAdditionalFeeAmount = 0;
            docHeaderRow.EInvoiceOtherChargesIsEnabled = "N";
            docHeaderRow.EInvoiceOtherChargesAmount = 0;
            docHeaderRow.EInvoiceOtherChargesReason = null;

            //Details Info
            var validateDet = new CustomerInvoiceSimple_Currency_Validator();
            // Lines are handled and collected in request order, so the saved lines keep that
            // order.
            foreach (AcCusInvoiceDSimple_Currency detRow in detRows)
            {
                // These null defaults run before the matching check, so a null MatchIsActive
                // becomes "N" and is validated as N. An empty string skips the Y/N check entirely.
                if (detRow.MatchIsActive == null)
                {
                    detRow.MatchIsActive = "N";
                }

                if (detRow.MatchType == null)
                {
                    detRow.MatchType = "";
                }

                if (detRow.MatchDocumentNo == null)
                {
                    detRow.MatchDocumentNo = "";
                }

                //Get Stock Tax Code, Account Numbers
                List<Acvw_AcStockCompany> acstockcompanyList = new List<Acvw_AcStockCompany>();

                // A row with both AcStockID and AcStockUOMID empty gets a blank placeholder
                // instead of a lookup. The list therefore has one entry, the "Stock not exists"
                // rule is skipped, and the acstockcompanyList[0] reads below return nulls rather
                // than throwing.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    // The placeholder has all its properties at their defaults, so the barcode and
                    // the stock-side accounts and e-invoice codes read from it are null.
                    Acvw_AcStockCompany acstockcompany = new Acvw_AcStockCompany();
                    acstockcompanyList.Add(acstockcompany);
                }
                else
                {
                    IDbDataParameter stocPara1 = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                    IDbDataParameter stocPara2 = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);
                    // The company filter reuses param2, the @AcCompanyID parameter built for the
                    // settings query, next to the two stock parameters.
                    acstockcompanyList = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", param2, stocPara1, stocPara2);
                }

                // Any row with a stock or UOM that has no company match returns before
                // acstockcompanyList[0] is read further down. That early return keeps those index
                // reads in range.
                if (acstockcompanyList.Count == 0)
                {
                    // Each custom rule added to validateDet reports a failure whenever it runs, so
                    // adding one guarantees the next Validate call fails. validateDet is created
                    // once outside the loop and its rules are never removed; this is sound only
                    // because the method returns on the first failing row.
                    validateDet.RuleFor(r => r).Custom((r, context) =>
                    {
                        // The lambda captures detRow. Each foreach iteration has its own variable,
                        // so the message names this line's stock and UOM.
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMessage = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        ValidationFailure f = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusInvoiceMID);
                        f.ErrorCode = "RecordNotExists";
                        context.AddFailure(f);
                    });
                }

                //Matching
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    // The comparison is case-sensitive, so "y" or "n" is rejected.
                    if ((detRow.MatchIsActive != "Y") && (detRow.MatchIsActive != "N"))
                    {
                        validateDet.RuleFor(r => r).Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("MatchIsActive");
                            string errorMessage = string.Format("MatchIsActive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            ValidationFailure f = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusInvoiceMID);
                            f.ErrorCode = "Invalid_YN";
                            context.AddFailure(f);
                        });
                    }
                    else
                    {
                        if (detRow.MatchIsActive == "Y")
                        {
                            // The procedure receives the line's match type, document number and
                            // item number. A type or number that was null has already become an
                            // empty string.
                            var docStockMatchInfo = Db.SqlList<DocumentStockMatchInfo>("EXEC dbo.pfGetDocumentStockMatchInfo @MatchType, @MatchDocumentNo, @MatchItemNo", new
                            {
                                MatchType = detRow.MatchType,
                                MatchDocumentNo = detRow.MatchDocumentNo,
                                MatchItemNo = detRow.MatchItemNo
                            });

                            // Only the first returned row is compared with the line quantity.
                            if (docStockMatchInfo.Count > 0)
                            {
                                // Matching fails only when the available balance is below the
                                // quantity. Example: balance 5 with quantity 6 fails, and quantity
                                // 5 passes. A negative quantity never trips this check.
                                if (docStockMatchInfo[0].ItemBalanceQuantity < detRow.ItemQuantity)
                                {
                                    validateDet.RuleFor(r => r).Custom((r, context) =>
                                    {
                                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("QuantityOvermatched");
                                        // {2:n4} prints four decimals with group separators from
                                        // the current culture, for example 1,234.5000.
                                        string errorMessage = string.Format("Quantity overmatched. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}; Quantity Available for Matching: {3:n4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, docStockMatchInfo[0].ItemBalanceQuantity);
                                        ValidationFailure f = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusInvoiceMID);
                                        f.ErrorCode = "QuantityOvermatched";
                                        context.AddFailure(f);
                                    });
                                }
                            }
                            else
                            {
                                // An empty result from the match procedure adds this rule, and the
                                // row then fails validation below.
                                validateDet.RuleFor(r => r).Custom((r, context) =>
                                {
                                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("MatchInfoNotFound");
                                    string errorMessage = string.Format("Match document not exists. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}. Match Document Type: {3}; Match Document Number {4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, detRow.MatchType, detRow.MatchDocumentNo);
                                    ValidationFailure f = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusInvoiceMID);
                                    f.ErrorCode = "RecordNotExists";
                                    context.AddFailure(f);
                                });
                            }
                        }
                    }
                }

                // Validation runs row by row, so the caller sees only the problems of the first
                // failing row. Errors in later rows appear only after the earlier rows pass.
                var detValidatorResult = validateDet.Validate(request.CustomerInvoice);

                if (!detValidatorResult.IsValid)
                {
                    // Returning here drops every row built so far. Nothing has been saved yet.
                    return ReturnValidationError(detValidatorResult);
                }

                // A new database row is built for each request line. Its fields come from the
                // line, the header and the lookups above.
                AcCusInvoiceD detRowList = new AcCusInvoiceD();

                // Each line gets a new GUID as its key, while ItemNo from the request doubles as
                // the display sequence.
                detRowList.AcCusInvoiceDID = Guid.NewGuid().ToString();
                // Every line is keyed to the header by the requested invoice number.
                detRowList.AcCusInvoiceMID = docHeader.AcCusInvoiceMID;
                detRowList.ItemNo = detRow.ItemNo;
                detRowList.ItemDisplaySeq = detRow.ItemNo;
                detRowList.AcCompanyID = AcCompanyID;
                detRowList.AcStockID = detRow.AcStockID;
                detRowList.AcStockUOMID = detRow.AcStockUOMID;
                detRowList.ItemUnitPrice = detRow.ItemUnitPrice;
                detRowList.ItemQuantity = detRow.ItemQuantity;
                detRowList.ItemGrossTotal = detRow.ItemGrossTotal;
                // ItemDiscountType holds the discount amount converted to text with the current
                // culture, not a discount type code.
                detRowList.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                detRowList.ItemDiscountAmount = detRow.ItemDiscountAmount;
                detRowList.ItemTotalPrice = detRow.ItemTotalPrice;
                // The line rate always equals the header rate. No per-line rate is taken from the
                // request.
                detRowList.ItemCurrencyRate = docHeader.CurrencyRate;
                detRowList.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                detRowList.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                detRowList.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                detRowList.ItemRemark1 = detRow.ItemRemark1;
                detRowList.ItemRemark2 = "";
                // Every line takes the header salesman, whether that came from the request or from
                // the customer's default.
                detRowList.AcSalesmanID = docHeaderRow.AcSalesmanID;
                detRowList.AcSalesmanID02 = "";
                // These matching defaults are placeholders, overwritten from the request line
                // further down.
                detRowList.MatchIsActive = "N";
                detRowList.MatchType = "";
                detRowList.MatchDocumentNo = "";
                detRowList.MatchItemNo = 0;
                detRowList.CreateBy = LastModifyUserID;
                detRowList.CreateDate = System.DateTime.Now;
                detRowList.EditBy = LastModifyUserID;
                detRowList.EditDate = System.DateTime.Now;
                detRowList.Stamp = 0;

                //Update tax code and account numbers for item
                var stockTaxInfoList = Db.SqlList<StockTaxInfo>("EXEC dbo.pfapi70120GetStockTaxInfo @AcCompanyID, @AcStockID, @AcStockUOMID", new
                {
                    AcCompanyID = AcCompanyID,
                    AcStockID = detRow.AcStockID,
                    AcStockUOMID = detRow.AcStockUOMID
                });

                var stockTaxInfoRow = stockTaxInfoList.FirstOrDefault();

                // Tax ID and tariff are set only from non-blank stock values, and the GST percent
                // only when TaxPercent is non-null. Lines with no tax info default to
                // GST-inclusive "Y" and non-capital goods.
                if (stockTaxInfoRow != null)
                {
                    // A blank AcTaxID leaves the line's tax ID unset rather than overwriting it
                    // with blank.
                    if (!string.IsNullOrWhiteSpace(stockTaxInfoRow.AcTaxID))
                        detRowList.AcTaxID = stockTaxInfoRow.AcTaxID;

                    // Use stock master GST inclusion, fallback to 'Y'
                    if (!string.IsNullOrWhiteSpace(stockTaxInfoRow.StockIsGSTInclusive))
                        detRowList.ItemIsGSTInclusive = stockTaxInfoRow.StockIsGSTInclusive;
                    else
                        detRowList.ItemIsGSTInclusive = "Y";

                    detRowList.ItemIsCapitalGoods = "N";
                    // The nullable TaxPercent is cast only after the null check, so a missing
                    // percent leaves ItemGSTPercent unset.
                    if (stockTaxInfoRow.TaxPercent != null) detRowList.ItemGSTPercent = (decimal)stockTaxInfoRow.TaxPercent;

                    if (!string.IsNullOrWhiteSpace(stockTaxInfoRow.AcTariffID))
                        detRowList.AcTariffID = stockTaxInfoRow.AcTariffID;
                }
                else
                {
                    // When no tax info is found, tax ID, GST percent and tariff stay unset.
                    detRowList.ItemIsGSTInclusive = "Y";
                    detRowList.ItemIsCapitalGoods = "N";
                }

                // No GST is computed, so every WithGST and WithoutGST pair holds the same posted
                // value and the GST amounts are 0.
                detRowList.ItemUnitPriceInput = detRow.ItemUnitPrice;
                detRowList.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                detRowList.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                detRowList.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                detRowList.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                detRowList.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                detRowList.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                detRowList.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                detRowList.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                detRowList.ItemGSTAmount = 0;
                detRowList.ItemLocalGSTAmount = 0;
                detRowList.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotal;
                detRowList.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotal;
                detRowList.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmount;
                detRowList.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmount;
                detRowList.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPrice;
                detRowList.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPrice;

                // A negative quantity is a return and uses the sales-return account, and zero or
                // positive uses the sales account. The stock company account comes first, with the
                // company setting as fallback.
                if (detRow.ItemQuantity < 0)
                {
                    //Negative Quantity - Goods Return
                    if (!string.IsNullOrEmpty(acstockcompanyList[0].AccountNoSalesReturn))
                    {
                        // The stock company account is used whenever it is non-empty.
                        detRowList.AccountNoItem = acstockcompanyList[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        detRowList.AccountNoItem = accompanySetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    //Positive Quantity - Goods Sold
                    if (!string.IsNullOrEmpty(acstockcompanyList[0].AccountNoSales))
                    {
                        // Zero quantity also takes this branch, so it is booked to the sales
                        // account.
                        detRowList.AccountNoItem = acstockcompanyList[0].AccountNoSales;
                    }
                    else
                    {
                        detRowList.AccountNoItem = accompanySetting[0].AccountNoSales;
                    }
                }

                // The GST account, department and job always come from company settings, whatever
                // the stock lookup returned.
                detRowList.AccountNoGST = accompanySetting[0].AccountNoGSTOutputControl;
                detRowList.AcAccountDepartmentID = accompanySetting[0].AcAccountDepartmentID;
                detRowList.AcAccountJobID = accompanySetting[0].AcAccountJobID;

                // Lines that use the blank placeholder get a null barcode.
                detRowList.StockBarcode = acstockcompanyList[0].StockBarcode;
                detRowList.ItemRemark3 = "";


                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    // After the earlier null default, this stores the validated "Y" or "N". An
                    // empty string is stored as "N".
                    detRowList.MatchIsActive = detRow.MatchIsActive;
                }
                else
                {
                    detRowList.MatchIsActive = "N";
                }

                if (!string.IsNullOrEmpty(detRow.MatchType))
                {
                    detRowList.MatchType = detRow.MatchType;
                }
                else
                {
                    detRowList.MatchType = "";
                }

                if (!string.IsNullOrEmpty(detRow.MatchDocumentNo))
                {
                    detRowList.MatchDocumentNo = detRow.MatchDocumentNo;
                }
                else
                {
                    detRowList.MatchDocumentNo = "";
                }

                // The item number to match is copied even when matching is off.
                detRowList.MatchItemNo = detRow.MatchItemNo;

                //- new E-Invoice
                string itemDesc = detRow.ItemRemark1;
                // The description keeps at most 300 characters. Example: a 320-character remark
                // keeps its first 300.
                detRowList.EInvoiceItemDescription = itemDesc.Length <= 300 ? itemDesc : itemDesc.Substring(0, 300);
                // The e-invoice price and totals use the WithoutGST values. Tax rate and tax
                // amount are 0.
                detRowList.EInvoiceItemUnitPrice = detRowList.ItemUnitPriceWithoutGST;
                detRowList.EInvoiceItemTaxRate = 0;
                detRowList.EInvoiceItemTaxAmount = 0;
                detRowList.EInvoiceItemSubTotal = detRowList.ItemGrossTotalWithoutGST;
                detRowList.EInvoiceItemTotalExcludingTax = detRowList.ItemTotalPriceWithoutGST;
                // The e-invoice quantity keeps its sign, so a return line reports a negative
                // quantity.
                detRowList.EInvoiceItemQuantity = detRow.ItemQuantity;

                string stockUOMID = detRow.AcStockUOMID;
                // The measurement keeps at most 5 characters. Example: "PIECES" becomes "PIECE".
                detRowList.EInvoiceItemMeasurement = stockUOMID.Length <= 5 ? stockUOMID : stockUOMID.Substring(0, 5);

                // The e-invoice discount is the line discount in the document currency.
                detRowList.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;

                // Per-line codes: caller value, then Stock-resolved value, then default.
                //   AcEInvoiceItemClassificationID: caller value > Stock AcEInvoiceItemClassificationID > '022'
                //   AcEInvoiceItemTaxTypeID:        caller value > Stock AcEInvoiceItemTaxTypeID        > '06'
                // Validate posted codes exist in master tables.
                var postedClassId = (detRow.AcEInvoiceItemClassificationID ?? "").Trim();
                var postedTaxTypeId = (detRow.AcEInvoiceItemTaxTypeID ?? "").Trim();

                // Blank or whitespace codes skip this check and fall through to the stock or
                // default value further down.
                if (!string.IsNullOrWhiteSpace(postedClassId))
                {
                    IDbDataParameter classCheckParam = Db.CreateParam("Id", postedClassId, dbType: DbType.String);
                    // COUNT(1) returns 0 when the code is missing. Any positive count passes.
                    int classExists = Db.Scalar<int>(
                        "SELECT COUNT(1) FROM AcEInvoiceItemClassification WHERE AcEInvoiceItemClassificationID = @Id",
                        classCheckParam);

                    if (classExists == 0)
                    {
                        validateDet.RuleFor(r => r).Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("AcEInvoiceItemClassificationID");
                            string errorMessage = string.Format("E-Invoice Item Classification not exists. Code: {0} (ItemNo: {1})", postedClassId, detRow.ItemNo);
                            // Unlike the header checks, this failure carries the posted code as
                            // the attempted value and names the code's field.
                            context.AddFailure(new ValidationFailure(propertyName, errorMessage, postedClassId) { ErrorCode = "RecordNotExists" });
                        });
                    }
                }

                if (!string.IsNullOrWhiteSpace(postedTaxTypeId))
                {
                    IDbDataParameter taxTypeCheckParam = Db.CreateParam("Id", postedTaxTypeId, dbType: DbType.String);
                    int taxTypeExists = Db.Scalar<int>(
                        "SELECT COUNT(1) FROM AcEInvoiceItemTaxType WHERE AcEInvoiceItemTaxTypeID = @Id",
                        taxTypeCheckParam);

                    if (taxTypeExists == 0)
                    {
                        validateDet.RuleFor(r => r).Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("AcEInvoiceItemTaxTypeID");
                            string errorMessage = string.Format("E-Invoice Item Tax Type not exists. Code: {0} (ItemNo: {1})", postedTaxTypeId, detRow.ItemNo);
                            context.AddFailure(new ValidationFailure(propertyName, errorMessage, postedTaxTypeId) { ErrorCode = "RecordNotExists" });
                        });
                    }
                }

                // A second pass for the same row picks up the e-invoice code rules added above.
                // The stock and matching rules of this row have already passed, so only the new
                // rules can fail here.
                var detValidatorResult2 = validateDet.Validate(request.CustomerInvoice);

                if (!detValidatorResult2.IsValid)
                {
                    return ReturnValidationError(detValidatorResult2);
                }

                // The list always has at least one entry here, because empty lists returned
                // earlier. With the blank placeholder, both values become empty strings.
                var stockAcEInvoiceItemTaxTypeID = (acstockcompanyList.FirstOrDefault()?.AcEInvoiceItemTaxTypeID ?? "").Trim();
                var stockAcEInvoiceItemClassificationID = (acstockcompanyList.FirstOrDefault()?.AcEInvoiceItemClassificationID ?? "").Trim();

                // Order of precedence: the code posted by the caller, then the stock company
                // value, then "06". A posted code has already been checked against
                // AcEInvoiceItemTaxType above.
                detRowList.AcEInvoiceItemTaxTypeID =
                    !string.IsNullOrWhiteSpace(postedTaxTypeId) ? postedTaxTypeId
                    : !string.IsNullOrWhiteSpace(stockAcEInvoiceItemTaxTypeID) ? stockAcEInvoiceItemTaxTypeID
                    : "06";

                // Same precedence for classification: the posted code, then the stock value, then
                // "022". A posted code has already been checked against
                // AcEInvoiceItemClassification.
                detRowList.AcEInvoiceItemClassificationID =
                    !string.IsNullOrWhiteSpace(postedClassId) ? postedClassId
                    : !string.IsNullOrWhiteSpace(stockAcEInvoiceItemClassificationID) ? stockAcEInvoiceItemClassificationID
                    : "022";

                // The row joins detRowsList only after both validation passes for this line.
                detRowsList.Add(detRowList);
            }

            // These reset the deposit fields to their defaults ("N", empty) before the order
            // lookups below may replace them.
            docHeaderRow.IsDepositTransaction = "N";
            docHeaderRow.AcCusSalesOrderMID = "";

            // This uses the first line matched to a delivery order. Through that order line's own
            // sales-order match it finds a sales order flagged IsDepositTransaction = 'Y', and the
            // invoice inherits that flag and order ID.
            AcCusInvoiceD ItemDetails_FromDeliveryOrder = detRowsList.FirstOrDefault(d => d.MatchIsActive == "Y" && d.MatchType == "Delivery Order");

            if (ItemDetails_FromDeliveryOrder != null)
            {
                // The match document number is used as the delivery order ID, and the match item
                // number selects that order's line.
                var DeliveryOrderMatchDocumentNo = ItemDetails_FromDeliveryOrder.MatchDocumentNo;
                var DeliveryOrderItemNo = ItemDetails_FromDeliveryOrder.MatchItemNo;

                var sqlSearch = new StringBuilder();
                // The joins need the delivery order line to be matched to a sales order line that
                // exists, on a sales order flagged as a deposit transaction.
                sqlSearch.AppendLine(@"SELECT som.IsDepositTransaction
                                           ,som.AcCusSalesOrderMID
                                     FROM AcCusDeliveryOrderM dom
                                        JOIN AcCusDeliveryOrderD dod
                                            ON dod.AcCusDeliveryOrderMID = dom.AcCusDeliveryOrderMID
                                        JOIN AcCusSalesOrderM som
                                            ON som.AcCusSalesOrderMID = dod.MatchDocumentNo
                                        JOIN AcCusSalesOrderD sod
                                            ON sod.AcCusSalesOrderMID = som.AcCusSalesOrderMID
                                                AND sod.AcCusSalesOrderMID = dod.MatchDocumentNo
                                                AND sod.ItemNo = dod.MatchItemNo
                                     WHERE dom.AcCusDeliveryOrderMID = @AcCusDeliveryOrderMID
                                        AND dod.MatchIsActive = 'Y'
                                        AND dod.MatchType = 'Sales Order'
                                        AND dod.ItemNo = @DeliveryOrderItemNo
                                        AND som.IsDepositTransaction = 'Y' ");

                // Values are passed through an anonymous object, whose property names supply the @
                // parameters.
                var SO_DetailsList = Db.SqlList<AcCusSalesOrderM>(sqlSearch.ToString(), new { AcCusDeliveryOrderMID = DeliveryOrderMatchDocumentNo, DeliveryOrderItemNo = DeliveryOrderItemNo });

                if (SO_DetailsList.Count > 0)
                {
                    // The query filters on IsDepositTransaction = 'Y', so a match always sets the
                    // header flag to "Y".
                    docHeaderRow.IsDepositTransaction = SO_DetailsList[0].IsDepositTransaction;
                    docHeaderRow.AcCusSalesOrderMID = SO_DetailsList[0].AcCusSalesOrderMID;
                }
            }

            // The sales-order lookup runs after the delivery-order lookup. When both find a
            // deposit order, the sales-order result wins. Only the first matched line of each type
            // is checked.
            AcCusInvoiceD ItemDetails_FromSalesOrder = detRowsList.FirstOrDefault(d => d.MatchIsActive == "Y" && d.MatchType == "Sales Order");

            if(ItemDetails_FromSalesOrder != null)
            {
                var SalesOrderMatchDocumentNo = ItemDetails_FromSalesOrder.MatchDocumentNo;
                var SalesOrderItemNo = ItemDetails_FromSalesOrder.MatchItemNo;

                var sqlSearch = new StringBuilder();
                // This checks directly that the matched sales order is a deposit order and that it
                // has a line with the matched item number.
                sqlSearch.AppendLine(@"SELECT som.IsDepositTransaction
                                           ,som.AcCusSalesOrderMID
                                     FROM AcCusSalesOrderM som
                                        JOIN AcCusSalesOrderD sod
                                            ON sod.AcCusSalesOrderMID = som.AcCusSalesOrderMID
                                     WHERE som.AcCusSalesOrderMID = @AcCusSalesOrderMID
                                        AND som.IsDepositTransaction = 'Y' 
                                        AND sod.ItemNo = @SalesOrderItemNo ");

                // The parameters are bound from the first sales-order-matched line's document and
                // item numbers.
                var SO_DetailsList = Db.SqlList<AcCusSalesOrderM>(sqlSearch.ToString(), new { AcCusSalesOrderMID = SalesOrderMatchDocumentNo, SalesOrderItemNo = SalesOrderItemNo });

                if (SO_DetailsList.Count > 0)
                {
                    // This can replace a deposit order found through the delivery-order lookup
                    // above.
                    docHeaderRow.IsDepositTransaction = SO_DetailsList[0].IsDepositTransaction;
                    docHeaderRow.AcCusSalesOrderMID = SO_DetailsList[0].AcCusSalesOrderMID;
                }
            }

            //--
            using (var dbTrans = Db.OpenTransaction())
            {
                try
                {
                    // The header and all detail lines are saved in one transaction, so a failure
                    // on any line rolls back the header as well.
                    Db.Save(docHeaderRow);

                    foreach (AcCusInvoiceD detRowLine in detRowsList)
                    {
                        // Lines are saved one by one in the order they were built.
                        Db.Save(detRowLine);
                    }

                    // After the commit, the invoice stays in the database whatever happens during
                    // posting.
                    dbTrans.Commit();
                }
                catch (Exception e)
                {
                    // The rollback removes the header and any lines already saved before the error
                    // is returned.
                    dbTrans.Rollback();

                    // The error detail carries the invoice number and the exception message.
                    return ApiResponseFactory.ServerError<CreateCustomerInvoiceSimple_Currency_Response>("Document failed to save.", new List<ApiErrorDetail>
                    {
                        new ApiErrorDetail { Field = "DocumentSaving", Message = "Document failed to save. Document Number: " + docHeader.AcCusInvoiceMID + ". " + e.Message, ErrorCode = "DocumentSaving"}
                    });
                }

                // Set before each step so the catch below can report which step threw.
                var currentProcess = "";
                try
                {
                    //Posting - ResetDocumentState
                    currentProcess = "Posting State";
                    // Posting runs only after the commit, so a failure here returns an error while
                    // the saved header and details stay in the database. currentProcess names the
                    // step that failed. The steps run in this fixed order, and each is keyed by
                    // the invoice number.
                    var cmdPostingReset = Db.CreateCommand(); cmdPostingReset.CommandText = "EXEC dbo.pfPostCusInvoicePostingState @DocumentNumber, 'RESET'"; cmdPostingReset.CommandType = System.Data.CommandType.Text; cmdPostingReset.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID)); cmdPostingReset.ExecNonQuery();
                    //Posting - Matching
                    currentProcess = "Posting Matching";
                    // Each step builds its own command, adds the invoice number as
                    // @DocumentNumber, and runs it without reading results.
                    var cmdPostingMatching = Db.CreateCommand(); cmdPostingMatching.CommandText = "EXEC dbo.pfPostCusInvoiceMatching @DocumentNumber"; cmdPostingMatching.CommandType = System.Data.CommandType.Text; cmdPostingMatching.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID)); cmdPostingMatching.ExecNonQuery();
                    //Posting - Statement
                    currentProcess = "Posting Statement";
                    var cmdPostingStatement = Db.CreateCommand(); cmdPostingStatement.CommandText = "EXEC dbo.pfPostCusInvoiceToStatement @DocumentNumber"; cmdPostingStatement.CommandType = System.Data.CommandType.Text; cmdPostingStatement.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID)); cmdPostingStatement.ExecNonQuery();
                    //Posting - E-Invoice
                    currentProcess = "Posting E-Invoice";
                    // The e-invoice posting step runs after statement posting and before the tax
                    // and account steps.
                    var cmdPostingEInvoice = Db.CreateCommand(); cmdPostingEInvoice.CommandText = "EXEC dbo.pfPostCusInvoiceEInvoice @DocumentNumber"; cmdPostingEInvoice.CommandType = System.Data.CommandType.Text; cmdPostingEInvoice.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID)); cmdPostingEInvoice.ExecuteNonQuery();
                    //Posting - TaxEntry
                    currentProcess = "Posting GST";
                    var cmdPostingTaxEntry = Db.CreateCommand(); cmdPostingTaxEntry.CommandText = "EXEC dbo.pfPostCusInvoiceGST @DocumentNumber"; cmdPostingTaxEntry.CommandType = System.Data.CommandType.Text; cmdPostingTaxEntry.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID)); cmdPostingTaxEntry.ExecNonQuery();
                    //Posting - Account
                    currentProcess = "Posting Account";
                    var cmdPostingAccount = Db.CreateCommand(); cmdPostingAccount.CommandText = "EXEC dbo.pfPostCusInvoiceAccount @DocumentNumber"; cmdPostingAccount.CommandType = System.Data.CommandType.Text; cmdPostingAccount.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID)); cmdPostingAccount.ExecNonQuery();
                    //Posting - Member Point
                    currentProcess = "Posting Member Point";
                    // Member point posting runs before stock posting, and the automatic BOM step
                    // follows stock posting.
                    var cmdPostingMP = Db.CreateCommand(); cmdPostingMP.CommandText = "EXEC dbo.pfPostCusInvoiceMemberPoint @DocumentNumber"; cmdPostingMP.CommandType = System.Data.CommandType.Text; cmdPostingMP.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID)); cmdPostingMP.ExecNonQuery();
                    //Posting - Stock
                    currentProcess = "Posting Stock";
                    var cmdPostingStock = Db.CreateCommand(); cmdPostingStock.CommandText = "EXEC dbo.pfPostCusInvoiceStock @DocumentNumber"; cmdPostingStock.CommandType = System.Data.CommandType.Text; cmdPostingStock.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID)); cmdPostingStock.ExecNonQuery();
                    //Posting - Auto Exploded BOM
                    currentProcess = "Posting Stock AUTO BOM";
                    var cmdPostingBOM = Db.CreateCommand(); cmdPostingBOM.CommandText = "EXEC dbo.pfPostCusInvoiceStockAutoBOM @DocumentNumber"; cmdPostingBOM.CommandType = System.Data.CommandType.Text; cmdPostingBOM.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID)); cmdPostingBOM.ExecNonQuery();
                    //Posting - SQL Accounting Sync
                    currentProcess = "Posting SQL Accounting Sync";
                    // The last step deletes any AcSQLAccUploadCusInvoice rows for this document
                    // number.
                    var cmdPostingSQLAccSync = Db.CreateCommand(); cmdPostingSQLAccSync.CommandText = "DELETE AcSQLAccUploadCusInvoice WHERE DocumentNo = @DocumentNumber"; cmdPostingSQLAccSync.CommandType = System.Data.CommandType.Text; cmdPostingSQLAccSync.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID)); cmdPostingSQLAccSync.ExecNonQuery();
                }
                catch (Exception e)
                {
                    // Example: an exception during stock posting reports "Document failed to post
                    // at [Posting Stock]." along with the invoice number.
                    return ApiResponseFactory.ServerError<CreateCustomerInvoiceSimple_Currency_Response>("Document failed to post at [" + currentProcess + "].", new List<ApiErrorDetail>
                    {
                        new ApiErrorDetail { Field = "DocumentPosting", Message = "Document failed to post at [" + currentProcess + "]. Document Number: " + docHeader.AcCusInvoiceMID + ". " + e.Message, ErrorCode = "DocumentPosting"}
                    }); 
                }
            }

            // The response shape is rebuilt from the database, so it shows any values changed by
            // the posting procedures.
            CustomerInvoiceSimple_Currency rowBack = new CustomerInvoiceSimple_Currency();

            // The saved rows are read back rather than echoed from the request, and the details
            // are ordered by ItemNo.
            rowBack.DocumentHeader = Db.Single<AcCusInvoiceMSimple_Currency>(x => x.AcCusInvoiceMID == docHeader.AcCusInvoiceMID);
            // Lines are ordered by ItemNo in memory after the query, whatever order the database
            // returns them in.
            rowBack.DocumentDetails = Db.Select<AcCusInvoiceDSimple_Currency>(o => o.AcCusInvoiceMID == docHeader.AcCusInvoiceMID).OrderBy(p => p.ItemNo).ToList();

            // Success is returned only after the save and every posting step have completed.
            return ApiResponseFactory.Success<CreateCustomerInvoiceSimple_Currency_Response>(new CreateCustomerInvoiceSimple_Currency_Response
            {
                CustomerInvoice = rowBack
            }, "Customer invoice created successfully.");
        }


        /// <summary>
        /// Turns each validation failure into an error detail carrying its property name, message
        /// and error code.
        /// </summary>
        private ApiResponse<CreateCustomerInvoiceSimple_Currency_Response> ReturnValidationError(
            ValidationResult validateResult, string message = "Validation failed."
        )
        {
            // Each caller in this class passes only the result, so the message is always
            // "Validation failed.". Errors keep the order the validator reported them in.
            return ApiResponseFactory.ValidationError<CreateCustomerInvoiceSimple_Currency_Response>(
                message,
                validateResult.Errors.Select(x => new ApiErrorDetail { Field = x.PropertyName, Message = x.ErrorMessage, ErrorCode = x.ErrorCode }).ToList()
            );
        }
    }
}
