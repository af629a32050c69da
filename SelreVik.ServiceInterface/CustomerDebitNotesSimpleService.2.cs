/*
 * Creates a customer debit note from a simplified request, then posts it through a fixed series of
 * database procedures. The one Post handler first maps the request header and lines to simple
 * types and runs a shape validator. It then runs database lookups whose failures are gathered as
 * rules on one shared validator, and fills a full header and full detail rows from company
 * settings, the customer, the stock view and the e-invoice helper. It saves those rows in one
 * transaction, runs the posting procedures, and reads the stored document back for the response.
 * Every failure, from validation through saving and posting, leaves as an exception built from
 * that shared validator's results.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.OrmLite;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.Types.CustomerDebitNote;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack rejects unauthenticated callers before any handler in this class runs.
    /// </summary>
    [Authenticate]
    public class CustomerDebitNotesSimpleService : Service
    {
        private const int PageCount = 20;

        #region Services

        /// <summary>
        /// Handles the create request, and the caller also needs the add permission named here. The
        /// order of work matters. Every lookup must pass before anything is written. The header and
        /// details are saved before posting because each posting procedure is given only the
        /// document number. The response is read back after posting, so it shows stored values
        /// rather than request values.
        /// </summary>
        [RequiredPermission("CustomerDebitNote-Transaction.ADD")]
        public object Post(CreateCustomerDebitNoteSimple request)
        {
            // Gives database commands on this connection up to 600 seconds each, which covers the
            // stock lookups and the posting procedures run later in this request.
            Db.SetCommandTimeout(600);

            // Two copies of the data are kept: the simple header and lines from the request, and
            // the full header and detail rows built below. Only the full ones are saved.
            AcCusDebitNoteMSimple docHeader = request.CustomerDebitNote.DocumentHeader.ConvertTo<AcCusDebitNoteMSimple>();
            List<AcCusDebitNoteDSimple> docDetails = request.CustomerDebitNote.DocumentDetails.ConvertTo<List<AcCusDebitNoteDSimple>>();

            AcCusDebitNoteM fullDocHeader = new AcCusDebitNoteM();
            List<AcCusDebitNoteD> fullDocDetails = new List<AcCusDebitNoteD>();

            #region Validation

            // This validator runs first and throws on its own, so a request that fails it never
            // reaches the database checks below.
            CustomerDebitNoteSimple_Add_Validator validatorOne = new CustomerDebitNoteSimple_Add_Validator();
            ValidationResult results = new ValidationResult();

            // results is reassigned by every validation run in this method, and only the latest
            // run decides whether the request continues.
            results = validatorOne.Validate(request.CustomerDebitNote);

            if (!results.IsValid)
            {
                // ToException turns the collected failures into an exception, which ServiceStack
                // returns to the caller as an error response instead of a normal result.
                throw results.ToException();
            }

            // Shared rule set that collects database-driven failures. Each check below adds a rule
            // only after its lookup has already failed, so every added rule fails whenever it
            // runs. A later Validate call reports all rules added so far in one result. Because a
            // failing set always leads to a throw, every later Validate call starts from a set
            // with no failing rules yet.
            CustomerDebitNoteSimpleValidator validationRuleSet = new CustomerDebitNoteSimpleValidator();

            #region Check Duplicate

            // The query returns 1 for a matching row, so ExecuteScalar gives a non-null value only
            // when a debit note with this number is already stored.
            IDbCommand dbCmd_ChkDuplicate = Db.CreateCommand();
            dbCmd_ChkDuplicate.CommandText = "SELECT 1 As Record FROM AcCusDebitNoteM WHERE AcCusDebitNoteMID = @AcCusDebitNoteMID";
            dbCmd_ChkDuplicate.CommandType = CommandType.Text;
            IDbDataParameter dbParam_ChkDuplicate;

            dbParam_ChkDuplicate = Db.CreateParam("AcCusDebitNoteMID", docHeader.AcCusDebitNoteMID);
            dbCmd_ChkDuplicate.Parameters.Add(dbParam_ChkDuplicate);

            if (dbCmd_ChkDuplicate.ExecuteScalar() != null)
            {
                // Registers a rule on the whole request that always adds the 'already exists'
                // failure, and it is only reached when the lookup found a row. The last
                // ValidationFailure argument tags the failure with a code, here RecordExists.
                validationRuleSet.RuleFor(r => r).Custom((r, context) =>
                {
                    // The property name is the context's property chain with IsExists appended.
                    // All existence checks share this name, so only the message text tells them
                    // apart.
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string msg = string.Format("Record already exists. Invoice Number: {0}", docHeader.AcCusDebitNoteMID);
                    var failure = new ValidationFailure(propertyName, msg, docHeader.AcCusDebitNoteMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }

            #endregion

            #region Check Location

            // The location must exist, because the company used for the whole rest of the document
            // is read from this same location further down.
            IDbCommand dbCmd_ChkLocation = Db.CreateCommand();
            dbCmd_ChkLocation.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmd_ChkLocation.CommandType = CommandType.Text;
            IDbDataParameter dbParam_ChkLocation;

            dbParam_ChkLocation = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            dbCmd_ChkLocation.Parameters.Add(dbParam_ChkLocation);

            if (dbCmd_ChkLocation.ExecuteScalar() == null)
            {
                validationRuleSet.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string msg = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var failure = new ValidationFailure(propertyName, msg, docHeader.AcCusDebitNoteMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            #endregion

            #region Check Customer

            // The customer must exist. Its term, currency and default salesman are read from the
            // customer row when the full header is built.
            IDbCommand dbCmd_ChkCustomer = Db.CreateCommand();
            dbCmd_ChkCustomer.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            dbCmd_ChkCustomer.CommandType = CommandType.Text;
            IDbDataParameter dbParam_ChkCustomer;

            dbParam_ChkCustomer = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID);
            dbCmd_ChkCustomer.Parameters.Add(dbParam_ChkCustomer);

            if (dbCmd_ChkCustomer.ExecuteScalar() == null)
            {
                validationRuleSet.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string msg = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    var failure = new ValidationFailure(propertyName, msg, docHeader.AcCusDebitNoteMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            #endregion

            #region Check Salesman
            // isSalesmanEmpty ends up true when the request supplies a salesman ID and false when
            // it does not, and only a supplied ID is checked against the salesman table. The flag
            // later picks the request salesman when true and the customer's default salesman when
            // false. An empty string is not null, so it is looked up like any other ID.
            bool isSalesmanEmpty = false;

            if (docHeader.AcSalesmanID == null)
            {
                isSalesmanEmpty = false;
            }
            else
            {
                isSalesmanEmpty = true;
                IDbCommand dbCmd_ChkSalesman = Db.CreateCommand();
                dbCmd_ChkSalesman.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                dbCmd_ChkSalesman.CommandType = CommandType.Text;
                IDbDataParameter dbParam_ChkSalesman;

                dbParam_ChkSalesman = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID);
                dbCmd_ChkSalesman.Parameters.Add(dbParam_ChkSalesman);

                if (dbCmd_ChkSalesman.ExecuteScalar() == null)
                {
                    validationRuleSet.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string msg = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        var failure = new ValidationFailure(propertyName, msg, docHeader.AcCusDebitNoteMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }

            #endregion

            #region Check Customer Invoice Number

            // The referenced customer invoice must exist. Its number is later copied into the
            // header and into both e-invoice match fields.
            IDbCommand dbCmd_ChkCustomerInvoiceMMID = Db.CreateCommand();
            dbCmd_ChkCustomerInvoiceMMID.CommandText = "SELECT 1 As Record FROM AcCusInvoiceM WHERE AcCusInvoiceMID = @AcCusInvoiceMID";
            dbCmd_ChkCustomerInvoiceMMID.CommandType = CommandType.Text;
            IDbDataParameter dbParam_ChkCustomerInvoiceMMID;

            dbParam_ChkCustomerInvoiceMMID = Db.CreateParam("AcCusInvoiceMID", docHeader.AcCusInvoiceMID);
            dbCmd_ChkCustomerInvoiceMMID.Parameters.Add(dbParam_ChkCustomerInvoiceMMID);

            if (dbCmd_ChkCustomerInvoiceMMID.ExecuteScalar() == null)
            {
                validationRuleSet.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string msg = string.Format("Customer Invoice Number not exists. Customer Invoice Number: {0}", docHeader.AcCusInvoiceMID);
                    var failure = new ValidationFailure(propertyName, msg, docHeader.AcCusInvoiceMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            #endregion

            #region Check Overall Request

            // Runs every rule added by the checks above in one pass. A request with both an
            // unknown customer and an unknown location gets both failures in a single error
            // response rather than one at a time.
            results = validationRuleSet.Validate(request.CustomerDebitNote);

            if (!results.IsValid)
            {
                throw results.ToException();
            }

            #endregion

            #endregion

            // The company comes from the location, not from the request. All company settings and
            // the stock lookups below are scoped to this company ID.
            IDbDataParameter dbParam_AcLocationID;
            dbParam_AcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: System.Data.DbType.String);
            // Scalar returns the first column of the first row, so this yields the company ID of
            // the one location checked above.
            String AcCompanyID = Db.Scalar<String>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { dbParam_AcLocationID });

            // Fixed user name written into the create and edit audit fields of the header and of
            // every detail row.
            String AcUserID = "WEB API";

            // Company-level defaults: control accounts, department and job, and the day count used
            // for the consolidated e-invoice date. The header and detail code index row 0, so the
            // company is expected to have a settings row.
            List<AcCompanySystemSetting> lstAcCompanySystemSetting = null;
            IDbDataParameter dbParam_AcCompanyID;

            dbParam_AcCompanyID = Db.CreateParam("AcCompanyID", AcCompanyID, dbType: System.Data.DbType.String);
            lstAcCompanySystemSetting = Db.SqlList<AcCompanySystemSetting>(
                @"SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, 
                                EInvoiceMYSConsolidateByDaysAfterMonth
                                FROM AcCompanySystemSetting
                                WHERE AcCompanyID = @AcCompanyID",
                new[] { dbParam_AcCompanyID });

            // The customer row supplies term, currency and the fallback salesman. Its existence
            // was checked above, so row 0 is present.
            List<AcCustomer> lstAcCustomer = null;
            IDbDataParameter dbParam_AcCustomerID;

            dbParam_AcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, dbType: System.Data.DbType.String);
            lstAcCustomer = Db.SqlList<AcCustomer>(
                @"SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID
                                FROM AcCustomer
                                WHERE AcCustomerID = @AcCustomerID",
                new[] { dbParam_AcCustomerID });

            #region Doc Master

            // Accounts, department and job come from company settings, and the currency and term
            // come from the customer. None of these can be set by the request.
            fullDocHeader.AcAccountDepartmentID = lstAcCompanySystemSetting[0].AcAccountDepartmentID;
            fullDocHeader.AcAccountJobID = lstAcCompanySystemSetting[0].AcAccountJobID;
            fullDocHeader.AcCompanyID = AcCompanyID;
            fullDocHeader.AccountNoDiscount = lstAcCompanySystemSetting[0].AccountNoSalesDiscount;
            fullDocHeader.AccountNoTax = lstAcCompanySystemSetting[0].AccountNoSalesTax;
            fullDocHeader.AccountNoTrade = lstAcCompanySystemSetting[0].AccountNoTradeDebtorControl;
            fullDocHeader.AcCountryID = "";
            fullDocHeader.AcCurrencyID = lstAcCustomer[0].AcCurrencyID;
            fullDocHeader.AcCusDebitNoteMID = docHeader.AcCusDebitNoteMID;
            fullDocHeader.AcCustomerID = docHeader.AcCustomerID;
            fullDocHeader.AcLocationID = docHeader.AcLocationID;

            if (isSalesmanEmpty)
            {
                fullDocHeader.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                fullDocHeader.AcSalesmanID = lstAcCustomer[0].AcSalesmanID;
            }

            fullDocHeader.AcTermID = lstAcCustomer[0].AcTermID;
            fullDocHeader.CreateBy = AcUserID;
            fullDocHeader.CreateDate = DateTime.Now;
            // The rate is fixed at 1, so every local amount below equals its document-currency
            // amount.
            fullDocHeader.CurrencyRate = 1.0M;
            // Header totals are sums over the request lines. The net amount equals the total
            // price, and the final amount adds the cent balance. Example: line totals of 100.00
            // and 50.03 with a cent balance of -0.03 give net 150.03 and final 150.00. An empty
            // line list sums to zero for every total.
            fullDocHeader.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            fullDocHeader.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            fullDocHeader.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            fullDocHeader.DocumentNetAmount = fullDocHeader.DocumentItemTotalPrice;
            fullDocHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
            fullDocHeader.DocumentFinalAmount = fullDocHeader.DocumentNetAmount + fullDocHeader.DocumentCentBalance;
            // Only the date part is stored, and the time of day sent in the request is dropped.
            fullDocHeader.DocumentDate = docHeader.DocumentDate.Date;
            fullDocHeader.DocumentDiscountAmount = 0.0M;
            fullDocHeader.DocumentDiscountType = "";
            // GST is disabled on this document (IsEnableGST is N). Each with-GST and without-GST
            // total is set to the same plain total, and the GST amounts are zero.
            fullDocHeader.DocumentItemDiscountAmountWithGST = fullDocHeader.DocumentItemDiscountTotal;
            fullDocHeader.DocumentItemDiscountAmountWithoutGST = fullDocHeader.DocumentItemDiscountTotal;
            fullDocHeader.DocumentItemGrossTotalWithGST = fullDocHeader.DocumentItemGrossTotal;
            fullDocHeader.DocumentItemGrossTotalWithoutGST = fullDocHeader.DocumentItemGrossTotal;
            fullDocHeader.DocumentItemGSTAmount = 0.0M;
            fullDocHeader.DocumentItemLocalGSTAmount = 0.0M;
            fullDocHeader.DocumentItemTotalPriceWithGST = fullDocHeader.DocumentItemTotalPrice;
            fullDocHeader.DocumentItemTotalPriceWithoutGST = fullDocHeader.DocumentItemTotalPrice;
            // Local cent balance and local totals repeat the document values because the currency
            // rate is 1.
            fullDocHeader.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            fullDocHeader.DocumentLocalDiscountAmount = 0.0M;
            fullDocHeader.DocumentLocalFinalAmount = fullDocHeader.DocumentFinalAmount;
            fullDocHeader.DocumentLocalItemDiscountTotalWithGST = fullDocHeader.DocumentItemDiscountTotal;
            fullDocHeader.DocumentLocalItemDiscountTotalWithoutGST = fullDocHeader.DocumentItemDiscountTotal;
            fullDocHeader.DocumentLocalItemGrossTotal = fullDocHeader.DocumentItemGrossTotal;
            fullDocHeader.DocumentLocalItemGrossTotalWithGST = fullDocHeader.DocumentItemGrossTotal;
            fullDocHeader.DocumentLocalItemGrossTotalWithoutGST = fullDocHeader.DocumentItemGrossTotal;
            fullDocHeader.DocumentLocalItemTotalPrice = fullDocHeader.DocumentItemTotalPrice;
            fullDocHeader.DocumentLocalNetAmount = fullDocHeader.DocumentItemTotalPrice;
            fullDocHeader.DocumentNote = "";
            fullDocHeader.DocumentRemark = docHeader.DocumentRemark;
            fullDocHeader.DocumentYourReference = docHeader.DocumentYourReference;
            fullDocHeader.EditBy = AcUserID;
            fullDocHeader.EditDate = DateTime.Now;
            fullDocHeader.ExportDeclarationNumber = "";
            fullDocHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            fullDocHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            fullDocHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            fullDocHeader.ExtraRemark4 = docHeader.ExtraRemark4;
            // Y/N flags are stored as single-character strings. The document is not cancelled, has
            // GST, SLT and SVT off, and rounds cents.
            fullDocHeader.IsCancel = "N";
            fullDocHeader.IsEnableGST = "N";
            fullDocHeader.IsEnableSLT = "N";
            fullDocHeader.IsEnableSVT = "N";
            fullDocHeader.IsRoundCent = "Y";

            #region Reference and Shipping

            // Reference and shipping fields are copied unchanged from the request header, with no
            // defaults applied.
            fullDocHeader.AcCusInvoiceMID = docHeader.AcCusInvoiceMID;
            fullDocHeader.DocumentReason = docHeader.DocumentReason;
            fullDocHeader.RefDocumentNo = docHeader.RefDocumentNo;
            fullDocHeader.ShipToAddress1 = docHeader.ShipToAddress1;
            fullDocHeader.ShipToAddress2 = docHeader.ShipToAddress2;
            fullDocHeader.ShipToAddress3 = docHeader.ShipToAddress3;
            fullDocHeader.ShipToAddress4 = docHeader.ShipToAddress4;
            fullDocHeader.ShipToAttention = docHeader.ShipToAttention;
            fullDocHeader.ShipToContact1 = docHeader.ShipToContact1;
            fullDocHeader.ShipToContact2 = docHeader.ShipToContact2;
            fullDocHeader.ShipToFax = docHeader.ShipToFax;
            fullDocHeader.ShipToPhone1 = docHeader.ShipToPhone1;
            fullDocHeader.ShipToPhone2 = docHeader.ShipToPhone2;
            fullDocHeader.ShipToRemark = docHeader.ShipToRemark;
            fullDocHeader.ShipToShipVia = docHeader.ShipToShipVia;

            #endregion

            fullDocHeader.SSTExemptionCertNumber = "";
            fullDocHeader.Stamp = 0;

            #region ## E-Invoice MYS

            // The helper works on this service's connection. It decides whether e-invoicing
            // applies on the document date for this company, and it supplies the company and
            // customer e-invoice records used below.
            EInvoiceMYSHelper eInvoiceMYSHelper = new EInvoiceMYSHelper(this.Db);
            bool isEnableEInvoice = eInvoiceMYSHelper.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, AcCompanyID);
            var acSysSetting = eInvoiceMYSHelper.GetCompanySystemSetting(AcCompanyID);
            var acCompany = eInvoiceMYSHelper.GetAcCompany(AcCompanyID);
            var acCustomer = eInvoiceMYSHelper.GetAcCustomer(docHeader.AcCustomerID);

            // When true, buyer fields sent in the request take priority over the customer's stored
            // e-invoice details. See the Buyer section.
            bool isUseTransactionBuyerElement = docHeader.IsUseTransactionBuyerElement;
            fullDocHeader.IsEnableEInvoiceMYS = eInvoiceMYSHelper.BooleanToStringYN(isEnableEInvoice);
            // This document is not itself a consolidated e-invoice, so the consolidated document
            // number starts empty.
            fullDocHeader.IsConsolidatedEInvoice = "N";
            fullDocHeader.EInvoiceDocumentNumber_Consolidated = string.Empty;

            // The request flow is matched by exact, case-sensitive comparison. The three
            // recognised values are kept as sent. Any other value, including null, falls to the
            // customer: a customer marked not applicable gives Not Applicable, otherwise Ready to
            // Submit. So "open" in lower case is resolved by the customer flag. The type and tax
            // type codes are fixed values chosen with the flow, and Not Applicable clears the tax
            // type.
            if (docHeader.AcEInvoiceDocumentFlowID == "Open")
            {
                fullDocHeader.AcEInvoiceDocumentFlowID = "Open";
                fullDocHeader.AcEInvoiceDocumentTypeID = "03";
                fullDocHeader.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Ready to Submit")
            {
                fullDocHeader.AcEInvoiceDocumentFlowID = "Ready to Submit";
                fullDocHeader.AcEInvoiceDocumentTypeID = "03";
                fullDocHeader.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Not Applicable")
            {
                fullDocHeader.AcEInvoiceDocumentFlowID = "Not Applicable";
                fullDocHeader.AcEInvoiceDocumentTypeID = "NA";
                fullDocHeader.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else if (acCustomer.EInvoiceIsNotApplicable == "Y")
            {
                fullDocHeader.AcEInvoiceDocumentFlowID = "Not Applicable";
                fullDocHeader.AcEInvoiceDocumentTypeID = "NA";
                fullDocHeader.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else
            {
                fullDocHeader.AcEInvoiceDocumentFlowID = "Ready to Submit";
                fullDocHeader.AcEInvoiceDocumentTypeID = "03";
                fullDocHeader.AcEInvoiceItemTaxTypeID_Document = "06";
            }

            // Consolidation dates are set only when e-invoicing is enabled for the document date.
            // Otherwise these three header fields keep the value a new header starts with.
            if (isEnableEInvoice)
            {
                // Adding one month and keeping only year and month gives the first day of the next
                // month. A December document rolls to January of the next year because the year is
                // read from the shifted date. A document on the 31st still lands in the next month
                // because AddMonths clamps to that month's last day.
                DateTime acDocumentDateOnly = docHeader.DocumentDate.Date;
                DateTime periodFromStartDate = acDocumentDateOnly.AddMonths(1);
                int yearFromStartDate = periodFromStartDate.Year;

                periodFromStartDate = acDocumentDateOnly.AddMonths(1);

                // Create the periodFromStartDate DateTime object
                DateTime periodFromStart = new DateTime(yearFromStartDate, periodFromStartDate.Month, 1);

                // Initialize periodEnd and periodToStart variables
                DateTime periodEnd = acDocumentDateOnly;
                // The eligible window runs from the document date to the 7th of the following
                // month. The scheduled date is the 1st of that month plus the configured day count
                // minus one, so a setting of 7 gives the 7th and a setting of 1 gives the 1st.
                DateTime periodToStart = new DateTime(periodFromStart.Year, periodFromStart.Month, 7);
                DateTime consolidatedSubmitDate = periodFromStart.AddDays(lstAcCompanySystemSetting[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1); //this just define the earliest DateTime where user will submit to MyInvois (refer to MyInvois SDK documentation)

                fullDocHeader.ConsolidatedEInvoiceEligibleSubmitDateFrom = periodEnd;
                fullDocHeader.ConsolidatedEInvoiceEligibleSubmitDateTo = periodToStart;
                fullDocHeader.ConsolidatedEInvoiceScheduledSubmitDate = consolidatedSubmitDate;
            }

            // Supplier e-invoice details are copied exactly as stored on the company record, with
            // no defaults for empty values.
            fullDocHeader.EInvoiceRegName_Supplier = acCompany.EInvoiceRegName;
            fullDocHeader.EInvoiceRegTIN_Supplier = acCompany.EInvoiceRegTIN;
            fullDocHeader.EInvoiceRegNumber_Supplier = acCompany.EInvoiceRegNumber;
            fullDocHeader.EInvoiceSupplierIsMalaysian = acCompany.EInvoiceIsMalaysian;
            fullDocHeader.EInvoiceSupplierRegType = acCompany.EInvoiceRegType;
            fullDocHeader.EInvoiceSupplierRegNumber_NRIC = acCompany.EInvoiceRegNumber_NRIC;
            fullDocHeader.EInvoiceSupplierRegNumber_PASSPORT = acCompany.EInvoiceRegNumber_PASSPORT;
            fullDocHeader.EInvoiceSupplierRegNumber_BRN = acCompany.EInvoiceRegNumber_BRN;
            fullDocHeader.EInvoiceSupplierRegNumber_ARMY = acCompany.EInvoiceRegNumber_ARMY;
            fullDocHeader.EInvoiceRegSSTNumber_Supplier = acCompany.EInvoiceRegSSTNumber;
            fullDocHeader.EInvoiceRegTourismTaxRegNumber_Supplier = acCompany.EInvoiceRegTourismTaxRegNumber;
            fullDocHeader.EInvoiceRegEmail_Supplier = acCompany.EInvoiceRegEmail;
            fullDocHeader.AcEInvoiceSupplierMSICID_Supplier = acCompany.AcEInvoiceSupplierMSICID;
            fullDocHeader.EInvoiceRegBusinessActivityDescription_Supplier = acCompany.EInvoiceRegBusinessActivityDescription;
            fullDocHeader.EInvoiceAddressLine0_Supplier = acCompany.EInvoiceAddressLine0;
            fullDocHeader.EInvoiceAddressLine1_Supplier = acCompany.EInvoiceAddressLine1;
            fullDocHeader.EInvoiceAddressLine2_Supplier = acCompany.EInvoiceAddressLine2;
            fullDocHeader.EInvoiceAddressPostalZone_Supplier = acCompany.EInvoiceAddressPostalZone;
            fullDocHeader.EInvoiceAddressCityName_Supplier = acCompany.EInvoiceAddressCityName;
            fullDocHeader.AcEInvoiceAddressStateID_Supplier = acCompany.AcEInvoiceAddressStateID;
            fullDocHeader.AcEInvoiceAddressCountryID_Supplier = acCompany.AcEInvoiceAddressCountryID;
            fullDocHeader.EInvoiceRegContactNumber_Supplier = acCompany.EInvoiceRegContactNumber;

            #region Buyer

            // Buyer details come from the customer's e-invoice record when the request does not
            // ask to use its own buyer fields. Empty values get fixed defaults: a fixed TIN
            // string; NA for SST number, email, postal zone, city and contact number; a fixed
            // state code; and MYS for the country. Name, registration number, Malaysian status,
            // registration type and address lines get no default here.
            if (!isUseTransactionBuyerElement)
            {
                fullDocHeader.EInvoiceRegName_Buyer = acCustomer.EInvoiceRegName;
                fullDocHeader.EInvoiceRegTIN_Buyer = acCustomer.EInvoiceRegTIN;

                if (string.IsNullOrEmpty(fullDocHeader.EInvoiceRegTIN_Buyer))
                {
                    fullDocHeader.EInvoiceRegTIN_Buyer = "EI00000000010";
                }

                fullDocHeader.EInvoiceRegNumber_Buyer = acCustomer.EInvoiceRegNumber;
                fullDocHeader.EInvoiceBuyerIsMalaysian = acCustomer.EInvoiceIsMalaysian;
                fullDocHeader.EInvoiceBuyerRegType = acCustomer.EInvoiceRegType;

                // Only the type-specific number that matches the buyer's registration type is
                // filled, falling back to the general registration number when the customer has
                // none for that type. The other three stay unset, and an unrecognised or empty
                // type fills none of them.
                if (fullDocHeader.EInvoiceBuyerRegType == "NRIC")
                {
                    fullDocHeader.EInvoiceBuyerRegNumber_NRIC = acCustomer.EInvoiceRegNumber_NRIC;

                    if (string.IsNullOrEmpty(fullDocHeader.EInvoiceBuyerRegNumber_NRIC))
                    {
                        fullDocHeader.EInvoiceBuyerRegNumber_NRIC = fullDocHeader.EInvoiceRegNumber_Buyer;
                    }
                }
                else if (fullDocHeader.EInvoiceBuyerRegType == "BRN")
                {
                    fullDocHeader.EInvoiceBuyerRegNumber_BRN = acCustomer.EInvoiceRegNumber_BRN;

                    if (string.IsNullOrEmpty(fullDocHeader.EInvoiceBuyerRegNumber_BRN))
                    {
                        fullDocHeader.EInvoiceBuyerRegNumber_BRN = fullDocHeader.EInvoiceRegNumber_Buyer;
                    }
                }
                else if (fullDocHeader.EInvoiceBuyerRegType == "PASSPORT")
                {
                    fullDocHeader.EInvoiceBuyerRegNumber_PASSPORT = acCustomer.EInvoiceRegNumber_PASSPORT;

                    if (string.IsNullOrEmpty(fullDocHeader.EInvoiceBuyerRegNumber_PASSPORT))
                    {
                        fullDocHeader.EInvoiceBuyerRegNumber_PASSPORT = fullDocHeader.EInvoiceRegNumber_Buyer;
                    }
                }
                else if (fullDocHeader.EInvoiceBuyerRegType == "ARMY")
                {
                    fullDocHeader.EInvoiceBuyerRegNumber_ARMY = acCustomer.EInvoiceRegNumber_ARMY;

                    if (string.IsNullOrEmpty(fullDocHeader.EInvoiceBuyerRegNumber_ARMY))
                    {
                        fullDocHeader.EInvoiceBuyerRegNumber_ARMY = fullDocHeader.EInvoiceRegNumber_Buyer;
                    }
                }

                fullDocHeader.EInvoiceRegSSTNumber_Buyer = acCustomer.EInvoiceRegSSTNumber;

                if (string.IsNullOrEmpty(fullDocHeader.EInvoiceRegSSTNumber_Buyer))
                {
                    fullDocHeader.EInvoiceRegSSTNumber_Buyer = "NA";
                }
                fullDocHeader.EInvoiceRegEmail_Buyer = acCustomer.EInvoiceRegEmail;
                if (string.IsNullOrEmpty(fullDocHeader.EInvoiceRegEmail_Buyer))
                {
                    fullDocHeader.EInvoiceRegEmail_Buyer = "NA";
                }

                fullDocHeader.EInvoiceAddressLine0_Buyer = acCustomer.EInvoiceAddressLine0;
                fullDocHeader.EInvoiceAddressLine1_Buyer = acCustomer.EInvoiceAddressLine1;
                fullDocHeader.EInvoiceAddressLine2_Buyer = acCustomer.EInvoiceAddressLine2;
                fullDocHeader.EInvoiceAddressPostalZone_Buyer = acCustomer.EInvoiceAddressPostalZone;
                if (string.IsNullOrEmpty(fullDocHeader.EInvoiceAddressPostalZone_Buyer))
                {
                    fullDocHeader.EInvoiceAddressPostalZone_Buyer = "NA";
                }

                fullDocHeader.EInvoiceAddressCityName_Buyer = acCustomer.EInvoiceAddressCityName;
                if (string.IsNullOrEmpty(fullDocHeader.EInvoiceAddressCityName_Buyer))
                {
                    fullDocHeader.EInvoiceAddressCityName_Buyer = "NA";
                }
                fullDocHeader.AcEInvoiceAddressStateID_Buyer = acCustomer.AcEInvoiceAddressStateID;
                if (string.IsNullOrEmpty(fullDocHeader.AcEInvoiceAddressStateID_Buyer))
                {
                    fullDocHeader.AcEInvoiceAddressStateID_Buyer = "17";
                }

                fullDocHeader.AcEInvoiceAddressCountryID_Buyer = acCustomer.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(fullDocHeader.AcEInvoiceAddressCountryID_Buyer))
                {
                    fullDocHeader.AcEInvoiceAddressCountryID_Buyer = "MYS";
                }

                fullDocHeader.EInvoiceRegContactNumber_Buyer = acCustomer.EInvoiceRegContactNumber;
                if (string.IsNullOrEmpty(fullDocHeader.EInvoiceRegContactNumber_Buyer))
                {
                    fullDocHeader.EInvoiceRegContactNumber_Buyer = "NA";
                }
            }
            else
            {
                // Each buyer field takes the request value when it is not null, otherwise the
                // customer value, and the empty-value defaults are applied after that choice. A
                // request that sends an empty string therefore gets the default, not the
                // customer's value. This branch also defaults Malaysian status to Y and
                // registration type to NRIC, which the customer-only branch does not.
                if (docHeader.EInvoiceRegName_Buyer != null)
                {
                    fullDocHeader.EInvoiceRegName_Buyer = docHeader.EInvoiceRegName_Buyer;
                }
                else
                {
                    fullDocHeader.EInvoiceRegName_Buyer = acCustomer.EInvoiceRegName;
                }

                if (docHeader.EInvoiceRegTIN_Buyer != null)
                {
                    fullDocHeader.EInvoiceRegTIN_Buyer = docHeader.EInvoiceRegTIN_Buyer;
                }
                else
                {
                    fullDocHeader.EInvoiceRegTIN_Buyer = acCustomer.EInvoiceRegTIN;
                }
                if (string.IsNullOrEmpty(fullDocHeader.EInvoiceRegTIN_Buyer))
                {
                    fullDocHeader.EInvoiceRegTIN_Buyer = "EI00000000010";
                }

                if (docHeader.EInvoiceRegNumber_Buyer != null)
                {
                    fullDocHeader.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer;
                }
                else
                {
                    fullDocHeader.EInvoiceRegNumber_Buyer = acCustomer.EInvoiceRegNumber;
                }

                if (docHeader.EInvoiceBuyerIsMalaysian != null)
                {
                    fullDocHeader.EInvoiceBuyerIsMalaysian = docHeader.EInvoiceBuyerIsMalaysian;
                }
                else
                {
                    fullDocHeader.EInvoiceBuyerIsMalaysian = acCustomer.EInvoiceIsMalaysian;
                }
                if (string.IsNullOrEmpty(fullDocHeader.EInvoiceBuyerIsMalaysian))
                {
                    fullDocHeader.EInvoiceBuyerIsMalaysian = "Y";
                }

                if (docHeader.EInvoiceBuyerRegType != null)
                {
                    fullDocHeader.EInvoiceBuyerRegType = docHeader.EInvoiceBuyerRegType;
                }
                else
                {
                    fullDocHeader.EInvoiceBuyerRegType = acCustomer.EInvoiceRegType;
                }
                if (string.IsNullOrEmpty(fullDocHeader.EInvoiceBuyerRegType))
                {
                    fullDocHeader.EInvoiceBuyerRegType = "NRIC";
                }

                if (docHeader.EInvoiceRegNumber_Buyer != null)
                {
                    fullDocHeader.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer;
                }
                else
                {
                    fullDocHeader.EInvoiceRegNumber_Buyer = acCustomer.EInvoiceRegNumber;
                }

                // Unlike the customer-only branch, the type-specific number is always the resolved
                // general registration number, never the customer's type-specific field. An
                // unrecognised type fills none of the four.
                if (fullDocHeader.EInvoiceBuyerRegType == "NRIC")
                {
                    fullDocHeader.EInvoiceBuyerRegNumber_NRIC = fullDocHeader.EInvoiceRegNumber_Buyer;
                }
                else if (fullDocHeader.EInvoiceBuyerRegType == "BRN")
                {
                    fullDocHeader.EInvoiceBuyerRegNumber_BRN = fullDocHeader.EInvoiceRegNumber_Buyer;
                }
                else if (fullDocHeader.EInvoiceBuyerRegType == "PASSPORT")
                {
                    fullDocHeader.EInvoiceBuyerRegNumber_PASSPORT = fullDocHeader.EInvoiceRegNumber_Buyer;
                }
                else if (fullDocHeader.EInvoiceBuyerRegType == "ARMY")
                {
                    fullDocHeader.EInvoiceBuyerRegNumber_ARMY = fullDocHeader.EInvoiceRegNumber_Buyer;
                }

                if (docHeader.EInvoiceRegSSTNumber_Buyer != null)
                {
                    fullDocHeader.EInvoiceRegSSTNumber_Buyer = docHeader.EInvoiceRegSSTNumber_Buyer;
                }
                else
                {
                    fullDocHeader.EInvoiceRegSSTNumber_Buyer = acCustomer.EInvoiceRegSSTNumber;
                }
                if (string.IsNullOrEmpty(fullDocHeader.EInvoiceRegSSTNumber_Buyer))
                {
                    fullDocHeader.EInvoiceRegSSTNumber_Buyer = "NA";
                }

                if (docHeader.EInvoiceRegEmail_Buyer != null)
                {
                    fullDocHeader.EInvoiceRegEmail_Buyer = docHeader.EInvoiceRegEmail_Buyer;
                }
                else
                {
                    fullDocHeader.EInvoiceRegEmail_Buyer = acCustomer.EInvoiceRegEmail;
                }
                if (string.IsNullOrEmpty(fullDocHeader.EInvoiceRegEmail_Buyer))
                {
                    fullDocHeader.EInvoiceRegEmail_Buyer = "NA";
                }

                if (docHeader.EInvoiceAddressLine0_Buyer != null)
                {
                    fullDocHeader.EInvoiceAddressLine0_Buyer = docHeader.EInvoiceAddressLine0_Buyer;
                    fullDocHeader.EInvoiceAddressLine1_Buyer = docHeader.EInvoiceAddressLine1_Buyer;
                    fullDocHeader.EInvoiceAddressLine2_Buyer = docHeader.EInvoiceAddressLine2_Buyer;
                }
                else
                {
                    fullDocHeader.EInvoiceAddressLine0_Buyer = acCustomer.EInvoiceAddressLine0;
                    fullDocHeader.EInvoiceAddressLine1_Buyer = acCustomer.EInvoiceAddressLine1;
                    fullDocHeader.EInvoiceAddressLine2_Buyer = acCustomer.EInvoiceAddressLine2;
                }

                if (docHeader.EInvoiceAddressPostalZone_Buyer != null)
                {
                    fullDocHeader.EInvoiceAddressPostalZone_Buyer = docHeader.EInvoiceAddressPostalZone_Buyer;
                }
                else
                {
                    fullDocHeader.EInvoiceAddressPostalZone_Buyer = acCustomer.EInvoiceAddressPostalZone;
                }
                if (string.IsNullOrEmpty(fullDocHeader.EInvoiceAddressPostalZone_Buyer))
                {
                    fullDocHeader.EInvoiceAddressPostalZone_Buyer = "NA";
                }

                if (docHeader.EInvoiceAddressCityName_Buyer != null)
                {
                    fullDocHeader.EInvoiceAddressCityName_Buyer = docHeader.EInvoiceAddressCityName_Buyer;
                }
                else
                {
                    fullDocHeader.EInvoiceAddressCityName_Buyer = acCustomer.EInvoiceAddressCityName;
                }
                if (string.IsNullOrEmpty(fullDocHeader.EInvoiceAddressCityName_Buyer))
                {
                    fullDocHeader.EInvoiceAddressCityName_Buyer = "NA";
                }

                if (docHeader.AcEInvoiceAddressStateID_Buyer != null)
                {
                    fullDocHeader.AcEInvoiceAddressStateID_Buyer = docHeader.AcEInvoiceAddressStateID_Buyer;
                }
                else
                {
                    fullDocHeader.AcEInvoiceAddressStateID_Buyer = acCustomer.AcEInvoiceAddressStateID;
                }
                if (string.IsNullOrEmpty(fullDocHeader.AcEInvoiceAddressStateID_Buyer))
                {
                    fullDocHeader.AcEInvoiceAddressStateID_Buyer = "17";
                }

                if (docHeader.AcEInvoiceAddressCountryID_Buyer != null)
                {
                    fullDocHeader.AcEInvoiceAddressCountryID_Buyer = docHeader.AcEInvoiceAddressCountryID_Buyer;
                }
                else
                {
                    fullDocHeader.AcEInvoiceAddressCountryID_Buyer = acCustomer.AcEInvoiceAddressCountryID;
                }
                if (string.IsNullOrEmpty(fullDocHeader.AcEInvoiceAddressCountryID_Buyer))
                {
                    fullDocHeader.AcEInvoiceAddressCountryID_Buyer = "MYS";
                }

                if (docHeader.EInvoiceRegContactNumber_Buyer != null)
                {
                    fullDocHeader.EInvoiceRegContactNumber_Buyer = docHeader.EInvoiceRegContactNumber_Buyer;
                }
                else
                {
                    fullDocHeader.EInvoiceRegContactNumber_Buyer = acCustomer.EInvoiceRegContactNumber;
                }
                if (string.IsNullOrEmpty(fullDocHeader.EInvoiceRegContactNumber_Buyer))
                {
                    fullDocHeader.EInvoiceRegContactNumber_Buyer = "NA";
                }
            }

            #endregion

            // The version comes from the company's e-invoice endpoint record when the helper
            // returns one, and is 1.0 when it returns null.
            MyInvoisEndpoints sdcEInvoiceVersionRecord = eInvoiceMYSHelper.InitEInvoiceData(AcCompanyID);
            if (sdcEInvoiceVersionRecord != null)
            {
                fullDocHeader.EInvoiceVersion = sdcEInvoiceVersionRecord.EInvoiceVersion;
            }
            else
            {
                fullDocHeader.EInvoiceVersion = "1.0";
            }

            // The e-invoice document number is the debit note number itself.
            fullDocHeader.EInvoiceDocumentNumber = fullDocHeader.AcCusDebitNoteMID;
            fullDocHeader.EInvoiceValidationUUID_Original = string.Empty;
            fullDocHeader.EInvoiceCancelReason = string.Empty;
            fullDocHeader.EInvoiceDate = docHeader.DocumentDate.Date;
            // The e-invoice timestamp joins the document's date with the local time of day at the
            // moment this line runs.
            fullDocHeader.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(System.DateTime.Now.TimeOfDay);
            fullDocHeader.EInvoiceIssuerDigitalSignature = string.Empty;
            fullDocHeader.AcEInvoiceCurrencyID = acCustomer.AcCurrencyID;
            fullDocHeader.EInvoiceCurrencyRate = 1.0M;
            // Billing frequency and billing period are left null, as are the payment mode, bank
            // account and prepayment fields.
            fullDocHeader.AcEInvoiceBillingFrequencyID = null;
            fullDocHeader.EInvoiceBillingPeriodStartDate = null;
            fullDocHeader.EInvoiceBillingPeriodEndDate = null;
            fullDocHeader.AcEInvoiceItemTaxTypeID_Document = fullDocHeader.AcEInvoiceItemTaxTypeID_Document ?? string.Empty;
            fullDocHeader.EInvoiceDocumentTaxAmountPerTaxType = 0.00M;
            fullDocHeader.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0.00M;
            fullDocHeader.EInvoiceDocumentTaxExemptionDetails = null;
            fullDocHeader.EInvoiceDocumentAmountExemptedFromTax = 0.00M;
            // E-invoice totals are derived from the header totals above. With the document
            // discount at zero and no tax, total excluding tax equals the item total price, and
            // rounding equals the cent balance. For the earlier example, excluding tax is 150.03,
            // including tax 150.03 and payable 150.00.
            fullDocHeader.EInvoiceTotalDiscountValue = fullDocHeader.DocumentItemDiscountAmountWithoutGST + fullDocHeader.DocumentDiscountAmount;
            fullDocHeader.EInvoiceRoundingAmount = fullDocHeader.DocumentCentBalance;
            fullDocHeader.EInvoiceTotalFeeChargeAmount = 0.0M;
            fullDocHeader.EInvoiceTotalTaxAmount = fullDocHeader.DocumentItemGSTAmount;
            fullDocHeader.EInvoiceTotalNetAmount = fullDocHeader.DocumentNetAmount;
            fullDocHeader.EInvoiceTotalExcludingTax = fullDocHeader.DocumentItemTotalPriceWithoutGST - fullDocHeader.DocumentDiscountAmount;
            fullDocHeader.EInvoiceTotalIncludingTax = fullDocHeader.DocumentNetAmount;
            fullDocHeader.EInvoiceTotalPayableAmount = fullDocHeader.DocumentFinalAmount;
            fullDocHeader.AcEInvoicePaymentModeID = null;
            fullDocHeader.EInvoiceSupplierBankAccountNumber = null;
            fullDocHeader.EInvoicePaymentTerms = null;
            fullDocHeader.EInvoicePrePaymentAmount = 0.0M;
            fullDocHeader.EInvoicePrePaymentDate = null;
            fullDocHeader.EInvoicePrePaymentDateTime = null;
            fullDocHeader.EInvoicePrePaymentReferenceNumber = null;
            fullDocHeader.EInvoiceBillReferenceNumber = null;
            // Shipping recipient details are not used. The recipient is marked not applicable,
            // billing equals shipping, and every recipient field is null apart from fixed
            // Malaysian and registration-type flags.
            fullDocHeader.EInvoiceIsShippingRecipientApplicable = "N";
            fullDocHeader.EInvoiceIsBillingSameAsShipping = "Y";
            fullDocHeader.EInvoiceShippingRecipientName = null;
            fullDocHeader.EInvoiceShippingRecipientAddressLine0 = null;
            fullDocHeader.EInvoiceShippingRecipientAddressLine1 = null;
            fullDocHeader.EInvoiceShippingRecipientAddressLine2 = null;
            fullDocHeader.EInvoiceShippingRecipientAddressPostalZone = null;
            fullDocHeader.EInvoiceShippingRecipientAddressCityName = null;
            fullDocHeader.AcEInvoiceAddressStateID_ShippingRecipient = null;
            fullDocHeader.AcEInvoiceAddressCountryID_ShippingRecipient = null;
            fullDocHeader.EInvoiceShippingRecipientTIN = null;
            fullDocHeader.EInvoiceShippingRecipientRegNumber = null;
            fullDocHeader.EInvoiceShippingRecipientIsMalaysian = "Y";
            fullDocHeader.EInvoiceShippingRecipientRegType = "BRN";
            fullDocHeader.EInvoiceShippingRecipientRegNumber_NRIC = null;
            fullDocHeader.EInvoiceShippingRecipientRegNumber_PASSPORT = null;
            fullDocHeader.EInvoiceShippingRecipientRegNumber_BRN = null;
            fullDocHeader.EInvoiceShippingRecipientRegNumber_ARMY = null;
            fullDocHeader.EInvoiceCustomsFormReferenceNumber = null;
            fullDocHeader.EInvoiceIncoterms = null;
            fullDocHeader.EInvoiceFreeTradeAgreement = null;
            fullDocHeader.EInvoiceAuthorisationNumberForCertifiedExporter = null;
            fullDocHeader.EInvoiceCustomsFormNo2ReferenceNumber = null;
            fullDocHeader.EInvoiceAdditionalDiscountAmount = 0.0M;
            fullDocHeader.EInvoiceAdditionalFeeAmount = 0.0M;
            fullDocHeader.EInvoiceOtherChargesIsEnabled = "N";
            fullDocHeader.EInvoiceOtherChargesAmount = 0.0M;
            fullDocHeader.EInvoiceOtherChargesReason = null;
            // The debit note is matched to the customer invoice checked earlier, using that
            // invoice number as both document and reference number.
            fullDocHeader.EInvoiceMatchType = "Customer Invoice";
            fullDocHeader.EInvoiceMatchDocumentNo = fullDocHeader.AcCusInvoiceMID;
            fullDocHeader.EInvoiceMatchReferenceNumber = fullDocHeader.AcCusInvoiceMID;

            #endregion

            #endregion

            #region Detail

            // Holds the stock row for the current line. It is replaced on each pass, so row 0
            // always belongs to the line being built.
            List<Acvw_AcStockCompany> lstAcStockCompany = null;

            foreach (AcCusDebitNoteDSimple detRow in docDetails)
            {
                // Null match fields are normalised first, so the checks and copies below can
                // compare strings without null tests. An empty string sent in the request is left
                // as it is.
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

                lstAcStockCompany = new List<Acvw_AcStockCompany>();

                // A line with both stock ID and UOM empty gets a blank stock row instead of a
                // lookup. Later reads of row 0 still work, and their null fields fall back to
                // company accounts and default codes. If only one of the two is empty, the lookup
                // still runs.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany acvw_AcStockCompany = new Acvw_AcStockCompany();
                    lstAcStockCompany.Add(acvw_AcStockCompany);
                }
                else
                {
                    // By default a line is found by stock ID and UOM within the location's
                    // company.
                    if (!docHeader.IsUseAcStockCompanyIDForStockValidation)
                    {
                        IDbDataParameter dbParam_AcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: System.Data.DbType.String);
                        IDbDataParameter dbParam_AcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: System.Data.DbType.String);

                        lstAcStockCompany = Db.SqlList<Acvw_AcStockCompany>(
                                @"SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID 
                                    FROM Acvw_AcStockCompany 
                                    WHERE AcCompanyID = @AcCompanyID
                                        AND AcStockID = @AcStockID
                                        AND AcStockUOMID = @AcStockUOMID",
                            new[] { dbParam_AcCompanyID, dbParam_AcStockID, dbParam_AcStockUOMID });
                    }
                    else
                    {
                        // In this mode the line's AcStockID value is matched against the
                        // AcStockCompanyID column with no UOM condition. The row found supplies
                        // the real stock ID and UOM, which then overwrite the line's values.
                        IDbDataParameter dbParam_AcStockCompanyID = Db.CreateParam("AcStockCompanyID", detRow.AcStockID, dbType: System.Data.DbType.String);

                        lstAcStockCompany = Db.SqlList<Acvw_AcStockCompany>(
                                @"SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID 
                                    FROM Acvw_AcStockCompany 
                                    WHERE AcCompanyID = @AcCompanyID
                                        AND AcStockCompanyID = @AcStockCompanyID",
                            new[] { dbParam_AcCompanyID, dbParam_AcStockCompanyID });
                    }

                    // An unknown stock item stops the request at once. The rule is added and
                    // validated straight away, so the error names only the first missing item.
                    if (lstAcStockCompany.Count == 0)
                    {
                        #region Check Stock

                        validationRuleSet.RuleFor(r => r).Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            string msg = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            var failure = new ValidationFailure(propertyName, msg, docHeader.AcCusDebitNoteMID, "RecordNotExists");
                            context.AddFailure(failure);
                        });

                        // The set had no failing rules before this one was added, so this result
                        // is always invalid and the request ends here.
                        results = validationRuleSet.Validate(request.CustomerDebitNote);

                        if (!results.IsValid)
                        {
                            throw results.ToException();
                        }

                        #endregion
                    }
                    else
                    {
                        // Copying the found IDs back means the stored line and the e-invoice UOM
                        // use the stock view's values, even when the request sent a stock-company
                        // ID.
                        detRow.AcStockID = lstAcStockCompany[0].AcStockID;
                        detRow.AcStockUOMID = lstAcStockCompany[0].AcStockUOMID;
                    }
                }

                #region Check Match Information

                // Only Y and N are accepted, compared case-sensitively, so y is rejected. With Y,
                // the procedure returns the matched line's remaining balance, and asking for more
                // is an overmatch: a balance of 3 against a quantity of 5 fails. No returned row
                // means the matched document line was not found. N skips the lookup.
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    if (detRow.MatchIsActive != "Y" && detRow.MatchIsActive != "N")
                    {
                        validationRuleSet.RuleFor(r => r).Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("MatchIsActive");
                            string msg = string.Format("MatchIsActive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            var failure = new ValidationFailure(propertyName, msg, docHeader.AcCusDebitNoteMID, "Invalid_YN");
                            context.AddFailure(failure);
                        });
                    }
                    else if (detRow.MatchIsActive == "Y")
                    {
                        // The match item number is cast to int for the procedure parameter. Match
                        // type and document number are passed in their normalised form from above.
                        List<DocumentStockMatchInfo> docStockMatchInfo = Db.SqlList<DocumentStockMatchInfo>("EXEC dbo.pfGetDocumentStockMatchInfo @MatchType, @MatchDocumentNo, @MatchItemNo",
                            new { MatchType = detRow.MatchType, MatchDocumentNo = detRow.MatchDocumentNo, MatchItemNo = (int)detRow.MatchItemNo });

                        if (docStockMatchInfo.Count > 0)
                        {
                            if (docStockMatchInfo[0].ItemBalanceQuantity < detRow.ItemQuantity)
                            {
                                validationRuleSet.RuleFor(r => r).Custom((r, context) =>
                                {
                                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("QuantityOvermatched");
                                    string msg = string.Format("Quantity overmatched. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}; Quantity Available for Matching: {3:n4}",
                                                                detRow.AcStockID,
                                                                detRow.AcStockUOMID,
                                                                detRow.ItemQuantity,
                                                                docStockMatchInfo[0].ItemBalanceQuantity
                                                                );
                                    var failure = new ValidationFailure(propertyName, msg, docHeader.AcCusDebitNoteMID, "QuantityOvermatched");
                                    context.AddFailure(failure);
                                });
                            }
                        }
                        else
                        {
                            validationRuleSet.RuleFor(r => r).Custom((r, context) =>
                            {
                                string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("MatchInfoNotFound");
                                string msg = string.Format("Match document not exists. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}. Match Document Type: {3}; Match Document Number {4}",
                                                            detRow.AcStockID,
                                                            detRow.AcStockUOMID,
                                                            detRow.ItemQuantity,
                                                            detRow.MatchType,
                                                            detRow.MatchDocumentNo);
                                var failure = new ValidationFailure(propertyName, msg, docHeader.AcCusDebitNoteMID, "RecordNotExists");
                                context.AddFailure(failure);
                            });
                        }
                    }
                }

                // Any failure added for this line is reported here, before its detail row is
                // built. Passing means no rule in the set fails, which the save and posting error
                // paths rely on.
                results = validationRuleSet.Validate(request.CustomerDebitNote);

                if (!results.IsValid)
                {
                    throw results.ToException();
                }

                #endregion

                // Each detail row gets a new GUID string as its key and reuses the request item
                // number as its display order.
                AcCusDebitNoteD fullDetRow = new AcCusDebitNoteD();

                fullDetRow.AcCusDebitNoteDID = System.Guid.NewGuid().ToString();
                fullDetRow.AcCusDebitNoteMID = docHeader.AcCusDebitNoteMID;
                fullDetRow.ItemNo = detRow.ItemNo;
                fullDetRow.ItemDisplaySeq = detRow.ItemNo;
                fullDetRow.AcCompanyID = AcCompanyID;
                fullDetRow.AcStockID = detRow.AcStockID;
                fullDetRow.AcStockUOMID = detRow.AcStockUOMID;
                fullDetRow.ItemUnitPrice = detRow.ItemUnitPrice;
                fullDetRow.ItemQuantity = detRow.ItemQuantity;
                fullDetRow.ItemGrossTotal = detRow.ItemGrossTotal;
                // The discount type column holds the discount amount as text, so 5.00 is stored as
                // "5.00".
                fullDetRow.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                fullDetRow.ItemDiscountAmount = detRow.ItemDiscountAmount;
                fullDetRow.ItemTotalPrice = detRow.ItemTotalPrice;

                // With the rate fixed at 1, each local line amount equals the line amount.
                fullDetRow.ItemCurrencyRate = 1.0M;
                fullDetRow.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                fullDetRow.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                fullDetRow.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                fullDetRow.ItemRemark1 = detRow.ItemRemark1;
                fullDetRow.ItemRemark2 = "";
                // These match defaults are replaced in the Match Information section below.
                fullDetRow.MatchIsActive = "N";
                fullDetRow.MatchType = "";
                fullDetRow.MatchDocumentNo = "";
                fullDetRow.MatchItemNo = 0;
                fullDetRow.CreateBy = AcUserID;
                fullDetRow.CreateDate = DateTime.Now;
                fullDetRow.EditBy = AcUserID;
                fullDetRow.EditDate = DateTime.Now;
                fullDetRow.Stamp = 0;
                fullDetRow.AcTaxID = "";
                // GST is not applied to lines. The percent and amounts are zero, and every
                // with-GST and without-GST price, total and discount is the plain request value.
                fullDetRow.ItemIsGSTInclusive = "Y";
                fullDetRow.ItemIsCapitalGoods = "N";
                fullDetRow.ItemGSTPercent = 0.0M;
                fullDetRow.ItemUnitPriceInput = detRow.ItemUnitPrice;
                fullDetRow.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                fullDetRow.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                fullDetRow.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                fullDetRow.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                fullDetRow.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                fullDetRow.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                fullDetRow.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                fullDetRow.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                fullDetRow.ItemGSTAmount = 0.0M;
                fullDetRow.ItemLocalGSTAmount = 0.0M;
                fullDetRow.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                fullDetRow.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                fullDetRow.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                fullDetRow.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                fullDetRow.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                fullDetRow.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                // A negative quantity uses the sales return account, and zero or positive uses the
                // sales account. The stock item's own account wins when set; an empty one falls
                // back to the company default. A line of quantity -2 with no return account on its
                // stock row gets the company's sales return account.
                if (detRow.ItemQuantity < 0.0M)
                {
                    if (!string.IsNullOrEmpty(lstAcStockCompany[0].AccountNoSalesReturn))
                    {
                        fullDetRow.AccountNoItem = lstAcStockCompany[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        fullDetRow.AccountNoItem = lstAcCompanySystemSetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(lstAcStockCompany[0].AccountNoSales))
                    {
                        fullDetRow.AccountNoItem = lstAcStockCompany[0].AccountNoSales;
                    }
                    else
                    {
                        fullDetRow.AccountNoItem = lstAcCompanySystemSetting[0].AccountNoSales;
                    }
                }

                // GST account, department and job always come from company settings, whatever the
                // stock item.
                fullDetRow.AccountNoGST = lstAcCompanySystemSetting[0].AccountNoGSTOutputControl;
                fullDetRow.AcAccountDepartmentID = lstAcCompanySystemSetting[0].AcAccountDepartmentID;
                fullDetRow.AcAccountJobID = lstAcCompanySystemSetting[0].AcAccountJobID;
                fullDetRow.AcTariffID = "";
                // For a line without stock, the blank stock row gives a null barcode.
                fullDetRow.StockBarcode = lstAcStockCompany[0].StockBarcode;
                fullDetRow.ItemRemark3 = "";

                #region Match Information

                // Empty match values, including empty strings the request sent, are stored as N
                // and as empty strings.
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    fullDetRow.MatchIsActive = detRow.MatchIsActive;
                }
                else
                {
                    fullDetRow.MatchIsActive = "N";
                }

                if (!string.IsNullOrEmpty(detRow.MatchType))
                {
                    fullDetRow.MatchType = detRow.MatchType;
                }
                else
                {
                    fullDetRow.MatchType = "";
                }

                if (!string.IsNullOrEmpty(detRow.MatchDocumentNo))
                {
                    fullDetRow.MatchDocumentNo = detRow.MatchDocumentNo;
                }
                else
                {
                    fullDetRow.MatchDocumentNo = "";
                }

                fullDetRow.MatchItemNo = detRow.MatchItemNo;

                #endregion

                #region E-Invoice Item

                // The description is the first remark cut to its first 300 characters, so a
                // 350-character remark keeps characters 0 through 299.
                string EInvoiceItemDescription = detRow.ItemRemark1;
                fullDetRow.EInvoiceItemDescription = (EInvoiceItemDescription.Length <= 300) ? EInvoiceItemDescription : EInvoiceItemDescription.Substring(0, 300); //Truncate to 300 characters
                // The e-invoice line carries no tax. Rate and amount are zero, the subtotal is the
                // gross total, and the total excluding tax is the line's total price.
                fullDetRow.EInvoiceItemUnitPrice = fullDetRow.ItemUnitPriceWithoutGST;
                fullDetRow.EInvoiceItemTaxRate = 0.00M;
                fullDetRow.EInvoiceItemTaxAmount = 0.00M;
                fullDetRow.EInvoiceItemSubTotal = fullDetRow.ItemGrossTotalWithoutGST;
                fullDetRow.EInvoiceItemTotalExcludingTax = fullDetRow.ItemTotalPriceWithoutGST;
                fullDetRow.EInvoiceItemQuantity = detRow.ItemQuantity;
                string EInvoiceItemMeasurement = detRow.AcStockUOMID;
                // The UOM is cut to 5 characters for the e-invoice, so a UOM ID of PIECES becomes
                // PIECE.
                fullDetRow.EInvoiceItemMeasurement = (EInvoiceItemMeasurement.Length <= 5) ? EInvoiceItemMeasurement : EInvoiceItemMeasurement.Substring(0, 5);
                fullDetRow.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;
                // Tax type and classification take the stock row's value first, then the request
                // line's, then a fixed code. A line using the blank stock row gets null from it,
                // so it uses the request line's codes or the fixed ones.
                fullDetRow.AcEInvoiceItemTaxTypeID = lstAcStockCompany?.FirstOrDefault()?.AcEInvoiceItemTaxTypeID ?? detRow?.AcEInvoiceItemTaxTypeID ?? "06";
                fullDetRow.AcEInvoiceItemClassificationID = lstAcStockCompany?.FirstOrDefault()?.AcEInvoiceItemClassificationID ?? detRow?.AcEInvoiceItemClassificationID ?? "022";

                #endregion

                // Detail rows are only collected here. Nothing is written until every line has
                // passed its checks.
                fullDocDetails.Add(fullDetRow);
            }

            #endregion

            #region Save

            // The header and all detail rows are written in one transaction, so a failure on any
            // row leaves none of them stored.
            IDbTransaction trans = Db.OpenTransaction();

            try
            {
                // OrmLite's Save inserts or updates by primary key. The duplicate check above
                // expects this header to be new.
                Db.Save(fullDocHeader);
                foreach (AcCusDebitNoteD row in fullDocDetails)
                {
                    Db.Save(row);
                }

                // Commit runs only after every row has saved. The catch rolls back on any
                // exception from the header or from a detail row.
                trans.Commit();
            }
            catch (Exception ex)
            {
                // After the rollback, the database error becomes a validation failure carrying its
                // message. No other rule in the set fails at this point, so this is the only
                // failure reported, and Validate always yields an invalid result that is thrown.
                trans.Rollback();

                validationRuleSet.RuleFor(r => r).Custom((r, context) =>
                { 
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    string msg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusDebitNoteMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(propertyName, msg, docHeader.AcCusDebitNoteMID, "DocumentSaving");
                    context.AddFailure(failure);
                });

                results = validationRuleSet.Validate(request.CustomerDebitNote);

                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }

            #endregion

            #region Auto Posting Process

            #region Posting

            // Names the step being run, so a posting failure message can say which procedure
            // failed.
            string strPostingSteps = "";

            // The procedures run in this order on the saved document number: reset posting state,
            // statement, GST, account, e-invoice, member point, stock, then stock auto BOM. They
            // run after the save has committed and outside any transaction opened here. A failure
            // stops the remaining steps, and this code removes neither the saved document nor the
            // effect of earlier steps.
            try
            {
                // RESET is written literally into the command text, and the document number is the
                // only parameter.
                strPostingSteps = "Posting State";
                IDbCommand dbCmd_PostingProcState = Db.CreateCommand();
                dbCmd_PostingProcState.CommandText = "EXEC dbo.pfPostCusDebitNotePostingState @DocumentNumber, 'RESET'";
                dbCmd_PostingProcState.CommandType = CommandType.Text;
                dbCmd_PostingProcState.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusDebitNoteMID));
                // Each procedure is run without reading any result set, so only an exception
                // signals failure.
                dbCmd_PostingProcState.ExecNonQuery();

                strPostingSteps = "Posting Statement";
                IDbCommand dbCmd_PostingProc = Db.CreateCommand();
                dbCmd_PostingProc.CommandText = "EXEC dbo.pfPostCusDebitNoteToStatement @DocumentNumber";
                dbCmd_PostingProc.CommandType = CommandType.Text;
                dbCmd_PostingProc.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusDebitNoteMID));
                dbCmd_PostingProc.ExecNonQuery();

                strPostingSteps = "Posting GST";
                IDbCommand dbCmd_PostingGST = Db.CreateCommand();
                dbCmd_PostingGST.CommandText = "EXEC dbo.pfPostCusDebitNoteGST @DocumentNumber";
                dbCmd_PostingGST.CommandType = CommandType.Text;
                dbCmd_PostingGST.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusDebitNoteMID));
                dbCmd_PostingGST.ExecNonQuery();

                strPostingSteps = "Posting Account";
                IDbCommand dbCmd_PostingGL = Db.CreateCommand();
                dbCmd_PostingGL.CommandText = "EXEC dbo.pfPostCusDebitNoteAccount @DocumentNumber";
                dbCmd_PostingGL.CommandType = CommandType.Text;
                dbCmd_PostingGL.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusDebitNoteMID));
                dbCmd_PostingGL.ExecNonQuery();

                strPostingSteps = "Posting E-Invoice";
                IDbCommand dbCmd_PostingEInvoice = Db.CreateCommand();
                dbCmd_PostingEInvoice.CommandText = "EXEC dbo.pfPostCusDebitNoteEInvoice @DocumentNumber";
                dbCmd_PostingEInvoice.CommandType = CommandType.Text;
                dbCmd_PostingEInvoice.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusDebitNoteMID));
                dbCmd_PostingEInvoice.ExecuteNonQuery();

                strPostingSteps = "Posting Member Point";
                IDbCommand dbCmd_PostingMemberPoint = Db.CreateCommand();
                dbCmd_PostingMemberPoint.CommandText = "EXEC dbo.pfPostCusDebitNoteMemberPoint @DocumentNumber";
                dbCmd_PostingMemberPoint.CommandType = CommandType.Text;
                dbCmd_PostingMemberPoint.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusDebitNoteMID));
                dbCmd_PostingMemberPoint.ExecNonQuery();

                strPostingSteps = "Posting Stock";
                IDbCommand dbCmd_PostingStock = Db.CreateCommand();
                dbCmd_PostingStock.CommandText = "EXEC dbo.pfPostCusDebitNoteStock @DocumentNumber";
                dbCmd_PostingStock.CommandType = CommandType.Text;
                dbCmd_PostingStock.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusDebitNoteMID));
                dbCmd_PostingStock.ExecNonQuery();

                strPostingSteps = "Posting Stock AUTO BOM";
                IDbCommand dbCmd_PostingStockAutoBOM = Db.CreateCommand();
                dbCmd_PostingStockAutoBOM.CommandText = "EXEC dbo.pfPostCusDebitNoteStockAutoBOM @DocumentNumber";
                dbCmd_PostingStockAutoBOM.CommandType = CommandType.Text;
                dbCmd_PostingStockAutoBOM.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusDebitNoteMID));
                dbCmd_PostingStockAutoBOM.ExecNonQuery();

            }
            catch (Exception ex)
            {
                // The message names the step from strPostingSteps, so a failure in the GST
                // procedure reads "Document failed to post at [Posting GST]", followed by the
                // document number and the database message.
                validationRuleSet.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string msg = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusDebitNoteMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(propertyName, msg, docHeader.AcCusDebitNoteMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                // As with saving, no other failing rule is in the set, so this reports only the
                // posting failure and always throws.
                results = validationRuleSet.Validate(request.CustomerDebitNote);

                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }

            #endregion

            #endregion

            // The response is read back from the database rather than built from the request, so
            // it reflects stored values after posting.
            CustomerDebitNoteSimple dto = new CustomerDebitNoteSimple();

            const string sql = @"
SELECT a.* FROM Acvw_AcCusDebitNoteM a
WHERE a.AcCusDebitNoteMID = @AcCusDebitNoteMID
";
            // Single returns the first header row from the view matching the debit note number.
            dto.DocumentHeader = Db.Single<AcCusDebitNoteMSimple>(sql, new[] { Db.CreateParam("AcCusDebitNoteMID", docHeader.AcCusDebitNoteMID) });
            // Details are selected by document number and then ordered by ItemNo in memory after
            // loading.
            dto.DocumentDetails = Db.Select<AcCusDebitNoteDSimple>(o => o.AcCusDebitNoteMID == docHeader.AcCusDebitNoteMID).OrderBy(p => p.ItemNo).ToList();

            // Only the read-back document is returned. Every failure path above throws, so this
            // point is reached only after saving and posting have both succeeded.
            return new CreateCustomerDebitNoteSimpleResponse
            {
                CustomerDebitNote = dto
            };

        }

        #endregion
    }
}
