/*
 * Creates a supplier invoice from a simplified request in a single Post handler. It checks the
 * request shape, then that the invoice ID is new and that the location, supplier and each line's
 * stock and UOM exist. It then builds the full header, detail and serial rows, with GST figures
 * zeroed and e-invoice fields copied from the supplier and the buying company. One shared
 * validator collects failures as custom rules and is re-run at checkpoints, so any problem throws
 * before anything is written. The rows are saved in one transaction, a fixed chain of stored
 * procedures then posts the document, and the stored document is read back as the response.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using ServiceStack;
using ServiceStack.Auth;
using ServiceStack.OrmLite;
using ServiceStack.Web;
using System.Data;
using ServiceStack.FluentValidation;
using FluentValidation = ServiceStack.FluentValidation;
using SelreVik.ServiceInterface;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.IO.Compression;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every request to this service must come from an authenticated session; the Post handler
    /// below also needs the supplier invoice add permission.
    /// </summary>
    [Authenticate]
    public class SupplierInvoicesSimpleService : Service
    {
        private const int PageCount = 20;

        /// <summary>
        /// Handles CreateSupplierInvoiceSimple from start to finish and returns the invoice as
        /// stored after posting. Validation problems, save errors and posting errors all surface as
        /// a validation exception from the shared validator. Each carries its own error code, such
        /// as RecordExists, RecordNotExists, SerialNumberMismatch, QuantityOvermatched,
        /// DocumentSaving or DocumentPosting.
        /// </summary>
        [RequiredPermission("SupplierInvoice-Transaction.ADD")]
        public object Post(CreateSupplierInvoiceSimple request)
        {
            // Sets a 600-second command timeout on this connection, so the lookups, saves and
            // posting procedures below run under that limit rather than the provider default.
            OrmLiteConfig.SetCommandTimeout(Db, 600);

            // Maps the request DTOs onto the simple header and detail types by matching property
            // names. The full entities and the two lists are built up in memory and are only
            // written in the Saving region.
            AcSupInvoiceMSimple docHeader = request.SupplierInvoice.DocumentHeader.ConvertTo<AcSupInvoiceMSimple>();
            List<AcSupInvoiceDSimple> docDetails = request.SupplierInvoice.DocumentDetails.ConvertTo<List<AcSupInvoiceDSimple>>();
            AcSupInvoiceM acSupInvoiceM = new AcSupInvoiceM();
            List<AcSupInvoiceD> listAcSupInvoiceD = new List<AcSupInvoiceD>();
            List<AcSupInvoiceDSerial> listAcSupInvoiceDSerial = new List<AcSupInvoiceDSerial>();

            #region Preliminary Validation
            SupplierInvoiceSimple_Add_Validator vali = new SupplierInvoiceSimple_Add_Validator();
            FluentValidation.Results.ValidationResult results = new FluentValidation.Results.ValidationResult();
            // The first validator checks only the request's own fields, so a malformed request
            // throws here before any database lookup is made.
            results = vali.Validate(request.SupplierInvoice);
            if (!results.IsValid) { throw results.ToException(); }

            // Shared validator that collects every later check as a custom rule on the whole
            // request. Rules are only added and never removed, so each later Validate call re-runs
            // every rule added so far.
            SupplierInvoiceSimpleValidator svali = new SupplierInvoiceSimpleValidator();

            // Checking AcSupInvoiceMID is An Existing Document. 
            var cmdInvoiceExists = Db.CreateCommand();
            // Existence probe: ExecuteScalar returns null when no row matches, so a non-null
            // result means the invoice ID is already used.
            cmdInvoiceExists.CommandText = "SELECT 1 As Record FROM AcSupInvoiceM WHERE AcSupInvoiceMID = @AcSupInvoiceMID";
            cmdInvoiceExists.CommandType = System.Data.CommandType.Text;
            cmdInvoiceExists.Parameters.Add(Db.CreateParam("AcSupInvoiceMID", docHeader.AcSupInvoiceMID));
            if (cmdInvoiceExists.ExecuteScalar() != null)
            {
                // The rule body reports its failure unconditionally; the rule is registered only
                // when the duplicate was found, so the next Validate call fails with code
                // RecordExists.
                svali.RuleFor(r => r).Custom((r, context) =>
                {
                    context.AddFailure(new FluentValidation.Results.ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"),
                     string.Format("Record already exists. Invoice Number: {0}", docHeader.AcSupInvoiceMID), docHeader.AcSupInvoiceMID, "RecordExists"));
                });
            }

            var cmdLocationExists = Db.CreateCommand();
            cmdLocationExists.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmdLocationExists.CommandType = System.Data.CommandType.Text;
            cmdLocationExists.Parameters.Add(Db.CreateParam("AcLocationID", docHeader.AcLocationID));
            // A null scalar means the location row is missing. The failure is tagged with the
            // invoice ID as its attempted value, not the location ID.
            if (cmdLocationExists.ExecuteScalar() == null)
            {
                svali.RuleFor(r => r).Custom((r, context) =>
                {
                    context.AddFailure(new FluentValidation.Results.ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"),
                     string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID), docHeader.AcSupInvoiceMID, "RecordNotExists"));
                });
            }

            var cmdSupplierExists = Db.CreateCommand();
            cmdSupplierExists.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            cmdSupplierExists.CommandType = System.Data.CommandType.Text;
            cmdSupplierExists.Parameters.Add(Db.CreateParam("AcSupplierID", docHeader.AcSupplierID));
            // Same pattern for the supplier. The supplier's term and currency are read later and
            // depend on this row existing.
            if (cmdSupplierExists.ExecuteScalar() == null)
            {
                svali.RuleFor(r => r).Custom((r, context) =>
                {
                    context.AddFailure(new FluentValidation.Results.ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"),
                     string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID), docHeader.AcSupInvoiceMID, "RecordNotExists"));
                });
            }

            // All three header checks are reported together in one exception, so a request with
            // both an unknown location and an unknown supplier shows both messages.
            results = svali.Validate(request.SupplierInvoice);
            if (!results.IsValid) { throw results.ToException(); }
            #endregion

            #region getAcSupInvoiceM value
            // The company is found through the location, which the checks above have confirmed
            // exists. Every later company-level lookup uses this ID.
            string AcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String) });
            string sUserID = "WEB API";

            List<AcCompanySystemSetting> l_compsystemsetting = null;
            // Company settings supply the default accounts, department, job and the consolidation
            // day offset. Only the first returned row is used throughout.
            l_compsystemsetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoGSTInputControl, AccountNoSalesReturn, " +
                                        "AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, EInvoiceMYSConsolidateByDaysAfterMonth " +
                                            "FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { Db.CreateParam("AcCompanyID", AcCompanyID, dbType: DbType.String) });

            List<AcSupplier> l_supplier = null;
            // Supplier term and currency come from the supplier master, not from the request.
            l_supplier = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new[] { Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, dbType: DbType.String) });

            // Header values are filled from three sources: company settings for accounts and
            // department or job, the supplier for term and currency, and the request for identity,
            // dates, remarks and the cent balance.
            acSupInvoiceM.AcAccountDepartmentID = l_compsystemsetting[0].AcAccountDepartmentID;
            acSupInvoiceM.AcAccountJobID = l_compsystemsetting[0].AcAccountJobID;
            acSupInvoiceM.AcCompanyID = AcCompanyID;
            acSupInvoiceM.AccountNoDiscount = l_compsystemsetting[0].AccountNoSalesDiscount;
            acSupInvoiceM.AccountNoTax = l_compsystemsetting[0].AccountNoSalesTax;
            acSupInvoiceM.AccountNoTrade = l_compsystemsetting[0].AccountNoTradeDebtorControl;
            acSupInvoiceM.AcCurrencyID = l_supplier[0].AcCurrencyID;
            acSupInvoiceM.AcSupInvoiceMID = docHeader.AcSupInvoiceMID;
            acSupInvoiceM.AcSupplierID = docHeader.AcSupplierID;
            acSupInvoiceM.AcLocationID = docHeader.AcLocationID;
            acSupInvoiceM.SupplierInvoiceNumber = docHeader.SupplierInvoiceNumber;
            acSupInvoiceM.AcTermID = l_supplier[0].AcTermID;
            acSupInvoiceM.CreateBy = sUserID;
            acSupInvoiceM.CreateDate = DateTime.Now;
            // Currency rate is fixed at 1, so every Local* amount below is a plain copy of the
            // matching document amount.
            acSupInvoiceM.CurrencyRate = 1;
            acSupInvoiceM.AccountNoGSTForDiscount = l_compsystemsetting[0].AccountNoGSTInputControl;
            acSupInvoiceM.GSTDocumentDate = docHeader.DocumentDate.Date;
            acSupInvoiceM.AcPurchaseGroupMID = "SYSTEM";
            // Header totals are sums over the request's detail lines. For example, lines with
            // gross 100 and 50, discounts 10 and 0, and totals 90 and 50 give gross 150, discount
            // 10 and total price 140.
            acSupInvoiceM.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            acSupInvoiceM.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            acSupInvoiceM.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            acSupInvoiceM.DocumentNetAmount = acSupInvoiceM.DocumentItemTotalPrice;
            acSupInvoiceM.DocumentCentBalance = docHeader.DocumentCentBalance;
            // Final amount is the net amount plus the cent balance; in the example above, a cent
            // balance of 0.02 gives 140.02.
            acSupInvoiceM.DocumentFinalAmount = acSupInvoiceM.DocumentNetAmount + acSupInvoiceM.DocumentCentBalance;
            acSupInvoiceM.DocumentDate = docHeader.DocumentDate.Date;
            acSupInvoiceM.DocumentDiscountAmount = 0;
            acSupInvoiceM.DocumentDiscountType = "";
            // GST is disabled and the GST amount is 0, so each WithGST and WithoutGST pair carries
            // the same total.
            acSupInvoiceM.DocumentItemDiscountAmountWithGST = acSupInvoiceM.DocumentItemDiscountTotal;
            acSupInvoiceM.DocumentItemDiscountAmountWithoutGST = acSupInvoiceM.DocumentItemDiscountTotal;
            acSupInvoiceM.DocumentItemGrossTotalWithGST = acSupInvoiceM.DocumentItemGrossTotal;
            acSupInvoiceM.DocumentItemGrossTotalWithoutGST = acSupInvoiceM.DocumentItemGrossTotal;
            acSupInvoiceM.DocumentItemGSTAmount = 0m;
            acSupInvoiceM.DocumentItemLocalGSTAmount = 0;
            acSupInvoiceM.DocumentItemTotalPriceWithGST = acSupInvoiceM.DocumentItemTotalPrice;
            acSupInvoiceM.DocumentItemTotalPriceWithoutGST = acSupInvoiceM.DocumentItemTotalPrice;
            acSupInvoiceM.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            acSupInvoiceM.DocumentLocalDiscountAmount = 0;
            acSupInvoiceM.DocumentLocalFinalAmount = acSupInvoiceM.DocumentFinalAmount;
            acSupInvoiceM.DocumentLocalItemDiscountTotalWithGST = acSupInvoiceM.DocumentItemDiscountTotal;
            acSupInvoiceM.DocumentLocalItemDiscountTotalWithoutGST = acSupInvoiceM.DocumentItemDiscountTotal;
            acSupInvoiceM.DocumentLocalItemGrossTotal = acSupInvoiceM.DocumentItemGrossTotal;
            acSupInvoiceM.DocumentLocalItemGrossTotalWithGST = acSupInvoiceM.DocumentItemGrossTotal;
            acSupInvoiceM.DocumentLocalItemGrossTotalWithoutGST = acSupInvoiceM.DocumentItemGrossTotal;
            acSupInvoiceM.DocumentLocalItemTotalPrice = acSupInvoiceM.DocumentItemTotalPrice;
            acSupInvoiceM.DocumentLocalNetAmount = acSupInvoiceM.DocumentItemTotalPrice;
            acSupInvoiceM.DocumentNetAmount = acSupInvoiceM.DocumentItemTotalPrice;
            acSupInvoiceM.DocumentNote = "";
            acSupInvoiceM.DocumentRemark = docHeader.DocumentRemark;
            acSupInvoiceM.EditBy = sUserID;
            acSupInvoiceM.EditDate = DateTime.Now;
            acSupInvoiceM.ExtraRemark1 = docHeader.ExtraRemark1;
            acSupInvoiceM.ExtraRemark2 = docHeader.ExtraRemark2;
            acSupInvoiceM.ExtraRemark3 = docHeader.ExtraRemark3;
            acSupInvoiceM.ExtraRemark4 = docHeader.ExtraRemark4;
            // Y/N flags are stored as strings. The document starts uncancelled, and GST, SLT and
            // SVT are all disabled.
            acSupInvoiceM.IsCancel = "N";
            acSupInvoiceM.IsEnableGST = "N";
            acSupInvoiceM.IsEnableSLT = "N";
            acSupInvoiceM.IsEnableSVT = "N";
            acSupInvoiceM.RefDocumentNo = docHeader.RefDocumentNo;
            acSupInvoiceM.SSTExemptionCertNumber = "";
            acSupInvoiceM.Stamp = 0;

            SupplierInvoiceSimpleValidator validator = new SupplierInvoiceSimpleValidator();

            // Whether e-invoicing applies depends on both the document date and the company. The
            // result is stored as a Y/N flag and also decides whether consolidation dates are set.
            bool bIsEnableEInvoiceMYS = EInvoiceMYSHelper.GetInstance().IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, AcCompanyID);

            EInvoiceMYSHelper.GetInstance().GetCompanySystemSetting(AcCompanyID);

            // Company and supplier records from the helper supply the buyer and supplier e-invoice
            // identity fields copied further below.
            AcCompany myCompany = EInvoiceMYSHelper.GetInstance().GetAcCompany(AcCompanyID);

            AcSupplier mySupplier = EInvoiceMYSHelper.GetInstance().GetAcSupplier(docHeader.AcSupplierID);

            acSupInvoiceM.IsEnableEInvoiceMYS = EInvoiceMYSHelper.BooleanToStringYN(bIsEnableEInvoiceMYS);
            acSupInvoiceM.IsConsolidatedEInvoice = "N";
            acSupInvoiceM.EInvoiceDocumentNumber_Consolidated = string.Empty;
            // Only a supplier flagged as self-billed gets an e-invoice flow of "Ready to Submit"
            // with document type "11". Any other value, including null, marks the flow and type as
            // not applicable.
            if (mySupplier.EInvoiceIsSelfBilledSupplier == "Y")
            {
                acSupInvoiceM.AcEInvoiceDocumentFlowID = "Ready to Submit";
                acSupInvoiceM.AcEInvoiceDocumentTypeID = "11";
            }
            else
            {
                acSupInvoiceM.AcEInvoiceDocumentFlowID = "Not Applicable";
                acSupInvoiceM.AcEInvoiceDocumentTypeID = "NA";
            }

            // Consolidation dates are set only when e-invoicing is enabled; otherwise the three
            // fields keep whatever the new header object started with.
            if (bIsEnableEInvoiceMYS)
            {
                DateTime ConsolidateEInvoiceDocumentDate = docHeader.DocumentDate.Date;
                // The start is the first day of the month after the document date; AddMonths also
                // rolls a December document into January of the next year.
                DateTime ConsolidateEInvoiceDocumentDateStart = new DateTime(ConsolidateEInvoiceDocumentDate.AddMonths(1).Year, ConsolidateEInvoiceDocumentDate.AddMonths(1).Month, 1);
                DateTime ConsolidateEInvoiceScheduledSubmitDateFrom = ConsolidateEInvoiceDocumentDate;
                // The eligible window runs from the document date to the 7th of the following
                // month. The scheduled date is the company's day setting counted from that month's
                // first day. With a setting of 10, a document dated the 15th is scheduled for the
                // 10th of next month; a setting of 0 falls on the last day of the document's own
                // month.
                DateTime ConsolidateEInvoiceScheduledSubmitDateFromSpecial = new DateTime(ConsolidateEInvoiceDocumentDateStart.Year, ConsolidateEInvoiceDocumentDateStart.Month, 7);
                DateTime ConsolidateEInvoiceScheduledSubmitDate = ConsolidateEInvoiceDocumentDateStart.AddDays(l_compsystemsetting[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);

                //Set EInvoice Consolidated Submit Date
                acSupInvoiceM.ConsolidatedEInvoiceEligibleSubmitDateFrom = ConsolidateEInvoiceScheduledSubmitDateFrom;
                acSupInvoiceM.ConsolidatedEInvoiceEligibleSubmitDateTo = ConsolidateEInvoiceScheduledSubmitDateFromSpecial;
                acSupInvoiceM.ConsolidatedEInvoiceScheduledSubmitDate = ConsolidateEInvoiceScheduledSubmitDate;
            }

            // Supplier e-invoice registration details are copied as they stand on the supplier
            // record, one registration-number field per ID type.
            acSupInvoiceM.EInvoiceRegName_Supplier = mySupplier.EInvoiceRegName;
            acSupInvoiceM.EInvoiceRegTIN_Supplier = mySupplier.EInvoiceRegTIN;
            acSupInvoiceM.EInvoiceRegNumber_Supplier = mySupplier.EInvoiceRegNumber;
            acSupInvoiceM.EInvoiceSupplierIsMalaysian = mySupplier.EInvoiceIsMalaysian;
            acSupInvoiceM.EInvoiceSupplierRegType = mySupplier.EInvoiceRegType;

            acSupInvoiceM.EInvoiceSupplierRegNumber_NRIC = mySupplier.EInvoiceRegNumber_NRIC;
            acSupInvoiceM.EInvoiceSupplierRegNumber_PASSPORT = mySupplier.EInvoiceRegNumber_PASSPORT;
            acSupInvoiceM.EInvoiceSupplierRegNumber_BRN = mySupplier.EInvoiceRegNumber_BRN;
            acSupInvoiceM.EInvoiceSupplierRegNumber_ARMY = mySupplier.EInvoiceRegNumber_ARMY;

            acSupInvoiceM.EInvoiceRegSSTNumber_Supplier = mySupplier.EInvoiceRegSSTNumber;
            acSupInvoiceM.EInvoiceRegTourismTaxRegNumber_Supplier = mySupplier.EInvoiceRegTourismTaxRegNumber;
            acSupInvoiceM.EInvoiceRegEmail_Supplier = mySupplier.EInvoiceRegEmail;
            acSupInvoiceM.AcEInvoiceSupplierMSICID_Supplier = mySupplier.AcEInvoiceSupplierMSICID;
            acSupInvoiceM.EInvoiceRegBusinessActivityDescription_Supplier = mySupplier.EInvoiceRegBusinessActivityDescription;
            //Supplier Address is Billing Address Only
            acSupInvoiceM.EInvoiceAddressLine0_Supplier = mySupplier.EInvoiceAddressLine0;
            acSupInvoiceM.EInvoiceAddressLine1_Supplier = mySupplier.EInvoiceAddressLine1;
            acSupInvoiceM.EInvoiceAddressLine2_Supplier = mySupplier.EInvoiceAddressLine2;
            acSupInvoiceM.EInvoiceAddressPostalZone_Supplier = mySupplier.EInvoiceAddressPostalZone;
            acSupInvoiceM.EInvoiceAddressCityName_Supplier = mySupplier.EInvoiceAddressCityName;
            acSupInvoiceM.AcEInvoiceAddressStateID_Supplier = mySupplier.AcEInvoiceAddressStateID;
            acSupInvoiceM.AcEInvoiceAddressCountryID_Supplier = mySupplier.AcEInvoiceAddressCountryID;
            acSupInvoiceM.EInvoiceRegContactNumber_Supplier = mySupplier.EInvoiceRegContactNumber;

            // The buying side of the e-invoice is the company that owns the location, so its
            // registration details fill the Buyer fields.
            acSupInvoiceM.EInvoiceRegName_Buyer = myCompany.EInvoiceRegName;
            acSupInvoiceM.EInvoiceRegTIN_Buyer = myCompany.EInvoiceRegTIN;
            acSupInvoiceM.EInvoiceRegNumber_Buyer = myCompany.EInvoiceRegNumber;
            acSupInvoiceM.EInvoiceBuyerIsMalaysian = myCompany.EInvoiceIsMalaysian;
            acSupInvoiceM.EInvoiceBuyerRegType = myCompany.EInvoiceRegType;

            acSupInvoiceM.EInvoiceBuyerRegNumber_NRIC = myCompany.EInvoiceRegNumber_NRIC;
            acSupInvoiceM.EInvoiceBuyerRegNumber_PASSPORT = myCompany.EInvoiceRegNumber_PASSPORT;
            acSupInvoiceM.EInvoiceBuyerRegNumber_BRN = myCompany.EInvoiceRegNumber_BRN;
            acSupInvoiceM.EInvoiceBuyerRegNumber_ARMY = myCompany.EInvoiceRegNumber_ARMY;

            acSupInvoiceM.EInvoiceRegSSTNumber_Buyer = myCompany.EInvoiceRegSSTNumber;
            acSupInvoiceM.EInvoiceRegEmail_Buyer = myCompany.EInvoiceRegEmail;
            //When Document is Created, Buyer Address is Now Billing Address Only

            acSupInvoiceM.EInvoiceAddressLine0_Buyer = myCompany.EInvoiceAddressLine0;
            acSupInvoiceM.EInvoiceAddressLine1_Buyer = myCompany.EInvoiceAddressLine1;
            acSupInvoiceM.EInvoiceAddressLine2_Buyer = myCompany.EInvoiceAddressLine2;
            acSupInvoiceM.EInvoiceAddressPostalZone_Buyer = myCompany.EInvoiceAddressPostalZone;
            acSupInvoiceM.EInvoiceAddressCityName_Buyer = myCompany.EInvoiceAddressCityName;
            acSupInvoiceM.AcEInvoiceAddressStateID_Buyer = myCompany.AcEInvoiceAddressStateID;
            acSupInvoiceM.AcEInvoiceAddressCountryID_Buyer = myCompany.AcEInvoiceAddressCountryID;
            acSupInvoiceM.EInvoiceRegContactNumber_Buyer = myCompany.EInvoiceRegContactNumber;

            // The version comes from the company's endpoint data when the helper returns any, and
            // falls back to "1.0" when it returns null.
            MyInvoisEndpoints myInvoiceEInvoiceData = EInvoiceMYSHelper.GetInstance().InitEInvoiceData(AcCompanyID);
            if (myInvoiceEInvoiceData != null)
            {
                acSupInvoiceM.EInvoiceVersion = myInvoiceEInvoiceData.EInvoiceVersion;
            }
            else
            {
                acSupInvoiceM.EInvoiceVersion = "1.0";
            }

            // The e-invoice document number reuses the invoice ID. No original validation UUID or
            // cancel reason exists for a new document.
            acSupInvoiceM.EInvoiceDocumentNumber = acSupInvoiceM.AcSupInvoiceMID;
            acSupInvoiceM.EInvoiceValidationUUID_Original = string.Empty;
            acSupInvoiceM.EInvoiceCancelReason = string.Empty;
            acSupInvoiceM.EInvoiceDate = docHeader.DocumentDate.Date;
            // The e-invoice timestamp combines the document's date with the server's current time
            // of day.
            acSupInvoiceM.EInvoiceDateTime = docHeader.DocumentDate.Date + DateTime.Now.TimeOfDay;
            acSupInvoiceM.EInvoiceIssuerDigitalSignature = string.Empty;
            // E-invoice currency follows the supplier's currency, but the rate stays 1, the same
            // as the header.
            acSupInvoiceM.AcEInvoiceCurrencyID = mySupplier.AcCurrencyID;
            acSupInvoiceM.EInvoiceCurrencyRate = 1;
            acSupInvoiceM.AcEInvoiceBillingFrequencyID = null;
            acSupInvoiceM.EInvoiceBillingPeriodStartDate = null;
            acSupInvoiceM.EInvoiceBillingPeriodEndDate = null;
            acSupInvoiceM.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            acSupInvoiceM.EInvoiceDocumentTaxAmountPerTaxType = 0;
            acSupInvoiceM.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0;
            acSupInvoiceM.EInvoiceDocumentTaxExemptionDetails = null;
            acSupInvoiceM.EInvoiceDocumentAmountExemptedFromTax = 0;
            acSupInvoiceM.EInvoiceTotalFeeChargeAmount = 0;
            // E-invoice totals are derived from the header amounts set above. The rounding amount
            // is the cent balance, the tax total is the zero GST amount, and the payable amount is
            // the final amount.
            acSupInvoiceM.EInvoiceRoundingAmount = acSupInvoiceM.DocumentLocalCentBalance;
            acSupInvoiceM.EInvoiceTotalTaxAmount = acSupInvoiceM.DocumentItemGSTAmount;
            acSupInvoiceM.EInvoiceTotalNetAmount = acSupInvoiceM.DocumentItemTotalPriceWithoutGST;
            // With no document discount and zero GST, total excluding tax and total including tax
            // both equal the item total price; in the earlier example, both are 140.
            acSupInvoiceM.EInvoiceTotalExcludingTax = acSupInvoiceM.DocumentItemTotalPriceWithoutGST - acSupInvoiceM.DocumentDiscountAmount;
            acSupInvoiceM.EInvoiceTotalIncludingTax = acSupInvoiceM.EInvoiceTotalExcludingTax + acSupInvoiceM.DocumentItemGSTAmount;
            acSupInvoiceM.EInvoiceTotalPayableAmount = acSupInvoiceM.DocumentFinalAmount;
            acSupInvoiceM.AcEInvoicePaymentModeID = null;
            acSupInvoiceM.EInvoiceSupplierBankAccountNumber = null;
            acSupInvoiceM.EInvoicePaymentTerms = null;
            acSupInvoiceM.EInvoicePrePaymentAmount = 0;
            acSupInvoiceM.EInvoicePrePaymentDate = null;
            acSupInvoiceM.EInvoicePrePaymentDateTime = null;
            acSupInvoiceM.EInvoicePrePaymentReferenceNumber = null;
            acSupInvoiceM.EInvoiceBillReferenceNumber = null;
            // Shipping is marked not applicable and billing is treated as the same as shipping.
            // Recipient fields are left null except for the Malaysian "Y" and registration type
            // "BRN" defaults.
            acSupInvoiceM.EInvoiceIsShippingRecipientApplicable = "N";
            acSupInvoiceM.EInvoiceIsBillingSameAsShipping = "Y";
            acSupInvoiceM.EInvoiceShippingRecipientName = null;
            acSupInvoiceM.EInvoiceShippingRecipientAddressLine0 = null;
            acSupInvoiceM.EInvoiceShippingRecipientAddressLine1 = null;
            acSupInvoiceM.EInvoiceShippingRecipientAddressLine2 = null;
            acSupInvoiceM.EInvoiceShippingRecipientAddressPostalZone = null;
            acSupInvoiceM.EInvoiceShippingRecipientAddressCityName = null;
            acSupInvoiceM.AcEInvoiceAddressStateID_ShippingRecipient = null;
            acSupInvoiceM.AcEInvoiceAddressCountryID_ShippingRecipient = null;
            acSupInvoiceM.EInvoiceShippingRecipientTIN = null;
            acSupInvoiceM.EInvoiceShippingRecipientRegNumber = null;
            acSupInvoiceM.EInvoiceShippingRecipientIsMalaysian = "Y";
            acSupInvoiceM.EInvoiceShippingRecipientRegType = "BRN";

            acSupInvoiceM.EInvoiceShippingRecipientRegNumber_NRIC = null;
            acSupInvoiceM.EInvoiceShippingRecipientRegNumber_PASSPORT = null;
            acSupInvoiceM.EInvoiceShippingRecipientRegNumber_BRN = null;
            acSupInvoiceM.EInvoiceShippingRecipientRegNumber_ARMY = null;


            acSupInvoiceM.EInvoiceCustomsFormReferenceNumber = null;
            acSupInvoiceM.EInvoiceIncoterms = null;
            acSupInvoiceM.EInvoiceFreeTradeAgreement = null;
            acSupInvoiceM.EInvoiceAuthorisationNumberForCertifiedExporter = null;
            acSupInvoiceM.EInvoiceCustomsFormNo2ReferenceNumber = null;

            // Additional discounts, additional fees and other charges are all disabled with zero
            // amounts.
            acSupInvoiceM.EInvoiceAdditionalDiscountAmount = 0;
            acSupInvoiceM.EInvoiceAdditionalFeeAmount = 0;
            acSupInvoiceM.EInvoiceOtherChargesIsEnabled = "N";
            acSupInvoiceM.EInvoiceOtherChargesAmount = 0;
            acSupInvoiceM.EInvoiceOtherChargesReason = null;

            // Each detail line is validated, checked against stock master data and converted into
            // a detail entity, plus one serial entity per serial number. A failing line throws
            // before later lines are looked at.
            foreach (AcSupInvoiceDSimple detRow in docDetails)
            {
                // Null match fields are replaced with defaults, so the match checks below see "N"
                // or empty strings instead of null.
                if (detRow.MatchIsActive == null) { detRow.MatchIsActive = "N"; }
                if (detRow.MatchType == null) { detRow.MatchType = ""; }
                if (detRow.MatchDocumentNo == null) { detRow.MatchDocumentNo = ""; }

                List<Acvw_AcStockCompany> lAcvw_AcStockCompany = new List<Acvw_AcStockCompany>();
                // A line whose stock ID and UOM ID are both exactly empty skips the lookup and
                // uses a placeholder row with default values. Its null serial flag then matches
                // neither serial rule, and its empty account fields fall back to company accounts.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    var data = new Acvw_AcStockCompany();
                    lAcvw_AcStockCompany.Add(data);
                }
                else
                {
                    // The stock must exist for this company with this exact UOM. The first row
                    // supplies the serial flag, barcode, sales accounts and e-invoice tax and
                    // classification IDs.
                    lAcvw_AcStockCompany = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, StockIsSerialNumber, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, " +
                                                "AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { Db.CreateParam("AcCompanyID", AcCompanyID, dbType: DbType.String),
                                        Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String), Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String) });
                }
                // No matching stock row means a RecordNotExists failure, which is validated right
                // away. This is what guarantees the [0] lookups below have a row to read.
                if (lAcvw_AcStockCompany.Count == 0)
                {
                    svali.RuleFor(r => r).Custom((r, context) =>
                    {
                        context.AddFailure(new FluentValidation.Results.ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"),
                         string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID), docHeader.AcSupInvoiceMID, "RecordNotExists"));
                    });
                    results = svali.Validate(request.SupplierInvoice);
                    if (!results.IsValid) { throw results.ToException(); }
                }


                // RequireAcSupInvoiceDSerialSimple
                if (lAcvw_AcStockCompany[0].StockIsSerialNumber == "Y")
                {
                    svali.RuleFor(r => r).Custom((r, context) =>
                    {
                        if (detRow.AcSupInvoiceDSerialSimple == null || detRow.AcSupInvoiceDSerialSimple.Count != detRow.ItemQuantity)
                        {
                            context.AddFailure(new FluentValidation.Results.ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("SerialStock"),
                             detRow.AcSupInvoiceDSerialSimple == null ? "Is Serial Number Stock. Stock ID: " + detRow.AcStockID + "; UOM ID: " + detRow.AcStockUOMID + ". Please add AcSupInvoiceDSerialSimple." :
                                string.Format("The count of serial numbers ({0}) must be equal to the ItemQuantity ({1}). Stock ID: {2}; UOM ID: {3}.",
                                 detRow.AcSupInvoiceDSerialSimple.Count, detRow.ItemQuantity, detRow.AcStockID, detRow.AcStockUOMID), docHeader.AcSupInvoiceMID, "SerialNumberMismatch"));
                        }
                    });
                }

                // Non-serialised stock must not carry serial numbers. Both an empty list and a
                // null list are accepted.
                if (lAcvw_AcStockCompany[0].StockIsSerialNumber == "N" && detRow.AcSupInvoiceDSerialSimple != null && detRow.AcSupInvoiceDSerialSimple.Any())
                {
                    svali.RuleFor(r => r).Custom((r, context) =>
                    {
                        context.AddFailure(new FluentValidation.Results.ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("SerialStock"),
                         string.Format("Is not Serial Number Stock . Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID), docHeader.AcSupInvoiceMID, "Unnecessary AcSupInvoiceDSerialSimple"));
                    });
                }

                //Handle for Matched
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    // The only accepted match flags are "Y" and "N"; any other value such as "y"
                    // fails with code Invalid_YN.
                    if (detRow.MatchIsActive != "Y" && detRow.MatchIsActive != "N") //Must be either Y/N
                    {
                        svali.RuleFor(r => r).Custom((r, context) =>
                        {
                            context.AddFailure(new FluentValidation.Results.ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("MatchIsActive"),
                             string.Format("MatchIsActive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID), docHeader.AcSupInvoiceMID, "Invalid_YN"));
                        });
                    }
                    else if (detRow.MatchIsActive == "Y")
                    {
                        // For a matched line, the stored procedure returns the matched document
                        // line's remaining balance, and only its first row is used.
                        List<DocumentStockMatchInfo> docStockMatchInfo = Db.SqlList<DocumentStockMatchInfo>("EXEC dbo.pfGetDocumentStockMatchInfo @MatchType, @MatchDocumentNo, @MatchItemNo", new
                        {
                            MatchType = detRow.MatchType,
                            MatchDocumentNo = detRow.MatchDocumentNo,
                            MatchItemNo = detRow.MatchItemNo,
                        });

                        if (docStockMatchInfo.Count > 0)
                        {
                            // Quantity may not exceed that balance. For example, a balance of 5
                            // with a quantity of 6 fails as overmatched, while a quantity of 5
                            // passes.
                            if (docStockMatchInfo[0].ItemBalanceQuantity < detRow.ItemQuantity)
                            {
                                svali.RuleFor(r => r).Custom((r, context) =>
                                {
                                    context.AddFailure(new FluentValidation.Results.ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("QuantityOvermatched"),
                                     string.Format("Quantity overmatched. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}; Quantity Available for Matching: {3:n4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, docStockMatchInfo[0].ItemBalanceQuantity), docHeader.AcSupInvoiceMID, "QuantityOvermatched"));
                                });
                            }
                        }
                        else
                        {
                            // An empty result means the referenced match document line does not
                            // exist.
                            svali.RuleFor(r => r).Custom((r, context) =>
                            {
                                context.AddFailure(new FluentValidation.Results.ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("MatchInfoNotFound"),
                                 string.Format("Match document not exists. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}. Match Document Type: {3}; Match Document Number {4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, detRow.MatchType, detRow.MatchDocumentNo), docHeader.AcSupInvoiceMID, "RecordNotExists"));
                            });
                        }
                    }
                }
                //end of Matched Handling
                results = svali.Validate(request.SupplierInvoice);
                // Checkpoint for this line's rules. Because the rules are cumulative, it also
                // re-runs the serial rules of earlier lines.
                if (!results.IsValid) { throw results.ToException(); }

                AcSupInvoiceD acSupInvoiceD = new AcSupInvoiceD();

                #region getAcSupInvoiceD value
                // Each detail gets a fresh GUID key. ItemNo from the request serves as both item
                // number and display sequence, and it links the line to its serial rows.
                acSupInvoiceD.AcSupInvoiceDID = Guid.NewGuid().ToString();
                acSupInvoiceD.AcSupInvoiceMID = docHeader.AcSupInvoiceMID;
                acSupInvoiceD.ItemNo = detRow.ItemNo;
                acSupInvoiceD.ItemDisplaySeq = detRow.ItemNo;
                acSupInvoiceD.AcCompanyID = AcCompanyID;
                acSupInvoiceD.AcStockID = detRow.AcStockID;
                acSupInvoiceD.AcLocationID = docHeader.AcLocationID;
                acSupInvoiceD.AcStockUOMID = detRow.AcStockUOMID;
                acSupInvoiceD.ItemUnitPrice = detRow.ItemUnitPrice;
                acSupInvoiceD.ItemQuantity = detRow.ItemQuantity;
                acSupInvoiceD.ItemGrossTotal = detRow.ItemGrossTotal;
                // The discount amount's string form is stored in the discount type field.
                acSupInvoiceD.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                acSupInvoiceD.ItemDiscountAmount = detRow.ItemDiscountAmount;
                acSupInvoiceD.ItemTotalPrice = detRow.ItemTotalPrice;
                acSupInvoiceD.ItemCurrencyRate = 1;
                acSupInvoiceD.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                acSupInvoiceD.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                acSupInvoiceD.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                acSupInvoiceD.ItemRemark1 = detRow.ItemRemark1;
                acSupInvoiceD.ItemRemark2 = "";
                // Match fields get neutral defaults here and are overwritten from the request at
                // the end of this region.
                acSupInvoiceD.MatchIsActive = "N";
                acSupInvoiceD.MatchType = "";
                acSupInvoiceD.MatchDocumentNo = "";
                acSupInvoiceD.MatchItemNo = 0;
                acSupInvoiceD.CreateBy = sUserID;
                acSupInvoiceD.CreateDate = DateTime.Now;
                acSupInvoiceD.EditBy = sUserID;
                acSupInvoiceD.EditDate = DateTime.Now;
                acSupInvoiceD.Stamp = 0;
                acSupInvoiceD.AcTaxID = "";
                // Lines are marked GST-inclusive at 0 percent, so unit price, gross, discount and
                // total are each copied unchanged into both their with-GST and without-GST
                // variants.
                acSupInvoiceD.ItemIsGSTInclusive = "Y";
                acSupInvoiceD.ItemIsCapitalGoods = "N";
                acSupInvoiceD.ItemGSTPercent = 0;
                acSupInvoiceD.ItemUnitPriceInput = detRow.ItemUnitPrice;
                acSupInvoiceD.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                acSupInvoiceD.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                acSupInvoiceD.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                acSupInvoiceD.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                acSupInvoiceD.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                acSupInvoiceD.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                acSupInvoiceD.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                acSupInvoiceD.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                acSupInvoiceD.ItemGSTAmount = 0m;
                acSupInvoiceD.ItemLocalGSTAmount = 0;
                acSupInvoiceD.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                acSupInvoiceD.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                acSupInvoiceD.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                acSupInvoiceD.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                acSupInvoiceD.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                acSupInvoiceD.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                // A negative quantity is booked to a sales return account and any other quantity
                // to a sales account. The stock's own account is used first, and the company
                // default is used when the stock's account is null or empty.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(lAcvw_AcStockCompany[0].AccountNoSalesReturn))
                    {
                        acSupInvoiceD.AccountNoItem = lAcvw_AcStockCompany[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        acSupInvoiceD.AccountNoItem = l_compsystemsetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(lAcvw_AcStockCompany[0].AccountNoSales))
                    {
                        acSupInvoiceD.AccountNoItem = lAcvw_AcStockCompany[0].AccountNoSales;
                    }
                    else
                    {
                        acSupInvoiceD.AccountNoItem = l_compsystemsetting[0].AccountNoSales;
                    }
                }

                // Both GST account fields take the company's GST output control account;
                // department and job come from company settings, not from the line.
                acSupInvoiceD.AccountNoGST = l_compsystemsetting[0].AccountNoGSTOutputControl;
                acSupInvoiceD.AccountNoGST_SRCA_C = l_compsystemsetting[0].AccountNoGSTOutputControl;
                acSupInvoiceD.AcAccountDepartmentID = l_compsystemsetting[0].AcAccountDepartmentID;
                acSupInvoiceD.AcAccountJobID = l_compsystemsetting[0].AcAccountJobID;
                acSupInvoiceD.AcTariffID = "";
                acSupInvoiceD.StockBarcode = lAcvw_AcStockCompany[0].StockBarcode;
                acSupInvoiceD.ItemRemark3 = "";
                // E-invoice item description keeps at most the first 300 characters of the line
                // remark.
                acSupInvoiceD.EInvoiceItemDescription = detRow.ItemRemark1.Length <= 300 ? detRow.ItemRemark1 : detRow.ItemRemark1.Substring(0, 300);
                acSupInvoiceD.EInvoiceItemUnitPrice = acSupInvoiceD.ItemUnitPriceWithoutGST;
                acSupInvoiceD.EInvoiceItemTaxRate = 0;
                acSupInvoiceD.EInvoiceItemTaxAmount = 0;
                acSupInvoiceD.EInvoiceItemSubTotal = acSupInvoiceD.ItemGrossTotalWithoutGST;
                acSupInvoiceD.EInvoiceItemTotalExcludingTax = acSupInvoiceD.ItemTotalPriceWithoutGST;
                acSupInvoiceD.EInvoiceItemQuantity = detRow.ItemQuantity;
                // E-invoice measurement keeps at most the first 5 characters of the UOM ID.
                acSupInvoiceD.EInvoiceItemMeasurement = detRow.AcStockUOMID.Length <= 5 ? detRow.AcStockUOMID : detRow.AcStockUOMID.Substring(0, 5);
                acSupInvoiceD.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;
                // Tax type and classification for the e-invoice come from the stock master row,
                // empty for the placeholder row.
                acSupInvoiceD.AcEInvoiceItemTaxTypeID = lAcvw_AcStockCompany[0].AcEInvoiceItemTaxTypeID;
                acSupInvoiceD.AcEInvoiceItemClassificationID = lAcvw_AcStockCompany[0].AcEInvoiceItemClassificationID;

                // Empty match values fall back to "N" or an empty string; the non-null values were
                // already checked above.
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    acSupInvoiceD.MatchIsActive = detRow.MatchIsActive;
                }
                else
                {
                    acSupInvoiceD.MatchIsActive = "N";
                }
                if (!string.IsNullOrEmpty(detRow.MatchType))
                {
                    acSupInvoiceD.MatchType = detRow.MatchType;
                }
                else
                {
                    acSupInvoiceD.MatchType = "";
                }
                if (!string.IsNullOrEmpty(detRow.MatchDocumentNo))
                {
                    acSupInvoiceD.MatchDocumentNo = detRow.MatchDocumentNo;
                }
                else
                {
                    acSupInvoiceD.MatchDocumentNo = "";
                }

                acSupInvoiceD.MatchItemNo = detRow.MatchItemNo;
                #endregion

                listAcSupInvoiceD.Add(acSupInvoiceD);

                // A serial list is turned into rows whenever one is present; the rules above have
                // already required it to match the quantity for serialised stock.
                if (detRow.AcSupInvoiceDSerialSimple != null)
                {
                    foreach (var serialRow in detRow.AcSupInvoiceDSerialSimple)
                    {
                        // Re-runs every rule added so far before each serial row is built.
                        results = svali.Validate(request.SupplierInvoice);
                        if (!results.IsValid) { throw results.ToException(); }

                        #region Setting Value
                        // One serial row per serial number, each with quantity 1, sharing the
                        // detail line's document, item number, stock and UOM.
                        AcSupInvoiceDSerial acSupInvoiceDSerial = new AcSupInvoiceDSerial()
                        {
                            AcSupInvoiceDSerialID = Guid.NewGuid().ToString(),
                            AcSupInvoiceMID = docHeader.AcSupInvoiceMID,
                            ItemNo = detRow.ItemNo,
                            ItemDisplaySeq = detRow.ItemNo,
                            AcCompanyID = AcCompanyID,
                            AcStockID = detRow.AcStockID,
                            AcStockUOMID = detRow.AcStockUOMID,
                            StockSerialNumber = serialRow.StockSerialNumber,
                            ItemQuantity = 1,
                            ItemRemark1 = detRow.ItemRemark1,
                            ItemRemark2 = "",
                            CreateBy = sUserID,
                            CreateDate = DateTime.Now,
                            EditBy = sUserID,
                            EditDate = DateTime.Now,
                            Stamp = 0,
                            MatchIsActive = "N",
                            MatchItemNo = 0,
                        };

                        listAcSupInvoiceDSerial.Add(acSupInvoiceDSerial);
                        #endregion
                    }
                }
            }
            #endregion
            #region Saving

            // Header, details and serials are written in one transaction, header first, so a
            // failure on any row rolls back all of them.
            using (var trans = Db.OpenTransaction())
            {
                try
                {
                    Db.Save(acSupInvoiceM);
                    foreach (var o in listAcSupInvoiceD) { Db.Save(o); }
                    foreach (var o in listAcSupInvoiceDSerial) { Db.Save(o); }

                    trans.Commit();
                }
                catch (Exception ex)
                {
                    // After rolling back, the exception is turned into a DocumentSaving failure
                    // whose message shows the document number, a blank line and the exception
                    // message.
                    trans.Rollback();
                    svali.RuleFor(r => r).Custom((r, context) =>
                    {
                        context.AddFailure(new FluentValidation.Results.ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving"),
                         string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", acSupInvoiceM.AcSupInvoiceMID, Environment.NewLine, ex.Message), docHeader.AcSupInvoiceMID, "DocumentSaving"));
                    });
                    results = svali.Validate(request.SupplierInvoice);
                    if (!results.IsValid) { throw results.ToException(); }
                }
            }
            #endregion
            #region Posting
            // Holds the name of the posting step being run, so a failure message can say which
            // step failed.
            string strPostingSteps = "";
            try
            {
                // Posting runs after the commit and outside the transaction, so a failure partway
                // leaves the saved document and any earlier posting steps in place. The order is:
                // reset posting state, matching, statement, e-invoice, GST, account, stock.
                strPostingSteps = "Posting State";
                var cmdPostingState = Db.CreateCommand();
                cmdPostingState.CommandText = "EXEC dbo.pfPostSupInvoicePostingState @DocumentNumber, 'RESET'";
                cmdPostingState.CommandType = System.Data.CommandType.Text;
                cmdPostingState.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                cmdPostingState.ExecNonQuery();

                strPostingSteps = "Posting Matching";
                var cmdPostingMatching = Db.CreateCommand();
                cmdPostingMatching.CommandText = "EXEC dbo.pfPostSupInvoiceMatching @DocumentNumber";
                cmdPostingMatching.CommandType = System.Data.CommandType.Text;
                cmdPostingMatching.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                cmdPostingMatching.ExecNonQuery();

                strPostingSteps = "Posting Statement";
                var cmdPostingStatement = Db.CreateCommand();
                cmdPostingStatement.CommandText = "EXEC dbo.pfPostSupInvoiceToStatement @DocumentNumber";
                cmdPostingStatement.CommandType = System.Data.CommandType.Text;
                cmdPostingStatement.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                cmdPostingStatement.ExecNonQuery();

                strPostingSteps = "Posting EInvoice";
                var cmdPostingEInvoice = Db.CreateCommand();
                cmdPostingEInvoice.CommandText = "EXEC dbo.pfPostSupInvoiceEInvoice @DocumentNumber";
                cmdPostingEInvoice.CommandType = System.Data.CommandType.Text;
                cmdPostingEInvoice.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                cmdPostingEInvoice.ExecuteNonQuery();

                strPostingSteps = "Posting GST";
                var cmdPostingGST = Db.CreateCommand();
                cmdPostingGST.CommandText = "EXEC dbo.pfPostSupInvoiceGST @DocumentNumber";
                cmdPostingGST.CommandType = System.Data.CommandType.Text;
                cmdPostingGST.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                cmdPostingGST.ExecNonQuery();

                strPostingSteps = "Posting Account";
                var cmdPostingAccount = Db.CreateCommand();
                cmdPostingAccount.CommandText = "EXEC dbo.pfPostSupInvoiceAccount @DocumentNumber";
                cmdPostingAccount.CommandType = System.Data.CommandType.Text;
                cmdPostingAccount.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                cmdPostingAccount.ExecNonQuery();

                strPostingSteps = "Posting Stock";
                var cmdPostingStock = Db.CreateCommand();
                cmdPostingStock.CommandText = "EXEC dbo.pfPostSupInvoiceStock @DocumentNumber";
                cmdPostingStock.CommandType = System.Data.CommandType.Text;
                cmdPostingStock.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupInvoiceMID));
                cmdPostingStock.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // A posting failure is reported as DocumentPosting, with the failed step name and
                // the exception message.
                svali.RuleFor(r => r).Custom((r, context) =>
                {
                    context.AddFailure(new FluentValidation.Results.ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting"),
                     string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, acSupInvoiceM.AcSupInvoiceMID, Environment.NewLine, ex.Message), docHeader.AcSupInvoiceMID, "DocumentPosting"));
                });
                results = svali.Validate(request.SupplierInvoice);
                if (!results.IsValid) { throw results.ToException(); }
            }
            #endregion

            SupplierInvoiceSimple supplierInv = new SupplierInvoiceSimple();
            // The response is read back from the database rather than echoing the request, so it
            // shows the stored values after posting.
            supplierInv.DocumentHeader = Db.Single<AcSupInvoiceMSimple>(x => x.AcSupInvoiceMID == docHeader.AcSupInvoiceMID);
            // Detail lines are returned in item number order.
            supplierInv.DocumentDetails = Db.Select<AcSupInvoiceDSimple>(o => o.AcSupInvoiceMID == docHeader.AcSupInvoiceMID).OrderBy(p => p.ItemNo).ToList();

            #region Append AcSupInvoiceDSerialSimple To Response Model Set.
            foreach (var detail in supplierInv.DocumentDetails)
            {
                // The unfiltered Select returns every serial row, and the Where clauses then keep
                // only those for this document and this item number.
                detail.AcSupInvoiceDSerialSimple = Db.Select<AcSupInvoiceDSerialSimple>()
                      .Where(o => o.AcSupInvoiceMID == detail.AcSupInvoiceMID)
                      .Where(p => p.ItemNo == detail.ItemNo)
                      .OrderBy(p => p.ItemNo)
                      .ToList();
            }
            #endregion

            // The response wraps the reloaded header, details and serials.
            return new CreateSupplierInvoiceSimpleResponse
            {
                SupplierInvoice = supplierInv,
            };
        }
    }
}
