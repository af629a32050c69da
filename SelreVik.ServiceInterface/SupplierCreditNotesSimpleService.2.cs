/*
 * Creates and posts a supplier credit note from a simplified API request. Post maps the request's
 * header, item lines and knock-off lines into entity types, then checks them in stages with one
 * growing FluentValidation rule set. It derives the master record's totals, company accounts and
 * Malaysian e-invoice fields from database lookups, and builds one detail row per item line and
 * one knock-off row per matched outstanding document. All rows are saved in one transaction. A
 * fixed sequence of stored procedures then posts the document by its number, and the stored header
 * and details are read back as the response. Any failure reaches the caller as a validation
 * exception that carries the document number.
 */
using System;
using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;
using ServiceStack.OrmLite;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Internal;
using ServiceStack.FluentValidation.Results;
using ServiceStack.FluentValidation.Validators;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack runs the handlers below only for authenticated sessions and rejects other calls
    /// before any handler code runs.
    /// </summary>
    [Authenticate]
    public class SupplierCreditNotesSimpleService : ServiceStack.Service
    {
        private const int PageCount = 20;

        /// <summary>
        /// ServiceStack checks this permission before the body runs. The header's
        /// AcSupCreditNoteMID becomes the document number used for every existence check, saved row
        /// and posting call. Nothing is written until every validation stage passes. If a posting
        /// step fails, the document stays saved and the thrown error names the step.
        /// </summary>
        [RequiredPermission("SupplierCreditNote-Transaction.ADD")]
        public object Post(CreateSupplierCreditNoteSimple request)
        {
            // Sets a 600-second timeout on commands issued through this connection, covering the
            // lookups, the saves and the chain of posting procedures at the end.
            Db.SetCommandTimeout(600);

            // ConvertTo copies properties with matching names into the Simple entity types. The
            // header supplies the IDs, dates and remarks. The detail list supplies the item
            // amounts that are summed into the master totals.
            AcSupCreditNoteMSimple docHeader = request.SupplierCreditNote.DocumentHeader.ConvertTo<AcSupCreditNoteMSimple>();
            List<AcSupCreditNoteDSimple> docDetails = request.SupplierCreditNote.DocumentDetails.ConvertTo<List<AcSupCreditNoteDSimple>>();
            // Each knock-off entry names an outstanding document by MatchType and MatchDocumentNo,
            // plus the amount to apply against it. These entries are later checked against the
            // supplier's outstanding listing.
            List<AcSupCreditNoteAsSimple> docKnockOffDetails = request.SupplierCreditNote.DocumentKnockOffDetails.ConvertTo<List<AcSupCreditNoteAsSimple>>();

            // These three collections hold the rows that are actually saved. They are filled in
            // order: master first, then one detail per item line, then one knock-off row per
            // knock-off entry.
            AcSupCreditNoteM CreditNoteMaster = new AcSupCreditNoteM();
            List<AcSupCreditNoteD> CreditNoteDetails = new List<AcSupCreditNoteD>();
            List<AcSupCreditNoteAs> CreditNoteAs = new List<AcSupCreditNoteAs>();

            // The first stage runs the static add rules against the whole request object. A
            // failure throws straight away, before any database query runs.
            SupplierCreditNoteSimple_Add_Validator validatorAdd = new SupplierCreditNoteSimple_Add_Validator();
            ValidationResult results = new ValidationResult();
            results = validatorAdd.Validate(request.SupplierCreditNote);
            if (!results.IsValid)
            {
                throw results.ToException();
            }


            // Custom rules are added to this validator only when a check has already failed, and
            // each such rule adds its failure unconditionally when run. Every later Validate call
            // re-runs all rules added so far, so a rule added once keeps the request invalid. The
            // lambdas capture docHeader and loop variables by closure, so the message text is
            // fixed at the moment the rule is added.
            SupplierCreditNoteSimpleValidator dealValidator = new SupplierCreditNoteSimpleValidator();

            // (RCT2007151304) 15/07/2020 - Add - IsExists - Credit Note Exists
            IDbCommand dbCmdIsExist = Db.CreateCommand();
            // ExecuteScalar returns null when the query yields no row and 1 when the document
            // number already exists. The parameter is passed as a string, as it is for the
            // location and supplier probes below.
            dbCmdIsExist.CommandText = "SELECT 1 As Record FROM AcSupCreditNoteM WHERE AcSupCreditNoteMID = @AcSupCreditNoteMID";
            dbCmdIsExist.CommandType = CommandType.Text;
            var pSupCreditNoteMID_IsExist = Db.CreateParam("AcSupCreditNoteMID", docHeader.AcSupCreditNoteMID, typeof(string));
            dbCmdIsExist.Parameters.Add(pSupCreditNoteMID_IsExist);
            // Here an existing row is the failure, because a new credit note must not reuse a
            // document number. For location and supplier below, a missing row is the failure.
            if (dbCmdIsExist.ExecuteScalar() != null)
            {
                // The rule ignores its argument r. The failure's property name is the property
                // chain plus "IsExists", and its attempted value is the document number, so every
                // failure from this method reports that number alongside an error code string.
                dealValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string errorFieldName = context.ParentContext.PropertyChain
                                                .BuildPropertyName("IsExists");
                    string errorMessage = string.Format("Record already exists. Credit Note Number: {0}", docHeader.AcSupCreditNoteMID);
                    context.AddFailure(new ValidationFailure(errorFieldName, errorMessage, docHeader.AcSupCreditNoteMID, "RecordExists"));
                });

            }


            // The location must exist, because its row supplies the company ID that scopes every
            // later lookup.
            IDbCommand dbCmdIsExist_Location = Db.CreateCommand();
            dbCmdIsExist_Location.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmdIsExist_Location.CommandType = CommandType.Text;
            var pAcLocationID_IsExist = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            dbCmdIsExist_Location.Parameters.Add(pAcLocationID_IsExist);
            if (dbCmdIsExist_Location.ExecuteScalar() == null)
            {
                dealValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string errorFieldName = context.ParentContext.PropertyChain
                                                .BuildPropertyName("IsExists");
                    string errorMessage = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    context.AddFailure(new ValidationFailure(errorFieldName, errorMessage, docHeader.AcSupCreditNoteMID, "RecordNotExists"));
                });

            }


            // The supplier must exist, because its term and currency are copied onto the master
            // below and its currency filters the outstanding-document listing.
            IDbCommand dbCmdIsExist_Supplier = Db.CreateCommand();
            dbCmdIsExist_Supplier.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            dbCmdIsExist_Supplier.CommandType = CommandType.Text;
            var pAccountNo_IsExist2 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string));
            dbCmdIsExist_Supplier.Parameters.Add(pAccountNo_IsExist2);
            if (dbCmdIsExist_Supplier.ExecuteScalar() == null)
            {
                dealValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string errorFieldName = context.ParentContext.PropertyChain
                                                .BuildPropertyName("IsExists");

                    string errorMessage = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                    context.AddFailure(new ValidationFailure(errorFieldName, errorMessage, docHeader.AcSupCreditNoteMID, "RecordNotExists"));
                });

            }

            // Runs the three existence checks together. A request with both an unknown location
            // and an unknown supplier therefore reports both failures at once. This must come
            // before the lookups below, which read the first row of results that assume those
            // records exist.
            results = dealValidator.Validate(request.SupplierCreditNote);
            if (!results.IsValid)
            {
                throw results.ToException();
            }

            var pAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);
            // The company comes from the location row, not from the request. The company settings,
            // the stock lookups and the outstanding listing are all scoped to this value.
            var acCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { pAcLocationID });

            // This fixed name is stamped as CreateBy and EditBy on the master, every detail row
            // and every knock-off row.
            string webAPIUserName = "WEB API";

            var pAcCompanyID = Db.CreateParam("AcCompanyID", acCompanyID, dbType: DbType.String);
            // Only the first returned row is used. It supplies the control and return accounts,
            // the department and job, and the day offset used for the consolidated e-invoice
            // schedule.
            var companySystemSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoTradeCreditorBadDebtControl, AccountNoGSTInputControl, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, EInvoiceMYSConsolidateByDaysAfterMonth FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { pAcCompanyID });

            var pAcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, dbType: DbType.String);
            // Only AcSupplierID, AcTermID and AcCurrencyID are selected, and the first row's term
            // and currency are copied onto the master.
            var cusInfo = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new[] { pAcSupplierID });



            // AcSupCreditNoteM Data

            CreditNoteMaster.AcAccountDepartmentID = companySystemSetting[0].AcAccountDepartmentID;
            // Department, job and the trade, tax and discount accounts come from the company
            // settings, not from the request.
            CreditNoteMaster.AcAccountJobID = companySystemSetting[0].AcAccountJobID;
            CreditNoteMaster.AcCompanyID = acCompanyID;
            CreditNoteMaster.AccountNoDiscount = companySystemSetting[0].AccountNoSalesDiscount;
            CreditNoteMaster.AccountNoTax = companySystemSetting[0].AccountNoSalesTax;
            CreditNoteMaster.AccountNoTrade = companySystemSetting[0].AccountNoTradeDebtorControl;
            // The currency comes from the supplier record while CurrencyRate is fixed at 1. Every
            // Local amount below therefore equals its document-currency counterpart.
            CreditNoteMaster.AcCurrencyID = cusInfo[0].AcCurrencyID;
            CreditNoteMaster.AcSupCreditNoteMID = docHeader.AcSupCreditNoteMID;
            CreditNoteMaster.AcSupplierID = docHeader.AcSupplierID;
            CreditNoteMaster.AcLocationID = docHeader.AcLocationID;
            CreditNoteMaster.AccountNoGSTForDiscount = companySystemSetting[0].AccountNoGSTInputControl;
            CreditNoteMaster.AccountNoTradeBadDebt = companySystemSetting[0].AccountNoTradeCreditorBadDebtControl;
            CreditNoteMaster.SupplierCreditNoteNumber = docHeader.SupplierCreditNoteNumber;
            CreditNoteMaster.AcTermID = cusInfo[0].AcTermID;
            CreditNoteMaster.CreateBy = webAPIUserName;
            CreditNoteMaster.CreateDate = DateTime.Now;
            CreditNoteMaster.CurrencyRate = 1;

            // Totals are summed from the request lines as sent, not recomputed from price and
            // quantity. With two lines whose ItemTotalPrice is 100.00 and 50.50 and a cent balance
            // of -0.01, net is 150.50 and final is 150.49. An empty detail list gives zero totals.
            CreditNoteMaster.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            CreditNoteMaster.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            CreditNoteMaster.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            // No document-level discount is applied, so the net amount is simply the summed line
            // totals after line discounts.
            CreditNoteMaster.DocumentNetAmount = CreditNoteMaster.DocumentItemTotalPrice;
            CreditNoteMaster.DocumentCentBalance = docHeader.DocumentCentBalance;
            // The cent balance is a rounding adjustment taken from the header as sent. It is also
            // reused as the local cent balance and as the e-invoice rounding amount.
            CreditNoteMaster.DocumentFinalAmount = CreditNoteMaster.DocumentNetAmount + CreditNoteMaster.DocumentCentBalance;
            // .Date drops the time of day, so the GST date, document date and e-invoice date all
            // carry midnight of the requested day.
            CreditNoteMaster.GSTDocumentDate = docHeader.DocumentDate.Date;



            CreditNoteMaster.AcPurchaseGroupMID = "SYSTEM";
            CreditNoteMaster.DocumentDate = docHeader.DocumentDate.Date;
            // The document-level discount is zero with an empty type, so only the item discounts
            // summed above affect the totals.
            CreditNoteMaster.DocumentDiscountAmount = 0;
            CreditNoteMaster.DocumentDiscountType = "";
            // GST is switched off for this document (IsEnableGST is "N" below). Each with-GST and
            // without-GST pair therefore holds the same value, and the GST amounts are zero.
            CreditNoteMaster.DocumentItemDiscountAmountWithGST = CreditNoteMaster.DocumentItemDiscountTotal;
            CreditNoteMaster.DocumentItemDiscountAmountWithoutGST = CreditNoteMaster.DocumentItemDiscountTotal;
            CreditNoteMaster.DocumentItemGrossTotalWithGST = CreditNoteMaster.DocumentItemGrossTotal;
            CreditNoteMaster.DocumentItemGrossTotalWithoutGST = CreditNoteMaster.DocumentItemGrossTotal;
            CreditNoteMaster.DocumentItemGSTAmount = 0.00M;
            CreditNoteMaster.DocumentItemLocalGSTAmount = 0.00M;
            CreditNoteMaster.DocumentItemTotalPriceWithGST = CreditNoteMaster.DocumentItemTotalPrice;
            CreditNoteMaster.DocumentItemTotalPriceWithoutGST = CreditNoteMaster.DocumentItemTotalPrice;
            // Because the currency rate is 1, each local figure copies the document figure
            // computed above rather than being converted.
            CreditNoteMaster.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            CreditNoteMaster.DocumentLocalDiscountAmount = 0.00M;
            CreditNoteMaster.DocumentLocalFinalAmount = CreditNoteMaster.DocumentFinalAmount;
            CreditNoteMaster.DocumentLocalItemDiscountTotalWithGST = CreditNoteMaster.DocumentItemDiscountTotal;
            CreditNoteMaster.DocumentLocalItemDiscountTotalWithoutGST = CreditNoteMaster.DocumentItemDiscountTotal;
            CreditNoteMaster.DocumentLocalItemGrossTotal = CreditNoteMaster.DocumentItemGrossTotal;
            CreditNoteMaster.DocumentLocalItemGrossTotalWithGST = CreditNoteMaster.DocumentItemGrossTotal;
            CreditNoteMaster.DocumentLocalItemGrossTotalWithoutGST = CreditNoteMaster.DocumentItemGrossTotal;
            CreditNoteMaster.DocumentLocalItemTotalPrice = CreditNoteMaster.DocumentItemTotalPrice;
            CreditNoteMaster.DocumentLocalNetAmount = CreditNoteMaster.DocumentItemTotalPrice;
            CreditNoteMaster.DocumentNote = "";
            CreditNoteMaster.DocumentRemark = docHeader.DocumentRemark;
            // Create and edit stamps share the same user name and current time, and Stamp starts
            // at 0.
            CreditNoteMaster.EditBy = webAPIUserName;
            CreditNoteMaster.EditDate = DateTime.Now;
            CreditNoteMaster.ExtraRemark1 = docHeader.ExtraRemark1;
            CreditNoteMaster.ExtraRemark2 = docHeader.ExtraRemark2;
            CreditNoteMaster.ExtraRemark3 = docHeader.ExtraRemark3;
            CreditNoteMaster.ExtraRemark4 = docHeader.ExtraRemark4;
            // Flags are stored as "Y"/"N" strings. The document starts uncancelled with GST, SLT
            // and SVT disabled.
            CreditNoteMaster.IsCancel = "N";
            CreditNoteMaster.IsEnableGST = "N";
            CreditNoteMaster.IsEnableSLT = "N";
            CreditNoteMaster.IsEnableSVT = "N";
            CreditNoteMaster.RefDocumentNo = docHeader.RefDocumentNo;
            CreditNoteMaster.SupplierCreditNoteNumber = docHeader.SupplierCreditNoteNumber;
            CreditNoteMaster.SSTExemptionCertNumber = "";
            CreditNoteMaster.Stamp = 0;
            var docValidator = new SupplierCreditNoteSimpleValidator();

            // === (Start) - E-Invoice (MYS) Master - Key in At Header ===
            //01. `IsEnableEInvoiceMYS`
            AcCompany A02_AcCompanyInfo;
            AcSupplier A02_AcSupplierInfo;

            // The helper decides from the document date and company whether e-invoicing applies.
            // The result is stored on the master as "Y"/"N" and gates the consolidation dates set
            // further down.
            bool B01_IsEInvoiceEnabled = EInvoiceMYSHelper.GetInstance().IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, acCompanyID);
            EInvoiceMYSHelper.GetInstance().GetCompanySystemSetting(acCompanyID);
            // The company profile fills the buyer-side e-invoice fields and the supplier profile
            // fills the seller side, along with the self-billed flag and the e-invoice currency.
            A02_AcCompanyInfo = EInvoiceMYSHelper.GetInstance().GetAcCompany(acCompanyID);
            A02_AcSupplierInfo = EInvoiceMYSHelper.GetInstance().GetAcSupplier(docHeader.AcSupplierID);
            // BooleanToStringYN turns the enablement result into the "Y"/"N" form used by the
            // other flags.
            CreditNoteMaster.IsEnableEInvoiceMYS = EInvoiceMYSHelper.BooleanToStringYN(B01_IsEInvoiceEnabled);

            //02. `IsConsolidatedEInvoice`
            CreditNoteMaster.IsConsolidatedEInvoice = "N";

            //03. EInvoiceDocumentNumber_Consolidated
            //	Set empty string on insert stage, to be update after final credit note
            CreditNoteMaster.EInvoiceDocumentNumber_Consolidated = string.Empty;

            //04. `AcEInvoiceDocumentFlowID`
            if (A02_AcSupplierInfo.EInvoiceIsSelfBilledSupplier == "Y")
            {
                // A self-billed supplier makes the document ready to submit with type "12". That
                // type value decides whether the single-matching-document branch runs after the
                // header fields are filled.
                CreditNoteMaster.AcEInvoiceDocumentFlowID    = "Ready to Submit";
                CreditNoteMaster.AcEInvoiceDocumentTypeID    = "12";
            }
            else
            {
                // For any other supplier, flow and type are marked not applicable, and the
                // matching-document branch below is skipped.
                CreditNoteMaster.AcEInvoiceDocumentFlowID = "Not Applicable";
                CreditNoteMaster.AcEInvoiceDocumentTypeID = "NA";
            }

            //05. ConsolidatedEInvoice Related
            if (B01_IsEInvoiceEnabled)
            {
                // The document date is advanced one month and its day set to 1. A December
                // document therefore rolls into January of the next year, and a document on the
                // 31st still lands on the first of the next month.
                DateTime D01_NextMonthFirstDay = (new DateTime(docHeader.DocumentDate.Date.AddMonths(1).Year, docHeader.DocumentDate.Date.AddMonths(1).Month, 1));
                DateTime D01_DocumentCreateDate = docHeader.DocumentDate.Date;
                DateTime D01_NextMonthSeventhDay = new DateTime(D01_NextMonthFirstDay.Year, D01_NextMonthFirstDay.Month, 7);
                // The configured day offset counts from the first of the next month. A setting of
                // 1 gives the first, 10 gives the tenth (first plus 9 days), and 0 gives the last
                // day of the document's own month.
                DateTime D01_EInvoiceScheduledSubmitDate = D01_NextMonthFirstDay.AddDays(companySystemSetting[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);

                // The eligible window runs from the document date to the 7th of the next month.
                // For a document on day 15, it spans day 15 to day 7 of the following month. These
                // three dates are set only when e-invoicing is enabled.
                CreditNoteMaster.ConsolidatedEInvoiceEligibleSubmitDateFrom = D01_DocumentCreateDate;
                CreditNoteMaster.ConsolidatedEInvoiceEligibleSubmitDateTo = D01_NextMonthSeventhDay;
                CreditNoteMaster.ConsolidatedEInvoiceScheduledSubmitDate = D01_EInvoiceScheduledSubmitDate;
            }
            

            //06. Seller/Supplier Related
            CreditNoteMaster.EInvoiceRegName_Supplier                           = A02_AcSupplierInfo.EInvoiceRegName;
            // Seller-side fields are copied field by field from the supplier's e-invoice profile,
            // including tax, registration, contact and address details.
            CreditNoteMaster.EInvoiceRegTIN_Supplier                            = A02_AcSupplierInfo.EInvoiceRegTIN;
            CreditNoteMaster.EInvoiceRegNumber_Supplier                         = A02_AcSupplierInfo.EInvoiceRegNumber;
            CreditNoteMaster.EInvoiceSupplierIsMalaysian                        = A02_AcSupplierInfo.EInvoiceIsMalaysian;
            CreditNoteMaster.EInvoiceSupplierRegType                            = A02_AcSupplierInfo.EInvoiceRegType;
            CreditNoteMaster.EInvoiceSupplierRegNumber_NRIC                     = A02_AcSupplierInfo.EInvoiceRegNumber_NRIC;
            CreditNoteMaster.EInvoiceSupplierRegNumber_PASSPORT                 = A02_AcSupplierInfo.EInvoiceRegNumber_PASSPORT;
            CreditNoteMaster.EInvoiceSupplierRegNumber_BRN                      = A02_AcSupplierInfo.EInvoiceRegNumber_BRN;
            CreditNoteMaster.EInvoiceSupplierRegNumber_ARMY                     = A02_AcSupplierInfo.EInvoiceRegNumber_ARMY;
            CreditNoteMaster.EInvoiceRegSSTNumber_Supplier                      = A02_AcSupplierInfo.EInvoiceRegSSTNumber;
            CreditNoteMaster.EInvoiceRegTourismTaxRegNumber_Supplier            = A02_AcSupplierInfo.EInvoiceRegTourismTaxRegNumber;
            CreditNoteMaster.EInvoiceRegEmail_Supplier                          = A02_AcSupplierInfo.EInvoiceRegEmail;
            CreditNoteMaster.AcEInvoiceSupplierMSICID_Supplier                  = A02_AcSupplierInfo.AcEInvoiceSupplierMSICID;
            CreditNoteMaster.EInvoiceRegBusinessActivityDescription_Supplier    = A02_AcSupplierInfo.EInvoiceRegBusinessActivityDescription;
            CreditNoteMaster.EInvoiceAddressLine0_Supplier                      = A02_AcSupplierInfo.EInvoiceAddressLine0;
            CreditNoteMaster.EInvoiceAddressLine1_Supplier                      = A02_AcSupplierInfo.EInvoiceAddressLine1;
            CreditNoteMaster.EInvoiceAddressLine2_Supplier                      = A02_AcSupplierInfo.EInvoiceAddressLine2;
            CreditNoteMaster.EInvoiceAddressPostalZone_Supplier                 = A02_AcSupplierInfo.EInvoiceAddressPostalZone;
            CreditNoteMaster.EInvoiceAddressCityName_Supplier                   = A02_AcSupplierInfo.EInvoiceAddressCityName;
            CreditNoteMaster.AcEInvoiceAddressStateID_Supplier                  = A02_AcSupplierInfo.AcEInvoiceAddressStateID;
            CreditNoteMaster.AcEInvoiceAddressCountryID_Supplier                = A02_AcSupplierInfo.AcEInvoiceAddressCountryID;
            CreditNoteMaster.EInvoiceRegContactNumber_Supplier                  = A02_AcSupplierInfo.EInvoiceRegContactNumber;

            //07. Buyer/Company Related
            CreditNoteMaster.EInvoiceRegName_Buyer                              = A02_AcCompanyInfo.EInvoiceRegName;
            // Buyer-side fields are copied from the company's e-invoice profile in the same
            // pattern. Unlike the supplier side, there is no tourism tax, MSIC or
            // business-activity field here.
            CreditNoteMaster.EInvoiceRegTIN_Buyer                               = A02_AcCompanyInfo.EInvoiceRegTIN;
            CreditNoteMaster.EInvoiceRegNumber_Buyer                            = A02_AcCompanyInfo.EInvoiceRegNumber;
            CreditNoteMaster.EInvoiceBuyerIsMalaysian                           = A02_AcCompanyInfo.EInvoiceIsMalaysian;
            CreditNoteMaster.EInvoiceBuyerRegType                               = A02_AcCompanyInfo.EInvoiceRegType;
            CreditNoteMaster.EInvoiceBuyerRegNumber_NRIC                        = A02_AcCompanyInfo.EInvoiceRegNumber_NRIC;
            CreditNoteMaster.EInvoiceBuyerRegNumber_PASSPORT                    = A02_AcCompanyInfo.EInvoiceRegNumber_PASSPORT;
            CreditNoteMaster.EInvoiceBuyerRegNumber_BRN                         = A02_AcCompanyInfo.EInvoiceRegNumber_BRN;
            CreditNoteMaster.EInvoiceBuyerRegNumber_ARMY                        = A02_AcCompanyInfo.EInvoiceRegNumber_ARMY;
            CreditNoteMaster.EInvoiceRegSSTNumber_Buyer                         = A02_AcCompanyInfo.EInvoiceRegSSTNumber;
            CreditNoteMaster.EInvoiceRegEmail_Buyer                             = A02_AcCompanyInfo.EInvoiceRegEmail;
            CreditNoteMaster.EInvoiceAddressLine0_Buyer                         = A02_AcCompanyInfo.EInvoiceAddressLine0;
            CreditNoteMaster.EInvoiceAddressLine1_Buyer                         = A02_AcCompanyInfo.EInvoiceAddressLine1;
            CreditNoteMaster.EInvoiceAddressLine2_Buyer                         = A02_AcCompanyInfo.EInvoiceAddressLine2;
            CreditNoteMaster.EInvoiceAddressPostalZone_Buyer                    = A02_AcCompanyInfo.EInvoiceAddressPostalZone;
            CreditNoteMaster.EInvoiceAddressCityName_Buyer                      = A02_AcCompanyInfo.EInvoiceAddressCityName;
            CreditNoteMaster.AcEInvoiceAddressStateID_Buyer                     = A02_AcCompanyInfo.AcEInvoiceAddressStateID;
            CreditNoteMaster.AcEInvoiceAddressCountryID_Buyer                   = A02_AcCompanyInfo.AcEInvoiceAddressCountryID;
            CreditNoteMaster.EInvoiceRegContactNumber_Buyer                     = A02_AcCompanyInfo.EInvoiceRegContactNumber;
            // The version comes from the helper's endpoint settings for the company. When it
            // returns null, the version falls back to "1.0".
            MyInvoisEndpoints B01_EInvoiceMYSInfo = EInvoiceMYSHelper.GetInstance().InitEInvoiceData(acCompanyID);
            if (B01_EInvoiceMYSInfo != null)
            {
                CreditNoteMaster.EInvoiceVersion = B01_EInvoiceMYSInfo.EInvoiceVersion;
            }
            else
            {
                CreditNoteMaster.EInvoiceVersion = "1.0";
            }

            // The e-invoice document number is the internal credit note number.
            CreditNoteMaster.EInvoiceDocumentNumber                     = CreditNoteMaster.AcSupCreditNoteMID;   //8
            CreditNoteMaster.EInvoiceValidationUUID_Original            = string.Empty;                                        //9.	EInvoiceValidationUUID_Original
            CreditNoteMaster.EInvoiceCancelReason                       = string.Empty;                                        //10.	EInvoiceCancelReason
            CreditNoteMaster.EInvoiceDate                               = docHeader.DocumentDate.Date;                       //11.	EInvoiceDate
            // This combines the requested date with the server's current time of day. A document
            // dated day D and saved at 14:30 gets D at 14:30.
            CreditNoteMaster.EInvoiceDateTime                           = docHeader.DocumentDate.Date + DateTime.Now.TimeOfDay; //12.	EInvoiceDateTime
            CreditNoteMaster.EInvoiceIssuerDigitalSignature             = string.Empty;                                        //13.	EInvoiceIssuerDigitalSignature
            // The e-invoice currency is taken from the supplier profile, with a fixed rate of 1.
            CreditNoteMaster.AcEInvoiceCurrencyID                       = A02_AcSupplierInfo.AcCurrencyID;                     //14.	`AcEInvoiceCurrencyID`
            CreditNoteMaster.EInvoiceCurrencyRate                       = 1.0M;                                                //15.	`EInvoiceCurrencyRate`
            //	2021-06-01: Remain as NA before whole SST-02 is supported
            CreditNoteMaster.AcEInvoiceBillingFrequencyID               = null;                                                //16.	`AcEInvoiceBillingFrequencyID`
            // The billing period, document tax type and exemption details are null, and the tax
            // amounts are zero, in line with GST being disabled.
            CreditNoteMaster.EInvoiceBillingPeriodStartDate             = null;                                                //17.	EInvoiceBillingPeriodStartDate
            CreditNoteMaster.EInvoiceBillingPeriodEndDate               = null;                                                //18.	EInvoiceBillingPeriodEndDate
            CreditNoteMaster.AcEInvoiceItemTaxTypeID_Document           = null;                                                //19.	AcEInvoiceItemTaxTypeID_Document
            CreditNoteMaster.EInvoiceDocumentTaxAmountPerTaxType        = 0.0M;                                                //20.	EInvoiceDocumentTaxAmountPerTaxType
            CreditNoteMaster.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0.0M;                                              //21.	EInvoiceDocumentTotalTaxableAmountPerTaxType
            CreditNoteMaster.EInvoiceDocumentTaxExemptionDetails        = null;                                                //22.	EInvoiceDocumentTaxExemptionDetails
            CreditNoteMaster.EInvoiceDocumentAmountExemptedFromTax      = 0.0M;                                                //23.	EInvoiceDocumentAmountExemptedFromTax

            CreditNoteMaster.EInvoiceTotalFeeChargeAmount               = 0.0M;                                                //24.	EInvoiceTotalFeeChargeAmount
            // Rounding is the cent balance, and total tax is the zero GST amount. Total excluding
            // tax is the item total less the zero document discount. With item total 150.50 and
            // rounding -0.01, excluding and including tax are both 150.50 and the payable amount
            // is 150.49.
            CreditNoteMaster.EInvoiceRoundingAmount                     = CreditNoteMaster.DocumentLocalCentBalance;            //25.	EInvoiceRoundingAmount
            CreditNoteMaster.EInvoiceTotalTaxAmount                     = CreditNoteMaster.DocumentItemGSTAmount;              //26.	EInvoiceTotalTaxAmount
            CreditNoteMaster.EInvoiceTotalNetAmount                     = CreditNoteMaster.DocumentItemTotalPriceWithoutGST;   //27.	EInvoiceTotalNetAmount
            CreditNoteMaster.EInvoiceTotalExcludingTax                  = (CreditNoteMaster.DocumentItemTotalPriceWithoutGST - CreditNoteMaster.DocumentDiscountAmount);   //28.	EInvoiceTotalExcludingTax
            CreditNoteMaster.EInvoiceTotalIncludingTax                  = (CreditNoteMaster.EInvoiceTotalExcludingTax + CreditNoteMaster.DocumentItemGSTAmount);           //29.	EInvoiceTotalIncludingTax
            // The payable amount is the final amount, which already includes the cent-balance
            // rounding.
            CreditNoteMaster.EInvoiceTotalPayableAmount                 = CreditNoteMaster.DocumentFinalAmount;                 //30.	EInvoiceTotalPayableAmount

            //	2021-06-01: Remain as NA before payment functionality is fully developed & added
            CreditNoteMaster.AcEInvoicePaymentModeID                    = null;                                                //31.	AcEInvoicePaymentModeID
            // Payment mode, bank account and terms are left null.
            CreditNoteMaster.EInvoiceSupplierBankAccountNumber          = null;                                                    //32.	EInvoiceSupplierBankAccountNumber
            CreditNoteMaster.EInvoicePaymentTerms                       = null;                                                        //33.	EInvoicePaymentTerms

            // Prepayment amount is zero and its date, time and reference are null, as is the bill
            // reference.
            CreditNoteMaster.EInvoicePrePaymentAmount                   = 0.00M;                                               //34.	EInvoicePrePaymentAmount
            CreditNoteMaster.EInvoicePrePaymentDate                     = null;                                                //35.	EInvoicePrePaymentDate
            CreditNoteMaster.EInvoicePrePaymentDateTime                 = null;                                                //36.	EInvoicePrePaymentDateTime
            CreditNoteMaster.EInvoicePrePaymentReferenceNumber          = null;                                                //37.	EInvoicePrePaymentReferenceNumber
            CreditNoteMaster.EInvoiceBillReferenceNumber                = null;                 //38.	EInvoiceBillReferenceNumber

            // Shipping recipient is marked not applicable and billing is marked as the same as
            // shipping, so the recipient fields below stay empty.
            CreditNoteMaster.EInvoiceIsShippingRecipientApplicable      = "N";                                                    //39.	`EInvoiceIsShippingRecipientApplicable`
            CreditNoteMaster.EInvoiceIsBillingSameAsShipping            = "Y";

            // All recipient name and address fields are null.
            CreditNoteMaster.EInvoiceShippingRecipientName                  = null;                                                                            //41.	EInvoiceShippingRecipientName
            CreditNoteMaster.EInvoiceShippingRecipientAddressLine0          = null;                                                    //42.	EInvoiceShippingRecipientAddressLine0
            CreditNoteMaster.EInvoiceShippingRecipientAddressLine1          = null;                                                    //43.	EInvoiceShippingRecipientAddressLine1
            CreditNoteMaster.EInvoiceShippingRecipientAddressLine2          = null;                                                    //44.	EInvoiceShippingRecipientAddressLine2
            CreditNoteMaster.EInvoiceShippingRecipientAddressPostalZone     = null;                                                    //45.	EInvoiceShippingRecipientAddressPostalZone
            CreditNoteMaster.EInvoiceShippingRecipientAddressCityName       = null;                                                    //46.	EInvoiceShippingRecipientAddressCityName
            CreditNoteMaster.AcEInvoiceAddressStateID_ShippingRecipient     = null;                                                    //47.	AcEInvoiceAddressStateID_ShippingRecipient
            CreditNoteMaster.AcEInvoiceAddressCountryID_ShippingRecipient   = null;                                                    //48.	AcEInvoiceAddressCountryID_ShippingRecipient

            CreditNoteMaster.EInvoiceShippingRecipientTIN                   = null;                                                    //49. EInvoiceShippingRecipientTIN
            CreditNoteMaster.EInvoiceShippingRecipientRegNumber             = null;                                                    //50.	EInvoiceShippingRecipientRegNumber
            // Malaysian status and registration type still get fixed values ("Y" and "BRN") even
            // though no recipient is filled in.
            CreditNoteMaster.EInvoiceShippingRecipientIsMalaysian           = "Y";
            CreditNoteMaster.EInvoiceShippingRecipientRegType               = "BRN";                                                //51.	EInvoiceShippingRecipientRegType
            CreditNoteMaster.EInvoiceShippingRecipientRegNumber_NRIC        = null;                                                    //52.	EInvoiceShippingRecipientRegNumber_NRIC
            //	NOTE: Requires SST-02 completed before this field can be activated (ref:131)
            CreditNoteMaster.EInvoiceShippingRecipientRegNumber_PASSPORT    = null;                                                    //53.	EInvoiceShippingRecipientRegNumber_PASSPORT
            CreditNoteMaster.EInvoiceShippingRecipientRegNumber_BRN         = null;                                                    //54.	EInvoiceShippingRecipientRegNumber_BRN
            CreditNoteMaster.EInvoiceShippingRecipientRegNumber_ARMY        = null;                                                    //55.	EInvoiceShippingRecipientRegNumber_ARMY

            //	Exports
            //Note: Below data part of SST-02 (ref:131)
            //    + Omit export usage as SST-02 only supported domestic sales
            CreditNoteMaster.EInvoiceCustomsFormReferenceNumber             = null;                                                    //56.	EInvoiceCustomsFormReferenceNumber
            // The remaining export-related fields are null as well.
            CreditNoteMaster.EInvoiceIncoterms                              = null;                                                    //57.	EInvoiceIncoterms
            CreditNoteMaster.EInvoiceFreeTradeAgreement                     = null;                                                    //58.	EInvoiceFreeTradeAgreement
            CreditNoteMaster.EInvoiceAuthorisationNumberForCertifiedExporter= null;                                                    //59.	EInvoiceAuthorisationNumberForCertifiedExporter
            CreditNoteMaster.EInvoiceCustomsFormNo2ReferenceNumber          = null;                                                    //60.	EInvoiceCustomsFormNo2ReferenceNumber
            //	NOTE: Extra 2 fields, required for debit memo type

            CreditNoteMaster.EInvoiceAdditionalDiscountAmount               = 0.00M;                                                   //61.	EInvoiceAdditionalDiscountAmount
            // Additional discount and fee amounts are zero.
            CreditNoteMaster.EInvoiceAdditionalFeeAmount                    = 0.00M;                                                   //62.	EInvoiceAdditionalFeeAmount

            // Other charges are disabled, with a zero amount and no reason.
            CreditNoteMaster.EInvoiceOtherChargesIsEnabled                  = "N";                                                    //63.	EInvoiceOtherChargesIsEnabled
            CreditNoteMaster.EInvoiceOtherChargesAmount                     = 0.00M;                                                   //64.	EInvoiceOtherChargesAmount
            CreditNoteMaster.EInvoiceOtherChargesReason                     = null;                                                    //65.	EInvoiceOtherChargesReason

            // === (Finish) - E-Invoice (MYS) Master - Key in At Header ===

            if (CreditNoteMaster.AcEInvoiceDocumentTypeID == "12" /* SELF-BILLED CREDIT NOTE */)
            {
                // Only knock-off lines with a positive applied amount count, so zero or negative
                // entries are ignored. Two lines applying 50 each add the failure rule. The rule
                // is only registered here, so it surfaces at the next Validate call, which sits
                // inside the item loop.
                var lineCount = docKnockOffDetails.Where(d => d.ItemCurrencyAppliedAmount > 0);
                if (lineCount.ToList().Count > 1)
                {
                    dealValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string errorFieldName = context.ParentContext.PropertyChain
                                                    .BuildPropertyName("MatchDocumentNo");
                        string errorMessage = "E-Invoice Credit Note document only allowed 1 matching document";
                        context.AddFailure(new ValidationFailure(errorFieldName, errorMessage, docHeader.AcSupCreditNoteMID, "RecordNotExists"));
                    });
                }


                // The matching reference comes from the first item line only. It is read before
                // the loop below replaces null match values with empty strings, so a first line
                // sent without them passes nulls here and into the UUID lookup.
                CreditNoteMaster.EInvoiceMatchType = docDetails[0].MatchType;
                CreditNoteMaster.EInvoiceMatchDocumentNo = docDetails[0].MatchDocumentNo;
                CreditNoteMaster.EInvoiceMatchReferenceNumber = docDetails[0].MatchDocumentNo;
                // The empty original UUID set earlier is replaced with the validation UUID that
                // the helper finds for the matched document's type and number.
                CreditNoteMaster.EInvoiceValidationUUID_Original = EInvoiceMYSHelper.GetInstance().GetEInvoiceValidationUUID_ByDocumentNumber(docDetails[0].MatchType, docDetails[0].MatchDocumentNo);      //Ref: MyInvois SST Timeline 2021-08-12 (Change UUID_Reference on E-Credit Note)
            }


            // AcSupCreditNoteD Data
            foreach (var detRow in docDetails)
            {
                // Null match values become "N" or "" so that the Y/N check, the stored procedure
                // parameters and the saved row all see strings. An explicit "" is kept as sent,
                // which skips the Y/N check below.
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

                // (RCT2007151304) 15/07/2020 - Add - IsExists - True/false validation on stock record
                // 20210218: Stock with blank ID & UOM ID are allowed for cash item (payment/diposit)
                var stockRecord = new List<Acvw_AcStockCompany>();
                // When both IDs are blank, the line is a cash item: a placeholder row with default
                // property values stands in for the stock record, so no query runs. If only one of
                // the two IDs is blank, the query still runs.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    var cashItemRecord = new Acvw_AcStockCompany();
                    stockRecord.Add(cashItemRecord);
                }
                else
                {
                    // The company parameter created earlier is reused here, so the stock view is
                    // searched within the location's company. The stock ID and UOM must match as a
                    // pair.
                    var pAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                    var pAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);
                    stockRecord = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { pAcCompanyID, pAcStockID, pAcStockUOMID });
                }
                // No matching stock row means the line is rejected. The failure is registered here
                // and thrown by the Validate call at the end of this iteration.
                if (stockRecord.Count == 0)
                {
                    dealValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string errorFieldName = context.ParentContext.PropertyChain
                                                    .BuildPropertyName("IsExists");
                        string errorMessage = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        context.AddFailure(new ValidationFailure(errorFieldName, errorMessage, docHeader.AcSupCreditNoteMID, "RecordNotExists"));
                    });
                }






                // (RCT2007151304) 15/07/2020 - Add - Invalid_YN - MatchIsActive Validation
                // Apply only when "MatchIsActive" value is not empty
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    // After normalization, any value other than "Y" or "N" is rejected. "N" needs
                    // no further checks, and "Y" triggers the quantity check against the
                    // referenced document line.
                    if (detRow.MatchIsActive != "Y" && detRow.MatchIsActive != "N")
                    {
                        dealValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            string errorFieldName = context.ParentContext.PropertyChain
                                                        .BuildPropertyName("MatchIsActive");
                            string errorMessage = string.Format("MatchIsActive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            context.AddFailure(new ValidationFailure(errorFieldName, errorMessage, docHeader.AcSupCreditNoteMID, "Invalid_YN"));
                        });
                    }
                    else if (detRow.MatchIsActive == "Y")
                    {
                        // The stored procedure looks up the referenced document line by match
                        // type, number and item number. Only the first returned row's balance
                        // quantity is used.
                        var docStockMatchInfo = Db.SqlList<DocumentStockMatchInfo>("EXEC dbo.pfGetDocumentStockMatchInfo @MatchType, @MatchDocumentNo, @MatchItemNo", new { MatchType = detRow.MatchType, MatchDocumentNo = detRow.MatchDocumentNo, MatchItemNo = detRow.MatchItemNo });
                        if (docStockMatchInfo.Count > 0)
                        {
                            // A quantity equal to the balance is accepted. With a balance of
                            // 5.0000, a quantity of 6 fails and a quantity of 5 passes. The
                            // message shows both values to four decimals.
                            if (docStockMatchInfo[0].ItemBalanceQuantity < detRow.ItemQuantity)
                            {
                                dealValidator.RuleFor(r => r).Custom((r, context) =>
                                {
                                    string errorFieldName = context.ParentContext.PropertyChain
                                                                .BuildPropertyName("QuantityOvermatched");
                                    string errorMessage = string.Format("Quantity overmatched. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}; Quantity Available for Matching: {3:n4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, docStockMatchInfo[0].ItemBalanceQuantity);
                                    context.AddFailure(new ValidationFailure(errorFieldName, errorMessage, docHeader.AcSupCreditNoteMID, "QuantityOvermatched"));
                                });
                            }
                        }
                        else
                        {
                            // No row back from the procedure means the referenced document line
                            // was not found.
                            dealValidator.RuleFor(r => r).Custom((r, context) =>
                            {
                                string errorFieldName = context.ParentContext.PropertyChain
                                                            .BuildPropertyName("MatchInfoNotFound");
                                string errorMessage = string.Format("Match document not exists. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}. Match Document Type: {3}; Match Document Number {4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, detRow.MatchType, detRow.MatchDocumentNo);
                                context.AddFailure(new ValidationFailure(errorFieldName, errorMessage, docHeader.AcSupCreditNoteMID, "RecordNotExists"));
                            });
                        }
                    }
                }
                // The rule set accumulates across the whole request, so this call re-runs every
                // rule added so far, including the header existence checks. Any failure recorded
                // since those checks surfaces here, on the first detail line. It must stay before the
                // stockRecord[0] reads below: when the stock lookup returned no rows, a failure
                // was just added, so this throws before the empty list is indexed.
                results = dealValidator.Validate(request.SupplierCreditNote);
                if (!results.IsValid)
                {
                    throw results.ToException();
                }
                // Each detail row gets a new GUID as its ID, and the request's ItemNo doubles as
                // the display sequence.
                var CreditNoteDetail = new AcSupCreditNoteD();
                CreditNoteDetail.AcSupCreditNoteDID = Guid.NewGuid().ToString();
                CreditNoteDetail.AcSupCreditNoteMID = docHeader.AcSupCreditNoteMID;
                CreditNoteDetail.ItemNo = detRow.ItemNo;
                CreditNoteDetail.ItemDisplaySeq = detRow.ItemNo;
                CreditNoteDetail.AcCompanyID = acCompanyID;
                CreditNoteDetail.AcStockID = detRow.AcStockID;
                CreditNoteDetail.AcStockUOMID = detRow.AcStockUOMID;
                // Prices, quantities and amounts are copied from the request line as sent. The
                // local and with/without-GST variants below repeat them, because the rate is 1 and
                // GST is off.
                CreditNoteDetail.ItemUnitPrice = detRow.ItemUnitPrice;
                CreditNoteDetail.ItemQuantity = detRow.ItemQuantity;
                CreditNoteDetail.ItemGrossTotal = detRow.ItemGrossTotal;
                CreditNoteDetail.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                CreditNoteDetail.ItemDiscountAmount = detRow.ItemDiscountAmount;
                CreditNoteDetail.ItemTotalPrice = detRow.ItemTotalPrice;
                CreditNoteDetail.ItemCurrencyRate = 1.0M;
                CreditNoteDetail.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                CreditNoteDetail.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                CreditNoteDetail.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                CreditNoteDetail.ItemRemark1 = detRow.ItemRemark1;
                CreditNoteDetail.ItemRemark2 = "";
                // These match fields start at defaults and are overwritten further down with the
                // request's normalized match values.
                CreditNoteDetail.MatchIsActive = "N";
                CreditNoteDetail.MatchType = "";
                CreditNoteDetail.MatchDocumentNo = "";
                CreditNoteDetail.MatchItemNo = 0;
                CreditNoteDetail.CreateBy = webAPIUserName;
                CreditNoteDetail.CreateDate = DateTime.Now;
                CreditNoteDetail.EditBy = webAPIUserName;
                CreditNoteDetail.EditDate = DateTime.Now;
                CreditNoteDetail.Stamp = 0;
                // No tax code is set, prices count as GST-inclusive, the GST percent is 0, and the
                // GST amounts are zero.
                CreditNoteDetail.AcTaxID = "";
                CreditNoteDetail.ItemIsGSTInclusive = "Y";
                CreditNoteDetail.ItemIsCapitalGoods = "N";
                CreditNoteDetail.ItemGSTPercent = 0;
                CreditNoteDetail.ItemUnitPriceInput = detRow.ItemUnitPrice;
                CreditNoteDetail.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                CreditNoteDetail.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                CreditNoteDetail.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                CreditNoteDetail.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                CreditNoteDetail.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                CreditNoteDetail.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                CreditNoteDetail.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                CreditNoteDetail.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                CreditNoteDetail.ItemGSTAmount = 0.00M;
                CreditNoteDetail.ItemLocalGSTAmount = 0.00M;
                CreditNoteDetail.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                CreditNoteDetail.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                CreditNoteDetail.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                CreditNoteDetail.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                CreditNoteDetail.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                CreditNoteDetail.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;
                // ADD 13/06/2019 >>

                CreditNoteDetail.AcLocationID = docHeader.AcLocationID;
                // The stock row's sales-return account is used when it is non-empty; otherwise the
                // company default applies. A cash-item placeholder with no account set therefore
                // always takes the company default.
                if (!string.IsNullOrEmpty(stockRecord[0].AccountNoSalesReturn))    // (RCT2008250839) 25/08/2020 - AccountNo 
                {
                    CreditNoteDetail.AccountNoItem = stockRecord[0].AccountNoSalesReturn;
                }
                else
                {
                    CreditNoteDetail.AccountNoItem = companySystemSetting[0].AccountNoSalesReturn;
                }


                // The GST account, department and job come from the company settings for every
                // line, whatever the stock item.
                CreditNoteDetail.AccountNoGST = companySystemSetting[0].AccountNoGSTOutputControl;

                CreditNoteDetail.AcAccountDepartmentID = companySystemSetting[0].AcAccountDepartmentID;
                CreditNoteDetail.AcAccountJobID = companySystemSetting[0].AcAccountJobID;
                // << ADD 13/06/2019
                CreditNoteDetail.AcTariffID = "";
                // The barcode comes from the stock row. For a cash item, the placeholder's default
                // value is used.
                CreditNoteDetail.StockBarcode = stockRecord[0].StockBarcode;    // ADD - (RCT2007151304) 15/07/2020 - AddField - 'StockBarcode
                CreditNoteDetail.ItemRemark3 = "";


                // Copies the request's match values, turning empty ones into "N" and "". These
                // replace the defaults set earlier.
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    CreditNoteDetail.MatchIsActive = detRow.MatchIsActive;
                }
                else
                {
                    CreditNoteDetail.MatchIsActive = "N";
                }

                if (!string.IsNullOrEmpty(detRow.MatchType))
                {
                    CreditNoteDetail.MatchType = detRow.MatchType;
                }
                else
                {
                    CreditNoteDetail.MatchType = "";
                }

                if (!string.IsNullOrEmpty(detRow.MatchDocumentNo))
                {
                    CreditNoteDetail.MatchDocumentNo = detRow.MatchDocumentNo;
                }
                else
                {
                    CreditNoteDetail.MatchDocumentNo = "";
                }

                // MatchItemNo is copied as sent even when matching is inactive. The e-invoice
                // description that follows is the first 300 characters of ItemRemark1, so a
                // 350-character remark keeps only its first 300.
                CreditNoteDetail.MatchItemNo = detRow.MatchItemNo;

                // === (Start) - E-Invoice (MYS) Details - Key in At Details ===
                //01. `EInvoiceItemDescription`
                CreditNoteDetail.EInvoiceItemDescription                = (detRow.ItemRemark1.Length <= 300 ? detRow.ItemRemark1 : detRow.ItemRemark1.Substring(0, 300));
                //02. `EInvoiceItemUnitPrice`
                CreditNoteDetail.EInvoiceItemUnitPrice                  = CreditNoteDetail.ItemUnitPriceWithoutGST;
                //03. `EInvoiceItemTaxRate`
                CreditNoteDetail.EInvoiceItemTaxRate                    = 0.00M;
                //04. `EInvoiceItemTaxAmount`
                CreditNoteDetail.EInvoiceItemTaxAmount                  = 0.00M;
                //05. `EInvoiceItemSubTotal` Omit EInvoiceItemTotalAmountExcludingTax
                CreditNoteDetail.EInvoiceItemSubTotal                   = CreditNoteDetail.ItemGrossTotalWithoutGST;
                // Total excluding tax is the line total after discount, while the subtotal above
                // is the gross before discount. For a gross of 120 with a discount of 20, the
                // subtotal is 120 and the excluding-tax total is 100.
                CreditNoteDetail.EInvoiceItemTotalExcludingTax          = CreditNoteDetail.ItemTotalPriceWithoutGST;
                CreditNoteDetail.EInvoiceItemQuantity = detRow.ItemQuantity;
                // The measurement field keeps at most five characters of the UOM ID, so "CARTON"
                // becomes "CARTO" and shorter IDs pass unchanged. The tax type and classification
                // then come from the stock row, or the placeholder's defaults for a cash item.
                CreditNoteDetail.EInvoiceItemMeasurement                = (detRow.AcStockUOMID.Length <= 5 ? detRow.AcStockUOMID : detRow.AcStockUOMID.Substring(0, 5));     //	MEASUREMENT (VARCHAR 5)
                //07. `EInvoiceItemDiscountAmount` Dont submit completely to LHDN
                CreditNoteDetail.EInvoiceItemDiscountAmount             = detRow.ItemDiscountAmount;
                //08. `AcEInvoiceItemTaxTypeID` Based on Stock Item
                CreditNoteDetail.AcEInvoiceItemTaxTypeID = stockRecord[0].AcEInvoiceItemTaxTypeID;

                //09. `AcEInvoiceItemClassificationID` Based on Stock Item
                CreditNoteDetail.AcEInvoiceItemClassificationID = stockRecord[0].AcEInvoiceItemClassificationID;

                // === (Finish) - E-Invoice (MYS) Details - Key in At Details ===
                CreditNoteDetails.Add(CreditNoteDetail);
            }


            SupplierCreditNoteSimpleValidator docValidator2 = new SupplierCreditNoteSimpleValidator();
            // The supplier's outstanding documents for this supplier, currency and company are
            // fetched once. Each knock-off line is then matched against this list in memory.
            var O2OList = Db.SqlList<pfapi70110GetSupplierOutstandingDocumentListing>("EXEC dbo.pfapi70110GetSupplierOutstandingDocumentListing @AcSupplierID, @AcCurrencyID, @strAcCompanyID", new { AcSupplierID = CreditNoteMaster.AcSupplierID, AcCurrencyID = CreditNoteMaster.AcCurrencyID, strAcCompanyID = acCompanyID });


            foreach (var detRow in docKnockOffDetails)
            {
                // The first listing row with the same document number and type is used. Two
                // knock-off lines naming the same document are each checked against that same
                // balance on their own.
                var matchDoc = O2OList.Where(x => x.MatchDocumentNo == detRow.MatchDocumentNo && x.MatchType == detRow.MatchType).FirstOrDefault();
                // A document not in the outstanding listing is rejected. The Validate call below
                // throws before matchDoc, which is null here, is read.
                if (matchDoc == null)
                {
                    dealValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string errorFieldName = context.ParentContext.PropertyChain
                                                    .BuildPropertyName("MatchDocumentNo");
                        string errorMessage = string.Format("Outstanding document number not exists. Match Type: {0}; Match Doucment Number: {1}", detRow.MatchType, detRow.MatchDocumentNo);
                        context.AddFailure(new ValidationFailure(errorFieldName, errorMessage, docHeader.AcSupCreditNoteMID, "MatchDocumentNotExists"));
                    });
                }
                else
                {
                    // An applied amount equal to the listing's ItemCurrencyBalanceAmount is accepted;
                    // only a larger one fails.
                    if (detRow.ItemCurrencyAppliedAmount > matchDoc.ItemCurrencyBalanceAmount)
                    {
                        dealValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            string errorFieldName = context.ParentContext.PropertyChain
                                                        .BuildPropertyName("ItemCurrencyAppliedAmount");
                            string errorMessage = string.Format("Applied amount shouldn't greater than outstanding amount. Match Type: {0}; Match Doucment Number: {1}; Balance Amount: {2:n2}", detRow.MatchType, detRow.MatchDocumentNo, matchDoc.ItemCurrencyBalanceAmount);
                            context.AddFailure(new ValidationFailure(errorFieldName, errorMessage, docHeader.AcSupCreditNoteMID, "AppliedAmountViolation"));
                        });
                    }

                    // The amount sent must equal the listing's current amount exactly. Any
                    // difference is reported as outdated data, prompting the caller to refresh and
                    // resubmit.
                    if (detRow.ItemCurrencyAmount != matchDoc.ItemCurrencyAmount)
                    {
                        dealValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            string errorFieldName = context.ParentContext.PropertyChain
                                                        .BuildPropertyName("ItemCurrencyAmount");
                            string errorMessage = string.Format("Outdated data for ItemCurrencyAmount. Please refresh and submit again. Match Type: {0}; Match Doucment Number: {1}; Item Amount: {2:n2}; Updated Item Amount: {3:n2}", detRow.MatchType, detRow.MatchDocumentNo, detRow.ItemCurrencyAmount, matchDoc.ItemCurrencyAmount);
                            context.AddFailure(new ValidationFailure(errorFieldName, errorMessage, docHeader.AcSupCreditNoteMID, "OutdatedData"));
                        });
                    }
                }


                // This re-runs every rule added so far. The first failing knock-off line therefore
                // stops the loop before its row is built.
                results = dealValidator.Validate(request.SupplierCreditNote);
                if (!results.IsValid)
                {
                    throw results.ToException();
                }
                // Each knock-off row gets a new GUID. Its item and GST accounts come from the
                // company settings, not from any stock item.
                var CreditNoteAsDetail = new AcSupCreditNoteAs();

                CreditNoteAsDetail.AcSupCreditNoteAsID = Guid.NewGuid().ToString();
                CreditNoteAsDetail.AcSupCreditNoteMID = docHeader.AcSupCreditNoteMID;
                CreditNoteAsDetail.ItemNo = detRow.ItemNo;
                CreditNoteAsDetail.AccountNoItem = companySystemSetting[0].AccountNoSalesReturn;
                CreditNoteAsDetail.AccountNoGST = companySystemSetting[0].AccountNoGSTOutputControl;


                CreditNoteAsDetail.ItemDisplaySeq = detRow.ItemNo;
                CreditNoteAsDetail.MatchType = detRow.MatchType;
                CreditNoteAsDetail.MatchDocumentNo = detRow.MatchDocumentNo;
                // Date, reference, term, currency rate and location come from the outstanding
                // listing row rather than from the request.
                CreditNoteAsDetail.MatchDocumentDate = matchDoc.MatchDocumentDate;
                CreditNoteAsDetail.MatchReferenceNumber = matchDoc.MatchReferenceNumber;
                CreditNoteAsDetail.AcTermID = matchDoc.AcTermID;
                CreditNoteAsDetail.ItemRemark1 = detRow.ItemRemark1;
                CreditNoteAsDetail.ItemRemark2 = "";
                CreditNoteAsDetail.CreateBy = webAPIUserName;
                CreditNoteAsDetail.CreateDate = DateTime.Now;
                CreditNoteAsDetail.EditBy = webAPIUserName;
                CreditNoteAsDetail.EditDate = DateTime.Now;
                CreditNoteAsDetail.Stamp = 0;
                CreditNoteAsDetail.ItemCurrencyRate = 1.00M;
                CreditNoteAsDetail.ItemCurrencyAmount = matchDoc.ItemCurrencyAmount;
                CreditNoteAsDetail.ItemCurrencyAppliedAmount = detRow.ItemCurrencyAppliedAmount;
                // Balance is the listing amount less the applied amount, so 500.00 with 200.00
                // applied leaves 300.00. The non-currency fields below copy the request's own
                // amount, applied and balance values as sent.
                CreditNoteAsDetail.ItemCurrencyBalanceAmount = matchDoc.ItemCurrencyAmount - detRow.ItemCurrencyAppliedAmount;
                CreditNoteAsDetail.ItemExchangeGainAmount = 0.00M;
                CreditNoteAsDetail.ItemExchangeLossAmount = 0.00M;
                CreditNoteAsDetail.ItemExchangeGainLossAmount = 0.00M;
                CreditNoteAsDetail.AcTaxIDRealizedGainLoss = "";
                CreditNoteAsDetail.MatchDocumentCurrencyRate = matchDoc.MatchDocumentCurrencyRate;
                CreditNoteAsDetail.MatchDocumentAcLocationID = matchDoc.MatchDocumentAcLocationID;
                CreditNoteAsDetail.ItemAmount = detRow.ItemCurrencyAmount;
                CreditNoteAsDetail.ItemAppliedAmount = detRow.ItemCurrencyAppliedAmount;
                CreditNoteAsDetail.ItemBalanceAmount = detRow.ItemCurrencyBalanceAmount;

                CreditNoteAs.Add(CreditNoteAsDetail);
            }

            // Applied amount is the sum over all knock-off rows, and stays 0.00 when there are
            // none.
            CreditNoteMaster.DocumentItemCurrencyAppliedAmount = 0.00M;
            if (CreditNoteAs.Count > 0)
            {
                CreditNoteMaster.DocumentItemCurrencyAppliedAmount = CreditNoteAs.Sum(item => item.ItemCurrencyAppliedAmount);
            }


            // Unapplied is the final amount less the applied sum. A final of 150.49 with 100.00
            // applied leaves 50.49. The non-currency copies equal these because the rate is 1.
            CreditNoteMaster.DocumentUnappliedCurrencyAmount = CreditNoteMaster.DocumentFinalAmount - CreditNoteMaster.DocumentItemCurrencyAppliedAmount;
            CreditNoteMaster.DocumentItemAppliedAmount = CreditNoteMaster.DocumentItemCurrencyAppliedAmount;
            CreditNoteMaster.DocumentUnappliedAmount = CreditNoteMaster.DocumentUnappliedCurrencyAmount;



            // Master, details and knock-off rows are saved in one transaction. OrmLite's Save
            // inserts or updates each row by its primary key, and a failure on any row rolls back
            // all of them.
            using (var dbTrans = Db.OpenTransaction())
            {
                try
                {
                    Db.Save(CreditNoteMaster);
                    foreach (var det in CreditNoteDetails)
                    {
                        Db.Save(det);
                    }

                    foreach (var asDet in CreditNoteAs)
                    {
                        Db.Save(asDet);
                    }

                    dbTrans.Commit();
                }
                catch (Exception ex)
                {
                    // After rollback, a rule that always adds a failure is registered, so the
                    // Validate call below always throws. The message carries the document number
                    // and, after two line breaks, the database exception text.
                    dbTrans.Rollback();
                    dealValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string errorFieldName = context.ParentContext.PropertyChain
                                                    .BuildPropertyName("DocumentSaving");
                        string errorMessage = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupCreditNoteMID, Environment.NewLine, ex.Message);
                        context.AddFailure(new ValidationFailure(errorFieldName, errorMessage, docHeader.AcSupCreditNoteMID, "DocumentSaving"));
                    });
                    results = dealValidator.Validate(request.SupplierCreditNote);
                    if (!results.IsValid)
                    {
                        throw results.ToException();
                    }
                }
            }

            // Holds the name of the current posting step, so the error thrown from the catch block
            // names the step that failed.
            string strPostingSteps = "";
            try
            {
                // Posting runs after the commit and outside any transaction. The steps run in this
                // order. A failure skips the remaining steps, while the saved rows and the effects
                // of steps already run remain.
                strPostingSteps = "Posting State";
                IDbCommand dbCmdPostingState = Db.CreateCommand();
                // The procedure receives the document number plus a literal 'RESET' as its second
                // argument.
                dbCmdPostingState.CommandText = "EXEC dbo.pfPostCusCreditNotePostingState @DocumentNumber, 'RESET'";
                dbCmdPostingState.CommandType = CommandType.Text;
                dbCmdPostingState.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                dbCmdPostingState.ExecNonQuery();

                strPostingSteps = "Posting Matching";
                IDbCommand dbCmdPostMatching = Db.CreateCommand();
                dbCmdPostMatching.CommandText = "EXEC dbo.pfPostCusCreditNoteMatching @DocumentNumber";
                dbCmdPostMatching.CommandType = CommandType.Text;
                dbCmdPostMatching.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                dbCmdPostMatching.ExecNonQuery();

                // E-invoice posting runs after matching and before the statement, GST and account
                // steps.
                strPostingSteps = "Posting EInvoice";
                IDbCommand dbCmdPostingEInvoice = Db.CreateCommand();
                dbCmdPostingEInvoice.CommandText = "EXEC dbo.pfPostSupCreditNoteEInvoice @DocumentNumber";
                dbCmdPostingEInvoice.CommandType = CommandType.Text;
                dbCmdPostingEInvoice.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                dbCmdPostingEInvoice.ExecuteNonQuery();

                strPostingSteps = "Posting Statement";
                IDbCommand dbCmdPostToStatement = Db.CreateCommand();
                dbCmdPostToStatement.CommandText = "EXEC dbo.pfPostCusCreditNoteToStatement @DocumentNumber";
                dbCmdPostToStatement.CommandType = CommandType.Text;
                dbCmdPostToStatement.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                dbCmdPostToStatement.ExecNonQuery();

                strPostingSteps = "Posting GST";
                IDbCommand dbCmdPostGST = Db.CreateCommand();
                dbCmdPostGST.CommandText = "EXEC dbo.pfPostCusCreditNoteGST @DocumentNumber";
                dbCmdPostGST.CommandType = CommandType.Text;
                dbCmdPostGST.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                dbCmdPostGST.ExecNonQuery();

                strPostingSteps = "Posting Account";
                IDbCommand dbCmdPostAccount = Db.CreateCommand();
                dbCmdPostAccount.CommandText = "EXEC dbo.pfPostCusCreditNoteAccount @DocumentNumber";
                dbCmdPostAccount.CommandType = CommandType.Text;
                dbCmdPostAccount.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                dbCmdPostAccount.ExecNonQuery();

                strPostingSteps = "Posting Member Point";
                IDbCommand dbCmdPostMemberPoint = Db.CreateCommand();
                dbCmdPostMemberPoint.CommandText = "EXEC dbo.pfPostCusCreditNoteMemberPoint @DocumentNumber";
                dbCmdPostMemberPoint.CommandType = CommandType.Text;
                dbCmdPostMemberPoint.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                dbCmdPostMemberPoint.ExecNonQuery();

                // Stock posting and its auto-BOM step are the last two procedures in the chain.
                strPostingSteps = "Posting Stock";
                IDbCommand dbCmdPostStock = Db.CreateCommand();
                dbCmdPostStock.CommandText = "EXEC dbo.pfPostCusCreditNoteStock @DocumentNumber";
                dbCmdPostStock.CommandType = CommandType.Text;
                dbCmdPostStock.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                dbCmdPostStock.ExecNonQuery();

                strPostingSteps = "Posting Stock AUTO BOM";
                IDbCommand dbCmdPostStockAutoBOM = Db.CreateCommand();
                dbCmdPostStockAutoBOM.CommandText = "EXEC dbo.pfPostCusCreditNoteStockAutoBOM @DocumentNumber";
                dbCmdPostStockAutoBOM.CommandType = CommandType.Text;
                dbCmdPostStockAutoBOM.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                dbCmdPostStockAutoBOM.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // Same always-failing pattern as the save handler, so any posting exception
                // becomes a validation exception naming the step and the document number.
                dealValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string errorFieldName = context.ParentContext.PropertyChain
                                                .BuildPropertyName("DocumentPosting");
                    string errorMessage = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupCreditNoteMID, Environment.NewLine, ex.Message);
                    context.AddFailure(new ValidationFailure(errorFieldName, errorMessage, docHeader.AcSupCreditNoteMID, "DocumentPosting"));
                });
                results = dealValidator.Validate(request.SupplierCreditNote);
                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }



            // The response is rebuilt from the stored rows, so it reflects any changes the posting
            // procedures made. Knock-off rows are not included.
            var updatedData = new SupplierCreditNoteSimple();
            updatedData.DocumentHeader = Db.Single<AcSupCreditNoteMSimple>(x => x.AcSupCreditNoteMID == docHeader.AcSupCreditNoteMID);
            // Details are read back by document number and ordered by ItemNo, regardless of the
            // order they were sent in.
            updatedData.DocumentDetails = Db.Select<AcSupCreditNoteDSimple>(o => o.AcSupCreditNoteMID == docHeader.AcSupCreditNoteMID).OrderBy(p => p.ItemNo).ToList();



            return new CreateSupplierCreditNoteSimpleResponse
            {
                SupplierCreditNote = updatedData,
            };
        }
    }
}
