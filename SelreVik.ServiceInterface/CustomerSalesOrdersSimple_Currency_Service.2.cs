/*
 * Creates, cancels and re-creates customer sales orders that carry a currency rate, working
 * through ADO.NET commands and OrmLite calls on the service's Db connection. Create and re-create
 * follow one path. A field validator runs first. Database existence checks then each add a failing
 * rule to a single CustomerSalesOrderSimple_Currency_Validator, which is validated once before
 * anything is written. The request is then mapped onto AcCusSalesOrderM and AcCusSalesOrderD rows,
 * using company settings and customer defaults, saved in a transaction and posted by a stored
 * procedure. Cancel checks existence and matching, then runs the void procedures and stamps the
 * edit fields. Every failure, database exceptions included, is turned into an added rule and
 * thrown through the validator, so callers always get the same validation-error shape.
 */
using ServiceStack;
using System.Collections.Generic;
using ServiceStack.OrmLite;
using System;
using System.Linq;
using System.Data;
using System.Text;
using SelreVik.ServiceModel.Types;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.FluentValidation.Validators;
using SelreVik.ServiceModel;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every operation requires an authenticated session, and each one also checks its own
    /// permission.
    /// </summary>
    [Authenticate]
    public class CustomerSalesOrdersSimple_Currency_Service : ServiceStack.Service
    {
        private const int PageCount = 20;

        #region CreateCustomerSalesOrderSimple_Currency

        /// <summary>
        /// Creates and posts a new sales order. The order ID must not exist yet, and the location,
        /// currency, customer, salesman (when given), departments (when given), line accounts (when
        /// given) and stock must all exist.
        /// </summary>
        [RequiredPermission("CustomerSalesOrder-Transaction.ADD")]
        public object Post(CreateCustomerSalesOrderSimple_Currency request)
        {
            // ConvertTo copies properties with matching names from the request DTO onto the
            // working type. Later checks read from docHeader, but the validators are still handed
            // the request object itself, so both views of the header must agree.
            var docHeader = request.CustomerSalesOrder.DocumentHeader.ConvertTo<AcCusSalesOrderMSimple_Currency>();
            // The lines are converted as one list in request order. List position is not stored
            // anywhere; ItemNo from each line decides the stored sequence.
            var docDetails = request.CustomerSalesOrder.DocumentDetails.ConvertTo<List<AcCusSalesOrderDSimple_Currency>>();

            // Both models stay empty until every check has passed. They are filled field by field
            // further down and written together in one transaction.
            var dbModelHeader = new AcCusSalesOrderM();
            var dbModelDetails = new List<AcCusSalesOrderD>();

            // Checks on the request fields run first, and their failures throw before any database
            // lookup.
            var validationHeaderAdd = new CustomerSalesOrderSimple_Currency_Add_Validator();
            ValidationResult validationResult = new ValidationResult();

            // The add validator receives the whole request order, header and lines together. Its
            // rules belong to CustomerSalesOrderSimple_Currency_Add_Validator, and any failure
            // here stops the request before a single query runs.
            validationResult = validationHeaderAdd.Validate(request.CustomerSalesOrder);
            if (!validationResult.IsValid)
            {
                // ToException wraps all collected failures into one exception. ServiceStack turns
                // it into a validation error response, so several failing fields are reported in
                // one answer rather than one at a time.
                throw validationResult.ToException();
            }

            // This instance is created per request, and the lookups below run immediately. Each
            // lookup that fails adds a Custom rule that always fails, and nothing is reported
            // until Validate is called. That is why a duplicate order and an unknown customer, for
            // example, show up together in one response.
            var headerValidations = new CustomerSalesOrderSimple_Currency_Validator();

            #region Check if CusSO IsExist
            // ExecuteScalar returns the first column of the first row, or null when no row
            // matches. For this check a non-null result means the order ID is already taken.
            using (var command = Db.CreateCommand())
            {
                command.CommandText = "SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
                command.CommandType = CommandType.Text;

                var paramAcSqID = Db.CreateParam("AcCusSalesOrderMID", docHeader.AcCusSalesOrderMID);
                command.Parameters.Add(paramAcSqID);

                object isExist = command.ExecuteScalar();

                if (isExist != null)
                {
                    // RuleFor(r => r) targets the whole order object, so this rule runs on every
                    // later Validate call and fails every time. The closure captures docHeader,
                    // which lets the message name the order ID.
                    headerValidations.RuleFor(r => r).Custom((r, context) =>
                    {
                        // The field name is the validator's property chain plus "IsExists", so all
                        // existence failures share one field name. They are told apart only by
                        // message text and error code.
                        string fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string reason = string.Format("Record already exists. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                        // The order ID is passed as the attempted value, and the error code lets
                        // callers tell an existing order from a missing reference.
                        ValidationFailure failure = new ValidationFailure(fieldName, reason, docHeader.AcCusSalesOrderMID, "RecordExists");
                        context.AddFailure(failure);
                    });
                }
            }
            #endregion

            #region Check if Location IsExist
            // The location is checked even when the order check above has already failed, because
            // no lookup stops the sequence; only the Validate call below does.
            using (var command = Db.CreateCommand())
            {
                command.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
                command.CommandType = CommandType.Text;

                var paramAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
                command.Parameters.Add(paramAcLocationID);

                object isExist = command.ExecuteScalar();

                // Here a null result is the failure case, the reverse of the duplicate-order check
                // above.
                if (isExist == null)
                {
                    headerValidations.RuleFor(r => r).Custom((r, context) =>
                    {
                        string fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string reason = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                        // Like the other reference checks, this failure records the order ID as
                        // the attempted value. The missing location ID appears only in the message
                        // text.
                        ValidationFailure failure = new ValidationFailure(fieldName, reason, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }
            #endregion

            #region Check if Currency IsExist
            using (var command = Db.CreateCommand())
            {
                command.CommandText = "SELECT 1 As Record FROM AcCurrency WHERE AcCurrencyID = @AcCurrencyID";
                command.CommandType = CommandType.Text;

                var paramAcCurrencyID = Db.CreateParam("AcCurrencyID", docHeader.AcCurrencyID);
                command.Parameters.Add(paramAcCurrencyID);

                // A currency ID that is null or blank is passed to the query as is. The check
                // fails unless AcCurrency holds a matching row.
                object isExist = command.ExecuteScalar();

                if (isExist == null)
                {
                    headerValidations.RuleFor(r => r).Custom((r, context) =>
                    {
                        string fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string reason = string.Format("Currency not exists. Currency ID: {0}", docHeader.AcCurrencyID);
                        ValidationFailure failure = new ValidationFailure(fieldName, reason, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }
            #endregion

            #region Check if Customer IsExist
            // The customer row found here is read again after validation for its term and default
            // salesman. A failure here therefore also stops those reads from running.
            using (var command = Db.CreateCommand())
            {
                command.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
                command.CommandType = CommandType.Text;

                var paramAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID);
                command.Parameters.Add(paramAcCustomerID);

                object isExist = command.ExecuteScalar();

                if (isExist == null)
                {
                    headerValidations.RuleFor(r => r).Custom((r, context) =>
                    {
                        string fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string reason = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                        ValidationFailure failure = new ValidationFailure(fieldName, reason, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }
            #endregion

            // Only a null AcSalesmanID falls back to the customer's default salesman. Any other
            // value, including an empty string, is checked against AcSalesman and saved as given.
            var isCustomerSalesman = false;
            if (docHeader.AcSalesmanID != null)
            {
                // The flag is set before the lookup, so an unknown salesman still sets it. That
                // request then fails validation, though, before the mapping reads the flag.
                isCustomerSalesman = true;
                #region Check if SalesmanID IsExist
                using (var command = Db.CreateCommand())
                {
                    command.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                    command.CommandType = CommandType.Text;

                    var paramAcSalesmanID = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID);
                    command.Parameters.Add(paramAcSalesmanID);

                    object isExist = command.ExecuteScalar();

                    if (isExist == null)
                    {
                        headerValidations.RuleFor(r => r).Custom((r, context) =>
                        {
                            string fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            string reason = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                            ValidationFailure failure = new ValidationFailure(fieldName, reason, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                    }
                }
                #endregion
            }

            // Department overrides apply only when the header carries a non-blank department. When
            // the header is blank, department values on the lines are neither checked nor used,
            // and header and lines keep the company default.
            bool isCheckDepartment = !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID);

            // CheckDepartmentIDIsExist reads the department values from the request object, not
            // from docHeader. It adds its rules to this same validator instance, where they wait
            // for the shared Validate call below.
            if (isCheckDepartment)
            {
                CheckDepartmentIDIsExist(request.CustomerSalesOrder, ref headerValidations);
            }

            // One line with a non-blank AccountNoItem is enough to run the chart-of-accounts check
            // over every line.
            bool isDetailAccountNoItemExist = false;

            // The scan stops at the first line with a non-blank account. Whitespace-only values do
            // not count, the same test CheckDetailAccountNoItemIsExist uses to skip a line.
            foreach (AcCusSalesOrderDSimple_Currency detail in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(detail.AccountNoItem))
                {
                    isDetailAccountNoItemExist = true;
                    break;
                }
            }

            // When no line carries an account, no chart lookup runs at all. Every line's account
            // then comes from the stock or the company settings.
            if (isDetailAccountNoItemExist)
            {
                CheckDetailAccountNoItemIsExist(request.CustomerSalesOrder, ref headerValidations);
            }

            // Every rule added so far runs here, including those from CheckDepartmentIDIsExist and
            // CheckDetailAccountNoItemIsExist. Nothing has been written to the database yet, so a
            // failure here leaves no trace.
            validationResult = headerValidations.Validate(request.CustomerSalesOrder);
            if (!validationResult.IsValid)
            {
                throw validationResult.ToException();
            }

            // Populate CompanyID
            var paramAcLocationID2 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
            // The location was confirmed to exist above, so this returns that location's company.
            // That company scopes the settings lookup and the stock lookup.
            var companyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", paramAcLocationID2);

            // Populate default values from db
            var createdBy = "WEB API";

            // The variable is null only until the next statement assigns the query result. The
            // company ID comes from the location row found above.
            List<AcCompanySystemSetting> acCompanySystemSettingRows = null;
            // This one parameter object is reused in every stock lookup of the line loop. Its
            // company value therefore stays fixed for the whole request.
            var paramAcCompanyID = Db.CreateParam("AcCompanyID", companyID, null, DbType.String);
            // The mapping below reads acCompanySystemSettingRows[0] without checking the count.
            // The company must have a settings row, otherwise an ArgumentOutOfRangeException is
            // thrown before anything is saved.
            acCompanySystemSettingRows = Db.SqlList<AcCompanySystemSetting>(
                "SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID",
                paramAcCompanyID);

            // Only the term and the default salesman of this row are used in the mapping. The
            // currency column is read but never compared with the request currency.
            List<AcCustomer> acCustomerRows = null;
            var paramAcCustomerID2 = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, null, DbType.String);
            // The customer was confirmed to exist above, so acCustomerRows[0] below has a row to
            // read.
            acCustomerRows = Db.SqlList<AcCustomer>(
                "SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID",
                paramAcCustomerID2);

            // Map DB Fields
            dbModelHeader.AcAccountDepartmentID = acCompanySystemSettingRows[0].AcAccountDepartmentID;
            // The job and department start from the company settings. The request can later
            // replace the department but never the job.
            dbModelHeader.AcAccountJobID = acCompanySystemSettingRows[0].AcAccountJobID;
            // The company is never taken from the caller. It is derived from the location, so the
            // header and every line get the company that owns that location.
            dbModelHeader.AcCompanyID = companyID;
            dbModelHeader.AccountNoDiscount = acCompanySystemSettingRows[0].AccountNoSalesDiscount;
            dbModelHeader.AccountNoTax = acCompanySystemSettingRows[0].AccountNoSalesTax;
            dbModelHeader.AccountNoTrade = acCompanySystemSettingRows[0].AccountNoTradeDebtorControl;
            // Country, note, export declaration and SST certificate number are stored as empty
            // strings on every order saved here.
            dbModelHeader.AcCountryID = "";
            // The currency and rate are stored exactly as the request sends them. The customer's
            // own currency column is not checked against them.
            dbModelHeader.AcCurrencyID = docHeader.AcCurrencyID;
            // The request order ID becomes the primary key of the header and the foreign key of
            // every line.
            dbModelHeader.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
            dbModelHeader.AcCustomerID = docHeader.AcCustomerID;
            dbModelHeader.AcLocationID = docHeader.AcLocationID;
            if (isCustomerSalesman)
            {
                dbModelHeader.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                // The customer's default salesman is stored as read from AcCustomer. It is not
                // looked up in AcSalesman again.
                dbModelHeader.AcSalesmanID = acCustomerRows[0].AcSalesmanID;
            }
            // The payment term always comes from the customer record, so the request has no way to
            // choose a different term.
            dbModelHeader.AcTermID = acCustomerRows[0].AcTermID;
            // createdBy is the fixed string "WEB API". It fills CreateBy and EditBy on the header
            // and on every line, whichever user made the request.
            dbModelHeader.CreateBy = createdBy;
            // Create and edit times are separate calls to local server time, so they can differ
            // slightly.
            dbModelHeader.CreateDate = System.DateTime.Now;
            // The rate is stored unchanged. It feeds only the local cent balance and each line's
            // ItemCurrencyRate, and is never used to recompute a local line amount.
            dbModelHeader.CurrencyRate = docHeader.CurrencyRate;
            // Header totals are plain sums over the request lines. Example: lines with
            // ItemTotalPrice 100.00 and 50.50 and a DocumentCentBalance of -0.50 give a net amount
            // of 150.50 and a final amount of 150.00. With no lines, every sum is 0.
            dbModelHeader.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            // The document-level discount is fixed at zero below, so this sum of line discounts is
            // the only discount the header records.
            dbModelHeader.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            dbModelHeader.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            // The document-level discount is fixed at zero below, so the net amount equals the
            // item total price.
            dbModelHeader.DocumentNetAmount = dbModelHeader.DocumentItemTotalPrice;
            dbModelHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
            dbModelHeader.DocumentFinalAmount = dbModelHeader.DocumentNetAmount + dbModelHeader.DocumentCentBalance;

            //docHeader.DocumentDate untuk format ansi -> convert ke short date
            dbModelHeader.DocumentDate = docHeader.DocumentDate.Date;
            // Date keeps the day and drops the time of day. A delivery date sent with time 14:30
            // is stored with time 00:00, the same treatment DocumentDate gets.
            dbModelHeader.DeliveryDate = docHeader.DeliveryDate.Date;
            dbModelHeader.DocumentDiscountAmount = Decimal.Zero;
            dbModelHeader.DocumentDiscountType = "";
            // No GST is computed on this path, so the WithGST and WithoutGST discount totals are
            // both the plain item discount total.
            dbModelHeader.DocumentItemDiscountAmountWithGST = dbModelHeader.DocumentItemDiscountTotal;
            dbModelHeader.DocumentItemDiscountAmountWithoutGST = dbModelHeader.DocumentItemDiscountTotal;
            // IsEnableGST is "N" and all GST amounts are zero, so each WithGST and WithoutGST pair
            // holds the same value.
            dbModelHeader.DocumentItemGrossTotalWithGST = dbModelHeader.DocumentItemGrossTotal;
            dbModelHeader.DocumentItemGrossTotalWithoutGST = dbModelHeader.DocumentItemGrossTotal;
            dbModelHeader.DocumentItemGSTAmount = Decimal.Zero;
            dbModelHeader.DocumentItemLocalGSTAmount = Decimal.Zero;
            dbModelHeader.DocumentItemTotalPriceWithGST = dbModelHeader.DocumentItemTotalPrice;
            dbModelHeader.DocumentItemTotalPriceWithoutGST = dbModelHeader.DocumentItemTotalPrice;
            // Local discount totals are summed from each line's local discount as sent. They are
            // not derived from the foreign discount total and the rate.
            dbModelHeader.DocumentLocalItemDiscountTotalWithGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            dbModelHeader.DocumentLocalItemDiscountTotalWithoutGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            dbModelHeader.DocumentLocalItemGrossTotal = docDetails.Sum(item => item.ItemLocalGrossTotal);
            dbModelHeader.DocumentLocalItemGrossTotalWithGST = dbModelHeader.DocumentLocalItemGrossTotal;
            dbModelHeader.DocumentLocalItemGrossTotalWithoutGST = dbModelHeader.DocumentLocalItemGrossTotal;
            dbModelHeader.DocumentLocalItemTotalPrice = docDetails.Sum(item => item.ItemLocalTotalPrice);
            // Local totals are the sums of the local amounts sent on each line. They are not
            // recomputed from CurrencyRate, so they need not equal the foreign totals times the
            // rate.
            dbModelHeader.DocumentLocalNetAmount = docDetails.Sum(item => item.ItemLocalTotalPrice);
            // Local cent balance = cent balance × rate, rounded to 2 places with midpoints away
            // from zero. Example: 0.05 × 4.10 = 0.205 gives 0.21, where banker's rounding would
            // give 0.20. Example: 0.03 × 4.15 = 0.1245 gives 0.12.
            dbModelHeader.DocumentLocalCentBalance = Math.Round((docHeader.DocumentCentBalance * docHeader.CurrencyRate), 2, MidpointRounding.AwayFromZero);
            dbModelHeader.DocumentLocalDiscountAmount = Decimal.Zero;
            // The same formula as the foreign final amount, applied to local figures. Example: a
            // local net amount of 615.00 and a local cent balance of 0.21 give a local final
            // amount of 615.21.
            dbModelHeader.DocumentLocalFinalAmount = dbModelHeader.DocumentLocalNetAmount + dbModelHeader.DocumentLocalCentBalance;
            dbModelHeader.DocumentNote = "";
            // Remarks, references and all ship-to fields pass through from the request unchanged,
            // null values included.
            dbModelHeader.DocumentRemark = docHeader.DocumentRemark;
            dbModelHeader.DocumentYourReference = docHeader.DocumentYourReference;
            dbModelHeader.EditBy = createdBy;
            dbModelHeader.EditDate = System.DateTime.Now;
            dbModelHeader.ExportDeclarationNumber = "";
            dbModelHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            dbModelHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            dbModelHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            dbModelHeader.ExtraRemark4 = docHeader.ExtraRemark4;
            // These Y/N flags are the same for every order written here: not cancelled, not a
            // deposit, GST, SLT and SVT off, and cent rounding on.
            dbModelHeader.IsCancel = "N";
            dbModelHeader.IsDepositTransaction = "N";
            dbModelHeader.IsEnableGST = "N";
            dbModelHeader.IsEnableSLT = "N";
            dbModelHeader.IsEnableSVT = "N";
            dbModelHeader.IsRoundCent = "Y";
            dbModelHeader.RefDocumentNo = docHeader.RefDocumentNo;
            dbModelHeader.ShipToAddress1 = docHeader.ShipToAddress1;
            dbModelHeader.ShipToAddress2 = docHeader.ShipToAddress2;
            dbModelHeader.ShipToAddress3 = docHeader.ShipToAddress3;
            dbModelHeader.ShipToAddress4 = docHeader.ShipToAddress4;
            dbModelHeader.ShipToAttention = docHeader.ShipToAttention;
            dbModelHeader.ShipToContact1 = docHeader.ShipToContact1;
            dbModelHeader.ShipToContact2 = docHeader.ShipToContact2;
            dbModelHeader.ShipToFax = docHeader.ShipToFax;
            dbModelHeader.ShipToPhone1 = docHeader.ShipToPhone1;
            dbModelHeader.ShipToPhone2 = docHeader.ShipToPhone2;
            dbModelHeader.ShipToRemark = docHeader.ShipToRemark;
            dbModelHeader.ShipToShipVia = docHeader.ShipToShipVia;
            dbModelHeader.SSTExemptionCertNumber = "";
            dbModelHeader.Stamp = 0;

            // The header department from the request replaces the company default set at the top
            // of the mapping.
            if (isCheckDepartment)
            {
                // This repeats the test that set isCheckDepartment, so inside this block it always
                // holds.
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
                {
                    dbModelHeader.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;

                }

            }

            // Lines are handled in request order. Each line either passes its stock check and is
            // added to dbModelDetails, or causes a throw, so no line is ever dropped without an
            // error.
            foreach (AcCusSalesOrderDSimple_Currency detRow in docDetails)
            {

                // The lookup branch below replaces this list with the query result. This starting
                // list is used only by the blank-stock branch.
                List<Acvw_AcStockCompany> resultRows = new List<Acvw_AcStockCompany>();

                // Both IDs must be exactly "" to skip the stock lookup; null or whitespace IDs
                // still go to the query. The empty Acvw_AcStockCompany row lets the line through
                // without stock. Its account fields are null, so AccountNoItem falls back to the
                // company setting, and StockBarcode is saved as null.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany acStockRow = new Acvw_AcStockCompany();
                    resultRows.Add(acStockRow);
                }
                else
                {
                    // The stock and UOM parameters are new for each line, while the company
                    // parameter is the shared one created before the mapping.
                    var paramAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                    var paramAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);

                    // The stock must exist for this company with this exact stock and UOM pair.
                    resultRows = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", paramAcCompanyID, paramAcStockID, paramAcStockUOMID);
                }
                
                // An empty result means this exact stock and UOM pair is not on file for the
                // company. One example is a valid stock sent with a UOM it does not carry.
                if (resultRows.Count == 0)
                {
                    headerValidations.RuleFor(r => r).Custom((r, context) =>
                    {
                        string fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string reason = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        ValidationFailure failure = new ValidationFailure(fieldName, reason, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                // Validating inside the loop stops at the first unknown stock, so the stock of
                // later lines is never looked up. The earlier checks only added rules when they
                // failed, and they all passed above, so only this line's stock rule can fail now.
                validationResult = headerValidations.Validate(request.CustomerSalesOrder);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }

                // Setup validations and mappings
                AcCusSalesOrderD dbModelDetail = new AcCusSalesOrderD();
                // Each line gets a new GUID. Re-creating an order therefore gives its lines new
                // IDs.
                dbModelDetail.AcCusSalesOrderDID = System.Guid.NewGuid().ToString();
                // Every line is linked to its header through the request order ID, the same key
                // the header is saved under.
                dbModelDetail.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
                // ItemNo is copied as sent. Nothing here checks it for duplicates or gaps.
                dbModelDetail.ItemNo = detRow.ItemNo;
                // The display sequence follows ItemNo, which is also the order used when the lines
                // are read back.
                dbModelDetail.ItemDisplaySeq = detRow.ItemNo;
                dbModelDetail.AcCompanyID = companyID;
                dbModelDetail.AcStockID = detRow.AcStockID;
                dbModelDetail.AcStockUOMID = detRow.AcStockUOMID;
                dbModelDetail.ItemUnitPrice = detRow.ItemUnitPrice;
                dbModelDetail.ItemQuantity = detRow.ItemQuantity;
                dbModelDetail.ItemGrossTotal = detRow.ItemGrossTotal;
                dbModelDetail.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                dbModelDetail.ItemDiscountAmount = detRow.ItemDiscountAmount;
                dbModelDetail.ItemTotalPrice = detRow.ItemTotalPrice;
                // Every line takes the header's rate; a per-line rate from the request is not
                // used.
                dbModelDetail.ItemCurrencyRate = docHeader.CurrencyRate;
                // Local line amounts are taken as sent. They are not compared with the foreign
                // amount multiplied by the rate.
                dbModelDetail.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                dbModelDetail.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                dbModelDetail.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                dbModelDetail.ItemRemark1 = detRow.ItemRemark1;
                dbModelDetail.ItemRemark2 = "";
                // Each new line starts with an inactive, empty match: no type, no document number
                // and item number zero.
                dbModelDetail.MatchIsActive = "N";
                dbModelDetail.MatchType = "";
                dbModelDetail.MatchDocumentNo = "";
                dbModelDetail.MatchItemNo = 0;
                dbModelDetail.CreateBy = createdBy;
                dbModelDetail.CreateDate = System.DateTime.Now;
                dbModelDetail.EditBy = createdBy;
                dbModelDetail.EditDate = System.DateTime.Now;
                dbModelDetail.Stamp = 0;
                // No tax code is set, which fits the zero GST percent and the zero GST amounts
                // written on this line.
                dbModelDetail.AcTaxID = "";
                dbModelDetail.ItemIsGSTInclusive = "Y";
                dbModelDetail.ItemIsCapitalGoods = "N";
                dbModelDetail.ItemGSTPercent = Decimal.Zero;
                // ItemUnitPriceInput keeps the price as sent, the same value that goes into
                // ItemUnitPrice.
                dbModelDetail.ItemUnitPriceInput = detRow.ItemUnitPrice;
                // The GST percent is zero, so the inclusive flag does not change the amounts, and
                // all three unit-price fields equal the request price.
                dbModelDetail.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                dbModelDetail.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                dbModelDetail.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                dbModelDetail.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                dbModelDetail.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                dbModelDetail.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                dbModelDetail.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                dbModelDetail.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                dbModelDetail.ItemGSTAmount = Decimal.Zero;
                dbModelDetail.ItemLocalGSTAmount = Decimal.Zero;
                dbModelDetail.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotal;
                dbModelDetail.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotal;
                dbModelDetail.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmount;
                dbModelDetail.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmount;
                dbModelDetail.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPrice;
                dbModelDetail.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPrice;

                // A negative quantity is treated as a return and uses the return account; zero and
                // positive quantities use the sales account. In each case the stock-level account
                // wins when it is non-empty, and the company setting is used otherwise.
                if (detRow.ItemQuantity < 0)
                {
                    // IsNullOrEmpty is used here, not IsNullOrWhiteSpace. A stock return account
                    // made only of spaces therefore counts as set and is stored.
                    if (!string.IsNullOrEmpty(resultRows[0].AccountNoSalesReturn))
                    {
                        dbModelDetail.AccountNoItem = resultRows[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        dbModelDetail.AccountNoItem = acCompanySystemSettingRows[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    // A quantity of exactly zero takes this branch. A zero-quantity line therefore
                    // gets the sales account and never the return account.
                    if (!string.IsNullOrEmpty(resultRows[0].AccountNoSales))
                    {
                        dbModelDetail.AccountNoItem = resultRows[0].AccountNoSales;
                    }
                    else
                    {
                        dbModelDetail.AccountNoItem = acCompanySystemSettingRows[0].AccountNoSales;
                    }
                }


                // An AccountNoItem sent on the line overrides both the stock and the company
                // account. When isDetailAccountNoItemExist is true, these values were already
                // looked up in AcAccountChart for this company before this point.
                if (isDetailAccountNoItemExist && !string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    // Example: a line with quantity -2 on a stock whose return account is set, but
                    // which also sends AccountNoItem, is saved with the sent account. The chart
                    // check has already confirmed that account exists for this company.
                    dbModelDetail.AccountNoItem = detRow.AccountNoItem;
                }

                // The GST account, the department default and the job always come from the company
                // settings, whatever stock the line uses.
                dbModelDetail.AccountNoGST = acCompanySystemSettingRows[0].AccountNoGSTOutputControl;
                // The company department is written first, so a line with no department of its own
                // keeps it even when the header sets one. The header's department is never copied
                // onto the lines.
                dbModelDetail.AcAccountDepartmentID = acCompanySystemSettingRows[0].AcAccountDepartmentID;

                // Line departments are honoured only when the header also carries a department,
                // because only then did CheckDepartmentIDIsExist check them against
                // AcAccountDepartment.
                if (isCheckDepartment)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                    {
                        dbModelDetail.AcAccountDepartmentID = detRow.AcAccountDepartmentID;

                    }

                }

                // The job always comes from the company settings, for the lines as for the header.
                dbModelDetail.AcAccountJobID = acCompanySystemSettingRows[0].AcAccountJobID;
                // Channel, channel store, channel order, channel item and tariff fields are stored
                // as empty strings on every line written here.
                dbModelDetail.AcDocumentChannelID = "";
                dbModelDetail.AcDocumentChannelStoreID = "";
                dbModelDetail.AcDocumentChannelOrderID = "";
                dbModelDetail.AcDocumentChannelOrderItemID = "";
                dbModelDetail.AcTariffID = "";
                // The barcode is copied from the view row found for this stock and UOM pair, so it
                // belongs to that exact pair.
                dbModelDetail.StockBarcode = resultRows[0].StockBarcode;
                dbModelDetail.ItemRemark3 = "";

                // Lines are only collected here. None is written until every line has passed its
                // stock check.
                dbModelDetails.Add(dbModelDetail);
            }

            // Raises the command timeout on this connection to 600 seconds for the save and the
            // posting procedures that follow.
            OrmLiteConfig.SetCommandTimeout(Db, 600);

            // Saving
            using (var trans = Db.OpenTransaction())
            {
                try
                {
                    // The header is saved before its lines inside one transaction. OrmLite's Save
                    // inserts or updates by primary key, and the check above ensured this key did
                    // not exist.
                    Db.Save(dbModelHeader);

                    foreach (var dbModelDetail in dbModelDetails)
                    {
                        Db.Save(dbModelDetail);
                    }

                    // The commit happens only after the header and every line have been saved. A
                    // failure on any line therefore leaves neither the header nor any line behind.
                    trans.Commit();
                }
                catch (Exception ex)
                {
                    // Rollback undoes the header and any lines saved before the exception.
                    trans.Rollback();

                    // The database exception becomes a DocumentSaving validation failure, so
                    // callers get the same error shape as for bad input. The exception message is
                    // kept in the reason text.
                    headerValidations.RuleFor(r => r).Custom((r, context) =>
                    {
                        string fieldName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        // The message is the document number, a blank line, then the exception
                        // text, for example "Document Number: X" + NewLine + NewLine + message.
                        string reason = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                        ValidationFailure failure = new ValidationFailure(fieldName, reason, docHeader.AcCusSalesOrderMID, "DocumentSaving");
                        context.AddFailure(failure);
                    });

                    // Every earlier rule passed before this point, so only the DocumentSaving rule
                    // fails here and the throw always happens.
                    validationResult = headerValidations.Validate(request.CustomerSalesOrder);
                    if (!validationResult.IsValid)
                    {
                        throw validationResult.ToException();
                    }
                }
            }

            // strPostingSteps names the step in progress and appears only in the posting error
            // message. Create has a single step, so a failure always reports "Posting Document".
            var strPostingSteps = "";

            // Post Document
            try
            {
                // Posting runs after the save has committed. A posting failure is reported as an
                // error, but the saved header and lines stay in place.
                strPostingSteps = "Posting Document";
                using (var command = Db.CreateCommand())
                {
                    command.CommandText = "EXEC dbo.pfPostCusSalesOrder @DocumentNumber";
                    command.CommandType = CommandType.Text;
                    command.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID));
                    // ExecNonQuery runs the procedure and reads no rows. Only an exception marks
                    // the post as failed.
                    command.ExecNonQuery();
                }
            }
            catch (Exception ex)
            {
                headerValidations.RuleFor(r => r).Custom((r, context) =>
                {
                    string fieldName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    // The step name appears in brackets, for example "failed to post at [Posting
                    // Document]".
                    string reason = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure failure = new ValidationFailure(fieldName, reason, docHeader.AcCusSalesOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                // Every earlier rule passed before this point, so only the DocumentPosting rule
                // can fail and the throw always happens.
                validationResult = headerValidations.Validate(request.CustomerSalesOrder);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }
            }

            var result = new CustomerSalesOrderSimple_Currency();

            // The response is read back from the stored rows after posting, not built from the
            // request, so it shows what was actually saved.
            result.DocumentHeader = Db.Single<AcCusSalesOrderMSimple_Currency>(x => x.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID);

            result.DocumentDetails = Db
                .Select<AcCusSalesOrderDSimple_Currency>()
                .Where(o => o.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID)
                .OrderBy(p => p.ItemNo)
                .ToList();

            // The response carries the stored header and lines, including the generated line GUIDs
            // and the rounded local cent balance.
            return new CreateCustomerSalesOrderSimple_Currency_Response()
            {
                CustomerSalesOrder = result
            };
        }


        #endregion

        #region CancelCustomerSalesOrderSimple_Currency

        /// <summary>
        /// Cancels an order through the match-void and WMS procedures. The order must exist and
        /// must have no positive match quantity as a Sales Order.
        /// </summary>
        [RequiredPermission("CustomerSalesOrder-Transaction.UPDATE")]
        public object Post(CancelCustomerSalesOrderSimple_Currency request)
        {
            // The order ID comes straight from the request. Unlike create, no field validator runs
            // before the database checks.
            var strAcCusSalesOrderMID = request.AcCusSalesOrderMID;
            // This fixed name goes to the match void procedure and into EditBy. The session user
            // is never used.
            var strUsername = "WEB API";

            ValidationResult validationResult = new ValidationResult();

            // Both checks below add rules to this validator, and they are reported together by one
            // Validate call.
            var headerValidations = new CustomerSalesOrderSimple_Currency_Validator();

            #region Check if CusSO IsExist
            using (var command = Db.CreateCommand())
            {
                command.CommandText = "SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
                command.CommandType = CommandType.Text;

                var paramAcSqID = Db.CreateParam("AcCusSalesOrderMID", strAcCusSalesOrderMID);
                command.Parameters.Add(paramAcSqID);

                object isExist = command.ExecuteScalar();

                // A null result means no header row has this order ID, and that is the failure
                // case for cancel.
                if (isExist == null)
                {
                    headerValidations.RuleFor(r => r).Custom((r, context) =>
                    {
                        string fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string reason = string.Format("Record not exists. SalesOrder Number: {0}", strAcCusSalesOrderMID);
                        // Here the attempted value is the order ID, which is also the record that
                        // was not found.
                        ValidationFailure failure = new ValidationFailure(fieldName, reason, strAcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }
            #endregion

            #region Check if CusSO IsMatched
            using (var command = Db.CreateCommand())
            {
                // Only a match row of type 'Sales Order' with TotalMatchQuantity above zero blocks
                // the cancel.
                command.CommandText = "SELECT 1 As Record FROM AcCusSalesOrderMatchH WHERE DocumentNo = @AcCusSalesOrderMID AND DocumentType = 'Sales Order' AND TotalMatchQuantity > 0";
                command.CommandType = CommandType.Text;

                var paramAcSqID2 = Db.CreateParam("AcCusSalesOrderMID", strAcCusSalesOrderMID);
                command.Parameters.Add(paramAcSqID2);

                object isExist = command.ExecuteScalar();

                if (isExist != null)
                {
                    headerValidations.RuleFor(r => r).Custom((r, context) =>
                    {
                        string fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                        string reason = string.Format("Not allowed to cancel since record already been matched. SalesOrder Number: {0}", strAcCusSalesOrderMID);
                        ValidationFailure failure = new ValidationFailure(fieldName, reason, strAcCusSalesOrderMID, "RecordMatched");
                        context.AddFailure(failure);
                    });
                }
            }
            #endregion

            // The order is read before validation so there is an object to validate. The same
            // object is also the response body, so the response shows the order as it was before
            // the void procedures ran.
            var result = new CustomerSalesOrderSimple_Currency();

            // For an unknown order this read finds no row. Validation then throws before any
            // procedure runs.
            result.DocumentHeader = Db.Single<AcCusSalesOrderMSimple_Currency>(x => x.AcCusSalesOrderMID == strAcCusSalesOrderMID);

            result.DocumentDetails = Db
                .Select<AcCusSalesOrderDSimple_Currency>(x => x.AcCusSalesOrderMID == strAcCusSalesOrderMID)
                .OrderBy(p => p.ItemNo)
                .ToList();

            // The validator receives the order read from the database, not the request. The Custom
            // rules ignore that object and fail simply because they were added.
            validationResult = headerValidations.Validate(result);
            if (!validationResult.IsValid)
            {
                throw validationResult.ToException();
            }

            // Void in Match
            try
            {
                // The match void, the WMS cancel and the edit stamp are separate commands with no
                // shared transaction. If a later step throws, the earlier steps stay done and the
                // error is still reported.
                using (var command = Db.CreateCommand())
                {
                    // CommandType.StoredProcedure makes the command text the procedure name, and
                    // the parameters are bound to it by name.
                    command.CommandText = "pfAcDocumentMatchHVoidDocument";
                    command.CommandType = CommandType.StoredProcedure;

                    command.Parameters.Add(Db.CreateParam("DocumentNo", strAcCusSalesOrderMID));
                    command.Parameters.Add(Db.CreateParam("DocumentType", "Sales Order"));
                    // Only the match void procedure receives the user name. The WMS cancel below
                    // gets just the document number and type.
                    command.Parameters.Add(Db.CreateParam("AcUserID", strUsername));


                    command.ExecNonQuery();
                }

                using (var command = Db.CreateCommand())
                {
                    command.CommandText = "pfAcWMSBCSCancelVoidDocument";
                    command.CommandType = CommandType.StoredProcedure;

                    command.Parameters.Add(Db.CreateParam("DocumentNo", strAcCusSalesOrderMID));
                    command.Parameters.Add(Db.CreateParam("DocumentType", "Sales Order"));

                    command.ExecNonQuery();
                }

                var strSql = new StringBuilder();
                // Both UPDATE statements run in one batch and share the @AcCusSalesOrderMID and
                // @EditBy parameters. The edit time comes from the database clock, not the web
                // server.
                strSql.AppendLine("UPDATE AcCusSalesOrderM SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID");
                strSql.AppendLine("UPDATE AcCusSalesOrderD SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID");

                using (var command = Db.CreateCommand())
                {
                    command.CommandText = strSql.ToString();
                    command.CommandType = CommandType.Text;

                    command.Parameters.Add(Db.CreateParam("AcCusSalesOrderMID", strAcCusSalesOrderMID));
                    command.Parameters.Add(Db.CreateParam("EditBy", strUsername));
                    // ExecuteNonQuery is the plain ADO.NET call, while the procedures above use
                    // the ExecNonQuery extension. Both run the command without reading rows.
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // A failure in any of the three steps gets this same DocumentPosting message, so
                // the text does not say which step failed. Only the exception message tells them
                // apart.
                headerValidations.RuleFor(r => r).Custom((r, context) =>
                {
                    string fieldName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string reason = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", strAcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure failure = new ValidationFailure(fieldName, reason, strAcCusSalesOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                // No earlier rule fails once this point is reached, so this Validate call always
                // throws with the single DocumentPosting failure.
                validationResult = headerValidations.Validate(result);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }
            }

            return new CancelCustomerSalesOrderSimple_Currency_Response()
            {
                CustomerSalesOrder = result
            };
        }

        #endregion

        #region ReCreateCustomerSalesOrderSimple_Currency

        /// <summary>
        /// Replaces an existing order: it validates like create, deletes the old rows, saves the
        /// new ones, posts, and then removes the WMS export. The order must exist and must not be
        /// matched.
        /// </summary>
        [RequiredPermission("CustomerSalesOrder-Transaction.UPDATE")]
        public object Post(ReCreateCustomerSalesOrderSimple_Currency request)
        {
            // The order is converted exactly as in create, because both operations take the same
            // request shape.
            var docHeader = request.CustomerSalesOrder.DocumentHeader.ConvertTo<AcCusSalesOrderMSimple_Currency>();
            var docDetails = request.CustomerSalesOrder.DocumentDetails.ConvertTo<List<AcCusSalesOrderDSimple_Currency>>();

            var dbModelHeader = new AcCusSalesOrderM();
            var dbModelDetails = new List<AcCusSalesOrderD>();

            var validationHeaderAdd = new CustomerSalesOrderSimple_Currency_Add_Validator();
            ValidationResult validationResult = new ValidationResult();

            // The same add validator as create runs here, so a re-create request must meet the
            // same field rules as a new order.
            validationResult = validationHeaderAdd.Validate(request.CustomerSalesOrder);
            if (!validationResult.IsValid)
            {
                throw validationResult.ToException();
            }

            var headerValidations = new CustomerSalesOrderSimple_Currency_Validator();

            #region Check if CusSO IsExist
            using (var command = Db.CreateCommand())
            {
                command.CommandText = "SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
                command.CommandType = CommandType.Text;

                var paramAcSqID = Db.CreateParam("AcCusSalesOrderMID", docHeader.AcCusSalesOrderMID);
                command.Parameters.Add(paramAcSqID);

                object isExist = command.ExecuteScalar();

                // Re-create needs the order to exist already, the reverse of the create check.
                if (isExist == null)
                {
                    headerValidations.RuleFor(r => r).Custom((r, context) =>
                    {
                        string fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string reason = string.Format("Record not exists. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                        ValidationFailure failure = new ValidationFailure(fieldName, reason, docHeader.AcCusSalesOrderMID, "RecordExists");
                        context.AddFailure(failure);
                    });
                }
            }
            #endregion

            #region Check if Matched
            using (var command = Db.CreateCommand())
            {
                // This is the same match rule as cancel: a positive TotalMatchQuantity on a 'Sales
                // Order' row blocks the re-create.
                command.CommandText = "SELECT TOP 1 DocumentNo FROM AcCusSalesOrderMatchH WHERE TotalMatchQuantity > 0 AND DocumentType = @DocumentType AND DocumentNo = @DocumentNo";
                command.CommandType = CommandType.Text;

                // This query binds the document type as a parameter, whereas cancel writes it
                // inline. Both test for 'Sales Order'.
                var paramDocumentNo = Db.CreateParam("DocumentNo", docHeader.AcCusSalesOrderMID);
                var paramDocumentType = Db.CreateParam("DocumentType", "Sales Order");
                command.Parameters.Add(paramDocumentNo);
                command.Parameters.Add(paramDocumentType);

                object isExist = command.ExecuteScalar();

                if (isExist != null)
                {
                    headerValidations.RuleFor(r => r).Custom((r, context) =>
                    {
                        string fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                        string reason = string.Format("Record being matched. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                        ValidationFailure failure = new ValidationFailure(fieldName, reason, docHeader.AcCusSalesOrderMID, "RecordMatched");
                        context.AddFailure(failure);
                    });
                }
            }
            #endregion

            #region Check if Location IsExist
            using (var command = Db.CreateCommand())
            {
                command.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
                command.CommandType = CommandType.Text;

                var paramAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
                command.Parameters.Add(paramAcLocationID);

                object isExist = command.ExecuteScalar();

                if (isExist == null)
                {
                    headerValidations.RuleFor(r => r).Custom((r, context) =>
                    {
                        string fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string reason = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                        ValidationFailure failure = new ValidationFailure(fieldName, reason, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }
            #endregion

            #region Check if Currency IsExist
            using (var command = Db.CreateCommand())
            {
                command.CommandText = "SELECT 1 As Record FROM AcCurrency WHERE AcCurrencyID = @AcCurrencyID";
                command.CommandType = CommandType.Text;

                var paramAcCurrencyID = Db.CreateParam("AcCurrencyID", docHeader.AcCurrencyID);
                command.Parameters.Add(paramAcCurrencyID);

                object isExist = command.ExecuteScalar();

                if (isExist == null)
                {
                    headerValidations.RuleFor(r => r).Custom((r, context) =>
                    {
                        string fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string reason = string.Format("Currency not exists. Currency ID: {0}", docHeader.AcCurrencyID);
                        ValidationFailure failure = new ValidationFailure(fieldName, reason, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }
            #endregion

            #region Check if Customer IsExist
            using (var command = Db.CreateCommand())
            {
                command.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
                command.CommandType = CommandType.Text;

                var paramAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID);
                command.Parameters.Add(paramAcCustomerID);

                object isExist = command.ExecuteScalar();

                if (isExist == null)
                {
                    headerValidations.RuleFor(r => r).Custom((r, context) =>
                    {
                        string fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string reason = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                        ValidationFailure failure = new ValidationFailure(fieldName, reason, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }
            #endregion

            #region Check if SalesmanID IsExist
            var isCustomerSalesman = false;

            // As in create, only a null salesman ID falls back to the customer's default. Any
            // other value is checked and stored as sent.
            if (docHeader.AcSalesmanID != null)
            {
                isCustomerSalesman = true;

                using (var command = Db.CreateCommand())
                {
                    command.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                    command.CommandType = CommandType.Text;

                    var paramAcCustomerID = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID);
                    command.Parameters.Add(paramAcCustomerID);

                    object isExist = command.ExecuteScalar();

                    if (isExist == null)
                    {
                        headerValidations.RuleFor(r => r).Custom((r, context) =>
                        {
                            string fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            string reason = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                            ValidationFailure failure = new ValidationFailure(fieldName, reason, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                    }
                }
            }
            #endregion

            // The department and line account checks follow create's rules and use the same two
            // helper methods.
            bool isCheckDepartment = !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID);

            if (isCheckDepartment)
            {
                CheckDepartmentIDIsExist(request.CustomerSalesOrder, ref headerValidations);
            }

            bool isDetailAccountNoItemExist = false;

            foreach (AcCusSalesOrderDSimple_Currency detail in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(detail.AccountNoItem))
                {
                    isDetailAccountNoItemExist = true;
                    break;
                }
            }

            if (isDetailAccountNoItemExist)
            {
                CheckDetailAccountNoItemIsExist(request.CustomerSalesOrder, ref headerValidations);
            }

            // The header, match, reference, department and account checks are all reported here
            // together, before any stock lookup.
            validationResult = headerValidations.Validate(request.CustomerSalesOrder);
            if (!validationResult.IsValid)
            {
                throw validationResult.ToException();
            }

            // Populate CompanyID
            var paramAcLocationID2 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
            // The company is taken from the location in this request. Re-creating an order with a
            // location of another company therefore stores the order under that other company.
            var companyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", paramAcLocationID2);

            // Populate default values from db
            var createdBy = "WEB API";

            List<AcCompanySystemSetting> acCompanySystemSettingRows = null;
            var paramAcCompanyID = Db.CreateParam("AcCompanyID", companyID, null, DbType.String);
            // When the company has no settings row, the first [0] read below throws
            // ArgumentOutOfRangeException. That happens before the old order is deleted, so the
            // old order stays in place.
            acCompanySystemSettingRows = Db.SqlList<AcCompanySystemSetting>(
                "SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID",
                paramAcCompanyID);

            List<AcCustomer> acCustomerRows = null;
            var paramAcCustomerID2 = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, null, DbType.String);
            acCustomerRows = Db.SqlList<AcCustomer>(
                "SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID",
                paramAcCustomerID2);

            // Map DB Fields
            dbModelHeader.AcAccountDepartmentID = acCompanySystemSettingRows[0].AcAccountDepartmentID;
            dbModelHeader.AcAccountJobID = acCompanySystemSettingRows[0].AcAccountJobID;
            dbModelHeader.AcCompanyID = companyID;
            dbModelHeader.AccountNoDiscount = acCompanySystemSettingRows[0].AccountNoSalesDiscount;
            dbModelHeader.AccountNoTax = acCompanySystemSettingRows[0].AccountNoSalesTax;
            dbModelHeader.AccountNoTrade = acCompanySystemSettingRows[0].AccountNoTradeDebtorControl;
            dbModelHeader.AcCountryID = "";
            dbModelHeader.AcCurrencyID = docHeader.AcCurrencyID;
            dbModelHeader.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
            dbModelHeader.AcCustomerID = docHeader.AcCustomerID;
            dbModelHeader.AcLocationID = docHeader.AcLocationID;
            if (isCustomerSalesman)
            {
                dbModelHeader.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                // When the request has no salesman, the customer's current default is used. That
                // may differ from the salesman stored on the old order.
                dbModelHeader.AcSalesmanID = acCustomerRows[0].AcSalesmanID;
            }
            dbModelHeader.AcTermID = acCustomerRows[0].AcTermID;
            dbModelHeader.CreateBy = createdBy;
            // The old header is deleted and inserted again, so CreateDate and CreateBy are set to
            // now and "WEB API" instead of being kept.
            dbModelHeader.CreateDate = System.DateTime.Now;
            dbModelHeader.CurrencyRate = docHeader.CurrencyRate;
            // Totals are computed from the new lines alone. Nothing from the old order's lines or
            // totals carries over.
            dbModelHeader.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            dbModelHeader.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            dbModelHeader.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            dbModelHeader.DocumentNetAmount = dbModelHeader.DocumentItemTotalPrice;
            dbModelHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
            dbModelHeader.DocumentFinalAmount = dbModelHeader.DocumentNetAmount + dbModelHeader.DocumentCentBalance;

            //docHeader.DocumentDate untuk format ansi -> convert ke short date
            dbModelHeader.DocumentDate = docHeader.DocumentDate.Date;
            dbModelHeader.DeliveryDate = docHeader.DeliveryDate.Date;
            dbModelHeader.DocumentDiscountAmount = Decimal.Zero;
            dbModelHeader.DocumentDiscountType = "";
            dbModelHeader.DocumentItemDiscountAmountWithGST = dbModelHeader.DocumentItemDiscountTotal;
            dbModelHeader.DocumentItemDiscountAmountWithoutGST = dbModelHeader.DocumentItemDiscountTotal;
            dbModelHeader.DocumentItemGrossTotalWithGST = dbModelHeader.DocumentItemGrossTotal;
            dbModelHeader.DocumentItemGrossTotalWithoutGST = dbModelHeader.DocumentItemGrossTotal;
            dbModelHeader.DocumentItemGSTAmount = Decimal.Zero;
            dbModelHeader.DocumentItemLocalGSTAmount = Decimal.Zero;
            dbModelHeader.DocumentItemTotalPriceWithGST = dbModelHeader.DocumentItemTotalPrice;
            dbModelHeader.DocumentItemTotalPriceWithoutGST = dbModelHeader.DocumentItemTotalPrice;
            dbModelHeader.DocumentLocalItemDiscountTotalWithGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            dbModelHeader.DocumentLocalItemDiscountTotalWithoutGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            dbModelHeader.DocumentLocalItemGrossTotal = docDetails.Sum(item => item.ItemLocalGrossTotal);
            // These two fields re-sum the local gross totals rather than copying
            // DocumentLocalItemGrossTotal, which gives the same value.
            dbModelHeader.DocumentLocalItemGrossTotalWithGST = docDetails.Sum(item => item.ItemLocalGrossTotal);
            dbModelHeader.DocumentLocalItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemLocalGrossTotal);
            dbModelHeader.DocumentLocalItemTotalPrice = docDetails.Sum(item => item.ItemLocalTotalPrice);
            dbModelHeader.DocumentLocalNetAmount = docDetails.Sum(item => item.ItemLocalTotalPrice);
            // Example: a cent balance of -0.05 at rate 4.10 gives -0.205, which is stored as -0.21
            // because midpoints round away from zero for negative values too.
            dbModelHeader.DocumentLocalCentBalance = Math.Round((docHeader.DocumentCentBalance * docHeader.CurrencyRate), 2, MidpointRounding.AwayFromZero);
            dbModelHeader.DocumentLocalDiscountAmount = Decimal.Zero;
            dbModelHeader.DocumentLocalFinalAmount = dbModelHeader.DocumentLocalNetAmount + dbModelHeader.DocumentLocalCentBalance;
            dbModelHeader.DocumentNote = "";
            dbModelHeader.DocumentRemark = docHeader.DocumentRemark;
            dbModelHeader.DocumentYourReference = docHeader.DocumentYourReference;
            dbModelHeader.EditBy = createdBy;
            dbModelHeader.EditDate = System.DateTime.Now;
            dbModelHeader.ExportDeclarationNumber = "";
            dbModelHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            dbModelHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            dbModelHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            dbModelHeader.ExtraRemark4 = docHeader.ExtraRemark4;
            dbModelHeader.IsCancel = "N";
            dbModelHeader.IsDepositTransaction = "N";
            dbModelHeader.IsEnableGST = "N";
            dbModelHeader.IsEnableSLT = "N";
            dbModelHeader.IsEnableSVT = "N";
            dbModelHeader.IsRoundCent = "Y";
            dbModelHeader.RefDocumentNo = docHeader.RefDocumentNo;
            dbModelHeader.ShipToAddress1 = docHeader.ShipToAddress1;
            dbModelHeader.ShipToAddress2 = docHeader.ShipToAddress2;
            dbModelHeader.ShipToAddress3 = docHeader.ShipToAddress3;
            dbModelHeader.ShipToAddress4 = docHeader.ShipToAddress4;
            dbModelHeader.ShipToAttention = docHeader.ShipToAttention;
            dbModelHeader.ShipToContact1 = docHeader.ShipToContact1;
            dbModelHeader.ShipToContact2 = docHeader.ShipToContact2;
            dbModelHeader.ShipToFax = docHeader.ShipToFax;
            dbModelHeader.ShipToPhone1 = docHeader.ShipToPhone1;
            dbModelHeader.ShipToPhone2 = docHeader.ShipToPhone2;
            dbModelHeader.ShipToRemark = docHeader.ShipToRemark;
            dbModelHeader.ShipToShipVia = docHeader.ShipToShipVia;
            dbModelHeader.SSTExemptionCertNumber = "";
            dbModelHeader.Stamp = 0;

            // As in create, the header department from the request replaces the company default
            // only when it is non-blank.
            if (isCheckDepartment)
            {
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
                {
                    dbModelHeader.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;

                }

            }

            // Each line is checked and mapped as in create. The old order is still untouched at
            // this point.
            foreach (AcCusSalesOrderDSimple_Currency detRow in docDetails)
            {

                List<Acvw_AcStockCompany> resultRows = new List<Acvw_AcStockCompany>();

                // This uses the same blank-stock rule as create: only two empty strings skip the
                // lookup.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany acStockRow = new Acvw_AcStockCompany();
                    resultRows.Add(acStockRow);
                }
                else
                {
                    var paramAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                    var paramAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);

                    resultRows = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", paramAcCompanyID, paramAcStockID, paramAcStockUOMID);
                }

                // An empty result means the stock and UOM pair is unknown for the company resolved
                // from the new location.
                if (resultRows.Count == 0)
                {
                    headerValidations.RuleFor(r => r).Custom((r, context) =>
                    {
                        string fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string reason = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        ValidationFailure failure = new ValidationFailure(fieldName, reason, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                // The first missing stock throws here, before the delete batch, so the old order
                // is still intact at this point.
                validationResult = headerValidations.Validate(request.CustomerSalesOrder);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }

                // Setup validations and mappings
                AcCusSalesOrderD dbModelDetail = new AcCusSalesOrderD();
                dbModelDetail.AcCusSalesOrderDID = System.Guid.NewGuid().ToString();
                dbModelDetail.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
                // ItemNo and the display sequence come from the new request, whatever numbering
                // the old lines used.
                dbModelDetail.ItemNo = detRow.ItemNo;
                dbModelDetail.ItemDisplaySeq = detRow.ItemNo;
                dbModelDetail.AcCompanyID = companyID;
                dbModelDetail.AcStockID = detRow.AcStockID;
                dbModelDetail.AcStockUOMID = detRow.AcStockUOMID;
                dbModelDetail.ItemUnitPrice = detRow.ItemUnitPrice;
                dbModelDetail.ItemQuantity = detRow.ItemQuantity;
                dbModelDetail.ItemGrossTotal = detRow.ItemGrossTotal;
                dbModelDetail.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                dbModelDetail.ItemDiscountAmount = detRow.ItemDiscountAmount;
                dbModelDetail.ItemTotalPrice = detRow.ItemTotalPrice;
                // Every line takes the header rate sent in this request.
                dbModelDetail.ItemCurrencyRate = docHeader.CurrencyRate;
                dbModelDetail.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                dbModelDetail.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                dbModelDetail.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                dbModelDetail.ItemRemark1 = detRow.ItemRemark1;
                dbModelDetail.ItemRemark2 = "";
                dbModelDetail.MatchIsActive = "N";
                dbModelDetail.MatchType = "";
                dbModelDetail.MatchDocumentNo = "";
                dbModelDetail.MatchItemNo = 0;
                dbModelDetail.CreateBy = createdBy;
                dbModelDetail.CreateDate = System.DateTime.Now;
                dbModelDetail.EditBy = createdBy;
                dbModelDetail.EditDate = System.DateTime.Now;
                dbModelDetail.Stamp = 0;
                dbModelDetail.AcTaxID = "";
                dbModelDetail.ItemIsGSTInclusive = "Y";
                dbModelDetail.ItemIsCapitalGoods = "N";
                dbModelDetail.ItemGSTPercent = Decimal.Zero;
                dbModelDetail.ItemUnitPriceInput = detRow.ItemUnitPrice;
                dbModelDetail.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                dbModelDetail.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                dbModelDetail.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                dbModelDetail.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                dbModelDetail.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                dbModelDetail.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                dbModelDetail.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                dbModelDetail.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                dbModelDetail.ItemGSTAmount = Decimal.Zero;
                dbModelDetail.ItemLocalGSTAmount = Decimal.Zero;
                dbModelDetail.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotal;
                dbModelDetail.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotal;
                dbModelDetail.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmount;
                dbModelDetail.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmount;
                dbModelDetail.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPrice;
                dbModelDetail.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPrice;

                // The same account choice as create applies: a negative quantity uses the return
                // account, and the stock account comes before the company default.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(resultRows[0].AccountNoSalesReturn))
                    {
                        dbModelDetail.AccountNoItem = resultRows[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        dbModelDetail.AccountNoItem = acCompanySystemSettingRows[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(resultRows[0].AccountNoSales))
                    {
                        dbModelDetail.AccountNoItem = resultRows[0].AccountNoSales;
                    }
                    else
                    {
                        dbModelDetail.AccountNoItem = acCompanySystemSettingRows[0].AccountNoSales;
                    }
                }


                // The override works as in create: a sent account replaces both the stock and the
                // company account, and it has already been checked in the chart.
                if (isDetailAccountNoItemExist && !string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    dbModelDetail.AccountNoItem = detRow.AccountNoItem;
                }

                dbModelDetail.AccountNoGST = acCompanySystemSettingRows[0].AccountNoGSTOutputControl;
                // Lines without their own department keep the company default, even when the
                // header department is overridden.
                dbModelDetail.AcAccountDepartmentID = acCompanySystemSettingRows[0].AcAccountDepartmentID;

                if (isCheckDepartment)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                    {
                        dbModelDetail.AcAccountDepartmentID = detRow.AcAccountDepartmentID;

                    }

                }

                dbModelDetail.AcAccountJobID = acCompanySystemSettingRows[0].AcAccountJobID;
                dbModelDetail.AcDocumentChannelID = "";
                dbModelDetail.AcDocumentChannelStoreID = "";
                dbModelDetail.AcDocumentChannelOrderID = "";
                dbModelDetail.AcDocumentChannelOrderItemID = "";
                dbModelDetail.AcTariffID = "";
                // The barcode belongs to the stock and UOM pair found for the new location's
                // company.
                dbModelDetail.StockBarcode = resultRows[0].StockBarcode;
                dbModelDetail.ItemRemark3 = "";

                // The new lines are only collected here. The old rows are deleted only after this
                // loop has finished without a throw.
                dbModelDetails.Add(dbModelDetail);
            }

            // The delete batch runs in the save transaction below, so if saving fails the old
            // order's rows are restored.
            // pfPostCusSalesOrderDelete runs first, and the lines and files are deleted before the
            // header.
            var trans = Db.OpenTransaction();
            // The delete runs as one command whose text holds its own BEGIN TRAN and COMMIT TRAN
            // around the procedure and the three deletes, all executed on the connection that
            // opened trans.
            try
            {
                StringBuilder strSql = new StringBuilder();
                strSql.AppendLine("BEGIN TRAN");
                // The delete procedure receives the document number before any row is removed, so
                // it still sees the old header and lines.
                strSql.AppendLine("EXEC dbo.pfPostCusSalesOrderDelete @DocumentNumber ");
                // The procedure and all three deletes share the single @DocumentNumber parameter
                // added below.
                strSql.AppendLine("DELETE AcCusSalesOrderFile WHERE AcCusSalesOrderMID = @DocumentNumber ");
                strSql.AppendLine("DELETE AcCusSalesOrderD WHERE AcCusSalesOrderMID = @DocumentNumber ");
                strSql.AppendLine("DELETE AcCusSalesOrderM WHERE AcCusSalesOrderMID = @DocumentNumber ");
                strSql.AppendLine("COMMIT TRAN");

                using (var command = Db.CreateCommand())
                {
                    command.CommandText = strSql.ToString();
                    command.CommandType = CommandType.Text;
                    command.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID));
                    command.ExecNonQuery();

                }
            }
            catch (Exception ex)
            {
                // On failure the outer transaction is rolled back and the error is reported as
                // DocumentPosting with the generic post message, even though no posting has run
                // yet.
                trans.Rollback();
                headerValidations.RuleFor(r => r).Custom((r, context) =>
                {
                    string fieldName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string reason = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure failure = new ValidationFailure(fieldName, reason, docHeader.AcCusSalesOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                validationResult = headerValidations.Validate(request.CustomerSalesOrder);
                if (!validationResult.IsValid)
                {
                    // Only the DocumentPosting rule can fail here, so the request always stops and
                    // the save below never runs.
                    throw validationResult.ToException();
                }
            }

            // This timeout applies to the save and the posting steps that follow on this
            // connection.
            OrmLiteConfig.SetCommandTimeout(Db, 600);

            // Saving
            using (trans)
            {
                // The using block disposes the transaction opened before the delete once saving
                // ends, whether it committed or rolled back.
                try
                {
                    // The header is saved again under the same order ID that the delete batch just
                    // removed.
                    Db.Save(dbModelHeader);

                    foreach (var dbModelDetail in dbModelDetails)
                    {
                        Db.Save(dbModelDetail);
                    }
                    trans.Commit();
                }
                catch (Exception ex)
                {
                    // Rollback here undoes the new rows saved so far, together with the delete
                    // batch that ran under the same transaction.
                    trans.Rollback();

                    headerValidations.RuleFor(r => r).Custom((r, context) =>
                    {
                        string fieldName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        string reason = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                        ValidationFailure failure = new ValidationFailure(fieldName, reason, docHeader.AcCusSalesOrderMID, "DocumentSaving");
                        context.AddFailure(failure);
                    });

                    validationResult = headerValidations.Validate(request.CustomerSalesOrder);
                    if (!validationResult.IsValid)
                    {
                        throw validationResult.ToException();
                    }
                }
            }

            // Re-create has two steps, so this name tells the error message which of them was
            // running.
            var strPostingSteps = "";

            // Post Document
            try
            {
                strPostingSteps = "Posting Document";
                using (var command = Db.CreateCommand())
                {
                    command.CommandText = "EXEC dbo.pfPostCusSalesOrder @DocumentNumber";
                    command.CommandType = CommandType.Text;
                    command.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID));
                    command.ExecNonQuery();
                }

                // strPostingSteps names the step that was running when an exception occurred, so
                // the error message shows whether the order post or the WMS export removal failed.
                strPostingSteps = "Posting WMS Export";
                using (var command = Db.CreateCommand())
                {
                    // After posting, the WMS export for this sales order is removed, identified by
                    // document type and number.
                    command.CommandText = "EXEC dbo.pfAcWMSBCSExportRemove @DocumentType, @DocumentNo";
                    command.CommandType = CommandType.Text;
                    command.Parameters.Add(Db.CreateParam("DocumentType", "Sales Order"));
                    command.Parameters.Add(Db.CreateParam("DocumentNo", docHeader.AcCusSalesOrderMID));
                    command.ExecNonQuery();
                }
            }
            catch (Exception ex)
            {
                headerValidations.RuleFor(r => r).Custom((r, context) =>
                {
                    string fieldName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string reason = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure failure = new ValidationFailure(fieldName, reason, docHeader.AcCusSalesOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                validationResult = headerValidations.Validate(request.CustomerSalesOrder);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }
            }

            // As in create, the response is read back from the stored rows after posting, not
            // built from the request.
            var result = new CustomerSalesOrderSimple_Currency();

            result.DocumentHeader = Db.Single<AcCusSalesOrderMSimple_Currency>(x => x.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID);

            result.DocumentDetails = Db
                .Select<AcCusSalesOrderDSimple_Currency>()
                .Where(o => o.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID)
                .OrderBy(p => p.ItemNo)
                .ToList();

            // Re-create answers with the create response type, carrying the stored header and
            // lines.
            return new CreateCustomerSalesOrderSimple_Currency_Response()
            {
                CustomerSalesOrder = result
            };
        }

        #endregion

        #region AccountNoItem
        /// <summary>
        /// Checks the header department when it is non-blank, then the department of every line. It
        /// reads from the request object and adds one failing rule per missing ID, so each missing
        /// ID is reported separately.
        /// </summary>
        private void CheckDepartmentIDIsExist(CustomerSalesOrderSimple_Currency salesOrderSimple, ref CustomerSalesOrderSimple_Currency_Validator validator)
        {

            // The header and lines are read from the request DTO, so the values checked here are
            // the ones the caller sent, before any conversion.
            var docHeader = salesOrderSimple.DocumentHeader;
            var docDetails = salesOrderSimple.DocumentDetails;

            #region Header AcAccountDepartmentID
            var headerAcAccountDepartmentID = docHeader.AcAccountDepartmentID;
            // A blank or whitespace header department skips the lookup, the same rule the caller
            // uses when deciding to call this method.
            if (!string.IsNullOrWhiteSpace(headerAcAccountDepartmentID))
            {
                // The helper returns the raw scalar, so only null versus non-null matters here.
                object isExist = DatabaseIsExist_AcAccountDepartmentID(headerAcAccountDepartmentID);

                if (isExist == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string reason = string.Format("AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0}", docHeader.AcAccountDepartmentID);
                        // Unlike the order-level checks, the attempted value here is the
                        // department ID itself, not the order ID.
                        ValidationFailure failure = new ValidationFailure(fieldName, reason, docHeader.AcAccountDepartmentID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

            }
            #endregion

            #region Detail AcAccountDepartmentID
            // Each non-blank line department is looked up exactly as sent; blank ones are skipped.
            foreach (var detail in docDetails)
            {
                // ItemNo and the department are copied into locals so that the rule's closure
                // reports this line's values when Validate runs later.
                int itemNo = detail.ItemNo;
                var detailAcAccountDepartmentID = detail.AcAccountDepartmentID;
                if (string.IsNullOrWhiteSpace(detailAcAccountDepartmentID))
                {
                    continue;
                }
                // A missing department sent on several lines is looked up once per line and
                // reported once per line.
                object isExist = DatabaseIsExist_AcAccountDepartmentID(detailAcAccountDepartmentID);

                if (isExist == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string reason = string.Format("Detail's AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0} ItemNo: {1}", detailAcAccountDepartmentID, itemNo.ToString());
                        ValidationFailure failure = new ValidationFailure(fieldName, reason, detailAcAccountDepartmentID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }
            #endregion
        }

        /// <summary>
        /// Checks each line's AccountNoItem against the chart of accounts of the company that owns
        /// the header's location. Each missing account adds its own failure, which names the
        /// ItemNo.
        /// </summary>
        private void CheckDetailAccountNoItemIsExist(CustomerSalesOrderSimple_Currency salesOrderSimple, ref CustomerSalesOrderSimple_Currency_Validator validator)
        {
            var docDetails = salesOrderSimple.DocumentDetails;
            // The company is resolved once, before the loop, and every line is checked against
            // that same company.
            string strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID",
                Db.CreateParam("AcLocationID", salesOrderSimple.DocumentHeader.AcLocationID, null, DbType.String));

            // When the header location does not exist, strAcCompanyID is null. The company-scoped
            // lookup then matches no row, so every sent account fails, in addition to the separate
            // location failure.
            foreach (var detail in docDetails)
            {
                int itemNo = detail.ItemNo;
                var detailAccountNoItem = detail.AccountNoItem;
                if (string.IsNullOrWhiteSpace(detailAccountNoItem))
                {
                    continue;
                }
                // strCompanyID is a copy of the company resolved before the loop, so every line
                // uses the same value.
                string strCompanyID = strAcCompanyID;
                object isExist = DatabaseIsExist_DetailAccountNoItem(detailAccountNoItem, strCompanyID);

                // Each failure records the account number as the attempted value, and the message
                // gives both the account and the ItemNo.
                if (isExist == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string fieldName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string reason = string.Format("Detail's AccountNoItem not exists. AccountNoItem ID: {0} ItemNo: {1}", detailAccountNoItem, itemNo.ToString());
                        ValidationFailure failure = new ValidationFailure(fieldName, reason, detailAccountNoItem, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }
        }

        /// <summary>
        /// Returns the boxed 1 when the department exists, and null when the query returns no row.
        /// </summary>
        private object DatabaseIsExist_AcAccountDepartmentID(string deparmentID)
        {
            using (var command = Db.CreateCommand())
            {
                // The department table is searched by ID alone, with no company filter, so a
                // department belonging to any company passes this check.
                command.CommandText = "SELECT 1 As Record FROM AcAccountDepartment WHERE AcAccountDepartmentID = @AcAccountDepartmentID";
                command.CommandType = CommandType.Text;

                var paramAcAccountDepartmentID = Db.CreateParam("AcAccountDepartmentID", deparmentID);
                command.Parameters.Add(paramAcAccountDepartmentID);

                // The scalar is read before the using block disposes the command, and it is
                // returned unchanged to the caller.
                return command.ExecuteScalar();

            }
        }

        /// <summary>
        /// Returns the boxed 1 when the account exists for that company, and null otherwise. The
        /// same account number under another company does not count.
        /// </summary>
        private object DatabaseIsExist_DetailAccountNoItem(string AccountNoItem, string AcCompanyID)
        {
            using (var command = Db.CreateCommand())
            {
                command.CommandText = "SELECT 1 As Record FROM AcAccountChart WHERE AccountNo = @AccountNo AND AcCompanyID = @AcCompanyID";
                command.CommandType = CommandType.Text;

                var paramAccountNoItem = Db.CreateParam("AccountNo", AccountNoItem);
                // The company value comes from the caller's location lookup and may be null when
                // that lookup found no location.
                var paramCompanyID = Db.CreateParam("AcCompanyID", AcCompanyID);
                command.Parameters.Add(paramAccountNoItem);
                command.Parameters.Add(paramCompanyID);


                return command.ExecuteScalar();
            }
        }
        #endregion //AccountNoItem
    }

}
