/*
 * Exposes two authenticated supplier endpoints that back onto the AcSupplier table. Get returns
 * one page of lightweight supplier rows, filtered by edit date or supplier ID, along with the
 * total number of matching rows. Post runs a series of database lookups, and each failed lookup
 * adds a custom rule to a single FluentValidation validator. If the company has Malaysian
 * e-invoicing switched on, Post also adds rules that the e-invoice fields must not be empty. It
 * then validates once, maps the request onto a full AcSupplier with fixed defaults, saves it, and
 * reads the row back as the response.
 */
using SelreVik.ServiceInterface.lib.EInvoiceMYS;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class SuppliersSimpleService : Service
    {
        /// <summary>
        /// Page size for Get. It starts at 20, and Get overwrites it whenever the request supplies
        /// RecordsPerPage, so the value lives on this service instance rather than being a
        /// constant.
        /// </summary>
        int RecordPerPage = 20;

        [RequiredPermission("Supplier-Setup.GET")]
        public SuppliersSimpleResponse Get(SuppliersSimple request)
        {
            // A null RecordsPerPage keeps the current field value. With a fresh instance that
            // value is 20.
            RecordPerPage = request.RecordsPerPage.GetValueOrDefault(RecordPerPage);

            int intTotalRecords = 0;
            int intTotalRecordsInPage = 0;
            List<AcSupplierSimple> lstResult = new List<AcSupplierSimple>();
            List<AcSupplierSimple> objList = new List<AcSupplierSimple>();

            // Pages are 1-based and a missing page counts as 1. For example, Page 3 with 20 per
            // page gives (3 - 1) * 20 = 40 rows skipped, so the page holds rows 41 to 60 of the
            // ordered result.
            int recordsToSkip = ((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage);

            // The filters are exclusive, and EditDate wins. If a request carries both EditDate and
            // AcSupplierID, the ID is ignored and every supplier edited on or after that date is
            // paged.
            if (request.EditDate != null)
            {
                DateTime editDate = request.EditDate.Value;
                // The count uses the same EditDate predicate as the select below. TotalRecords
                // therefore counts every matching row across all pages, not just this page.
                intTotalRecords = (int)Db.Count<AcSupplierSimple>(o => (o.EditDate >= editDate));
                // Results are ordered by supplier name so that Skip and Take give stable,
                // non-overlapping pages across requests.
                objList = Db.Select(Db.From<AcSupplierSimple>()
                                .Where(o => (o.EditDate >= editDate))
                                .OrderBy(p => p.AcSupplierName)
                                .Skip(recordsToSkip)
                                .Take(RecordPerPage));
            }
            else if (request.AcSupplierID != null)
            {
                // This count is normally 0 or 1, since the filter is an exact ID match. Page 2 or
                // later therefore returns nothing for this branch.
                intTotalRecords = (int)Db.Count<AcSupplierSimple>(o => (o.AcSupplierID == request.AcSupplierID));
                objList = Db.Select(Db.From<AcSupplierSimple>()
                                .Where(o => (o.AcSupplierID == request.AcSupplierID))
                                .OrderBy(p => p.AcSupplierID)
                                .Skip(recordsToSkip)
                                .Take(RecordPerPage));
            }
            else
            {
                // With no filter, the total comes from a raw COUNT(*) over the AcSupplier table,
                // not from a typed query over AcSupplierSimple.
                intTotalRecords = Db.Scalar<int>("SELECT COUNT(*) FROM AcSupplier");
                objList = Db.Select(Db.From<AcSupplierSimple>()
                                .OrderBy(p => p.AcSupplierName)
                                .Skip(recordsToSkip)
                                .Take(RecordPerPage));
            }

            // Copies the page into the result list and records how many rows it holds.
            // TotalRecordsInPage is at most the page size, for example 20.
            if (objList.Count > 0)
            {
                lstResult.AddRange(objList);
                intTotalRecordsInPage = lstResult.Count;
            }

            // An empty page returns a response with all fields at their defaults. TotalRecords is
            // not reported here even when matching rows exist on earlier pages, such as a request
            // for page 5 of 50 rows.
            if (lstResult.Count == 0) 
                return new SuppliersSimpleResponse();
            else 
                return new SuppliersSimpleResponse
                    {
                        Suppliers = lstResult,
                        TotalRecords = intTotalRecords,
                        TotalRecordsInPage = intTotalRecordsInPage
                    };
        }

        /// <summary>
        /// Creating a supplier requires the Supplier-Setup.ADD permission.
        /// </summary>
        [RequiresAnyPermission("Supplier-Setup.ADD")]
        public object Post(CreateSupplierSimple request)
        {
            // docHeader is the request's supplier record mapped onto AcSupplierSimple. The lookups
            // below read their values from it, while the validator itself runs against
            // request.Supplier.
            AcSupplierSimple docHeader = request.Supplier.SupplierRecord.ConvertTo<AcSupplierSimple>();

            AcSupplier recHeader = new AcSupplier();

            // One validator collects every failure. Each check below may add a rule that fails
            // unconditionally, and nothing is evaluated until Validate is called after all the
            // checks, so the caller gets every problem in one response.
            SupplierSimple_Update_Validator validator = new SupplierSimple_Update_Validator();
            ValidationResult results = new ValidationResult();

            /* ---------- Check Existing ---------- */
            {
                IDbCommand cmd = Db.CreateCommand();
                // Checks whether the supplier ID is already taken. ExecuteScalar returns null when
                // no row matches, so a non-null result means a duplicate.
                cmd.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
                cmd.CommandType = CommandType.Text;
                IDbDataParameter param_AcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string));
                cmd.Parameters.Add(param_AcSupplierID);

                var objAcSupplier = cmd.ExecuteScalar();
                if (objAcSupplier != null)
                {
                    // This rule is only registered when a duplicate was found, and it then always
                    // fails. The failure carries the error code "RecordExists" and the offending
                    // ID as its attempted value.
                    validator
                        .RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var validationFailure = new ValidationFailure(
                                                propertyName,
                                                String.Format("Record already exists. AcSupplierID: {0}", r.SupplierRecord.AcSupplierID),
                                                r.SupplierRecord.AcSupplierID,
                                                "RecordExists");
                            context.AddFailure(validationFailure);
                        });
                }
            }

            {
                IDbCommand cmd = Db.CreateCommand();
                // The term, supplier group and user-defined group checks all work the other way
                // round from the duplicate check. A null scalar means the referenced row is
                // missing, and that adds a "RecordNotExists" failure.
                cmd.CommandText = "SELECT 1 As Record FROM AcTerm WHERE AcTermID = @AcTermID";
                cmd.CommandType = CommandType.Text;
                IDbDataParameter param_AcTermID = Db.CreateParam("AcTermID", docHeader.AcTermID, typeof(string));
                cmd.Parameters.Add(param_AcTermID);

                var objAcTerm = cmd.ExecuteScalar();
                if (objAcTerm == null)
                {
                    validator
                        .RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var validationFailure = new ValidationFailure(
                                                propertyName,
                                                String.Format("Term not exists. Term ID: {0}", docHeader.AcTermID),
                                                docHeader.AcSupplierID,
                                                "RecordNotExists");
                            context.AddFailure(validationFailure);
                        });
                }
            }

            {
                IDbCommand cmd = Db.CreateCommand();
                // The supplier group must exist in AcSupGroup. The check runs unconditionally, so
                // the request must always carry a group ID that matches.
                cmd.CommandText = "SELECT 1 As Record FROM AcSupGroup WHERE AcSupGroupID = @AcSupGroupID";
                cmd.CommandType = CommandType.Text;
                IDbDataParameter param_AcSupGroupID = Db.CreateParam("AcSupGroupID", docHeader.AcSupGroupID, typeof(string));
                cmd.Parameters.Add(param_AcSupGroupID);

                var objAcSupGroup = cmd.ExecuteScalar();
                if (objAcSupGroup == null)
                {
                    validator
                        .RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var validationFailure = new ValidationFailure(
                                                propertyName,
                                                String.Format("Supplier Group not exists. Supplier Group ID: {0}", docHeader.AcSupGroupID),
                                                docHeader.AcSupplierID,
                                                "RecordNotExists");
                            context.AddFailure(validationFailure);
                        });
                }
            }

            {
                IDbCommand cmd = Db.CreateCommand();
                // The user-defined group is checked the same way against AcSupUDGroup.
                cmd.CommandText = "SELECT 1 As Record FROM AcSupUDGroup WHERE AcSupUDGroupID = @AcSupUDGroupID";
                cmd.CommandType = CommandType.Text;
                IDbDataParameter param_AcSupUDGroupID = Db.CreateParam("AcSupUDGroupID", docHeader.AcSupUDGroupID, typeof(string));
                cmd.Parameters.Add(param_AcSupUDGroupID);

                var objAcSupUDGroup = cmd.ExecuteScalar();
                if (objAcSupUDGroup == null)
                {
                    validator
                        .RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var validationFailure = new ValidationFailure(
                                                propertyName,
                                                String.Format("Supplier User Define Group not exists. Supplier User Define Group ID: {0}", docHeader.AcSupUDGroupID),
                                                docHeader.AcSupplierID,
                                                "RecordNotExists");
                            context.AddFailure(validationFailure);
                        });
                }
            }

            // The GST tax code is optional and is only checked when it is supplied. When present,
            // it must match an active AcTax row whose TaxOption is PURCHASE and whose TaxType is
            // GST.
            if (!string.IsNullOrEmpty(docHeader.AcTaxID))
            {
                IDbCommand cmd = Db.CreateCommand();
                cmd.CommandText = "SELECT 1 FROM AcTax WHERE AcTaxID = @AcTaxID AND TaxOption = 'PURCHASE' AND TaxType = 'GST' AND IsActive='Y'";
                cmd.CommandType = CommandType.Text;
                IDbDataParameter param_AcTaxID = Db.CreateParam("AcTaxID", docHeader.AcTaxID, typeof(string));
                cmd.Parameters.Add(param_AcTaxID);

                var objAcTaxID = cmd.ExecuteScalar();
                if (objAcTaxID == null)
                {
                    validator
                        .RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            // This failure is reported under the AcTaxID property rather than the
                            // IsExists name used by the reference checks above.
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("AcTaxID");
                            var validationFailure = new ValidationFailure(
                                                propertyName,
                                                String.Format("Tax ID does not exist. Tax ID: {0}", docHeader.AcTaxID),
                                                docHeader.AcSupplierID,
                                                "RecordNotExists");
                            context.AddFailure(validationFailure);
                        });
                }
            }

            // The SST tax code is also optional. When present, it must be an active purchase tax
            // whose type is SLT or SVT.
            if (!string.IsNullOrEmpty(docHeader.AcTaxIDSST))
            {
                IDbCommand cmd = Db.CreateCommand();
                cmd.CommandText = "SELECT 1 FROM AcTax WHERE AcTaxID = @AcTaxIDSST AND TaxType IN ('SLT', 'SVT') AND TaxOption = 'PURCHASE' AND IsActive='Y'";
                cmd.CommandType = CommandType.Text;
                IDbDataParameter param_AcTaxIDSST = Db.CreateParam("AcTaxIDSST", docHeader.AcTaxIDSST, typeof(string));
                cmd.Parameters.Add(param_AcTaxIDSST);

                var objAcTaxIDSST = cmd.ExecuteScalar();
                if (objAcTaxIDSST == null)
                {
                    validator
                        .RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("AcTaxIDSST");
                            var validationFailure = new ValidationFailure(
                                                propertyName,
                                                String.Format("Tax SST ID does not exist. Tax SST ID: {0}", docHeader.AcTaxIDSST),
                                                docHeader.AcSupplierID,
                                                "RecordNotExists");
                            context.AddFailure(validationFailure);
                        });
                }
            }

            /** Check EInvoice **/
            List<AcCompany> lstAcCompany = new List<AcCompany>();
            // TOP 1 with no ORDER BY takes an arbitrary single company row. Indexing [0] below
            // needs at least one row to exist, and that row also supplies the supplier's currency
            // later.
            lstAcCompany = Db.SqlList<AcCompany>("SELECT TOP 1 AcCompanyID, AcCompanyName, AcCurrencyID FROM AcCompany");

            EInvoiceMYSHelper eInvoiceMYSHelper = new EInvoiceMYSHelper(Db);
            // Whether e-invoicing applies is decided from the current time and the company ID. The
            // answer controls both the extra validation rules and whether the e-invoice fields are
            // copied onto the record.
            bool blnIsEnableEInvoiceMYS = eInvoiceMYSHelper.IsEnableEInvoiceMYS(DateTime.Now, lstAcCompany[0].AcCompanyID);

            if (blnIsEnableEInvoiceMYS)
            {
                // When e-invoicing is on, the registration name, TIN, registration and SST
                // numbers, contact number, first address line, city, state, country and MSIC code
                // must all be non-empty.
                validator
                  .RuleFor(f => f.SupplierRecord.EInvoiceRegName)
                  .NotEmpty()
                  .WithMessage("EInvoiceRegName cannot be empty.");

                validator
                    .RuleFor(f => f.SupplierRecord.EInvoiceRegTIN)
                    .NotEmpty()
                    .WithMessage("EInvoiceRegTIN cannot be empty.");

                validator
                    .RuleFor(f => f.SupplierRecord.EInvoiceRegNumber)
                    .NotEmpty()
                    .WithMessage("EInvoiceRegNumber cannot be empty.");

                validator
                    .RuleFor(f => f.SupplierRecord.EInvoiceRegSSTNumber)
                    .NotEmpty()
                    .WithMessage("EInvoiceRegSSTNumber cannot be empty.");

                validator
                    .RuleFor(f => f.SupplierRecord.EInvoiceRegContactNumber)
                    .NotEmpty()
                    .WithMessage("EInvoiceRegContactNumber cannot be empty.");

                validator
                    .RuleFor(f => f.SupplierRecord.EInvoiceAddressLine0)
                    .NotEmpty()
                    .WithMessage("EInvoiceAddressLine0 cannot be empty.");

                validator
                    .RuleFor(f => f.SupplierRecord.EInvoiceAddressCityName)
                    .NotEmpty()
                    .WithMessage("EInvoiceAddressCityName cannot be empty.");

                validator
                    .RuleFor(f => f.SupplierRecord.AcEInvoiceAddressStateID)
                    .NotEmpty()
                    .WithMessage("AcEInvoiceAddressStateID cannot be empty.");

                validator
                    .RuleFor(f => f.SupplierRecord.AcEInvoiceAddressCountryID)
                    .NotEmpty()
                    .WithMessage("AcEInvoiceAddressCountryID cannot be empty.");

                validator
                    .RuleFor(f => f.SupplierRecord.AcEInvoiceSupplierMSICID)
                    .NotEmpty()
                    .WithMessage("AcEInvoiceSupplierMSICID cannot be empty.");

                // A missing registration type is treated as "BRN" for the general-TIN check only.
                // The saved EInvoiceRegType at the e-invoice copy step still takes the raw request
                // value.
                string strEInvoiceRegType = docHeader.EInvoiceRegType ?? "BRN";
                string strEInvoiceRegTIN = docHeader.EInvoiceRegTIN;

                // The rule is only added when the TIN is a general TIN that the helper rejects for
                // this registration type. The failure is attached to the EInvoiceRegTIN property.
                if (EInvoiceMYSHelper.IsGeneralTIN(strEInvoiceRegTIN))
                {
                    if (!EInvoiceMYSHelper.IsValidGeneralTINByRegistrationType(strEInvoiceRegType, strEInvoiceRegTIN))
                    {
                        validator
                            .RuleFor(f => f.SupplierRecord.EInvoiceRegTIN)
                            .Custom((value, context) =>
                            {
                                context.AddFailure("The General TIN " + strEInvoiceRegTIN + " is not allowed for the given Registration Type: " + strEInvoiceRegType + ".");
                            });
                    }
                }
            }

            /** Validate Request **/
            results = validator.Validate(request.Supplier);

            if (!results.IsValid)
            {
                // Any failure throws before anything is written. All collected messages travel
                // together in the exception.
                throw results.ToException();
            }

            // Every create is stamped with this fixed user name rather than with the signed-in
            // caller.
            string strUser = "WEB API";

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
 
            recHeader.CreateBy = strUser;
            recHeader.CreateDate = DateTime.Now;
            recHeader.EditBy = strUser;
            // EditDate is copied from CreateDate so that both hold the same instant. A new row
            // then reads as never edited.
            recHeader.EditDate = recHeader.CreateDate;
            recHeader.Stamp = 0;

            recHeader.AcSupplierNickName = docHeader.AcSupplierNickName;
            // The currency is not taken from the request. It comes from the company row read
            // earlier.
            recHeader.AcCurrencyID = lstAcCompany[0].AcCurrencyID;

            // The credit, purchase-control and ordering settings below are fixed defaults for
            // every supplier created through this endpoint. Any values the caller sends for them
            // are ignored.
            recHeader.IsAllowExceedCreditTerm = "Y";
            recHeader.IsAllowExceedCreditLimit = "Y";
            recHeader.LocalCreditLimit = 0.0m;
            recHeader.LocalBalanceAmount = 0.0m;

            // Null optional text fields are stored as empty strings, and null Y/N flags as "N", so
            // the saved row holds no nulls in these columns.
            recHeader.GSTRegisterNumber = docHeader.GSTRegisterNumber ?? "";
            recHeader.BusinessRegisterNumber = docHeader.BusinessRegisterNumber ?? "";
            recHeader.AcTaxID = docHeader.AcTaxID ?? "";

            recHeader.TaxSLTRegistrationNo = docHeader.TaxSLTRegistrationNo ?? "";
            recHeader.TaxSVTRegistrationNo = docHeader.TaxSVTRegistrationNo ?? "";
            recHeader.AcTaxIDSST = docHeader.AcTaxIDSST ?? "";
            recHeader.SSTExemptionCertNumber = docHeader.SSTExemptionCertNumber ?? "";

            recHeader.WhatsAppID = docHeader.WhatsAppID ?? "";

            recHeader.IsGSTSelfBilled = docHeader.IsGSTSelfBilled ?? "N";

            recHeader.EInvoiceIsSelfBilledSupplier = docHeader.EInvoiceIsSelfBilledSupplier ?? "N";
            recHeader.IsGSTRegister = docHeader.IsGSTRegister ?? "N";

            recHeader.PurchasePriceIsGSTInclusive = "N";

            recHeader.IsPurchaseStockBySKU = "N";
            recHeader.IsEnablePurchaseBySupplierSKU = "N";
            recHeader.IsEnablePurchaseByLocationZone = "N";
            recHeader.IsEnablePurchaseByMinimumOrderValue = "N";
            recHeader.MinimumOrderValue = 0.0m;

            recHeader.IsEnablePurchaseExpiry = "N";
            recHeader.PurchaseExpiryDays = 9999;
            recHeader.IsEnableVoidExpiredPurchase = "N";

            recHeader.IsEnablePurchaseLimit = "N";
            recHeader.LocalPurchaseLimit = 0.0m;
            recHeader.LocalPurchaseBalance = 0.0m;

            recHeader.FastOrderDataSource = "ALL";

            /* EInvoice */
            if (blnIsEnableEInvoiceMYS)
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
                // The Malaysian flag defaults to "N" and the tourism tax number to "NA" when they
                // are not supplied.
                recHeader.EInvoiceIsMalaysian = docHeader.EInvoiceIsMalaysian ?? "N";

                recHeader.EInvoiceRegType = docHeader.EInvoiceRegType;
                recHeader.EInvoiceRegTourismTaxRegNumber = docHeader.EInvoiceRegTourismTaxRegNumber ?? "NA";
                recHeader.AcEInvoiceSupplierMSICID = docHeader.AcEInvoiceSupplierMSICID ?? "00000";
                recHeader.EInvoiceRegBusinessActivityDescription = docHeader.EInvoiceRegBusinessActivityDescription ?? "Not Applicable";
            }

            // TIN validation always starts switched off and unsuccessful for a new supplier,
            // whatever the request contains.
            recHeader.EInvoiceIsEnabledTINValidation = "N";
            recHeader.EInvoiceIsEnabledTINValidation = "N";
            recHeader.EInvoiceIsEnabledAutoTINValidation = "N";
            recHeader.EInvoiceIsTINValidateSuccess = "N";

            // The validation above has already ruled out an existing row with this ID, so this
            // Save writes a new supplier.
            Db.Save(recHeader);

            SupplierSimple result = new SupplierSimple();
            // The response re-reads the saved row through the simple view, so it reflects the
            // stored defaults and stamps rather than echoing the request.
            result.SupplierRecord = Db.Single<AcSupplierSimple>(x => x.AcSupplierID == recHeader.AcSupplierID);

            return new CreateSupplierSimpleResponse { Supplier = result };
        }
    }
}
