/*
 * Creates, cancels and re-creates supplier purchase orders through ServiceStack, writing header
 * and detail rows with OrmLite. Each operation runs request checks first, then single-row SQL
 * probes for referenced records. A failing probe adds a rule that always fails to one shared
 * validator, and the next Validate call throws all of them together. Create and re-create build
 * entities from the request, company settings, stock accounts and supplier terms, save them in a
 * transaction, run the matching procedure and read the order back. Cancel voids matching through
 * stored procedures and stamps edit fields, and the private helpers add department and account
 * rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Text;
using ServiceStack.OrmLite;
using ServiceStack;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel;
using System.Data;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every operation in this class needs an authenticated session. Each Post method also requires
    /// its own named permission: ADD for create, and UPDATE for cancel and re-create.
    /// </summary>
    [Authenticate]
    public class SupplierPurchaseOrdersSimple_GST_SGP_Service : Service
    {
        const int PageCount = 20;

        /// <summary>
        /// Creates one order in this sequence: request validation, existence probes, building the
        /// header and detail entities, a transactional save, the matching procedure, then a
        /// read-back of the stored rows. Every failure reaches the caller as a validation exception
        /// with an error code such as RecordExists, RecordNotExists, DocumentSaving or
        /// DocumentPosting.
        /// </summary>
        [RequiredPermission("SupplierPurchaseOrder-Transaction.ADD")]
        public object Post(CreateSupplierPurchaseOrderSimple_GST_SGP request)
        {
            //Create Variables
            var docHeader = request.SupplierPurchaseOrder.DocumentHeader.ConvertTo<AcSupPurchaseOrderMSimple_GST_SGP>();
            var docDetails = request.SupplierPurchaseOrder.DocumentDetails.ConvertTo<List<AcSupPurchaseOrderDSimple_GST_SGP>>();
            // o and oDet are the full table entities that get saved. Their fields are filled one
            // at a time below from the converted request copies, the settings and the lookups, and
            // are not converted directly from the request.
            var o = new AcSupPurchaseOrderM();
            var oDet = new List<AcSupPurchaseOrderD>();

            //Quick Validation
            var vali = new SupplierPurchaseOrderSimple_GST_SGP_Add_Validator();
            var tempresult = new ServiceStack.FluentValidation.Results.ValidationResult();
            // The add validator runs on the request before any database probe. A malformed request
            // therefore stops here and never reaches the database.
            tempresult = vali.Validate(request.SupplierPurchaseOrder);
            if (!tempresult.IsValid) throw tempresult.ToException();

            // Each probe below that fails adds a Custom rule whose only action is to add a
            // failure. Such a rule is added only after its check has already failed, so the next
            // Validate call on this instance always throws and lists every failure added so far.
            var validator = new SupplierPurchaseOrderSimple_GST_SGP_Validator();

            // ExecuteScalar returns null when the SELECT yields no row, so a non-null result means
            // the order number is already in use.
            var checkIsExists1 = Db.CreateCommand();
            checkIsExists1.CommandText = @"SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
            checkIsExists1.CommandType = CommandType.Text;
            // The order number is bound as a typed string parameter rather than placed into the
            // SQL text. Every probe in this class follows the same pattern.
            var isExistsParam1 = Db.CreateParam("AcSupPurchaseOrderMID", docHeader.AcSupPurchaseOrderMID, typeof(string));
            checkIsExists1.Parameters.Add(isExistsParam1);

            var isExists1 = checkIsExists1.ExecuteScalar();
            // A document number that already exists adds a failure. The error is raised later
            // together with the other checks.
            if (isExists1 != null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    // The failure is filed under the property name IsExists within the current
                    // property chain. Its attempted value is the order number and its error code
                    // is RecordExists.
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var detailMsg = $"Record already exists. SalesOrder Number: {docHeader.AcSupPurchaseOrderMID}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(property, detailMsg, docHeader.AcSupPurchaseOrderMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }
            //Add Location Checking
            var checkLocationIsExists1 = Db.CreateCommand();
            // This only checks that the location row exists. The location's company is read later,
            // after the validator has passed, and depends on this check.
            checkLocationIsExists1.CommandText = @"SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            checkLocationIsExists1.CommandType = CommandType.Text;
            var isLocationExistsParam1 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            checkLocationIsExists1.Parameters.Add(isLocationExistsParam1);

            var isLocationExists1 = checkLocationIsExists1.ExecuteScalar();
            // Location, supplier, department and account checks all add rules to one validator. A
            // caller therefore sees every failure in a single response.
            if (isLocationExists1 == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var detailMsg = $"Location not exists. Location ID: {docHeader.AcLocationID}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(property, detailMsg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }
            //End Add Location

            //Add Bill To Checking
            var checkBillToIsExists1 = Db.CreateCommand();
            // The supplier probe protects the later supplier read. When this check passes, the
            // AcSupp query below finds this supplier's term and currency.
            checkBillToIsExists1.CommandText = @"SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            checkBillToIsExists1.CommandType = CommandType.Text;
            var isBillToExistsParam1 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string));
            checkBillToIsExists1.Parameters.Add(isBillToExistsParam1);

            var isBillToExists1 = checkBillToIsExists1.ExecuteScalar();
            if (isBillToExists1 == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var detailMsg = $"Supplier not exists. Supplier ID: {docHeader.AcSupplierID}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(property, detailMsg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }
            //End Add Bill To


            //Add Department ID Database Checking 
            var CheckAcAccountDepartmentID = !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID);
            // The header department decides whether department IDs are checked, and later whether
            // they are used. When the header has none, detail department IDs are neither checked
            // nor copied, and every line gets the company default department.
            if (CheckAcAccountDepartmentID)
            {
                CheckDepartmentIDIsExist(request.SupplierPurchaseOrder, ref validator);
            }

            //BEGIN Database Checking Account Number For Item
            var isNeedCheckAccountIsExist = false;
            // Stops at the first line with a non-blank account number. One such line is enough to
            // validate the account numbers of all lines and to allow per-line overrides further
            // down.
            foreach (var detRow in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    isNeedCheckAccountIsExist = true;
                    break;
                }
            }
            if (isNeedCheckAccountIsExist == true)
            {
                // The helper adds one rule for each line whose account number is missing from the
                // company's account chart. Lines with a blank account number are not checked.
                CheckDetailAccountNoItemIsExist(request.SupplierPurchaseOrder, ref validator);
            }

            //END Database Checking Account Number For Item

            //Continue Checking
            tempresult = validator.Validate(request.SupplierPurchaseOrder);
            // All probe failures above are raised together here. Nothing has been written yet, so
            // a failure leaves the database unchanged.
            if (!tempresult.IsValid) throw tempresult.ToException();

            //Database Settings
            var locCodeParam = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: System.Data.DbType.String);
            string strCompanyId;
            // The company is taken from the location, so the location check above must pass before
            // this. Stock, account and settings lookups all use this company ID.
            strCompanyId = Db.Scalar<string>($"SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { locCodeParam });
            // Every create and edit stamp on the header and on each detail line uses this fixed
            // name, not the signed-in user.
            var ByUser = "WEB API";

            List<AcCompanySystemSetting> CompanySetting = null;
            var systemCompanyParam = Db.CreateParam("AcCompanyID", strCompanyId, dbType: System.Data.DbType.String);
            // Only the first settings row is used below. It is read through index 0 with no count
            // check, so the company found from the location must have a settings row before the
            // header can be filled.
            CompanySetting = Db.SqlList<AcCompanySystemSetting>($@"SELECT AcCompanyID, AccountNoTradeCreditorControl, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTInputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { systemCompanyParam });

            List<AcSupplier> AcSupp = null;
            var suppParam = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, dbType: System.Data.DbType.String);
            // Term and currency come from the supplier record, not from the request. The supplier
            // probe has already passed, so index 0 is this supplier's row.
            AcSupp = Db.SqlList<AcSupplier>($@"SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new[] { suppParam });

            //Insert to Header 
            o.AcAccountDepartmentID = CompanySetting[0].AcAccountDepartmentID;
            // Department, job, discount, tax and trade accounts all start from the company
            // settings. Only the department can later be replaced from the request.
            o.AcAccountJobID = CompanySetting[0].AcAccountJobID;
            o.AcCompanyID = strCompanyId;
            o.AccountNoDiscount = CompanySetting[0].AccountNoPurchaseDiscount;
            o.AccountNoTax = CompanySetting[0].AccountNoPurchaseTax;
            o.AccountNoTrade = CompanySetting[0].AccountNoTradeCreditorControl;
            o.AcCurrencyID = AcSupp[0].AcCurrencyID;
            o.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
            o.AcLocationID = docHeader.AcLocationID;
            o.AcSupplierID = docHeader.AcSupplierID;
            o.AcTermID = AcSupp[0].AcTermID;
            o.CreateBy = ByUser;
            o.CreateDate = DateTime.Now;
            // The rate is fixed at 1, so every local amount below is a copy of the document
            // amount.
            o.CurrencyRate = 1;
            // Header totals are sums of the caller's line values and are not recomputed. For
            // example, lines priced 100 and 50 with GST 7 and 3.5 give a net amount of 160.5. A
            // cent balance of -0.5 then makes the final amount 160.
            o.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            o.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            o.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            o.DocumentNetAmount = o.DocumentItemTotalPrice + docDetails.Sum(item => item.ItemGSTAmount);
            // The cent balance is the only header amount taken directly from the request. Every
            // other total is a sum over the lines.
            o.DocumentCentBalance = docHeader.DocumentCentBalance;
            o.DocumentFinalAmount = o.DocumentNetAmount + o.DocumentCentBalance;
            // Only the date part is stored, so any time sent by the caller is dropped.
            o.DocumentDate = docHeader.DocumentDate.Date;
            o.DeliveryDate = docHeader.DeliveryDate.Date;
            // Only line-level discounts are carried. The document-level discount amount is always
            // zero and its type is always empty.
            o.DocumentDiscountAmount = 0m;
            o.DocumentDiscountType = string.Empty;
            // The with-GST and without-GST totals are plain sums of the matching line fields. For
            // example, two lines with ItemGrossTotalWithGST of 107 and 53.5 give 160.5.
            o.DocumentItemDiscountAmountWithGST = docDetails.Sum(item => item.ItemDiscountAmountWithGST);
            o.DocumentItemDiscountAmountWithoutGST = docDetails.Sum(item => item.ItemDiscountAmountWithoutGST);
            o.DocumentItemGrossTotalWithGST = docDetails.Sum(item => item.ItemGrossTotalWithGST);
            o.DocumentItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemGrossTotalWithoutGST);
            o.DocumentItemGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
            o.DocumentItemLocalGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
            o.DocumentItemTotalPriceWithGST = docDetails.Sum(item => item.ItemTotalPriceWithGST);
            o.DocumentItemTotalPriceWithoutGST = docDetails.Sum(item => item.ItemTotalPriceWithoutGST);
            o.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            o.DocumentLocalDiscountAmount = 0m;
            o.DocumentLocalFinalAmount = o.DocumentFinalAmount;
            o.DocumentLocalItemDiscountTotalWithGST = o.DocumentItemDiscountAmountWithGST;
            o.DocumentLocalItemDiscountTotalWithoutGST = o.DocumentItemDiscountAmountWithoutGST;
            o.DocumentLocalItemGrossTotal = o.DocumentItemGrossTotal;
            o.DocumentLocalItemGrossTotalWithGST = o.DocumentItemGrossTotalWithGST;
            o.DocumentLocalItemGrossTotalWithoutGST = o.DocumentItemGrossTotalWithoutGST;
            o.DocumentLocalItemTotalPrice = o.DocumentItemTotalPrice;
            o.DocumentLocalNetAmount = o.DocumentNetAmount;
            o.DocumentNote = string.Empty;
            o.DocumentRemark = docHeader.DocumentRemark;
            o.EditBy = ByUser;
            o.EditDate = DateTime.Now;
            o.ExtraRemark1 = docHeader.ExtraRemark1;
            o.ExtraRemark2 = docHeader.ExtraRemark2;
            o.ExtraRemark3 = docHeader.ExtraRemark3;
            o.ExtraRemark4 = docHeader.ExtraRemark4;
            // A new order always starts uncancelled, and SLT and SVT are always off whatever the
            // request holds. Only GST follows the request.
            o.IsCancel = "N";
            o.IsEnableGST = docHeader.IsEnableGST;
            o.IsEnableSLT = "N";
            o.IsEnableSVT = "N";
            o.RefDocumentNo = docHeader.RefDocumentNo;
            o.ShipToAddress1 = docHeader.ShipToAddress1;
            o.ShipToAddress2 = docHeader.ShipToAddress2;
            o.ShipToAddress3 = docHeader.ShipToAddress3;
            o.ShipToAddress4 = docHeader.ShipToAddress4;
            o.ShipToAttention = docHeader.ShipToAttention;
            o.ShipToContact1 = docHeader.ShipToContact1;
            o.ShipToContact2 = docHeader.ShipToContact2;
            o.ShipToFax = docHeader.ShipToFax;
            o.ShipToPhone1 = docHeader.ShipToPhone1;
            o.ShipToPhone2 = docHeader.ShipToPhone2;
            o.ShipToShipVia = docHeader.ShipToShipVia;
            o.SSTExemptionCertNumber = string.Empty;
            // The header Stamp starts at 0, as does each detail Stamp below, and the purchase
            // group is always SYSTEM.
            o.Stamp = 0;
            o.AcPurchaseGroupMID = "SYSTEM";
            // The header department from the request overrides the company default only when one
            // was sent. It has already been checked by CheckDepartmentIDIsExist.
            if (CheckAcAccountDepartmentID && !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
            {
                o.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
            }
            //Add Header

            //Start Insert Details
            var valiDet = new SupplierPurchaseOrderSimple_GST_SGP_Validator();
            // Builds one detail entity per request line, in request order. The stock lookup and
            // the missing-stock check run per line, so the call stops at the first line whose
            // stock cannot be found, before later lines are looked at.
            foreach (var detRow in docDetails)
            {
                // Getting Default Department and Job ID
                var stockParam = new List<Acvw_AcStockCompany>();
                // A line with both stock ID and UOM ID empty gets one blank stock row in place of
                // a lookup. The Count check below then passes, and the account number falls back
                // to the company setting. The test compares against "" only, so a null ID still
                // goes to the query.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    stockParam = new List<Acvw_AcStockCompany>() { new Acvw_AcStockCompany() { } };
                }
                else
                {
                    var stockParam1 = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: System.Data.DbType.String);

                    var stockUOMParam = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: System.Data.DbType.String);

                    // The stock must exist for the company taken from the location, with the same
                    // stock ID and UOM ID. A stock that exists only under another company or
                    // another UOM returns no row.
                    stockParam = Db.SqlList<Acvw_AcStockCompany>($@"SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { systemCompanyParam, stockParam1, stockUOMParam });
                    // Also until this line used to get default department id               
                }

                // A stock and UOM pair with no row for this company adds a failure. The Validate
                // call just below then throws before stockParam[0] is read.
                if (stockParam.Count == 0)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var detailMsg = $"Stock not exists. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}";
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(property, detailMsg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                //Returned Document Validation Checking
                tempresult = validator.Validate(request.SupplierPurchaseOrder);
                // Earlier rules all passed at the previous check, so only a stock failure added in
                // this iteration can fail here. The exception therefore reports just this line's
                // stock and UOM.
                if (!tempresult.IsValid) throw tempresult.ToException();

                var o2 = new AcSupPurchaseOrderD();
                // Each detail row gets a new GUID key. ItemNo from the request supplies both the
                // item number and the display order.
                o2.AcSupPurchaseOrderDID = Guid.NewGuid().ToString();
                o2.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
                // ItemNo is copied as given, and duplicates or gaps are not checked here. The
                // read-back at the end sorts lines by this value.
                o2.ItemNo = detRow.ItemNo;
                o2.ItemDisplaySeq = detRow.ItemNo;
                o2.AcCompanyID = strCompanyId;
                o2.AcStockID = detRow.AcStockID;
                o2.AcStockUOMID = detRow.AcStockUOMID;
                o2.ItemUnitPrice = detRow.ItemUnitPrice;
                o2.ItemQuantity = detRow.ItemQuantity;
                o2.ItemGrossTotal = detRow.ItemGrossTotal;
                // ItemDiscountType receives the discount amount as text in the current culture's
                // format. For example, an amount of 5.50 is stored as 5.50.
                o2.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                o2.ItemDiscountAmount = detRow.ItemDiscountAmount;
                o2.ItemTotalPrice = detRow.ItemTotalPrice;
                o2.AcLocationID = docHeader.AcLocationID;
                // Each line's rate is 1, like the header's, so every ItemLocal field below copies
                // its non-local counterpart.
                o2.ItemCurrencyRate = 1;
                o2.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                o2.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                o2.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                o2.ItemRemark1 = detRow.ItemRemark1;
                o2.ItemRemark2 = string.Empty;
                // New lines start unmatched: the matching flag is N, match type and match document
                // are empty, and the match item is 0.
                o2.MatchIsActive = "N";
                o2.MatchType = string.Empty;
                o2.MatchDocumentNo = string.Empty;
                o2.MatchItemNo = 0;
                o2.CreateBy = ByUser;
                o2.CreateDate = DateTime.Now;
                o2.EditBy = ByUser;
                o2.EditDate = DateTime.Now;
                o2.Stamp = 0;
                o2.AcTaxID = detRow.AcTaxID;
                o2.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;
                // The capital goods flag is always N. Tax ID, GST percent and the inclusive flag
                // come from the request line.
                o2.ItemIsCapitalGoods = "N";
                o2.ItemGSTPercent = detRow.ItemGSTPercent;
                o2.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
                o2.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
                o2.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
                o2.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                o2.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                o2.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                o2.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                o2.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                o2.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                o2.ItemGSTAmount = detRow.ItemGSTAmount;
                o2.ItemLocalGSTAmount = detRow.ItemGSTAmount;
                o2.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                o2.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                o2.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                o2.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                o2.ItemLocalTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                o2.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                //Added Global All item account settings
                if (detRow.ItemQuantity < 0)
                {
                    // A negative quantity is treated as a return and takes a return account. The
                    // stock's own account is used when set, otherwise the company's. For example,
                    // quantity -3 on a stock with no return account gets the company's
                    // AccountNoPurchaseReturn, while quantity 0 takes the purchase branch.
                    if (!string.IsNullOrEmpty(stockParam[0].AccountNoPurchaseReturn))
                        o2.AccountNoItem = stockParam[0].AccountNoPurchaseReturn;
                    else
                        o2.AccountNoItem = CompanySetting[0].AccountNoPurchaseReturn;
                }
                else
                {
                    // Purchases use the same fallback. A line with empty stock and UOM IDs has an
                    // empty stock row, so it always gets the company's AccountNoPurchase unless
                    // the caller supplies an account.
                    if (!string.IsNullOrEmpty(stockParam[0].AccountNoPurchase))
                        o2.AccountNoItem = stockParam[0].AccountNoPurchase;
                    else
                        o2.AccountNoItem = CompanySetting[0].AccountNoPurchase;
                }
                // An account number the caller gives on a line overrides both defaults. It has
                // already been checked against the account chart for this company.
                if (isNeedCheckAccountIsExist == true)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                    {
                        o2.AccountNoItem = detRow.AccountNoItem;
                    }
                }
                // The GST account and the job ID always come from the company settings. The
                // request cannot set them per line.
                o2.AccountNoGST = CompanySetting[0].AccountNoGSTInputControl;
                o2.AcAccountDepartmentID = CompanySetting[0].AcAccountDepartmentID;
                // A detail department ID is used only when the header also has one. Otherwise
                // every line takes the company default department.
                if (CheckAcAccountDepartmentID)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                    {
                        o2.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                    }
                }
                o2.AcAccountJobID = CompanySetting[0].AcAccountJobID;
                o2.AcTariffID = string.Empty;
                // For a line with empty stock and UOM IDs, the barcode comes from the empty stock
                // row built above, which sets none.
                o2.StockBarcode = stockParam[0].StockBarcode;
                o2.ItemRemark3 = string.Empty;
                //End Default Department and Job ID

                //Add Details
                oDet.Add(o2);
            }

            //Begin Insert
            Db.SetCommandTimeout(600);
            // The header and all details are saved together. Any failure rolls back the whole
            // insert and comes back as a DocumentSaving validation error with the database
            // message.
            var dbTran = Db.OpenTransaction();
            try
            {
                // Save with references set to false writes only this row, not related child
                // collections. The header goes first, then each detail in list order.
                Db.Save(o, references: false);

                foreach (AcSupPurchaseOrderD odet in oDet)
                {
                    Db.Save(odet, references: false);
                }

                dbTran.Commit();
            }
            catch (Exception ex)
            {
                // After the rollback, the database error text is added as a DocumentSaving
                // failure. The Validate call just after always throws, so the method ends there
                // and matching never runs.
                dbTran.Rollback();

                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    // The database message follows the order number after a blank line, so the
                    // caller sees the raw error text.
                    var detailMsg = $"Document failed to save. Document Number: {docHeader.AcSupPurchaseOrderMID}{ Environment.NewLine}{Environment.NewLine}{ex.Message}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(property, detailMsg, docHeader.AcSupPurchaseOrderMID, "DocumentSaving");
                    context.AddFailure(failure);
                });

                //Returned Document Validation Checking
                tempresult = validator.Validate(request.SupplierPurchaseOrder);
                if (!tempresult.IsValid) throw tempresult.ToException();
            }
            //End Insert

            //Begin Posting Document
            //If your procedure is direct Sql Text execution directly, command time out can use Db.SetCommandTimeout(600);
            //If your procedure is Sql Command Stored Procedure, please use Db.CreateCommand() as Command and command.CommandTimeout = 600;
            var strPostingSteps = string.Empty;
            try
            {
                // strPostingSteps names the step in progress, so a failure message shows which
                // procedure failed. Create has only this one step.
                strPostingSteps = "Posting Document";
                var command = Db.CreateCommand();
                // Matching runs only after the order has been committed. A failure here leaves the
                // saved order and reports DocumentPosting.
                command.CommandText = @"EXEC dbo.pfPostSupPurchaseOrderMatching @DocumentNumber";
                command.CommandType = CommandType.Text;
                command.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID));
                // The procedure receives only the document number and runs after the commit,
                // outside the save transaction.
                command.ExecNonQuery();

            }
            catch (Exception ex)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var detailMsg = $"Document failed to post at [{strPostingSteps}]. Document Number: {docHeader.AcSupPurchaseOrderMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(property, detailMsg, docHeader.AcSupPurchaseOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                //Returned Document Validation Checking
                tempresult = validator.Validate(request.SupplierPurchaseOrder);
                if (!tempresult.IsValid) throw tempresult.ToException();

            }
            //End Posting Document

            //Return 
            var returnObject1 = new SupplierPurchaseOrderSimple_GST_SGP();
            // The response is read back from the database, so it shows stored values and not the
            // request values.
            returnObject1.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple_GST_SGP>(x => x.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID);
            // Select with no filter reads every detail row in the table. The Where and OrderBy
            // then run in memory on that list, leaving only this order's lines sorted by ItemNo.
            returnObject1.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple_GST_SGP>().Where(x => x.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList();

            return new CreateSupplierPurchaseOrderSimple_GST_SGP_Response
            {
                SupplierPurchaseOrder = returnObject1
            };
        }

        /// <summary>
        /// Cancels an existing order that has not been matched. Both checks add failures that are
        /// raised together. Then two void procedures and an edit-stamp update run, and the response
        /// returns the order as read before voiding.
        /// </summary>
        [RequiredPermission("SupplierPurchaseOrder-Transaction.UPDATE")]
        public object Post(CancelSupplierPurchaseOrderSimple_GST_SGP request)
        {
            var strAcSupPurchaseOrderMID = request.AcSupPurchaseOrderMID;
            var ByUser = "WEB API";
            ServiceStack.FluentValidation.Results.ValidationResult tempresult = new ServiceStack.FluentValidation.Results.ValidationResult();
            var validator = new SupplierPurchaseOrderSimple_GST_SGP_Validator();

            //BEGIN Validation (Checking whether document is exists)
            var checkIsExists1 = Db.CreateCommand();
            checkIsExists1.CommandText = @"SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
            checkIsExists1.CommandType = CommandType.Text;
            var isExistsParam1 = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID, typeof(string));
            checkIsExists1.Parameters.Add(isExistsParam1);

            // No row means the number is unknown. The failure is held and reported at the Validate
            // call below together with any matched failure.
            var isExists1 = checkIsExists1.ExecuteScalar();
            if (isExists1 == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var detailMsg = $"Record not exists. SalesOrder Number: {strAcSupPurchaseOrderMID}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(property, detailMsg, strAcSupPurchaseOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }
            //END Validation (Checking whether document is exists)

            //BEGIN Validation (Can't cancel when document has been matched)
            var checkIsExists2 = Db.CreateCommand();
            // An order counts as matched only when a match row for this document number and type
            // 'Purchase Order' has TotalMatchQuantity greater than zero. Cancelling a matched
            // order is refused.
            checkIsExists2.CommandText = @"SELECT 1 As Record FROM AcSupPurchaseOrderMatchH WHERE DocumentNo = @AcSupPurchaseOrderMID AND DocumentType = 'Purchase Order' AND TotalMatchQuantity > 0";
            checkIsExists2.CommandType = CommandType.Text;
            var isExistsParam2 = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID, typeof(string));
            checkIsExists2.Parameters.Add(isExistsParam2);

            // A row here means some quantity has already been matched against this order. A match
            // row whose TotalMatchQuantity is 0 does not block the cancel.
            var isExists2 = checkIsExists2.ExecuteScalar();
            if (isExists2 != null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    var detailMsg = $"Not allowed to cancel since record already been matched. SalesOrder Number: {strAcSupPurchaseOrderMID}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(property, detailMsg, strAcSupPurchaseOrderMID, "RecordMatched");
                    context.AddFailure(failure);
                });
            }
            //END Validation (Can't cancel when document has been matched)

            //Returned Document Validation Checking
            var returnObject2 = new SupplierPurchaseOrderSimple_GST_SGP();
            // This snapshot is read before voiding and returned unchanged, so the response still
            // shows the earlier EditBy and EditDate. For an unknown number no header row is found,
            // and the RecordNotExists failure stops the call at Validate.
            returnObject2.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple_GST_SGP>(x => x.AcSupPurchaseOrderMID == strAcSupPurchaseOrderMID);
            // Unlike the read-back in create, this Select passes the filter into the query, so
            // only this order's lines are read. They are then sorted by ItemNo in memory.
            returnObject2.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple_GST_SGP>(x => x.AcSupPurchaseOrderMID == strAcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList();

            // Every failure queued on the validator above is raised here in one exception, before
            // anything is voided. The header and details read just before are also what the
            // response returns.
            tempresult = validator.Validate(returnObject2);
            if (!tempresult.IsValid) throw tempresult.ToException();

            //BEGIN Void Document
            //Stock Matching
            try
            {
                // The match void, the second void call and the edit stamp run as separate commands
                // with no transaction around them. If a later one fails, the earlier ones stay
                // done.
                var command = Db.CreateCommand();
                // The first procedure voids this order's matching for document type Purchase Order
                // and records ByUser as the user.
                command.CommandText = @"pfAcDocumentMatchHVoidDocument";
                command.CommandType = CommandType.StoredProcedure;
                var docNoParam = Db.CreateParam("DocumentNo", strAcSupPurchaseOrderMID);
                var docTypeParam = Db.CreateParam("DocumentType", "Purchase Order");
                var userIDParam = Db.CreateParam("AcUserID", ByUser);
                command.Parameters.Add(docNoParam);
                command.Parameters.Add(docTypeParam);
                command.Parameters.Add(userIDParam);
                command.ExecNonQuery();

                var command22 = Db.CreateCommand();
                // The second procedure receives the same number and document type but no user.
                command22.CommandText = @"pfAcWMSBCSCancelVoidDocument";
                command22.CommandType = CommandType.StoredProcedure;
                var docNoParam2 = Db.CreateParam("DocumentNo", strAcSupPurchaseOrderMID);
                var docTypeParam2 = Db.CreateParam("DocumentType", "Purchase Order");
                command22.Parameters.Add(docNoParam2);
                command22.Parameters.Add(docTypeParam2);
                command22.ExecNonQuery();


                //Flag Document
                var strSQL = new StringBuilder();
                // Cancel updates only EditBy and EditDate here. IsCancel is not set in this
                // method.
                strSQL.AppendLine(@"UPDATE AcSupPurchaseOrderM SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID");
                // Both UPDATE statements run as one batch sharing the same two parameters. The
                // edit time comes from the database clock through GETDATE, not from the web
                // server.
                strSQL.AppendLine(@"UPDATE AcSupPurchaseOrderD SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID");

                var command4 = Db.CreateCommand();
                command4.CommandText = strSQL.ToString();
                command4.CommandType = CommandType.Text;
                var param3 = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID);
                var param4 = Db.CreateParam("EditBy", ByUser);
                command4.Parameters.Add(param3);
                command4.Parameters.Add(param4);
                command4.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Every failure of the three commands is reported with one message that names no
                // step, unlike create, which labels the failing step.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var detailMsg = $"Document failed to post. Document Number: {strAcSupPurchaseOrderMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(property, detailMsg, strAcSupPurchaseOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                //Returned Document Validation Checking
                tempresult = validator.Validate(returnObject2);
                if (!tempresult.IsValid) throw tempresult.ToException();
            }
            //END Void Document

            return new CancelSupplierPurchaseOrderSimple_GST_SGP_Response
            {
                SupplierPurchaseOrder = returnObject2
            };
        }

        /// <summary>
        /// Replaces an existing, unmatched order with the request's content under the same number.
        /// It runs the create checks with the existence check reversed, plus a matched check, and
        /// builds the new rows. It then deletes the old order and saves the new one in one
        /// transaction. Finally it runs the matching and WMS export removal procedures and returns
        /// the create response type.
        /// </summary>
        [RequiredPermission("SupplierPurchaseOrder-Transaction.UPDATE")]
        public object Post(ReCreateSupplierPurchaseOrderSimple_GST_SGP request)
        {
            //Create Variables
            var docHeader = request.SupplierPurchaseOrder.DocumentHeader.ConvertTo<AcSupPurchaseOrderMSimple_GST_SGP>();
            var docDetails = request.SupplierPurchaseOrder.DocumentDetails.ConvertTo<List<AcSupPurchaseOrderDSimple_GST_SGP>>();
            var o = new AcSupPurchaseOrderM();
            var oDet = new List<AcSupPurchaseOrderD>();

            //Quick Validation
            var vali = new SupplierPurchaseOrderSimple_GST_SGP_Add_Validator();
            var tempresult = new ServiceStack.FluentValidation.Results.ValidationResult();
            tempresult = vali.Validate(request.SupplierPurchaseOrder);
            if (!tempresult.IsValid) throw tempresult.ToException();

            var validator = new SupplierPurchaseOrderSimple_GST_SGP_Validator();

            var checkIsExists1 = Db.CreateCommand();
            checkIsExists1.CommandText = @"SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
            checkIsExists1.CommandType = CommandType.Text;
            var isExistsParam1 = Db.CreateParam("AcSupPurchaseOrderMID", docHeader.AcSupPurchaseOrderMID, typeof(string));
            checkIsExists1.Parameters.Add(isExistsParam1);

            var isExists1 = checkIsExists1.ExecuteScalar();
            // Re-create needs the order to exist already, the reverse of the check in create.
            if (isExists1 == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var detailMsg = $"Record not exists. SalesOrder Number: {docHeader.AcSupPurchaseOrderMID}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(property, detailMsg, docHeader.AcSupPurchaseOrderMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }

            var checkIsMatched1 = Db.CreateCommand();
            // TOP 1 is enough, because any matched row blocks re-create and only whether a value
            // comes back is tested.
            checkIsMatched1.CommandText = @"SELECT TOP 1 DocumentNo FROM AcSupPurchaseOrderMatchH WHERE TotalMatchQuantity > 0 AND DocumentType = @DocumentType AND DocumentNo = @DocumentNo";
            checkIsMatched1.CommandType = CommandType.Text;
            var isMatchedParam1 = Db.CreateParam("DocumentNo", docHeader.AcSupPurchaseOrderMID, typeof(string));
            var isMatchedParam2 = Db.CreateParam("DocumentType", "Purchase Order", typeof(string));
            checkIsMatched1.Parameters.Add(isMatchedParam1);
            checkIsMatched1.Parameters.Add(isMatchedParam2);

            var isMatched1 = checkIsMatched1.ExecuteScalar();
            // A matched order cannot be re-created, because re-creating deletes it and its
            // matching rows.
            if (isMatched1 != null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    var detailMsg = $"Record being matched. SalesOrder Number: {docHeader.AcSupPurchaseOrderMID}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(property, detailMsg, docHeader.AcSupPurchaseOrderMID, "RecordMatched");
                    context.AddFailure(failure);
                });
            }

            //Add Location Checking
            var checkLocationIsExists1 = Db.CreateCommand();
            checkLocationIsExists1.CommandText = @"SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            checkLocationIsExists1.CommandType = CommandType.Text;
            var isLocationExistsParam1 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            checkLocationIsExists1.Parameters.Add(isLocationExistsParam1);

            var isLocationExists1 = checkLocationIsExists1.ExecuteScalar();
            if (isLocationExists1 == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var detailMsg = $"Location not exists. Location ID: {docHeader.AcLocationID}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(property, detailMsg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }
            //End Add Location

            //Add Bill To Checking
            var checkBillToIsExists1 = Db.CreateCommand();
            checkBillToIsExists1.CommandText = @"SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            checkBillToIsExists1.CommandType = CommandType.Text;
            var isBillToExistsParam1 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string));
            checkBillToIsExists1.Parameters.Add(isBillToExistsParam1);

            var isBillToExists1 = checkBillToIsExists1.ExecuteScalar();
            if (isBillToExists1 == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var detailMsg = $"Supplier not exists. Supplier ID: {docHeader.AcSupplierID}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(property, detailMsg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }
            //End Add Bill To

            //Add Department ID Database Checking 
            var CheckAcAccountDepartmentID = !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID);
            if (CheckAcAccountDepartmentID)
            {
                CheckDepartmentIDIsExist(request.SupplierPurchaseOrder, ref validator);
            }

            //BEGIN Database Checking Account Number For Item
            var isNeedCheckAccountIsExist = false;
            foreach (var detRow in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    isNeedCheckAccountIsExist = true;
                    break;
                }
            }
            if (isNeedCheckAccountIsExist == true)
            {
                CheckDetailAccountNoItemIsExist(request.SupplierPurchaseOrder, ref validator);
            }

            //END Database Checking Account Number For Item

            //Continue Checking
            tempresult = validator.Validate(request.SupplierPurchaseOrder);
            // All re-create checks are raised here, before any existing row is removed.
            if (!tempresult.IsValid) throw tempresult.ToException();

            //Database Settings
            var locCodeParam = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: System.Data.DbType.String);
            string strCompanyId;
            // The company again comes from the location in the request, which may differ from the
            // stored order's location. The new rows take this company.
            strCompanyId = Db.Scalar<string>($"SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { locCodeParam });
            var ByUser = "WEB API";

            List<AcCompanySystemSetting> CompanySetting = null;
            var systemCompanyParam = Db.CreateParam("AcCompanyID", strCompanyId, dbType: System.Data.DbType.String);
            CompanySetting = Db.SqlList<AcCompanySystemSetting>($@"SELECT AcCompanyID, AccountNoTradeCreditorControl, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTInputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { systemCompanyParam });

            List<AcSupplier> AcSupp = null;
            var suppParam = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, dbType: System.Data.DbType.String);
            AcSupp = Db.SqlList<AcSupplier>($@"SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new[] { suppParam });

            //Insert to Header 
            o.AcAccountDepartmentID = CompanySetting[0].AcAccountDepartmentID;
            o.AcAccountJobID = CompanySetting[0].AcAccountJobID;
            o.AcCompanyID = strCompanyId;
            o.AccountNoDiscount = CompanySetting[0].AccountNoPurchaseDiscount;
            o.AccountNoTax = CompanySetting[0].AccountNoPurchaseTax;
            o.AccountNoTrade = CompanySetting[0].AccountNoTradeCreditorControl;
            o.AcCurrencyID = AcSupp[0].AcCurrencyID;
            o.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
            o.AcLocationID = docHeader.AcLocationID;
            o.AcPurchaseGroupMID = "SYSTEM";
            o.AcTermID = AcSupp[0].AcTermID;
            o.CreateBy = ByUser;
            o.CreateDate = DateTime.Now;
            o.CurrencyRate = 1;
            o.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            o.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            o.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            o.DocumentNetAmount = o.DocumentItemTotalPrice + docDetails.Sum(item => item.ItemGSTAmount);
            o.DocumentCentBalance = docHeader.DocumentCentBalance;
            o.DocumentFinalAmount = o.DocumentNetAmount + o.DocumentCentBalance;
            o.DocumentDate = docHeader.DocumentDate.Date;
            o.DeliveryDate = docHeader.DeliveryDate.Date;
            o.DocumentDiscountAmount = 0m;
            o.DocumentDiscountType = string.Empty;
            o.DocumentItemDiscountAmountWithGST = docDetails.Sum(item => item.ItemDiscountAmountWithGST);
            o.DocumentItemDiscountAmountWithoutGST = docDetails.Sum(item => item.ItemDiscountAmountWithoutGST);
            o.DocumentItemGrossTotalWithGST = docDetails.Sum(item => item.ItemGrossTotalWithGST);
            o.DocumentItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemGrossTotalWithoutGST);
            o.DocumentItemGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
            o.DocumentItemLocalGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
            o.DocumentItemTotalPriceWithGST = docDetails.Sum(item => item.ItemTotalPriceWithGST);
            o.DocumentItemTotalPriceWithoutGST = docDetails.Sum(item => item.ItemTotalPriceWithoutGST);
            o.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            o.DocumentLocalDiscountAmount = 0m;
            o.DocumentLocalFinalAmount = o.DocumentFinalAmount;
            o.DocumentLocalItemDiscountTotalWithGST = o.DocumentItemDiscountAmountWithGST;
            o.DocumentLocalItemDiscountTotalWithoutGST = o.DocumentItemDiscountAmountWithoutGST;
            o.DocumentLocalItemGrossTotal = o.DocumentItemGrossTotal;
            o.DocumentLocalItemGrossTotalWithGST = o.DocumentItemGrossTotalWithGST;
            o.DocumentLocalItemGrossTotalWithoutGST = o.DocumentItemGrossTotalWithoutGST;
            o.DocumentLocalItemTotalPrice = o.DocumentItemTotalPrice;
            o.DocumentLocalNetAmount = o.DocumentNetAmount;
            o.DocumentNote = string.Empty;
            o.DocumentRemark = docHeader.DocumentRemark;
            o.EditBy = ByUser;
            o.EditDate = DateTime.Now;
            o.ExtraRemark1 = docHeader.ExtraRemark1;
            o.ExtraRemark2 = docHeader.ExtraRemark2;
            o.ExtraRemark3 = docHeader.ExtraRemark3;
            o.ExtraRemark4 = docHeader.ExtraRemark4;
            o.IsCancel = "N";
            // Re-create always stores GST as disabled, whatever the request holds. Create copies
            // IsEnableGST from the request.
            o.IsEnableGST = "N";
            o.IsEnableSLT = "N";
            o.IsEnableSVT = "N";
            o.RefDocumentNo = docHeader.RefDocumentNo;
            o.ShipToAddress1 = docHeader.ShipToAddress1;
            o.ShipToAddress2 = docHeader.ShipToAddress2;
            o.ShipToAddress3 = docHeader.ShipToAddress3;
            o.ShipToAddress4 = docHeader.ShipToAddress4;
            o.ShipToAttention = docHeader.ShipToAttention;
            o.ShipToContact1 = docHeader.ShipToContact1;
            o.ShipToContact2 = docHeader.ShipToContact2;
            o.ShipToFax = docHeader.ShipToFax;
            o.ShipToPhone1 = docHeader.ShipToPhone1;
            o.ShipToPhone2 = docHeader.ShipToPhone2;
            o.ShipToShipVia = docHeader.ShipToShipVia;
            o.SSTExemptionCertNumber = string.Empty;
            o.Stamp = 0;
            if (CheckAcAccountDepartmentID && !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
            {
                o.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
            }
            //Add Header

            //Start Insert Details
            var valiDet = new SupplierPurchaseOrderSimple_GST_SGP_Validator();
            // Each line repeats the stock lookup, account fallback and department rules from
            // create. A missing stock therefore stops the call before the old order is touched.
            foreach (var detRow in docDetails)
            {
                // Getting Default Department and Job ID
                List<Acvw_AcStockCompany> stockParam = null;
                // stockParam starts as null here, but both branches assign it before the Count
                // check reads it.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    stockParam = new List<Acvw_AcStockCompany>() { new Acvw_AcStockCompany() { } };
                }
                else
                {
                    var stockParam1 = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: System.Data.DbType.String);

                    var stockUOMParam = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: System.Data.DbType.String);

                    stockParam = Db.SqlList<Acvw_AcStockCompany>($@"SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { systemCompanyParam, stockParam1, stockUOMParam });
                    // Also until this line used to get default department id               
                }

                if (stockParam.Count == 0)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var detailMsg = $"Stock not exists. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}";
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(property, detailMsg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
                //Returned Document Validation Checking
                tempresult = validator.Validate(request.SupplierPurchaseOrder);
                if (!tempresult.IsValid) throw tempresult.ToException();

                var o2 = new AcSupPurchaseOrderD();
                o2.AcSupPurchaseOrderDID = Guid.NewGuid().ToString();
                o2.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
                o2.ItemNo = detRow.ItemNo;
                o2.ItemDisplaySeq = detRow.ItemNo;
                o2.AcCompanyID = strCompanyId;
                o2.AcStockID = detRow.AcStockID;
                o2.AcStockUOMID = detRow.AcStockUOMID;
                o2.ItemUnitPrice = detRow.ItemUnitPrice;
                o2.ItemQuantity = detRow.ItemQuantity;
                o2.ItemGrossTotal = detRow.ItemGrossTotal;
                o2.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                o2.ItemDiscountAmount = detRow.ItemDiscountAmount;
                o2.ItemTotalPrice = detRow.ItemTotalPrice;
                o2.AcLocationID = docHeader.AcLocationID;
                o2.ItemCurrencyRate = 1;
                o2.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                o2.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                o2.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                o2.ItemRemark1 = detRow.ItemRemark1;
                o2.ItemRemark2 = string.Empty;
                o2.MatchIsActive = "N";
                o2.MatchType = string.Empty;
                o2.MatchDocumentNo = string.Empty;
                o2.MatchItemNo = 0;
                o2.CreateBy = ByUser;
                o2.CreateDate = DateTime.Now;
                o2.EditBy = ByUser;
                o2.EditDate = DateTime.Now;
                o2.Stamp = 0;
                o2.AcTaxID = detRow.AcTaxID;
                o2.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;
                o2.ItemIsCapitalGoods = "N";
                o2.ItemGSTPercent = detRow.ItemGSTPercent;
                o2.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
                o2.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
                o2.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
                o2.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                o2.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                o2.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                o2.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                o2.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                o2.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                o2.ItemGSTAmount = detRow.ItemGSTAmount;
                o2.ItemLocalGSTAmount = detRow.ItemGSTAmount;
                o2.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                o2.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                o2.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                o2.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                o2.ItemLocalTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                //Added Global All item account settings
                if (detRow.ItemQuantity < 0)
                {
                    // Here too a negative quantity takes the stock's return account first and the
                    // company's second, and a caller's account number on the line replaces either.
                    if (!string.IsNullOrEmpty(stockParam[0].AccountNoPurchaseReturn))
                        o2.AccountNoItem = stockParam[0].AccountNoPurchaseReturn;
                    else
                        o2.AccountNoItem = CompanySetting[0].AccountNoPurchaseReturn;
                }
                else
                {
                    if (!string.IsNullOrEmpty(stockParam[0].AccountNoPurchase))
                        o2.AccountNoItem = stockParam[0].AccountNoPurchase;
                    else
                        o2.AccountNoItem = CompanySetting[0].AccountNoPurchase;
                }
                if (isNeedCheckAccountIsExist == true)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                    {
                        o2.AccountNoItem = detRow.AccountNoItem;
                    }
                }
                o2.AccountNoGST = CompanySetting[0].AccountNoGSTInputControl;
                o2.AcAccountDepartmentID = CompanySetting[0].AcAccountDepartmentID;
                if (CheckAcAccountDepartmentID)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                    {
                        o2.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                    }
                }
                o2.AcAccountJobID = CompanySetting[0].AcAccountJobID;
                o2.AcTariffID = string.Empty;
                o2.StockBarcode = stockParam[0].StockBarcode;
                o2.ItemRemark3 = string.Empty;
                //End Default Department and Job ID

                //Add Details
                oDet.Add(o2);


            }



            //Void Document
            var dbTran = Db.OpenTransaction();
            try
            {
                // This delete runs only after every detail row has been built and every stock line
                // has passed validation. A bad request therefore fails before the existing order
                // is removed. If the insert below fails, the delete is rolled back with it.
                var stringBuilder = new StringBuilder();
                // The batch opens its own transaction inside the connection transaction from
                // dbTran. Under SQL Server a nested COMMIT TRAN only lowers the nesting count, so
                // the later Commit or Rollback on dbTran decides whether the delete stays.
                stringBuilder.AppendLine(@"BEGIN TRAN");
                // The matching rows are removed before the file, detail and header rows, all
                // inside one batch wrapped in BEGIN TRAN and COMMIT TRAN, so the child rows go
                // before the header they refer to.
                stringBuilder.AppendLine(@"EXEC dbo.pfPostSupPurchaseOrderMatchingDelete @DocumentNumber ");
                // File rows and detail rows are deleted before the header row that they refer to
                // by document number.
                stringBuilder.AppendLine(@"DELETE AcSupPurchaseOrderFile WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                stringBuilder.AppendLine(@"DELETE AcSupPurchaseOrderD WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                stringBuilder.AppendLine(@"DELETE AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                stringBuilder.AppendLine(@"COMMIT TRAN");

                var command = Db.CreateCommand();
                command.CommandText = stringBuilder.ToString();
                command.CommandType = CommandType.Text;
                // One DocumentNumber parameter serves all four statements in the batch.
                var param = Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID);
                command.Parameters.Add(param);
                command.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // The rollback undoes whatever part of the batch had run. The DocumentPosting
                // failure is then thrown at once, so the insert below never runs after a failed
                // delete.
                dbTran.Rollback();
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var detailMsg = $"Document failed to post. Document Number: {docHeader.AcSupPurchaseOrderMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(property, detailMsg, docHeader.AcSupPurchaseOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                //Returned Document Validation Checking
                tempresult = validator.Validate(request.SupplierPurchaseOrder);
                if (!tempresult.IsValid) throw tempresult.ToException();
            }
            //Finish Void Document

            //Begin Insert
            Db.SetCommandTimeout(600);
            // The re-created header and details are saved in one transaction with the delete above.
            // A failure rolls back this insert and the delete of the old order.
            try
            {
                // The new header and lines are saved while the transaction opened for the delete
                // is still open.
                Db.Save(o, references: false);

                foreach (AcSupPurchaseOrderD odet in oDet)
                {
                    Db.Save(odet, references: false);
                }

                // This single commit makes both the delete and the new rows permanent.
                dbTran.Commit();
            }
            catch (Exception ex)
            {
                dbTran.Rollback();

                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var detailMsg = $"Document failed to save. Document Number: {docHeader.AcSupPurchaseOrderMID}{ Environment.NewLine}{Environment.NewLine}{ex.Message}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(property, detailMsg, docHeader.AcSupPurchaseOrderMID, "DocumentSaving");
                    context.AddFailure(failure);
                });

                //Returned Document Validation Checking
                tempresult = validator.Validate(request.SupplierPurchaseOrder);
                if (!tempresult.IsValid) throw tempresult.ToException();
            }
            //End Insert

            //Begin Posting Document
            //If your procedure is direct Sql Text execution directly, command time out can use Db.SetCommandTimeout(600);
            //If your procedure is Sql Command Stored Procedure, please use Db.CreateCommand() as Command and command.CommandTimeout = 600;
            var strPostingSteps = string.Empty;
            try
            {
                strPostingSteps = "Posting Document";
                var command = Db.CreateCommand();
                // Matching for the new order runs after the commit. A failure here leaves the
                // re-created order stored.
                command.CommandText = @"EXEC dbo.pfPostSupPurchaseOrderMatching @DocumentNumber";
                command.CommandType = CommandType.Text;
                command.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID));
                command.ExecNonQuery();

                //WMS Export
                strPostingSteps = "Posting WMS Export";
                // The step label changes first, so a failure in this procedure is reported as
                // Posting WMS Export. The procedure runs only after matching has succeeded.
                var command2 = Db.CreateCommand();
                command2.CommandText = @"EXEC dbo.pfAcWMSBCSExportRemove @DocumentType, @DocumentNo";
                command2.CommandType = CommandType.Text;
                command2.Parameters.Add(Db.CreateParam("DocumentType", "Purchase Order"));
                command2.Parameters.Add(Db.CreateParam("DocumentNo", docHeader.AcSupPurchaseOrderMID));
                command2.ExecNonQuery();
            }
            catch (Exception ex)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var detailMsg = $"Document failed to post at [{strPostingSteps}]. Document Number: {docHeader.AcSupPurchaseOrderMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(property, detailMsg, docHeader.AcSupPurchaseOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                //Returned Document Validation Checking
                tempresult = validator.Validate(request.SupplierPurchaseOrder);
                if (!tempresult.IsValid) throw tempresult.ToException();
            }
            //End Posting Document

            //Return 
            var returnObject1 = new SupplierPurchaseOrderSimple_GST_SGP();
            returnObject1.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple_GST_SGP>(x => x.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID);
            returnObject1.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple_GST_SGP>().Where(x => x.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList();

            // Re-create answers with the create response type, holding the order as read back from
            // the database.
            return new CreateSupplierPurchaseOrderSimple_GST_SGP_Response
            {
                SupplierPurchaseOrder = returnObject1
            };
        }

        //BEGIN Validation
        private void CheckDepartmentIDIsExist(SupplierPurchaseOrderSimple_GST_SGP purchaseOrderSimple, ref SupplierPurchaseOrderSimple_GST_SGP_Validator validator)
        {
            // Reads the request's own header and details rather than the converted copies. Rules
            // are added to the caller's validator, nothing is thrown here, and the caller raises
            // them with its next Validate.
            var docHeader = purchaseOrderSimple.DocumentHeader;
            var docDetails = purchaseOrderSimple.DocumentDetails;

            //Header
            var headerAcAccountDepartmentID = docHeader.AcAccountDepartmentID;
            // An empty department ID is skipped. A non-empty ID that is not found adds a failure.
            if (!string.IsNullOrWhiteSpace(headerAcAccountDepartmentID) && DatabaseIsExist_AcAccountDepartmentID(headerAcAccountDepartmentID) == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var detailMsg = $"AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {docHeader.AcAccountDepartmentID}";
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(property, detailMsg, docHeader.AcAccountDepartmentID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            //Detail
            foreach (var detRow in docDetails)
            {
                // The item number is copied into a local so that each rule reports the number of
                // its own line.
                var currentItemNo = detRow.ItemNo;
                //AcAccountDepartmentID
                var detailAcAccountDepartmentID = detRow.AcAccountDepartmentID;
                // Each detail department is checked on its own. The message shows the header
                // department ID next to the item number.
                if (!string.IsNullOrWhiteSpace(detailAcAccountDepartmentID) && DatabaseIsExist_AcAccountDepartmentID(detailAcAccountDepartmentID) == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var detailMsg = $"Detail's AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {docHeader.AcAccountDepartmentID} ItemNo: {currentItemNo.ToString()}";
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(property, detailMsg, docHeader.AcAccountDepartmentID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }

        }

        /// <summary>
        /// The company is found from the header location, so an account number is valid only within
        /// that company's chart.
        /// </summary>
        private void CheckDetailAccountNoItemIsExist(SupplierPurchaseOrderSimple_GST_SGP purchaseOrderSimple, ref SupplierPurchaseOrderSimple_GST_SGP_Validator validator)
        {
            // Called only when at least one line has a non-blank account number. Each line is
            // still checked on its own.
            var docDetails = purchaseOrderSimple.DocumentDetails;
            var locCodeParam = Db.CreateParam("AcLocationID", purchaseOrderSimple.DocumentHeader.AcLocationID, dbType: System.Data.DbType.String);
            // The company is looked up again from the header location. This runs before the caller
            // reads the company for the settings.
            string strCompanyId = Db.Scalar<string>($"SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { locCodeParam });
            //Detail
            foreach (var detRow in docDetails)
            {
                var currentItemNo = detRow.ItemNo;
                //AccountNoItem
                var detailAccountNoItem = detRow.AccountNoItem;
                // An empty account number is skipped, and that line keeps the default account.
                if (!string.IsNullOrWhiteSpace(detailAccountNoItem) && DatabaseIsExist_DetailAccountNoItem(detailAccountNoItem, strCompanyId) == null)
                {
                    // The failure carries the account number as its attempted value and names the
                    // item number in the message.
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var detailMsg = $"Detail's AccountNoItem not exists. AccountNoItem ID: {detailAccountNoItem} ItemNo: {currentItemNo.ToString()}";
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(property, detailMsg, detailAccountNoItem, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }

        }

        /// <summary>
        /// Returns null when the department is not found. Callers test for null.
        /// </summary>
        private object DatabaseIsExist_AcAccountDepartmentID(string departmentID)
        {
            //Database Validation
            var checkIsExistsHeader = Db.CreateCommand();
            // Departments are looked up with no company filter, so an ID that exists under any
            // company passes.
            checkIsExistsHeader.CommandText = @"SELECT 1 As Record FROM AcAccountDepartment WHERE AcAccountDepartmentID = @AcAccountDepartmentID";
            checkIsExistsHeader.CommandType = CommandType.Text;
            var isHearderExistsParam = Db.CreateParam("AcAccountDepartmentID", departmentID, typeof(string));
            checkIsExistsHeader.Parameters.Add(isHearderExistsParam);

           // ExecuteScalar gives 1 for a found row and null when there is none.
           return checkIsExistsHeader.ExecuteScalar();
           
        }

        /// <summary>
        /// Returns null when the account number does not exist for the given company.
        /// </summary>
        private object DatabaseIsExist_DetailAccountNoItem(string AccountNoItem, string AcCompanyID)
        {
            //Database Validation
            var checkIsExistsDetail = Db.CreateCommand();
            // Both the account number and the company must match. The same number under another
            // company returns no row.
            checkIsExistsDetail.CommandText = @"SELECT 1 As Record FROM AcAccountChart WHERE AccountNo = @AccountNo AND AcCompanyID = @AcCompanyID";
            checkIsExistsDetail.CommandType = CommandType.Text;
            var isHearderExistsParam = Db.CreateParam("AccountNo", AccountNoItem, typeof(string));
            var isCompanyIDExistsParam = Db.CreateParam("AcCompanyID", AcCompanyID, typeof(string));
            checkIsExistsDetail.Parameters.Add(isHearderExistsParam);
            checkIsExistsDetail.Parameters.Add(isCompanyIDExistsParam);

            return checkIsExistsDetail.ExecuteScalar();

        }

        //END Validation

    }

}
