/*
 * Creates a customer receipt from a simplified request and then posts it. The request's header,
 * applied lines and payment lines are checked against the database and expanded into full receipt,
 * detail and payment rows. Their amounts, account numbers and e-invoice fields come from the
 * location's company, the customer, each payment method and the customer's outstanding documents.
 * One validator instance collects every failure and is run at each checkpoint, so the first
 * checkpoint with a problem throws and stops the request. The rows are saved in one transaction, a
 * fixed chain of posting procedures runs after that, and the stored receipt is read back as the
 * response.
 */
using ServiceStack;
using System.Collections.Generic;
using SelreVik.ServiceModel;
using System.Linq;
using System;
using System.Data;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every request to this service needs an authenticated session, and a request without one is
    /// rejected before the method runs.
    /// </summary>
    [Authenticate]
    public class CustomerReceiptsSimpleService : Service
    {
        private const int PageCount = 20;

        /// <summary>
        /// On top of authentication, the caller must hold this permission to create a receipt.
        /// </summary>
        [RequiredPermission("CustomerReceipt-Transaction.ADD")]
        public object Post(CreateCustomerReceiptSimple request)
        {
            // increases the current commands timeout to 10 mins for the duration of the current command (use null to sets it to the original value).
            OrmLiteConfig.SetCommandTimeout(Db, 600);
            // The three parts of the request are mapped by property name into the simple table
            // types. These drive the lookups and supply values, while the full rows built below
            // are the ones that get saved.
            var docHeader = request.CustomerReceipt.DocumentHeader.ConvertTo<AcCusReceiptMSimple>();
            var docDetail = request.CustomerReceipt.DocumentDetails.ConvertTo<List<AcCusReceiptDSimple>>();
            var docPaymentDetail = request.CustomerReceipt.DocumentPaymentDetails.ConvertTo<List<AcCusReceiptPaySimple>>();
            // These full rows start empty and are filled field by field. Rows are only added to
            // the two lists as each line passes its checks, and nothing is written until the
            // transaction further down.
            var recHeader = new AcCusReceiptM();
            var recDetails = new List<AcCusReceiptD>();
            var recPayDetails = new List<AcCusReceiptPay>();

            // The first validator runs on the request alone, before any database query, so a
            // failure here throws before anything is looked up or written.
            CustomerReceiptSimple_Add_Validator validationRulesConstructor = new CustomerReceiptSimple_Add_Validator();
            ValidationResult validationResult = new ValidationResult();
            validationResult = validationRulesConstructor.Validate(request.CustomerReceipt);

            if (!validationResult.IsValid)
            {
                throw validationResult.ToException(); // for single error message
            }
            // This instance is the shared collector for the rest of the method. Header checks,
            // payment-method and outstanding-document checks, the payment total check, and save
            // and posting failures all add rules to it.
            var ValidationRules = new CustomerReceiptSimpleValidator();
            using (var cmd = Db.CreateCommand())
            {
                // The existing-receipt check runs before any insert. Because Db.Save later upserts
                // by primary key, a duplicate number would otherwise overwrite the existing
                // receipt.
                cmd.CommandText = "SELECT 1 As Record FROM AcCusReceiptM WHERE AcCusReceiptMID = @AcCusReceiptMID";
                cmd.CommandType = System.Data.CommandType.Text;
                // An existing receipt number only queues a failure here. The request is rejected
                // at the combined Validate call below.
                System.Data.IDbDataParameter paramDocNo = Db.CreateParam("AcCusReceiptMID", docHeader.AcCusReceiptMID, typeof(string));
                cmd.Parameters.Add(paramDocNo);
                // SELECT 1 returns a row only when the ID exists, and ExecuteScalar gives null
                // when there is no row, so a non-null result means the receipt number is already
                // taken.
                if (cmd.ExecuteScalar() != null)
                {
                    // FluentValidation rules are only collected at this point. Nothing fails until
                    // Validate runs further down. Every rule added to ValidationRules stays on it,
                    // so each later Validate call re-runs all earlier rules too.
                    ValidationRules.RuleFor(r => r).Custom((r, context) =>
                    {
                        // Every failure in this method carries the receipt number as its attempted
                        // value and an error code such as RecordExists or RecordNotExists, so the
                        // kinds can be told apart. The property name is built from the parent
                        // context's property chain.
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMsg = string.Format("Record already exists. Credit Note Number: {0}", docHeader.AcCusReceiptMID);
                        var error = new ValidationFailure(propertyName, errorMsg, docHeader.AcCusReceiptMID, "RecordExists");
                        context.AddFailure(error);
                    });
                }
            }
            // The location must exist because the company, and through it the company settings,
            // are read from this location further down.
            using (IDbCommand cmd = Db.CreateCommand())
            {
                cmd.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
                cmd.CommandType = System.Data.CommandType.Text;
                System.Data.IDbDataParameter paramDocNo = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
                cmd.Parameters.Add(paramDocNo);
                // This test is the reverse of the receipt check: a null result, meaning no
                // matching location, queues the failure.
                if (cmd.ExecuteScalar() == null)
                {
                    ValidationRules.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMsg = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                        // The failure still reports the receipt number as its attempted value, not
                        // the location ID, which appears only in the message.
                        var error = new ValidationFailure(propertyName, errorMsg, docHeader.AcCusReceiptMID, "RecordNotExists");
                        context.AddFailure(error);
                    });
                }
            }
            // The customer must exist because its row is later read as customer[0] for the
            // currency, the default salesman and the payee name.
            using (IDbCommand cmd = Db.CreateCommand())
            {
                cmd.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
                cmd.CommandType = System.Data.CommandType.Text;
                System.Data.IDbDataParameter paramDocNo = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, typeof(string));
                cmd.Parameters.Add(paramDocNo);


                if (cmd.ExecuteScalar() == null)
                {
                    ValidationRules.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMsg = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                        var error = new ValidationFailure(propertyName, errorMsg, docHeader.AcCusReceiptMID, "RecordNotExists");
                        context.AddFailure(error);
                    });
                }
            }

            var isSalesmanIDProvided = false;
            // The salesman is checked only when one is supplied. Otherwise the customer's default
            // salesman is used further down.
            if (docHeader.AcSalesmanID != null)
            {
                isSalesmanIDProvided = true;
                // A supplied salesman ID that matches no row queues a failure, while a null ID
                // skips this query entirely.
                using (IDbCommand cmd = Db.CreateCommand())
                {
                    cmd.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                    cmd.CommandType = System.Data.CommandType.Text;
                    System.Data.IDbDataParameter paramDocNo = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID, typeof(string));
                    cmd.Parameters.Add(paramDocNo);


                    if (cmd.ExecuteScalar() == null)
                    {
                        ValidationRules.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var errorMsg = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                            var error = new ValidationFailure(propertyName, errorMsg, docHeader.AcCusReceiptMID, "RecordNotExists");
                            context.AddFailure(error);
                        });
                    }
                }

            }


            // This one call reports all the header checks above together: duplicate receipt
            // number, missing location, missing customer and missing salesman.
            validationResult = ValidationRules.Validate(request.CustomerReceipt);
            if (!validationResult.IsValid)
            {
                throw validationResult.ToException(); // for single error message
            }

            // The company ID is read through the location. Every later step that needs the company
            // uses dfrAcCompanyID, including the settings, the e-invoice data, the header and line
            // rows, and the outstanding-document query.
            var paramCompanyID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: System.Data.DbType.String);
            // The company comes from the location. The location's existence is already confirmed,
            // so the company lookup returns a value.
            var dfrAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new System.Data.IDbDataParameter[] { paramCompanyID });
            
            // Auto populate the data.
            var strUserName = "WEB API";

            // Only the first settings row is ever read. It supplies the account numbers, the
            // department and job, two tax IDs and the e-invoice consolidation day used below.
            var comSetting = new List<AcCompanySystemSetting>();
            var paramGetSetting = (System.Data.IDbDataParameter)Db.CreateParam("AcCompanyID", dfrAcCompanyID, dbType: System.Data.DbType.String);
            comSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, AccountNoTradeDebtorBadDebtControl, AcTaxIDSupplyStandardRate, AcTaxIDRealizedGainLoss, EInvoiceMYSConsolidateByDaysAfterMonth FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new System.Data.IDbDataParameter[] { paramGetSetting });


            var customerParam = (System.Data.IDbDataParameter)Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, dbType: System.Data.DbType.String);
            // Five customer columns are selected, but only the currency, the default salesman and
            // the name are used from them.
            List<AcCustomer> customer = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID, AcCustomerName FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new System.Data.IDbDataParameter[] { customerParam });

            // The header keeps the request's receipt number, location, customer and date. Every
            // other field is a fixed default, a lookup result, or a total filled in after the
            // lines are built.
            recHeader.AcCusReceiptMID = docHeader.AcCusReceiptMID;
            recHeader.AcLocationID = docHeader.AcLocationID;
            recHeader.AcCustomerID = docHeader.AcCustomerID;
            recHeader.DocumentDate = docHeader.DocumentDate;
            // This type is fixed for every receipt created here, and the e-invoice branch below
            // tests this value.
            recHeader.AcCusReceiptTypeID = "CUSTOMER RECEIPT";

            // These totals start at zero and are overwritten from the detail and payment lines
            // once both loops have run.
            recHeader.DocumentItemAmount = 0m;
            recHeader.DocumentItemAppliedDiscountAmount = 0m;
            recHeader.DocumentItemAppliedAmount = 0m;
            recHeader.DocumentItemBalanceAmount = 0m;
            recHeader.DocumentPaymentAmount = 0m;
            recHeader.DocumentUnappliedAmount = 0m;

            // customer[0] and comSetting[0] assume that a row exists. The customer row is
            // guaranteed by the check above. The company settings row is not checked, and a
            // missing one throws an index error.
            recHeader.AcCurrencyID = customer[0].AcCurrencyID;
            // The receipt is always in the customer's own currency at rate 1, and no exchange rate
            // is looked up.
            recHeader.CurrencyRate = 1m;

            recHeader.RefDocumentNo = docHeader.RefDocumentNo;
            recHeader.DocumentRemark = docHeader.DocumentRemark;
            recHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            recHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            recHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            recHeader.ExtraRemark4 = docHeader.ExtraRemark4;
            // Text fields with no request value get an empty string rather than null, and the
            // flags are stored as the strings Y and N.
            recHeader.DocumentNote = string.Empty;
            recHeader.IsCancel = "N";
            recHeader.CreateBy = strUserName;
            recHeader.CreateDate = DateTime.Now;
            recHeader.EditBy = strUserName;
            recHeader.EditDate = DateTime.Now;
            // New rows start with Stamp 0 and the same create and edit user, with both dates read
            // from DateTime.Now.
            recHeader.Stamp = 0;

            recHeader.DocumentItemGrossTotal = 0m;
            recHeader.DocumentItemDiscountTotal = 0m;
            recHeader.DocumentItemTotalPrice = 0m;
            recHeader.DocumentDiscountType = string.Empty;
            recHeader.DocumentDiscountAmount = 0m;
            recHeader.DocumentNetAmount = 0m;
            recHeader.DocumentCentBalance = 0m;
            recHeader.DocumentFinalAmount = 0m;
            recHeader.DocumentLocalItemTotalPrice = 0m;
            recHeader.DocumentLocalDiscountAmount = 0m;
            recHeader.DocumentLocalNetAmount = 0m;
            recHeader.DocumentLocalCentBalance = 0m;
            recHeader.DocumentLocalFinalAmount = 0m;
            // The company stored on the header is the one found from the location, not a value
            // from the request.
            recHeader.AcCompanyID = dfrAcCompanyID;
            recHeader.IsEnableGST = "N";
            recHeader.DocumentItemGrossTotalWithGST = 0m;
            recHeader.DocumentItemGrossTotalWithoutGST = 0m;
            recHeader.DocumentItemDiscountAmountWithGST = 0m;
            recHeader.DocumentItemDiscountAmountWithoutGST = 0m;
            recHeader.DocumentItemTotalPriceWithGST = 0m;
            recHeader.DocumentItemTotalPriceWithoutGST = 0m;
            recHeader.DocumentItemGSTAmount = 0m;
            recHeader.DocumentItemLocalGSTAmount = 0m;
            recHeader.DocumentLocalItemGrossTotal = 0m;
            recHeader.DocumentLocalItemGrossTotalWithGST = 0m;
            recHeader.DocumentLocalItemGrossTotalWithoutGST = 0m;
            recHeader.DocumentLocalItemDiscountTotalWithGST = 0m;
            recHeader.DocumentLocalItemDiscountTotalWithoutGST = 0m;
            // The trade debtor, bad debt, discount and tax accounts come from the first company
            // settings row. So do the department and job, which the detail and payment rows copy
            // later.
            recHeader.AccountNoTrade = comSetting[0].AccountNoTradeDebtorControl;
            recHeader.AccountNoTradeBadDebt = comSetting[0].AccountNoTradeDebtorBadDebtControl;
            recHeader.AcAccountDepartmentID = comSetting[0].AcAccountDepartmentID;
            recHeader.AcAccountJobID = comSetting[0].AcAccountJobID;
            recHeader.AccountNoDiscount = comSetting[0].AccountNoSalesDiscount;
            recHeader.AccountNoTax = comSetting[0].AccountNoSalesTax;
            // An empty or null payee falls back to the customer name.
            if (string.IsNullOrEmpty(docHeader.Payee))
            {
                recHeader.Payee = customer[0].AcCustomerName;
            }
            else
            {
                recHeader.Payee = docHeader.Payee;
            }
            recHeader.BusinessRegisterNumber = string.Empty;
            recHeader.AcCountryID = string.Empty;
            recHeader.AcCusSalesOrderMID = string.Empty;
            recHeader.AcTaxIDDeposit = comSetting[0].AcTaxIDSupplyStandardRate;
            // The deposit fields are fixed defaults. Nothing in this method sets a deposit amount,
            // so all deposit values stay zero.
            recHeader.DepositIsGSTInclusive = "Y";
            recHeader.DepositGSTPercent = 0m;
            recHeader.DocumentDepositAmountWithGST = 0m;
            recHeader.DocumentDepositAmountWithoutGST = 0m;
            recHeader.DocumentDepositGSTAmount = 0m;
            recHeader.DocumentLocalDepositGSTAmount = 0m;
            recHeader.DocumentLocalDepositAmountWithGST = 0m;
            recHeader.DocumentLocalDepositAmountWithoutGST = 0m;
            recHeader.IsDetailRemarkFollowMaster = "Y";

            // A salesman given in the request, already confirmed to exist, takes priority;
            // otherwise the customer's default salesman is copied.
            if (isSalesmanIDProvided)
            {
                recHeader.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                recHeader.AcSalesmanID = customer[0].AcSalesmanID;
            }
            recHeader.ExportDeclarationNumber = string.Empty;
            recHeader.BusinessGSTRegistrationNo = string.Empty;
            recHeader.DocumentItemCurrencyAmount = 0m;
            recHeader.DocumentItemCurrencyAppliedDiscountAmount = 0m;
            recHeader.DocumentItemCurrencyAppliedAmount = 0m;
            recHeader.DocumentItemCurrencyBalanceAmount = 0m;
            recHeader.DocumentPaymentCurrencyAmount = 0m;
            recHeader.DocumentUnappliedCurrencyAmount = 0m;
            recHeader.DocumentItemExchangeGainAmount = 0m;
            recHeader.DocumentItemExchangeLossAmount = 0m;
            recHeader.DocumentItemExchangeGainLossAmount = 0m;
            recHeader.IsEnableSVT = "N";
            recHeader.IsEnableSLT = "N";
            recHeader.SSTExemptionCertNumber = string.Empty;
            // The payment currency also follows the customer's currency at rate 1, so the payment
            // and document currencies always match.
            recHeader.AcCurrencyIDPayment = customer[0].AcCurrencyID;
            recHeader.CurrencyRatePayment = 1m;

            #region Init e-Invoice
            // The helper works on the same connection as this service, and the e-invoice flag
            // depends on the document's date without its time and on the company.
            var objEInvoiceMYSHelper = new EInvoiceMYSHelper(Db);
            bool blnIsEnableEInvoiceMYS = objEInvoiceMYSHelper.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, dfrAcCompanyID);
            var objCompanySystemSetting = objEInvoiceMYSHelper.GetCompanySystemSetting(dfrAcCompanyID);
            var objAcCompany = objEInvoiceMYSHelper.GetAcCompany(dfrAcCompanyID);
            // This customer record is separate from the customer list read above. It supplies the
            // buyer fields, the not-applicable flag and the e-invoice currency.
            var objAcCustomer = objEInvoiceMYSHelper.GetAcCustomer(docHeader.AcCustomerID); 

            recHeader.IsEnableEInvoiceMYS = objEInvoiceMYSHelper.BooleanToStringYN(blnIsEnableEInvoiceMYS);
            // Receipts created here are never marked as part of a consolidated e-invoice, even
            // when the consolidation dates below are filled.
            recHeader.IsConsolidatedEInvoice = "N";
            // The receipt type was set to "CUSTOMER RECEIPT" above, so this condition is always
            // true here and the receipt is always marked "Not Applicable" for e-invoice.
            if (objAcCustomer.EInvoiceIsNotApplicable == "Y" || recHeader.AcCusReceiptTypeID != "OTHER RECEIPT")
            {
                recHeader.AcEInvoiceDocumentFlowID = "Not Applicable";
                recHeader.AcEInvoiceDocumentTypeID = "NA";
            }
            else
            {
                recHeader.AcEInvoiceDocumentFlowID = "Ready to Submit";
                recHeader.AcEInvoiceDocumentTypeID = "01";
            }

            
            // The three consolidation dates are set only when e-invoicing is enabled for the
            // document date and company. Otherwise they are left as the new row had them.
            if (blnIsEnableEInvoiceMYS)
            {
                // Get Process Date For Consolidated - Start
                DateTime DocumentDataForConsolidated = docHeader.DocumentDate.Date;

                // The eligible window starts on the document's own date, with the time removed.
                DateTime ProcessDateFrom = DocumentDataForConsolidated.Date;

                // AddMonths(1) moves to the month after the document date and also rolls the year
                // over, so a date of 15 Dec 2024 gives the first day of January 2025. The names
                // are crossed: ConsolidatedMonth holds the year and ConsolidatedYear holds the
                // month, and the constructor on the next lines reads them in that order.
                int ConsolidatedMonth = DocumentDataForConsolidated.AddMonths(1).Year;
                int ConsolidatedYear = DocumentDataForConsolidated.AddMonths(1).Month;

                // For a document dated 31 Jan 2025, AddMonths(1) gives 28 Feb 2025, so this yields
                // 1 Feb 2025. Clamping the day has no effect because only the year and month are
                // kept.
                DateTime ConsolidatedMonthFirstDate = new DateTime(ConsolidatedMonth, ConsolidatedYear, 1);

                DateTime tolDate = ProcessDateFrom;

                // The eligible window always ends on the 7th of the following month, whatever the
                // setting used for the scheduled date below.
                DateTime tmToDate = new DateTime(ConsolidatedMonthFirstDate.Year, ConsolidatedMonthFirstDate.Month, 7);

                // The scheduled submit date falls on day N of the following month, where N is the
                // company setting. For example, N = 7 and a document dated 15 Mar gives 1 Apr + 6
                // days = 7 Apr. Convert.ToInt32 gives 0 for a null setting, which would put the
                // date on the last day of the document's own month.
                DateTime SchDate = ConsolidatedMonthFirstDate.AddDays(Convert.ToInt32(comSetting[0].EInvoiceMYSConsolidateByDaysAfterMonth) - 1);
                // For a document dated 20 Jan 2025 with a setting of 10, the window runs from 20
                // Jan to 7 Feb. The scheduled date is 1 Feb plus 9 days, which is 10 Feb.
                recHeader.ConsolidatedEInvoiceEligibleSubmitDateFrom = tolDate;
                recHeader.ConsolidatedEInvoiceEligibleSubmitDateTo = tmToDate;
                recHeader.ConsolidatedEInvoiceScheduledSubmitDate = SchDate;
                // Get Process Date For Consolidated - End
            }

            #region Update Supplier Info
            #region AcCompany
            // Supplier e-invoice details are copied onto the receipt from the company record as it
            // stands when the receipt is created.
            recHeader.EInvoiceRegName_Supplier = objAcCompany.EInvoiceRegName;
            recHeader.EInvoiceRegTIN_Supplier = objAcCompany.EInvoiceRegTIN;
            recHeader.EInvoiceRegNumber_Supplier = objAcCompany.EInvoiceRegNumber;
            recHeader.EInvoiceSupplierIsMalaysian = objAcCompany.EInvoiceIsMalaysian;
            recHeader.EInvoiceSupplierRegType = objAcCompany.EInvoiceRegType;
            recHeader.EInvoiceSupplierRegNumber_NRIC = objAcCompany.EInvoiceRegNumber_NRIC;
            recHeader.EInvoiceSupplierRegNumber_PASSPORT = objAcCompany.EInvoiceRegNumber_PASSPORT;
            recHeader.EInvoiceSupplierRegNumber_BRN = objAcCompany.EInvoiceRegNumber_BRN;
            recHeader.EInvoiceSupplierRegNumber_ARMY = objAcCompany.EInvoiceRegNumber_ARMY;
            recHeader.EInvoiceRegSSTNumber_Supplier = objAcCompany.EInvoiceRegSSTNumber;
            recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = objAcCompany.EInvoiceRegTourismTaxRegNumber;
            recHeader.EInvoiceRegEmail_Supplier = objAcCompany.EInvoiceRegEmail;
            recHeader.AcEInvoiceSupplierMSICID_Supplier = objAcCompany.AcEInvoiceSupplierMSICID;
            recHeader.EInvoiceRegBusinessActivityDescription_Supplier = objAcCompany.EInvoiceRegBusinessActivityDescription;
            recHeader.EInvoiceAddressLine0_Supplier = objAcCompany.EInvoiceAddressLine0;
            recHeader.EInvoiceAddressLine1_Supplier = objAcCompany.EInvoiceAddressLine1;
            recHeader.EInvoiceAddressLine2_Supplier = objAcCompany.EInvoiceAddressLine2;
            recHeader.EInvoiceAddressPostalZone_Supplier = objAcCompany.EInvoiceAddressPostalZone;
            recHeader.EInvoiceAddressCityName_Supplier = objAcCompany.EInvoiceAddressCityName;
            recHeader.AcEInvoiceAddressStateID_Supplier = objAcCompany.AcEInvoiceAddressStateID;
            recHeader.AcEInvoiceAddressCountryID_Supplier = objAcCompany.AcEInvoiceAddressCountryID;
            recHeader.EInvoiceRegContactNumber_Supplier = objAcCompany.EInvoiceRegContactNumber;
            #endregion AcCompany
            #endregion Update Supplier Info

            #region Update Buyer Info
            #region AcCustomer
            // Buyer details are likewise copied field by field from the helper's customer record.
            recHeader.EInvoiceRegName_Buyer = objAcCustomer.EInvoiceRegName;
            recHeader.EInvoiceRegTIN_Buyer = objAcCustomer.EInvoiceRegTIN;
            recHeader.EInvoiceRegNumber_Buyer = objAcCustomer.EInvoiceRegNumber;
            recHeader.EInvoiceBuyerIsMalaysian = objAcCustomer.EInvoiceIsMalaysian;
            recHeader.EInvoiceBuyerRegType = objAcCustomer.EInvoiceRegType;
            recHeader.EInvoiceBuyerRegNumber_NRIC = objAcCustomer.EInvoiceRegNumber_NRIC;
            recHeader.EInvoiceBuyerRegNumber_PASSPORT = objAcCustomer.EInvoiceRegNumber_PASSPORT;
            recHeader.EInvoiceBuyerRegNumber_BRN = objAcCustomer.EInvoiceRegNumber_BRN;
            recHeader.EInvoiceBuyerRegNumber_ARMY = objAcCustomer.EInvoiceRegNumber_ARMY;
            recHeader.EInvoiceRegSSTNumber_Buyer = objAcCustomer.EInvoiceRegSSTNumber;
            recHeader.EInvoiceRegEmail_Buyer = objAcCustomer.EInvoiceRegEmail;
            recHeader.EInvoiceAddressLine0_Buyer = objAcCustomer.EInvoiceAddressLine0;
            recHeader.EInvoiceAddressLine1_Buyer = objAcCustomer.EInvoiceAddressLine1;
            recHeader.EInvoiceAddressLine2_Buyer = objAcCustomer.EInvoiceAddressLine2;
            recHeader.EInvoiceAddressPostalZone_Buyer = objAcCustomer.EInvoiceAddressPostalZone;
            recHeader.EInvoiceAddressCityName_Buyer = objAcCustomer.EInvoiceAddressCityName;
            recHeader.AcEInvoiceAddressStateID_Buyer = objAcCustomer.AcEInvoiceAddressStateID;
            recHeader.AcEInvoiceAddressCountryID_Buyer = objAcCustomer.AcEInvoiceAddressCountryID;
            recHeader.EInvoiceRegContactNumber_Buyer = objAcCustomer.EInvoiceRegContactNumber;
            #endregion AcCustomer
            #endregion Update Buyer Info

            #region Others

            // InitEInvoiceData is asked for the company's e-invoice defaults, and only the version
            // is taken from its result.
            var objEInvoiceMYSHelperOthers = objEInvoiceMYSHelper.InitEInvoiceData(dfrAcCompanyID);
            // When the helper returns no data, the e-invoice version defaults to "1.0".
            if(objEInvoiceMYSHelperOthers != null)
                recHeader.EInvoiceVersion = objEInvoiceMYSHelperOthers.EInvoiceVersion;
            else
                recHeader.EInvoiceVersion = "1.0";
            
            // The e-invoice document number is the receipt number. The fields for an earlier
            // validated or cancelled document start empty.
            recHeader.EInvoiceDocumentNumber = recHeader.AcCusReceiptMID;
            recHeader.EInvoiceValidationUUID_Original = string.Empty;
            recHeader.EInvoiceCancelReason = string.Empty;
            
            #region Update DateTime
            // EInvoiceDate keeps only the date part of the document date.
            recHeader.EInvoiceDate = docHeader.DocumentDate.Date;
            // This keeps the document's date and adds the server's current time of day to it.
            recHeader.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(DateTime.Now.TimeOfDay);
            #endregion Update DateTime

            recHeader.EInvoiceIssuerDigitalSignature = string.Empty;
            // The e-invoice currency comes from the helper's customer record at rate 1, while the
            // receipt currency came from the earlier customer query.
            recHeader.AcEInvoiceCurrencyID = objAcCustomer.AcCurrencyID;
            recHeader.EInvoiceCurrencyRate = 1;
            // No billing frequency or billing period is set for a receipt created here.
            recHeader.AcEInvoiceBillingFrequencyID = null;
            recHeader.EInvoiceBillingPeriodStartDate = null;
            recHeader.EInvoiceBillingPeriodEndDate = null;
            #endregion Others

            #region Update Misc
            // The tax breakdown fields are zero or null, because no line in this method computes
            // tax.
            recHeader.EInvoiceDocumentTaxAmountPerTaxType = 0m;
            recHeader.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0m;
            recHeader.EInvoiceDocumentTaxExemptionDetails = null;
            recHeader.EInvoiceDocumentAmountExemptedFromTax = 0m;
            // These read header totals that were all set to zero above, so the e-invoice totals
            // are stored as zero.
            recHeader.EInvoiceTotalExcludingTax = recHeader.DocumentItemTotalPriceWithoutGST;
            recHeader.EInvoiceTotalIncludingTax = recHeader.DocumentFinalAmount;
            recHeader.EInvoiceTotalDiscountValue = recHeader.DocumentItemDiscountAmountWithoutGST;
            recHeader.EInvoiceTotalFeeChargeAmount = 0m;
            recHeader.EInvoiceTotalTaxAmount = recHeader.DocumentItemGSTAmount;
            recHeader.EInvoiceTotalNetAmount = recHeader.DocumentNetAmount;
            recHeader.EInvoiceRoundingAmount = recHeader.DocumentLocalCentBalance;
            // Payment mode, bank account, payment terms, prepayment and bill reference are left
            // null or zero on the e-invoice.
            recHeader.AcEInvoicePaymentModeID = null;
            recHeader.EInvoiceSupplierBankAccountNumber = null;
            recHeader.EInvoicePaymentTerms = null;
            recHeader.EInvoicePrePaymentAmount = 0m;
            recHeader.EInvoicePrePaymentDate = null;
            recHeader.EInvoicePrePaymentDateTime = null;
            recHeader.EInvoicePrePaymentReferenceNumber = null;
            recHeader.EInvoiceBillReferenceNumber = null;
            // No separate shipping recipient is used. Billing is marked as the same as shipping,
            // the recipient fields are null, and Y and BRN are fixed defaults for nationality and
            // registration type.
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
            // Additional discount, additional fee and other charges are turned off and set to
            // zero.
            recHeader.EInvoiceAdditionalDiscountAmount = 0m;
            recHeader.EInvoiceAdditionalFeeAmount = 0m;
            recHeader.EInvoiceOtherChargesIsEnabled = "N";
            recHeader.EInvoiceOtherChargesAmount = 0m;
            recHeader.EInvoiceOtherChargesReason = null;
            #endregion Update Misc
            #endregion

            // Each payment line is validated and expanded in request order. An unknown payment
            // method stops the request at that line, before any detail line is looked at.
            foreach (var detRow in docPaymentDetail)
            {
                AcCusReceiptPay recPayDetailsRow = new AcCusReceiptPay();
                // The payment method lookup returns the payment and bank charge accounts that the
                // payment row uses.
                var paramPaymentMethod = (System.Data.IDbDataParameter)Db.CreateParam("AcBillPaymentMethodID", detRow.AcBillPaymentMethodID, dbType: System.Data.DbType.String);
                List<AcBillPaymentMethod> paymentMethod = Db.SqlList<AcBillPaymentMethod>("SELECT AcBillPaymentMethodID, AccountNoPayment, AccountNoBankCharge FROM AcBillPaymentMethod WHERE AcBillPaymentMethodID = @AcBillPaymentMethodID", new System.Data.IDbDataParameter[] { paramPaymentMethod });
                // Both a null and an empty result count as an unknown payment method.
                if(paymentMethod == null || paymentMethod.Count == 0)
                {
                    ValidationRules.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMsg = string.Format("Bill Payment Method ID not exists. Bill Payment Method ID: {0}", detRow.AcBillPaymentMethodID);
                        var error = new ValidationFailure(propertyName, errorMsg, docHeader.AcCusReceiptMID, "RecordNotExists");
                        context.AddFailure(error);
                    });
                }
                // Validation runs inside the loop so that an unknown payment method throws before
                // paymentMethod[0] is read below. Without it, an empty list would throw an index
                // error instead of a validation message.
                validationResult = ValidationRules.Validate(request.CustomerReceipt);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException(); // for single error message
                }
                // Row IDs are new GUIDs, while ItemNo from the request sets both the item number
                // and the display order.
                recPayDetailsRow.AcCusReceiptPayID = Guid.NewGuid().ToString();
                // The header's receipt number ties each payment row to the receipt.
                recPayDetailsRow.AcCusReceiptMID = docHeader.AcCusReceiptMID;

                // ItemNo is copied as sent, and this loop does not check it for duplicates or
                // gaps.
                recPayDetailsRow.ItemNo = detRow.ItemNo;
                recPayDetailsRow.ItemDisplaySeq = detRow.ItemNo;
                recPayDetailsRow.AcBillPaymentMethodID = detRow.AcBillPaymentMethodID;
                recPayDetailsRow.ItemReferenceNumber = detRow.ItemReferenceNumber;
                recPayDetailsRow.ItemRemark1 = detRow.ItemRemark1;
                // Only the first remark and the reference number come from the request. The second
                // remark is always empty and no bank charge is recorded.
                recPayDetailsRow.ItemRemark2 = "";
                recPayDetailsRow.ItemCurrencyRate = 1m;
                recPayDetailsRow.ItemBankCharge = 0m;
                // Payments are stored at rate 1, so the local, currency and base payment amounts
                // all take the submitted currency amount.
                recPayDetailsRow.ItemPaymentAmount = detRow.ItemCurrencyPaymentAmount;

                recPayDetailsRow.CreateBy = strUserName;
                recPayDetailsRow.CreateDate = DateTime.Now;
                recPayDetailsRow.EditBy = strUserName;
                recPayDetailsRow.EditDate = DateTime.Now;
                recPayDetailsRow.Stamp = 0;

                recPayDetailsRow.AcCompanyID = dfrAcCompanyID;
                recPayDetailsRow.AcLocationID = docHeader.AcLocationID;
                // paymentMethod[0] is reached only after the validation above has passed, so the
                // list has at least one row here.
                recPayDetailsRow.AccountNoPayment = paymentMethod[0].AccountNoPayment;
                recPayDetailsRow.AccountNoBankCharge = paymentMethod[0].AccountNoBankCharge;
                // Department and job follow the header, which took them from the company settings.
                recPayDetailsRow.AcAccountDepartmentID = recHeader.AcAccountDepartmentID;
                recPayDetailsRow.AcAccountJobID = recHeader.AcAccountJobID;
                // Each payment starts as not voided, with no payment date or void date.
                recPayDetailsRow.IsPaymentVoid = "N";
                recPayDetailsRow.PaymentDate = null;
                recPayDetailsRow.PaymentVoidDate = null;
                // Payment rows are not matched to any document; the matching is carried by the
                // detail rows built below.
                recPayDetailsRow.MatchIsActive = "N";
                recPayDetailsRow.MatchType = string.Empty;
                recPayDetailsRow.MatchDocumentNo = string.Empty;
                recPayDetailsRow.MatchItemNo = 0;
                recPayDetailsRow.ItemLocalPaymentAmount = detRow.ItemCurrencyPaymentAmount;
                recPayDetailsRow.ItemCurrencyPaymentAmount = detRow.ItemCurrencyPaymentAmount;
                // Rows are only collected here, and nothing is written until every check in the
                // method has passed.
                recPayDetails.Add(recPayDetailsRow);
            }

            var ValidationRules_Detail = new CustomerCreditNoteSimpleValidator();
            // This loads the outstanding documents for this customer, currency and company only.
            // Invoices in another currency can therefore never match, because the receipt currency
            // is taken from the customer.
            var dbOutStandingDocument = Db.SqlList<pfapi70060GetCustomerOutstandingDocumentListing>("EXEC dbo.pfapi70060GetCustomerOutstandingDocumentListing @AcCustomerID, @AcCurrencyID, @strAcCompanyID",
                new
                {
                    AcCustomerID = recHeader.AcCustomerID,
                    AcCurrencyID = recHeader.AcCurrencyID,
                    strAcCompanyID = dfrAcCompanyID,
                });
            // Each applied line must name a document from the outstanding listing, and the
            // request's own document fields are used only to find it.
            foreach (var detRow in docDetail)
            {
                // An invoice line is matched on both MatchDocumentNo and MatchType. If several
                // outstanding rows share the pair, only the first one is used.
                var matchDoc = dbOutStandingDocument.Where(x => x.MatchDocumentNo == detRow.MatchDocumentNo && x.MatchType == detRow.MatchType).FirstOrDefault();
                if(matchDoc == null)
                {
                    ValidationRules.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("MatchDocumentNo");
                        var errorMsg = string.Format("Outstanding document number not exists. Match Type: {0}; Match Doucment Number: {1}", detRow.MatchType, detRow.MatchDocumentNo);
                        var error = new ValidationFailure(propertyName, errorMsg, docHeader.AcCusReceiptMID, "MatchDocumentNotExists");
                        context.AddFailure(error);
                    });
                }
                else
                {
                    // The applied amount is checked against the document's balance amount,
                    // ItemCurrencyBalanceAmount, which is also the amount the message reports.
                    if(detRow.ItemCurrencyAppliedAmount > matchDoc.ItemCurrencyBalanceAmount)
                    {
                        // With a balance of 200.00, applying 250.00 fails, while applying exactly
                        // 200.00 passes, because the test is strictly greater.
                        ValidationRules.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("ItemCurrencyAppliedAmount");
                            var errorMsg = string.Format("Applied amount shouldn't greater than outstanding amount. Match Type: {0}; Match Doucment Number: {1}; Balance Amount: {2:n2}", detRow.MatchType, detRow.MatchDocumentNo, matchDoc.ItemCurrencyBalanceAmount);
                            var error = new ValidationFailure(propertyName, errorMsg, docHeader.AcCusReceiptMID, "AppliedAmountViolation");
                            context.AddFailure(error);
                        });
                    }
                    // The client must send back the exact current amount of the outstanding
                    // document. Any difference is treated as stale data, so a document that
                    // changed after the client loaded it is rejected.
                    if(detRow.ItemCurrencyAmount !=  matchDoc.ItemCurrencyAmount)
                    {
                        // A line sent with 1,000.00 fails when the listing now shows 1,050.00, and
                        // the message reports both amounts.
                        ValidationRules.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("ItemCurrencyAmount");
                            var errorMsg = string.Format("Outdated data for ItemCurrencyAmount. Please refresh and submit again. Match Type: {0}; Match Doucment Number: {1}; Item Amount: {2:n2}; Updated Item Amount: {3:n2}", detRow.MatchType, detRow.MatchDocumentNo, detRow.ItemCurrencyAmount, matchDoc.ItemCurrencyAmount);
                            var error = new ValidationFailure(propertyName, errorMsg, docHeader.AcCusReceiptMID, "OutdatedData");
                            context.AddFailure(error);
                        });
                    }
                }

                // The same reasoning applies here: a missing outstanding document throws at this
                // point, before the matchDoc fields are read below.
                validationResult = ValidationRules.Validate(request.CustomerReceipt);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException(); // for single error message
                }

                AcCusReceiptD recDetailsRow = new AcCusReceiptD();
                // Detail rows also get new GUIDs and take both their number and their display
                // order from the request's ItemNo.
                recDetailsRow.AcCusReceiptDID = Guid.NewGuid().ToString();
                recDetailsRow.AcCusReceiptMID = recHeader.AcCusReceiptMID;
                 recDetailsRow.ItemNo = detRow.ItemNo;
                recDetailsRow.ItemDisplaySeq = detRow.ItemNo;
                
                // Match type, number, date and term are copied from the outstanding row, not from
                // the request; the request's values only served to find it.
                recDetailsRow.MatchType = matchDoc.MatchType;
                recDetailsRow.MatchDocumentNo = matchDoc.MatchDocumentNo;
                recDetailsRow.MatchDocumentDate = matchDoc.MatchDocumentDate;
                recDetailsRow.AcTermID = matchDoc.AcTermID;
                // ItemAmount already equals the listing's amount, because any difference was
                // rejected above.
                recDetailsRow.ItemAmount = detRow.ItemCurrencyAmount;
                recDetailsRow.ItemAppliedDiscountAmount = 0m;
                recDetailsRow.ItemAppliedAmount = detRow.ItemCurrencyAppliedAmount;
                // The balance amount is taken as submitted. The checks above compare only the
                // applied amount and the item amount with the listing.
                recDetailsRow.ItemBalanceAmount = detRow.ItemCurrencyBalanceAmount;
                recDetailsRow.ItemRemark1 = string.Empty;
                recDetailsRow.ItemRemark2 = string.Empty;
                
                recDetailsRow.CreateBy = strUserName;
                recDetailsRow.CreateDate = DateTime.Now;
                recDetailsRow.EditBy = strUserName;
                recDetailsRow.EditDate = DateTime.Now;
                recDetailsRow.Stamp = 0;

                recDetailsRow.AcCompanyID = dfrAcCompanyID;
                recDetailsRow.AcLocationID = docHeader.AcLocationID;
                // Receipt lines carry no item pricing, discount or GST: the quantity is 1 and
                // every price and tax amount is zero.
                recDetailsRow.ItemUnitPrice = 0m;
                recDetailsRow.ItemQuantity = 1m;
                recDetailsRow.ItemGrossTotal = 0m;
                recDetailsRow.ItemDiscountType = string.Empty;
                recDetailsRow.ItemDiscountAmount = 0m;
                recDetailsRow.ItemTotalPrice = 0m;
                recDetailsRow.ItemCurrencyRate = 1m;
                recDetailsRow.ItemLocalGrossTotal = 0m;
                recDetailsRow.ItemLocalDiscountAmount = 0m;
                recDetailsRow.ItemLocalTotalPrice = 0m;
                recDetailsRow.AcTaxID = string.Empty;
                recDetailsRow.ItemIsGSTInclusive = "N";
                recDetailsRow.ItemIsCapitalGoods = "N";
                recDetailsRow.ItemGSTPercent = 0m;
                recDetailsRow.ItemUnitPriceInput = 0m;
                recDetailsRow.ItemUnitPriceWithGST = 0m;
                recDetailsRow.ItemUnitPriceWithoutGST = 0m;
                recDetailsRow.ItemGrossTotalWithGST = 0m;
                recDetailsRow.ItemGrossTotalWithoutGST = 0m;
                recDetailsRow.ItemDiscountAmountWithGST = 0m;
                recDetailsRow.ItemDiscountAmountWithoutGST = 0m;
                recDetailsRow.ItemTotalPriceWithGST = 0m;
                recDetailsRow.ItemTotalPriceWithoutGST = 0m;
                recDetailsRow.ItemGSTAmount = 0m;
                recDetailsRow.ItemLocalGSTAmount = 0m;
                recDetailsRow.ItemLocalGrossTotalWithGST = 0m;
                recDetailsRow.ItemLocalGrossTotalWithoutGST = 0m;
                recDetailsRow.ItemLocalDiscountAmountWithGST = 0m;
                recDetailsRow.ItemLocalDiscountAmountWithoutGST = 0m;
                recDetailsRow.ItemLocalTotalPriceWithGST = 0m;
                recDetailsRow.ItemLocalTotalPriceWithoutGST = 0m;
                // The sales and GST output accounts, and the realized gain or loss tax ID below,
                // come from the first company settings row.
                recDetailsRow.AccountNoItem = comSetting[0].AccountNoSales;
                recDetailsRow.AccountNoGST = comSetting[0].AccountNoGSTOutputControl;
                recDetailsRow.AcAccountDepartmentID = recHeader.AcAccountDepartmentID;
                recDetailsRow.AcAccountJobID = recHeader.AcAccountJobID;
                recDetailsRow.IsBadDebtRelief = "N";
                recDetailsRow.ItemCurrencyAmount = detRow.ItemCurrencyAmount;
                recDetailsRow.ItemCurrencyAppliedDiscountAmount = 0m;
                recDetailsRow.ItemCurrencyAppliedAmount = detRow.ItemCurrencyAppliedAmount;
                recDetailsRow.ItemCurrencyBalanceAmount = detRow.ItemCurrencyBalanceAmount;
                // Exchange gain and loss are zero, in line with the fixed rates of 1 on every
                // line.
                recDetailsRow.ItemExchangeGainAmount = 0m;
                recDetailsRow.ItemExchangeLossAmount = 0m;
                recDetailsRow.ItemExchangeGainLossAmount = 0m;
                recDetailsRow.AcTaxIDRealizedGainLoss = comSetting[0].AcTaxIDRealizedGainLoss;
                recDetailsRow.MatchDocumentCurrencyRate = 1m;
                // The customer and location of the matched document come from the listing row.
                recDetailsRow.AcCustomerID = matchDoc.AcCustomerID;
                recDetailsRow.AcTariffID = string.Empty;
                recDetailsRow.MatchDocumentAcLocationID = matchDoc.MatchDocumentAcLocationID;
                recDetailsRow.ItemRemark3 = string.Empty;
                recDetailsRow.ItemCurrencyRatePayment = 1m;

                var strDescription = detRow.ItemRemark1;
                // The e-invoice description is cut to at most 300 characters. A null ItemRemark1
                // would throw here.
                recDetailsRow.EInvoiceItemDescription = (strDescription.Length <= 300) ? strDescription : strDescription.Substring(0, 300);
                // These e-invoice line values read the zeroed price fields and the quantity of 1,
                // so each line reports zero amounts and a quantity of 1.
                recDetailsRow.EInvoiceItemUnitPrice = recDetailsRow.ItemUnitPriceWithoutGST;
                recDetailsRow.EInvoiceItemTaxRate = 0m;
                recDetailsRow.EInvoiceItemTaxAmount = 0m;
                recDetailsRow.EInvoiceItemSubTotal = recDetailsRow.ItemGrossTotalWithoutGST;
                recDetailsRow.EInvoiceItemTotalExcludingTax = recDetailsRow.ItemTotalPriceWithoutGST;
                recDetailsRow.EInvoiceItemQuantity = recDetailsRow.ItemQuantity;
                // The tax type and classification codes are the same fixed values for every line.
                recDetailsRow.AcEInvoiceItemTaxTypeID = "06";
                recDetailsRow.AcEInvoiceItemClassificationID = "022";

                recDetails.Add(recDetailsRow);
            }
            // These start at zero so that a receipt with no detail lines is still saved with zero
            // totals. It then counts as an unapplied payment.
            recHeader.DocumentItemCurrencyAppliedAmount = 0m;
            recHeader.DocumentItemCurrencyAmount = 0m;
            recHeader.DocumentItemCurrencyBalanceAmount = 0m;
            if (recDetails.Count > 0)
            {
                // Applied amounts of 120 and 80 give 200, and the item and balance totals are
                // summed the same way.
                recHeader.DocumentItemCurrencyAppliedAmount = recDetails.Sum(item => item.ItemCurrencyAppliedAmount);
                recHeader.DocumentItemCurrencyAmount = recDetails.Sum(item => item.ItemCurrencyAmount);
                recHeader.DocumentItemCurrencyBalanceAmount = recDetails.Sum(item => item.ItemCurrencyBalanceAmount);
            }
            // Every rate on this document is 1, so the local amounts are copies of the currency
            // amounts.
            recHeader.DocumentItemAmount = recHeader.DocumentItemCurrencyAmount;
            recHeader.DocumentItemAppliedAmount = recHeader.DocumentItemCurrencyAppliedAmount;
            recHeader.DocumentItemBalanceAmount = recHeader.DocumentItemCurrencyBalanceAmount;
            
            recHeader.DocumentPaymentCurrencyAmount = 0m;
            if (recPayDetails.Count > 0)
            {
                // Payment lines of 400 and 100 give a payment total of 500.
                recHeader.DocumentPaymentCurrencyAmount = recPayDetails.Sum(item => item.ItemCurrencyPaymentAmount);
            }
            recHeader.DocumentPaymentAmount = recHeader.DocumentPaymentCurrencyAmount;

            

            // Unapplied means paid minus applied. For example, payments of 500 and applied lines
            // of 300 + 150 give 50 unapplied. A negative result is rejected below.
            recHeader.DocumentUnappliedCurrencyAmount = recHeader.DocumentPaymentCurrencyAmount - recHeader.DocumentItemCurrencyAppliedAmount;
            recHeader.DocumentUnappliedAmount = recHeader.DocumentUnappliedCurrencyAmount;

            // Zero unapplied passes, which means payments that exactly cover the applied lines are
            // accepted; only a shortfall fails.
            if(recHeader.DocumentUnappliedCurrencyAmount < 0m)
            {
                ValidationRules.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errorMsg = string.Format("Total payment amount shouldn't less than total applied amount. Total Payment Amount: {0:n2}; Total Applied Amount: {1:n2}", recHeader.DocumentPaymentCurrencyAmount, recHeader.DocumentItemCurrencyAppliedAmount);
                    var error = new ValidationFailure(propertyName, errorMsg, docHeader.AcCusReceiptMID, "RecordNotExists");
                    context.AddFailure(error);
                });
            }
            // This is the last check before writing. It reports a payment shortfall and also
            // re-runs every rule queued so far.
            validationResult = ValidationRules.Validate(request.CustomerReceipt);
            if (!validationResult.IsValid)
            {
                throw validationResult.ToException(); // for single error message
            }
            // The header, detail and payment rows are committed together or not at all. When a
            // save fails, the rollback is followed by a validation exception that carries the
            // database message.
            var trans = Db.OpenTransaction();
            try
            {
                // The header is written first, then the detail rows, then the payment rows, all
                // inside the open transaction.
                Db.Save(recHeader);
                foreach (var recDetailsRow in recDetails)
                {
                    Db.Save(recDetailsRow);
                }
                foreach (var recPayDetailsRow in recPayDetails)
                {
                    Db.Save(recPayDetailsRow);
                }
                trans.Commit();
            }
            catch (Exception ex)
            {
                // After the rollback the failure is queued and Validate throws at once, so the
                // posting steps never run on an unsaved receipt.
                trans.Rollback();
                ValidationRules.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var errorMsg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusReceiptMID, Environment.NewLine, ex.Message);
                    var error = new ValidationFailure(propertyName, errorMsg, docHeader.AcCusReceiptMID, "DocumentSaving");
                    context.AddFailure(error);
                });
                validationResult = ValidationRules.Validate(request.CustomerReceipt);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException(); // for single error message
                }
            }

            // Posting runs after the commit and outside the transaction. If a step fails, the
            // receipt stays saved and the error names the step that failed, using strPostingSteps.
            var strPostingSteps = "";
            try
            {
                // Each step records its label before it runs, so the label in an error message is
                // the one for the step that threw.
                strPostingSteps = "Posting State";
                using (var cmd = Db.CreateCommand())
                {
                    // The posting state is reset first so that the posting steps after it start
                    // from a known state. The steps run in a fixed order.
                    cmd.CommandText = "EXEC dbo.pfPostCusReceiptPostingState @DocumentNumber, 'RESET'";
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusReceiptMID));
                    var obj = cmd.ExecNonQuery();
                }
                strPostingSteps = "Posting Statement";
                using (var cmd = Db.CreateCommand())
                {
                    cmd.CommandText = "EXEC dbo.pfPostCusReceiptToStatement @DocumentNumber";
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusReceiptMID));
                    var obj = cmd.ExecNonQuery();
                }
                strPostingSteps = "Posting GST";
                using (var cmd = Db.CreateCommand())
                {
                    cmd.CommandText = "EXEC dbo.pfPostCusReceiptGST @DocumentNumber";
                    cmd.CommandType = System.Data.CommandType.Text;

                    cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusReceiptMID));
                    var obj = cmd.ExecNonQuery();
                }
                strPostingSteps = "Posting EInvoice";
                using (var cmd = Db.CreateCommand())
                {
                    cmd.CommandText = "EXEC dbo.pfPostCusReceiptEInvoice @DocumentNumber";
                    cmd.CommandType = System.Data.CommandType.Text;

                    cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusReceiptMID));
                    // This step calls ExecuteNonQuery on the command itself, while the other steps
                    // use the ExecNonQuery extension. Both run the procedure without reading a
                    // result.
                    cmd.ExecuteNonQuery();
                }
                strPostingSteps = "Posting Account";
                using (var cmd = Db.CreateCommand())
                {
                    cmd.CommandText = "EXEC dbo.pfPostCusReceiptAccount @DocumentNumber";
                    cmd.CommandType = System.Data.CommandType.Text;

                    cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusReceiptMID));
                    var obj = cmd.ExecNonQuery();
                }

                strPostingSteps = "Posting Receipt Sales Order Deposit";
                using (var cmd = Db.CreateCommand())
                {
                    cmd.CommandText = "EXEC dbo.pfPostCusReceiptSalesOrderDeposit @DocumentNumber";
                    cmd.CommandType = System.Data.CommandType.Text;

                    cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusReceiptMID));
                    var obj = cmd.ExecNonQuery();
                }

                strPostingSteps = "Posting Receipt PDC Post Dated Cheque";
                using (var cmd = Db.CreateCommand())
                {
                    cmd.CommandText = "EXEC dbo.pfPostCusReceiptPDC @DocumentNumber";
                    cmd.CommandType = System.Data.CommandType.Text;

                    cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusReceiptMID));
                    var obj = cmd.ExecNonQuery();
                }

                
            }
            catch (Exception ex)
            {
                // A posting failure is queued with the step label and the database message, and
                // Validate then throws. The saved receipt is not removed, so it stays stored with
                // the steps before the failing one already run.
                ValidationRules.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var errorMsg = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusReceiptMID, Environment.NewLine, ex.Message);
                    var error = new ValidationFailure(propertyName, errorMsg, docHeader.AcCusReceiptMID, "DocumentPosting");
                    context.AddFailure(error);
                });
                validationResult = ValidationRules.Validate(request.CustomerReceipt);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException(); // for single error message
                }
            }
           

            // This point is reached only when saving and every posting step have succeeded.
            var createdOrder = new CustomerReceiptSimple();
            // The receipt is read back from the database so the response reflects any changes the
            // posting procedures made. Lines are ordered by ItemNo.
            createdOrder.DocumentHeader = Db.Single<AcCusReceiptMSimple>(x => x.AcCusReceiptMID == docHeader.AcCusReceiptMID);
            // Details and payments are filtered in the query by receipt number and then sorted by
            // ItemNo in memory.
            createdOrder.DocumentDetails = Db.Select<AcCusReceiptDSimple>(o => o.AcCusReceiptMID == docHeader.AcCusReceiptMID).OrderBy(p => p.ItemNo).ToList();
            createdOrder.DocumentPaymentDetails = Db.Select<AcCusReceiptPaySimple>(o => o.AcCusReceiptMID == docHeader.AcCusReceiptMID).OrderBy(p => p.ItemNo).ToList();

            return new CreateCustomerReceiptSimpleResponse
            {
                CustomerReceipt = createdOrder
            };
        }
    }
}
