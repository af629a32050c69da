/*
 * Creates a customer invoice in a foreign currency from a web request, then posts it through a
 * chain of database procedures. The single Post handler first validates the request shape. It then
 * checks that the invoice number is new and that the referenced location, currency, customer and
 * optional salesman exist. Next it builds the stored header from the request, the company settings
 * and the customer master, including the e-invoice supplier and buyer fields. Each detail line is
 * checked against the stock view and any document it matches, turned into a stored line with its
 * ledger account, and saved with the header in one transaction; posting procedures run afterwards
 * and the saved invoice is read back as the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Microsoft.VisualBasic;

using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.FluentValidation.Validators;
using ServiceStack.OrmLite;
using ServiceStack.Web;
using ServiceStack.Text;

using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

using SmartAccLibrary;
using System.Text.RegularExpressions;
using SelreVik.ServiceInterface.Helper;
using SelreVik.ServiceInterface.lib;
using SelreVik.ServiceInterface.lib.MyInvois;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;

using System.Threading;
using SelreVik.ServiceInterface.lib.wa;


namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack rejects unauthenticated callers before any handler in this service runs, so
    /// every request below arrives with a logged-in session.
    /// </summary>
    [Authenticate]
    public class CustomerInvoicesSimple_Currency_Service : Service
    {
        const int PageCount = 20;

        /// <summary>
        /// ServiceStack checks that the session holds this permission before the handler body runs.
        /// The stages below run in a fixed order: header existence checks, header building,
        /// per-line checks and building, one save transaction, then posting. A failure at any stage
        /// is raised as a validation exception, so no later stage runs.
        /// </summary>
        [RequiredPermission("CustomerInvoice-Transaction.ADD")]
        public object Post(CreateCustomerInvoiceSimple_Currency request)
        {
            // Set Command Timeout in Seconds (10 minutes)
            OrmLiteConfig.SetCommandTimeout(Db, 600);

            // Map request into local variable
            var docHeader = request.CustomerInvoice.DocumentHeader.ConvertTo<SelreVik.ServiceModel.Types.AcCusInvoiceMSimple_Currency>();
            // ConvertTo copies properties by matching name into the currency-aware header and line
            // types. These request-side objects are only read from, except that null matching
            // fields on each line are filled in inside the line loop.
            var docDetails = request.CustomerInvoice.DocumentDetails.ConvertTo<List<SelreVik.ServiceModel.Types.AcCusInvoiceDSimple_Currency>>();

            // The stored header and lines are built separately from the request objects. Lines are
            // only collected in this list, and are written to the database once every line has
            // passed its checks.
            SelreVik.ServiceModel.Types.AcCusInvoiceM header = new SelreVik.ServiceModel.Types.AcCusInvoiceM();
            List<SelreVik.ServiceModel.Types.AcCusInvoiceD> details = new List<SelreVik.ServiceModel.Types.AcCusInvoiceD>();

            // Parent Object Validate
            CustomerInvoiceSimple_Currency__Add_Validator validator = new CustomerInvoiceSimple_Currency__Add_Validator();
            var result = new ValidationResult();
            // The request shape is validated first, so the lookups below never run on a request
            // that already breaks these rules. ToException turns the failures into a ServiceStack
            // validation exception, which becomes the error response.
            result = validator.Validate(request.CustomerInvoice);
            if (!result.IsValid)
            {
                throw result.ToException();
            }
            // ***************************************

            // Child Records "Lone" Validator

            var v = new CustomerInvoiceSimple_Currency_Validator();

            // Record Already Exists
            var cmd = Db.CreateCommand();
            // Each existence check runs a SELECT 1 query: ExecuteScalar returns null when no row
            // matches, so null means missing and any value means found. For the invoice number the
            // rule is inverted, and a found row means the number is already taken.
            cmd.CommandText = "SELECT 1 As Record FROM AcCusInvoiceM WHERE AcCusInvoiceMID = @AcCusInvoiceMID";
            cmd.CommandType = System.Data.CommandType.Text;
            var param = Db.CreateParam("AcCusInvoiceMID", docHeader.AcCusInvoiceMID);
            cmd.Parameters.Add(param);

            var count = cmd.ExecuteScalar();

            if (count != null)
            {
                // Failures are recorded as custom rules on the shared validator rather than thrown
                // at once. Each rule always adds its failure when run, and nothing runs until the
                // single Validate call after the salesman check, so all missing references are
                // reported together.
                v.RuleFor(r => r).Custom((r, context) =>
                {
                    var prop = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = $"Record already exists. Invoice Number: {docHeader.AcCusInvoiceMID}";
                    var failure = new ValidationFailure(prop, message, docHeader.AcCusInvoiceMID) { ErrorCode = "RecordExists" };
                    context.AddFailure(failure);
                });
            }

            // Location Header
            cmd = Db.CreateCommand();
            // The location must exist because the company, and with it every company setting used
            // below, is looked up through this location.
            cmd.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmd.CommandType = System.Data.CommandType.Text;
            param = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            cmd.Parameters.Add(param);

            count = cmd.ExecuteScalar();

            if (count == null)
            {
                v.RuleFor(r => r).Custom((r, context) =>
                {
                    var prop = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = $"Location not exists. Location ID: {docHeader.AcLocationID}";
                    var failure = new ValidationFailure(prop, message, docHeader.AcCusInvoiceMID) { ErrorCode = "RecordNotExists" };
                    context.AddFailure(failure);
                });
            }

            // Currency Header
            cmd = Db.CreateCommand();
            cmd.CommandText = "SELECT 1 As Record FROM AcCurrency WHERE AcCurrencyID = @AcCurrencyID";
            cmd.CommandType = System.Data.CommandType.Text;
            // The currency must exist; its ID is also copied unchanged onto the stored header.
            param = Db.CreateParam("AcCurrencyID", docHeader.AcCurrencyID);
            cmd.Parameters.Add(param);

            count = cmd.ExecuteScalar();

            if (count == null)
            {
                v.RuleFor(r => r).Custom((r, context) =>
                {
                    var prop = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = $"Currency not exists. Currency ID: {docHeader.AcCurrencyID}";
                    var failure = new ValidationFailure(prop, message, docHeader.AcCusInvoiceMID) { ErrorCode = "RecordNotExists" };
                    context.AddFailure(failure);
                });
            }

            // Debtor Header
            cmd = Db.CreateCommand();
            // The customer row supplies the term, the fallback salesman and the e-invoice buyer
            // details later on, so a missing customer has to stop the request here.
            cmd.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            cmd.CommandType = System.Data.CommandType.Text;
            param = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID);
            cmd.Parameters.Add(param);

            count = cmd.ExecuteScalar();

            if (count == null)
            {
                v.RuleFor(r => r).Custom((r, context) =>
                {
                    var prop = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = $"Customer not exists. Customer ID: {docHeader.AcCustomerID}";
                    var failure = new ValidationFailure(prop, message, docHeader.AcCusInvoiceMID) { ErrorCode = "RecordNotExists" };
                    context.AddFailure(failure);
                });
            }


            // Salesman Header
            bool isSaleman = false;
            // The salesman is optional: a null ID skips the lookup, and the header later takes the
            // customer's own salesman instead. An empty string is not null, so it is looked up and
            // fails unless a row with that ID exists.
            if (docHeader.AcSalesmanID == null)
            {
                isSaleman = false;
            }
            else
            {
                isSaleman = true;

                cmd = Db.CreateCommand();
                cmd.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                cmd.CommandType = System.Data.CommandType.Text;
                param = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID);
                cmd.Parameters.Add(param);

                count = cmd.ExecuteScalar();

                if (count == null)
                {
                    v.RuleFor(r => r).Custom((r, context) =>
                    {
                        var prop = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = $"Salesman not exists. Salesman ID: {docHeader.AcSalesmanID}";
                        var failure = new ValidationFailure(prop, message, docHeader.AcCusInvoiceMID) { ErrorCode = "RecordNotExists" };
                        context.AddFailure(failure);
                    });
                }
            }
            // ***************************************

            // reinit after declare child record requirement
            result = v.Validate(request.CustomerInvoice);
            // By this point v holds one rule per failed header check, so a request with both an
            // unknown location and an unknown customer gets both messages in one exception.
            if (!result.IsValid)
            {
                throw result.ToException();
            }
            // ***************************************

            // Company vai Location for Singapore / Malaysia Deployment
            var param01 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: System.Data.DbType.String);
            // The company comes from the location's row, not from the request. The company
            // parameter built next, param02, is reused later in every stock lookup, so lines are
            // matched against this company's stock.
            var acCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { param01 });
            var usrCode = "WEB API";
            List<AcCompanySystemSetting> acCompSysSetting = null;
            var param02 = Db.CreateParam("AcCompanyID", acCompanyID, dbType: System.Data.DbType.String);
            // The first settings row supplies the default trade, sales, sales return, tax,
            // discount and GST accounts, the department and job, and the day count used for the
            // consolidated e-invoice schedule.
            acCompSysSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, EInvoiceMYSConsolidateByDaysAfterMonth FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { param02 });

            List<AcCustomer> acCustomer = null;
            var param03 = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, dbType: System.Data.DbType.String);
            // Only the customer's term, salesman and currency columns are read. The first row
            // gives the header its term and, when the request has no salesman, its salesman.
            acCustomer = Db.SqlList<SelreVik.ServiceModel.Types.AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new[] { param03 });

            // Header Population
            header.AcAccountDepartmentID = acCompSysSetting[0].AcAccountDepartmentID;
            header.AcAccountJobID = acCompSysSetting[0].AcAccountJobID;
            header.AcCompanyID = acCompanyID;
            header.AccountNoDiscount = acCompSysSetting[0].AccountNoSalesDiscount;
            header.AccountNoTax = acCompSysSetting[0].AccountNoSalesTax;
            header.AccountNoTrade = acCompSysSetting[0].AccountNoTradeDebtorControl;
            header.AcCountryID = "";
            header.AcCurrencyID = docHeader.AcCurrencyID;
            header.AcCusInvoiceMID = docHeader.AcCusInvoiceMID;
            header.AcCustomerID = docHeader.AcCustomerID;
            header.AcLocationID = docHeader.AcLocationID;

            if (isSaleman)
            {
                header.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                header.AcSalesmanID = acCustomer[0].AcSalesmanID;
            }

            header.AcTermID = acCustomer[0].AcTermID;
            header.CreateBy = usrCode;
            // Create and edit stamps share the fixed user code and the server's local time.
            header.CreateDate = DateTime.Now;
            header.CurrencyRate = docHeader.CurrencyRate;
            // Header totals are summed from the request lines rather than taken from the request
            // header, so they always agree with the lines saved below. For lines with gross totals
            // of 100 and 50 and discounts of 10 and 0, the gross total is 150 and the discount
            // total is 10.
            header.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            header.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            header.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            // The document-level discount is fixed at zero further down, so the net amount is
            // simply the summed line total price.
            header.DocumentNetAmount = header.DocumentItemTotalPrice;
            header.DocumentCentBalance = docHeader.DocumentCentBalance;
            // The cent balance is the rounding adjustment sent by the caller and is added on top
            // of the net amount: a net of 99.98 with a cent balance of 0.02 gives a final amount
            // of 100.00.
            header.DocumentFinalAmount = header.DocumentNetAmount + header.DocumentCentBalance;
            header.DocumentDate = docHeader.DocumentDate.Date;
            header.DocumentDiscountAmount = 0;
            header.DocumentDiscountType = "";
            // GST, SST and service tax are all switched off on this document. Every with-tax and
            // without-tax pair therefore holds the same value, and the tax amounts are zero.
            header.DocumentItemDiscountAmountWithGST = header.DocumentItemDiscountTotal;
            header.DocumentItemDiscountAmountWithoutGST = header.DocumentItemDiscountTotal;
            header.DocumentItemGrossTotalWithGST = header.DocumentItemGrossTotal;
            header.DocumentItemGrossTotalWithoutGST = header.DocumentItemGrossTotal;
            header.DocumentItemGSTAmount = 0;
            header.DocumentItemLocalGSTAmount = 0;
            header.DocumentItemTotalPriceWithGST = header.DocumentItemTotalPrice;
            header.DocumentItemTotalPriceWithoutGST = header.DocumentItemTotalPrice;
            // Local-currency totals are summed from the local amounts supplied on each line rather
            // than recomputed from the rate, so they match the stored lines exactly.
            header.DocumentLocalItemDiscountTotalWithGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            header.DocumentLocalItemDiscountTotalWithoutGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            header.DocumentLocalItemGrossTotal = docDetails.Sum(item => item.ItemLocalGrossTotal);
            header.DocumentLocalItemGrossTotalWithGST = header.DocumentLocalItemGrossTotal;
            header.DocumentLocalItemGrossTotalWithoutGST = header.DocumentLocalItemGrossTotal;
            header.DocumentLocalItemTotalPrice = docDetails.Sum(item => item.ItemLocalTotalPrice);
            header.DocumentLocalNetAmount = docDetails.Sum(item => item.ItemLocalTotalPrice);
            // Only the cent balance is converted here, rounded to two places with midpoints away
            // from zero: 0.05 at a rate of 4.5 gives 0.225, which becomes 0.23 rather than 0.22.
            // The local final amount is then the summed local net plus this converted cent
            // balance.
            header.DocumentLocalCentBalance = Math.Round(docHeader.DocumentCentBalance * docHeader.CurrencyRate, 2, MidpointRounding.AwayFromZero);
            header.DocumentLocalDiscountAmount = 0;
            header.DocumentLocalFinalAmount = header.DocumentLocalNetAmount + header.DocumentLocalCentBalance;
            header.DocumentNote = "";
            header.DocumentRemark = docHeader.DocumentRemark;
            header.DocumentYourReference = docHeader.DocumentYourReference;
            header.EditBy = usrCode;
            header.EditDate = DateTime.Now;
            header.ExportDeclarationNumber = "";
            header.ExtraRemark1 = docHeader.ExtraRemark1;
            header.ExtraRemark2 = docHeader.ExtraRemark2;
            header.ExtraRemark3 = docHeader.ExtraRemark3;
            header.ExtraRemark4 = docHeader.ExtraRemark4;
            // The flags mark a plain, uncancelled invoice with cent rounding on and every tax off.
            // The sub-company and deposit fields get blanks, N or today's date.
            header.IsCancel = "N";
            header.IsEnableGST = "N";
            header.IsEnableSLT = "N";
            header.IsEnableSVT = "N";
            header.IsRoundCent = "Y";
            header.RefDocumentNo = docHeader.RefDocumentNo;
            header.ShipToAddress1 = docHeader.ShipToAddress1;
            header.ShipToAddress2 = docHeader.ShipToAddress2;
            header.ShipToAddress3 = docHeader.ShipToAddress3;
            header.ShipToAddress4 = docHeader.ShipToAddress4;
            header.ShipToAttention = docHeader.ShipToAttention;
            header.ShipToContact1 = docHeader.ShipToContact1;
            header.ShipToContact2 = docHeader.ShipToContact2;
            header.ShipToFax = docHeader.ShipToFax;
            header.ShipToPhone1 = docHeader.ShipToPhone1;
            header.ShipToPhone2 = docHeader.ShipToPhone2;
            header.ShipToRemark = docHeader.ShipToRemark;
            header.ShipToShipVia = docHeader.ShipToShipVia;
            header.SSTExemptionCertNumber = "";
            header.Stamp = 0;
            header.SubCompanyActionBy = "";
            header.SubCompanyIsImport = "N";
            header.SubCompanyActionDate = DateTime.Today;
            header.IsDepositTransaction = "";
            header.AcCusSalesOrderMID = "";

            //-------------------------
            //E-Invoice INFO ::: START
            //-------------------------
            var eInvMYSHelper = EInvoiceMYSHelper.GetInstance();
            // The helper instance answers whether e-invoicing applies for this company on the
            // document date. It also supplies the company and customer records that feed the
            // supplier and buyer fields below.
            var isEInvoiceMYS = eInvMYSHelper.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, acCompanyID);
            eInvMYSHelper.GetCompanySystemSetting(acCompanyID);
            var acCompany = eInvMYSHelper.GetAcCompany(acCompanyID);
            var acCusHeader = eInvMYSHelper.GetAcCustomer(docHeader.AcCustomerID);
            var useTransactionBuyerElement = docHeader.IsUseTransactionBuyerElement;

            // The boolean is stored on the header as a Y or N flag.
            header.IsEnableEInvoiceMYS = EInvoiceMYSHelper.BooleanToStringYN(isEInvoiceMYS);
            header.IsConsolidatedEInvoice = "N";
            header.EInvoiceDocumentNumber_Consolidated = string.Empty;

            // The flow state comes from the request when it is one of the three known values. Any
            // other value, including null, falls through to the customer's not-applicable flag,
            // and otherwise defaults to Ready to Submit. Open and Ready to Submit set the same
            // document type and tax type, while Not Applicable clears the tax type.
            if (docHeader.AcEInvoiceDocumentFlowID == "Open")
            {
                header.AcEInvoiceDocumentFlowID = "Open";
                header.AcEInvoiceDocumentTypeID = "01";
                header.AcEInvoiceItemTaxTypeID_Document = "06";

            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Ready to Submit")
            {
                header.AcEInvoiceDocumentFlowID = "Ready to Submit";
                header.AcEInvoiceDocumentTypeID = "01";
                header.AcEInvoiceItemTaxTypeID_Document = "06";

            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Not Applicable")
            {
                header.AcEInvoiceDocumentFlowID = "Not Applicable";
                header.AcEInvoiceDocumentTypeID = "NA";
                header.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else if (acCusHeader.EInvoiceIsNotApplicable == "Y")
            {
                header.AcEInvoiceDocumentFlowID = "Not Applicable";
                header.AcEInvoiceDocumentTypeID = "NA";
                header.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else
            {
                header.AcEInvoiceDocumentFlowID = "Ready to Submit";
                header.AcEInvoiceDocumentTypeID = "01";
                header.AcEInvoiceItemTaxTypeID_Document = "06";
            }

            if (isEInvoiceMYS)
            {
                // The consolidation window starts at the document date itself, not at the start of
                // its month, and ends on the 7th of the following month. The scheduled date counts
                // from the first of the next month: a setting of 15 schedules on the 15th of the
                // next month, 1 on its first day, and 0 on the last day of the document's month.
                DateTime docMonthFirstDate = docHeader.DocumentDate.Date;
                DateTime nextMonthFirstDate = new DateTime(docMonthFirstDate.AddMonths(1).Year, docMonthFirstDate.AddMonths(1).Month, 1);
                DateTime eligibleSubmitDateFrom = docMonthFirstDate;
                DateTime eligibleSubmitDateTo = new DateTime(nextMonthFirstDate.Year, nextMonthFirstDate.Month, 7);
                DateTime scheduledSubmitDate = nextMonthFirstDate.AddDays(acCompSysSetting[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);

                header.ConsolidatedEInvoiceEligibleSubmitDateFrom = eligibleSubmitDateFrom;
                header.ConsolidatedEInvoiceEligibleSubmitDateTo = eligibleSubmitDateTo;
                header.ConsolidatedEInvoiceScheduledSubmitDate = scheduledSubmitDate;
            }

            // Supplier details are always copied from the company record, whatever the request
            // contains.
            header.EInvoiceRegName_Supplier = acCompany.EInvoiceRegName;
            header.EInvoiceRegTIN_Supplier = acCompany.EInvoiceRegTIN;
            header.EInvoiceRegNumber_Supplier = acCompany.EInvoiceRegNumber;
            header.EInvoiceSupplierIsMalaysian = acCompany.EInvoiceIsMalaysian;
            header.EInvoiceSupplierRegType = acCompany.EInvoiceRegType;
            header.EInvoiceSupplierRegNumber_NRIC = acCompany.EInvoiceRegNumber_NRIC;
            header.EInvoiceSupplierRegNumber_PASSPORT = acCompany.EInvoiceRegNumber_PASSPORT;
            header.EInvoiceSupplierRegNumber_BRN = acCompany.EInvoiceRegNumber_BRN;
            header.EInvoiceSupplierRegNumber_ARMY = acCompany.EInvoiceRegNumber_ARMY;
            header.EInvoiceRegSSTNumber_Supplier = acCompany.EInvoiceRegSSTNumber;
            header.EInvoiceRegTourismTaxRegNumber_Supplier = acCompany.EInvoiceRegTourismTaxRegNumber;
            header.EInvoiceRegEmail_Supplier = acCompany.EInvoiceRegEmail;
            header.AcEInvoiceSupplierMSICID_Supplier = acCompany.AcEInvoiceSupplierMSICID;
            header.EInvoiceRegBusinessActivityDescription_Supplier = acCompany.EInvoiceRegBusinessActivityDescription;
            header.EInvoiceAddressLine0_Supplier = acCompany.EInvoiceAddressLine0;
            header.EInvoiceAddressLine1_Supplier = acCompany.EInvoiceAddressLine1;
            header.EInvoiceAddressLine2_Supplier = acCompany.EInvoiceAddressLine2;
            header.EInvoiceAddressPostalZone_Supplier = acCompany.EInvoiceAddressPostalZone;
            header.EInvoiceAddressCityName_Supplier = acCompany.EInvoiceAddressCityName;
            header.AcEInvoiceAddressStateID_Supplier = acCompany.AcEInvoiceAddressStateID;
            header.AcEInvoiceAddressCountryID_Supplier = acCompany.AcEInvoiceAddressCountryID;
            header.EInvoiceRegContactNumber_Supplier = acCompany.EInvoiceRegContactNumber;

            // Buyer details come from the customer master unless the request sets the
            // use-transaction-buyer flag. In this branch, empty values for TIN, SST number, email,
            // postal zone, city, state, country and contact are replaced with fixed defaults.
            // Name, registration number and address lines are copied as they are.
            if (!useTransactionBuyerElement)
            {
                header.EInvoiceRegName_Buyer = acCusHeader.EInvoiceRegName;
                header.EInvoiceRegTIN_Buyer = acCusHeader.EInvoiceRegTIN;
                if (string.IsNullOrEmpty(header.EInvoiceRegTIN_Buyer)) header.EInvoiceRegTIN_Buyer = "EI00000000010";
                header.EInvoiceRegNumber_Buyer = acCusHeader.EInvoiceRegNumber;
                header.EInvoiceBuyerIsMalaysian = acCusHeader.EInvoiceIsMalaysian;
                header.EInvoiceBuyerRegType = acCusHeader.EInvoiceRegType;
                // Only the registration-number field that matches the customer's registration type
                // is set. It uses the customer's type-specific number and falls back to the
                // general registration number when that is empty; an unrecognised type leaves all
                // four fields unset.
                if (header.EInvoiceBuyerRegType == "NRIC")
                {
                    header.EInvoiceBuyerRegNumber_NRIC = acCusHeader.EInvoiceRegNumber_NRIC;
                    if (string.IsNullOrEmpty(header.EInvoiceBuyerRegNumber_NRIC)) header.EInvoiceBuyerRegNumber_NRIC = header.EInvoiceRegNumber_Buyer;
                }
                else if (header.EInvoiceBuyerRegType == "BRN")
                {
                    header.EInvoiceBuyerRegNumber_BRN = acCusHeader.EInvoiceRegNumber_BRN;
                    if (string.IsNullOrEmpty(header.EInvoiceBuyerRegNumber_BRN)) header.EInvoiceBuyerRegNumber_BRN = header.EInvoiceRegNumber_Buyer;
                }
                else if (header.EInvoiceBuyerRegType == "PASSPORT")
                {
                    header.EInvoiceBuyerRegNumber_PASSPORT = acCusHeader.EInvoiceRegNumber_PASSPORT;
                    if (string.IsNullOrEmpty(header.EInvoiceBuyerRegNumber_PASSPORT)) header.EInvoiceBuyerRegNumber_PASSPORT = header.EInvoiceRegNumber_Buyer;
                }
                else if (header.EInvoiceBuyerRegType == "ARMY")
                {
                    header.EInvoiceBuyerRegNumber_ARMY = acCusHeader.EInvoiceRegNumber_ARMY;
                    if (string.IsNullOrEmpty(header.EInvoiceBuyerRegNumber_ARMY)) header.EInvoiceBuyerRegNumber_ARMY = header.EInvoiceRegNumber_Buyer;
                }
                header.EInvoiceRegSSTNumber_Buyer = acCusHeader.EInvoiceRegSSTNumber;
                if (string.IsNullOrEmpty(header.EInvoiceRegSSTNumber_Buyer)) header.EInvoiceRegSSTNumber_Buyer = "NA";
                header.EInvoiceRegEmail_Buyer = acCusHeader.EInvoiceRegEmail;
                if (string.IsNullOrEmpty(header.EInvoiceRegEmail_Buyer)) header.EInvoiceRegEmail_Buyer = "NA";
                header.EInvoiceAddressLine0_Buyer = acCusHeader.EInvoiceAddressLine0;
                header.EInvoiceAddressLine1_Buyer = acCusHeader.EInvoiceAddressLine1;
                header.EInvoiceAddressLine2_Buyer = acCusHeader.EInvoiceAddressLine2;
                header.EInvoiceAddressPostalZone_Buyer = acCusHeader.EInvoiceAddressPostalZone;
                if (string.IsNullOrEmpty(header.EInvoiceAddressPostalZone_Buyer)) header.EInvoiceAddressPostalZone_Buyer = "NA";
                header.EInvoiceAddressCityName_Buyer = acCusHeader.EInvoiceAddressCityName;
                if (string.IsNullOrEmpty(header.EInvoiceAddressCityName_Buyer)) header.EInvoiceAddressCityName_Buyer = "NA";
                header.AcEInvoiceAddressStateID_Buyer = acCusHeader.AcEInvoiceAddressStateID;
                if (string.IsNullOrEmpty(header.AcEInvoiceAddressStateID_Buyer)) header.AcEInvoiceAddressStateID_Buyer = "17"; // default
                header.AcEInvoiceAddressCountryID_Buyer = acCusHeader.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(header.AcEInvoiceAddressCountryID_Buyer)) header.AcEInvoiceAddressCountryID_Buyer = "MYS";
                header.EInvoiceRegContactNumber_Buyer = acCusHeader.EInvoiceRegContactNumber;
                if (string.IsNullOrEmpty(header.EInvoiceRegContactNumber_Buyer)) header.EInvoiceRegContactNumber_Buyer = "NA";

            }
            else
            {
                // In the request branch each field is taken from the request when it is not null,
                // and otherwise from the customer master. An empty string from the request is not
                // null, so it is kept and then replaced by the default where one applies: an empty
                // SST number, for example, becomes NA.
                if (docHeader.EInvoiceRegName_Buyer != null)
                    header.EInvoiceRegName_Buyer = docHeader.EInvoiceRegName_Buyer; else
                    header.EInvoiceRegName_Buyer = acCusHeader.EInvoiceRegName;

                if (docHeader.EInvoiceRegTIN_Buyer != null)
                    header.EInvoiceRegTIN_Buyer = docHeader.EInvoiceRegTIN_Buyer; else
                    header.EInvoiceRegTIN_Buyer = acCusHeader.EInvoiceRegTIN;
                if (string.IsNullOrEmpty(header.EInvoiceRegTIN_Buyer)) header.EInvoiceRegTIN_Buyer = "EI00000000010";

                if (docHeader.EInvoiceRegNumber_Buyer != null)
                    header.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer; else
                    header.EInvoiceRegNumber_Buyer = acCusHeader.EInvoiceRegNumber;

                if (docHeader.EInvoiceBuyerIsMalaysian != null)
                    header.EInvoiceBuyerIsMalaysian = docHeader.EInvoiceBuyerIsMalaysian; else
                    header.EInvoiceBuyerIsMalaysian = acCusHeader.EInvoiceIsMalaysian;
                // Unlike the customer-master branch, this branch also defaults the Malaysian flag
                // to Y and the registration type to NRIC when both sources leave them empty.
                if (string.IsNullOrEmpty(header.EInvoiceBuyerIsMalaysian)) header.EInvoiceBuyerIsMalaysian = "Y";

                if (docHeader.EInvoiceBuyerRegType != null)
                    header.EInvoiceBuyerRegType = docHeader.EInvoiceBuyerRegType; else
                    header.EInvoiceBuyerRegType = acCusHeader.EInvoiceRegType;

                if (string.IsNullOrEmpty(header.EInvoiceBuyerRegType)) header.EInvoiceBuyerRegType = "NRIC";

                if (docHeader.EInvoiceRegNumber_Buyer != null)
                    header.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer; else
                    header.EInvoiceRegNumber_Buyer = acCusHeader.EInvoiceRegNumber;

                // Here the general registration number is always copied into the field for the
                // registration type, without reading the customer's type-specific numbers.
                if (header.EInvoiceBuyerRegType == "NRIC") header.EInvoiceBuyerRegNumber_NRIC = header.EInvoiceRegNumber_Buyer;
                else if (header.EInvoiceBuyerRegType == "BRN") header.EInvoiceBuyerRegNumber_BRN = header.EInvoiceRegNumber_Buyer;
                else if (header.EInvoiceBuyerRegType == "PASSPORT") header.EInvoiceBuyerRegNumber_PASSPORT = header.EInvoiceRegNumber_Buyer;
                else if (header.EInvoiceBuyerRegType == "ARMY") header.EInvoiceBuyerRegNumber_ARMY = header.EInvoiceRegNumber_Buyer;

                if (docHeader.EInvoiceRegSSTNumber_Buyer != null)
                    header.EInvoiceRegSSTNumber_Buyer = docHeader.EInvoiceRegSSTNumber_Buyer; else
                    header.EInvoiceRegSSTNumber_Buyer = acCusHeader.EInvoiceRegSSTNumber;
                if (string.IsNullOrEmpty(header.EInvoiceRegSSTNumber_Buyer)) header.EInvoiceRegSSTNumber_Buyer = "NA";

                if (docHeader.EInvoiceRegEmail_Buyer != null)
                    header.EInvoiceRegEmail_Buyer = docHeader.EInvoiceRegEmail_Buyer; else
                    header.EInvoiceRegEmail_Buyer = acCusHeader.EInvoiceRegEmail;
                if (string.IsNullOrEmpty(header.EInvoiceRegEmail_Buyer)) header.EInvoiceRegEmail_Buyer = "NA";

                // The three address lines move together. If the request's first line is not null,
                // lines one and two are also taken from the request even when they are null;
                // otherwise all three come from the customer.
                if (docHeader.EInvoiceAddressLine0_Buyer != null)
                {
                    header.EInvoiceAddressLine0_Buyer = docHeader.EInvoiceAddressLine0_Buyer;
                    header.EInvoiceAddressLine1_Buyer = docHeader.EInvoiceAddressLine1_Buyer;
                    header.EInvoiceAddressLine2_Buyer = docHeader.EInvoiceAddressLine2_Buyer;
                }
                else
                {
                    header.EInvoiceAddressLine0_Buyer = acCusHeader.EInvoiceAddressLine0;
                    header.EInvoiceAddressLine1_Buyer = acCusHeader.EInvoiceAddressLine1;
                    header.EInvoiceAddressLine2_Buyer = acCusHeader.EInvoiceAddressLine2;
                }

                if (docHeader.EInvoiceAddressPostalZone_Buyer != null)
                    header.EInvoiceAddressPostalZone_Buyer = docHeader.EInvoiceAddressPostalZone_Buyer; else
                    header.EInvoiceAddressPostalZone_Buyer = acCusHeader.EInvoiceAddressPostalZone;
                if (string.IsNullOrEmpty(header.EInvoiceAddressPostalZone_Buyer)) header.EInvoiceAddressPostalZone_Buyer = "NA";

                if (docHeader.EInvoiceAddressCityName_Buyer != null)
                    header.EInvoiceAddressCityName_Buyer = docHeader.EInvoiceAddressCityName_Buyer; else
                    header.EInvoiceAddressCityName_Buyer = acCusHeader.EInvoiceAddressCityName;
                if (string.IsNullOrEmpty(header.EInvoiceAddressCityName_Buyer)) header.EInvoiceAddressCityName_Buyer = "NA";

                if (docHeader.AcEInvoiceAddressStateID_Buyer != null)
                    header.AcEInvoiceAddressStateID_Buyer = docHeader.AcEInvoiceAddressStateID_Buyer; else
                    header.AcEInvoiceAddressStateID_Buyer = acCusHeader.AcEInvoiceAddressStateID;
                if (string.IsNullOrEmpty(header.AcEInvoiceAddressStateID_Buyer)) header.AcEInvoiceAddressStateID_Buyer = "17"; // default

                if (docHeader.AcEInvoiceAddressCountryID_Buyer != null)
                    header.AcEInvoiceAddressCountryID_Buyer = docHeader.AcEInvoiceAddressCountryID_Buyer; else
                    header.AcEInvoiceAddressCountryID_Buyer = acCusHeader.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(header.AcEInvoiceAddressCountryID_Buyer)) header.AcEInvoiceAddressCountryID_Buyer = "MYS";

                if (docHeader.EInvoiceRegContactNumber_Buyer != null)
                    header.EInvoiceRegContactNumber_Buyer = docHeader.EInvoiceRegContactNumber_Buyer; else
                    header.EInvoiceRegContactNumber_Buyer = acCusHeader.EInvoiceRegContactNumber;
                if (string.IsNullOrEmpty(header.EInvoiceRegContactNumber_Buyer)) header.EInvoiceRegContactNumber_Buyer = "NA";
            }



            // The e-invoice version comes from the company's e-invoice data when the helper
            // returns any, and is 1.0 otherwise.
            var companySystemSetting = SelreVik.ServiceInterface.lib.EInvoiceMYS.EInvoiceMYSHelper.GetInstance().InitEInvoiceData(acCompanyID);
            if (companySystemSetting != null)
            {
                header.EInvoiceVersion = companySystemSetting.EInvoiceVersion;
            }
            else
            {
                header.EInvoiceVersion = "1.0";
            }

            // The e-invoice document number is the invoice number itself. A new invoice carries no
            // original validation UUID, cancel reason or issuer signature.
            header.EInvoiceDocumentNumber = header.AcCusInvoiceMID;
            header.EInvoiceValidationUUID_Original = string.Empty;
            header.EInvoiceCancelReason = string.Empty;
            header.EInvoiceDate = docHeader.DocumentDate.Date;
            // The e-invoice timestamp joins the document's date with the server's current time of
            // day. A back-dated document therefore keeps its own date but carries the time of
            // saving.
            header.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(DateTime.Now.TimeOfDay);
            header.EInvoiceIssuerDigitalSignature = string.Empty;
            // The e-invoice currency is the customer's currency from the master record, with a
            // fixed rate of 1.00. It is set independently of the document currency and rate stored
            // above.
            header.AcEInvoiceCurrencyID = acCusHeader.AcCurrencyID;
            header.EInvoiceCurrencyRate = 1.00M;
            header.AcEInvoiceBillingFrequencyID = null;
            header.EInvoiceBillingPeriodStartDate = null;
            header.EInvoiceBillingPeriodEndDate = null;
            header.EInvoiceDocumentTaxAmountPerTaxType = 0.00M;
            header.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0.00M;
            header.EInvoiceDocumentTaxExemptionDetails = null;
            header.EInvoiceDocumentAmountExemptedFromTax = 0.00M;
            // These totals are derived from header amounts already set. With the document discount
            // and GST both zero, the total discount equals the item discount total and the amount
            // excluding tax equals the item total price. The payable amount equals the final
            // amount, including the cent balance.
            header.EInvoiceTotalDiscountValue = header.DocumentItemDiscountAmountWithoutGST + header.DocumentDiscountAmount;
            header.EInvoiceRoundingAmount = header.DocumentCentBalance;
            header.EInvoiceTotalFeeChargeAmount = 0;
            header.EInvoiceTotalTaxAmount = header.DocumentItemGSTAmount;
            header.EInvoiceTotalNetAmount = header.DocumentNetAmount;
            header.EInvoiceTotalExcludingTax = header.DocumentItemTotalPriceWithoutGST - header.DocumentDiscountAmount;
            header.EInvoiceTotalIncludingTax = header.DocumentNetAmount;
            header.EInvoiceTotalPayableAmount = header.DocumentFinalAmount;
            // Payment, prepayment, billing period, shipping recipient, customs and other-charge
            // fields are left null or zero. Shipping is marked as not applicable, with billing the
            // same as shipping.
            header.AcEInvoicePaymentModeID = null;
            header.EInvoiceSupplierBankAccountNumber = null;
            header.EInvoicePaymentTerms = null;
            header.EInvoicePrePaymentAmount = 0.00M;
            header.EInvoicePrePaymentDate = null;
            header.EInvoicePrePaymentDateTime = null;
            header.EInvoicePrePaymentReferenceNumber = null;
            header.EInvoiceBillReferenceNumber = null;
            header.EInvoiceIsShippingRecipientApplicable = "N";
            header.EInvoiceIsBillingSameAsShipping = "Y";
            header.EInvoiceShippingRecipientName = null;
            header.EInvoiceShippingRecipientAddressLine0 = null;
            header.EInvoiceShippingRecipientAddressLine1 = null;
            header.EInvoiceShippingRecipientAddressLine2 = null;
            header.EInvoiceShippingRecipientAddressPostalZone = null;
            header.EInvoiceShippingRecipientAddressCityName = null;
            header.AcEInvoiceAddressStateID_ShippingRecipient = null;
            header.AcEInvoiceAddressCountryID_ShippingRecipient = null;
            header.EInvoiceShippingRecipientTIN = null;
            header.EInvoiceShippingRecipientRegNumber = null;
            header.EInvoiceShippingRecipientIsMalaysian = "Y";
            header.EInvoiceShippingRecipientRegType = "BRN";
            header.EInvoiceShippingRecipientRegNumber_NRIC = null;
            header.EInvoiceShippingRecipientRegNumber_PASSPORT = null;
            header.EInvoiceShippingRecipientRegNumber_BRN = null;
            header.EInvoiceShippingRecipientRegNumber_ARMY = null;
            header.EInvoiceCustomsFormReferenceNumber = null;
            header.EInvoiceIncoterms = null;
            header.EInvoiceFreeTradeAgreement = null;
            header.EInvoiceAuthorisationNumberForCertifiedExporter = null;
            header.EInvoiceCustomsFormNo2ReferenceNumber = null;
            header.EInvoiceAdditionalDiscountAmount = 0;
            header.EInvoiceAdditionalFeeAmount = 0;
            header.EInvoiceOtherChargesIsEnabled = "N";
            header.EInvoiceOtherChargesAmount = 0;
            header.EInvoiceOtherChargesReason = null;

            //-------------------------
            //E-INVOICE INFO :::  END
            //-------------------------

            // New validator object to validate new stuff
            var v2 = new CustomerInvoiceSimple_Currency_Validator();
            // Lines Population
            foreach (var detRow in docDetails)
            {
                // Set Default Value

                if (detRow.MatchIsActive == null) { detRow.MatchIsActive = "N"; };
                // Null matching fields are normalised first, so the checks and copies below see N
                // and empty strings instead of null. A line that leaves MatchIsActive unset
                // therefore passes the Y/N check and is saved as not matched.
                if (detRow.MatchType == null) { detRow.MatchType = ""; };
                if (detRow.MatchDocumentNo == null) { detRow.MatchDocumentNo = ""; };

                // Retrieve Account Info  
                List<Acvw_AcStockCompany> stkComp = new List<Acvw_AcStockCompany>(); ;
                // A line whose stock ID and unit are both empty strings gets an empty stock record
                // instead of a lookup. Its item account then falls back to the company default,
                // and its barcode and e-invoice tax fields stay null. A null stock ID is not an
                // empty string, so it goes to the lookup.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany s = new Acvw_AcStockCompany();
                    stkComp.Add(s);
                }
                else
                {
                    param01 = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: System.Data.DbType.String);
                    var param02a = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: System.Data.DbType.String);
                    // Stock is looked up by company, stock ID and unit together. A stock item
                    // paired with a unit not set up for it in this company finds no row.
                    stkComp = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { param02, param01, param02a });
                }

                // With no row the line cannot be given accounts, so a failure rule is queued on
                // v2. It is reported by the Validate call at the end of this line's checks.
                if (stkComp.Count == 0)
                {
                    v2.RuleFor(r => r).Custom((r, context) =>
                    {
                        var prop = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = $"Stock not exists. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}";
                        var failure = new ValidationFailure(prop, message, docHeader.AcCusInvoiceMID) { ErrorCode = "RecordNotExists" };
                        context.AddFailure(failure);
                    });
                }

                // Document Matching Checking
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    // Any value other than Y or N is rejected, and N needs no further checks.
                    if (detRow.MatchIsActive != "Y" && detRow.MatchIsActive != "N")
                    {
                        v2.RuleFor(r => r).Custom((r, context) =>
                        {
                            var prop = context.ParentContext.PropertyChain.BuildPropertyName("MatchIsActive");
                            var message = $"MatchIsActive value provided must be Y/N. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}";
                            var failure = new ValidationFailure(prop, message, docHeader.AcCusInvoiceMID) { ErrorCode = "Invalid_YN" };
                            context.AddFailure(failure);
                        });
                    }
                    else if (detRow.MatchIsActive == "Y")
                    {
                        // if "Y", check for relevant Key Columns in stock matching
                        var docStockMatchInfo = Db.SqlList<DocumentStockMatchInfo>("EXEC dbo.pfGetDocumentStockMatchInfo @MatchType, @MatchDocumentNo, @MatchItemNo",
                                                                               new { MatchType = detRow.MatchType, MatchDocumentNo = detRow.MatchDocumentNo, MatchItemNo = detRow.MatchItemNo });
                        // The procedure returns the remaining balance of the matched document
                        // line, which the line's quantity may not exceed: a quantity of 10 against
                        // a balance of 8 fails, while 8 or less passes. No row at all means the
                        // matched document or item was not found.
                        if (docStockMatchInfo.Count > 0)
                        {
                            // Get Variable
                            var MatchBalQty = detRow.ItemQuantity;
                            var StockMatchInfo = docStockMatchInfo[0];
                            var MatchBalQtyInfo = StockMatchInfo.ItemBalanceQuantity;
                            if (MatchBalQtyInfo < MatchBalQty)
                            {
                                v2.RuleFor(r => r).Custom((r, context) =>
                                {
                                    var prop = context.ParentContext.PropertyChain.BuildPropertyName("QuantityOvermatched");
                                    var message = $"Quantity overmatched. Stock ID: { detRow.AcStockID}; UOM ID { detRow.AcStockUOMID}. Quantity: {detRow.ItemQuantity:n4}; Quantity Available for Matching: {MatchBalQtyInfo:n4}";
                                    var failure = new ValidationFailure(prop, message, docHeader.AcCusInvoiceMID) { ErrorCode = "QuantityOvermatched" };
                                    context.AddFailure(failure);
                                });
                            }
                        }
                        else
                        {
                            v2.RuleFor(r => r).Custom((r, context) =>
                            {
                                var prop = context.ParentContext.PropertyChain.BuildPropertyName("MatchInfoNotFound");
                                var message = $"Match document not exists. Stock ID: {detRow.AcStockID}; UOM ID { detRow.AcStockUOMID}. Quantity: {detRow.ItemQuantity:n4}. Match Document Type: {detRow.MatchType}; Match Document Number {detRow.MatchDocumentNo}";
                                var failure = new ValidationFailure(prop, message, docHeader.AcCusInvoiceMID) { ErrorCode = "RecordNotExists" };
                                context.AddFailure(failure);
                            });
                        }
                    }
                }

                // Validation runs once per line, right after that line's rules are added. Rules
                // are only added when a check fails, so the first failing line throws and later
                // lines are never looked up, while a passing line leaves v2 with no rules for the
                // next one.
                result = v2.Validate(request.CustomerInvoice);
                if (!result.IsValid)
                {
                    throw result.ToException();
                }
                // ***************************************

                var tbl2 = new SelreVik.ServiceModel.Types.AcCusInvoiceD();
                // Each stored line gets a new GUID as its key and keeps the request's item number,
                // which also becomes its display sequence.
                tbl2.AcCusInvoiceDID = Guid.NewGuid().ToString();
                tbl2.AcCusInvoiceMID = docHeader.AcCusInvoiceMID;
                tbl2.ItemNo = detRow.ItemNo;
                tbl2.ItemDisplaySeq = (decimal)detRow.ItemNo;
                tbl2.AcCompanyID = acCompanyID;
                tbl2.AcStockID = detRow.AcStockID;
                tbl2.AcStockUOMID = detRow.AcStockUOMID;
                tbl2.ItemUnitPrice = detRow.ItemUnitPrice;
                tbl2.ItemQuantity = detRow.ItemQuantity;
                tbl2.ItemGrossTotal = detRow.ItemGrossTotal;
                tbl2.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                tbl2.ItemDiscountAmount = detRow.ItemDiscountAmount;
                tbl2.ItemTotalPrice = detRow.ItemTotalPrice;
                tbl2.ItemCurrencyRate = docHeader.CurrencyRate;
                tbl2.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                tbl2.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                tbl2.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                tbl2.ItemRemark1 = detRow.ItemRemark1;
                tbl2.ItemRemark2 = "";
                // Every line carries the header's salesman, which may have come from the customer
                // master, and no second salesman.
                tbl2.AcSalesmanID = header.AcSalesmanID;
                tbl2.AcSalesmanID02 = "";
                // The matching fields start with neutral values and are overwritten from the
                // request further down.
                tbl2.MatchIsActive = "N";
                tbl2.MatchType = "";
                tbl2.MatchDocumentNo = "";
                tbl2.MatchItemNo = 0;
                tbl2.CreateBy = usrCode;
                tbl2.CreateDate = DateTime.Now;
                tbl2.EditBy = usrCode;
                tbl2.EditDate = DateTime.Now;
                tbl2.Stamp = 0;
                tbl2.AcTaxID = "";
                // Tax is off for the line. Unit price, gross, discount and total each get the same
                // value in their with-GST and without-GST forms, in both document and local
                // currency.
                tbl2.ItemIsGSTInclusive = "Y";
                tbl2.ItemIsCapitalGoods = "N";
                tbl2.ItemGSTPercent = 0.0000M;
                tbl2.ItemUnitPriceInput = detRow.ItemUnitPrice;
                tbl2.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                tbl2.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                tbl2.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                tbl2.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                tbl2.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                tbl2.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                tbl2.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                tbl2.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                tbl2.ItemGSTAmount = 0.00M;
                tbl2.ItemLocalGSTAmount = 0.00M;
                tbl2.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotal;
                tbl2.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotal;
                tbl2.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmount;
                tbl2.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmount;
                tbl2.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPrice;
                tbl2.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPrice;

                // GL Account
                if (detRow.ItemQuantity < 0.00M)
                {
                    // A negative quantity is treated as a return and uses the sales return
                    // account; zero or more uses the sales account. The stock item's own account
                    // wins when it is neither null nor empty, else the company default is used, so
                    // a line of quantity -2 whose stock has no return account gets the company's
                    // sales return account.
                    if (stkComp[0].AccountNoSalesReturn != "" && stkComp[0].AccountNoSalesReturn != null)
                    {
                        tbl2.AccountNoItem = stkComp[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        tbl2.AccountNoItem = acCompSysSetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (stkComp[0].AccountNoSales != "" && stkComp[0].AccountNoSales != null)
                    {
                        tbl2.AccountNoItem = stkComp[0].AccountNoSales;
                    }
                    else
                    {
                        tbl2.AccountNoItem = acCompSysSetting[0].AccountNoSales;
                    }
                }

                // The GST account, department and job always come from the company settings, never
                // from the stock item.
                tbl2.AccountNoGST = acCompSysSetting[0].AccountNoGSTOutputControl;
                tbl2.AcAccountDepartmentID = acCompSysSetting[0].AcAccountDepartmentID;
                tbl2.AcAccountJobID = acCompSysSetting[0].AcAccountJobID;
                tbl2.AcTariffID = "";
                tbl2.StockBarcode = stkComp[0].StockBarcode;
                tbl2.ItemRemark3 = "";

                // Matching Record
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                    tbl2.MatchIsActive = detRow.MatchIsActive;
                else
                    tbl2.MatchIsActive = "N";

                // Together with the MatchIsActive copy just above, the request's matching values
                // are kept when present. An empty MatchIsActive, which the earlier normalisation
                // leaves as is, is stored as N, and the item number is copied unchanged.
                if (!string.IsNullOrEmpty(detRow.MatchType))
                    tbl2.MatchType = detRow.MatchType;
                else
                    tbl2.MatchType = "";

                if (!string.IsNullOrEmpty(detRow.MatchDocumentNo))
                    tbl2.MatchDocumentNo = detRow.MatchDocumentNo;
                else
                    tbl2.MatchDocumentNo = "";

                tbl2.MatchItemNo = detRow.MatchItemNo;

                //E-INVOICE DETAILS
                var itemDescription = detRow.ItemRemark1;
                // The e-invoice description is the first remark cut to at most 300 characters: a
                // 350-character remark keeps its first 300.
                tbl2.EInvoiceItemDescription = itemDescription.Length <= 300 ? itemDescription : itemDescription.Substring(0, 300);
                tbl2.EInvoiceItemUnitPrice = tbl2.ItemUnitPriceWithoutGST;
                tbl2.EInvoiceItemTaxRate = 0.00M;
                tbl2.EInvoiceItemTaxAmount = 0.00M;
                tbl2.EInvoiceItemSubTotal = tbl2.ItemGrossTotalWithoutGST;
                tbl2.EInvoiceItemTotalExcludingTax = tbl2.ItemTotalPriceWithoutGST;
                tbl2.EInvoiceItemQuantity = detRow.ItemQuantity;
                var eInvMeasurmnent = detRow.AcStockUOMID;
                // The unit code is cut to at most five characters for the e-invoice measurement,
                // so a six-character unit such as CARTON becomes CARTO.
                tbl2.EInvoiceItemMeasurement = eInvMeasurmnent.Length <= 5 ? eInvMeasurmnent : eInvMeasurmnent.Substring(0, 5);
                tbl2.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;
                // Tax type and classification come from the stock row, and are null for lines that
                // used the empty stock record.
                tbl2.AcEInvoiceItemTaxTypeID = stkComp[0].AcEInvoiceItemTaxTypeID;
                tbl2.AcEInvoiceItemClassificationID = stkComp[0].AcEInvoiceItemClassificationID;
                details.Add(tbl2);
            }

            // Header and lines are written in one transaction, so either all of them are stored
            // or, on any error, none are. The header is saved first, then each line in the order
            // it was collected.
            using (var trans = Db.OpenTransaction())
            {
                try
                {
                    Db.Save(header);

                    foreach (var tbl2 in details)
                    {
                        Db.Save(tbl2);
                    }

                    trans.Commit();
                }
                catch (Exception ex)
                {
                    // After the rollback, the database error message is wrapped in a failure rule
                    // on v. Any header rule would already have thrown, so v holds only this new
                    // rule, and Validate always fails and throws it.
                    trans.Rollback();
                    v.RuleFor(r => r).Custom((r, context) =>
                    {
                        var prop = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        var message = $"Document failed to save. Document Number: {docHeader.AcCusInvoiceMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
                        var failure = new ValidationFailure(prop, message, docHeader.AcCusInvoiceMID) { ErrorCode = "DocumentSaving" };
                        context.AddFailure(failure);
                    });
                    result = v.Validate(request.CustomerInvoice);
                    if (!result.IsValid)
                    {
                        throw result.ToException();
                    }
                }
            }

            // Posting 
            string strPostingSteps = "";
            // Posting runs after the commit, outside the transaction, as a fixed sequence of
            // procedures keyed by the invoice number. strPostingSteps is updated before each step.
            // If one step throws, the remaining steps are skipped, the saved invoice stays in the
            // database, and the error names the step, for example Document failed to post at
            // [Posting Stock].
            try
            {
                //// Posting State
                strPostingSteps = "Posting State";
                cmd = Db.CreateCommand();
                // The posting-state procedure is called in RESET mode before any other posting
                // step.
                cmd.CommandText = "EXEC dbo.pfPostCusInvoicePostingState @DocumentNumber, 'RESET'";
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                cmd.ExecNonQuery();

                //// Posting Matching
                strPostingSteps = "Posting Matching";
                cmd = Db.CreateCommand();
                cmd.CommandText = "EXEC dbo.pfPostCusInvoiceMatching @DocumentNumber";
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                cmd.ExecNonQuery();

                //// Posting Statement
                strPostingSteps = "Posting Statement";
                cmd = Db.CreateCommand();
                cmd.CommandText = "EXEC dbo.pfPostCusInvoiceToStatement @DocumentNumber";
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                cmd.ExecNonQuery();

                //// Posting E-Invoice
                strPostingSteps = "Posting E-Invoice";
                cmd = Db.CreateCommand();
                cmd.CommandText = "EXEC dbo.pfPostCusInvoiceEInvoice @DocumentNumber";
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                cmd.ExecuteNonQuery();

                //// Posting GST
                strPostingSteps = "Posting GST";
                cmd = Db.CreateCommand();
                cmd.CommandText = "EXEC dbo.pfPostCusInvoiceGST @DocumentNumber";
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                cmd.ExecNonQuery();

                //// Posting Account
                strPostingSteps = "Posting Account";
                cmd = Db.CreateCommand();
                cmd.CommandText = "EXEC dbo.pfPostCusInvoiceAccount @DocumentNumber";
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                cmd.ExecNonQuery();

                //// Posting Member Point
                strPostingSteps = "Posting Member Point";
                cmd = Db.CreateCommand();
                cmd.CommandText = "EXEC dbo.pfPostCusInvoiceMemberPoint @DocumentNumber";
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                cmd.ExecNonQuery();

                //// Posting Stock
                strPostingSteps = "Posting Stock";
                cmd = Db.CreateCommand();
                cmd.CommandText = "EXEC dbo.pfPostCusInvoiceStock @DocumentNumber";
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                cmd.ExecNonQuery();

                //// Posting Stock AUTO BOM
                strPostingSteps = "Posting Stock AUTO BOM";
                cmd = Db.CreateCommand();
                cmd.CommandText = "EXEC dbo.pfPostCusInvoiceStockAutoBOM @DocumentNumber";
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                cmd.ExecNonQuery();

                //// Posting SQL Accounting Sync
                strPostingSteps = "Posting SQL Accounting Sync";
                cmd = Db.CreateCommand();
                // As the last posting step, any pending sync row for this document number is
                // removed.
                cmd.CommandText = "DELETE AcSQLAccUploadCusInvoice WHERE DocumentNo = @DocumentNumber";
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                cmd.ExecNonQuery();
            }
            catch (Exception postE)
            {
                // The exception is copied to a local so the rule's lambda can read its message
                // when Validate runs it.
                var ex = postE;
                v.RuleFor(r => r).Custom((r, context) =>
                {
                    var prop = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var message = $"Document failed to post at [{strPostingSteps}]. Document Number: {docHeader.AcCusInvoiceMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
                    var failure = new ValidationFailure(prop, message, docHeader.AcCusInvoiceMID) { ErrorCode = "DocumentPosting" };
                    context.AddFailure(failure);
                });
                result = v.Validate(request.CustomerInvoice);
                if (!result.IsValid)
                {
                    throw result.ToException();
                }
            }

            // Prepare Return Conversion
            var orderResult = new SelreVik.ServiceModel.Types.CustomerInvoiceSimple_Currency();
            // The response is read back from the database by invoice number rather than echoed
            // from the request. It therefore shows the values stored above, including derived
            // totals and defaults, with lines sorted by item number.
            orderResult.DocumentHeader = Db.Single<SelreVik.ServiceModel.Types.AcCusInvoiceMSimple_Currency>(x => x.AcCusInvoiceMID == docHeader.AcCusInvoiceMID);
            orderResult.DocumentDetails = Db.Select<AcCusInvoiceDSimple_Currency>(o => o.AcCusInvoiceMID == docHeader.AcCusInvoiceMID).OrderBy(p => p.ItemNo).ToList();

            CreateCustomerInvoiceSimple_Currency_Response res = new CreateCustomerInvoiceSimple_Currency_Response()
            {
                CustomerInvoice = orderResult
            };

            return res;

        }
    }
}
