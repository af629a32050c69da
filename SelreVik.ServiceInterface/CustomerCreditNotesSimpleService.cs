/*
 * Creates a customer credit note from a simplified request. The header, detail rows and knock-off
 * rows are checked and rebuilt as full records. Database lookups feed one shared custom validator,
 * which gains a rule for each problem found and is run after each stage, so the first failing
 * stage throws. Company settings and customer data fill the totals, accounting and e-invoice
 * fields. The records are saved in one transaction, posting procedures run in a fixed order for
 * the new document number, and the stored header and details are read back as the response.
 */
using System.Data;
using ServiceStack;
using ServiceStack.OrmLite;
using System;
using System.Collections.Generic;
using System.Linq;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.Types.CustomerCreditNote;

using ServiceStack.DataAnnotations;
using ServiceStack.FluentValidation.Validators;
using ServiceStack.FluentValidation.Results;
using ServiceStack.Text;
using ServiceStack.FluentValidation;
using SelreVik.ServiceInterface.Helpers;

namespace SelreVik.ServiceInterface
{
    using SelreVik.ServiceModel.Types.CustomerCreditNote;
    /// <summary>
    /// Every operation of this service needs an authenticated session, so ServiceStack rejects
    /// unauthenticated calls before Post runs.
    /// </summary>
    [Authenticate]
    public class CustomerCreditNotesSimpleService : ServiceStack.Service
    {
        private const int PageCount = 20;

        /// <summary>
        /// Callers must also hold the listed permission. Post runs its stages in a fixed order:
        /// request checks, master-data lookups, header build, per-row detail and knock-off
        /// validation, transactional save, posting, then read-back. Every failure surfaces as a
        /// thrown validation exception rather than as a return value, so the only normal result is
        /// the response built at the end.
        /// </summary>
        [RequiredPermission(new string[] {"CustomerCreditNote-Transaction.ADD"})]
        public object Post(CreateCustomerCreditNoteSimple request)
        {
            // Sets the command timeout on this connection to 600 seconds. The many lookups, stored
            // procedure calls and posting steps below all share Db, so the longer limit keeps them
            // from being cut short.
            ServiceStack.OrmLite.OrmLiteConfig.SetCommandTimeout(Db, 600);
            // ServiceStack's ConvertTo copies same-named properties into the simple entity types.
            // Later code still treats docKnockOff as possibly null and substitutes an empty list
            // each time it is read.
            AcCusCreditNoteMSimple docHeader = request.CustomerCreditNote.DocumentHeader.ConvertTo<AcCusCreditNoteMSimple>();
            List<AcCusCreditNoteDSimple> docDetails = request.CustomerCreditNote.DocumentDetails.ConvertTo<List<AcCusCreditNoteDSimple>>();
            List<AcCusCreditNoteAsSimple> docKnockOff = request.CustomerCreditNote.DocumentKnockOffDetails.ConvertTo<List<AcCusCreditNoteAsSimple>>();

            // The three collections below receive the fully populated rows. Nothing is written
            // until all of them are built and every validation stage has passed.
            AcCusCreditNoteM recHeader = new AcCusCreditNoteM();
            List<AcCusCreditNoteD> recDetails = new List<AcCusCreditNoteD>();
            List<AcCusCreditNoteAs> recKnockOffs = new List<AcCusCreditNoteAs>();

            // --- Pre-validation ---
            CustomerCreditNoteSimple_Add_Validator validator = new CustomerCreditNoteSimple_Add_Validator();
            ValidationResult results = new ValidationResult();

            // This static validator checks the request's shape before any database work, so a
            // malformed request throws here without running any lookup or write.
            results = validator.Validate(request.CustomerCreditNote);

            if (!results.IsValid)
            {
                throw results.ToException();
            }

            // This validator holds the database-dependent checks. A rule is added only when a
            // lookup has already failed, and each rule unconditionally records one failure. Rules
            // are never removed, and every later Validate call re-runs all of them. So a Validate
            // call that passes proves no rule has been added yet, and the first call after any
            // addition throws.
            CustomerCreditNoteSimpleValidator customValidator = new CustomerCreditNoteSimpleValidator();

            ///(Start) Checking Forgotten Record
            var cmd0 = Db.CreateCommand();
            // The document number is the header's key, so finding a row means the number is
            // already taken. ExecuteScalar returns null when the query yields no row; a non-null
            // result therefore marks an existing document.
            cmd0.CommandText = "SELECT 1 As Record FROM AcCusCreditNoteM WHERE AcCusCreditNoteMID = @AcCusCreditNoteMID";
            cmd0.CommandType = CommandType.Text;

            var param0 = Db.CreateParam("AcCusCreditNoteMID", docHeader.AcCusCreditNoteMID, typeof(System.String), null, null, null, null);
            cmd0.Parameters.Add(param0);

            object result0 = cmd0.ExecuteScalar();

            if (result0 != null)
            {
                // The failure is recorded under a property path ending in IsExists, with code
                // RecordExists and the document number as the attempted value. The location,
                // customer and salesman checks below use the same shape with code RecordNotExists.
                customValidator.RuleFor(r => r).Custom((r, context) => {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errorMsg = string.Format("Record already exists. Credit Note Number: {0}", docHeader.AcCusCreditNoteMID);
                    var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }
            ///(End) Checking Forgotten Record

            ///(Start) Checking Valid AcLocationID
            var cmd1 = Db.CreateCommand();
            cmd1.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmd1.CommandType = CommandType.Text;

            var param1 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(System.String), null, null, null, null);
            cmd1.Parameters.Add(param1);

            object result1 = cmd1.ExecuteScalar();

            // Unlike the duplicate check, here a null scalar (no matching row) is the failure. The
            // location later supplies the company id, so it must pass before that query runs.
            if (result1 == null)
            {
                customValidator.RuleFor(r => r).Custom((r, context) => {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errorMsg = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }
            ///(End) Checking Valid AcLocationID

            ///(Start) Checking Valid AcCustomerID
            var cmd2 = Db.CreateCommand();
            cmd2.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            cmd2.CommandType = CommandType.Text;

            var param2 = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, typeof(System.String), null, null, null, null);
            cmd2.Parameters.Add(param2);

            object result2 = cmd2.ExecuteScalar();

            // The customer row is read again later for term, salesman and currency. customers[0]
            // there relies on this check having passed.
            if (result2 == null)
            {
                customValidator.RuleFor(r => r).Custom((r, context) => {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errorMsg = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }
            ///(End) Checking Valid AcCustomerID

            bool isUseSalesman = false;

            // Only a null salesman id skips the lookup and falls back to the customer's default
            // salesman. An empty string counts as supplied and is looked up like any other id.
            if (docHeader.AcSalesmanID == null)
            {
                isUseSalesman = false;
            }
            else
            {
                isUseSalesman = true;

                ///(Start) Checking Valid AcSalesmanID
                var cmd3 = Db.CreateCommand();
                cmd3.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                cmd3.CommandType = CommandType.Text;

                var param3 = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID, typeof(System.String), null, null, null, null);
                cmd3.Parameters.Add(param3);

                object result3 = cmd3.ExecuteScalar();

                if (result3 == null)
                {
                    customValidator.RuleFor(r => r).Custom((r, context) => {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMsg = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
                ///(End) Checking Valid AcSalesmanID
            }

            // Apply customValidator rules fail before returning
            results = customValidator.Validate(request.CustomerCreditNote);

            if (!results.IsValid)
            {
                throw results.ToException();
            }

            var prm0 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String, null, null, null);

            // The company comes from the validated location. companySettings[0] below expects that company to
            // have a system setting row.
            string strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { prm0 });
            // The audit fields (CreateBy, EditBy) on the header, every detail row and every
            // knock-off row are stamped with this fixed name rather than with the caller's
            // identity.
            string strModifiedUser = "WEB API";
            List<AcCompanySystemSetting> companySettings = null;

            // prm1 is reused later in the per-row stock query, whose SQL also names @AcCompanyID.
            // The parameter's name and value must stay in step with that query.
            var prm1 = Db.CreateParam("AcCompanyID", strAcCompanyID, null, DbType.String, null, null, null);

            companySettings = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, EInvoiceMYSConsolidateByDaysAfterMonth, CentRoundOptionCusCreditNote FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { prm1 });

            List<AcCustomer> customers = null;

            var prm2 = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, null, DbType.String, null, null, null);

            // Only the term, salesman and currency columns are read. customers[0] is safe because
            // the customer's existence was validated above.
            customers = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new[] { prm2 });

            recHeader.AcAccountDepartmentID = companySettings[0].AcAccountDepartmentID;
            recHeader.AcAccountJobID = companySettings[0].AcAccountJobID;
            recHeader.AcCompanyID = strAcCompanyID;
            recHeader.AccountNoDiscount = companySettings[0].AccountNoSalesDiscount;
            recHeader.AccountNoTax = companySettings[0].AccountNoSalesTax;
            recHeader.AccountNoTrade = companySettings[0].AccountNoTradeDebtorControl;
            recHeader.AcCountryID = "";
            recHeader.AcCurrencyID = customers[0].AcCurrencyID;
            recHeader.AcCusCreditNoteMID = docHeader.AcCusCreditNoteMID;
            recHeader.AcCustomerID = docHeader.AcCustomerID;
            recHeader.AcLocationID = docHeader.AcLocationID;

            // Example: a request salesman of "S1" is stored as given. A null request salesman
            // takes whatever the customer row holds, which may itself be null.
            if (isUseSalesman == true)
            {
                recHeader.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                recHeader.AcSalesmanID = customers[0].AcSalesmanID;
            }

            recHeader.AcTermID = customers[0].AcTermID;
            recHeader.CreateBy = strModifiedUser;
            recHeader.CreateDate = System.DateTime.Now;
            // The rate is fixed at 1 and the currency is the customer's default. Every Local
            // amount below is therefore a straight copy of the matching document-currency amount.
            recHeader.CurrencyRate = 1;
            // Header totals are sums over the posted detail rows, not over the rebuilt ones.
            // Example: rows with gross 100 and 50, discount 10 and 0, and total price 90 and 50
            // give a gross of 150, a discount of 10 and a total price of 140.
            recHeader.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            recHeader.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            recHeader.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            recHeader.DocumentNetAmount = recHeader.DocumentItemTotalPrice; // Head DiscountAmount = item discount
            recHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
            // The final amount adds the request's cent balance to the net amount. Continuing the
            // example, a net of 140 with a cent balance of -0.02 gives a final amount of 139.98.
            // An empty detail list gives zero totals, and the final amount then equals the cent
            // balance.
            recHeader.DocumentFinalAmount = recHeader.DocumentNetAmount + recHeader.DocumentCentBalance;
            // .Date drops the time of day. The same date part later drives the e-invoice
            // enablement check, the consolidation window and the e-invoice date.
            recHeader.DocumentDate = docHeader.DocumentDate.Date;
            // The header discount is fixed at zero and GST is disabled below. So the WithGST and
            // WithoutGST variants repeat the item totals, and every GST amount is zero.
            recHeader.DocumentDiscountAmount = 0;
            recHeader.DocumentDiscountType = "";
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
            recHeader.EditBy = strModifiedUser;
            recHeader.EditDate = System.DateTime.Now;
            recHeader.ExportDeclarationNumber = "";
            recHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            recHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            recHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            recHeader.ExtraRemark4 = docHeader.ExtraRemark4;
            recHeader.IsCancel = "N";
            recHeader.IsEnableGST = "N";
            recHeader.IsEnableSLT = "N";
            recHeader.IsEnableSVT = "N";
            // A null setting becomes "" and surrounding spaces are trimmed before matching. So "
            // Enforced " gives Y, while a null, empty or unrecognised value falls to the default
            // N. Matching is case-sensitive, so "enabled" also gives N.
            switch ((companySettings[0].CentRoundOptionCusCreditNote ?? "").Trim())
            {
                case "Disabled": recHeader.IsRoundCent = "N"; break; // user can never turn it on
                case "Enabled": recHeader.IsRoundCent = "Y"; break; // default Y, user can toggle
                case "Enabled_N": recHeader.IsRoundCent = "N"; break;  // default N, user can toggle
                case "Enforced": recHeader.IsRoundCent = "Y"; break;
                default: recHeader.IsRoundCent = "N"; break;
            }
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

            var eInvoiceHelper = new lib.EInvoiceMYS.EInvoiceMYSHelper(Db);
            var eInvoiceStateHelper = new Helpers.EInvoiceStateHelper(Db);
            // E-invoice enablement is evaluated for the document's date and company. The result is
            // stored as Y/N on the header and separately gates the consolidation dates further
            // down.
            var isEnableEInvoiceMYS = eInvoiceHelper.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, strAcCompanyID);
            var acCompanySystemSetting = eInvoiceHelper.GetCompanySystemSetting(strAcCompanyID);
            var acCompany = eInvoiceHelper.GetAcCompany(strAcCompanyID);
            var acCustomer = eInvoiceHelper.GetAcCustomer(docHeader.AcCustomerID);
            var isUseTransactionBuyerElement = docHeader.IsUseTransactionBuyerElement;
            recHeader.IsEnableEInvoiceMYS = eInvoiceHelper.BooleanToStringYN(isEnableEInvoiceMYS);
            recHeader.IsConsolidatedEInvoice = "N";
            recHeader.EInvoiceDocumentNumber_Consolidated = string.Empty;

            // A flow named in the request wins only for these three exact strings. Open and Ready
            // to Submit share the same document type and tax type codes, while Not Applicable
            // clears the tax type.
            if (docHeader.AcEInvoiceDocumentFlowID == "Open")
            {
                recHeader.AcEInvoiceDocumentFlowID = "Open";
                recHeader.AcEInvoiceDocumentTypeID = "02";
                recHeader.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Ready to Submit")
            {
                recHeader.AcEInvoiceDocumentFlowID = "Ready to Submit";
                recHeader.AcEInvoiceDocumentTypeID = "02";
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
                // This branch handles no recognised flow, including null or any other text. The
                // customer master then decides: Y gives Not Applicable, and anything else gives
                // Ready to Submit.
                if (acCustomer.EInvoiceIsNotApplicable == "Y")
                {
                    recHeader.AcEInvoiceDocumentFlowID = "Not Applicable";
                    recHeader.AcEInvoiceDocumentTypeID = "NA";
                    recHeader.AcEInvoiceItemTaxTypeID_Document = string.Empty;
                }
                else
                {
                    recHeader.AcEInvoiceDocumentFlowID = "Ready to Submit";
                    recHeader.AcEInvoiceDocumentTypeID = "02";
                    recHeader.AcEInvoiceItemTaxTypeID_Document = "06";
                }
            }

            if (isEnableEInvoiceMYS)
            {
                var docDate = docHeader.DocumentDate.Date;
                // AddMonths rolls December into January of the next year. Example: for any date in
                // month M, the eligible window runs from that date to the 7th of month M+1. With
                // EInvoiceMYSConsolidateByDaysAfterMonth = 5, the scheduled date is the 1st of M+1
                // plus 4 days, the 5th. When e-invoicing is off, the three dates are left unset.
                var firstDayOfNextMonth = new DateTime(docDate.AddMonths(1).Year, docDate.AddMonths(1).Month, 1);

                var consolidatedEInvoiceEligibleSubmitDateFrom = docDate;
                var consolidatedEInvoiceEligibleSubmitDateTo = new DateTime(firstDayOfNextMonth.Year, firstDayOfNextMonth.Month, 7);
                var consolidatedEInvoiceScheduledSubmitDate = firstDayOfNextMonth.AddDays(companySettings[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);

                recHeader.ConsolidatedEInvoiceEligibleSubmitDateFrom = consolidatedEInvoiceEligibleSubmitDateFrom;
                recHeader.ConsolidatedEInvoiceEligibleSubmitDateTo = consolidatedEInvoiceEligibleSubmitDateTo;
                recHeader.ConsolidatedEInvoiceScheduledSubmitDate = consolidatedEInvoiceScheduledSubmitDate;
            }

            // Supplier fields are copied from the company record without any fallback values,
            // unlike the buyer fields below.
            recHeader.EInvoiceRegName_Supplier = acCompany.EInvoiceRegName;
            recHeader.EInvoiceRegTIN_Supplier = acCompany.EInvoiceRegTIN;
            recHeader.EInvoiceRegNumber_Supplier = acCompany.EInvoiceRegNumber;
            recHeader.EInvoiceSupplierIsMalaysian = acCompany.EInvoiceIsMalaysian;
            recHeader.EInvoiceSupplierRegType = acCompany.EInvoiceRegType;
            recHeader.EInvoiceSupplierRegNumber_NRIC = acCompany.EInvoiceRegNumber_NRIC;
            recHeader.EInvoiceSupplierRegNumber_PASSPORT = acCompany.EInvoiceRegNumber_PASSPORT;
            recHeader.EInvoiceSupplierRegNumber_BRN = acCompany.EInvoiceRegNumber_BRN;
            recHeader.EInvoiceSupplierRegNumber_ARMY = acCompany.EInvoiceRegNumber_ARMY;
            recHeader.EInvoiceRegSSTNumber_Supplier = acCompany.EInvoiceRegSSTNumber;
            recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = acCompany.EInvoiceRegTourismTaxRegNumber;
            recHeader.EInvoiceRegEmail_Supplier = acCompany.EInvoiceRegEmail;
            recHeader.AcEInvoiceSupplierMSICID_Supplier = acCompany.AcEInvoiceSupplierMSICID;
            recHeader.EInvoiceRegBusinessActivityDescription_Supplier = acCompany.EInvoiceRegBusinessActivityDescription;
            recHeader.EInvoiceAddressLine0_Supplier = acCompany.EInvoiceAddressLine0;
            recHeader.EInvoiceAddressLine1_Supplier = acCompany.EInvoiceAddressLine1;
            recHeader.EInvoiceAddressLine2_Supplier = acCompany.EInvoiceAddressLine2;
            recHeader.EInvoiceAddressPostalZone_Supplier = acCompany.EInvoiceAddressPostalZone;
            recHeader.EInvoiceAddressCityName_Supplier = acCompany.EInvoiceAddressCityName;
            recHeader.AcEInvoiceAddressStateID_Supplier = acCompany.AcEInvoiceAddressStateID;
            recHeader.AcEInvoiceAddressCountryID_Supplier = acCompany.AcEInvoiceAddressCountryID;
            recHeader.EInvoiceRegContactNumber_Supplier = acCompany.EInvoiceRegContactNumber;

            // There are two buyer paths. When the flag is false, every buyer field comes from the
            // customer master. Otherwise each request value is used when non-null, and the
            // customer's value only when the request field is null. Both paths then apply
            // placeholder defaults to empty results.
            if (isUseTransactionBuyerElement == false)
            {
                recHeader.EInvoiceRegName_Buyer = acCustomer.EInvoiceRegName;
                recHeader.EInvoiceRegTIN_Buyer = acCustomer.EInvoiceRegTIN;

                // An empty or null TIN is replaced by a fixed placeholder TIN constant. The same
                // rule is applied in the request-driven path.
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegTIN_Buyer))
                {
                    recHeader.EInvoiceRegTIN_Buyer = "EI00000000010";
                }

                recHeader.EInvoiceRegNumber_Buyer = acCustomer.EInvoiceRegNumber;
                recHeader.EInvoiceBuyerIsMalaysian = acCustomer.EInvoiceIsMalaysian;
                recHeader.EInvoiceBuyerRegType = acCustomer.EInvoiceRegType;
                // Only the typed registration number that matches the registration type is filled.
                // When the customer's own typed value is empty, it falls back to the general
                // registration number. A type outside these four leaves all the typed numbers
                // unset.
                if (recHeader.EInvoiceBuyerRegType == "NRIC")
                {
                    recHeader.EInvoiceBuyerRegNumber_NRIC = acCustomer.EInvoiceRegNumber_NRIC;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerRegNumber_NRIC))
                    {
                        recHeader.EInvoiceBuyerRegNumber_NRIC = recHeader.EInvoiceRegNumber_Buyer;
                    }
                }
                else if (recHeader.EInvoiceBuyerRegType == "BRN")
                {
                    recHeader.EInvoiceBuyerRegNumber_BRN = acCustomer.EInvoiceRegNumber_BRN;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerRegNumber_BRN))
                    {
                        recHeader.EInvoiceBuyerRegNumber_BRN = recHeader.EInvoiceRegNumber_Buyer;
                    }
                }
                else if (recHeader.EInvoiceBuyerRegType == "PASSPORT")
                {
                    recHeader.EInvoiceBuyerRegNumber_PASSPORT = acCustomer.EInvoiceRegNumber_PASSPORT;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerRegNumber_PASSPORT))
                    {
                        recHeader.EInvoiceBuyerRegNumber_PASSPORT = recHeader.EInvoiceRegNumber_Buyer;
                    }
                }
                else if (recHeader.EInvoiceBuyerRegType == "ARMY")
                {
                    recHeader.EInvoiceBuyerRegNumber_ARMY = acCustomer.EInvoiceRegNumber_ARMY;
                    if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerRegNumber_ARMY))
                    {
                        recHeader.EInvoiceBuyerRegNumber_ARMY = recHeader.EInvoiceRegNumber_Buyer;
                    }
                }

                // An empty SST number, email, postal zone or city is stored as "NA" rather than
                // left blank.
                recHeader.EInvoiceRegSSTNumber_Buyer = acCustomer.EInvoiceRegSSTNumber;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegSSTNumber_Buyer))
                {
                    recHeader.EInvoiceRegSSTNumber_Buyer = "NA";
                }
                recHeader.EInvoiceRegEmail_Buyer = acCustomer.EInvoiceRegEmail;
                if (string.IsNullOrEmpty(recHeader.EInvoiceRegEmail_Buyer))
                {
                    recHeader.EInvoiceRegEmail_Buyer = "NA";
                }
                recHeader.EInvoiceAddressLine0_Buyer = acCustomer.EInvoiceAddressLine0;
                recHeader.EInvoiceAddressLine1_Buyer = acCustomer.EInvoiceAddressLine1;
                recHeader.EInvoiceAddressLine2_Buyer = acCustomer.EInvoiceAddressLine2;
                recHeader.EInvoiceAddressPostalZone_Buyer = acCustomer.EInvoiceAddressPostalZone;
                if (string.IsNullOrEmpty(recHeader.EInvoiceAddressPostalZone_Buyer))
                {
                    recHeader.EInvoiceAddressPostalZone_Buyer = "NA";
                }
                recHeader.EInvoiceAddressCityName_Buyer = acCustomer.EInvoiceAddressCityName;
                if (string.IsNullOrEmpty(recHeader.EInvoiceAddressCityName_Buyer))
                {
                    recHeader.EInvoiceAddressCityName_Buyer = "NA";
                }
                // The country is resolved before the state because state resolution takes the
                // final country as input. An empty country becomes "MYS".
                recHeader.AcEInvoiceAddressCountryID_Buyer = acCustomer.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceAddressCountryID_Buyer))
                {
                    recHeader.AcEInvoiceAddressCountryID_Buyer = "MYS";
                }
                recHeader.AcEInvoiceAddressStateID_Buyer = eInvoiceStateHelper.ResolveStateIdOrDefault(acCustomer.AcEInvoiceAddressStateID, recHeader.AcEInvoiceAddressCountryID_Buyer);

                if (recHeader.AcEInvoiceAddressStateID_Buyer == "17")
                {
                    recHeader.AcEInvoiceAddressStateID_Buyer = eInvoiceStateHelper.GetStateIdFromAddress(recHeader.EInvoiceAddressLine0_Buyer, recHeader.AcEInvoiceAddressCountryID_Buyer);
                }

                // The customer's contact number passes through the sanitiser before storage, and
                // it has no "NA" fallback.
                recHeader.EInvoiceRegContactNumber_Buyer = ContactNumberSanitizerHelper.SanitizePhone20(acCustomer.EInvoiceRegContactNumber);

                var l0 = recHeader.EInvoiceAddressLine0_Buyer;
                var l1 = recHeader.EInvoiceAddressLine1_Buyer;
                var l2 = recHeader.EInvoiceAddressLine2_Buyer;

                // Properties cannot be passed by ref, so the three address lines are copied into
                // locals, handed to the helper with a 150-character limit, and written back
                // afterwards because the helper may change any of them.
                Helpers.EInvoiceStateHelper.SplitOverflowToNextLines(ref l0, ref l1, ref l2, maxLen: 150);

                recHeader.EInvoiceAddressLine0_Buyer = l0;
                recHeader.EInvoiceAddressLine1_Buyer = l1;
                recHeader.EInvoiceAddressLine2_Buyer = l2;
            }
            else
            {
                // Only null falls back to the customer value here. An empty string sent in the
                // request is kept, so an empty name stays empty, while an empty TIN is then
                // replaced by the placeholder check that follows.
                if (docHeader.EInvoiceRegName_Buyer != null)
                {
                    recHeader.EInvoiceRegName_Buyer = docHeader.EInvoiceRegName_Buyer;
                }
                else
                {
                    recHeader.EInvoiceRegName_Buyer = acCustomer.EInvoiceRegName;
                }

                if (docHeader.EInvoiceRegTIN_Buyer != null)
                {
                    recHeader.EInvoiceRegTIN_Buyer = docHeader.EInvoiceRegTIN_Buyer;
                }
                else
                {
                    recHeader.EInvoiceRegTIN_Buyer = acCustomer.EInvoiceRegTIN;
                }

                if (string.IsNullOrEmpty(recHeader.EInvoiceRegTIN_Buyer))
                {
                    recHeader.EInvoiceRegTIN_Buyer = "EI00000000010";
                }

                if (docHeader.EInvoiceRegNumber_Buyer != null)
                {
                    recHeader.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer;
                }
                else
                {
                    recHeader.EInvoiceRegNumber_Buyer = acCustomer.EInvoiceRegNumber;
                }

                if (docHeader.EInvoiceBuyerIsMalaysian != null)
                {
                    recHeader.EInvoiceBuyerIsMalaysian = docHeader.EInvoiceBuyerIsMalaysian;
                }
                else
                {
                    recHeader.EInvoiceBuyerIsMalaysian = acCustomer.EInvoiceIsMalaysian;
                }

                // This path adds two defaults the master path lacks: an empty Malaysian flag
                // becomes "Y" and an empty registration type becomes "NRIC".
                if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerIsMalaysian))
                {
                    recHeader.EInvoiceBuyerIsMalaysian = "Y";
                }

                if (docHeader.EInvoiceBuyerRegType != null)
                {
                    recHeader.EInvoiceBuyerRegType = docHeader.EInvoiceBuyerRegType;
                }
                else
                {
                    recHeader.EInvoiceBuyerRegType = acCustomer.EInvoiceRegType;
                }

                if (string.IsNullOrEmpty(recHeader.EInvoiceBuyerRegType))
                {
                    recHeader.EInvoiceBuyerRegType = "NRIC";
                }

                if (docHeader.EInvoiceRegNumber_Buyer != null)
                {
                    recHeader.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer;
                }
                else
                {
                    recHeader.EInvoiceRegNumber_Buyer = acCustomer.EInvoiceRegNumber;
                }

                // Here the typed registration number always copies the general registration
                // number. The master path's check of the customer's own typed value is not used.
                if (recHeader.EInvoiceBuyerRegType == "NRIC")
                {
                    recHeader.EInvoiceBuyerRegNumber_NRIC = recHeader.EInvoiceRegNumber_Buyer;
                }
                else if (recHeader.EInvoiceBuyerRegType == "BRN")
                {
                    recHeader.EInvoiceBuyerRegNumber_BRN = recHeader.EInvoiceRegNumber_Buyer;
                }
                else if (recHeader.EInvoiceBuyerRegType == "PASSPORT")
                {
                    recHeader.EInvoiceBuyerRegNumber_PASSPORT = recHeader.EInvoiceRegNumber_Buyer;
                }
                else if (recHeader.EInvoiceBuyerRegType == "ARMY")
                {
                    recHeader.EInvoiceBuyerRegNumber_ARMY = recHeader.EInvoiceRegNumber_Buyer;
                }

                if (docHeader.EInvoiceRegSSTNumber_Buyer != null)
                {
                    recHeader.EInvoiceRegSSTNumber_Buyer = docHeader.EInvoiceRegSSTNumber_Buyer;
                }
                else
                {
                    recHeader.EInvoiceRegSSTNumber_Buyer = acCustomer.EInvoiceRegSSTNumber;
                }

                if (string.IsNullOrEmpty(recHeader.EInvoiceRegSSTNumber_Buyer))
                {
                    recHeader.EInvoiceRegSSTNumber_Buyer = "NA";
                }

                if (docHeader.EInvoiceRegEmail_Buyer != null)
                {
                    recHeader.EInvoiceRegEmail_Buyer = docHeader.EInvoiceRegEmail_Buyer;
                }
                else
                {
                    recHeader.EInvoiceRegEmail_Buyer = acCustomer.EInvoiceRegEmail;
                }

                if (string.IsNullOrEmpty(recHeader.EInvoiceRegEmail_Buyer))
                {
                    recHeader.EInvoiceRegEmail_Buyer = "NA";
                }

                if (docHeader.EInvoiceAddressLine0_Buyer != null)
                {
                    recHeader.EInvoiceAddressLine0_Buyer = docHeader.EInvoiceAddressLine0_Buyer;
                    recHeader.EInvoiceAddressLine1_Buyer = docHeader.EInvoiceAddressLine1_Buyer;
                    recHeader.EInvoiceAddressLine2_Buyer = docHeader.EInvoiceAddressLine2_Buyer;
                }
                else
                {
                    recHeader.EInvoiceAddressLine0_Buyer = acCustomer.EInvoiceAddressLine0;
                    recHeader.EInvoiceAddressLine1_Buyer = acCustomer.EInvoiceAddressLine1;
                    recHeader.EInvoiceAddressLine2_Buyer = acCustomer.EInvoiceAddressLine2;
                }

                if (docHeader.EInvoiceAddressPostalZone_Buyer != null)
                {
                    recHeader.EInvoiceAddressPostalZone_Buyer = docHeader.EInvoiceAddressPostalZone_Buyer;
                }
                else
                {
                    recHeader.EInvoiceAddressPostalZone_Buyer = acCustomer.EInvoiceAddressPostalZone;
                }

                if (string.IsNullOrEmpty(recHeader.EInvoiceAddressPostalZone_Buyer))
                {
                    recHeader.EInvoiceAddressPostalZone_Buyer = "NA";
                }

                if (docHeader.EInvoiceAddressCityName_Buyer != null)
                {
                    recHeader.EInvoiceAddressCityName_Buyer = docHeader.EInvoiceAddressCityName_Buyer;
                }
                else
                {
                    recHeader.EInvoiceAddressCityName_Buyer = acCustomer.EInvoiceAddressCityName;
                }

                if (string.IsNullOrEmpty(recHeader.EInvoiceAddressCityName_Buyer))
                {
                    recHeader.EInvoiceAddressCityName_Buyer = "NA";
                }

                if (docHeader.AcEInvoiceAddressCountryID_Buyer != null)
                {
                    recHeader.AcEInvoiceAddressCountryID_Buyer = docHeader.AcEInvoiceAddressCountryID_Buyer;
                }
                else
                {
                    recHeader.AcEInvoiceAddressCountryID_Buyer = acCustomer.AcEInvoiceAddressCountryID;
                }

                // default fallback
                if (string.IsNullOrEmpty(recHeader.AcEInvoiceAddressCountryID_Buyer))
                {
                    recHeader.AcEInvoiceAddressCountryID_Buyer = "MYS";
                }

                // The request state wins only when it is non-null. It is then resolved against the
                // country already settled above.
                var stateId = docHeader.AcEInvoiceAddressStateID_Buyer ?? acCustomer.AcEInvoiceAddressStateID;
                recHeader.AcEInvoiceAddressStateID_Buyer = eInvoiceStateHelper.ResolveStateIdOrDefault(stateId, recHeader.AcEInvoiceAddressCountryID_Buyer);

                if (recHeader.AcEInvoiceAddressStateID_Buyer == "17") // 'Not Applicable' only...pass address
                {
                    recHeader.AcEInvoiceAddressStateID_Buyer = eInvoiceStateHelper.GetStateIdFromAddress(recHeader.EInvoiceAddressLine0_Buyer, recHeader.AcEInvoiceAddressCountryID_Buyer);
                }

                // Here a whitespace-only request phone also falls back to the customer's number,
                // unlike the null-only checks used for the other request fields.
                var cnInput = string.IsNullOrWhiteSpace(docHeader.EInvoiceRegContactNumber_Buyer) ? acCustomer.EInvoiceRegContactNumber : docHeader.EInvoiceRegContactNumber_Buyer;
                recHeader.EInvoiceRegContactNumber_Buyer = ContactNumberSanitizerHelper.SanitizePhone20(cnInput);

                var l0 = recHeader.EInvoiceAddressLine0_Buyer;
                var l1 = recHeader.EInvoiceAddressLine1_Buyer;
                var l2 = recHeader.EInvoiceAddressLine2_Buyer;

                Helpers.EInvoiceStateHelper.SplitOverflowToNextLines(ref l0, ref l1, ref l2, maxLen: 150);

                recHeader.EInvoiceAddressLine0_Buyer = l0;
                recHeader.EInvoiceAddressLine1_Buyer = l1;
                recHeader.EInvoiceAddressLine2_Buyer = l2;
            }

            // When no e-invoice configuration is returned for the company, the version defaults to
            // "1.0".
            var acEInvoiceConfig = eInvoiceHelper.InitEInvoiceData(strAcCompanyID);

            if (acEInvoiceConfig != null)
            {
                recHeader.EInvoiceVersion = acEInvoiceConfig.EInvoiceVersion;
            }
            else
            {
                recHeader.EInvoiceVersion = "1.0";
            }

            recHeader.EInvoiceDocumentNumber = recHeader.AcCusCreditNoteMID;
            recHeader.EInvoiceValidationUUID_Original = string.Empty;
            recHeader.EInvoiceCancelReason = string.Empty;
            recHeader.EInvoiceDate = docHeader.DocumentDate.Date;
            // The e-invoice timestamp combines the document's date with the server's current time
            // of day. Example: a document dated day D, submitted at 14:05:30, gets D at 14:05:30.
            recHeader.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(DateTime.Now.TimeOfDay);
            recHeader.EInvoiceIssuerDigitalSignature = string.Empty;

            // The e-invoice currency comes from the customer record loaded through the helper. The
            // e-invoice rate, like the document rate, is 1.
            recHeader.AcEInvoiceCurrencyID = acCustomer.AcCurrencyID;
            recHeader.EInvoiceCurrencyRate = 1.00M;

            recHeader.AcEInvoiceBillingFrequencyID = null;
            recHeader.EInvoiceBillingPeriodStartDate = null;
            recHeader.EInvoiceBillingPeriodEndDate = null;

            // The flow branches above always assign a value. The coalesce only guarantees a
            // non-null string if those branches change.
            recHeader.AcEInvoiceItemTaxTypeID_Document = recHeader.AcEInvoiceItemTaxTypeID_Document ?? string.Empty;

            recHeader.EInvoiceDocumentTaxAmountPerTaxType = 0.00M;
            recHeader.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0.00M;
            recHeader.EInvoiceDocumentTaxExemptionDetails = null;
            recHeader.EInvoiceDocumentAmountExemptedFromTax = 0.00M;

            // The header discount is zero, so the e-invoice discount equals the item discount
            // total. Example: item discounts of 10 give 10. The rounding amount mirrors the cent
            // balance, such as -0.02.
            recHeader.EInvoiceTotalDiscountValue = recHeader.DocumentItemDiscountAmountWithoutGST + recHeader.DocumentDiscountAmount;
            recHeader.EInvoiceRoundingAmount = recHeader.DocumentCentBalance;
            recHeader.EInvoiceTotalFeeChargeAmount = 0.00M;

            recHeader.EInvoiceTotalTaxAmount = recHeader.DocumentItemGSTAmount;
            recHeader.EInvoiceTotalNetAmount = recHeader.DocumentNetAmount;
            // With no header discount and no GST, the excluding-tax and including-tax totals both
            // equal the item total price, such as 140. The payable amount carries the cent
            // balance, giving 139.98.
            recHeader.EInvoiceTotalExcludingTax = recHeader.DocumentItemTotalPriceWithoutGST - recHeader.DocumentDiscountAmount;
            recHeader.EInvoiceTotalIncludingTax = recHeader.DocumentNetAmount;
            recHeader.EInvoiceTotalPayableAmount = recHeader.DocumentFinalAmount;

            recHeader.AcEInvoicePaymentModeID = null;
            recHeader.EInvoiceSupplierBankAccountNumber = null;
            recHeader.EInvoicePaymentTerms = null;
            recHeader.EInvoicePrePaymentAmount = 0.00M;
            recHeader.EInvoicePrePaymentDate = null;
            recHeader.EInvoicePrePaymentDateTime = null;
            recHeader.EInvoicePrePaymentReferenceNumber = null;

            recHeader.EInvoiceBillReferenceNumber = null;
            // Shipping-recipient details are cleared, and billing is marked the same as shipping.
            // The recipient's Malaysian flag and registration type still get fixed non-null
            // defaults.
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

            recHeader.EInvoiceAdditionalDiscountAmount = 0.00M;
            recHeader.EInvoiceAdditionalFeeAmount = 0.00M;

            recHeader.EInvoiceOtherChargesIsEnabled = "N";
            recHeader.EInvoiceOtherChargesAmount = 0.00M;
            recHeader.EInvoiceOtherChargesReason = null;

            if (recHeader.AcEInvoiceDocumentTypeID == "02") // Credit Note Only
            {
                // Only knock-offs with a positive applied amount can supply the match reference.
                // Zero or negative rows are ignored here, although they are still processed as
                // knock-offs later.
                var validKnockOffs = (docKnockOff ?? new List<AcCusCreditNoteAsSimple>()).Where(x => x.ItemCurrencyAppliedAmount > 0.0M).ToList();

                var distinctMatches = validKnockOffs
                    .Where(x => !string.IsNullOrWhiteSpace(x.MatchType) && !string.IsNullOrWhiteSpace(x.MatchDocumentNo))
                    .Select(x => new { MT = x.MatchType.Trim(), MD = x.MatchDocumentNo.Trim() })
                    .Distinct()
                    .ToList();

                // The pairs are trimmed before Distinct, so the same type with document numbers
                // "100" and " 100 " counts once. Exactly one distinct pair fills the match
                // reference; none or several clear it and leave the original UUID empty.
                if (distinctMatches.Count == 1)
                {
                    recHeader.EInvoiceMatchType = distinctMatches[0].MT;
                    recHeader.EInvoiceMatchDocumentNo = distinctMatches[0].MD;

                    recHeader.EInvoiceMatchReferenceNumber = distinctMatches[0].MD;

                    // The original e-invoice validation UUID is looked up by the single matched
                    // type and document number. Whatever the helper returns is stored as is.
                    recHeader.EInvoiceValidationUUID_Original = eInvoiceHelper.GetEInvoiceValidationUUID_ByDocumentNumber(distinctMatches[0].MT, distinctMatches[0].MD);
                }
                else
                {
                    recHeader.EInvoiceMatchType = null;
                    recHeader.EInvoiceMatchDocumentNo = null;
                    recHeader.EInvoiceMatchReferenceNumber = null;
                    recHeader.EInvoiceValidationUUID_Original = string.Empty;
                }
            }

            ///(Start) Process Detail

            foreach (AcCusCreditNoteDSimple detRow in docDetails)
            {
                // Null match fields are normalised on the request row itself. The later checks and
                // copies read these normalised values.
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

                //Validation BEGIN: Check only of detRow's AcStockID and AcStockUOMID exist in DB
                List<Acvw_AcStockCompany> existingRecDetailList = new List<Acvw_AcStockCompany>();
                // When both stock and UOM are empty strings, an empty placeholder row stands in
                // for the stock lookup. That keeps the count check passing and the [0] reads below
                // valid. Its null sales-return account then falls back to the company's, and its
                // barcode stays null. A null stock id is not treated this way and goes to the
                // query.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany nullstock = new Acvw_AcStockCompany();
                    existingRecDetailList.Add(nullstock);
                }
                else
                {
                    var prm3 = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String, null, null, null);
                    var prm4 = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String, null, null, null);

                    // Stock validity is checked per company through the view, matching stock, UOM
                    // and the location's company together.
                    existingRecDetailList = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { prm1, prm3, prm4 });
                }

                if (existingRecDetailList.Count == 0)
                {
                    customValidator.RuleFor(r => r).Custom((r, context) => {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMsg = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                // After normalisation MatchIsActive is never null, so only an empty string from
                // the request skips these checks. Values other than Y and N fail, and N needs no
                // lookup.
                if (detRow.MatchIsActive != null && detRow.MatchIsActive != "")
                {
                    if (detRow.MatchIsActive != "Y" && detRow.MatchIsActive != "N")
                    {
                        customValidator.RuleFor(r => r).Custom((r, context) => {
                            var propName = context.ParentContext.PropertyChain.BuildPropertyName("MatchIsActive");
                            var errorMsg = string.Format("MatchIsActive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "Invalid_YN");
                            context.AddFailure(failure);
                        });
                    }
                    else if (detRow.MatchIsActive == "Y")
                    {
                        // The procedure returns match information for the referenced document
                        // line. An empty result means the referenced line was not found.
                        var docStockMatchInfo = Db.SqlList<DocumentStockMatchInfo>("EXEC dbo.pfGetDocumentStockMatchInfo @MatchType, @MatchDocumentNo, @MatchItemNo", new
                        {
                            MatchType = detRow.MatchType,
                            MatchDocumentNo = detRow.MatchDocumentNo,
                            MatchItemNo = detRow.MatchItemNo
                        });

                        if (docStockMatchInfo.Count > 0)
                        {
                            // Equal quantities pass. Example: a balance of 5 with a quantity of 5
                            // passes, while a quantity of 6 against a balance of 5 fails as
                            // overmatched.
                            if (docStockMatchInfo[0].ItemBalanceQuantity < detRow.ItemQuantity) //Check if quantity overmatched
                            {
                                customValidator.RuleFor(r => r).Custom((r, context) => {
                                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("QuantityOvermatched");
                                    var errorMsg = string.Format("Quantity overmatched. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}; Quantity Available for Matching: {3:n4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, docStockMatchInfo[0].ItemBalanceQuantity);
                                    var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "QuantityOvermatched");
                                    context.AddFailure(failure);
                                });
                            }
                        }
                        else
                        {
                            customValidator.RuleFor(r => r).Custom((r, context) => {
                                var propName = context.ParentContext.PropertyChain.BuildPropertyName("MatchInfoNotFound");
                                var errorMsg = string.Format("Match document not exists. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}. Match Document Type: {3}; Match Document Number {4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, detRow.MatchType, detRow.MatchDocumentNo);
                                var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "RecordNotExists");
                                context.AddFailure(failure);
                            });
                        }
                    }
                }

                // Apply customValidator rules fail before returning
                results = customValidator.Validate(request.CustomerCreditNote);

                if (!results.IsValid)
                {
                    throw results.ToException();
                }

                AcCusCreditNoteD recRow = new AcCusCreditNoteD();

                // Note, not all fields in stock table have the field name as the same stock document table.

                recRow.AcCusCreditNoteDID = Guid.NewGuid().ToString();
                recRow.AcCusCreditNoteMID = docHeader.AcCusCreditNoteMID;
                recRow.ItemNo = detRow.ItemNo;
                recRow.ItemDisplaySeq = detRow.ItemNo;
                recRow.AcCompanyID = strAcCompanyID;
                recRow.AcStockID = detRow.AcStockID;
                recRow.AcStockUOMID = detRow.AcStockUOMID;
                recRow.ItemUnitPrice = detRow.ItemUnitPrice;
                recRow.ItemQuantity = detRow.ItemQuantity;
                recRow.ItemGrossTotal = detRow.ItemGrossTotal;
                recRow.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                recRow.ItemDiscountAmount = detRow.ItemDiscountAmount;
                recRow.ItemTotalPrice = detRow.ItemTotalPrice;
                recRow.ItemCurrencyRate = 1;
                recRow.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                recRow.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                recRow.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                recRow.ItemRemark1 = detRow.ItemRemark1;
                recRow.ItemRemark2 = "";
                // These match values are placeholders that are overwritten further down from the
                // normalised request row.
                recRow.MatchIsActive = "N";
                recRow.MatchType = "";
                recRow.MatchDocumentNo = "";
                recRow.MatchItemNo = 0;
                recRow.CreateBy = strModifiedUser;
                recRow.CreateDate = System.DateTime.Now;
                recRow.EditBy = strModifiedUser;
                recRow.EditDate = System.DateTime.Now;
                recRow.Stamp = 0;

                // The procedure supplies stock-level tax defaults. FirstOrDefault yields null when
                // it returns no rows, and every use below checks for that.
                var taxInfo = Db.SqlList<StockTaxInfo>("EXEC dbo.pfapi70120GetStockTaxInfo @AcCompanyID, @AcStockID, @AcStockUOMID", new {
                    AcCompanyID = strAcCompanyID,
                    AcStockID = detRow.AcStockID,
                    AcStockUOMID = detRow.AcStockUOMID
                }).FirstOrDefault();

                var rowTaxId = (detRow.AcTaxID ?? "").Trim();
                
                // The tax rate is looked up only when the row names a tax id after trimming. A tax
                // id missing from AcTax gives a null rate.
                var rowRate =
                    rowTaxId.Length == 0
                    ? (decimal?)null
                    : Db.Scalar<decimal?>("SELECT TaxPercent FROM AcTax WHERE AcTaxID = @id", new {
                        id = rowTaxId
                    });

                // There are three cases. A request tax id found in AcTax wins with its rate.
                // Otherwise the stock defaults supply the tax id, the inclusive flag, the rate and
                // the tariff when present. With neither, only the inclusive flag "Y" and capital
                // goods "N" are set. A request tax id not found in AcTax drops to the stock
                // defaults.
                if (rowTaxId.Length > 0 && rowRate.HasValue)
                {
                    recRow.AcTaxID = rowTaxId;
                    recRow.ItemGSTPercent = rowRate.Value;
                    // The inclusive flag is taken from the request row first, then from the stock
                    // default, and finally "Y".
                    recRow.ItemIsGSTInclusive = !string.IsNullOrWhiteSpace(detRow.ItemIsGSTInclusive)
                        ? detRow.ItemIsGSTInclusive
                        : (taxInfo != null && !string.IsNullOrWhiteSpace(taxInfo.StockIsGSTInclusive))
                            ? taxInfo.StockIsGSTInclusive
                            : "Y";
                    recRow.ItemIsCapitalGoods = "N";
                    if (taxInfo != null && !string.IsNullOrWhiteSpace(taxInfo.AcTariffID))
                        recRow.AcTariffID = taxInfo.AcTariffID;
                }
                else if (taxInfo != null)
                {
                    if (!string.IsNullOrWhiteSpace(taxInfo.AcTaxID)) recRow.AcTaxID = taxInfo.AcTaxID;
                    if (!string.IsNullOrWhiteSpace(taxInfo.StockIsGSTInclusive)) recRow.ItemIsGSTInclusive = taxInfo.StockIsGSTInclusive;
                    else recRow.ItemIsGSTInclusive = "Y";
                    recRow.ItemIsCapitalGoods = "N";
                    if (taxInfo.TaxPercent.HasValue) recRow.ItemGSTPercent = taxInfo.TaxPercent.Value;
                    if (!string.IsNullOrWhiteSpace(taxInfo.AcTariffID)) recRow.AcTariffID = taxInfo.AcTariffID;
                }
                else
                {
                    recRow.ItemIsGSTInclusive = "Y";
                    recRow.ItemIsCapitalGoods = "N";
                }

                // GST is not computed, so the with-GST and without-GST unit prices and totals all
                // copy the request values, and the GST amounts are zero.
                recRow.ItemUnitPriceInput = detRow.ItemUnitPrice;
                recRow.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                recRow.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                recRow.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                recRow.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                recRow.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                recRow.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                recRow.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                recRow.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                recRow.ItemGSTAmount = 0;
                recRow.ItemLocalGSTAmount = 0;
                recRow.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                recRow.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                recRow.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                recRow.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                recRow.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                recRow.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                // The item account is the stock's sales-return account when one is set, else the
                // company's. The GST account, department and job always come from the company
                // settings.
                if (string.IsNullOrEmpty(existingRecDetailList[0].AccountNoSalesReturn) == false)
                {
                    recRow.AccountNoItem = existingRecDetailList[0].AccountNoSalesReturn;
                }
                else
                {
                    recRow.AccountNoItem = companySettings[0].AccountNoSalesReturn;
                }

                recRow.AccountNoGST = companySettings[0].AccountNoGSTOutputControl;

                recRow.AcAccountDepartmentID = companySettings[0].AcAccountDepartmentID;
                recRow.AcAccountJobID = companySettings[0].AcAccountJobID;
                recRow.StockBarcode = existingRecDetailList[0].StockBarcode;
                recRow.ItemRemark3 = "";

                // The normalised request row decides the stored match fields. Example: a request
                // with a null MatchType ends up storing "".
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    recRow.MatchIsActive = detRow.MatchIsActive;
                }
                else
                {
                    recRow.MatchIsActive = "N";
                }

                if (!string.IsNullOrEmpty(detRow.MatchType))
                {
                    recRow.MatchType = detRow.MatchType;
                }
                else
                {
                    recRow.MatchType = "";
                }

                if (!string.IsNullOrEmpty(detRow.MatchDocumentNo))
                {
                    recRow.MatchDocumentNo = detRow.MatchDocumentNo;
                }
                else
                {
                    recRow.MatchDocumentNo = "";
                }

                recRow.MatchItemNo = detRow.MatchItemNo;

                // The e-invoice description keeps at most 300 characters. For example, a
                // 350-character remark is cut to its first 300.
                var itemDesc = detRow.ItemRemark1;
                recRow.EInvoiceItemDescription = itemDesc.Length <= 300 ? itemDesc : itemDesc.Substring(0, 300);
                recRow.EInvoiceItemUnitPrice = recRow.ItemUnitPriceWithoutGST;
                recRow.EInvoiceItemTaxRate = 0.00M;
                recRow.EInvoiceItemTaxAmount = 0.00M;
                recRow.EInvoiceItemSubTotal = recRow.ItemGrossTotalWithoutGST;
                recRow.EInvoiceItemTotalExcludingTax = recRow.ItemTotalPriceWithoutGST;
                recRow.EInvoiceItemQuantity = detRow.ItemQuantity;
                var uomId = detRow.AcStockUOMID;
                // The measurement keeps at most 5 characters of the UOM id, so "PIECES" becomes
                // "PIECE".
                recRow.EInvoiceItemMeasurement = uomId.Length <= 5 ? uomId : uomId.Substring(0, 5);
                recRow.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;

                // Posted e-invoice codes are trimmed and then checked against their master tables
                // only when present. A blank posted code skips the check and falls to the defaults
                // below.
                string postedClassId = (detRow.AcEInvoiceItemClassificationID ?? "").Trim();
                string postedTaxTypeId = (detRow.AcEInvoiceItemTaxTypeID ?? "").Trim();

                //Validation BEGIN: Check only if posted values exist
                if (!string.IsNullOrWhiteSpace(postedClassId))
                {
                    var prm = Db.CreateParam("Id", postedClassId, null, DbType.String, null, null, null);
                    var exists = Db.Scalar<int>(
                        "SELECT COUNT(1) FROM AcEInvoiceItemClassification WHERE AcEInvoiceItemClassificationID = @Id",
                        new[] { prm });

                    if (exists == 0)
                    {
                        customValidator.RuleFor(r => r).Custom((r, context) => {
                            var propName = context.ParentContext.PropertyChain.BuildPropertyName("AcEInvoiceItemClassificationID");
                            var errorMsg = string.Format("E-Invoice Item Classification not exists. Code: {0} (ItemNo: {1})", postedClassId, detRow.ItemNo);
                            context.AddFailure(new ValidationFailure(propName, errorMsg, postedClassId, "RecordNotExists"));
                        });
                    }
                }

                if (!string.IsNullOrWhiteSpace(postedTaxTypeId))
                {
                    var prm = Db.CreateParam("Id", postedTaxTypeId, null, DbType.String, null, null, null);
                    var exists = Db.Scalar<int>(
                        "SELECT COUNT(1) FROM AcEInvoiceItemTaxType WHERE AcEInvoiceItemTaxTypeID = @Id",
                        new[] { prm });

                    if (exists == 0)
                    {
                        customValidator.RuleFor(r => r).Custom((r, context) => {
                            var propName = context.ParentContext.PropertyChain.BuildPropertyName("AcEInvoiceItemTaxTypeID");
                            var errorMsg = string.Format("E-Invoice Item Tax Type not exists. Code: {0} (ItemNo: {1})", postedTaxTypeId, detRow.ItemNo);
                            context.AddFailure(new ValidationFailure(propName, errorMsg, postedTaxTypeId, "RecordNotExists"));
                        });
                    }
                }
                // Validation END: Check only if posted values exist

                // Apply customValidator rules fail before returning
                results = customValidator.Validate(request.CustomerCreditNote);

                // This second per-row validation covers the e-invoice code checks. Since the
                // earlier stock and match rules already passed, only the code failures can trigger
                // it.
                if (!results.IsValid) throw results.ToException();

                // The stock view's own e-invoice codes serve as defaults. For the placeholder
                // stock row these are null and become "".
                var validatedItemTaxTypeId = existingRecDetailList.FirstOrDefault()?.AcEInvoiceItemTaxTypeID?.Trim() ?? "";
                var validatedItemClassificationId = existingRecDetailList.FirstOrDefault()?.AcEInvoiceItemClassificationID?.Trim() ?? "";

                // Choose: POSTED wins, else VALIDATED default, else FALLBACK
                recRow.AcEInvoiceItemTaxTypeID =
                    !string.IsNullOrWhiteSpace(postedTaxTypeId) ? postedTaxTypeId :
                    !string.IsNullOrWhiteSpace(validatedItemTaxTypeId) ? validatedItemTaxTypeId :
                    "06";

                recRow.AcEInvoiceItemClassificationID =
                    !string.IsNullOrWhiteSpace(postedClassId) ? postedClassId :
                    !string.IsNullOrWhiteSpace(validatedItemClassificationId) ? validatedItemClassificationId :
                    "022";

                recDetails.Add(recRow);
            }
            ///(End) Process Detail

            ///(Start) Process KnockOff
            var docList = Db.SqlList<pfapi70060GetCustomerOutstandingDocumentListing>("EXEC dbo.pfapi70060GetCustomerOutstandingDocumentListing @AcCustomerID, @AcCurrencyID, @strAcCompanyID", new {
                AcCustomerID = recHeader.AcCustomerID,
                AcCurrencyID = recHeader.AcCurrencyID,
                strAcCompanyID = strAcCompanyID
            });

            // Every knock-off row is processed here, including rows whose applied amount is zero.
            // That differs from the positive-amount filter used for the match reference.
            foreach (var detRow in docKnockOff ?? new List<AcCusCreditNoteAsSimple>())
            {
                // Matching uses exact, untrimmed strings for the document number and type. A value
                // with stray spaces finds nothing here even though the trimmed header match above
                // accepted it.
                var matchDoc = docList.Where(x => x.MatchDocumentNo == detRow.MatchDocumentNo && x.MatchType == detRow.MatchType).FirstOrDefault();

                if (matchDoc == null)
                {
                    customValidator.RuleFor(r => r).Custom((r, context) => {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("MatchDocumentNo");
                        var errorMsg = string.Format("Outstanding document number not exists. Match Type: {0}; Match Doucment Number: {1}", detRow.MatchType, detRow.MatchDocumentNo);
                        var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "MatchDocumentNotExists");
                        context.AddFailure(failure);
                    });
                }
                else
                {
                    // An applied amount equal to the document's balance amount passes; only a
                    // larger one fails.
                    if (detRow.ItemCurrencyAppliedAmount > matchDoc.ItemCurrencyBalanceAmount)
                    {
                        customValidator.RuleFor(r => r).Custom((r, context) => {
                            var propName = context.ParentContext.PropertyChain.BuildPropertyName("ItemCurrencyAppliedAmount");
                            var errorMsg = string.Format("Applied amount shouldn't greater than outstanding amount. Match Type: {0}; Match Doucment Number: {1}; Balance Amount: {2:n2}", detRow.MatchType, detRow.MatchDocumentNo, matchDoc.ItemCurrencyBalanceAmount);
                            var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "AppliedAmountViolation");
                            context.AddFailure(failure);
                        });
                    }

                    // The row's document amount must equal the current outstanding listing
                    // exactly. A client holding an older figure is rejected as outdated.
                    if (detRow.ItemCurrencyAmount != matchDoc.ItemCurrencyAmount)
                    {
                        customValidator.RuleFor(r => r).Custom((r, context) => {
                            var propName = context.ParentContext.PropertyChain.BuildPropertyName("ItemCurrencyAmount");
                            var errorMsg = string.Format("Outdated data for ItemCurrencyAmount. Please refresh and submit again. Match Type: {0}; Match Doucment Number: {1}; Item Amount: {2:n2}; Updated Item Amount: {3:n2}", detRow.MatchType, detRow.MatchDocumentNo, detRow.ItemCurrencyAmount, matchDoc.ItemCurrencyAmount);
                            var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "OutdatedData");
                            context.AddFailure(failure);
                        });
                    }

                    // Customer mismatch check 
                    if (matchDoc != null && matchDoc.AcCustomerID != recHeader.AcCustomerID)
                    {
                        customValidator.RuleFor(r => r).Custom((r, context) => {
                            var propName = context.ParentContext.PropertyChain.BuildPropertyName("AcCustomerID");
                            var errorMsg = "Matched document customer mismatch. Header Customer: " + recHeader.AcCustomerID + ", Matched Doc Customer: " + matchDoc.AcCustomerID + ", Doc: " + detRow.MatchType + " " + detRow.MatchDocumentNo;
                            var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "CustomerMismatch");
                            context.AddFailure(failure);
                        });

                        // Apply customValidator rules fail before returning
                        results = customValidator.Validate(request.CustomerCreditNote);

                        if (results.IsValid == false)
                        {
                            throw results.ToException();
                        }
                    }
                }

                // Apply customValidator rules fail before returning
                results = customValidator.Validate(request.CustomerCreditNote);

                if (!results.IsValid)
                {
                    throw results.ToException();
                }

                AcCusCreditNoteAs recKnockOff = new AcCusCreditNoteAs();

                recKnockOff.AcCusCreditNoteAsID = Guid.NewGuid().ToString();
                recKnockOff.AcCusCreditNoteMID = docHeader.AcCusCreditNoteMID;
                recKnockOff.ItemNo = detRow.ItemNo;
                recKnockOff.ItemDisplaySeq = detRow.ItemNo;

                recKnockOff.MatchType = detRow.MatchType;
                recKnockOff.MatchDocumentNo = detRow.MatchDocumentNo;
                recKnockOff.MatchDocumentDate = matchDoc.MatchDocumentDate;
                recKnockOff.AcTermID = matchDoc.AcTermID;
                recKnockOff.ItemRemark1 = detRow.ItemRemark1;
                recKnockOff.ItemRemark2 = "";

                recKnockOff.CreateBy = strModifiedUser;
                recKnockOff.CreateDate = System.DateTime.Now;
                recKnockOff.EditBy = strModifiedUser;
                recKnockOff.EditDate = System.DateTime.Now;
                recKnockOff.Stamp = 0;

                recKnockOff.ItemCurrencyRate = 1;

                // Set amount values
                recKnockOff.ItemCurrencyAmount = matchDoc.ItemCurrencyAmount;
                recKnockOff.ItemCurrencyAppliedAmount = detRow.ItemCurrencyAppliedAmount;
                // The balance is taken from the document's full amount, not from its outstanding
                // balance. Example: an amount of 500 with 200 applied stores 300.
                recKnockOff.ItemCurrencyBalanceAmount = matchDoc.ItemCurrencyAmount - detRow.ItemCurrencyAppliedAmount;

                // Exchange Gain/Loss - Defaults
                recKnockOff.ItemExchangeGainAmount = 0;
                recKnockOff.ItemExchangeLossAmount = 0;
                recKnockOff.ItemExchangeGainLossAmount = 0;
                recKnockOff.AcTaxIDRealizedGainLoss = "";

                recKnockOff.MatchDocumentCurrencyRate = matchDoc.MatchDocumentCurrencyRate;
                recKnockOff.AcCustomerID = matchDoc.AcCustomerID;
                recKnockOff.MatchDocumentAcLocationID = matchDoc.MatchDocumentAcLocationID;

                // Local currency amounts
                recKnockOff.ItemAmount = detRow.ItemCurrencyAmount;
                recKnockOff.ItemAppliedAmount = detRow.ItemCurrencyAppliedAmount;
                recKnockOff.ItemBalanceAmount = recKnockOff.ItemCurrencyBalanceAmount;

                recKnockOffs.Add(recKnockOff);
            }
            ///(End) Process KnockOff

            recHeader.DocumentItemCurrencyAppliedAmount = 0;

            // Example: knock-offs applying 60 and 40 give an applied total of 100. Against a final
            // amount of 139.98 that leaves 39.98 unapplied, with the local figures copying the
            // same values.
            if (recKnockOffs.Count > 0)
            {
                recHeader.DocumentItemCurrencyAppliedAmount = recKnockOffs.Sum(item => item.ItemCurrencyAppliedAmount);
            }

            recHeader.DocumentUnappliedCurrencyAmount = recHeader.DocumentFinalAmount - recHeader.DocumentItemCurrencyAppliedAmount;
            recHeader.DocumentItemAppliedAmount = recHeader.DocumentItemCurrencyAppliedAmount;
            recHeader.DocumentUnappliedAmount = recHeader.DocumentUnappliedCurrencyAmount;

            // The header, every detail row and every knock-off row are saved in one transaction.
            // OrmLite's Save inserts or updates by primary key, and all the rows share the
            // header's document number.
            var tran = Db.OpenTransaction();

            try
            {
                Db.Save(recHeader);

                foreach (var item in recDetails)
                {
                    Db.Save(item);
                }

                foreach (var item in recKnockOffs)
                {
                    Db.Save(item);
                }

                tran.Commit();
            }
            catch (Exception ex)
            {
                // After the rollback, the added rule always records a failure, so the Validate
                // below always throws. The message carries the document number and the exception
                // text.
                tran.Rollback();

                customValidator.RuleFor(r => r).Custom((r, context) => {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var errorMsg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusCreditNoteMID, System.Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "DocumentSaving");
                    context.AddFailure(failure);
                });

                // Apply customValidator rules fail before returning
                results = customValidator.Validate(request.CustomerCreditNote);

                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }

            // Records the step currently running so that a posting failure message can name it.
            var strPostingSteps = "";

            try
            {
                strPostingSteps = "Posting State";

                var postState1 = Db.CreateCommand();
                // Posting runs after the commit, outside the transaction, in a fixed order: state
                // reset, matching, statement, e-invoice, GST, account, member point, stock, then
                // auto BOM. If a step throws, the saved rows and any steps already run are not
                // undone here.
                postState1.CommandText = "EXEC dbo.pfPostCusCreditNotePostingState @DocumentNumber, 'RESET'";
                postState1.CommandType = CommandType.Text;
                postState1.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusCreditNoteMID, null, null, null, null, null));
                postState1.ExecNonQuery();

                ////////////////////////// MATCH & APPLY ///////////////////

                strPostingSteps = "Posting Matching";

                var postingMatching = Db.CreateCommand();
                postingMatching.CommandText = "EXEC dbo.pfPostCusCreditNoteMatching @DocumentNumber";
                postingMatching.CommandType = CommandType.Text;
                postingMatching.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusCreditNoteMID, null, null, null, null, null));
                postingMatching.ExecNonQuery();

                ////////////////////////// STATEMENT ///////////////////

                strPostingSteps = "Posting Statement";

                var postStatement = Db.CreateCommand();
                postStatement.CommandText = "EXEC dbo.pfPostCusCreditNoteToStatement @DocumentNumber";
                postStatement.CommandType = CommandType.Text;
                postStatement.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusCreditNoteMID, null, null, null, null, null));
                postStatement.ExecNonQuery();

                ////////////////////////// E-INVOICE ///////////////////

                strPostingSteps = "Posting EInvoice";

                var postEInvoice = Db.CreateCommand();
                postEInvoice.CommandText = "EXEC dbo.pfPostCusCreditNoteEInvoice @DocumentNumber";
                postEInvoice.CommandType = CommandType.Text;
                postEInvoice.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusCreditNoteMID, null, null, null, null, null));
                postEInvoice.ExecuteNonQuery();

                ////////////////////////// GST ///////////////////

                strPostingSteps = "Posting GST";

                var postGST = Db.CreateCommand();
                postGST.CommandText = "EXEC dbo.pfPostCusCreditNoteGST @DocumentNumber";
                postGST.CommandType = CommandType.Text;
                postGST.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusCreditNoteMID, null, null, null, null, null));
                postGST.ExecNonQuery();

                ////////////////////////// ACCOUNTING ///////////////////

                strPostingSteps = "Posting Account";

                var postAccount = Db.CreateCommand();
                postAccount.CommandText = "EXEC dbo.pfPostCusCreditNoteAccount @DocumentNumber";
                postAccount.CommandType = CommandType.Text;
                postAccount.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusCreditNoteMID, null, null, null, null, null));
                postAccount.ExecNonQuery();

                ////////////////////////// POINT ///////////////////

                strPostingSteps = "Posting Member Point";

                var postMemberPoint = Db.CreateCommand();
                postMemberPoint.CommandText = "EXEC dbo.pfPostCusCreditNoteMemberPoint @DocumentNumber";
                postMemberPoint.CommandType = CommandType.Text;
                postMemberPoint.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusCreditNoteMID, null, null, null, null, null));
                postMemberPoint.ExecNonQuery();

                ////////////////////////// STOCK ///////////////////

                strPostingSteps = "Posting Stock";

                var postStock = Db.CreateCommand();
                postStock.CommandText = "EXEC dbo.pfPostCusCreditNoteStock @DocumentNumber";
                postStock.CommandType = CommandType.Text;
                postStock.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusCreditNoteMID, null, null, null, null, null));
                postStock.ExecNonQuery();

                strPostingSteps = "Posting Stock AUTO BOM";

                var postAutoBom = Db.CreateCommand();
                postAutoBom.CommandText = "EXEC dbo.pfPostCusCreditNoteStockAutoBOM @DocumentNumber";
                postAutoBom.CommandType = CommandType.Text;
                postAutoBom.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusCreditNoteMID, null, null, null, null, null));
                postAutoBom.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // The failure names the posting step that threw, along with the document number
                // and the exception text. As with the save failure, this rule guarantees the
                // Validate below throws.
                customValidator.RuleFor(r => r).Custom((r, context) => {
                    
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var errorMsg = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusCreditNoteMID, System.Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(propName, errorMsg, docHeader.AcCusCreditNoteMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                // Apply customValidator rules fail before returning
                results = customValidator.Validate(request.CustomerCreditNote);

                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }

            // The response is re-read from the database: the header by document number and the
            // details ordered by item number. Knock-off rows are not included.
            CustomerCreditNoteSimple response = new CustomerCreditNoteSimple()
            {
                DocumentHeader = Db.Single<AcCusCreditNoteMSimple>(x => x.AcCusCreditNoteMID == docHeader.AcCusCreditNoteMID),
                DocumentDetails = Db.Select<AcCusCreditNoteDSimple>(o => o.AcCusCreditNoteMID == docHeader.AcCusCreditNoteMID).OrderBy(p => p.ItemNo).ToList()
            };

            return new CreateCustomerCreditNoteSimpleResponse { CustomerCreditNote = response };
        }
    }
}
