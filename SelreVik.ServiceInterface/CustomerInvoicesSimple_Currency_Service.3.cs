/*
 * Creates one customer invoice from a header and detail list, then runs a chain of database
 * posting procedures for it. The Post handler applies static validation first. It then checks the
 * invoice number, location, currency, customer and optional salesman against their tables,
 * collecting failures as custom rules on one validator that is run once. Next it builds the header
 * from request values, company settings and customer defaults, fills its e-invoice fields, and
 * converts each checked detail row into a line. Header and lines are saved in one transaction
 * before posting, and the stored rows are read back as the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Configuration;
using System.Windows.Forms;
using ServiceStack.Script;
using ServiceStack;
using ServiceStack.DataAnnotations;
using ServiceStack.OrmLite;
using ServiceStack.Messaging;
using ServiceStack.Text;
// To add ServiceStack API Authentication 
using ServiceStack.Auth;
using ServiceStack.Configuration;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.Types.CustomerInvoice;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;
using Microsoft.VisualBasic;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Only authenticated callers reach this service; the Post handler also carries a permission
    /// requirement for adding customer invoice transactions.
    /// </summary>
    [Authenticate]
    public class CustomerInvoicesSimple_Currency_Service : ServiceStack.Service
    {
        // a constant field holding the page size
        private const int PageCount = 20;

        // This API cater for following tbl
        // AcCusInvoiceM

        #region Customer Invoice
        [RequiredPermission("CustomerInvoice-Transaction.ADD")]

        public object Post(CreateCustomerInvoiceSimple_Currency request)
        {
            // Set Command Timeout
            ServiceStack.OrmLite.OrmLiteConfig.SetCommandTimeout(Db, 600);

            // Assign value passed from header and detail
            var docHeader = request.CustomerInvoice.DocumentHeader.ConvertTo<AcCusInvoiceMSimple_Currency>();
            // Both header and details are converted into the simple currency shapes. The header
            // sums below run over docDetail, so an empty detail list gives zero totals unless the
            // validator rejects it.
            var docDetail = request.CustomerInvoice.DocumentDetails.ConvertTo<List<AcCusInvoiceDSimple_Currency>>();

            // Prepare header data info
            AcCusInvoiceM custHeader = new AcCusInvoiceM();

            // Prepare detail data info
            List<AcCusInvoiceD> custDetails = new List<AcCusInvoiceD>();

            // validate request object
            var validator = new CustomerInvoiceSimple_Currency__Add_Validator();

            var result = new ValidationResult();
            // Static rules of the add validator run before any database lookup; if they fail,
            // ToException throws with the failures they found and nothing below runs.
            result = validator.Validate(request.CustomerInvoice);

            if (!result.IsValid)
            {
                throw result.ToException();
            };

            // Validate submitted data
            CustomerInvoiceSimple_Currency_Validator myValidator = new CustomerInvoiceSimple_Currency_Validator();

            // Validate data - Check duplicate record
            var commandCheckExists = Db.CreateCommand();
            // Each lookup below selects the literal 1 for a matching key, so ExecuteScalar returns
            // null when no row exists. A failure is not thrown at once: a custom rule that adds it
            // is attached to myValidator, and all attached rules fire together when that validator
            // runs.
            commandCheckExists.CommandText = "SELECT 1 As Record FROM AcCusInvoiceM WHERE AcCusInvoiceMID = @AcCusInvoiceMID";
            commandCheckExists.CommandType = CommandType.Text;
            var paramCheckExists_AcCusInvoiceMID = Db.CreateParam("AcCusInvoiceMID", docHeader.AcCusInvoiceMID, typeof(string));
            commandCheckExists.Parameters.Add(paramCheckExists_AcCusInvoiceMID);

            // An existing invoice number is a conflict, so here a non-null result adds the
            // RecordExists failure. The location, currency, customer and salesman checks below
            // fail on a null result instead.
            if (commandCheckExists.ExecuteScalar() != null)
            {
                myValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errorMsg = string.Format("Record already exists. Invoice Number: {0}", docHeader.AcCusInvoiceMID);
                    var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusInvoiceMID, "RecordExists");
                    context.AddFailure(failure);
                });
            };

            // Validate data - Location ID
            var commandCheckLoc = Db.CreateCommand();
            // The location must exist for more than this check: the company ID, and with it the
            // system settings, is read from the location row later.
            commandCheckLoc.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            commandCheckLoc.CommandType = CommandType.Text;
            var paramcommandCheckLoc_AcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            commandCheckLoc.Parameters.Add(paramcommandCheckLoc_AcLocationID);

            if (commandCheckLoc.ExecuteScalar() == null)
            {
                myValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errorMsg = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusInvoiceMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            };

            // Validate data - Currency ID
            var commandCheck = Db.CreateCommand();
            // The currency must exist in AcCurrency, but no rate is read from that table; the
            // request's CurrencyRate is used as sent.
            commandCheck.CommandText = "SELECT 1 As Record FROM AcCurrency WHERE AcCurrencyID = @AcCurrencyID";
            commandCheck.CommandType = CommandType.Text;
            var paramAccurrencyid = Db.CreateParam("AcCurrencyID", docHeader.AcCurrencyID, typeof(string));
            commandCheck.Parameters.Add(paramAccurrencyid);

            if (commandCheck.ExecuteScalar() == null)
            {
                myValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errorMsg = string.Format("Currency not exists. Currency ID: {0}", docHeader.AcCurrencyID);
                    var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusInvoiceMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            };

            // Validate data - Customer ID
            var commandCheck_AcCustomerID = Db.CreateCommand();
            // The customer row is read again after validation to supply the term and, when none is
            // sent, the salesman.
            commandCheck_AcCustomerID.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            commandCheck_AcCustomerID.CommandType = CommandType.Text;
            var paramAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, typeof(string));
            commandCheck_AcCustomerID.Parameters.Add(paramAcCustomerID);

            if (commandCheck_AcCustomerID.ExecuteScalar() == null)
            {
                myValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errorMsg = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusInvoiceMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            };

            // Validate data - Salesman ID
            bool docHeader_UseSalesmanID = false;

            // The salesman is optional: a null ID skips the lookup and leaves the flag false, so
            // the customer's default salesman is used when the header is filled. An empty string
            // is not null and is still looked up.
            if (docHeader.AcSalesmanID != null)
            {
                docHeader_UseSalesmanID = true;

                var commandCheck_AcSalesmanID = Db.CreateCommand();
                commandCheck_AcSalesmanID.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                commandCheck_AcSalesmanID.CommandType = CommandType.Text;
                var paramAcSalesmanID = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID, typeof(string));
                commandCheck_AcSalesmanID.Parameters.Add(paramAcSalesmanID);

                if (commandCheck_AcSalesmanID.ExecuteScalar() == null)
                {
                    myValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMsg = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusInvoiceMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                };
            };


            // The header-level custom rules run in one pass, so a request with both an unknown
            // currency and an unknown customer gets both failures in one exception.
            result = myValidator.Validate(request.CustomerInvoice);
            if (!result.IsValid)
            {
                throw result.ToException();
            };

            // Get Company Id
            var paramAcLocationId = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: System.Data.DbType.String);
            // The owning company comes from the validated location. It drives the settings query
            // and the stock lookup filter, and it is stamped as AcCompanyID on the header and
            // every line.
            string AcCompanyId = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { paramAcLocationId });

            // For E-Invoice [Start]
            string StringCurrentUserName = "WEB API";
            // For E-Invoice [End]

            // Get Company System Setting
            List<AcCompanySystemSetting> AcCompanySystemSetting_Obj = null;
            var paramAcCompanyIDFilter = Db.CreateParam("AcCompanyID", AcCompanyId, dbType: System.Data.DbType.String);
            // Only the first row of this result is read below, so the company needs a settings
            // row. That row supplies the default accounts, department, job and the day count used
            // for the consolidated e-invoice schedule.
            AcCompanySystemSetting_Obj = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, EInvoiceMYSConsolidateByDaysAfterMonth FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { paramAcCompanyIDFilter });

            // Get 'Term & Salesman' From Customer
            List<AcCustomer> AcCustomer_Obj = null;
            var paramcustid = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, dbType: System.Data.DbType.String);
            // Values are read from index 0; the customer was confirmed to exist above.
            AcCustomer_Obj = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new[] { paramcustid });

            // Prepare Header Data
            custHeader.AcAccountDepartmentID = AcCompanySystemSetting_Obj[0].AcAccountDepartmentID;
            // Department, job and the discount, tax and trade debtor accounts come from company
            // settings, not from the request.
            custHeader.AcAccountJobID = AcCompanySystemSetting_Obj[0].AcAccountJobID;
            custHeader.AcCompanyID = AcCompanyId;
            custHeader.AccountNoDiscount = AcCompanySystemSetting_Obj[0].AccountNoSalesDiscount;
            custHeader.AccountNoTax = AcCompanySystemSetting_Obj[0].AccountNoSalesTax;
            custHeader.AccountNoTrade = AcCompanySystemSetting_Obj[0].AccountNoTradeDebtorControl;
            // Fields the simple API does not take are written as fixed values, here an empty
            // country.
            custHeader.AcCountryID = "";
            custHeader.AcCurrencyID = docHeader.AcCurrencyID;
            custHeader.AcCusInvoiceMID = docHeader.AcCusInvoiceMID;
            custHeader.AcCustomerID = docHeader.AcCustomerID;
            custHeader.AcLocationID = docHeader.AcLocationID;

            // Assign Salesman            
            if (docHeader_UseSalesmanID == true)
            {
                custHeader.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                // Falls back to the customer's own salesman when the request gave none; the chosen
                // value is later copied onto every line.
                custHeader.AcSalesmanID = AcCustomer_Obj[0].AcSalesmanID;
            };


            // The payment term comes from the customer record only; the request cannot override
            // it.
            custHeader.AcTermID = AcCustomer_Obj[0].AcTermID;
            custHeader.CreateBy = StringCurrentUserName;
            custHeader.CreateDate = DateTime.Now;
            custHeader.CurrencyRate = docHeader.CurrencyRate;

            
            // Header totals are sums of the caller's line values, not recomputed from quantity and
            // price. Example: lines with ItemTotalPrice 100.00 and 50.50 give
            // DocumentItemTotalPrice and DocumentNetAmount of 150.50.
            custHeader.DocumentItemGrossTotal = docDetail.Sum(item => item.ItemGrossTotal);
            custHeader.DocumentItemDiscountTotal = docDetail.Sum(item => item.ItemDiscountAmount);
            custHeader.DocumentItemTotalPrice = docDetail.Sum(item => item.ItemTotalPrice);
            custHeader.DocumentNetAmount = custHeader.DocumentItemTotalPrice;

            

            custHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
            // The cent balance from the request is added on top of the net amount: 150.50 with a
            // cent balance of -0.02 gives a final amount of 150.48.
            custHeader.DocumentFinalAmount = custHeader.DocumentNetAmount + custHeader.DocumentCentBalance;

            // The time part of the request date is dropped for the stored document date.
            custHeader.DocumentDate = docHeader.DocumentDate.Date;
            custHeader.DocumentDiscountAmount = 0;
            custHeader.DocumentDiscountType = "";

            


            custHeader.DocumentItemDiscountAmountWithGST = custHeader.DocumentItemDiscountTotal;
            custHeader.DocumentItemDiscountAmountWithoutGST = custHeader.DocumentItemDiscountTotal;
            // GST, SLT and SVT are flagged off below and the GST amounts are set to zero, so each
            // with-GST and without-GST pair holds the same total.
            custHeader.DocumentItemGrossTotalWithGST = custHeader.DocumentItemGrossTotal;
            custHeader.DocumentItemGrossTotalWithoutGST = custHeader.DocumentItemGrossTotal;
            custHeader.DocumentItemGSTAmount = 0;
            custHeader.DocumentItemLocalGSTAmount = 0;
            custHeader.DocumentItemTotalPriceWithGST = custHeader.DocumentItemTotalPrice;
            custHeader.DocumentItemTotalPriceWithoutGST = custHeader.DocumentItemTotalPrice;

            
            // Local-currency totals are likewise summed from the lines' own local values rather
            // than derived from the rate, so they depend on the local amounts the caller sent per
            // line.
            custHeader.DocumentLocalItemDiscountTotalWithGST = docDetail.Sum(item => item.ItemLocalDiscountAmount);
            custHeader.DocumentLocalItemDiscountTotalWithoutGST = docDetail.Sum(item => item.ItemLocalDiscountAmount);
            custHeader.DocumentLocalItemGrossTotal = docDetail.Sum(item => item.ItemLocalGrossTotal);
            custHeader.DocumentLocalItemGrossTotalWithGST = custHeader.DocumentLocalItemGrossTotal;
            custHeader.DocumentLocalItemGrossTotalWithoutGST = custHeader.DocumentLocalItemGrossTotal;
            custHeader.DocumentLocalItemTotalPrice = docDetail.Sum(item => item.ItemLocalTotalPrice);
            custHeader.DocumentLocalNetAmount = docDetail.Sum(item => item.ItemLocalTotalPrice);

            // Only the cent balance is converted here: foreign cent balance times the currency
            // rate, rounded to two decimals with midpoints away from zero. Example: 0.02 at a rate
            // of 4.40 gives 0.088, stored as 0.09.
            custHeader.DocumentLocalCentBalance = Math.Round((docHeader.DocumentCentBalance * docHeader.CurrencyRate), 2, MidpointRounding.AwayFromZero);
            custHeader.DocumentLocalDiscountAmount = 0;
            // Local final amount is local net plus the converted cent balance, e.g. 662.20 + 0.09
            // = 662.29.
            custHeader.DocumentLocalFinalAmount = custHeader.DocumentLocalNetAmount + custHeader.DocumentLocalCentBalance;
            custHeader.DocumentNote = "";
            custHeader.DocumentRemark = docHeader.DocumentRemark;
            custHeader.DocumentYourReference = docHeader.DocumentYourReference;

            // For E-Invoice Header [3 Mar 2024 Start]
            custHeader.EditBy = StringCurrentUserName;
            custHeader.EditDate = DateTime.Now;
            custHeader.ExportDeclarationNumber = "";
            custHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            custHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            custHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            custHeader.ExtraRemark4 = docHeader.ExtraRemark4;
            // Fixed flags for this API: IsCancel N, GST, SLT and SVT off, IsRoundCent Y.
            custHeader.IsCancel = "N";
            custHeader.IsEnableGST = "N";
            custHeader.IsEnableSLT = "N";
            custHeader.IsEnableSVT = "N";
            custHeader.IsRoundCent = "Y";
            custHeader.RefDocumentNo = docHeader.RefDocumentNo;
            custHeader.ShipToAddress1 = docHeader.ShipToAddress1;
            custHeader.ShipToAddress2 = docHeader.ShipToAddress2;
            custHeader.ShipToAddress3 = docHeader.ShipToAddress3;
            custHeader.ShipToAddress4 = docHeader.ShipToAddress4;
            custHeader.ShipToAttention = docHeader.ShipToAttention;
            custHeader.ShipToContact1 = docHeader.ShipToContact1;
            custHeader.ShipToContact2 = docHeader.ShipToContact2;
            custHeader.ShipToFax = docHeader.ShipToFax;
            custHeader.ShipToPhone1 = docHeader.ShipToPhone1;
            custHeader.ShipToPhone2 = docHeader.ShipToPhone2;
            custHeader.ShipToRemark = docHeader.ShipToRemark;
            custHeader.ShipToShipVia = docHeader.ShipToShipVia;
            custHeader.SSTExemptionCertNumber = "";
            custHeader.Stamp = 0;
            custHeader.SubCompanyActionBy = "";
            custHeader.SubCompanyIsImport = "N";
            // SubCompanyActionDate takes today's date without time, while CreateDate and EditDate
            // keep the full current time.
            custHeader.SubCompanyActionDate = DateTime.Today;
            custHeader.IsDepositTransaction = "";
            custHeader.AcCusSalesOrderMID = "";
            
            // Additional Custom Field
            // Get E-Invoice MYS Helper
            EInvoiceMYSHelper eInvoiceMYS = new EInvoiceMYSHelper(Db);
            
            // The helper works on the same connection and decides from the document date and
            // company whether e-invoicing applies. That flag is stored through BooleanToStringYN
            // and gates the consolidated submission dates below. The company and customer profiles
            // fetched here feed the supplier and buyer blocks.
            bool eInvoiceMYS_IsEnableEInvoiceMYS = eInvoiceMYS.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, AcCompanyId);
            eInvoiceMYS.GetCompanySystemSetting(AcCompanyId);
            var getAcCompany = eInvoiceMYS.GetAcCompany(AcCompanyId);
            var getAcCustomer = eInvoiceMYS.GetAcCustomer(docHeader.AcCustomerID);

            // isEInvoiceBuyerIsMalaysian holds IsUseTransactionBuyerElement. When false, buyer
            // e-invoice data comes from the customer record; when true, the values sent in the
            // request header are preferred.
            bool isEInvoiceBuyerIsMalaysian = docHeader.IsUseTransactionBuyerElement;

            // E-Invoice - Part 1
            custHeader.IsEnableEInvoiceMYS = eInvoiceMYS.BooleanToStringYN(eInvoiceMYS_IsEnableEInvoiceMYS);
            // Invoices from this handler are created as not consolidated, with an empty
            // consolidated document number.
            custHeader.IsConsolidatedEInvoice = "N";
            custHeader.EInvoiceDocumentNumber_Consolidated = string.Empty;

            // Assign by caller, else auto assign //
            if (docHeader.AcEInvoiceDocumentFlowID == "Open")
            {
                // The flow is chosen in order. An exact caller value of "Open", "Ready to Submit"
                // or "Not Applicable" wins. Otherwise a customer whose EInvoiceIsNotApplicable is
                // "Y" gives "Not Applicable". Anything else, including null or a misspelled value,
                // becomes "Ready to Submit". The document type and document tax type codes follow
                // the flow, with "NA" and an empty tax type for the not-applicable case.
                custHeader.AcEInvoiceDocumentFlowID = "Open";
                custHeader.AcEInvoiceDocumentTypeID = "01";
                custHeader.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Ready to Submit")
            {
                custHeader.AcEInvoiceDocumentFlowID = "Ready to Submit";
                custHeader.AcEInvoiceDocumentTypeID = "01";
                custHeader.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Not Applicable")
            {
                custHeader.AcEInvoiceDocumentFlowID = "Not Applicable";
                custHeader.AcEInvoiceDocumentTypeID = "NA";
                custHeader.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else if (getAcCustomer.EInvoiceIsNotApplicable == "Y")
            {
                // Reached only when the caller sent no recognised flow value.
                custHeader.AcEInvoiceDocumentFlowID = "Not Applicable";
                custHeader.AcEInvoiceDocumentTypeID = "NA";
                custHeader.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else
            {
                custHeader.AcEInvoiceDocumentFlowID = "Ready to Submit";
                custHeader.AcEInvoiceDocumentTypeID = "01";
                custHeader.AcEInvoiceItemTaxTypeID_Document = "06";
            };

            // Preset Consolidated based on system setting
            if (eInvoiceMYS_IsEnableEInvoiceMYS == true)
            {
                // Consolidated dates are set only when e-invoicing is enabled. The eligible window
                // runs from the document date to the 7th of the following month. AddMonths moves a
                // 31st to the next month's last day, so the month chosen is still the next one.
                var dateInvoiceNextMonth = docHeader.DocumentDate.Date.AddMonths(1);

                // Eligiblility for next month
                var dateDocumentDate = docHeader.DocumentDate.Date;
                var dateInvoiceDayOne = new DateTime(dateInvoiceNextMonth.Year, dateInvoiceNextMonth.Month, 1);
                var dateInvoiceDay7 = new DateTime(dateInvoiceDayOne.Year, dateInvoiceDayOne.Month, 7);
                // The scheduled date is the first of next month plus the setting minus one day. A
                // setting of 7 schedules the 7th, and a setting of 1 schedules the 1st.
                var dateScheduled = dateInvoiceDayOne.AddDays(AcCompanySystemSetting_Obj[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);

                custHeader.ConsolidatedEInvoiceEligibleSubmitDateFrom = dateDocumentDate;
                custHeader.ConsolidatedEInvoiceEligibleSubmitDateTo = dateInvoiceDay7;
                custHeader.ConsolidatedEInvoiceScheduledSubmitDate = dateScheduled;
            };

            // Supplier e-invoice fields are copied as they are from the company profile, with no
            // defaults for empty values, unlike the buyer fields below.
            custHeader.EInvoiceRegName_Supplier = getAcCompany.EInvoiceRegName;
            custHeader.EInvoiceRegTIN_Supplier = getAcCompany.EInvoiceRegTIN;
            custHeader.EInvoiceRegNumber_Supplier = getAcCompany.EInvoiceRegNumber;
            custHeader.EInvoiceSupplierIsMalaysian = getAcCompany.EInvoiceIsMalaysian;
            custHeader.EInvoiceSupplierRegType = getAcCompany.EInvoiceRegType;
            custHeader.EInvoiceSupplierRegNumber_NRIC = getAcCompany.EInvoiceRegNumber_NRIC;
            custHeader.EInvoiceSupplierRegNumber_PASSPORT = getAcCompany.EInvoiceRegNumber_PASSPORT;
            custHeader.EInvoiceSupplierRegNumber_BRN = getAcCompany.EInvoiceRegNumber_BRN;
            custHeader.EInvoiceSupplierRegNumber_ARMY = getAcCompany.EInvoiceRegNumber_ARMY;
            custHeader.EInvoiceRegSSTNumber_Supplier = getAcCompany.EInvoiceRegSSTNumber;
            custHeader.EInvoiceRegTourismTaxRegNumber_Supplier = getAcCompany.EInvoiceRegTourismTaxRegNumber;
            custHeader.EInvoiceRegEmail_Supplier = getAcCompany.EInvoiceRegEmail;
            custHeader.AcEInvoiceSupplierMSICID_Supplier = getAcCompany.AcEInvoiceSupplierMSICID;
            custHeader.EInvoiceRegBusinessActivityDescription_Supplier = getAcCompany.EInvoiceRegBusinessActivityDescription;
            custHeader.EInvoiceAddressLine0_Supplier = getAcCompany.EInvoiceAddressLine0;
            custHeader.EInvoiceAddressLine1_Supplier = getAcCompany.EInvoiceAddressLine1;
            custHeader.EInvoiceAddressLine2_Supplier = getAcCompany.EInvoiceAddressLine2;
            custHeader.EInvoiceAddressPostalZone_Supplier = getAcCompany.EInvoiceAddressPostalZone;
            custHeader.EInvoiceAddressCityName_Supplier = getAcCompany.EInvoiceAddressCityName;
            custHeader.AcEInvoiceAddressStateID_Supplier = getAcCompany.AcEInvoiceAddressStateID;
            custHeader.AcEInvoiceAddressCountryID_Supplier = getAcCompany.AcEInvoiceAddressCountryID;
            custHeader.EInvoiceRegContactNumber_Supplier = getAcCompany.EInvoiceRegContactNumber;

            if (isEInvoiceBuyerIsMalaysian == false)
            {
                // Customer-record branch: buyer fields come only from the customer profile. Empty
                // values get fixed defaults: a fixed TIN, "NA" for SST number, email, postcode,
                // city and contact, "17" for state and "MYS" for country. Name, registration
                // number and address lines are kept as found.
                custHeader.EInvoiceRegName_Buyer = getAcCustomer.EInvoiceRegName;
                custHeader.EInvoiceRegTIN_Buyer = getAcCustomer.EInvoiceRegTIN;
                if (string.IsNullOrEmpty(custHeader.EInvoiceRegTIN_Buyer))
                {
                    // The fixed TIN replaces a customer TIN that is null or empty.
                    custHeader.EInvoiceRegTIN_Buyer = "EI00000000010";
                };
                custHeader.EInvoiceRegNumber_Buyer = getAcCustomer.EInvoiceRegNumber;
                custHeader.EInvoiceBuyerIsMalaysian = getAcCustomer.EInvoiceIsMalaysian;
                custHeader.EInvoiceBuyerRegType = getAcCustomer.EInvoiceRegType;

                // Only the number field matching the registration type is filled, and an empty
                // type-specific number falls back to the general registration number. A type
                // outside NRIC, BRN, PASSPORT and ARMY leaves all four empty.
                if (custHeader.EInvoiceBuyerRegType == "NRIC")
                {
                    custHeader.EInvoiceBuyerRegNumber_NRIC = getAcCustomer.EInvoiceRegNumber_NRIC;
                    if (string.IsNullOrEmpty(custHeader.EInvoiceBuyerRegNumber_NRIC))
                    {
                        custHeader.EInvoiceBuyerRegNumber_NRIC = custHeader.EInvoiceRegNumber_Buyer;
                    };
                } else if (custHeader.EInvoiceBuyerRegType == "BRN")
                {
                    custHeader.EInvoiceBuyerRegNumber_BRN = getAcCustomer.EInvoiceRegNumber_BRN;
                    if (string.IsNullOrEmpty(custHeader.EInvoiceBuyerRegNumber_BRN))
                    {
                        custHeader.EInvoiceBuyerRegNumber_BRN = custHeader.EInvoiceRegNumber_Buyer;
                    };
                } else if (custHeader.EInvoiceBuyerRegType == "PASSPORT")
                {
                    custHeader.EInvoiceBuyerRegNumber_PASSPORT = getAcCustomer.EInvoiceRegNumber_PASSPORT;
                    if (string.IsNullOrEmpty(custHeader.EInvoiceBuyerRegNumber_PASSPORT))
                    {
                        custHeader.EInvoiceBuyerRegNumber_PASSPORT = custHeader.EInvoiceRegNumber_Buyer;
                    };
                } else if (custHeader.EInvoiceBuyerRegType == "ARMY")
                {
                    custHeader.EInvoiceBuyerRegNumber_ARMY = getAcCustomer.EInvoiceRegNumber_ARMY;
                    if (string.IsNullOrEmpty(custHeader.EInvoiceBuyerRegNumber_ARMY))
                    {
                        custHeader.EInvoiceBuyerRegNumber_ARMY = custHeader.EInvoiceRegNumber_Buyer;
                    };
                };

                custHeader.EInvoiceRegSSTNumber_Buyer = getAcCustomer.EInvoiceRegSSTNumber;
                if (string.IsNullOrEmpty(custHeader.EInvoiceRegSSTNumber_Buyer))
                {
                    custHeader.EInvoiceRegSSTNumber_Buyer = "NA";
                };

                custHeader.EInvoiceRegEmail_Buyer = getAcCustomer.EInvoiceRegEmail;
                if (string.IsNullOrEmpty(custHeader.EInvoiceRegEmail_Buyer))
                {
                    custHeader.EInvoiceRegEmail_Buyer = "NA";
                };

                custHeader.EInvoiceAddressLine0_Buyer = getAcCustomer.EInvoiceAddressLine0;
                custHeader.EInvoiceAddressLine1_Buyer = getAcCustomer.EInvoiceAddressLine1;
                custHeader.EInvoiceAddressLine2_Buyer = getAcCustomer.EInvoiceAddressLine2;

                custHeader.EInvoiceAddressPostalZone_Buyer = getAcCustomer.EInvoiceAddressPostalZone;
                if (string.IsNullOrEmpty(custHeader.EInvoiceAddressPostalZone_Buyer))
                {
                    custHeader.EInvoiceAddressPostalZone_Buyer = "NA";
                };

                custHeader.EInvoiceAddressCityName_Buyer = getAcCustomer.EInvoiceAddressCityName;
                if (string.IsNullOrEmpty(custHeader.EInvoiceAddressCityName_Buyer))
                {
                    custHeader.EInvoiceAddressCityName_Buyer = "NA";
                };

                custHeader.AcEInvoiceAddressStateID_Buyer = getAcCustomer.AcEInvoiceAddressStateID;
                if (string.IsNullOrEmpty(custHeader.AcEInvoiceAddressStateID_Buyer))
                {
                    // Default is WP Kuala Lumpur
                    custHeader.AcEInvoiceAddressStateID_Buyer = "17";
                };

                custHeader.AcEInvoiceAddressCountryID_Buyer = getAcCustomer.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(custHeader.AcEInvoiceAddressCountryID_Buyer))
                {
                    // Default is Malaysian
                    custHeader.AcEInvoiceAddressCountryID_Buyer = "MYS";
                };

                custHeader.EInvoiceRegContactNumber_Buyer = getAcCustomer.EInvoiceRegContactNumber;
                if (string.IsNullOrEmpty(custHeader.EInvoiceRegContactNumber_Buyer))
                {
                    custHeader.EInvoiceRegContactNumber_Buyer = "NA";
                };
            }
            else
            {   // If using based on Document Header Info
                // Request branch: each buyer field uses the request value when it is non-null,
                // otherwise the customer profile value. An empty string from the caller counts as
                // supplied; for fields with a default below, that default then replaces it.
                if (docHeader.EInvoiceRegName_Buyer != null)
                {
                    custHeader.EInvoiceRegName_Buyer = docHeader.EInvoiceRegName_Buyer;
                }
                else
                {
                    custHeader.EInvoiceRegName_Buyer = getAcCustomer.EInvoiceRegName;
                };

                if (docHeader.EInvoiceRegTIN_Buyer != null)
                {
                    custHeader.EInvoiceRegTIN_Buyer = docHeader.EInvoiceRegTIN_Buyer;
                }
                else
                {
                    custHeader.EInvoiceRegTIN_Buyer = getAcCustomer.EInvoiceRegTIN;
                };
                // The TIN default is applied after the request-or-customer choice, so an empty TIN
                // from either source ends as the fixed TIN.
                if (string.IsNullOrEmpty(custHeader.EInvoiceRegTIN_Buyer))
                {
                    custHeader.EInvoiceRegTIN_Buyer = "EI00000000010";
                };

                if (docHeader.EInvoiceRegNumber_Buyer != null)
                {
                    custHeader.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer;
                }
                else
                {
                    custHeader.EInvoiceRegNumber_Buyer = getAcCustomer.EInvoiceRegNumber;
                };

                if (docHeader.EInvoiceBuyerIsMalaysian != null)
                {
                    custHeader.EInvoiceBuyerIsMalaysian = docHeader.EInvoiceBuyerIsMalaysian;
                }
                else
                {
                    custHeader.EInvoiceBuyerIsMalaysian = getAcCustomer.EInvoiceIsMalaysian;
                };

                // Unlike the customer-record branch, this branch defaults the Malaysian flag to
                // "Y" and, just below, the registration type to "NRIC" when both sources leave
                // them empty.
                if (string.IsNullOrEmpty(custHeader.EInvoiceBuyerIsMalaysian))
                {
                    custHeader.EInvoiceBuyerIsMalaysian = "Y";
                };

                if (docHeader.EInvoiceBuyerRegType != null)
                {
                    custHeader.EInvoiceBuyerRegType = docHeader.EInvoiceBuyerRegType;
                }
                else
                {
                    custHeader.EInvoiceBuyerRegType = getAcCustomer.EInvoiceRegType;
                };
                if (string.IsNullOrEmpty(custHeader.EInvoiceBuyerRegType))
                {
                    custHeader.EInvoiceBuyerRegType = "NRIC";
                };

                if (docHeader.EInvoiceRegNumber_Buyer != null)
                {
                    custHeader.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer;
                }
                else
                {
                    custHeader.EInvoiceRegNumber_Buyer = getAcCustomer.EInvoiceRegNumber;
                };

                // Here the type-specific number is the general registration number, not the
                // profile's type-specific field: with type BRN and number ABC123,
                // EInvoiceBuyerRegNumber_BRN also gets ABC123.
                if (custHeader.EInvoiceBuyerRegType == "NRIC")
                {
                    custHeader.EInvoiceBuyerRegNumber_NRIC = custHeader.EInvoiceRegNumber_Buyer;
                }
                else if (custHeader.EInvoiceBuyerRegType == "BRN")
                {
                    custHeader.EInvoiceBuyerRegNumber_BRN = custHeader.EInvoiceRegNumber_Buyer;
                }
                else if (custHeader.EInvoiceBuyerRegType == "PASSPORT")
                {
                    custHeader.EInvoiceBuyerRegNumber_PASSPORT = custHeader.EInvoiceRegNumber_Buyer;
                }
                else if (custHeader.EInvoiceBuyerRegType == "ARMY")
                {
                    custHeader.EInvoiceBuyerRegNumber_ARMY = custHeader.EInvoiceRegNumber_Buyer;
                };

                if (docHeader.EInvoiceRegSSTNumber_Buyer != null)
                {
                    custHeader.EInvoiceRegSSTNumber_Buyer = docHeader.EInvoiceRegSSTNumber_Buyer;
                }
                else
                {
                    custHeader.EInvoiceRegSSTNumber_Buyer = getAcCustomer.EInvoiceRegSSTNumber;
                };
                if (string.IsNullOrEmpty(custHeader.EInvoiceRegSSTNumber_Buyer))
                {
                    custHeader.EInvoiceRegSSTNumber_Buyer = "NA";
                };

                if (docHeader.EInvoiceRegEmail_Buyer != null)
                {
                    custHeader.EInvoiceRegEmail_Buyer = docHeader.EInvoiceRegEmail_Buyer;
                }
                else
                {
                    custHeader.EInvoiceRegEmail_Buyer = getAcCustomer.EInvoiceRegEmail;
                };
                if (string.IsNullOrEmpty(custHeader.EInvoiceRegEmail_Buyer))
                {
                    custHeader.EInvoiceRegEmail_Buyer = "NA";
                };

                // The three address lines move together. A non-null first line in the request
                // takes all three from the request, even when the other two are null there;
                // otherwise all three come from the customer.
                if (docHeader.EInvoiceAddressLine0_Buyer != null)
                {
                    custHeader.EInvoiceAddressLine0_Buyer = docHeader.EInvoiceAddressLine0_Buyer;
                    custHeader.EInvoiceAddressLine1_Buyer = docHeader.EInvoiceAddressLine1_Buyer;
                    custHeader.EInvoiceAddressLine2_Buyer = docHeader.EInvoiceAddressLine2_Buyer;
                }
                else
                {
                    custHeader.EInvoiceAddressLine0_Buyer = getAcCustomer.EInvoiceAddressLine0;
                    custHeader.EInvoiceAddressLine1_Buyer = getAcCustomer.EInvoiceAddressLine1;
                    custHeader.EInvoiceAddressLine2_Buyer = getAcCustomer.EInvoiceAddressLine2;
                };

                if (docHeader.EInvoiceAddressPostalZone_Buyer != null)
                {
                    custHeader.EInvoiceAddressPostalZone_Buyer = docHeader.EInvoiceAddressPostalZone_Buyer;
                }
                else
                {
                    custHeader.EInvoiceAddressPostalZone_Buyer = getAcCustomer.EInvoiceAddressPostalZone;
                };
                if (string.IsNullOrEmpty(custHeader.EInvoiceAddressPostalZone_Buyer))
                {
                    custHeader.EInvoiceAddressPostalZone_Buyer = "NA";
                };

                if (docHeader.EInvoiceAddressCityName_Buyer != null)
                {
                    custHeader.EInvoiceAddressCityName_Buyer = docHeader.EInvoiceAddressCityName_Buyer;
                }
                else
                {
                    custHeader.EInvoiceAddressCityName_Buyer = getAcCustomer.EInvoiceAddressCityName;
                };
                if (string.IsNullOrEmpty(custHeader.EInvoiceAddressCityName_Buyer))
                {
                    custHeader.EInvoiceAddressCityName_Buyer = "NA";
                };

                if (docHeader.AcEInvoiceAddressStateID_Buyer != null)
                {
                    custHeader.AcEInvoiceAddressStateID_Buyer = docHeader.AcEInvoiceAddressStateID_Buyer;
                }
                else
                {
                    custHeader.AcEInvoiceAddressStateID_Buyer = getAcCustomer.AcEInvoiceAddressStateID;
                };
                if (string.IsNullOrEmpty(custHeader.AcEInvoiceAddressStateID_Buyer))
                {
                    // Default is WP Kuala Lumpur
                    custHeader.AcEInvoiceAddressStateID_Buyer = "17";
                };

                if (docHeader.AcEInvoiceAddressCountryID_Buyer != null)
                {
                    custHeader.AcEInvoiceAddressCountryID_Buyer = docHeader.AcEInvoiceAddressCountryID_Buyer;
                }
                else
                {
                    custHeader.AcEInvoiceAddressCountryID_Buyer = getAcCustomer.AcEInvoiceAddressCountryID;
                };
                if (string.IsNullOrEmpty(custHeader.AcEInvoiceAddressCountryID_Buyer))
                {
                    // Default is Malaysian
                    custHeader.AcEInvoiceAddressCountryID_Buyer = "MYS";
                };

                if (docHeader.EInvoiceRegContactNumber_Buyer != null)
                {
                    custHeader.EInvoiceRegContactNumber_Buyer = docHeader.EInvoiceRegContactNumber_Buyer;
                }
                else
                {
                    custHeader.EInvoiceRegContactNumber_Buyer = getAcCustomer.EInvoiceRegContactNumber;
                };
                if (string.IsNullOrEmpty(custHeader.EInvoiceRegContactNumber_Buyer))
                {
                    custHeader.EInvoiceRegContactNumber_Buyer = "NA";
                };
            };

            // E-Invoice Data Init #1
            MyInvoisEndpoints eInvoiceDataObj = eInvoiceMYS.InitEInvoiceData(AcCompanyId);
            // The version comes from the company's endpoint data; when InitEInvoiceData returns
            // null, "1.0" is stored.
            if (eInvoiceDataObj != null)
            {
                custHeader.EInvoiceVersion = eInvoiceDataObj.EInvoiceVersion;
            } else
            {
                custHeader.EInvoiceVersion = "1.0";
            };

            // Empty mandatory data if not apply
            // E-Invoice - Part 2
            custHeader.EInvoiceDocumentNumber = custHeader.AcCusInvoiceMID;
            // The e-invoice number repeats the invoice number, and the original validation UUID
            // and cancel reason start empty.
            custHeader.EInvoiceValidationUUID_Original = string.Empty;
            custHeader.EInvoiceCancelReason = string.Empty;

            custHeader.EInvoiceDate = docHeader.DocumentDate.Date;
            // The e-invoice date is the document date. The date-time joins that date with the
            // server's current time of day, so a request dated yesterday still carries today's
            // clock time.
            custHeader.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(System.DateTime.Now.TimeOfDay);

            // E-Invoice - Part 3
            custHeader.EInvoiceIssuerDigitalSignature = string.Empty;
            // The e-invoice currency is the customer profile's currency, not the request currency,
            // and its rate is fixed at 1.
            custHeader.AcEInvoiceCurrencyID = getAcCustomer.AcCurrencyID;
            custHeader.EInvoiceCurrencyRate = 1;

            // E-Invoice - Part 6
            custHeader.AcEInvoiceBillingFrequencyID = null;
            // Billing frequency and period, tax exemption details and payment details are left
            // null or zero.
            custHeader.EInvoiceBillingPeriodStartDate = null;
            custHeader.EInvoiceBillingPeriodEndDate = null;

            // E-Invoice - Part 8
            custHeader.EInvoiceDocumentTaxAmountPerTaxType = 0;
            custHeader.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0;
            custHeader.EInvoiceDocumentTaxExemptionDetails = null;
            custHeader.EInvoiceDocumentAmountExemptedFromTax = 0;

            // E-Invoice - Part 9
            custHeader.EInvoiceTotalDiscountValue = custHeader.DocumentItemDiscountAmountWithoutGST + custHeader.DocumentDiscountAmount;
            // E-invoice totals reuse header amounts. Discount is item discount plus the zero
            // document discount, rounding is the cent balance, and tax is the zero GST amount.
            // Example: net 150.50 with a cent balance of -0.02 gives total including tax 150.50
            // and payable 150.48.
            custHeader.EInvoiceRoundingAmount = custHeader.DocumentCentBalance;
            custHeader.EInvoiceTotalFeeChargeAmount = 0;
            custHeader.EInvoiceTotalTaxAmount = custHeader.DocumentItemGSTAmount;
            custHeader.EInvoiceTotalNetAmount = custHeader.DocumentNetAmount;
            custHeader.EInvoiceTotalExcludingTax = custHeader.DocumentItemTotalPriceWithoutGST - custHeader.DocumentDiscountAmount;
            custHeader.EInvoiceTotalIncludingTax = custHeader.DocumentNetAmount; // Changed to use NetAmount from FinalAmount
            custHeader.EInvoiceTotalPayableAmount = custHeader.DocumentFinalAmount; // Changed to use finalamount. Changed logic between EIV3.3 to EIV4.0
                                                                                    // E-Invoice - Part 10
            custHeader.AcEInvoicePaymentModeID = null;
            custHeader.EInvoiceSupplierBankAccountNumber = null;
            custHeader.EInvoicePaymentTerms = null;
            custHeader.EInvoicePrePaymentAmount = 0;
            custHeader.EInvoicePrePaymentDate = null;
            custHeader.EInvoicePrePaymentDateTime = null;
            custHeader.EInvoicePrePaymentReferenceNumber = null;
            custHeader.EInvoiceBillReferenceNumber = null;
            // E-Invoice - Part 11
            custHeader.EInvoiceIsShippingRecipientApplicable = "N";
            custHeader.EInvoiceIsBillingSameAsShipping = "Y"; // Always Auto Set
            // The shipping recipient is marked not applicable and its details are null, yet its
            // Malaysian flag and registration type still get fixed values.
            custHeader.EInvoiceShippingRecipientName = null;
            custHeader.EInvoiceShippingRecipientAddressLine0 = null;
            custHeader.EInvoiceShippingRecipientAddressLine1 = null;
            custHeader.EInvoiceShippingRecipientAddressLine2 = null;
            custHeader.EInvoiceShippingRecipientAddressPostalZone = null;
            custHeader.EInvoiceShippingRecipientAddressCityName = null;
            custHeader.AcEInvoiceAddressStateID_ShippingRecipient = null;
            custHeader.AcEInvoiceAddressCountryID_ShippingRecipient = null;
            custHeader.EInvoiceShippingRecipientTIN = null;
            custHeader.EInvoiceShippingRecipientRegNumber = null;
            custHeader.EInvoiceShippingRecipientIsMalaysian = "Y";
            custHeader.EInvoiceShippingRecipientRegType = "BRN";
            custHeader.EInvoiceShippingRecipientRegNumber_NRIC = null;
            custHeader.EInvoiceShippingRecipientRegNumber_PASSPORT = null;
            custHeader.EInvoiceShippingRecipientRegNumber_BRN = null;
            custHeader.EInvoiceShippingRecipientRegNumber_ARMY = null;
            // E-Invoice - Part 12 
            custHeader.EInvoiceCustomsFormReferenceNumber = null;
            custHeader.EInvoiceIncoterms = null;
            custHeader.EInvoiceFreeTradeAgreement = null;
            custHeader.EInvoiceAuthorisationNumberForCertifiedExporter = null;
            custHeader.EInvoiceCustomsFormNo2ReferenceNumber = null;
            // E-Invoice - Part 13
            custHeader.EInvoiceAdditionalDiscountAmount = 0;
            // Additional discount, fee and other charges are zero, and other charges are disabled.
            custHeader.EInvoiceAdditionalFeeAmount = 0;
            custHeader.EInvoiceOtherChargesIsEnabled = "N";
            custHeader.EInvoiceOtherChargesAmount = 0;
            custHeader.EInvoiceOtherChargesReason = null;

            // For E-Invoice Header [3 Mar 2024 End]

            // Validate Transaction Details
            var myDetailValidator = new CustomerInvoiceSimple_Currency_Validator();

            // Detail loop
            foreach (AcCusInvoiceDSimple_Currency detRow in docDetail)
            {
                // Validate
                if (detRow.MatchIsActive == null) { detRow.MatchIsActive = "N"; };
                // Together with MatchIsActive defaulting to "N", null match type and number become
                // empty strings before the checks. Values the caller set, empty ones included, are
                // kept.
                if (detRow.MatchType == null) { detRow.MatchType = ""; };
                if (detRow.MatchDocumentNo == null) { detRow.MatchDocumentNo = ""; };

                List<Acvw_AcStockCompany> Acvw_AcStockCompany_Obj = new List<Acvw_AcStockCompany>();

                // A line whose stock ID and UOM ID are both empty strings skips the lookup. A
                // blank Acvw_AcStockCompany is put in the list, so the existence check passes and
                // index 0 is available for accounts and barcode. Null IDs do not match this test
                // and go to the query.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany allowStockIdUomId = new Acvw_AcStockCompany();
                    Acvw_AcStockCompany_Obj.Add(allowStockIdUomId);
                }
                else
                {
                    var paramAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: System.Data.DbType.String);
                    var paramAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: System.Data.DbType.String);
                    // The stock must exist for this company with this exact UOM. The query reuses
                    // the company parameter built for the settings query.
                    Acvw_AcStockCompany_Obj = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { paramAcCompanyIDFilter, paramAcStockID, paramAcStockUOMID });
                };

                // An empty result adds a RecordNotExists failure naming the stock and UOM.
                if (Acvw_AcStockCompany_Obj.Count == 0)
                {
                    myDetailValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMsg = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusInvoiceMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                };

                // Validate MatchIsActive
                if (string.IsNullOrEmpty(detRow.MatchIsActive) == false)
                {
                    // After the defaulting above, MatchIsActive is empty only when the caller sent
                    // an empty string. Any value other than Y or N fails with Invalid_YN, and N
                    // skips matching.
                    if (detRow.MatchIsActive != "Y" && detRow.MatchIsActive != "N")
                    {
                        myDetailValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propName = context.ParentContext.PropertyChain.BuildPropertyName("MatchIsActive");
                            var errorMsg = string.Format("MatchIsActive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusInvoiceMID, "Invalid_YN");
                            context.AddFailure(failure);
                        });
                    }
                    else if (detRow.MatchIsActive == "Y")
                    {
                        // Get Document Stock MatchInfo
                        List<DocumentStockMatchInfo> docStockMatchInfo = Db.SqlList<DocumentStockMatchInfo>("EXEC dbo.pfGetDocumentStockMatchInfo @MatchType, @MatchDocumentNo, @MatchItemNo", new
                        {
                            MatchType = detRow.MatchType,
                            MatchDocumentNo = detRow.MatchDocumentNo,
                            MatchItemNo = (int)detRow.MatchItemNo,
                        });
                        // For Y, the stored procedure is asked for the matched document line by
                        // type, number and item number; no row adds a MatchInfoNotFound failure.
                        if (docStockMatchInfo.Count > 0)
                        {
                            // Only the first row's balance is compared. Example: a balance of 3
                            // against an ItemQuantity of 5 fails as overmatched, while a quantity
                            // of 3 passes.
                            if (docStockMatchInfo[0].ItemBalanceQuantity < detRow.ItemQuantity)
                            {   // Check quantity to be matched exist in database
                                myDetailValidator.RuleFor(r => r).Custom((r, context) =>
                                {
                                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("QuantityOvermatched");
                                    var errorMsg = string.Format("Quantity overmatched. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}; Quantity Available for Matching: {3:n4}"
                                        , detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, docStockMatchInfo[0].ItemBalanceQuantity);
                                    var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusInvoiceMID, "QuantityOvermatched");
                                    context.AddFailure(failure);
                                });
                            }
                        }
                        else
                        {
                            myDetailValidator.RuleFor(r => r).Custom((r, context) =>
                            {
                                var propName = context.ParentContext.PropertyChain.BuildPropertyName("MatchInfoNotFound");
                                var errorMsg = string.Format("Match document not exists. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}. Match Document Type: {3}; Match Document Number {4}"
                                    , detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, detRow.MatchType, detRow.MatchDocumentNo);
                                var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusInvoiceMID, "RecordNotExists");
                                context.AddFailure(failure);
                            });
                        };
                    };
                };

                // Track the results
                result = myDetailValidator.Validate(request.CustomerInvoice);
                // Rules attached to myDetailValidator accumulate over the loop, and it is
                // validated after each row. The first row with any failure therefore stops the
                // request before later rows are checked, and nothing has been written to the
                // database yet.
                if (!result.IsValid)
                {
                    throw result.ToException();
                };

                // Prepare details records
                AcCusInvoiceD custDetail = new AcCusInvoiceD();
                // Each line gets a fresh GUID string as its key, and the display sequence copies
                // the caller's ItemNo.
                custDetail.AcCusInvoiceDID = Guid.NewGuid().ToString();
                custDetail.AcCusInvoiceMID = docHeader.AcCusInvoiceMID;
                custDetail.ItemNo = detRow.ItemNo;
                custDetail.ItemDisplaySeq = detRow.ItemNo;
                custDetail.AcCompanyID = AcCompanyId;
                custDetail.AcStockID = detRow.AcStockID;
                custDetail.AcStockUOMID = detRow.AcStockUOMID;
                custDetail.ItemUnitPrice = detRow.ItemUnitPrice;
                custDetail.ItemQuantity = detRow.ItemQuantity;

                custDetail.ItemGrossTotal = detRow.ItemGrossTotal;
                custDetail.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                custDetail.ItemDiscountAmount = detRow.ItemDiscountAmount;
                custDetail.ItemTotalPrice = detRow.ItemTotalPrice;

                // Every line carries the header currency rate, while line local amounts are taken
                // as sent, not multiplied by this rate.
                custDetail.ItemCurrencyRate = docHeader.CurrencyRate;

                custDetail.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                custDetail.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                custDetail.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;

                custDetail.ItemRemark1 = detRow.ItemRemark1;
                custDetail.ItemRemark2 = "";
                // The header's salesman, whether sent or taken from the customer, is copied to
                // each line.
                custDetail.AcSalesmanID = custHeader.AcSalesmanID;
                custDetail.AcSalesmanID02 = "";

                // Match fields start at defaults here and are replaced from the request row
                // further down, after the account fields are set.
                custDetail.MatchIsActive = "N";
                custDetail.MatchType = "";
                custDetail.MatchDocumentNo = "";
                custDetail.MatchItemNo = 0;

                custDetail.CreateBy = StringCurrentUserName;
                custDetail.CreateDate = DateTime.Now;
                custDetail.EditBy = StringCurrentUserName;
                custDetail.EditDate = DateTime.Now;
                custDetail.Stamp = 0;

                // Used in new version
                custDetail.AcTaxID = "";
                // As on the header, GST is fixed at zero. The input, with-GST and without-GST unit
                // prices, gross totals, discounts and totals all repeat the caller's values.
                custDetail.ItemIsGSTInclusive = "Y";
                custDetail.ItemIsCapitalGoods = "N";
                custDetail.ItemGSTPercent = 0;
                custDetail.ItemUnitPriceInput = detRow.ItemUnitPrice;
                custDetail.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                custDetail.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;

                custDetail.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                custDetail.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;

                custDetail.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                custDetail.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;

                custDetail.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                custDetail.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                custDetail.ItemGSTAmount = 0;
                custDetail.ItemLocalGSTAmount = 0;

                custDetail.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotal;
                custDetail.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotal;
                custDetail.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmount;
                custDetail.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmount;
                custDetail.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPrice;
                custDetail.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPrice;

                // Part 3 - For all E-Invoice 
                // 20230726 - Use system SalesReturn account if transaction is minus quantity
                if (detRow.ItemQuantity < 0)
                {
                    // Negative quantities post to a sales return account and other quantities to
                    // the sales account. The stock's own account wins, and the company setting is
                    // used when the stock value is null or empty. Example: ItemQuantity -2 with no
                    // stock return account uses the company's AccountNoSalesReturn.
                    if (!string.IsNullOrEmpty(Acvw_AcStockCompany_Obj[0].AccountNoSalesReturn))
                    {
                        custDetail.AccountNoItem = Acvw_AcStockCompany_Obj[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        custDetail.AccountNoItem = AcCompanySystemSetting_Obj[0].AccountNoSalesReturn;
                    };
                }
                else // Use normal sales account if transaction is not minus quantity
                    if (!string.IsNullOrEmpty(Acvw_AcStockCompany_Obj[0].AccountNoSales))
                {
                    custDetail.AccountNoItem = Acvw_AcStockCompany_Obj[0].AccountNoSales;
                }
                else
                {
                    custDetail.AccountNoItem = AcCompanySystemSetting_Obj[0].AccountNoSales;
                };

                // GST account, department and job come from company settings for every line.
                custDetail.AccountNoGST = AcCompanySystemSetting_Obj[0].AccountNoGSTOutputControl;
                custDetail.AcAccountDepartmentID = AcCompanySystemSetting_Obj[0].AcAccountDepartmentID;
                custDetail.AcAccountJobID = AcCompanySystemSetting_Obj[0].AcAccountJobID;
                custDetail.AcTariffID = "";
                // For lines with empty stock and UOM IDs, the barcode comes from the blank object
                // added above.
                custDetail.StockBarcode = Acvw_AcStockCompany_Obj[0].StockBarcode;
                custDetail.ItemRemark3 = "";

                // Copies the request match values over the defaults. An empty MatchIsActive still
                // becomes "N", and MatchItemNo is copied as sent.
                if (!String.IsNullOrEmpty(detRow.MatchIsActive)) { custDetail.MatchIsActive = detRow.MatchIsActive; } else { custDetail.MatchIsActive = "N"; };
                if (!String.IsNullOrEmpty(detRow.MatchType)) { custDetail.MatchType = detRow.MatchType; } else { custDetail.MatchType = ""; };
                if (!String.IsNullOrEmpty(detRow.MatchDocumentNo)) { custDetail.MatchDocumentNo = detRow.MatchDocumentNo; } else { custDetail.MatchDocumentNo = ""; };
                custDetail.MatchItemNo = detRow.MatchItemNo;

                // For E-Invoice Details [Start]
                // E-Invoice - Part 9
                custDetail.EInvoiceItemDescription = detRow.ItemRemark1 == null
                    ? "NA"
                    : (detRow.ItemRemark1.Length > 300 ? detRow.ItemRemark1.Substring(0, 300) : detRow.ItemRemark1);
                custDetail.EInvoiceItemUnitPrice = custDetail.ItemUnitPriceWithoutGST;
                custDetail.EInvoiceItemTaxRate = 0;
                custDetail.EInvoiceItemTaxAmount = 0;
                custDetail.EInvoiceItemSubTotal = custDetail.ItemGrossTotalWithoutGST;
                custDetail.EInvoiceItemTotalExcludingTax = custDetail.ItemTotalPriceWithoutGST;
                custDetail.EInvoiceItemQuantity = detRow.ItemQuantity;
                // The e-invoice description above is ItemRemark1 cut to its first 300 characters,
                // or "NA" when null. The measurement is the UOM ID cut to five characters, so
                // "CARTON" is stored as "CARTO" while "PCS" stays whole.
                custDetail.EInvoiceItemMeasurement = (detRow.AcStockUOMID.Length <= 5
                    ? detRow.AcStockUOMID : detRow.AcStockUOMID.Substring(0, 5));  // In code max can only pass 5, else cause issue
                custDetail.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;

                // For E-Invoice Components [Start]
                custDetail.AcEInvoiceItemTaxTypeID = (Acvw_AcStockCompany_Obj != null
                    ? Acvw_AcStockCompany_Obj.FirstOrDefault()?.AcEInvoiceItemTaxTypeID : null) ?? (detRow?.AcEInvoiceItemTaxTypeID ?? "06");
                // Tax type and classification prefer the stock record's value, then the request
                // row's, then the fixed codes "06" and "022". For lines with both IDs empty, the
                // first source is the blank object added above.
                custDetail.AcEInvoiceItemClassificationID = (Acvw_AcStockCompany_Obj != null
                    ? Acvw_AcStockCompany_Obj.FirstOrDefault()?.AcEInvoiceItemClassificationID : null) ?? (detRow?.AcEInvoiceItemClassificationID ?? "022");
                // For E-Invoice Components [End]

                custDetails.Add(custDetail);

            }

            // Save records [Start]
            var trans = Db.OpenTransaction();
            // Header and all lines are saved in one transaction, so a failure on any line rolls
            // back the whole invoice.
            try
            {
                Db.Save(custHeader);

                // Add Detail
                foreach (AcCusInvoiceD det in custDetails)
                {
                    // Lines are saved one by one in the order they were built.
                    Db.Save(det);
                };

                trans.Commit();
            }
            catch (Exception ex)
            {
                // After rollback, the exception message is wrapped into a DocumentSaving
                // validation failure carrying the invoice number and thrown, so the posting steps
                // below are not reached.
                trans.Rollback();
                var myValidatorx = new CustomerInvoiceSimple_Currency_Validator();
                myValidatorx.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var errorMsg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}",
                        docHeader.AcCusInvoiceMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusInvoiceMID, "DocumentSaving");
                    context.AddFailure(failure);
                });

                result = myValidatorx.Validate(request.CustomerInvoice);
                if (!result.IsValid)
                {
                    throw result.ToException();
                };
            };

            // Posting Step [Start]
            string strPostingSteps = "";
            // Posting runs after the commit, outside the transaction. Each step records its name
            // in strPostingSteps before executing, so a failure reports the step that stopped the
            // chain. The saved invoice stays in the database, and steps after the failing one do
            // not run.
            try
            {

                #region Posting State


                // The chain starts with the posting state procedure in RESET mode for this invoice
                // number. It then runs matching, statement, e-invoice, GST, account, member point,
                // stock and auto BOM in this fixed order.
                strPostingSteps = "Posting State";

                var commandPostingState = Db.CreateCommand();
                commandPostingState.CommandText = "EXEC dbo.pfPostCusInvoicePostingState @DocumentNumber, 'RESET'";
                commandPostingState.CommandType = CommandType.Text;
                commandPostingState.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                commandPostingState.ExecNonQuery();
                #endregion


                #region Posting Matching


                strPostingSteps = "Posting Matching";

                var commandPostMatching = Db.CreateCommand();
                commandPostMatching.CommandText = "EXEC dbo.pfPostCusInvoiceMatching @DocumentNumber";
                commandPostMatching.CommandType = CommandType.Text;
                commandPostMatching.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                commandPostMatching.ExecNonQuery();

                #endregion


                #region Posting Statement


                strPostingSteps = "Posting Statement";

                var commandPostStatement = Db.CreateCommand();
                commandPostStatement.CommandText = "EXEC dbo.pfPostCusInvoiceToStatement @DocumentNumber";
                commandPostStatement.CommandType = CommandType.Text;
                commandPostStatement.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                commandPostStatement.ExecNonQuery();


                #endregion


                #region Posting E-Invoice


                strPostingSteps = "Posting E-Invoice";

                var commandPostEInvoice = Db.CreateCommand();
                commandPostEInvoice.CommandText = "EXEC dbo.pfPostCusInvoiceEInvoice @DocumentNumber";
                commandPostEInvoice.CommandType = CommandType.Text;
                commandPostEInvoice.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                commandPostEInvoice.ExecuteNonQuery();


                #endregion


                #region Posting GST


                strPostingSteps = "Posting GST";

                var commandPostGST = Db.CreateCommand();
                commandPostGST.CommandText = "EXEC dbo.pfPostCusInvoiceGST @DocumentNumber";
                commandPostGST.CommandType = CommandType.Text;
                commandPostGST.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                commandPostGST.ExecNonQuery();


                #endregion

                #region Posting Account


                strPostingSteps = "Posting Account";

                var commandPostAccount = Db.CreateCommand();
                commandPostAccount.CommandText = "EXEC dbo.pfPostCusInvoiceAccount @DocumentNumber";
                commandPostAccount.CommandType = CommandType.Text;
                commandPostAccount.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                commandPostAccount.ExecNonQuery();


                #endregion


                #region Posting Member Point


                strPostingSteps = "Posting Member Point";

                var commandPostingMemberPoint = Db.CreateCommand();
                commandPostingMemberPoint.CommandText = "EXEC dbo.pfPostCusInvoiceMemberPoint @DocumentNumber";
                commandPostingMemberPoint.CommandType = CommandType.Text;
                commandPostingMemberPoint.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                commandPostingMemberPoint.ExecNonQuery();

                #endregion


                #region Posting Stock


                strPostingSteps = "Posting Stock";

                var commandPostingStock = Db.CreateCommand();
                commandPostingStock.CommandText = "EXEC dbo.pfPostCusInvoiceStock @DocumentNumber";
                commandPostingStock.CommandType = CommandType.Text;
                commandPostingStock.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                commandPostingStock.ExecNonQuery();

                #endregion


                #region Posting AUTO BOM


                strPostingSteps = "Posting Stock AUTO BOM";

                var commandPostingAutoBOM = Db.CreateCommand();
                commandPostingAutoBOM.CommandText = "EXEC dbo.pfPostCusInvoiceStockAutoBOM @DocumentNumber";
                commandPostingAutoBOM.CommandType = CommandType.Text;
                commandPostingAutoBOM.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                commandPostingAutoBOM.ExecNonQuery();

                #endregion


                #region Posting SQL Accounting Sync


                // The last step deletes any rows for this document number from
                // AcSQLAccUploadCusInvoice; with no matching rows it affects nothing.
                strPostingSteps = "Posting SQL Accounting Sync";

                var commandPostingSQLAccSync = Db.CreateCommand();
                commandPostingSQLAccSync.CommandText = "DELETE AcSQLAccUploadCusInvoice WHERE DocumentNo = @DocumentNumber";
                commandPostingSQLAccSync.CommandType = CommandType.Text;
                commandPostingSQLAccSync.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                commandPostingSQLAccSync.ExecNonQuery();

                #endregion
            }


            catch (Exception ex)
            {
                // A posting failure becomes a DocumentPosting failure naming the step, for example
                // "Document failed to post at [Posting GST]", followed by the database message
                // after a blank line.
                var myValidatorx = new CustomerInvoiceSimple_Currency_Validator();
                myValidatorx.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var errorMsg = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}",
                        strPostingSteps, docHeader.AcCusInvoiceMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusInvoiceMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                result = myValidatorx.Validate(request.CustomerInvoice);
                if (!result.IsValid)
                {
                    throw result.ToException();
                };
            };
            // The response is read back from the database rather than echoed from the request, so
            // it shows the stored header and lines after posting.
            var retCustomerInvoice = new CustomerInvoiceSimple_Currency();
            retCustomerInvoice.DocumentHeader = Db.Single<AcCusInvoiceMSimple_Currency>(x => x.AcCusInvoiceMID == docHeader.AcCusInvoiceMID);
            // Lines are sorted by ItemNo in memory after the select.
            retCustomerInvoice.DocumentDetails = Db.Select<AcCusInvoiceDSimple_Currency>(o => o.AcCusInvoiceMID == docHeader.AcCusInvoiceMID).OrderBy(p => p.ItemNo).ToList();

            return new CreateCustomerInvoiceSimple_Currency_Response
            {
                CustomerInvoice = retCustomerInvoice
            };
        }
        #endregion


    }
}
