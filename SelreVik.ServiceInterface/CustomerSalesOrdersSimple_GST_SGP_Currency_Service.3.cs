/*
 * Creates and replaces customer sales orders that carry GST and foreign-currency amounts, checking
 * tax codes against Singapore's. Both request handlers follow the same path: a basic request
 * validator runs first, then existence lookups each add a failing rule to one shared validator,
 * and a single validation pass reports all of those failures together. After that, the stored
 * header and lines are built from company settings, customer defaults and stock rows, and each
 * line is validated as it is built. The header and lines are saved in one transaction, then posted
 * by a stored procedure, and the order is read back as the response. The private helpers add
 * department, job and line-account rules to the caller's validator, using single-row lookups that
 * return null when nothing matches.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel.Types;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using System.Collections.Generic;
using SelreVik.ServiceModel;
using System.Data;
using System;
using System.Linq;
using System.Text;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every action needs an authenticated session. Each Post also needs its own permission, given
    /// on the method.
    /// </summary>
    [Authenticate]
    public class CustomerSalesOrdersSimple_GST_SGP_Currency_Service : Service
    {
        private const int PageCount = 20;

        /// <summary>
        /// Creates an order whose number must not already be stored. Each failed check throws a
        /// validation exception built from the collected failures, so nothing is written until
        /// every header and line check has passed. On success the saved order goes through the
        /// posting procedure and is returned as it now reads in the database.
        /// </summary>
        [RequiredPermission("CustomerSalesOrder-Transaction.ADD")]
        public object Post(CreateCustomerSalesOrderSimple_GST_SGP_Currency request)
        {
            // Allows up to 600 seconds per command on this connection, which covers the posting
            // procedure as well as the lookups.
            OrmLiteConfig.SetCommandTimeout(Db, 600);

            // The request's header and lines are copied into the flat entity shapes, so the rest
            // of the method reads them as typed rows.
            var docHeader = request.CustomerSalesOrder.DocumentHeader.ConvertTo<AcCusSalesOrderMSimple_GST_SGP_Currency>();
            // The lines become a list of the flat line type, and every later sum, flag scan and
            // build loop in this method reads that list. The helper methods read
            // request.CustomerSalesOrder directly instead.
            var docDetails = request.CustomerSalesOrder.DocumentDetails.ConvertTo<List<AcCusSalesOrderDSimple_GST_SGP_Currency>>();

            // These two objects are what actually gets written. They are filled only after the
            // header rules pass, and docDetailsMain gains one entry for each request line that
            // passes its own checks.
            var docHeaderMain = new AcCusSalesOrderM();
            var docDetailsMain = new List<AcCusSalesOrderD>();

            // Basic request rules run first. If they fail, no database query runs at all.
            var addValidator = new CustomerSalesOrderSimple_GST_SGP_Currency_Add_Validator();
            // This placeholder result is replaced at once. The same variable then holds the
            // outcome of every later validation pass in this method.
            ValidationResult results = new ValidationResult();
            results = addValidator.Validate(request.CustomerSalesOrder);
            if (!results.IsValid)
            {
                // ToException builds one validation exception that carries every failure in the
                // result, so the caller sees all basic rule failures at once.
                throw results.ToException();
            }

            // Each master-data check below only adds a rule to this validator when its lookup
            // fails. The rules are evaluated together further down, so one response can report
            // several missing records.
            var validator = new CustomerSalesOrderSimple_GST_SGP_Currency_Validator();
            // Each existence check builds its own parameterised command on the request's
            // connection, so no ID from the request becomes part of the SQL text.
            var cmd = Db.CreateCommand();
            cmd.CommandText = "SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
            cmd.CommandType = CommandType.Text;
            var param1 = Db.CreateParam("AcCusSalesOrderMID", docHeader.AcCusSalesOrderMID, typeof(string));
            cmd.Parameters.Add(param1);
            // ExecuteScalar returns null when no row matches. A non-null result here means the
            // order number is already taken.
            var result = cmd.ExecuteScalar();
            if (result != null)
            {
                // The rule is set on the whole request and always fails when it runs, so adding it
                // is enough to record the duplicate. Like most rules in this method, it sets the
                // order number as the attempted value, so the failures point at the same document.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Record already exists. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    var failure = new ValidationFailure(property, message, docHeader.AcCusSalesOrderMID, "RecordExists");
                    context.AddFailure(failure);
                    return;
                });
            }

            var cmd2 = Db.CreateCommand();
            cmd2.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmd2.CommandType = CommandType.Text;
            var param2 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            cmd2.Parameters.Add(param2);
            var result2 = cmd2.ExecuteScalar();
            // The location must exist because the company ID is read from it later. That company
            // then limits the settings, the stock lookups and the account check.
            if (result2 == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID); ;
                    var failure = new ValidationFailure(property, message, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                    return;
                });
            }

            var cmd3 = Db.CreateCommand();
            cmd3.CommandText = "SELECT 1 As Record FROM AcCurrency WHERE AcCurrencyID = @AcCurrencyID";
            cmd3.CommandType = CommandType.Text;
            var param3 = Db.CreateParam("AcCurrencyID", docHeader.AcCurrencyID, typeof(string));
            cmd3.Parameters.Add(param3);
            var result3 = cmd3.ExecuteScalar();
            // Only existence is checked here. The header's currency rate is taken as sent and is
            // not looked up.
            if (result3 == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Currency not exists. Currency ID: {0}", docHeader.AcCurrencyID);
                    var failure = new ValidationFailure(property, message, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                    return;
                });
            }

            var cmd4 = Db.CreateCommand();
            cmd4.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            cmd4.CommandType = CommandType.Text;
            var param4 = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, typeof(string));
            cmd4.Parameters.Add(param4);
            var result4 = cmd4.ExecuteScalar();
            // A missing customer has to stop the request in the shared pass, because cus[0] is
            // read later without a guard for the term and the fallback salesman.
            if (result4 == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    var failure = new ValidationFailure(property, message, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                    return;
                });
            }

            var isValidateSalesman = false;
            // A null salesman means "use the customer's default", and no check runs. An empty
            // string is not null, so it is still looked up and must exist.
            if (docHeader.AcSalesmanID != null)
            {
                // The flag is set before the lookup result is known. A failed lookup still stops
                // the request in the shared pass, so by the time the flag is read, a set flag
                // always means a salesman that exists.
                isValidateSalesman = true;
                var cmd5 = Db.CreateCommand();
                cmd5.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                cmd5.CommandType = CommandType.Text;
                var param5 = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID, typeof(string));
                cmd5.Parameters.Add(param5);
                var result5 = cmd5.ExecuteScalar();
                if (result5 == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        var failure = new ValidationFailure(property, message, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                        return;
                    });
                }
            }

            // The header department is checked only when the request gives one. The helper also
            // runs when any line gives one, and checks every non-blank line department ID.
            var isValidateHeaderDepartment = !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID);
            // Any stops at the first line that has a value. For example, a blank header department
            // with lines holding blank, D1 and blank still runs the helper, and the helper then
            // looks up only D1.
            if (isValidateHeaderDepartment || docDetails.Any(d => !string.IsNullOrWhiteSpace(d.AcAccountDepartmentID)))
            {
                // The validator is passed by ref, but the helper only adds rules to this same
                // instance. Its failures surface in the shared pass below.
                CheckDepartmentIDIsExist(request.CustomerSalesOrder, ref validator);
            }

            var isValidateHeaderJob = !string.IsNullOrWhiteSpace(docHeader.AcAccountJobID);
            // As with departments, one non-blank job ID on the header or on any line runs the job
            // helper, and the helper skips blank IDs.
            if (isValidateHeaderJob || docDetails.Any(d => !string.IsNullOrWhiteSpace(d.AcAccountJobID)))
            {
                CheckJobIDIsExist(request.CustomerSalesOrder, ref validator);
            }

            // One non-blank AccountNoItem on any line turns on the account check. Once on, every
            // non-blank line account is checked against the company's chart.
            var isValidateDetailAccountNoItem = false;
            // Whitespace-only values count as blank here. An AccountNoItem made only of spaces
            // therefore neither turns on the account check nor, later, replaces the line's
            // account.
            foreach (var detRow in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    isValidateDetailAccountNoItem = true;
                    break;
                }
            }
            if (isValidateDetailAccountNoItem)
            {
                CheckDetailAccountNoItemIsExist(request.CustomerSalesOrder, ref validator);
            }

            // These flags only say whether any line carries the value. Each line still falls back
            // to the company default when its own value is blank.
            var isValidateDepartment = false;
            foreach (var detRow in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                {
                    isValidateDepartment = true;
                    break;
                }
            }
            var isValidateJob = false;
            foreach (var detRow in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AcAccountJobID))
                {
                    isValidateJob = true;
                    break;
                }
            }

            // Barcode mode is all-or-nothing. If any line has a barcode, every line is resolved by
            // barcode and its stock ID and UOM ID are ignored.
            var isValidateBarcode = false;
            // For example, with three lines where only the second has a barcode, the first and
            // third are handled in barcode mode too. If their barcodes are empty strings, they get
            // placeholder rows and are stored with empty stock and UOM IDs.
            foreach (var detRow in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.StockBarcode))
                {
                    isValidateBarcode = true;
                    break;
                }
            }

            // The comparison is exact, so values such as y, null or a Y with a space before it all
            // add the failure.
            if (docHeader.IsEnableGST != "Y" && docHeader.IsEnableGST != "N")
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsEnableGST");
                    var message = string.Format("IsEnableGST value provided must be Y/N. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    var failure = new ValidationFailure(property, message, docHeader.AcCusSalesOrderMID, "Invalid_YN");
                    context.AddFailure(failure);
                    return;
                });
            }

            // All the header-level rules added above are evaluated here in a single pass.
            results = validator.Validate(request.CustomerSalesOrder);
            if (!results.IsValid)
            {
                throw results.ToException();
            }

            //docHeaderMain
            var p1 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String, null, null, null);
            // The company comes from the location. The location was checked above, so this lookup
            // finds a row.
            string acCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { p1 });

            // Every CreateBy and EditBy on the header and on the lines is this fixed text, not a
            // name taken from the session.
            var userDisplayName = "WEB API";

            List<AcCompanySystemSetting> companySetting = null;
            var p2 = Db.CreateParam("AcCompanyID", acCompanyID, null, DbType.String, null, null, null);
            // The first row is used as the company's settings. A company with no settings row
            // would fail on the [0] indexing below, before anything is saved.
            companySetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { p2 });

            // Only the term, salesman and currency columns are read. The header's term always
            // comes from this customer row.
            List<AcCustomer> cus = null;
            var p3 = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, null, DbType.String, null, null, null);
            // The customer was checked above, so cus[0] exists. It supplies the term and the
            // fallback salesman.
            cus = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new[] { p3 });

            // The department and job start as the company defaults. They are replaced further down
            // when the request supplies its own values.
            docHeaderMain.AcAccountDepartmentID = companySetting[0].AcAccountDepartmentID;
            docHeaderMain.AcAccountJobID = companySetting[0].AcAccountJobID;
            docHeaderMain.AcCompanyID = acCompanyID;
            // The header's discount, tax and trade-debtor accounts always come from the company
            // settings, and nothing in this method lets the request set them.
            docHeaderMain.AccountNoDiscount = companySetting[0].AccountNoSalesDiscount;
            docHeaderMain.AccountNoTax = companySetting[0].AccountNoSalesTax;
            docHeaderMain.AccountNoTrade = companySetting[0].AccountNoTradeDebtorControl;
            // Country, note, export declaration and SST certificate are stored empty on every
            // order made here.
            docHeaderMain.AcCountryID = "";
            docHeaderMain.AcCurrencyID = docHeader.AcCurrencyID;
            // The header keeps the requested order number as its ID. Every line below links to the
            // header through the same value.
            docHeaderMain.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
            docHeaderMain.AcCustomerID = docHeader.AcCustomerID;
            docHeaderMain.AcLocationID = docHeader.AcLocationID;
            // An explicit salesman wins over the customer's default one.
            if (isValidateSalesman)
            {
                docHeaderMain.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                // With no salesman in the request, the customer's default salesman is copied
                // exactly as stored.
                docHeaderMain.AcSalesmanID = cus[0].AcSalesmanID;
            }
            docHeaderMain.AcTermID = cus[0].AcTermID;
            docHeaderMain.CreateBy = userDisplayName;
            // CreateDate and EditDate each call DateTime.Now separately, in server local time, so
            // the two can differ by a few ticks.
            docHeaderMain.CreateDate = DateTime.Now;
            // The rate is stored as sent and is also copied to every line's ItemCurrencyRate
            // below.
            docHeaderMain.CurrencyRate = docHeader.CurrencyRate;

            // Header totals are sums over the request lines. The per-line amounts are taken as
            // sent and are not recalculated here.
            docHeaderMain.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            docHeaderMain.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            docHeaderMain.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            // The net amount is the lines' total price plus their GST. For example, lines of
            // 100.00 and 50.00 with GST of 9.00 and 4.50 give 163.50.
            docHeaderMain.DocumentNetAmount = docHeaderMain.DocumentItemTotalPrice + docDetails.Sum(item => item.ItemGSTAmount);
            // The cent balance comes from the request and is not worked out from the totals.
            docHeaderMain.DocumentCentBalance = docHeader.DocumentCentBalance;

            // The cent balance is added after GST. For example, a net of 163.50 with a balance of
            // -0.03 gives 163.47.
            docHeaderMain.DocumentFinalAmount = docHeaderMain.DocumentNetAmount + docHeaderMain.DocumentCentBalance;
            // The time part is dropped, so the tax-date lookup compares whole days.
            docHeaderMain.DocumentDate = docHeader.DocumentDate.Date;
            // The delivery date also keeps only its date part.
            docHeaderMain.DeliveryDate = docHeader.DeliveryDate.Date;
            // The document-level discount is always zero here. Discounts live on the lines and
            // reach the header only through the item discount totals.
            docHeaderMain.DocumentDiscountAmount = 0;
            docHeaderMain.DocumentDiscountType = "";
            // Each WithGST and WithoutGST total is a plain sum of the matching line field, so the
            // header agrees with the lines exactly as they were sent.
            docHeaderMain.DocumentItemDiscountAmountWithGST = docDetails.Sum(item => item.ItemDiscountAmountWithGST);
            docHeaderMain.DocumentItemDiscountAmountWithoutGST = docDetails.Sum(item => item.ItemDiscountAmountWithoutGST);
            docHeaderMain.DocumentItemGrossTotalWithGST = docDetails.Sum(item => item.ItemGrossTotalWithGST);
            docHeaderMain.DocumentItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemGrossTotalWithoutGST);
            docHeaderMain.DocumentItemGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
            // Local GST is summed from the lines' own local amounts, so any rounding done on each
            // line carries into the total.
            docHeaderMain.DocumentItemLocalGSTAmount = docDetails.Sum(item => item.ItemLocalGSTAmount);
            docHeaderMain.DocumentItemTotalPriceWithGST = docDetails.Sum(item => item.ItemTotalPriceWithGST);
            docHeaderMain.DocumentItemTotalPriceWithoutGST = docDetails.Sum(item => item.ItemTotalPriceWithoutGST);
            docHeaderMain.DocumentLocalItemDiscountTotalWithGST = docDetails.Sum(item => item.ItemLocalDiscountAmountWithGST);
            docHeaderMain.DocumentLocalItemDiscountTotalWithoutGST = docDetails.Sum(item => item.ItemLocalDiscountAmountWithoutGST);
            docHeaderMain.DocumentLocalItemGrossTotal = docDetails.Sum(item => item.ItemLocalGrossTotal);
            docHeaderMain.DocumentLocalItemGrossTotalWithGST = docDetails.Sum(item => item.ItemLocalGrossTotalWithGST);
            docHeaderMain.DocumentLocalItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemLocalGrossTotalWithoutGST);
            docHeaderMain.DocumentLocalItemTotalPrice = docDetails.Sum(item => item.ItemLocalTotalPrice);
            // The local net amount is built from the lines' local amounts. It is not this
            // document's net amount multiplied by the rate.
            docHeaderMain.DocumentLocalNetAmount = docDetails.Sum(item => item.ItemLocalTotalPrice) + docDetails.Sum(item => item.ItemLocalGSTAmount);
            // The local cent balance is the foreign cent balance converted at the header rate and
            // rounded to 2 places, with halves rounded away from zero. For example, 0.05 × 1.30 =
            // 0.065 becomes 0.07, where banker's rounding would give 0.06.
            docHeaderMain.DocumentLocalCentBalance = Math.Round((docHeader.DocumentCentBalance * docHeader.CurrencyRate), 2, MidpointRounding.AwayFromZero);
            // The local document discount is zero, matching the zero foreign document discount.
            docHeaderMain.DocumentLocalDiscountAmount = 0;
            // The local final amount is the local net plus the rounded local cent balance. For
            // example, 200.00 + 0.07 gives 200.07.
            docHeaderMain.DocumentLocalFinalAmount = docHeaderMain.DocumentLocalNetAmount + docHeaderMain.DocumentLocalCentBalance;
            docHeaderMain.DocumentNote = "";
            docHeaderMain.DocumentRemark = docHeader.DocumentRemark;
            docHeaderMain.DocumentYourReference = docHeader.DocumentYourReference;
            docHeaderMain.EditBy = userDisplayName;
            docHeaderMain.EditDate = DateTime.Now;
            docHeaderMain.ExportDeclarationNumber = "";
            docHeaderMain.ExtraRemark1 = docHeader.ExtraRemark1;
            docHeaderMain.ExtraRemark2 = docHeader.ExtraRemark2;
            docHeaderMain.ExtraRemark3 = docHeader.ExtraRemark3;
            docHeaderMain.ExtraRemark4 = docHeader.ExtraRemark4;
            // A new order always starts as not cancelled.
            docHeaderMain.IsCancel = "N";
            docHeaderMain.IsEnableGST = docHeader.IsEnableGST;
            docHeaderMain.IsEnableSLT = "N";
            docHeaderMain.IsEnableSVT = "N";
            // The order is always stored with cent rounding on and with SLT, SVT and deposit off,
            // whatever the request says.
            docHeaderMain.IsRoundCent = "Y";
            // The reference, remarks and ship-to details are copied from the request without
            // change.
            docHeaderMain.RefDocumentNo = docHeader.RefDocumentNo;
            docHeaderMain.ShipToAddress1 = docHeader.ShipToAddress1;
            docHeaderMain.ShipToAddress2 = docHeader.ShipToAddress2;
            docHeaderMain.ShipToAddress3 = docHeader.ShipToAddress3;
            docHeaderMain.ShipToAddress4 = docHeader.ShipToAddress4;
            docHeaderMain.ShipToAttention = docHeader.ShipToAttention;
            docHeaderMain.ShipToContact1 = docHeader.ShipToContact1;
            docHeaderMain.ShipToContact2 = docHeader.ShipToContact2;
            docHeaderMain.ShipToFax = docHeader.ShipToFax;
            docHeaderMain.ShipToPhone1 = docHeader.ShipToPhone1;
            docHeaderMain.ShipToPhone2 = docHeader.ShipToPhone2;
            docHeaderMain.ShipToRemark = docHeader.ShipToRemark;
            docHeaderMain.ShipToShipVia = docHeader.ShipToShipVia;
            docHeaderMain.SSTExemptionCertNumber = "";
            // Stamp starts at zero on the header and on every line.
            docHeaderMain.Stamp = 0;
            docHeaderMain.IsDepositTransaction = "N";

            // A department on the header replaces the company default. It has already been checked
            // to exist.
            if (isValidateHeaderDepartment)
            {
                // For example, a header department of only spaces leaves the flag false, so the
                // company default stays.
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
                {
                    docHeaderMain.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
                }
            }

            // A header job replaces the company default in the same way. A header job made only of
            // spaces keeps the default.
            if (isValidateHeaderJob)
            {
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountJobID))
                {
                    docHeaderMain.AcAccountJobID = docHeader.AcAccountJobID;
                }
            }

            var validatorDet = new CustomerSalesOrderSimple_GST_SGP_Currency_Validator();

            // Lines are handled in request order. For each one, the stock row is found, the line
            // rules are added and validated, and only then is the stored line built, so
            // docDetailsMain keeps the request's order.
            foreach (var detRow in docDetails)
            {
                // This list starts empty. If the lookup finds no match, it stays empty and the
                // stock rule below fires.
                var acvw_AcStockCompany = new List<Acvw_AcStockCompany>();

                // The barcode flag was set once for the whole request, so every line takes the
                // same branch here.
                if (!isValidateBarcode)
                {
                    // A line with both the stock ID and the UOM ID empty gets a blank placeholder
                    // row. This passes the stock check and lets [0] be read below. The placeholder
                    // has no account numbers, so the line takes the company's sales accounts.
                    if ((detRow.AcStockID == "") && (detRow.AcStockUOMID == ""))
                    {
                        var row = new Acvw_AcStockCompany();
                        row.AcStockID = "";
                        row.AcStockUOMID = "";
                        (acvw_AcStockCompany ?? (acvw_AcStockCompany = new List<Acvw_AcStockCompany>())).Add(row);
                    }
                    else
                    {
                        // The stock ID and the UOM ID must match one row together. A stock that
                        // exists but lacks the given UOM returns no row.
                        var p7 = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String, null, null, null);
                        var p8 = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String, null, null, null);
                        // The stock lookup is limited to the location's company. This uses the
                        // same AcCompanyID parameter object as the settings query.
                        acvw_AcStockCompany = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { p2, p7, p8 });
                    }
                }
                else
                {
                    // An empty barcode in barcode mode gets the same blank placeholder row.
                    if (detRow.StockBarcode == "")
                    {
                        var row = new Acvw_AcStockCompany();
                        row.AcStockID = "";
                        row.AcStockUOMID = "";
                        (acvw_AcStockCompany ?? (acvw_AcStockCompany = new List<Acvw_AcStockCompany>())).Add(row);
                    }
                    else
                    {
                        var p9 = Db.CreateParam("StockBarcode", detRow.StockBarcode, null, DbType.String, null, null, null);
                        // A barcode matches either the stock's main barcode or any alternate
                        // barcode stored for the same stock and UOM in this company. If several
                        // rows match, the first one returned is used.
                        acvw_AcStockCompany = Db.SqlList<Acvw_AcStockCompany>(
                            "SELECT a.AcStockID, a.AcStockUOMID, a.StockBarcode, a.AccountNoSales, a.AccountNoSalesReturn FROM Acvw_AcStockCompany a WHERE a.AcCompanyID = @AcCompanyID AND (a.StockBarcode = @StockBarcode OR EXISTS(SELECT 1 FROM AcStockBarcode x WHERE x.AcCompanyID = a.AcCompanyID AND x.AcStockID = a.AcStockID AND x.AcStockUOMID = a.AcStockUOMID AND x.Barcode = @StockBarcode)) ",
                            new[] { p2, p9 });
                    }
                }

                // Stock that cannot be found is reported with the request's stock ID and UOM ID.
                // In barcode mode those may be blank.
                if (acvw_AcStockCompany.Count == 0)
                {
                    // detRow is a new variable on each pass of the foreach, so each rule reports
                    // the stock and UOM IDs of its own line.
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ValidationFailure(property, message, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                        return;
                    });
                }

                // A blank tax code is not checked. A given code must be Singapore's and must be in
                // effect on the document date, with both ends of the date range included.
                if (!string.IsNullOrEmpty(detRow.AcTaxID))
                {
                    var p106 = Db.CreateParam("AcTaxID", detRow.AcTaxID, null, DbType.String, null, null, null);
                    // This uses the header's date after the time part was dropped, so an effective
                    // range that ends on the document date still matches.
                    var p107 = Db.CreateParam("DocumentDate", docHeaderMain.DocumentDate, null, DbType.DateTime, null, null, null);
                    // The country is fixed rather than read from the header, whose country is
                    // stored empty. A tax code set up only for another country fails here even
                    // when its dates match.
                    var p108 = Db.CreateParam("AcCountryID", "SGP", null, DbType.String, null, null, null);

                    List<AcTaxEffectiveAs> acTaxEffectiveAs = null;
                    // The query only decides whether the code is valid. The stored line's GST
                    // percent comes from the request below, not from this row's TaxPercent.
                    acTaxEffectiveAs = Db.SqlList<AcTaxEffectiveAs>("SELECT a.AcTaxID, a.TaxPercent FROM AcTaxEffectiveAs a JOIN AcTax t ON t.AcTaxID = a.AcTaxID JOIN AcSystemTax s ON s.AcSystemTaxID = t.AcSystemTaxID WHERE a.AcTaxID = @AcTaxID AND a.EffectiveFrom <= @DocumentDate AND a.EffectiveTo >= @DocumentDate AND s.AcCountryID = @AcCountryID ", new[] { p106, p107, p108 });
                    if (acTaxEffectiveAs.Count == 0)
                    {
                        validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            // The date in the message is the request's date printed as
                            // year/month/day, which is the same calendar day the query used.
                            var message = string.Format("Tax Code not exists as at document date {0}. Tax Code: {1}", docHeader.DocumentDate.ToString("yyyy/MM/dd"), detRow.AcTaxID);
                            var failure = new ValidationFailure(property, message, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                            context.AddFailure(failure);
                            return;
                        });
                    }
                }

                // As with the header flag, only the exact strings Y and N pass.
                if (detRow.ItemIsGSTInclusive != "Y" && detRow.ItemIsGSTInclusive != "N")
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("ItemIsGSTInclusive");
                        var message = string.Format("ItemIsGSTInclusive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ValidationFailure(property, message, docHeader.AcCusSalesOrderMID, "Invalid_YN");
                        context.AddFailure(failure);
                        return;
                    });
                }

                // Rules stay in the validator once added, so each pass here re-runs all earlier
                // ones. Any earlier failure has already thrown, so a throw here comes from this
                // line's new rules. Lines before it have only been built in memory, not saved.
                results = validator.Validate(request.CustomerSalesOrder);
                if (!results.IsValid)
                {
                    throw results.ToException();
                }

                // The stored line is built only after this line's validation pass has succeeded.
                var cusSalesOrderD = new AcCusSalesOrderD();

                // Every line gets a new ID. In a replacement, the line IDs therefore change even
                // when the lines are the same.
                cusSalesOrderD.AcCusSalesOrderDID = Guid.NewGuid().ToString();
                // Each line links to its header through the requested order number.
                cusSalesOrderD.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
                cusSalesOrderD.ItemNo = detRow.ItemNo;
                // The display order follows the request's item number.
                cusSalesOrderD.ItemDisplaySeq = detRow.ItemNo;
                cusSalesOrderD.AcCompanyID = acCompanyID;

                // Without barcodes, the stock and UOM come from the request and the barcode from
                // the stock record. In barcode mode it is the other way round.
                if (!isValidateBarcode)
                {
                    cusSalesOrderD.AcStockID = detRow.AcStockID;
                    cusSalesOrderD.AcStockUOMID = detRow.AcStockUOMID;
                    // In this branch the stored barcode is the main barcode from the stock row
                    // that matched the request's stock and UOM.
                    cusSalesOrderD.StockBarcode = acvw_AcStockCompany[0].StockBarcode;
                }
                else
                {
                    // For a placeholder row both of these are empty strings, so a line with an
                    // empty barcode is stored without a stock or UOM.
                    cusSalesOrderD.AcStockID = acvw_AcStockCompany[0].AcStockID;
                    cusSalesOrderD.AcStockUOMID = acvw_AcStockCompany[0].AcStockUOMID;
                    // The stored barcode is the one the request sent, even when it matched an
                    // alternate barcode instead of the stock's main one.
                    cusSalesOrderD.StockBarcode = detRow.StockBarcode;
                }

                cusSalesOrderD.ItemUnitPrice = detRow.ItemUnitPrice;
                cusSalesOrderD.ItemQuantity = detRow.ItemQuantity;
                cusSalesOrderD.ItemGrossTotal = detRow.ItemGrossTotal;
                cusSalesOrderD.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                cusSalesOrderD.ItemDiscountAmount = detRow.ItemDiscountAmount;
                cusSalesOrderD.ItemTotalPrice = detRow.ItemTotalPrice;
                // Every line takes the header's rate, so all lines of one order share a single
                // rate.
                cusSalesOrderD.ItemCurrencyRate = docHeader.CurrencyRate;
                cusSalesOrderD.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                cusSalesOrderD.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                cusSalesOrderD.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                cusSalesOrderD.ItemRemark1 = detRow.ItemRemark1;
                cusSalesOrderD.ItemRemark2 = "";
                // The match fields start inactive and empty on every new line. The replace request
                // refuses orders whose match quantity is above zero.
                cusSalesOrderD.MatchIsActive = "N";
                cusSalesOrderD.MatchType = "";
                cusSalesOrderD.MatchDocumentNo = "";
                cusSalesOrderD.MatchItemNo = 0;
                cusSalesOrderD.CreateBy = userDisplayName;
                cusSalesOrderD.CreateDate = DateTime.Now;
                cusSalesOrderD.EditBy = userDisplayName;
                cusSalesOrderD.EditDate = DateTime.Now;
                cusSalesOrderD.Stamp = 0;
                cusSalesOrderD.AcTaxID = detRow.AcTaxID;
                cusSalesOrderD.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;
                // Capital goods is always N on these lines.
                cusSalesOrderD.ItemIsCapitalGoods = "N";
                // The GST percent and every price and amount field are copied as sent. None of
                // them are recalculated from the quantity, the price or the tax code.
                cusSalesOrderD.ItemGSTPercent = detRow.ItemGSTPercent;
                cusSalesOrderD.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
                cusSalesOrderD.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
                cusSalesOrderD.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
                cusSalesOrderD.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                cusSalesOrderD.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                cusSalesOrderD.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                cusSalesOrderD.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                cusSalesOrderD.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                cusSalesOrderD.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                cusSalesOrderD.ItemGSTAmount = detRow.ItemGSTAmount;
                cusSalesOrderD.ItemLocalGSTAmount = detRow.ItemLocalGSTAmount;
                cusSalesOrderD.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotalWithGST;
                cusSalesOrderD.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotalWithoutGST;
                cusSalesOrderD.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmountWithGST;
                cusSalesOrderD.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmountWithoutGST;
                cusSalesOrderD.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPriceWithGST;
                cusSalesOrderD.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPriceWithoutGST;

                // A negative quantity is treated as a return and goes to the return account. Zero
                // or more goes to the sales account. In both cases the stock's own account wins
                // over the company's.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(acvw_AcStockCompany[0].AccountNoSalesReturn))
                    {
                        // For example, a quantity of -2 on a stock row that has a return account
                        // uses that account. If the stock's return account is null or empty, the
                        // company's sales return account is used instead.
                        cusSalesOrderD.AccountNoItem = acvw_AcStockCompany[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        cusSalesOrderD.AccountNoItem = companySetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    // A quantity of exactly zero also takes this branch, so a zero line is booked
                    // to a sales account.
                    if (!string.IsNullOrEmpty(acvw_AcStockCompany[0].AccountNoSales))
                    {
                        cusSalesOrderD.AccountNoItem = acvw_AcStockCompany[0].AccountNoSales;
                    }
                    else
                    {
                        cusSalesOrderD.AccountNoItem = companySetting[0].AccountNoSales;
                    }
                }

                // A non-blank AccountNoItem from the request wins over both the stock account and
                // the company account. It has already been checked against the company's chart.
                if (isValidateDetailAccountNoItem)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                    {
                        cusSalesOrderD.AccountNoItem = detRow.AccountNoItem;
                    }
                }

                // The line's department and job also start as the company defaults. A line's own
                // values replace them below.
                cusSalesOrderD.AcAccountDepartmentID = companySetting[0].AcAccountDepartmentID;
                cusSalesOrderD.AcAccountJobID = companySetting[0].AcAccountJobID;

                if (isValidateDepartment)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                    {
                        // For example, a line with department D1 replaces the company default,
                        // while a line with a blank department keeps the default, even when other
                        // lines carry their own departments.
                        cusSalesOrderD.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                    }
                }

                if (isValidateJob)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountJobID))
                    {
                        cusSalesOrderD.AcAccountJobID = detRow.AcAccountJobID;
                    }
                }

                // GST on every line goes to the company's GST output control account.
                cusSalesOrderD.AccountNoGST = companySetting[0].AccountNoGSTOutputControl;
                // Tariff ID and the third remark are stored empty.
                cusSalesOrderD.AcTariffID = "";
                cusSalesOrderD.ItemRemark3 = "";

                // A line is added only after its own validation pass, so when the loop ends every
                // entry here has passed all checks.
                docDetailsMain.Add(cusSalesOrderD);
            }

            // The header and all lines are saved in one transaction, so a failure leaves none of
            // them stored.
            var myTrans = Db.OpenTransaction();
            try
            {
                // OrmLite's Save inserts a row or updates it by primary key. The header is written
                // first, then the lines in request order.
                Db.Save(docHeaderMain);
                foreach (var cusSalesOrderDRow in docDetailsMain)
                {
                    Db.Save(cusSalesOrderDRow);
                }
                // Commit is reached only when every Save has succeeded.
                myTrans.Commit();
            }
            catch (Exception ex)
            {
                myTrans.Rollback();
                // The save error is turned into a validation failure. The database message is kept
                // in it, after the document number.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var message = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(property, message, docHeader.AcCusSalesOrderMID, "DocumentSaving");
                    context.AddFailure(failure);
                    return;
                });

                // Every earlier rule already passed, so the new save rule is the only one that can
                // fail. The throw therefore always happens, and posting is never reached.
                results = validator.Validate(request.CustomerSalesOrder);
                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }

            // The step name is set before the command is created, so a failure while building the
            // command is also reported as the Posting Document step.
            var strPostingSteps = "";
            // Posting runs after the save is committed and outside that transaction. If posting
            // fails, the saved order stays in the database and an error is returned.
            try
            {
                // This names the step in the error message. The message reports whichever step was
                // running when the failure happened.
                strPostingSteps = "Posting Document";
                var cmdPost = Db.CreateCommand();
                // The procedure is called through an EXEC text command, with the order number as
                // its only argument.
                cmdPost.CommandText = "EXEC dbo.pfPostCusSalesOrder @DocumentNumber";
                cmdPost.CommandType = CommandType.Text;
                cmdPost.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID, null, null, null, null, null));
                cmdPost.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // At this point only this new rule can fail, so the throw below always happens and
                // no response body is returned.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var message = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(property, message, docHeader.AcCusSalesOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                    return;
                });

                results = validator.Validate(request.CustomerSalesOrder);
                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }

            var newCustomerSalesOrder = new CustomerSalesOrderSimple_GST_SGP_Currency();

            // The response is read back from the database, so it shows the stored values after
            // posting. The lines are sorted by item number.
            newCustomerSalesOrder.DocumentHeader = Db.Single<AcCusSalesOrderMSimple_GST_SGP_Currency>(x => x.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID);
            // The lines are sorted in memory after the query. OrderBy is stable, so lines that
            // share an item number keep the order the database returned.
            newCustomerSalesOrder.DocumentDetails = Db.Select<AcCusSalesOrderDSimple_GST_SGP_Currency>(o => o.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID).OrderBy(p => p.ItemNo).ToList();

            // The response carries only the reloaded order.
            return new CreateCustomerSalesOrderSimple_GST_SGP_Currency_Response
            {
                CustomerSalesOrder = newCustomerSalesOrder
            };
        }

        /// <summary>
        /// Replaces a stored order with the request's contents under the same number. It runs the
        /// same checks as create, except that the order must already exist and must have no match
        /// quantity above zero. It then deletes the old order and saves the new one in one
        /// transaction, and posts it again.
        /// </summary>
        [RequiredPermission("CustomerSalesOrder-Transaction.UPDATE")]
        public object Post(ReCreateCustomerSalesOrderSimple_GST_SGP_Currency request)
        {
            // The same 600-second command timeout as create. Here it also covers the delete script
            // and the reversal procedure that script calls.
            OrmLiteConfig.SetCommandTimeout(Db, 600);

            // The request is copied into the same flat shapes as in create, so both methods use
            // the same field names from here on.
            var docHeader = request.CustomerSalesOrder.DocumentHeader.ConvertTo<AcCusSalesOrderMSimple_GST_SGP_Currency>();
            var docDetails = request.CustomerSalesOrder.DocumentDetails.ConvertTo<List<AcCusSalesOrderDSimple_GST_SGP_Currency>>();

            var docHeaderMain = new AcCusSalesOrderM();
            var docDetailsMain = new List<AcCusSalesOrderD>();

            var addValidator = new CustomerSalesOrderSimple_GST_SGP_Currency_Add_Validator();
            ValidationResult results = new ValidationResult();
            // The basic request rules are the same ones create uses.
            results = addValidator.Validate(request.CustomerSalesOrder);
            if (!results.IsValid)
            {
                throw results.ToException();
            }

            var validator = new CustomerSalesOrderSimple_GST_SGP_Currency_Validator();
            var cmd = Db.CreateCommand();
            cmd.CommandText = "SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
            cmd.CommandType = CommandType.Text;
            var param1 = Db.CreateParam("AcCusSalesOrderMID", docHeader.AcCusSalesOrderMID, typeof(string));
            cmd.Parameters.Add(param1);
            var result = cmd.ExecuteScalar();
            // This is the reverse of create: the order number must already exist.
            if (result == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Record not exists. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    var failure = new ValidationFailure(property, message, docHeader.AcCusSalesOrderMID, "RecordExists");
                    context.AddFailure(failure);
                    return;
                });
            }

            // The order cannot be replaced once any match against it has a quantity above zero.
            var cmd2 = Db.CreateCommand();
            // TOP 1 is enough because any single matching row blocks the replace. Only rows with a
            // match quantity above zero count.
            cmd2.CommandText = "SELECT TOP 1 DocumentNo FROM AcCusSalesOrderMatchH WHERE TotalMatchQuantity > 0 AND DocumentType = @DocumentType AND DocumentNo = @DocumentNo";
            cmd2.CommandType = CommandType.Text;
            var param2 = Db.CreateParam("DocumentNo", docHeader.AcCusSalesOrderMID, typeof(string));
            // The document type is fixed, so match rows recorded for other document types under
            // the same number are ignored.
            var param21 = Db.CreateParam("DocumentType", "Sales Order", typeof(string));
            cmd2.Parameters.Add(param2);
            cmd2.Parameters.Add(param21);
            var result2 = cmd2.ExecuteScalar();
            // For example, a match row for this order with TotalMatchQuantity 5 adds the
            // RecordMatched failure, while one with 0 does not.
            if (result2 != null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    var message = string.Format("Record being matched. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    var failure = new ValidationFailure(property, message, docHeader.AcCusSalesOrderMID, "RecordMatched");
                    context.AddFailure(failure);
                    return;
                });
            }

            var cmd3 = Db.CreateCommand();
            cmd3.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmd3.CommandType = CommandType.Text;
            var param3 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            cmd3.Parameters.Add(param3);
            var result3 = cmd3.ExecuteScalar();
            // As in create, the location must exist because the company ID, and through it all
            // stock and account scoping, comes from the location.
            if (result3 == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID); ;
                    var failure = new ValidationFailure(property, message, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                    return;
                });
            }

            var cmd4 = Db.CreateCommand();
            cmd4.CommandText = "SELECT 1 As Record FROM AcCurrency WHERE AcCurrencyID = @AcCurrencyID";
            cmd4.CommandType = CommandType.Text;
            var param4 = Db.CreateParam("AcCurrencyID", docHeader.AcCurrencyID, typeof(string));
            cmd4.Parameters.Add(param4);
            var result4 = cmd4.ExecuteScalar();
            if (result4 == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Currency not exists. Currency ID: {0}", docHeader.AcCurrencyID);
                    var failure = new ValidationFailure(property, message, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                    return;
                });
            }

            var cmd5 = Db.CreateCommand();
            cmd5.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            cmd5.CommandType = CommandType.Text;
            var param5 = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, typeof(string));
            cmd5.Parameters.Add(param5);
            var result5 = cmd5.ExecuteScalar();
            // A missing customer must stop the request here, because cus[0] later supplies the
            // term and the fallback salesman.
            if (result5 == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    var failure = new ValidationFailure(property, message, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                    return;
                });
            }

            var isValidateSalesman = false;
            // As in create, only a null salesman falls back to the customer's default.
            if (docHeader.AcSalesmanID != null)
            {
                isValidateSalesman = true;
                var cmd6 = Db.CreateCommand();
                cmd6.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                cmd6.CommandType = CommandType.Text;
                var param6 = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID, typeof(string));
                cmd6.Parameters.Add(param6);
                var result6 = cmd6.ExecuteScalar();
                if (result6 == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        var failure = new ValidationFailure(property, message, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                        return;
                    });
                }
            }

            var isValidateHeaderDepartment = !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID);
            // The department, job and line-account helpers run under the same conditions as in
            // create, and always before the shared validation pass.
            if (isValidateHeaderDepartment || docDetails.Any(d => !string.IsNullOrWhiteSpace(d.AcAccountDepartmentID)))
            {
                CheckDepartmentIDIsExist(request.CustomerSalesOrder, ref validator);
            }

            var isValidateHeaderJob = !string.IsNullOrWhiteSpace(docHeader.AcAccountJobID);
            if (isValidateHeaderJob || docDetails.Any(d => !string.IsNullOrWhiteSpace(d.AcAccountJobID)))
            {
                CheckJobIDIsExist(request.CustomerSalesOrder, ref validator);
            }

            var isValidateDetailAccountNoItem = false;
            foreach (var detRow in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    isValidateDetailAccountNoItem = true;
                    break;
                }
            }
            if (isValidateDetailAccountNoItem)
            {
                CheckDetailAccountNoItemIsExist(request.CustomerSalesOrder, ref validator);
            }

            var isValidateDepartment = false;
            foreach (var detRow in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                {
                    isValidateDepartment = true;
                    break;
                }
            }
            var isValidateJob = false;
            foreach (var detRow in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AcAccountJobID))
                {
                    isValidateJob = true;
                    break;
                }
            }

            // Barcode mode is chosen for the whole request as in create: one non-blank barcode on
            // any line switches every line to barcode lookup.
            var isValidateBarcode = false;
            foreach (var detRow in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.StockBarcode))
                {
                    isValidateBarcode = true;
                    break;
                }
            }

            // Only the exact strings Y and N pass. The failure joins the others in the single pass
            // below.
            if (docHeader.IsEnableGST != "Y" && docHeader.IsEnableGST != "N")
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsEnableGST");
                    var message = string.Format("IsEnableGST value provided must be Y/N. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    var failure = new ValidationFailure(property, message, docHeader.AcCusSalesOrderMID, "Invalid_YN");
                    context.AddFailure(failure);
                    return;
                });
            }

            // This pass runs all existence, match and Y/N rules before any data is removed.
            results = validator.Validate(request.CustomerSalesOrder);
            if (!results.IsValid)
            {
                throw results.ToException();
            }

            //docHeaderMain
            var p1 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String, null, null, null);
            // The company is again taken from the location. It limits the settings, the stock
            // lookups and the line account check.
            string acCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { p1 });

            // The replacement sets CreateBy and CreateDate again, so the stored creation details
            // are those of this request, not of the order being replaced.
            var userDisplayName = "WEB API";

            List<AcCompanySystemSetting> companySetting = null;
            var p2 = Db.CreateParam("AcCompanyID", acCompanyID, null, DbType.String, null, null, null);
            companySetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { p2 });

            List<AcCustomer> cus = null;
            var p3 = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, null, DbType.String, null, null, null);
            cus = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new[] { p3 });

            // As in create, department and job start as the company defaults, and a non-blank
            // header value replaces them below.
            docHeaderMain.AcAccountDepartmentID = companySetting[0].AcAccountDepartmentID;
            docHeaderMain.AcAccountJobID = companySetting[0].AcAccountJobID;
            docHeaderMain.AcCompanyID = acCompanyID;
            docHeaderMain.AccountNoDiscount = companySetting[0].AccountNoSalesDiscount;
            docHeaderMain.AccountNoTax = companySetting[0].AccountNoSalesTax;
            docHeaderMain.AccountNoTrade = companySetting[0].AccountNoTradeDebtorControl;
            docHeaderMain.AcCountryID = "";
            docHeaderMain.AcCurrencyID = docHeader.AcCurrencyID;
            docHeaderMain.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
            docHeaderMain.AcCustomerID = docHeader.AcCustomerID;
            docHeaderMain.AcLocationID = docHeader.AcLocationID;
            if (isValidateSalesman)
            {
                docHeaderMain.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                docHeaderMain.AcSalesmanID = cus[0].AcSalesmanID;
            }
            // The term is always the customer's current term, so a replacement picks up any change
            // to it made since the order was first saved.
            docHeaderMain.AcTermID = cus[0].AcTermID;
            docHeaderMain.CreateBy = userDisplayName;
            docHeaderMain.CreateDate = DateTime.Now;
            docHeaderMain.CurrencyRate = docHeader.CurrencyRate;

            // Header totals are again sums of the line values as sent. For example, lines with
            // ItemTotalPrice 40.00 and 60.00 and ItemGSTAmount 3.60 and 5.40 give a net amount of
            // 109.00.
            docHeaderMain.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            docHeaderMain.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            docHeaderMain.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            docHeaderMain.DocumentNetAmount = docHeaderMain.DocumentItemTotalPrice + docDetails.Sum(item => item.ItemGSTAmount);
            docHeaderMain.DocumentCentBalance = docHeader.DocumentCentBalance;

            // For example, a net amount of 109.00 with a cent balance of 0.02 gives a final amount
            // of 109.02.
            docHeaderMain.DocumentFinalAmount = docHeaderMain.DocumentNetAmount + docHeaderMain.DocumentCentBalance;
            docHeaderMain.DocumentDate = docHeader.DocumentDate.Date;
            docHeaderMain.DeliveryDate = docHeader.DeliveryDate.Date;
            docHeaderMain.DocumentDiscountAmount = 0;
            docHeaderMain.DocumentDiscountType = "";
            docHeaderMain.DocumentItemDiscountAmountWithGST = docDetails.Sum(item => item.ItemDiscountAmountWithGST);
            docHeaderMain.DocumentItemDiscountAmountWithoutGST = docDetails.Sum(item => item.ItemDiscountAmountWithoutGST);
            docHeaderMain.DocumentItemGrossTotalWithGST = docDetails.Sum(item => item.ItemGrossTotalWithGST);
            docHeaderMain.DocumentItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemGrossTotalWithoutGST);
            docHeaderMain.DocumentItemGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
            docHeaderMain.DocumentItemLocalGSTAmount = docDetails.Sum(item => item.ItemLocalGSTAmount);
            docHeaderMain.DocumentItemTotalPriceWithGST = docDetails.Sum(item => item.ItemTotalPriceWithGST);
            docHeaderMain.DocumentItemTotalPriceWithoutGST = docDetails.Sum(item => item.ItemTotalPriceWithoutGST);
            docHeaderMain.DocumentLocalItemDiscountTotalWithGST = docDetails.Sum(item => item.ItemLocalDiscountAmountWithGST);
            docHeaderMain.DocumentLocalItemDiscountTotalWithoutGST = docDetails.Sum(item => item.ItemLocalDiscountAmountWithoutGST);
            docHeaderMain.DocumentLocalItemGrossTotal = docDetails.Sum(item => item.ItemLocalGrossTotal);
            docHeaderMain.DocumentLocalItemGrossTotalWithGST = docDetails.Sum(item => item.ItemLocalGrossTotalWithGST);
            docHeaderMain.DocumentLocalItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemLocalGrossTotalWithoutGST);
            docHeaderMain.DocumentLocalItemTotalPrice = docDetails.Sum(item => item.ItemLocalTotalPrice);
            docHeaderMain.DocumentLocalNetAmount = docDetails.Sum(item => item.ItemLocalTotalPrice) + docDetails.Sum(item => item.ItemLocalGSTAmount);
            // The foreign cent balance is converted at the header rate and rounded to two places.
            // For example, a balance of -0.02 at a rate of 3.10 gives -0.062, which is stored as
            // -0.06.
            docHeaderMain.DocumentLocalCentBalance = Math.Round((docHeader.DocumentCentBalance * docHeader.CurrencyRate), 2, MidpointRounding.AwayFromZero);
            docHeaderMain.DocumentLocalDiscountAmount = 0;
            // For example, a local net of 354.25 plus that -0.06 gives a local final amount of
            // 354.19.
            docHeaderMain.DocumentLocalFinalAmount = docHeaderMain.DocumentLocalNetAmount + docHeaderMain.DocumentLocalCentBalance;
            docHeaderMain.DocumentNote = "";
            docHeaderMain.DocumentRemark = docHeader.DocumentRemark;
            docHeaderMain.DocumentYourReference = docHeader.DocumentYourReference;
            docHeaderMain.EditBy = userDisplayName;
            docHeaderMain.EditDate = DateTime.Now;
            docHeaderMain.ExportDeclarationNumber = "";
            docHeaderMain.ExtraRemark1 = docHeader.ExtraRemark1;
            docHeaderMain.ExtraRemark2 = docHeader.ExtraRemark2;
            docHeaderMain.ExtraRemark3 = docHeader.ExtraRemark3;
            docHeaderMain.ExtraRemark4 = docHeader.ExtraRemark4;
            // These flags are fixed whatever the request says, and IsCancel goes back to N, so a
            // replaced order is never stored as cancelled.
            docHeaderMain.IsCancel = "N";
            docHeaderMain.IsEnableGST = docHeader.IsEnableGST;
            docHeaderMain.IsEnableSLT = "N";
            docHeaderMain.IsEnableSVT = "N";
            docHeaderMain.IsRoundCent = "Y";
            docHeaderMain.RefDocumentNo = docHeader.RefDocumentNo;
            docHeaderMain.ShipToAddress1 = docHeader.ShipToAddress1;
            docHeaderMain.ShipToAddress2 = docHeader.ShipToAddress2;
            docHeaderMain.ShipToAddress3 = docHeader.ShipToAddress3;
            docHeaderMain.ShipToAddress4 = docHeader.ShipToAddress4;
            docHeaderMain.ShipToAttention = docHeader.ShipToAttention;
            docHeaderMain.ShipToContact1 = docHeader.ShipToContact1;
            docHeaderMain.ShipToContact2 = docHeader.ShipToContact2;
            docHeaderMain.ShipToFax = docHeader.ShipToFax;
            docHeaderMain.ShipToPhone1 = docHeader.ShipToPhone1;
            docHeaderMain.ShipToPhone2 = docHeader.ShipToPhone2;
            docHeaderMain.ShipToRemark = docHeader.ShipToRemark;
            docHeaderMain.ShipToShipVia = docHeader.ShipToShipVia;
            docHeaderMain.SSTExemptionCertNumber = "";
            docHeaderMain.Stamp = 0;
            docHeaderMain.IsDepositTransaction = "N";

            // A non-blank header department or job replaces the company default, as in create.
            if (isValidateHeaderDepartment)
            {
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
                {
                    docHeaderMain.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
                }
            }

            if (isValidateHeaderJob)
            {
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountJobID))
                {
                    docHeaderMain.AcAccountJobID = docHeader.AcAccountJobID;
                }
            }

            var validatorDet = new CustomerSalesOrderSimple_GST_SGP_Currency_Validator();

            // Each line is found, checked and built one at a time, as in create. All of this
            // happens before the stored order is touched.
            foreach (var detRow in docDetails)
            {
                var acvw_AcStockCompany = new List<Acvw_AcStockCompany>();

                if (!isValidateBarcode)
                {
                    // A line gets a placeholder only when both IDs are empty strings. A line with
                    // just one of them empty, or with a null ID, is looked up like any other line.
                    if ((detRow.AcStockID == "") && (detRow.AcStockUOMID == ""))
                    {
                        var row = new Acvw_AcStockCompany();
                        row.AcStockID = "";
                        row.AcStockUOMID = "";
                        (acvw_AcStockCompany ?? (acvw_AcStockCompany = new List<Acvw_AcStockCompany>())).Add(row);
                    }
                    else
                    {
                        var p7 = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String, null, null, null);
                        var p8 = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String, null, null, null);
                        // Both IDs must match one row of this company's stock view.
                        acvw_AcStockCompany = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { p2, p7, p8 });
                    }
                }
                else
                {
                    // Only an empty-string barcode gets a placeholder. A null barcode is not equal
                    // to the empty string, so it goes to the lookup instead.
                    if (detRow.StockBarcode == "")
                    {
                        var row = new Acvw_AcStockCompany();
                        row.AcStockID = "";
                        row.AcStockUOMID = "";
                        (acvw_AcStockCompany ?? (acvw_AcStockCompany = new List<Acvw_AcStockCompany>())).Add(row);
                    }
                    else
                    {
                        var p9 = Db.CreateParam("StockBarcode", detRow.StockBarcode, null, DbType.String, null, null, null);
                        // Alternate barcodes are searched only within the same company as the main
                        // stock row, and only for the same stock and UOM.
                        acvw_AcStockCompany = Db.SqlList<Acvw_AcStockCompany>(
                            "SELECT a.AcStockID, a.AcStockUOMID, a.StockBarcode, a.AccountNoSales, a.AccountNoSalesReturn FROM Acvw_AcStockCompany a WHERE a.AcCompanyID = @AcCompanyID AND (a.StockBarcode = @StockBarcode OR EXISTS(SELECT 1 FROM AcStockBarcode x WHERE x.AcCompanyID = a.AcCompanyID AND x.AcStockID = a.AcStockID AND x.AcStockUOMID = a.AcStockUOMID AND x.Barcode = @StockBarcode)) ",
                            new[] { p2, p9 });
                    }
                }

                // An empty result adds the stock failure, which then stops the request at this
                // line's validation pass, before any deletion.
                if (acvw_AcStockCompany.Count == 0)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ValidationFailure(property, message, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                        return;
                    });
                }

                // IsNullOrEmpty is used here, so a tax code made only of spaces is still looked up
                // and must match a row.
                if (!string.IsNullOrEmpty(detRow.AcTaxID))
                {
                    var p106 = Db.CreateParam("AcTaxID", detRow.AcTaxID, null, DbType.String, null, null, null);
                    // This is the header's date-only value, the same calendar day printed in the
                    // failure message below.
                    var p107 = Db.CreateParam("DocumentDate", docHeaderMain.DocumentDate, null, DbType.DateTime, null, null, null);
                    // Only tax codes belonging to this fixed country pass. The country is not
                    // taken from the header, whose country is stored empty.
                    var p108 = Db.CreateParam("AcCountryID", "SGP", null, DbType.String, null, null, null);

                    List<AcTaxEffectiveAs> acTaxEffectiveAs = null;
                    acTaxEffectiveAs = Db.SqlList<AcTaxEffectiveAs>("SELECT a.AcTaxID, a.TaxPercent FROM AcTaxEffectiveAs a JOIN AcTax t ON t.AcTaxID = a.AcTaxID JOIN AcSystemTax s ON s.AcSystemTaxID = t.AcSystemTaxID WHERE a.AcTaxID = @AcTaxID AND a.EffectiveFrom <= @DocumentDate AND a.EffectiveTo >= @DocumentDate AND s.AcCountryID = @AcCountryID ", new[] { p106, p107, p108 });
                    if (acTaxEffectiveAs.Count == 0)
                    {
                        validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var message = string.Format("Tax Code not exists as at document date {0}. Tax Code: {1}", docHeader.DocumentDate.ToString("yyyy/MM/dd"), detRow.AcTaxID);
                            var failure = new ValidationFailure(property, message, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                            context.AddFailure(failure);
                            return;
                        });
                    }
                }

                // Only the exact strings Y and N pass.
                if (detRow.ItemIsGSTInclusive != "Y" && detRow.ItemIsGSTInclusive != "N")
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("ItemIsGSTInclusive");
                        var message = string.Format("ItemIsGSTInclusive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ValidationFailure(property, message, docHeader.AcCusSalesOrderMID, "Invalid_YN");
                        context.AddFailure(failure);
                        return;
                    });
                }

                // Each line is checked before the old order is deleted. A bad line stops the
                // request while the stored order is still untouched.
                results = validator.Validate(request.CustomerSalesOrder);
                if (!results.IsValid)
                {
                    throw results.ToException();
                }

                var cusSalesOrderD = new AcCusSalesOrderD();

                cusSalesOrderD.AcCusSalesOrderDID = Guid.NewGuid().ToString();
                cusSalesOrderD.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
                cusSalesOrderD.ItemNo = detRow.ItemNo;
                cusSalesOrderD.ItemDisplaySeq = detRow.ItemNo;
                cusSalesOrderD.AcCompanyID = acCompanyID;

                if (!isValidateBarcode)
                {
                    cusSalesOrderD.AcStockID = detRow.AcStockID;
                    cusSalesOrderD.AcStockUOMID = detRow.AcStockUOMID;
                    cusSalesOrderD.StockBarcode = acvw_AcStockCompany[0].StockBarcode;
                }
                else
                {
                    cusSalesOrderD.AcStockID = acvw_AcStockCompany[0].AcStockID;
                    cusSalesOrderD.AcStockUOMID = acvw_AcStockCompany[0].AcStockUOMID;
                    cusSalesOrderD.StockBarcode = detRow.StockBarcode;
                }

                cusSalesOrderD.ItemUnitPrice = detRow.ItemUnitPrice;
                cusSalesOrderD.ItemQuantity = detRow.ItemQuantity;
                cusSalesOrderD.ItemGrossTotal = detRow.ItemGrossTotal;
                cusSalesOrderD.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                cusSalesOrderD.ItemDiscountAmount = detRow.ItemDiscountAmount;
                cusSalesOrderD.ItemTotalPrice = detRow.ItemTotalPrice;
                cusSalesOrderD.ItemCurrencyRate = docHeader.CurrencyRate;
                cusSalesOrderD.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                cusSalesOrderD.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                cusSalesOrderD.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                cusSalesOrderD.ItemRemark1 = detRow.ItemRemark1;
                cusSalesOrderD.ItemRemark2 = "";
                // The match fields start cleared on the new lines. The match check above has
                // already ensured the old order has no match quantity above zero.
                cusSalesOrderD.MatchIsActive = "N";
                cusSalesOrderD.MatchType = "";
                cusSalesOrderD.MatchDocumentNo = "";
                cusSalesOrderD.MatchItemNo = 0;
                cusSalesOrderD.CreateBy = userDisplayName;
                cusSalesOrderD.CreateDate = DateTime.Now;
                cusSalesOrderD.EditBy = userDisplayName;
                cusSalesOrderD.EditDate = DateTime.Now;
                cusSalesOrderD.Stamp = 0;
                cusSalesOrderD.AcTaxID = detRow.AcTaxID;
                cusSalesOrderD.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;
                cusSalesOrderD.ItemIsCapitalGoods = "N";
                cusSalesOrderD.ItemGSTPercent = detRow.ItemGSTPercent;
                cusSalesOrderD.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
                cusSalesOrderD.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
                cusSalesOrderD.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
                cusSalesOrderD.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                cusSalesOrderD.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                cusSalesOrderD.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                cusSalesOrderD.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                cusSalesOrderD.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                cusSalesOrderD.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                cusSalesOrderD.ItemGSTAmount = detRow.ItemGSTAmount;
                cusSalesOrderD.ItemLocalGSTAmount = detRow.ItemLocalGSTAmount;
                cusSalesOrderD.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotalWithGST;
                cusSalesOrderD.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotalWithoutGST;
                cusSalesOrderD.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmountWithGST;
                cusSalesOrderD.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmountWithoutGST;
                cusSalesOrderD.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPriceWithGST;
                cusSalesOrderD.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPriceWithoutGST;

                // The account is chosen in the same order as in create. The request's non-blank
                // AccountNoItem wins, then the stock's account, then the company's, and negative
                // quantities use the return accounts.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(acvw_AcStockCompany[0].AccountNoSalesReturn))
                    {
                        cusSalesOrderD.AccountNoItem = acvw_AcStockCompany[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        cusSalesOrderD.AccountNoItem = companySetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(acvw_AcStockCompany[0].AccountNoSales))
                    {
                        cusSalesOrderD.AccountNoItem = acvw_AcStockCompany[0].AccountNoSales;
                    }
                    else
                    {
                        cusSalesOrderD.AccountNoItem = companySetting[0].AccountNoSales;
                    }
                }

                if (isValidateDetailAccountNoItem)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                    {
                        cusSalesOrderD.AccountNoItem = detRow.AccountNoItem;
                    }
                }

                // Department and job again start as the company defaults, and each line's own
                // non-blank values replace them.
                cusSalesOrderD.AcAccountDepartmentID = companySetting[0].AcAccountDepartmentID;
                cusSalesOrderD.AcAccountJobID = companySetting[0].AcAccountJobID;

                if (isValidateDepartment)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                    {
                        cusSalesOrderD.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                    }
                }

                if (isValidateJob)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountJobID))
                    {
                        cusSalesOrderD.AcAccountJobID = detRow.AcAccountJobID;
                    }
                }

                // GST on every line always goes to the company's GST output control account.
                cusSalesOrderD.AccountNoGST = companySetting[0].AccountNoGSTOutputControl;
                cusSalesOrderD.AcTariffID = "";
                cusSalesOrderD.ItemRemark3 = "";

                // When the loop ends every line has passed its checks, so the delete below runs
                // only for a request that is valid as a whole.
                docDetailsMain.Add(cusSalesOrderD);
            }

            // The old order is removed in the transaction that also saves the new one below.
            // Its ledger posting is reversed first. Then its files, lines and header are deleted,
            // with child rows before the header.
            var myTrans = Db.OpenTransaction();
            try
            {
                // The statements run as one batch. A single DocumentNumber parameter is bound once
                // and used by every statement, so they all target the same order.
                StringBuilder strSB = new StringBuilder();
                // The batch wraps its statements in its own BEGIN TRAN and COMMIT TRAN, and runs
                // while the transaction opened above is still open.
                strSB.AppendLine("BEGIN TRAN");
                strSB.AppendLine("EXEC dbo.pfPostCusSalesOrderDelete @DocumentNumber ");
                // The order's attached file rows are deleted here and nothing in this request
                // writes them again, so a replaced order is left with no attached files.
                strSB.AppendLine("DELETE AcCusSalesOrderFile WHERE AcCusSalesOrderMID = @DocumentNumber ");
                strSB.AppendLine("DELETE AcCusSalesOrderD WHERE AcCusSalesOrderMID = @DocumentNumber ");
                strSB.AppendLine("DELETE AcCusSalesOrderM WHERE AcCusSalesOrderMID = @DocumentNumber ");
                strSB.AppendLine("COMMIT TRAN");

                var cmdDel = Db.CreateCommand();
                cmdDel.CommandText = strSB.ToString();
                cmdDel.CommandType = CommandType.Text;
                // The parameter is given no explicit database type, so its type follows from the
                // string value passed in.
                var cmdDel1 = Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID, null, null, null, null, null);
                cmdDel.Parameters.Add(cmdDel1);
                // A later save failure rolls this delete back.
                cmdDel.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // Rollback undoes whatever part of the delete had already run. The failure is
                // reported under DocumentPosting, with the database message after the order
                // number.
                myTrans.Rollback();
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var message = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(property, message, docHeader.AcCusSalesOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                    return;
                });

                // Only the new rule can fail here, so the throw always happens and the save block
                // below never runs.
                results = validator.Validate(request.CustomerSalesOrder);
                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }

            // Saving the replacement works the same way as saving in create: the header and all
            // lines go in one transaction.
            try
            {
                // The new header is written under the same order number as the deleted one,
                // followed by its lines in request order, inside the transaction that performed
                // the delete.
                Db.Save(docHeaderMain);
                foreach (var cusSalesOrderDRow in docDetailsMain)
                {
                    Db.Save(cusSalesOrderDRow);
                }
                // This commit makes the delete and the new rows permanent together.
                myTrans.Commit();
            }
            catch (Exception ex)
            {
                myTrans.Rollback();
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    // The message gives the order number, a blank line, and then the database
                    // error text.
                    var message = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(property, message, docHeader.AcCusSalesOrderMID, "DocumentSaving");
                    context.AddFailure(failure);
                    return;
                });

                results = validator.Validate(request.CustomerSalesOrder);
                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }

            var strPostingSteps = "";
            // The replacement is posted after its save is committed. A posting failure leaves the
            // new rows stored but returns an error.
            try
            {
                strPostingSteps = "Posting Document";
                var cmdPost = Db.CreateCommand();
                // The new order is posted with the same procedure that create uses. The old
                // order's posting was already reversed by the delete script.
                cmdPost.CommandText = "EXEC dbo.pfPostCusSalesOrder @DocumentNumber";
                cmdPost.CommandType = CommandType.Text;
                cmdPost.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID, null, null, null, null, null));
                cmdPost.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // As in create, this new rule is the only one that can fail, so the throw below
                // always happens.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var message = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(property, message, docHeader.AcCusSalesOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                    return;
                });

                results = validator.Validate(request.CustomerSalesOrder);
                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }

            var newCustomerSalesOrder = new CustomerSalesOrderSimple_GST_SGP_Currency();

            newCustomerSalesOrder.DocumentHeader = Db.Single<AcCusSalesOrderMSimple_GST_SGP_Currency>(x => x.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID);
            // The lines are sorted by ItemNo in memory after the query, so the response shows them
            // in item-number order.
            newCustomerSalesOrder.DocumentDetails = Db.Select<AcCusSalesOrderDSimple_GST_SGP_Currency>(o => o.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID).OrderBy(p => p.ItemNo).ToList();

            return new ReCreateCustomerSalesOrderSimple_GST_SGP_Currency_Response
            {
                CustomerSalesOrder = newCustomerSalesOrder
            };
        }

        /// <summary>
        /// Adds a rule when the header's department does not exist. It also looks up each non-blank
        /// line department ID and adds a rule for each line where the lookup returns no row.
        /// </summary>
        private void CheckDepartmentIDIsExist(CustomerSalesOrderSimple_GST_SGP_Currency salesOrderSimple, ref CustomerSalesOrderSimple_GST_SGP_Currency_Validator validator)
        {
            // The helper reads the request's own header and lines, not the converted copies the
            // caller uses.
            AcCusSalesOrderMSimple_GST_SGP_Currency docHeader = salesOrderSimple.DocumentHeader;
            List<AcCusSalesOrderDSimple_GST_SGP_Currency> docDetails = salesOrderSimple.DocumentDetails;

            var headerDepartmentID = docHeader.AcAccountDepartmentID;
            // Whitespace-only IDs are skipped, which matches the test the caller uses to decide
            // whether to call this helper.
            if (!string.IsNullOrWhiteSpace(headerDepartmentID))
            {
                // Each lookup is its own query, so a request makes one query for the header plus
                // one for each line with a non-blank department.
                if (DatabaseIsExist_AcAccountDepartmentID(headerDepartmentID) == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0}", docHeader.AcAccountDepartmentID);
                        // Unlike the caller's rules, this failure uses the department ID as the
                        // attempted value instead of the order number.
                        var failure = new ValidationFailure(property, message, docHeader.AcAccountDepartmentID, "RecordNotExists");
                        context.AddFailure(failure);
                        return;
                    });
                }
            }

            //Detail
            foreach (var detRow in docDetails)
            {
                // The item number is copied to a local inside the loop, so each rule's message
                // names its own line.
                int itemNo = detRow.ItemNo;
                var detailDepartmentID = detRow.AcAccountDepartmentID;
                // A blank line department takes a default, so only given values are looked up.
                if (!string.IsNullOrWhiteSpace(detailDepartmentID) && DatabaseIsExist_AcAccountDepartmentID(detailDepartmentID) == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Detail's AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0} ItemNo: {1}", docHeader.AcAccountDepartmentID, itemNo.ToString());
                        var failure = new ValidationFailure(property, message, docHeader.AcAccountDepartmentID, "RecordNotExists");
                        context.AddFailure(failure);
                        return;
                    });
                }
            }
        }

        /// <summary>
        /// Works like the department check, but for job IDs on the header and on every line.
        /// </summary>
        private void CheckJobIDIsExist(CustomerSalesOrderSimple_GST_SGP_Currency salesOrderSimple, ref CustomerSalesOrderSimple_GST_SGP_Currency_Validator validator)
        {
            // Same structure as the department helper: the header is checked first, then each
            // line, and a rule is added for every missing ID.
            AcCusSalesOrderMSimple_GST_SGP_Currency docHeader = salesOrderSimple.DocumentHeader;
            List<AcCusSalesOrderDSimple_GST_SGP_Currency> docDetails = salesOrderSimple.DocumentDetails;

            var headerJobID = docHeader.AcAccountJobID;
            if (!string.IsNullOrWhiteSpace(headerJobID))
            {
                // A null result means the header's job was not found, so its rule is added.
                if (DatabaseIsExist_AcAccountJobID(headerJobID) == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("AcAccountJobID not exists. AcAccountJobID ID: {0}", docHeader.AcAccountJobID);
                        var failure = new ValidationFailure(property, message, docHeader.AcAccountJobID, "RecordNotExists");
                        context.AddFailure(failure);
                        return;
                    });
                }
            }

            //Detail
            foreach (var detRow in docDetails)
            {
                int itemNo = detRow.ItemNo;
                var detailJobID = detRow.AcAccountJobID;
                // Blank line job IDs are skipped, and each given one costs one query.
                if (!string.IsNullOrWhiteSpace(detailJobID) && DatabaseIsExist_AcAccountJobID(detailJobID) == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Detail's AcAccountJobID not exists. AcAccountJobID ID: {0} ItemNo: {1}", docHeader.AcAccountJobID, itemNo.ToString());
                        var failure = new ValidationFailure(property, message, docHeader.AcAccountJobID, "RecordNotExists");
                        context.AddFailure(failure);
                        return;
                    });
                }
            }
        }

        /// <summary>
        /// Checks every non-blank line AccountNoItem against the chart of accounts of the company that owns
        /// the header's location.
        /// </summary>
        private void CheckDetailAccountNoItemIsExist(CustomerSalesOrderSimple_GST_SGP_Currency salesOrderSimple, ref CustomerSalesOrderSimple_GST_SGP_Currency_Validator validator)
        {
            List<AcCusSalesOrderDSimple_GST_SGP_Currency> docDetails = salesOrderSimple.DocumentDetails;

            var p7 = Db.CreateParam("AcLocationID", salesOrderSimple.DocumentHeader.AcLocationID, null, DbType.String, null, null, null);
            // The company is looked up again here from the header's location. The result is the
            // same company the caller works out later.
            string acCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { p7 });


            string companyID = acCompanyID;
            foreach (var detRow in docDetails)
            {
                int itemNo = detRow.ItemNo;
                var detailAccountNoItem = detRow.AccountNoItem;
                // Each non-blank line account costs one query against the chart of the location's
                // company.
                if (!string.IsNullOrWhiteSpace(detailAccountNoItem) && DatabaseIsExist_DetailAccountNoItem(detailAccountNoItem, companyID) == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Detail's AccountNoItem not exists. AccountNoItem ID: {0} ItemNo: {1}", detailAccountNoItem, itemNo.ToString());
                        // Here the attempted value is the account number itself, and the message
                        // also names the line's item number.
                        var failure = new ValidationFailure(property, message, detailAccountNoItem, "RecordNotExists");
                        context.AddFailure(failure);
                        return;
                    });
                }
            }
        }

        /// <summary>
        /// Returns null when the department does not exist, and a non-null value when it does.
        /// </summary>
        private object DatabaseIsExist_AcAccountDepartmentID(string deparmentID)
        {
            // ExecuteScalar returns the first column of the first row, so the constant 1 comes
            // back when any row matches and null when none does.
            var cmd = Db.CreateCommand();
            cmd.CommandText = "SELECT 1 As Record FROM AcAccountDepartment WHERE AcAccountDepartmentID = @AcAccountDepartmentID";
            cmd.CommandType = CommandType.Text;
            var param1 = Db.CreateParam("AcAccountDepartmentID", deparmentID, typeof(string));
            cmd.Parameters.Add(param1);
            return cmd.ExecuteScalar();
        }

        /// <summary>
        /// Returns null when the job does not exist, and a non-null value when it does.
        /// </summary>
        private object DatabaseIsExist_AcAccountJobID(string deparmentID)
        {
            // Same pattern as the department lookup, but against the job table. The caller treats
            // a null result as a missing job.
            var cmd = Db.CreateCommand();
            cmd.CommandText = "SELECT 1 As Record FROM AcAccountJob WHERE AcAccountJobID = @AcAccountJobID";
            cmd.CommandType = CommandType.Text;
            var param1 = Db.CreateParam("AcAccountJobID", deparmentID, typeof(string));
            cmd.Parameters.Add(param1);
            return cmd.ExecuteScalar();
        }

        /// <summary>
        /// Returns null when the account number is not in the given company's chart. The same
        /// account number in another company does not count.
        /// </summary>
        private object DatabaseIsExist_DetailAccountNoItem(string AccountNoItem, string AcCompanyID)
        {
            var cmd = Db.CreateCommand();
            // Both the account number and the company must match on the same chart row.
            cmd.CommandText = "SELECT 1 As Record FROM AcAccountChart WHERE AccountNo = @AccountNo AND AcCompanyID = @AcCompanyID";
            cmd.CommandType = CommandType.Text;
            var param1 = Db.CreateParam("AccountNo", AccountNoItem, typeof(string));
            var param2 = Db.CreateParam("AcCompanyID", AcCompanyID, typeof(string));
            cmd.Parameters.Add(param1);
            cmd.Parameters.Add(param2);
            return cmd.ExecuteScalar();
        }
    }
}
