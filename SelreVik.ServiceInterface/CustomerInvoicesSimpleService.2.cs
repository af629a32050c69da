/*
 * Handles an authenticated request that creates a customer invoice: it validates the request,
 * builds the header, detail and serial rows in memory, saves them, runs the posting procedures and
 * returns the stored document. Validation runs in stages, and it stops at the first stage that
 * fails. Static rules run first, then database existence checks on the header, then per-row stock,
 * match and serial checks. One validator instance gathers the conditional failures and is re-run
 * after each stage, so a failure ends the request with a validation exception before anything is
 * written. The header, details and serials are saved in one transaction. The posting procedures
 * run only after that commit, in a fixed order, each keyed by the invoice number.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;

using SmartAccLibrary.ClassBss.fn;

using SelreVik.ServiceInterface.lib.EInvoiceMYS;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;

using System.Runtime.Remoting;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security;
using System.IO;
using SelreVik.ServiceInterface.lib;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack service for the simplified customer invoice. The Authenticate attribute means
    /// only authenticated callers reach its handlers.
    /// </summary>
    [Authenticate]
    public class CustomerInvoicesSimpleService : Service
    {
        private const int PageCount = 20;

        /// <summary>
        /// Creates one invoice from a CreateCustomerInvoiceSimple request and needs the
        /// add-transaction permission. The result is a CreateCustomerInvoiceSimpleResponse holding
        /// the invoice as read back from the database after posting. Any validation, save or
        /// posting failure leaves the method as a thrown validation exception, not as a response.
        /// The request's DocumentDetails must be non-null, because its totals and the detail loop
        /// read it directly.
        /// </summary>
        [RequiredPermission("CustomerInvoice-Transaction.ADD")]
        public object Post(CreateCustomerInvoiceSimple request)
        {
            // Applies a 600-second command timeout to commands on this connection. The lookups,
            // the save and the chain of posting procedures below all run on it.
            OrmLiteConfig.SetCommandTimeout(base.Db, 600);

            // Maps the request DTOs onto the simple header and detail types. The detail list is
            // changed in place later: match defaults are filled in and stock IDs are replaced by
            // the looked-up values before the stored rows are built.
            AcCusInvoiceMSimple docHeader = request.CustomerInvoice.DocumentHeader.ConvertTo<AcCusInvoiceMSimple>();
            List<AcCusInvoiceDSimple> docDetails = request.CustomerInvoice.DocumentDetails.ConvertTo<List<AcCusInvoiceDSimple>>();

            // These three collections are filled only in memory during validation and mapping.
            // Nothing is written to the database until every check has passed.
            AcCusInvoiceM doc = new AcCusInvoiceM();
            List<AcCusInvoiceD> docDets = new List<AcCusInvoiceD>();
            List<AcCusInvoiceDSerial> docSerialDets = new List<AcCusInvoiceDSerial>();

            //Validation Stage 1
            var requestValdator = new CustomerInvoiceSimple_Add_Validator();
            ValidationResult requestValdatorresults = new ValidationResult();
            // Stage 1 applies the fixed rules in CustomerInvoiceSimple_Add_Validator to the
            // request body. ToException wraps all failures in one validation exception, which
            // ServiceStack returns as an error response listing each failure.
            requestValdatorresults = requestValdator.Validate(request.CustomerInvoice);
            if (!requestValdatorresults.IsValid)
            {
                throw requestValdatorresults.ToException();
            }

            // This validator collects the Custom rules added below. Each rule is added only when a
            // database check has already failed, and its body adds a failure without any further
            // test. Every later call to Validate re-runs all rules added so far, so once a rule is
            // present, the next Validate call throws.
            var validator = new CustomerInvoiceSimpleValidator();

            //Validation Stage 2
            //Header validation
            var sqlCheckDuplicate1 = "SELECT 1 As Record FROM AcCusInvoiceM WHERE AcCusInvoiceMID = @AcCusInvoiceMID";
            // The duplicate check is inverted compared with the checks that follow. A non-null
            // scalar means a header with this invoice number already exists, which is the failure
            // case.
            IDbCommand dbCmdcasehCheckDuplicate1 = Db.CreateCommand();
            dbCmdcasehCheckDuplicate1.CommandText = sqlCheckDuplicate1;
            dbCmdcasehCheckDuplicate1.CommandType = CommandType.Text;
            IDbDataParameter paramcasehCheckDuplicate1 = Db.CreateParam("AcCusInvoiceMID", docHeader.AcCusInvoiceMID, typeof(string));            
            dbCmdcasehCheckDuplicate1.Parameters.Add(paramcasehCheckDuplicate1);
            // ExecuteScalar returns null when the query yields no row, so null here means the
            // invoice number is free.
            var responsesCheckDuplicate1 = dbCmdcasehCheckDuplicate1.ExecuteScalar();
            if (responsesCheckDuplicate1 != null)
            {
                // Every failure added by this method uses the invoice number as its attempted
                // value, whatever field the failure is about. The property name and error code
                // tell the failures apart.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var msg = string.Format("Record already exists. Invoice Number: {0}", docHeader.AcCusInvoiceMID);
                    var failure = new ValidationFailure(propName, msg, docHeader.AcCusInvoiceMID, "RecordExists");
                    context.AddFailure(failure);
                    return;
                });
            }

            var sqlCheck2 = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            // Location existence check. A null scalar means no AcLocation row has this ID. The
            // company lookup further down reads this same location row.
            IDbCommand dbCmdcasehCheck2 = Db.CreateCommand();
            dbCmdcasehCheck2.CommandText = sqlCheck2;
            dbCmdcasehCheck2.CommandType = CommandType.Text;          
            IDbDataParameter paramcasehCheck2 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));          
            dbCmdcasehCheck2.Parameters.Add(paramcasehCheck2);
            var responsescasehCheck2 = dbCmdcasehCheck2.ExecuteScalar();
            if (responsescasehCheck2 == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var msg = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var failure = new ValidationFailure(propName, msg, docHeader.AcCusInvoiceMID, "RecordNotExists");
                    context.AddFailure(failure);
                    return;
                });
            }

            var sqlCheckC2 = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            // Customer existence check. Once this passes, the customer row read later by
            // dbAcCusromer[0] is present.
            IDbCommand dbCmdcasehCheckCustomer2 = Db.CreateCommand();
            dbCmdcasehCheckCustomer2.CommandText = sqlCheckC2;
            dbCmdcasehCheckCustomer2.CommandType = CommandType.Text;
            IDbDataParameter paramcasehCheckCustomer2 = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, typeof(string));
            dbCmdcasehCheckCustomer2.Parameters.Add(paramcasehCheckCustomer2);
            var responsescasehCheckCustomer2 = dbCmdcasehCheckCustomer2.ExecuteScalar();
            if (responsescasehCheckCustomer2 == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var msg = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    var failure = new ValidationFailure(propName, msg, docHeader.AcCusInvoiceMID, "RecordNotExists");
                    context.AddFailure(failure);
                    return;
                });
            }

            // A salesman is checked only when the header supplies one. A null salesman skips the
            // lookup and later falls back to the customer's default salesman. An empty string is
            // not null, so it still goes through the lookup.
            bool useSalesman = false;
            if (docHeader.AcSalesmanID == null)               
            {               
                useSalesman = false;
            }
            else
            {
                useSalesman = true;
                var sqlCheckC3 = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                IDbCommand dbCmdcasehCheckCustomer3 = Db.CreateCommand();
                dbCmdcasehCheckCustomer3.CommandText = sqlCheckC3;
                dbCmdcasehCheckCustomer3.CommandType = CommandType.Text;
                IDbDataParameter paramcasehCheckCustomer3 = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID, typeof(string));
                dbCmdcasehCheckCustomer3.Parameters.Add(paramcasehCheckCustomer3);
                var responsescasehCheckCustomer3 = dbCmdcasehCheckCustomer3.ExecuteScalar();
                if (responsescasehCheckCustomer3 == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        var failure = new ValidationFailure(propName, msg, docHeader.AcCusInvoiceMID, "RecordNotExists");
                        context.AddFailure(failure);
                        return;
                    });
                }
            }

            //Detail Validtion
            requestValdatorresults = validator.Validate(request.CustomerInvoice);            
            // Stage 2 reports all header existence failures found above in one exception, before
            // any company or customer data is read.
            if (!requestValdatorresults.IsValid)
            {               
                throw requestValdatorresults.ToException();               
            }

            // The company comes from the invoice's location, not from the request. It keys the
            // system settings, the e-invoice helper calls and every stock lookup in the detail
            // loop.
            var locationCode = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, System.Data.DbType.String, null, null, null);
            var company = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", locationCode);

            var sWhoAmI = "WEB API";

            List<AcCompanySystemSetting> companySetting = null;
            var para0 = Db.CreateParam("AcCompanyID", company, null, System.Data.DbType.String, null, null, null);
            // Reads the company's default posting accounts, department, job and consolidation day
            // count. Only the first row is used throughout, so this company must have an
            // AcCompanySystemSetting row.
            companySetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, EInvoiceMYSConsolidateByDaysAfterMonth FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", para0);

            List<AcCustomer> dbAcCusromer = null;
            var paraC1 = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, null, System.Data.DbType.String, null, null, null);
            // Reads the customer's term, default salesman and currency. The row is known to exist
            // because the customer check passed above.
            dbAcCusromer = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", paraC1);

            // Department, job and control accounts come from the company settings, so the request
            // cannot choose them.
            doc.AcAccountDepartmentID = companySetting[0].AcAccountDepartmentID;
            doc.AcAccountJobID = companySetting[0].AcAccountJobID;
            doc.AcCompanyID = company;
            doc.AccountNoDiscount = companySetting[0].AccountNoSalesDiscount;
            doc.AccountNoTax = companySetting[0].AccountNoSalesTax;
            doc.AccountNoTrade = companySetting[0].AccountNoTradeDebtorControl;
            doc.AcCountryID = "";
            doc.AcCurrencyID = dbAcCusromer[0].AcCurrencyID;
            doc.AcCusInvoiceMID = docHeader.AcCusInvoiceMID;
            doc.AcCustomerID = docHeader.AcCustomerID;
            doc.AcLocationID = docHeader.AcLocationID;
            // Uses the header salesman when one was supplied and validated. Otherwise it uses the
            // customer's default, which may itself be null or empty.
            if (useSalesman == true)
            {
                doc.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                doc.AcSalesmanID = dbAcCusromer[0].AcSalesmanID;
            }
            doc.AcTermID = dbAcCusromer[0].AcTermID;
            doc.CreateBy = sWhoAmI;
            doc.CreateDate = DateTime.Now;

            // The rate is fixed at 1, so every local amount below is a plain copy of the matching
            // document amount.
            doc.CurrencyRate = 1m;
            // Header totals are sums over the request lines. For example, lines with
            // ItemTotalPrice 100.00 and 50.03 give a net amount of 150.03. A cent balance of -0.03
            // then makes the final amount 150.00. An empty detail list gives zero totals.
            doc.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            doc.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            doc.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            doc.DocumentNetAmount = doc.DocumentItemTotalPrice;
            doc.DocumentCentBalance = docHeader.DocumentCentBalance;
            doc.DocumentFinalAmount = doc.DocumentNetAmount + doc.DocumentCentBalance;
            // Keeps only the date part, so a time sent by the caller is dropped from the stored
            // document date.
            doc.DocumentDate = docHeader.DocumentDate.Date;
            doc.DocumentDiscountAmount = 0m;
            doc.DocumentDiscountType = "";
            // Tax is off for this invoice (the GST, SLT and SVT flags below are all N). So each
            // WithGST and WithoutGST pair holds the same figure, and the GST amounts stay at zero.
            doc.DocumentItemDiscountAmountWithGST = doc.DocumentItemDiscountTotal;
            doc.DocumentItemDiscountAmountWithoutGST = doc.DocumentItemDiscountTotal;
            doc.DocumentItemGrossTotalWithGST = doc.DocumentItemGrossTotal;
            doc.DocumentItemGrossTotalWithoutGST = doc.DocumentItemGrossTotal;
            doc.DocumentItemGSTAmount = 0m;
            doc.DocumentItemLocalGSTAmount = 0m;
            doc.DocumentItemTotalPriceWithGST = doc.DocumentItemTotalPrice;
            doc.DocumentItemTotalPriceWithoutGST = doc.DocumentItemTotalPrice;
            doc.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            doc.DocumentLocalDiscountAmount = 0m;                     
            doc.DocumentLocalFinalAmount = doc.DocumentFinalAmount;
            doc.DocumentLocalItemDiscountTotalWithGST = doc.DocumentItemDiscountTotal;
            doc.DocumentLocalItemDiscountTotalWithoutGST = doc.DocumentItemDiscountTotal;
            doc.DocumentLocalItemGrossTotal = doc.DocumentItemGrossTotal;
            doc.DocumentLocalItemGrossTotalWithGST = doc.DocumentItemGrossTotal;
            doc.DocumentLocalItemGrossTotalWithoutGST = doc.DocumentItemGrossTotal;
            doc.DocumentLocalItemTotalPrice = doc.DocumentItemTotalPrice;
            doc.DocumentLocalNetAmount = doc.DocumentItemTotalPrice;
            doc.DocumentNote = "";
            doc.DocumentRemark = docHeader.DocumentRemark;
            doc.DocumentYourReference = docHeader.DocumentYourReference;
            doc.EditBy = sWhoAmI;
            doc.EditDate = DateTime.Now;
            doc.ExportDeclarationNumber = "";
            doc.ExtraRemark1 = docHeader.ExtraRemark1;
            doc.ExtraRemark2 = docHeader.ExtraRemark2;
            doc.ExtraRemark3 = docHeader.ExtraRemark3;
            doc.ExtraRemark4 = docHeader.ExtraRemark4;
            // The invoice is stored as active, with cent rounding on and no tax schemes enabled.
            // These flags and the mirrored amounts above must stay consistent with each other.
            doc.IsCancel = "N";
            doc.IsEnableGST = "N";
            doc.IsEnableSLT = "N";
            doc.IsEnableSVT = "N";
            doc.IsRoundCent = "Y";
            doc.RefDocumentNo = docHeader.RefDocumentNo;
            doc.ShipToAddress1 = docHeader.ShipToAddress1;
            doc.ShipToAddress2 = docHeader.ShipToAddress2;
            doc.ShipToAddress3 = docHeader.ShipToAddress3;
            doc.ShipToAddress4 = docHeader.ShipToAddress4;
            doc.ShipToAttention = docHeader.ShipToAttention;
            doc.ShipToContact1 = docHeader.ShipToContact1;
            doc.ShipToContact2 = docHeader.ShipToContact2;
            doc.ShipToFax = docHeader.ShipToFax;
            doc.ShipToPhone1 = docHeader.ShipToPhone1;
            doc.ShipToPhone2 = docHeader.ShipToPhone2;
            doc.ShipToRemark = docHeader.ShipToRemark;
            doc.ShipToShipVia = docHeader.ShipToShipVia;
            doc.SSTExemptionCertNumber = "";
            doc.Stamp = 0;
            doc.SubCompanyActionBy = "";
            doc.SubCompanyIsImport = "N";
            doc.SubCompanyActionDate = System.DateTime.Today;
            doc.IsDepositTransaction = "";
            doc.AcCusSalesOrderMID = "";

            var eInvoiceValidator = new CustomerInvoiceSimpleValidator();

            // Reads, through the helper singleton, whether e-invoicing applies to this company on
            // the document date, along with the company and customer rows that supply the supplier
            // and buyer details below.
            EInvoiceMYSHelper helper = EInvoiceMYSHelper.GetInstance();
            var IsEnableEInvoiceMYS = helper.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, company);
            var EInvoiceMYSCompanySetting = EInvoiceMYSHelper.GetInstance().GetCompanySystemSetting(company);
            var AcCompanyRow = EInvoiceMYSHelper.GetInstance().GetAcCompany(company);
            var AcCustomerRow = EInvoiceMYSHelper.GetInstance().GetAcCustomer(docHeader.AcCustomerID);
            var IsUseTransactionBuyerElement = docHeader.IsUseTransactionBuyerElement;
            var IsConsolidatedEInvoiceStr = "N";
            // The helper's boolean is stored as a Y or N string. The invoice is marked as
            // non-consolidated, with no consolidated document number.
            doc.IsEnableEInvoiceMYS = EInvoiceMYSHelper.BooleanToStringYN(IsEnableEInvoiceMYS);
            doc.IsConsolidatedEInvoice = "N";
            doc.EInvoiceDocumentNumber_Consolidated = string.Empty;
            // Picks the e-invoice flow. An explicit header value of Open, Ready to Submit or Not
            // Applicable wins first. Otherwise the customer master's not-applicable flag decides.
            // If neither applies, the flow is Ready to Submit. The string comparisons are exact
            // and case-sensitive, so a value such as "open" falls through to the customer-based
            // branches.
            if (docHeader.AcEInvoiceDocumentFlowID == "Open")
            {
                //If user taken this action it mean user want to do e-Invoice but ignore all the marker in Customer Master and use All In One screen
                doc.AcEInvoiceDocumentFlowID = "Open";
                // The document type and document tax type codes are fixed constants for every
                // applicable flow.
                doc.AcEInvoiceDocumentTypeID = "01";
                doc.AcEInvoiceItemTaxTypeID_Document = "06";

            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Ready to Submit")
            {
                doc.AcEInvoiceDocumentFlowID = "Ready to Submit";
                doc.AcEInvoiceDocumentTypeID = "01";
                doc.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Not Applicable")
            {
                doc.AcEInvoiceDocumentFlowID = "Not Applicable";
                // The not-applicable flow uses the NA document type and leaves the document tax
                // type empty.
                doc.AcEInvoiceDocumentTypeID = "NA";
                doc.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else if (AcCustomerRow.EInvoiceIsNotApplicable == "Y")
            {
                // This branch is reached only when the header gave none of the three recognised
                // flow values and the customer is flagged Y for not applicable.
                doc.AcEInvoiceDocumentFlowID = "Not Applicable";
                doc.AcEInvoiceDocumentTypeID = "NA";
                doc.AcEInvoiceItemTaxTypeID_Document = string.Empty;

            }
            else
            {
                doc.AcEInvoiceDocumentFlowID = "Ready to Submit";
                doc.AcEInvoiceDocumentTypeID = "01";
                doc.AcEInvoiceItemTaxTypeID_Document = "06";
            }

            // The consolidation window and schedule are set only when e-invoicing is enabled.
            // Otherwise these three dates keep whatever defaults the new AcCusInvoiceM has.
            if (IsEnableEInvoiceMYS == true)
            {
                DateTime DocDate, SubmitEligibleDateFrom, SubmitEligibleDateTo, ScheduledSubmitDate;
                DocDate = docHeader.DocumentDate.Date;
                // Gets the first day of the month after the document date. Year and Month both
                // come from AddMonths(1), so a December document rolls over to January of the next
                // year. For example, a document dated the 15th gives the 1st of the next month
                // here.
                DateTime TempToConsolidatedDate = new DateTime(DocDate.AddMonths(1).Year, DocDate.AddMonths(1).Month, 1);
                SubmitEligibleDateFrom = DocDate;
                // The eligible window runs from the document date to the 7th of the following
                // month. A document dated the 15th can be submitted from that day through the 7th
                // of the next month.
                SubmitEligibleDateTo = new DateTime(TempToConsolidatedDate.Year, TempToConsolidatedDate.Month, 7);
                // The scheduled date is the first of next month plus the company's day count minus
                // one. A setting of 1 gives the 1st, and a setting of 5 gives the 5th. The setting
                // is read from companySetting[0] loaded above.
                ScheduledSubmitDate = TempToConsolidatedDate.AddDays(companySetting[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);
                doc.ConsolidatedEInvoiceEligibleSubmitDateFrom = SubmitEligibleDateFrom;
                doc.ConsolidatedEInvoiceEligibleSubmitDateTo = SubmitEligibleDateTo;
                doc.ConsolidatedEInvoiceScheduledSubmitDate = ScheduledSubmitDate;
            }




            // Supplier details are always copied from the company row, whatever the flow or the
            // buyer source.
            doc.EInvoiceRegName_Supplier = AcCompanyRow.EInvoiceRegName;
            doc.EInvoiceRegTIN_Supplier = AcCompanyRow.EInvoiceRegTIN;
            doc.EInvoiceRegNumber_Supplier = AcCompanyRow.EInvoiceRegNumber;
            doc.EInvoiceSupplierIsMalaysian = AcCompanyRow.EInvoiceIsMalaysian;
            doc.EInvoiceSupplierRegType = AcCompanyRow.EInvoiceRegType;
            doc.EInvoiceSupplierRegNumber_NRIC = AcCompanyRow.EInvoiceRegNumber_NRIC;
            doc.EInvoiceSupplierRegNumber_PASSPORT = AcCompanyRow.EInvoiceRegNumber_PASSPORT;
            doc.EInvoiceSupplierRegNumber_BRN = AcCompanyRow.EInvoiceRegNumber_BRN;
            doc.EInvoiceSupplierRegNumber_ARMY = AcCompanyRow.EInvoiceRegNumber_ARMY;
            doc.EInvoiceRegSSTNumber_Supplier = AcCompanyRow.EInvoiceRegSSTNumber;
            doc.EInvoiceRegTourismTaxRegNumber_Supplier = AcCompanyRow.EInvoiceRegTourismTaxRegNumber;
            doc.EInvoiceRegEmail_Supplier = AcCompanyRow.EInvoiceRegEmail;
            doc.AcEInvoiceSupplierMSICID_Supplier = AcCompanyRow.AcEInvoiceSupplierMSICID;
            doc.EInvoiceRegBusinessActivityDescription_Supplier = AcCompanyRow.EInvoiceRegBusinessActivityDescription;
            doc.EInvoiceAddressLine0_Supplier = AcCompanyRow.EInvoiceAddressLine0;
            doc.EInvoiceAddressLine1_Supplier = AcCompanyRow.EInvoiceAddressLine1;
            doc.EInvoiceAddressLine2_Supplier = AcCompanyRow.EInvoiceAddressLine2;
            doc.EInvoiceAddressPostalZone_Supplier = AcCompanyRow.EInvoiceAddressPostalZone;
            doc.EInvoiceAddressCityName_Supplier = AcCompanyRow.EInvoiceAddressCityName;
            doc.AcEInvoiceAddressStateID_Supplier = AcCompanyRow.AcEInvoiceAddressStateID;
            doc.AcEInvoiceAddressCountryID_Supplier = AcCompanyRow.AcEInvoiceAddressCountryID;
            doc.EInvoiceRegContactNumber_Supplier = AcCompanyRow.EInvoiceRegContactNumber;


            // IsUseTransactionBuyerElement chooses where the buyer comes from. When it is false,
            // every field is taken from the customer master. Otherwise each field comes from the
            // header when the header value is non-null, and from the customer master when it is
            // null.
            if (IsUseTransactionBuyerElement == false)
            {
                doc.EInvoiceRegName_Buyer = AcCustomerRow.EInvoiceRegName;
                doc.EInvoiceRegTIN_Buyer = AcCustomerRow.EInvoiceRegTIN;
                // An empty buyer TIN is replaced by a fixed constant TIN, so the stored buyer TIN
                // is never empty.
                if (string.IsNullOrEmpty(doc.EInvoiceRegTIN_Buyer))
                {
                    doc.EInvoiceRegTIN_Buyer = "EI00000000010";
                }
                doc.EInvoiceRegNumber_Buyer = AcCustomerRow.EInvoiceRegNumber;
                doc.EInvoiceBuyerIsMalaysian = AcCustomerRow.EInvoiceIsMalaysian;
                doc.EInvoiceBuyerRegType = AcCustomerRow.EInvoiceRegType;
                // Only the registration number field that matches the buyer's type is filled. If
                // the type-specific master value is empty, the general registration number is used
                // instead. For example, type BRN with an empty BRN field takes EInvoiceRegNumber.
                // Any other type leaves all four type-specific fields unset.
                if (doc.EInvoiceBuyerRegType == "NRIC")
                {
                    doc.EInvoiceBuyerRegNumber_NRIC = AcCustomerRow.EInvoiceRegNumber_NRIC;
                    if (string.IsNullOrEmpty(doc.EInvoiceBuyerRegNumber_NRIC))
                    {
                        doc.EInvoiceBuyerRegNumber_NRIC = doc.EInvoiceRegNumber_Buyer;
                    }
                }
                else if (doc.EInvoiceBuyerRegType == "BRN")
                {
                    doc.EInvoiceBuyerRegNumber_BRN = AcCustomerRow.EInvoiceRegNumber_BRN;
                    if (string.IsNullOrEmpty(doc.EInvoiceBuyerRegNumber_BRN))
                    {
                        doc.EInvoiceBuyerRegNumber_BRN = doc.EInvoiceRegNumber_Buyer;
                    }
                }
                else if (doc.EInvoiceBuyerRegType == "PASSPORT")
                {
                    doc.EInvoiceBuyerRegNumber_PASSPORT = AcCustomerRow.EInvoiceRegNumber_PASSPORT;
                    if (string.IsNullOrEmpty(doc.EInvoiceBuyerRegNumber_PASSPORT))
                    {
                        doc.EInvoiceBuyerRegNumber_PASSPORT = doc.EInvoiceRegNumber_Buyer;
                    }
                }
                else if (doc.EInvoiceBuyerRegType == "ARMY")
                {
                    doc.EInvoiceBuyerRegNumber_ARMY = AcCustomerRow.EInvoiceRegNumber_ARMY;
                    if (string.IsNullOrEmpty(doc.EInvoiceBuyerRegNumber_ARMY))
                    {
                        doc.EInvoiceBuyerRegNumber_ARMY = doc.EInvoiceRegNumber_Buyer;
                    }
                }
                // Empty SST number, email, postal zone, city and contact number each become the
                // literal NA. Empty state and country become fixed codes, so none of these buyer
                // fields are stored empty.
                doc.EInvoiceRegSSTNumber_Buyer = AcCustomerRow.EInvoiceRegSSTNumber;
                if (string.IsNullOrEmpty(doc.EInvoiceRegSSTNumber_Buyer))
                {
                    doc.EInvoiceRegSSTNumber_Buyer = "NA";
                }
                doc.EInvoiceRegEmail_Buyer = AcCustomerRow.EInvoiceRegEmail;
                if (string.IsNullOrEmpty(doc.EInvoiceRegEmail_Buyer))
                {
                    doc.EInvoiceRegEmail_Buyer = "NA";
                }

                // Address lines are not defaulted in this branch, so empty master lines stay
                // empty.
                doc.EInvoiceAddressLine0_Buyer = AcCustomerRow.EInvoiceAddressLine0;
                doc.EInvoiceAddressLine1_Buyer = AcCustomerRow.EInvoiceAddressLine1;
                doc.EInvoiceAddressLine2_Buyer = AcCustomerRow.EInvoiceAddressLine2;
                doc.EInvoiceAddressPostalZone_Buyer = AcCustomerRow.EInvoiceAddressPostalZone;
                if (string.IsNullOrEmpty(doc.EInvoiceAddressPostalZone_Buyer))
                {
                    doc.EInvoiceAddressPostalZone_Buyer = "NA";
                }
                doc.EInvoiceAddressCityName_Buyer = AcCustomerRow.EInvoiceAddressCityName;
                if (string.IsNullOrEmpty(doc.EInvoiceAddressCityName_Buyer))
                {
                    doc.EInvoiceAddressCityName_Buyer = "NA";
                }
                doc.AcEInvoiceAddressStateID_Buyer = AcCustomerRow.AcEInvoiceAddressStateID;
                if (string.IsNullOrEmpty(doc.AcEInvoiceAddressStateID_Buyer))
                {
                    doc.AcEInvoiceAddressStateID_Buyer = "17";
                }

                doc.AcEInvoiceAddressCountryID_Buyer = AcCustomerRow.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(doc.AcEInvoiceAddressCountryID_Buyer))
                {
                    doc.AcEInvoiceAddressCountryID_Buyer = "MYS";
                }
                doc.EInvoiceRegContactNumber_Buyer = AcCustomerRow.EInvoiceRegContactNumber;
                if (string.IsNullOrEmpty(doc.EInvoiceRegContactNumber_Buyer))
                {
                    doc.EInvoiceRegContactNumber_Buyer = "NA";
                }
            }
            else
            {
                // The header override is tested with != null, not IsNullOrEmpty. An empty string
                // sent by the caller therefore still replaces the master value, and only the
                // empty-value defaults further down can fill it. For example, a header TIN of ""
                // is chosen over the master TIN and then becomes the fixed constant TIN.
                if (docHeader.EInvoiceRegName_Buyer != null)
                {
                    doc.EInvoiceRegName_Buyer = docHeader.EInvoiceRegName_Buyer;
                }
                else
                {
                    doc.EInvoiceRegName_Buyer = AcCustomerRow.EInvoiceRegName;
                }
                if (docHeader.EInvoiceRegTIN_Buyer != null)
                {
                    doc.EInvoiceRegTIN_Buyer = docHeader.EInvoiceRegTIN_Buyer;
                }
                else
                {
                    doc.EInvoiceRegTIN_Buyer = AcCustomerRow.EInvoiceRegTIN;
                }
                if (string.IsNullOrEmpty(doc.EInvoiceRegTIN_Buyer))
                {
                    doc.EInvoiceRegTIN_Buyer = "EI00000000010";
                }
                if (docHeader.EInvoiceRegNumber_Buyer != null)
                {
                    doc.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer;
                }
                else
                {
                    doc.EInvoiceRegNumber_Buyer = AcCustomerRow.EInvoiceRegNumber;
                }
                if (docHeader.EInvoiceBuyerIsMalaysian != null)
                {
                    doc.EInvoiceBuyerIsMalaysian = docHeader.EInvoiceBuyerIsMalaysian;
                }
                else
                {
                    doc.EInvoiceBuyerIsMalaysian = AcCustomerRow.EInvoiceIsMalaysian;
                }
                // Only this branch defaults an empty Malaysian flag to Y and an empty registration
                // type to NRIC. The customer-master branch leaves them empty.
                if (string.IsNullOrEmpty(doc.EInvoiceBuyerIsMalaysian))
                {
                    doc.EInvoiceBuyerIsMalaysian = "Y";
                }
                if (docHeader.EInvoiceBuyerRegType != null)
                {
                    doc.EInvoiceBuyerRegType = docHeader.EInvoiceBuyerRegType;
                }
                else
                {
                    doc.EInvoiceBuyerRegType = AcCustomerRow.EInvoiceRegType;
                }
                if (string.IsNullOrEmpty(doc.EInvoiceBuyerRegType))
                {
                    doc.EInvoiceBuyerRegType = "NRIC";
                }
                if (docHeader.EInvoiceRegNumber_Buyer != null)
                {
                    doc.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer;
                }
                else
                {
                    doc.EInvoiceRegNumber_Buyer = AcCustomerRow.EInvoiceRegNumber;
                }
                // Here the type-specific number is always the general registration number chosen
                // just above. Unlike the master branch, the master's type-specific value is never
                // consulted.
                if (doc.EInvoiceBuyerRegType == "NRIC")
                {
                    doc.EInvoiceBuyerRegNumber_NRIC = doc.EInvoiceRegNumber_Buyer;
                }
                else if (doc.EInvoiceBuyerRegType == "BRN")
                {
                    doc.EInvoiceBuyerRegNumber_BRN = doc.EInvoiceRegNumber_Buyer;
                }
                else if (doc.EInvoiceBuyerRegType == "PASSPORT")
                {
                    doc.EInvoiceBuyerRegNumber_PASSPORT = doc.EInvoiceRegNumber_Buyer;
                }
                else if (doc.EInvoiceBuyerRegType == "ARMY")
                {
                    doc.EInvoiceBuyerRegNumber_ARMY = doc.EInvoiceRegNumber_Buyer;
                }
                if (docHeader.EInvoiceRegSSTNumber_Buyer != null)
                {
                    doc.EInvoiceRegSSTNumber_Buyer = docHeader.EInvoiceRegSSTNumber_Buyer;
                }
                else
                {
                    doc.EInvoiceRegSSTNumber_Buyer = AcCustomerRow.EInvoiceRegSSTNumber;
                }
                if (string.IsNullOrEmpty(doc.EInvoiceRegSSTNumber_Buyer))
                {
                    doc.EInvoiceRegSSTNumber_Buyer = "NA";
                }
                if (docHeader.EInvoiceRegEmail_Buyer != null)
                {
                    doc.EInvoiceRegEmail_Buyer = docHeader.EInvoiceRegEmail_Buyer;
                }
                else
                {
                    doc.EInvoiceRegEmail_Buyer = AcCustomerRow.EInvoiceRegEmail;
                }
                if (string.IsNullOrEmpty(doc.EInvoiceRegEmail_Buyer))
                {
                    doc.EInvoiceRegEmail_Buyer = "NA";
                }
                if (docHeader.EInvoiceAddressLine0_Buyer != null)
                {
                    doc.EInvoiceAddressLine0_Buyer = docHeader.EInvoiceAddressLine0_Buyer;
                    doc.EInvoiceAddressLine1_Buyer = docHeader.EInvoiceAddressLine1_Buyer;
                    doc.EInvoiceAddressLine2_Buyer = docHeader.EInvoiceAddressLine2_Buyer;
                }
                else
                {
                    doc.EInvoiceAddressLine0_Buyer = AcCustomerRow.EInvoiceAddressLine0;
                    doc.EInvoiceAddressLine1_Buyer = AcCustomerRow.EInvoiceAddressLine1;
                    doc.EInvoiceAddressLine2_Buyer = AcCustomerRow.EInvoiceAddressLine2;
                }
                if (docHeader.EInvoiceAddressPostalZone_Buyer != null)
                {
                    doc.EInvoiceAddressPostalZone_Buyer = docHeader.EInvoiceAddressPostalZone_Buyer;
                }
                else
                {
                    doc.EInvoiceAddressPostalZone_Buyer = AcCustomerRow.EInvoiceAddressPostalZone;
                }
                if (string.IsNullOrEmpty(doc.EInvoiceAddressPostalZone_Buyer))
                {
                    doc.EInvoiceAddressPostalZone_Buyer = "NA";
                }
                if (docHeader.EInvoiceAddressCityName_Buyer != null)
                {
                    doc.EInvoiceAddressCityName_Buyer = docHeader.EInvoiceAddressCityName_Buyer;
                }
                else
                {
                    doc.EInvoiceAddressCityName_Buyer = AcCustomerRow.EInvoiceAddressCityName;
                }
                if (string.IsNullOrEmpty(doc.EInvoiceAddressCityName_Buyer))
                {
                    doc.EInvoiceAddressCityName_Buyer = "NA";
                }
                if (docHeader.AcEInvoiceAddressStateID_Buyer != null)
                {
                    doc.AcEInvoiceAddressStateID_Buyer = docHeader.AcEInvoiceAddressStateID_Buyer;
                }
                else
                {
                    doc.AcEInvoiceAddressStateID_Buyer = AcCustomerRow.AcEInvoiceAddressStateID;
                }
                if (string.IsNullOrEmpty(doc.AcEInvoiceAddressStateID_Buyer))
                {
                    doc.AcEInvoiceAddressStateID_Buyer = "17";
                }
                if (docHeader.AcEInvoiceAddressCountryID_Buyer != null)
                {
                    doc.AcEInvoiceAddressCountryID_Buyer = docHeader.AcEInvoiceAddressCountryID_Buyer;
                }
                else
                {
                    doc.AcEInvoiceAddressCountryID_Buyer = AcCustomerRow.AcEInvoiceAddressCountryID;
                }
                if (string.IsNullOrEmpty(doc.AcEInvoiceAddressCountryID_Buyer))
                {
                    doc.AcEInvoiceAddressCountryID_Buyer = "MYS";
                }
                if (docHeader.EInvoiceRegContactNumber_Buyer != null)
                {
                    doc.EInvoiceRegContactNumber_Buyer = docHeader.EInvoiceRegContactNumber_Buyer;
                }
                else
                {
                    doc.EInvoiceRegContactNumber_Buyer = AcCustomerRow.EInvoiceRegContactNumber;
                }
                if (string.IsNullOrEmpty(doc.EInvoiceRegContactNumber_Buyer))
                {
                    doc.EInvoiceRegContactNumber_Buyer = "NA";
                }
            }

            // InitEInvoiceData returns null when no e-invoice setting is available. In that case
            // the version falls back to the literal 1.0.
            EInvoiceMYSSetting setting = EInvoiceMYSHelper.GetInstance().InitEInvoiceData(company);
            if (setting != null) //e-Invoice enabled
            {
                doc.EInvoiceVersion = setting.EInvoiceVersion;
            }
            else
            {
                doc.EInvoiceVersion = "1.0";
            }
            // The e-invoice document number is the invoice number itself, and there is no original
            // UUID or cancel reason for a new document.
            doc.EInvoiceDocumentNumber = doc.AcCusInvoiceMID;
            doc.EInvoiceValidationUUID_Original = string.Empty;
            doc.EInvoiceCancelReason = string.Empty;
            doc.EInvoiceDate = docHeader.DocumentDate.Date;
            // Combines the document's date with the server's current time of day. A request dated
            // the 15th and processed at 14:30 gets the 15th at 14:30.
            doc.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(System.DateTime.Now.TimeOfDay);
            doc.EInvoiceIssuerDigitalSignature = string.Empty;            
            // The e-invoice currency comes from the helper's customer row, while AcCurrencyID
            // above came from the direct customer query. Both are read by the same customer ID,
            // and the rate is fixed at 1.
            doc.AcEInvoiceCurrencyID = AcCustomerRow.AcCurrencyID;
            doc.EInvoiceCurrencyRate = 1m;
            doc.AcEInvoiceBillingFrequencyID = null;
            doc.EInvoiceBillingPeriodStartDate = null;
            doc.EInvoiceBillingPeriodEndDate = null;
            doc.EInvoiceDocumentTaxAmountPerTaxType = 0m;
            doc.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0m;
            doc.EInvoiceDocumentTaxExemptionDetails = null;
            doc.EInvoiceDocumentAmountExemptedFromTax = 0m;
            // E-invoice totals are derived from the header amounts. Because the document discount
            // is 0 and tax is 0, the total excluding tax, the total including tax and the net
            // amount are all equal to the item total price. The payable amount adds the cent
            // balance. With the 150.03 and -0.03 example, the payable amount is 150.00 and the
            // rounding amount is -0.03.
            doc.EInvoiceTotalDiscountValue = doc.DocumentItemDiscountAmountWithoutGST + doc.DocumentDiscountAmount;
            doc.EInvoiceRoundingAmount = doc.DocumentCentBalance;
            doc.EInvoiceTotalFeeChargeAmount = 0m;
            doc.EInvoiceTotalTaxAmount = doc.DocumentItemGSTAmount;
            doc.EInvoiceTotalNetAmount = doc.DocumentNetAmount;
            doc.EInvoiceTotalExcludingTax = doc.DocumentItemTotalPriceWithoutGST - doc.DocumentDiscountAmount;
            doc.EInvoiceTotalIncludingTax = doc.DocumentNetAmount;
            doc.EInvoiceTotalPayableAmount = doc.DocumentFinalAmount;
            doc.AcEInvoicePaymentModeID = null;
            doc.EInvoiceSupplierBankAccountNumber = null;
            doc.EInvoicePaymentTerms = null;
            doc.EInvoicePrePaymentAmount = 0m;
            doc.EInvoicePrePaymentDate = null;
            doc.EInvoicePrePaymentDateTime = null;
            doc.EInvoicePrePaymentReferenceNumber = null;
            doc.EInvoiceBillReferenceNumber = null;
            // Billing is marked the same as shipping, so every shipping-recipient field is null
            // apart from the Malaysian flag and registration type defaults.
            doc.EInvoiceIsShippingRecipientApplicable = "N";
            doc.EInvoiceIsBillingSameAsShipping = "Y";
            doc.EInvoiceShippingRecipientName = null;
            doc.EInvoiceShippingRecipientAddressLine0 = null;
            doc.EInvoiceShippingRecipientAddressLine1 = null;
            doc.EInvoiceShippingRecipientAddressLine2 = null;
            doc.EInvoiceShippingRecipientAddressPostalZone = null;
            doc.EInvoiceShippingRecipientAddressCityName = null;
            doc.AcEInvoiceAddressStateID_ShippingRecipient = null;
            doc.AcEInvoiceAddressCountryID_ShippingRecipient = null;
            doc.EInvoiceShippingRecipientTIN = null;
            doc.EInvoiceShippingRecipientRegNumber = null;
            doc.EInvoiceShippingRecipientIsMalaysian = "Y";
            doc.EInvoiceShippingRecipientRegType = "BRN";
            doc.EInvoiceShippingRecipientRegNumber_NRIC = null;
            doc.EInvoiceShippingRecipientRegNumber_PASSPORT = null;
            doc.EInvoiceShippingRecipientRegNumber_BRN = null;
            doc.EInvoiceShippingRecipientRegNumber_ARMY = null;
            doc.EInvoiceCustomsFormReferenceNumber = null;
            doc.EInvoiceIncoterms = null;
            doc.EInvoiceFreeTradeAgreement = null;
            doc.EInvoiceAuthorisationNumberForCertifiedExporter = null;
            doc.EInvoiceCustomsFormNo2ReferenceNumber = null;
            doc.EInvoiceAdditionalDiscountAmount = 0m;
            doc.EInvoiceAdditionalFeeAmount = 0m;
            doc.EInvoiceOtherChargesIsEnabled = "N";
            doc.EInvoiceOtherChargesAmount = 0m;
            doc.EInvoiceOtherChargesReason = null;


            // Each request line is processed the same way. Missing match fields are defaulted, the
            // stock is resolved, this line's rules are added and validated, and then the stored
            // detail row and its serial rows are built. The first failing line stops the request,
            // so no later line is checked.
            foreach (var detRow in docDetails)
            {
                //Adding Default value first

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


                List<Acvw_AcStockCompany> dbDets;
                dbDets = new List<Acvw_AcStockCompany>();
                // When both stock and UOM are empty strings, no lookup is done and a blank
                // Acvw_AcStockCompany stands in. The line then has no barcode or e-invoice codes,
                // and it takes its sales accounts from the company settings. Null IDs do not match
                // this test and go to a lookup.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    var dbDetRow = new Acvw_AcStockCompany();
                    dbDets.Add(dbDetRow);

                }
                else if (docHeader.IsUseAcStockCompanyIDForStockValidation == false)
                {
                    // Looks the stock up by stock ID plus UOM within the invoice's company,
                    // reusing para0 for the company ID.
                    var para2 = Db.CreateParam("AcStockID", detRow.AcStockID, null, System.Data.DbType.String, null, null, null);
                    var para3 = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, System.Data.DbType.String, null, null, null);
                    dbDets = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", para0, para2, para3);
                }
                else
                {
                    // In this mode the request's AcStockID carries a stock-company ID, and the
                    // request UOM plays no part in the lookup.
                    var paraStockCompanyID = Db.CreateParam("AcStockCompanyID", detRow.AcStockID, null, System.Data.DbType.String, null, null, null);
                    dbDets = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockCompanyID = @AcStockCompanyID", para0, paraStockCompanyID);
                }
                // No stock row adds an unconditional failure, and the Validate call right after it
                // throws. That throw is what keeps the dbDets[0] reads below from ever running on
                // an empty list.
                if (dbDets.Count == 0)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ValidationFailure(propName, msg, docHeader.AcCusInvoiceMID, "RecordNotExists");
                        context.AddFailure(failure);
                        return;
                    });
                    requestValdatorresults = validator.Validate(request.CustomerInvoice);
                    if (!requestValdatorresults.IsValid)
                    {
                        throw requestValdatorresults.ToException();
                    }
                }
                else
                {
                    // The request line takes the looked-up stock and UOM IDs. This matters in
                    // stock-company mode, where the request's AcStockID held a different ID.
                    detRow.AcStockID = dbDets[0].AcStockID;
                    detRow.AcStockUOMID = dbDets[0].AcStockUOMID;
                }

                // The rule body runs at the next Validate call and checks the serial list then. A
                // serial stock needs a serial list whose count equals ItemQuantity. For example,
                // quantity 3 needs exactly 3 serials. A quantity such as 2.5 or -1 can never equal
                // a count.
                if (dbDets[0].StockIsSerialNumber == "Y")
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        if (detRow.AcCusInvoiceDSerial == null || detRow.AcCusInvoiceDSerial.Count != detRow.ItemQuantity)
                        {
                            var propName = context.ParentContext.PropertyChain.BuildPropertyName("SerialStock");
                            string msg;
                            if (detRow.AcCusInvoiceDSerial == null)
                            {
                                msg = "Is Serial Number Stock. Stock ID: " + detRow.AcStockID + "; UOM ID: " + detRow.AcStockUOMID + " is a Serial Number Stock. Please add AcCusInvoiceDSerial.";
                            }
                            else
                            {
                                msg = string.Format("The count of serial numbers ({0}) must be equal to the ItemQuantity ({1}). Stock ID: {2}; UOM ID: {3}.", detRow.AcCusInvoiceDSerial.Count, detRow.ItemQuantity, detRow.AcStockID, detRow.AcStockUOMID);
                            }
                            var failure = new ValidationFailure(propName, msg, docHeader.AcCusInvoiceMID, "SerialNumberMismatch");
                            context.AddFailure(failure);
                        }
                        return;
                    });
                }
                // A non-serial stock must not carry serials. A null or empty serial list is
                // accepted.
                if (dbDets[0].StockIsSerialNumber == "N" && detRow.AcCusInvoiceDSerial != null && detRow.AcCusInvoiceDSerial.Any())
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("SerialStock");
                        var msg = string.Format("Stock ID: {0}; UOM ID {1} is not a Serial Number Stock", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ValidationFailure(propName, msg, docHeader.AcCusInvoiceMID, "Unnecessary AcCusInvoiceDSerial");
                        context.AddFailure(failure);
                        return;
                    });
                }

                // An empty MatchIsActive skips all match checks here and is stored as N further
                // down.
                if (string.IsNullOrEmpty(detRow.MatchIsActive) == false)
                {
                    if (detRow.MatchIsActive != "Y" && detRow.MatchIsActive != "N") //Neither Y nor N
                    {
                        validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propName = context.ParentContext.PropertyChain.BuildPropertyName("MatchIsActive");
                            var msg = string.Format("MatchIsActive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            var failure = new ValidationFailure(propName, msg, docHeader.AcCusInvoiceMID, "Invalid_YN");
                            context.AddFailure(failure);
                            return;
                        });
                    }
                    else if (detRow.MatchIsActive == "Y")
                    {
                        List<DocumentStockMatchInfo> docStockMatchInfo;
                        // The procedure returns the balance still open on the matched document
                        // line. Only the first returned row is used.
                        docStockMatchInfo = Db.SqlList<DocumentStockMatchInfo>("EXEC dbo.pfGetDocumentStockMatchInfo @MatchType, @MatchDocumentNo, @MatchItemNo",
                                                                                       new
                                                                                       {
                                                                                           MatchType = detRow.MatchType,
                                                                                           MatchDocumentNo = detRow.MatchDocumentNo,
                                                                                           MatchItemNo = detRow.MatchItemNo
                                                                                       });

                        if (docStockMatchInfo.Count > 0)
                        {
                            // The line's quantity must not exceed the balance left to match. For
                            // example, a balance of 5 with a quantity of 6 fails as overmatched,
                            // while a quantity of 5 passes.
                            if (docStockMatchInfo[0].ItemBalanceQuantity < detRow.ItemQuantity)
                            {
                                validator.RuleFor(r => r).Custom((r, context) =>
                                {
                                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("QuantityOvermatched");
                                    var msg = string.Format("Quantity overmatched. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}; Quantity Available for Matching: {3:n4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, docStockMatchInfo[0].ItemBalanceQuantity);
                                    var failure = new ValidationFailure(propName, msg, docHeader.AcCusInvoiceMID, "QuantityOvermatched");
                                    context.AddFailure(failure);
                                    return;
                                });
                            }
                        }
                        else
                        {
                            validator.RuleFor(r => r).Custom((r, context) =>
                            {
                                var propName = context.ParentContext.PropertyChain.BuildPropertyName("MatchInfoNotFound");
                                var msg = string.Format("Match document not exists. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}. Match Document Type: {3}; Match Document Number {4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, detRow.MatchType, detRow.MatchDocumentNo);
                                var failure = new ValidationFailure(propName, msg, docHeader.AcCusInvoiceMID, "RecordNotExists");
                                context.AddFailure(failure);
                                return;
                            });
                        }
                    }
                }
                // Applies this line's serial, match and stock failures before anything is built
                // for it, so a rejected line adds no row.
                requestValdatorresults = validator.Validate(request.CustomerInvoice);
                if (!requestValdatorresults.IsValid)
                {
                    throw requestValdatorresults.ToException();
                }

                AcCusInvoiceD newRow = new AcCusInvoiceD();
                // Each detail row gets a new GUID string as its key, while ItemNo from the request
                // sets both the item number and the display order.
                newRow.AcCusInvoiceDID = Guid.NewGuid().ToString();
                newRow.AcCusInvoiceMID = docHeader.AcCusInvoiceMID;
                newRow.ItemNo = detRow.ItemNo;
                newRow.ItemDisplaySeq = (decimal)detRow.ItemNo;
                newRow.AcCompanyID = company;
                newRow.AcStockID = detRow.AcStockID;
                newRow.AcStockUOMID = detRow.AcStockUOMID;
                newRow.ItemUnitPrice = detRow.ItemUnitPrice;
                newRow.ItemQuantity = detRow.ItemQuantity;
                newRow.ItemGrossTotal = detRow.ItemGrossTotal;
                // The discount amount's string form is stored as the discount type.
                newRow.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                newRow.ItemDiscountAmount = detRow.ItemDiscountAmount;
                newRow.ItemTotalPrice = detRow.ItemTotalPrice;
                newRow.ItemCurrencyRate = 1m;
                newRow.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                newRow.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                newRow.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                newRow.ItemRemark1 = detRow.ItemRemark1;
                newRow.ItemRemark2 = "";
                // Every detail line uses the salesman chosen for the header, and there is no
                // second salesman.
                newRow.AcSalesmanID = doc.AcSalesmanID;
                newRow.AcSalesmanID02 = "";
                // These match values are placeholders. The request's match values replace them
                // further down in this loop.
                newRow.MatchIsActive = "N"; //"N"
                newRow.MatchType = ""; //""
                newRow.MatchDocumentNo = ""; //""
                newRow.MatchItemNo = 0; //0
                newRow.CreateBy = sWhoAmI;
                newRow.CreateDate = System.DateTime.Now;
                newRow.EditBy = sWhoAmI;
                newRow.EditDate = System.DateTime.Now;
                newRow.Stamp = 0;
                newRow.AcTaxID = "";
                newRow.ItemIsGSTInclusive = "Y";
                newRow.ItemIsCapitalGoods = "N";
                // Each WithGST and WithoutGST pair repeats the request figure with 0 percent GST,
                // matching the header's tax-off state.
                newRow.ItemGSTPercent = 0m;
                newRow.ItemUnitPriceInput = detRow.ItemUnitPrice;
                newRow.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                newRow.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                newRow.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                newRow.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                newRow.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                newRow.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                newRow.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                newRow.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                newRow.ItemGSTAmount = 0m;
                newRow.ItemLocalGSTAmount = 0m;
                newRow.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                newRow.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                newRow.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                newRow.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                newRow.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                newRow.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;
                // The item account depends on the sign of the quantity. A negative quantity uses
                // the stock's sales-return account, and a zero or positive quantity uses the
                // stock's sales account. An empty stock account falls back to the company setting.
                // For example, quantity -2 on a stock with no return account takes
                // AccountNoSalesReturn from companySetting[0].
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(dbDets[0].AccountNoSalesReturn))
                    {
                        newRow.AccountNoItem = dbDets[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        newRow.AccountNoItem = companySetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(dbDets[0].AccountNoSales))
                    {
                        newRow.AccountNoItem = dbDets[0].AccountNoSales;
                    }
                    else
                    {
                        newRow.AccountNoItem = companySetting[0].AccountNoSales;
                    }
                }
                // GST account, department and job always come from the company settings, whatever
                // the stock.
                newRow.AccountNoGST = companySetting[0].AccountNoGSTOutputControl;
                newRow.AcAccountDepartmentID = companySetting[0].AcAccountDepartmentID;
                newRow.AcAccountJobID = companySetting[0].AcAccountJobID;
                newRow.AcTariffID = "";
                newRow.StockBarcode = dbDets[0].StockBarcode;
                newRow.ItemRemark3 = "";
                // Copies the request's match fields onto the stored row, turning an empty value
                // into N or an empty string. These are the values the serial checks below rely on.
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    newRow.MatchIsActive = detRow.MatchIsActive;
                }
                else
                {
                    newRow.MatchIsActive = "N"; //"N"
                }
                if (string.IsNullOrEmpty(detRow.MatchType) == false)
                {
                    newRow.MatchType = detRow.MatchType;
                }
                else
                {
                    newRow.MatchType = ""; //""
                }
                if (string.IsNullOrEmpty(detRow.MatchDocumentNo) == false)
                {
                    newRow.MatchDocumentNo = detRow.MatchDocumentNo;
                }
                else
                {
                    newRow.MatchDocumentNo = ""; //""
                }
                newRow.MatchItemNo = detRow.MatchItemNo;
                // ItemRemark1 must be non-null, since its Length is read. It is cut to at most 300
                // characters, so a 350-character remark keeps its first 300.
                newRow.EInvoiceItemDescription = (detRow.ItemRemark1.Length <= 300) ? detRow.ItemRemark1 : detRow.ItemRemark1.Substring(0, 300);
                newRow.EInvoiceItemUnitPrice = newRow.ItemUnitPriceWithoutGST;
                newRow.EInvoiceItemTaxRate = 0m;
                newRow.EInvoiceItemTaxAmount = 0m;
                newRow.EInvoiceItemSubTotal = newRow.ItemGrossTotalWithoutGST;
                newRow.EInvoiceItemTotalExcludingTax = newRow.ItemTotalPriceWithoutGST;
                newRow.EInvoiceItemQuantity = detRow.ItemQuantity;
                // The UOM ID is cut to at most 5 characters for the e-invoice measurement. A
                // 6-character ID such as PIECES becomes PIECE.
                newRow.EInvoiceItemMeasurement = (detRow.AcStockUOMID.Length <= 5) ? detRow.AcStockUOMID : detRow.AcStockUOMID.Substring(0, 5);
                newRow.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;
                // The e-invoice tax type and classification come from the stock row. The blank row
                // used for an empty stock and UOM leaves them unset.
                newRow.AcEInvoiceItemTaxTypeID = dbDets[0].AcEInvoiceItemTaxTypeID;
                newRow.AcEInvoiceItemClassificationID = dbDets[0].AcEInvoiceItemClassificationID;
                docDets.Add(newRow);
                // Each serial on the line is checked against the database and becomes its own
                // serial row.
                if (detRow.AcCusInvoiceDSerial != null)
                {
                    foreach (var serialDetail in detRow.AcCusInvoiceDSerial)
                    {
                        var strAcCusInvoiceMID = docHeader.AcCusInvoiceMID;
                        var strAcStockID = detRow.AcStockID;
                        var strAcStockUOMID = detRow.AcStockUOMID;
                        var strAcLocationID = docHeader.AcLocationID;

                        // para2 and para3 here are new locals for company and stock. They are not
                        // the stock lookup parameters of the same names above.
                        var para2 = Db.CreateParam("AcCompanyID", company, null, System.Data.DbType.String, null, null, null);
                        var para3 = Db.CreateParam("AcStockID", strAcStockID, null, System.Data.DbType.String, null, null, null);
                        var para4 = Db.CreateParam("AcStockUOMID", strAcStockUOMID, null, System.Data.DbType.String, null, null, null);
                        var para5 = Db.CreateParam("AcLocationID", strAcLocationID, null, System.Data.DbType.String, null, null, null);
                        var paraSerial = Db.CreateParam("StockSerialNumber", serialDetail.StockSerialNumber, null, System.Data.DbType.String, null, null, null);
                        var paraMatchDocumentNo = Db.CreateParam("MatchDocumentNo", newRow.MatchDocumentNo, null, System.Data.DbType.String, null, null, null);

                        // When the line is matched to a delivery order, the serial must be on that
                        // delivery order. The LEFT JOIN with d.DocumentNo IS NULL keeps a serial
                        // row only when no 'Delivery Order' match row exists for that order and
                        // item number.
                        if (newRow.MatchIsActive == "Y" && newRow.MatchType == "Delivery Order") //Stock Match with delviery order
                        {
                            var SerialNumberFromDeliveryOrderSql = "SELECT s.* FROM AcCusDeliveryOrderDSerial s LEFT JOIN AcCusDeliveryOrderMatchD d ON s.AcCusDeliveryOrderMID = d.DocumentNo AND s.ItemNo = d.MatchItemNo AND d.DocumentType = 'Delivery Order' WHERE s.AcCompanyID = @AcCompanyID AND s.AcStockID = @AcStockID AND s.AcStockUOMID = @AcStockUOMID AND s.StockSerialNumber = @StockSerialNumber AND s.AcCusDeliveryOrderMID = @MatchDocumentNo AND d.DocumentNo IS NULL";
                            var dbSerial = Db.SqlList<AcCusDeliveryOrderDSerial>(SerialNumberFromDeliveryOrderSql, para2, para3, para4, paraSerial, paraMatchDocumentNo);

                            if (dbSerial.Count == 0)
                            {
                                validator.RuleFor(r => r).Custom((r, context) =>
                                {
                                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                    var msg = string.Format("Serial number has either already been matched or does not exist in the Match Document for Stock Transit." +
                                                             "Serial Number: {0}; Match Document: {1}", serialDetail.StockSerialNumber, newRow.MatchDocumentNo);
                                    var failure = new ValidationFailure(propName, msg, docHeader.AcCusInvoiceMID, "RecordNotExists");
                                    context.AddFailure(failure);
                                    return;
                                });
                            }
                        }
                        else //Stock Match with other type of document or no match
                        {
                            // In every other case, the serial must have a positive balance at the
                            // invoice's location for this company, stock and UOM.
                            var SerialNumberFromConsignmentBalanceSetSql = "SELECT StockSerialNumber FROM AcStockSerialBalanceLocation a WHERE a.AcCompanyID = @AcCompanyID AND a.AcStockID = @AcStockID AND a.AcStockUOMID = @AcStockUOMID AND a.AcLocationID = @AcLocationID AND a.BalanceQuantity > 0 AND a.StockSerialNumber = @StockSerialNumber";
                            var dbSerial = Db.SqlList<AcStockTransferDSerial>(SerialNumberFromConsignmentBalanceSetSql, para2, para3, para4, para5, paraSerial);

                            if (dbSerial.Count == 0)
                            {
                                validator.RuleFor(r => r).Custom((r, context) =>
                                {
                                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                    var msg = string.Format("Serial number not exists at the specified location. Serial Number: {0}; Location ID: {1}", serialDetail.StockSerialNumber, strAcLocationID);
                                    var failure = new ValidationFailure(propName, msg, docHeader.AcCusInvoiceMID, "RecordNotExists");
                                    context.AddFailure(failure);
                                    return;
                                });
                            }
                        }


                        // Validates after each serial, so the first serial that fails stops the
                        // request, and no serial row is added for it.
                        requestValdatorresults = validator.Validate(request.CustomerInvoice);
                        if (!requestValdatorresults.IsValid)
                        {
                            throw requestValdatorresults.ToException();
                        }

                        // Each serial row stands for one unit and shares the line's item number,
                        // stock, UOM and first remark.
                        AcCusInvoiceDSerial newSerialRow = new AcCusInvoiceDSerial
                        {
                            AcCusInvoiceDSerialID = Guid.NewGuid().ToString(),
                            AcCusInvoiceMID = docHeader.AcCusInvoiceMID,
                            ItemNo = detRow.ItemNo,
                            ItemDisplaySeq = (decimal)detRow.ItemNo,
                            AcCompanyID = company,
                            AcStockID = detRow.AcStockID,
                            AcStockUOMID = detRow.AcStockUOMID,
                            StockSerialNumber = serialDetail.StockSerialNumber,
                            ItemQuantity = 1m,
                            ItemRemark1 = detRow.ItemRemark1,
                            ItemRemark2 = "",
                            CreateBy = sWhoAmI,
                            CreateDate = System.DateTime.Now,
                            EditBy = sWhoAmI,
                            EditDate = System.DateTime.Now,
                            Stamp = 0,
                            MatchIsActive = "N",
                            MatchItemNo = 0
                        };
                        docSerialDets.Add(newSerialRow);

                    }
                }


            }           
            
            // The header, details and serials are saved in one transaction, so either all of them
            // are stored or none are.
            var trans = Db.OpenTransaction();
            try
            {
                // The header is saved first, then the detail rows, then the serial rows, in the
                // order they were built.
                Db.Save(doc);                

                foreach (var detRow in docDets)
                {
                    Db.Save(detRow);
                }

                foreach (var serialRow in docSerialDets)
                {
                    Db.Save(serialRow);
                }

                trans.Commit();
            }
            catch (Exception err)
            {
                // The exception is kept in a local so the rule below can include its message in
                // the failure text.
                var ex = err;
                // Rollback comes before the failure is reported, so no partial invoice stays
                // behind.
                trans.Rollback();
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var msg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusInvoiceMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(propName, msg, docHeader.AcCusInvoiceMID, "DocumentSaving");
                    context.AddFailure(failure);
                    return;
                });
                // The rule just added always adds a failure, so this Validate call always throws,
                // and posting is never reached after a failed save.
                requestValdatorresults = validator.Validate(request.CustomerInvoice);
                if (!requestValdatorresults.IsValid)
                {
                    throw requestValdatorresults.ToException();
                }
            }

            // The posting procedures run after the commit, outside the transaction. If one of them
            // fails, the saved invoice rows stay stored, and the error names the step that was
            // running.
            var strPostingSteps = "";
            try
            {
                // strPostingSteps is updated before each step, so the catch block reports the last
                // step that started.
                strPostingSteps = "Posting State";
                // The first step calls the posting-state procedure with the literal RESET for this
                // invoice number.
                var sqlPostingState = "EXEC dbo.pfPostCusInvoicePostingState @DocumentNumber, 'RESET'";
                IDbCommand dbCmdPostingState = Db.CreateCommand();
                dbCmdPostingState.CommandText = sqlPostingState;
                dbCmdPostingState.CommandType = CommandType.Text;
                var paraPostingState = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);
                dbCmdPostingState.Parameters.Add(paraPostingState);
                var responsesPostingState = dbCmdPostingState.ExecNonQuery();

                // Each step that follows passes only the invoice number, and they run in this
                // fixed order: matching, statement, e-invoice, GST, account, member points, stock
                // and auto BOM.
                strPostingSteps = "Posting Matching";
                var sqlPostingMatching = "EXEC dbo.pfPostCusInvoiceMatching @DocumentNumber";
                IDbCommand dbCmdPostingMatching = Db.CreateCommand();
                dbCmdPostingMatching.CommandText = sqlPostingMatching;
                dbCmdPostingMatching.CommandType = CommandType.Text;
                var paraPostingMatching = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);
                dbCmdPostingMatching.Parameters.Add(paraPostingMatching);
                var responsesPostingMatching = dbCmdPostingMatching.ExecNonQuery();

                strPostingSteps = "Posting Statement";
                var sqlPostingStatement = "EXEC dbo.pfPostCusInvoiceToStatement @DocumentNumber";
                IDbCommand dbCmdPostingStatement = Db.CreateCommand();
                dbCmdPostingStatement.CommandText = sqlPostingStatement;
                dbCmdPostingStatement.CommandType = CommandType.Text;
                var paraPostingStatement = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);
                dbCmdPostingStatement.Parameters.Add(paraPostingStatement);
                var responsesPostingStatement = dbCmdPostingStatement.ExecNonQuery();

                strPostingSteps = "Posting E-Invoice";
                var sqlPostingEInvoice = "EXEC dbo.pfPostCusInvoiceEInvoice @DocumentNumber";
                IDbCommand dbCmdPostingEInvoice = Db.CreateCommand();
                dbCmdPostingEInvoice.CommandText = sqlPostingEInvoice;
                dbCmdPostingEInvoice.CommandType = CommandType.Text;
                var paraPostingEInvoice = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);
                dbCmdPostingEInvoice.Parameters.Add(paraPostingEInvoice);
                var responsesPostingEInvoice = dbCmdPostingEInvoice.ExecuteNonQuery();
                
                strPostingSteps = "Posting GST";
                var sqlPostingGST = "EXEC dbo.pfPostCusInvoiceGST @DocumentNumber";
                IDbCommand dbCmdPostingGST = Db.CreateCommand();
                dbCmdPostingGST.CommandText = sqlPostingGST;
                dbCmdPostingGST.CommandType = CommandType.Text;
                var paraPostingGST = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);
                dbCmdPostingGST.Parameters.Add(paraPostingGST);
                var responsesPostingGST = dbCmdPostingGST.ExecNonQuery();

                strPostingSteps = "Posting Account";
                var sqlPostingAccount = "EXEC dbo.pfPostCusInvoiceAccount @DocumentNumber";
                IDbCommand dbCmdPostingAccount = Db.CreateCommand();
                dbCmdPostingAccount.CommandText = sqlPostingAccount;
                dbCmdPostingAccount.CommandType = CommandType.Text;
                var paraPostingAccount = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);
                dbCmdPostingAccount.Parameters.Add(paraPostingAccount);
                var responsesPostingAccount = dbCmdPostingAccount.ExecNonQuery();

                strPostingSteps = "Posting Member Point";
                var sqlPostingMemberPoint = "EXEC dbo.pfPostCusInvoiceMemberPoint @DocumentNumber";
                IDbCommand dbCmdPostingMemberPoint = Db.CreateCommand();
                dbCmdPostingMemberPoint.CommandText = sqlPostingMemberPoint;
                dbCmdPostingMemberPoint.CommandType = CommandType.Text;
                var paraPostingMemberPoint = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);
                dbCmdPostingMemberPoint.Parameters.Add(paraPostingMemberPoint);
                var responsesPostingMemberPoint = dbCmdPostingMemberPoint.ExecNonQuery();

                strPostingSteps = "Posting Stock";
                var sqlPostingStock = "EXEC dbo.pfPostCusInvoiceStock @DocumentNumber";
                IDbCommand dbCmdPostingStock = Db.CreateCommand();
                dbCmdPostingStock.CommandText = sqlPostingStock;
                dbCmdPostingStock.CommandType = CommandType.Text;
                var paraPostingStock = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);
                dbCmdPostingStock.Parameters.Add(paraPostingStock);
                var responsesPostingStock = dbCmdPostingStock.ExecNonQuery();

                strPostingSteps = "Posting Stock AUTO BOM";
                var sqlPostingStockAUTOBOM = "EXEC dbo.pfPostCusInvoiceStockAutoBOM @DocumentNumber";
                IDbCommand dbCmdPostingStockAUTOBOM = Db.CreateCommand();
                dbCmdPostingStockAUTOBOM.CommandText = sqlPostingStockAUTOBOM;
                dbCmdPostingStockAUTOBOM.CommandType = CommandType.Text;
                var paraPostingStockAUTOBOM = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);
                dbCmdPostingStockAUTOBOM.Parameters.Add(paraPostingStockAUTOBOM);
                var responsesPostingStockAUTOBOM = dbCmdPostingStockAUTOBOM.ExecNonQuery();

                strPostingSteps = "Posting SQL Accounting Sync";
                // The last step deletes this invoice number's rows from AcSQLAccUploadCusInvoice.
                var sqlPSQLAccSync = "DELETE AcSQLAccUploadCusInvoice WHERE DocumentNo = @DocumentNumber";
                IDbCommand dbCmdZSQLAccSync = Db.CreateCommand();
                dbCmdZSQLAccSync.CommandText = sqlPSQLAccSync;
                dbCmdZSQLAccSync.CommandType = CommandType.Text;
                var paraPSQLAccSync = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);
                dbCmdZSQLAccSync.Parameters.Add(paraPSQLAccSync);
                var responsesZSQLAccSync = dbCmdZSQLAccSync.ExecNonQuery();
            }
            catch (Exception err)
            {
                var ex = err;
                // A posting failure is turned into a validation failure that names the step and
                // carries the database message.
                validator.RuleFor(r => r).Custom((r, context) =>
                {

                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var msg = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusInvoiceMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(propName, msg, docHeader.AcCusInvoiceMID, "DocumentPosting");
                    context.AddFailure(failure);
                    return;
                });

                // The rule just added always fails, so this Validate call always throws, and no
                // response is built after a failed posting step.
                requestValdatorresults = validator.Validate(request.CustomerInvoice);
                if (!requestValdatorresults.IsValid)
                {

                    throw requestValdatorresults.ToException();

                }
            }


            //Retrieve the posted doc for response.
            var doc2 = new CustomerInvoiceSimple();
            // The response is read back from the database, so it shows the stored header and
            // details after posting rather than the request as sent. Details are ordered by
            // ItemNo.
            doc2.DocumentHeader = Db.Single<AcCusInvoiceMSimple>(x => x.AcCusInvoiceMID == docHeader.AcCusInvoiceMID);
            doc2.DocumentDetails = Db.Select<AcCusInvoiceDSimple>(o => o.AcCusInvoiceMID == docHeader.AcCusInvoiceMID).OrderBy(p => p.ItemNo).ToList();

            // The response wraps the read-back invoice as CustomerInvoice.
            var response = new CreateCustomerInvoiceSimpleResponse { CustomerInvoice = doc2 };
            return response;
        }       
    }
}
