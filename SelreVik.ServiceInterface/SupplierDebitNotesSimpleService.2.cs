/*
 * Creates a supplier debit note from a simplified request, then posts it to the ledgers through
 * stored procedures. The request is first checked by a basic validator. It is then checked against
 * the database for duplicate keys and for a missing location, supplier or stock item. Header and
 * detail entities are filled from company settings, supplier master data and the request,
 * including Malaysian e-invoice fields. Both are saved in one transaction and then posted step by
 * step. Every failure reaches the caller as a ServiceStack validation exception, and on success
 * the saved document is read back and returned.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ServiceStack;
using ServiceStack.Auth;
using ServiceStack.Configuration;
using ServiceStack.Text;
using ServiceStack.OrmLite;
using ServiceStack.DataAnnotations;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Validators;
using ServiceStack.FluentValidation.Results;
using SelreVik;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.Types.SupplierDebitNote;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack rejects any call to this service that lacks an authenticated session before
    /// Post runs.
    /// </summary>
    [Authenticate]
    public class SupplierDebitNotesSimpleService : Service
    {
    	const int PageCount = 20;

        /// <summary>
        /// Callers also need this exact permission string, or ServiceStack refuses the request
        /// before the method body runs.
        /// </summary>
        [RequiredPermission("SupplierDebitNote-Transaction.ADD")]
    	public object Post(CreateSupplierDebitNoteSimple request)
    	{
            // Raises the command timeout to 600 seconds for the queries and posting procedures
            // that follow on this connection.
            Db.SetCommandTimeout(600);
            // ConvertTo is ServiceStack auto-mapping, which copies properties with matching names,
            // so the simple DTO types must keep the same property names as the request types.
            AcSupDebitNoteMSimple docHeader = request.SupplierDebitNote.DocumentHeader.ConvertTo<SelreVik.ServiceModel.Types.SupplierDebitNote.AcSupDebitNoteMSimple>();
            // The detail list is mapped the same way; its ItemGrossTotal, ItemDiscountAmount and
            // ItemTotalPrice are summed into the header totals further down.
            List<AcSupDebitNoteDSimple> docDetails = request.SupplierDebitNote.DocumentDetails.ConvertTo<List<SelreVik.ServiceModel.Types.SupplierDebitNote.AcSupDebitNoteDSimple>>();
            AcSupDebitNoteM newOrder = new SelreVik.ServiceModel.Types.SupplierDebitNote.AcSupDebitNoteM();
            List<AcSupDebitNoteD> newOrderDetails = new List<SelreVik.ServiceModel.Types.SupplierDebitNote.AcSupDebitNoteD>();

            // The basic validator runs before any database access, so a malformed request fails
            // without touching the tables.
            SupplierDebitNoteSimple_Add_Validator validBasic = new SupplierDebitNoteSimple_Add_Validator();
            ValidationResult results = new ValidationResult();
            results = validBasic.Validate(request.SupplierDebitNote);
            if (!results.IsValid)
            {
                // ToException turns the failures into a validation exception, which ServiceStack
                // returns to the caller as an error response.
                throw results.ToException();
            }

            // This validator gathers database-driven errors. Each Custom rule added to it later
            // always adds a failure, so adding a rule means recording an error. Calling Validate
            // then throws with every error recorded so far, which lets several lookup failures be
            // reported together.
            SupplierDebitNoteSimpleValidator valid = new SupplierDebitNoteSimpleValidator();

            //Check Table For Data Exists
            var RecordExists = Db.CreateCommand();
            // ExecuteScalar returns null when no row matches, so a non-null result means the debit
            // note number is already taken.
            RecordExists.CommandText = "SELECT 1 As Record FROM AcSupDebitNoteM WHERE AcSupDebitNoteMID = @AcSupDebitNoteMID";
            RecordExists.CommandType = CommandType.Text;
            RecordExists.Parameters.Add(Db.CreateParam("AcSupDebitNoteMID", docHeader.AcSupDebitNoteMID, typeof(string)));
            var RecordExistsResult = RecordExists.ExecuteScalar();
            if (RecordExistsResult != null)
            {
                // The rule targets the whole request object and names the failure "IsExists" under
                // the parent property chain. The same pattern is repeated for every database check
                // below.
                valid.RuleFor(r => r).Custom((r, context) =>
                {
                    var parentName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string strValdiationResult = string.Format("Record already exists. Debit Note Number: {0}", docHeader.AcSupDebitNoteMID);
                    var validationFailure = new ValidationFailure(parentName, strValdiationResult, docHeader.AcSupDebitNoteMID, "RecordExists");
                    context.AddFailure(validationFailure);
                });
            }

            //Check Table For Data Exists
            var RecordExists2 = Db.CreateCommand();
            // A second uniqueness rule: the same supplier cannot have two debit notes with the
            // same supplier invoice number, whatever the debit note ID is.
            RecordExists2.CommandText = "SELECT 1 As Record FROM AcSupDebitNoteM WHERE AcSupplierID = @AcSupplierID AND SupplierInvoiceNumber = @SupplierInvoiceNumber";
            RecordExists2.CommandType = CommandType.Text;
            RecordExists2.Parameters.Add(Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string)));
            RecordExists2.Parameters.Add(Db.CreateParam("SupplierInvoiceNumber", docHeader.SupplierInvoiceNumber, typeof(string)));
            var RecordExistsResult2 = RecordExists2.ExecuteScalar();
            if (RecordExistsResult2 != null)
            {
                valid.RuleFor(r => r).Custom((r, context) =>
                {
                    var parentName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string strValdiationResult = string.Format("Record already exists. Supplier ID: {0}; Supplier Debit Note Number: {1}", docHeader.AcSupplierID, docHeader.SupplierInvoiceNumber);
                    var validationFailure = new ValidationFailure(parentName, strValdiationResult, docHeader.AcSupDebitNoteMID, "RecordExists");
                    context.AddFailure(validationFailure);
                });
            }

            //Check Table For Data Exists
            var LocationNotExists = Db.CreateCommand();
            // The test is reversed here: a null result means the location is missing. The location
            // row is also where the company ID is read from below.
            LocationNotExists.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            LocationNotExists.CommandType = CommandType.Text;
            LocationNotExists.Parameters.Add(Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string)));
            var LocationNotExistsResult = LocationNotExists.ExecuteScalar();
            if (LocationNotExistsResult == null)
            {
                valid.RuleFor(r => r).Custom((r, context) =>
                {
                    var parentName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string strValdiationResult = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var validationFailure = new ValidationFailure(parentName, strValdiationResult, docHeader.AcSupDebitNoteMID, "RecordNotExists");
                    context.AddFailure(validationFailure);
                });
            }

            //Check Supplier Table For Data Exists
            var SupplierNotExists = Db.CreateCommand();
            // The supplier must exist, because its term and currency are copied into the header
            // and its e-invoice data is read through the helper.
            SupplierNotExists.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            SupplierNotExists.CommandType = CommandType.Text;
            SupplierNotExists.Parameters.Add(Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string)));
            var SupplierNotExistsResult = SupplierNotExists.ExecuteScalar();
            if (SupplierNotExistsResult == null)
            {
                valid.RuleFor(r => r).Custom((r, context) =>
                {
                    var parentName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string strValdiationResult = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                    var validationFailure = new ValidationFailure(parentName, strValdiationResult, docHeader.AcSupDebitNoteMID, "RecordNotExists");
                    context.AddFailure(validationFailure);
                });
            }

            // Reports all four lookup failures in one exception; the code past this point runs
            // only when none of them was recorded.
            results = valid.Validate(request.SupplierDebitNote);
            if (!results.IsValid)
            {
                throw results.ToException();
            }

                    var paramAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
                    // The company is not sent in the request. It is taken from the location, and
                    // every later settings and stock lookup is scoped by this company ID.
                    string fAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { paramAcLocationID });
                    // Used as CreateBy and EditBy on the header and every detail row, so records
                    // saved through this endpoint can be told apart.
                    string strPCName = "WEB API";
            List<AcCompanySystemSetting> setCompanySystemSettingTable = null;
            var paramAcCompanyID = Db.CreateParam("AcCompanyID", fAcCompanyID, null, DbType.String);
            // Loads the company's default accounts, department, job and consolidation setting. The
            // [0] reads below need this query to return at least one row.
            setCompanySystemSettingTable = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoGSTInputControl, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, EInvoiceMYSConsolidateByDaysAfterMonth FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { paramAcCompanyID });
            List<AcSupplier> setSupplierTable = null;
            var paramAcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, null, DbType.String);
            // Only term and currency are read here; the supplier's e-invoice fields come
            // separately from the helper.
            setSupplierTable = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new[] { paramAcSupplierID });

            // Department and job come from the company defaults, not the request, and the same
            // values are copied onto each detail row.
            newOrder.AcAccountDepartmentID = setCompanySystemSettingTable[0].AcAccountDepartmentID;
            newOrder.AcAccountJobID = setCompanySystemSettingTable[0].AcAccountJobID;
            newOrder.AcCompanyID = fAcCompanyID;
            newOrder.AccountNoDiscount = setCompanySystemSettingTable[0].AccountNoSalesDiscount;
            newOrder.AccountNoTax = setCompanySystemSettingTable[0].AccountNoSalesTax;
            newOrder.AccountNoTrade = setCompanySystemSettingTable[0].AccountNoTradeDebtorControl;
            newOrder.AcCurrencyID = setSupplierTable[0].AcCurrencyID;
            newOrder.AcSupDebitNoteMID = docHeader.AcSupDebitNoteMID;
            newOrder.AcSupplierID = docHeader.AcSupplierID;
            newOrder.AcLocationID = docHeader.AcLocationID;
            newOrder.SupplierInvoiceNumber = docHeader.SupplierInvoiceNumber;
            newOrder.AcTermID = setSupplierTable[0].AcTermID;
            newOrder.CreateBy = strPCName;
            newOrder.CreateDate = DateTime.Now;
            // With the rate fixed at 1, every Local amount below is just a copy of the matching
            // document amount.
            newOrder.CurrencyRate = 1;
            newOrder.GSTDocumentDate = docHeader.DocumentDate.Date;
            newOrder.AcPurchaseGroupMID = "SYSTEM";
            newOrder.AcSupInvoiceMID = docHeader.AcSupInvoiceMID;
            newOrder.DocumentReason = string.Empty;
            // Header totals are the sums of the request's detail lines. For example, lines with
            // ItemTotalPrice 100 and 50 and a cent balance of 0.02 give DocumentNetAmount 150 and
            // DocumentFinalAmount 150.02.
            newOrder.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            newOrder.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            newOrder.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            newOrder.DocumentNetAmount = newOrder.DocumentItemTotalPrice;
            newOrder.DocumentCentBalance = docHeader.DocumentCentBalance;
            // The cent balance is the only value added on top of the line totals, because the
            // document-level discount is fixed at 0 just below.
            newOrder.DocumentFinalAmount = newOrder.DocumentNetAmount + newOrder.DocumentCentBalance;
            newOrder.DocumentDate = docHeader.DocumentDate.Date;
            newOrder.DocumentDiscountAmount = 0;
            newOrder.DocumentDiscountType = "";
            // GST is disabled on this document (IsEnableGST "N" further down), so each WithGST and
            // WithoutGST pair holds the same amount and the GST amounts are 0.
            newOrder.DocumentItemDiscountAmountWithGST = newOrder.DocumentItemDiscountTotal;
            newOrder.DocumentItemDiscountAmountWithoutGST = newOrder.DocumentItemDiscountTotal;
            newOrder.DocumentItemGrossTotalWithGST = newOrder.DocumentItemGrossTotal;
            newOrder.DocumentItemGrossTotalWithoutGST = newOrder.DocumentItemGrossTotal;
            newOrder.DocumentItemGSTAmount = 0;
            newOrder.DocumentItemLocalGSTAmount = 0;
            newOrder.DocumentItemTotalPriceWithGST = newOrder.DocumentItemTotalPrice;
            newOrder.DocumentItemTotalPriceWithoutGST = newOrder.DocumentItemTotalPrice;
            newOrder.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            newOrder.DocumentLocalDiscountAmount = 0;
            newOrder.DocumentLocalFinalAmount = newOrder.DocumentFinalAmount;
            newOrder.DocumentLocalItemDiscountTotalWithGST = newOrder.DocumentItemDiscountTotal;
            newOrder.DocumentLocalItemDiscountTotalWithoutGST = newOrder.DocumentItemDiscountTotal;
            newOrder.DocumentLocalItemGrossTotal = newOrder.DocumentItemGrossTotal;
            newOrder.DocumentLocalItemGrossTotalWithGST = newOrder.DocumentItemGrossTotal;
            newOrder.DocumentLocalItemGrossTotalWithoutGST = newOrder.DocumentItemGrossTotal;
            newOrder.DocumentLocalItemTotalPrice = newOrder.DocumentItemTotalPrice;
            newOrder.DocumentLocalNetAmount = newOrder.DocumentItemTotalPrice;
            newOrder.DocumentNetAmount = newOrder.DocumentItemTotalPrice;
            newOrder.DocumentNote = "";
            newOrder.DocumentRemark = docHeader.DocumentRemark;
            newOrder.EditBy = strPCName;
            newOrder.EditDate = System.DateTime.Now;
            newOrder.ExtraRemark1 = docHeader.ExtraRemark1;
            newOrder.ExtraRemark2 = docHeader.ExtraRemark2;
            newOrder.ExtraRemark3 = docHeader.ExtraRemark3;
            newOrder.ExtraRemark4 = docHeader.ExtraRemark4;
            newOrder.IsCancel = "N";
            newOrder.IsEnableGST = "N";
            newOrder.IsEnableSLT = "N";
            newOrder.IsEnableSVT = "N";
            newOrder.RefDocumentNo = docHeader.RefDocumentNo;
            newOrder.SSTExemptionCertNumber = "";
            newOrder.Stamp = 0;

            // Additional Checking and Validation (Fatal error)
            SupplierDebitNoteSimpleValidator valid2 = new SupplierDebitNoteSimpleValidator();
            // The helper shares this service's connection and supplies the e-invoice enable flag,
            // the company and supplier records and the version data.
            EInvoiceMYSHelper objEInvoiceHelper = new EInvoiceMYSHelper(Db);

            // EInvoice Optional Trigger (Override By Supplier)
            bool boolIsEnableEInvoiceMYS = objEInvoiceHelper.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, fAcCompanyID);
            AcCompanySystemSetting acCD = objEInvoiceHelper.GetCompanySystemSetting(fAcCompanyID);
            AcCompany acCompany = objEInvoiceHelper.GetAcCompany(fAcCompanyID); // Extra for Buyer
            AcSupplier acSupplier = objEInvoiceHelper.GetAcSupplier(docHeader.AcSupplierID);
            // Chooses where the supplier's e-invoice identity comes from: false takes only the
            // supplier master record, true lets non-null request fields override it.
            bool boolIsUseTransactionSupplierElement = docHeader.IsUseTransactionSupplierElement;

            // The helper turns the boolean into the "Y"/"N" string form used by the flag fields in
            // this entity.
            newOrder.IsEnableEInvoiceMYS = objEInvoiceHelper.BooleanToStringYN(boolIsEnableEInvoiceMYS);
            newOrder.IsConsolidatedEInvoice = "N";
            newOrder.EInvoiceDocumentNumber_Consolidated = string.Empty;

            //*****
            //* According AcSupplier.EInvoiceIsSelfBilledSupplier 
            //*****
            if (docHeader.AcEInvoiceDocumentFlowID == "Open")
            {
                newOrder.AcEInvoiceDocumentFlowID = "Open";
                newOrder.AcEInvoiceDocumentTypeID = "13";
                newOrder.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Ready to Submit")
            {
                newOrder.AcEInvoiceDocumentFlowID = "Ready to Submit";
                newOrder.AcEInvoiceDocumentTypeID = "13";
                newOrder.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Not Applicable")
            {
                newOrder.AcEInvoiceDocumentFlowID = "Not Applicable";
                newOrder.AcEInvoiceDocumentTypeID = "NA";
                newOrder.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else
            {
                // Check of AcSupplier
                if (acSupplier.EInvoiceIsSelfBilledSupplier != "Y")
                {
                    newOrder.AcEInvoiceDocumentFlowID = "Not Applicable";
                    newOrder.AcEInvoiceDocumentTypeID = "NA";
                    newOrder.AcEInvoiceItemTaxTypeID_Document = string.Empty;
                }
                else
                {
                    newOrder.AcEInvoiceDocumentFlowID = "Ready to Submit";
                    newOrder.AcEInvoiceDocumentTypeID = "13";
                    newOrder.AcEInvoiceItemTaxTypeID_Document = "06";
                }
            }

            // The consolidation dates are filled only when e-invoicing is enabled; otherwise these
            // three fields are not assigned here.
            if (boolIsEnableEInvoiceMYS == true)
            {
                // AddMonths(1) handles the year rollover, so a December document gives the first
                // day of January of the next year.
                DateTime FirstDayOfNextMonth = new DateTime(Convert.ToDateTime(docHeader.DocumentDate.Date).AddMonths(1).Year, Convert.ToDateTime(docHeader.DocumentDate.Date).AddMonths(1).Month, 1);
                DateTime AccDocumentDate = Convert.ToDateTime(docHeader.DocumentDate.Date);
                DateTime EligibleSubmitDateFrom = Convert.ToDateTime(AccDocumentDate);
                // For a document dated mid-month in month M, the eligible window runs from the
                // document date to the 7th of month M+1.
                DateTime EligibleSubmitDateTo = new DateTime(FirstDayOfNextMonth.Year, FirstDayOfNextMonth.Month, 7);
                // The setting counts days from the first of the next month, hence the minus one. A
                // setting of 10 schedules the 10th of month M+1; a setting of 1 schedules the 1st.
                DateTime SchedleSubmitDateFrom = FirstDayOfNextMonth.AddDays(Convert.ToInt32(setCompanySystemSettingTable[0].EInvoiceMYSConsolidateByDaysAfterMonth) - 1);

                newOrder.ConsolidatedEInvoiceEligibleSubmitDateFrom = EligibleSubmitDateFrom;
                newOrder.ConsolidatedEInvoiceEligibleSubmitDateTo = EligibleSubmitDateTo;
                newOrder.ConsolidatedEInvoiceScheduledSubmitDate = SchedleSubmitDateFrom;
            }

            //*****
            //* According IsUseTransactionSupplierElement 
            //*****
            if (boolIsUseTransactionSupplierElement == false)
            {
                newOrder.EInvoiceRegName_Supplier = acSupplier.EInvoiceRegName;
                newOrder.EInvoiceRegTIN_Supplier = acSupplier.EInvoiceRegTIN;
                if (string.IsNullOrEmpty(newOrder.EInvoiceRegTIN_Supplier)) { newOrder.EInvoiceRegTIN_Supplier = "EI00000000010"; }  // ("General C2C RFND; Foreigner – Tourists RFND")
                newOrder.EInvoiceRegNumber_Supplier = acSupplier.EInvoiceRegNumber;

                newOrder.EInvoiceSupplierIsMalaysian = acSupplier.EInvoiceIsMalaysian;
                newOrder.EInvoiceSupplierRegType = acSupplier.EInvoiceRegType;
                // Only the registration-number field that matches the registration type is filled,
                // falling back to the general registration number when the specific one is blank.
                // An unrecognised type leaves all four specific fields unset.
                if (newOrder.EInvoiceSupplierRegType == "NRIC")
                {
                    newOrder.EInvoiceSupplierRegNumber_NRIC = acSupplier.EInvoiceRegNumber_NRIC;
                    if (string.IsNullOrEmpty(newOrder.EInvoiceSupplierRegNumber_NRIC)) { newOrder.EInvoiceSupplierRegNumber_NRIC = newOrder.EInvoiceRegNumber_Supplier; }
                }
                else if (newOrder.EInvoiceSupplierRegType == "BRN")
                {
                    newOrder.EInvoiceSupplierRegNumber_BRN = acSupplier.EInvoiceRegNumber_BRN;
                    if (string.IsNullOrEmpty(newOrder.EInvoiceSupplierRegNumber_BRN)) { newOrder.EInvoiceSupplierRegNumber_BRN = newOrder.EInvoiceRegNumber_Supplier; }
                }
                else if (newOrder.EInvoiceSupplierRegType == "PASSPORT")
                {
                    newOrder.EInvoiceSupplierRegNumber_PASSPORT = acSupplier.EInvoiceRegNumber_PASSPORT;
                    if (string.IsNullOrEmpty(newOrder.EInvoiceSupplierRegNumber_PASSPORT)) { newOrder.EInvoiceSupplierRegNumber_PASSPORT = newOrder.EInvoiceRegNumber_Supplier; }
                }
                else if (newOrder.EInvoiceSupplierRegType == "ARMY")
                {
                    newOrder.EInvoiceSupplierRegNumber_ARMY = acSupplier.EInvoiceRegNumber_ARMY;
                    if (string.IsNullOrEmpty(newOrder.EInvoiceSupplierRegNumber_ARMY)) { newOrder.EInvoiceSupplierRegNumber_ARMY = newOrder.EInvoiceRegNumber_Supplier; }
                }

                newOrder.EInvoiceRegSSTNumber_Supplier = acSupplier.EInvoiceRegSSTNumber;
                if (string.IsNullOrEmpty(newOrder.EInvoiceRegSSTNumber_Supplier)) { newOrder.EInvoiceRegSSTNumber_Supplier = "NA"; }  // If not register SST put as NA
                newOrder.EInvoiceRegTourismTaxRegNumber_Supplier = acSupplier.EInvoiceRegTourismTaxRegNumber;
                if (string.IsNullOrEmpty(newOrder.EInvoiceRegTourismTaxRegNumber_Supplier)) { newOrder.EInvoiceRegTourismTaxRegNumber_Supplier = "NA"; }
                newOrder.EInvoiceRegEmail_Supplier = acSupplier.EInvoiceRegEmail;
                if (string.IsNullOrEmpty(newOrder.EInvoiceRegEmail_Supplier)) { newOrder.EInvoiceRegEmail_Supplier = "NA"; }    // Mandatory field (if Null inject NA)

                newOrder.AcEInvoiceSupplierMSICID_Supplier = acSupplier.AcEInvoiceSupplierMSICID;
                if (string.IsNullOrEmpty(newOrder.AcEInvoiceSupplierMSICID_Supplier)) { newOrder.AcEInvoiceSupplierMSICID_Supplier = "00000"; }
                newOrder.EInvoiceRegBusinessActivityDescription_Supplier = acSupplier.EInvoiceRegBusinessActivityDescription;
                if (string.IsNullOrEmpty(newOrder.EInvoiceRegBusinessActivityDescription_Supplier)) { newOrder.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable"; }  // Mandatory so inject Not Applicable if null

                // Address lines have no placeholder, unlike the postal zone, city, state, country
                // and contact fields that follow.
                newOrder.EInvoiceAddressLine0_Supplier = acSupplier.EInvoiceAddressLine0;
                newOrder.EInvoiceAddressLine1_Supplier = acSupplier.EInvoiceAddressLine1;
                newOrder.EInvoiceAddressLine2_Supplier = acSupplier.EInvoiceAddressLine2;
                newOrder.EInvoiceAddressPostalZone_Supplier = acSupplier.EInvoiceAddressPostalZone;
                if (string.IsNullOrEmpty(newOrder.EInvoiceAddressPostalZone_Supplier)) { newOrder.EInvoiceAddressPostalZone_Supplier = "NA"; }
                newOrder.EInvoiceAddressCityName_Supplier = acSupplier.EInvoiceAddressCityName;
                if (string.IsNullOrEmpty(newOrder.EInvoiceAddressCityName_Supplier)) { newOrder.EInvoiceAddressCityName_Supplier = "NA"; }
                newOrder.AcEInvoiceAddressStateID_Supplier = acSupplier.AcEInvoiceAddressStateID;
                if (string.IsNullOrEmpty(newOrder.AcEInvoiceAddressStateID_Supplier)) { newOrder.AcEInvoiceAddressStateID_Supplier = "17"; }
                newOrder.AcEInvoiceAddressCountryID_Supplier = acSupplier.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(newOrder.AcEInvoiceAddressCountryID_Supplier)) { newOrder.AcEInvoiceAddressCountryID_Supplier = "MYS"; }
                newOrder.EInvoiceRegContactNumber_Supplier = acSupplier.EInvoiceRegContactNumber;
                if (string.IsNullOrEmpty(newOrder.EInvoiceRegContactNumber_Supplier)) { newOrder.EInvoiceRegContactNumber_Supplier = "NA"; }
            }
            else
            {
                //If have Data get From Request Object

                if (docHeader.EInvoiceRegName_Supplier != null) { newOrder.EInvoiceRegName_Supplier = docHeader.EInvoiceRegName_Supplier; } else { newOrder.EInvoiceRegName_Supplier = acSupplier.EInvoiceRegName; }

                // Override path. A request value replaces the master value whenever it is not
                // null, and an empty string counts as given. For example, an SST number of "" in
                // the request replaces the master value and then becomes "NA" through the blank
                // check.
                if (docHeader.EInvoiceRegTIN_Supplier != null) { newOrder.EInvoiceRegTIN_Supplier = docHeader.EInvoiceRegTIN_Supplier; } else { newOrder.EInvoiceRegTIN_Supplier = acSupplier.EInvoiceRegTIN; }
                if (string.IsNullOrEmpty(newOrder.EInvoiceRegTIN_Supplier)) { newOrder.EInvoiceRegTIN_Supplier = "EI00000000010"; }  // ("General C2C RFND; Foreigner – Tourists RFND")

                if (docHeader.EInvoiceRegNumber_Supplier != null) { newOrder.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier; } else { newOrder.EInvoiceRegNumber_Supplier = acSupplier.EInvoiceRegNumber; }

                if (docHeader.EInvoiceSupplierIsMalaysian != null) { newOrder.EInvoiceSupplierIsMalaysian = docHeader.EInvoiceSupplierIsMalaysian; } else { newOrder.EInvoiceSupplierIsMalaysian = acSupplier.EInvoiceIsMalaysian; }
                // Only this path defaults the Malaysian flag to "Y"; the master-data path copies
                // the supplier's value as it is.
                if (string.IsNullOrEmpty(newOrder.EInvoiceSupplierIsMalaysian)) { newOrder.EInvoiceSupplierIsMalaysian = "Y"; } // NA or Y or N only allow


                if (docHeader.EInvoiceSupplierRegType != null) { newOrder.EInvoiceSupplierRegType = docHeader.EInvoiceSupplierRegType; } else { newOrder.EInvoiceSupplierRegType = acSupplier.EInvoiceRegType; }
                // A blank registration type defaults to "NRIC", so the branch below always fills
                // at least one specific number field when the type was blank.
                if (string.IsNullOrEmpty(newOrder.EInvoiceSupplierRegType)) { newOrder.EInvoiceSupplierRegType = "NRIC"; }


                if (docHeader.EInvoiceRegNumber_Supplier != null) { newOrder.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier; } else { newOrder.EInvoiceRegNumber_Supplier = acSupplier.EInvoiceRegNumber; }

                // Unlike the master-data path, the specific registration field here always takes
                // the general registration number, never the supplier's own specific value.
                if (newOrder.EInvoiceSupplierRegType == "NRIC")
                {
                    newOrder.EInvoiceSupplierRegNumber_NRIC = newOrder.EInvoiceRegNumber_Supplier;
                }
                else if (newOrder.EInvoiceSupplierRegType == "BRN")
                {
                    newOrder.EInvoiceSupplierRegNumber_BRN = newOrder.EInvoiceRegNumber_Supplier;
                }
                else if (newOrder.EInvoiceSupplierRegType == "PASSPORT")
                {
                    newOrder.EInvoiceSupplierRegNumber_PASSPORT = newOrder.EInvoiceRegNumber_Supplier;
                }
                else if (newOrder.EInvoiceSupplierRegType == "ARMY")
                {
                    newOrder.EInvoiceSupplierRegNumber_ARMY = newOrder.EInvoiceRegNumber_Supplier;
                }

                if (docHeader.EInvoiceRegSSTNumber_Supplier != null) { newOrder.EInvoiceRegSSTNumber_Supplier = docHeader.EInvoiceRegSSTNumber_Supplier; } else { newOrder.EInvoiceRegSSTNumber_Supplier = acSupplier.EInvoiceRegSSTNumber; }
                if (string.IsNullOrEmpty(newOrder.EInvoiceRegSSTNumber_Supplier)) { newOrder.EInvoiceRegSSTNumber_Supplier = "NA"; }  // If not register SST put as NA

                if (docHeader.EInvoiceRegTourismTaxRegNumber_Supplier != null) { newOrder.EInvoiceRegTourismTaxRegNumber_Supplier = docHeader.EInvoiceRegTourismTaxRegNumber_Supplier; } else { newOrder.EInvoiceRegTourismTaxRegNumber_Supplier = acSupplier.EInvoiceRegTourismTaxRegNumber; }
                if (string.IsNullOrEmpty(newOrder.EInvoiceRegTourismTaxRegNumber_Supplier)) { newOrder.EInvoiceRegTourismTaxRegNumber_Supplier = "NA"; }  // Mandatory field, if null put as NA

                if (docHeader.EInvoiceRegEmail_Supplier != null) { newOrder.EInvoiceRegEmail_Supplier = docHeader.EInvoiceRegEmail_Supplier; } else { newOrder.EInvoiceRegEmail_Supplier = acSupplier.EInvoiceRegEmail; }
                if (string.IsNullOrEmpty(newOrder.EInvoiceRegEmail_Supplier)) { newOrder.EInvoiceRegEmail_Supplier = "NA"; }  // Mandatory field, if null put as NA

                if (docHeader.AcEInvoiceSupplierMSICID_Supplier != null) { newOrder.AcEInvoiceSupplierMSICID_Supplier = docHeader.AcEInvoiceSupplierMSICID_Supplier; } else { newOrder.AcEInvoiceSupplierMSICID_Supplier = acSupplier.AcEInvoiceSupplierMSICID; }
                if (string.IsNullOrEmpty(newOrder.AcEInvoiceSupplierMSICID_Supplier)) { newOrder.AcEInvoiceSupplierMSICID_Supplier = "00000"; }  // Mandatory field, if null put as 00000

                if (docHeader.EInvoiceRegBusinessActivityDescription_Supplier != null) { newOrder.EInvoiceRegBusinessActivityDescription_Supplier = docHeader.EInvoiceRegBusinessActivityDescription_Supplier; } else { newOrder.EInvoiceRegBusinessActivityDescription_Supplier = acSupplier.EInvoiceRegBusinessActivityDescription; }
                if (string.IsNullOrEmpty(newOrder.EInvoiceRegBusinessActivityDescription_Supplier)) { newOrder.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable"; }  // Mandatory so inject Not Applicable if null

                if (docHeader.EInvoiceAddressLine0_Supplier != null)
                {
                    newOrder.EInvoiceAddressLine0_Supplier = docHeader.EInvoiceAddressLine0_Supplier;
                    newOrder.EInvoiceAddressLine1_Supplier = docHeader.EInvoiceAddressLine1_Supplier;
                    newOrder.EInvoiceAddressLine2_Supplier = docHeader.EInvoiceAddressLine2_Supplier;

                }
                else
                {
                    newOrder.EInvoiceAddressLine0_Supplier = acSupplier.EInvoiceAddressLine0;
                    newOrder.EInvoiceAddressLine1_Supplier = acSupplier.EInvoiceAddressLine1;
                    newOrder.EInvoiceAddressLine2_Supplier = acSupplier.EInvoiceAddressLine2;
                }

                if (docHeader.EInvoiceAddressPostalZone_Supplier != null) { newOrder.EInvoiceAddressPostalZone_Supplier = docHeader.EInvoiceAddressPostalZone_Supplier; } else { newOrder.EInvoiceAddressPostalZone_Supplier = acSupplier.EInvoiceAddressPostalZone; }
                if (string.IsNullOrEmpty(newOrder.EInvoiceAddressPostalZone_Supplier)) { newOrder.EInvoiceAddressPostalZone_Supplier = "NA"; }  // Mandatory field, if null put as NA

                if (docHeader.EInvoiceAddressCityName_Supplier != null) { newOrder.EInvoiceAddressCityName_Supplier = docHeader.EInvoiceAddressCityName_Supplier; } else { newOrder.EInvoiceAddressCityName_Supplier = acSupplier.EInvoiceAddressCityName; }
                if (string.IsNullOrEmpty(newOrder.EInvoiceAddressCityName_Supplier)) { newOrder.EInvoiceAddressCityName_Supplier = "NA"; }  // Mandatory field, if null put as NA

                if (docHeader.AcEInvoiceAddressStateID_Supplier != null) { newOrder.AcEInvoiceAddressStateID_Supplier = docHeader.AcEInvoiceAddressStateID_Supplier; } else { newOrder.AcEInvoiceAddressStateID_Supplier = acSupplier.AcEInvoiceAddressStateID; }
                if (string.IsNullOrEmpty(newOrder.AcEInvoiceAddressStateID_Supplier)) { newOrder.AcEInvoiceAddressStateID_Supplier = "17"; }  // Mandatory field, if null put as 17 (16: Wilayah Persekutuan -Kuala Lumpur, 17: Wilayah Persekutuan- Putrajaya, 15: Labuan)

                if (docHeader.AcEInvoiceAddressCountryID_Supplier != null) { newOrder.AcEInvoiceAddressCountryID_Supplier = docHeader.AcEInvoiceAddressCountryID_Supplier; } else { newOrder.AcEInvoiceAddressCountryID_Supplier = acSupplier.AcEInvoiceAddressCountryID; }
                if (string.IsNullOrEmpty(newOrder.AcEInvoiceAddressCountryID_Supplier)) { newOrder.AcEInvoiceAddressCountryID_Supplier = "MYS"; }  // Mandatory field, if null put as MYS

                if (docHeader.EInvoiceRegContactNumber_Supplier != null) { newOrder.EInvoiceRegContactNumber_Supplier = docHeader.EInvoiceRegContactNumber_Supplier; } else { newOrder.EInvoiceRegContactNumber_Supplier = acSupplier.EInvoiceRegContactNumber; }
                if (string.IsNullOrEmpty(newOrder.EInvoiceRegContactNumber_Supplier)) { newOrder.EInvoiceRegContactNumber_Supplier = "NA"; }  // Mandatory field, if null put as NA

            }


            // AcCompany (Buyer)
            newOrder.EInvoiceRegName_Buyer = acCompany.EInvoiceRegName;
            // Buyer fields are copied from the company record with no placeholders, so any blank
            // value there is stored blank.
            newOrder.EInvoiceRegTIN_Buyer = acCompany.EInvoiceRegTIN;
            newOrder.EInvoiceRegNumber_Buyer = acCompany.EInvoiceRegNumber;

            newOrder.EInvoiceBuyerIsMalaysian = acCompany.EInvoiceIsMalaysian;
            newOrder.EInvoiceBuyerRegType = acCompany.EInvoiceRegType;
            newOrder.EInvoiceBuyerRegNumber_NRIC = acCompany.EInvoiceRegNumber_NRIC;
            newOrder.EInvoiceBuyerRegNumber_PASSPORT = acCompany.EInvoiceRegNumber_PASSPORT;
            newOrder.EInvoiceBuyerRegNumber_BRN = acCompany.EInvoiceRegNumber_BRN;
            newOrder.EInvoiceBuyerRegNumber_ARMY = acCompany.EInvoiceRegNumber_ARMY;

            newOrder.EInvoiceRegSSTNumber_Buyer = acCompany.EInvoiceRegSSTNumber;
            newOrder.EInvoiceRegEmail_Buyer = acCompany.EInvoiceRegEmail;

            newOrder.EInvoiceAddressLine0_Buyer = acCompany.EInvoiceAddressLine0;
            newOrder.EInvoiceAddressLine1_Buyer = acCompany.EInvoiceAddressLine1;
            newOrder.EInvoiceAddressLine2_Buyer = acCompany.EInvoiceAddressLine2;
            newOrder.EInvoiceAddressPostalZone_Buyer = acCompany.EInvoiceAddressPostalZone;
            newOrder.EInvoiceAddressCityName_Buyer = acCompany.EInvoiceAddressCityName;
            newOrder.AcEInvoiceAddressStateID_Buyer = acCompany.AcEInvoiceAddressStateID;
            newOrder.AcEInvoiceAddressCountryID_Buyer = acCompany.AcEInvoiceAddressCountryID;
            newOrder.EInvoiceRegContactNumber_Buyer = acCompany.EInvoiceRegContactNumber;

            var initEInvoice = objEInvoiceHelper.InitEInvoiceData(fAcCompanyID);
            // When the helper returns no e-invoice setup for the company, the version falls back
            // to "1.0".
            if (initEInvoice != null) { newOrder.EInvoiceVersion = initEInvoice.EInvoiceVersion; } else { newOrder.EInvoiceVersion = "1.0"; }


            // The e-invoice document number is the supplier's invoice number, not the internal
            // debit note ID.
            newOrder.EInvoiceDocumentNumber = newOrder.SupplierInvoiceNumber;
            newOrder.EInvoiceValidationUUID_Original = string.Empty;                      //  Leave blank
            newOrder.EInvoiceCancelReason = string.Empty;
            newOrder.EInvoiceDate = docHeader.DocumentDate.Date;
            // Combines the document date with the current time of day. A document dated on the 5th
            // and saved at 14:30 gets the 5th at 14:30.
            newOrder.EInvoiceDateTime = (docHeader.DocumentDate.Date).Add(DateTime.Now.TimeOfDay);

            newOrder.EInvoiceIssuerDigitalSignature = string.Empty;                 //  Leave blank
            // Matches the header currency, which also comes from this supplier, and the rate is
            // fixed at 1 like CurrencyRate.
            newOrder.AcEInvoiceCurrencyID = acSupplier.AcCurrencyID;
            newOrder.EInvoiceCurrencyRate = 1;
            newOrder.AcEInvoiceBillingFrequencyID = (String)null;
            newOrder.EInvoiceBillingPeriodStartDate = (DateTime?)null;
            newOrder.EInvoiceBillingPeriodEndDate = (DateTime?)null;
            // Every flow branch above already assigns this field; the coalesce only guarantees it
            // is never null.
            newOrder.AcEInvoiceItemTaxTypeID_Document = newOrder.AcEInvoiceItemTaxTypeID_Document ?? string.Empty;   // 01 Sales Tax, 02 Service Tax, 03 Tourism Tax, 04 SST, 05 HighTech Tax, E Not Applicable
            newOrder.EInvoiceDocumentTaxAmountPerTaxType = 0;
            newOrder.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0;
            newOrder.EInvoiceDocumentTaxExemptionDetails = (String)null;
            newOrder.EInvoiceDocumentAmountExemptedFromTax = 0;
            newOrder.EInvoiceTotalFeeChargeAmount = 0;

            // E-invoice totals are rebuilt from the header. With GST and document discount both 0,
            // the amounts excluding and including tax both equal the item total, and only the
            // payable amount adds the cent balance: 150 and 150, then 150.02 payable.
            newOrder.EInvoiceRoundingAmount = newOrder.DocumentLocalCentBalance;
            newOrder.EInvoiceTotalTaxAmount = newOrder.DocumentItemGSTAmount;
            newOrder.EInvoiceTotalNetAmount = newOrder.DocumentItemTotalPriceWithoutGST;
            newOrder.EInvoiceTotalExcludingTax = newOrder.DocumentItemTotalPriceWithoutGST - newOrder.DocumentDiscountAmount;
            newOrder.EInvoiceTotalIncludingTax = newOrder.EInvoiceTotalExcludingTax + newOrder.DocumentItemGSTAmount;
            newOrder.EInvoiceTotalPayableAmount = newOrder.DocumentFinalAmount;

            // Payment, prepayment and billing reference data are not sent through this endpoint,
            // so they are cleared or zeroed.
            newOrder.AcEInvoicePaymentModeID = (String)null;
            newOrder.EInvoiceSupplierBankAccountNumber = (String)null;
            newOrder.EInvoicePaymentTerms = (String)null;
            newOrder.EInvoicePrePaymentAmount = 0;
            newOrder.EInvoicePrePaymentDate = (DateTime?)null;
            newOrder.EInvoicePrePaymentDateTime = (DateTime?)null;
            newOrder.EInvoicePrePaymentReferenceNumber = (String)null;
            newOrder.EInvoiceBillReferenceNumber = (String)null;

            // No separate shipping recipient: the flags mark billing as the shipping address and
            // all recipient fields stay null.
            newOrder.EInvoiceIsShippingRecipientApplicable = "N";
            newOrder.EInvoiceIsBillingSameAsShipping = "Y";
            newOrder.EInvoiceShippingRecipientName = (String)null;

            newOrder.EInvoiceShippingRecipientAddressLine0 = (String)null;
            newOrder.EInvoiceShippingRecipientAddressLine1 = (String)null;
            newOrder.EInvoiceShippingRecipientAddressLine2 = (String)null;
            newOrder.EInvoiceShippingRecipientAddressPostalZone = (String)null;
            newOrder.EInvoiceShippingRecipientAddressCityName = (String)null;
            newOrder.AcEInvoiceAddressStateID_ShippingRecipient = (String)null;
            newOrder.AcEInvoiceAddressCountryID_ShippingRecipient = (String)null;

            newOrder.EInvoiceShippingRecipientTIN = (String)null;
            newOrder.EInvoiceShippingRecipientRegNumber = (String)null;
            newOrder.EInvoiceShippingRecipientIsMalaysian = "Y";
            newOrder.EInvoiceShippingRecipientRegType = "BRN";
            newOrder.EInvoiceShippingRecipientRegNumber_NRIC = (String)null;
            newOrder.EInvoiceShippingRecipientRegNumber_PASSPORT = (String)null;
            newOrder.EInvoiceShippingRecipientRegNumber_BRN = (String)null;
            newOrder.EInvoiceShippingRecipientRegNumber_ARMY = (String)null;

            newOrder.EInvoiceCustomsFormReferenceNumber = (String)null;
            newOrder.EInvoiceIncoterms = (String)null;
            newOrder.EInvoiceFreeTradeAgreement = (String)null;
            newOrder.EInvoiceAuthorisationNumberForCertifiedExporter = (String)null;
            newOrder.EInvoiceCustomsFormNo2ReferenceNumber = (String)null;

            // Additional discounts, fees and other charges are turned off for documents created
            // here.
            newOrder.EInvoiceAdditionalDiscountAmount = 0;
            newOrder.EInvoiceAdditionalFeeAmount = 0;
            newOrder.EInvoiceOtherChargesIsEnabled = "N";
            newOrder.EInvoiceOtherChargesAmount = 0;
            newOrder.EInvoiceOtherChargesReason = (String)null;

    		//Create Detail Record
            foreach (AcSupDebitNoteDSimple detRow in docDetails)
            {
                    List<Acvw_AcStockCompany> acsWHCompany = new List<Acvw_AcStockCompany>();
                    // A line with both stock ID and UOM empty skips the lookup and gets an empty
                    // placeholder record. Its null account fields make the account choice below
                    // fall back to the company defaults, and its null e-invoice codes let the
                    // request values or defaults apply.
                    if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    var setTrans = new Acvw_AcStockCompany();
                    acsWHCompany.Add(setTrans);
                }
                else{
                    var paramAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                    var paramAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);
                    // The stock must exist for this company with this exact UOM; a valid stock ID
                    // with an unknown UOM gives no rows.
                    acsWHCompany = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, StockIsSerialNumber, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { paramAcCompanyID, paramAcStockID, paramAcStockUOMID });
                }

                    // An empty result records a failure. The Validate call that follows throws at
                    // once, so the [0] reads further down run only when a row exists, and only the
                    // first unknown stock line is reported.
                    if (acsWHCompany.Count == 0)
                    {
                        valid.RuleFor(r => r).Custom((r, context) =>
                        {
                            var parentName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            string strValdiationResult = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            var validationFailure = new ValidationFailure(parentName, strValdiationResult, docHeader.AcSupDebitNoteMID, "RecordNotExists");
                            context.AddFailure(validationFailure);
                        });
                    }

                            // This validates all rules added so far. Earlier rules were added only
                            // on failure and would already have thrown, so this throws only for
                            // the rule just added for this line.
                            results = valid.Validate(request.SupplierDebitNote);
                            if (!results.IsValid)
                            {
                                throw results.ToException();
                            }

                            AcSupDebitNoteD newOrderDetailsRow = new SelreVik.ServiceModel.Types.SupplierDebitNote.AcSupDebitNoteD();
                            // Each detail row gets a new GUID key, while its link to the header is
                            // the debit note ID.
                            newOrderDetailsRow.AcSupDebitNoteDID = System.Guid.NewGuid().ToString();
                            newOrderDetailsRow.AcSupDebitNoteMID = docHeader.AcSupDebitNoteMID;
                            newOrderDetailsRow.ItemNo = detRow.ItemNo;
                            // The display order is taken from the request's ItemNo, and the
                            // response is read back sorted by ItemNo.
                            newOrderDetailsRow.ItemDisplaySeq = detRow.ItemNo;
                            newOrderDetailsRow.AcCompanyID = fAcCompanyID;
                            newOrderDetailsRow.AcStockID = detRow.AcStockID;
                            newOrderDetailsRow.AcLocationID = docHeader.AcLocationID;
                            newOrderDetailsRow.AcStockUOMID = detRow.AcStockUOMID;
                            newOrderDetailsRow.ItemUnitPrice = detRow.ItemUnitPrice;
                            newOrderDetailsRow.ItemQuantity = detRow.ItemQuantity;
                            newOrderDetailsRow.ItemGrossTotal = detRow.ItemGrossTotal;
                            newOrderDetailsRow.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                            newOrderDetailsRow.ItemDiscountAmount = detRow.ItemDiscountAmount;
                            newOrderDetailsRow.ItemTotalPrice = detRow.ItemTotalPrice;
                            newOrderDetailsRow.ItemCurrencyRate = 1;
                            newOrderDetailsRow.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                            newOrderDetailsRow.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                            newOrderDetailsRow.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                            newOrderDetailsRow.ItemRemark1 = detRow.ItemRemark1;
                            newOrderDetailsRow.ItemRemark2 = "";
                            newOrderDetailsRow.MatchIsActive = "N";
                            newOrderDetailsRow.MatchType = "";
                            newOrderDetailsRow.MatchDocumentNo = "";
                            newOrderDetailsRow.MatchItemNo = 0;
                            newOrderDetailsRow.CreateBy = strPCName;
                            newOrderDetailsRow.CreateDate = System.DateTime.Now;
                            newOrderDetailsRow.EditBy = strPCName;
                            newOrderDetailsRow.EditDate = System.DateTime.Now;
                            newOrderDetailsRow.Stamp = 0;
                            newOrderDetailsRow.AcTaxID = "";
                            // Marked GST-inclusive at 0 percent, so the inclusive and exclusive
                            // unit prices and totals below are identical.
                            newOrderDetailsRow.ItemIsGSTInclusive = "Y";
                            newOrderDetailsRow.ItemIsCapitalGoods = "N";
                            newOrderDetailsRow.ItemGSTPercent = 0M;
                            newOrderDetailsRow.ItemUnitPriceInput = detRow.ItemUnitPrice;
                            newOrderDetailsRow.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                            newOrderDetailsRow.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                            newOrderDetailsRow.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                            newOrderDetailsRow.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                            newOrderDetailsRow.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                            newOrderDetailsRow.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                            newOrderDetailsRow.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                            newOrderDetailsRow.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                            newOrderDetailsRow.ItemGSTAmount = 0M;
                            newOrderDetailsRow.ItemLocalGSTAmount = 0M;
                            newOrderDetailsRow.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                            newOrderDetailsRow.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                            newOrderDetailsRow.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                            newOrderDetailsRow.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                            newOrderDetailsRow.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                            newOrderDetailsRow.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                            //*****
                            //* Special Treatment on Item
                            //*****
                            if (detRow.ItemQuantity < 0)
                            {
                                if (!string.IsNullOrEmpty(acsWHCompany[0].AccountNoSalesReturn))
                                {
                                    newOrderDetailsRow.AccountNoItem = acsWHCompany[0].AccountNoSalesReturn;
                                }
                                else
                                {
                                    newOrderDetailsRow.AccountNoItem = setCompanySystemSettingTable[0].AccountNoSalesReturn;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(acsWHCompany[0].AccountNoSales))
                                {
                                    newOrderDetailsRow.AccountNoItem = acsWHCompany[0].AccountNoSales;
                                }
                                else
                                {
                                    newOrderDetailsRow.AccountNoItem = setCompanySystemSettingTable[0].AccountNoSales;
                                }
                            }

                            // The GST, department and job accounts always come from the company
                            // settings, never from the stock.
                            newOrderDetailsRow.AccountNoGST = setCompanySystemSettingTable[0].AccountNoGSTOutputControl;
                            newOrderDetailsRow.AcAccountDepartmentID = setCompanySystemSettingTable[0].AcAccountDepartmentID;
                            newOrderDetailsRow.AcAccountJobID = setCompanySystemSettingTable[0].AcAccountJobID;

                            newOrderDetailsRow.AcTariffID = "";
                            newOrderDetailsRow.StockBarcode = acsWHCompany[0].StockBarcode;
                            newOrderDetailsRow.ItemRemark3 = "";

                            //*****
                            //* Additional EInvoice
                            //*****
                            newOrderDetailsRow.EInvoiceItemDescription = detRow.ItemRemark1.Length <= 300 ? detRow.ItemRemark1 : detRow.ItemRemark1.Substring(0, 300);       // Mandatory
                            newOrderDetailsRow.EInvoiceItemUnitPrice = newOrderDetailsRow.ItemUnitPriceWithoutGST;                      // Mandatory
                            newOrderDetailsRow.EInvoiceItemTaxRate = 0;           // Mandatory
                            newOrderDetailsRow.EInvoiceItemTaxAmount = 0;         // Mandatory
                            newOrderDetailsRow.EInvoiceItemSubTotal = newOrderDetailsRow.ItemGrossTotalWithoutGST;    // Mandatory
                            newOrderDetailsRow.EInvoiceItemTotalExcludingTax = newOrderDetailsRow.ItemTotalPriceWithoutGST;  // Mandatory
                            newOrderDetailsRow.EInvoiceItemQuantity = detRow.ItemQuantity;                  // Mandatory
                            // AcStockUOMID must not be null here. The measurement is capped at 5
                            // characters, so "CARTON" becomes "CARTO".
                            newOrderDetailsRow.EInvoiceItemMeasurement = (detRow.AcStockUOMID).Length <= 5 ? detRow.AcStockUOMID : (detRow.AcStockUOMID).Substring(0,5);       // Mandatory (Max 5 chars only)
                            newOrderDetailsRow.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;             


                            // Priority order: the stock view's code when not null, then the
                            // request line's code, then the fixed default. For blank-stock lines
                            // the placeholder has nulls, so the request value or the default
                            // applies.
                            newOrderDetailsRow.AcEInvoiceItemTaxTypeID = acsWHCompany?.FirstOrDefault()?.AcEInvoiceItemTaxTypeID ?? detRow?.AcEInvoiceItemTaxTypeID ?? "06";
                            newOrderDetailsRow.AcEInvoiceItemClassificationID = acsWHCompany?.FirstOrDefault()?.AcEInvoiceItemClassificationID ?? detRow?.AcEInvoiceItemClassificationID ?? "022";



                    newOrderDetails.Add(newOrderDetailsRow);
    		}


            // The header and all detail rows are saved in one transaction, so either the whole
            // document is stored or none of it is.
            using (var trans = Db.OpenTransaction())
            {
                try
                {
                    // OrmLite Save inserts or updates by primary key; the duplicate check above
                    // means the header is new at this point.
                    Db.Save(newOrder);

                    foreach (AcSupDebitNoteD newOrderDetailsRow in newOrderDetails)
                    {
                        Db.Save(newOrderDetailsRow);
                    }
    				trans.Commit();
                }
                catch (Exception ex)
                {
                    // After the rollback, the database error is wrapped as a "DocumentSaving"
                    // failure. Because the rule always adds a failure, the Validate call below
                    // always throws.
                    trans.Rollback();
                    valid.RuleFor(r => r).Custom((r, context) =>
                    {
                        var parentName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        // The message puts the document number first, then a blank line, then the
                        // exception text.
                        string strValdiationResult = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupDebitNoteMID, Environment.NewLine, ex.Message);
                        var validationFailure = new ValidationFailure(parentName, strValdiationResult, docHeader.AcSupDebitNoteMID, "DocumentSaving");
                        context.AddFailure(validationFailure);
                    });

                    results = valid.Validate(request.SupplierDebitNote);
                    if (!results.IsValid)
                    {
                        throw results.ToException();
                    }
                }
            }

            // Posting starts only after the commit and runs outside the transaction, so if a step
            // fails the saved document remains and the later steps do not run. strPostingSteps
            // holds the current step so the error message can name it.
            string strPostingSteps = "";
            try
            {
                // Posting State
                strPostingSteps = "Posting State";
                var sqlPostSQLStau = Db.CreateCommand();
                // The first procedure is called with 'RESET' before the statement, GST, account,
                // e-invoice and stock procedures run, in that fixed order.
                sqlPostSQLStau.CommandText = "EXEC dbo.pfPostSupDebitNotePostingState @DocumentNumber, 'RESET'";
                sqlPostSQLStau.CommandType = CommandType.Text;
                sqlPostSQLStau.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupDebitNoteMID));
                sqlPostSQLStau.ExecNonQuery();

                // Posting Statement
                strPostingSteps = "Posting Statement";
                var sqlPostSQL = Db.CreateCommand();
                sqlPostSQL.CommandText = "EXEC dbo.pfPostSupDebitNoteToStatement @DocumentNumber";
                sqlPostSQL.CommandType = CommandType.Text;
                sqlPostSQL.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupDebitNoteMID));
                sqlPostSQL.ExecNonQuery();

                // Posting GST
                strPostingSteps = "Posting GST";
                var sqlPostGST = Db.CreateCommand();
                sqlPostGST.CommandText = "EXEC dbo.pfPostSupDebitNoteGST @DocumentNumber";
                sqlPostGST.CommandType = CommandType.Text;
                sqlPostGST.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupDebitNoteMID));
                sqlPostGST.ExecNonQuery();

                // Posting Account
                strPostingSteps = "Posting Account";
                var sqlPostAC= Db.CreateCommand();
                sqlPostAC.CommandText = "EXEC dbo.pfPostSupDebitNoteAccount @DocumentNumber";
                sqlPostAC.CommandType = CommandType.Text;
                sqlPostAC.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupDebitNoteMID));
                sqlPostAC.ExecNonQuery();

                // Posting EInvoice
                strPostingSteps = "Posting EInvoice";
                var sqlPostEInvoice = Db.CreateCommand();
                sqlPostEInvoice.CommandText = "EXEC dbo.pfPostSupDebitNoteEInvoice @DocumentNumber";
                sqlPostEInvoice.CommandType = CommandType.Text;
                sqlPostEInvoice.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupDebitNoteMID));
                sqlPostEInvoice.ExecuteNonQuery();

                // Posting Stock
                strPostingSteps = "Posting Stock";
                var sqlPostStock = Db.CreateCommand();
                sqlPostStock.CommandText = "EXEC dbo.pfPostSupDebitNoteStock @DocumentNumber";
                sqlPostStock.CommandType = CommandType.Text;
                sqlPostStock.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupDebitNoteMID));
                sqlPostStock.ExecNonQuery();

            }
            catch (Exception ex)
            {
                // A posting error is reported like the save error, but under "DocumentPosting" and
                // with the name of the failed step.
                valid.RuleFor(r => r).Custom((r, context) =>
                {
                    var parentName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string strValdiationResult = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupDebitNoteMID, Environment.NewLine, ex.Message);
                    var validationFailure = new ValidationFailure(parentName, strValdiationResult, docHeader.AcSupDebitNoteMID, "DocumentPosting");
                    context.AddFailure(validationFailure);
                });

                results = valid.Validate(request.SupplierDebitNote);
                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }

            var setPurchaseOrderMSimple = new SupplierDebitNoteSimple();
            // The response is read back from the database, not built from the in-memory entities,
            // so it shows the stored values after posting.
            setPurchaseOrderMSimple.DocumentHeader = Db.Single<AcSupDebitNoteMSimple>(x => x.AcSupDebitNoteMID == docHeader.AcSupDebitNoteMID);
            // Detail rows are returned sorted by ItemNo, the same value stored as ItemDisplaySeq.
            setPurchaseOrderMSimple.DocumentDetails = Db.Select<AcSupDebitNoteDSimple>(o => o.AcSupDebitNoteMID == docHeader.AcSupDebitNoteMID).OrderBy(p => p.ItemNo).ToList();

            return new CreateSupplierDebitNoteSimpleResponse {SupplierDebitNote = setPurchaseOrderMSimple};

    	}
    }
}
