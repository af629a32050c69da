/*
 * Handles three authenticated service operations on foreign-currency customer sales orders:
 * create, cancel and re-create. Each handler checks references with one-row SQL lookups. Every
 * lookup that fails adds a custom rule to a FluentValidation validator, and a later Validate call
 * turns all collected failures into one exception. Create and re-create build rows the same way:
 * header defaults come from the company settings of the location's company and from the customer
 * record, line accounts come from the stock view or the company settings, and a stored procedure
 * supplies tax data for each line. The rows are saved through OrmLite inside a transaction, a
 * stored procedure posts them, and the order is read back from the database as the response. The
 * private helpers add department and account-number rules to the same validator instance that the
 * calling handler runs afterwards.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Data.Odbc;
using System.IO;
using System.Text;
using System.Data.OleDb;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.InteropServices;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.OrmLite.Dapper;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using SmartAccLibrary;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Handles create, cancel and re-create of foreign-currency customer sales orders. Database
    /// lookups add FluentValidation rules on the fly, so every rejection, including save and
    /// posting errors, reaches the client as a validation failure with an ErrorCode.
    /// </summary>
    [Authenticate]
    public class CustomerSalesOrdersSimple_Currency_Service : Service
    {
        const int PageCount = 20;

        /// <summary>
        /// Create validates the request and every reference, then fills defaults from the company,
        /// customer and stock records. It saves the header and lines in one transaction, posts the
        /// order and returns it as stored.
        /// </summary>
        [RequiredPermission("CustomerSalesOrder-Transaction.ADD")]
        public object Post(CreateCustomerSalesOrderSimple_Currency request)
        {
            // ConvertTo maps the request's header and lines onto the simple currency types by
            // matching property names. From here on the handler reads docHeader and docDetails,
            // while the private helpers read request.CustomerSalesOrder directly.
            AcCusSalesOrderMSimple_Currency docHeader = request.CustomerSalesOrder.DocumentHeader.ConvertTo<AcCusSalesOrderMSimple_Currency>();
            List<AcCusSalesOrderDSimple_Currency> docDetails = request.CustomerSalesOrder.DocumentDetails.ConvertTo<List<AcCusSalesOrderDSimple_Currency>>();

            // The saved entity types are separate from the request types. docAddHeader and
            // docAddDetails gather every value that is written, including the defaults filled in
            // from company, customer and stock data below. Nothing is written to the database
            // until both are complete.
            AcCusSalesOrderM docAddHeader = new AcCusSalesOrderM();
            List<AcCusSalesOrderD> docAddDetails = new List<AcCusSalesOrderD>();

            // Two validators take part. This one checks the request as it arrived. The second one,
            // created below, starts from its own class and collects the rules that each database
            // lookup adds at run time.
            CustomerSalesOrderSimple_Currency_Add_Validator headerValidator = new CustomerSalesOrderSimple_Currency_Add_Validator();
            ValidationResult headerValidationResult = new ValidationResult();

            // The request-shape rules run first, before any database lookup is made.
            headerValidationResult = headerValidator.Validate(request.CustomerSalesOrder);
            // ToException wraps the failures in a validation exception. The handler does not catch
            // it, so no lookup or write happens after a shape failure.
            if (!headerValidationResult.IsValid) { throw headerValidationResult.ToException(); }

            // This single instance receives every rule the lookups add in this handler, including
            // the rules added by the helpers, which take it by reference. A rule stays on it once
            // added, so every later Validate call on this instance reports that rule again.
            CustomerSalesOrderSimple_Currency_Validator validator = new CustomerSalesOrderSimple_Currency_Validator();

            // For a create, the order number must not exist yet; the re-create handler requires
            // the opposite.
            using (IDbCommand cmdCheckExists = Db.CreateCommand())
            {
                // The query returns 1 for a match. ExecuteScalar gives null when the query returns
                // no row, and that null is what dbExists is tested against.
                cmdCheckExists.CommandText = @"SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
                cmdCheckExists.CommandType = CommandType.Text;
                IDbDataParameter paramAcCusSalesOrderMID = Db.CreateParam("AcCusSalesOrderMID", docHeader.AcCusSalesOrderMID);
                cmdCheckExists.Parameters.Add(paramAcCusSalesOrderMID);
                object dbExists = cmdCheckExists.ExecuteScalar();
                if (dbExists != null)
                {
                    // RuleFor(r => r).Custom attaches the rule to the whole order object. The
                    // lambda does not read r and has no condition, so once it is registered it
                    // adds its failure on every Validate call.
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        // The property name combines the parent context's property chain with a
                        // fixed tag such as IsExists. The failure therefore names the kind of
                        // check instead of a request field.
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string propertyError = string.Format("Record already exists. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                        // The attempted value is the order number, so each failure carries the
                        // document it belongs to. ErrorCode lets a client tell a duplicate order
                        // apart from a missing reference.
                        ValidationFailure validationFailure = new ValidationFailure(propertyName, propertyError, docHeader.AcCusSalesOrderMID) { ErrorCode = "RecordExists" };
                        context.AddFailure(validationFailure);
                    });
                }
            }

            using (IDbCommand cmdCheckExists = Db.CreateCommand())
            {
                cmdCheckExists.CommandText = @"SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
                cmdCheckExists.CommandType = CommandType.Text;
                IDbDataParameter paramAcLocationIDCheck = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
                cmdCheckExists.Parameters.Add(paramAcLocationIDCheck);
                object dbExists = cmdCheckExists.ExecuteScalar();
                // A missing location has effects beyond this message. The company ID used by the
                // settings query, the stock lookups and the tax procedure is read from this
                // location further down.
                if (dbExists == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string propertyError = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                        ValidationFailure validationFailure = new ValidationFailure(propertyName, propertyError, docHeader.AcCusSalesOrderMID) { ErrorCode = "RecordNotExists" };
                        context.AddFailure(validationFailure);
                    });
                }
            }

            using (IDbCommand cmdCheckExists = Db.CreateCommand())
            {
                cmdCheckExists.CommandText = @"SELECT 1 As Record FROM AcCurrency WHERE AcCurrencyID = @AcCurrencyID";
                cmdCheckExists.CommandType = CommandType.Text;
                IDbDataParameter paramAcCurrencyID = Db.CreateParam("AcCurrencyID", docHeader.AcCurrencyID);
                cmdCheckExists.Parameters.Add(paramAcCurrencyID);
                object dbExists = cmdCheckExists.ExecuteScalar();
                if (dbExists == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string propertyError = string.Format("Currency not exists. Currency ID: {0}", docHeader.AcCurrencyID);
                        ValidationFailure validationFailure = new ValidationFailure(propertyName, propertyError, docHeader.AcCusSalesOrderMID) { ErrorCode = "RecordNotExists" };
                        context.AddFailure(validationFailure);
                    });
                }
            }

            using (IDbCommand cmdCheckExists = Db.CreateCommand())
            {
                // CustomerData later reads its first row for the payment term and, when no
                // salesman is given, for the salesman. A failure here stops the handler at the
                // combined Validate call before that read.
                cmdCheckExists.CommandText = @"SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
                cmdCheckExists.CommandType = CommandType.Text;
                IDbDataParameter paramAcCustomerIDCheck = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID);
                cmdCheckExists.Parameters.Add(paramAcCustomerIDCheck);
                object dbExists = cmdCheckExists.ExecuteScalar();
                if (dbExists == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string propertyError = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                        ValidationFailure validationFailure = new ValidationFailure(propertyName, propertyError, docHeader.AcCusSalesOrderMID) { ErrorCode = "RecordNotExists" };
                        context.AddFailure(validationFailure);
                    });
                }
            }

            bool isSalesman = false;
            // Only null falls back to the customer's default salesman further down. An empty
            // string counts as supplied and must exist in AcSalesman.
            if (docHeader.AcSalesmanID == null)
            {
                isSalesman = false;
            }
            else
            {
                // isSalesman records that the caller named a salesman. The header then keeps the
                // caller's value instead of the customer's default, even when the value is an
                // empty string.
                isSalesman = true;
                using (IDbCommand cmdCheckExists = Db.CreateCommand())
                {
                    cmdCheckExists.CommandText = @"SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                    cmdCheckExists.CommandType = CommandType.Text;
                    IDbDataParameter paramAcSalesmanID = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID);
                    cmdCheckExists.Parameters.Add(paramAcSalesmanID);
                    object dbExists = cmdCheckExists.ExecuteScalar();
                    if (dbExists == null)
                    {
                        validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            string propertyError = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                            ValidationFailure validationFailure = new ValidationFailure(propertyName, propertyError, docHeader.AcCusSalesOrderMID) { ErrorCode = "RecordNotExists" };
                            context.AddFailure(validationFailure);
                        });
                    }
                }
            }

            string departmentID = docHeader.AcAccountDepartmentID;
            // Department checks, for the header and the lines alike, run only when the header
            // names a department.
            bool isHaveDepartment = !string.IsNullOrWhiteSpace(departmentID);
            if (isHaveDepartment)
            {
                // The helper checks the header department and every non-blank line department. It
                // only registers rules, and they fire in the combined Validate call below.
                CheckDepartmentIDIsExist(request.CustomerSalesOrder, ref validator);
            }

            bool isHaveSetAccountNo = false;

            // One non-blank account number on any line is enough to check every line's account
            // number.
            foreach (var docItem in docDetails)
            {
                // Whitespace-only account numbers count as blank here. The helper skips the same
                // lines, so it checks only the ones this loop would count.
                if (!string.IsNullOrWhiteSpace(docItem.AccountNoItem))
                {
                    isHaveSetAccountNo = true;
                    break;
                }
            }

            if (isHaveSetAccountNo)
            {
                // The helper looks up the location's company itself. A line account number passes
                // only if AcAccountChart has that number under that company.
                CheckDetailAccountNoItemIsExist(request.CustomerSalesOrder, ref validator);
            }

            // Each existence check above registers a rule only when its lookup found nothing, and
            // each such rule always adds a failure. This one call therefore reports every missing
            // reference together, before any data is read for defaults.
            headerValidationResult = validator.Validate(request.CustomerSalesOrder);
            if (!headerValidationResult.IsValid) { throw headerValidationResult.ToException(); }

            #region Prepare Document's Header Info

            // This parameter is used only for the company lookup. The stock queries inside the
            // line loop use paramAcCompanyID, which is built from the result of this lookup.
            IDbDataParameter paramAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, DbType.String);
            // The location check above guarantees a row here, so the company always comes from the
            // order's location, not from the request.
            string acCopmanyID = Db.Scalar<string>(@"SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { paramAcLocationID });

            // Every audit field on the header and the lines is stamped with this fixed user name.
            string sessionUserID = "WEB API";

            // The company settings supply the trade, tax and discount accounts, the default
            // department and job for the header, and the sales, return and GST accounts for every
            // line. Only the first row returned is read.
            List<AcCompanySystemSetting> CompanyData = null;
            IDbDataParameter paramAcCompanyID = Db.CreateParam("AcCompanyID", acCopmanyID, DbType.String);
            CompanyData = Db.SqlList<AcCompanySystemSetting>(@"SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new IDbDataParameter[] { paramAcCompanyID });

            // Only the customer's term and salesman are used from this row. The currency column is
            // selected here, but the order's currency comes from the request.
            List<AcCustomer> CustomerData = null;
            IDbDataParameter paramAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, DbType.String);
            CustomerData = Db.SqlList<AcCustomer>(@"SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new IDbDataParameter[] { paramAcCustomerID });

            // CompanyData[0] requires a system setting row for the location's company. Without
            // one, this line raises an out-of-range exception before anything is saved.
            docAddHeader.AcAccountDepartmentID = CompanyData[0].AcAccountDepartmentID;
            docAddHeader.AcAccountJobID = CompanyData[0].AcAccountJobID;
            // The header company is the location's company. The same ID is stamped on every line
            // and passed to each stock query and tax call.
            docAddHeader.AcCompanyID = acCopmanyID;
            docAddHeader.AccountNoDiscount = CompanyData[0].AccountNoSalesDiscount;
            docAddHeader.AccountNoTax = CompanyData[0].AccountNoSalesTax;
            docAddHeader.AccountNoTrade = CompanyData[0].AccountNoTradeDebtorControl;
            docAddHeader.AcCountryID = "";
            docAddHeader.AcCurrencyID = docHeader.AcCurrencyID;
            docAddHeader.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
            docAddHeader.AcCustomerID = docHeader.AcCustomerID;
            docAddHeader.AcLocationID = docHeader.AcLocationID;

            if (isSalesman)
            {
                docAddHeader.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {   //Take customer's default value
                docAddHeader.AcSalesmanID = CustomerData[0].AcSalesmanID;
            }

            // The term always comes from the customer record. The customer check above guarantees
            // CustomerData has a row.
            docAddHeader.AcTermID = CustomerData[0].AcTermID;
            docAddHeader.CreateBy = sessionUserID;
            // CreateDate and EditDate use the web server's local clock. The cancel handler, by
            // contrast, stamps EditDate with the database clock.
            docAddHeader.CreateDate = DateTime.Now;
            // The rate is taken as sent. Every line copies it as its own rate, and the only
            // calculation that uses it here is the local cent balance.
            docAddHeader.CurrencyRate = docHeader.CurrencyRate;
            // Header totals are sums of the values the caller sent for each line; nothing is
            // recomputed from price and quantity. An empty line list gives zero totals and a
            // header saved with no lines.
            docAddHeader.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            docAddHeader.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            docAddHeader.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            // The net amount equals the sum of the line total prices because the document-level
            // discount is fixed at zero below. With lines of 60.00 and 40.00, both values are
            // 100.00.
            docAddHeader.DocumentNetAmount = docAddHeader.DocumentItemTotalPrice;
            docAddHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
            // The final amount is the line total plus the caller's cent balance, so 99.97 + 0.03
            // gives 100.00. A negative cent balance lowers the total instead.
            docAddHeader.DocumentFinalAmount = docAddHeader.DocumentNetAmount + docAddHeader.DocumentCentBalance;
            // Only the calendar date is stored; the time of day is dropped from both dates.
            docAddHeader.DocumentDate = docHeader.DocumentDate.Date;
            docAddHeader.DeliveryDate = docHeader.DeliveryDate.Date;
            // No document-level discount is ever applied, and its type is empty. Any discount
            // reaches the order only through the line discount amounts the caller sent.
            docAddHeader.DocumentDiscountAmount = 0;
            docAddHeader.DocumentDiscountType = "";
            // GST is disabled on the header and all GST amounts are zero, so each WithGST and
            // WithoutGST pair carries the same value.
            docAddHeader.DocumentItemDiscountAmountWithGST = docAddHeader.DocumentItemDiscountTotal;
            docAddHeader.DocumentItemDiscountAmountWithoutGST = docAddHeader.DocumentItemDiscountTotal;
            docAddHeader.DocumentItemGrossTotalWithGST = docAddHeader.DocumentItemGrossTotal;
            docAddHeader.DocumentItemGrossTotalWithoutGST = docAddHeader.DocumentItemGrossTotal;
            docAddHeader.DocumentItemGSTAmount = 0;
            docAddHeader.DocumentItemLocalGSTAmount = 0;
            docAddHeader.DocumentItemTotalPriceWithGST = docAddHeader.DocumentItemTotalPrice;
            docAddHeader.DocumentItemTotalPriceWithoutGST = docAddHeader.DocumentItemTotalPrice;
            // The local totals are sums of the caller's local line values and are not computed
            // from the foreign totals and the rate. Local lines of 200.00 and 250.00 give 450.00
            // at any CurrencyRate.
            docAddHeader.DocumentLocalItemDiscountTotalWithGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            docAddHeader.DocumentLocalItemDiscountTotalWithoutGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            docAddHeader.DocumentLocalItemGrossTotal = docDetails.Sum(item => item.ItemLocalGrossTotal);
            docAddHeader.DocumentLocalItemGrossTotalWithGST = docAddHeader.DocumentLocalItemGrossTotal;
            docAddHeader.DocumentLocalItemGrossTotalWithoutGST = docAddHeader.DocumentLocalItemGrossTotal;
            docAddHeader.DocumentLocalItemTotalPrice = docDetails.Sum(item => item.ItemLocalTotalPrice);
            // The local net amount repeats the local total-price sum. The local figures therefore
            // follow the same rule as the foreign ones, where net equals total price.
            docAddHeader.DocumentLocalNetAmount = docDetails.Sum(item => item.ItemLocalTotalPrice);
            // Only the cent balance is converted here; the local line totals are taken from the
            // caller as given. Rounding is to two places with halves away from zero: 0.05 × 0.9 =
            // 0.045 gives 0.05, where banker's rounding would give 0.04.
            docAddHeader.DocumentLocalCentBalance = Math.Round(docHeader.DocumentCentBalance * docHeader.CurrencyRate, 2, MidpointRounding.AwayFromZero);
            docAddHeader.DocumentLocalDiscountAmount = 0;
            // For example, a local net amount of 450.00 and a local cent balance of 0.13 give a
            // local final amount of 450.13.
            docAddHeader.DocumentLocalFinalAmount = docAddHeader.DocumentLocalNetAmount + docAddHeader.DocumentLocalCentBalance;
            docAddHeader.DocumentNote = "";
            docAddHeader.DocumentRemark = docHeader.DocumentRemark;
            docAddHeader.DocumentYourReference = docHeader.DocumentYourReference;
            docAddHeader.EditBy = sessionUserID;
            docAddHeader.EditDate = DateTime.Now;
            docAddHeader.ExportDeclarationNumber = "";
            docAddHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            docAddHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            docAddHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            docAddHeader.ExtraRemark4 = docHeader.ExtraRemark4;

            // These flags are Y/N strings. A new order starts not cancelled and not a deposit,
            // with GST, SLT and SVT off and cent rounding on, which matches the zero GST amounts
            // set on the header and lines.
            docAddHeader.IsCancel = "N";
            docAddHeader.IsDepositTransaction = "N";
            docAddHeader.IsEnableGST = "N";
            docAddHeader.IsEnableSLT = "N";
            docAddHeader.IsEnableSVT = "N";
            docAddHeader.IsRoundCent = "Y";

            // The reference and ship-to fields pass through from the request unchanged. Nothing
            // here checks or trims them.
            docAddHeader.RefDocumentNo = docHeader.RefDocumentNo;
            docAddHeader.ShipToAddress1 = docHeader.ShipToAddress1;
            docAddHeader.ShipToAddress2 = docHeader.ShipToAddress2;
            docAddHeader.ShipToAddress3 = docHeader.ShipToAddress3;
            docAddHeader.ShipToAddress4 = docHeader.ShipToAddress4;
            docAddHeader.ShipToAttention = docHeader.ShipToAttention;
            docAddHeader.ShipToContact1 = docHeader.ShipToContact1;
            docAddHeader.ShipToContact2 = docHeader.ShipToContact2;
            docAddHeader.ShipToFax = docHeader.ShipToFax;
            docAddHeader.ShipToPhone1 = docHeader.ShipToPhone1;
            docAddHeader.ShipToPhone2 = docHeader.ShipToPhone2;
            docAddHeader.ShipToRemark = docHeader.ShipToRemark;
            docAddHeader.ShipToShipVia = docHeader.ShipToShipVia;
            docAddHeader.SSTExemptionCertNumber = "";
            // Stamp starts at zero on the header, and each line row below also starts at zero.
            docAddHeader.Stamp = 0;

            // The header department replaces the company default only after
            // CheckDepartmentIDIsExist has confirmed it exists.
            if (isHaveDepartment && !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
            {
                docAddHeader.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
            }


            #endregion

            #region Prepare Document's Detail Info

            CustomerSalesOrderSimple_Currency_Validator detailValidator = new CustomerSalesOrderSimple_Currency_Validator();
            foreach (var detRow in docDetails)
            {
                // In the lookup branch this list is replaced by the query result. A found stock
                // gives its row from the view, and a missing one gives an empty list, which
                // registers the failure rule.
                List<Acvw_AcStockCompany> StockData = new List<Acvw_AcStockCompany>();

                // Only a line whose stock and UOM IDs are both empty strings takes this branch; a
                // null ID goes to the lookup below. The blank row keeps the StockData[0] reads
                // further down valid, leaves the barcode null and sends the account choice to the
                // company defaults.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "") //KIV STOCK
                {
                    Acvw_AcStockCompany data = new Acvw_AcStockCompany();
                    StockData.Add(data);
                }
                else
                {
                    // A stock matches only on the pair of stock ID and UOM ID. The same stock
                    // under a UOM that is not set up for it therefore counts as missing.
                    IDbDataParameter paramAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, DbType.String);
                    IDbDataParameter paramAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, DbType.String);
                    // The stock and UOM pair must exist under the order's company. The company
                    // parameter built for the settings query is reused here.
                    StockData = Db.SqlList<Acvw_AcStockCompany>(@"SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new IDbDataParameter[] { paramAcCompanyID, paramAcStockID, paramAcStockUOMID });

                    // An empty result registers a rule that names both IDs. The Validate call
                    // right after this block turns that rule into an exception.
                    if (StockData.Count == 0)
                    {
                        validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            // detRow is a new variable on each pass of the foreach loop, so the
                            // captured message names this line's stock and UOM.
                            string propertyError = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            ValidationFailure validationFailure = new ValidationFailure(propertyName, propertyError, docHeader.AcCusSalesOrderMID) { ErrorCode = "RecordNotExists" };
                            context.AddFailure(validationFailure);
                        });
                    }
                }

                // Rules stay on the validator once added, so this call re-runs every earlier check
                // as well. It throws at the first line whose stock is missing, and lines after it
                // are never looked up or reported.
                headerValidationResult = validator.Validate(request.CustomerSalesOrder);
                if (!headerValidationResult.IsValid) { throw headerValidationResult.ToException(); }


                // The row is built field by field from the request line. Prices, quantities and
                // totals are copied as sent and are not checked against each other.
                AcCusSalesOrderD docAddDetailRow = new AcCusSalesOrderD();
                // Each line gets a fresh GUID, so saving never overwrites another line row, and a
                // re-created order gets new line IDs.
                docAddDetailRow.AcCusSalesOrderDID = Guid.NewGuid().ToString();
                docAddDetailRow.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
                // ItemNo is copied from the request line. Lines in the response come back sorted
                // by this number.
                docAddDetailRow.ItemNo = detRow.ItemNo;
                // The display sequence mirrors the item number, so lines show in the order the
                // caller numbered them.
                docAddDetailRow.ItemDisplaySeq = Convert.ToDecimal(detRow.ItemNo);
                docAddDetailRow.AcCompanyID = acCopmanyID;
                docAddDetailRow.AcStockID = detRow.AcStockID;
                docAddDetailRow.AcStockUOMID = detRow.AcStockUOMID;
                docAddDetailRow.ItemUnitPrice = detRow.ItemUnitPrice;
                docAddDetailRow.ItemQuantity = detRow.ItemQuantity;
                docAddDetailRow.ItemGrossTotal = detRow.ItemGrossTotal;
                docAddDetailRow.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                docAddDetailRow.ItemDiscountAmount = detRow.ItemDiscountAmount;
                docAddDetailRow.ItemTotalPrice = detRow.ItemTotalPrice;
                // Every line takes the header rate, so all lines of one order share a single rate.
                docAddDetailRow.ItemCurrencyRate = docHeader.CurrencyRate;
                docAddDetailRow.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                docAddDetailRow.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                docAddDetailRow.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                docAddDetailRow.ItemRemark1 = detRow.ItemRemark1;
                // The second and third remarks are blanked. The match fields start inactive, with
                // no matched document and item number 0, so the saved line has no match data.
                docAddDetailRow.ItemRemark2 = "";
                docAddDetailRow.MatchIsActive = "N";
                docAddDetailRow.MatchType = "";
                docAddDetailRow.MatchDocumentNo = "";
                docAddDetailRow.MatchItemNo = 0;
                docAddDetailRow.CreateBy = sessionUserID;
                docAddDetailRow.CreateDate = DateTime.Now;
                docAddDetailRow.EditBy = sessionUserID;
                docAddDetailRow.EditDate = DateTime.Now;
                docAddDetailRow.Stamp = 0;

                // The procedure is called for every line, including lines with empty stock IDs.
                // When it returns no row, the line is marked GST-inclusive and gets no tax code,
                // tariff or percent.
                var StockTaxInfo = Db.SqlList<StockTaxInfo>("EXEC dbo.pfapi70120GetStockTaxInfo @AcCompanyID, @AcStockID, @AcStockUOMID", new { AcCompanyID = acCopmanyID, AcStockID = detRow.AcStockID, AcStockUOMID = detRow.AcStockUOMID }).FirstOrDefault();
                // A missing result and a result with blank fields are handled alike for the
                // inclusive flag. Both end with "Y", while a result also supplies the tax ID,
                // percent and tariff when they are present.
                if (StockTaxInfo != null)
                {
                    // The tax ID and tariff are set only for non-blank values, and the percent
                    // only when it has a value. When a value is absent, this block does not assign
                    // that field.
                    if (!string.IsNullOrWhiteSpace(StockTaxInfo.AcTaxID)) docAddDetailRow.AcTaxID = StockTaxInfo.AcTaxID;
                    // An empty inclusive flag from the procedure also defaults to "Y".
                    if (!string.IsNullOrWhiteSpace(StockTaxInfo.StockIsGSTInclusive)) docAddDetailRow.ItemIsGSTInclusive = StockTaxInfo.StockIsGSTInclusive; else docAddDetailRow.ItemIsGSTInclusive = "Y";
                    // The capital-goods flag is "N" in both branches, whatever the procedure
                    // returns.
                    docAddDetailRow.ItemIsCapitalGoods = "N";
                    if (StockTaxInfo.TaxPercent.HasValue) docAddDetailRow.ItemGSTPercent = StockTaxInfo.TaxPercent.Value;
                    if (!string.IsNullOrWhiteSpace(StockTaxInfo.AcTariffID)) docAddDetailRow.AcTariffID = StockTaxInfo.AcTariffID;
                }
                else
                {
                    docAddDetailRow.ItemIsGSTInclusive = "Y";
                    docAddDetailRow.ItemIsCapitalGoods = "N";
                }

                // The input, with-GST and without-GST unit prices all equal the caller's unit
                // price, and the GST amounts are zero. No tax is computed on the line, even when
                // the procedure returned a tax code and percent.
                docAddDetailRow.ItemUnitPriceInput = detRow.ItemUnitPrice;
                docAddDetailRow.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                docAddDetailRow.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                docAddDetailRow.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                docAddDetailRow.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                docAddDetailRow.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                docAddDetailRow.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                docAddDetailRow.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                docAddDetailRow.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                docAddDetailRow.ItemGSTAmount = 0;
                docAddDetailRow.ItemLocalGSTAmount = 0;
                docAddDetailRow.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotal;
                docAddDetailRow.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotal;
                docAddDetailRow.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmount;
                docAddDetailRow.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmount;
                docAddDetailRow.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPrice;
                docAddDetailRow.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPrice;

                // A negative quantity takes the sales return account, while zero counts as a sale.
                // A non-empty account on the stock record wins over the company setting.
                if (detRow.ItemQuantity < 0)
                {
                    // Worked case: a quantity of -2 uses the stock's return account when it has
                    // one and the company's return account otherwise. A quantity of 0 or 3 uses
                    // the sales accounts in the same order of preference.
                    if (!string.IsNullOrEmpty(StockData[0].AccountNoSalesReturn))
                    {
                        docAddDetailRow.AccountNoItem = StockData[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        docAddDetailRow.AccountNoItem = CompanyData[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(StockData[0].AccountNoSales))
                    {
                        docAddDetailRow.AccountNoItem = StockData[0].AccountNoSales;
                    }
                    else
                    {
                        docAddDetailRow.AccountNoItem = CompanyData[0].AccountNoSales;
                    }
                }

                // A caller-supplied account number replaces the derived one. It has already been
                // checked against the company's chart of accounts before this loop.
                if (isHaveSetAccountNo && !string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    docAddDetailRow.AccountNoItem = detRow.AccountNoItem;
                }

                // The GST account always comes from the company's output control setting, whatever
                // the stock record or the caller sent.
                docAddDetailRow.AccountNoGST = CompanyData[0].AccountNoGSTOutputControl;
                // The line department starts at the company default. It is overwritten just below
                // only under the same header-department condition the validation used.
                docAddDetailRow.AcAccountDepartmentID = CompanyData[0].AcAccountDepartmentID;

                // A line department is applied only when the header also names one, because
                // CheckDepartmentIDIsExist, which validates line departments, runs only in that
                // case.
                if (isHaveDepartment && !string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                {
                    docAddDetailRow.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                }
                // The job always comes from the company settings, because the request line's job
                // is not read.
                docAddDetailRow.AcAccountJobID = CompanyData[0].AcAccountJobID;
                // The channel fields are blanked, because these orders are built from API requests
                // and not from a channel feed.
                docAddDetailRow.AcDocumentChannelID = "";
                docAddDetailRow.AcDocumentChannelStoreID = "";
                docAddDetailRow.AcDocumentChannelOrderID = "";
                docAddDetailRow.AcDocumentChannelOrderItemID = "";
                // The barcode comes from the stock view row. For a line with both IDs empty, the
                // barcode is taken from the blank placeholder object.
                docAddDetailRow.StockBarcode = StockData[0].StockBarcode;
                docAddDetailRow.ItemRemark3 = "";

                // The rows are only collected here. Nothing is written until every line has passed
                // its stock check.
                docAddDetails.Add(docAddDetailRow);
            }

            #endregion

            #region Save Document Details

            // The 600-second timeout covers the commands that follow, including the save and the
            // posting procedure.
            Db.SetCommandTimeout(600);
            // OpenTransaction begins a transaction on the service connection. OrmLite calls made
            // on Db while it is open run inside it, so the header and the lines commit or roll
            // back together.
            using (IDbTransaction dbTrans = Db.OpenTransaction())
            {
                try
                {
                    // OrmLite Save inserts or updates by primary key. With references set to false
                    // it stores only this row, not any related collections.
                    Db.Save(docAddHeader, references: false);
                    foreach (var detRow in docAddDetails)
                    {
                        // Each line is saved after the header with its own Save call. A failure on
                        // any line rolls back the header and any lines already written.
                        Db.Save(detRow, references: false);
                    }
                    // Commit happens only after every Save call succeeds. Posting further down
                    // therefore sees either the whole order or none of it.
                    dbTrans.Commit();
                }
                catch (Exception ex)
                {
                    // The rollback runs before the failure is raised, so no part of this attempt
                    // stays in the database.
                    dbTrans.Rollback();

                    // Every rule added earlier has already passed, so this one is the only
                    // failure, and it is always added. The Validate call below therefore always
                    // throws, carrying the database message.
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        // The database error text follows two line breaks after the document
                        // number, which keeps the number on its own line in the message.
                        string propertyError = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                        ValidationFailure validationFailure = new ValidationFailure(propertyName, propertyError, docHeader.AcCusSalesOrderMID) { ErrorCode = "DocumentSaving" };
                        context.AddFailure(validationFailure);
                    });
                    headerValidationResult = validator.Validate(request.CustomerSalesOrder);
                    // Throwing inside the using block still disposes the transaction on the way
                    // out.
                    if (!headerValidationResult.IsValid) { throw headerValidationResult.ToException(); }
                }
            }

            #endregion

            #region Posting Process

            // The label starts empty. If posting throws before the first assignment, the message
            // shows empty brackets.
            string strPostingSteps = "";

            // Posting runs after the save has committed and outside its transaction. A posting
            // failure leaves the saved order in place and reports a DocumentPosting failure that
            // names the step.
            try
            {
                // The step label is set before each call so that a failure message names the step
                // that was running.
                strPostingSteps = "Posting Document";
                // Post Customer Sales Order
                using (IDbCommand cmdPostCusSalesOrder = Db.CreateCommand())
                {
                    // The call is issued as a text command with EXEC, so the @DocumentNumber
                    // placeholder in the text binds to the parameter of the same name.
                    cmdPostCusSalesOrder.CommandText = @"EXEC dbo.pfPostCusSalesOrder @DocumentNumber";
                    cmdPostCusSalesOrder.CommandType = CommandType.Text;
                    cmdPostCusSalesOrder.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID));
                    cmdPostCusSalesOrder.ExecNonQuery();
                }
            }
            catch (Exception ex)
            {
                // The lambda captures strPostingSteps. Validate runs right after this, so the
                // message shows the label that was set when the exception was thrown.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string propertyError = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure validationFailure = new ValidationFailure(propertyName, propertyError, docHeader.AcCusSalesOrderMID) { ErrorCode = "DocumentPosting" };
                    context.AddFailure(validationFailure);
                });
                headerValidationResult = validator.Validate(request.CustomerSalesOrder);
                // The saved and committed order stays in place. The client receives the
                // DocumentPosting failure instead of the order.
                if (!headerValidationResult.IsValid) { throw headerValidationResult.ToException(); }
            }

            #endregion

            #region Get And Return Saved Document

            // The response is read back from the database after posting, with lines ordered by
            // ItemNo, rather than echoing the request.
            CustomerSalesOrderSimple_Currency savedCustomerSalesOrder = new CustomerSalesOrderSimple_Currency();
            // Db.Single returns the first header matching the order number, or null if there is
            // none.
            savedCustomerSalesOrder.DocumentHeader = Db.Single<AcCusSalesOrderMSimple_Currency>(x => x.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID);
            // Select without a predicate reads every line row. The Where and OrderBy then run in
            // memory and keep only this order's lines, sorted by ItemNo.
            savedCustomerSalesOrder.DocumentDetails = (Db.Select<AcCusSalesOrderDSimple_Currency>().Where(o => o.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID)).OrderBy(p => p.ItemNo).ToList();

            // The response wraps the reloaded header and lines, so it shows the values as stored
            // after posting.
            return new CreateCustomerSalesOrderSimple_Currency_Response { CustomerSalesOrder = savedCustomerSalesOrder };
            #endregion
        }

        /// <summary>
        /// Cancel voids the order's match entries and WMS export entries, then stamps the edit user
        /// on the header and lines. This handler issues no delete of its own.
        /// </summary>
        [RequiredPermission("CustomerSalesOrder-Transaction.UPDATE")]
        public object Post(CancelCustomerSalesOrderSimple_Currency request)
        {
            // The same fixed user name goes to the void procedure's user parameter and to the edit
            // stamp.
            string strAcUserID = "WEB API";
            string strAcCusSalesOrderMID = request.AcCusSalesOrderMID;
            string sessionUserID = "WEB API";
            ValidationResult headerValidationResult = new ValidationResult();

            // Only the rules added by the two lookups below come from this handler. The order
            // number comes from the request alone, with no shape validation first.
            CustomerSalesOrderSimple_Currency_Validator validator = new CustomerSalesOrderSimple_Currency_Validator();

            // The order must exist and must have no matched quantity as a Sales Order. Both
            // failures are collected and reported together below.
            using (IDbCommand cmdCheckExists = Db.CreateCommand())
            {
                cmdCheckExists.CommandText = @"SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
                cmdCheckExists.CommandType = CommandType.Text;
                // Here the order number comes straight from the request. It is bound as a
                // parameter in this check, in the match check and in all three cancel commands.
                IDbDataParameter paramAcCusSalesOrderMID = Db.CreateParam("AcCusSalesOrderMID", strAcCusSalesOrderMID);
                cmdCheckExists.Parameters.Add(paramAcCusSalesOrderMID);
                object dbExists = cmdCheckExists.ExecuteScalar();
                if (dbExists == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string propertyError = string.Format("Record not exists. SalesOrder Number: {0}", strAcCusSalesOrderMID);
                        ValidationFailure validationFailure = new ValidationFailure(propertyName, propertyError, strAcCusSalesOrderMID) { ErrorCode = "RecordNotExists" };
                        context.AddFailure(validationFailure);
                    });
                }
            }

            using (IDbCommand cmdCheckExists = Db.CreateCommand())
            {
                // DocumentType is fixed to 'Sales Order' in the SQL text. A match row with
                // TotalMatchQuantity of 0 does not block the cancel, while any positive quantity
                // does.
                cmdCheckExists.CommandText = @"SELECT 1 As Record FROM AcCusSalesOrderMatchH WHERE DocumentNo = @AcCusSalesOrderMID AND DocumentType = 'Sales Order' AND TotalMatchQuantity > 0";
                cmdCheckExists.CommandType = CommandType.Text;
                IDbDataParameter paramAcCusSalesOrderMID = Db.CreateParam("AcCusSalesOrderMID", strAcCusSalesOrderMID);
                cmdCheckExists.Parameters.Add(paramAcCusSalesOrderMID);
                object dbExists = cmdCheckExists.ExecuteScalar();
                // A found row means the order has already been matched. The rule added here is
                // reported together with any missing-order failure.
                if (dbExists != null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                        string propertyError = string.Format("Not allowed to cancel since record already been matched. SalesOrder Number: {0}", strAcCusSalesOrderMID);
                        ValidationFailure validationFailure = new ValidationFailure(propertyName, propertyError, strAcCusSalesOrderMID) { ErrorCode = "RecordMatched" };
                        context.AddFailure(validationFailure);
                    });
                }
            }

            // The document is read before the cancel steps run, so the response shows its earlier
            // state. When the order is missing, the header is null and the validation below
            // throws.
            CustomerSalesOrderSimple_Currency salesOrder = new CustomerSalesOrderSimple_Currency();
            salesOrder.DocumentHeader = Db.Single<AcCusSalesOrderMSimple_Currency>(x => x.AcCusSalesOrderMID == strAcCusSalesOrderMID);
            // Here the filter runs in the database through the Select predicate, and the lines are
            // then sorted by ItemNo.
            salesOrder.DocumentDetails = (Db.Select<AcCusSalesOrderDSimple_Currency>(x => x.AcCusSalesOrderMID == strAcCusSalesOrderMID)).OrderBy(p => p.ItemNo).ToList();

            // Validate runs on the loaded order. The custom rules registered above do not read the
            // object they receive, so each one adds its stored failure even when the header came
            // back null.
            headerValidationResult = validator.Validate(salesOrder);
            if (!headerValidationResult.IsValid) { throw headerValidationResult.ToException(); }
            
            // The void, the WMS cancel and the edit stamp run as separate commands with no shared
            // transaction. A failure part-way leaves the earlier steps applied.
            try
            {
                // Cancalled AcCusSalesOrderM
                using (IDbCommand cmdCallPosting = Db.CreateCommand())
                {
                    // This is called as a stored procedure, so the parameter names must match the
                    // procedure's own parameter names.
                    cmdCallPosting.CommandText = @"pfAcDocumentMatchHVoidDocument";
                    // Because this is a StoredProcedure command, the text is the procedure name
                    // alone and each parameter binds by its name.
                    cmdCallPosting.CommandType = CommandType.StoredProcedure;
                    var DocumentNo = Db.CreateParam("DocumentNo", strAcCusSalesOrderMID);
                    // The document type must be the same 'Sales Order' value the match check
                    // filtered on, so the procedure acts on the same kind of match rows.
                    var DocumentType = Db.CreateParam("DocumentType", "Sales Order");
                    var USerID = Db.CreateParam("AcUserID", strAcUserID);
                    cmdCallPosting.Parameters.Add(DocumentNo);
                    cmdCallPosting.Parameters.Add(DocumentType);
                    cmdCallPosting.Parameters.Add(USerID);
                    cmdCallPosting.ExecNonQuery();
                }
                //Cancalled WMSExport
                using (IDbCommand cmdCallPosting = Db.CreateCommand())
                {
                    // The WMS step runs after the match void and takes no user parameter.
                    cmdCallPosting.CommandText = @"pfAcWMSBCSCancelVoidDocument";
                    cmdCallPosting.CommandType = CommandType.StoredProcedure;
                    var DocumentNo = Db.CreateParam("DocumentNo", strAcCusSalesOrderMID);
                    var DocumentType = Db.CreateParam("DocumentType", "Sales Order");
                    cmdCallPosting.Parameters.Add(DocumentNo);
                    cmdCallPosting.Parameters.Add(DocumentType);
                    cmdCallPosting.ExecNonQuery();
                }
                //Update EditBy & EditDate
                StringBuilder updateSql = new StringBuilder();
                // Both statements run in one command and stamp the header and lines with the
                // database server's clock, not the web server's.
                updateSql.AppendLine("UPDATE AcCusSalesOrderM SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID");
                // Both UPDATE statements share the two parameters, so one command stamps the
                // header and every line of the order.
                updateSql.AppendLine("UPDATE AcCusSalesOrderD SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID");
                using (IDbCommand cmdCallPosting = Db.CreateCommand())
                {
                    cmdCallPosting.CommandText = updateSql.ToString();
                    cmdCallPosting.CommandType = CommandType.Text;
                    var DocumentNo = Db.CreateParam("AcCusSalesOrderMID", strAcCusSalesOrderMID);
                    var EditBy = Db.CreateParam("EditBy", sessionUserID);
                    cmdCallPosting.Parameters.Add(DocumentNo);
                    cmdCallPosting.Parameters.Add(EditBy);
                    // If this step fails, the match void and the WMS cancel have already run. The
                    // failure is still reported under DocumentPosting.
                    cmdCallPosting.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Any exception from the three steps, including the edit-stamp update, is reported
                // with the DocumentPosting code and the database message.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string propertyError = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", strAcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure validationFailure = new ValidationFailure(propertyName, propertyError, strAcCusSalesOrderMID) { ErrorCode = "DocumentPosting" };
                    context.AddFailure(validationFailure);
                });
                headerValidationResult = validator.Validate(salesOrder);
                if (!headerValidationResult.IsValid) { throw headerValidationResult.ToException(); }
            }

            //Select Document
            return new CancelCustomerSalesOrderSimple_Currency_Response { CustomerSalesOrder = salesOrder };

        }

        /// <summary>
        /// Re-create replaces an existing, unmatched order. It unposts and deletes the order, saves
        /// the newly built header and lines under the same number, and posts again.
        /// </summary>
        [RequiredPermission("CustomerSalesOrder-Transaction.UPDATE")]
        public object Post(ReCreateCustomerSalesOrderSimple_Currency request)
        {
            // The mapping is the same as in create. The order number in the request header selects
            // the order to replace and becomes the number of the new rows.
            AcCusSalesOrderMSimple_Currency docHeader = request.CustomerSalesOrder.DocumentHeader.ConvertTo<AcCusSalesOrderMSimple_Currency>();
            List<AcCusSalesOrderDSimple_Currency> docDetails = request.CustomerSalesOrder.DocumentDetails.ConvertTo<List<AcCusSalesOrderDSimple_Currency>>();

            AcCusSalesOrderM docAddHeader = new AcCusSalesOrderM();
            List<AcCusSalesOrderD> docAddDetails = new List<AcCusSalesOrderD>();

            CustomerSalesOrderSimple_Currency_Add_Validator headerValidator = new CustomerSalesOrderSimple_Currency_Add_Validator();
            ValidationResult headerValidationResult = new ValidationResult();

            // The shape rules run before any lookup, so a malformed request leaves the existing
            // order untouched.
            headerValidationResult = headerValidator.Validate(request.CustomerSalesOrder);
            if (!headerValidationResult.IsValid) { throw headerValidationResult.ToException(); }

            CustomerSalesOrderSimple_Currency_Validator validator = new CustomerSalesOrderSimple_Currency_Validator();

            // Re-create requires the order to exist and to have no matched quantity. These
            // failures join the reference checks below and are reported together.
            using (IDbCommand cmdCheckExists = Db.CreateCommand())
            {
                // This check inverts the create handler's check: a missing order adds a failure
                // here, while create rejects an order that already exists.
                cmdCheckExists.CommandText = @"SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
                cmdCheckExists.CommandType = CommandType.Text;
                IDbDataParameter paramAcCusSalesOrderMID = Db.CreateParam("AcCusSalesOrderMID", docHeader.AcCusSalesOrderMID);
                cmdCheckExists.Parameters.Add(paramAcCusSalesOrderMID);
                object dbExists = cmdCheckExists.ExecuteScalar();
                if (dbExists == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string propertyError = string.Format("Record not exists. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                        ValidationFailure validationFailure = new ValidationFailure(propertyName, propertyError, docHeader.AcCusSalesOrderMID) { ErrorCode = "RecordExists" };
                        context.AddFailure(validationFailure);
                    });
                }
            }

            using (IDbCommand cmdCheckExists = Db.CreateCommand())
            {
                // Any match row for this Sales Order with TotalMatchQuantity above zero blocks the
                // re-create.
                cmdCheckExists.CommandText = @"SELECT TOP 1 DocumentNo FROM AcCusSalesOrderMatchH WHERE TotalMatchQuantity > 0 AND DocumentType = @DocumentType AND DocumentNo = @DocumentNo";
                cmdCheckExists.CommandType = CommandType.Text;
                // Here the document type is bound as a parameter. The cancel handler writes the
                // same value into the SQL text instead.
                IDbDataParameter paramAcCusSalesOrderMID = Db.CreateParam("DocumentNo", docHeader.AcCusSalesOrderMID);
                IDbDataParameter paramDocumentType = Db.CreateParam("DocumentType", "Sales Order");
                cmdCheckExists.Parameters.Add(paramAcCusSalesOrderMID);
                cmdCheckExists.Parameters.Add(paramDocumentType);
                object dbExists = cmdCheckExists.ExecuteScalar();
                // A found row adds a failure that the combined Validate call below reports, before
                // any unposting or delete.
                if (dbExists != null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                        string propertyError = string.Format("Record being matched. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                        ValidationFailure validationFailure = new ValidationFailure(propertyName, propertyError, docHeader.AcCusSalesOrderMID) { ErrorCode = "RecordMatched" };
                        context.AddFailure(validationFailure);
                    });
                }
            }

            using (IDbCommand cmdCheckExists = Db.CreateCommand())
            {
                cmdCheckExists.CommandText = @"SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
                cmdCheckExists.CommandType = CommandType.Text;
                IDbDataParameter paramAcLocationIDCheck = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
                cmdCheckExists.Parameters.Add(paramAcLocationIDCheck);
                object dbExists = cmdCheckExists.ExecuteScalar();
                if (dbExists == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string propertyError = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                        ValidationFailure validationFailure = new ValidationFailure(propertyName, propertyError, docHeader.AcCusSalesOrderMID) { ErrorCode = "RecordNotExists" };
                        context.AddFailure(validationFailure);
                    });
                }
            }

            using (IDbCommand cmdCheckExists = Db.CreateCommand())
            {
                cmdCheckExists.CommandText = @"SELECT 1 As Record FROM AcCurrency WHERE AcCurrencyID = @AcCurrencyID";
                cmdCheckExists.CommandType = CommandType.Text;
                IDbDataParameter paramAcCurrencyID = Db.CreateParam("AcCurrencyID", docHeader.AcCurrencyID);
                cmdCheckExists.Parameters.Add(paramAcCurrencyID);
                object dbExists = cmdCheckExists.ExecuteScalar();
                if (dbExists == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string propertyError = string.Format("Currency not exists. Currency ID: {0}", docHeader.AcCurrencyID);
                        ValidationFailure validationFailure = new ValidationFailure(propertyName, propertyError, docHeader.AcCusSalesOrderMID) { ErrorCode = "RecordNotExists" };
                        context.AddFailure(validationFailure);
                    });
                }
            }

            using (IDbCommand cmdCheckExists = Db.CreateCommand())
            {
                cmdCheckExists.CommandText = @"SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
                cmdCheckExists.CommandType = CommandType.Text;
                IDbDataParameter paramAcCustomerIDCheck = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID);
                cmdCheckExists.Parameters.Add(paramAcCustomerIDCheck);
                object dbExists = cmdCheckExists.ExecuteScalar();
                if (dbExists == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string propertyError = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                        ValidationFailure validationFailure = new ValidationFailure(propertyName, propertyError, docHeader.AcCusSalesOrderMID) { ErrorCode = "RecordNotExists" };
                        context.AddFailure(validationFailure);
                    });
                }
            }

            bool isSalesman = false;
            // As in create, only null falls back to the customer's salesman. An empty string is
            // looked up in AcSalesman.
            if (docHeader.AcSalesmanID == null)
            {
                isSalesman = false;
            }
            else
            {
                isSalesman = true;
                using (IDbCommand cmdCheckExists = Db.CreateCommand())
                {
                    cmdCheckExists.CommandText = @"SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                    cmdCheckExists.CommandType = CommandType.Text;
                    IDbDataParameter paramAcSalesmanID = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID);
                    cmdCheckExists.Parameters.Add(paramAcSalesmanID);
                    object dbExists = cmdCheckExists.ExecuteScalar();
                    if (dbExists == null)
                    {
                        validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            string propertyError = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                            ValidationFailure validationFailure = new ValidationFailure(propertyName, propertyError, docHeader.AcCusSalesOrderMID) { ErrorCode = "RecordNotExists" };
                            context.AddFailure(validationFailure);
                        });
                    }
                }
            }

            string departmentID = docHeader.AcAccountDepartmentID;
            bool isHaveDepartment = !string.IsNullOrWhiteSpace(departmentID);
            if (isHaveDepartment)
            {
                // Department rules join the same validator, so missing departments are reported
                // together with the existence, match and reference failures.
                CheckDepartmentIDIsExist(request.CustomerSalesOrder, ref validator);
            }

            bool isHaveSetAccountNo = false;

            foreach (var docItem in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(docItem.AccountNoItem))
                {
                    isHaveSetAccountNo = true;
                    break;
                }
            }

            if (isHaveSetAccountNo)
            {
                // The account-number helper uses the location in the request to find the company
                // whose chart of accounts it checks.
                CheckDetailAccountNoItemIsExist(request.CustomerSalesOrder, ref validator);
            }

            // All missing references are reported here in one response, before the old order is
            // touched.
            headerValidationResult = validator.Validate(request.CustomerSalesOrder);
            if (!headerValidationResult.IsValid) { throw headerValidationResult.ToException(); }

            #region Prepare Document's Header Info

            IDbDataParameter paramAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, DbType.String);
            // The company is read from the location in the request, not from the order being
            // replaced. All defaults and stock lookups below use this company.
            string acCopmanyID = Db.Scalar<string>(@"SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { paramAcLocationID });

            string sessionUserID = "WEB API";

            List<AcCompanySystemSetting> CompanyData = null;
            IDbDataParameter paramAcCompanyID = Db.CreateParam("AcCompanyID", acCopmanyID, DbType.String);
            CompanyData = Db.SqlList<AcCompanySystemSetting>(@"SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new IDbDataParameter[] { paramAcCompanyID });

            List<AcCustomer> CustomerData = null;
            IDbDataParameter paramAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, DbType.String);
            CustomerData = Db.SqlList<AcCustomer>(@"SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new IDbDataParameter[] { paramAcCustomerID });

            docAddHeader.AcAccountDepartmentID = CompanyData[0].AcAccountDepartmentID;
            docAddHeader.AcAccountJobID = CompanyData[0].AcAccountJobID;
            docAddHeader.AcCompanyID = acCopmanyID;
            docAddHeader.AccountNoDiscount = CompanyData[0].AccountNoSalesDiscount;
            docAddHeader.AccountNoTax = CompanyData[0].AccountNoSalesTax;
            docAddHeader.AccountNoTrade = CompanyData[0].AccountNoTradeDebtorControl;
            docAddHeader.AcCountryID = "";
            docAddHeader.AcCurrencyID = docHeader.AcCurrencyID;
            docAddHeader.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
            docAddHeader.AcCustomerID = docHeader.AcCustomerID;
            docAddHeader.AcLocationID = docHeader.AcLocationID;

            if (isSalesman)
            {
                docAddHeader.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {   //Take customer's default value
                docAddHeader.AcSalesmanID = CustomerData[0].AcSalesmanID;
            }

            docAddHeader.AcTermID = CustomerData[0].AcTermID;
            // CreateBy and CreateDate are set fresh. After the old rows are deleted, the saved
            // replacement carries new creation stamps.
            docAddHeader.CreateBy = sessionUserID;
            docAddHeader.CreateDate = DateTime.Now;
            docAddHeader.CurrencyRate = docHeader.CurrencyRate;
            // The header totals are rebuilt from the new request lines. Values from the replaced
            // order play no part.
            docAddHeader.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            docAddHeader.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            docAddHeader.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            docAddHeader.DocumentNetAmount = docAddHeader.DocumentItemTotalPrice;
            docAddHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
            docAddHeader.DocumentFinalAmount = docAddHeader.DocumentNetAmount + docAddHeader.DocumentCentBalance;
            docAddHeader.DocumentDate = docHeader.DocumentDate.Date;
            docAddHeader.DeliveryDate = docHeader.DeliveryDate.Date;
            docAddHeader.DocumentDiscountAmount = 0;
            docAddHeader.DocumentDiscountType = "";
            docAddHeader.DocumentItemDiscountAmountWithGST = docAddHeader.DocumentItemDiscountTotal;
            docAddHeader.DocumentItemDiscountAmountWithoutGST = docAddHeader.DocumentItemDiscountTotal;
            docAddHeader.DocumentItemGrossTotalWithGST = docAddHeader.DocumentItemGrossTotal;
            docAddHeader.DocumentItemGrossTotalWithoutGST = docAddHeader.DocumentItemGrossTotal;
            docAddHeader.DocumentItemGSTAmount = 0;
            docAddHeader.DocumentItemLocalGSTAmount = 0;
            docAddHeader.DocumentItemTotalPriceWithGST = docAddHeader.DocumentItemTotalPrice;
            docAddHeader.DocumentItemTotalPriceWithoutGST = docAddHeader.DocumentItemTotalPrice;
            docAddHeader.DocumentLocalItemDiscountTotalWithGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            docAddHeader.DocumentLocalItemDiscountTotalWithoutGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            docAddHeader.DocumentLocalItemGrossTotal = docDetails.Sum(item => item.ItemLocalGrossTotal);
            docAddHeader.DocumentLocalItemGrossTotalWithGST = docAddHeader.DocumentLocalItemGrossTotal;
            docAddHeader.DocumentLocalItemGrossTotalWithoutGST = docAddHeader.DocumentLocalItemGrossTotal;
            docAddHeader.DocumentLocalItemTotalPrice = docDetails.Sum(item => item.ItemLocalTotalPrice);
            docAddHeader.DocumentLocalNetAmount = docDetails.Sum(item => item.ItemLocalTotalPrice);
            // If the product comes out at exactly -0.135, for example a cent balance of -0.03 at a
            // rate of 4.5, it rounds away from zero to -0.14.
            docAddHeader.DocumentLocalCentBalance = Math.Round(docHeader.DocumentCentBalance * docHeader.CurrencyRate, 2, MidpointRounding.AwayFromZero);
            docAddHeader.DocumentLocalDiscountAmount = 0;
            docAddHeader.DocumentLocalFinalAmount = docAddHeader.DocumentLocalNetAmount + docAddHeader.DocumentLocalCentBalance;
            docAddHeader.DocumentNote = "";
            docAddHeader.DocumentRemark = docHeader.DocumentRemark;
            docAddHeader.DocumentYourReference = docHeader.DocumentYourReference;
            docAddHeader.EditBy = sessionUserID;
            docAddHeader.EditDate = DateTime.Now;
            docAddHeader.ExportDeclarationNumber = "";
            docAddHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            docAddHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            docAddHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            docAddHeader.ExtraRemark4 = docHeader.ExtraRemark4;

            docAddHeader.IsCancel = "N";
            docAddHeader.IsDepositTransaction = "N";
            docAddHeader.IsEnableGST = "N";
            docAddHeader.IsEnableSLT = "N";
            docAddHeader.IsEnableSVT = "N";
            docAddHeader.IsRoundCent = "Y";

            docAddHeader.RefDocumentNo = docHeader.RefDocumentNo;
            docAddHeader.ShipToAddress1 = docHeader.ShipToAddress1;
            docAddHeader.ShipToAddress2 = docHeader.ShipToAddress2;
            docAddHeader.ShipToAddress3 = docHeader.ShipToAddress3;
            docAddHeader.ShipToAddress4 = docHeader.ShipToAddress4;
            docAddHeader.ShipToAttention = docHeader.ShipToAttention;
            docAddHeader.ShipToContact1 = docHeader.ShipToContact1;
            docAddHeader.ShipToContact2 = docHeader.ShipToContact2;
            docAddHeader.ShipToFax = docHeader.ShipToFax;
            docAddHeader.ShipToPhone1 = docHeader.ShipToPhone1;
            docAddHeader.ShipToPhone2 = docHeader.ShipToPhone2;
            docAddHeader.ShipToRemark = docHeader.ShipToRemark;
            docAddHeader.ShipToShipVia = docHeader.ShipToShipVia;
            docAddHeader.SSTExemptionCertNumber = "";
            docAddHeader.Stamp = 0;

            if (isHaveDepartment && !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
            {
                docAddHeader.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
            }

            #endregion

            #region Prepare Document's Detail Info

            CustomerSalesOrderSimple_Currency_Validator detailValidator = new CustomerSalesOrderSimple_Currency_Validator();
            foreach (var detRow in docDetails)
            {
                List<Acvw_AcStockCompany> StockData = new List<Acvw_AcStockCompany>();

                // A line whose stock ID and UOM ID are both empty gets the same blank placeholder
                // row as in create, so the StockData[0] reads further down stay valid.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "") //KIV STOCK
                {
                    Acvw_AcStockCompany data = new Acvw_AcStockCompany();
                    StockData.Add(data);
                }
                else
                {
                    IDbDataParameter paramAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, DbType.String);
                    IDbDataParameter paramAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, DbType.String);
                    // The stock must exist under the company of the request's location, the same
                    // company used for the header.
                    StockData = Db.SqlList<Acvw_AcStockCompany>(@"SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new IDbDataParameter[] { paramAcCompanyID, paramAcStockID, paramAcStockUOMID });

                    if (StockData.Count == 0)
                    {
                        validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            string propertyError = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            ValidationFailure validationFailure = new ValidationFailure(propertyName, propertyError, docHeader.AcCusSalesOrderMID) { ErrorCode = "RecordNotExists" };
                            context.AddFailure(validationFailure);
                        });
                    }
                }

                // As in create, this throws at the first line with missing stock, before the
                // delete step further down is reached.
                headerValidationResult = validator.Validate(request.CustomerSalesOrder);
                if (!headerValidationResult.IsValid) { throw headerValidationResult.ToException(); }


                AcCusSalesOrderD docAddDetailRow = new AcCusSalesOrderD();
                docAddDetailRow.AcCusSalesOrderDID = Guid.NewGuid().ToString();
                docAddDetailRow.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
                docAddDetailRow.ItemNo = detRow.ItemNo;
                docAddDetailRow.ItemDisplaySeq = Convert.ToDecimal(detRow.ItemNo);
                docAddDetailRow.AcCompanyID = acCopmanyID;
                docAddDetailRow.AcStockID = detRow.AcStockID;
                docAddDetailRow.AcStockUOMID = detRow.AcStockUOMID;
                docAddDetailRow.ItemUnitPrice = detRow.ItemUnitPrice;
                docAddDetailRow.ItemQuantity = detRow.ItemQuantity;
                docAddDetailRow.ItemGrossTotal = detRow.ItemGrossTotal;
                docAddDetailRow.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                docAddDetailRow.ItemDiscountAmount = detRow.ItemDiscountAmount;
                docAddDetailRow.ItemTotalPrice = detRow.ItemTotalPrice;
                docAddDetailRow.ItemCurrencyRate = docHeader.CurrencyRate;
                docAddDetailRow.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                docAddDetailRow.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                docAddDetailRow.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                docAddDetailRow.ItemRemark1 = detRow.ItemRemark1;
                docAddDetailRow.ItemRemark2 = "";
                docAddDetailRow.MatchIsActive = "N";
                docAddDetailRow.MatchType = "";
                docAddDetailRow.MatchDocumentNo = "";
                docAddDetailRow.MatchItemNo = 0;
                docAddDetailRow.CreateBy = sessionUserID;
                docAddDetailRow.CreateDate = DateTime.Now;
                docAddDetailRow.EditBy = sessionUserID;
                docAddDetailRow.EditDate = DateTime.Now;
                docAddDetailRow.Stamp = 0;

                // The tax procedure is called once per line with the new company, stock and UOM,
                // just as in create.
                var StockTaxInfo = Db.SqlList<StockTaxInfo>("EXEC dbo.pfapi70120GetStockTaxInfo @AcCompanyID, @AcStockID, @AcStockUOMID", new { AcCompanyID = acCopmanyID, AcStockID = detRow.AcStockID, AcStockUOMID = detRow.AcStockUOMID }).FirstOrDefault();
                if (StockTaxInfo != null)
                {
                    if (!string.IsNullOrWhiteSpace(StockTaxInfo.AcTaxID)) docAddDetailRow.AcTaxID = StockTaxInfo.AcTaxID;
                    if (!string.IsNullOrWhiteSpace(StockTaxInfo.StockIsGSTInclusive)) docAddDetailRow.ItemIsGSTInclusive = StockTaxInfo.StockIsGSTInclusive; else docAddDetailRow.ItemIsGSTInclusive = "Y";
                    docAddDetailRow.ItemIsCapitalGoods = "N";
                    if (StockTaxInfo.TaxPercent.HasValue) docAddDetailRow.ItemGSTPercent = StockTaxInfo.TaxPercent.Value;
                    if (!string.IsNullOrWhiteSpace(StockTaxInfo.AcTariffID)) docAddDetailRow.AcTariffID = StockTaxInfo.AcTariffID;
                }
                else
                {
                    docAddDetailRow.ItemIsGSTInclusive = "Y";
                    docAddDetailRow.ItemIsCapitalGoods = "N";
                }

                docAddDetailRow.ItemUnitPriceInput = detRow.ItemUnitPrice;
                docAddDetailRow.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                docAddDetailRow.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                docAddDetailRow.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                docAddDetailRow.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                docAddDetailRow.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                docAddDetailRow.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                docAddDetailRow.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                docAddDetailRow.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                docAddDetailRow.ItemGSTAmount = 0;
                docAddDetailRow.ItemLocalGSTAmount = 0;
                docAddDetailRow.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotal;
                docAddDetailRow.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotal;
                docAddDetailRow.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmount;
                docAddDetailRow.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmount;
                docAddDetailRow.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPrice;
                docAddDetailRow.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPrice;

                // The account choice follows the same rules as create: a negative quantity takes
                // the return account, and the stock's own account wins over the company's.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(StockData[0].AccountNoSalesReturn))
                    {
                        docAddDetailRow.AccountNoItem = StockData[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        docAddDetailRow.AccountNoItem = CompanyData[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(StockData[0].AccountNoSales))
                    {
                        docAddDetailRow.AccountNoItem = StockData[0].AccountNoSales;
                    }
                    else
                    {
                        docAddDetailRow.AccountNoItem = CompanyData[0].AccountNoSales;
                    }
                }

                // The caller's account number overrides the derived one only after the
                // chart-of-accounts check has passed.
                if (isHaveSetAccountNo && !string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    docAddDetailRow.AccountNoItem = detRow.AccountNoItem;
                }

                // As in create, the GST account and the default department come from the company
                // settings of the request's location.
                docAddDetailRow.AccountNoGST = CompanyData[0].AccountNoGSTOutputControl;
                docAddDetailRow.AcAccountDepartmentID = CompanyData[0].AcAccountDepartmentID;

                if (isHaveDepartment && !string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                {
                    docAddDetailRow.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                }
                docAddDetailRow.AcAccountJobID = CompanyData[0].AcAccountJobID;
                docAddDetailRow.AcDocumentChannelID = "";
                docAddDetailRow.AcDocumentChannelStoreID = "";
                docAddDetailRow.AcDocumentChannelOrderID = "";
                docAddDetailRow.AcDocumentChannelOrderItemID = "";
                // The barcode for each replacement line is read again from the stock view. Nothing
                // is carried over from the replaced lines.
                docAddDetailRow.StockBarcode = StockData[0].StockBarcode;
                docAddDetailRow.ItemRemark3 = "";

                // All lines are built in memory before the delete below. A failure up to this
                // point leaves the stored order unchanged.
                docAddDetails.Add(docAddDetailRow);
            }

            #endregion

            #region Delete Document Details

            // The old order is removed only after every line has been built and validated above. A
            // bad stock or account reference therefore throws while the existing order is still
            // intact. The delete runs in the transaction that also saves the new rows below.
            IDbTransaction dbTrans = Db.OpenTransaction();
            try
            {
                // The batch is one SQL text with a single parameter, so every statement in it acts
                // on the same order number.
                StringBuilder docSql = new StringBuilder();
                // The unposting procedure and the three deletes run as one batch under their own
                // SQL transaction. The procedure runs first, while the header and lines still
                // exist, and the lines are deleted before the header they belong to.
                docSql.AppendLine("BEGIN TRAN");
                docSql.AppendLine("EXEC dbo.pfPostCusSalesOrderDelete @DocumentNumber ");
                docSql.AppendLine("DELETE AcCusSalesOrderFile WHERE AcCusSalesOrderMID = @DocumentNumber ");
                docSql.AppendLine("DELETE AcCusSalesOrderD WHERE AcCusSalesOrderMID = @DocumentNumber ");
                docSql.AppendLine("DELETE AcCusSalesOrderM WHERE AcCusSalesOrderMID = @DocumentNumber ");
                docSql.AppendLine("COMMIT TRAN");

                using (IDbCommand cmdCallPosting = Db.CreateCommand())
                {
                    cmdCallPosting.CommandText = docSql.ToString();
                    cmdCallPosting.CommandType = CommandType.Text;
                    var DocumentNo = Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID);
                    cmdCallPosting.Parameters.Add(DocumentNo);
                    // While dbTrans is open, the inner COMMIT TRAN only lowers SQL Server's
                    // nesting count. The deletes become permanent only when dbTrans commits after
                    // the new rows are saved.
                    cmdCallPosting.ExecNonQuery();
                }
            }
            catch (Exception ex)
            {
                // The rollback undoes the unposting and the deletes. The handler then stops before
                // any save, with the failure reported as DocumentPosting.
                dbTrans.Rollback();
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string propertyError = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure validationFailure = new ValidationFailure(propertyName, propertyError, docHeader.AcCusSalesOrderMID) { ErrorCode = "DocumentPosting" };
                    context.AddFailure(validationFailure);
                });
                headerValidationResult = validator.Validate(request.CustomerSalesOrder);
                if (!headerValidationResult.IsValid) { throw headerValidationResult.ToException(); }
            }

            #endregion

            #region Save Document Details

            // This save runs in the transaction of the delete batch. If it fails, the rollback
            // restores the old order, and the error comes back as a DocumentSaving failure.
            Db.SetCommandTimeout(600);
            // The using block takes over the transaction opened before the delete batch and
            // disposes it once the save finishes or throws.
            using (dbTrans)
            {
                try
                {
                    Db.Save(docAddHeader, references: false);
                    foreach (var detRow in docAddDetails)
                    {
                        Db.Save(detRow, references: false);
                    }
                    // This single commit makes the deletes and the new rows permanent together.
                    // Until then, the old order is removed only inside the open transaction.
                    dbTrans.Commit();
                }
                catch (Exception ex)
                {
                    // Rolling back here also undoes the unposting and the deletes done earlier in
                    // this transaction.
                    dbTrans.Rollback();

                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        string propertyError = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                        ValidationFailure validationFailure = new ValidationFailure(propertyName, propertyError, docHeader.AcCusSalesOrderMID) { ErrorCode = "DocumentSaving" };
                        context.AddFailure(validationFailure);
                    });
                    headerValidationResult = validator.Validate(request.CustomerSalesOrder);
                    if (!headerValidationResult.IsValid) { throw headerValidationResult.ToException(); }
                }
            }

            #endregion

            #region Posting Process

            // Two labelled steps follow. A failure message names whichever step was running when
            // the exception was thrown.
            string strPostingSteps = "";

            try
            {
                // The step label is updated before each call so the error message names the one
                // that failed. The order is posted before its WMS export entries are removed.
                strPostingSteps = "Posting Document";
                // Post Customer Sales Order
                using (IDbCommand cmdPostCusSalesOrder = Db.CreateCommand())
                {
                    cmdPostCusSalesOrder.CommandText = @"EXEC dbo.pfPostCusSalesOrder @DocumentNumber";
                    cmdPostCusSalesOrder.CommandType = CommandType.Text;
                    cmdPostCusSalesOrder.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID));
                    cmdPostCusSalesOrder.ExecNonQuery();
                }

                // This step runs only if the posting call returned without an exception.
                strPostingSteps = "Posting WMS Export";
                // Post WMS Export
                using (IDbCommand cmdPostWMSExport = Db.CreateCommand())
                {
                    // Parameters bind by placeholder name in the EXEC text, so the order in which
                    // they are added does not matter here.
                    cmdPostWMSExport.CommandText = @"EXEC dbo.pfAcWMSBCSExportRemove @DocumentType, @DocumentNo";
                    cmdPostWMSExport.CommandType = CommandType.Text;
                    cmdPostWMSExport.Parameters.Add(Db.CreateParam("DocumentType", "Sales Order"));
                    cmdPostWMSExport.Parameters.Add(Db.CreateParam("DocumentNo", docHeader.AcCusSalesOrderMID));
                    cmdPostWMSExport.ExecNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Posting runs after the commit. A failure leaves the replacement order saved and
                // reports the step label with the DocumentPosting code.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string propertyError = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure validationFailure = new ValidationFailure(propertyName, propertyError, docHeader.AcCusSalesOrderMID) { ErrorCode = "DocumentPosting" };
                    context.AddFailure(validationFailure);
                });
                headerValidationResult = validator.Validate(request.CustomerSalesOrder);
                if (!headerValidationResult.IsValid) { throw headerValidationResult.ToException(); }
            }

            #endregion


            #region Get And Return Saved Document

            // The order is reloaded from the database after posting, with lines ordered by ItemNo.
            CustomerSalesOrderSimple_Currency savedCustomerSalesOrder = new CustomerSalesOrderSimple_Currency();
            // The header is reloaded by order number. It reflects the new rows together with any
            // changes made by posting.
            savedCustomerSalesOrder.DocumentHeader = Db.Single<AcCusSalesOrderMSimple_Currency>(x => x.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID);
            savedCustomerSalesOrder.DocumentDetails = (Db.Select<AcCusSalesOrderDSimple_Currency>().Where(o => o.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID)).OrderBy(p => p.ItemNo).ToList();

            // Re-create answers with the create response type, carrying the reloaded order.
            return new CreateCustomerSalesOrderSimple_Currency_Response { CustomerSalesOrder = savedCustomerSalesOrder };
            #endregion
        }

        /// <summary>
        /// Registers a failure rule for the header department and for each line department not
        /// found in AcAccountDepartment, skipping blank line departments. The rules only fire when
        /// the caller runs Validate.
        /// </summary>
        private void CheckDepartmentIDIsExist(CustomerSalesOrderSimple_Currency salesOrderSimple, ref CustomerSalesOrderSimple_Currency_Validator validator)
        {
            // The helper reads the request's own header and lines, not the copies made by
            // ConvertTo in the handler.
            AcCusSalesOrderMSimple_Currency docHeader = salesOrderSimple.DocumentHeader;
            List<AcCusSalesOrderDSimple_Currency> docDetails = salesOrderSimple.DocumentDetails;

            string h_AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
            if (!string.IsNullOrWhiteSpace(h_AcAccountDepartmentID))
            {
                // A null result means no row was found. Any non-null value counts as a department
                // that exists.
                object dbExists = DatabaseIsExist_AcAccountDepartmentID(h_AcAccountDepartmentID);
                if (dbExists == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string propertyError = string.Format("AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0}", docHeader.AcAccountDepartmentID);
                        // Here the attempted value is the department ID, not the order number used
                        // by the handlers' own failures.
                        ValidationFailure validationFailure = new ValidationFailure(propertyName, propertyError, docHeader.AcAccountDepartmentID) { ErrorCode = "RecordNotExists" };
                        context.AddFailure(validationFailure);
                    });
                }
            }

            // Each rule captures its own item number and department, so every failure message
            // names the line it came from.
            foreach (var item in docDetails)
            {
                // itemNo and the department are copied into locals inside the loop, so each rule's
                // closure keeps its own line's values.
                int itemNo = item.ItemNo;
                string d_AcAccountDepartmentID = item.AcAccountDepartmentID;
                // Whitespace-only departments are skipped. A line with no department falls back to
                // the company default when the row is built.
                if (string.IsNullOrWhiteSpace(d_AcAccountDepartmentID))
                {
                    continue;
                }
                object dbExists = DatabaseIsExist_AcAccountDepartmentID(d_AcAccountDepartmentID);
                if (dbExists == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string propertyError = string.Format("Detail's AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0} ItemNo: {1}", d_AcAccountDepartmentID, itemNo.ToString());
                        ValidationFailure validationFailure = new ValidationFailure(propertyName, propertyError, d_AcAccountDepartmentID) { ErrorCode = "RecordNotExists" };
                        context.AddFailure(validationFailure);
                    });
                }
            }
        }

        /// <summary>
        /// Checks each non-blank line account number against the chart of accounts of the company
        /// that owns the order's location. The company is looked up once for all lines.
        /// </summary>
        private void CheckDetailAccountNoItemIsExist(CustomerSalesOrderSimple_Currency salesOrderSimple, ref CustomerSalesOrderSimple_Currency_Validator validator)
        {
            List<AcCusSalesOrderDSimple_Currency> docDetails = salesOrderSimple.DocumentDetails;

            // The location's company is looked up again here, separately from the handler's later
            // lookup of the same company.
            var paramAcLocationIDTemp = Db.CreateParam("AcLocationID", salesOrderSimple.DocumentHeader.AcLocationID, DbType.String);
            string acCopmanyIDTemp = Db.Scalar<string>(@"SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { paramAcLocationIDTemp });

            foreach (var item in docDetails)
            {
                int itemNo = item.ItemNo;
                string detailAccountNoItem = item.AccountNoItem;
                if (string.IsNullOrWhiteSpace(detailAccountNoItem))
                {
                    continue;
                }
                // Every line is checked against the one company found above, so all account
                // numbers must belong to the same chart of accounts.
                string AcCompanyID = acCopmanyIDTemp;
                object dbExists = DatabaseIsExist_DetailAccountNoItem(detailAccountNoItem, AcCompanyID);
                if (dbExists == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string propertyError = string.Format("Detail's AccountNoItem not exists. AccountNoItem ID: {0} ItemNo: {1}", detailAccountNoItem, itemNo.ToString());
                        // The attempted value is the account number, and the message also names
                        // the line's ItemNo, so a client can find the bad line.
                        ValidationFailure validationFailure = new ValidationFailure(propertyName, propertyError, detailAccountNoItem) { ErrorCode = "RecordNotExists" };
                        context.AddFailure(validationFailure);
                    });
                }
            }
        }

        /// <summary>
        /// Returns a non-null value when the department exists and null when it does not; callers
        /// test only for null.
        /// </summary>
        private object DatabaseIsExist_AcAccountDepartmentID(string deparmentID)
        {
            // The command runs on the Db connection. Its scalar result is 1 when the department
            // exists and null when the query returns no row.
            IDbCommand cmdCheckExists = Db.CreateCommand();
            cmdCheckExists.CommandText = @"SELECT 1 As Record FROM AcAccountDepartment WHERE AcAccountDepartmentID = @AcAccountDepartmentID";
            cmdCheckExists.CommandType = CommandType.Text;
            IDbDataParameter paramAcAccountDepartmentID = Db.CreateParam("AcAccountDepartmentID", deparmentID);
            cmdCheckExists.Parameters.Add(paramAcAccountDepartmentID);
            object dbExists = cmdCheckExists.ExecuteScalar();
            return dbExists;
        }

        /// <summary>
        /// An account number counts as existing only within the given company. The same number
        /// under another company does not match.
        /// </summary>
        private object DatabaseIsExist_DetailAccountNoItem(string AccountNoItem, string AcCompanyID)
        {
            IDbCommand cmdCheckExists = Db.CreateCommand();
            // Both the account number and the company must match one row. For example, an account
            // found only under another company returns null.
            cmdCheckExists.CommandText = @"SELECT 1 As Record FROM AcAccountChart WHERE AccountNo = @AccountNo AND AcCompanyID = @AcCompanyID";
            cmdCheckExists.CommandType = CommandType.Text;
            IDbDataParameter paramAccountNo = Db.CreateParam("AccountNo", AccountNoItem);
            IDbDataParameter paramAcCompanyIDTemp = Db.CreateParam("AcCompanyID", AcCompanyID);
            cmdCheckExists.Parameters.Add(paramAccountNo);
            cmdCheckExists.Parameters.Add(paramAcCompanyIDTemp);
            object dbExists = cmdCheckExists.ExecuteScalar();
            return dbExists;
        }

    }
}
