using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ServiceStack;
using ServiceStack.FluentValidation.Results;
using ServiceStack.Logging;
using ServiceStack.OrmLite; 
using System.Data;
using System.Text;
using System.Security.Cryptography;
using ServiceStack.Host;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using Microsoft.VisualBasic;
using System.Data.Common;
using Microsoft.Win32;
using SmartAccLibrary;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack routes each Post overload by its request DTO type. Every action needs an
    /// authenticated session, and each method also carries its own permission attribute. Db is the
    /// Service base's per-request OrmLite connection, and the helper methods at the end use it too,
    /// so every lookup, save and procedure call in one request goes over the same connection.
    /// </summary>
    [Authenticate]
    public class SupplierPurchaseOrdersSimple_Currency_Service : ServiceStack.Service
    {
        // Set the page size 
        const int PageCount = 20;

        /// <summary>
        /// Creates a new purchase order whose number is supplied by the caller and must not exist
        /// yet. Steps run in this order: the add validator, the existence lookups that queue
        /// failures, one Validate, the header build, the line build with a Validate per line, the
        /// save of header and lines in one transaction, the matching procedure, and the read-back.
        /// Any failure throws an exception that carries every failure queued so far, so no later
        /// step runs.
        /// </summary>
        [RequiredPermission("SupplierPurchaseOrder-Transaction.ADD")]
        public object Post(CreateSupplierPurchaseOrderSimple_Currency request)
        {
            // ConvertTo maps the request DTOs onto the simple currency types by property name.
            // docHeader and docDetails feed every lookup and total below, while the validators are
            // still given the original request object.
            var docHeader = request.SupplierPurchaseOrder.DocumentHeader.ConvertTo<AcSupPurchaseOrderMSimple_Currency>();
            var docDetails = request.SupplierPurchaseOrder.DocumentDetails.ConvertTo<List<AcSupPurchaseOrderDSimple_Currency>>();

            // These full table rows are what get saved. The header is filled after validation, and
            // one detail row is appended for each request line in the loop.
            var acSupPurchaseOrderM = new AcSupPurchaseOrderM();
            var acSupPurchaseOrderDList = new List<AcSupPurchaseOrderD>();

            // The add validator runs before any database query. When it fails, the method throws
            // at once, so no lookup ever sees input it rejected.
            SupplierPurchaseOrderSimple_Currency_Add_Validator addValidator_Currency = new SupplierPurchaseOrderSimple_Currency_Add_Validator();
            ValidationResult validationResult = new ValidationResult();

            // General Validator
            validationResult = addValidator_Currency.Validate(request.SupplierPurchaseOrder);
            // ToException turns the failures into an exception that ends the request, so nothing
            // below runs for a rejected document.
            if (!validationResult.IsValid)
                throw validationResult.ToException();

            // Technical Validator
            SupplierPurchaseOrderSimple_Currency_Validator validator_Currency = new SupplierPurchaseOrderSimple_Currency_Validator();

            // Table AcSupPurchaseOrderM Header
            // Check record already exists
            var sqlSupPurchaseOrderM = Db.CreateCommand();
            // Selects the constant 1 when the number is already taken. ExecuteScalar returns null
            // when no row matches, and every existence test in this class relies on that null.
            sqlSupPurchaseOrderM.CommandText = @"SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
            sqlSupPurchaseOrderM.CommandType = CommandType.Text;
            var parAcSupPurchaseOrderMID = Db.CreateParam("AcSupPurchaseOrderMID", docHeader.AcSupPurchaseOrderMID, typeof(String));
            sqlSupPurchaseOrderM.Parameters.Add(parAcSupPurchaseOrderMID);

            var resultSupPurchaseOrderM = sqlSupPurchaseOrderM.ExecuteScalar();

            // Check if record is exists
            if (resultSupPurchaseOrderM != null)
            {
                // The failure is registered as a rule instead of being thrown, so the later
                // lookups still run and one response can list every problem. RuleFor(r =>
                // r).Custom adds a rule that fails every time Validate runs. The closure captures
                // docHeader, so the message shows the number. Rules stay on the validator, so each
                // later Validate call reports this failure again.
                validator_Currency.RuleFor(r => r).Custom((r, context) =>
               {
                   // The property name is the parent property chain plus IsExists. The location,
                   // supplier and stock failures use the same name, so they can only be told apart
                   // by their message and error code.
                   var path = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                   var error = $"Record already exists. Purchase Order Number: {docHeader.AcSupPurchaseOrderMID}";
                   var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(path, error, docHeader.AcSupPurchaseOrderMID, "RecordExists");
                   context.AddFailure(failure);
               });
            }

            // Check Company ID exists
            var sqlAcLocation = Db.CreateCommand();
            // The location must exist because its company ID scopes the settings and stock lookups
            // below. A missing location is queued as a failure rather than thrown here.
            sqlAcLocation.CommandText = @"SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            sqlAcLocation.CommandType = CommandType.Text;
            var parAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(String));
            sqlAcLocation.Parameters.Add(parAcLocationID);

            var resultAcLocation = sqlAcLocation.ExecuteScalar();

            // Check if record is exists
            if (resultAcLocation == null)
            {
                validator_Currency.RuleFor(r => r).Custom((r, context) =>
                {
                    var path = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var error = $"Location not exists. Location ID: {docHeader.AcLocationID}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(path, error, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            // Check AcSupplierID
            var sqlAcSupplier = Db.CreateCommand();
            // The supplier must exist. Its AcTermID is copied to the header later, and that read
            // takes the first returned row, which only happens after this check has passed.
            sqlAcSupplier.CommandText = @"SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            sqlAcSupplier.CommandType = CommandType.Text;
            var parAcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(String));
            sqlAcSupplier.Parameters.Add(parAcSupplierID);

            var resultAcSupplier = sqlAcSupplier.ExecuteScalar();

            // Check if record is exists
            if (resultAcSupplier == null)
            {
                validator_Currency.RuleFor(r => r).Custom((r, context) =>
                {
                    var path = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var error = $"Supplier not exists. Supplier ID: {docHeader.AcSupplierID}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(path, error, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            // Check if record is Department ID exists
            var isCheckDepartmentIDExist = !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID);
            // A blank header department skips every department check, the line departments
            // included. The same flag later decides whether line departments may replace the
            // company default.
            if (isCheckDepartmentIDExist)
            {
                CheckDepartmentIDIsExist(request.SupplierPurchaseOrder, ref validator_Currency);
            }

            var isCheckAccountNoItemExist = false;
            // Sets the flag as soon as one line has a non-blank AccountNoItem, and only then does
            // the chart-of-accounts check run. For example, lines with accounts blank, blank and
            // 5000 set the flag on the third line and leave the loop.
            foreach (var detRow in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    isCheckAccountNoItemExist = true;
                    break;
                }
            }

            if (isCheckAccountNoItemExist)
            {
                CheckDetailAccountNoItemIsExist(request.SupplierPurchaseOrder, ref validator_Currency);
            }

            // This is the single checkpoint for all header and account lookups. If any queued rule
            // fails, the exception lists all of them, and no write has happened yet.
            validationResult = validator_Currency.Validate(request.SupplierPurchaseOrder);
            if (!validationResult.IsValid)
                throw validationResult.ToException();


            // Set header detail value & check account setting
            var parAcLocationIDForCompany = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
            // Resolves the owning company from the location. Because the location was proven to
            // exist, this returns that row's AcCompanyID, which scopes both the settings query and
            // the per-line stock query.
            var strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", parAcLocationIDForCompany);
            // This fixed user name is stamped into CreateBy and EditBy on the header and on every
            // line.
            var strUser = "WEB API";
            List<AcCompanySystemSetting> acCompanySystemSettingList = null;
            var parAcCompanyID = Db.CreateParam("AcCompanyID", strAcCompanyID, null, DbType.String);
            // Loads the company defaults: trade creditor, purchase, purchase-return, tax, discount
            // and GST input accounts, plus department and job. Only the first row is read below,
            // so the company must have at least one settings row.
            acCompanySystemSettingList = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeCreditorControl, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTInputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", parAcCompanyID);

            List<AcSupplier> AcSupplierList = null;
            var parAcSupplierIDForTerm = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, null, DbType.String);
            // Only AcTermID is taken from this row, and it becomes the header's term. The supplier
            // was verified above, so the first row exists.
            AcSupplierList = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", parAcSupplierIDForTerm);

            // The department starts as the company default. It is replaced by the request's header
            // department further down when one was given.
            acSupPurchaseOrderM.AcAccountDepartmentID = acCompanySystemSettingList[0].AcAccountDepartmentID;
            acSupPurchaseOrderM.AcAccountJobID = acCompanySystemSettingList[0].AcAccountJobID;
            acSupPurchaseOrderM.AcCompanyID = strAcCompanyID;
            acSupPurchaseOrderM.AccountNoDiscount = acCompanySystemSettingList[0].AccountNoPurchaseDiscount;
            acSupPurchaseOrderM.AccountNoTax = acCompanySystemSettingList[0].AccountNoPurchaseTax;
            acSupPurchaseOrderM.AccountNoTrade = acCompanySystemSettingList[0].AccountNoTradeCreditorControl;
            acSupPurchaseOrderM.AcCurrencyID = docHeader.AcCurrencyID;
            acSupPurchaseOrderM.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
            acSupPurchaseOrderM.AcLocationID = docHeader.AcLocationID;
            acSupPurchaseOrderM.AcSupplierID = docHeader.AcSupplierID;
            acSupPurchaseOrderM.AcTermID = AcSupplierList[0].AcTermID;
            acSupPurchaseOrderM.CreateBy = strUser;
            acSupPurchaseOrderM.CreateDate = DateTime.Now;
            acSupPurchaseOrderM.CurrencyRate = docHeader.CurrencyRate;
            // Header totals are sums over the request lines in document currency. For example,
            // lines with ItemTotalPrice 33.33 and 66.68 give DocumentItemTotalPrice 100.01. That
            // figure also becomes DocumentNetAmount because no document-level discount is applied.
            acSupPurchaseOrderM.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            acSupPurchaseOrderM.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            acSupPurchaseOrderM.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            acSupPurchaseOrderM.DocumentNetAmount = acSupPurchaseOrderM.DocumentItemTotalPrice;
            acSupPurchaseOrderM.DocumentCentBalance = docHeader.DocumentCentBalance;
            // The final amount is the net plus the caller's cent balance. In the example above, a
            // cent balance of -0.01 turns a net of 100.01 into a final amount of 100.00.
            acSupPurchaseOrderM.DocumentFinalAmount = acSupPurchaseOrderM.DocumentNetAmount + acSupPurchaseOrderM.DocumentCentBalance;
            // Only the date part is kept for both dates, so any time of day in the request is
            // dropped.
            acSupPurchaseOrderM.DocumentDate = docHeader.DocumentDate.Date;
            acSupPurchaseOrderM.DeliveryDate = docHeader.DeliveryDate.Date;
            // The document-level discount is fixed at zero with an empty type, so discounts come
            // only from the line amounts summed above.
            acSupPurchaseOrderM.DocumentDiscountAmount = 0;
            acSupPurchaseOrderM.DocumentDiscountType = "";
            // GST is off on this document (IsEnableGST is N). Each WithGST and WithoutGST pair
            // therefore carries the same plain total, and the GST amounts are zero.
            acSupPurchaseOrderM.DocumentItemDiscountAmountWithGST = acSupPurchaseOrderM.DocumentItemDiscountTotal;
            acSupPurchaseOrderM.DocumentItemDiscountAmountWithoutGST = acSupPurchaseOrderM.DocumentItemDiscountTotal;
            acSupPurchaseOrderM.DocumentItemGrossTotalWithGST = acSupPurchaseOrderM.DocumentItemGrossTotal;
            acSupPurchaseOrderM.DocumentItemGrossTotalWithoutGST = acSupPurchaseOrderM.DocumentItemGrossTotal;
            acSupPurchaseOrderM.DocumentItemGSTAmount = 0;
            acSupPurchaseOrderM.DocumentItemLocalGSTAmount = 0;
            acSupPurchaseOrderM.DocumentItemTotalPriceWithGST = acSupPurchaseOrderM.DocumentItemTotalPrice;
            acSupPurchaseOrderM.DocumentItemTotalPriceWithoutGST = acSupPurchaseOrderM.DocumentItemTotalPrice;
            // Local-currency totals are summed from the caller's per-line local amounts. They are
            // not recomputed from CurrencyRate here, so the lines must arrive already converted.
            acSupPurchaseOrderM.DocumentLocalItemDiscountTotalWithGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            acSupPurchaseOrderM.DocumentLocalItemDiscountTotalWithoutGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            acSupPurchaseOrderM.DocumentLocalItemGrossTotal = docDetails.Sum(item => item.ItemLocalGrossTotal);
            acSupPurchaseOrderM.DocumentLocalItemGrossTotalWithGST = acSupPurchaseOrderM.DocumentLocalItemGrossTotal;
            acSupPurchaseOrderM.DocumentLocalItemGrossTotalWithoutGST = acSupPurchaseOrderM.DocumentLocalItemGrossTotal;
            acSupPurchaseOrderM.DocumentLocalItemTotalPrice = docDetails.Sum(item => item.ItemLocalTotalPrice);
            acSupPurchaseOrderM.DocumentLocalNetAmount = docDetails.Sum(item => item.ItemLocalTotalPrice);
            // The local cent balance is the one local figure converted here: cent balance times
            // rate, rounded to 2 places with halves going away from zero. For example, 0.03 at a
            // rate of 4.2 gives 0.126, which is stored as 0.13.
            acSupPurchaseOrderM.DocumentLocalCentBalance = Math.Round(docHeader.DocumentCentBalance * docHeader.CurrencyRate, 2, MidpointRounding.AwayFromZero);
            acSupPurchaseOrderM.DocumentLocalDiscountAmount = 0;
            // The local final amount follows the same rule as the document one: local net plus
            // local cent balance.
            acSupPurchaseOrderM.DocumentLocalFinalAmount = acSupPurchaseOrderM.DocumentLocalNetAmount + acSupPurchaseOrderM.DocumentLocalCentBalance;
            acSupPurchaseOrderM.DocumentNote = "";
            acSupPurchaseOrderM.DocumentRemark = docHeader.DocumentRemark;
            acSupPurchaseOrderM.EditBy = strUser;
            acSupPurchaseOrderM.EditDate = DateTime.Now;
            acSupPurchaseOrderM.ExtraRemark1 = docHeader.ExtraRemark1;
            acSupPurchaseOrderM.ExtraRemark2 = docHeader.ExtraRemark2;
            acSupPurchaseOrderM.ExtraRemark3 = docHeader.ExtraRemark3;
            acSupPurchaseOrderM.ExtraRemark4 = docHeader.ExtraRemark4;
            // A new document starts uncancelled, with GST, SLT and SVT all off, which matches the
            // zero tax amounts set on the header and on every line.
            acSupPurchaseOrderM.IsCancel = "N";
            acSupPurchaseOrderM.IsEnableGST = "N";
            acSupPurchaseOrderM.IsEnableSLT = "N";
            acSupPurchaseOrderM.IsEnableSVT = "N";
            acSupPurchaseOrderM.RefDocumentNo = docHeader.RefDocumentNo;
            acSupPurchaseOrderM.ShipToAddress1 = docHeader.ShipToAddress1;
            acSupPurchaseOrderM.ShipToAddress2 = docHeader.ShipToAddress2;
            acSupPurchaseOrderM.ShipToAddress3 = docHeader.ShipToAddress3;
            acSupPurchaseOrderM.ShipToAddress4 = docHeader.ShipToAddress4;
            acSupPurchaseOrderM.ShipToAttention = docHeader.ShipToAttention;
            acSupPurchaseOrderM.ShipToContact1 = docHeader.ShipToContact1;
            acSupPurchaseOrderM.ShipToContact2 = docHeader.ShipToContact2;
            acSupPurchaseOrderM.ShipToFax = docHeader.ShipToFax;
            acSupPurchaseOrderM.ShipToPhone1 = docHeader.ShipToPhone1;
            acSupPurchaseOrderM.ShipToPhone2 = docHeader.ShipToPhone2;
            acSupPurchaseOrderM.ShipToShipVia = docHeader.ShipToShipVia;
            acSupPurchaseOrderM.SSTExemptionCertNumber = "";
            acSupPurchaseOrderM.Stamp = 0;
            // The purchase group is fixed to SYSTEM for every document created through this
            // endpoint.
            acSupPurchaseOrderM.AcPurchaseGroupMID = "SYSTEM";

            // Replaces the company default with the caller's header department, which
            // CheckDepartmentIDIsExist has already checked against AcAccountDepartment.
            if (isCheckDepartmentIDExist && !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
            {
                acSupPurchaseOrderM.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
            }

            SupplierPurchaseOrderSimple_Currency_Validator detailValidator = new SupplierPurchaseOrderSimple_Currency_Validator();
            // Detail Row
            foreach (var detRow in docDetails)
            {
                // --- Set Account No By Item Type (AccountNoItem/AccountNoGST) ---
                // Check if stock (item & UOM) exists; return detailed Stock details
                var stockDetails = new List<Acvw_AcStockCompany>();

                // A line whose stock ID and UOM are both empty strings skips the lookup and gets a
                // blank stock record, so the index [0] reads below still find a row. Its null
                // barcode and account fields send AccountNoItem to the company defaults. Only
                // empty strings take this path; null or whitespace IDs go to the query.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    var stockDetail = new Acvw_AcStockCompany();
                    stockDetails.Add(stockDetail);
                }
                else
                {
                    var parAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                    var parAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);
                    // Looks up the stock by company, item and UOM through the Acvw_AcStockCompany
                    // view, reusing the company parameter built above. Only the first matching row
                    // is used afterwards.
                    stockDetails = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", parAcCompanyID, parAcStockID, parAcStockUOMID);
                }

                // An unknown item/UOM pair queues a failure, and the Validate just below turns it
                // into an exception. As a result, the [0] reads further down never run on an empty
                // list.
                if (stockDetails.Count == 0)
                {
                    validator_Currency.RuleFor(r => r).Custom((r, context) =>
                    {
                        var path = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var error = $"Stock not exists. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}";
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(path, error, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                // --- Validate Detail
                validationResult = validator_Currency.Validate(request.SupplierPurchaseOrder);
                // This Validate re-runs every rule queued so far, once per line. Because the
                // earlier checks already passed, only a new stock failure from this line can make
                // it throw.
                if (!validationResult.IsValid)
                    throw validationResult.ToException();

                var acSupPurchaseOrderD = new AcSupPurchaseOrderD();

                // Each line gets a fresh GUID as its own key. The header number is what links it
                // to the header row.
                acSupPurchaseOrderD.AcSupPurchaseOrderDID = Guid.NewGuid().ToString();
                acSupPurchaseOrderD.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
                acSupPurchaseOrderD.ItemNo = detRow.ItemNo;
                // Display order copies ItemNo, which is also the sort key when the document is
                // read back.
                acSupPurchaseOrderD.ItemDisplaySeq = detRow.ItemNo;
                acSupPurchaseOrderD.AcCompanyID = strAcCompanyID;
                acSupPurchaseOrderD.AcStockID = detRow.AcStockID;
                acSupPurchaseOrderD.AcStockUOMID = detRow.AcStockUOMID;
                acSupPurchaseOrderD.ItemUnitPrice = detRow.ItemUnitPrice;
                acSupPurchaseOrderD.ItemQuantity = detRow.ItemQuantity;
                acSupPurchaseOrderD.ItemGrossTotal = detRow.ItemGrossTotal;
                acSupPurchaseOrderD.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                acSupPurchaseOrderD.ItemDiscountAmount = detRow.ItemDiscountAmount;
                acSupPurchaseOrderD.ItemTotalPrice = detRow.ItemTotalPrice;
                acSupPurchaseOrderD.AcLocationID = docHeader.AcLocationID;
                // Every line takes the header's currency rate.
                acSupPurchaseOrderD.ItemCurrencyRate = docHeader.CurrencyRate;
                acSupPurchaseOrderD.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                acSupPurchaseOrderD.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                acSupPurchaseOrderD.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                acSupPurchaseOrderD.ItemRemark1 = detRow.ItemRemark1;
                acSupPurchaseOrderD.ItemRemark2 = "";
                // Matching fields start inactive and empty on a new line.
                acSupPurchaseOrderD.MatchIsActive = "N";
                acSupPurchaseOrderD.MatchType = "";
                acSupPurchaseOrderD.MatchDocumentNo = "";
                acSupPurchaseOrderD.MatchItemNo = 0;
                acSupPurchaseOrderD.CreateBy = strUser;
                acSupPurchaseOrderD.CreateDate = DateTime.Now;
                acSupPurchaseOrderD.EditBy = strUser;
                acSupPurchaseOrderD.EditDate = DateTime.Now;
                acSupPurchaseOrderD.Stamp = 0;
                acSupPurchaseOrderD.AcTaxID = "";
                // Lines are marked GST-inclusive at zero percent, so each WithGST and WithoutGST
                // pair below holds the same value as the plain field.
                acSupPurchaseOrderD.ItemIsGSTInclusive = "Y";
                acSupPurchaseOrderD.ItemIsCapitalGoods = "N";
                acSupPurchaseOrderD.ItemGSTPercent = 0;
                acSupPurchaseOrderD.ItemUnitPriceInput = detRow.ItemUnitPrice;
                acSupPurchaseOrderD.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                acSupPurchaseOrderD.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                acSupPurchaseOrderD.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                acSupPurchaseOrderD.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                acSupPurchaseOrderD.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                acSupPurchaseOrderD.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                acSupPurchaseOrderD.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                acSupPurchaseOrderD.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                acSupPurchaseOrderD.ItemGSTAmount = 0;
                acSupPurchaseOrderD.ItemLocalGSTAmount = 0;
                acSupPurchaseOrderD.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotal;
                acSupPurchaseOrderD.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotal;
                acSupPurchaseOrderD.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmount;
                acSupPurchaseOrderD.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmount;
                acSupPurchaseOrderD.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPrice;
                acSupPurchaseOrderD.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPrice;

                // The line's posting account follows the quantity sign: a negative quantity uses
                // the purchase-return account, and zero or positive uses the purchase account. The
                // stock's own account wins when it is set; otherwise the company setting is used.
                // For example, quantity -2 with a blank stock return account takes the company
                // AccountNoPurchaseReturn.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(stockDetails[0].AccountNoPurchaseReturn))
                    {
                        acSupPurchaseOrderD.AccountNoItem = stockDetails[0].AccountNoPurchaseReturn;
                    }
                    else
                    {
                        acSupPurchaseOrderD.AccountNoItem = acCompanySystemSettingList[0].AccountNoPurchaseReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(stockDetails[0].AccountNoPurchase))
                    {
                        acSupPurchaseOrderD.AccountNoItem = stockDetails[0].AccountNoPurchase;
                    }
                    else
                    {
                        acSupPurchaseOrderD.AccountNoItem = acCompanySystemSettingList[0].AccountNoPurchase;
                    }
                }

                // A non-blank account supplied on the line replaces the default chosen above. It
                // was checked against the company's chart of accounts before this loop.
                if (isCheckAccountNoItemExist && !string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    acSupPurchaseOrderD.AccountNoItem = detRow.AccountNoItem;
                }

                // The GST input control account always comes from the company settings, even
                // though GST is off on the line.
                acSupPurchaseOrderD.AccountNoGST = acCompanySystemSettingList[0].AccountNoGSTInputControl;

                acSupPurchaseOrderD.AcAccountDepartmentID = acCompanySystemSettingList[0].AcAccountDepartmentID;
                // A line department replaces the company default only when the header also gave a
                // department, because only then were line departments checked. A line department
                // sent with a blank header department is ignored.
                if (isCheckDepartmentIDExist && !string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                {
                    acSupPurchaseOrderD.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                }
                acSupPurchaseOrderD.AcAccountJobID = acCompanySystemSettingList[0].AcAccountJobID;
                acSupPurchaseOrderD.AcTariffID = "";
                // The barcode comes from the matched stock row, and it is null for a line that
                // skipped the stock lookup.
                acSupPurchaseOrderD.StockBarcode = stockDetails[0].StockBarcode;
                acSupPurchaseOrderD.ItemRemark3 = "";


                // Add detail row to list
                acSupPurchaseOrderDList.Add(acSupPurchaseOrderD);
            } // End Detail Row


            // Set Command SqlTimeout To 600 seconds (10 Min)
            Db.SetCommandTimeout(600);

            // --- Save Header & Detail with SQL Transaction ---
            var trans = Db.OpenTransaction();
            // The header and every line are saved inside one transaction, so a failure on any row
            // leaves none of the document stored. OrmLite Save inserts or updates by primary key.
            // The header is saved first, then the lines in list order.
            try
            {
                // Save header and detail data
                // --------------
                Db.Save(acSupPurchaseOrderM);

                foreach (var rowData in acSupPurchaseOrderDList)
                {
                    Db.Save(rowData);
                }

                // The commit happens before posting, so a later posting failure leaves the saved
                // document in place.
                trans.Commit();

            }
            catch (Exception ex)
            {
                // Rolls back first. Then the failure is queued with the database message appended
                // and Validate throws, so the caller sees the document number and the cause.
                trans.Rollback();

                validator_Currency.RuleFor(r => r).Custom((r, context) =>
                {
                    var path = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var error = $"Document failed to save. Document Number: {docHeader.AcSupPurchaseOrderMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(path, error, docHeader.AcSupPurchaseOrderMID, "DocumentSaving");
                    context.AddFailure(failure);
                });

                // After to check document validation, validationResult will retrun any error found in the request information.
                validationResult = validator_Currency.Validate(request.SupplierPurchaseOrder);
                if (!validationResult.IsValid)
                    throw validationResult.ToException();
            }

            // Holds the name of the posting step reached, so the error message can say where
            // posting stopped. Create has only one step.
            string strPostingSteps = "";
            // -- Post Record --
            try
            {
                strPostingSteps = "Posting Document";

                // AcPurchaseOrder matching posting
                var postSQL = Db.CreateCommand();
                // Runs the matching procedure for the new number after the commit. A failure here
                // is reported, but the committed rows stay.
                postSQL.CommandText = "EXEC dbo.pfPostSupPurchaseOrderMatching @DocumentNumber";
                postSQL.CommandType = CommandType.Text;
                postSQL.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID));
                postSQL.ExecNonQuery();
            }
            catch (Exception ex)
            {
                validator_Currency.RuleFor(r => r).Custom((r, context) =>
                {
                    var path = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    // The bracketed step name comes from strPostingSteps, giving for example
                    // "Document failed to post at [Posting Document]" followed by the database
                    // message.
                    var error = $"Document failed to post at [{strPostingSteps}]. Document Number: {docHeader.AcSupPurchaseOrderMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(path, error, docHeader.AcSupPurchaseOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                // After to check document validation, validationResult will retrun any error found in the request information.
                validationResult = validator_Currency.Validate(request.SupplierPurchaseOrder);
                if (!validationResult.IsValid)
                    throw validationResult.ToException();
            }


            var supplierPurchaseOrder = new SupplierPurchaseOrderSimple_Currency();
            // Reads the header back from the database, so the response reflects the stored values
            // rather than the request.
            supplierPurchaseOrder.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple_Currency>(x => x.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID);
            // Select with no filter loads every row of the detail type. The LINQ Where and OrderBy
            // then run in memory and return this document's lines sorted by ItemNo.
            supplierPurchaseOrder.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple_Currency>().Where(o => o.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList();

            var result = new CreateSupplierPurchaseOrderSimple_Currency_Response
            {
                SupplierPurchaseOrder = supplierPurchaseOrder
            };

            return result;
        }

        /// <summary>
        /// Cancels an existing purchase order by running the void procedures. It refuses when the
        /// number is unknown, or when a Purchase Order match header for it has a TotalMatchQuantity
        /// above zero. The void steps run as separate commands, with no transaction opened here.
        /// </summary>
        [RequiredPermission("SupplierPurchaseOrder-Transaction.UPDATE")]
        public object Post(CancelSupplierPurchaseOrderSimple_Currency request)
        {
            var strAcSupPurchaseOrderMID = request.AcSupPurchaseOrderMID;
            // This fixed user name is passed to the void procedure and written to EditBy.
            var strUser = "WEB API";

            ValidationResult validationResult = new ValidationResult();

            // Technical Validator
            var validator_Currency = new SupplierPurchaseOrderSimple_Currency_Validator();

            // Table AcSupPurchaseOrderM Header
            // Check record exists
            var sqlAcSupPurchaseOrderM = Db.CreateCommand();
            // Checks existence by number; a null result means the order is unknown and queues a
            // failure.
            sqlAcSupPurchaseOrderM.CommandText = @"SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
            sqlAcSupPurchaseOrderM.CommandType = CommandType.Text;
            var paramethersAcSupPurchaseOrderMID = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID, typeof(String));
            sqlAcSupPurchaseOrderM.Parameters.Add(paramethersAcSupPurchaseOrderMID);

            var resultAcSupPurchaseOrderM = sqlAcSupPurchaseOrderM.ExecuteScalar();

            // Check if is Exists
            if (resultAcSupPurchaseOrderM == null)
            {
                validator_Currency.RuleFor(r => r).Custom((r, context) =>
                {
                    var path = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var error = $"Record not exists. Purchase Order Number: {strAcSupPurchaseOrderMID}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(path, error, strAcSupPurchaseOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            var sqlAc_PurchaseMatched = Db.CreateCommand();
            // Any Purchase Order match header with a positive TotalMatchQuantity blocks the
            // cancel; rows with zero or negative totals do not.
            sqlAc_PurchaseMatched.CommandText = @"SELECT 1 As Record FROM AcSupPurchaseOrderMatchH WHERE DocumentNo = @AcSupPurchaseOrderMID AND DocumentType = 'Purchase Order' AND TotalMatchQuantity > 0";
            sqlAc_PurchaseMatched.CommandType = CommandType.Text;
            var parAc_PurchaseMatched = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID, typeof(String));
            sqlAc_PurchaseMatched.Parameters.Add(parAc_PurchaseMatched);
            var resultAc_PurchaseMatched = sqlAc_PurchaseMatched.ExecuteScalar();

            if (resultAc_PurchaseMatched != null)
            {
                validator_Currency.RuleFor(r => r).Custom((r, context) =>
                {
                    var path = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    var error = $"Not allowed to cancel since record already been matched. Purchase Order Number: {strAcSupPurchaseOrderMID}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(path, error, strAcSupPurchaseOrderMID, "RecordMatched");
                    context.AddFailure(failure);
                });
            }

            // The document is read before voiding. It is both the object validated below and the
            // response body, so the response shows the document as it was before the cancel steps
            // ran.
            var supplierPurchaseOrder = new SupplierPurchaseOrderSimple_Currency();
            supplierPurchaseOrder.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple_Currency>(x => x.AcSupPurchaseOrderMID == strAcSupPurchaseOrderMID);
            supplierPurchaseOrder.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple_Currency>(x => x.AcSupPurchaseOrderMID == strAcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList();

            // --- Validate Document
            validationResult = validator_Currency.Validate(supplierPurchaseOrder);
            // Validation runs on the stored document, because the request carries only the number.
            // Both queued failures, if any, are thrown together here, before anything changes.
            if (!validationResult.IsValid)
                throw validationResult.ToException();

            // Cancel void record
            try
            {
                // AcPurchaseOrderMatchH delete void document
                var execVoidSQL1 = Db.CreateCommand();
                // First step: the match-void stored procedure, called by name with the document
                // number, the fixed type Purchase Order and the user name.
                execVoidSQL1.CommandText = "pfAcDocumentMatchHVoidDocument";
                execVoidSQL1.CommandType = CommandType.StoredProcedure;
                {
                    var parDocumentNoVoidSQL1 = Db.CreateParam("DocumentNo", strAcSupPurchaseOrderMID); ;
                    var parDocumentTypeVoidSQL1 = Db.CreateParam("DocumentType", "Purchase Order"); ;
                    var parAcUserIDVoidSQL1 = Db.CreateParam("AcUserID", strUser);
                    execVoidSQL1.Parameters.Add(parDocumentNoVoidSQL1);
                    execVoidSQL1.Parameters.Add(parDocumentTypeVoidSQL1);
                    execVoidSQL1.Parameters.Add(parAcUserIDVoidSQL1);

                    execVoidSQL1.ExecNonQuery();
                }

                // Insert cancel document to WMS export Table
                var execVoidSQL2 = Db.CreateCommand();
                // Runs after the match void and takes the document number and type, but no user.
                execVoidSQL2.CommandText = "pfAcWMSBCSCancelVoidDocument";
                execVoidSQL2.CommandType = CommandType.StoredProcedure;
                {
                    var parDocumentNoVoidSQL2 = Db.CreateParam("DocumentNo", strAcSupPurchaseOrderMID); ;
                    var parDocumentTypeVoidSQL2 = Db.CreateParam("DocumentType", "Purchase Order"); ;
                    execVoidSQL2.Parameters.Add(parDocumentNoVoidSQL2);
                    execVoidSQL2.Parameters.Add(parDocumentTypeVoidSQL2);

                    execVoidSQL2.ExecNonQuery();
                }

                // Last step: one batch of two UPDATE statements stamps EditBy and the server's
                // GETDATE() on the header and on every line, sharing the same two parameters.
                var sbUpdateEditBy = new StringBuilder();
                sbUpdateEditBy.AppendLine("UPDATE AcSupPurchaseOrderM SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID");
                sbUpdateEditBy.AppendLine("UPDATE AcSupPurchaseOrderD SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID");

                var execUpdateEditBy = Db.CreateCommand();
                execUpdateEditBy.CommandText = sbUpdateEditBy.ToString();
                execUpdateEditBy.CommandType = CommandType.Text;
                {
                    var parIDUpdateEditBy = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID); ;
                    var parEditByUpdateEditBy = Db.CreateParam("EditBy", strUser); ;
                    execUpdateEditBy.Parameters.Add(parIDUpdateEditBy);
                    execUpdateEditBy.Parameters.Add(parEditByUpdateEditBy);

                    execUpdateEditBy.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // A failure at any step lands here, and the earlier steps are not undone. The
                // message labels it a posting failure and includes the database error text.
                validator_Currency.RuleFor(r => r).Custom((r, context) =>
                {
                    var path = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var error = $"Document failed to post. Document Number: {strAcSupPurchaseOrderMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(path, error, strAcSupPurchaseOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                // After to check document validation, validationResult will retrun any error found in the request information.
                validationResult = validator_Currency.Validate(supplierPurchaseOrder);
                if (!validationResult.IsValid)
                    throw validationResult.ToException();
            }

            var result = new CancelSupplierPurchaseOrderSimple_Currency_Response
            {
                SupplierPurchaseOrder = supplierPurchaseOrder
            };

            return result;
        }

        /// <summary>
        /// Replaces an existing, unmatched purchase order with the request's content. It runs the
        /// same checks as create and builds the header and lines the same way. It then deletes the
        /// stored document and saves the new rows in one transaction, re-runs the matching
        /// procedure, and removes the document's WMS export entry. The number must already exist,
        /// the reverse of create.
        /// </summary>
        [RequiredPermission("SupplierPurchaseOrder-Transaction.UPDATE")]
        public object Post(ReCreateSupplierPurchaseOrderSimple_Currency request)
        {
            var docHeader = request.SupplierPurchaseOrder.DocumentHeader.ConvertTo<AcSupPurchaseOrderMSimple_Currency>();
            var docDetails = request.SupplierPurchaseOrder.DocumentDetails.ConvertTo<List<AcSupPurchaseOrderDSimple_Currency>>();

            var acSupPurchaseOrderM = new AcSupPurchaseOrderM();
            var acSupPurchaseOrderDList = new List<AcSupPurchaseOrderD>();

            SupplierPurchaseOrderSimple_Currency_Add_Validator addValidator_Currency = new SupplierPurchaseOrderSimple_Currency_Add_Validator();
            ValidationResult validationResult = new ValidationResult();

            // General Validator
            validationResult = addValidator_Currency.Validate(request.SupplierPurchaseOrder);
            if (!validationResult.IsValid)
                throw validationResult.ToException();

            // Technical Validator
            SupplierPurchaseOrderSimple_Currency_Validator validator_Currency = new SupplierPurchaseOrderSimple_Currency_Validator();

            // Table AcSupPurchaseOrderM Header
            // Check record exists
            var sqlSupPurchaseOrderM = Db.CreateCommand();
            sqlSupPurchaseOrderM.CommandText = @"SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
            sqlSupPurchaseOrderM.CommandType = CommandType.Text;
            var parAcSupPurchaseOrderMID = Db.CreateParam("AcSupPurchaseOrderMID", docHeader.AcSupPurchaseOrderMID, typeof(String));
            sqlSupPurchaseOrderM.Parameters.Add(parAcSupPurchaseOrderMID);

            var resultSupPurchaseOrderM = sqlSupPurchaseOrderM.ExecuteScalar();

            // Check if is Exists
            if (resultSupPurchaseOrderM == null)
            {
                // Unlike create, a missing number is the failure here, since there is nothing to
                // rebuild.
                validator_Currency.RuleFor(r => r).Custom((r, context) =>
               {
                   var path = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                   var error = $"Record not exists. Purchase Order Number: {docHeader.AcSupPurchaseOrderMID}";
                   var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(path, error, docHeader.AcSupPurchaseOrderMID, "RecordExists");
                   context.AddFailure(failure);
               });
            }

            // Check is match
            var sqlIsMatched = Db.CreateCommand();
            // TOP 1 returns a document number when any Purchase Order match header has a positive
            // TotalMatchQuantity; null means the order may be rebuilt.
            sqlIsMatched.CommandText = @"SELECT TOP 1 DocumentNo FROM AcSupPurchaseOrderMatchH WHERE TotalMatchQuantity > 0 AND DocumentType = @DocumentType AND DocumentNo = @DocumentNo";
            sqlIsMatched.CommandType = CommandType.Text;
            var pardocumentNoMatched = Db.CreateParam("DocumentNo", docHeader.AcSupPurchaseOrderMID, typeof(String));
            var pardocumenttypeMatched = Db.CreateParam("DocumentType", "Purchase Order", typeof(String));
            sqlIsMatched.Parameters.Add(pardocumentNoMatched);
            sqlIsMatched.Parameters.Add(pardocumenttypeMatched);

            object resultObject = sqlIsMatched.ExecuteScalar();
            // Check if is still exists value
            if (resultObject != null)
            {
                validator_Currency.RuleFor(r => r).Custom((r, context) =>
                {
                    var path = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    var error = $"Record being matched. Purchase Order Number: {docHeader.AcSupPurchaseOrderMID}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(path, error, docHeader.AcSupPurchaseOrderMID, "RecordMatched");
                    context.AddFailure(failure);
                });
            }

            // Check Company ID exists
            var sqlAcLocation = Db.CreateCommand();
            sqlAcLocation.CommandText = @"SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            sqlAcLocation.CommandType = CommandType.Text;
            var parAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(String));
            sqlAcLocation.Parameters.Add(parAcLocationID);

            var resultAcLocation = sqlAcLocation.ExecuteScalar();

            // Check if record is exists
            if (resultAcLocation == null)
            {
                validator_Currency.RuleFor(r => r).Custom((r, context) =>
                {
                    var path = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var error = $"Location not exists. Location ID: {docHeader.AcLocationID}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(path, error, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            // Check AcSupplierID
            var sqlAcSupplier = Db.CreateCommand();
            sqlAcSupplier.CommandText = @"SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            sqlAcSupplier.CommandType = CommandType.Text;
            var parAcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(String));
            sqlAcSupplier.Parameters.Add(parAcSupplierID);

            var resultAcSupplier = sqlAcSupplier.ExecuteScalar();

            // Check if record is exists
            if (resultAcSupplier == null)
            {
                validator_Currency.RuleFor(r => r).Custom((r, context) =>
                {
                    var path = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var error = $"Supplier not exists. Supplier ID: {docHeader.AcSupplierID}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(path, error, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            // Check if record is Department ID exists
            var isCheckDepartmentIDExist = !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID);
            if (isCheckDepartmentIDExist)
            {
                // Same department rule as create: line departments are checked only when the
                // header names one.
                CheckDepartmentIDIsExist(request.SupplierPurchaseOrder, ref validator_Currency);
            }

            var isCheckAccountNoItemExist = false;
            foreach (var detRow in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    isCheckAccountNoItemExist = true;
                    break;
                }
            }

            if (isCheckAccountNoItemExist)
            {
                CheckDetailAccountNoItemIsExist(request.SupplierPurchaseOrder, ref validator_Currency);
            }

            // All header and account failures are thrown together here, before the delete, so a
            // rejected request leaves the stored document untouched.
            validationResult = validator_Currency.Validate(request.SupplierPurchaseOrder);
            if (!validationResult.IsValid)
                throw validationResult.ToException();


            // Set header detail value & check account setting
            var parAcLocationIDForCompany = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
            // The company is resolved from the requested location, so the rebuilt rows take their
            // settings from that company.
            var strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", parAcLocationIDForCompany);
            var strUser = "WEB API";
            List<AcCompanySystemSetting> acCompanySystemSettingList = null;
            var parAcCompanyID = Db.CreateParam("AcCompanyID", strAcCompanyID, null, DbType.String);
            acCompanySystemSettingList = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeCreditorControl, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTInputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", parAcCompanyID);

            List<AcSupplier> AcSupplierList = null;
            var parAcSupplierIDForTerm = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, null, DbType.String);
            AcSupplierList = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", parAcSupplierIDForTerm);

            acSupPurchaseOrderM.AcAccountDepartmentID = acCompanySystemSettingList[0].AcAccountDepartmentID;
            acSupPurchaseOrderM.AcAccountJobID = acCompanySystemSettingList[0].AcAccountJobID;
            acSupPurchaseOrderM.AcCompanyID = strAcCompanyID;
            acSupPurchaseOrderM.AccountNoDiscount = acCompanySystemSettingList[0].AccountNoPurchaseDiscount;
            acSupPurchaseOrderM.AccountNoTax = acCompanySystemSettingList[0].AccountNoPurchaseTax;
            acSupPurchaseOrderM.AccountNoTrade = acCompanySystemSettingList[0].AccountNoTradeCreditorControl;
            acSupPurchaseOrderM.AcCurrencyID = docHeader.AcCurrencyID;
            acSupPurchaseOrderM.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
            acSupPurchaseOrderM.AcLocationID = docHeader.AcLocationID;
            acSupPurchaseOrderM.AcPurchaseGroupMID = "SYSTEM";
            // The term is read again from the supplier's current row, not carried over from the
            // stored document.
            acSupPurchaseOrderM.AcTermID = AcSupplierList[0].AcTermID;
            // CreateBy and CreateDate are set afresh, because the old header row is deleted and a
            // new one is saved in its place.
            acSupPurchaseOrderM.CreateBy = strUser;
            acSupPurchaseOrderM.CreateDate = DateTime.Now;
            acSupPurchaseOrderM.CurrencyRate = docHeader.CurrencyRate;
            acSupPurchaseOrderM.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            acSupPurchaseOrderM.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            acSupPurchaseOrderM.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            acSupPurchaseOrderM.DocumentNetAmount = acSupPurchaseOrderM.DocumentItemTotalPrice;
            acSupPurchaseOrderM.DocumentCentBalance = docHeader.DocumentCentBalance;
            acSupPurchaseOrderM.DocumentFinalAmount = acSupPurchaseOrderM.DocumentNetAmount + acSupPurchaseOrderM.DocumentCentBalance;
            acSupPurchaseOrderM.DocumentDate = docHeader.DocumentDate.Date;
            acSupPurchaseOrderM.DeliveryDate = docHeader.DeliveryDate.Date;
            acSupPurchaseOrderM.DocumentDiscountAmount = 0;
            acSupPurchaseOrderM.DocumentDiscountType = "";
            acSupPurchaseOrderM.DocumentItemDiscountAmountWithGST = acSupPurchaseOrderM.DocumentItemDiscountTotal;
            acSupPurchaseOrderM.DocumentItemDiscountAmountWithoutGST = acSupPurchaseOrderM.DocumentItemDiscountTotal;
            acSupPurchaseOrderM.DocumentItemGrossTotalWithGST = acSupPurchaseOrderM.DocumentItemGrossTotal;
            acSupPurchaseOrderM.DocumentItemGrossTotalWithoutGST = acSupPurchaseOrderM.DocumentItemGrossTotal;
            acSupPurchaseOrderM.DocumentItemGSTAmount = 0;
            acSupPurchaseOrderM.DocumentItemLocalGSTAmount = 0;
            acSupPurchaseOrderM.DocumentItemTotalPriceWithGST = acSupPurchaseOrderM.DocumentItemTotalPrice;
            acSupPurchaseOrderM.DocumentItemTotalPriceWithoutGST = acSupPurchaseOrderM.DocumentItemTotalPrice;
            acSupPurchaseOrderM.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            acSupPurchaseOrderM.DocumentLocalItemDiscountTotalWithGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            acSupPurchaseOrderM.DocumentLocalItemDiscountTotalWithoutGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            acSupPurchaseOrderM.DocumentLocalItemGrossTotal = docDetails.Sum(item => item.ItemLocalGrossTotal);
            acSupPurchaseOrderM.DocumentLocalItemGrossTotalWithGST = docDetails.Sum(item => item.ItemLocalGrossTotal);
            acSupPurchaseOrderM.DocumentLocalItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemLocalGrossTotal);
            acSupPurchaseOrderM.DocumentLocalItemTotalPrice = docDetails.Sum(item => item.ItemLocalTotalPrice);
            acSupPurchaseOrderM.DocumentLocalNetAmount = docDetails.Sum(item => item.ItemLocalTotalPrice);
            // The local cent balance ends up as cent balance times rate, rounded to 2 places away
            // from zero, the same as in create.
            acSupPurchaseOrderM.DocumentLocalCentBalance = Math.Round(docHeader.DocumentCentBalance * docHeader.CurrencyRate, 2, MidpointRounding.AwayFromZero);
            acSupPurchaseOrderM.DocumentLocalDiscountAmount = 0;
            acSupPurchaseOrderM.DocumentLocalFinalAmount = acSupPurchaseOrderM.DocumentLocalNetAmount + acSupPurchaseOrderM.DocumentLocalCentBalance;
            acSupPurchaseOrderM.DocumentNote = "";
            acSupPurchaseOrderM.DocumentRemark = docHeader.DocumentRemark;
            acSupPurchaseOrderM.EditBy = strUser;
            acSupPurchaseOrderM.EditDate = DateTime.Now;
            acSupPurchaseOrderM.ExtraRemark1 = docHeader.ExtraRemark1;
            acSupPurchaseOrderM.ExtraRemark2 = docHeader.ExtraRemark2;
            acSupPurchaseOrderM.ExtraRemark3 = docHeader.ExtraRemark3;
            acSupPurchaseOrderM.ExtraRemark4 = docHeader.ExtraRemark4;
            acSupPurchaseOrderM.IsCancel = "N";
            acSupPurchaseOrderM.IsEnableGST = "N";
            acSupPurchaseOrderM.IsEnableSLT = "N";
            acSupPurchaseOrderM.IsEnableSVT = "N";
            acSupPurchaseOrderM.RefDocumentNo = docHeader.RefDocumentNo;
            acSupPurchaseOrderM.ShipToAddress1 = docHeader.ShipToAddress1;
            acSupPurchaseOrderM.ShipToAddress2 = docHeader.ShipToAddress2;
            acSupPurchaseOrderM.ShipToAddress3 = docHeader.ShipToAddress3;
            acSupPurchaseOrderM.ShipToAddress4 = docHeader.ShipToAddress4;
            acSupPurchaseOrderM.ShipToAttention = docHeader.ShipToAttention;
            acSupPurchaseOrderM.ShipToContact1 = docHeader.ShipToContact1;
            acSupPurchaseOrderM.ShipToContact2 = docHeader.ShipToContact2;
            acSupPurchaseOrderM.ShipToFax = docHeader.ShipToFax;
            acSupPurchaseOrderM.ShipToPhone1 = docHeader.ShipToPhone1;
            acSupPurchaseOrderM.ShipToPhone2 = docHeader.ShipToPhone2;
            acSupPurchaseOrderM.ShipToShipVia = docHeader.ShipToShipVia;
            acSupPurchaseOrderM.SSTExemptionCertNumber = "";
            acSupPurchaseOrderM.Stamp = 0;

            if (isCheckDepartmentIDExist && !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
            {
                acSupPurchaseOrderM.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
            }

            SupplierPurchaseOrderSimple_Currency_Validator detailValidator = new SupplierPurchaseOrderSimple_Currency_Validator();
            // Detail Row
            foreach (var detRow in docDetails)
            {
                // --- Set Account No By Item Type (AccountNoItem/AccountNoGST) ---
                // Check if stock (item & UOM) exists; return detailed Stock details
                var stockDetails = new List<Acvw_AcStockCompany>();

                // Same non-stock handling as create: both IDs empty skips the lookup and uses a
                // blank stock record.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    var stockDetail = new Acvw_AcStockCompany();
                    stockDetails.Add(stockDetail);
                }
                else
                {
                    var parAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                    var parAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);
                    stockDetails = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", parAcCompanyID, parAcStockID, parAcStockUOMID);
                }

                // Throws within this iteration through the Validate below, so no later [0] read
                // meets an empty list.
                if (stockDetails.Count == 0)
                {
                    validator_Currency.RuleFor(r => r).Custom((r, context) =>
                    {
                        var path = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var error = $"Stock not exists. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}";
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(path, error, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                // --- Validate Detail
                validationResult = validator_Currency.Validate(request.SupplierPurchaseOrder);
                if (!validationResult.IsValid)
                    throw validationResult.ToException();

                var acSupPurchaseOrderD = new AcSupPurchaseOrderD();
                acSupPurchaseOrderD.AcSupPurchaseOrderDID = Guid.NewGuid().ToString();
                acSupPurchaseOrderD.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
                acSupPurchaseOrderD.ItemNo = detRow.ItemNo;
                acSupPurchaseOrderD.ItemDisplaySeq = detRow.ItemNo;
                acSupPurchaseOrderD.AcCompanyID = strAcCompanyID;
                acSupPurchaseOrderD.AcStockID = detRow.AcStockID;
                acSupPurchaseOrderD.AcStockUOMID = detRow.AcStockUOMID;
                acSupPurchaseOrderD.ItemUnitPrice = detRow.ItemUnitPrice;
                acSupPurchaseOrderD.ItemQuantity = detRow.ItemQuantity;
                acSupPurchaseOrderD.ItemGrossTotal = detRow.ItemGrossTotal;
                acSupPurchaseOrderD.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                acSupPurchaseOrderD.ItemDiscountAmount = detRow.ItemDiscountAmount;
                acSupPurchaseOrderD.ItemTotalPrice = detRow.ItemTotalPrice;
                acSupPurchaseOrderD.AcLocationID = docHeader.AcLocationID;
                acSupPurchaseOrderD.ItemCurrencyRate = docHeader.CurrencyRate;
                acSupPurchaseOrderD.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                acSupPurchaseOrderD.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                acSupPurchaseOrderD.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                acSupPurchaseOrderD.ItemRemark1 = detRow.ItemRemark1;
                acSupPurchaseOrderD.ItemRemark2 = "";
                acSupPurchaseOrderD.MatchIsActive = "N";
                acSupPurchaseOrderD.MatchType = "";
                acSupPurchaseOrderD.MatchDocumentNo = "";
                acSupPurchaseOrderD.MatchItemNo = 0;
                acSupPurchaseOrderD.CreateBy = strUser;
                acSupPurchaseOrderD.CreateDate = DateTime.Now;
                acSupPurchaseOrderD.EditBy = strUser;
                acSupPurchaseOrderD.EditDate = DateTime.Now;
                acSupPurchaseOrderD.Stamp = 0;
                acSupPurchaseOrderD.AcTaxID = "";
                acSupPurchaseOrderD.ItemIsGSTInclusive = "Y";
                acSupPurchaseOrderD.ItemIsCapitalGoods = "N";
                acSupPurchaseOrderD.ItemGSTPercent = 0;
                acSupPurchaseOrderD.ItemUnitPriceInput = detRow.ItemUnitPrice;
                acSupPurchaseOrderD.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                acSupPurchaseOrderD.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                acSupPurchaseOrderD.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                acSupPurchaseOrderD.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                acSupPurchaseOrderD.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                acSupPurchaseOrderD.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                acSupPurchaseOrderD.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                acSupPurchaseOrderD.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                acSupPurchaseOrderD.ItemGSTAmount = 0;
                acSupPurchaseOrderD.ItemLocalGSTAmount = 0;
                acSupPurchaseOrderD.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                acSupPurchaseOrderD.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                acSupPurchaseOrderD.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                acSupPurchaseOrderD.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                acSupPurchaseOrderD.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                acSupPurchaseOrderD.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                // Same account choice as create: the quantity sign picks the return or purchase
                // account, the stock value wins over the company value, and then a non-blank line
                // account overrides.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(stockDetails[0].AccountNoPurchaseReturn))
                    {
                        acSupPurchaseOrderD.AccountNoItem = stockDetails[0].AccountNoPurchaseReturn;
                    }
                    else
                    {
                        acSupPurchaseOrderD.AccountNoItem = acCompanySystemSettingList[0].AccountNoPurchaseReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(stockDetails[0].AccountNoPurchase))
                    {
                        acSupPurchaseOrderD.AccountNoItem = stockDetails[0].AccountNoPurchase;
                    }
                    else
                    {
                        acSupPurchaseOrderD.AccountNoItem = acCompanySystemSettingList[0].AccountNoPurchase;
                    }
                }

                if (isCheckAccountNoItemExist && !string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    acSupPurchaseOrderD.AccountNoItem = detRow.AccountNoItem;
                }

                acSupPurchaseOrderD.AccountNoGST = acCompanySystemSettingList[0].AccountNoGSTInputControl;

                acSupPurchaseOrderD.AcAccountDepartmentID = acCompanySystemSettingList[0].AcAccountDepartmentID;
                if (isCheckDepartmentIDExist && !string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                {
                    acSupPurchaseOrderD.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                }
                acSupPurchaseOrderD.AcAccountJobID = acCompanySystemSettingList[0].AcAccountJobID;

                acSupPurchaseOrderD.AcTariffID = "";
                acSupPurchaseOrderD.StockBarcode = stockDetails[0].StockBarcode;
                acSupPurchaseOrderD.ItemRemark3 = "";


                // Add detail row to list
                acSupPurchaseOrderDList.Add(acSupPurchaseOrderD);
            } // End Detail Row

            // -- Re-Create Document (Delete-Save) --
            var trans = Db.OpenTransaction();
            // The delete runs after trans is opened just above. The catch rolls back and throws,
            // so the save below only runs after the delete has succeeded.
            try
            {
                // Delete Document
                var sbDelete = new StringBuilder();
                // This batch carries its own BEGIN/COMMIT TRAN, so the matching rows, attached
                // files, lines and header are removed together. The save below runs in the same
                // transaction, so if it fails the delete is rolled back too.
                sbDelete.AppendLine(@"BEGIN TRAN");
                // Removes the matching entries first through the procedure, then the attached
                // files and the lines, and the header row last.
                sbDelete.AppendLine(@"EXEC dbo.pfPostSupPurchaseOrderMatchingDelete @DocumentNumber ");
                sbDelete.AppendLine(@"DELETE AcSupPurchaseOrderFile WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                sbDelete.AppendLine(@"DELETE AcSupPurchaseOrderD WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                sbDelete.AppendLine(@"DELETE AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                sbDelete.AppendLine(@"COMMIT TRAN");

                var delSQL = Db.CreateCommand();
                delSQL.CommandText = sbDelete.ToString();
                delSQL.CommandType = CommandType.Text;
                {
                    // All four statements share this one DocumentNumber parameter.
                    var parDocumentNumber = Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID);
                    delSQL.Parameters.Add(parDocumentNumber);

                    delSQL.ExecNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Nothing new has been saved at this point. The rollback is followed by a queued
                // failure and a throw.
                trans.Rollback();
                validator_Currency.RuleFor(r => r).Custom((r, context) =>
                {
                    var path = context.ParentContext.PropertyChain.BuildPropertyName($"DocumentPosting");
                    var error = $"Document failed to post. Document Number: {docHeader.AcSupPurchaseOrderMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(path, error, docHeader.AcSupPurchaseOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                // After to check document validation, validationResult will retrun any error found in the request information.
                validationResult = validator_Currency.Validate(request.SupplierPurchaseOrder);
                if (!validationResult.IsValid)
                    throw validationResult.ToException();
            }

            // Set Command SqlTimeout To 600 seconds (10 Min)
            Db.SetCommandTimeout(600);

            // --- Save Header & Detail with SQL Transaction ---
            try
            {
                // Save header and detail data
                // --------------
                Db.Save(acSupPurchaseOrderM);

                // Lines are saved one at a time in list order. The commit after the last line
                // makes the delete and the new rows take effect together.
                foreach (var rowData in acSupPurchaseOrderDList)
                {
                    Db.Save(rowData);
                }

                trans.Commit();

            }
            catch (Exception ex)
            {
                // This rollback covers the new rows and the delete above.
                trans.Rollback();

                validator_Currency.RuleFor(r => r).Custom((r, context) =>
                {
                    var path = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var error = $"Document failed to save. Document Number: {docHeader.AcSupPurchaseOrderMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(path, error, docHeader.AcSupPurchaseOrderMID, "DocumentSaving");
                    context.AddFailure(failure);
                });

                // After to check document validation, validationResult will retrun any error found in the request information.
                validationResult = validator_Currency.Validate(request.SupplierPurchaseOrder);
                if (!validationResult.IsValid)
                    throw validationResult.ToException();
            }

            string strPostingSteps = "";
            // -- Post Record --
            try
            {
                strPostingSteps = "Posting Document";

                // AcPurchaseOrder matching posting
                var postSQL = Db.CreateCommand();
                // Matching is posted again for the rebuilt document after the commit, as in
                // create.
                postSQL.CommandText = "EXEC dbo.pfPostSupPurchaseOrderMatching @DocumentNumber";
                postSQL.CommandType = CommandType.Text;
                postSQL.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID));
                postSQL.ExecNonQuery();

                // The step name is updated before the second command, so a failure in it names
                // this step in the message.
                strPostingSteps = "Posting WMS Export";

                // AcPurchaseOrder WMS export posting
                var execWMSExportSQL = Db.CreateCommand();
                // Removes the document's entry from the WMS export through the procedure, passing
                // the fixed type and the number.
                execWMSExportSQL.CommandText = "EXEC dbo.pfAcWMSBCSExportRemove @DocumentType, @DocumentNo";
                execWMSExportSQL.CommandType = CommandType.Text;
                execWMSExportSQL.Parameters.Add(Db.CreateParam("DocumentType", "Purchase Order"));
                execWMSExportSQL.Parameters.Add(Db.CreateParam("DocumentNo", docHeader.AcSupPurchaseOrderMID));
                execWMSExportSQL.ExecNonQuery();
            }
            catch (Exception ex)
            {
                validator_Currency.RuleFor(r => r).Custom((r, context) =>
                {
                    var path = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var error = $"Document failed to post at [{strPostingSteps}]. Document Number: {docHeader.AcSupPurchaseOrderMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(path, error, docHeader.AcSupPurchaseOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                // After to check document validation, validationResult will retrun any error found in the request information.
                validationResult = validator_Currency.Validate(request.SupplierPurchaseOrder);
                if (!validationResult.IsValid)
                    throw validationResult.ToException();
            }

            var supplierPurchaseOrder = new SupplierPurchaseOrderSimple_Currency();
            supplierPurchaseOrder.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple_Currency>(x => x.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID);
            supplierPurchaseOrder.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple_Currency>().Where(o => o.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList();

            // The document is read back as in create, and the reply uses the create response type.
            var result = new CreateSupplierPurchaseOrderSimple_Currency_Response
            {
                SupplierPurchaseOrder = supplierPurchaseOrder
            };

            return result;
        }

        /// <summary>
        /// Queues a failure when the header department, or any line's non-blank department, is
        /// missing from AcAccountDepartment. Each failed lookup adds its own rule, so several bad
        /// lines produce several messages. Callers run it only when the header department is
        /// non-blank.
        /// </summary>
        private void CheckDepartmentIDIsExist(SupplierPurchaseOrderSimple_Currency purchaseOrderSimple, ref SupplierPurchaseOrderSimple_Currency_Validator validator)
        {
            var docHeader = purchaseOrderSimple.DocumentHeader;
            var docDetails = purchaseOrderSimple.DocumentDetails;

            var departmentID = docHeader.AcAccountDepartmentID;
            // A blank header department is skipped; otherwise one query runs, and a null result
            // queues the header failure.
            if (!string.IsNullOrWhiteSpace(departmentID) && DatabaseIsExist_AcAccountDepartmentID(departmentID) == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var path = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var error = $"AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {docHeader.AcAccountDepartmentID}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(path, error, docHeader.AcAccountDepartmentID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            // Detail Row
            foreach (var detRow in docDetails)
            {
                // Copied into locals so that each rule's closure carries this line's ItemNo into
                // its message.
                var itemNo = detRow.ItemNo;
                var acAccountDepartmentID = detRow.AcAccountDepartmentID;
                // A line without a department keeps the default and is not looked up.
                if (!string.IsNullOrWhiteSpace(acAccountDepartmentID) && DatabaseIsExist_AcAccountDepartmentID(acAccountDepartmentID) == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var path = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var error = $"Detail's AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {docHeader.AcAccountDepartmentID} ItemNo: {itemNo.ToString()}";
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(path, error, docHeader.AcAccountDepartmentID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }
        }

        /// <summary>
        /// Checks every line's non-blank AccountNoItem against the chart of accounts of
        /// the company that owns the header location. Callers run it once any line carries an
        /// account.
        /// </summary>
        private void CheckDetailAccountNoItemIsExist(SupplierPurchaseOrderSimple_Currency purchaseOrderSimple, ref SupplierPurchaseOrderSimple_Currency_Validator validator)
        {
            var docDetails = purchaseOrderSimple.DocumentDetails;

            var parAcLocationIDForCompany = Db.CreateParam("AcLocationID", purchaseOrderSimple.DocumentHeader.AcLocationID, null, DbType.String);
            // The company is resolved once from the header location and used for every line's
            // lookup, so accounts are only checked against that company's chart.
            var strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", parAcLocationIDForCompany);

            // Detail Row
            foreach (var detRow in docDetails)
            {
                var itemNo = detRow.ItemNo;
                var detailAccountNoItem = detRow.AccountNoItem;
                var AcCompanyID = strAcCompanyID;
                // Blank accounts are skipped. A non-blank account with no AcAccountChart row for
                // the company queues one failure that names the account and the line number.
                if (!string.IsNullOrWhiteSpace(detailAccountNoItem) && DatabaseIsExist_DetailAccountNoItem(detailAccountNoItem, AcCompanyID) == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var path = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var error = $"Detail's AccountNoItem not exists. AccountNoItem ID: {detailAccountNoItem} ItemNo: {itemNo.ToString()}";
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(path, error, detailAccountNoItem, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }
        }

        /// <summary>
        /// Returns the lookup's scalar: 1 when the department ID exists, and null when no row
        /// matches. Callers only test for null.
        /// </summary>
        private object DatabaseIsExist_AcAccountDepartmentID(string departmentID)
        {
            var sqlIsExists = Db.CreateCommand();
            sqlIsExists.CommandText = @"SELECT 1 As Record FROM AcAccountDepartment WHERE AcAccountDepartmentID = @AcAccountDepartmentID";
            sqlIsExists.CommandType = CommandType.Text;
            var parAcAccountDepartmentID = Db.CreateParam("AcAccountDepartmentID", departmentID, typeof(String));
            sqlIsExists.Parameters.Add(parAcAccountDepartmentID);

            var resultIsExists = sqlIsExists.ExecuteScalar();

            return resultIsExists;
        }

        /// <summary>
        /// Returns 1 when one chart row matches both the account number and the company, and null
        /// otherwise.
        /// </summary>
        private object DatabaseIsExist_DetailAccountNoItem(string AccountNoItem, string AcCompanyID)
        {
            var sqlIsExists = Db.CreateCommand();
            sqlIsExists.CommandText = @"SELECT 1 As Record FROM AcAccountChart WHERE AccountNo = @AccountNo AND AcCompanyID = @AcCompanyID";
            sqlIsExists.CommandType = CommandType.Text;
            var parAccountNo = Db.CreateParam("AccountNo", AccountNoItem, typeof(String));
            var parAcCompanyID = Db.CreateParam("AcCompanyID", AcCompanyID, typeof(String));
            sqlIsExists.Parameters.Add(parAccountNo);
            sqlIsExists.Parameters.Add(parAcCompanyID);

            var resultIsExists = sqlIsExists.ExecuteScalar();

            return resultIsExists;
        }
    }
}
