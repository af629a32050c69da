/*
 * Creates, replaces, cancels and deletes customer sales orders through ServiceStack. Each
 * operation first checks the database for the records the request refers to. Every failed check
 * adds a custom rule to a shared validator, and validating that validator throws with all of the
 * collected failures together. Create and replace then build one header row and one row per
 * detail. Their defaults come from the location's company settings, the customer row and the stock
 * view, and the rows are saved in a transaction. Stored procedures then post, void or clear export
 * data. Two private helpers add department and line-account checks to whichever validator the
 * caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using SelreVik.ServiceModel;
using System.Data;
using System.Text;
using ServiceStack.FluentValidation;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel.Types;
using ServiceStack.FluentValidation.Results;
using System.Data.SqlClient;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack rejects unauthenticated callers before any operation here runs. Each public
    /// operation also carries a RequiredPermission attribute naming the permission string it needs.
    /// </summary>
    [Authenticate]
    public class CustomerSalesOrdersSimpleService : Service
    {
        //
        // -- Sales Order Details --------------------------------------------------------
        // Description              : Sales Order
        // Type                     : New/Edit/Update/Delete/Cancel/Get
        //

        private const int PageCount = 20;

        #region Create new Customer Sales Order

        /// <summary>
        /// The create path runs in five steps: validate the request shape, check foreign
        /// references, build the header and line entities, save them in a transaction, and post the
        /// document after the commit. It returns the order as re-read from the database.
        /// </summary>
        [RequiredPermission("CustomerSalesOrder-Transaction.ADD")]
        public object Post(CreateCustomerSalesOrderSimple request)
        {
            // --- Parsing ---
            AcCusSalesOrderMSimple docHeader               = request.CustomerSalesOrder.DocumentHeader.ConvertTo<AcCusSalesOrderMSimple>();
            // ConvertTo maps the request's DTOs onto the simple entity types by matching property
            // names. Later lookups and totals read these converted copies rather than the request.
            List<AcCusSalesOrderDSimple> detailItems       = request.CustomerSalesOrder.DocumentDetails.ConvertTo<List<AcCusSalesOrderDSimple>>();

            // These start empty and are filled field by field further down. Nothing is written to
            // the database until both are complete.
            AcCusSalesOrderM headerModels               = new AcCusSalesOrderM();
            List<AcCusSalesOrderD> detailModels         = new List<AcCusSalesOrderD>();

            // --- Validation for Presence of AcCusSalesOrderMID ---
            CustomerSalesOrderSimple_Add_Validator validator = new CustomerSalesOrderSimple_Add_Validator();

            ValidationResult result = new ValidationResult();
            // The add validator runs before any database query. A malformed request therefore
            // fails without touching the database.
            result = validator.Validate(request.CustomerSalesOrder);
            if (!result.IsValid)
                throw result.ToException();

            // This validator collects database-dependent failures. A check below adds a Custom
            // rule only when it fails, and every rule is evaluated together at the later Validate
            // call. For example, an unknown location and an unknown customer are reported in the
            // same response.
            CustomerSalesOrderSimpleValidator fullvalidator = new CustomerSalesOrderSimpleValidator();

            // --- Validation for Database existance of AcCusSalesOrderMID ---
            IDbCommand existsCMD = Db.CreateCommand();
            // The query returns the value 1 when a matching row exists and no row otherwise.
            // ExecuteScalar yields null for an empty result, which is what the null tests below
            // rely on.
            existsCMD.CommandText = @"SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
            existsCMD.CommandType = CommandType.Text;
            existsCMD.Parameters.Add(Db.CreateParam("AcCusSalesOrderMID", docHeader.AcCusSalesOrderMID, typeof(string)));
            object exists = existsCMD.ExecuteScalar();

            // For a create, finding the number is the failure, because a new order's
            // AcCusSalesOrderMID must not already be in AcCusSalesOrderM.
            if (exists != null)
            {
                // The lambda passed to Custom does not run here. It runs only inside Validate and
                // reads docHeader through the closure. Registering it is how a failed check is
                // recorded.
                fullvalidator.RuleFor(r => r).Custom((r, context) =>
                {
                    // The failure is filed under IsExists joined to the rule's property chain. The
                    // message embeds the duplicate number, and the document number is passed as
                    // the attempted value.
                    string PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string ErrorMsg = string.Format("Record already exists. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    ValidationFailure Failure = new ValidationFailure(PropertyName, ErrorMsg, docHeader.AcCusSalesOrderMID, "RecordExists");
                    context.AddFailure(Failure);
                });
            }

            // --- Validation for Database existance of AcLocationID ---
            IDbCommand locationExistsCMD = Db.CreateCommand();
            locationExistsCMD.CommandText = @"SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            locationExistsCMD.CommandType = CommandType.Text;
            locationExistsCMD.Parameters.Add(Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string)));
            object locationexists = locationExistsCMD.ExecuteScalar();

            // The location must exist. The company is later derived from this location, so a
            // missing location would leave paraCompanyID without a value.
            if (locationexists == null)
            {
                fullvalidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string ErrorMsg = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    ValidationFailure Failure = new ValidationFailure(PropertyName, ErrorMsg, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(Failure);
                });
            }

            // --- Validation for Database existance of AcCustomerID ---
            IDbCommand customerExistsCMD = Db.CreateCommand();
            customerExistsCMD.CommandText = @"SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            customerExistsCMD.CommandType = CommandType.Text;
            customerExistsCMD.Parameters.Add(Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, typeof(string)));
            object customerExists = customerExistsCMD.ExecuteScalar();

            // Once this check passes, the customer query further down is guaranteed a row, so
            // objCustomer[0] can be read safely.
            if (customerExists == null)
            {
                fullvalidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string ErrorMsg = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    ValidationFailure Failure = new ValidationFailure(PropertyName, ErrorMsg, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(Failure);
                });
            }

            // --- Validation for Database existance of AcSalesmanID ---
            bool IsEnterSalesman = false;
            // Only null counts as "not entered". An empty string still sets IsEnterSalesman and is
            // looked up like any other ID. With AcSalesmanID = "", the request fails unless a
            // salesman with an empty ID exists.
            if (docHeader.AcSalesmanID != null)
            {
                IsEnterSalesman = true;

                IDbCommand salesmanExistsCMD = Db.CreateCommand();
                salesmanExistsCMD.CommandText = @"SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                salesmanExistsCMD.CommandType = CommandType.Text;
                salesmanExistsCMD.Parameters.Add(Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID, typeof(string)));
                object salesmanExists = salesmanExistsCMD.ExecuteScalar();

                if (salesmanExists == null)
                {
                    fullvalidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string ErrorMsg = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        ValidationFailure Failure = new ValidationFailure(PropertyName, ErrorMsg, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(Failure);
                    });
                }
            }

            // --- Validation for Department ID existance in Header and Details ---
            var headerDepartmentID = docHeader.AcAccountDepartmentID;
            // A blank or whitespace header department skips all department checks. Those checks
            // also cover the lines, so line departments are validated only when the header names
            // one.
            var checkheaderDepartmentID = !string.IsNullOrWhiteSpace(headerDepartmentID);
            if (checkheaderDepartmentID)
            {
                CheckDepartmentIDIsExist(request.CustomerSalesOrder, ref fullvalidator);
            }

            // --- Validation for Detail AccountNoItem existance in Details ---
            var CheckDetailAccountNoItem = false;
            // The loop stops at the first line with a non-blank AccountNoItem. The resulting flag
            // gates both the account validation and the later per-line account override.
            foreach (AcCusSalesOrderDSimple det in detailItems)
            {
                if (!string.IsNullOrWhiteSpace(det.AccountNoItem))
                {
                    CheckDetailAccountNoItem = true;
                    break;
                }
            }

            if (CheckDetailAccountNoItem)
            {
                // The helper adds one failure for each line whose account is not in AcAccountChart
                // for the location's company.
                CheckDetailAccountNoItemIsExist(request.CustomerSalesOrder, ref fullvalidator);
            }

            // --- Validate Foreign Record Exist Or Not ---
            result = fullvalidator.Validate(request.CustomerSalesOrder);
            // This is the gate for all foreign-reference checks. After it passes, the code reads
            // [0] from the customer lookup without testing the count.
            if (!result.IsValid)
                throw result.ToException();

            // --- Insert Records ---
            #region Parsing

            // --- Get AcCompanyID ---
            var acLocationIDPara    = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
            // The company comes from the validated location, not from the request. This value keys
            // the settings query, every stock lookup and every line's AcCompanyID.
            var paraCompanyID       = Db.Scalar<string>(@"SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { acLocationIDPara });
            // The creator and editor stamped on both header and lines come from this fixed string,
            // not from the session user.
            var strCreatedBy        = "WEB API";

            // --- Get AccountNo ---
            List<AcCompanySystemSetting> objCompanySystemSetting = null;
            var acCompanyIDPara    = Db.CreateParam("AcCompanyID", paraCompanyID, null, DbType.String);
            // The company's settings row supplies the default trade, sales, return, tax, discount
            // and GST accounts, department and job. It is read as [0] without a count check, so a
            // company with no settings row makes the header build throw. If several rows come
            // back, the first is used.
            objCompanySystemSetting = Db.SqlList<AcCompanySystemSetting>(@"SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { acCompanyIDPara });
            
            // --- Get UnitPrice, TermID, SalesmanID, CurrencyID from Customer ---
            List<AcCustomer> objCustomer = null;
            var AcCustomerIDPara = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, null, DbType.String);
            // The customer row supplies term, currency and the fallback salesman. Its existence
            // was validated above.
            objCustomer = Db.SqlList<AcCustomer>(@"SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new[] { AcCustomerIDPara });            

            // --- Assign Header ---
            headerModels.AcAccountDepartmentID              = objCompanySystemSetting[0].AcAccountDepartmentID;
            headerModels.AcAccountJobID                     = objCompanySystemSetting[0].AcAccountJobID;
            headerModels.AcCompanyID                        = paraCompanyID;
            headerModels.AccountNoDiscount                  = objCompanySystemSetting[0].AccountNoSalesDiscount;
            headerModels.AccountNoTax                       = objCompanySystemSetting[0].AccountNoSalesTax;
            headerModels.AccountNoTrade                     = objCompanySystemSetting[0].AccountNoTradeDebtorControl;
            headerModels.AcCountryID                        = "";
            // The currency comes from the customer and the rate is fixed at 1. That is why every
            // "Local" amount below equals its document amount.
            headerModels.AcCurrencyID                       = objCustomer[0].AcCurrencyID;
            headerModels.AcCusSalesOrderMID                 = docHeader.AcCusSalesOrderMID;
            headerModels.AcCustomerID                       = docHeader.AcCustomerID;
            headerModels.AcLocationID                       = docHeader.AcLocationID;
            // The salesman is the request's value when it was non-null, and validated above;
            // otherwise it is the customer's default salesman.
            if (IsEnterSalesman)
            {
                headerModels.AcSalesmanID                   = docHeader.AcSalesmanID;
            } else
            {
                headerModels.AcSalesmanID                   = objCustomer[0].AcSalesmanID;
            }
            headerModels.AcTermID                           = objCustomer[0].AcTermID;
            headerModels.CreateBy                           = strCreatedBy;
            headerModels.CreateDate                         = DateTime.Now;
            headerModels.CurrencyRate                       = decimal.One;
            // The header totals are sums over the request lines, and each is 0 when there are no
            // lines. For example, lines with gross 100 and 60 and discounts 0 and 10 give a gross
            // total of 160 and a discount total of 10.
            headerModels.DocumentItemGrossTotal             = detailItems.Sum(item => item.ItemGrossTotal);
            headerModels.DocumentItemDiscountTotal          = detailItems.Sum(item => item.ItemDiscountAmount);
            headerModels.DocumentItemTotalPrice             = detailItems.Sum(item => item.ItemTotalPrice);
            // No document-level discount is applied, so net equals the summed line total price.
            // The final amount adds the cent balance: a total price of 150.00 with a cent balance
            // of 0.02 gives a final amount of 150.02.
            headerModels.DocumentNetAmount                  = headerModels.DocumentItemTotalPrice;
            headerModels.DocumentCentBalance                = docHeader.DocumentCentBalance;
            headerModels.DocumentFinalAmount                = headerModels.DocumentNetAmount + headerModels.DocumentCentBalance;
            // .Date drops the time of day, so both dates are stored at midnight.
            headerModels.DocumentDate                       = docHeader.DocumentDate.Date;
            headerModels.DeliveryDate                       = docHeader.DeliveryDate.Date;
            // Document discounts are zeroed and the discount type is left blank. The only
            // discounts recorded are the per-line amounts summed above.
            headerModels.DocumentDiscountAmount             = decimal.Zero;
            headerModels.DocumentDiscountType               = "";
            // Because IsEnableGST is "N" and the GST amounts are zero, each with-GST and
            // without-GST pair receives the same total.
            headerModels.DocumentItemDiscountAmountWithGST  = headerModels.DocumentItemDiscountTotal;
            headerModels.DocumentItemDiscountAmountWithoutGST = headerModels.DocumentItemDiscountTotal;
            headerModels.DocumentItemGrossTotalWithGST      = headerModels.DocumentItemGrossTotal;
            headerModels.DocumentItemGrossTotalWithoutGST   = headerModels.DocumentItemGrossTotal;
            headerModels.DocumentItemGSTAmount              = decimal.Zero;
            headerModels.DocumentItemLocalGSTAmount         = decimal.Zero;
            headerModels.DocumentItemTotalPriceWithGST      = headerModels.DocumentItemTotalPrice;
            headerModels.DocumentItemTotalPriceWithoutGST   = headerModels.DocumentItemTotalPrice;
            // The local amounts mirror the document amounts because CurrencyRate is 1. The local
            // final amount takes the computed final amount, including the cent balance.
            headerModels.DocumentLocalCentBalance           = docHeader.DocumentCentBalance;
            headerModels.DocumentLocalDiscountAmount        = decimal.Zero;
            headerModels.DocumentLocalFinalAmount           = headerModels.DocumentFinalAmount;
            headerModels.DocumentLocalItemDiscountTotalWithGST = headerModels.DocumentItemDiscountTotal;
            headerModels.DocumentLocalItemDiscountTotalWithoutGST = headerModels.DocumentItemDiscountTotal;
            headerModels.DocumentLocalItemGrossTotal        = headerModels.DocumentItemGrossTotal;
            headerModels.DocumentLocalItemGrossTotalWithGST = headerModels.DocumentItemGrossTotal;
            headerModels.DocumentLocalItemGrossTotalWithoutGST = headerModels.DocumentItemGrossTotal;
            headerModels.DocumentLocalItemTotalPrice        = headerModels.DocumentItemTotalPrice;
            headerModels.DocumentLocalNetAmount             = headerModels.DocumentNetAmount;
            headerModels.DocumentNote                       = "";
            headerModels.DocumentRemark                     = docHeader.DocumentRemark;
            headerModels.DocumentYourReference              = docHeader.DocumentYourReference;
            headerModels.EditBy                             = strCreatedBy;
            headerModels.EditDate                           = DateTime.Now;
            headerModels.ExportDeclarationNumber            = "";
            headerModels.ExtraRemark1                       = docHeader.ExtraRemark1;
            headerModels.ExtraRemark2                       = docHeader.ExtraRemark2;
            headerModels.ExtraRemark3                       = docHeader.ExtraRemark3;
            headerModels.ExtraRemark4                       = docHeader.ExtraRemark4;
            // These fixed flags mark the order as not cancelled, not a deposit, without GST, SLT
            // or SVT, and with cent rounding on.
            headerModels.IsCancel                           = "N";
            headerModels.IsDepositTransaction               = "N";
            headerModels.IsEnableGST                        = "N";
            headerModels.IsEnableSLT                        = "N";
            headerModels.IsEnableSVT                        = "N";
            headerModels.IsRoundCent                        = "Y";
            headerModels.RefDocumentNo                      = docHeader.RefDocumentNo;
            headerModels.ShipToAddress1                     = docHeader.ShipToAddress1;
            headerModels.ShipToAddress2                     = docHeader.ShipToAddress2;
            headerModels.ShipToAddress3                     = docHeader.ShipToAddress3;
            headerModels.ShipToAddress4                     = docHeader.ShipToAddress4;
            headerModels.ShipToAttention                    = docHeader.ShipToAttention;
            headerModels.ShipToContact1                     = docHeader.ShipToContact1;
            headerModels.ShipToContact2                     = docHeader.ShipToContact2;
            headerModels.ShipToFax                          = docHeader.ShipToFax;
            headerModels.ShipToPhone1                       = docHeader.ShipToPhone1;
            headerModels.ShipToPhone2                       = docHeader.ShipToPhone2;
            headerModels.ShipToRemark                       = docHeader.ShipToRemark;
            headerModels.ShipToShipVia                      = docHeader.ShipToShipVia;
            headerModels.SSTExemptionCertNumber             = "";
            headerModels.Stamp                              = 0;
            // The request's header department overrides the company default. Both conditions test
            // the same header value, so the override applies exactly when the header department is
            // non-blank, and that department was validated earlier.
            if (checkheaderDepartmentID && !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
            {
                headerModels.AcAccountDepartmentID          = docHeader.AcAccountDepartmentID;
            }

            // --- Detail -----------------------------------------------------
            fullvalidator = new CustomerSalesOrderSimpleValidator();
            foreach (var detRow in detailItems)
            {
                // --- Validation for Database existance of Stock ID & UOM ID ---
                List<Acvw_AcStockCompany> aCStockCompany = new List<Acvw_AcStockCompany>();
                // When both IDs are exactly empty strings, the line gets a blank placeholder row
                // instead of a stock lookup, so it never fails the stock check. Its null accounts
                // and barcode make the line use the company's accounts and store no barcode. Null
                // IDs do not match "" and take the lookup branch.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany stockCompany = new Acvw_AcStockCompany();
                    aCStockCompany.Add(stockCompany);
                }
                else
                {
                    var acStockIDPara = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                    var acStockUOMIDPara = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);
                    // The stock must exist for this company with exactly this unit of measure. The
                    // row also supplies the line's barcode and its preferred sales and
                    // sales-return accounts.
                    aCStockCompany = Db.SqlList<Acvw_AcStockCompany>(@"SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { acCompanyIDPara, acStockIDPara, acStockUOMIDPara });
                }

                // An empty list means no stock row exists for this company, stock and unit of
                // measure. A rule is added naming both IDs.
                if (aCStockCompany.Count == 0)
                {
                    fullvalidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string ErrorMsg = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        ValidationFailure Failure = new ValidationFailure(PropertyName, ErrorMsg, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(Failure);
                    });
                }

                // Validation runs on every pass, so the first line with a missing stock throws
                // immediately and later lines are never examined. Earlier lines had already
                // passed, so their rules add nothing.
                result = fullvalidator.Validate(request.CustomerSalesOrder);
                if (!result.IsValid)
                    throw result.ToException();

                AcCusSalesOrderD detailModel = new AcCusSalesOrderD();
                // Each line gets a new GUID string as its key. The shared AcCusSalesOrderMID ties
                // the line to the header.
                detailModel.AcCusSalesOrderDID              = Guid.NewGuid().ToString();
                detailModel.AcCusSalesOrderMID              = docHeader.AcCusSalesOrderMID;
                detailModel.ItemNo                          = detRow.ItemNo;
                // The display sequence is the request's ItemNo converted to decimal, so lines are
                // shown in item-number order.
                detailModel.ItemDisplaySeq                  = (decimal)detRow.ItemNo;
                detailModel.AcCompanyID                     = paraCompanyID;
                detailModel.AcStockID                       = detRow.AcStockID;
                detailModel.AcStockUOMID                    = detRow.AcStockUOMID;
                detailModel.ItemUnitPrice                   = detRow.ItemUnitPrice;
                detailModel.ItemQuantity                    = detRow.ItemQuantity;
                detailModel.ItemGrossTotal                  = detRow.ItemGrossTotal;
                // The discount type field receives the discount amount formatted as text, not a
                // type code.
                detailModel.ItemDiscountType                = (detRow.ItemDiscountAmount).ToString();
                detailModel.ItemDiscountAmount              = detRow.ItemDiscountAmount;
                detailModel.ItemTotalPrice                  = detRow.ItemTotalPrice;
                // With the rate fixed at 1, the local gross, discount and total equal the
                // request's values.
                detailModel.ItemCurrencyRate                = decimal.One;
                detailModel.ItemLocalGrossTotal             = detRow.ItemGrossTotal;
                detailModel.ItemLocalDiscountAmount         = detRow.ItemDiscountAmount;
                detailModel.ItemLocalTotalPrice             = detRow.ItemTotalPrice;
                detailModel.ItemRemark1                     = detRow.ItemRemark1;
                detailModel.ItemRemark2                     = "";
                detailModel.MatchIsActive                   = "N";
                detailModel.MatchType                       = "";
                detailModel.MatchDocumentNo                 = "";
                detailModel.MatchItemNo                     = 0;
                detailModel.CreateBy                        = strCreatedBy;
                detailModel.CreateDate                      = DateTime.Now;
                detailModel.EditBy                          = strCreatedBy;
                detailModel.EditDate                        = DateTime.Now;
                detailModel.Stamp                           = 0;
                // A stored procedure returns the stock's tax data. FirstOrDefault gives null when
                // it returns no row, which is the case the else branch handles.
                StockTaxInfo stockTaxInfo = Db.SqlList<StockTaxInfo>("EXEC dbo.pfapi70120GetStockTaxInfo @AcCompanyID, @AcStockID, @AcStockUOMID", new { AcCompanyID = paraCompanyID, AcStockID = detRow.AcStockID, AcStockUOMID = detRow.AcStockUOMID }).FirstOrDefault();
                if (stockTaxInfo != null)
                {
                    if (!string.IsNullOrWhiteSpace(stockTaxInfo.AcTaxID)) detailModel.AcTaxID = stockTaxInfo.AcTaxID;
                    // ItemIsGSTInclusive defaults to "Y" both when no tax row exists and when the
                    // row's flag is blank. Tax ID, GST percent and tariff are set only when the
                    // row provides them; otherwise they keep the model's defaults.
                    if (!string.IsNullOrWhiteSpace(stockTaxInfo.StockIsGSTInclusive)) detailModel.ItemIsGSTInclusive = stockTaxInfo.StockIsGSTInclusive; else detailModel.ItemIsGSTInclusive = "Y";
                    detailModel.ItemIsCapitalGoods          = "N";
                    if (stockTaxInfo.TaxPercent.HasValue) detailModel.ItemGSTPercent = stockTaxInfo.TaxPercent.Value;
                    if (!string.IsNullOrWhiteSpace(stockTaxInfo.AcTariffID)) detailModel.AcTariffID = stockTaxInfo.AcTariffID;
                }
                else
                {
                    detailModel.ItemIsGSTInclusive                      = "Y";
                    detailModel.ItemIsCapitalGoods                      = "N";
                }
                // All the with-GST and without-GST price, gross, discount and total pairs copy the
                // request values unchanged, and the GST amounts are zero.
                detailModel.ItemUnitPriceInput                          = detRow.ItemUnitPrice;
                detailModel.ItemUnitPriceWithGST                        = detRow.ItemUnitPrice;
                detailModel.ItemUnitPriceWithoutGST                     = detRow.ItemUnitPrice;
                detailModel.ItemGrossTotalWithGST                       = detRow.ItemGrossTotal;
                detailModel.ItemGrossTotalWithoutGST                    = detRow.ItemGrossTotal;
                detailModel.ItemDiscountAmountWithGST                   = detRow.ItemDiscountAmount;
                detailModel.ItemDiscountAmountWithoutGST                = detRow.ItemDiscountAmount;
                detailModel.ItemTotalPriceWithGST                       = detRow.ItemTotalPrice;
                detailModel.ItemTotalPriceWithoutGST                    = detRow.ItemTotalPrice;
                detailModel.ItemGSTAmount                               = decimal.Zero;
                detailModel.ItemLocalGSTAmount                          = decimal.Zero;
                detailModel.ItemLocalGrossTotalWithGST                  = detRow.ItemGrossTotal;
                detailModel.ItemLocalGrossTotalWithoutGST               = detRow.ItemGrossTotal;
                detailModel.ItemLocalDiscountAmountWithGST              = detRow.ItemDiscountAmount;
                detailModel.ItemLocalDiscountAmountWithoutGST           = detRow.ItemDiscountAmount;
                detailModel.ItemLocalTotalPriceWithGST                  = detRow.ItemTotalPrice;
                detailModel.ItemLocalTotalPriceWithoutGST               = detRow.ItemTotalPrice;
                // A negative quantity marks a return line and selects the return account; zero or
                // positive selects the sales account. In each case the stock's own account is
                // preferred, and the company setting is used when the stock's account is empty.
                // For example, quantity -2 with a blank stock return account takes the company's
                // AccountNoSalesReturn.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(aCStockCompany[0].AccountNoSalesReturn))
                    {
                        detailModel.AccountNoItem = aCStockCompany[0].AccountNoSalesReturn;
                    } else
                    {
                        detailModel.AccountNoItem = objCompanySystemSetting[0].AccountNoSalesReturn;
                    }
                } else
                {
                    if (!string.IsNullOrEmpty(aCStockCompany[0].AccountNoSales))
                    {
                        detailModel.AccountNoItem = aCStockCompany[0].AccountNoSales;
                    } else
                    {
                        detailModel.AccountNoItem = objCompanySystemSetting[0].AccountNoSales;
                    }
                }

                // An explicit line account from the request wins over the account chosen above.
                // The flag is true only if some line has a non-blank account, and each such
                // account was validated against AcAccountChart.
                if (CheckDetailAccountNoItem && !string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    detailModel.AccountNoItem                   = detRow.AccountNoItem;
                }

                // The GST account and job always come from company settings. The department starts
                // from the company default.
                detailModel.AccountNoGST                        = objCompanySystemSetting[0].AccountNoGSTOutputControl;
                detailModel.AcAccountDepartmentID               = objCompanySystemSetting[0].AcAccountDepartmentID;

                // A line's own department is used only when the header also supplied one. With a
                // blank header department and a line department of "D1", the line keeps the
                // company default.
                if (checkheaderDepartmentID && !string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                {
                    detailModel.AcAccountDepartmentID           = detRow.AcAccountDepartmentID;
                }

                detailModel.AcAccountJobID                      = objCompanySystemSetting[0].AcAccountJobID;
                detailModel.AcDocumentChannelID                 = "";
                detailModel.AcDocumentChannelStoreID            = "";
                detailModel.AcDocumentChannelOrderID            = "";
                detailModel.AcDocumentChannelOrderItemID        = "";
                // The barcode comes from the stock row and is null for placeholder lines.
                detailModel.StockBarcode                        = aCStockCompany[0].StockBarcode;
                detailModel.ItemRemark3                         = detRow.ItemRemark3;

                detailModels.Add(detailModel);
            }
            #endregion Parsing

            #region Insert Semua Table
            // The timeout is raised to 600 seconds for the commands that follow, covering the save
            // and the posting call.
            Db.SetCommandTimeout(600);
            // The header and all lines are saved in one transaction. A failure on any line rolls
            // back the header too, so no partial order is left.
            using (IDbTransaction dbTrans = Db.OpenTransaction())
            {
                // OrmLite's Save inserts each row, or updates it if its primary key already
                // exists. The header is saved before the lines that carry its number.
                try
                {
                    // --- Saving ---
                    Db.Save(headerModels);

                    foreach (var detRow in detailModels)
                    {
                        Db.Save(detRow);
                    }

                    // The commit happens before posting. From here on the saved rows persist even
                    // if posting fails.
                    dbTrans.Commit();
                }
                catch (Exception ex)
                {

                    // The rollback happens first; the exception is then turned into a
                    // DocumentSaving validation failure carrying the database error text.
                    dbTrans.Rollback();

                    // The validator at this point holds only stock rules that already passed, so
                    // this new rule is the only failure reported. Its message puts the number, a
                    // blank line and ex.Message on separate lines.
                    fullvalidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        string ErrorMsg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                        ValidationFailure Failure = new ValidationFailure(PropertyName, ErrorMsg, docHeader.AcCusSalesOrderMID, "DocumentSaving");
                        context.AddFailure(Failure);
                    });

                    result = fullvalidator.Validate(request.CustomerSalesOrder);
                    if (!result.IsValid)
                        throw result.ToException();
                }
            }
            #endregion

            #region Post Sales Order
            // The stage label is inserted into the error message so the caller can tell which
            // posting step failed.
            string strPostingSteps = "";
            // Continue verifying for inventory transaction, resolved using Try
            try
            {
                strPostingSteps = "Posting Document";

                IDbCommand postCMD = Db.CreateCommand();
                // Posting calls the stored procedure with the document number after the commit,
                // outside the transaction. If it throws, a DocumentPosting failure is returned
                // while the saved header and lines remain.
                postCMD.CommandText = "EXEC dbo.pfPostCusSalesOrder @DocumentNumber";
                postCMD.CommandType = CommandType.Text;
                postCMD.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID));
                postCMD.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // This follows the same pattern as the save failure. The new rule is the only
                // failing one, and the message includes the stage label and the procedure's error
                // text.
                fullvalidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string ErrorMsg = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure Failure = new ValidationFailure(PropertyName, ErrorMsg, docHeader.AcCusSalesOrderMID, "DocumentPosting");
                    context.AddFailure(Failure);
                });

                result = fullvalidator.Validate(request.CustomerSalesOrder);
                if (!result.IsValid)
                    throw result.ToException();
            }
            #endregion Post Sales Order

            // --- Return All Value ---
            CustomerSalesOrderSimple salesOrderSimple = new CustomerSalesOrderSimple();
            // The response is re-read from the database, so it shows the stored values after
            // posting rather than the request's values.
            salesOrderSimple.DocumentHeader = Db.Single<AcCusSalesOrderMSimple>(x => (x.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID));
            // Select without a predicate fetches the detail rows. The LINQ Where and OrderBy then
            // filter to this document and sort by ItemNo in memory.
            salesOrderSimple.DocumentDetails = Db.Select<AcCusSalesOrderDSimple>().Where(o => o.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID).OrderBy(p => p.ItemNo).ToList();

            CreateCustomerSalesOrderSimpleResponse salesOrderSimpleResponse = new CreateCustomerSalesOrderSimpleResponse
            {
                CustomerSalesOrder = salesOrderSimple
            };
            // Only the re-read order is returned. Validation, save and posting failures have all
            // left the method as exceptions before this point.
            return salesOrderSimpleResponse;
        }
        #endregion

        #region Cancel Customer Sales Order

        /// <summary>
        /// The cancel operation checks that the order exists and is not matched, then voids its
        /// matching, cancels its export entry and stamps the editor. It returns the order as it was
        /// loaded before these steps.
        /// </summary>
        [RequiredPermission("CustomerSalesOrder-Transaction.UPDATE")]
        public object Post(CancelCustomerSalesOrderSimple request)
        {
            // --- Get Information ---

            string strAcCusSalesOrderMID = request.AcCusSalesOrderMID;
            // The same fixed editor string is sent to the void procedure as the user and written
            // to EditBy.
            string strEditBy = "WEB API";

            // ALl Below for Validator use only
            ValidationResult result = new ValidationResult();

            // The request carries only a document number, so the validator is later run against
            // the order loaded from the database.
            CustomerSalesOrderSimpleValidator fullvalidator = new CustomerSalesOrderSimpleValidator();

            // --- Validation for Database existance of AcCusSalesOrderMID ---
            IDbCommand existsCMD = Db.CreateCommand();
            existsCMD.CommandText = @"SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
            existsCMD.CommandType = CommandType.Text;
            existsCMD.Parameters.Add(Db.CreateParam("AcCusSalesOrderMID", strAcCusSalesOrderMID, typeof(string)));
            object exists = existsCMD.ExecuteScalar();

            // For a cancel, the order must already exist. A missing number adds a RecordNotExists
            // failure.
            if (exists == null)
            {
                fullvalidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string ErrorMsg = string.Format("Record not exists. SalesOrder Number: {0}", strAcCusSalesOrderMID);
                    ValidationFailure Failure = new ValidationFailure(PropertyName, ErrorMsg, strAcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(Failure);
                });
            }

            // --- Validation for Database existance of AcCusSalesOrderMID (Already Match Validation) ---            
            IDbCommand matchExistsCMD = Db.CreateCommand();
            // Only a match row with TotalMatchQuantity greater than zero blocks a cancel. Match
            // rows with zero quantity do not count.
            matchExistsCMD.CommandText = @"SELECT 1 As Record FROM AcCusSalesOrderMatchH WHERE DocumentNo = @AcCusSalesOrderMID AND DocumentType = 'Sales Order' AND TotalMatchQuantity > 0";
            matchExistsCMD.CommandType = CommandType.Text;
            matchExistsCMD.Parameters.Add(Db.CreateParam("AcCusSalesOrderMID", strAcCusSalesOrderMID, typeof(string)));
            object matchExists = matchExistsCMD.ExecuteScalar();

            if (matchExists != null)
            {
                fullvalidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    string ErrorMsg = string.Format("Not allowed to cancel since record already been matched. SalesOrder Number: {0}", strAcCusSalesOrderMID);
                    ValidationFailure Failure = new ValidationFailure(PropertyName, ErrorMsg, strAcCusSalesOrderMID, "RecordMatched");
                    context.AddFailure(Failure);
                });
            }

            // --- Validation completed ---

            // --- Start Cancel SO ---
            CustomerSalesOrderSimple salesOrderSimple = new CustomerSalesOrderSimple();
            // The order is loaded before the validation result is checked. The same object serves
            // as the validation target and as the response, so the response reflects the state
            // before the cancel steps ran.
            salesOrderSimple.DocumentHeader  = Db.Single<AcCusSalesOrderMSimple>(x => x.AcCusSalesOrderMID == strAcCusSalesOrderMID);
            salesOrderSimple.DocumentDetails = Db.Select<AcCusSalesOrderDSimple>(x => x.AcCusSalesOrderMID == strAcCusSalesOrderMID).OrderBy(p => p.ItemNo).ToList();

            // Validate Existence of Document
            result = fullvalidator.Validate(salesOrderSimple);
            // Both failures are reported together. A missing order and a matched order would each
            // add a rule.
            if (!result.IsValid)
                throw result.ToException();

            // Start Void
            try
            {
                // [1] Remove/Restore Match
                using (IDbCommand cmdApp = Db.CreateCommand())
                {
                    // The three steps run in this order as separate commands. No transaction is
                    // opened in this method, so an exception in a later step leaves the earlier
                    // steps' effects in place and jumps to the catch.
                    cmdApp.CommandText = "pfAcDocumentMatchHVoidDocument";
                    cmdApp.CommandType = CommandType.StoredProcedure;
                    IDbDataParameter paraDocumentNo = Db.CreateParam("DocumentNo", strAcCusSalesOrderMID);
                    IDbDataParameter paraDocumentType = Db.CreateParam("DocumentType", "Sales Order");
                    IDbDataParameter paraEditBy = Db.CreateParam("AcUserID", strEditBy);
                    cmdApp.Parameters.Add(paraDocumentNo);
                    cmdApp.Parameters.Add(paraDocumentType);
                    cmdApp.Parameters.Add(paraEditBy);
                    // The match void procedure receives the document number, the document type
                    // "Sales Order" and the editing user.
                    cmdApp.ExecNonQuery();
                }

                // [2] Cancel document in WMS Export
                using (IDbCommand cmd = Db.CreateCommand())
                {
                    // The export cancel procedure is called with the same number and document
                    // type.
                    cmd.CommandText = "pfAcWMSBCSCancelVoidDocument";
                    cmd.CommandType = CommandType.StoredProcedure;
                    IDbDataParameter paraDocumentNo = Db.CreateParam("DocumentNo", strAcCusSalesOrderMID);
                    IDbDataParameter paraDocumentType = Db.CreateParam("DocumentType", "Sales Order");
                    cmd.Parameters.Add(paraDocumentNo);
                    cmd.Parameters.Add(paraDocumentType);
                    cmd.ExecNonQuery();
                }

                // [3] Update record changer
                StringBuilder sqlCPredate = new StringBuilder();
                // Two UPDATE statements are sent as one batch sharing the @EditBy and
                // @AcCusSalesOrderMID parameters. They stamp the header and every line with the
                // editor and the server's GETDATE() time.
                sqlCPredate.AppendLine(@"UPDATE AcCusSalesOrderM SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID");
                sqlCPredate.AppendLine(@"UPDATE AcCusSalesOrderD SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID");

                using (IDbCommand cmd = Db.CreateCommand())
                {
                    cmd.CommandText = sqlCPredate.ToString();
                    cmd.CommandType = CommandType.Text;
                    IDbDataParameter paraAcCusSalesOrderMID = Db.CreateParam("AcCusSalesOrderMID", strAcCusSalesOrderMID);
                    IDbDataParameter paraEditBy = Db.CreateParam("EditBy", strEditBy);
                    cmd.Parameters.Add(paraAcCusSalesOrderMID);
                    cmd.Parameters.Add(paraEditBy);
                    cmd.ExecuteNonQuery();
                }
            }
            catch(Exception ex)
            {
                // Any failure in the three steps is reported as DocumentPosting with the error
                // text. Since the earlier rules passed, this is the only failure.
                fullvalidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string ErrorMsg = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", strAcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure Failure = new ValidationFailure(PropertyName, ErrorMsg, strAcCusSalesOrderMID, "DocumentPosting");
                    context.AddFailure(Failure);
                });

                result = fullvalidator.Validate(salesOrderSimple);
                if (!result.IsValid)
                    throw result.ToException();
            }

            // --- Return All Value ---
            CancelCustomerSalesOrderSimpleResponse salesOrderSimpleResponse = new CancelCustomerSalesOrderSimpleResponse
            {
                CustomerSalesOrder  = salesOrderSimple
            };
            // The response holds the order as loaded before cancellation. The EditBy and EditDate
            // just written are not reflected in it.
            return salesOrderSimpleResponse;
        }

        #endregion

        #region Update Customer Sales Order
        // Update Records business rules

        [RequiredPermission("CustomerSalesOrder-Transaction.UPDATE")]
        public object Post(ReCreateCustomerSalesOrderSimple request)
        {
            // --- Get Information ---

            // --- Parsing ---
            AcCusSalesOrderMSimple docHeader    = request.CustomerSalesOrder.DocumentHeader.ConvertTo<AcCusSalesOrderMSimple>();
            // The replace operation keeps the caller's document number. After validation it
            // deletes the old order and inserts the new rows in one transaction, posting inside
            // that same transaction.
            List<AcCusSalesOrderDSimple> detailItems = request.CustomerSalesOrder.DocumentDetails.ConvertTo<List<AcCusSalesOrderDSimple>>();

            // The header and lines are built exactly as for a create, except that the existence
            // rule is reversed and a match check is added.
            AcCusSalesOrderM headerModels           = new AcCusSalesOrderM();
            List<AcCusSalesOrderD> detailModels     = new List<AcCusSalesOrderD>();

            // --- Validation for Presence of AcCusSalesOrderMID ---
            CustomerSalesOrderSimple_Add_Validator validator = new CustomerSalesOrderSimple_Add_Validator();

            ValidationResult result = new ValidationResult();
            // The same add validator as create checks the request shape first, before any queries
            // run.
            result = validator.Validate(request.CustomerSalesOrder);
            if (!result.IsValid)
                throw result.ToException();

            CustomerSalesOrderSimpleValidator fullvalidator = new CustomerSalesOrderSimpleValidator();

            // --- Validation for Database existance of AcCusSalesOrderMID ---
            IDbCommand existsCMD = Db.CreateCommand();
            existsCMD.CommandText = @"SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
            existsCMD.CommandType = CommandType.Text;
            existsCMD.Parameters.Add(Db.CreateParam("AcCusSalesOrderMID", docHeader.AcCusSalesOrderMID, typeof(string)));
            object exists = existsCMD.ExecuteScalar();

            // For a replace, the order must already exist; this is the reverse of the create
            // check.
            if (exists == null)
            {
                fullvalidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string ErrorMsg = string.Format("Record not exists. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    ValidationFailure Failure = new ValidationFailure(PropertyName, ErrorMsg, docHeader.AcCusSalesOrderMID, "RecordExists");
                    context.AddFailure(Failure);
                });
            }

            // --- Validation for Database existance of AcCusSalesOrderMID (Already Match Validation) ---            
            IDbCommand matchExistsCMD = Db.CreateCommand();
            // A match with positive TotalMatchQuantity blocks the replace. TOP 1 stops at the
            // first such row, and a non-null scalar is the failure signal.
            matchExistsCMD.CommandText = @"SELECT TOP 1 DocumentNo FROM AcCusSalesOrderMatchH WHERE TotalMatchQuantity > 0 AND DocumentType = @DocumentType AND DocumentNo = @DocumentNo";
            matchExistsCMD.CommandType = CommandType.Text;
            matchExistsCMD.Parameters.Add(Db.CreateParam("DocumentNo", docHeader.AcCusSalesOrderMID, typeof(string)));
            matchExistsCMD.Parameters.Add(Db.CreateParam("DocumentType", "Sales Order", typeof(string)));
            object matchExists = matchExistsCMD.ExecuteScalar();

            if (matchExists != null)
            {
                fullvalidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    string ErrorMsg = string.Format("Record being matched. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    ValidationFailure Failure = new ValidationFailure(PropertyName, ErrorMsg, docHeader.AcCusSalesOrderMID, "RecordMatched");
                    context.AddFailure(Failure);
                });
            }            

            // --- Validation for Database existance of AcLocationID ---
            IDbCommand locationExistsCMD = Db.CreateCommand();
            locationExistsCMD.CommandText = @"SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            locationExistsCMD.CommandType = CommandType.Text;
            locationExistsCMD.Parameters.Add(Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string)));
            object locationexists = locationExistsCMD.ExecuteScalar();

            if (locationexists == null)
            {
                fullvalidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string ErrorMsg = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    ValidationFailure Failure = new ValidationFailure(PropertyName, ErrorMsg, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(Failure);
                });
            }

            // --- Validation for Database existance of AcCustomerID ---
            IDbCommand customerExistsCMD = Db.CreateCommand();
            customerExistsCMD.CommandText = @"SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            customerExistsCMD.CommandType = CommandType.Text;
            customerExistsCMD.Parameters.Add(Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, typeof(string)));
            object customerExists = customerExistsCMD.ExecuteScalar();

            if (customerExists == null)
            {
                fullvalidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string ErrorMsg = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    ValidationFailure Failure = new ValidationFailure(PropertyName, ErrorMsg, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(Failure);
                });
            }

            // --- Validation for Database existance of AcSalesmanID ---
            bool IsEnterSalesman = false;
            // The salesman is handled the same way as in create: only null skips the lookup, and
            // an empty string is validated as an ID.
            if (docHeader.AcSalesmanID != null)
            {
                IsEnterSalesman = true;
                IDbCommand salesmanExistsCMD = Db.CreateCommand();
                salesmanExistsCMD.CommandText = @"SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                salesmanExistsCMD.CommandType = CommandType.Text;
                salesmanExistsCMD.Parameters.Add(Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID, typeof(string)));
                object salesmanExists = salesmanExistsCMD.ExecuteScalar();

                if (salesmanExists == null)
                {
                    fullvalidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string ErrorMsg = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        ValidationFailure Failure = new ValidationFailure(PropertyName, ErrorMsg, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(Failure);
                    });
                }
            }

            // --- Validation for Department ID existance in Header and Details ---
            var headerDepartmentID = docHeader.AcAccountDepartmentID;
            // As in create, department checks for the header and lines run only when the header
            // names a department.
            var checkheaderDepartmentID = !string.IsNullOrWhiteSpace(headerDepartmentID);
            if (checkheaderDepartmentID)
            {
                CheckDepartmentIDIsExist(request.CustomerSalesOrder, ref fullvalidator);
            }

            // --- Validation for Detail AccountNoItem existance in Details ---
            var CheckDetailAccountNoItem = false;
            // As in create, one non-blank line account is enough to switch on account validation
            // and the later per-line override.
            foreach (AcCusSalesOrderDSimple det in detailItems)
            {
                if (!string.IsNullOrWhiteSpace(det.AccountNoItem))
                {
                    CheckDetailAccountNoItem = true;
                    break;
                }
            }

            if (CheckDetailAccountNoItem)
            {
                CheckDetailAccountNoItemIsExist(request.CustomerSalesOrder, ref fullvalidator);
            }

            // --- Validate Foreign Record Exist Or Not ---
            result = fullvalidator.Validate(request.CustomerSalesOrder);
            // This gate passes only when the order exists, is unmatched and all references are
            // valid. The customer and settings lookups below depend on it.
            if (!result.IsValid)
                throw result.ToException();

            // --- Insert Records ---

            // Get AcCompanyID
            var acLocationIDPara = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
            // The company is taken from the validated location and keys the settings, stock and
            // tax lookups.
            var paraCompanyID = Db.Scalar<string>(@"SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { acLocationIDPara });
            var strCreatedBy = "WEB API";

            // --- Get AccountNo ---
            List<AcCompanySystemSetting> objCompanySystemSetting = null;
            var acCompanyIDPara = Db.CreateParam("AcCompanyID", paraCompanyID, null, DbType.String);
            // The settings row is required, because its first row is indexed without a count
            // check.
            objCompanySystemSetting = Db.SqlList<AcCompanySystemSetting>(@"SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { acCompanyIDPara });
            
            // --- Get UnitPrice, TermID, SalesmanID, CurrencyID from Customer ---
            List<AcCustomer> objCustomer = null;
            var AcCustomerIDPara = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, null, DbType.String);
            // The customer row exists because the customer check passed. It supplies term,
            // currency and the fallback salesman.
            objCustomer = Db.SqlList<AcCustomer>(@"SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new[] { AcCustomerIDPara });
            
            // Insert Header
            headerModels.AcAccountDepartmentID              = objCompanySystemSetting[0].AcAccountDepartmentID;
            // The header is filled the same way as in create; the only difference is the local
            // final amount noted further down.
            headerModels.AcAccountJobID                     = objCompanySystemSetting[0].AcAccountJobID;
            headerModels.AcCompanyID                        = paraCompanyID;
            headerModels.AccountNoDiscount                  = objCompanySystemSetting[0].AccountNoSalesDiscount;
            headerModels.AccountNoTax                       = objCompanySystemSetting[0].AccountNoSalesTax;
            headerModels.AccountNoTrade                     = objCompanySystemSetting[0].AccountNoTradeDebtorControl;
            headerModels.AcCountryID                        = "";
            headerModels.AcCurrencyID                       = objCustomer[0].AcCurrencyID;
            headerModels.AcCusSalesOrderMID                 = docHeader.AcCusSalesOrderMID;
            headerModels.AcCustomerID                       = docHeader.AcCustomerID;
            headerModels.AcLocationID                       = docHeader.AcLocationID;

            if (IsEnterSalesman)
            {
                headerModels.AcSalesmanID                   = docHeader.AcSalesmanID;
            } else
            {
                headerModels.AcSalesmanID                   = objCustomer[0].AcSalesmanID;
            }

            headerModels.AcTermID                           = objCustomer[0].AcTermID;
            headerModels.CreateBy                           = strCreatedBy;
            headerModels.CreateDate                         = DateTime.Now;
            headerModels.CurrencyRate                       = decimal.One;
            headerModels.DocumentItemGrossTotal             = detailItems.Sum(item => item.ItemGrossTotal);
            headerModels.DocumentItemDiscountTotal          = detailItems.Sum(item => item.ItemDiscountAmount);
            headerModels.DocumentItemTotalPrice             = detailItems.Sum(item => item.ItemTotalPrice);
            // Net equals the summed line totals, and final adds the cent balance. For example,
            // 150.00 with a cent balance of 0.02 gives 150.02.
            headerModels.DocumentNetAmount                  = headerModels.DocumentItemTotalPrice;
            headerModels.DocumentCentBalance                = docHeader.DocumentCentBalance;
            headerModels.DocumentFinalAmount                = headerModels.DocumentNetAmount + headerModels.DocumentCentBalance;
            headerModels.DocumentDate                       = docHeader.DocumentDate.Date;
            headerModels.DeliveryDate                       = docHeader.DeliveryDate.Date;
            headerModels.DocumentDiscountAmount             = decimal.Zero;
            headerModels.DocumentDiscountType               = "";
            headerModels.DocumentItemDiscountAmountWithGST  = headerModels.DocumentItemDiscountTotal;
            headerModels.DocumentItemDiscountAmountWithoutGST = headerModels.DocumentItemDiscountTotal;
            headerModels.DocumentItemGrossTotalWithGST      = headerModels.DocumentItemGrossTotal;
            headerModels.DocumentItemGrossTotalWithoutGST   = headerModels.DocumentItemGrossTotal;
            headerModels.DocumentItemGSTAmount              = decimal.Zero;
            headerModels.DocumentItemLocalGSTAmount         = decimal.Zero;
            headerModels.DocumentItemTotalPriceWithGST      = headerModels.DocumentItemTotalPrice;
            headerModels.DocumentItemTotalPriceWithoutGST   = headerModels.DocumentItemTotalPrice;
            headerModels.DocumentLocalCentBalance           = docHeader.DocumentCentBalance;
            headerModels.DocumentLocalDiscountAmount        = decimal.Zero;
            // Unlike create, the local final amount is taken from the request's
            // DocumentFinalAmount, not from the computed final. With a request value of 150.00 and
            // a computed final of 150.02, the header stores 150.02 as final and 150.00 as local
            // final.
            headerModels.DocumentLocalFinalAmount           = docHeader.DocumentFinalAmount;
            headerModels.DocumentLocalItemDiscountTotalWithGST = headerModels.DocumentItemDiscountTotal;
            headerModels.DocumentLocalItemDiscountTotalWithoutGST = headerModels.DocumentItemDiscountTotal;
            headerModels.DocumentLocalItemGrossTotal        = headerModels.DocumentItemGrossTotal;
            headerModels.DocumentLocalItemGrossTotalWithGST = headerModels.DocumentItemGrossTotal;
            headerModels.DocumentLocalItemGrossTotalWithoutGST = headerModels.DocumentItemGrossTotal;
            headerModels.DocumentLocalItemTotalPrice        = headerModels.DocumentItemTotalPrice;
            headerModels.DocumentLocalNetAmount             = headerModels.DocumentNetAmount;
            headerModels.DocumentNote                       = "";
            headerModels.DocumentRemark                     = docHeader.DocumentRemark;
            headerModels.DocumentYourReference              = docHeader.DocumentYourReference;
            headerModels.EditBy                             = strCreatedBy;
            headerModels.EditDate                           = DateTime.Now;
            headerModels.ExportDeclarationNumber            = "";
            headerModels.ExtraRemark1                       = docHeader.ExtraRemark1;
            headerModels.ExtraRemark2                       = docHeader.ExtraRemark2;
            headerModels.ExtraRemark3                       = docHeader.ExtraRemark3;
            headerModels.ExtraRemark4                       = docHeader.ExtraRemark4;
            headerModels.IsCancel                           = "N";
            headerModels.IsDepositTransaction               = "N";
            headerModels.IsEnableGST                        = "N";
            headerModels.IsEnableSLT                        = "N";
            headerModels.IsEnableSVT                        = "N";
            headerModels.IsRoundCent                        = "Y";
            headerModels.RefDocumentNo                      = docHeader.RefDocumentNo;
            headerModels.ShipToAddress1                     = docHeader.ShipToAddress1;
            headerModels.ShipToAddress2                     = docHeader.ShipToAddress2;
            headerModels.ShipToAddress3                     = docHeader.ShipToAddress3;
            headerModels.ShipToAddress4                     = docHeader.ShipToAddress4;
            headerModels.ShipToAttention                    = docHeader.ShipToAttention;
            headerModels.ShipToContact1                     = docHeader.ShipToContact1;
            headerModels.ShipToContact2                     = docHeader.ShipToContact2;
            headerModels.ShipToFax                          = docHeader.ShipToFax;
            headerModels.ShipToPhone1                       = docHeader.ShipToPhone1;
            headerModels.ShipToPhone2                       = docHeader.ShipToPhone2;
            headerModels.ShipToRemark                       = docHeader.ShipToRemark;
            headerModels.ShipToShipVia                      = docHeader.ShipToShipVia;
            headerModels.SSTExemptionCertNumber             = "";
            headerModels.Stamp                              = 0;
            // The header department override applies when the header department is non-blank.
            if (checkheaderDepartmentID && !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
            {
                headerModels.AcAccountDepartmentID          = docHeader.AcAccountDepartmentID;
            }

            // --- Detail -----------------------------------------------------
            fullvalidator = new CustomerSalesOrderSimpleValidator();
            // As in create, a fresh validator holds only stock rules here, and the first line with
            // a missing stock throws.
            foreach (var detRow in detailItems)
            {
                // --- Validation for Database existance of Stock ID & UOM ID ---
                List<Acvw_AcStockCompany> aCStockCompany = new List<Acvw_AcStockCompany>();
                // Lines where both IDs are exactly "" skip the stock lookup and use the company's
                // accounts with a null barcode.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany stockCompany = new Acvw_AcStockCompany();
                    aCStockCompany.Add(stockCompany);
                }
                else
                {
                    var acStockIDPara = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                    var acStockUOMIDPara = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);
                    aCStockCompany = Db.SqlList<Acvw_AcStockCompany>(@"SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { acCompanyIDPara, acStockIDPara, acStockUOMIDPara });
                }

                if (aCStockCompany.Count == 0)
                {
                    fullvalidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string ErrorMsg = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        ValidationFailure Failure = new ValidationFailure(PropertyName, ErrorMsg, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(Failure);
                    });
                }

                // Validation runs after each line is checked, so the rows after a failing line are
                // never looked up.
                result = fullvalidator.Validate(request.CustomerSalesOrder);
                if (!result.IsValid)
                    throw result.ToException();

                AcCusSalesOrderD detailModel = new AcCusSalesOrderD();
                detailModel.AcCusSalesOrderDID                  = Guid.NewGuid().ToString();
                detailModel.AcCusSalesOrderMID                  = docHeader.AcCusSalesOrderMID;
                detailModel.ItemNo                              = detRow.ItemNo;
                detailModel.ItemDisplaySeq                      = (decimal)detRow.ItemNo;
                detailModel.AcCompanyID                         = paraCompanyID;
                detailModel.AcStockID                           = detRow.AcStockID;
                detailModel.AcStockUOMID                        = detRow.AcStockUOMID;
                detailModel.ItemUnitPrice                       = detRow.ItemUnitPrice;
                detailModel.ItemQuantity                        = detRow.ItemQuantity;
                detailModel.ItemGrossTotal                      = detRow.ItemGrossTotal;
                detailModel.ItemDiscountType                    = (detRow.ItemDiscountAmount).ToString();
                detailModel.ItemDiscountAmount                  = detRow.ItemDiscountAmount;
                detailModel.ItemTotalPrice                      = detRow.ItemTotalPrice;
                detailModel.ItemCurrencyRate                    = decimal.One;
                detailModel.ItemLocalGrossTotal                 = detRow.ItemGrossTotal;
                detailModel.ItemLocalDiscountAmount             = detRow.ItemDiscountAmount;
                detailModel.ItemLocalTotalPrice                 = detRow.ItemTotalPrice;
                detailModel.ItemRemark1                         = detRow.ItemRemark1;
                detailModel.ItemRemark2                         = "";
                detailModel.MatchIsActive                       = "N";
                detailModel.MatchType                           = "";
                detailModel.MatchDocumentNo                     = "";
                detailModel.MatchItemNo                         = 0;
                detailModel.CreateBy                            = strCreatedBy;
                detailModel.CreateDate                          = DateTime.Now;
                detailModel.EditBy                              = strCreatedBy;
                detailModel.EditDate                            = DateTime.Now;
                detailModel.Stamp                               = 0;
                // The tax stored procedure's first row, or null, drives the tax fields.
                // GST-inclusive defaults to "Y".
                StockTaxInfo stockTaxInfo = Db.SqlList<StockTaxInfo>("EXEC dbo.pfapi70120GetStockTaxInfo @AcCompanyID, @AcStockID, @AcStockUOMID", new { AcCompanyID = paraCompanyID, AcStockID = detRow.AcStockID, AcStockUOMID = detRow.AcStockUOMID }).FirstOrDefault();
                if (stockTaxInfo != null)
                {
                    if (!string.IsNullOrWhiteSpace(stockTaxInfo.AcTaxID)) detailModel.AcTaxID = stockTaxInfo.AcTaxID;
                    if (!string.IsNullOrWhiteSpace(stockTaxInfo.StockIsGSTInclusive)) detailModel.ItemIsGSTInclusive = stockTaxInfo.StockIsGSTInclusive; else detailModel.ItemIsGSTInclusive = "Y";
                    detailModel.ItemIsCapitalGoods              = "N";
                    if (stockTaxInfo.TaxPercent.HasValue) detailModel.ItemGSTPercent = stockTaxInfo.TaxPercent.Value;
                    if (!string.IsNullOrWhiteSpace(stockTaxInfo.AcTariffID)) detailModel.AcTariffID = stockTaxInfo.AcTariffID;
                }
                else
                {
                    detailModel.ItemIsGSTInclusive              = "Y";
                    detailModel.ItemIsCapitalGoods              = "N";
                }
                detailModel.ItemUnitPriceInput                  = detRow.ItemUnitPrice;
                detailModel.ItemUnitPriceWithGST                = detRow.ItemUnitPrice;
                detailModel.ItemUnitPriceWithoutGST             = detRow.ItemUnitPrice;
                detailModel.ItemGrossTotalWithGST               = detRow.ItemGrossTotal;
                detailModel.ItemGrossTotalWithoutGST            = detRow.ItemGrossTotal;
                detailModel.ItemDiscountAmountWithGST           = detRow.ItemDiscountAmount;
                detailModel.ItemDiscountAmountWithoutGST        = detRow.ItemDiscountAmount;
                detailModel.ItemTotalPriceWithGST               = detRow.ItemTotalPrice;
                detailModel.ItemTotalPriceWithoutGST            = detRow.ItemTotalPrice;
                detailModel.ItemGSTAmount                       = decimal.Zero;
                detailModel.ItemLocalGSTAmount                  = decimal.Zero;
                detailModel.ItemLocalGrossTotalWithGST          = detRow.ItemGrossTotal;
                detailModel.ItemLocalGrossTotalWithoutGST       = detRow.ItemGrossTotal;
                detailModel.ItemLocalDiscountAmountWithGST      = detRow.ItemDiscountAmount;
                detailModel.ItemLocalDiscountAmountWithoutGST   = detRow.ItemDiscountAmount;
                detailModel.ItemLocalTotalPriceWithGST          = detRow.ItemTotalPrice;
                detailModel.ItemLocalTotalPriceWithoutGST       = detRow.ItemTotalPrice;
                // A negative quantity selects the return account and any other quantity the sales
                // account, each preferring the stock's account over the company's.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(aCStockCompany[0].AccountNoSalesReturn))
                    {
                        detailModel.AccountNoItem = aCStockCompany[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        detailModel.AccountNoItem = objCompanySystemSetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(aCStockCompany[0].AccountNoSales))
                    {
                        detailModel.AccountNoItem = aCStockCompany[0].AccountNoSales;
                    }
                    else
                    {
                        detailModel.AccountNoItem = objCompanySystemSetting[0].AccountNoSales;
                    }
                }

                // A validated request account for the line overrides the computed one.
                if (CheckDetailAccountNoItem && !string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    detailModel.AccountNoItem = detRow.AccountNoItem;
                }

                detailModel.AccountNoGST = objCompanySystemSetting[0].AccountNoGSTOutputControl;
                detailModel.AcAccountDepartmentID = objCompanySystemSetting[0].AcAccountDepartmentID;

                // A line department is honoured only when the header department was given.
                if (checkheaderDepartmentID && !string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                {
                    detailModel.AcAccountDepartmentID           = detRow.AcAccountDepartmentID;
                }

                detailModel.AcAccountJobID                      = objCompanySystemSetting[0].AcAccountJobID;
                detailModel.AcDocumentChannelID                 = "";
                detailModel.AcDocumentChannelStoreID            = "";
                detailModel.AcDocumentChannelOrderID            = "";
                detailModel.AcDocumentChannelOrderItemID        = "";
                // The barcode comes from the stock row and is null for placeholder lines.
                detailModel.StockBarcode                        = aCStockCompany[0].StockBarcode;
                detailModel.ItemRemark3                         = detRow.ItemRemark3;

                detailModels.Add(detailModel);
            }

            // --- Begin Transaction ---
            Db.SetCommandTimeout(600);
            // Everything from deleting the old order through posting runs in one transaction with
            // a 600-second timeout. Any failure restores the original order.
            using (IDbTransaction dbTrans = Db.OpenTransaction())
            {
                // The posting-delete procedure runs first, then the file rows, the lines and the
                // header are removed. The child rows sharing AcCusSalesOrderMID go before the
                // header row, which clears the number for the rows saved next.
                try
                {
                    // Void All Related Delete
                    Db.ExecuteSql(@"
                        EXEC dbo.pfPostCusSalesOrderDelete @DocumentNumber;
                        DELETE FROM AcCusSalesOrderFile WHERE AcCusSalesOrderMID = @DocumentNumber;
                        DELETE FROM AcCusSalesOrderD WHERE AcCusSalesOrderMID = @DocumentNumber;
                        DELETE FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @DocumentNumber",
                        new { DocumentNumber = docHeader.AcCusSalesOrderMID });

                    // --- Saving ---
                    Db.Save(headerModels);

                    // The new lines are saved after the header and carry the same document number.
                    foreach (AcCusSalesOrderD detRow in detailModels)
                    {
                        Db.Save(detRow);
                    }

                    #region Post Sales Order
                    // Continue verifying for inventory transaction, resolved using Try
                    string strPostingSteps = "";
                    // Posting and export removal happen inside the transaction. Unlike create, a
                    // posting failure here also undoes the save.
                    try
                    {
                        strPostingSteps = "Posting Document";
                        // SqlProc builds a stored procedure command with the document number, and
                        // using disposes it after execution.
                        using (IDbCommand postCMD = Db.SqlProc("pfPostCusSalesOrder", new { DocumentNumber = docHeader.AcCusSalesOrderMID }))
                        {
                            postCMD.ExecuteNonQuery();
                        }

                        // Delete WMS Export 
                        strPostingSteps = "Posting WMS Export";
                        // The stage label changes before the export removal runs, so a failure
                        // message names the step that failed.
                        using (IDbCommand wmsCMD = Db.SqlProc("pfAcWMSBCSExportRemove", new { DocumentType = "Sales Order", DocumentNo = docHeader.AcCusSalesOrderMID }))
                        {
                            wmsCMD.ExecuteNonQuery();
                        }

                    }
                    catch (Exception ex)
                    {
                        // The throw from this catch is caught by the outer catch, which rolls back
                        // and adds a DocumentSaving rule. Because the posting rule stays in the
                        // validator, the final exception lists both failures, and the saving
                        // message repeats the posting error's text.
                        fullvalidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            String PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                            String ErrorMsg = "Document failed to post at [" + strPostingSteps + "]. Document Number: " + docHeader.AcCusSalesOrderMID + Environment.NewLine + Environment.NewLine + ex.Message;
                            context.AddFailure(new ValidationFailure(PropertyName, ErrorMsg, docHeader.AcCusSalesOrderMID, "DocumentPosting"));
                        });

                        result = fullvalidator.Validate(request.CustomerSalesOrder);
                        if (!result.IsValid)
                            throw result.ToException();
                    }
                    #endregion Post Sales Order

                    // The commit is reached only if the delete, the inserts, the posting and the
                    // export removal all succeeded.
                    dbTrans.Commit();
                }
                catch (Exception ex)
                {
                    // The rollback restores the old order, including its lines and files, as it
                    // was before this request.
                    dbTrans.Rollback();

                    // This rule is added to the same validator as any posting rule. A posting
                    // failure therefore yields two failures, and any other failure yields one.
                    fullvalidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        string ErrorMsg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                        ValidationFailure Failure = new ValidationFailure(PropertyName, ErrorMsg, docHeader.AcCusSalesOrderMID, "DocumentSaving");
                        context.AddFailure(Failure);
                    });

                    result = fullvalidator.Validate(request.CustomerSalesOrder);
                    if (!result.IsValid)
                        throw result.ToException();
                }
            }
            // --- End Transaction ---

            // --- Return All Value ---
            CustomerSalesOrderSimple salesOrderSimple = new CustomerSalesOrderSimple();
            // The order is re-read after the commit, so the response shows the stored state after
            // posting.
            salesOrderSimple.DocumentHeader = Db.Single<AcCusSalesOrderMSimple>(x => (x.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID));
            salesOrderSimple.DocumentDetails = Db.Select<AcCusSalesOrderDSimple>().Where(o => o.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID).OrderBy(p => p.ItemNo).ToList();

            CreateCustomerSalesOrderSimpleResponse salesOrderSimpleResponse = new CreateCustomerSalesOrderSimpleResponse
            {
                CustomerSalesOrder = salesOrderSimple
            };
            // The replace returns the same response type as create.
            return salesOrderSimpleResponse;
        }
        #endregion

        #region Delete Customer Sales Order

        /// <summary>
        /// The delete operation checks that the order exists and is unmatched, then removes it and
        /// its export entry in one transaction. It returns only a confirmation message.
        /// </summary>
        [RequiredPermission("CustomerSalesOrder-Transaction.DELETE")]
        public object Delete(DeleteCustomerSalesOrderSimple request)
        {
            // --- Get Information ---

            // Document used for validation only
            CustomerSalesOrderSimple salesOrderSimple = new CustomerSalesOrderSimple()
            {
                DocumentHeader                          = new AcCusSalesOrderMSimple() { AcCusSalesOrderMID = request.AcCusSalesOrderMID },
                DocumentDetails                         = new List<AcCusSalesOrderDSimple>()
            };

            // The request carries only a number, so a stub order with that number and no lines
            // serves as the validation target for every Validate call in this method.
            CustomerSalesOrderSimpleValidator fullvalidator = new CustomerSalesOrderSimpleValidator();

            ValidationResult result = new ValidationResult();

            // --- Validation for Database existance of CustomerSalesOrderMID ---
            IDbCommand existsCMD = Db.CreateCommand();
            existsCMD.CommandText = @"SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
            existsCMD.CommandType = CommandType.Text;
            existsCMD.Parameters.Add(Db.CreateParam("AcCusSalesOrderMID", request.AcCusSalesOrderMID, typeof(string)));
            object exists = existsCMD.ExecuteScalar();

            // A missing order adds a failure naming the requested number.
            if (exists == null)
            {
                fullvalidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string ErrorMsg = string.Format("Record not exists. SalesOrder Number: {0}", request.AcCusSalesOrderMID);
                    ValidationFailure Failure = new ValidationFailure(PropertyName, ErrorMsg, request.AcCusSalesOrderMID, "RecordExists");
                    context.AddFailure(Failure);
                });
            }

            // --- Validation for Database existance of AcCusSalesOrderMID (Already Match Validation) ---            
            IDbCommand matchExistsCMD = Db.CreateCommand();
            matchExistsCMD.CommandText = @"SELECT TOP 1 DocumentNo FROM AcCusSalesOrderMatchH WHERE TotalMatchQuantity > 0 AND DocumentType = @DocumentType AND DocumentNo = @DocumentNo";
            matchExistsCMD.CommandType = CommandType.Text;
            matchExistsCMD.Parameters.Add(Db.CreateParam("DocumentNo", request.AcCusSalesOrderMID, typeof(string)));
            matchExistsCMD.Parameters.Add(Db.CreateParam("DocumentType", "Sales Order", typeof(string)));
            object matchExists = matchExistsCMD.ExecuteScalar();

            // A match with positive quantity blocks the delete, exactly as it blocks a replace.
            if (matchExists != null)
            {
                fullvalidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    string ErrorMsg = string.Format("Record being matched. SalesOrder Number: {0}", request.AcCusSalesOrderMID);
                    ValidationFailure Failure = new ValidationFailure(PropertyName, ErrorMsg, request.AcCusSalesOrderMID, "RecordMatched");
                    context.AddFailure(Failure);
                });
            }

            result = fullvalidator.Validate(salesOrderSimple);
            // The existence and match failures are reported together before anything is deleted.
            if (!result.IsValid)
                throw result.ToException();

            // --- If validation all passed then Delete ---
            fullvalidator = new CustomerSalesOrderSimpleValidator();
            // A fresh validator was created just before this, so only failures from the
            // transaction below are reported. The timeout is set to 600 seconds.
            Db.SetCommandTimeout(600);
            // The deletes and the export removal share this transaction, so a failed export
            // removal also undoes the deletes.
            using (IDbTransaction dbTrans = Db.OpenTransaction())
            {
                // The posting-delete procedure runs before the file, line and header rows are
                // removed, matching the replace operation's order.
                try
                {
                    // Void All Related Delete
                    Db.ExecuteSql(@"
                        EXEC dbo.pfPostCusSalesOrderDelete @DocumentNumber;
                        DELETE FROM AcCusSalesOrderFile WHERE AcCusSalesOrderMID = @DocumentNumber;
                        DELETE FROM AcCusSalesOrderD WHERE AcCusSalesOrderMID = @DocumentNumber;
                        DELETE FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @DocumentNumber",
                        new { DocumentNumber = request.AcCusSalesOrderMID });

                    // Delete from WMS Export 
                    string strPostingSteps = "";
                    try
                    {
                        // The stage label is set for the error message before the export removal
                        // runs.
                        strPostingSteps = "Posting WMS Export";
                        // The export removal procedure receives the document type "Sales Order"
                        // and the number.
                        using (IDbCommand wmsCMD = Db.SqlProc("pfAcWMSBCSExportRemove", new { DocumentType = "Sales Order", DocumentNo = request.AcCusSalesOrderMID }))
                        {
                            wmsCMD.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        // This throws into the outer catch, which rolls back and adds a
                        // DocumentSaving rule, so the response lists both failures.
                        fullvalidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            string PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                            string ErrorMsg = "Document failed to post at [" + strPostingSteps + "]. Document Number: " + request.AcCusSalesOrderMID + Environment.NewLine + Environment.NewLine + ex.Message;
                            context.AddFailure(new ValidationFailure(PropertyName, ErrorMsg, request.AcCusSalesOrderMID, "DocumentPosting"));
                        });

                        result = fullvalidator.Validate(salesOrderSimple);
                        if (!result.IsValid)
                            throw result.ToException();
                    }

                    // The commit is reached only when both the deletes and the export removal
                    // succeeded.
                    dbTrans.Commit();
                }
                catch (Exception ex)
                {
                    // The rollback keeps the order intact whenever any step fails.
                    dbTrans.Rollback();

                    // The saving failure carries the error text. After a posting failure it
                    // repeats that validation message.
                    fullvalidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        string ErrorMsg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", request.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                        ValidationFailure Failure = new ValidationFailure(PropertyName, ErrorMsg, request.AcCusSalesOrderMID, "DocumentSaving");
                        context.AddFailure(Failure);
                    });

                    result = fullvalidator.Validate(salesOrderSimple);
                    if (!result.IsValid)
                        throw result.ToException();
                }
            }
            
            // --- Return All Value ---
            salesOrderSimple = new CustomerSalesOrderSimple();
            // The order is re-read after the delete, which this code does not place in the
            // response.
            salesOrderSimple.DocumentHeader = Db.Single<AcCusSalesOrderMSimple>(x => (x.AcCusSalesOrderMID == request.AcCusSalesOrderMID));
            salesOrderSimple.DocumentDetails = Db.Select<AcCusSalesOrderDSimple>().Where(o => o.AcCusSalesOrderMID == request.AcCusSalesOrderMID).OrderBy(p => p.ItemNo).ToList();

            // The response contains only a status message built from the requested number.
            DeleteCustomerSalesOrderSimpleResponse salesOrderSimpleResponse = new DeleteCustomerSalesOrderSimpleResponse
            {
                ResponseStatus      = new ResponseStatus() { Message = "Sales Order " + request.AcCusSalesOrderMID + " successfully deleted." }
            };
            return salesOrderSimpleResponse;
        }

        #endregion

        // Functions
        #region Department ID Existance
        // Check AcAccountDepartmentID Existance Function
        private void CheckDepartmentIDIsExist(CustomerSalesOrderSimple salesOrderSimple, ref CustomerSalesOrderSimpleValidator validator)
        {
            // The order's header and lines are read from the request DTO rather than the converted
            // copies. The rules are added to the caller's validator, which is passed by reference.
            AcCusSalesOrderMSimple docHeader = salesOrderSimple.DocumentHeader;
            List<AcCusSalesOrderDSimple> detailItems = salesOrderSimple.DocumentDetails;

            // --- Validation for Database existance of header AcAccountDepartmentID ---
            var departmentID    = docHeader.AcAccountDepartmentID;
            // A blank header department is skipped. The callers only call this helper when the
            // header department is non-blank.
            if (!string.IsNullOrWhiteSpace(departmentID))
            {
                // The scalar result is null when the department is not in AcAccountDepartment.
                var exists = DatabaseIsExist_AcAccountDepartmentID(departmentID);

                if (exists == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string ErrorMsg = string.Format("AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0}", docHeader.AcAccountDepartmentID);
                        ValidationFailure Failure = new ValidationFailure(PropertyName, ErrorMsg, docHeader.AcAccountDepartmentID, "RecordNotExists");
                        context.AddFailure(Failure);
                    });
                }
            }

            // --- Validation for Database existance of detail AcAccountDepartmentID ---
            foreach (var detRow in detailItems)
            {
                // The item number is copied into a local so the deferred rule reports this line's
                // number when Validate runs later.
                int itemNo              = detRow.ItemNo;
                var detailDepartmentID  = detRow.AcAccountDepartmentID;
                // Lines without a department are skipped, so only non-blank line departments are
                // checked.
                if (string.IsNullOrWhiteSpace(detailDepartmentID)) continue;
                var exists = DatabaseIsExist_AcAccountDepartmentID(detailDepartmentID);

                // One failure is added for each line whose department is missing. Its message uses
                // the header department and this line's ItemNo.
                if (exists == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string ErrorMsg = string.Format("Detail's AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0} ItemNo: {1}", docHeader.AcAccountDepartmentID, itemNo.ToString());
                        ValidationFailure Failure = new ValidationFailure(PropertyName, ErrorMsg, docHeader.AcAccountDepartmentID, "RecordNotExists");
                        context.AddFailure(Failure);
                    });
                }
            }
        }

        // Check AcAccountDepartmentID Existance Function
        private object DatabaseIsExist_AcAccountDepartmentID(string deparmentID)
        {
            // A single query checks for the ID in AcAccountDepartment. The value passes through a
            // typed parameter.
            IDbCommand cmd = Db.CreateCommand();
            cmd.CommandText = @"SELECT 1 As Record FROM AcAccountDepartment WHERE AcAccountDepartmentID = @AcAccountDepartmentID";
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.Add(Db.CreateParam("AcAccountDepartmentID", deparmentID, typeof(string)));
            object exists = cmd.ExecuteScalar();

            // The raw scalar is returned: the value 1 when the department exists and null when no
            // row matched.
            return exists;
        }
        #endregion

        #region DetailAccountNoItem Existance
        // Check AccountNoItem Existance Function
        private void CheckDetailAccountNoItemIsExist(CustomerSalesOrderSimple salesOrderSimple, ref CustomerSalesOrderSimpleValidator validator)
        {
            // The request lines are scanned directly, and the rules are added to the caller's
            // validator.
            List<AcCusSalesOrderDSimple> detailItems = salesOrderSimple.DocumentDetails;

            var acLocationIDPara = Db.CreateParam("AcLocationID", salesOrderSimple.DocumentHeader.AcLocationID, null, DbType.String);
            // The company is found from the request's location so the account check is scoped to
            // that company. This lookup repeats the one done later in the caller.
            var paraCompanyID = Db.Scalar<string>(@"SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { acLocationIDPara });

            // --- Validation for Database existance of AccountNoItem ---
            foreach (var detRow in detailItems)
            {
                // The item number and account are copied per line so each deferred rule reports
                // its own line's values.
                int itemNo              = detRow.ItemNo;
                var detailAccountNoItem = detRow.AccountNoItem;
                // Lines with a blank account are skipped; they later receive the stock or company
                // account.
                if (string.IsNullOrWhiteSpace(detailAccountNoItem)) continue;
                var companyID           = paraCompanyID;

                // The account must exist in the company's chart of accounts. The same account
                // number under another company does not count.
                var exists              = DatabaseIsExist_DetailAccountNoItem(detailAccountNoItem, companyID);

                // One failure is added for each missing account. The account itself is passed as
                // the attempted value.
                if (exists == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string PropertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string ErrorMsg = string.Format("Detail's AccountNoItem not exists. AccountNoItem ID: {0} ItemNo: {1}", detailAccountNoItem, itemNo.ToString());
                        ValidationFailure Failure = new ValidationFailure(PropertyName, ErrorMsg, detailAccountNoItem, "RecordNotExists");
                        context.AddFailure(Failure);
                    });
                }
            }
        }

        // Check AccountNoItem Existance Function
        private object DatabaseIsExist_DetailAccountNoItem(string AccountNoItem, string AcCompanyID)
        {
            IDbCommand cmd = Db.CreateCommand();
            // The account must match both AccountNo and AcCompanyID. ExecuteScalar returns null
            // when no such chart row exists, and that null is returned to the caller.
            cmd.CommandText = @"SELECT 1 As Record FROM AcAccountChart WHERE AccountNo = @AccountNo AND AcCompanyID = @AcCompanyID";
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.Add(Db.CreateParam("AccountNo", AccountNoItem, typeof(string)));
            cmd.Parameters.Add(Db.CreateParam("AcCompanyID", AcCompanyID, typeof(string)));
            object exists = cmd.ExecuteScalar();

            return exists;
        }
        #endregion
    }
}
