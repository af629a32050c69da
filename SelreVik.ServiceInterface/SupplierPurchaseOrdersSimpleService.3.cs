/*
 * Serves three authenticated requests on supplier purchase orders: add, cancel, and re-create
 * under the same number. Add and re-create first run a request validator. Database lookups then
 * register a rule on a shared validator only when a check fails, so one Validate call throws every
 * collected failure together. The header and lines are built from the request, company settings,
 * supplier and stock records, then saved in one transaction, passed to posting procedures and read
 * back as the response. Cancel checks existence and matching before it runs the void procedures.
 * Private helpers add department and account rules to the caller's validator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ServiceStack;
using SmartAccLibrary;
using System.Data;
using ServiceStack.Data;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every request needs an authenticated session before any method below runs.
    /// </summary>
    [Authenticate]
    public class SupplierPurchaseOrdersSimpleService : Service
    {
        #region [Method._.Configuration.Settings]
        const int PageCount = 20;
        #endregion

        #region [Method._.Transaction.SupplierPurchaseOrder.Add.SUPPLIER.SIMPLE]
        /// <summary>
        /// Only callers holding the ADD permission on purchase order transactions reach this
        /// method.
        /// </summary>
        [RequiredPermission("SupplierPurchaseOrder-Transaction.ADD")]
        public object Post(CreateSupplierPurchaseOrderSimple request)
        {
            // Common / Reusable variables
            AcSupPurchaseOrderMSimple docHeader = request.SupplierPurchaseOrder.DocumentHeader.ConvertTo<AcSupPurchaseOrderMSimple>();
            // Details are mapped onto AcSupPurchaseOrderDSimple rows. These drive both the summed
            // header totals and the per-line loop further down.
            List<AcSupPurchaseOrderDSimple> docDetails = request.SupplierPurchaseOrder.DocumentDetails.ConvertTo<List<AcSupPurchaseOrderDSimple>>();
            // orderM and orderDs are filled in only after every check passes, and are then saved
            // together inside one transaction.
            AcSupPurchaseOrderM orderM = new AcSupPurchaseOrderM();
            List<AcSupPurchaseOrderD> orderDs = new List<AcSupPurchaseOrderD>();

            // Validate Request
            SupplierPurchaseOrderSimple_Add_Validator importValidator = new SupplierPurchaseOrderSimple_Add_Validator();
            ValidationResult results = new ValidationResult();
            // The request validator runs before any database lookup, so a malformed request stops
            // the call without touching the database.
            results = importValidator.Validate(request.SupplierPurchaseOrder);
            if (!results.IsValid)
                throw results.ToException();

            // Collects the database-based rules for this call. Each failed lookup below adds one
            // custom rule, and nothing is reported until Validate is called on this validator.
            SupplierPurchaseOrderSimpleValidator validator = new SupplierPurchaseOrderSimpleValidator();

            // Check Valid Record:
            #region [Method._.Transaction.SupplierPurchaseOrder.Add.ValidAccountCheck]

            #region [Method._.Transaction.SupplierPurchaseOrder.Add.Header.IsExist]
            IDbCommand dbCmd1001 = Db.CreateCommand();
            // The query yields the constant 1 when a row matches and no row otherwise. That is all
            // the existence checks in this class need.
            dbCmd1001.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
            dbCmd1001.CommandType = System.Data.CommandType.Text;
            // The order number from the request header is the key that the add must not find
            // already stored.
            IDbDataParameter param001_0 = Db.CreateParam("AcSupPurchaseOrderMID", docHeader.AcSupPurchaseOrderMID, typeof(string));
            dbCmd1001.Parameters.Add(param001_0);
            var IsExists001 = dbCmd1001.ExecuteScalar();
            // ExecuteScalar returns null when the query yields no row. A non-null value means an
            // order with this number is already stored.
            if (IsExists001 != null)
            {
                // The rule is added only when the check failed, and its lambda reports the failure
                // whenever Validate runs. The message text is built at that point, not here.
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        // The failure is reported under the property name IsExists, built from the
                        // validation context's property chain.
                        string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string strProcessErrorMessage = string.Format("Record already exists. SalesOrder Number: {0}", docHeader.AcSupPurchaseOrderMID);
                        // The order number goes in as the attempted value and the enum name as the
                        // error code, so callers can tell the failure kinds apart.
                        ValidationFailure fl = new ValidationFailure(strPropertyName, strProcessErrorMessage, docHeader.AcSupPurchaseOrderMID, ErrorCodeWithMessage.RecordExists.ToString());
                        context.AddFailure(fl);
                    });
            }
            #endregion

            #region [Method._.Transaction.SupplierPurchaseOrder.Add.Header.AcLocationID]
            IDbCommand dbCmd1002 = Db.CreateCommand();
            // The location must exist, because its company is read from it later to pick the
            // settings, stock rows and account chart.
            dbCmd1002.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmd1002.CommandType = System.Data.CommandType.Text;
            IDbDataParameter param002_1 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            dbCmd1002.Parameters.Add(param002_1);
            var IsExists002 = dbCmd1002.ExecuteScalar();
            // Unlike the order check, a null result is the failure here, because no location row
            // matched.
            if (IsExists002 == null)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        // For a location L9 the message reads "Location not exists. Location ID:
                        // L9".
                        string strProcessErrorMessage = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                        // The attempted value is still the order number, not the location ID.
                        ValidationFailure fl = new ValidationFailure(strPropertyName, strProcessErrorMessage, docHeader.AcSupPurchaseOrderMID, ErrorCodeWithMessage.RecordNotExists.ToString());
                        context.AddFailure(fl);
                    });
            }
            #endregion

            #region [Method._.Transaction.SupplierPurchaseOrder.Add.Header.AcSupplierID]
            IDbCommand dbCmd1003 = Db.CreateCommand();
            // Checks the supplier. Its term and currency are copied onto the header later, so it
            // must exist.
            dbCmd1003.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            dbCmd1003.CommandType = System.Data.CommandType.Text;
            IDbDataParameter param003_0 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string));
            dbCmd1003.Parameters.Add(param003_0);
            var IsExists003 = dbCmd1003.ExecuteScalar();
            // A missing supplier adds a failure but does not stop the department and account
            // checks that follow. All of them are reported at once.
            if (IsExists003 == null)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string strProcessErrorMessage = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                        ValidationFailure fl = new ValidationFailure(strPropertyName, strProcessErrorMessage, docHeader.AcSupPurchaseOrderMID, ErrorCodeWithMessage.RecordNotExists.ToString());
                        context.AddFailure(fl);
                    });
            }
            #endregion

            #region [Method._.Transaction.SupplierPurchaseOrder.Add.Header.AcAccountDepartmentID]

            // Records whether the header sent a department. The flag later decides both the header
            // department and whether line departments are honoured.
            bool bHeaderDepartmentIDExist = false;

            // A blank or whitespace-only department counts as not sent. In that case no department
            // lookup runs at all, not even for the lines.
            if (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
            {
                // The flag is set before the check only registers its rule. A failed check still
                // throws at the combined Validate below, before the flag is ever read.
                bHeaderDepartmentIDExist = true;
                // The helper checks the header department and also the department of every detail
                // line.
                CheckDepartmentIDIsExist(request.SupplierPurchaseOrder, ref validator);
            }

            #endregion

            #region [Method._.Transaction.SupplierPurchaseOrder.Add.Details.AccountNoItem]

            // Set when at least one line sends its own account number. It gates both the account
            // check and the per-line override.
            bool bDetailAccountNoItem = false;

            foreach (AcSupPurchaseOrderDSimple docRow in docDetails)
            {
                // Whitespace-only account numbers count as absent. The loop breaks at the first
                // line that has one, since one is enough to set the flag.
                if (!string.IsNullOrWhiteSpace(docRow.AccountNoItem))
                {
                    bDetailAccountNoItem = true;
                    break;
                }
            }

            if (bDetailAccountNoItem)
            {
                // The helper runs only when at least one line sent an account number. It then
                // checks every line's account against the chart of the header location's company.
                CheckDetailAccountNoItemIsExist(request.SupplierPurchaseOrder, ref validator);
            }

            #endregion

            // One Validate call runs every rule registered above. All header, department and
            // account failures come back together in a single exception.
            results = validator.Validate(request.SupplierPurchaseOrder);
            if (!results.IsValid)
                throw results.ToException();
            #endregion

            #region [Method._.Transaction.SupplierPurchaseOrder.Add.Header.AcCompanyID]
            // The same location is looked up again, this time to read its company ID.
            var param021_0 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
            // The company comes from the location. The location was already checked above, so this
            // runs only for a known location.
            string strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", param021_0);
            #endregion

            #region [Method._.Transaction.SupplierPurchaseOrder.Add.Header.CreateBy]
            // The create and edit fields on the header and on every line are stamped with this
            // fixed name.
            string strCreateBy = "WEB API";
            #endregion

            #region [Method._.Transaction.SupplierPurchaseOrder.Add.Header.AccountSetting]
            List<AcCompanySystemSetting> aL = null;
            var param023_0 = Db.CreateParam("AcCompanyID", strAcCompanyID, null, DbType.String);
            // Reads the company's default accounts, department and job. These fill the header and
            // serve as fallbacks for each line.
            aL = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeCreditorControl, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTInputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", param023_0);

            List<AcSupplier> Supplier_L = null;
            var param024_0 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, null, DbType.String);
            // Only term and currency are read. The supplier's values, not the request's, set the
            // order's term and currency.
            Supplier_L = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", param024_0);

            // The company must have at least one AcCompanySystemSetting row, and the supplier must
            // return one row, or these [0] reads throw. Only the first row is used.
            orderM.AcAccountDepartmentID = aL[0].AcAccountDepartmentID;
            // The job always comes from the company settings. The request has no way to override
            // it.
            orderM.AcAccountJobID = aL[0].AcAccountJobID;
            // The company is the one found through the header location, not a value sent by the
            // caller.
            orderM.AcCompanyID = strAcCompanyID;
            // The discount, tax and trade accounts all come from the company's purchase settings.
            orderM.AccountNoDiscount = aL[0].AccountNoPurchaseDiscount;
            orderM.AccountNoTax = aL[0].AccountNoPurchaseTax;
            orderM.AccountNoTrade = aL[0].AccountNoTradeCreditorControl;
            orderM.AcCurrencyID = Supplier_L[0].AcCurrencyID;
            // The request's order number becomes the header key and is also written onto every
            // line.
            orderM.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
            orderM.AcLocationID = docHeader.AcLocationID;
            orderM.AcSupplierID = docHeader.AcSupplierID;
            // The payment term comes from the supplier record read above.
            orderM.AcTermID = Supplier_L[0].AcTermID;
            orderM.CreateBy = strCreateBy;
            // The creation time uses the server's local clock, not a value from the request.
            orderM.CreateDate = DateTime.Now;
            // The rate is fixed at 1, so each local amount below is copied from its document
            // amount.
            orderM.CurrencyRate = Convert.ToInt32(1);
            // An empty detail list gives totals of zero. The header still saves with no lines.
            orderM.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            // Line discounts are summed into the header. The header-level document discount itself
            // is fixed at zero further down.
            orderM.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            orderM.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            // The net amount equals the summed line prices. For lines of 60.00 and 40.00 it is
            // 100.00, which then feeds the final amount.
            orderM.DocumentNetAmount = orderM.DocumentItemTotalPrice;
            // The cent balance is the one header amount taken straight from the request and added
            // to the net.
            orderM.DocumentCentBalance = docHeader.DocumentCentBalance;
            // The final amount is the net amount plus the cent balance. For example, 100.00 net
            // with a -0.02 cent balance gives 99.98.
            orderM.DocumentFinalAmount = orderM.DocumentNetAmount + orderM.DocumentCentBalance;
            // Only the date part is stored. Any time of day sent by the caller is dropped.
            orderM.DocumentDate = docHeader.DocumentDate.Date;
            // Only the date part of the delivery date is kept, the same as the document date.
            orderM.DeliveryDate = docHeader.DeliveryDate.Date;
            // No document-level discount is applied, so the amount is zero and the discount type
            // is empty.
            orderM.DocumentDiscountAmount = Convert.ToDecimal(0);
            orderM.DocumentDiscountType = "";
            // GST amounts are set to zero and IsEnableGST is set to N below, so every with-GST and
            // without-GST pair holds the same total.
            orderM.DocumentItemDiscountAmountWithGST = orderM.DocumentItemDiscountTotal;
            orderM.DocumentItemDiscountAmountWithoutGST = orderM.DocumentItemDiscountTotal;
            orderM.DocumentItemGrossTotalWithGST = orderM.DocumentItemGrossTotal;
            orderM.DocumentItemGrossTotalWithoutGST = orderM.DocumentItemGrossTotal;
            orderM.DocumentItemGSTAmount = Convert.ToDecimal(0);
            orderM.DocumentItemLocalGSTAmount = Convert.ToDecimal(0);
            orderM.DocumentItemTotalPriceWithGST = orderM.DocumentItemTotalPrice;
            orderM.DocumentItemTotalPriceWithoutGST = orderM.DocumentItemTotalPrice;
            // At a rate of 1 the local cent balance is the same as the document cent balance.
            orderM.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            orderM.DocumentLocalDiscountAmount = Convert.ToDecimal(0);
            // The local final amount copies the computed final amount, so it includes the cent
            // balance.
            orderM.DocumentLocalFinalAmount = orderM.DocumentFinalAmount;
            orderM.DocumentLocalItemDiscountTotalWithGST = orderM.DocumentItemDiscountTotal;
            orderM.DocumentLocalItemDiscountTotalWithoutGST = orderM.DocumentItemDiscountTotal;
            orderM.DocumentLocalItemGrossTotal = orderM.DocumentItemGrossTotal;
            orderM.DocumentLocalItemGrossTotalWithGST = orderM.DocumentItemGrossTotal;
            orderM.DocumentLocalItemGrossTotalWithoutGST = orderM.DocumentItemGrossTotal;
            orderM.DocumentLocalItemTotalPrice = orderM.DocumentItemTotalPrice;
            // The local net amount is taken from the request header, not from the line sum used
            // for DocumentNetAmount.
            orderM.DocumentLocalNetAmount = docHeader.DocumentNetAmount;
            orderM.DocumentNote = "";
            orderM.DocumentRemark = docHeader.DocumentRemark;
            // On a new order the edit fields start equal to the create fields.
            orderM.EditBy = strCreateBy;
            orderM.EditDate = DateTime.Now;
            orderM.ExtraRemark1 = docHeader.ExtraRemark1;
            orderM.ExtraRemark2 = docHeader.ExtraRemark2;
            orderM.ExtraRemark3 = docHeader.ExtraRemark3;
            orderM.ExtraRemark4 = docHeader.ExtraRemark4;
            // New orders start uncancelled, with GST, SLT and SVT all switched off.
            orderM.IsCancel = "N";
            orderM.IsEnableGST = "N";
            orderM.IsEnableSLT = "N";
            orderM.IsEnableSVT = "N";
            orderM.RefDocumentNo = docHeader.RefDocumentNo;
            orderM.ShipToAddress1 = docHeader.ShipToAddress1;
            orderM.ShipToAddress2 = docHeader.ShipToAddress2;
            orderM.ShipToAddress3 = docHeader.ShipToAddress3;
            orderM.ShipToAddress4 = docHeader.ShipToAddress4;
            orderM.ShipToAttention = docHeader.ShipToAttention;
            orderM.ShipToContact1 = docHeader.ShipToContact1;
            orderM.ShipToContact2 = docHeader.ShipToContact2;
            orderM.ShipToFax = docHeader.ShipToFax;
            orderM.ShipToPhone1 = docHeader.ShipToPhone1;
            orderM.ShipToPhone2 = docHeader.ShipToPhone2;
            orderM.ShipToShipVia = docHeader.ShipToShipVia;
            // No SST exemption certificate is recorded for orders built here.
            orderM.SSTExemptionCertNumber = "";
            // The stamp starts at zero for a newly built row.
            orderM.Stamp = 0;
            // Every order built here is assigned the fixed purchase group SYSTEM.
            orderM.AcPurchaseGroupMID = "SYSTEM";

            // The inner test repeats the condition that set the flag. The header department
            // replaces the company default only when one was sent.
            if (bHeaderDepartmentIDExist)
            {
                // Replaces the company default department only after the helper has already
                // checked that this department exists.
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
                {
                    orderM.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
                }
            }

            #endregion

            // Check Line Item Valid Valid
            #region [Method._.Transaction.SupplierPurchaseOrder.Add.LoopDetRows]
            SupplierPurchaseOrderSimpleValidator detValidator = new SupplierPurchaseOrderSimpleValidator();

            // Lines are built one by one in request order. Nothing is written until the loop has
            // finished every line.
            foreach (AcSupPurchaseOrderDSimple detRow in docDetails)
            {

                // Holds this line's stock lookup. At most the first row is read below.
                List<Acvw_AcStockCompany> lacvw_AcStockCompany = new List<Acvw_AcStockCompany>();
                // A line with both stock ID and UOM empty gets an empty placeholder row instead of
                // a lookup. This keeps the [0] reads below valid. Its null account numbers make
                // the line fall back to the company defaults, and its barcode stays null.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    // The placeholder keeps default property values, so its account numbers and
                    // barcode are unset.
                    Acvw_AcStockCompany acvw_AcStockCompany = new Acvw_AcStockCompany();
                    lacvw_AcStockCompany.Add(acvw_AcStockCompany);
                }
                else
                {
                    // Stock and UOM must both match. A stock that is known only under a different
                    // UOM still counts as missing.
                    var param061_0 = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                    var param061_1 = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);
                    // The company parameter built for the settings query is passed in again here.
                    // A stock line only matches inside the company that owns the header location.
                    lacvw_AcStockCompany = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", param023_0, param061_0, param061_1);
                }

                // An empty lookup result means the stock and UOM pair is not registered for this
                // company.
                if (lacvw_AcStockCompany.Count == 0)
                {
                    // The rule captures detRow, so its message reports this line's stock and UOM.
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            // For stock S1 with UOM PCS the message reads "Stock not exists. Stock
                            // ID: S1; UOM ID PCS".
                            string strProcessErrorMessage = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            // The attempted value is the order number, not the stock ID.
                            ValidationFailure fl = new ValidationFailure(strPropertyName, strProcessErrorMessage, docHeader.AcSupPurchaseOrderMID, ErrorCodeWithMessage.RecordNotExists.ToString());
                            context.AddFailure(fl);
                        });
                }

                // This check runs inside the loop, so a missing stock throws before
                // lacvw_AcStockCompany[0] is read further down. Rules added for earlier lines stay
                // on the validator and run again on each pass.
                results = validator.Validate(request.SupplierPurchaseOrder);
                if (!results.IsValid)
                    throw results.ToException();

                // A new detail entity is built for each line. The request row only supplies
                // values.
                AcSupPurchaseOrderD orderD = new AcSupPurchaseOrderD();

                // Each line gets a new GUID on every call, so line IDs are never kept from one
                // save to the next.
                orderD.AcSupPurchaseOrderDID = Guid.NewGuid().ToString();
                // Every line points at the header through the request's order number.
                orderD.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
                // ItemNo is copied unchanged. It also becomes the display sequence and the sort
                // key of the response lines.
                orderD.ItemNo = detRow.ItemNo;
                // The display order follows ItemNo.
                orderD.ItemDisplaySeq = Convert.ToDecimal(detRow.ItemNo);
                // Each line carries the header's company and location, not values of its own.
                orderD.AcCompanyID = strAcCompanyID;
                orderD.AcStockID = detRow.AcStockID;
                orderD.AcStockUOMID = detRow.AcStockUOMID;
                // Price, quantity and amounts are copied as sent. No line total is recomputed from
                // price times quantity.
                orderD.ItemUnitPrice = detRow.ItemUnitPrice;
                orderD.ItemQuantity = detRow.ItemQuantity;
                orderD.ItemGrossTotal = detRow.ItemGrossTotal;
                orderD.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                orderD.ItemDiscountAmount = detRow.ItemDiscountAmount;
                orderD.ItemTotalPrice = detRow.ItemTotalPrice;
                orderD.AcLocationID = docHeader.AcLocationID;
                // The line currency rate is 1, so each local line amount copies its document
                // amount.
                orderD.ItemCurrencyRate = Convert.ToDecimal(1);
                orderD.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                orderD.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                orderD.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                orderD.ItemRemark1 = detRow.ItemRemark1;
                orderD.ItemRemark2 = "";
                // Lines start unmatched, with no match type, match document or match item number.
                orderD.MatchIsActive = "N";
                orderD.MatchType = "";
                orderD.MatchDocumentNo = "";
                orderD.MatchItemNo = 0;
                orderD.CreateBy = strCreateBy;
                orderD.CreateDate = DateTime.Now;
                orderD.EditBy = strCreateBy;
                orderD.EditDate = DateTime.Now;
                orderD.Stamp = 0;
                orderD.AcTaxID = "";
                // Prices are marked GST-inclusive at a GST percent of zero, so the with-GST and
                // without-GST prices below are equal.
                orderD.ItemIsGSTInclusive = "Y";
                orderD.ItemIsCapitalGoods = "N";
                orderD.ItemGSTPercent = Convert.ToDecimal(0);
                // The input price, the with-GST price and the without-GST price all take the unit
                // price as sent.
                orderD.ItemUnitPriceInput = detRow.ItemUnitPrice;
                orderD.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                orderD.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                orderD.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                orderD.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                orderD.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                orderD.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                orderD.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                orderD.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                orderD.ItemGSTAmount = Convert.ToDecimal(0);
                orderD.ItemLocalGSTAmount = Convert.ToDecimal(0);
                orderD.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                orderD.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                orderD.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                orderD.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                orderD.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                orderD.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                // Only a strictly negative quantity counts as a return. Zero and positive
                // quantities post to the purchase account. The stock's own account wins over the
                // company default when it is not null or empty.
                if (detRow.ItemQuantity < Convert.ToInt32(0))
                {
                    // For a return line, the stock's return account is used when it is set. For
                    // example, a quantity of -2 with a blank stock return account takes the
                    // company's purchase return account.
                    if (!string.IsNullOrEmpty(lacvw_AcStockCompany[0].AccountNoPurchaseReturn))
                    {
                        orderD.AccountNoItem = lacvw_AcStockCompany[0].AccountNoPurchaseReturn;
                    }
                    else
                    {
                        // The company's purchase return account is the fallback when the stock row
                        // has none, including for placeholder lines.
                        orderD.AccountNoItem = aL[0].AccountNoPurchaseReturn;
                    }
                }
                else
                {
                    // A quantity of 0 or more uses the stock's purchase account when it is set,
                    // and otherwise the company's purchase account.
                    if (!string.IsNullOrEmpty(lacvw_AcStockCompany[0].AccountNoPurchase))
                    {
                        orderD.AccountNoItem = lacvw_AcStockCompany[0].AccountNoPurchase;
                    }
                    else
                    {
                        // Placeholder lines always reach this fallback, because their purchase
                        // account is unset.
                        orderD.AccountNoItem = aL[0].AccountNoPurchase;
                    }
                }

                // An account number sent with the line overrides both the stock and the company
                // account. The flag is set when any line carries one, so lines without one keep
                // the account picked above.
                if (bDetailAccountNoItem)
                {
                    // Only a non-blank line account overrides. That account was already checked
                    // against the company chart before the loop.
                    if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                    {
                        orderD.AccountNoItem = detRow.AccountNoItem;
                    }
                }

                // The GST account always comes from the company settings.
                orderD.AccountNoGST = aL[0].AccountNoGSTInputControl;
                // Every line first gets the company default department. A line value replaces it
                // only under the header flag.
                orderD.AcAccountDepartmentID = aL[0].AcAccountDepartmentID;

                // A department sent with a line is used only when the header also sent one.
                // Otherwise every line keeps the company default department.
                if (bHeaderDepartmentIDExist)
                {
                    // The line's department was already checked by the helper, which runs only
                    // when the header department is set.
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                    {
                        orderD.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                    }
                }

                // The job comes only from the company settings, for every line.
                orderD.AcAccountJobID = aL[0].AcAccountJobID;
                orderD.AcTariffID = "";
                // The barcode comes from the stock lookup. A line with empty stock and UOM keeps
                // the placeholder's unset barcode.
                orderD.StockBarcode = lacvw_AcStockCompany[0].StockBarcode;
                orderD.ItemRemark3 = "";

                // The built line is held in memory until the save step.
                orderDs.Add(orderD);
            }

            #endregion

            // Allows up to 600 seconds per command for the save and posting steps that follow.
            Db.SetCommandTimeout(600);

            // The header and all lines save in one transaction. A failed line leaves no header
            // behind.
            IDbTransaction trans = Db.OpenTransaction();
            // Every Save in this block runs after the transaction opened just above.
            try
            {
                // OrmLite Save inserts or updates by primary key. The existence check above is
                // what makes this an insert here.
                Db.Save(orderM);

                foreach (AcSupPurchaseOrderD orderD in orderDs)
                {
                    // Lines save one at a time in request order, after the header.
                    Db.Save(orderD);
                }

                // The commit happens only when the header and all lines saved without error.
                trans.Commit();
            }
            catch (Exception ex)
            {
                // The rollback happens before the error rule is built. The error carries the
                // original exception message after the document number and two line breaks.
                trans.Rollback();

                #region [Method._.Transaction.SupplierPurchaseOrder.Add.ErrorHandling]
                // Any rule added earlier had failed and already thrown, so at this point this is
                // the only failing rule. The exception carries just the save error.
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        // The message format is "Document failed to save. Document Number: PO1",
                        // then two line breaks, then the database error text.
                        string strProcessErrorMessage = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                        ValidationFailure fl = new ValidationFailure(strPropertyName, strProcessErrorMessage, docHeader.AcSupPurchaseOrderMID, ErrorCodeWithMessage.DocumentSaving.ToString());
                        context.AddFailure(fl);
                    });
                #endregion

                // Validate runs the new rule, which always adds a failure, so the throw always
                // happens here.
                results = validator.Validate(request.SupplierPurchaseOrder);
                if (!results.IsValid)
                    throw results.ToException();
            }

            // Posting runs after the commit and outside the transaction. If posting fails, the
            // saved order and lines stay in the database and the caller still gets an exception.
            string strPostingSteps = "";
            // Posting begins only after a committed save, because a failed save has already thrown
            // out of the method.
            try
            {
                #region [Method._.Transaction.SupplierPurchaseOrder.Add.Commit]
                // The step label is read by the error message below to show where posting stopped.
                strPostingSteps = "Posting Document";
                var dbCmd_3 = Db.CreateCommand();
                // The procedure takes the order number as its only argument and runs once the rows
                // are visible to it.
                dbCmd_3.CommandText = "EXEC dbo.pfPostSupPurchaseOrderMatching @DocumentNumber";
                // The EXEC statement runs as a text command, not with the stored procedure command
                // type.
                dbCmd_3.CommandType = System.Data.CommandType.Text;
                // The order number is passed as the procedure's document number.
                dbCmd_3.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID));
                dbCmd_3.ExecNonQuery();
                #endregion
            }
            catch (Exception ex)
            {
                #region [Method._.Transaction.SupplierPurchaseOrder.Add.PostingError]
                // As in the save error path, this is the only failing rule by the time it is
                // registered.
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                        // For PO1 the message starts "Document failed to post at [Posting
                        // Document]. Document Number: PO1", then two line breaks and the database
                        // error text.
                        string strProcessErrorMessage = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                        ValidationFailure fl = new ValidationFailure(strPropertyName, strProcessErrorMessage, docHeader.AcSupPurchaseOrderMID, ErrorCodeWithMessage.DocumentPosting.ToString());
                        context.AddFailure(fl);
                    });
                #endregion

                results = validator.Validate(request.SupplierPurchaseOrder);
                if (!results.IsValid)
                    throw results.ToException();
            }

            #region [Method._.Transaction.SupplierPurchaseOrder.Add.Response]
            // The response document is built fresh from the stored rows.
            SupplierPurchaseOrderSimple docResponse = new SupplierPurchaseOrderSimple();

            // The response is read back from the database, so it shows stored values, not the
            // request values.
            docResponse.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple>(x => x.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID);

            // Select with no predicate loads every detail row, and the order filter then runs in
            // memory. Lines are returned sorted by ItemNo.
            docResponse.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple>().Where(o => o.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList<AcSupPurchaseOrderDSimple>();

            // Returns the stored header and lines wrapped in the create response.
            return new CreateSupplierPurchaseOrderSimpleResponse() { SupplierPurchaseOrder = docResponse };
            #endregion
        }
        #endregion

        #region [Method._.Transaction.SupplierPurchaseOrder.Cancel.SUPPLIER.SIMPLE]
        /// <summary>
        /// Cancelling needs the UPDATE permission, not a separate cancel permission.
        /// </summary>
        [RequiredPermission("SupplierPurchaseOrder-Transaction.UPDATE")]
        public object Post(CancelSupplierPurchaseOrderSimple request)
        {
            // Common / Reusable variables
            string strAcSupPurchaseOrderMID = request.AcSupPurchaseOrderMID;
            // The cancel procedures and the edit fields below record this fixed name as the acting
            // user.
            string strEditBy = "WEB API";

            // Validate Request
            var results = new ValidationResult();
            // Collects the existence and matched rules. Both are checked before any change is
            // made.
            SupplierPurchaseOrderSimpleValidator validator = new SupplierPurchaseOrderSimpleValidator();

            // Check Valid Record:

            #region [Method._.Transaction.SupplierPurchaseOrder.Cancel.Header.IsExist]

            IDbCommand dbCmd001_01 = Db.CreateCommand();
            dbCmd001_01.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
            dbCmd001_01.CommandType = System.Data.CommandType.Text;
            // The order number comes straight from the request, and no request validator runs
            // first.
            IDbDataParameter param001_0 = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID, typeof(string));
            dbCmd001_01.Parameters.Add(param001_0);
            var IsExists001 = dbCmd001_01.ExecuteScalar();

            // A null result means no header has this number. Cancelling needs the order to exist.
            if (IsExists001 == null)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string strProcessErrorMessage = string.Format("Record not exists. SalesOrder Number: {0}", strAcSupPurchaseOrderMID);
                        // The error code marks this failure as a missing record.
                        ValidationFailure fl = new ValidationFailure(strPropertyName, strProcessErrorMessage, strAcSupPurchaseOrderMID, ErrorCodeWithMessage.RecordNotExists.ToString());
                        context.AddFailure(fl);
                    });
            }

            #endregion

            #region [Method._.Transaction.SupplierPurchaseOrder.Cancel.Header.IsMatch]

            IDbCommand dbCmd001_02 = Db.CreateCommand();
            // An order counts as matched once its match header shows a quantity above zero. A
            // matched order cannot be cancelled.
            dbCmd001_02.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderMatchH WHERE DocumentNo = @AcSupPurchaseOrderMID AND DocumentType = 'Purchase Order' AND TotalMatchQuantity > 0";
            dbCmd001_02.CommandType = System.Data.CommandType.Text;
            IDbDataParameter param001_1 = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID, typeof(string));
            dbCmd001_02.Parameters.Add(param001_1);
            // Only the purchase order match header is checked. An order with no match header row
            // counts as unmatched.
            var IsExists001_02 = dbCmd001_02.ExecuteScalar();
            if (IsExists001_02 != null)

            {
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        // Reported under IsMatched with the matched error code, separate from the
                        // existence failure.
                        string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                        string strProcessErrorMessage = string.Format("Not allowed to cancel since record already been matched. SalesOrder Number: {0}", strAcSupPurchaseOrderMID);
                        ValidationFailure fl = new ValidationFailure(strPropertyName, strProcessErrorMessage, strAcSupPurchaseOrderMID, ErrorCodeWithMessage.RecordMatched.ToString());
                        context.AddFailure(fl);
                    });
            }

            #endregion

            // The stored order is loaded before the check so the response shows the order as it
            // was found. The rules then run against this loaded document, not against the request.
            SupplierPurchaseOrderSimple docResponse = new SupplierPurchaseOrderSimple();

            // OrmLite Single gives null when no row matches, so for an unknown number the header
            // is null and the existence rule reports it.
            docResponse.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple>(x => x.AcSupPurchaseOrderMID == strAcSupPurchaseOrderMID);
            // Here the filter is part of the query, so only this order's lines are loaded, sorted
            // by ItemNo.
            docResponse.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple>(x => x.AcSupPurchaseOrderMID == strAcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList<AcSupPurchaseOrderDSimple>();

            // Both the existence rule and the matched rule fail together here, before any change
            // is made.
            results = validator.Validate(docResponse);
            if (!results.IsValid)
                throw results.ToException();

            // The void calls and the edit update run without a shared transaction. A failure
            // partway through keeps whatever steps already finished.
            try
            {
                // Cancel first voids the document's match records.
                var dbCmd_1 = Db.CreateCommand();
                // Voids the purchase order's match records under the fixed user name.
                dbCmd_1.CommandText = "pfAcDocumentMatchHVoidDocument";
                // Unlike the posting calls in add, these run with the stored procedure command
                // type and named parameters.
                dbCmd_1.CommandType = CommandType.StoredProcedure;
                dbCmd_1.Parameters.Add(Db.CreateParam("DocumentNo", strAcSupPurchaseOrderMID));
                dbCmd_1.Parameters.Add(Db.CreateParam("DocumentType", "Purchase Order"));
                // The fixed name is passed as the acting user ID.
                dbCmd_1.Parameters.Add(Db.CreateParam("AcUserID", strEditBy));
                dbCmd_1.ExecNonQuery();

                var dbCmd_2 = Db.CreateCommand();
                // Runs the cancel procedure for the same document number and type.
                dbCmd_2.CommandText = "pfAcWMSBCSCancelVoidDocument";
                // The second procedure gets the same document number and type, but no user.
                dbCmd_2.CommandType = CommandType.StoredProcedure;
                dbCmd_2.Parameters.Add(Db.CreateParam("DocumentNo", strAcSupPurchaseOrderMID));
                dbCmd_2.Parameters.Add(Db.CreateParam("DocumentType", "Purchase Order"));
                dbCmd_2.ExecNonQuery();

                // The edit stamp runs last, and only after both procedures returned without error.
                StringBuilder sb = new StringBuilder();
                // Both updates go in one batch with shared parameters. They only stamp EditBy and
                // the server time on the header and its lines.
                sb.AppendLine("UPDATE AcSupPurchaseOrderM SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID");
                sb.AppendLine("UPDATE AcSupPurchaseOrderD SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID");

                var dbCmd004 = Db.CreateCommand();
                dbCmd004.CommandText = sb.ToString();
                dbCmd004.CommandType = CommandType.Text;
                // The two parameters are shared by both UPDATE statements in the batch.
                var param001 = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID);
                var param002 = Db.CreateParam("EditBy", strEditBy);
                dbCmd004.Parameters.Add(param001);
                dbCmd004.Parameters.Add(param002);
                // ExecuteNonQuery on the command runs both statements in one round trip.
                dbCmd004.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                #region [Method._.Transaction.SupplierPurchaseOrder.Cancel.PostingError]
                // No transaction wraps these steps, so nothing is rolled back before the error is
                // reported.
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                        // This message names no step, so it does not say whether a procedure or
                        // the update failed.
                        string strProcessErrorMessage = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", strAcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                        ValidationFailure fl = new ValidationFailure(strPropertyName, strProcessErrorMessage, strAcSupPurchaseOrderMID, ErrorCodeWithMessage.DocumentPosting.ToString());
                        context.AddFailure(fl);
                    });
                #endregion

                // Validation runs against the loaded document, the same as the earlier check.
                results = validator.Validate(docResponse);
                if (!results.IsValid)
                    throw results.ToException();
            }

            // The returned document was loaded before the cancel ran, so it shows the values from
            // before the cancel.
            return new CancelSupplierPurchaseOrderSimpleResponse() { SupplierPurchaseOrder = docResponse };

        }
        #endregion

        #region [Method._.Transaction.SupplierPurchaseOrder.Amend.SimpleDelete.SUPPLIER.SIMPLE]
        /// <summary>
        /// Re-creating needs the UPDATE permission. It replaces a stored order with the request's
        /// header and lines under the same number.
        /// </summary>
        [RequiredPermission("SupplierPurchaseOrder-Transaction.UPDATE")]
        public object Post(ReCreateSupplierPurchaseOrderSimple request)
        {
            // Common / Reusable variables
            AcSupPurchaseOrderMSimple docHeader = request.SupplierPurchaseOrder.DocumentHeader.ConvertTo<AcSupPurchaseOrderMSimple>();
            // The details become the full new line set. Any stored line missing from the request
            // is gone after the re-create.
            List<AcSupPurchaseOrderDSimple> docDetails = request.SupplierPurchaseOrder.DocumentDetails.ConvertTo<List<AcSupPurchaseOrderDSimple>>();
            AcSupPurchaseOrderM orderM = new AcSupPurchaseOrderM();
            // The newly built entities replace the stored ones. Nothing from the stored rows is
            // reused.
            List<AcSupPurchaseOrderD> orderDs = new List<AcSupPurchaseOrderD>();

            // Validate Request
            SupplierPurchaseOrderSimple_Add_Validator importValidator = new SupplierPurchaseOrderSimple_Add_Validator();
            var results = new ValidationResult();
            // The same request validator as in add runs first.
            results = importValidator.Validate(request.SupplierPurchaseOrder);
            if (!results.IsValid)
                throw results.ToException();

            // Collects the existence, matched, location, supplier, department and account rules
            // into one combined report.
            SupplierPurchaseOrderSimpleValidator validator = new SupplierPurchaseOrderSimpleValidator();

            // Check Valid Record:

            #region [Method._.Transaction.SupplierPurchaseOrder.Amend.Header.IsExists]
            IDbCommand dbCmd001 = Db.CreateCommand();
            dbCmd001.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
            dbCmd001.CommandType = System.Data.CommandType.Text;
            IDbDataParameter param001_0 = Db.CreateParam("AcSupPurchaseOrderMID", docHeader.AcSupPurchaseOrderMID, typeof(string));
            dbCmd001.Parameters.Add(param001_0);
            // Checks that an order with this number is already stored.
            var IsExists001 = dbCmd001.ExecuteScalar();

            // Re-creating needs the order to exist already. Add requires the opposite.
            if (IsExists001 == null)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string strProcessErrorMessage = string.Format("Record not exists. SalesOrder Number: {0}", docHeader.AcSupPurchaseOrderMID);
                        ValidationFailure fl = new ValidationFailure(strPropertyName, strProcessErrorMessage, docHeader.AcSupPurchaseOrderMID, ErrorCodeWithMessage.RecordExists.ToString());
                        context.AddFailure(fl);
                    });
            }

            #endregion

            #region Method._.Transaction.SupplierPurchaseOrder.Amend.SimpleDelete.Header.IsMatch

            IDbCommand dbCmd_01 = Db.CreateCommand();
            // This uses the same matched test as cancel. A matched order cannot be replaced.
            dbCmd_01.CommandText = "SELECT TOP 1 DocumentNo FROM AcSupPurchaseOrderMatchH WHERE TotalMatchQuantity > 0 AND DocumentType = @DocumentType AND DocumentNo = @DocumentNo";
            dbCmd_01.CommandType = CommandType.Text;
            var paramMatchD001_0 = Db.CreateParam("DocumentNo", docHeader.AcSupPurchaseOrderMID, typeof(string));
            // The document type is passed as a parameter here, while cancel writes it into the SQL
            // text.
            var paramMatchD001_1 = Db.CreateParam("DocumentType", "Purchase Order", typeof(string));
            dbCmd_01.Parameters.Add(paramMatchD001_0);
            dbCmd_01.Parameters.Add(paramMatchD001_1);
            // The query returns the document number when the order is matched, or null. Only null
            // versus non-null is tested.
            var IsMatched001_01 = dbCmd_01.ExecuteScalar();
            if (IsMatched001_01 != null)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                        // The matched failure uses the property name IsMatched and the matched
                        // error code.
                        string strProcessErrorMessage = string.Format("Record being matched. SalesOrder Number: {0}", docHeader.AcSupPurchaseOrderMID);
                        ValidationFailure fl = new ValidationFailure(strPropertyName, strProcessErrorMessage, docHeader.AcSupPurchaseOrderMID, ErrorCodeWithMessage.RecordMatched.ToString());
                        context.AddFailure(fl);
                    });
            }

            #endregion

            #region [Method._.Transaction.SupplierPurchaseOrder.Amend.Header.AcLocationID]

            IDbCommand dbCmd002 = Db.CreateCommand();
            // The location is checked again because the request may name a location different from
            // the stored order's.
            dbCmd002.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmd002.CommandType = System.Data.CommandType.Text;
            IDbDataParameter param002_1 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            dbCmd002.Parameters.Add(param002_1);
            var IsExists002 = dbCmd002.ExecuteScalar();
            if (IsExists002 == null)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string strProcessErrorMessage = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                        ValidationFailure fl = new ValidationFailure(strPropertyName, strProcessErrorMessage, docHeader.AcSupPurchaseOrderMID, ErrorCodeWithMessage.RecordNotExists.ToString());
                        context.AddFailure(fl);
                    });
            }
            #endregion

            #region [Method._.Transaction.SupplierPurchaseOrder.Amend.Header.AcSupplierID]

            IDbCommand dbCmd003 = Db.CreateCommand();
            // The supplier check mirrors add. The new supplier may differ from the stored one.
            dbCmd003.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            dbCmd003.CommandType = System.Data.CommandType.Text;
            IDbDataParameter param003_0 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string));
            dbCmd003.Parameters.Add(param003_0);
            var IsExists003 = dbCmd003.ExecuteScalar();
            if (IsExists003 == null)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string strProcessErrorMessage = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                        ValidationFailure fl = new ValidationFailure(strPropertyName, strProcessErrorMessage, docHeader.AcSupPurchaseOrderMID, ErrorCodeWithMessage.RecordNotExists.ToString());
                        context.AddFailure(fl);
                    });
            }
            #endregion

            #region [Method._.Transaction.SupplierPurchaseOrder.Amend.Header.AcAccountDepartmentID]

            // Same department rule as in add: line departments count only when the header sends
            // one.
            bool bHeaderDepartmentIDExist = false;

            if (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
            {
                bHeaderDepartmentIDExist = true;

                // Header and line departments are checked here, before anything is deleted.
                CheckDepartmentIDIsExist(request.SupplierPurchaseOrder, ref validator);
            }

            #endregion

            #region [Method._.Transaction.SupplierPurchaseOrder.Amend.Details.AccountNoItem]

            // Set when any line sends an account. Every sent account is then checked against the
            // company chart.
            bool bDetailAccountNoItem = false;

            foreach (AcSupPurchaseOrderDSimple docRow in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(docRow.AccountNoItem))
                {
                    bDetailAccountNoItem = true;
                    break;
                }
            }

            if (bDetailAccountNoItem)
            {
                CheckDetailAccountNoItemIsExist(request.SupplierPurchaseOrder, ref validator);
            }

            #endregion

            // All header-level checks, including the matched test, must pass before anything is
            // deleted.
            results = validator.Validate(request.SupplierPurchaseOrder);
            if (!results.IsValid)
                throw results.ToException();

            #region [Method._.Transaction.SupplierPurchaseOrder.Amend.Header.AcCompanyID]
            var param021_0 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
            // The company comes from the request's location, which may differ from the stored
            // order's company.
            string strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", param021_0);
            #endregion

            #region [Method._.Transaction.SupplierPurchaseOrder.Amend.Header.CreateBy]
            // The re-created rows carry this fixed name as both creator and editor.
            string strCreateBy = "WEB API";
            #endregion

            #region [Method._.Transaction.SupplierPurchaseOrder.Amend.Header.AccountSetting]
            List<AcCompanySystemSetting> aL = null;
            var param023_0 = Db.CreateParam("AcCompanyID", strAcCompanyID, null, DbType.String);
            // Settings are read for the current request's company, the same way add reads them.
            aL = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeCreditorControl, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTInputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", param023_0);

            List<AcSupplier> Supplier_L = null;
            var param024_0 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, null, DbType.String);
            // Term and currency are taken again from the supplier, not copied from the stored
            // order.
            Supplier_L = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", param024_0);

            orderM.AcAccountDepartmentID = aL[0].AcAccountDepartmentID;
            orderM.AcAccountJobID = aL[0].AcAccountJobID;
            orderM.AcCompanyID = strAcCompanyID;
            orderM.AccountNoDiscount = aL[0].AccountNoPurchaseDiscount;
            orderM.AccountNoTax = aL[0].AccountNoPurchaseTax;
            orderM.AccountNoTrade = aL[0].AccountNoTradeCreditorControl;
            orderM.AcCurrencyID = Supplier_L[0].AcCurrencyID;
            orderM.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
            orderM.AcLocationID = docHeader.AcLocationID;
            // The purchase group is set to SYSTEM, the same as in add.
            orderM.AcPurchaseGroupMID = "SYSTEM";
            orderM.AcTermID = Supplier_L[0].AcTermID;
            orderM.CreateBy = strCreateBy;
            // The old rows are deleted, so the re-created order gets a new creation time instead
            // of keeping the old one.
            orderM.CreateDate = DateTime.Now;
            orderM.CurrencyRate = Convert.ToInt32(1);
            orderM.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            orderM.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            orderM.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            // The net amount is again the sum of the line prices. For lines of 60.00 and 40.00 it
            // is 100.00.
            orderM.DocumentNetAmount = orderM.DocumentItemTotalPrice;
            orderM.DocumentCentBalance = docHeader.DocumentCentBalance;
            // The final amount is the net plus the request's cent balance, the same as in add.
            orderM.DocumentFinalAmount = orderM.DocumentNetAmount + orderM.DocumentCentBalance;
            orderM.DocumentDate = docHeader.DocumentDate.Date;
            orderM.DeliveryDate = docHeader.DeliveryDate.Date;
            orderM.DocumentDiscountAmount = Convert.ToDecimal(0);
            orderM.DocumentDiscountType = "";
            orderM.DocumentItemDiscountAmountWithGST = orderM.DocumentItemDiscountTotal;
            orderM.DocumentItemDiscountAmountWithoutGST = orderM.DocumentItemDiscountTotal;
            orderM.DocumentItemGrossTotalWithGST = orderM.DocumentItemGrossTotal;
            orderM.DocumentItemGrossTotalWithoutGST = orderM.DocumentItemGrossTotal;
            orderM.DocumentItemGSTAmount = Convert.ToDecimal(0);
            orderM.DocumentItemLocalGSTAmount = Convert.ToDecimal(0);
            orderM.DocumentItemTotalPriceWithGST = orderM.DocumentItemTotalPrice;
            orderM.DocumentItemTotalPriceWithoutGST = orderM.DocumentItemTotalPrice;
            orderM.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            orderM.DocumentLocalDiscountAmount = Convert.ToDecimal(0);
            // The local final amount is taken from the request header here. Add computes it from
            // the line totals instead.
            orderM.DocumentLocalFinalAmount = docHeader.DocumentFinalAmount;
            orderM.DocumentLocalItemDiscountTotalWithGST = orderM.DocumentItemDiscountTotal;
            orderM.DocumentLocalItemDiscountTotalWithoutGST = orderM.DocumentItemDiscountTotal;
            orderM.DocumentLocalItemGrossTotal = orderM.DocumentItemGrossTotal;
            orderM.DocumentLocalItemGrossTotalWithGST = orderM.DocumentItemGrossTotal;
            orderM.DocumentLocalItemGrossTotalWithoutGST = orderM.DocumentItemGrossTotal;
            orderM.DocumentLocalItemTotalPrice = orderM.DocumentItemTotalPrice;
            // The local net amount again comes from the request header, not from the line sum.
            orderM.DocumentLocalNetAmount = docHeader.DocumentNetAmount;
            orderM.DocumentNote = "";
            orderM.DocumentRemark = docHeader.DocumentRemark;
            orderM.EditBy = strCreateBy;
            orderM.EditDate = DateTime.Now;
            orderM.ExtraRemark1 = docHeader.ExtraRemark1;
            orderM.ExtraRemark2 = docHeader.ExtraRemark2;
            orderM.ExtraRemark3 = docHeader.ExtraRemark3;
            orderM.ExtraRemark4 = docHeader.ExtraRemark4;
            orderM.IsCancel = "N";
            orderM.IsEnableGST = "N";
            orderM.IsEnableSLT = "N";
            orderM.IsEnableSVT = "N";
            orderM.RefDocumentNo = docHeader.RefDocumentNo;
            orderM.ShipToAddress1 = docHeader.ShipToAddress1;
            orderM.ShipToAddress2 = docHeader.ShipToAddress2;
            orderM.ShipToAddress3 = docHeader.ShipToAddress3;
            orderM.ShipToAddress4 = docHeader.ShipToAddress4;
            orderM.ShipToAttention = docHeader.ShipToAttention;
            orderM.ShipToContact1 = docHeader.ShipToContact1;
            orderM.ShipToContact2 = docHeader.ShipToContact2;
            orderM.ShipToFax = docHeader.ShipToFax;
            orderM.ShipToPhone1 = docHeader.ShipToPhone1;
            orderM.ShipToPhone2 = docHeader.ShipToPhone2;
            orderM.ShipToShipVia = docHeader.ShipToShipVia;
            orderM.SSTExemptionCertNumber = "";
            orderM.Stamp = 0;

            // The header department overrides the company default only when it was sent, and only
            // after the helper checked it.
            if (bHeaderDepartmentIDExist)
            {
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
                {
                    orderM.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
                }
            }

            #endregion

            // Check Line Item Valid Valid
            #region [Method._.Transaction.SupplierPurchaseOrder.Amend.LoopDetRows]
            SupplierPurchaseOrderSimpleValidator detValidator = new SupplierPurchaseOrderSimpleValidator();

            // The line loop matches add: lookup, check, then build. All lines are built before any
            // delete.
            foreach (AcSupPurchaseOrderDSimple detRow in docDetails)
            {
                List<Acvw_AcStockCompany> lacvw_AcStockCompany = new List<Acvw_AcStockCompany>();
                // Lines with empty stock and UOM get a placeholder row, as in add, so the reads
                // below stay valid.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany acvw_AcStockCompany = new Acvw_AcStockCompany();
                    lacvw_AcStockCompany.Add(acvw_AcStockCompany);
                }
                else
                {
                    var param061_0 = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                    var param061_1 = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);
                    // The stock lookup reuses the company parameter built for the settings query.
                    lacvw_AcStockCompany = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", param023_0, param061_0, param061_1);
                }


                // A missing stock adds a rule here, and the Validate right after throws on it.
                if (lacvw_AcStockCompany.Count == 0)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            string strProcessErrorMessage = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            ValidationFailure fl = new ValidationFailure(strPropertyName, strProcessErrorMessage, docHeader.AcSupPurchaseOrderMID, ErrorCodeWithMessage.RecordNotExists.ToString());
                            context.AddFailure(fl);
                        });
                }

                // Every line is checked and built before the delete below. A bad stock line stops
                // the call while the old order is still intact.
                results = validator.Validate(request.SupplierPurchaseOrder);
                if (!results.IsValid)
                    throw results.ToException();



                AcSupPurchaseOrderD orderD = new AcSupPurchaseOrderD();

                // New GUIDs are assigned, so the stored line IDs are not kept across a re-create.
                orderD.AcSupPurchaseOrderDID = Guid.NewGuid().ToString();
                orderD.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
                orderD.ItemNo = detRow.ItemNo;
                // The display order again follows ItemNo.
                orderD.ItemDisplaySeq = Convert.ToDecimal(detRow.ItemNo);
                orderD.AcCompanyID = strAcCompanyID;
                orderD.AcStockID = detRow.AcStockID;
                orderD.AcStockUOMID = detRow.AcStockUOMID;
                orderD.ItemUnitPrice = detRow.ItemUnitPrice;
                orderD.ItemQuantity = detRow.ItemQuantity;
                orderD.ItemGrossTotal = detRow.ItemGrossTotal;
                orderD.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                orderD.ItemDiscountAmount = detRow.ItemDiscountAmount;
                orderD.ItemTotalPrice = detRow.ItemTotalPrice;
                orderD.AcLocationID = docHeader.AcLocationID;
                orderD.ItemCurrencyRate = Convert.ToDecimal(1);
                orderD.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                orderD.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                orderD.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                orderD.ItemRemark1 = detRow.ItemRemark1;
                orderD.ItemRemark2 = "";
                orderD.MatchIsActive = "N";
                orderD.MatchType = "";
                orderD.MatchDocumentNo = "";
                orderD.MatchItemNo = 0;
                orderD.CreateBy = strCreateBy;
                orderD.CreateDate = DateTime.Now;
                orderD.EditBy = strCreateBy;
                orderD.EditDate = DateTime.Now;
                orderD.Stamp = 0;
                orderD.AcTaxID = "";
                orderD.ItemIsGSTInclusive = "Y";
                orderD.ItemIsCapitalGoods = "N";
                orderD.ItemGSTPercent = Convert.ToDecimal(0);
                orderD.ItemUnitPriceInput = detRow.ItemUnitPrice;
                orderD.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                orderD.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                orderD.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                orderD.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                orderD.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                orderD.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                orderD.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                orderD.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                orderD.ItemGSTAmount = Convert.ToDecimal(0);
                orderD.ItemLocalGSTAmount = Convert.ToDecimal(0);
                orderD.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                orderD.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                orderD.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                orderD.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                orderD.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                orderD.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                // A negative quantity picks the return account and any other quantity the purchase
                // account, taking the stock's account first and the company's second.
                if (detRow.ItemQuantity < Convert.ToInt32(0))
                {
                    if (!string.IsNullOrEmpty(lacvw_AcStockCompany[0].AccountNoPurchaseReturn))
                    {
                        orderD.AccountNoItem = lacvw_AcStockCompany[0].AccountNoPurchaseReturn;
                    }
                    else
                    {
                        orderD.AccountNoItem = aL[0].AccountNoPurchaseReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(lacvw_AcStockCompany[0].AccountNoPurchase))
                    {
                        orderD.AccountNoItem = lacvw_AcStockCompany[0].AccountNoPurchase;
                    }
                    else
                    {
                        orderD.AccountNoItem = aL[0].AccountNoPurchase;
                    }
                }

                // A line account sent by the caller overrides the picked account, as in add.
                if (bDetailAccountNoItem)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                    {
                        orderD.AccountNoItem = detRow.AccountNoItem;
                    }
                }

                orderD.AccountNoGST = aL[0].AccountNoGSTInputControl;
                // The line department starts from the company default.
                orderD.AcAccountDepartmentID = aL[0].AcAccountDepartmentID;

                if (bHeaderDepartmentIDExist)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                    {
                        orderD.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                    }
                }

                // The line job comes from the company settings.
                orderD.AcAccountJobID = aL[0].AcAccountJobID;
                orderD.AcTariffID = "";
                // The barcode comes from the stock row and stays unset for placeholder lines.
                orderD.StockBarcode = lacvw_AcStockCompany[0].StockBarcode;
                orderD.ItemRemark3 = "";

                // Each line is held until after the delete.
                orderDs.Add(orderD);
            }

            #endregion

            #region [Method._.Transaction.SupplierPurchaseOrder.Amend.DocumentDelete]
            // Deletion happens before the new rows are saved, in the same transaction, so a later
            // save failure brings the old rows back.
            IDbTransaction trans = Db.OpenTransaction();
            // A failure in the delete batch rolls back and throws before any new row is saved.
            try
            {
                #region [Method._.Transaction.SupplierPurchaseOrder.Amend.ReCreate.DocumentDelete]

                StringBuilder sb = new StringBuilder();
                // BEGIN and COMMIT inside the batch make the match removal and the three deletes
                // succeed or fail together.
                sb.AppendLine("BEGIN TRAN");
                // Match entries are removed first, then the file, detail and header rows, in
                // child-to-parent order.
                sb.AppendLine("EXEC dbo.pfPostSupPurchaseOrderMatchingDelete @DocumentNumber ");
                // Rows in AcSupPurchaseOrderFile for this number are deleted too. The saves below
                // do not write them back.
                sb.AppendLine("DELETE AcSupPurchaseOrderFile WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                // Lines are deleted before the header.
                sb.AppendLine("DELETE AcSupPurchaseOrderD WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                sb.AppendLine("DELETE AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                sb.AppendLine("COMMIT TRAN");

                var dbCmd004 = Db.CreateCommand();
                dbCmd004.CommandText = sb.ToString();
                dbCmd004.CommandType = CommandType.Text;
                // One parameter serves the procedure and all three deletes.
                var param001_0 = Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID);
                dbCmd004.Parameters.Add(param001_0);
                // The batch runs before the timeout is raised below, so it uses the command
                // timeout that was in effect before that call.
                dbCmd004.ExecNonQuery();

                #endregion
            }
            catch (Exception ex)
            {
                // Rolls back the outer transaction before the error rule is built.
                trans.Rollback();
                #region [Method._.Transaction.SupplierPurchaseOrder.Amend.PostingError]
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                        // The message has no step label, and a failed delete is reported with the
                        // DocumentPosting code.
                        string strProcessErrorMessage = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                        ValidationFailure fl = new ValidationFailure(strPropertyName, strProcessErrorMessage, docHeader.AcSupPurchaseOrderMID, ErrorCodeWithMessage.DocumentPosting.ToString());
                        context.AddFailure(fl);
                    });
                #endregion

                results = validator.Validate(request.SupplierPurchaseOrder);
                if (!results.IsValid)
                    throw results.ToException();
            }
            #endregion

            // The 600-second limit applies to the saves and posting steps that follow, not to the
            // delete batch above.
            Db.SetCommandTimeout(600);
            // The new header and lines save in one transaction under the old order number.
            try
            {
                // The header saves under the same number whose rows were deleted above.
                Db.Save(orderM);

                foreach (AcSupPurchaseOrderD orderD in orderDs)
                {
                    Db.Save(orderD);
                }

                // The commit runs only after the header and every line saved.
                trans.Commit();
            }
            catch (Exception ex)
            {
                // After the rollback, the error is reported with the DocumentSaving code, the same
                // as a failed add.
                trans.Rollback();
                #region [Method._.Transaction.SupplierPurchaseOrder.Amend.ErrorHandling]
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        string strProcessErrorMessage = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                        ValidationFailure fl = new ValidationFailure(strPropertyName, strProcessErrorMessage, docHeader.AcSupPurchaseOrderMID, ErrorCodeWithMessage.DocumentSaving.ToString());
                        context.AddFailure(fl);
                    });
                #endregion

                results = validator.Validate(request.SupplierPurchaseOrder);
                if (!results.IsValid)
                    throw results.ToException();
            }

            //Posting and WMS Posting
            string strPostingSteps = "";
            // The posting steps run in order. The label records which step was running when an
            // error occurs.
            try
            {
                #region [Method._.Transaction.SupplierPurchaseOrder.Amend.Commit]
                // The label is set before each step so that the error message can name the step
                // that failed.
                strPostingSteps = "Posting Document";
                var dbCmd_3 = Db.CreateCommand();
                // Rebuilds the match records for the re-created order.
                dbCmd_3.CommandText = "EXEC dbo.pfPostSupPurchaseOrderMatching @DocumentNumber";
                dbCmd_3.CommandType = System.Data.CommandType.Text;
                dbCmd_3.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID));
                // Runs only after the new rows were committed above.
                dbCmd_3.ExecNonQuery();
                #endregion

                #region [Method._.Transaction.SupplierPurchaseOrder.Amend.WMSPosting]
                // The second step runs only when matching succeeded. An error in matching skips
                // it.
                strPostingSteps = "Posting WMS Export";
                var dbCmd_4 = Db.CreateCommand();
                // The arguments are passed type first, then number. This differs from the cancel
                // procedures, which name their parameters.
                dbCmd_4.CommandText = "EXEC dbo.pfAcWMSBCSExportRemove @DocumentType, @DocumentNo";
                dbCmd_4.CommandType = System.Data.CommandType.Text;
                dbCmd_4.Parameters.Add(Db.CreateParam("DocumentType", "Purchase Order"));
                dbCmd_4.Parameters.Add(Db.CreateParam("DocumentNo", docHeader.AcSupPurchaseOrderMID));
                // A failure here leaves the matching already done, since no transaction wraps the
                // posting steps.
                dbCmd_4.ExecNonQuery();
                #endregion
            }
            catch (Exception ex)
            {
                #region [Method._.Transaction.SupplierPurchaseOrder.Amend.PostingError]
                // By now every earlier rule has passed, so this rule is the only failure reported.
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                        // For a failure in the second step the label reads [Posting WMS Export].
                        string strProcessErrorMessage = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                        ValidationFailure fl = new ValidationFailure(strPropertyName, strProcessErrorMessage, docHeader.AcSupPurchaseOrderMID, ErrorCodeWithMessage.DocumentPosting.ToString());
                        context.AddFailure(fl);
                    });
                #endregion

                results = validator.Validate(request.SupplierPurchaseOrder);
                if (!results.IsValid)
                    throw results.ToException();
            }

            #region [Method._.Transaction.SupplierPurchaseOrder.Amend.Response]
            SupplierPurchaseOrderSimple docResponse = new SupplierPurchaseOrderSimple();

            // As in add, the response is read back from the database after posting.
            docResponse.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple>(x => x.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID);

            // This loads every detail row and filters in memory, like add.
            docResponse.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple>().Where(o => o.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList<AcSupPurchaseOrderDSimple>();
            #endregion
            // Returns the create response type, so callers get the same shape for add and
            // re-create.
            return new CreateSupplierPurchaseOrderSimpleResponse() { SupplierPurchaseOrder = docResponse };

        }
        #endregion

        #region [Method._.Transaction.SupplierPurchaseOrder.CheckDepartmentIDIsExist]

        /// <summary>
        /// Checks the header department when it is not blank. It then checks every line's
        /// department, skipping lines that left it blank.
        /// </summary>
        private void CheckDepartmentIDIsExist(SupplierPurchaseOrderSimple purchaseOrderSimple, ref SupplierPurchaseOrderSimpleValidator validator)
        {
            // Reads the header and lines straight from the request document, not from the mapped
            // copies.
            AcSupPurchaseOrderMSimple docHeader = purchaseOrderSimple.DocumentHeader;
            List<AcSupPurchaseOrderDSimple> docDetails = purchaseOrderSimple.DocumentDetails;

            #region [Method._.Transaction.SupplierPurchaseOrder.CheckDepartmentIDIsExist.DepartmentID]
            // The header department is checked first, then each line's.
            string departmentID = docHeader.AcAccountDepartmentID;

            if (!string.IsNullOrWhiteSpace(departmentID))
            {
                // Null from the lookup means no department row matches.
                var RecordExists = DatabaseIsExist_AcAccountDepartmentID(departmentID);
                if (RecordExists == null)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            string strProcessErrorMessage = string.Format("AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0}", docHeader.AcAccountDepartmentID);
                            // The header department is used as the attempted value and also
                            // appears in the message.
                            ValidationFailure fl = new ValidationFailure(strPropertyName, strProcessErrorMessage, docHeader.AcAccountDepartmentID, ErrorCodeWithMessage.RecordNotExists.ToString());
                            context.AddFailure(fl);
                        });
                }
            }

            #endregion
            #region [Method._.Transaction.SupplierPurchaseOrder.CheckDepartmentIDIsExist.Details]
            // Each failing line adds its own rule. The captured itemNo and department keep that
            // line's values for when the message is built.
            foreach (var detail in docDetails)
            {
                // Copying itemNo and the department into locals gives each rule its own line's
                // values.
                var itemNo = detail.ItemNo;
                var departmentID_Detail = detail.AcAccountDepartmentID;
                // Lines with a blank department are skipped and later fall back to the company
                // default.
                if (string.IsNullOrWhiteSpace(departmentID_Detail)) continue;

                // Each line with a department runs its own lookup, so a repeated department is
                // looked up again.
                var RecordExists_Detail = DatabaseIsExist_AcAccountDepartmentID(departmentID_Detail);
                if (RecordExists_Detail == null)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            // For item 3 with department D9 the message ends
                            // "AcAccountDepartmentID ID: D9 ItemNo: 3".
                            string strProcessErrorMessage = string.Format("Detail's AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0} ItemNo: {1}", departmentID_Detail, itemNo.ToString());
                            ValidationFailure fl = new ValidationFailure(strPropertyName, strProcessErrorMessage, docHeader.AcAccountDepartmentID, ErrorCodeWithMessage.RecordNotExists.ToString());
                            context.AddFailure(fl);
                        });
                }
            }
            #endregion
        }
        #endregion

        #region [Method._.Transaction.SupplierPurchaseOrder.DetailAccountNoItem]

        /// <summary>
        /// Looks up the company from the location again. Each line's account must exist in that
        /// company's account chart.
        /// </summary>
        private void CheckDetailAccountNoItemIsExist(SupplierPurchaseOrderSimple purchaseOrderSimple, ref SupplierPurchaseOrderSimpleValidator validator)
        {
            // Only the lines are read here. The header supplies just the location.
            List<AcSupPurchaseOrderDSimple> docDetails = purchaseOrderSimple.DocumentDetails;

            var param021_0 = Db.CreateParam("AcLocationID", purchaseOrderSimple.DocumentHeader.AcLocationID, null, DbType.String);
            // This runs before the location failure is thrown, so for an unknown location the
            // company is null. The chart query then matches nothing, and every sent account is
            // reported missing as well.
            string strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", param021_0);

            #region [Method._.Transaction.SupplierPurchaseOrder.DetailAccountNoItem.Details]
            // Only lines that sent an account number are checked; a blank one keeps the default.
            foreach (var detail in docDetails)
            {
                var itemNo = detail.ItemNo;
                var detailAccountNoItem = detail.AccountNoItem;
                // Blank line accounts are skipped.
                if (string.IsNullOrWhiteSpace(detailAccountNoItem)) continue;
                // The copy is taken per iteration so the lambda below uses this line's values.
                var strAcCompanyID2 = strAcCompanyID;

                // Each account is checked within this company alone. The same number in another
                // company's chart does not count.
                var RecordExists_Detail = DatabaseIsExist_DetailAccountNoItem(detailAccountNoItem, strAcCompanyID2);
                if (RecordExists_Detail == null)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            // For item 2 with account 5000 the message ends "AccountNoItem ID:
                            // 5000 ItemNo: 2".
                            string strProcessErrorMessage = string.Format("Detail's AccountNoItem not exists. AccountNoItem ID: {0} ItemNo: {1}", detailAccountNoItem, itemNo.ToString());
                            // Here the attempted value is the line's own account number.
                            ValidationFailure fl = new ValidationFailure(strPropertyName, strProcessErrorMessage, detailAccountNoItem, ErrorCodeWithMessage.RecordNotExists.ToString());
                            context.AddFailure(fl);
                        });
                }
            }
            #endregion
        }

        /// <summary>
        /// Returns null when no department row matches. The callers treat null as not found.
        /// </summary>
        private object DatabaseIsExist_AcAccountDepartmentID(string departmentID)
        {
            IDbCommand dbCmd = Db.CreateCommand();
            // Department existence is checked by ID alone, with no company condition.
            dbCmd.CommandText = "SELECT 1 As Record FROM AcAccountDepartment WHERE AcAccountDepartmentID = @AcAccountDepartmentID";
            dbCmd.CommandType = System.Data.CommandType.Text;
            IDbDataParameter param0 = Db.CreateParam("AcAccountDepartmentID", departmentID, typeof(string));
            dbCmd.Parameters.Add(param0);
            // Returns the scalar as it is: 1 when found, null when no row matched.
            var RecordExists = dbCmd.ExecuteScalar();

            return RecordExists;
        }

        #endregion

        #region [Method._.Transaction.SupplierPurchaseOrder]
        /// <summary>
        /// Returns null when the account number is not in the given company's chart.
        /// </summary>
        private object DatabaseIsExist_DetailAccountNoItem(string AccountNoItem, string AcCompanyID)
        {
            IDbCommand dbCmd = Db.CreateCommand();
            // Both the account number and the company must match.
            dbCmd.CommandText = "SELECT 1 As Record FROM AcAccountChart WHERE AccountNo = @AccountNo AND AcCompanyID = @AcCompanyID";
            dbCmd.CommandType = System.Data.CommandType.Text;
            IDbDataParameter param0 = Db.CreateParam("AccountNo", AccountNoItem, typeof(string));
            IDbDataParameter param1 = Db.CreateParam("AcCompanyID", AcCompanyID, typeof(string));
            dbCmd.Parameters.Add(param0);
            dbCmd.Parameters.Add(param1);
            // A null return means there is no chart row for this account in this company.
            var RecordExists = dbCmd.ExecuteScalar();

            return RecordExists;
        }
        #endregion
    }
}
