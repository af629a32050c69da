/*
 * Creates one customer refund note from an authenticated POST. The request's header, detail rows
 * and payment rows are mapped to simple types and checked against the master tables. They are then
 * expanded into full header, detail and payment records, with company settings, customer defaults
 * and e-invoice data from EInvoiceMYSHelper filling the fields the request leaves out. The records
 * are saved in one transaction, posted by a fixed chain of stored procedures, and read back as the
 * response. A single validator instance gathers the failures: a custom rule is added only when a
 * lookup fails, and the next Validate call turns it into a thrown exception. Because of this, the
 * code after each Validate can index lookup results without further checks.
 */
using SelreVik.ServiceInterface.lib.EInvoiceMYS;
using SelreVik.ServiceInterface.Helpers;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.Types.CustomerRefundNote;
using ServiceStack;
using ServiceStack.Auth;
using ServiceStack.Caching;
using ServiceStack.Data;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results; 
using ServiceStack.OrmLite;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every call needs an authenticated session. The Post handler also requires the permission
    /// named in its own attribute.
    /// </summary>
    [Authenticate]
    public class CustomerRefundNotesSimpleService : Service
    {
        const int PageCount = 20;

        /// <summary>
        /// Handles CreateCustomerRefundNoteSimple for callers holding the add permission for refund
        /// note transactions. It returns the note as stored after posting. On any failure it throws
        /// a validation exception instead, so a caller receives either a fully saved note or an
        /// error listing the failures found so far.
        /// </summary>
        [RequiredPermission("CustomerRefundNote-Transaction.ADD")]
        public object Post(CreateCustomerRefundNoteSimple request)
        {
            // Sets a 600-second timeout for the commands this connection runs from here on. That
            // covers the lookups, the transactional save and the posting procedures below.
            Db.SetCommandTimeout(600);

            // Maps the request's header, detail list and payment list into their simple types.
            // From here on the method reads docHeader, detRows and payRows instead of the request,
            // although the validators still run against request.CustomerRefundNote. Entries in
            // detRows are rewritten later with the resolved stock and UOM IDs.
            var docHeader = request.CustomerRefundNote.DocumentHeader.ConvertTo<AcCusRefundNoteMSimple>();
            var detRows = request.CustomerRefundNote.DocumentDetails.ConvertTo<List<AcCusRefundNoteDSimple>>();
            var payRows = request.CustomerRefundNote.DocumentPaymentDetails.ConvertTo<List<AcCusRefundNotePaySimple>>();

            // These three hold the records that are actually saved: one header, one detail per
            // detRows entry and one payment per payRows entry. They stay in memory until the save
            // step.
            var recHeader = new AcCusRefundNoteM();
            var recDetails = new List<AcCusRefundNoteD>();
            var recPaymentDetails = new List<AcCusRefundNotePay>();

            // Runs the add validator's own rules against the raw request before any database
            // query. A malformed request therefore fails with those messages, and none of the
            // lookups below run.
            var objValidatorHeader = new CustomerRefundNoteSimple_Add_Validator();
            ValidationResult resultHeader = new ValidationResult();
            resultHeader = objValidatorHeader.Validate(request.CustomerRefundNote);
            if (!resultHeader.IsValid)
            {
                throw resultHeader.ToException();
            }

            // Second validator that collects lookup failures. Each failed check below attaches a
            // custom rule that always adds its failure. Every Validate call re-runs all attached
            // rules, so once one is attached the next Validate throws. Rules are never removed,
            // but none survive long enough to matter, because each one ends the request at the
            // next Validate.
            CustomerRefundNoteSimpleValidator objValidator = new CustomerRefundNoteSimpleValidator();

            // Validate Doc Number Duplication
            IDbCommand cmd = Db.CreateCommand();
            // Checks that the note number is free. SELECT 1 returns a row only when the ID is
            // already in use, and ExecuteScalar gives null when no row comes back, so a non-null
            // result means a duplicate.
            cmd.CommandText = "SELECT 1 As Record FROM AcCusRefundNoteM WHERE AcCusRefundNoteMID = @AcCusRefundNoteMID";
            cmd.CommandType = System.Data.CommandType.Text;
            var pAcCusRefundNoteMID = Db.CreateParam("AcCusRefundNoteMID", docHeader.AcCusRefundNoteMID);
            cmd.Parameters.Add(pAcCusRefundNoteMID);
            var objAcCusRefundNoteMID = cmd.ExecuteScalar();
            if (objAcCusRefundNoteMID != null)
            {
                // The lambda captures docHeader, so the failure names the clashing number. It is
                // only queued here; all header-level failures are reported together at the
                // Validate call after the invoice check, so one response can list several header
                // problems.
                objValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var failureProperty = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var failureDescription = string.Format("Record already exists. Invoice Number: {0}", docHeader.AcCusRefundNoteMID);
                    var failure = new ValidationFailure(failureProperty, failureDescription, docHeader.AcCusRefundNoteMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }

            // CHECK FILLED ACLOCATIONID EXISTS
            IDbCommand cmd2 = Db.CreateCommand();
            // The location must exist. The same row supplies the company ID further down, so this
            // check protects that later scalar lookup from finding nothing.
            cmd2.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmd2.CommandType = System.Data.CommandType.Text;
            var pAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            cmd2.Parameters.Add(pAcLocationID);
            var objAcLocationID = cmd2.ExecuteScalar();
            if (objAcLocationID == null)
            {
                objValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var failureProperty = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var failureDescription = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var failure = new ValidationFailure(failureProperty, failureDescription, docHeader.AcCusRefundNoteMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }
            // CHECK FILLED ACCUSTOMERID EXISTS
            IDbCommand cmd3 = Db.CreateCommand();
            // The customer must exist. Its row later provides the currency, the term and the
            // fallback salesman, and those reads index element [0] of the result.
            cmd3.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            cmd3.CommandType = System.Data.CommandType.Text;
            var pAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID);
            cmd3.Parameters.Add(pAcCustomerID);
            var objAcCustomerID = cmd3.ExecuteScalar();
            if (objAcCustomerID == null)
            {
                objValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var failureProperty = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var failureDescription = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    var failure = new ValidationFailure(failureProperty, failureDescription, docHeader.AcCusRefundNoteMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            // CHECK FILLED ACSALESMANID EXISTS
            bool blnIsUseAcSalesmanID = false;
            IDbCommand cmd4 = null;
            IDbDataParameter pAcSalesmanID = null;
            object objAcSalesmanID = null;
            // The salesman is optional. Null skips the lookup, and the header later takes the
            // customer's default salesman. A supplied ID must exist, or a failure is queued like
            // the other header checks.
            if (docHeader.AcSalesmanID == null)
            {
                blnIsUseAcSalesmanID = false;
            }
            else
            {
                blnIsUseAcSalesmanID = true;
                cmd4 = Db.CreateCommand();
                cmd4.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                cmd4.CommandType = System.Data.CommandType.Text;
                // The salesman ID is bound as its string form. The other header IDs are passed as
                // they are.
                pAcSalesmanID = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID.ToString());
                cmd4.Parameters.Add(pAcSalesmanID);
                objAcSalesmanID = cmd4.ExecuteScalar();
                if (objAcSalesmanID == null)
                {
                    objValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var failureProperty = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var failureDescription = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        var failure = new ValidationFailure(failureProperty, failureDescription, docHeader.AcCusRefundNoteMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }

            // CHECK FILLED AcCusInvoiceMID EXISTS
            IDbCommand cmd5 = Db.CreateCommand();
            // The refund note must reference an existing customer invoice. The ID is reused later
            // as the e-invoice match document and as the key for finding that invoice's e-invoice
            // validation UUID.
            cmd5.CommandText = "SELECT 1 As Record FROM AcCusInvoiceM WHERE AcCusInvoiceMID = @AcCusInvoiceMID";
            cmd5.CommandType = System.Data.CommandType.Text;
            var pAcCusInvoiceMID = Db.CreateParam("AcCusInvoiceMID", docHeader.AcCusInvoiceMID);
            cmd5.Parameters.Add(pAcCusInvoiceMID);
            var objAcCusInvoiceMID = cmd5.ExecuteScalar();
            if (objAcCusInvoiceMID == null)
            {
                objValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var failureProperty = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var failureDescription = string.Format("Customer Invoice Number not exists. Customer Invoice Number: {0}", docHeader.AcCusInvoiceMID);
                    var failure = new ValidationFailure(failureProperty, failureDescription, docHeader.AcCusInvoiceMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            // Reports all queued header failures in one exception. After this point the note
            // number is unused and the location, customer, invoice and any given salesman exist.
            resultHeader = objValidator.Validate(request.CustomerRefundNote);
            if (!resultHeader.IsValid)
            {
                throw resultHeader.ToException();
            }

            // AcCompanyID
            var pAcLocationID_2 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, DbType.String, null);
            var strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { pAcLocationID_2 });

            // Fixed label written to every CreateBy and EditBy field on the header, detail and
            // payment records created by this handler.
            var strUserAccessID = "WEB API";

            // ACCOUNT
            List<AcCompanySystemSetting> lstAcCompanySystemSetting = null;
            var pCompanyID = Db.CreateParam("AcCompanyID", strAcCompanyID, DbType.String, null);
            // Loads the company's default ledger accounts, department, job, consolidation day
            // offset and cent-rounding option. Later code reads only element [0], so the company
            // needs a settings row; an empty list throws at the first index.
            lstAcCompanySystemSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, EInvoiceMYSConsolidateByDaysAfterMonth, CentRoundOptionCusRefundNote FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new IDbDataParameter[] { pCompanyID });

            // CURRENCY & TERM INFO
            List<AcCustomer> lstAcCustomer = null;
            var pCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, DbType.String, null);
            // Loads the customer's currency, term and default salesman. The list is read at [0];
            // the customer was confirmed to exist above.
            lstAcCustomer = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new IDbDataParameter[] { pCustomerID });

            // RECORD HEADER
            recHeader.AcAccountDepartmentID = lstAcCompanySystemSetting[0].AcAccountDepartmentID;
            recHeader.AcAccountJobID = lstAcCompanySystemSetting[0].AcAccountJobID;

            recHeader.AcCompanyID = strAcCompanyID;
            recHeader.AccountNoDiscount = lstAcCompanySystemSetting[0].AccountNoSalesDiscount;
            recHeader.AccountNoTax = lstAcCompanySystemSetting[0].AccountNoSalesTax;
            recHeader.AccountNoTrade = lstAcCompanySystemSetting[0].AccountNoTradeDebtorControl;
            recHeader.AcCountryID = "";
            // The currency comes from the customer record, but the rate is fixed at 1 further
            // down. Each local-amount field therefore mirrors its document-amount field.
            recHeader.AcCurrencyID = lstAcCustomer[0].AcCurrencyID;
            recHeader.AcCusRefundNoteMID = docHeader.AcCusRefundNoteMID;
            recHeader.AcCustomerID = docHeader.AcCustomerID;
            recHeader.AcLocationID = docHeader.AcLocationID;
            // Uses the request's salesman when one was supplied, and the customer's default
            // salesman otherwise, which may itself be null.
            if (blnIsUseAcSalesmanID == true)
            {
                recHeader.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                recHeader.AcSalesmanID = lstAcCustomer[0].AcSalesmanID;
            }
            recHeader.AcTermID = lstAcCustomer[0].AcTermID;
            recHeader.CreateBy = strUserAccessID;
            recHeader.CreateDate = System.DateTime.Now;
            recHeader.CurrencyRate = 1;
            // Header totals are sums of the detail rows as posted; price times quantity is not
            // recomputed. Example: rows with ItemTotalPrice 40.00 and 60.05 give a
            // DocumentItemTotalPrice and DocumentNetAmount of 100.05. A DocumentCentBalance of
            // -0.05 then makes DocumentFinalAmount 100.00, the figure the payments must match
            // later. An empty detail list makes every sum 0.
            recHeader.DocumentItemGrossTotal = detRows.Sum(item => item.ItemGrossTotal);
            recHeader.DocumentItemDiscountTotal = detRows.Sum(item => item.ItemDiscountAmount);
            recHeader.DocumentItemTotalPrice = detRows.Sum(item => item.ItemTotalPrice);
            recHeader.DocumentNetAmount = recHeader.DocumentItemTotalPrice;
            recHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
            recHeader.DocumentFinalAmount = recHeader.DocumentNetAmount + recHeader.DocumentCentBalance;
            recHeader.DocumentDate = docHeader.DocumentDate.Date;
            recHeader.DocumentDiscountAmount = 0;
            recHeader.DocumentDiscountType = "";
            // With no header discount and no GST, each WithGST and WithoutGST pair holds the same
            // total, and each local field repeats its document field.
            recHeader.DocumentItemDiscountAmountWithGST = recHeader.DocumentItemDiscountTotal;
            recHeader.DocumentItemDiscountAmountWithoutGST = recHeader.DocumentItemDiscountTotal;
            recHeader.DocumentItemGrossTotalWithGST = recHeader.DocumentItemGrossTotal;
            recHeader.DocumentItemGrossTotalWithoutGST = recHeader.DocumentItemGrossTotal;
            recHeader.DocumentItemGSTAmount = 0;
            recHeader.DocumentItemLocalGSTAmount = 0;
            recHeader.DocumentItemTotalPriceWithGST = recHeader.DocumentItemTotalPrice;
            recHeader.DocumentItemTotalPriceWithoutGST = recHeader.DocumentItemTotalPrice;
            recHeader.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            recHeader.DocumentLocalDiscountAmount = 0;
            recHeader.DocumentLocalFinalAmount = recHeader.DocumentFinalAmount;
            recHeader.DocumentLocalItemDiscountTotalWithGST = recHeader.DocumentItemDiscountTotal;
            recHeader.DocumentLocalItemDiscountTotalWithoutGST = recHeader.DocumentItemDiscountTotal;
            recHeader.DocumentLocalItemGrossTotal = recHeader.DocumentItemGrossTotal;
            recHeader.DocumentLocalItemGrossTotalWithGST = recHeader.DocumentItemGrossTotal;
            recHeader.DocumentLocalItemGrossTotalWithoutGST = recHeader.DocumentItemGrossTotal;
            recHeader.DocumentLocalItemTotalPrice = recHeader.DocumentItemTotalPrice;
            recHeader.DocumentLocalNetAmount = recHeader.DocumentItemTotalPrice;
            recHeader.DocumentNote = "";
            recHeader.DocumentRemark = docHeader.DocumentRemark;
            recHeader.DocumentYourReference = docHeader.DocumentYourReference;
            recHeader.EditBy = strUserAccessID;
            recHeader.EditDate = System.DateTime.Now;
            recHeader.ExportDeclarationNumber = "";
            recHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            recHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            recHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            recHeader.ExtraRemark4 = docHeader.ExtraRemark4;
            // The document is created active, and the GST, SLT and SVT flags are all off. This
            // matches the zero GST amounts set on the header and the lines.
            recHeader.IsCancel = "N";
            recHeader.IsEnableGST = "N";
            recHeader.IsEnableSLT = "N";
            recHeader.IsEnableSVT = "N";
            // Maps the company's cent-round option for refund notes to the header flag after
            // trimming. Only "Enabled" and "Enforced" give "Y". "Disabled", "Enabled_N", null,
            // blank and any other text give "N".
            switch ((lstAcCompanySystemSetting[0].CentRoundOptionCusRefundNote ?? "").Trim())
            {
                case "Disabled":
                    recHeader.IsRoundCent = "N";
                    break;

                case "Enabled":
                    recHeader.IsRoundCent = "Y";
                    break;

                case "Enabled_N":
                    recHeader.IsRoundCent = "N";
                    break;

                case "Enforced":
                    recHeader.IsRoundCent = "Y";
                    break;

                default:
                    recHeader.IsRoundCent = "N";
                    break;
            }
            // Copies the invoice reference, reason, reference number and ship-to block from the
            // request unchanged. None of them is checked here beyond the invoice lookup above.
            recHeader.AcCusInvoiceMID = docHeader.AcCusInvoiceMID;
            recHeader.DocumentReason = docHeader.DocumentReason;
            recHeader.RefDocumentNo = docHeader.RefDocumentNo;
            recHeader.ShipToAddress1 = docHeader.ShipToAddress1;
            recHeader.ShipToAddress2 = docHeader.ShipToAddress2;
            recHeader.ShipToAddress3 = docHeader.ShipToAddress3;
            recHeader.ShipToAddress4 = docHeader.ShipToAddress4;
            recHeader.ShipToAttention = docHeader.ShipToAttention;
            recHeader.ShipToContact1 = docHeader.ShipToContact1;
            recHeader.ShipToContact2 = docHeader.ShipToContact2;
            recHeader.ShipToFax = docHeader.ShipToFax;
            recHeader.ShipToPhone1 = docHeader.ShipToPhone1;
            recHeader.ShipToPhone2 = docHeader.ShipToPhone2;
            recHeader.ShipToRemark = docHeader.ShipToRemark;
            recHeader.ShipToShipVia = docHeader.ShipToShipVia;
            recHeader.SSTExemptionCertNumber = "";
            recHeader.Stamp = 0;

            // E-INVOICE SETTING

            var objEInvoiceMYSHelper = new EInvoiceMYSHelper(Db);
            
            // Whether MyInvois e-invoicing applies is decided from the document date and the
            // company. The result sets IsEnableEInvoiceMYS and decides whether the consolidation
            // dates below are filled.
            bool blnIsEInvoiceMYS = objEInvoiceMYSHelper.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, strAcCompanyID);
            var objAcCompanySystemSetting = objEInvoiceMYSHelper.GetCompanySystemSetting(strAcCompanyID);
            var objAcCompany = objEInvoiceMYSHelper.GetAcCompany(strAcCompanyID);
            var objAcCustomer = objEInvoiceMYSHelper.GetAcCustomer(docHeader.AcCustomerID);
            // Chooses the source of the buyer fields. False takes them only from the customer
            // master; true lets non-null request values override the master field by field.
            var blnIsUseTransactionBuyerElement = docHeader.IsUseTransactionBuyerElement;

            recHeader.IsEnableEInvoiceMYS = objEInvoiceMYSHelper.BooleanToStringYN(blnIsEInvoiceMYS);
            // Notes created here are never marked as consolidated e-invoices, so there is no
            // consolidated document number.
            recHeader.IsConsolidatedEInvoice = "N";
            recHeader.EInvoiceDocumentNumber_Consolidated = string.Empty;

            // An explicit flow of "Open", "Ready to Submit" or "Not Applicable" is kept, with its
            // fixed type and tax-type codes; the match is exact and case-sensitive. Any other
            // value, null included, is decided by the customer's EInvoiceIsNotApplicable flag.
            // Only "Y" gives Not Applicable, and everything else gives Ready to Submit.
            if (docHeader.AcEInvoiceDocumentFlowID == "Open")
            {
                recHeader.AcEInvoiceDocumentFlowID = "Open";
                recHeader.AcEInvoiceDocumentTypeID = "04";
                recHeader.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Ready to Submit")
            {
                recHeader.AcEInvoiceDocumentFlowID = "Ready to Submit";
                recHeader.AcEInvoiceDocumentTypeID = "04";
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
                if (objAcCustomer.EInvoiceIsNotApplicable == "Y")
                {
                    recHeader.AcEInvoiceDocumentFlowID = "Not Applicable";
                    recHeader.AcEInvoiceDocumentTypeID = "NA";
                    recHeader.AcEInvoiceItemTaxTypeID_Document = string.Empty;
                }
                else
                {
                    recHeader.AcEInvoiceDocumentFlowID = "Ready to Submit";
                    recHeader.AcEInvoiceDocumentTypeID = "04";
                    recHeader.AcEInvoiceItemTaxTypeID_Document = "06";
                }
            }

            // Consolidation dates are filled only when e-invoicing applies; otherwise these three
            // header fields are left unset. Example: a document dated the 15th of a month can be
            // submitted from that day until the 7th of the next month.
            if(blnIsEInvoiceMYS == true)
            {
                DateTime recDocumentDate = docHeader.DocumentDate.Date;
                // Year and month are taken from AddMonths(1), so a December document rolls over to
                // January of the following year rather than an invalid month 13.
                DateTime recFirstDayNextMonth = new DateTime(recDocumentDate.AddMonths(1).Year, recDocumentDate.AddMonths(1).Month, 1);

                DateTime recEligibleDateFrom = recDocumentDate;
                DateTime recEligibleDateTo = new DateTime(recFirstDayNextMonth.Year, recFirstDayNextMonth.Month, 7);
                // The scheduled date is the first of next month plus the configured day count
                // minus one. A setting of 1 gives the 1st and 10 gives the 10th. A setting of 0
                // falls on the last day of the document's own month.
                DateTime recScheduledDate = recFirstDayNextMonth.AddDays(lstAcCompanySystemSetting[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);

                recHeader.ConsolidatedEInvoiceEligibleSubmitDateFrom = recEligibleDateFrom;
                recHeader.ConsolidatedEInvoiceEligibleSubmitDateTo = recEligibleDateTo;
                recHeader.ConsolidatedEInvoiceScheduledSubmitDate = recScheduledDate;

            }

            // Supplier e-invoice identity, registration numbers, address and contact are copied as
            // they stand from the company record, with no defaults applied.
            recHeader.EInvoiceRegName_Supplier = objAcCompany.EInvoiceRegName;
            recHeader.EInvoiceRegTIN_Supplier = objAcCompany.EInvoiceRegTIN;
            recHeader.EInvoiceRegNumber_Supplier = objAcCompany.EInvoiceRegNumber;
            recHeader.EInvoiceSupplierIsMalaysian = objAcCompany.EInvoiceIsMalaysian;
            recHeader.EInvoiceSupplierRegType = objAcCompany.EInvoiceRegType;
            recHeader.EInvoiceSupplierRegNumber_NRIC = objAcCompany.EInvoiceRegNumber_NRIC;
            recHeader.EInvoiceSupplierRegNumber_PASSPORT = objAcCompany.EInvoiceRegNumber_PASSPORT;
            recHeader.EInvoiceSupplierRegNumber_BRN = objAcCompany.EInvoiceRegNumber_BRN;
            recHeader.EInvoiceSupplierRegNumber_ARMY = objAcCompany.EInvoiceRegNumber_ARMY;
            recHeader.EInvoiceRegSSTNumber_Supplier = objAcCompany.EInvoiceRegSSTNumber;
            recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = objAcCompany.EInvoiceRegTourismTaxRegNumber;
            recHeader.EInvoiceRegEmail_Supplier = objAcCompany.EInvoiceRegEmail;
            recHeader.AcEInvoiceSupplierMSICID_Supplier = objAcCompany.AcEInvoiceSupplierMSICID;
            recHeader.EInvoiceRegBusinessActivityDescription_Supplier = objAcCompany.EInvoiceRegBusinessActivityDescription;
            recHeader.EInvoiceAddressLine0_Supplier = objAcCompany.EInvoiceAddressLine0;
            recHeader.EInvoiceAddressLine1_Supplier = objAcCompany.EInvoiceAddressLine1;
            recHeader.EInvoiceAddressLine2_Supplier = objAcCompany.EInvoiceAddressLine2;
            recHeader.EInvoiceAddressPostalZone_Supplier = objAcCompany.EInvoiceAddressPostalZone;
            recHeader.EInvoiceAddressCityName_Supplier = objAcCompany.EInvoiceAddressCityName;
            recHeader.AcEInvoiceAddressStateID_Supplier = objAcCompany.AcEInvoiceAddressStateID;
            recHeader.AcEInvoiceAddressCountryID_Supplier = objAcCompany.AcEInvoiceAddressCountryID;
            recHeader.EInvoiceRegContactNumber_Supplier = objAcCompany.EInvoiceRegContactNumber;

            // BUYER DETAILS
            if (blnIsUseTransactionBuyerElement == false)
            {
                recHeader.EInvoiceRegName_Buyer = objAcCustomer.EInvoiceRegName;
                recHeader.EInvoiceRegTIN_Buyer = objAcCustomer.EInvoiceRegTIN;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegTIN_Buyer))
                {
                    recHeader.EInvoiceRegTIN_Buyer = "EI00000000010";
                }
                recHeader.EInvoiceRegNumber_Buyer = objAcCustomer.EInvoiceRegNumber;
                recHeader.EInvoiceBuyerIsMalaysian = objAcCustomer.EInvoiceIsMalaysian;
                recHeader.EInvoiceBuyerRegType = objAcCustomer.EInvoiceRegType;
                // Only the number field that matches the registration type is set. If the
                // customer's type-specific number is empty, the general registration number fills
                // it. A null type, or one other than NRIC, BRN, PASSPORT or ARMY, leaves all four
                // type-specific numbers unset.
                if (recHeader.EInvoiceBuyerRegType == "NRIC")
                {
                    recHeader.EInvoiceBuyerRegNumber_NRIC = objAcCustomer.EInvoiceRegNumber_NRIC;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerRegNumber_NRIC))
                    {
                        recHeader.EInvoiceBuyerRegNumber_NRIC = recHeader.EInvoiceRegNumber_Buyer;
                    }
                }
                else if (recHeader.EInvoiceBuyerRegType == "BRN")
                {
                    recHeader.EInvoiceBuyerRegNumber_BRN = objAcCustomer.EInvoiceRegNumber_BRN;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerRegNumber_BRN))
                    {
                        recHeader.EInvoiceBuyerRegNumber_BRN = recHeader.EInvoiceRegNumber_Buyer;
                    }
                }
                else if (recHeader.EInvoiceBuyerRegType == "PASSPORT")
                {
                    recHeader.EInvoiceBuyerRegNumber_PASSPORT = objAcCustomer.EInvoiceRegNumber_PASSPORT;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerRegNumber_PASSPORT))
                    {
                        recHeader.EInvoiceBuyerRegNumber_PASSPORT = recHeader.EInvoiceRegNumber_Buyer;
                    }
                }
                else if (recHeader.EInvoiceBuyerRegType == "ARMY")
                {
                    recHeader.EInvoiceBuyerRegNumber_ARMY = objAcCustomer.EInvoiceRegNumber_ARMY;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerRegNumber_ARMY))
                    {
                        recHeader.EInvoiceBuyerRegNumber_ARMY = recHeader.EInvoiceRegNumber_Buyer;
                    }
                }
                recHeader.EInvoiceRegSSTNumber_Buyer = objAcCustomer.EInvoiceRegSSTNumber;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegSSTNumber_Buyer))
                {
                    recHeader.EInvoiceRegSSTNumber_Buyer = "NA";
                }
                recHeader.EInvoiceRegEmail_Buyer = objAcCustomer.EInvoiceRegEmail;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegEmail_Buyer))
                {
                    recHeader.EInvoiceRegEmail_Buyer = "NA";
                }
                recHeader.EInvoiceAddressLine0_Buyer = objAcCustomer.EInvoiceAddressLine0;
                recHeader.EInvoiceAddressLine1_Buyer = objAcCustomer.EInvoiceAddressLine1;
                recHeader.EInvoiceAddressLine2_Buyer = objAcCustomer.EInvoiceAddressLine2;
                recHeader.EInvoiceAddressPostalZone_Buyer = objAcCustomer.EInvoiceAddressPostalZone;
                if (string.IsNullOrEmpty(recHeader.EInvoiceAddressPostalZone_Buyer))
                {
                    recHeader.EInvoiceAddressPostalZone_Buyer = "NA";
                }
                recHeader.EInvoiceAddressCityName_Buyer = objAcCustomer.EInvoiceAddressCityName;
                if (string.IsNullOrEmpty(recHeader.EInvoiceAddressCityName_Buyer))
                {
                    recHeader.EInvoiceAddressCityName_Buyer = "NA";
                }
                recHeader.AcEInvoiceAddressStateID_Buyer = objAcCustomer.AcEInvoiceAddressStateID;
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceAddressStateID_Buyer))
                {
                    recHeader.AcEInvoiceAddressStateID_Buyer = "17";
                }
                recHeader.AcEInvoiceAddressCountryID_Buyer = objAcCustomer.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceAddressCountryID_Buyer))
                {
                    recHeader.AcEInvoiceAddressCountryID_Buyer = "MYS";
                }
                // The customer's phone is passed through the sanitizer together with a fallback of
                // ten zeros, and the result is stored as the buyer contact.
                recHeader.EInvoiceRegContactNumber_Buyer = ContactNumberSanitizerHelper.SanitizePhone20(objAcCustomer.EInvoiceRegContactNumber, "0000000000");
            }
            else
            {
                // Each buyer field takes the request value whenever it is non-null, even an empty
                // string, and the customer master value otherwise. The IsNullOrEmpty checks that
                // follow some fields then replace an empty result with a literal. Example: a
                // request TIN of "" wins over the customer's TIN and then becomes the default TIN
                // literal.
                if (docHeader.EInvoiceRegName_Buyer != null) { recHeader.EInvoiceRegName_Buyer = docHeader.EInvoiceRegName_Buyer; } else { recHeader.EInvoiceRegName_Buyer = objAcCustomer.EInvoiceRegName; }
                if (docHeader.EInvoiceRegTIN_Buyer != null) { recHeader.EInvoiceRegTIN_Buyer = docHeader.EInvoiceRegTIN_Buyer; } else { recHeader.EInvoiceRegTIN_Buyer = objAcCustomer.EInvoiceRegTIN; }
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegTIN_Buyer))
                {
                    recHeader.EInvoiceRegTIN_Buyer = "EI00000000010";
                }
                if (docHeader.EInvoiceRegNumber_Buyer != null) { recHeader.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer; } else { recHeader.EInvoiceRegNumber_Buyer = objAcCustomer.EInvoiceRegNumber; }
                // Unlike the master-only branch, this branch also defaults an empty Malaysian flag
                // to "Y" and an empty registration type to "NRIC", so one type-specific number is
                // always filled below.
                if (docHeader.EInvoiceBuyerIsMalaysian != null) { recHeader.EInvoiceBuyerIsMalaysian = docHeader.EInvoiceBuyerIsMalaysian; } else { recHeader.EInvoiceBuyerIsMalaysian = objAcCustomer.EInvoiceIsMalaysian; }
                if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerIsMalaysian))
                {
                    recHeader.EInvoiceBuyerIsMalaysian = "Y";
                }
                if (docHeader.EInvoiceBuyerRegType != null) { recHeader.EInvoiceBuyerRegType = docHeader.EInvoiceBuyerRegType; } else { recHeader.EInvoiceBuyerRegType = objAcCustomer.EInvoiceRegType; }
                if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerRegType))
                {
                    recHeader.EInvoiceBuyerRegType = "NRIC";
                }
                if (docHeader.EInvoiceRegNumber_Buyer != null) { recHeader.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer; } else { recHeader.EInvoiceRegNumber_Buyer = objAcCustomer.EInvoiceRegNumber; }
                // The type-specific number here is always the general registration number. A
                // separate type-specific value stored on the customer master is not consulted in
                // this branch.
                if (recHeader.EInvoiceBuyerRegType == "NRIC") { recHeader.EInvoiceBuyerRegNumber_NRIC = recHeader.EInvoiceRegNumber_Buyer; }
                else if (recHeader.EInvoiceBuyerRegType == "BRN") { recHeader.EInvoiceBuyerRegNumber_BRN = recHeader.EInvoiceRegNumber_Buyer; }
                else if (recHeader.EInvoiceBuyerRegType == "PASSPORT") { recHeader.EInvoiceBuyerRegNumber_PASSPORT = recHeader.EInvoiceRegNumber_Buyer; }
                else if (recHeader.EInvoiceBuyerRegType == "ARMY") { recHeader.EInvoiceBuyerRegNumber_ARMY = recHeader.EInvoiceRegNumber_Buyer; }
                if (docHeader.EInvoiceRegSSTNumber_Buyer != null) { recHeader.EInvoiceRegSSTNumber_Buyer = docHeader.EInvoiceRegSSTNumber_Buyer; } else { recHeader.EInvoiceRegSSTNumber_Buyer = objAcCustomer.EInvoiceRegSSTNumber; }
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegSSTNumber_Buyer))
                {
                    recHeader.EInvoiceRegSSTNumber_Buyer = "NA";
                }
                if (docHeader.EInvoiceRegEmail_Buyer != null) { recHeader.EInvoiceRegEmail_Buyer = docHeader.EInvoiceRegEmail_Buyer; } else { recHeader.EInvoiceRegEmail_Buyer = objAcCustomer.EInvoiceRegEmail; }
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegEmail_Buyer))
                {
                    recHeader.EInvoiceRegEmail_Buyer = "NA";
                }
                if (docHeader.EInvoiceAddressLine0_Buyer != null) { recHeader.EInvoiceAddressLine0_Buyer = docHeader.EInvoiceAddressLine0_Buyer; recHeader.EInvoiceAddressLine1_Buyer = docHeader.EInvoiceAddressLine1_Buyer; recHeader.EInvoiceAddressLine2_Buyer = docHeader.EInvoiceAddressLine2_Buyer; } else { recHeader.EInvoiceAddressLine0_Buyer = objAcCustomer.EInvoiceAddressLine0; recHeader.EInvoiceAddressLine1_Buyer = objAcCustomer.EInvoiceAddressLine1; recHeader.EInvoiceAddressLine2_Buyer = objAcCustomer.EInvoiceAddressLine2; }
                if (docHeader.EInvoiceAddressPostalZone_Buyer != null) { recHeader.EInvoiceAddressPostalZone_Buyer = docHeader.EInvoiceAddressPostalZone_Buyer; } else { recHeader.EInvoiceAddressPostalZone_Buyer = objAcCustomer.EInvoiceAddressPostalZone; }
                if (string.IsNullOrEmpty(recHeader.EInvoiceAddressPostalZone_Buyer))
                {
                    recHeader.EInvoiceAddressPostalZone_Buyer = "NA";
                }
                if (docHeader.EInvoiceAddressCityName_Buyer != null) { recHeader.EInvoiceAddressCityName_Buyer = docHeader.EInvoiceAddressCityName_Buyer; } else { recHeader.EInvoiceAddressCityName_Buyer = objAcCustomer.EInvoiceAddressCityName; }
                if (string.IsNullOrEmpty(recHeader.EInvoiceAddressCityName_Buyer))
                {
                    recHeader.EInvoiceAddressCityName_Buyer = "NA";
                }
                if (docHeader.AcEInvoiceAddressStateID_Buyer != null) { recHeader.AcEInvoiceAddressStateID_Buyer = docHeader.AcEInvoiceAddressStateID_Buyer; } else { recHeader.AcEInvoiceAddressStateID_Buyer = objAcCustomer.AcEInvoiceAddressStateID; }
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceAddressStateID_Buyer))
                {
                    recHeader.AcEInvoiceAddressStateID_Buyer = "17";
                }
                if (docHeader.AcEInvoiceAddressCountryID_Buyer != null) { recHeader.AcEInvoiceAddressCountryID_Buyer = docHeader.AcEInvoiceAddressCountryID_Buyer; } else { recHeader.AcEInvoiceAddressCountryID_Buyer = objAcCustomer.AcEInvoiceAddressCountryID; }
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceAddressCountryID_Buyer))
                {
                    recHeader.AcEInvoiceAddressCountryID_Buyer = "MYS";
                }
                // The phone uses a whitespace test rather than a null test, so a blank request
                // phone falls back to the customer's number before it is sanitized.
                var phoneBuyerToSanitize =
                    string.IsNullOrWhiteSpace(docHeader.EInvoiceRegContactNumber_Buyer)
                    ? objAcCustomer.EInvoiceRegContactNumber
                    : docHeader.EInvoiceRegContactNumber_Buyer;

                recHeader.EInvoiceRegContactNumber_Buyer = ContactNumberSanitizerHelper.SanitizePhone20(phoneBuyerToSanitize, "0000000000");
            }

            // The e-invoice version comes from the company's e-invoice settings when the helper
            // returns them. If it returns null, the literal "1.0" is used.
            var objAcEInvoiceSetting = objEInvoiceMYSHelper.InitEInvoiceData(strAcCompanyID);
            if (objAcEInvoiceSetting != null)
            {
                recHeader.EInvoiceVersion = objAcEInvoiceSetting.EInvoiceVersion;
            }
            else
            {
                recHeader.EInvoiceVersion = "1.0";
            }
            // The e-invoice document number is the refund note number itself. The original
            // invoice's UUID is blanked here and filled by the lookup further down.
            recHeader.EInvoiceDocumentNumber = recHeader.AcCusRefundNoteMID;
            recHeader.EInvoiceValidationUUID_Original = string.Empty;
            recHeader.EInvoiceCancelReason = string.Empty;
            recHeader.EInvoiceDate = docHeader.DocumentDate.Date;
            // The date part comes from the document and the time of day from the server clock at
            // the moment of creation.
            recHeader.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(DateTime.Now.TimeOfDay);
            recHeader.EInvoiceIssuerDigitalSignature = string.Empty;
            recHeader.AcEInvoiceCurrencyID = objAcCustomer.AcCurrencyID;
            recHeader.EInvoiceCurrencyRate = 1;
            recHeader.AcEInvoiceBillingFrequencyID = null;
            recHeader.EInvoiceBillingPeriodStartDate = null;
            recHeader.EInvoiceBillingPeriodEndDate = null;
            // Guarantees a non-null document tax type. The "Not Applicable" flow already stores an
            // empty string, so only an unset value changes here.
            recHeader.AcEInvoiceItemTaxTypeID_Document = recHeader.AcEInvoiceItemTaxTypeID_Document ?? string.Empty;
            recHeader.EInvoiceDocumentTaxAmountPerTaxType = 0;
            recHeader.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0;
            recHeader.EInvoiceDocumentTaxExemptionDetails = null;
            recHeader.EInvoiceDocumentAmountExemptedFromTax = 0;
            // E-invoice totals are derived from the header totals set above; with document
            // discount and GST both 0 they reduce to item figures. Example: an item total of
            // 100.05 with cent balance -0.05 gives TotalExcludingTax, TotalIncludingTax and
            // TotalNetAmount of 100.05, RoundingAmount -0.05 and TotalPayableAmount 100.00.
            recHeader.EInvoiceTotalDiscountValue = recHeader.DocumentItemDiscountAmountWithoutGST + recHeader.DocumentDiscountAmount;
            recHeader.EInvoiceRoundingAmount = recHeader.DocumentCentBalance;
            recHeader.EInvoiceTotalFeeChargeAmount = 0;
            recHeader.EInvoiceTotalTaxAmount = recHeader.DocumentItemGSTAmount;
            recHeader.EInvoiceTotalNetAmount = recHeader.DocumentNetAmount;
            recHeader.EInvoiceTotalExcludingTax = recHeader.DocumentItemTotalPriceWithoutGST - recHeader.DocumentDiscountAmount;
            recHeader.EInvoiceTotalIncludingTax = recHeader.DocumentNetAmount;
            recHeader.EInvoiceTotalPayableAmount = recHeader.DocumentFinalAmount;
            recHeader.AcEInvoicePaymentModeID = null;
            recHeader.EInvoiceSupplierBankAccountNumber = null;
            recHeader.EInvoicePaymentTerms = null;
            recHeader.EInvoicePrePaymentAmount = 0;
            recHeader.EInvoicePrePaymentDate = null;
            recHeader.EInvoicePrePaymentDateTime = null;
            recHeader.EInvoicePrePaymentReferenceNumber = null;
            recHeader.EInvoiceBillReferenceNumber = null;
            // No separate shipping recipient is recorded, so every recipient field is null apart
            // from the fixed Malaysian flag and BRN type values.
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
            // Links this note to the referenced customer invoice for e-invoice matching; the
            // document number and the reference number both hold the invoice ID.
            recHeader.EInvoiceMatchType = "Customer Invoice";
            recHeader.EInvoiceMatchDocumentNo = recHeader.AcCusInvoiceMID;
            recHeader.EInvoiceMatchReferenceNumber = recHeader.AcCusInvoiceMID;

            // Purpose: UUID of the issued original Invoice JSON document that generated this Credit Note. Retrieved from the Invoice SubmitDocumentResponse.
            var bpAcCusInvoiceMID = Db.CreateParam("DocumentType", "Customer Invoice");
            var bpAcCusInvoiceMID2 = Db.CreateParam("DocumentNumber", recHeader.AcCusInvoiceMID);
            // OrmLite's Single returns null when no e-invoice transaction row exists for that
            // invoice. Both null and empty end up stored as an empty string.
            var strEInvoiceValidationUUID_Original = Db.Single<string>("SELECT EInvoiceValidationUUID FROM AcEInvoiceTransactionM WHERE DocumentType = @DocumentType AND DocumentNumber = @DocumentNumber", new IDbDataParameter[] { bpAcCusInvoiceMID, bpAcCusInvoiceMID2 });
            if (string.IsNullOrEmpty(strEInvoiceValidationUUID_Original))
            {
                recHeader.EInvoiceValidationUUID_Original = string.Empty;
            }
            else
            {
                recHeader.EInvoiceValidationUUID_Original = strEInvoiceValidationUUID_Original;
            }

            // RECORD PAYMENT DETAILS
            foreach (AcCusRefundNotePaySimple detRow in payRows)
            {
                // Payments are built before the details. A missing payment method therefore stops
                // the request before any stock lookups or tax queries for the lines.
                var recPayRow = new AcCusRefundNotePay();

                List<AcBillPaymentMethod> lstAcBillPaymentMethod = null;
                var pPaymentMethodID = Db.CreateParam("AcBillPaymentMethodID", detRow.AcBillPaymentMethodID, DbType.String, null);
                // The payment method must exist. Its payment and bank-charge accounts are copied
                // onto the payment row below.
                lstAcBillPaymentMethod = Db.SqlList<AcBillPaymentMethod>("SELECT AcBillPaymentMethodID, AccountNoPayment, AccountNoBankCharge FROM AcBillPaymentMethod WHERE AcBillPaymentMethodID = @AcBillPaymentMethodID", new IDbDataParameter[] { pPaymentMethodID });
                if (lstAcBillPaymentMethod == null || lstAcBillPaymentMethod.Count == 0)
                {
                    objValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var failureProperty = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var failureDescription = string.Format("Bill Payment Method ID not exists. Bill Payment Method ID: {0}", detRow.AcBillPaymentMethodID);
                        var failure = new ValidationFailure(failureProperty, failureDescription, docHeader.AcCusRefundNoteMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
                // Validate runs before lstAcBillPaymentMethod[0] is read, so an unknown method
                // throws a RecordNotExists failure here instead of failing at the index. Nothing
                // has been saved yet.
                resultHeader = objValidator.Validate(request.CustomerRefundNote);
                if (!resultHeader.IsValid)
                {
                    throw resultHeader.ToException();
                }

                // Each payment gets a new GUID key. ItemNo is used as the display sequence as
                // well.
                recPayRow.AcCusRefundNotePayID = Guid.NewGuid().ToString();
                recPayRow.AcCusRefundNoteMID = docHeader.AcCusRefundNoteMID;
                recPayRow.ItemNo = detRow.ItemNo;
                recPayRow.ItemDisplaySeq = detRow.ItemNo;
                recPayRow.AcBillPaymentMethodID = detRow.AcBillPaymentMethodID;
                recPayRow.ItemReferenceNumber = detRow.ItemReferenceNumber;
                recPayRow.ItemRemark1 = detRow.ItemRemark1;
                recPayRow.ItemRemark2 = "";
                recPayRow.ItemCurrencyRate = 1;
                recPayRow.ItemBankCharge = 0;
                // The request's currency amount fills the payment, local and currency amounts
                // alike, which agrees with the fixed rate of 1. The bank charge is always 0.
                recPayRow.ItemPaymentAmount = detRow.ItemCurrencyPaymentAmount;
                recPayRow.CreateBy = strUserAccessID;
                recPayRow.CreateDate = System.DateTime.Now;
                recPayRow.EditBy = strUserAccessID;
                recPayRow.EditDate = System.DateTime.Now;
                recPayRow.Stamp = 0;
                recPayRow.AcCompanyID = strAcCompanyID;
                recPayRow.AcLocationID = docHeader.AcLocationID;
                recPayRow.AccountNoPayment = lstAcBillPaymentMethod[0].AccountNoPayment;
                recPayRow.AccountNoBankCharge = lstAcBillPaymentMethod[0].AccountNoBankCharge;
                recPayRow.AcAccountDepartmentID = recHeader.AcAccountDepartmentID;
                recPayRow.AcAccountJobID = recHeader.AcAccountJobID;
                recPayRow.IsPaymentVoid = "N";
                recPayRow.PaymentDate = null;
                recPayRow.PaymentVoidDate = null;
                recPayRow.MatchIsActive = "N";
                recPayRow.MatchType = string.Empty; 
                recPayRow.MatchDocumentNo = string.Empty;
                recPayRow.MatchItemNo = 0;
                recPayRow.ItemLocalPaymentAmount = detRow.ItemCurrencyPaymentAmount;
                recPayRow.ItemCurrencyPaymentAmount = detRow.ItemCurrencyPaymentAmount;

                recPaymentDetails.Add(recPayRow);
            }

            // RECORD DETAILS
            foreach (AcCusRefundNoteDSimple detRow in detRows)
            {
                List<Acvw_AcStockCompany> lstAcStockCompany = new List<Acvw_AcStockCompany>();

                // A line whose stock ID and UOM are both exactly empty skips the stock lookup and
                // gets an empty stock row, so the [0] reads for accounts and barcode below have a
                // row to use. Null IDs do not pass this test and go through the lookup.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    var objAcvw_AcStockCompany = new Acvw_AcStockCompany();
                    lstAcStockCompany.Add(objAcvw_AcStockCompany);
                }
                else
                {
                    // By default the stock ID plus UOM pair identifies the stock. When the header
                    // flag is set, the request's AcStockID is read as a stock-company ID instead.
                    // Both queries are limited to the resolved company through the shared
                    // pCompanyID parameter.
                    if (docHeader.IsUseAcStockCompanyIDForStockValidation == false)
                    {
                        // CHECK FILLED ACITEM & UOM EXISTS
                        var pAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, DbType.String, null);
                        var pAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, DbType.String, null);
                        lstAcStockCompany = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new IDbDataParameter[] { pCompanyID, pAcStockID, pAcStockUOMID });
                    }
                    else
                    {
                        // CHECK FILLED ACSTOCKCOMPANYID EXISTS
                        var pAcStockCompanyID = Db.CreateParam("AcStockCompanyID", detRow.AcStockID, DbType.String, null);
                        lstAcStockCompany = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockCompanyID = @AcStockCompanyID", new IDbDataParameter[] { pCompanyID, pAcStockCompanyID });
                    }

                    // An unknown stock throws at once, naming both IDs as they were posted. Later
                    // lines are not checked.
                    if (lstAcStockCompany.Count == 0)
                    {
                        objValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var failureProperty = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var failureDescription = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            var failure = new ValidationFailure(failureProperty, failureDescription, docHeader.AcCusRefundNoteMID, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                        resultHeader = objValidator.Validate(request.CustomerRefundNote);
                        if (!resultHeader.IsValid)
                        {
                            throw resultHeader.ToException();
                        }
                    }
                    else
                    {
                        // The resolved stock ID and UOM overwrite the request row. In
                        // stock-company mode, the saved detail, the tax lookup and the UOM
                        // truncation below therefore use real stock and UOM IDs.
                        detRow.AcStockID = lstAcStockCompany[0].AcStockID;
                        detRow.AcStockUOMID = lstAcStockCompany[0].AcStockUOMID;
                    }
                }

                resultHeader = objValidator.Validate(request.CustomerRefundNote);
                if (!resultHeader.IsValid)
                {
                    throw resultHeader.ToException();
                }

                var recDetRow = new AcCusRefundNoteD();

                // Each detail gets a new GUID key and uses ItemNo as its display sequence. Prices,
                // quantities and totals are stored as posted, with no recalculation.
                recDetRow.AcCusRefundNoteDID = Guid.NewGuid().ToString();
                recDetRow.AcCusRefundNoteMID = docHeader.AcCusRefundNoteMID;
                recDetRow.ItemNo = detRow.ItemNo;
                recDetRow.ItemDisplaySeq = detRow.ItemNo;
                recDetRow.AcCompanyID = strAcCompanyID;
                recDetRow.AcStockID = detRow.AcStockID;
                recDetRow.AcStockUOMID = detRow.AcStockUOMID;
                recDetRow.ItemUnitPrice = detRow.ItemUnitPrice;
                recDetRow.ItemQuantity = detRow.ItemQuantity;
                recDetRow.ItemGrossTotal = detRow.ItemGrossTotal;
                recDetRow.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                recDetRow.ItemDiscountAmount = detRow.ItemDiscountAmount;
                recDetRow.ItemTotalPrice = detRow.ItemTotalPrice;
                recDetRow.ItemCurrencyRate = 1;
                recDetRow.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                recDetRow.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                recDetRow.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                recDetRow.ItemRemark1 = detRow.ItemRemark1;
                recDetRow.ItemRemark2 = "";
                recDetRow.MatchIsActive = "N";
                recDetRow.MatchType = "";
                recDetRow.MatchDocumentNo = "";
                recDetRow.MatchItemNo = 0;
                recDetRow.CreateBy = strUserAccessID;
                recDetRow.CreateDate = System.DateTime.Now;
                recDetRow.EditBy = strUserAccessID;
                recDetRow.EditDate = System.DateTime.Now;
                recDetRow.Stamp = 0;

                // TAX
                var objStockTaxInfo = Db.SqlList<StockTaxInfo>("EXEC dbo.pfapi70120GetStockTaxInfo @AcCompanyID, @AcStockID, @AcStockUOMID"
                    , new
                    {
                        AcCompanyID = strAcCompanyID,
                        AcStockID = detRow.AcStockID,
                        AcStockUOMID = detRow.AcStockUOMID
                    }).FirstOrDefault();

                // A row with blank values keeps the tax ID, tariff and percent unset, except the
                // inclusive flag, which defaults to "Y". When no row comes back, only the
                // inclusive and capital-goods flags are set.
                if (objStockTaxInfo != null)
                {
                    if (!string.IsNullOrWhiteSpace(objStockTaxInfo.AcTaxID)) recDetRow.AcTaxID = objStockTaxInfo.AcTaxID;
                    if (!string.IsNullOrWhiteSpace(objStockTaxInfo.StockIsGSTInclusive)) recDetRow.ItemIsGSTInclusive = objStockTaxInfo.StockIsGSTInclusive; else recDetRow.ItemIsGSTInclusive = "Y";
                    recDetRow.ItemIsCapitalGoods = "N";
                    if (objStockTaxInfo.TaxPercent != null) recDetRow.ItemGSTPercent = (Decimal)objStockTaxInfo.TaxPercent;
                    if (!string.IsNullOrWhiteSpace(objStockTaxInfo.AcTariffID)) recDetRow.AcTariffID = objStockTaxInfo.AcTariffID;
                }
                else
                {
                    recDetRow.ItemIsGSTInclusive = "Y";
                    recDetRow.ItemIsCapitalGoods = "N";
                }

                // Every price variant is the posted value and the GST amounts are 0. Any GST
                // percent taken from the tax lookup is stored but does not change these figures.
                recDetRow.ItemUnitPriceInput = detRow.ItemUnitPrice;
                recDetRow.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                recDetRow.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                recDetRow.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                recDetRow.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                recDetRow.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                recDetRow.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                recDetRow.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                recDetRow.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                recDetRow.ItemGSTAmount = 0;
                recDetRow.ItemLocalGSTAmount = 0;
                recDetRow.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                recDetRow.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                recDetRow.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                recDetRow.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                recDetRow.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                recDetRow.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                // A negative quantity selects the sales return account and any other quantity the
                // sales account. In both cases the stock's own account wins, and the company
                // default is used when that is empty. Example: quantity -2 with no stock return
                // account posts to the company's AccountNoSalesReturn.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(lstAcStockCompany[0].AccountNoSalesReturn))
                    {
                        recDetRow.AccountNoItem = lstAcStockCompany[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        recDetRow.AccountNoItem = lstAcCompanySystemSetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(lstAcStockCompany[0].AccountNoSales))
                    {
                        recDetRow.AccountNoItem = lstAcStockCompany[0].AccountNoSales;
                    }
                    else
                    {
                        recDetRow.AccountNoItem = lstAcCompanySystemSetting[0].AccountNoSales;
                    }
                }
                // The GST account, department and job always come from the company settings. The
                // barcode comes from the resolved stock row, which is empty for a blank line.
                recDetRow.AccountNoGST = lstAcCompanySystemSetting[0].AccountNoGSTOutputControl;
                recDetRow.AcAccountDepartmentID = lstAcCompanySystemSetting[0].AcAccountDepartmentID;
                recDetRow.AcAccountJobID = lstAcCompanySystemSetting[0].AcAccountJobID;
                recDetRow.StockBarcode = lstAcStockCompany[0].StockBarcode;

                recDetRow.ItemRemark3 = "";

                var itemDescription = detRow.ItemRemark1;
                // Requires ItemRemark1 to be non-null, since its Length is read directly. A
                // description over 300 characters is cut to its first 300.
                recDetRow.EInvoiceItemDescription = itemDescription.Length <= 300 ? itemDescription : itemDescription.Substring(0, 300);
                recDetRow.EInvoiceItemUnitPrice = recDetRow.ItemUnitPriceWithoutGST;
                recDetRow.EInvoiceItemTaxRate = 0;
                recDetRow.EInvoiceItemTaxAmount = 0;
                recDetRow.EInvoiceItemSubTotal = recDetRow.ItemGrossTotalWithoutGST;
                recDetRow.EInvoiceItemTotalExcludingTax = recDetRow.ItemTotalPriceWithoutGST;
                recDetRow.EInvoiceItemQuantity = detRow.ItemQuantity;
                var itemUOM = detRow.AcStockUOMID;
                // The UOM is cut to its first five characters for the measurement field; for
                // example "CARTON12" becomes "CARTO". A null UOM is not handled here.
                recDetRow.EInvoiceItemMeasurement = itemUOM.Length <= 5 ? itemUOM : itemUOM.Substring(0, 5);
                recDetRow.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;

                // CLASSIFICATION / TAXTYPE VALIDATION
                var postedClassId = (detRow.AcEInvoiceItemClassificationID ?? "").Trim();
                var postedTaxTypeId = (detRow.AcEInvoiceItemTaxTypeID ?? "").Trim();

                if (!string.IsNullOrWhiteSpace(postedClassId))
                {
                    var p = Db.CreateParam("Id", postedClassId, DbType.String, null);
                    // COUNT(1) is 0 when the code is not in the master table. The queued failure
                    // names the code and the line's ItemNo, so one line can report a bad
                    // classification and a bad tax type together.
                    var n = Db.Scalar<int>("SELECT COUNT(1) FROM AcEInvoiceItemClassification WHERE AcEInvoiceItemClassificationID = @Id", new IDbDataParameter[] { p });
                    if (n == 0)
                    {
                        objValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var failureProperty = context.ParentContext.PropertyChain.BuildPropertyName("AcEInvoiceItemClassificationID");
                            var failureDescription = string.Format("E-Invoice Item Classification not exists. Code: {0} (ItemNo: {1})", postedClassId, detRow.ItemNo);
                            context.AddFailure(new ValidationFailure(failureProperty, failureDescription, postedClassId, "RecordNotExists"));
                        });
                    }
                }

                if (!string.IsNullOrWhiteSpace(postedTaxTypeId))
                {
                    var p = Db.CreateParam("Id", postedTaxTypeId, DbType.String, null);
                    var n = Db.Scalar<int>("SELECT COUNT(1) FROM AcEInvoiceItemTaxType WHERE AcEInvoiceItemTaxTypeID = @Id", new IDbDataParameter[] { p });
                    if (n == 0)
                    {
                        objValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var failureProperty = context.ParentContext.PropertyChain.BuildPropertyName("AcEInvoiceItemTaxTypeID");
                            var failureDescription = string.Format("E-Invoice Item Tax Type not exists. Code: {0} (ItemNo: {1})", postedTaxTypeId, detRow.ItemNo);
                            context.AddFailure(new ValidationFailure(failureProperty, failureDescription, postedTaxTypeId, "RecordNotExists"));
                        });
                    }
                }

                // Throws if either posted code was unknown. Past here, any posted code is known to
                // exist.
                resultHeader = objValidator.Validate(request.CustomerRefundNote);
                if (!resultHeader.IsValid) throw resultHeader.ToException();

                // E-INV CLASSIFICATION & TAXTYPE from Stock (single)
                var objAcStockCompany = lstAcStockCompany.FirstOrDefault();
                var stockTaxTypeId = (objAcStockCompany?.AcEInvoiceItemTaxTypeID ?? "").Trim();
                var stockClassId = (objAcStockCompany?.AcEInvoiceItemClassificationID ?? "").Trim();

                // Order of precedence for each code: the posted value, then the stock's own code,
                // then a fixed default literal. A posted code always overrides the stock master.
                recDetRow.AcEInvoiceItemTaxTypeID =
                    !string.IsNullOrWhiteSpace(postedTaxTypeId) ? postedTaxTypeId :
                    !string.IsNullOrWhiteSpace(stockTaxTypeId) ? stockTaxTypeId : "06";

                recDetRow.AcEInvoiceItemClassificationID =
                    !string.IsNullOrWhiteSpace(postedClassId) ? postedClassId :
                    !string.IsNullOrWhiteSpace(stockClassId) ? stockClassId : "022";

                recDetails.Add(recDetRow);
            }

            //============================= PROCESS SUM RECHEADER DETAILS ============================

            recHeader.DocumentPaymentCurrencyAmount = 0;
            // The sum covers the built payment rows. With no payments it stays 0, and the payment
            // amount mirrors it at rate 1.
            if (recPaymentDetails.Count > 0)
            {
                recHeader.DocumentPaymentCurrencyAmount = recPaymentDetails.Sum(item => item.ItemCurrencyPaymentAmount);
            }
            recHeader.DocumentPaymentAmount = recHeader.DocumentPaymentCurrencyAmount;

            // Exact decimal equality with no tolerance. Payments of 100.00 against a final amount
            // of 100.00 pass, while 99.99 fails, and the message shows both figures to two
            // decimals.
            if (recHeader.DocumentPaymentCurrencyAmount != recHeader.DocumentFinalAmount)
            {
                objValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var failureProperty = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var failureDescription = string.Format("Total payment amount should matched Document Total Amount. Total Payment Amount: {0:n2}; Document Total Amount: {1:n2}", recHeader.DocumentPaymentCurrencyAmount, recHeader.DocumentFinalAmount);
                    var failure = new ValidationFailure(failureProperty, failureDescription, docHeader.AcCusRefundNoteMID, "PaymentAmountNotMatchDocumentTotalAmount");
                    context.AddFailure(failure);
                });
            }
            resultHeader = objValidator.Validate(request.CustomerRefundNote);
            if (!resultHeader.IsValid)
            {
                throw resultHeader.ToException();
            }

            //============================= SAVE DOCUMENT ============================

            var dbTrans = Db.OpenTransaction();
            try
            {
                Db.Save(recHeader);

                foreach (AcCusRefundNoteD detRow in recDetails)
                {
                    Db.Save(detRow);
                }

                foreach (AcCusRefundNotePay detRow in recPaymentDetails)
                {
                    Db.Save(detRow);
                }

                dbTrans.Commit();
            }
            catch (Exception ex)
            {
                // After the rollback, the database error text is wrapped in a DocumentSaving
                // failure and thrown. The guard always fails here, because the rule just added
                // reports unconditionally.
                dbTrans.Rollback();
                objValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var failureProperty = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var failureDescription = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusRefundNoteMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(failureProperty, failureDescription, docHeader.AcCusRefundNoteMID, "DocumentSaving");
                    context.AddFailure(failure);
                });
                resultHeader = objValidator.Validate(request.CustomerRefundNote);
                if (!resultHeader.IsValid)
                {
                    throw resultHeader.ToException();
                }
            }

            //============================= POST DOCUMENT ============================

            string strPostingSteps = "";

            // Posting starts only after the commit and runs outside any transaction opened here.
            // Each procedure is keyed by the note number, in a fixed order: reset posting state,
            // GST, account, e-invoice, member point, stock, stock auto BOM. A failure skips the
            // remaining steps, and the saved note stays committed.
            try
            {
                #region PostingState

                strPostingSteps = "Posting State";

                IDbCommand cmdPostingState;
                cmdPostingState = Db.CreateCommand();
                // The 'RESET' literal is passed to the posting-state procedure together with the
                // note number, before any of the posting steps run.
                cmdPostingState.CommandText = "EXEC dbo.pfPostCusRefundNotePostingState @DocumentNumber, 'RESET'";
                cmdPostingState.CommandType = System.Data.CommandType.Text;
                cmdPostingState.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusRefundNoteMID));
                cmdPostingState.ExecNonQuery();

                #endregion

                #region GST

                strPostingSteps = "Posting GST";

                IDbCommand cmdGST;
                cmdGST = Db.CreateCommand();
                cmdGST.CommandText = "EXEC dbo.pfPostCusRefundNoteGST @DocumentNumber";
                cmdGST.CommandType = System.Data.CommandType.Text;
                cmdGST.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusRefundNoteMID));
                cmdGST.ExecNonQuery();

                #endregion

                #region Account

                strPostingSteps = "Posting Account";

                IDbCommand cmdAccount;
                cmdAccount = Db.CreateCommand();
                cmdAccount.CommandText = "EXEC dbo.pfPostCusRefundNoteAccount @DocumentNumber";
                cmdAccount.CommandType = System.Data.CommandType.Text;
                cmdAccount.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusRefundNoteMID));
                cmdAccount.ExecNonQuery();

                #endregion

                #region MYInvois

                strPostingSteps = "Posting E-Invoice";

                IDbCommand cmdEInvoiceMYS;
                cmdEInvoiceMYS = Db.CreateCommand();
                cmdEInvoiceMYS.CommandText = "EXEC dbo.pfPostCusRefundNoteEInvoice @DocumentNumber";
                cmdEInvoiceMYS.CommandType = System.Data.CommandType.Text;
                cmdEInvoiceMYS.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusRefundNoteMID));
                cmdEInvoiceMYS.ExecuteNonQuery();

                #endregion

                #region Member Point

                strPostingSteps = "Posting Member Point";

                IDbCommand cmdMemberPoint;
                cmdMemberPoint = Db.CreateCommand();
                cmdMemberPoint.CommandText = "EXEC dbo.pfPostCusRefundNoteMemberPoint @DocumentNumber";
                cmdMemberPoint.CommandType = System.Data.CommandType.Text;
                cmdMemberPoint.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusRefundNoteMID));
                cmdMemberPoint.ExecNonQuery();

                #endregion

                #region Stock

                strPostingSteps = "Posting Stock";

                IDbCommand cmdStock;
                cmdStock = Db.CreateCommand();
                cmdStock.CommandText = "EXEC dbo.pfPostCusRefundNoteStock @DocumentNumber";
                cmdStock.CommandType = System.Data.CommandType.Text;
                cmdStock.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusRefundNoteMID));
                cmdStock.ExecNonQuery();

                #endregion

                #region StockAUTOBOM
                strPostingSteps = "Posting Stock AUTO BOM";

                IDbCommand cmdStockAutoBOM;
                cmdStockAutoBOM = Db.CreateCommand();
                cmdStockAutoBOM.CommandText = "EXEC dbo.pfPostCusRefundNoteStockAutoBOM @DocumentNumber";
                cmdStockAutoBOM.CommandType = System.Data.CommandType.Text;
                cmdStockAutoBOM.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusRefundNoteMID));
                cmdStockAutoBOM.ExecNonQuery();
                #endregion

            }
            catch (Exception ex)
            {
                // Wraps the error in a DocumentPosting failure and throws it. Example: a failure
                // in the stock step reads "Document failed to post at [Posting Stock]. Document
                // Number: ..." followed by two line breaks and the database error text.
                objValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var failureProperty = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var failureDescription = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusRefundNoteMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(failureProperty, failureDescription, docHeader.AcCusRefundNoteMID, "DocumentPosting");
                    context.AddFailure(failure);
                });
                resultHeader = objValidator.Validate(request.CustomerRefundNote);
                if (!resultHeader.IsValid)
                {
                    throw resultHeader.ToException();
                }
            }

            // The response is read back from the database instead of echoing the request. It
            // therefore includes the values stored by the save and by the posting procedures.
            var response = new SelreVik.ServiceModel.Types.CustomerRefundNoteSimple();

            const string getHeadercmdText0 = @"
SELECT a.* FROM Acvw_AcCusRefundNoteM a
WHERE a.AcCusRefundNoteMID = @AcCusRefundNoteMID
";
            // The header is read from the Acvw_AcCusRefundNoteM view by note number; OrmLite's
            // Single returns null if no row matches.
            response.DocumentHeader = Db.Single<AcCusRefundNoteMSimple>(getHeadercmdText0,
                new
                {
                    AcCusRefundNoteMID = docHeader.AcCusRefundNoteMID
                });
            // Details and payments are selected by note ID and sorted by ItemNo in memory, so the
            // response lists the lines in item order whatever order they were saved in.
            response.DocumentDetails = Db.Select<AcCusRefundNoteDSimple>(o => o.AcCusRefundNoteMID == docHeader.AcCusRefundNoteMID).OrderBy(p => p.ItemNo).ToList();
            response.DocumentPaymentDetails = Db.Select<AcCusRefundNotePaySimple>(o => o.AcCusRefundNoteMID == docHeader.AcCusRefundNoteMID).OrderBy(p => p.ItemNo).ToList();

            return new CreateCustomerRefundNoteSimpleResponse { CustomerRefundNote = response };
        }
    }
}
