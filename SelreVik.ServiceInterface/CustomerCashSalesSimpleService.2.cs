/*
 * Creates and posts a customer cash-sale document from one request. Post converts the request into
 * simple header, detail and payment types, then checks them with FluentValidation rules that are
 * added only once a check has failed. It builds full AcCSM, AcCSMPayment, AcCSD and AcCSDMifare
 * records, filling accounting, tax and e-invoice fields from company, customer and stock master
 * data. Recalculate_RecHeaderAcCSM_FromDetails derives header totals from the built rows. The
 * records are saved in one transaction, a set sequence of stored procedures posts the document,
 * and the stored document is read back and returned. ValidateTaxInRequest supplies the tax checks
 * and GetTaxAccountNoByAcTaxID the tax account lookup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceInterface.lib;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;
using System.IO;
using FluentValidation = ServiceStack.FluentValidation;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every request must be authenticated, and Post also needs the add permission named on it.
    /// </summary>
    [Authenticate]
    public class CustomerCashSalesSimpleService : Service
    {
        /// <summary>
        /// In this class it is used only as the maximum length of a Mifare card ID: an ID longer
        /// than 20 characters adds a validation failure in the detail loop.
        /// </summary>
        private const int PageCount = 20;

        #region CreateCustomerCashSaleSimple

        /// <summary>
        /// Runs the whole create in order: validate, build records in memory, save them in one
        /// transaction, run the posting procedures, then reread and return the stored document.
        /// Most failures reach the caller as a validation exception with codes such as
        /// RecordExists, RecordNotExists, PaymentNotTally, DocumentSaving or DocumentPosting.
        /// </summary>
        [RequiredPermission("CustomerCashSale-Transaction.ADD")]
        public object Post(CreateCustomerCashSaleSimple request)
        {
            // inputs from request
            var docHeader = request.CustomerCashSale.DocumentHeader.ConvertTo<AcCSMSimple>();
            // detItems and detPayments are the lists the later loops walk, and they are also
            // summed for the header totals and the payment tally.
            var detItems = request.CustomerCashSale.DocumentDetails.ConvertTo<List<AcCSDSimple>>();
            // The payment loop later writes each of these rows' PaymentType from the payment
            // master, and the cash, card and other sums depend on that value.
            var detPayments = request.CustomerCashSale.DocumentPaymentDetails.ConvertTo<List<AcCSMPaymentSimple>>();

            // process variable
            AcCSM recHeader = new AcCSM();
            // The detail, payment and Mifare rows are collected here and nothing is written until
            // all of them and the header are complete, so a validation failure midway leaves no
            // partial document in the database.
            List<AcCSD> recDetails = new List<AcCSD>();
            List<AcCSMPayment> recPayments = new List<AcCSMPayment>();
            List<AcCSDMifare> recMifares = new List<AcCSDMifare>();

            // Validation Step 1 - Object Requests
            CustomerCashSaleSimple_Add_Validator HeaderValidator = new CustomerCashSaleSimple_Add_Validator();
            ValidationResult validationResult = new ValidationResult();
            // This first pass checks only the request object's own fields, and it runs before any
            // existence query.
            validationResult = HeaderValidator.Validate(request.CustomerCashSale);

            // Check For Object Valdation Error
            if (!validationResult.IsValid)
                throw validationResult.ToException();

            // This validator starts with no rules. Each later check adds a Custom rule only after
            // its condition has already failed, so any rule present guarantees a failure when
            // validateCheck runs. The lambdas capture the values seen when the rule was added.
            var validateCheck = new CustomerCashSaleSimpleValidator();

            // Validation Step 2 - Data Existing
            // A. Check Identification
            var dbDocChkCmd = Db.CreateCommand(); dbDocChkCmd.CommandText = "SELECT 1 As Record FROM AcCSM WHERE DocumentNo = @DocumentNo"; dbDocChkCmd.CommandType = System.Data.CommandType.Text;
            var pmDocChk = Db.CreateParam("DocumentNo", docHeader.DocumentNo, typeof(string)); dbDocChkCmd.Parameters.Add(pmDocChk);
            // ExecuteScalar returns the first column of the first row, or null when no row
            // matches, so a non-null result means the document number is already taken.
            var rowScalar = dbDocChkCmd.ExecuteScalar();
            if (rowScalar != null) validateCheck.RuleFor(r => r).Custom((r, context) =>
            {
                // The failure is reported under the property IsExists, with the document number as
                // the attempted value and RecordExists as the error code.
                var propNameDocNo = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                var errMessage = string.Format("Record already exists. Cash Sale Number: {0}", docHeader.DocumentNo);
                var failure = new FluentValidation.Results.ValidationFailure(propNameDocNo, errMessage, docHeader.DocumentNo, "RecordExists");
                context.AddFailure(failure);
            });

            // B. Check AcLocation
            var dbLocationIDChkCmd = Db.CreateCommand(); dbLocationIDChkCmd.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID"; dbLocationIDChkCmd.CommandType = System.Data.CommandType.Text;
            var pmLocationIDChk = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string)); dbLocationIDChkCmd.Parameters.Add(pmLocationIDChk);
            // Here a null scalar means the location is missing. The location later decides the
            // company for every company-level lookup, so this check guards that read.
            var rowScalarLocationID = dbLocationIDChkCmd.ExecuteScalar();
            if (rowScalarLocationID == null) validateCheck.RuleFor(r => r).Custom((r, context) =>
            {
                var propNameField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                var errMessage = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                var failure = new FluentValidation.Results.ValidationFailure(propNameField, errMessage, docHeader.DocumentNo, "RecordNotExists");
                context.AddFailure(failure);
            });

            // B. Check AcCustomer
            var dbCustomerIDChkCmd = Db.CreateCommand(); dbCustomerIDChkCmd.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID"; dbCustomerIDChkCmd.CommandType = System.Data.CommandType.Text;
            var pmCustomerIDChk = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, typeof(string)); dbCustomerIDChkCmd.Parameters.Add(pmCustomerIDChk);
            // Same pattern for the customer: a missing AcCustomerID adds RecordNotExists. The
            // customer is read again through the e-invoice helper for buyer details.
            var rowScalarCustomer = dbCustomerIDChkCmd.ExecuteScalar();
            if (rowScalarCustomer == null) validateCheck.RuleFor(r => r).Custom((r, context) =>
            {
                var propNameField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                var errMessage = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                var failure = new FluentValidation.Results.ValidationFailure(propNameField, errMessage, docHeader.DocumentNo, "RecordNotExists");
                context.AddFailure(failure);
            });

            // B. Check AcSalesMan
            var dbSalesManIDChkCmd = Db.CreateCommand(); dbSalesManIDChkCmd.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID"; dbSalesManIDChkCmd.CommandType = System.Data.CommandType.Text;
            var pmSalesManIDChk = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID, typeof(string)); dbSalesManIDChkCmd.Parameters.Add(pmSalesManIDChk);
            // A missing salesman adds RecordNotExists. The salesman is copied onto the header and
            // onto each detail row.
            var rowScalarSalesMan = dbSalesManIDChkCmd.ExecuteScalar();
            if (rowScalarSalesMan == null) validateCheck.RuleFor(r => r).Custom((r, context) =>
            {
                var propNameField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                var errMessage = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                var failure = new FluentValidation.Results.ValidationFailure(propNameField, errMessage, docHeader.DocumentNo, "RecordNotExists");
                context.AddFailure(failure);
            });

            // B. Check AcPersonal
            var dbAcPersonalIDChkCmd = Db.CreateCommand(); dbAcPersonalIDChkCmd.CommandText = "SELECT 1 As Record FROM AcPersonal WHERE Code = @AcPersonalID"; dbAcPersonalIDChkCmd.CommandType = System.Data.CommandType.Text;
            // The cashier is matched against the Code column of AcPersonal, so the request's
            // AcPersonalID must hold that code.
            var pmAcPersonalIDChk = Db.CreateParam("AcPersonalID", docHeader.AcPersonalID, typeof(string)); dbAcPersonalIDChkCmd.Parameters.Add(pmAcPersonalIDChk);
            var rowScalarAcPersonal = dbAcPersonalIDChkCmd.ExecuteScalar();
            if (rowScalarAcPersonal == null) validateCheck.RuleFor(r => r).Custom((r, context) =>
            {
                var propNameField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                var errMessage = string.Format("Cashier not exists. Cashier ID: {0}", docHeader.AcPersonalID);
                var failure = new FluentValidation.Results.ValidationFailure(propNameField, errMessage, docHeader.DocumentNo, "RecordNotExists");
                context.AddFailure(failure);
            });

            // Check Bill with payment tally
            decimal fTotalPaidAmount = 0; decimal fTotalBillAmount = 0;
            // A sum over an empty payment list is 0. Example: AmountNet 10.47 and
            // AmountCentBalance 0.03 make a bill of 10.50, so payments of 10.00 add
            // PaymentNotTally, while 10.50 or more passes.
            fTotalPaidAmount = detPayments.Sum(x => x.Amount);
            fTotalBillAmount = docHeader.AmountNet + docHeader.AmountCentBalance;
            // Only underpayment is rejected; paying more than the bill passes this check.
            if (fTotalPaidAmount < fTotalBillAmount) validateCheck.RuleFor(r => r).Custom((r, context) =>
            {
                var propNameDocNo = context.ParentContext.PropertyChain.BuildPropertyName("IsPaymentTally");
                var errMessage = string.Format("Payment Amount {0:n2} cannot less than Bill Amount {1:n2}", fTotalPaidAmount, fTotalBillAmount);
                var failure = new FluentValidation.Results.ValidationFailure(propNameDocNo, errMessage, docHeader.DocumentNo, "PaymentNotTally");
                context.AddFailure(failure);
            });

            // Check Valid AcTaxID inside detail rows
            ValidateTaxInRequest(request, validateCheck);

            // Check object valid
            validationResult = validateCheck.Validate(request.CustomerCashSale);
            // All failures collected so far, including those from ValidateTaxInRequest, are raised
            // together here before any master data is read for building records.
            if (!validationResult.IsValid)
                throw validationResult.ToException();

            // Read Data
            // AcLocation
            var acLocationParam = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: System.Data.DbType.String);
            // The location was confirmed above, so this returns its company. The settings, stock
            // and tax-account lookups below are scoped to that company.
            var acCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { acLocationParam });
            var Username = "WEB API"; // not showing in transaction; but as a place to save.

            // AcCompany
            List<AcCompanySystemSetting> AcCompanySystemSetting = null;
            var acCompanyParam = Db.CreateParam("AcCompanyID", acCompanyID, dbType: System.Data.DbType.String);
            // Only element [0] of this list is read below, so the company must have a settings
            // row. Its columns supply default accounts, department, job and the e-invoice
            // consolidation day count.
            AcCompanySystemSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AccountNoBankCharge, AccountNoServiceCharge, AccountNoRoundCent, AccountNoOtherBalance, AccountNoSalesCashCollect, AccountNoServiceChargeGST, AcAccountDepartmentID, AcAccountJobID, AccountNoPurchase, EInvoiceMYSConsolidateByDaysAfterMonth FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { acCompanyParam });

            // get customer code
            var acCustomerParam = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, dbType: System.Data.DbType.String);
            var acCustomer = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new[] { acCustomerParam });

            // header fix variable that no need to input from Webservice
            recHeader.DocumentNo = docHeader.DocumentNo;
            recHeader.AcCompanyID = acCompanyID;
            recHeader.AcLocationID = docHeader.AcLocationID;
            recHeader.AcTerminalID = docHeader.AcTerminalID;
            recHeader.AcCustomerID = docHeader.AcCustomerID;
            recHeader.AcSalesmanID = docHeader.AcSalesmanID;
            // Only the date part of DocumentDate is stored; the time of day goes into
            // DocumentTime.
            recHeader.DocumentDate = docHeader.DocumentDate.Date;
            recHeader.DocumentTime = docHeader.DocumentTime;
            // The header is stored with status C and the constant defaults below. Discount, charge
            // and GST amounts start at 0, and the GST totals are replaced from the details by
            // Recalculate_RecHeaderAcCSM_FromDetails before saving.
            recHeader.DocumentStatus = "C";
            // header that need input from Webservice
            recHeader.AcPersonalID = docHeader.AcPersonalID;
            recHeader.DocumentRemark = docHeader.DocumentRemark;
            // system default
            recHeader.TableNo = "";
            recHeader.PaxCount = 1;

            recHeader.AmountChange = docHeader.AmountChange;
            // AmountGross and AmountItemAmountTotal are both the sum of the request rows'
            // ItemTotalPrice; an empty detail list gives 0.
            recHeader.AmountGross = detItems.Sum(item => item.ItemTotalPrice);
            recHeader.AmountDiscount = 0;
            recHeader.AmountGovernmentTax = 0;
            recHeader.AmountServiceCharge = 0;
            recHeader.AmountBankCharge = 0;
            // The cent rounding balance is taken from the request as is. With AmountNet it forms
            // the bill used by the payment tally and the e-invoice payable amount.
            recHeader.AmountCentBalance = docHeader.AmountCentBalance;
            recHeader.AcDiscountCode = "";
            recHeader.DiscountReason = "";
            recHeader.RefundReceiptNo = "";
            recHeader.CreateBy = Username; // system default, as a place to save the login username for WEB API usage (no realtime)
            recHeader.CreateDate = DateTime.Now;
            recHeader.EditBy = Username; // system default, as a place to save the login username for WEB API usage (no realtime)
            recHeader.EditDate = DateTime.Now;
            recHeader.Stamp = 0;
            recHeader.IsDepositTransaction = "N";
            recHeader.IsEnableGST = "N";
            recHeader.AmountGST = 0;
            recHeader.AmountLocalGST = 0;
            recHeader.AmountGSTExclusive = 0;
            recHeader.AmountLocalGSTExclusive = 0;
            recHeader.AcTaxIDServiceCharge = "";
            recHeader.IsServiceChargeCompoundTax = "Y";
            recHeader.AmountServiceChargeGSTAmount = 0;
            recHeader.AmountServiceChargeWithGSTAmount = 0;
            recHeader.AmountServiceChargeWithoutGSTAmount = 0;
            recHeader.AcCountryID = "";
            recHeader.AmountItemAmountTotal = detItems.Sum(item => item.ItemTotalPrice);
            // The item discount total later feeds EInvoiceTotalDiscountValue in
            // Recalculate_RecHeaderAcCSM_FromDetails.
            recHeader.AmountItemDiscountTotal = detItems.Sum(item => item.ItemDiscountAmount);
            recHeader.AmountGSTTotal = 0;
            // Department, job and control accounts are copied from the company's first settings
            // row. The detail loop copies the same department and job onto each row.
            recHeader.AcAccountDepartmentID = AcCompanySystemSetting[0].AcAccountDepartmentID;
            recHeader.AcAccountJobID = AcCompanySystemSetting[0].AcAccountJobID;
            recHeader.AccountNoBankCharge = AcCompanySystemSetting[0].AccountNoBankCharge;
            recHeader.AccountNoServiceCharge = AcCompanySystemSetting[0].AccountNoServiceCharge;
            recHeader.AccountNoDiscount = AcCompanySystemSetting[0].AccountNoSalesDiscount;
            recHeader.AccountNoTax = AcCompanySystemSetting[0].AccountNoSalesTax;
            recHeader.AccountNoRoundCent = AcCompanySystemSetting[0].AccountNoRoundCent;
            recHeader.AccountNoOtherBalance = AcCompanySystemSetting[0].AccountNoOtherBalance;
            recHeader.AccountNoSalesCashCollect = AcCompanySystemSetting[0].AccountNoSalesCashCollect;
            recHeader.AccountNoServiceChargeGST = AcCompanySystemSetting[0].AccountNoServiceChargeGST;
            recHeader.IsGSTFullTaxInv = "N";
            recHeader.ShipToRemark = docHeader.ShipToRemark;
            recHeader.ShipToShipVia = docHeader.ShipToShipVia;
            recHeader.ShipToAddress1 = docHeader.ShipToAddress1;
            recHeader.ShipToAddress2 = docHeader.ShipToAddress2;
            recHeader.ShipToAddress3 = docHeader.ShipToAddress3;
            recHeader.ShipToAddress4 = docHeader.ShipToAddress4;
            recHeader.ShipToPhone1 = docHeader.ShipToPhone1;
            recHeader.ShipToPhone2 = docHeader.ShipToPhone2;
            recHeader.ShipToFax = docHeader.ShipToFax;
            recHeader.ShipToContact1 = docHeader.ShipToContact1;
            recHeader.ShipToContact2 = docHeader.ShipToContact2;
            recHeader.ShipToAttention = docHeader.ShipToAttention;
            recHeader.IsRoundCent = "Y";
            recHeader.ExportDeclarationNumber = "";
            recHeader.AcDocumentChannelID = "";
            recHeader.AcDocumentChannelOrderID = "";
            // Service tax is enabled on the header when at least one detail row carries a tax ID.
            // The flag is passed into each row's calculator, while IsEnableSLT is set to N
            // unconditionally.
            recHeader.IsEnableSVT = (detItems.Any(csd => !string.IsNullOrEmpty(csd.AcTaxID)) ? "Y" : "N");
            recHeader.IsEnableSLT = "N";
            recHeader.SSTExemptionCertNumber = "";
            recHeader.AcShippingMethodID = "";

            // Document also need to Generate E-Invoice
            var customerCashSaleSimpleValidator = new CustomerCashSaleSimpleValidator();
            // IsEnableTheEInvoiceMYSFunction Based on DocumentDate, AcCompanyID
            bool isEnableEInvoiceMYS = EInvoiceMYSHelper.GetInstance().IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, acCompanyID);
            // Setting from `AcCompany`.`EInvoiceRegName`/`EInvoiceRegTIN` etc
            EInvoiceMYSHelper.GetInstance().GetCompanySystemSetting(acCompanyID);
            // Supplier e-invoice fields below are copied from this company record.
            var supplierAcCompany = EInvoiceMYSHelper.GetInstance().GetAcCompany(acCompanyID);
            // Buyer
            var buyerAcCustomer = EInvoiceMYSHelper.GetInstance().GetAcCustomer(docHeader.AcCustomerID);
            // When true, each buyer field sent in the request overrides the customer master; when
            // false, only the customer master is used.
            bool isUseTransactionBuyerElement = docHeader.IsUseTransactionBuyerElement;
            // Document flow
            recHeader.IsEnableEInvoiceMYS = EInvoiceMYSHelper.BooleanToStringYN(isEnableEInvoiceMYS);
            recHeader.IsConsolidatedEInvoice = "N";
            recHeader.EInvoiceDocumentNumber_Consolidated = String.Empty;
            // Document Flow Status
            if (docHeader.AcEInvoiceDocumentFlowID == "Open")
            {
                // A flow sent in the request wins when it is one of the three known values. Open
                // and Ready to Submit both use document type 01 with document tax type 06; Not
                // Applicable uses type NA and no tax type.
                recHeader.AcEInvoiceDocumentFlowID = "Open";
                recHeader.AcEInvoiceDocumentTypeID = "01";
                recHeader.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Ready to Submit")
            {
                recHeader.AcEInvoiceDocumentFlowID = "Ready to Submit";
                recHeader.AcEInvoiceDocumentTypeID = "01";
                recHeader.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Not Applicable")
            {
                recHeader.AcEInvoiceDocumentFlowID = "Not Applicable";
                recHeader.AcEInvoiceDocumentTypeID = "NA";
                recHeader.AcEInvoiceItemTaxTypeID_Document = String.Empty;
            }
            else if (buyerAcCustomer.EInvoiceIsNotApplicable == "Y")
            {
                // With no recognised flow in the request, a customer whose EInvoiceIsNotApplicable
                // is Y makes the document Not Applicable.
                recHeader.AcEInvoiceDocumentFlowID = "Not Applicable";
                recHeader.AcEInvoiceDocumentTypeID = "NA";
                recHeader.AcEInvoiceItemTaxTypeID_Document = String.Empty;
            }
            else
            {
                // Every other case defaults to Ready to Submit, including an empty or misspelled
                // flow value.
                recHeader.AcEInvoiceDocumentFlowID = "Ready to Submit";
                recHeader.AcEInvoiceDocumentTypeID = "01";
                recHeader.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            if (isEnableEInvoiceMYS)
            {
                var documentDate = docHeader.DocumentDate.Date;
                // The schedule month is the first day of the month after the document date, and
                // AddMonths handles the year change. Example: a document on day 15 of month M is
                // eligible from that date to day 7 of M+1. A December document rolls into January
                // of the next year.
                var scheduleSubmitByDateMonth = new DateTime((documentDate.AddMonths(1)).Year, (documentDate.AddMonths(1)).Month, 1);
                var eligibleSubmitDateFrom = documentDate;
                var eligibleSubmitDateTo = new DateTime(scheduleSubmitByDateMonth.Year, scheduleSubmitByDateMonth.Month, 7);
                // The scheduled date is N-1 days after the first of next month, where N is
                // EInvoiceMYSConsolidateByDaysAfterMonth. N=7 gives day 7, N=1 gives day 1, and
                // N=0 gives the last day of the document's own month.
                var scheduleSubmitByDate = scheduleSubmitByDateMonth.AddDays(AcCompanySystemSetting[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);
                recHeader.ConsolidatedEInvoiceEligibleSubmitDateFrom = eligibleSubmitDateFrom;
                recHeader.ConsolidatedEInvoiceEligibleSubmitDateTo = eligibleSubmitDateTo;
                recHeader.ConsolidatedEInvoiceScheduledSubmitDate = scheduleSubmitByDate;
            }
            // Supplier identity, registration, contact and address fields are copied unchanged,
            // with no fallback for empty values, unlike the buyer fields below.
            recHeader.EInvoiceRegName_Supplier = supplierAcCompany.EInvoiceRegName;
            recHeader.EInvoiceRegTIN_Supplier = supplierAcCompany.EInvoiceRegTIN;
            recHeader.EInvoiceRegNumber_Supplier = supplierAcCompany.EInvoiceRegNumber;
            recHeader.EInvoiceSupplierIsMalaysian = supplierAcCompany.EInvoiceIsMalaysian;
            recHeader.EInvoiceSupplierRegType = supplierAcCompany.EInvoiceRegType;
            recHeader.EInvoiceSupplierRegNumber_NRIC = supplierAcCompany.EInvoiceRegNumber_NRIC;
            recHeader.EInvoiceSupplierRegNumber_PASSPORT = supplierAcCompany.EInvoiceRegNumber_PASSPORT;
            recHeader.EInvoiceSupplierRegNumber_BRN = supplierAcCompany.EInvoiceRegNumber_BRN;
            recHeader.EInvoiceSupplierRegNumber_ARMY = supplierAcCompany.EInvoiceRegNumber_ARMY;
            recHeader.EInvoiceRegSSTNumber_Supplier = supplierAcCompany.EInvoiceRegSSTNumber;
            recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = supplierAcCompany.EInvoiceRegTourismTaxRegNumber;
            recHeader.EInvoiceRegEmail_Supplier = supplierAcCompany.EInvoiceRegEmail;
            recHeader.AcEInvoiceSupplierMSICID_Supplier = supplierAcCompany.AcEInvoiceSupplierMSICID;
            recHeader.EInvoiceRegBusinessActivityDescription_Supplier = supplierAcCompany.EInvoiceRegBusinessActivityDescription;
            recHeader.EInvoiceAddressLine0_Supplier = supplierAcCompany.EInvoiceAddressLine0;
            recHeader.EInvoiceAddressLine1_Supplier = supplierAcCompany.EInvoiceAddressLine1;
            recHeader.EInvoiceAddressLine2_Supplier = supplierAcCompany.EInvoiceAddressLine2;
            recHeader.EInvoiceAddressPostalZone_Supplier = supplierAcCompany.EInvoiceAddressPostalZone;
            recHeader.EInvoiceAddressCityName_Supplier = supplierAcCompany.EInvoiceAddressCityName;
            recHeader.AcEInvoiceAddressStateID_Supplier = supplierAcCompany.AcEInvoiceAddressStateID;
            recHeader.AcEInvoiceAddressCountryID_Supplier = supplierAcCompany.AcEInvoiceAddressCountryID;
            recHeader.EInvoiceRegContactNumber_Supplier = supplierAcCompany.EInvoiceRegContactNumber;
            if (!isUseTransactionBuyerElement)
            {
                recHeader.EInvoiceRegName_Buyer = buyerAcCustomer.EInvoiceRegName;
                recHeader.EInvoiceRegTIN_Buyer = buyerAcCustomer.EInvoiceRegTIN;
                // An empty buyer TIN is replaced by a constant fallback TIN string, so the stored
                // buyer TIN is never empty on this path.
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegTIN_Buyer)) { recHeader.EInvoiceRegTIN_Buyer = "EI00000000010"; }
                recHeader.EInvoiceRegNumber_Buyer = buyerAcCustomer.EInvoiceRegNumber;
                recHeader.EInvoiceBuyerIsMalaysian = buyerAcCustomer.EInvoiceIsMalaysian;
                recHeader.EInvoiceBuyerRegType = buyerAcCustomer.EInvoiceRegType;
                // Only the registration-number field that matches the customer's RegType is
                // filled; it falls back to the general EInvoiceRegNumber when the specific one is
                // empty. The other three stay unset, and an unrecognised type fills none of them.
                if (recHeader.EInvoiceBuyerRegType == "NRIC")
                {
                    recHeader.EInvoiceBuyerRegNumber_NRIC = buyerAcCustomer.EInvoiceRegNumber_NRIC;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerRegNumber_NRIC)) { recHeader.EInvoiceBuyerRegNumber_NRIC = recHeader.EInvoiceRegNumber_Buyer; }
                }
                else if (recHeader.EInvoiceBuyerRegType == "BRN")
                {
                    recHeader.EInvoiceBuyerRegNumber_BRN = buyerAcCustomer.EInvoiceRegNumber_BRN;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerRegNumber_BRN)) { recHeader.EInvoiceBuyerRegNumber_BRN = recHeader.EInvoiceRegNumber_Buyer; }
                }
                else if (recHeader.EInvoiceBuyerRegType == "PASSPORT")
                {
                    recHeader.EInvoiceBuyerRegNumber_PASSPORT = buyerAcCustomer.EInvoiceRegNumber_PASSPORT;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerRegNumber_PASSPORT)) { recHeader.EInvoiceBuyerRegNumber_PASSPORT = recHeader.EInvoiceRegNumber_Buyer; }
                }
                else if (recHeader.EInvoiceBuyerRegType == "ARMY")
                {
                    recHeader.EInvoiceBuyerRegNumber_ARMY = buyerAcCustomer.EInvoiceRegNumber_ARMY;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerRegNumber_ARMY)) { recHeader.EInvoiceBuyerRegNumber_ARMY = recHeader.EInvoiceRegNumber_Buyer; }
                }
                recHeader.EInvoiceRegSSTNumber_Buyer = buyerAcCustomer.EInvoiceRegSSTNumber;
                // Empty SST number, email, postcode, city and contact number become NA, while the
                // address lines get no fallback.
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegSSTNumber_Buyer)) { recHeader.EInvoiceRegSSTNumber_Buyer = "NA"; }
                recHeader.EInvoiceRegEmail_Buyer = buyerAcCustomer.EInvoiceRegEmail;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegEmail_Buyer)) { recHeader.EInvoiceRegEmail_Buyer = "NA"; }
                recHeader.EInvoiceAddressLine0_Buyer = buyerAcCustomer.EInvoiceAddressLine0;
                recHeader.EInvoiceAddressLine1_Buyer = buyerAcCustomer.EInvoiceAddressLine1;
                recHeader.EInvoiceAddressLine2_Buyer = buyerAcCustomer.EInvoiceAddressLine2;
                recHeader.EInvoiceAddressPostalZone_Buyer = buyerAcCustomer.EInvoiceAddressPostalZone;
                if (string.IsNullOrEmpty(recHeader.EInvoiceAddressPostalZone_Buyer)) { recHeader.EInvoiceAddressPostalZone_Buyer = "NA"; }
                recHeader.EInvoiceAddressCityName_Buyer = buyerAcCustomer.EInvoiceAddressCityName;
                if (string.IsNullOrEmpty(recHeader.EInvoiceAddressCityName_Buyer)) { recHeader.EInvoiceAddressCityName_Buyer = "NA"; }
                recHeader.AcEInvoiceAddressStateID_Buyer = buyerAcCustomer.AcEInvoiceAddressStateID;
                // Empty state and country IDs fall back to the constant codes 17 and MYS.
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceAddressStateID_Buyer)) { recHeader.AcEInvoiceAddressStateID_Buyer = "17"; }
                recHeader.AcEInvoiceAddressCountryID_Buyer = buyerAcCustomer.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceAddressCountryID_Buyer)) { recHeader.AcEInvoiceAddressCountryID_Buyer = "MYS"; }
                recHeader.EInvoiceRegContactNumber_Buyer = buyerAcCustomer.EInvoiceRegContactNumber;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegContactNumber_Buyer)) { recHeader.EInvoiceRegContactNumber_Buyer = "NA"; }
            }
            else
            {
                // On this path a non-null request value wins even when it is an empty string;
                // otherwise the customer master value is used. Most fields then get the same
                // fallback for an empty result as on the other path.
                if (docHeader.EInvoiceRegName_Buyer != null)
                    recHeader.EInvoiceRegName_Buyer = docHeader.EInvoiceRegName_Buyer;
                else
                    recHeader.EInvoiceRegName_Buyer = buyerAcCustomer.EInvoiceRegName;
                if (docHeader.EInvoiceRegTIN_Buyer != null)
                    recHeader.EInvoiceRegTIN_Buyer = docHeader.EInvoiceRegTIN_Buyer;
                else
                    recHeader.EInvoiceRegTIN_Buyer = buyerAcCustomer.EInvoiceRegTIN;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegTIN_Buyer)) { recHeader.EInvoiceRegTIN_Buyer = "EI00000000010"; }
                if (docHeader.EInvoiceRegNumber_Buyer != null)
                    recHeader.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer;
                else
                    recHeader.EInvoiceRegNumber_Buyer = buyerAcCustomer.EInvoiceRegNumber;
                if (docHeader.EInvoiceBuyerIsMalaysian != null)
                    recHeader.EInvoiceBuyerIsMalaysian = docHeader.EInvoiceBuyerIsMalaysian;
                else
                    recHeader.EInvoiceBuyerIsMalaysian = buyerAcCustomer.EInvoiceIsMalaysian;
                // Unlike the customer-only path, an empty Malaysian flag defaults to Y here and an
                // empty registration type defaults to NRIC.
                if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerIsMalaysian)) { recHeader.EInvoiceBuyerIsMalaysian = "Y"; }
                if (docHeader.EInvoiceBuyerRegType != null)
                    recHeader.EInvoiceBuyerRegType = docHeader.EInvoiceBuyerRegType;
                else
                    recHeader.EInvoiceBuyerRegType = buyerAcCustomer.EInvoiceRegType;
                if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerRegType)) { recHeader.EInvoiceBuyerRegType = "NRIC"; }
                if (docHeader.EInvoiceRegNumber_Buyer != null)
                    recHeader.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer;
                else
                    recHeader.EInvoiceRegNumber_Buyer = buyerAcCustomer.EInvoiceRegNumber;
                // The general registration number, whether it came from the request or the
                // customer, is copied into the field for the chosen type. An unrecognised type
                // fills none of the four.
                if (recHeader.EInvoiceBuyerRegType == "NRIC")
                    recHeader.EInvoiceBuyerRegNumber_NRIC = recHeader.EInvoiceRegNumber_Buyer;
                else if (recHeader.EInvoiceBuyerRegType == "BRN")
                    recHeader.EInvoiceBuyerRegNumber_BRN = recHeader.EInvoiceRegNumber_Buyer;
                else if (recHeader.EInvoiceBuyerRegType == "PASSPORT")
                    recHeader.EInvoiceBuyerRegNumber_PASSPORT = recHeader.EInvoiceRegNumber_Buyer;
                else if (recHeader.EInvoiceBuyerRegType == "ARMY")
                    recHeader.EInvoiceBuyerRegNumber_ARMY = recHeader.EInvoiceRegNumber_Buyer;
                if (docHeader.EInvoiceRegSSTNumber_Buyer != null)
                    recHeader.EInvoiceRegSSTNumber_Buyer = docHeader.EInvoiceRegSSTNumber_Buyer;
                else
                    recHeader.EInvoiceRegSSTNumber_Buyer = buyerAcCustomer.EInvoiceRegSSTNumber;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegSSTNumber_Buyer)) { recHeader.EInvoiceRegSSTNumber_Buyer = "NA"; }
                if (docHeader.EInvoiceRegEmail_Buyer != null)
                    recHeader.EInvoiceRegEmail_Buyer = docHeader.EInvoiceRegEmail_Buyer;
                else
                    recHeader.EInvoiceRegEmail_Buyer = buyerAcCustomer.EInvoiceRegEmail;
                if (String.IsNullOrEmpty(recHeader.EInvoiceRegEmail_Buyer))
                    recHeader.EInvoiceRegEmail_Buyer = "NA";
                if (docHeader.EInvoiceAddressLine0_Buyer != null)
                {
                    recHeader.EInvoiceAddressLine0_Buyer = docHeader.EInvoiceAddressLine0_Buyer;
                    recHeader.EInvoiceAddressLine1_Buyer = docHeader.EInvoiceAddressLine1_Buyer;
                    recHeader.EInvoiceAddressLine2_Buyer = docHeader.EInvoiceAddressLine2_Buyer;
                }
                else
                {
                    recHeader.EInvoiceAddressLine0_Buyer = buyerAcCustomer.EInvoiceAddressLine0;
                    recHeader.EInvoiceAddressLine1_Buyer = buyerAcCustomer.EInvoiceAddressLine1;
                    recHeader.EInvoiceAddressLine2_Buyer = buyerAcCustomer.EInvoiceAddressLine2;
                }
                if (docHeader.EInvoiceAddressPostalZone_Buyer != null)
                    recHeader.EInvoiceAddressPostalZone_Buyer = docHeader.EInvoiceAddressPostalZone_Buyer;
                else
                    recHeader.EInvoiceAddressPostalZone_Buyer = buyerAcCustomer.EInvoiceAddressPostalZone;
                if (string.IsNullOrEmpty(recHeader.EInvoiceAddressPostalZone_Buyer)) { recHeader.EInvoiceAddressPostalZone_Buyer = "NA"; }
                if (docHeader.EInvoiceAddressCityName_Buyer != null)
                    recHeader.EInvoiceAddressCityName_Buyer = docHeader.EInvoiceAddressCityName_Buyer;
                else
                    recHeader.EInvoiceAddressCityName_Buyer = buyerAcCustomer.EInvoiceAddressCityName;
                if (string.IsNullOrEmpty(recHeader.EInvoiceAddressCityName_Buyer)) { recHeader.EInvoiceAddressCityName_Buyer = "NA"; }
                if (docHeader.AcEInvoiceAddressStateID_Buyer != null)
                    recHeader.AcEInvoiceAddressStateID_Buyer = docHeader.AcEInvoiceAddressStateID_Buyer;
                else
                    recHeader.AcEInvoiceAddressStateID_Buyer = buyerAcCustomer.AcEInvoiceAddressStateID;
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceAddressStateID_Buyer)) { recHeader.AcEInvoiceAddressStateID_Buyer = "17"; }
                if (docHeader.AcEInvoiceAddressCountryID_Buyer != null)
                    recHeader.AcEInvoiceAddressCountryID_Buyer = docHeader.AcEInvoiceAddressCountryID_Buyer;
                else
                    recHeader.AcEInvoiceAddressCountryID_Buyer = buyerAcCustomer.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceAddressCountryID_Buyer)) { recHeader.AcEInvoiceAddressCountryID_Buyer = "MYS"; }
                if (docHeader.EInvoiceRegContactNumber_Buyer != null)
                    recHeader.EInvoiceRegContactNumber_Buyer = docHeader.EInvoiceRegContactNumber_Buyer;
                else
                    recHeader.EInvoiceRegContactNumber_Buyer = buyerAcCustomer.EInvoiceRegContactNumber;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegContactNumber_Buyer)) { recHeader.EInvoiceRegContactNumber_Buyer = "NA"; }
            }
            // The e-invoice version comes from the helper's data for the company, or is 1.0 when
            // the helper returns null.
            var eiDataMYS = EInvoiceMYSHelper.GetInstance().InitEInvoiceData(acCompanyID);
            if (eiDataMYS != null)
                recHeader.EInvoiceVersion = eiDataMYS.EInvoiceVersion;
            else
                recHeader.EInvoiceVersion = "1.0";
            // The e-invoice document number is the cash-sale document number, and the original
            // UUID, cancel reason and signature start empty.
            recHeader.EInvoiceDocumentNumber = recHeader.DocumentNo;
            recHeader.EInvoiceValidationUUID_Original = String.Empty;
            recHeader.EInvoiceCancelReason = String.Empty;
            recHeader.EInvoiceDate = docHeader.DocumentDate.Date;
            recHeader.EInvoiceDateTime = docHeader.DocumentTime;
            recHeader.EInvoiceIssuerDigitalSignature = String.Empty;
            // Currency comes from the buyer customer record with a rate of 1.
            // Recalculate_RecHeaderAcCSM_FromDetails likewise copies the GST amounts into the
            // local GST fields unchanged.
            recHeader.AcEInvoiceCurrencyID = buyerAcCustomer.AcCurrencyID;
            recHeader.EInvoiceCurrencyRate = 1;
            recHeader.AcEInvoiceBillingFrequencyID = null;
            recHeader.EInvoiceBillingPeriodStartDate = null;
            recHeader.EInvoiceBillingPeriodEndDate = null;
            recHeader.EInvoiceDocumentTaxAmountPerTaxType = 0;
            recHeader.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0;
            recHeader.EInvoiceDocumentTaxExemptionDetails = null;
            recHeader.EInvoiceDocumentAmountExemptedFromTax = 0;
            // These totals are provisional. Recalculate_RecHeaderAcCSM_FromDetails overwrites the
            // excluding, including, discount, fee, tax, net and rounding totals from the built
            // detail rows before saving.
            recHeader.EInvoiceTotalExcludingTax = recHeader.AmountItemAmountTotal;
            recHeader.EInvoiceTotalIncludingTax = recHeader.AmountItemAmountTotal;
            recHeader.EInvoiceTotalDiscountValue = recHeader.AmountItemDiscountTotal;
            recHeader.EInvoiceTotalFeeChargeAmount = 0;
            recHeader.EInvoiceTotalTaxAmount = recHeader.AmountGSTTotal;
            recHeader.EInvoiceTotalNetAmount = recHeader.AmountNet;
            recHeader.EInvoiceRoundingAmount = recHeader.AmountCentBalance;
            recHeader.AcEInvoicePaymentModeID = null;
            recHeader.EInvoiceSupplierBankAccountNumber = null;
            recHeader.EInvoicePaymentTerms = null;
            recHeader.EInvoicePrePaymentAmount = 0;
            recHeader.EInvoicePrePaymentDate = null;
            recHeader.EInvoicePrePaymentDateTime = null;
            recHeader.EInvoicePrePaymentReferenceNumber = null;
            recHeader.EInvoiceBillReferenceNumber = null;
            // Billing is marked the same as shipping, and every shipping recipient field is null
            // apart from the Y and BRN defaults.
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
            // Additional discount, additional fee and other charges are turned off with zero
            // amounts.
            recHeader.EInvoiceAdditionalDiscountAmount = 0;
            recHeader.EInvoiceAdditionalFeeAmount = 0;
            recHeader.EInvoiceOtherChargesIsEnabled = "N";
            recHeader.EInvoiceOtherChargesAmount = 0;
            recHeader.EInvoiceOtherChargesReason = null;

            // Each payment row is checked against AcPayment, stamped with its PaymentType and
            // turned into an AcCSMPayment. ItemNo is taken from the request, so the client decides
            // payment line numbering.
            foreach (var detPaymentRow in detPayments)
            {
                List<AcPayment> accRowAcPayment;
                // To 'DB Read' the record from master table for validation purpose
                if (detPaymentRow.AcPaymentCode == "")
                {
                    // An empty payment code skips the lookup and uses a blank AcPayment. It passes
                    // the existence check with a null PaymentType and is later counted in
                    // AmountOther.
                    accRowAcPayment = new List<AcPayment>();
                    AcPayment accRowAcPaymentNew = new AcPayment();
                    accRowAcPayment.Add(accRowAcPaymentNew);
                }
                else
                {
                    var acPaymentCodeParam = Db.CreateParam("AcPaymentCode", detPaymentRow.AcPaymentCode, dbType: System.Data.DbType.String);
                    // An unknown code returns no rows, which adds RecordNotExists naming that
                    // code.
                    accRowAcPayment = Db.SqlList<AcPayment>("SELECT AcPaymentCode, AcPaymentDesc, PaymentType, Active FROM AcPayment WHERE AcPaymentCode = @AcPaymentCode ", new[] { acPaymentCodeParam });
                }
                if (accRowAcPayment.Count == 0) validateCheck.RuleFor(r => r).Custom((r, context) =>
                {
                    var propNameField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errMessage = string.Format("Payment Code not exists. Payment Code: {0}", detPaymentRow.AcPaymentCode);
                    var failure = new FluentValidation.Results.ValidationFailure(propNameField, errMessage, docHeader.DocumentNo, "RecordNotExists");
                    context.AddFailure(failure);
                });
                else
                {
                    // Validation - Payment Type
                    detPaymentRow.PaymentType = accRowAcPayment[0].PaymentType;
                }

                // Check validation AcPaymentCode
                validationResult = validateCheck.Validate(request.CustomerCashSale);
                // Validation runs inside the loop, so the first unknown payment code stops the
                // request before later rows are examined and before anything is saved.
                if (!validationResult.IsValid)
                    throw validationResult.ToException();

                // INSERT TO REQUEST TABLES
                AcCSMPayment recPayment = new AcCSMPayment();
                recPayment.DocumentNo = docHeader.DocumentNo;
                recPayment.ItemNo = detPaymentRow.ItemNo;
                recPayment.AcPaymentCode = detPaymentRow.AcPaymentCode;
                recPayment.Amount = detPaymentRow.Amount;
                recPayment.CardNo = detPaymentRow.CardNo;
                recPayment.ApprovalCode = detPaymentRow.ApprovalCode;
                recPayment.BankCharges = 0; // field `BankCharges` field is only used to create history record of AcCSM.AmountBankCharge, see stored procedure 'pfPostCusCashSalesPosting'
                recPayment.BankName = detPaymentRow.BankName;
                recPayment.CardName = detPaymentRow.CardName;
                recPayment.EwalletPaymentType = detPaymentRow.EwalletPaymentType;

                recPayments.Add(recPayment);
            }
            // amounts, by the PaymentType the loop above took from the payment master
            recHeader.AmountCash = detPayments.Where(x => x.PaymentType == "CASH").Sum(x => x.Amount);
            // Cash and card are matched on the exact, case-sensitive PaymentType values CASH and
            // CARD.
            recHeader.AmountCard = detPayments.Where(x => x.PaymentType == "CARD").Sum(x => x.Amount);
            // Every other type goes to AmountOther, including the null type of an empty payment
            // code. Example: CASH 50, CARD 20 and a voucher type 10 give AmountCash 50, AmountCard
            // 20 and AmountOther 10.
            recHeader.AmountOther = detPayments.Where(x => x.PaymentType != "CASH" && x.PaymentType != "CARD").Sum(x => x.Amount);

            // Request Details
            var customerCashSaleSimpleValidatorDetail = new CustomerCashSaleSimpleValidator();
            // Each request row is checked against the stock master and converted into an AcCSD
            // with prices, discount, tax and account numbers. Its Mifare card lines, if any, are
            // then validated and collected.
            foreach (var csdSimple in detItems)
            {
                List<Acvw_AcStockCompany> accRowAcStockCompany;

                // To 'DB Read' the record from master table for validation purpose
                if (csdSimple.AcStockID == "" && csdSimple.AcStockUOMID == "")
                {
                    // With both stock ID and UOM empty, the lookup is skipped and a blank stock
                    // row is used. Barcode, e-invoice classification and item accounts are then
                    // null, and the item account falls back to the company settings.
                    accRowAcStockCompany = new List<Acvw_AcStockCompany>();
                    Acvw_AcStockCompany accRowAcStockCompanyNew = new Acvw_AcStockCompany();
                    accRowAcStockCompany.Add(accRowAcStockCompanyNew);
                }
                else
                {
                    // A stock row matches only when company, stock ID and UOM all match together.
                    var acStockIDParam = Db.CreateParam("AcStockID", csdSimple.AcStockID, dbType: System.Data.DbType.String);
                    var acStockUOMIDParam = Db.CreateParam("AcStockUOMID", csdSimple.AcStockUOMID, dbType: System.Data.DbType.String);
                    // AcTax is to control how S/T
                    // AcEInvoice is to control how E-Invoice
                    accRowAcStockCompany = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, AccountNoPurchase, AcEInvoiceItemClassificationID, AcEInvoiceItemTaxTypeID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { acCompanyParam, acStockIDParam, acStockUOMIDParam });
                }
                // No match adds RecordNotExists naming both IDs, and the validation right after
                // stops the request at the first such row.
                if (accRowAcStockCompany.Count == 0) validateCheck.RuleFor(r => r).Custom((r, context) =>
                {
                    var propNameField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errMessage = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", csdSimple.AcStockID, csdSimple.AcStockUOMID);
                    var failure = new FluentValidation.Results.ValidationFailure(propNameField, errMessage, docHeader.DocumentNo, "RecordNotExists");
                    context.AddFailure(failure);
                });

                // Check validation AcStockID, AcStockUOMID
                validationResult = validateCheck.Validate(request.CustomerCashSale);
                if (!validationResult.IsValid)
                    throw validationResult.ToException();

                // INSERT TO REQUEST 
                AcCSD recRow = new AcCSD();
                recRow.DocumentNo = docHeader.DocumentNo;
                recRow.ItemNo = csdSimple.ItemNo;
                // RecNo is the text form of the request's ItemNo, and ItemDisplaySeq below uses
                // the same number, so row order follows the client's numbering.
                recRow.RecNo = csdSimple.ItemNo.ToString();
                recRow.AcCompanyID = acCompanyID;
                recRow.AcStockID = csdSimple.AcStockID;
                recRow.AcStockUOMID = csdSimple.AcStockUOMID;
                // The barcode comes from the stock master, not the request.
                recRow.StockBarcode = accRowAcStockCompany[0].StockBarcode;
                recRow.ItemNotes = csdSimple.ItemRemark1;

                // NO INPUT FIRST - DB SP Calculation
                recRow.ItemCost = 0; // No input column, system set to 0; stored procedure pfPostCusCashSalesPostingStock set to stock average cost
                // Quantity, unit price and gross amount are copied as sent, not recomputed. A
                // negative quantity marks the row as a return for the account choice below.
                recRow.ItemQuantity = csdSimple.ItemQuantity;
                recRow.ItemPrice = csdSimple.ItemUnitPrice; // user input
                recRow.ItemAmount = csdSimple.ItemGrossTotal;

                // ALLOW INPUT
                recRow.ItemDiscount1Amount = csdSimple.ItemDiscountAmount;

                // AcCSDSimple Only support 1 discount amount field
                recRow.ItemDiscount2Amount = 0;
                recRow.ItemDiscount3Amount = 0;

                recRow.ItemDiscount1Percent = 0;
                recRow.ItemDiscount2Percent = 0;
                recRow.ItemDiscount3Percent = 0;

                // ItemTotal is the request's ItemTotalPrice, and the promotion price equals the
                // unit price.
                recRow.ItemTotal = csdSimple.ItemTotalPrice;
                recRow.ItemPromotionPrice = csdSimple.ItemUnitPrice; // user input

                recRow.AcSalesmanID = recHeader.AcSalesmanID; // same at header

                // ASSUME NEVER INPUT
                recRow.AcDiscountCode = ""; // assume default empty value
                recRow.AcDiscountCode = ""; // assume default empty value
                recRow.DiscountReason = ""; // assume default empty value
                recRow.VoidReason = ""; // assume default empty value

                // SYSTEM FIX
                recRow.CreateBy = Username; // Since this is webservice process, just to assume user by login
                recRow.CreateDate = DateTime.Now;
                recRow.EditBy = Username; // Since this is webservice process, just to assume user by login
                recRow.EditDate = DateTime.Now;
                recRow.Stamp = 0;
                recRow.IsTradeIn = "N";

                // ALLOW INPUT
                bool isGST = !string.IsNullOrEmpty(csdSimple.AcTaxID);
                // A non-empty tax ID makes the row tax-exclusive: the ID is kept, inclusive is N
                // and exclusive is Y. Without one, the row stores an empty tax ID, inclusive Y and
                // 0 percent.
                recRow.AcTaxID = isGST ? csdSimple.AcTaxID : string.Empty;
                recRow.ItemIsGSTInclusive = isGST ? "N" : "Y";
                recRow.ItemIsGSTExclusive = isGST ? "Y" : "N";
                recRow.ItemGSTPercent = 0;
                if (isGST)
                {
                    // The percent comes from the first effective-rate row joined to that tax ID.
                    // With no such row the row keeps 0 percent.
                    var taxExpr = Db.From<AcTaxEffectiveAs>().Join<AcTaxEffectiveAs, AcTax>((Tax, Eff) => Tax.AcTaxID == Eff.AcTaxID && Tax.AcTaxID == csdSimple.AcTaxID);
                    var acTaxItem = Db.Select(taxExpr).FirstOrDefault();
                    decimal taxPercent = acTaxItem == null ? 0 : acTaxItem.TaxPercent;
                    recRow.ItemGSTPercent = taxPercent;
                }

                // CALCULATE FIELD WITH GST FIELD
                decimal ItemUnitPrice = csdSimple.ItemUnitPrice;
                decimal ItemQty = csdSimple.ItemQuantity;
                string ItmDisType = csdSimple.ItemDiscountAmount.ToString();
                decimal ItemDisValue = 1;
                bool GSTIsEnable = isGST;
                bool IsInclusive = false; // in AcCSDSimple no such param, can be empty
                // Only the calculator's ItemPriceWithGST and ItemDiscountAmountWithGST are stored.
                // The price, discount, GST amount and totals below come straight from the request.
                var recCalc = new SmartCusCashSalesDetailCalculator(
                    ItemUnitPrice,
                    ItemQty,
                    ItmDisType,
                    ItemDisValue,
                    GSTIsEnable,
                    IsInclusive,
                    recRow.ItemGSTPercent,
                    recHeader.IsEnableSVT == "Y",
                    recHeader.IsEnableSLT == "Y",
                    ""
                    );
                recRow.ItemPriceInput = csdSimple.ItemUnitPrice;
                recRow.ItemPriceWithGST = recCalc.ItemPriceWithGST;
                recRow.ItemPriceWithoutGST = csdSimple.ItemUnitPrice;
                recRow.ItemDiscountType = ItmDisType;
                recRow.ItemDiscountAmount = csdSimple.ItemDiscountAmount;
                recRow.ItemDiscountAmountWithGST = recCalc.ItemDiscountAmountWithGST;
                recRow.ItemDiscountAmountWithoutGST = csdSimple.ItemDiscountAmount;
                // The total with tax is the request's ItemTotalPrice plus its ItemGSTAmount, e.g.
                // 100.00 + 6.00 = 106.00. These values sum into the header AmountNet during
                // recalculation.
                recRow.ItemTotalWithGST = csdSimple.ItemTotalPrice + csdSimple.ItemGSTAmount;
                recRow.ItemGSTAmount = csdSimple.ItemGSTAmount;
                recRow.ItemLocalGSTAmount = 0;

                // REDUNDANT FIELD
                // No such field at AcCSDSimple, use system fix first
                recRow.MatchIsActive = "N";
                recRow.MatchType = "";
                recRow.MatchDocumentNo = "";
                recRow.MatchItemNo = 0;
                recRow.ItemDisplaySeq = csdSimple.ItemNo;
                recRow.ItemIsCapitalGoods = "N";

                recRow.ItemTotalWithoutGST = csdSimple.ItemTotalPrice; // Value in `ItemTotalWithoutGST` only use for Transaction Reporting, not for any calculation

                // ACCOUNT CODE
                if (csdSimple.ItemQuantity < 0) // Sales Return
                {
                    // A missing IsUsePurchaseAccount is treated as N, and the request row itself
                    // is updated.
                    if (csdSimple.IsUsePurchaseAccount == null) csdSimple.IsUsePurchaseAccount = "N";
                    // The item account comes from the stock master first, then the company
                    // settings. A return with IsUsePurchaseAccount Y uses the purchase account,
                    // other returns use the sales-return account, and quantity 0 or above uses the
                    // sales account. Example: quantity -2 with flag N and an empty stock
                    // AccountNoSalesReturn takes the company's AccountNoSalesReturn.
                    if (csdSimple.IsUsePurchaseAccount == "Y") // Sales Purchase
                    {
                        if (!string.IsNullOrEmpty(accRowAcStockCompany[0].AccountNoPurchase))
                            recRow.AccountNoItem = accRowAcStockCompany[0].AccountNoPurchase;
                        else
                            recRow.AccountNoItem = AcCompanySystemSetting[0].AccountNoPurchase;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(accRowAcStockCompany[0].AccountNoSalesReturn))
                            recRow.AccountNoItem = accRowAcStockCompany[0].AccountNoSalesReturn;
                        else
                            recRow.AccountNoItem = AcCompanySystemSetting[0].AccountNoSalesReturn;
                    }
                }
                else // Sales
                {
                    if (!string.IsNullOrEmpty(accRowAcStockCompany[0].AccountNoSales))
                        recRow.AccountNoItem = accRowAcStockCompany[0].AccountNoSales;
                    else
                        recRow.AccountNoItem = AcCompanySystemSetting[0].AccountNoSales;
                }
                // Rows without a tax ID keep the company's GST output control account. Taxed rows
                // switch to the account mapped for their tax ID when a non-empty one is returned.
                recRow.AccountNoGST = AcCompanySystemSetting[0].AccountNoGSTOutputControl; // 'BS_OTHCL_TAX'
                if (isGST)
                {
                    // GetTaxAccountNoByAcTaxID throws DataException when the company has no
                    // mapping for the tax ID. That exception leaves Post before the transaction
                    // opens, so nothing is saved.
                    var acTaxGSTAccountNo = GetTaxAccountNoByAcTaxID(recRow.AcTaxID, acCompanyID);
                    if (!string.IsNullOrEmpty(acTaxGSTAccountNo))
                        recRow.AccountNoGST = acTaxGSTAccountNo; // stored at AcTax.AccountNo for each AcTaxID
                }

                // GET SYSTEM DEFAULT FIELD
                recRow.AcAccountDepartmentID = AcCompanySystemSetting[0].AcAccountDepartmentID;
                recRow.AcAccountJobID = AcCompanySystemSetting[0].AcAccountJobID;

                // REDUNDANT FIELD WITHOUT VALUE
                recRow.AcDocumentChannelID = "";
                recRow.AcSalesmanID02 = "";
                recRow.SalesmanCommissionAmount = 0;
                recRow.SalesmanCommissionAmount02 = 0;
                recRow.AcTariffID = "";
                recRow.ItemRemark3 = "";

                // E-Invoice Field
                recRow.EInvoiceItemDescription = csdSimple.ItemRemark1.Length <= 300 ? csdSimple.ItemRemark1 : csdSimple.ItemRemark1.Substring(0, 300);
                // The e-invoice unit price, subtotal and excluding-tax total mirror the request
                // values, and the item tax rate and tax amount are 0. The description above keeps
                // at most the first 300 characters of ItemRemark1.
                recRow.EInvoiceItemUnitPrice = csdSimple.ItemUnitPrice;
                recRow.EInvoiceItemTaxRate = 0;
                recRow.EInvoiceItemTaxAmount = 0;
                recRow.EInvoiceItemSubTotal = csdSimple.ItemGrossTotal;
                recRow.EInvoiceItemTotalExcludingTax = csdSimple.ItemTotalPrice;
                recRow.EInvoiceItemQuantity = csdSimple.ItemQuantity;
                // The e-invoice measurement keeps at most 5 characters of the UOM ID, so a
                // 6-letter UOM loses its last letter.
                recRow.EInvoiceItemMeasurement = recRow.AcStockUOMID.Length <= 5 ? recRow.AcStockUOMID : recRow.AcStockUOMID.Substring(0, 5);
                recRow.EInvoiceItemDiscountAmount = csdSimple.ItemDiscountAmount;
                // E-invoice tax type and classification come from the stock master row, so the
                // blank placeholder row leaves both null.
                recRow.AcEInvoiceItemTaxTypeID = accRowAcStockCompany[0].AcEInvoiceItemTaxTypeID;
                recRow.AcEInvoiceItemClassificationID = accRowAcStockCompany[0].AcEInvoiceItemClassificationID;

                // The row is added before its Mifare lines are checked, but a Mifare failure still
                // throws before anything is saved.
                recDetails.Add(recRow);

                // Mifare Card Info
                if (csdSimple.AcCSDMifareSimples != null)
                {
                    // A null Mifare list is skipped. Each card line must have a card ID of 1 to
                    // PageCount characters and a TrxType of Activate, Redeem, Refund or TopUp,
                    // matched case-sensitively.
                    foreach (AcCSDMifareSimple detRowCSDMifare in csdSimple.AcCSDMifareSimples)
                    {
                        if (detRowCSDMifare.AcMifareCardID.Length == 0) validateCheck.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsRequired");
                            var errMessage = string.Format("Mifare Card Number required for input. Document Number: {0}; Item Number: {1}.", detRowCSDMifare.DocumentNo, detRowCSDMifare.ItemNo.ToString());
                            var failure = new FluentValidation.Results.ValidationFailure(propName, errMessage, docHeader.DocumentNo, "RecordNotExists");
                            context.AddFailure(failure);
                        });

                        if (detRowCSDMifare.AcMifareCardID.Length > PageCount) validateCheck.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propName = context.ParentContext.PropertyChain.BuildPropertyName("Length Limit");
                            var errMessage = string.Format("Mifare Card Number length exceed limit (Max 20 characters). Document Number: {0}; Item Number: {1}; Card Number: {2}.", detRowCSDMifare.DocumentNo, detRowCSDMifare.ItemNo.ToString(), detRowCSDMifare.AcMifareCardID);
                            var failure = new FluentValidation.Results.ValidationFailure(propName, errMessage, docHeader.DocumentNo, "RecordNotExists");
                            context.AddFailure(failure);
                        });

                        if (detRowCSDMifare.TrxType != "Activate" && detRowCSDMifare.TrxType != "Redeem" && detRowCSDMifare.TrxType != "Refund" && detRowCSDMifare.TrxType != "TopUp") validateCheck.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var errMessage = string.Format("Invalid value for Transaction Type (TrxType). Document Number: {0}; Item Number: {1}; Transaction Type: {2}. Valid value: Activate; Redeem; Refund; TopUp", detRowCSDMifare.DocumentNo, detRowCSDMifare.ItemNo.ToString(), detRowCSDMifare.TrxType);
                            var failure = new FluentValidation.Results.ValidationFailure(propName, errMessage, docHeader.DocumentNo, "RecordNotExists");
                            context.AddFailure(failure);
                        });

                        // This check runs for each card line, so the first invalid line stops the
                        // request.
                        validationResult = validateCheck.Validate(request.CustomerCashSale);
                        if (!validationResult.IsValid)
                            throw validationResult.ToException();

                        // INSERT TO REQUEST
                        AcCSDMifare recRowMifareCard = new AcCSDMifare();
                        // Unlike the detail rows, the document number, item number and audit
                        // fields here are copied from the card line in the request, not from the
                        // header or the WEB API user.
                        recRowMifareCard.DocumentNo = detRowCSDMifare.DocumentNo;
                        recRowMifareCard.ItemNo = detRowCSDMifare.ItemNo;

                        recRowMifareCard.RecordID = detRowCSDMifare.RecordID;
                        recRowMifareCard.TrxType = detRowCSDMifare.TrxType;
                        recRowMifareCard.AcMifareCardID = detRowCSDMifare.AcMifareCardID;
                        recRowMifareCard.MifareActivateDate = detRowCSDMifare.MifareActivateDate;
                        recRowMifareCard.MifareActivateNoOfDay = detRowCSDMifare.MifareActivateNoOfDay;
                        recRowMifareCard.MifareNoOfEntrance = detRowCSDMifare.MifareNoOfEntrance;
                        recRowMifareCard.MifareOpenCredit = detRowCSDMifare.MifareOpenCredit;
                        recRowMifareCard.MifareCredit = detRowCSDMifare.MifareCredit;
                        recRowMifareCard.MifareCreditBalance = detRowCSDMifare.MifareCreditBalance;
                        recRowMifareCard.CreateBy = detRowCSDMifare.CreateBy;
                        recRowMifareCard.CreateDate = detRowCSDMifare.CreateDate;
                        recRowMifareCard.EditBy = detRowCSDMifare.EditBy;
                        recRowMifareCard.EditDate = detRowCSDMifare.EditDate;
                        recRowMifareCard.Stamp = detRowCSDMifare.Stamp;

                        recMifares.Add(recRowMifareCard);
                    }
                }
            }

            // DB Recalculation - Header 
            recHeader = Recalculate_RecHeaderAcCSM_FromDetails(recHeader, recDetails);

            // SAVE DOCUMENT
            // SQL Connection - Set Timeout (10 minutes timeout - 600 seconds)
            Db.SetCommandTimeout(600);
            // Header, payments, details and Mifare lines are saved in that order in one
            // transaction, with the command timeout raised to 600 seconds beforehand. On any
            // exception none of them stays saved.
            var dbtrans = Db.OpenTransaction();
            try
            {
                Db.Save<AcCSM>(recHeader);
                foreach (AcCSMPayment recPayment in recPayments) Db.Save(recPayment);
                foreach (AcCSD recRow in recDetails) Db.Save(recRow);
                foreach (AcCSDMifare recRowMifareCard in recMifares)
                    Db.Save(recRowMifareCard);
                dbtrans.Commit();
            }
            catch (Exception ex)
            {
                // After the rollback, the database error message is wrapped into a DocumentSaving
                // failure and thrown. validateCheck holds no earlier failures at this point, so
                // this is the only one reported.
                dbtrans.Rollback();
                // not service status, but failed to save record
                validateCheck.RuleFor(r => r).Custom((r, context) =>
                {
                    var propNameField = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var errMessage = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.DocumentNo, Environment.NewLine, ex.Message);
                    var failure = new FluentValidation.Results.ValidationFailure(propNameField, errMessage, docHeader.DocumentNo, "DocumentSaving");
                    context.AddFailure(failure);
                });
                validationResult = validateCheck.Validate(request.CustomerCashSale);
                if (!validationResult.IsValid)
                    throw validationResult.ToException();
            }

            // SP1 - RESET STATE
            string strPostingSteps = "";

            // Posting runs after the commit, outside the transaction, as a set sequence keyed by
            // document number: state reset, matching, GST, e-invoice, account, member points,
            // stock, automatic BOM, then clearing the accounting-sync rows. strPostingSteps is set
            // before each step so an error names the step that failed.
            try
            {
                strPostingSteps = "Posting State";
                var documentPostingState = Db.CreateCommand();
                documentPostingState.CommandText = "EXEC dbo.pfPostCusCashSalesPostingState @DocumentNumber, 'RESET'";
                documentPostingState.CommandType = System.Data.CommandType.Text;
                var pmDocumentNumber = Db.CreateParam("DocumentNumber", recHeader.DocumentNo);
                documentPostingState.Parameters.Add(pmDocumentNumber);
                documentPostingState.ExecNonQuery();

                strPostingSteps = "Posting Matching";
                var documentPostingMatching = Db.CreateCommand();
                documentPostingMatching.CommandText = "EXEC dbo.pfPostCusCashSalesMatching @DocumentNumber";
                documentPostingMatching.CommandType = System.Data.CommandType.Text;
                pmDocumentNumber = Db.CreateParam("DocumentNumber", recHeader.DocumentNo);
                documentPostingMatching.Parameters.Add(pmDocumentNumber);
                documentPostingMatching.ExecNonQuery();

                strPostingSteps = "Posting GST";
                var documentPostingGST = Db.CreateCommand();
                documentPostingGST.CommandText = "EXEC dbo.pfPostCusCashSalesGST @DocumentNumber";
                documentPostingGST.CommandType = System.Data.CommandType.Text;
                pmDocumentNumber = Db.CreateParam("DocumentNumber", recHeader.DocumentNo);
                documentPostingGST.Parameters.Add(pmDocumentNumber);
                documentPostingGST.ExecNonQuery();

                strPostingSteps = "Posting E-Invoice";
                var documentPostingEInv = Db.CreateCommand();
                documentPostingEInv.CommandText = "EXEC dbo.pfPostCusCashSalesEInvoice @DocumentNumber";
                documentPostingEInv.CommandType = System.Data.CommandType.Text;
                pmDocumentNumber = Db.CreateParam("DocumentNumber", recHeader.DocumentNo);
                documentPostingEInv.Parameters.Add(pmDocumentNumber);
                documentPostingEInv.ExecuteNonQuery();

                strPostingSteps = "Posting Account";
                var documentPostingAccount = Db.CreateCommand();
                documentPostingAccount.CommandText = "EXEC dbo.pfPostCusCashSalesAccount @DocumentNumber";
                documentPostingAccount.CommandType = System.Data.CommandType.Text;
                pmDocumentNumber = Db.CreateParam("DocumentNumber", recHeader.DocumentNo);
                documentPostingAccount.Parameters.Add(pmDocumentNumber);
                documentPostingAccount.ExecNonQuery();

                strPostingSteps = "Posting Member Point";
                var documentPostingMemberPoint = Db.CreateCommand();
                documentPostingMemberPoint.CommandText = "EXEC dbo.pfPostCusCashSalesMemberPoint @DocumentNumber";
                documentPostingMemberPoint.CommandType = System.Data.CommandType.Text;
                pmDocumentNumber = Db.CreateParam("DocumentNumber", recHeader.DocumentNo);
                documentPostingMemberPoint.Parameters.Add(pmDocumentNumber);
                documentPostingMemberPoint.ExecNonQuery();

                strPostingSteps = "Posting Stock";
                var documentPostingStock = Db.CreateCommand();
                documentPostingStock.CommandText = "EXEC dbo.pfPostCusCashSalesStock @DocumentNumber";
                documentPostingStock.CommandType = System.Data.CommandType.Text;
                pmDocumentNumber = Db.CreateParam("DocumentNumber", recHeader.DocumentNo);
                documentPostingStock.Parameters.Add(pmDocumentNumber);
                documentPostingStock.ExecNonQuery();

                strPostingSteps = "Posting Stock AUTO BOM";
                var documentPostingStockAutoBOM = Db.CreateCommand();
                documentPostingStockAutoBOM.CommandText = "EXEC dbo.pfPostCusCashSalesStockAutoBOM @DocumentNumber";
                documentPostingStockAutoBOM.CommandType = System.Data.CommandType.Text;
                pmDocumentNumber = Db.CreateParam("DocumentNumber", recHeader.DocumentNo);
                documentPostingStockAutoBOM.Parameters.Add(pmDocumentNumber);
                documentPostingStockAutoBOM.ExecNonQuery();

                strPostingSteps = "Posting SQL Accounting Sync";
                var documentPostingSQLAccounting = Db.CreateCommand();
                // Removes any rows for this document from the accounting-sync upload table; this
                // step is a plain DELETE, not a procedure.
                documentPostingSQLAccounting.CommandText = "DELETE AcSQLAccUploadCashSales WHERE DocumentNo = @DocumentNumber";
                documentPostingSQLAccounting.CommandType = System.Data.CommandType.Text;
                pmDocumentNumber = Db.CreateParam("DocumentNumber", recHeader.DocumentNo);
                documentPostingSQLAccounting.Parameters.Add(pmDocumentNumber);
                documentPostingSQLAccounting.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // The failure names the step and carries the database message. Because posting is
                // not transactional, the steps that finished before it remain applied.
                validateCheck.RuleFor(r => r).Custom((r, context) =>
                {
                    var propNameField = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var errMessage = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.DocumentNo, Environment.NewLine, ex.Message);
                    var failure = new FluentValidation.Results.ValidationFailure(propNameField, errMessage, docHeader.DocumentNo, "DocumentPosting");
                    context.AddFailure(failure);
                });
                // failed at here; the record are just save, but not post by Posting State
                validationResult = validateCheck.Validate(request.CustomerCashSale);
                if (!validationResult.IsValid)
                    throw validationResult.ToException();
            }

            // return back the saved cash sales documents
            var cashSaleSimpleResult = new CustomerCashSaleSimple();
            // The response is read back from the database through the simple types, so it reflects
            // what posting stored; Single gives null if no header row is found.
            cashSaleSimpleResult.DocumentHeader = Db.Single<AcCSMSimple>(x => x.DocumentNo == docHeader.DocumentNo);
            // Details and payments are sorted by ItemNo in memory after the query.
            cashSaleSimpleResult.DocumentDetails = Db.Select<AcCSDSimple>(o => o.DocumentNo == docHeader.DocumentNo).OrderBy(p => p.ItemNo).ToList();
            cashSaleSimpleResult.DocumentPaymentDetails = Db.Select<AcCSMPaymentSimple>(o => o.DocumentNo == docHeader.DocumentNo).OrderBy(p => p.ItemNo).ToList();

            // return value
            return new CreateCustomerCashSaleSimpleResponse { CustomerCashSale = cashSaleSimpleResult };
        }



        /// <summary>
        /// Derives the header GST, net, other-balance and e-invoice totals from the built detail
        /// rows and the payment amounts already on the header. It changes and returns the same
        /// AcCSM instance, so it must run after both the payment loop and the detail loop.
        /// </summary>
        private AcCSM Recalculate_RecHeaderAcCSM_FromDetails(AcCSM recHeader, List<AcCSD> recDetail)
        {
            // GST
            decimal GSTTotal = recDetail.Sum(csd => csd.ItemGSTAmount);
            recHeader.AmountGST = GSTTotal;
            // Exclusive GST counts only rows with ItemIsGSTInclusive N, which in Post are the rows
            // with a tax ID. Example: a taxed row with 6.00 and an untaxed row with 0.50 give
            // AmountGST 6.50 and AmountGSTExclusive 6.00.
            decimal GSTExclusive = recDetail.Sum(csd => csd.ItemIsGSTInclusive == "N" ? csd.ItemGSTAmount : 0.0M);
            recHeader.AmountGSTExclusive = GSTExclusive;
            // Post sets service-charge GST to 0, so there the grand total equals the item GST
            // total; the local GST fields copy the same amounts.
            var GSTGrandTotal = GSTTotal + recHeader.AmountServiceChargeGSTAmount;
            recHeader.AmountGSTTotal = GSTGrandTotal;
            var LocalGSTTotal = GSTTotal;
            recHeader.AmountLocalGST = LocalGSTTotal;
            var LocalGSTExclusive = GSTExclusive;
            recHeader.AmountLocalGSTExclusive = LocalGSTExclusive;
            // AmountNet is the sum of the rows' ItemTotalWithGST. It replaces the request's
            // AmountNet that the payment tally used.
            recHeader.AmountNet = recDetail.Sum(csd => csd.ItemTotalWithGST);
            Decimal AmountOtherBalance = new Decimal();
            // Other balance is the amount paid minus change minus the bill. Example: cash 50.00,
            // change 39.50, AmountNet 10.47 and cent balance 0.03 give 50.00 - 39.50 - 10.50 = 0.
            AmountOtherBalance = recHeader.AmountCash + recHeader.AmountCard + recHeader.AmountOther - recHeader.AmountChange - (recHeader.AmountNet + recHeader.AmountCentBalance);
            recHeader.AmountOtherBalance = AmountOtherBalance;
            // The excluding-tax total sums ItemTotalWithoutGST, which Post sets to each request
            // row's ItemTotalPrice.
            recHeader.EInvoiceTotalExcludingTax = recDetail.Sum(csd => csd.ItemTotalWithoutGST);
            recHeader.EInvoiceTotalIncludingTax = recHeader.AmountNet;
            // The discount value adds the item discount total and the header discount, which Post
            // sets to 0.
            recHeader.EInvoiceTotalDiscountValue = recHeader.AmountItemDiscountTotal + recHeader.AmountDiscount;
            recHeader.EInvoiceTotalFeeChargeAmount = 0;
            recHeader.EInvoiceTotalTaxAmount = recHeader.AmountGSTTotal;
            recHeader.EInvoiceTotalNetAmount = recHeader.AmountNet;
            recHeader.EInvoiceRoundingAmount = recHeader.AmountCentBalance;
            // Payable is net plus cent balance, the same formula the payment tally used, now with
            // the recalculated AmountNet.
            recHeader.EInvoiceTotalPayableAmount = recHeader.AmountNet + recHeader.AmountCentBalance;
            return recHeader;
        }

        /// <summary>
        /// Adds validation rules for the tax IDs on the request's detail rows without running them;
        /// the caller's next Validate call reports them. Rows with an empty tax ID are skipped. A
        /// given ID must exist in AcTax and have TaxType SVT, and its effective percent must agree
        /// with the row's ItemGSTAmount.
        /// </summary>
        public void ValidateTaxInRequest(CreateCustomerCashSaleSimple request, CustomerCashSaleSimpleValidator validateCheck)
        {
            var csdSimpleList = request.CustomerCashSale.DocumentDetails;
            // Caches each unknown tax ID, so AcTax is queried once for it; a known ID is checked
            // again on every row. A repeated unknown ID still reports a failure on each row.
            var taxList = new Dictionary<string, bool>();
            for (var i = 0; i < csdSimpleList.Count; i++)
            {
                var csdSimple = csdSimpleList[i];
                // rowNo is the zero-based index captured for the message, so the third row is
                // reported as No.2.
                var rowNo = i;
                var taxID = csdSimple.AcTaxID;
                if (string.IsNullOrEmpty(taxID))
                    continue;

                // Checked and being added
                bool isExist = false;
                // Only an ID already cached as missing takes this branch; it is reported again for
                // this row without a query.
                if (taxList.TryGetValue(taxID, out isExist) && !isExist)
                {
                    if (!isExist)
                    {
                        validateCheck.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propNameField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var errMessage = string.Format("AcTaxID in detail record No.{0} value do not exist in AcTax. AcTaxID: {1}", rowNo, taxID);
                            var failure = new FluentValidation.Results.ValidationFailure(propNameField, errMessage, request.CustomerCashSale.DocumentHeader.DocumentNo,
                                "AcTaxID not found.");
                            context.AddFailure(failure);
                        });
                        continue;
                    }
                }
                // Check and add
                else
                {
                    isExist = false;
                    using (var dbDocChkCmd = Db.CreateCommand())
                    {
                        dbDocChkCmd.CommandText = "SELECT 1 As Record FROM AcTax WHERE AcTaxID = @AcTaxID";
                        dbDocChkCmd.CommandType = System.Data.CommandType.Text;
                        var pmDocChk = Db.CreateParam("AcTaxID", taxID, typeof(string));
                        dbDocChkCmd.Parameters.Add(pmDocChk);
                        // ExecuteScalar gives null when no row matches, and the result is cached
                        // for later rows.
                        isExist = dbDocChkCmd.ExecuteScalar() != null;
                        // add into reference list
                        taxList[taxID] = isExist;
                    }

                    // Not Exist
                    if (!isExist)
                    {
                        // The failure names the zero-based row and the ID, and the cached false
                        // sends later rows with the same ID to the first branch.
                        validateCheck.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propNameField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var errMessage = string.Format("AcTaxID in detail record No.{0} value do not exist in AcTax. AcTaxID: {1}", rowNo, taxID);
                            var failure = new FluentValidation.Results.ValidationFailure(propNameField, errMessage, request.CustomerCashSale.DocumentHeader.DocumentNo,
                                "AcTaxID not found.");
                            context.AddFailure(failure);
                        });
                    }
                    // Exist
                    else
                    {
                        var taxType = string.Empty;
                        using (var dbCmdTaxType = Db.CreateCommand())
                        {
                            dbCmdTaxType.CommandText = "SELECT TaxType As TaxType FROM AcTax WHERE AcTaxID = @AcTaxID";
                            dbCmdTaxType.CommandType = System.Data.CommandType.Text;
                            var pmDocChk = Db.CreateParam("AcTaxID", taxID, typeof(string));
                            dbCmdTaxType.Parameters.Add(pmDocChk);
                            // The ID was just found, so the scalar is not null. A NULL TaxType
                            // comes back as DBNull, whose ToString is empty, so it fails the SVT
                            // check below.
                            taxType = dbCmdTaxType.ExecuteScalar().ToString();
                        }

                        // Only the exact, case-sensitive value SVT passes. Any other type adds a
                        // failure and skips the amount checks for this row.
                        if (string.IsNullOrEmpty(taxType) || !taxType.Equals("SVT"))
                        {
                            validateCheck.RuleFor(r => r).Custom((r, context) =>
                            {
                                var propNameField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                var errMessage = string.Format("AcTaxID in detail record No.{0} value is not 'Service Tax' Tax Type. AcTaxID: {1}. Not allow to proceed.", rowNo, taxID);
                                var failure = new FluentValidation.Results.ValidationFailure(propNameField, errMessage, request.CustomerCashSale.DocumentHeader.DocumentNo,
                                    "AcTaxID not ServiceTax.");
                                context.AddFailure(failure);
                            });
                            continue;
                        }

                        // SvT calculation check
                        var taxExpr2 = Db.From<AcTaxEffectiveAs>().Join<AcTaxEffectiveAs, AcTax>((Tax, Eff) => Tax.AcTaxID == Eff.AcTaxID && Tax.AcTaxID == taxID);
                        // When no effective-rate row exists, the amount checks are skipped.
                        var taxAs2 = Db.Select(taxExpr2).FirstOrDefault();
                        if (taxAs2 != null)
                        {
                            decimal taxPercent = taxAs2.TaxPercent;
                            var itemGSTAmount = csdSimple.ItemGSTAmount;
                            // A positive percent needs a positive ItemGSTAmount, so 6 percent with
                            // GST 0 fails. A zero percent needs GST of exactly 0, so 0 percent
                            // with 1.20 fails.
                            if (taxPercent > 0 && itemGSTAmount <= 0)
                            {
                                validateCheck.RuleFor(r => r).Custom((r, context) =>
                                {
                                    var propNameField = context.ParentContext.PropertyChain.BuildPropertyName("ItemTotalWithTax");
                                    var errMessage = string.Format("Detail record No.{0} TaxID: {1}% have tax percent, but 'ItemTotalWithTax' is not more than 'ItemTotalPrice'", rowNo, taxPercent);
                                    var failure = new FluentValidation.Results.ValidationFailure(propNameField, errMessage, request.CustomerCashSale.DocumentHeader.DocumentNo,
                                        "TaxID have no tax percent but has tax amount.");
                                    context.AddFailure(failure);
                                });
                            }
                            else if (taxPercent == 0 && itemGSTAmount != 0)
                            {
                                validateCheck.RuleFor(r => r).Custom((r, context) =>
                                {
                                    var propNameField = context.ParentContext.PropertyChain.BuildPropertyName("ItemTotalWithTax");
                                    var errMessage = string.Format("Detail record No.{0} TaxID: {1} have no tax percent ({2}%), but 'ItemTotalWithTax' is same as 'ItemTotalPrice'", rowNo, taxID, taxPercent);
                                    var failure = new FluentValidation.Results.ValidationFailure(propNameField, errMessage, request.CustomerCashSale.DocumentHeader.DocumentNo,
                                        "TaxID has tax percent but has no tax amount.");
                                    context.AddFailure(failure);
                                });
                            }
                        }
                        // SvT calculation check - End
                    }
                }
            }
        }

        /// <summary>
        /// Returns the account mapped to the tax ID for the company in AcCompanyTaxAs. The joins
        /// keep a mapping only when its account exists in that company's chart of accounts and the
        /// tax ID exists in AcTax. With no such mapping it throws DataException, which the caller
        /// does not catch.
        /// </summary>
        private string GetTaxAccountNoByAcTaxID(string acTaxID, string acCompanyID)
        {
            var taxAsExpr = Db.From<AcCompanyTaxAs>()
                .Join<AcCompanyTaxAs, AcAccountChart>((taxAs1, chart) => taxAs1.AccountNo == chart.AccountNo && taxAs1.AcCompanyID == chart.AcCompanyID)
                .Join<AcCompanyTaxAs, AcTax>((taxAs2, AcTax) => taxAs2.AcTaxID == AcTax.AcTaxID)
                .Where<AcCompanyTaxAs>(taxAs3 => taxAs3.AcTaxID == acTaxID && taxAs3.AcCompanyID == acCompanyID);
            var taxAs = Db.Select(taxAsExpr).FirstOrDefault();
            if (taxAs == null)
            {
                throw new DataException("AcTaxID('" + acTaxID + "') is not found in AcCompanyTaxAs table.");
            }
            var accountNo = taxAs.AccountNo;
            return accountNo;
        }
        #endregion
    }
}
