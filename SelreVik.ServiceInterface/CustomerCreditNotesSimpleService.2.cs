/*
 * Creates a customer credit note from a simplified web request and then posts it. The single
 * handler first checks the request's shape, then confirms that the note number is new and that the
 * location, the customer and any named salesman exist. It builds the header from company settings,
 * customer defaults and supplier and buyer e-invoice data. Detail rows and knock-off rows are then
 * checked one at a time against stock records, match balances and the customer's outstanding
 * documents, using one shared custom validator whose rules pile up and are re-run after each row.
 * Everything is saved in one transaction, a fixed series of stored procedures posts the note, and
 * the stored rows are read back as the response.
 */
using ServiceStack;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SmartAccLibrary.Admin;
using SmartAccLibrary.DataConfig;
using SmartAccLibrary.DataMgt;
using SmartAccLibrary.Document;
using SmartAccLibrary.General;
using ServiceStack.OrmLite;
using SmartAccLibrary.Inventory;
using SmartAccLibrary.Lite;
using SmartAccLibrary.Master;
using SmartAccLibrary.Posting;
using ServiceStack.Text;
using SmartAccLibrary.Membership;
using SmartAccLibrary.Logistic;
using SelreVik.ServiceModel.Types;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using SmartAccLibrary.EInvoice.IHAS;
using SelreVik.ServiceModel;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Requires an authenticated session for the operation below. The inherited Db connection is
    /// shared by every existence query, lookup, save and posting call in the handler, so the
    /// command timeout and the transaction opened later both act on that one connection.
    /// </summary>
    [Authenticate]
    public class CustomerCreditNotesSimpleService : Service
    {
        const int PageCount = 20;

        /// <summary>
        /// Needs the credit-note add permission on top of authentication. It returns the created
        /// note as read back from the database, or throws a validation exception whose failures
        /// describe the first stage that failed: request shape, missing master records, a bad
        /// detail row, a bad knock-off row, saving, or posting. Row checks stop at the first
        /// failing row, so a request with several bad rows reports them one call at a time.
        /// </summary>
        [RequiredPermission("CustomerCreditNote-Transaction.ADD")]
        public object Post(CreateCustomerCreditNoteSimple request)
        {
            // The 600-second timeout is set on the connection before any command is created, so it
            // covers the existence queries, the outstanding-document listing and the posting
            // procedures that all run through Db later in this method.
            Db.SetCommandTimeout(600);
            // The request's header, detail and knock-off parts are mapped onto the simple entity
            // types by matching property names. Only these copies are read from here on; the
            // request object itself is passed to the validators but never written.
            var docHeader = request.CustomerCreditNote.DocumentHeader.ConvertTo<AcCusCreditNoteMSimple>();
            var docDetails = request.CustomerCreditNote.DocumentDetails.ConvertTo<List<AcCusCreditNoteDSimple>>();
            // Knock-offs are optional. If the mapping yields null, an empty list is used instead,
            // so the knock-off loop runs zero times and the applied-amount total later stays at
            // zero.
            var docKnockOffDetails = request.CustomerCreditNote.DocumentKnockOffDetails.ConvertTo<List<AcCusCreditNoteAsSimple>>() ?? new List<AcCusCreditNoteAsSimple>();

            // These three objects hold the rows that are actually saved. They are filled step by
            // step below and written together inside the transaction near the end; nothing reaches
            // the database before then.
            var docHeaderNew = new AcCusCreditNoteM();
            var docDetailsNew = new List<AcCusCreditNoteD>();
            var docKnockOffDetailsNew = new List<AcCusCreditNoteAs>();

            #region validation

            // This first pass checks only the shape of the payload. A failure throws before any
            // database query runs, so the lookups below can rely on whatever this validator
            // enforces.
            CustomerCreditNoteSimple_Add_Validator IPDValidator = new CustomerCreditNoteSimple_Add_Validator();
            ValidationResult ipdValidationResult = new ValidationResult();
            ipdValidationResult = IPDValidator.Validate(request.CustomerCreditNote);

            if (ipdValidationResult.IsValid == false)
            {
                throw ipdValidationResult.ToException();
            }

            // The custom validator starts with no rules. Each lookup below that finds a problem
            // adds a rule that always adds one failure, and the Validate calls turn every recorded
            // problem into a failure in one exception. The same instance serves the whole method,
            // so each later Validate call re-runs every rule added so far, including those from
            // earlier rows.
            var customValidator = new CustomerCreditNoteSimpleValidator();

            IDbCommand dbCmd = Db.CreateCommand();
            // ExecuteScalar returns null when the query yields no rows, so a non-null result means
            // a credit note with this number already exists and must be rejected.
            dbCmd.CommandText = "SELECT 1 As Record FROM AcCusCreditNoteM WHERE AcCusCreditNoteMID = @AcCusCreditNoteMID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter parAcCusCreditNoteMID = Db.CreateParam("AcCusCreditNoteMID", docHeader.AcCusCreditNoteMID);
            dbCmd.Parameters.Add(parAcCusCreditNoteMID);
            object oRecordExists = dbCmd.ExecuteScalar();

            if ((oRecordExists != null))
            {
                // The rule ignores the validated object and always adds a failure whose attempted
                // value is the note number and whose code is RecordExists. It only fires when
                // Validate runs, which happens after all header checks are recorded.
                customValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName(propName: "IsExists");
                    string errorMessage = string.Format(format: "Record already exists. Credit Note Number: {0}", arg0: docHeader.AcCusCreditNoteMID);
                    var failure = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusCreditNoteMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }

            dbCmd = Db.CreateCommand();
            // The location must exist. Besides this check, its row is the source of the company ID
            // that every later company-scoped lookup uses.
            dbCmd.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter parAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            dbCmd.Parameters.Add(parAcLocationID);
            oRecordExists = dbCmd.ExecuteScalar();

            if ((oRecordExists == null))
            {
                customValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName(propName: "IsExists");
                    string errorMessage = string.Format(format: "Location not exists. Location ID: {0}", arg0: docHeader.AcLocationID);
                    var failure = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusCreditNoteMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            dbCmd = Db.CreateCommand();
            // The customer must exist. Its row later supplies the term, the fallback salesman and
            // the currency, and the currency also filters the outstanding documents used for
            // knock-offs.
            dbCmd.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter parAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID);
            dbCmd.Parameters.Add(parAcCustomerID);
            oRecordExists = dbCmd.ExecuteScalar();

            if ((oRecordExists == null))
            {
                customValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName(propName: "IsExists");
                    string errorMessage = string.Format(format: "Customer not exists. Customer ID: {0}", arg0: docHeader.AcCustomerID);
                    var failure = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusCreditNoteMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            // Records whether the request named a salesman. When it did, the ID must exist in the
            // salesman table and is kept on the header; when it is null, no check runs and the
            // customer's own salesman is copied instead.
            bool IsSalesPersonValidationNeeded = false;

            if ((docHeader.AcSalesmanID == null))
            {
                IsSalesPersonValidationNeeded = false;
            }

            else
            {
                IsSalesPersonValidationNeeded = true;

                dbCmd = Db.CreateCommand();
                dbCmd.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                dbCmd.CommandType = CommandType.Text;
                IDbDataParameter parAcSalesmanID = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID);
                dbCmd.Parameters.Add(parAcSalesmanID);
                oRecordExists = dbCmd.ExecuteScalar();

                if ((oRecordExists == null))
                {
                    customValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName(propName: "IsExists");
                        string errorMessage = string.Format(format: "Salesman not exists. Salesman ID: {0}", arg0: docHeader.AcSalesmanID);
                        var failure = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusCreditNoteMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }

            // Runs all existence rules gathered so far. Any recorded problem throws here, so the
            // code after this point can assume the location and customer rows exist and that the
            // note number is unused.
            ipdValidationResult = customValidator.Validate(request.CustomerCreditNote);

            if (ipdValidationResult.IsValid == false)
            {
                throw ipdValidationResult.ToException();
            }

            #endregion validation

            #region default value

            // The company is taken from the location row, not from the request; every later
            // company setting, stock lookup, detail row and outstanding-document query uses this
            // value.
            IDbDataParameter dcAcCompanyIDCred = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);
            string strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID",
                new IDbDataParameter[] { dcAcCompanyIDCred });

            // The same label is written as both creator and last editor on the header, each detail
            // row and each knock-off row saved by this method.
            string strCreateBy = "WEB API";

            List<AcCompanySystemSetting> companySystemSetting = null;
            var dcAcCompanyID = Db.CreateParam("AcCompanyID", strAcCompanyID, dbType: DbType.String);
            // Only the first settings row is read below. Its accounts, department and job become
            // header defaults and per-line fallbacks, and its consolidation day count feeds the
            // e-invoice scheduling dates.
            companySystemSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, EInvoiceMYSConsolidateByDaysAfterMonth FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID",
                new IDbDataParameter[] { dcAcCompanyID });

            List<AcCustomer> customer = null;
            var dcAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, dbType: DbType.String);
            // Reads the customer's term, salesman and currency; since the customer was checked to
            // exist above, the first element is present.
            customer = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID",
                new IDbDataParameter[] { dcAcCustomerID });

            // Posting accounts, department and job come from company settings, not from the
            // request, so the request cannot choose them.
            docHeaderNew.AcAccountDepartmentID = companySystemSetting[0].AcAccountDepartmentID;
            docHeaderNew.AcAccountJobID = companySystemSetting[0].AcAccountJobID;
            docHeaderNew.AcCompanyID = strAcCompanyID;
            docHeaderNew.AccountNoDiscount = companySystemSetting[0].AccountNoSalesDiscount;
            docHeaderNew.AccountNoTax = companySystemSetting[0].AccountNoSalesTax;
            docHeaderNew.AccountNoTrade = companySystemSetting[0].AccountNoTradeDebtorControl;
            docHeaderNew.AcCountryID = "";
            // The customer's currency becomes the document currency, and the outstanding-document
            // listing below is filtered by it.
            docHeaderNew.AcCurrencyID = customer[0].AcCurrencyID;

            docHeaderNew.AcCusCreditNoteMID = docHeader.AcCusCreditNoteMID;
            docHeaderNew.AcCustomerID = docHeader.AcCustomerID;
            docHeaderNew.AcLocationID = docHeader.AcLocationID;
            // Keeps the requested salesman only when one was named and found; otherwise the
            // customer's default salesman is used.
            if (IsSalesPersonValidationNeeded)
            {
                docHeaderNew.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                docHeaderNew.AcSalesmanID = customer[0].AcSalesmanID;
            }
            docHeaderNew.AcTermID = customer[0].AcTermID;
            docHeaderNew.CreateBy = strCreateBy;
            docHeaderNew.CreateDate = DateTime.Now;
            // The exchange rate is fixed at 1, which is why every Local amount on the header and
            // lines below is a straight copy of the matching document amount.
            docHeaderNew.CurrencyRate = 1.000000000000000000000000000000M;
            // Header totals are sums over the request's detail rows. Example: two lines with total
            // prices 100.00 and 50.00 and a cent balance of -0.02 give a net amount of 150.00 and
            // a final amount of 149.98. The document-level discount is zero, so the net amount
            // equals the item total price. With no detail rows all three sums are zero.
            docHeaderNew.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            docHeaderNew.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            docHeaderNew.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            docHeaderNew.DocumentNetAmount = docHeaderNew.DocumentItemTotalPrice;
            docHeaderNew.DocumentCentBalance = docHeader.DocumentCentBalance;
            docHeaderNew.DocumentFinalAmount = docHeaderNew.DocumentNetAmount + docHeaderNew.DocumentCentBalance;
            // Only the date part is stored; any time sent with the document date is dropped.
            docHeaderNew.DocumentDate = docHeader.DocumentDate.Date;
            docHeaderNew.DocumentDiscountAmount = 0.000000000000000000000000000000M;
            docHeaderNew.DocumentDiscountType = "";
            // GST is switched off on this document and all GST amounts are zero, so every with-GST
            // and without-GST pair on the header holds the same value.
            docHeaderNew.DocumentItemDiscountAmountWithGST = docHeaderNew.DocumentItemDiscountTotal;
            docHeaderNew.DocumentItemDiscountAmountWithoutGST = docHeaderNew.DocumentItemDiscountTotal;
            docHeaderNew.DocumentItemGrossTotalWithGST = docHeaderNew.DocumentItemGrossTotal;
            docHeaderNew.DocumentItemGrossTotalWithoutGST = docHeaderNew.DocumentItemGrossTotal;
            docHeaderNew.DocumentItemGSTAmount = 0.000000000000000000000000000000M;
            docHeaderNew.DocumentItemLocalGSTAmount = 0.000000000000000000000000000000M;
            docHeaderNew.DocumentItemTotalPriceWithGST = docHeaderNew.DocumentItemTotalPrice;
            docHeaderNew.DocumentItemTotalPriceWithoutGST = docHeaderNew.DocumentItemTotalPrice;
            docHeaderNew.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            docHeaderNew.DocumentLocalDiscountAmount = 0.000000000000000000000000000000M;
            docHeaderNew.DocumentLocalFinalAmount = docHeaderNew.DocumentFinalAmount;
            docHeaderNew.DocumentLocalItemDiscountTotalWithGST = docHeaderNew.DocumentItemDiscountTotal;
            docHeaderNew.DocumentLocalItemDiscountTotalWithoutGST = docHeaderNew.DocumentItemDiscountTotal;
            docHeaderNew.DocumentLocalItemGrossTotal = docHeaderNew.DocumentItemGrossTotal;
            docHeaderNew.DocumentLocalItemGrossTotalWithGST = docHeaderNew.DocumentItemGrossTotal;
            docHeaderNew.DocumentLocalItemGrossTotalWithoutGST = docHeaderNew.DocumentItemGrossTotal;
            docHeaderNew.DocumentLocalItemTotalPrice = docHeaderNew.DocumentItemTotalPrice;
            docHeaderNew.DocumentLocalNetAmount = docHeaderNew.DocumentItemTotalPrice;
            docHeaderNew.DocumentNote = "";
            docHeaderNew.DocumentRemark = docHeader.DocumentRemark;
            docHeaderNew.DocumentYourReference = docHeader.DocumentYourReference;
            docHeaderNew.EditBy = strCreateBy;
            docHeaderNew.EditDate = DateTime.Now;
            docHeaderNew.ExportDeclarationNumber = "";
            docHeaderNew.ExtraRemark1 = docHeader.ExtraRemark1;
            docHeaderNew.ExtraRemark2 = docHeader.ExtraRemark2;
            docHeaderNew.ExtraRemark3 = docHeader.ExtraRemark3;
            docHeaderNew.ExtraRemark4 = docHeader.ExtraRemark4;
            // Fixed flags: not cancelled, GST, SLT and SVT disabled, and cent rounding on.
            docHeaderNew.IsCancel = "N";
            docHeaderNew.IsEnableGST = "N";
            docHeaderNew.IsEnableSLT = "N";
            docHeaderNew.IsEnableSVT = "N";
            docHeaderNew.IsRoundCent = "Y";
            docHeaderNew.RefDocumentNo = docHeader.RefDocumentNo;
            docHeaderNew.ShipToAddress1 = docHeader.ShipToAddress1;
            docHeaderNew.ShipToAddress2 = docHeader.ShipToAddress2;
            docHeaderNew.ShipToAddress3 = docHeader.ShipToAddress3;
            docHeaderNew.ShipToAddress4 = docHeader.ShipToAddress4;
            docHeaderNew.ShipToAttention = docHeader.ShipToAttention;
            docHeaderNew.ShipToContact1 = docHeader.ShipToContact1;
            docHeaderNew.ShipToContact2 = docHeader.ShipToContact2;
            docHeaderNew.ShipToFax = docHeader.ShipToFax;
            docHeaderNew.ShipToPhone1 = docHeader.ShipToPhone1;
            docHeaderNew.ShipToPhone2 = docHeader.ShipToPhone2;
            docHeaderNew.ShipToRemark = docHeader.ShipToRemark;
            docHeaderNew.ShipToShipVia = docHeader.ShipToShipVia;
            docHeaderNew.SSTExemptionCertNumber = "";
            docHeaderNew.Stamp = 0;

            #endregion default value

            #region default EInvoice

            EInvoiceMYSHelper EInvoiceMYSHelper = EInvoiceMYSHelper.GetInstance();

            // Whether e-invoicing applies depends on both the document date and the company. The
            // result is stored on the header as Y or N and decides whether the consolidation dates
            // below are filled.
            bool IsCompanyEnableEInvoiceMYS = EInvoiceMYSHelper.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, strAcCompanyID);
            EInvoiceMYSHelper.GetInstance().GetCompanySystemSetting(strAcCompanyID);
            // The company record supplies the whole supplier block. The customer record supplies
            // buyer defaults, the currency for the e-invoice, and the not-applicable flag used to
            // choose the document flow.
            AcCompany acCompany = EInvoiceMYSHelper.GetInstance().GetAcCompany(strAcCompanyID);
            AcCustomer acCustomer = EInvoiceMYSHelper.GetInstance().GetAcCustomer(docHeader.AcCustomerID);
            // Chooses where buyer e-invoice details come from: false takes them from the customer
            // record, true prefers values sent in the request and falls back to the customer
            // record one field at a time.
            bool IsUseTransactionBuyerElement = docHeader.IsUseTransactionBuyerElement;

            docHeaderNew.IsEnableEInvoiceMYS = EInvoiceMYSHelper.BooleanToStringYN(IsCompanyEnableEInvoiceMYS);
            docHeaderNew.IsConsolidatedEInvoice = "N";
            docHeaderNew.EInvoiceDocumentNumber_Consolidated = string.Empty;

            // A requested flow wins when it is one of the three known values, compared exactly
            // including case and spaces. Otherwise a customer flagged as not applicable gets Not
            // Applicable, and every other case becomes Ready to Submit. Example: a null flow for a
            // customer whose flag is N lands in the last branch with document type 02 and tax type
            // 06.
            if (docHeader.AcEInvoiceDocumentFlowID == "Open")
            {
                docHeaderNew.AcEInvoiceDocumentFlowID = "Open";
                docHeaderNew.AcEInvoiceDocumentTypeID = "02";
                docHeaderNew.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Ready to Submit")
            {
                docHeaderNew.AcEInvoiceDocumentFlowID = "Ready to Submit";
                docHeaderNew.AcEInvoiceDocumentTypeID = "02";
                docHeaderNew.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Not Applicable")
            {
                docHeaderNew.AcEInvoiceDocumentFlowID = "Not Applicable";
                docHeaderNew.AcEInvoiceDocumentTypeID = "NA";
                docHeaderNew.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else if (acCustomer.EInvoiceIsNotApplicable == "Y")
            {
                docHeaderNew.AcEInvoiceDocumentFlowID = "Not Applicable";
                docHeaderNew.AcEInvoiceDocumentTypeID = "NA";
                docHeaderNew.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else
            {
                docHeaderNew.AcEInvoiceDocumentFlowID = "Ready to Submit";
                docHeaderNew.AcEInvoiceDocumentTypeID = "02";
                docHeaderNew.AcEInvoiceItemTaxTypeID_Document = "06";
            }


            // Consolidation dates are filled only for e-invoice-enabled documents; otherwise those
            // three header fields keep whatever the new object starts with.
            if (IsCompanyEnableEInvoiceMYS)
            {
                DateTime dtDate = docHeader.DocumentDate.Date;
                // AddMonths clamps the day in shorter months, for example day 31 becomes the last
                // day of the next month, but only the year and month of the result are used, so
                // the clamping does not change the outcome.
                DateTime dtScheduledSubmitDateLast = dtDate.AddMonths(1);
                DateTime dtEffectiveDateFrom = new DateTime(dtScheduledSubmitDateLast.Year, dtScheduledSubmitDateLast.Month, 1);
                DateTime dtEffectiveDateTo = dtDate;

                // Example for a document on day 15 of month M with a setting of 7: the effective
                // start is day 1 of M+1, the first value is day 7 of M+1, and the second is day 1
                // plus 6 days, also day 7 of M+1. A setting of 0 gives day 1 minus 1 day, the last
                // day of M.
                DateTime dtScheduledSubmitDateFrom = new DateTime(dtEffectiveDateFrom.Year, dtEffectiveDateFrom.Month, 7);
                DateTime dtScheduledSubmitDateTo = dtEffectiveDateFrom.AddDays(companySystemSetting[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);

                // The header stores the document date as the eligible start, day 7 of the
                // following month as the eligible end, and the setting-based date as the scheduled
                // submit date.
                docHeaderNew.ConsolidatedEInvoiceEligibleSubmitDateFrom = dtEffectiveDateTo;
                docHeaderNew.ConsolidatedEInvoiceEligibleSubmitDateTo = dtScheduledSubmitDateFrom;
                docHeaderNew.ConsolidatedEInvoiceScheduledSubmitDate = dtScheduledSubmitDateTo;
            }

            // Supplier details are copied from the company record unchanged and in both buyer
            // modes; no placeholders are applied on this side.
            docHeaderNew.EInvoiceRegName_Supplier = acCompany.EInvoiceRegName;
            docHeaderNew.EInvoiceRegTIN_Supplier = acCompany.EInvoiceRegTIN;
            docHeaderNew.EInvoiceRegNumber_Supplier = acCompany.EInvoiceRegNumber;
            docHeaderNew.EInvoiceSupplierIsMalaysian = acCompany.EInvoiceIsMalaysian;
            docHeaderNew.EInvoiceSupplierRegType = acCompany.EInvoiceRegType;
            docHeaderNew.EInvoiceSupplierRegNumber_NRIC = acCompany.EInvoiceRegNumber_NRIC;
            docHeaderNew.EInvoiceSupplierRegNumber_PASSPORT = acCompany.EInvoiceRegNumber_PASSPORT;
            docHeaderNew.EInvoiceSupplierRegNumber_BRN = acCompany.EInvoiceRegNumber_BRN;
            docHeaderNew.EInvoiceSupplierRegNumber_ARMY = acCompany.EInvoiceRegNumber_ARMY;
            docHeaderNew.EInvoiceRegSSTNumber_Supplier = acCompany.EInvoiceRegSSTNumber;
            docHeaderNew.EInvoiceRegTourismTaxRegNumber_Supplier = acCompany.EInvoiceRegTourismTaxRegNumber;
            docHeaderNew.EInvoiceRegEmail_Supplier = acCompany.EInvoiceRegEmail;
            docHeaderNew.AcEInvoiceSupplierMSICID_Supplier = acCompany.AcEInvoiceSupplierMSICID;
            docHeaderNew.EInvoiceRegBusinessActivityDescription_Supplier = acCompany.EInvoiceRegBusinessActivityDescription;
            docHeaderNew.EInvoiceAddressLine0_Supplier = acCompany.EInvoiceAddressLine0;
            docHeaderNew.EInvoiceAddressLine1_Supplier = acCompany.EInvoiceAddressLine1;
            docHeaderNew.EInvoiceAddressLine2_Supplier = acCompany.EInvoiceAddressLine2;
            docHeaderNew.EInvoiceAddressPostalZone_Supplier = acCompany.EInvoiceAddressPostalZone;
            docHeaderNew.EInvoiceAddressCityName_Supplier = acCompany.EInvoiceAddressCityName;
            docHeaderNew.AcEInvoiceAddressStateID_Supplier = acCompany.AcEInvoiceAddressStateID;
            docHeaderNew.AcEInvoiceAddressCountryID_Supplier = acCompany.AcEInvoiceAddressCountryID;
            docHeaderNew.EInvoiceRegContactNumber_Supplier = acCompany.EInvoiceRegContactNumber;

            // Customer-record path. Empty values are replaced with fixed placeholders so the buyer
            // block is always filled: NA for the SST number, email, postal zone, city and contact
            // number, and fixed codes for the TIN, state and country. The name, the general
            // registration number, the nationality flag and the three address lines are copied
            // without placeholders.
            if (!IsUseTransactionBuyerElement)
            {
                docHeaderNew.EInvoiceRegName_Buyer = acCustomer.EInvoiceRegName;
                docHeaderNew.EInvoiceRegTIN_Buyer = acCustomer.EInvoiceRegTIN;

                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceRegTIN_Buyer))
                {
                    docHeaderNew.EInvoiceRegTIN_Buyer = "EI00000000010";
                }

                docHeaderNew.EInvoiceRegNumber_Buyer = acCustomer.EInvoiceRegNumber;
                docHeaderNew.EInvoiceBuyerIsMalaysian = acCustomer.EInvoiceIsMalaysian;
                docHeaderNew.EInvoiceBuyerRegType = acCustomer.EInvoiceRegType;

                // Only the number field matching the buyer's registration type is filled; if the
                // customer's type-specific field is empty, the general registration number is
                // used. Example: type BRN with an empty BRN field takes the general number. A type
                // other than NRIC, BRN, PASSPORT or ARMY leaves all four fields unset.
                if (docHeaderNew.EInvoiceBuyerRegType == "NRIC")
                {
                    docHeaderNew.EInvoiceBuyerRegNumber_NRIC = acCustomer.EInvoiceRegNumber_NRIC;

                    if (string.IsNullOrEmpty(docHeaderNew.EInvoiceBuyerRegNumber_NRIC))
                    {
                        docHeaderNew.EInvoiceBuyerRegNumber_NRIC = docHeaderNew.EInvoiceRegNumber_Buyer;
                    }
                }

                else if (docHeaderNew.EInvoiceBuyerRegType == "BRN")
                {
                    docHeaderNew.EInvoiceBuyerRegNumber_BRN = acCustomer.EInvoiceRegNumber_BRN;

                    if (string.IsNullOrEmpty(docHeaderNew.EInvoiceBuyerRegNumber_BRN))
                    {
                        docHeaderNew.EInvoiceBuyerRegNumber_BRN = docHeaderNew.EInvoiceRegNumber_Buyer;
                    }
                }

                else if (docHeaderNew.EInvoiceBuyerRegType == "PASSPORT")
                {
                    docHeaderNew.EInvoiceBuyerRegNumber_PASSPORT = acCustomer.EInvoiceRegNumber_PASSPORT;

                    if (string.IsNullOrEmpty(docHeaderNew.EInvoiceBuyerRegNumber_PASSPORT))
                    {
                        docHeaderNew.EInvoiceBuyerRegNumber_PASSPORT = docHeaderNew.EInvoiceRegNumber_Buyer;
                    }
                }

                else if (docHeaderNew.EInvoiceBuyerRegType == "ARMY")
                {
                    docHeaderNew.EInvoiceBuyerRegNumber_ARMY = acCustomer.EInvoiceRegNumber_ARMY;

                    if (string.IsNullOrEmpty(docHeaderNew.EInvoiceBuyerRegNumber_ARMY))
                    {
                        docHeaderNew.EInvoiceBuyerRegNumber_ARMY = docHeaderNew.EInvoiceRegNumber_Buyer;
                    }
                }

                docHeaderNew.EInvoiceRegSSTNumber_Buyer = acCustomer.EInvoiceRegSSTNumber;

                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceRegSSTNumber_Buyer))
                {
                    docHeaderNew.EInvoiceRegSSTNumber_Buyer = "NA";
                }

                docHeaderNew.EInvoiceRegEmail_Buyer = acCustomer.EInvoiceRegEmail;

                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceRegEmail_Buyer))
                {
                    docHeaderNew.EInvoiceRegEmail_Buyer = "NA";
                }

                docHeaderNew.EInvoiceAddressLine0_Buyer = acCustomer.EInvoiceAddressLine0;
                docHeaderNew.EInvoiceAddressLine1_Buyer = acCustomer.EInvoiceAddressLine1;
                docHeaderNew.EInvoiceAddressLine2_Buyer = acCustomer.EInvoiceAddressLine2;
                docHeaderNew.EInvoiceAddressPostalZone_Buyer = acCustomer.EInvoiceAddressPostalZone;

                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceAddressPostalZone_Buyer))
                {
                    docHeaderNew.EInvoiceAddressPostalZone_Buyer = "NA";
                }

                docHeaderNew.EInvoiceAddressCityName_Buyer = acCustomer.EInvoiceAddressCityName;

                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceAddressCityName_Buyer))
                {
                    docHeaderNew.EInvoiceAddressCityName_Buyer = "NA";
                }

                docHeaderNew.AcEInvoiceAddressStateID_Buyer = acCustomer.AcEInvoiceAddressStateID;

                if (string.IsNullOrEmpty(docHeaderNew.AcEInvoiceAddressStateID_Buyer))
                {
                    docHeaderNew.AcEInvoiceAddressStateID_Buyer = "17";
                }

                docHeaderNew.AcEInvoiceAddressCountryID_Buyer = acCustomer.AcEInvoiceAddressCountryID;

                if (string.IsNullOrEmpty(docHeaderNew.AcEInvoiceAddressCountryID_Buyer))
                {
                    docHeaderNew.AcEInvoiceAddressCountryID_Buyer = "MYS";
                }

                docHeaderNew.EInvoiceRegContactNumber_Buyer = acCustomer.EInvoiceRegContactNumber;

                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceRegContactNumber_Buyer))
                {
                    docHeaderNew.EInvoiceRegContactNumber_Buyer = "NA";
                }
            }

            else
            {
                // Request path. A field counts as supplied when it is non-null, even if empty; the
                // null check picks the request or the customer value, and a following empty check
                // applies the same placeholder as the other path. Example: a request TIN of "" is
                // taken over the customer's TIN and then replaced by the placeholder code.
                if (docHeader.EInvoiceRegName_Buyer != null)
                {
                    docHeaderNew.EInvoiceRegName_Buyer = docHeader.EInvoiceRegName_Buyer;
                }
                else
                {
                    docHeaderNew.EInvoiceRegName_Buyer = acCustomer.EInvoiceRegName;
                }

                if (docHeader.EInvoiceRegTIN_Buyer != null)
                {
                    docHeaderNew.EInvoiceRegTIN_Buyer = docHeader.EInvoiceRegTIN_Buyer;
                }
                else
                {
                    docHeaderNew.EInvoiceRegTIN_Buyer = acCustomer.EInvoiceRegTIN;
                }

                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceRegTIN_Buyer))
                {
                    docHeaderNew.EInvoiceRegTIN_Buyer = "EI00000000010";
                }

                if (docHeader.EInvoiceRegNumber_Buyer != null)
                {
                    docHeaderNew.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer;
                }
                else
                {
                    docHeaderNew.EInvoiceRegNumber_Buyer = acCustomer.EInvoiceRegNumber;
                }

                // Only this path defaults an empty nationality flag to Y and an empty registration
                // type to NRIC; the customer-record path copies both as they are.
                if (docHeader.EInvoiceBuyerIsMalaysian != null)
                {
                    docHeaderNew.EInvoiceBuyerIsMalaysian = docHeader.EInvoiceBuyerIsMalaysian;
                }
                else
                {
                    docHeaderNew.EInvoiceBuyerIsMalaysian = acCustomer.EInvoiceIsMalaysian;
                }

                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceBuyerIsMalaysian))
                {
                    docHeaderNew.EInvoiceBuyerIsMalaysian = "Y";
                }

                if (docHeader.EInvoiceBuyerRegType != null)
                {
                    docHeaderNew.EInvoiceBuyerRegType = docHeader.EInvoiceBuyerRegType;
                }
                else
                {
                    docHeaderNew.EInvoiceBuyerRegType = acCustomer.EInvoiceRegType;
                }

                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceBuyerRegType))
                {
                    docHeaderNew.EInvoiceBuyerRegType = "NRIC";
                }

                if (docHeader.EInvoiceRegNumber_Buyer != null)
                {
                    docHeaderNew.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer;
                }
                else
                {
                    docHeaderNew.EInvoiceRegNumber_Buyer = acCustomer.EInvoiceRegNumber;
                }

                // With the type settled, the general registration number is copied into the single
                // type-specific field that matches. Unlike the customer-record path, the
                // customer's own type-specific number is not consulted here.
                if (docHeaderNew.EInvoiceBuyerRegType == "NRIC")
                {
                    docHeaderNew.EInvoiceBuyerRegNumber_NRIC = docHeaderNew.EInvoiceRegNumber_Buyer;
                }

                else if (docHeaderNew.EInvoiceBuyerRegType == "BRN")
                {
                    docHeaderNew.EInvoiceBuyerRegNumber_BRN = docHeaderNew.EInvoiceRegNumber_Buyer;
                }

                else if (docHeaderNew.EInvoiceBuyerRegType == "PASSPORT")
                {
                    docHeaderNew.EInvoiceBuyerRegNumber_PASSPORT = docHeaderNew.EInvoiceRegNumber_Buyer;
                }

                else if (docHeaderNew.EInvoiceBuyerRegType == "ARMY")
                {
                    docHeaderNew.EInvoiceBuyerRegNumber_ARMY = docHeaderNew.EInvoiceRegNumber_Buyer;
                }

                if (docHeader.EInvoiceRegSSTNumber_Buyer != null)
                {
                    docHeaderNew.EInvoiceRegSSTNumber_Buyer = docHeader.EInvoiceRegSSTNumber_Buyer;
                }
                else
                {
                    docHeaderNew.EInvoiceRegSSTNumber_Buyer = acCustomer.EInvoiceRegSSTNumber;
                }

                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceRegSSTNumber_Buyer))
                {
                    docHeaderNew.EInvoiceRegSSTNumber_Buyer = "NA";
                }

                if (docHeader.EInvoiceRegEmail_Buyer != null)
                {
                    docHeaderNew.EInvoiceRegEmail_Buyer = docHeader.EInvoiceRegEmail_Buyer;
                }
                else
                {
                    docHeaderNew.EInvoiceRegEmail_Buyer = acCustomer.EInvoiceRegEmail;
                }

                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceRegEmail_Buyer))
                {
                    docHeaderNew.EInvoiceRegEmail_Buyer = "NA";
                }

                if (docHeader.EInvoiceAddressLine0_Buyer != null)
                {
                    docHeaderNew.EInvoiceAddressLine0_Buyer = docHeader.EInvoiceAddressLine0_Buyer;
                    docHeaderNew.EInvoiceAddressLine1_Buyer = docHeader.EInvoiceAddressLine1_Buyer;
                    docHeaderNew.EInvoiceAddressLine2_Buyer = docHeader.EInvoiceAddressLine2_Buyer;
                }
                else
                {
                    docHeaderNew.EInvoiceAddressLine0_Buyer = acCustomer.EInvoiceAddressLine0;
                    docHeaderNew.EInvoiceAddressLine1_Buyer = acCustomer.EInvoiceAddressLine1;
                    docHeaderNew.EInvoiceAddressLine2_Buyer = acCustomer.EInvoiceAddressLine2;
                }

                if (docHeader.EInvoiceAddressPostalZone_Buyer != null)
                {
                    docHeaderNew.EInvoiceAddressPostalZone_Buyer = docHeader.EInvoiceAddressPostalZone_Buyer;
                }
                else
                {
                    docHeaderNew.EInvoiceAddressPostalZone_Buyer = acCustomer.EInvoiceAddressPostalZone;
                }

                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceAddressPostalZone_Buyer))
                {
                    docHeaderNew.EInvoiceAddressPostalZone_Buyer = "NA";
                }

                if (docHeader.EInvoiceAddressCityName_Buyer != null)
                {
                    docHeaderNew.EInvoiceAddressCityName_Buyer = docHeader.EInvoiceAddressCityName_Buyer;
                }
                else
                {
                    docHeaderNew.EInvoiceAddressCityName_Buyer = acCustomer.EInvoiceAddressCityName;
                }

                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceAddressCityName_Buyer))
                {
                    docHeaderNew.EInvoiceAddressCityName_Buyer = "NA";
                }

                if (docHeader.AcEInvoiceAddressStateID_Buyer != null)
                {
                    docHeaderNew.AcEInvoiceAddressStateID_Buyer = docHeader.AcEInvoiceAddressStateID_Buyer;
                }
                else
                {
                    docHeaderNew.AcEInvoiceAddressStateID_Buyer = acCustomer.AcEInvoiceAddressStateID;
                }

                if (string.IsNullOrEmpty(docHeaderNew.AcEInvoiceAddressStateID_Buyer))
                {
                    docHeaderNew.AcEInvoiceAddressStateID_Buyer = "17";
                }

                if (docHeader.AcEInvoiceAddressCountryID_Buyer != null)
                {
                    docHeaderNew.AcEInvoiceAddressCountryID_Buyer = docHeader.AcEInvoiceAddressCountryID_Buyer;
                }
                else
                {
                    docHeaderNew.AcEInvoiceAddressCountryID_Buyer = acCustomer.AcEInvoiceAddressCountryID;
                }

                if (string.IsNullOrEmpty(docHeaderNew.AcEInvoiceAddressCountryID_Buyer))
                {
                    docHeaderNew.AcEInvoiceAddressCountryID_Buyer = "MYS";
                }

                if (docHeader.EInvoiceRegContactNumber_Buyer != null)
                {
                    docHeaderNew.EInvoiceRegContactNumber_Buyer = docHeader.EInvoiceRegContactNumber_Buyer;
                }
                else
                {
                    docHeaderNew.EInvoiceRegContactNumber_Buyer = acCustomer.EInvoiceRegContactNumber;
                }

                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceRegContactNumber_Buyer))
                {
                    docHeaderNew.EInvoiceRegContactNumber_Buyer = "NA";
                }
            }

            // The e-invoice version comes from the company's endpoint data when there is one, and
            // is 1.0 when there is none.
            MyInvoisEndpoints Endpoint = EInvoiceMYSHelper.GetInstance().InitEInvoiceData(strAcCompanyID);

            if (Endpoint != null)
            {
                docHeaderNew.EInvoiceVersion = Endpoint.EInvoiceVersion;
            }
            else
            {
                docHeaderNew.EInvoiceVersion = "1.0";
            }

            // The e-invoice document number is the credit note number. The original validation
            // UUID starts blank and is filled only in the type-02 block below.
            docHeaderNew.EInvoiceDocumentNumber = docHeaderNew.AcCusCreditNoteMID;
            docHeaderNew.EInvoiceValidationUUID_Original = string.Empty;
            docHeaderNew.EInvoiceCancelReason = string.Empty;
            docHeaderNew.EInvoiceDate = docHeader.DocumentDate.Date;
            // Combines the document date with the server's current time of day; a request handled
            // at 14:05 gives the document date at 14:05.
            docHeaderNew.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(DateTime.Now.TimeOfDay);
            docHeaderNew.EInvoiceIssuerDigitalSignature = string.Empty;

            // The e-invoice currency comes from the customer record fetched through the helper,
            // with a fixed rate of 1 matching the document rate.
            docHeaderNew.AcEInvoiceCurrencyID = acCustomer.AcCurrencyID;
            docHeaderNew.EInvoiceCurrencyRate = 1.000000000000000000000000000000M;
            docHeaderNew.AcEInvoiceBillingFrequencyID = null;
            docHeaderNew.EInvoiceBillingPeriodStartDate = null;
            docHeaderNew.EInvoiceBillingPeriodEndDate = null;
            // Keeps the document tax type non-null; the flow branches above set either a code or
            // an empty string.
            docHeaderNew.AcEInvoiceItemTaxTypeID_Document = docHeaderNew.AcEInvoiceItemTaxTypeID_Document ?? string.Empty;
            docHeaderNew.EInvoiceDocumentTaxAmountPerTaxType = 0.000000000000000000000000000000M;
            docHeaderNew.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0.000000000000000000000000000000M;
            docHeaderNew.EInvoiceDocumentTaxExemptionDetails = null;
            docHeaderNew.EInvoiceDocumentAmountExemptedFromTax = 0.000000000000000000000000000000M;
            // E-invoice totals mirror header amounts: with no document discount, total discount is
            // the item discount sum; excluding tax is the item total price; including tax equals
            // net since tax is zero; payable equals final. The cent balance therefore reaches only
            // the payable and rounding amounts. Example: net 150.00 and cent balance -0.02 give
            // including-tax 150.00 and payable 149.98.
            docHeaderNew.EInvoiceTotalDiscountValue = docHeaderNew.DocumentItemDiscountAmountWithoutGST + docHeaderNew.DocumentDiscountAmount;
            docHeaderNew.EInvoiceRoundingAmount = docHeaderNew.DocumentCentBalance;
            docHeaderNew.EInvoiceTotalFeeChargeAmount = 0.000000000000000000000000000000M;
            docHeaderNew.EInvoiceTotalTaxAmount = docHeaderNew.DocumentItemGSTAmount;
            docHeaderNew.EInvoiceTotalNetAmount = docHeaderNew.DocumentNetAmount;
            docHeaderNew.EInvoiceTotalExcludingTax = docHeaderNew.DocumentItemTotalPriceWithoutGST - docHeaderNew.DocumentDiscountAmount;
            docHeaderNew.EInvoiceTotalIncludingTax = docHeaderNew.DocumentNetAmount;
            docHeaderNew.EInvoiceTotalPayableAmount = docHeaderNew.DocumentFinalAmount;
            docHeaderNew.AcEInvoicePaymentModeID = null;
            docHeaderNew.EInvoiceSupplierBankAccountNumber = null;
            docHeaderNew.EInvoicePaymentTerms = null;
            docHeaderNew.EInvoicePrePaymentAmount = 0.000000000000000000000000000000M;
            docHeaderNew.EInvoicePrePaymentDate = null;
            docHeaderNew.EInvoicePrePaymentDateTime = null;
            docHeaderNew.EInvoicePrePaymentReferenceNumber = null;
            docHeaderNew.EInvoiceBillReferenceNumber = null;
            // No separate shipping recipient is recorded: billing is marked the same as shipping,
            // and the recipient fields are null apart from fixed nationality and registration-type
            // defaults.
            docHeaderNew.EInvoiceIsShippingRecipientApplicable = "N";
            docHeaderNew.EInvoiceIsBillingSameAsShipping = "Y";
            docHeaderNew.EInvoiceShippingRecipientName = null;
            docHeaderNew.EInvoiceShippingRecipientAddressLine0 = null;
            docHeaderNew.EInvoiceShippingRecipientAddressLine1 = null;
            docHeaderNew.EInvoiceShippingRecipientAddressLine2 = null;
            docHeaderNew.EInvoiceShippingRecipientAddressPostalZone = null;
            docHeaderNew.EInvoiceShippingRecipientAddressCityName = null;
            docHeaderNew.AcEInvoiceAddressStateID_ShippingRecipient = null;
            docHeaderNew.AcEInvoiceAddressCountryID_ShippingRecipient = null;
            docHeaderNew.EInvoiceShippingRecipientTIN = null;
            docHeaderNew.EInvoiceShippingRecipientRegNumber = null;
            docHeaderNew.EInvoiceShippingRecipientIsMalaysian = "Y";
            docHeaderNew.EInvoiceShippingRecipientRegType = "BRN";
            docHeaderNew.EInvoiceShippingRecipientRegNumber_NRIC = null;
            docHeaderNew.EInvoiceShippingRecipientRegNumber_PASSPORT = null;
            docHeaderNew.EInvoiceShippingRecipientRegNumber_BRN = null;
            docHeaderNew.EInvoiceShippingRecipientRegNumber_ARMY = null;
            docHeaderNew.EInvoiceCustomsFormReferenceNumber = null;
            docHeaderNew.EInvoiceIncoterms = null;
            docHeaderNew.EInvoiceFreeTradeAgreement = null;
            docHeaderNew.EInvoiceAuthorisationNumberForCertifiedExporter = null;
            docHeaderNew.EInvoiceCustomsFormNo2ReferenceNumber = null;
            docHeaderNew.EInvoiceAdditionalDiscountAmount = 0.000000000000000000000000000000M;
            docHeaderNew.EInvoiceAdditionalFeeAmount = 0.000000000000000000000000000000M;
            docHeaderNew.EInvoiceOtherChargesIsEnabled = "N";
            docHeaderNew.EInvoiceOtherChargesAmount = 0.000000000000000000000000000000M;
            docHeaderNew.EInvoiceOtherChargesReason = null;

            // Type 02 is set by the Open and Ready to Submit flows. Only one knock-off row with a
            // positive applied amount is allowed: rows applying 100 and 0 pass, rows applying 100
            // and 20 add a failure. The rule is only recorded here and is raised by the next
            // Validate call further down.
            if (docHeaderNew.AcEInvoiceDocumentTypeID == "02")
            {
                if (docKnockOffDetails.Where(d => d.ItemCurrencyAppliedAmount > 0).ToList().Count > 1)
                {
                    customValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName(propName: "MatchDocumentNo");
                        string errorMessage = string.Format(format: "E-Invoice Credit Note document only allowed 1 matching document");
                        var failure = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusCreditNoteMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                // The header's match reference and match number come only from the first detail
                // row as sent, before the loop below turns its nulls into defaults; the same type
                // and number are used to look up the original e-invoice validation UUID.
                docHeaderNew.EInvoiceMatchType = docDetails[0].MatchType;
                docHeaderNew.EInvoiceMatchDocumentNo = docDetails[0].MatchDocumentNo;
                docHeaderNew.EInvoiceMatchReferenceNumber = docDetails[0].MatchDocumentNo;

                docHeaderNew.EInvoiceValidationUUID_Original =
                    EInvoiceMYSHelper.GetInstance().GetEInvoiceValidationUUID_ByDocumentNumber(
                                        docDetails[0].MatchType,
                                        docDetails[0].MatchDocumentNo);
            }

            #endregion default EInvoice

            // Each request line is checked and converted in order. Rules added for one line stay
            // in the validator, and the Validate call at the end of each pass throws on the first
            // line with a problem, before later lines are looked at.
            foreach (var detRow in docDetails)
            {
                // Nulls become N and empty strings so the Y/N check and the match lookup below
                // never see null.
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

                IList<Acvw_AcStockCompany> stockDetail = new List<Acvw_AcStockCompany>();
                // A line with both stock ID and UOM empty skips the lookup and gets one blank
                // stock record, so the existence check passes and the later reads of the first
                // element have a row. A line with only one of the two empty still goes through the
                // lookup.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    var _stockDetail = new Acvw_AcStockCompany();
                    stockDetail.Add(_stockDetail);
                }

                else
                {
                    IDbDataParameter dcAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                    IDbDataParameter dcAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);
                    // The stock lookup is scoped by company, stock ID and UOM. A miss returns an
                    // empty list, which adds the Stock not exists rule below.
                    stockDetail = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID",
                        new IDbDataParameter[] { dcAcCompanyID, dcAcStockID, dcAcStockUOMID });
                }
                if (stockDetail.Count == 0)
                {
                    customValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName(propName: "IsExists");
                        string errorMessage = string.Format(format: "Stock not exists. Stock ID: {0}; UOM ID {1}", arg0: detRow.AcStockID, arg1: detRow.AcStockUOMID);
                        var failure = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusCreditNoteMID, "RecordNotExists");

                        context.AddFailure(failure);
                    });
                }

                // Because null was turned into N above, this branch is skipped only when the
                // request sent an empty string. Values other than Y or N fail; N needs no match
                // check.
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    if (detRow.MatchIsActive != "Y" && detRow.MatchIsActive != "N")
                    {
                        customValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName(propName: "MatchIsActive");
                            string errorMessage = string.Format(format: "MatchIsActive value provided must be Y/N. Stock ID: {0}; UOM ID {1}",
                            arg0: detRow.AcStockID, arg1: detRow.AcStockUOMID);
                            var failure = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusCreditNoteMID, "Invalid_YN");

                            context.AddFailure(failure);
                        });
                    }

                    else if (detRow.MatchIsActive == "Y")
                    {
                        // The match balance comes from the procedure's first row. Example: a
                        // balance of 3.0000 against a line quantity of 5.0000 adds an overmatch
                        // failure, while a quantity of 3.0000 passes. No row at all reports the
                        // match document as missing.
                        var docStockMatchInfo = Db.SqlList<DocumentStockMatchInfo>("EXEC dbo.pfGetDocumentStockMatchInfo @MatchType, @MatchDocumentNo, @MatchItemNo", new
                        {
                            MatchType = detRow.MatchType,
                            MatchDocumentNo = detRow.MatchDocumentNo,
                            MatchItemNo = detRow.MatchItemNo
                        });

                        if (docStockMatchInfo.Count > 0)
                        {
                            if (docStockMatchInfo[0].ItemBalanceQuantity < detRow.ItemQuantity)
                            {
                                customValidator.RuleFor(r => r).Custom((r, context) =>
                                {
                                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName(propName: "QuantityOvermatched");
                                    string errorMessage = string.Format(format:
                                        "Quantity overmatched. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}; Quantity Available for Matching: {3:n4}",
                                        arg0: detRow.AcStockID,
                                        arg1: detRow.AcStockUOMID,
                                        arg2: detRow.ItemQuantity,
                                        arg3: docStockMatchInfo[0].ItemBalanceQuantity);
                                    var failure = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusCreditNoteMID, "QuantityOvermatched");

                                    context.AddFailure(failure);
                                });
                            }
                        }

                        else
                        {
                            customValidator.RuleFor(r => r).Custom((r, context) =>
                            {
                                var propertyName = context.ParentContext.PropertyChain.BuildPropertyName(propName: "MatchInfoNotFound");
                                string errorMessage = string.Format(format: "Match document not exists. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}. Match Document Type: {3}; Match Document Number {4}", arg0: detRow.AcStockID, arg1: detRow.AcStockUOMID, arg2: detRow.ItemQuantity, arg3: detRow.MatchType, arg4: detRow.MatchDocumentNo);
                                var failure = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusCreditNoteMID, "RecordNotExists");

                                context.AddFailure(failure);
                            });
                        }
                    }
                }

                // Re-runs every rule gathered so far, including the header-level type-02 rule, so
                // a failure from an earlier stage can surface while the first line is being
                // processed.
                ipdValidationResult = customValidator.Validate(request.CustomerCreditNote);

                if (ipdValidationResult.IsValid == false)
                {
                    throw ipdValidationResult.ToException();
                }

                // Each saved line gets a fresh GUID as its key; the request's item number is used
                // both as the line number and as its display order.
                var docDetailsNewNew = new AcCusCreditNoteD();
                docDetailsNewNew.AcCusCreditNoteDID = Guid.NewGuid().ToString();
                docDetailsNewNew.AcCusCreditNoteMID = docHeader.AcCusCreditNoteMID;
                docDetailsNewNew.ItemNo = detRow.ItemNo;
                docDetailsNewNew.ItemDisplaySeq = detRow.ItemNo;
                docDetailsNewNew.AcCompanyID = strAcCompanyID;
                docDetailsNewNew.AcStockID = detRow.AcStockID;
                docDetailsNewNew.AcStockUOMID = detRow.AcStockUOMID;
                docDetailsNewNew.ItemUnitPrice = detRow.ItemUnitPrice;
                docDetailsNewNew.ItemQuantity = detRow.ItemQuantity;
                docDetailsNewNew.ItemGrossTotal = detRow.ItemGrossTotal;
                docDetailsNewNew.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                docDetailsNewNew.ItemDiscountAmount = detRow.ItemDiscountAmount;
                docDetailsNewNew.ItemTotalPrice = detRow.ItemTotalPrice;
                docDetailsNewNew.ItemCurrencyRate = 1.000000000000000000000000000000M;
                docDetailsNewNew.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                docDetailsNewNew.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                docDetailsNewNew.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                docDetailsNewNew.ItemRemark1 = detRow.ItemRemark1;
                docDetailsNewNew.ItemRemark2 = "";
                // Match fields get defaults here and are then overwritten below from the
                // normalized request values.
                docDetailsNewNew.MatchIsActive = "N";
                docDetailsNewNew.MatchType = "";
                docDetailsNewNew.MatchDocumentNo = "";
                docDetailsNewNew.MatchItemNo = 0;
                docDetailsNewNew.CreateBy = strCreateBy;
                docDetailsNewNew.CreateDate = DateTime.Now;
                docDetailsNewNew.EditBy = strCreateBy;
                docDetailsNewNew.EditDate = DateTime.Now;
                docDetailsNewNew.Stamp = 0;
                docDetailsNewNew.AcTaxID = "";
                // Lines are marked GST-inclusive with a zero GST rate, so every with-GST,
                // without-GST and local variant below equals the plain request amount.
                docDetailsNewNew.ItemIsGSTInclusive = "Y";
                docDetailsNewNew.ItemIsCapitalGoods = "N";
                docDetailsNewNew.ItemGSTPercent = 0.000000000000000000000000000000M;

                docDetailsNewNew.ItemUnitPriceInput = detRow.ItemUnitPrice;
                docDetailsNewNew.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                docDetailsNewNew.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                docDetailsNewNew.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                docDetailsNewNew.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                docDetailsNewNew.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                docDetailsNewNew.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                docDetailsNewNew.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                docDetailsNewNew.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                docDetailsNewNew.ItemGSTAmount = 0.000000000000000000000000000000M;
                docDetailsNewNew.ItemLocalGSTAmount = 0.000000000000000000000000000000M;
                docDetailsNewNew.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                docDetailsNewNew.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                docDetailsNewNew.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                docDetailsNewNew.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                docDetailsNewNew.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                docDetailsNewNew.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                // A return account on the stock record takes priority over the company's
                // sales-return account. The blank record used for non-stock lines gets the company
                // account unless that record carries a value.
                if (!string.IsNullOrEmpty(stockDetail[0].AccountNoSalesReturn))
                {
                    docDetailsNewNew.AccountNoItem = stockDetail[0].AccountNoSalesReturn;
                }

                else
                {
                    docDetailsNewNew.AccountNoItem = companySystemSetting[0].AccountNoSalesReturn;
                }

                docDetailsNewNew.AccountNoGST = companySystemSetting[0].AccountNoGSTOutputControl;
                docDetailsNewNew.AcAccountDepartmentID = companySystemSetting[0].AcAccountDepartmentID;
                docDetailsNewNew.AcAccountJobID = companySystemSetting[0].AcAccountJobID;
                docDetailsNewNew.AcTariffID = "";
                // The barcode comes from the stock record; for non-stock lines it is whatever the
                // blank record holds.
                docDetailsNewNew.StockBarcode = stockDetail[0].StockBarcode;
                docDetailsNewNew.ItemRemark3 = "";

                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    docDetailsNewNew.MatchIsActive = detRow.MatchIsActive;
                }

                else
                {
                    docDetailsNewNew.MatchIsActive = "N";
                }

                if (!string.IsNullOrEmpty(detRow.MatchType))
                {
                    docDetailsNewNew.MatchType = detRow.MatchType;
                }

                else
                {
                    docDetailsNewNew.MatchType = "";
                }

                if (!string.IsNullOrEmpty(detRow.MatchDocumentNo))
                {
                    docDetailsNewNew.MatchDocumentNo = detRow.MatchDocumentNo;
                }

                else
                {
                    docDetailsNewNew.MatchDocumentNo = "";
                }

                // The match line number is copied as given, with no default applied.
                docDetailsNewNew.MatchItemNo = detRow.MatchItemNo;

                string strItemDescription = detRow.ItemRemark1;
                // Example: a 350-character remark keeps its first 300 characters for the e-invoice
                // description, while the full text still goes into the remark field.
                docDetailsNewNew.EInvoiceItemDescription = strItemDescription.Length <= 300 ? strItemDescription : strItemDescription.Substring(0, 300); // Maximum 300 characters
                docDetailsNewNew.EInvoiceItemUnitPrice = docDetailsNewNew.ItemUnitPriceWithoutGST;
                docDetailsNewNew.EInvoiceItemTaxRate = 0.000000000000000000000000000000M;
                docDetailsNewNew.EInvoiceItemTaxAmount = 0.000000000000000000000000000000M;
                docDetailsNewNew.EInvoiceItemSubTotal = docDetailsNewNew.ItemGrossTotalWithoutGST;
                docDetailsNewNew.EInvoiceItemTotalExcludingTax = docDetailsNewNew.ItemTotalPriceWithoutGST;
                docDetailsNewNew.EInvoiceItemQuantity = detRow.ItemQuantity;

                string strItemMeasurement = detRow.AcStockUOMID;
                // Example: a UOM of PIECES becomes PIECE in the e-invoice measurement, while the
                // line keeps the full UOM.
                docDetailsNewNew.EInvoiceItemMeasurement = strItemMeasurement.Length <= 5 ? strItemMeasurement : strItemMeasurement.Substring(0, 5); // Maximum 5 characters
                docDetailsNewNew.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;

                // The e-invoice tax type and classification are taken per line from the stock
                // record, not from the header.
                docDetailsNewNew.AcEInvoiceItemTaxTypeID = stockDetail[0].AcEInvoiceItemTaxTypeID;
                docDetailsNewNew.AcEInvoiceItemClassificationID = stockDetail[0].AcEInvoiceItemClassificationID;

                // Lines are only collected here; nothing is written until the transaction below.
                docDetailsNew.Add(docDetailsNewNew);
            }

            #region knockOff

            //Get List of outstanding document
            var listOutstandingDocument = Db.SqlList<pfapi70060GetCustomerOutstandingDocumentListing>(
                "EXEC dbo.pfapi70060GetCustomerOutstandingDocumentListing @AcCustomerID, @AcCurrencyID, @strAcCompanyID",
                new
                {
                    AcCustomerID = docHeaderNew.AcCustomerID,
                    AcCurrencyID = docHeaderNew.AcCurrencyID,
                    strAcCompanyID = strAcCompanyID
                });

            // Outstanding documents are fetched once for the customer, the header currency and the
            // company. Each knock-off row must match one of them by both match type and document
            // number; when several match, the first is used.
            foreach (var detRow in docKnockOffDetails)
            {
                var matchDoc = listOutstandingDocument.Where(x => x.MatchDocumentNo == detRow.MatchDocumentNo
                                        && x.MatchType == detRow.MatchType).FirstOrDefault();

                // A missing match records a failure that the Validate call below throws, so the
                // row-building code after it never reads a null match.
                if (matchDoc == null)
                {
                    customValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName(propName: "MatchDocumentNo");
                        string errorMessage = string.Format(format: "Outstanding document number not exists. Match Type: {0}; Match Doucment Number: {1}",
                        arg0: detRow.MatchType,
                        arg1: detRow.MatchDocumentNo);
                        var failure = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusCreditNoteMID, "MatchDocumentNotExists");

                        context.AddFailure(failure);
                    });
                }

                else
                {
                    // The applied amount may equal the document's balance amount but not exceed
                    // it. With a balance of 500, applying 500 passes and applying 500.01 fails.
                    if (detRow.ItemCurrencyAppliedAmount > matchDoc.ItemCurrencyBalanceAmount)
                    {
                        customValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName(propName: "ItemCurrencyAppliedAmount");
                            string errorMessage = string.Format(format: "Applied amount shouldn't greater than outstanding amount. Match Type: {0}; Match Doucment Number: {1}; Balance Amount: {2:n2}",
                            arg0: detRow.MatchType,
                            arg1: detRow.MatchDocumentNo,
                            arg2: matchDoc.ItemCurrencyBalanceAmount);
                            var failure = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusCreditNoteMID, "AppliedAmountViolation");

                            context.AddFailure(failure);
                        });
                    }


                    // The amount sent must equal the stored document amount exactly; any
                    // difference, such as 1000.00 sent against 1000.50 stored, is reported as
                    // outdated data so the caller reloads and resends.
                    if (detRow.ItemCurrencyAmount != matchDoc.ItemCurrencyAmount)
                    {
                        customValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName(propName: "ItemCurrencyAmount");
                            string errorMessage = string.Format(format: "Outdated data for ItemCurrencyAmount. Please refresh and submit again. Match Type: {0}; Match Doucment Number: {1}; Item Amount: {2:n2}; Updated Item Amount: {3:n2}",
                            arg0: detRow.MatchType,
                            arg1: detRow.MatchDocumentNo,
                            arg2: detRow.ItemCurrencyAmount,
                            arg3: matchDoc.ItemCurrencyAmount);
                            var failure = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusCreditNoteMID, "OutdatedData");

                            context.AddFailure(failure);
                        });
                    }
                }

                // Re-runs all rules so far; the first knock-off row with a problem throws, and
                // later rows are not checked.
                ipdValidationResult = customValidator.Validate(request.CustomerCreditNote);

                if (ipdValidationResult.IsValid == false)
                {
                    throw ipdValidationResult.ToException();
                }

                // Reaching here means the match was found, because a null match always adds a
                // failing rule that the Validate call above throws on.
                var docKnockOffDetailsNewNew = new AcCusCreditNoteAs();
                docKnockOffDetailsNewNew.AcCusCreditNoteAsID = Guid.NewGuid().ToString();
                docKnockOffDetailsNewNew.AcCusCreditNoteMID = docHeader.AcCusCreditNoteMID;
                docKnockOffDetailsNewNew.ItemNo = detRow.ItemNo;
                docKnockOffDetailsNewNew.ItemDisplaySeq = detRow.ItemNo;
                docKnockOffDetailsNewNew.MatchType = detRow.MatchType;
                docKnockOffDetailsNewNew.MatchDocumentNo = detRow.MatchDocumentNo;
                docKnockOffDetailsNewNew.MatchDocumentDate = matchDoc.MatchDocumentDate;
                docKnockOffDetailsNewNew.AcTermID = matchDoc.AcTermID;
                docKnockOffDetailsNewNew.ItemRemark1 = detRow.ItemRemark1;
                docKnockOffDetailsNewNew.ItemRemark2 = "";
                docKnockOffDetailsNewNew.CreateBy = strCreateBy;
                docKnockOffDetailsNewNew.CreateDate = DateTime.Now;
                docKnockOffDetailsNewNew.EditBy = strCreateBy;
                docKnockOffDetailsNewNew.EditDate = DateTime.Now;
                docKnockOffDetailsNewNew.Stamp = 0;
                docKnockOffDetailsNewNew.ItemCurrencyRate = 1.000000000000000000000000000000M;
                docKnockOffDetailsNewNew.ItemCurrencyAmount = matchDoc.ItemCurrencyAmount;
                docKnockOffDetailsNewNew.ItemCurrencyAppliedAmount = detRow.ItemCurrencyAppliedAmount;
                // The balance is the document amount minus this application. Example: an amount of
                // 1000.00 with 300.00 applied stores a balance of 700.00.
                docKnockOffDetailsNewNew.ItemCurrencyBalanceAmount = matchDoc.ItemCurrencyAmount - detRow.ItemCurrencyAppliedAmount;
                docKnockOffDetailsNewNew.ItemExchangeGainAmount = 0.000000000000000000000000000000M;
                docKnockOffDetailsNewNew.ItemExchangeLossAmount = 0.000000000000000000000000000000M;
                docKnockOffDetailsNewNew.ItemExchangeGainLossAmount = 0.000000000000000000000000000000M;
                docKnockOffDetailsNewNew.AcTaxIDRealizedGainLoss = "";
                docKnockOffDetailsNewNew.MatchDocumentCurrencyRate = matchDoc.MatchDocumentCurrencyRate;
                docKnockOffDetailsNewNew.AcCustomerID = matchDoc.AcCustomerID;
                docKnockOffDetailsNewNew.MatchDocumentAcLocationID = matchDoc.MatchDocumentAcLocationID;
                // The amount copied from the request equals the stored document amount, since the
                // exact-match check above rejects any difference.
                docKnockOffDetailsNewNew.ItemAmount = detRow.ItemCurrencyAmount;
                docKnockOffDetailsNewNew.ItemAppliedAmount = detRow.ItemCurrencyAppliedAmount;
                docKnockOffDetailsNewNew.ItemBalanceAmount = docKnockOffDetailsNewNew.ItemCurrencyBalanceAmount;

                docKnockOffDetailsNew.Add(docKnockOffDetailsNewNew);
            }

            // The applied total starts at zero and becomes the sum of the knock-off rows when
            // there are any.
            docHeaderNew.DocumentItemCurrencyAppliedAmount = 0.000000000000000000000000000000M;

            if (docKnockOffDetailsNew.Count > 0)
            {
                docHeaderNew.DocumentItemCurrencyAppliedAmount = docKnockOffDetailsNew.Sum(item => item.ItemCurrencyAppliedAmount);
            }

            // Example: a final amount of 149.98 with 100.00 applied across knock-offs leaves 49.98
            // unapplied.
            docHeaderNew.DocumentUnappliedCurrencyAmount = docHeaderNew.DocumentFinalAmount - docHeaderNew.DocumentItemCurrencyAppliedAmount;

            // With a rate of 1 the local applied and unapplied amounts are straight copies of the
            // currency amounts.
            docHeaderNew.DocumentItemAppliedAmount = docHeaderNew.DocumentItemCurrencyAppliedAmount;
            docHeaderNew.DocumentUnappliedAmount = docHeaderNew.DocumentUnappliedCurrencyAmount;

            #endregion knockOff

            // The header, lines and knock-offs are written in one transaction, so either all of
            // them are stored or none are. OrmLite's Save inserts a row whose primary key is not
            // yet present, and the checks above confirmed the note number is new.
            IDbTransaction dbTrans = Db.OpenTransaction();
            try
            {
                Db.Save(docHeaderNew);

                foreach (AcCusCreditNoteD detRow in docDetailsNew)
                {
                    Db.Save(detRow);
                }
                foreach (AcCusCreditNoteAs detRow1 in docKnockOffDetailsNew)
                {
                    Db.Save(detRow1);
                }

                dbTrans.Commit();
            }
            catch (Exception ex)
            {
                // After rolling back, a rule that always fails is added and the validator is
                // re-run. Every earlier rule already passed, so this re-run reports only the save
                // error and always throws, which means posting never runs after a failed save.
                dbTrans.Rollback();

                customValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName(propName: "DocumentSaving");
                    // The message puts a blank line between the document number and the exception
                    // text.
                    string errorMessage = string.Format(format: "Document failed to save. Document Number: {0}{1}{1}{2}",
                    arg0: docHeader.AcCusCreditNoteMID,
                    arg1: System.Environment.NewLine,
                    arg2: ex.Message);
                    var failure = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusCreditNoteMID, "DocumentSaving");

                    context.AddFailure(failure);
                });

                ipdValidationResult = customValidator.Validate(request.CustomerCreditNote);

                if (ipdValidationResult.IsValid == false)
                {
                    throw ipdValidationResult.ToException();
                }
            }

            // Holds the name of the posting step in progress, so a failure message can say which
            // step stopped.
            string strPostingSteps = "";
            try
            {
                //Posting
                strPostingSteps = "Posting State";
                IDbCommand dbCmd2 = Db.CreateCommand();
                // The procedures run in a fixed order on the committed document: state reset,
                // matching, statement, e-invoice, GST, account, member point, stock and automatic
                // BOM. They run after the commit and outside the transaction, so a failure stops
                // the remaining steps and is reported with the step name, while the saved rows
                // stay in place.
                dbCmd2.CommandText = "EXEC dbo.pfPostCusCreditNotePostingState @DocumentNumber, 'RESET'";
                dbCmd2.CommandType = CommandType.Text;
                dbCmd2.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusCreditNoteMID));
                dbCmd2.ExecNonQuery();

                strPostingSteps = "Posting Matching";
                dbCmd2 = Db.CreateCommand();
                dbCmd2.CommandText = "EXEC dbo.pfPostCusCreditNoteMatching @DocumentNumber";
                dbCmd2.CommandType = CommandType.Text;
                dbCmd2.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusCreditNoteMID));
                dbCmd2.ExecNonQuery();

                strPostingSteps = "Posting Statement";
                dbCmd2 = Db.CreateCommand();
                dbCmd2.CommandText = "EXEC dbo.pfPostCusCreditNoteToStatement @DocumentNumber";
                dbCmd2.CommandType = CommandType.Text;
                dbCmd2.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusCreditNoteMID));
                dbCmd2.ExecNonQuery();

                strPostingSteps = "Posting EInvoice";
                dbCmd2 = Db.CreateCommand();
                dbCmd2.CommandText = "EXEC dbo.pfPostCusCreditNoteEInvoice @DocumentNumber";
                dbCmd2.CommandType = CommandType.Text;
                dbCmd2.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusCreditNoteMID));
                dbCmd2.ExecuteNonQuery();

                strPostingSteps = "Posting GST";
                dbCmd2 = Db.CreateCommand();
                dbCmd2.CommandText = "EXEC dbo.pfPostCusCreditNoteGST @DocumentNumber";
                dbCmd2.CommandType = CommandType.Text;
                dbCmd2.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusCreditNoteMID));
                dbCmd2.ExecNonQuery();

                strPostingSteps = "Posting Account";
                dbCmd2 = Db.CreateCommand();
                dbCmd2.CommandText = "EXEC dbo.pfPostCusCreditNoteAccount @DocumentNumber";
                dbCmd2.CommandType = CommandType.Text;
                dbCmd2.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusCreditNoteMID));
                dbCmd2.ExecNonQuery();

                strPostingSteps = "Posting Member Point";
                dbCmd2 = Db.CreateCommand();
                dbCmd2.CommandText = "EXEC dbo.pfPostCusCreditNoteMemberPoint @DocumentNumber";
                dbCmd2.CommandType = CommandType.Text;
                dbCmd2.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusCreditNoteMID));
                dbCmd2.ExecNonQuery();

                strPostingSteps = "Posting Stock";
                dbCmd2 = Db.CreateCommand();
                dbCmd2.CommandText = "EXEC dbo.pfPostCusCreditNoteStock @DocumentNumber";
                dbCmd2.CommandType = CommandType.Text;
                dbCmd2.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusCreditNoteMID));
                dbCmd2.ExecNonQuery();

                strPostingSteps = "Posting Stock AUTO BOM";
                dbCmd2 = Db.CreateCommand();
                dbCmd2.CommandText = "EXEC dbo.pfPostCusCreditNoteStockAutoBOM @DocumentNumber";
                dbCmd2.CommandType = CommandType.Text;
                dbCmd2.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusCreditNoteMID));
                dbCmd2.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // Uses the same always-failing rule as the save handler, so any posting error is
                // turned into a validation exception naming the step and the note number.
                customValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName(propName: "DocumentPosting");
                    string errorMessage = string.Format(format: "Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}",
                    arg0: strPostingSteps,
                    arg1: docHeader.AcCusCreditNoteMID,
                    arg2: System.Environment.NewLine,
                    arg3: ex.Message);
                    var failure = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusCreditNoteMID, "DocumentPosting");

                    context.AddFailure(failure);
                });

                ipdValidationResult = customValidator.Validate(request.CustomerCreditNote);

                if (ipdValidationResult.IsValid == false)
                {
                    throw ipdValidationResult.ToException();
                }
            }

            // The response is read back from the database rather than built from the in-memory
            // rows, so it shows the values as stored after posting. Only the header and the lines
            // are set here, with lines sorted by item number.
            CustomerCreditNoteSimple newCustomerCNSimple = new CustomerCreditNoteSimple();
            newCustomerCNSimple.DocumentHeader = Db.Single<AcCusCreditNoteMSimple>(x => x.AcCusCreditNoteMID == docHeader.AcCusCreditNoteMID);
            newCustomerCNSimple.DocumentDetails = Db.Select<AcCusCreditNoteDSimple>(o => o.AcCusCreditNoteMID == docHeader.AcCusCreditNoteMID).OrderBy(p => p.ItemNo).ToList();

            var response = new CreateCustomerCreditNoteSimpleResponse();
            response.CustomerCreditNote = newCustomerCNSimple;

            return response;
        }
    }
}
