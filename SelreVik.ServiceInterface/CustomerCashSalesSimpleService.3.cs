/*
 * Creates a customer cash sale from a simplified request. It checks the header, lines and payments
 * against master tables, then builds full header, payment, line and Mifare card records with
 * accounting and Malaysian e-invoice fields. These are saved in one transaction, a fixed chain of
 * stored posting procedures runs, and the document is returned as read back from the database.
 * Every failure, from validation through saving and posting, is raised by adding a custom rule to
 * one shared validator and running it again, so earlier rules stay in force. Header totals are
 * rebuilt from the built lines, and tax checks and tax-account lookup go through the private
 * helpers below.
 */
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.OrmLite;
using SmartAccLibrary;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using SelreVik.ServiceInterface.Utilities;

namespace SelreVik.ServiceInterface
{
	/// <summary>
	/// Every operation of this service needs an authenticated ServiceStack session, so
	/// unauthenticated calls are turned away before Post runs.
	/// </summary>
	[Authenticate]
	public class CustomerCashSalesSimpleService : Service
	{
		const int PageCount = 20;

		/// <summary>
		/// The caller also needs this permission. Post works in stages that must keep this order:
		/// request validation, company and customer lookups, building header, payment, line and
		/// Mifare records in memory, one transaction that saves them, the posting procedures, and a
		/// read-back for the response. Every database call before the transaction is a read, so a
		/// failure at any earlier stage leaves the database unchanged.
		/// </summary>
		[RequiredPermission("CustomerCashSale-Transaction.ADD")]
		public object Post(CreateCustomerCashSaleSimple request)
		{
			// ConvertTo maps the request parts into local copies. Later code reads docHeader and
			// the two lists, while every validator call still validates the original
			// request.CustomerCashSale object. The payment copies are also written to in the
			// payment loop, where each row receives its PaymentType.
			AcCSMSimple docHeader = request.CustomerCashSale.DocumentHeader.ConvertTo<AcCSMSimple>();
			List<AcCSDSimple> detailRecords = request.CustomerCashSale.DocumentDetails.ConvertTo<List<AcCSDSimple>>();
			List<AcCSMPaymentSimple> detPaymentRecords = request.CustomerCashSale.DocumentPaymentDetails.ConvertTo<List<AcCSMPaymentSimple>>();

			AcCSM recHeader = new AcCSM();
			List<AcCSD> recDetails = new List<AcCSD>();
			List<AcCSMPayment> recPaymentRecords = new List<AcCSMPayment>();
			List<AcCSDMifare> recDetailsMifareRecords = new List<AcCSDMifare>();

            // Field rules from CustomerCashSaleSimple_Add_Validator run first, before any database
            // query, and a failing result throws at once.
            CustomerCashSaleSimple_Add_Validator validator1 = new CustomerCashSaleSimple_Add_Validator();
            ValidationResult results1 = new ValidationResult();
            results1 = validator1.Validate(request.CustomerCashSale);
            // ToException turns the failed result into a validation exception, which ServiceStack
            // returns to the caller as an error response listing each failure.
            if (!results1.IsValid) { throw results1.ToException(); }

            // validateCheck is the shared validator for all database-driven checks. Each check
            // below adds a rule only after it has already found a problem, and each such rule
            // ignores its input and always adds one fixed failure. So any later Validate call on
            // this validator fails while such a rule is present, and passing calls prove that no
            // failing rule has been added yet.
            CustomerCashSaleSimpleValidator validateCheck = new CustomerCashSaleSimpleValidator();


            //---- Validate Check > STARTS ----
            IDbCommand dbCmdIsRecord = Db.CreateCommand();
            // ExecuteScalar returns 1 when a matching row exists and null when there is none. A
            // non-null result here means the document number is already used, and the request is
            // refused as a duplicate.
            dbCmdIsRecord.CommandText = "SELECT 1 As Record FROM AcCSM WHERE DocumentNo = @DocumentNo";
            dbCmdIsRecord.CommandType = CommandType.Text;
            dbCmdIsRecord.Parameters.Add(Db.CreateParam("DocumentNo", docHeader.DocumentNo, typeof(String)));

            if (dbCmdIsRecord.ExecuteScalar() != null)
            {
                validateCheck.RuleFor(r => r).Custom((r, context) =>
                {
                    // The failure is keyed by a property name built from the parent property chain
                    // plus IsExists. The document number goes in as the attempted value and
                    // RecordExists as the error code; the checks below follow the same shape with
                    // their own codes.
                    string recordMemberName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string recordError = $"Record already exists. Cash Sale Number: {docHeader.DocumentNo}";
                    var failure = new ValidationFailure(recordMemberName, recordError, docHeader.DocumentNo, "RecordExists");
                    context.AddFailure(failure);
                });
            }

            IDbCommand dbCmdAcLocationExist = Db.CreateCommand();
            // The next four checks use the same pattern inverted: a null scalar means the
            // referenced location, customer, salesman or cashier is missing. Their failures are
            // not thrown one by one but collected and reported together by the Validate call after
            // the tax check.
            dbCmdAcLocationExist.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmdAcLocationExist.CommandType = CommandType.Text;
            dbCmdAcLocationExist.Parameters.Add(Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(String)));

            if (dbCmdAcLocationExist.ExecuteScalar() == null)
            {
                validateCheck.RuleFor(r => r).Custom((r, context) =>
                {
                    string recordMember = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string recordError = $"Location not exists. Location ID: {docHeader.AcLocationID}";
                    var failure = new ValidationFailure(recordMember, recordError, docHeader.DocumentNo, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            IDbCommand dbCmdAcCustomerExist = Db.CreateCommand();
            dbCmdAcCustomerExist.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            dbCmdAcCustomerExist.CommandType = CommandType.Text;
            dbCmdAcCustomerExist.Parameters.Add(Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, typeof(String)));

            if (dbCmdAcCustomerExist.ExecuteScalar() == null)
            {
                validateCheck.RuleFor(r => r).Custom((r, context) =>
                {
                    string recordMember = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string recordError = $"Customer not exists. Customer ID: {docHeader.AcCustomerID}";
                    var failure = new ValidationFailure(recordMember, recordError, docHeader.DocumentNo, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            IDbCommand dbCmdAcSalesmanExist = Db.CreateCommand();
            dbCmdAcSalesmanExist.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
            dbCmdAcSalesmanExist.CommandType = CommandType.Text;
            dbCmdAcSalesmanExist.Parameters.Add(Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID, typeof(String)));

            if (dbCmdAcSalesmanExist.ExecuteScalar() == null)
            {
                validateCheck.RuleFor(r => r).Custom((r, context) =>
                {
                    string recordMember = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string recordError = $"Salesman not exists. Salesman ID: {docHeader.AcSalesmanID}";
                    var failure = new ValidationFailure(recordMember, recordError, docHeader.DocumentNo, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            IDbCommand dbCmdAcPersonalExist = Db.CreateCommand();
            // Cashiers are matched on the Code column of AcPersonal, not on an ID column, using
            // the request's AcPersonalID as the value.
            dbCmdAcPersonalExist.CommandText = "SELECT 1 As Record FROM AcPersonal WHERE Code = @AcPersonalID";
            dbCmdAcPersonalExist.CommandType = CommandType.Text;
            dbCmdAcPersonalExist.Parameters.Add(Db.CreateParam("AcPersonalID", docHeader.AcPersonalID, typeof(String)));

            if (dbCmdAcPersonalExist.ExecuteScalar() == null)
            {
                validateCheck.RuleFor(r => r).Custom((r, context) =>
                {
                    string recordMember = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string recordError = $"Cashier not exists. Cashier ID: {docHeader.AcPersonalID}";
                    var failure = new ValidationFailure(recordMember, recordError, docHeader.DocumentNo, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            var fTotalPaidAmount = default(decimal);
            var fTotalBillAmount = default(decimal);

            // Payments must cover the bill as the caller sent it: all payment amounts summed,
            // against docHeader.AmountNet plus AmountCentBalance. For example a net of 99.98 with
            // a cent balance of 0.02 needs at least 100.00; paying 50.00 cash and 50.00 card
            // passes, while 99.00 in total fails. Paying more than the bill is accepted. The
            // header's AmountNet is rebuilt later from the lines, but this check uses the
            // request's value.
            fTotalPaidAmount = detPaymentRecords.Sum(x => x.Amount);
            fTotalBillAmount = docHeader.AmountNet + docHeader.AmountCentBalance;

            if (fTotalPaidAmount < fTotalBillAmount)
            {
                validateCheck.RuleFor(r => r).Custom((r, context) =>
                {
                    string recordMember = context.ParentContext.PropertyChain.BuildPropertyName("IsPaymentTally");
                    string recordError = $"Payment Amount {fTotalPaidAmount:n2} cannot less than Bill Amount {fTotalBillAmount:n2}";
                    var failure = new ValidationFailure(recordMember, recordError, docHeader.DocumentNo, "PaymentNotTally");
                    context.AddFailure(failure);
                });
            }

            // The tax checks add their own rules to validateCheck. This single Validate call then
            // reports header, payment-total and tax failures together and throws before any
            // payment-code, stock or save work starts.
            ValidateTaxInRequest(request, validateCheck);
            results1 = validateCheck.Validate(request.CustomerCashSale);
            if (!results1.IsValid) { throw results1.ToException(); }
            //---- Validate Check > ENDS ----

            // ---- Populate rec 'AcCSM' record variables from CyraLia Model CustomerCashSaleSimple 'CustomerCashSale.DocumentHeader' > STARTS ----
            //---- Get Database Related Details > STARTS ----
            IDbDataParameter par1 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
            // The company is taken from the location, which the check above has already required
            // to exist. The request itself carries no company; the header and every line use this
            // value.
            string hdAcCompanyID = Db.Scalar<string>($"SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { par1 });

            //---- Get Header Accounting Related Details > STARTS ----
            String CreateBy = "WEB API";

            List<AcCompanySystemSetting> accs = null;
            // pCompanyID is reused later in the stock query, so each line's stock lookup is
            // limited to this same company.
            IDbDataParameter pCompanyID = Db.CreateParam("AcCompanyID", hdAcCompanyID, null, DbType.String);
            // Every later read uses accs[0], so the company needs a settings row. It supplies the
            // default item and tax accounts, department, job, purchase account and the day count
            // for scheduled consolidated e-invoice submission.
            accs = Db.SqlList<AcCompanySystemSetting>($"SELECT AcCompanyID, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, " +
                                                      $"AccountNoBankCharge, AccountNoServiceCharge, AccountNoRoundCent, AccountNoOtherBalance, " +
                                                      $"AccountNoSalesCashCollect, AccountNoServiceChargeGST, AcAccountDepartmentID, AcAccountJobID, AccountNoPurchase, EInvoiceMYSConsolidateByDaysAfterMonth " +//add consolidate checking
                                                      $"FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new IDbDataParameter[] { pCompanyID });
            //---- Get Header Accounting Related Details > ENDS ----

            //--- Retrive Data From Customer master --- >STARTS
            IDbDataParameter pAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, null, DbType.String);
            var customerData = Db.SqlList<AcCustomer>($"SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new IDbDataParameter[] { pAcCustomerID });
            //--- Retrive Data From Customer master --- > ENDS
            //---- Get Database Related Details > ENDS ----

            recHeader.DocumentNo = docHeader.DocumentNo;
            // AcCompanyID on the header, and later on every line, comes from the location's
            // company rather than from the request.
            recHeader.AcCompanyID = hdAcCompanyID;
            recHeader.AcLocationID = docHeader.AcLocationID;
            recHeader.AcTerminalID = docHeader.AcTerminalID;
            recHeader.AcCustomerID = docHeader.AcCustomerID;
            recHeader.AcSalesmanID = docHeader.AcSalesmanID;
            // Only the date part is kept here; the time of day travels separately in DocumentTime.
            // Both are copied again into the e-invoice date fields further down.
            recHeader.DocumentDate = docHeader.DocumentDate.Date;
            recHeader.DocumentTime = docHeader.DocumentTime;
            recHeader.DocumentStatus = "C";
            recHeader.AcPersonalID = docHeader.AcPersonalID;
            recHeader.DocumentRemark = docHeader.DocumentRemark;
            recHeader.TableNo = "";
            recHeader.PaxCount = 1;

            recHeader.AmountChange = docHeader.AmountChange;

            // AmountGross and AmountItemAmountTotal are both the sum of ItemTotalPrice over all
            // lines. Header-level discount, tax, service and bank charge amounts are fixed at
            // zero, so line totals are the only source of these figures.
            recHeader.AmountGross = (from item in detailRecords select item.ItemTotalPrice).Sum();
            recHeader.AmountDiscount = 0;
            recHeader.AmountGovernmentTax = 0;
            recHeader.AmountServiceCharge = 0;
            recHeader.AmountBankCharge = 0;
            recHeader.AmountCentBalance = docHeader.AmountCentBalance;

            recHeader.AcDiscountCode = "";
            recHeader.DiscountReason = "";
            recHeader.RefundReceiptNo = "";

            // Audit fields use the fixed creator name and the server's local time for both
            // creation and edit; Stamp starts at zero for a new record.
            recHeader.CreateBy = CreateBy;
            recHeader.CreateDate = DateTime.Now;
            recHeader.EditBy = CreateBy;
            recHeader.EditDate = DateTime.Now;
            recHeader.Stamp = 0;

            recHeader.IsDepositTransaction = "N";

            // GST is marked off and its header amounts start at zero here. The GST amount fields
            // are then filled from the line records by Recalculate_RecHeaderAcCSM_FromDetails just
            // before saving.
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

            recHeader.AmountItemAmountTotal = (from item in detailRecords select item.ItemTotalPrice).Sum();
            recHeader.AmountItemDiscountTotal = (from item in detailRecords select item.ItemDiscountAmount).Sum();
            recHeader.AmountGSTTotal = 0;

            // Department, job and the header's posting accounts are copied from the company
            // settings; every line later receives the same department and job.
            recHeader.AcAccountDepartmentID = accs[0].AcAccountDepartmentID;
            recHeader.AcAccountJobID = accs[0].AcAccountJobID;

            recHeader.AccountNoBankCharge = accs[0].AccountNoBankCharge;
            recHeader.AccountNoServiceCharge = accs[0].AccountNoServiceCharge;
            recHeader.AccountNoDiscount = accs[0].AccountNoSalesDiscount;
            recHeader.AccountNoTax = accs[0].AccountNoSalesTax;
            recHeader.AccountNoRoundCent = accs[0].AccountNoRoundCent;
            recHeader.AccountNoOtherBalance = accs[0].AccountNoOtherBalance;
            recHeader.AccountNoSalesCashCollect = accs[0].AccountNoSalesCashCollect;
            recHeader.AccountNoServiceChargeGST = accs[0].AccountNoServiceChargeGST;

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

            // Service tax is switched on for the header when at least one line carries a non-empty
            // AcTaxID. The same flag is passed into each line's calculator below, while sales tax
            // stays off.
            bool statusGSTSVT = detailRecords.Any(csd => !string.IsNullOrEmpty(csd.AcTaxID));

            recHeader.IsEnableSVT = statusGSTSVT ? "Y" : "N";
            recHeader.IsEnableSLT = "N";

            recHeader.SSTExemptionCertNumber = "";
            recHeader.AcShippingMethodID = "";

            CustomerCashSaleSimpleValidator validatorChecker = new CustomerCashSaleSimpleValidator();

            var eInvoiceHelper = new EInvoiceMYSHelper(Db);
            // The helper decides from the document date and company whether e-invoicing applies.
            // That flag only controls the consolidated-submission dates below and is stored on the
            // header as Y or N.
            bool isEnableEInvoiceMYS = eInvoiceHelper.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, hdAcCompanyID);
            eInvoiceHelper.GetCompanySystemSetting(hdAcCompanyID);

            // Company and customer e-invoice records come through the helper. They fill the
            // supplier block, the buyer block, the fallback for the document flow and the
            // e-invoice currency.
            AcCompany acCompany = eInvoiceHelper.GetAcCompany(hdAcCompanyID);
            AcCustomer acCustomer = eInvoiceHelper.GetAcCustomer(docHeader.AcCustomerID);

            bool isUseTransactionBuyerElement = docHeader.IsUseTransactionBuyerElement;

            recHeader.IsEnableEInvoiceMYS = eInvoiceHelper.BooleanToStringYN(isEnableEInvoiceMYS);
            recHeader.IsConsolidatedEInvoice = "N";
            recHeader.EInvoiceDocumentNumber_Consolidated = string.Empty;

            // Flow, document type and document tax type are chosen together. Open and Ready to
            // Submit both use type 01 with tax type 06, and Not Applicable uses NA with no tax
            // type. Any other flow value, null included, falls back to the customer master. A
            // customer whose EInvoiceIsNotApplicable is Y gets Not Applicable, and every other
            // customer gets Ready to Submit.
            if (docHeader.AcEInvoiceDocumentFlowID == "Open")
            {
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
            else
            {
                if (acCustomer.EInvoiceIsNotApplicable == "Y")
                {
                    recHeader.AcEInvoiceDocumentFlowID = "Not Applicable";
                    recHeader.AcEInvoiceDocumentTypeID = "NA";
                    recHeader.AcEInvoiceItemTaxTypeID_Document = String.Empty;
                }
                else
                {
                    recHeader.AcEInvoiceDocumentFlowID = "Ready to Submit";
                    recHeader.AcEInvoiceDocumentTypeID = "01";
                    recHeader.AcEInvoiceItemTaxTypeID_Document = "06";
                }
            }


            if (isEnableEInvoiceMYS)
            {
                // Consolidated-submission dates: eligibility runs from the document date to the
                // 7th of the following month. The scheduled date is day N of the following month,
                // where N is EInvoiceMYSConsolidateByDaysAfterMonth, because adding N - 1 days to
                // day 1 lands on day N. For a document on the 15th with N of 10, From is that
                // 15th, To is the 7th of the next month and Scheduled is the 10th. When
                // e-invoicing does not apply, these three fields are not set here.
                DateTime documentDate = docHeader.DocumentDate.Date;
                DateTime startOfNextMonth = new DateTime(documentDate.AddMonths(1).Year, documentDate.AddMonths(1).Month, 1); //First day of the next month
                DateTime consolidatedEInvoiceEligibleSubmitDateFrom = documentDate;
                DateTime consolidatedEInvoiceEligibleSubmitDateTo = new DateTime(startOfNextMonth.Year, startOfNextMonth.Month, 7);//Seventh day of the next month
                DateTime consolidatedEInvoiceScheduledSubmitDate = startOfNextMonth.AddDays(accs[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);

                recHeader.ConsolidatedEInvoiceEligibleSubmitDateFrom = consolidatedEInvoiceEligibleSubmitDateFrom;
                recHeader.ConsolidatedEInvoiceEligibleSubmitDateTo = consolidatedEInvoiceEligibleSubmitDateTo;
                recHeader.ConsolidatedEInvoiceScheduledSubmitDate = consolidatedEInvoiceScheduledSubmitDate;
            }

            // Supplier details are copied straight from the company master with no defaults,
            // unlike the buyer fields below.
            recHeader.EInvoiceRegName_Supplier = acCompany.EInvoiceRegName;
            recHeader.EInvoiceRegTIN_Supplier = acCompany.EInvoiceRegTIN; ;
            recHeader.EInvoiceRegNumber_Supplier = acCompany.EInvoiceRegNumber;
            recHeader.EInvoiceSupplierIsMalaysian = acCompany.EInvoiceIsMalaysian;
            recHeader.EInvoiceSupplierRegType = acCompany.EInvoiceRegType;
            recHeader.EInvoiceSupplierRegNumber_NRIC = acCompany.EInvoiceRegNumber_NRIC;
            recHeader.EInvoiceSupplierRegNumber_PASSPORT = acCompany.EInvoiceRegNumber_PASSPORT;
            recHeader.EInvoiceSupplierRegNumber_BRN = acCompany.EInvoiceRegNumber_BRN;
            recHeader.EInvoiceSupplierRegNumber_ARMY = acCompany.EInvoiceRegNumber_ARMY;
            recHeader.EInvoiceRegSSTNumber_Supplier = acCompany.EInvoiceRegSSTNumber;
            recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = acCompany.EInvoiceRegTourismTaxRegNumber;
            recHeader.EInvoiceRegEmail_Supplier = acCompany.EInvoiceRegEmail;
            recHeader.AcEInvoiceSupplierMSICID_Supplier = acCompany.AcEInvoiceSupplierMSICID;
            recHeader.EInvoiceRegBusinessActivityDescription_Supplier = acCompany.EInvoiceRegBusinessActivityDescription;
            recHeader.EInvoiceAddressLine0_Supplier = acCompany.EInvoiceAddressLine0;
            recHeader.EInvoiceAddressLine1_Supplier = acCompany.EInvoiceAddressLine1;
            recHeader.EInvoiceAddressLine2_Supplier = acCompany.EInvoiceAddressLine2;
            recHeader.EInvoiceAddressPostalZone_Supplier = acCompany.EInvoiceAddressPostalZone;
            recHeader.EInvoiceAddressCityName_Supplier = acCompany.EInvoiceAddressCityName;
            recHeader.AcEInvoiceAddressStateID_Supplier = acCompany.AcEInvoiceAddressStateID;
            recHeader.AcEInvoiceAddressCountryID_Supplier = acCompany.AcEInvoiceAddressCountryID;
            recHeader.EInvoiceRegContactNumber_Supplier = acCompany.EInvoiceRegContactNumber;

            // Buyer details come from one of two sources. Without the transaction flag, every
            // field is read from the customer master. A blank TIN, SST number, email, postcode,
            // city, state, country or contact number is replaced by a fixed default, so none of
            // these is left empty.
            if (!isUseTransactionBuyerElement)
            {
                recHeader.EInvoiceRegName_Buyer = acCustomer.EInvoiceRegName;
                recHeader.EInvoiceRegTIN_Buyer = acCustomer.EInvoiceRegTIN;
                if (String.IsNullOrEmpty(recHeader.EInvoiceRegTIN_Buyer))
                {
                    recHeader.EInvoiceRegTIN_Buyer = "EI00000000010"; //General ID NA Tax Payer Number
                }
                recHeader.EInvoiceRegNumber_Buyer = acCustomer.EInvoiceRegNumber;
                recHeader.EInvoiceBuyerIsMalaysian = acCustomer.EInvoiceIsMalaysian;
                recHeader.EInvoiceBuyerRegType = acCustomer.EInvoiceRegType;
                // Only the registration-number field that matches the buyer's registration type is
                // filled. It takes the customer's type-specific number or, when that is blank, the
                // customer's general registration number. A type other than NRIC, BRN, PASSPORT or
                // ARMY leaves all four type-specific fields unset.
                if (recHeader.EInvoiceBuyerRegType == "NRIC")
                {
                    recHeader.EInvoiceBuyerRegNumber_NRIC = acCustomer.EInvoiceRegNumber_NRIC;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerRegNumber_NRIC))
                    {
                        recHeader.EInvoiceBuyerRegNumber_NRIC = recHeader.EInvoiceRegNumber_Buyer;
                    }
                }
                else if (recHeader.EInvoiceBuyerRegType == "BRN")
                {
                    recHeader.EInvoiceBuyerRegNumber_BRN = acCustomer.EInvoiceRegNumber_BRN;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerRegNumber_BRN))
                    {
                        recHeader.EInvoiceBuyerRegNumber_BRN = recHeader.EInvoiceRegNumber_Buyer;
                    }
                }
                else if (recHeader.EInvoiceBuyerRegType == "PASSPORT")
                {
                    recHeader.EInvoiceBuyerRegNumber_PASSPORT = acCustomer.EInvoiceRegNumber_PASSPORT;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerRegNumber_PASSPORT))
                    {
                        recHeader.EInvoiceBuyerRegNumber_PASSPORT = recHeader.EInvoiceRegNumber_Buyer;
                    }
                }
                else if (recHeader.EInvoiceBuyerRegType == "ARMY")
                {
                    recHeader.EInvoiceBuyerRegNumber_ARMY = acCustomer.EInvoiceRegNumber_ARMY;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerRegNumber_ARMY))
                    {
                        recHeader.EInvoiceBuyerRegNumber_ARMY = recHeader.EInvoiceRegNumber_Buyer;
                    }
                }
                recHeader.EInvoiceRegSSTNumber_Buyer = acCustomer.EInvoiceRegSSTNumber;
                // A blank SST number or email becomes NA, as do a blank postcode, city and contact
                // number further down.
                if (String.IsNullOrEmpty(recHeader.EInvoiceRegSSTNumber_Buyer))
                {
                    recHeader.EInvoiceRegSSTNumber_Buyer = "NA"; //User need to change to longest 
                }
                recHeader.EInvoiceRegEmail_Buyer = acCustomer.EInvoiceRegEmail;
                if (String.IsNullOrEmpty(recHeader.EInvoiceRegEmail_Buyer))
                {
                    recHeader.EInvoiceRegEmail_Buyer = "NA"; //User need to change to longest 
                }
                recHeader.EInvoiceAddressLine0_Buyer = acCustomer.EInvoiceAddressLine0;
                recHeader.EInvoiceAddressLine1_Buyer = acCustomer.EInvoiceAddressLine1;
                recHeader.EInvoiceAddressLine2_Buyer = acCustomer.EInvoiceAddressLine2;
                recHeader.EInvoiceAddressPostalZone_Buyer = acCustomer.EInvoiceAddressPostalZone;
                if (String.IsNullOrEmpty(recHeader.EInvoiceAddressPostalZone_Buyer))
                {
                    recHeader.EInvoiceAddressPostalZone_Buyer = "NA";
                }
                recHeader.EInvoiceAddressCityName_Buyer = acCustomer.EInvoiceAddressCityName;
                if (String.IsNullOrEmpty(recHeader.EInvoiceAddressCityName_Buyer))
                {
                    recHeader.EInvoiceAddressCityName_Buyer = "NA";
                }
                recHeader.AcEInvoiceAddressStateID_Buyer = acCustomer.AcEInvoiceAddressStateID;
                if (String.IsNullOrEmpty(recHeader.AcEInvoiceAddressStateID_Buyer))
                {
                    // Blank state and country use the fixed codes noted beside them, and this
                    // happens in both buyer branches.
                    recHeader.AcEInvoiceAddressStateID_Buyer = "17"; //Malaysia SST Other Code
                }
                recHeader.AcEInvoiceAddressCountryID_Buyer = acCustomer.AcEInvoiceAddressCountryID;
                if (String.IsNullOrEmpty(recHeader.AcEInvoiceAddressCountryID_Buyer))
                {
                    recHeader.AcEInvoiceAddressCountryID_Buyer = "MYS"; //Malaysia Country Code in ISO 3166 alpha-3 code
                }
                recHeader.EInvoiceRegContactNumber_Buyer = acCustomer.EInvoiceRegContactNumber;
                if (String.IsNullOrEmpty(recHeader.EInvoiceRegContactNumber_Buyer))
                {
                    recHeader.EInvoiceRegContactNumber_Buyer = "NA";
                }
            }
            else
            {
                // With the transaction flag set, each field uses the request value whenever it is
                // not null, and only otherwise the customer master. An empty string counts as
                // supplied. For example, an empty TIN in the request skips the customer's TIN
                // entirely and then becomes the general TIN placeholder at the IsNullOrEmpty
                // check, even when the customer has a TIN on file.
                if (docHeader.EInvoiceRegName_Buyer != null)
                {
                    recHeader.EInvoiceRegName_Buyer = docHeader.EInvoiceRegName_Buyer;
                }
                else
                {
                    recHeader.EInvoiceRegName_Buyer = acCustomer.EInvoiceRegName;
                }
                if (docHeader.EInvoiceRegTIN_Buyer != null)
                {
                    recHeader.EInvoiceRegTIN_Buyer = docHeader.EInvoiceRegTIN_Buyer;
                }
                else
                {
                    recHeader.EInvoiceRegTIN_Buyer = acCustomer.EInvoiceRegTIN;
                }
                if (String.IsNullOrEmpty(recHeader.EInvoiceRegTIN_Buyer))
                {
                    recHeader.EInvoiceRegTIN_Buyer = "EI00000000010"; //General ID NA Tax Payer Number
                }
                if (docHeader.EInvoiceRegNumber_Buyer != null)
                {
                    recHeader.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer;
                }
                else
                {
                    recHeader.EInvoiceRegNumber_Buyer = acCustomer.EInvoiceRegNumber;
                }

                if (docHeader.EInvoiceBuyerIsMalaysian != null)
                {
                    recHeader.EInvoiceBuyerIsMalaysian = docHeader.EInvoiceBuyerIsMalaysian;
                }
                else
                {
                    recHeader.EInvoiceBuyerIsMalaysian = acCustomer.EInvoiceIsMalaysian;
                }
                // Unlike the customer-only branch, this branch also defaults an empty Malaysian
                // flag to Y and an empty registration type to NRIC.
                if (String.IsNullOrEmpty(recHeader.EInvoiceBuyerIsMalaysian))
                {
                    recHeader.EInvoiceBuyerIsMalaysian = "Y"; //General ID NA is Malaysian
                }
                if (docHeader.EInvoiceBuyerRegType != null)
                {
                    recHeader.EInvoiceBuyerRegType = docHeader.EInvoiceBuyerRegType;
                }
                else
                {
                    recHeader.EInvoiceBuyerRegType = acCustomer.EInvoiceRegType;
                }
                if (String.IsNullOrEmpty(recHeader.EInvoiceBuyerRegType))
                {
                    recHeader.EInvoiceBuyerRegType = "NRIC"; //General ID NA RegType
                }
                if (docHeader.EInvoiceRegNumber_Buyer != null)
                {
                    recHeader.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer;
                }
                else
                {
                    recHeader.EInvoiceRegNumber_Buyer = acCustomer.EInvoiceRegNumber;
                }
                // In this branch the type-specific number always equals the general registration
                // number resolved just above. The customer's own NRIC, BRN, passport or army
                // number is not consulted here.
                if (recHeader.EInvoiceBuyerRegType == "NRIC")
                {
                    recHeader.EInvoiceBuyerRegNumber_NRIC = recHeader.EInvoiceRegNumber_Buyer;
                }
                else if (recHeader.EInvoiceBuyerRegType == "BRN")
                {
                    recHeader.EInvoiceBuyerRegNumber_BRN = recHeader.EInvoiceRegNumber_Buyer;
                }
                else if (recHeader.EInvoiceBuyerRegType == "PASSPORT")
                {
                    recHeader.EInvoiceBuyerRegNumber_PASSPORT = recHeader.EInvoiceRegNumber_Buyer;
                }
                else if (recHeader.EInvoiceBuyerRegType == "ARMY")
                {
                    recHeader.EInvoiceBuyerRegNumber_ARMY = recHeader.EInvoiceRegNumber_Buyer;
                }
                if (docHeader.EInvoiceRegSSTNumber_Buyer != null)
                {
                    recHeader.EInvoiceRegSSTNumber_Buyer = docHeader.EInvoiceRegSSTNumber_Buyer;
                }
                else
                {
                    recHeader.EInvoiceRegSSTNumber_Buyer = acCustomer.EInvoiceRegSSTNumber;
                }
                if (String.IsNullOrEmpty(recHeader.EInvoiceRegSSTNumber_Buyer))
                {
                    recHeader.EInvoiceRegSSTNumber_Buyer = "NA"; //User need to change to longest 
                }
                if (docHeader.EInvoiceRegEmail_Buyer != null)
                {
                    recHeader.EInvoiceRegEmail_Buyer = docHeader.EInvoiceRegEmail_Buyer;
                }
                else
                {
                    recHeader.EInvoiceRegEmail_Buyer = acCustomer.EInvoiceRegEmail;
                }
                if (String.IsNullOrEmpty(recHeader.EInvoiceRegEmail_Buyer))
                {
                    recHeader.EInvoiceRegEmail_Buyer = "NA"; //User need to change to longest 
                }
                // The request's first address line decides the source of all three address lines
                // together. If it is non-null, the second and third address lines also come from
                // the request, even when they are null there.
                if (docHeader.EInvoiceAddressLine0_Buyer != null)
                {
                    recHeader.EInvoiceAddressLine0_Buyer = docHeader.EInvoiceAddressLine0_Buyer;
                    recHeader.EInvoiceAddressLine1_Buyer = docHeader.EInvoiceAddressLine1_Buyer;
                    recHeader.EInvoiceAddressLine2_Buyer = docHeader.EInvoiceAddressLine2_Buyer;
                }
                else
                {
                    recHeader.EInvoiceAddressLine0_Buyer = acCustomer.EInvoiceAddressLine0;
                    recHeader.EInvoiceAddressLine1_Buyer = acCustomer.EInvoiceAddressLine1;
                    recHeader.EInvoiceAddressLine2_Buyer = acCustomer.EInvoiceAddressLine2;
                }
                if (docHeader.EInvoiceAddressPostalZone_Buyer != null)
                {
                    recHeader.EInvoiceAddressPostalZone_Buyer = docHeader.EInvoiceAddressPostalZone_Buyer;
                }
                else
                {
                    recHeader.EInvoiceAddressPostalZone_Buyer = acCustomer.EInvoiceAddressPostalZone;
                }
                if (String.IsNullOrEmpty(recHeader.EInvoiceAddressPostalZone_Buyer))
                {
                    recHeader.EInvoiceAddressPostalZone_Buyer = "NA";
                }
                if (docHeader.EInvoiceAddressCityName_Buyer != null)
                {
                    recHeader.EInvoiceAddressCityName_Buyer = docHeader.EInvoiceAddressCityName_Buyer;
                }
                else
                {
                    recHeader.EInvoiceAddressCityName_Buyer = acCustomer.EInvoiceAddressCityName;
                }
                if (String.IsNullOrEmpty(recHeader.EInvoiceAddressCityName_Buyer))
                {
                    recHeader.EInvoiceAddressCityName_Buyer = "NA";
                }
                if (docHeader.AcEInvoiceAddressStateID_Buyer != null)
                {
                    recHeader.AcEInvoiceAddressStateID_Buyer = docHeader.AcEInvoiceAddressStateID_Buyer;
                }
                else
                {
                    recHeader.AcEInvoiceAddressStateID_Buyer = acCustomer.AcEInvoiceAddressStateID;
                }
                if (String.IsNullOrEmpty(recHeader.AcEInvoiceAddressStateID_Buyer))
                {
                    recHeader.AcEInvoiceAddressStateID_Buyer = "17"; //Malaysia SST Other Code
                }
                if (docHeader.AcEInvoiceAddressCountryID_Buyer != null)
                {
                    recHeader.AcEInvoiceAddressCountryID_Buyer = docHeader.AcEInvoiceAddressCountryID_Buyer;
                }
                else
                {
                    recHeader.AcEInvoiceAddressCountryID_Buyer = acCustomer.AcEInvoiceAddressCountryID;
                }
                if (String.IsNullOrEmpty(recHeader.AcEInvoiceAddressCountryID_Buyer))
                {
                    recHeader.AcEInvoiceAddressCountryID_Buyer = "MYS"; //Malaysia Country Code in ISO 3166 alpha-3 code
                }
                if (docHeader.EInvoiceRegContactNumber_Buyer != null)
                {
                    recHeader.EInvoiceRegContactNumber_Buyer = docHeader.EInvoiceRegContactNumber_Buyer;
                }
                else
                {
                    recHeader.EInvoiceRegContactNumber_Buyer = acCustomer.EInvoiceRegContactNumber;
                }
                if (String.IsNullOrEmpty(recHeader.EInvoiceRegContactNumber_Buyer))
                {
                    recHeader.EInvoiceRegContactNumber_Buyer = "NA";
                }
            }

            // The e-invoice version comes from the helper's data for the company, falling back to
            // 1.0 when the helper returns nothing.
            var eInvoiceData = eInvoiceHelper.InitEInvoiceData(hdAcCompanyID);
            if (eInvoiceData != null)
            {
                recHeader.EInvoiceVersion = eInvoiceData.EInvoiceVersion;
            }
            else
            {
                recHeader.EInvoiceVersion = "1.0";
            }
            // The e-invoice number reuses the cash sale number, and the original-validation UUID,
            // cancel reason and signature start empty.
            recHeader.EInvoiceDocumentNumber = recHeader.DocumentNo;
            recHeader.EInvoiceValidationUUID_Original = String.Empty;
            recHeader.EInvoiceCancelReason = string.Empty;
            recHeader.EInvoiceDate = docHeader.DocumentDate.Date;
            recHeader.EInvoiceDateTime = docHeader.DocumentTime;
            recHeader.EInvoiceIssuerDigitalSignature = string.Empty;
            // The e-invoice currency follows the customer's currency at a fixed rate of 1. Billing
            // period, frequency and tax exemption details are not set for a cash sale.
            recHeader.AcEInvoiceCurrencyID = acCustomer.AcCurrencyID;
            recHeader.EInvoiceCurrencyRate = 1;
            recHeader.AcEInvoiceBillingFrequencyID = null;
            recHeader.EInvoiceBillingPeriodStartDate = null;
            recHeader.EInvoiceBillingPeriodEndDate = null;
            recHeader.EInvoiceDocumentTaxAmountPerTaxType = 0;
            recHeader.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0;
            recHeader.EInvoiceDocumentTaxExemptionDetails = null;
            recHeader.EInvoiceDocumentAmountExemptedFromTax = 0;
            // These totals are provisional. Recalculate_RecHeaderAcCSM_FromDetails assigns the
            // final tax, net, rounding and payable figures from the built line records before
            // anything is saved.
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
            // Shipping recipient is marked not applicable and billing the same as shipping. The
            // recipient fields stay null apart from the fixed Malaysian flag and BRN type.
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
            recHeader.EInvoiceShippingRecipientIsMalaysian = "Y"; //General ID NA is Malaysian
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

            // Each payment row is checked against the payment master. An empty payment code skips
            // the lookup and uses a blank AcPayment, so that row never fails this check; any other
            // code must match a row in AcPayment.
            foreach (AcCSMPaymentSimple detPaymentRow in detPaymentRecords)
            {
                List<AcPayment> accts = new List<AcPayment>();
                if (detPaymentRow.AcPaymentCode == "")
                {
                    AcPayment acct = new AcPayment();
                    accts.Add(acct);
                }
                else
                {
                    //--- Retrive Data From Payment Master --- >STARTS
                    IDbDataParameter pAcPaymentCode = Db.CreateParam("AcPaymentCode", detPaymentRow.AcPaymentCode, null, DbType.String);
                    accts = Db.SqlList<AcPayment>($"SELECT AcPaymentCode, AcPaymentDesc, PaymentType, Active FROM AcPayment " +
                                                  $"WHERE AcPaymentCode = @AcPaymentCode ", new IDbDataParameter[] { pAcPaymentCode });
                    //--- Retrive Data From Payment Master --- > ENDS
                }

                // A missing code adds a failure, and the Validate call just after it throws,
                // stopping at the first unknown code. A found code copies its PaymentType onto the
                // payment row, which the cash, card and other totals after the loop depend on.
                if (accts.Count == 0)
                {
                    validateCheck.RuleFor(r => r).Custom((r, context) =>
                    {
                        string recordMember = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string recordError = $"Payment Code not exists. Payment Code: {detPaymentRow.AcPaymentCode}";
                        var failure = new ValidationFailure(recordMember, recordError, docHeader.DocumentNo, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
                else
                {
                    detPaymentRow.PaymentType = accts[0].PaymentType;
                }

                // validateCheck still holds every earlier rule, so this call runs them all again.
                // They passed before, so only the new payment-code failure can make it throw.
                results1 = validateCheck.Validate(request.CustomerCashSale);
                if (!results1.IsValid) { throw results1.ToException(); }

                // ---- Populate rec 'AcCSMPayment' record variables from CyraLia Model CustomerCashSaleSimple 'CustomerCashSale.DocumentPaymentDetails' > STARTS ----
                AcCSMPayment recPayment = new AcCSMPayment();

                // All payment rows take DocumentNo from the header. Bank charges are fixed at
                // zero, and the other fields are copied from the request row.
                recPayment.DocumentNo = docHeader.DocumentNo;
                recPayment.ItemNo = detPaymentRow.ItemNo;
                recPayment.AcPaymentCode = detPaymentRow.AcPaymentCode;
                recPayment.Amount = detPaymentRow.Amount;
                recPayment.CardNo = detPaymentRow.CardNo;
                recPayment.ApprovalCode = detPaymentRow.ApprovalCode;
                recPayment.BankCharges = 0;
                recPayment.BankName = detPaymentRow.BankName;
                recPayment.CardName = detPaymentRow.CardName;
                recPayment.EwalletPaymentType = detPaymentRow.EwalletPaymentType;

                // ---- Populate rec 'AcCSMPayment' record variables from CyraLia Model CustomerCashSaleSimple 'CustomerCashSale.DocumentPaymentDetails' > ENDS ----

                recPaymentRecords.Add(recPayment);
            }
            // The cash, card and other split groups payments by the PaymentType the loop above
            // took from the payment master.
            recHeader.AmountCash = (from x in detPaymentRecords where (x.PaymentType == "CASH") select x.Amount).Sum();
            recHeader.AmountCard = (from x in detPaymentRecords where (x.PaymentType == "CARD") select x.Amount).Sum();
            // Every type other than CASH or CARD, an unset type included, counts toward
            // AmountOther. For example, rows typed CASH 60.00, CARD 40.00 and EWALLET 10.00 give
            // cash 60.00, card 40.00 and other 10.00.
            recHeader.AmountOther = (from x in detPaymentRecords where (x.PaymentType != "CASH" && x.PaymentType != "CARD") select x.Amount).Sum();
            //---- Handle Payment Details ENDS ----

            //---- Handle Details Records STARTS ----
            var validatorSubDetailChecker = new CustomerCashSaleSimpleValidator();
            // Each line must match a stock item and unit of measure in the company stock view.
            // Only when AcStockID and AcStockUOMID are both empty does the line skip the lookup
            // and use a blank stock record instead.
            foreach (AcCSDSimple detRow in detailRecords)
            {
                List<Acvw_AcStockCompany> acsss = new List<Acvw_AcStockCompany>();
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany acss = new Acvw_AcStockCompany();
                    acsss.Add(acss);
                }
                else
                {
                    //--- Retrive Data From Stock Master & Company Settings --- >STARTS
                    IDbDataParameter pAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                    IDbDataParameter pAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);
                    // The view is filtered by company, stock and UOM. Its first row supplies the
                    // barcode, the line's sales, return and purchase accounts, and the e-invoice
                    // classification and tax type.
                    acsss = Db.SqlList<Acvw_AcStockCompany>($"SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, AccountNoPurchase, " +
                                                            $"AcEInvoiceItemClassificationID, AcEInvoiceItemTaxTypeID " +
                                                            $"FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new IDbDataParameter[] { pCompanyID, pAcStockID, pAcStockUOMID });
                    //--- Retrive Data From Stock Master & Company Settings --- > ENDS
                }

                // No matching stock adds a failure and the Validate call below throws. Code after
                // it therefore always finds at least one element in acsss.
                if (acsss.Count == 0)
                {
                    validateCheck.RuleFor(r => r).Custom((r, context) =>
                    {
                        string recordMember = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string recordError = $"Stock not exists. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}";
                        var failure = new ValidationFailure(recordMember, recordError, docHeader.DocumentNo, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                results1 = validateCheck.Validate(request.CustomerCashSale);
                if (!results1.IsValid) { throw results1.ToException(); }

                // ---- Populate rec 'AcCSD' record variables from CyraLia Model CustomerCashSaleSimple 'CustomerCashSale.DocumentDetails' > STARTS ----
                AcCSD recDetail = new AcCSD();

                recDetail.DocumentNo = docHeader.DocumentNo;
                recDetail.ItemNo = detRow.ItemNo;
                // RecNo is ItemNo in text form, and ItemDisplaySeq later takes ItemNo as well.
                recDetail.RecNo = detRow.ItemNo.ToString();
                recDetail.AcCompanyID = hdAcCompanyID;
                recDetail.AcStockID = detRow.AcStockID;
                recDetail.AcStockUOMID = detRow.AcStockUOMID;

                recDetail.StockBarcode = acsss[0].StockBarcode;
                recDetail.ItemNotes = detRow.ItemRemark1;
                recDetail.ItemCost = 0;
                recDetail.ItemQuantity = detRow.ItemQuantity;
                recDetail.ItemPrice = detRow.ItemUnitPrice;
                recDetail.ItemAmount = detRow.ItemGrossTotal;
                recDetail.ItemDiscount1Amount = detRow.ItemDiscountAmount;
                recDetail.ItemDiscount2Amount = 0;
                recDetail.ItemDiscount3Amount = 0;
                recDetail.ItemDiscount1Percent = 0;
                recDetail.ItemDiscount2Percent = 0;
                recDetail.ItemDiscount3Percent = 0;
                recDetail.ItemTotal = detRow.ItemTotalPrice;
                recDetail.ItemPromotionPrice = detRow.ItemUnitPrice;
                // Lines always take the header's salesman rather than a per-line value.
                recDetail.AcSalesmanID = recHeader.AcSalesmanID; // Take master 
                recDetail.AcDiscountCode = "";
                recDetail.AcDiscountCode = "";
                recDetail.DiscountReason = "";
                recDetail.VoidReason = "";
                recDetail.CreateBy = CreateBy;
                recDetail.CreateDate = DateTime.Now;
                recDetail.EditBy = CreateBy;
                recDetail.EditDate = DateTime.Now;
                recDetail.Stamp = 0;
                recDetail.IsTradeIn = "N";

                // A line with a tax ID is marked tax-exclusive, and a line without one
                // tax-inclusive at 0%. The header recalculation uses this flag to pick the lines
                // that count toward AmountGSTExclusive.
                var statusGST = !string.IsNullOrEmpty(detRow.AcTaxID);
                recDetail.AcTaxID = statusGST ? detRow.AcTaxID : string.Empty;
                recDetail.ItemIsGSTInclusive = statusGST ? "N" : "Y";         //Default is "Y" if no detail record for tax
                recDetail.ItemIsGSTExclusive = statusGST ? "Y" : "N";         //Default is "N" if no detail record for tax
                recDetail.ItemGSTPercent = 0;                                 //Default is 0%

                if (statusGST)
                {
                    // The rate comes from the first effective-rate row joined to this tax ID; when
                    // no row is found the line keeps 0%.
                    var query = Db.From<AcTaxEffectiveAs>()
                                  .Join<AcTax>((Tax, Eff) => Tax.AcTaxID == Eff.AcTaxID && Tax.AcTaxID == detRow.AcTaxID);

                    var results = Db.Select(query);
                    var firstOrDefault = results.FirstOrDefault();

                    decimal taxPercent = firstOrDefault == null ? 0 : firstOrDefault.TaxPercent;//Convert TaxID to percentage rate.
                    recDetail.ItemGSTPercent = taxPercent;
                }

                decimal itemPriceInput = detRow.ItemUnitPrice;
                decimal itemQuantity = detRow.ItemQuantity;
                // ItemDiscountType holds the line's discount amount as text. The same string goes
                // into the calculator and into recDetail.ItemDiscountType.
                string ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                decimal localGSTRate = 1; // Default are 1
                bool IsGSTInclusive = statusGST;
                bool useMultipleCurrency = false; // Default are False
                decimal gstPercent = recDetail.ItemGSTPercent;

                // Only ItemPriceWithGST and ItemDiscountAmountWithGST are taken from the
                // calculator; totals and tax amounts come straight from the request line. The
                // local rate is fixed at 1 with no multi-currency, and the service and sales tax
                // flags follow the header.
                SelreVik.ServiceInterface.lib.SmartCusCashSalesDetailCalculator csdDetailRecord = new SelreVik.ServiceInterface.lib.SmartCusCashSalesDetailCalculator(
                    itemPriceInput,
                    itemQuantity,
                    ItemDiscountType,
                    localGSTRate,
                    IsGSTInclusive,
                    useMultipleCurrency,
                    gstPercent,
                    recHeader.IsEnableSVT == "Y",
                    recHeader.IsEnableSLT == "Y",
                    "");

                // Input price, price without tax and discount without tax are the request's unit
                // price and discount unchanged.
                recDetail.ItemPriceInput = detRow.ItemUnitPrice;
                recDetail.ItemPriceWithGST = csdDetailRecord.ItemPriceWithGST;
                recDetail.ItemPriceWithoutGST = detRow.ItemUnitPrice;
                recDetail.ItemDiscountType = ItemDiscountType;
                recDetail.ItemDiscountAmount = detRow.ItemDiscountAmount;
                recDetail.ItemDiscountAmountWithGST = csdDetailRecord.ItemDiscountAmountWithGST;
                recDetail.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                // The line total with tax is the request's ItemTotalPrice plus ItemGSTAmount, for
                // example 100.00 + 6.00 = 106.00. The header net is later the sum of these values.
                decimal ItemTotalWithGST = detRow.ItemTotalPrice + detRow.ItemGSTAmount;
                recDetail.ItemTotalWithGST = ItemTotalWithGST;
                recDetail.ItemGSTAmount = detRow.ItemGSTAmount;
                recDetail.ItemLocalGSTAmount = 0;
                recDetail.MatchIsActive = "N";
                recDetail.MatchType = "";
                recDetail.MatchDocumentNo = "";
                recDetail.MatchItemNo = 0;
                recDetail.ItemDisplaySeq = detRow.ItemNo;
                recDetail.ItemIsCapitalGoods = "N";
                recDetail.ItemTotalWithoutGST = detRow.ItemTotalPrice;

                // Account choice: a negative quantity posts to the purchase account when
                // IsUsePurchaseAccount is Y, and otherwise to the sales-return account. A zero or
                // positive quantity posts to the sales account. In each case the stock view's
                // account is used when non-empty, and the company default otherwise. A null
                // IsUsePurchaseAccount is set to N on the request row first.
                if (detRow.ItemQuantity < 0)
                {
                    if (detRow.IsUsePurchaseAccount == null)
                    {
                        detRow.IsUsePurchaseAccount = "N";
                    }
                    if (detRow.IsUsePurchaseAccount == "Y")
                    {
                        if (!string.IsNullOrEmpty(acsss[0].AccountNoPurchase))
                        {
                            recDetail.AccountNoItem = acsss[0].AccountNoPurchase;
                        }
                        else
                        {
                            recDetail.AccountNoItem = accs[0].AccountNoPurchase;
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(acsss[0].AccountNoSalesReturn))
                        {
                            recDetail.AccountNoItem = acsss[0].AccountNoSalesReturn;
                        }
                        else
                        {
                            recDetail.AccountNoItem = accs[0].AccountNoSalesReturn;
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(acsss[0].AccountNoSales))
                    {
                        recDetail.AccountNoItem = acsss[0].AccountNoSales;
                    }
                    else
                    {
                        recDetail.AccountNoItem = accs[0].AccountNoSales;
                    }
                }

                // The tax account defaults to the company's GST output control account and is
                // replaced by the company tax mapping for the line's tax ID.
                // GetTaxAccountNoByAcTaxID throws a DataException when that mapping is missing,
                // and it escapes Post before anything is saved.
                recDetail.AccountNoGST = accs[0].AccountNoGSTOutputControl;

                if (statusGST)
                {
                    string taxAccountNo = GetTaxAccountNoByAcTaxID(recDetail.AcTaxID, hdAcCompanyID);
                    if (!string.IsNullOrEmpty(taxAccountNo))
                    {
                        recDetail.AccountNoGST = taxAccountNo;
                    }

                }//If AcTaxID is empty, keep the default AccountNoGSTOutputControl

                recDetail.AcAccountDepartmentID = accs[0].AcAccountDepartmentID;
                recDetail.AcAccountJobID = accs[0].AcAccountJobID;
                recDetail.AcDocumentChannelID = "";
                recDetail.AcSalesmanID02 = "";
                recDetail.SalesmanCommissionAmount = 0;
                recDetail.SalesmanCommissionAmount02 = 0;
                recDetail.AcTariffID = "";
                recDetail.ItemRemark3 = "";

                string itemDescription = detRow.ItemRemark1;
                // E-invoice text fields are clipped: the description to its first 300 characters
                // and the unit of measure to 5. A UOM of CARTON1, for example, is stored as CARTO.
                recDetail.EInvoiceItemDescription = (itemDescription.Length <= 300) ? itemDescription : itemDescription.Substring(0, 300);
                recDetail.EInvoiceItemUnitPrice = detRow.ItemUnitPrice;
                // The e-invoice line tax rate and tax amount stay at zero here, whatever tax the
                // line carries.
                recDetail.EInvoiceItemTaxRate = 0;
                recDetail.EInvoiceItemTaxAmount = 0;
                recDetail.EInvoiceItemSubTotal = detRow.ItemGrossTotal;
                recDetail.EInvoiceItemTotalExcludingTax = detRow.ItemTotalPrice;
                recDetail.EInvoiceItemQuantity = detRow.ItemQuantity;
                string itemMeasurement = detRow.AcStockUOMID;
                recDetail.EInvoiceItemMeasurement = (itemMeasurement.Length <= 5) ? itemMeasurement : itemMeasurement.Substring(0, 5);
                recDetail.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;
                // Tax type and classification prefer the stock view's values, then the request
                // line's values, then fixed fallbacks of 06 and 022. A null at one level falls
                // through to the next.
                recDetail.AcEInvoiceItemTaxTypeID = acsss?.FirstOrDefault()?.AcEInvoiceItemTaxTypeID ?? detRow?.AcEInvoiceItemTaxTypeID ?? "06";//Fallback 06 - Not applicable
                recDetail.AcEInvoiceItemClassificationID = acsss?.FirstOrDefault()?.AcEInvoiceItemClassificationID ?? detRow?.AcEInvoiceItemClassificationID ?? "022";

                recDetails.Add(recDetail);

                // Mifare card rows are optional on each line. Each row needs a non-empty card ID
                // of at most 20 characters and a TrxType of exactly Activate, Redeem, Refund or
                // TopUp, compared case-sensitively.
                if (detRow.AcCSDMifareSimples != null)
                {
                    foreach (var detRowCSDMifare in detRow.AcCSDMifareSimples)
                    {
                        if (detRowCSDMifare.AcMifareCardID.Length == 0)
                        {
                            validateCheck.RuleFor(r => r).Custom((r, context) =>
                            {
                                string recordMember = context.ParentContext.PropertyChain.BuildPropertyName("IsRequired");
                                string recordError = $"Mifare Card Number required for input. Document Number: {detRowCSDMifare.DocumentNo}; Item Number: {detRowCSDMifare.ItemNo.ToString()}.";
                                var failure = new ValidationFailure(recordMember, recordError, docHeader.DocumentNo, "RecordNotExists");
                                context.AddFailure(failure);
                            });
                        }

                        if (detRowCSDMifare.AcMifareCardID.Length > 20)
                        {
                            validateCheck.RuleFor(r => r).Custom((r, context) =>
                            {
                                string recordMember = context.ParentContext.PropertyChain.BuildPropertyName("Length Limit");
                                string recordError = $"Mifare Card Number length exceed limit (Max 20 characters). Document Number: {detRowCSDMifare.DocumentNo}; Item Number: {detRowCSDMifare.ItemNo.ToString()}; Card Number: {detRowCSDMifare.AcMifareCardID}.";
                                var failure = new ValidationFailure(recordMember, recordError, docHeader.DocumentNo, "RecordNotExists");
                                context.AddFailure(failure);
                            });
                        }

                        if (detRowCSDMifare.TrxType != "Activate" && detRowCSDMifare.TrxType != "Redeem" && detRowCSDMifare.TrxType != "Refund" && detRowCSDMifare.TrxType != "TopUp")
                        {
                            validateCheck.RuleFor(r => r).Custom((r, context) =>
                            {
                                string recordMember = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                string recordError = $"Invalid value for Transaction Type (TrxType). Document Number: {detRowCSDMifare.DocumentNo}; Item Number: {detRowCSDMifare.ItemNo.ToString()}; Transaction Type: {detRowCSDMifare.TrxType}. Valid value: Activate; Redeem; Refund; TopUp";
                                var failure = new ValidationFailure(recordMember, recordError, docHeader.DocumentNo, "RecordNotExists");
                                context.AddFailure(failure);
                            });
                        }

                        // All three card checks run before this call. One bad card row can
                        // therefore report several problems at once, but processing stops at that
                        // row.
                        results1 = validateCheck.Validate(request.CustomerCashSale);
                        if (!results1.IsValid) { throw results1.ToException(); }

                        AcCSDMifare recDetailMifare = new AcCSDMifare();

                        // DocumentNo, ItemNo and the audit fields are copied from the card row
                        // itself, not from the header or the parent line.
                        recDetailMifare.DocumentNo = detRowCSDMifare.DocumentNo;
                        recDetailMifare.ItemNo = detRowCSDMifare.ItemNo;
                        recDetailMifare.RecordID = detRowCSDMifare.RecordID;
                        recDetailMifare.TrxType = detRowCSDMifare.TrxType;
                        recDetailMifare.AcMifareCardID = detRowCSDMifare.AcMifareCardID;
                        recDetailMifare.MifareActivateDate = detRowCSDMifare.MifareActivateDate;
                        recDetailMifare.MifareActivateNoOfDay = detRowCSDMifare.MifareActivateNoOfDay;
                        recDetailMifare.MifareNoOfEntrance = detRowCSDMifare.MifareNoOfEntrance;
                        recDetailMifare.MifareOpenCredit = detRowCSDMifare.MifareOpenCredit;
                        recDetailMifare.MifareCredit = detRowCSDMifare.MifareCredit;
                        recDetailMifare.MifareCreditBalance = detRowCSDMifare.MifareCreditBalance;
                        recDetailMifare.CreateBy = detRowCSDMifare.CreateBy;
                        recDetailMifare.CreateDate = detRowCSDMifare.CreateDate;
                        recDetailMifare.EditBy = detRowCSDMifare.EditBy;
                        recDetailMifare.EditDate = detRowCSDMifare.EditDate;
                        recDetailMifare.Stamp = detRowCSDMifare.Stamp;

                        recDetailsMifareRecords.Add(recDetailMifare);
                    }
                }
            }
            //---- Handle Details Records ENDS ----

            //Update values (like Tax Amount) on header record from details records
            recHeader = Recalculate_RecHeaderAcCSM_FromDetails(recHeader, recDetails);
            Db.SetCommandTimeout(600);//seconds
            // By this point the header totals have been rebuilt from the line records, after the
            // payment totals were set, because the other-balance figure needs both. Header,
            // payments, lines and card rows are then saved in one transaction in that order. Any
            // exception rolls all of them back.
            var dbTrans = Db.OpenTransaction();
            try
            {
                // Save is called with references off, so each call writes only the record itself
                // and not any referenced child records.
                Db.Save(recHeader, false);
                foreach (AcCSMPayment recPayment in recPaymentRecords)
                {
                    Db.Save(recPayment, false);
                }
                foreach (AcCSD recDetail in recDetails)
                {
                    Db.Save(recDetail, false);
                }
                foreach (AcCSDMifare recDetailMifare in recDetailsMifareRecords)
                {
                    Db.Save(recDetailMifare, false);
                }
                dbTrans.Commit();
            }
            catch (Exception ex)
            {
                // The rollback happens first, and the exception is then turned into a
                // DocumentSaving validation failure that carries its message.
                dbTrans.Rollback();

                validateCheck.RuleFor(r => r).Custom((r, context) =>
                {
                    string recordMember = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    string recordError = $"Document failed to save. Document Number: {docHeader.DocumentNo}{System.Environment.NewLine}{System.Environment.NewLine}{ex.Message}";
                    var failure = new ValidationFailure(recordMember, recordError, docHeader.DocumentNo, "DocumentSaving");
                    context.AddFailure(failure);
                });

                // The new rule always adds a failure, so this call always throws, and Post never
                // reaches posting after a failed save.
                results1 = validateCheck.Validate(request.CustomerCashSale);
                if (!results1.IsValid) { throw results1.ToException(); }
            }


            //---- Handle Document Posting STARTS ----
            var strPostingSteps = "";
            // Posting runs after the commit and outside any transaction. strPostingSteps is
            // updated before each step, so a failure message names the step that threw. Steps that
            // finished before it are not undone, and the saved document stays in place.
            try
            {
                strPostingSteps = "Posting State";
                IDbCommand dbCmdHcPostCRN = Db.CreateCommand();
                // Each step passes the document number to a stored procedure. They run in this
                // fixed order, each only after the previous one has returned, and the first passes
                // RESET as its second argument.
                dbCmdHcPostCRN.CommandText = "EXEC dbo.pfPostCusCashSalesPostingState @DocumentNumber, 'RESET'";
                dbCmdHcPostCRN.CommandType = CommandType.Text;
                dbCmdHcPostCRN.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.DocumentNo));
                dbCmdHcPostCRN.ExecNonQuery();

                strPostingSteps = "Posting Matching";
                IDbCommand dbCmdLcPostCRN = Db.CreateCommand();
                dbCmdLcPostCRN.CommandText = "EXEC dbo.pfPostCusCashSalesMatching @DocumentNumber";
                dbCmdLcPostCRN.CommandType = CommandType.Text;
                dbCmdLcPostCRN.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.DocumentNo));
                dbCmdLcPostCRN.ExecNonQuery();

                strPostingSteps = "Posting GST";
                IDbCommand dbCmdGSTPostCRN = Db.CreateCommand();
                dbCmdGSTPostCRN.CommandText = "EXEC dbo.pfPostCusCashSalesGST @DocumentNumber";
                dbCmdGSTPostCRN.CommandType = CommandType.Text;
                dbCmdGSTPostCRN.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.DocumentNo));
                dbCmdGSTPostCRN.ExecNonQuery();


                strPostingSteps = "Posting E-Invoice";
                IDbCommand dbCmdEinvoicePostCRN = Db.CreateCommand();
                dbCmdEinvoicePostCRN.CommandText = "EXEC dbo.pfPostCusCashSalesEInvoice @DocumentNumber";
                dbCmdEinvoicePostCRN.CommandType = CommandType.Text;
                dbCmdEinvoicePostCRN.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.DocumentNo));
                dbCmdEinvoicePostCRN.ExecuteNonQuery();

                strPostingSteps = "Posting Account";
                IDbCommand dbCmdHCPostAcc = Db.CreateCommand();
                dbCmdHCPostAcc.CommandText = "EXEC dbo.pfPostCusCashSalesAccount @DocumentNumber";
                dbCmdHCPostAcc.CommandType = CommandType.Text;
                dbCmdHCPostAcc.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.DocumentNo));
                dbCmdHCPostAcc.ExecNonQuery();


                strPostingSteps = "Posting Member Point";
                IDbCommand dbCmdHCPostMbP = Db.CreateCommand();
                dbCmdHCPostMbP.CommandText = "EXEC dbo.pfPostCusCashSalesMemberPoint @DocumentNumber";
                dbCmdHCPostMbP.CommandType = CommandType.Text;
                dbCmdHCPostMbP.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.DocumentNo));
                dbCmdHCPostMbP.ExecNonQuery();


                strPostingSteps = "Posting Stock";
                IDbCommand dbCmdStockPostCRN = Db.CreateCommand();
                dbCmdStockPostCRN.CommandText = "EXEC dbo.pfPostCusCashSalesStock @DocumentNumber";
                dbCmdStockPostCRN.CommandType = CommandType.Text;
                dbCmdStockPostCRN.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.DocumentNo));
                dbCmdStockPostCRN.ExecNonQuery();

                strPostingSteps = "Posting Stock AUTO BOM";
                IDbCommand dbCmPostAutoBOM = Db.CreateCommand();
                dbCmPostAutoBOM.CommandText = "EXEC dbo.pfPostCusCashSalesStockAutoBOM @DocumentNumber";
                dbCmPostAutoBOM.CommandType = CommandType.Text;
                dbCmPostAutoBOM.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.DocumentNo));
                dbCmPostAutoBOM.ExecNonQuery();

                strPostingSteps = "Posting SQL Accounting Sync";
                IDbCommand dbCmdSyncPostCRN = Db.CreateCommand();
                // The last step deletes any rows for this document from AcSQLAccUploadCashSales.
                dbCmdSyncPostCRN.CommandText = "DELETE AcSQLAccUploadCashSales WHERE DocumentNo = @DocumentNumber";
                dbCmdSyncPostCRN.CommandType = CommandType.Text;
                dbCmdSyncPostCRN.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.DocumentNo));
                dbCmdSyncPostCRN.ExecNonQuery();

            }
            catch (Exception ex)
            {
                // A posting failure becomes a DocumentPosting validation failure naming the step,
                // and the Validate call below always throws with it.
                validateCheck.RuleFor(r => r).Custom((r, context) =>
                {
                    string recordMember = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string recordError = $"Document failed to post at [{strPostingSteps}]. Document Number: {docHeader.DocumentNo}{System.Environment.NewLine}{System.Environment.NewLine}{ex.Message}";
                    var failure = new ValidationFailure(recordMember, recordError, docHeader.DocumentNo, "DocumentPosting");
                    context.AddFailure(failure);
                });

                results1 = validateCheck.Validate(request.CustomerCashSale);
                if (!results1.IsValid) { throw results1.ToException(); }
            }
            //---- Handle Document Posting ENDS ----


            // Responses
            var result = new CustomerCashSaleSimple();
            // The response is read back from the database instead of echoing the request. It shows
            // the header, lines and payments as stored after posting, with lines and payments
            // ordered by ItemNo.
            result.DocumentHeader = Db.Single<AcCSMSimple>(x => x.DocumentNo == docHeader.DocumentNo);
            result.DocumentDetails = Db.Select<AcCSDSimple>(o => o.DocumentNo == docHeader.DocumentNo).OrderBy(p => p.ItemNo).ToList();
            result.DocumentPaymentDetails = Db.Select<AcCSMPaymentSimple>(o => o.DocumentNo == docHeader.DocumentNo).OrderBy(p => p.ItemNo).ToList();

            return new CreateCustomerCashSaleSimpleResponse { CustomerCashSale = result };
        }

        #region Private function 
        /// <summary>
        /// Rebuilds the header's tax, net, balance and e-invoice totals from the line records and
        /// returns the same header object it received. It reads the payment totals and change
        /// already on the header, so it must run after they are set.
        /// </summary>
        AcCSM Recalculate_RecHeaderAcCSM_FromDetails(AcCSM recHeader, List<AcCSD> recDetail)
        {
            //----- Calculate Amount Goods and Services Tax from details records >STARTS-----
            decimal amountGST = (from csd in recDetail select csd.ItemGSTAmount).Sum();
            // AmountGST sums every line's tax amount. AmountGSTExclusive sums only lines marked
            // not tax-inclusive, which Post gives to the lines with a tax ID.
            recHeader.AmountGST = amountGST;

            decimal amountGSTExclusive = (from csd in recDetail where csd.ItemIsGSTInclusive == "N" select csd.ItemGSTAmount).Sum();
            recHeader.AmountGSTExclusive = amountGSTExclusive;

            // Post sets AmountServiceChargeGSTAmount to zero, so when called from there the total
            // equals the line tax.
            decimal amountGSTTotal = amountGST + recHeader.AmountServiceChargeGSTAmount;
            recHeader.AmountGSTTotal = amountGSTTotal;

            decimal amountLocalGST = amountGST; //Not calculated with a real rate
            recHeader.AmountLocalGST = amountLocalGST;

            decimal amountLocalGSTExclusive = amountGSTExclusive;//Not calculated with a real rate
            recHeader.AmountLocalGSTExclusive = amountLocalGSTExclusive;
            //----- Calculate Amount Goods and Services Tax from details records > ENDS-----

            //----- Calculate Amount Net from details records >STARTS-----
            decimal amountNet = (from csd in recDetail select csd.ItemTotalWithGST).Sum();
            // Net is the sum of each line's ItemTotalWithGST; lines of 106.00 and 50.00 give a net
            // of 156.00.
            recHeader.AmountNet = amountNet;
            //----- Calculate Amount Net from details records > ENDS-----

            //----- Update Others Balance if found some fraction must be deal >STARTS-----
            decimal fOtherBalance = 0m;
            // Other balance is what the tendered amounts leave after change and the rounded bill.
            // For example cash 60.00 plus card 50.00, change 9.98, net 100.00 and cent balance 0
            // give 110.00 - 9.98 - 100.00 = 0.02. The result is negative whenever tender less
            // change falls below net plus cent balance.
            fOtherBalance =
                recHeader.AmountCash +
                recHeader.AmountCard +
                recHeader.AmountOther -
                recHeader.AmountChange -
                (recHeader.AmountNet + recHeader.AmountCentBalance);
            recHeader.AmountOtherBalance = fOtherBalance;
            //----- Update Others Balance if found some fraction must be deal > ENDS-----

            //----- Update E-Invoice Monetary Total from details records >STARTS-----
            recHeader.EInvoiceTotalExcludingTax = (from csd in recDetail select csd.ItemTotalWithoutGST).Sum();
            // Excluding-tax total sums each line's ItemTotalWithoutGST. Including-tax and net
            // totals both equal AmountNet, and discount adds line discounts to the header
            // discount. Payable is net plus cent balance, so a net of 156.00 with a cent balance
            // of 0.02 gives 156.02.
            recHeader.EInvoiceTotalIncludingTax = recHeader.AmountNet;
            recHeader.EInvoiceTotalDiscountValue = recHeader.AmountItemDiscountTotal + recHeader.AmountDiscount;
            recHeader.EInvoiceTotalFeeChargeAmount = 0;
            recHeader.EInvoiceTotalTaxAmount = recHeader.AmountGSTTotal;
            recHeader.EInvoiceTotalNetAmount = recHeader.AmountNet;
            recHeader.EInvoiceRoundingAmount = recHeader.AmountCentBalance;
            recHeader.EInvoiceTotalPayableAmount = recHeader.AmountNet + recHeader.AmountCentBalance;
            //----- Update E-Invoice Monetary Total from details records > ENDS-----

            return recHeader;
        }
        /// <summary>
        /// Adds a failure rule to validateCheck for each tax problem it finds on a line, without
        /// throwing; the caller's Validate call reports them. Lines with an empty AcTaxID are
        /// skipped. Any other ID must exist in AcTax and have TaxType exactly SVT, and the line's
        /// tax amount must agree with its rate.
        /// </summary>
        public void ValidateTaxInRequest(CreateCustomerCashSaleSimple request, CustomerCashSaleSimpleValidator validateCheck)
        {
            // Lines are read from the request directly rather than from the converted copies in
            // Post, so this sees exactly the values the caller sent.
            List<AcCSDSimple> detailRecords = request.CustomerCashSale.DocumentDetails;
            // Remembers whether each AcTaxID exists, so a missing ID repeated across lines hits the
            // AcTax table only once.
            Dictionary<string, bool> taxCache = new Dictionary<string, bool>();

            for (int i = 0; i < detailRecords.Count; i++)
            {
                var record = detailRecords[i];
                string taxID = record.AcTaxID;

                if (string.IsNullOrEmpty(taxID)) continue;

                //Section 1 : Check AcTaxID Exists in AcTax Table
                bool taxExists = false;
                // A cached false means an earlier line already found this ID missing, so the
                // failure is added again without a query. A cached true does not pass this test,
                // so an existing ID is looked up again on every line that uses it.
                if (taxCache.TryGetValue(taxID, out taxExists) && !taxExists)
                {
                    if (!taxExists)
                    {
                        validateCheck.RuleFor(r => r).Custom((r, context) =>
                        {
                            string recordMemberTax = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            string recordErrorTax = $"AcTaxID in detail record No.{i} value do not exist in AcTax. AcTaxID: {taxID}";
                            var failure = new ValidationFailure(recordMemberTax, recordErrorTax, request.CustomerCashSale.DocumentHeader.DocumentNo, "AcTaxID not found.");
                            context.AddFailure(failure);
                        });
                    }
                }
                else
                {
                    // Each command is disposed by its using block once its scalar has been read.
                    using (IDbCommand dbCmdFindTaxID = Db.CreateCommand())
                    {
                        dbCmdFindTaxID.CommandText = "SELECT 1 As Record FROM AcTax WHERE AcTaxID = @AcTaxID";
                        dbCmdFindTaxID.CommandType = CommandType.Text;
                        dbCmdFindTaxID.Parameters.Add(Db.CreateParam("AcTaxID", taxID, typeof(String)));

                        taxExists = dbCmdFindTaxID.ExecuteScalar() != null;
                    }
                    // The result is cached before branching, so later lines with the same missing
                    // ID take the shortcut above.
                    taxCache[taxID] = taxExists;

                    if (!taxExists)
                    {
                        validateCheck.RuleFor(r => r).Custom((r, context) =>
                        {
                            string recordMemberTax = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            string recordErrorTax = $"AcTaxID in detail record No.{i} value do not exist in AcTax. AcTaxID: {taxID}";
                            var failure = new ValidationFailure(recordMemberTax, recordErrorTax, request.CustomerCashSale.DocumentHeader.DocumentNo, "AcTaxID not found.");
                            context.AddFailure(failure);
                        });
                    }
                    else
                    {
                        //Section 2 : Check AcTax.TaxType = "SVT.
                        string taxType = string.Empty;
                        using (IDbCommand dbCmdFindTaxTypeViaTaxID = Db.CreateCommand())
                        {
                            // The type comparison is case-sensitive: a TaxType of svt, or an empty
                            // value, is refused like any other non-SVT type.
                            dbCmdFindTaxTypeViaTaxID.CommandText = "SELECT TaxType As TaxType FROM AcTax WHERE AcTaxID = @AcTaxID";
                            dbCmdFindTaxTypeViaTaxID.CommandType = CommandType.Text;
                            dbCmdFindTaxTypeViaTaxID.Parameters.Add(Db.CreateParam("AcTaxID", taxID, typeof(String)));
                            taxType = dbCmdFindTaxTypeViaTaxID.ExecuteScalar().ToString();
                        }

                        if (string.IsNullOrEmpty(taxType) || !taxType.Equals("SVT"))
                        {
                            //If the detail record record with TaxID exist but not belongs to 'Service Tax Type', Immediate not allow to continue.
                            validateCheck.RuleFor(r => r).Custom((r, context) =>
                            {
                                string recordMemberTaxType = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                string recordErrorTaxType = $"AcTaxID in detail record No.{i} value is not 'Service Tax' Tax Type. AcTaxID: {taxID}. Not allow to proceed.";
                                var failure = new ValidationFailure(recordMemberTaxType, recordErrorTaxType, request.CustomerCashSale.DocumentHeader.DocumentNo, "AcTaxID not ServiceTax.");
                                context.AddFailure(failure);
                            });
                        }
                        else
                        {
                            //Section 3 : Check Detail record if alway have ItemGSTAmount > 0 if AcTaxID is not 0
                            var query = Db.From<AcTaxEffectiveAs>().Join<AcTax>((Tax, Eff) => Tax.AcTaxID == Eff.AcTaxID && Tax.AcTaxID == taxID);
                            var results = Db.Select(query).FirstOrDefault();

                            if (results != null)
                            {
                                decimal taxPercent = results.TaxPercent;
                                decimal itemGstAmount = record.ItemGSTAmount;
                                // Rate and amount must agree: a positive rate needs a positive
                                // line tax amount, and a zero rate needs a line tax amount of
                                // exactly zero. For example 6% with ItemGSTAmount 0 fails, 0% with
                                // 1.20 fails, and 6% with 6.00 passes. A negative rate matches
                                // neither branch and is not checked.
                                if (taxPercent > 0 && itemGstAmount <= 0)
                                {
                                    validateCheck.RuleFor(r => r).Custom((r, context) =>
                                    {
                                        string recordMemberTaxItemGSTAmount = context.ParentContext.PropertyChain.BuildPropertyName("ItemTotalWithTax");
                                        string recordErrorTaxItemGSTAmount = $"Detail record No.{i} TaxID: {taxPercent}% have tax percent, but 'ItemTotalWithTax' is not more than 'ItemTotalPrice'";
                                        var failure = new ValidationFailure(recordMemberTaxItemGSTAmount, recordErrorTaxItemGSTAmount, request.CustomerCashSale.DocumentHeader.DocumentNo, "TaxID have no tax percent but has tax amount.");
                                        context.AddFailure(failure);
                                    });
                                }
                                else if (taxPercent == 0 && itemGstAmount != 0)
                                {
                                    validateCheck.RuleFor(r => r).Custom((r, context) =>
                                    {
                                        string recordMemberTaxItemGSTAmount = context.ParentContext.PropertyChain.BuildPropertyName("ItemTotalWithTax");
                                        string recordErrorTaxItemGSTAmount = $"Detail record No.{i} TaxID: {taxID} have no tax percent ({taxPercent}%), but 'ItemTotalWithTax' is same as 'ItemTotalPrice'";
                                        var failure = new ValidationFailure(recordMemberTaxItemGSTAmount, recordErrorTaxItemGSTAmount, request.CustomerCashSale.DocumentHeader.DocumentNo, "TaxID has tax percent but has no tax amount.");
                                        context.AddFailure(failure);
                                    });
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Finds the posting account for a tax ID within one company. It uses the company's tax
        /// mapping row for that ID, joined to the chart of accounts on both account number and
        /// company, and to AcTax. The first row's AccountNo is returned. With no row it throws a
        /// DataException naming the tax ID, which Post does not catch.
        /// </summary>
        private string GetTaxAccountNoByAcTaxID(string acTaxID, string acCompanyID)
        {
            var query = Db.From<AcCompanyTaxAs>()
                .Join<AcAccountChart>((taxAs1, chart) => taxAs1.AccountNo == chart.AccountNo
                                                         && taxAs1.AcCompanyID == chart.AcCompanyID)
                .Join<AcTax>((taxAs2, AcTax) => taxAs2.AcTaxID == AcTax.AcTaxID)
                .Where(taxAs3 => taxAs3.AcTaxID == acTaxID
                                 && taxAs3.AcCompanyID == acCompanyID);

            var results = Db.Select(query);
            var firstOrDefault = results.FirstOrDefault();

            if (firstOrDefault == null)
            {
                throw new DataException("AcTaxID('" + acTaxID + "') is not found in AcCompanyTaxAs table.");
            }
            else
            {
                return firstOrDefault.AccountNo;
            }
        }
        #endregion
    }
}
