/*
 * Creates and posts a customer debit note from a simplified web request. The single Post handler
 * runs static request rules first. It then checks that the referenced location, customer, optional
 * salesman and customer invoice exist and that the note ID is new. It derives header totals and
 * the e-invoice supplier and buyer fields from company, customer and request data, then builds one
 * detail row per request line after validating stock, matching and e-invoice codes. Header and
 * details are saved in one transaction, a fixed series of stored procedures posts the document,
 * and the stored rows are read back as the response. Checks report failures by attaching rules to
 * one shared validator and throwing its result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.Types.CustomerDebitNote;
using ServiceStack.OrmLite;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;
using SelreVik.ServiceInterface.Helpers;
using FluentValidation = ServiceStack.FluentValidation;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack rejects unauthenticated callers before any handler in this service runs.
    /// </summary>
    [Authenticate]
    public class CustomerDebitNotesSimpleService : Service
    {
        const int PageCount = 20;

        #region CustomerDebitNote

        #region Add
        /// <summary>
        /// Callers also need the named ADD permission. The handler inserts and posts a new
        /// document, and its response is that document as re-read from the database after posting.
        /// </summary>
        [RequiredPermission(new string[] { "CustomerDebitNote-Transaction.ADD" })]
        public object Post(CreateCustomerDebitNoteSimple request)
        {
            // The long run of lookups, the save and eight posting procedures all run on this
            // connection, so a command timeout of 600 is set before any of them; ADO.NET command
            // timeouts count seconds.
            Db.SetCommandTimeout(600);

            // Active row
            var docHeader = request.CustomerDebitNote.DocumentHeader.ConvertTo<AcCusDebitNoteMSimple>();
            // Detail lines drive both the header totals and the detail loop. An empty list gives
            // zero totals and a saved header with no detail rows.
            var detRows = request.CustomerDebitNote.DocumentDetails.ConvertTo<List<AcCusDebitNoteDSimple>>();
            // ctx and detCtx are the entities actually saved. docHeader and detRows only hold the
            // request's values in entity shape; docHeader is only read, while the detail loop
            // modifies detRows in place.
            var ctx = new AcCusDebitNoteM();
            var detCtx = new List<AcCusDebitNoteD>();

            // Header Validation
            CustomerDebitNoteSimple_Add_Validator headValidator = new CustomerDebitNoteSimple_Add_Validator();
            var res = new FluentValidation.Results.ValidationResult();
            // Static rules on the request run first and throw at once, before any database query
            // is made.
            res = headValidator.Validate(request.CustomerDebitNote);
            if (!res.IsValid)
                throw res.ToException();

            // Master Row Validation
            CustomerDebitNoteSimpleValidator valLib = new CustomerDebitNoteSimpleValidator();

            // Each existence check below runs SELECT 1 through ExecuteScalar: a matching row
            // yields 1 and no row yields null. A failed check does not throw yet. It attaches a
            // Custom rule to valLib that always adds its failure, so all header problems are
            // reported together at the Validate call after the customer invoice check.
            IDbCommand dbCmd = Db.CreateCommand();
            dbCmd.CommandText = @"SELECT 1 As Record FROM AcCusDebitNoteM WHERE AcCusDebitNoteMID = @AcCusDebitNoteMID";
            dbCmd.CommandType = CommandType.Text;
            dbCmd.Parameters.Add(Db.CreateParam("AcCusDebitNoteMID", docHeader.AcCusDebitNoteMID));
            object objVal = dbCmd.ExecuteScalar();
            // Here a found row is the failure: the debit note ID must not already be stored.
            if ((objVal != null))
            {
                valLib
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        // The failure is keyed by a pseudo-property name built on the validation
                        // context's property chain. The closure captures docHeader, so the message
                        // carries the requested ID.
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = String.Format("Record already exists. Invoice Number: {0}", docHeader.AcCusDebitNoteMID);
                        var validationFailure = new FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCusDebitNoteMID)
                        {
                            ErrorCode = "RecordExists"
                        };
                        context.AddFailure(validationFailure);
                    });
            }

            //AcLocationID Valid or not
            dbCmd = Db.CreateCommand();
            dbCmd.CommandText = @"SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmd.CommandType = CommandType.Text;
            dbCmd.Parameters.Add(Db.CreateParam("AcLocationID", docHeader.AcLocationID));
            objVal = dbCmd.ExecuteScalar();
            // Unlike the first check, a missing row is the failure here. The location must exist
            // because the company code is read from it later.
            if (objVal == null)
            {
                valLib
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = String.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                        var validationFailure = new FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCusDebitNoteMID)
                        {
                            ErrorCode = "RecordNotExists"
                        };
                        context.AddFailure(validationFailure);
                    });
            }

            //AcCustomerID Valid or not
            dbCmd = Db.CreateCommand();
            dbCmd.CommandText = @"SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            dbCmd.CommandType = CommandType.Text;
            dbCmd.Parameters.Add(Db.CreateParam("AcCustomerID", docHeader.AcCustomerID));
            objVal = dbCmd.ExecuteScalar();
            // The customer row is required because its currency, term and default salesman are
            // read later through element [0] without a count check.
            if (objVal == null)
            {
                valLib
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = String.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                        var validationFailure = new FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCusDebitNoteMID)
                        {
                            ErrorCode = "RecordNotExists"
                        };
                        context.AddFailure(validationFailure);
                    });
            }

            //AcSalesmanID Valid or not
            bool isSalesman = false;
            // A salesman is optional. When none is given, no lookup runs, isSalesman stays false,
            // and the header takes the customer's default salesman instead.
            if ((object)docHeader.AcSalesmanID != null)
            {
                isSalesman = true;
                dbCmd = Db.CreateCommand();
                dbCmd.CommandText = @"SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                dbCmd.CommandType = CommandType.Text;
                dbCmd.Parameters.Add(Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID));
                objVal = dbCmd.ExecuteScalar();
                if ((objVal == null))
                {
                    valLib
                        .RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var message = String.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                            var validationFailure = new FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCusDebitNoteMID)
                            {
                                ErrorCode = "RecordNotExists"
                            };
                            context.AddFailure(validationFailure);
                        });
                }
            }

            //AcCusInvoiceMID Valid or not
            dbCmd = Db.CreateCommand();
            dbCmd.CommandText = @"SELECT 1 As Record FROM AcCusInvoiceM WHERE AcCusInvoiceMID = @AcCusInvoiceMID";
            dbCmd.CommandType = CommandType.Text;
            dbCmd.Parameters.Add(Db.CreateParam("AcCusInvoiceMID", docHeader.AcCusInvoiceMID));
            objVal = dbCmd.ExecuteScalar();
            // The referenced customer invoice must exist, because its ID later becomes the
            // e-invoice match document number and match reference number.
            if ((objVal == null))
            {
                valLib
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = String.Format("Customer Invoice Number not exists. Customer Invoice Number: {0}", docHeader.AcCusInvoiceMID);
                        var validationFailure = new FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCusInvoiceMID)
                        {
                            ErrorCode = "RecordNotExists"
                        };
                        context.AddFailure(validationFailure);
                    });
            }

            // All header existence rules attached above fire here. If any was added, the request
            // stops with every collected failure, and nothing has been written yet.
            res = valLib.Validate(request.CustomerDebitNote);
            if (!res.IsValid)
                throw res.ToException();

            //Active Procedures
            var parAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, DbType.String);
            // The company comes from the location, not from the request, so company settings,
            // stock lookups and detail rows all follow the location's company.
            string compCode = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", parAcLocationID);
            // This fixed marker fills the create and edit audit fields on both header and detail
            // rows.
            string createByVal = "WEB API";

            // Get Company System Default Setting

            List<AcCompanySystemSetting> SqlCompanySystemSetting = null;
            var parAcCompID = Db.CreateParam("AcCompanyID", compCode, DbType.String);
            // Only element [0] of this list is used: for default accounts, department, job,
            // consolidation days and the cent rounding option. The method assumes the company has
            // a settings row and indexes it without a count check.
            SqlCompanySystemSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, EInvoiceMYSConsolidateByDaysAfterMonth, CentRoundOptionCusDebitNote FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", parAcCompID);

            // Get Customer Master Info

            List<AcCustomer> SqlCustomer = null;
            var parAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, DbType.String);
            // Customer existence was validated above, so element [0] is present here.
            SqlCustomer = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", parAcCustomerID);

            // Header Insertion Block

            ctx.AcAccountDepartmentID = SqlCompanySystemSetting[0].AcAccountDepartmentID;
            ctx.AcAccountJobID = SqlCompanySystemSetting[0].AcAccountJobID;
            ctx.AcCompanyID = compCode;
            ctx.AccountNoDiscount = SqlCompanySystemSetting[0].AccountNoSalesDiscount;
            ctx.AccountNoTax = SqlCompanySystemSetting[0].AccountNoSalesTax;
            ctx.AccountNoTrade = SqlCompanySystemSetting[0].AccountNoTradeDebtorControl;
            ctx.AcCountryID = "";
            // Currency comes from the customer, while the rate is fixed at 1. That is why every
            // local amount below simply copies the matching document amount.
            ctx.AcCurrencyID = SqlCustomer[0].AcCurrencyID;
            ctx.AcCusDebitNoteMID = docHeader.AcCusDebitNoteMID;
            ctx.AcCustomerID = docHeader.AcCustomerID;
            ctx.AcLocationID = docHeader.AcLocationID;
            if (isSalesman)
            {
                ctx.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                ctx.AcSalesmanID = SqlCustomer[0].AcSalesmanID;
            }
            ctx.AcTermID = SqlCustomer[0].AcTermID;
            ctx.CreateBy = createByVal;
            ctx.CreateDate = DateTime.Now;
            ctx.CurrencyRate = 1;
            // Header totals are sums over the request's detail lines. Example: lines with gross
            // 100 and 50, discount 10 and 0, and total price 90 and 50 give gross 150, discount 10
            // and total price 140. Net amount is then 140 and, with a cent balance of 0.02, final
            // amount is 140.02.
            ctx.DocumentItemGrossTotal = detRows.Sum(item => item.ItemGrossTotal);
            ctx.DocumentItemDiscountTotal = detRows.Sum(item => item.ItemDiscountAmount);
            ctx.DocumentItemTotalPrice = detRows.Sum(item => item.ItemTotalPrice);
            // Net amount equals item total price because the document-level discount is fixed at
            // zero further down.
            ctx.DocumentNetAmount = ctx.DocumentItemTotalPrice;
            ctx.DocumentCentBalance = docHeader.DocumentCentBalance;
            ctx.DocumentFinalAmount = ctx.DocumentNetAmount + ctx.DocumentCentBalance;
            // Only the date part of the requested document date is stored. The time is dropped.
            ctx.DocumentDate = docHeader.DocumentDate.Date;
            ctx.DocumentDiscountAmount = 0;
            ctx.DocumentDiscountType = "";
            // With GST switched off (IsEnableGST is N and GST amounts are 0), every with-GST and
            // without-GST figure equals its plain counterpart. With currency rate 1, every local
            // figure equals the document figure.
            ctx.DocumentItemDiscountAmountWithGST = ctx.DocumentItemDiscountTotal;
            ctx.DocumentItemDiscountAmountWithoutGST = ctx.DocumentItemDiscountTotal;
            ctx.DocumentItemGrossTotalWithGST = ctx.DocumentItemGrossTotal;
            ctx.DocumentItemGrossTotalWithoutGST = ctx.DocumentItemGrossTotal;
            ctx.DocumentItemGSTAmount = 0;
            ctx.DocumentItemLocalGSTAmount = 0;
            ctx.DocumentItemTotalPriceWithGST = ctx.DocumentItemTotalPrice;
            ctx.DocumentItemTotalPriceWithoutGST = ctx.DocumentItemTotalPrice;
            ctx.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            ctx.DocumentLocalDiscountAmount = 0;
            ctx.DocumentLocalFinalAmount = ctx.DocumentFinalAmount;
            ctx.DocumentLocalItemDiscountTotalWithGST = ctx.DocumentItemDiscountTotal;
            ctx.DocumentLocalItemDiscountTotalWithoutGST = ctx.DocumentItemDiscountTotal;
            ctx.DocumentLocalItemGrossTotal = ctx.DocumentItemGrossTotal;
            ctx.DocumentLocalItemGrossTotalWithGST = ctx.DocumentItemGrossTotal;
            ctx.DocumentLocalItemGrossTotalWithoutGST = ctx.DocumentItemGrossTotal;
            ctx.DocumentLocalItemTotalPrice = ctx.DocumentItemTotalPrice;
            ctx.DocumentLocalNetAmount = ctx.DocumentItemTotalPrice;
            ctx.DocumentNote = "";
            ctx.DocumentRemark = docHeader.DocumentRemark;
            ctx.DocumentYourReference = docHeader.DocumentYourReference;
            ctx.EditBy = createByVal;
            ctx.EditDate = DateTime.Now;
            ctx.ExportDeclarationNumber = "";
            ctx.ExtraRemark1 = docHeader.ExtraRemark1;
            ctx.ExtraRemark2 = docHeader.ExtraRemark2;
            ctx.ExtraRemark3 = docHeader.ExtraRemark3;
            ctx.ExtraRemark4 = docHeader.ExtraRemark4;
            ctx.IsCancel = "N";
            ctx.IsEnableGST = "N";
            ctx.IsEnableSLT = "N";
            ctx.IsEnableSVT = "N";

            // Determine IsRoundCent based on CentRoundOptionCusDebitNote
            string _roundOpt = (SqlCompanySystemSetting[0].CentRoundOptionCusDebitNote ?? "").Trim();
            
            // Apply CentRoundOptionCusDebitNote logic
            switch (_roundOpt)
            {
                // The setting is read with null treated as empty and surrounding spaces trimmed,
                // then matched exactly and case sensitively. Enabled and Enforced turn cent
                // rounding on. Disabled, Enabled_N and any other value, including empty, leave it
                // off. Example: "enabled" in lower case falls to the default branch and gives N.
                case "Disabled":
                    ctx.IsRoundCent = "N";
                    break;

                case "Enabled":
                    ctx.IsRoundCent = "Y";
                    break;

                case "Enabled_N":
                    ctx.IsRoundCent = "N";
                    break;

                case "Enforced":
                    ctx.IsRoundCent = "Y";
                    break;

                default:
                    ctx.IsRoundCent = "N"; // Default to disabled
                    break;
            }

            ctx.AcCusInvoiceMID = docHeader.AcCusInvoiceMID;
            ctx.DocumentReason = docHeader.DocumentReason;
            ctx.RefDocumentNo = docHeader.RefDocumentNo;
            ctx.ShipToAddress1 = docHeader.ShipToAddress1;
            ctx.ShipToAddress2 = docHeader.ShipToAddress2;
            ctx.ShipToAddress3 = docHeader.ShipToAddress3;
            ctx.ShipToAddress4 = docHeader.ShipToAddress4;
            ctx.ShipToAttention = docHeader.ShipToAttention;
            ctx.ShipToContact1 = docHeader.ShipToContact1;
            ctx.ShipToContact2 = docHeader.ShipToContact2;
            ctx.ShipToFax = docHeader.ShipToFax;
            ctx.ShipToPhone1 = docHeader.ShipToPhone1;
            ctx.ShipToPhone2 = docHeader.ShipToPhone2;
            ctx.ShipToRemark = docHeader.ShipToRemark;
            ctx.ShipToShipVia = docHeader.ShipToShipVia;
            ctx.SSTExemptionCertNumber = "";
            ctx.Stamp = 0;

            // Default EINVOICE values / override
            var eiLib = new EInvoiceMYSHelper(Db);
            // The helper shares this connection. It decides whether e-invoicing applies for this
            // document date and company. The supplier fields come from the company row it returns,
            // and the buyer fallbacks come from its customer row.
            var isEInvoiceEnabled = eiLib.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, compCode);
            var compRow = eiLib.GetCompanySystemSetting(compCode);
            var acCompany = eiLib.GetAcCompany(compCode);
            var acCustomer = eiLib.GetAcCustomer(docHeader.AcCustomerID);

            // This request flag chooses between the two buyer blocks below: customer master data
            // only, or request values that override the master data field by field.
            var useTransactionBuyerElement = docHeader.IsUseTransactionBuyerElement;

            ctx.IsEnableEInvoiceMYS = eiLib.BooleanToStringYN(isEInvoiceEnabled);
            ctx.IsConsolidatedEInvoice = "N";
            ctx.EInvoiceDocumentNumber_Consolidated = string.Empty;
            // The requested flow ID is compared exactly. Each of the three known values sets flow,
            // document type and document tax type directly. Any other value, including null,
            // defers to the customer's not-applicable flag.
            if ((docHeader.AcEInvoiceDocumentFlowID == "Open"))
            {
                ctx.AcEInvoiceDocumentFlowID = "Open";
                ctx.AcEInvoiceDocumentTypeID = "03"; ;
                ctx.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if ((docHeader.AcEInvoiceDocumentFlowID == "Ready to Submit"))
            {
                ctx.AcEInvoiceDocumentFlowID = "Ready to Submit";
                ctx.AcEInvoiceDocumentTypeID = "03"; ;
                ctx.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if ((docHeader.AcEInvoiceDocumentFlowID == "Not Applicable"))
            {
                ctx.AcEInvoiceDocumentFlowID = "Not Applicable";
                ctx.AcEInvoiceDocumentTypeID = "NA";
                ctx.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else
            {
                // Without a recognised requested flow, a customer flagged Y is marked not
                // applicable. Any other customer is ready to submit, with the same codes as the
                // explicit ready branch.
                if ((acCustomer.EInvoiceIsNotApplicable == "Y"))
                {
                    ctx.AcEInvoiceDocumentFlowID = "Not Applicable";
                    ctx.AcEInvoiceDocumentTypeID = "NA";
                    ctx.AcEInvoiceItemTaxTypeID_Document = string.Empty;
                }
                else
                {
                    ctx.AcEInvoiceDocumentFlowID = "Ready to Submit";
                    ctx.AcEInvoiceDocumentTypeID = "03";
                    ctx.AcEInvoiceItemTaxTypeID_Document = "06";
                }
            }

            // Consolidation dates are set only when e-invoicing is enabled; otherwise these fields
            // keep the entity's defaults.
            if (isEInvoiceEnabled)
            {
                var docDate = docHeader.DocumentDate.Date;
                // The window starts on the document date and ends on day 7 of the following month.
                // The scheduled date is that month's first day plus the setting minus one.
                // Example: a December document with setting 3 gets day 7 and day 3 of the next
                // January, the year rolling over through AddMonths. Setting 1 schedules day 1, and
                // setting 0 gives the last day of the document's own month.
                var yearMonthStart = new DateTime((docDate.AddMonths(1).Year), (docDate.AddMonths(1).Month), 1);
                var validSubmitDateFrom = docDate;
                var validSubmitDateTo = new DateTime(yearMonthStart.Year, yearMonthStart.Month, 7);
                var scheduleSubmitDate = yearMonthStart.AddDays(SqlCompanySystemSetting[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);
                ctx.ConsolidatedEInvoiceEligibleSubmitDateFrom = validSubmitDateFrom;
                ctx.ConsolidatedEInvoiceEligibleSubmitDateTo = validSubmitDateTo;
                ctx.ConsolidatedEInvoiceScheduledSubmitDate = scheduleSubmitDate;
            }

            // Supplier fields are copied unchanged from the company row. Unlike the buyer fields,
            // they get no fallbacks.
            ctx.EInvoiceRegName_Supplier = acCompany.EInvoiceRegName;
            ctx.EInvoiceRegTIN_Supplier = acCompany.EInvoiceRegTIN;
            ctx.EInvoiceRegNumber_Supplier = acCompany.EInvoiceRegNumber;
            ctx.EInvoiceSupplierIsMalaysian = acCompany.EInvoiceIsMalaysian;
            ctx.EInvoiceSupplierRegType = acCompany.EInvoiceRegType;
            ctx.EInvoiceSupplierRegNumber_NRIC = acCompany.EInvoiceRegNumber_NRIC;
            ctx.EInvoiceSupplierRegNumber_PASSPORT = acCompany.EInvoiceRegNumber_PASSPORT;
            ctx.EInvoiceSupplierRegNumber_BRN = acCompany.EInvoiceRegNumber_BRN;
            ctx.EInvoiceSupplierRegNumber_ARMY = acCompany.EInvoiceRegNumber_ARMY;
            ctx.EInvoiceRegSSTNumber_Supplier = acCompany.EInvoiceRegSSTNumber;
            ctx.EInvoiceRegTourismTaxRegNumber_Supplier = acCompany.EInvoiceRegTourismTaxRegNumber;
            ctx.EInvoiceRegEmail_Supplier = acCompany.EInvoiceRegEmail;
            ctx.AcEInvoiceSupplierMSICID_Supplier = acCompany.AcEInvoiceSupplierMSICID;
            ctx.EInvoiceRegBusinessActivityDescription_Supplier = acCompany.EInvoiceRegBusinessActivityDescription;
            ctx.EInvoiceAddressLine0_Supplier = acCompany.EInvoiceAddressLine0;
            ctx.EInvoiceAddressLine1_Supplier = acCompany.EInvoiceAddressLine1;
            ctx.EInvoiceAddressLine2_Supplier = acCompany.EInvoiceAddressLine2;
            ctx.EInvoiceAddressPostalZone_Supplier = acCompany.EInvoiceAddressPostalZone;
            ctx.EInvoiceAddressCityName_Supplier = acCompany.EInvoiceAddressCityName;
            ctx.AcEInvoiceAddressStateID_Supplier = acCompany.AcEInvoiceAddressStateID;
            ctx.AcEInvoiceAddressCountryID_Supplier = acCompany.AcEInvoiceAddressCountryID;
            ctx.EInvoiceRegContactNumber_Supplier = acCompany.EInvoiceRegContactNumber;

            // This is the master-data path: every buyer field comes from the customer row. Blank
            // TIN, SST number, email, postcode, city, state and country are replaced with fixed
            // fallbacks, while the name, the address lines and the Malaysian flag are kept as they
            // are.
            if (!useTransactionBuyerElement)
            {
                ctx.EInvoiceRegName_Buyer = acCustomer.EInvoiceRegName;
                ctx.EInvoiceRegTIN_Buyer = acCustomer.EInvoiceRegTIN;
                // A null or empty TIN is replaced by a fixed placeholder TIN, as in the
                // request-override path.
                if (string.IsNullOrEmpty(ctx.EInvoiceRegTIN_Buyer))
                {
                    ctx.EInvoiceRegTIN_Buyer = "EI00000000010";
                }
                ctx.EInvoiceRegNumber_Buyer = acCustomer.EInvoiceRegNumber;
                ctx.EInvoiceBuyerIsMalaysian = acCustomer.EInvoiceIsMalaysian;
                ctx.EInvoiceBuyerRegType = acCustomer.EInvoiceRegType;
                // Only the per-type number that matches the registration type is filled: from its
                // own column, or else from the general registration number. For any other type,
                // including empty, no per-type number is set, and this path does not default the
                // type itself.
                if ((ctx.EInvoiceBuyerRegType == "NRIC"))
                {
                    ctx.EInvoiceBuyerRegNumber_NRIC = acCustomer.EInvoiceRegNumber_NRIC;
                    if (string.IsNullOrEmpty(ctx.EInvoiceBuyerRegNumber_NRIC))
                    {
                        ctx.EInvoiceBuyerRegNumber_NRIC = ctx.EInvoiceRegNumber_Buyer;
                    }
                }
                else if ((ctx.EInvoiceBuyerRegType == "BRN"))
                {
                    ctx.EInvoiceBuyerRegNumber_BRN = acCustomer.EInvoiceRegNumber_BRN;
                    if (string.IsNullOrEmpty(ctx.EInvoiceBuyerRegNumber_BRN))
                    {
                        ctx.EInvoiceBuyerRegNumber_BRN = ctx.EInvoiceRegNumber_Buyer;
                    }
                }
                else if ((ctx.EInvoiceBuyerRegType == "PASSPORT"))
                {
                    ctx.EInvoiceBuyerRegNumber_PASSPORT = acCustomer.EInvoiceRegNumber_PASSPORT;
                    if (string.IsNullOrEmpty(ctx.EInvoiceBuyerRegNumber_PASSPORT))
                    {
                        ctx.EInvoiceBuyerRegNumber_PASSPORT = ctx.EInvoiceRegNumber_Buyer;
                    }
                }
                else if ((ctx.EInvoiceBuyerRegType == "ARMY"))
                {
                    ctx.EInvoiceBuyerRegNumber_ARMY = acCustomer.EInvoiceRegNumber_ARMY;
                    if (string.IsNullOrEmpty(ctx.EInvoiceBuyerRegNumber_ARMY))
                    {
                        ctx.EInvoiceBuyerRegNumber_ARMY = ctx.EInvoiceRegNumber_Buyer;
                    }
                }
                ctx.EInvoiceRegSSTNumber_Buyer = acCustomer.EInvoiceRegSSTNumber;
                if (string.IsNullOrEmpty(ctx.EInvoiceRegSSTNumber_Buyer))
                {
                    ctx.EInvoiceRegSSTNumber_Buyer = "NA";
                }
                ctx.EInvoiceRegEmail_Buyer = acCustomer.EInvoiceRegEmail;
                if (string.IsNullOrEmpty(ctx.EInvoiceRegEmail_Buyer))
                {
                    ctx.EInvoiceRegEmail_Buyer = "NA";
                }
                ctx.EInvoiceAddressLine0_Buyer = acCustomer.EInvoiceAddressLine0;
                ctx.EInvoiceAddressLine1_Buyer = acCustomer.EInvoiceAddressLine1;
                ctx.EInvoiceAddressLine2_Buyer = acCustomer.EInvoiceAddressLine2;
                ctx.EInvoiceAddressPostalZone_Buyer = acCustomer.EInvoiceAddressPostalZone;
                if (string.IsNullOrEmpty(ctx.EInvoiceAddressPostalZone_Buyer))
                {
                    ctx.EInvoiceAddressPostalZone_Buyer = "NA";
                }
                ctx.EInvoiceAddressCityName_Buyer = acCustomer.EInvoiceAddressCityName;
                if (string.IsNullOrEmpty(ctx.EInvoiceAddressCityName_Buyer))
                {
                    ctx.EInvoiceAddressCityName_Buyer = "NA";
                }
                ctx.AcEInvoiceAddressStateID_Buyer = acCustomer.AcEInvoiceAddressStateID;
                if (string.IsNullOrEmpty(ctx.AcEInvoiceAddressStateID_Buyer))
                {
                    ctx.AcEInvoiceAddressStateID_Buyer = "17";
                }
                ctx.AcEInvoiceAddressCountryID_Buyer = acCustomer.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(ctx.AcEInvoiceAddressCountryID_Buyer))
                {
                    ctx.AcEInvoiceAddressCountryID_Buyer = "MYS";
                }
                // The contact number goes through the shared sanitizer helper with a string of
                // zeros as its second argument, the same call the override path makes.
                ctx.EInvoiceRegContactNumber_Buyer = ContactNumberSanitizerHelper.SanitizePhone20(acCustomer.EInvoiceRegContactNumber, "0000000000");
            }
            else
            {
                // This is the request-override path: a request value wins whenever it is not null,
                // even when it is empty; otherwise the customer value is used. Several fields then
                // get the same blank fallbacks as the master path. An empty request TIN therefore
                // still ends as the placeholder, while an empty request name stays empty.
                if (docHeader.EInvoiceRegName_Buyer is not null)
                    ctx.EInvoiceRegName_Buyer = docHeader.EInvoiceRegName_Buyer;
                else
                    ctx.EInvoiceRegName_Buyer = acCustomer.EInvoiceRegName;

                if (docHeader.EInvoiceRegTIN_Buyer is not null)
                    ctx.EInvoiceRegTIN_Buyer = docHeader.EInvoiceRegTIN_Buyer;
                else
                    ctx.EInvoiceRegTIN_Buyer = acCustomer.EInvoiceRegTIN;
                if (string.IsNullOrEmpty(ctx.EInvoiceRegTIN_Buyer))
                {
                    ctx.EInvoiceRegTIN_Buyer = "EI00000000010";
                }

                if (docHeader.EInvoiceRegNumber_Buyer is not null)
                    ctx.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer;
                else
                    ctx.EInvoiceRegNumber_Buyer = acCustomer.EInvoiceRegNumber;

                // Unlike the master path, a blank Malaysian flag defaults to Y here, and a blank
                // registration type defaults to NRIC.
                if (docHeader.EInvoiceBuyerIsMalaysian is not null)
                    ctx.EInvoiceBuyerIsMalaysian = docHeader.EInvoiceBuyerIsMalaysian;
                else
                    ctx.EInvoiceBuyerIsMalaysian = acCustomer.EInvoiceIsMalaysian;
                if (string.IsNullOrEmpty(ctx.EInvoiceBuyerIsMalaysian))
                {
                    ctx.EInvoiceBuyerIsMalaysian = "Y";
                }

                if (docHeader.EInvoiceBuyerRegType is not null)
                    ctx.EInvoiceBuyerRegType = docHeader.EInvoiceBuyerRegType;
                else
                    ctx.EInvoiceBuyerRegType = acCustomer.EInvoiceRegType;
                if (string.IsNullOrEmpty(ctx.EInvoiceBuyerRegType))
                {
                    ctx.EInvoiceBuyerRegType = "NRIC";
                }

                if (docHeader.EInvoiceRegNumber_Buyer is not null)
                    ctx.EInvoiceRegNumber_Buyer = docHeader.EInvoiceRegNumber_Buyer;
                else
                    ctx.EInvoiceRegNumber_Buyer = acCustomer.EInvoiceRegNumber;

                // In this path, the general registration number is always copied into the per-type
                // field for the chosen type, whether or not the customer has a per-type value.
                if ((ctx.EInvoiceBuyerRegType == "NRIC"))
                {
                    ctx.EInvoiceBuyerRegNumber_NRIC = ctx.EInvoiceRegNumber_Buyer;
                }
                else if ((ctx.EInvoiceBuyerRegType == "BRN"))
                {
                    ctx.EInvoiceBuyerRegNumber_BRN = ctx.EInvoiceRegNumber_Buyer;
                }
                else if ((ctx.EInvoiceBuyerRegType == "PASSPORT"))
                {
                    ctx.EInvoiceBuyerRegNumber_PASSPORT = ctx.EInvoiceRegNumber_Buyer;
                }
                else if ((ctx.EInvoiceBuyerRegType == "ARMY"))
                {
                    ctx.EInvoiceBuyerRegNumber_ARMY = ctx.EInvoiceRegNumber_Buyer;
                }

                if (docHeader.EInvoiceRegSSTNumber_Buyer is not null)
                    ctx.EInvoiceRegSSTNumber_Buyer = docHeader.EInvoiceRegSSTNumber_Buyer;
                else
                    ctx.EInvoiceRegSSTNumber_Buyer = acCustomer.EInvoiceRegSSTNumber;
                if (string.IsNullOrEmpty(ctx.EInvoiceRegSSTNumber_Buyer))
                {
                    ctx.EInvoiceRegSSTNumber_Buyer = "NA";
                }

                if (docHeader.EInvoiceRegEmail_Buyer is not null)
                    ctx.EInvoiceRegEmail_Buyer = docHeader.EInvoiceRegEmail_Buyer;
                else
                    ctx.EInvoiceRegEmail_Buyer = acCustomer.EInvoiceRegEmail;
                if (string.IsNullOrEmpty(ctx.EInvoiceRegEmail_Buyer))
                {
                    ctx.EInvoiceRegEmail_Buyer = "NA";
                }

                if (docHeader.EInvoiceAddressLine0_Buyer is not null)
                {
                    ctx.EInvoiceAddressLine0_Buyer = docHeader.EInvoiceAddressLine0_Buyer;
                    ctx.EInvoiceAddressLine1_Buyer = docHeader.EInvoiceAddressLine1_Buyer;
                    ctx.EInvoiceAddressLine2_Buyer = docHeader.EInvoiceAddressLine2_Buyer;
                }
                else
                {
                    ctx.EInvoiceAddressLine0_Buyer = acCustomer.EInvoiceAddressLine0;
                    ctx.EInvoiceAddressLine1_Buyer = acCustomer.EInvoiceAddressLine1;
                    ctx.EInvoiceAddressLine2_Buyer = acCustomer.EInvoiceAddressLine2;
                }

                if (docHeader.EInvoiceAddressPostalZone_Buyer is not null)
                    ctx.EInvoiceAddressPostalZone_Buyer = docHeader.EInvoiceAddressPostalZone_Buyer;
                else
                    ctx.EInvoiceAddressPostalZone_Buyer = acCustomer.EInvoiceAddressPostalZone;
                if (string.IsNullOrEmpty(ctx.EInvoiceAddressPostalZone_Buyer))
                {
                    ctx.EInvoiceAddressPostalZone_Buyer = "NA";
                }

                if (docHeader.EInvoiceAddressCityName_Buyer is not null)
                    ctx.EInvoiceAddressCityName_Buyer = docHeader.EInvoiceAddressCityName_Buyer;
                else
                    ctx.EInvoiceAddressCityName_Buyer = acCustomer.EInvoiceAddressCityName;
                if (string.IsNullOrEmpty(ctx.EInvoiceAddressCityName_Buyer))
                {
                    ctx.EInvoiceAddressCityName_Buyer = "NA";
                }

                if (docHeader.AcEInvoiceAddressStateID_Buyer is not null)
                    ctx.AcEInvoiceAddressStateID_Buyer = docHeader.AcEInvoiceAddressStateID_Buyer;
                else
                    ctx.AcEInvoiceAddressStateID_Buyer = acCustomer.AcEInvoiceAddressStateID;
                if (string.IsNullOrEmpty(ctx.AcEInvoiceAddressStateID_Buyer))
                {
                    ctx.AcEInvoiceAddressStateID_Buyer = "17";
                }

                if (docHeader.AcEInvoiceAddressCountryID_Buyer is not null)
                    ctx.AcEInvoiceAddressCountryID_Buyer = docHeader.AcEInvoiceAddressCountryID_Buyer;
                else
                    ctx.AcEInvoiceAddressCountryID_Buyer = acCustomer.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(ctx.AcEInvoiceAddressCountryID_Buyer))
                {
                    ctx.AcEInvoiceAddressCountryID_Buyer = "MYS";
                }

                // Only the contact number is tested with IsNullOrWhiteSpace, so a request value
                // made only of spaces also falls back to the customer's number.
                string docContact = string.IsNullOrWhiteSpace(docHeader.EInvoiceRegContactNumber_Buyer)
                                ? acCustomer.EInvoiceRegContactNumber
                                : docHeader.EInvoiceRegContactNumber_Buyer;

                ctx.EInvoiceRegContactNumber_Buyer =
                    ContactNumberSanitizerHelper.SanitizePhone20(docContact, "0000000000");
            }

            // The version comes from the company's endpoint record when the helper returns one;
            // otherwise the fixed default is used.
            var acMyInvoisEndPoint = eiLib.InitEInvoiceData(compCode);
            if (acMyInvoisEndPoint is not null)
            {
                ctx.EInvoiceVersion = acMyInvoisEndPoint.EInvoiceVersion;
            }
            else
            {
                ctx.EInvoiceVersion = "1.0";
            }
            // The e-invoice document number is the debit note ID itself.
            ctx.EInvoiceDocumentNumber = ctx.AcCusDebitNoteMID;
            ctx.EInvoiceValidationUUID_Original = string.Empty;
            ctx.EInvoiceCancelReason = string.Empty;
            ctx.EInvoiceDate = docHeader.DocumentDate.Date;
            // The date part of the document date is combined with the server's current time of
            // day, so the timestamp shows when the request was handled.
            ctx.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(DateTime.Now.TimeOfDay);
            ctx.EInvoiceIssuerDigitalSignature = string.Empty;
            // The e-invoice currency is the customer's currency as read by the helper, at a fixed
            // rate of 1.
            ctx.AcEInvoiceCurrencyID = acCustomer.AcCurrencyID;
            ctx.EInvoiceCurrencyRate = 1;
            // Billing frequency, billing period and the payment, prepayment and bill reference
            // fields are left null or zero for documents created here.
            ctx.AcEInvoiceBillingFrequencyID = null;
            ctx.EInvoiceBillingPeriodStartDate = null;
            ctx.EInvoiceBillingPeriodEndDate = null;
            ctx.AcEInvoiceItemTaxTypeID_Document = ctx.AcEInvoiceItemTaxTypeID_Document ?? string.Empty;
            ctx.EInvoiceDocumentTaxAmountPerTaxType = 0;
            ctx.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0;
            ctx.EInvoiceDocumentTaxExemptionDetails = null;
            ctx.EInvoiceDocumentAmountExemptedFromTax = 0;
            // These totals mirror the header figures computed above. The document discount is
            // zero, so total discount equals the item discount total, and total excluding tax
            // equals item total price. Tax is zero, so including tax equals net amount, and
            // payable equals final amount, which carries the cent balance also reported as the
            // rounding amount.
            ctx.EInvoiceTotalDiscountValue = ctx.DocumentItemDiscountAmountWithoutGST + ctx.DocumentDiscountAmount;
            ctx.EInvoiceRoundingAmount = ctx.DocumentCentBalance;
            ctx.EInvoiceTotalFeeChargeAmount = 0;
            ctx.EInvoiceTotalTaxAmount = ctx.DocumentItemGSTAmount;
            ctx.EInvoiceTotalNetAmount = ctx.DocumentNetAmount;
            ctx.EInvoiceTotalExcludingTax = ctx.DocumentItemTotalPriceWithoutGST - ctx.DocumentDiscountAmount;
            ctx.EInvoiceTotalIncludingTax = ctx.DocumentNetAmount;
            ctx.EInvoiceTotalPayableAmount = ctx.DocumentFinalAmount;
            ctx.AcEInvoicePaymentModeID = null;
            ctx.EInvoiceSupplierBankAccountNumber = null;
            ctx.EInvoicePaymentTerms = null;
            ctx.EInvoicePrePaymentAmount = 0;
            ctx.EInvoicePrePaymentDate = null;
            ctx.EInvoicePrePaymentDateTime = null;
            ctx.EInvoicePrePaymentReferenceNumber = null;
            ctx.EInvoiceBillReferenceNumber = null;
            // No shipping recipient is sent. Billing is marked the same as shipping, and the
            // recipient fields stay null apart from fixed Malaysian-flag and type defaults.
            ctx.EInvoiceIsShippingRecipientApplicable = "N";
            ctx.EInvoiceIsBillingSameAsShipping = "Y";
            ctx.EInvoiceShippingRecipientName = null;
            ctx.EInvoiceShippingRecipientAddressLine0 = null;
            ctx.EInvoiceShippingRecipientAddressLine1 = null;
            ctx.EInvoiceShippingRecipientAddressLine2 = null;
            ctx.EInvoiceShippingRecipientAddressPostalZone = null;
            ctx.EInvoiceShippingRecipientAddressCityName = null;
            ctx.AcEInvoiceAddressStateID_ShippingRecipient = null;
            ctx.AcEInvoiceAddressCountryID_ShippingRecipient = null;
            ctx.EInvoiceShippingRecipientTIN = null;
            ctx.EInvoiceShippingRecipientRegNumber = null;
            ctx.EInvoiceShippingRecipientIsMalaysian = "Y";
            ctx.EInvoiceShippingRecipientRegType = "BRN";
            ctx.EInvoiceShippingRecipientRegNumber_NRIC = null;
            ctx.EInvoiceShippingRecipientRegNumber_PASSPORT = null;
            ctx.EInvoiceShippingRecipientRegNumber_BRN = null;
            ctx.EInvoiceShippingRecipientRegNumber_ARMY = null;
            ctx.EInvoiceCustomsFormReferenceNumber = null;
            ctx.EInvoiceIncoterms = null;
            ctx.EInvoiceFreeTradeAgreement = null;
            ctx.EInvoiceAuthorisationNumberForCertifiedExporter = null;
            ctx.EInvoiceCustomsFormNo2ReferenceNumber = null;
            ctx.EInvoiceAdditionalDiscountAmount = 0;
            ctx.EInvoiceAdditionalFeeAmount = 0;
            ctx.EInvoiceOtherChargesIsEnabled = "N";
            ctx.EInvoiceOtherChargesAmount = 0;
            ctx.EInvoiceOtherChargesReason = null;
            // The debit note is matched against the customer invoice validated earlier, by its ID.
            ctx.EInvoiceMatchType = "Customer Invoice";
            ctx.EInvoiceMatchDocumentNo = ctx.AcCusInvoiceMID;
            ctx.EInvoiceMatchReferenceNumber = ctx.AcCusInvoiceMID;

            // Detail Insertion Block
            foreach (var detRow in detRows)
            {
                // Null match fields are set to defaults first, so the Y/N check and the copies
                // further down never see null. An empty MatchIsActive skips match validation
                // entirely.
                if (detRow.MatchIsActive is null)
                {
                    detRow.MatchIsActive = "N";
                }
                if (detRow.MatchType is null)
                {
                    detRow.MatchType = "";
                }
                if (detRow.MatchDocumentNo is null)
                {
                    detRow.MatchDocumentNo = "";
                }

                var acStock = new List<Acvw_AcStockCompany>();

                // When both stock ID and UOM are empty strings, the line is a non-stock line. No
                // lookup runs and a blank stock row stands in, so reading acStock[0] later still
                // works. Its null accounts and codes lead to the company default accounts and the
                // fallback e-invoice codes. Null IDs do not take this branch.
                if ((detRow.AcStockID == "") && (detRow.AcStockUOMID == ""))
                {
                    var stockNode = new Acvw_AcStockCompany();                    
                    acStock.Add(stockNode);
                }
                else
                {
                    // By default, the line's stock ID and UOM are matched within the company. With
                    // the header flag set, the line's AcStockID is treated as a company stock key,
                    // and the UOM plays no part in the lookup.
                    if (!docHeader.IsUseAcStockCompanyIDForStockValidation)
                    {
                        var parAcStockId = Db.CreateParam("AcStockID", detRow.AcStockID, DbType.String);
                        var parAcStockUOMId = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, DbType.String);
                        acStock = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { parAcCompID, parAcStockId, parAcStockUOMId });
                    }
                    else
                    {
                        var parAcStockId = Db.CreateParam("AcStockCompanyID", detRow.AcStockID, DbType.String);
                        acStock = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockCompanyID = @AcStockCompanyID", new[] { parAcCompID, parAcStockId });
                    }

                    // A missing stock row is thrown at once instead of being collected, because
                    // later steps read acStock[0].
                    if (acStock.Count == 0)
                    {
                        valLib
                           .RuleFor(r => r)
                           .Custom((r, context) =>
                           {
                               var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                               var message = String.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                               var validationFailure = new FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCusDebitNoteMID)
                               {
                                   ErrorCode = "RecordNotExists"
                               };
                               context.AddFailure(validationFailure);
                           });

                        res = valLib.Validate(request.CustomerDebitNote);
                        if (!res.IsValid)
                            throw res.ToException();
                    }
                    else
                    {
                        // The found IDs are written back into the request row. With the
                        // company-key lookup, this means the real stock ID and UOM reach the
                        // detail row, the tax procedure and the measurement field.
                        detRow.AcStockID = acStock[0].AcStockID;
                        detRow.AcStockUOMID = acStock[0].AcStockUOMID;
                    }
                }

                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    // Only Y and N are accepted, case sensitive. Any other value adds a rule that
                    // fires at this row's Validate call below.
                    if (!((detRow.MatchIsActive == "Y") || (detRow.MatchIsActive == "N")))
                    {
                        valLib
                            .RuleFor(r => r)
                            .Custom((r, context) =>
                            {
                                var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("MatchIsActive");
                                var message = String.Format("MatchIsActive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                                var validationFailure = new FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCusDebitNoteMID)
                                {
                                    ErrorCode = "Invalid_YN"
                                };
                                context.AddFailure(validationFailure);
                            });
                    }
                    else
                    {
                        if (detRow.MatchIsActive == "Y")
                        {
                            // For an active match, the procedure returns balance information for
                            // the matched document line, and only its first row is read. Example:
                            // a balance of 5 and a quantity of 8 fail, with both shown to four
                            // decimals as 8.0000 and 5.0000. A balance equal to the quantity
                            // passes. No returned row fails as a missing match document.
                            var docStockMatchInfo = Db.SqlList<DocumentStockMatchInfo>("EXEC dbo.pfGetDocumentStockMatchInfo @MatchType, @MatchDocumentNo, @MatchItemNo", new { MatchType = detRow.MatchType, MatchDocumentNo = detRow.MatchDocumentNo, MatchItemNo = detRow.MatchItemNo });
                            if (docStockMatchInfo.Count > 0)
                            {
                                if (docStockMatchInfo[0].ItemBalanceQuantity < detRow.ItemQuantity)
                                {
                                    valLib
                                        .RuleFor(r => r)
                                        .Custom((r, context) =>
                                        {
                                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("QuantityOvermatched");
                                            var message = String.Format("Quantity overmatched. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}; Quantity Available for Matching: {3:n4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, docStockMatchInfo[0].ItemBalanceQuantity);
                                            var validationFailure = new FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCusDebitNoteMID)
                                            {
                                                ErrorCode = "QuantityOvermatched"
                                            };
                                            context.AddFailure(validationFailure);
                                        });
                                }
                            }
                            else
                            {
                                valLib
                                    .RuleFor(r => r)
                                    .Custom((r, context) =>
                                    {
                                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("MatchInfoNotFound");
                                        var message = String.Format("Match document not exists. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}. Match Document Type: {3}; Match Document Number {4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, detRow.MatchType, detRow.MatchDocumentNo);
                                        var validationFailure = new FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCusDebitNoteMID)
                                        {
                                            ErrorCode = "RecordNotExists"
                                        };
                                        context.AddFailure(validationFailure);
                                    });
                            }
                        }
                    }
                }

                // Rules are attached only when a check fails, so this call throws whenever this
                // row added one. Rows that reached this point earlier added none.
                res = valLib.Validate(request.CustomerDebitNote);
                if (!res.IsValid)
                    throw res.ToException();

                var detCtxRow = new AcCusDebitNoteD();

                // Each detail row gets a fresh GUID key. The request's ItemNo serves as both the
                // item number and the display order.
                detCtxRow.AcCusDebitNoteDID = Guid.NewGuid().ToString();
                detCtxRow.AcCusDebitNoteMID = docHeader.AcCusDebitNoteMID;
                detCtxRow.ItemNo = detRow.ItemNo;
                detCtxRow.ItemDisplaySeq = detRow.ItemNo;
                detCtxRow.AcCompanyID = compCode;
                detCtxRow.AcStockID = detRow.AcStockID;
                detCtxRow.AcStockUOMID = detRow.AcStockUOMID;
                detCtxRow.ItemUnitPrice = detRow.ItemUnitPrice;
                detCtxRow.ItemQuantity = detRow.ItemQuantity;
                detCtxRow.ItemGrossTotal = detRow.ItemGrossTotal;
                detCtxRow.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                detCtxRow.ItemDiscountAmount = detRow.ItemDiscountAmount;
                detCtxRow.ItemTotalPrice = detRow.ItemTotalPrice;
                detCtxRow.ItemCurrencyRate = 1;
                detCtxRow.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                detCtxRow.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                detCtxRow.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                detCtxRow.ItemRemark1 = detRow.ItemRemark1;
                detCtxRow.ItemRemark2 = "";
                // These match defaults are replaced further down by the request's match values.
                detCtxRow.MatchIsActive = "N";
                detCtxRow.MatchType = "";
                detCtxRow.MatchDocumentNo = "";
                detCtxRow.MatchItemNo = 0;
                detCtxRow.CreateBy = createByVal;
                detCtxRow.CreateDate = DateTime.Now;
                detCtxRow.EditBy = createByVal;
                detCtxRow.EditDate = DateTime.Now;
                detCtxRow.Stamp = 0;

                //Active Procedures
                var _taxResult = Db.SqlList<StockTaxInfo>("EXEC dbo.pfapi70120GetStockTaxInfo @AcCompanyID, @AcStockID, @AcStockUOMID",
                    new { AcCompanyID = compCode, AcStockID = detRow.AcStockID, AcStockUOMID = detRow.AcStockUOMID })
                    .FirstOrDefault();
                // Stock tax information comes from a procedure keyed by company, stock and UOM,
                // and only its first row is used. Each field is copied only when it is not blank,
                // so AcTaxID, percent and tariff otherwise keep the new entity's defaults, while
                // the GST-inclusive flag defaults to Y. With no row, only the inclusive and
                // capital-goods flags are set.
                if (_taxResult != null)
                {
                    if (!string.IsNullOrWhiteSpace(_taxResult.AcTaxID)) detCtxRow.AcTaxID = _taxResult.AcTaxID;
                    if (!string.IsNullOrWhiteSpace(_taxResult.StockIsGSTInclusive))
                        detCtxRow.ItemIsGSTInclusive = _taxResult.StockIsGSTInclusive;
                    else
                        detCtxRow.ItemIsGSTInclusive = "Y";
                    detCtxRow.ItemIsCapitalGoods = "N";
                    if (_taxResult.TaxPercent.HasValue) detCtxRow.ItemGSTPercent = _taxResult.TaxPercent.Value;
                    if (!string.IsNullOrWhiteSpace(_taxResult.AcTariffID)) detCtxRow.AcTariffID = _taxResult.AcTariffID;
                } else
                {
                    detCtxRow.ItemIsGSTInclusive = "Y";
                    detCtxRow.ItemIsCapitalGoods = "N";
                }

                // Prices and totals are stored identically under every with-GST, without-GST and
                // local variant. This matches the header, where GST is off and the rate is 1.
                detCtxRow.ItemUnitPriceInput = detRow.ItemUnitPrice;
                detCtxRow.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                detCtxRow.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                detCtxRow.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                detCtxRow.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                detCtxRow.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                detCtxRow.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                detCtxRow.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                detCtxRow.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                detCtxRow.ItemGSTAmount = 0;
                detCtxRow.ItemLocalGSTAmount = 0;
                detCtxRow.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                detCtxRow.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                detCtxRow.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                detCtxRow.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                detCtxRow.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                detCtxRow.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                // The sign of the quantity picks the account. A negative quantity uses the sales
                // return account; zero or positive uses the sales account. Each comes from the
                // stock row when it is not empty, otherwise from company settings. Example: a
                // quantity of -2 on stock without its own return account posts to the company's
                // sales return account.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(acStock[0].AccountNoSalesReturn))
                    {
                        detCtxRow.AccountNoItem = acStock[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        detCtxRow.AccountNoItem = SqlCompanySystemSetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(acStock[0].AccountNoSales))
                    {
                        detCtxRow.AccountNoItem = acStock[0].AccountNoSales;
                    }
                    else
                    {
                        detCtxRow.AccountNoItem = SqlCompanySystemSetting[0].AccountNoSales;
                    }
                }

                // GST account, department and job always come from company settings. The barcode
                // comes from the stock row and is null for a non-stock line.
                detCtxRow.AccountNoGST = SqlCompanySystemSetting[0].AccountNoGSTOutputControl;
                detCtxRow.AcAccountDepartmentID = SqlCompanySystemSetting[0].AcAccountDepartmentID;
                detCtxRow.AcAccountJobID = SqlCompanySystemSetting[0].AcAccountJobID;
                detCtxRow.StockBarcode = acStock[0].StockBarcode;
                detCtxRow.ItemRemark3 = "";

                // The request's match values, already normalised, replace the defaults set above;
                // empty values become N or an empty string.
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    detCtxRow.MatchIsActive = detRow.MatchIsActive;
                }
                else
                {
                    detCtxRow.MatchIsActive = "N";
                }
                if (!string.IsNullOrEmpty(detRow.MatchType))
                {
                    detCtxRow.MatchType = detRow.MatchType;
                }
                else
                {
                    detCtxRow.MatchType = "";
                }
                if (!string.IsNullOrEmpty(detRow.MatchDocumentNo))
                {
                    detCtxRow.MatchDocumentNo = detRow.MatchDocumentNo;
                }
                else
                {
                    detCtxRow.MatchDocumentNo = "";
                }
                detCtxRow.MatchItemNo = detRow.MatchItemNo;

                var itemDescription = detRow.ItemRemark1;
                // The e-invoice description is the first remark cut to at most 300 characters.
                // ItemRemark1 must not be null, because its length is read directly.
                detCtxRow.EInvoiceItemDescription = itemDescription.Length <= 300 ? itemDescription : itemDescription.Substring(0, 300);
                // E-invoice item amounts reuse the without-GST figures and carry zero tax.
                detCtxRow.EInvoiceItemUnitPrice = detCtxRow.ItemUnitPriceWithoutGST;
                detCtxRow.EInvoiceItemTaxRate = 0;
                detCtxRow.EInvoiceItemTaxAmount = 0;
                detCtxRow.EInvoiceItemSubTotal = detCtxRow.ItemGrossTotalWithoutGST;
                detCtxRow.EInvoiceItemTotalExcludingTax = detCtxRow.ItemTotalPriceWithoutGST;
                detCtxRow.EInvoiceItemQuantity = detRow.ItemQuantity;
                var itemUOM = detRow.AcStockUOMID;
                // The measurement is the UOM cut to at most 5 characters, so CARTON becomes CARTO.
                // AcStockUOMID must not be null here.
                detCtxRow.EInvoiceItemMeasurement = itemUOM.Length <= 5 ? itemUOM : itemUOM.Substring(0, 5);
                detCtxRow.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;

                // 1) Grab posted values (may be empty)
                string postedClassId = (detRow.AcEInvoiceItemClassificationID ?? "").Trim();
                // Posted codes are trimmed, with null treated as empty, so a code made only of
                // spaces counts as not provided.
                string postedTaxTypeId = (detRow.AcEInvoiceItemTaxTypeID ?? "").Trim();

                // 2) Validate posted values (must exist if provided)
                if (!string.IsNullOrWhiteSpace(postedClassId))
                {
                    // A provided classification code must exist in its code table. COUNT(1) gives
                    // 0 when it does not, and the failure is collected for the Validate call after
                    // the tax type check.
                    var parClsId = Db.CreateParam("Id", postedClassId, DbType.String);
                    var classExists = Db.Scalar<int>(
                        "SELECT COUNT(1) FROM AcEInvoiceItemClassification WHERE AcEInvoiceItemClassificationID = @Id",
                        parClsId);

                    if (classExists == 0)
                    {
                        valLib
                            .RuleFor(r => r)
                            .Custom((r, context) =>
                            {
                                var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("AcEInvoiceItemClassificationID");
                                var message = String.Format("E-Invoice Item Classification not exists. Code: {0} (ItemNo: {1})", postedClassId, detRow.ItemNo);
                                context.AddFailure(new FluentValidation.Results.ValidationFailure(propertyName, message, postedClassId) { ErrorCode = "RecordNotExists" });
                            });
                    }
                }

                if (!string.IsNullOrWhiteSpace(postedTaxTypeId))
                {
                    // The same existence rule applies to a provided tax type code.
                    var parTaxTypeId = Db.CreateParam("Id", postedTaxTypeId, DbType.String);
                    var taxTypeExists = Db.Scalar<int>(
                        "SELECT COUNT(1) FROM AcEInvoiceItemTaxType WHERE AcEInvoiceItemTaxTypeID = @Id",
                        parTaxTypeId);

                    if (taxTypeExists == 0)
                    {
                        valLib
                            .RuleFor(r => r)
                            .Custom((r, context) =>
                            {
                                var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("AcEInvoiceItemTaxTypeID");
                                var message = String.Format("E-Invoice Item Tax Type not exists. Code: {0} (ItemNo: {1})", postedTaxTypeId, detRow.ItemNo);
                                context.AddFailure(new FluentValidation.Results.ValidationFailure(propertyName, message, postedTaxTypeId) { ErrorCode = "RecordNotExists" });
                            });
                    }
                }

                // 3) Trigger fail-fast if any invalids collected
                res = valLib.Validate(request.CustomerDebitNote);
                // Both code checks are reported together before any code value is chosen.
                if (!res.IsValid) throw res.ToException();

                // 4) Set final values (posted > master > fallback)
                string masterTaxTypeId = acStock.FirstOrDefault()?.AcEInvoiceItemTaxTypeID?.Trim() ?? "";
                // Master codes come from the stock row found earlier. The non-stock placeholder
                // row has none, which gives empty strings.
                string masterClassId = acStock.FirstOrDefault()?.AcEInvoiceItemClassificationID?.Trim() ?? "";

                // Each code is chosen in this order: posted value, then stock master value, then
                // the fixed fallback. Example: no posted tax type and a stock value X gives X;
                // nothing posted and no stock value gives 06.
                detCtxRow.AcEInvoiceItemTaxTypeID =
                    !string.IsNullOrWhiteSpace(postedTaxTypeId) ? postedTaxTypeId :
                    !string.IsNullOrWhiteSpace(masterTaxTypeId) ? masterTaxTypeId :
                    "06"; // fallback

                detCtxRow.AcEInvoiceItemClassificationID =
                    !string.IsNullOrWhiteSpace(postedClassId) ? postedClassId :
                    !string.IsNullOrWhiteSpace(masterClassId) ? masterClassId :
                    "022"; // fallback

                // Rows are only collected here; nothing is written until every line has passed its
                // checks.
                detCtx.Add(detCtxRow);
            }

            // The header and all detail rows are saved in one transaction, header first. OrmLite's
            // Save inserts a row when its key is not yet stored.
            var trans = Db.OpenTransaction();
            try
            {
                Db.Save(ctx);
                foreach (var i in detCtx)
                {
                    Db.Save(i);
                }

                trans.Commit();
            }
            catch (Exception ex)
            {
                // On any save error, the transaction is rolled back and the error text is wrapped
                // as a DocumentSaving validation failure. Callers therefore get the same exception
                // type as for input errors.
                trans.Rollback();

                valLib
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        var message = String.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusDebitNoteMID, System.Environment.NewLine, ex.Message);
                        var validationFailure = new FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCusDebitNoteMID)
                        {
                            ErrorCode = "DocumentSaving"
                        };
                        context.AddFailure(validationFailure);
                    });

                res = valLib.Validate(request.CustomerDebitNote);
                if (!res.IsValid)
                    throw res.ToException();
            }

            // Holds the name of the step in progress, so a failure message names the procedure
            // that failed.
            string strPostingSteps = "";
            // Posting runs after the commit, with no transaction around it, so a failure here does
            // not remove the saved header and details. The procedures run in a fixed sequence,
            // each given the debit note ID, and the first exception stops the rest.
            try
            {
                // 2020-10-13 : Reset Posting State
                strPostingSteps = "Posting State";
                IDbCommand spPostingState = Db.CreateCommand();
                // This first call passes the RESET literal as its second argument, before any
                // posting procedure runs.
                spPostingState.CommandText = @"EXEC dbo.pfPostCusDebitNotePostingState @DocumentNumber, 'RESET'";
                spPostingState.CommandType = CommandType.Text;
                spPostingState.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusDebitNoteMID));
                spPostingState.ExecNonQuery();

                // 2020-05-29 : Simpan pfPostCusDebitNoteToStatement
                strPostingSteps = "Posting Statement";
                IDbCommand spToStatement = Db.CreateCommand();
                spToStatement.CommandText = @"EXEC dbo.pfPostCusDebitNoteToStatement @DocumentNumber";
                spToStatement.CommandType = CommandType.Text;
                spToStatement.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusDebitNoteMID));
                spToStatement.ExecNonQuery();

                // 2020-05-29 : Simpan pfPostCusDebitNoteGST
                strPostingSteps = "Posting GST";
                IDbCommand spToGst = Db.CreateCommand();
                spToGst.CommandText = @"EXEC dbo.pfPostCusDebitNoteGST @DocumentNumber";
                spToGst.CommandType = CommandType.Text;
                spToGst.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusDebitNoteMID));
                spToGst.ExecNonQuery();

                // 2020-05-29 : Simpan pfPostCusDebitNoteAccount
                strPostingSteps = "Posting Account";
                IDbCommand spToAccount = Db.CreateCommand();
                spToAccount.CommandText = @"EXEC dbo.pfPostCusDebitNoteAccount @DocumentNumber";
                spToAccount.CommandType = CommandType.Text;
                spToAccount.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusDebitNoteMID));
                spToAccount.ExecNonQuery();

                // 2020-05-29 : Simpan pfPostCusDebitNoteEInvoice
                strPostingSteps = "Posting E-Invoice";
                IDbCommand spToEInvoice = Db.CreateCommand();
                spToEInvoice.CommandText = @"EXEC dbo.pfPostCusDebitNoteEInvoice @DocumentNumber";
                spToEInvoice.CommandType = CommandType.Text;
                spToEInvoice.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusDebitNoteMID));
                spToEInvoice.ExecuteNonQuery();

                // 2020-05-29 : Simpan pfPostCusDebitNoteMemberPoint
                strPostingSteps = "Posting Member Point";
                IDbCommand spToMemberPoint = Db.CreateCommand();
                spToMemberPoint.CommandText = @"EXEC dbo.pfPostCusDebitNoteMemberPoint @DocumentNumber";
                spToMemberPoint.CommandType = CommandType.Text;
                spToMemberPoint.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusDebitNoteMID));
                spToMemberPoint.ExecNonQuery();

                // 2020-05-29 : Simpan pfPostCusDebitNoteStock
                strPostingSteps = "Posting Stock";
                IDbCommand spToStock = Db.CreateCommand();
                spToStock.CommandText = @"EXEC dbo.pfPostCusDebitNoteStock @DocumentNumber";
                spToStock.CommandType = CommandType.Text;
                spToStock.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusDebitNoteMID));
                spToStock.ExecNonQuery();

                // 2020-10-09 : Simpan pfPostCusDebitNoteStockAutoBOM
                strPostingSteps = "Posting Stock AUTO BOM";
                IDbCommand spToStockAutoBOM = Db.CreateCommand();
                spToStockAutoBOM.CommandText = @"EXEC dbo.pfPostCusDebitNoteStockAutoBOM @DocumentNumber";
                spToStockAutoBOM.CommandType = CommandType.Text;
                spToStockAutoBOM.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusDebitNoteMID));
                spToStockAutoBOM.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // A posting error is wrapped like a save error, with the step name and the
                // exception text in the message.
                valLib
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                        var message = String.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusDebitNoteMID, System.Environment.NewLine, ex.Message);
                        var validationFailure = new FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCusDebitNoteMID)
                        {
                            ErrorCode = "DocumentPosting"
                        };
                        context.AddFailure(validationFailure);
                    });

                res = valLib.Validate(request.CustomerDebitNote);
                if (!res.IsValid)
                    throw res.ToException();
            }

            // The response is re-read from the database rather than built from ctx, so it reflects
            // the stored and posted values, including anything the procedures changed.
            var dataRes = new CustomerDebitNoteSimple();

            string sqlHead = @"
SELECT a.* FROM Acvw_AcCusDebitNoteM a
WHERE a.AcCusDebitNoteMID = @AcCusDebitNoteMID
";
            // The header is read from a view by ID; Db.Single yields null if no row matches.
            dataRes.DocumentHeader = Db.Single<AcCusDebitNoteMSimple>(sqlHead, new[] {
                Db.CreateParam("AcCusDebitNoteMID", docHeader.AcCusDebitNoteMID) });
            // Detail rows are selected by debit note ID and then ordered by ItemNo in memory.
            dataRes.DocumentDetails = Db.Select<AcCusDebitNoteDSimple>(o => o.AcCusDebitNoteMID == docHeader.AcCusDebitNoteMID)
                .OrderBy(p => p.ItemNo).ToList();

            // Return
            return new CreateCustomerDebitNoteSimpleResponse
            {
                CustomerDebitNote = dataRes
            };
        }
        #endregion

        #endregion
    }
}
