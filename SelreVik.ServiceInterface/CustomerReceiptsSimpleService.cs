/*
 * Creates a customer receipt from a simplified request. It validates the input, builds the full
 * header, payment and detail rows from the request plus company and customer defaults, saves them
 * in one transaction, runs a fixed series of posting procedures, then returns the rows read back
 * from the database. Each failure is recorded by adding an always-failing custom rule to one
 * shared CustomerReceiptSimpleValidator and calling Validate, which throws. Because rules are
 * never removed, every later Validate reruns all rules added before it. Header totals come from
 * the built detail and payment rows before anything is saved.
 */
using ServiceStack;
using ServiceStack.Configuration;
using ServiceStack.OrmLite;
using ServiceStack.OrmLite.Dapper;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Linq;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every request must be authenticated; the Post action also requires the
    /// CustomerReceipt-Transaction.ADD permission.
    /// </summary>
    [ServiceStack.Authenticate]
    public class CustomerReceiptsSimpleService : ServiceStack.Service
    {
        const int PageCount = 20;

        /// <summary>
        /// Handles CreateCustomerReceiptSimple from start to finish, and the order matters. Every
        /// check runs before anything is written. Rows are saved and committed before posting
        /// starts, and the response is read back last. Any failure reaches the caller as a
        /// validation exception, and no later step runs once one is thrown. A posting failure
        /// happens after the commit, so this method does not undo the saved rows.
        /// </summary>
        [RequiredPermission("CustomerReceipt-Transaction.ADD")]
        public object Post(CreateCustomerReceiptSimple request)
        {
            // Raises the OrmLite command timeout on this connection to 600 seconds, which is ten
            // minutes.
            Db.SetCommandTimeout(600);
            // Maps the request parts onto the Simple entity types by matching property names.
            // These hold the caller's values; the rec* records below are what gets saved.
            AcCusReceiptMSimple docHeader = request.CustomerReceipt.DocumentHeader.ConvertTo<AcCusReceiptMSimple>();
            List<AcCusReceiptDSimple> docDetails = request.CustomerReceipt.DocumentDetails.ConvertTo<List<AcCusReceiptDSimple>>();
            List<AcCusReceiptPaySimple> docPayment = request.CustomerReceipt.DocumentPaymentDetails.ConvertTo<List<AcCusReceiptPaySimple>>();

            // The full records that are written to the database, filled from the simple ones plus
            // company, customer and payment-method defaults.
            AcCusReceiptM recHeader = new AcCusReceiptM();
            List<AcCusReceiptD> recDetails = new List<AcCusReceiptD>();
            List<AcCusReceiptPay> recPayment = new List<AcCusReceiptPay>();

            #region Basic Data Validation

            // The first pass checks only the request's shape, and it throws before any database
            // lookup, so malformed input never reaches the queries below.
            CustomerReceiptSimple_Add_Validator validatorBasic = new CustomerReceiptSimple_Add_Validator();
            ServiceStack.FluentValidation.Results.ValidationResult results = new ServiceStack.FluentValidation.Results.ValidationResult();
            results = validatorBasic.Validate(request.CustomerReceipt);
            if (!results.IsValid) throw results.ToException();

            #endregion

            #region Auto Gen Validation

            // This one validator collects every later check. A check that finds a problem
            // registers a Custom rule whose body adds its failure unconditionally, so registering
            // a rule is how a failure is recorded. The next Validate call then reports it and
            // throws.
            CustomerReceiptSimpleValidator validator = new CustomerReceiptSimpleValidator();

            #region Check if same document number exists
            // Each existence check runs SELECT 1 by key with ExecuteScalar, which returns null
            // when no row matches. Here a non-null result means the receipt number is already
            // taken, so the test is the reverse of the lookups that follow.
            IDbCommand dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcCusReceiptM WHERE AcCusReceiptMID = @AcCusReceiptMID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter dbParam = Db.CreateParam("AcCusReceiptMID", docHeader.AcCusReceiptMID);
            dbCmd.Parameters.Add(dbParam);
            var count = dbCmd.ExecuteScalar();
            if (count != null)
            {
                // The closure reads docHeader when Validate runs, not when the rule is registered.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    // Failures are reported under IsExists with an error code. The attempted value
                    // passed is the receipt number, not the key that was looked up.
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string message = string.Format("Record already exists. Credit Note Number: {0}", docHeader.AcCusReceiptMID);
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCusReceiptMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }
            #endregion

            #region Check if Location exists
            // The location must exist. Its row also supplies the company ID read after validation,
            // so this check guards that later lookup.
            dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmd.CommandType = CommandType.Text;
            dbParam = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            dbCmd.Parameters.Add(dbParam);
            count = dbCmd.ExecuteScalar();
            if (count == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string message = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCusReceiptMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }
            #endregion

            #region Check if AcCustomerID exists
            // The customer must exist. Its row is read with [0] below for currency, salesman and
            // name, so without this check those reads would hit an empty list.
            dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            dbCmd.CommandType = CommandType.Text;
            dbParam = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID);
            dbCmd.Parameters.Add(dbParam);
            count = dbCmd.ExecuteScalar();
            if (count == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string message = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCusReceiptMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }
            #endregion

            #region Check if AcSalesmanID exists
            // A salesman in the request sets this flag, and the flag only decides which salesman
            // goes on the header: the request's or the customer's default. When no salesman is
            // supplied, no lookup runs and the flag stays false.
            bool receiptIsPOS = false;
            if (docHeader.AcSalesmanID != null)
            {
                receiptIsPOS = true;
                dbCmd = Db.CreateCommand();
                dbCmd.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                dbCmd.CommandType = CommandType.Text;
                dbParam = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID);
                dbCmd.Parameters.Add(dbParam);
                count = dbCmd.ExecuteScalar();
                if (count == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string message = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCusReceiptMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }
            #endregion

            // All header-level failures are reported together here, because none of the checks
            // above throws on its own.
            results = validator.Validate(request.CustomerReceipt);
            if (!results.IsValid) throw results.ToException();
            #endregion

            #region Preparing Record > AcCusReceiptM
            // Reads the company from the location, which was confirmed to exist above. The result
            // scopes the settings, the e-invoice data and the outstanding-document listing.
            IDbDataParameter param = Db.CreateParam("AcLocationID", docHeader.AcLocationID, DbType.String);
            string AcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", param);
            string appName = "WEB API";

            List<AcCompanySystemSetting> itemAcCompanySystemSetting = null;
            param = Db.CreateParam("AcCompanyID", AcCompanyID, DbType.String);
            // Loads the company's ledger account defaults. Only the first row is used, through [0]
            // at many places below, and nothing above checks this table, so an empty list would
            // make that index throw.
            itemAcCompanySystemSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, AccountNoTradeDebtorBadDebtControl, AcTaxIDSupplyStandardRate, AcTaxIDRealizedGainLoss, EInvoiceMYSConsolidateByDaysAfterMonth FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", param);

            List<AcCustomer> itemAcCustomer = null;
            param = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, DbType.String);
            itemAcCustomer = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID, AcCustomerName FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", param);


            // Copies the caller's values and sets every amount to zero for now. The item, applied,
            // balance, payment and unapplied totals are recomputed from the rows after the detail
            // loop. The price, discount, GST, deposit and exchange amounts stay zero.
            recHeader.AcCusReceiptMID = docHeader.AcCusReceiptMID;
            recHeader.AcCustomerID = docHeader.AcCustomerID;
            recHeader.AcLocationID = docHeader.AcLocationID;
            recHeader.DocumentDate = docHeader.DocumentDate;
            recHeader.DocumentItemAmount = 0;
            recHeader.DocumentItemAppliedDiscountAmount = 0;
            recHeader.DocumentItemAppliedAmount = 0;
            recHeader.DocumentItemBalanceAmount = 0;
            recHeader.DocumentPaymentAmount = 0;
            recHeader.DocumentUnappliedAmount = 0;
            // The receipt takes the customer's currency at a fixed rate of 1, so local and
            // currency amounts are equal throughout.
            recHeader.AcCurrencyID = itemAcCustomer[0].AcCurrencyID;
            recHeader.CurrencyRate = 1;
            recHeader.RefDocumentNo = docHeader.RefDocumentNo;
            recHeader.DocumentRemark = docHeader.DocumentRemark;
            recHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            recHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            recHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            recHeader.ExtraRemark4 = docHeader.ExtraRemark4;
            recHeader.DocumentNote = string.Empty;
            recHeader.IsCancel = "N";
            recHeader.CreateBy = appName;
            recHeader.CreateDate = DateTime.Now;
            recHeader.EditBy = appName;
            recHeader.EditDate = DateTime.Now;
            recHeader.Stamp = 0;
            recHeader.DocumentItemGrossTotal = 0;
            recHeader.DocumentItemDiscountTotal = 0;
            recHeader.DocumentItemTotalPrice = 0;
            recHeader.DocumentDiscountType = string.Empty;
            recHeader.DocumentDiscountAmount = 0;
            recHeader.DocumentNetAmount = 0;
            recHeader.DocumentCentBalance = 0;
            recHeader.DocumentFinalAmount = 0;
            recHeader.DocumentLocalItemTotalPrice = 0;
            recHeader.DocumentLocalDiscountAmount = 0;
            recHeader.DocumentLocalNetAmount = 0;
            recHeader.DocumentLocalCentBalance = 0;
            recHeader.DocumentLocalFinalAmount = 0;
            recHeader.AcCompanyID = AcCompanyID;
            recHeader.IsEnableGST = "N";
            recHeader.DocumentItemGrossTotalWithGST = 0;
            recHeader.DocumentItemGrossTotalWithoutGST = 0;
            recHeader.DocumentItemDiscountAmountWithGST = 0;
            recHeader.DocumentItemDiscountAmountWithoutGST = 0;
            recHeader.DocumentItemTotalPriceWithGST = 0;
            recHeader.DocumentItemTotalPriceWithoutGST = 0;
            recHeader.DocumentItemGSTAmount = 0;
            recHeader.DocumentItemLocalGSTAmount = 0;
            recHeader.DocumentLocalItemGrossTotal = 0;
            recHeader.DocumentLocalItemGrossTotalWithGST = 0;
            recHeader.DocumentLocalItemGrossTotalWithoutGST = 0;
            recHeader.DocumentLocalItemDiscountTotalWithGST = 0;
            recHeader.DocumentLocalItemDiscountTotalWithoutGST = 0;
            recHeader.AccountNoTrade = itemAcCompanySystemSetting[0].AccountNoTradeDebtorControl;
            recHeader.AccountNoTradeBadDebt = itemAcCompanySystemSetting[0].AccountNoTradeDebtorBadDebtControl;
            recHeader.AcAccountDepartmentID = itemAcCompanySystemSetting[0].AcAccountDepartmentID;
            recHeader.AcAccountJobID = itemAcCompanySystemSetting[0].AcAccountJobID;
            recHeader.AccountNoDiscount = itemAcCompanySystemSetting[0].AccountNoSalesDiscount;
            recHeader.AccountNoTax = itemAcCompanySystemSetting[0].AccountNoSalesTax;
            recHeader.AcCountryID = string.Empty;

            #region
            // The receipt type is fixed here, and it drives the e-invoice flow chosen below.
            recHeader.AcCusReceiptTypeID = "CUSTOMER RECEIPT";
            // The payee falls back to the customer's name when the request leaves it null or
            // empty.
            if (string.IsNullOrEmpty(docHeader.Payee))
            {
                recHeader.Payee = itemAcCustomer[0].AcCustomerName;
            }
            else
            {
                recHeader.Payee = docHeader.Payee;
            }
            recHeader.BusinessRegisterNumber = string.Empty;
            recHeader.AcCusSalesOrderMID = string.Empty;

            // Deposit fields take the company's standard-rate supply tax ID, are marked GST
            // inclusive, and have every deposit amount set to zero.
            recHeader.AcTaxIDDeposit = itemAcCompanySystemSetting[0].AcTaxIDSupplyStandardRate;
            recHeader.DepositIsGSTInclusive = "Y";
            recHeader.DepositGSTPercent = 0;
            recHeader.DocumentDepositAmountWithGST = 0;
            recHeader.DocumentDepositAmountWithoutGST = 0;
            recHeader.DocumentDepositGSTAmount = 0;
            recHeader.DocumentLocalDepositGSTAmount = 0;
            recHeader.DocumentLocalDepositAmountWithGST = 0;
            recHeader.DocumentLocalDepositAmountWithoutGST = 0;

            recHeader.IsDetailRemarkFollowMaster = "Y";

            // A salesman from the request, already checked to exist, wins; otherwise the
            // customer's default salesman from AcCustomer is used.
            if (receiptIsPOS)
            {
                recHeader.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                recHeader.AcSalesmanID = itemAcCustomer[0].AcSalesmanID;
            }

            recHeader.ExportDeclarationNumber = string.Empty;
            recHeader.BusinessGSTRegistrationNo = string.Empty;
            recHeader.DocumentItemCurrencyAmount = 0;
            recHeader.DocumentItemCurrencyAppliedDiscountAmount = 0;
            recHeader.DocumentItemCurrencyAppliedAmount = 0;
            recHeader.DocumentItemCurrencyBalanceAmount = 0;
            recHeader.DocumentPaymentCurrencyAmount = 0;
            recHeader.DocumentUnappliedCurrencyAmount = 0;
            recHeader.DocumentItemExchangeGainAmount = 0;
            recHeader.DocumentItemExchangeLossAmount = 0;
            recHeader.DocumentItemExchangeGainLossAmount = 0;

            recHeader.IsEnableSVT = "N";
            recHeader.IsEnableSLT = "N";
            recHeader.SSTExemptionCertNumber = string.Empty;
            recHeader.AcCurrencyIDPayment = itemAcCustomer[0].AcCurrencyID;
            recHeader.CurrencyRatePayment = 1;
            #endregion Init Header Value

            #region EINV - Supplier Details
            // The helper reads the company and customer e-invoice data through the same
            // connection, and its results fill the supplier and buyer blocks below.
            EInvoiceMYSHelper einv = new EInvoiceMYSHelper(Db);
            bool isEInvEnabled = einv.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, AcCompanyID);
            var systemSetting = einv.GetCompanySystemSetting(AcCompanyID);
            var companyInfo = einv.GetAcCompany(AcCompanyID);
            var customerInfo = einv.GetAcCustomer(docHeader.AcCustomerID);

            // Stored as a Y or N text flag, following the same convention as the other Is* fields.
            recHeader.IsEnableEInvoiceMYS = einv.BooleanToStringYN(isEInvEnabled);

            // Receipts built here are never marked as consolidated e-invoices.
            recHeader.IsConsolidatedEInvoice = "N";

            // The type is set to CUSTOMER RECEIPT above, so the second test is always true and
            // this branch runs for every receipt built here, whatever the customer's flag. The
            // else branch runs only if the type becomes OTHER RECEIPT and the customer is not
            // marked not applicable.
            if (customerInfo.EInvoiceIsNotApplicable == "Y" || recHeader.AcCusReceiptTypeID != "OTHER RECEIPT")
            {
                recHeader.AcEInvoiceDocumentFlowID = "Not Applicable";

                recHeader.AcEInvoiceDocumentTypeID = "NA"; /* None Applicable */
            }
            else
            {
                recHeader.AcEInvoiceDocumentFlowID = "Ready to Submit";

                recHeader.AcEInvoiceDocumentTypeID = "01"; //Invoice
            }

            // The consolidation window is set only when e-invoicing is enabled for this date and
            // company. It runs from the document day to the 7th of the next month, with the
            // scheduled submit on day N of the next month, where N is
            // EInvoiceMYSConsolidateByDaysAfterMonth. With N = 5, the first of next month plus 4
            // days gives the 5th; N = 0 gives the last day of the document's own month.
            if (isEInvEnabled)
            {
                DateTime dtEligibleDateFrom = docHeader.DocumentDate.Date;
                // Built from the year and month of AddMonths(1), so the day is always 1 and a
                // December document rolls into January of the next year.
                DateTime dtScheduledDate = new DateTime(dtEligibleDateFrom.AddMonths(1).Year, dtEligibleDateFrom.AddMonths(1).Month, 1);
                DateTime dtEligibleDateTo = new DateTime(dtScheduledDate.Year, dtScheduledDate.Month, 7);
                DateTime dtScheduledSubmitDate = dtScheduledDate.AddDays(itemAcCompanySystemSetting[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);
                recHeader.ConsolidatedEInvoiceEligibleSubmitDateFrom = dtEligibleDateFrom;
                recHeader.ConsolidatedEInvoiceEligibleSubmitDateTo = dtEligibleDateTo;
                recHeader.ConsolidatedEInvoiceScheduledSubmitDate = dtScheduledSubmitDate;
            }

            // Supplier fields come from the company record and buyer fields from the customer
            // record, copied as they are with no check for blanks.
            recHeader.EInvoiceRegName_Supplier = companyInfo.EInvoiceRegName;
            recHeader.EInvoiceRegTIN_Supplier = companyInfo.EInvoiceRegTIN;
            recHeader.EInvoiceRegNumber_Supplier = companyInfo.EInvoiceRegNumber;
            recHeader.EInvoiceSupplierIsMalaysian = companyInfo.EInvoiceIsMalaysian;
            recHeader.EInvoiceSupplierRegType = companyInfo.EInvoiceRegType;
            recHeader.EInvoiceSupplierRegNumber_NRIC = companyInfo.EInvoiceRegNumber_NRIC;
            recHeader.EInvoiceSupplierRegNumber_PASSPORT = companyInfo.EInvoiceRegNumber_PASSPORT;
            recHeader.EInvoiceSupplierRegNumber_BRN = companyInfo.EInvoiceRegNumber_BRN;
            recHeader.EInvoiceSupplierRegNumber_ARMY = companyInfo.EInvoiceRegNumber_ARMY;
            recHeader.EInvoiceRegSSTNumber_Supplier = companyInfo.EInvoiceRegSSTNumber;
            recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = companyInfo.EInvoiceRegTourismTaxRegNumber;
            recHeader.EInvoiceRegEmail_Supplier = companyInfo.EInvoiceRegEmail;
            recHeader.AcEInvoiceSupplierMSICID_Supplier = companyInfo.AcEInvoiceSupplierMSICID;
            recHeader.EInvoiceRegBusinessActivityDescription_Supplier = companyInfo.EInvoiceRegBusinessActivityDescription;
            recHeader.EInvoiceAddressLine0_Supplier = companyInfo.EInvoiceAddressLine0;
            recHeader.EInvoiceAddressLine1_Supplier = companyInfo.EInvoiceAddressLine1;
            recHeader.EInvoiceAddressLine2_Supplier = companyInfo.EInvoiceAddressLine2;
            recHeader.EInvoiceAddressPostalZone_Supplier = companyInfo.EInvoiceAddressPostalZone;
            recHeader.EInvoiceAddressCityName_Supplier = companyInfo.EInvoiceAddressCityName;
            recHeader.AcEInvoiceAddressStateID_Supplier = companyInfo.AcEInvoiceAddressStateID;
            recHeader.AcEInvoiceAddressCountryID_Supplier = companyInfo.AcEInvoiceAddressCountryID;
            recHeader.EInvoiceRegContactNumber_Supplier = companyInfo.EInvoiceRegContactNumber;


            recHeader.EInvoiceRegName_Buyer = customerInfo.EInvoiceRegName;
            recHeader.EInvoiceRegTIN_Buyer = customerInfo.EInvoiceRegTIN;
            recHeader.EInvoiceRegNumber_Buyer = customerInfo.EInvoiceRegNumber;
            recHeader.EInvoiceBuyerIsMalaysian = customerInfo.EInvoiceIsMalaysian;
            recHeader.EInvoiceBuyerRegType = customerInfo.EInvoiceRegType;
            recHeader.EInvoiceBuyerRegNumber_NRIC = customerInfo.EInvoiceRegNumber_NRIC;
            recHeader.EInvoiceBuyerRegNumber_PASSPORT = customerInfo.EInvoiceRegNumber_PASSPORT;
            recHeader.EInvoiceBuyerRegNumber_BRN = customerInfo.EInvoiceRegNumber_BRN;
            recHeader.EInvoiceBuyerRegNumber_ARMY = customerInfo.EInvoiceRegNumber_ARMY;
            recHeader.EInvoiceRegSSTNumber_Buyer = customerInfo.EInvoiceRegSSTNumber;
            recHeader.EInvoiceRegEmail_Buyer = customerInfo.EInvoiceRegEmail;
            recHeader.EInvoiceAddressLine0_Buyer = customerInfo.EInvoiceAddressLine0;
            recHeader.EInvoiceAddressLine1_Buyer = customerInfo.EInvoiceAddressLine1;
            recHeader.EInvoiceAddressLine2_Buyer = customerInfo.EInvoiceAddressLine2;
            recHeader.EInvoiceAddressPostalZone_Buyer = customerInfo.EInvoiceAddressPostalZone;
            recHeader.EInvoiceAddressCityName_Buyer = customerInfo.EInvoiceAddressCityName;
            recHeader.AcEInvoiceAddressStateID_Buyer = customerInfo.AcEInvoiceAddressStateID;
            recHeader.AcEInvoiceAddressCountryID_Buyer = customerInfo.AcEInvoiceAddressCountryID;
            recHeader.EInvoiceRegContactNumber_Buyer = customerInfo.EInvoiceRegContactNumber;

            // Uses the version from the initialised client when one is returned, and 1.0
            // otherwise.
            var einvClient = einv.InitEInvoiceData(AcCompanyID);
            if (einvClient != null)
            {
                recHeader.EInvoiceVersion = einvClient.EInvoiceVersion;
            }
            else
            {
                recHeader.EInvoiceVersion = "1.0";
            }

            // The e-invoice document number is the receipt number itself.
            recHeader.EInvoiceDocumentNumber = recHeader.AcCusReceiptMID;
            recHeader.EInvoiceValidationUUID_Original = string.Empty;
            recHeader.EInvoiceCancelReason = string.Empty;

            recHeader.EInvoiceDate = docHeader.DocumentDate.Date;
            // Joins the document's date to the server's current time of day, so the time part
            // shows when the request ran.
            recHeader.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(DateTime.Now.TimeOfDay);
            recHeader.EInvoiceIssuerDigitalSignature = string.Empty;
            recHeader.AcEInvoiceCurrencyID = customerInfo.AcCurrencyID;
            recHeader.EInvoiceCurrencyRate = 1;

            #region Default Invoice Information
            recHeader.AcEInvoiceBillingFrequencyID = null;
            recHeader.EInvoiceBillingPeriodStartDate = null;
            recHeader.EInvoiceBillingPeriodEndDate = null;
            recHeader.EInvoiceDocumentTaxAmountPerTaxType = 0;
            recHeader.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0;
            recHeader.EInvoiceDocumentTaxExemptionDetails = null;
            recHeader.EInvoiceDocumentAmountExemptedFromTax = 0;
            // These totals copy the header amounts as they stand at this point. Each source field
            // was set to zero above and none is reassigned later in this method, so the e-invoice
            // totals are saved as zero.
            recHeader.EInvoiceTotalExcludingTax = recHeader.DocumentItemTotalPriceWithoutGST;
            recHeader.EInvoiceTotalIncludingTax = recHeader.DocumentFinalAmount;
            recHeader.EInvoiceTotalDiscountValue = recHeader.DocumentItemDiscountAmountWithoutGST;
            recHeader.EInvoiceTotalFeeChargeAmount = 0;
            recHeader.EInvoiceTotalTaxAmount = recHeader.DocumentItemGSTAmount;
            recHeader.EInvoiceTotalNetAmount = recHeader.DocumentNetAmount;
            recHeader.EInvoiceRoundingAmount = recHeader.DocumentLocalCentBalance;
            recHeader.AcEInvoicePaymentModeID = null;
            recHeader.EInvoiceSupplierBankAccountNumber = null;
            recHeader.EInvoicePaymentTerms = null;
            recHeader.EInvoicePrePaymentAmount = 0;
            recHeader.EInvoicePrePaymentDate = null;
            recHeader.EInvoicePrePaymentDateTime = null;
            recHeader.EInvoicePrePaymentReferenceNumber = null;
            recHeader.EInvoiceBillReferenceNumber = null;

            // By default there is no separate shipping recipient and billing equals shipping. The
            // recipient's nationality and registration type still get fixed values while its
            // identity fields stay null.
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
            
            recHeader.EInvoiceAdditionalDiscountAmount = 0;
            recHeader.EInvoiceAdditionalFeeAmount = 0;
            recHeader.EInvoiceOtherChargesIsEnabled = "N";
            recHeader.EInvoiceOtherChargesAmount = 0;
            recHeader.EInvoiceOtherChargesReason = null;


            #endregion

            #endregion

            #region Preparing Record > AcCusReceiptPay
            // Builds one payment row per request payment line. Each payment method is looked up in
            // turn. A missing one registers a failure and the Validate below throws at once, so
            // the [0] reads further down run only when the method exists.
            foreach (AcCusReceiptPaySimple detRow in docPayment)
            {
                AcCusReceiptPay paymentRec = new AcCusReceiptPay();

                #region Validation 
                //Note: check AcBillPaymentMethodID
                List<AcBillPaymentMethod> itemAcBillPaymentMethod = null;
                param = Db.CreateParam("AcBillPaymentMethodID", detRow.AcBillPaymentMethodID, DbType.String);
                itemAcBillPaymentMethod = Db.SqlList<AcBillPaymentMethod>("SELECT AcBillPaymentMethodID, AccountNoPayment, AccountNoBankCharge FROM AcBillPaymentMethod WHERE AcBillPaymentMethodID = @AcBillPaymentMethodID", param);
                if (itemAcBillPaymentMethod == null || itemAcBillPaymentMethod.Count == 0)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string message = string.Format("Bill Payment Method ID not exists. Bill Payment Method ID: {0}", detRow.AcBillPaymentMethodID);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCusReceiptMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
                // This also reruns the header rules, which already passed above, so a failure here
                // comes from this payment row.
                results = validator.Validate(request.CustomerReceipt);
                if (!results.IsValid) throw results.ToException();
                #endregion

                // A fresh GUID is the row key. ItemNo from the request also serves as the display
                // order and is not checked for duplicates here.
                paymentRec.AcCusReceiptPayID = System.Guid.NewGuid().ToString();
                paymentRec.AcCusReceiptMID = docHeader.AcCusReceiptMID;
                paymentRec.ItemNo = detRow.ItemNo;
                paymentRec.ItemDisplaySeq = detRow.ItemNo;
                paymentRec.AcBillPaymentMethodID = detRow.AcBillPaymentMethodID;
                paymentRec.ItemReferenceNumber = detRow.ItemReferenceNumber;
                paymentRec.ItemRemark1 = detRow.ItemRemark1;
                paymentRec.ItemRemark2 = "";
                // With rate 1 and no bank charge, the payment, local and currency amounts all
                // equal the request's ItemCurrencyPaymentAmount.
                paymentRec.ItemCurrencyRate = 1;
                paymentRec.ItemBankCharge = 0;
                paymentRec.ItemPaymentAmount = detRow.ItemCurrencyPaymentAmount;
                paymentRec.CreateBy = appName;
                paymentRec.CreateDate = DateTime.Now;
                paymentRec.EditBy = appName;
                paymentRec.EditDate = DateTime.Now;
                paymentRec.Stamp = 0;
                paymentRec.AcCompanyID = AcCompanyID;
                paymentRec.AcLocationID = docHeader.AcLocationID;
                // Ledger accounts come from the payment method; department and job come from the
                // header's company defaults.
                paymentRec.AccountNoPayment = itemAcBillPaymentMethod[0].AccountNoPayment;
                paymentRec.AccountNoBankCharge = itemAcBillPaymentMethod[0].AccountNoBankCharge;
                paymentRec.AcAccountDepartmentID = recHeader.AcAccountDepartmentID;
                paymentRec.AcAccountJobID = recHeader.AcAccountJobID;
                paymentRec.IsPaymentVoid = "N";
                paymentRec.PaymentDate = null;
                paymentRec.PaymentVoidDate = null;
                paymentRec.MatchIsActive = "N";
                paymentRec.MatchType = string.Empty;
                paymentRec.MatchDocumentNo = string.Empty;
                paymentRec.MatchItemNo = 0;
                paymentRec.ItemLocalPaymentAmount = detRow.ItemCurrencyPaymentAmount;
                paymentRec.ItemCurrencyPaymentAmount = detRow.ItemCurrencyPaymentAmount;

                recPayment.Add(paymentRec);
            }
            #endregion

            #region Preparing Record > AcCusReceiptD

            // The listing is fetched once, before the loop, for the customer, the header currency
            // and the company. Each detail row is matched against this in-memory list by
            // MatchDocumentNo and MatchType together. If several rows match, FirstOrDefault takes
            // the first.
            var items = Db.SqlList<pfapi70060GetCustomerOutstandingDocumentListing>("EXEC dbo.pfapi70060GetCustomerOutstandingDocumentListing @AcCustomerID, @AcCurrencyID, @strAcCompanyID", new
            {
                AcCustomerID = recHeader.AcCustomerID,
                AcCurrencyID = recHeader.AcCurrencyID,
                strAcCompanyID = AcCompanyID
            });

            foreach (AcCusReceiptDSimple detRow in docDetails)
            {

                #region Item Validation
                pfapi70060GetCustomerOutstandingDocumentListing matchDoc = items.Where(x => x.MatchDocumentNo == detRow.MatchDocumentNo && x.MatchType == detRow.MatchType).FirstOrDefault();
                // An unknown document registers a failure, and the Validate below throws before
                // matchDoc is dereferenced when the row is built.
                if (matchDoc == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("MatchDocumentNo");
                        string message = string.Format("Outstanding document number not exists. Match Type: {0}; Match Doucment Number: {1}", detRow.MatchType, detRow.MatchDocumentNo);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCusReceiptMID, "MatchDocumentNotExists");
                        context.AddFailure(failure);
                    });
                }
                else
                {
                    // The applied amount may equal the outstanding balance but not exceed it. With
                    // a balance of 100, applying 100 passes and applying 120 fails.
                    if (detRow.ItemCurrencyAppliedAmount > matchDoc.ItemCurrencyBalanceAmount)
                    {
                        validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("ItemCurrencyAppliedAmount");
                            string message = string.Format("Applied amount shouldn't greater than outstanding amount. Match Type: {0}; Match Doucment Number: {1}; Balance Amount: {2:n2}", detRow.MatchType, detRow.MatchDocumentNo, matchDoc.ItemCurrencyBalanceAmount);
                            var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCusReceiptMID, "AppliedAmountViolation");
                            context.AddFailure(failure);
                        });
                    }

                    // The caller must send the document's current amount exactly. Any difference
                    // means the listing changed after the caller read it, so the row is refused as
                    // outdated rather than using the newer figure.
                    if (detRow.ItemCurrencyAmount != matchDoc.ItemCurrencyAmount)
                    {
                        validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("ItemCurrencyAmount");
                            string message = string.Format("Outdated data for ItemCurrencyAmount. Please refresh and submit again. Match Type: {0}; Match Doucment Number: {1}; Item Amount: {2:n2}; Updated Item Amount: {3:n2}", detRow.MatchType, detRow.MatchDocumentNo, detRow.ItemCurrencyAmount, matchDoc.ItemCurrencyAmount);
                            var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCusReceiptMID, "OutdatedData");
                            context.AddFailure(failure);
                        });

                    }
                }

                // Throws on the first detail row with a problem, so later rows are not checked in
                // the same call.
                results = validator.Validate(request.CustomerReceipt);
                if (!results.IsValid) throw results.ToException();
                #endregion

                #region Preparing Record > AcCusReceiptD > item by item
                AcCusReceiptD item = new AcCusReceiptD();

                item.AcCusReceiptDID = System.Guid.NewGuid().ToString();
                item.AcCusReceiptMID = docHeader.AcCusReceiptMID;
                item.ItemNo = detRow.ItemNo;
                item.ItemDisplaySeq = detRow.ItemNo;
                // Document identity, date, term and customer come from the matched listing row,
                // while amounts come from the request. ItemBalanceAmount is the caller's figure,
                // not recomputed from the listing.
                item.MatchType = matchDoc.MatchType;
                item.MatchDocumentNo = matchDoc.MatchDocumentNo;
                item.MatchDocumentDate = matchDoc.MatchDocumentDate;
                item.AcTermID = matchDoc.AcTermID;
                item.ItemAmount = detRow.ItemCurrencyAmount;
                item.ItemAppliedDiscountAmount = 0;
                item.ItemAppliedAmount = detRow.ItemCurrencyAppliedAmount;
                item.ItemBalanceAmount = detRow.ItemCurrencyBalanceAmount;
                item.ItemRemark1 = string.Empty;
                item.ItemRemark2 = string.Empty;
                item.CreateBy = appName;
                item.CreateDate = DateTime.Now;
                item.EditBy = appName;
                item.EditDate = DateTime.Now;
                item.Stamp = 0;
                item.AcCompanyID = AcCompanyID;
                item.AcLocationID = docHeader.AcLocationID;
                // A receipt line carries no pricing or tax: quantity 1, and zero price, discount
                // and GST in both local and currency views.
                item.ItemUnitPrice = 0;
                item.ItemQuantity = 1;
                item.ItemGrossTotal = 0;
                item.ItemDiscountType = string.Empty;
                item.ItemDiscountAmount = 0;
                item.ItemTotalPrice = 0;
                item.ItemCurrencyRate = 1;
                item.ItemLocalGrossTotal = 0;
                item.ItemLocalDiscountAmount = 0;
                item.ItemLocalTotalPrice = 0;
                item.AcTaxID = string.Empty;
                item.ItemIsGSTInclusive = "N";
                item.ItemIsCapitalGoods = "N";
                item.ItemGSTPercent = 0;
                item.ItemUnitPriceInput = 0;
                item.ItemUnitPriceWithGST = 0;
                item.ItemUnitPriceWithoutGST = 0;
                item.ItemGrossTotalWithGST = 0;
                item.ItemGrossTotalWithoutGST = 0;
                item.ItemDiscountAmountWithGST = 0;
                item.ItemDiscountAmountWithoutGST = 0;
                item.ItemTotalPriceWithGST = 0;
                item.ItemTotalPriceWithoutGST = 0;
                item.ItemGSTAmount = 0;
                item.ItemLocalGSTAmount = 0;
                item.ItemLocalGrossTotalWithGST = 0;
                item.ItemLocalGrossTotalWithoutGST = 0;
                item.ItemLocalDiscountAmountWithGST = 0;
                item.ItemLocalDiscountAmountWithoutGST = 0;
                item.ItemLocalTotalPriceWithGST = 0;
                item.ItemLocalTotalPriceWithoutGST = 0;
                // The sales and GST output accounts, and the realized gain/loss tax ID below, come
                // from the first company settings row.
                item.AccountNoItem = itemAcCompanySystemSetting[0].AccountNoSales;
                item.AccountNoGST = itemAcCompanySystemSetting[0].AccountNoGSTOutputControl;
                item.AcAccountDepartmentID = recHeader.AcAccountDepartmentID;
                item.AcAccountJobID = recHeader.AcAccountJobID;
                item.IsBadDebtRelief = "N";
                item.ItemCurrencyAmount = detRow.ItemCurrencyAmount;
                item.ItemCurrencyAppliedDiscountAmount = 0;
                item.ItemCurrencyAppliedAmount = detRow.ItemCurrencyAppliedAmount;
                item.ItemCurrencyBalanceAmount = detRow.ItemCurrencyBalanceAmount;
                item.ItemExchangeGainAmount = 0;
                item.ItemExchangeLossAmount = 0;
                item.ItemExchangeGainLossAmount = 0;

                item.AcTaxIDRealizedGainLoss = itemAcCompanySystemSetting[0].AcTaxIDRealizedGainLoss;
                item.MatchDocumentCurrencyRate = 1;
                item.AcCustomerID = matchDoc.AcCustomerID;
                item.AcTariffID = string.Empty;
                item.MatchDocumentAcLocationID = matchDoc.MatchDocumentAcLocationID;
                item.ItemRemark3 = string.Empty;
                item.ItemCurrencyRatePayment = 1;

                #region EInvoice fields
                // The description is ItemRemark1 cut to at most 300 characters, so a 350-character
                // remark keeps its first 300. A null ItemRemark1 makes the Length read throw a
                // NullReferenceException.
                item.EInvoiceItemDescription = detRow.ItemRemark1.Length <= 300 ? detRow.ItemRemark1 : detRow.ItemRemark1.Substring(0, 300);
                // These copy the zero price and totals set above, so the e-invoice line carries
                // quantity 1 and zero amounts.
                item.EInvoiceItemUnitPrice = item.ItemUnitPriceWithoutGST;
                item.EInvoiceItemTaxRate = 0;
                item.EInvoiceItemTaxAmount = 0;
                item.EInvoiceItemSubTotal = item.ItemGrossTotalWithoutGST;
                item.EInvoiceItemTotalExcludingTax = item.ItemTotalPriceWithoutGST;
                item.EInvoiceItemQuantity = item.ItemQuantity;
                item.AcEInvoiceItemTaxTypeID = "06"; //NA
                item.AcEInvoiceItemClassificationID = "022"; //Others
                #endregion EINV

                #endregion Item by Item
                // Only rows that passed their checks reach the list, because a failing row throws
                // before this point.
                recDetails.Add(item);

            }

            // Header totals are sums over the built rows. Two details applying 60 and 40 give an
            // applied total of 100. The plain fields are set equal to the Currency fields because
            // the rate is 1.
            recHeader.DocumentItemCurrencyAppliedAmount = 0;
            recHeader.DocumentItemCurrencyAmount = 0;
            recHeader.DocumentItemCurrencyBalanceAmount = 0;
            if (recDetails.Count > 0)
            {
                recHeader.DocumentItemCurrencyAppliedAmount = recDetails.Sum(item => item.ItemCurrencyAppliedAmount);
                recHeader.DocumentItemCurrencyAmount = recDetails.Sum(item => item.ItemCurrencyAmount);
                recHeader.DocumentItemCurrencyBalanceAmount = recDetails.Sum(item => item.ItemCurrencyBalanceAmount);
            }
            recHeader.DocumentItemAmount = recHeader.DocumentItemCurrencyAmount;
            recHeader.DocumentItemAppliedAmount = recHeader.DocumentItemCurrencyAppliedAmount;
            recHeader.DocumentItemBalanceAmount = recHeader.DocumentItemCurrencyBalanceAmount;


            // Payments totalling 150 against 100 applied leave an unapplied amount of 50, which
            // stays on the receipt.
            recHeader.DocumentPaymentCurrencyAmount = 0;
            if (recPayment.Count > 0)
            {
                recHeader.DocumentPaymentCurrencyAmount = recPayment.Sum(item => item.ItemCurrencyPaymentAmount);
            }
            recHeader.DocumentPaymentAmount = recHeader.DocumentPaymentCurrencyAmount;

            // Unapplied equals payment minus applied. Payments of 80 against 100 applied give -20,
            // which registers the failure below. Zero is allowed and means the payment is fully
            // applied.
            recHeader.DocumentUnappliedCurrencyAmount = recHeader.DocumentPaymentCurrencyAmount - recHeader.DocumentItemCurrencyAppliedAmount;
            recHeader.DocumentUnappliedAmount = recHeader.DocumentUnappliedCurrencyAmount;

            if (recHeader.DocumentUnappliedCurrencyAmount < 0)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string message = string.Format("Total payment amount shouldn't less than total applied amount. Total Payment Amount: {0:n2}; Total Applied Amount: {1:n2}", recHeader.DocumentPaymentCurrencyAmount, recHeader.DocumentItemCurrencyAppliedAmount);
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCusReceiptMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }
            #endregion

            // This is the last check before any write. Only the total-payment rule can be new
            // here, since per-row failures have already thrown.
            results = validator.Validate(request.CustomerReceipt);
            if (!results.IsValid) throw results.ToException();
            #endregion

            #region Save Record
            // The header, details and payments are written in one transaction, so a failed save
            // leaves none of them. OrmLite Save inserts a row whose key is absent and updates one
            // that exists; the receipt number was checked above to be new.
            using (IDbTransaction trans = Db.OpenTransaction())
            {

                try
                {
                    Db.Save<AcCusReceiptM>(recHeader);

                    // Rows are saved one at a time in list order, with details written before
                    // payments.
                    if (recDetails.Count > 0)
                    {
                        foreach (AcCusReceiptD itemRec in recDetails)
                        {
                            Db.Save<AcCusReceiptD>(itemRec);
                        }
                    }

                    if (recPayment.Count > 0)
                    {
                        foreach (AcCusReceiptPay paymentRec in recPayment)
                        {
                            Db.Save<AcCusReceiptPay>(paymentRec);
                        }
                    }

                    trans.Commit();
                }
                catch (Exception ex)
                {
                    // Rolls back, then turns the exception into a validation failure that carries
                    // the database message. The rule always fails, so Validate always throws here.
                    trans.Rollback();
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        string message = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusReceiptMID, Environment.NewLine, ex.Message);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCusReceiptMID, "DocumentSaving");
                        context.AddFailure(failure);
                    });

                    results = validator.Validate(request.CustomerReceipt);
                    if (!results.IsValid) throw results.ToException();
                }
            }
            #endregion

            #region Posting
            // Posting runs after the commit and outside any transaction, in a fixed order that
            // starts with a state RESET. strPostingSteps names the stage in progress so an error
            // reports where it stopped. Stages before that one have already run and are not undone
            // here.
            var strPostingSteps = "";
            try
            {
                strPostingSteps = "Posting State";
                IDbCommand cmd = Db.CreateCommand();
                cmd.CommandText = "EXEC dbo.pfPostCusReceiptPostingState @DocumentNumber, 'RESET'";
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusReceiptMID));
                cmd.ExecNonQuery();

                strPostingSteps = "Posting Statement";
                cmd = Db.CreateCommand();
                cmd.CommandText = "EXEC dbo.pfPostCusReceiptToStatement @DocumentNumber";
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusReceiptMID));
                cmd.ExecNonQuery();

                strPostingSteps = "Posting GST";
                cmd = Db.CreateCommand();
                cmd.CommandText = "EXEC dbo.pfPostCusReceiptGST @DocumentNumber";
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusReceiptMID));
                cmd.ExecNonQuery();

                strPostingSteps = "Posting EInvoice";
                cmd = Db.CreateCommand();
                cmd.CommandText = "EXEC dbo.pfPostCusReceiptEInvoice @DocumentNumber";
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusReceiptMID));
                cmd.ExecuteNonQuery();

                strPostingSteps = "Posting Account";
                cmd = Db.CreateCommand();
                cmd.CommandText = "EXEC dbo.pfPostCusReceiptAccount @DocumentNumber";
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusReceiptMID));
                cmd.ExecNonQuery();

                strPostingSteps = "Posting Receipt Sales Order Deposit";
                cmd = Db.CreateCommand();
                cmd.CommandText = "EXEC dbo.pfPostCusReceiptSalesOrderDeposit @DocumentNumber";
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusReceiptMID));
                cmd.ExecNonQuery();

                strPostingSteps = "Posting Receipt PDC Post Dated Cheque";
                cmd = Db.CreateCommand();
                cmd.CommandText = "EXEC dbo.pfPostCusReceiptPDC @DocumentNumber";
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusReceiptMID));
                cmd.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // Same pattern as the save failure: the message names the posting stage and the
                // database error, and Validate always throws.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string message = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusReceiptMID, Environment.NewLine, ex.Message);
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCusReceiptMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                results = validator.Validate(request.CustomerReceipt);
                if (!results.IsValid) throw results.ToException();
            }
            #endregion

            #region Prepare Return Data
            // Reads the receipt back from the database after posting, so the response shows the
            // stored values, with details and payments ordered by ItemNo.
            CustomerReceiptSimple finalRow = new CustomerReceiptSimple();
            finalRow.DocumentHeader = Db.Single<AcCusReceiptMSimple>(x => x.AcCusReceiptMID == docHeader.AcCusReceiptMID);
            finalRow.DocumentDetails = Db.Select<AcCusReceiptDSimple>(o => o.AcCusReceiptMID == docHeader.AcCusReceiptMID).OrderBy(p => p.ItemNo).ToList();
            finalRow.DocumentPaymentDetails = Db.Select<AcCusReceiptPaySimple>(o => o.AcCusReceiptMID == docHeader.AcCusReceiptMID).OrderBy(p => p.ItemNo).ToList();
            #endregion Prepare Return Data

            return new CreateCustomerReceiptSimpleResponse { CustomerReceipt = finalRow };
        }
    }
}
