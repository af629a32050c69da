/*
 * Handles three authenticated ServiceStack requests that create, cancel and re-create a customer
 * sales order carrying a currency rate. Create and re-create share one shape: a default validator
 * checks the request, and database lookups then register a failing rule on a second validator for
 * each missing or conflicting record. One Validate call reports all of those failures together,
 * after which the header and line entities are built from the request, company settings, customer
 * defaults and stock accounts, saved in a transaction and posted by a stored procedure. Re-create
 * first requires the order to exist unmatched and deletes it before saving the new rows. Cancel
 * checks that the order exists and is unmatched, voids it through two stored procedures and stamps
 * the editor, and every handler ends by reading the order back from the database for its response.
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
    /// Each handler below adds a permission on top of authentication: create needs the ADD
    /// permission, while cancel and re-create need UPDATE.
    /// </summary>
    [Authenticate]   //Check User Token
    public class CustomerSalesOrdersSimple_Currency_Service : Service
    {
        const int PageCount = 20;


        #region "Document function"
        /// <summary>
        /// Creates a new order in a fixed sequence: request validation, database existence checks,
        /// entity building, a transactional save, posting, and a read-back. Any failure is thrown
        /// as a validation exception. Nothing is written until every check has passed, but posting
        /// runs after the save has committed.
        /// </summary>
        [RequiredPermission("CustomerSalesOrder-Transaction.ADD")]
        public object Post(CreateCustomerSalesOrderSimple_Currency request)
        {
            // The header and lines are converted into flat working copies, which are used to build
            // the entities and sum the totals. The validators and the helper checks are still
            // given the original request object.
            var docHeader = request.CustomerSalesOrder.DocumentHeader.ConvertTo<AcCusSalesOrderMSimple_Currency>();
            var docDetails = request.CustomerSalesOrder.DocumentDetails.ConvertTo<List<AcCusSalesOrderDSimple_Currency>>();

            var record = new AcCusSalesOrderM();
            var recordDetails = new List<AcCusSalesOrderD>();

            //FluentValidation - Default
            var addValidator = new CustomerSalesOrderSimple_Currency_Add_Validator();
            ValidationResult results = new ValidationResult();
            // The add validator runs before any database query, so a badly formed request is
            // rejected without touching the database. ToException turns the failure list into the
            // exception that ServiceStack returns to the caller.
            results = addValidator.Validate(request.CustomerSalesOrder);
            if (!results.IsValid)
            {
                throw results.ToException();
            }

            #region "FluentValidation - Custom"
            // This validator collects rules as the checks run. Each rule below is registered only
            // after its database check has already failed, and its Custom body adds a failure
            // unconditionally, so registering a rule is what marks the error. The single Validate
            // call further down then reports every failed check at once instead of stopping at the
            // first.
            var validator = new CustomerSalesOrderSimple_Currency_Validator();

            //Document Header Validation
            IDbCommand dbCmd = Db.CreateCommand();
            // Create requires the order number to be unused. The query returns 1 for a match, and
            // ExecuteScalar gives null when no row comes back, so a non-null result means the
            // number is already taken.
            dbCmd.CommandText = "SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter AcCusSalesOrderMID = Db.CreateParam("AcCusSalesOrderMID", docHeader.AcCusSalesOrderMID, typeof(String));
            dbCmd.Parameters.Add(AcCusSalesOrderMID);
            if (dbCmd.ExecuteScalar() != null)
            {
                // The closure captures docHeader, so the message and the attempted value show the
                // submitted order number. BuildPropertyName appends IsExists to the current
                // property chain to name the failing field.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMessage = string.Format("Record already exists. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    ValidationFailure vf = new ValidationFailure(errorField, errorMessage, docHeader.AcCusSalesOrderMID, "RecordExists");
                    context.AddFailure(vf);
                });
            }
            // Each check creates a fresh command, so the parameter added for the previous query is
            // not carried into this one.
            dbCmd = Db.CreateCommand();
            // The location must exist because the company is derived from it once validation
            // passes, and through the company come the settings and the stock lookups.
            dbCmd.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter AcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(String));
            dbCmd.Parameters.Add(AcLocationID);
            if (dbCmd.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMessage = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    ValidationFailure vf = new ValidationFailure(errorField, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(vf);
                });
            }
            dbCmd = Db.CreateCommand();
            // The currency only has to exist; the rate used for local amounts comes from the
            // header, not from this table.
            dbCmd.CommandText = "SELECT 1 As Record FROM AcCurrency WHERE AcCurrencyID = @AcCurrencyID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter AcCurrencyID = Db.CreateParam("AcCurrencyID", docHeader.AcCurrencyID, typeof(String));
            dbCmd.Parameters.Add(AcCurrencyID);
            if (dbCmd.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMessage = string.Format("Currency not exists. Currency ID: {0}", docHeader.AcCurrencyID);
                    ValidationFailure vf = new ValidationFailure(errorField, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(vf);
                });
            }
            dbCmd = Db.CreateCommand();
            // The customer must exist because its payment term, and its salesman when the header
            // gives none, are read from its row later.
            dbCmd.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter AcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, typeof(String));
            dbCmd.Parameters.Add(AcCustomerID);
            if (dbCmd.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMessage = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    ValidationFailure vf = new ValidationFailure(errorField, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(vf);
                });
            }
            // Only a null salesman skips this check and later falls back to the customer's
            // salesman. An empty string is looked up like any other value and stored as given.
            if (docHeader.AcSalesmanID != null)
            {
                dbCmd = Db.CreateCommand();
                dbCmd.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                dbCmd.CommandType = CommandType.Text;
                IDbDataParameter AcSalesmanID = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID, typeof(String));
                dbCmd.Parameters.Add(AcSalesmanID);
                if (dbCmd.ExecuteScalar() == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMessage = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        ValidationFailure vf = new ValidationFailure(errorField, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(vf);
                    });
                }

            }
            //New Fields 03-Feb-2022
            if (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
            {

                // Department checks run only when the header names a department. Once it does,
                // every non-blank detail line department must exist.
                this.CheckDepartmentIDIsExist(request.CustomerSalesOrder, ref validator);
            }

            //New Fields 09-Feb-2022
            bool hasDetailAccountItemNo = false;
            // If any line supplies its own item account, every non-blank line account is checked
            // against the company's chart of accounts. This pass only finds out whether that check is
            // needed.
            foreach (var detRow in docDetails)
            {
                // Whitespace-only accounts count as blank. The loop stops at the first line that
                // carries a real account.
                if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    hasDetailAccountItemNo = true;
                    break;
                }
            }
            if (hasDetailAccountItemNo)
            {
                // The helper adds one failing rule for each line whose account is missing from the
                // chart of the company that owns the header location.
                this.CheckDetailAccountNoItemIsExist(request.CustomerSalesOrder, ref validator);
            }
            // Runs the validator's own rules together with every failure rule registered above. An
            // invalid result throws here, before the company settings are read or anything is
            // built.
            results = validator.Validate(request.CustomerSalesOrder);
            if (!results.IsValid)
            {
                throw results.ToException();
            }
            #endregion "FluentValidation - Custom"

            #region "Document Import"

            //Document Header Process
            IDbDataParameter paramAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);
            // With the location confirmed, its company ID selects the company settings and scopes
            // every stock lookup in the line loop.
            string AcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", paramAcLocationID);
            // This fixed user name is written to CreateBy and EditBy on the header and on every
            // line.
            string userID = "WEB API";

            List<AcCompanySystemSetting> compSetting = null;
            IDbDataParameter paramAcCompanyID = Db.CreateParam("AcCompanyID", AcCompanyID, dbType: DbType.String);
            // The settings row supplies the default trade, sales, return, tax, discount and GST
            // accounts, plus the default department and job. Only index 0 is read, so a company
            // with no settings row makes compSetting[0] throw before anything is saved.
            compSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", paramAcCompanyID);

            List<AcCustomer> cusSetting = null;
            IDbDataParameter paramAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, dbType: DbType.String);
            // The customer was confirmed to exist above, so cusSetting[0] is present; it provides
            // the payment term and the fallback salesman.
            cusSetting = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", paramAcCustomerID);

            //Default DepartmentID and JobID
            record.AcAccountDepartmentID = compSetting[0].AcAccountDepartmentID;
            // The department set here is the company default and is replaced below when the header
            // names its own department. The job always stays the company default.
            record.AcAccountJobID = compSetting[0].AcAccountJobID;

            record.AcCompanyID = AcCompanyID;
            record.AccountNoDiscount = compSetting[0].AccountNoSalesDiscount;
            record.AccountNoTax = compSetting[0].AccountNoSalesTax;
            record.AccountNoTrade = compSetting[0].AccountNoTradeDebtorControl;
            record.AcCountryID = ""; 
            record.AcCurrencyID = docHeader.AcCurrencyID;
            record.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
            record.AcCustomerID = docHeader.AcCustomerID;
            record.AcLocationID = docHeader.AcLocationID;
            // A null header salesman takes the customer's default salesman; any other value,
            // having passed the existence check, is used as sent.
            if (docHeader.AcSalesmanID==null)
            {
                record.AcSalesmanID = cusSetting[0].AcSalesmanID;
            }
            else
            {

                record.AcSalesmanID = docHeader.AcSalesmanID;
                
            }
            // The payment term is always taken from the customer record, never from the header.
            record.AcTermID = cusSetting[0].AcTermID;
            record.CreateBy = userID;
            record.CreateDate = DateTime.Now;
            record.CurrencyRate = docHeader.CurrencyRate;
            // Header totals are sums over the request lines as sent; line amounts are not
            // recomputed from price and quantity. With an empty line list each sum is zero.
            record.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            record.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            record.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            // Net equals the summed line prices because the document-level discount is fixed at
            // zero below.
            record.DocumentNetAmount = record.DocumentItemTotalPrice;
            record.DocumentCentBalance = docHeader.DocumentCentBalance;
            // The final amount adds the cent balance to the net amount. For lines totalling 100.00
            // and 50.50 with a cent balance of -0.01, net is 150.50 and final is 150.49.
            record.DocumentFinalAmount = record.DocumentNetAmount + record.DocumentCentBalance;
            // Only the date part is kept, so any time sent with the document date or delivery date
            // is dropped.
            record.DocumentDate = docHeader.DocumentDate.Date;
            record.DeliveryDate = docHeader.DeliveryDate.Date;
            record.DocumentDiscountAmount = 0;
            record.DocumentDiscountType = "";
            // GST, SLT and SVT are all switched off below, so every WithGST and WithoutGST pair
            // carries the same figure and the GST amounts stay zero. The same pattern repeats for
            // the local totals and on each line.
            record.DocumentItemDiscountAmountWithGST = record.DocumentItemDiscountTotal;
            record.DocumentItemDiscountAmountWithoutGST = record.DocumentItemDiscountTotal;
            record.DocumentItemGrossTotalWithGST = record.DocumentItemGrossTotal;
            record.DocumentItemGrossTotalWithoutGST = record.DocumentItemGrossTotal;
            record.DocumentItemGSTAmount = 0;
            record.DocumentItemLocalGSTAmount = 0;
            record.DocumentItemTotalPriceWithGST = record.DocumentItemTotalPrice;
            record.DocumentItemTotalPriceWithoutGST = record.DocumentItemTotalPrice;
            // Local-currency totals are also summed from the local amounts that each line
            // supplies; they are not converted here with the header rate. Only the cent balance
            // below is converted in code.
            record.DocumentLocalItemDiscountTotalWithGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            record.DocumentLocalItemDiscountTotalWithoutGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            record.DocumentLocalItemGrossTotal = docDetails.Sum(item => item.ItemLocalGrossTotal);
            record.DocumentLocalItemGrossTotalWithGST = record.DocumentLocalItemGrossTotal;
            record.DocumentLocalItemGrossTotalWithoutGST = record.DocumentLocalItemGrossTotal;
            record.DocumentLocalItemTotalPrice = docDetails.Sum(item => item.ItemLocalTotalPrice);
            record.DocumentLocalNetAmount = docDetails.Sum(item => item.ItemLocalTotalPrice);
            // The cent balance is converted with the header rate and rounded to two places, with
            // half-cent ties going away from zero. A cent balance of 0.03 at a rate of 4.25 gives
            // 0.1275, stored as 0.13. The local final amount is the summed local line prices plus
            // that value.
            record.DocumentLocalCentBalance = Math.Round(docHeader.DocumentCentBalance * docHeader.CurrencyRate, 2, MidpointRounding.AwayFromZero);
            record.DocumentLocalDiscountAmount = 0;
            record.DocumentLocalFinalAmount = record.DocumentLocalNetAmount + record.DocumentLocalCentBalance;
            record.DocumentNote = "";
            record.DocumentRemark = docHeader.DocumentRemark;
            record.DocumentYourReference = docHeader.DocumentYourReference;
            record.EditBy = userID;
            record.EditDate = DateTime.Now;
            record.ExportDeclarationNumber = "";
            record.ExtraRemark1 = docHeader.ExtraRemark1;
            record.ExtraRemark2 = docHeader.ExtraRemark2;
            record.ExtraRemark3 = docHeader.ExtraRemark3;
            record.ExtraRemark4 = docHeader.ExtraRemark4;
            record.IsCancel = "N";
            record.IsDepositTransaction = "N";
            record.IsEnableGST = "N";
            record.IsEnableSLT = "N";
            record.IsEnableSVT = "N";
            record.IsRoundCent = "Y";
            record.RefDocumentNo = docHeader.RefDocumentNo;
            record.ShipToAddress1 = docHeader.ShipToAddress1;
            record.ShipToAddress2 = docHeader.ShipToAddress2;
            record.ShipToAddress3 = docHeader.ShipToAddress3;
            record.ShipToAddress4 = docHeader.ShipToAddress4;
            record.ShipToAttention = docHeader.ShipToAttention;
            record.ShipToContact1 = docHeader.ShipToContact1;
            record.ShipToContact2 = docHeader.ShipToContact2;
            record.ShipToFax = docHeader.ShipToFax;
            record.ShipToPhone1 = docHeader.ShipToPhone1;
            record.ShipToPhone2 = docHeader.ShipToPhone2;
            record.ShipToRemark = docHeader.ShipToRemark;
            record.ShipToShipVia = docHeader.ShipToShipVia;
            record.SSTExemptionCertNumber = "";
            record.Stamp = 0;
            
            //New Fields 03-Feb-2022
            if (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
            {
                // A non-blank header department, already checked to exist, replaces the company
                // default on the header. Lines follow their own rule inside the loop.
                record.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
            }
            
            //Document Detail Process
            foreach (var detRow in docDetails)
            {
                // Stock and UOM parameters are created fresh for each line, but the company
                // parameter made for the settings query is reused by every stock lookup.
                IDbDataParameter paramAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                IDbDataParameter paramAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);
                List<Acvw_AcStockCompany> issDetail = null;

                // A line whose stock and UOM are both exactly empty skips the stock lookup.
                // Instead, a newly constructed stock row is put in the list so the account and
                // barcode reads below have a row at index 0. The test uses == "", so a null or
                // whitespace ID still goes to the query.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "") 
                {

                    var stockcompanyrow = new Acvw_AcStockCompany();
                    issDetail = new List<Acvw_AcStockCompany>(); 
                    issDetail.Add(stockcompanyrow);

                }
                else
                {
                    // The stock must exist for this company with this exact stock and UOM pair; a
                    // stock known only under another UOM or another company yields no row.
                    issDetail = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", paramAcCompanyID, paramAcStockID, paramAcStockUOMID);
                }

                // An unknown stock registers a failure here, and the Validate call just below
                // throws before issDetail[0] is read, so the empty list is never indexed.
                if (issDetail.Count == 0)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMessage = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        ValidationFailure vf = new ValidationFailure(errorField, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(vf);
                    });
                }

                results = new ValidationResult();
                // Validate reruns the whole validator on every line. Earlier rules already passed
                // on the same request, so the only new failure this call can find is this line's
                // stock.
                results = validator.Validate(request.CustomerSalesOrder);
                if (!results.IsValid)
                {
                    throw results.ToException();
                }

                var issDetailRow = new AcCusSalesOrderD();
                // Each line gets a fresh GUID as its own ID, while the header's order number links
                // it to the order.
                issDetailRow.AcCusSalesOrderDID = System.Guid.NewGuid().ToString();
                issDetailRow.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
                issDetailRow.ItemNo = detRow.ItemNo;
                issDetailRow.ItemDisplaySeq = detRow.ItemNo; // Same as ItemNo
                issDetailRow.AcCompanyID = AcCompanyID;
                issDetailRow.AcStockID = detRow.AcStockID;
                issDetailRow.AcStockUOMID = detRow.AcStockUOMID;
                issDetailRow.ItemUnitPrice = detRow.ItemUnitPrice;
                issDetailRow.ItemQuantity = detRow.ItemQuantity;
                issDetailRow.ItemGrossTotal = detRow.ItemGrossTotal;
                issDetailRow.ItemDiscountType = Convert.ToString(detRow.ItemDiscountAmount); 
                issDetailRow.ItemDiscountAmount = detRow.ItemDiscountAmount;
                issDetailRow.ItemTotalPrice = detRow.ItemTotalPrice;
                // Every line takes the header's currency rate. The line's local amounts are still
                // copied as sent, not derived from this rate.
                issDetailRow.ItemCurrencyRate = docHeader.CurrencyRate;
                issDetailRow.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                issDetailRow.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                issDetailRow.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                issDetailRow.ItemRemark1 = detRow.ItemRemark1;
                issDetailRow.ItemRemark2 = "";
                // Lines start unmatched: matching is inactive, with no match type, match document
                // or match item.
                issDetailRow.MatchIsActive = "N";
                issDetailRow.MatchType = "";
                issDetailRow.MatchDocumentNo = "";
                issDetailRow.MatchItemNo = 0;
                issDetailRow.CreateBy = userID;
                issDetailRow.CreateDate = DateTime.Now;
                issDetailRow.EditBy = userID;
                issDetailRow.EditDate = DateTime.Now;
                issDetailRow.Stamp = 0;
                issDetailRow.AcTaxID = "";
                issDetailRow.ItemIsGSTInclusive = "Y";
                issDetailRow.ItemIsCapitalGoods = "N";
                // With a zero GST percent and an empty tax ID, each line's with-GST and
                // without-GST prices, totals and discounts are the same request values.
                issDetailRow.ItemGSTPercent = 0;
                issDetailRow.ItemUnitPriceInput = detRow.ItemUnitPrice;
                issDetailRow.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                issDetailRow.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                issDetailRow.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                issDetailRow.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                issDetailRow.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                issDetailRow.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                issDetailRow.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                issDetailRow.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                issDetailRow.ItemGSTAmount = 0;
                issDetailRow.ItemLocalGSTAmount = 0;
                issDetailRow.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotal;
                issDetailRow.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotal;
                issDetailRow.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmount;
                issDetailRow.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmount;
                issDetailRow.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPrice;
                issDetailRow.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPrice;

                // The item account is chosen in three steps. First, a negative quantity uses the
                // return account, and any other quantity, zero included, uses the sales account.
                // Second, the stock's own account wins, with the company default filling in when
                // it is null or empty. Third, a non-blank account on the line itself overrides
                // both. For example, quantity -2 on a stock with no return account uses the
                // company return account unless the line names its own.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(issDetail[0].AccountNoSalesReturn))
                    {
                        issDetailRow.AccountNoItem = issDetail[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        issDetailRow.AccountNoItem = compSetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(issDetail[0].AccountNoSales))
                    {
                        issDetailRow.AccountNoItem = issDetail[0].AccountNoSales;
                    }
                    else
                    {
                        issDetailRow.AccountNoItem = compSetting[0].AccountNoSales;
                    }                    
                }
                //New Fields 09-Feb-2022
                if (hasDetailAccountItemNo && !string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    issDetailRow.AccountNoItem = detRow.AccountNoItem;
                }
                // The GST output account always comes from the company settings, even though GST
                // is disabled.
                issDetailRow.AccountNoGST = compSetting[0].AccountNoGSTOutputControl;
                // A line's department is the company default unless both the header and the line
                // name a department; a line department is ignored when the header's is blank. For
                // example, a blank header with line D1 gives the company default, while header D2
                // with line D1 gives D1.
                issDetailRow.AcAccountDepartmentID = compSetting[0].AcAccountDepartmentID;
               
                //New Fields 03-Feb-2022
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID) && !string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                {
                    issDetailRow.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                }

                // The job on every line is the company default and is never taken from the
                // request.
                issDetailRow.AcAccountJobID = compSetting[0].AcAccountJobID;
                issDetailRow.AcDocumentChannelID = "";
                issDetailRow.AcDocumentChannelStoreID = "";
                issDetailRow.AcDocumentChannelOrderID = "";
                issDetailRow.AcDocumentChannelOrderItemID = "";
                issDetailRow.AcTariffID = "";
                // The barcode comes from the stock lookup, or from the placeholder row for a blank
                // stock line.
                issDetailRow.StockBarcode = issDetail[0].StockBarcode;
                issDetailRow.ItemRemark3 = "";

                // Lines are only collected here; none are written until the loop has finished and
                // every line has been validated.
                recordDetails.Add(issDetailRow);
            }

            //Document Save to Database

            //Set CommandTimeout
            Db.SetCommandTimeout(600); //600s = 10 minutes

            // The header and all its lines are saved in one transaction, so either every row is
            // committed or a failure's rollback leaves none of them.
            using (var trans = Db.OpenTransaction())
            {

                try
                {
                    // OrmLite's Save inserts a row whose key is absent and updates one whose key
                    // exists; the order number was checked unused above, so here it inserts.
                    // references: false keeps Save from writing related references, so each line
                    // is saved by its own call below.
                    Db.Save<AcCusSalesOrderM>(record, references: false);

                    foreach (var d in recordDetails) 
                    {
                        Db.Save<AcCusSalesOrderD>(d, references: false);
                    }

                    trans.Commit();
                }
                catch (Exception ex)
                {
                    // After the rollback, a failure rule carrying the exception message is added.
                    // That rule always fails, so the Validate below throws and the caller receives
                    // the save error in the same shape as any validation error.
                    trans.Rollback();
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string errorField = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        // The message holds the fixed prefix with the order number, two line
                        // breaks, then the exception text. Order SO1 failing with "timeout" reads
                        // as the prefix with SO1, a blank line, and then timeout.
                        string errorMessage = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                        ValidationFailure vf = new ValidationFailure(errorField, errorMessage, docHeader.AcCusSalesOrderMID, "DocumentSaving");
                        context.AddFailure(vf);
                    });

                    //Fluent Validation Auto Trigger
                    results = validator.Validate(request.CustomerSalesOrder);
                    if (!results.IsValid)
                    {
                        throw results.ToException();
                    }
                }

            }

            //Document Post to Customer Sales Order
            string strPostingSteps = "";
            // Posting runs after the commit and outside any transaction. If it fails, the saved
            // header and lines remain in the database while the caller receives a posting failure.
            try
            {
                // strPostingSteps names the step in progress so the error message can say where it
                // failed; create has only this one step.
                strPostingSteps = "Posting Document";
                dbCmd = Db.CreateCommand();
                // The procedure runs as a text batch, with the order number bound as a parameter.
                dbCmd.CommandText = "EXEC dbo.pfPostCusSalesOrder @DocumentNumber";
                dbCmd.CommandType = CommandType.Text;
                dbCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID));
                dbCmd.ExecNonQuery();
            }
            catch (Exception ex)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string errorField = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string errorMessage = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure vf = new ValidationFailure(errorField, errorMessage, docHeader.AcCusSalesOrderMID, "DocumentPosting");
                    context.AddFailure(vf);
                });

                //Fluent Validation Auto Trigger
                results = validator.Validate(request.CustomerSalesOrder);
                // The added rule always fails, so this check throws with the posting step and the
                // exception text.
                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }

            #endregion "Document Import"

            #region "Document Response"

            // The response is read back from the database after posting, so it reflects what the
            // save and the posting procedure left in the rows rather than the request as sent.
            CustomerSalesOrderSimple_Currency docData = new CustomerSalesOrderSimple_Currency();
            docData.DocumentHeader = Db.Single<AcCusSalesOrderMSimple_Currency>(x => x.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID);
            // Select without a filter loads every line row of that type, and Where then filters
            // them in memory; the lines are returned ordered by item number.
            docData.DocumentDetails = Db.Select<AcCusSalesOrderDSimple_Currency>().Where(o => o.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID).OrderBy(p => p.ItemNo).ToList();

            return new CreateCustomerSalesOrderSimple_Currency_Response
            {
                CustomerSalesOrder = docData
            };

            #endregion "Document Response"
        }   
        #endregion "Document function"

        /// <summary>
        /// Cancels an existing order. It must exist and must not be matched; then two stored
        /// procedures void it, and the header and lines get a fresh editor and edit time. No
        /// explicit transaction wraps these steps.
        /// </summary>
        [RequiredPermission("CustomerSalesOrder-Transaction.UPDATE")]
        public object Post(CancelCustomerSalesOrderSimple_Currency request)
        {
            string strAcCusSalesOrderMID = request.AcCusSalesOrderMID;
            string userID = "WEB API";

            //FluentValidation - Custom
            ValidationResult results = new ValidationResult();
            // Cancel uses only the custom validator, so no request-shape check runs before the
            // database queries.
            var validator = new CustomerSalesOrderSimple_Currency_Validator();

            IDbCommand dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter AcCusSalesOrderMID = Db.CreateParam("AcCusSalesOrderMID", strAcCusSalesOrderMID, typeof(String));
            dbCmd.Parameters.Add(AcCusSalesOrderMID);
            // A missing order registers a failure here rather than throwing at once, so it is
            // reported together with the match check.
            if (dbCmd.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMessage = string.Format("Record not exists. SalesOrder Number: {0}", strAcCusSalesOrderMID);
                    ValidationFailure vf = new ValidationFailure(errorField, errorMessage, strAcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(vf);
                });
            }
            dbCmd = Db.CreateCommand();
            // An order whose match header for type Sales Order has a TotalMatchQuantity above zero
            // cannot be cancelled. A zero quantity does not block.
            dbCmd.CommandText = "SELECT 1 As Record FROM AcCusSalesOrderMatchH WHERE DocumentNo = @AcCusSalesOrderMID AND DocumentType = 'Sales Order' AND TotalMatchQuantity > 0";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter acCusSalesOrderMID = Db.CreateParam("AcCusSalesOrderMID", strAcCusSalesOrderMID, typeof(String));
            dbCmd.Parameters.Add(acCusSalesOrderMID);
            if (dbCmd.ExecuteScalar() != null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    string errorMessage = string.Format("Not allowed to cancel since record already been matched. SalesOrder Number: {0}", strAcCusSalesOrderMID);
                    ValidationFailure vf = new ValidationFailure(errorField, errorMessage, strAcCusSalesOrderMID, "RecordMatched");
                    context.AddFailure(vf);
                });
            }

            // The order is loaded before the checks are evaluated, so the response carries the
            // order as it was before voiding. For a missing order Db.Single returns null, and the
            // failure registered above still throws.
            CustomerSalesOrderSimple_Currency docData = new CustomerSalesOrderSimple_Currency();
            docData.DocumentHeader = Db.Single<AcCusSalesOrderMSimple_Currency>(x => x.AcCusSalesOrderMID == strAcCusSalesOrderMID);
            // Here the filter is passed to Select, so it runs in the database; the lines are
            // ordered by item number.
            docData.DocumentDetails = Db.Select<AcCusSalesOrderDSimple_Currency>(x => x.AcCusSalesOrderMID == strAcCusSalesOrderMID).OrderBy(p => p.ItemNo).ToList();

            // Both checks are reported together by this one Validate call, and any failure stops
            // the handler before the void procedures run.
            results = validator.Validate(docData);
            if (!results.IsValid)
            {
                throw results.ToException();
            }
            //Document Void to Customer Sales Order
            try
            {
                //Call pfAcDocumentMatchHVoidDocument
                dbCmd = Db.CreateCommand();
                // The match void procedure runs first, with the order number, the fixed type text
                // and the web user name. The WMS cancel procedure follows with the same number and
                // type.
                dbCmd.CommandText = "pfAcDocumentMatchHVoidDocument";
                dbCmd.CommandType = CommandType.StoredProcedure;
                IDbDataParameter DocumentNo = Db.CreateParam("DocumentNo", strAcCusSalesOrderMID);
                IDbDataParameter paramDocumentType = Db.CreateParam("DocumentType", "Sales Order");
                IDbDataParameter paramAcUserID = Db.CreateParam("AcUserID", userID);
                dbCmd.Parameters.Add(DocumentNo);
                dbCmd.Parameters.Add(paramDocumentType);
                dbCmd.Parameters.Add(paramAcUserID);
                dbCmd.ExecNonQuery();

                //Call pfAcWMSBCSCancelVoidDocument
                dbCmd = Db.CreateCommand();
                dbCmd.CommandText = "pfAcWMSBCSCancelVoidDocument";
                dbCmd.CommandType = CommandType.StoredProcedure;
                IDbDataParameter paramDocumentNoWMS = Db.CreateParam("DocumentNo", strAcCusSalesOrderMID);
                IDbDataParameter paramDocumentTypeWMS = Db.CreateParam("DocumentType", "Sales Order");
                dbCmd.Parameters.Add(paramDocumentNoWMS);
                dbCmd.Parameters.Add(paramDocumentTypeWMS);
                dbCmd.ExecNonQuery();

                //Call Update EditBy
                StringBuilder sbUpdateEditBy = new StringBuilder();
                // Both updates run in one batch that shares the two parameters. The edit time
                // comes from the database server clock through GETDATE, unlike the application
                // clock used when creating.
                sbUpdateEditBy.AppendLine("UPDATE AcCusSalesOrderM SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID");
                sbUpdateEditBy.AppendLine("UPDATE AcCusSalesOrderD SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID");

                dbCmd = Db.CreateCommand();
                dbCmd.CommandText = sbUpdateEditBy.ToString();
                dbCmd.CommandType = CommandType.Text;
                IDbDataParameter paramAcCusSalesOrderWBMID = Db.CreateParam("AcCusSalesOrderMID", strAcCusSalesOrderMID);
                IDbDataParameter paramEditBy = Db.CreateParam("EditBy", userID);
                dbCmd.Parameters.Add(paramAcCusSalesOrderWBMID);
                dbCmd.Parameters.Add(paramEditBy);
                dbCmd.ExecuteNonQuery();

            }
            catch (Exception ex)
            {
                // A failure in either void procedure or in the update is reported as a posting
                // failure. This handler does not undo steps that finished before the failure.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string errorField = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string errorMessage = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", strAcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure vf = new ValidationFailure(errorField, errorMessage, strAcCusSalesOrderMID, "DocumentPosting");
                    context.AddFailure(vf);                  
                });

                //Fluent Validation Auto Trigger
                results = validator.Validate(docData);
                // The added rule always fails, so this check throws with the original exception
                // message.
                if (!results.IsValid)
                {
                   throw results.ToException();
                }
            }

            // On success the response holds the order as it was loaded before the void procedures
            // ran.
            return new CancelCustomerSalesOrderSimple_Currency_Response
            {
                CustomerSalesOrder = docData
            };
        }
        #region "Document Function v2"
        /// <summary>
        /// Replaces an existing order with the submitted one under the same number. It requires the
        /// order to exist and be unmatched, validates and builds exactly as create does, deletes
        /// the old order, saves the new rows, posts them and removes the WMS export, then reads the
        /// order back. It answers with the create response type.
        /// </summary>
        [RequiredPermission("CustomerSalesOrder-Transaction.UPDATE")]
        public object Post(ReCreateCustomerSalesOrderSimple_Currency request)
        {
            var docHeader = request.CustomerSalesOrder.DocumentHeader.ConvertTo<AcCusSalesOrderMSimple_Currency>();
            var docDetails = request.CustomerSalesOrder.DocumentDetails.ConvertTo<List<AcCusSalesOrderDSimple_Currency>>();

            var record = new AcCusSalesOrderM();
            var recordDetails = new List<AcCusSalesOrderD>();

            //FluentValidation - Default
            var addValidator = new CustomerSalesOrderSimple_Currency_Add_Validator();
            ValidationResult results = new ValidationResult();
            results = addValidator.Validate(request.CustomerSalesOrder);
            if (!results.IsValid)
            {
                throw results.ToException();
            }

            #region "FluentValidation - Custom"
            var validator = new CustomerSalesOrderSimple_Currency_Validator();

            //Document Header Validation
            IDbCommand dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter paramAcCusSalesOrderMID = Db.CreateParam("AcCusSalesOrderMID", docHeader.AcCusSalesOrderMID, typeof(String));
            dbCmd.Parameters.Add(paramAcCusSalesOrderMID);
            // This is the reverse of the create check: here the order number must already exist.
            if (dbCmd.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMessage = string.Format("Record not exists. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    ValidationFailure vf = new ValidationFailure(errorField, errorMessage, docHeader.AcCusSalesOrderMID, "RecordExists");
                    context.AddFailure(vf);
                });
            }
            dbCmd = Db.CreateCommand();
            // Any match row of type Sales Order for this number with a positive TotalMatchQuantity
            // blocks the re-create; TOP 1 stops at the first such row.
            dbCmd.CommandText = "SELECT TOP 1 DocumentNo FROM AcCusSalesOrderMatchH WHERE TotalMatchQuantity > 0 AND DocumentType = @DocumentType AND DocumentNo = @DocumentNo";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter paramDocumentNo = Db.CreateParam("DocumentNo", docHeader.AcCusSalesOrderMID, typeof(String));
            IDbDataParameter paramDocumentType = Db.CreateParam("DocumentType", "Sales Order", typeof(String));
            dbCmd.Parameters.Add(paramDocumentNo);
            dbCmd.Parameters.Add(paramDocumentType);
            if (dbCmd.ExecuteScalar() != null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    string errorMessage = string.Format("Record being matched. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    ValidationFailure vf = new ValidationFailure(errorField, errorMessage, docHeader.AcCusSalesOrderMID, "RecordMatched");
                    context.AddFailure(vf);
                });
            }
            dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter paramAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(String));
            dbCmd.Parameters.Add(paramAcLocationID);
            if (dbCmd.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMessage = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    ValidationFailure vf = new ValidationFailure(errorField, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(vf);
                });
            }
            dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcCurrency WHERE AcCurrencyID = @AcCurrencyID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter paramAcCurrencyID = Db.CreateParam("AcCurrencyID", docHeader.AcCurrencyID, typeof(String));
            dbCmd.Parameters.Add(paramAcCurrencyID);
            if (dbCmd.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMessage = string.Format("Currency not exists. Currency ID: {0}", docHeader.AcCurrencyID);
                    ValidationFailure vf = new ValidationFailure(errorField, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(vf);
                });
            }
            dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter paramAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, typeof(String));
            dbCmd.Parameters.Add(paramAcCustomerID);
            if (dbCmd.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMessage = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    ValidationFailure vf = new ValidationFailure(errorField, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(vf);
                });
            }
            // As on create, only a null salesman skips the check and falls back to the customer's
            // salesman.
            if (docHeader.AcSalesmanID != null)
            {
                dbCmd = Db.CreateCommand();
                dbCmd.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                dbCmd.CommandType = CommandType.Text;
                IDbDataParameter paramAcSalesmanID = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID, typeof(String));
                dbCmd.Parameters.Add(paramAcSalesmanID);
                if (dbCmd.ExecuteScalar() == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMessage = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        ValidationFailure vf = new ValidationFailure(errorField, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(vf);
                    });
                }
            }
            //New Fields 03-Feb-2022
            if (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
            {
                // Department rules are added only when the header names a department, as on
                // create.
                this.CheckDepartmentIDIsExist(request.CustomerSalesOrder, ref validator);
            }

            //New Fields 09-Feb-2022
            bool hasDetailAccountItemNo = false;
            // Finds whether any line carries its own item account; the flag is reused when the
            // lines are built.
            foreach (var detRow in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    hasDetailAccountItemNo = true;
                    break;
                }
            }
            if (hasDetailAccountItemNo)
            {
                this.CheckDetailAccountNoItemIsExist(request.CustomerSalesOrder, ref validator);
            }
            // This check throws before the old order is touched, so a failed validation leaves the
            // existing order unchanged.
            results = validator.Validate(request.CustomerSalesOrder);
            if (!results.IsValid)
            {
                throw results.ToException();
            }
            #endregion "FluentValidation - Custom"

            #region "Document Import"

            //Document Header Process
            IDbDataParameter paramAcLocationID2 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);
            // From here the header and lines are built as on create, with the same company
            // settings, customer defaults, totals, cent rounding, account choice and department
            // rules.
            string AcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", paramAcLocationID2);
            string userID = "WEB API";

            List<AcCompanySystemSetting> compSetting = null;
            IDbDataParameter paramAcCompanyID = Db.CreateParam("AcCompanyID", AcCompanyID, dbType: DbType.String);
            compSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", paramAcCompanyID);

            List<AcCustomer> cusSetting = null;
            IDbDataParameter paramAcCustomerID2 = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, dbType: DbType.String);
            cusSetting = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", paramAcCustomerID2);

            //Default DepartmentID and JobID
            record.AcAccountDepartmentID = compSetting[0].AcAccountDepartmentID;
            record.AcAccountJobID = compSetting[0].AcAccountJobID;

            record.AcCompanyID = AcCompanyID;
            record.AccountNoDiscount = compSetting[0].AccountNoSalesDiscount;
            record.AccountNoTax = compSetting[0].AccountNoSalesTax;
            record.AccountNoTrade = compSetting[0].AccountNoTradeDebtorControl;
            record.AcCountryID = "";
            record.AcCurrencyID = docHeader.AcCurrencyID;
            record.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
            record.AcCustomerID = docHeader.AcCustomerID;
            record.AcLocationID = docHeader.AcLocationID;
            if (docHeader.AcSalesmanID == null)
            {
                record.AcSalesmanID = cusSetting[0].AcSalesmanID;
            }
            else
            {
                record.AcSalesmanID = docHeader.AcSalesmanID;
            }
            record.AcTermID = cusSetting[0].AcTermID;
            record.CreateBy = userID;
            record.CreateDate = DateTime.Now;
            record.CurrencyRate = docHeader.CurrencyRate;
            record.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            record.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            record.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            record.DocumentNetAmount = record.DocumentItemTotalPrice;
            record.DocumentCentBalance = docHeader.DocumentCentBalance;
            record.DocumentFinalAmount = record.DocumentNetAmount + record.DocumentCentBalance;
            record.DocumentDate = docHeader.DocumentDate.Date;
            record.DeliveryDate = docHeader.DeliveryDate.Date;
            record.DocumentDiscountAmount = 0;
            record.DocumentDiscountType = "";
            record.DocumentItemDiscountAmountWithGST = record.DocumentItemDiscountTotal;
            record.DocumentItemDiscountAmountWithoutGST = record.DocumentItemDiscountTotal;
            record.DocumentItemGrossTotalWithGST = record.DocumentItemGrossTotal;
            record.DocumentItemGrossTotalWithoutGST = record.DocumentItemGrossTotal;
            record.DocumentItemGSTAmount = 0;
            record.DocumentItemLocalGSTAmount = 0;
            record.DocumentItemTotalPriceWithGST = record.DocumentItemTotalPrice;
            record.DocumentItemTotalPriceWithoutGST = record.DocumentItemTotalPrice;
            record.DocumentLocalItemDiscountTotalWithGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            record.DocumentLocalItemDiscountTotalWithoutGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            record.DocumentLocalItemGrossTotal = docDetails.Sum(item => item.ItemLocalGrossTotal);
            record.DocumentLocalItemGrossTotalWithGST = docDetails.Sum(item => item.ItemLocalGrossTotal);
            record.DocumentLocalItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemLocalGrossTotal);
            record.DocumentLocalItemTotalPrice = docDetails.Sum(item => item.ItemLocalTotalPrice);
            record.DocumentLocalNetAmount = docDetails.Sum(item => item.ItemLocalTotalPrice);
            record.DocumentLocalCentBalance = Math.Round(docHeader.DocumentCentBalance * docHeader.CurrencyRate, 2, MidpointRounding.AwayFromZero);
            record.DocumentLocalDiscountAmount = 0;
            record.DocumentLocalFinalAmount = record.DocumentLocalNetAmount + record.DocumentLocalCentBalance;
            record.DocumentNote = "";
            record.DocumentRemark = docHeader.DocumentRemark;
            record.DocumentYourReference = docHeader.DocumentYourReference;
            record.EditBy = userID;
            record.EditDate = DateTime.Now;
            record.ExportDeclarationNumber = "";
            record.ExtraRemark1 = docHeader.ExtraRemark1;
            record.ExtraRemark2 = docHeader.ExtraRemark2;
            record.ExtraRemark3 = docHeader.ExtraRemark3;
            record.ExtraRemark4 = docHeader.ExtraRemark4;
            record.IsCancel = "N";
            record.IsDepositTransaction = "N";
            record.IsEnableGST = "N";
            record.IsEnableSLT = "N";
            record.IsEnableSVT = "N";
            record.IsRoundCent = "Y";
            record.RefDocumentNo = docHeader.RefDocumentNo;
            record.ShipToAddress1 = docHeader.ShipToAddress1;
            record.ShipToAddress2 = docHeader.ShipToAddress2;
            record.ShipToAddress3 = docHeader.ShipToAddress3;
            record.ShipToAddress4 = docHeader.ShipToAddress4;
            record.ShipToAttention = docHeader.ShipToAttention;
            record.ShipToContact1 = docHeader.ShipToContact1;
            record.ShipToContact2 = docHeader.ShipToContact2;
            record.ShipToFax = docHeader.ShipToFax;
            record.ShipToPhone1 = docHeader.ShipToPhone1;
            record.ShipToPhone2 = docHeader.ShipToPhone2;
            record.ShipToRemark = docHeader.ShipToRemark;
            record.ShipToShipVia = docHeader.ShipToShipVia;
            record.SSTExemptionCertNumber = "";
            record.Stamp = 0;

            //New Fields 03-Feb-2022
            if (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
            {
                record.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
            }
            //Document Detail Process
            foreach (var detRow in docDetails)
            {
                IDbDataParameter paramAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                IDbDataParameter paramAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);
                List<Acvw_AcStockCompany> issDetail = null;

                // A line with both stock and UOM exactly empty gets a placeholder row, so index 0
                // exists for the account and barcode reads.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "") 
                {
                    Acvw_AcStockCompany stockcompanyrow = new Acvw_AcStockCompany();
                    issDetail = new List<Acvw_AcStockCompany>();
                    issDetail.Add(stockcompanyrow);

                }
                else
                {
                    issDetail = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", paramAcCompanyID, paramAcStockID, paramAcStockUOMID);
                }

                // As on create, an unknown stock registers a failure, and the Validate that
                // follows throws before issDetail[0] is read.
                if (issDetail.Count == 0)
                {

                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMessage = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        ValidationFailure vf = new ValidationFailure(errorField, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(vf);
                    });
                }

                results = new ValidationResult();
                results = validator.Validate(request.CustomerSalesOrder);
                if (!results.IsValid)
                {
                    throw results.ToException();
                }

                var issDetailRow = new AcCusSalesOrderD();
                // New GUIDs are generated here, so the re-created lines do not keep the IDs of the
                // deleted ones.
                issDetailRow.AcCusSalesOrderDID = System.Guid.NewGuid().ToString();
                issDetailRow.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
                issDetailRow.ItemNo = detRow.ItemNo;
                issDetailRow.ItemDisplaySeq = detRow.ItemNo; // Same as ItemNo
                issDetailRow.AcCompanyID = AcCompanyID;
                issDetailRow.AcStockID = detRow.AcStockID;
                issDetailRow.AcStockUOMID = detRow.AcStockUOMID;
                issDetailRow.ItemUnitPrice = detRow.ItemUnitPrice;
                issDetailRow.ItemQuantity = detRow.ItemQuantity;
                issDetailRow.ItemGrossTotal = detRow.ItemGrossTotal;
                issDetailRow.ItemDiscountType = Convert.ToString(detRow.ItemDiscountAmount);
                issDetailRow.ItemDiscountAmount = detRow.ItemDiscountAmount;
                issDetailRow.ItemTotalPrice = detRow.ItemTotalPrice;
                issDetailRow.ItemCurrencyRate = docHeader.CurrencyRate;
                issDetailRow.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                issDetailRow.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                issDetailRow.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                issDetailRow.ItemRemark1 = detRow.ItemRemark1;
                issDetailRow.ItemRemark2 = "";
                issDetailRow.MatchIsActive = "N";
                issDetailRow.MatchType = "";
                issDetailRow.MatchDocumentNo = "";
                issDetailRow.MatchItemNo = 0;
                issDetailRow.CreateBy = userID;
                issDetailRow.CreateDate = DateTime.Now;
                issDetailRow.EditBy = userID;
                issDetailRow.EditDate = DateTime.Now;
                issDetailRow.Stamp = 0;
                issDetailRow.AcTaxID = "";
                issDetailRow.ItemIsGSTInclusive = "Y";
                issDetailRow.ItemIsCapitalGoods = "N";
                issDetailRow.ItemGSTPercent = 0;
                issDetailRow.ItemUnitPriceInput = detRow.ItemUnitPrice;
                issDetailRow.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                issDetailRow.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                issDetailRow.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                issDetailRow.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                issDetailRow.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                issDetailRow.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                issDetailRow.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                issDetailRow.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                issDetailRow.ItemGSTAmount = 0;
                issDetailRow.ItemLocalGSTAmount = 0;
                issDetailRow.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotal;
                issDetailRow.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotal;
                issDetailRow.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmount;
                issDetailRow.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmount;
                issDetailRow.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPrice;
                issDetailRow.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPrice;

                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(issDetail[0].AccountNoSalesReturn))
                    {
                        issDetailRow.AccountNoItem = issDetail[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        issDetailRow.AccountNoItem = compSetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(issDetail[0].AccountNoSales))
                    {
                        issDetailRow.AccountNoItem = issDetail[0].AccountNoSales;
                    }
                    else
                    {
                        issDetailRow.AccountNoItem = compSetting[0].AccountNoSales;
                    }
                }
                //New Fields 09-Feb-2022
                if (hasDetailAccountItemNo && !string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    issDetailRow.AccountNoItem = detRow.AccountNoItem;
                }
                issDetailRow.AccountNoGST = compSetting[0].AccountNoGSTOutputControl;
                issDetailRow.AcAccountDepartmentID = compSetting[0].AcAccountDepartmentID;

                //New Fields 03-Feb-2022
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID) && !string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                {
                    issDetailRow.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                }

                issDetailRow.AcAccountJobID = compSetting[0].AcAccountJobID;
                issDetailRow.AcDocumentChannelID = "";
                issDetailRow.AcDocumentChannelStoreID = "";
                issDetailRow.AcDocumentChannelOrderID = "";
                issDetailRow.AcDocumentChannelOrderItemID = "";
                issDetailRow.AcTariffID = "";
                issDetailRow.StockBarcode = issDetail[0].StockBarcode;
                issDetailRow.ItemRemark3 = "";

                recordDetails.Add(issDetailRow);
            }

            //Document Delete in Database
            var trans = Db.OpenTransaction();
            // A transaction has been opened on the connection before the delete batch; it is
            // committed only after the new rows are saved further down.
            try
            {
                StringBuilder sbDocumentDelete = new StringBuilder();
                // The batch runs the un-posting procedure while the old rows still exist. It then
                // deletes the file rows and line rows for the order before the header row, all
                // inside its own BEGIN TRAN and COMMIT TRAN.
                sbDocumentDelete.AppendLine("BEGIN TRAN");
                sbDocumentDelete.AppendLine("EXEC dbo.pfPostCusSalesOrderDelete @DocumentNumber ");
                sbDocumentDelete.AppendLine("DELETE AcCusSalesOrderFile WHERE AcCusSalesOrderMID = @DocumentNumber ");
                sbDocumentDelete.AppendLine("DELETE AcCusSalesOrderD WHERE AcCusSalesOrderMID = @DocumentNumber ");
                sbDocumentDelete.AppendLine("DELETE AcCusSalesOrderM WHERE AcCusSalesOrderMID = @DocumentNumber ");
                sbDocumentDelete.AppendLine("COMMIT TRAN");

                dbCmd = Db.CreateCommand();
                dbCmd.CommandText = sbDocumentDelete.ToString();
                dbCmd.CommandType = CommandType.Text;

                // One parameter serves every statement in the batch.
                IDbDataParameter paramDocumentNumber = Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID);
                dbCmd.Parameters.Add(paramDocumentNumber);
                dbCmd.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // On a failed delete, the transaction is rolled back and a failure rule is added.
                // That rule always fails, so the Validate below throws and the save never runs.
                trans.Rollback();
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string errorField = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string errorMessage = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure vf = new ValidationFailure(errorField, errorMessage, docHeader.AcCusSalesOrderMID, "DocumentPosting");
                    context.AddFailure(vf);
                });

                //Fluent Validation Auto Trigger
                results = validator.Validate(request.CustomerSalesOrder);
                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }

            //Document Save to Database
            Db.SetCommandTimeout(600); //600s = 10 minutes

            // This is the transaction of the delete above, so a failed save restores the old
            // order.
            using (trans)
            {

                try
                {
                    // The old rows were deleted above, so Save inserts the header again under the
                    // same order number.
                    Db.Save<AcCusSalesOrderM>(record, references: false);

                    foreach (var d in recordDetails) 
                    {
                        Db.Save<AcCusSalesOrderD>(d, references: false);
                    }

                    // This commit ends the transaction that was opened before the delete.
                    trans.Commit();
                }
                catch (Exception ex)
                {
                    // The save failure is rolled back and reported the same way as on create, with
                    // the exception text in the message.
                    trans.Rollback();
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string errorField = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        string errorMessage = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                        ValidationFailure vf = new ValidationFailure(errorField, errorMessage, docHeader.AcCusSalesOrderMID, "DocumentSaving");
                        context.AddFailure(vf);
                    });

                    //Fluent Validation Auto Trigger
                    results = validator.Validate(request.CustomerSalesOrder);
                    if (!results.IsValid)
                    {
                        throw results.ToException();
                    }
                }

            }

            //Document Post to Customer Sales Order
            string strPostingSteps = "";
            try
            {
                // Posting has two steps here. strPostingSteps is set before each one, so the
                // message names the step that threw.
                strPostingSteps = "Posting Document";
                dbCmd = Db.CreateCommand();
                dbCmd.CommandText = "EXEC dbo.pfPostCusSalesOrder @DocumentNumber";
                dbCmd.CommandType = CommandType.Text;
                dbCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID));
                dbCmd.ExecNonQuery();

                // The order's WMS export is removed by type and number only after posting
                // succeeds, because a posting failure jumps straight to the catch.
                strPostingSteps = "Posting WMS Export";
                dbCmd = Db.CreateCommand();
                dbCmd.CommandText = "EXEC dbo.pfAcWMSBCSExportRemove @DocumentType, @DocumentNo";
                dbCmd.CommandType = CommandType.Text;
                dbCmd.Parameters.Add(Db.CreateParam("DocumentType", "Sales Order"));
                dbCmd.Parameters.Add(Db.CreateParam("DocumentNo", docHeader.AcCusSalesOrderMID));
                dbCmd.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // A failure in either step is reported after the new rows were committed, and
                // neither step is undone here.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string errorField = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string errorMessage = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure vf = new ValidationFailure(errorField, errorMessage, docHeader.AcCusSalesOrderMID, "DocumentPosting");
                    context.AddFailure(vf);
                });

                //Fluent Validation Auto Trigger
                results = validator.Validate(request.CustomerSalesOrder);
                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }

            #endregion "Document Import"

            #region "Document Response"

            CustomerSalesOrderSimple_Currency docData = new CustomerSalesOrderSimple_Currency();
            // The order is read back as on create, with the line filter applied in memory after an
            // unfiltered Select.
            docData.DocumentHeader = Db.Single<AcCusSalesOrderMSimple_Currency>(x => x.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID);
            docData.DocumentDetails = Db.Select<AcCusSalesOrderDSimple_Currency>().Where(o => o.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID).OrderBy(p => p.ItemNo).ToList();

            // Re-create answers with the create response type, carrying the order as read back.
            return new CreateCustomerSalesOrderSimple_Currency_Response
            {
                CustomerSalesOrder = docData
            };

            #endregion "Document Response"
        }
        #endregion "Document Function v2"

        #region "Helpers"
        /// <summary>
        /// Adds department existence rules to the validator passed in. The header department is
        /// checked when it is not blank, and so is every non-blank detail line department.
        /// </summary>
        private void CheckDepartmentIDIsExist(CustomerSalesOrderSimple_Currency salesOrderSimple, ref CustomerSalesOrderSimple_Currency_Validator validator)
        {
            // The header and lines are read from the original request object, not from the
            // converted copies the handlers build.
            var docHeader = salesOrderSimple.DocumentHeader;
            var docDetails = salesOrderSimple.DocumentDetails;

            string AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
            // Both handlers call this helper only when the header department is non-blank, so from
            // them this test always passes.
            if (!string.IsNullOrWhiteSpace(AcAccountDepartmentID))
            {
                // A null scalar means no department row has that ID.
                if (this.DatabaseIsExist_AcAccountDepartmentID(AcAccountDepartmentID) == null)
                {
                    validator.RuleFor(request => request).Custom((r, context) =>
                    {
                        string errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMessage = string.Format("AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0}", docHeader.AcAccountDepartmentID);
                        ValidationFailure vf = new ValidationFailure(errorField, errorMessage, docHeader.AcAccountDepartmentID, "RecordNotExists");
                        context.AddFailure(vf);
                    });
                }
            }

            // Lines are checked whatever the header check found, so one call can register several
            // failures, one for each unknown department.
            foreach (var detRow in docDetails)
            {
                // Copying ItemNo and the department into locals gives each rule's closure this
                // line's own values for its message.
                int ItemNo = detRow.ItemNo;
                string AcAccountDepartmentIDItem = detRow.AcAccountDepartmentID;

                // A blank line department takes the company default, so it is not looked up.
                if (!string.IsNullOrWhiteSpace(AcAccountDepartmentIDItem) && this.DatabaseIsExist_AcAccountDepartmentID(AcAccountDepartmentIDItem) == null)
                {
                    validator.RuleFor(request => request).Custom((r, context) =>
                    {
                        string errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMessage = string.Format("Detail's AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0} ItemNo: {1}", AcAccountDepartmentIDItem, ItemNo.ToString());
                        ValidationFailure vf = new ValidationFailure(errorField, errorMessage, AcAccountDepartmentIDItem, "RecordNotExists");
                        context.AddFailure(vf);
                    });
                }
            }
        }
        /// <summary>
        /// Adds account existence rules for every detail line with an account. The account must
        /// exist in the chart of the company derived from the header location.
        /// </summary>
        private void CheckDetailAccountNoItemIsExist(CustomerSalesOrderSimple_Currency salesOrderSimple, ref CustomerSalesOrderSimple_Currency_Validator validator)
        {
            // The lines are read from the original request object.
            var docDetails = salesOrderSimple.DocumentDetails;

            //Get AcCompanyID
            IDbDataParameter paramAcLocationID = Db.CreateParam("AcLocationID", salesOrderSimple.DocumentHeader.AcLocationID, dbType: DbType.String);
            // The company is derived from the header location in the same way the handlers derive
            // it, because the account query below is scoped by company.
            string AcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", paramAcLocationID);

            foreach (var detRow in docDetails)
            {
                int ItemNo = detRow.ItemNo;
                string detailAccountNoItem = detRow.AccountNoItem;
                string acCompanyID = AcCompanyID;

                // Blank accounts are skipped. Each non-blank account missing from the company's
                // chart adds one failure that names the account and the item number.
                if (!string.IsNullOrWhiteSpace(detailAccountNoItem) && this.DatabaseIsExist_DetailAccountNoItem(detailAccountNoItem, acCompanyID) == null)
                {
                    validator.RuleFor(request => request).Custom((r, context) =>
                    {
                        string errorField = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMessage = string.Format("Detail's AccountNoItem not exists. AccountNoItem ID: {0} ItemNo: {1}", detailAccountNoItem, ItemNo.ToString());
                        ValidationFailure vf = new ValidationFailure(errorField, errorMessage, detailAccountNoItem, "RecordNotExists");
                        context.AddFailure(vf);
                    });
                }
            }
        }
        /// <summary>
        /// Returns the ExecuteScalar result, which is 1 when a department with this ID exists and
        /// null when none does; callers compare it with null.
        /// </summary>
        private object DatabaseIsExist_AcAccountDepartmentID(string deparmentID)
        {
            IDbCommand dbCmdDepartmentID = Db.CreateCommand();
            dbCmdDepartmentID.CommandText = "SELECT 1 As Record FROM AcAccountDepartment WHERE AcAccountDepartmentID = @AcAccountDepartmentID";
            dbCmdDepartmentID.CommandType = CommandType.Text;
            IDbDataParameter paramAcAccountDepartmentID = Db.CreateParam("AcAccountDepartmentID", deparmentID, typeof(String));
            dbCmdDepartmentID.Parameters.Add(paramAcAccountDepartmentID);
            return dbCmdDepartmentID.ExecuteScalar();
        }
        /// <summary>
        /// Returns 1 when the account number exists in the chart of the given company, and null
        /// otherwise.
        /// </summary>
        private object DatabaseIsExist_DetailAccountNoItem(string AccountNoItem, string AcCompanyID)
        {
            IDbCommand dbCmdDetailAccountNoItem = Db.CreateCommand();
            dbCmdDetailAccountNoItem.CommandText = "SELECT 1 As Record FROM AcAccountChart WHERE AccountNo = @AccountNo AND AcCompanyID = @AcCompanyID";
            dbCmdDetailAccountNoItem.CommandType = CommandType.Text;
            IDbDataParameter paramAccountNo = Db.CreateParam("AccountNo", AccountNoItem, typeof(String));
            IDbDataParameter paramAccountAcCompanyID = Db.CreateParam("AcCompanyID", AcCompanyID, typeof(String));
            dbCmdDetailAccountNoItem.Parameters.Add(paramAccountNo);
            dbCmdDetailAccountNoItem.Parameters.Add(paramAccountAcCompanyID);
            return dbCmdDetailAccountNoItem.ExecuteScalar();
        }
        #endregion "Helpers"

    }
}
