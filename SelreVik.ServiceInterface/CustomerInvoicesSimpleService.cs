/*
 * Creates a customer invoice from a simplified request and posts it. The Post handler converts the
 * request into header and detail types, then checks it in two stages: a fixed validator for the
 * request's own fields, then lookupValidator, which gains a rule each time a database lookup fails
 * and is re-run at several checkpoints. Once all checks pass, it builds one AcCusInvoiceM header
 * with its e-invoice fields, an AcCusInvoiceD row per detail and an AcCusInvoiceDSerial row per
 * serial number. These rows are saved in one transaction, a fixed sequence of posting procedures
 * runs, and the stored invoice is read back for the response. Any failed checkpoint returns
 * through ReturnValidationError before the transaction opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.Text;
using System.Data;
using System.Transactions;

using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.Types.CustomerInvoice;
using SelreVik.ServiceModel.Types.CustomerDeliveryOrder;
using SelreVik.ServiceModel;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using FluentValidation = ServiceStack.FluentValidation;

using SelreVik.ServiceInterface.Helpers;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;

namespace SelreVik.ServiceInterface
{
    using SelreVik.ServiceModel.Types.CustomerDeliveryOrder;
    using SelreVik.ServiceModel.Types.CustomerInvoice;
    /// <summary>
    /// ServiceStack rejects unauthenticated callers before any handler in this class runs, so Post
    /// can assume a session exists.
    /// </summary>
    [Authenticate]
    public class CustomerInvoicesSimpleService : Service
    {
        private const int PageCount = 20;

        /// <summary>
        /// Beyond authentication, the caller must hold this permission string, and ServiceStack
        /// checks it before the body executes.
        /// </summary>
        [RequiredPermission("CustomerInvoice-Transaction.ADD")]
        public ApiResponse<CreateCustomerInvoiceSimpleResponse> Post(CreateCustomerInvoiceSimple request)
        {
            // Sets the command timeout in seconds for commands created on this connection
            // afterwards, which includes the posting procedures near the end of the method.
            Db.SetCommandTimeout(600);

            // Header
            var docHeader = request.CustomerInvoice.DocumentHeader.ConvertTo<AcCusInvoiceMSimple>();

            // Detail item
            var details = request.CustomerInvoice.DocumentDetails.ConvertTo<List<AcCusInvoiceDSimple>>();

            // Data holder Master/Details
            var headerRow = new AcCusInvoiceM();
            // Detail and serial rows are only collected in memory here. They reach the database
            // inside the transaction at the end, so every early validation return leaves nothing
            // written.
            var detailRows = new List<AcCusInvoiceD>();
            var serialRows = new List<AcCusInvoiceDSerial>();

            // The first validator checks the request's own fields. lookupValidator below holds the rules added
            // from database lookups.
            var addValidator = new CustomerInvoiceSimple_Add_Validator();
            var validateResult = new ValidationResult();
            // The first stage inspects only the posted CustomerInvoice. If it fails, no database
            // lookups run at all and its failures go straight back to the caller.
            validateResult = addValidator.Validate(request.CustomerInvoice);
            if (!validateResult.IsValid)
            {
                return ReturnValidationError(validateResult);
            }

            // Starts with no rules. Each lookup block below adds a rule only after its lookup has
            // failed, so an empty validator passes and each added rule produces one failure per
            // Validate call.
            var lookupValidator = new CustomerInvoiceSimpleValidator();

            // Duplicate Document Validation : Start
            {
                // The command returns a single 1 when a matching header row exists. ExecuteScalar
                // returns null for an empty result, so a non-null value means the invoice number
                // is already taken.
                var cmdExists = Db.CreateCommand();
                cmdExists.CommandText = "SELECT 1 As Record FROM AcCusInvoiceM WHERE AcCusInvoiceMID = @AcCusInvoiceMID";
                cmdExists.CommandType = CommandType.Text;
                cmdExists.Parameters.Add(Db.CreateParam("AcCusInvoiceMID", docHeader.AcCusInvoiceMID));
                var scalarExists = cmdExists.ExecuteScalar();
                if (scalarExists != null)
                {
                    // lookupValidator gathers rules as checks fail, and each Validate call re-runs every rule
                    // added so far. A rule is added only when its lookup has already failed, so
                    // the rule itself fails whenever it runs.
                    lookupValidator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        // BuildPropertyName joins the parent context's property chain with
                        // "IsExists". That combined name becomes the Field of the ApiErrorDetail
                        // that ReturnValidationError produces.
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMessage = $"Record already exists. Invoice Number: {docHeader.AcCusInvoiceMID}";
                        var failure = new FluentValidation.Results.ValidationFailure
                        (
                            propertyName,
                            errorMessage,
                            docHeader.AcCusInvoiceMID,
                            "RecordExists"
                        );
                        // The failure carries the invoice number as its attempted value and
                        // "RecordExists" as its error code. Both pass through unchanged to the
                        // caller's error list.
                        context.AddFailure(failure);
                    });
                }
            }
            // Duplicate Document Validation : End

            // Location Validation : Start
            {
                var cmdExists = Db.CreateCommand();
                cmdExists.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
                cmdExists.CommandType = CommandType.Text;
                cmdExists.Parameters.Add(Db.CreateParam("AcLocationID", docHeader.AcLocationID));
                var scalarExists = cmdExists.ExecuteScalar();
                // This test is the reverse of the duplicate check: a null scalar means no location
                // row matched, and that is the failing case.
                if (scalarExists == null)
                {
                    lookupValidator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMessage = $"Location not exists. Location ID: {docHeader.AcLocationID}";
                        var failure = new FluentValidation.Results.ValidationFailure
                        (
                            propertyName,
                            errorMessage,
                            docHeader.AcCusInvoiceMID,
                            "RecordNotExists"
                        );
                        context.AddFailure(failure);
                    });
                }
            }
            // Location Validation : End

            // Customer Validation : Start
            {
                var cmdExists = Db.CreateCommand();
                cmdExists.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
                cmdExists.CommandType = CommandType.Text;
                cmdExists.Parameters.Add(Db.CreateParam("AcCustomerID", docHeader.AcCustomerID));
                var scalarExists = cmdExists.ExecuteScalar();
                // The customer must exist because its term, salesman and currency are read from
                // AcCustomer by index later. This rule stops the method before that read happens.
                if (scalarExists == null)
                {
                    lookupValidator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMessage = $"Customer not exists. Customer ID: {docHeader.AcCustomerID}";
                        var failure = new FluentValidation.Results.ValidationFailure
                        (
                            propertyName,
                            errorMessage,
                            docHeader.AcCusInvoiceMID,
                            "RecordNotExists"
                        );
                        context.AddFailure(failure);
                    });
                }
            }
            // Customer Validation : End

            // Salesman Validation : Start
            var isEnableCustomerSalesman = false;
            {
                // Only a non-null salesman is looked up. The flag set next records that the
                // request named one, and the header later uses it to choose between the posted
                // salesman and the customer's default.
                if (docHeader.AcSalesmanID != null)
                {
                    isEnableCustomerSalesman = true;
                    var cmdExists = Db.CreateCommand();
                    cmdExists.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                    cmdExists.CommandType = CommandType.Text;
                    cmdExists.Parameters.Add(Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID));
                    var scalarExists = cmdExists.ExecuteScalar();
                    if (scalarExists == null)
                    {
                        lookupValidator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var errorMessage = $"Salesman not exists. Salesman ID: {docHeader.AcSalesmanID}";
                            var failure = new FluentValidation.Results.ValidationFailure
                            (
                                propertyName,
                                errorMessage,
                                docHeader.AcCusInvoiceMID,
                                "RecordNotExists"
                            );
                            context.AddFailure(failure);
                        });
                    }
                }
            }
            // Salesman Validation : End

            validateResult = lookupValidator.Validate(request.CustomerInvoice);
            // At this checkpoint the validator holds at most four rules: duplicate, location,
            // customer and salesman. All of their failures are returned together, and no detail
            // row has been examined yet.
            if (!validateResult.IsValid)
            {
                return ReturnValidationError(validateResult);
            }

            // Header row = AcCusInvoiceM

            // Find company config by location (single row)
            var strAcLocationID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String) });

            // This fixed string becomes CreateBy and EditBy on the header, every detail row and
            // every serial row.
            var accAppID = "WEB API";
            // strAcLocationID holds the AcCompanyID read from the location row. The settings query
            // and later stock, tax and serial lookups all use it as the company key.
            var companySystemSettings = Db.SqlList<AcCompanySystemSetting>(
                "SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, EInvoiceMYSConsolidateByDaysAfterMonth, CentRoundOptionCusInvoice FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID"
                , new[] { Db.CreateParam("AcCompanyID", strAcLocationID, dbType: DbType.String) });

            // Supplies the customer's term, default salesman and currency. The header takes these
            // by index from the first returned row.
            var customers = Db.SqlList<AcCustomer>(
                "SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID"
                , new[] { Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, dbType: DbType.String) });

            // Department, job and the discount, tax and trade account numbers all come from the
            // company's settings row, not from the request.
            headerRow.AcAccountDepartmentID = companySystemSettings[0].AcAccountDepartmentID;
            headerRow.AcAccountJobID = companySystemSettings[0].AcAccountJobID;
            headerRow.AcCompanyID = strAcLocationID;
            headerRow.AccountNoDiscount = companySystemSettings[0].AccountNoSalesDiscount;
            headerRow.AccountNoTax = companySystemSettings[0].AccountNoSalesTax;
            headerRow.AccountNoTrade = companySystemSettings[0].AccountNoTradeDebtorControl;
            headerRow.AcCountryID = "";
            headerRow.AcCurrencyID = customers[0].AcCurrencyID;
            headerRow.AcCusInvoiceMID = docHeader.AcCusInvoiceMID;
            headerRow.AcCustomerID = docHeader.AcCustomerID;
            headerRow.AcLocationID = docHeader.AcLocationID;
            // Example: if the request sends salesman S1, the header uses S1; if it sends none, the
            // flag stays false and the customer's AcSalesmanID is used instead.
            if (isEnableCustomerSalesman)
            {
                headerRow.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                headerRow.AcSalesmanID = customers[0].AcSalesmanID;
            }
            headerRow.AcTermID = customers[0].AcTermID;
            headerRow.CreateBy = accAppID;
            headerRow.CreateDate = DateTime.Now;
            // The currency rate is fixed at 1. This is why every local-amount field below simply
            // copies its document-amount counterpart.
            headerRow.CurrencyRate = 1;
            // The header totals are sums of the posted detail values, taken before any detail is
            // validated or changed.
            headerRow.DocumentItemGrossTotal = details.Sum(item => item.ItemGrossTotal);
            headerRow.DocumentItemDiscountTotal = details.Sum(item => item.ItemDiscountAmount);
            headerRow.DocumentItemTotalPrice = details.Sum(item => item.ItemTotalPrice);
            // The document discount is set to 0 further down, so the net amount equals the summed
            // item total price.
            headerRow.DocumentNetAmount = headerRow.DocumentItemTotalPrice;
            headerRow.DocumentCentBalance = docHeader.DocumentCentBalance;
            // Example: items totalling 100.00 and 50.25 give a net of 150.25; a posted cent
            // balance of -0.25 gives a final amount of 150.00.
            headerRow.DocumentFinalAmount = headerRow.DocumentNetAmount + headerRow.DocumentCentBalance;
            headerRow.DocumentDate = docHeader.DocumentDate.Date;
            headerRow.DocumentDiscountAmount = 0;
            headerRow.DocumentDiscountType = "";
            // No tax is calculated here, so each with-GST and without-GST pair gets the same
            // figure and the GST amounts below are set to zero.
            headerRow.DocumentItemDiscountAmountWithGST = headerRow.DocumentItemDiscountTotal;
            headerRow.DocumentItemDiscountAmountWithoutGST = headerRow.DocumentItemDiscountTotal;
            headerRow.DocumentItemGrossTotalWithGST = headerRow.DocumentItemGrossTotal;
            headerRow.DocumentItemGrossTotalWithoutGST = headerRow.DocumentItemGrossTotal;
            headerRow.DocumentItemGSTAmount = 0;
            headerRow.DocumentItemLocalGSTAmount = 0;
            headerRow.DocumentItemTotalPriceWithGST = headerRow.DocumentItemTotalPrice;
            headerRow.DocumentItemTotalPriceWithoutGST = headerRow.DocumentItemTotalPrice;
            // The local cent balance and local final amount repeat the document values, which
            // follows from the currency rate of 1.
            headerRow.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            headerRow.DocumentLocalDiscountAmount = 0;
            headerRow.DocumentLocalFinalAmount = headerRow.DocumentFinalAmount;
            headerRow.DocumentLocalItemDiscountTotalWithGST = headerRow.DocumentItemDiscountTotal;
            headerRow.DocumentLocalItemDiscountTotalWithoutGST = headerRow.DocumentItemDiscountTotal;
            headerRow.DocumentLocalItemGrossTotal = headerRow.DocumentItemGrossTotal;
            headerRow.DocumentLocalItemGrossTotalWithGST = headerRow.DocumentItemGrossTotal;
            headerRow.DocumentLocalItemGrossTotalWithoutGST = headerRow.DocumentItemGrossTotal;
            headerRow.DocumentLocalItemTotalPrice = headerRow.DocumentItemTotalPrice;
            headerRow.DocumentLocalNetAmount = headerRow.DocumentItemTotalPrice;
            headerRow.DocumentNote = "";
            headerRow.DocumentRemark = docHeader.DocumentRemark;
            headerRow.DocumentYourReference = docHeader.DocumentYourReference;
            headerRow.EditBy = accAppID;
            headerRow.EditDate = DateTime.Now;
            headerRow.ExportDeclarationNumber = "";
            headerRow.ExtraRemark1 = docHeader.ExtraRemark1;
            headerRow.ExtraRemark2 = docHeader.ExtraRemark2;
            headerRow.ExtraRemark3 = docHeader.ExtraRemark3;
            headerRow.ExtraRemark4 = docHeader.ExtraRemark4;
            // These header flags are fixed to "N" whatever the request contains.
            headerRow.IsCancel = "N";
            headerRow.IsEnableGST = "N";
            headerRow.IsEnableSLT = "N";
            headerRow.IsEnableSVT = "N";

            // A null setting becomes an empty string and is trimmed before matching. Example: "
            // Enforced " becomes "Enforced" and sets IsRoundCent to "Y".
            string cus_centRoundOption = (companySystemSettings[0].CentRoundOptionCusInvoice ?? "").Trim();
            // Only "Enabled" and "Enforced" produce "Y". "Disabled", "Enabled_N", an empty value
            // and any unrecognised value all produce "N".
            switch (cus_centRoundOption)
            {
                case "Disabled":
                    headerRow.IsRoundCent = "N";
                    break;
                case "Enabled":
                    headerRow.IsRoundCent = "Y";
                    break;
                case "Enabled_N":
                    headerRow.IsRoundCent = "N";
                    break;
                case "Enforced":
                    headerRow.IsRoundCent = "Y";
                    break;
                default:
                    headerRow.IsRoundCent = "N";
                    break;
            }

            headerRow.RefDocumentNo = docHeader.RefDocumentNo;
            headerRow.ShipToAddress1 = docHeader.ShipToAddress1;
            headerRow.ShipToAddress2 = docHeader.ShipToAddress2;
            headerRow.ShipToAddress3 = docHeader.ShipToAddress3;
            headerRow.ShipToAddress4 = docHeader.ShipToAddress4;
            headerRow.ShipToAttention = docHeader.ShipToAttention;
            headerRow.ShipToContact1 = docHeader.ShipToContact1;
            headerRow.ShipToContact2 = docHeader.ShipToContact2;
            headerRow.ShipToFax = docHeader.ShipToFax;
            headerRow.ShipToPhone1 = docHeader.ShipToPhone1;
            headerRow.ShipToPhone2 = docHeader.ShipToPhone2;
            headerRow.ShipToRemark = docHeader.ShipToRemark;
            headerRow.ShipToShipVia = docHeader.ShipToShipVia;
            headerRow.SSTExemptionCertNumber = "";
            // New rows start with Stamp 0. The detail and serial rows use the same starting value.
            headerRow.Stamp = 0;
            headerRow.SubCompanyActionBy = "";
            headerRow.SubCompanyIsImport = "N";
            headerRow.SubCompanyActionDate = DateTime.Today;
            // These are initial defaults only. The deposit section after the detail loop resets
            // them and may overwrite them from a matched sales order.
            headerRow.IsDepositTransaction = "N";
            headerRow.AcCusSalesOrderMID = "";

            // E-Invoice App Level Capability Check
            {
                // Both helpers are built on this service's connection, so their lookups run on the
                // same Db that later saves the invoice.
                var _EInvoiceHelper = new EInvoiceMYSHelper(Db);
                var _StateHelper = new EInvoiceStateHelper(Db);

                // Whether e-invoicing applies depends on the document date and the company ID. The
                // result decides below whether consolidated submission dates are filled in.
                var isAppEInvoiceEnabled = _EInvoiceHelper.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, strAcLocationID);
                var csSetting = _EInvoiceHelper.GetCompanySystemSetting(strAcLocationID);

                var acCompany = _EInvoiceHelper.GetAcCompany(strAcLocationID);
                var acCustomer = _EInvoiceHelper.GetAcCustomer(docHeader.AcCustomerID);

                var isUseTransactionBuyerElement = docHeader.IsUseTransactionBuyerElement;

                // The helper turns the boolean into the string form the header column stores.
                headerRow.IsEnableEInvoiceMYS = _EInvoiceHelper.BooleanToStringYN(isAppEInvoiceEnabled);
                headerRow.IsConsolidatedEInvoice = "N";
                headerRow.EInvoiceDocumentNumber_Consolidated = string.Empty;

                // Only the three exact strings "Open", "Ready to Submit" and "Not Applicable" are
                // copied through. Any other value, including null, is decided by the customer's
                // EInvoiceIsNotApplicable flag.
                if(docHeader.AcEInvoiceDocumentFlowID == "Open")
                {
                    headerRow.AcEInvoiceDocumentFlowID = "Open";
                    headerRow.AcEInvoiceDocumentTypeID = "01";
                    headerRow.AcEInvoiceItemTaxTypeID_Document = "06";
                }
                else if (docHeader.AcEInvoiceDocumentFlowID == "Ready to Submit")
                {
                    headerRow.AcEInvoiceDocumentFlowID = "Ready to Submit";
                    headerRow.AcEInvoiceDocumentTypeID = "01";
                    headerRow.AcEInvoiceItemTaxTypeID_Document = "06";
                }
                else if(docHeader.AcEInvoiceDocumentFlowID == "Not Applicable")
                {
                    headerRow.AcEInvoiceDocumentFlowID = "Not Applicable";
                    // The "Not Applicable" flow pairs document type "NA" with an empty document
                    // tax type. The two submit flows pair "01" with "06".
                    headerRow.AcEInvoiceDocumentTypeID = "NA";
                    headerRow.AcEInvoiceItemTaxTypeID_Document = string.Empty;
                }
                else
                {
                    // In the fallback, a customer flagged "Y" gets the "Not Applicable" codes and
                    // every other customer gets "Ready to Submit". Example: a null flow with
                    // customer flag "N" gives "Ready to Submit".
                    if(acCustomer.EInvoiceIsNotApplicable == "Y")
                    {
                        headerRow.AcEInvoiceDocumentFlowID = "Not Applicable";
                        headerRow.AcEInvoiceDocumentTypeID = "NA";
                        headerRow.AcEInvoiceItemTaxTypeID_Document = string.Empty;
                    }
                    else
                    {
                        headerRow.AcEInvoiceDocumentFlowID = "Ready to Submit";
                        headerRow.AcEInvoiceDocumentTypeID = "01";
                        headerRow.AcEInvoiceItemTaxTypeID_Document = "06";
                    }
                }

                // When e-invoicing is disabled, the three consolidated date fields are not
                // assigned here and keep whatever the new header object held.
                if(isAppEInvoiceEnabled == true)
                {
                    // =================== ConsolidatedEInvoiceEligibleSubmitDateFrom/To ===================
                    // ConsolidatedEInvoiceEligibleSubmitDateFrom = invoice date
                    // ConsolidatedEInvoiceEligibleSubmitDateTo = Day 7 of the next following month

                    var anchor = docHeader.DocumentDate.Date;                             // invoice date
                    // AddMonths clamps to the last valid day, so day 31 still lands inside the
                    // next month. Taking Year and Month from that result moves a December invoice
                    // into January of the following year.
                    var nextMonthFirstDay = new DateTime(anchor.AddMonths(1).Year, anchor.AddMonths(1).Month, 1);

                    var eligibleFrom = anchor;                                      // invoice date
                    var eligibleTo = new DateTime(nextMonthFirstDay.Year, nextMonthFirstDay.Month, 7); // Day 7 of next following month
                    // Example: with the setting 10, day 1 of next month plus 9 days is day 10.
                    // With the setting 0, the result is the last day of the invoice's own month.
                    var scheduled = nextMonthFirstDay.AddDays(companySystemSettings[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);


                    // =================== Assign to entity ===================
                    headerRow.ConsolidatedEInvoiceEligibleSubmitDateFrom = eligibleFrom;
                    headerRow.ConsolidatedEInvoiceEligibleSubmitDateTo = eligibleTo;

                    headerRow.ConsolidatedEInvoiceScheduledSubmitDate = scheduled;
                }
                
                // Supplier details are always copied from the company record. The request cannot
                // override them, unlike the buyer details below.
                headerRow.EInvoiceRegName_Supplier = acCompany.EInvoiceRegName;
                headerRow.EInvoiceRegTIN_Supplier = acCompany.EInvoiceRegTIN;
                headerRow.EInvoiceRegNumber_Supplier = acCompany.EInvoiceRegNumber;
                headerRow.EInvoiceSupplierIsMalaysian = acCompany.EInvoiceIsMalaysian;
                headerRow.EInvoiceSupplierRegType = acCompany.EInvoiceRegType;

                headerRow.EInvoiceSupplierRegNumber_NRIC = acCompany.EInvoiceRegNumber_NRIC;
                headerRow.EInvoiceSupplierRegNumber_PASSPORT = acCompany.EInvoiceRegNumber_PASSPORT;
                headerRow.EInvoiceSupplierRegNumber_BRN = acCompany.EInvoiceRegNumber_BRN;
                headerRow.EInvoiceSupplierRegNumber_ARMY = acCompany.EInvoiceRegNumber_ARMY;

                headerRow.EInvoiceRegSSTNumber_Supplier = acCompany.EInvoiceRegSSTNumber;
                headerRow.EInvoiceRegTourismTaxRegNumber_Supplier = acCompany.EInvoiceRegTourismTaxRegNumber;
                headerRow.EInvoiceRegEmail_Supplier = acCompany.EInvoiceRegEmail;
                headerRow.AcEInvoiceSupplierMSICID_Supplier = acCompany.AcEInvoiceSupplierMSICID;
                headerRow.EInvoiceRegBusinessActivityDescription_Supplier = acCompany.EInvoiceRegBusinessActivityDescription;

                headerRow.EInvoiceAddressLine0_Supplier = acCompany.EInvoiceAddressLine0;
                headerRow.EInvoiceAddressLine1_Supplier = acCompany.EInvoiceAddressLine1;
                headerRow.EInvoiceAddressLine2_Supplier = acCompany.EInvoiceAddressLine2;
                headerRow.EInvoiceAddressPostalZone_Supplier = acCompany.EInvoiceAddressPostalZone;
                headerRow.EInvoiceAddressCityName_Supplier = acCompany.EInvoiceAddressCityName;
                headerRow.AcEInvoiceAddressStateID_Supplier = acCompany.AcEInvoiceAddressStateID;
                headerRow.AcEInvoiceAddressCountryID_Supplier = acCompany.AcEInvoiceAddressCountryID;
                headerRow.EInvoiceRegContactNumber_Supplier = acCompany.EInvoiceRegContactNumber;

                // E-Invoice Buyer
                if(isUseTransactionBuyerElement == false)
                {
                    headerRow.EInvoiceRegName_Buyer = acCustomer.EInvoiceRegName;
                    headerRow.EInvoiceRegTIN_Buyer = acCustomer.EInvoiceRegTIN;
                    // An empty customer TIN is replaced with a fixed TIN string, so the header
                    // never carries a blank buyer TIN.
                    if (string.IsNullOrEmpty(headerRow.EInvoiceRegTIN_Buyer)) { headerRow.EInvoiceRegTIN_Buyer = "EI00000000010"; }
                    headerRow.EInvoiceRegNumber_Buyer = acCustomer.EInvoiceRegNumber;
                    headerRow.EInvoiceBuyerIsMalaysian = acCustomer.EInvoiceIsMalaysian;
                    headerRow.EInvoiceBuyerRegType = acCustomer.EInvoiceRegType;
                    // The registration type picks which one per-type number column is filled. If
                    // the customer's number for that type is empty, the general registration
                    // number is used. An unrecognised type fills none of the four.
                    if (headerRow.EInvoiceBuyerRegType == "NRIC")
                    {
                        headerRow.EInvoiceBuyerRegNumber_NRIC = acCustomer.EInvoiceRegNumber_NRIC;
                        if (string.IsNullOrEmpty(headerRow.EInvoiceBuyerRegNumber_NRIC)) { headerRow.EInvoiceBuyerRegNumber_NRIC = headerRow.EInvoiceRegNumber_Buyer; }
                    }
                    else if (headerRow.EInvoiceBuyerRegType == "BRN")
                    {
                        headerRow.EInvoiceBuyerRegNumber_BRN = acCustomer.EInvoiceRegNumber_BRN;
                        if (string.IsNullOrEmpty(headerRow.EInvoiceBuyerRegNumber_BRN)) { headerRow.EInvoiceBuyerRegNumber_BRN = headerRow.EInvoiceRegNumber_Buyer; }
                    }
                    else if (headerRow.EInvoiceBuyerRegType == "PASSPORT")
                    {
                        headerRow.EInvoiceBuyerRegNumber_PASSPORT = acCustomer.EInvoiceRegNumber_PASSPORT;
                        if (string.IsNullOrEmpty(headerRow.EInvoiceBuyerRegNumber_PASSPORT)) { headerRow.EInvoiceBuyerRegNumber_PASSPORT = headerRow.EInvoiceRegNumber_Buyer; }
                    }
                    else if (headerRow.EInvoiceBuyerRegType == "ARMY")
                    {
                        headerRow.EInvoiceBuyerRegNumber_ARMY = acCustomer.EInvoiceRegNumber_ARMY;
                        if (string.IsNullOrEmpty(headerRow.EInvoiceBuyerRegNumber_ARMY)) { headerRow.EInvoiceBuyerRegNumber_ARMY = headerRow.EInvoiceRegNumber_Buyer; }
                    }
                    headerRow.EInvoiceRegSSTNumber_Buyer = acCustomer.EInvoiceRegSSTNumber;
                    // Blank SST number, email, postal zone and city become "NA". A blank country
                    // becomes "MYS", and that country is used in the state lookup that follows.
                    if (string.IsNullOrEmpty(headerRow.EInvoiceRegSSTNumber_Buyer)) { headerRow.EInvoiceRegSSTNumber_Buyer = "NA"; }
                    headerRow.EInvoiceRegEmail_Buyer = acCustomer.EInvoiceRegEmail;
                    if (string.IsNullOrEmpty(headerRow.EInvoiceRegEmail_Buyer)) { headerRow.EInvoiceRegEmail_Buyer = "NA"; }
                    headerRow.EInvoiceAddressLine0_Buyer = acCustomer.EInvoiceAddressLine0;
                    headerRow.EInvoiceAddressLine1_Buyer = acCustomer.EInvoiceAddressLine1;
                    headerRow.EInvoiceAddressLine2_Buyer = acCustomer.EInvoiceAddressLine2;
                    headerRow.EInvoiceAddressPostalZone_Buyer = acCustomer.EInvoiceAddressPostalZone;
                    if (string.IsNullOrEmpty(headerRow.EInvoiceAddressPostalZone_Buyer)) { headerRow.EInvoiceAddressPostalZone_Buyer = "NA"; }
                    headerRow.EInvoiceAddressCityName_Buyer = acCustomer.EInvoiceAddressCityName;
                    if (string.IsNullOrEmpty(headerRow.EInvoiceAddressCityName_Buyer)) { headerRow.EInvoiceAddressCityName_Buyer = "NA"; }
                    headerRow.AcEInvoiceAddressCountryID_Buyer = acCustomer.AcEInvoiceAddressCountryID;
                    if (string.IsNullOrEmpty(headerRow.AcEInvoiceAddressCountryID_Buyer)) { headerRow.AcEInvoiceAddressCountryID_Buyer = "MYS"; }
                    headerRow.AcEInvoiceAddressStateID_Buyer = _StateHelper.ResolveStateIdOrDefault(
                        acCustomer.AcEInvoiceAddressStateID, headerRow.AcEInvoiceAddressCountryID_Buyer);
                    if (headerRow.AcEInvoiceAddressStateID_Buyer == "17")
                    {
                        headerRow.AcEInvoiceAddressStateID_Buyer = _StateHelper.GetStateIdFromAddress(
                            headerRow.EInvoiceAddressLine0_Buyer,
                            headerRow.AcEInvoiceAddressCountryID_Buyer);
                    }
                    // The phone number is cleaned by the sanitizer, with "0000000000" as the
                    // fallback value handed to it.
                    headerRow.EInvoiceRegContactNumber_Buyer = ContactNumberSanitizerHelper.SanitizePhone20(
                        acCustomer.EInvoiceRegContactNumber, "0000000000");
                    // The address lines are copied into locals because C# cannot pass properties
                    // by ref. Lines longer than 150 characters move their overflow to the
                    // following lines, and the results are written back.
                    var line0 = headerRow.EInvoiceAddressLine0_Buyer;
                    var line1 = headerRow.EInvoiceAddressLine1_Buyer;
                    var line2 = headerRow.EInvoiceAddressLine2_Buyer;
                    EInvoiceStateHelper.SplitOverflowToNextLines(
                        ref line0,
                        ref line1,
                        ref line2,
                        150
                    );
                    headerRow.EInvoiceAddressLine0_Buyer = line0;
                    headerRow.EInvoiceAddressLine1_Buyer = line1;
                    headerRow.EInvoiceAddressLine2_Buyer = line2;
                }
                else // Use the specified transaction Buyer Element
                {
                    // A request value replaces the master value whenever it is non-null, even if
                    // it is an empty string.
                    if (docHeader.EInvoiceRegName_Buyer != null) { headerRow.EInvoiceRegName_Buyer = docHeader.EInvoiceRegName_Buyer; }
                    else { headerRow.EInvoiceRegName_Buyer = acCustomer.EInvoiceRegName; }

                    if (docHeader.EInvoiceRegTIN_Buyer != null) { headerRow.EInvoiceRegTIN_Buyer = docHeader.EInvoiceRegTIN_Buyer; }
                    else { headerRow.EInvoiceRegTIN_Buyer = acCustomer.EInvoiceRegTIN; }
                    // Example: a request TIN of "" passes the null test above, overrides the
                    // customer's TIN, and is then replaced here with the fixed TIN string.
                    if (string.IsNullOrEmpty(headerRow.EInvoiceRegTIN_Buyer)) { headerRow.EInvoiceRegTIN_Buyer = "EI00000000010"; }

                    if (docHeader.EInvoiceRegNumber_Buyer != null) { headerRow.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer; }
                    else { headerRow.EInvoiceRegNumber_Buyer = acCustomer.EInvoiceRegNumber; }

                    if (docHeader.EInvoiceBuyerIsMalaysian != null) { headerRow.EInvoiceBuyerIsMalaysian = docHeader.EInvoiceBuyerIsMalaysian; }
                    else { headerRow.EInvoiceBuyerIsMalaysian = acCustomer.EInvoiceIsMalaysian; }
                    // Unlike the customer-only branch, this branch also defaults a blank Malaysian
                    // flag to "Y" and a blank registration type to "NRIC".
                    if (string.IsNullOrEmpty(headerRow.EInvoiceBuyerIsMalaysian)) { headerRow.EInvoiceBuyerIsMalaysian = "Y"; }

                    if (docHeader.EInvoiceBuyerRegType != null) { headerRow.EInvoiceBuyerRegType = docHeader.EInvoiceBuyerRegType; }
                    else { headerRow.EInvoiceBuyerRegType = acCustomer.EInvoiceRegType; }
                    if (string.IsNullOrEmpty(headerRow.EInvoiceBuyerRegType)) { headerRow.EInvoiceBuyerRegType = "NRIC"; }

                    if (docHeader.EInvoiceRegNumber_Buyer != null) { headerRow.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer; }
                    else { headerRow.EInvoiceRegNumber_Buyer = acCustomer.EInvoiceRegNumber; }

                    // In this branch the per-type number always copies the general registration
                    // number, never the customer's own per-type columns.
                    if (headerRow.EInvoiceBuyerRegType == "NRIC") {
                        headerRow.EInvoiceBuyerRegNumber_NRIC = headerRow.EInvoiceRegNumber_Buyer;
                    }
                    else if (headerRow.EInvoiceBuyerRegType == "BRN") {
                        headerRow.EInvoiceBuyerRegNumber_BRN = headerRow.EInvoiceRegNumber_Buyer;
                    }
                    else if (headerRow.EInvoiceBuyerRegType == "PASSPORT") {
                        headerRow.EInvoiceBuyerRegNumber_PASSPORT = headerRow.EInvoiceRegNumber_Buyer;
                    }
                    else if (headerRow.EInvoiceBuyerRegType == "ARMY") {
                        headerRow.EInvoiceBuyerRegNumber_ARMY = headerRow.EInvoiceRegNumber_Buyer;
                    }

                    if (docHeader.EInvoiceRegSSTNumber_Buyer != null) { headerRow.EInvoiceRegSSTNumber_Buyer = docHeader.EInvoiceRegSSTNumber_Buyer; }
                    else { headerRow.EInvoiceRegSSTNumber_Buyer = acCustomer.EInvoiceRegSSTNumber; }
                    if (string.IsNullOrEmpty(headerRow.EInvoiceRegSSTNumber_Buyer)) { headerRow.EInvoiceRegSSTNumber_Buyer = "NA"; }

                    if (docHeader.EInvoiceRegEmail_Buyer != null) { headerRow.EInvoiceRegEmail_Buyer = docHeader.EInvoiceRegEmail_Buyer; }
                    else { headerRow.EInvoiceRegEmail_Buyer = acCustomer.EInvoiceRegEmail; }
                    if (string.IsNullOrEmpty(headerRow.EInvoiceRegEmail_Buyer)) { headerRow.EInvoiceRegEmail_Buyer = "NA"; }

                    if (docHeader.EInvoiceAddressLine0_Buyer != null) {
                        headerRow.EInvoiceAddressLine0_Buyer = docHeader.EInvoiceAddressLine0_Buyer;
                        headerRow.EInvoiceAddressLine1_Buyer = docHeader.EInvoiceAddressLine1_Buyer;
                        headerRow.EInvoiceAddressLine2_Buyer = docHeader.EInvoiceAddressLine2_Buyer;
                    } else {
                        headerRow.EInvoiceAddressLine0_Buyer = acCustomer.EInvoiceAddressLine0;
                        headerRow.EInvoiceAddressLine1_Buyer = acCustomer.EInvoiceAddressLine1;
                        headerRow.EInvoiceAddressLine2_Buyer = acCustomer.EInvoiceAddressLine2;
                    }

                    if (docHeader.EInvoiceAddressPostalZone_Buyer != null) { headerRow.EInvoiceAddressPostalZone_Buyer = docHeader.EInvoiceAddressPostalZone_Buyer; }
                    else { headerRow.EInvoiceAddressPostalZone_Buyer = acCustomer.EInvoiceAddressPostalZone; }
                    if (string.IsNullOrEmpty(headerRow.EInvoiceAddressPostalZone_Buyer)) { headerRow.EInvoiceAddressPostalZone_Buyer = "NA"; }

                    if (docHeader.EInvoiceAddressCityName_Buyer != null) { headerRow.EInvoiceAddressCityName_Buyer = docHeader.EInvoiceAddressCityName_Buyer; }
                    else { headerRow.EInvoiceAddressCityName_Buyer = acCustomer.EInvoiceAddressCityName; }
                    if (string.IsNullOrEmpty(headerRow.EInvoiceAddressCityName_Buyer)) { headerRow.EInvoiceAddressCityName_Buyer = "NA"; }

                    if (docHeader.AcEInvoiceAddressCountryID_Buyer != null) { headerRow.AcEInvoiceAddressCountryID_Buyer = docHeader.AcEInvoiceAddressCountryID_Buyer; }
                    else { headerRow.AcEInvoiceAddressCountryID_Buyer = acCustomer.AcEInvoiceAddressCountryID; }
                    if (string.IsNullOrEmpty(headerRow.AcEInvoiceAddressCountryID_Buyer)) { headerRow.AcEInvoiceAddressCountryID_Buyer = "MYS"; }

                    // The state uses the same priority: the request value when non-null, otherwise
                    // the customer's. It is then resolved exactly as in the other branch.
                    var rawStateId = (docHeader.AcEInvoiceAddressStateID_Buyer
                                      ?? acCustomer.AcEInvoiceAddressStateID);

                    headerRow.AcEInvoiceAddressStateID_Buyer = _StateHelper.ResolveStateIdOrDefault(
                        rawStateId, headerRow.AcEInvoiceAddressCountryID_Buyer);
                    if (headerRow.AcEInvoiceAddressStateID_Buyer == "17")
                    {
                        headerRow.AcEInvoiceAddressStateID_Buyer = _StateHelper.GetStateIdFromAddress(
                            headerRow.EInvoiceAddressLine0_Buyer,
                            headerRow.AcEInvoiceAddressCountryID_Buyer);
                    }
                    var line0 = headerRow.EInvoiceAddressLine0_Buyer;
                    var line1 = headerRow.EInvoiceAddressLine1_Buyer;
                    var line2 = headerRow.EInvoiceAddressLine2_Buyer;
                    EInvoiceStateHelper.SplitOverflowToNextLines(
                        ref line0,
                        ref line1,
                        ref line2,
                        150
                    );
                    headerRow.EInvoiceAddressLine0_Buyer = line0;
                    headerRow.EInvoiceAddressLine1_Buyer = line1;
                    headerRow.EInvoiceAddressLine2_Buyer = line2;
                    // The phone uses a whitespace test instead of a null test, so a blank posted
                    // number falls back to the customer's number before sanitising.
                    var reg = string.IsNullOrWhiteSpace(docHeader.EInvoiceRegContactNumber_Buyer)
                        ? acCustomer.EInvoiceRegContactNumber
                        : docHeader.EInvoiceRegContactNumber_Buyer;
                    headerRow.EInvoiceRegContactNumber_Buyer = ContactNumberSanitizerHelper.SanitizePhone20(reg, "0000000000");
                }
                

                // E-Invoice General
                var eInvoiceInit = _EInvoiceHelper.InitEInvoiceData(strAcLocationID);
                // If the helper returns no initial data, the version falls back to the literal
                // "1.0".
                if (eInvoiceInit != null) { headerRow.EInvoiceVersion = eInvoiceInit.EInvoiceVersion; }
                else { headerRow.EInvoiceVersion = "1.0"; }
                // The e-invoice document number is the invoice ID itself. Original UUID, cancel
                // reason and signature start empty.
                headerRow.EInvoiceDocumentNumber = headerRow.AcCusInvoiceMID;
                headerRow.EInvoiceValidationUUID_Original = string.Empty;
                headerRow.EInvoiceCancelReason = string.Empty;
                headerRow.EInvoiceDate = docHeader.DocumentDate.Date;
                // The date comes from the document, and the time of day comes from the server
                // clock when the request runs.
                headerRow.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(DateTime.Now.TimeOfDay);
                headerRow.EInvoiceIssuerDigitalSignature = string.Empty;

                
                // The e-invoice currency comes from the helper's customer record, and its rate is
                // fixed at 1, matching the header's own rate.
                headerRow.AcEInvoiceCurrencyID = acCustomer.AcCurrencyID;
                headerRow.EInvoiceCurrencyRate = 1.0M;
                headerRow.AcEInvoiceBillingFrequencyID = null;
                headerRow.EInvoiceBillingPeriodStartDate = null;
                headerRow.EInvoiceBillingPeriodEndDate = null;

                headerRow.EInvoiceDocumentTaxAmountPerTaxType = 0;
                headerRow.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0;
                headerRow.EInvoiceDocumentTaxExemptionDetails = null;
                headerRow.EInvoiceDocumentAmountExemptedFromTax = 0;

                // The discount total adds the item discount to the document discount, which is 0
                // here. It therefore equals the summed item discounts.
                headerRow.EInvoiceTotalDiscountValue = headerRow.DocumentItemDiscountAmountWithoutGST + headerRow.DocumentDiscountAmount;
                headerRow.EInvoiceRoundingAmount = headerRow.DocumentCentBalance;
                headerRow.EInvoiceTotalFeeChargeAmount = 0;
                // Total tax is the header GST amount set to 0 above. Excluding-tax and
                // including-tax totals therefore differ only by the zero document discount.
                headerRow.EInvoiceTotalTaxAmount = headerRow.DocumentItemGSTAmount;
                headerRow.EInvoiceTotalNetAmount = headerRow.DocumentNetAmount;
                headerRow.EInvoiceTotalExcludingTax = headerRow.DocumentItemTotalPriceWithoutGST - headerRow.DocumentDiscountAmount;
                headerRow.EInvoiceTotalIncludingTax = headerRow.DocumentNetAmount;
                // Example: a net amount of 150.25 with a cent balance of -0.25 gives a rounding
                // amount of -0.25 and a payable amount of 150.00.
                headerRow.EInvoiceTotalPayableAmount = headerRow.DocumentFinalAmount;

                headerRow.AcEInvoicePaymentModeID = null;
                headerRow.EInvoiceSupplierBankAccountNumber = null;
                headerRow.EInvoicePaymentTerms = null;
                headerRow.EInvoicePrePaymentAmount = 0;
                headerRow.EInvoicePrePaymentDate = null;
                headerRow.EInvoicePrePaymentDateTime = null;
                headerRow.EInvoicePrePaymentReferenceNumber = null;
                headerRow.EInvoiceBillReferenceNumber = null;
                // Shipping, customs and prepayment fields are cleared to null or zero. Billing is
                // marked the same as shipping, and no recipient is applicable.
                headerRow.EInvoiceIsShippingRecipientApplicable = "N";
                headerRow.EInvoiceIsBillingSameAsShipping = "Y";
                headerRow.EInvoiceShippingRecipientName = null;
                headerRow.EInvoiceShippingRecipientAddressLine0 = null;
                headerRow.EInvoiceShippingRecipientAddressLine1 = null;
                headerRow.EInvoiceShippingRecipientAddressLine2 = null;
                headerRow.EInvoiceShippingRecipientAddressPostalZone = null;
                headerRow.EInvoiceShippingRecipientAddressCityName = null;
                headerRow.AcEInvoiceAddressStateID_ShippingRecipient = null;
                headerRow.AcEInvoiceAddressCountryID_ShippingRecipient = null;
                headerRow.EInvoiceShippingRecipientTIN = null;
                headerRow.EInvoiceShippingRecipientRegNumber = null;
                headerRow.EInvoiceShippingRecipientIsMalaysian = "Y";
                headerRow.EInvoiceShippingRecipientRegType = "BRN";
                headerRow.EInvoiceShippingRecipientRegNumber_NRIC = null;
                headerRow.EInvoiceShippingRecipientRegNumber_PASSPORT = null;
                headerRow.EInvoiceShippingRecipientRegNumber_BRN = null;
                headerRow.EInvoiceShippingRecipientRegNumber_ARMY = null;
                headerRow.EInvoiceCustomsFormReferenceNumber = null;
                headerRow.EInvoiceIncoterms = null;
                headerRow.EInvoiceFreeTradeAgreement = null;
                headerRow.EInvoiceAuthorisationNumberForCertifiedExporter = null;
                headerRow.EInvoiceCustomsFormNo2ReferenceNumber = null;
                headerRow.EInvoiceAdditionalDiscountAmount = 0;
                headerRow.EInvoiceAdditionalFeeAmount = 0;
                headerRow.EInvoiceOtherChargesIsEnabled = "N";
                headerRow.EInvoiceOtherChargesAmount = 0;
                headerRow.EInvoiceOtherChargesReason = null;
            }

            // Details row : AcCusInvoiceD
            foreach (var detRow in details)
            {
                // Set empty default value for mandatory field
                {
                    // Null match fields are replaced before the checks below, so the match block
                    // sees "N" or "" instead of null, and the later copy to newRow reads these
                    // values.
                    if (detRow.MatchIsActive == null) { detRow.MatchIsActive = "N"; }
                    if (detRow.MatchType == null) { detRow.MatchType = ""; }
                    if (detRow.MatchDocumentNo == null) { detRow.MatchDocumentNo = ""; }
                }

                // companyStocks[0] is read unconditionally later for serial flags, accounts and
                // barcode. Every path below therefore either puts at least one element in the list
                // or returns.
                var companyStocks = new List<Acvw_AcStockCompany>();

                // Stock Validation : Start
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    // When both stock and UOM are empty strings, a blank placeholder row is used
                    // and no lookup runs. Its null serial flag matches neither serial rule, and
                    // its null accounts defer to the company settings.
                    var acStockCompany = new Acvw_AcStockCompany();
                    companyStocks.Add(acStockCompany);
                }
                else
                {
                    // By default a stock is found by stock ID and UOM. With the flag set, the
                    // posted AcStockID is treated as an AcStockCompanyID and the UOM is ignored.
                    // Both lookups are limited to the company.
                    if(docHeader.IsUseAcStockCompanyIDForStockValidation == false)
                    {
                        companyStocks = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID, StockIsSerialNumber FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[]
                        {
                            Db.CreateParam("AcCompanyID", strAcLocationID, dbType: DbType.String),
                            Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String),
                            Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String),
                        });
                    }
                    else
                    {
                        companyStocks = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID, StockIsSerialNumber FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockCompanyID = @AcStockCompanyID", new[]
                        {
                            Db.CreateParam("AcCompanyID", strAcLocationID, dbType: DbType.String),
                            Db.CreateParam("AcStockCompanyID", detRow.AcStockID, dbType: DbType.String)
                        });
                    }
                    
                    // An unmatched stock is checked straight away because the code after this
                    // point indexes companyStocks[0]. The response carries every failure gathered
                    // so far.
                    if (companyStocks.Count == 0)
                    {
                        lookupValidator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var errorMessage = $"Stock not exists. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}";
                            var failure = new FluentValidation.Results.ValidationFailure
                            (
                                propertyName,
                                errorMessage,
                                docHeader.AcCusInvoiceMID,
                                "RecordNotExists"
                            );
                            context.AddFailure(failure);
                        });

                        validateResult = lookupValidator.Validate(request.CustomerInvoice);
                        if (!validateResult.IsValid)
                        {
                            return ReturnValidationError(validateResult);
                        }
                    }
                    else
                    {
                        // The posted IDs are replaced with the view's values. In AcStockCompanyID
                        // mode this turns the posted ID into the actual stock ID and UOM used for
                        // every later row and lookup.
                        detRow.AcStockID = companyStocks[0].AcStockID;
                        detRow.AcStockUOMID = companyStocks[0].AcStockUOMID;
                    }
                }
                // Stock Validation : End

                // Serial Number Stock Validatio :Start
                if (companyStocks[0].StockIsSerialNumber == "Y")
                {
                    // The lambda captures detRow. A C# foreach variable is a fresh variable on
                    // each pass, so rules from earlier rows still check their own row when lookupValidator
                    // runs again. Example: a serial-number stock with quantity 3 needs exactly 3
                    // AcCusInvoiceDSerial entries. A null list gets a separate message.
                    lookupValidator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        if (detRow.AcCusInvoiceDSerial == null || detRow.AcCusInvoiceDSerial.Count != detRow.ItemQuantity)
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("SerialStock");

                            string errorMessage;
                            if (detRow.AcCusInvoiceDSerial == null)
                            {
                                errorMessage = $"Is Serial Number Stock. Stock ID: {detRow.AcStockID}; UOM ID: {detRow.AcStockUOMID} is a Serial Number Stock. Please add AcCusInvoiceDSerial.";
                            }
                            else
                            {
                                errorMessage = $"The count of serial numbers ({detRow.AcCusInvoiceDSerial.Count}) must be equal to the ItemQuantity ({detRow.ItemQuantity}). Stock ID: {detRow.AcStockID}; UOM ID: {detRow.AcStockUOMID}.";
                            }

                            var failure = new FluentValidation.Results.ValidationFailure
                                (
                                propertyName,
                                errorMessage,
                                docHeader.AcCusInvoiceMID,
                                "SerialNumberMismatch"
                                );
                            context.AddFailure(failure);
                        }
                    });
                }
                // A non-serial stock is rejected only when it carries at least one serial entry. A
                // null or empty list passes.
                if (companyStocks[0].StockIsSerialNumber == "N" && detRow.AcCusInvoiceDSerial != null && detRow.AcCusInvoiceDSerial.Any())
                {
                    lookupValidator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("SerialStock");
                        var errorMessage = $"Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID} is not a Serial Number Stock";
                        var failure = new FluentValidation.Results.ValidationFailure
                        (
                            propertyName,
                            errorMessage,
                            docHeader.AcCusInvoiceMID,
                            "Unnecessary AcCusInvoiceDSerial"
                        );
                        context.AddFailure(failure);
                    });
                }
                // Serial Number Stock Validatio :End

                // Matching Info Validation : Start
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    // A blank flag skips matching altogether. A value other than "Y" or "N" gets a
                    // rule, and only "Y" goes on to query the match source.
                    if(detRow.MatchIsActive != "Y" && detRow.MatchIsActive != "N")
                    {
                        lookupValidator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("MatchIsActive");
                            var errorMessage = $"MatchIsActive value provided must be Y/N. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}";
                            var failure = new FluentValidation.Results.ValidationFailure
                            (
                                propertyName,
                                errorMessage,
                                docHeader.AcCusInvoiceMID,
                                "Invalid_YN"
                            );
                            context.AddFailure(failure);
                        });
                    }
                    else
                    {
                        if (detRow.MatchIsActive == "Y")
                        {
                            // The stored procedure looks up the referenced document line by type,
                            // number and item number. Only its first returned row is used.
                            var docStockMatchInfo = Db.SqlList<DocumentStockMatchInfo>(
                                "EXEC dbo.pfGetDocumentStockMatchInfo @MatchType, @MatchDocumentNo, @MatchItemNo", new
                                {
                                    MatchType = detRow.MatchType,
                                    MatchDocumentNo = detRow.MatchDocumentNo,
                                    MatchItemNo = detRow.MatchItemNo,
                                });

                            if(docStockMatchInfo.Count > 0)
                            {
                                // Example: a balance of 5 with quantity 6 adds an overmatch rule,
                                // while a quantity of 5 passes. The message shows both values with
                                // four decimals.
                                if(docStockMatchInfo[0].ItemBalanceQuantity < detRow.ItemQuantity)
                                {
                                    lookupValidator.RuleFor(r => r)
                                        .Custom((r, context) =>
                                        {
                                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("QuantityOvermatched");
                                            var errorMessage = $"Quantity overmatched. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}. Quantity: {detRow.ItemQuantity:n4}; Quantity Available for Matching: {docStockMatchInfo[0].ItemBalanceQuantity:n4}";
                                            var failure = new FluentValidation.Results.ValidationFailure
                                            (
                                                propertyName,
                                                errorMessage,
                                                docHeader.AcCusInvoiceMID,
                                                "QuantityOvermatched"
                                            );
                                            context.AddFailure(failure);
                                        });
                                }
                            }
                            else
                            {
                                // An empty result means the referenced document line was not
                                // found, and that is reported with the match type and document
                                // number.
                                lookupValidator.RuleFor(r => r)
                                    .Custom((r, context) =>
                                    {
                                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("MatchInfoNotFound");
                                        var errorMessage = $"Match document not exists. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}. Quantity: {detRow.ItemQuantity:n4}. Match Document Type: {detRow.MatchType}; Match Document Number {detRow.MatchDocumentNo}";
                                        var failure = new FluentValidation.Results.ValidationFailure
                                        (
                                            propertyName,
                                            errorMessage,
                                            docHeader.AcCusInvoiceMID,
                                            "RecordNotExists"
                                        );
                                        context.AddFailure(failure);
                                    });
                            }
                        }
                    }
                }
                // Matching Info Validation : End

                // Apply lookupValidator validation
                {
                    // This checkpoint runs once per detail row. Processing therefore stops at the
                    // first row that fails a serial or match rule, before that row is built.
                    validateResult = lookupValidator.Validate(request.CustomerInvoice);
                    if (!validateResult.IsValid)
                    {
                        return ReturnValidationError(validateResult);
                    }
                }


                // Detail row
                var newRow = new AcCusInvoiceD()
                {
                    AcCusInvoiceDID = Guid.NewGuid().ToString(),
                    AcCusInvoiceMID = docHeader.AcCusInvoiceMID,
                    ItemNo = detRow.ItemNo,
                    ItemDisplaySeq = detRow.ItemNo,
                    AcCompanyID = strAcLocationID,
                    AcStockID = detRow.AcStockID,
                    AcStockUOMID = detRow.AcStockUOMID,
                    ItemUnitPrice = detRow.ItemUnitPrice,
                    ItemQuantity = detRow.ItemQuantity,
                    ItemGrossTotal = detRow.ItemGrossTotal,
                    ItemDiscountType = detRow.ItemDiscountAmount.ToString(),
                    ItemDiscountAmount = detRow.ItemDiscountAmount,
                    ItemTotalPrice = detRow.ItemTotalPrice,
                    ItemCurrencyRate = 1,
                    ItemLocalGrossTotal = detRow.ItemGrossTotal,
                    ItemLocalDiscountAmount = detRow.ItemDiscountAmount,
                    ItemLocalTotalPrice = detRow.ItemTotalPrice,
                    ItemRemark1 = detRow.ItemRemark1,
                    ItemRemark2 = "",
                    AcSalesmanID = headerRow.AcSalesmanID,
                    AcSalesmanID02 = "",
                    MatchIsActive = "N",
                    MatchType = "",
                    MatchDocumentNo = "",
                    MatchItemNo = 0,
                    CreateBy = accAppID,
                    CreateDate = DateTime.Now,
                    EditBy = accAppID,
                    EditDate = DateTime.Now,
                    Stamp = 0,
                    AcMRMeterTypeID = detRow.AcMRMeterTypeID,
                    MRLastMeter = detRow.MRLastMeter ?? 0,
                    MRNewMeter = detRow.MRNewMeter ?? 0,
                    MRBillDateFrom = detRow.MRBillDateFrom,
                    MRBillDateTo = detRow.MRBillDateTo,
                };

                // Get tax related info from AcStock
                {
                    // Tax defaults come from a stored procedure for the company, stock and UOM.
                    // FirstOrDefault yields null when nothing is returned, which selects the last
                    // branch below.
                    var companyStockInfo = Db.SqlList<StockTaxInfo>("EXEC dbo.pfapi70120GetStockTaxInfo @AcCompanyID, @AcStockID, @AcStockUOMID", new
                    {
                        AcCompanyID = strAcLocationID,
                        AcStockID = detRow.AcStockID,
                        AcStockUOMID = detRow.AcStockUOMID
                    }).FirstOrDefault();

                    // Attempt to use the given detail row info
                    var normalizedPosted = (detRow.AcTaxID ?? "").Trim();
                    // The AcTax table is queried only for a non-blank posted tax ID. A posted ID
                    // without a percent row is ignored, and the stock-driven branch runs instead.
                    var taxPercent = normalizedPosted.Length > 0
                                    ? Db.Scalar<decimal?>(
                                        "SELECT TaxPercent FROM AcTax WHERE AcTaxID = @id",
                                        new { id = normalizedPosted })
                                    : null;
                    if (normalizedPosted.Length > 0 && taxPercent.HasValue)
                    {
                        newRow.AcTaxID = normalizedPosted;
                        newRow.ItemGSTPercent = taxPercent.Value;

                        // The inclusive flag is taken from the posted value first, then the
                        // stock's flag, and otherwise "Y". The tariff is copied only when the
                        // stock info has one.
                        newRow.ItemIsGSTInclusive = !string.IsNullOrWhiteSpace(detRow.ItemIsGSTInclusive)
                                                    ? detRow.ItemIsGSTInclusive
                                                    : (companyStockInfo != null && !string.IsNullOrWhiteSpace(companyStockInfo.StockIsGSTInclusive))
                                                        ? companyStockInfo.StockIsGSTInclusive
                                                        : "Y"; // default if nothing else

                        newRow.ItemIsCapitalGoods = "N";
                        if (companyStockInfo != null && !string.IsNullOrWhiteSpace(companyStockInfo.AcTariffID))
                            newRow.AcTariffID = companyStockInfo.AcTariffID;
                    }
                    // else fall back to AcStock-driven tax info
                    else if (companyStockInfo != null)
                    {
                        // In the stock-driven branch, the tax ID and percent are set only when the
                        // stock info provides them. Otherwise newRow keeps its initial values.
                        if(!string.IsNullOrWhiteSpace(companyStockInfo.AcTaxID))
                            newRow.AcTaxID = companyStockInfo.AcTaxID;

                        if (!string.IsNullOrWhiteSpace(companyStockInfo.StockIsGSTInclusive))
                            newRow.ItemIsGSTInclusive = companyStockInfo.StockIsGSTInclusive;
                        else 
                            newRow.ItemIsGSTInclusive = "Y";

                        newRow.ItemIsCapitalGoods = "N";
                        if (companyStockInfo.TaxPercent != null) { newRow.ItemGSTPercent = companyStockInfo.TaxPercent.Value; }

                        if (!string.IsNullOrWhiteSpace(companyStockInfo.AcTariffID))
                            newRow.AcTariffID = companyStockInfo.AcTariffID;
                    }
                    else
                    {
                        // Final safety defaults
                        newRow.ItemIsGSTInclusive = "Y";
                        newRow.ItemIsCapitalGoods = "N";
                    }
                }

                // Price info
                newRow.ItemUnitPriceInput = detRow.ItemUnitPrice;

                // With no tax calculation, the with-GST and without-GST unit price, gross,
                // discount and total fields all repeat the posted figures. The row's GST amounts
                // are zero.
                newRow.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                newRow.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;

                newRow.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                newRow.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;

                newRow.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                newRow.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;

                newRow.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                newRow.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;

                newRow.ItemGSTAmount = 0;
                newRow.ItemLocalGSTAmount = 0;

                newRow.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                newRow.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;

                newRow.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                newRow.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;

                newRow.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                newRow.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                // A negative quantity is treated as a return. Example: quantity -2 uses the
                // stock's sales-return account, or the company's if the stock has none. Zero or
                // more uses the sales accounts.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(companyStocks[0].AccountNoSalesReturn))
                    {
                        newRow.AccountNoItem = companyStocks[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        newRow.AccountNoItem = companySystemSettings[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(companyStocks[0].AccountNoSales))
                    {
                        newRow.AccountNoItem = companyStocks[0].AccountNoSales;
                    }
                    else
                    {
                        newRow.AccountNoItem = companySystemSettings[0].AccountNoSales;
                    }
                }
                // The GST account, department and job come from company settings. The barcode
                // comes from the matched stock row, which is null for the blank placeholder.
                newRow.AccountNoGST = companySystemSettings[0].AccountNoGSTOutputControl;
                newRow.AcAccountDepartmentID = companySystemSettings[0].AcAccountDepartmentID;
                newRow.AcAccountJobID = companySystemSettings[0].AcAccountJobID;
                newRow.StockBarcode = companyStocks[0].StockBarcode;
                newRow.ItemRemark3 = "";

                // These copies override the "N" and empty match values set in the initializer.
                // Because of the earlier defaults, a null posted flag ends up as "N".
                if (!string.IsNullOrEmpty(detRow.MatchIsActive)){ newRow.MatchIsActive = detRow.MatchIsActive; }
                else { newRow.MatchIsActive = "N"; }
                if (!string.IsNullOrEmpty(detRow.MatchType)) { newRow.MatchType = detRow.MatchType; }
                else { newRow.MatchType = ""; }
                if (!string.IsNullOrEmpty(detRow.MatchDocumentNo)) { newRow.MatchDocumentNo = detRow.MatchDocumentNo; }
                else { newRow.MatchDocumentNo = ""; }
                newRow.MatchItemNo = detRow.MatchItemNo;

                // E-Invoice
                {
                    var description = detRow.ItemRemark1;
                    // The e-invoice description is the first remark cut to 300 characters.
                    // Example: a 350-character remark keeps its first 300.
                    newRow.EInvoiceItemDescription = description.Length <= 300 ? description : description.Substring(0, 300);
                    newRow.EInvoiceItemUnitPrice = newRow.ItemUnitPriceWithoutGST;
                    newRow.EInvoiceItemTaxRate = 0;
                    newRow.EInvoiceItemTaxAmount = 0;
                    newRow.EInvoiceItemSubTotal = newRow.ItemGrossTotalWithoutGST;
                    newRow.EInvoiceItemTotalExcludingTax = newRow.ItemTotalPriceWithoutGST;
                    newRow.EInvoiceItemQuantity = detRow.ItemQuantity;
                    var eInvoiceItemMeasurement = detRow.AcStockUOMID;
                    // The measurement keeps at most five characters of the UOM ID. Example:
                    // "CARTON" becomes "CARTO".
                    newRow.EInvoiceItemMeasurement = eInvoiceItemMeasurement.Length <= 5 ? eInvoiceItemMeasurement : eInvoiceItemMeasurement.Substring(0, 5);
                    newRow.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;
                }

                // E-Invoice ItemTypeID & ClassID Validation : Start
                var postedClassId = (detRow.AcEInvoiceItemClassificationID ?? "").Trim();
                // Posted e-invoice codes are trimmed first. Blank codes are not checked here and
                // are filled from the stock or defaults further on.
                var postedTaxTypeId = (detRow.AcEInvoiceItemTaxTypeID ?? "").Trim();
                {
                    // COUNT(1) returns 0 when no row matches the posted code, and the code is then
                    // reported together with the item number.
                    if (!string.IsNullOrWhiteSpace(postedClassId))
                    {
                        var existsClass = Db.Scalar<int>(
                            "SELECT COUNT(1) FROM AcEInvoiceItemClassification WHERE AcEInvoiceItemClassificationID = @Id",
                            new[] { Db.CreateParam("Id", postedClassId, dbType: DbType.String) });

                        if (existsClass == 0)
                        {
                            lookupValidator.RuleFor(r => r)
                               .Custom((r, context) =>
                               {
                                   var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("AcEInvoiceItemClassificationID");
                                   var errorMessage = $"E-Invoice Item Classification not exists. Code: {postedClassId} (ItemNo: {detRow.ItemNo})";
                                   context.AddFailure(new FluentValidation.Results.ValidationFailure(
                                       propertyName, errorMessage, postedClassId, "RecordNotExists"));
                               });
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(postedTaxTypeId))
                    {
                        var existsTax = Db.Scalar<int>(
                            "SELECT COUNT(1) FROM AcEInvoiceItemTaxType WHERE AcEInvoiceItemTaxTypeID = @Id",
                            new[] { Db.CreateParam("Id", postedTaxTypeId, dbType: DbType.String) });

                        if (existsTax == 0)
                        {
                            lookupValidator.RuleFor(r => r)
                               .Custom((r, context) =>
                               {
                                   var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("AcEInvoiceItemTaxTypeID");
                                   var errorMessage = $"E-Invoice Item Tax Type not exists. Code: {postedTaxTypeId} (ItemNo: {detRow.ItemNo})";
                                   context.AddFailure(new FluentValidation.Results.ValidationFailure(
                                       propertyName, errorMessage, postedTaxTypeId, "RecordNotExists"));
                               });
                        }
                    }
                }
                // E-Invoice ItemTypeID & ClassID Validation : End

                {
                    // A second checkpoint per row catches unknown e-invoice codes before the row
                    // is added to detailRows.
                    validateResult = lookupValidator.Validate(request.CustomerInvoice);
                    if (!validateResult.IsValid)
                    {
                        return ReturnValidationError(validateResult);
                    }
                }

                {
                    // Each code is chosen in order: the posted code, then the stock view's code,
                    // then the fixed default. A blank placeholder stock has no codes and gets the
                    // defaults "06" and "022".
                    var dbTaxTypeId = (companyStocks.FirstOrDefault()?.AcEInvoiceItemTaxTypeID ?? "").Trim();
                    var dbClassId = (companyStocks.FirstOrDefault()?.AcEInvoiceItemClassificationID ?? "").Trim();

                    newRow.AcEInvoiceItemTaxTypeID = !string.IsNullOrWhiteSpace(postedTaxTypeId)
                        ? postedTaxTypeId
                        : !string.IsNullOrWhiteSpace(dbTaxTypeId) ? dbTaxTypeId : "06";

                    newRow.AcEInvoiceItemClassificationID = !string.IsNullOrWhiteSpace(postedClassId)
                        ? postedClassId
                        : !string.IsNullOrWhiteSpace(dbClassId) ? dbClassId : "022";
                }

                // The row is added before its serial numbers are checked. A failed serial check
                // returns early, so this row and the serial rows collected so far are discarded
                // unsaved.
                detailRows.Add(newRow);

                // Validate serial number exists in the source Delivery Order or at the location
                // (must be done before building serial rows)
                if (detRow.AcCusInvoiceDSerial != null)
                {
                    foreach (var serialDetail in detRow.AcCusInvoiceDSerial)
                    {
                        { 
                            // strAcLocationID2 holds the header's location ID, while
                            // strAcLocationID holds the company ID. The location balance query
                            // needs both.
                            var strAcLocationID2 = docHeader.AcLocationID;
                            List<AcStockTransferDSerial> acStockSerialBalanceLocations = null;
                            List<AcCusDeliveryOrderDSerial> acCusDeliveryOrderDSerials = null;

                            // The match flag and type read here are newRow's copies, set from the
                            // posted row. A serial on a Delivery Order match is checked against
                            // that order instead of the location's stock.
                            if (newRow.MatchIsActive == "Y" && newRow.MatchType == "Delivery Order")
                            {
                                // Serial must exist in the Delivery Order serial details and not yet matched
                                acCusDeliveryOrderDSerials = Db.SqlList<AcCusDeliveryOrderDSerial>(@"SELECT s.* FROM AcCusDeliveryOrderDSerial s LEFT JOIN AcCusDeliveryOrderMatchD d ON s.AcCusDeliveryOrderMID = d.DocumentNo AND s.ItemNo = d.MatchItemNo AND d.DocumentType = 'Delivery Order' WHERE s.AcCompanyID = @AcCompanyID AND s.AcStockID = @AcStockID AND s.AcStockUOMID = @AcStockUOMID AND s.StockSerialNumber = @StockSerialNumber AND s.AcCusDeliveryOrderMID = @MatchDocumentNo AND d.DocumentNo IS NULL"
                                    , new[]
                                    {
                                        Db.CreateParam("AcCompanyID", strAcLocationID, dbType: DbType.String),
                                        Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String),
                                        Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String),
                                        Db.CreateParam("StockSerialNumber", serialDetail.StockSerialNumber, dbType: DbType.String),
                                        Db.CreateParam("MatchDocumentNo", newRow.MatchDocumentNo, dbType: DbType.String)
                                    });

                                // The LEFT JOIN with "d.DocumentNo IS NULL" keeps only serials
                                // that have no match row yet. An empty result means the serial is
                                // absent from the order or already matched.
                                if (acCusDeliveryOrderDSerials.Count == 0)
                                {
                                    lookupValidator.RuleFor(r => r)
                                        .Custom((r, context) =>
                                        {
                                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                            var errorMessage = $"Serial number has either already been matched or does not exist in the Match Document for Stock Transit." +
                                                               $"Serial Number: {serialDetail.StockSerialNumber}; Match Document: {newRow.MatchDocumentNo}";
                                            var failure = new FluentValidation.Results.ValidationFailure(
                                                propertyName, errorMessage, docHeader.AcCusInvoiceMID, "RecordNotExists");
                                            context.AddFailure(failure);
                                        });
                                }
                            }
                            else
                            {
                                // Standard validation: serial must exist at the location with available balance
                                acStockSerialBalanceLocations = Db.SqlList<AcStockTransferDSerial>("SELECT StockSerialNumber FROM AcStockSerialBalanceLocation a WHERE a.AcCompanyID = @AcCompanyID AND a.AcStockID = @AcStockID AND a.AcStockUOMID = @AcStockUOMID AND a.AcLocationID = @AcLocationID AND a.BalanceQuantity > 0 AND a.StockSerialNumber = @StockSerialNumber"
                                , new[]
                                {
                                    Db.CreateParam("AcCompanyID", strAcLocationID, dbType: DbType.String),
                                    Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String),
                                    Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String),
                                    Db.CreateParam("AcLocationID", strAcLocationID2, dbType: DbType.String),
                                    Db.CreateParam("StockSerialNumber", serialDetail.StockSerialNumber, dbType: DbType.String)
                                });

                                // Outside Delivery Order matching, a serial is accepted only if it
                                // has a positive balance for the same company, stock, UOM and
                                // location.
                                if (acStockSerialBalanceLocations.Count == 0)
                                {
                                    lookupValidator.RuleFor(r => r)
                                        .Custom((r, context) =>
                                        {
                                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                            var errorMessage = $"Serial number not exists at the specified location. Serial Number: {serialDetail.StockSerialNumber}; Location ID: {strAcLocationID2}";
                                            var failure = new FluentValidation.Results.ValidationFailure(
                                                propertyName, errorMessage, docHeader.AcCusInvoiceMID, "RecordNotExists");
                                            context.AddFailure(failure);
                                        });
                                }
                            }
                        }

                        // Each serial is checked before its row is built, so the first invalid
                        // serial ends the request with all failures gathered up to that point.
                        validateResult = lookupValidator.Validate(request.CustomerInvoice);
                        if (!validateResult.IsValid)
                        {
                            return ReturnValidationError(validateResult);
                        }

                        // Each serial row has a quantity of 1, so a serial stock's rows add up to
                        // the item quantity that the earlier count rule enforced.
                        var newSerialRow = new AcCusInvoiceDSerial()
                        {
                            AcCusInvoiceDSerialID = Guid.NewGuid().ToString(),
                            AcCusInvoiceMID = docHeader.AcCusInvoiceMID,
                            ItemNo = detRow.ItemNo,
                            ItemDisplaySeq = detRow.ItemNo,
                            AcCompanyID = strAcLocationID,
                            AcStockID = detRow.AcStockID,
                            AcStockUOMID = detRow.AcStockUOMID,
                            StockSerialNumber = serialDetail.StockSerialNumber,
                            ItemQuantity = 1,
                            ItemRemark1 = detRow.ItemRemark1,
                            ItemRemark2 = "",
                            CreateBy = accAppID,
                            CreateDate = DateTime.Now,
                            EditBy = accAppID,
                            EditDate = DateTime.Now,
                            Stamp = 0,
                            MatchIsActive = "N",
                            MatchItemNo = 0,
                        };
                        serialRows.Add(newSerialRow);
                    }
                }
            }

            // Deposit transaction detail: if these headers are backed by Sales Order data or Delivery Order data.
            {
                // The deposit defaults are reset here, and the two lookups below may then fill
                // them from matched lines.
                headerRow.IsDepositTransaction = "N";
                headerRow.AcCusSalesOrderMID = "";

                {
                    // Only the first detail line matched to a Delivery Order is traced. The query
                    // follows that order line to its Sales Order and returns it only if the order
                    // is marked as a deposit transaction.
                    var matchD = detailRows.FirstOrDefault(d => d.MatchIsActive == "Y" && d.MatchType == "Delivery Order");
                    if (matchD != null)
                    {
                        var docNo = matchD.MatchDocumentNo;
                        var matchItemNo = matchD.MatchItemNo;

                        StringBuilder strSql = new StringBuilder();
                        strSql.AppendLine(@"SELECT som.IsDepositTransaction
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

                        // Dapper-style anonymous parameters bind the order number and item number
                        // from the matched detail line.
                        var q = Db.SqlList<AcCusSalesOrderM>(strSql.ToString(), new { AcCusDeliveryOrderMID = docNo, DeliveryOrderItemNo = matchItemNo });

                        if (q.Count > 0)
                        {
                            headerRow.IsDepositTransaction = q[0].IsDepositTransaction;
                            headerRow.AcCusSalesOrderMID = q[0].AcCusSalesOrderMID;
                        }
                    }
                }

                {
                    // This block runs after the Delivery Order block. If both find a deposit
                    // order, the direct Sales Order match overwrites the earlier result.
                    var matchD = detailRows.FirstOrDefault(d => d.MatchIsActive == "Y" && d.MatchType == "Sales Order");
                    if (matchD != null)
                    {
                        var docNo = matchD.MatchDocumentNo;
                        var matchItemNo = matchD.MatchItemNo;

                        StringBuilder strSql = new StringBuilder();
                        strSql.AppendLine(@"SELECT som.IsDepositTransaction
                                           ,som.AcCusSalesOrderMID
                                     FROM AcCusSalesOrderM som
                                        JOIN AcCusSalesOrderD sod
                                            ON sod.AcCusSalesOrderMID = som.AcCusSalesOrderMID
                                     WHERE som.AcCusSalesOrderMID = @AcCusSalesOrderMID
                                        AND som.IsDepositTransaction = 'Y' 
                                        AND sod.ItemNo = @SalesOrderItemNo ");

                        var q = Db.SqlList<AcCusSalesOrderM>(strSql.ToString(), new { AcCusSalesOrderMID = docNo, SalesOrderItemNo = matchItemNo });

                        if (q.Count > 0)
                        {
                            headerRow.IsDepositTransaction = q[0].IsDepositTransaction;
                            headerRow.AcCusSalesOrderMID = q[0].AcCusSalesOrderMID;
                        }
                    }
                }
            }

            // The header, details and serials are saved within one transaction. Any exception
            // rolls back all three and returns a server error that includes the invoice number and
            // the exception message.
            using (var trans = Db.OpenTransaction())
            {
                try
                {
                    Db.Save(headerRow, false);
                    foreach (var detailRow in detailRows)
                    {
                        Db.Save(detailRow, false);
                    }
                    foreach (var serialRow in serialRows)
                    {
                        Db.Save(serialRow, false);
                    }
                    trans.Commit();
                }
                catch (Exception e)
                {
                    trans.Rollback();

                    var erroMsg = $"Document failed to save.";
                    return ApiResponseFactory.ServerError<CreateCustomerInvoiceSimpleResponse>(
                        operationMessage: erroMsg,
                        errors: new List<ApiErrorDetail>
                        {
                            new ApiErrorDetail
                            {
                                Field = "DocumentSaving",
                                Message = $"Document failed to save. Document Number: { docHeader.AcCusInvoiceMID }. { e.Message }",
                                ErrorCode = "DocumentSaving"
                            }
                        }
                    );
                }
            }

            // postingStep records which step was last started, so the error response can name the
            // stage that failed. These steps run after the commit, so a failure here leaves the
            // saved invoice rows in place.
            var postingStep = "";
            try
            {
                postingStep = "Posting State";
                var cmd = Db.CreateCommand();
                // The posting state procedure receives the document number and the literal
                // argument 'RESET'. It runs before the matching, statement, e-invoice, GST,
                // account, member point, stock and auto BOM steps, in that order.
                cmd.CommandText = "EXEC dbo.pfPostCusInvoicePostingState @DocumentNumber, 'RESET'";
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                cmd.ExecNonQuery();

                postingStep = "Posting Matching";
                var cmd2 = Db.CreateCommand();
                cmd2.CommandText = "EXEC dbo.pfPostCusInvoiceMatching @DocumentNumber";
                cmd2.CommandType = CommandType.Text;
                cmd2.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                cmd2.ExecNonQuery();

                postingStep = "Posting Statement";
                var cmd3 = Db.CreateCommand();
                cmd3.CommandText = "EXEC dbo.pfPostCusInvoiceToStatement @DocumentNumber";
                cmd3.CommandType = CommandType.Text;
                cmd3.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                cmd3.ExecNonQuery();

                postingStep = "Posting E-Invoice";
                var cmd4 = Db.CreateCommand();
                cmd4.CommandText = "EXEC dbo.pfPostCusInvoiceEInvoice @DocumentNumber";
                cmd4.CommandType = CommandType.Text;
                cmd4.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                cmd4.ExecuteNonQuery();

                postingStep = "Posting GST";
                var cmd5 = Db.CreateCommand();
                cmd5.CommandText = "EXEC dbo.pfPostCusInvoiceGST @DocumentNumber";
                cmd5.CommandType = CommandType.Text;
                cmd5.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                cmd5.ExecNonQuery();

                postingStep = "Posting Account";
                var cmd6 = Db.CreateCommand();
                cmd6.CommandText = "EXEC dbo.pfPostCusInvoiceAccount @DocumentNumber";
                cmd6.CommandType = CommandType.Text;
                cmd6.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                cmd6.ExecNonQuery();

                postingStep = "Posting Member Point";
                var cmd7 = Db.CreateCommand();
                cmd7.CommandText = "EXEC dbo.pfPostCusInvoiceMemberPoint @DocumentNumber";
                cmd7.CommandType = CommandType.Text;
                cmd7.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                cmd7.ExecNonQuery();

                postingStep = "Posting Stock";
                var cmd8 = Db.CreateCommand();
                cmd8.CommandText = "EXEC dbo.pfPostCusInvoiceStock @DocumentNumber";
                cmd8.CommandType = CommandType.Text;
                cmd8.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                cmd8.ExecNonQuery();

                postingStep = "Posting Stock AUTO BOM";
                var cmd9 = Db.CreateCommand();
                cmd9.CommandText = "EXEC dbo.pfPostCusInvoiceStockAutoBOM @DocumentNumber";
                cmd9.CommandType = CommandType.Text;
                cmd9.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                cmd9.ExecNonQuery();

                postingStep = "Posting SQL Accounting Sync";
                var cmdd = Db.CreateCommand();
                // The final step removes this document's rows from AcSQLAccUploadCusInvoice.
                cmdd.CommandText = "DELETE AcSQLAccUploadCusInvoice WHERE DocumentNo = @DocumentNumber";
                cmdd.CommandType = CommandType.Text;
                cmdd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                cmdd.ExecNonQuery();
            }
            catch (Exception e)
            {
                var erroMsg = $"Document failed to post at [{postingStep}].";
                return ApiResponseFactory.ServerError<CreateCustomerInvoiceSimpleResponse>(
                    operationMessage: erroMsg,
                    errors: new List<ApiErrorDetail>
                    {
                        new ApiErrorDetail
                        {
                            Field = "DocumentPosting",
                            Message = $"Document failed to post at [{postingStep}]. Document Number: { docHeader.AcCusInvoiceMID }. { e.Message }",
                            ErrorCode = "DocumentPosting"
                        }
                    }
                );
            }

            // CustomerInvoice output for display
            var add = new CustomerInvoiceSimple();
            // The response is read back from the database instead of built from the in-memory
            // rows, so it shows the stored values.
            add.DocumentHeader = Db.Single<AcCusInvoiceMSimple>(x => x.AcCusInvoiceMID == docHeader.AcCusInvoiceMID);
            // Details are ordered by ItemNo. Serials are loaded once for the whole invoice and
            // then assigned to each detail by ItemNo.
            add.DocumentDetails = Db.Select<AcCusInvoiceDSimple>(o => o.AcCusInvoiceMID == docHeader.AcCusInvoiceMID).OrderBy(p => p.ItemNo).ToList();

            var documentDetailSerials = Db.Select<AcCusInvoiceDSerialSimple>(detailSerial => detailSerial.AcCusInvoiceMID == docHeader.AcCusInvoiceMID);            
            foreach (var detail in add.DocumentDetails)
            {
                detail.AcCusInvoiceDSerial = documentDetailSerials.Where(x => x.AcCusInvoiceMID == detail.AcCusInvoiceMID && x.ItemNo == detail.ItemNo).ToList();
            }

            var response = new CreateCustomerInvoiceSimpleResponse { CustomerInvoice = add };
            return ApiResponseFactory.Success(response, "Customer invoice created successfully.");
        }

        //=====================
        // Private Validate
        //=====================
        private ApiResponse<CreateCustomerInvoiceSimpleResponse> ReturnValidationError(ValidationResult validateResult,
                                                                                       string message = "Validation failed.")
        {
            // Each FluentValidation failure becomes one ApiErrorDetail, keeping its property name,
            // message and error code. The overall message defaults to "Validation failed." unless
            // a caller passes another.
            return ApiResponseFactory.ValidationError<CreateCustomerInvoiceSimpleResponse>(
                message,
                validateResult.Errors.Select(x => new ApiErrorDetail
                {
                    Field = x.PropertyName,
                    Message = x.ErrorMessage,
                    ErrorCode = x.ErrorCode
                }).ToList()
            );
        }
    }
}
