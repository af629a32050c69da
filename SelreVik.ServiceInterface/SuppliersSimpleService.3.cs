/*
 * Lists suppliers and creates new ones. Get picks one of three query modes (rows edited since a
 * date, one supplier ID, or a plain page ordered by name) and returns the matching rows with
 * record counts. Post checks the new supplier's ID and its referenced term, group, user-defined
 * group and tax codes against the database. It adds e-invoice rules when the helper reports
 * e-invoicing enabled for the first company row, then validates everything at once. Only a valid
 * request is mapped onto a full AcSupplier with fixed defaults, saved, and read back. Both methods
 * share the request's Db connection and the RecordPerPage field.
 */
using System;
using System.Linq;
using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Collections.Generic;
using ServiceStack.OrmLite;
using ServiceStack.Text;
using ServiceStack.FluentValidation;
using System.Data;
using ServiceStack.FluentValidation.Validators;
using ServiceStack.FluentValidation.Results;
using SelreVik.ServiceInterface.BackgroundJobs;
using System.Data.SqlClient;
using SelreVik.ServiceInterface.Sql;
using SelreVik.ServiceInterface.lib.Email;
using ServiceStack.Logging;
using System.Security.AccessControl;
using SelreVik.ServiceInterface.Doc;
using SelreVik.ServiceInterface.reportText;
using SelreVik.ServiceInterface.lib.MYDATA;
using SelreVik.ServiceInterface.lib.Minio;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class SuppliersSimpleService : Service
    {
        /// <summary>
        /// Default page size of 20. Get overwrites it for the current request when the client sends
        /// RecordsPerPage.
        /// </summary>
        private int RecordPerPage = 20;

        [RequiredPermission("Supplier-Setup.GET")]
        public SuppliersSimpleResponse Get(SuppliersSimple request)
        {
            // A null RecordsPerPage keeps the current value. Any sent value, including 0, replaces
            // it, and a size of 0 makes every page empty.
            RecordPerPage = request.RecordsPerPage == null ? RecordPerPage : (int)request.RecordsPerPage;

            int totalRecords = 0;
            int pTPages = 0;
            int calRecordInPage = 0;
            List<AcSupplierSimple> Suppliers = new List<AcSupplierSimple>();
            List<AcSupplierSimple> results = new List<AcSupplierSimple>();
            bool blnRecordRule = false;

            // Db.Select<AcSupplierSimple>() returns all rows as a list, so the date filter, sort
            // and later paging run in memory. This mode keeps rows whose EditDate is on or after
            // the given date, ordered by name.
            if (request.EditDate != null)               //Get Additional data
            {
                results = Db.Select<AcSupplierSimple>().Where(o => o.EditDate >= request.EditDate).OrderBy(p => p.AcSupplierName).ToList();
            }
            else if (request.AcSupplierID != null)      //Option to fetch single row - edit and get a single row after update or create
            {
                // Reached only when EditDate is null, so EditDate wins if a request sends both
                // filters.
                results = Db.Select<AcSupplierSimple>().Where(o => o.AcSupplierID == request.AcSupplierID).OrderBy(p => p.AcSupplierID).ToList();
            }
            else
            {
                // Marks the plain paged mode. Here the query itself already returns just one page,
                // so the in-memory paging below must not run again.
                blnRecordRule = true;
                // The total comes from a SQL count of the AcSupplier table, not from the list that
                // is paged. It is therefore the size of the whole table, not of one page.
                totalRecords = Db.Scalar<int>("SELECT COUNT(*) FROM AcSupplier");
                // Skip is (Page - 1) * size, with a null Page read as 1. For Page 3 and size 20
                // that skips 40 and takes 20, giving rows 41 to 60 by name. Page 0 gives a skip of
                // -20, and LINQ treats a negative skip as zero, so the first page is returned.
                results = Db.Select<AcSupplierSimple>().OrderBy(p => p.AcSupplierName).Skip((int)((request.Page ?? 1) - 1) * RecordPerPage).Take(RecordPerPage).ToList();
            }

            if (results.Count > 0)
            {
                // The paged-mode list is already a single page, so it is copied unchanged and the
                // SQL count stays as TotalRecords.
                if (blnRecordRule == true)
                {
                    Suppliers.AddRange(results.ToList());
                    calRecordInPage = Suppliers.Count;
                }
                else
                {
                    // The date and ID modes hold every match, so they are paged here and
                    // TotalRecords becomes the full match count. For example, 45 rows edited since
                    // the date with Page 3 and size 20 give rows 41 to 45, a total of 45 and 5 in
                    // the page. An ID match requested with Page 2 is skipped entirely.
                    Suppliers.AddRange(results.Skip((int)((request.Page ?? 1) - 1) * RecordPerPage).Take(RecordPerPage).ToList());
                    totalRecords = results.Count;
                    calRecordInPage = Suppliers.Count;
                }
            }

            // An empty page returns a response with no totals set, even when the table holds rows.
            // This happens, for example, for a page number past the last page.
            if (Suppliers.Count == 0) return new SuppliersSimpleResponse();
            return new SuppliersSimpleResponse
            {
                TotalRecords = totalRecords,
                TotalRecordsInPage = calRecordInPage,
                Suppliers = Suppliers
            };
        }

        [RequiresAnyPermission("Supplier-Setup.ADD")]
        public object Post(CreateSupplierSimple request)
        {
            // ConvertTo copies properties with matching names from the request's record. docHeader
            // supplies the values for the lookups and the field mapping below.
            AcSupplierSimple docHeader = request.Supplier.SupplierRecord.ConvertTo<AcSupplierSimple>();
            // The full entity that is filled and saved only after validation passes.
            AcSupplier recHeader = new AcSupplier();

            //Validate data
            var validator = new SupplierSimple_Update_Validator();
            // Replaced by the result of validator.Validate. Each database check below only adds a
            // rule to the validator, so every failure is collected and reported together rather
            // than stopping at the first one.
            var validationResult = new ValidationResult();

            //Validate - Duplicate record
            IDbCommand dbCmd = Db.CreateCommand();
            // ExecuteScalar returns null when no row matches. A non-null result therefore means
            // the supplier ID is already taken.
            dbCmd.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter dtPara = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID);
            dbCmd.Parameters.Add(dtPara);
            if (dbCmd.ExecuteScalar() != null)
            {
                // The rule targets the whole request object and always adds a failure when
                // Validate runs. Its error code RecordExists lets callers tell a duplicate apart
                // from a missing reference.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    // The failure is keyed on the IsExists property path rather than on the ID
                    // field.
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName(nameof(r.SupplierRecord.IsExists));
                    var errMsg = string.Format("Record already exists. AcSupplierID: {0}", r.SupplierRecord.AcSupplierID);
                    var failure = new ValidationFailure(propName, errMsg, r.SupplierRecord.AcSupplierID) { ErrorCode = "RecordExists" };
                    context.AddFailure(failure);
                });
            }     //Check duplicate record                

            //Validate - Invalid Terms ID
            IDbCommand dbTerm = Db.CreateCommand();
            dbTerm.CommandText = "SELECT 1 As Record FROM AcTerm WHERE AcTermID = @AcTermID";
            dbTerm.CommandType = CommandType.Text;
            IDbDataParameter dtParaAcTermID = Db.CreateParam("AcTermID", docHeader.AcTermID);
            dbTerm.Parameters.Add(dtParaAcTermID);
            // Here the check is inverted: a null result means the term ID has no row in AcTerm, so
            // a failing rule is added.
            if (dbTerm.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName(nameof(r.SupplierRecord.IsExists));
                    var errMsg = string.Format("Term not exists. Term ID: {0}", docHeader.AcTermID);
                    // The attempted value recorded on the failure is the supplier ID, not the
                    // missing term ID. The term ID appears only in the message.
                    var failure = new ValidationFailure(propName, errMsg, docHeader.AcSupplierID) { ErrorCode = "RecordNotExists" };
                    context.AddFailure(failure);
                });
            }     //Check AcTerm                

            //Validate - Invalid Supplier Group ID
            IDbCommand dbSupGroup = Db.CreateCommand();
            dbSupGroup.CommandText = "SELECT 1 As Record FROM AcSupGroup WHERE AcSupGroupID = @AcSupGroupID";
            dbSupGroup.CommandType = CommandType.Text;
            IDbDataParameter dtParaSupGroup = Db.CreateParam("AcSupGroupID", docHeader.AcSupGroupID);
            dbSupGroup.Parameters.Add(dtParaSupGroup);
            // The same missing-reference check against AcSupGroup, reported with the code
            // RecordNotExists.
            if (dbSupGroup.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName(nameof(r.SupplierRecord.IsExists));
                    var errMsg = string.Format("Supplier Group not exists. Supplier Group ID: {0}", docHeader.AcSupGroupID);
                    var failure = new ValidationFailure(propName, errMsg, docHeader.AcSupplierID) { ErrorCode = "RecordNotExists" };
                    context.AddFailure(failure);
                });
            }     //Check AcSupGroup   

            //Validate - Invalid Supplier User Define Group ID
            IDbCommand dbSupUDGroup = Db.CreateCommand();
            dbSupUDGroup.CommandText = "SELECT 1 As Record FROM AcSupUDGroup WHERE AcSupUDGroupID = @AcSupUDGroupID";
            dbSupUDGroup.CommandType = CommandType.Text;
            IDbDataParameter dtParaSupUDGroup = Db.CreateParam("AcSupUDGroupID", docHeader.AcSupUDGroupID);
            dbSupUDGroup.Parameters.Add(dtParaSupUDGroup);
            // The same missing-reference check against AcSupUDGroup. Unlike the tax codes, these
            // three group and term IDs are checked even when empty.
            if (dbSupUDGroup.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName(nameof(r.SupplierRecord.IsExists));
                    var errMsg = string.Format("Supplier User Define Group not exists. Supplier User Define Group ID: {0}", docHeader.AcSupUDGroupID);
                    var failure = new ValidationFailure(propName, errMsg, docHeader.AcSupplierID) { ErrorCode = "RecordNotExists" };
                    context.AddFailure(failure);
                });
            }     //Check AcSupUDGroup   

            // Validate - Invalid Tax
            if (!String.IsNullOrEmpty(docHeader.AcTaxID))
            {
                // Runs only when a tax code is given. An empty or null AcTaxID skips the check and
                // is later stored as an empty string.
                IDbCommand dbTax = Db.CreateCommand();
                // The code must belong to an active purchase tax of type GST. A code of another
                // type, option or inactive state fails just like an unknown code.
                dbTax.CommandText = "SELECT 1 FROM AcTax WHERE AcTaxID = @AcTaxID AND TaxOption = 'PURCHASE' AND TaxType = 'GST' AND IsActive='Y'";
                dbTax.CommandType = CommandType.Text;
                IDbDataParameter dtParaAcTaxID = Db.CreateParam("AcTaxID", docHeader.AcTaxID);
                dbTax.Parameters.Add(dtParaAcTaxID);
                if (dbTax.ExecuteScalar() == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        // This failure is keyed on the AcTaxID property, so the client can attach
                        // it to the tax field.
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName(nameof(r.SupplierRecord.AcTaxID));
                        var errMsg = string.Format("Tax ID does not exist. Tax ID: {0}", docHeader.AcTaxID);
                        var failure = new ValidationFailure(propName, errMsg, docHeader.AcSupplierID) { ErrorCode = "RecordNotExists" };
                        context.AddFailure(failure);
                    });
                }
            }

            // Validate - Invalid Tax SST
            if (!String.IsNullOrEmpty(docHeader.AcTaxIDSST))
            {
                // The SST code must match an active purchase tax whose type is SLT or SVT. As with
                // the GST code, an empty value skips the check.
                IDbCommand dbTaxSST = Db.CreateCommand();
                dbTaxSST.CommandText = "SELECT 1 FROM AcTax WHERE AcTaxID = @AcTaxIDSST AND TaxType IN ('SLT', 'SVT') AND TaxOption = 'PURCHASE' AND IsActive='Y'";
                dbTaxSST.CommandType = CommandType.Text;
                IDbDataParameter dtParaAcTaxIDSST = Db.CreateParam("AcTaxIDSST", docHeader.AcTaxIDSST);
                dbTaxSST.Parameters.Add(dtParaAcTaxIDSST);
                if (dbTaxSST.ExecuteScalar() == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName(nameof(r.SupplierRecord.AcTaxIDSST));
                        var errMsg = string.Format("Tax SST ID does not exist. Tax SST ID: {0}", docHeader.AcTaxIDSST);
                        var failure = new ValidationFailure(propName, errMsg, docHeader.AcSupplierID) { ErrorCode = "RecordNotExists" };
                        context.AddFailure(failure);
                    });
                }
            }

            //Check record company type
            var companies = Db.SqlList<AcCompany>("SELECT TOP 1 AcCompanyID, AcCompanyName, AcCurrencyID FROM AcCompany", new { });

            // EInvoice - Validation
            EInvoiceMYSHelper eInvoiceMYSHelper = new EInvoiceMYSHelper(Db);
            // Uses the first row returned from AcCompany, so at least one company row must exist.
            // An empty table makes companies[0] throw before validation. The current time decides
            // whether e-invoicing is in force.
            var IsEnableEInvoiceMYS = eInvoiceMYSHelper.IsEnableEInvoiceMYS(DateTime.Now, companies[0].AcCompanyID);

            // With e-invoicing enabled, the listed registration, contact, address, state, country
            // and MSIC fields become required. The general TIN check is added as well.
            if (IsEnableEInvoiceMYS == true)
            {
                // These rules read request.Supplier.SupplierRecord directly, not the converted
                // docHeader copy.
                validator.RuleFor(f => f.SupplierRecord.EInvoiceRegName).NotEmpty().WithMessage("EInvoiceRegName cannot be empty.");
                validator.RuleFor(f => f.SupplierRecord.EInvoiceRegTIN).NotEmpty().WithMessage("EInvoiceRegTIN cannot be empty.");
                validator.RuleFor(f => f.SupplierRecord.EInvoiceRegNumber).NotEmpty().WithMessage("EInvoiceRegNumber cannot be empty.");
                validator.RuleFor(f => f.SupplierRecord.EInvoiceRegSSTNumber).NotEmpty().WithMessage("EInvoiceRegSSTNumber cannot be empty.");
                validator.RuleFor(f => f.SupplierRecord.EInvoiceRegContactNumber).NotEmpty().WithMessage("EInvoiceRegContactNumber cannot be empty.");
                validator.RuleFor(f => f.SupplierRecord.EInvoiceAddressLine0).NotEmpty().WithMessage("EInvoiceAddressLine0 cannot be empty.");
                validator.RuleFor(f => f.SupplierRecord.EInvoiceAddressCityName).NotEmpty().WithMessage("EInvoiceAddressCityName cannot be empty.");
                validator.RuleFor(f => f.SupplierRecord.AcEInvoiceAddressStateID).NotEmpty().WithMessage("AcEInvoiceAddressStateID cannot be empty.");
                validator.RuleFor(f => f.SupplierRecord.AcEInvoiceAddressCountryID).NotEmpty().WithMessage("AcEInvoiceAddressCountryID cannot be empty.");
                validator.RuleFor(f => f.SupplierRecord.AcEInvoiceSupplierMSICID).NotEmpty().WithMessage("AcEInvoiceSupplierMSICID cannot be empty.");

                // EInvoice - Validate  General TIN
                string strEInvoiceRegType = docHeader.EInvoiceRegType ?? "BRN";
                string strEInvoiceRegTIN = docHeader.EInvoiceRegTIN;

                // Only a TIN the helper classifies as general is checked against the registration
                // type. That type defaults to BRN when the request leaves it null, but the stored
                // EInvoiceRegType below keeps the null.
                if (EInvoiceMYSHelper.IsGeneralTIN(strEInvoiceRegTIN))
                {
                    //Check tin
                    if (!EInvoiceMYSHelper.IsValidGeneralTINByRegistrationType(strEInvoiceRegType, strEInvoiceRegTIN))
                    {
                        // The closure captures the TIN and registration type strings, so the
                        // message reports the values that were checked.
                        validator.RuleFor(f => f.SupplierRecord.EInvoiceRegTIN).Custom((value, context) =>
                        {
                            context.AddFailure("The General TIN " + strEInvoiceRegTIN + " is not allowed for the given Registration Type: " + strEInvoiceRegType + ".");
                        });
                    }
                }
            }

            // Recheck data after validation
            validationResult = validator.Validate(request.Supplier);

            // Validate runs every rule added above against request.Supplier. Any failure throws
            // the exception built from the result, so nothing is written to the database.
            if (!validationResult.IsValid) throw validationResult.ToException();
            else
            {
                //Map docHeader to recHeader listing
                string Ucode = "WEB API";
                // Fields are copied one by one. A property of docHeader that is not assigned here
                // is not saved.
                recHeader.AcSupplierID = docHeader.AcSupplierID;
                recHeader.AcSupplierName = docHeader.AcSupplierName;
                recHeader.AcTermID = docHeader.AcTermID;
                recHeader.AcSupGroupID = docHeader.AcSupGroupID;
                recHeader.AcSupUDGroupID = docHeader.AcSupUDGroupID;
                recHeader.BillingAddress1 = docHeader.BillingAddress1;
                recHeader.BillingAddress2 = docHeader.BillingAddress2;
                recHeader.BillingAddress3 = docHeader.BillingAddress3;
                recHeader.BillingAddress4 = docHeader.BillingAddress4;
                recHeader.BillingTel1 = docHeader.BillingTel1;
                recHeader.BillingTel2 = docHeader.BillingTel2;
                recHeader.BillingFax1 = docHeader.BillingFax1;
                recHeader.BillingFax2 = docHeader.BillingFax2;
                recHeader.BillingPostalCode = docHeader.BillingPostalCode;
                recHeader.BillingContact1 = docHeader.BillingContact1;
                recHeader.BillingContact2 = docHeader.BillingContact2;
                recHeader.BillingEmail = docHeader.BillingEmail;
                recHeader.BillingHomePage = docHeader.BillingHomePage;
                recHeader.IsActive = docHeader.IsActive;
                recHeader.Notes = docHeader.Notes;
                // Creation and edit audit fields get the fixed user label and the same timestamp,
                // so EditDate equals CreateDate on a new row. A later Get by EditDate will include
                // it.
                recHeader.CreateBy = Ucode;
                recHeader.CreateDate = DateTime.Now;
                recHeader.EditBy = Ucode;
                recHeader.EditDate = recHeader.CreateDate;
                recHeader.Stamp = 0;
                recHeader.AcSupplierNickName = docHeader.AcSupplierNickName;
                // The supplier's currency is always the first company's currency; no currency is
                // taken from the request.
                recHeader.AcCurrencyID = companies[0].AcCurrencyID;
                // Credit term and limit may be exceeded, with a zero limit and a zero balance.
                recHeader.IsAllowExceedCreditTerm = "Y";
                recHeader.IsAllowExceedCreditLimit = "Y";
                recHeader.LocalCreditLimit = 0;
                recHeader.LocalBalanceAmount = 0;

                // Null optional registration and tax strings are stored as empty strings rather
                // than null.
                recHeader.GSTRegisterNumber = docHeader.GSTRegisterNumber ?? "";
                recHeader.BusinessRegisterNumber = docHeader.BusinessRegisterNumber ?? "";
                recHeader.AcTaxID = docHeader.AcTaxID ?? "";
                recHeader.TaxSLTRegistrationNo = docHeader.TaxSLTRegistrationNo ?? "";
                recHeader.TaxSVTRegistrationNo = docHeader.TaxSVTRegistrationNo ?? "";
                recHeader.AcTaxIDSST = docHeader.AcTaxIDSST ?? "";
                recHeader.SSTExemptionCertNumber = docHeader.SSTExemptionCertNumber ?? "";
                recHeader.WhatsAppID = docHeader.WhatsAppID ?? "";

                // new field
                recHeader.IsGSTSelfBilled = docHeader.IsGSTSelfBilled ?? "N";
                // Missing self-billed and GST-registered flags default to N.
                recHeader.EInvoiceIsSelfBilledSupplier = docHeader.EInvoiceIsSelfBilledSupplier ?? "N";
                recHeader.IsGSTRegister = docHeader.IsGSTRegister ?? "N";

                // Purchase Field
                recHeader.PurchasePriceIsGSTInclusive = "N";
                recHeader.IsPurchaseStockBySKU = "N";
                recHeader.IsEnablePurchaseBySupplierSKU = "N";

                recHeader.IsEnablePurchaseByLocationZone = "N";
                recHeader.IsEnablePurchaseByMinimumOrderValue = "N";
                recHeader.MinimumOrderValue = 0;

                recHeader.IsEnablePurchaseExpiry = "N";
                // Expiry is off, and the expiry period is still set to 9999 days.
                recHeader.PurchaseExpiryDays = 9999;
                recHeader.IsEnableVoidExpiredPurchase = "N";

                recHeader.IsEnablePurchaseLimit = "N";
                recHeader.LocalPurchaseLimit = 0;
                recHeader.LocalPurchaseBalance = 0;

                recHeader.FastOrderDataSource = "ALL";


                // E-invoice fields are copied only while e-invoicing is enabled. Otherwise they
                // stay at the entity's own defaults, whatever the request sent.
                if (IsEnableEInvoiceMYS == true)
                {
                    recHeader.EInvoiceRegName = docHeader.EInvoiceRegName;
                    recHeader.EInvoiceRegTIN = docHeader.EInvoiceRegTIN;
                    recHeader.EInvoiceRegNumber = docHeader.EInvoiceRegNumber;
                    recHeader.EInvoiceRegSSTNumber = docHeader.EInvoiceRegSSTNumber;
                    recHeader.EInvoiceRegContactNumber = docHeader.EInvoiceRegContactNumber;
                    recHeader.EInvoiceAddressLine0 = docHeader.EInvoiceAddressLine0;
                    recHeader.EInvoiceAddressLine1 = docHeader.EInvoiceAddressLine1;
                    recHeader.EInvoiceAddressLine2 = docHeader.EInvoiceAddressLine2;
                    recHeader.EInvoiceAddressPostalZone = docHeader.EInvoiceAddressPostalZone;
                    recHeader.EInvoiceAddressCityName = docHeader.EInvoiceAddressCityName;
                    recHeader.AcEInvoiceAddressStateID = docHeader.AcEInvoiceAddressStateID;
                    recHeader.AcEInvoiceAddressCountryID = docHeader.AcEInvoiceAddressCountryID;
                    recHeader.EInvoiceIsMalaysian = docHeader.EInvoiceIsMalaysian ?? "N";
                    recHeader.EInvoiceRegType = docHeader.EInvoiceRegType;
                    // A missing tourism tax number, MSIC code or activity description falls back
                    // to the fixed placeholders NA, 00000 and Not Applicable.
                    recHeader.EInvoiceRegTourismTaxRegNumber = docHeader.EInvoiceRegTourismTaxRegNumber ?? "NA";
                    recHeader.AcEInvoiceSupplierMSICID = docHeader.AcEInvoiceSupplierMSICID ?? "00000";
                    recHeader.EInvoiceRegBusinessActivityDescription = docHeader.EInvoiceRegBusinessActivityDescription ?? "Not Applicable";
                }

                recHeader.EInvoiceIsEnabledTINValidation = "N"; // New from 26/2/2024
                recHeader.EInvoiceIsEnabledTINValidation = "N"; // New from 26/2/2024
                // All TIN validation flags start at N for a new supplier.
                recHeader.EInvoiceIsEnabledAutoTINValidation = "N";
                recHeader.EInvoiceIsTINValidateSuccess = "N";

                // OrmLite's Save inserts or updates by primary key. The duplicate check above has
                // already rejected an existing ID, so this call inserts.
                Db.Save(recHeader);

                var response = new SupplierSimple();
                // The saved row is read back through AcSupplierSimple by ID. The response
                // therefore shows the stored values, including the defaults applied above.
                response.SupplierRecord = Db.Single<AcSupplierSimple>(x => x.AcSupplierID == recHeader.AcSupplierID);

                return new CreateSupplierSimpleResponse { Supplier = response };
            }
        }
    }
}
