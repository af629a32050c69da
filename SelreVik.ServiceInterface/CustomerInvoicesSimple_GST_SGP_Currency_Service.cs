/*
 * Creates a customer invoice in one authenticated POST call and returns it as stored. The
 * request's header and detail lines are checked first: field rules, then lookups that confirm the
 * referenced invoice, location, currency, customer, salesman, stock, tax code and matched
 * documents. Each failed lookup adds a custom rule to a shared validator, so all header problems
 * come back together in one response. Lines that pass become database entities, with totals summed
 * from the lines and default accounts taken from company settings. Header and lines are saved in
 * one transaction, a fixed series of stored procedures then posts the invoice, and the stored rows
 * are read back for the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.Types.CustomerInvoice;

namespace SelreVik.ServiceInterface
{
    using SelreVik.ServiceModel.Types.CustomerInvoice;
    /// <summary>
    /// Every call needs an authenticated session. The class exposes one Post handler plus a helper
    /// that turns validation failures into an error response.
    /// </summary>
    [Authenticate]
    public class CustomerInvoicesSimple_GST_SGP_Currency_Service: Service
    {
        // Default records per page to use when there's no PageSize value provided
        private const Int32 PageCount = 20;

        /// <summary>
        /// Callers also need this named permission, which ServiceStack checks before the method
        /// body runs.
        /// </summary>
        [RequiredPermission("CustomerInvoice-Transaction.ADD")]
        public ApiResponse<CreateCustomerInvoiceSimple_GST_SGP_Currency_Response> Post(CreateCustomerInvoiceSimple_GST_SGP_Currency request)
        {
            //Timeout 10 minutes
            Db.SetCommandTimeout(600);

            // ConvertTo copies properties with matching names, giving flat header and line objects
            // that the checks and totals below read from.
            var docHeader = request.CustomerInvoice.DocumentHeader.ConvertTo<AcCusInvoiceMSimple_GST_SGP_Currency>();
            // The request's lines, in the order sent. Header totals and the saved detail rows are
            // all built from this list.
            var docDetails = request.CustomerInvoice.DocumentDetails.ConvertTo<List<AcCusInvoiceDSimple_GST_SGP_Currency>>();

            // These are the entities that get saved. They start empty and are filled only after
            // validation passes, so nothing is written for a rejected request.
            var dbHeader = new AcCusInvoiceM();    
            var dbDetails = new List<AcCusInvoiceD>();    

            //Validate Master
            var validator = new CustomerInvoiceSimple_GST_SGP_Currency_Add_Validator();
            // The empty result is replaced at once by the first Validate call. It only gives the
            // variable a value.
            ValidationResult validateResult = new ValidationResult();
            // First pass runs the add validator's declared rules on the whole invoice. A failure
            // here returns before any database lookup.
            validateResult = validator.Validate(request.CustomerInvoice);

            if (!validateResult.IsValid)
            {
                // Field-level failures are returned as a validation error, and nothing further
                // runs.
                return ReturnValidationError(validateResult);
            }

            //Validate All
            var postValidator = new CustomerInvoiceSimple_GST_SGP_Currency_Validator();

            //check exists            
            IDbCommand cmd = Db.CreateCommand();
            // The invoice number is the header key. The query returns one row if that number is
            // already used.
            cmd.CommandText = "SELECT 1 As Record FROM AcCusInvoiceM WHERE AcCusInvoiceMID = @AcCusInvoiceMID";
            cmd.CommandType = CommandType.Text;

            var param1 = Db.CreateParam("AcCusInvoiceMID", docHeader.AcCusInvoiceMID);
            
            cmd.Parameters.Add(param1);

            // ExecuteScalar returns null when the query finds no row, so a non-null value means
            // the invoice number already exists.
            var exists = cmd.ExecuteScalar();

            if (exists != null)
            {
                // Each custom rule is only registered here. It runs, and records its failure, when
                // postValidator.Validate is called further down, and it reads docHeader through
                // the closure at that time.
                postValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    // The property name built here becomes the Field of the returned error detail
                    // through ReturnValidationError.
                    var fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var fieldMessage = string.Format("Record already exists. Invoice Number: {0}", docHeader.AcCusInvoiceMID);
                    // The failing value and error code reported for every header check are the
                    // invoice number, so a caller can tie each failure back to the document.
                    var failure = new ValidationFailure(fieldName, fieldMessage, docHeader.AcCusInvoiceMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }

            //check Location exists
            cmd = Db.CreateCommand();
            // The location must exist, because the company is later read from this location's row.
            cmd.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmd.CommandType = CommandType.Text;

            var param2 = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            
            cmd.Parameters.Add(param2);

            var locationExists = cmd.ExecuteScalar();

            // Unlike the duplicate check, a null result here means the referenced row is missing,
            // so the rule is added only when nothing is found.
            if (locationExists == null)
            {
                postValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var fieldMessage = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var failure = new ValidationFailure(fieldName, fieldMessage, docHeader.AcCusInvoiceMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            //check Currency exists
            cmd = Db.CreateCommand();
            // The currency referenced by the header must exist in the currency table.
            cmd.CommandText = "SELECT 1 As Record FROM AcCurrency WHERE AcCurrencyID = @AcCurrencyID";
            cmd.CommandType = CommandType.Text;

            var param3 = Db.CreateParam("AcCurrencyID", docHeader.AcCurrencyID);
            
            cmd.Parameters.Add(param3);

            var currencyExists = cmd.ExecuteScalar();

            if (currencyExists == null)
            {
                postValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var fieldMessage = string.Format("Currency not exists. Currency ID: {0}", docHeader.AcCurrencyID);
                    var failure = new ValidationFailure(fieldName, fieldMessage, docHeader.AcCusInvoiceMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            //check Customer exists
            cmd = Db.CreateCommand();
            // The customer must exist, because its term and default salesman are read from its row
            // after validation.
            cmd.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            cmd.CommandType = CommandType.Text;

            var param4 = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID);
            
            cmd.Parameters.Add(param4);

            var customerExists = cmd.ExecuteScalar();

            if (customerExists == null)
            {
                postValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var fieldMessage = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    var failure = new ValidationFailure(fieldName, fieldMessage, docHeader.AcCusInvoiceMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            //check Salesman exists
            bool HasSaleman = false;
            // A null salesman skips the lookup, and the header later takes the customer's default
            // salesman. An empty string is not null, so it is looked up and fails unless such a
            // row exists.
            if (docHeader.AcSalesmanID == null)
            {
                HasSaleman = false;
            }
            else
            {
                HasSaleman = true;

                cmd = Db.CreateCommand();
                // This check runs only when the request names a salesman.
                cmd.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                cmd.CommandType = CommandType.Text;

                var param5 = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID);
                
                cmd.Parameters.Add(param5);

                var salesmanExists = cmd.ExecuteScalar();

                if (salesmanExists == null)
                {
                    postValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var fieldMessage = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        var failure = new ValidationFailure(fieldName, fieldMessage, docHeader.AcCusInvoiceMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }            

            //check IsEnableGST Y/N
            if(docHeader.IsEnableGST != "Y" && docHeader.IsEnableGST != "N")
            {
                // The comparison is exact and case-sensitive, so null, "y" or "Yes" all add this
                // failure.
                postValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsEnableGST");
                    var fieldMessage = string.Format("IsEnableGST value provided must be Y/N. Invoice Number: {0}", docHeader.AcCusInvoiceMID);
                    var failure = new ValidationFailure(fieldName, fieldMessage, docHeader.AcCusInvoiceMID, "Invalid_YN");
                    context.AddFailure(failure);
                });
            }

            // Second pass runs every rule added so far in one Validate call. A request with a
            // missing location and a missing currency therefore returns both messages together.
            validateResult = postValidator.Validate(request.CustomerInvoice);

            if (!validateResult.IsValid)
            {
                return ReturnValidationError(validateResult);
            }
            else
            {
                // Determine CompanyID.
                string primaryCompanyID = "";

                // The company is not taken from the request. It is derived from the location, and
                // then scopes the settings and stock lookups.
                var p1 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);

                // The location was already confirmed to exist, so a row is found. The column value
                // is returned as a string.
                primaryCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { p1 });

                //Save Header                
                string createdBy = "WEB API";

                // Get some default values from CompanySystemSetting
                List<AcCompanySystemSetting> lstCompanySystemSetting = new List<AcCompanySystemSetting>();

                var p2 = Db.CreateParam("AcCompanyID", primaryCompanyID, dbType: DbType.String);

                // One settings row per company supplies the default ledger accounts, department
                // and job used for the header and for every line.
                lstCompanySystemSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { p2 });

                // Get some default values from AcCustomer
                List<AcCustomer> lstAcCustomer = new List<AcCustomer>();

                var p3 = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, dbType: DbType.String);

                // The customer row supplies the payment term and the fallback salesman.
                lstAcCustomer = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new[] { p3 });

                // Only the first settings row is read, so these lookups expect a settings row for
                // the company to be present.
                dbHeader.AcAccountDepartmentID = lstCompanySystemSetting[0].AcAccountDepartmentID;
                dbHeader.AcAccountJobID = lstCompanySystemSetting[0].AcAccountJobID;
                dbHeader.AcCompanyID = primaryCompanyID;
                dbHeader.AccountNoDiscount = lstCompanySystemSetting[0].AccountNoSalesDiscount;
                dbHeader.AccountNoTax = lstCompanySystemSetting[0].AccountNoSalesTax;
                dbHeader.AccountNoTrade = lstCompanySystemSetting[0].AccountNoTradeDebtorControl;
                // Fields with no source in this request are set to fixed defaults, such as empty
                // strings, "N" flags, zero stamps and zero document discount.
                dbHeader.AcCountryID = "";
                dbHeader.AcCurrencyID = docHeader.AcCurrencyID;
                dbHeader.AcCusInvoiceMID = docHeader.AcCusInvoiceMID;
                dbHeader.AcCustomerID = docHeader.AcCustomerID;
                dbHeader.AcLocationID = docHeader.AcLocationID;
                if (HasSaleman)
                {
                    dbHeader.AcSalesmanID = docHeader.AcSalesmanID;
                }
                else
                {
                    // With no salesman in the request, the customer's default salesman is used.
                    // Every detail line later copies this same value.
                    dbHeader.AcSalesmanID = lstAcCustomer[0].AcSalesmanID;
                }
                dbHeader.AcTermID = lstAcCustomer[0].AcTermID;
                dbHeader.CreateBy = createdBy;
                dbHeader.CreateDate = DateTime.Now;
                dbHeader.CurrencyRate = docHeader.CurrencyRate;
                // Header totals are plain sums of the line values as sent and are not recalculated
                // from unit prices. An empty line list gives zero for each sum.
                dbHeader.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
                dbHeader.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
                dbHeader.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
                // Net amount is the summed line total price plus summed line GST. For lines
                // totalling 100.00 with 9.00 GST, net is 109.00.
                dbHeader.DocumentNetAmount = dbHeader.DocumentItemTotalPrice + docDetails.Sum(item => item.ItemGSTAmount);
                dbHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
                // The caller's cent balance is added on top of net. A 0.01 balance on a 109.00 net
                // gives a final amount of 109.01.
                dbHeader.DocumentFinalAmount = dbHeader.DocumentNetAmount + dbHeader.DocumentCentBalance;
                // Only the calendar date is kept, and this time-free date is also the one used for
                // the tax effective-date lookup.
                dbHeader.DocumentDate = docHeader.DocumentDate.Date;
                // The chained assignment gives both e-invoice fields the same stripped document
                // date.
                dbHeader.EInvoiceDate = dbHeader.EInvoiceDateTime = dbHeader.DocumentDate;
                dbHeader.DocumentDiscountAmount = 0;
                dbHeader.DocumentDiscountType = "";
                dbHeader.DocumentItemDiscountAmountWithGST = docDetails.Sum(item => item.ItemDiscountAmountWithGST);
                dbHeader.DocumentItemDiscountAmountWithoutGST = docDetails.Sum(item => item.ItemDiscountAmountWithoutGST);
                dbHeader.DocumentItemGrossTotalWithGST = docDetails.Sum(item => item.ItemGrossTotalWithGST);
                dbHeader.DocumentItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemGrossTotalWithoutGST);
                dbHeader.DocumentItemGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
                dbHeader.DocumentItemLocalGSTAmount = docDetails.Sum(item => item.ItemLocalGSTAmount);
                dbHeader.DocumentItemTotalPriceWithGST = docDetails.Sum(item => item.ItemTotalPriceWithGST);
                dbHeader.DocumentItemTotalPriceWithoutGST = docDetails.Sum(item => item.ItemTotalPriceWithoutGST);
                dbHeader.DocumentLocalItemDiscountTotalWithGST = docDetails.Sum(item => item.ItemLocalDiscountAmountWithGST);
                dbHeader.DocumentLocalItemDiscountTotalWithoutGST = docDetails.Sum(item => item.ItemLocalDiscountAmountWithoutGST);
                dbHeader.DocumentLocalItemGrossTotal = docDetails.Sum(item => item.ItemLocalGrossTotal);
                dbHeader.DocumentLocalItemGrossTotalWithGST = docDetails.Sum(item => item.ItemLocalGrossTotalWithGST);
                dbHeader.DocumentLocalItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemLocalGrossTotalWithoutGST);
                dbHeader.DocumentLocalItemTotalPrice = docDetails.Sum(item => item.ItemLocalTotalPrice);
                // Local net is built from the lines' local amounts, not by converting the foreign
                // net with the rate. This keeps it equal to the sum of the lines' own local
                // figures.
                dbHeader.DocumentLocalNetAmount = docDetails.Sum(item => item.ItemLocalTotalPrice) + docDetails.Sum(item => item.ItemLocalGSTAmount);
                // The cent balance is converted with the header rate and rounded to 2 places away
                // from zero. For example, 0.01 × 2.5 = 0.025 becomes 0.03, where default banker's
                // rounding would give 0.02.
                dbHeader.DocumentLocalCentBalance = Math.Round((docHeader.DocumentCentBalance * docHeader.CurrencyRate), 2, MidpointRounding.AwayFromZero);
                dbHeader.DocumentLocalDiscountAmount = 0;
                // Local final follows the same rule as the foreign final: local net plus the
                // rounded local cent balance.
                dbHeader.DocumentLocalFinalAmount = dbHeader.DocumentLocalNetAmount + dbHeader.DocumentLocalCentBalance;
                dbHeader.DocumentNote = "";
                dbHeader.DocumentRemark = docHeader.DocumentRemark;
                dbHeader.DocumentYourReference = docHeader.DocumentYourReference;
                dbHeader.EditBy = createdBy;
                dbHeader.EditDate = DateTime.Now;
                dbHeader.ExportDeclarationNumber = "";
                dbHeader.ExtraRemark1 = docHeader.ExtraRemark1;
                dbHeader.ExtraRemark2 = docHeader.ExtraRemark2;
                dbHeader.ExtraRemark3 = docHeader.ExtraRemark3;
                dbHeader.ExtraRemark4 = docHeader.ExtraRemark4;
                dbHeader.IsCancel = "N";
                dbHeader.IsEnableGST = docHeader.IsEnableGST;
                dbHeader.IsEnableSLT = "N";
                dbHeader.IsEnableSVT = "N";
                // The flags set here are fixed for this endpoint. Only IsEnableGST comes from the
                // request.
                dbHeader.IsRoundCent = "Y";
                dbHeader.RefDocumentNo = docHeader.RefDocumentNo;
                dbHeader.ShipToAddress1 = docHeader.ShipToAddress1;
                dbHeader.ShipToAddress2 = docHeader.ShipToAddress2;
                dbHeader.ShipToAddress3 = docHeader.ShipToAddress3;
                dbHeader.ShipToAddress4 = docHeader.ShipToAddress4;
                dbHeader.ShipToAttention = docHeader.ShipToAttention;
                dbHeader.ShipToContact1 = docHeader.ShipToContact1;
                dbHeader.ShipToContact2 = docHeader.ShipToContact2;
                dbHeader.ShipToFax = docHeader.ShipToFax;
                dbHeader.ShipToPhone1 = docHeader.ShipToPhone1;
                dbHeader.ShipToPhone2 = docHeader.ShipToPhone2;
                dbHeader.ShipToRemark = docHeader.ShipToRemark;
                dbHeader.ShipToShipVia = docHeader.ShipToShipVia;
                dbHeader.SSTExemptionCertNumber = "";
                dbHeader.Stamp = 0;
                dbHeader.SubCompanyActionBy = "";
                dbHeader.SubCompanyIsImport = "N";
                // DateTime.Today has no time part, while the create and edit stamps above keep the
                // current time.
                dbHeader.SubCompanyActionDate = DateTime.Today;
                dbHeader.IsDepositTransaction = "";
                dbHeader.AcCusSalesOrderMID = "";

                //Validate details
                foreach (AcCusInvoiceDSimple_GST_SGP_Currency detRow in docDetails)
                {
                    //Check Matching Active
                    if (detRow.MatchIsActive == null) { detRow.MatchIsActive = "N"; }
                    // Null match fields become defaults, so MatchIsActive is never null after this
                    // step and the later matching check always runs.
                    if (detRow.MatchType == null) { detRow.MatchType = ""; }
                    if (detRow.MatchDocumentNo == null) { detRow.MatchDocumentNo = ""; }

                    //Check Stock exists
                    List<Acvw_AcStockCompany> lstAcStock = new List<Acvw_AcStockCompany>();

                    // A line with both stock and UOM empty gets a blank stock row. It passes the
                    // existence check, and its empty account fields make the line use the
                    // company's default accounts.
                    if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                    {
                        var acStockNull = new Acvw_AcStockCompany();

                        lstAcStock.Add(acStockNull);
                    }
                    else
                    {
                        var p4 = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                        var p5 = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);

                        // The company parameter created for the settings query is reused, so the
                        // stock and UOM must exist for the invoice's company in this view.
                        lstAcStock = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { p2, p4, p5 });
                    }

                    // An empty result means no row matched the company, stock and UOM together.
                    if (lstAcStock.Count == 0)
                    {
                        postValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var fieldMessage = String.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            var failure = new ValidationFailure(fieldName, fieldMessage, docHeader.AcCusInvoiceMID, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                    }

                    //Check Tax effective 
                    if (!String.IsNullOrEmpty(detRow.AcTaxID))
                    {
                        List<AcTaxEffectiveAs> lstAcTax = new List<AcTaxEffectiveAs>();
                        var p6 = Db.CreateParam("AcTaxID", detRow.AcTaxID, dbType: DbType.String);
                        var p7 = Db.CreateParam("DocumentDate", dbHeader.DocumentDate, dbType: DbType.DateTime);
                        // The tax country is fixed, so only tax codes under this country's system
                        // taxes are accepted.
                        var p8 = Db.CreateParam("AcCountryID", "SGP", dbType: DbType.String);

                        // Both bounds are inclusive: a rate is valid when its start date is on or
                        // before the document date and its end date is on or after it.
                        lstAcTax = Db.SqlList<AcTaxEffectiveAs>("SELECT a.AcTaxID, a.TaxPercent FROM AcTaxEffectiveAs a JOIN AcTax t ON t.AcTaxID = a.AcTaxID JOIN AcSystemTax s ON s.AcSystemTaxID = t.AcSystemTaxID WHERE a.AcTaxID = @AcTaxID AND a.EffectiveFrom <= @DocumentDate AND a.EffectiveTo >= @DocumentDate AND s.AcCountryID = @AcCountryID ", new[] { p6, p7, p8 });
                                                
                        if (lstAcTax.Count == 0)
                        {
                            postValidator.RuleFor(r => r).Custom((r, context) =>
                            {
                                var fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                // The message shows the document date as year/month/day so the
                                // caller can see which date was checked.
                                var fieldMessage = String.Format("Tax Code not exists as at document date {0}. Tax Code: {1}", docHeader.DocumentDate.ToString("yyyy/MM/dd"), detRow.AcTaxID);
                                var failure = new ValidationFailure(fieldName, fieldMessage, docHeader.AcCusInvoiceMID, "RecordNotExists");
                                context.AddFailure(failure);
                            });
                        }
                    }

                    //check IsGSTInclusive Y/N
                    if (detRow.ItemIsGSTInclusive != "Y" && detRow.ItemIsGSTInclusive != "N")
                    {
                        postValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var fieldName = context.ParentContext.PropertyChain.BuildPropertyName("ItemIsGSTInclusive");
                            var fieldMessage = String.Format("ItemIsGSTInclusive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            var failure = new ValidationFailure(fieldName, fieldMessage, docHeader.AcCusInvoiceMID, "Invalid_YN");
                            context.AddFailure(failure);
                        });
                    }

                    //Check document matches
                    if (!String.IsNullOrEmpty(detRow.MatchIsActive))
                    {
                        // Values other than "Y" or "N" fail here. An empty value cannot reach this
                        // point because null was set to "N" above and the outer check skips empty
                        // strings.
                        if (detRow.MatchIsActive != "Y" && detRow.MatchIsActive != "N")
                        {
                            postValidator.RuleFor(r => r).Custom((r, context) =>
                            {
                                var fieldName = context.ParentContext.PropertyChain.BuildPropertyName("MatchIsActive");
                                var fieldMessage = String.Format("MatchIsActive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                                var failure = new ValidationFailure(fieldName, fieldMessage, docHeader.AcCusInvoiceMID, "Invalid_YN");
                                context.AddFailure(failure);
                            });
                        }
                        else
                        {
                            if (detRow.MatchIsActive == "Y")
                            {
                                // The stored procedure returns the remaining quantity for the
                                // matched document line. Its parameters are passed from the
                                // anonymous object by name.
                                List<DocumentStockMatchInfo> docStockMatchInfo = Db.SqlList<DocumentStockMatchInfo>("EXEC dbo.pfGetDocumentStockMatchInfo @MatchType, @MatchDocumentNo, @MatchItemNo" , new
			                                {
                                                MatchType = detRow.MatchType, 
                                                MatchDocumentNo = detRow.MatchDocumentNo, 
                                                MatchItemNo = detRow.MatchItemNo
                                            }
                                    );

                                if (docStockMatchInfo.Count > 0)
                                {
                                    // Only the first returned row is compared. With a balance of 5
                                    // and a line quantity of 8, the line is over-matched and
                                    // fails.
                                    if (docStockMatchInfo[0].ItemBalanceQuantity < detRow.ItemQuantity)
                                    {
                                        postValidator.RuleFor(r => r).Custom((r, context) =>
                                        {
                                            var fieldName = context.ParentContext.PropertyChain.BuildPropertyName("QuantityOvermatched");
                                            var fieldMessage = String.Format("Quantity overmatched. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}; Quantity Available for Matching: {3:n4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, docStockMatchInfo[0].ItemBalanceQuantity);
                                            var failure = new ValidationFailure(fieldName, fieldMessage, docHeader.AcCusInvoiceMID, "QuantityOvermatched");
                                            context.AddFailure(failure);
                                        });
                                    }
                                }
                                else
                                {
                                    // No rows back means the matched document or line was not
                                    // found, which is reported instead of comparing quantities.
                                    postValidator.RuleFor(r => r).Custom((r, context) =>
                                    {
                                        var fieldName = context.ParentContext.PropertyChain.BuildPropertyName("MatchInfoNotFound");
                                        var fieldMessage = String.Format("Match document not exists. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}. Match Document Type: {3}; Match Document Number {4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, detRow.MatchType, detRow.MatchDocumentNo);
                                        var failure = new ValidationFailure(fieldName, fieldMessage, docHeader.AcCusInvoiceMID, "RecordNotExists");
                                        context.AddFailure(failure);
                                    });
                                }
                            }
                        }
                    }

                    // Rules pile up on the same validator, and one is only added when a check
                    // fails. This call therefore returns at the first line with a problem, listing
                    // that line's failures, and later lines are not checked.
                    validateResult = postValidator.Validate(request.CustomerInvoice);

                    if (!validateResult.IsValid)
                    {
                        return ReturnValidationError(validateResult);
                    }


                    // The detail entity is built only for a line that has passed all its checks.
                    var dbDetail = new AcCusInvoiceD();

                    // Each line gets a new GUID string as its key. The invoice number links it to
                    // the header.
                    dbDetail.AcCusInvoiceDID = Guid.NewGuid().ToString();
                    dbDetail.AcCusInvoiceMID = docHeader.AcCusInvoiceMID;
                    dbDetail.ItemNo = detRow.ItemNo;
                    // The display order is the same as the caller's item number.
                    dbDetail.ItemDisplaySeq = detRow.ItemNo;
                    dbDetail.AcCompanyID = primaryCompanyID;
                    dbDetail.AcStockID = detRow.AcStockID;
                    dbDetail.AcStockUOMID = detRow.AcStockUOMID;
                    dbDetail.ItemUnitPrice = detRow.ItemUnitPrice;
                    dbDetail.ItemQuantity = detRow.ItemQuantity;
                    dbDetail.ItemGrossTotal = detRow.ItemGrossTotal;
                    dbDetail.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                    dbDetail.ItemDiscountAmount = detRow.ItemDiscountAmount;
                    dbDetail.ItemTotalPrice = detRow.ItemTotalPrice;
                    // Every line takes the header's currency rate, not a rate of its own.
                    dbDetail.ItemCurrencyRate = docHeader.CurrencyRate;
                    dbDetail.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                    dbDetail.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                    dbDetail.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                    dbDetail.ItemRemark1 = detRow.ItemRemark1;
                    dbDetail.ItemRemark2 = "";
                    dbDetail.AcSalesmanID = dbHeader.AcSalesmanID;
                    dbDetail.AcSalesmanID02 = "";
                    // The match fields are placeholders here. Their final values are assigned
                    // after the accounts are chosen.
                    dbDetail.MatchIsActive = "N";
                    dbDetail.MatchType = "";
                    dbDetail.MatchDocumentNo = "";
                    dbDetail.MatchItemNo = 0;
                    dbDetail.CreateBy = createdBy;
                    dbDetail.CreateDate = DateTime.Now;
                    dbDetail.EditBy = createdBy;
                    dbDetail.EditDate = DateTime.Now;
                    dbDetail.Stamp = 0;
                    dbDetail.AcTaxID = detRow.AcTaxID;
                    dbDetail.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;
                    dbDetail.ItemIsCapitalGoods = "N";
                    dbDetail.ItemGSTPercent = detRow.ItemGSTPercent;
                    dbDetail.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
                    dbDetail.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
                    dbDetail.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
                    dbDetail.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                    dbDetail.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                    dbDetail.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                    dbDetail.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                    dbDetail.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                    dbDetail.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                    dbDetail.ItemGSTAmount = detRow.ItemGSTAmount;
                    dbDetail.ItemLocalGSTAmount = detRow.ItemLocalGSTAmount;
                    dbDetail.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotalWithGST;
                    dbDetail.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotalWithoutGST;
                    dbDetail.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmountWithGST;
                    dbDetail.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmountWithoutGST;
                    dbDetail.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPriceWithGST;
                    dbDetail.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPriceWithoutGST;


                    // A negative quantity is a return and posts to the sales-return account. The
                    // stock's own account wins when set; otherwise the company default is used.
                    // For example, quantity -2 on a stock with no return account uses the
                    // company's sales-return account.
                    if (detRow.ItemQuantity < 0)
                    {
                        if (!String.IsNullOrEmpty(lstAcStock[0].AccountNoSalesReturn))
                        {
                            dbDetail.AccountNoItem = lstAcStock[0].AccountNoSalesReturn;
                        }
                        else
                        {
                            dbDetail.AccountNoItem = lstCompanySystemSetting[0].AccountNoSalesReturn;
                        }
                    }
                    else
                    {
                        // Zero or positive quantities use the stock's sales account, or the
                        // company's sales account when the stock has none.
                        if (!String.IsNullOrEmpty(lstAcStock[0].AccountNoSales))
                        {
                            dbDetail.AccountNoItem = lstAcStock[0].AccountNoSales;
                        }
                        else
                        {
                            dbDetail.AccountNoItem = lstCompanySystemSetting[0].AccountNoSales;
                        }
                    }

                    // The GST account, department and job always come from company settings,
                    // whatever the stock row holds.
                    dbDetail.AccountNoGST = lstCompanySystemSetting[0].AccountNoGSTOutputControl; 
                    dbDetail.AcAccountDepartmentID = lstCompanySystemSetting[0].AcAccountDepartmentID;
                    dbDetail.AcAccountJobID = lstCompanySystemSetting[0].AcAccountJobID;
                    dbDetail.AcTariffID = "";
                    // For a line with blank stock and UOM, the barcode comes from the empty
                    // placeholder row.
                    dbDetail.StockBarcode = lstAcStock[0].StockBarcode;
                    dbDetail.ItemRemark3 = "";

                    // These branches replace the placeholders with the normalized request values,
                    // falling back to "N" or empty when a value is empty.
                    if (!String.IsNullOrEmpty(detRow.MatchIsActive))
                    {
                        dbDetail.MatchIsActive = detRow.MatchIsActive;
                    }
                    else
                    {
                        dbDetail.MatchIsActive = "N";
                    }

                    if (!String.IsNullOrEmpty(detRow.MatchType))
                    {
                        dbDetail.MatchType = detRow.MatchType;
                    }
                    else
                    {
                        dbDetail.MatchType = "";
                    }

                    if (!String.IsNullOrEmpty(detRow.MatchDocumentNo))
                    {
                        dbDetail.MatchDocumentNo = detRow.MatchDocumentNo;
                    }
                    else
                    {
                        dbDetail.MatchDocumentNo = "";
                    }

                    // The match item number is copied as sent, even when matching is not active.
                    dbDetail.MatchItemNo = detRow.MatchItemNo;
                    
                    dbDetails.Add(dbDetail);
                }

                // These defaults replace the header's blank starting values. They stay in place
                // unless a deposit sales order is found below.
                dbHeader.IsDepositTransaction = "N";
                dbHeader.AcCusSalesOrderMID = "";

                // Only the first line matched to a delivery order is used, and the type text must
                // be exactly "Delivery Order".
                var dod = dbDetails.FirstOrDefault(d=> d.MatchIsActive == "Y" && d.MatchType == "Delivery Order");

                if (dod != null)
                {
                    var v1 = dod.MatchDocumentNo;
                    var v2 = dod.MatchItemNo;

                    System.Text.StringBuilder strSql = new System.Text.StringBuilder();
                    // The query follows that delivery order line to the sales order line it was
                    // matched from. It returns a row only when that sales order is a deposit
                    // transaction.
                    strSql.AppendLine(@"SELECT som.IsDepositTransaction
                                           ,som.AcCusSalesOrderMID
                                     FROM AcCusDeliveryOrderM dom
                                        JOIN AcCusDeliveryOrderD dod
                                            ON dod.AcCusDeliveryOrderMID = dom.AcCusDeliveryOrderMID
                                        JOIN AcCusSalesOrderM som
                                            ON som.AcCusSalesOrderMID = dod.MatchDocumentNo
                                        JOIN AcCusSalesOrderD sod
                                            ON sod.AcCusSalesOrderMID = som.AcCusSalesOrderMID
                                                AND sod.AcCusSalesOrderMID = dod.MatchDocumentNo
                                                AND sod.ItemNo = dod.MatchItemNo
                                     WHERE dom.AcCusDeliveryOrderMID = @AcCusDeliveryOrderMID
                                        AND dod.MatchIsActive = 'Y'
                                        AND dod.MatchType = 'Sales Order'
                                        AND dod.ItemNo = @DeliveryOrderItemNo
                                        AND som.IsDepositTransaction = 'Y' ");

                    // An empty result leaves the header with "N" and an empty sales order
                    // reference.
                    List<AcCusSalesOrderM> lstHeader = Db.SqlList<AcCusSalesOrderM>(strSql.ToString(), new { AcCusDeliveryOrderMID = v1, DeliveryOrderItemNo = v2 });

                    if (lstHeader.Count > 0)
                    {
                        dbHeader.IsDepositTransaction = lstHeader[0].IsDepositTransaction;
                        dbHeader.AcCusSalesOrderMID = lstHeader[0].AcCusSalesOrderMID;
                    }
                }

                // This direct sales order check runs after the delivery order one, so when both
                // kinds of match find a deposit order, this one's values win.
                var d1 = dbDetails.FirstOrDefault(d => d.MatchIsActive == "Y" && d.MatchType == "Sales Order");

                if (d1 != null)
                {
                    var v1 = d1.MatchDocumentNo;
                    var v2 = d1.MatchItemNo;

                    System.Text.StringBuilder strSql = new System.Text.StringBuilder();
                    // The query confirms the matched sales order is a deposit transaction and that
                    // the matched item number exists on it.
                    strSql.AppendLine(@"SELECT som.IsDepositTransaction
                                           ,som.AcCusSalesOrderMID
                                     FROM AcCusSalesOrderM som
                                        JOIN AcCusSalesOrderD sod
                                            ON sod.AcCusSalesOrderMID = som.AcCusSalesOrderMID
                                     WHERE som.AcCusSalesOrderMID = @AcCusSalesOrderMID
                                        AND som.IsDepositTransaction = 'Y' 
                                        AND sod.ItemNo = @SalesOrderItemNo ");

                    List<AcCusSalesOrderM> lstHeader = Db.SqlList<AcCusSalesOrderM>(strSql.ToString(), new { AcCusSalesOrderMID = v1, SalesOrderItemNo = v2 });

                    if (lstHeader.Count > 0)
                    {
                        dbHeader.IsDepositTransaction = lstHeader[0].IsDepositTransaction;
                        dbHeader.AcCusSalesOrderMID = lstHeader[0].AcCusSalesOrderMID;
                    }
                }
				
				// The header is saved before its lines inside one transaction. Any exception rolls
				// back both and returns a server error carrying the exception text.
				using (var trans = Db.OpenTransaction())
                {
                    try
                    {
                        //save Hdr
                        Db.Save(dbHeader);

                        foreach (var row in dbDetails)
                        {
                            Db.Save(row);
                        }

                        // The commit happens before posting, so the invoice stays saved even if a
                        // posting step below fails.
                        trans.Commit();
                    }
                    catch (Exception ex)
                    {
                        trans.Rollback();

                        return ApiResponseFactory.ServerError<CreateCustomerInvoiceSimple_GST_SGP_Currency_Response>(
                            "Document failed to save.",
                            new List<ApiErrorDetail>
                            {
                                new ApiErrorDetail
                                        {
                                            Field = "DocumentSaving",
                                            Message = "Document failed to save. Document Number: " + docHeader.AcCusInvoiceMID + ". " + ex.Message,
                                            ErrorCode = "DocumentSaving"
                                        }
                            });
                    }
                }

                // Each step updates this before running, so a failure reports the stage where it
                // stopped.
                string postingStep = "";

                //Start posting
                try
                {
                    #region Post Services

                    #region AcCusInvoicePostingState
                    // The steps run in a fixed order: reset the posting state, then matching,
                    // statement, GST, accounts, member points, stock, auto BOM, and finally the
                    // accounting-sync cleanup.
                    postingStep = "Posting State";

                    IDbCommand cmd2 = Db.CreateCommand();
                    // The procedure is called with the invoice number and the literal mode
                    // 'RESET'.
                    cmd2.CommandText = "EXEC dbo.pfPostCusInvoicePostingState @DocumentNumber, 'RESET'";
                    cmd2.CommandType = CommandType.Text;

                    var postParam1 = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);

                    cmd2.Parameters.Add(postParam1);

                    cmd2.ExecNonQuery();
                    #endregion

                    #region AcCusInvoicePostingMatching
                    postingStep = "Posting Matching";

                    IDbCommand cmd3 = Db.CreateCommand();
                    // Each posting procedure takes only the invoice number as its parameter.
                    cmd3.CommandText = "EXEC dbo.pfPostCusInvoiceMatching @DocumentNumber";
                    cmd3.CommandType = CommandType.Text;

                    var postParam2 = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);

                    cmd3.Parameters.Add(postParam2);

                    cmd3.ExecNonQuery();
                    #endregion

                    #region AcCusInvoicePostingStatement
                    postingStep = "Posting Statement";

                    IDbCommand cmd4 = Db.CreateCommand();
                    cmd4.CommandText = "EXEC dbo.pfPostCusInvoiceToStatement @DocumentNumber";
                    cmd4.CommandType = CommandType.Text;

                    var postParam3 = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);

                    cmd4.Parameters.Add(postParam3);

                    cmd4.ExecNonQuery();
                    #endregion

                    #region AcCusInvoicePostingGST
                    postingStep = "Posting GST";

                    IDbCommand cmd5 = Db.CreateCommand();
                    cmd5.CommandText = "EXEC dbo.pfPostCusInvoiceGST @DocumentNumber";
                    cmd5.CommandType = CommandType.Text;

                    var postParam4 = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);

                    cmd5.Parameters.Add(postParam4);

                    cmd5.ExecNonQuery();
                    #endregion

                    #region AcCusInvoicePostingAccount
                    postingStep = "Posting Account";

                    IDbCommand cmd6 = Db.CreateCommand();
                    cmd6.CommandText = "EXEC dbo.pfPostCusInvoiceAccount @DocumentNumber";
                    cmd6.CommandType = CommandType.Text;

                    var postParam5 = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);

                    cmd6.Parameters.Add(postParam5);

                    cmd6.ExecNonQuery();
                    #endregion

                    #region AcCusInvoicePostingMemberPoint
                    postingStep = "Posting Member Point";

                    IDbCommand cmd7 = Db.CreateCommand();
                    cmd7.CommandText = "EXEC dbo.pfPostCusInvoiceMemberPoint @DocumentNumber";
                    cmd7.CommandType = CommandType.Text;

                    var postParam6 = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);

                    cmd7.Parameters.Add(postParam6);

                    cmd7.ExecNonQuery();
                    #endregion

                    #region AcCusInvoicePostingStock
                    // Stock posting comes after the financial postings, and the auto BOM step
                    // follows it.
                    postingStep = "Posting Stock";

                    IDbCommand cmd8 = Db.CreateCommand();
                    cmd8.CommandText = "EXEC dbo.pfPostCusInvoiceStock @DocumentNumber";
                    cmd8.CommandType = CommandType.Text;

                    var postParam7 = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);

                    cmd8.Parameters.Add(postParam7);

                    cmd8.ExecNonQuery();
                    #endregion

                    #region AcCusInvoicePostingStockAutoBOM
                    postingStep = "Posting Stock AUTO BOM";

                    IDbCommand cmd9 = Db.CreateCommand();
                    cmd9.CommandText = "EXEC dbo.pfPostCusInvoiceStockAutoBOM @DocumentNumber";
                    cmd9.CommandType = CommandType.Text;

                    var postParam8 = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);

                    cmd9.Parameters.Add(postParam8);

                    cmd9.ExecNonQuery();
                    #endregion

                    #region SQLAccSync
                    postingStep = "Posting SQL Accounting Sync";

                    IDbCommand cmd10 = Db.CreateCommand();
                    // This removes any rows for this invoice number from the accounting upload
                    // table.
                    cmd10.CommandText = "DELETE AcSQLAccUploadCusInvoice WHERE DocumentNo = @DocumentNumber";
                    cmd10.CommandType = CommandType.Text;

                    var postParam9 = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);

                    cmd10.Parameters.Add(postParam9);

                    cmd10.ExecNonQuery();
                    #endregion

                    #endregion
                }
                catch (Exception ex)
                {
                    // These steps run outside the save transaction, so steps that completed before
                    // the failure are not undone here. The response names the failing step and
                    // includes the exception message.
                    return ApiResponseFactory.ServerError<CreateCustomerInvoiceSimple_GST_SGP_Currency_Response>(
                        "Document failed to post at [" + postingStep + "].",
                        new List<ApiErrorDetail>
                        {
                            new ApiErrorDetail
                                    {
                                        Field = "DocumentPosting",
                                        Message = "Document failed to post at [" + postingStep + "]. Document Number: " + docHeader.AcCusInvoiceMID + ". " + ex.Message,
                                        ErrorCode = "DocumentPosting"
                                    }
                        });
                }

                //Prepare document to be return after create
                var returnCustomerInvoice = new CustomerInvoiceSimple_GST_SGP_Currency();
                // The response is read back from the database, so it shows the stored header as it
                // stands after posting.
                returnCustomerInvoice.DocumentHeader = Db.Single<AcCusInvoiceMSimple_GST_SGP_Currency>(x => x.AcCusInvoiceMID == docHeader.AcCusInvoiceMID);
                // The lines are returned sorted by item number, whatever order they were saved in.
                returnCustomerInvoice.DocumentDetails = Db.Select<AcCusInvoiceDSimple_GST_SGP_Currency>(o => o.AcCusInvoiceMID == docHeader.AcCusInvoiceMID).OrderBy(p => p.ItemNo).ToList();

                return ApiResponseFactory.Success(new CreateCustomerInvoiceSimple_GST_SGP_Currency_Response()
                {
                    CustomerInvoice = returnCustomerInvoice
                }, "Customer invoice created successfully.");
            }           
        }

        /// <summary>
        /// Each validation failure becomes one error detail, keeping its property name, message and
        /// error code. The summary message defaults to "Validation failed.".
        /// </summary>
        ApiResponse<CreateCustomerInvoiceSimple_GST_SGP_Currency_Response> ReturnValidationError(ValidationResult validateResult, string message = "Validation failed.")
        {
            return ApiResponseFactory.ValidationError<CreateCustomerInvoiceSimple_GST_SGP_Currency_Response>(message,
                validateResult.Errors.Select(x => new ApiErrorDetail
                {
                    Field = x.PropertyName,
                    Message = x.ErrorMessage,
                    ErrorCode = x.ErrorCode
                }).ToList()
            );
        }
    }
}
