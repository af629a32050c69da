/*
 * Creates a foreign-currency supplier invoice from one request and returns the stored copy. Post
 * first checks the request's shape. It then runs existence and duplicate lookups, and each problem
 * they find becomes a Custom rule on one shared validator. Next it builds the header entity with
 * totals, zero tax and e-invoice fields, and builds one line entity per request line, validating
 * each line before it is built. Header and lines are saved in one transaction, and a fixed series
 * of posting procedures then runs against the committed invoice. Every failure, including save and
 * posting errors, is reported by adding a rule to the shared validator and throwing its result.
 */
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStack.OrmLite;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.Types.SupplierInvoice;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;
using SmartAccLibrary;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack rejects any call to this service that has no authenticated session, before Post
    /// runs.
    /// </summary>
    [Authenticate]
    public class SupplierInvoicesSimple_Currency_Currency_Service : Service
    {
        private const int PageCount = 20;

        /// <summary>
        /// The session must also hold this permission. Post takes the create request and answers
        /// with the invoice read back from the database, but only after saving and posting succeed.
        /// Every failure instead leaves the method as a thrown validation exception.
        /// </summary>
        [RequiredPermission("SupplierInvoice-Transaction.ADD")]
        public object Post(CreateSupplierInvoiceSimple_Currency request)
        {
            // Allows up to 600 seconds per command, because the posting procedures below run on
            // the same connection.
            Db.SetCommandTimeout(600);

            // The request is mapped to the currency DTO types first. The record actually saved is
            // built field by field into objDocHeader and objDocDetails.
            var docHeader = request.SupplierInvoice.DocumentHeader.ConvertTo<AcSupInvoiceMSimple_Currency>();
            // The header totals are summed from this list, and the loop saves one line per
            // element. If an empty list gets past the general validator, every summed total is
            // zero and the invoice is saved with no lines.
            var docDetails = request.SupplierInvoice.DocumentDetails.ConvertTo<List<AcSupInvoiceDSimple_Currency>>();

            // This is the entity that is actually saved as the header. Its fields are set in two
            // passes: accounts and totals first, then the e-invoice region, which reads some of
            // the totals set in the first pass.
            var objDocHeader = new AcSupInvoiceM();
            // Lines are added inside the loop only after a line's checks pass, so this list never
            // holds a line from a request that is rejected.
            var objDocDetails = new List<AcSupInvoiceD>();

            // ------------------- Start of General Validation -------------------
            var generalValidator = new SupplierInvoiceSimple_Currency_Add_Validator();
            ValidationResult generalValidationResult = new ValidationResult();
            // The same variable is reused for every later validation pass, including those in the
            // save and posting error handlers.
            generalValidationResult = generalValidator.Validate(request.SupplierInvoice);

            if (!generalValidationResult.IsValid)
            {
                // Fails on the request's shape before any database lookup runs.
                throw generalValidationResult.ToException();
            }
            // -------------------- End of General Validation --------------------

            // ------------------- Start of Custom Validation -------------------
            var myValidator = new SupplierInvoiceSimpleValidator_Currency();

            // myValidator starts with no rules. Each lookup below that finds a problem adds a
            // Custom rule whose closure already carries the message. Validating the invoice later
            // simply reports every rule added so far. None of these lookups throws on its own, so
            // all four run and their failures are reported together in one exception.
            using (var dbCmd1 = Db.CreateCommand())
            {
                // A non-null scalar means the invoice number is already taken.
                dbCmd1.CommandText = @"SELECT 1 As Record FROM AcSupInvoiceM WHERE AcSupInvoiceMID = @AcSupInvoiceMID";
                dbCmd1.CommandType = System.Data.CommandType.Text;
                // The key is bound as a typed string parameter, not pasted into the SQL text.
                dbCmd1.Parameters.Add(Db.CreateParam("AcSupInvoiceMID", docHeader.AcSupInvoiceMID, typeof(String)));

                // ExecuteScalar gives null when no row matches. The query selects the constant 1,
                // so any matching row yields a non-null value.
                if (dbCmd1.ExecuteScalar() != null)
                {
                    // The rule ignores the object it is given and always adds its failure. Adding
                    // the rule is therefore enough to make the later validation fail.
                    myValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        // Failures are filed under the name IsExists, built on the validator's
                        // root property chain, not under a real property of the invoice.
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        String errorMsg = String.Format(@"Record already exists. Invoice Number: {0}", docHeader.AcSupInvoiceMID);
                        // The invoice key goes in as the attempted value and RecordExists as the
                        // error code. A client can therefore tell a duplicate from a missing
                        // record by its code rather than by the message text.
                        var validationFailure = new ValidationFailure(propName, errorMsg, docHeader.AcSupInvoiceMID, @"RecordExists");
                        context.AddFailure(validationFailure);
                    });
                }
            }

            using (var dbCmd1 = Db.CreateCommand())
            {
                // The same supplier may not send the same invoice number twice, even under a
                // different AcSupInvoiceMID.
                dbCmd1.CommandText = @"SELECT 1 As Record FROM AcSupInvoiceM WHERE AcSupplierID = @AcSupplierID AND SupplierInvoiceNumber = @SupplierInvoiceNumber";
                dbCmd1.CommandType = System.Data.CommandType.Text;
                dbCmd1.Parameters.Add(Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(String)));
                dbCmd1.Parameters.Add(Db.CreateParam("SupplierInvoiceNumber", docHeader.SupplierInvoiceNumber, typeof(String)));

                if (dbCmd1.ExecuteScalar() != null)
                {
                    myValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        // The message names the supplier and its invoice number. The attempted
                        // value stays AcSupInvoiceMID, as in every failure this method reports.
                        String errorMsg = String.Format(@"Record already exists. Supplier ID: {0}; Invoice Number: {1}", docHeader.AcSupplierID, docHeader.SupplierInvoiceNumber);
                        var validationFailure = new ValidationFailure(propName, errorMsg, docHeader.AcSupInvoiceMID, @"RecordExists");
                        context.AddFailure(validationFailure);
                    });
                }
            }

            using (var dbCmd1 = Db.CreateCommand())
            {
                dbCmd1.CommandText = @"SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
                dbCmd1.CommandType = System.Data.CommandType.Text;
                dbCmd1.Parameters.Add(Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(String)));

                // Location and supplier are required to exist. The lookups below index [0] on
                // their results and rely on this.
                if (dbCmd1.ExecuteScalar() == null)
                {
                    myValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        String errorMsg = String.Format(@"Location not exists. Location ID: {0}", docHeader.AcLocationID);
                        // RecordNotExists marks a required record that is absent, the opposite
                        // case from RecordExists above. The stock and match-document failures
                        // further down use the same code.
                        var validationFailure = new ValidationFailure(propName, errorMsg, docHeader.AcSupInvoiceMID, @"RecordNotExists");
                        context.AddFailure(validationFailure);
                    });
                }
            }

            using (var dbCmd1 = Db.CreateCommand())
            {
                dbCmd1.CommandText = @"SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
                dbCmd1.CommandType = System.Data.CommandType.Text;
                dbCmd1.Parameters.Add(Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(String)));

                // The supplier must exist, both for the vwSupplier[0] read and for the supplier
                // master that is read through the e-invoice helper.
                if (dbCmd1.ExecuteScalar() == null)
                {
                    myValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        String errorMsg = String.Format(@"Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                        var validationFailure = new ValidationFailure(propName, errorMsg, docHeader.AcSupInvoiceMID, @"RecordNotExists");
                        context.AddFailure(validationFailure);
                    });
                }
            }

            // Runs only the rules added above. When no lookup found a problem, the validator has
            // no rules and this passes.
            generalValidationResult = myValidator.Validate(request.SupplierInvoice);

            // Throws with every failure found above. Past this point the location and supplier are
            // taken to exist, and the [0] lookups rely on that.
            if (!generalValidationResult.IsValid)
            {
                throw generalValidationResult.ToException();
            }
            // -------------------- End of Custom Validation --------------------

            // Get Extra Fields For Save
            var intLocationForeignKey = Db.Scalar<String>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new { AcLocationID = docHeader.AcLocationID });
            // The same fixed user name is written to CreateBy and EditBy on the header and on
            // every line.
            var strCreateBy = @"WEB API";

            List<AcCompanySystemSetting> vwCompanySystemSetting = new List<AcCompanySystemSetting>();
            // Indexed with [0] throughout, so the company must have a system setting row. Without
            // one, the first access throws.
            vwCompanySystemSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoGSTInputControl, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, EInvoiceMYSConsolidateByDaysAfterMonth FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID",
                new { AcCompanyID = intLocationForeignKey });

            List<AcSupplier> vwSupplier = new List<AcSupplier>();
            // Only AcTermID is used from this row, and it is copied to the header. The supplier
            // was confirmed to exist above, so [0] finds a row.
            vwSupplier = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID",
                new { AcSupplierID = docHeader.AcSupplierID });

            // Calculate Totals                                       
            objDocHeader.AcAccountDepartmentID = vwCompanySystemSetting[0].AcAccountDepartmentID;
            // The department, the job and the header's discount, tax and trade accounts all come
            // from the one company setting row. The request cannot choose any of them.
            objDocHeader.AcAccountJobID = vwCompanySystemSetting[0].AcAccountJobID;
            objDocHeader.AcCompanyID = intLocationForeignKey;
            objDocHeader.AccountNoDiscount = vwCompanySystemSetting[0].AccountNoSalesDiscount;
            objDocHeader.AccountNoTax = vwCompanySystemSetting[0].AccountNoSalesTax;
            objDocHeader.AccountNoTrade = vwCompanySystemSetting[0].AccountNoTradeDebtorControl;
            // The request's key becomes the header key. The same value is used for each line's
            // AcSupInvoiceMID, the e-invoice document number, every posting procedure and the
            // final read-back.
            objDocHeader.AcSupInvoiceMID = docHeader.AcSupInvoiceMID;
            objDocHeader.AcSupplierID = docHeader.AcSupplierID;
            objDocHeader.AcLocationID = docHeader.AcLocationID;
            objDocHeader.SupplierInvoiceNumber = docHeader.SupplierInvoiceNumber;
            // The payment term comes from the supplier master, not from the request.
            objDocHeader.AcTermID = vwSupplier[0].AcTermID;
            objDocHeader.CreateBy = strCreateBy;
            // Uses server local time. EditDate is read from the clock separately, so the two
            // values can differ slightly.
            objDocHeader.CreateDate = System.DateTime.Now;
            objDocHeader.AccountNoGSTForDiscount = vwCompanySystemSetting[0].AccountNoGSTInputControl;
            // .Date drops any time part the request sent. GSTDocumentDate, DocumentDate and
            // EInvoiceDate therefore hold the same midnight value.
            objDocHeader.GSTDocumentDate = docHeader.DocumentDate.Date;

            // Every invoice created through this endpoint carries the fixed purchase group SYSTEM.
            objDocHeader.AcPurchaseGroupMID = "SYSTEM";
            objDocHeader.AcCurrencyID = docHeader.AcCurrencyID;
            // The rate is copied to the header and to each line's ItemCurrencyRate. Apart from the
            // cent balance, no local amount is computed from it; the local amounts come from the
            // request lines as sent.
            objDocHeader.CurrencyRate = docHeader.CurrencyRate;
            // Each total is summed independently from its own column of the request lines. For
            // example, lines with gross 100 and 50, discounts 10 and 0 and totals 90 and 50 give a
            // gross total of 150, a discount total of 10 and a total price of 140.
            objDocHeader.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            objDocHeader.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            objDocHeader.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            // There is no document-level discount here, so the net amount equals the summed line
            // totals.
            objDocHeader.DocumentNetAmount = objDocHeader.DocumentItemTotalPrice;
            // With a net amount of 140.00 and a cent balance of -0.02, the final amount set below
            // is 139.98.
            objDocHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
            // The cent balance is a rounding adjustment supplied by the caller and added on top of
            // the net amount.
            objDocHeader.DocumentFinalAmount = objDocHeader.DocumentNetAmount + objDocHeader.DocumentCentBalance;
            objDocHeader.DocumentDate = docHeader.DocumentDate.Date;
            // The document-level discount is fixed at zero with an empty type. This is what lets
            // the net amount equal the summed line totals above.
            objDocHeader.DocumentDiscountAmount = 0.0m;
            objDocHeader.DocumentDiscountType = "";
            // With all tax switched off, each WithGST and WithoutGST pair on the header holds the
            // same figure.
            objDocHeader.DocumentItemDiscountAmountWithGST = objDocHeader.DocumentItemDiscountTotal;
            objDocHeader.DocumentItemDiscountAmountWithoutGST = objDocHeader.DocumentItemDiscountTotal;
            objDocHeader.DocumentItemGrossTotalWithGST = objDocHeader.DocumentItemGrossTotal;
            objDocHeader.DocumentItemGrossTotalWithoutGST = objDocHeader.DocumentItemGrossTotal;
            objDocHeader.DocumentItemGSTAmount = 0.0m;
            objDocHeader.DocumentItemLocalGSTAmount = 0.0m;
            objDocHeader.DocumentItemTotalPriceWithGST = objDocHeader.DocumentItemTotalPrice;
            objDocHeader.DocumentItemTotalPriceWithoutGST = objDocHeader.DocumentItemTotalPrice;
            // The local (converted) totals are summed from each line's own local amounts and are
            // not recomputed from the rate. They therefore match the lines exactly, even if each
            // line was rounded separately.
            objDocHeader.DocumentLocalItemDiscountTotalWithGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            objDocHeader.DocumentLocalItemDiscountTotalWithoutGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            objDocHeader.DocumentLocalItemGrossTotal = docDetails.Sum(item => item.ItemLocalGrossTotal);
            objDocHeader.DocumentLocalItemGrossTotalWithGST = objDocHeader.DocumentLocalItemGrossTotal;
            objDocHeader.DocumentLocalItemGrossTotalWithoutGST = objDocHeader.DocumentLocalItemGrossTotal;
            objDocHeader.DocumentLocalItemTotalPrice = docDetails.Sum(item => item.ItemLocalTotalPrice);
            // This is the same sum as DocumentLocalItemTotalPrice above. Lines with local totals
            // of 400.50 and 222.84 give 623.34 for both. With a local cent balance of 0.13, the
            // local final amount becomes 623.47.
            objDocHeader.DocumentLocalNetAmount = docDetails.Sum(item => item.ItemLocalTotalPrice);
            // Only the cent balance is converted here. For example, 0.03 × 4.4567 = 0.133701,
            // which rounds to 0.13. A true midpoint such as 0.125 becomes 0.13 with AwayFromZero,
            // where the default banker's rounding would give 0.12.
            objDocHeader.DocumentLocalCentBalance = Math.Round(docHeader.DocumentCentBalance * docHeader.CurrencyRate, 2, MidpointRounding.AwayFromZero);
            objDocHeader.DocumentLocalDiscountAmount = 0.0m;
            // The local final amount is built the same way as the foreign one: net plus cent
            // balance.
            objDocHeader.DocumentLocalFinalAmount = objDocHeader.DocumentLocalNetAmount + objDocHeader.DocumentLocalCentBalance;
            // The note is always blank. The remark and the four extra remarks come from the
            // request unchanged.
            objDocHeader.DocumentNote = "";
            objDocHeader.DocumentRemark = docHeader.DocumentRemark;
            objDocHeader.EditBy = strCreateBy;
            objDocHeader.EditDate = System.DateTime.Now;
            objDocHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            objDocHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            objDocHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            objDocHeader.ExtraRemark4 = docHeader.ExtraRemark4;
            // New invoices start uncancelled, with Stamp set to 0.
            objDocHeader.IsCancel = "N";
            // GST, SLT and SVT are all switched off, so every tax amount on the header and lines
            // is zero.
            objDocHeader.IsEnableGST = "N";
            objDocHeader.IsEnableSLT = "N";
            objDocHeader.IsEnableSVT = "N";
            objDocHeader.RefDocumentNo = docHeader.RefDocumentNo;
            objDocHeader.SSTExemptionCertNumber = "";
            objDocHeader.Stamp = 0;

            #region E-Invoice Header Stuff
            // The helper is built on the same connection, so its lookups run on Db like the rest
            // of this method.
            var eInvoiceMYSHelper = new EInvoiceMYSHelper(Db);

            // Whether e-invoicing applies depends on the document date and the company. It only
            // decides whether the consolidation dates below are filled.
            bool boolIsEnableEInvoiceMYS = eInvoiceMYSHelper.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, intLocationForeignKey);

            var CompInfo = eInvoiceMYSHelper.GetCompanySystemSetting(intLocationForeignKey);
            // The company record supplies every buyer field further down.
            var CompanyAc = eInvoiceMYSHelper.GetAcCompany(intLocationForeignKey);
            // The supplier master is used for the self-billed test, the supplier e-invoice fields
            // and the e-invoice currency.
            var SupplierAc = eInvoiceMYSHelper.GetAcSupplier(docHeader.AcSupplierID);

            // This flag chooses between the two ways of filling the supplier e-invoice fields
            // below.
            bool IsUseTransactionSupplierElement = docHeader.IsUseTransactionSupplierElement;

            // The flag is stored in the string form that the helper produces from it.
            objDocHeader.IsEnableEInvoiceMYS = eInvoiceMYSHelper.BooleanToStringYN(boolIsEnableEInvoiceMYS);

            // Invoices created here are never consolidated, so the consolidated document number is
            // blank.
            objDocHeader.IsConsolidatedEInvoice = "N";
            objDocHeader.EInvoiceDocumentNumber_Consolidated = string.Empty;

            // The three named flows are accepted as given. Any other value, including null, is
            // decided by whether the supplier is marked as self-billed.
            if (docHeader.AcEInvoiceDocumentFlowID == "Open")
            {
                // Flow names are compared exactly and case-sensitively. A value such as "open", or
                // "Open" with a trailing space, falls through to the supplier-based default.
                objDocHeader.AcEInvoiceDocumentFlowID = "Open";
                objDocHeader.AcEInvoiceDocumentTypeID = "11";
                objDocHeader.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Ready to Submit")
            {
                // This flow gets the same type and tax type codes as Open; only the stored flow
                // name differs.
                objDocHeader.AcEInvoiceDocumentFlowID = "Ready to Submit";
                objDocHeader.AcEInvoiceDocumentTypeID = "11";
                objDocHeader.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Not Applicable")
            {
                // The document type becomes NA and the document tax type stays empty.
                objDocHeader.AcEInvoiceDocumentFlowID = "Not Applicable";
                objDocHeader.AcEInvoiceDocumentTypeID = "NA";
                objDocHeader.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else
            {
                // A supplier that is not self-billed gets "Not Applicable". A self-billed supplier
                // is placed straight into "Ready to Submit".
                if (SupplierAc.EInvoiceIsSelfBilledSupplier != "Y")
                {
                    // These are the same values as the explicit Not Applicable case.
                    objDocHeader.AcEInvoiceDocumentFlowID = "Not Applicable";
                    objDocHeader.AcEInvoiceDocumentTypeID = "NA";
                    objDocHeader.AcEInvoiceItemTaxTypeID_Document = string.Empty;
                }
                else
                {
                    // These are the same values as the explicit Ready to Submit case.
                    objDocHeader.AcEInvoiceDocumentFlowID = "Ready to Submit";
                    objDocHeader.AcEInvoiceDocumentTypeID = "11";
                    objDocHeader.AcEInvoiceItemTaxTypeID_Document = "06";
                }
            }

            // When e-invoicing is off, the three consolidation dates are not set here and keep
            // whatever the new entity holds.
            if (boolIsEnableEInvoiceMYS)
            {
                // The consolidation window runs from the document date to the 7th of the following
                // month. For a document dated the 15th, "from" is the 15th and "to" is the 7th of
                // the next month.
                DateTime date1 = docHeader.DocumentDate.Date;
                // Taking Year and Month from AddMonths(1) rolls December into January of the next
                // year.
                DateTime date2 = new DateTime(date1.AddMonths(1).Year, date1.AddMonths(1).Month, 1);
                // For a document dated the 31st, the window still starts on the 31st. The next
                // month is found from AddMonths(1) with the day fixed at 1, so a shorter following
                // month causes no error.
                DateTime date3 = date1;
                DateTime date4 = new DateTime(date2.Year, date2.Month, 7);
                // The scheduled date counts from the 1st of the next month. A setting of 7 gives
                // the 7th, and a setting of 1 gives the 1st. A setting of 0 gives the last day of
                // the document's own month.
                DateTime date5 = date2.AddDays(vwCompanySystemSetting[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);

                // The "to" date is always the 7th and does not follow the setting. A setting of 10
                // therefore puts the scheduled date on the 10th, three days after the "to" date.
                objDocHeader.ConsolidatedEInvoiceEligibleSubmitDateFrom = date3;
                objDocHeader.ConsolidatedEInvoiceEligibleSubmitDateTo = date4;
                objDocHeader.ConsolidatedEInvoiceScheduledSubmitDate = date5;
            }

            // When the flag is false, every supplier e-invoice field comes from the supplier
            // master. Blanks are filled with fixed placeholder values.
            if (IsUseTransactionSupplierElement == false)
            {
                // The name has no placeholder and may be stored empty. The TIN below does get one.
                objDocHeader.EInvoiceRegName_Supplier = SupplierAc.EInvoiceRegName;
                objDocHeader.EInvoiceRegTIN_Supplier = SupplierAc.EInvoiceRegTIN;
                if (string.IsNullOrEmpty(objDocHeader.EInvoiceRegTIN_Supplier)) objDocHeader.EInvoiceRegTIN_Supplier = "EI00000000010";
                objDocHeader.EInvoiceRegNumber_Supplier = SupplierAc.EInvoiceRegNumber;
                // The Malaysian flag and the registration type are copied as they stand, with no
                // default on this path.
                objDocHeader.EInvoiceSupplierIsMalaysian = SupplierAc.EInvoiceIsMalaysian;
                objDocHeader.EInvoiceSupplierRegType = SupplierAc.EInvoiceRegType;

                // Only the registration number field that matches the registration type is filled.
                // When that field is empty, it falls back to the general registration number. Any
                // other type leaves all four empty.
                if (objDocHeader.EInvoiceSupplierRegType == "NRIC")
                {
                    // For example, with type NRIC and an empty NRIC number on the master, the
                    // general registration number is stored here instead.
                    objDocHeader.EInvoiceSupplierRegNumber_NRIC = SupplierAc.EInvoiceRegNumber_NRIC;
                    if (string.IsNullOrEmpty(objDocHeader.EInvoiceSupplierRegNumber_NRIC)) objDocHeader.EInvoiceSupplierRegNumber_NRIC = objDocHeader.EInvoiceRegNumber_Supplier;
                }
                else if (objDocHeader.EInvoiceSupplierRegType == "BRN")
                {
                    objDocHeader.EInvoiceSupplierRegNumber_BRN = SupplierAc.EInvoiceRegNumber_BRN;
                    if (string.IsNullOrEmpty(objDocHeader.EInvoiceSupplierRegNumber_BRN)) objDocHeader.EInvoiceSupplierRegNumber_BRN = objDocHeader.EInvoiceRegNumber_Supplier;
                }
                else if (objDocHeader.EInvoiceSupplierRegType == "PASSPORT")
                {
                    objDocHeader.EInvoiceSupplierRegNumber_PASSPORT = SupplierAc.EInvoiceRegNumber_PASSPORT;
                    if (string.IsNullOrEmpty(objDocHeader.EInvoiceSupplierRegNumber_PASSPORT)) objDocHeader.EInvoiceSupplierRegNumber_PASSPORT = objDocHeader.EInvoiceRegNumber_Supplier;
                }
                else if (objDocHeader.EInvoiceSupplierRegType == "ARMY")
                {
                    objDocHeader.EInvoiceSupplierRegNumber_ARMY = SupplierAc.EInvoiceRegNumber_ARMY;
                    if (string.IsNullOrEmpty(objDocHeader.EInvoiceSupplierRegNumber_ARMY)) objDocHeader.EInvoiceSupplierRegNumber_ARMY = objDocHeader.EInvoiceRegNumber_Supplier;
                }
                // From here on, each empty value is replaced by a fixed placeholder: NA for the
                // SST number, tourism tax number, email, postal zone, city and contact number, and
                // fixed codes for the MSIC, state and country.
                objDocHeader.EInvoiceRegSSTNumber_Supplier = SupplierAc.EInvoiceRegSSTNumber;
                if (string.IsNullOrEmpty(objDocHeader.EInvoiceRegSSTNumber_Supplier)) objDocHeader.EInvoiceRegSSTNumber_Supplier = "NA";
                objDocHeader.EInvoiceRegTourismTaxRegNumber_Supplier = SupplierAc.EInvoiceRegTourismTaxRegNumber;
                if (string.IsNullOrEmpty(objDocHeader.EInvoiceRegTourismTaxRegNumber_Supplier)) objDocHeader.EInvoiceRegTourismTaxRegNumber_Supplier = "NA";
                objDocHeader.EInvoiceRegEmail_Supplier = SupplierAc.EInvoiceRegEmail;
                if (string.IsNullOrEmpty(objDocHeader.EInvoiceRegEmail_Supplier)) objDocHeader.EInvoiceRegEmail_Supplier = "NA";
                objDocHeader.AcEInvoiceSupplierMSICID_Supplier = SupplierAc.AcEInvoiceSupplierMSICID;
                if (string.IsNullOrEmpty(objDocHeader.AcEInvoiceSupplierMSICID_Supplier)) objDocHeader.AcEInvoiceSupplierMSICID_Supplier = "00000";
                objDocHeader.EInvoiceRegBusinessActivityDescription_Supplier = SupplierAc.EInvoiceRegBusinessActivityDescription;
                if (string.IsNullOrEmpty(objDocHeader.EInvoiceRegBusinessActivityDescription_Supplier)) objDocHeader.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable";
                // The three address lines are copied without placeholders and may be stored empty.
                objDocHeader.EInvoiceAddressLine0_Supplier = SupplierAc.EInvoiceAddressLine0;
                objDocHeader.EInvoiceAddressLine1_Supplier = SupplierAc.EInvoiceAddressLine1;
                objDocHeader.EInvoiceAddressLine2_Supplier = SupplierAc.EInvoiceAddressLine2;
                objDocHeader.EInvoiceAddressPostalZone_Supplier = SupplierAc.EInvoiceAddressPostalZone;
                if (string.IsNullOrEmpty(objDocHeader.EInvoiceAddressPostalZone_Supplier)) objDocHeader.EInvoiceAddressPostalZone_Supplier = "NA";
                objDocHeader.EInvoiceAddressCityName_Supplier = SupplierAc.EInvoiceAddressCityName;
                if (string.IsNullOrEmpty(objDocHeader.EInvoiceAddressCityName_Supplier)) objDocHeader.EInvoiceAddressCityName_Supplier = "NA";
                objDocHeader.AcEInvoiceAddressStateID_Supplier = SupplierAc.AcEInvoiceAddressStateID;
                if (string.IsNullOrEmpty(objDocHeader.AcEInvoiceAddressStateID_Supplier)) objDocHeader.AcEInvoiceAddressStateID_Supplier = "17";
                objDocHeader.AcEInvoiceAddressCountryID_Supplier = SupplierAc.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(objDocHeader.AcEInvoiceAddressCountryID_Supplier)) objDocHeader.AcEInvoiceAddressCountryID_Supplier = "MYS";
                objDocHeader.EInvoiceRegContactNumber_Supplier = SupplierAc.EInvoiceRegContactNumber;
                if (string.IsNullOrEmpty(objDocHeader.EInvoiceRegContactNumber_Supplier)) objDocHeader.EInvoiceRegContactNumber_Supplier = "NA";
            }
            else
            {
                // A null value in the request means "use the supplier master". An empty string
                // counts as supplied, but it is still replaced by the placeholder on fields that
                // have one.
                if (docHeader.EInvoiceRegName_Supplier != null) objDocHeader.EInvoiceRegName_Supplier = docHeader.EInvoiceRegName_Supplier;
                else objDocHeader.EInvoiceRegName_Supplier = SupplierAc.EInvoiceRegName;

                if (docHeader.EInvoiceRegTIN_Supplier != null) objDocHeader.EInvoiceRegTIN_Supplier = docHeader.EInvoiceRegTIN_Supplier;
                else objDocHeader.EInvoiceRegTIN_Supplier = SupplierAc.EInvoiceRegTIN;
                if (string.IsNullOrEmpty(objDocHeader.EInvoiceRegTIN_Supplier)) objDocHeader.EInvoiceRegTIN_Supplier = "EI00000000010";

                // The general registration number has no placeholder. It is also the source of the
                // type-specific number set further down on this path.
                if (docHeader.EInvoiceRegNumber_Supplier != null) objDocHeader.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier;
                else objDocHeader.EInvoiceRegNumber_Supplier = SupplierAc.EInvoiceRegNumber;

                if (docHeader.EInvoiceSupplierIsMalaysian != null) objDocHeader.EInvoiceSupplierIsMalaysian = docHeader.EInvoiceSupplierIsMalaysian;
                else objDocHeader.EInvoiceSupplierIsMalaysian = SupplierAc.EInvoiceIsMalaysian;
                // Unlike the master-only path above, this path also defaults the Malaysian flag to
                // "Y" and the registration type to "NRIC".
                if (string.IsNullOrEmpty(objDocHeader.EInvoiceSupplierIsMalaysian)) objDocHeader.EInvoiceSupplierIsMalaysian = "Y";

                if (docHeader.EInvoiceSupplierRegType != null) objDocHeader.EInvoiceSupplierRegType = docHeader.EInvoiceSupplierRegType;
                else objDocHeader.EInvoiceSupplierRegType = SupplierAc.EInvoiceRegType;
                // When both the request and the master leave the type blank, it becomes NRIC, and
                // the general number is then copied into the NRIC field.
                if (string.IsNullOrEmpty(objDocHeader.EInvoiceSupplierRegType)) objDocHeader.EInvoiceSupplierRegType = "NRIC";

                if (docHeader.EInvoiceRegNumber_Supplier != null) objDocHeader.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier;
                else objDocHeader.EInvoiceRegNumber_Supplier = SupplierAc.EInvoiceRegNumber;

                // Here the type-specific number is always copied from the general registration
                // number. Any separate type-specific value on the master is not used.
                if (objDocHeader.EInvoiceSupplierRegType == "NRIC")
                {
                    objDocHeader.EInvoiceSupplierRegNumber_NRIC = objDocHeader.EInvoiceRegNumber_Supplier;
                }
                else if (objDocHeader.EInvoiceSupplierRegType == "BRN")
                {
                    objDocHeader.EInvoiceSupplierRegNumber_BRN = objDocHeader.EInvoiceRegNumber_Supplier;
                }
                else if (objDocHeader.EInvoiceSupplierRegType == "PASSPORT")
                {
                    objDocHeader.EInvoiceSupplierRegNumber_PASSPORT = objDocHeader.EInvoiceRegNumber_Supplier;
                }
                else if (objDocHeader.EInvoiceSupplierRegType == "ARMY")
                {
                    objDocHeader.EInvoiceSupplierRegNumber_ARMY = objDocHeader.EInvoiceRegNumber_Supplier;
                }

                // The remaining fields follow the same pattern as the TIN. The request value is
                // used unless it is null; otherwise the master value is used, and the placeholder
                // replaces it when it is empty.
                if (docHeader.EInvoiceRegSSTNumber_Supplier != null) objDocHeader.EInvoiceRegSSTNumber_Supplier = docHeader.EInvoiceRegSSTNumber_Supplier;
                else objDocHeader.EInvoiceRegSSTNumber_Supplier = SupplierAc.EInvoiceRegSSTNumber;
                if (string.IsNullOrEmpty(objDocHeader.EInvoiceRegSSTNumber_Supplier)) objDocHeader.EInvoiceRegSSTNumber_Supplier = "NA";

                if (docHeader.EInvoiceRegTourismTaxRegNumber_Supplier != null) objDocHeader.EInvoiceRegTourismTaxRegNumber_Supplier = docHeader.EInvoiceRegTourismTaxRegNumber_Supplier;
                else objDocHeader.EInvoiceRegTourismTaxRegNumber_Supplier = SupplierAc.EInvoiceRegTourismTaxRegNumber;
                if (string.IsNullOrEmpty(objDocHeader.EInvoiceRegTourismTaxRegNumber_Supplier)) objDocHeader.EInvoiceRegTourismTaxRegNumber_Supplier = "NA";

                if (docHeader.EInvoiceRegEmail_Supplier != null) objDocHeader.EInvoiceRegEmail_Supplier = docHeader.EInvoiceRegEmail_Supplier;
                else objDocHeader.EInvoiceRegEmail_Supplier = SupplierAc.EInvoiceRegEmail;
                if (string.IsNullOrEmpty(objDocHeader.EInvoiceRegEmail_Supplier)) objDocHeader.EInvoiceRegEmail_Supplier = "NA";

                if (docHeader.AcEInvoiceSupplierMSICID_Supplier != null) objDocHeader.AcEInvoiceSupplierMSICID_Supplier = docHeader.AcEInvoiceSupplierMSICID_Supplier;
                else objDocHeader.AcEInvoiceSupplierMSICID_Supplier = SupplierAc.AcEInvoiceSupplierMSICID;
                if (string.IsNullOrEmpty(objDocHeader.AcEInvoiceSupplierMSICID_Supplier)) objDocHeader.AcEInvoiceSupplierMSICID_Supplier = "00000";

                if (docHeader.EInvoiceRegBusinessActivityDescription_Supplier != null) objDocHeader.EInvoiceRegBusinessActivityDescription_Supplier = docHeader.EInvoiceRegBusinessActivityDescription_Supplier;
                else objDocHeader.EInvoiceRegBusinessActivityDescription_Supplier = SupplierAc.EInvoiceRegBusinessActivityDescription;
                if (string.IsNullOrEmpty(objDocHeader.EInvoiceRegBusinessActivityDescription_Supplier)) objDocHeader.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable";

                // The three address lines are taken as a group. When line 0 is supplied, lines 1
                // and 2 also come from the request, even if they are null.
                if (docHeader.EInvoiceAddressLine0_Supplier != null)
                {
                    objDocHeader.EInvoiceAddressLine0_Supplier = docHeader.EInvoiceAddressLine0_Supplier;
                    objDocHeader.EInvoiceAddressLine1_Supplier = docHeader.EInvoiceAddressLine1_Supplier;
                    objDocHeader.EInvoiceAddressLine2_Supplier = docHeader.EInvoiceAddressLine2_Supplier;
                }
                else
                {
                    objDocHeader.EInvoiceAddressLine0_Supplier = SupplierAc.EInvoiceAddressLine0;
                    objDocHeader.EInvoiceAddressLine1_Supplier = SupplierAc.EInvoiceAddressLine1;
                    objDocHeader.EInvoiceAddressLine2_Supplier = SupplierAc.EInvoiceAddressLine2;
                }

                if (docHeader.EInvoiceAddressPostalZone_Supplier != null) objDocHeader.EInvoiceAddressPostalZone_Supplier = docHeader.EInvoiceAddressPostalZone_Supplier;
                else objDocHeader.EInvoiceAddressPostalZone_Supplier = SupplierAc.EInvoiceAddressPostalZone;
                if (string.IsNullOrEmpty(objDocHeader.EInvoiceAddressPostalZone_Supplier)) objDocHeader.EInvoiceAddressPostalZone_Supplier = "NA";

                if (docHeader.EInvoiceAddressCityName_Supplier != null) objDocHeader.EInvoiceAddressCityName_Supplier = docHeader.EInvoiceAddressCityName_Supplier;
                else objDocHeader.EInvoiceAddressCityName_Supplier = SupplierAc.EInvoiceAddressCityName;
                if (string.IsNullOrEmpty(objDocHeader.EInvoiceAddressCityName_Supplier)) objDocHeader.EInvoiceAddressCityName_Supplier = "NA";

                if (docHeader.AcEInvoiceAddressStateID_Supplier != null) objDocHeader.AcEInvoiceAddressStateID_Supplier = docHeader.AcEInvoiceAddressStateID_Supplier;
                else objDocHeader.AcEInvoiceAddressStateID_Supplier = SupplierAc.AcEInvoiceAddressStateID;
                if (string.IsNullOrEmpty(objDocHeader.AcEInvoiceAddressStateID_Supplier)) objDocHeader.AcEInvoiceAddressStateID_Supplier = "17";

                if (docHeader.AcEInvoiceAddressCountryID_Supplier != null) objDocHeader.AcEInvoiceAddressCountryID_Supplier = docHeader.AcEInvoiceAddressCountryID_Supplier;
                else objDocHeader.AcEInvoiceAddressCountryID_Supplier = SupplierAc.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(objDocHeader.AcEInvoiceAddressCountryID_Supplier)) objDocHeader.AcEInvoiceAddressCountryID_Supplier = "MYS";

                if (docHeader.EInvoiceRegContactNumber_Supplier != null) objDocHeader.EInvoiceRegContactNumber_Supplier = docHeader.EInvoiceRegContactNumber_Supplier;
                else objDocHeader.EInvoiceRegContactNumber_Supplier = SupplierAc.EInvoiceRegContactNumber;
                if (string.IsNullOrEmpty(objDocHeader.EInvoiceRegContactNumber_Supplier)) objDocHeader.EInvoiceRegContactNumber_Supplier = "NA";
            }

            // The buyer is this company, so its details always come from the company record, with
            // no request override and no placeholders.
            objDocHeader.EInvoiceRegName_Buyer = CompanyAc.EInvoiceRegName;
            objDocHeader.EInvoiceRegTIN_Buyer = CompanyAc.EInvoiceRegTIN;
            objDocHeader.EInvoiceRegNumber_Buyer = CompanyAc.EInvoiceRegNumber;
            objDocHeader.EInvoiceBuyerIsMalaysian = CompanyAc.EInvoiceIsMalaysian;
            objDocHeader.EInvoiceBuyerRegType = CompanyAc.EInvoiceRegType;
            // All four buyer type-specific numbers are copied whatever the registration type is,
            // unlike the supplier side, where only the matching one is set.
            objDocHeader.EInvoiceBuyerRegNumber_NRIC = CompanyAc.EInvoiceRegNumber_NRIC;
            objDocHeader.EInvoiceBuyerRegNumber_PASSPORT = CompanyAc.EInvoiceRegNumber_PASSPORT;
            objDocHeader.EInvoiceBuyerRegNumber_BRN = CompanyAc.EInvoiceRegNumber_BRN;
            objDocHeader.EInvoiceBuyerRegNumber_ARMY = CompanyAc.EInvoiceRegNumber_ARMY;
            objDocHeader.EInvoiceRegSSTNumber_Buyer = CompanyAc.EInvoiceRegSSTNumber;
            objDocHeader.EInvoiceRegEmail_Buyer = CompanyAc.EInvoiceRegEmail;
            objDocHeader.EInvoiceAddressLine0_Buyer = CompanyAc.EInvoiceAddressLine0;
            objDocHeader.EInvoiceAddressLine1_Buyer = CompanyAc.EInvoiceAddressLine1;
            objDocHeader.EInvoiceAddressLine2_Buyer = CompanyAc.EInvoiceAddressLine2;
            objDocHeader.EInvoiceAddressPostalZone_Buyer = CompanyAc.EInvoiceAddressPostalZone;
            objDocHeader.EInvoiceAddressCityName_Buyer = CompanyAc.EInvoiceAddressCityName;
            objDocHeader.AcEInvoiceAddressStateID_Buyer = CompanyAc.AcEInvoiceAddressStateID;
            objDocHeader.AcEInvoiceAddressCountryID_Buyer = CompanyAc.AcEInvoiceAddressCountryID;
            objDocHeader.EInvoiceRegContactNumber_Buyer = CompanyAc.EInvoiceRegContactNumber;

            // The init data is looked up per company through the helper.
            var initData = eInvoiceMYSHelper.InitEInvoiceData(intLocationForeignKey);
            // Falls back to "1.0" when the company has no e-invoice initialisation data.
            if (initData != null) objDocHeader.EInvoiceVersion = initData.EInvoiceVersion;
            else objDocHeader.EInvoiceVersion = "1.0";

            // The e-invoice document number reuses the invoice's own key.
            objDocHeader.EInvoiceDocumentNumber = objDocHeader.AcSupInvoiceMID;
            objDocHeader.EInvoiceValidationUUID_Original = String.Empty;

            objDocHeader.EInvoiceCancelReason = String.Empty;
            // The e-invoice date is the document date, not the day the request is processed.
            objDocHeader.EInvoiceDate = docHeader.DocumentDate.Date;
            // Combines the document's date with the server's current time of day.
            objDocHeader.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(DateTime.Now.TimeOfDay);
            objDocHeader.EInvoiceIssuerDigitalSignature = string.Empty;

            // The e-invoice currency comes from the supplier master, not from the document's
            // AcCurrencyID, and its rate is fixed at 1.
            objDocHeader.AcEInvoiceCurrencyID = SupplierAc.AcCurrencyID;
            // For example, a header with a CurrencyRate of 4.4567 still stores an e-invoice
            // currency rate of 1.
            objDocHeader.EInvoiceCurrencyRate = 1.0m;

            objDocHeader.AcEInvoiceBillingFrequencyID = null;
            objDocHeader.EInvoiceBillingPeriodStartDate = null;
            objDocHeader.EInvoiceBillingPeriodEndDate = null;

            // Every branch of the flow choice above already assigns a non-null value, so here this
            // keeps the value as it is.
            objDocHeader.AcEInvoiceItemTaxTypeID_Document = objDocHeader.AcEInvoiceItemTaxTypeID_Document ?? String.Empty;
            // All e-invoice tax figures are zero, matching the switched-off GST, SLT and SVT.
            objDocHeader.EInvoiceDocumentTaxAmountPerTaxType = 0.0m;
            objDocHeader.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0.0m;
            objDocHeader.EInvoiceDocumentTaxExemptionDetails = null;
            objDocHeader.EInvoiceDocumentAmountExemptedFromTax = 0.0m;

            objDocHeader.EInvoiceTotalFeeChargeAmount = 0.0m;
            // The e-invoice rounding amount uses the document cent balance, in the same currency
            // as the totals around it.
            objDocHeader.EInvoiceRoundingAmount = objDocHeader.DocumentCentBalance;
            // DocumentItemGSTAmount is zero, so the e-invoice tax total is zero as well.
            objDocHeader.EInvoiceTotalTaxAmount = objDocHeader.DocumentItemGSTAmount;
            objDocHeader.EInvoiceTotalNetAmount = objDocHeader.DocumentItemTotalPriceWithoutGST;
            // With the document discount and the GST both zero, including tax, excluding tax and
            // the net total all equal DocumentItemTotalPrice.
            objDocHeader.EInvoiceTotalExcludingTax = objDocHeader.DocumentItemTotalPriceWithoutGST - objDocHeader.DocumentDiscountAmount;
            objDocHeader.EInvoiceTotalIncludingTax = objDocHeader.EInvoiceTotalExcludingTax + objDocHeader.DocumentItemGSTAmount;
            // Only the payable amount includes the cent balance. With item totals of 140.00 and a
            // cent balance of -0.02, the net, excluding-tax and including-tax totals are all
            // 140.00, and the payable amount is 139.98.
            objDocHeader.EInvoiceTotalPayableAmount = objDocHeader.DocumentFinalAmount;

            // The payment mode, bank account, terms, prepayment and bill reference are left unset
            // or at zero.
            objDocHeader.AcEInvoicePaymentModeID = null;
            objDocHeader.EInvoiceSupplierBankAccountNumber = null;
            objDocHeader.EInvoicePaymentTerms = null;

            objDocHeader.EInvoicePrePaymentAmount = 0.0m;
            objDocHeader.EInvoicePrePaymentDate = null;
            objDocHeader.EInvoicePrePaymentDateTime = null;
            objDocHeader.EInvoicePrePaymentReferenceNumber = null;

            objDocHeader.EInvoiceBillReferenceNumber = null;

            // There is no separate shipping recipient, and billing is marked as the same as
            // shipping. The recipient details stay null apart from the fixed Malaysian flag and
            // the BRN type.
            objDocHeader.EInvoiceIsShippingRecipientApplicable = "N";
            objDocHeader.EInvoiceIsBillingSameAsShipping = "Y";

            objDocHeader.EInvoiceShippingRecipientName = null;
            objDocHeader.EInvoiceShippingRecipientAddressLine0 = null;
            objDocHeader.EInvoiceShippingRecipientAddressLine1 = null;
            objDocHeader.EInvoiceShippingRecipientAddressLine2 = null;
            objDocHeader.EInvoiceShippingRecipientAddressPostalZone = null;
            objDocHeader.EInvoiceShippingRecipientAddressCityName = null;
            objDocHeader.AcEInvoiceAddressStateID_ShippingRecipient = null;
            objDocHeader.AcEInvoiceAddressCountryID_ShippingRecipient = null;

            objDocHeader.EInvoiceShippingRecipientTIN = null;
            objDocHeader.EInvoiceShippingRecipientRegNumber = null;
            objDocHeader.EInvoiceShippingRecipientIsMalaysian = "Y";
            objDocHeader.EInvoiceShippingRecipientRegType = "BRN";
            objDocHeader.EInvoiceShippingRecipientRegNumber_NRIC = null;
            objDocHeader.EInvoiceShippingRecipientRegNumber_PASSPORT = null;
            objDocHeader.EInvoiceShippingRecipientRegNumber_BRN = null;
            objDocHeader.EInvoiceShippingRecipientRegNumber_ARMY = null;

            // The customs, trade-agreement and exporter fields are left null.
            objDocHeader.EInvoiceCustomsFormReferenceNumber = null;
            objDocHeader.EInvoiceIncoterms = null;
            objDocHeader.EInvoiceFreeTradeAgreement = null;
            objDocHeader.EInvoiceAuthorisationNumberForCertifiedExporter = null;
            objDocHeader.EInvoiceCustomsFormNo2ReferenceNumber = null;

            // Extra discounts, fees and other charges are zero and switched off, so none of them
            // changes the totals computed above.
            objDocHeader.EInvoiceAdditionalDiscountAmount = 0.0m;
            objDocHeader.EInvoiceAdditionalFeeAmount = 0.0m;
            objDocHeader.EInvoiceOtherChargesIsEnabled = "N";
            objDocHeader.EInvoiceOtherChargesAmount = 0.0m;
            objDocHeader.EInvoiceOtherChargesReason = null;
            #endregion

            // Match fields that are null are set to defaults before validation, so a missing
            // MatchIsActive is treated as "N".
            foreach (var detRow in docDetails)
            {
                // Turning null into an empty string means the IsNullOrEmpty tests further down
                // treat a missing value and an empty one alike.
                if (detRow.MatchIsActive == null) detRow.MatchIsActive = "N";
                if (detRow.MatchType == null) detRow.MatchType = "";
                if (detRow.MatchDocumentNo == null) detRow.MatchDocumentNo = "";

                // Get Extra Fields For Save
                List<Acvw_AcStockCompany> vwStockCompany = new List<Acvw_AcStockCompany>();
                // Only when both the stock ID and the UOM are empty strings is the lookup skipped.
                // A blank row then stands in, so that [0] is valid and the account and tax
                // fallbacks below apply. A null ID does not take this path.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "") // ignore all.
                {
                    // Every property of this blank row keeps its default value. The account choice
                    // below therefore falls to the company settings, and the tax type and
                    // classification fall to the request line and then to the fixed codes.
                    Acvw_AcStockCompany obj = new Acvw_AcStockCompany();
                    vwStockCompany.Add(obj);
                }
                else
                {
                    // A non-blank line must match a stock and UOM pair that belongs to this
                    // company.
                    vwStockCompany = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, StockIsSerialNumber, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID",
                        new { AcCompanyID = intLocationForeignKey, AcStockID = detRow.AcStockID, AcStockUOMID = detRow.AcStockUOMID });

                    // A failure here is caught by the validation at the end of this same
                    // iteration, which throws. The [0] reads below therefore never see an empty
                    // list.
                    if (vwStockCompany.Count == 0)
                    {
                        // The lambda captures this iteration's detRow. C# 5 and later give each
                        // foreach iteration its own variable, so every message names its own line.
                        myValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            String errorMsg = String.Format(@"Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            var validationFailure = new ValidationFailure(propName, errorMsg, docHeader.AcSupInvoiceMID, @"RecordNotExists");
                            context.AddFailure(validationFailure);
                        });
                    }
                }

                // After the normalisation above, this value is never null, so only an explicit
                // empty string skips the match checks.
                if (!String.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    // The test is case-sensitive, so "y" and "n" are rejected.
                    if (detRow.MatchIsActive != @"Y" && detRow.MatchIsActive != @"N")
                    {
                        myValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propName = context.ParentContext.PropertyChain.BuildPropertyName("MatchIsActive");
                            String errorMsg = String.Format(@"MatchIsActive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            var validationFailure = new ValidationFailure(propName, errorMsg, docHeader.AcSupInvoiceMID, @"Invalid_YN");
                            context.AddFailure(validationFailure);
                        });
                    }
                    else if (detRow.MatchIsActive == @"Y")
                    {
                        // The procedure returns the quantity still open on the referenced document
                        // line. A line may not match more than that balance.
                        List<DocumentStockMatchInfo> docStockMatchInfo = Db.SqlList<DocumentStockMatchInfo>("EXEC dbo.pfGetDocumentStockMatchInfo @MatchType, @MatchDocumentNo, @MatchItemNo",
                                new
                                {
                                    MatchType = detRow.MatchType,
                                    MatchDocumentNo = detRow.MatchDocumentNo,
                                    MatchItemNo = detRow.MatchItemNo
                                }
                            );

                        // An empty result means the referenced document line was not found.
                        if (docStockMatchInfo.Count > 0)
                        {
                            // For example, a balance of 5 with a line quantity of 6 fails. A
                            // quantity equal to the balance passes.
                            if (docStockMatchInfo[0].ItemBalanceQuantity < detRow.ItemQuantity)
                            {
                                myValidator.RuleFor(r => r).Custom((r, context) =>
                                {
                                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("QuantityOvermatched");
                                    // The n4 format prints four decimal places with group
                                    // separators. A quantity of 1234.5 shows as 1,234.5000 under a
                                    // culture that groups with commas.
                                    String errorMsg = String.Format(@"Quantity overmatched. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}; Quantity Available for Matching: {3:n4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, docStockMatchInfo[0].ItemBalanceQuantity);
                                    var validationFailure = new ValidationFailure(propName, errorMsg, docHeader.AcSupInvoiceMID, @"QuantityOvermatched");
                                    context.AddFailure(validationFailure);
                                });
                            }
                        }
                        else
                        {
                            myValidator.RuleFor(r => r).Custom((r, context) =>
                            {
                                var propName = context.ParentContext.PropertyChain.BuildPropertyName("MatchInfoNotFound");
                                String errorMsg = String.Format(@"Match document not exists. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}. Match Document Type: {3}; Match Document Number {4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, detRow.MatchType, detRow.MatchDocumentNo);
                                var validationFailure = new ValidationFailure(propName, errorMsg, docHeader.AcSupInvoiceMID, @"RecordNotExists");
                                context.AddFailure(validationFailure);
                            });
                        }
                    }
                }

                // This runs inside the loop and the rules accumulate. The first line that adds a
                // failure stops the request, and its message also includes failures from earlier
                // lines. Nothing is saved until every line passes.
                generalValidationResult = myValidator.Validate(request.SupplierInvoice);

                if (!generalValidationResult.IsValid)
                {
                    throw generalValidationResult.ToException();
                }

                // A line is built only after it has passed every check so far.
                AcSupInvoiceD objDocDetail = new AcSupInvoiceD();
                // Each line key is a new GUID string, so it never clashes with lines saved before.
                objDocDetail.AcSupInvoiceDID = Guid.NewGuid().ToString();
                objDocDetail.AcSupInvoiceMID = docHeader.AcSupInvoiceMID;
                // ItemNo comes from the request as given. It also sets the order of the lines in
                // the response.
                objDocDetail.ItemNo = detRow.ItemNo;
                // The display order follows ItemNo.
                objDocDetail.ItemDisplaySeq = (decimal)detRow.ItemNo;
                objDocDetail.AcCompanyID = intLocationForeignKey;
                objDocDetail.AcStockID = detRow.AcStockID;
                objDocDetail.AcLocationID = docHeader.AcLocationID;
                objDocDetail.AcStockUOMID = detRow.AcStockUOMID;
                // Amounts are copied from the request line as given. None is recomputed from the
                // quantity, the unit price or the rate.
                objDocDetail.ItemUnitPrice = detRow.ItemUnitPrice;
                objDocDetail.ItemQuantity = detRow.ItemQuantity;
                objDocDetail.ItemGrossTotal = detRow.ItemGrossTotal;
                objDocDetail.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                objDocDetail.ItemDiscountAmount = detRow.ItemDiscountAmount;
                objDocDetail.ItemTotalPrice = detRow.ItemTotalPrice;
                // Every line carries the header's rate.
                objDocDetail.ItemCurrencyRate = docHeader.CurrencyRate;
                objDocDetail.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                objDocDetail.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                objDocDetail.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                objDocDetail.ItemRemark1 = detRow.ItemRemark1;
                // ItemRemark2 and ItemRemark3 are always blank; only ItemRemark1 is taken from the
                // request.
                objDocDetail.ItemRemark2 = "";
                // These are placeholders. The real match values are assigned after the account
                // lookup below.
                objDocDetail.MatchIsActive = "N";
                objDocDetail.MatchType = "";
                objDocDetail.MatchDocumentNo = "";
                objDocDetail.MatchItemNo = 0;
                // The audit fields and Stamp are set the same way as on the header.
                objDocDetail.CreateBy = strCreateBy;
                objDocDetail.CreateDate = System.DateTime.Now;
                objDocDetail.EditBy = strCreateBy;
                objDocDetail.EditDate = System.DateTime.Now;
                objDocDetail.Stamp = 0;
                // The line has no tax code and a zero tax rate, so each WithGST and WithoutGST
                // pair below holds the same figure. The line is marked tax-inclusive and not
                // capital goods.
                objDocDetail.AcTaxID = "";
                objDocDetail.ItemIsGSTInclusive = "Y";
                objDocDetail.ItemIsCapitalGoods = "N";
                objDocDetail.ItemGSTPercent = 0.0m;
                objDocDetail.ItemUnitPriceInput = detRow.ItemUnitPrice;
                objDocDetail.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                objDocDetail.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                objDocDetail.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                objDocDetail.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                objDocDetail.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                objDocDetail.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                objDocDetail.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                objDocDetail.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                objDocDetail.ItemGSTAmount = 0.0m;
                objDocDetail.ItemLocalGSTAmount = 0.0m;
                objDocDetail.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotal;
                objDocDetail.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotal;
                objDocDetail.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmount;
                objDocDetail.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmount;
                objDocDetail.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPrice;
                objDocDetail.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPrice;

                // A negative quantity is booked to the return account. Zero and positive
                // quantities use the normal account. In each case a stock-level account takes
                // priority over the company default.
                if (detRow.ItemQuantity < 0.0m)          // sales returns
                {
                    // For example, a line with quantity -2 whose stock row has an empty return
                    // account takes the company's AccountNoSalesReturn. A blank line, which has no
                    // stock row, always does.
                    if (!String.IsNullOrEmpty(vwStockCompany[0].AccountNoSalesReturn))
                    {
                        objDocDetail.AccountNoItem = vwStockCompany[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        objDocDetail.AccountNoItem = vwCompanySystemSetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    // A quantity of zero also lands here, on the normal account.
                    if (!String.IsNullOrEmpty(vwStockCompany[0].AccountNoSales))
                    {
                        objDocDetail.AccountNoItem = vwStockCompany[0].AccountNoSales;
                    }
                    else
                    {
                        objDocDetail.AccountNoItem = vwCompanySystemSetting[0].AccountNoSales;
                    }
                }

                // The tax accounts come from the company setting on every line, even though the
                // line's tax is zero.
                objDocDetail.AccountNoGST = vwCompanySystemSetting[0].AccountNoGSTOutputControl;
                objDocDetail.AccountNoGST_SRCA_C = vwCompanySystemSetting[0].AccountNoGSTOutputControl;

                objDocDetail.AcAccountDepartmentID = vwCompanySystemSetting[0].AcAccountDepartmentID;
                objDocDetail.AcAccountJobID = vwCompanySystemSetting[0].AcAccountJobID;
                objDocDetail.AcTariffID = "";
                // On a blank line this is the blank row's default value.
                objDocDetail.StockBarcode = vwStockCompany[0].StockBarcode;
                objDocDetail.ItemRemark3 = "";

                // The e-invoice description is the line's first remark.
                var strEInvoiceItemDescription = detRow.ItemRemark1;
                // Capped at 300 characters. ItemRemark1 must not be null, or Length throws.
                objDocDetail.EInvoiceItemDescription = strEInvoiceItemDescription.Length <= 300 ? strEInvoiceItemDescription : strEInvoiceItemDescription.Substring(0, 300);

                // The e-invoice unit price, subtotal and total excluding tax reuse the tax-free
                // figures set above. The tax rate and tax amount are zero.
                objDocDetail.EInvoiceItemUnitPrice = objDocDetail.ItemUnitPriceWithoutGST;
                objDocDetail.EInvoiceItemTaxRate = 0.0m;
                objDocDetail.EInvoiceItemTaxAmount = 0.0m;
                objDocDetail.EInvoiceItemSubTotal = objDocDetail.ItemGrossTotalWithoutGST;
                objDocDetail.EInvoiceItemTotalExcludingTax = objDocDetail.ItemTotalPriceWithoutGST;
                objDocDetail.EInvoiceItemQuantity = detRow.ItemQuantity;

                // On a blank line the UOM is an empty string, which passes the length test
                // unchanged.
                var strEInvoiceItemMeasurement = detRow.AcStockUOMID;
                // Capped at 5 characters, so "PIECES" is stored as "PIECE".
                objDocDetail.EInvoiceItemMeasurement = strEInvoiceItemMeasurement.Length <= 5 ? strEInvoiceItemMeasurement : strEInvoiceItemMeasurement.Substring(0, 5);

                objDocDetail.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;
                // The first choice is the stock row's tax type, then the request line's, then 06.
                // On a blank line the stock row's value is null, so the request's value is used
                // when it has one.
                objDocDetail.AcEInvoiceItemTaxTypeID = vwStockCompany?.FirstOrDefault()?.AcEInvoiceItemTaxTypeID ?? detRow?.AcEInvoiceItemTaxTypeID ?? "06";
                // Same priority for classification, with "022" as the last fallback.
                objDocDetail.AcEInvoiceItemClassificationID = vwStockCompany?.FirstOrDefault()?.AcEInvoiceItemClassificationID ?? detRow?.AcEInvoiceItemClassificationID ?? "022";

                // Because of the normalisation at the top of the loop, these three blocks copy the
                // request's match values. An empty MatchIsActive is stored as N.
                if (!String.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    objDocDetail.MatchIsActive = detRow.MatchIsActive;
                }
                else
                {
                    objDocDetail.MatchIsActive = "N";
                }
                if (!String.IsNullOrEmpty(detRow.MatchType))
                {
                    objDocDetail.MatchType = detRow.MatchType;
                }
                else
                {
                    objDocDetail.MatchType = "";
                }
                if (!String.IsNullOrEmpty(detRow.MatchDocumentNo))
                {
                    objDocDetail.MatchDocumentNo = detRow.MatchDocumentNo;
                }
                else
                {
                    objDocDetail.MatchDocumentNo = "";
                }
                // MatchItemNo is copied as given, even when matching is inactive.
                objDocDetail.MatchItemNo = detRow.MatchItemNo;

                // The line is added only once every field is set, ready for the save below.
                objDocDetails.Add(objDocDetail);
            }

            // Header and lines are saved together, so a failed line leaves no partial invoice
            // behind.
            var dbTrans = Db.OpenTransaction();

            // Only the save is inside the transaction. Validation is already complete, so a
            // failure here comes from the database.
            try
            {
                // OrmLite's Save inserts the row when its key is not yet present and otherwise
                // updates it.
                Db.Save(objDocHeader);

                foreach (AcSupInvoiceD objX in objDocDetails)
                {
                    // Lines are saved one at a time, in list order, within the same transaction.
                    Db.Save(objX);
                }

                // After the commit, the invoice stays saved whatever the posting steps below do.
                dbTrans.Commit();
            }
            catch (Exception ex)
            {
                // The rollback is followed by a validation failure carrying the database message,
                // so the caller receives it as a validation error.
                dbTrans.Rollback();

                // Every earlier validation pass succeeded, so no earlier rule was ever added. This
                // is the only failure the validator reports.
                myValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    // The document number is followed by two line breaks and then the database
                    // error message.
                    String errorMsg = String.Format(@"Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupInvoiceMID, Environment.NewLine, ex.Message);
                    var validationFailure = new ValidationFailure(propName, errorMsg, docHeader.AcSupInvoiceMID, @"DocumentSaving");
                    context.AddFailure(validationFailure);
                });

                generalValidationResult = myValidator.Validate(request.SupplierInvoice);

                // The rule just added always fails, so this always throws.
                if (!generalValidationResult.IsValid)
                {
                    throw generalValidationResult.ToException();
                }
            }
            // Start Posting

            string strPostingSteps = "";
            // The posting procedures run after the commit and outside that transaction. Each one
            // only sees the invoice once it is saved.
            try
            {
                // strPostingSteps records the current step so a failure message can name the stage
                // that failed. The order of steps runs from resetting the posting state through to
                // stock.
                strPostingSteps = "Posting State";
                // The procedures run in a fixed order: state reset, matching, statement,
                // e-invoice, GST, account, stock. Each one receives only the invoice key, and each
                // runs only if the one before it succeeded.
                using (var dbCmd4 = Db.CreateCommand())
                {
                    // RESET is passed as a literal second argument to the posting-state procedure.
                    dbCmd4.CommandText = @"EXEC dbo.pfPostSupInvoicePostingState @DocumentNumber, 'RESET'";
                    dbCmd4.CommandType = System.Data.CommandType.Text;
                    // The key is bound without an explicit type, unlike the typed parameters in
                    // the checks above.
                    dbCmd4.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                    dbCmd4.ExecNonQuery();
                }

                strPostingSteps = "Posting Matching";
                using (var dbCmd4 = Db.CreateCommand())
                {
                    dbCmd4.CommandText = @"EXEC dbo.pfPostSupInvoiceMatching @DocumentNumber";
                    dbCmd4.CommandType = System.Data.CommandType.Text;
                    dbCmd4.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                    dbCmd4.ExecNonQuery();
                }

                strPostingSteps = "Posting Statement";
                using (var dbCmd4 = Db.CreateCommand())
                {
                    dbCmd4.CommandText = @"EXEC dbo.pfPostSupInvoiceToStatement @DocumentNumber";
                    dbCmd4.CommandType = System.Data.CommandType.Text;
                    dbCmd4.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                    dbCmd4.ExecNonQuery();
                }

                strPostingSteps = "Posting EInvoice";
                using (var dbCmd4 = Db.CreateCommand())
                {
                    dbCmd4.CommandText = @"EXEC dbo.pfPostSupInvoiceEInvoice @DocumentNumber";
                    dbCmd4.CommandType = System.Data.CommandType.Text;
                    dbCmd4.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                    dbCmd4.ExecuteNonQuery();
                }

                // GST posting still runs, although every tax amount on this invoice is zero.
                strPostingSteps = "Posting GST";
                using (var dbCmd4 = Db.CreateCommand())
                {
                    dbCmd4.CommandText = @"EXEC dbo.pfPostSupInvoiceGST @DocumentNumber";
                    dbCmd4.CommandType = System.Data.CommandType.Text;
                    dbCmd4.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                    dbCmd4.ExecNonQuery();
                }

                strPostingSteps = "Posting Account";
                using (var dbCmd4 = Db.CreateCommand())
                {
                    dbCmd4.CommandText = @"EXEC dbo.pfPostSupInvoiceAccount @DocumentNumber";
                    dbCmd4.CommandType = System.Data.CommandType.Text;
                    dbCmd4.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                    dbCmd4.ExecNonQuery();
                }

                // Stock is posted last.
                strPostingSteps = "Posting Stock";
                using (var dbCmd4 = Db.CreateCommand())
                {
                    dbCmd4.CommandText = @"EXEC dbo.pfPostSupInvoiceStock @DocumentNumber";
                    dbCmd4.CommandType = System.Data.CommandType.Text;
                    dbCmd4.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                    dbCmd4.ExecNonQuery();
                }
            }
            catch (Exception ex)
            {
                // This follows the same one-rule pattern as the save handler. The commit has
                // already happened, so the invoice and any posting steps that finished before the
                // failure remain in the database.
                myValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    // For example, a failure in the GST procedure reports "Document failed to post
                    // at [Posting GST]", followed by the document number and the database message.
                    String errorMsg = String.Format(@"Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupInvoiceMID, Environment.NewLine, ex.Message);
                    var validationFailure = new ValidationFailure(propName, errorMsg, docHeader.AcSupInvoiceMID, @"DocumentPosting");
                    context.AddFailure(validationFailure);
                });

                generalValidationResult = myValidator.Validate(request.SupplierInvoice);

                if (!generalValidationResult.IsValid)
                {
                    throw generalValidationResult.ToException();
                }
            }

            // End Posting

            var vwReturn = new SupplierInvoiceSimple_Currency();

            // Read back from the database, so the response reflects what was stored and posted,
            // not the request.
            vwReturn.DocumentHeader = Db.Single<AcSupInvoiceMSimple_Currency>(x => x.AcSupInvoiceMID == docHeader.AcSupInvoiceMID);
            // Sorted by ItemNo in memory after the select.
            vwReturn.DocumentDetails = Db.Select<AcSupInvoiceDSimple_Currency>(o => o.AcSupInvoiceMID == docHeader.AcSupInvoiceMID).OrderBy(p => p.ItemNo).ToList();

            // This is reached only when the save and every posting step succeeded.
            return new CreateSupplierInvoiceSimple_Currency_Response
            {
                SupplierInvoice = vwReturn
            };
        }
    }
}
