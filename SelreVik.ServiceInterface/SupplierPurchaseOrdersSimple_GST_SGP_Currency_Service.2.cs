/*
 * Handles create, cancel and re-create requests for supplier purchase orders carrying a currency
 * rate and GST amounts, writing AcSupPurchaseOrderM and AcSupPurchaseOrderD rows through OrmLite.
 * Create and re-create share one path: a mandatory-field validator runs first, then database
 * existence checks are queued as custom rules on a second validator, header totals are summed from
 * the request rows, each row gets a stock lookup and ledger account, the document is saved in a
 * transaction, and the matching procedure is run. Cancel checks that the order exists and is
 * unmatched, then runs void procedures and stamps the edit fields. The second validator is the
 * shared state: a check adds a rule only when it fails, each later Validate call re-runs every
 * queued rule, and any failure ends the request by throwing. The two private helpers add
 * department and chart-of-accounts checks to that same validator instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every operation in this service needs an authenticated session, and each Post also demands
    /// its own permission string: ADD for create, UPDATE for cancel and re-create.
    /// </summary>
    [Authenticate]
    public class SupplierPurchaseOrdersSimple_GST_SGP_Currency_Service : ServiceStack.Service
    {
        private const int PageCount = 20;

        // Create //
        [RequiredPermission("SupplierPurchaseOrder-Transaction.ADD")]
        public object Post(CreateSupplierPurchaseOrderSimple_GST_SGP_Currency request)
        {
            // ConvertTo maps the request header onto a fresh instance of the same type. docHeader
            // supplies the IDs, rate, dates and remarks, while header below is the persisted
            // entity, filled in field by field.
            AcSupPurchaseOrderMSimple_GST_SGP_Currency docHeader = request.SupplierPurchaseOrder.DocumentHeader.ConvertTo<AcSupPurchaseOrderMSimple_GST_SGP_Currency>();
            // The request rows drive both the header sums and the detail entities, one
            // AcSupPurchaseOrderD per row. An empty list gives zero totals, because Sum over no
            // items returns 0, and it saves a header with no details.
            List<AcSupPurchaseOrderDSimple_GST_SGP_Currency> docDetail = request.SupplierPurchaseOrder.DocumentDetails.ConvertTo<List<AcSupPurchaseOrderDSimple_GST_SGP_Currency>>();
            // header starts empty, so any entity field that is not assigned below is saved with
            // its type's default value.
            AcSupPurchaseOrderM header = new AcSupPurchaseOrderM();
            List<AcSupPurchaseOrderD> details = new List<AcSupPurchaseOrderD>();

            //********START: Validation Group*********//

            //Mandatory field checking
            SupplierPurchaseOrderSimple_GST_SGP_Currency_Add_Validator mandatoryFieldValidator = new SupplierPurchaseOrderSimple_GST_SGP_Currency_Add_Validator();
            ValidationResult validationResult = new ValidationResult();
            // The mandatory-field pass uses its own validator and runs before any database lookup,
            // so a request with missing fields is rejected without touching the database.
            validationResult = mandatoryFieldValidator.Validate(request.SupplierPurchaseOrder);

            if (!validationResult.IsValid)
            {
                // ToException turns the result into a ServiceStack validation exception that
                // carries every failure, and it ends the request here.
                throw validationResult.ToException();
            }

            // This validator gathers the database checks. Each check below queues a rule only when
            // it finds a problem, and the whole set is validated in one call once all header-level
            // checks have run.
            SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator validator = new SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator();

            //Check if duplicate AcSupPurchaseOrderMID
            IDbCommand duplicateCmd = Db.CreateCommand();
            // SELECT 1 returns a single value when a row matches, and ExecuteScalar returns null
            // when no row matches. So a non-null result means the order number is already in use.
            duplicateCmd.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
            duplicateCmd.CommandType = CommandType.Text;
            IDbDataParameter paramDuplicateAcSupPurchaseOrderMID = Db.CreateParam("AcSupPurchaseOrderMID", docHeader.AcSupPurchaseOrderMID, typeof(string));
            duplicateCmd.Parameters.Add(paramDuplicateAcSupPurchaseOrderMID);
            // An existing order number blocks creation. The rule closes over docHeader, so its
            // message and attempted value both carry the requested order number, with error code
            // RecordExists.
            if (duplicateCmd.ExecuteScalar() != null)
            {
                // The custom rule targets the whole object (r => r) and adds its failure every
                // time it runs, so queuing it is enough to make the next Validate fail. All the
                // existence checks in this class follow this pattern.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    // BuildPropertyName prefixes IsExists with the current property chain, which
                    // gives clients a fixed key for existence failures, separate from the codes
                    // used for saving and posting.
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string msg = string.Format("Record already exists. SalesOrder Number: {0}", docHeader.AcSupPurchaseOrderMID);
                    ValidationFailure validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "RecordExists");
                    context.AddFailure(validationFailure);
                });
            }

            //Check if location exist
            IDbCommand location_Command = Db.CreateCommand();
            // The location must exist, because the owning company is later read from AcLocation by
            // the same ID. Every company-level default depends on that lookup.
            location_Command.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            location_Command.CommandType = CommandType.Text;
            IDbDataParameter paramLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            location_Command.Parameters.Add(paramLocationID);
            // A null scalar means no AcLocation row. The failure is queued now and reported
            // together with any other existence failures.
            if (location_Command.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string msg = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    ValidationFailure validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                    context.AddFailure(validationFailure);
                });
            }

            //Check if supplier exist
            IDbCommand cust_Command = Db.CreateCommand();
            // The supplier must exist, because its row later supplies the header's payment term
            // and currency.
            cust_Command.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            cust_Command.CommandType = CommandType.Text;
            IDbDataParameter paramAcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string));
            cust_Command.Parameters.Add(paramAcSupplierID);
            if (cust_Command.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string msg = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                    ValidationFailure validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                    context.AddFailure(validationFailure);
                });
            }

            // Check Department
            bool reqDoNotHaveDepartment = !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID);
            // reqDoNotHaveDepartment is true when the header names a department, meaning the value
            // is non-blank. Only then are department IDs checked. The same flag later gates both
            // the header override and each row's override, so a detail department given with a
            // blank header department is neither checked nor used.
            if (reqDoNotHaveDepartment)
            {
                // The helper runs its lookups immediately and adds its rules to this same
                // validator instance. Its failures surface in the combined Validate call below.
                CheckDepartmentIDIsExist(request.SupplierPurchaseOrder, ref validator);
            }

            // Check AccountNo Item
            bool reqHaveAccountNoItem = false;
            // One non-blank AccountNoItem on any row switches on the chart-of-accounts check for
            // every row that supplies one.
            foreach (AcSupPurchaseOrderDSimple_GST_SGP_Currency tempDetRow in docDetail)
            {
                if (!string.IsNullOrWhiteSpace(tempDetRow.AccountNoItem))
                {
                    reqHaveAccountNoItem = true;
                    break;
                }
            }

            // reqHaveAccountNoItem also gates the per-row account override further down. Because
            // the chart check runs whenever the flag is set, every non-blank row account that is
            // used has first been checked against the chart of accounts.
            if (reqHaveAccountNoItem)
            {
                // The helper resolves the company from the location on its own and checks each
                // non-blank AccountNoItem against that company's chart.
                CheckDetailAccountNoItemIsExist(request.SupplierPurchaseOrder, ref validator);
            }

            // Every rule queued so far runs here. If no check queued a rule, this passes and the
            // document is built. Otherwise all failures found so far are reported together.
            validationResult = validator.Validate(request.SupplierPurchaseOrder);

            if (!validationResult.IsValid)
            {
                // A single throw reports every existence failure at once. For example, a missing
                // location and a missing supplier produce two failures in the same response.
                throw validationResult.ToException();
            }

            //***********************************//

            IDbDataParameter paramLocation = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);

            // The location's company scopes the system settings, the stock lookup and each
            // detail's AcCompanyID. The location was already shown to exist, so a row is found.
            string stringAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { paramLocation });
            // The fixed text WEB API is written to CreateBy and EditBy on the header and on every
            // detail. It is not the name of the authenticated user.
            string createUpdateBy = "WEB API";
            List<AcCompanySystemSetting> companySetting = null;
            IDbDataParameter paramAcCompany = Db.CreateParam("AcCompanyID", stringAcCompanyID, dbType: DbType.String);
            // The company settings supply default trade, tax, discount, purchase, return and GST
            // accounts plus a default department and job. Every read below uses companySetting[0],
            // so the company must have a settings row; an empty list makes that index throw.
            companySetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeCreditorControl, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTInputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { paramAcCompany });

            List<AcSupplier> supDefaultSetting = null;
            IDbDataParameter paramSupID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, dbType: DbType.String);
            // The supplier row was shown to exist, so supDefaultSetting[0] is present. It gives
            // the header its term and currency, while the currency rate comes from the request.
            supDefaultSetting = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new[] { paramSupID });

            // These start from the company default department and job. The header department may
            // be replaced by the request's department further down.
            header.AcAccountDepartmentID = companySetting[0].AcAccountDepartmentID;
            header.AcAccountJobID = companySetting[0].AcAccountJobID;
            header.AcCompanyID = stringAcCompanyID;
            header.AccountNoDiscount = companySetting[0].AccountNoPurchaseDiscount;
            header.AccountNoTax = companySetting[0].AccountNoPurchaseTax;
            header.AccountNoTrade = companySetting[0].AccountNoTradeCreditorControl;
            // The document currency is always the supplier's currency, whatever currency the
            // client assumed. Only CurrencyRate is taken from the request.
            header.AcCurrencyID = supDefaultSetting[0].AcCurrencyID;
            header.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
            header.AcLocationID = docHeader.AcLocationID;
            header.AcSupplierID = docHeader.AcSupplierID;
            header.AcTermID = supDefaultSetting[0].AcTermID;
            header.CreateBy = createUpdateBy;
            header.CreateDate = DateTime.Now;
            header.CurrencyRate = docHeader.CurrencyRate;
            // Header totals are sums of the amounts the client sent for each row. The service does
            // not recompute them from unit price, quantity or GST percent, so rows that do not
            // agree are stored as given.
            header.DocumentItemGrossTotal = docDetail.Sum(item => item.ItemGrossTotal);
            header.DocumentItemDiscountTotal = docDetail.Sum(item => item.ItemDiscountAmount);
            header.DocumentItemTotalPrice = docDetail.Sum(item => item.ItemTotalPrice);
            // Net amount is the total price plus GST. Example: rows with ItemTotalPrice 100.00 and
            // 50.00 and ItemGSTAmount 7.00 and 3.50 give 150.00 + 10.50 = 160.50.
            header.DocumentNetAmount = header.DocumentItemTotalPrice + (docDetail.Sum(item => item.ItemGSTAmount));
            header.DocumentCentBalance = docHeader.DocumentCentBalance;
            // The cent balance is a rounding adjustment added on top of the net amount. Continuing
            // the example, a cent balance of 0.05 gives a final amount of 160.55.
            header.DocumentFinalAmount = header.DocumentNetAmount + header.DocumentCentBalance;
            // .Date drops the time of day, so a document dated 14:30 is stored at midnight of the
            // same date. The delivery date is treated the same way.
            header.DocumentDate = docHeader.DocumentDate.Date;
            header.DeliveryDate = docHeader.DeliveryDate.Date;
            // The document-level discount is always zero with an empty type. Only item discounts,
            // summed from the rows, reduce the totals.
            header.DocumentDiscountAmount = 0.00M;
            header.DocumentDiscountType = "";
            header.DocumentItemDiscountAmountWithGST = docDetail.Sum(item => item.ItemDiscountAmountWithGST);
            header.DocumentItemDiscountAmountWithoutGST = docDetail.Sum(item => item.ItemDiscountAmountWithoutGST);
            header.DocumentItemGrossTotalWithGST = docDetail.Sum(item => item.ItemGrossTotalWithGST);
            header.DocumentItemGrossTotalWithoutGST = docDetail.Sum(item => item.ItemGrossTotalWithoutGST);
            header.DocumentItemGSTAmount = docDetail.Sum(item => item.ItemGSTAmount);
            header.DocumentItemLocalGSTAmount = docDetail.Sum(item => item.ItemLocalGSTAmount);
            header.DocumentItemTotalPriceWithGST = docDetail.Sum(item => item.ItemTotalPriceWithGST);
            header.DocumentItemTotalPriceWithoutGST = docDetail.Sum(item => item.ItemTotalPriceWithoutGST);
            header.DocumentLocalItemDiscountTotalWithGST = docDetail.Sum(item => item.ItemLocalDiscountAmountWithGST);
            header.DocumentLocalItemDiscountTotalWithoutGST = docDetail.Sum(item => item.ItemLocalDiscountAmountWithoutGST);
            header.DocumentLocalItemGrossTotal = docDetail.Sum(item => item.ItemLocalGrossTotal);
            header.DocumentLocalItemGrossTotalWithGST = docDetail.Sum(item => item.ItemLocalGrossTotalWithGST);
            header.DocumentLocalItemGrossTotalWithoutGST = docDetail.Sum(item => item.ItemLocalGrossTotalWithoutGST);
            header.DocumentLocalItemTotalPrice = docDetail.Sum(item => item.ItemLocalTotalPrice);
            // Local net amount is built from the rows' own local figures: local total price plus
            // local GST. It is not DocumentNetAmount times the rate, so any per-row rounding the
            // client applied carries through unchanged.
            header.DocumentLocalNetAmount = docDetail.Sum(item => item.ItemLocalTotalPrice) + docDetail.Sum(item => item.ItemLocalGSTAmount);
            // The cent balance is the only local amount converted here. It is rounded to two
            // places, with halves going away from zero. For example, 0.05 × 0.5 = 0.025 becomes
            // 0.03, where banker's rounding would give 0.02, and 0.05 × 1.35 = 0.0675 becomes
            // 0.07.
            header.DocumentLocalCentBalance = Math.Round(docHeader.DocumentCentBalance * docHeader.CurrencyRate, 2, MidpointRounding.AwayFromZero);
            header.DocumentLocalDiscountAmount = 0.00M;
            // Local final amount mirrors the foreign-currency final: local net plus the rounded
            // local cent balance.
            header.DocumentLocalFinalAmount = header.DocumentLocalNetAmount + header.DocumentLocalCentBalance;
            header.DocumentNote = "";
            header.DocumentRemark = docHeader.DocumentRemark;
            header.EditBy = createUpdateBy;
            header.EditDate = DateTime.Now;
            header.ExtraRemark1 = docHeader.ExtraRemark1;
            header.ExtraRemark2 = docHeader.ExtraRemark2;
            header.ExtraRemark3 = docHeader.ExtraRemark3;
            header.ExtraRemark4 = docHeader.ExtraRemark4;
            // A new order is stored as not cancelled. The GST flag comes from the request, while
            // the SLT and SVT flags are always N.
            header.IsCancel = "N";
            header.IsEnableGST = docHeader.IsEnableGST;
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
            // Orders created through this service always carry the purchase group SYSTEM.
            header.AcPurchaseGroupMID = "SYSTEM";

            // If have department
            if (reqDoNotHaveDepartment && !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
            {
                // The second condition repeats the flag's own test. The company default department
                // is kept whenever the header department is blank.
                header.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
            }

            // For each request row: look up the stock, fail fast if it is missing, copy the
            // amounts into a new entity, choose the ledger account, then add the entity to
            // details. Nothing is saved until every row has passed.
            foreach (var detRow in docDetail)
            {
                List<Acvw_AcStockCompany> acStockCompany = new List<Acvw_AcStockCompany>();
                // A row whose stock and UOM IDs are both the empty string counts as miscellaneous.
                // It gets a blank stock placeholder, so the count is 1 and the later [0] reads
                // work. A null ID does not equal "", so it goes to the lookup, as does a row with
                // only one of the two IDs blank.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "") //Miscellaneous
                {
                    var stock = new Acvw_AcStockCompany();
                    acStockCompany.Add(stock);
                }
                else
                {
                    var paramAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                    var paramAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);
                    // The lookup requires the stock and UOM pair to exist for this company. The
                    // paramAcCompany instance created for the settings query is reused on every
                    // iteration.
                    acStockCompany = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { paramAcCompany, paramAcStockID, paramAcStockUOMID });
                }

                // No row means this stock and UOM pair is unknown for the company. The rule is
                // queued, and the Validate just below throws for this row before any later row is
                // checked.
                if (acStockCompany.Count == 0)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string msg = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        ValidationFailure validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                        context.AddFailure(validationFailure);
                    });
                }

                //***********************************//

                validationResult = validator.Validate(request.SupplierPurchaseOrder);

                // Validating inside the loop re-runs all queued rules on each pass and throws at
                // the first missing stock. The details already built are discarded, since nothing
                // has been written yet.
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }

                //***********************************//

                AcSupPurchaseOrderD det = new AcSupPurchaseOrderD();
                // Each detail gets a new GUID, so every save, including a re-create, produces
                // fresh detail IDs.
                det.AcSupPurchaseOrderDID = Guid.NewGuid().ToString();
                det.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
                det.ItemNo = detRow.ItemNo;
                // The display sequence is a copy of the client's ItemNo. ItemNo also orders the
                // details in the returned document.
                det.ItemDisplaySeq = detRow.ItemNo;
                det.AcCompanyID = stringAcCompanyID;
                det.AcStockID = detRow.AcStockID;
                det.AcStockUOMID = detRow.AcStockUOMID;
                det.ItemUnitPrice = detRow.ItemUnitPrice;
                det.ItemQuantity = detRow.ItemQuantity;
                det.ItemGrossTotal = detRow.ItemGrossTotal;
                det.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                det.ItemDiscountAmount = detRow.ItemDiscountAmount;
                det.ItemTotalPrice = detRow.ItemTotalPrice;
                det.AcLocationID = docHeader.AcLocationID;
                // Every row takes the header's currency rate. Any rate the client set on a row is
                // not used.
                det.ItemCurrencyRate = docHeader.CurrencyRate;
                det.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                det.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                det.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                det.ItemRemark1 = detRow.ItemRemark1;
                det.ItemRemark2 = "";
                // Matching fields start inactive and empty for every row. They are not taken from
                // the request.
                det.MatchIsActive = "N";
                det.MatchType = "";
                det.MatchDocumentNo = "";
                det.MatchItemNo = 0;
                det.CreateBy = createUpdateBy;
                det.CreateDate = DateTime.Now;
                det.EditBy = createUpdateBy;
                det.EditDate = DateTime.Now;
                det.Stamp = 0;
                det.AcTaxID = detRow.AcTaxID;
                det.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;
                det.ItemIsCapitalGoods = "N";
                det.ItemGSTPercent = detRow.ItemGSTPercent;
                det.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
                det.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
                det.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
                det.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                det.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                det.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                det.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                det.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                det.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                det.ItemGSTAmount = detRow.ItemGSTAmount;
                det.ItemLocalGSTAmount = detRow.ItemLocalGSTAmount;
                det.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotalWithGST;
                det.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotalWithoutGST;
                det.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmountWithGST;
                det.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmountWithoutGST;
                det.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPriceWithGST;
                det.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPriceWithoutGST;

                // The account depends on the sign of the quantity. A negative quantity uses the
                // purchase-return account, and zero or positive uses the purchase account. In both
                // cases the stock's own account wins when it is non-empty, otherwise the company
                // default applies. Example: quantity -3 with no return account on the stock gives
                // the company's AccountNoPurchaseReturn.
                if (detRow.ItemQuantity < 0)
                {
                    // For a miscellaneous row, acStockCompany[0] is the blank placeholder, so the
                    // branch depends on what a new Acvw_AcStockCompany holds in this field.
                    if (!string.IsNullOrEmpty(acStockCompany[0].AccountNoPurchaseReturn))
                    {
                        det.AccountNoItem = acStockCompany[0].AccountNoPurchaseReturn;
                    }
                    else
                    {
                        det.AccountNoItem = companySetting[0].AccountNoPurchaseReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(acStockCompany[0].AccountNoPurchase))
                    {
                        det.AccountNoItem = acStockCompany[0].AccountNoPurchase;
                    }
                    else
                    {
                        det.AccountNoItem = companySetting[0].AccountNoPurchase;
                    }
                }

                // If have acc. No. item
                if (reqHaveAccountNoItem && !string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    // A non-blank account number in the request replaces the derived one. Because
                    // the flag is set, that number has already been checked against the company
                    // chart. A blank row account keeps the derived value.
                    det.AccountNoItem = detRow.AccountNoItem;
                }

                // The GST account is always the company's GST input control account. The request
                // cannot override it.
                det.AccountNoGST = companySetting[0].AccountNoGSTInputControl;
                det.AcAccountDepartmentID = companySetting[0].AcAccountDepartmentID;

                // If have department
                if (reqDoNotHaveDepartment && !string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                {
                    // A row department replaces the company default only when the header also
                    // named a department. With a blank header department, row departments are
                    // ignored.
                    det.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                }

                det.AcAccountJobID = companySetting[0].AcAccountJobID;
                det.AcTariffID = "";
                // The barcode comes from the stock view row. A miscellaneous row gets whatever the
                // placeholder holds.
                det.StockBarcode = acStockCompany[0].StockBarcode;
                det.ItemRemark3 = "";
                details.Add(det);
            }

            //***********************************//
            // SAVE DOCUMENT
            //***********************************//
            Db.SetCommandTimeout(600);
            // One transaction covers the header and all detail saves, so they are committed
            // together or not at all.
            IDbTransaction dbTrans = Db.OpenTransaction();
            try
            {
                //--------------------------------------------------
                //save the header
                //--------------------------------------------------
                Db.Save(header);
                //--------------------------------------------------
                //save the detail
                //--------------------------------------------------
                foreach (AcSupPurchaseOrderD detRow in details)
                {
                    // OrmLite's Save inserts or updates each row by its primary key. Details are
                    // saved in request order after the header.
                    Db.Save(detRow);
                }

                // The commit makes the document permanent before posting starts. A posting failure
                // later does not remove it.
                dbTrans.Commit();
            }
            catch (Exception ex)
            {
                // After the rollback, the queued rule always adds a failure, so the Validate below
                // always throws. The request ends with a DocumentSaving failure whose message
                // carries the database error text, and posting never runs.
                dbTrans.Rollback();
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    string msg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "DocumentSaving");
                    context.AddFailure(validationFailure);
                });
                //***********************************//
                validationResult = validator.Validate(request.SupplierPurchaseOrder);

                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }
                //***********************************//
            }

            //***********************************//
            // POST DOCUMENT
            //***********************************//
            string strPostingSteps = "";
            try
            {
                // The step label is included in the posting failure message. This method has one
                // step, so it always reads Posting Document.
                strPostingSteps = "Posting Document";
                IDbCommand cmdmatching = Db.CreateCommand();
                // The matching procedure runs after the commit and outside any transaction. If it
                // fails, the saved order stays in the database and the client gets a
                // DocumentPosting failure.
                cmdmatching.CommandText = "EXEC dbo.pfPostSupPurchaseOrderMatching @DocumentNumber";
                cmdmatching.CommandType = CommandType.Text;
                cmdmatching.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID));
                cmdmatching.ExecNonQuery();
            }
            catch (Exception ex)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string msg = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "DocumentPosting");
                    context.AddFailure(validationFailure);
                });
                //***********************************//
                validationResult = validator.Validate(request.SupplierPurchaseOrder);

                if (!validationResult.IsValid)
                {
                    // This throw always happens once the posting rule is queued. The saved header
                    // and details remain.
                    throw validationResult.ToException();
                }
            }

            //***********************************//
            // Send object back to client
            //***********************************//
            SupplierPurchaseOrderSimple_GST_SGP_Currency DBDocument = new SupplierPurchaseOrderSimple_GST_SGP_Currency();
            //Get Document Header
            DBDocument.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple_GST_SGP_Currency>(x => x.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID);
            //Get Document Details
            DBDocument.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple_GST_SGP_Currency>().Where(o => o.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList();

            // The response carries the document as reloaded above, not the request. The header
            // comes from Db.Single. The rows come from a Select with no predicate, then are
            // filtered by order number and ordered by ItemNo in memory.
            return new CreateSupplierPurchaseOrderSimple_GST_SGP_Currency_Response
            {
                SupplierPurchaseOrder = DBDocument
            };
        }

        // Cancel //
        [RequiredPermission("SupplierPurchaseOrder-Transaction.UPDATE")]
        public object Post(CancelSupplierPurchaseOrderSimple_GST_SGP_Currency request)
        {
            // Param
            var orderNo = request.AcSupPurchaseOrderMID;
            // The fixed text WEB API is passed to the void procedure as AcUserID and written to
            // EditBy on the header and the details.
            var updateUser = "WEB API";

            //********START: Validation Group*********//
            ValidationResult validationResult = new ValidationResult();

            // Cancel uses only the database-check validator. There is no mandatory-field pass,
            // because the request carries just the order number.
            SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator validator = new SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator();

            //Check if AcSupPurchaseOrderMID exists
            IDbCommand duplicateCmd = Db.CreateCommand();
            // Same existence query as create, but here a missing row is the failure case.
            duplicateCmd.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
            duplicateCmd.CommandType = CommandType.Text;
            IDbDataParameter paramDuplicateAcSupPurchaseOrderMID = Db.CreateParam("AcSupPurchaseOrderMID", orderNo, typeof(string));
            duplicateCmd.Parameters.Add(paramDuplicateAcSupPurchaseOrderMID);
            // A null result means there is no such order. The failure is queued and reported once
            // the loaded document is validated.
            if (duplicateCmd.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string msg = string.Format("Record not exists. SalesOrder Number: {0}", orderNo);
                    ValidationFailure validationFailure = new ValidationFailure(propertyName, msg, orderNo, "RecordNotExists");
                    context.AddFailure(validationFailure);
                });
            }

            //Check if matched
            IDbCommand matched_Command = Db.CreateCommand();
            // Any purchase-order match header with TotalMatchQuantity above zero means the order
            // is already partly or fully matched, and cancelling is refused.
            matched_Command.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderMatchH WHERE DocumentNo = @AcSupPurchaseOrderMID AND DocumentType = 'Purchase Order' AND TotalMatchQuantity > 0";
            matched_Command.CommandType = CommandType.Text;
            IDbDataParameter paramMatchedAcSupPurchaseOrderMID = Db.CreateParam("AcSupPurchaseOrderMID", orderNo, typeof(string));
            matched_Command.Parameters.Add(paramMatchedAcSupPurchaseOrderMID);
            // A non-null result queues the RecordMatched failure. An order that does not exist and
            // one that is matched can be reported together.
            if (matched_Command.ExecuteScalar() != null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    string msg = string.Format("Not allowed to cancel since record already been matched. SalesOrder Number: {0}", orderNo);
                    ValidationFailure validationFailure = new ValidationFailure(propertyName, msg, orderNo, "RecordMatched");
                    context.AddFailure(validationFailure);
                });
            }

            //***********************************//

            SupplierPurchaseOrderSimple_GST_SGP_Currency DBDocument = new SupplierPurchaseOrderSimple_GST_SGP_Currency();
            //Get Document Header
            DBDocument.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple_GST_SGP_Currency>(x => x.AcSupPurchaseOrderMID == orderNo);
            //Get Document Details
            DBDocument.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple_GST_SGP_Currency>(x => x.AcSupPurchaseOrderMID == orderNo).OrderBy(p => p.ItemNo).ToList();

            // The rules run against the document loaded from the database, not the request. That
            // same DBDocument, loaded before any cancel step runs, is what the response returns.
            validationResult = validator.Validate(DBDocument);

            if (!validationResult.IsValid)
            {
                // Throwing here stops the request before any void procedure runs, so a missing or
                // matched order is left untouched.
                throw validationResult.ToException();
            }

            //***********************************//

            //***********************************//
            // POST DOCUMENT
            //***********************************//

            try
            {
                // No transaction is opened around these commands. They run in order as issued:
                // void the matching, cancel the WMS records, then stamp the edit fields. A failure
                // stops the remaining steps, and this method does not undo the earlier ones.
                IDbCommand cmdCancel = Db.CreateCommand();
                cmdCancel.CommandText = "pfAcDocumentMatchHVoidDocument";
                // The command is a stored procedure, and its parameters bind by name: DocumentNo,
                // DocumentType and AcUserID.
                cmdCancel.CommandType = CommandType.StoredProcedure;
                IDbDataParameter paramDocNo = Db.CreateParam("DocumentNo", orderNo);
                IDbDataParameter paramDocType = Db.CreateParam("DocumentType", "Purchase Order");
                IDbDataParameter paramAcUserID = Db.CreateParam("AcUserID", updateUser);
                cmdCancel.Parameters.Add(paramDocNo);
                cmdCancel.Parameters.Add(paramDocType);
                cmdCancel.Parameters.Add(paramAcUserID);
                cmdCancel.ExecNonQuery();

                IDbCommand cmdCancel1 = Db.CreateCommand();
                // The second procedure receives the same order number and document type, but no
                // user.
                cmdCancel1.CommandText = "pfAcWMSBCSCancelVoidDocument";
                cmdCancel1.CommandType = CommandType.StoredProcedure;
                IDbDataParameter paramDocNo1 = Db.CreateParam("DocumentNo", orderNo);
                IDbDataParameter paramDocType1 = Db.CreateParam("DocumentType", "Purchase Order");
                cmdCancel1.Parameters.Add(paramDocNo1);
                cmdCancel1.Parameters.Add(paramDocType1);
                cmdCancel1.ExecNonQuery();

                StringBuilder update_Stmt = new StringBuilder();
                // EditDate uses GETDATE, the database server's clock. Create and re-create stamp
                // dates with DateTime.Now on the web server.
                update_Stmt.AppendLine("UPDATE AcSupPurchaseOrderM SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID");
                update_Stmt.AppendLine("UPDATE AcSupPurchaseOrderD SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID");

                IDbCommand cmdCancelUpdEditBy = Db.CreateCommand();
                // Both UPDATE statements run as one batch, and they share the EditBy and
                // order-number parameters.
                cmdCancelUpdEditBy.CommandText = update_Stmt.ToString();
                cmdCancelUpdEditBy.CommandType = CommandType.Text;
                IDbDataParameter paramMID = Db.CreateParam("AcSupPurchaseOrderMID", orderNo);
                IDbDataParameter paramEditBy = Db.CreateParam("EditBy", updateUser);
                cmdCancelUpdEditBy.Parameters.Add(paramMID);
                cmdCancelUpdEditBy.Parameters.Add(paramEditBy);
                cmdCancelUpdEditBy.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // The rule always fails, so any exception from the three cancel commands ends the
                // request with a DocumentPosting failure that includes the database error text.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string msg = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", orderNo, Environment.NewLine, ex.Message);
                    ValidationFailure validationFailure = new ValidationFailure(propertyName, msg, orderNo, "DocumentPosting");
                    context.AddFailure(validationFailure);
                });
                //***********************************//
                validationResult = validator.Validate(DBDocument);

                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }
            }

            //***********************************//
            // Send object back to client
            //***********************************//
            return new CancelSupplierPurchaseOrderSimple_GST_SGP_Currency_Response
            {
                SupplierPurchaseOrder = DBDocument
            };
        }

        // ReCreate //
        [RequiredPermission("SupplierPurchaseOrder-Transaction.UPDATE")]
        public object Post(ReCreateSupplierPurchaseOrderSimple_GST_SGP_Currency request)
        {
            // Re-create replaces an existing order. It runs the same validation and construction
            // as create, also checks that the order exists and is unmatched, then deletes the old
            // rows and saves the rebuilt ones.
            AcSupPurchaseOrderMSimple_GST_SGP_Currency docHeader = request.SupplierPurchaseOrder.DocumentHeader.ConvertTo<AcSupPurchaseOrderMSimple_GST_SGP_Currency>();
            List<AcSupPurchaseOrderDSimple_GST_SGP_Currency> docDetail = request.SupplierPurchaseOrder.DocumentDetails.ConvertTo<List<AcSupPurchaseOrderDSimple_GST_SGP_Currency>>();
            AcSupPurchaseOrderM header = new AcSupPurchaseOrderM();
            List<AcSupPurchaseOrderD> details = new List<AcSupPurchaseOrderD>();

            //********START: Validation Group*********//

            //Mandatory field checking
            SupplierPurchaseOrderSimple_GST_SGP_Currency_Add_Validator mandatoryFieldValidator = new SupplierPurchaseOrderSimple_GST_SGP_Currency_Add_Validator();
            ValidationResult validationResult = new ValidationResult();
            // The same mandatory-field validator as create is used, so a re-create request must be
            // a complete document, not just the changed fields.
            validationResult = mandatoryFieldValidator.Validate(request.SupplierPurchaseOrder);

            if (!validationResult.IsValid)
            {
                throw validationResult.ToException();
            }

            SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator validator = new SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator();

            //Check if AcSupPurchaseOrderMID exists
            IDbCommand duplicateCmd = Db.CreateCommand();
            duplicateCmd.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
            duplicateCmd.CommandType = CommandType.Text;
            IDbDataParameter paramDuplicateAcSupPurchaseOrderMID = Db.CreateParam("AcSupPurchaseOrderMID", docHeader.AcSupPurchaseOrderMID, typeof(string));
            duplicateCmd.Parameters.Add(paramDuplicateAcSupPurchaseOrderMID);
            // The order must already exist, the reverse of create's duplicate check.
            if (duplicateCmd.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string msg = string.Format("Record not exists. SalesOrder Number: {0}", docHeader.AcSupPurchaseOrderMID);
                    ValidationFailure validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "RecordExists");
                    context.AddFailure(validationFailure);
                });
            }

            //Check if matched
            IDbCommand matched_Command = Db.CreateCommand();
            // Matched orders cannot be re-created, since re-creation deletes their matching rows.
            // TOP 1 returns a document number when any matching row exists and null otherwise.
            matched_Command.CommandText = "SELECT TOP 1 DocumentNo FROM AcSupPurchaseOrderMatchH WHERE TotalMatchQuantity > 0 AND DocumentType = @DocumentType AND DocumentNo = @DocumentNo";
            matched_Command.CommandType = CommandType.Text;
            IDbDataParameter paramMatchedAcSupPurchaseOrderMID = Db.CreateParam("DocumentNo", docHeader.AcSupPurchaseOrderMID, typeof(string));
            IDbDataParameter paramMatchedAcSupPurchaseOrderType = Db.CreateParam("DocumentType", "Purchase Order", typeof(string));
            matched_Command.Parameters.Add(paramMatchedAcSupPurchaseOrderMID);
            matched_Command.Parameters.Add(paramMatchedAcSupPurchaseOrderType);
            // A non-null result means at least one match with a positive quantity, and the
            // RecordMatched failure is queued.
            if (matched_Command.ExecuteScalar() != null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    string msg = string.Format("Record being matched. SalesOrder Number: {0}", docHeader.AcSupPurchaseOrderMID);
                    ValidationFailure validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "RecordMatched");
                    context.AddFailure(validationFailure);
                });
            }

            //Check if location exist
            IDbCommand location_Command = Db.CreateCommand();
            location_Command.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            location_Command.CommandType = CommandType.Text;
            IDbDataParameter paramLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            location_Command.Parameters.Add(paramLocationID);
            if (location_Command.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string msg = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    ValidationFailure validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                    context.AddFailure(validationFailure);
                });
            }

            //Check if supplier exist
            IDbCommand cust_Command = Db.CreateCommand();
            cust_Command.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            cust_Command.CommandType = CommandType.Text;
            IDbDataParameter paramAcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string));
            cust_Command.Parameters.Add(paramAcSupplierID);
            if (cust_Command.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string msg = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                    ValidationFailure validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                    context.AddFailure(validationFailure);
                });
            }

            // Check Department
            bool reqDoNotHaveDepartment = !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID);
            // The same department flag as create, with the same effect on checks and overrides.
            if (reqDoNotHaveDepartment)
            {
                CheckDepartmentIDIsExist(request.SupplierPurchaseOrder, ref validator);
            }

            // Check AccountNo Item
            bool reqHaveAccountNoItem = false;
            foreach (AcSupPurchaseOrderDSimple_GST_SGP_Currency tempDetRow in docDetail)
            {
                if (!string.IsNullOrWhiteSpace(tempDetRow.AccountNoItem))
                {
                    reqHaveAccountNoItem = true;
                    break;
                }
            }

            if (reqHaveAccountNoItem)
            {
                // The same chart-of-accounts check as create, run only when some row supplies an
                // account number.
                CheckDetailAccountNoItemIsExist(request.SupplierPurchaseOrder, ref validator);
            }

            // Existence, match, department and account failures are all reported by this one call.
            validationResult = validator.Validate(request.SupplierPurchaseOrder);

            if (!validationResult.IsValid)
            {
                throw validationResult.ToException();
            }

            //***********************************//

            IDbDataParameter paramLocation = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);

            // The company is resolved from the request's location, so re-creating with a different
            // location can move the order to another company.
            string stringAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { paramLocation });
            string createUpdateBy = "WEB API";
            List<AcCompanySystemSetting> companySetting = null;
            IDbDataParameter paramAcCompany = Db.CreateParam("AcCompanyID", stringAcCompanyID, dbType: DbType.String);
            // Same settings query as create. The company must have a settings row for the [0]
            // reads below.
            companySetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeCreditorControl, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTInputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { paramAcCompany });

            List<AcSupplier> supDefaultSetting = null;
            IDbDataParameter paramSupID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, dbType: DbType.String);
            supDefaultSetting = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new[] { paramSupID });

            header.AcAccountDepartmentID = companySetting[0].AcAccountDepartmentID;
            header.AcAccountJobID = companySetting[0].AcAccountJobID;
            header.AcCompanyID = stringAcCompanyID;
            header.AccountNoDiscount = companySetting[0].AccountNoPurchaseDiscount;
            header.AccountNoTax = companySetting[0].AccountNoPurchaseTax;
            header.AccountNoTrade = companySetting[0].AccountNoTradeCreditorControl;
            header.AcCurrencyID = supDefaultSetting[0].AcCurrencyID;
            header.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
            header.AcLocationID = docHeader.AcLocationID;
            // The purchase group is fixed to SYSTEM here as well.
            header.AcPurchaseGroupMID = "SYSTEM";
            header.AcSupplierID = docHeader.AcSupplierID;
            header.AcTermID = supDefaultSetting[0].AcTermID;
            header.CreateBy = createUpdateBy;
            // CreateDate and CreateBy are set to now and WEB API, because the old header row is
            // deleted rather than updated.
            header.CreateDate = DateTime.Now;
            header.CurrencyRate = docHeader.CurrencyRate;
            header.DocumentItemGrossTotal = docDetail.Sum(item => item.ItemGrossTotal);
            header.DocumentItemDiscountTotal = docDetail.Sum(item => item.ItemDiscountAmount);
            header.DocumentItemTotalPrice = docDetail.Sum(item => item.ItemTotalPrice);
            // Same summing as create: net is the total price plus GST, taken from the request
            // rows.
            header.DocumentNetAmount = header.DocumentItemTotalPrice + (docDetail.Sum(item => item.ItemGSTAmount));
            header.DocumentCentBalance = docHeader.DocumentCentBalance;
            header.DocumentFinalAmount = header.DocumentNetAmount + header.DocumentCentBalance;
            header.DocumentDate = docHeader.DocumentDate.Date;
            header.DeliveryDate = docHeader.DeliveryDate.Date;
            header.DocumentDiscountAmount = 0.00M;
            header.DocumentDiscountType = "";
            header.DocumentItemDiscountAmountWithGST = docDetail.Sum(item => item.ItemDiscountAmountWithGST);
            header.DocumentItemDiscountAmountWithoutGST = docDetail.Sum(item => item.ItemDiscountAmountWithoutGST);
            header.DocumentItemGrossTotalWithGST = docDetail.Sum(item => item.ItemGrossTotalWithGST);
            header.DocumentItemGrossTotalWithoutGST = docDetail.Sum(item => item.ItemGrossTotalWithoutGST);
            header.DocumentItemGSTAmount = docDetail.Sum(item => item.ItemGSTAmount);
            header.DocumentItemLocalGSTAmount = docDetail.Sum(item => item.ItemLocalGSTAmount);
            header.DocumentItemTotalPriceWithGST = docDetail.Sum(item => item.ItemTotalPriceWithGST);
            header.DocumentItemTotalPriceWithoutGST = docDetail.Sum(item => item.ItemTotalPriceWithoutGST);
            header.DocumentLocalItemDiscountTotalWithGST = docDetail.Sum(item => item.ItemLocalDiscountAmountWithGST);
            header.DocumentLocalItemDiscountTotalWithoutGST = docDetail.Sum(item => item.ItemLocalDiscountAmountWithoutGST);
            header.DocumentLocalItemGrossTotal = docDetail.Sum(item => item.ItemLocalGrossTotal);
            header.DocumentLocalItemGrossTotalWithGST = docDetail.Sum(item => item.ItemLocalGrossTotalWithGST);
            header.DocumentLocalItemGrossTotalWithoutGST = docDetail.Sum(item => item.ItemLocalGrossTotalWithoutGST);
            header.DocumentLocalItemTotalPrice = docDetail.Sum(item => item.ItemLocalTotalPrice);
            header.DocumentLocalNetAmount = docDetail.Sum(item => item.ItemLocalTotalPrice) + docDetail.Sum(item => item.ItemLocalGSTAmount);
            // Same conversion and away-from-zero rounding of the cent balance as create.
            header.DocumentLocalCentBalance = Math.Round(docHeader.DocumentCentBalance * docHeader.CurrencyRate, 2, MidpointRounding.AwayFromZero);
            header.DocumentLocalDiscountAmount = 0.00M;
            header.DocumentLocalFinalAmount = header.DocumentLocalNetAmount + header.DocumentLocalCentBalance;
            header.DocumentNote = "";
            header.DocumentRemark = docHeader.DocumentRemark;
            header.EditBy = createUpdateBy;
            header.EditDate = DateTime.Now;
            header.ExtraRemark1 = docHeader.ExtraRemark1;
            header.ExtraRemark2 = docHeader.ExtraRemark2;
            header.ExtraRemark3 = docHeader.ExtraRemark3;
            header.ExtraRemark4 = docHeader.ExtraRemark4;
            header.IsCancel = "N";
            // Unlike create, re-create always stores IsEnableGST as N, whatever the request sends.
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

            // If have department
            if (reqDoNotHaveDepartment && !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
            {
                // The header department override follows the same rule as create.
                header.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
            }

            // Each row takes the same path as in create: stock lookup, fail fast, build the entity
            // and choose the account.
            foreach (var detRow in docDetail)
            {
                List<Acvw_AcStockCompany> acStockCompany = new List<Acvw_AcStockCompany>();
                // Miscellaneous rows are detected the same way: both stock and UOM IDs must equal
                // the empty string.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "") //Miscellaneous
                {
                    var stock = new Acvw_AcStockCompany();
                    acStockCompany.Add(stock);
                }
                else
                {
                    var paramAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                    var paramAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);
                    acStockCompany = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { paramAcCompany, paramAcStockID, paramAcStockUOMID });
                }

                // A missing stock and UOM pair queues a failure, which the next Validate reports
                // before any deletion has happened.
                if (acStockCompany.Count == 0)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string msg = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        ValidationFailure validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                        context.AddFailure(validationFailure);
                    });
                }

                //***********************************//

                validationResult = validator.Validate(request.SupplierPurchaseOrder);

                // Stock failures are thrown before the delete batch runs, so the existing order is
                // not touched.
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }

                //***********************************//

                AcSupPurchaseOrderD det = new AcSupPurchaseOrderD();
                // New GUIDs replace the old detail IDs, since the old detail rows are deleted.
                det.AcSupPurchaseOrderDID = Guid.NewGuid().ToString();
                det.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
                det.ItemNo = detRow.ItemNo;
                det.ItemDisplaySeq = detRow.ItemNo;
                det.AcCompanyID = stringAcCompanyID;
                det.AcStockID = detRow.AcStockID;
                det.AcStockUOMID = detRow.AcStockUOMID;
                det.ItemUnitPrice = detRow.ItemUnitPrice;
                det.ItemQuantity = detRow.ItemQuantity;
                det.ItemGrossTotal = detRow.ItemGrossTotal;
                det.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                det.ItemDiscountAmount = detRow.ItemDiscountAmount;
                det.ItemTotalPrice = detRow.ItemTotalPrice;
                det.AcLocationID = docHeader.AcLocationID;
                det.ItemCurrencyRate = docHeader.CurrencyRate;
                det.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                det.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                det.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                det.ItemRemark1 = detRow.ItemRemark1;
                det.ItemRemark2 = "";
                det.MatchIsActive = "N";
                det.MatchType = "";
                det.MatchDocumentNo = "";
                det.MatchItemNo = 0;
                det.CreateBy = createUpdateBy;
                det.CreateDate = DateTime.Now;
                det.EditBy = createUpdateBy;
                det.EditDate = DateTime.Now;
                det.Stamp = 0;
                det.AcTaxID = detRow.AcTaxID;
                det.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;
                det.ItemIsCapitalGoods = "N";
                det.ItemGSTPercent = detRow.ItemGSTPercent;
                det.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
                det.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
                det.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
                det.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                det.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                det.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                det.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                det.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                det.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                det.ItemGSTAmount = detRow.ItemGSTAmount;
                det.ItemLocalGSTAmount = detRow.ItemLocalGSTAmount;
                det.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotalWithGST;
                det.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotalWithoutGST;
                det.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmountWithGST;
                det.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmountWithoutGST;
                det.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPriceWithGST;
                det.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPriceWithoutGST;

                // The account choice follows the same quantity-sign and stock-then-company rule as
                // create.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(acStockCompany[0].AccountNoPurchaseReturn))
                    {
                        det.AccountNoItem = acStockCompany[0].AccountNoPurchaseReturn;
                    }
                    else
                    {
                        det.AccountNoItem = companySetting[0].AccountNoPurchaseReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(acStockCompany[0].AccountNoPurchase))
                    {
                        det.AccountNoItem = acStockCompany[0].AccountNoPurchase;
                    }
                    else
                    {
                        det.AccountNoItem = companySetting[0].AccountNoPurchase;
                    }
                }

                // If have acc. No. item
                if (reqHaveAccountNoItem && !string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    // A request account number overrides the derived one, as in create.
                    det.AccountNoItem = detRow.AccountNoItem;
                }

                det.AccountNoGST = companySetting[0].AccountNoGSTInputControl;
                det.AcAccountDepartmentID = companySetting[0].AcAccountDepartmentID;

                // If have department
                if (reqDoNotHaveDepartment && !string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                {
                    // A row department is used only when the header department is non-blank.
                    det.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                }

                det.AcAccountJobID = companySetting[0].AcAccountJobID;
                det.AcTariffID = "";
                det.StockBarcode = acStockCompany[0].StockBarcode;
                det.ItemRemark3 = "";
                details.Add(det);
            }

            //***********************************//
            // SAVE DOCUMENT
            //***********************************//

            IDbTransaction dbTrans = Db.OpenTransaction();
            // One transaction, opened just above, spans both the delete batch and the save. The
            // 600-second command timeout is set only after the delete, just before saving.
            try
            {
                // The delete batch carries its own BEGIN TRAN/COMMIT TRAN. It removes the matching
                // rows first, then the attached files, the details and finally the header. It
                // runs in the save transaction below, so a later save failure brings the deleted
                // rows back. The attached files are never re-created by this method.
                StringBuilder delete_Stmt = new StringBuilder();
                delete_Stmt.AppendLine("BEGIN TRAN");
                // The matching rows are removed first through the delete procedure. The order and
                // its rows are deleted after that.
                delete_Stmt.AppendLine("EXEC dbo.pfPostSupPurchaseOrderMatchingDelete @DocumentNumber ");
                delete_Stmt.AppendLine("DELETE AcSupPurchaseOrderFile WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                delete_Stmt.AppendLine("DELETE AcSupPurchaseOrderD WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                delete_Stmt.AppendLine("DELETE AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                delete_Stmt.AppendLine("COMMIT TRAN");

                IDbCommand cmdDelete = Db.CreateCommand();
                cmdDelete.CommandText = delete_Stmt.ToString();
                cmdDelete.CommandType = CommandType.Text;
                // One parameter serves every statement in the batch, so all of them target the
                // same order number.
                IDbDataParameter paramDocumentNumber = Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID);
                cmdDelete.Parameters.Add(paramDocumentNumber);
                cmdDelete.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // After the rollback, the queued rule always fails, so the Validate below throws
                // and the save is never attempted.
                dbTrans.Rollback();
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string msg = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "DocumentPosting");
                    context.AddFailure(validationFailure);
                });
                //***********************************//
                validationResult = validator.Validate(request.SupplierPurchaseOrder);

                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }
            }

            // The 600-second command timeout applies to the header and detail saves and to the
            // posting commands that follow.
            Db.SetCommandTimeout(600);
            try
            {
                //--------------------------------------------------
                //save the header
                //--------------------------------------------------
                Db.Save(header);
                //--------------------------------------------------
                //save the detail
                //--------------------------------------------------
                foreach (AcSupPurchaseOrderD detRow in details)
                {
                    // Saving the rebuilt rows inserts them under the original order number, with
                    // the new detail IDs.
                    Db.Save(detRow);
                }

                // This single commit makes the deletion and the new rows permanent together.
                dbTrans.Commit();
            }
            catch (Exception ex)
            {
                // A save failure rolls back the transaction, and the queued rule always throws a
                // DocumentSaving failure.
                dbTrans.Rollback();
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    string msg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "DocumentSaving");
                    context.AddFailure(validationFailure);
                });
                //***********************************//
                validationResult = validator.Validate(request.SupplierPurchaseOrder);

                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }
            }

            //***********************************//
            // POST DOCUMENT
            //***********************************//
            string strPostingSteps = "";
            try
            {
                strPostingSteps = "Posting Document";
                IDbCommand cmdmatching = Db.CreateCommand();
                // The matching is rebuilt for the re-saved order after the commit. The delete
                // batch had removed the earlier matching.
                cmdmatching.CommandText = "EXEC dbo.pfPostSupPurchaseOrderMatching @DocumentNumber";
                cmdmatching.CommandType = CommandType.Text;
                cmdmatching.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID));
                cmdmatching.ExecNonQuery();

                // The label changes before each step, so a failure message names the step that
                // failed. If matching fails, the WMS step is skipped.
                strPostingSteps = "Posting WMS Export";
                IDbCommand cmdBCSExportRemove = Db.CreateCommand();
                // Parameters are added in the order used by the EXEC text: document type first,
                // then document number.
                cmdBCSExportRemove.CommandText = "EXEC dbo.pfAcWMSBCSExportRemove @DocumentType, @DocumentNo";
                cmdBCSExportRemove.CommandType = CommandType.Text;
                cmdBCSExportRemove.Parameters.Add(Db.CreateParam("DocumentType", "Purchase Order"));
                cmdBCSExportRemove.Parameters.Add(Db.CreateParam("DocumentNo", docHeader.AcSupPurchaseOrderMID));
                cmdBCSExportRemove.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // A posting failure leaves the re-created order committed and reports
                // DocumentPosting with the step name and the error text.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string msg = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcSupPurchaseOrderMID, "DocumentPosting");
                    context.AddFailure(validationFailure);
                });
                //***********************************//
                validationResult = validator.Validate(request.SupplierPurchaseOrder);

                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }
            }

            //***********************************//
            // Send object back to client
            //***********************************//
            SupplierPurchaseOrderSimple_GST_SGP_Currency DBDocument = new SupplierPurchaseOrderSimple_GST_SGP_Currency();
            //Get Document Header
            DBDocument.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple_GST_SGP_Currency>(x => x.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID);
            //Get Document Details
            DBDocument.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple_GST_SGP_Currency>().Where(o => o.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList();

            // Re-create answers with the create response type. It carries the document reloaded by
            // order number, with rows filtered and ordered by ItemNo in memory.
            return new CreateSupplierPurchaseOrderSimple_GST_SGP_Currency_Response
            {
                SupplierPurchaseOrder = DBDocument
            };
        }

        #region Method
        /// <summary>
        /// Queues a failure when the header department is non-blank and missing, and one for every
        /// detail row whose non-blank department is missing. The lookups run immediately; failures surface
        /// only when the caller validates.
        /// </summary>
        private void CheckDepartmentIDIsExist(SupplierPurchaseOrderSimple_GST_SGP_Currency purchaseOrderSimple, ref SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator validator)
        {
            AcSupPurchaseOrderMSimple_GST_SGP_Currency docHeader = purchaseOrderSimple.DocumentHeader;
            List<AcSupPurchaseOrderDSimple_GST_SGP_Currency> docDetailList = purchaseOrderSimple.DocumentDetails;

            // Header
            string accountDepartmentID = docHeader.AcAccountDepartmentID;
            // A blank header department is skipped without a lookup. The lookup runs only for a
            // non-blank ID, and a null result queues RecordNotExists.
            if (!string.IsNullOrWhiteSpace(accountDepartmentID) && DatabaseIsExist_AcAccountDepartmentID(accountDepartmentID) == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string msg = string.Format("AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0}", docHeader.AcAccountDepartmentID);
                    ValidationFailure validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcAccountDepartmentID, "RecordNotExists");
                    context.AddFailure(validationFailure);
                });
            }

            // Detail
            foreach (var detail in docDetailList)
            {
                // The item number is copied into a local so that each queued rule reports its own
                // row.
                int itemNo = detail.ItemNo;
                string detailAccountDepartmentID = detail.AcAccountDepartmentID;
                // A blank detail department keeps the default and is not looked up.
                if (!string.IsNullOrWhiteSpace(detailAccountDepartmentID) && DatabaseIsExist_AcAccountDepartmentID(detailAccountDepartmentID) == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string msg = string.Format("Detail's AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0} ItemNo: {1}", docHeader.AcAccountDepartmentID, itemNo.ToString());
                        ValidationFailure validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcAccountDepartmentID, "RecordNotExists");
                        context.AddFailure(validationFailure);
                    });
                }
            }
        }

        /// <summary>
        /// Checks every detail row's AccountNoItem against the chart of accounts of the company
        /// that owns the header's location. It is called only when at least one row supplies an
        /// account number; rows with a blank one are skipped.
        /// </summary>
        private void CheckDetailAccountNoItemIsExist(SupplierPurchaseOrderSimple_GST_SGP_Currency purchaseOrderSimple, ref SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator validator)
        {
            List<AcSupPurchaseOrderDSimple_GST_SGP_Currency> docDetailList = purchaseOrderSimple.DocumentDetails;

            IDbDataParameter paramLocation = Db.CreateParam("AcLocationID", purchaseOrderSimple.DocumentHeader.AcLocationID, dbType: DbType.String);
            // The company is resolved here separately from Post, using the same location query.
            string stringAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { paramLocation });

            // Detail
            foreach (var detail in docDetailList)
            {
                int itemNo = detail.ItemNo;
                string detailAccountNoItem = detail.AccountNoItem;
                // The company ID is copied per row. Every row is checked against the same company.
                string acCompanyID = stringAcCompanyID;

                // Blank account numbers are skipped. A non-blank number fails when the chart has
                // no row for that account and company.
                if (!string.IsNullOrWhiteSpace(detailAccountNoItem) && DatabaseIsExist_DetailAccountNoItem(detailAccountNoItem, acCompanyID) == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string msg = string.Format("Detail's AccountNoItem not exists. AccountNoItem ID: {0} ItemNo: {1}", detailAccountNoItem, itemNo.ToString());
                        ValidationFailure validationFailure = new ValidationFailure(propertyName, msg, detailAccountNoItem, "RecordNotExists");
                        context.AddFailure(validationFailure);
                    });
                }
            }
        }
        
        /// <summary>
        /// Returns the boxed value 1 when the department exists and null when it does not. Callers
        /// test only for null.
        /// </summary>
        private object DatabaseIsExist_AcAccountDepartmentID(string departmentID)
        {
            IDbCommand departmentIDCommand = Db.CreateCommand();
            // Departments are looked up by ID alone, without a company filter, unlike account
            // numbers.
            departmentIDCommand.CommandText = "SELECT 1 As Record FROM AcAccountDepartment WHERE AcAccountDepartmentID = @AcAccountDepartmentID";
            departmentIDCommand.CommandType = CommandType.Text;
            IDbDataParameter departmentID_AcAccountDepartmentID = Db.CreateParam("AcAccountDepartmentID", departmentID, typeof(string));
            departmentIDCommand.Parameters.Add(departmentID_AcAccountDepartmentID);
            return departmentIDCommand.ExecuteScalar();
        }

        /// <summary>
        /// An account number counts only in the given company's chart. The same number in another
        /// company's chart does not satisfy the check.
        /// </summary>
        private object DatabaseIsExist_DetailAccountNoItem(string AccountNoItem, string AcCompanyID)
        {
            IDbCommand detailAccountNoItemCommand = Db.CreateCommand();
            detailAccountNoItemCommand.CommandText = "SELECT 1 As Record FROM AcAccountChart WHERE AccountNo = @AccountNo AND AcCompanyID = @AcCompanyID";
            detailAccountNoItemCommand.CommandType = CommandType.Text;
            IDbDataParameter paramDetailAccountNoItemCommand_AccountNo = Db.CreateParam("AccountNo", AccountNoItem, typeof(string));
            IDbDataParameter paramDetailAccountNoItemCommand_AcCompanyID = Db.CreateParam("AcCompanyID", AcCompanyID, typeof(string));
            detailAccountNoItemCommand.Parameters.Add(paramDetailAccountNoItemCommand_AccountNo);
            detailAccountNoItemCommand.Parameters.Add(paramDetailAccountNoItemCommand_AcCompanyID);
            // Returns 1 or null in the same way as the department lookup.
            return detailAccountNoItemCommand.ExecuteScalar();
        }
        #endregion
    }
}
