/*
 * Handles three authenticated ServiceStack requests that create, cancel and rebuild a customer
 * quotation, stored as a header row in AcCusQuotationM and line rows in AcCusQuotationD. Create
 * and re-create share one path. A shape validator runs first. Database existence queries then add
 * always-failing custom rules to a CustomerQuotationSimpleValidator, whose Validate call throws a
 * ValidationException listing the failures found so far. The header and lines are filled from the
 * request, the location's company settings and the customer's defaults, saved in one transaction,
 * and passed to the dbo.pfPostCusQuotation procedure. Cancel checks that the quotation exists and
 * is unmatched, then voids it through a stored procedure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using ServiceStack;
using ServiceStack.Data;
using ServiceStack.OrmLite;
using ServiceStack.Text;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;

using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack rejects any call to these endpoints that lacks an authenticated session, before
    /// a method body runs.
    /// </summary>
    [ServiceStack.Authenticate]
    public class CustomerQuotationsSimpleService : Service
    {
        private const int PageCount = 20;

        #region CreateCustomerQuotationSimple

        /// <summary>
        /// Creates a new quotation whose number comes from the request. Order matters here: every
        /// lookup and validation finishes before the transaction opens, so a rejected request
        /// writes nothing. The header and lines are then saved and committed together, and only
        /// after the commit does the posting procedure run. The caller needs the
        /// CustomerQuotation-Transaction.ADD permission, which ServiceStack checks before the body
        /// runs.
        /// </summary>
        [RequiredPermission("CustomerQuotation-Transaction.ADD")]
        public object Post(CreateCustomerQuotationSimple request)
        {
            #region Convert Properties

            // ConvertTo maps the request DTOs onto the Simple row types by matching property
            // names. From here on docHeader and docDetails are only read, while docHeaderNew and
            // docDetailsNew are the full rows that get saved.
            AcCusQuotationMSimple docHeader = request.CustomerQuotation.DocumentHeader.ConvertTo<AcCusQuotationMSimple>();
            List<AcCusQuotationDSimple> docDetails = request.CustomerQuotation.DocumentDetails.ConvertTo<List<AcCusQuotationDSimple>>();
            AcCusQuotationM docHeaderNew = new AcCusQuotationM();
            List<AcCusQuotationD> docDetailsNew = new List<AcCusQuotationD>();

            #endregion

            #region Validation

            // Runs the request-shape rules first and throws on any failure, so the database
            // queries below never see a request that fails them.
            CustomerQuotationSimple_Add_Validator addValidator = new CustomerQuotationSimple_Add_Validator();
            ValidationResult results = new ValidationResult();

            results = addValidator.Validate(request.CustomerQuotation);
            if (!results.IsValid) { throw results.ToException(); }

            // This validator instance collects rules as the checks below find problems. Each rule
            // added with Custom fails unconditionally when evaluated, so the added rules act as
            // the error list, and the later Validate calls turn them into one exception.
            CustomerQuotationSimpleValidator validator = new CustomerQuotationSimpleValidator();

            #region Document Header

            #region Check if document ID exists

            // Existence probe: the query returns 1 for a matching row, and ExecuteScalar yields
            // null when the result set has no rows. A null result therefore means the quotation
            // number is not yet in use.
            System.Data.IDbCommand cmd_DbIsExists_Header_AcCusQuotationMID = Db.CreateCommand();
            cmd_DbIsExists_Header_AcCusQuotationMID.CommandText = "SELECT 1 As Record FROM AcCusQuotationM WHERE AcCusQuotationMID = @AcCusQuotationMID";
            cmd_DbIsExists_Header_AcCusQuotationMID.CommandType = CommandType.Text;
            IDbDataParameter param_DbIsExists_Header_AcCusQuotationMID = Db.CreateParam("AcCusQuotationMID", docHeader.AcCusQuotationMID);
            cmd_DbIsExists_Header_AcCusQuotationMID.Parameters.Add(param_DbIsExists_Header_AcCusQuotationMID);

            // A non-null result means the number is already taken and creation is refused, so
            // Db.Save further down never overwrites an existing header.
            if (cmd_DbIsExists_Header_AcCusQuotationMID.ExecuteScalar() != null)
            {
                // The lambda does not run here. RuleFor(r => r) targets the whole quotation, and
                // the closure captures docHeader, so its values are read only when
                // validator.Validate runs further down.
                validator
                .RuleFor(r => r)
                .Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Record already exists. Quotation Number: {0}", docHeader.AcCusQuotationMID);
                    // ValidationFailure takes the property name, the message, the attempted value
                    // and an error code. Here the quotation number is the attempted value, and
                    // RecordExists is the code a client can test for.
                    var fail = new ValidationFailure(propName, message, docHeader.AcCusQuotationMID, "RecordExists");
                    context.AddFailure(fail);
                });
            }

            #endregion

            #region Check if LocationID exists

            System.Data.IDbCommand cmd_DbIsExists_Header_AcLocationID = Db.CreateCommand();
            cmd_DbIsExists_Header_AcLocationID.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmd_DbIsExists_Header_AcLocationID.CommandType = CommandType.Text;
            IDbDataParameter param_DbIsExists_Header_AcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            cmd_DbIsExists_Header_AcLocationID.Parameters.Add(param_DbIsExists_Header_AcLocationID);

            // Unlike the quotation check, a null result is the failing case here. The location
            // must already exist because the company, and through it every default account number,
            // is read from it further down.
            if (cmd_DbIsExists_Header_AcLocationID.ExecuteScalar() == null)
            {
                validator
                .RuleFor(r => r)
                .Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var fail = new ValidationFailure(propName, message, docHeader.AcCusQuotationMID, "RecordNotExists");
                    context.AddFailure(fail);
                });
            }

            #endregion

            #region Check if CustomerID exists

            // The same probe runs for the customer, whose term, salesman and currency are copied
            // onto the header later; a missing customer adds a Customer not exists failure.
            System.Data.IDbCommand cmd_DbIsExists_Header_IDispatchAddress = Db.CreateCommand();
            cmd_DbIsExists_Header_IDispatchAddress.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            cmd_DbIsExists_Header_IDispatchAddress.CommandType = CommandType.Text;
            IDbDataParameter param_DbIsExists_Header_IDispatchAddress = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID);
            cmd_DbIsExists_Header_IDispatchAddress.Parameters.Add(param_DbIsExists_Header_IDispatchAddress);

            if (cmd_DbIsExists_Header_IDispatchAddress.ExecuteScalar() == null)
            {
                validator
                .RuleFor(r => r)
                .Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    var fail = new ValidationFailure(propName, message, docHeader.AcCusQuotationMID, "RecordNotExists");
                    context.AddFailure(fail);
                });
            }

            #endregion

            #region Check if SalesmanID exists

            // Records whether the request supplied its own salesman. The header later takes either
            // that value or the customer's default.
            bool boolSalesmanChanged = false;

            // Only null skips the lookup. An empty string counts as supplied: it is queried
            // against AcSalesman and, unless such a row exists, fails as Salesman not exists.
            if (docHeader.AcSalesmanID == null)
            {
                boolSalesmanChanged = false;
            }
            else
            {
                boolSalesmanChanged = true;

                System.Data.IDbCommand cmd_DbIsExists_Header_AcSalesmanID = Db.CreateCommand();
                cmd_DbIsExists_Header_AcSalesmanID.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                cmd_DbIsExists_Header_AcSalesmanID.CommandType = CommandType.Text;
                IDbDataParameter param_DbIsExists_Header_AcAddressBookID_Presonnel = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID);
                cmd_DbIsExists_Header_AcSalesmanID.Parameters.Add(param_DbIsExists_Header_AcAddressBookID_Presonnel);

                if (cmd_DbIsExists_Header_AcSalesmanID.ExecuteScalar() == null)
                {
                    validator
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        var fail = new ValidationFailure(propName, message, docHeader.AcCusQuotationMID, "RecordNotExists");
                        context.AddFailure(fail);
                    });
                }
            }

            #endregion

            // Evaluates every rule added so far in one pass. A request with both an unknown
            // location and an unknown customer therefore gets both failures in one response, not
            // just the first.
            results = validator.Validate(request.CustomerQuotation);
            if (!results.IsValid) { throw results.ToException(); }

            // The location's company decides which AcCompanySystemSetting row and which stock view
            // rows apply. The location was just shown to exist, so this scalar finds its row.
            IDbDataParameter companyIDParam = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
            string strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { companyIDParam });
            // This fixed name is written to the CreateBy and EditBy audit columns of every header
            // and line saved below.
            string strUser = "WEB API";

            List<AcCompanySystemSetting> listCompanySetting = null;
            IDbDataParameter cpmParam = Db.CreateParam("AcCompanyID", strAcCompanyID, null, DbType.String);
            // Reads the company's default ledger accounts, department and job. The code indexes
            // listCompanySetting[0] without a count check, so it relies on the company having a
            // settings row. With none, the first index throws ArgumentOutOfRangeException rather
            // than a validation message.
            listCompanySetting = Db.SqlList<AcCompanySystemSetting>(@"SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, 
                AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, 
                AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new IDbDataParameter[] { cpmParam });

            List<AcCustomer> listCustomer = null;
            IDbDataParameter cusParam = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, null, DbType.String);
            // Reads the customer's defaults. The customer was validated above, so listCustomer[0]
            // has a row; only the four selected columns are filled in the AcCustomer objects.
            listCustomer = Db.SqlList<AcCustomer>(@"SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer 
                WHERE AcCustomerID = @AcCustomerID", new IDbDataParameter[] { cusParam });

            #endregion

            #region Header

            // The department, job, and the trade, tax and discount accounts on the header all come
            // from the company settings, not from the request.
            docHeaderNew.AcAccountDepartmentID = listCompanySetting[0].AcAccountDepartmentID;
            docHeaderNew.AcAccountJobID = listCompanySetting[0].AcAccountJobID;
            docHeaderNew.AcCompanyID = strAcCompanyID;
            docHeaderNew.AccountNoDiscount = listCompanySetting[0].AccountNoSalesDiscount;
            docHeaderNew.AccountNoTax = listCompanySetting[0].AccountNoSalesTax;
            docHeaderNew.AccountNoTrade = listCompanySetting[0].AccountNoTradeDebtorControl;
            // Columns the simple request has no field for are set to empty strings or zero rather
            // than left null.
            docHeaderNew.AcCountryID = "";
            // The currency comes from the customer, while the rate is fixed at 1 further down.
            docHeaderNew.AcCurrencyID = listCustomer[0].AcCurrencyID;
            docHeaderNew.AcCusQuotationMID = docHeader.AcCusQuotationMID;
            docHeaderNew.AcCustomerID = docHeader.AcCustomerID;
            docHeaderNew.AcLocationID = docHeader.AcLocationID;

            // Example: with AcSalesmanID null on a customer whose default salesman is S01, the
            // header saves S01. A request naming S02 saves S02, after the lookup above confirmed
            // it exists.
            if (boolSalesmanChanged)
            {
                docHeaderNew.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                docHeaderNew.AcSalesmanID = listCustomer[0].AcSalesmanID;
            }

            docHeaderNew.AcTermID = listCustomer[0].AcTermID;
            docHeaderNew.CreateBy = strUser;
            // Both the creation and edit stamps use the web server's local clock.
            docHeaderNew.CreateDate = DateTime.Now;
            docHeaderNew.CurrencyRate = 1;
            // The three document totals are summed from the request lines, not taken from the
            // request header. Example: lines with gross 100 and 50, discounts 10 and 0, and total
            // prices 90 and 50 give gross 150, discount 10 and total price 140. With no lines,
            // each sum is 0.
            docHeaderNew.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            docHeaderNew.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            docHeaderNew.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            docHeaderNew.DocumentNetAmount = docHeaderNew.DocumentItemTotalPrice;
            docHeaderNew.DocumentCentBalance = docHeader.DocumentCentBalance;
            // The net amount equals the item total because the document-level discount is fixed at
            // 0. The request's cent balance is then added, so a total of 140 with a cent balance
            // of 0.02 gives a final amount of 140.02.
            docHeaderNew.DocumentFinalAmount = docHeaderNew.DocumentNetAmount + docHeaderNew.DocumentCentBalance;
            // Date strips the time part, so a request date at 14:30 is stored as midnight of that
            // day. The delivery date is handled the same way.
            docHeaderNew.DocumentDate = docHeader.DocumentDate.Date;
            docHeaderNew.DeliveryDate = docHeader.DeliveryDate.Date;
            docHeaderNew.DocumentDiscountAmount = 0;
            docHeaderNew.DocumentDiscountType = "";
            // GST is switched off on this document (IsEnableGST is N), so each with-GST and
            // without-GST figure is the same plain total.
            docHeaderNew.DocumentItemDiscountAmountWithGST = docHeaderNew.DocumentItemDiscountTotal;
            docHeaderNew.DocumentItemDiscountAmountWithoutGST = docHeaderNew.DocumentItemDiscountTotal;
            docHeaderNew.DocumentItemGrossTotalWithGST = docHeaderNew.DocumentItemGrossTotal;
            docHeaderNew.DocumentItemGrossTotalWithoutGST = docHeaderNew.DocumentItemGrossTotal;
            // GST amounts are zero in both document and local currency, matching the zero GST
            // percent set on every line.
            docHeaderNew.DocumentItemGSTAmount = 0;
            docHeaderNew.DocumentItemLocalGSTAmount = 0;
            docHeaderNew.DocumentItemTotalPriceWithGST = docHeaderNew.DocumentItemTotalPrice;
            docHeaderNew.DocumentItemTotalPriceWithoutGST = docHeaderNew.DocumentItemTotalPrice;
            // With CurrencyRate at 1, the local-currency fields are filled with document-currency
            // figures instead of converted ones.
            docHeaderNew.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            docHeaderNew.DocumentLocalDiscountAmount = 0;
            docHeaderNew.DocumentLocalFinalAmount = docHeaderNew.DocumentFinalAmount;
            docHeaderNew.DocumentLocalItemDiscountTotalWithGST = docHeaderNew.DocumentItemDiscountTotal;
            docHeaderNew.DocumentLocalItemDiscountTotalWithoutGST = docHeaderNew.DocumentItemDiscountTotal;
            docHeaderNew.DocumentLocalItemGrossTotal = docHeaderNew.DocumentItemGrossTotal;
            docHeaderNew.DocumentLocalItemGrossTotalWithGST = docHeaderNew.DocumentItemGrossTotal;
            docHeaderNew.DocumentLocalItemGrossTotalWithoutGST = docHeaderNew.DocumentItemGrossTotal;
            docHeaderNew.DocumentLocalItemTotalPrice = docHeaderNew.DocumentItemTotalPrice;
            docHeaderNew.DocumentLocalNetAmount = docHeader.DocumentNetAmount;
            docHeaderNew.DocumentNote = "";
            docHeaderNew.DocumentRemark = docHeader.DocumentRemark;
            docHeaderNew.DocumentValidityTerm = docHeader.DocumentValidityTerm;
            docHeaderNew.DocumentDeliveryTerm = docHeader.DocumentDeliveryTerm;
            docHeaderNew.DocumentYourReference = docHeader.DocumentYourReference;
            docHeaderNew.DocumentCC = docHeader.DocumentCC;
            docHeaderNew.DocumentPaymentTerm = docHeader.DocumentPaymentTerm;
            docHeaderNew.EditBy = strUser;
            docHeaderNew.EditDate = DateTime.Now;
            docHeaderNew.ExportDeclarationNumber = "";
            docHeaderNew.ExtraRemark1 = docHeader.ExtraRemark1;
            docHeaderNew.ExtraRemark2 = docHeader.ExtraRemark2;
            docHeaderNew.ExtraRemark3 = docHeader.ExtraRemark3;
            docHeaderNew.ExtraRemark4 = docHeader.ExtraRemark4;

            #region Hardcoding

            // Fixed flags: the quotation is saved as not cancelled, with GST, SLT and SVT disabled
            // and cent rounding on.
            docHeaderNew.IsCancel = "N";
            docHeaderNew.IsEnableGST = "N";
            docHeaderNew.IsEnableSLT = "N";
            docHeaderNew.IsEnableSVT = "N";
            docHeaderNew.IsRoundCent = "Y";

            #endregion

            // The reference, ship-to address and contact fields pass straight through from the
            // request without checks.
            docHeaderNew.RefDocumentNo = docHeader.RefDocumentNo;
            docHeaderNew.ShipToAddress1 = docHeader.ShipToAddress1;
            docHeaderNew.ShipToAddress2 = docHeader.ShipToAddress2;
            docHeaderNew.ShipToAddress3 = docHeader.ShipToAddress3;
            docHeaderNew.ShipToAddress4 = docHeader.ShipToAddress4;
            docHeaderNew.ShipToAttention = docHeader.ShipToAttention;
            docHeaderNew.ShipToContact1 = docHeader.ShipToContact1;
            docHeaderNew.ShipToContact2 = docHeader.ShipToContact2;
            docHeaderNew.ShipToFax = docHeader.ShipToFax;
            docHeaderNew.ShipToPhone1 = docHeader.ShipToPhone1;
            docHeaderNew.ShipToPhone2 = docHeader.ShipToPhone2;
            docHeaderNew.ShipToRemark = docHeader.ShipToRemark;
            docHeaderNew.ShipToShipVia = docHeader.ShipToShipVia;
            docHeaderNew.SSTExemptionCertNumber = "";
            // Stamp starts at 0 on both the header and the lines.
            docHeaderNew.Stamp = 0;

            #endregion

            #region Detail

            // Builds one AcCusQuotationD per request line, in request order. Each pass looks up
            // the stock in the company's view, checks it and fills the row; nothing is written to
            // the database inside this loop.
            foreach (var detRow in docDetails)
            {
                List<Acvw_AcStockCompany> listStockCodeCompany = new List<Acvw_AcStockCompany>();

                // A line with both IDs exactly empty needs no stock. It gets a blank view row, so
                // it passes the count check, and its null accounts fall back to the company
                // defaults below. Null IDs, or one empty and one set, take the lookup path
                // instead.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany stock = new Acvw_AcStockCompany();
                    listStockCodeCompany.Add(stock);
                }
                else
                {
                    // The stock must match on company, stock ID and unit of measure together. A
                    // stock known only to another company, or under another unit, returns no rows.
                    IDbDataParameter stockIDParam = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                    IDbDataParameter stockUOMIDParam = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);
                    listStockCodeCompany = Db.SqlList<Acvw_AcStockCompany>(@"SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, 
                        AccountNoSalesReturn FROM Acvw_AcStockCompany 
                        WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new IDbDataParameter[] { cpmParam, stockIDParam, stockUOMIDParam });
                }

                // An empty result adds a Stock not exists rule naming both IDs of this line.
                // detRow is the foreach variable, so each closure keeps its own line's values.
                if (listStockCodeCompany.Count == 0)
                {
                    validator
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var fail = new ValidationFailure(propName, message, docHeader.AcCusQuotationMID, "RecordNotExists");
                        context.AddFailure(fail);
                    });
                }

                // Validation runs inside the loop, so the first line with an unknown stock throws
                // at once and later lines are never looked up.
                results = validator.Validate(request.CustomerQuotation);
                if (!results.IsValid) { throw results.ToException(); }

                AcCusQuotationD docDetailNew = new AcCusQuotationD();
                // Each line gets a new GUID string as its key, so Db.Save inserts it rather than
                // updating an existing line.
                docDetailNew.AcCusQuotationDID = Guid.NewGuid().ToString();
                docDetailNew.AcCusQuotationMID = docHeader.AcCusQuotationMID;
                docDetailNew.ItemNo = detRow.ItemNo;
                // The display sequence follows the caller's ItemNo unchanged; gaps or duplicates
                // in ItemNo are stored as given.
                docDetailNew.ItemDisplaySeq = detRow.ItemNo;
                docDetailNew.AcCompanyID = strAcCompanyID;
                docDetailNew.AcStockID = detRow.AcStockID;
                docDetailNew.AcStockUOMID = detRow.AcStockUOMID;
                docDetailNew.ItemUnitPrice = detRow.ItemUnitPrice;
                docDetailNew.ItemQuantity = detRow.ItemQuantity;
                docDetailNew.ItemGrossTotal = detRow.ItemGrossTotal;
                docDetailNew.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                docDetailNew.ItemDiscountAmount = detRow.ItemDiscountAmount;
                docDetailNew.ItemTotalPrice = detRow.ItemTotalPrice;
                // Line amounts are copied as sent. This code does not recompute gross, discount or
                // total from unit price and quantity, so the caller must send consistent figures.
                docDetailNew.ItemCurrencyRate = 1;
                docDetailNew.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                docDetailNew.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                docDetailNew.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                docDetailNew.ItemRemark1 = detRow.ItemRemark1;
                docDetailNew.ItemRemark2 = "";
                docDetailNew.CreateBy = strUser;
                docDetailNew.CreateDate = DateTime.Now;
                docDetailNew.EditBy = strUser;
                docDetailNew.EditDate = DateTime.Now;
                docDetailNew.Stamp = 0;

                #region Hardcoding

                // Lines carry no tax code and a 0 percent GST rate. Each price, gross, discount
                // and total variant below copies the matching request amount, and the GST amounts
                // are zero.
                docDetailNew.AcTaxID = "";
                docDetailNew.ItemIsGSTInclusive = "Y";
                docDetailNew.ItemIsCapitalGoods = "N";
                docDetailNew.ItemGSTPercent = 0;
                docDetailNew.ItemUnitPriceInput = detRow.ItemUnitPrice;
                docDetailNew.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                docDetailNew.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                docDetailNew.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                docDetailNew.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                docDetailNew.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                docDetailNew.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                docDetailNew.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                docDetailNew.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                docDetailNew.ItemGSTAmount = 0;
                docDetailNew.ItemLocalGSTAmount = 0;
                docDetailNew.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                docDetailNew.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                docDetailNew.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                docDetailNew.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                docDetailNew.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                docDetailNew.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                #endregion

                // Picks the revenue account for each line. A negative quantity uses the
                // sales-return account; zero or positive uses the sales account. The stock's own
                // account is preferred, with the company's account used when it is null or empty.
                // Example: quantity -2 on a stock with no return account takes the company's
                // AccountNoSalesReturn.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(listStockCodeCompany[0].AccountNoSalesReturn))
                    {
                        docDetailNew.AccountNoItem = listStockCodeCompany[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        docDetailNew.AccountNoItem = listCompanySetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(listStockCodeCompany[0].AccountNoSales))
                    {
                        docDetailNew.AccountNoItem = listStockCodeCompany[0].AccountNoSales;
                    }
                    else
                    {
                        docDetailNew.AccountNoItem = listCompanySetting[0].AccountNoSales;
                    }
                }

                // The GST account, department and job come from the company settings for every
                // line, whatever the stock.
                docDetailNew.AccountNoGST = listCompanySetting[0].AccountNoGSTOutputControl;
                docDetailNew.AcAccountDepartmentID = listCompanySetting[0].AcAccountDepartmentID;
                docDetailNew.AcAccountJobID = listCompanySetting[0].AcAccountJobID;
                docDetailNew.AcTariffID = "";
                // The barcode comes from the stock view row; the blank row used for lines without
                // stock leaves it null.
                docDetailNew.StockBarcode = listStockCodeCompany[0].StockBarcode;
                docDetailNew.ItemRemark3 = "";

                docDetailsNew.Add(docDetailNew);
            }

            #endregion

            #endregion

            #region Process Data

            // Raises the command timeout to 600 seconds for the commands that follow on this
            // connection, including the saves and the posting procedure.
            Db.SetCommandTimeout(600);

            // The header and every line are saved under this one transaction, so a failure on any
            // row leaves none of them stored.
            var transaction = Db.OpenTransaction();

            try
            {
                // Db.Save inserts when no row with the key exists and updates otherwise. The
                // duplicate check above makes this an insert.
                Db.Save(docHeaderNew);

                foreach (var detRow in docDetailsNew)
                {
                    Db.Save(detRow);
                }

                // The commit happens before posting, so the rows stay stored even if the posting
                // step below fails.
                transaction.Commit();
            }
            catch (Exception ex)
            {
                // After the rollback, the database error is wrapped as a DocumentSaving failure.
                // Validate always fails once this rule is added, so the throw always happens and
                // execution never reaches posting.
                transaction.Rollback();

                validator
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        var message = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}",
                        docHeader.AcCusQuotationMID, Environment.NewLine, ex.Message);
                        var fail = new ValidationFailure(propName, message, docHeader.AcCusQuotationMID, "DocumentSaving");
                        context.AddFailure(fail);
                    });

                results = validator.Validate(request.CustomerQuotation);
                if (!results.IsValid) { throw results.ToException(); }
            }

            // Post Document

            string strPostingSteps = string.Empty;

            try
            {
                // The step name is set before the command is built, so any failure in this block
                // reports it in the message.
                strPostingSteps = "Posting Document";

                System.Data.IDbCommand cmd_PostDocument = Db.CreateCommand();
                // The posting procedure receives the quotation number as its only parameter and
                // runs after the commit, outside the save transaction.
                cmd_PostDocument.CommandText = "EXEC dbo.pfPostCusQuotation @DocumentNumber";
                cmd_PostDocument.CommandType = CommandType.Text;
                cmd_PostDocument.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusQuotationMID));
                cmd_PostDocument.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // A posting failure becomes a DocumentPosting validation error, but the header and
                // lines saved above remain committed. The caller receives an error for a quotation
                // that is nonetheless stored.
                validator
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                        var message = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}",
                        strPostingSteps, docHeader.AcCusQuotationMID, Environment.NewLine, ex.Message);
                        var fail = new ValidationFailure(propName, message, docHeader.AcCusQuotationMID, "DocumentPosting");
                        context.AddFailure(fail);
                    });

                results = validator.Validate(request.CustomerQuotation);
                if (!results.IsValid) { throw results.ToException(); }
            }

            // The response is read back from the tables rather than built from the request. The
            // header uses a filtered single-row query, while the lines come from Db.Select over
            // the whole AcCusQuotationDSimple table, filtered and ordered by ItemNo in memory.
            var dtCustomerQuotation = new CustomerQuotationSimple
            {
                DocumentHeader = Db.Single<AcCusQuotationMSimple>(x => x.AcCusQuotationMID == docHeader.AcCusQuotationMID),
                DocumentDetails = (from p in Db.Select<AcCusQuotationDSimple>()
                                   where p.AcCusQuotationMID == docHeader.AcCusQuotationMID
                                   orderby p.ItemNo
                                   select p).ToList()
            };

            // The response carries the document as stored after saving and posting.
            return new CreateCustomerQuotationSimpleResponse
            {
                CustomerQuotation = dtCustomerQuotation
            };

            #endregion
        }

        #endregion CreateCustomerQuotationSimple

        #region CancelCustomerQuotationSimple

        /// <summary>
        /// Cancels an existing quotation by voiding it through a stored procedure. This method
        /// deletes no rows itself; afterwards it stamps the edit fields. It needs
        /// CustomerQuotation-Transaction.UPDATE and refuses quotations that have already been
        /// matched.
        /// </summary>
        [RequiredPermission("CustomerQuotation-Transaction.UPDATE")]
        public object Post(CancelCustomerQuotationSimple request)
        {
            #region Assign Value

            // No shape validator runs on this path; the existence query below is the first check
            // on the number.
            string strAcCusQuotationMID = request.AcCusQuotationMID;
            string strUser = "WEB API";

            #endregion

            #region Validation

            ValidationResult results = new ValidationResult();
            CustomerQuotationSimpleValidator validator = new CustomerQuotationSimpleValidator();

            #region Check if Record exists

            // Here a missing quotation is the failure, the reverse of the create check.
            System.Data.IDbCommand cmd_DbIsExists_Header_AcCusQuotationMID = Db.CreateCommand();
            cmd_DbIsExists_Header_AcCusQuotationMID.CommandText = "SELECT 1 As Record FROM AcCusQuotationM WHERE AcCusQuotationMID = @AcCusQuotationMID";
            cmd_DbIsExists_Header_AcCusQuotationMID.CommandType = CommandType.Text;
            IDbDataParameter param_DbIsExists_Header_AcCusQuotationMID = Db.CreateParam("AcCusQuotationMID", strAcCusQuotationMID);
            cmd_DbIsExists_Header_AcCusQuotationMID.Parameters.Add(param_DbIsExists_Header_AcCusQuotationMID);

            if (cmd_DbIsExists_Header_AcCusQuotationMID.ExecuteScalar() == null)
            {
                validator
                .RuleFor(r => r)
                .Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Record not exists. Quotation Number: {0}", strAcCusQuotationMID);
                    var fail = new ValidationFailure(propName, message, strAcCusQuotationMID, "RecordNotExists");
                    context.AddFailure(fail);
                });
            }

            #endregion

            #region Check if Record already been matched

            // The quotation counts as matched when a match row of type Quotation has a
            // TotalMatchQuantity above zero. A match row at zero does not block cancelling.
            System.Data.IDbCommand cmd_DbIsExists_Header_AcCusQuotationMatchH = Db.CreateCommand();
            cmd_DbIsExists_Header_AcCusQuotationMatchH.CommandText = "SELECT 1 As Record FROM AcCusQuotationMatchH WHERE DocumentNo = @AcCusQuotationMID AND DocumentType = 'Quotation' AND TotalMatchQuantity > 0";
            cmd_DbIsExists_Header_AcCusQuotationMatchH.CommandType = CommandType.Text;
            IDbDataParameter param_DbIsExists_Header_AcCusQuotationMatchH = Db.CreateParam("AcCusQuotationMID", strAcCusQuotationMID);
            cmd_DbIsExists_Header_AcCusQuotationMatchH.Parameters.Add(param_DbIsExists_Header_AcCusQuotationMatchH);

            if (cmd_DbIsExists_Header_AcCusQuotationMatchH.ExecuteScalar() != null)
            {
                validator
                .RuleFor(r => r)
                .Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    var message = string.Format("Not allowed to cancel since record already been matched. Quotation Number: {0}", strAcCusQuotationMID);
                    var fail = new ValidationFailure(propName, message, strAcCusQuotationMID, "RecordMatched");
                    context.AddFailure(fail);
                });
            }

            #endregion

            // The document is loaded before validation because the validator runs against it
            // rather than a request body. When the quotation is missing, Db.Single yields a null
            // header and the line list is empty.
            var dtCustomerQuotation = new CustomerQuotationSimple
            {
                DocumentHeader = Db.Single<AcCusQuotationMSimple>(x => x.AcCusQuotationMID == strAcCusQuotationMID),
                DocumentDetails = (from x in Db.Select<AcCusQuotationDSimple>(p => p.AcCusQuotationMID == strAcCusQuotationMID)
                                   orderby x.ItemNo
                                   select x).ToList()
            };

            // Throws with every failure added above; when both checks pass, processing continues.
            results = validator.Validate(dtCustomerQuotation);
            if (!results.IsValid) { throw results.ToException(); }

            #endregion

            #region Process Data

            // The void call and the audit update run without a transaction. If the update fails
            // after the procedure succeeded, the procedure's work stays in place.
            try
            {
                // Called as a stored procedure with the document number, the fixed document type
                // Quotation and the fixed user name as AcUserID.
                System.Data.IDbCommand cmd_ProcessData_WriteOff = Db.CreateCommand();
                cmd_ProcessData_WriteOff.CommandText = "pfAcDocumentMatchHVoidDocument";
                cmd_ProcessData_WriteOff.CommandType = CommandType.StoredProcedure;

                IDbDataParameter param_ProcessData_WriteOff_DocumentNo = Db.CreateParam("DocumentNo", strAcCusQuotationMID);
                IDbDataParameter param_ProcessData_WriteOff_DocumentType = Db.CreateParam("DocumentType", "Quotation");
                IDbDataParameter param_ProcessData_WriteOff_AcUserID = Db.CreateParam("AcUserID", strUser);
                cmd_ProcessData_WriteOff.Parameters.Add(param_ProcessData_WriteOff_DocumentNo);
                cmd_ProcessData_WriteOff.Parameters.Add(param_ProcessData_WriteOff_DocumentType);
                cmd_ProcessData_WriteOff.Parameters.Add(param_ProcessData_WriteOff_AcUserID);

                cmd_ProcessData_WriteOff.ExecNonQuery();

                StringBuilder sbProcessData = new StringBuilder();
                // Both statements go in one command text, one per line, and share the two
                // parameters. EditDate uses GETDATE(), so it follows the database server's clock,
                // unlike the DateTime.Now stamps in the create path.
                sbProcessData.AppendLine("UPDATE AcCusQuotationM SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcCusQuotationMID = @AcCusQuotationMID");
                sbProcessData.AppendLine("UPDATE AcCusQuotationD SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcCusQuotationMID = @AcCusQuotationMID");

                System.Data.IDbCommand cmd_ProcessData = Db.CreateCommand();
                cmd_ProcessData.CommandText = sbProcessData.ToString();
                cmd_ProcessData.CommandType = CommandType.Text;

                IDbDataParameter param_ProcessData_AcCusQuotationMID = Db.CreateParam("AcCusQuotationMID", strAcCusQuotationMID);
                IDbDataParameter param_ProcessData_EditBy = Db.CreateParam("EditBy", strUser);
                cmd_ProcessData.Parameters.Add(param_ProcessData_AcCusQuotationMID);
                cmd_ProcessData.Parameters.Add(param_ProcessData_EditBy);

                cmd_ProcessData.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Any error from either command becomes a DocumentPosting failure that carries the
                // database message. The rule always fails, so the method throws here.
                validator
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                        var message = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}",
                        strAcCusQuotationMID, Environment.NewLine, ex.Message);
                        var fail = new ValidationFailure(propName, message, strAcCusQuotationMID, "DocumentPosting");
                        context.AddFailure(fail);
                    });

                results = validator.Validate(dtCustomerQuotation);
                if (!results.IsValid) { throw results.ToException(); }
            }

            #endregion

            // Returns the document as loaded before the void and the audit update ran, so the new
            // EditBy and EditDate values, and anything the procedure changed, do not appear in the
            // response.
            return new CancelCustomerQuotationSimpleResponse
            {
                CustomerQuotation = dtCustomerQuotation
            };
        }

        #endregion CancelCustomerQuotationSimple

        #region ReCreateCustomerQuotationSimple

        /// <summary>
        /// Replaces an existing quotation with the request's content under the same number. It
        /// validates like create, but requires the number to exist and be unmatched. It then
        /// deletes the old rows and saves the new ones within one transaction before posting. It
        /// needs CustomerQuotation-Transaction.UPDATE.
        /// </summary>
        [RequiredPermission("CustomerQuotation-Transaction.UPDATE")]
        public object Post(ReCreateCustomerQuotationSimple request)
        {
            #region Convert Properties

            // Same conversion as in create. The new rows are built entirely from the request plus
            // lookups, so nothing from the old quotation's rows is carried into them.
            AcCusQuotationMSimple docHeader = request.CustomerQuotation.DocumentHeader.ConvertTo<AcCusQuotationMSimple>();
            List<AcCusQuotationDSimple> docDetails = request.CustomerQuotation.DocumentDetails.ConvertTo<List<AcCusQuotationDSimple>>();
            AcCusQuotationM docHeaderNew = new AcCusQuotationM();
            List<AcCusQuotationD> docDetailsNew = new List<AcCusQuotationD>();

            #endregion

            #region Validation

            // Request-shape rules run first, so a malformed request is rejected before the old
            // quotation is queried or touched.
            CustomerQuotationSimple_Add_Validator addValidator = new CustomerQuotationSimple_Add_Validator();
            ValidationResult results = new ValidationResult();

            results = addValidator.Validate(request.CustomerQuotation);
            if (!results.IsValid) { throw results.ToException(); }

            CustomerQuotationSimpleValidator validator = new CustomerQuotationSimpleValidator();

            #region Document Header

            // The reverse of create's check: a missing quotation is refused because there is
            // nothing to replace.
            System.Data.IDbCommand cmd_DbIsExists_Header_AcCusQuotationMID = Db.CreateCommand();
            cmd_DbIsExists_Header_AcCusQuotationMID.CommandText = "SELECT 1 As Record FROM AcCusQuotationM WHERE AcCusQuotationMID = @AcCusQuotationMID";
            cmd_DbIsExists_Header_AcCusQuotationMID.CommandType = CommandType.Text;
            IDbDataParameter param_DbIsExists_Header_AcCusQuotationMID = Db.CreateParam("AcCusQuotationMID", docHeader.AcCusQuotationMID);
            cmd_DbIsExists_Header_AcCusQuotationMID.Parameters.Add(param_DbIsExists_Header_AcCusQuotationMID);

            if (cmd_DbIsExists_Header_AcCusQuotationMID.ExecuteScalar() == null)
            {
                validator
                .RuleFor(r => r)
                .Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Record not exists. Quotation Number: {0}", docHeader.AcCusQuotationMID);
                    var fail = new ValidationFailure(propName, message, docHeader.AcCusQuotationMID, "RecordExists");
                    context.AddFailure(fail);
                });
            }

            #endregion

            #region Check if Record already been matched

            System.Data.IDbCommand cmd_DbIsExists_Header_AcCusQuotationMatchH = Db.CreateCommand();
            // Any match row of type Quotation with TotalMatchQuantity above zero blocks the
            // rebuild. TOP 1 returns a document number, which is non-null exactly when such a row
            // exists.
            cmd_DbIsExists_Header_AcCusQuotationMatchH.CommandText = "SELECT TOP 1 DocumentNo FROM AcCusQuotationMatchH WHERE TotalMatchQuantity > 0 AND DocumentType = @DocumentType AND DocumentNo = @DocumentNo";
            cmd_DbIsExists_Header_AcCusQuotationMatchH.CommandType = CommandType.Text;
            IDbDataParameter param_DbIsExists_Header_AcCusQuotationMatchH = Db.CreateParam("DocumentNo", docHeader.AcCusQuotationMID);
            IDbDataParameter param_DbIsExists_Header_AcCusQuotationMatchH_DocumentType = Db.CreateParam("DocumentType", "Quotation");
            cmd_DbIsExists_Header_AcCusQuotationMatchH.Parameters.Add(param_DbIsExists_Header_AcCusQuotationMatchH);
            cmd_DbIsExists_Header_AcCusQuotationMatchH.Parameters.Add(param_DbIsExists_Header_AcCusQuotationMatchH_DocumentType);

            if (cmd_DbIsExists_Header_AcCusQuotationMatchH.ExecuteScalar() != null)
            {
                validator
                .RuleFor(r => r)
                .Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    var message = string.Format("Record being matched. Quotation Number: {0}", docHeader.AcCusQuotationMID);
                    var fail = new ValidationFailure(propName, message, docHeader.AcCusQuotationMID, "RecordMatched");
                    context.AddFailure(fail);
                });
            }

            #endregion

            #region Check if LocationID exists

            // From here on, the location, customer and salesman checks and the header and line
            // building repeat the create path step for step.
            System.Data.IDbCommand cmd_DbIsExists_Header_AcLocationID = Db.CreateCommand();
            cmd_DbIsExists_Header_AcLocationID.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmd_DbIsExists_Header_AcLocationID.CommandType = CommandType.Text;
            IDbDataParameter param_DbIsExists_Header_AcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            cmd_DbIsExists_Header_AcLocationID.Parameters.Add(param_DbIsExists_Header_AcLocationID);

            if (cmd_DbIsExists_Header_AcLocationID.ExecuteScalar() == null)
            {
                validator
                .RuleFor(r => r)
                .Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var fail = new ValidationFailure(propName, message, docHeader.AcCusQuotationMID, "RecordNotExists");
                    context.AddFailure(fail);
                });
            }

            #endregion

            #region Check if CustomerID exists

            System.Data.IDbCommand cmd_DbIsExists_Header_IDispatchAddress = Db.CreateCommand();
            cmd_DbIsExists_Header_IDispatchAddress.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            cmd_DbIsExists_Header_IDispatchAddress.CommandType = CommandType.Text;
            IDbDataParameter param_DbIsExists_Header_IDispatchAddress = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID);
            cmd_DbIsExists_Header_IDispatchAddress.Parameters.Add(param_DbIsExists_Header_IDispatchAddress);

            if (cmd_DbIsExists_Header_IDispatchAddress.ExecuteScalar() == null)
            {
                validator
                .RuleFor(r => r)
                .Custom((r, context) =>
                {
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    var fail = new ValidationFailure(propName, message, docHeader.AcCusQuotationMID, "RecordNotExists");
                    context.AddFailure(fail);
                });
            }

            #endregion

            #region Check if SalesmanID exists

            // As in create, a null salesman means the customer's default is used later, and
            // anything else must exist in AcSalesman.
            bool boolSalesmanChanged = false;

            if (docHeader.AcSalesmanID == null)
            {
                boolSalesmanChanged = false;
            }
            else
            {
                boolSalesmanChanged = true;

                System.Data.IDbCommand cmd_DbIsExists_Header_AcSalesmanID = Db.CreateCommand();
                cmd_DbIsExists_Header_AcSalesmanID.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                cmd_DbIsExists_Header_AcSalesmanID.CommandType = CommandType.Text;
                IDbDataParameter param_DbIsExists_Header_AcAddressBookID_Presonnel = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID);
                cmd_DbIsExists_Header_AcSalesmanID.Parameters.Add(param_DbIsExists_Header_AcAddressBookID_Presonnel);

                if (cmd_DbIsExists_Header_AcSalesmanID.ExecuteScalar() == null)
                {
                    validator
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        var fail = new ValidationFailure(propName, message, docHeader.AcCusQuotationMID, "RecordNotExists");
                        context.AddFailure(fail);
                    });
                }
            }

            #endregion

            // Evaluates the quotation, match, location, customer and salesman rules together,
            // before any old row is deleted.
            results = validator.Validate(request.CustomerQuotation);
            if (!results.IsValid) { throw results.ToException(); }

            // Company resolution and the settings and customer reads match create, with the same
            // reliance on a settings row existing.
            IDbDataParameter companyIDParam = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
            string strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { companyIDParam });
            string strUser = "WEB API";

            List<AcCompanySystemSetting> listCompanySetting = null;
            IDbDataParameter cpmParam = Db.CreateParam("AcCompanyID", strAcCompanyID, null, DbType.String);
            listCompanySetting = Db.SqlList<AcCompanySystemSetting>(@"SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, 
                AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, 
                AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new IDbDataParameter[] { cpmParam });

            List<AcCustomer> listCustomer = null;
            IDbDataParameter cusParam = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, null, DbType.String);
            listCustomer = Db.SqlList<AcCustomer>(@"SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer 
                WHERE AcCustomerID = @AcCustomerID", new IDbDataParameter[] { cusParam });

            #region Header

            docHeaderNew.AcAccountDepartmentID = listCompanySetting[0].AcAccountDepartmentID;
            docHeaderNew.AcAccountJobID = listCompanySetting[0].AcAccountJobID;
            docHeaderNew.AcCompanyID = strAcCompanyID;
            docHeaderNew.AccountNoDiscount = listCompanySetting[0].AccountNoSalesDiscount;
            docHeaderNew.AccountNoTax = listCompanySetting[0].AccountNoSalesTax;
            docHeaderNew.AccountNoTrade = listCompanySetting[0].AccountNoTradeDebtorControl;
            docHeaderNew.AcCountryID = "";
            docHeaderNew.AcCurrencyID = listCustomer[0].AcCurrencyID;
            docHeaderNew.AcCusQuotationMID = docHeader.AcCusQuotationMID;
            docHeaderNew.AcCustomerID = docHeader.AcCustomerID;
            docHeaderNew.AcLocationID = docHeader.AcLocationID;

            if (boolSalesmanChanged)
            {
                docHeaderNew.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                docHeaderNew.AcSalesmanID = listCustomer[0].AcSalesmanID;
            }

            docHeaderNew.AcTermID = listCustomer[0].AcTermID;
            docHeaderNew.CreateBy = strUser;
            docHeaderNew.CreateDate = DateTime.Now;
            docHeaderNew.CurrencyRate = 1;
            // Totals are recomputed from the request lines exactly as in create. For example,
            // lines totalling 90 and 50 give 140, whatever the old quotation held.
            docHeaderNew.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            docHeaderNew.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            docHeaderNew.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            docHeaderNew.DocumentNetAmount = docHeaderNew.DocumentItemTotalPrice;
            docHeaderNew.DocumentCentBalance = docHeader.DocumentCentBalance;
            docHeaderNew.DocumentFinalAmount = docHeaderNew.DocumentNetAmount + docHeaderNew.DocumentCentBalance;
            docHeaderNew.DocumentDate = docHeader.DocumentDate.Date;
            docHeaderNew.DeliveryDate = docHeader.DeliveryDate.Date;
            docHeaderNew.DocumentDiscountAmount = 0;
            docHeaderNew.DocumentDiscountType = "";
            docHeaderNew.DocumentItemDiscountAmountWithGST = docHeaderNew.DocumentItemDiscountTotal;
            docHeaderNew.DocumentItemDiscountAmountWithoutGST = docHeaderNew.DocumentItemDiscountTotal;
            docHeaderNew.DocumentItemGrossTotalWithGST = docHeaderNew.DocumentItemGrossTotal;
            docHeaderNew.DocumentItemGrossTotalWithoutGST = docHeaderNew.DocumentItemGrossTotal;
            docHeaderNew.DocumentItemGSTAmount = 0;
            docHeaderNew.DocumentItemLocalGSTAmount = 0;
            docHeaderNew.DocumentItemTotalPriceWithGST = docHeaderNew.DocumentItemTotalPrice;
            docHeaderNew.DocumentItemTotalPriceWithoutGST = docHeaderNew.DocumentItemTotalPrice;
            docHeaderNew.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            docHeaderNew.DocumentLocalDiscountAmount = 0;
            docHeaderNew.DocumentLocalFinalAmount = docHeader.DocumentFinalAmount;
            docHeaderNew.DocumentLocalItemDiscountTotalWithGST = docHeaderNew.DocumentItemDiscountTotal;
            docHeaderNew.DocumentLocalItemDiscountTotalWithoutGST = docHeaderNew.DocumentItemDiscountTotal;
            docHeaderNew.DocumentLocalItemGrossTotal = docHeaderNew.DocumentItemGrossTotal;
            docHeaderNew.DocumentLocalItemGrossTotalWithGST = docHeaderNew.DocumentItemGrossTotal;
            docHeaderNew.DocumentLocalItemGrossTotalWithoutGST = docHeaderNew.DocumentItemGrossTotal;
            docHeaderNew.DocumentLocalItemTotalPrice = docHeaderNew.DocumentItemTotalPrice;
            docHeaderNew.DocumentLocalNetAmount = docHeader.DocumentNetAmount;
            docHeaderNew.DocumentNote = "";
            docHeaderNew.DocumentRemark = docHeader.DocumentRemark;
            docHeaderNew.DocumentValidityTerm = docHeader.DocumentValidityTerm;
            docHeaderNew.DocumentDeliveryTerm = docHeader.DocumentDeliveryTerm;
            docHeaderNew.DocumentYourReference = docHeader.DocumentYourReference;
            docHeaderNew.DocumentCC = docHeader.DocumentCC;
            docHeaderNew.DocumentPaymentTerm = docHeader.DocumentPaymentTerm;
            docHeaderNew.EditBy = strUser;
            docHeaderNew.EditDate = DateTime.Now;
            docHeaderNew.ExportDeclarationNumber = "";
            docHeaderNew.ExtraRemark1 = docHeader.ExtraRemark1;
            docHeaderNew.ExtraRemark2 = docHeader.ExtraRemark2;
            docHeaderNew.ExtraRemark3 = docHeader.ExtraRemark3;
            docHeaderNew.ExtraRemark4 = docHeader.ExtraRemark4;

            #region Hardcoding

            docHeaderNew.IsCancel = "N";
            docHeaderNew.IsEnableGST = "N";
            docHeaderNew.IsEnableSLT = "N";
            docHeaderNew.IsEnableSVT = "N";
            docHeaderNew.IsRoundCent = "Y";

            #endregion

            docHeaderNew.RefDocumentNo = docHeader.RefDocumentNo;
            docHeaderNew.ShipToAddress1 = docHeader.ShipToAddress1;
            docHeaderNew.ShipToAddress2 = docHeader.ShipToAddress2;
            docHeaderNew.ShipToAddress3 = docHeader.ShipToAddress3;
            docHeaderNew.ShipToAddress4 = docHeader.ShipToAddress4;
            docHeaderNew.ShipToAttention = docHeader.ShipToAttention;
            docHeaderNew.ShipToContact1 = docHeader.ShipToContact1;
            docHeaderNew.ShipToContact2 = docHeader.ShipToContact2;
            docHeaderNew.ShipToFax = docHeader.ShipToFax;
            docHeaderNew.ShipToPhone1 = docHeader.ShipToPhone1;
            docHeaderNew.ShipToPhone2 = docHeader.ShipToPhone2;
            docHeaderNew.ShipToRemark = docHeader.ShipToRemark;
            docHeaderNew.ShipToShipVia = docHeader.ShipToShipVia;
            docHeaderNew.SSTExemptionCertNumber = "";
            docHeaderNew.Stamp = 0;

            #endregion

            #region Detail

            // Line building is identical to create: one GUID-keyed row per request line, stock
            // looked up per company, and the first unknown stock throws.
            foreach (var detRow in docDetails)
            {
                List<Acvw_AcStockCompany> listStockCodeCompany = new List<Acvw_AcStockCompany>();

                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany stock = new Acvw_AcStockCompany();
                    listStockCodeCompany.Add(stock);
                }
                else
                {
                    IDbDataParameter stockIDParam = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                    IDbDataParameter stockUOMIDParam = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);
                    listStockCodeCompany = Db.SqlList<Acvw_AcStockCompany>(@"SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, 
                        AccountNoSalesReturn FROM Acvw_AcStockCompany 
                        WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new IDbDataParameter[] { cpmParam, stockIDParam, stockUOMIDParam });
                }

                if (listStockCodeCompany.Count == 0)
                {
                    validator
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var fail = new ValidationFailure(propName, message, docHeader.AcCusQuotationMID, "RecordNotExists");
                        context.AddFailure(fail);
                    });
                }

                // A throw here still happens before the delete, so an unknown stock leaves the
                // original quotation untouched.
                results = validator.Validate(request.CustomerQuotation);
                if (!results.IsValid) { throw results.ToException(); }

                AcCusQuotationD docDetailNew = new AcCusQuotationD();
                docDetailNew.AcCusQuotationDID = Guid.NewGuid().ToString();
                docDetailNew.AcCusQuotationMID = docHeader.AcCusQuotationMID;
                docDetailNew.ItemNo = detRow.ItemNo;
                docDetailNew.ItemDisplaySeq = detRow.ItemNo;
                docDetailNew.AcCompanyID = strAcCompanyID;
                docDetailNew.AcStockID = detRow.AcStockID;
                docDetailNew.AcStockUOMID = detRow.AcStockUOMID;
                docDetailNew.ItemUnitPrice = detRow.ItemUnitPrice;
                docDetailNew.ItemQuantity = detRow.ItemQuantity;
                docDetailNew.ItemGrossTotal = detRow.ItemGrossTotal;
                docDetailNew.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                docDetailNew.ItemDiscountAmount = detRow.ItemDiscountAmount;
                docDetailNew.ItemTotalPrice = detRow.ItemTotalPrice;
                docDetailNew.ItemCurrencyRate = 1;
                docDetailNew.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                docDetailNew.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                docDetailNew.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                docDetailNew.ItemRemark1 = detRow.ItemRemark1;
                docDetailNew.ItemRemark2 = "";
                docDetailNew.CreateBy = strUser;
                docDetailNew.CreateDate = DateTime.Now;
                docDetailNew.EditBy = strUser;
                docDetailNew.EditDate = DateTime.Now;
                docDetailNew.Stamp = 0;

                #region Hardcoding

                docDetailNew.AcTaxID = "";
                docDetailNew.ItemIsGSTInclusive = "Y";
                docDetailNew.ItemIsCapitalGoods = "N";
                docDetailNew.ItemGSTPercent = 0;
                docDetailNew.ItemUnitPriceInput = detRow.ItemUnitPrice;
                docDetailNew.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                docDetailNew.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                docDetailNew.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                docDetailNew.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                docDetailNew.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                docDetailNew.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                docDetailNew.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                docDetailNew.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                docDetailNew.ItemGSTAmount = 0;
                docDetailNew.ItemLocalGSTAmount = 0;
                docDetailNew.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                docDetailNew.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                docDetailNew.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                docDetailNew.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                docDetailNew.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                docDetailNew.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                #endregion

                // Same account choice as in create: the sign of the quantity picks sales or sales
                // return, and the stock's account is preferred over the company's.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(listStockCodeCompany[0].AccountNoSalesReturn))
                    {
                        docDetailNew.AccountNoItem = listStockCodeCompany[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        docDetailNew.AccountNoItem = listCompanySetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(listStockCodeCompany[0].AccountNoSales))
                    {
                        docDetailNew.AccountNoItem = listStockCodeCompany[0].AccountNoSales;
                    }
                    else
                    {
                        docDetailNew.AccountNoItem = listCompanySetting[0].AccountNoSales;
                    }
                }

                docDetailNew.AccountNoGST = listCompanySetting[0].AccountNoGSTOutputControl;
                docDetailNew.AcAccountDepartmentID = listCompanySetting[0].AcAccountDepartmentID;
                docDetailNew.AcAccountJobID = listCompanySetting[0].AcAccountJobID;
                docDetailNew.AcTariffID = "";
                docDetailNew.StockBarcode = listStockCodeCompany[0].StockBarcode;
                docDetailNew.ItemRemark3 = "";

                docDetailsNew.Add(docDetailNew);
            }

            #endregion

            #endregion

            #region Delete Original Entry

            // Delete Original Doc

            var transaction = Db.OpenTransaction();

            // Validation and row building are complete before anything is deleted, so every
            // rejection above leaves the old quotation in place.
            try
            {
                StringBuilder sbDeleteOriginDoc = new StringBuilder();
                // The batch runs as a single command: the delete-posting procedure first, then the
                // attached file rows, the lines and finally the header.
                sbDeleteOriginDoc.AppendLine("BEGIN TRAN");
                // pfPostCusQuotationDelete is called while the old rows still exist, before any of
                // the DELETE statements.
                sbDeleteOriginDoc.AppendLine("EXEC dbo.pfPostCusQuotationDelete @DocumentNumber ");
                // Files and lines are removed before the header, which they reference through
                // AcCusQuotationMID.
                sbDeleteOriginDoc.AppendLine("DELETE AcCusQuotationFile WHERE AcCusQuotationMID = @DocumentNumber ");
                sbDeleteOriginDoc.AppendLine("DELETE AcCusQuotationD WHERE AcCusQuotationMID = @DocumentNumber ");
                sbDeleteOriginDoc.AppendLine("DELETE AcCusQuotationM WHERE AcCusQuotationMID = @DocumentNumber ");
                sbDeleteOriginDoc.AppendLine("COMMIT TRAN");

                System.Data.IDbCommand cmd_DeleteOriginDoc = Db.CreateCommand();
                cmd_DeleteOriginDoc.CommandText = sbDeleteOriginDoc.ToString();
                cmd_DeleteOriginDoc.CommandType = CommandType.Text;
                IDbDataParameter param_DeleteOriginDoc = Db.CreateParam("DocumentNumber", docHeader.AcCusQuotationMID);
                cmd_DeleteOriginDoc.Parameters.Add(param_DeleteOriginDoc);

                // This batch runs inside the outer transaction that also saves the new rows
                // below. If that save fails, the delete is rolled back with it.
                cmd_DeleteOriginDoc.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // A failed delete rolls back and throws a DocumentPosting failure, so the save
                // step below is never reached.
                transaction.Rollback();
                validator
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                        var message = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}",
                        docHeader.AcCusQuotationMID, Environment.NewLine, ex.Message);
                        var fail = new ValidationFailure(propName, message, docHeader.AcCusQuotationMID, "DocumentPosting");
                        context.AddFailure(fail);
                    });

                results = validator.Validate(request.CustomerQuotation);
                if (!results.IsValid) { throw results.ToException(); }
            }

            #endregion

            #region Re-Create Doc.

            // Recreate new doc.

            Db.SetCommandTimeout(600);

            // The new header and lines are saved in the transaction opened before the delete, and
            // keep the original quotation number. CreateBy and CreateDate are set afresh rather
            // than carried over.

            try
            {
                // Db.Save inserts the header here because the old row with this key was deleted
                // earlier in the same transaction.
                Db.Save(docHeaderNew);

                foreach (var detRow in docDetailsNew)
                {
                    Db.Save(detRow);
                }

                // This commit covers both the delete batch and the new rows.
                transaction.Commit();
            }
            catch (Exception ex)
            {
                // Rolling back here also undoes the delete, so the original quotation stays as it
                // was, and the error names the save step.
                transaction.Rollback();

                validator
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        var message = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}",
                        docHeader.AcCusQuotationMID, Environment.NewLine, ex.Message);
                        var fail = new ValidationFailure(propName, message, docHeader.AcCusQuotationMID, "DocumentSaving");
                        context.AddFailure(fail);
                    });

                results = validator.Validate(request.CustomerQuotation);
                if (!results.IsValid) { throw results.ToException(); }
            }

            // Post Document

            string strPostingSteps = string.Empty;

            // Posting runs after the commit. If it fails, the rebuilt quotation stays stored and
            // the caller receives a DocumentPosting error.
            try
            {
                strPostingSteps = "Posting Document";

                System.Data.IDbCommand cmd_PostDocument = Db.CreateCommand();
                cmd_PostDocument.CommandText = "EXEC dbo.pfPostCusQuotation @DocumentNumber";
                cmd_PostDocument.CommandType = CommandType.Text;
                cmd_PostDocument.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusQuotationMID));
                cmd_PostDocument.ExecNonQuery();
            }
            catch (Exception ex)
            {
                validator
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                        var message = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}",
                        strPostingSteps, docHeader.AcCusQuotationMID, Environment.NewLine, ex.Message);
                        var fail = new ValidationFailure(propName, message, docHeader.AcCusQuotationMID, "DocumentPosting");
                        context.AddFailure(fail);
                    });

                results = validator.Validate(request.CustomerQuotation);
                if (!results.IsValid) { throw results.ToException(); }
            }

            #endregion

            #region Display Result

            // Reads the rebuilt quotation back the same way as create, loading all line rows and
            // filtering and ordering them in memory.
            var dtCustomerQuotation = new CustomerQuotationSimple
            {
                DocumentHeader = Db.Single<AcCusQuotationMSimple>(x => x.AcCusQuotationMID == docHeader.AcCusQuotationMID),
                DocumentDetails = (from p in Db.Select<AcCusQuotationDSimple>()
                                   where p.AcCusQuotationMID == docHeader.AcCusQuotationMID
                                   orderby p.ItemNo
                                   select p).ToList()
            };

            // The rebuild answers with the create response type, carrying the stored quotation.
            return new CreateCustomerQuotationSimpleResponse
            {
                CustomerQuotation = dtCustomerQuotation
            };

            #endregion
        }

        #endregion ReCreateCustomerQuotationSimple

        #region "Database IsExist"

        /// <summary>
        /// Returns the boxed 1 from the query when the department exists and null when it does not,
        /// using the same probe pattern as the inline checks.
        /// </summary>
        private object DatabaseIsExist_AcAccountDepartmentID(string deparmentID)
        {
            System.Data.IDbCommand cmd_DbIsExists_Header_AcAccountDepartmentID = Db.CreateCommand();
            cmd_DbIsExists_Header_AcAccountDepartmentID.CommandText = "SELECT 1 As Record FROM AcAccountDepartment WHERE AcAccountDepartmentID = @AcAccountDepartmentID";
            cmd_DbIsExists_Header_AcAccountDepartmentID.CommandType = CommandType.Text;
            IDbDataParameter param_DbIsExists_Header_AcAccountDepartmentID = Db.CreateParam("AcAccountDepartmentID", deparmentID);
            cmd_DbIsExists_Header_AcAccountDepartmentID.Parameters.Add(param_DbIsExists_Header_AcAccountDepartmentID);

            return cmd_DbIsExists_Header_AcAccountDepartmentID.ExecuteScalar();
        }

        /// <summary>
        /// Checks that an account number exists in the chart of accounts of the given company. The
        /// match needs both values, so an account known only to another company gives null.
        /// </summary>
        private object DatabaseIsExist_DetailAccountNoItem(string AccountNoItem, string AcCompanyID)
        {
            System.Data.IDbCommand cmd_DbIsExists_Detail_AccountNoItem = Db.CreateCommand();
            cmd_DbIsExists_Detail_AccountNoItem.CommandText = "SELECT 1 As Record FROM AcAccountChart WHERE AccountNo = @AccountNo AND AcCompanyID = @AcCompanyID";
            cmd_DbIsExists_Detail_AccountNoItem.CommandType = CommandType.Text;
            IDbDataParameter param_DbIsExists_Detail_AccountNoItem = Db.CreateParam("AccountNo", AccountNoItem);
            IDbDataParameter param_DbIsExists_AcCompanyID = Db.CreateParam("AcCompanyID", AcCompanyID);
            cmd_DbIsExists_Detail_AccountNoItem.Parameters.Add(param_DbIsExists_Detail_AccountNoItem);
            cmd_DbIsExists_Detail_AccountNoItem.Parameters.Add(param_DbIsExists_AcCompanyID);

            return cmd_DbIsExists_Detail_AccountNoItem.ExecuteScalar();
        }

        #endregion "Database IsExist"
    }
}
