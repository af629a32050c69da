/*
 * Handles three supplier purchase order requests over ServiceStack: creating a new order,
 * cancelling an existing one, and replacing one under the same order number. Create and replace
 * follow one path. Field rules run first, and database existence checks are gathered as
 * always-failing custom rules on one validator. The header and lines are then built from the
 * request plus company, supplier and stock defaults, saved in a single transaction, posted through
 * stored procedures and read back for the response. Replace also refuses matched orders and
 * deletes the old order inside the same transaction as the new save, while cancel runs the
 * existence and matched checks, loads the order and runs the void procedures. The two private
 * helpers add rules to the caller's validator and must run before the Validate call that reports
 * them, and every failure reaches the caller as a validation exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using ServiceStack;
using ServiceStack.DataAnnotations;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.OrmLite;
using ServiceStack.Text;

using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Creates, cancels and replaces supplier purchase orders. Only authenticated callers reach it,
    /// and each operation also requires its own permission.
    /// </summary>
    [Authenticate]
    public class SupplierPurchaseOrdersSimpleService : Service
    {
        private const Int32 PageCount = 20;

        #region Add
        /// <summary>
        /// Creates a new order. The order number must be unused, and the location, supplier, stock
        /// items, departments and accounts must exist. The order is then saved with its lines and
        /// posted for matching.
        /// </summary>
        [RequiredPermission("SupplierPurchaseOrder-Transaction.ADD")]
        public Object Post(CreateSupplierPurchaseOrderSimple request)
        {
            // ServiceStack's ConvertTo maps the request DTOs onto the Simple table types by
            // matching property names.
            AcSupPurchaseOrderMSimple docHeader = request.SupplierPurchaseOrder.DocumentHeader.ConvertTo<AcSupPurchaseOrderMSimple>();
            // Lines are converted as one list, so each request line becomes one Simple line in the
            // same order. The loops below work on this copy, while the check helpers read
            // request.SupplierPurchaseOrder directly; both see the same lines.
            List<AcSupPurchaseOrderDSimple> docDetails = request.SupplierPurchaseOrder.DocumentDetails.ConvertTo<List<AcSupPurchaseOrderDSimple>>();

            // The header entity is filled field by field during Prepare Data and saved only after
            // every check has passed, so nothing reads it before then.
            AcSupPurchaseOrderM acSupPurchaseOrderM = new AcSupPurchaseOrderM();
            // Receives one built line per request line, in request order. A line is added only
            // after its own stock check passes, so a throw midway leaves this list partly filled
            // but never saved.
            List<AcSupPurchaseOrderD> acSupPurchaseOrderDs = new List<AcSupPurchaseOrderD>();

            #region Start validation: ensure required fields are filled and value constraint passed
            // This is a separate validator from the one used for database checks. Its field
            // failures are reported on their own, and no query runs for a request that breaks
            // them.
            SupplierPurchaseOrderSimple_Add_Validator validatorAdd = new SupplierPurchaseOrderSimple_Add_Validator();
            // The empty result is only a starting value; the Validate call below replaces it
            // before it is read.
            ValidationResult validationResult = new ValidationResult();

            // Required fields and value limits are checked before any query runs, so the database
            // checks below work on IDs that passed these rules.
            validationResult = validatorAdd.Validate(request.SupplierPurchaseOrder);

            // Any field failure ends the request here, before any of the database work below has
            // started.
            if (validationResult.IsValid == false)
            {
                // ToException wraps all collected failures into one validation exception, which
                // ServiceStack turns into an error response for the caller.
                throw validationResult.ToException();
            }
            #endregion

            // Carries the database-backed failures for this request. Custom rules are attached to
            // it one by one as checks fail, and the helpers receive it by ref to add their own. It
            // is validated against the request once all header and helper checks have run, and
            // again for each line and after any save or posting failure.
            SupplierPurchaseOrderSimpleValidator validator = new SupplierPurchaseOrderSimpleValidator();

            #region Check if record exists
            // A plain command is used so the scalar result can be compared with null. The order
            // number goes in as a parameter rather than being joined into the SQL text.
            IDbCommand dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter parAcSupPurchaseOrderMID = Db.CreateParam("AcSupPurchaseOrderMID", docHeader.AcSupPurchaseOrderMID, typeof(string));
            dbCmd.Parameters.Add(parAcSupPurchaseOrderMID);
            // ExecuteScalar returns null when the query finds no row, so null means the record
            // does not exist.
            Object dbExist = dbCmd.ExecuteScalar();

            // Creating requires that the order number is not already used. A non-null scalar means
            // a row was found.
            if (dbExist != null)
            {
                // Existence checks do not throw straight away. Each failed check adds a custom
                // rule whose body always adds a failure, and the single Validate call further down
                // reports every collected failure together. Rules stay on this validator instance,
                // so any later Validate call on it fails again for the same reason.
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        String propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        // The lambda captures docHeader, so the message is built when Validate
                        // runs, from the header values at that moment rather than when the rule is
                        // added.
                        String errMsg = string.Format("Record already exists. SalesOrder Number: {0}", docHeader.AcSupPurchaseOrderMID);

                        // The last argument is the error code. RecordExists lets a client tell a
                        // duplicate number apart from the RecordNotExists codes used for missing
                        // references, and the attempted value reported is the order number.
                        ValidationFailure failure = new ValidationFailure(propName, errMsg, docHeader.AcSupPurchaseOrderMID, "RecordExists");
                        context.AddFailure(failure);
                    });
            }
            
            #endregion

            #region Check if location exists
            // The location is checked even after a duplicate number was found, so one response can
            // list the duplicate and the missing location together.
            IDbCommand dbLocationCmd = Db.CreateCommand();
            dbLocationCmd.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbLocationCmd.CommandType = CommandType.Text;
            IDbDataParameter parAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            dbLocationCmd.Parameters.Add(parAcLocationID);
            Object dbLocationExist = dbLocationCmd.ExecuteScalar();

            // Null means no AcLocation row has this ID. Only a rule is added here, so the
            // supplier, department and account checks that follow still run.
            if (dbLocationExist == null)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        String propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        String errMsg = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);

                        // Location failures report the order number, not the location ID, as the
                        // attempted value; the location ID appears only in the message text.
                        ValidationFailure failure = new ValidationFailure(propName, errMsg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
            }

            #endregion

            #region Check if supplier exists
            // Only existence is checked here. The supplier's term and currency are read later,
            // once all checks have passed.
            IDbCommand dbSupplierCmd = Db.CreateCommand();
            dbSupplierCmd.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            dbSupplierCmd.CommandType = CommandType.Text;
            IDbDataParameter parAcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string));
            dbSupplierCmd.Parameters.Add(parAcSupplierID);
            Object dbSupplierExist = dbSupplierCmd.ExecuteScalar();

            if (dbSupplierExist == null)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        String propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        String errMsg = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);

                        ValidationFailure failure = new ValidationFailure(propName, errMsg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
            }

            #endregion

            // The header department decides whether department IDs are checked and applied, both
            // on the header and on every line.
            Boolean isDepartmentIDIsUsed = !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID);
            // The helper adds rules to this same validator, so department failures appear in the
            // same response as the header existence failures above.
            if (isDepartmentIDIsUsed)
            {
                // Check DepartmentID
                CheckDepartmentIDIsExist(request.SupplierPurchaseOrder, ref validator);
            }

            // One non-blank AccountNoItem on any line is enough to check the accounts of all
            // lines.
            Boolean isDetailAccountNoItemUsed = false;
            // Scans the request lines and stops at the first non-blank account. An empty detail
            // list leaves the flag false, so no account lookup runs at all.
            foreach (AcSupPurchaseOrderDSimple row in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(row.AccountNoItem))
                {
                    isDetailAccountNoItemUsed = true;
                    break;
                }

            }
            if (isDetailAccountNoItemUsed)
            {
                // Check AccountNoItem
                CheckDetailAccountNoItemIsExist(request.SupplierPurchaseOrder, ref validator);
            }

            // Every collected existence failure is reported here. Prepare Data below relies on
            // this: once it passes, the location, the supplier and any given departments and line
            // accounts are known to exist.
            validationResult = validator.Validate(request.SupplierPurchaseOrder);

            if (validationResult.IsValid == false)
            {
                throw validationResult.ToException();
            }

            #region Prepare Data
            // The location passed its check, so this lookup finds the owning company. That company
            // ID then scopes the settings, stock and account data used for the rest of the build.
            IDbDataParameter parLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, System.Data.DbType.String);
            // Db.Scalar returns the first column of the first row, here the ID of the company that
            // owns the location.
            string strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { parLocationID });
            // Every row written by this service records this fixed name as its creating and
            // editing user.
            string userId = "WEB API";

            // Holds the company defaults for accounts, department and job. Only the first row is
            // ever read, so any further rows for the same company are ignored.
            List<AcCompanySystemSetting> ldtSettings = null;
            IDbDataParameter parAcCompanyID = Db.CreateParam("AcCompanyID", strAcCompanyID, System.Data.DbType.String);
            ldtSettings = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeCreditorControl, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTInputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new IDbDataParameter[] { parAcCompanyID });

            // Only the term and currency are read from the supplier. Both are copied to the header
            // below and are never taken from the request.
            List<AcSupplier> ldtSuppliers = null;
            IDbDataParameter parSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, System.Data.DbType.String);
            ldtSuppliers = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new IDbDataParameter[] { parSupplierID });

            // Assumes the location's company has a row in AcCompanySystemSetting. Indexing [0]
            // throws if the list comes back empty, because this is not checked above.
            acSupPurchaseOrderM.AcAccountDepartmentID = ldtSettings[0].AcAccountDepartmentID;
            acSupPurchaseOrderM.AcAccountJobID = ldtSettings[0].AcAccountJobID;
            acSupPurchaseOrderM.AcCompanyID = strAcCompanyID;
            // The discount, tax and trade accounts come only from company settings; none of them
            // is taken from the request header.
            acSupPurchaseOrderM.AccountNoDiscount = ldtSettings[0].AccountNoPurchaseDiscount;
            acSupPurchaseOrderM.AccountNoTax = ldtSettings[0].AccountNoPurchaseTax;
            acSupPurchaseOrderM.AccountNoTrade = ldtSettings[0].AccountNoTradeCreditorControl;
            // The supplier existence check threw earlier when the supplier was missing, so
            // ldtSuppliers has a row here.
            acSupPurchaseOrderM.AcCurrencyID = ldtSuppliers[0].AcCurrencyID;
            // The order number comes straight from the request. It is the key that was checked
            // unused above, and the save, the posting procedure and the read-back all use it.
            acSupPurchaseOrderM.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
            acSupPurchaseOrderM.AcLocationID = docHeader.AcLocationID;
            acSupPurchaseOrderM.AcSupplierID = docHeader.AcSupplierID;
            acSupPurchaseOrderM.AcTermID = ldtSuppliers[0].AcTermID;
            acSupPurchaseOrderM.CreateBy = userId;
            // CreateDate and EditDate each make their own DateTime.Now call on the web server's
            // local clock, so the two can differ by a few ticks.
            acSupPurchaseOrderM.CreateDate = DateTime.Now;
            // The currency rate is fixed at 1, so each local-currency amount equals its
            // document-currency amount.
            acSupPurchaseOrderM.CurrencyRate = 1;
            // Header totals are plain sums of the request lines. For example, lines with gross 100
            // and 50, discount 10 and 0, and total 90 and 50 give gross 150, discount 10 and total
            // price 140. An empty detail list gives zero for all three.
            acSupPurchaseOrderM.DocumentItemGrossTotal = (from item in docDetails select item.ItemGrossTotal).Sum();
            acSupPurchaseOrderM.DocumentItemDiscountTotal = (from item in docDetails select item.ItemDiscountAmount).Sum();
            acSupPurchaseOrderM.DocumentItemTotalPrice = (from item in docDetails select item.ItemTotalPrice).Sum();
            // No document-level discount is applied, so the net amount equals the summed item
            // totals.
            acSupPurchaseOrderM.DocumentNetAmount = acSupPurchaseOrderM.DocumentItemTotalPrice;
            // The cent balance is copied from the request as sent; this method puts no limit on
            // its size or sign.
            acSupPurchaseOrderM.DocumentCentBalance = docHeader.DocumentCentBalance;
            // Final amount = net amount + cent balance. For example, a net of 140.00 with a cent
            // balance of -0.02 gives 139.98.
            acSupPurchaseOrderM.DocumentFinalAmount = acSupPurchaseOrderM.DocumentNetAmount + acSupPurchaseOrderM.DocumentCentBalance;
            // .Date drops the time part, so only the calendar day of the request value is stored.
            acSupPurchaseOrderM.DocumentDate = docHeader.DocumentDate.Date;
            // The delivery date also keeps only its calendar day, so 5 March at 14:30 is stored as
            // 5 March at midnight.
            acSupPurchaseOrderM.DeliveryDate = docHeader.DeliveryDate.Date;

            // With GST, SLT and SVT all disabled below, every with-GST and without-GST total
            // carries the same value and the GST amounts are zero.
            acSupPurchaseOrderM.DocumentDiscountAmount = 0;
            // Empty text rather than null, so the column holds a value even though no document
            // discount applies.
            acSupPurchaseOrderM.DocumentDiscountType = "";
            acSupPurchaseOrderM.DocumentItemDiscountAmountWithGST = acSupPurchaseOrderM.DocumentItemDiscountTotal;
            acSupPurchaseOrderM.DocumentItemDiscountAmountWithoutGST = acSupPurchaseOrderM.DocumentItemDiscountTotal;
            acSupPurchaseOrderM.DocumentItemGrossTotalWithGST = acSupPurchaseOrderM.DocumentItemGrossTotal;
            acSupPurchaseOrderM.DocumentItemGrossTotalWithoutGST = acSupPurchaseOrderM.DocumentItemGrossTotal;
            acSupPurchaseOrderM.DocumentItemGSTAmount = 0;
            acSupPurchaseOrderM.DocumentItemLocalGSTAmount = 0;
            acSupPurchaseOrderM.DocumentItemTotalPriceWithGST = acSupPurchaseOrderM.DocumentItemTotalPrice;
            acSupPurchaseOrderM.DocumentItemTotalPriceWithoutGST = acSupPurchaseOrderM.DocumentItemTotalPrice;
            // The local cent balance repeats the document cent balance, which holds because the
            // currency rate is 1.
            acSupPurchaseOrderM.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            acSupPurchaseOrderM.DocumentLocalDiscountAmount = 0;
            // The local final amount takes the computed final amount, so with a rate of 1 the two
            // fields always match on a new order.
            acSupPurchaseOrderM.DocumentLocalFinalAmount = acSupPurchaseOrderM.DocumentFinalAmount;
            acSupPurchaseOrderM.DocumentLocalItemDiscountTotalWithGST = acSupPurchaseOrderM.DocumentItemDiscountTotal;
            acSupPurchaseOrderM.DocumentLocalItemDiscountTotalWithoutGST = acSupPurchaseOrderM.DocumentItemDiscountTotal;
            acSupPurchaseOrderM.DocumentLocalItemGrossTotal = acSupPurchaseOrderM.DocumentItemGrossTotal;
            acSupPurchaseOrderM.DocumentLocalItemGrossTotalWithGST = acSupPurchaseOrderM.DocumentItemGrossTotal;
            acSupPurchaseOrderM.DocumentLocalItemGrossTotalWithoutGST = acSupPurchaseOrderM.DocumentItemGrossTotal;
            acSupPurchaseOrderM.DocumentLocalItemTotalPrice = acSupPurchaseOrderM.DocumentItemTotalPrice;
            acSupPurchaseOrderM.DocumentLocalNetAmount = docHeader.DocumentNetAmount;
            acSupPurchaseOrderM.DocumentNote = "";
            // The remark, extra remarks, reference and ship-to fields pass through from the
            // request without any checks in this method.
            acSupPurchaseOrderM.DocumentRemark = docHeader.DocumentRemark;
            acSupPurchaseOrderM.EditBy = userId;
            acSupPurchaseOrderM.EditDate = DateTime.Now;
            acSupPurchaseOrderM.ExtraRemark1 = docHeader.ExtraRemark1;
            acSupPurchaseOrderM.ExtraRemark2 = docHeader.ExtraRemark2;
            acSupPurchaseOrderM.ExtraRemark3 = docHeader.ExtraRemark3;
            acSupPurchaseOrderM.ExtraRemark4 = docHeader.ExtraRemark4;
            // New and replaced orders are always stored as not cancelled.
            acSupPurchaseOrderM.IsCancel = "N";
            // GST, SLT and SVT are all N, matching the zero GST amounts on the header and the zero
            // GST percent on every line.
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
            // A new row starts with Stamp 0.
            acSupPurchaseOrderM.Stamp = 0;
            // Orders created through this service are assigned to the SYSTEM purchase group.
            acSupPurchaseOrderM.AcPurchaseGroupMID = "SYSTEM";

            
            // A non-blank header department replaces the company default set above. The inner test
            // repeats the flag's own condition.
            if (isDepartmentIDIsUsed)
            {
                // Check DepartmentID
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
                {
                    acSupPurchaseOrderM.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
                }

            }

            SupplierPurchaseOrderSimpleValidator simpleValidator = new SupplierPurchaseOrderSimpleValidator();

            foreach (AcSupPurchaseOrderDSimple detRow in docDetails)
            {
                // Each row gets a new list, which is replaced by the query result or given one
                // placeholder, so no earlier row's stock data carries into a later row.
                List<Acvw_AcStockCompany> ldtStocks = new List<Acvw_AcStockCompany>();
                // Only when both IDs are exactly the empty string is the stock lookup skipped; a
                // null ID still goes to the query. This placeholder means ldtStocks[0] below
                // always has an element. Such a line takes its purchase accounts and barcode from
                // this new object, so the company defaults apply unless those fields are set on
                // it.
                if (detRow.AcStockID == string.Empty && detRow.AcStockUOMID == string.Empty)
                {
                    Acvw_AcStockCompany stockComp = new Acvw_AcStockCompany();
                    ldtStocks.Add(stockComp);
                }
                else
                {
                    // The company parameter built for the settings lookup is passed again, so
                    // stock is looked up only within the location's company.
                    IDbDataParameter parStockID = Db.CreateParam("AcStockID", detRow.AcStockID, System.Data.DbType.String);
                    IDbDataParameter parStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, System.Data.DbType.String);
                    // A row comes back only when the company, stock ID and unit all match. A valid
                    // stock combined with a unit it does not have in this company returns nothing.
                    ldtStocks = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new IDbDataParameter[] { parAcCompanyID, parStockID, parStockUOMID });
                }

                // Zero rows means the stock and unit pair is unknown for this company. A
                // placeholder line always has a count of 1 and never fails here.
                if (ldtStocks.Count == 0)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            String propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            // foreach gives each iteration its own detRow, so the message names
                            // the stock and unit of the row that failed, not those of the last
                            // row.
                            String errMsg = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);

                            // The attempted value is the order number; the stock and unit appear
                            // only in the message.
                            ValidationFailure failure = new ValidationFailure(propName, errMsg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                }

                // This Validate runs on every row. A missing stock stops the loop at the first
                // such row, so only that row's stock is reported and later rows are not checked.
                validationResult = validator.Validate(request.SupplierPurchaseOrder);

                if (validationResult.IsValid == false)
                {
                    throw validationResult.ToException();
                }

                // A line is built only after its stock passed, so every line added to the list has
                // a stock row or a placeholder to take its accounts and barcode from.
                AcSupPurchaseOrderD acSupPurchaseOrderD = new AcSupPurchaseOrderD();
                // Each line gets a new GUID key, so line keys on a replaced order differ from the
                // deleted ones.
                acSupPurchaseOrderD.AcSupPurchaseOrderDID = System.Guid.NewGuid().ToString();
                // Each line refers to its header through the order number.
                acSupPurchaseOrderD.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
                acSupPurchaseOrderD.ItemNo = detRow.ItemNo;
                // The display sequence copies the item number, so lines display in the ItemNo
                // order the response also sorts by.
                acSupPurchaseOrderD.ItemDisplaySeq = (decimal)(detRow.ItemNo);

                acSupPurchaseOrderD.AcCompanyID = strAcCompanyID;
                acSupPurchaseOrderD.AcStockID = detRow.AcStockID;
                acSupPurchaseOrderD.AcStockUOMID = detRow.AcStockUOMID;
                // Price, quantity and totals are stored as sent, and this method does not
                // recompute them. For example, a line of 3 at 10.00 sent with a gross of 25 is
                // stored with gross 25.
                acSupPurchaseOrderD.ItemUnitPrice = detRow.ItemUnitPrice;
                acSupPurchaseOrderD.ItemQuantity = detRow.ItemQuantity;
                acSupPurchaseOrderD.ItemGrossTotal = detRow.ItemGrossTotal;
                acSupPurchaseOrderD.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                acSupPurchaseOrderD.ItemDiscountAmount = detRow.ItemDiscountAmount;
                acSupPurchaseOrderD.ItemTotalPrice = detRow.ItemTotalPrice;
                acSupPurchaseOrderD.AcLocationID = docHeader.AcLocationID;
                // The line currency rate is 1, like the header's, so each local amount below is
                // the same number as its document amount.
                acSupPurchaseOrderD.ItemCurrencyRate = 1;
                acSupPurchaseOrderD.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                acSupPurchaseOrderD.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                acSupPurchaseOrderD.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                acSupPurchaseOrderD.ItemRemark1 = detRow.ItemRemark1;
                acSupPurchaseOrderD.ItemRemark2 = "";
                // Matching fields start empty here. Posting through the matching procedure after
                // the save is what links the lines to matches.
                acSupPurchaseOrderD.MatchIsActive = "N";
                acSupPurchaseOrderD.MatchType = "";
                acSupPurchaseOrderD.MatchDocumentNo = "";
                acSupPurchaseOrderD.MatchItemNo = 0;
                // Lines carry the same fixed user name as the header, both as creator and as
                // editor.
                acSupPurchaseOrderD.CreateBy = userId;
                acSupPurchaseOrderD.CreateDate = DateTime.Now;
                acSupPurchaseOrderD.EditBy = userId;
                acSupPurchaseOrderD.EditDate = DateTime.Now;
                acSupPurchaseOrderD.Stamp = 0;
                // No tax code is set on any line, consistent with GST being off on the header.
                acSupPurchaseOrderD.AcTaxID = "";
                // The line is marked GST-inclusive with a GST percent of 0, so every with-GST and
                // without-GST price and total below holds the same number.
                acSupPurchaseOrderD.ItemIsGSTInclusive = "Y";
                acSupPurchaseOrderD.ItemIsCapitalGoods = "N";
                acSupPurchaseOrderD.ItemGSTPercent = 0;
                // The entered unit price is also stored as the input price and as both the
                // with-GST and without-GST unit prices.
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

                // A negative quantity marks a return line and takes the return account. Any other
                // quantity, including zero, takes the purchase account. In both cases a
                // stock-level account wins, and the company setting is used only when the stock's
                // account is null or empty.
                if (detRow.ItemQuantity < 0)
                {
                    // Here ldtStocks holds at least one entry: either the placeholder or a query
                    // row, because an empty result threw above. When the query returns several
                    // rows, only the first is used.
                    if (!String.IsNullOrEmpty(ldtStocks[0].AccountNoPurchaseReturn))
                    {
                        acSupPurchaseOrderD.AccountNoItem = ldtStocks[0].AccountNoPurchaseReturn;
                    }
                    else
                    {
                        // Company return account. It is used, for example, when the quantity is -2
                        // and the stock row's return account is empty.
                        acSupPurchaseOrderD.AccountNoItem = ldtSettings[0].AccountNoPurchaseReturn;
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(ldtStocks[0].AccountNoPurchase))
                    {
                        acSupPurchaseOrderD.AccountNoItem = ldtStocks[0].AccountNoPurchase;
                    }
                    else
                    {
                        // Company purchase account. With a quantity of 4 and no purchase account
                        // on the stock row, this is the account stored.
                        acSupPurchaseOrderD.AccountNoItem = ldtSettings[0].AccountNoPurchase;
                    }
                }

                // A non-blank AccountNoItem on the request line overrides both the stock and
                // company accounts. It was checked against this company's chart of accounts before
                // any data was built.
                if (isDetailAccountNoItemUsed)
                {
                    // Check AccountNoItem
                    if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                    {
                        acSupPurchaseOrderD.AccountNoItem = detRow.AccountNoItem;
                    }

                }                
                // The GST account always comes from company settings, even though every GST amount
                // on the line is zero.
                acSupPurchaseOrderD.AccountNoGST = ldtSettings[0].AccountNoGSTInputControl;
                // The company department is the line's default. The override below replaces it
                // only when the header department was given.
                acSupPurchaseOrderD.AcAccountDepartmentID = ldtSettings[0].AcAccountDepartmentID;
                // isDepartmentIDIsUsed depends only on the header. A department given on a line is
                // ignored and the company default kept whenever the header department is blank.
                // Line departments were checked for existence only under the same condition.
                if (isDepartmentIDIsUsed)
                {
                    // Check DepartmentID
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                    {
                        acSupPurchaseOrderD.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                    }
                }
                // The job has no per-line source and always comes from company settings, and the
                // tariff is always empty.
                acSupPurchaseOrderD.AcAccountJobID = ldtSettings[0].AcAccountJobID;
                acSupPurchaseOrderD.AcTariffID = "";
                acSupPurchaseOrderD.StockBarcode = ldtStocks[0].StockBarcode;
                acSupPurchaseOrderD.ItemRemark3 = "";

                // Lines are kept in request order and are saved in this order below.
                acSupPurchaseOrderDs.Add(acSupPurchaseOrderD);
            }
            #endregion

            // The longer command timeout is set just before the save, so the inserts and the
            // posting procedure after them get it. The validation and lookup queries above ran
            // before it was set.
            Db.SetCommandTimeout(600);
            #region Save into database
            // One transaction covers the header and every line, so either all of them commit or
            // none do. The using block disposes the transaction whether the commit ran or the
            // catch threw.
            using (IDbTransaction dbTrans = Db.OpenTransaction())
            {
                try
                {
                    // Db.Save inserts or updates depending on whether the key already exists. The
                    // order number was checked unused, so in this path it inserts, with the header
                    // going in before its lines.
                    Db.Save(acSupPurchaseOrderM);

                    foreach (AcSupPurchaseOrderD acSupPurchaseOrderD in acSupPurchaseOrderDs)
                    {
                        // Each line has a fresh GUID key, so Save inserts it.
                        Db.Save(acSupPurchaseOrderD);
                    }

                    // The commit is the last statement in the try, so a throw from any Save skips
                    // it and goes straight to the rollback.
                    dbTrans.Commit();
                }
                catch (Exception ex)
                {
                    // The rollback comes before the failure is reported, so no part of the order
                    // stays saved.
                    dbTrans.Rollback();

                    // The rule just added always fails, so this Validate is always invalid and the
                    // catch always ends by throwing. The original exception reaches the caller
                    // only as text inside the message.
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            // DocumentSaving separates a storage failure from the IsExists
                            // failures collected earlier.
                            String propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                            // {1} is used twice, so for order PO-1 and an exception message of
                            // timeout the text is the sentence with PO-1, a blank line, and then
                            // timeout.
                            String errMsg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);

                            ValidationFailure failure = new ValidationFailure(propName, errMsg, docHeader.AcSupPurchaseOrderMID, "DocumentSaving");
                            context.AddFailure(failure);
                        });

                    validationResult = validator.Validate(request.SupplierPurchaseOrder);

                    if (validationResult.IsValid == false)
                    {
                        throw validationResult.ToException();
                    }
                }
            }
            #endregion

            #region Posting
            // Holds the name of the step in progress for the failure message. It stays empty only
            // if an exception happens before the first step name is set.
            String strPostingSteps = "";
            try
            {
                // Start - Posting
                strPostingSteps = "Posting Document";

                    // Posting runs only after the commit, outside that transaction. A posting
                    // failure is reported to the caller while the saved order stays in the
                    // database.
                    IDbCommand dbCmdPosting = Db.CreateCommand();
                    // The procedure is started with EXEC in a text command and gets the order
                    // number as its only argument.
                    dbCmdPosting.CommandText = "EXEC dbo.pfPostSupPurchaseOrderMatching @DocumentNumber";
                    dbCmdPosting.CommandType = CommandType.Text;
                    dbCmdPosting.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID));
                    // ExecNonQuery is the OrmLite extension that runs the command without reading
                    // any rows.
                    dbCmdPosting.ExecNonQuery();
            }
            catch(Exception ex)
            {
                // The last Validate passed, so no earlier rule on this validator fails at this
                // point, and the response carries only the posting failure.
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        String propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                        // The step name appears in brackets, for example [Posting Document], so
                        // the caller can see which procedure failed.
                        String errMsg = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);

                        ValidationFailure failure = new ValidationFailure(propName, errMsg, docHeader.AcSupPurchaseOrderMID, "DocumentPosting");
                        context.AddFailure(failure);
                    });

                validationResult = validator.Validate(request.SupplierPurchaseOrder);

                if (validationResult.IsValid == false)
                {
                    throw validationResult.ToException();
                }
            }
            #endregion

            SupplierPurchaseOrderSimple response = new SupplierPurchaseOrderSimple();
            // Reads the order back after posting, so the response shows whatever the posting
            // procedure changed.
            response.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple>(x => x.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID);
            // Select with no filter loads every AcSupPurchaseOrderDSimple row. The Where and
            // OrderBy then run in memory, keeping only this order's lines sorted by ItemNo.
            response.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple>().Where(o => o.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList();

            // Db.Single returns null when no row matches, and in that case the response header is
            // null.
            return new CreateSupplierPurchaseOrderSimpleResponse { SupplierPurchaseOrder = response };
        }
        #endregion
        
        #region Delete
        /// <summary>
        /// Cancels an existing order that has not been matched by voiding its matching and WMS
        /// export. The request carries only the order number.
        /// </summary>
        [RequiredPermission("SupplierPurchaseOrder-Transaction.UPDATE")]
        public Object Post(CancelSupplierPurchaseOrderSimple request)
        {
            // Only the order number is read from the request; no header or lines are sent for a
            // cancel.
            String strAcSupPurchaseOrderMID = request.AcSupPurchaseOrderMID;
            // This name is passed as AcUserID to the void procedure and as EditBy in the update
            // below.
            String userId = "WEB API";

            ValidationResult validationResult = new ValidationResult();
            // This is the same validator type as in create, used here only to carry the custom
            // failures. It is validated against the loaded order, not against the request.
            SupplierPurchaseOrderSimpleValidator validator = new SupplierPurchaseOrderSimpleValidator();

            #region Check if record exists
            // A missing order becomes a rule rather than an immediate throw, so the matched check
            // below still runs and both failures can be reported together.
            IDbCommand dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter parAcSupPurchaseOrderMID = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID, typeof(string));
            dbCmd.Parameters.Add(parAcSupPurchaseOrderMID);
            Object dbExist = dbCmd.ExecuteScalar();

            if (dbExist == null)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        String propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        String errMsg = string.Format("Record not exists. SalesOrder Number: {0}", strAcSupPurchaseOrderMID);

                        ValidationFailure failure = new ValidationFailure(propName, errMsg, strAcSupPurchaseOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
            }

            #endregion

            #region Check if Record Matched
            IDbCommand dbCmdMatching = Db.CreateCommand();
            // An order counts as matched when a purchase-order match row for it has
            // TotalMatchQuantity above zero. Such an order cannot be cancelled.
            dbCmdMatching.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderMatchH WHERE DocumentNo = @AcSupPurchaseOrderMID AND DocumentType = 'Purchase Order' AND TotalMatchQuantity > 0";
            dbCmdMatching.CommandType = CommandType.Text;
            IDbDataParameter parAcSupPurchaseOrderMIDMatching = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID, typeof(string));
            dbCmdMatching.Parameters.Add(parAcSupPurchaseOrderMIDMatching);
            // Any returned value means at least one such match row exists, while null means the
            // order may be cancelled.
            Object dbMatching = dbCmdMatching.ExecuteScalar();

            if (dbMatching != null)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        String propName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                        String errMsg = string.Format("Not allowed to cancel since record already been matched. SalesOrder Number: {0}", strAcSupPurchaseOrderMID);

                        ValidationFailure failure = new ValidationFailure(propName, errMsg, strAcSupPurchaseOrderMID, "RecordMatched");
                        context.AddFailure(failure);
                    });
            }
            #endregion

            #region Load existing record for further validation
            // The order is loaded before the void steps run, so the returned order shows its state
            // before cancelling.
            SupplierPurchaseOrderSimple response = new SupplierPurchaseOrderSimple();
            // Single returns null when the order does not exist. That case is still reported, by
            // the rule added above, when Validate runs.
            response.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple>(x => x.AcSupPurchaseOrderMID == strAcSupPurchaseOrderMID);
            // Unlike in create, the order-number filter is passed to Select, so only this order's
            // lines are read before sorting by ItemNo.
            response.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple>(x => x.AcSupPurchaseOrderMID == strAcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList();
            #endregion

            #region End validation
            // Cancel validates the record loaded from the database, not the request. The rules
            // added above are what make this call fail.
            validationResult = validator.Validate(response);

            if (validationResult.IsValid == false)
            {
                throw validationResult.ToException();
            }
            #endregion

            #region posting
            // No transaction wraps these three steps. If a later step throws, the procedure calls
            // already made are not undone by this method.
            try
            {
                // Start - Void Document
                // 1. AdDocumentMatchHVoidDocument
                IDbCommand dbCmdPostingPOM1 = Db.CreateCommand();
                // Called by name as a stored procedure with three parameters: the order number,
                // the fixed document type and the user.
                dbCmdPostingPOM1.CommandText = "pfAcDocumentMatchHVoidDocument";
                dbCmdPostingPOM1.CommandType = CommandType.StoredProcedure;
                IDbDataParameter parDocumentNoPOM1 = Db.CreateParam("DocumentNo", strAcSupPurchaseOrderMID);
                // The type text is the same Purchase Order value that the matched check above
                // filters on.
                IDbDataParameter parDocumentTypePOM1 = Db.CreateParam("DocumentType", "Purchase Order");
                IDbDataParameter parAcUserID1 = Db.CreateParam("AcUserID", userId);
                dbCmdPostingPOM1.Parameters.Add(parDocumentNoPOM1);
                dbCmdPostingPOM1.Parameters.Add(parDocumentTypePOM1);
                dbCmdPostingPOM1.Parameters.Add(parAcUserID1);
                dbCmdPostingPOM1.ExecNonQuery();
                // End 

                // Start - WMSBCSCancelVoidDocument
                IDbCommand dbCmdPostingWMSBCSCancel = Db.CreateCommand();
                // The second procedure handles the WMS side of the same document and runs only
                // after the matching void has finished.
                dbCmdPostingWMSBCSCancel.CommandText = "pfAcWMSBCSCancelVoidDocument";
                dbCmdPostingWMSBCSCancel.CommandType = CommandType.StoredProcedure;
                IDbDataParameter parDocumentNoWMSBCSCancel = Db.CreateParam("DocumentNo", strAcSupPurchaseOrderMID);
                IDbDataParameter parDocumentTypeWMSBCSCancel = Db.CreateParam("DocumentType", "Purchase Order");
                dbCmdPostingWMSBCSCancel.Parameters.Add(parDocumentNoWMSBCSCancel);
                dbCmdPostingWMSBCSCancel.Parameters.Add(parDocumentTypeWMSBCSCancel);
                dbCmdPostingWMSBCSCancel.ExecNonQuery();
                // End 

                // 2. Update AcSupPurchaseOrder (M/D)
                StringBuilder strUpdateSQL = new StringBuilder();
                // Both updates run in one command text and share the @EditBy and
                // @AcSupPurchaseOrderMID parameters.
                strUpdateSQL.AppendLine("UPDATE AcSupPurchaseOrderM SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID");
                strUpdateSQL.AppendLine("UPDATE AcSupPurchaseOrderD SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID");

                IDbCommand dbCmdPostingPOM2 = Db.CreateCommand();
                dbCmdPostingPOM2.CommandText = strUpdateSQL.ToString();
                dbCmdPostingPOM2.CommandType = CommandType.Text;
                IDbDataParameter parIDPOM2 = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID);
                IDbDataParameter parAcUserID2 = Db.CreateParam("EditBy", userId);
                dbCmdPostingPOM2.Parameters.Add(parIDPOM2);
                dbCmdPostingPOM2.Parameters.Add(parAcUserID2);
                // Both statements go to the server in one round trip. EditDate comes from the
                // database server's GETDATE, not from the web server clock that create and replace
                // use.
                dbCmdPostingPOM2.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // A failure in any of the three steps ends here with one message. Unlike in
                // create, no step name is recorded.
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        String propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                        String errMsg = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", strAcSupPurchaseOrderMID, Environment.NewLine, ex.Message);

                        ValidationFailure failure = new ValidationFailure(propName, errMsg, strAcSupPurchaseOrderMID, "DocumentPosting");
                        context.AddFailure(failure);
                    });

                // The loaded order is validated again. The rule just added always fails, so this
                // always throws.
                validationResult = validator.Validate(response);

                if (validationResult.IsValid == false)
                {
                    throw validationResult.ToException();
                }
            }
            #endregion

            return new CancelSupplierPurchaseOrderSimpleResponse { SupplierPurchaseOrder = response };
        }
        #endregion

        #region Update
        /// <summary>
        /// Replaces an existing order that has not been matched. The old order and its matching are
        /// deleted, the request is saved as a new order under the same number, and it is posted
        /// again.
        /// </summary>
        [RequiredPermission("SupplierPurchaseOrder-Transaction.UPDATE")]
        public Object Post(ReCreateSupplierPurchaseOrderSimple request)
        {
            // Converted as in create, but here the order number in the header must name an order
            // that already exists.
            AcSupPurchaseOrderMSimple docHeader = request.SupplierPurchaseOrder.DocumentHeader.ConvertTo<AcSupPurchaseOrderMSimple>();
            List<AcSupPurchaseOrderDSimple> docDetails = request.SupplierPurchaseOrder.DocumentDetails.ConvertTo<List<AcSupPurchaseOrderDSimple>>();

            AcSupPurchaseOrderM acSupPurchaseOrderM = new AcSupPurchaseOrderM();
            List<AcSupPurchaseOrderD> acSupPurchaseOrderDs = new List<AcSupPurchaseOrderD>();

            #region Start validation: ensure required fields are filled and value constraint passed
            // Replace also uses the create field validator, so a replacement must meet the same
            // field rules as a new order.
            SupplierPurchaseOrderSimple_Add_Validator validatorAdd = new SupplierPurchaseOrderSimple_Add_Validator();
            ValidationResult validationResult = new ValidationResult();

            validationResult = validatorAdd.Validate(request.SupplierPurchaseOrder);

            if (validationResult.IsValid == false)
            {
                throw validationResult.ToException();
            }
            #endregion

            SupplierPurchaseOrderSimpleValidator validator = new SupplierPurchaseOrderSimpleValidator();

            #region Check if record exists
            IDbCommand dbCmdExist = Db.CreateCommand();
            dbCmdExist.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
            dbCmdExist.CommandType = CommandType.Text;
            IDbDataParameter parExistAcSupPurchaseOrderMID = Db.CreateParam("AcSupPurchaseOrderMID", docHeader.AcSupPurchaseOrderMID, typeof(string));
            dbCmdExist.Parameters.Add(parExistAcSupPurchaseOrderMID);
            // Null means no header row has this number.
            Object dbExist = dbCmdExist.ExecuteScalar();

            // Replacing requires the order to exist, which is the reverse of the create path's
            // duplicate check.
            if (dbExist == null)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        String propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        String errMsg = string.Format("Record not exists. SalesOrder Number: {0}", docHeader.AcSupPurchaseOrderMID);

                        ValidationFailure failure = new ValidationFailure(propName, errMsg, docHeader.AcSupPurchaseOrderMID, "RecordExists");
                        context.AddFailure(failure);
                    });
            }

            #endregion

            #region Check if record in matching
            IDbCommand dbCmdMatched = Db.CreateCommand();
            // The same matched test as in cancel. A matched order cannot be replaced, because
            // replacing it deletes and re-creates every line.
            dbCmdMatched.CommandText = "SELECT TOP 1 DocumentNo FROM AcSupPurchaseOrderMatchH WHERE TotalMatchQuantity > 0 AND DocumentType = @DocumentType AND DocumentNo = @DocumentNo";
            dbCmdMatched.CommandType = CommandType.Text;
            IDbDataParameter parDocumentNoMatched = Db.CreateParam("DocumentNo", docHeader.AcSupPurchaseOrderMID, typeof(string));
            // The document type goes in as a parameter here, whereas cancel writes the same text
            // into its SQL.
            IDbDataParameter parDocumentType = Db.CreateParam("DocumentType", "Purchase Order", typeof(string));
            dbCmdMatched.Parameters.Add(parDocumentNoMatched);
            dbCmdMatched.Parameters.Add(parDocumentType);
            // TOP 1 returns the number from the first matching row, and any non-null value means
            // the order is matched.
            Object dbMatched = dbCmdMatched.ExecuteScalar();

            if (dbMatched != null)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        String propName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                        String errMsg = string.Format("Record being matched. SalesOrder Number: {0}", docHeader.AcSupPurchaseOrderMID);

                        ValidationFailure failure = new ValidationFailure(propName, errMsg, docHeader.AcSupPurchaseOrderMID, "RecordMatched");
                        context.AddFailure(failure);
                    });
            }
            #endregion

            #region Check if location exists
            // These are the same location and supplier checks as in create. Nothing compares them
            // with the stored order, so a replacement may name a different location or supplier.
            IDbCommand dbLocationCmd = Db.CreateCommand();
            dbLocationCmd.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbLocationCmd.CommandType = CommandType.Text;
            IDbDataParameter parAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            dbLocationCmd.Parameters.Add(parAcLocationID);
            Object dbLocationExist = dbLocationCmd.ExecuteScalar();

            if (dbLocationExist == null)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        String propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        String errMsg = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);

                        ValidationFailure failure = new ValidationFailure(propName, errMsg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
            }

            #endregion

            #region Check if supplier exists
            IDbCommand dbSupplierCmd = Db.CreateCommand();
            dbSupplierCmd.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            dbSupplierCmd.CommandType = CommandType.Text;
            IDbDataParameter parAcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string));
            dbSupplierCmd.Parameters.Add(parAcSupplierID);
            Object dbSupplierExist = dbSupplierCmd.ExecuteScalar();

            if (dbSupplierExist == null)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        String propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        String errMsg = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);

                        ValidationFailure failure = new ValidationFailure(propName, errMsg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
            }

            #endregion

            // Same header-driven department rule as in create: a blank header department turns off
            // every department check and override, on the header and on all lines.
            Boolean isDepartmentIDIsUsed = !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID);
            if (isDepartmentIDIsUsed)
            {
                // Check DepartmentID
                CheckDepartmentIDIsExist(request.SupplierPurchaseOrder, ref validator);
            }
            
            Boolean isDetailAccountNoItemUsed = false;            
            foreach (AcSupPurchaseOrderDSimple row in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(row.AccountNoItem))
                {
                    isDetailAccountNoItemUsed = true;
                    break;
                }
                
            }
            if (isDetailAccountNoItemUsed)
            {
                // Check AccountNoItem
                CheckDetailAccountNoItemIsExist(request.SupplierPurchaseOrder, ref validator);
            }

            // Every existence, matched and helper failure is reported here, before anything is
            // deleted, so a rejected request leaves the stored order untouched.
            validationResult = validator.Validate(request.SupplierPurchaseOrder);

            if (validationResult.IsValid == false)
            {
                throw validationResult.ToException();
            }

            #region Prepare Data
            IDbDataParameter parLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, System.Data.DbType.String);
            // The company comes from the location in the request, which may not be the stored
            // order's company.
            string strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { parLocationID });
            string userId = "WEB API";

            List<AcCompanySystemSetting> ldtSettings = null;
            IDbDataParameter parAcCompanyID = Db.CreateParam("AcCompanyID", strAcCompanyID, System.Data.DbType.String);
            ldtSettings = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeCreditorControl, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTInputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new IDbDataParameter[] { parAcCompanyID });

            List<AcSupplier> ldtSuppliers = null;
            IDbDataParameter parSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, System.Data.DbType.String);
            ldtSuppliers = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new IDbDataParameter[] { parSupplierID });

            // The header defaults are rebuilt from company settings. Nothing is carried over from
            // the stored order, which is deleted below.
            acSupPurchaseOrderM.AcAccountDepartmentID = ldtSettings[0].AcAccountDepartmentID;
            acSupPurchaseOrderM.AcAccountJobID = ldtSettings[0].AcAccountJobID;
            acSupPurchaseOrderM.AcCompanyID = strAcCompanyID;
            acSupPurchaseOrderM.AccountNoDiscount = ldtSettings[0].AccountNoPurchaseDiscount;
            acSupPurchaseOrderM.AccountNoTax = ldtSettings[0].AccountNoPurchaseTax;
            acSupPurchaseOrderM.AccountNoTrade = ldtSettings[0].AccountNoTradeCreditorControl;
            acSupPurchaseOrderM.AcCurrencyID = ldtSuppliers[0].AcCurrencyID;
            acSupPurchaseOrderM.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
            acSupPurchaseOrderM.AcLocationID = docHeader.AcLocationID;
            // This is the same SYSTEM purchase group as in create, only set earlier in the
            // sequence here.
            acSupPurchaseOrderM.AcPurchaseGroupMID = "SYSTEM";
            acSupPurchaseOrderM.AcTermID = ldtSuppliers[0].AcTermID;
            // CreateBy and CreateDate are set fresh, so after replacement the order shows this
            // call's time as its creation time.
            acSupPurchaseOrderM.CreateBy = userId;
            acSupPurchaseOrderM.CreateDate = DateTime.Now;
            acSupPurchaseOrderM.CurrencyRate = 1;
            // For two lines with totals 30 and 45, DocumentItemTotalPrice is 75. With a cent
            // balance of 0.01, the final amount computed below is 75.01.
            acSupPurchaseOrderM.DocumentItemGrossTotal = (from item in docDetails select item.ItemGrossTotal).Sum();
            acSupPurchaseOrderM.DocumentItemDiscountTotal = (from item in docDetails select item.ItemDiscountAmount).Sum();
            acSupPurchaseOrderM.DocumentItemTotalPrice = (from item in docDetails select item.ItemTotalPrice).Sum();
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
            acSupPurchaseOrderM.DocumentLocalDiscountAmount = 0;
            acSupPurchaseOrderM.DocumentLocalFinalAmount = docHeader.DocumentFinalAmount;
            acSupPurchaseOrderM.DocumentLocalItemDiscountTotalWithGST = acSupPurchaseOrderM.DocumentItemDiscountTotal;
            acSupPurchaseOrderM.DocumentLocalItemDiscountTotalWithoutGST = acSupPurchaseOrderM.DocumentItemDiscountTotal;
            acSupPurchaseOrderM.DocumentLocalItemGrossTotal = acSupPurchaseOrderM.DocumentItemGrossTotal;
            acSupPurchaseOrderM.DocumentLocalItemGrossTotalWithGST = acSupPurchaseOrderM.DocumentItemGrossTotal;
            acSupPurchaseOrderM.DocumentLocalItemGrossTotalWithoutGST = acSupPurchaseOrderM.DocumentItemGrossTotal;
            acSupPurchaseOrderM.DocumentLocalItemTotalPrice = acSupPurchaseOrderM.DocumentItemTotalPrice;
            acSupPurchaseOrderM.DocumentLocalNetAmount = docHeader.DocumentNetAmount;
            acSupPurchaseOrderM.DocumentNote = "";
            acSupPurchaseOrderM.DocumentRemark = docHeader.DocumentRemark;
            acSupPurchaseOrderM.EditBy = userId;
            acSupPurchaseOrderM.EditDate = DateTime.Now;
            acSupPurchaseOrderM.ExtraRemark1 = docHeader.ExtraRemark1;
            acSupPurchaseOrderM.ExtraRemark2 = docHeader.ExtraRemark2;
            acSupPurchaseOrderM.ExtraRemark3 = docHeader.ExtraRemark3;
            acSupPurchaseOrderM.ExtraRemark4 = docHeader.ExtraRemark4;
            // The existence and matched checks do not look at IsCancel, so an unmatched order that
            // was cancelled can be replaced, and it comes back stored as N.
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

            if (isDepartmentIDIsUsed)
            {
                // Check DepartmentID
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
                {
                    acSupPurchaseOrderM.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
                }

            }

            SupplierPurchaseOrderSimpleValidator simpleValidator = new SupplierPurchaseOrderSimpleValidator();

            // Same per-line build as in create: a stock lookup or a placeholder, one Validate per
            // row, and then the account and department choice.
            foreach (AcSupPurchaseOrderDSimple detRow in docDetails)
            {
                List<Acvw_AcStockCompany> ldtStocks = new List<Acvw_AcStockCompany>();
                if (detRow.AcStockID == string.Empty && detRow.AcStockUOMID == string.Empty)
                {
                    Acvw_AcStockCompany stockComp = new Acvw_AcStockCompany();
                    ldtStocks.Add(stockComp);
                }
                else
                {
                    IDbDataParameter parStockID = Db.CreateParam("AcStockID", detRow.AcStockID, System.Data.DbType.String);
                    IDbDataParameter parStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, System.Data.DbType.String);
                    ldtStocks = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new IDbDataParameter[] { parAcCompanyID, parStockID, parStockUOMID });
                }

                if (ldtStocks.Count == 0)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            String propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            String errMsg = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);

                            ValidationFailure failure = new ValidationFailure(propName, errMsg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                }

                // A missing stock throws here, still before the delete, so the stored order stays
                // as it was.
                validationResult = validator.Validate(request.SupplierPurchaseOrder);

                if (validationResult.IsValid == false)
                {
                    throw validationResult.ToException();
                }

                AcSupPurchaseOrderD acSupPurchaseOrderD = new AcSupPurchaseOrderD();
                // New GUIDs are generated again, and the old lines and their keys are deleted
                // below.
                acSupPurchaseOrderD.AcSupPurchaseOrderDID = System.Guid.NewGuid().ToString();
                acSupPurchaseOrderD.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
                acSupPurchaseOrderD.ItemNo = detRow.ItemNo;
                acSupPurchaseOrderD.ItemDisplaySeq = (decimal)(detRow.ItemNo);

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
                acSupPurchaseOrderD.ItemCurrencyRate = 1;
                acSupPurchaseOrderD.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                acSupPurchaseOrderD.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                acSupPurchaseOrderD.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                acSupPurchaseOrderD.ItemRemark1 = detRow.ItemRemark1;
                acSupPurchaseOrderD.ItemRemark2 = "";
                acSupPurchaseOrderD.MatchIsActive = "N";
                acSupPurchaseOrderD.MatchType = "";
                acSupPurchaseOrderD.MatchDocumentNo = "";
                acSupPurchaseOrderD.MatchItemNo = 0;
                acSupPurchaseOrderD.CreateBy = userId;
                acSupPurchaseOrderD.CreateDate = DateTime.Now;
                acSupPurchaseOrderD.EditBy = userId;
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

                // As in create, a quantity of -3 with an empty stock return account takes the
                // company AccountNoPurchaseReturn.
                if (detRow.ItemQuantity < 0)
                {
                    if (!String.IsNullOrEmpty(ldtStocks[0].AccountNoPurchaseReturn))
                    {
                        acSupPurchaseOrderD.AccountNoItem = ldtStocks[0].AccountNoPurchaseReturn;
                    }
                    else
                    {
                        acSupPurchaseOrderD.AccountNoItem = ldtSettings[0].AccountNoPurchaseReturn;
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(ldtStocks[0].AccountNoPurchase))
                    {
                        acSupPurchaseOrderD.AccountNoItem = ldtStocks[0].AccountNoPurchase;
                    }
                    else
                    {
                        acSupPurchaseOrderD.AccountNoItem = ldtSettings[0].AccountNoPurchase;
                    }
                }
                if (isDetailAccountNoItemUsed)
                {
                    // Check AccountNoItem
                    if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                    {
                        acSupPurchaseOrderD.AccountNoItem = detRow.AccountNoItem;
                    }

                }                

                acSupPurchaseOrderD.AccountNoGST = ldtSettings[0].AccountNoGSTInputControl;
                acSupPurchaseOrderD.AcAccountDepartmentID = ldtSettings[0].AcAccountDepartmentID;
                // A line department is used only when the header department is non-blank, as in
                // create.
                if (isDepartmentIDIsUsed)
                {
                    // Check DepartmentID
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                    {
                        acSupPurchaseOrderD.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                    }
                }
                acSupPurchaseOrderD.AcAccountJobID = ldtSettings[0].AcAccountJobID;
                acSupPurchaseOrderD.AcTariffID = "";
                acSupPurchaseOrderD.StockBarcode = ldtStocks[0].StockBarcode;
                acSupPurchaseOrderD.ItemRemark3 = "";

                acSupPurchaseOrderDs.Add(acSupPurchaseOrderD);
            }
            #endregion

            #region Delete
            // The existing order is deleted here, before the new copy is saved in the same
            // transaction further down. If that save then fails, the delete is rolled back too.
            IDbTransaction dbTrans = Db.OpenTransaction();
            // The delete below and the later save share dbTrans, and the save region runs only if
            // this try completes without throwing.
            try
            {
                // Start - Delete
                StringBuilder strDelSQLPosting = new StringBuilder();
                // The deletes run as one T-SQL batch with their own transaction. The matching
                // removal runs first, then files, lines and finally the header, so child rows go
                // before the header row they refer to.
                strDelSQLPosting.AppendLine("BEGIN TRAN");
                strDelSQLPosting.AppendLine("EXEC dbo.pfPostSupPurchaseOrderMatchingDelete @DocumentNumber ");
                strDelSQLPosting.AppendLine("DELETE AcSupPurchaseOrderFile WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                strDelSQLPosting.AppendLine("DELETE AcSupPurchaseOrderD WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                strDelSQLPosting.AppendLine("DELETE AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                strDelSQLPosting.AppendLine("COMMIT TRAN");

                IDbCommand dbCmdDelPosting = Db.CreateCommand();
                dbCmdDelPosting.CommandText = strDelSQLPosting.ToString();
                dbCmdDelPosting.CommandType = CommandType.Text;
                // The one parameter is used by all four statements in the batch.
                IDbDataParameter parDocNoDelPosting = Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID);
                dbCmdDelPosting.Parameters.Add(parDocNoDelPosting);
                dbCmdDelPosting.ExecNonQuery();
                // End - Delete
            }
            catch (Exception ex)
            {
                // Rollback undoes any partial delete. The catch then always throws, so the save
                // region is never reached.
                dbTrans.Rollback();
                // A delete failure is reported under DocumentPosting, with the same wording as a
                // posting failure.
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        String propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                        String errMsg = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);

                        ValidationFailure failure = new ValidationFailure(propName, errMsg, docHeader.AcSupPurchaseOrderMID, "DocumentPosting");
                        context.AddFailure(failure);
                    });

                validationResult = validator.Validate(request.SupplierPurchaseOrder);

                if (validationResult.IsValid == false)
                {
                    throw validationResult.ToException();
                }
            }
            #endregion
            
            // Applies a 600-second (10-minute) timeout to the commands that follow, covering the
            // save and the posting procedures.
            Db.SetCommandTimeout(600);
            #region Save into database
            // The header and all lines are committed together. A failure on any line rolls back
            // the header as well.
            using (dbTrans)
            {
                try
                {
                    // The header goes back in under the order number that was just deleted, which
                    // is why the delete had to run first in this transaction.
                    Db.Save(acSupPurchaseOrderM);

                    foreach (AcSupPurchaseOrderD acSupPurchaseOrderD in acSupPurchaseOrderDs)
                    {
                        Db.Save(acSupPurchaseOrderD);
                    }

                    // This commit makes the delete and the new order final together.
                    dbTrans.Commit();
                }
                catch (Exception ex)
                {
                    dbTrans.Rollback();

                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            String propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                            String errMsg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);

                            ValidationFailure failure = new ValidationFailure(propName, errMsg, docHeader.AcSupPurchaseOrderMID, "DocumentSaving");
                            context.AddFailure(failure);
                        });

                    validationResult = validator.Validate(request.SupplierPurchaseOrder);

                    if (validationResult.IsValid == false)
                    {
                        throw validationResult.ToException();
                    }
                }
            }
            #endregion

            #region posting
            // Each step sets its name before it runs, so a failure names the last step that was
            // started.
            String strPostingSteps = "";
            try
            {
                // Start - Posting
                strPostingSteps = "Posting Document";

                IDbCommand dbCmdPosting = Db.CreateCommand();
                dbCmdPosting.CommandText = "EXEC dbo.pfPostSupPurchaseOrderMatching @DocumentNumber";
                dbCmdPosting.CommandType = CommandType.Text;
                dbCmdPosting.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID));
                // The matching procedure runs after the commit and outside any transaction, as in
                // create.
                dbCmdPosting.ExecNonQuery();


                // Start - Posting WMS BCS
                strPostingSteps = "Posting WMS Export";

                // The second step removes the WMS export for this document; create has no such
                // step.
                IDbCommand dbCmdWMSBCSPosting = Db.CreateCommand();
                dbCmdWMSBCSPosting.CommandText = "EXEC dbo.pfAcWMSBCSExportRemove @DocumentType, @DocumentNo";
                dbCmdWMSBCSPosting.CommandType = CommandType.Text;
                dbCmdWMSBCSPosting.Parameters.Add(Db.CreateParam("DocumentType", "Purchase Order"));
                dbCmdWMSBCSPosting.Parameters.Add(Db.CreateParam("DocumentNo", docHeader.AcSupPurchaseOrderMID));
                dbCmdWMSBCSPosting.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // If the WMS step fails, the matching post already made stays, and the message
                // names Posting WMS Export.
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        String propName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                        String errMsg = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);

                        ValidationFailure failure = new ValidationFailure(propName, errMsg, docHeader.AcSupPurchaseOrderMID, "DocumentPosting");
                        context.AddFailure(failure);
                    });

                validationResult = validator.Validate(request.SupplierPurchaseOrder);

                if (validationResult.IsValid == false)
                {
                    throw validationResult.ToException();
                }
            }
            #endregion

            // As in create, the response is read back after posting, so it reflects the stored and
            // posted order rather than the request.
            SupplierPurchaseOrderSimple response = new SupplierPurchaseOrderSimple();
            response.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple>(x => x.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID);
            // Same read-back as in create: all line rows are loaded, then filtered in memory by
            // order number and sorted by ItemNo.
            response.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple>().Where(o => o.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList();

            // Replace answers with the create response type, wrapping the order as read back.
            return new CreateSupplierPurchaseOrderSimpleResponse { SupplierPurchaseOrder = response };
        }
        #endregion        

        #region Check/Validation
        /// <summary>
        /// Adds a failing rule for the header department and for each line department that is
        /// non-blank and not in AcAccountDepartment. Blank values are skipped.
        /// </summary>
        private void CheckDepartmentIDIsExist(SupplierPurchaseOrderSimple purchaseOrderSimple,
            ref SupplierPurchaseOrderSimpleValidator validator)
        {
            // Get document header and detail
            AcSupPurchaseOrderMSimple docHeader = purchaseOrderSimple.DocumentHeader;
            // The lines come from the request object itself, not from the callers' converted
            // lists, though both hold the same lines.
            List<AcSupPurchaseOrderDSimple> docDetails = purchaseOrderSimple.DocumentDetails;

            string accountDepartmentID = docHeader.AcAccountDepartmentID;
            // Check Header Department ID Owner            
            if (!string.IsNullOrWhiteSpace(accountDepartmentID) && (DatabaseIsExist_AcAccountDepartmentID(accountDepartmentID) == null))
            {
                // Callers call this only when the header department is non-blank, so this header
                // lookup always runs, and a failure is filed under IsExists.
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        String propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        String errMsg = string.Format("AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0}", docHeader.AcAccountDepartmentID);

                        ValidationFailure failure = new ValidationFailure(propName, errMsg, docHeader.AcAccountDepartmentID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
            }

            // Check Detail Department ID Owner            
            foreach (AcSupPurchaseOrderDSimple row in docDetails)
            {
                // Each non-blank line department costs one query, so the same department on five
                // lines is looked up five times.
                Int32 detailItemNo = row.ItemNo;
                string detailAccountDepartmentID = row.AcAccountDepartmentID;
                
                // detailItemNo and detailAccountDepartmentID are new for each iteration, so each
                // rule's message names its own line, not the last one.
                if (!string.IsNullOrWhiteSpace(detailAccountDepartmentID) && DatabaseIsExist_AcAccountDepartmentID(detailAccountDepartmentID) == null)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            String propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            String errMsg = string.Format("Detail's AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0} ItemNo: {1}", detailAccountDepartmentID, detailItemNo.ToString());

                            // The attempted value is the rejected department ID itself, whereas
                            // the header existence checks in the callers report the order number.
                            ValidationFailure failure = new ValidationFailure(propName, errMsg, detailAccountDepartmentID, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                }
                
            }
        }

        /// <summary>
        /// Adds a failing rule for each line whose non-blank AccountNoItem is not in the company's
        /// chart of accounts. Blank values are skipped and later filled from stock or company
        /// settings.
        /// </summary>
        private void CheckDetailAccountNoItemIsExist(SupplierPurchaseOrderSimple purchaseOrderSimple,
            ref SupplierPurchaseOrderSimpleValidator validator)
        {            
            // Only the line accounts are checked; this helper reads no account from the header.
            List<AcSupPurchaseOrderDSimple> docDetails = purchaseOrderSimple.DocumentDetails;

            IDbDataParameter parLocationID = Db.CreateParam("AcLocationID", purchaseOrderSimple.DocumentHeader.AcLocationID, System.Data.DbType.String);
            // Account numbers are checked against the company that owns the header location. The
            // same account number under another company does not count.
            string strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { parLocationID });
            
            // Check Detail Account No Item            
            foreach (AcSupPurchaseOrderDSimple row in docDetails)
            {
                Int32 detailItemNo = row.ItemNo;
                string detailAccountNoItem = row.AccountNoItem;
                // A per-row copy of the same company ID, so every row is checked against that one
                // company.
                string AcCompanyID = strAcCompanyID;

                // Blank accounts skip the lookup before any query runs. For example, lines with
                // accounts 4000, blank and 9999 run two lookups and can add up to two rules.
                if (!string.IsNullOrWhiteSpace(detailAccountNoItem) && DatabaseIsExist_DetailAccountNoItem(detailAccountNoItem, AcCompanyID) == null)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            String propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            String errMsg = string.Format("Detail's AccountNoItem not exists. AccountNoItem ID: {0} ItemNo: {1}", detailAccountNoItem, detailItemNo.ToString());

                            // The attempted value is the rejected account number.
                            ValidationFailure failure = new ValidationFailure(propName, errMsg, detailAccountNoItem, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                }

            }
        }

        /// <summary>
        /// Returns null when the department is not found; otherwise it returns the selected
        /// constant.
        /// </summary>
        private Object DatabaseIsExist_AcAccountDepartmentID(String departmentID)
        {
            // Check if exists
            IDbCommand dbCmd = Db.CreateCommand();
            // Departments are checked by ID alone, with no company filter, unlike line accounts,
            // which must belong to the location's company.
            dbCmd.CommandText = "SELECT 1 As Record FROM AcAccountDepartment WHERE AcAccountDepartmentID = @AcAccountDepartmentID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter parAcAccountDepartmentID = Db.CreateParam("AcAccountDepartmentID", departmentID, typeof(string));
            dbCmd.Parameters.Add(parAcAccountDepartmentID);
            Object dbExist = dbCmd.ExecuteScalar();

            // Callers only compare this result with null, and the value itself is never read.
            return dbExist;
        }

        /// <summary>
        /// Returns null unless the account number exists for the given company.
        /// </summary>
        private Object DatabaseIsExist_DetailAccountNoItem(String AccountNoItem, String AcCompanyID)
        {
            // Check if exists
            IDbCommand dbCmd = Db.CreateCommand();
            // An account counts only when both the number and the company match one chart row.
            dbCmd.CommandText = "SELECT 1 As Record FROM AcAccountChart WHERE AccountNo = @AccountNo AND AcCompanyID = @AcCompanyID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter parAccountNo = Db.CreateParam("AccountNo", AccountNoItem, typeof(string));
            IDbDataParameter parAcCompanyID = Db.CreateParam("AcCompanyID", AcCompanyID, typeof(string));
            dbCmd.Parameters.Add(parAccountNo);
            dbCmd.Parameters.Add(parAcCompanyID);
            Object dbExist = dbCmd.ExecuteScalar();

            // Null means no chart row exists for this number and company.
            return dbExist;
        }

        #endregion
    }
}
