/*
 * Handles three ServiceStack requests on a supplier purchase order that carries a currency rate:
 * create, cancel and re-create. Create and re-create share one pipeline. A header validator runs
 * first, then each failed database existence check registers a failing rule on a second validator,
 * and that validator runs once so every failure comes back together. The request is then mapped
 * onto stored header and detail entities, with totals summed from the details and GST amounts set
 * to zero, saved in one transaction, posted through a stored procedure and read back for the
 * response. Re-create deletes the stored rows inside the same transaction first, while cancel
 * checks existence and matching before running void procedures. Exceptions from saving, deleting,
 * voiding and posting are wrapped into validation failures and thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;
using System.Data;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using System.Text;
using System.Data.SqlClient;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every request to this service needs an authenticated session, and each Post adds its own
    /// RequiredPermission check on top. No state is kept between calls: each method builds its own
    /// validators and reads everything it needs through Db.
    /// </summary>
    [Authenticate]
    public class SupplierPurchaseOrdersSimple_Currency_Service : Service
    {
        const int PageCount = 20;

        /// <summary>
        /// Creates an order from the request, and the order of steps matters. The header validator
        /// runs before any query. All existence checks are gathered and thrown together before any
        /// entity is built. The per-row stock check can stop the method before anything is saved.
        /// Posting runs only after the header and details are committed. The response is read back
        /// from the tables instead of being echoed from the request.
        /// </summary>
        [RequiredPermission("SupplierPurchaseOrder-Transaction.ADD")]
        public object Post(CreateSupplierPurchaseOrderSimple_Currency request)
        {
            #region Declaration

            // ConvertTo maps the request's header and detail DTOs onto the Simple_Currency row
            // types by matching property names. These mapped values feed every check, sum and
            // assignment below.
            AcSupPurchaseOrderMSimple_Currency docHeader = request.SupplierPurchaseOrder.DocumentHeader.ConvertTo<AcSupPurchaseOrderMSimple_Currency>();
            List<AcSupPurchaseOrderDSimple_Currency> docDetails = request.SupplierPurchaseOrder.DocumentDetails.ConvertTo<List<AcSupPurchaseOrderDSimple_Currency>>();
            // sourceHeader and sourceDetails are the entities that are actually written. They
            // start empty and are filled in the Process region.
            AcSupPurchaseOrderM sourceHeader = new AcSupPurchaseOrderM();
            List<AcSupPurchaseOrderD> sourceDetails = new List<AcSupPurchaseOrderD>();
            
            SupplierPurchaseOrderSimple_Currency_Add_Validator headerValidator = new SupplierPurchaseOrderSimple_Currency_Add_Validator();
            ValidationResult result = new ValidationResult();

            // The add validator checks the request document before any database read, so an
            // invalid request is rejected without touching the tables.
            result = headerValidator.Validate(request.SupplierPurchaseOrder);
	        if (!result.IsValid)
	        {
		        // ToException carries every failure in the result. ServiceStack returns that
		        // exception to the caller as a validation error.
		        throw result.ToException();
	        }

            

            // This second validator collects the database checks below. Each failed check
            // registers a Custom rule on the whole document, and that rule adds its failure every
            // time it runs. A rule is therefore registered only after its check has already
            // failed, and one Validate call later reports all of them at once.
            SupplierPurchaseOrderSimple_Currency_Validator validator = new SupplierPurchaseOrderSimple_Currency_Validator();

            #endregion

            #region Duplicate & IsExists

            // Duplicate check. ExecuteScalar returns the 1 from the first matching row, or null
            // when no row has this order number, so a non-null result means the number is already
            // taken.
            IDbCommand dbCmdRecord = Db.CreateCommand();
            dbCmdRecord.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
            dbCmdRecord.CommandType = CommandType.Text;
            IDbDataParameter AcSupPurchaseOrderMID = Db.CreateParam("AcSupPurchaseOrderMID", docHeader.AcSupPurchaseOrderMID);
            dbCmdRecord.Parameters.Add(AcSupPurchaseOrderMID);

            Object ObjAcSupPurchaseOrderMID = dbCmdRecord.ExecuteScalar();

            if (ObjAcSupPurchaseOrderMID != null)
            {
                // The lambda runs later, inside validator.Validate, and reads docHeader from the
                // closure. IsExists names the failure and RecordExists is its code.
                validator.RuleFor(r => r).Custom((r, context) =>
                {

                    string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string strErrorMessage = string.Format("Record already exists. Purchase Order Number: {0}", docHeader.AcSupPurchaseOrderMID);
                    ValidationFailure objvalidationFailure = new ValidationFailure(strPropertyName, strErrorMessage, docHeader.AcSupPurchaseOrderMID, "RecordExists");
                    context.AddFailure(objvalidationFailure);

                });
            }

            #endregion

            #region IsExists

            // The location must exist, so here a null result is the failure. The failure's
            // attempted value is the order number, not the location ID.
            IDbCommand dbCmdLocationExists = Db.CreateCommand();
            dbCmdLocationExists.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmdLocationExists.CommandType = CommandType.Text;
            IDbDataParameter AcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            dbCmdLocationExists.Parameters.Add(AcLocationID);
            
            Object ObjAcLocationIDExist = dbCmdLocationExists.ExecuteScalar();

            if (ObjAcLocationIDExist == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {

                    string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string strErrorMessage = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    ValidationFailure objvalidationFailure = new ValidationFailure(strPropertyName, strErrorMessage, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                    context.AddFailure(objvalidationFailure);

                });
            }


            // The supplier must exist. This check also guarantees that the supplier query in the
            // Process region returns a row, because it filters on the same ID before
            // supplierData[0] is read.
            IDbCommand dbCmdSupplierExists = Db.CreateCommand();
            dbCmdSupplierExists.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            dbCmdSupplierExists.CommandType = CommandType.Text;
            IDbDataParameter AcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID);
            dbCmdSupplierExists.Parameters.Add(AcSupplierID);

            Object ObjAcSupplierIDExist = dbCmdSupplierExists.ExecuteScalar();

            if (ObjAcSupplierIDExist == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {

                    string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string strErrorMessage = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                    ValidationFailure objvalidationFailure = new ValidationFailure(strPropertyName, strErrorMessage, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                    context.AddFailure(objvalidationFailure);

                });
            }

            // A non-blank header department switches on department handling for the whole
            // document. It triggers the header and detail department lookups here, and it later
            // lets those values replace the company default. When the header department is blank,
            // detail departments are neither checked nor used.
            bool blnCheckDepartmentID = !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID);
            if (blnCheckDepartmentID)
            {
                // validator is passed by ref, but the helper only adds rules to it. The same
                // instance is validated below together with every other check.
                CheckDepartmentIDIsExist(request.SupplierPurchaseOrder, ref validator);
            }

            bool blnContainAccountNoItem = false;
            // The loop stops at the first detail with a non-blank AccountNoItem. If no detail has
            // one, the account lookup is skipped and every row keeps the account derived from
            // stock or company settings.
            foreach (AcSupPurchaseOrderDSimple_Currency detRow in docDetails) { if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem)) { blnContainAccountNoItem = true; break; } }
            if (blnContainAccountNoItem)
            {
                CheckDetailAccountNoItemIsExist(request.SupplierPurchaseOrder, ref validator);
            }

            // Every rule registered above runs in this one call, so the caller sees the duplicate,
            // location, supplier, department and account failures together.
            result = validator.Validate(request.SupplierPurchaseOrder);
	        if (!result.IsValid)
	        {
		        throw result.ToException();
	        }

            #endregion

            #region Process
            
            // The company comes from the location, which was checked above. It decides which
            // system settings row and which stock view rows apply to this order.
            var AcLocationIDParameter = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
            string strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { AcLocationIDParameter });


            // Every row written by this method is stamped with this fixed label as creator and
            // editor, whatever user is logged in.
            string strLoginUserID = "WEB API";

            List<AcCompanySystemSetting> companySetting = null;
            // This parameter object is built once here and passed again to each stock lookup in
            // the detail loop.
            var AcCompanyIDParam = Db.CreateParam("AcCompanyID", strAcCompanyID, null, DbType.String);
            // Only the first settings row is used below. If the company has none,
            // companySetting[0] throws before anything is saved.
            companySetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeCreditorControl, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTInputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { AcCompanyIDParam });

            List<AcSupplier> supplierData = null;
            var AcSupplierIDParam = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, null, DbType.String);
            // Only AcTermID is taken from this supplier row. The currency and rate come from the
            // request header.
            supplierData = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new[] { AcSupplierIDParam });


            #region Purchase Order Header

            // Department, job, and the trade, tax and discount accounts start from the company
            // settings. The department may be replaced further down.
            sourceHeader.AcAccountDepartmentID = companySetting[0].AcAccountDepartmentID;
            sourceHeader.AcAccountJobID = companySetting[0].AcAccountJobID;
            sourceHeader.AcCompanyID = strAcCompanyID;
            sourceHeader.AccountNoDiscount = companySetting[0].AccountNoPurchaseDiscount;
            sourceHeader.AccountNoTax = companySetting[0].AccountNoPurchaseTax;
            sourceHeader.AccountNoTrade = companySetting[0].AccountNoTradeCreditorControl;
            sourceHeader.AcCurrencyID = docHeader.AcCurrencyID;
            sourceHeader.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
            sourceHeader.AcLocationID = docHeader.AcLocationID;
            sourceHeader.AcSupplierID = docHeader.AcSupplierID;
            sourceHeader.AcTermID = supplierData[0].AcTermID;
            sourceHeader.CreateBy = strLoginUserID;
            sourceHeader.CreateDate = DateTime.Now;
            sourceHeader.CurrencyRate = docHeader.CurrencyRate;
            // Document totals are plain sums over the details. For example, gross totals of 100
            // and 50, discounts of 5 and 0 and total prices of 95 and 50 give a gross total of
            // 150, a discount total of 5 and a total price of 145. An empty detail list sums to
            // zero.
            sourceHeader.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            sourceHeader.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            sourceHeader.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            // No document-level discount is applied, since DocumentDiscountAmount is set to 0
            // below. Net therefore equals the item total price, and the final amount only adds the
            // request's cent balance: 145 plus a cent balance of 0.03 gives 145.03.
            sourceHeader.DocumentNetAmount = sourceHeader.DocumentItemTotalPrice;
            sourceHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
            sourceHeader.DocumentFinalAmount = sourceHeader.DocumentNetAmount + sourceHeader.DocumentCentBalance;
            // .Date drops the time of day, so document and delivery dates are stored at midnight
            // of the day sent.
            sourceHeader.DocumentDate = docHeader.DocumentDate.Date;
            sourceHeader.DeliveryDate = docHeader.DeliveryDate.Date;
            sourceHeader.DocumentDiscountAmount = 0;
            sourceHeader.DocumentDiscountType = "";
            // IsEnableGST is set to N below and every GST amount is 0, so each with-GST and
            // without-GST pair receives the same value.
            sourceHeader.DocumentItemDiscountAmountWithGST = sourceHeader.DocumentItemDiscountTotal;
            sourceHeader.DocumentItemDiscountAmountWithoutGST = sourceHeader.DocumentItemDiscountTotal;
            sourceHeader.DocumentItemGrossTotalWithGST = sourceHeader.DocumentItemGrossTotal;
            sourceHeader.DocumentItemGrossTotalWithoutGST = sourceHeader.DocumentItemGrossTotal;
            sourceHeader.DocumentItemGSTAmount = 0;
            sourceHeader.DocumentItemLocalGSTAmount = 0;
            sourceHeader.DocumentItemTotalPriceWithGST = sourceHeader.DocumentItemTotalPrice;
            sourceHeader.DocumentItemTotalPriceWithoutGST = sourceHeader.DocumentItemTotalPrice;
            // Local-currency totals are summed from the local amounts on each request row. They
            // are not recomputed from the rate.
            sourceHeader.DocumentLocalItemDiscountTotalWithGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            sourceHeader.DocumentLocalItemDiscountTotalWithoutGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            sourceHeader.DocumentLocalItemGrossTotal = docDetails.Sum(item => item.ItemLocalGrossTotal);
            sourceHeader.DocumentLocalItemGrossTotalWithGST = sourceHeader.DocumentLocalItemGrossTotal;
            sourceHeader.DocumentLocalItemGrossTotalWithoutGST = sourceHeader.DocumentLocalItemGrossTotal;
            sourceHeader.DocumentLocalItemTotalPrice = docDetails.Sum(item => item.ItemLocalTotalPrice);
            sourceHeader.DocumentLocalNetAmount = docDetails.Sum(item => item.ItemLocalTotalPrice);
            // Only the cent balance is converted here: it is multiplied by the rate and rounded to
            // two places, with halves rounded away from zero. For example, 0.03 at a rate of 4.175
            // is 0.12525, which rounds to 0.13. A local net of 150.25 then gives a local final
            // amount of 150.38.
            sourceHeader.DocumentLocalCentBalance = Math.Round(docHeader.DocumentCentBalance * docHeader.CurrencyRate, 2, MidpointRounding.AwayFromZero);
            sourceHeader.DocumentLocalDiscountAmount = 0;
            sourceHeader.DocumentLocalFinalAmount = sourceHeader.DocumentLocalNetAmount + sourceHeader.DocumentLocalCentBalance;
            sourceHeader.DocumentNote = "";
            sourceHeader.DocumentRemark = docHeader.DocumentRemark;
            sourceHeader.EditBy = strLoginUserID;
            sourceHeader.EditDate = DateTime.Now;
            sourceHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            sourceHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            sourceHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            sourceHeader.ExtraRemark4 = docHeader.ExtraRemark4;
            // The Y/N flags store the document as not cancelled, with GST, SLT and SVT all set to
            // N.
            sourceHeader.IsCancel = "N";
            sourceHeader.IsEnableGST = "N";
            sourceHeader.IsEnableSLT = "N";
            sourceHeader.IsEnableSVT = "N";
            sourceHeader.RefDocumentNo = docHeader.RefDocumentNo;
            sourceHeader.ShipToAddress1 = docHeader.ShipToAddress1;
            sourceHeader.ShipToAddress2 = docHeader.ShipToAddress2;
            sourceHeader.ShipToAddress3 = docHeader.ShipToAddress3;
            sourceHeader.ShipToAddress4 = docHeader.ShipToAddress4;
            sourceHeader.ShipToAttention = docHeader.ShipToAttention;
            sourceHeader.ShipToContact1 = docHeader.ShipToContact1;
            sourceHeader.ShipToContact2 = docHeader.ShipToContact2;
            sourceHeader.ShipToFax = docHeader.ShipToFax;
            sourceHeader.ShipToPhone1 = docHeader.ShipToPhone1;
            sourceHeader.ShipToPhone2 = docHeader.ShipToPhone2;
            sourceHeader.ShipToShipVia = docHeader.ShipToShipVia;
            sourceHeader.SSTExemptionCertNumber = "";
            sourceHeader.Stamp = 0;

            // Documents created here always carry the fixed purchase group SYSTEM.
            sourceHeader.AcPurchaseGroupMID = "SYSTEM";

            // The inner test repeats the flag's own condition, so whenever department handling is
            // on, the request's header department replaces the company default.
            if (blnCheckDepartmentID)
            {
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
                {
                    sourceHeader.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
                }
            }

            #endregion
                

            #region Purchase Order Detail

            // Each request detail becomes one stored detail. Rows are checked one at a time, so a
            // missing stock item stops the method at that row before anything is saved.
            foreach (AcSupPurchaseOrderDSimple_Currency detRow in docDetails)
            {
                //StockID/StockUOMID Validation
                List<Acvw_AcStockCompany> stockData = new List<Acvw_AcStockCompany>();

                // A row whose stock ID and UOM ID are both exactly empty strings is a non-stock
                // line. A new blank view row is added instead of running a lookup, so the
                // missing-stock check passes, and the account and barcode below read from that
                // blank instance. A null ID does not equal "" and goes to the query.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany dummy = new Acvw_AcStockCompany();
                    stockData.Add(dummy);
                }
                else
                {
                    var AcStockIDParam = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                    var AcStockUOMIDParam = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);
                    // The stock must belong to the order's company, because the view is filtered
                    // on company, stock and UOM together. A row that gives only one of the two IDs
                    // still goes through this query.
                    stockData = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { AcCompanyIDParam, AcStockIDParam, AcStockUOMIDParam });
                }

                #region Stock not exists

                if (stockData.Count == 0)
                {
                    // The failure names this row's stock and UOM IDs, since the lambda captures
                    // this iteration's detRow.
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string strErrorMessage = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        ValidationFailure objvalidationFailure = new ValidationFailure(strPropertyName, strErrorMessage, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                        context.AddFailure(objvalidationFailure);
                    });
                }

                // The validator runs all rules registered so far once per row. A stock failure
                // registered just above throws here, so no later row is processed and nothing is
                // saved.
                result = validator.Validate(request.SupplierPurchaseOrder);
                if (!result.IsValid)
                {
                    throw result.ToException();
                }
                #endregion

                AcSupPurchaseOrderD docRow = new AcSupPurchaseOrderD();
                // Each stored detail gets a fresh GUID string as its key, so detail keys never
                // come from the request.
                docRow.AcSupPurchaseOrderDID = Guid.NewGuid().ToString();
                // The stored detail takes its order number, company and location from the header,
                // not from the request row.
                docRow.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
                docRow.ItemNo = detRow.ItemNo;
                // The display sequence is the item number as a decimal, so ItemNo 3 gives 3.
                docRow.ItemDisplaySeq = Convert.ToDecimal(detRow.ItemNo);
                docRow.AcCompanyID = strAcCompanyID;
                docRow.AcStockID = detRow.AcStockID;
                docRow.AcStockUOMID = detRow.AcStockUOMID;
                docRow.ItemUnitPrice = detRow.ItemUnitPrice;
                docRow.ItemQuantity = detRow.ItemQuantity;
                docRow.ItemGrossTotal = detRow.ItemGrossTotal;
                docRow.ItemDiscountType = Convert.ToString(detRow.ItemDiscountAmount);
                docRow.ItemDiscountAmount = detRow.ItemDiscountAmount;
                docRow.ItemTotalPrice = detRow.ItemTotalPrice;
                docRow.AcLocationID = docHeader.AcLocationID;
                // Every detail carries the header's rate, while the request's per-row local
                // amounts are copied as given.
                docRow.ItemCurrencyRate = docHeader.CurrencyRate;
                docRow.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                docRow.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                docRow.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                docRow.ItemRemark1 = detRow.ItemRemark1;
                docRow.ItemRemark2 = "";
                // A new row starts unmatched, with an empty match type, no match document and
                // match item 0.
                docRow.MatchIsActive = "N";
                docRow.MatchType = "";
                docRow.MatchDocumentNo = "";
                docRow.MatchItemNo = 0;
                // DateTime.Now is read separately for each field, so CreateDate and EditDate can
                // differ by a few ticks.
                docRow.CreateBy = strLoginUserID;
                docRow.CreateDate = DateTime.Now;
                docRow.EditBy = strLoginUserID;
                docRow.EditDate = DateTime.Now;
                docRow.Stamp = 0;

                docRow.AcTaxID = "";
                // The tax fields follow the GST-off header: no tax ID, 0 percent and 0 GST amount.
                // Each with-GST and without-GST pair equals the entered value, and the unit price
                // input is the unit price itself.
                docRow.ItemIsGSTInclusive = "Y";
                docRow.ItemIsCapitalGoods = "N";
                docRow.ItemGSTPercent = 0;
                docRow.ItemUnitPriceInput = detRow.ItemUnitPrice;
                docRow.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                docRow.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                docRow.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                docRow.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                docRow.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                docRow.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                docRow.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                docRow.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                docRow.ItemGSTAmount = 0;
                docRow.ItemLocalGSTAmount = 0;
                docRow.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotal;
                docRow.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotal;
                docRow.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmount;
                docRow.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmount;
                docRow.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPrice;
                docRow.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPrice;

                // The item account depends on the sign of the quantity. A negative quantity uses
                // the purchase return account, and zero or positive uses the purchase account. In
                // both cases a non-empty account on the stock item wins over the company default.
                // For example, quantity -2 on a stock item without a return account takes the
                // company's AccountNoPurchaseReturn.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(stockData[0].AccountNoPurchaseReturn))
                    {
                        docRow.AccountNoItem = stockData[0].AccountNoPurchaseReturn;
                    }
                    else
                    {
                        docRow.AccountNoItem = companySetting[0].AccountNoPurchaseReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(stockData[0].AccountNoPurchase))
                    {
                        docRow.AccountNoItem = stockData[0].AccountNoPurchase;
                    }
                    else
                    {
                        docRow.AccountNoItem = companySetting[0].AccountNoPurchase;
                    }
                }

                // An account given on the request row overrides the derived one. This happens only
                // when at least one row supplied an account, and in that case every such account
                // was checked against the company's chart above.
                if (blnContainAccountNoItem)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                    {
                        docRow.AccountNoItem = detRow.AccountNoItem;
                    }
                }
                
                // The GST account and the job always come from company settings, and the
                // department starts from them as well.
                docRow.AccountNoGST = companySetting[0].AccountNoGSTInputControl;
                docRow.AcAccountDepartmentID = companySetting[0].AcAccountDepartmentID;
                // A detail department replaces the default only when the header department is
                // non-blank. With a blank header department, a detail's department is ignored and
                // was never checked.
                if (blnCheckDepartmentID)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                    {
                        docRow.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                    }
                }
                
                docRow.AcAccountJobID = companySetting[0].AcAccountJobID;
                docRow.AcTariffID = "";

                // Non-stock rows take their barcode from the blank view row built above.
                docRow.StockBarcode = stockData[0].StockBarcode;
                docRow.ItemRemark3 = "";

                sourceDetails.Add(docRow);
            }

            #endregion

            #endregion

            #region Save Record

            // Saving uses a 600-second command timeout. OpenTransaction begins one transaction
            // that covers the header and every detail.
            Db.SetCommandTimeout(600);
            IDbTransaction transHdl = Db.OpenTransaction();
            try
            {
                // The header row is saved before its details.
                Db.Save(sourceHeader);

                foreach (AcSupPurchaseOrderD obj in sourceDetails)
                {
                    Db.Save(obj);
                }

                // The single commit makes the header and details visible together.
                transHdl.Commit();
            }
            catch (Exception ex)
            {
                // After the rollback, the exception's text is wrapped into a DocumentSaving
                // failure: the document number, two line breaks, then the exception message. The
                // rule adds its failure on every run, so the Validate call below throws every time
                // this catch is reached.
                transHdl.Rollback();

                validator.RuleFor(r => r).Custom((r, context) => 
                {
                    string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    string strErrorMessage = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure objvalidationFailure = new ValidationFailure(strPropertyName, strErrorMessage, docHeader.AcSupPurchaseOrderMID, "DocumentSaving");
                    context.AddFailure(objvalidationFailure);

                });

                result = validator.Validate(request.SupplierPurchaseOrder);
                if (!result.IsValid)
                {
                    throw result.ToException();
                }
            }


            // strPostingSteps records which step was running, so a posting failure message can
            // name the step where it stopped.
            string strPostingSteps = "";

            // Posting runs after the commit and outside the transaction. If the matching procedure
            // throws, the error reaches the caller but the header and details stay saved.
            try
            {
                
                strPostingSteps = "Posting Document";

                IDbCommand dbCmdPurchaseOrderPosting = Db.CreateCommand();
                dbCmdPurchaseOrderPosting.CommandText = "EXEC dbo.pfPostSupPurchaseOrderMatching @DocumentNumber";
                dbCmdPurchaseOrderPosting.CommandType = CommandType.Text;
                // The procedure receives the order number as its only parameter.
                dbCmdPurchaseOrderPosting.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID));
                dbCmdPurchaseOrderPosting.ExecNonQuery();

            }
            catch (Exception ex)
            {
                // A posting failure is reported as DocumentPosting, with the step name in brackets
                // ahead of the document number.
                validator.RuleFor(r => r).Custom((r, context) =>
                {

                    string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string strErrorMessage = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure objvalidationFailure = new ValidationFailure(strPropertyName, strErrorMessage, docHeader.AcSupPurchaseOrderMID, "DocumentPosting");
                    context.AddFailure(objvalidationFailure);

                });

                result = validator.Validate(request.SupplierPurchaseOrder);
                if (!result.IsValid)
                {
                    throw result.ToException();
                }

            }
            #endregion

            #region Return Data
            // The response is read back from the tables, so it shows the stored values, including
            // the totals computed above.
            SupplierPurchaseOrderSimple_Currency responseDoc = new SupplierPurchaseOrderSimple_Currency();
            responseDoc.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple_Currency>(x => x.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID);
            // Db.Select with no filter loads the detail rows, then this order's rows are filtered
            // and sorted by ItemNo in memory.
            responseDoc.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple_Currency>().Where(o => o.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList();

            CreateSupplierPurchaseOrderSimple_Currency_Response response = new CreateSupplierPurchaseOrderSimple_Currency_Response();
            response.SupplierPurchaseOrder = responseDoc;
            return response;
            #endregion

        }


        /// <summary>
        /// Cancels a stored order by its number. It refuses an order that does not exist or that
        /// has a matched quantity. The void is done by two stored procedures, followed by a restamp
        /// of EditBy and EditDate on the header and detail rows.
        /// </summary>
        [RequiredPermission("SupplierPurchaseOrder-Transaction.UPDATE")]
        public object Post(CancelSupplierPurchaseOrderSimple_Currency request)
        {
            #region Declaration

            // The order number comes straight from the request. Cancel runs no header validator,
            // and every row it touches is stamped with the fixed label.
            string strAcSupPurchaseOrderMID = request.AcSupPurchaseOrderMID;
            string strLoginUserID = "WEB API";
            ValidationResult result = new ValidationResult();
            SupplierPurchaseOrderSimple_Currency_Validator validator = new SupplierPurchaseOrderSimple_Currency_Validator();

            #endregion

            #region IsExists

            IDbCommand dbCmdRecord = Db.CreateCommand();
            dbCmdRecord.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
            dbCmdRecord.CommandType = CommandType.Text;
            IDbDataParameter AcSupPurchaseOrderMID = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID);
            dbCmdRecord.Parameters.Add(AcSupPurchaseOrderMID);

            Object ObjAcSupPurchaseOrderMID = dbCmdRecord.ExecuteScalar();

            // Unlike create, a null result here is the failure: the order must already exist.
            if (ObjAcSupPurchaseOrderMID == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {

                    string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string strErrorMessage = string.Format("Record not exists. Purchase Order Number: {0}", strAcSupPurchaseOrderMID);
                    ValidationFailure objvalidationFailure = new ValidationFailure(strPropertyName, strErrorMessage, strAcSupPurchaseOrderMID, "RecordNotExists");
                    context.AddFailure(objvalidationFailure);

                });
            }

            #endregion

            #region IsMatched

            IDbCommand dbCmdMatched = Db.CreateCommand();
            // An order counts as matched when its match row of type Purchase Order has
            // TotalMatchQuantity above 0. A match row with zero quantity does not block
            // cancelling.
            dbCmdMatched.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderMatchH WHERE DocumentNo = @AcSupPurchaseOrderMID AND DocumentType = 'Purchase Order' AND TotalMatchQuantity > 0";
            dbCmdMatched.CommandType = CommandType.Text;
            IDbDataParameter dbPrmSupPurchaseOrderMatched = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID);
            dbCmdMatched.Parameters.Add(dbPrmSupPurchaseOrderMatched);

            Object dbCmdMatchedObject = dbCmdMatched.ExecuteScalar();

            if (dbCmdMatchedObject != null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {

                    string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    string strErrorMessage = string.Format("Not allowed to cancel since record already been matched. Purchase Order Number: {0}", strAcSupPurchaseOrderMID);
                    ValidationFailure objvalidationFailure = new ValidationFailure(strPropertyName, strErrorMessage, strAcSupPurchaseOrderMID, "RecordMatched");
                    context.AddFailure(objvalidationFailure);
                });
            }

            #endregion

            #region Check Void Document
            // The stored document is loaded before validating, because the validator runs against
            // a full document and the same object becomes the response. If the order does not
            // exist, Db.Single yields null for the header, and the IsExists failure is already
            // registered.
            SupplierPurchaseOrderSimple_Currency tempDoc = new SupplierPurchaseOrderSimple_Currency();
            tempDoc.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple_Currency>(x => x.AcSupPurchaseOrderMID == strAcSupPurchaseOrderMID);
            tempDoc.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple_Currency>(x => x.AcSupPurchaseOrderMID == strAcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList();

            // Existence and match failures, if any, are thrown together here, before any void step
            // runs.
            result = validator.Validate(tempDoc);
            if (!result.IsValid)
            {
                throw result.ToException();
            }
            #endregion

            #region Process

            // The three steps run in order, and this method opens no transaction around them. If a
            // later step throws, the earlier ones are not undone here.
            try
            {

                IDbCommand dbCmdMatchHVoidDocument = Db.CreateCommand();
                dbCmdMatchHVoidDocument.CommandText = "pfAcDocumentMatchHVoidDocument";
                dbCmdMatchHVoidDocument.CommandType = CommandType.StoredProcedure;

                IDbDataParameter sqlParaPrmDocumentNo = Db.CreateParam("DocumentNo", strAcSupPurchaseOrderMID);
                // The match void procedure receives the document number, the fixed type Purchase
                // Order and the fixed user label.
                IDbDataParameter sqlParaPrmDocumentType = Db.CreateParam("DocumentType", "Purchase Order");
                IDbDataParameter sqlParaAcUserID = Db.CreateParam("AcUserID", strLoginUserID);
                dbCmdMatchHVoidDocument.Parameters.Add(sqlParaPrmDocumentNo);
                dbCmdMatchHVoidDocument.Parameters.Add(sqlParaPrmDocumentType);
                dbCmdMatchHVoidDocument.Parameters.Add(sqlParaAcUserID);
                dbCmdMatchHVoidDocument.ExecNonQuery();


                IDbCommand dbCmdWMSBCSCancelVoidDocument = Db.CreateCommand();
                // The second procedure takes the same number and type but no user.
                dbCmdWMSBCSCancelVoidDocument.CommandText = "pfAcWMSBCSCancelVoidDocument";
                dbCmdWMSBCSCancelVoidDocument.CommandType = CommandType.StoredProcedure;

                IDbDataParameter sqlParaWMSPrmDocumentNo = Db.CreateParam("DocumentNo", strAcSupPurchaseOrderMID);
                IDbDataParameter sqlParaWMSPrmDocumentType = Db.CreateParam("DocumentType", "Purchase Order");
                dbCmdWMSBCSCancelVoidDocument.Parameters.Add(sqlParaWMSPrmDocumentNo);
                dbCmdWMSBCSCancelVoidDocument.Parameters.Add(sqlParaWMSPrmDocumentType);
                dbCmdWMSBCSCancelVoidDocument.ExecNonQuery();

                StringBuilder strSQLCmdStr = new StringBuilder();

                // Both UPDATE statements go into one command text on separate lines and share the
                // two parameters. GETDATE() takes the edit time from the database server, not from
                // this process.
                strSQLCmdStr.AppendLine("UPDATE AcSupPurchaseOrderM SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID");
                strSQLCmdStr.AppendLine("UPDATE AcSupPurchaseOrderD SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID");

                IDbCommand dbCmdUpdateEditBy = Db.CreateCommand();
                dbCmdUpdateEditBy.CommandText = strSQLCmdStr.ToString();
                dbCmdUpdateEditBy.CommandType = CommandType.Text;

                IDbDataParameter dbPrmAcSupPurchaseOrderMID = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID);
                IDbDataParameter dbPrmEditBy = Db.CreateParam("EditBy", strLoginUserID);
                dbCmdUpdateEditBy.Parameters.Add(dbPrmAcSupPurchaseOrderMID);
                dbCmdUpdateEditBy.Parameters.Add(dbPrmEditBy);

                // One ExecuteNonQuery runs both updates in a single round trip.
                dbCmdUpdateEditBy.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // A failure in any of the three steps is reported as a DocumentPosting failure
                // against tempDoc and then thrown.
                validator.RuleFor(r => r).Custom((r, context) =>
                {

                    string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string strErrorMessage = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", strAcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure objvalidationFailure = new ValidationFailure(strPropertyName, strErrorMessage, strAcSupPurchaseOrderMID, "DocumentPosting");
                    context.AddFailure(objvalidationFailure);

                });

                result = validator.Validate(tempDoc);
                if (!result.IsValid)
                {
                    throw result.ToException();
                }
            }

            #endregion

            #region Return Response
            // tempDoc was read before the void steps ran, so the response carries the order as it
            // stood before cancelling.
            CancelSupplierPurchaseOrderSimple_Currency_Response response = new CancelSupplierPurchaseOrderSimple_Currency_Response();
            response.SupplierPurchaseOrder = tempDoc;
            return response;
            #endregion

        }



        /// <summary>
        /// Replaces a stored order with the request's content under the same order number. It
        /// follows the create pipeline with the duplicate check reversed, so the order must exist,
        /// and it adds a match check and a delete of the stored rows before the save. Posting then
        /// adds a WMS export removal step after the matching step.
        /// </summary>
        [RequiredPermission("SupplierPurchaseOrder-Transaction.UPDATE")]
        public object Post(ReCreateSupplierPurchaseOrderSimple_Currency request)
        {
            #region Declaration

            AcSupPurchaseOrderMSimple_Currency docHeader = request.SupplierPurchaseOrder.DocumentHeader.ConvertTo<AcSupPurchaseOrderMSimple_Currency>();
            List<AcSupPurchaseOrderDSimple_Currency> docDetails = request.SupplierPurchaseOrder.DocumentDetails.ConvertTo<List<AcSupPurchaseOrderDSimple_Currency>>();
            AcSupPurchaseOrderM sourceHeader = new AcSupPurchaseOrderM();
            List<AcSupPurchaseOrderD> sourceDetails = new List<AcSupPurchaseOrderD>();

            // This is the same header validator as in create, run on the request before any query.
            SupplierPurchaseOrderSimple_Currency_Add_Validator headerValidator = new SupplierPurchaseOrderSimple_Currency_Add_Validator();
            ValidationResult result = new ValidationResult();

            result = headerValidator.Validate(request.SupplierPurchaseOrder);
            if (!result.IsValid)
            {
                throw result.ToException();
            }



            SupplierPurchaseOrderSimple_Currency_Validator validator = new SupplierPurchaseOrderSimple_Currency_Validator();

            #endregion

            #region IsExists

            IDbCommand dbCmdRecord = Db.CreateCommand();
            dbCmdRecord.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
            dbCmdRecord.CommandType = CommandType.Text;
            IDbDataParameter AcSupPurchaseOrderMID = Db.CreateParam("AcSupPurchaseOrderMID", docHeader.AcSupPurchaseOrderMID);
            dbCmdRecord.Parameters.Add(AcSupPurchaseOrderMID);

            Object ObjAcSupPurchaseOrderMID = dbCmdRecord.ExecuteScalar();

            // Reverse of the create duplicate check: a null result means there is nothing to
            // replace.
            if (ObjAcSupPurchaseOrderMID == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {

                    string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string strErrorMessage = string.Format("Record not exists. Purchase Order Number: {0}", docHeader.AcSupPurchaseOrderMID);
                    ValidationFailure objvalidationFailure = new ValidationFailure(strPropertyName, strErrorMessage, docHeader.AcSupPurchaseOrderMID, "RecordExists");
                    context.AddFailure(objvalidationFailure);

                });
            }

            #endregion

            #region IsMatched

            IDbCommand dbCmdMatched = Db.CreateCommand();
            // TOP 1 DocumentNo returns one matching number or null. Any Purchase Order match row
            // with a quantity above 0 blocks re-creating, just as it blocks cancelling.
            dbCmdMatched.CommandText = "SELECT TOP 1 DocumentNo FROM AcSupPurchaseOrderMatchH WHERE TotalMatchQuantity > 0 AND DocumentType = @DocumentType AND DocumentNo = @DocumentNo";
            dbCmdMatched.CommandType = CommandType.Text;
            IDbDataParameter dbPrmAcSupPurchaseOrderMID = Db.CreateParam("DocumentNo", docHeader.AcSupPurchaseOrderMID);
            IDbDataParameter dbPrmDocumentType = Db.CreateParam("DocumentType", "Purchase Order");
            dbCmdMatched.Parameters.Add(dbPrmAcSupPurchaseOrderMID);
            dbCmdMatched.Parameters.Add(dbPrmDocumentType);

            Object dbCmdMatchedObject = dbCmdMatched.ExecuteScalar();

            if (dbCmdMatchedObject != null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {

                    string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    string strErrorMessage = string.Format("Record being matched. Purchase Order Number: {0}", docHeader.AcSupPurchaseOrderMID);
                    ValidationFailure objvalidationFailure = new ValidationFailure(strPropertyName, strErrorMessage, docHeader.AcSupPurchaseOrderMID, "RecordMatched");
                    context.AddFailure(objvalidationFailure);
                });
            }

            #endregion

            #region IsExists

            // The checks from here to the Validate call are the same as in create: location,
            // supplier, then departments and detail accounts only when they are supplied.
            IDbCommand dbCmdLocationExists = Db.CreateCommand();
            dbCmdLocationExists.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmdLocationExists.CommandType = CommandType.Text;
            IDbDataParameter AcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            dbCmdLocationExists.Parameters.Add(AcLocationID);

            Object ObjAcLocationIDExist = dbCmdLocationExists.ExecuteScalar();

            if (ObjAcLocationIDExist == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {

                    string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string strErrorMessage = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    ValidationFailure objvalidationFailure = new ValidationFailure(strPropertyName, strErrorMessage, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                    context.AddFailure(objvalidationFailure);

                });
            }


            IDbCommand dbCmdSupplierExists = Db.CreateCommand();
            dbCmdSupplierExists.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            dbCmdSupplierExists.CommandType = CommandType.Text;
            IDbDataParameter AcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID);
            dbCmdSupplierExists.Parameters.Add(AcSupplierID);

            Object ObjAcSupplierIDExist = dbCmdSupplierExists.ExecuteScalar();

            if (ObjAcSupplierIDExist == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {

                    string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string strErrorMessage = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                    ValidationFailure objvalidationFailure = new ValidationFailure(strPropertyName, strErrorMessage, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                    context.AddFailure(objvalidationFailure);

                });
            }

            bool blnCheckDepartmentID = !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID);
            if (blnCheckDepartmentID)
            {
                CheckDepartmentIDIsExist(request.SupplierPurchaseOrder, ref validator);
            }

            bool blnContainAccountNoItem = false;
            foreach (AcSupPurchaseOrderDSimple_Currency detRow in docDetails) { if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem)) { blnContainAccountNoItem = true; break; } }
            if (blnContainAccountNoItem)
            {
                CheckDetailAccountNoItemIsExist(request.SupplierPurchaseOrder, ref validator);
            }

            // The reverse existence check, the match check and every lookup failure surface
            // together in this one call, before anything is deleted.
            result = validator.Validate(request.SupplierPurchaseOrder);
            if (!result.IsValid)
            {
                throw result.ToException();
            }

            #endregion

            #region Process

            // Company, settings and supplier term are read as in create. companySetting[0] again
            // requires a settings row for the company.
            var AcLocationIDParameter = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
            string strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { AcLocationIDParameter });


            string strLoginUserID = "WEB API";

            List<AcCompanySystemSetting> companySetting = null;
            var AcCompanyIDParam = Db.CreateParam("AcCompanyID", strAcCompanyID, null, DbType.String);
            companySetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeCreditorControl, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTInputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { AcCompanyIDParam });

            List<AcSupplier> supplierData = null;
            var AcSupplierIDParam = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, null, DbType.String);
            supplierData = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new[] { AcSupplierIDParam });


            #region Purchase Order Header

            sourceHeader.AcAccountDepartmentID = companySetting[0].AcAccountDepartmentID;
            sourceHeader.AcAccountJobID = companySetting[0].AcAccountJobID;
            sourceHeader.AcCompanyID = strAcCompanyID;
            sourceHeader.AccountNoDiscount = companySetting[0].AccountNoPurchaseDiscount;
            sourceHeader.AccountNoTax = companySetting[0].AccountNoPurchaseTax;
            sourceHeader.AccountNoTrade = companySetting[0].AccountNoTradeCreditorControl;
            sourceHeader.AcCurrencyID = docHeader.AcCurrencyID;
            sourceHeader.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
            sourceHeader.AcLocationID = docHeader.AcLocationID;
            sourceHeader.AcPurchaseGroupMID = "SYSTEM";
            sourceHeader.AcTermID = supplierData[0].AcTermID;
            sourceHeader.CreateBy = strLoginUserID;
            sourceHeader.CreateDate = DateTime.Now;
            sourceHeader.CurrencyRate = docHeader.CurrencyRate;
            // Header totals use the same sums as create: for example, row totals of 95 and 50 give
            // a document total price and net amount of 145.
            sourceHeader.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            sourceHeader.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            sourceHeader.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            sourceHeader.DocumentNetAmount = sourceHeader.DocumentItemTotalPrice;
            sourceHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
            sourceHeader.DocumentFinalAmount = sourceHeader.DocumentNetAmount + sourceHeader.DocumentCentBalance;
            sourceHeader.DocumentDate = docHeader.DocumentDate.Date;
            sourceHeader.DeliveryDate = docHeader.DeliveryDate.Date;
            sourceHeader.DocumentDiscountAmount = 0;
            sourceHeader.DocumentDiscountType = "";
            sourceHeader.DocumentItemDiscountAmountWithGST = sourceHeader.DocumentItemDiscountTotal;
            sourceHeader.DocumentItemDiscountAmountWithoutGST = sourceHeader.DocumentItemDiscountTotal;
            sourceHeader.DocumentItemGrossTotalWithGST = sourceHeader.DocumentItemGrossTotal;
            sourceHeader.DocumentItemGrossTotalWithoutGST = sourceHeader.DocumentItemGrossTotal;
            sourceHeader.DocumentItemGSTAmount = 0;
            sourceHeader.DocumentItemLocalGSTAmount = 0;
            sourceHeader.DocumentItemTotalPriceWithGST = sourceHeader.DocumentItemTotalPrice;
            sourceHeader.DocumentItemTotalPriceWithoutGST = sourceHeader.DocumentItemTotalPrice;
            // This assignment is replaced further down by the rounded local conversion, so the
            // stored local cent balance is the converted value.
            sourceHeader.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            sourceHeader.DocumentLocalItemDiscountTotalWithGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            sourceHeader.DocumentLocalItemDiscountTotalWithoutGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            sourceHeader.DocumentLocalItemGrossTotal = docDetails.Sum(item => item.ItemLocalGrossTotal);
            sourceHeader.DocumentLocalItemGrossTotalWithGST = docDetails.Sum(item => item.ItemLocalGrossTotal);
            sourceHeader.DocumentLocalItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemLocalGrossTotal);
            sourceHeader.DocumentLocalItemTotalPrice = docDetails.Sum(item => item.ItemLocalTotalPrice);
            sourceHeader.DocumentLocalNetAmount = docDetails.Sum(item => item.ItemLocalTotalPrice);
            // Same conversion as in create. For example, a cent balance of 0.05 at a rate of 3.5
            // gives 0.175, which rounds away from zero to 0.18.
            sourceHeader.DocumentLocalCentBalance = Math.Round(docHeader.DocumentCentBalance * docHeader.CurrencyRate, 2, MidpointRounding.AwayFromZero);
            sourceHeader.DocumentLocalDiscountAmount = 0;
            sourceHeader.DocumentLocalFinalAmount = sourceHeader.DocumentLocalNetAmount + sourceHeader.DocumentLocalCentBalance;
            sourceHeader.DocumentNote = "";
            sourceHeader.DocumentRemark = docHeader.DocumentRemark;
            sourceHeader.EditBy = strLoginUserID;
            sourceHeader.EditDate = DateTime.Now;
            sourceHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            sourceHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            sourceHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            sourceHeader.ExtraRemark4 = docHeader.ExtraRemark4;
            sourceHeader.IsCancel = "N";
            sourceHeader.IsEnableGST = "N";
            sourceHeader.IsEnableSLT = "N";
            sourceHeader.IsEnableSVT = "N";
            sourceHeader.RefDocumentNo = docHeader.RefDocumentNo;
            sourceHeader.ShipToAddress1 = docHeader.ShipToAddress1;
            sourceHeader.ShipToAddress2 = docHeader.ShipToAddress2;
            sourceHeader.ShipToAddress3 = docHeader.ShipToAddress3;
            sourceHeader.ShipToAddress4 = docHeader.ShipToAddress4;
            sourceHeader.ShipToAttention = docHeader.ShipToAttention;
            sourceHeader.ShipToContact1 = docHeader.ShipToContact1;
            sourceHeader.ShipToContact2 = docHeader.ShipToContact2;
            sourceHeader.ShipToFax = docHeader.ShipToFax;
            sourceHeader.ShipToPhone1 = docHeader.ShipToPhone1;
            sourceHeader.ShipToPhone2 = docHeader.ShipToPhone2;
            sourceHeader.ShipToShipVia = docHeader.ShipToShipVia;
            sourceHeader.SSTExemptionCertNumber = "";
            sourceHeader.Stamp = 0;

            // As in create, a non-blank header department replaces the company default.
            if (blnCheckDepartmentID)
            {
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
                {
                    sourceHeader.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
                }
            }

            #endregion

            #region Purchase Order Detail

            // Detail rows are built as in create. A missing stock item throws inside this loop,
            // which runs before the delete, so the stored order is left untouched.
            foreach (AcSupPurchaseOrderDSimple_Currency detRow in docDetails)
            {
                //StockID/StockUOMID Validation
                List<Acvw_AcStockCompany> stockData = new List<Acvw_AcStockCompany>();

                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany dummy = new Acvw_AcStockCompany();
                    stockData.Add(dummy);
                }
                else
                {
                    var AcStockIDParam = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                    var AcStockUOMIDParam = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);
                    stockData = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { AcCompanyIDParam, AcStockIDParam, AcStockUOMIDParam });
                }

                #region Stock not exists

                if (stockData.Count == 0)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string strErrorMessage = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        ValidationFailure objvalidationFailure = new ValidationFailure(strPropertyName, strErrorMessage, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                        context.AddFailure(objvalidationFailure);
                    });
                }

                result = validator.Validate(request.SupplierPurchaseOrder);
                if (!result.IsValid)
                {
                    throw result.ToException();
                }
                #endregion

                AcSupPurchaseOrderD docRow = new AcSupPurchaseOrderD();
                // New GUID keys again. The old detail rows therefore have to be deleted below, or
                // they would remain alongside the new ones.
                docRow.AcSupPurchaseOrderDID = Guid.NewGuid().ToString();
                docRow.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
                docRow.ItemNo = detRow.ItemNo;
                docRow.ItemDisplaySeq = Convert.ToDecimal(detRow.ItemNo);
                docRow.AcCompanyID = strAcCompanyID;
                docRow.AcStockID = detRow.AcStockID;
                docRow.AcStockUOMID = detRow.AcStockUOMID;
                docRow.ItemUnitPrice = detRow.ItemUnitPrice;
                docRow.ItemQuantity = detRow.ItemQuantity;
                docRow.ItemGrossTotal = detRow.ItemGrossTotal;
                docRow.ItemDiscountType = Convert.ToString(detRow.ItemDiscountAmount);
                docRow.ItemDiscountAmount = detRow.ItemDiscountAmount;
                docRow.ItemTotalPrice = detRow.ItemTotalPrice;
                docRow.AcLocationID = docHeader.AcLocationID;
                docRow.ItemCurrencyRate = docHeader.CurrencyRate;
                docRow.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                docRow.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                docRow.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                docRow.ItemRemark1 = detRow.ItemRemark1;
                docRow.ItemRemark2 = "";
                docRow.MatchIsActive = "N";
                docRow.MatchType = "";
                docRow.MatchDocumentNo = "";
                docRow.MatchItemNo = 0;
                docRow.CreateBy = strLoginUserID;
                docRow.CreateDate = DateTime.Now;
                docRow.EditBy = strLoginUserID;
                docRow.EditDate = DateTime.Now;
                docRow.Stamp = 0;

                docRow.AcTaxID = "";
                docRow.ItemIsGSTInclusive = "Y";
                docRow.ItemIsCapitalGoods = "N";
                docRow.ItemGSTPercent = 0;
                docRow.ItemUnitPriceInput = detRow.ItemUnitPrice;
                docRow.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                docRow.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                docRow.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                docRow.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                docRow.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                docRow.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                docRow.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                docRow.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                docRow.ItemGSTAmount = 0;
                docRow.ItemLocalGSTAmount = 0;
                docRow.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                docRow.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                docRow.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                docRow.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                docRow.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                docRow.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                // Same account rule as in create: the quantity's sign picks the return or the
                // purchase account, the stock's own account wins over the company default, and a
                // supplied request account wins over both.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(stockData[0].AccountNoPurchaseReturn))
                    {
                        docRow.AccountNoItem = stockData[0].AccountNoPurchaseReturn;
                    }
                    else
                    {
                        docRow.AccountNoItem = companySetting[0].AccountNoPurchaseReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(stockData[0].AccountNoPurchase))
                    {
                        docRow.AccountNoItem = stockData[0].AccountNoPurchase;
                    }
                    else
                    {
                        docRow.AccountNoItem = companySetting[0].AccountNoPurchase;
                    }
                }

                if (blnContainAccountNoItem)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                    {
                        docRow.AccountNoItem = detRow.AccountNoItem;
                    }
                }

                docRow.AccountNoGST = companySetting[0].AccountNoGSTInputControl;
                docRow.AcAccountDepartmentID = companySetting[0].AcAccountDepartmentID;
                // As in create, a detail department counts only when the header department is
                // non-blank.
                if (blnCheckDepartmentID)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                    {
                        docRow.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                    }
                }
                
                docRow.AcAccountJobID = companySetting[0].AcAccountJobID;
                docRow.AcTariffID = "";

                docRow.StockBarcode = stockData[0].StockBarcode;
                docRow.ItemRemark3 = "";

                sourceDetails.Add(docRow);
            }

            #endregion

            #endregion

            #region Delete Record

            // Opened before the delete so that the delete and the save below share this
            // transaction handle. The only Commit is in the save block.
            IDbTransaction transHdl = Db.OpenTransaction();
            try
            {
                StringBuilder preUpdateDocument = new StringBuilder();
                // The batch first calls the matching-delete procedure, then removes file rows and
                // detail rows before the header they point to through AcSupPurchaseOrderMID, all
                // wrapped in BEGIN TRAN and COMMIT TRAN.
                preUpdateDocument.AppendLine("BEGIN TRAN");

                preUpdateDocument.AppendLine("EXEC dbo.pfPostSupPurchaseOrderMatchingDelete @DocumentNumber ");
                preUpdateDocument.AppendLine("DELETE AcSupPurchaseOrderFile WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                preUpdateDocument.AppendLine("DELETE AcSupPurchaseOrderD WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                preUpdateDocument.AppendLine("DELETE AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                

                preUpdateDocument.AppendLine("COMMIT TRAN");

                // The whole batch is sent as one text command, and all of its statements share the
                // single DocumentNumber parameter.
                IDbCommand DelRecord = Db.CreateCommand();
                DelRecord.CommandText = preUpdateDocument.ToString();
                DelRecord.CommandType = CommandType.Text;
                IDbDataParameter dpDelRecord = Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID);
                DelRecord.Parameters.Add(dpDelRecord);
                // The delete commits only with the new rows saved below. If the save then fails,
                // the delete is rolled back with it.
                DelRecord.ExecNonQuery();

            }
            catch (Exception ex)
            {
                // A delete failure rolls back and is thrown as a DocumentPosting failure, so the
                // save below never runs.
                transHdl.Rollback();
                validator.RuleFor(r => r).Custom((r, context) =>
                {

                    string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string strErrorMessage = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure objvalidationFailure = new ValidationFailure(strPropertyName, strErrorMessage, docHeader.AcSupPurchaseOrderMID, "DocumentPosting");
                    context.AddFailure(objvalidationFailure);

                });

                result = validator.Validate(request.SupplierPurchaseOrder);
                if (!result.IsValid)
                {
                    throw result.ToException();
                }
            }

            #endregion

            #region Save Record

            // Save and posting follow the same order as in create: one transaction for header and
            // details (and the delete above), with posting after the commit.
            Db.SetCommandTimeout(600);
            try
            {
                // The header is saved first, then the details, then the single commit for this
                // method's transaction.
                Db.Save(sourceHeader);

                foreach (AcSupPurchaseOrderD obj in sourceDetails)
                {
                    Db.Save(obj);
                }

                transHdl.Commit();
            }
            catch (Exception ex)
            {
                // A save failure rolls back the transaction and is thrown as DocumentSaving, with
                // the same message layout as in create.
                transHdl.Rollback();

                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    string strErrorMessage = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure objvalidationFailure = new ValidationFailure(strPropertyName, strErrorMessage, docHeader.AcSupPurchaseOrderMID, "DocumentSaving");
                    context.AddFailure(objvalidationFailure);

                });

                result = validator.Validate(request.SupplierPurchaseOrder);
                if (!result.IsValid)
                {
                    throw result.ToException();
                }
            }


            // Posting runs after the commit, in two steps. A failure here leaves the replaced
            // order saved, and strPostingSteps names the step that failed.
            string strPostingSteps = "";

            try
            {

                strPostingSteps = "Posting Document";

                IDbCommand dbCmdPurchaseOrderPosting = Db.CreateCommand();
                dbCmdPurchaseOrderPosting.CommandText = "EXEC dbo.pfPostSupPurchaseOrderMatching @DocumentNumber";
                dbCmdPurchaseOrderPosting.CommandType = CommandType.Text;
                dbCmdPurchaseOrderPosting.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID));
                dbCmdPurchaseOrderPosting.ExecNonQuery();


                // The second step runs only if matching succeeded. It calls pfAcWMSBCSExportRemove
                // with the document type and number.
                strPostingSteps = "Posting WMS Export";

                IDbCommand dbCmdPostingWMSExport = Db.CreateCommand();
                dbCmdPostingWMSExport.CommandText = "EXEC dbo.pfAcWMSBCSExportRemove @DocumentType, @DocumentNo";
                dbCmdPostingWMSExport.CommandType = CommandType.Text;
                dbCmdPostingWMSExport.Parameters.Add(Db.CreateParam("DocumentType", "Purchase Order"));
                dbCmdPostingWMSExport.Parameters.Add(Db.CreateParam("DocumentNo", docHeader.AcSupPurchaseOrderMID));
                dbCmdPostingWMSExport.ExecNonQuery();

            }
            catch (Exception ex)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {

                    string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string strErrorMessage = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure objvalidationFailure = new ValidationFailure(strPropertyName, strErrorMessage, docHeader.AcSupPurchaseOrderMID, "DocumentPosting");
                    context.AddFailure(objvalidationFailure);

                });

                // The failure names the step, either Posting Document or Posting WMS Export, so
                // the caller can tell how far posting got.
                result = validator.Validate(request.SupplierPurchaseOrder);
                if (!result.IsValid)
                {
                    throw result.ToException();
                }

            }
            #endregion

            #region Return Data
            // The order is read back as in create, and the response uses the create response type.
            SupplierPurchaseOrderSimple_Currency responseDoc = new SupplierPurchaseOrderSimple_Currency();
            responseDoc.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple_Currency>(x => x.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID);
            responseDoc.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple_Currency>().Where(o => o.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList();

            CreateSupplierPurchaseOrderSimple_Currency_Response response = new CreateSupplierPurchaseOrderSimple_Currency_Response();
            response.SupplierPurchaseOrder = responseDoc;
            return response;
            #endregion


        }

        #region Account Number validator
        /// <summary>
        /// Adds a failure for the header department and for each detail department that is not
        /// found. It is called only when the header department is non-blank. A blank or null
        /// detail department keeps the default and is not looked up.
        /// </summary>
        private void CheckDepartmentIDIsExist(SupplierPurchaseOrderSimple_Currency purchaseOrderSimple, ref SupplierPurchaseOrderSimple_Currency_Validator validator)
        {
            // The request's own header and detail lists are read here, not the converted docHeader
            // and docDetails.
            AcSupPurchaseOrderMSimple_Currency tempHeader = purchaseOrderSimple.DocumentHeader;
            List<AcSupPurchaseOrderDSimple_Currency> tempDetails = purchaseOrderSimple.DocumentDetails;

            string strHeaderDepartmentID = tempHeader.AcAccountDepartmentID;
            if (!string.IsNullOrWhiteSpace(strHeaderDepartmentID))
            {
                // A null result from the lookup means that no department row has this ID.
                if (DatabaseIsExist_AcAccountDepartmentID(strHeaderDepartmentID) == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {

                        string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string strErrorMessage = string.Format("AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0}", tempHeader.AcAccountDepartmentID);
                        ValidationFailure objvalidationFailure = new ValidationFailure(strPropertyName, strErrorMessage, tempHeader.AcAccountDepartmentID, "RecordNotExists");
                        context.AddFailure(objvalidationFailure);

                    });
                }
            }

            // Each detail is checked on its own, so several missing departments add several
            // failures, all of which the caller's single Validate call reports.
            foreach (AcSupPurchaseOrderDSimple_Currency detRow in tempDetails)
            {
                // The item number is held in a loop-local variable, so the lambda reports this
                // row's number when it runs later.
                int intItemNo = detRow.ItemNo;
                string strDetailDepartmentID = detRow.AcAccountDepartmentID;
                // Blank detail values are skipped, like the header value above.
                if (!string.IsNullOrWhiteSpace(strDetailDepartmentID) && DatabaseIsExist_AcAccountDepartmentID(strDetailDepartmentID) == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {

                        string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string strErrorMessage = string.Format("Detail's AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0} ItemNo: {1}", tempHeader.AcAccountDepartmentID, intItemNo.ToString());
                        ValidationFailure objvalidationFailure = new ValidationFailure(strPropertyName, strErrorMessage, tempHeader.AcAccountDepartmentID, "RecordNotExists");
                        context.AddFailure(objvalidationFailure);

                    });
                }
            }
        }

        /// <summary>
        /// Checks every detail's account number against the chart of accounts of the location's
        /// company. It runs only when at least one detail has an account number, and it skips
        /// rows whose account is blank.
        /// </summary>
        private void CheckDetailAccountNoItemIsExist(SupplierPurchaseOrderSimple_Currency purchaseOrderSimple, ref SupplierPurchaseOrderSimple_Currency_Validator validator)
        {
            List<AcSupPurchaseOrderDSimple_Currency> tempDetails = purchaseOrderSimple.DocumentDetails;

            // The company is derived from the location again, because this check runs during
            // validation, before the Process region reads it.
            var AcLocationIDParameter = Db.CreateParam("AcLocationID", purchaseOrderSimple.DocumentHeader.AcLocationID, null, DbType.String);
            string strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { AcLocationIDParameter });

            foreach (AcSupPurchaseOrderDSimple_Currency detRow in tempDetails)
            {
                int intItemNo = detRow.ItemNo;
                string strDetailAccountNoItem = detRow.AccountNoItem;
                string strHeaderCompanyID = strAcCompanyID;
                // The chart lookup is scoped to the company, so an account that exists only under
                // another company fails.
                if (!string.IsNullOrWhiteSpace(strDetailAccountNoItem) && DatabaseIsExist_DetailAccountNoItem(strDetailAccountNoItem, strHeaderCompanyID) == null)
                {
                    // The failure records this row's account number and item number, with the
                    // account number as the attempted value.
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {

                        string strPropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string strErrorMessage = string.Format("Detail's AccountNoItem not exists. AccountNoItem ID: {0} ItemNo: {1}", strDetailAccountNoItem, intItemNo.ToString());
                        ValidationFailure objvalidationFailure = new ValidationFailure(strPropertyName, strErrorMessage, strDetailAccountNoItem, "RecordNotExists");
                        context.AddFailure(objvalidationFailure);

                    });
                }
            }
        }

        /// <summary>
        /// Returns the boxed 1 from SELECT 1 when the department exists, or null when no row
        /// matches. Callers test only for null.
        /// </summary>
        private object DatabaseIsExist_AcAccountDepartmentID(string departmentID)
        {
            IDbCommand dbCmdPycmsDocAccNoIsExist1 = Db.CreateCommand();
            dbCmdPycmsDocAccNoIsExist1.CommandText = "SELECT 1 As Record FROM AcAccountDepartment WHERE AcAccountDepartmentID = @AcAccountDepartmentID";
            dbCmdPycmsDocAccNoIsExist1.CommandType = CommandType.Text;
            IDbDataParameter dbPrmDepartmentIDIsExistAccountNoItem1 = Db.CreateParam("AcAccountDepartmentID", departmentID);
            dbCmdPycmsDocAccNoIsExist1.Parameters.Add(dbPrmDepartmentIDIsExistAccountNoItem1);

            return dbCmdPycmsDocAccNoIsExist1.ExecuteScalar();
        }

        /// <summary>
        /// Follows the same contract as the department check, but an account counts only if a chart
        /// row has both this number and this company.
        /// </summary>
        private object DatabaseIsExist_DetailAccountNoItem(string AccountNoItem, string AcCompanyID)
        {
            IDbCommand dbCmdPycmsDocAccNoIsExist2 = Db.CreateCommand();
            dbCmdPycmsDocAccNoIsExist2.CommandText = "SELECT 1 As Record FROM AcAccountChart WHERE AccountNo = @AccountNo AND AcCompanyID = @AcCompanyID";
            dbCmdPycmsDocAccNoIsExist2.CommandType = CommandType.Text;
            IDbDataParameter dbPrmDepartmentIDIsExistAccountNoItem2 = Db.CreateParam("AccountNo", AccountNoItem);
            IDbDataParameter dbPrmDepartmentIDIsExistAcCompanyID = Db.CreateParam("AcCompanyID", AcCompanyID);
            dbCmdPycmsDocAccNoIsExist2.Parameters.Add(dbPrmDepartmentIDIsExistAccountNoItem2);
            dbCmdPycmsDocAccNoIsExist2.Parameters.Add(dbPrmDepartmentIDIsExistAcCompanyID);

            return dbCmdPycmsDocAccNoIsExist2.ExecuteScalar();
        }
        #endregion

    }
}
