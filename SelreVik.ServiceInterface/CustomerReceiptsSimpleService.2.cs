/*
 * Creates a customer receipt from a simplified request and returns the stored result. Post first
 * validates the request and checks that the referenced records exist. It then fills a full header
 * from the request plus customer, location, company-setting and e-invoice lookups, and builds one
 * payment row per payment line and one detail row per applied-document line. Header totals are
 * summed from those rows before a final check. The header and rows are saved in one transaction, a
 * fixed sequence of posting procedures then runs against the receipt number, and the saved receipt
 * is read back for the response. Every rejection goes through a single shared validator, which is
 * rerun each time a new failure rule is added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using ServiceStack;
using ServiceStack.OrmLite;

using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;

using SelreVik.ServiceInterface.lib.EInvoiceMYS;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Authenticate makes ServiceStack require a signed-in session for every request this service
    /// handles.
    /// </summary>
    [Authenticate]
    public class CustomerReceiptsSimpleService : Service
    {
        const int PageCount = 20;

        #region Create Routines
        /// <summary>
        /// Only callers holding this permission string reach Post. A duplicate receipt number, an
        /// unknown reference, a bad line or a failed save ends in a thrown validation exception. A
        /// failed posting step ends the same way, but only after the rows are already committed.
        /// </summary>
        [RequiredPermission("CustomerReceipt-Transaction.ADD")]
        public Object Post(CreateCustomerReceiptSimple request)
        {
            // Sets the OrmLite command timeout to 600 seconds for this connection.
            Db.SetCommandTimeout(600);

            // ConvertTo copies matching properties from the request parts into the simple types;
            // these hold only what the caller sent, while the full records declared next are
            // filled field by field from them plus database lookups.
            AcCusReceiptMSimple docHeader = request.CustomerReceipt.DocumentHeader.ConvertTo<AcCusReceiptMSimple>();
            List<AcCusReceiptDSimple> docDetails = request.CustomerReceipt.DocumentDetails.ConvertTo<List<AcCusReceiptDSimple>>();
            List<AcCusReceiptPaySimple> docPaymentDetails = request.CustomerReceipt.DocumentPaymentDetails.ConvertTo<List<AcCusReceiptPaySimple>>();

            AcCusReceiptM recHeader = new AcCusReceiptM();
            List<AcCusReceiptD> recDetails = new List<AcCusReceiptD>();
            List<AcCusReceiptPay> recPaymentDetails = new List<AcCusReceiptPay>();

            // The first pass runs the add validator over the whole request and throws before any
            // database query, so the existence checks below only ever see requests it accepted.
            CustomerReceiptSimple_Add_Validator addValidator = new CustomerReceiptSimple_Add_Validator();
            ValidationResult results = new ValidationResult();

            results = addValidator.Validate(request.CustomerReceipt);

            if (!results.IsValid)
            {
                throw results.ToException();
            }

            // This validator collects rules that are added only when a lookup fails. Each Custom
            // rule always adds one failure and Validate reruns every rule added so far, so any
            // Validate call made after a rule is registered throws.
            CustomerReceiptSimpleValidator validator = new CustomerReceiptSimpleValidator();

            IDbCommand cmd;
            string Sql;

            #region Check whether Primary Key exists
            // Each existence check selects the constant 1; ExecuteScalar returns null when no row
            // matches, so null means the key is absent and non-null means it is present.
            cmd = Db.CreateCommand();
            Sql = "SELECT 1 As Record FROM AcCusReceiptM WHERE AcCusReceiptMID = @AcCusReceiptMID";

            cmd.CommandText = Sql;
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.Add(Db.CreateParam("AcCusReceiptMID", docHeader.AcCusReceiptMID, typeof(System.String)));

            // A non-null result means the receipt number is already taken; a duplicate is reported
            // as RecordExists and is rejected at the second validation pass.
            if (cmd.ExecuteScalar() != null)
            {
                // The lambda captures docHeader and runs only inside Validate; the failure is
                // named from the context property chain plus IsExists and carries the receipt
                // number as its attempted value.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string errorMemberName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMessage = String.Format("Record already exists. Credit Note Number: {0}", docHeader.AcCusReceiptMID);

                    ValidationFailure failure = new ValidationFailure(errorMemberName, errorMessage, docHeader.AcCusReceiptMID);
                    failure.ErrorCode = "RecordExists";

                    context.AddFailure(failure);
                });
            }
            #endregion

            #region Check whether AcLocationID exists
            cmd = Db.CreateCommand();
            Sql = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";

            cmd.CommandText = Sql;
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.Add(Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(System.String)));

            // The location must exist, because the company used for settings, accounts and every
            // row is read from it further down.
            if (cmd.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string errorMemberName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMessage = String.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);

                    ValidationFailure failure = new ValidationFailure(errorMemberName, errorMessage, docHeader.AcCusReceiptMID);
                    failure.ErrorCode = "RecordNotExists";

                    context.AddFailure(failure);
                });
            }
            #endregion

            #region Check whether AcCustomerID exists
            cmd = Db.CreateCommand();
            Sql = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";

            cmd.CommandText = Sql;
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.Add(Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, typeof(System.String)));

            // The customer must exist, because the header reads currency, salesman and name from
            // customerDetails[0] further down.
            if (cmd.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string errorMemberName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMessage = String.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);

                    ValidationFailure failure = new ValidationFailure(errorMemberName, errorMessage, docHeader.AcCusReceiptMID);
                    failure.ErrorCode = "RecordNotExists";

                    context.AddFailure(failure);
                });
            }
            #endregion

            #region Check whether AcSalesmanID exists
            bool IsSalesmanProvided = false;

            // The salesman is optional: null skips the check and leaves the flag false, so the
            // header takes the customer's default salesman later, while any non-null value, an
            // empty string included, must match a row.
            if (docHeader.AcSalesmanID != null)
            {
                IsSalesmanProvided = true;

                cmd = Db.CreateCommand();
                Sql = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";

                cmd.CommandText = Sql;
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add(Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID, typeof(System.String)));

                if (cmd.ExecuteScalar() == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string errorMemberName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMessage = String.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);

                        ValidationFailure failure = new ValidationFailure(errorMemberName, errorMessage, docHeader.AcCusReceiptMID);
                        failure.ErrorCode = "RecordNotExists";

                        context.AddFailure(failure);
                    });
                }
            }
            #endregion

            #region Check Basic Valid
            // The second pass throws here if any lookup rule above was registered, so nothing
            // below runs for a duplicate number or an unknown location, customer or salesman.
            results = validator.Validate(request.CustomerReceipt);

            if (!results.IsValid)
            {
                throw results.ToException();
            }
            #endregion

            #region Determine Header Infomation
            // The company is taken from the location row, and every company setting and every
            // row's AcCompanyID below follow from it.
            IDbDataParameter acLocationIDParam = Db.CreateParam("AcLocationID", docHeader.AcLocationID, 
                                                dbType: System.Data.DbType.String);
            string AcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { acLocationIDParam });

            // This fixed name is written as creator and editor on the header and on every row.
            string strCreateby = "WEB API";
            #endregion

            #region Get AcCompanySystemSetting
            List<AcCompanySystemSetting> companySystemSetting = new List<AcCompanySystemSetting>();
            IDbDataParameter acCompanyIDParam = Db.CreateParam("AcCompanyID", AcCompanyID,
                                                dbType: System.Data.DbType.String);
            // One settings row is expected for the company; if there is none, the [0] reads below
            // throw ArgumentOutOfRangeException.
            companySystemSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, AccountNoTradeDebtorBadDebtControl, AcTaxIDSupplyStandardRate, AcTaxIDRealizedGainLoss, EInvoiceMYSConsolidateByDaysAfterMonth FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { acCompanyIDParam });
            #endregion

            #region Get AcCustomer
            List<AcCustomer> customerDetails = new List<AcCustomer>();
            IDbDataParameter acCustomerIDParam = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID,
                                                dbType: System.Data.DbType.String);
            // The customer's existence was already confirmed, so the list holds its row for the
            // [0] reads below.
            customerDetails = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID, AcCustomerName FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new[] { acCustomerIDParam });
            #endregion


            #region Prepare Header Infomation
            // Key, customer, location and date come straight from the request, while every amount
            // total starts at zero; the item and payment totals are filled only after the rows are
            // built.
            recHeader.AcCusReceiptMID = docHeader.AcCusReceiptMID;

            recHeader.AcCustomerID = docHeader.AcCustomerID;
            recHeader.AcLocationID = docHeader.AcLocationID;
            recHeader.DocumentDate = docHeader.DocumentDate;

            recHeader.DocumentItemAmount = 0;				    // done calc later
            recHeader.DocumentItemAppliedDiscountAmount = 0;	//done calc later
            recHeader.DocumentItemAppliedAmount = 0;			//done calc later
            recHeader.DocumentItemBalanceAmount = 0;			//done calc later

            recHeader.DocumentPaymentAmount = 0;                //done calc later
            recHeader.DocumentUnappliedAmount = 0;              //done calc later

            // Currency comes from the customer and the rate is fixed at 1, so local and currency
            // amounts are equal throughout this receipt.
            recHeader.AcCurrencyID = customerDetails[0].AcCurrencyID;                   //done by customer info
            recHeader.CurrencyRate = 1;						    // done fixed 1 (assume by IT)
            recHeader.RefDocumentNo = docHeader.RefDocumentNo;
            recHeader.DocumentRemark = docHeader.DocumentRemark;
            recHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            recHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            recHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            recHeader.ExtraRemark4 = docHeader.ExtraRemark4;

            recHeader.DocumentNote = String.Empty;				//done fixed empty
            recHeader.IsCancel = "N";					        //done fixed N 
            recHeader.CreateBy = strCreateby;
            recHeader.CreateDate = DateTime.Now;
            recHeader.EditBy = strCreateby;
            recHeader.EditDate = DateTime.Now;
            recHeader.Stamp = (int)0;
            recHeader.DocumentItemGrossTotal = 0;
            recHeader.DocumentItemDiscountTotal = 0;
            recHeader.DocumentItemTotalPrice = 0;
            recHeader.DocumentDiscountType = String.Empty;
            recHeader.DocumentDiscountAmount = 0;
            recHeader.DocumentNetAmount = 0;
            recHeader.DocumentCentBalance = 0;
            recHeader.DocumentFinalAmount = 0;
            recHeader.DocumentLocalItemTotalPrice = 0;
            recHeader.DocumentLocalDiscountAmount = 0;
            recHeader.DocumentLocalNetAmount = 0;
            recHeader.DocumentLocalCentBalance = 0;
            recHeader.DocumentLocalFinalAmount = 0;
            recHeader.AcCompanyID = AcCompanyID;		//done by location info

            //=== New Variable ========
            recHeader.IsEnableGST = "N";
            // The GST breakdown stays at zero because IsEnableGST is set to N just above.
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
            //=========================

            //=== GL Variables
            recHeader.AccountNoTrade = companySystemSetting[0].AccountNoTradeDebtorControl;    //done by system setting 
            // Trade, bad-debt, discount and tax accounts, plus department and job, come from
            // company settings; every payment and detail row later copies department and job from
            // this header.
            recHeader.AccountNoTradeBadDebt = companySystemSetting[0].AccountNoTradeDebtorBadDebtControl;
            recHeader.AcAccountDepartmentID = companySystemSetting[0].AcAccountDepartmentID;
            recHeader.AcAccountJobID = companySystemSetting[0].AcAccountJobID;
            recHeader.AccountNoDiscount = companySystemSetting[0].AccountNoSalesDiscount;
            recHeader.AccountNoTax = companySystemSetting[0].AccountNoSalesTax;
            //=============

            recHeader.AcCountryID = String.Empty;		//done fixed empty 
            // The receipt type is fixed here, and the e-invoice flow choice below compares against
            // this value.
            recHeader.AcCusReceiptTypeID = "CUSTOMER RECEIPT";

            // A null or empty payee falls back to the customer's name; any other value is kept as
            // sent.
            if (String.IsNullOrEmpty(docHeader.Payee))
            {
                recHeader.Payee = customerDetails[0].AcCustomerName;			//done by customer info
            }
            else
            {
                recHeader.Payee = docHeader.Payee;
            }

            recHeader.BusinessRegisterNumber = String.Empty;		// done fixed empty 
            recHeader.AcCusSalesOrderMID = String.Empty;		// done fixed empty (no way set from UI)

            // The deposit tax ID comes from the company's standard-rate setting, while every
            // deposit amount and its percent stay at zero.
            recHeader.AcTaxIDDeposit = companySystemSetting[0].AcTaxIDSupplyStandardRate;		// done by system setting (assume)
            recHeader.DepositIsGSTInclusive = "Y";		// done fixed "Y"
            recHeader.DepositGSTPercent = 0;				// done fixed 0
            recHeader.DocumentDepositAmountWithGST = 0;
            recHeader.DocumentDepositAmountWithoutGST = 0;
            recHeader.DocumentDepositGSTAmount = 0;
            recHeader.DocumentLocalDepositGSTAmount = 0;
            recHeader.DocumentLocalDepositAmountWithGST = 0;
            recHeader.DocumentLocalDepositAmountWithoutGST = 0;
            recHeader.IsDetailRemarkFollowMaster = "Y";	 // done fixed 'Y'

            // This uses the flag from the salesman check, so a salesman that was sent and passed
            // the check wins over the customer's default.
            if (IsSalesmanProvided == true)
            {
                recHeader.AcSalesmanID = docHeader.AcSalesmanID;		// done by header
            }
            else
            {
                recHeader.AcSalesmanID = customerDetails[0].AcSalesmanID;			// done by customer info
            }
            recHeader.ExportDeclarationNumber = String.Empty;		// done fixed empty
            recHeader.BusinessGSTRegistrationNo = String.Empty;		// done fixed empty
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
            // The payment currency matches the document currency with rate 1, so payment and
            // document amounts need no conversion.
            recHeader.AcCurrencyIDPayment = customerDetails[0].AcCurrencyID;					// done by customer 
            recHeader.CurrencyRatePayment = 1;				// done fixed 1 (IT assume)
            #endregion
            #region Prepare E-Invoice MYS Data
            // The helper decides, from the document's date part and the company, whether
            // e-invoicing is on; that result is stored as Y or N and gates the consolidation dates
            // below.
            var oEInvoiceMYSHelper = EInvoiceMYSHelper.GetInstance();
            bool isEnableEInvoiceMYS = oEInvoiceMYSHelper.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, AcCompanyID);

            AcCompanySystemSetting acCompanySystemSetting = EInvoiceMYSHelper.GetInstance().GetCompanySystemSetting(AcCompanyID);
            // The company and customer records returned here supply every supplier and buyer
            // e-invoice field copied below.
            AcCompany oAcCompany = EInvoiceMYSHelper.GetInstance().GetAcCompany(AcCompanyID);
            AcCustomer oAcCustomer = EInvoiceMYSHelper.GetInstance().GetAcCustomer(docHeader.AcCustomerID);

            recHeader.IsEnableEInvoiceMYS = EInvoiceMYSHelper.BooleanToStringYN(isEnableEInvoiceMYS);
            recHeader.IsConsolidatedEInvoice = "N";
            // The type was set to CUSTOMER RECEIPT above, so this condition holds whatever the
            // customer's flag is, and the header gets the Not Applicable flow with type NA.
            if (oAcCustomer.EInvoiceIsNotApplicable == "Y" || recHeader.AcCusReceiptTypeID != "OTHER RECEIPT")
            {
                recHeader.AcEInvoiceDocumentFlowID = "Not Applicable";
                recHeader.AcEInvoiceDocumentTypeID = "NA";
            }
            else
            {
                recHeader.AcEInvoiceDocumentFlowID = "Ready to Submit";
                recHeader.AcEInvoiceDocumentTypeID = "01";
            }




            // Consolidation dates are set only when e-invoicing is on; otherwise those three
            // header fields are left as they are.
            if (isEnableEInvoiceMYS)
            {
                // AddMonths clamps to the month's length, so a document on the 31st gives the last
                // day of next month, and the next line resets that to the 1st of next month.
                DateTime dtNextMonthFirstDate = docHeader.DocumentDate.Date.AddMonths(1);
                dtNextMonthFirstDate = new DateTime(dtNextMonthFirstDate.Year, dtNextMonthFirstDate.Month, 1);
                DateTime dtEligibleDateFrom = docHeader.DocumentDate.Date;
                // The eligible window runs from the document date to the 7th of the following
                // month.
                DateTime dtEligibleDateTo = new DateTime(dtNextMonthFirstDate.Year, dtNextMonthFirstDate.Month, 7);
                // The scheduled date is the 1st of next month plus the setting minus one day: a
                // setting of 5 gives the 5th, and a setting of 0 gives the last day of the
                // document's month.
                DateTime dtScheduledSubmitDate = dtNextMonthFirstDate.AddDays(companySystemSetting[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);

                recHeader.ConsolidatedEInvoiceEligibleSubmitDateFrom = dtEligibleDateFrom;
                recHeader.ConsolidatedEInvoiceEligibleSubmitDateTo = dtEligibleDateTo;
                recHeader.ConsolidatedEInvoiceScheduledSubmitDate = dtScheduledSubmitDate;
            }

            // Supplier identity, registration numbers, address and contact are copied one to one
            // from the company record.
            recHeader.EInvoiceRegName_Supplier = oAcCompany.EInvoiceRegName;
            recHeader.EInvoiceRegTIN_Supplier = oAcCompany.EInvoiceRegTIN;
            recHeader.EInvoiceRegNumber_Supplier = oAcCompany.EInvoiceRegNumber;

            recHeader.EInvoiceSupplierIsMalaysian = oAcCompany.EInvoiceIsMalaysian;
            recHeader.EInvoiceSupplierRegType = oAcCompany.EInvoiceRegType;
            recHeader.EInvoiceSupplierRegNumber_NRIC = oAcCompany.EInvoiceRegNumber_NRIC;
            recHeader.EInvoiceSupplierRegNumber_PASSPORT = oAcCompany.EInvoiceRegNumber_PASSPORT;
            recHeader.EInvoiceSupplierRegNumber_BRN = oAcCompany.EInvoiceRegNumber_BRN;
            recHeader.EInvoiceSupplierRegNumber_ARMY = oAcCompany.EInvoiceRegNumber_ARMY;

            recHeader.EInvoiceRegSSTNumber_Supplier = oAcCompany.EInvoiceRegSSTNumber;
            recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = oAcCompany.EInvoiceRegTourismTaxRegNumber;
            recHeader.EInvoiceRegEmail_Supplier = oAcCompany.EInvoiceRegEmail;
            recHeader.AcEInvoiceSupplierMSICID_Supplier = oAcCompany.AcEInvoiceSupplierMSICID;
            recHeader.EInvoiceRegBusinessActivityDescription_Supplier = oAcCompany.EInvoiceRegBusinessActivityDescription;
            recHeader.EInvoiceAddressLine0_Supplier = oAcCompany.EInvoiceAddressLine0;
            recHeader.EInvoiceAddressLine1_Supplier = oAcCompany.EInvoiceAddressLine1;
            recHeader.EInvoiceAddressLine2_Supplier = oAcCompany.EInvoiceAddressLine2;
            recHeader.EInvoiceAddressPostalZone_Supplier = oAcCompany.EInvoiceAddressPostalZone;
            recHeader.EInvoiceAddressCityName_Supplier = oAcCompany.EInvoiceAddressCityName;
            recHeader.AcEInvoiceAddressStateID_Supplier = oAcCompany.AcEInvoiceAddressStateID;
            recHeader.AcEInvoiceAddressCountryID_Supplier = oAcCompany.AcEInvoiceAddressCountryID;
            recHeader.EInvoiceRegContactNumber_Supplier = oAcCompany.EInvoiceRegContactNumber;

            // Buyer identity, registration numbers, address and contact are copied one to one from
            // the customer record returned by the helper.
            recHeader.EInvoiceRegName_Buyer = oAcCustomer.EInvoiceRegName;
            recHeader.EInvoiceRegTIN_Buyer = oAcCustomer.EInvoiceRegTIN;
            recHeader.EInvoiceRegNumber_Buyer = oAcCustomer.EInvoiceRegNumber;

            recHeader.EInvoiceBuyerIsMalaysian = oAcCustomer.EInvoiceIsMalaysian;
            recHeader.EInvoiceBuyerRegType = oAcCustomer.EInvoiceRegType;
            recHeader.EInvoiceBuyerRegNumber_NRIC = oAcCustomer.EInvoiceRegNumber_NRIC;
            recHeader.EInvoiceBuyerRegNumber_PASSPORT = oAcCustomer.EInvoiceRegNumber_PASSPORT;
            recHeader.EInvoiceBuyerRegNumber_BRN = oAcCustomer.EInvoiceRegNumber_BRN;
            recHeader.EInvoiceBuyerRegNumber_ARMY = oAcCustomer.EInvoiceRegNumber_ARMY;

            recHeader.EInvoiceRegSSTNumber_Buyer = oAcCustomer.EInvoiceRegSSTNumber;
            recHeader.EInvoiceRegEmail_Buyer = oAcCustomer.EInvoiceRegEmail;
            recHeader.EInvoiceAddressLine0_Buyer = oAcCustomer.EInvoiceAddressLine0;
            recHeader.EInvoiceAddressLine1_Buyer = oAcCustomer.EInvoiceAddressLine1;
            recHeader.EInvoiceAddressLine2_Buyer = oAcCustomer.EInvoiceAddressLine2;
            recHeader.EInvoiceAddressPostalZone_Buyer = oAcCustomer.EInvoiceAddressPostalZone;
            recHeader.EInvoiceAddressCityName_Buyer = oAcCustomer.EInvoiceAddressCityName;
            recHeader.AcEInvoiceAddressStateID_Buyer = oAcCustomer.AcEInvoiceAddressStateID;
            recHeader.AcEInvoiceAddressCountryID_Buyer = oAcCustomer.AcEInvoiceAddressCountryID;
            recHeader.EInvoiceRegContactNumber_Buyer = oAcCustomer.EInvoiceRegContactNumber;
            //============================
            //=============== Prepare for EInvoice Fields ================
            var oEInvoiceAPIResponseMYSConfiguration = EInvoiceMYSHelper.GetInstance().InitEInvoiceData(AcCompanyID);
            // The version comes from the helper's configuration for the company; when that returns
            // null, 1.0 is used.
            if (oEInvoiceAPIResponseMYSConfiguration != null)
            {
                recHeader.EInvoiceVersion = oEInvoiceAPIResponseMYSConfiguration.EInvoiceVersion;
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
            // The e-invoice timestamp combines the document's date with the current time of day on
            // the server clock.
            recHeader.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(DateTime.Now.TimeOfDay);

            recHeader.EInvoiceIssuerDigitalSignature = string.Empty;
            // The e-invoice currency is the helper customer record's currency, with the rate fixed
            // at 1 like the document.
            recHeader.AcEInvoiceCurrencyID = oAcCustomer.AcCurrencyID;
            recHeader.EInvoiceCurrencyRate = 1;


            recHeader.AcEInvoiceBillingFrequencyID = null;
            recHeader.EInvoiceBillingPeriodStartDate = null;
            recHeader.EInvoiceBillingPeriodEndDate = null;
            recHeader.EInvoiceDocumentTaxAmountPerTaxType = 0;
            recHeader.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0;
            recHeader.EInvoiceDocumentTaxExemptionDetails = null;
            recHeader.EInvoiceDocumentAmountExemptedFromTax = 0;
            // These e-invoice totals copy header fields as they stand at this point, all set to
            // zero above; the item and payment totals computed after the lines are built are not
            // copied back into them.
            recHeader.EInvoiceTotalExcludingTax = recHeader.DocumentItemTotalPriceWithoutGST;
            recHeader.EInvoiceTotalIncludingTax = recHeader.DocumentFinalAmount;
            recHeader.EInvoiceTotalDiscountValue = recHeader.DocumentItemDiscountAmountWithoutGST;
            recHeader.EInvoiceTotalFeeChargeAmount = 0;
            recHeader.EInvoiceTotalTaxAmount = recHeader.DocumentItemGSTAmount;

            recHeader.EInvoiceTotalNetAmount = recHeader.DocumentNetAmount;
            recHeader.EInvoiceRoundingAmount = recHeader.DocumentLocalCentBalance;

            // Payment, prepayment and shipping details are left null, with shipping marked not
            // applicable and billing marked the same as shipping.
            recHeader.AcEInvoicePaymentModeID = null;
            recHeader.EInvoiceSupplierBankAccountNumber = null;
            recHeader.EInvoicePaymentTerms = null;
            recHeader.EInvoicePrePaymentAmount = 0;
            recHeader.EInvoicePrePaymentDate = null;
            recHeader.EInvoicePrePaymentDateTime = null;
            recHeader.EInvoicePrePaymentReferenceNumber = null;
            recHeader.EInvoiceBillReferenceNumber = null;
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
            //===========================================
            recHeader.EInvoiceAdditionalDiscountAmount = 0;
            // Additional discount, additional fee and other charges are all zero, and other
            // charges are disabled.
            recHeader.EInvoiceAdditionalFeeAmount = 0;
            recHeader.EInvoiceOtherChargesIsEnabled = "N";
            recHeader.EInvoiceOtherChargesAmount = 0;
            recHeader.EInvoiceOtherChargesReason = null;
            #endregion

            #region Prepare Payment Details Information
            // Each payment line is checked against its payment method and then turned into a full
            // payment row; processing stops at the first line that fails.
            foreach (AcCusReceiptPaySimple detRow in docPaymentDetails)
            {
                AcCusReceiptPay recRow = new AcCusReceiptPay();

                #region Get GL info from AcBillPaymentMethod
                List<AcBillPaymentMethod> method = new List<AcBillPaymentMethod>();
                IDbDataParameter AcBillPaymentMethodIDParam = Db.CreateParam("AcBillPaymentMethodID", detRow.AcBillPaymentMethodID,
                                                                dbType: System.Data.DbType.String);
                // The method lookup supplies the payment and bank-charge GL accounts copied into
                // the row below.
                method = Db.SqlList<AcBillPaymentMethod>("SELECT AcBillPaymentMethodID, AccountNoPayment, AccountNoBankCharge FROM AcBillPaymentMethod WHERE AcBillPaymentMethodID = @AcBillPaymentMethodID", new[] { AcBillPaymentMethodIDParam });
                #endregion
                // An unknown method registers a failure rule, and the Validate just after throws
                // before method[0] is read further down, so that order must stay.
                if (method == null || method.Count == 0)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string errorMemberName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMessage = String.Format("Bill Payment Method ID not exists. Bill Payment Method ID: {0}", detRow.AcBillPaymentMethodID);

                        ValidationFailure failure = new ValidationFailure(errorMemberName, errorMessage, docHeader.AcCusReceiptMID);
                        failure.ErrorCode = "RecordNotExists";

                        context.AddFailure(failure);
                    });
                }

                #region Check basic valid
                // Any earlier rule would already have thrown, so this pass fails only on this
                // line's missing method or on the validator's own rules.
                results = validator.Validate(request.CustomerReceipt);

                if (!results.IsValid)
                {
                    throw results.ToException();
                }
                #endregion

                // Each row gets a new GUID key; ItemNo comes from the caller and is also used, as
                // a decimal, for display order.
                recRow.AcCusReceiptPayID = System.Guid.NewGuid().ToString();
                recRow.AcCusReceiptMID = docHeader.AcCusReceiptMID;
                recRow.ItemNo = detRow.ItemNo;

                recRow.ItemDisplaySeq = (decimal)detRow.ItemNo;
                recRow.AcBillPaymentMethodID = detRow.AcBillPaymentMethodID;
                recRow.ItemReferenceNumber = detRow.ItemReferenceNumber;
                recRow.ItemRemark1 = detRow.ItemRemark1;
                recRow.ItemRemark2 = "";
                recRow.ItemCurrencyRate = 1;
                recRow.ItemBankCharge = 0;

                // Payment, local and currency amounts all take the caller's currency amount
                // because the rate is 1; a line sending 250 stores 250 in all three.
                recRow.ItemPaymentAmount = detRow.ItemCurrencyPaymentAmount;
                recRow.CreateBy = strCreateby;
                recRow.CreateDate = DateTime.Now;
                recRow.EditBy = strCreateby;
                recRow.EditDate = DateTime.Now;
                recRow.Stamp = (int)0;
                recRow.AcCompanyID = AcCompanyID;		//done by location 
                recRow.AcLocationID = docHeader.AcLocationID;

                // GL accounts come from the payment method, and department and job come from the
                // header.
                recRow.AccountNoPayment = method[0].AccountNoPayment;			//done by payment method info 
                recRow.AccountNoBankCharge = method[0].AccountNoBankCharge;		//done by payment method info 
                recRow.AcAccountDepartmentID = recHeader.AcAccountDepartmentID;
                recRow.AcAccountJobID = recHeader.AcAccountJobID;

                // Void, date and matching fields start at fixed defaults: not void, no dates, no
                // match.
                recRow.IsPaymentVoid = "N";			   // done fixed N 
                recRow.PaymentDate = null;			   // done fixed null
                recRow.PaymentVoidDate = null;		   // done fixed null
                recRow.MatchIsActive = "N";			   // done fixed N 
                recRow.MatchType = String.Empty;		   // done fixed empty 
                recRow.MatchDocumentNo = String.Empty;	   // done fixed empty
                recRow.MatchItemNo = 0;	   // done fixed 0
                recRow.ItemLocalPaymentAmount = detRow.ItemCurrencyPaymentAmount;  // done fixed = item amount 
                recRow.ItemCurrencyPaymentAmount = detRow.ItemCurrencyPaymentAmount;  // done fixed = item amount 

                // Rows are held in memory until the transaction below, so a later failure leaves
                // nothing written.
                recPaymentDetails.Add(recRow);
            }
            #endregion

            #region Prepare Document Details Information
            CustomerCreditNoteSimpleValidator validatorCreditNote = new CustomerCreditNoteSimpleValidator();
            // The outstanding-document procedure runs once with the header's customer, currency
            // and company; each detail line is then matched against this list in memory.
            List<pfapi70060GetCustomerOutstandingDocumentListing> oustandingList = Db.SqlList<pfapi70060GetCustomerOutstandingDocumentListing>("EXEC dbo.pfapi70060GetCustomerOutstandingDocumentListing @AcCustomerID, @AcCurrencyID, @strAcCompanyID",
                                                                                    new { AcCustomerID = recHeader.AcCustomerID, AcCurrencyID = recHeader.AcCurrencyID, strAcCompanyID = AcCompanyID });

            foreach (AcCusReceiptDSimple detRow in docDetails)
            {
                // A match needs both the document number and the match type to agree; if several
                // rows agree, the first one is used.
                pfapi70060GetCustomerOutstandingDocumentListing matchDoc = oustandingList.Where(x => x.MatchDocumentNo == detRow.MatchDocumentNo && x.MatchType == detRow.MatchType).FirstOrDefault();
                // No match registers a failure, and the Validate further down throws before
                // matchDoc is read, so the check must stay ahead of the row build.
                if (matchDoc == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string errorMemberName = context.ParentContext.PropertyChain.BuildPropertyName("MatchDocumentNo");
                        string errorMessage = String.Format("Outstanding document number not exists. Match Type: {0}; Match Doucment Number: {1}", detRow.MatchType, detRow.MatchDocumentNo);

                        ValidationFailure failure = new ValidationFailure(errorMemberName, errorMessage, docHeader.AcCusReceiptMID);
                        failure.ErrorCode = "MatchDocumentNotExists";

                        context.AddFailure(failure);
                    });
                }
                else
                {
                    #region Check Applied Amount is not greater than outstanding amount
                    // Applying more than the current balance is rejected: a line applying 100
                    // against a balance of 80 fails with AppliedAmountViolation.
                    if (detRow.ItemCurrencyAppliedAmount > matchDoc.ItemCurrencyBalanceAmount)
                    {
                        validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            string errorMemberName = context.ParentContext.PropertyChain.BuildPropertyName("ItemCurrencyAppliedAmount");
                            string errorMessage = String.Format("Applied amount shouldn't greater than outstanding amount. Match Type: {0}; Match Doucment Number: {1}; Balance Amount: {2:n2}", detRow.MatchType, detRow.MatchDocumentNo, matchDoc.ItemCurrencyBalanceAmount);

                            ValidationFailure failure = new ValidationFailure(errorMemberName, errorMessage, docHeader.AcCusReceiptMID);
                            failure.ErrorCode = "AppliedAmountViolation";

                            context.AddFailure(failure);
                        });
                    }
                    #endregion

                    #region Check Amount = outstandingamount
                    // The caller's item amount must equal the current amount exactly; any
                    // difference is reported as OutdatedData. Both failures can be registered for
                    // one line and are reported together.
                    if (detRow.ItemCurrencyAmount != matchDoc.ItemCurrencyAmount)
                    {
                        validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            string errorMemberName = context.ParentContext.PropertyChain.BuildPropertyName("ItemCurrencyAmount");
                            string errorMessage = String.Format("Outdated data for ItemCurrencyAmount. Please refresh and submit again. Match Type: {0}; Match Doucment Number: {1}; Item Amount: {2:n2}; Updated Item Amount: {3:n2}", detRow.MatchType, detRow.MatchDocumentNo, detRow.ItemCurrencyAmount, matchDoc.ItemCurrencyAmount);

                            ValidationFailure failure = new ValidationFailure(errorMemberName, errorMessage, docHeader.AcCusReceiptMID);
                            failure.ErrorCode = "OutdatedData";

                            context.AddFailure(failure);
                        });
                    }
                    #endregion
                }

                #region Check basic valid
                // This pass stops at the first failing line, before its row is built.
                results = validator.Validate(request.CustomerReceipt);

                if (!results.IsValid)
                {
                    throw results.ToException();
                }
                #endregion

                #region Prepare Item Details
                AcCusReceiptD recRow = new AcCusReceiptD();

                // Each detail row gets a new GUID key and is tied to the header by the receipt
                // number.
                recRow.AcCusReceiptDID = System.Guid.NewGuid().ToString();
                recRow.AcCusReceiptMID = docHeader.AcCusReceiptMID;
                recRow.ItemNo = detRow.ItemNo;

                recRow.ItemDisplaySeq = (decimal)detRow.ItemNo;
                // Match type, number, date and term are taken from the outstanding row, not from
                // the caller.
                recRow.MatchType = matchDoc.MatchType;
                recRow.MatchDocumentNo = matchDoc.MatchDocumentNo;
                recRow.MatchDocumentDate = matchDoc.MatchDocumentDate;
                recRow.AcTermID = matchDoc.AcTermID;

                // Amount, applied and balance come from the caller; the balance is stored as sent
                // and is not recomputed from amount minus applied.
                recRow.ItemAmount = detRow.ItemCurrencyAmount;
                recRow.ItemAppliedDiscountAmount = 0;
                recRow.ItemAppliedAmount = detRow.ItemCurrencyAppliedAmount;
                recRow.ItemBalanceAmount = detRow.ItemCurrencyBalanceAmount;
                recRow.ItemRemark1 = String.Empty;
                recRow.ItemRemark2 = String.Empty;

                recRow.CreateBy = strCreateby;
                recRow.CreateDate = DateTime.Now;
                recRow.EditBy = strCreateby;
                recRow.EditDate = DateTime.Now;
                recRow.Stamp = (int)0;
                recRow.AcCompanyID = AcCompanyID;		//done by location 
                recRow.AcLocationID = docHeader.AcLocationID;

                //==================== New variables ==================
                recRow.ItemUnitPrice = 0;
                // Lines carry no pricing: quantity 1, with every price, discount and GST value
                // zero and no tax code.
                recRow.ItemQuantity = 1;
                recRow.ItemGrossTotal = 0;
                recRow.ItemDiscountType = String.Empty;
                recRow.ItemDiscountAmount = 0;
                recRow.ItemTotalPrice = 0;
                recRow.ItemCurrencyRate = 1;
                recRow.ItemLocalGrossTotal = 0;
                recRow.ItemLocalDiscountAmount = 0;
                recRow.ItemLocalTotalPrice = 0;
                recRow.AcTaxID = String.Empty;
                recRow.ItemIsGSTInclusive = "N";
                recRow.ItemIsCapitalGoods = "N";
                recRow.ItemGSTPercent = 0;
                recRow.ItemUnitPriceInput = 0;
                recRow.ItemUnitPriceWithGST = 0;
                recRow.ItemUnitPriceWithoutGST = 0;
                recRow.ItemGrossTotalWithGST = 0;
                recRow.ItemGrossTotalWithoutGST = 0;
                recRow.ItemDiscountAmountWithGST = 0;
                recRow.ItemDiscountAmountWithoutGST = 0;
                recRow.ItemTotalPriceWithGST = 0;
                recRow.ItemTotalPriceWithoutGST = 0;
                recRow.ItemGSTAmount = 0;
                recRow.ItemLocalGSTAmount = 0;
                recRow.ItemLocalGrossTotalWithGST = 0;
                recRow.ItemLocalGrossTotalWithoutGST = 0;
                recRow.ItemLocalDiscountAmountWithGST = 0;
                recRow.ItemLocalDiscountAmountWithoutGST = 0;
                recRow.ItemLocalTotalPriceWithGST = 0;
                recRow.ItemLocalTotalPriceWithoutGST = 0;
                //=====
                recRow.AccountNoItem = companySystemSetting[0].AccountNoSales; 				 // done by system setting 
                // Sales and GST output accounts come from company settings, and department and job
                // from the header.
                recRow.AccountNoGST = companySystemSetting[0].AccountNoGSTOutputControl;	// done by system setting (payment should be NULL)

                recRow.AcAccountDepartmentID = recHeader.AcAccountDepartmentID;
                recRow.AcAccountJobID = recHeader.AcAccountJobID;

                // Bad-debt relief is off, no discount is applied, and exchange gain and loss stay
                // zero because every rate is 1.
                recRow.IsBadDebtRelief = "N"; // done fixed "N"
                recRow.ItemCurrencyAmount = detRow.ItemCurrencyAmount;
                recRow.ItemCurrencyAppliedDiscountAmount = 0; //done fixed 0
                recRow.ItemCurrencyAppliedAmount = detRow.ItemCurrencyAppliedAmount;
                recRow.ItemCurrencyBalanceAmount = detRow.ItemCurrencyBalanceAmount;

                recRow.ItemExchangeGainAmount = 0;            // done fixed 0 
                recRow.ItemExchangeLossAmount = 0;            // done fixed 0
                recRow.ItemExchangeGainLossAmount = 0;        // done fixed 0
                recRow.AcTaxIDRealizedGainLoss = companySystemSetting[0].AcTaxIDRealizedGainLoss;  // done by company system setting 
                recRow.MatchDocumentCurrencyRate = 1; 		  // done fixed 1 
                // Customer and location are those of the matched outstanding document.
                recRow.AcCustomerID = matchDoc.AcCustomerID; 			  // done by record match
                recRow.AcTariffID = string.Empty;
                recRow.MatchDocumentAcLocationID = matchDoc.MatchDocumentAcLocationID; //done by record match
                recRow.ItemRemark3 = String.Empty;
                recRow.ItemCurrencyRatePayment = 1;           // done fixed 1

                // ItemRemark1 must be non-null here; a value longer than 300 characters keeps only
                // its first 300, so a 350-character remark loses its last 50.
                recRow.EInvoiceItemDescription = detRow.ItemRemark1.Length <= 300 ? detRow.ItemRemark1 : detRow.ItemRemark1.Substring(0, 300);
                // E-invoice price, subtotal and total copy the zero values set above, and quantity
                // copies the 1; the tax type and classification codes are fixed.
                recRow.EInvoiceItemUnitPrice = recRow.ItemUnitPriceWithoutGST;
                recRow.EInvoiceItemTaxRate = 0;
                recRow.EInvoiceItemTaxAmount = 0;
                recRow.EInvoiceItemSubTotal = recRow.ItemGrossTotalWithoutGST;
                recRow.EInvoiceItemTotalExcludingTax = recRow.ItemTotalPriceWithoutGST;
                recRow.EInvoiceItemQuantity = recRow.ItemQuantity;

                recRow.AcEInvoiceItemTaxTypeID = "06";
                recRow.AcEInvoiceItemClassificationID = "022";

                recDetails.Add(recRow);
                #endregion
            }
            #endregion

            // Totals are the sums over the detail rows: applied 100 and 50 give 150, and an empty
            // list leaves all three at zero. The non-currency fields copy them because the rate is
            // 1.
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

            recHeader.DocumentPaymentCurrencyAmount = 0;
            // Payment total is the sum of the payment rows, or zero when there are none.
            if (recPaymentDetails.Count > 0)
            {
                recHeader.DocumentPaymentCurrencyAmount = recPaymentDetails.Sum(item => item.ItemCurrencyPaymentAmount);
            }
            recHeader.DocumentPaymentAmount = recHeader.DocumentPaymentCurrencyAmount;
            // Unapplied equals payments minus applied: 200 paid against 150 applied leaves 50
            // unapplied.
            recHeader.DocumentUnappliedCurrencyAmount = recHeader.DocumentPaymentCurrencyAmount - recHeader.DocumentItemCurrencyAppliedAmount;
            recHeader.DocumentUnappliedAmount = recHeader.DocumentUnappliedCurrencyAmount;

            #region Prepare Validating Total Amount and Total Applied Amount
            // A negative unapplied amount means more was applied than paid, for example 120 paid
            // against 150 applied gives −30, and this is rejected.
            if (recHeader.DocumentUnappliedCurrencyAmount < 0)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string errorMemberName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMessage = String.Format("Total payment amount shouldn't less than total applied amount. Total Payment Amount: {0:n2}; Total Applied Amount: {1:n2}", recHeader.DocumentPaymentCurrencyAmount, recHeader.DocumentItemCurrencyAppliedAmount);

                    ValidationFailure failure = new ValidationFailure(errorMemberName, errorMessage, docHeader.AcCusReceiptMID);
                    failure.ErrorCode = "RecordNotExists";

                    context.AddFailure(failure);
                });
            }
            #endregion

            #region Final Basic Valid
            // The last check before writing: it throws if the unapplied rule was registered or the
            // validator's own rules fail.
            results = validator.Validate(request.CustomerReceipt);

            if (!results.IsValid)
            {
                throw results.ToException();
            }
            #endregion

            #region Save Data
            // The header, then the detail rows, then the payment rows are saved inside one
            // transaction, so either all of them are written or, after rollback, none are.
            var trans = Db.OpenTransaction();

            try
            {
                Db.Save(recHeader);

                foreach (AcCusReceiptD d in recDetails)
                {
                    Db.Save(d);
                }
                foreach (AcCusReceiptPay p in recPaymentDetails)
                {
                    Db.Save(p);
                }

                trans.Commit();
            }
            catch (Exception ex)
            {
                // After rollback, the database error message is wrapped into a DocumentSaving
                // failure with the receipt number, and the Validate that follows throws it.
                trans.Rollback();

                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string errorMemberName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    string errorMessage = String.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusReceiptMID, Environment.NewLine, ex.Message);

                    ValidationFailure failure = new ValidationFailure(errorMemberName, errorMessage, docHeader.AcCusReceiptMID);
                    failure.ErrorCode = "DocumentSaving";

                    context.AddFailure(failure);
                });

                results = validator.Validate(request.CustomerReceipt);

                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }
            #endregion

            #region Posting of Data
            // Posting runs after the commit and outside any transaction, so a failing step leaves
            // the saved receipt and any earlier steps' effects in place.
            string strPostingSteps = "";
            try
            {
                #region Posting State
                // The step name is set before each call, so the error message names the step that
                // threw; the remaining steps are skipped.
                strPostingSteps = "Posting State";

                IDbCommand cmdPostingState = Db.CreateCommand();
                // Every step passes the receipt number to its procedure, and this first step also
                // passes RESET.
                cmdPostingState.CommandText = "EXEC dbo.pfPostCusReceiptPostingState @DocumentNumber, 'RESET'";
                cmdPostingState.CommandType = CommandType.Text;
                cmdPostingState.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusReceiptMID));
                cmdPostingState.ExecNonQuery();
                #endregion

                #region Posting Statement
                strPostingSteps = "Posting Statement";

                IDbCommand cmdPosting = Db.CreateCommand();
                // The statement, GST, e-invoice, account, deposit and post-dated cheque procedures
                // run in this fixed order, one command each.
                cmdPosting.CommandText = "EXEC dbo.pfPostCusReceiptToStatement @DocumentNumber";
                cmdPosting.CommandType = CommandType.Text;
                cmdPosting.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusReceiptMID));
                cmdPosting.ExecNonQuery();
                #endregion

                #region Posting GST
                strPostingSteps = "Posting GST";

                IDbCommand cmdPostingGST = Db.CreateCommand();
                cmdPostingGST.CommandText = "EXEC dbo.pfPostCusReceiptGST @DocumentNumber";
                cmdPostingGST.CommandType = CommandType.Text;
                cmdPostingGST.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusReceiptMID));
                cmdPostingGST.ExecNonQuery();
                #endregion

                #region Posting EInvoiceMYS
                strPostingSteps = "Posting EInvoice";

                IDbCommand cmdPostingEInvoiceMYS = Db.CreateCommand();
                cmdPostingEInvoiceMYS.CommandText = "EXEC dbo.pfPostCusReceiptEInvoice @DocumentNumber";
                cmdPostingEInvoiceMYS.CommandType = CommandType.Text;
                cmdPostingEInvoiceMYS.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusReceiptMID));
                cmdPostingEInvoiceMYS.ExecuteNonQuery();
                #endregion

                #region Posting Account
                strPostingSteps = "Posting Account";

                IDbCommand cmdPostingAccount = Db.CreateCommand();
                cmdPostingAccount.CommandText = "EXEC dbo.pfPostCusReceiptAccount @DocumentNumber";
                cmdPostingAccount.CommandType = CommandType.Text;
                cmdPostingAccount.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusReceiptMID));
                cmdPostingAccount.ExecNonQuery();
                #endregion

                #region Posting Sales Order Deposit
                strPostingSteps = "Posting Receipt Sales Order Deposit";

                IDbCommand cmdPostingReceiptSalesOrderDeposit = Db.CreateCommand();
                cmdPostingReceiptSalesOrderDeposit.CommandText = "EXEC dbo.pfPostCusReceiptSalesOrderDeposit @DocumentNumber";
                cmdPostingReceiptSalesOrderDeposit.CommandType = CommandType.Text;
                cmdPostingReceiptSalesOrderDeposit.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusReceiptMID));
                cmdPostingReceiptSalesOrderDeposit.ExecNonQuery();
                #endregion

                #region Posting Post Dated Cheque
                strPostingSteps = "Posting Receipt PDC Post Dated Cheque";

                IDbCommand cmdPostingReceiptPDC = Db.CreateCommand();
                cmdPostingReceiptPDC.CommandText = "EXEC dbo.pfPostCusReceiptPDC @DocumentNumber";
                cmdPostingReceiptPDC.CommandType = CommandType.Text;
                cmdPostingReceiptPDC.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusReceiptMID));
                cmdPostingReceiptPDC.ExecNonQuery();
                #endregion
            }
            catch (Exception ex)
            {
                // The posting failure message carries the step name, the receipt number and the
                // database error, and the Validate that follows throws it.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string errorMemberName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string errorMessage = String.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusReceiptMID, Environment.NewLine, ex.Message);

                    ValidationFailure failure = new ValidationFailure(errorMemberName, errorMessage, docHeader.AcCusReceiptMID);
                    failure.ErrorCode = "DocumentPosting";

                    context.AddFailure(failure);
                });

                results = validator.Validate(request.CustomerReceipt);

                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }
            #endregion

            #region Constuct Response
            // The response is read back from the database rather than built from memory, so it
            // reflects whatever the posting steps changed; detail and payment lines are ordered by
            // ItemNo.
            CustomerReceiptSimple sales = new CustomerReceiptSimple();
            sales.DocumentHeader = Db.Single<AcCusReceiptMSimple>(x => x.AcCusReceiptMID == docHeader.AcCusReceiptMID);
            sales.DocumentDetails = Db.Select<AcCusReceiptDSimple>(o => o.AcCusReceiptMID == docHeader.AcCusReceiptMID).OrderBy(p => p.ItemNo).ToList<AcCusReceiptDSimple>();
            sales.DocumentPaymentDetails = Db.Select<AcCusReceiptPaySimple>(o => o.AcCusReceiptMID == docHeader.AcCusReceiptMID).OrderBy(p => p.ItemNo).ToList<AcCusReceiptPaySimple>();
            #endregion

            // The stored receipt is wrapped in the create response and returned to the caller.
            return new CreateCustomerReceiptSimpleResponse { CustomerReceipt = sales };
        }
        #endregion
    }
}
