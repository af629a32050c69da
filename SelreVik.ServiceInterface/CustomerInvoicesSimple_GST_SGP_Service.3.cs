/*
 * Creates one customer invoice from an API request, in order: it validates the request, builds
 * header and detail rows, saves them, runs the posting procedures and returns the stored invoice.
 * Validation first checks the request's shape, then checks the invoice number and the referenced
 * location, customer, salesman, stock, tax code and match document against the database. The
 * header and detail rows are filled from the request, the company settings of the invoice's
 * location, the customer's defaults and the stock records. Header and details are saved in one
 * transaction, and a fixed series of stored procedures then posts the saved document. Every
 * failure is reported the same way: a custom rule that always fails is added to the shared
 * validator, the validator runs, and its result is thrown as an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.OrmLite;
using SmartAccLibrary;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.Types.CustomerInvoice;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack service that answers create requests for this invoice type. The attribute means
    /// only authenticated callers reach Post.
    /// </summary>
    [Authenticate]
    public class CustomerInvoicesSimple_GST_SGP_Service : Service
    {
        private const int PageCount = 20;

        /// <summary>
        /// Needs the invoice ADD permission. It returns the invoice as read back from the database
        /// after saving and posting, not the request values, and it throws a validation exception
        /// at the first checkpoint that finds a problem.
        /// </summary>
        [RequiredPermission("CustomerInvoice-Transaction.ADD")]
        public object Post(CreateCustomerInvoiceSimple_GST_SGP request)
        {
            // Gives the queries and posting procedures below a command timeout of 600 seconds.
            Db.SetCommandTimeout(600);

            // ConvertTo copies the request DTOs onto these local types by matching property names.
            // The detail objects are changed later when empty match fields get defaults.
            AcCusInvoiceMSimple_GST_SGP docHeader = request.CustomerInvoice.DocumentHeader.ConvertTo<AcCusInvoiceMSimple_GST_SGP>();
            List<AcCusInvoiceDSimple_GST_SGP> docDetails = request.CustomerInvoice.DocumentDetails.ConvertTo<List<AcCusInvoiceDSimple_GST_SGP>>();

            // Target rows written to the database. They are filled only after validation passes.
            AcCusInvoiceM dbDocHeader = new AcCusInvoiceM();
            List<AcCusInvoiceD> dbDocDetails = new List<AcCusInvoiceD>();

            #region "Validation"

            // First stage: checks the request's own fields before any database query, so a badly
            // formed request fails here.
            CustomerInvoiceSimple_GST_SGP_Add_Validator validator = new CustomerInvoiceSimple_GST_SGP_Add_Validator();
            ValidationResult results = new ValidationResult();
            // Replaces the empty result created on the line above.
            results = validator.Validate(request.CustomerInvoice);

            if (!results.IsValid)
            {
                // Ends the request with the field errors. No database work has been done yet.
                throw results.ToException();
            }

            // Collects the database-backed checks. A rule is added only when a check has already
            // failed, and each rule always adds its failure, so any Validate call on this
            // validator that follows a new rule throws.
            CustomerInvoiceSimple_GST_SGP_Validator postValidator = new CustomerInvoiceSimple_GST_SGP_Validator();

            IDbCommand dbCmdIsExists = Db.CreateCommand();
            // ExecuteScalar returns null when no row matches, so a non-null value means the
            // invoice number is already taken.
            dbCmdIsExists.CommandText = "SELECT 1 As Record FROM AcCusInvoiceM WHERE AcCusInvoiceMID = @AcCusInvoiceMID";
            dbCmdIsExists.CommandType = CommandType.Text;
            IDbDataParameter dbParamAcCusInvoiceMID = Db.CreateParam("AcCusInvoiceMID", docHeader.AcCusInvoiceMID, typeof(string));
            dbCmdIsExists.Parameters.Add(dbParamAcCusInvoiceMID);
            object isRecordExists = dbCmdIsExists.ExecuteScalar();

            if (isRecordExists != null)
            {
                postValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    // Builds the error's property name under the "IsExists" key. The other
                    // existence checks below use the same key.
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string message = string.Format("Record already exists. Invoice Number: {0}", docHeader.AcCusInvoiceMID);
                    ValidationFailure failure = new ValidationFailure(propertyName, message, docHeader.AcCusInvoiceMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }

            
            // The location must exist, because the company ID is read from it further down.
            IDbCommand dbCmdIsLocationExists = Db.CreateCommand();
            dbCmdIsLocationExists.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmdIsLocationExists.CommandType = CommandType.Text;
            IDbDataParameter dbParamAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            dbCmdIsLocationExists.Parameters.Add(dbParamAcLocationID);
            object isLocationRecordExists = dbCmdIsLocationExists.ExecuteScalar();

            if (isLocationRecordExists == null)
            {
                postValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string message = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    ValidationFailure failure = new ValidationFailure(propertyName, message, docHeader.AcCusInvoiceMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            // The customer must exist, because its term, currency and default salesman are read by
            // index further down.
            IDbCommand dbCmdIsCustomerExists = Db.CreateCommand();
            dbCmdIsCustomerExists.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            dbCmdIsCustomerExists.CommandType = CommandType.Text;
            IDbDataParameter dbParamAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, typeof(string));
            dbCmdIsCustomerExists.Parameters.Add(dbParamAcCustomerID);
            object isCustomerRecordExists = dbCmdIsCustomerExists.ExecuteScalar();

            if (isCustomerRecordExists == null)
            {
                postValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string message = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    ValidationFailure failure = new ValidationFailure(propertyName, message, docHeader.AcCusInvoiceMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            // Records whether the request supplied a salesman. When it did not, the header falls
            // back to the customer's default salesman.
            bool isAcSalesmanIDProvided = false;

            // Only null counts as "not provided". An empty string is treated as provided and is
            // looked up in AcSalesman like any other value.
            if (docHeader.AcSalesmanID == null)
            {
                isAcSalesmanIDProvided = false;
            }
            else
            {
                isAcSalesmanIDProvided = true;

                IDbCommand dbCmdIsSalesmanExists = Db.CreateCommand();
                dbCmdIsSalesmanExists.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                dbCmdIsSalesmanExists.CommandType = CommandType.Text;
                IDbDataParameter dbParamAcSalesmanID = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID, typeof(string));
                dbCmdIsSalesmanExists.Parameters.Add(dbParamAcSalesmanID);
                object isSalesmanRecordExists = dbCmdIsSalesmanExists.ExecuteScalar();

                if (isSalesmanRecordExists == null)
                {
                    postValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string message = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        ValidationFailure failure = new ValidationFailure(propertyName, message, docHeader.AcCusInvoiceMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }

            // The comparison is exact and case-sensitive, so "y", " Y" and null all fail.
            if (docHeader.IsEnableGST != "Y" && docHeader.IsEnableGST != "N")
            {
                postValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsEnableGST");
                    string message = string.Format("IsEnableGST value provided must be Y/N. Invoice Number: {0}", docHeader.AcCusInvoiceMID);
                    ValidationFailure failure = new ValidationFailure(propertyName, message, docHeader.AcCusInvoiceMID, "Invalid_YN");
                    context.AddFailure(failure);
                });
            }

            // Runs all header rules added so far in one pass. For example, a request with both an
            // unknown location and an unknown customer gets both failures in one exception.
            results = postValidator.Validate(request.CustomerInvoice);

            if (!results.IsValid)
            {
                throw results.ToException();
            }

            #endregion

            #region "Populate AcCusInvoiceM & AcCusInvoiceD"

            // Gets the company that owns the location. The company then selects the system
            // settings and the stock view rows.
            IDbDataParameter dbCmdAcLocationID = this.Db.CreateParam("AcLocationID", docHeader.AcLocationID, DbType: DbType.String);
            string acCompanyID = this.Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", dbCmdAcLocationID);

            // Written into the Create/Edit audit fields of the header and every detail row.
            string userName = "WEB API";

            List<AcCompanySystemSetting> companySysSetting = null;
            IDbDataParameter paramAcCompanyID = Db.CreateParam("AcCompanyID", acCompanyID, DbType: DbType.String);
            // At least one settings row must exist for the company, because its first row supplies
            // the default accounts, department and job below.
            companySysSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", paramAcCompanyID);

            List<AcCustomer> customer = null;
            IDbDataParameter paramAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, DbType: DbType.String);
            // The customer was confirmed to exist above, so the first row is present for the
            // lookups below.
            customer = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", paramAcCustomerID);

            // Header accounts, department and job come from the company settings, not from the
            // request.
            dbDocHeader.AcAccountDepartmentID = companySysSetting[0].AcAccountDepartmentID;
            dbDocHeader.AcAccountJobID = companySysSetting[0].AcAccountJobID;
            dbDocHeader.AcCompanyID = acCompanyID;
            dbDocHeader.AccountNoDiscount = companySysSetting[0].AccountNoSalesDiscount;
            dbDocHeader.AccountNoTax = companySysSetting[0].AccountNoSalesTax;
            dbDocHeader.AccountNoTrade = companySysSetting[0].AccountNoTradeDebtorControl;
            dbDocHeader.AcCountryID = "";
            // The currency comes from the customer and the rate is fixed at 1, so every "Local"
            // amount below copies its document amount.
            dbDocHeader.AcCurrencyID = customer[0].AcCurrencyID;
            dbDocHeader.AcCusInvoiceMID = docHeader.AcCusInvoiceMID;
            dbDocHeader.AcCustomerID = docHeader.AcCustomerID;
            dbDocHeader.AcLocationID = docHeader.AcLocationID;

            // A salesman given in the request (already checked to exist) overrides the customer's
            // default.
            if (isAcSalesmanIDProvided)
            {
                dbDocHeader.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                dbDocHeader.AcSalesmanID = customer[0].AcSalesmanID;
            }

            dbDocHeader.AcTermID = customer[0].AcTermID;
            dbDocHeader.CreateBy = userName;
            dbDocHeader.CreateDate = DateTime.Now;
            dbDocHeader.CurrencyRate = 1;
            // Header totals are sums of the client-supplied detail amounts and are not
            // recalculated from price and quantity. With two lines priced 100 and 50 carrying GST
            // 7 and 3.5, and a cent balance of -0.5, the net amount is 160.5 and the final amount
            // is 160.
            dbDocHeader.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            dbDocHeader.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            dbDocHeader.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            dbDocHeader.DocumentNetAmount = (dbDocHeader.DocumentItemTotalPrice + docDetails.Sum(item => item.ItemGSTAmount));
            dbDocHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
            dbDocHeader.DocumentFinalAmount = dbDocHeader.DocumentNetAmount + dbDocHeader.DocumentCentBalance;
            // Drops the time part. The tax lookup later matches on this date-only value.
            dbDocHeader.DocumentDate = docHeader.DocumentDate.Date;
            dbDocHeader.DocumentDiscountAmount = 0;
            dbDocHeader.DocumentDiscountType = "";
            dbDocHeader.DocumentItemDiscountAmountWithGST = docDetails.Sum(item => item.ItemDiscountAmountWithGST);
            dbDocHeader.DocumentItemDiscountAmountWithoutGST = docDetails.Sum(item => item.ItemDiscountAmountWithoutGST);
            dbDocHeader.DocumentItemGrossTotalWithGST = docDetails.Sum(item => item.ItemGrossTotalWithGST);
            dbDocHeader.DocumentItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemGrossTotalWithoutGST);
            dbDocHeader.DocumentItemGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
            // Equal to the GST total because the currency rate is 1.
            dbDocHeader.DocumentItemLocalGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
            dbDocHeader.DocumentItemTotalPriceWithGST = docDetails.Sum(item => item.ItemTotalPriceWithGST);
            dbDocHeader.DocumentItemTotalPriceWithoutGST = docDetails.Sum(item => item.ItemTotalPriceWithoutGST);
            // Local copies mirror the document values for the same reason.
            dbDocHeader.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            dbDocHeader.DocumentLocalDiscountAmount = 0;
            dbDocHeader.DocumentLocalFinalAmount = dbDocHeader.DocumentFinalAmount;
            dbDocHeader.DocumentLocalItemDiscountTotalWithGST = dbDocHeader.DocumentItemDiscountAmountWithGST;
            dbDocHeader.DocumentLocalItemDiscountTotalWithoutGST = dbDocHeader.DocumentItemDiscountAmountWithoutGST;
            dbDocHeader.DocumentLocalItemGrossTotal = dbDocHeader.DocumentItemGrossTotal;
            dbDocHeader.DocumentLocalItemGrossTotalWithGST = dbDocHeader.DocumentItemGrossTotalWithGST;
            dbDocHeader.DocumentLocalItemGrossTotalWithoutGST = dbDocHeader.DocumentItemGrossTotalWithoutGST;
            dbDocHeader.DocumentLocalItemTotalPrice = dbDocHeader.DocumentItemTotalPrice;
            dbDocHeader.DocumentLocalNetAmount = dbDocHeader.DocumentNetAmount;
            dbDocHeader.DocumentNote = "";
            dbDocHeader.DocumentRemark = docHeader.DocumentRemark;
            dbDocHeader.DocumentYourReference = docHeader.DocumentYourReference;
            dbDocHeader.EditBy = userName;
            dbDocHeader.EditDate = DateTime.Now;
            dbDocHeader.ExportDeclarationNumber = "";
            dbDocHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            dbDocHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            dbDocHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            dbDocHeader.ExtraRemark4 = docHeader.ExtraRemark4;
            // Flags this API does not accept from the caller are fixed here. Only IsEnableGST
            // comes from the request.
            dbDocHeader.IsCancel = "N";
            dbDocHeader.IsEnableGST = docHeader.IsEnableGST;
            dbDocHeader.IsEnableSLT = "N";
            dbDocHeader.IsEnableSVT = "N";
            dbDocHeader.IsRoundCent = "Y";
            dbDocHeader.RefDocumentNo = docHeader.RefDocumentNo;
            dbDocHeader.ShipToAddress1 = docHeader.ShipToAddress1;
            dbDocHeader.ShipToAddress2 = docHeader.ShipToAddress2;
            dbDocHeader.ShipToAddress3 = docHeader.ShipToAddress3;
            dbDocHeader.ShipToAddress4 = docHeader.ShipToAddress4;
            dbDocHeader.ShipToAttention = docHeader.ShipToAttention;
            dbDocHeader.ShipToContact1 = docHeader.ShipToContact1;
            dbDocHeader.ShipToContact2 = docHeader.ShipToContact2;
            dbDocHeader.ShipToFax = docHeader.ShipToFax;
            dbDocHeader.ShipToPhone1 = docHeader.ShipToPhone1;
            dbDocHeader.ShipToPhone2 = docHeader.ShipToPhone2;
            dbDocHeader.ShipToRemark = docHeader.ShipToRemark;
            dbDocHeader.ShipToShipVia = docHeader.ShipToShipVia;
            dbDocHeader.SSTExemptionCertNumber = "";
            dbDocHeader.Stamp = 0;
            dbDocHeader.SubCompanyActionBy = "";
            dbDocHeader.SubCompanyIsImport = "N";
            // Uses today's date at midnight, while the create and edit stamps above carry the
            // current time.
            dbDocHeader.SubCompanyActionDate = DateTime.Today;
            dbDocHeader.IsDepositTransaction = "";
            dbDocHeader.AcCusSalesOrderMID = "";

            CustomerInvoiceSimple_GST_SGP_Validator v = new CustomerInvoiceSimple_GST_SGP_Validator();

            // Handles each detail in request order: fill defaults, run that row's checks,
            // validate, then build its database row. The first row with a failure throws, before
            // any row is saved.
            foreach (AcCusInvoiceDSimple_GST_SGP detRow in docDetails)
            {
                #region "Prepare Data"

                // A null match flag becomes "N" and null match strings become empty. This keeps
                // the later string checks and procedure parameters off null values.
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

                List<Acvw_AcStockCompany> stock = new List<Acvw_AcStockCompany>();

                // When both stock and UOM are empty strings, a blank stock record stands in for
                // the lookup. Its accounts are empty, so the item account falls back to the
                // company settings below.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany newStockInfo = new Acvw_AcStockCompany();
                    stock.Add(newStockInfo);
                }
                else
                {
                    IDbDataParameter paramDetAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, DbType: DbType.String);
                    IDbDataParameter paramDetAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, DbType: DbType.String);

                    // Reuses the company parameter created for the settings query. The row must
                    // exist for this company with exactly this stock and UOM pair.
                    stock = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", paramAcCompanyID, paramDetAcStockID, paramDetAcStockUOMID);

                    // No matching row means the pair is unknown for this company. The failure is
                    // queued and raised at this row's checkpoint.
                    if (stock.Count == 0)
                    {
                        postValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            string message = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            ValidationFailure failure = new ValidationFailure(propertyName, message, docHeader.AcCusInvoiceMID, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                    }
                }

                // The tax code is checked only when one is given. A rate must cover the document
                // date, both ends inclusive, and belong to a system tax for country "SGP". Only
                // the row's existence matters here: the GST percent stored on the detail comes
                // from the request.
                if (!string.IsNullOrEmpty(detRow.AcTaxID))
                {
                    IDbDataParameter paramAcTaxID = Db.CreateParam("AcTaxID", detRow.AcTaxID, DbType: DbType.String);
                    // Uses the header's date-only value, so a rate whose EffectiveTo is that date
                    // still matches.
                    IDbDataParameter paramDocumentDate = Db.CreateParam("DocumentDate", dbDocHeader.DocumentDate, DbType: DbType.DateTime);
                    IDbDataParameter paramAcCountryID = Db.CreateParam("AcCountryID", "SGP", DbType: DbType.String);

                    string strSQLGetTax = "";

                    strSQLGetTax += "SELECT a.AcTaxID, a.TaxPercent";
                    strSQLGetTax += " FROM AcTaxEffectiveAs a";
                    strSQLGetTax += " JOIN AcTax t ON t.AcTaxID = a.AcTaxID";
                    strSQLGetTax += " JOIN AcSystemTax s ON s.AcSystemTaxID = t.AcSystemTaxID";
                    strSQLGetTax += " WHERE a.AcTaxID = @AcTaxID AND a.EffectiveFrom <= @DocumentDate AND a.EffectiveTo >= @DocumentDate AND s.AcCountryID = @AcCountryID ";

                    List<AcTaxEffectiveAs> taxEffectiveAsRate = Db.SqlList<AcTaxEffectiveAs>(strSQLGetTax, paramAcTaxID, paramDocumentDate, paramAcCountryID);

                    if (taxEffectiveAsRate.Count == 0)
                    {
                        postValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            string message = string.Format("Tax Code not exists as at document date {0}. Tax Code: {1}", docHeader.DocumentDate.ToString("yyyy/MM/dd"), detRow.AcTaxID);
                            ValidationFailure failure = new ValidationFailure(propertyName, message, docHeader.AcCusInvoiceMID, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                    }
                }

                // Each line must state whether its price includes GST, as exactly "Y" or "N".
                if (detRow.ItemIsGSTInclusive != "Y" && detRow.ItemIsGSTInclusive != "N")
                {
                    postValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("ItemIsGSTInclusive");
                        string message = string.Format("ItemIsGSTInclusive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        ValidationFailure failure = new ValidationFailure(propertyName, message, docHeader.AcCusInvoiceMID, "Invalid_YN");
                        context.AddFailure(failure);
                    });
                }

                // Null was already replaced with "N", so only an empty string skips these checks.
                // An empty flag is stored as "N" further down.
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    if (detRow.MatchIsActive != "Y" && detRow.MatchIsActive != "N")
                    {
                        postValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("MatchIsActive");
                            string message = string.Format("MatchIsActive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            ValidationFailure failure = new ValidationFailure(propertyName, message, docHeader.AcCusInvoiceMID, "Invalid_YN");
                            context.AddFailure(failure);
                        });
                    }
                    else if (detRow.MatchIsActive == "Y")
                    {
                        // Asks the procedure for the source document line being matched. Only its
                        // first row is used, and only its remaining balance quantity is checked.
                        List<DocumentStockMatchInfo> docStockMatchInfo = Db.SqlList<DocumentStockMatchInfo>("EXEC dbo.pfGetDocumentStockMatchInfo @MatchType, @MatchDocumentNo, @MatchItemNo", new { MatchType = detRow.MatchType, MatchDocumentNo = detRow.MatchDocumentNo, MatchItemNo = detRow.MatchItemNo });

                        if (docStockMatchInfo.Count > 0)
                        {
                            // The requested quantity may not exceed the remaining balance. With a
                            // balance of 5, a quantity of 5 passes and 6 fails. Negative
                            // quantities pass this test.
                            if (docStockMatchInfo[0].ItemBalanceQuantity < detRow.ItemQuantity)
                            {
                                postValidator.RuleFor(r => r).Custom((r, context) =>
                                {
                                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("QuantityOvermatched");
                                    string message = string.Format("Quantity overmatched. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}; Quantity Available for Matching: {3:n4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, docStockMatchInfo[0].ItemBalanceQuantity);
                                    ValidationFailure failure = new ValidationFailure(propertyName, message, docHeader.AcCusInvoiceMID, "QuantityOvermatched");
                                    context.AddFailure(failure);
                                });
                            }
                        }
                        else
                        {
                            // An active match with no source line found is rejected.
                            postValidator.RuleFor(r => r).Custom((r, context) =>
                            {
                                string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("MatchInfoNotFound");
                                string message = string.Format("Match document not exists. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}. Match Document Type: {3}; Match Document Number {4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, detRow.MatchType, detRow.MatchDocumentNo);
                                ValidationFailure failure = new ValidationFailure(propertyName, message, docHeader.AcCusInvoiceMID, "RecordNotExists");
                                context.AddFailure(failure);
                            });
                        }
                    }
                }

                // Checkpoint for this row. Every failure found for the row is reported together,
                // and earlier rows added no rules, because they would have thrown at their own
                // checkpoint.
                results = postValidator.Validate(request.CustomerInvoice);

                if (!results.IsValid)
                {
                    throw results.ToException();
                }

                #endregion

                // Builds the row to save. Amount fields are copied from the request as given.
                AcCusInvoiceD dbDocDetail = new AcCusInvoiceD();

                // Each detail gets a new GUID string as its key. The link to the header is
                // AcCusInvoiceMID.
                dbDocDetail.AcCusInvoiceDID = Guid.NewGuid().ToString();
                dbDocDetail.AcCusInvoiceMID = docHeader.AcCusInvoiceMID;
                dbDocDetail.ItemNo = detRow.ItemNo;
                // The display order follows the client's item number.
                dbDocDetail.ItemDisplaySeq = detRow.ItemNo;
                dbDocDetail.AcCompanyID = acCompanyID;
                dbDocDetail.AcStockID = detRow.AcStockID;
                dbDocDetail.AcStockUOMID = detRow.AcStockUOMID;
                dbDocDetail.ItemUnitPrice = detRow.ItemUnitPrice;
                dbDocDetail.ItemQuantity = detRow.ItemQuantity;
                dbDocDetail.ItemGrossTotal = detRow.ItemGrossTotal;
                // Receives the discount amount in text form.
                dbDocDetail.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                dbDocDetail.ItemDiscountAmount = detRow.ItemDiscountAmount;
                dbDocDetail.ItemTotalPrice = detRow.ItemTotalPrice;
                // The rate of 1 makes each Local field equal to its document field.
                dbDocDetail.ItemCurrencyRate = 1;
                dbDocDetail.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                dbDocDetail.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                dbDocDetail.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                dbDocDetail.ItemRemark1 = detRow.ItemRemark1;
                dbDocDetail.ItemRemark2 = "";
                // Every line takes the header's resolved salesman. The second salesman is left
                // empty.
                dbDocDetail.AcSalesmanID = dbDocHeader.AcSalesmanID;
                dbDocDetail.AcSalesmanID02 = "";
                // Placeholder match values. The checks further down overwrite all four.
                dbDocDetail.MatchIsActive = "N";
                dbDocDetail.MatchType = "";
                dbDocDetail.MatchDocumentNo = "";
                dbDocDetail.MatchItemNo = 0;
                dbDocDetail.CreateBy = userName;
                dbDocDetail.CreateDate = DateTime.Now;
                dbDocDetail.EditBy = userName;
                dbDocDetail.EditDate = DateTime.Now;
                dbDocDetail.Stamp = 0;
                dbDocDetail.AcTaxID = detRow.AcTaxID;
                dbDocDetail.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;
                dbDocDetail.ItemIsCapitalGoods = "N";
                dbDocDetail.ItemGSTPercent = detRow.ItemGSTPercent;
                dbDocDetail.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
                dbDocDetail.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
                dbDocDetail.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
                dbDocDetail.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                dbDocDetail.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                dbDocDetail.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                dbDocDetail.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                dbDocDetail.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                dbDocDetail.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                dbDocDetail.ItemGSTAmount = detRow.ItemGSTAmount;
                dbDocDetail.ItemLocalGSTAmount = detRow.ItemGSTAmount;
                dbDocDetail.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                dbDocDetail.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                dbDocDetail.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                dbDocDetail.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                dbDocDetail.ItemLocalTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                dbDocDetail.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;

                // A negative quantity is a return and books to a sales-return account; zero or
                // positive books to a sales account. The stock record's account is preferred and
                // the company default is the fallback. For example, quantity -2 with an empty
                // stock return account uses the company's AccountNoSalesReturn.
                if (detRow.ItemQuantity < 0)
                {
                    if (!String.IsNullOrEmpty(stock[0].AccountNoSalesReturn))
                    {
                        dbDocDetail.AccountNoItem = stock[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        dbDocDetail.AccountNoItem = companySysSetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(stock[0].AccountNoSales))
                    {
                        dbDocDetail.AccountNoItem = stock[0].AccountNoSales;
                    }
                    else
                    {
                        dbDocDetail.AccountNoItem = companySysSetting[0].AccountNoSales;
                    }
                }

                // GST, department and job always come from the company settings, whatever the
                // stock record holds.
                dbDocDetail.AccountNoGST = companySysSetting[0].AccountNoGSTOutputControl;
                dbDocDetail.AcAccountDepartmentID = companySysSetting[0].AcAccountDepartmentID;
                dbDocDetail.AcAccountJobID = companySysSetting[0].AcAccountJobID;
                dbDocDetail.AcTariffID = "";
                dbDocDetail.StockBarcode = stock[0].StockBarcode;
                dbDocDetail.ItemRemark3 = "";

                // Stores the request's match flag. An empty flag becomes "N".
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    dbDocDetail.MatchIsActive = detRow.MatchIsActive;
                }
                else
                {
                    dbDocDetail.MatchIsActive = "N";
                }

                if (!string.IsNullOrEmpty(detRow.MatchType))
                {
                    dbDocDetail.MatchType = detRow.MatchType;
                }
                else
                {
                    dbDocDetail.MatchType = "";
                }

                if (!string.IsNullOrEmpty(detRow.MatchDocumentNo))
                {
                    dbDocDetail.MatchDocumentNo = detRow.MatchDocumentNo;
                }
                else
                {
                    dbDocDetail.MatchDocumentNo = "";
                }

                // The match item number is copied as given, even when matching is not active.
                dbDocDetail.MatchItemNo = detRow.MatchItemNo;

                dbDocDetails.Add(dbDocDetail);
            }

            #endregion

            #region "Save Document"

            // The transaction covers only the header and detail saves. The posting procedures run
            // after the commit.
            IDbTransaction dbTrans = Db.OpenTransaction();

            try
            {
                // OrmLite's Save inserts or updates by primary key. The duplicate-number check
                // above means a new header is expected here.
                Db.Save<AcCusInvoiceM>(dbDocHeader);

                foreach (AcCusInvoiceD dbDocDetail in dbDocDetails)
                {
                    // Details are saved in the order they were built, so they follow the request
                    // order.
                    Db.Save<AcCusInvoiceD>(dbDocDetail);
                }

                dbTrans.Commit();
            }
            catch (Exception ex)
            {
                // The rollback discards the header and any details already written, so nothing of
                // a failed save stays.
                dbTrans.Rollback();

                postValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    // {1} appears twice, so one blank line separates the document number from the
                    // database error text.
                    string message = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusInvoiceMID, Environment.NewLine, ex.Message);
                    ValidationFailure failure = new ValidationFailure(propertyName, message, docHeader.AcCusInvoiceMID, "DocumentSaving");
                    context.AddFailure(failure);
                });

                // This rule was just added, so validation fails and the save error reaches the
                // caller as a validation exception.
                results = postValidator.Validate(request.CustomerInvoice);

                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }

            #endregion

            #region "Post Document"

            // Holds the name of the step in progress, so a posting error reports which step
            // failed.
            string strPostingSteps = "";

            // This block opens no transaction. When a step fails, the saved invoice stays, steps
            // that ran before it are not undone here, and later steps do not run.
            try
            {
                strPostingSteps = "Posting State";

                IDbCommand dbCmdPostCusInvoicePostingState = Db.CreateCommand();
                // The RESET argument is part of the command text, so only the document number is
                // passed as a parameter.
                dbCmdPostCusInvoicePostingState.CommandText = "EXEC dbo.pfPostCusInvoicePostingState @DocumentNumber, 'RESET'";
                dbCmdPostCusInvoicePostingState.CommandType = CommandType.Text;
                dbCmdPostCusInvoicePostingState.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                dbCmdPostCusInvoicePostingState.ExecNonQuery();

                strPostingSteps = "Posting Matching";

                // Every posting step takes the same single parameter, the invoice number, and the
                // steps run strictly in the order written.
                IDbCommand dbCmdPostCusInvoiceMatching = Db.CreateCommand();
                dbCmdPostCusInvoiceMatching.CommandText = "EXEC dbo.pfPostCusInvoiceMatching @DocumentNumber";
                dbCmdPostCusInvoiceMatching.CommandType = CommandType.Text;
                dbCmdPostCusInvoiceMatching.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                dbCmdPostCusInvoiceMatching.ExecNonQuery();

                strPostingSteps = "Posting Statement";

                IDbCommand dbCmdPostCusInvoiceToStatement = Db.CreateCommand();
                dbCmdPostCusInvoiceToStatement.CommandText = "EXEC dbo.pfPostCusInvoiceToStatement @DocumentNumber";
                dbCmdPostCusInvoiceToStatement.CommandType = CommandType.Text;
                dbCmdPostCusInvoiceToStatement.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                dbCmdPostCusInvoiceToStatement.ExecNonQuery();

                strPostingSteps = "Posting GST";

                IDbCommand dbCmdPostCusInvoiceGST = Db.CreateCommand();
                dbCmdPostCusInvoiceGST.CommandText = "EXEC dbo.pfPostCusInvoiceGST @DocumentNumber";
                dbCmdPostCusInvoiceGST.CommandType = CommandType.Text;
                dbCmdPostCusInvoiceGST.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                dbCmdPostCusInvoiceGST.ExecNonQuery();

                strPostingSteps = "Posting Account";

                IDbCommand dbCmdPostCusInvoiceAccount = Db.CreateCommand();
                dbCmdPostCusInvoiceAccount.CommandText = "EXEC dbo.pfPostCusInvoiceAccount @DocumentNumber";
                dbCmdPostCusInvoiceAccount.CommandType = CommandType.Text;
                dbCmdPostCusInvoiceAccount.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                dbCmdPostCusInvoiceAccount.ExecNonQuery();

                strPostingSteps = "Posting Member Point";

                IDbCommand dbCmdPostCusInvoiceMemberPoint = Db.CreateCommand();
                dbCmdPostCusInvoiceMemberPoint.CommandText = "EXEC dbo.pfPostCusInvoiceMemberPoint @DocumentNumber";
                dbCmdPostCusInvoiceMemberPoint.CommandType = CommandType.Text;
                dbCmdPostCusInvoiceMemberPoint.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                dbCmdPostCusInvoiceMemberPoint.ExecNonQuery();

                strPostingSteps = "Posting Stock";

                IDbCommand dbCmdPostCusInvoiceStock = Db.CreateCommand();
                dbCmdPostCusInvoiceStock.CommandText = "EXEC dbo.pfPostCusInvoiceStock @DocumentNumber";
                dbCmdPostCusInvoiceStock.CommandType = CommandType.Text;
                dbCmdPostCusInvoiceStock.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                dbCmdPostCusInvoiceStock.ExecNonQuery();

                strPostingSteps = "Posting Stock AUTO BOM";
                
                IDbCommand dbCmdPostCusInvoiceAutoBOM = Db.CreateCommand();
                dbCmdPostCusInvoiceAutoBOM.CommandText = "EXEC dbo.pfPostCusInvoiceStockAutoBOM @DocumentNumber";
                dbCmdPostCusInvoiceAutoBOM.CommandType = CommandType.Text;
                dbCmdPostCusInvoiceAutoBOM.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                dbCmdPostCusInvoiceAutoBOM.ExecNonQuery();

                strPostingSteps = "Posting SQL Accounting Sync";

                // Removes any row for this document number from the SQL Accounting upload table.
                IDbCommand dbCmdLegacyRecordDelete = Db.CreateCommand();
                dbCmdLegacyRecordDelete.CommandText = "DELETE AcSQLAccUploadCusInvoice WHERE DocumentNo = @DocumentNumber";
                dbCmdLegacyRecordDelete.CommandType = CommandType.Text;
                dbCmdLegacyRecordDelete.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                dbCmdLegacyRecordDelete.ExecNonQuery();
            }
            catch (Exception ex)
            {
                postValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    // The message gives the failed step's name in brackets, then the document
                    // number, a blank line and the database error.
                    string message = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusInvoiceMID, Environment.NewLine, ex.Message);
                    ValidationFailure failure = new ValidationFailure(propertyName, message, docHeader.AcCusInvoiceMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                // Always contains the rule added just above, so this throws and the caller never
                // gets the success response.
                results = postValidator.Validate(request.CustomerInvoice);

                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }

            #endregion

            #region "Return Saved CustomerInvoice"

            // Reads the invoice back from the database, so the response shows the stored values,
            // including any changes the posting procedures made.
            CustomerInvoiceSimple_GST_SGP response = new CustomerInvoiceSimple_GST_SGP();

            // Single returns the header row whose key equals the invoice number.
            response.DocumentHeader = Db.Single<AcCusInvoiceMSimple_GST_SGP>(x => x.AcCusInvoiceMID == docHeader.AcCusInvoiceMID);

            // The details are sorted by ItemNo in memory after the query, so the response order
            // does not depend on the database's row order.
            response.DocumentDetails = Db.Select<AcCusInvoiceDSimple_GST_SGP>(o => o.AcCusInvoiceMID == docHeader.AcCusInvoiceMID).OrderBy(p => p.ItemNo).ToList();

            #endregion

            // Wraps the stored invoice in the response DTO for this request type.
            return new CreateCustomerInvoiceSimple_GST_SGP_Response() { CustomerInvoice = response };
        }
    }
}
