/*
 * Serves three authenticated endpoints that create, cancel and re-create supplier purchase orders
 * from a simplified request, and writes full header and line rows filled with company and supplier
 * defaults. Create and re-create follow one path: shape validation, lookups that register Custom
 * failure rules on one shared validator, a Validate call that reports those failures together,
 * building the header and line entities, a transactional save, the matching procedure, and a
 * read-back of the stored rows. Cancel checks existence and matching, then runs void procedures
 * and stamps the edit fields. Two private checkers add department and account failures to the
 * caller's validator, each through a small existence query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.FluentValidation.Results;
using System.Text;
using System.Data;
using ServiceStack.OrmLite;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// All endpoints need a signed-in user, and each also needs the permission named on it. Create
    /// needs ADD; cancel and re-create need UPDATE.
    /// </summary>
    [Authenticate]
    public class SupplierPurchaseOrdersSimpleService : Service
    {
        private const int PageCount = 20;

        // POST 
        [RequiredPermission("SupplierPurchaseOrder-Transaction.ADD")]
        public object Post(CreateSupplierPurchaseOrderSimple request)
        {
            #region Declaration
            //Declaration
            var docHeader = request.SupplierPurchaseOrder.DocumentHeader.ConvertTo<AcSupPurchaseOrderMSimple>();
            // Totals and line rows below come from this converted list, not from the request
            // object. The request object is still the one passed to the validators.
            var docDetails = request.SupplierPurchaseOrder.DocumentDetails.ConvertTo<List<AcSupPurchaseOrderDSimple>>();

            // The header entity that is saved. Every field is set explicitly below from the
            // request, the company settings, the supplier row or a fixed value.
            AcSupPurchaseOrderM purchaseOrder = new AcSupPurchaseOrderM();
            // Filled one line per request row in the detail loop. It is saved only after every row
            // has passed its stock check.
            List<AcSupPurchaseOrderD> purchaseOrderDetails = new List<AcSupPurchaseOrderD>();
            #endregion

            #region Perform Initial ModelState Validation and return early or throw
            // Shape checks on the request run first and throw before any database lookup.
            SupplierPurchaseOrderSimple_Add_Validator purchaseOrderSimple_Validator = new SupplierPurchaseOrderSimple_Add_Validator();
            // The same result variable is reused for each later Validate call in this method. Only
            // the latest result is ever checked.
            var result = new ValidationResult();
            // The Add validator sees the request DTO, not the converted copies. Its failures stop
            // the method before any query runs, so a badly shaped request never opens a command.
            result = purchaseOrderSimple_Validator.Validate(request.SupplierPurchaseOrder);

            if (!result.IsValid)
                throw result.ToException();
            #endregion

            // This validator only collects the database-backed failures added below. Each one is a
            // Custom rule that fails as soon as it is registered.
            SupplierPurchaseOrderSimpleValidator validator = new SupplierPurchaseOrderSimpleValidator();

            #region Validate Primary Key - Document Number
            // ExecuteScalar returns null when no row matches, so a non-null result means the
            // document number is already taken.
            using (var cmd = base.Db.CreateCommand())
            {
                // SELECT 1 returns one row per match, and the value is only tested for null. The
                // query needs no other column.
                cmd.CommandText = @"SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
                cmd.CommandType = System.Data.CommandType.Text;
                // The document number goes in as a parameter, never spliced into the SQL text. The
                // same pattern holds for every lookup in this class.
                var param_OrderNo = base.Db.CreateParam("AcSupPurchaseOrderMID", docHeader.AcSupPurchaseOrderMID);
                cmd.Parameters.Add(param_OrderNo);

                // ExecuteScalar gives the first column of the first row. Here that is 1 when the
                // number is already taken, or null when no row exists.
                var result_DocNo = cmd.ExecuteScalar();
                if (result_DocNo != null)
                {
                    // The check runs here, but nothing fails yet. A Custom rule on the whole model
                    // is only registered now, and it adds its failure each time validator.Validate
                    // runs. That lets the location, supplier, department and account checks below
                    // be reported together in one exception.
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        // The lambda runs only when validator.Validate is called. It reads
                        // docHeader at that moment, and docHeader is not reassigned after the rule
                        // is added, so the message shows the number that was checked.
                        var propertyChain = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMessage = string.Format("Record already exists. SalesOrder Number: {0}", docHeader.AcSupPurchaseOrderMID);
                        // The failure carries the document number as its attempted value. That
                        // ties the message to the order even when the failure is about another
                        // field.
                        var failure = new ValidationFailure(propertyChain, errorMessage, docHeader.AcSupPurchaseOrderMID, "RecordExists");
                        context.AddFailure(failure);
                    });
                }
            }
            #endregion

            #region Validate Location ID
            // The location must exist, because the company, its settings and stock lookups are all
            // reached through it.
            using (var cmd = base.Db.CreateCommand())
            {
                // Only existence is checked here. The company is read from the same row after
                // validation has passed.
                cmd.CommandText = @"SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
                cmd.CommandType = System.Data.CommandType.Text;
                var param_LocationID = base.Db.CreateParam("AcLocationID", docHeader.AcLocationID);
                cmd.Parameters.Add(param_LocationID);

                var cmdResult_LocationID = cmd.ExecuteScalar();
                if (cmdResult_LocationID == null)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            var propertyChain = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var errorMessage = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                            // As with the other header checks, the attempted value is the document
                            // number, not the location ID. The location ID appears only in the
                            // message text.
                            var failure = new ValidationFailure(propertyChain, errorMessage, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                }
            }
            #endregion

            #region Validate Supplier ID
            using (var cmd = base.Db.CreateCommand())
            {
                // This check is what makes the later supplier lookup return a row, so that its
                // first element can be read for term and currency.
                cmd.CommandText = @"SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
                cmd.CommandType = System.Data.CommandType.Text;
                var param_SupplierID = base.Db.CreateParam("AcSupplierID", docHeader.AcSupplierID);
                cmd.Parameters.Add(param_SupplierID);

                var cmdResult_SupplierID = cmd.ExecuteScalar();
                if (cmdResult_SupplierID == null)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            var propertyChain = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var errorMessage = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                            var failure = new ValidationFailure(propertyChain, errorMessage, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                }
            }
            #endregion

            #region Validate Optional ID
            // A blank or whitespace department means "use the company default", so it is not
            // looked up.
            var departmentID = docHeader.AcAccountDepartmentID;
            // Whitespace-only text counts as blank here. A department of "  " is therefore treated
            // like a missing one and gets the company default.
            bool departmentIDIsNotEmpty = !string.IsNullOrWhiteSpace(departmentID);
            if (departmentIDIsNotEmpty)
            {
                // The request DTO is passed, not docHeader. Row departments are looked up only
                // inside this call, so when the header department is blank no row department is
                // ever checked, which matches the rows being ignored later.
                CheckDepartmentIDIsExist(request.SupplierPurchaseOrder, ref validator);
            }
            #endregion
            #region Validate Detail AccountNoItem is Exist - Default = false
            // One non-blank AccountNoItem in any row turns on the account check for all rows, and
            // the override further down.
            bool accountNoItemIsExist = false;
            // The scan stops at the first row with an account. Only the flag is needed, because
            // the check that follows walks every row itself.
            foreach (var item in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(item.AccountNoItem))
                {
                    accountNoItemIsExist = true;
                    break;
                }
            }
            if (accountNoItemIsExist)
            {
                // When the flag is false this call is skipped entirely. No account lookups run for
                // a request whose rows are all blank.
                CheckDetailAccountNoItemIsExist(request.SupplierPurchaseOrder, ref validator);
            }
            #endregion

            #region Validate Model
            // Collects every failure registered above in one pass. No order data has been read or
            // written yet, so a rejected request leaves the database untouched.
            result = validator.Validate(request.SupplierPurchaseOrder);
            // ToException turns every failure collected so far into one thrown exception. For
            // example, a taken number and an unknown supplier come back together instead of one
            // per call.
            if (!result.IsValid)
                throw result.ToException();
            #endregion

            #region Stock of Company Setting
            // The company is taken from the location, not from the request. The location check
            // above makes this lookup return a value.
            var param_Cm_AcLocationID = base.Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);
            // Scalar<string> returns the first column of the first matching row. The company ID
            // found here scopes the settings row, the stock lookups and the line rows.
            var AcCompanyID = base.Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", param_Cm_AcLocationID);

            // A fixed user name, used for CreateBy and EditBy on the header and on every line. The
            // signed-in user's name is not used.
            var responseUserID = "WEB API";
            List<AcCompanySystemSetting> AcCompanySystemSetting = null;

            // This parameter object is passed again to each stock query inside the detail loop.
            // That keeps every stock lookup scoped to the same company.
            var param_Cs_AcCompanyID = base.Db.CreateParam("AcCompanyID", AcCompanyID, dbType: DbType.String);
            // Company defaults for trade, tax, discount, purchase, return and GST accounts, plus
            // department and job, all come from this one row.
            AcCompanySystemSetting = base.Db.SqlList<AcCompanySystemSetting>(@"SELECT AcCompanyID, AccountNoTradeCreditorControl, AccountNoPurchase, 
                                                                                    AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, 
                                                                                    AccountNoGSTInputControl, AcAccountDepartmentID, AcAccountJobID 
                                                                                    FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", param_Cs_AcCompanyID);
            // Only ID, term and currency are selected, and only term and currency are copied onto
            // the header.
            List<AcSupplier> AcSupplier = null;
            var param_Sp_AcSupplierID = base.Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, dbType: DbType.String);
            // The supplier's term and currency are copied onto the header.
            AcSupplier = base.Db.SqlList<AcSupplier>(@"SELECT AcSupplierID, AcTermID, AcCurrencyID 
                                                                                    FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", param_Sp_AcSupplierID);
            #endregion

            #region Header
            // Indexing [0] expects the company to have a settings row and the supplier to exist.
            // The supplier was checked above, but the settings row was not, so a company with no
            // settings row throws here instead of giving a validation failure.
            purchaseOrder.AcAccountDepartmentID = AcCompanySystemSetting[0].AcAccountDepartmentID;
            purchaseOrder.AcAccountJobID = AcCompanySystemSetting[0].AcAccountJobID;
            purchaseOrder.AcCompanyID = AcCompanyID;
            purchaseOrder.AccountNoDiscount = AcCompanySystemSetting[0].AccountNoPurchaseDiscount;
            purchaseOrder.AccountNoTax = AcCompanySystemSetting[0].AccountNoPurchaseTax;
            purchaseOrder.AccountNoTrade = AcCompanySystemSetting[0].AccountNoTradeCreditorControl;
            // The currency is the supplier's, whatever the request holds. The rate set below is
            // still 1.
            purchaseOrder.AcCurrencyID = AcSupplier[0].AcCurrencyID;
            purchaseOrder.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
            purchaseOrder.AcLocationID = docHeader.AcLocationID;
            purchaseOrder.AcSupplierID = docHeader.AcSupplierID;
            // The payment term also comes from the supplier row and cannot be chosen by the
            // caller.
            purchaseOrder.AcTermID = AcSupplier[0].AcTermID;
            purchaseOrder.CreateBy = responseUserID;
            // DateTime.Now is the web server's local time, and it is read separately for create
            // and edit. The two stamps can therefore differ slightly.
            purchaseOrder.CreateDate = DateTime.Now;
            // The rate is fixed at 1, so each "Local" amount below equals the document-currency
            // amount, even though the currency comes from the supplier.
            purchaseOrder.CurrencyRate = 1;
            // Header totals are sums of the line values as sent. They are not recomputed from
            // price and quantity.
            purchaseOrder.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            // With no detail rows, each Sum returns 0. The final amount then equals the cent
            // balance alone.
            purchaseOrder.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            purchaseOrder.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            // The document-level discount is set to 0 below, so nothing is taken off between item
            // total and net amount.
            purchaseOrder.DocumentNetAmount = purchaseOrder.DocumentItemTotalPrice;
            purchaseOrder.DocumentCentBalance = docHeader.DocumentCentBalance;
            // Net amount is the sum of line totals, and the final amount adds the cent balance.
            // Lines of 100.00 and 50.00 with a cent balance of -0.02 give net 150.00 and final
            // 149.98.
            purchaseOrder.DocumentFinalAmount = purchaseOrder.DocumentNetAmount + purchaseOrder.DocumentCentBalance;
            // .Date drops the time of day, so only the calendar date is stored.
            purchaseOrder.DocumentDate = docHeader.DocumentDate.Date;
            // The delivery date is truncated the same way as the document date.
            purchaseOrder.DeliveryDate = docHeader.DeliveryDate.Date;

            // GST, SLT and SVT are all disabled, and tax amounts are zero. Each WithGST and
            // WithoutGST pair therefore carries the same total.
            purchaseOrder.DocumentDiscountAmount = 0;
            // Document-level discount fields are always cleared. Only line discounts, summed
            // above, reach the header.
            purchaseOrder.DocumentDiscountType = "";
            purchaseOrder.DocumentItemDiscountAmountWithGST = purchaseOrder.DocumentItemDiscountTotal;
            purchaseOrder.DocumentItemDiscountAmountWithoutGST = purchaseOrder.DocumentItemDiscountTotal;
            purchaseOrder.DocumentItemGrossTotalWithGST = purchaseOrder.DocumentItemGrossTotal;
            purchaseOrder.DocumentItemGrossTotalWithoutGST = purchaseOrder.DocumentItemGrossTotal;
            purchaseOrder.DocumentItemGSTAmount = 0;
            purchaseOrder.DocumentItemLocalGSTAmount = 0;
            purchaseOrder.DocumentItemTotalPriceWithGST = purchaseOrder.DocumentItemTotalPrice;
            purchaseOrder.DocumentItemTotalPriceWithoutGST = purchaseOrder.DocumentItemTotalPrice;
            // The local cent balance is the same request value as the document one, which fits the
            // rate of 1.
            purchaseOrder.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            purchaseOrder.DocumentLocalDiscountAmount = 0;
            // With the rate fixed at 1, the local final amount is the computed final amount and
            // not a converted figure.
            purchaseOrder.DocumentLocalFinalAmount = purchaseOrder.DocumentFinalAmount;
            purchaseOrder.DocumentLocalItemDiscountTotalWithGST = purchaseOrder.DocumentItemDiscountTotal;
            purchaseOrder.DocumentLocalItemDiscountTotalWithoutGST = purchaseOrder.DocumentItemDiscountTotal;
            purchaseOrder.DocumentLocalItemGrossTotal = purchaseOrder.DocumentItemGrossTotal;
            purchaseOrder.DocumentLocalItemGrossTotalWithGST = purchaseOrder.DocumentItemGrossTotal;
            purchaseOrder.DocumentLocalItemGrossTotalWithoutGST = purchaseOrder.DocumentItemGrossTotal;
            purchaseOrder.DocumentLocalItemTotalPrice = purchaseOrder.DocumentItemTotalPrice;
            purchaseOrder.DocumentLocalNetAmount = purchaseOrder.DocumentNetAmount;
            // The note is always blank. The request's remark goes into DocumentRemark instead.
            purchaseOrder.DocumentNote = "";
            purchaseOrder.DocumentRemark = docHeader.DocumentRemark;
            purchaseOrder.EditBy = responseUserID;
            // Edit fields are stamped at creation as well, with the same fixed user.
            purchaseOrder.EditDate = DateTime.Now;
            purchaseOrder.ExtraRemark1 = docHeader.ExtraRemark1;
            purchaseOrder.ExtraRemark2 = docHeader.ExtraRemark2;
            purchaseOrder.ExtraRemark3 = docHeader.ExtraRemark3;
            purchaseOrder.ExtraRemark4 = docHeader.ExtraRemark4;
            // A new document always starts active, with every tax scheme off.
            purchaseOrder.IsCancel = "N";
            // All three tax schemes are stored as "N", in line with the zero tax amounts above.
            purchaseOrder.IsEnableGST = "N";
            purchaseOrder.IsEnableSLT = "N";
            purchaseOrder.IsEnableSVT = "N";
            purchaseOrder.RefDocumentNo = docHeader.RefDocumentNo;
            purchaseOrder.ShipToAddress1 = docHeader.ShipToAddress1;
            purchaseOrder.ShipToAddress2 = docHeader.ShipToAddress2;
            purchaseOrder.ShipToAddress3 = docHeader.ShipToAddress3;
            purchaseOrder.ShipToAddress4 = docHeader.ShipToAddress4;
            purchaseOrder.ShipToAttention = docHeader.ShipToAttention;
            purchaseOrder.ShipToContact1 = docHeader.ShipToContact1;
            purchaseOrder.ShipToContact2 = docHeader.ShipToContact2;
            purchaseOrder.ShipToFax = docHeader.ShipToFax;
            purchaseOrder.ShipToPhone1 = docHeader.ShipToPhone1;
            purchaseOrder.ShipToPhone2 = docHeader.ShipToPhone2;
            purchaseOrder.ShipToShipVia = docHeader.ShipToShipVia;
            purchaseOrder.SSTExemptionCertNumber = "";
            // Every new header starts with Stamp 0.
            purchaseOrder.Stamp = 0;
            // Every order saved by this service is put in the "SYSTEM" purchase group.
            purchaseOrder.AcPurchaseGroupMID = "SYSTEM";

            // The company default department set above is replaced only by a non-blank header
            // department.
            if (departmentIDIsNotEmpty)
            {
                // The department in the request is used only after CheckDepartmentIDIsExist has
                // accepted it.
                purchaseOrder.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
            }

            #endregion
            #region Detail And Validate Stock ID
            // Each line is built only after its stock lookup passes. No line is saved until every
            // line has been checked.
            foreach (var detRow in docDetails)
            {

                // A fresh list for each row, so one row's lookup result never carries into the
                // next row.
                List<Acvw_AcStockCompany> Acvw_AcStockCompany = new List<Acvw_AcStockCompany>();
                // Both IDs empty marks a line with no stock item. A blank placeholder row stands
                // in for the lookup, so the account fallbacks below resolve to the company
                // defaults and StockBarcode stays null. A null ID is not equal to "", so it goes
                // to the query and fails the stock check.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    // A new placeholder has every field at its default, so its account and barcode
                    // fields are null.
                    var acvw_AcStockCompany = new Acvw_AcStockCompany();
                    Acvw_AcStockCompany.Add(acvw_AcStockCompany);
                }
                else
                {
                    // Both parameters are typed as strings. The IDs are matched exactly as sent.
                    var param_St_AcStockID = base.Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                    var param_St_AcStockUOMID = base.Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);
                    // The view is filtered by company, stock and UOM together. A stock item
                    // defined only for another company, or under another UOM, returns no row and
                    // fails below.
                    Acvw_AcStockCompany = base.Db.SqlList<Acvw_AcStockCompany>(@"SELECT AcStockID, AcStockUOMID, StockBarcode, 
                                                                                      AccountNoPurchase, AccountNoPurchaseReturn
                                                                                      FROM Acvw_AcStockCompany
                                                                                      WHERE AcCompanyID = @AcCompanyID 
                                                                                      AND AcStockID = @AcStockID
                                                                                      AND AcStockUOMID = @AcStockUOMID"
                                                                                      , param_Cs_AcCompanyID, param_St_AcStockID, param_St_AcStockUOMID);


                }
                // An empty result means the stock and UOM pair is not defined for this company.
                if (Acvw_AcStockCompany.Count == 0)
                {
                    // The rule is added only for this row, and earlier rows that failed have
                    // already thrown. For this reason at most one stock failure is ever reported
                    // at once.
                    validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propertyChain = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        // Since C# 5 a foreach variable is new on each pass. The lambda therefore
                        // keeps this row's IDs even though it runs later, inside Validate.
                        var errorMessage = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ValidationFailure(propertyChain, errorMessage, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
                #region Validate Model
                // Rules build up on the same validator, so this call re-runs all earlier rules as
                // well. A row whose stock is missing throws here, before any row is saved. The
                // rows already built in this loop are simply dropped.
                result = validator.Validate(request.SupplierPurchaseOrder);
                // If the row passed, all earlier rules passed too, because any failing one would
                // already have thrown. Validation is then clean and building continues.
                if (!result.IsValid)
                    throw result.ToException();
                #endregion

                #region Stock Detail
                // A new line entity for each request row. None of the request's own keys are
                // reused.
                var purchaseOrderD = new AcSupPurchaseOrderD();

                // A fresh GUID per line means detail keys are never taken from the request.
                // Re-creating an order also gives its lines new keys.
                purchaseOrderD.AcSupPurchaseOrderDID = Guid.NewGuid().ToString();
                purchaseOrderD.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
                // ItemNo is taken as sent and is not checked for gaps or repeats in this method.
                purchaseOrderD.ItemNo = detRow.ItemNo;
                // Display order follows ItemNo, and the read-back below also sorts lines by
                // ItemNo.
                purchaseOrderD.ItemDisplaySeq = detRow.ItemNo;
                purchaseOrderD.AcCompanyID = AcCompanyID;
                purchaseOrderD.AcStockID = detRow.AcStockID;
                purchaseOrderD.AcStockUOMID = detRow.AcStockUOMID;
                purchaseOrderD.ItemUnitPrice = detRow.ItemUnitPrice;
                purchaseOrderD.ItemQuantity = detRow.ItemQuantity;
                purchaseOrderD.ItemGrossTotal = detRow.ItemGrossTotal;
                purchaseOrderD.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                purchaseOrderD.ItemDiscountAmount = detRow.ItemDiscountAmount;
                purchaseOrderD.ItemTotalPrice = detRow.ItemTotalPrice;
                purchaseOrderD.AcLocationID = docHeader.AcLocationID;
                // The line rate matches the header rate of 1, so each local line amount below is a
                // plain copy.
                purchaseOrderD.ItemCurrencyRate = 1;
                // The local gross, discount and total are the request values unchanged.
                purchaseOrderD.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                purchaseOrderD.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                purchaseOrderD.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                purchaseOrderD.ItemRemark1 = detRow.ItemRemark1;
                // Remark 2 and remark 3 are always blank. Only remark 1 comes from the request.
                purchaseOrderD.ItemRemark2 = "";
                // New lines start unmatched. The matching procedure run after the save works from
                // these rows.
                purchaseOrderD.MatchIsActive = "N";
                purchaseOrderD.MatchType = "";
                purchaseOrderD.MatchDocumentNo = "";
                // MatchItemNo 0 together with blank match fields is the unmatched starting state
                // for every line.
                purchaseOrderD.MatchItemNo = 0;
                purchaseOrderD.CreateBy = responseUserID;
                purchaseOrderD.CreateDate = DateTime.Now;
                purchaseOrderD.EditBy = responseUserID;
                purchaseOrderD.EditDate = DateTime.Now;
                purchaseOrderD.Stamp = 0;
                // No tax code is stored. This agrees with the zero GST percent and amounts that
                // follow.
                purchaseOrderD.AcTaxID = "";
                // Marked GST-inclusive with a 0% rate, so unit price, gross and total are each
                // copied unchanged into the WithGST and WithoutGST fields.
                purchaseOrderD.ItemIsGSTInclusive = "Y";
                // Lines are always marked as not capital goods.
                purchaseOrderD.ItemIsCapitalGoods = "N";
                purchaseOrderD.ItemGSTPercent = 0;
                purchaseOrderD.ItemUnitPriceInput = detRow.ItemUnitPrice;
                purchaseOrderD.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                purchaseOrderD.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                purchaseOrderD.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                purchaseOrderD.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                purchaseOrderD.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                purchaseOrderD.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                purchaseOrderD.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                purchaseOrderD.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                purchaseOrderD.ItemGSTAmount = 0;
                purchaseOrderD.ItemLocalGSTAmount = 0;
                purchaseOrderD.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                purchaseOrderD.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                purchaseOrderD.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                purchaseOrderD.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                purchaseOrderD.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                purchaseOrderD.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;
                // A null tax input is stored as an empty string, with surrounding spaces removed.
                purchaseOrderD.ItemTaxInput = (detRow.ItemTaxInput ?? "").Trim();

                // The item account is chosen in three layers. A negative quantity uses the
                // purchase-return account, otherwise the purchase account. The stock's own account
                // wins over the company default, and the caller's AccountNoItem overrides both.
                // For quantity -3 with no stock return account, the company's
                // AccountNoPurchaseReturn is used.
                if (detRow.ItemQuantity < 0)
                {
                    // IsNullOrEmpty treats a whitespace-only stock account as set, so it is used.
                    // The caller override further down uses IsNullOrWhiteSpace, so whitespace does
                    // not count there.
                    if (!string.IsNullOrEmpty(Acvw_AcStockCompany[0].AccountNoPurchaseReturn))
                    {
                        purchaseOrderD.AccountNoItem = Acvw_AcStockCompany[0].AccountNoPurchaseReturn;
                    }
                    else
                    {
                        // The company return account is the last fallback for negative quantities.
                        // It also serves every placeholder line with a negative quantity.
                        purchaseOrderD.AccountNoItem = AcCompanySystemSetting[0].AccountNoPurchaseReturn;
                    }
                }
                else
                {
                    // Quantity 0 is not negative, so it takes this purchase branch. A line of
                    // quantity 0 whose stock has purchase account A gets A.
                    if (!string.IsNullOrEmpty(Acvw_AcStockCompany[0].AccountNoPurchase))
                    {
                        purchaseOrderD.AccountNoItem = Acvw_AcStockCompany[0].AccountNoPurchase;
                    }
                    else
                    {
                        // The company purchase account is used when the stock row has none. A
                        // placeholder line with quantity 5 lands here.
                        purchaseOrderD.AccountNoItem = AcCompanySystemSetting[0].AccountNoPurchase;
                    }
                }

                // The caller's account is applied only when at least one row supplied one. In that
                // case CheckDetailAccountNoItemIsExist has already checked every row against the
                // chart of accounts for this company.
                if (accountNoItemIsExist == true)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                    {
                        // A blank AccountNoItem on one row keeps the account chosen above, even
                        // when other rows supply their own.
                        purchaseOrderD.AccountNoItem = detRow.AccountNoItem;
                    }
                }

                // The GST, job and tariff fields take company values or blanks, whatever the
                // request holds.
                purchaseOrderD.AccountNoGST = AcCompanySystemSetting[0].AccountNoGSTInputControl;
                // Every line starts with the company department. It is replaced below only under
                // the conditions given there.
                purchaseOrderD.AcAccountDepartmentID = AcCompanySystemSetting[0].AcAccountDepartmentID;
                // A row's own department replaces the company default only when the header also
                // names one. With a blank header department, row departments are ignored.
                if (departmentIDIsNotEmpty)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                    {
                        purchaseOrderD.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                    }
                }
                // The job always comes from company settings. The request has no way to set it per
                // line.
                purchaseOrderD.AcAccountJobID = AcCompanySystemSetting[0].AcAccountJobID;
                // The tariff is always blank on lines written here.
                purchaseOrderD.AcTariffID = "";
                // For a line without a stock item, the barcode comes from the blank placeholder
                // row.
                purchaseOrderD.StockBarcode = Acvw_AcStockCompany[0].StockBarcode;
                purchaseOrderD.ItemRemark3 = "";

                // Only lines that reached this point are collected. A stock failure throws before
                // any later row is read.
                purchaseOrderDetails.Add(purchaseOrderD);
                #endregion
            }
            #endregion

            #region Save and Post

            // 600 seconds applies to commands run on this connection from here on, covering the
            // save and the posting procedure.
            Db.SetCommandTimeout(600);
            // Header and lines are saved in one transaction, so a failed line leaves no header
            // behind. The header is saved first.
            using (var dbtran = Db.OpenTransaction())
            {
                try
                {
                    // OrmLite Save inserts when no row with the primary key exists and updates one
                    // that does. references: false means no referenced child objects are saved
                    // with it. The header is saved before the lines that carry its number.
                    Db.Save(purchaseOrder, references: false);

                    // Lines are saved one at a time in list order, which is request order.
                    foreach (var item in purchaseOrderDetails)
                    {
                        Db.Save(item, references: false);
                    }

                    // Nothing is visible to other connections until this commit. An exception
                    // before it leaves no rows.
                    dbtran.Commit();
                }
                catch (Exception ex)
                {
                    // After the rollback, the database error becomes a DocumentSaving validation
                    // failure. The caller gets the ex.Message text together with the document
                    // number.
                    dbtran.Rollback();

                    // Every earlier rule passed to reach the save, so this rule is the only one
                    // that fails when Validate runs.
                    validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propertyChain = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        var errorMessage = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}",
                            docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                        var failure = new ValidationFailure(propertyChain, errorMessage, docHeader.AcSupPurchaseOrderMID, "DocumentSaving");
                        context.AddFailure(failure);
                    });

                    #region Validate Model
                    // This Validate always fails, because the DocumentSaving rule above fails
                    // whenever it runs. The method leaves by throwing here.
                    result = validator.Validate(request.SupplierPurchaseOrder);
                    if (!result.IsValid)
                        throw result.ToException();
                    #endregion
                }
            }

            // Posting runs after the commit and outside the transaction. If it fails, the saved
            // order stays in place, and the error names the step held in strPostingSteps.
            string strPostingSteps = "";
            // This block runs only after a successful commit, because a save failure throws above.
            try
            {
                strPostingSteps = "Posting Document";

                // The matching procedure is run only after the lines are stored, because it is
                // keyed by the document number alone.
                using (var cmd = base.Db.CreateCommand())
                {
                    // The procedure is called through a text EXEC with the number as a parameter.
                    // It runs on the connection with the longer timeout set before the save.
                    cmd.CommandText = @"EXEC dbo.pfPostSupPurchaseOrderMatching @DocumentNumber";
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.Parameters.Add(base.Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID));

                    // Only success or an exception matters here. No row count or result set is
                    // read.
                    cmd.ExecNonQuery();
                }
            }
            catch (Exception ex)
            {
                // The step label is captured when Validate runs, so the message names the last
                // step that was set, here "Posting Document".
                validator.RuleFor(r => r)
                   .Custom((r, context) =>
                   {
                       var propertyChain = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                       var errorMessage = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}",
                           strPostingSteps, docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                       var failure = new ValidationFailure(propertyChain, errorMessage, docHeader.AcSupPurchaseOrderMID, "DocumentPosting");
                       context.AddFailure(failure);
                   });

                #region Validate Model
                // As with the save failure, the added rule always fails, so this always throws
                // while the saved order stays.
                result = validator.Validate(request.SupplierPurchaseOrder);
                if (!result.IsValid)
                    throw result.ToException();
                #endregion
            }
            #endregion

            // The response is read back from the database after posting, so it shows what the
            // procedures left rather than what was sent.
            var response = new SupplierPurchaseOrderSimple();
            // Single returns the first matching header, and the fields returned are those of the
            // simple type, not the full entity.
            response.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple>(x => x.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID);
            // Select with no filter returns the table's rows, and the Where and OrderBy then run
            // in memory on that list.
            response.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple>().Where(o => o.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList();
            // The response wraps the read-back order, not the entities built in this method.
            return new CreateSupplierPurchaseOrderSimpleResponse { SupplierPurchaseOrder = response };
        }

        // POST 
        [RequiredPermission("SupplierPurchaseOrder-Transaction.UPDATE")]
        public object Post(CancelSupplierPurchaseOrderSimple request)
        {
            #region Declaration
            // The order to cancel is named only by its number. Nothing else from the request is
            // used.
            var strAcSupPurchaseOrderMID = request.AcSupPurchaseOrderMID;
            // The same fixed user name as in create, passed to the void procedure and written to
            // EditBy.
            var userID = "WEB API";
            #endregion
            #region Perform Initial ModelState Validation and return early or throw
            ValidationResult result = new ValidationResult();
            // No Add validator runs for a cancel. Only the database-backed rules added below can
            // reject the request.
            SupplierPurchaseOrderSimpleValidator validator = new SupplierPurchaseOrderSimpleValidator();
            #endregion

            #region Validate Primary Key - Document Number is Exists
            // Cancelling needs an existing order. This is the reverse of the create check.
            using (var cmd = base.Db.CreateCommand())
            {
                // The same existence query as in create, with the opposite test on its result.
                cmd.CommandText = @"SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
                cmd.CommandType = System.Data.CommandType.Text;
                var param_OrderNo = base.Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID);
                cmd.Parameters.Add(param_OrderNo);

                var result_DocNo = cmd.ExecuteScalar();
                if (result_DocNo == null)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            var propertyChain = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var errorMessage = string.Format("Record not exists. SalesOrder Number: {0}",
                                strAcSupPurchaseOrderMID);
                            // The attempted value here is the number that was sent, because no
                            // converted header exists in this method.
                            var failure = new ValidationFailure(propertyChain, errorMessage, strAcSupPurchaseOrderMID, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                }
            }
            #endregion

            #region Validate Primary Key - Document Number is Matched
            // An order with any matched quantity on a "Purchase Order" match header cannot be
            // cancelled. The DocumentType text must match what the matching procedures store.
            using (var cmd = base.Db.CreateCommand())
            {
                // The document type is written into the SQL as a literal, while re-create passes
                // it as a parameter. Both match the same text.
                cmd.CommandText = @"SELECT 1 As Record FROM AcSupPurchaseOrderMatchH WHERE DocumentNo = @AcSupPurchaseOrderMID AND DocumentType = 'Purchase Order' AND TotalMatchQuantity > 0";
                cmd.CommandType = System.Data.CommandType.Text;
                var param_OrderNo = base.Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID);
                cmd.Parameters.Add(param_OrderNo);

                var result_DocNo = cmd.ExecuteScalar();
                // Any row found means the order has matched quantity. Null means no such match
                // header exists.
                if (result_DocNo != null)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            var propertyChain = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                            var errorMessage = string.Format("Not allowed to cancel since record already been matched. SalesOrder Number: {0}",
                                 strAcSupPurchaseOrderMID);
                            var failure = new ValidationFailure(propertyChain, errorMessage, strAcSupPurchaseOrderMID, "RecordMatched");
                            context.AddFailure(failure);
                        });
                }
            }
            #endregion

            #region Reload Model
            // The order is loaded before validation, so the same object can be validated and
            // returned. The rules do not inspect it.
            var purchaseOrder = new SupplierPurchaseOrderSimple();
            // When the order is missing, Single gives no header and the list is empty, but the
            // validation below throws before either is used.
            purchaseOrder.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple>(x => x.AcSupPurchaseOrderMID == strAcSupPurchaseOrderMID);
            // Here the filter goes to the database as a predicate, and only the ItemNo sort runs
            // in memory.
            purchaseOrder.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple>(x => x.AcSupPurchaseOrderMID == strAcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList();
            #endregion

            #region Validate Model
            // A missing order and a matched order are both reported in one exception.
            result = validator.Validate(purchaseOrder);
            // Nothing has been changed yet when this throws, so a rejected cancel leaves the order
            // as it was.
            if (!result.IsValid)
                throw result.ToException();
            #endregion

            #region Save
            // The three commands below run one after another with no transaction opened in this
            // method. The catch adds a failure but issues no rollback.
            try
            {
                using (var cmd = base.Db.CreateCommand())
                {
                    // Voids the document's match records. It runs under the fixed "WEB API" user
                    // ID.
                    cmd.CommandText = @"pfAcDocumentMatchHVoidDocument";
                    // With StoredProcedure as the command type, the command text is just the
                    // procedure name, and the parameters are bound by name.
                    cmd.CommandType = CommandType.StoredProcedure;

                    var p1 = base.Db.CreateParam("DocumentNo", strAcSupPurchaseOrderMID);
                    var p2 = base.Db.CreateParam("DocumentType", "Purchase Order");
                    // The acting user is passed to the void procedure as the fixed "WEB API"
                    // value.
                    var p3 = base.Db.CreateParam("AcUserID", userID);

                    cmd.Parameters.Add(p1);
                    cmd.Parameters.Add(p2);
                    cmd.Parameters.Add(p3);

                    cmd.ExecNonQuery();
                }

                using (var cmd = base.Db.CreateCommand())
                {
                    // Cancels the warehouse export entries for the same document number and type.
                    cmd.CommandText = @"pfAcWMSBCSCancelVoidDocument";
                    // This procedure gets only number and type, with no user parameter.
                    cmd.CommandType = CommandType.StoredProcedure;

                    var p2 = base.Db.CreateParam("DocumentNo", strAcSupPurchaseOrderMID);
                    var p4 = base.Db.CreateParam("DocumentType", "Purchase Order");

                    cmd.Parameters.Add(p2);
                    cmd.Parameters.Add(p4);

                    cmd.ExecNonQuery();
                }

                // Both statements run as one batch. They stamp the header and all of its lines
                // with the same editor and the server's current time.
                var sql = new StringBuilder();
                // GETDATE() stamps the database server's time, whereas create uses the web
                // server's DateTime.Now.
                sql.AppendLine("UPDATE AcSupPurchaseOrderM SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID");
                sql.AppendLine("UPDATE AcSupPurchaseOrderD SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID");

                using (var cmd = base.Db.CreateCommand())
                {
                    cmd.CommandText = sql.ToString();
                    cmd.CommandType = System.Data.CommandType.Text;

                    var p1 = base.Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID);
                    var p2 = base.Db.CreateParam("EditBy", userID);

                    cmd.Parameters.Add(p1);
                    cmd.Parameters.Add(p2);

                    // A failure in this batch lands in the same catch as the procedures and is
                    // reported as a posting failure.
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Any failure among the three commands is reported as DocumentPosting and includes
                // the database message.
                validator.RuleFor(r => r)
                .Custom((r, context) =>
                {
                    var propertyChain = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var errorMessage = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}",
                        strAcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(propertyChain, errorMessage, strAcSupPurchaseOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                #region Validate Model
                // This rule always fails, so the cancel request ends in an exception even if an
                // earlier command had already run.
                result = validator.Validate(purchaseOrder);
                if (!result.IsValid)
                    throw result.ToException();
                #endregion
            }


            #endregion

            // The returned order is the one loaded before cancelling, so it does not show the edit
            // stamp.
            return new CancelSupplierPurchaseOrderSimpleResponse { SupplierPurchaseOrder = purchaseOrder };
        }

        // POST 
        [RequiredPermission("SupplierPurchaseOrder-Transaction.UPDATE")]
        public object Post(ReCreateSupplierPurchaseOrderSimple request)
        {
            #region Declaration
            //Declaration
            var docHeader = request.SupplierPurchaseOrder.DocumentHeader.ConvertTo<AcSupPurchaseOrderMSimple>();
            // As in create, the lines are built from this converted copy, while the request object
            // is what the validators receive.
            var docDetails = request.SupplierPurchaseOrder.DocumentDetails.ConvertTo<List<AcSupPurchaseOrderDSimple>>();

            AcSupPurchaseOrderM purchaseOrder = new AcSupPurchaseOrderM();
            List<AcSupPurchaseOrderD> purchaseOrderDetails = new List<AcSupPurchaseOrderD>();
            #endregion

            #region Perform Initial ModelState Validation and return early or throw
            // The same shape validator as create, so a re-create request must pass the same rules
            // as a new order.
            SupplierPurchaseOrderSimple_Add_Validator purchaseOrderSimple_Validator = new SupplierPurchaseOrderSimple_Add_Validator();
            var result = new ValidationResult();
            result = purchaseOrderSimple_Validator.Validate(request.SupplierPurchaseOrder);

            if (!result.IsValid)
                throw result.ToException();
            #endregion

            SupplierPurchaseOrderSimpleValidator validator = new SupplierPurchaseOrderSimpleValidator();

            #region Validate Primary Key - Document Number is Exists
            // Re-creating needs the order to exist already, which is the reverse of the create
            // check.
            using (var cmd = base.Db.CreateCommand())
            {
                // The same query as in create, but here a null result, meaning no existing order,
                // is what fails.
                cmd.CommandText = @"SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
                cmd.CommandType = System.Data.CommandType.Text;
                var param_OrderNo = base.Db.CreateParam("AcSupPurchaseOrderMID", docHeader.AcSupPurchaseOrderMID);
                cmd.Parameters.Add(param_OrderNo);

                var result_DocNo = cmd.ExecuteScalar();
                if (result_DocNo == null)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            var propertyChain = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var errorMessage = string.Format("Record not exists. SalesOrder Number: {0}", docHeader.AcSupPurchaseOrderMID);
                            // The code passed with the failure is "RecordExists", although the
                            // rule reports a missing record.
                            var failure = new ValidationFailure(propertyChain, errorMessage, docHeader.AcSupPurchaseOrderMID, "RecordExists");
                            context.AddFailure(failure);
                        });
                }
            }
            #endregion

            #region Validate Primary Key - Document Number is Matched
            // A matched order cannot be re-created. Any match header with a positive matched
            // quantity blocks it.
            using (var cmd = base.Db.CreateCommand())
            {
                // TOP 1 stops at the first matching header. Only null or not-null matters.
                cmd.CommandText = @"SELECT TOP 1 DocumentNo FROM AcSupPurchaseOrderMatchH WHERE TotalMatchQuantity > 0 AND DocumentType = @DocumentType AND DocumentNo = @DocumentNo";
                cmd.CommandType = System.Data.CommandType.Text;
                // The parameters are created with an explicit string type rather than having the
                // type inferred from the value.
                var p_DocNo = base.Db.CreateParam("DocumentNo", docHeader.AcSupPurchaseOrderMID, typeof(string));
                var p_DocType = base.Db.CreateParam("DocumentType", "Purchase Order", typeof(string));
                cmd.Parameters.Add(p_DocNo);
                cmd.Parameters.Add(p_DocType);

                var result_DocNo = cmd.ExecuteScalar();
                // When the order both exists and is matched, only this rule fails. When it is
                // missing, the existence rule above fails as well, if a match header still exists.
                if (result_DocNo != null)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            var propertyChain = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                            var errorMessage = string.Format("Record being matched. SalesOrder Number: {0}",
                                 docHeader.AcSupPurchaseOrderMID);
                            var failure = new ValidationFailure(propertyChain, errorMessage, docHeader.AcSupPurchaseOrderMID, "RecordMatched");
                            context.AddFailure(failure);
                        });
                }
            }
            #endregion

            #region Validate Location ID
            using (var cmd = base.Db.CreateCommand())
            {
                // The location and supplier checks are the same as in create. The company and
                // supplier lookups below depend on them.
                cmd.CommandText = @"SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
                cmd.CommandType = System.Data.CommandType.Text;
                var param_LocationID = base.Db.CreateParam("AcLocationID", docHeader.AcLocationID);
                cmd.Parameters.Add(param_LocationID);

                var cmdResult_LocationID = cmd.ExecuteScalar();
                if (cmdResult_LocationID == null)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            var propertyChain = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var errorMessage = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                            var failure = new ValidationFailure(propertyChain, errorMessage, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                }
            }
            #endregion

            #region Validate Supplier ID
            using (var cmd = base.Db.CreateCommand())
            {
                cmd.CommandText = @"SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
                cmd.CommandType = System.Data.CommandType.Text;
                var param_SupplierID = base.Db.CreateParam("AcSupplierID", docHeader.AcSupplierID);
                cmd.Parameters.Add(param_SupplierID);

                var cmdResult_SupplierID = cmd.ExecuteScalar();
                if (cmdResult_SupplierID == null)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            var propertyChain = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var errorMessage = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                            var failure = new ValidationFailure(propertyChain, errorMessage, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                }
            }
            #endregion

            #region Validate Optional ID
            var departmentID = docHeader.AcAccountDepartmentID;
            // Blank handling of the department is the same as in create.
            bool departmentIDIsNotEmpty = !string.IsNullOrWhiteSpace(departmentID);
            if (departmentIDIsNotEmpty)
            {
                // The department rules are added to the same validator as the existence and
                // matching rules, so one exception can list all of them.
                CheckDepartmentIDIsExist(request.SupplierPurchaseOrder, ref validator);
            }
            #endregion
            #region Validate Detail AccountNoItem is Exist - Default = false
            // The scan and the account check below work exactly as in create.
            bool accountNoItemIsExist = false;
            foreach (var item in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(item.AccountNoItem))
                {
                    accountNoItemIsExist = true;
                    break;
                }
            }
            if (accountNoItemIsExist)
            {
                CheckDetailAccountNoItemIsExist(request.SupplierPurchaseOrder, ref validator);
            }
            #endregion

            #region Validate Model
            // No delete has run yet. A rejected re-create therefore leaves the old order and its
            // matching as they were.
            result = validator.Validate(request.SupplierPurchaseOrder);
            if (!result.IsValid)
                throw result.ToException();
            #endregion

            #region Stock of Company Setting
            var param_Cm_AcLocationID = base.Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);
            // The company comes from the new location, which need not be the one on the old order.
            var AcCompanyID = base.Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", param_Cm_AcLocationID);

            var responseUserID = "WEB API";
            List<AcCompanySystemSetting> AcCompanySystemSetting = null;

            var param_Cs_AcCompanyID = base.Db.CreateParam("AcCompanyID", AcCompanyID, dbType: DbType.String);
            // The settings row is indexed at [0] as in create, so the company must have one.
            AcCompanySystemSetting = base.Db.SqlList<AcCompanySystemSetting>(@"SELECT AcCompanyID, AccountNoTradeCreditorControl, AccountNoPurchase, 
                                                                                    AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, 
                                                                                    AccountNoGSTInputControl, AcAccountDepartmentID, AcAccountJobID 
                                                                                    FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", param_Cs_AcCompanyID);
            List<AcSupplier> AcSupplier = null;
            var param_Sp_AcSupplierID = base.Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, dbType: DbType.String);
            // Term and currency are taken again from the supplier, so changes to the supplier
            // since the first save are picked up.
            AcSupplier = base.Db.SqlList<AcSupplier>(@"SELECT AcSupplierID, AcTermID, AcCurrencyID 
                                                                                    FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", param_Sp_AcSupplierID);
            #endregion

            #region Header
            purchaseOrder.AcAccountDepartmentID = AcCompanySystemSetting[0].AcAccountDepartmentID;
            purchaseOrder.AcAccountJobID = AcCompanySystemSetting[0].AcAccountJobID;
            purchaseOrder.AcCompanyID = AcCompanyID;
            purchaseOrder.AccountNoDiscount = AcCompanySystemSetting[0].AccountNoPurchaseDiscount;
            purchaseOrder.AccountNoTax = AcCompanySystemSetting[0].AccountNoPurchaseTax;
            purchaseOrder.AccountNoTrade = AcCompanySystemSetting[0].AccountNoTradeCreditorControl;
            purchaseOrder.AcCurrencyID = AcSupplier[0].AcCurrencyID;
            purchaseOrder.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
            purchaseOrder.AcLocationID = docHeader.AcLocationID;
            // The purchase group is reset to "SYSTEM" here as well.
            purchaseOrder.AcPurchaseGroupMID = "SYSTEM";
            purchaseOrder.AcSupplierID = docHeader.AcSupplierID;
            purchaseOrder.AcTermID = AcSupplier[0].AcTermID;
            purchaseOrder.CreateBy = responseUserID;
            // Create user and date are overwritten with the re-create values. The old header's
            // create stamp is not carried over.
            purchaseOrder.CreateDate = DateTime.Now;
            purchaseOrder.CurrencyRate = 1;
            purchaseOrder.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            purchaseOrder.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            purchaseOrder.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            purchaseOrder.DocumentNetAmount = purchaseOrder.DocumentItemTotalPrice;
            purchaseOrder.DocumentCentBalance = docHeader.DocumentCentBalance;
            // The final amount is computed from the lines and cent balance, as in create.
            purchaseOrder.DocumentFinalAmount = purchaseOrder.DocumentNetAmount + purchaseOrder.DocumentCentBalance;
            purchaseOrder.DocumentDate = docHeader.DocumentDate.Date;
            purchaseOrder.DeliveryDate = docHeader.DeliveryDate.Date;

            purchaseOrder.DocumentDiscountAmount = 0;
            purchaseOrder.DocumentDiscountType = "";
            purchaseOrder.DocumentItemDiscountAmountWithGST = purchaseOrder.DocumentItemDiscountTotal;
            purchaseOrder.DocumentItemDiscountAmountWithoutGST = purchaseOrder.DocumentItemDiscountTotal;
            purchaseOrder.DocumentItemGrossTotalWithGST = purchaseOrder.DocumentItemGrossTotal;
            purchaseOrder.DocumentItemGrossTotalWithoutGST = purchaseOrder.DocumentItemGrossTotal;
            purchaseOrder.DocumentItemGSTAmount = 0;
            purchaseOrder.DocumentItemLocalGSTAmount = 0;
            purchaseOrder.DocumentItemTotalPriceWithGST = purchaseOrder.DocumentItemTotalPrice;
            purchaseOrder.DocumentItemTotalPriceWithoutGST = purchaseOrder.DocumentItemTotalPrice;
            purchaseOrder.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            purchaseOrder.DocumentLocalDiscountAmount = 0;
            // Here the local final amount is taken from the request's DocumentFinalAmount and not
            // from the computed final amount just above.
            purchaseOrder.DocumentLocalFinalAmount = docHeader.DocumentFinalAmount;
            purchaseOrder.DocumentLocalItemDiscountTotalWithGST = purchaseOrder.DocumentItemDiscountTotal;
            purchaseOrder.DocumentLocalItemDiscountTotalWithoutGST = purchaseOrder.DocumentItemDiscountTotal;
            purchaseOrder.DocumentLocalItemGrossTotal = purchaseOrder.DocumentItemGrossTotal;
            purchaseOrder.DocumentLocalItemGrossTotalWithGST = purchaseOrder.DocumentItemGrossTotal;
            purchaseOrder.DocumentLocalItemGrossTotalWithoutGST = purchaseOrder.DocumentItemGrossTotal;
            purchaseOrder.DocumentLocalItemTotalPrice = purchaseOrder.DocumentItemTotalPrice;
            purchaseOrder.DocumentLocalNetAmount = purchaseOrder.DocumentNetAmount;
            purchaseOrder.DocumentNote = "";
            purchaseOrder.DocumentRemark = docHeader.DocumentRemark;
            purchaseOrder.EditBy = responseUserID;
            purchaseOrder.EditDate = DateTime.Now;
            purchaseOrder.ExtraRemark1 = docHeader.ExtraRemark1;
            purchaseOrder.ExtraRemark2 = docHeader.ExtraRemark2;
            purchaseOrder.ExtraRemark3 = docHeader.ExtraRemark3;
            purchaseOrder.ExtraRemark4 = docHeader.ExtraRemark4;
            purchaseOrder.IsCancel = "N";
            purchaseOrder.IsEnableGST = "N";
            purchaseOrder.IsEnableSLT = "N";
            purchaseOrder.IsEnableSVT = "N";
            purchaseOrder.RefDocumentNo = docHeader.RefDocumentNo;
            purchaseOrder.ShipToAddress1 = docHeader.ShipToAddress1;
            purchaseOrder.ShipToAddress2 = docHeader.ShipToAddress2;
            purchaseOrder.ShipToAddress3 = docHeader.ShipToAddress3;
            purchaseOrder.ShipToAddress4 = docHeader.ShipToAddress4;
            purchaseOrder.ShipToAttention = docHeader.ShipToAttention;
            purchaseOrder.ShipToContact1 = docHeader.ShipToContact1;
            purchaseOrder.ShipToContact2 = docHeader.ShipToContact2;
            purchaseOrder.ShipToFax = docHeader.ShipToFax;
            purchaseOrder.ShipToPhone1 = docHeader.ShipToPhone1;
            purchaseOrder.ShipToPhone2 = docHeader.ShipToPhone2;
            purchaseOrder.ShipToShipVia = docHeader.ShipToShipVia;
            purchaseOrder.SSTExemptionCertNumber = "";
            purchaseOrder.Stamp = 0;
            // As in create, a non-blank header department replaces the company default.
            if (departmentIDIsNotEmpty)
            {
                purchaseOrder.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
            }

            #endregion

            #region Detail
            // The line-building loop is the same as in create, including the per-row validation
            // and the account layering.
            foreach (var detRow in docDetails)
            {

                List<Acvw_AcStockCompany> Acvw_AcStockCompany = new List<Acvw_AcStockCompany>();
                // As in create, both IDs must be exactly empty strings for a line to skip the
                // stock lookup.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    var acvw_AcStockCompany = new Acvw_AcStockCompany();
                    Acvw_AcStockCompany.Add(acvw_AcStockCompany);
                }
                else
                {
                    var param_St_AcStockID = base.Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                    var param_St_AcStockUOMID = base.Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);
                    Acvw_AcStockCompany = base.Db.SqlList<Acvw_AcStockCompany>(@"SELECT AcStockID, AcStockUOMID, StockBarcode, 
                                                                                      AccountNoPurchase, AccountNoPurchaseReturn
                                                                                      FROM Acvw_AcStockCompany
                                                                                      WHERE AcCompanyID = @AcCompanyID 
                                                                                      AND AcStockID = @AcStockID
                                                                                      AND AcStockUOMID = @AcStockUOMID"
                                                                                      , param_Cs_AcCompanyID, param_St_AcStockID, param_St_AcStockUOMID);

                }
                // An unknown stock item throws before any delete, so the old order survives.
                if (Acvw_AcStockCompany.Count == 0)
                {
                    validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propertyChain = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMessage = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ValidationFailure(propertyChain, errorMessage, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
                #region Validate Model
                // This re-runs every rule, including the existence and matching rules, which have
                // already passed.
                result = validator.Validate(request.SupplierPurchaseOrder);
                if (!result.IsValid)
                    throw result.ToException();
                #endregion

                #region Stock Detail
                var purchaseOrderD = new AcSupPurchaseOrderD();

                // Lines get new GUID keys, so old line keys are not reused after the delete.
                purchaseOrderD.AcSupPurchaseOrderDID = Guid.NewGuid().ToString();
                purchaseOrderD.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
                purchaseOrderD.ItemNo = detRow.ItemNo;
                purchaseOrderD.ItemDisplaySeq = detRow.ItemNo;
                purchaseOrderD.AcCompanyID = AcCompanyID;
                purchaseOrderD.AcStockID = detRow.AcStockID;
                purchaseOrderD.AcStockUOMID = detRow.AcStockUOMID;
                purchaseOrderD.ItemUnitPrice = detRow.ItemUnitPrice;
                purchaseOrderD.ItemQuantity = detRow.ItemQuantity;
                purchaseOrderD.ItemGrossTotal = detRow.ItemGrossTotal;
                purchaseOrderD.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                purchaseOrderD.ItemDiscountAmount = detRow.ItemDiscountAmount;
                purchaseOrderD.ItemTotalPrice = detRow.ItemTotalPrice;
                purchaseOrderD.AcLocationID = docHeader.AcLocationID;
                purchaseOrderD.ItemCurrencyRate = 1;
                purchaseOrderD.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                purchaseOrderD.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                purchaseOrderD.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                purchaseOrderD.ItemRemark1 = detRow.ItemRemark1;
                purchaseOrderD.ItemRemark2 = "";
                purchaseOrderD.MatchIsActive = "N";
                purchaseOrderD.MatchType = "";
                purchaseOrderD.MatchDocumentNo = "";
                purchaseOrderD.MatchItemNo = 0;
                purchaseOrderD.CreateBy = responseUserID;
                purchaseOrderD.CreateDate = DateTime.Now;
                purchaseOrderD.EditBy = responseUserID;
                purchaseOrderD.EditDate = DateTime.Now;
                purchaseOrderD.Stamp = 0;
                purchaseOrderD.AcTaxID = "";
                purchaseOrderD.ItemIsGSTInclusive = "Y";
                purchaseOrderD.ItemIsCapitalGoods = "N";
                purchaseOrderD.ItemGSTPercent = 0;
                purchaseOrderD.ItemUnitPriceInput = detRow.ItemUnitPrice;
                purchaseOrderD.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                purchaseOrderD.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                purchaseOrderD.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                purchaseOrderD.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                purchaseOrderD.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                purchaseOrderD.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                purchaseOrderD.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                purchaseOrderD.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                purchaseOrderD.ItemGSTAmount = 0;
                purchaseOrderD.ItemLocalGSTAmount = 0;
                purchaseOrderD.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                purchaseOrderD.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                purchaseOrderD.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                purchaseOrderD.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                purchaseOrderD.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                purchaseOrderD.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;
                purchaseOrderD.ItemTaxInput = (detRow.ItemTaxInput ?? "").Trim();

                // Negative quantities take the return account and all other quantities the
                // purchase account, exactly as in create.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(Acvw_AcStockCompany[0].AccountNoPurchaseReturn))
                    {
                        purchaseOrderD.AccountNoItem = Acvw_AcStockCompany[0].AccountNoPurchaseReturn;
                    }
                    else
                    {
                        purchaseOrderD.AccountNoItem = AcCompanySystemSetting[0].AccountNoPurchaseReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(Acvw_AcStockCompany[0].AccountNoPurchase))
                    {
                        purchaseOrderD.AccountNoItem = Acvw_AcStockCompany[0].AccountNoPurchase;
                    }
                    else
                    {
                        purchaseOrderD.AccountNoItem = AcCompanySystemSetting[0].AccountNoPurchase;
                    }
                }

                // The caller's account wins over the stock and company account only when the row
                // itself supplies one.
                if (accountNoItemIsExist == true)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                    {
                        purchaseOrderD.AccountNoItem = detRow.AccountNoItem;
                    }
                }

                purchaseOrderD.AccountNoGST = AcCompanySystemSetting[0].AccountNoGSTInputControl;
                purchaseOrderD.AcAccountDepartmentID = AcCompanySystemSetting[0].AcAccountDepartmentID;
                if (departmentIDIsNotEmpty)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                    {
                        purchaseOrderD.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                    }
                }
                purchaseOrderD.AcAccountJobID = AcCompanySystemSetting[0].AcAccountJobID;
                purchaseOrderD.AcTariffID = "";
                // Placeholder lines keep a null barcode here too.
                purchaseOrderD.StockBarcode = Acvw_AcStockCompany[0].StockBarcode;
                purchaseOrderD.ItemRemark3 = "";

                // The lines are held in memory until the old order has been deleted.
                purchaseOrderDetails.Add(purchaseOrderD);
                #endregion
            }
            #endregion

            #region Save and Post
            // The old order is removed before the new one is saved. A failure here is reported as
            // DocumentPosting, and nothing new is written.
            var dbtran = Db.OpenTransaction();
            try
            {
                var sql = new StringBuilder();
                // In T-SQL, the COMMIT TRAN in this batch closes only its own nesting level while
                // an outer transaction is open. The deletes become permanent when that outer
                // transaction commits.
                sql.AppendLine("BEGIN TRAN");

                // Deleting Posted Document
                sql.AppendLine("EXEC dbo.pfPostSupPurchaseOrderMatchingDelete @DocumentNumber ");
                // Posted matching is removed while the old rows still exist. Files and lines are
                // then deleted ahead of the header row.
                sql.AppendLine("DELETE AcSupPurchaseOrderFile WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                sql.AppendLine("DELETE AcSupPurchaseOrderD WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                sql.AppendLine("DELETE AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                sql.AppendLine("COMMIT TRAN");

                using (var cmd = base.Db.CreateCommand())
                {
                    cmd.CommandText = sql.ToString();
                    cmd.CommandType = System.Data.CommandType.Text;

                    // The one DocumentNumber parameter feeds the procedure and all three deletes.
                    var p1 = base.Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID);
                    cmd.Parameters.Add(p1);

                    // The whole batch runs as one command, so the procedure and the deletes either
                    // all run or stop at the first error.
                    cmd.ExecNonQuery();
                }
            }
            catch (Exception ex)
            {
                // After rollback a DocumentPosting failure is added and thrown, so the save below
                // is never reached.
                dbtran.Rollback();
                validator.RuleFor(r => r)
                .Custom((r, context) =>
                {
                    var propertyChain = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var errorMessage = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}",
                        docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(propertyChain, errorMessage, docHeader.AcSupPurchaseOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                #region Validate Model
                // This always throws, because the rule just added fails whenever Validate runs.
                result = validator.Validate(request.SupplierPurchaseOrder);
                if (!result.IsValid)
                    throw result.ToException();
                #endregion
            }

            // The rebuilt header and lines are saved under the same number in the transaction of the
            // delete above, so a failed save rolls the delete back too.
            Db.SetCommandTimeout(600);
            // The transaction opened before the delete is reused here, and this using disposes it
            // when the save ends.
            using (dbtran)
            {
                try
                {
                    // The old header was deleted above, so Save writes this header as a new row.
                    Db.Save(purchaseOrder, references: false);

                    foreach (var item in purchaseOrderDetails)
                    {
                        Db.Save(item, references: false);
                    }

                    // The commit makes the delete and the new rows permanent together.
                    dbtran.Commit();
                }
                catch (Exception ex)
                {
                    // The rollback also undoes the delete, so a failed save leaves the old order
                    // in place.
                    dbtran.Rollback();

                    validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propertyChain = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        var errorMessage = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}",
                            docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                        var failure = new ValidationFailure(propertyChain, errorMessage, docHeader.AcSupPurchaseOrderMID, "DocumentSaving");
                        context.AddFailure(failure);
                    });

                    #region Validate Model
                    // As in create, this always throws once the save has failed.
                    result = validator.Validate(request.SupplierPurchaseOrder);
                    if (!result.IsValid)
                        throw result.ToException();
                    #endregion
                }
            }

            // strPostingSteps is updated before each step, so a failure message names the step
            // that was running.
            string strPostingSteps = "";
            try
            {
                // The label is set before the first procedure, so a failure there is reported as
                // "Posting Document".
                strPostingSteps = "Posting Document";

                using (var cmd = base.Db.CreateCommand())
                {
                    cmd.CommandText = @"EXEC dbo.pfPostSupPurchaseOrderMatching @DocumentNumber";
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.Parameters.Add(base.Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID));

                    cmd.ExecNonQuery();
                }

                // After matching is posted again, the document's warehouse export entries are
                // removed.
                using (var cmd = base.Db.CreateCommand())
                {
                    // The label changes only once matching has succeeded, so a failure in the
                    // export removal is reported as "Posting WMS Export".
                    strPostingSteps = "Posting WMS Export";
                    // The arguments are passed in the order type, then number, which is the
                    // reverse of the cancel procedure's parameter order.
                    cmd.CommandText = @"EXEC dbo.pfAcWMSBCSExportRemove @DocumentType, @DocumentNo";
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.Parameters.Add(base.Db.CreateParam("DocumentType", "Purchase Order"));
                    cmd.Parameters.Add(base.Db.CreateParam("DocumentNo", docHeader.AcSupPurchaseOrderMID));

                    cmd.ExecNonQuery();
                }
            }
            catch (Exception ex)
            {
                // A posting failure leaves the re-created order saved, and the message shows which
                // step stopped.
                validator.RuleFor(r => r)
                   .Custom((r, context) =>
                   {
                       var propertyChain = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                       var errorMessage = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}",
                           strPostingSteps, docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                       var failure = new ValidationFailure(propertyChain, errorMessage, docHeader.AcSupPurchaseOrderMID, "DocumentPosting");
                       context.AddFailure(failure);
                   });

                #region Validate Model
                // This always throws after a posting failure. The read-back below runs only when
                // both steps succeed.
                result = validator.Validate(request.SupplierPurchaseOrder);
                if (!result.IsValid)
                    throw result.ToException();
                #endregion
            }
            #endregion

            // The result is read back after posting and returned in the create response type.
            var response = new SupplierPurchaseOrderSimple();
            // The header is read back after posting, as in create.
            response.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple>(x => x.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID);
            response.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple>().Where(o => o.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList();
            // Filtering and sorting the lines happen in memory, as in the create read-back.
            return new CreateSupplierPurchaseOrderSimpleResponse { SupplierPurchaseOrder = response };
        }

        /// <summary>
        /// Adds a failure for a non-blank header department that is not in AcAccountDepartment. It
        /// also looks up the department of every detail row that names one; a blank row keeps
        /// the company default.
        /// </summary>
        private void CheckDepartmentIDIsExist(SupplierPurchaseOrderSimple purchaseOrderSimple, ref SupplierPurchaseOrderSimpleValidator validator)
        {
            // These are the request's DTO parts, not the converted copies used for building.
            var docHeader = purchaseOrderSimple.DocumentHeader;
            var docDetails = purchaseOrderSimple.DocumentDetails;

            var departmentID = docHeader.AcAccountDepartmentID;
            // The blank test is repeated here. The callers make the same test first, so the header
            // is always non-blank when this runs.
            if (!string.IsNullOrWhiteSpace(departmentID))
            {
                // A null result adds a failure. Any non-null value counts as found.
                var departmentIDIsExist = DatabaseIsExist_AcAccountDepartmentID(departmentID);
                if (departmentIDIsExist == null)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            var propertyChain = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var errorMessage = string.Format("AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0}", docHeader.AcAccountDepartmentID);
                            var failure = new ValidationFailure(propertyChain, errorMessage, docHeader.AcAccountDepartmentID, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                }
            }

            // Rows whose department is blank keep the company default and are not looked up.
            foreach (var detRow in docDetails)
            {
                // Copied into a local so the lambda below keeps this row's ItemNo when it runs
                // later.
                var itemNo = detRow.ItemNo;
                departmentID = detRow.AcAccountDepartmentID;
                // Blank rows are skipped, so only rows that name a department cost a query.
                if (string.IsNullOrWhiteSpace(departmentID)) continue;
                // Each row gets its own query. Two rows naming the same unknown department add two
                // failures.
                var departmentIDIsExist = DatabaseIsExist_AcAccountDepartmentID(departmentID);
                if (departmentIDIsExist == null)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            var propertyChain = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var errorMessage = string.Format("Detail's AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0} ItemNo: {1}", docHeader.AcAccountDepartmentID, itemNo.ToString());
                            // The attempted value is the header department, not the row's.
                            var failure = new ValidationFailure(propertyChain, errorMessage, docHeader.AcAccountDepartmentID, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                }
            }
        }
        /// <summary>
        /// The company is looked up again from the header location. Each non-blank AccountNoItem must
        /// exist in AcAccountChart for that company, and each missing account adds its own failure,
        /// naming the account and ItemNo.
        /// </summary>
        private void CheckDetailAccountNoItemIsExist(SupplierPurchaseOrderSimple purchaseOrderSimple, ref SupplierPurchaseOrderSimpleValidator validator)
        {
            var docDetails = purchaseOrderSimple.DocumentDetails;
            // The company is resolved here from the request's location. A missing location is also
            // reported by its own rule.
            var param_Cm_AcLocationID = base.Db.CreateParam("AcLocationID", purchaseOrderSimple.DocumentHeader.AcLocationID, dbType: DbType.String);
            var AcCompanyID = base.Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", param_Cm_AcLocationID);
            foreach (var detRow in docDetails)
            {
                var itemNo = detRow.ItemNo;
                var detailAccountNoItem = detRow.AccountNoItem;
                // Blank rows need no check, because they keep the stock or company account.
                if (string.IsNullOrWhiteSpace(detailAccountNoItem)) continue;
                var AcCompanyIDFill = AcCompanyID;
                // Each non-blank account is checked in its own query against the resolved company.
                var detailAccountNoItemIsExist = DatabaseIsExist_DetailAccountNoItem(detailAccountNoItem, AcCompanyIDFill);
                if (detailAccountNoItemIsExist == null)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            var propertyChain = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var errorMessage = string.Format("Detail's AccountNoItem not exists. AccountNoItem ID: {0} ItemNo: {1}", detailAccountNoItem, itemNo.ToString());
                            // The attempted value is the row's account number, so each failure
                            // names the account that was not found.
                            var failure = new ValidationFailure(propertyChain, errorMessage, detailAccountNoItem, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                }
            }
        }
        /// <summary>
        /// Returns null when no department row matches, or a non-null value when it exists.
        /// </summary>
        private object DatabaseIsExist_AcAccountDepartmentID(string departmentID)
        {
            // The command is disposed when the query returns, whatever the result.
            using (var cmd = base.Db.CreateCommand())
            {
                // Departments are checked without a company filter, so any department row with
                // that ID counts.
                cmd.CommandText = @"SELECT 1 As Record FROM AcAccountDepartment WHERE AcAccountDepartmentID = @AcAccountDepartmentID";
                cmd.CommandType = System.Data.CommandType.Text;
                var param_OrderNo = base.Db.CreateParam("AcAccountDepartmentID", departmentID);
                cmd.Parameters.Add(param_OrderNo);

                // Returns 1 when found and null when not found. Callers only test for null.
                var result_DocNo = cmd.ExecuteScalar();
                return result_DocNo;
            }
        }

        /// <summary>
        /// Returns null unless the account exists in the chart for the given company. The same
        /// account number under another company does not count.
        /// </summary>
        private object DatabaseIsExist_DetailAccountNoItem(string AccountNoItem, string AcCompanyID)
        {
            using (var cmd = base.Db.CreateCommand())
            {
                // Account and company must both match. The same account number under another
                // company returns null.
                cmd.CommandText = @"SELECT 1 As Record FROM AcAccountChart WHERE AccountNo = @AccountNo AND AcCompanyID = @AcCompanyID";
                cmd.CommandType = System.Data.CommandType.Text;
                var param_OrderNo = base.Db.CreateParam("AccountNo", AccountNoItem);
                var param_CompanyID = base.Db.CreateParam("AcCompanyID", AcCompanyID);
                cmd.Parameters.Add(param_OrderNo);
                cmd.Parameters.Add(param_CompanyID);

                var result_DocNo = cmd.ExecuteScalar();
                // The raw scalar is returned, and the caller treats any non-null value as found.
                return result_DocNo;
            }
        }
    }
}
