/*
 * Creates a customer credit note from a simplified request. The header, stock lines and knock-off
 * rows become full accounting records, are checked, are saved in one transaction and are then
 * posted by a chain of stored procedures. All checks share one validator, and a rule is added only
 * when a lookup or comparison fails. Each Validate call throws every failure gathered so far, so
 * the request can stop at the header, at a line, at a matching row, on save or during posting.
 * Header totals are summed from the request lines, accounts come from the settings of the
 * location's company, and e-invoice fields are filled from the company, the customer or the
 * request. The response is read back from the database after posting.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using SmartAccLibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using System.Data;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.Types.CustomerCreditNote;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every operation in this service needs an authenticated session. Post also needs the
    /// credit-note add permission named on it.
    /// </summary>
    [Authenticate]
    public class CustomerCreditNotesSimpleService : Service
    {
        private const int PageCount = 20;

        /// <summary>
        /// Post runs in stages: shape validation, header lookups, header and e-invoice
        /// construction, per-line checks and build, per-matching-row checks and build, header
        /// applied totals, one save transaction, then posting procedures outside that transaction.
        /// Each stage can throw through the shared validator, and no stage before the transaction
        /// writes anything.
        /// </summary>
        [RequiredPermission("CustomerCreditNote-Transaction.ADD")]
        public object Post(CreateCustomerCreditNoteSimple request)
        {
            // Posting procedures and the outstanding-document listing run on this connection, so
            // the timeout is raised well above the default before any command is created.
            Db.SetCommandTimeout(600); //default 30 seconds, extend to 10 mins.

            // The request is first mapped onto the simple model types. Fields are then copied by
            // hand into the full save records, so a new field must be set explicitly below or it
            // keeps the default of the new record.
            AcCusCreditNoteMSimple docHeader = request.CustomerCreditNote.DocumentHeader.ConvertTo<AcCusCreditNoteMSimple>();
            List<AcCusCreditNoteDSimple> docDetails = request.CustomerCreditNote.DocumentDetails.ConvertTo<List<AcCusCreditNoteDSimple>>();
            // A null knock-off list becomes an empty list, so the matching loop and the
            // applied-amount sum do nothing. The details list gets no such default, and the header
            // sums, the e-invoice match and the detail loop all read it directly.
            List<AcCusCreditNoteAsSimple> docMatchingDetails = request.CustomerCreditNote.DocumentKnockOffDetails.ConvertTo<List<AcCusCreditNoteAsSimple>>() ?? new List<AcCusCreditNoteAsSimple>();

            // These are the records that are actually saved. They start empty and are filled field
            // by field before the transaction opens.
            AcCusCreditNoteM docHeaderSave = new AcCusCreditNoteM();
            List<AcCusCreditNoteD> docDetailsSave = new List<AcCusCreditNoteD>();
            List<AcCusCreditNoteAs> docMatchingDetailsSave = new List<AcCusCreditNoteAs>();

            #region Validation - General Validation
            // The add validator checks the request's own shape before any database lookup runs,
            // and its failures end the request at once.
            CustomerCreditNoteSimple_Add_Validator avr =new CustomerCreditNoteSimple_Add_Validator();
            // Result is reassigned at every checkpoint, and only the latest Validate outcome
            // decides whether to throw.
            ValidationResult Result = new ValidationResult();
            
            // General validation
            Result = avr.Validate(request.CustomerCreditNote);
            if (!Result.IsValid)
            {
                // ToException wraps every failure in this result, so the caller sees all shape
                // errors together rather than only the first.
                throw Result.ToException();
            }

            // Failed lookups become rules on this one instance. It lives for the whole request and
            // is reused later to report save and posting errors.
            CustomerCreditNoteSimpleValidator validator = new CustomerCreditNoteSimpleValidator();

            var cmdCheckDocument = Db.CreateCommand();
            // Only whether a row matches matters. The selected constant is never read, because the
            // test is on null versus non-null.
            cmdCheckDocument.CommandText = "SELECT 1 As Record FROM AcCusCreditNoteM WHERE AcCusCreditNoteMID = @AcCusCreditNoteMID";
            cmdCheckDocument.CommandType = CommandType.Text;
            // Each lookup parameter is typed as a string and takes its value straight from the
            // request header.
            cmdCheckDocument.Parameters.Add(Db.CreateParam("AcCusCreditNoteMID", docHeader.AcCusCreditNoteMID, typeof(string)));
            // ExecuteScalar returns null when no row matches, so a non-null result means this
            // credit note number is already in use.
            if (cmdCheckDocument.ExecuteScalar() != null)
            {
                // Rules are added to this one validator only when a lookup fails. Every later
                // Validate call re-runs all rules added so far, so failures pile up and are
                // reported together at the next check.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    // Every rule reports under a property name built from the current property
                    // chain. The credit note number is the attempted value, so all failures point
                    // back at this document.
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errorMsg = String.Format("{0}", "Record already exists. Credit Note Number: " + docHeader.AcCusCreditNoteMID);
                    // The fourth argument is the error code the caller receives. This check uses
                    // RecordExists, while the other existence checks use RecordNotExists.
                    var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "RecordExists");

                    // The failure is recorded only when Validate runs this rule. Adding the rule
                    // reports nothing by itself.
                    context.AddFailure(failure);
                });
            }

            var cmdCheckLocation = Db.CreateCommand();
            cmdCheckLocation.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmdCheckLocation.CommandType = CommandType.Text;
            cmdCheckLocation.Parameters.Add(Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string)));
            // A null result means no location row exists. The rule waits for the header
            // checkpoint, so the customer and salesman checks still run and their failures are
            // reported in the same exception.
            if (cmdCheckLocation.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errorMsg = String.Format("{0}", "Location not exists. Location ID: " + docHeader.AcLocationID);
                    var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "RecordNotExists");

                    context.AddFailure(failure);
                });
            }

            var cmdCheckCustomer = Db.CreateCommand();
            cmdCheckCustomer.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            cmdCheckCustomer.CommandType = CommandType.Text;
            cmdCheckCustomer.Parameters.Add(Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, typeof(string)));
            // The customer must exist because its term, salesman and currency are copied onto the
            // header, and the outstanding-document listing is queried by its ID.
            if (cmdCheckCustomer.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errorMsg = String.Format("{0}", "Customer not exists. Customer ID: " + docHeader.AcCustomerID);
                    var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "RecordNotExists");

                    context.AddFailure(failure);
                });
            }

            // This flag only records whether a salesman was supplied. An unknown salesman still
            // sets it, but the header checkpoint throws before the flag is read.
            bool isSalesmanValidationValid = false;
            // A null salesman skips the lookup. The header then takes the customer's own salesman
            // instead of the request's.
            if (docHeader.AcSalesmanID != null)
            {
                isSalesmanValidationValid = true;
                var cmdCheckSalesman = Db.CreateCommand();
                cmdCheckSalesman.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                cmdCheckSalesman.CommandType = CommandType.Text;
                cmdCheckSalesman.Parameters.Add(Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID, typeof(string)));
                // An unknown salesman adds a RecordNotExists failure that names the supplied ID.
                if (cmdCheckSalesman.ExecuteScalar() == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMsg = String.Format("{0}", "Salesman not exists. Salesman ID: " + docHeader.AcSalesmanID);
                        var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "RecordNotExists");

                        context.AddFailure(failure);
                    });
                }
            }

            // Header-level failures (duplicate number, unknown location, customer or salesman)
            // stop the request here, before any company or customer data is read.
            Result = validator.Validate(request.CustomerCreditNote);
            if (!Result.IsValid)
            {
                // At this point the validator holds only header rules, so the exception lists
                // every header problem found, not just the first one.
                throw Result.ToException();
            }
            #endregion 

            //Get company
            var residLocation = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);
            // The company comes from the location, so the location must already exist. The check
            // above guarantees that.
            string companyId = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { residLocation });
            // Every created and edited row is stamped with this fixed user name, not with the
            // caller's identity.
            string userId = "WEB API";

            //Get AcCompanySystemSetting
            List<AcCompanySystemSetting> companySystemSetting = null;
            // This company parameter is created once and reused by the settings query here and by
            // every per-line stock lookup in the detail loop.
            var resCompanyID = Db.CreateParam("AcCompanyID", companyId, dbType: DbType.String);
            // Later code reads companySystemSetting[0] without a count check, so the company must
            // have a settings row.
            companySystemSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, EInvoiceMYSConsolidateByDaysAfterMonth " +
                "FROM AcCompanySystemSetting " +
                "WHERE AcCompanyID = @AcCompanyID", new[] { resCompanyID });

             
            // Only the ID, term, salesman and currency columns are loaded, so the other AcCustomer
            // fields stay at their defaults in customerInfo.
            List<AcCustomer> customerInfo = null;
            var resAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, dbType: DbType.String);
            // customerInfo[0] is used the same way, so this relies on the customer existence check
            // above.
            customerInfo = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID " +
             "FROM AcCustomer " +
             "WHERE AcCustomerID = @AcCustomerID", new[] { resAcCustomerID });

            //Insert into AcCusCreditNoteM (Header)

            if (isSalesmanValidationValid == false)
            {
                // This branch runs when the request has no salesman. It differs from the else
                // branch only in taking AcSalesmanID from the customer record, so a change to any
                // other header field must be made in both branches.
                docHeaderSave.AcAccountDepartmentID = companySystemSetting[0].AcAccountDepartmentID;
                docHeaderSave.AcAccountJobID = companySystemSetting[0].AcAccountJobID;
                docHeaderSave.AcCompanyID = companyId;
                docHeaderSave.AccountNoDiscount = companySystemSetting[0].AccountNoSalesDiscount;
                docHeaderSave.AccountNoTax = companySystemSetting[0].AccountNoSalesTax;
                docHeaderSave.AccountNoTrade = companySystemSetting[0].AccountNoTradeDebtorControl;
                // Country, note, export declaration number and SST certificate are stored as empty
                // strings rather than left null.
                docHeaderSave.AcCountryID = "";
                // The currency comes from the customer, not the request. The outstanding-document
                // listing later filters by this same currency, so knock-offs are only checked
                // against documents in the customer's currency.
                docHeaderSave.AcCurrencyID = customerInfo[0].AcCurrencyID;
                docHeaderSave.AcCusCreditNoteMID = docHeader.AcCusCreditNoteMID;
                docHeaderSave.AcCustomerID = docHeader.AcCustomerID;
                docHeaderSave.AcLocationID = docHeader.AcLocationID;
                // The customer's default salesman is used because the request supplied none.
                docHeaderSave.AcSalesmanID = customerInfo[0].AcSalesmanID;
                docHeaderSave.AcTermID = customerInfo[0].AcTermID;
                docHeaderSave.CreateBy = userId;
                docHeaderSave.CreateDate = DateTime.Now;
                // The currency rate is fixed at 1, so every local amount below is copied unchanged
                // from the document amount.
                docHeaderSave.CurrencyRate = 1;
                // Header totals are recomputed from the lines the caller sent, and any header
                // total in the request is ignored. Lines with total prices of 40.00 and 60.00 give
                // an item total price of 100.00. An empty line list gives zero for all three sums.
                docHeaderSave.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
                docHeaderSave.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
                docHeaderSave.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
                // No document discount or tax is applied, so net equals the sum of line prices.
                // With lines summing to 100.00 and a cent balance of -0.02, the final amount is
                // 99.98.
                docHeaderSave.DocumentNetAmount = docHeaderSave.DocumentItemTotalPrice;
                // The cent balance is the only header amount taken as sent. It feeds both the
                // final amount and, later, the e-invoice rounding amount.
                docHeaderSave.DocumentCentBalance = docHeader.DocumentCentBalance;
                docHeaderSave.DocumentFinalAmount = docHeaderSave.DocumentNetAmount + docHeaderSave.DocumentCentBalance;
                // Only the date part is kept, so a time sent by the caller does not affect the
                // stored date.
                docHeaderSave.DocumentDate = docHeader.DocumentDate.Date;
                // The document discount is zero with an empty discount type, so document-level
                // discount never changes the net amount.
                docHeaderSave.DocumentDiscountAmount = 0;
                docHeaderSave.DocumentDiscountType = "";
                // With GST off, each with-GST and without-GST variant equals the plain total, and
                // every GST amount is zero.
                docHeaderSave.DocumentItemDiscountAmountWithGST = docHeaderSave.DocumentItemDiscountTotal;
                docHeaderSave.DocumentItemDiscountAmountWithoutGST = docHeaderSave.DocumentItemDiscountTotal;
                docHeaderSave.DocumentItemGrossTotalWithGST = docHeaderSave.DocumentItemGrossTotal;
                docHeaderSave.DocumentItemGrossTotalWithoutGST = docHeaderSave.DocumentItemGrossTotal;
                docHeaderSave.DocumentItemGSTAmount = 0;
                docHeaderSave.DocumentItemLocalGSTAmount = 0;
                docHeaderSave.DocumentItemTotalPriceWithGST = docHeaderSave.DocumentItemTotalPrice;
                docHeaderSave.DocumentItemTotalPriceWithoutGST = docHeaderSave.DocumentItemTotalPrice;
                // The local cent balance and local final amount repeat the currency values because
                // the rate is 1.
                docHeaderSave.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
                docHeaderSave.DocumentLocalDiscountAmount = 0;
                docHeaderSave.DocumentLocalFinalAmount = docHeaderSave.DocumentFinalAmount;
                docHeaderSave.DocumentLocalItemDiscountTotalWithGST = docHeaderSave.DocumentItemDiscountTotal;
                docHeaderSave.DocumentLocalItemDiscountTotalWithoutGST = docHeaderSave.DocumentItemDiscountTotal;
                docHeaderSave.DocumentLocalItemGrossTotal = docHeaderSave.DocumentItemGrossTotal;
                docHeaderSave.DocumentLocalItemGrossTotalWithGST = docHeaderSave.DocumentItemGrossTotal;
                docHeaderSave.DocumentLocalItemGrossTotalWithoutGST = docHeaderSave.DocumentItemGrossTotal;
                docHeaderSave.DocumentLocalItemTotalPrice = docHeaderSave.DocumentItemTotalPrice;
                // The local net amount is the item total price, which equals DocumentNetAmount
                // because no document discount applies.
                docHeaderSave.DocumentLocalNetAmount = docHeaderSave.DocumentItemTotalPrice;
                docHeaderSave.DocumentNote = "";
                // Remarks, your reference, reference number and all ship-to fields are copied from
                // the request without defaults, so a null in the request stays null.
                docHeaderSave.DocumentRemark = docHeader.DocumentRemark;
                docHeaderSave.DocumentYourReference = docHeader.DocumentYourReference;
                docHeaderSave.EditBy = userId;
                docHeaderSave.EditDate = DateTime.Now;
                docHeaderSave.ExportDeclarationNumber = "";
                docHeaderSave.ExtraRemark1 = docHeader.ExtraRemark1;
                docHeaderSave.ExtraRemark2 = docHeader.ExtraRemark2;
                docHeaderSave.ExtraRemark3 = docHeader.ExtraRemark3;
                docHeaderSave.ExtraRemark4 = docHeader.ExtraRemark4;
                // Flags are stored as Y/N strings. The document starts uncancelled, with GST, SLT
                // and SVT off and cent rounding on.
                docHeaderSave.IsCancel = "N";
                docHeaderSave.IsEnableGST = "N";
                docHeaderSave.IsEnableSLT = "N";
                docHeaderSave.IsEnableSVT = "N";
                docHeaderSave.IsRoundCent = "Y";
                docHeaderSave.RefDocumentNo = docHeader.RefDocumentNo;
                docHeaderSave.ShipToAddress1 = docHeader.ShipToAddress1;
                docHeaderSave.ShipToAddress2 = docHeader.ShipToAddress2;
                docHeaderSave.ShipToAddress3 = docHeader.ShipToAddress3;
                docHeaderSave.ShipToAddress4 = docHeader.ShipToAddress4;
                docHeaderSave.ShipToAttention = docHeader.ShipToAttention;
                docHeaderSave.ShipToContact1 = docHeader.ShipToContact1;
                docHeaderSave.ShipToContact2 = docHeader.ShipToContact2;
                docHeaderSave.ShipToFax = docHeader.ShipToFax;
                docHeaderSave.ShipToPhone1 = docHeader.ShipToPhone1;
                docHeaderSave.ShipToPhone2 = docHeader.ShipToPhone2;
                docHeaderSave.ShipToRemark = docHeader.ShipToRemark;
                docHeaderSave.ShipToShipVia = docHeader.ShipToShipVia;
                docHeaderSave.SSTExemptionCertNumber = "";
                // Stamp starts at 0 for this new header, and each line and matching row does the
                // same.
                docHeaderSave.Stamp = 0;
            }
            else
            {
                // This branch matches the one above except that the salesman comes from the
                // request, and the lookup has already confirmed that salesman exists.
                docHeaderSave.AcAccountDepartmentID = companySystemSetting[0].AcAccountDepartmentID;
                docHeaderSave.AcAccountJobID = companySystemSetting[0].AcAccountJobID;
                docHeaderSave.AcCompanyID = companyId;
                docHeaderSave.AccountNoDiscount = companySystemSetting[0].AccountNoSalesDiscount;
                docHeaderSave.AccountNoTax = companySystemSetting[0].AccountNoSalesTax;
                docHeaderSave.AccountNoTrade = companySystemSetting[0].AccountNoTradeDebtorControl;
                docHeaderSave.AcCountryID = "";
                docHeaderSave.AcCurrencyID = customerInfo[0].AcCurrencyID;
                docHeaderSave.AcCusCreditNoteMID = docHeader.AcCusCreditNoteMID;
                docHeaderSave.AcCustomerID = docHeader.AcCustomerID;
                docHeaderSave.AcLocationID = docHeader.AcLocationID;
                docHeaderSave.AcSalesmanID = docHeader.AcSalesmanID;                
                docHeaderSave.AcTermID = customerInfo[0].AcTermID;
                docHeaderSave.CreateBy = userId;
                docHeaderSave.CreateDate = DateTime.Now;
                // The same rate-1 rule holds here: every local amount below is copied from its
                // currency counterpart.
                docHeaderSave.CurrencyRate = 1;
                docHeaderSave.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
                docHeaderSave.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
                docHeaderSave.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
                docHeaderSave.DocumentNetAmount = docHeaderSave.DocumentItemTotalPrice;
                docHeaderSave.DocumentCentBalance = docHeader.DocumentCentBalance;
                docHeaderSave.DocumentFinalAmount = docHeaderSave.DocumentNetAmount + docHeaderSave.DocumentCentBalance;
                // Only the date part of the request date is kept, the same as in the other branch.
                docHeaderSave.DocumentDate = docHeader.DocumentDate.Date;
                docHeaderSave.DocumentDiscountAmount = 0;
                docHeaderSave.DocumentDiscountType = "";
                docHeaderSave.DocumentItemDiscountAmountWithGST = docHeaderSave.DocumentItemDiscountTotal;
                docHeaderSave.DocumentItemDiscountAmountWithoutGST = docHeaderSave.DocumentItemDiscountTotal;
                docHeaderSave.DocumentItemGrossTotalWithGST = docHeaderSave.DocumentItemGrossTotal;
                docHeaderSave.DocumentItemGrossTotalWithoutGST = docHeaderSave.DocumentItemGrossTotal;
                docHeaderSave.DocumentItemGSTAmount = 0;
                docHeaderSave.DocumentItemLocalGSTAmount = 0;
                docHeaderSave.DocumentItemTotalPriceWithGST = docHeaderSave.DocumentItemTotalPrice;
                docHeaderSave.DocumentItemTotalPriceWithoutGST = docHeaderSave.DocumentItemTotalPrice;
                docHeaderSave.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
                docHeaderSave.DocumentLocalDiscountAmount = 0;
                docHeaderSave.DocumentLocalFinalAmount = docHeaderSave.DocumentFinalAmount;
                docHeaderSave.DocumentLocalItemDiscountTotalWithGST = docHeaderSave.DocumentItemDiscountTotal;
                docHeaderSave.DocumentLocalItemDiscountTotalWithoutGST = docHeaderSave.DocumentItemDiscountTotal;
                docHeaderSave.DocumentLocalItemGrossTotal = docHeaderSave.DocumentItemGrossTotal;
                docHeaderSave.DocumentLocalItemGrossTotalWithGST = docHeaderSave.DocumentItemGrossTotal;
                docHeaderSave.DocumentLocalItemGrossTotalWithoutGST = docHeaderSave.DocumentItemGrossTotal;
                docHeaderSave.DocumentLocalItemTotalPrice = docHeaderSave.DocumentItemTotalPrice;
                docHeaderSave.DocumentLocalNetAmount = docHeaderSave.DocumentItemTotalPrice;
                docHeaderSave.DocumentNote = "";
                docHeaderSave.DocumentRemark = docHeader.DocumentRemark;
                docHeaderSave.DocumentYourReference = docHeader.DocumentYourReference;
                docHeaderSave.EditBy = userId;
                docHeaderSave.EditDate = DateTime.Now;
                docHeaderSave.ExportDeclarationNumber = "";
                docHeaderSave.ExtraRemark1 = docHeader.ExtraRemark1;
                docHeaderSave.ExtraRemark2 = docHeader.ExtraRemark2;
                docHeaderSave.ExtraRemark3 = docHeader.ExtraRemark3;
                docHeaderSave.ExtraRemark4 = docHeader.ExtraRemark4;
                docHeaderSave.IsCancel = "N";
                docHeaderSave.IsEnableGST = "N";
                docHeaderSave.IsEnableSLT = "N";
                docHeaderSave.IsEnableSVT = "N";
                docHeaderSave.IsRoundCent = "Y";
                docHeaderSave.RefDocumentNo = docHeader.RefDocumentNo;
                docHeaderSave.ShipToAddress1 = docHeader.ShipToAddress1;
                docHeaderSave.ShipToAddress2 = docHeader.ShipToAddress2;
                docHeaderSave.ShipToAddress3 = docHeader.ShipToAddress3;
                docHeaderSave.ShipToAddress4 = docHeader.ShipToAddress4;
                docHeaderSave.ShipToAttention = docHeader.ShipToAttention;
                docHeaderSave.ShipToContact1 = docHeader.ShipToContact1;
                docHeaderSave.ShipToContact2 = docHeader.ShipToContact2;
                docHeaderSave.ShipToFax = docHeader.ShipToFax;
                docHeaderSave.ShipToPhone1 = docHeader.ShipToPhone1;
                docHeaderSave.ShipToPhone2 = docHeader.ShipToPhone2;
                docHeaderSave.ShipToRemark = docHeader.ShipToRemark;
                docHeaderSave.ShipToShipVia = docHeader.ShipToShipVia;
                docHeaderSave.SSTExemptionCertNumber = "";
                docHeaderSave.Stamp = 0;
                
            }
            #region E-Invoicing - Part 10 E-Invoice MYS : Initial Data for AcCusCreditNoteM
            // The helper receives this request's connection, and every e-invoice lookup below goes
            // through it.
            EInvoiceMYSHelper EInvoiceMYSHelperObj = new EInvoiceMYSHelper(Db);

            // The e-invoice switch depends on the document date as well as the company, so
            // back-dated documents can fall on either side.
            bool IsEnableEInvoiceMYS = EInvoiceMYSHelperObj.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, companyId);
            EInvoiceMYSHelperObj.GetCompanySystemSetting(companyId);

            // The company and customer e-invoice profiles are loaded once. The company fills the
            // supplier fields, and the customer fills the not-applicable check, the buyer
            // fallbacks and the e-invoice currency.
            AcCompany AcCompanyObj = EInvoiceMYSHelperObj.GetAcCompany(companyId);
            AcCustomer AcCustomerObj = EInvoiceMYSHelperObj.GetAcCustomer(docHeader.AcCustomerID);

            // When true, request buyer fields override the customer profile field by field. When
            // false, the request's buyer fields are not read at all.
            bool IsUseTransactionBuyerElement = docHeader.IsUseTransactionBuyerElement;

            // The stored flag is the Y/N form of the date-and-company check above.
            docHeaderSave.IsEnableEInvoiceMYS = EInvoiceMYSHelperObj.BooleanToStringYN(IsEnableEInvoiceMYS);

            //Not Consolidated
            docHeaderSave.IsConsolidatedEInvoice = "N";

            //E-Invoice General Field
            docHeaderSave.EInvoiceDocumentNumber_Consolidated = string.Empty;

            //Document Classification (Validation)

            if (docHeader.AcEInvoiceDocumentFlowID == "Open")
            {
                // A flow named on the request takes priority over the customer's setting. Open and
                // Ready to Submit both set document type 02 and document tax type 06; only the
                // flow name differs.
                docHeaderSave.AcEInvoiceDocumentFlowID = "Open";
                docHeaderSave.AcEInvoiceDocumentTypeID = "02";
                docHeaderSave.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Ready to Submit")
            {
                docHeaderSave.AcEInvoiceDocumentFlowID = "Ready to Submit";
                docHeaderSave.AcEInvoiceDocumentTypeID = "02";
                docHeaderSave.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Not Applicable")
            {
                // Not Applicable sets type NA and clears the document tax type. Because the
                // matching-document block later runs only for type 02, it is skipped for this
                // type.
                docHeaderSave.AcEInvoiceDocumentFlowID = "Not Applicable";
                docHeaderSave.AcEInvoiceDocumentTypeID = "NA";
                docHeaderSave.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else if (AcCustomerObj.EInvoiceIsNotApplicable == "Y")
            {
                // When the request names no recognised flow, a customer marked not applicable
                // makes the document not applicable too.
                docHeaderSave.AcEInvoiceDocumentFlowID = "Not Applicable";
                docHeaderSave.AcEInvoiceDocumentTypeID = "NA";
                docHeaderSave.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else
            {
                // Every other case falls back to Ready to Submit, including a null flow or an
                // unrecognised flow name on a customer who is not marked not applicable.
                docHeaderSave.AcEInvoiceDocumentFlowID = "Ready to Submit";
                docHeaderSave.AcEInvoiceDocumentTypeID = "02";
                docHeaderSave.AcEInvoiceItemTaxTypeID_Document = "06";
            }


            // The consolidation dates are set only when e-invoicing applies for this date and
            // company. Otherwise they keep the defaults of the new record.
            if (IsEnableEInvoiceMYS)
            {
                DateTime DocumentDate = docHeader.DocumentDate.Date;
                // AddMonths clamps the day when needed. For a document on 31 January it gives 28
                // or 29 February, and DocumentMonth1 becomes 1 February.
                DateTime DocumentMonth1Start = DocumentDate.AddMonths(1);
                DateTime DocumentMonth1 = new DateTime(DocumentMonth1Start.Year, DocumentMonth1Start.Month, 1);
                DateTime ConsolidatedEInvoiceEligibleSubmitDateFrom = DocumentDate;
                // The eligible window ends on the 7th of the month after the document: a document
                // on 15 March may be submitted from 15 March to 7 April.
                DateTime ConsolidatedEInvoiceEligibleSubmitDateTo = new DateTime(DocumentMonth1.Year, DocumentMonth1.Month, 7);
                // The submission window runs from the document date to the 7th of the following
                // month. The scheduled date is the first of the next month plus the setting minus
                // one. For a document on the 15th with a setting of 10, that is the 10th of the
                // next month. AddMonths may clamp the day, but only the year and month are used.
                DateTime ConsolidatedEInvoiceScheduledSubmitDate = DocumentMonth1.AddDays(companySystemSetting[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);

                // The settings row read earlier supplies the day count. These three dates are the
                // only consolidation data stored on the header.
                docHeaderSave.ConsolidatedEInvoiceEligibleSubmitDateFrom = ConsolidatedEInvoiceEligibleSubmitDateFrom;
                docHeaderSave.ConsolidatedEInvoiceEligibleSubmitDateTo = ConsolidatedEInvoiceEligibleSubmitDateTo;
                docHeaderSave.ConsolidatedEInvoiceScheduledSubmitDate = ConsolidatedEInvoiceScheduledSubmitDate;
            }

            //E-Invoice Part 1: Supplier Information

            //Part 1 - Section 1.1 - A01 until A05  : Input Data from E-Invoice Supplier Information Table
            docHeaderSave.EInvoiceRegName_Supplier = AcCompanyObj.EInvoiceRegName;
            // Supplier fields are copied from the company with no fallbacks, so an empty value on
            // the company stays empty on the document.
            docHeaderSave.EInvoiceRegTIN_Supplier = AcCompanyObj.EInvoiceRegTIN;
            docHeaderSave.EInvoiceRegNumber_Supplier = AcCompanyObj.EInvoiceRegNumber;
            docHeaderSave.EInvoiceSupplierIsMalaysian = AcCompanyObj.EInvoiceIsMalaysian;
            docHeaderSave.EInvoiceSupplierRegType = AcCompanyObj.EInvoiceRegType;
            docHeaderSave.EInvoiceSupplierRegNumber_NRIC = AcCompanyObj.EInvoiceRegNumber_NRIC;
            docHeaderSave.EInvoiceSupplierRegNumber_PASSPORT = AcCompanyObj.EInvoiceRegNumber_PASSPORT;
            docHeaderSave.EInvoiceSupplierRegNumber_BRN = AcCompanyObj.EInvoiceRegNumber_BRN;
            docHeaderSave.EInvoiceSupplierRegNumber_ARMY = AcCompanyObj.EInvoiceRegNumber_ARMY;
            docHeaderSave.EInvoiceRegSSTNumber_Supplier = AcCompanyObj.EInvoiceRegSSTNumber;
            docHeaderSave.EInvoiceRegTourismTaxRegNumber_Supplier = AcCompanyObj.EInvoiceRegTourismTaxRegNumber;
            docHeaderSave.EInvoiceRegEmail_Supplier = AcCompanyObj.EInvoiceRegEmail;
            docHeaderSave.AcEInvoiceSupplierMSICID_Supplier = AcCompanyObj.AcEInvoiceSupplierMSICID;
            docHeaderSave.EInvoiceRegBusinessActivityDescription_Supplier = AcCompanyObj.EInvoiceRegBusinessActivityDescription;

            //Part 1 - Section 1.2 - A11 until A18  : Input Data from E-Invoice Supplier Information Table
            docHeaderSave.EInvoiceAddressLine0_Supplier = AcCompanyObj.EInvoiceAddressLine0;
            // The supplier address and contact number are copied the same way, with no NA or
            // constant defaults.
            docHeaderSave.EInvoiceAddressLine1_Supplier = AcCompanyObj.EInvoiceAddressLine1;
            docHeaderSave.EInvoiceAddressLine2_Supplier = AcCompanyObj.EInvoiceAddressLine2;
            docHeaderSave.EInvoiceAddressPostalZone_Supplier = AcCompanyObj.EInvoiceAddressPostalZone;
            docHeaderSave.EInvoiceAddressCityName_Supplier = AcCompanyObj.EInvoiceAddressCityName;
            docHeaderSave.AcEInvoiceAddressStateID_Supplier = AcCompanyObj.AcEInvoiceAddressStateID;
            docHeaderSave.AcEInvoiceAddressCountryID_Supplier = AcCompanyObj.AcEInvoiceAddressCountryID;
            docHeaderSave.EInvoiceRegContactNumber_Supplier = AcCompanyObj.EInvoiceRegContactNumber;


            // There are two ways to fill the buyer. One uses the customer profile only. The other
            // takes each field from the request and falls back to the profile field by field.
            if (!IsUseTransactionBuyerElement)
            {
                //E-Invoice Part 2: Buyer Information

                //Part 2 - Section 2.1 - B01 until B05  : Input Data from E-Invoice Buyer Information Table
                docHeaderSave.EInvoiceRegName_Buyer = AcCustomerObj.EInvoiceRegName;
                // In this path the buyer comes entirely from the customer's e-invoice profile,
                // apart from the defaults for empty values.
                docHeaderSave.EInvoiceRegTIN_Buyer = AcCustomerObj.EInvoiceRegTIN;
                // A buyer with no TIN on record gets a fixed placeholder TIN, so the field is
                // never left empty.
                if (String.IsNullOrEmpty(docHeaderSave.EInvoiceRegTIN_Buyer))
                {
                    docHeaderSave.EInvoiceRegTIN_Buyer = "EI00000000010";
                }

                // The general registration number is stored as it is here, and the type-specific
                // slot below may reuse it.
                docHeaderSave.EInvoiceRegNumber_Buyer = AcCustomerObj.EInvoiceRegNumber;
                docHeaderSave.EInvoiceBuyerIsMalaysian = AcCustomerObj.EInvoiceIsMalaysian;
                // The registration type decides which type-specific slot is filled. Any other
                // type, including empty, leaves all four slots unset in this path.
                docHeaderSave.EInvoiceBuyerRegType = AcCustomerObj.EInvoiceRegType;
                // Only the registration number matching the buyer's type is filled. If the
                // customer has no type-specific number, the general registration number is used.
                if (docHeaderSave.EInvoiceBuyerRegType == "NRIC")
                {
                    docHeaderSave.EInvoiceBuyerRegNumber_NRIC = AcCustomerObj.EInvoiceRegNumber_NRIC;
                    if (String.IsNullOrEmpty(docHeaderSave.EInvoiceBuyerRegNumber_NRIC))
                    {
                        // For example, type NRIC with no NRIC number on the customer but a general
                        // number of 123 stores 123 in the NRIC slot.
                        docHeaderSave.EInvoiceBuyerRegNumber_NRIC = docHeaderSave.EInvoiceRegNumber_Buyer;
                    }
                }
                else if (docHeaderSave.EInvoiceBuyerRegType == "BRN")
                {
                    docHeaderSave.EInvoiceBuyerRegNumber_BRN = AcCustomerObj.EInvoiceRegNumber_BRN;
                    if (String.IsNullOrEmpty(docHeaderSave.EInvoiceBuyerRegNumber_BRN))
                    {
                        // The same fallback applies to BRN: if the customer has no BRN number, the
                        // general registration number is used.
                        docHeaderSave.EInvoiceBuyerRegNumber_BRN = docHeaderSave.EInvoiceRegNumber_Buyer;
                    }
                }
                else if (docHeaderSave.EInvoiceBuyerRegType == "PASSPORT")
                {
                    docHeaderSave.EInvoiceBuyerRegNumber_PASSPORT = AcCustomerObj.EInvoiceRegNumber_PASSPORT;
                    if (String.IsNullOrEmpty(docHeaderSave.EInvoiceBuyerRegNumber_PASSPORT))
                    {
                        docHeaderSave.EInvoiceBuyerRegNumber_PASSPORT = docHeaderSave.EInvoiceRegNumber_Buyer;
                    }
                }
                else if (docHeaderSave.EInvoiceBuyerRegType == "ARMY")
                {
                    docHeaderSave.EInvoiceBuyerRegNumber_ARMY = AcCustomerObj.EInvoiceRegNumber_ARMY;
                    if (String.IsNullOrEmpty(docHeaderSave.EInvoiceBuyerRegNumber_ARMY))
                    {
                        docHeaderSave.EInvoiceBuyerRegNumber_ARMY = docHeaderSave.EInvoiceRegNumber_Buyer;
                    }
                }
                // Empty optional buyer fields become "NA", and an empty state or country gets a
                // fixed code. This way no buyer field is stored blank.
                docHeaderSave.EInvoiceRegSSTNumber_Buyer = AcCustomerObj.EInvoiceRegSSTNumber;
                // An empty SST number on the customer is stored as NA.
                if (String.IsNullOrEmpty(docHeaderSave.EInvoiceRegSSTNumber_Buyer))
                {
                    docHeaderSave.EInvoiceRegSSTNumber_Buyer = "NA";
                }
                docHeaderSave.EInvoiceRegEmail_Buyer = AcCustomerObj.EInvoiceRegEmail;
                if (String.IsNullOrEmpty(docHeaderSave.EInvoiceRegEmail_Buyer))
                {
                    docHeaderSave.EInvoiceRegEmail_Buyer = "NA";
                }

                //Part 2 - Section B1.2 - B11 until B18  : Input Data from E-Invoice Buyer Information Table
                docHeaderSave.EInvoiceAddressLine0_Buyer = AcCustomerObj.EInvoiceAddressLine0;
                // Address lines are copied as they are with no NA fallback, unlike postal zone,
                // city, state, country and contact number.
                docHeaderSave.EInvoiceAddressLine1_Buyer = AcCustomerObj.EInvoiceAddressLine1;
                docHeaderSave.EInvoiceAddressLine2_Buyer = AcCustomerObj.EInvoiceAddressLine2;
                docHeaderSave.EInvoiceAddressPostalZone_Buyer = AcCustomerObj.EInvoiceAddressPostalZone;
                if (String.IsNullOrEmpty(docHeaderSave.EInvoiceAddressPostalZone_Buyer))
                {
                    docHeaderSave.EInvoiceAddressPostalZone_Buyer = "NA";
                }
                docHeaderSave.EInvoiceAddressCityName_Buyer = AcCustomerObj.EInvoiceAddressCityName;
                if (String.IsNullOrEmpty(docHeaderSave.EInvoiceAddressCityName_Buyer))
                {
                    docHeaderSave.EInvoiceAddressCityName_Buyer = "NA";
                }
                docHeaderSave.AcEInvoiceAddressStateID_Buyer = AcCustomerObj.AcEInvoiceAddressStateID;
                if (String.IsNullOrEmpty(docHeaderSave.AcEInvoiceAddressStateID_Buyer))
                {
                    docHeaderSave.AcEInvoiceAddressStateID_Buyer = "17";
                }
                docHeaderSave.AcEInvoiceAddressCountryID_Buyer = AcCustomerObj.AcEInvoiceAddressCountryID;
                if (String.IsNullOrEmpty(docHeaderSave.AcEInvoiceAddressCountryID_Buyer))
                {
                    docHeaderSave.AcEInvoiceAddressCountryID_Buyer = "MYS";
                }
                docHeaderSave.EInvoiceRegContactNumber_Buyer = AcCustomerObj.EInvoiceRegContactNumber;
                if (String.IsNullOrEmpty(docHeaderSave.EInvoiceRegContactNumber_Buyer))
                {
                    docHeaderSave.EInvoiceRegContactNumber_Buyer = "NA";
                }
            }
            else
            {
                //E-Invoice Part 2: Buyer Information

                //Part 2 - Section 2.1 - B01 until B05  : Input Data from E-Invoice Buyer Information Table
                if (docHeader.EInvoiceRegName_Buyer != null)
                {
                    // A null request value means not supplied and falls back to the customer. An
                    // empty string counts as supplied, and it is replaced only where an
                    // IsNullOrEmpty default follows.
                    docHeaderSave.EInvoiceRegName_Buyer = docHeader.EInvoiceRegName_Buyer;
                }
                else
                {
                    docHeaderSave.EInvoiceRegName_Buyer = AcCustomerObj.EInvoiceRegName;
                }
                if (docHeader.EInvoiceRegTIN_Buyer != null)
                {
                    docHeaderSave.EInvoiceRegTIN_Buyer = docHeader.EInvoiceRegTIN_Buyer;
                }
                else
                {
                    docHeaderSave.EInvoiceRegTIN_Buyer = AcCustomerObj.EInvoiceRegTIN;
                }
                // The same placeholder TIN as in the profile path applies when neither the request
                // nor the customer gives one.
                if (String.IsNullOrEmpty(docHeaderSave.EInvoiceRegTIN_Buyer))
                {
                    docHeaderSave.EInvoiceRegTIN_Buyer = "EI00000000010";
                }
                if (docHeader.EInvoiceRegNumber_Buyer != null)
                {
                    docHeaderSave.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer;
                }
                else
                {
                    docHeaderSave.EInvoiceRegNumber_Buyer = AcCustomerObj.EInvoiceRegNumber;
                }
                // The Malaysian flag follows the same request-then-customer rule.
                if (docHeader.EInvoiceBuyerIsMalaysian != null)
                {
                    docHeaderSave.EInvoiceBuyerIsMalaysian = docHeader.EInvoiceBuyerIsMalaysian;
                }
                else
                {
                    docHeaderSave.EInvoiceBuyerIsMalaysian = AcCustomerObj.EInvoiceIsMalaysian;
                }
                // Only this path defaults an empty Malaysian flag to Y. The profile path keeps
                // whatever the customer holds.
                if (String.IsNullOrEmpty(docHeaderSave.EInvoiceBuyerIsMalaysian))
                {
                    docHeaderSave.EInvoiceBuyerIsMalaysian = "Y";
                }
                if (docHeader.EInvoiceBuyerRegType != null)
                {
                    docHeaderSave.EInvoiceBuyerRegType = docHeader.EInvoiceBuyerRegType;
                }
                else
                {
                    docHeaderSave.EInvoiceBuyerRegType = AcCustomerObj.EInvoiceRegType;
                }
                // An empty type becomes NRIC, so this path fills one of the four slots whenever
                // the type is empty or one of the four names.
                if (String.IsNullOrEmpty(docHeaderSave.EInvoiceBuyerRegType))
                {
                    docHeaderSave.EInvoiceBuyerRegType = "NRIC";
                }
                if (docHeader.EInvoiceRegNumber_Buyer != null)
                {
                    docHeaderSave.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer;
                }
                else
                {
                    docHeaderSave.EInvoiceRegNumber_Buyer = AcCustomerObj.EInvoiceRegNumber;
                }
                // Here the registration number is always copied into the slot for the chosen type,
                // and it overrides any type-specific number on the customer.
                if (docHeaderSave.EInvoiceBuyerRegType == "NRIC")
                {
                    docHeaderSave.EInvoiceBuyerRegNumber_NRIC = docHeaderSave.EInvoiceRegNumber_Buyer;
                }
                else if (docHeaderSave.EInvoiceBuyerRegType == "BRN")
                {
                    docHeaderSave.EInvoiceBuyerRegNumber_BRN = docHeaderSave.EInvoiceRegNumber_Buyer;
                }
                else if (docHeaderSave.EInvoiceBuyerRegType == "PASSPORT")
                {
                    docHeaderSave.EInvoiceBuyerRegNumber_PASSPORT = docHeaderSave.EInvoiceRegNumber_Buyer;
                }
                else if (docHeaderSave.EInvoiceBuyerRegType == "ARMY")
                {
                    docHeaderSave.EInvoiceBuyerRegNumber_ARMY = docHeaderSave.EInvoiceRegNumber_Buyer;
                }
                // The SST number and email follow the request-then-customer rule and then fall
                // back to NA, the same as in the profile path.
                if (docHeader.EInvoiceRegSSTNumber_Buyer != null)
                {
                    docHeaderSave.EInvoiceRegSSTNumber_Buyer = docHeader.EInvoiceRegSSTNumber_Buyer;
                }
                else
                {
                    docHeaderSave.EInvoiceRegSSTNumber_Buyer = AcCustomerObj.EInvoiceRegSSTNumber;
                }
                if (String.IsNullOrEmpty(docHeaderSave.EInvoiceRegSSTNumber_Buyer))
                {
                    docHeaderSave.EInvoiceRegSSTNumber_Buyer = "NA";
                }
                if (docHeader.EInvoiceRegEmail_Buyer != null)
                {
                    docHeaderSave.EInvoiceRegEmail_Buyer = docHeader.EInvoiceRegEmail_Buyer;
                }
                else
                {
                    docHeaderSave.EInvoiceRegEmail_Buyer = AcCustomerObj.EInvoiceRegEmail;
                }
                if (String.IsNullOrEmpty(docHeaderSave.EInvoiceRegEmail_Buyer))
                {
                    docHeaderSave.EInvoiceRegEmail_Buyer = "NA";
                }

                //Part 2 - Section B1.2 - B11 until B18  : Input Data from E-Invoice Buyer Information Table
                if (docHeader.EInvoiceAddressLine0_Buyer != null)
                {
                    docHeaderSave.EInvoiceAddressLine0_Buyer = docHeader.EInvoiceAddressLine0_Buyer;
                    docHeaderSave.EInvoiceAddressLine1_Buyer = docHeader.EInvoiceAddressLine1_Buyer;
                    docHeaderSave.EInvoiceAddressLine2_Buyer = docHeader.EInvoiceAddressLine2_Buyer;
                }
                else
                {
                    docHeaderSave.EInvoiceAddressLine0_Buyer = AcCustomerObj.EInvoiceAddressLine0;
                    docHeaderSave.EInvoiceAddressLine1_Buyer = AcCustomerObj.EInvoiceAddressLine1;
                    docHeaderSave.EInvoiceAddressLine2_Buyer = AcCustomerObj.EInvoiceAddressLine2;
                }
                // Postal zone, city, state, country and contact number are decided one field at a
                // time, and an empty result takes the same defaults as in the profile path.
                if (docHeader.EInvoiceAddressPostalZone_Buyer != null)
                {
                    docHeaderSave.EInvoiceAddressPostalZone_Buyer = docHeader.EInvoiceAddressPostalZone_Buyer;
                }
                else
                {
                    docHeaderSave.EInvoiceAddressPostalZone_Buyer = AcCustomerObj.EInvoiceAddressPostalZone;
                }
                if (String.IsNullOrEmpty(docHeaderSave.EInvoiceAddressPostalZone_Buyer))
                {
                    docHeaderSave.EInvoiceAddressPostalZone_Buyer = "NA";
                }
                if (docHeader.EInvoiceAddressCityName_Buyer != null)
                {
                    docHeaderSave.EInvoiceAddressCityName_Buyer = docHeader.EInvoiceAddressCityName_Buyer;
                }
                else
                {
                    docHeaderSave.EInvoiceAddressCityName_Buyer = AcCustomerObj.EInvoiceAddressCityName;
                }
                if (String.IsNullOrEmpty(docHeaderSave.EInvoiceAddressCityName_Buyer))
                {
                    docHeaderSave.EInvoiceAddressCityName_Buyer = "NA";
                }
                if (docHeader.AcEInvoiceAddressStateID_Buyer != null)
                {
                    docHeaderSave.AcEInvoiceAddressStateID_Buyer = docHeader.AcEInvoiceAddressStateID_Buyer;
                }
                else
                {
                    docHeaderSave.AcEInvoiceAddressStateID_Buyer = AcCustomerObj.AcEInvoiceAddressStateID;
                }
                if (String.IsNullOrEmpty(docHeaderSave.AcEInvoiceAddressStateID_Buyer))
                {
                    docHeaderSave.AcEInvoiceAddressStateID_Buyer = "17";
                }
                if (docHeader.AcEInvoiceAddressCountryID_Buyer != null)
                {
                    docHeaderSave.AcEInvoiceAddressCountryID_Buyer = docHeader.AcEInvoiceAddressCountryID_Buyer;
                }
                else
                {
                    docHeaderSave.AcEInvoiceAddressCountryID_Buyer = AcCustomerObj.AcEInvoiceAddressCountryID;
                }
                if (String.IsNullOrEmpty(docHeaderSave.AcEInvoiceAddressCountryID_Buyer))
                {
                    docHeaderSave.AcEInvoiceAddressCountryID_Buyer = "MYS";
                }
                // The contact number follows the same rule and falls back to NA.
                if (docHeader.EInvoiceRegContactNumber_Buyer != null)
                {
                    docHeaderSave.EInvoiceRegContactNumber_Buyer = docHeader.EInvoiceRegContactNumber_Buyer;
                }
                else
                {
                    docHeaderSave.EInvoiceRegContactNumber_Buyer = AcCustomerObj.EInvoiceRegContactNumber;
                }
                if (String.IsNullOrEmpty(docHeaderSave.EInvoiceRegContactNumber_Buyer))
                {
                    docHeaderSave.EInvoiceRegContactNumber_Buyer = "NA";
                }
            }

            // When no endpoint data exists for the company, the version defaults to "1.0".
            MyInvoisEndpoints EInvoiceTypeVersionObj = EInvoiceMYSHelperObj.InitEInvoiceData(companyId);

            //E-Invoice Part 3: Document Header Information

            if (EInvoiceTypeVersionObj != null)
            {
                // When InitEInvoiceData returns an endpoint record, its EInvoiceVersion is used.
                docHeaderSave.EInvoiceVersion = EInvoiceTypeVersionObj.EInvoiceVersion;
            }
            else
            {
                docHeaderSave.EInvoiceVersion = "1.0";
            }


            // The e-invoice document number is the credit note number itself. The original
            // validation UUID stays empty unless the type 02 block below looks one up.
            docHeaderSave.EInvoiceDocumentNumber = docHeaderSave.AcCusCreditNoteMID;
            docHeaderSave.EInvoiceValidationUUID_Original = string.Empty;
            docHeaderSave.EInvoiceCancelReason = string.Empty;
            // The e-invoice date is the document date without a time part, while the timestamp
            // below adds the current time of day.
            docHeaderSave.EInvoiceDate = docHeader.DocumentDate.Date;
            // The e-invoice timestamp combines the document's date with the server's current time
            // of day.
            docHeaderSave.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(DateTime.Now.TimeOfDay);
            docHeaderSave.EInvoiceIssuerDigitalSignature = string.Empty;

            // The e-invoice currency is taken from the customer's e-invoice profile object, and
            // the header currency came from the customer query.
            docHeaderSave.AcEInvoiceCurrencyID = AcCustomerObj.AcCurrencyID;

            // The e-invoice rate is 1, matching the header rate, and billing frequency and period
            // are left null.
            docHeaderSave.EInvoiceCurrencyRate = 1;
            docHeaderSave.AcEInvoiceBillingFrequencyID = null;
            docHeaderSave.EInvoiceBillingPeriodStartDate = null;
            docHeaderSave.EInvoiceBillingPeriodEndDate = null;
            // The document tax type chosen by the flow step is kept, and null becomes an empty
            // string.
            docHeaderSave.AcEInvoiceItemTaxTypeID_Document = docHeaderSave.AcEInvoiceItemTaxTypeID_Document ?? string.Empty;
            // Document-level tax, taxable and exempted amounts are all zero because GST is off for
            // this document.
            docHeaderSave.EInvoiceDocumentTaxAmountPerTaxType = decimal.Zero;
            docHeaderSave.EInvoiceDocumentTotalTaxableAmountPerTaxType = decimal.Zero;
            docHeaderSave.EInvoiceDocumentTaxExemptionDetails = null;
            docHeaderSave.EInvoiceDocumentAmountExemptedFromTax = decimal.Zero;
            // The total discount is the line discounts plus a document discount, and the document
            // discount is always 0 here.
            docHeaderSave.EInvoiceTotalDiscountValue = docHeaderSave.DocumentItemDiscountAmountWithoutGST + docHeaderSave.DocumentDiscountAmount;
            // The rounding amount is the cent balance, so a cent balance of -0.02 is reported as
            // rounding -0.02.
            docHeaderSave.EInvoiceRoundingAmount = docHeaderSave.DocumentCentBalance;
            docHeaderSave.EInvoiceTotalFeeChargeAmount = decimal.Zero;
            // Tax is zero, so the totals including and excluding tax both equal the net amount.
            // With a net of 100.00 and a cent balance of -0.02, the payable amount is 99.98.
            docHeaderSave.EInvoiceTotalTaxAmount = docHeaderSave.DocumentItemGSTAmount;
            docHeaderSave.EInvoiceTotalNetAmount = docHeaderSave.DocumentNetAmount;
            // This is the item total without GST minus a document discount of 0, so it equals the
            // item total price.
            docHeaderSave.EInvoiceTotalExcludingTax = (docHeaderSave.DocumentItemTotalPriceWithoutGST - docHeaderSave.DocumentDiscountAmount);
            docHeaderSave.EInvoiceTotalIncludingTax = docHeaderSave.DocumentNetAmount;
            docHeaderSave.EInvoiceTotalPayableAmount = docHeaderSave.DocumentFinalAmount;
            // Payment mode, bank account, terms and prepayment fields are left empty, with a zero
            // prepayment amount.
            docHeaderSave.AcEInvoicePaymentModeID = null;
            docHeaderSave.EInvoiceSupplierBankAccountNumber = null;
            docHeaderSave.EInvoicePaymentTerms = null;
            docHeaderSave.EInvoicePrePaymentAmount = 0;
            docHeaderSave.EInvoicePrePaymentDate = null;
            docHeaderSave.EInvoicePrePaymentDateTime = null;
            docHeaderSave.EInvoicePrePaymentReferenceNumber = null;
            docHeaderSave.EInvoiceBillReferenceNumber = null;
            // No separate shipping recipient applies, and billing is marked the same as shipping.
            docHeaderSave.EInvoiceIsShippingRecipientApplicable = "N";
            docHeaderSave.EInvoiceIsBillingSameAsShipping = "Y";
            docHeaderSave.EInvoiceShippingRecipientName = null;
            docHeaderSave.EInvoiceShippingRecipientAddressLine0 = null;
            docHeaderSave.EInvoiceShippingRecipientAddressLine1 = null;
            docHeaderSave.EInvoiceShippingRecipientAddressLine2 = null;
            docHeaderSave.EInvoiceShippingRecipientAddressPostalZone = null;
            docHeaderSave.EInvoiceShippingRecipientAddressCityName = null;
            docHeaderSave.AcEInvoiceAddressStateID_ShippingRecipient = null;
            docHeaderSave.AcEInvoiceAddressCountryID_ShippingRecipient = null;
            docHeaderSave.EInvoiceShippingRecipientTIN = null;
            docHeaderSave.EInvoiceShippingRecipientRegNumber = null;
            // Even with no shipping recipient, the recipient is marked Malaysian with type BRN,
            // while all its numbers stay null.
            docHeaderSave.EInvoiceShippingRecipientIsMalaysian = "Y";
            docHeaderSave.EInvoiceShippingRecipientRegType = "BRN";
            docHeaderSave.EInvoiceShippingRecipientRegNumber_NRIC = null;
            docHeaderSave.EInvoiceShippingRecipientRegNumber_PASSPORT = null;
            docHeaderSave.EInvoiceShippingRecipientRegNumber_BRN = null;
            docHeaderSave.EInvoiceShippingRecipientRegNumber_ARMY = null;
            docHeaderSave.EInvoiceCustomsFormReferenceNumber = null;
            docHeaderSave.EInvoiceIncoterms = null;
            docHeaderSave.EInvoiceFreeTradeAgreement = null;
            docHeaderSave.EInvoiceAuthorisationNumberForCertifiedExporter = null;
            docHeaderSave.EInvoiceCustomsFormNo2ReferenceNumber = null;
            // Additional discounts, additional fees and other charges are zero, with other charges
            // disabled.
            docHeaderSave.EInvoiceAdditionalDiscountAmount = decimal.Zero;
            docHeaderSave.EInvoiceAdditionalFeeAmount = decimal.Zero;
            docHeaderSave.EInvoiceOtherChargesIsEnabled = "N";
            docHeaderSave.EInvoiceOtherChargesAmount = decimal.Zero;
            docHeaderSave.EInvoiceOtherChargesReason = null;

            // Only applied amounts above zero count toward the one-matching-document limit. This
            // rule is only evaluated at the next Validate call, inside the detail loop.
            if (docHeaderSave.AcEInvoiceDocumentTypeID == "02")
            {
                // For example, knock-off rows applying 10.00 and 0.00 pass, while 10.00 and 5.00
                // add this failure.
                if (docMatchingDetails.Where(d => d.ItemCurrencyAppliedAmount > 0).ToList().Count > 1)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("MatchDocumentNo");
                        var errorMsg = String.Format("{0}", "E-Invoice Credit Note document only allowed 1 matching document");
                        var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "RecordNotExists");

                        context.AddFailure(failure);
                    });
                }

                // The e-invoice match reference is taken from the first stock line, so at least
                // one detail line is required. An empty list throws here.
                docHeaderSave.EInvoiceMatchType = docDetails[0].MatchType;
                // The match number and the reference number are both the first line's
                // MatchDocumentNo. They are read before the detail loop turns null match fields
                // into empty strings.
                docHeaderSave.EInvoiceMatchDocumentNo = docDetails[0].MatchDocumentNo;                
                docHeaderSave.EInvoiceMatchReferenceNumber = docDetails[0].MatchDocumentNo;
                // The original UUID is looked up by the first line's match type and number, and it
                // replaces the empty value set earlier.
                docHeaderSave.EInvoiceValidationUUID_Original = EInvoiceMYSHelperObj.GetEInvoiceValidationUUID_ByDocumentNumber(docDetails[0].MatchType, docDetails[0].MatchDocumentNo);
            }
            #endregion

            #region Validation - Detail Validation
            // Each line is checked, and if every rule gathered so far still passes, it is turned
            // into a save record. Lines are handled in request order.
            foreach (var detRow in docDetails)
            {
                //Default values to avoid issue
                if (detRow.MatchIsActive == null) detRow.MatchIsActive = "N";
                // Null match fields become "N" or empty strings, so the string checks and the
                // copies below never receive null.
                if (detRow.MatchType == null) detRow.MatchType = "";
                if (detRow.MatchDocumentNo == null) detRow.MatchDocumentNo = "";

                List<Acvw_AcStockCompany> getStockInfo = new List<Acvw_AcStockCompany>();
                // A line with both stock and UOM blank is treated as a non-stock line. An empty
                // placeholder row keeps getStockInfo[0] valid later. If only one of the two is
                // blank, the lookup still runs and fails.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    // The placeholder row has every field at its default, so the account, barcode,
                    // tax type and classification lookups below fall back to company settings, the
                    // request or constants.
                    Acvw_AcStockCompany stockInfoTemp = new Acvw_AcStockCompany();
                    getStockInfo.Add(stockInfoTemp);
                }
                else
                {
                    // Stock and UOM are typed string parameters, and they are combined with the
                    // shared company parameter.
                    var resAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                    var resAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);
                    // The stock must exist for this company and this UOM. A stock code without
                    // that UOM counts as missing.
                    getStockInfo = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { resCompanyID, resAcStockID, resAcStockUOMID });

                    // When no row exists for this company, stock and UOM, a failure is added.
                    // getStockInfo is then empty, but the Validate call below throws before it is
                    // indexed.
                    if (getStockInfo.Count == 0)
                    {
                        validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var errorMsg = String.Format("{0}", "Stock not exists. Stock ID: " + detRow.AcStockID + "; UOM ID " + detRow.AcStockUOMID);
                            var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "RecordNotExists");

                            context.AddFailure(failure);
                        });
                    }
                }


                // After the defaults above MatchIsActive is never null, so this test only skips an
                // empty string.
                if (!String.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    // Any value other than exactly Y or N, such as "yes" or "y", adds an
                    // Invalid_YN failure. N needs no further check.
                    if (!(detRow.MatchIsActive == "Y" || detRow.MatchIsActive == "N"))
                    {
                        validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propName = context.ParentContext.PropertyChain.BuildPropertyName("MatchIsActive");
                            var errorMsg = String.Format("{0}", "MatchIsActive value provided must be Y/N. Stock ID: " + detRow.AcStockID + "; UOM ID " + detRow.AcStockUOMID);
                            var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "Invalid_YN");

                            context.AddFailure(failure);
                        });
                    }
                    else if (detRow.MatchIsActive == "Y")
                    {
                        //Check overmatching
                        var docStockMatchInfo = Db.SqlList<DocumentStockMatchInfo>("EXEC dbo.pfGetDocumentStockMatchInfo @MatchType, @MatchDocumentNo, @MatchItemNo", new { MatchType = detRow.MatchType, MatchDocumentNo = detRow.MatchDocumentNo, MatchItemNo = detRow.MatchItemNo });

                        // The procedure's first row supplies the remaining quantity for the
                        // matched document line. An empty result means the match target does not
                        // exist.
                        if (docStockMatchInfo.Count > 0)
                        {
                            // Overmatching means asking for more than the remaining balance. With
                            // 5 left and 6 requested the line fails, while exactly 5 passes.
                            if (docStockMatchInfo[0].ItemBalanceQuantity < detRow.ItemQuantity)
                            {
                                validator.RuleFor(r => r).Custom((r, context) =>
                                {
                                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("QuantityOvermatched");
                                    // Both quantities are formatted with four decimals in the
                                    // message, so the caller sees the values that were compared.
                                    var errorMsg = String.Format("{0}", "Quantity overmatched. Stock ID: " + detRow.AcStockID + "; UOM ID " + detRow.AcStockUOMID + ". Quantity: " + detRow.ItemQuantity.ToString("n4") + "; Quantity Available for Matching: " + docStockMatchInfo[0].ItemBalanceQuantity.ToString("n4"));
                                    var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "QuantityOvermatched");

                                    context.AddFailure(failure);
                                });
                            }
                        }
                        else
                        {
                            // Matching switched on against a document line the procedure does not
                            // return adds a RecordNotExists failure.
                            validator.RuleFor(r => r).Custom((r, context) =>
                            {
                                var propName = context.ParentContext.PropertyChain.BuildPropertyName("MatchInfoNotFound");
                                var errorMsg = String.Format("{0}", "Match document not exists. Stock ID: " + detRow.AcStockID + "; UOM ID " + detRow.AcStockUOMID + ". Quantity: " + detRow.ItemQuantity.ToString("n4") + ". Match Document Type: " + detRow.MatchType + "; Match Document Number " + detRow.MatchDocumentNo);
                                var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "RecordNotExists");

                                context.AddFailure(failure);
                            });
                        }
                    }
                }

                // Validation runs once per line, so the request stops at the first line with a
                // problem. The failure list can also include the matching-document rule added
                // before the loop.
                Result = validator.Validate(request.CustomerCreditNote);
                if (!Result.IsValid)
                {
                    // Any rule added by an earlier line would already have thrown, so a failure
                    // here comes from this line or from the matching-document rule.
                    throw Result.ToException();
                }

                // Lines are built only after their own checks pass. Nothing is written until every
                // line and every matching row has been validated.
                AcCusCreditNoteD docDet = new AcCusCreditNoteD();
                // Each line gets a new GUID key, while ItemNo from the request sets both the
                // number and the display order.
                docDet.AcCusCreditNoteDID = Guid.NewGuid().ToString();
                docDet.AcCusCreditNoteMID = docHeader.AcCusCreditNoteMID;
                // ItemNo from the request is used as sent. Two lines with the same ItemNo still
                // get distinct GUID keys.
                docDet.ItemNo = detRow.ItemNo;
                docDet.ItemDisplaySeq = detRow.ItemNo;
                docDet.AcCompanyID = companyId;
                docDet.AcStockID = detRow.AcStockID;
                docDet.AcStockUOMID = detRow.AcStockUOMID;
                docDet.ItemUnitPrice = detRow.ItemUnitPrice;
                docDet.ItemQuantity = detRow.ItemQuantity;
                docDet.ItemGrossTotal = detRow.ItemGrossTotal;
                // ItemDiscountType holds the discount amount written as text.
                docDet.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                docDet.ItemDiscountAmount = detRow.ItemDiscountAmount;
                docDet.ItemTotalPrice = detRow.ItemTotalPrice;
                // Line amounts are copied unchanged into the local fields because the line rate is
                // 1.
                docDet.ItemCurrencyRate = 1;
                docDet.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                docDet.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                docDet.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                docDet.ItemRemark1 = detRow.ItemRemark1;
                docDet.ItemRemark2 = "";
                // These match defaults are replaced in the Soft Matching block below by the
                // request's values.
                docDet.MatchIsActive = "N";
                docDet.MatchType = "";
                docDet.MatchDocumentNo = "";
                docDet.MatchItemNo = 0;
                // Lines carry the same constant user name and current time as the header.
                docDet.CreateBy = userId;
                docDet.CreateDate = DateTime.Now;
                docDet.EditBy = userId;
                docDet.EditDate = DateTime.Now;
                docDet.Stamp = 0;

                // Each line is stored as GST-inclusive at 0 percent with no tax code, so every
                // with-GST and without-GST price equals the request price and every GST amount is
                // 0.
                docDet.AcTaxID = "";
                docDet.ItemIsGSTInclusive = "Y";
                docDet.ItemIsCapitalGoods = "N";
                docDet.ItemGSTPercent = 0;
                docDet.ItemUnitPriceInput = detRow.ItemUnitPrice;
                docDet.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                docDet.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                docDet.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                docDet.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                docDet.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                docDet.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                docDet.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                docDet.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                docDet.ItemGSTAmount = 0;
                docDet.ItemLocalGSTAmount = 0;
                docDet.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                docDet.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                docDet.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                docDet.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                docDet.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                docDet.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                // The item's sales-return account takes priority, and the company default is used
                // when the stock has none. Placeholder lines always use the company default.
                if (!String.IsNullOrEmpty(getStockInfo[0].AccountNoSalesReturn))
                {
                    // For a stock whose sales-return account is set, that account is the line's
                    // item account.
                    docDet.AccountNoItem = getStockInfo[0].AccountNoSalesReturn;
                }
                else
                {
                    docDet.AccountNoItem = companySystemSetting[0].AccountNoSalesReturn;
                }
                // The GST account, department and job always come from company settings, whatever
                // the stock.
                docDet.AccountNoGST = companySystemSetting[0].AccountNoGSTOutputControl;
                docDet.AcAccountDepartmentID = companySystemSetting[0].AcAccountDepartmentID;
                docDet.AcAccountJobID = companySystemSetting[0].AcAccountJobID;
                docDet.AcTariffID = "";
                // A placeholder line gets the default barcode of the empty stock row.
                docDet.StockBarcode = getStockInfo[0].StockBarcode;
                docDet.ItemRemark3 = "";

                #region Soft Matching
                // These values overwrite the defaults set above. Because of the earlier null
                // defaults, an empty request value stores the same value as the default.
                if (!String.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    docDet.MatchIsActive = detRow.MatchIsActive;
                }
                else
                {
                    docDet.MatchIsActive = "N";
                }
                if (!String.IsNullOrEmpty(detRow.MatchType))
                {
                    docDet.MatchType = detRow.MatchType;
                }
                else
                {
                    docDet.MatchType = "";
                }
                if (!String.IsNullOrEmpty(detRow.MatchDocumentNo))
                {
                    docDet.MatchDocumentNo = detRow.MatchDocumentNo;
                }
                else
                {
                    docDet.MatchDocumentNo = "";
                }
                // MatchItemNo is copied as sent, even when matching is off.
                docDet.MatchItemNo = detRow.MatchItemNo;
                #endregion

                #region E-Invoicing: Part 11 E-Invoice MYS: Initial Data for AcCusCreditNoteD

                // The line remark doubles as the e-invoice item description.
                var ItemDescription = detRow.ItemRemark1;
                // The description is cut to 300 characters and the measurement to 5. Both
                // ItemRemark1 and AcStockUOMID must be non-null here, or Length throws.
                docDet.EInvoiceItemDescription = ItemDescription.Length <= 300 ? ItemDescription : ItemDescription.Substring(0, 300);
                // The e-invoice unit price, subtotal and total excluding tax are the line's
                // without-GST values, and the tax rate and amount are zero.
                docDet.EInvoiceItemUnitPrice = docDet.ItemUnitPriceWithoutGST;
                docDet.EInvoiceItemTaxRate = decimal.Zero;
                docDet.EInvoiceItemTaxAmount = decimal.Zero;
                docDet.EInvoiceItemSubTotal = docDet.ItemGrossTotalWithoutGST;
                docDet.EInvoiceItemTotalExcludingTax = docDet.ItemTotalPriceWithoutGST;
                docDet.EInvoiceItemQuantity = detRow.ItemQuantity;
                var ItemMeasurement = detRow.AcStockUOMID;
                // A UOM six characters long keeps only its first five characters.
                docDet.EInvoiceItemMeasurement = ItemMeasurement.Length <= 5 ? ItemMeasurement : ItemMeasurement.Substring(0, 5);
                docDet.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;
                // The stock's own tax type and classification come first, then the value on the
                // request line, then a fixed default. Placeholder lines have null stock fields, so
                // they fall through to the request or the default.
                docDet.AcEInvoiceItemTaxTypeID = (getStockInfo != null ? getStockInfo.FirstOrDefault()?.AcEInvoiceItemTaxTypeID : null) ?? detRow?.AcEInvoiceItemTaxTypeID ?? "06";
                // A stock with no classification, on a request line that has none either, gets
                // classification 022. The tax type falls back to 06 the same way.
                docDet.AcEInvoiceItemClassificationID = (getStockInfo != null ? getStockInfo.FirstOrDefault()?.AcEInvoiceItemClassificationID : null) ?? detRow?.AcEInvoiceItemClassificationID ?? "022";

                #endregion

                // Only lines that passed validation are kept, and nothing is written yet.
                docDetailsSave.Add(docDet);
            }


            #endregion

            #region Validation - Detail Validation (Matching document)
            // The outstanding list is loaded once for the customer, currency and company, and
            // every matching row is checked against it.
            var matchDocOuts = Db.SqlList<pfapi70060GetCustomerOutstandingDocumentListing>("EXEC dbo.pfapi70060GetCustomerOutstandingDocumentListing @AcCustomerID, @AcCurrencyID, @strAcCompanyID", new { AcCustomerID = docHeaderSave.AcCustomerID, AcCurrencyID = docHeaderSave.AcCurrencyID, strAcCompanyID = docHeaderSave.AcCompanyID });
            
            // Each knock-off row is checked against the listing and, if all rules still pass,
            // built into a matching record in request order.
            foreach (var detRow in docMatchingDetails)
            {
                // A matching row must agree on both document number and match type. When several
                // rows agree, only the first is used.
                var matchDoc = matchDocOuts.Where(x => x.MatchDocumentNo == detRow.MatchDocumentNo && x.MatchType == detRow.MatchType).FirstOrDefault();
                // A knock-off that names a document absent from the customer's outstanding list
                // adds MatchDocumentNotExists.
                if (matchDoc == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("MatchDocumentNo");
                        var errorMsg = String.Format("{0}", "Outstanding document number not exists. Match Type: " + detRow.MatchType + "; Match Doucment Number: " + detRow.MatchDocumentNo);
                        var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "MatchDocumentNotExists");

                        context.AddFailure(failure);
                    });
                }
                else
                {
                    //Check overmatching
                    if (detRow.ItemCurrencyAppliedAmount > matchDoc.ItemCurrencyBalanceAmount)
                    {
                        // Applying more than the outstanding balance fails, but exactly the
                        // balance passes. With a balance of 200.00, applying 200.01 adds the
                        // failure.
                        validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propName = context.ParentContext.PropertyChain.BuildPropertyName("ItemCurrencyAppliedAmount");
                            var errorMsg = String.Format("{0}", "Applied amount shouldn't greater than outstanding amount. Match Type: " + detRow.MatchType + "; Match Doucment Number: " + detRow.MatchDocumentNo + "; Balance Amount: " + matchDoc.ItemCurrencyBalanceAmount.ToString("n2"));
                            var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "AppliedAmountViolation");

                            context.AddFailure(failure);
                        });
                    }
                    //To avoid out-of-date applied amount
                    if (detRow.ItemCurrencyAmount != matchDoc.ItemCurrencyAmount)
                    {
                        // The document amount sent by the caller must exactly equal the current
                        // amount in the listing. Any difference, even 0.01, is reported as
                        // outdated data.
                        validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propName = context.ParentContext.PropertyChain.BuildPropertyName("ItemCurrencyAmount");
                            var errorMsg = String.Format("{0}", "Outdated data for ItemCurrencyAmount. Please refresh and submit again. Match Type: " + detRow.MatchType + "; Match Doucment Number: " + detRow.MatchDocumentNo + "; Item Amount: " + detRow.ItemCurrencyAmount.ToString("n2") + "; Updated Item Amount: " + matchDoc.ItemCurrencyAmount.ToString("n2"));
                            var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "OutdatedData");

                            context.AddFailure(failure);
                        });
                    }

                }


                // As in the detail loop, each matching row is validated on its own, and processing
                // stops at the first row that fails.
                Result = validator.Validate(request.CustomerCreditNote);
                if (!Result.IsValid)
                {
                    throw Result.ToException();
                }

                AcCusCreditNoteAs docMatch = new AcCusCreditNoteAs();
                // Each matching row gets a new GUID key, and its ItemNo sets both its number and
                // its display order.
                docMatch.AcCusCreditNoteAsID = Guid.NewGuid().ToString();
                docMatch.AcCusCreditNoteMID = docHeader.AcCusCreditNoteMID;
                docMatch.ItemNo = detRow.ItemNo;
                docMatch.ItemDisplaySeq = detRow.ItemNo;
                docMatch.MatchType = detRow.MatchType;
                docMatch.MatchDocumentNo = detRow.MatchDocumentNo;
                // Date, term, currency rate, customer and location come from the outstanding
                // listing, not from the request.
                docMatch.MatchDocumentDate = matchDoc.MatchDocumentDate;
                docMatch.AcTermID = matchDoc.AcTermID;
                docMatch.ItemRemark1 = detRow.ItemRemark1;
                docMatch.ItemRemark2 = "";
                docMatch.CreateBy = userId;
                docMatch.CreateDate = DateTime.Now;
                docMatch.EditBy = userId;
                docMatch.EditDate = DateTime.Now;
                docMatch.Stamp = 0;

                docMatch.ItemCurrencyRate = 1;
                // ItemCurrencyAmount comes from the listing while ItemAmount comes from the
                // request. The outdated-data check has already made the two equal.
                docMatch.ItemCurrencyAmount = matchDoc.ItemCurrencyAmount;
                docMatch.ItemCurrencyAppliedAmount = detRow.ItemCurrencyAppliedAmount;
                // The balance is the document amount minus this application. For an invoice of
                // 500.00 with 120.00 applied, it is 380.00.
                docMatch.ItemCurrencyBalanceAmount = matchDoc.ItemCurrencyAmount - detRow.ItemCurrencyAppliedAmount;
                // Exchange gain and loss are zero because the rate is 1, and no realized
                // gain-or-loss tax code is set.
                docMatch.ItemExchangeGainAmount = 0;
                docMatch.ItemExchangeLossAmount = 0;
                docMatch.ItemExchangeGainLossAmount = 0;
                docMatch.AcTaxIDRealizedGainLoss = "";
                docMatch.MatchDocumentCurrencyRate = matchDoc.MatchDocumentCurrencyRate;
                docMatch.AcCustomerID = matchDoc.AcCustomerID;
                docMatch.MatchDocumentAcLocationID = matchDoc.MatchDocumentAcLocationID;
                docMatch.ItemAmount = detRow.ItemCurrencyAmount;
                docMatch.ItemAppliedAmount = detRow.ItemCurrencyAppliedAmount;
                // The local balance equals the currency balance because the rate is 1.
                docMatch.ItemBalanceAmount = docMatch.ItemCurrencyBalanceAmount;
                docMatchingDetailsSave.Add(docMatch);
            }
            #endregion

            #region Override Header

            // The applied amount starts at 0 and is replaced by the sum over the built matching
            // rows.
            docHeaderSave.DocumentItemCurrencyAppliedAmount = 0;
            // With no matching rows the applied amount stays 0, and the whole final amount is left
            // unapplied.
            if (docMatchingDetailsSave.Count > 0)
            {
                // Rows applying 60.00 and 0.00 sum to 60.00.
                docHeaderSave.DocumentItemCurrencyAppliedAmount = docMatchingDetailsSave.Sum(item => item.ItemCurrencyAppliedAmount);
            }

            // For a final amount of 99.98 and 60.00 applied, 39.98 is unapplied. Local figures
            // equal currency figures because the rate is 1.
            docHeaderSave.DocumentUnappliedCurrencyAmount = docHeaderSave.DocumentFinalAmount - docHeaderSave.DocumentItemCurrencyAppliedAmount;

            // Local applied and unapplied amounts are copied from the currency amounts.
            docHeaderSave.DocumentItemAppliedAmount = docHeaderSave.DocumentItemCurrencyAppliedAmount;
            docHeaderSave.DocumentUnappliedAmount = docHeaderSave.DocumentUnappliedCurrencyAmount;

            #endregion

            #region Saving Transaction

            // Header, lines and matching rows are saved together, so a failure on any one rolls
            // back all of them.
            var dbTrans = Db.OpenTransaction();
            // The header is saved first, then the lines, then the matching rows, all inside this
            // one transaction.
            try
            {
                #region Saving Table
                //Saving AcCusCreditNoteM
                Db.Save(docHeaderSave, references: false);

                //Saving AcCusCreditNoteD
                foreach (AcCusCreditNoteD docRow in docDetailsSave)
                {
                    // Each record is saved on its own with references false, in the order it was
                    // built.
                    Db.Save(docRow, references: false);
                }

                //Saving AcCusCreditNoteAs
                foreach (AcCusCreditNoteAs docRow in docMatchingDetailsSave)
                {
                    Db.Save(docRow, references: false);
                }
                #endregion

                // Commit happens only after the header, every line and every matching row have
                // been saved.
                dbTrans.Commit();
            }
            catch (Exception ex)
            {
                // The rollback happens before the error is reported. The exception text goes into
                // the validation failure, so the caller sees the database message.
                dbTrans.Rollback();
                // The save error becomes a rule on the validator, so it reaches the caller in the
                // same exception format as validation failures, under code DocumentSaving.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var errorMsg = String.Format("{0}", "Document failed to save. Document Number: " + docHeader.AcCusCreditNoteMID + System.Environment.NewLine + System.Environment.NewLine + ex.Message);
                    var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "DocumentSaving");

                    context.AddFailure(failure);
                });

                // Any rule added earlier would already have thrown, so this Validate call fails
                // because of the DocumentSaving rule just added.
                Result = validator.Validate(request.CustomerCreditNote);
                if (!Result.IsValid)
                {
                    throw Result.ToException();
                }
            }


            #endregion

            #region Post-Saving Transaction
            //Post Saving
            string strPostingSteps = "";
            // Posting runs after the commit, so a failure here leaves the saved document in place.
            // strPostingSteps names the step that failed in the error message.
            try
            {
                // Step #1 Posting State
                strPostingSteps = "Posting State";
                // Each posting step is a stored procedure called with the credit note number. A
                // new command is created for every step, and the steps run in this fixed order.
                var dbCmd = Db.CreateCommand();
                // The state procedure receives a constant RESET argument before the other posting
                // steps run.
                dbCmd.CommandText = "EXEC dbo.pfPostCusCreditNotePostingState @DocumentNumber, 'RESET'";
                dbCmd.CommandType = CommandType.Text;
                dbCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusCreditNoteMID));
                dbCmd.ExecNonQuery();


                // Step #2 Update matching
                strPostingSteps = "Posting Matching";
                // Matching is posted before the statement, so the knock-off rows saved above are
                // processed first.
                dbCmd = Db.CreateCommand();
                dbCmd.CommandText = "EXEC dbo.pfPostCusCreditNoteMatching @DocumentNumber";
                dbCmd.CommandType = CommandType.Text;
                dbCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusCreditNoteMID));
                dbCmd.ExecNonQuery();


                // Step #3 Update statement
                strPostingSteps = "Posting Statement";
                dbCmd = Db.CreateCommand();
                dbCmd.CommandText = "EXEC dbo.pfPostCusCreditNoteToStatement @DocumentNumber";
                dbCmd.CommandType = CommandType.Text;
                dbCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusCreditNoteMID));
                dbCmd.ExecNonQuery();

                // The e-invoice posting step runs between the statement step and the GST step.
                strPostingSteps = "Posting EInvoice";
                dbCmd = Db.CreateCommand();
                dbCmd.CommandText = "EXEC dbo.pfPostCusCreditNoteEInvoice @DocumentNumber";
                dbCmd.CommandType = CommandType.Text;
                dbCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusCreditNoteMID));
                dbCmd.ExecuteNonQuery();

                // Step #4 Posting tables (GST, Account, Member Point, and Stock)
                strPostingSteps = "Posting GST";
                // The GST, account, member point, stock and auto-BOM steps follow, in that order.
                dbCmd = Db.CreateCommand();
                dbCmd.CommandText = "EXEC dbo.pfPostCusCreditNoteGST @DocumentNumber";
                dbCmd.CommandType = CommandType.Text;
                dbCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusCreditNoteMID));
                dbCmd.ExecNonQuery();


                strPostingSteps = "Posting Account";
                dbCmd = Db.CreateCommand();
                dbCmd.CommandText = "EXEC dbo.pfPostCusCreditNoteAccount @DocumentNumber";
                dbCmd.CommandType = CommandType.Text;
                dbCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusCreditNoteMID));
                dbCmd.ExecNonQuery();


                strPostingSteps = "Posting Member Point";
                dbCmd = Db.CreateCommand();
                dbCmd.CommandText = "EXEC dbo.pfPostCusCreditNoteMemberPoint @DocumentNumber";
                dbCmd.CommandType = CommandType.Text;
                dbCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusCreditNoteMID));
                dbCmd.ExecNonQuery();


                strPostingSteps = "Posting Stock";
                dbCmd = Db.CreateCommand();
                dbCmd.CommandText = "EXEC dbo.pfPostCusCreditNoteStock @DocumentNumber";
                dbCmd.CommandType = CommandType.Text;
                dbCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusCreditNoteMID));
                dbCmd.ExecNonQuery();


                strPostingSteps = "Posting Stock AUTO BOM";
                dbCmd = Db.CreateCommand();
                dbCmd.CommandText = "EXEC dbo.pfPostCusCreditNoteStockAutoBOM @DocumentNumber";
                dbCmd.CommandType = CommandType.Text;
                dbCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusCreditNoteMID));
                dbCmd.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // A posting failure is reported like a save failure, with the step name in
                // brackets. The document stays saved, and steps that already ran are not undone
                // here.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var errorMsg = String.Format("{0}", "Document failed to post at [" + strPostingSteps + "]. Document Number: " + docHeader.AcCusCreditNoteMID + System.Environment.NewLine + System.Environment.NewLine + ex.Message);
                    var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "DocumentPosting");

                    context.AddFailure(failure);
                });

                // This Validate call fails because of the DocumentPosting rule, which turns the
                // posting error into the thrown exception.
                Result = validator.Validate(request.CustomerCreditNote);
                if (!Result.IsValid)
                {
                    throw Result.ToException();
                }
            }

            #endregion

            //Response Values
            CustomerCreditNoteSimple CusOrder = new CustomerCreditNoteSimple();            
            // The response is read back from the database after posting, so it reflects any
            // changes made by the procedures. Lines are sorted by ItemNo.
            CusOrder.DocumentHeader = Db.Single<AcCusCreditNoteMSimple>(x => x.AcCusCreditNoteMID == docHeader.AcCusCreditNoteMID);
            // Lines are selected by credit note number and ordered in memory. Matching rows are
            // not read back into the response.
            CusOrder.DocumentDetails = Db.Select<AcCusCreditNoteDSimple>(o => o.AcCusCreditNoteMID == docHeader.AcCusCreditNoteMID).OrderBy(p => p.ItemNo).ToList();

            //End
            return new CreateCustomerCreditNoteSimpleResponse() { CustomerCreditNote = CusOrder };
        }
    }

}
