/*
 * Handles web requests that create, cancel and rebuild supplier purchase orders whose amounts
 * arrive in a foreign currency together with local equivalents. Create and re-create follow one
 * path: shape validation, then database existence checks gathered as always-failing rules on a
 * validator, then header and line rows built from the request, company settings, supplier term and
 * stock accounts, saved in one transaction, and posted through a matching procedure after commit.
 * Re-create deletes the existing order inside the same transaction as its new save. Cancel checks
 * that the order exists and is unmatched, then runs void procedures and restamps edit columns.
 * Check failures and errors while saving or posting are reported by adding a failing rule and
 * throwing the validator's result.
 */
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Data;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;
using SmartAccLibrary;
using System.Windows.Forms;
using System.Text;
using System.Linq;
using ServiceStack.FluentValidation.Results;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every endpoint in this service needs an authenticated session, and each Post below also
    /// names the permission its caller must hold before the method body runs at all.
    /// </summary>
    [Authenticate]
    public class SupplierPurchaseOrdersSimple_Currency_Service : Service
    {
        const int PageCount = 20;

        /// <summary>
        /// Creating an order needs the ADD permission, while cancel and re-create ask for UPDATE.
        /// The method validates, builds header and lines in memory, saves them in one transaction,
        /// runs the matching procedure after commit, and replies with the order read back from the
        /// database.
        /// </summary>
        [RequiredPermission(new string[] { "SupplierPurchaseOrder-Transaction.ADD" })]
        public Object Post(CreateSupplierPurchaseOrderSimple_Currency request)
        {
            // ConvertTo copies matching properties into the table-shaped types; the later checks
            // still read request.SupplierPurchaseOrder, while the saved values and totals are
            // taken from these converted copies.
            AcSupPurchaseOrderMSimple_Currency docHeader = request.SupplierPurchaseOrder.DocumentHeader.ConvertTo<AcSupPurchaseOrderMSimple_Currency>();
            // These line copies feed both the header totals and the per-line loop below; each one
            // becomes exactly one saved detail row, in the same order as the request.
            List<AcSupPurchaseOrderDSimple_Currency> docDetails = request.SupplierPurchaseOrder.DocumentDetails.ConvertTo<List<AcSupPurchaseOrderDSimple_Currency>>();
            // The rows that are actually written: every field is filled further down from the
            // request, the company settings, the supplier term and the stock lookups.
            AcSupPurchaseOrderM newDocHeader = new AcSupPurchaseOrderM();
            // Gets one entry per request line inside the loop, and is saved only after every line
            // has passed its stock check.
            List<AcSupPurchaseOrderD> newDocDetails = new List<AcSupPurchaseOrderD>();

            // Pre-validating data
            SupplierPurchaseOrderSimple_Currency_Add_Validator docValidator = new SupplierPurchaseOrderSimple_Currency_Add_Validator();
            ValidationResult vResult = new ValidationResult();
            // The add validator's shape rules run before any database query, so a malformed
            // request is rejected without reading or writing any table.
            vResult = docValidator.Validate(request.SupplierPurchaseOrder);

            if (!vResult.IsValid)
            {
                // ToException turns all collected failures into one exception, so the request ends
                // here with nothing read or written.
                throw vResult.ToException();
            }

            // Existence checks below do not fail at once. Each missing or clashing record adds a
            // rule that always fails to this validator, and the single Validate call later reports
            // all of them together, along with any rules the validator defines itself.
            SupplierPurchaseOrderSimple_Currency_Validator validator = new SupplierPurchaseOrderSimple_Currency_Validator();

            // Check Doc Header existing
            IDbCommand cmdExistM = Db.CreateCommand();
            // ExecuteScalar returns null when the query yields no row, so a non-null result here
            // means the order number is already in use.
            cmdExistM.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
            cmdExistM.CommandType = CommandType.Text;

            IDbDataParameter paramAcSupPurchaseOrderMIDExist = Db.CreateParam("AcSupPurchaseOrderMID", docHeader.AcSupPurchaseOrderMID);
            cmdExistM.Parameters.Add(paramAcSupPurchaseOrderMIDExist);

            Object docExist = cmdExistM.ExecuteScalar();

            // For creation a found row is the error: the same order number cannot be created
            // twice.
            if (docExist != null)
            {
                // The rule ignores its input and always records a failure; its message uses the
                // order number captured from docHeader at the time the rule runs.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string error = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMsg = string.Format("Record already exists. Purchase Order Number: {0}", docHeader.AcSupPurchaseOrderMID);
                    var failure = new ValidationFailure(error, errorMsg, docHeader.AcSupPurchaseOrderMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }

            // Check Doc Header Location ID existing
            IDbCommand cmdExistMCompanyID = Db.CreateCommand();
            // The location must exist, because its company is looked up again further down to
            // select the company settings and stock records.
            cmdExistMCompanyID.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmdExistMCompanyID.CommandType = CommandType.Text;

            IDbDataParameter paramAcSupPurchaseOrderMIDExist2 = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            cmdExistMCompanyID.Parameters.Add(paramAcSupPurchaseOrderMIDExist2);

            Object docExist2 = cmdExistMCompanyID.ExecuteScalar();

            // Here the missing row is the error, the reverse of the order-number check above.
            if (docExist2 == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string error = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMsg = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var failure = new ValidationFailure(error, errorMsg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            // Check Doc Header Supplier ID existing
            IDbCommand cmdExistMSupplierID = Db.CreateCommand();
            // The supplier must exist because its payment term is copied onto the header later; a
            // missing supplier adds its own failure alongside any others.
            cmdExistMSupplierID.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            cmdExistMSupplierID.CommandType = CommandType.Text;

            IDbDataParameter paramAcSupPurchaseOrderMIDExist3 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID);
            cmdExistMSupplierID.Parameters.Add(paramAcSupPurchaseOrderMIDExist3);

            Object docExist3 = cmdExistMSupplierID.ExecuteScalar();

            if (docExist3 == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string error = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMsg = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                    var failure = new ValidationFailure(error, errorMsg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }
            // Check Doc Header AC Account Department ID existing
            string docHeaderDepartmentID = docHeader.AcAccountDepartmentID;
            // A non-blank header department turns on the department checks and, later, lets the
            // request's department values replace the company default on the header and on lines.
            bool blnCheckDepartmentID = !string.IsNullOrWhiteSpace(docHeaderDepartmentID);

            if (blnCheckDepartmentID == true)
            {
                // Only adds failure rules; it checks the header department and every line
                // department that is not blank, with one query each.
                CheckDepartmentIDIsExist(request.SupplierPurchaseOrder, ref validator);
            }

            // Check Doc Detail have custom AccNo
            bool blnCheckDetailAccountNoItem = false;

            // One non-blank AccountNoItem on any line is enough to run the account check across
            // all lines.
            foreach (AcSupPurchaseOrderDSimple_Currency detailItem in docDetails)
            {
                // IsNullOrWhiteSpace treats null, empty and spaces alike, so an AccountNoItem of
                // only spaces does not turn the check on.
                if (!string.IsNullOrWhiteSpace(detailItem.AccountNoItem))
                {
                    blnCheckDetailAccountNoItem = true;
                    break;
                }
            }

            if (blnCheckDetailAccountNoItem == true)
            {
                // Adds one failing rule for each line whose non-blank account is missing from the
                // company's chart of accounts.
                CheckDetailAccountNoItemIsExist(request.SupplierPurchaseOrder, ref validator);
            }

            // Post Val
            vResult = validator.Validate(request.SupplierPurchaseOrder);

            if (!vResult.IsValid)
            {
                throw vResult.ToException();
            }

            // The company is derived from the header location, which the check above has already
            // confirmed exists.
            IDbDataParameter paramLocationIDCheck = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);

            // Db.Scalar returns the location's company ID as text, and that ID selects the
            // settings row and scopes every stock lookup.
            string strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { paramLocationIDCheck });
            // Fixed user name written into the create and edit stamp columns of every row this
            // method saves.
            string strLoginUser = "WEB API";

            var compSetting = new List<AcCompanySystemSetting>();
            // This company parameter is reused by the stock lookup for every line.
            IDbDataParameter paramAcCompID = Db.CreateParam("AcCompanyID", strAcCompanyID, dbType: DbType.String);
            // Requires a settings row for the company; only the first row is read, supplying the
            // default accounts, department and job.
            compSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeCreditorControl, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTInputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new IDbDataParameter[] { paramAcCompID });

            var supInfo = new List<AcSupplier>();
            IDbDataParameter paramAcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, dbType: DbType.String);
            // Only the supplier's payment term is used from this row; the currency comes from the
            // request header instead.
            supInfo = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new IDbDataParameter[] { paramAcSupplierID });

            // The department starts as the company default and is replaced by the request's header
            // department further down when one was given.
            newDocHeader.AcAccountDepartmentID = compSetting[0].AcAccountDepartmentID;
            newDocHeader.AcAccountJobID = compSetting[0].AcAccountJobID;
            newDocHeader.AcCompanyID = strAcCompanyID;
            // Discount, tax and trade accounts on the header always come from company settings;
            // the request cannot set them.
            newDocHeader.AccountNoDiscount = compSetting[0].AccountNoPurchaseDiscount;
            newDocHeader.AccountNoTax = compSetting[0].AccountNoPurchaseTax;
            newDocHeader.AccountNoTrade = compSetting[0].AccountNoTradeCreditorControl;
            // Currency and rate are taken from the request header, not from the supplier record
            // read above.
            newDocHeader.AcCurrencyID = docHeader.AcCurrencyID;
            newDocHeader.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
            newDocHeader.AcLocationID = docHeader.AcLocationID;
            newDocHeader.AcSupplierID = docHeader.AcSupplierID;
            // Requires the supplier row; its first entry supplies the payment term.
            newDocHeader.AcTermID = supInfo[0].AcTermID;
            newDocHeader.CreateBy = strLoginUser;
            newDocHeader.CreateDate = DateTime.Now;
            newDocHeader.CurrencyRate = docHeader.CurrencyRate;
            // Header totals are plain sums of the line amounts sent in the request: lines with
            // gross 100 and 60, discounts 10 and 0, totals 90 and 60 give 160, 10 and 150. With no
            // lines every sum is 0.
            newDocHeader.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            newDocHeader.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            newDocHeader.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            // Formula: 'Final Amount' = 'Net Amount' + 'Cent Balance'
            newDocHeader.DocumentNetAmount = newDocHeader.DocumentItemTotalPrice;
            // The cent balance is taken from the request as sent; it is not computed here.
            newDocHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
            // Example: a net amount of 150.50 with a cent balance of -0.02 gives a final amount of
            // 150.48.
            newDocHeader.DocumentFinalAmount = newDocHeader.DocumentNetAmount + newDocHeader.DocumentCentBalance;
            // Date keeps the calendar day and drops the time of day, so both stored dates fall at
            // midnight.
            newDocHeader.DocumentDate = docHeader.DocumentDate.Date;
            newDocHeader.DeliveryDate = docHeader.DeliveryDate.Date;
            // No document-level discount is applied; only item discounts feed the totals.
            newDocHeader.DocumentDiscountAmount = 0;
            newDocHeader.DocumentDiscountType = "";
            // With- and Without-GST fields receive the same figures and the GST amounts are zero,
            // consistent with the GST, SLT and SVT flags set to N below.
            newDocHeader.DocumentItemDiscountAmountWithGST = newDocHeader.DocumentItemDiscountTotal;
            newDocHeader.DocumentItemDiscountAmountWithoutGST = newDocHeader.DocumentItemDiscountTotal;
            newDocHeader.DocumentItemGrossTotalWithGST = newDocHeader.DocumentItemGrossTotal;
            newDocHeader.DocumentItemGrossTotalWithoutGST = newDocHeader.DocumentItemGrossTotal;
            newDocHeader.DocumentItemGSTAmount = 0;
            newDocHeader.DocumentItemLocalGSTAmount = 0;
            newDocHeader.DocumentItemTotalPriceWithGST = newDocHeader.DocumentItemTotalPrice;
            newDocHeader.DocumentItemTotalPriceWithoutGST = newDocHeader.DocumentItemTotalPrice;
            // Local totals are sums of the local line amounts supplied in the request; they are
            // not recomputed from the currency rate.
            newDocHeader.DocumentLocalItemDiscountTotalWithGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            newDocHeader.DocumentLocalItemDiscountTotalWithoutGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            newDocHeader.DocumentLocalItemGrossTotal = docDetails.Sum(item => item.ItemLocalGrossTotal);
            newDocHeader.DocumentLocalItemGrossTotalWithGST = newDocHeader.DocumentLocalItemGrossTotal;
            newDocHeader.DocumentLocalItemGrossTotalWithoutGST = newDocHeader.DocumentLocalItemGrossTotal;
            newDocHeader.DocumentLocalItemTotalPrice = docDetails.Sum(item => item.ItemLocalTotalPrice);

            // Formula: 'Local Final Amount' = 'Local Net Amount' + 'Local Cent Balance'
            newDocHeader.DocumentLocalNetAmount = docDetails.Sum(item => item.ItemLocalTotalPrice);
            // The local cent balance, by contrast, is converted here: 0.05 at a rate of 2.5 gives
            // 0.125, which rounding away from zero makes 0.13 where banker's rounding would give
            // 0.12.
            newDocHeader.DocumentLocalCentBalance = Math.Round((docHeader.DocumentCentBalance * docHeader.CurrencyRate), 2, MidpointRounding.AwayFromZero);

            newDocHeader.DocumentLocalDiscountAmount = 0;
            // Local final is local net plus the converted cent balance, for example 637.50 + 0.13
            // = 637.63.
            newDocHeader.DocumentLocalFinalAmount = newDocHeader.DocumentLocalNetAmount + newDocHeader.DocumentLocalCentBalance;
            newDocHeader.DocumentNote = "";
            newDocHeader.DocumentRemark = docHeader.DocumentRemark;
            newDocHeader.EditBy = strLoginUser;
            newDocHeader.EditDate = System.DateTime.Now;
            newDocHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            newDocHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            newDocHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            newDocHeader.ExtraRemark4 = docHeader.ExtraRemark4;
            // A new order is stored as not cancelled, with all three tax flags off.
            newDocHeader.IsCancel = "N";
            newDocHeader.IsEnableGST = "N";
            newDocHeader.IsEnableSLT = "N";
            newDocHeader.IsEnableSVT = "N";
            newDocHeader.RefDocumentNo = docHeader.RefDocumentNo;

            // Shipping details are copied unchanged from the request header.
            newDocHeader.ShipToAddress1 = docHeader.ShipToAddress1;
            newDocHeader.ShipToAddress2 = docHeader.ShipToAddress2;
            newDocHeader.ShipToAddress3 = docHeader.ShipToAddress3;
            newDocHeader.ShipToAddress4 = docHeader.ShipToAddress4;
            newDocHeader.ShipToAttention = docHeader.ShipToAttention;
            newDocHeader.ShipToContact1 = docHeader.ShipToContact1;
            newDocHeader.ShipToContact2 = docHeader.ShipToContact2;
            newDocHeader.ShipToFax = docHeader.ShipToFax;
            newDocHeader.ShipToPhone1 = docHeader.ShipToPhone1;
            newDocHeader.ShipToPhone2 = docHeader.ShipToPhone2;
            newDocHeader.ShipToShipVia = docHeader.ShipToShipVia;
            newDocHeader.SSTExemptionCertNumber = "";
            // Stamp starts at 0 for both the header and each line.
            newDocHeader.Stamp = 0;

            // Fixed group value written on each order that this service creates or re-creates.
            newDocHeader.AcPurchaseGroupMID = "SYSTEM";

            // The request's non-blank header department replaces the company default set earlier.
            if ((blnCheckDepartmentID == true) && (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID)))
            {
                newDocHeader.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
            }

            // A fresh validator collects the per-line stock rules and, after that, any save or
            // posting failure; earlier rules are not carried over, since any of them would already
            // have thrown.
            validator = new SupplierPurchaseOrderSimple_Currency_Validator();

            foreach (AcSupPurchaseOrderDSimple_Currency detRow in docDetails)
            {
                List<Acvw_AcStockCompany> stockInfo = new List<Acvw_AcStockCompany>();
                // A line whose stock ID and UOM are both exactly empty gets an empty record
                // instead of a lookup, so the stock check passes and account selection falls back
                // to company defaults when the record's fields are unset. A null ID does not take
                // this branch and goes to the query.
                if ((detRow.AcStockID == "") && (detRow.AcStockUOMID == ""))
                {
                    Acvw_AcStockCompany stockRecord = new Acvw_AcStockCompany();
                    stockInfo.Add(stockRecord);
                }
                else
                {
                    IDbDataParameter paramc = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                    IDbDataParameter paramd = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);
                    // Stock must exist for the order's company with this exact stock and UOM pair;
                    // the company parameter built above is reused.
                    stockInfo = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new IDbDataParameter[] { paramAcCompID, paramc, paramd });
                }

                // Check Doc Detail Stock Info existing
                if (stockInfo.Count == 0)
                {
                    // The rule captures detRow of this iteration, so the message names the stock
                    // and UOM of the line that failed.
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string error = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMsg = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ValidationFailure(error, errorMsg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                // Validation runs after every line, so the first line with unknown stock stops the
                // request; nothing has been saved at this point.
                vResult = validator.Validate(request.SupplierPurchaseOrder);

                if (!vResult.IsValid)
                {
                    throw vResult.ToException();
                }

                AcSupPurchaseOrderD newDetail = new AcSupPurchaseOrderD();
                // Each line gets a new GUID string as its own key; the order number links it to
                // the header.
                newDetail.AcSupPurchaseOrderDID = System.Guid.NewGuid().ToString();
                newDetail.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
                newDetail.ItemNo = detRow.ItemNo;
                // ItemNo doubles as the display sequence, so lines show in the order of their item
                // numbers.
                newDetail.ItemDisplaySeq = detRow.ItemNo;
                newDetail.AcCompanyID = strAcCompanyID;
                newDetail.AcStockID = detRow.AcStockID;
                newDetail.AcStockUOMID = detRow.AcStockUOMID;
                newDetail.ItemUnitPrice = detRow.ItemUnitPrice;
                newDetail.ItemQuantity = detRow.ItemQuantity;
                newDetail.ItemGrossTotal = detRow.ItemGrossTotal;

                newDetail.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                newDetail.ItemDiscountAmount = detRow.ItemDiscountAmount;
                newDetail.ItemTotalPrice = detRow.ItemTotalPrice;

                // Every line carries the header's location.
                newDetail.AcLocationID = docHeader.AcLocationID;

                // Local Price + Local Currency <- tempSet
                newDetail.ItemCurrencyRate = docHeader.CurrencyRate;
                // Every line takes the header's currency rate, while its local amounts are copied
                // as sent rather than derived from that rate.
                newDetail.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                newDetail.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                newDetail.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;

                newDetail.ItemRemark1 = detRow.ItemRemark1;
                newDetail.ItemRemark2 = "";
                // Lines start unmatched, with empty match type, document and item references.
                newDetail.MatchIsActive = "N";
                newDetail.MatchType = "";
                newDetail.MatchDocumentNo = "";
                newDetail.MatchItemNo = 0;
                newDetail.CreateBy = strLoginUser;
                newDetail.CreateDate = System.DateTime.Now;
                newDetail.EditBy = strLoginUser;
                newDetail.EditDate = System.DateTime.Now;
                newDetail.Stamp = 0;

                newDetail.AcTaxID = "";

                // Prices are marked GST-inclusive at 0 percent, so the with- and without-GST
                // copies below carry identical amounts.
                newDetail.ItemIsGSTInclusive = "Y";
                newDetail.ItemIsCapitalGoods = "N";
                newDetail.ItemGSTPercent = 0;

                // The entered unit price is copied unchanged into the input, with-GST and
                // without-GST price fields.
                newDetail.ItemUnitPriceInput = detRow.ItemUnitPrice;
                newDetail.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                newDetail.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                newDetail.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                newDetail.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                newDetail.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                newDetail.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                newDetail.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                newDetail.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                newDetail.ItemGSTAmount = 0;
                newDetail.ItemLocalGSTAmount = 0;
                newDetail.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotal;
                newDetail.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotal;
                newDetail.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmount;
                newDetail.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmount;
                newDetail.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPrice;
                newDetail.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPrice;

                // A null tax input becomes empty and surrounding spaces are removed, so '  AB ' is
                // stored as 'AB'.
                newDetail.ItemTaxInput = (detRow.ItemTaxInput ?? "").Trim();

                // If return / negative items, use Return Account No.
                if (detRow.ItemQuantity < 0)
                {
                    // A negative quantity marks a return line. The stock's own return account
                    // wins; if it is null or empty, the company's purchase-return account is used.
                    // Example: quantity -2 on a stock with no return account gets the company
                    // return account.
                    if (!string.IsNullOrEmpty(stockInfo[0].AccountNoPurchaseReturn))
                    {
                        newDetail.AccountNoItem = stockInfo[0].AccountNoPurchaseReturn;
                    }
                    else
                    {
                        newDetail.AccountNoItem = compSetting[0].AccountNoPurchaseReturn;
                    }
                }
                else
                {
                    // Zero and positive quantities choose the purchase account in the same
                    // stock-then-company order.
                    if (!string.IsNullOrEmpty(stockInfo[0].AccountNoPurchase))
                    {
                        newDetail.AccountNoItem = stockInfo[0].AccountNoPurchase;
                    }
                    else
                    {
                        newDetail.AccountNoItem = compSetting[0].AccountNoPurchase;
                    }
                }

                // A line's own non-blank AccountNoItem overrides whichever account was chosen
                // above; it has already been checked against the company's chart before reaching
                // here.
                if ((blnCheckDetailAccountNoItem == true) && (!string.IsNullOrWhiteSpace(detRow.AccountNoItem)))
                {
                    newDetail.AccountNoItem = detRow.AccountNoItem;
                }

                // GST account and job always come from company settings; the department does too
                // unless overridden just below.
                newDetail.AccountNoGST = compSetting[0].AccountNoGSTInputControl;
                newDetail.AcAccountDepartmentID = compSetting[0].AcAccountDepartmentID;
                // A line's department is taken only when the header also had one, because the flag
                // comes from the header; a line department sent with a blank header department is
                // ignored.
                if ((blnCheckDepartmentID == true) && (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID)))
                {
                    newDetail.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                }
                newDetail.AcAccountJobID = compSetting[0].AcAccountJobID;
                newDetail.AcTariffID = "";
                // The barcode comes from the stock record; for an empty-ID line it is whatever the
                // empty record holds.
                newDetail.StockBarcode = stockInfo[0].StockBarcode;
                newDetail.ItemRemark3 = "";

                newDocDetails.Add(newDetail);
            }

            // The longer command timeout is set right before the save and posting calls that
            // follow.
            OrmLiteConfig.SetCommandTimeout(Db, 600);  //10 minutes

            // Header and lines are written in one transaction, so either the whole order is stored
            // or none of it.
            var dbTrans = Db.OpenTransaction();

            try
            {
                Db.Save(newDocHeader);
                // Lines are saved in request order after the header, inside the same transaction.
                foreach (AcSupPurchaseOrderD docDetail in newDocDetails)
                {
                    Db.Save(docDetail);
                }
                // Commit happens only after the header and every line saved without error.
                dbTrans.Commit();

            }
            catch (Exception ex)
            {
                // After rollback nothing from this request remains; the failure rule then reports
                // the database error text under the order number.
                dbTrans.Rollback();

                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string error = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    // The format repeats {1}, so the order number and the exception message are
                    // separated by a blank line.
                    string errorMsg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(error, errorMsg, docHeader.AcSupPurchaseOrderMID, "DocumentSaving");
                    context.AddFailure(failure);
                });

                // The rule added just above always fails, so this result is never valid and the
                // throw always runs.
                vResult = validator.Validate(request.SupplierPurchaseOrder);

                if (!vResult.IsValid)
                {
                    throw vResult.ToException();
                }
            }

            // Post Document
            string strPostingSteps = "";
            try
            {
                // The step name is set before the call so the error message can say which step
                // failed.
                strPostingSteps = "Posting Document";

                IDbCommand cmdPostingSP = Db.CreateCommand();
                // Runs the matching procedure for the new order number after commit, outside the
                // transaction.
                cmdPostingSP.CommandText = "EXEC dbo.pfPostSupPurchaseOrderMatching @DocumentNumber";
                cmdPostingSP.CommandType = CommandType.Text;

                cmdPostingSP.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID));

                // If posting fails, the saved order stays in the database and the request still
                // ends with a DocumentPosting failure.
                cmdPostingSP.ExecNonQuery();
            }
            catch (Exception ex)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string error = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string errorMsg = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(error, errorMsg, docHeader.AcSupPurchaseOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                vResult = validator.Validate(request.SupplierPurchaseOrder);

                if (!vResult.IsValid)
                {
                    throw vResult.ToException();
                }
            }

            //instead of loading newDocHeader - this way UI gets more details
            SupplierPurchaseOrderSimple_Currency retDoc = new SupplierPurchaseOrderSimple_Currency();
            retDoc.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple_Currency>(x => x.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID);
            // This Select has no filter, so every detail row is read, and the lines of this order
            // are picked and sorted by ItemNo in memory.
            retDoc.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple_Currency>().Where(o => o.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList();

            return new CreateSupplierPurchaseOrderSimple_Currency_Response { SupplierPurchaseOrder = retDoc };
        }

        /// <summary>
        /// Cancels an existing, unmatched order: checks it, loads it for the reply, runs the void
        /// and WMS cancel procedures, then restamps the edit columns on header and lines.
        /// </summary>
        [RequiredPermission(new string[] { "SupplierPurchaseOrder-Transaction.UPDATE" })]
        public Object Post(CancelSupplierPurchaseOrderSimple_Currency request)
        {
            string strAcSupPurchaseOrderMID = request.AcSupPurchaseOrderMID;
            // The same fixed user name; here it is also passed to the void procedure as the user
            // ID.
            string strLoginUser = "WEB API";

            ValidationResult vResult = new ValidationResult();

            // Pre-validating data
            SupplierPurchaseOrderSimple_Currency_Validator validator = new SupplierPurchaseOrderSimple_Currency_Validator();

            // Check Doc Header existing
            IDbCommand cmdExistM = Db.CreateCommand();
            // A missing order is an error for cancellation.
            cmdExistM.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
            cmdExistM.CommandType = CommandType.Text;

            IDbDataParameter paramAcSupPurchaseOrderMIDExist = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID);
            cmdExistM.Parameters.Add(paramAcSupPurchaseOrderMIDExist);

            Object docExist = cmdExistM.ExecuteScalar();
            if (docExist == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string error = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMsg = string.Format("Record not exists. Purchase Order Number: {0}", strAcSupPurchaseOrderMID);
                    var failure = new ValidationFailure(error, errorMsg, strAcSupPurchaseOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            // Check Doc Matched or not
            IDbCommand cmdExistMatched = Db.CreateCommand();
            // An order counts as matched when its match header row of type 'Purchase Order' has a
            // total matched quantity above zero; such orders cannot be cancelled.
            cmdExistMatched.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderMatchH WHERE DocumentNo = @AcSupPurchaseOrderMID AND DocumentType = 'Purchase Order' AND TotalMatchQuantity > 0";
            cmdExistMatched.CommandType = CommandType.Text;

            IDbDataParameter paramAcSupPurchaseOrderMIDExist2 = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID);
            cmdExistMatched.Parameters.Add(paramAcSupPurchaseOrderMIDExist2);

            Object docExist2 = cmdExistMatched.ExecuteScalar();
            if (docExist2 != null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string error = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    string errorMsg = string.Format("Not allowed to cancel since record already been matched. Purchase Order Number: {0}", strAcSupPurchaseOrderMID);
                    var failure = new ValidationFailure(error, errorMsg, strAcSupPurchaseOrderMID, "RecordMatched");
                    context.AddFailure(failure);
                });
            }

            //instead of loading newDocHeader - this way UI gets more details
            SupplierPurchaseOrderSimple_Currency retDoc = new SupplierPurchaseOrderSimple_Currency();
            // The order is loaded before validation because the validator runs against this loaded
            // document rather than a request body.
            retDoc.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple_Currency>(x => x.AcSupPurchaseOrderMID == strAcSupPurchaseOrderMID);
            retDoc.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple_Currency>(x => x.AcSupPurchaseOrderMID == strAcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList();

            // Post Val
            vResult = validator.Validate(retDoc);

            // Missing or matched orders stop here, before any procedure runs.
            if (!vResult.IsValid)
            {
                throw vResult.ToException();
            }

            // The void, the WMS cancel and the update run without an enclosing transaction, so a
            // failure in a later step leaves the earlier ones applied.
            try
            {
                // Void Supplier Purchase Order
                IDbCommand cmdPostMatch = Db.CreateCommand();
                // The void procedure receives the order number, the 'Purchase Order' type and the
                // fixed user.
                cmdPostMatch.CommandText = "pfAcDocumentMatchHVoidDocument";
                cmdPostMatch.CommandType = CommandType.StoredProcedure;

                IDbDataParameter paramMID = Db.CreateParam("DocumentNo", strAcSupPurchaseOrderMID);
                IDbDataParameter paramMType = Db.CreateParam("DocumentType", "Purchase Order");
                IDbDataParameter paramMUser = Db.CreateParam("AcUserID", strLoginUser);

                cmdPostMatch.Parameters.Add(paramMID);
                cmdPostMatch.Parameters.Add(paramMType);
                cmdPostMatch.Parameters.Add(paramMUser);

                cmdPostMatch.ExecNonQuery();

                IDbCommand cmdWMSBCSCancel = Db.CreateCommand();
                // A second procedure cancels for the same order number and type; it takes no user.
                cmdWMSBCSCancel.CommandText = "pfAcWMSBCSCancelVoidDocument";
                cmdWMSBCSCancel.CommandType = CommandType.StoredProcedure;
                IDbDataParameter paramWMSID = Db.CreateParam("DocumentNo", strAcSupPurchaseOrderMID);
                IDbDataParameter paramWMSType = Db.CreateParam("DocumentType", "Purchase Order");

                cmdWMSBCSCancel.Parameters.Add(paramWMSID);
                cmdWMSBCSCancel.Parameters.Add(paramWMSType);

                cmdWMSBCSCancel.ExecNonQuery();

                // Update Canceller
                StringBuilder strStatement = new StringBuilder();
                // One command runs both UPDATE statements, setting EditBy and server-time EditDate
                // on the header and on all lines; this batch changes nothing else.
                strStatement.AppendLine("UPDATE AcSupPurchaseOrderM SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID");
                strStatement.AppendLine("UPDATE AcSupPurchaseOrderD SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID");

                IDbCommand cmdSetDocCancelled = Db.CreateCommand();
                cmdSetDocCancelled.CommandText = strStatement.ToString();
                cmdSetDocCancelled.CommandType = CommandType.Text;

                IDbDataParameter paramID = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID);
                IDbDataParameter paramUser = Db.CreateParam("EditBy", strLoginUser);
                cmdSetDocCancelled.Parameters.Add(paramID);
                cmdSetDocCancelled.Parameters.Add(paramUser);

                cmdSetDocCancelled.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Any failure among the three steps is reported as DocumentPosting, with the
                // exception text after a blank line.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string error = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string errorMsg = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", strAcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(error, errorMsg, strAcSupPurchaseOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                // Always throws, since the rule above always fails.
                vResult = validator.Validate(retDoc);

                if (!vResult.IsValid)
                {
                    throw vResult.ToException();
                }
            }

            // retDoc was read before the void ran, so the reply holds the order as it stood before
            // cancellation.
            return new CancelSupplierPurchaseOrderSimple_Currency_Response { SupplierPurchaseOrder = retDoc };
        }

        /// <summary>
        /// Replaces an existing, unmatched order with the request's version under the same number:
        /// runs the create checks, builds the new rows, deletes the old order and saves the new one
        /// in one transaction, then posts matching and removes the WMS export entry.
        /// </summary>
        [RequiredPermission(new string[] { "SupplierPurchaseOrder-Transaction.UPDATE" })]
        public Object Post(ReCreateSupplierPurchaseOrderSimple_Currency request)
        {
            // Conversion and the shape validator work as in creation.
            AcSupPurchaseOrderMSimple_Currency docHeader = request.SupplierPurchaseOrder.DocumentHeader.ConvertTo<AcSupPurchaseOrderMSimple_Currency>();
            List<AcSupPurchaseOrderDSimple_Currency> docDetails = request.SupplierPurchaseOrder.DocumentDetails.ConvertTo<List<AcSupPurchaseOrderDSimple_Currency>>();
            AcSupPurchaseOrderM newDocHeader = new AcSupPurchaseOrderM();
            List<AcSupPurchaseOrderD> newDocDetails = new List<AcSupPurchaseOrderD>();

            // Pre-validating data
            SupplierPurchaseOrderSimple_Currency_Add_Validator docValidator = new SupplierPurchaseOrderSimple_Currency_Add_Validator();
            ValidationResult vResult = new ValidationResult();
            vResult = docValidator.Validate(request.SupplierPurchaseOrder);

            if (!vResult.IsValid)
            {
                throw vResult.ToException();
            }

            SupplierPurchaseOrderSimple_Currency_Validator validator = new SupplierPurchaseOrderSimple_Currency_Validator();

            // Check Doc Header existing
            IDbCommand cmdExistM = Db.CreateCommand();
            cmdExistM.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";
            cmdExistM.CommandType = CommandType.Text;

            IDbDataParameter paramAcSupPurchaseOrderMIDExist = Db.CreateParam("AcSupPurchaseOrderMID", docHeader.AcSupPurchaseOrderMID);
            cmdExistM.Parameters.Add(paramAcSupPurchaseOrderMIDExist);

            Object docExist = cmdExistM.ExecuteScalar();

            // The reverse of creation: the order must already exist to be re-created.
            if (docExist == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string error = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMsg = string.Format("Record not exists. Purchase Order Number: {0}", docHeader.AcSupPurchaseOrderMID);
                    var failure = new ValidationFailure(error, errorMsg, docHeader.AcSupPurchaseOrderMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }

            // Check Doc Matched or not
            IDbCommand cmdExistMatched = Db.CreateCommand();
            // TOP 1 DocumentNo returns the number or null, so a non-null result means some
            // quantity of this order is matched and it may not be replaced.
            cmdExistMatched.CommandText = "SELECT TOP 1 DocumentNo FROM AcSupPurchaseOrderMatchH WHERE TotalMatchQuantity > 0 AND DocumentType = @DocumentType AND DocumentNo = @DocumentNo";
            cmdExistMatched.CommandType = CommandType.Text;

            IDbDataParameter paramAcSupPurchaseOrderMIDExist2 = Db.CreateParam("DocumentNo", docHeader.AcSupPurchaseOrderMID);
            IDbDataParameter paramDocType = Db.CreateParam("DocumentType", "Purchase Order");
            cmdExistMatched.Parameters.Add(paramAcSupPurchaseOrderMIDExist2);
            cmdExistMatched.Parameters.Add(paramDocType);

            Object docExist2 = cmdExistMatched.ExecuteScalar();
            if (docExist2 != null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string error = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    string errorMsg = string.Format("Record being matched. Purchase Order Number: {0}", docHeader.AcSupPurchaseOrderMID);
                    var failure = new ValidationFailure(error, errorMsg, docHeader.AcSupPurchaseOrderMID, "RecordMatched");
                    context.AddFailure(failure);
                });
            }

            // Check Doc Header Location ID existing
            IDbCommand cmdExistMCompanyID = Db.CreateCommand();
            // The location and supplier checks are the same as in creation.
            cmdExistMCompanyID.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmdExistMCompanyID.CommandType = CommandType.Text;

            IDbDataParameter paramAcSupPurchaseOrderMIDExist3 = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            cmdExistMCompanyID.Parameters.Add(paramAcSupPurchaseOrderMIDExist3);

            Object docExist3 = cmdExistMCompanyID.ExecuteScalar();

            if (docExist3 == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string error = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMsg = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var failure = new ValidationFailure(error, errorMsg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            // Check Doc Header Supplier ID existing
            IDbCommand cmdExistMSupplierID = Db.CreateCommand();
            cmdExistMSupplierID.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            cmdExistMSupplierID.CommandType = CommandType.Text;

            IDbDataParameter paramAcSupPurchaseOrderMIDExist4 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID);
            cmdExistMSupplierID.Parameters.Add(paramAcSupPurchaseOrderMIDExist4);

            Object docExist4 = cmdExistMSupplierID.ExecuteScalar();

            if (docExist4 == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string error = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMsg = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                    var failure = new ValidationFailure(error, errorMsg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            // Check Doc Header AC Account Department ID existing
            string docHeaderDepartmentID = docHeader.AcAccountDepartmentID;
            bool blnCheckDepartmentID = !string.IsNullOrWhiteSpace(docHeaderDepartmentID);

            if (blnCheckDepartmentID == true)
            {
                CheckDepartmentIDIsExist(request.SupplierPurchaseOrder, ref validator);
            }

            // Check Doc Detail have custom AccNo
            bool blnCheckDetailAccountNoItem = false;

            foreach (AcSupPurchaseOrderDSimple_Currency detailItem in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(detailItem.AccountNoItem))
                {
                    blnCheckDetailAccountNoItem = true;
                    break;
                }
            }

            if (blnCheckDetailAccountNoItem == true)
            {
                CheckDetailAccountNoItemIsExist(request.SupplierPurchaseOrder, ref validator);
            }

            // Post Val
            vResult = validator.Validate(request.SupplierPurchaseOrder);

            // All collected existence, match, department and account failures are reported
            // together here, before anything is deleted.
            if (!vResult.IsValid)
            {
                throw vResult.ToException();
            }

            IDbDataParameter paramLocationIDCheck = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);

            // The company comes from the location in the request; the old order's stored values
            // are not read.
            string strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { paramLocationIDCheck });
            string strLoginUser = "WEB API";

            var compSetting = new List<AcCompanySystemSetting>();
            IDbDataParameter paramAcCompID = Db.CreateParam("AcCompanyID", strAcCompanyID, dbType: DbType.String);
            compSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeCreditorControl, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTInputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new IDbDataParameter[] { paramAcCompID });

            var supInfo = new List<AcSupplier>();
            IDbDataParameter paramAcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, dbType: DbType.String);
            supInfo = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new IDbDataParameter[] { paramAcSupplierID });

            newDocHeader.AcAccountDepartmentID = compSetting[0].AcAccountDepartmentID;
            newDocHeader.AcAccountJobID = compSetting[0].AcAccountJobID;
            newDocHeader.AcCompanyID = strAcCompanyID;
            newDocHeader.AccountNoDiscount = compSetting[0].AccountNoPurchaseDiscount;
            newDocHeader.AccountNoTax = compSetting[0].AccountNoPurchaseTax;
            newDocHeader.AccountNoTrade = compSetting[0].AccountNoTradeCreditorControl;
            newDocHeader.AcCurrencyID = docHeader.AcCurrencyID;
            newDocHeader.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
            newDocHeader.AcLocationID = docHeader.AcLocationID;
            newDocHeader.AcSupplierID = docHeader.AcSupplierID;

            // The same fixed group value as in creation.
            newDocHeader.AcPurchaseGroupMID = "SYSTEM";

            newDocHeader.AcTermID = supInfo[0].AcTermID;
            // The old header is deleted before this row is saved, so the creation stamp becomes
            // the time of re-creation.
            newDocHeader.CreateBy = strLoginUser;
            newDocHeader.CreateDate = DateTime.Now;
            newDocHeader.CurrencyRate = docHeader.CurrencyRate;
            // Totals are sums of the request's line amounts, as in creation.
            newDocHeader.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            newDocHeader.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            newDocHeader.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            // Formula: 'Final Amount' = 'Net Amount' + 'Cent Balance'
            newDocHeader.DocumentNetAmount = newDocHeader.DocumentItemTotalPrice;
            newDocHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
            newDocHeader.DocumentFinalAmount = newDocHeader.DocumentNetAmount + newDocHeader.DocumentCentBalance;
            newDocHeader.DocumentDate = docHeader.DocumentDate.Date;
            newDocHeader.DeliveryDate = docHeader.DeliveryDate.Date;
            newDocHeader.DocumentDiscountAmount = 0;
            newDocHeader.DocumentDiscountType = "";
            newDocHeader.DocumentItemDiscountAmountWithGST = newDocHeader.DocumentItemDiscountTotal;
            newDocHeader.DocumentItemDiscountAmountWithoutGST = newDocHeader.DocumentItemDiscountTotal;
            newDocHeader.DocumentItemGrossTotalWithGST = newDocHeader.DocumentItemGrossTotal;
            newDocHeader.DocumentItemGrossTotalWithoutGST = newDocHeader.DocumentItemGrossTotal;
            newDocHeader.DocumentItemGSTAmount = 0;
            newDocHeader.DocumentItemLocalGSTAmount = 0;
            newDocHeader.DocumentItemTotalPriceWithGST = newDocHeader.DocumentItemTotalPrice;
            newDocHeader.DocumentItemTotalPriceWithoutGST = newDocHeader.DocumentItemTotalPrice;

            newDocHeader.DocumentLocalCentBalance = docHeader.DocumentCentBalance;

            newDocHeader.DocumentLocalItemDiscountTotalWithGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            newDocHeader.DocumentLocalItemDiscountTotalWithoutGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            newDocHeader.DocumentLocalItemGrossTotal = docDetails.Sum(item => item.ItemLocalGrossTotal);
            newDocHeader.DocumentLocalItemGrossTotalWithGST = docDetails.Sum(item => item.ItemLocalGrossTotal);
            newDocHeader.DocumentLocalItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemLocalGrossTotal);
            newDocHeader.DocumentLocalItemTotalPrice = docDetails.Sum(item => item.ItemLocalTotalPrice);

            newDocHeader.DocumentLocalNetAmount = docDetails.Sum(item => item.ItemLocalTotalPrice);
            // The local cent balance is converted by the rate, with away-from-zero rounding to two
            // places, as in creation.
            newDocHeader.DocumentLocalCentBalance = Math.Round((docHeader.DocumentCentBalance * docHeader.CurrencyRate), 2, MidpointRounding.AwayFromZero);

            newDocHeader.DocumentLocalDiscountAmount = 0;
            newDocHeader.DocumentLocalFinalAmount = newDocHeader.DocumentLocalNetAmount + newDocHeader.DocumentLocalCentBalance;
            newDocHeader.DocumentNote = "";
            newDocHeader.DocumentRemark = docHeader.DocumentRemark;
            newDocHeader.EditBy = strLoginUser;
            newDocHeader.EditDate = System.DateTime.Now;
            newDocHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            newDocHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            newDocHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            newDocHeader.ExtraRemark4 = docHeader.ExtraRemark4;
            newDocHeader.IsCancel = "N";
            newDocHeader.IsEnableGST = "N";
            newDocHeader.IsEnableSLT = "N";
            newDocHeader.IsEnableSVT = "N";
            newDocHeader.RefDocumentNo = docHeader.RefDocumentNo;

            newDocHeader.ShipToAddress1 = docHeader.ShipToAddress1;
            newDocHeader.ShipToAddress2 = docHeader.ShipToAddress2;
            newDocHeader.ShipToAddress3 = docHeader.ShipToAddress3;
            newDocHeader.ShipToAddress4 = docHeader.ShipToAddress4;
            newDocHeader.ShipToAttention = docHeader.ShipToAttention;
            newDocHeader.ShipToContact1 = docHeader.ShipToContact1;
            newDocHeader.ShipToContact2 = docHeader.ShipToContact2;
            newDocHeader.ShipToFax = docHeader.ShipToFax;
            newDocHeader.ShipToPhone1 = docHeader.ShipToPhone1;
            newDocHeader.ShipToPhone2 = docHeader.ShipToPhone2;
            newDocHeader.ShipToShipVia = docHeader.ShipToShipVia;
            newDocHeader.SSTExemptionCertNumber = "";
            newDocHeader.Stamp = 0;

            // A non-blank request header department replaces the company default.
            if ((blnCheckDepartmentID == true) && (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID)))
            {
                newDocHeader.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
            }

            // A fresh validator collects the per-line stock rules and later failures.
            validator = new SupplierPurchaseOrderSimple_Currency_Validator();

            foreach (AcSupPurchaseOrderDSimple_Currency detRow in docDetails)
            {
                List<Acvw_AcStockCompany> stockInfo = new List<Acvw_AcStockCompany>();
                // Empty stock and UOM IDs skip the lookup, as in creation.
                if ((detRow.AcStockID == "") && (detRow.AcStockUOMID == ""))
                {
                    Acvw_AcStockCompany stockRecord = new Acvw_AcStockCompany();
                    stockInfo.Add(stockRecord);
                }
                else
                {
                    IDbDataParameter paramc = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                    IDbDataParameter paramd = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);
                    stockInfo = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new IDbDataParameter[] { paramAcCompID, paramc, paramd });
                }

                // Check Doc Detail Stock Info existing
                if (stockInfo.Count == 0)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string error = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMsg = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ValidationFailure(error, errorMsg, docHeader.AcSupPurchaseOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                // The first line with unknown stock throws before the delete batch runs, so the
                // old order is still stored untouched.
                vResult = validator.Validate(request.SupplierPurchaseOrder);

                if (!vResult.IsValid)
                {
                    throw vResult.ToException();
                }

                AcSupPurchaseOrderD newDetail = new AcSupPurchaseOrderD();
                // New line keys are generated, so re-created lines never reuse the old line IDs.
                newDetail.AcSupPurchaseOrderDID = System.Guid.NewGuid().ToString();
                newDetail.AcSupPurchaseOrderMID = docHeader.AcSupPurchaseOrderMID;
                newDetail.ItemNo = detRow.ItemNo;
                newDetail.ItemDisplaySeq = detRow.ItemNo;
                newDetail.AcCompanyID = strAcCompanyID;
                newDetail.AcStockID = detRow.AcStockID;
                newDetail.AcStockUOMID = detRow.AcStockUOMID;
                newDetail.ItemUnitPrice = detRow.ItemUnitPrice;
                newDetail.ItemQuantity = detRow.ItemQuantity;
                newDetail.ItemGrossTotal = detRow.ItemGrossTotal;

                newDetail.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                newDetail.ItemDiscountAmount = detRow.ItemDiscountAmount;
                newDetail.ItemTotalPrice = detRow.ItemTotalPrice;
                newDetail.AcLocationID = docHeader.AcLocationID;

                // Local Price + Local Currency <- tempSet
                newDetail.ItemCurrencyRate = docHeader.CurrencyRate;
                // Local amounts are copied as sent in the request.
                newDetail.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                newDetail.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                newDetail.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;

                newDetail.ItemRemark1 = detRow.ItemRemark1;
                newDetail.ItemRemark2 = "";
                newDetail.MatchIsActive = "N";
                newDetail.MatchType = "";
                newDetail.MatchDocumentNo = "";
                newDetail.MatchItemNo = 0;
                newDetail.CreateBy = strLoginUser;
                newDetail.CreateDate = System.DateTime.Now;
                newDetail.EditBy = strLoginUser;
                newDetail.EditDate = System.DateTime.Now;
                newDetail.Stamp = 0;

                newDetail.AcTaxID = "";

                newDetail.ItemIsGSTInclusive = "Y";
                newDetail.ItemIsCapitalGoods = "N";
                newDetail.ItemGSTPercent = 0;

                newDetail.ItemUnitPriceInput = detRow.ItemUnitPrice;
                newDetail.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                newDetail.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                newDetail.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                newDetail.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                newDetail.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                newDetail.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                newDetail.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                newDetail.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                newDetail.ItemGSTAmount = 0;
                newDetail.ItemLocalGSTAmount = 0;
                newDetail.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                newDetail.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                newDetail.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                newDetail.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                newDetail.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                newDetail.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                newDetail.ItemTaxInput = (detRow.ItemTaxInput ?? "").Trim();

                // If return / negative items, use Return Account No.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(stockInfo[0].AccountNoPurchaseReturn))
                    {
                        newDetail.AccountNoItem = stockInfo[0].AccountNoPurchaseReturn;
                    }
                    else
                    {
                        newDetail.AccountNoItem = compSetting[0].AccountNoPurchaseReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(stockInfo[0].AccountNoPurchase))
                    {
                        newDetail.AccountNoItem = stockInfo[0].AccountNoPurchase;
                    }
                    else
                    {
                        newDetail.AccountNoItem = compSetting[0].AccountNoPurchase;
                    }
                }

                // A line's non-blank account overrides the stock or company choice.
                if ((blnCheckDetailAccountNoItem == true) && (!string.IsNullOrWhiteSpace(detRow.AccountNoItem)))
                {
                    newDetail.AccountNoItem = detRow.AccountNoItem;
                }

                newDetail.AccountNoGST = compSetting[0].AccountNoGSTInputControl;
                newDetail.AcAccountDepartmentID = compSetting[0].AcAccountDepartmentID;
                // A line department is used only when the header carried one.
                if ((blnCheckDepartmentID == true) && (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID)))
                {
                    newDetail.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                }
                newDetail.AcAccountJobID = compSetting[0].AcAccountJobID;
                newDetail.AcTariffID = "";
                newDetail.StockBarcode = stockInfo[0].StockBarcode;
                newDetail.ItemRemark3 = "";

                newDocDetails.Add(newDetail);
            }

            // Void + Delete Main Document First to allow recreate
            var dbTrans = Db.OpenTransaction();
            try
            {
                // The old order is removed in one SQL batch inside its own BEGIN/COMMIT TRAN. The
                // batch runs the unmatching procedure first, then deletes attached files, then
                // lines, and the header last, so child rows go before their parent. The outer
                // transaction commits only with the new header and lines, so if the save below
                // fails the delete is rolled back too.
                StringBuilder strStatement = new StringBuilder();
                strStatement.AppendLine("BEGIN TRAN");
                strStatement.AppendLine("EXEC dbo.pfPostSupPurchaseOrderMatchingDelete @DocumentNumber ");
                strStatement.AppendLine("DELETE AcSupPurchaseOrderFile WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                strStatement.AppendLine("DELETE AcSupPurchaseOrderD WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                strStatement.AppendLine("DELETE AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                strStatement.AppendLine("COMMIT TRAN");

                IDbCommand cmdDeleteDoc = Db.CreateCommand();
                cmdDeleteDoc.CommandText = strStatement.ToString();
                cmdDeleteDoc.CommandType = CommandType.Text;

                // One parameter serves the procedure call and all three deletes.
                IDbDataParameter paramID = Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID);
                cmdDeleteDoc.Parameters.Add(paramID);

                cmdDeleteDoc.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // If the delete batch fails, the transaction is rolled back and the old order
                // stays; the always-failing rule then ends the request.
                dbTrans.Rollback();
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string error = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string errorMsg = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(error, errorMsg, docHeader.AcSupPurchaseOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                // Always throws, since the rule above always fails.
                vResult = validator.Validate(request.SupplierPurchaseOrder);

                if (!vResult.IsValid)
                {
                    throw vResult.ToException();
                }
            }
            // End.(Void + Delete)   

            OrmLiteConfig.SetCommandTimeout(Db, 600);  //10 minutes

            // This is the transaction of the delete above, so a rollback here brings the old order
            // back.

            try
            {
                // Saves the new header under the same order number the batch just deleted.
                Db.Save(newDocHeader);
                foreach (AcSupPurchaseOrderD docDetail in newDocDetails)
                {
                    Db.Save(docDetail);
                }
                // Commit makes the delete and the new rows permanent together.
                dbTrans.Commit();

            }
            catch (Exception ex)
            {
                // Rollback undoes both the save and the delete, leaving the old order in place.
                dbTrans.Rollback();

                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string error = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    string errorMsg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(error, errorMsg, docHeader.AcSupPurchaseOrderMID, "DocumentSaving");
                    context.AddFailure(failure);
                });

                // Always throws, since the rule above always fails.
                vResult = validator.Validate(request.SupplierPurchaseOrder);

                if (!vResult.IsValid)
                {
                    throw vResult.ToException();
                }
            }

            // Post Document
            string strPostingSteps = "";
            try
            {
                // The step name is updated before each procedure call.
                strPostingSteps = "Posting Document";

                IDbCommand cmdPostingSP = Db.CreateCommand();
                // Matching runs after commit, outside the transaction.
                cmdPostingSP.CommandText = "EXEC dbo.pfPostSupPurchaseOrderMatching @DocumentNumber";
                cmdPostingSP.CommandType = CommandType.Text;

                cmdPostingSP.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID));

                // A failure from here on leaves the re-created order saved while the request still
                // reports a posting failure.
                cmdPostingSP.ExecNonQuery();

                // AcWMSBCSExportRemove
                strPostingSteps = "Posting WMS Export";

                // After matching, the WMS export entry for this order is removed. A failure here
                // names the step, for example 'Document failed to post at [Posting WMS Export].
                // Document Number: ' followed by the number, a blank line and the exception
                // message.
                IDbCommand cmdWMSBCSExportRemove = Db.CreateCommand();
                cmdWMSBCSExportRemove.CommandText = "EXEC dbo.pfAcWMSBCSExportRemove @DocumentType, @DocumentNo";
                cmdWMSBCSExportRemove.CommandType = CommandType.Text;

                cmdWMSBCSExportRemove.Parameters.Add(Db.CreateParam("DocumentType", "Purchase Order"));
                cmdWMSBCSExportRemove.Parameters.Add(Db.CreateParam("DocumentNo", docHeader.AcSupPurchaseOrderMID));

                cmdWMSBCSExportRemove.ExecNonQuery();
            }
            catch (Exception ex)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string error = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string errorMsg = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(error, errorMsg, docHeader.AcSupPurchaseOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                vResult = validator.Validate(request.SupplierPurchaseOrder);

                if (!vResult.IsValid)
                {
                    throw vResult.ToException();
                }
            }

            //instead of loading newDocHeader - this way UI gets more details
            SupplierPurchaseOrderSimple_Currency retDoc = new SupplierPurchaseOrderSimple_Currency();
            retDoc.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple_Currency>(x => x.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID);
            // As in creation, every detail row is read and this order's lines are filtered and
            // ordered by ItemNo in memory.
            retDoc.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple_Currency>().Where(o => o.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID).OrderBy(p => p.ItemNo).ToList();

            // Re-create replies with the create response type, holding the order read back after
            // posting.
            return new CreateSupplierPurchaseOrderSimple_Currency_Response { SupplierPurchaseOrder = retDoc };
        }

        /// <summary>
        /// Adds a failure rule when the header department does not exist, and one for each line
        /// whose non-blank department does not exist. It only adds rules; the caller's Validate reports them.
        /// </summary>
        private void CheckDepartmentIDIsExist(SupplierPurchaseOrderSimple_Currency purchaseOrderSimple, ref SupplierPurchaseOrderSimple_Currency_Validator validator)
        {
            // Check Doc Header AcAccountDepartmentID existing
            AcSupPurchaseOrderMSimple_Currency docHeader = purchaseOrderSimple.DocumentHeader;
            // Reads the request's own header and lines, not the converted copies made in the
            // callers.
            List<AcSupPurchaseOrderDSimple_Currency> docDetails = purchaseOrderSimple.DocumentDetails;
            string docHeaderDepartmentID = docHeader.AcAccountDepartmentID;
            // Both callers run this only with a non-blank header department, so this test holds on
            // those paths.
            if (!string.IsNullOrWhiteSpace(docHeaderDepartmentID))
            {
                // Each lookup is a separate query: one for the header and one per line that names
                // a department.
                object docHeaderDepartmentIDExist = DatabaseIsExist_AcAccountDepartmentID(docHeaderDepartmentID);

                if (docHeaderDepartmentIDExist == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string error = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMsg = string.Format("AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0}", docHeader.AcAccountDepartmentID);
                        var failure = new ValidationFailure(error, errorMsg, docHeader.AcAccountDepartmentID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }

            // Check Doc Details AcAccountDepartmentID available or not
            foreach (AcSupPurchaseOrderDSimple_Currency detRow in docDetails)
            {
                // detItemNo is a fresh local in each iteration, so each rule's lambda keeps the
                // item number of its own line.
                int detItemNo = detRow.ItemNo;

                string detDepartmentID = detRow.AcAccountDepartmentID;
                // Blank line departments are skipped; those lines take the company default when
                // the rows are built.
                if (string.IsNullOrWhiteSpace(detDepartmentID)) continue;
                object detDepartmentIDExist = DatabaseIsExist_AcAccountDepartmentID(detDepartmentID);

                if (detDepartmentIDExist == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string error = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMsg = string.Format("Detail's AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0} ItemNo: {1}", docHeader.AcAccountDepartmentID, detItemNo.ToString());
                        var failure = new ValidationFailure(error, errorMsg, docHeader.AcAccountDepartmentID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }
        }

        /// <summary>
        /// Adds a failure rule for each line whose non-blank AccountNoItem is not in the chart of accounts of
        /// the header location's company.
        /// </summary>
        private void CheckDetailAccountNoItemIsExist(SupplierPurchaseOrderSimple_Currency purchaseOrderSimple, ref SupplierPurchaseOrderSimple_Currency_Validator validator)
        {
            List<AcSupPurchaseOrderDSimple_Currency> docDetails = purchaseOrderSimple.DocumentDetails;

            // Get the AcCompanyID of the header location
            IDbDataParameter paramAcLocationID = Db.CreateParam("AcLocationID", purchaseOrderSimple.DocumentHeader.AcLocationID, dbType: DbType.String);

            // Resolves the company from the header location, so a line account is valid only if
            // that company's chart holds it.
            string strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { paramAcLocationID });

            // Check Doc Details AccNo available or not
            foreach (AcSupPurchaseOrderDSimple_Currency detRow in docDetails)
            {
                int detItemNo = detRow.ItemNo;

                string detailAccountNoItem = detRow.AccountNoItem;
                // Blank accounts are skipped; such lines get their account from the stock record
                // or company settings.
                if (string.IsNullOrWhiteSpace(detailAccountNoItem)) continue;
                object accountNoItemExist = DatabaseIsExist_DetailAccountNoItem(detailAccountNoItem, strAcCompanyID);

                if (accountNoItemExist == null)
                {
                    // The rule captures detailAccountNoItem and detItemNo of this line for its
                    // message.
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string error = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMsg = string.Format("Detail's AccountNoItem not exists. AccountNoItem ID: {0} ItemNo: {1}", detailAccountNoItem, detItemNo.ToString());
                        var failure = new ValidationFailure(error, errorMsg, detailAccountNoItem, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }
        }

        /// <summary>
        /// Returns 1 when the department exists in AcAccountDepartment, or null when ExecuteScalar
        /// finds no row; the lookup is not limited to one company.
        /// </summary>
        private Object DatabaseIsExist_AcAccountDepartmentID(string departmentID)
        {
            IDbCommand cmdExistAcAccountDepartmentID = Db.CreateCommand();
            cmdExistAcAccountDepartmentID.CommandText = "SELECT 1 As Record FROM AcAccountDepartment WHERE AcAccountDepartmentID = @AcAccountDepartmentID";
            cmdExistAcAccountDepartmentID.CommandType = CommandType.Text;

            IDbDataParameter paramAcAccountDepartmentID = Db.CreateParam("AcAccountDepartmentID", departmentID);
            cmdExistAcAccountDepartmentID.Parameters.Add(paramAcAccountDepartmentID);

            Object result = cmdExistAcAccountDepartmentID.ExecuteScalar();

            return result;
        }

        /// <summary>
        /// Returns 1 when the chart holds the account number for the given company, or null
        /// otherwise; both parameters must match.
        /// </summary>
        private Object DatabaseIsExist_DetailAccountNoItem(string AccountNoItem, string AcCompanyID)
        {
            IDbCommand cmdExistDetailAccountNoItem = Db.CreateCommand();
            cmdExistDetailAccountNoItem.CommandText = "SELECT 1 As Record FROM AcAccountChart WHERE AccountNo = @AccountNo AND AcCompanyID = @AcCompanyID";
            cmdExistDetailAccountNoItem.CommandType = CommandType.Text;

            IDbDataParameter paramAccountNo = Db.CreateParam("AccountNo", AccountNoItem);
            IDbDataParameter paramAcCompanyID = Db.CreateParam("AcCompanyID", AcCompanyID);
            cmdExistDetailAccountNoItem.Parameters.Add(paramAccountNo);
            cmdExistDetailAccountNoItem.Parameters.Add(paramAcCompanyID);

            Object result = cmdExistDetailAccountNoItem.ExecuteScalar();

            return result;
        }
    }
}
