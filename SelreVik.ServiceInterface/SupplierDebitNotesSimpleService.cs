/*
 * Creates a supplier debit note from a simplified request. It maps the posted header and lines,
 * checks them against the database, and builds a full master row and detail rows with accounting,
 * GST and Malaysian e-invoice fields. It then saves them in one transaction, runs the posting
 * stored procedures and returns the stored document. Checks are queued as custom rules on one
 * shared SupplierDebitNoteSimpleValidator, and each Validate call reruns every rule queued so far,
 * so the code validates and throws right after new rules may have been added. Lines are built in
 * memory and saved only after every line passes its checks, so a rejected line leaves nothing
 * written.
 */
using ServiceStack;
using ServiceStack.Data;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.OrmLite;
using SelreVik.ServiceInterface.Helpers;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.Types.SupplierDebitNote;
using SupplierDebitNote = SelreVik.ServiceModel.Types.SupplierDebitNote;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack rejects calls to this service unless the caller has an authenticated session,
    /// before any request handling runs.
    /// </summary>
    [Authenticate]
    public class SupplierDebitNotesSimpleService : Service
    {
        const int PageCount = 20;

        /// <summary>
        /// Only callers that hold the named add permission reach this handler. Everything below
        /// runs against the request's Db connection.
        /// </summary>
        [RequiredPermission(new[] { "SupplierDebitNote-Transaction.ADD" })]
        public object Post(CreateSupplierDebitNoteSimple request)
        {
            // Sets a 600-second command timeout on this connection, so the lookups, the save and
            // the posting procedures below all get the longer limit.
            OrmLiteConfig.SetCommandTimeout(Db, 600);

            // ConvertTo maps by matching property names, so docHeader and detRows are working
            // copies of the posted header and lines. All later reads of the request's data go
            // through these copies, while validation still runs against request.SupplierDebitNote
            // itself.
            AcSupDebitNoteMSimple docHeader = request.SupplierDebitNote.DocumentHeader.ConvertTo<AcSupDebitNoteMSimple>();
            List<AcSupDebitNoteDSimple> detRows = request.SupplierDebitNote.DocumentDetails.ConvertTo<List<AcSupDebitNoteDSimple>>();

            // masterRow and detailRows are the full-width records that get saved. They are filled
            // from docHeader, detRows and database lookups, and stay unsaved until every check has
            // passed.
            SupplierDebitNote.AcSupDebitNoteM masterRow = new SupplierDebitNote.AcSupDebitNoteM();
            List<SupplierDebitNote.AcSupDebitNoteD> detailRows = new List<SupplierDebitNote.AcSupDebitNoteD>();

            // First pass of shape validation on the posted document. It runs before any database
            // lookup, so a malformed request never reaches the queries below.
            SupplierDebitNoteSimple_Add_Validator validator = new SupplierDebitNoteSimple_Add_Validator();
            ValidationResult results = new ValidationResult();
            results = validator.Validate(request.SupplierDebitNote);
            if (!results.IsValid)
            {
                throw results.ToException();
            }

            // Shared rule set for every database-based check in this method. Rules are only added
            // to it, never removed, so each later Validate call reports every failure queued up to
            // that point.
            SupplierDebitNoteSimpleValidator validatorSpecific = new SupplierDebitNoteSimpleValidator();


            // Debit note numbers must be unique. ExecuteScalar returns null when the query yields
            // no row, so a non-null result means a master row with this AcSupDebitNoteMID already
            // exists.
            IDbCommand cmd = Db.CreateCommand();
            cmd.CommandText = "SELECT 1 As Record FROM AcSupDebitNoteM WHERE AcSupDebitNoteMID = @AcSupDebitNoteMID";
            cmd.CommandType = CommandType.Text;

            IDbDataParameter DbDataParam_AcSupDebitNoteMID = Db.CreateParam("AcSupDebitNoteMID", docHeader.AcSupDebitNoteMID, typeof(string));
            cmd.Parameters.Add(DbDataParam_AcSupDebitNoteMID);

            object CheckDup = cmd.ExecuteScalar();
            if (CheckDup != null)
            {
                // The rule is queued, not evaluated now. The failure message reads docHeader when
                // Validate runs, and the attempted value is the debit note number so the caller
                // can tell which document was rejected.
                validatorSpecific.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = $"{context.ParentContext.PropertyChain.BuildPropertyName("IsExists")}";
                    var failure = string.Format("Record already exists. Debit Note Number: {0}", docHeader.AcSupDebitNoteMID);
                    context.AddFailure(new ValidationFailure(propName, failure, docHeader.AcSupDebitNoteMID, "RecordExists"));
                });
            }


            // Second uniqueness rule: one supplier may not have two debit notes with the same
            // SupplierInvoiceNumber, even if the debit note numbers differ.
            IDbCommand cmdDup = Db.CreateCommand();
            cmdDup.CommandText = "SELECT 1 As Record FROM AcSupDebitNoteM WHERE AcSupplierID = @AcSupplierID AND SupplierInvoiceNumber = @SupplierInvoiceNumber";
            cmdDup.CommandType = CommandType.Text;

            IDbDataParameter DbDataParam_AcSupDebitNoteMID_Dup = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string));
            cmdDup.Parameters.Add(DbDataParam_AcSupDebitNoteMID_Dup);
            IDbDataParameter DbDataParam_SupplierInvoiceNumber_Dup = Db.CreateParam("SupplierInvoiceNumber", docHeader.SupplierInvoiceNumber, typeof(string));
            cmdDup.Parameters.Add(DbDataParam_SupplierInvoiceNumber_Dup);

            object CheckDupResult = cmdDup.ExecuteScalar();
            if (CheckDupResult != null)
            {
                validatorSpecific.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = $"{context.ParentContext.PropertyChain.BuildPropertyName("IsExists")}";
                    var failure = string.Format("Record already exists. Supplier ID: {0}; Supplier Debit Note Number: {1}", docHeader.AcSupplierID, docHeader.SupplierInvoiceNumber);
                    context.AddFailure(new ValidationFailure(propName, failure, docHeader.AcSupDebitNoteMID, "RecordExists"));
                });
            }


            // Here the test is reversed: a null scalar means the location is unknown, and that
            // queues a RecordNotExists failure instead of a duplicate one.
            IDbCommand cmdLocation = Db.CreateCommand();
            cmdLocation.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmdLocation.CommandType = CommandType.Text;

            IDbDataParameter DbDataParam_Sor_AcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            cmdLocation.Parameters.Add(DbDataParam_Sor_AcLocationID);

            object ChecLocation = cmdLocation.ExecuteScalar();
            if (ChecLocation == null)
            {
                validatorSpecific.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = $"{context.ParentContext.PropertyChain.BuildPropertyName("IsExists")}";
                    var failure = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    context.AddFailure(new ValidationFailure(propName, failure, docHeader.AcSupDebitNoteMID, "RecordNotExists"));
                });
            }

            // The supplier must exist as well. Its profile row is read again below for terms,
            // currency and e-invoice fields.
            IDbCommand cmdSupplier = Db.CreateCommand();
            cmdSupplier.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            cmdSupplier.CommandType = CommandType.Text;

            IDbDataParameter DbDataParam_Sor_AcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string));
            cmdSupplier.Parameters.Add(DbDataParam_Sor_AcSupplierID);

            object ChecSupplier = cmdSupplier.ExecuteScalar();
            if (ChecSupplier == null)
            {
                validatorSpecific.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = $"{context.ParentContext.PropertyChain.BuildPropertyName("IsExists")}";
                    var failure = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                    context.AddFailure(new ValidationFailure(propName, failure, docHeader.AcSupDebitNoteMID, "RecordNotExists"));
                });
            }


            // Runs all four header checks together, so a request that is both a duplicate and has
            // an unknown supplier gets every failure in one exception rather than one at a time.
            results = validatorSpecific.Validate(request.SupplierDebitNote);
            if (!results.IsValid)
            {
                throw results.ToException();
            }

            // The location's company is looked up here. Although the variable is named
            // acLocationID, it holds the AcCompanyID of the header's location and is used as the
            // company key for settings, e-invoice lookups and stock queries from here on.
            IDbDataParameter DbDataParam_Mas_AcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
            string acLocationID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { DbDataParam_Mas_AcLocationID });

            /**
             * Get User Information
             */
            String createdBy = "WEB API";

            /**
             * Get Company Settings
             */
            List<AcCompanySystemSetting> companySettingList = null;
            // This parameter object is reused later in every stock query in the line loop, so it
            // must keep the company ID. The code expects at least one settings row for the
            // company, because companySettingList[0] is read directly below and an empty list
            // would throw there.
            IDbDataParameter DbDataParam_Mas_AcCompanyID_C = Db.CreateParam("AcCompanyID", acLocationID, null, DbType.String);
            companySettingList = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoPurchase, AccountNoGSTInputControl, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, EInvoiceMYSConsolidateByDaysAfterMonth FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new IDbDataParameter[] { DbDataParam_Mas_AcCompanyID_C });

            /**
             * Get Supplier Information
             */
            List<AcSupplier> supplierList = null;
            IDbDataParameter DbDataParam_Mas_AcDebtorID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, null, DbType.String);
            // Only the supplier's term and currency are taken from this list. The location check
            // above guarantees the supplier exists, so supplierList[0] has a row.
            supplierList = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new IDbDataParameter[] { DbDataParam_Mas_AcDebtorID });




            // Department, job and the discount, tax and trade accounts come from the company
            // settings, not from the request. The trade account uses the
            // AccountNoTradeDebtorControl column.
            masterRow.AcAccountDepartmentID = companySettingList[0].AcAccountDepartmentID;
            masterRow.AcAccountJobID = companySettingList[0].AcAccountJobID;
            masterRow.AcCompanyID = acLocationID;
            masterRow.AccountNoDiscount = companySettingList[0].AccountNoPurchaseDiscount;
            masterRow.AccountNoTax = companySettingList[0].AccountNoPurchaseTax;
            masterRow.AccountNoTrade = companySettingList[0].AccountNoTradeDebtorControl;
            masterRow.AcCurrencyID = supplierList[0].AcCurrencyID;
            masterRow.AcSupDebitNoteMID = docHeader.AcSupDebitNoteMID;
            masterRow.AcSupplierID = docHeader.AcSupplierID;
            masterRow.AcLocationID = docHeader.AcLocationID;
            masterRow.SupplierInvoiceNumber = docHeader.SupplierInvoiceNumber;
            masterRow.AcTermID = supplierList[0].AcTermID;
            masterRow.CreateBy = createdBy;
            masterRow.CreateDate = DateTime.Now;
            // The currency rate is fixed at 1, so every local-currency amount below is a plain
            // copy of its document-currency amount.
            masterRow.CurrencyRate = 1;
            masterRow.GSTDocumentDate = docHeader.DocumentDate.Date;
            masterRow.AcPurchaseGroupMID = "SYSTEM";
            masterRow.AcSupInvoiceMID = docHeader.AcSupInvoiceMID;

            masterRow.DocumentReason = string.Empty;


            // Document totals are sums over the posted lines. With two lines of ItemTotalPrice
            // 100.00 and 50.50 and a DocumentCentBalance of 0.02, DocumentItemTotalPrice and
            // DocumentNetAmount are 150.50 and DocumentFinalAmount is 150.52.
            masterRow.DocumentItemGrossTotal = detRows.Sum(item => item.ItemGrossTotal);
            masterRow.DocumentItemDiscountTotal = detRows.Sum(item => item.ItemDiscountAmount);
            masterRow.DocumentItemTotalPrice = detRows.Sum(item => item.ItemTotalPrice);
            masterRow.DocumentNetAmount = masterRow.DocumentItemTotalPrice;
            masterRow.DocumentCentBalance = docHeader.DocumentCentBalance;
            masterRow.DocumentFinalAmount = masterRow.DocumentNetAmount + masterRow.DocumentCentBalance;
            masterRow.DocumentDate = docHeader.DocumentDate.Date;
            // No document-level discount and no GST are applied, so each WithGST and WithoutGST
            // pair below holds the same value as its plain total.
            masterRow.DocumentDiscountAmount = 0.00m;
            masterRow.DocumentDiscountType = "";
            masterRow.DocumentItemDiscountAmountWithGST = masterRow.DocumentItemDiscountTotal;
            masterRow.DocumentItemDiscountAmountWithoutGST = masterRow.DocumentItemDiscountTotal;
            masterRow.DocumentItemGrossTotalWithGST = masterRow.DocumentItemGrossTotal;
            masterRow.DocumentItemGrossTotalWithoutGST = masterRow.DocumentItemGrossTotal;
            masterRow.DocumentItemGSTAmount = 0.00m;
            masterRow.DocumentItemLocalGSTAmount = 0.00m;
            masterRow.DocumentItemTotalPriceWithGST = masterRow.DocumentItemTotalPrice;
            masterRow.DocumentItemTotalPriceWithoutGST = masterRow.DocumentItemTotalPrice;
            masterRow.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            masterRow.DocumentLocalDiscountAmount = 0.00m;
            masterRow.DocumentLocalFinalAmount = masterRow.DocumentFinalAmount;
            masterRow.DocumentLocalItemDiscountTotalWithGST = masterRow.DocumentItemDiscountTotal;
            masterRow.DocumentLocalItemDiscountTotalWithoutGST = masterRow.DocumentItemDiscountTotal;
            masterRow.DocumentLocalItemGrossTotal = masterRow.DocumentItemGrossTotal;
            masterRow.DocumentLocalItemGrossTotalWithGST = masterRow.DocumentItemGrossTotal;
            masterRow.DocumentLocalItemGrossTotalWithoutGST = masterRow.DocumentItemGrossTotal;
            masterRow.DocumentLocalItemTotalPrice = masterRow.DocumentItemTotalPrice;
            masterRow.DocumentLocalNetAmount = masterRow.DocumentItemTotalPrice;
            masterRow.DocumentNetAmount = masterRow.DocumentItemTotalPrice;
            masterRow.DocumentNote = "";
            masterRow.DocumentRemark = docHeader.DocumentRemark;
            masterRow.EditBy = createdBy;
            masterRow.EditDate = DateTime.Now;
            masterRow.ExtraRemark1 = docHeader.ExtraRemark1;
            masterRow.ExtraRemark2 = docHeader.ExtraRemark2;
            masterRow.ExtraRemark3 = docHeader.ExtraRemark3;
            masterRow.ExtraRemark4 = docHeader.ExtraRemark4;
            // New notes start uncancelled, with GST, SLT and SVT flags off. Stamp starts at 0.
            masterRow.IsCancel = "N";
            masterRow.IsEnableGST = "N";
            masterRow.IsEnableSLT = "N";
            masterRow.IsEnableSVT = "N";
            masterRow.RefDocumentNo = docHeader.RefDocumentNo;
            masterRow.SSTExemptionCertNumber = "";
            masterRow.Stamp = 0;




            #region E-Invoice MyInvois

            // The helper reads the e-invoice switch and the company, settings and supplier
            // profiles. acSupplier and acCompany supply the party details below, and
            // isEnableEInvoiceMYS depends on the document date as well as the company.
            EInvoiceMYSHelper einvoiceHelper = new EInvoiceMYSHelper(Db);
            bool isEnableEInvoiceMYS = einvoiceHelper.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, acLocationID);
            AcCompanySystemSetting acCompanySystemSetting = einvoiceHelper.GetCompanySystemSetting(acLocationID);
            AcCompany acCompany = einvoiceHelper.GetAcCompany(acLocationID);
            AcSupplier acSupplier = einvoiceHelper.GetAcSupplier(docHeader.AcSupplierID);

            // Chooses the supplier-details branch below: false copies the supplier profile with
            // defaults, true lets non-null header fields override the profile one by one.
            bool useTransactionSupplierElement = docHeader.IsUseTransactionSupplierElement;

            /**
             * Master
             */
            masterRow.IsEnableEInvoiceMYS = einvoiceHelper.BooleanToStringYN(isEnableEInvoiceMYS);
            // A note created here is never marked as consolidated, so the consolidated document
            // number starts empty.
            masterRow.IsConsolidatedEInvoice = "N";
            masterRow.EInvoiceDocumentNumber_Consolidated = string.Empty;


            // The posted flow picks the document type and document tax type. "Open" and "Ready to
            // Submit" both use type "13" and tax type "06", and "Not Applicable" uses "NA" with no
            // tax type. Matching is exact and case-sensitive.
            if (docHeader.AcEInvoiceDocumentFlowID == "Open")
            {
                masterRow.AcEInvoiceDocumentFlowID = "Open";
                masterRow.AcEInvoiceDocumentTypeID = "13";
                masterRow.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Ready to Submit")
            {
                masterRow.AcEInvoiceDocumentFlowID = "Ready to Submit";
                masterRow.AcEInvoiceDocumentTypeID = "13";
                masterRow.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Not Applicable")
            {
                masterRow.AcEInvoiceDocumentFlowID = "Not Applicable";
                masterRow.AcEInvoiceDocumentTypeID = "NA";
                masterRow.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else
            {
                // Any other posted value, including null or empty, is decided by the supplier
                // profile: a supplier flagged "Y" as self-billed gets "Ready to Submit", and every
                // other supplier gets "Not Applicable".
                if (acSupplier.EInvoiceIsSelfBilledSupplier != "Y")
                {
                    masterRow.AcEInvoiceDocumentFlowID = "Not Applicable";
                    masterRow.AcEInvoiceDocumentTypeID = "NA";
                    masterRow.AcEInvoiceItemTaxTypeID_Document = string.Empty;
                }
                else
                {
                    masterRow.AcEInvoiceDocumentFlowID = "Ready to Submit";
                    masterRow.AcEInvoiceDocumentTypeID = "13";
                    masterRow.AcEInvoiceItemTaxTypeID_Document = "06";
                }
            }

            // The consolidation dates are only set when e-invoicing is enabled for this company
            // and date; otherwise those three fields stay at whatever AcSupDebitNoteM defaults
            // them to.
            if (isEnableEInvoiceMYS)
            {
                DateTime docDate = docHeader.DocumentDate.Date;
                DateTime nextMonth = docDate.AddMonths(1);
                // AddMonths rolls December into January of the next year and clamps day 31 to the
                // last day of a shorter month. Building the date from year and month alone then
                // lands on day 1 either way.
                DateTime firstDayOfNextMonth = new DateTime(nextMonth.Year, nextMonth.Month, 1);

                // eligible window: document date .. 7th of next month
                DateTime from = docDate;
                // The window always ends on the 7th of the following month, whatever the setting.
                // A note dated the 15th gets from = the 15th and to = the 7th of next month.
                DateTime to = new DateTime(firstDayOfNextMonth.Year, firstDayOfNextMonth.Month, 7);

                // scheduled date: configured number of days after month end
                DateTime scheduled = firstDayOfNextMonth.AddDays(companySettingList[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);

                masterRow.ConsolidatedEInvoiceEligibleSubmitDateFrom = from;
                masterRow.ConsolidatedEInvoiceEligibleSubmitDateTo = to;
                masterRow.ConsolidatedEInvoiceScheduledSubmitDate = scheduled;
            }


            /**
             * Master - Supplier
             */
            if (!useTransactionSupplierElement)
            {
                /**
                 * Supplier (Use what in the Supplier Profile)
                 */
                masterRow.EInvoiceRegName_Supplier = acSupplier.EInvoiceRegName;
                // In the profile branch each empty value is swapped for a fixed default, so
                // required e-invoice fields are never blank. The TIN falls back to the code
                // written here.
                masterRow.EInvoiceRegTIN_Supplier = acSupplier.EInvoiceRegTIN;
                if (string.IsNullOrEmpty(masterRow.EInvoiceRegTIN_Supplier))
                {
                    masterRow.EInvoiceRegTIN_Supplier = "EI00000000010";
                }
                masterRow.EInvoiceRegNumber_Supplier = acSupplier.EInvoiceRegNumber;
                masterRow.EInvoiceSupplierIsMalaysian = acSupplier.EInvoiceIsMalaysian;
                masterRow.EInvoiceSupplierRegType = acSupplier.EInvoiceRegType;
                // Only the identifier field that matches the registration type is filled. When the
                // profile's type-specific number is empty, the general registration number is
                // used, so a BRN-type supplier with no BRN value still gets
                // EInvoiceRegNumber_Supplier there. Any other type leaves all four fields unset.
                if (masterRow.EInvoiceSupplierRegType == "NRIC")
                {
                    masterRow.EInvoiceSupplierRegNumber_NRIC = acSupplier.EInvoiceRegNumber_NRIC;
                    if (string.IsNullOrEmpty(masterRow.EInvoiceSupplierRegNumber_NRIC))
                    {
                        masterRow.EInvoiceSupplierRegNumber_NRIC = masterRow.EInvoiceRegNumber_Supplier;
                    }
                }
                else if (masterRow.EInvoiceSupplierRegType == "BRN")
                {
                    masterRow.EInvoiceSupplierRegNumber_BRN = acSupplier.EInvoiceRegNumber_BRN;
                    if (string.IsNullOrEmpty(masterRow.EInvoiceSupplierRegNumber_BRN))
                    {
                        masterRow.EInvoiceSupplierRegNumber_BRN = masterRow.EInvoiceRegNumber_Supplier;
                    }
                }
                else if (masterRow.EInvoiceSupplierRegType == "PASSPORT")
                {
                    masterRow.EInvoiceSupplierRegNumber_PASSPORT = acSupplier.EInvoiceRegNumber_PASSPORT;
                    if (string.IsNullOrEmpty(masterRow.EInvoiceSupplierRegNumber_PASSPORT))
                    {
                        masterRow.EInvoiceSupplierRegNumber_PASSPORT = masterRow.EInvoiceRegNumber_Supplier;
                    }
                }
                else if (masterRow.EInvoiceSupplierRegType == "ARMY")
                {
                    masterRow.EInvoiceSupplierRegNumber_ARMY = acSupplier.EInvoiceRegNumber_ARMY;
                    if (string.IsNullOrEmpty(masterRow.EInvoiceSupplierRegNumber_ARMY))
                    {
                        masterRow.EInvoiceSupplierRegNumber_ARMY = masterRow.EInvoiceRegNumber_Supplier;
                    }
                }
                // The SST, tourism tax, email, MSIC, business activity, postal zone and city
                // fields follow one pattern: copy from the profile, then replace null or empty
                // with the fixed text or code shown.
                masterRow.EInvoiceRegSSTNumber_Supplier = acSupplier.EInvoiceRegSSTNumber;
                if (string.IsNullOrEmpty(masterRow.EInvoiceRegSSTNumber_Supplier))
                {
                    masterRow.EInvoiceRegSSTNumber_Supplier = "NA";
                }
                masterRow.EInvoiceRegTourismTaxRegNumber_Supplier = acSupplier.EInvoiceRegTourismTaxRegNumber;
                if (string.IsNullOrEmpty(masterRow.EInvoiceRegTourismTaxRegNumber_Supplier))
                {
                    masterRow.EInvoiceRegTourismTaxRegNumber_Supplier = "NA";
                }
                masterRow.EInvoiceRegEmail_Supplier = acSupplier.EInvoiceRegEmail;
                if (string.IsNullOrEmpty(masterRow.EInvoiceRegEmail_Supplier))
                {
                    masterRow.EInvoiceRegEmail_Supplier = "NA";
                }
                masterRow.AcEInvoiceSupplierMSICID_Supplier = acSupplier.AcEInvoiceSupplierMSICID;
                if (string.IsNullOrEmpty(masterRow.AcEInvoiceSupplierMSICID_Supplier))
                {
                    masterRow.AcEInvoiceSupplierMSICID_Supplier = "00000";
                }
                masterRow.EInvoiceRegBusinessActivityDescription_Supplier = acSupplier.EInvoiceRegBusinessActivityDescription;
                if (string.IsNullOrEmpty(masterRow.EInvoiceRegBusinessActivityDescription_Supplier))
                {
                    masterRow.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable";
                }
                // The three address lines are copied as they are, with no default, unlike postal
                // zone, city, state and country.
                masterRow.EInvoiceAddressLine0_Supplier = acSupplier.EInvoiceAddressLine0;
                masterRow.EInvoiceAddressLine1_Supplier = acSupplier.EInvoiceAddressLine1;
                masterRow.EInvoiceAddressLine2_Supplier = acSupplier.EInvoiceAddressLine2;
                masterRow.EInvoiceAddressPostalZone_Supplier = acSupplier.EInvoiceAddressPostalZone;
                if (string.IsNullOrEmpty(masterRow.EInvoiceAddressPostalZone_Supplier))
                {
                    masterRow.EInvoiceAddressPostalZone_Supplier = "NA";
                }
                masterRow.EInvoiceAddressCityName_Supplier = acSupplier.EInvoiceAddressCityName;
                if (string.IsNullOrEmpty(masterRow.EInvoiceAddressCityName_Supplier))
                {
                    masterRow.EInvoiceAddressCityName_Supplier = "NA";
                }
                masterRow.AcEInvoiceAddressStateID_Supplier = acSupplier.AcEInvoiceAddressStateID;
                if (string.IsNullOrEmpty(masterRow.AcEInvoiceAddressStateID_Supplier))
                {
                    masterRow.AcEInvoiceAddressStateID_Supplier = "17";
                }
                masterRow.AcEInvoiceAddressCountryID_Supplier = acSupplier.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(masterRow.AcEInvoiceAddressCountryID_Supplier))
                {
                    masterRow.AcEInvoiceAddressCountryID_Supplier = "MYS";
                }

                // The contact number is not defaulted inline. It goes through
                // ContactNumberSanitizerHelper.SanitizePhone20 with the profile number and a
                // ten-zero string as arguments.
                masterRow.EInvoiceRegContactNumber_Supplier = ContactNumberSanitizerHelper.SanitizePhone20(acSupplier.EInvoiceRegContactNumber, "0000000000");
            }
            else
            {
                // In the transaction branch a header field wins whenever it is not null, even if
                // it is an empty string. For fields with a default, that empty value then falls
                // through to the default rather than to the profile; the name has no default, so
                // an empty posted name is stored empty.
                if (docHeader.EInvoiceRegName_Supplier != null)
                {
                    masterRow.EInvoiceRegName_Supplier = docHeader.EInvoiceRegName_Supplier;
                }
                else
                {
                    masterRow.EInvoiceRegName_Supplier = acSupplier.EInvoiceRegName;
                }
                if (docHeader.EInvoiceRegTIN_Supplier != null)
                {
                    masterRow.EInvoiceRegTIN_Supplier = docHeader.EInvoiceRegTIN_Supplier;
                }
                else
                {
                    masterRow.EInvoiceRegTIN_Supplier = acSupplier.EInvoiceRegTIN;
                }
                if (string.IsNullOrEmpty(masterRow.EInvoiceRegTIN_Supplier))
                {
                    masterRow.EInvoiceRegTIN_Supplier = "EI00000000010";
                }
                if (docHeader.EInvoiceRegNumber_Supplier != null)
                {
                    masterRow.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier;
                }
                else
                {
                    masterRow.EInvoiceRegNumber_Supplier = acSupplier.EInvoiceRegNumber;
                }
                if (docHeader.EInvoiceSupplierIsMalaysian != null)
                {
                    masterRow.EInvoiceSupplierIsMalaysian = docHeader.EInvoiceSupplierIsMalaysian;
                }
                else
                {
                    masterRow.EInvoiceSupplierIsMalaysian = acSupplier.EInvoiceIsMalaysian;
                }
                // Nationality and registration type get defaults only in this branch, "Y" and
                // "NRIC", so an empty type still selects one identifier field below.
                if (string.IsNullOrEmpty(masterRow.EInvoiceSupplierIsMalaysian))
                {
                    masterRow.EInvoiceSupplierIsMalaysian = "Y";
                }
                if (docHeader.EInvoiceSupplierRegType != null)
                {
                    masterRow.EInvoiceSupplierRegType = docHeader.EInvoiceSupplierRegType;
                }
                else
                {
                    masterRow.EInvoiceSupplierRegType = acSupplier.EInvoiceRegType;
                }
                if (string.IsNullOrEmpty(masterRow.EInvoiceSupplierRegType))
                {
                    masterRow.EInvoiceSupplierRegType = "NRIC";
                }
                // The general registration number is resolved again with the same null test, so it
                // keeps the value chosen a few lines above.
                if (docHeader.EInvoiceRegNumber_Supplier != null)
                {
                    masterRow.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier;
                }
                else
                {
                    masterRow.EInvoiceRegNumber_Supplier = acSupplier.EInvoiceRegNumber;
                }
                // Unlike the profile branch, the type-specific identifier here always takes the
                // resolved general registration number; the profile's per-type numbers are never
                // read.
                if (masterRow.EInvoiceSupplierRegType == "NRIC")
                {
                    masterRow.EInvoiceSupplierRegNumber_NRIC = masterRow.EInvoiceRegNumber_Supplier;
                }
                else if (masterRow.EInvoiceSupplierRegType == "BRN")
                {
                    masterRow.EInvoiceSupplierRegNumber_BRN = masterRow.EInvoiceRegNumber_Supplier;
                }
                else if (masterRow.EInvoiceSupplierRegType == "PASSPORT")
                {
                    masterRow.EInvoiceSupplierRegNumber_PASSPORT = masterRow.EInvoiceRegNumber_Supplier;
                }
                else if (masterRow.EInvoiceSupplierRegType == "ARMY")
                {
                    masterRow.EInvoiceSupplierRegNumber_ARMY = masterRow.EInvoiceRegNumber_Supplier;
                }
                if (docHeader.EInvoiceRegSSTNumber_Supplier != null)
                {
                    masterRow.EInvoiceRegSSTNumber_Supplier = docHeader.EInvoiceRegSSTNumber_Supplier;
                }
                else
                {
                    masterRow.EInvoiceRegSSTNumber_Supplier = acSupplier.EInvoiceRegSSTNumber;
                }
                if (string.IsNullOrEmpty(masterRow.EInvoiceRegSSTNumber_Supplier))
                {
                    masterRow.EInvoiceRegSSTNumber_Supplier = "NA";
                }
                if (docHeader.EInvoiceRegTourismTaxRegNumber_Supplier != null)
                {
                    masterRow.EInvoiceRegTourismTaxRegNumber_Supplier = docHeader.EInvoiceRegTourismTaxRegNumber_Supplier;
                }
                else
                {
                    masterRow.EInvoiceRegTourismTaxRegNumber_Supplier = acSupplier.EInvoiceRegTourismTaxRegNumber;
                }
                if (string.IsNullOrEmpty(masterRow.EInvoiceRegTourismTaxRegNumber_Supplier))
                {
                    masterRow.EInvoiceRegTourismTaxRegNumber_Supplier = "NA";
                }
                if (docHeader.EInvoiceRegEmail_Supplier != null)
                {
                    masterRow.EInvoiceRegEmail_Supplier = docHeader.EInvoiceRegEmail_Supplier;
                }
                else
                {
                    masterRow.EInvoiceRegEmail_Supplier = acSupplier.EInvoiceRegEmail;
                }
                if (string.IsNullOrEmpty(masterRow.EInvoiceRegEmail_Supplier))
                {
                    masterRow.EInvoiceRegEmail_Supplier = "NA";
                }
                if (docHeader.AcEInvoiceSupplierMSICID_Supplier != null)
                {
                    masterRow.AcEInvoiceSupplierMSICID_Supplier = docHeader.AcEInvoiceSupplierMSICID_Supplier;
                }
                else
                {
                    masterRow.AcEInvoiceSupplierMSICID_Supplier = acSupplier.AcEInvoiceSupplierMSICID;
                }
                if (string.IsNullOrEmpty(masterRow.AcEInvoiceSupplierMSICID_Supplier))
                {
                    masterRow.AcEInvoiceSupplierMSICID_Supplier = "00000";
                }
                if (docHeader.EInvoiceRegBusinessActivityDescription_Supplier != null)
                {
                    masterRow.EInvoiceRegBusinessActivityDescription_Supplier = docHeader.EInvoiceRegBusinessActivityDescription_Supplier;
                }
                else
                {
                    masterRow.EInvoiceRegBusinessActivityDescription_Supplier = acSupplier.EInvoiceRegBusinessActivityDescription;
                }
                if (string.IsNullOrEmpty(masterRow.EInvoiceRegBusinessActivityDescription_Supplier))
                {
                    masterRow.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable";
                }
                if (docHeader.EInvoiceAddressLine0_Supplier != null)
                {
                    masterRow.EInvoiceAddressLine0_Supplier = docHeader.EInvoiceAddressLine0_Supplier;
                    masterRow.EInvoiceAddressLine1_Supplier = docHeader.EInvoiceAddressLine1_Supplier;
                    masterRow.EInvoiceAddressLine2_Supplier = docHeader.EInvoiceAddressLine2_Supplier;
                }
                else
                {
                    masterRow.EInvoiceAddressLine0_Supplier = acSupplier.EInvoiceAddressLine0;
                    masterRow.EInvoiceAddressLine1_Supplier = acSupplier.EInvoiceAddressLine1;
                    masterRow.EInvoiceAddressLine2_Supplier = acSupplier.EInvoiceAddressLine2;
                }
                if (docHeader.EInvoiceAddressPostalZone_Supplier != null)
                {
                    masterRow.EInvoiceAddressPostalZone_Supplier = docHeader.EInvoiceAddressPostalZone_Supplier;
                }
                else
                {
                    masterRow.EInvoiceAddressPostalZone_Supplier = acSupplier.EInvoiceAddressPostalZone;
                }
                if (string.IsNullOrEmpty(masterRow.EInvoiceAddressPostalZone_Supplier))
                {
                    masterRow.EInvoiceAddressPostalZone_Supplier = "NA";
                }
                if (docHeader.EInvoiceAddressCityName_Supplier != null)
                {
                    masterRow.EInvoiceAddressCityName_Supplier = docHeader.EInvoiceAddressCityName_Supplier;
                }
                else
                {
                    masterRow.EInvoiceAddressCityName_Supplier = acSupplier.EInvoiceAddressCityName;
                }
                if (string.IsNullOrEmpty(masterRow.EInvoiceAddressCityName_Supplier))
                {
                    masterRow.EInvoiceAddressCityName_Supplier = "NA";
                }
                if (docHeader.AcEInvoiceAddressStateID_Supplier != null)
                {
                    masterRow.AcEInvoiceAddressStateID_Supplier = docHeader.AcEInvoiceAddressStateID_Supplier;
                }
                else
                {
                    masterRow.AcEInvoiceAddressStateID_Supplier = acSupplier.AcEInvoiceAddressStateID;
                }
                if (string.IsNullOrEmpty(masterRow.AcEInvoiceAddressStateID_Supplier))
                {
                    masterRow.AcEInvoiceAddressStateID_Supplier = "17";
                }
                if (docHeader.AcEInvoiceAddressCountryID_Supplier != null)
                {
                    masterRow.AcEInvoiceAddressCountryID_Supplier = docHeader.AcEInvoiceAddressCountryID_Supplier;
                }
                else
                {
                    masterRow.AcEInvoiceAddressCountryID_Supplier = acSupplier.AcEInvoiceAddressCountryID;
                }
                if (string.IsNullOrEmpty(masterRow.AcEInvoiceAddressCountryID_Supplier))
                {
                    masterRow.AcEInvoiceAddressCountryID_Supplier = "MYS";
                }
                // This check uses IsNullOrWhiteSpace instead of a null test, so a blank or
                // whitespace-only posted number falls back to the profile number before
                // sanitising.
                string postedEInvoiceRegContactNumber_Supplier = string.IsNullOrWhiteSpace(docHeader.EInvoiceRegContactNumber_Supplier) ? acSupplier.EInvoiceRegContactNumber : docHeader.EInvoiceRegContactNumber_Supplier;
                masterRow.EInvoiceRegContactNumber_Supplier = ContactNumberSanitizerHelper.SanitizePhone20(postedEInvoiceRegContactNumber_Supplier, "0000000000");
            }

            /**
             * Master - Buyer (Always use what in the Company Profile)
             */
            masterRow.EInvoiceRegName_Buyer = acCompany.EInvoiceRegName;
            // Buyer details always come from the company profile of the location's company,
            // whatever the supplier branch chose, and are copied without defaults.
            masterRow.EInvoiceRegTIN_Buyer = acCompany.EInvoiceRegTIN;
            masterRow.EInvoiceRegNumber_Buyer = acCompany.EInvoiceRegNumber;
            masterRow.EInvoiceBuyerIsMalaysian = acCompany.EInvoiceIsMalaysian;
            masterRow.EInvoiceBuyerRegType = acCompany.EInvoiceRegType;
            masterRow.EInvoiceBuyerRegNumber_NRIC = acCompany.EInvoiceRegNumber_NRIC;
            masterRow.EInvoiceBuyerRegNumber_PASSPORT = acCompany.EInvoiceRegNumber_PASSPORT;
            masterRow.EInvoiceBuyerRegNumber_BRN = acCompany.EInvoiceRegNumber_BRN;
            masterRow.EInvoiceBuyerRegNumber_ARMY = acCompany.EInvoiceRegNumber_ARMY;
            masterRow.EInvoiceRegSSTNumber_Buyer = acCompany.EInvoiceRegSSTNumber;
            masterRow.EInvoiceRegEmail_Buyer = acCompany.EInvoiceRegEmail;
            masterRow.EInvoiceAddressLine0_Buyer = acCompany.EInvoiceAddressLine0;
            masterRow.EInvoiceAddressLine1_Buyer = acCompany.EInvoiceAddressLine1;
            masterRow.EInvoiceAddressLine2_Buyer = acCompany.EInvoiceAddressLine2;
            masterRow.EInvoiceAddressPostalZone_Buyer = acCompany.EInvoiceAddressPostalZone;
            masterRow.EInvoiceAddressCityName_Buyer = acCompany.EInvoiceAddressCityName;
            masterRow.AcEInvoiceAddressStateID_Buyer = acCompany.AcEInvoiceAddressStateID;
            masterRow.AcEInvoiceAddressCountryID_Buyer = acCompany.AcEInvoiceAddressCountryID;
            masterRow.EInvoiceRegContactNumber_Buyer = acCompany.EInvoiceRegContactNumber;

            /**
             * Master - InitEInvoiceData
             */
            MyInvoisEndpoints myInvoisEndpoints = einvoiceHelper.InitEInvoiceData(acLocationID);
            // When the helper returns no endpoint data, the version falls back to "1.0" so the
            // field is never empty.
            if (myInvoisEndpoints != null)
            {
                masterRow.EInvoiceVersion = myInvoisEndpoints.EInvoiceVersion;
            }
            else
            {
                masterRow.EInvoiceVersion = "1.0";
            }

            // The e-invoice document number is the supplier's invoice number, not the internal
            // debit note number.
            masterRow.EInvoiceDocumentNumber = masterRow.SupplierInvoiceNumber;
            masterRow.EInvoiceValidationUUID_Original = string.Empty;
            masterRow.EInvoiceCancelReason = string.Empty;
            masterRow.EInvoiceDate = docHeader.DocumentDate.Date;
            // Keeps the posted calendar date but takes the time of day from the server clock at
            // save time.
            masterRow.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(DateTime.Now.TimeOfDay);
            masterRow.EInvoiceIssuerDigitalSignature = string.Empty;
            // The e-invoice currency comes from the supplier profile read through the helper, and
            // its rate is fixed at 1.00 to match CurrencyRate.
            masterRow.AcEInvoiceCurrencyID = acSupplier.AcCurrencyID; ;
            masterRow.EInvoiceCurrencyRate = 1.00m;

            masterRow.AcEInvoiceBillingFrequencyID = null;
            masterRow.EInvoiceBillingPeriodStartDate = null;
            masterRow.EInvoiceBillingPeriodEndDate = null;
            // Turns a null document tax type into an empty string. The flow branches above can
            // leave it empty but never null.
            masterRow.AcEInvoiceItemTaxTypeID_Document = masterRow.AcEInvoiceItemTaxTypeID_Document ?? string.Empty;

            // No tax is calculated on this path, so every per-tax-type amount is zero and there
            // are no exemption details.
            masterRow.EInvoiceDocumentTaxAmountPerTaxType = 0.00m;
            masterRow.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0.00m;
            masterRow.EInvoiceDocumentTaxExemptionDetails = null;
            masterRow.EInvoiceDocumentAmountExemptedFromTax = 0.00m;

            masterRow.EInvoiceTotalFeeChargeAmount = 0.00m;
            // E-invoice totals are derived from the master totals already set. With lines
            // totalling 150.50 and a cent balance of 0.02, excluding tax is 150.50 - 0.00 =
            // 150.50, including tax adds 0 GST, and payable equals DocumentFinalAmount, 150.52.
            masterRow.EInvoiceRoundingAmount = masterRow.DocumentLocalCentBalance;
            masterRow.EInvoiceTotalTaxAmount = masterRow.DocumentItemGSTAmount;
            masterRow.EInvoiceTotalNetAmount = masterRow.DocumentItemTotalPriceWithoutGST;
            masterRow.EInvoiceTotalExcludingTax = masterRow.DocumentItemTotalPriceWithoutGST - masterRow.DocumentDiscountAmount;
            masterRow.EInvoiceTotalIncludingTax = masterRow.EInvoiceTotalExcludingTax + masterRow.DocumentItemGSTAmount;
            masterRow.EInvoiceTotalPayableAmount = masterRow.DocumentFinalAmount;

            // Payment, prepayment and bill-reference fields are left null and the prepayment
            // amount is zero.
            masterRow.AcEInvoicePaymentModeID = null;
            masterRow.EInvoiceSupplierBankAccountNumber = null;
            masterRow.EInvoicePaymentTerms = null;
            masterRow.EInvoicePrePaymentAmount = 0.00m;
            masterRow.EInvoicePrePaymentDate = null;
            masterRow.EInvoicePrePaymentDateTime = null;
            masterRow.EInvoicePrePaymentReferenceNumber = null;
            masterRow.EInvoiceBillReferenceNumber = null;

            // Shipping details are marked not applicable and billing the same as shipping, so
            // every recipient field is null except the nationality and registration type flags.
            masterRow.EInvoiceIsShippingRecipientApplicable = "N";
            masterRow.EInvoiceIsBillingSameAsShipping = "Y";
            masterRow.EInvoiceShippingRecipientName = null;
            masterRow.EInvoiceShippingRecipientAddressLine0 = null;
            masterRow.EInvoiceShippingRecipientAddressLine1 = null;
            masterRow.EInvoiceShippingRecipientAddressLine2 = null;
            masterRow.EInvoiceShippingRecipientAddressPostalZone = null;
            masterRow.EInvoiceShippingRecipientAddressCityName = null;
            masterRow.AcEInvoiceAddressStateID_ShippingRecipient = null;
            masterRow.AcEInvoiceAddressCountryID_ShippingRecipient = null;
            masterRow.EInvoiceShippingRecipientTIN = null;
            masterRow.EInvoiceShippingRecipientRegNumber = null;
            masterRow.EInvoiceShippingRecipientIsMalaysian = "Y";
            masterRow.EInvoiceShippingRecipientRegType = "BRN";
            masterRow.EInvoiceShippingRecipientRegNumber_NRIC = null;
            masterRow.EInvoiceShippingRecipientRegNumber_PASSPORT = null;
            masterRow.EInvoiceShippingRecipientRegNumber_BRN = null;
            masterRow.EInvoiceShippingRecipientRegNumber_ARMY = null;

            // Customs, trade agreement and exporter fields are cleared, and the extra discount,
            // fee and other-charges amounts are zero with other charges switched off.
            masterRow.EInvoiceCustomsFormReferenceNumber = null;
            masterRow.EInvoiceIncoterms = null;
            masterRow.EInvoiceFreeTradeAgreement = null;
            masterRow.EInvoiceAuthorisationNumberForCertifiedExporter = null;
            masterRow.EInvoiceCustomsFormNo2ReferenceNumber = null;

            masterRow.EInvoiceAdditionalDiscountAmount = 0.00m;
            masterRow.EInvoiceAdditionalFeeAmount = 0.00m;
            masterRow.EInvoiceOtherChargesIsEnabled = "N";
            masterRow.EInvoiceOtherChargesAmount = 0.00m;
            masterRow.EInvoiceOtherChargesReason = null;


            #endregion E-Invoice MyInvois

            // Each posted line is checked and turned into a detail row in memory. Any failing
            // check throws before the transaction opens, so no line is saved unless all pass.
            foreach (AcSupDebitNoteDSimple detRow in detRows)
            {
                List<Acvw_AcStockCompany> AcStockCompanyList = new List<Acvw_AcStockCompany>();

                // Only when both stock and UOM are exactly "" does the line skip the stock lookup.
                // A blank Acvw_AcStockCompany is added so the [0] reads below find a row whose
                // account, barcode, tax type and classification are null, and the company and
                // fixed defaults apply. If only one of the two is empty the query still runs.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany nilStock = new Acvw_AcStockCompany();
                    AcStockCompanyList.Add(nilStock);
                }
                else
                {
                    IDbDataParameter DbDataParam_Sor_AcStock = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                    IDbDataParameter DbDataParam_Sor_AcStockUOM = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);
                     
                    // The stock must belong to the location's company with the posted UOM. The
                    // shared company parameter from the settings query is passed again here on
                    // every pass.
                    AcStockCompanyList = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, StockIsSerialNumber, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new IDbDataParameter[] { DbDataParam_Mas_AcCompanyID_C, DbDataParam_Sor_AcStock, DbDataParam_Sor_AcStockUOM });
                }
                // No matching stock queues a failure. The Validate call just after it throws
                // before AcStockCompanyList[0] is ever read on an empty list.
                if (AcStockCompanyList.Count == 0)
                {
                    validatorSpecific.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propName = $"{context.ParentContext.PropertyChain.BuildPropertyName("IsExists")}";
                        var failure = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        context.AddFailure(new ValidationFailure(propName, failure, docHeader.AcSupDebitNoteMID, "RecordNotExists"));
                    });
                }

                // Reruns every queued rule. Earlier ones already passed or would have thrown, so
                // in practice only this line's stock failure can trip it.
                results = validatorSpecific.Validate(request.SupplierDebitNote);
                if (!results.IsValid)
                {
                    throw results.ToException();
                }

                SupplierDebitNote.AcSupDebitNoteD detRow2 = new SupplierDebitNote.AcSupDebitNoteD();
                // Each detail row gets a fresh GUID key, and the display sequence copies the
                // posted ItemNo.
                detRow2.AcSupDebitNoteDID = Guid.NewGuid().ToString();
                detRow2.AcSupDebitNoteMID = docHeader.AcSupDebitNoteMID;
                detRow2.ItemNo = detRow.ItemNo;
                detRow2.ItemDisplaySeq = detRow.ItemNo;
                detRow2.AcCompanyID = acLocationID;
                detRow2.AcStockID = detRow.AcStockID;
                detRow2.AcLocationID = docHeader.AcLocationID;
                detRow2.AcStockUOMID = detRow.AcStockUOMID;
                detRow2.ItemUnitPrice = detRow.ItemUnitPrice;
                detRow2.ItemQuantity = detRow.ItemQuantity;
                detRow2.ItemGrossTotal = detRow.ItemGrossTotal;
                // The discount type field receives the discount amount's text form, so 5.00m is
                // stored as "5.00".
                detRow2.ItemDiscountType = detRow.ItemDiscountAmount.ToString(); ;
                detRow2.ItemDiscountAmount = detRow.ItemDiscountAmount;
                detRow2.ItemTotalPrice = detRow.ItemTotalPrice;
                // The line currency rate is fixed at 1, so the local amounts copy the
                // document-currency ones; with GST at 0 percent, each WithGST and WithoutGST pair
                // is equal and the unit price fields all copy the posted price.
                detRow2.ItemCurrencyRate = 1.000m;
                detRow2.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                detRow2.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                detRow2.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                detRow2.ItemRemark1 = detRow.ItemRemark1;
                detRow2.ItemRemark2 = "";
                detRow2.MatchIsActive = "N";
                detRow2.MatchType = "";
                detRow2.MatchDocumentNo = "";
                detRow2.MatchItemNo = 0;
                detRow2.CreateBy = createdBy;
                detRow2.CreateDate = DateTime.Now;
                detRow2.EditBy = createdBy;
                detRow2.EditDate = DateTime.Now;
                detRow2.Stamp = 0;
                detRow2.AcTaxID = "";
                detRow2.ItemIsGSTInclusive = "Y";
                detRow2.ItemIsCapitalGoods = "N";
                detRow2.ItemGSTPercent = 0.00m;
                detRow2.ItemUnitPriceInput = detRow.ItemUnitPrice;
                detRow2.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                detRow2.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                detRow2.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                detRow2.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                detRow2.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                detRow2.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                detRow2.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                detRow2.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                detRow2.ItemGSTAmount = 0.00m;
                detRow2.ItemLocalGSTAmount = 0.00m;
                detRow2.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                detRow2.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                detRow2.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                detRow2.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                detRow2.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                detRow2.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;
                // A null tax input becomes an empty string, and surrounding spaces are removed.
                detRow2.ItemTaxInput = (detRow.ItemTaxInput ?? "").Trim();

                // The sign of the quantity picks the item account: a negative quantity uses a
                // purchase return account and zero or positive uses the purchase account. In both
                // cases the stock's own account wins when non-empty, otherwise the company setting
                // is used.
                if (detRow.ItemQuantity < 0)
                {
                    if (!String.IsNullOrEmpty(AcStockCompanyList[0].AccountNoPurchaseReturn))
                    {
                        detRow2.AccountNoItem = AcStockCompanyList[0].AccountNoPurchaseReturn;
                    }
                    else
                    {
                        detRow2.AccountNoItem = companySettingList[0].AccountNoPurchaseReturn;
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(AcStockCompanyList[0].AccountNoPurchase))
                    {
                        detRow2.AccountNoItem = AcStockCompanyList[0].AccountNoPurchase;
                    }
                    else
                    {
                        detRow2.AccountNoItem = companySettingList[0].AccountNoPurchase;
                    }
                }

                // The GST account comes from the company's AccountNoGSTOutputControl setting for
                // every line, and the department and job repeat the master's values.
                detRow2.AccountNoGST = companySettingList[0].AccountNoGSTOutputControl;
                detRow2.AcAccountDepartmentID = companySettingList[0].AcAccountDepartmentID;
                detRow2.AcAccountJobID = companySettingList[0].AcAccountJobID;
                detRow2.AcTariffID = "";
                detRow2.StockBarcode = AcStockCompanyList[0].StockBarcode;
                detRow2.ItemRemark3 = "";
                // The description is cut to its first 300 characters. ItemRemark1 must not be null
                // here, since its Length is read directly.
                detRow2.EInvoiceItemDescription = detRow.ItemRemark1.Length <= 300 ? detRow.ItemRemark1 : detRow.ItemRemark1.Substring(0, 300);
                detRow2.EInvoiceItemUnitPrice = detRow2.ItemUnitPriceWithoutGST;
                detRow2.EInvoiceItemTaxRate = 0.00m;
                detRow2.EInvoiceItemTaxAmount = 0.00m;
                detRow2.EInvoiceItemSubTotal = detRow2.ItemGrossTotalWithoutGST;
                detRow2.EInvoiceItemTotalExcludingTax = detRow2.ItemTotalPriceWithoutGST;
                detRow2.EInvoiceItemQuantity = detRow.ItemQuantity;
                // The measurement is cut to five characters, so a UOM of "CARTON" becomes "CARTO".
                // A null UOM would fail on Length.
                detRow2.EInvoiceItemMeasurement = detRow.AcStockUOMID.Length <= 5 ? detRow.AcStockUOMID : detRow.AcStockUOMID.Substring(0, 5);
                detRow2.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;

                // E-Invoice MYS | Item Classification + Tax Type (POST > Stock Master > Defaults)
                string postedClassId = (detRow.AcEInvoiceItemClassificationID ?? "").Trim();
                string postedTaxTypeId = (detRow.AcEInvoiceItemTaxTypeID ?? "").Trim();

                // validate posted values
                if (!string.IsNullOrWhiteSpace(postedClassId))
                {
                    var dpId = Db.CreateParam("Id", postedClassId, null, DbType.String);
                    int exists = Db.Scalar<int>("SELECT COUNT(1) FROM AcEInvoiceItemClassification WHERE AcEInvoiceItemClassificationID = @Id", new IDbDataParameter[] { dpId });
                    if (exists == 0)
                    {
                        validatorSpecific.RuleFor(r => r).Custom((r, ctx) =>
                        {
                            var propName = ctx.ParentContext.PropertyChain.BuildPropertyName("AcEInvoiceItemClassificationID");
                            var failure = $"E-Invoice Item Classification not exists. Code: {postedClassId} (ItemNo: {detRow.ItemNo})";
                            ctx.AddFailure(new ValidationFailure(propName, failure, postedClassId, "RecordNotExists"));
                        });
                    }
                }

                // The same existence check for the posted tax type against AcEInvoiceItemTaxType.
                // A blank posted value skips the check and falls back below.
                if (!string.IsNullOrWhiteSpace(postedTaxTypeId))
                {
                    var dpId = Db.CreateParam("Id", postedTaxTypeId, null, DbType.String);
                    int exists = Db.Scalar<int>("SELECT COUNT(1) FROM AcEInvoiceItemTaxType WHERE AcEInvoiceItemTaxTypeID = @Id", new IDbDataParameter[] { dpId });
                    if (exists == 0)
                    {
                        validatorSpecific.RuleFor(r => r).Custom((r, ctx) =>
                        {
                            var propName = ctx.ParentContext.PropertyChain.BuildPropertyName("AcEInvoiceItemTaxTypeID");
                            var failure = $"E-Invoice Item Tax Type not exists. Code: {postedTaxTypeId} (ItemNo: {detRow.ItemNo})";
                            ctx.AddFailure(new ValidationFailure(propName, failure, postedTaxTypeId, "RecordNotExists"));
                        });
                    }
                }

                // Throws now if either posted code was unknown, so the fallback below only ever
                // sees posted values that exist or are blank.
                results = validatorSpecific.Validate(request.SupplierDebitNote);
                if (!results.IsValid) throw results.ToException();

                // if posted is valid -> use it, else fallback to master
                string stockTaxTypeId = (AcStockCompanyList.FirstOrDefault()?.AcEInvoiceItemTaxTypeID ?? "").Trim();
                string stockClassId = (AcStockCompanyList.FirstOrDefault()?.AcEInvoiceItemClassificationID ?? "").Trim();

                // Example: posted blank and stock tax type "X1" gives "X1"; posted blank and stock
                // blank gives "06". The classification follows the same order with "022" as its
                // last resort.
                detRow2.AcEInvoiceItemTaxTypeID =
                    !string.IsNullOrWhiteSpace(postedTaxTypeId) ? postedTaxTypeId :
                    !string.IsNullOrWhiteSpace(stockTaxTypeId) ? stockTaxTypeId :
                    "06";
                detRow2.AcEInvoiceItemClassificationID =
                    !string.IsNullOrWhiteSpace(postedClassId) ? postedClassId :
                    !string.IsNullOrWhiteSpace(stockClassId) ? stockClassId :
                    "022";

                detailRows.Add(detRow2);
            }

            // The master row and all detail rows are written in one transaction, so either the
            // whole document is stored or none of it.
            IDbTransaction trans = Db.OpenTransaction();

            try
            {
                // Db.Save inserts or updates by primary key. The master goes first, then each
                // prepared detail row in posted order.
                Db.Save(masterRow);
                foreach (var detailRow in detailRows)
                {
                    Db.Save(detailRow);
                }



                trans.Commit();
            }
            catch (Exception ex)
            {
                // On any save error the transaction is rolled back and the exception is turned
                // into a DocumentSaving validation failure. Its message joins the document number
                // and the exception message with two line breaks.
                trans.Rollback();
                validatorSpecific.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = $"{context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving")}";
                    var failure = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupDebitNoteMID, Environment.NewLine, ex.Message);
                    context.AddFailure(new ValidationFailure(propName, failure, docHeader.AcSupDebitNoteMID, "DocumentSaving"));
                });
                results = validatorSpecific.Validate(request.SupplierDebitNote);
                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }


            // strPostingSteps is updated before each procedure, so when one fails the error names
            // the step that was running.
            var strPostingSteps = "";
            try
            {
                // The posting procedures run after the commit and outside trans, so a failure here
                // does not undo the saved document. The order is reset, statement, GST, account,
                // e-invoice, then stock, each keyed by the debit note number.
                strPostingSteps = "Posting State";
                IDbCommand cmdPostingState = Db.CreateCommand();
                cmdPostingState.CommandText = "EXEC dbo.pfPostSupDebitNotePostingState @DocumentNumber, 'RESET'";
                cmdPostingState.CommandType = CommandType.Text;
                cmdPostingState.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupDebitNoteMID, null, null, null));
                cmdPostingState.ExecNonQuery();

                strPostingSteps = "Posting Statement";
                IDbCommand cmdPostingStatement = Db.CreateCommand();
                cmdPostingStatement.CommandText = "EXEC dbo.pfPostSupDebitNoteToStatement @DocumentNumber";
                cmdPostingStatement.CommandType = CommandType.Text;
                cmdPostingStatement.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupDebitNoteMID, null, null, null));
                cmdPostingStatement.ExecNonQuery();

                strPostingSteps = "Posting GST";
                IDbCommand cmdPostingGST = Db.CreateCommand();
                cmdPostingGST.CommandText = "EXEC dbo.pfPostSupDebitNoteGST @DocumentNumber";
                cmdPostingGST.CommandType = CommandType.Text;
                cmdPostingGST.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupDebitNoteMID, null, null, null));
                cmdPostingGST.ExecNonQuery();

                strPostingSteps = "Posting Account";
                IDbCommand cmdPostingAccount = Db.CreateCommand();
                cmdPostingAccount.CommandText = "EXEC dbo.pfPostSupDebitNoteAccount @DocumentNumber";
                cmdPostingAccount.CommandType = CommandType.Text;
                cmdPostingAccount.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupDebitNoteMID, null, null, null));
                cmdPostingAccount.ExecNonQuery();

                // This step calls the ADO.NET ExecuteNonQuery directly, while the other steps use
                // the OrmLite ExecNonQuery extension; both run the EXEC statement.
                strPostingSteps = "Posting EInvoice";
                IDbCommand cmdPostingEInvoice = Db.CreateCommand();
                cmdPostingEInvoice.CommandText = "EXEC dbo.pfPostSupDebitNoteEInvoice @DocumentNumber";
                cmdPostingEInvoice.CommandType = CommandType.Text;
                cmdPostingEInvoice.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupDebitNoteMID, null, null, null));
                cmdPostingEInvoice.ExecuteNonQuery();

                strPostingSteps = "Posting Stock";
                IDbCommand cmdPostingStock = Db.CreateCommand();
                cmdPostingStock.CommandText = "EXEC dbo.pfPostSupDebitNoteStock @DocumentNumber";
                cmdPostingStock.CommandType = CommandType.Text;
                cmdPostingStock.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupDebitNoteMID, null, null, null));
                cmdPostingStock.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // A posting error becomes a DocumentPosting failure whose message contains the
                // step name in brackets, the document number and the exception text.
                validatorSpecific.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = $"{context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting")}";
                    var failure = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupDebitNoteMID, Environment.NewLine, ex.Message);
                    context.AddFailure(new ValidationFailure(propName, failure, docHeader.AcSupDebitNoteMID, "DocumentPosting"));
                });
                results = validatorSpecific.Validate(request.SupplierDebitNote);
                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }


            // The response is read back from the database rather than built from the request, so
            // it shows what was stored. Details are ordered by ItemNo.
            SupplierDebitNoteSimple supplierDebitNote_Summary = new SupplierDebitNoteSimple();
            supplierDebitNote_Summary.DocumentHeader = Db.Single<AcSupDebitNoteMSimple>(x => x.AcSupDebitNoteMID == docHeader.AcSupDebitNoteMID);
            supplierDebitNote_Summary.DocumentDetails = Db.Select<AcSupDebitNoteDSimple>(o => o.AcSupDebitNoteMID == docHeader.AcSupDebitNoteMID).OrderBy(p => p.ItemNo).ToList();

            // On success the caller receives the stored header and lines wrapped in
            // CreateSupplierDebitNoteSimpleResponse.
            return new CreateSupplierDebitNoteSimpleResponse
            {
                SupplierDebitNote = supplierDebitNote_Summary
            };
        }
    }
}
