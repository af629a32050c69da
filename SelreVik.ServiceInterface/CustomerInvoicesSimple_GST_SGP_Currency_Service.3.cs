/*
 * Creates a customer invoice from a web request. The incoming header and line DTOs are mapped onto
 * row types, checked against the database, turned into one header row and one detail row per line,
 * saved in a single transaction and then run through a fixed chain of posting procedures.
 * Validation happens in two passes: a request-level validator first, then a second validator that
 * gains one custom rule for each lookup problem found, so a single Validate call reports them
 * together and throws. Header totals are sums over the detail lines, and each line's ledger
 * account comes from stock settings with a company fallback. The stored document is read back from
 * the database and returned as the response.
 */
using ServiceStack;
using System.Collections.Generic;
using SelreVik.ServiceModel;
using ServiceStack.OrmLite;
using System.Linq;
using SelreVik.ServiceModel.Types;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every operation in this service needs an authenticated session; Post additionally needs the
    /// add permission named on it.
    /// </summary>
    [Authenticate]
    public class CustomerInvoicesSimple_GST_SGP_Currency_Service : ServiceStack.Service
    {
        private const int PageCount = 20;

        #region POST
        /// <summary>
        /// Steps run strictly in order: validate, build rows, save, post, read back. Problems at
        /// every stage surface as the exception built by ToException from a failed validation
        /// result, so the caller never gets a partial response. A failure during posting still
        /// throws, but by then the saved rows have already been committed.
        /// </summary>
        [RequiredPermission("CustomerInvoice-Transaction.ADD")]
        public object Post(CreateCustomerInvoiceSimple_GST_SGP_Currency request)
        {
            // Sets 10 * 60 = 600 seconds so that the lookups and posting procedures issued on this
            // connection are not cut off at the provider's default timeout.
            Db.SetCommandTimeout(10 * 60);
            // ConvertTo copies values across by matching property names, giving row-shaped header
            // and line objects whose fields feed both the checks and the rows built below.
            var docHeader = request.CustomerInvoice.DocumentHeader.ConvertTo<AcCusInvoiceMSimple_GST_SGP_Currency>();
            var docDetails = request.CustomerInvoice.DocumentDetails.ConvertTo<List<AcCusInvoiceDSimple_GST_SGP_Currency>>();
            // obj and listObj are filled after validation and are only written to the database
            // inside the transaction further down.
            var obj = new AcCusInvoiceM();
            var listObj = new List<AcCusInvoiceD>();

            #region Validation


            // First pass checks the shape of the request itself; it must pass before any database
            // lookup runs.
            var requestValidator = new CustomerInvoiceSimple_GST_SGP_Currency_Add_Validator();
            ValidationResult requestValidationResult = new ValidationResult();
            requestValidationResult = requestValidator.Validate(request.CustomerInvoice);

            if (!requestValidationResult.IsValid)
            {
                throw requestValidationResult.ToException();
            }
            // This validator starts with no rules. Each check below attaches a Custom rule only
            // after it has found a problem, and such a rule always adds its failure when run.
            // IsValid therefore becomes false exactly when at least one check failed.
            var validator = new CustomerInvoiceSimple_GST_SGP_Currency_Validator();


            var docCmd2 = Db.CreateCommand();
            docCmd2.CommandText = "SELECT 1 As Record FROM AcCusInvoiceM WHERE AcCusInvoiceMID = @AcCusInvoiceMID";
            docCmd2.CommandType = System.Data.CommandType.Text;
            var docParam2 = Db.CreateParam("AcCusInvoiceMID", docHeader.AcCusInvoiceMID, typeof(string));
            docCmd2.Parameters.Add(docParam2);
            // ExecuteScalar returns null when the query yields no row. Here a non-null result
            // means the invoice number is already in use, the reverse of the existence checks that
            // follow.
            var docResult2 = docCmd2.ExecuteScalar();
            if (docResult2 != null)
            {
                validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            // Failures are reported under the property name "IsExists" with the
                            // invoice number as the attempted value; the error code
                            // ("RecordExists" here, "RecordNotExists" below) is what tells the two
                            // cases apart.
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            string errorMessage = string.Format("Record already exists. Invoice Number: {0}", docHeader.AcCusInvoiceMID);
                            var content = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusInvoiceMID, "RecordExists");
                            context.AddFailure(content);
                        });
            }

            var docCmd3 = Db.CreateCommand();
            docCmd3.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            docCmd3.CommandType = System.Data.CommandType.Text;
            var docParam3 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            docCmd3.Parameters.Add(docParam3);
            var docResult3 = docCmd3.ExecuteScalar();
            // The location must exist, because its company is read from the same table further
            // down and drives every settings and stock lookup.
            if (docResult3 == null)
            {
                validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            string errorMessage = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                            var content = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusInvoiceMID, "RecordNotExists");
                            context.AddFailure(content);
                        });
            }



            var docCmd8 = Db.CreateCommand();
            docCmd8.CommandText = "SELECT 1 As Record FROM AcCurrency WHERE AcCurrencyID = @AcCurrencyID";
            docCmd8.CommandType = System.Data.CommandType.Text;
            var docParam8 = Db.CreateParam("AcCurrencyID", docHeader.AcCurrencyID, typeof(string));
            docCmd8.Parameters.Add(docParam8);
            var docResult8 = docCmd8.ExecuteScalar();
            if (docResult8 == null)
            {
                validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            string errorMessage = string.Format("Currency not exists. Currency ID: {0}", docHeader.AcCurrencyID);
                            var content = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusInvoiceMID, "RecordNotExists");
                            context.AddFailure(content);
                        });
            }

            var docCmd10 = Db.CreateCommand();
            docCmd10.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            docCmd10.CommandType = System.Data.CommandType.Text;
            var docParam10 = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, typeof(string));
            docCmd10.Parameters.Add(docParam10);
            var docResult10 = docCmd10.ExecuteScalar();
            // Passing this check also guarantees that the customer query further down returns a
            // row, so customerList[0] is safe to read there.
            if (docResult10 == null)
            {
                validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            string errorMessage = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                            var content = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusInvoiceMID, "RecordNotExists");
                            context.AddFailure(content);
                        });
            }

            // The salesman is optional. Only null counts as not supplied and falls back to the
            // customer's default salesman; an empty string is looked up like any other ID and
            // fails if no such row exists.
            bool isInputSalesmanID = false;
            if (docHeader.AcSalesmanID == null)
            {
                isInputSalesmanID = false;
            }
            else
            {
                isInputSalesmanID = true;

                var docCmd4 = Db.CreateCommand();
                docCmd4.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                docCmd4.CommandType = System.Data.CommandType.Text;
                var docParam4 = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID, typeof(string));
                docCmd4.Parameters.Add(docParam4);
                var docResult4 = docCmd4.ExecuteScalar();
                if (docResult4 == null)
                {
                    validator.RuleFor(r => r)
                            .Custom((r, context) =>
                            {
                                string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                string errorMessage = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                                var content = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusInvoiceMID, "RecordNotExists");
                                context.AddFailure(content);
                            });
                }
            }

            // Null and any other value, including lower-case "y", fail this check because the
            // comparison is exact against "Y" and "N".
            if ((docHeader.IsEnableGST != "Y") && (docHeader.IsEnableGST != "N"))
            {
                validator.RuleFor(r => r)
                             .Custom((r, context) =>
                             {
                                 string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsEnableGST");
                                 string errorMessage = string.Format("IsEnableGST value provided must be Y/N. Invoice Number: {0}", docHeader.AcCusInvoiceMID);
                                 var content = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusInvoiceMID, "Invalid_YN");
                                 context.AddFailure(content);
                             });
            }

            // Runs every rule attached so far in one call, so several missing references are
            // reported together rather than one at a time.
            requestValidationResult = validator.Validate(request.CustomerInvoice);

            if (!requestValidationResult.IsValid)
            {
                throw requestValidationResult.ToException();
            }
            #endregion


            // Resolves the company that owns the location; the header, every line and the settings
            // and stock queries all use this company ID.
            var param54 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, System.Data.DbType.String);
            var locationInfoQuery = "SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID";

            var locationInfo = Db.Scalar<string>(locationInfoQuery, new[] { param54 });


            var tranBy = "WEB API";
            var cmpParam = Db.CreateParam("AcCompanyID", locationInfo, null, System.Data.DbType.String);

            List<AcCompanySystemSetting> companyList = null;

            // companyList[0] is read below without a count check, so this relies on the company
            // having a settings row. With none, the indexer throws ArgumentOutOfRangeException
            // before anything is saved.
            companyList = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { cmpParam });

            var cusParam = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, null, System.Data.DbType.String);


            List<AcCustomer> customerList = null;

            // Supplies the customer's term and default salesman; the customer's currency is read
            // but the header takes its currency from the request.
            customerList = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new[] { cusParam });

            // Department, job and control accounts come from the company settings, not from the
            // request.
            obj.AcAccountDepartmentID = companyList[0].AcAccountDepartmentID;
            obj.AcAccountJobID = companyList[0].AcAccountJobID;
            obj.AcCompanyID = locationInfo;
            obj.AccountNoDiscount = companyList[0].AccountNoSalesDiscount;
            obj.AccountNoTax = companyList[0].AccountNoSalesTax;
            obj.AccountNoTrade = companyList[0].AccountNoTradeDebtorControl;
            obj.AcCountryID = "";
            obj.AcCurrencyID = docHeader.AcCurrencyID;
            obj.AcCusInvoiceMID = docHeader.AcCusInvoiceMID;
            obj.AcCustomerID = docHeader.AcCustomerID;
            obj.AcLocationID = docHeader.AcLocationID;
            if (isInputSalesmanID)
            {
                obj.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                // The customer's default salesman is used only when the request left the salesman
                // null.
                obj.AcSalesmanID = customerList[0].AcSalesmanID;
            }
            obj.AcTermID = customerList[0].AcTermID;
            obj.CreateBy = tranBy;
            obj.CreateDate = System.DateTime.Now;
            obj.CurrencyRate = docHeader.CurrencyRate;
            // Header totals are sums over all request lines. For example, lines with
            // ItemTotalPrice 100 and 50 and ItemGSTAmount 9 and 4.5 give DocumentItemTotalPrice
            // 150 and DocumentNetAmount 163.5. A cent balance of -0.05 then gives a final amount
            // of 163.45.
            obj.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            obj.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            obj.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            obj.DocumentNetAmount = obj.DocumentItemTotalPrice + docDetails.Sum(item => item.ItemGSTAmount);
            obj.DocumentCentBalance = docHeader.DocumentCentBalance;
            obj.DocumentFinalAmount = obj.DocumentNetAmount + obj.DocumentCentBalance;
            // .Date drops the time part, so the tax lookup below compares effective dates against
            // midnight of the document date.
            obj.DocumentDate = docHeader.DocumentDate.Date;
            obj.DocumentDiscountAmount = 0;
            obj.DocumentDiscountType = "";
            obj.DocumentItemDiscountAmountWithGST = docDetails.Sum(item => item.ItemDiscountAmountWithGST);
            obj.DocumentItemDiscountAmountWithoutGST = docDetails.Sum(item => item.ItemDiscountAmountWithoutGST);
            obj.DocumentItemGrossTotalWithGST = docDetails.Sum(item => item.ItemGrossTotalWithGST);
            obj.DocumentItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemGrossTotalWithoutGST);
            obj.DocumentItemGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
            obj.DocumentItemLocalGSTAmount = docDetails.Sum(item => item.ItemLocalGSTAmount);
            obj.DocumentItemTotalPriceWithGST = docDetails.Sum(item => item.ItemTotalPriceWithGST);
            obj.DocumentItemTotalPriceWithoutGST = docDetails.Sum(item => item.ItemTotalPriceWithoutGST);
            obj.DocumentLocalItemDiscountTotalWithGST = docDetails.Sum(item => item.ItemLocalDiscountAmountWithGST);
            obj.DocumentLocalItemDiscountTotalWithoutGST = docDetails.Sum(item => item.ItemLocalDiscountAmountWithoutGST);
            obj.DocumentLocalItemGrossTotal = docDetails.Sum(item => item.ItemLocalGrossTotal);
            obj.DocumentLocalItemGrossTotalWithGST = docDetails.Sum(item => item.ItemLocalGrossTotalWithGST);
            obj.DocumentLocalItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemLocalGrossTotalWithoutGST);
            obj.DocumentLocalItemTotalPrice = docDetails.Sum(item => item.ItemLocalTotalPrice);
            // The local net amount is computed from the local line figures directly, not by
            // converting the foreign net amount with the currency rate.
            obj.DocumentLocalNetAmount = docDetails.Sum(item => item.ItemLocalTotalPrice) + docDetails.Sum(item => item.ItemLocalGSTAmount);
            // Only the cent balance is converted here, rounded to 2 places with midpoints away
            // from zero. For example, 0.05 * 1.35 = 0.0675 becomes 0.07, and -0.0675 becomes
            // -0.07.
            obj.DocumentLocalCentBalance = System.Math.Round((docHeader.DocumentCentBalance * docHeader.CurrencyRate), 2, System.MidpointRounding.AwayFromZero);
            obj.DocumentLocalDiscountAmount = 0;
            obj.DocumentLocalFinalAmount = obj.DocumentLocalNetAmount + obj.DocumentLocalCentBalance;
            obj.DocumentNote = "";
            obj.DocumentRemark = docHeader.DocumentRemark;
            obj.DocumentYourReference = docHeader.DocumentYourReference;
            obj.EditBy = tranBy;
            obj.EditDate = System.DateTime.Now;
            obj.ExportDeclarationNumber = "";
            obj.ExtraRemark1 = docHeader.ExtraRemark1;
            obj.ExtraRemark2 = docHeader.ExtraRemark2;
            obj.ExtraRemark3 = docHeader.ExtraRemark3;
            obj.ExtraRemark4 = docHeader.ExtraRemark4;
            // Flags not offered by this request type are fixed: the document is active, SLT and
            // SVT are off and cent rounding is on.
            obj.IsCancel = "N";
            obj.IsEnableGST = docHeader.IsEnableGST;
            obj.IsEnableSLT = "N";
            obj.IsEnableSVT = "N";
            obj.IsRoundCent = "Y";
            obj.RefDocumentNo = docHeader.RefDocumentNo;
            obj.ShipToAddress1 = docHeader.ShipToAddress1;
            obj.ShipToAddress2 = docHeader.ShipToAddress2;
            obj.ShipToAddress3 = docHeader.ShipToAddress3;
            obj.ShipToAddress4 = docHeader.ShipToAddress4;
            obj.ShipToAttention = docHeader.ShipToAttention;
            obj.ShipToContact1 = docHeader.ShipToContact1;
            obj.ShipToContact2 = docHeader.ShipToContact2;
            obj.ShipToFax = docHeader.ShipToFax;
            obj.ShipToPhone1 = docHeader.ShipToPhone1;
            obj.ShipToPhone2 = docHeader.ShipToPhone2;
            obj.ShipToRemark = docHeader.ShipToRemark;
            obj.ShipToShipVia = docHeader.ShipToShipVia;
            obj.SSTExemptionCertNumber = "";
            obj.Stamp = 0;
            obj.SubCompanyActionBy = "";
            obj.SubCompanyIsImport = "N";
            obj.SubCompanyActionDate = System.DateTime.Today;
            obj.IsDepositTransaction = "";
            obj.AcCusSalesOrderMID = "";

            // Each line is checked, then validated, then turned into a detail row. A bad line
            // throws before any later line is examined.
            foreach (var detRow in docDetails)
            {
                // Null match fields are defaulted here, so the IsNullOrEmpty tests later in the
                // loop only see an empty string when the caller sent one explicitly.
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



                var stockParam = Db.CreateParam("AcStockID", detRow.AcStockID, null, System.Data.DbType.String);
                var stockParam2 = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, System.Data.DbType.String);

                List<Acvw_AcStockCompany> stockCompanyList = new List<Acvw_AcStockCompany>();

                // A line with both stock ID and UOM ID set to empty strings is a non-stock line.
                // It gets a blank placeholder, whose null account fields make the account choice
                // below fall back to the company settings. A null ID does not count as empty here
                // and goes to the query instead.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany stockObj = new Acvw_AcStockCompany();
                    stockCompanyList.Add(stockObj);
                }
                else
                {
                    // The stock and UOM must both be set up for the resolved company; an empty
                    // result is reported just below.
                    stockCompanyList = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { cmpParam, stockParam, stockParam2 });
                }


                if (stockCompanyList.Count == 0)
                {
                    validator.RuleFor(r => r)
                            .Custom((r, context) =>
                            {
                                string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                string errorMessage = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                                var content = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusInvoiceMID, "RecordNotExists");
                                context.AddFailure(content);
                            });
                }



                // The tax code is optional per line; when it is given, a rate must be in force on
                // the document date.
                if (!string.IsNullOrEmpty(detRow.AcTaxID))
                {
                    var taxParam = Db.CreateParam("AcTaxID", detRow.AcTaxID, null, System.Data.DbType.String);
                    var taxParam2 = Db.CreateParam("DocumentDate", obj.DocumentDate, null, System.Data.DbType.DateTime);
                    // The country is fixed to "SGP", so only tax codes belonging to that country's
                    // system tax match.
                    var taxParam3 = Db.CreateParam("AcCountryID", "SGP", null, System.Data.DbType.String);

                    // Both effective bounds are inclusive; a rate whose period ends on the
                    // document date still matches.
                    List<AcTaxEffectiveAs> taxeffecList = Db.SqlList<AcTaxEffectiveAs>("SELECT a.AcTaxID, a.TaxPercent FROM AcTaxEffectiveAs a JOIN AcTax t ON t.AcTaxID = a.AcTaxID JOIN AcSystemTax s ON s.AcSystemTaxID = t.AcSystemTaxID WHERE a.AcTaxID = @AcTaxID AND a.EffectiveFrom <= @DocumentDate AND a.EffectiveTo >= @DocumentDate AND s.AcCountryID = @AcCountryID ", new[] { taxParam, taxParam2, taxParam3 });




                    if (taxeffecList.Count == 0)
                    {
                        validator.RuleFor(r => r)
                                .Custom((r, context) =>
                                {
                                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                    string errorMessage = string.Format("Tax Code not exists as at document date {0}. Tax Code: {1}", docHeader.DocumentDate.ToString("yyyy/MM/dd"), detRow.AcTaxID);
                                    var content = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusInvoiceMID, "RecordNotExists");
                                    context.AddFailure(content);
                                });
                    }
                }

                // As with the header flag, null or any value other than exact "Y" or "N" fails.
                if ((detRow.ItemIsGSTInclusive != "Y") && (detRow.ItemIsGSTInclusive != "N"))
                {
                    validator.RuleFor(r => r)
                                 .Custom((r, context) =>
                                 {
                                     string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("ItemIsGSTInclusive");
                                     string errorMessage = string.Format("ItemIsGSTInclusive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                                     var content = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusInvoiceMID, "Invalid_YN");
                                     context.AddFailure(content);
                                 });
                }

                // After the null default above, this test is false only when the caller sent an
                // empty string, which skips the match checks entirely.
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    if ((detRow.MatchIsActive != "Y") && (detRow.MatchIsActive != "N"))
                    {
                        validator.RuleFor(r => r)
                                .Custom((r, context) =>
                                {
                                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("MatchIsActive");
                                    string errorMessage = string.Format("MatchIsActive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                                    var content = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusInvoiceMID, "Invalid_YN");
                                    context.AddFailure(content);
                                });
                    }
                    else if (detRow.MatchIsActive == "Y")
                    {
                        // The procedure returns the matched document's line details; only the
                        // first row's balance quantity is used.
                        List<DocumentStockMatchInfo> docStockMatchInfo = Db.SqlList<DocumentStockMatchInfo>("EXEC dbo.pfGetDocumentStockMatchInfo @MatchType, @MatchDocumentNo, @MatchItemNo", new { MatchType = detRow.MatchType, MatchDocumentNo = detRow.MatchDocumentNo, MatchItemNo = detRow.MatchItemNo });

                        if (docStockMatchInfo.Count > 0)
                        {
                            // Example: a balance of 5.0000 against an ItemQuantity of 8.0000 is
                            // overmatched and fails, while an ItemQuantity of 5 passes. A negative
                            // quantity always passes this comparison.
                            if (docStockMatchInfo[0].ItemBalanceQuantity < detRow.ItemQuantity)
                            {
                                validator.RuleFor(r => r)
                                             .Custom((r, context) =>
                                             {
                                                 string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("QuantityOvermatched");
                                                 string errorMessage = string.Format("Quantity overmatched. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}; Quantity Available for Matching: {3:n4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, docStockMatchInfo[0].ItemBalanceQuantity);
                                                 var content = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusInvoiceMID, "QuantityOvermatched");
                                                 context.AddFailure(content);
                                             });
                            }
                        }
                        else
                        {
                            validator.RuleFor(r => r)
                                        .Custom((r, context) =>
                                        {
                                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("MatchInfoNotFound");
                                            // Reached when the match document, line number or type
                                            // yields no row from the procedure.
                                            string errorMessage = string.Format("Match document not exists. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}. Match Document Type: {3}; Match Document Number {4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, detRow.MatchType, detRow.MatchDocumentNo);
                                            var content = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusInvoiceMID, "RecordNotExists");
                                            context.AddFailure(content);
                                        });
                        }
                    }
                }

                // Any rule attached so far always fails and throws here, so reaching a later line
                // means no rules were left from earlier passes. Each pass therefore reports only
                // the current line's problems.
                requestValidationResult = validator.Validate(request.CustomerInvoice);

                if (!requestValidationResult.IsValid)
                {
                    throw requestValidationResult.ToException();
                }

                AcCusInvoiceD obj1 = new AcCusInvoiceD();

                // Each line gets a fresh GUID string as its key. ItemNo from the request serves as
                // both the line number and the display sequence.
                obj1.AcCusInvoiceDID = System.Guid.NewGuid().ToString();
                obj1.AcCusInvoiceMID = docHeader.AcCusInvoiceMID;
                obj1.ItemNo = detRow.ItemNo;
                obj1.ItemDisplaySeq = detRow.ItemNo;
                obj1.AcCompanyID = locationInfo;
                obj1.AcStockID = detRow.AcStockID;
                obj1.AcStockUOMID = detRow.AcStockUOMID;
                obj1.ItemUnitPrice = detRow.ItemUnitPrice;
                obj1.ItemQuantity = detRow.ItemQuantity;
                obj1.ItemGrossTotal = detRow.ItemGrossTotal;
                obj1.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                obj1.ItemDiscountAmount = detRow.ItemDiscountAmount;
                obj1.ItemTotalPrice = detRow.ItemTotalPrice;
                // The line's currency rate is always the header's rate; no per-line rate is read
                // from the request.
                obj1.ItemCurrencyRate = docHeader.CurrencyRate;
                obj1.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                obj1.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                obj1.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                obj1.ItemRemark1 = detRow.ItemRemark1;
                obj1.ItemRemark2 = "";
                // Lines take the salesman resolved for the header, whether it came from the
                // request or from the customer default.
                obj1.AcSalesmanID = obj.AcSalesmanID;
                obj1.AcSalesmanID02 = "";
                // These match values are placeholders; they are replaced further down from the
                // request line.
                obj1.MatchIsActive = "N";
                obj1.MatchType = "";
                obj1.MatchDocumentNo = "";
                obj1.MatchItemNo = 0;
                obj1.CreateBy = tranBy;
                obj1.CreateDate = System.DateTime.Now;
                obj1.EditBy = tranBy;
                obj1.EditDate = System.DateTime.Now;
                obj1.Stamp = 0;
                obj1.AcTaxID = detRow.AcTaxID;
                obj1.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;
                obj1.ItemIsCapitalGoods = "N";
                obj1.ItemGSTPercent = detRow.ItemGSTPercent;
                obj1.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
                obj1.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
                obj1.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
                obj1.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                obj1.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                obj1.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                obj1.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                obj1.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                obj1.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                obj1.ItemGSTAmount = detRow.ItemGSTAmount;
                obj1.ItemLocalGSTAmount = detRow.ItemLocalGSTAmount;
                obj1.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotalWithGST;
                obj1.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotalWithoutGST;
                obj1.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmountWithGST;
                obj1.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmountWithoutGST;
                obj1.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPriceWithGST;
                obj1.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPriceWithoutGST;


                // Negative quantities post to the sales return account and all others to the sales
                // account. In both cases a non-empty stock-level account wins over the company
                // default. For example, a line of -2 with no stock return account posts to the
                // company's AccountNoSalesReturn.
                if (detRow.ItemQuantity < 0)
                {

                    if (!string.IsNullOrEmpty(stockCompanyList[0].AccountNoSalesReturn))
                    {
                        obj1.AccountNoItem = stockCompanyList[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        obj1.AccountNoItem = companyList[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(stockCompanyList[0].AccountNoSales))
                    {
                        obj1.AccountNoItem = stockCompanyList[0].AccountNoSales;
                    }
                    else
                    {
                        obj1.AccountNoItem = companyList[0].AccountNoSales;
                    }
                }


                // The GST account, department and job are always the company settings, regardless
                // of the stock item.
                obj1.AccountNoGST = companyList[0].AccountNoGSTOutputControl;
                obj1.AcAccountDepartmentID = companyList[0].AcAccountDepartmentID;
                obj1.AcAccountJobID = companyList[0].AcAccountJobID;
                obj1.AcTariffID = "";
                // For non-stock lines this copies the placeholder's barcode, which is null.
                obj1.StockBarcode = stockCompanyList[0].StockBarcode;
                obj1.ItemRemark3 = "";
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    obj1.MatchIsActive = detRow.MatchIsActive;
                }
                else
                {
                    obj1.MatchIsActive = "N";
                }

                if (!string.IsNullOrEmpty(detRow.MatchType))
                {
                    obj1.MatchType = detRow.MatchType;
                }
                else
                {
                    obj1.MatchType = "";
                }


                if (!string.IsNullOrEmpty(detRow.MatchDocumentNo))
                {
                    obj1.MatchDocumentNo = detRow.MatchDocumentNo;
                }
                else
                {
                    obj1.MatchDocumentNo = "";
                }


                obj1.MatchItemNo = detRow.MatchItemNo;

                listObj.Add(obj1);
            }

            // The header and all lines are saved together, so a failure on any line leaves none of
            // them stored.
            using (var transaction = Db.OpenTransaction())
            {
                try
                {
                    // OrmLite Save inserts or updates the row by its primary key; the header is
                    // written before its lines.
                    Db.Save<AcCusInvoiceM>(obj);
                    foreach (var detObj in listObj)
                    {
                        Db.Save<AcCusInvoiceD>(detObj);
                    }
                    transaction.Commit();
                }
                catch (System.Exception ex)
                {
                    // After the rollback, the database error is turned into a validation failure
                    // so the caller sees the same error shape as for bad input.
                    transaction.Rollback();
                    validator.RuleFor(r => r)
                               .Custom((r, context) =>
                               {
                                   string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                                   // The message is the document number, two line breaks, and then
                                   // the database error text.
                                   string errorMessage = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusInvoiceMID, System.Environment.NewLine, ex.Message);
                                   var content = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusInvoiceMID, "DocumentSaving");
                                   context.AddFailure(content);
                               });

                    // The rule just attached always fails, so this always throws and execution
                    // never continues to posting after a failed save.
                    requestValidationResult = validator.Validate(request.CustomerInvoice);

                    if (!requestValidationResult.IsValid)
                    {
                        throw requestValidationResult.ToException();
                    }
                }

                // Holds the name of the step currently running, so that the catch can report where
                // posting stopped.
                string strPostingSteps = "";
                try
                {

                    // The procedures run in a fixed order by name: posting state reset, matching,
                    // statement, GST, account, member point, stock and stock auto BOM, followed by
                    // a delete from the sync table. Each one receives the invoice number as its
                    // only argument.
                    strPostingSteps = "Posting State";
                    var docCmd = Db.CreateCommand();
                    docCmd.CommandText = "EXEC dbo.pfPostCusInvoicePostingState @DocumentNumber, 'RESET'";
                    docCmd.CommandType = System.Data.CommandType.Text;
                    var docParam = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);
                    docCmd.Parameters.Add(docParam);

                    docCmd.ExecNonQuery();


                    strPostingSteps = "Posting Matching";
                    var postCmd2 = Db.CreateCommand();
                    postCmd2.CommandText = "EXEC dbo.pfPostCusInvoiceMatching @DocumentNumber";
                    postCmd2.CommandType = System.Data.CommandType.Text;
                    var postParam2 = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);
                    postCmd2.Parameters.Add(postParam2);
                    postCmd2.ExecNonQuery();

                    strPostingSteps = "Posting Statement";
                    var postCmd3 = Db.CreateCommand();
                    postCmd3.CommandText = "EXEC dbo.pfPostCusInvoiceToStatement @DocumentNumber";
                    postCmd3.CommandType = System.Data.CommandType.Text;
                    var postParam3 = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);
                    postCmd3.Parameters.Add(postParam3);
                    postCmd3.ExecNonQuery();

                    strPostingSteps = "Posting GST";
                    var docCmd5 = Db.CreateCommand();
                    docCmd5.CommandText = "EXEC dbo.pfPostCusInvoiceGST @DocumentNumber";
                    docCmd5.CommandType = System.Data.CommandType.Text;
                    var docParam5 = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);
                    docCmd5.Parameters.Add(docParam5);
                    docCmd5.ExecNonQuery();


                    strPostingSteps = "Posting Account";
                    var docCmd6 = Db.CreateCommand();
                    docCmd6.CommandText = "EXEC dbo.pfPostCusInvoiceAccount @DocumentNumber";
                    docCmd6.CommandType = System.Data.CommandType.Text;
                    var docParam6 = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);
                    docCmd6.Parameters.Add(docParam6);
                    docCmd6.ExecNonQuery();

                    strPostingSteps = "Posting Member Point";
                    var docCmd7 = Db.CreateCommand();
                    docCmd7.CommandText = "EXEC dbo.pfPostCusInvoiceMemberPoint @DocumentNumber";
                    docCmd7.CommandType = System.Data.CommandType.Text;
                    var docParam7 = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);
                    docCmd7.Parameters.Add(docParam7);
                    docCmd7.ExecNonQuery();

                    strPostingSteps = "Posting Stock";
                    var postCmd8 = Db.CreateCommand();
                    postCmd8.CommandText = "EXEC dbo.pfPostCusInvoiceStock @DocumentNumber";
                    postCmd8.CommandType = System.Data.CommandType.Text;
                    var postParam8 = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);
                    postCmd8.Parameters.Add(postParam8);
                    postCmd8.ExecNonQuery();

                    strPostingSteps = "Posting Stock AUTO BOM";
                    var docCmd9 = Db.CreateCommand();
                    docCmd9.CommandText = "EXEC dbo.pfPostCusInvoiceStockAutoBOM @DocumentNumber";
                    docCmd9.CommandType = System.Data.CommandType.Text;
                    var docParam9 = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);
                    docCmd9.Parameters.Add(docParam9);
                    docCmd9.ExecNonQuery();

                    strPostingSteps = "Posting SQL Accounting Sync";
                    var postCmd10 = Db.CreateCommand();
                    // Removes any existing rows for this document number from
                    // AcSQLAccUploadCusInvoice; it is the last posting step.
                    postCmd10.CommandText = "DELETE AcSQLAccUploadCusInvoice WHERE DocumentNo = @DocumentNumber";
                    postCmd10.CommandType = System.Data.CommandType.Text;
                    var postParam10 = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);
                    postCmd10.Parameters.Add(postParam10);
                    postCmd10.ExecNonQuery();
                }
                catch (System.Exception ex)
                {
                    // No rollback is issued here. The header and lines were committed before these
                    // steps began, so they remain stored while the caller receives the failing
                    // step's name.
                    validator.RuleFor(r => r)
                            .Custom((r, context) =>
                            {
                                string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                                // Example message: "Document failed to post at [Posting GST].
                                // Document Number: ", followed by the number, two line breaks and
                                // the database error text.
                                string errorMessage = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusInvoiceMID, System.Environment.NewLine, ex.Message);
                                var content = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusInvoiceMID, "DocumentPosting");
                                context.AddFailure(content);
                            });

                    // As with the save failure, the attached rule always fails, so this always
                    // throws.
                    requestValidationResult = validator.Validate(request.CustomerInvoice);

                    if (!requestValidationResult.IsValid)
                    {
                        throw requestValidationResult.ToException();
                    }
                }

            }
            // The response is read back from the database, so it shows the stored values rather
            // than the request values.
            var response = new CustomerInvoiceSimple_GST_SGP_Currency();

            response.DocumentHeader = Db.Single<AcCusInvoiceMSimple_GST_SGP_Currency>(x => x.AcCusInvoiceMID == docHeader.AcCusInvoiceMID);
            // Lines are sorted by ItemNo in memory after the query, giving a stable order
            // independent of how the rows were stored.
            response.DocumentDetails = Db.Select<AcCusInvoiceDSimple_GST_SGP_Currency>(o => o.AcCusInvoiceMID == docHeader.AcCusInvoiceMID).OrderBy(p => p.ItemNo).ToList();

            return new CreateCustomerInvoiceSimple_GST_SGP_Currency_Response() { CustomerInvoice = response };
        }
        #endregion
    }
}
