/*
 * Creates a confirmed customer cash sale from a simplified web request and then runs its posting
 * steps. The Post handler first validates the request. It then checks that the document number is
 * unused and that the location, customer, salesman and cashier exist. Next it maps the simple
 * header, detail, payment and Mifare rows onto full AcCSM, AcCSD, AcCSMPayment and AcCSDMifare
 * records, filling account, tax and e-invoice fields from company, customer, stock and tax master
 * data. One CustomerCashSaleSimpleValidator instance is shared through the whole call: each
 * problem adds an always-failing rule to it, and the next Validate call turns the collected rules
 * into a thrown exception. Records are saved in one transaction, a fixed sequence of posting
 * procedures runs after the commit, and the stored document is read back as the response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using ServiceStack.Auth;
using ServiceStack.Data;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.Logging;
using ServiceStack.OrmLite;
using System.Data;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SmartAccLibrary;
using SelreVik.ServiceInterface.lib;
using SelreVik.ServiceInterface.Helpers;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack rejects callers without an authenticated session before any handler in this
    /// service runs.
    /// </summary>
    [Authenticate]
    public class CustomerCashSalesSimpleService : Service
    {
        /// <summary>
        /// Used below as the maximum length of a Mifare card number, so card IDs longer than 20
        /// characters are rejected.
        /// </summary>
        private const int PageCount = 20;

        /// <summary>
        /// Callers also need the named permission. The steps are shape validation, existence and
        /// tally checks, tax checks, record mapping with per-row master lookups, recalculation,
        /// transactional save, posting procedures and read-back. Everything before the transaction
        /// only reads from the database, so any failure up to that point leaves no data written.
        /// </summary>
        [RequiredPermission("CustomerCashSale-Transaction.ADD")]
        public object Post(CreateCustomerCashSaleSimple request)
        {
            // The first pass checks only the submitted cash sale object with the add validator. It
            // throws straight away, so none of the database lookups below run for a request that
            // fails it.
            CustomerCashSaleSimple_Add_Validator validateCheckAdd = new CustomerCashSaleSimple_Add_Validator();
            ValidationResult validateResult = new ValidationResult();

            validateResult = validateCheckAdd.Validate(request.CustomerCashSale);

            if (!validateResult.IsValid)
            {
                throw validateResult.ToException();
            }

            // This validator collects every database-derived failure for the rest of the method.
            // Rules are added with RuleFor(...).Custom, and each added rule reports a failure
            // unconditionally, so the first Validate call after any addition throws. Rules
            // accumulate on the instance, so each later Validate call re-runs all the rules added
            // before it.
            CustomerCashSaleSimpleValidator validateCheck = new CustomerCashSaleSimpleValidator();

            // ConvertTo copies matching properties into the simple DTO types. The detail and
            // payment lists drive the totals, the lookups and the loops below.
            AcCSMSimple docHeader = request.CustomerCashSale.DocumentHeader.ConvertTo<AcCSMSimple>();     // Convert Header
            List<AcCSDSimple> detRows = request.CustomerCashSale.DocumentDetails.ConvertTo<List<AcCSDSimple>>();            // Convert Details
            List<AcCSMPaymentSimple> detPayments = request.CustomerCashSale.DocumentPaymentDetails.ConvertTo<List<AcCSMPaymentSimple>>();   // Convert Payments


            // These are the records actually written; they are filled in step by step and only
            // reach the database inside the transaction near the end.
            AcCSM recHeader = new AcCSM();
            List<AcCSD> recDetail = new List<AcCSD>();
            List<AcCSMPayment> recPayment = new List<AcCSMPayment>();
            List<AcCSDMifare> recDetailMifare = new List<AcCSDMifare>();

            #region Check exist

            // The document number must not be in use already. ExecuteScalar returns null when the
            // SELECT finds no row, so a non-null result means a duplicate.
            IDbCommand dbCmdCheckDocument = Db.CreateCommand();
            dbCmdCheckDocument.CommandText = "SELECT 1 As Record FROM AcCSM WHERE DocumentNo = @DocumentNo";
            dbCmdCheckDocument.CommandType = CommandType.Text;
            dbCmdCheckDocument.Parameters.Add(this.Db.CreateParam("DocumentNo", docHeader.DocumentNo, typeof(string)));
            object recExistDocument = dbCmdCheckDocument.ExecuteScalar();
            // The rule is only registered here. It is evaluated together with the other existence,
            // tally and tax checks at the single Validate call after ValidateTaxInRequest, so one
            // error response can report several problems at once.
            if (recExistDocument != null)
            {
                validateCheck.RuleFor(r => r).Custom((r, context) => {
                    var failureCode = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var failureMessage = $"Record already exists. Cash Sale Number: {docHeader.DocumentNo}";
                    var validationFailure = new ValidationFailure(failureCode, failureMessage, docHeader.DocumentNo, "RecordExists");
                    context.AddFailure(validationFailure);
                });
            }

            // The location must exist, and its company is read from the same table further down.
            IDbCommand dbCmdCheckLocation = Db.CreateCommand();
            dbCmdCheckLocation.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmdCheckLocation.CommandType = CommandType.Text;
            dbCmdCheckLocation.Parameters.Add(this.Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string)));
            object recExistLocation = dbCmdCheckLocation.ExecuteScalar();
            if (recExistLocation == null)
            {
                validateCheck.RuleFor(r => r).Custom((r, context) => {
                    var failureCode = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var failureMessage = $"Location not exists. Location ID: {docHeader.AcLocationID}";
                    var validationFailure = new ValidationFailure(failureCode, failureMessage, docHeader.DocumentNo, "RecordNotExists");
                    context.AddFailure(validationFailure);
                });
            }

            // The customer must exist, because the customer record is read again later through the
            // e-invoice helper for buyer details, currency and the fallback flow choice.
            IDbCommand dbCmdCheckCustomer = Db.CreateCommand();
            dbCmdCheckCustomer.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            dbCmdCheckCustomer.CommandType = CommandType.Text;
            dbCmdCheckCustomer.Parameters.Add(this.Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, typeof(string)));
            object recExistCustomer = dbCmdCheckCustomer.ExecuteScalar();
            if (recExistCustomer == null)
            {
                validateCheck.RuleFor(r => r).Custom((r, context) => {
                    var failureCode = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var failureMessage = $"Customer not exists. Customer ID: {docHeader.AcCustomerID}";
                    var validationFailure = new ValidationFailure(failureCode, failureMessage, docHeader.DocumentNo, "RecordNotExists");
                    context.AddFailure(validationFailure);
                });
            }

            IDbCommand dbCmdCheckSalesman = Db.CreateCommand();
            dbCmdCheckSalesman.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
            dbCmdCheckSalesman.CommandType = CommandType.Text;
            dbCmdCheckSalesman.Parameters.Add(this.Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID, typeof(string)));
            object recExistSalesman = dbCmdCheckSalesman.ExecuteScalar();
            if (recExistSalesman == null)
            {
                validateCheck.RuleFor(r => r).Custom((r, context) => {
                    var failureCode = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var failureMessage = $"Salesman not exists. Salesman ID: {docHeader.AcSalesmanID}";
                    var validationFailure = new ValidationFailure(failureCode, failureMessage, docHeader.DocumentNo, "RecordNotExists");
                    context.AddFailure(validationFailure);
                });
            }

            // The cashier is matched on AcPersonal.Code rather than on an ID column.
            IDbCommand dbCmdCheckCashier = Db.CreateCommand();
            dbCmdCheckCashier.CommandText = "SELECT 1 As Record FROM AcPersonal WHERE Code = @AcPersonalID";
            dbCmdCheckCashier.CommandType = CommandType.Text;
            dbCmdCheckCashier.Parameters.Add(this.Db.CreateParam("AcPersonalID", docHeader.AcPersonalID, typeof(string)));
            object recExistCashier = dbCmdCheckCashier.ExecuteScalar();
            if (recExistCashier == null)
            {
                validateCheck.RuleFor(r => r).Custom((r, context) => {
                    var failureCode = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var failureMessage = $"Cashier not exists. Cashier ID: {docHeader.AcPersonalID}";
                    var validationFailure = new ValidationFailure(failureCode, failureMessage, docHeader.DocumentNo, "RecordNotExists");
                    context.AddFailure(validationFailure);
                });
            }

            // Check if Payment match with BILL AMOUNT
            decimal fTotalPaidAmount = 0;
            // The bill is AmountNet plus AmountCentBalance exactly as the client sent them.
            // Example: 30.00 cash plus 20.00 card gives 50.00, and AmountNet 49.98 with
            // AmountCentBalance 0.02 gives 50.00, so the request passes. Paying 29.00 cash plus
            // 20.00 card gives 49.00, which fails. Overpaying is not rejected here. The stored
            // AmountNet is recomputed from the details later, so this check relies on the client's
            // figure.
            decimal fTotalBillAmount = 0;

            fTotalPaidAmount = detPayments.Sum(x => x.Amount);
            fTotalBillAmount = docHeader.AmountNet + docHeader.AmountCentBalance;

            if (fTotalPaidAmount < fTotalBillAmount)
            {
                validateCheck.RuleFor(r => r).Custom((r, context) => {
                    var failureCode = context.ParentContext.PropertyChain.BuildPropertyName("IsPaymentTally");
                    var failureMessage = $"Payment Amount {fTotalPaidAmount:n2} cannot less than Bill Amount {fTotalBillAmount:n2}";
                    var validationFailure = new ValidationFailure(failureCode, failureMessage, docHeader.DocumentNo, "PaymentNotTally");
                    context.AddFailure(validationFailure);
                });
            }

            // Adds tax-related rules to the same validator; the Validate call that follows
            // evaluates them.
            ValidateTaxInRequest(request, validateCheck);

            // This is the single evaluation point for document uniqueness, master-record
            // existence, payment tally and tax rules, so any of these failures stops the request
            // before anything is written.
            validateResult = validateCheck.Validate(request.CustomerCashSale);
            if (!validateResult.IsValid)
            {
                throw validateResult.ToException();
            }
            #endregion

            #region Determine Record Details
            // The company is derived from the location rather than taken from the request; an
            // unknown location has already been rejected above.
            var dbParam_LOCCode = this.Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: System.Data.DbType.String);
            
            var strAcCompanyID = this.Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { dbParam_LOCCode });
            
            var modifier = "WEB API";
            List<AcCompanySystemSetting> recAcCompCOASetup = null;
            var dbParam_ACCompany = this.Db.CreateParam("AcCompanyID", strAcCompanyID, dbType: System.Data.DbType.String);
            // Loads the company-level default accounts, department, job and the consolidation day
            // offset. Only element [0] is ever read, so the code expects a settings row for this
            // company.
            recAcCompCOASetup = this.Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AccountNoBankCharge, AccountNoServiceCharge, AccountNoRoundCent, AccountNoOtherBalance, AccountNoSalesCashCollect, AccountNoServiceChargeGST, AcAccountDepartmentID, AcAccountJobID, AccountNoPurchase, EInvoiceMYSConsolidateByDaysAfterMonth FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { dbParam_ACCompany });

            List<AcCustomer> AcCustomerParamsList = null;
            var dbParam_ACCustomer = this.Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, dbType: System.Data.DbType.String);
            AcCustomerParamsList = this.Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new[] { dbParam_ACCustomer });

            #region Set Header
            recHeader.DocumentNo = docHeader.DocumentNo;
            recHeader.AcCompanyID = strAcCompanyID;
            recHeader.AcLocationID = docHeader.AcLocationID;
            recHeader.AcTerminalID = docHeader.AcTerminalID;
            recHeader.AcCustomerID = docHeader.AcCustomerID;
            recHeader.AcSalesmanID = docHeader.AcSalesmanID;
            // Only the date part is stored here, while DocumentTime carries the time of day.
            recHeader.DocumentDate = docHeader.DocumentDate.Date;       // Fix to date
            recHeader.DocumentTime = docHeader.DocumentTime;
            // The document is stored with status "C" straight away; this service has no separate
            // draft or confirm step.
            recHeader.DocumentStatus = "C";
            recHeader.AcPersonalID = docHeader.AcPersonalID;
            recHeader.DocumentRemark = docHeader.DocumentRemark;
            recHeader.TableNo = "";
            recHeader.PaxCount = 1;

            // Payment credit from contra values
            recHeader.AmountCash = detPayments.Where(x => x.PaymentType == "CASH").Sum(x => x.Amount);
            recHeader.AmountCard = detPayments.Where(x => x.PaymentType == "CARD").Sum(x => x.Amount);
            recHeader.AmountOther = detPayments.Where(x => x.PaymentType != "CASH" && x.PaymentType != "CARD").Sum(x => x.Amount);
            recHeader.AmountChange = docHeader.AmountChange;
            // AmountGross and AmountItemAmountTotal further down both sum the lines'
            // ItemTotalPrice as sent.
            recHeader.AmountGross = detRows.Sum(item => item.ItemTotalPrice);

            // Forced ZERO values
            recHeader.AmountDiscount = 0;
            // This service never sets header-level discount, government tax, service charge or
            // bank charge. They stay at zero, and the recalculation later adds this zero
            // AmountDiscount into the e-invoice discount total.
            recHeader.AmountGovernmentTax = 0;
            recHeader.AmountServiceCharge = 0;
            recHeader.AmountBankCharge = 0;

            // Continue with normal directive
            recHeader.AmountCentBalance = docHeader.AmountCentBalance;
            recHeader.AcDiscountCode = "";
            recHeader.DiscountReason = "";
            recHeader.RefundReceiptNo = "";
            // All create and edit audit fields use the fixed modifier "WEB API" and the server's
            // local clock.
            recHeader.CreateBy = modifier;
            recHeader.CreateDate = DateTime.Now;
            recHeader.EditBy = modifier;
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
            // The item discount total sums the request's ItemDiscountAmount. The recalculation
            // later reuses it as the e-invoice total discount value.
            recHeader.AmountItemAmountTotal = detRows.Sum(item => item.ItemTotalPrice);
            recHeader.AmountItemDiscountTotal = detRows.Sum(item => item.ItemDiscountAmount);
            recHeader.AmountGSTTotal = 0;
            // Department, job and header posting accounts are copied from the company settings
            // row; per-line accounts are chosen separately in the detail loop.
            recHeader.AcAccountDepartmentID = recAcCompCOASetup[0].AcAccountDepartmentID;
            recHeader.AcAccountJobID = recAcCompCOASetup[0].AcAccountJobID;
            recHeader.AccountNoBankCharge = recAcCompCOASetup[0].AccountNoBankCharge;
            recHeader.AccountNoServiceCharge = recAcCompCOASetup[0].AccountNoServiceCharge;
            recHeader.AccountNoDiscount = recAcCompCOASetup[0].AccountNoSalesDiscount;
            recHeader.AccountNoTax = recAcCompCOASetup[0].AccountNoSalesTax;
            recHeader.AccountNoRoundCent = recAcCompCOASetup[0].AccountNoRoundCent;
            recHeader.AccountNoOtherBalance = recAcCompCOASetup[0].AccountNoOtherBalance;
            recHeader.AccountNoSalesCashCollect = recAcCompCOASetup[0].AccountNoSalesCashCollect;
            recHeader.AccountNoServiceChargeGST = recAcCompCOASetup[0].AccountNoServiceChargeGST;

            // Added 2019-08-07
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

            // Forced VALUE
            recHeader.IsRoundCent = "Y";
            recHeader.ExportDeclarationNumber = "";
            recHeader.AcDocumentChannelID = "";
            recHeader.AcDocumentChannelOrderID = "";

            // Added 2021-09-08 for SVT
            bool isExistSVTDetail = detRows.Any(csd => !string.IsNullOrEmpty(csd.AcTaxID));
            // SVT is switched on for the whole document as soon as any line carries a tax ID, and
            // this flag is also passed to each line's calculator. SLT is always off.
            recHeader.IsEnableSVT = isExistSVTDetail ? "Y" : "N";
            recHeader.IsEnableSLT = "N";

            // Added 2022-08-09 for SST exemption cert number
            recHeader.SSTExemptionCertNumber = "";

            // Cash Sales
            recHeader.AcShippingMethodID = "";

            #endregion

            #region Set Header Backup
            // The helper works on the same connection. It supplies the e-invoice on/off decision,
            // the company and customer records and the e-invoice metadata used below.
            var eInvoiceHelper = new EInvoiceMYSHelper(Db);

            // Whether e-invoicing applies is decided from the company and the document date. The
            // result drives both the Y/N flag and whether the consolidation dates are set.
            bool isEnableEInvoice = eInvoiceHelper.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, strAcCompanyID);
            AcCompanySystemSetting recComSystemSetting = eInvoiceHelper.GetCompanySystemSetting(strAcCompanyID);
            AcCompany recCompany = eInvoiceHelper.GetAcCompany(strAcCompanyID);
            // recCustomer is used for buyer data, currency and the fallback flow, which is why the
            // customer existence check above has to pass first.
            AcCustomer recCustomer = eInvoiceHelper.GetAcCustomer(docHeader.AcCustomerID);

            #region Header: Mydocument / ReadyToSubmit
            // When this is false, buyer e-invoice fields come only from the customer record. When
            // it is true, each field comes from the request if given and otherwise from the
            // customer record.
            bool isBuyerUpdate = docHeader.IsUseTransactionBuyerElement;

            recHeader.IsEnableEInvoiceMYS = eInvoiceHelper.BooleanToStringYN(isEnableEInvoice);
            // A cash sale created here is never itself marked as a consolidated e-invoice; it only
            // gets the consolidation eligibility window set below.
            recHeader.IsConsolidatedEInvoice = "N";
            recHeader.EInvoiceDocumentNumber_Consolidated = string.Empty;

            // Mydocument flag
            if (docHeader.AcEInvoiceDocumentFlowID == "Open")
            {
                // The flow is taken from the request when it is exactly one of three recognised
                // strings, and each one maps to a fixed document type and document tax type. Any
                // other value, including null, empty or a differently cased string, falls to the
                // customer-based choice below.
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
                recHeader.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else
            {
                // With no usable flow in the request, a customer whose EInvoiceIsNotApplicable is
                // "Y" gets Not Applicable. Every other customer, including one with a null flag,
                // gets Ready to Submit.
                if(recCustomer.EInvoiceIsNotApplicable == "Y")
                {
                    recHeader.AcEInvoiceDocumentFlowID = "Not Applicable";
                    recHeader.AcEInvoiceDocumentTypeID = "NA";
                    recHeader.AcEInvoiceItemTaxTypeID_Document = string.Empty;
                }
                else
                {
                    recHeader.AcEInvoiceDocumentFlowID = "Ready to Submit";
                    recHeader.AcEInvoiceDocumentTypeID = "01";
                    recHeader.AcEInvoiceItemTaxTypeID_Document = "06";
                }
                
            }
            #endregion

            #region Header: Consolidate Dates
            // Consolidation dates are only set when e-invoicing is enabled for the document date;
            // otherwise these header fields keep the defaults of a new AcCSM.
            if (isEnableEInvoice)
            {
                DateTime docDate = docHeader.DocumentDate.Date;

                // AddMonths carries a December date into January of the next year. For a document
                // dated the 15th of a month, eligible-from is that 15th and eligible-to is the 7th
                // of the following month. The scheduled date is the following month's 1st plus
                // (EInvoiceMYSConsolidateByDaysAfterMonth - 1) days, so a setting of 5 gives the
                // 5th and a setting of 0 gives the last day of the document's own month.
                var firstDayOfNextMonth = new DateTime(docDate.AddMonths(1).Year, docDate.AddMonths(1).Month, 1);
                DateTime consolidatedEInvoiceEligibleSubmitDateFrom = docDate;                              
                DateTime consolidatedEInvoiceEligibleSubmitDateTo = new DateTime(firstDayOfNextMonth.Year, firstDayOfNextMonth.Month, 7);
                DateTime consolidatedEInvoiceScheduledSubmitDate = firstDayOfNextMonth.AddDays(recAcCompCOASetup[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);

                recHeader.ConsolidatedEInvoiceEligibleSubmitDateFrom = consolidatedEInvoiceEligibleSubmitDateFrom;
                recHeader.ConsolidatedEInvoiceEligibleSubmitDateTo = consolidatedEInvoiceEligibleSubmitDateTo;
                recHeader.ConsolidatedEInvoiceScheduledSubmitDate = consolidatedEInvoiceScheduledSubmitDate;
            }
            #endregion

            #region Header: Supplier data
            // Supplier fields are copied unchanged from the company record, with no defaults for
            // empty values.
            recHeader.EInvoiceRegName_Supplier = recCompany.EInvoiceRegName;
            recHeader.EInvoiceRegTIN_Supplier = recCompany.EInvoiceRegTIN;
            recHeader.EInvoiceRegNumber_Supplier = recCompany.EInvoiceRegNumber;
            recHeader.EInvoiceSupplierIsMalaysian = recCompany.EInvoiceIsMalaysian;
            recHeader.EInvoiceSupplierRegType = recCompany.EInvoiceRegType;
            recHeader.EInvoiceSupplierRegNumber_NRIC = recCompany.EInvoiceRegNumber_NRIC;
            recHeader.EInvoiceSupplierRegNumber_PASSPORT = recCompany.EInvoiceRegNumber_PASSPORT;
            recHeader.EInvoiceSupplierRegNumber_BRN = recCompany.EInvoiceRegNumber_BRN;
            recHeader.EInvoiceSupplierRegNumber_ARMY = recCompany.EInvoiceRegNumber_ARMY;
            recHeader.EInvoiceRegSSTNumber_Supplier = recCompany.EInvoiceRegSSTNumber;
            recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = recCompany.EInvoiceRegTourismTaxRegNumber;
            recHeader.EInvoiceRegEmail_Supplier = recCompany.EInvoiceRegEmail;
            recHeader.AcEInvoiceSupplierMSICID_Supplier = recCompany.AcEInvoiceSupplierMSICID;
            recHeader.EInvoiceRegBusinessActivityDescription_Supplier = recCompany.EInvoiceRegBusinessActivityDescription;
            recHeader.EInvoiceAddressLine0_Supplier = recCompany.EInvoiceAddressLine0;
            recHeader.EInvoiceAddressLine1_Supplier = recCompany.EInvoiceAddressLine1;
            recHeader.EInvoiceAddressLine2_Supplier = recCompany.EInvoiceAddressLine2;
            recHeader.EInvoiceAddressPostalZone_Supplier = recCompany.EInvoiceAddressPostalZone;
            recHeader.EInvoiceAddressCityName_Supplier = recCompany.EInvoiceAddressCityName;
            recHeader.AcEInvoiceAddressStateID_Supplier = recCompany.AcEInvoiceAddressStateID;
            recHeader.AcEInvoiceAddressCountryID_Supplier = recCompany.AcEInvoiceAddressCountryID;
            recHeader.EInvoiceRegContactNumber_Supplier = recCompany.EInvoiceRegContactNumber;
            #endregion

            #region Header: Buyer data
            if (!isBuyerUpdate)
            {
                // This is the customer-only branch. Empty TIN, SST number, email, postal zone,
                // city, state and country values are replaced with fixed defaults, while the name,
                // registration number, IsMalaysian, RegType and address lines are copied as they
                // are.
                recHeader.EInvoiceRegName_Buyer = recCustomer.EInvoiceRegName;

                recHeader.EInvoiceRegTIN_Buyer = recCustomer.EInvoiceRegTIN;
                if(string.IsNullOrEmpty(recHeader.EInvoiceRegTIN_Buyer))
                {
                    recHeader.EInvoiceRegTIN_Buyer = "EI00000000010";
                }

                recHeader.EInvoiceRegNumber_Buyer = recCustomer.EInvoiceRegNumber;
                recHeader.EInvoiceBuyerIsMalaysian = recCustomer.EInvoiceIsMalaysian;
                recHeader.EInvoiceBuyerRegType = recCustomer.EInvoiceRegType;

                // Only the registration-number column that matches the buyer's type is filled.
                // When the customer's type-specific number is empty, the general EInvoiceRegNumber
                // is used instead. A type other than NRIC, BRN, PASSPORT or ARMY, or an empty
                // type, leaves all four columns unset in this branch.
                if (recHeader.EInvoiceBuyerRegType == "NRIC")
                {
                    recHeader.EInvoiceBuyerRegNumber_NRIC = recCustomer.EInvoiceRegNumber_NRIC;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerRegNumber_NRIC))
                    {
                        recHeader.EInvoiceBuyerRegNumber_NRIC = recHeader.EInvoiceRegNumber_Buyer;
                    }
                }
                else if (recHeader.EInvoiceBuyerRegType == "BRN")
                {
                    recHeader.EInvoiceBuyerRegNumber_BRN = recCustomer.EInvoiceRegNumber_BRN;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerRegNumber_BRN))
                    {
                        recHeader.EInvoiceBuyerRegNumber_BRN = recHeader.EInvoiceRegNumber_Buyer;
                    }
                }
                else if (recHeader.EInvoiceBuyerRegType == "PASSPORT")
                {
                    recHeader.EInvoiceBuyerRegNumber_PASSPORT = recCustomer.EInvoiceRegNumber_PASSPORT;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerRegNumber_PASSPORT))
                    {
                        recHeader.EInvoiceBuyerRegNumber_PASSPORT = recHeader.EInvoiceRegNumber_Buyer;
                    }
                }
                else if (recHeader.EInvoiceBuyerRegType == "ARMY")
                {
                    recHeader.EInvoiceBuyerRegNumber_ARMY = recCustomer.EInvoiceRegNumber_ARMY;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerRegNumber_ARMY))
                    {
                        recHeader.EInvoiceBuyerRegNumber_ARMY = recHeader.EInvoiceRegNumber_Buyer;
                    }
                }

                recHeader.EInvoiceRegSSTNumber_Buyer = recCustomer.EInvoiceRegSSTNumber;
                if(string.IsNullOrEmpty(recHeader.EInvoiceRegSSTNumber_Buyer))
                {
                    recHeader.EInvoiceRegSSTNumber_Buyer = "NA";
                }

                recHeader.EInvoiceRegEmail_Buyer = recCustomer.EInvoiceRegEmail;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegEmail_Buyer))
                {
                    recHeader.EInvoiceRegEmail_Buyer = "NA";
                }

                recHeader.EInvoiceAddressLine0_Buyer = recCustomer.EInvoiceAddressLine0;
                recHeader.EInvoiceAddressLine1_Buyer = recCustomer.EInvoiceAddressLine1;
                recHeader.EInvoiceAddressLine2_Buyer = recCustomer.EInvoiceAddressLine2;

                recHeader.EInvoiceAddressPostalZone_Buyer = recCustomer.EInvoiceAddressPostalZone;
                if(string.IsNullOrEmpty(recHeader.EInvoiceAddressPostalZone_Buyer))
                {
                    recHeader.EInvoiceAddressPostalZone_Buyer = "NA";
                }

                recHeader.EInvoiceAddressCityName_Buyer = recCustomer.EInvoiceAddressCityName;
                if (string.IsNullOrEmpty(recHeader.EInvoiceAddressCityName_Buyer))
                {
                    recHeader.EInvoiceAddressCityName_Buyer = "NA";
                }

                recHeader.AcEInvoiceAddressStateID_Buyer = recCustomer.AcEInvoiceAddressStateID;
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceAddressStateID_Buyer))
                {
                    recHeader.AcEInvoiceAddressStateID_Buyer = "17";
                }

                recHeader.AcEInvoiceAddressCountryID_Buyer = recCustomer.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceAddressCountryID_Buyer))
                {
                    recHeader.AcEInvoiceAddressCountryID_Buyer = "MYS";
                }

                // The contact number is passed through
                // ContactNumberSanitizerHelper.SanitizePhone20 with a fallback string, and the
                // request-override branch uses the same call.
                recHeader.EInvoiceRegContactNumber_Buyer = ContactNumberSanitizerHelper.SanitizePhone20(recCustomer.EInvoiceRegContactNumber, "0000000000");
            }
            else
            {
                #region isBuyerUpdate

                // Override rule for this branch: a request field that is null falls back to the
                // customer record, but an empty string is kept as sent. Where a default exists,
                // the empty check that follows then replaces it. So sending "" for the TIN stores
                // the fixed TIN default, while sending null uses the customer's TIN, which is
                // itself defaulted if empty.
                if (docHeader.EInvoiceRegName_Buyer != null)
                {
                    recHeader.EInvoiceRegName_Buyer = docHeader.EInvoiceRegName_Buyer;
                }
                else
                {
                    recHeader.EInvoiceRegName_Buyer = recCustomer.EInvoiceRegName;
                }

                if (docHeader.EInvoiceRegTIN_Buyer != null)
                {
                    recHeader.EInvoiceRegTIN_Buyer = docHeader.EInvoiceRegTIN_Buyer;
                }
                else
                {
                    recHeader.EInvoiceRegTIN_Buyer = recCustomer.EInvoiceRegTIN;
                }
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegTIN_Buyer))
                {
                    recHeader.EInvoiceRegTIN_Buyer = "EI00000000010";
                }

                if (docHeader.EInvoiceRegNumber_Buyer != null)
                {
                    recHeader.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer;
                }
                else
                {
                    recHeader.EInvoiceRegNumber_Buyer = recCustomer.EInvoiceRegNumber;
                }

                // Only this branch gives IsMalaysian and RegType defaults ("Y" and "NRIC"); the
                // customer-only branch stores them empty if the customer has none.
                if (docHeader.EInvoiceBuyerIsMalaysian != null)
                {
                    recHeader.EInvoiceBuyerIsMalaysian = docHeader.EInvoiceBuyerIsMalaysian;
                }
                else
                {
                    recHeader.EInvoiceBuyerIsMalaysian = recCustomer.EInvoiceIsMalaysian;
                }
                if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerIsMalaysian))
                {
                    recHeader.EInvoiceBuyerIsMalaysian = "Y";
                }

                if (docHeader.EInvoiceBuyerRegType != null)
                {
                    recHeader.EInvoiceBuyerRegType = docHeader.EInvoiceBuyerRegType;
                }
                else
                {
                    recHeader.EInvoiceBuyerRegType = recCustomer.EInvoiceRegType;
                }
                if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerRegType))
                {
                    recHeader.EInvoiceBuyerRegType = "NRIC";
                }

                if (docHeader.EInvoiceRegNumber_Buyer != null)
                {
                    recHeader.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer;
                }
                else
                {
                    recHeader.EInvoiceRegNumber_Buyer = recCustomer.EInvoiceRegNumber;
                }

                // Unlike the customer-only branch, the type-specific column here always receives
                // the general registration number and never the customer's type-specific value.
                // Because RegType defaults to NRIC, one column is filled unless the type is an
                // unrecognised non-empty value.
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
                    recHeader.EInvoiceRegSSTNumber_Buyer = recCustomer.EInvoiceRegSSTNumber;
                }
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegSSTNumber_Buyer))
                {
                    recHeader.EInvoiceRegSSTNumber_Buyer = "NA";
                }


                if (docHeader.EInvoiceRegEmail_Buyer != null)
                {
                    recHeader.EInvoiceRegEmail_Buyer = docHeader.EInvoiceRegEmail_Buyer;
                }
                else
                {
                    recHeader.EInvoiceRegEmail_Buyer = recCustomer.EInvoiceRegEmail;
                }
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegEmail_Buyer))
                {
                    recHeader.EInvoiceRegEmail_Buyer = "NA";
                }

                if (docHeader.EInvoiceAddressLine0_Buyer != null)
                {
                    recHeader.EInvoiceAddressLine0_Buyer = docHeader.EInvoiceAddressLine0_Buyer;
                    recHeader.EInvoiceAddressLine1_Buyer = docHeader.EInvoiceAddressLine1_Buyer;
                    recHeader.EInvoiceAddressLine2_Buyer = docHeader.EInvoiceAddressLine2_Buyer;
                }
                else
                {
                    recHeader.EInvoiceAddressLine0_Buyer = recCustomer.EInvoiceAddressLine0;
                    recHeader.EInvoiceAddressLine1_Buyer = recCustomer.EInvoiceAddressLine1;
                    recHeader.EInvoiceAddressLine2_Buyer = recCustomer.EInvoiceAddressLine2;
                }

                if (docHeader.EInvoiceAddressPostalZone_Buyer != null)
                {
                    recHeader.EInvoiceAddressPostalZone_Buyer = docHeader.EInvoiceAddressPostalZone_Buyer;
                }
                else
                {
                    recHeader.EInvoiceAddressPostalZone_Buyer = recCustomer.EInvoiceAddressPostalZone;
                }
                if (string.IsNullOrEmpty(recHeader.EInvoiceAddressPostalZone_Buyer))
                {
                    recHeader.EInvoiceAddressPostalZone_Buyer = "NA";
                }

                if (docHeader.EInvoiceAddressCityName_Buyer != null)
                {
                    recHeader.EInvoiceAddressCityName_Buyer = docHeader.EInvoiceAddressCityName_Buyer;
                }
                else
                {
                    recHeader.EInvoiceAddressCityName_Buyer = recCustomer.EInvoiceAddressCityName;
                }
                if (string.IsNullOrEmpty(recHeader.EInvoiceAddressCityName_Buyer))
                {
                    recHeader.EInvoiceAddressCityName_Buyer = "NA";
                }

                if (docHeader.AcEInvoiceAddressStateID_Buyer != null)
                {
                    recHeader.AcEInvoiceAddressStateID_Buyer = docHeader.AcEInvoiceAddressStateID_Buyer;
                }
                else
                {
                    recHeader.AcEInvoiceAddressStateID_Buyer = recCustomer.AcEInvoiceAddressStateID;
                }
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceAddressStateID_Buyer))
                {
                    recHeader.AcEInvoiceAddressStateID_Buyer = "17";
                }

                if (docHeader.AcEInvoiceAddressCountryID_Buyer != null)
                {
                    recHeader.AcEInvoiceAddressCountryID_Buyer = docHeader.AcEInvoiceAddressCountryID_Buyer;
                }
                else
                {
                    recHeader.AcEInvoiceAddressCountryID_Buyer = recCustomer.AcEInvoiceAddressCountryID;
                }
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceAddressCountryID_Buyer))
                {
                    recHeader.AcEInvoiceAddressCountryID_Buyer = "MYS";
                }

                // The contact number is the one field that falls back to the customer when the
                // request value is empty or whitespace as well as null; the other override fields
                // only check for null.
                var buyerContactNumberRaw = string.IsNullOrWhiteSpace(docHeader.EInvoiceRegContactNumber_Buyer)
                                            ? recCustomer.EInvoiceRegContactNumber : docHeader.EInvoiceRegContactNumber_Buyer;

                recHeader.EInvoiceRegContactNumber_Buyer = ContactNumberSanitizerHelper.SanitizePhone20(buyerContactNumberRaw, "0000000000");
                #endregion
            }
            #endregion

            #region Header: Document data

            var appMetadataRequest = eInvoiceHelper.InitEInvoiceData(strAcCompanyID);
            if (appMetadataRequest != null)
            {
                recHeader.EInvoiceVersion = appMetadataRequest.EInvoiceVersion;

            }
            else
            {
                recHeader.EInvoiceVersion = "1.0";
            }

            // The e-invoice document number is the cash sale's own document number.
            recHeader.EInvoiceDocumentNumber = recHeader.DocumentNo;
            recHeader.EInvoiceValidationUUID_Original = string.Empty;
            recHeader.EInvoiceCancelReason = string.Empty;

            recHeader.EInvoiceDate = docHeader.DocumentDate.Date;
            recHeader.EInvoiceDateTime = docHeader.DocumentTime;
            recHeader.EInvoiceIssuerDigitalSignature = string.Empty;
            // Currency comes from the customer record and the rate is fixed at 1, matching the
            // exchange rate of 1 passed to each line's calculator.
            recHeader.AcEInvoiceCurrencyID = recCustomer.AcCurrencyID;
            recHeader.EInvoiceCurrencyRate = 1;
            recHeader.AcEInvoiceBillingFrequencyID = null;
            recHeader.EInvoiceBillingPeriodStartDate = null;
            recHeader.EInvoiceBillingPeriodEndDate = null;
            recHeader.EInvoiceDocumentTaxAmountPerTaxType = 0;
            recHeader.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0;
            recHeader.EInvoiceDocumentTaxExemptionDetails = null;
            recHeader.EInvoiceDocumentAmountExemptedFromTax = 0;
            // These totals are provisional. AmountNet has not been computed yet at this point, and
            // Recalculate_RecHeaderAcCSM_FromDetails later overwrites the excluding and including
            // tax, discount, tax, net and rounding totals from the finished detail rows.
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
            // Shipping recipient and export fields are left empty or at fixed values, and billing
            // is marked as the same as shipping.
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

            #endregion

            #region Set Payment
            // Each payment line is checked against AcPayment, and its PaymentType is replaced with
            // the master value. An empty payment code skips the lookup and uses a blank AcPayment,
            // so the line passes and takes that blank record's PaymentType.
            foreach (var detPaymentRow in detPayments)
            {
                var recAcPayments = new List<AcPayment>();
                if (detPaymentRow.AcPaymentCode == "")
                {
                    recAcPayments.Add(new AcPayment());
                }
                else
                {
                    var dbParam_ACPaymentCode = this.Db.CreateParam("AcPaymentCode", detPaymentRow.AcPaymentCode, dbType: System.Data.DbType.String);
                    recAcPayments = this.Db.SqlList<AcPayment>("SELECT AcPaymentCode, AcPaymentDesc, PaymentType, Active FROM AcPayment WHERE AcPaymentCode = @AcPaymentCode ", new[] { dbParam_ACPaymentCode });
                }

                // An unknown code adds a failing rule, and the Validate call right after it then
                // throws. The first unknown payment code therefore ends the request before any
                // later payment or detail line is examined.
                if (recAcPayments.Count() == 0)
                {
                    validateCheck.RuleFor(r => r).Custom((r, context) => {
                        var failureCode = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var failureMessage = $"Payment Code not exists. Payment Code: {detPaymentRow.AcPaymentCode}";
                        var validationFailure = new ValidationFailure(failureCode, failureMessage, docHeader.DocumentNo, "RecordNotExists");
                        context.AddFailure(validationFailure);
                    });

                }
                else
                {
                    // Overwriting PaymentType on the request row is what makes the totals
                    // recomputed after the loop follow the master data. For example, a line sent
                    // as CASH whose code is set up as CARD moves its amount into AmountCard.
                    detPaymentRow.PaymentType = recAcPayments[0].PaymentType;
                }

                validateResult = validateCheck.Validate(request.CustomerCashSale);
                if (!validateResult.IsValid)
                {
                    throw validateResult.ToException();
                }


                var recCSMPayment = new AcCSMPayment();
                recCSMPayment.DocumentNo = docHeader.DocumentNo;
                recCSMPayment.ItemNo = detPaymentRow.ItemNo;
                recCSMPayment.AcPaymentCode = detPaymentRow.AcPaymentCode;
                recCSMPayment.Amount = detPaymentRow.Amount;
                recCSMPayment.CardNo = detPaymentRow.CardNo;
                recCSMPayment.ApprovalCode = detPaymentRow.ApprovalCode;
                // Bank charges are fixed at zero per payment, in line with the header's zero
                // AmountBankCharge.
                recCSMPayment.BankCharges = 0;
                recCSMPayment.BankName = detPaymentRow.BankName;
                recCSMPayment.CardName = detPaymentRow.CardName;
                recCSMPayment.EwalletPaymentType = detPaymentRow.EwalletPaymentType;

                recPayment.Add(recCSMPayment);
            }
            // These totals are recomputed with the master PaymentTypes and replace the values set
            // during header mapping. They feed AmountOtherBalance in the recalculation.
            recHeader.AmountCash = detPayments.Where(x => x.PaymentType == "CASH").Sum(x => x.Amount);
            recHeader.AmountCard = detPayments.Where(x => x.PaymentType == "CARD").Sum(x => x.Amount);
            recHeader.AmountOther = detPayments.Where(x => x.PaymentType != "CASH" && x.PaymentType != "CARD").Sum(x => x.Amount);
            #endregion

            #region Set Detail
            // Detail lines are validated and mapped in order. A failure on any line throws before
            // later lines are looked at, and nothing has been written yet at that point.
            foreach (var detRow in detRows)
            {
                {
                    var recCompStocks = new List<Acvw_AcStockCompany>();
                    // A line with both stock ID and UOM empty skips the lookup and uses a blank
                    // stock row. It passes the check, has no barcode and no item-level accounts,
                    // so company-level accounts apply. Any other line must match a stock row for
                    // this company with that exact UOM.
                    if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                    {
                        recCompStocks.Add(new Acvw_AcStockCompany());
                    }
                    else
                    {
                        var dbParam_AcStockID = this.Db.CreateParam("AcStockID", detRow.AcStockID, dbType: System.Data.DbType.String);
                        var dbParam_AcStockUOMID = this.Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: System.Data.DbType.String);
                        recCompStocks = this.Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, AccountNoPurchase, AcEInvoiceItemClassificationID, AcEInvoiceItemTaxTypeID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID",
                                                                     new[] { dbParam_ACCompany, dbParam_AcStockID, dbParam_AcStockUOMID });
                    }
                    if (recCompStocks.Count() == 0)
                    {
                        validateCheck.RuleFor(r => r).Custom((r, context) => {
                            var failureCode = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var failureMessage = $"Stock not exists. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}";
                            var validationFailure = new ValidationFailure(failureCode, failureMessage, docHeader.DocumentNo, "RecordNotExists");
                            context.AddFailure(validationFailure);
                        });

                    }

                    // This throws when the stock was not found, before recCompStocks[0] is read
                    // below.
                    validateResult = validateCheck.Validate(request.CustomerCashSale);
                    if (!validateResult.IsValid)
                    {
                        throw validateResult.ToException();
                    }

                    #region Set Detail
                    var recCSD = new AcCSD();
                    recCSD.DocumentNo = docHeader.DocumentNo;
                    recCSD.ItemNo = detRow.ItemNo;
                    // RecNo is the item number as text, and ItemDisplaySeq below also follows
                    // ItemNo, so lines keep the numbering the client sent.
                    recCSD.RecNo = detRow.ItemNo.ToString();
                    recCSD.AcCompanyID = strAcCompanyID;
                    recCSD.AcStockID = detRow.AcStockID;
                    recCSD.AcStockUOMID = detRow.AcStockUOMID;
                    recCSD.StockBarcode = recCompStocks[0].StockBarcode;
                    recCSD.ItemNotes = detRow.ItemRemark1;
                    // Cost is stored as zero. Only the first discount slot is used, holding the
                    // sent amount, and all discount percentages are zero.
                    recCSD.ItemCost = 0;
                    recCSD.ItemQuantity = detRow.ItemQuantity;
                    recCSD.ItemPrice = detRow.ItemUnitPrice;
                    recCSD.ItemAmount = detRow.ItemGrossTotal;
                    recCSD.ItemDiscount1Amount = detRow.ItemDiscountAmount;
                    recCSD.ItemDiscount2Amount = 0;
                    recCSD.ItemDiscount3Amount = 0;
                    recCSD.ItemDiscount1Percent = 0;
                    recCSD.ItemDiscount2Percent = 0;
                    recCSD.ItemDiscount3Percent = 0;
                    recCSD.ItemTotal = detRow.ItemTotalPrice;
                    recCSD.ItemPromotionPrice = detRow.ItemUnitPrice;
                    recCSD.AcSalesmanID = recHeader.AcSalesmanID;
                    recCSD.AcDiscountCode = "";
                    recCSD.AcDiscountCode = "";
                    recCSD.DiscountReason = "";
                    recCSD.VoidReason = "";
                    recCSD.CreateBy = modifier;
                    recCSD.CreateDate = DateTime.Now;
                    recCSD.EditBy = modifier;
                    recCSD.EditDate = DateTime.Now;
                    recCSD.Stamp = 0;
                    recCSD.IsTradeIn = "N";

                    // A line counts as taxed when it carries any tax ID. Taxed lines are marked
                    // GST-exclusive, meaning tax is added on top of ItemTotalPrice, and untaxed
                    // lines are marked inclusive.
                    bool isTaxItem = !string.IsNullOrEmpty(detRow.AcTaxID);
                    recCSD.AcTaxID = isTaxItem ? detRow.AcTaxID : string.Empty;
                    recCSD.ItemIsGSTInclusive = isTaxItem ? "N" : "Y";
                    recCSD.ItemIsGSTExclusive = isTaxItem ? "Y" : "N";
                    recCSD.ItemGSTPercent = 0;
                    if (isTaxItem)
                    {
                        // The rate comes from the first AcTaxEffectiveAs row joined to this tax,
                        // and is 0 when there is no row. ValidateTaxInRequest has already compared
                        // a rate from the same query with the line's tax amount.
                        var query = Db.From<AcTaxEffectiveAs>()
                            .Join<AcTax>((Tax, Eff) => Tax.AcTaxID == Eff.AcTaxID && Tax.AcTaxID == detRow.AcTaxID);
                        var table = Db.Select(query).FirstOrDefault();
                        decimal recTaxPercent = table == null ? 0 : table.TaxPercent;
                        recCSD.ItemGSTPercent = recTaxPercent;
                    }

                    var itemUnitPrice = detRow.ItemUnitPrice;
                    var itemQty = detRow.ItemQuantity;
                    var itemDiscount = detRow.ItemDiscountAmount.ToString();
                    var exchangeRate = 1m;
                    bool isUsePriceWithGST = isTaxItem;
                    bool isByPassQtyCheck = false;
                    // The calculator is built from the sent unit price, quantity, discount passed
                    // as text, an exchange rate of 1 and the rate found above. Only its with-GST
                    // price and with-GST discount are stored; the without-GST values and
                    // ItemGSTAmount come straight from the request.
                    var calculator = new SmartCusCashSalesDetailCalculator(itemUnitPrice, itemQty, itemDiscount, exchangeRate, isUsePriceWithGST, isByPassQtyCheck, recCSD.ItemGSTPercent, recHeader.IsEnableSVT == "Y", recHeader.IsEnableSLT == "Y", "");

                    recCSD.ItemPriceInput = detRow.ItemUnitPrice;
                    recCSD.ItemPriceWithGST = calculator.ItemPriceWithGST;
                    recCSD.ItemPriceWithoutGST = detRow.ItemUnitPrice;

                    // ItemDiscountType holds the discount amount as text, the same string that was
                    // passed to the calculator.
                    recCSD.ItemDiscountType = itemDiscount;
                    recCSD.ItemDiscountAmount = detRow.ItemDiscountAmount;
                    recCSD.ItemDiscountAmountWithGST = calculator.ItemDiscountAmountWithGST;
                    recCSD.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;

                    // Example: ItemTotalPrice 100.00 and ItemGSTAmount 6.00 give ItemTotalWithGST
                    // 106.00. The recalculation sums these per-line values into the header
                    // AmountNet.
                    var itemTotalWithGST = detRow.ItemTotalPrice + detRow.ItemGSTAmount;
                    recCSD.ItemTotalWithGST = itemTotalWithGST;

                    recCSD.ItemGSTAmount = detRow.ItemGSTAmount;
                    recCSD.ItemLocalGSTAmount = 0;

                    recCSD.MatchIsActive = "N";
                    recCSD.MatchType = "";
                    recCSD.MatchDocumentNo = "";
                    recCSD.MatchItemNo = 0;
                    recCSD.ItemDisplaySeq = detRow.ItemNo;

                    recCSD.ItemIsCapitalGoods = "N";
                    recCSD.ItemTotalWithoutGST = detRow.ItemTotalPrice;

                    // For a negative quantity, the line uses the purchase account when
                    // IsUsePurchaseAccount is "Y" and the sales return account otherwise, with
                    // null counted as "N". A zero or positive quantity uses the sales account. In
                    // each case the stock's own account wins when it is not empty, otherwise the
                    // company setting applies; for example, quantity -1, a null flag and an empty
                    // stock return account give the company AccountNoSalesReturn.
                    if (detRow.ItemQuantity < 0)
                    {
                        if (detRow.IsUsePurchaseAccount == null)
                        {
                            detRow.IsUsePurchaseAccount = "N";
                        }
                        if (detRow.IsUsePurchaseAccount == "Y")
                        {
                            if (!string.IsNullOrEmpty(recCompStocks[0].AccountNoPurchase))
                            {
                                recCSD.AccountNoItem = recCompStocks[0].AccountNoPurchase;
                            }
                            else
                            {
                                recCSD.AccountNoItem = recAcCompCOASetup[0].AccountNoPurchase;
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(recCompStocks[0].AccountNoSalesReturn))
                            {
                                recCSD.AccountNoItem = recCompStocks[0].AccountNoSalesReturn;
                            }
                            else
                            {
                                recCSD.AccountNoItem = recAcCompCOASetup[0].AccountNoSalesReturn;
                            }
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(recCompStocks[0].AccountNoSales))
                        {
                            recCSD.AccountNoItem = recCompStocks[0].AccountNoSales;
                        }
                        else
                        {
                            recCSD.AccountNoItem = recAcCompCOASetup[0].AccountNoSales;
                        }
                    }

                    // The tax account defaults to the company's GST output control account. For a
                    // taxed line, GetTaxAccountNoByAcTaxID replaces it, and that call throws when
                    // the tax has no company mapping, which ends the request without going through
                    // the validator.
                    recCSD.AccountNoGST = recAcCompCOASetup[0].AccountNoGSTOutputControl;
                    if (isTaxItem)
                    {
                        var taxRelatedAcctNo = GetTaxAccountNoByAcTaxID(recCSD.AcTaxID, strAcCompanyID);
                        if (!string.IsNullOrEmpty(taxRelatedAcctNo)) recCSD.AccountNoGST = taxRelatedAcctNo;
                    }

                    recCSD.AcAccountDepartmentID = recAcCompCOASetup[0].AcAccountDepartmentID;
                    recCSD.AcAccountJobID = recAcCompCOASetup[0].AcAccountJobID;
                    recCSD.AcDocumentChannelID = "";
                    recCSD.AcSalesmanID02 = "";
                    recCSD.SalesmanCommissionAmount = 0;
                    recCSD.SalesmanCommissionAmount02 = 0;

                    recCSD.AcTariffID = "";
                    recCSD.ItemRemark3 = "";


                    // E-invoice text fields are cut to fixed lengths: the description keeps the
                    // first 300 characters of ItemRemark1, and the unit of measure keeps the first
                    // 5 characters of the UOM ID.
                    string itemDescRaw = detRow.ItemRemark1;
                    recCSD.EInvoiceItemDescription = (itemDescRaw.Length <= 300) ? itemDescRaw : itemDescRaw.Substring(0, 300);

                    recCSD.EInvoiceItemUnitPrice = detRow.ItemUnitPrice;
                    // The per-line e-invoice tax rate and tax amount are stored as zero even for
                    // taxed lines; the header tax total comes from ItemGSTAmount in the
                    // recalculation.
                    recCSD.EInvoiceItemTaxRate = 0;
                    recCSD.EInvoiceItemTaxAmount = 0;
                    recCSD.EInvoiceItemSubTotal = detRow.ItemGrossTotal;
                    recCSD.EInvoiceItemTotalExcludingTax = detRow.ItemTotalPrice;
                    recCSD.EInvoiceItemQuantity = detRow.ItemQuantity;
                    string itemUomCodeRaw = detRow.AcStockUOMID;
                    recCSD.EInvoiceItemMeasurement = (itemUomCodeRaw.Length <= 5) ? itemUomCodeRaw : itemUomCodeRaw.Substring(0, 5);

                    recCSD.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;


                    // Posted classification and tax type codes are trimmed, with null treated as
                    // empty. A non-empty code must exist in its master table, and an unknown code
                    // fails at the Validate call below with the item number in the message.
                    string postedClassId = (detRow.AcEInvoiceItemClassificationID ?? "").Trim();
                    string postedTaxTypeId = (detRow.AcEInvoiceItemTaxTypeID ?? "").Trim();

                    if (!string.IsNullOrWhiteSpace(postedClassId))
                    {
                        var pCls = Db.CreateParam("Id", postedClassId, dbType: System.Data.DbType.String);
                        int countCls = Db.Scalar<int>("SELECT COUNT(1) FROM AcEInvoiceItemClassification WHERE AcEInvoiceItemClassificationID = @Id", new[] { pCls });

                        if (countCls == 0)
                        {
                            validateCheck.RuleFor(r => r).Custom((r, context) => {
                                var f = context.ParentContext.PropertyChain.BuildPropertyName("AcEInvoiceItemClassificationID");
                                var m = $"E-Invoice Item Classification not exists. Code: {postedClassId} (ItemNo: {detRow.ItemNo})";
                                context.AddFailure(new ValidationFailure(f, m, postedClassId, "RecordNotExists"));
                            });
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(postedTaxTypeId))
                    {
                        var pTax = Db.CreateParam("Id", postedTaxTypeId, dbType: System.Data.DbType.String);
                        int countTax = Db.Scalar<int>("SELECT COUNT(1) FROM AcEInvoiceItemTaxType WHERE AcEInvoiceItemTaxTypeID = @Id", new[] { pTax });

                        if (countTax == 0)
                        {
                            validateCheck.RuleFor(r => r).Custom((r, context) => {
                                var f = context.ParentContext.PropertyChain.BuildPropertyName("AcEInvoiceItemTaxTypeID");
                                var m = $"E-Invoice Item Tax Type not exists. Code: {postedTaxTypeId} (ItemNo: {detRow.ItemNo})";
                                context.AddFailure(new ValidationFailure(f, m, postedTaxTypeId, "RecordNotExists"));
                            });
                        }
                    }

                    validateResult = validateCheck.Validate(request.CustomerCashSale);
                    if (!validateResult.IsValid) throw validateResult.ToException();

                    // The stored codes are chosen in this order: the posted value, then the value
                    // on the stock master row, then a fixed code ("06" for tax type, "022" for
                    // classification). A line with blank stock and UOM has no stock values, so it
                    // goes straight from the posted code to the fixed code.
                    string autoTaxTypeFromStock = recCompStocks?.FirstOrDefault()?.AcEInvoiceItemTaxTypeID ?? "";
                    autoTaxTypeFromStock = autoTaxTypeFromStock.Trim();

                    string autoClassFromStock = recCompStocks?.FirstOrDefault()?.AcEInvoiceItemClassificationID ?? "";
                    autoClassFromStock = autoClassFromStock.Trim();

                    recCSD.AcEInvoiceItemTaxTypeID =
                            !string.IsNullOrWhiteSpace(postedTaxTypeId) ? postedTaxTypeId :
                            !string.IsNullOrWhiteSpace(autoTaxTypeFromStock) ? autoTaxTypeFromStock :
                            "06";

                    recCSD.AcEInvoiceItemClassificationID =
                            !string.IsNullOrWhiteSpace(postedClassId) ? postedClassId :
                            !string.IsNullOrWhiteSpace(autoClassFromStock) ? autoClassFromStock :
                            "022";

                    // The line is queued only after all its checks have passed. Its Mifare rows
                    // are handled next and queued separately.
                    recDetail.Add(recCSD);
                    #endregion

                    #region Detail: Serial
                    // Mifare rows are optional per line. Each needs a card ID of 1 to PageCount
                    // (20) characters and a TrxType of exactly Activate, Redeem, Refund or TopUp,
                    // matched case-sensitively. All three checks for a row are registered before
                    // its Validate call, so one error response can list several problems with the
                    // same row.
                    if (detRow.AcCSDMifareSimples != null)
                    {
                        foreach (var detRowCSDMifare in detRow.AcCSDMifareSimples)
                        {
                            #region Validation
                            if (detRowCSDMifare.AcMifareCardID.Length == 0)
                            {
                                validateCheck.RuleFor(r => r).Custom((r, context) => {
                                    var failureCode = context.ParentContext.PropertyChain.BuildPropertyName("IsRequired");
                                    var failureMessage = $"Mifare Card Number required for input. Document Number: {detRowCSDMifare.DocumentNo}; Item Number: {detRowCSDMifare.ItemNo.ToString()}.";
                                    var validationFailure = new ValidationFailure(failureCode, failureMessage, docHeader.DocumentNo, "RecordNotExists");

                                    context.AddFailure(validationFailure);
                                });
                            }

                            if (detRowCSDMifare.AcMifareCardID.Length > PageCount)
                            {
                                validateCheck.RuleFor(r => r).Custom((r, context) => {
                                    var failureCode = context.ParentContext.PropertyChain.BuildPropertyName("Length Limit");
                                    var failureMessage = $"Mifare Card Number length exceed limit (Max 20 characters). Document Number: {detRowCSDMifare.DocumentNo}; Item Number: {detRowCSDMifare.ItemNo.ToString()}; Card Number: {detRowCSDMifare.AcMifareCardID}.";
                                    var validationFailure = new ValidationFailure(failureCode, failureMessage, docHeader.DocumentNo, "RecordNotExists");

                                    context.AddFailure(validationFailure);
                                });
                            }

                            if (!(
                                    detRowCSDMifare.TrxType == "Activate"
                                    || detRowCSDMifare.TrxType == "Redeem"
                                    || detRowCSDMifare.TrxType == "Refund"
                                    || detRowCSDMifare.TrxType == "TopUp"
                                ))
                            {
                                validateCheck.RuleFor(r => r).Custom((r, context) => {
                                    var failureCode = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                    var failureMessage = $"Invalid value for Transaction Type (TrxType). Document Number: {detRowCSDMifare.DocumentNo}; Item Number: {detRowCSDMifare.ItemNo.ToString()}; Transaction Type: {detRowCSDMifare.TrxType}. Valid value: Activate; Redeem; Refund; TopUp";
                                    var validationFailure = new ValidationFailure(failureCode, failureMessage, docHeader.DocumentNo, "RecordNotExists");
                                    context.AddFailure(validationFailure);
                                });
                            }

                            validateResult = validateCheck.Validate(request.CustomerCashSale);
                            if (!validateResult.IsValid)
                            {
                                throw validateResult.ToException();
                            }
                            #endregion

                            #region prepare saveable data
                            var recCSDMifare = new AcCSDMifare();

                            // Mifare rows keep the DocumentNo, ItemNo, audit fields and Stamp
                            // exactly as sent. This differs from the header and lines, which use
                            // the header's document number and the fixed modifier.
                            recCSDMifare.DocumentNo = detRowCSDMifare.DocumentNo;
                            recCSDMifare.ItemNo = detRowCSDMifare.ItemNo;
                            recCSDMifare.RecordID = detRowCSDMifare.RecordID;
                            recCSDMifare.TrxType = detRowCSDMifare.TrxType;
                            recCSDMifare.AcMifareCardID = detRowCSDMifare.AcMifareCardID;
                            recCSDMifare.MifareActivateDate = detRowCSDMifare.MifareActivateDate;
                            recCSDMifare.MifareActivateNoOfDay = detRowCSDMifare.MifareActivateNoOfDay;
                            recCSDMifare.MifareNoOfEntrance = detRowCSDMifare.MifareNoOfEntrance;
                            recCSDMifare.MifareOpenCredit = detRowCSDMifare.MifareOpenCredit;
                            recCSDMifare.MifareCredit = detRowCSDMifare.MifareCredit;
                            recCSDMifare.MifareCreditBalance = detRowCSDMifare.MifareCreditBalance;
                            recCSDMifare.CreateBy = detRowCSDMifare.CreateBy;
                            recCSDMifare.CreateDate = detRowCSDMifare.CreateDate;
                            recCSDMifare.EditBy = detRowCSDMifare.EditBy;
                            recCSDMifare.EditDate = detRowCSDMifare.EditDate;
                            recCSDMifare.Stamp = detRowCSDMifare.Stamp;

                            recDetailMifare.Add(recCSDMifare);
                            #endregion
                        }
                    }
                    #endregion
                }
            }
            #endregion

            #region Recalculate Header amount from Detail
            // Runs only after every line is built, because the header GST, net and balance totals
            // are derived from the final AcCSD rows and the recomputed payment totals.
            recHeader = Recalculate_RecHeaderAcCSM_FromDetails(recHeader, recDetail);
            #endregion

            #region Insert/Update all record 
            //Begin Update all tables
            this.Db.SetCommandTimeout(600);
            // All records are written in one transaction, under the 600-second command timeout set
            // just before. OrmLite's Save inserts or updates by primary key; the header goes
            // first, then payments, lines and Mifare rows.
            IDbTransaction trans = Db.OpenTransaction();
            try
            {
                this.Db.Save(recHeader);

                // Save the Payment
                foreach (var record in recPayment)
                {
                    this.Db.Save(record);
                }

                // Insert data into trxCashSaleDet
                foreach (var record in recDetail)
                {
                    this.Db.Save(record);
                }

                // Insert data into AcCSDMifare
                foreach (var record in recDetailMifare)
                {
                    this.Db.Save(record);
                }

                // The posting procedures below run only after this commit and are not part of the
                // transaction.
                trans.Commit();
            }
            catch (Exception ex)
            {
                // On any save error the whole document is rolled back, and the exception message
                // becomes a DocumentSaving validation failure. Because that rule always fails, the
                // Validate call throws and posting never runs.
                trans.Rollback();

                validateCheck.RuleFor(r => r).Custom((r, context) => {
                    var failureCode = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var failureMessage = $"Document failed to save. Document Number: {docHeader.DocumentNo}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
                    var validationFailure = new ValidationFailure(failureCode, failureMessage, docHeader.DocumentNo, "DocumentSaving");

                    context.AddFailure(validationFailure);
                });

                validateResult = validateCheck.Validate(request.CustomerCashSale);
                if (!validateResult.IsValid)
                {
                    throw validateResult.ToException();
                }
            }

            #region Run all posting

            // Holds the name of the step in progress, so the failure message can say where posting
            // stopped.
            string strPostingSteps = "";
            try
            {
                // Posting State
                strPostingSteps = "Posting State";
                // Posting is a fixed sequence keyed by document number: reset posting state,
                // matching, GST, e-invoice, account, member point, stock, auto BOM, and finally
                // removal of the document's AcSQLAccUploadCashSales rows. Each step starts only
                // after the previous one returns, in the order written.
                IDbCommand dbCmdPostingRun1 = Db.CreateCommand();
                dbCmdPostingRun1.CommandText = "EXEC dbo.pfPostCusCashSalesPostingState @DocumentNumber, 'RESET'";
                dbCmdPostingRun1.CommandType = CommandType.Text;
                dbCmdPostingRun1.Parameters.Add(this.Db.CreateParam("DocumentNumber", docHeader.DocumentNo));
                dbCmdPostingRun1.ExecNonQuery();

                // Posting Matching - Step 1
                strPostingSteps = "Posting Matching";
                IDbCommand dbCmdPostingStep1 = Db.CreateCommand();
                dbCmdPostingStep1.CommandText = "EXEC dbo.pfPostCusCashSalesMatching @DocumentNumber";
                dbCmdPostingStep1.CommandType = CommandType.Text;
                dbCmdPostingStep1.Parameters.Add(this.Db.CreateParam("DocumentNumber", docHeader.DocumentNo));
                dbCmdPostingStep1.ExecNonQuery();

                // Posting GST
                strPostingSteps = "Posting GST";
                IDbCommand dbCmdPostingStep17 = Db.CreateCommand();
                dbCmdPostingStep17.CommandText = "EXEC dbo.pfPostCusCashSalesGST @DocumentNumber";
                dbCmdPostingStep17.CommandType = CommandType.Text;
                dbCmdPostingStep17.Parameters.Add(this.Db.CreateParam("DocumentNumber", docHeader.DocumentNo));
                dbCmdPostingStep17.ExecNonQuery();

                // Posting E-Invoice
                strPostingSteps = "Posting E-Invoice";
                IDbCommand dbCmdPostingStep18 = Db.CreateCommand();
                dbCmdPostingStep18.CommandText = "EXEC dbo.pfPostCusCashSalesEInvoice @DocumentNumber";
                dbCmdPostingStep18.CommandType = CommandType.Text;
                dbCmdPostingStep18.Parameters.Add(this.Db.CreateParam("DocumentNumber", docHeader.DocumentNo));
                dbCmdPostingStep18.ExecuteNonQuery();

                // Posting Account
                strPostingSteps = "Posting Account";
                IDbCommand dbCmdPostingStep22 = Db.CreateCommand();
                dbCmdPostingStep22.CommandText = "EXEC dbo.pfPostCusCashSalesAccount @DocumentNumber";
                dbCmdPostingStep22.CommandType = CommandType.Text;
                dbCmdPostingStep22.Parameters.Add(this.Db.CreateParam("DocumentNumber", docHeader.DocumentNo));
                dbCmdPostingStep22.ExecNonQuery();

                // Posting Member Point
                strPostingSteps = "Posting Member Point";
                IDbCommand dbCmdPostingStep24 = Db.CreateCommand();
                dbCmdPostingStep24.CommandText = "EXEC dbo.pfPostCusCashSalesMemberPoint @DocumentNumber";
                dbCmdPostingStep24.CommandType = CommandType.Text;
                dbCmdPostingStep24.Parameters.Add(this.Db.CreateParam("DocumentNumber", docHeader.DocumentNo));
                dbCmdPostingStep24.ExecNonQuery();

                // Posting Stock
                strPostingSteps = "Posting Stock";
                IDbCommand dbCmdPostingStep25 = Db.CreateCommand();
                dbCmdPostingStep25.CommandText = "EXEC dbo.pfPostCusCashSalesStock @DocumentNumber";
                dbCmdPostingStep25.CommandType = CommandType.Text;
                dbCmdPostingStep25.Parameters.Add(this.Db.CreateParam("DocumentNumber", docHeader.DocumentNo));
                dbCmdPostingStep25.ExecNonQuery();

                // Posting AUTO BOM
                strPostingSteps = "Posting Stock AUTO BOM";
                IDbCommand dbCmdPostingStepBOM = Db.CreateCommand();
                dbCmdPostingStepBOM.CommandText = "EXEC dbo.pfPostCusCashSalesStockAutoBOM @DocumentNumber";
                dbCmdPostingStepBOM.CommandType = CommandType.Text;
                dbCmdPostingStepBOM.Parameters.Add(this.Db.CreateParam("DocumentNumber", docHeader.DocumentNo));
                dbCmdPostingStepBOM.ExecNonQuery();

                // Posting SQL Accounting Sync
                strPostingSteps = "Posting SQL Accounting Sync";
                IDbCommand spSQLAccSync = Db.CreateCommand();
                // This last step deletes the document's rows from AcSQLAccUploadCashSales directly
                // instead of running a procedure.
                spSQLAccSync.CommandText = "DELETE AcSQLAccUploadCashSales WHERE DocumentNo = @DocumentNumber";
                spSQLAccSync.CommandType = CommandType.Text;
                spSQLAccSync.Parameters.Add(this.Db.CreateParam("DocumentNumber", docHeader.DocumentNo));
                spSQLAccSync.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // A posting failure is reported as a DocumentPosting validation failure that names
                // the step. The saved document was already committed and is not removed here, and
                // this code does not undo steps that finished earlier.
                validateCheck.RuleFor(r => r).Custom((r, context) => {
                    var failureCode = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var failureMessage = $"Document failed to post at [{strPostingSteps}]. Document Number: {docHeader.DocumentNo}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
                    var validationFailure = new ValidationFailure(failureCode, failureMessage, docHeader.DocumentNo, "DocumentPosting");

                    context.AddFailure(validationFailure);
                });

                validateResult = validateCheck.Validate(request.CustomerCashSale);
                if (!validateResult.IsValid)
                {
                    throw validateResult.ToException();
                }
            }
            #endregion

            //End Update all tables
            #endregion

            #region Return newly created COnfirmed Cash Sales
            CustomerCashSaleSimple recCustomerCashSale = new CustomerCashSaleSimple();

            // The response is re-read from the database, so it shows stored values, including the
            // recalculated header totals, rather than the request. Details and payments are
            // ordered by ItemNo in memory.
            recCustomerCashSale.DocumentHeader = Db.Single<AcCSMSimple>(x => x.DocumentNo == docHeader.DocumentNo);
            recCustomerCashSale.DocumentDetails = Db.Select<AcCSDSimple>(o => o.DocumentNo == docHeader.DocumentNo).OrderBy(p => p.ItemNo).ToList();
            recCustomerCashSale.DocumentPaymentDetails = Db.Select<AcCSMPaymentSimple>(o => o.DocumentNo == docHeader.DocumentNo).OrderBy(p => p.ItemNo).ToList();

            return new CreateCustomerCashSaleSimpleResponse { CustomerCashSale = recCustomerCashSale };
            #endregion
        }


        /// <summary>
        /// Derives the header's tax, net, balance and e-invoice totals from the built detail rows
        /// and the payment totals. It changes the header it is given and returns that same object.
        /// AmountNet is the sum of ItemTotalWithGST, and AmountOtherBalance is paid minus change
        /// minus (AmountNet + AmountCentBalance). Example: lines of 106.00 and 53.00 give AmountNet
        /// 159.00; with cash 160.00, change 1.00 and cent balance 0.00 the balance is 0, while cash
        /// 170.00 with change 1.00 leaves 10.00.
        /// </summary>
        private AcCSM Recalculate_RecHeaderAcCSM_FromDetails(AcCSM recHeader, List<AcCSD> recDetail)
        {
            decimal fTempAmountGST = recDetail.Sum(csd => csd.ItemGSTAmount);
            recHeader.AmountGST = fTempAmountGST;                                                                                          // Total GST amount

            // Only lines marked ItemIsGSTInclusive "N" count towards the exclusive total;
            // inclusive lines add nothing here even when they carry a GST amount.
            decimal fTempAmountGSTExclusive = recDetail.Sum(csd => (csd.ItemIsGSTInclusive == "N") ? csd.ItemGSTAmount : 0);
            recHeader.AmountGSTExclusive = fTempAmountGSTExclusive;                                                                        // Total GST amount of exclusive items

            // Service-charge GST is added to the tax total, but Post always sets it to zero, so
            // the total equals the line GST.
            decimal fTempAmountGSTTotal = fTempAmountGST + recHeader.AmountServiceChargeGSTAmount;
            recHeader.AmountGSTTotal = fTempAmountGSTTotal;                                                                                // Total GST (item + SST + CUKAI PERKHIDMATAN)

            // Local amounts are copied from the document amounts unchanged, with no rate applied
            // here.
            decimal fTempAmountLocalGST = fTempAmountGST;
            recHeader.AmountLocalGST = fTempAmountLocalGST;                                                                                // LOCAL GST AMOUNT

            decimal fTempAmountLocalGSTExclusive = fTempAmountGSTExclusive;
            recHeader.AmountLocalGSTExclusive = fTempAmountLocalGSTExclusive;                                                              // LOCAL GST AMOUNT, same as recHeader.AmountGSTExclusive

            recHeader.AmountNet = recDetail.Sum(csd => csd.ItemTotalWithGST);                                                              // BILL AMOUNT

            decimal fTempAmountOtherBalance;
            fTempAmountOtherBalance = 0;
            fTempAmountOtherBalance = recHeader.AmountCash + recHeader.AmountCard + recHeader.AmountOther -
                                         recHeader.AmountChange - (recHeader.AmountNet + recHeader.AmountCentBalance);

            recHeader.AmountOtherBalance = fTempAmountOtherBalance;                                                                        // Over or Underpaid amount after INCLUDE ROUND CENT

            // The excluding-tax total sums the lines' ItemTotalWithoutGST, and the payable total
            // adds the cent balance to AmountNet.
            recHeader.EInvoiceTotalExcludingTax = recDetail.Sum(csd => csd.ItemTotalWithoutGST);
            recHeader.EInvoiceTotalIncludingTax = recHeader.AmountNet;
            recHeader.EInvoiceTotalDiscountValue = recHeader.AmountItemDiscountTotal + recHeader.AmountDiscount;
            recHeader.EInvoiceTotalFeeChargeAmount = 0;
            recHeader.EInvoiceTotalTaxAmount = recHeader.AmountGSTTotal;
            recHeader.EInvoiceTotalNetAmount = recHeader.AmountNet;
            recHeader.EInvoiceRoundingAmount = recHeader.AmountCentBalance;
            recHeader.EInvoiceTotalPayableAmount = recHeader.AmountNet + recHeader.AmountCentBalance;

            return recHeader;
        }


        /// <summary>
        /// Checks the detail tax IDs. Each ID must exist in AcTax and have TaxType "SVT". Its
        /// ItemGSTAmount must also fit the rate: positive when the rate is above zero, and zero
        /// when the rate is zero. An unknown ID is cached, so AcTax is queried once for it; a known
        /// ID is checked again on every line.
        /// </summary>
        public void ValidateTaxInRequest(CreateCustomerCashSaleSimple request, CustomerCashSaleSimpleValidator validateCheck)
        {
            List<AcCSDSimple> detRows = request.CustomerCashSale.DocumentDetails;
            Dictionary<string, bool> TaxIDInfoMap = new Dictionary<string, bool>();

            // Works on the raw request detail list, before any record mapping, and only registers
            // rules; Post evaluates them afterwards. Lines without a tax ID are skipped.
            for(int i=0; i < detRows.Count(); i++)
            {
                string taxID = detRows[i].AcTaxID;

                // for non-tax posting, directly proceed
                if (string.IsNullOrEmpty(taxID)) {
                    continue;
                }

                bool isExistDetailTax = false;
                bool foundInCache = false;
                // Only an ID already recorded as absent from AcTax takes the first branch without
                // a query. Any other ID, seen before or not, goes through the existence, type and
                // rate queries again, and the map is updated with the latest existence result.
                foundInCache = TaxIDInfoMap.TryGetValue(taxID, out isExistDetailTax);

                // in cache
                if (foundInCache && !isExistDetailTax)
                {
                    // TaxID is invalid
                    if (!isExistDetailTax)
                    {
                        validateCheck.RuleFor(r => r).Custom((r, context) => {
                            var failureCode = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var failureMessage = $"AcTaxID in detail record No.{i} value do not exist in AcTax. AcTaxID: {taxID}";
                            var validationFailure = new ValidationFailure(failureCode, failureMessage, request.CustomerCashSale.DocumentHeader.DocumentNo, "AcTaxID not found.");
                            context.AddFailure(validationFailure);
                        });
                    }
                }

                // not in cache
                else
                {
                    bool isInDb = false;
                    using (IDbCommand dbCmd = Db.CreateCommand())
                    {
                        dbCmd.CommandText = "SELECT 1 As Record FROM AcTax WHERE AcTaxID = @AcTaxID";
                        dbCmd.CommandType = CommandType.Text;
                        IDbDataParameter par1 = this.Db.CreateParam("AcTaxID", taxID, typeof(string));
                        dbCmd.Parameters.Add(par1);
                        object strTmp_Record = dbCmd.ExecuteScalar();
                        isInDb = (strTmp_Record != null) ? true : false;
                    }

                    // add into cache
                    TaxIDInfoMap[taxID] = isInDb;

                    // TaxID is invalid
                    if (!isInDb)
                    {
                        validateCheck.RuleFor(r => r).Custom((r, context) => {
                            var failureCode = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var failureMessage = $"AcTaxID in detail record No.{i} value do not exist in AcTax. AcTaxID: {taxID}";
                            var validationFailure = new ValidationFailure(failureCode, failureMessage, request.CustomerCashSale.DocumentHeader.DocumentNo, "AcTaxID not found.");
                            context.AddFailure(validationFailure);
                        });
                    }
                    // TaxID is valid and is inDB

                    else
                    {
                        string TaxType = string.Empty;
                        using (IDbCommand dbCmd = Db.CreateCommand())
                        {
                            dbCmd.CommandText = "SELECT TaxType As TaxType FROM AcTax WHERE AcTaxID = @AcTaxID";
                            dbCmd.CommandType = CommandType.Text;

                            IDbDataParameter par1 = this.Db.CreateParam("AcTaxID", taxID, typeof(string));
                            dbCmd.Parameters.Add(par1);

                            // The tax type must be exactly "SVT". A NULL TaxType column comes back
                            // as DBNull, whose ToString is empty, so it fails this check like any
                            // other type.
                            TaxType = dbCmd.ExecuteScalar().ToString();
                        }

                        // TaxID is invalid
                        if (string.IsNullOrEmpty(TaxType) || !TaxType.Equals("SVT"))
                        {
                            validateCheck.RuleFor(r => r).Custom((r, context) => {
                                var failureCode = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                var failureMessage = $"AcTaxID in detail record No.{i} value is not 'Service Tax' Tax Type. AcTaxID: {taxID}. Not allow to proceed.";
                                var validationFailure = new ValidationFailure(failureCode, failureMessage, request.CustomerCashSale.DocumentHeader.DocumentNo, "AcTaxID not ServiceTax.");
                                context.AddFailure(validationFailure);
                            });
                        }
                        // TaxID is valid
                        else
                        {
                            // This is the same rate query that Post uses when it builds the line,
                            // so both see the same TaxPercent.
                            var query = Db.From<AcTaxEffectiveAs>()
                                .Join<AcTax>((Tax, Eff) => Tax.AcTaxID == Eff.AcTaxID && Tax.AcTaxID == taxID);

                            var table = Db.Select(query).FirstOrDefault();
                            if (table == null) continue; // this just to prevent null pointer, basically the previous validation should have validated TaxID must exists already

                            decimal taxPercent = table.TaxPercent;
                            decimal taxAmount = detRows[i].ItemGSTAmount;
                            // Rate and amount must agree: a 6% tax with ItemGSTAmount 0 or -1.00
                            // fails, a 0% tax with ItemGSTAmount 0.50 fails, and 6% with 6.00
                            // passes. The size of the amount is never compared with the rate.
                            if (taxPercent > 0 && taxAmount <= 0)
                            {
                                validateCheck.RuleFor(r => r).Custom((r, context) => {
                                    var failureCode = context.ParentContext.PropertyChain.BuildPropertyName("ItemTotalWithTax");
                                    var failureMessage = $"Detail record No.{i} TaxID: {taxPercent}% have tax percent, but 'ItemTotalWithTax' is not more than 'ItemTotalPrice'";
                                    var validationFailure = new ValidationFailure(failureCode, failureMessage, request.CustomerCashSale.DocumentHeader.DocumentNo, "TaxID have no tax percent but has tax amount.");
                                    context.AddFailure(validationFailure);
                                });
                            }
                            else if (taxPercent == 0 && taxAmount != 0)
                            {
                                validateCheck.RuleFor(r => r).Custom((r, context) => {
                                    var failureCode = context.ParentContext.PropertyChain.BuildPropertyName("ItemTotalWithTax");
                                    var failureMessage = $"Detail record No.{i} TaxID: {taxID} have no tax percent ({taxPercent}%), but 'ItemTotalWithTax' is same as 'ItemTotalPrice'";
                                    var validationFailure = new ValidationFailure(failureCode, failureMessage, request.CustomerCashSale.DocumentHeader.DocumentNo, "TaxID has tax percent but has no tax amount.");
                                    context.AddFailure(validationFailure);
                                });
                            }
                            else
                            {
                                // checking other more throughout validation or passed validation
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the company's posting account for a tax: the AcCompanyTaxAs row for this tax and
        /// company, joined to a chart-of-accounts entry with the same account and company, and to
        /// AcTax. The first match's account number is returned, and Post keeps its default account
        /// when that value is empty. No match throws a DataException naming the tax ID.
        /// </summary>
        private string GetTaxAccountNoByAcTaxID(string acTaxID, string acCompanyID)
        {
            var query = this.Db.From<AcCompanyTaxAs>()
                .Join<AcAccountChart>((taxAs1, chart) => taxAs1.AccountNo == chart.AccountNo && taxAs1.AcCompanyID == chart.AcCompanyID)
                .Join<AcTax>((taxAs2, AcTax) => taxAs2.AcTaxID == AcTax.AcTaxID)
                .Where(taxAs3 => taxAs3.AcTaxID == acTaxID && taxAs3.AcCompanyID == acCompanyID);
            var table = this.Db.Select(query).FirstOrDefault();
            if(table == null) throw new DataException("AcTaxID('" + acTaxID + "') is not found in AcCompanyTaxAs table.");
            return table.AccountNo;
        }
    }
}
