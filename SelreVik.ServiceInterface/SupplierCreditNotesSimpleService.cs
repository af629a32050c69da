/*
 * Creates and lists supplier credit notes through a ServiceStack service backed by OrmLite. Post
 * maps the request into header, detail and knock-off rows. It checks them against the database and
 * derives totals, ledger accounts and Malaysian e-invoice fields. It saves all rows in one
 * transaction, runs a fixed chain of posting stored procedures, and returns the document as
 * reloaded from the database. One SupplierCreditNoteSimpleValidator instance is shared through
 * Post: each detected problem adds a rule that always fails, and each later Validate call re-runs
 * every rule added so far, so the first check after a problem throws. Get returns one page of
 * headers, each with its detail and knock-off rows.
 */
namespace SelreVik.ServiceInterface
{
    using global::ServiceStack;
    using global::ServiceStack.FluentValidation;
    using global::ServiceStack.FluentValidation.Results;
    using global::ServiceStack.OrmLite;

    using SelreVik.ServiceModel;
    using SelreVik.ServiceModel.Types;
    using SelreVik.ServiceModel.Types.SupplierCreditNote;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using SelreVik.ServiceInterface.lib.EInvoiceMYS;
    using SelreVik.ServiceInterface.Helpers;

    /// <summary>
    /// ServiceStack rejects unauthenticated callers before either Post or Get runs; each method
    /// also carries its own RequiredPermission check.
    /// </summary>
    [Authenticate]
    public class SupplierCreditNotesSimpleService : Service
    {
        /// <summary>
        /// Page size passed to the listing SQL in Get; Post does not use it.
        /// </summary>
        private const int PageCount = 20;

        /// <summary>
        /// Callers need the ADD permission; the VIEW permission used by Get is not enough to create
        /// a credit note.
        /// </summary>
        [RequiredPermission("SupplierCreditNote-Transaction.ADD")]
        public object Post(CreateSupplierCreditNoteSimple request)
        {
            // Raises the command timeout on this connection to 600 seconds, because Post runs many
            // lookups and a chain of posting procedures on the same connection.
            Db.SetCommandTimeout(600);

            // ServiceStack's ConvertTo copies properties with matching names from the request DTOs
            // into the Simple types, so docHeader, docDet and docKnockOff are plain working copies
            // of the posted header, detail lines and knock-off lines.
            AcSupCreditNoteMSimple docHeader = request.SupplierCreditNote.DocumentHeader.ConvertTo<AcSupCreditNoteMSimple>();
            List<AcSupCreditNoteDSimple> docDet = request.SupplierCreditNote.DocumentDetails.ConvertTo<List<AcSupCreditNoteDSimple>>();
            List<AcSupCreditNoteAsSimple> docKnockOff = request.SupplierCreditNote.DocumentKnockOffDetails.ConvertTo<List<AcSupCreditNoteAsSimple>>();

            // These three objects are the rows actually saved: the header is filled step by step
            // below, and one detail or knock-off row is appended per input line, each only after
            // that line passes validation.
            AcSupCreditNoteM hdrInsert = new AcSupCreditNoteM();
            List<AcSupCreditNoteD> detInsert = new List<AcSupCreditNoteD>();
            List<AcSupCreditNoteAs> knockOffInsert = new List<AcSupCreditNoteAs>();

            // The add validator checks only the shape of the posted payload. It runs before any
            // database query, so a malformed request fails without touching the database.
            SelreVik.ServiceModel.Types.SupplierCreditNoteSimple_Add_Validator SupplierCreditNoteSimple_Add_Validator = new SelreVik.ServiceModel.Types.SupplierCreditNoteSimple_Add_Validator();
            ValidationResult validationResult = new ValidationResult();
            validationResult = SupplierCreditNoteSimple_Add_Validator.Validate(request.SupplierCreditNote);

            // ToException turns the collected failures into a ServiceStack validation exception,
            // which ends the request here.
            if (validationResult.IsValid == false)
            {
                throw validationResult.ToException();
            }

            // This validator collects the database-dependent failures found below. Every rule
            // added to it calls AddFailure unconditionally, so adding a rule is how the code
            // records a failure for the next Validate call.
            SupplierCreditNoteSimpleValidator validator = new SupplierCreditNoteSimpleValidator();

            IDbCommand cmdValidateIfExists = Db.CreateCommand();
            // ExecuteScalar returns null when no row matches, so a non-null result means a credit
            // note with this ID is already stored.
            cmdValidateIfExists.CommandText = "SELECT 1 As Record FROM AcSupCreditNoteM WHERE AcSupCreditNoteMID = @AcSupCreditNoteMID";
            cmdValidateIfExists.CommandType = CommandType.Text;
            cmdValidateIfExists.Parameters.Add(Db.CreateParam("AcSupCreditNoteMID", docHeader.AcSupCreditNoteMID));
            var validateIfExists = cmdValidateIfExists.ExecuteScalar();

            // The rule is only registered here; the duplicate-ID failure is reported when the
            // validator runs after all header lookups are done. The closure reads docHeader at
            // that time, so the message shows the posted ID.
            if (validateIfExists != null)
            {
                // Every failure carries the credit note ID as its attempted value plus an error
                // code, here "RecordExists", so the caller can tell failure kinds apart.
                validator
                    .RuleFor(r => r)
                    .Custom((r, context) => {
                        string propertyPath = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string message = $"Record already exists. Credit Note Number: {docHeader.AcSupCreditNoteMID}";
                        ValidationFailure failure;
                        failure = new ValidationFailure(propertyPath, message, docHeader.AcSupCreditNoteMID, "RecordExists");
                        context.AddFailure(failure);
                    });
            }

            IDbCommand cmdValidateIfExistsSupplierCreditNoteNumber = Db.CreateCommand();
            // The supplier's own credit note number must be unique per supplier, not globally. Two
            // different suppliers may both use the same number, but one supplier may not repeat
            // it.
            cmdValidateIfExistsSupplierCreditNoteNumber.CommandText = "SELECT 1 As Record FROM AcSupCreditNoteM WHERE AcSupplierID = @AcSupplierID AND SupplierCreditNoteNumber = @SupplierCreditNoteNumber";
            cmdValidateIfExistsSupplierCreditNoteNumber.CommandType = CommandType.Text;
            cmdValidateIfExistsSupplierCreditNoteNumber.Parameters.Add(Db.CreateParam("AcSupplierID", docHeader.AcSupplierID));
            cmdValidateIfExistsSupplierCreditNoteNumber.Parameters.Add(Db.CreateParam("SupplierCreditNoteNumber", docHeader.SupplierCreditNoteNumber));
            var validateIfExistsSupplierCreditNoteNumber = cmdValidateIfExistsSupplierCreditNoteNumber.ExecuteScalar();

            if (validateIfExistsSupplierCreditNoteNumber != null)
            {
                validator
                    .RuleFor(r => r)
                    .Custom((r, context) => {
                        string propertyPath = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string message = $"Record already exists. Supplier ID: {docHeader.AcSupplierID}; Supplier Credit Note Number: {docHeader.SupplierCreditNoteNumber}";
                        ValidationFailure failure;
                        failure = new ValidationFailure(propertyPath, message, docHeader.AcSupCreditNoteMID, "RecordExists");
                        context.AddFailure(failure);
                    });
            }

            #region Validate if any referenced main tables that linked with credit note if exists or not
            // The header's references must point at existing master rows: a missing location or
            // supplier is a failure, which is the opposite test from the duplicate checks above.
            IDbCommand cmdValidateLocationIfExists = Db.CreateCommand();
            cmdValidateLocationIfExists.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmdValidateLocationIfExists.CommandType = CommandType.Text;
            cmdValidateLocationIfExists.Parameters.Add(Db.CreateParam("AcLocationID", docHeader.AcLocationID));
            var validateLocationIfExists = cmdValidateLocationIfExists.ExecuteScalar();

            // Here a null result means the location row is absent. The failure uses code
            // "RecordNotExists", not "RecordExists".
            if (validateLocationIfExists == null)
            {
                validator
                    .RuleFor(r => r)
                    .Custom((r, context) => {
                        string propertyPath = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string message = $"Location not exists. Location ID: {docHeader.AcLocationID}";
                        ValidationFailure failure;
                        failure = new ValidationFailure(propertyPath, message, docHeader.AcSupCreditNoteMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
            }

            // The supplier check uses the same pattern as the location check. Its result also
            // guards the later acSupplier[0] reads, because Post throws before them when the
            // supplier is missing.
            IDbCommand cmdValidateSupplierIfExists = Db.CreateCommand();
            cmdValidateSupplierIfExists.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            cmdValidateSupplierIfExists.CommandType = CommandType.Text;
            cmdValidateSupplierIfExists.Parameters.Add(Db.CreateParam("AcSupplierID", docHeader.AcSupplierID));
            var validateSupplierIfExists = cmdValidateSupplierIfExists.ExecuteScalar();

            if (validateSupplierIfExists == null)
            {
                validator
                    .RuleFor(r => r)
                    .Custom((r, context) => {
                        string propertyPath = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string message = $"Supplier not exists. Supplier ID: {docHeader.AcSupplierID}";
                        ValidationFailure failure;
                        failure = new ValidationFailure(propertyPath, message, docHeader.AcSupCreditNoteMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
            }
            #endregion

            #region Header Barcode Lvl Validations
            // First run of the shared validator. It fires every rule registered so far: duplicate
            // ID, duplicate supplier number, missing location, missing supplier. A request with
            // several of these problems gets all of them in one exception.
            validationResult = validator.Validate(request.SupplierCreditNote);

            if (validationResult.IsValid == false)
            {
                throw validationResult.ToException();
            }
            #endregion

            #region Get from related tables that need to populates into main table
            // The company is not posted; it is taken from the location's row. Every company-level
            // setting and stock lookup below keys on this value.
            string AcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String) });
            // All create and edit audit columns on the header, details and knock-offs get this
            // fixed user ID, not the caller's identity.
            string UserAuditId = "WEB API";

            List<AcCompanySystemSetting> acCompanySystemSetting = null;

            // The default ledger accounts, department, job and e-invoice consolidation day come
            // from the company's settings row. Later code reads element [0], so exactly one row is
            // expected per company.
            acCompanySystemSetting = Db.SqlList<AcCompanySystemSetting>(
                "SELECT AcCompanyID, AccountNoTradeCreditorControl, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseTax," +
                " AccountNoPurchaseDiscount, AccountNoTradeCreditorBadDebtControl, AccountNoGSTInputControl, AccountNoGSTOutputControl," +
                " AcAccountDepartmentID, AcAccountJobID, EInvoiceMYSConsolidateByDaysAfterMonth FROM AcCompanySystemSetting" +
                " WHERE AcCompanyID = @AcCompanyID", new[] { Db.CreateParam("AcCompanyID", AcCompanyID, dbType: DbType.String) });

            List<AcSupplier> acSupplier = null;
            // The supplier row supplies the payment term and currency. Its existence was already
            // validated, so acSupplier[0] is present at this point.
            acSupplier = Db.SqlList<AcSupplier>(
                "SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier" +
                " WHERE AcSupplierID = @AcSupplierID", new[] { Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, dbType: DbType.String) });
            #endregion

            #region Header Record Assignment
            // Department, job and the trade, tax, discount and bad-debt control accounts on the
            // header are always copied from the company settings; the request cannot override
            // them.
            hdrInsert.AcAccountDepartmentID = acCompanySystemSetting[0].AcAccountDepartmentID;
            hdrInsert.AcAccountJobID = acCompanySystemSetting[0].AcAccountJobID;
            hdrInsert.AcCompanyID = AcCompanyID;
            hdrInsert.AccountNoDiscount = acCompanySystemSetting[0].AccountNoPurchaseDiscount;
            hdrInsert.AccountNoTax = acCompanySystemSetting[0].AccountNoPurchaseTax;
            hdrInsert.AccountNoTrade = acCompanySystemSetting[0].AccountNoTradeCreditorControl;
            // The credit note takes the supplier's currency, while CurrencyRate is fixed at 1. As
            // a result every "Local" amount below equals its document-currency amount.
            hdrInsert.AcCurrencyID = acSupplier[0].AcCurrencyID;
            hdrInsert.AcSupCreditNoteMID = docHeader.AcSupCreditNoteMID;
            hdrInsert.AcSupplierID = docHeader.AcSupplierID;
            hdrInsert.AcLocationID = docHeader.AcLocationID;
            hdrInsert.AccountNoGSTForDiscount = acCompanySystemSetting[0].AccountNoGSTInputControl;
            hdrInsert.AccountNoTradeBadDebt = acCompanySystemSetting[0].AccountNoTradeCreditorBadDebtControl;
            hdrInsert.SupplierCreditNoteNumber = docHeader.SupplierCreditNoteNumber;

            // The payment term also comes from the supplier master, not from the request.
            hdrInsert.AcTermID = acSupplier[0].AcTermID;
            hdrInsert.CreateBy = UserAuditId;
            hdrInsert.CreateDate = DateTime.Now;
            hdrInsert.CurrencyRate = 1;
            // Header item totals are sums over the posted detail lines. Example: lines with gross
            // 100 and 50, discounts 10 and 0, and totals 90 and 50 give gross 150, discount 10 and
            // item total 140. An empty detail list gives zero for all three.
            hdrInsert.DocumentItemGrossTotal = docDet.Sum(item => item.ItemGrossTotal);
            hdrInsert.DocumentItemDiscountTotal = docDet.Sum(item => item.ItemDiscountAmount);
            hdrInsert.DocumentItemTotalPrice = docDet.Sum(item => item.ItemTotalPrice);
            // There is no document-level discount (DocumentDiscountAmount is set to 0 below), so
            // the net amount equals the summed item total.
            hdrInsert.DocumentNetAmount = hdrInsert.DocumentItemTotalPrice;
            hdrInsert.DocumentCentBalance = docHeader.DocumentCentBalance;
            // The final amount adds the posted cent-balance rounding to the net. Example: net 140
            // with a cent balance of 0.02 gives 140.02. The same value is stored as the local
            // final amount.
            hdrInsert.DocumentFinalAmount = hdrInsert.DocumentNetAmount + hdrInsert.DocumentCentBalance;
            // Only the date part of the posted document date is kept, for both the GST date and
            // the document date, so any time of day in the request is dropped.
            hdrInsert.GSTDocumentDate = docHeader.DocumentDate.Date;
            hdrInsert.AcPurchaseGroupMID = "SYSTEM";
            hdrInsert.DocumentDate = docHeader.DocumentDate.Date;
            hdrInsert.DocumentDiscountAmount = 0;
            hdrInsert.DocumentDiscountType = "";
            // GST is disabled for these documents (IsEnableGST "N", GST amounts 0). That is why
            // each WithGST and WithoutGST pair below carries the same value as its plain total.
            hdrInsert.DocumentItemDiscountAmountWithGST = hdrInsert.DocumentItemDiscountTotal;
            hdrInsert.DocumentItemDiscountAmountWithoutGST = hdrInsert.DocumentItemDiscountTotal;
            hdrInsert.DocumentItemGrossTotalWithGST = hdrInsert.DocumentItemGrossTotal;
            hdrInsert.DocumentItemGrossTotalWithoutGST = hdrInsert.DocumentItemGrossTotal;
            hdrInsert.DocumentItemGSTAmount = 0;
            hdrInsert.DocumentItemLocalGSTAmount = 0;
            hdrInsert.DocumentItemTotalPriceWithGST = hdrInsert.DocumentItemTotalPrice;
            hdrInsert.DocumentItemTotalPriceWithoutGST = hdrInsert.DocumentItemTotalPrice;
            hdrInsert.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            hdrInsert.DocumentLocalDiscountAmount = 0;
            hdrInsert.DocumentLocalFinalAmount = hdrInsert.DocumentFinalAmount;
            hdrInsert.DocumentLocalItemDiscountTotalWithGST = hdrInsert.DocumentItemDiscountTotal;
            hdrInsert.DocumentLocalItemDiscountTotalWithoutGST = hdrInsert.DocumentItemDiscountTotal;
            hdrInsert.DocumentLocalItemGrossTotal = hdrInsert.DocumentItemGrossTotal;
            hdrInsert.DocumentLocalItemGrossTotalWithGST = hdrInsert.DocumentItemGrossTotal;
            hdrInsert.DocumentLocalItemGrossTotalWithoutGST = hdrInsert.DocumentItemGrossTotal;
            hdrInsert.DocumentLocalItemTotalPrice = hdrInsert.DocumentItemTotalPrice;
            hdrInsert.DocumentLocalNetAmount = hdrInsert.DocumentItemTotalPrice;
            hdrInsert.DocumentNote = "";
            hdrInsert.DocumentRemark = docHeader.DocumentRemark;
            hdrInsert.EditBy = UserAuditId;
            hdrInsert.EditDate = DateTime.Now;
            hdrInsert.ExtraRemark1 = docHeader.ExtraRemark1;
            hdrInsert.ExtraRemark2 = docHeader.ExtraRemark2;
            hdrInsert.ExtraRemark3 = docHeader.ExtraRemark3;
            hdrInsert.ExtraRemark4 = docHeader.ExtraRemark4;
            // Header flags are stored as "Y"/"N" strings. A new credit note is never cancelled and
            // has SST and service tax turned off.
            hdrInsert.IsCancel = "N";
            hdrInsert.IsEnableGST = "N";
            hdrInsert.IsEnableSLT = "N";
            hdrInsert.IsEnableSVT = "N";
            hdrInsert.RefDocumentNo = docHeader.RefDocumentNo;
            hdrInsert.SupplierCreditNoteNumber = docHeader.SupplierCreditNoteNumber;
            hdrInsert.SSTExemptionCertNumber = "";
            hdrInsert.Stamp = 0;

            #region EInvoice MYS
            // The helper runs its queries on this request's connection. It provides the e-invoice
            // enable flag, company and supplier e-invoice profiles, the endpoint version and the
            // original validation UUID lookup.
            EInvoiceMYSHelper eInvoiceMYSHelper = new EInvoiceMYSHelper(Db);

            #region EInvoice MYS: Company/Supplier information
            // Whether e-invoicing applies depends on the document date as well as the company, so
            // the same company can get different answers for different dates.
            bool isEnableEInvoiceMYS = eInvoiceMYSHelper.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, AcCompanyID);
            AcCompanySystemSetting acCompanySystemSettingEInvoiceMYS = eInvoiceMYSHelper.GetCompanySystemSetting(AcCompanyID);
            AcCompany acCompanyEInvoiceMYS = eInvoiceMYSHelper.GetAcCompany(AcCompanyID);
            AcSupplier acSupplierEInvoiceMYS = eInvoiceMYSHelper.GetAcSupplier(docHeader.AcSupplierID);
            // This flag chooses where the supplier's e-invoice identity comes from: the supplier
            // master only, or the posted header with the master as fallback (see the two branches
            // further down).
            bool isUseTransactionSupplierElement = docHeader.IsUseTransactionSupplierElement;
            hdrInsert.IsEnableEInvoiceMYS = eInvoiceMYSHelper.BooleanToStringYN(isEnableEInvoiceMYS);
            #endregion EInvoice MYS: Company/Supplier information
            #region EInvoice MYS: Consolidated information
            // Documents created here are never part of a consolidated e-invoice, so the
            // consolidated document number stays empty.
            hdrInsert.IsConsolidatedEInvoice = "N";
            hdrInsert.EInvoiceDocumentNumber_Consolidated = string.Empty;
            #endregion EInvoice MYS: Consolidated information
            #region EInvoice MYS: Document Class
            // A posted flow value of "Open", "Ready to Submit" or "Not Applicable" is used as
            // given. Any other value, including null, empty or different casing, takes the
            // automatic branch. That branch decides from the supplier master's self-billed flag.
            if (docHeader.AcEInvoiceDocumentFlowID == "Open")
            {
                hdrInsert.AcEInvoiceDocumentFlowID = "Open";
                hdrInsert.AcEInvoiceDocumentTypeID = "12"; // F5 CREDIT NOTE - 12
                hdrInsert.AcEInvoiceItemTaxTypeID_Document = "06"; // 06 = NA - Not Applicable
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Ready to Submit")
            {
                hdrInsert.AcEInvoiceDocumentFlowID = "Ready to Submit";
                hdrInsert.AcEInvoiceDocumentTypeID = "12"; // F5 CREDIT NOTE - 12
                hdrInsert.AcEInvoiceItemTaxTypeID_Document = "06"; // 06 = NA - Not Applicable
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Not Applicable")
            {
                hdrInsert.AcEInvoiceDocumentFlowID = "Not Applicable";
                hdrInsert.AcEInvoiceDocumentTypeID = "NA"; // Not Applicable - NA
                hdrInsert.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else //AUTO SET
            {
                // In auto mode only a supplier flagged exactly "Y" as self-billed gets a
                // submittable credit note; any other flag value, including null, marks the
                // document as not applicable.
                if (acSupplierEInvoiceMYS.EInvoiceIsSelfBilledSupplier != "Y")
                {
                    hdrInsert.AcEInvoiceDocumentFlowID = "Not Applicable";
                    hdrInsert.AcEInvoiceDocumentTypeID = "NA"; // Not Applicable - NA
                    hdrInsert.AcEInvoiceItemTaxTypeID_Document = string.Empty;
                }
                else
                {
                    hdrInsert.AcEInvoiceDocumentFlowID = "Ready to Submit";
                    hdrInsert.AcEInvoiceDocumentTypeID = "12"; // F5 CREDIT NOTE - 12
                    hdrInsert.AcEInvoiceItemTaxTypeID_Document = "06"; // 06 = NA - Not Applicable
                }
            }
            #endregion //EInvoice MYS: Document Class
            #region EInvoice MYS: Document Consolidation
            // The consolidation window is filled only when e-invoicing is enabled for this company
            // and date; otherwise the three consolidation dates are left unset.
            if (isEnableEInvoiceMYS)
            {
                // Despite its name, this is the document date moved one month ahead; the next line
                // takes day 1 of that month. AddMonths clamps day 31 to the month's last day,
                // which day 1 makes irrelevant.
                DateTime firstDayOfTheMonth = docHeader.DocumentDate.Date.AddMonths(1);
                var startDayOfMonth = new DateTime(firstDayOfTheMonth.Year, firstDayOfTheMonth.Month, 1);
                DateTime startDateClaim = docHeader.DocumentDate.Date;
                // The eligible window runs from the document date to day 7 of the following month.
                // Example: a document on day 15 of month M is eligible from that day through day 7
                // of month M+1.
                DateTime endDateClaim = new DateTime(startDayOfMonth.Year, startDayOfMonth.Month, 7);
                // The scheduled submit day counts from day 1 of the following month. With a
                // setting of 10 the date is day 10 of month M+1. With a setting of 1 it is day 1,
                // and with 0 it is the last day of month M.
                DateTime consolidatedEInvoiceScheduledSubmitDate = startDayOfMonth.AddDays(acCompanySystemSetting[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);

                hdrInsert.ConsolidatedEInvoiceEligibleSubmitDateFrom = startDateClaim;
                hdrInsert.ConsolidatedEInvoiceEligibleSubmitDateTo = endDateClaim;
                hdrInsert.ConsolidatedEInvoiceScheduledSubmitDate = consolidatedEInvoiceScheduledSubmitDate;
            }
            #endregion EInvoice MYS: Document Consolidation
            #region EInvoice MYS : Header Supplier
            // Master-only branch: every supplier e-invoice field comes from the supplier master.
            // Most empty values are replaced by fixed fallback codes, though the name, the
            // registration number, the three address lines and the registration type are kept as
            // stored.
            if (!isUseTransactionSupplierElement)
            {
                hdrInsert.EInvoiceRegName_Supplier = acSupplierEInvoiceMYS.EInvoiceRegName;
                hdrInsert.EInvoiceRegTIN_Supplier = acSupplierEInvoiceMYS.EInvoiceRegTIN;
                // An empty supplier TIN is replaced by the fixed fallback TIN literal, so the
                // stored TIN is never null or empty in this branch.
                if (string.IsNullOrEmpty(hdrInsert.EInvoiceRegTIN_Supplier)) { hdrInsert.EInvoiceRegTIN_Supplier = "EI00000000010"; }
                hdrInsert.EInvoiceRegNumber_Supplier = acSupplierEInvoiceMYS.EInvoiceRegNumber;
                hdrInsert.EInvoiceSupplierIsMalaysian = acSupplierEInvoiceMYS.EInvoiceIsMalaysian;
                hdrInsert.EInvoiceSupplierRegType = acSupplierEInvoiceMYS.EInvoiceRegType;
                // The type-specific registration number is filled only for the four known types.
                // An empty type-specific value falls back to the general registration number. An
                // unknown or null type leaves all four fields unset.
                if (hdrInsert.EInvoiceSupplierRegType == "NRIC")
                {
                    hdrInsert.EInvoiceSupplierRegNumber_NRIC = acSupplierEInvoiceMYS.EInvoiceRegNumber_NRIC;
                    if (string.IsNullOrEmpty(hdrInsert.EInvoiceSupplierRegNumber_NRIC) ) { hdrInsert.EInvoiceSupplierRegNumber_NRIC = hdrInsert.EInvoiceRegNumber_Supplier; }
                }
                else if (hdrInsert.EInvoiceSupplierRegType == "BRN")
                {
                    hdrInsert.EInvoiceSupplierRegNumber_BRN = acSupplierEInvoiceMYS.EInvoiceRegNumber_BRN;
                    if (string.IsNullOrEmpty(hdrInsert.EInvoiceSupplierRegNumber_BRN)) { hdrInsert.EInvoiceSupplierRegNumber_BRN = hdrInsert.EInvoiceRegNumber_Supplier; }
                }
                else if (hdrInsert.EInvoiceSupplierRegType == "PASSPORT")
                {
                    hdrInsert.EInvoiceSupplierRegNumber_PASSPORT = acSupplierEInvoiceMYS.EInvoiceRegNumber_PASSPORT;
                    if (string.IsNullOrEmpty(hdrInsert.EInvoiceSupplierRegNumber_PASSPORT)) { hdrInsert.EInvoiceSupplierRegNumber_PASSPORT = hdrInsert.EInvoiceRegNumber_Supplier; }
                }
                else if (hdrInsert.EInvoiceSupplierRegType == "ARMY")
                {
                    hdrInsert.EInvoiceSupplierRegNumber_ARMY = acSupplierEInvoiceMYS.EInvoiceRegNumber_ARMY;
                    if (string.IsNullOrEmpty(hdrInsert.EInvoiceSupplierRegNumber_ARMY)) { hdrInsert.EInvoiceSupplierRegNumber_ARMY = hdrInsert.EInvoiceRegNumber_Supplier; }
                }
                // SST, tourism tax, email, postal zone and city fall back to the literal "NA" when
                // empty. The MSIC code, state and country fall back to their own fixed codes.
                hdrInsert.EInvoiceRegSSTNumber_Supplier = acSupplierEInvoiceMYS.EInvoiceRegSSTNumber;
                if (string.IsNullOrEmpty(hdrInsert.EInvoiceRegSSTNumber_Supplier)) { hdrInsert.EInvoiceRegSSTNumber_Supplier = "NA"; }
                hdrInsert.EInvoiceRegTourismTaxRegNumber_Supplier = acSupplierEInvoiceMYS.EInvoiceRegTourismTaxRegNumber;
                if (string.IsNullOrEmpty(hdrInsert.EInvoiceRegTourismTaxRegNumber_Supplier)) { hdrInsert.EInvoiceRegTourismTaxRegNumber_Supplier = "NA"; }
                hdrInsert.EInvoiceRegEmail_Supplier = acSupplierEInvoiceMYS.EInvoiceRegEmail;
                if (string.IsNullOrEmpty(hdrInsert.EInvoiceRegEmail_Supplier)) { hdrInsert.EInvoiceRegEmail_Supplier = "NA"; }
                hdrInsert.AcEInvoiceSupplierMSICID_Supplier = acSupplierEInvoiceMYS.AcEInvoiceSupplierMSICID;
                if (string.IsNullOrEmpty(hdrInsert.AcEInvoiceSupplierMSICID_Supplier)) { hdrInsert.AcEInvoiceSupplierMSICID_Supplier = "00000"; }
                hdrInsert.EInvoiceRegBusinessActivityDescription_Supplier = acSupplierEInvoiceMYS.EInvoiceRegBusinessActivityDescription;
                if (string.IsNullOrEmpty(hdrInsert.EInvoiceRegBusinessActivityDescription_Supplier)) { hdrInsert.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable"; }
                hdrInsert.EInvoiceAddressLine0_Supplier = acSupplierEInvoiceMYS.EInvoiceAddressLine0;
                hdrInsert.EInvoiceAddressLine1_Supplier = acSupplierEInvoiceMYS.EInvoiceAddressLine1;
                hdrInsert.EInvoiceAddressLine2_Supplier = acSupplierEInvoiceMYS.EInvoiceAddressLine2;
                hdrInsert.EInvoiceAddressPostalZone_Supplier = acSupplierEInvoiceMYS.EInvoiceAddressPostalZone;
                if (string.IsNullOrEmpty(hdrInsert.EInvoiceAddressPostalZone_Supplier)) { hdrInsert.EInvoiceAddressPostalZone_Supplier = "NA"; }
                hdrInsert.EInvoiceAddressCityName_Supplier = acSupplierEInvoiceMYS.EInvoiceAddressCityName;
                if (string.IsNullOrEmpty(hdrInsert.EInvoiceAddressCityName_Supplier)) { hdrInsert.EInvoiceAddressCityName_Supplier = "NA"; }
                hdrInsert.AcEInvoiceAddressStateID_Supplier = acSupplierEInvoiceMYS.AcEInvoiceAddressStateID;
                if (string.IsNullOrEmpty(hdrInsert.AcEInvoiceAddressStateID_Supplier)) { hdrInsert.AcEInvoiceAddressStateID_Supplier = "17"; }
                hdrInsert.AcEInvoiceAddressCountryID_Supplier = acSupplierEInvoiceMYS.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(hdrInsert.AcEInvoiceAddressCountryID_Supplier)) { hdrInsert.AcEInvoiceAddressCountryID_Supplier = "MYS"; }
                // The helper normalises the supplier's contact number, with the all-zero number as
                // the fallback argument.
                hdrInsert.EInvoiceRegContactNumber_Supplier = ContactNumberSanitizerHelper.SanitizePhone20(acSupplierEInvoiceMYS.EInvoiceRegContactNumber, "0000000000");
            }
            else
            {
                //Use the data on transaction as priorities
                #region Header Supplier
                if (docHeader.EInvoiceRegName_Supplier != null)
                {
                    // Transaction-priority branch: for each field a non-null posted value wins,
                    // even an empty string; only a null falls back to the supplier master. An
                    // empty posted value then gets the same fixed fallback that the other branch
                    // uses, where one exists.
                    hdrInsert.EInvoiceRegName_Supplier = docHeader.EInvoiceRegName_Supplier;
                }
                else
                {
                    hdrInsert.EInvoiceRegName_Supplier = acSupplierEInvoiceMYS.EInvoiceRegName;
                }

                // Example: a posted TIN of "" is not null, so it is taken, then replaced by the
                // fallback TIN literal. A null posted TIN takes the master's TIN, which is
                // replaced only if that is also empty.
                if (docHeader.EInvoiceRegTIN_Supplier != null)
                {
                    hdrInsert.EInvoiceRegTIN_Supplier = docHeader.EInvoiceRegTIN_Supplier;
                }
                else
                {
                    hdrInsert.EInvoiceRegTIN_Supplier = acSupplierEInvoiceMYS.EInvoiceRegTIN;
                }
                if (string.IsNullOrEmpty(hdrInsert.EInvoiceRegTIN_Supplier)) { hdrInsert.EInvoiceRegTIN_Supplier = "EI00000000010"; }


                if (docHeader.EInvoiceRegNumber_Supplier != null)
                {
                    hdrInsert.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier;
                }
                else
                {
                    hdrInsert.EInvoiceRegNumber_Supplier = acSupplierEInvoiceMYS.EInvoiceRegNumber;
                }

                if (docHeader.EInvoiceSupplierIsMalaysian != null)
                {
                    hdrInsert.EInvoiceSupplierIsMalaysian = docHeader.EInvoiceSupplierIsMalaysian;
                }
                else
                {
                    hdrInsert.EInvoiceSupplierIsMalaysian = acSupplierEInvoiceMYS.EInvoiceIsMalaysian;
                }
                // Unlike the master-only branch, an empty Malaysian flag here defaults to "Y".
                if (string.IsNullOrEmpty(hdrInsert.EInvoiceSupplierIsMalaysian)) { hdrInsert.EInvoiceSupplierIsMalaysian = "Y"; }


                if (docHeader.EInvoiceSupplierRegType != null)
                {
                    hdrInsert.EInvoiceSupplierRegType = docHeader.EInvoiceSupplierRegType;
                }
                else
                {
                    hdrInsert.EInvoiceSupplierRegType = acSupplierEInvoiceMYS.EInvoiceRegType;
                }
                // An empty registration type defaults to "NRIC" here. Because of that, one of the
                // four type-specific numbers below is always filled in this branch.
                if (string.IsNullOrEmpty(hdrInsert.EInvoiceSupplierRegType)) { hdrInsert.EInvoiceSupplierRegType = "NRIC"; }


                // The general registration number is resolved again with the same rule as above,
                // so the value used for the type-specific field below is the posted number or,
                // when null, the master's.
                if (docHeader.EInvoiceRegNumber_Supplier != null)
                {
                    hdrInsert.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier;
                }
                else
                {
                    hdrInsert.EInvoiceRegNumber_Supplier = acSupplierEInvoiceMYS.EInvoiceRegNumber;
                }

                // In this branch the type-specific number is always the general registration
                // number. The master's separate NRIC, BRN, passport and army numbers are not read.
                if (hdrInsert.EInvoiceSupplierRegType == "NRIC")
                {
                    hdrInsert.EInvoiceSupplierRegNumber_NRIC = hdrInsert.EInvoiceRegNumber_Supplier;
                }
                else if (hdrInsert.EInvoiceSupplierRegType == "BRN")
                {
                    hdrInsert.EInvoiceSupplierRegNumber_BRN = hdrInsert.EInvoiceRegNumber_Supplier;
                }
                else if (hdrInsert.EInvoiceSupplierRegType == "PASSPORT")
                {
                    hdrInsert.EInvoiceSupplierRegNumber_PASSPORT = hdrInsert.EInvoiceRegNumber_Supplier;
                }
                else if (hdrInsert.EInvoiceSupplierRegType == "ARMY")
                {
                    hdrInsert.EInvoiceSupplierRegNumber_ARMY = hdrInsert.EInvoiceRegNumber_Supplier;
                }

                if (docHeader.EInvoiceRegSSTNumber_Supplier != null)
                {
                    hdrInsert.EInvoiceRegSSTNumber_Supplier = docHeader.EInvoiceRegSSTNumber_Supplier;
                }
                else
                {
                    hdrInsert.EInvoiceRegSSTNumber_Supplier = acSupplierEInvoiceMYS.EInvoiceRegSSTNumber;
                }
                if (string.IsNullOrEmpty(hdrInsert.EInvoiceRegSSTNumber_Supplier)) { hdrInsert.EInvoiceRegSSTNumber_Supplier = "NA"; }


                if (docHeader.EInvoiceRegTourismTaxRegNumber_Supplier != null)
                {
                    hdrInsert.EInvoiceRegTourismTaxRegNumber_Supplier = docHeader.EInvoiceRegTourismTaxRegNumber_Supplier;
                }
                else
                {
                    hdrInsert.EInvoiceRegTourismTaxRegNumber_Supplier = acSupplierEInvoiceMYS.EInvoiceRegTourismTaxRegNumber;
                }
                if (string.IsNullOrEmpty(hdrInsert.EInvoiceRegTourismTaxRegNumber_Supplier)) { hdrInsert.EInvoiceRegTourismTaxRegNumber_Supplier = "NA"; }

                if (docHeader.EInvoiceRegEmail_Supplier != null)
                {
                    hdrInsert.EInvoiceRegEmail_Supplier = docHeader.EInvoiceRegEmail_Supplier;
                }
                else
                {
                    hdrInsert.EInvoiceRegEmail_Supplier = acSupplierEInvoiceMYS.EInvoiceRegEmail;
                }
                if (string.IsNullOrEmpty(hdrInsert.EInvoiceRegEmail_Supplier)) { hdrInsert.EInvoiceRegEmail_Supplier = "NA"; }

                if (docHeader.AcEInvoiceSupplierMSICID_Supplier != null)
                {
                    hdrInsert.AcEInvoiceSupplierMSICID_Supplier = docHeader.AcEInvoiceSupplierMSICID_Supplier;
                }
                else
                {
                    hdrInsert.AcEInvoiceSupplierMSICID_Supplier = acSupplierEInvoiceMYS.AcEInvoiceSupplierMSICID;
                }
                if (string.IsNullOrEmpty(hdrInsert.AcEInvoiceSupplierMSICID_Supplier)) { hdrInsert.AcEInvoiceSupplierMSICID_Supplier = "00000"; }

                if (docHeader.EInvoiceRegBusinessActivityDescription_Supplier != null)
                {
                    hdrInsert.EInvoiceRegBusinessActivityDescription_Supplier = docHeader.EInvoiceRegBusinessActivityDescription_Supplier;
                }
                else
                {
                    hdrInsert.EInvoiceRegBusinessActivityDescription_Supplier = acSupplierEInvoiceMYS.EInvoiceRegBusinessActivityDescription;
                }
                if (string.IsNullOrEmpty(hdrInsert.EInvoiceRegBusinessActivityDescription_Supplier)) { hdrInsert.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable"; }

                if (docHeader.EInvoiceAddressLine0_Supplier != null)
                {
                    hdrInsert.EInvoiceAddressLine0_Supplier = docHeader.EInvoiceAddressLine0_Supplier;
                    hdrInsert.EInvoiceAddressLine1_Supplier = docHeader.EInvoiceAddressLine1_Supplier;
                    hdrInsert.EInvoiceAddressLine2_Supplier = docHeader.EInvoiceAddressLine2_Supplier;
                }
                else
                {
                    hdrInsert.EInvoiceAddressLine0_Supplier = acSupplierEInvoiceMYS.EInvoiceAddressLine0;
                    hdrInsert.EInvoiceAddressLine1_Supplier = acSupplierEInvoiceMYS.EInvoiceAddressLine1;
                    hdrInsert.EInvoiceAddressLine2_Supplier = acSupplierEInvoiceMYS.EInvoiceAddressLine2;
                }

                if (docHeader.EInvoiceAddressPostalZone_Supplier != null)
                {
                    hdrInsert.EInvoiceAddressPostalZone_Supplier = docHeader.EInvoiceAddressPostalZone_Supplier;
                }
                else
                {
                    hdrInsert.EInvoiceAddressPostalZone_Supplier = acSupplierEInvoiceMYS.EInvoiceAddressPostalZone;
                }
                if (string.IsNullOrEmpty(hdrInsert.EInvoiceAddressPostalZone_Supplier)) { hdrInsert.EInvoiceAddressPostalZone_Supplier = "NA"; }


                if (docHeader.EInvoiceAddressCityName_Supplier != null)
                {
                    hdrInsert.EInvoiceAddressCityName_Supplier = docHeader.EInvoiceAddressCityName_Supplier;
                }
                else
                {
                    hdrInsert.EInvoiceAddressCityName_Supplier = acSupplierEInvoiceMYS.EInvoiceAddressCityName;
                }
                if (string.IsNullOrEmpty(hdrInsert.EInvoiceAddressCityName_Supplier)) { hdrInsert.EInvoiceAddressCityName_Supplier = "NA"; }


                if (docHeader.AcEInvoiceAddressStateID_Supplier != null)
                {
                    hdrInsert.AcEInvoiceAddressStateID_Supplier = docHeader.AcEInvoiceAddressStateID_Supplier;
                }
                else
                {
                    hdrInsert.AcEInvoiceAddressStateID_Supplier = acSupplierEInvoiceMYS.AcEInvoiceAddressStateID;
                }
                if (string.IsNullOrEmpty(hdrInsert.AcEInvoiceAddressStateID_Supplier)) { hdrInsert.AcEInvoiceAddressStateID_Supplier = "17"; }


                if (docHeader.AcEInvoiceAddressCountryID_Supplier != null)
                {
                    hdrInsert.AcEInvoiceAddressCountryID_Supplier = docHeader.AcEInvoiceAddressCountryID_Supplier;
                }
                else
                {
                    hdrInsert.AcEInvoiceAddressCountryID_Supplier = acSupplierEInvoiceMYS.AcEInvoiceAddressCountryID;
                }
                if (string.IsNullOrEmpty(hdrInsert.AcEInvoiceAddressCountryID_Supplier)) { hdrInsert.AcEInvoiceAddressCountryID_Supplier = "MYS"; }

                // The phone is the only field chosen with IsNullOrWhiteSpace, so a posted empty or
                // blank number falls back to the master number instead of being kept.
                string strTempcontactPhone = string.IsNullOrWhiteSpace(docHeader.EInvoiceRegContactNumber_Supplier) ? acSupplierEInvoiceMYS.EInvoiceRegContactNumber : docHeader.EInvoiceRegContactNumber_Supplier;
                hdrInsert.EInvoiceRegContactNumber_Supplier = ContactNumberSanitizerHelper.SanitizePhone20(strTempcontactPhone, "0000000000");
          
                #endregion Header Supplier
            }
            #endregion EInvoice MYS : Header Supplier
            #region EInvoice MYS : Header Company
            // The buyer side is always the company's own e-invoice profile, copied as stored with
            // no fallback values and no override from the request.
            hdrInsert.EInvoiceRegName_Buyer = acCompanyEInvoiceMYS.EInvoiceRegName;
            hdrInsert.EInvoiceRegTIN_Buyer = acCompanyEInvoiceMYS.EInvoiceRegTIN;
            hdrInsert.EInvoiceRegNumber_Buyer = acCompanyEInvoiceMYS.EInvoiceRegNumber;
            hdrInsert.EInvoiceBuyerIsMalaysian = acCompanyEInvoiceMYS.EInvoiceIsMalaysian;
            hdrInsert.EInvoiceBuyerRegType = acCompanyEInvoiceMYS.EInvoiceRegType;
            hdrInsert.EInvoiceBuyerRegNumber_NRIC = acCompanyEInvoiceMYS.EInvoiceRegNumber_NRIC;
            hdrInsert.EInvoiceBuyerRegNumber_PASSPORT = acCompanyEInvoiceMYS.EInvoiceRegNumber_PASSPORT;
            hdrInsert.EInvoiceBuyerRegNumber_BRN = acCompanyEInvoiceMYS.EInvoiceRegNumber_BRN;
            hdrInsert.EInvoiceBuyerRegNumber_ARMY = acCompanyEInvoiceMYS.EInvoiceRegNumber_ARMY;
            hdrInsert.EInvoiceRegSSTNumber_Buyer = acCompanyEInvoiceMYS.EInvoiceRegSSTNumber;
            hdrInsert.EInvoiceRegEmail_Buyer = acCompanyEInvoiceMYS.EInvoiceRegEmail;
            hdrInsert.EInvoiceAddressLine0_Buyer = acCompanyEInvoiceMYS.EInvoiceAddressLine0;
            hdrInsert.EInvoiceAddressLine1_Buyer = acCompanyEInvoiceMYS.EInvoiceAddressLine1;
            hdrInsert.EInvoiceAddressLine2_Buyer = acCompanyEInvoiceMYS.EInvoiceAddressLine2;
            hdrInsert.EInvoiceAddressPostalZone_Buyer = acCompanyEInvoiceMYS.EInvoiceAddressPostalZone;
            hdrInsert.EInvoiceAddressCityName_Buyer = acCompanyEInvoiceMYS.EInvoiceAddressCityName;
            hdrInsert.AcEInvoiceAddressStateID_Buyer = acCompanyEInvoiceMYS.AcEInvoiceAddressStateID;
            hdrInsert.AcEInvoiceAddressCountryID_Buyer = acCompanyEInvoiceMYS.AcEInvoiceAddressCountryID;
            hdrInsert.EInvoiceRegContactNumber_Buyer = acCompanyEInvoiceMYS.EInvoiceRegContactNumber;
            #endregion EInvoice MYS : Header Company
            #region EInvoice MYS : Header Common Info
            // The e-invoice version comes from the company's endpoint data when available. When
            // the helper returns null, the literal "1.0" is used.
            MyInvoisEndpoints eInvoiceEndpoint = eInvoiceMYSHelper.InitEInvoiceData(AcCompanyID);
            if (eInvoiceEndpoint != null)
            {
                hdrInsert.EInvoiceVersion = eInvoiceEndpoint.EInvoiceVersion;
            }
            else
            {
                hdrInsert.EInvoiceVersion = "1.0";
            }
            // The e-invoice document number is the credit note ID itself, so both identify the
            // same document.
            hdrInsert.EInvoiceDocumentNumber = hdrInsert.AcSupCreditNoteMID;
            hdrInsert.EInvoiceValidationUUID_Original = string.Empty;
            hdrInsert.EInvoiceCancelReason = string.Empty;
            hdrInsert.EInvoiceDate = docHeader.DocumentDate.Date;
            // The e-invoice timestamp combines the posted document date with the server's current
            // time of day. Example: a document dated day 15 saved at 14:30 gets day 15 at 14:30.
            hdrInsert.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(DateTime.Now.TimeOfDay);
            hdrInsert.EInvoiceIssuerDigitalSignature = string.Empty;
            // The e-invoice currency is read from the helper's supplier profile, not from
            // hdrInsert.AcCurrencyID, which came from the earlier supplier query.
            hdrInsert.AcEInvoiceCurrencyID = acSupplierEInvoiceMYS.AcCurrencyID;
            hdrInsert.EInvoiceCurrencyRate = 1.0m;
            hdrInsert.AcEInvoiceBillingFrequencyID = null;
            hdrInsert.EInvoiceBillingPeriodStartDate = null;
            hdrInsert.EInvoiceBillingPeriodEndDate = null;
            hdrInsert.EInvoiceDocumentTaxAmountPerTaxType = 0.0m;
            hdrInsert.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0.0m;
            hdrInsert.EInvoiceDocumentTaxExemptionDetails = null;
            hdrInsert.EInvoiceDocumentAmountExemptedFromTax = 0.0m;
            hdrInsert.EInvoiceTotalFeeChargeAmount = 0.0m;
            // The e-invoice totals reuse the header amounts. Rounding is the cent balance and tax
            // is the zero GST amount.
            hdrInsert.EInvoiceRoundingAmount = hdrInsert.DocumentLocalCentBalance;
            hdrInsert.EInvoiceTotalTaxAmount = hdrInsert.DocumentItemGSTAmount;
            hdrInsert.EInvoiceTotalNetAmount = hdrInsert.DocumentItemTotalPriceWithoutGST;
            // With no document discount and zero GST, excluding-tax and including-tax both equal
            // the item total. Example: item total 140 and cent balance 0.02 give 140 for both and
            // 140.02 payable.
            hdrInsert.EInvoiceTotalExcludingTax = hdrInsert.DocumentItemTotalPriceWithoutGST - hdrInsert.DocumentDiscountAmount;
            hdrInsert.EInvoiceTotalIncludingTax = hdrInsert.EInvoiceTotalExcludingTax + hdrInsert.DocumentItemGSTAmount;
            hdrInsert.EInvoiceTotalPayableAmount = hdrInsert.DocumentFinalAmount;
            hdrInsert.AcEInvoicePaymentModeID = null;
            hdrInsert.EInvoiceSupplierBankAccountNumber = null;
            hdrInsert.EInvoicePaymentTerms = null;
            hdrInsert.EInvoicePrePaymentAmount = 0.0m;
            hdrInsert.EInvoicePrePaymentDate = null;
            hdrInsert.EInvoicePrePaymentDateTime = null;
            hdrInsert.EInvoicePrePaymentReferenceNumber = null;
            hdrInsert.EInvoiceBillReferenceNumber = null;
            // No separate shipping recipient is recorded. Billing is marked as the same as
            // shipping, and the recipient's identity fields stay null apart from the fixed
            // nationality and registration type values.
            hdrInsert.EInvoiceIsShippingRecipientApplicable = "N";
            hdrInsert.EInvoiceIsBillingSameAsShipping = "Y";
            hdrInsert.EInvoiceShippingRecipientName = null;
            hdrInsert.EInvoiceShippingRecipientAddressLine0 = null;
            hdrInsert.EInvoiceShippingRecipientAddressLine1 = null;
            hdrInsert.EInvoiceShippingRecipientAddressLine2 = null;
            hdrInsert.EInvoiceShippingRecipientAddressPostalZone = null;
            hdrInsert.EInvoiceShippingRecipientAddressCityName = null;
            hdrInsert.AcEInvoiceAddressStateID_ShippingRecipient = null;
            hdrInsert.AcEInvoiceAddressCountryID_ShippingRecipient = null;
            hdrInsert.EInvoiceShippingRecipientTIN = null;
            hdrInsert.EInvoiceShippingRecipientRegNumber = null;
            hdrInsert.EInvoiceShippingRecipientIsMalaysian = "Y";
            hdrInsert.EInvoiceShippingRecipientRegType = "BRN";
            hdrInsert.EInvoiceShippingRecipientRegNumber_NRIC = null;
            hdrInsert.EInvoiceShippingRecipientRegNumber_PASSPORT = null;
            hdrInsert.EInvoiceShippingRecipientRegNumber_BRN = null;
            hdrInsert.EInvoiceShippingRecipientRegNumber_ARMY = null;
            hdrInsert.EInvoiceCustomsFormReferenceNumber = null;
            hdrInsert.EInvoiceIncoterms = null;
            hdrInsert.EInvoiceFreeTradeAgreement = null;
            hdrInsert.EInvoiceAuthorisationNumberForCertifiedExporter = null;
            hdrInsert.EInvoiceCustomsFormNo2ReferenceNumber = null;
            hdrInsert.EInvoiceAdditionalDiscountAmount = 0.0m;
            hdrInsert.EInvoiceAdditionalFeeAmount = 0.0m;
            hdrInsert.EInvoiceOtherChargesIsEnabled = "N";
            hdrInsert.EInvoiceOtherChargesAmount = 0.0m;
            hdrInsert.EInvoiceOtherChargesReason = null;
            #endregion EInvoice MYS : Common Info

            // EInvoice MYS : MATCHING: Only support matching for 1 document
            #region EInvoice MYS : MATCHING
            if (hdrInsert.AcEInvoiceDocumentTypeID == "12")
            {
                // Only knock-off lines with a positive applied amount count as matches. Zero or
                // negative applied lines are ignored for this limit.
                List<AcSupCreditNoteAsSimple> matchingKnockOff = docKnockOff.Where(d => d.ItemCurrencyAppliedAmount > 0).ToList();
                // More than one such line registers a failure. It is raised at the first Validate
                // call in the detail loop, so the loop body stops before any detail row is built.
                if (matchingKnockOff.Count > 1)
                {
                    validator
                    .RuleFor(r => r)
                    .Custom((r, context) => {
                        string propertyPath = context.ParentContext.PropertyChain.BuildPropertyName("MatchDocumentNo");
                        string message = $"E-Invoice Credit Note document only allowed 1 matching document";
                        ValidationFailure failure;
                        failure = new ValidationFailure(propertyPath, message, docHeader.AcSupCreditNoteMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
                // The match fields are read from the first detail line as posted, before the
                // detail loop below replaces null match fields with empty strings.
                hdrInsert.EInvoiceMatchType = docDet[0].MatchType;
                hdrInsert.EInvoiceMatchDocumentNo = docDet[0].MatchDocumentNo;
                hdrInsert.EInvoiceMatchReferenceNumber = docDet[0].MatchDocumentNo;
                // The original e-invoice validation UUID is looked up by the matched document's
                // type and number, overwriting the empty value set in the common info block.
                hdrInsert.EInvoiceValidationUUID_Original = eInvoiceMYSHelper.GetEInvoiceValidationUUID_ByDocumentNumber(docDet[0].MatchType, docDet[0].MatchDocumentNo);
            }
            #endregion //EInvoice MYS : MATCHING
            #endregion EInvoice MYS
            #endregion Header Record Assignment

            #region Detail Record Assignment
            // Each detail line is normalised, validated against stock and matching data, then
            // turned into a saved row. A failure on any line throws before that line's row is
            // added.
            foreach (AcSupCreditNoteDSimple detRow in docDet)
            {
                #region Detail Record Assignment
                // Null match fields become "N" or empty strings. Later checks can then compare
                // them without null tests, and the stored procedure receives non-null match type
                // and number.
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
                #endregion

                #region Get stock data from stock table and used in data population
                // Both IDs must be exactly empty strings to skip the stock lookup. A blank
                // placeholder row then stands in for the stock record, so the later [0] reads
                // succeed and leave account and e-invoice defaults to the company settings and
                // fixed fallbacks.
                List<Acvw_AcStockCompany> acvw_AcStockCompany = new List<Acvw_AcStockCompany>();
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany acvw_AcStockCompanylocal = new Acvw_AcStockCompany();

                    acvw_AcStockCompany.Add(acvw_AcStockCompanylocal);
                }
                else
                {
                    // The stock view is filtered by company, stock and unit together. A known
                    // stock item with a unit not set up for this company returns no rows.
                    acvw_AcStockCompany = Db.SqlList<Acvw_AcStockCompany>(
                    "SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { Db.CreateParam("AcCompanyID", AcCompanyID, dbType: DbType.String)
                    , Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String)
                    , Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String) });
                }

                // No matching stock row registers a failure. The closure captures this iteration's
                // detRow, so the message names the right stock and unit even though it is built
                // later.
                if (acvw_AcStockCompany.Count == 0)
                {
                    validator
                    .RuleFor(r => r)
                    .Custom((r, context) => {
                        string propertyPath = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string message = $"Stock not exists. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}";
                        ValidationFailure failure;
                        failure = new ValidationFailure(propertyPath, message, docHeader.AcSupCreditNoteMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
                #endregion
                #region MatchingStatusOnAdd
                // After the null normalisation above, MatchIsActive is only empty when an empty
                // string was posted. Values other than "Y" or "N" fail with code "Invalid_YN".
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    if (detRow.MatchIsActive != "Y" && detRow.MatchIsActive != "N")
                    {
                        validator
                        .RuleFor(r => r)
                        .Custom((r, context) => {
                            string propertyPath = context.ParentContext.PropertyChain.BuildPropertyName("MatchIsActive");
                            string message = $"MatchIsActive value provided must be Y/N. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}";
                            ValidationFailure failure;
                            failure = new ValidationFailure(propertyPath, message, docHeader.AcSupCreditNoteMID, "Invalid_YN");
                            context.AddFailure(failure);
                        });
                    }
                    else
                    {
                        if (detRow.MatchIsActive == "Y")
                        {
                            // The stored procedure returns the matched line's remaining quantity;
                            // only the first returned row is used.
                            List<DocumentStockMatchInfo> docStockMatchInfo = Db.SqlList<DocumentStockMatchInfo>("EXEC dbo.pfGetDocumentStockMatchInfo @MatchType, @MatchDocumentNo, @MatchItemNo", new { MatchType = detRow.MatchType, MatchDocumentNo = detRow.MatchDocumentNo, MatchItemNo = detRow.MatchItemNo });
                            if (docStockMatchInfo.Count > 0)
                            {
                                // Matching more than the remaining balance fails. Example: balance
                                // 5.0000 and quantity 6.0000 registers "Quantity overmatched". A
                                // quantity equal to the balance passes.
                                if (docStockMatchInfo[0].ItemBalanceQuantity < detRow.ItemQuantity)
                                {
                                    validator
                                    .RuleFor(r => r)
                                    .Custom((r, context) => {
                                        string propertyPath = context.ParentContext.PropertyChain.BuildPropertyName("QuantityOvermatched");
                                        string message = $"Quantity overmatched. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}. Quantity: {detRow.ItemQuantity:n4}; Quantity Available for Matching: {docStockMatchInfo[0].ItemBalanceQuantity:n4}";
                                        ValidationFailure failure;
                                        failure = new ValidationFailure(propertyPath, message, docHeader.AcSupCreditNoteMID, "QuantityOvermatched");
                                        context.AddFailure(failure);
                                    });
                                }
                            }
                            else
                            {
                                validator
                                .RuleFor(r => r)
                                .Custom((r, context) => {
                                    string propertyPath = context.ParentContext.PropertyChain.BuildPropertyName("MatchInfoNotFound");
                                    string message = $"Match document not exists. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}. Quantity: {detRow.ItemQuantity:n4}. Match Document Type: {detRow.MatchType}; Match Document Number {detRow.MatchDocumentNo}";
                                    ValidationFailure failure;
                                    failure = new ValidationFailure(propertyPath, message, docHeader.AcSupCreditNoteMID, "RecordNotExists");
                                    context.AddFailure(failure);
                                });
                            }
                        }
                    }
                }
                #endregion
                #region Detail Barcode Lvl Validations
                // Runs every registered rule, including header rules that already passed and this
                // line's new ones, and throws on the first line with a problem. Rows built for
                // earlier lines are discarded with the exception.
                validationResult = validator.Validate(request.SupplierCreditNote);

                if (validationResult.IsValid == false)
                {
                    throw validationResult.ToException();
                }
                #endregion

                #region Detail Record Final Assignment
                // A detail row gets a fresh GUID as its key and links to the header through the
                // posted credit note ID.
                AcSupCreditNoteD detailTable = new AcSupCreditNoteD();
                // ItemNo doubles as the display sequence, so rows show in the order of the posted
                // item numbers.
                detailTable.AcSupCreditNoteDID = Guid.NewGuid().ToString();
                detailTable.AcSupCreditNoteMID = docHeader.AcSupCreditNoteMID;
                detailTable.ItemNo = detRow.ItemNo;
                detailTable.ItemDisplaySeq = detRow.ItemNo;
                detailTable.AcCompanyID = AcCompanyID;
                detailTable.AcStockID = detRow.AcStockID;
                detailTable.AcStockUOMID = detRow.AcStockUOMID;
                detailTable.ItemUnitPrice = detRow.ItemUnitPrice;
                detailTable.ItemQuantity = detRow.ItemQuantity;
                detailTable.ItemGrossTotal = detRow.ItemGrossTotal;
                detailTable.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                detailTable.ItemDiscountAmount = detRow.ItemDiscountAmount;
                detailTable.ItemTotalPrice = detRow.ItemTotalPrice;
                // Rate 1 makes every local amount equal to its document amount, matching the
                // header.
                detailTable.ItemCurrencyRate = 1;
                detailTable.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                detailTable.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                detailTable.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                detailTable.ItemRemark1 = detRow.ItemRemark1;
                detailTable.ItemRemark2 = "";
                // These match values are placeholders. The block after the account lookup
                // overwrites all four match fields from the normalised input.
                detailTable.MatchIsActive = "N";
                detailTable.MatchType = "";
                detailTable.MatchDocumentNo = "";
                detailTable.MatchItemNo = 0;
                detailTable.CreateBy = UserAuditId;
                detailTable.CreateDate = DateTime.Now;
                detailTable.EditBy = UserAuditId;
                detailTable.EditDate = DateTime.Now;
                detailTable.Stamp = 0;
                detailTable.AcTaxID = "";
                detailTable.ItemIsGSTInclusive = "Y";
                detailTable.ItemIsCapitalGoods = "N";
                detailTable.ItemGSTPercent = 0;
                detailTable.ItemUnitPriceInput = detRow.ItemUnitPrice;
                detailTable.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                detailTable.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                detailTable.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                detailTable.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                detailTable.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                detailTable.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                detailTable.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                detailTable.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                detailTable.ItemGSTAmount = 0;
                detailTable.ItemLocalGSTAmount = 0;
                detailTable.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                detailTable.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                detailTable.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                detailTable.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                detailTable.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                detailTable.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;
                detailTable.AcLocationID = docHeader.AcLocationID;
                // A null tax input is stored as an empty string and surrounding spaces are
                // trimmed.
                detailTable.ItemTaxInput = (detRow.ItemTaxInput ?? "").Trim();
                // The item account is the stock item's purchase return account when set; otherwise
                // it is the company's default purchase return account, which is always used for
                // placeholder stock rows.
                if (!string.IsNullOrEmpty(acvw_AcStockCompany[0].AccountNoPurchaseReturn))
                {
                    detailTable.AccountNoItem = acvw_AcStockCompany[0].AccountNoPurchaseReturn;
                }
                else
                {
                    detailTable.AccountNoItem = acCompanySystemSetting[0].AccountNoPurchaseReturn;
                }
                // The GST account uses the company's GST output control account, while the
                // header's discount GST account uses the input control account.
                detailTable.AccountNoGST = acCompanySystemSetting[0].AccountNoGSTOutputControl;
                detailTable.AcAccountDepartmentID = acCompanySystemSetting[0].AcAccountDepartmentID;
                detailTable.AcAccountJobID = acCompanySystemSetting[0].AcAccountJobID;
                detailTable.AcTariffID = "";
                detailTable.StockBarcode = acvw_AcStockCompany[0].StockBarcode;
                detailTable.ItemRemark3 = "";
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    detailTable.MatchIsActive = detRow.MatchIsActive;
                }
                else
                {
                    detailTable.MatchIsActive = "N";
                }
                if (!string.IsNullOrEmpty(detRow.MatchType))
                {
                    detailTable.MatchType = detRow.MatchType;
                }
                else
                {
                    detailTable.MatchType = "";
                }
                if (!string.IsNullOrEmpty(detRow.MatchDocumentNo))
                {
                    detailTable.MatchDocumentNo = detRow.MatchDocumentNo;
                }
                else
                {
                    detailTable.MatchDocumentNo = "";
                }
                // The matched item number is copied as posted, even when matching is inactive.
                detailTable.MatchItemNo = detRow.MatchItemNo;

                #region EInvoice MYS : Detail
                #region EInvoice MYS : Item Info
                // The e-invoice description is the first remark cut to at most 300 characters.
                // Example: a 450-character remark keeps its first 300.
                detailTable.EInvoiceItemDescription = detRow.ItemRemark1.Length <= 300 ? detRow.ItemRemark1 : detRow.ItemRemark1.Substring(0,300);
                detailTable.EInvoiceItemUnitPrice = detailTable.ItemUnitPriceWithoutGST;
                detailTable.EInvoiceItemTaxRate = 0;
                detailTable.EInvoiceItemTaxAmount = 0;
                detailTable.EInvoiceItemSubTotal = detailTable.ItemGrossTotalWithoutGST;
                detailTable.EInvoiceItemTotalExcludingTax = detailTable.ItemTotalPriceWithoutGST;
                detailTable.EInvoiceItemQuantity = detRow.ItemQuantity;
                // The e-invoice measurement is the unit ID cut to at most 5 characters. Example: a
                // 6-character unit ID keeps its first 5.
                detailTable.EInvoiceItemMeasurement = detRow.AcStockUOMID.Length <= 5 ? detRow.AcStockUOMID : detRow.AcStockUOMID.Substring(0, 5);
                detailTable.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;
                // -------------------- resolve tax-type & classification: request → master default (Acvw_AcStockCompany) → final fallback --------------------
                var postedClassId = (detRow.AcEInvoiceItemClassificationID ?? "").Trim();
                // Posted e-invoice codes are trimmed, and null becomes empty, before both
                // validation and the final choice of value.
                var postedTaxTypeId = (detRow.AcEInvoiceItemTaxTypeID ?? "").Trim();

                if (!string.IsNullOrWhiteSpace(postedClassId))
                {
                    // A posted classification code must exist in the classification table. The
                    // check is skipped when no code is posted, since the master value or fallback
                    // is used then.
                    int cntClass = Db.Scalar<int>("SELECT COUNT(1) FROM AcEInvoiceItemClassification WHERE AcEInvoiceItemClassificationID = @Id", new[] { Db.CreateParam("Id", postedClassId, dbType: DbType.String) });

                    // The failure's attempted value is the posted code, not the credit note ID
                    // used by the other failures.
                    if (cntClass == 0)
                    {
                        validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propertyPath = context.ParentContext.PropertyChain.BuildPropertyName("AcEInvoiceItemClassificationID");
                            var message = $"E-Invoice Item Classification not exists. Code: {postedClassId} (ItemNo: {detRow.ItemNo})";
                            context.AddFailure(new ValidationFailure(propertyPath, message, postedClassId, "RecordNotExists"));
                        });
                    }
                }
                // -------------------- TAX TYPE validation (only when provided) --------------------
                if (!string.IsNullOrWhiteSpace(postedTaxTypeId))
                {
                    // Same rule for the tax type: only a non-blank posted code is checked against
                    // the tax type table.
                    int cntTax = Db.Scalar<int>("SELECT COUNT(1) FROM AcEInvoiceItemTaxType WHERE AcEInvoiceItemTaxTypeID = @Id", new[] { Db.CreateParam("Id", postedTaxTypeId, dbType: DbType.String) });

                    if (cntTax == 0)
                    {
                        validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propertyPath = context.ParentContext.PropertyChain.BuildPropertyName("AcEInvoiceItemTaxTypeID");
                            var message = $"E-Invoice Item Tax Type not exists. Code: {postedTaxTypeId} (ItemNo: {detRow.ItemNo})";
                            context.AddFailure(new ValidationFailure(propertyPath, message, postedTaxTypeId, "RecordNotExists"));
                        });
                    }
                }

                // run the above validation now
                validationResult = validator.Validate(request.SupplierCreditNote);
                // A failure in either code check ends the request here, before this line's row is
                // added.
                if (validationResult.IsValid == false) throw validationResult.ToException();

                // default from master (if both master & request are empty → '06' for tax type, '022' for classification)
                var masterTaxTypeId = (acvw_AcStockCompany.FirstOrDefault()?.AcEInvoiceItemTaxTypeID ?? "").Trim();
                // FirstOrDefault with ?. turns a missing or blank master value into an empty
                // string.
                var masterClassId = (acvw_AcStockCompany.FirstOrDefault()?.AcEInvoiceItemClassificationID ?? "").Trim();

                // final saved values
                detailTable.AcEInvoiceItemTaxTypeID = !string.IsNullOrWhiteSpace(postedTaxTypeId) ? postedTaxTypeId : (!string.IsNullOrWhiteSpace(masterTaxTypeId) ? masterTaxTypeId : "06");
                // Example: no posted code with a master tax type of "01" saves "01". A posted code
                // that passed the check above always wins over the master value.
                detailTable.AcEInvoiceItemClassificationID = !string.IsNullOrWhiteSpace(postedClassId) ? postedClassId : (!string.IsNullOrWhiteSpace(masterClassId) ? masterClassId : "022");
                #endregion EInvoice MYS : Item Info
                #endregion EInvoice MYS
                #endregion

                // The row is kept in memory only; nothing is written until the transaction below.
                detInsert.Add(detailTable);
            }
            #endregion //Detail Record Assignment

            #region KNOCKOFF Record Assignment

            // The supplier's outstanding documents are fetched once, for the header's supplier,
            // currency and company, and every knock-off line is checked against this list.
            List<pfapi70110GetSupplierOutstandingDocumentListing> outstandingDocuments = Db.SqlList<pfapi70110GetSupplierOutstandingDocumentListing>("EXEC dbo.pfapi70110GetSupplierOutstandingDocumentListing @AcSupplierID, @AcCurrencyID, @strAcCompanyID", new { AcSupplierID = hdrInsert.AcSupplierID, AcCurrencyID = hdrInsert.AcCurrencyID, strAcCompanyID = AcCompanyID });
            int itemNo = 0;
            foreach (AcSupCreditNoteAsSimple detRow in docKnockOff)
            {
                #region KnockOff validations
                // A knock-off line must match an outstanding document on both number and type. The
                // first match is used if several share them.
                pfapi70110GetSupplierOutstandingDocumentListing matchDoc = outstandingDocuments.Where(x => x.MatchDocumentNo == detRow.MatchDocumentNo && x.MatchType == detRow.MatchType).FirstOrDefault();
                if (matchDoc == null)
                {
                    validator
                    .RuleFor(r => r)
                    .Custom((r, context) => {
                        string propertyPath = context.ParentContext.PropertyChain.BuildPropertyName("MatchDocumentNo");
                        string message = $"Outstanding document number not exists. Match Type: {detRow.MatchType}; Match Doucment Number: {detRow.MatchDocumentNo}";
                        ValidationFailure failure;
                        failure = new ValidationFailure(propertyPath, message, docHeader.AcSupCreditNoteMID, "MatchDocumentNotExists");
                        context.AddFailure(failure);
                    });
                }
                else
                {
                    // Applying more than the outstanding balance fails. Example: balance 300.00
                    // and applied 350.00 registers "AppliedAmountViolation". Applying exactly
                    // 300.00 passes.
                    if (detRow.ItemCurrencyAppliedAmount > matchDoc.ItemCurrencyBalanceAmount)
                    {
                        validator
                        .RuleFor(r => r)
                        .Custom((r, context) => {
                            string propertyPath = context.ParentContext.PropertyChain.BuildPropertyName("ItemCurrencyAppliedAmount");
                            string message = $"Applied amount shouldn't greater than outstanding amount. Match Type: {detRow.MatchType}; Match Doucment Number: {detRow.MatchDocumentNo}; Balance Amount: {matchDoc.ItemCurrencyBalanceAmount:n2}";
                            ValidationFailure failure;
                            failure = new ValidationFailure(propertyPath, message, docHeader.AcSupCreditNoteMID, "AppliedAmountViolation");
                            context.AddFailure(failure);
                        });
                    }

                    // The posted document amount must equal the current amount exactly. Any
                    // difference marks the request as built from stale data and registers
                    // "OutdatedData".
                    if (detRow.ItemCurrencyAmount != matchDoc.ItemCurrencyAmount)
                    {
                        validator
                        .RuleFor(r => r)
                        .Custom((r, context) => {
                            string propertyPath = context.ParentContext.PropertyChain.BuildPropertyName("ItemCurrencyAmount");
                            string message = $"Outdated data for ItemCurrencyAmount. Please refresh and submit again. Match Type: {detRow.MatchType}; Match Doucment Number: {detRow.MatchDocumentNo}; Item Amount: {detRow.ItemCurrencyAmount:n2}; Updated Item Amount: {matchDoc.ItemCurrencyAmount:n2}";
                            ValidationFailure failure;
                            failure = new ValidationFailure(propertyPath, message, docHeader.AcSupCreditNoteMID, "OutdatedData");
                            context.AddFailure(failure);
                        });
                    }
                }
                #endregion

                #region KnockOff Validation
                // Stops at the first failing knock-off line. matchDoc is therefore non-null for
                // every row built below.
                validationResult = validator.Validate(request.SupplierCreditNote);

                if (validationResult.IsValid == false)
                {
                    throw validationResult.ToException();
                }
                #endregion
                #region KnockOff Detail Record Final Assignment
                // Each knock-off row gets a fresh GUID and the company's purchase return and GST
                // output accounts, whatever stock items the details use.
                AcSupCreditNoteAs knockOffRow = new AcSupCreditNoteAs();
                knockOffRow.AcSupCreditNoteAsID = Guid.NewGuid().ToString();
                knockOffRow.AcSupCreditNoteMID = docHeader.AcSupCreditNoteMID;
                knockOffRow.ItemNo = detRow.ItemNo;
                knockOffRow.AccountNoItem = acCompanySystemSetting[0].AccountNoPurchaseReturn;
                knockOffRow.AccountNoGST = acCompanySystemSetting[0].AccountNoGSTOutputControl;
                knockOffRow.ItemDisplaySeq = detRow.ItemNo;
                knockOffRow.MatchType = detRow.MatchType;
                knockOffRow.MatchDocumentNo = detRow.MatchDocumentNo;
                // Date, reference, term, currency rate and location of the matched document come
                // from the outstanding listing, not from the request.
                knockOffRow.MatchDocumentDate = matchDoc.MatchDocumentDate;
                knockOffRow.MatchReferenceNumber = matchDoc.MatchReferenceNumber;
                knockOffRow.AcTermID = matchDoc.AcTermID;
                knockOffRow.ItemRemark1 = detRow.ItemRemark1;
                knockOffRow.ItemRemark2 = "";
                knockOffRow.CreateBy = UserAuditId;
                knockOffRow.CreateDate = DateTime.Now;
                knockOffRow.EditBy = UserAuditId;
                knockOffRow.EditDate = DateTime.Now;
                knockOffRow.Stamp = 0;
                knockOffRow.ItemCurrencyRate = 1;
                // The stored document amount is the outstanding listing's value, which equals the
                // posted amount after the check above.
                knockOffRow.ItemCurrencyAmount = matchDoc.ItemCurrencyAmount;
                knockOffRow.ItemCurrencyAppliedAmount = detRow.ItemCurrencyAppliedAmount;
                // The balance is the matched document's full amount minus this application, not
                // its current outstanding balance minus it. Example: amount 500, outstanding 300,
                // applied 100 stores a balance of 400.
                knockOffRow.ItemCurrencyBalanceAmount = matchDoc.ItemCurrencyAmount - detRow.ItemCurrencyAppliedAmount;
                knockOffRow.ItemExchangeGainAmount = 0;
                knockOffRow.ItemExchangeLossAmount = 0;
                knockOffRow.ItemExchangeGainLossAmount = 0;
                knockOffRow.AcTaxIDRealizedGainLoss = "";
                knockOffRow.MatchDocumentCurrencyRate = matchDoc.MatchDocumentCurrencyRate;
                knockOffRow.MatchDocumentAcLocationID = matchDoc.MatchDocumentAcLocationID;
                // The non-currency amount columns repeat the currency ones, consistent with the
                // rate of 1.
                knockOffRow.ItemAmount = detRow.ItemCurrencyAmount;
                knockOffRow.ItemAppliedAmount = detRow.ItemCurrencyAppliedAmount;
                knockOffRow.ItemBalanceAmount = knockOffRow.ItemCurrencyBalanceAmount;
                knockOffInsert.Add(knockOffRow);
                #endregion
                itemNo = itemNo + 1;
            }
            #endregion

            #region Header Final Record Assignment
            // The applied total is zero with no knock-off lines and otherwise the sum of applied
            // amounts.
            hdrInsert.DocumentItemCurrencyAppliedAmount = 0;
            if (knockOffInsert.Count > 0)
            {
                hdrInsert.DocumentItemCurrencyAppliedAmount = knockOffInsert.Sum(item => item.ItemCurrencyAppliedAmount);
            }

            // Example: final amount 140.02 with 40.00 applied leaves 100.02 unapplied. Without
            // knock-offs the whole final amount is unapplied.
            hdrInsert.DocumentUnappliedCurrencyAmount = hdrInsert.DocumentFinalAmount - hdrInsert.DocumentItemCurrencyAppliedAmount;

            // The local applied and unapplied amounts copy the currency amounts, as the rate is 1.
            hdrInsert.DocumentItemAppliedAmount = hdrInsert.DocumentItemCurrencyAppliedAmount;
            hdrInsert.DocumentUnappliedAmount = hdrInsert.DocumentUnappliedCurrencyAmount;
            #endregion Header Final Record Assignment

            #region Parent Child Chaining Process
            // Header, details and knock-offs are written in one transaction, so either all rows
            // are stored or none are.
            var trans = Db.OpenTransaction();

            try
            {
                // The header is saved before its children. OrmLite's Save inserts a row whose key
                // is new and updates one whose key exists.
                Db.Save(hdrInsert);

                foreach (AcSupCreditNoteD acSupCreditNoteD in detInsert)
                {
                    Db.Save(acSupCreditNoteD);
                }

                foreach (AcSupCreditNoteAs acSupCreditNoteAs in knockOffInsert)
                {
                    Db.Save(acSupCreditNoteAs);
                }

                // Once committed, the rows stay stored even if a posting step below fails.
                trans.Commit();
            }
            catch (Exception ex)
            {
                // After rollback the exception becomes a "DocumentSaving" validation failure
                // carrying the database message. The registered rule always fails, so the Validate
                // call below throws.
                trans.Rollback();
                validator
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        string propertyPath = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        string message = $"Document failed to save. Document Number: {docHeader.AcSupCreditNoteMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
                        ValidationFailure failure;
                        failure = new ValidationFailure(propertyPath, message, docHeader.AcSupCreditNoteMID, "DocumentSaving");
                        context.AddFailure(failure);
                    });

                validationResult = validator.Validate(request.SupplierCreditNote);

                if (validationResult.IsValid == false)
                {
                    throw validationResult.ToException();
                }
            }
            #endregion Parent Child Chaining Process

            #region EInvoice: Posting
            // Holds the name of the step in progress, so a posting failure names the stage where
            // it stopped.
            string strPostingSteps = "";

            try
            {
                #region EInvoice: POSTING SAVING : RESET
                // The posting procedures run in a fixed order, each keyed only by the credit note
                // ID: reset posting state, matching, e-invoice, statement of account, GST,
                // accounts, member points, stock, then automatic BOM stock.
                strPostingSteps = "Posting State";

                var cmdPostingState = Db.CreateCommand();
                // The posting state is reset before the other steps. Their outcome may therefore
                // depend on this running first.
                cmdPostingState.CommandText = "EXEC dbo.pfPostSupCreditNotePostingState @DocumentNumber, 'RESET'";
                cmdPostingState.CommandType = CommandType.Text;
                cmdPostingState.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                cmdPostingState.ExecNonQuery();

                #endregion

                #region EInvoice: POSTING SAVING : Matching
                // Matching is posted before the e-invoice, statement, GST and account steps, which
                // run later in this sequence.
                strPostingSteps = "Posting Matching";

                var cmd = Db.CreateCommand();
                cmd.CommandText = "EXEC dbo.pfPostSupCreditNoteMatching @DocumentNumber";
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                cmd.ExecNonQuery();
                #endregion

                #region EInvoice: POSTING SAVING : E INVOICE
                strPostingSteps = "Posting EInvoice";

                var cmdEInvoice = Db.CreateCommand();
                cmdEInvoice.CommandText = "EXEC dbo.pfPostSupCreditNoteEInvoice @DocumentNumber";
                cmdEInvoice.CommandType = CommandType.Text;
                cmdEInvoice.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                cmdEInvoice.ExecuteNonQuery();
                #endregion

                #region EInvoice: POSTING SAVING : Statement of Account
                strPostingSteps = "Posting Statement";

                var cmdSOA = Db.CreateCommand();
                cmdSOA.CommandText = "EXEC dbo.pfPostSupCreditNoteToStatement @DocumentNumber";
                cmdSOA.CommandType = CommandType.Text;
                cmdSOA.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                cmdSOA.ExecNonQuery();
                #endregion

                #region EInvoice: POSTING SAVING : GST
                strPostingSteps = "Posting GST";

                var cmdGST = Db.CreateCommand();
                cmdGST.CommandText = "EXEC dbo.pfPostSupCreditNoteGST @DocumentNumber";
                cmdGST.CommandType = CommandType.Text;
                cmdGST.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                cmdGST.ExecNonQuery();
                #endregion

                #region EInvoice: POSTING SAVING : Account
                strPostingSteps = "Posting Account";

                var cmdAccount = Db.CreateCommand();
                cmdAccount.CommandText = "EXEC dbo.pfPostSupCreditNoteAccount @DocumentNumber";
                cmdAccount.CommandType = CommandType.Text;
                cmdAccount.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                cmdAccount.ExecNonQuery();
                #endregion

                #region EInvoice: POSTING SAVING : Member Point
                strPostingSteps = "Posting Member Point";

                var cmdMemberPoint = Db.CreateCommand();
                cmdMemberPoint.CommandText = "EXEC dbo.pfPostCusCreditNoteMemberPoint @DocumentNumber";
                cmdMemberPoint.CommandType = CommandType.Text;
                cmdMemberPoint.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                cmdMemberPoint.ExecNonQuery();
                #endregion

                #region EInvoice: POSTING SAVING : Stock
                // Stock is posted before the automatic BOM stock step, the last procedure in the
                // chain.
                strPostingSteps = "Posting Stock";

                var cmdStock = Db.CreateCommand();
                cmdStock.CommandText = "EXEC dbo.pfPostSupCreditNoteStock @DocumentNumber";
                cmdStock.CommandType = CommandType.Text;
                cmdStock.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                cmdStock.ExecNonQuery();
                #endregion

                #region EInvoice: POSTING SAVING : AUTO BOM STOCK
                strPostingSteps = "Posting Stock AUTO BOM";

                var cmdStockAutoBOM = Db.CreateCommand();
                cmdStockAutoBOM.CommandText = "EXEC dbo.pfPostCusCreditNoteStockAutoBOM @DocumentNumber";
                cmdStockAutoBOM.CommandType = CommandType.Text;
                cmdStockAutoBOM.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                cmdStockAutoBOM.ExecNonQuery();
                #endregion
            }
            catch (Exception ex)
            {
                // Posting runs after the commit, so a failure here leaves the saved rows in place.
                // The caller gets a "DocumentPosting" failure naming the step in progress and the
                // database message.
                validator
                    .RuleFor(r => r)
                    .Custom((r, context) => {
                        string propertyPath = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                        string message = $"Document failed to post at [{strPostingSteps}]. Document Number: {docHeader.AcSupCreditNoteMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
                        ValidationFailure failure;
                        failure = new ValidationFailure(propertyPath, message, docHeader.AcSupCreditNoteMID, "DocumentPosting");
                        context.AddFailure(failure);
                    });

                validationResult = validator.Validate(request.SupplierCreditNote);

                if (validationResult.IsValid == false)
                {
                    throw validationResult.ToException();
                }
            }
            #endregion

            // The response is reloaded from the database: the stored header and its details
            // ordered by item number. Knock-off rows are not included in the response.
            return new CreateSupplierCreditNoteSimpleResponse
            {
                SupplierCreditNote = new SupplierCreditNoteSimple()
                {
                    DocumentHeader = Db.Single<AcSupCreditNoteMSimple>(x => x.AcSupCreditNoteMID == docHeader.AcSupCreditNoteMID),
                    DocumentDetails = Db.Select<AcSupCreditNoteDSimple>(o => (o.AcSupCreditNoteMID == docHeader.AcSupCreditNoteMID)).OrderBy(p => p.ItemNo).ToList()
                }
            };
        }

        /// <summary>
        /// Lists credit notes for callers holding the VIEW permission.
        /// </summary>
        [RequiredPermission("SupplierCreditNote-Transaction.VIEW")]
        public object Get(SupplierCreditNotesSimple request)
        {
            // A missing date filter becomes a fixed early date, and both bounds keep only their
            // date part before being passed to the listing SQL.
            DateTime fromEditDate = (request.FromEditDate ?? new DateTime(1900, 01, 01)).Date;
            DateTime toEditDate = (request.ToEditDate ?? new DateTime(1900, 01, 01)).Date;

            #region HV

            // Null text filters are passed as empty strings, and the page size constant limits how
            // many headers the SQL returns. The company and posting-date filters are passed as
            // given.
            List<AcSupCreditNoteMSimple> orders = Db.SqlList<AcSupCreditNoteMSimple>(SelreVik.ServiceInterface.ExecSql.sql_dbo_Get_AcSupCreditNoteMSimple, new
            {
                FromEditDate = fromEditDate,
                ToEditDate = toEditDate,
                AcCompanyID = request.AcCompanyID,
                HV_AcSupCreditNoteMID = request.AcSupCreditNoteMID ?? "",
                HV_AcSupplierID = request.AcSupplierID ?? "",
                HV_AcLocationID = request.AcLocationID ?? "",
                HV_IsPosted = request.IsPosted ?? "",
                HV_IsCancel = request.IsCancel ?? "",
                PageCount = PageCount,
                FromPostingDate = request.FromPostingDate,
                ToPostingDate = request.ToPostingDate
            });

            // The header IDs are collected so the child rows for the whole page can be fetched
            // with one query per child table.
            List<SupplierCreditNoteID> orderIDs = orders.Select(y => new SupplierCreditNoteID { AcSupCreditNoteMID = y.AcSupCreditNoteMID }).ToList();

            #endregion

            List<string> orderMIDs = orderIDs.Select(a => a.AcSupCreditNoteMID).ToList();
            // One IN query fetches every detail row for the page, grouped by header ID. Indexing a
            // lookup with a missing key yields an empty sequence, so a header without rows gets an
            // empty list.
            var orderDetailsLookup = Db.Select<AcSupCreditNoteDSimple>(x => Sql.In(x.AcSupCreditNoteMID, orderMIDs)).ToLookup(a => a.AcSupCreditNoteMID);

            var orderKnockOffDetailsLookup = Db.Select<AcSupCreditNoteAsSimple>(x => Sql.In(x.AcSupCreditNoteMID, orderMIDs)).ToLookup(a => a.AcSupCreditNoteMID);

            // Headers keep the order returned by the SQL; each gets its own detail and knock-off
            // rows from the two lookups.
            var response = orders.Select(o => new SupplierCreditNoteSimple
            {
                DocumentHeader = o,
                DocumentDetails = orderDetailsLookup[o.AcSupCreditNoteMID].ToList(),
                DocumentKnockOffDetails = orderKnockOffDetailsLookup[o.AcSupCreditNoteMID].ToList()
            }).ToList();

            // The listing response carries the assembled header-and-children objects for this
            // page.
            return new SupplierCreditNotesSimpleResponse
            {
                CreditNotes = response
            };
        }
    }
}
