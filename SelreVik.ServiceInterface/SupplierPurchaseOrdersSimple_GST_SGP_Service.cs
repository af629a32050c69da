/*
 * Serves supplier purchase orders over ServiceStack in four ways: listing orders with their detail
 * rows, creating one, cancelling one, and replacing one under the same number. Create and
 * re-create share one path. Payload validation comes first, then database reference checks that
 * each register an always-failing FluentValidation rule on a shared validator, and one Validate
 * call reports every registered failure. Header and detail rows are then built from request
 * amounts plus company, supplier and stock defaults, saved in a transaction, and a matching
 * procedure runs after the commit. Check failures and caught database errors reach the caller as
 * validation exceptions.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using ServiceStack;
using ServiceStack.DataAnnotations;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every operation needs an authenticated session. Create needs the ADD permission; cancel and
    /// re-create need UPDATE.
    /// </summary>
    [Authenticate]
    public class SupplierPurchaseOrdersSimple_GST_SGP_Service : Service
    {
        private const int PageCount = 20;

        /// <summary>
        /// Lists orders in a document-date range together with their detail rows.
        /// </summary>
        public SupplierPurchaseOrdersSimple_GST_SGP_Response Get(SupplierPurchaseOrdersSimple_GST_SGP request)
        {
            // TryParseExact with the yyyyMMdd pattern accepts exactly eight digits. A null, a
            // blank string or a value with separators returns false and leaves the out value at
            // DateTime.MinValue until the fallback below overwrites it.
            DateTime fromDate, toDate;
            // Dates must be exactly yyyyMMdd. Missing or unparseable values fall back to the whole
            // current month.
            if (!DateTime.TryParseExact(request.DateFrom, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out fromDate))
                fromDate = DateTime.Today.FirstDateInMonth();

            // toDate parses to midnight at the start of that day. Create and re-create save
            // DocumentDate with its time dropped, so an order they saved on the To day equals
            // toDate, and the inclusive BETWEEN keeps it.
            if (!DateTime.TryParseExact(request.DateTo, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out toDate))
                toDate = DateTime.Today.LastDateInMonth();

            DateTime fromEditDate, toEditDate;
            // The fallbacks span the full SQL Server datetime range, so an absent bound filters
            // nothing.
            if (!DateTime.TryParseExact(request.EditDateFrom, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out fromEditDate))
                fromEditDate = new DateTime(1753, 1, 1);

            if (!DateTime.TryParseExact(request.EditDateTo, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out toEditDate))
                toEditDate = new DateTime(9999, 12, 31);

            // Filled by one of the two queries below; every later step of the listing works from
            // this list alone.
            List<AcSupPurchaseOrderMSimple_GST_SGP> orders;
            // Null filter values are not equal to "", so they take the second query. This branch
            // filters only by document date and not-cancelled, newest first.
            if (request.PurchaseOrderNo == ""
                && request.SupplierID == ""
                && request.HasRemark == true
                && request.Unmatched == true
                && request.CheckEditDateFromTo == false)
            {
                //  all filter condition except remark and matching
                orders = Db.SqlList<AcSupPurchaseOrderMSimple_GST_SGP>("SELECT * FROM vw_AcSupplierPurchaseOrderSimple_GST_SGP WHERE DocumentDate BETWEEN @FromDate AND @ToDate AND RIGHT(IsCancel, 1) = 'N' ORDER BY DocumentDate DESC", new
                {
                    FromDate = fromDate,
                    ToDate = toDate
                });

            }
            else
            {
                orders = Db.SqlList<AcSupPurchaseOrderMSimple_GST_SGP>("SELECT * FROM vw_AcSupplierPurchaseOrderSimple_GST_SGP", new
                {
                    FromDate = fromDate,
                    ToDate = toDate,
                    PurchaseOrderCompareType = request.PurchaseOrderNoCompareType,
                    PurchaseOrderNo = request.PurchaseOrderNo,
                    SupplierID = request.SupplierID,
                    IsCancel = request.Cancelled,
                    Matched = request.Unmatched != true,
                    Remark = request.HasRemark == true,
                    FromEditDate = fromEditDate,
                    ToEditDate = toEditDate
                });

            }

            // Details are kept only for the returned headers and sorted by ItemNo, so each lookup
            // group below is in item order.
            var orderDetails = Db.Select<AcSupPurchaseOrderDSimple_GST_SGP>().Where(o => orders.Any(p => p.AcSupPurchaseOrderMID == o.AcSupPurchaseOrderMID)).OrderBy(p => p.ItemNo);

            // ToLookup groups the detail rows by header ID and keeps their existing order, so each
            // group stays sorted by ItemNo. Indexing a lookup with a key it lacks returns an empty
            // sequence, so a header without rows gets an empty DocumentDetails list instead of an
            // error.
            var orderDetailsLookup = orderDetails.ToLookup(o => o.AcSupPurchaseOrderMID);

            // Each header from the chosen query becomes one result entry, in the query's order,
            // paired with its own detail rows.
            var response = new SupplierPurchaseOrdersSimple_GST_SGP_Response
            {
                SuppliersPurchaseOrder = orders.Select(o => new SupplierPurchaseOrderSimple_GST_SGP
                {
                    DocumentHeader = o,
                    DocumentDetails = orderDetailsLookup[o.AcSupPurchaseOrderMID].ToList(),
                })
            };

            return response;
        }

        /// <summary>
        /// Creates an order in stages: payload checks, database reference checks, building the rows
        /// with company and supplier defaults, the save, then matching posting. Any failing stage
        /// ends in a validation exception.
        /// </summary>
        [RequiredPermission("SupplierPurchaseOrder-Transaction.ADD")]
        public object Post(CreateSupplierPurchaseOrderSimple_GST_SGP request)
        {
            // ServiceStack's ConvertTo builds a new AcSupPurchaseOrderMSimple_GST_SGP from the
            // request header's same-named properties. docHeader is read for values below, while
            // the validators check request.SupplierPurchaseOrder itself.
            var docHeader = request.SupplierPurchaseOrder.DocumentHeader.ConvertTo<AcSupPurchaseOrderMSimple_GST_SGP>();
            // The detail rows get the same conversion into a list. Every header total below is
            // summed from this list, and each entry yields one saved detail row.
            var docDetails = request.SupplierPurchaseOrder.DocumentDetails.ConvertTo<List<AcSupPurchaseOrderDSimple_GST_SGP>>();

            // header is the table row that gets saved. It is filled field by field below, mixing
            // request values with company and supplier defaults.
            var header = new AcSupPurchaseOrderM();
            // Holds one AcSupPurchaseOrderD per request row, in request order. It is written to
            // the database only after every row has been built.
            var details = new List<AcSupPurchaseOrderD>();
            // The add validator checks the payload alone. The database checks use a separate
            // validator created further down.
            var validator = new SupplierPurchaseOrderSimple_GST_SGP_Add_Validator();
            var validationResults = new ValidationResult();

            #region -- Request Validation --
            //  this validation only validate based on the request payload
            //  no database transaction import here.
            validationResults = validator.Validate(request.SupplierPurchaseOrder);
            // Payload-only checks run first, so a malformed request fails before any database
            // query.
            if (!validationResults.IsValid)
            {
                // ToException turns the result into a ValidationException holding all its
                // failures, so the caller sees every payload problem at once.
                throw validationResults.ToException();
            }
            #endregion

            #region -- Server Validation --
            //  all validation that requires database transaction(s) put in this section.

            // -- get current validator --
            var validatorSPO = new SupplierPurchaseOrderSimple_GST_SGP_Validator();

            // -- purchase order no. checking --
            var dbCmd = Db.CreateCommand();
            // Only whether a row comes back matters. The selected constant 1 is just a non-null
            // marker for ExecuteScalar.
            dbCmd.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
            dbCmd.CommandType = CommandType.Text;
            // The order number the caller chose is the key being checked; create never generates a
            // number of its own.
            var dbParam0 = Db.CreateParam("AcSupPurchaseOrderMID", docHeader.AcSupPurchaseOrderMID, typeof(string));
            dbCmd.Parameters.Add(dbParam0);
            // ExecuteScalar reads the first column of the first row only, so the result is 1 or
            // null however many rows match.
            var dbCheck = dbCmd.ExecuteScalar();

            // ExecuteScalar returns null when no row matches. Here a found row means the number is
            // already taken, so the create is refused.
            if (dbCheck != null)
            {
                // Each failed database check registers a rule that always adds one failure.
                // Nothing fails until validatorSPO.Validate runs, so every failed check is
                // reported together.
                validatorSPO.RuleFor(r => r)
                .Custom(
                    (r, context) =>
                    {
                        // The failure is reported under the property name "IsExists" in the
                        // current chain, together with the error code passed below.
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = string.Format("Record already exists. SalesOrder Number: {0}", docHeader.AcSupPurchaseOrderMID);
                        // The attempted value is the order number, and RecordExists is the error
                        // code. It differs from the RecordNotExists code that the
                        // missing-reference checks below use.
                        var err = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "RecordExists");

                        context.AddFailure(err);
                    });
            }

            // -- location checking --
            dbCmd = Db.CreateCommand();
            // This is the same existence probe, run against locations. The location also decides
            // the company whose settings, stock and accounts are used later.
            dbCmd.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmd.CommandType = CommandType.Text;
            var dbParam1 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            dbCmd.Parameters.Add(dbParam1);
            var dbCheckLocation = dbCmd.ExecuteScalar();

            // A missing location is queued rather than thrown, so a request with a bad location
            // and a bad supplier reports both.
            if (dbCheckLocation == null)
            {
                validatorSPO.RuleFor(r => r)
                .Custom(
                    (r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                        var err = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");

                        context.AddFailure(err);
                    });
            }


            // -- supplier checking --
            dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            dbCmd.CommandType = CommandType.Text;
            var dbParam5 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string));
            dbCmd.Parameters.Add(dbParam5);
            var dbCheckSupplier = dbCmd.ExecuteScalar();

            // Supplier existence matters beyond validation. The header build later reads term and
            // currency from dbSupplier[0], which is present once this check passes.
            if (dbCheckSupplier == null)
            {
                validatorSPO.RuleFor(r => r)
                .Custom(
                    (r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                        var err = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");

                        context.AddFailure(err);
                    });
            }

            // -- department checking --
            var instanceDepartmentID = docHeader.AcAccountDepartmentID;

            // Departments are checked, and later taken from the request, only when the header
            // names one. In that case every detail row is checked too.
            if (!string.IsNullOrWhiteSpace(instanceDepartmentID))
            {
                // The helper adds its rules to validatorSPO itself, so department failures are
                // reported by the same Validate call as the checks above.
                CheckDepartmentIDIsExist(request.SupplierPurchaseOrder, ref validatorSPO);
            }

            // -- detail AccountNoItem checking --
            bool hasDetailAccountNoItemValue = false;

            // If any row carries a non-blank AccountNoItem, every row's account goes through the
            // chart check, blank ones included.
            foreach (var detRow in docDetails)
            {
                // IsNullOrWhiteSpace treats null, empty and spaces alike. With rows holding null,
                // "  " and a real account number, the flag is set only when the third row is
                // reached.
                if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    hasDetailAccountNoItemValue = true;
                    // One non-blank account is enough to decide, so the scan stops at the first
                    // one.
                    break;
                }
            }

            // When every row's account is blank, no account query runs, and every row keeps the
            // stock or company account chosen later.
            if (hasDetailAccountNoItemValue == true)
            {
                CheckDetailAccountNoItemIsExist(request.SupplierPurchaseOrder, ref validatorSPO);
            }



            // -- validate again with current validator --
            validationResults = validatorSPO.Validate(request.SupplierPurchaseOrder);
            // Nothing has been built or written yet, so a throw here leaves the database
            // untouched.
            if (!validationResults.IsValid)
            {
                throw validationResults.ToException();
            }
            #endregion

            #region -- full record collection --
            // -- get company id --
            var dbParam = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: System.Data.DbType.String);
            // The location was confirmed above, so this returns its company. That company ID also
            // scopes the stock lookups and the account lookups.
            var AcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { dbParam });

            // Every CreateBy and EditBy written below gets this fixed text; the authenticated
            // session's user is not read.
            var strUserID = "WEB API";

            // -- get related setting in company --
            List<AcCompanySystemSetting> dbCompany = null;
            // dbParams carries the company ID. It is passed again to every stock query in the loop
            // below.
            var dbParams = Db.CreateParam("AcCompanyID", AcCompanyID, dbType: System.Data.DbType.String);
            // Every use below reads dbCompany[0], the first settings row of the company, so the
            // code needs that row to exist.
            dbCompany = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeCreditorControl, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTInputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { dbParams });

            // -- get related setting in supplier --
            List<AcSupplier> dbSupplier = null;
            var dbParams1 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, dbType: System.Data.DbType.String);
            // Term and currency come from the supplier record, not from the request.
            dbSupplier = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new[] { dbParams1 });

            // -- header columns gathering --
            header.AcAccountDepartmentID = dbCompany[0].AcAccountDepartmentID;
            // The job always comes from the company settings. Unlike the department, the request
            // cannot override it, on the header or on any row.
            header.AcAccountJobID = dbCompany[0].AcAccountJobID;
            // The company is the one resolved from the location, so a request cannot name a
            // company directly.
            header.AcCompanyID = AcCompanyID;
            header.AccountNoDiscount = dbCompany[0].AccountNoPurchaseDiscount;
            header.AccountNoTax = dbCompany[0].AccountNoPurchaseTax;
            // The trade account is the company's creditor control account.
            header.AccountNoTrade = dbCompany[0].AccountNoTradeCreditorControl;
            // The supplier's currency is stored, but CurrencyRate is still fixed at 1 just below.
            header.AcCurrencyID = dbSupplier[0].AcCurrencyID;
            header.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
            header.AcLocationID = docHeader.AcLocationID;
            header.AcSupplierID = docHeader.AcSupplierID;
            header.AcTermID = dbSupplier[0].AcTermID;
            header.CreateBy = strUserID;
            // DateTime.Now is the application server's local clock. The cancel path stamps its
            // edits with the database's GETDATE() instead.
            header.CreateDate = DateTime.Now;
            header.CurrencyRate = 1M;
            // Header totals are sums of the row amounts as sent; no row amount is recomputed.
            // Example: rows with ItemTotalPrice 100 and 50 and ItemGSTAmount 7 and 3.5 give
            // DocumentNetAmount 160.5, and a DocumentCentBalance of -0.5 makes DocumentFinalAmount
            // 160.
            header.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal); 
            // Sum over an empty list returns 0, so an order sent with no rows gets zero item
            // totals throughout.
            header.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            header.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            header.DocumentNetAmount = header.DocumentItemTotalPrice + docDetails.Sum(item => item.ItemGSTAmount); 
            // The cent balance is the only header amount taken from the request rather than summed
            // from rows.
            header.DocumentCentBalance = docHeader.DocumentCentBalance;
            // With no rows the net amount is 0, so the final amount equals the cent balance alone.
            // A cent balance of 0.3 then gives a final amount of 0.3.
            header.DocumentFinalAmount = header.DocumentNetAmount + header.DocumentCentBalance;
            // The time of day is dropped from both dates.
            header.DocumentDate = docHeader.DocumentDate.Date;
            header.DeliveryDate = docHeader.DeliveryDate.Date;
            // No document-level discount is taken from the request; only row discounts reach the
            // totals.
            header.DocumentDiscountAmount = 0M;
            header.DocumentDiscountType = "";
            // Each with-GST and without-GST header total is the plain sum of the matching row
            // field, taken as sent.
            header.DocumentItemDiscountAmountWithGST = docDetails.Sum(item => item.ItemDiscountAmountWithGST);
            header.DocumentItemDiscountAmountWithoutGST = docDetails.Sum(item => item.ItemDiscountAmountWithoutGST);
            header.DocumentItemGrossTotalWithGST = docDetails.Sum(item => item.ItemGrossTotalWithGST);
            header.DocumentItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemGrossTotalWithoutGST);
            header.DocumentItemGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
            // The local GST total is the same sum as the GST total, consistent with the rate of 1.
            header.DocumentItemLocalGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
            header.DocumentItemTotalPriceWithGST = docDetails.Sum(item => item.ItemTotalPriceWithGST);
            header.DocumentItemTotalPriceWithoutGST = docDetails.Sum(item => item.ItemTotalPriceWithoutGST);
            // CurrencyRate is fixed at 1, so every local amount equals its document amount.
            header.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            header.DocumentLocalDiscountAmount = 0M;
            header.DocumentLocalFinalAmount = header.DocumentFinalAmount;
            header.DocumentLocalItemDiscountTotalWithGST = header.DocumentItemDiscountAmountWithGST;
            header.DocumentLocalItemDiscountTotalWithoutGST = header.DocumentItemDiscountAmountWithoutGST;
            header.DocumentLocalItemGrossTotal = header.DocumentItemGrossTotal;
            header.DocumentLocalItemGrossTotalWithGST = header.DocumentItemGrossTotalWithGST;
            header.DocumentLocalItemGrossTotalWithoutGST = header.DocumentItemGrossTotalWithoutGST;
            header.DocumentLocalItemTotalPrice = header.DocumentItemTotalPrice;
            header.DocumentLocalNetAmount = header.DocumentNetAmount;
            // The note is always empty on save; only the remark and the four extra remarks come
            // from the request.
            header.DocumentNote = "";
            header.DocumentRemark = docHeader.DocumentRemark;
            header.EditBy = strUserID;
            header.EditDate = System.DateTime.Now;
            header.ExtraRemark1 = docHeader.ExtraRemark1;
            header.ExtraRemark2 = docHeader.ExtraRemark2;
            header.ExtraRemark3 = docHeader.ExtraRemark3;
            header.ExtraRemark4 = docHeader.ExtraRemark4;
            // A saved order starts not cancelled, which is the state the list query tests with
            // RIGHT(IsCancel, 1) = 'N'.
            header.IsCancel = "N";
            // Create copies the GST flag from the request, while SLT and SVT are always off.
            header.IsEnableGST = docHeader.IsEnableGST;
            header.IsEnableSLT = "N";
            header.IsEnableSVT = "N";
            // The reference number and every ship-to field are copied from the request unchanged.
            header.RefDocumentNo = docHeader.RefDocumentNo;
            header.ShipToAddress1 = docHeader.ShipToAddress1;
            header.ShipToAddress2 = docHeader.ShipToAddress2;
            header.ShipToAddress3 = docHeader.ShipToAddress3;
            header.ShipToAddress4 = docHeader.ShipToAddress4;
            header.ShipToAttention = docHeader.ShipToAttention;
            header.ShipToContact1 = docHeader.ShipToContact1;
            header.ShipToContact2 = docHeader.ShipToContact2;
            header.ShipToFax = docHeader.ShipToFax;
            header.ShipToPhone1 = docHeader.ShipToPhone1;
            header.ShipToPhone2 = docHeader.ShipToPhone2;
            header.ShipToShipVia = docHeader.ShipToShipVia;
            header.SSTExemptionCertNumber = "";
            header.Stamp = 0;
            // Every order saved here gets the fixed purchase group SYSTEM.
            header.AcPurchaseGroupMID = "SYSTEM";

            // This is the same value as instanceDepartmentID, so a department sent on the header
            // always replaces the company default.
            if (!string.IsNullOrWhiteSpace(instanceDepartmentID))
            {
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
                {
                    header.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
                }
            }

            var validatorDetailAccNo = new SupplierPurchaseOrderSimple_GST_SGP_Validator();
            // -- detail item checking --
            foreach (var detRow in docDetails)
            {
                // Get stock details
                List<Acvw_AcStockCompany> dbStock;

                // When both IDs are blank the line is a non-stock line. A blank stock row is used
                // so that dbStock[0] exists, and its empty account fields fall through to the
                // company accounts. Only empty strings count here; a null ID goes to the query.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    dbStock = new List<Acvw_AcStockCompany>();
                    dbStock.Add(new Acvw_AcStockCompany());
                }
                else
                {
                    // Both IDs are bound as strings, together with the company ID from dbParams.
                    var dbParamStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: System.Data.DbType.String);
                    var dbParamStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: System.Data.DbType.String);
                    // The stock must exist for the location's company in the requested unit. A
                    // stock that exists only under another company, or only in another unit,
                    // returns no row.
                    dbStock = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { dbParams, dbParamStockID, dbParamStockUOMID });
                }

                // Only the first returned row is read below, so a query that returns several rows
                // still proceeds with dbStock[0].
                if (dbStock.Count == 0)
                {
                    validatorSPO.RuleFor(r => r)
                    .Custom(
                        (r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            // A foreach variable is a fresh variable each iteration, so the
                            // message names this row's IDs.
                            var msg = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            var err = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");

                            context.AddFailure(err);
                        });
                }

                // -- validate again for stock detail checking --
                validationResults = validatorSPO.Validate(request.SupplierPurchaseOrder);
                // Validate runs every rule registered so far, and those all passed earlier on the
                // same object, so only a new stock rule can fail here. The throw comes at the
                // first row whose stock is missing, so later rows go unchecked and one stock
                // failure is reported at a time. Rows built before it exist only in memory, so
                // nothing is written.
                if (!validationResults.IsValid)
                {
                    throw validationResults.ToException();
                }

                var detail = new AcSupPurchaseOrderD();
                // A new GUID is made on every save, so a re-created order gets new detail IDs.
                detail.AcSupPurchaseOrderDID = Guid.NewGuid().ToString();
                // Every row points to its header through the caller's order number.
                detail.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
                // ItemNo also sets the display order, so rows show in the numbering the caller
                // sent.
                detail.ItemNo = detRow.ItemNo;
                detail.ItemDisplaySeq = detRow.ItemNo;
                // Each row carries the same company as the header and, below, the same location.
                detail.AcCompanyID = AcCompanyID;
                detail.AcStockID = detRow.AcStockID;
                detail.AcStockUOMID = detRow.AcStockUOMID;
                // Prices, quantities and amounts are copied as sent; none is recomputed from
                // another.
                detail.ItemUnitPrice = detRow.ItemUnitPrice;
                detail.ItemQuantity = detRow.ItemQuantity;
                detail.ItemGrossTotal = detRow.ItemGrossTotal;
                detail.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                detail.ItemDiscountAmount = detRow.ItemDiscountAmount;
                detail.ItemTotalPrice = detRow.ItemTotalPrice;
                detail.AcLocationID = docHeader.AcLocationID;
                // Each row's currency rate is 1 too, so every row local amount below copies its
                // document amount.
                detail.ItemCurrencyRate = 1M;
                detail.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                detail.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                detail.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                detail.ItemRemark1 = detRow.ItemRemark1;
                detail.ItemRemark2 = "";
                // Every row starts with matching inactive and no match reference.
                detail.MatchIsActive = "N";
                detail.MatchType = "";
                detail.MatchDocumentNo = "";
                detail.MatchItemNo = 0;
                // Create and edit fields are stamped per row with the fixed user and the current
                // time.
                detail.CreateBy = strUserID;
                detail.CreateDate = System.DateTime.Now;
                detail.EditBy = strUserID;
                detail.EditDate = System.DateTime.Now;
                detail.Stamp = 0;
                detail.AcTaxID = detRow.AcTaxID;
                detail.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;
                detail.ItemIsCapitalGoods = "N";
                detail.ItemGSTPercent = detRow.ItemGSTPercent;
                detail.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
                detail.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
                detail.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
                detail.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                detail.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                detail.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                detail.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                detail.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                detail.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                detail.ItemGSTAmount = detRow.ItemGSTAmount;
                detail.ItemLocalGSTAmount = detRow.ItemGSTAmount;
                detail.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                detail.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                detail.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                detail.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                detail.ItemLocalTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                detail.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                // A null tax input becomes an empty string and surrounding spaces are trimmed, so
                // "  SR " is stored as "SR".
                detail.ItemTaxInput = (detRow.ItemTaxInput ?? "").Trim();

                // A negative quantity (a return line) posts to a purchase-return account; zero or
                // a positive quantity posts to the purchase account. The stock's own account wins
                // over the company default.
                if (detRow.ItemQuantity < 0)
                {
                    // IsNullOrEmpty lets a stock account made only of spaces count as set, while
                    // the request override below ignores whitespace-only values. On a non-stock
                    // line the blank stock row has null accounts, so the company's return account
                    // is used.
                    if (!string.IsNullOrEmpty(dbStock[0].AccountNoPurchaseReturn))
                    {
                        detail.AccountNoItem = dbStock[0].AccountNoPurchaseReturn;
                    }
                    else
                    {
                        detail.AccountNoItem = dbCompany[0].AccountNoPurchaseReturn;
                    }
                }
                else
                {
                    // A quantity of 0 takes this branch too. For example, a stock with no purchase
                    // account and quantity 5 posts to the company's AccountNoPurchase.
                    if (!string.IsNullOrEmpty(dbStock[0].AccountNoPurchase))
                    {
                        detail.AccountNoItem = dbStock[0].AccountNoPurchase;
                    }
                    else
                    {
                        detail.AccountNoItem = dbCompany[0].AccountNoPurchase;
                    }
                }

                // An account sent on the row overrides both defaults. It was checked against the
                // company chart of accounts before this point.
                if (hasDetailAccountNoItemValue == true)
                {
                    if(!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                    {
                        detail.AccountNoItem = detRow.AccountNoItem;
                    }
                }

                // The GST account is always the company's input control account; neither the stock
                // nor the request changes it.
                detail.AccountNoGST = dbCompany[0].AccountNoGSTInputControl;

                detail.AcAccountDepartmentID = dbCompany[0].AcAccountDepartmentID;
                // A row's department replaces the company default only when the header also sent
                // one, because only then were the row departments checked.
                if (!string.IsNullOrWhiteSpace(instanceDepartmentID))
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                    {
                        detail.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                    }
                }
                
                // The row job is the company's, as on the header.
                detail.AcAccountJobID = dbCompany[0].AcAccountJobID;

                detail.AcTariffID = "";
                // On a non-stock line the barcode stays null, taken from the blank stock row.
                detail.StockBarcode = dbStock[0].StockBarcode;
                detail.ItemRemark3 = "";
                // The row is only collected here. Saving starts after the loop has finished every
                // row.
                details.Add(detail);
            }
            #endregion

            #region -- save latest record --
            // This sets the timeout in seconds for commands on this connection, before saving and
            // posting.
            OrmLiteConfig.SetCommandTimeout(Db, 600);
            // The header and all rows save together; any failure rolls back all of them.
            using (var transaction = Db.OpenTransaction())
            {
                try
                {
                    // OrmLite's Save inserts the row when its primary key is not found and updates
                    // it otherwise. The header goes first, then the rows in request order.
                    Db.Save<AcSupPurchaseOrderM>(header);

                    foreach (var detail in details)
                    {
                        Db.Save(detail);
                    }

                    // Posting below runs only after this commit, because any save failure throws
                    // from the catch.
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    transaction.Rollback();

                    // This rule always adds a failure, so the Validate below always throws; the
                    // database error text is carried in the message.
                    validatorSPO.RuleFor(r => r)
                    .Custom(
                        (r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                            // The message reads the order number, a blank line, then the database
                            // error; {1} is used twice to give two line breaks.
                            var msg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                            var err = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "DocumentSaving");

                            context.AddFailure(err);
                        });

                    // -- validate again with current validator --
                    validationResults = validatorSPO.Validate(request.SupplierPurchaseOrder);
                    if (!validationResults.IsValid)
                    {
                        throw validationResults.ToException();
                    }
                }
            }
            #endregion

            #region -- document posting --
            // Holds the name of the step being run, so a posting failure message says which step
            // failed.
            var strPostingSteps = "";
            // Posting runs after the save has committed and outside it. If posting fails, the
            // saved order stays and the request still ends in an error.
            try
            {
                strPostingSteps = "Posting Document";
                var dbCommandPost = Db.CreateCommand();
                // The procedure gets the order number as its only parameter, bound through
                // @DocumentNumber.
                dbCommandPost.CommandText = "EXEC dbo.pfPostSupPurchaseOrderMatching @DocumentNumber";
                dbCommandPost.CommandType = CommandType.Text;
                dbCommandPost.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID));
                dbCommandPost.ExecNonQuery();
            }
            catch (Exception ex)
            {
                validatorSPO.RuleFor(r => r)
                .Custom(
                    (r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                        // The message reads like "Document failed to post at [Posting Document].
                        // Document Number: ", followed by the number, a blank line and the error
                        // text.
                        var msg = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                        var err = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "DocumentPosting");

                        context.AddFailure(err);
                    });

                // -- validate again with current validator --
                validationResults = validatorSPO.Validate(request.SupplierPurchaseOrder);
                if (!validationResults.IsValid)
                {
                    throw validationResults.ToException();
                }
            }
            #endregion

            #region -- prepare output --
            var orderHeaderOutput = new SupplierPurchaseOrderSimple_GST_SGP();

            // The order is re-read from the view after posting, so the response shows what saving
            // and posting stored.
            orderHeaderOutput.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple_GST_SGP>(x => x.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID);

            // The rows are ordered by ItemNo, as in the list query, so the response shows them in
            // item order.
            orderHeaderOutput.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple_GST_SGP>()
                                                    .Where(o => o.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID)
                                                    .OrderBy(p => p.ItemNo)
                                                    .ToList();

            var response = new CreateSupplierPurchaseOrderSimple_GST_SGP_Response()
            {
                SupplierPurchaseOrder = orderHeaderOutput,
            };
            #endregion

            // The response carries the rows read back from the view, not the objects built above.
            return response;
        }

        /// <summary>
        /// Cancelling is refused when the order does not exist or when any of its match entries has
        /// a quantity above zero. It then voids the matching and warehouse entries and stamps the
        /// edit fields.
        /// </summary>
        [RequiredPermission("SupplierPurchaseOrder-Transaction.UPDATE")]
        public object Post(CancelSupplierPurchaseOrderSimple_GST_SGP request)
        {
            // The request carries only the order number; everything else is read from the
            // database.
            var strAcSupPurchaseOrderMID = request.AcSupPurchaseOrderMID;
            // As in create, the procedures and the edit stamp record this fixed text as the user.
            var strUserID = "WEB API";
            var validationResults = new ValidationResult();
            // Both refusal checks register rules on this validator, and one Validate call reports
            // them together.
            var validator = new SupplierPurchaseOrderSimple_GST_SGP_Validator();

            #region -- Server Validation --
            //  all validation that requires database transaction(s) put in this section.

            var dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
            dbCmd.CommandType = CommandType.Text;
            var dbParam0 = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID, typeof(string));
            dbCmd.Parameters.Add(dbParam0);
            var dbCheck = dbCmd.ExecuteScalar();

            if (dbCheck == null)
            {
                validator.RuleFor(r => r)
                .Custom(
                    (r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = string.Format("Record not exists. SalesOrder Number: {0}", strAcSupPurchaseOrderMID);
                        var err = new ValidationFailure(propertyName, msg, strAcSupPurchaseOrderMID, "RecordNotExists");

                        context.AddFailure(err);
                    });
            }

            //  check matching records
            dbCmd = Db.CreateCommand();
            // Only match entries with a quantity above zero block cancelling.
            dbCmd.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderMatchH WHERE DocumentNo = @AcSupPurchaseOrderMID AND DocumentType = 'Purchase Order' AND TotalMatchQuantity > 0";
            dbCmd.CommandType = CommandType.Text;
            var dbParam1 = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID, typeof(string));
            dbCmd.Parameters.Add(dbParam1);
            // Any one such row is enough for a non-null result.
            var dbCheckMatched = dbCmd.ExecuteScalar();

            if (dbCheckMatched != null)
            {
                validator.RuleFor(r => r)
                .Custom(
                    (r, context) =>
                    {
                        // The failure is reported under IsMatched with code RecordMatched, so
                        // clients can tell it apart from a missing order.
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                        var msg = string.Format("Not allowed to cancel since record already been matched. SalesOrder Number: {0}", strAcSupPurchaseOrderMID);
                        var err = new ValidationFailure(propertyName, msg, strAcSupPurchaseOrderMID, "RecordMatched");

                        context.AddFailure(err);
                    });
            }

            // This is read before the void procedures run, so the response shows the order as it
            // was before cancelling. It is also the object the validator checks, and it is null
            // when no row matches.
            var orderHeaderOutput = new SupplierPurchaseOrderSimple_GST_SGP();

            // Db.Single returns the first matching row from the view, or null when there is none.
            orderHeaderOutput.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple_GST_SGP>(x => x.AcSupPurchaseOrderMID == strAcSupPurchaseOrderMID);

            // This overload of Select filters in the query itself, and the rows are then ordered
            // by ItemNo.
            orderHeaderOutput.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple_GST_SGP>(x => x.AcSupPurchaseOrderMID == strAcSupPurchaseOrderMID)
                                                    .OrderBy(p => p.ItemNo)
                                                    .ToList();

            // -- validate again with current validator --
            validationResults = validator.Validate(orderHeaderOutput);
            if (!validationResults.IsValid)
            {
                // Nothing has been voided when this throws.
                throw validationResults.ToException();
            }
            #endregion

            #region -- Cancel Posting --
            // No transaction spans these three commands, so if a later one fails the earlier ones
            // stay applied and the caller only gets the error.
            try
            {
                var dbCommandPost = Db.CreateCommand();
                // With CommandType.StoredProcedure the command text is just the procedure name,
                // and the parameters bind by name.
                dbCommandPost.CommandText = "pfAcDocumentMatchHVoidDocument";
                dbCommandPost.CommandType = CommandType.StoredProcedure;
                var dbParam2 = Db.CreateParam("DocumentNo", strAcSupPurchaseOrderMID);
                // This is the same document type text that the matching check above uses.
                var dbParam3 = Db.CreateParam("DocumentType", "Purchase Order");
                // The user passed to the void is the fixed text set above.
                var dbParam6 = Db.CreateParam("AcUserID", strUserID);
                dbCommandPost.Parameters.Add(dbParam2);
                dbCommandPost.Parameters.Add(dbParam3);
                dbCommandPost.Parameters.Add(dbParam6);
                dbCommandPost.ExecNonQuery();

                var dbCommandPostWMS = Db.CreateCommand();
                // The warehouse void takes the number and the type but no user.
                dbCommandPostWMS.CommandText = "pfAcWMSBCSCancelVoidDocument";
                dbCommandPostWMS.CommandType = CommandType.StoredProcedure;
                var dbParam4 = Db.CreateParam("DocumentNo", strAcSupPurchaseOrderMID);
                var dbParam5 = Db.CreateParam("DocumentType", "Purchase Order");
                dbCommandPostWMS.Parameters.Add(dbParam4);
                dbCommandPostWMS.Parameters.Add(dbParam5);
                dbCommandPostWMS.ExecNonQuery();

                var strSql = new System.Text.StringBuilder();
                // Both updates run as one batch and share the two parameters. Their dates come
                // from the database clock through GETDATE().
                strSql.AppendLine("UPDATE AcSupPurchaseOrderM SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID");
                strSql.AppendLine("UPDATE AcSupPurchaseOrderD SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID");

                var dbCmdUpdateEditBy = Db.CreateCommand();
                dbCmdUpdateEditBy.CommandText = strSql.ToString();
                dbCmdUpdateEditBy.CommandType = CommandType.Text;
                var dbParamA1 = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID);
                var dbParamA2 = Db.CreateParam("EditBy", strUserID);
                dbCmdUpdateEditBy.Parameters.Add(dbParamA1);
                dbCmdUpdateEditBy.Parameters.Add(dbParamA2);
                dbCmdUpdateEditBy.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // This rule always fails, so the error reaches the caller.
                validator.RuleFor(r => r)
                .Custom(
                    (r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                        // Unlike create's posting message, this one names no step, so only the
                        // error text shows which of the three commands failed.
                        var msg = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", strAcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                        var err = new ValidationFailure(propertyName, msg, strAcSupPurchaseOrderMID, "DocumentPosting");

                        context.AddFailure(err);
                    });

                // -- validate again with current validator --
                validationResults = validator.Validate(orderHeaderOutput);
                if (!validationResults.IsValid)
                {
                    throw validationResults.ToException();
                }
            }
            #endregion

            #region -- prepare output --
            var response = new CancelSupplierPurchaseOrderSimple_GST_SGP_Response()
            {
                SupplierPurchaseOrder = orderHeaderOutput,
            };
            #endregion

            return response;
        }

        /// <summary>
        /// Re-create runs the same checks and building as create, but the order must already exist
        /// and must have no matched quantity. It then deletes the order and saves it again under
        /// the same number.
        /// </summary>
        [RequiredPermission("SupplierPurchaseOrder-Transaction.UPDATE")]
        public object Post(ReCreateSupplierPurchaseOrderSimple_GST_SGP request)
        {
            // Same conversion as create. docHeader and docDetails feed the rebuilt rows.
            var docHeader = request.SupplierPurchaseOrder.DocumentHeader.ConvertTo<AcSupPurchaseOrderMSimple_GST_SGP>();
            var docDetails = request.SupplierPurchaseOrder.DocumentDetails.ConvertTo<List<AcSupPurchaseOrderDSimple_GST_SGP>>();

            var header = new AcSupPurchaseOrderM();
            var details = new List<AcSupPurchaseOrderD>();
            // The payload checks use the same add validator as create.
            var validator = new SupplierPurchaseOrderSimple_GST_SGP_Add_Validator();
            var validationResults = new ValidationResult();

            #region -- Request Validation --
            //  this validation only validate based on the request payload
            //  no database transaction import here.
            validationResults = validator.Validate(request.SupplierPurchaseOrder);
            if (!validationResults.IsValid)
            {
                throw validationResults.ToException();
            }
            #endregion

            #region -- Server Validation --
            //  all validation that requires database transaction(s) put in this section.

            // -- get current validator --
            var validatorSPO = new SupplierPurchaseOrderSimple_GST_SGP_Validator();


            // -- purchase order no. checking --
            var dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
            dbCmd.CommandType = CommandType.Text;
            var dbParam0 = Db.CreateParam("AcSupPurchaseOrderMID", docHeader.AcSupPurchaseOrderMID, typeof(string));
            dbCmd.Parameters.Add(dbParam0);
            var dbCheck = dbCmd.ExecuteScalar();

            // This is the reverse of the create check: a missing number is refused.
            if (dbCheck == null)
            {
                validatorSPO.RuleFor(r => r)
                .Custom(
                    (r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = string.Format("Record not exists. SalesOrder Number: {0}", docHeader.AcSupPurchaseOrderMID);
                        var err = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "RecordExists");

                        context.AddFailure(err);
                    });
            }

            dbCmd = Db.CreateCommand();
            // Any match entry with a quantity above zero blocks re-creating.
            dbCmd.CommandText = "SELECT TOP 1 DocumentNo FROM AcSupPurchaseOrderMatchH WHERE TotalMatchQuantity > 0 AND DocumentType = @DocumentType AND DocumentNo = @DocumentNo";
            dbCmd.CommandType = CommandType.Text;
            var dbParamM1 = Db.CreateParam("DocumentNo", docHeader.AcSupPurchaseOrderMID, typeof(string));
            // Unlike cancel, the document type is bound as a parameter rather than written into
            // the SQL, with the same text.
            var dbParamM2 = Db.CreateParam("DocumentType", "Purchase Order", typeof(string));
            dbCmd.Parameters.Add(dbParamM1);
            dbCmd.Parameters.Add(dbParamM2);
            // TOP 1 DocumentNo makes the result the order number itself when a matched entry
            // exists, and null otherwise.
            var dbCheckMatch = dbCmd.ExecuteScalar();

            if (dbCheckMatch != null)
            {
                validatorSPO.RuleFor(r => r)
                .Custom(
                    (r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                        var msg = string.Format("Record being matched. SalesOrder Number: {0}", docHeader.AcSupPurchaseOrderMID);
                        var err = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "RecordMatched");

                        context.AddFailure(err);
                    });
            }

            // -- location checking --
            dbCmd = Db.CreateCommand();
            // As in create, a missing location only queues a failure.
            dbCmd.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmd.CommandType = CommandType.Text;
            var dbParam1 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            dbCmd.Parameters.Add(dbParam1);
            var dbCheckLocation = dbCmd.ExecuteScalar();

            if (dbCheckLocation == null)
            {
                validatorSPO.RuleFor(r => r)
                .Custom(
                    (r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                        var err = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");

                        context.AddFailure(err);
                    });
            }


            // -- supplier checking --
            dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            dbCmd.CommandType = CommandType.Text;
            var dbParam5 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string));
            dbCmd.Parameters.Add(dbParam5);
            var dbCheckSupplier = dbCmd.ExecuteScalar();

            if (dbCheckSupplier == null)
            {
                validatorSPO.RuleFor(r => r)
                .Custom(
                    (r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                        var err = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");

                        context.AddFailure(err);
                    });
            }

            // -- department checking --
            var instanceDepartmentID = docHeader.AcAccountDepartmentID;

            // As in create, departments are checked only when the header names one.
            if (!string.IsNullOrWhiteSpace(instanceDepartmentID))
            {
                CheckDepartmentIDIsExist(request.SupplierPurchaseOrder, ref validatorSPO);
            }

            // -- detail AccountNoItem checking --
            bool hasDetailAccountNoItemValue = false;

            // Same scan as create: one non-blank AccountNoItem turns on the chart check.
            foreach (var detRow in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    hasDetailAccountNoItemValue = true;
                    break;
                }
            }

            if (hasDetailAccountNoItemValue == true)
            {
                CheckDetailAccountNoItemIsExist(request.SupplierPurchaseOrder, ref validatorSPO);
            }



            // -- validate again with current validator --
            validationResults = validatorSPO.Validate(request.SupplierPurchaseOrder);
            // A failure here stops the request before the old order is touched.
            if (!validationResults.IsValid)
            {
                throw validationResults.ToException();
            }
            #endregion

            #region -- full record collection --
            // -- get company id --
            var dbParam = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: System.Data.DbType.String);
            var AcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { dbParam });

            var strUserID = "WEB API";

            // -- get related setting in company --
            List<AcCompanySystemSetting> dbCompany = null;
            var dbParams = Db.CreateParam("AcCompanyID", AcCompanyID, dbType: System.Data.DbType.String);
            // As in create, the first settings row of the company feeds the header and every row.
            dbCompany = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeCreditorControl, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTInputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { dbParams });

            // -- get related setting in supplier --
            List<AcSupplier> dbSupplier = null;
            var dbParams1 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, dbType: System.Data.DbType.String);
            dbSupplier = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new[] { dbParams1 });

            // -- header columns gathering --
            header.AcAccountDepartmentID = dbCompany[0].AcAccountDepartmentID;
            header.AcAccountJobID = dbCompany[0].AcAccountJobID;
            header.AcCompanyID = AcCompanyID;
            header.AccountNoDiscount = dbCompany[0].AccountNoPurchaseDiscount;
            header.AccountNoTax = dbCompany[0].AccountNoPurchaseTax;
            header.AccountNoTrade = dbCompany[0].AccountNoTradeCreditorControl;
            header.AcCurrencyID = dbSupplier[0].AcCurrencyID;
            header.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
            header.AcLocationID = docHeader.AcLocationID;
            header.AcSupplierID = docHeader.AcSupplierID;
            header.AcPurchaseGroupMID = "SYSTEM";
            header.AcTermID = dbSupplier[0].AcTermID;
            header.CreateBy = strUserID;
            // CreateDate and CreateBy are set afresh as for a new order; nothing is carried over
            // from the deleted row.
            header.CreateDate = DateTime.Now;
            header.CurrencyRate = 1M;
            // Totals are summed from the new rows exactly as in create; the deleted order's totals
            // are not used.
            header.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            header.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            header.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            header.DocumentNetAmount = header.DocumentItemTotalPrice + docDetails.Sum(item => item.ItemGSTAmount);
            header.DocumentCentBalance = docHeader.DocumentCentBalance;
            header.DocumentFinalAmount = header.DocumentNetAmount + header.DocumentCentBalance;
            header.DocumentDate = docHeader.DocumentDate.Date;
            header.DeliveryDate = docHeader.DeliveryDate.Date;
            header.DocumentDiscountAmount = 0M;
            header.DocumentDiscountType = "";
            header.DocumentItemDiscountAmountWithGST = docDetails.Sum(item => item.ItemDiscountAmountWithGST);
            header.DocumentItemDiscountAmountWithoutGST = docDetails.Sum(item => item.ItemDiscountAmountWithoutGST);
            header.DocumentItemGrossTotalWithGST = docDetails.Sum(item => item.ItemGrossTotalWithGST);
            header.DocumentItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemGrossTotalWithoutGST);
            header.DocumentItemGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
            header.DocumentItemLocalGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
            header.DocumentItemTotalPriceWithGST = docDetails.Sum(item => item.ItemTotalPriceWithGST);
            header.DocumentItemTotalPriceWithoutGST = docDetails.Sum(item => item.ItemTotalPriceWithoutGST);
            header.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            header.DocumentLocalDiscountAmount = 0M;
            header.DocumentLocalFinalAmount = header.DocumentFinalAmount;
            header.DocumentLocalItemDiscountTotalWithGST = header.DocumentItemDiscountAmountWithGST;
            header.DocumentLocalItemDiscountTotalWithoutGST = header.DocumentItemDiscountAmountWithoutGST;
            header.DocumentLocalItemGrossTotal = header.DocumentItemGrossTotal;
            header.DocumentLocalItemGrossTotalWithGST = header.DocumentItemGrossTotalWithGST;
            header.DocumentLocalItemGrossTotalWithoutGST = header.DocumentItemGrossTotalWithoutGST;
            header.DocumentLocalItemTotalPrice = header.DocumentItemTotalPrice;
            header.DocumentLocalNetAmount = header.DocumentNetAmount;
            header.DocumentNote = "";
            header.DocumentRemark = docHeader.DocumentRemark;
            header.EditBy = strUserID;
            header.EditDate = System.DateTime.Now;
            header.ExtraRemark1 = docHeader.ExtraRemark1;
            header.ExtraRemark2 = docHeader.ExtraRemark2;
            header.ExtraRemark3 = docHeader.ExtraRemark3;
            header.ExtraRemark4 = docHeader.ExtraRemark4;
            header.IsCancel = "N";
            header.IsEnableGST = "N";
            header.IsEnableSLT = "N";
            header.IsEnableSVT = "N";
            header.RefDocumentNo = docHeader.RefDocumentNo;
            header.ShipToAddress1 = docHeader.ShipToAddress1;
            header.ShipToAddress2 = docHeader.ShipToAddress2;
            header.ShipToAddress3 = docHeader.ShipToAddress3;
            header.ShipToAddress4 = docHeader.ShipToAddress4;
            header.ShipToAttention = docHeader.ShipToAttention;
            header.ShipToContact1 = docHeader.ShipToContact1;
            header.ShipToContact2 = docHeader.ShipToContact2;
            header.ShipToFax = docHeader.ShipToFax;
            header.ShipToPhone1 = docHeader.ShipToPhone1;
            header.ShipToPhone2 = docHeader.ShipToPhone2;
            header.ShipToShipVia = docHeader.ShipToShipVia;
            header.SSTExemptionCertNumber = "";
            header.Stamp = 0;

            if (!string.IsNullOrWhiteSpace(instanceDepartmentID))
            {
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
                {
                    header.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
                }
            }

            var validatorDetailAccNo = new SupplierPurchaseOrderSimple_GST_SGP_Validator();
            // -- detail item checking --
            foreach (var detRow in docDetails)
            {
                // Get stock details
                List<Acvw_AcStockCompany> dbStock;

                // As in create, a line with both IDs blank uses a blank stock row and the company
                // accounts.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    dbStock = new List<Acvw_AcStockCompany>();
                    dbStock.Add(new Acvw_AcStockCompany());
                }
                else
                {
                    var dbParamStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: System.Data.DbType.String);
                    var dbParamStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: System.Data.DbType.String);
                    dbStock = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { dbParams, dbParamStockID, dbParamStockUOMID });
                }

                if (dbStock.Count == 0)
                {
                    validatorSPO.RuleFor(r => r)
                    .Custom(
                        (r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var msg = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            var err = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");

                            context.AddFailure(err);
                        });
                }

                // -- validate again for stock detail checking --
                validationResults = validatorSPO.Validate(request.SupplierPurchaseOrder);
                // As in create, the first missing stock throws, and the old order is still
                // untouched at this point.
                if (!validationResults.IsValid)
                {
                    throw validationResults.ToException();
                }

                var detail = new AcSupPurchaseOrderD();
                detail.AcSupPurchaseOrderDID = Guid.NewGuid().ToString();
                detail.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
                detail.ItemNo = detRow.ItemNo;
                detail.ItemDisplaySeq = detRow.ItemNo;
                detail.AcCompanyID = AcCompanyID;
                detail.AcStockID = detRow.AcStockID;
                detail.AcStockUOMID = detRow.AcStockUOMID;
                detail.ItemUnitPrice = detRow.ItemUnitPrice;
                detail.ItemQuantity = detRow.ItemQuantity;
                detail.ItemGrossTotal = detRow.ItemGrossTotal;
                detail.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                detail.ItemDiscountAmount = detRow.ItemDiscountAmount;
                detail.ItemTotalPrice = detRow.ItemTotalPrice;
                detail.AcLocationID = docHeader.AcLocationID;
                detail.ItemCurrencyRate = 1M;
                detail.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                detail.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                detail.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                detail.ItemRemark1 = detRow.ItemRemark1;
                detail.ItemRemark2 = "";
                detail.MatchIsActive = "N";
                detail.MatchType = "";
                detail.MatchDocumentNo = "";
                detail.MatchItemNo = 0;
                // These stamps mark every new row as created now, even rows unchanged from the old
                // order.
                detail.CreateBy = strUserID;
                detail.CreateDate = System.DateTime.Now;
                detail.EditBy = strUserID;
                detail.EditDate = System.DateTime.Now;
                detail.Stamp = 0;
                detail.AcTaxID = detRow.AcTaxID;
                detail.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;
                detail.ItemIsCapitalGoods = "N";
                detail.ItemGSTPercent = detRow.ItemGSTPercent;
                detail.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
                detail.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
                detail.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
                detail.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                detail.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                detail.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                detail.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                detail.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                detail.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                detail.ItemGSTAmount = detRow.ItemGSTAmount;
                detail.ItemLocalGSTAmount = detRow.ItemGSTAmount;
                detail.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                detail.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                detail.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                detail.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                detail.ItemLocalTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                detail.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                detail.ItemTaxInput = (detRow.ItemTaxInput ?? "").Trim();

                // As in create, a negative quantity takes the return account, and the stock
                // account wins over the company one.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(dbStock[0].AccountNoPurchaseReturn))
                    {
                        detail.AccountNoItem = dbStock[0].AccountNoPurchaseReturn;
                    }
                    else
                    {
                        detail.AccountNoItem = dbCompany[0].AccountNoPurchaseReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(dbStock[0].AccountNoPurchase))
                    {
                        detail.AccountNoItem = dbStock[0].AccountNoPurchase;
                    }
                    else
                    {
                        detail.AccountNoItem = dbCompany[0].AccountNoPurchase;
                    }
                }

                if (hasDetailAccountNoItemValue == true)
                {
                    if(!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                    {
                        detail.AccountNoItem = detRow.AccountNoItem;
                    }
                }

                detail.AccountNoGST = dbCompany[0].AccountNoGSTInputControl;

                detail.AcAccountDepartmentID = dbCompany[0].AcAccountDepartmentID;
                // A row department applies only when the header sent a department.
                if (!string.IsNullOrWhiteSpace(instanceDepartmentID))
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                    {
                        detail.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                    }
                }

                detail.AcAccountJobID = dbCompany[0].AcAccountJobID;

                detail.AcTariffID = "";
                detail.StockBarcode = dbStock[0].StockBarcode;
                detail.ItemRemark3 = "";
                // Rows are only collected here. The old order is deleted after this loop, and the
                // new rows are saved after that.
                details.Add(detail);
            }
            #endregion

            #region -- delete if exists --
            // The old order is deleted in the transaction that also saves the new rows below. If
            // that save then fails, the delete is rolled back and the error is returned.
            var transaction = Db.OpenTransaction();
            // A failure anywhere in the script lands in the catch, which rolls back and ends the
            // request with the error.
            try
            {
                var strDeleteScript = new System.Text.StringBuilder();
                strDeleteScript.AppendLine("BEGIN TRAN");
                // The matching procedure runs first, while the order rows still exist. File and
                // detail rows are deleted before the header row they refer to.
                strDeleteScript.AppendLine("EXEC dbo.pfPostSupPurchaseOrderMatchingDelete @DocumentNumber ");
                // Files attached to the order are deleted with it and are not saved again; only
                // the header and the rows are rebuilt.
                strDeleteScript.AppendLine("DELETE AcSupPurchaseOrderFile WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                strDeleteScript.AppendLine("DELETE AcSupPurchaseOrderD WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                strDeleteScript.AppendLine("DELETE AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                strDeleteScript.AppendLine("COMMIT TRAN");

                var dbCmdDelete = Db.CreateCommand();
                dbCmdDelete.CommandText = strDeleteScript.ToString();
                dbCmdDelete.CommandType = CommandType.Text;

                // One parameter serves every statement in the script, since each names
                // @DocumentNumber.
                var dbParamDeleteKey = Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID);
                dbCmdDelete.Parameters.Add(dbParamDeleteKey);
                dbCmdDelete.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // After the rollback, the always-failing rule added next makes Validate throw, so
                // the save below is never reached.
                transaction.Rollback();
                validatorSPO.RuleFor(r => r)
                .Custom(
                    (r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                        // A delete failure uses the posting property and code, DocumentPosting,
                        // and the same message form as a cancel posting failure.
                        var msg = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                        var err = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "DocumentPosting");

                        context.AddFailure(err);
                    });

                // -- validate again with current validator --
                validationResults = validatorSPO.Validate(request.SupplierPurchaseOrder);
                if (!validationResults.IsValid)
                {
                    throw validationResults.ToException();
                }
            }
            #endregion

            #region -- save latest record --
            OrmLiteConfig.SetCommandTimeout(Db, 600);
            // The transaction opened before the delete is reused here and disposed when this block
            // ends.
            using (transaction)
            {
                try
                {
                    // The header is saved again under its old number, followed by the new rows.
                    Db.Save<AcSupPurchaseOrderM>(header);

                    foreach (var detail in details)
                    {
                        Db.Save(detail);
                    }

                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    // Rolls back the save and the delete above.
                    transaction.Rollback();

                    validatorSPO.RuleFor(r => r)
                    .Custom(
                        (r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                            var msg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                            var err = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "DocumentSaving");

                            context.AddFailure(err);
                        });

                    // -- validate again with current validator --
                    validationResults = validatorSPO.Validate(request.SupplierPurchaseOrder);
                    if (!validationResults.IsValid)
                    {
                        throw validationResults.ToException();
                    }
                }
            }
            #endregion

            #region -- document posting --
            // The matching is posted again, then the WMS export entry for the document is removed.
            // strPostingSteps names the step that failed in the error message.
            var strPostingSteps = "";
            try
            {
                strPostingSteps = "Posting Document";
                var dbCommandPost = Db.CreateCommand();
                // The same matching procedure as create runs on the rebuilt order, after the save
                // has committed.
                dbCommandPost.CommandText = "EXEC dbo.pfPostSupPurchaseOrderMatching @DocumentNumber";
                dbCommandPost.CommandType = CommandType.Text;
                dbCommandPost.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID));
                dbCommandPost.ExecNonQuery();

                // The step name is set before the call. If the export removal fails, the message
                // names this step, while a matching failure keeps the earlier name.
                strPostingSteps = "Posting WMS Export";
                var dbCommandPostWMS = Db.CreateCommand();
                // The export procedure takes its arguments by position: type first, then number.
                dbCommandPostWMS.CommandText = "EXEC dbo.pfAcWMSBCSExportRemove @DocumentType, @DocumentNo";
                dbCommandPostWMS.CommandType = CommandType.Text;
                dbCommandPostWMS.Parameters.Add(Db.CreateParam("DocumentType", "Purchase Order"));
                dbCommandPostWMS.Parameters.Add(Db.CreateParam("DocumentNo", docHeader.AcSupPurchaseOrderMID));
                dbCommandPostWMS.ExecNonQuery();
            }
            catch (Exception ex)
            {
                validatorSPO.RuleFor(r => r)
                .Custom(
                    (r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                        var msg = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                        var err = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "DocumentPosting");

                        context.AddFailure(err);
                    });

                // -- validate again with current validator --
                validationResults = validatorSPO.Validate(request.SupplierPurchaseOrder);
                if (!validationResults.IsValid)
                {
                    // A posting failure leaves the rebuilt order saved, since the delete and the
                    // save have both committed.
                    throw validationResults.ToException();
                }
            }
            #endregion

            #region -- prepare output --
            var orderHeaderOutput = new SupplierPurchaseOrderSimple_GST_SGP();

            // As in create, the order is read back from the view after posting.
            orderHeaderOutput.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple_GST_SGP>(x => x.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID);

            orderHeaderOutput.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple_GST_SGP>()
                                                    .Where(o => o.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID)
                                                    .OrderBy(p => p.ItemNo)
                                                    .ToList();

            // Re-create answers with the create response type.
            var response = new CreateSupplierPurchaseOrderSimple_GST_SGP_Response()
            {
                SupplierPurchaseOrder = orderHeaderOutput,
            };
            #endregion

            return response;
        }

        /// <summary>
        /// Adds one failing rule if the header department is unknown, and one for each detail row
        /// whose department is unknown. Blank row departments keep the default and are skipped.
        /// </summary>
        private void CheckDepartmentIDIsExist(SupplierPurchaseOrderSimple_GST_SGP purchaseOrderSimple, ref SupplierPurchaseOrderSimple_GST_SGP_Validator validator)
        {
            // Reads straight from the request object, not from the converted copies the callers
            // use.
            var docHeader = purchaseOrderSimple.DocumentHeader;
            var docDetails = purchaseOrderSimple.DocumentDetails;
            var departmentID = docHeader.AcAccountDepartmentID;

            // A blank header department adds no rule.
            if (!string.IsNullOrWhiteSpace(departmentID))
            {
                // A null result means no department row has this ID.
                var dbCheck = DatabaseIsExist_AcAccountDepartmentID(departmentID);
                if (dbCheck == null)
                {
                    validator.RuleFor(r => r)
                    .Custom(
                        (r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var msg = string.Format("AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0}", docHeader.AcAccountDepartmentID);
                            var err = new ValidationFailure(propertyName, msg, docHeader.AcAccountDepartmentID, "RecordNotExists");

                            context.AddFailure(err);
                        });
                }
            }

            // Each row is checked on its own, so the same unknown ID on two rows adds two
            // failures, each naming its row's ItemNo.
            foreach (var detRow in docDetails)
            {
                // itemNo and detailDepartmentID are declared inside the loop, so each rule keeps
                // its own row's values when it runs later at Validate time.
                var itemNo = detRow.ItemNo;
                var detailDepartmentID = detRow.AcAccountDepartmentID;
                if (string.IsNullOrWhiteSpace(detailDepartmentID)) continue;
                // One query runs per non-blank row, and a repeated ID is queried again.
                var dbCheckDetail = DatabaseIsExist_AcAccountDepartmentID(detailDepartmentID);
                if (dbCheckDetail == null)
                {
                    validator.RuleFor(r => r)
                    .Custom(
                        (r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var msg = string.Format("Detail's AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0} ItemNo: {1}", detailDepartmentID, itemNo.ToString());
                            var err = new ValidationFailure(propertyName, msg, detailDepartmentID, "RecordNotExists");

                            context.AddFailure(err);
                        });
                }
            }
        }

        /// <summary>
        /// Resolves the company from the header location and adds one failing rule for each row
        /// whose AccountNoItem is not in that company's chart of accounts, blank ones skipped.
        /// </summary>
        private void CheckDetailAccountNoItemIsExist(SupplierPurchaseOrderSimple_GST_SGP purchaseOrderSimple, ref SupplierPurchaseOrderSimple_GST_SGP_Validator validator)
        {
            var docDetails = purchaseOrderSimple.DocumentDetails;
            var dbParam = Db.CreateParam("AcLocationID", purchaseOrderSimple.DocumentHeader.AcLocationID, dbType: System.Data.DbType.String);
            // The location's own existence rule has been registered but not yet validated, so this
            // can run for an unknown location. That failure is reported by the same Validate call
            // as any account failure.
            var AcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { dbParam });

            foreach (var detRow in docDetails)
            {
                var itemNo = detRow.ItemNo;
                var detailAccountNoItem = detRow.AccountNoItem;
                // Blank accounts are skipped, so those rows keep the stock or company account the
                // caller picks.
                if (string.IsNullOrWhiteSpace(detailAccountNoItem)) continue;
                var companyID = AcCompanyID;
                // Each non-blank account is looked up under the one company found above.
                var dbCheck = DatabaseIsExist_DetailAccountNoItem(detailAccountNoItem, companyID);
                if (dbCheck == null)
                {
                    validator.RuleFor(r => r)
                    .Custom(
                        (r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var msg = string.Format("Detail's AccountNoItem not exists. AccountNoItem ID: {0} ItemNo: {1}", detailAccountNoItem, itemNo.ToString());
                            var err = new ValidationFailure(propertyName, msg, detailAccountNoItem, "RecordNotExists");

                            context.AddFailure(err);
                        });
                }
            }
        }

        /// <summary>
        /// Returns 1 when the department exists and null when it does not.
        /// </summary>
        private object DatabaseIsExist_AcAccountDepartmentID(string departmentID)
        {
            var dbCmd = Db.CreateCommand();
            // Departments are looked up by ID alone, with no company filter, unlike the account
            // check below.
            dbCmd.CommandText = "SELECT 1 As Record FROM AcAccountDepartment WHERE AcAccountDepartmentID = @AcAccountDepartmentID";
            dbCmd.CommandType = CommandType.Text;
            var dbParam0 = Db.CreateParam("AcAccountDepartmentID", departmentID, typeof(string));
            dbCmd.Parameters.Add(dbParam0);
            // Callers test the result only for null; the value itself is never used.
            var dbCheck = dbCmd.ExecuteScalar();
            return dbCheck;
        }

        /// <summary>
        /// The account must exist under the given company; the same account number under another
        /// company does not count.
        /// </summary>
        private object DatabaseIsExist_DetailAccountNoItem(string AccountNoItem, string AcCompanyID)
        {
            var dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcAccountChart WHERE AccountNo = @AccountNo AND AcCompanyID = @AcCompanyID";
            dbCmd.CommandType = CommandType.Text;
            var dbParam0 = Db.CreateParam("AccountNo", AccountNoItem, typeof(string));
            var dbParam1 = Db.CreateParam("AcCompanyID", AcCompanyID, typeof(string));
            dbCmd.Parameters.Add(dbParam0);
            dbCmd.Parameters.Add(dbParam1);
            var dbCheck = dbCmd.ExecuteScalar();
            return dbCheck;
        }
    }
}
