/*
 * Exposes authenticated endpoints that create, cancel and re-create customer sales orders from a
 * simplified request shape. Create and re-create follow one path: a header validator runs first,
 * then database probes each add an always-failing rule to a shared validator when they find a
 * problem, and one Validate call turns all collected failures into an exception. Only after that
 * are the full header and detail records built from the request, the location's company settings
 * and the customer's defaults. The records are saved and committed in a transaction, a stored
 * procedure posts the order, and the saved order is read back as the response. Re-create deletes
 * the existing order after opening its transaction and before saving the new records. Cancel only
 * probes, then runs void procedures and stamps edit fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ServiceStack;
using ServiceStack.Data;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.OrmLite;
using ServiceStack.Text;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every endpoint here needs an authenticated session, and each Post method also demands the
    /// permission string named on it: create needs ADD, while cancel and re-create share UPDATE.
    /// </summary>
    [AuthenticateAttribute]
    public class CustomerSalesOrdersSimpleService : Service
    {
        const int PageCount = 20;

        /// <summary>
        /// Creates a new order by probing the order number and every referenced record, building
        /// one header and one detail record per request row, saving them in a transaction and
        /// posting through a stored procedure. Failures found by the checks, the save or the
        /// posting reach the caller as validation exceptions, and the response is built only when
        /// all of them pass.
        /// </summary>
        [RequiredPermissionAttribute("CustomerSalesOrder-Transaction.ADD")]
        public object Post(CreateCustomerSalesOrderSimple request)
        {
            //Define Object
            AcCusSalesOrderMSimple docHeader = request.CustomerSalesOrder.DocumentHeader.ConvertTo<AcCusSalesOrderMSimple>();
            // ConvertTo maps the request's header and rows onto the simple entity types. Later
            // code reads request values through docHeader and docDetails, while the validators
            // still receive the original request.CustomerSalesOrder.
            List<AcCusSalesOrderDSimple> docDetails = request.CustomerSalesOrder.DocumentDetails.ConvertTo<List<AcCusSalesOrderDSimple>>();

            // cusSalesOrderM and cusSalesOrderDs are the records actually saved; they stay empty
            // until every check has passed.
            AcCusSalesOrderM cusSalesOrderM = new AcCusSalesOrderM();
            List<AcCusSalesOrderD> cusSalesOrderDs = new List<AcCusSalesOrderD>();

            //Check Validation
            CustomerSalesOrderSimple_Add_Validator cusSalesOrderSimpleValidatorHeader = new CustomerSalesOrderSimple_Add_Validator();
            ValidationResult validationResult = new ValidationResult();
            // The header validator's rules run before any database probe, so a request rejected
            // here costs no queries.
            validationResult = cusSalesOrderSimpleValidatorHeader.Validate(request.CustomerSalesOrder);

            if (!validationResult.IsValid)
            {
                // ToException turns the collected failures into a ServiceStack validation
                // exception, which ends the request before any lookup runs.
                throw validationResult.ToException();
            }

            //Validation
            CustomerSalesOrderSimpleValidator cusSalesOrderSimpleValidator = new CustomerSalesOrderSimpleValidator();

            //Check Exists
            var existsCommand = Db.CreateCommand();
            // ExecuteScalar returns the first column of the first row, or null when the query
            // returns no rows. A non-null result here therefore means the order number is already
            // taken.
            existsCommand.CommandText = "SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
            existsCommand.CommandType = System.Data.CommandType.Text;
            // The order number is bound as a string parameter rather than being placed in the SQL
            // text.
            var paramExists = Db.CreateParam("AcCusSalesOrderMID", docHeader.AcCusSalesOrderMID, typeof(string));
            existsCommand.Parameters.Add(paramExists);
            if (existsCommand.ExecuteScalar() != null)
            {
                // Each probe failure becomes a Custom rule on the whole object that always adds
                // its failure. Nothing throws yet, so one response can carry several failures,
                // such as a duplicate number and an unknown customer together. The closure reads
                // docHeader when Validate runs, not when the rule is added.
                cusSalesOrderSimpleValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    // BuildPropertyName prefixes the given name with the current property chain,
                    // so the failure is reported under an IsExists property.
                    string PN = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string M = string.Format("Record already exists. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    // The error code RecordExists lets a client tell a duplicate number apart from
                    // the RecordNotExists failures below.
                    var failure = new ValidationFailure(PN, M, docHeader.AcCusSalesOrderMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }

            //Check Location if not exists
            var locationCommand = Db.CreateCommand();
            locationCommand.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            locationCommand.CommandType = System.Data.CommandType.Text;
            var paramLocation = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            locationCommand.Parameters.Add(paramLocation);
            // Here the test is reversed: a null result means no location row has this ID.
            if (locationCommand.ExecuteScalar() == null)
            {
                cusSalesOrderSimpleValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string PN = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string M = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    // The attempted value is the order number here and in the other create
                    // failures, whichever record was missing; the missing ID appears only in the
                    // message.
                    var failure = new ValidationFailure(PN, M, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            //Check if Customer not Exists
            var customerCommand = Db.CreateCommand();
            customerCommand.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            customerCommand.CommandType = System.Data.CommandType.Text;
            var paramCustomer = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, typeof(string));
            customerCommand.Parameters.Add(paramCustomer);
            // Because this failure is thrown before the build starts, the later arrCus[0] read
            // runs only after this probe has found the customer.
            if (customerCommand.ExecuteScalar() == null)
            {
                cusSalesOrderSimpleValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string PN = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string M = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    var failure = new ValidationFailure(PN, M, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            // Only a null salesman ID skips the lookup. An empty or blank string sets
            // isEnableSalesman and is looked up like any other value, so it fails unless a
            // salesman row with that exact ID exists.
            bool isEnableSalesman = false;
            if (docHeader.AcSalesmanID == null)
            {
                isEnableSalesman = false;
            }
            else
            {
                // When enabled, the request's salesman replaces the customer's default salesman on
                // the header.
                isEnableSalesman = true;
                //Check if Salesman not Exists
                var salesmanCommand = Db.CreateCommand();
                salesmanCommand.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                salesmanCommand.CommandType = System.Data.CommandType.Text;
                var paramSalesman = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID, typeof(string));
                salesmanCommand.Parameters.Add(paramSalesman);
                if (salesmanCommand.ExecuteScalar() == null)
                {
                    cusSalesOrderSimpleValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string PN = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string M = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        var failure = new ValidationFailure(PN, M, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }

            //Company System Setting
            bool isEnableAcDepartment = !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID);
            // Department checks run only when the header names a department. They then cover the
            // header and every detail row that names a department.
            if (isEnableAcDepartment == true)
            {
                // The validator is passed by ref, but rules are added to the same instance either
                // way, so failures from the helper join the ones collected above.
                CheckDepartmentIDIsExist(request.CustomerSalesOrder, ref cusSalesOrderSimpleValidator);
            }

            //Check DetailAccountNoItem
            bool isDetailAccountNoItem = false;
            // Account checks start as soon as any one detail row supplies an account.
            // CheckDetailAccountNoItemIsExist then looks up every row's account, skipping rows
            // left blank.
            foreach (AcCusSalesOrderDSimple docDetail in docDetails)
            {
                if (string.IsNullOrWhiteSpace(docDetail.AccountNoItem))
                {
                    continue;
                }
                else
                {
                    // One non-blank account among the rows is enough to turn the account checks
                    // on, so the scan can stop here.
                    isDetailAccountNoItem = true;
                    break;
                }
            }
            if (isDetailAccountNoItem == true)
            {
                CheckDetailAccountNoItemIsExist(request.CustomerSalesOrder, ref cusSalesOrderSimpleValidator);
            }

            //Validate
            validationResult = cusSalesOrderSimpleValidator.Validate(request.CustomerSalesOrder);
            // This Validate call runs the validator's own rules plus every failing rule added by
            // the probes, so all problems found so far are reported together. Past this point no
            // failing rule has been added.
            if (!validationResult.IsValid)
            {
                throw validationResult.ToException();
            }

            // The location's company drives the rest of the build: it selects the company settings
            // and filters the stock lookups. The location probe above has already confirmed the
            // row exists.
            var paramAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: System.Data.DbType.String);
            var locationAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { paramAcLocationID });
            // Every audit field written by this method uses this fixed name.
            var sysUserID = "WEB API";

            List<AcCompanySystemSetting> arrCompSetting = null;
            var paramAcCompanyID = Db.CreateParam("AcCompanyID", locationAcCompanyID, dbType: System.Data.DbType.String);
            // Only the first settings row is read below, so the code expects at least one settings
            // row for the company; with none, arrCompSetting[0] throws before anything is saved.
            arrCompSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { paramAcCompanyID });

            List<AcCustomer> arrCus = null;
            var paramAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, dbType: System.Data.DbType.String);
            // The customer supplies the currency, the payment term and the fallback salesman; only
            // its first row is read.
            arrCus = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new[] { paramAcCustomerID });

            //M
            cusSalesOrderM.AcAccountDepartmentID = arrCompSetting[0].AcAccountDepartmentID;
            // Department and job default to the company settings; the department may be replaced
            // by the request's header department further down.
            cusSalesOrderM.AcAccountJobID = arrCompSetting[0].AcAccountJobID;
            cusSalesOrderM.AcCompanyID = locationAcCompanyID;
            cusSalesOrderM.AccountNoDiscount = arrCompSetting[0].AccountNoSalesDiscount;
            cusSalesOrderM.AccountNoTax = arrCompSetting[0].AccountNoSalesTax;
            cusSalesOrderM.AccountNoTrade = arrCompSetting[0].AccountNoTradeDebtorControl;
            cusSalesOrderM.AcCountryID = "";
            // Currency comes from the customer and never from the request.
            cusSalesOrderM.AcCurrencyID = arrCus[0].AcCurrencyID;
            cusSalesOrderM.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
            cusSalesOrderM.AcCustomerID = docHeader.AcCustomerID;
            cusSalesOrderM.AcLocationID = docHeader.AcLocationID;
            if (isEnableSalesman)
            {
                cusSalesOrderM.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                cusSalesOrderM.AcSalesmanID = arrCus[0].AcSalesmanID;
            }
            // The payment term always comes from the customer.
            cusSalesOrderM.AcTermID = arrCus[0].AcTermID;
            cusSalesOrderM.CreateBy = sysUserID;
            // Create and edit stamps use the server's local time from separate DateTime.Now calls,
            // so the two values can differ slightly.
            cusSalesOrderM.CreateDate = DateTime.Now;
            // The document is stored at rate 1, which is why each Local field below copies its
            // non-local counterpart.
            cusSalesOrderM.CurrencyRate = 1;
            // Header totals are sums over the request rows, not values sent in the header. For two
            // rows with gross 120 and 60, discounts 20 and 10, and total prices 100 and 50, the
            // totals are 180, 30 and 150.
            cusSalesOrderM.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            cusSalesOrderM.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            cusSalesOrderM.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            // With no document-level discount and no tax, the net amount equals the summed item
            // total price.
            cusSalesOrderM.DocumentNetAmount = cusSalesOrderM.DocumentItemTotalPrice;
            cusSalesOrderM.DocumentCentBalance = docHeader.DocumentCentBalance;
            // The final amount adds the request's cent balance: a net of 150 with a cent balance
            // of 0.02 gives 150.02.
            cusSalesOrderM.DocumentFinalAmount = cusSalesOrderM.DocumentNetAmount + cusSalesOrderM.DocumentCentBalance;
            // .Date drops the time of day, so a date sent with a time is stored at midnight of
            // that day.
            cusSalesOrderM.DocumentDate = docHeader.DocumentDate.Date;
            cusSalesOrderM.DeliveryDate = docHeader.DeliveryDate.Date;
            cusSalesOrderM.DocumentDiscountAmount = 0;
            cusSalesOrderM.DocumentDiscountType = "";
            // With GST disabled, the with-GST and without-GST variants carry the same figures and
            // the GST amounts are zero.
            cusSalesOrderM.DocumentItemDiscountAmountWithGST = cusSalesOrderM.DocumentItemDiscountTotal;
            cusSalesOrderM.DocumentItemDiscountAmountWithoutGST = cusSalesOrderM.DocumentItemDiscountTotal;
            cusSalesOrderM.DocumentItemGrossTotalWithGST = cusSalesOrderM.DocumentItemGrossTotal;
            cusSalesOrderM.DocumentItemGrossTotalWithoutGST = cusSalesOrderM.DocumentItemGrossTotal;
            cusSalesOrderM.DocumentItemGSTAmount = 0;
            cusSalesOrderM.DocumentItemLocalGSTAmount = 0;
            cusSalesOrderM.DocumentItemTotalPriceWithGST = cusSalesOrderM.DocumentItemTotalPrice;
            cusSalesOrderM.DocumentItemTotalPriceWithoutGST = cusSalesOrderM.DocumentItemTotalPrice;
            cusSalesOrderM.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            cusSalesOrderM.DocumentLocalDiscountAmount = 0;
            // The local final amount equals the computed final amount, 150.02 in the example
            // above.
            cusSalesOrderM.DocumentLocalFinalAmount = cusSalesOrderM.DocumentFinalAmount;
            cusSalesOrderM.DocumentLocalItemDiscountTotalWithGST = cusSalesOrderM.DocumentItemDiscountTotal;
            cusSalesOrderM.DocumentLocalItemDiscountTotalWithoutGST = cusSalesOrderM.DocumentItemDiscountTotal;
            cusSalesOrderM.DocumentLocalItemGrossTotal = cusSalesOrderM.DocumentItemGrossTotal;
            cusSalesOrderM.DocumentLocalItemGrossTotalWithGST = cusSalesOrderM.DocumentItemGrossTotal;
            cusSalesOrderM.DocumentLocalItemGrossTotalWithoutGST = cusSalesOrderM.DocumentItemGrossTotal;
            cusSalesOrderM.DocumentLocalItemTotalPrice = cusSalesOrderM.DocumentItemTotalPrice;
            // Unlike the other local totals, the local net amount is copied from the request
            // header instead of from the computed net amount.
            cusSalesOrderM.DocumentLocalNetAmount = docHeader.DocumentNetAmount;
            cusSalesOrderM.DocumentNote = "";
            // Remarks, references, extra remarks and ship-to fields are copied from the request
            // unchanged, while note, country and declaration fields are set to empty strings.
            cusSalesOrderM.DocumentRemark = docHeader.DocumentRemark;
            cusSalesOrderM.DocumentYourReference = docHeader.DocumentYourReference;
            cusSalesOrderM.EditBy = sysUserID;
            cusSalesOrderM.EditDate = DateTime.Now;
            cusSalesOrderM.ExportDeclarationNumber = "";
            cusSalesOrderM.ExtraRemark1 = docHeader.ExtraRemark1;
            cusSalesOrderM.ExtraRemark2 = docHeader.ExtraRemark2;
            cusSalesOrderM.ExtraRemark3 = docHeader.ExtraRemark3;
            cusSalesOrderM.ExtraRemark4 = docHeader.ExtraRemark4;
            // New orders start uncancelled and non-deposit, with GST, SLT and SVT disabled and
            // cent rounding on.
            cusSalesOrderM.IsCancel = "N";
            cusSalesOrderM.IsDepositTransaction = "N";
            cusSalesOrderM.IsEnableGST = "N";
            cusSalesOrderM.IsEnableSLT = "N";
            cusSalesOrderM.IsEnableSVT = "N";
            cusSalesOrderM.IsRoundCent = "Y";
            cusSalesOrderM.RefDocumentNo = docHeader.RefDocumentNo;
            cusSalesOrderM.ShipToAddress1 = docHeader.ShipToAddress1;
            cusSalesOrderM.ShipToAddress2 = docHeader.ShipToAddress2;
            cusSalesOrderM.ShipToAddress3 = docHeader.ShipToAddress3;
            cusSalesOrderM.ShipToAddress4 = docHeader.ShipToAddress4;
            cusSalesOrderM.ShipToAttention = docHeader.ShipToAttention;
            cusSalesOrderM.ShipToContact1 = docHeader.ShipToContact1;
            cusSalesOrderM.ShipToContact2 = docHeader.ShipToContact2;
            cusSalesOrderM.ShipToFax = docHeader.ShipToFax;
            cusSalesOrderM.ShipToPhone1 = docHeader.ShipToPhone1;
            cusSalesOrderM.ShipToPhone2 = docHeader.ShipToPhone2;
            cusSalesOrderM.ShipToRemark = docHeader.ShipToRemark;
            cusSalesOrderM.ShipToShipVia = docHeader.ShipToShipVia;
            cusSalesOrderM.SSTExemptionCertNumber = "";
            cusSalesOrderM.Stamp = 0;

            //Override if is need
            if ((isEnableAcDepartment == true) && !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
                cusSalesOrderM.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;


            //D 
            foreach (AcCusSalesOrderDSimple detRow in docDetails)
            {
                // arrStock holds the stock row whose sales accounts and barcode feed this detail.
                // It must end up with at least one entry, because the code below reads
                // arrStock[0].
                List<Acvw_AcStockCompany> arrStock = new List<Acvw_AcStockCompany>();
                // A row whose stock ID and UOM ID are both empty strings skips the lookup and gets
                // a new blank stock object; its account fields then decide whether the company's
                // default accounts apply. Null IDs do not take this branch and go to the query.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany noStock = new Acvw_AcStockCompany();
                    arrStock.Add(noStock);
                }
                else
                {
                    var paramAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: System.Data.DbType.String);
                    var paramAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: System.Data.DbType.String);
                    // The stock must belong to the location's company in the given unit of
                    // measure.
                    arrStock = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { paramAcCompanyID, paramAcStockID, paramAcStockUOMID });
                }
                // An empty result means the stock and UOM pair is unknown for this company. The
                // rule captures detRow, so its message names this row's IDs.
                if (arrStock.Count == 0)
                {
                    cusSalesOrderSimpleValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string PN = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string M = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ValidationFailure(PN, M, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                //Validate
                validationResult = cusSalesOrderSimpleValidator.Validate(request.CustomerSalesOrder);
                // Validating inside the loop stops at the first row with unknown stock, before any
                // later row is queried. A failing rule stays on the validator, so reaching this
                // point means every row so far was found.
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }

                AcCusSalesOrderD cusSalesOrderD = new AcCusSalesOrderD();
                // Each detail gets a fresh GUID as its key; detail IDs never come from the
                // request.
                cusSalesOrderD.AcCusSalesOrderDID = System.Guid.NewGuid().ToString();
                cusSalesOrderD.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
                // ItemNo is taken from the request as is and is not checked for duplicates or
                // gaps, though it also sets the display order and the order of rows in the
                // response.
                cusSalesOrderD.ItemNo = detRow.ItemNo;
                cusSalesOrderD.ItemDisplaySeq = detRow.ItemNo;
                cusSalesOrderD.AcCompanyID = locationAcCompanyID;
                cusSalesOrderD.AcStockID = detRow.AcStockID;
                cusSalesOrderD.AcStockUOMID = detRow.AcStockUOMID;
                // Unit price, quantity, gross, discount and total are copied from the row; gross
                // is not recomputed from price and quantity.
                cusSalesOrderD.ItemUnitPrice = detRow.ItemUnitPrice;
                cusSalesOrderD.ItemQuantity = detRow.ItemQuantity;
                cusSalesOrderD.ItemGrossTotal = detRow.ItemGrossTotal;
                cusSalesOrderD.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                cusSalesOrderD.ItemDiscountAmount = detRow.ItemDiscountAmount;
                cusSalesOrderD.ItemTotalPrice = detRow.ItemTotalPrice;
                // Rate 1 again, so each local item amount equals the request amount.
                cusSalesOrderD.ItemCurrencyRate = 1;
                cusSalesOrderD.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                cusSalesOrderD.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                cusSalesOrderD.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                cusSalesOrderD.ItemRemark1 = detRow.ItemRemark1;
                cusSalesOrderD.ItemRemark2 = "";
                // New details start unmatched, with empty match type and document and match item
                // 0.
                cusSalesOrderD.MatchIsActive = "N";
                cusSalesOrderD.MatchType = "";
                cusSalesOrderD.MatchDocumentNo = "";
                cusSalesOrderD.MatchItemNo = 0;
                cusSalesOrderD.CreateBy = sysUserID;
                cusSalesOrderD.CreateDate = DateTime.Now;
                cusSalesOrderD.EditBy = sysUserID;
                cusSalesOrderD.EditDate = DateTime.Now;
                cusSalesOrderD.Stamp = 0;
                cusSalesOrderD.AcTaxID = "";
                // Prices are flagged GST-inclusive at zero percent, so every with-GST and
                // without-GST amount equals the request value.
                cusSalesOrderD.ItemIsGSTInclusive = "Y";
                cusSalesOrderD.ItemIsCapitalGoods = "N";
                cusSalesOrderD.ItemGSTPercent = 0;
                cusSalesOrderD.ItemUnitPriceInput = detRow.ItemUnitPrice;
                cusSalesOrderD.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                cusSalesOrderD.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                cusSalesOrderD.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                cusSalesOrderD.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                cusSalesOrderD.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                cusSalesOrderD.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                cusSalesOrderD.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                cusSalesOrderD.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                cusSalesOrderD.ItemGSTAmount = 0;
                cusSalesOrderD.ItemLocalGSTAmount = 0;
                cusSalesOrderD.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                cusSalesOrderD.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                cusSalesOrderD.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                cusSalesOrderD.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                cusSalesOrderD.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                cusSalesOrderD.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                // The account follows the sign of the quantity. A negative quantity, such as -2,
                // takes the stock's sales-return account, while zero or positive takes the sales
                // account. A stock account that is null or empty falls back to the matching
                // company-setting account.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(arrStock[0].AccountNoSalesReturn))
                    {
                        cusSalesOrderD.AccountNoItem = arrStock[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        cusSalesOrderD.AccountNoItem = arrCompSetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(arrStock[0].AccountNoSales))
                    {
                        cusSalesOrderD.AccountNoItem = arrStock[0].AccountNoSales;
                    }
                    else
                    {
                        cusSalesOrderD.AccountNoItem = arrCompSetting[0].AccountNoSales;
                    }
                }

                //User Input Chart Of Account
                if ((isDetailAccountNoItem == true) && !string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    // A row's own account takes priority over both stock and company accounts; it
                    // was checked against the company's chart of accounts before this loop.
                    cusSalesOrderD.AccountNoItem = detRow.AccountNoItem;
                }

                // The GST account and the job always come from the company settings.
                cusSalesOrderD.AccountNoGST = arrCompSetting[0].AccountNoGSTOutputControl;
                // The detail department defaults to the company's. The next statement replaces it
                // with the row's department only when the header also names one, so a row
                // department sent without a header department is ignored.
                cusSalesOrderD.AcAccountDepartmentID = arrCompSetting[0].AcAccountDepartmentID;

                //Override if is need
                if ((isEnableAcDepartment == true) && !string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                    cusSalesOrderD.AcAccountDepartmentID = detRow.AcAccountDepartmentID;

                cusSalesOrderD.AcAccountJobID = arrCompSetting[0].AcAccountJobID;
                cusSalesOrderD.AcDocumentChannelID = "";
                cusSalesOrderD.AcDocumentChannelStoreID = "";
                cusSalesOrderD.AcDocumentChannelOrderID = "";
                cusSalesOrderD.AcDocumentChannelOrderItemID = "";
                cusSalesOrderD.AcTariffID = "";
                // For a row without stock, the barcode comes from the blank placeholder object.
                cusSalesOrderD.StockBarcode = arrStock[0].StockBarcode;
                cusSalesOrderD.ItemRemark3 = "";

                //Add into List
                cusSalesOrderDs.Add(cusSalesOrderD);
            }

            // Sets a 600-second command timeout on this connection for the commands that follow,
            // including the saves and the posting call.
            Db.SetCommandTimeout(600);
            // Header and details are saved in one transaction, so a failed detail save rolls back
            // the header too.
            var mTrans = Db.OpenTransaction();
            try
            {
                // OrmLite's Save inserts when no row has the primary key and updates otherwise;
                // after the duplicate probe above, the header is normally new here.
                Db.Save(cusSalesOrderM);
                foreach (AcCusSalesOrderD cusSalesOrderD in cusSalesOrderDs)
                {
                    // Details are saved one by one in list order, which is request row order.
                    Db.Save(cusSalesOrderD);
                }

                mTrans.Commit();
            }
            catch (Exception ex)
            {
                // After the rollback, the rule added here always fails, so the following Validate
                // always throws and the method never reaches posting.
                mTrans.Rollback();
                cusSalesOrderSimpleValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string PN = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    // The message puts two line breaks between the order number and the database
                    // error text.
                    string M = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(PN, M, docHeader.AcCusSalesOrderMID, "DocumentSaving");
                    context.AddFailure(failure);
                });
                // Validate reruns the validator's own rules on the same input, so normally only
                // the new save failure is reported.
                validationResult = cusSalesOrderSimpleValidator.Validate(request.CustomerSalesOrder);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }
            }

            // strPostingSteps names the step that was running when posting fails, so the message
            // can say which one; it is set before each command runs.
            string strPostingSteps = "";
            try
            {
                strPostingSteps = "Posting Document";
                var postCommand = Db.CreateCommand();
                // Posting runs after the commit and outside the transaction, so if it fails the
                // saved order stays in the database while the caller still receives an exception.
                postCommand.CommandText = "EXEC dbo.pfPostCusSalesOrder @DocumentNumber";
                postCommand.CommandType = System.Data.CommandType.Text;
                postCommand.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID));
                postCommand.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // This rule always fails, so a posting error always ends in a thrown validation
                // exception carrying the step name and error text.
                cusSalesOrderSimpleValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string PN = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string M = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(PN, M, docHeader.AcCusSalesOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                });
                validationResult = cusSalesOrderSimpleValidator.Validate(request.CustomerSalesOrder);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }
            }

            var response = new CustomerSalesOrderSimple();
            // The response is read back from the database after posting, so it shows the stored
            // rows rather than the request.
            response.DocumentHeader = Db.Single<AcCusSalesOrderMSimple>(x => x.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID);
            // Select with no filter loads every detail row, and the LINQ Where and OrderBy then
            // keep this order's rows in item-number order in memory.
            response.DocumentDetails = Db.Select<AcCusSalesOrderDSimple>().Where(o => o.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID).OrderBy(p => p.ItemNo).ToList();
            return new CreateCustomerSalesOrderSimpleResponse() { CustomerSalesOrder = response };
        }



        /// <summary>
        /// Cancels an order only when it exists and has no match entry with a positive matched
        /// quantity. The order is read before the check result is used, and those rows are what the
        /// response returns, even though the void procedures run afterwards.
        /// </summary>
        [RequiredPermissionAttribute("CustomerSalesOrder-Transaction.UPDATE")]
        public object Post(CancelCustomerSalesOrderSimple request)
        {
            //Define Object
            string strAcCusSalesOrderMID = request.AcCusSalesOrderMID;
            // The fixed user name is passed to the match void procedure and written to the edit
            // stamps.
            var SysUserID = "WEB API";

            //Check Validation
            ValidationResult validationResult = new ValidationResult();

            //Validation
            CustomerSalesOrderSimpleValidator cusSalesOrderSimpleValidator = new CustomerSalesOrderSimpleValidator();

            //Check Exists
            var existsCommand = Db.CreateCommand();
            existsCommand.CommandText = "SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
            existsCommand.CommandType = System.Data.CommandType.Text;
            var paramExists = Db.CreateParam("AcCusSalesOrderMID", strAcCusSalesOrderMID, typeof(string));
            existsCommand.Parameters.Add(paramExists);
            // Cancel reverses create's test: here the order must already exist.
            if (existsCommand.ExecuteScalar() == null)
            {
                cusSalesOrderSimpleValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string PN = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string M = string.Format("Record not exists. SalesOrder Number: {0}", strAcCusSalesOrderMID);
                    var failure = new ValidationFailure(PN, M, strAcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            //Check Record not Match
            var matchCommand = Db.CreateCommand();
            // Any match entry for this sales order with a positive total matched quantity blocks
            // the cancel; entries at zero do not.
            matchCommand.CommandText = "SELECT 1 As Record FROM AcCusSalesOrderMatchH WHERE DocumentNo = @AcCusSalesOrderMID AND DocumentType = 'Sales Order' AND TotalMatchQuantity > 0";
            matchCommand.CommandType = System.Data.CommandType.Text;
            var paramMatch = Db.CreateParam("AcCusSalesOrderMID", strAcCusSalesOrderMID, typeof(string));
            matchCommand.Parameters.Add(paramMatch);
            if (matchCommand.ExecuteScalar() != null)
            {
                cusSalesOrderSimpleValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string PN = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    string M = string.Format("Not allowed to cancel since record already been matched. SalesOrder Number: {0}", strAcCusSalesOrderMID);
                    var failure = new ValidationFailure(PN, M, strAcCusSalesOrderMID, "RecordMatched");
                    context.AddFailure(failure);
                });
            }

            //Get Data
            var response = new CustomerSalesOrderSimple();
            // Loaded before validation, so for a missing order the header is null while the
            // failure rule above still fires at Validate.
            response.DocumentHeader = Db.Single<AcCusSalesOrderMSimple>(x => x.AcCusSalesOrderMID == strAcCusSalesOrderMID);
            // Unlike create, the order filter is passed to Select here and so runs in the query.
            response.DocumentDetails = Db.Select<AcCusSalesOrderDSimple>(x => x.AcCusSalesOrderMID == strAcCusSalesOrderMID).OrderBy(p => p.ItemNo).ToList();

            //Validate
            validationResult = cusSalesOrderSimpleValidator.Validate(response);
            // Validation runs against the loaded response rather than a request body; the added
            // probe rules ignore their input, so the probes decide the outcome together with the
            // validator's own rules.
            if (!validationResult.IsValid)
            {
                throw validationResult.ToException();
            }

            // From here on, the probes have found the order existing and unmatched.
            try
            {
                //Void Match Document
                var matchVoidCommand = Db.CreateCommand();
                // Both void steps are stored procedures keyed by the document number and the fixed
                // document type Sales Order; the match void also receives the user name.
                matchVoidCommand.CommandText = "pfAcDocumentMatchHVoidDocument";
                matchVoidCommand.CommandType = System.Data.CommandType.StoredProcedure;
                var param1 = Db.CreateParam("DocumentNo", strAcCusSalesOrderMID);
                var param2 = Db.CreateParam("DocumentType", "Sales Order");
                var param3 = Db.CreateParam("AcUserID", SysUserID);
                matchVoidCommand.Parameters.Add(param1);
                matchVoidCommand.Parameters.Add(param2);
                matchVoidCommand.Parameters.Add(param3);
                // The picking void starts only if the match void did not throw.
                matchVoidCommand.ExecNonQuery();

                //Void Picking Document
                var pickingVoidCommand = Db.CreateCommand();
                pickingVoidCommand.CommandText = "pfAcWMSBCSCancelVoidDocument";
                pickingVoidCommand.CommandType = System.Data.CommandType.StoredProcedure;
                var param4 = Db.CreateParam("DocumentNo", strAcCusSalesOrderMID);
                var param5 = Db.CreateParam("DocumentType", "Sales Order");
                pickingVoidCommand.Parameters.Add(param4);
                pickingVoidCommand.Parameters.Add(param5);
                pickingVoidCommand.ExecNonQuery();

                //Update Date
                StringBuilder sqlStatement = new StringBuilder();
                // Two statements in one command text stamp EditBy and the server's current time on
                // the header and on all of its detail rows.
                sqlStatement.AppendLine("UPDATE AcCusSalesOrderM SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID");
                sqlStatement.AppendLine("UPDATE AcCusSalesOrderD SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID");
                var updateCommand = Db.CreateCommand();
                updateCommand.CommandText = sqlStatement.ToString();
                updateCommand.CommandType = System.Data.CommandType.Text;
                var param6 = Db.CreateParam("AcCusSalesOrderMID", strAcCusSalesOrderMID);
                var param7 = Db.CreateParam("EditBy", SysUserID);
                updateCommand.Parameters.Add(param6);
                updateCommand.Parameters.Add(param7);
                // A failure in any of the three steps skips the steps after it; the steps already
                // run are not undone in this method.
                updateCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Any error from the void procedures or the stamp update is reported under
                // DocumentPosting. The rule always fails, so the method throws and does not return
                // the response.
                cusSalesOrderSimpleValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string PN = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string M = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", strAcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(PN, M, strAcCusSalesOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                });
                validationResult = cusSalesOrderSimpleValidator.Validate(response);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }
            }

            // The response holds the rows read before the void procedures ran.
            return new CancelCustomerSalesOrderSimpleResponse() { CustomerSalesOrder = response };
        }


        /// <summary>
        /// Replaces an existing, unmatched order with the request's content under the same document
        /// number. It runs the same probes and record building as create, then unposts and deletes
        /// the old order, saves and commits the new records, and posts again.
        /// </summary>
        [RequiredPermissionAttribute("CustomerSalesOrder-Transaction.UPDATE")]
        public object Post(ReCreateCustomerSalesOrderSimple request)
        {
            //Define Object
            AcCusSalesOrderMSimple docHeader = request.CustomerSalesOrder.DocumentHeader.ConvertTo<AcCusSalesOrderMSimple>();
            List<AcCusSalesOrderDSimple> docDetails = request.CustomerSalesOrder.DocumentDetails.ConvertTo<List<AcCusSalesOrderDSimple>>();

            AcCusSalesOrderM cusSalesOrderM = new AcCusSalesOrderM();
            List<AcCusSalesOrderD> cusSalesOrderDs = new List<AcCusSalesOrderD>();

            //Check Validation
            CustomerSalesOrderSimple_Add_Validator cusSalesOrderSimpleValidatorHeader = new CustomerSalesOrderSimple_Add_Validator();
            ValidationResult validationResult = new ValidationResult();
            // Same header validation as create, run before any query.
            validationResult = cusSalesOrderSimpleValidatorHeader.Validate(request.CustomerSalesOrder);

            if (!validationResult.IsValid)
            {
                throw validationResult.ToException();
            }

            //Validation
            CustomerSalesOrderSimpleValidator cusSalesOrderSimpleValidator = new CustomerSalesOrderSimpleValidator();

            //Check Exists
            var existsCommand = Db.CreateCommand();
            existsCommand.CommandText = "SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
            existsCommand.CommandType = System.Data.CommandType.Text;
            var paramExists = Db.CreateParam("AcCusSalesOrderMID", docHeader.AcCusSalesOrderMID, typeof(string));
            existsCommand.Parameters.Add(paramExists);
            // Here a null result is the failure: re-create requires the order to exist.
            if (existsCommand.ExecuteScalar() == null)
            {
                cusSalesOrderSimpleValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string PN = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string M = string.Format("Record not exists. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    var failure = new ValidationFailure(PN, M, docHeader.AcCusSalesOrderMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }

            //Check Record not Match
            var matchCommand = Db.CreateCommand();
            // Matching blocks re-create as it blocks cancel; the document type is passed as a
            // parameter here instead of sitting in the SQL text.
            matchCommand.CommandText = "SELECT TOP 1 DocumentNo FROM AcCusSalesOrderMatchH WHERE TotalMatchQuantity > 0 AND DocumentType = @DocumentType AND DocumentNo = @DocumentNo";
            matchCommand.CommandType = System.Data.CommandType.Text;
            var paramDocumentNo = Db.CreateParam("DocumentNo", docHeader.AcCusSalesOrderMID, typeof(string));
            var paramDocumentType = Db.CreateParam("DocumentType", "Sales Order", typeof(string));
            matchCommand.Parameters.Add(paramDocumentNo);
            matchCommand.Parameters.Add(paramDocumentType);
            // ExecuteScalar returns a document number when a matched entry exists and null
            // otherwise.
            if (matchCommand.ExecuteScalar() != null)
            {
                cusSalesOrderSimpleValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string PN = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    string M = string.Format("Record being matched. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    var failure = new ValidationFailure(PN, M, docHeader.AcCusSalesOrderMID, "RecordMatched");
                    context.AddFailure(failure);
                });
            }

            //Check Location if not exists
            var locationCommand = Db.CreateCommand();
            locationCommand.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            locationCommand.CommandType = System.Data.CommandType.Text;
            var paramLocation = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            locationCommand.Parameters.Add(paramLocation);
            if (locationCommand.ExecuteScalar() == null)
            {
                cusSalesOrderSimpleValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string PN = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string M = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var failure = new ValidationFailure(PN, M, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            //Check if Customer not Exists
            var customerCommand = Db.CreateCommand();
            customerCommand.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            customerCommand.CommandType = System.Data.CommandType.Text;
            var paramCustomer = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, typeof(string));
            customerCommand.Parameters.Add(paramCustomer);
            if (customerCommand.ExecuteScalar() == null)
            {
                cusSalesOrderSimpleValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string PN = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string M = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    var failure = new ValidationFailure(PN, M, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            // Same salesman rule as create: only a null ID skips the lookup, and a non-null one
            // replaces the customer's default.
            bool isEnableSalesman = false;
            if (docHeader.AcSalesmanID == null)
            {
                isEnableSalesman = false;
            }
            else
            {
                isEnableSalesman = true;
                //Check if Salesman not Exists
                var salesmanCommand = Db.CreateCommand();
                salesmanCommand.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                salesmanCommand.CommandType = System.Data.CommandType.Text;
                var paramSalesman = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID, typeof(string));
                salesmanCommand.Parameters.Add(paramSalesman);
                if (salesmanCommand.ExecuteScalar() == null)
                {
                    cusSalesOrderSimpleValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string PN = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string M = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        var failure = new ValidationFailure(PN, M, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }

            //Company System Setting
            bool isEnableAcDepartment = !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID);
            if (isEnableAcDepartment == true)
            {
                CheckDepartmentIDIsExist(request.CustomerSalesOrder, ref cusSalesOrderSimpleValidator);
            }

            //Check DetailAccountNoItem
            bool isDetailAccountNoItem = false;
            foreach (AcCusSalesOrderDSimple docDetail in docDetails)
            {
                if (string.IsNullOrWhiteSpace(docDetail.AccountNoItem))
                {
                    continue;
                }
                else
                {
                    isDetailAccountNoItem = true;
                    break;
                }
            }
            if (isDetailAccountNoItem == true)
            {
                CheckDetailAccountNoItemIsExist(request.CustomerSalesOrder, ref cusSalesOrderSimpleValidator);
            }

            //Validate
            validationResult = cusSalesOrderSimpleValidator.Validate(request.CustomerSalesOrder);
            // All probe failures are thrown here, before the original order is touched.
            if (!validationResult.IsValid)
            {
                throw validationResult.ToException();
            }

            var paramAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: System.Data.DbType.String);
            // The location's company selects the settings and filters the stock lookups, as in
            // create.
            var locationAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { paramAcLocationID });
            var sysUserID = "WEB API";

            List<AcCompanySystemSetting> arrCompSetting = null;
            var paramAcCompanyID = Db.CreateParam("AcCompanyID", locationAcCompanyID, dbType: System.Data.DbType.String);
            arrCompSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { paramAcCompanyID });

            List<AcCustomer> arrCus = null;
            var paramAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, dbType: System.Data.DbType.String);
            arrCus = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new[] { paramAcCustomerID });

            //M
            cusSalesOrderM.AcAccountDepartmentID = arrCompSetting[0].AcAccountDepartmentID;
            cusSalesOrderM.AcAccountJobID = arrCompSetting[0].AcAccountJobID;
            cusSalesOrderM.AcCompanyID = locationAcCompanyID;
            cusSalesOrderM.AccountNoDiscount = arrCompSetting[0].AccountNoSalesDiscount;
            cusSalesOrderM.AccountNoTax = arrCompSetting[0].AccountNoSalesTax;
            cusSalesOrderM.AccountNoTrade = arrCompSetting[0].AccountNoTradeDebtorControl;
            cusSalesOrderM.AcCountryID = "";
            cusSalesOrderM.AcCurrencyID = arrCus[0].AcCurrencyID;
            cusSalesOrderM.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
            cusSalesOrderM.AcCustomerID = docHeader.AcCustomerID;
            cusSalesOrderM.AcLocationID = docHeader.AcLocationID;
            if (isEnableSalesman)
            {
                cusSalesOrderM.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                cusSalesOrderM.AcSalesmanID = arrCus[0].AcSalesmanID;
            }
            cusSalesOrderM.AcTermID = arrCus[0].AcTermID;
            cusSalesOrderM.CreateBy = sysUserID;
            cusSalesOrderM.CreateDate = DateTime.Now;
            cusSalesOrderM.CurrencyRate = 1;
            // Totals are recomputed from the new rows exactly as in create, so no totals are
            // carried over from the old order.
            cusSalesOrderM.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            cusSalesOrderM.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            cusSalesOrderM.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            cusSalesOrderM.DocumentNetAmount = cusSalesOrderM.DocumentItemTotalPrice;
            cusSalesOrderM.DocumentCentBalance = docHeader.DocumentCentBalance;
            cusSalesOrderM.DocumentFinalAmount = cusSalesOrderM.DocumentNetAmount + cusSalesOrderM.DocumentCentBalance;
            cusSalesOrderM.DocumentDate = docHeader.DocumentDate.Date;
            cusSalesOrderM.DeliveryDate = docHeader.DeliveryDate.Date;
            cusSalesOrderM.DocumentDiscountAmount = 0;
            cusSalesOrderM.DocumentDiscountType = "";
            cusSalesOrderM.DocumentItemDiscountAmountWithGST = cusSalesOrderM.DocumentItemDiscountTotal;
            cusSalesOrderM.DocumentItemDiscountAmountWithoutGST = cusSalesOrderM.DocumentItemDiscountTotal;
            cusSalesOrderM.DocumentItemGrossTotalWithGST = cusSalesOrderM.DocumentItemGrossTotal;
            cusSalesOrderM.DocumentItemGrossTotalWithoutGST = cusSalesOrderM.DocumentItemGrossTotal;
            cusSalesOrderM.DocumentItemGSTAmount = 0;
            cusSalesOrderM.DocumentItemLocalGSTAmount = 0;
            cusSalesOrderM.DocumentItemTotalPriceWithGST = cusSalesOrderM.DocumentItemTotalPrice;
            cusSalesOrderM.DocumentItemTotalPriceWithoutGST = cusSalesOrderM.DocumentItemTotalPrice;
            cusSalesOrderM.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            cusSalesOrderM.DocumentLocalDiscountAmount = 0;
            // Unlike create, the local final amount comes from the request header, while
            // DocumentFinalAmount is still computed from the row sums.
            cusSalesOrderM.DocumentLocalFinalAmount = docHeader.DocumentFinalAmount;
            cusSalesOrderM.DocumentLocalItemDiscountTotalWithGST = cusSalesOrderM.DocumentItemDiscountTotal;
            cusSalesOrderM.DocumentLocalItemDiscountTotalWithoutGST = cusSalesOrderM.DocumentItemDiscountTotal;
            cusSalesOrderM.DocumentLocalItemGrossTotal = cusSalesOrderM.DocumentItemGrossTotal;
            cusSalesOrderM.DocumentLocalItemGrossTotalWithGST = cusSalesOrderM.DocumentItemGrossTotal;
            cusSalesOrderM.DocumentLocalItemGrossTotalWithoutGST = cusSalesOrderM.DocumentItemGrossTotal;
            cusSalesOrderM.DocumentLocalItemTotalPrice = cusSalesOrderM.DocumentItemTotalPrice;
            cusSalesOrderM.DocumentLocalNetAmount = docHeader.DocumentNetAmount;
            cusSalesOrderM.DocumentNote = "";
            cusSalesOrderM.DocumentRemark = docHeader.DocumentRemark;
            cusSalesOrderM.DocumentYourReference = docHeader.DocumentYourReference;
            cusSalesOrderM.EditBy = sysUserID;
            cusSalesOrderM.EditDate = DateTime.Now;
            cusSalesOrderM.ExportDeclarationNumber = "";
            cusSalesOrderM.ExtraRemark1 = docHeader.ExtraRemark1;
            cusSalesOrderM.ExtraRemark2 = docHeader.ExtraRemark2;
            cusSalesOrderM.ExtraRemark3 = docHeader.ExtraRemark3;
            cusSalesOrderM.ExtraRemark4 = docHeader.ExtraRemark4;
            cusSalesOrderM.IsCancel = "N";
            cusSalesOrderM.IsDepositTransaction = "N";
            cusSalesOrderM.IsEnableGST = "N";
            cusSalesOrderM.IsEnableSLT = "N";
            cusSalesOrderM.IsEnableSVT = "N";
            cusSalesOrderM.IsRoundCent = "Y";
            cusSalesOrderM.RefDocumentNo = docHeader.RefDocumentNo;
            cusSalesOrderM.ShipToAddress1 = docHeader.ShipToAddress1;
            cusSalesOrderM.ShipToAddress2 = docHeader.ShipToAddress2;
            cusSalesOrderM.ShipToAddress3 = docHeader.ShipToAddress3;
            cusSalesOrderM.ShipToAddress4 = docHeader.ShipToAddress4;
            cusSalesOrderM.ShipToAttention = docHeader.ShipToAttention;
            cusSalesOrderM.ShipToContact1 = docHeader.ShipToContact1;
            cusSalesOrderM.ShipToContact2 = docHeader.ShipToContact2;
            cusSalesOrderM.ShipToFax = docHeader.ShipToFax;
            cusSalesOrderM.ShipToPhone1 = docHeader.ShipToPhone1;
            cusSalesOrderM.ShipToPhone2 = docHeader.ShipToPhone2;
            cusSalesOrderM.ShipToRemark = docHeader.ShipToRemark;
            cusSalesOrderM.ShipToShipVia = docHeader.ShipToShipVia;
            cusSalesOrderM.SSTExemptionCertNumber = "";
            cusSalesOrderM.Stamp = 0;

            //Override if is need
            if ((isEnableAcDepartment == true) && !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
                cusSalesOrderM.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;


            //D 
            foreach (AcCusSalesOrderDSimple detRow in docDetails)
            {
                // Same stock handling as create: blank stock and UOM IDs get a placeholder, and an
                // unknown pair fails at the next Validate.
                List<Acvw_AcStockCompany> arrStock = new List<Acvw_AcStockCompany>();
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany noStock = new Acvw_AcStockCompany();
                    arrStock.Add(noStock);
                }
                else
                {
                    var paramAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: System.Data.DbType.String);
                    var paramAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: System.Data.DbType.String);
                    arrStock = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { paramAcCompanyID, paramAcStockID, paramAcStockUOMID });
                }
                if (arrStock.Count == 0)
                {
                    cusSalesOrderSimpleValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string PN = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string M = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ValidationFailure(PN, M, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                //Validate
                validationResult = cusSalesOrderSimpleValidator.Validate(request.CustomerSalesOrder);
                // As in create, the first unknown stock row throws before later rows are looked
                // up, and so before anything is deleted.
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }

                AcCusSalesOrderD cusSalesOrderD = new AcCusSalesOrderD();
                // Every detail of the re-created order gets a new GUID; no key from the old
                // details is reused.
                cusSalesOrderD.AcCusSalesOrderDID = System.Guid.NewGuid().ToString();
                cusSalesOrderD.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
                cusSalesOrderD.ItemNo = detRow.ItemNo;
                cusSalesOrderD.ItemDisplaySeq = detRow.ItemNo;
                cusSalesOrderD.AcCompanyID = locationAcCompanyID;
                cusSalesOrderD.AcStockID = detRow.AcStockID;
                cusSalesOrderD.AcStockUOMID = detRow.AcStockUOMID;
                cusSalesOrderD.ItemUnitPrice = detRow.ItemUnitPrice;
                cusSalesOrderD.ItemQuantity = detRow.ItemQuantity;
                cusSalesOrderD.ItemGrossTotal = detRow.ItemGrossTotal;
                cusSalesOrderD.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                cusSalesOrderD.ItemDiscountAmount = detRow.ItemDiscountAmount;
                cusSalesOrderD.ItemTotalPrice = detRow.ItemTotalPrice;
                cusSalesOrderD.ItemCurrencyRate = 1;
                cusSalesOrderD.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                cusSalesOrderD.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                cusSalesOrderD.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                cusSalesOrderD.ItemRemark1 = detRow.ItemRemark1;
                cusSalesOrderD.ItemRemark2 = "";
                cusSalesOrderD.MatchIsActive = "N";
                cusSalesOrderD.MatchType = "";
                cusSalesOrderD.MatchDocumentNo = "";
                cusSalesOrderD.MatchItemNo = 0;
                cusSalesOrderD.CreateBy = sysUserID;
                cusSalesOrderD.CreateDate = DateTime.Now;
                cusSalesOrderD.EditBy = sysUserID;
                cusSalesOrderD.EditDate = DateTime.Now;
                cusSalesOrderD.Stamp = 0;
                cusSalesOrderD.AcTaxID = "";
                cusSalesOrderD.ItemIsGSTInclusive = "Y";
                cusSalesOrderD.ItemIsCapitalGoods = "N";
                cusSalesOrderD.ItemGSTPercent = 0;
                cusSalesOrderD.ItemUnitPriceInput = detRow.ItemUnitPrice;
                cusSalesOrderD.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                cusSalesOrderD.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                cusSalesOrderD.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                cusSalesOrderD.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                cusSalesOrderD.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                cusSalesOrderD.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                cusSalesOrderD.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                cusSalesOrderD.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                cusSalesOrderD.ItemGSTAmount = 0;
                cusSalesOrderD.ItemLocalGSTAmount = 0;
                cusSalesOrderD.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                cusSalesOrderD.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                cusSalesOrderD.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                cusSalesOrderD.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                cusSalesOrderD.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                cusSalesOrderD.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(arrStock[0].AccountNoSalesReturn))
                    {
                        cusSalesOrderD.AccountNoItem = arrStock[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        cusSalesOrderD.AccountNoItem = arrCompSetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(arrStock[0].AccountNoSales))
                    {
                        cusSalesOrderD.AccountNoItem = arrStock[0].AccountNoSales;
                    }
                    else
                    {
                        cusSalesOrderD.AccountNoItem = arrCompSetting[0].AccountNoSales;
                    }
                }

                //User Input Chart Of Account
                if ((isDetailAccountNoItem == true) && !string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    cusSalesOrderD.AccountNoItem = detRow.AccountNoItem;
                }

                cusSalesOrderD.AccountNoGST = arrCompSetting[0].AccountNoGSTOutputControl;
                cusSalesOrderD.AcAccountDepartmentID = arrCompSetting[0].AcAccountDepartmentID;

                //Override if is need
                if ((isEnableAcDepartment == true) && !string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                    cusSalesOrderD.AcAccountDepartmentID = detRow.AcAccountDepartmentID;

                cusSalesOrderD.AcAccountJobID = arrCompSetting[0].AcAccountJobID;
                cusSalesOrderD.AcDocumentChannelID = "";
                cusSalesOrderD.AcDocumentChannelStoreID = "";
                cusSalesOrderD.AcDocumentChannelOrderID = "";
                cusSalesOrderD.AcDocumentChannelOrderItemID = "";
                cusSalesOrderD.AcTariffID = "";
                cusSalesOrderD.StockBarcode = arrStock[0].StockBarcode;
                cusSalesOrderD.ItemRemark3 = "";

                //Add into List
                cusSalesOrderDs.Add(cusSalesOrderD);
            }

            //Delete Orginal Document and Redraft
            var mTrans = Db.OpenTransaction();
            try
            {
                // Every check runs before this point, so a rejected request never deletes the
                // original. The unposting procedure runs first, while the order rows still exist.
                // Files, details and header are then removed inside the transaction of the save
                // below.
                StringBuilder sb = new StringBuilder();
                // The batch wraps the unposting call and three deletes in its own BEGIN TRAN and
                // COMMIT TRAN, deleting in the order files, details, header.
                sb.AppendLine("BEGIN TRAN");
                sb.AppendLine("EXEC dbo.pfPostCusSalesOrderDelete @DocumentNumber ");
                // Rows in AcCusSalesOrderFile for this order are deleted, and nothing in this
                // method recreates them.
                sb.AppendLine("DELETE AcCusSalesOrderFile WHERE AcCusSalesOrderMID = @DocumentNumber ");
                sb.AppendLine("DELETE AcCusSalesOrderD WHERE AcCusSalesOrderMID = @DocumentNumber ");
                sb.AppendLine("DELETE AcCusSalesOrderM WHERE AcCusSalesOrderMID = @DocumentNumber ");
                sb.AppendLine("COMMIT TRAN");

                var deleteCommand = Db.CreateCommand();
                deleteCommand.CommandText = sb.ToString();
                deleteCommand.CommandType = System.Data.CommandType.Text;
                // The single DocumentNumber parameter serves every statement in the batch.
                var paramDocumentNumber = Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID);
                deleteCommand.Parameters.Add(paramDocumentNumber);
                // A missing or matched order has already made the method throw, so this batch runs
                // only for an order the probes found existing and unmatched.
                deleteCommand.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // A failure here rolls back mTrans, and the always-failing rule below makes the
                // method throw, so no save is attempted.
                mTrans.Rollback();
                cusSalesOrderSimpleValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string PN = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string M = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(PN, M, docHeader.AcCusSalesOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                });
                validationResult = cusSalesOrderSimpleValidator.Validate(request.CustomerSalesOrder);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }
            }

            //Save Document
            Db.SetCommandTimeout(600);
            // The new header and details are saved in the transaction of the delete batch above.
            try
            {
                // The rebuilt header reuses the deleted order's number.
                Db.Save(cusSalesOrderM);
                foreach (AcCusSalesOrderD cusSalesOrderD in cusSalesOrderDs)
                {
                    Db.Save(cusSalesOrderD);
                }

                mTrans.Commit();
            }
            catch (Exception ex)
            {
                // If a save fails, the rollback and an always-failing rule make the method throw
                // with the database error text.
                mTrans.Rollback();
                cusSalesOrderSimpleValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string PN = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    string M = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(PN, M, docHeader.AcCusSalesOrderMID, "DocumentSaving");
                    context.AddFailure(failure);
                });
                validationResult = cusSalesOrderSimpleValidator.Validate(request.CustomerSalesOrder);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }
            }

            // strPostingSteps moves from Posting Document to Posting WMS Export, so a failure
            // names the step that raised it, for example Document failed to post at [Posting WMS
            // Export].
            string strPostingSteps = "";
            try
            {
                //Posting
                strPostingSteps = "Posting Document";
                var postCommand = Db.CreateCommand();
                // Posting the new rows runs after the commit, as in create.
                postCommand.CommandText = "EXEC dbo.pfPostCusSalesOrder @DocumentNumber";
                postCommand.CommandType = System.Data.CommandType.Text;
                postCommand.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID));
                postCommand.ExecNonQuery();

                //LogisticManagement - WMSBCSExport - Remove
                strPostingSteps = "Posting WMS Export";
                var wmsCommand = Db.CreateCommand();
                // The second step runs only after posting succeeded, with the fixed document type
                // and the order number.
                wmsCommand.CommandText = "EXEC dbo.pfAcWMSBCSExportRemove @DocumentType, @DocumentNo";
                wmsCommand.CommandType = System.Data.CommandType.Text;
                wmsCommand.Parameters.Add(Db.CreateParam("DocumentType", "Sales Order"));
                wmsCommand.Parameters.Add(Db.CreateParam("DocumentNo", docHeader.AcCusSalesOrderMID));
                wmsCommand.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // A failure in either step leaves the new order saved and committed; the method
                // still throws.
                cusSalesOrderSimpleValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string PN = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string M = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(PN, M, docHeader.AcCusSalesOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                });
                validationResult = cusSalesOrderSimpleValidator.Validate(request.CustomerSalesOrder);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }
            }

            var response = new CustomerSalesOrderSimple();
            // As in create, the response is read back after posting and wrapped in the create
            // response type.
            response.DocumentHeader = Db.Single<AcCusSalesOrderMSimple>(x => x.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID);
            response.DocumentDetails = Db.Select<AcCusSalesOrderDSimple>().Where(o => o.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID).OrderBy(p => p.ItemNo).ToList();
            return new CreateCustomerSalesOrderSimpleResponse() { CustomerSalesOrder = response };
        }

        /// <summary>
        /// Adds a failing rule for the header department and for each detail department that does
        /// not exist. Blank or null detail departments are skipped. Callers use it only when the
        /// header names a department.
        /// </summary>
        void CheckDepartmentIDIsExist(CustomerSalesOrderSimple salesOrderSimple, ref CustomerSalesOrderSimpleValidator validator)
        {
            // Reads the request object as sent, not the converted copies used by the Post methods.
            AcCusSalesOrderMSimple docHeader = salesOrderSimple.DocumentHeader;
            List<AcCusSalesOrderDSimple> docDetails = salesOrderSimple.DocumentDetails;

            var headerAcAccountDepartmentID = docHeader.AcAccountDepartmentID;

            // The header check repeats the callers' blank test, so a call with a blank header
            // department checks only the rows.
            if (!string.IsNullOrWhiteSpace(headerAcAccountDepartmentID))
            {
                // A null from the probe means no department row has this ID.
                if (this.DatabaseIsExist_AcAccountDepartmentID(headerAcAccountDepartmentID) == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string PN = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string M = string.Format("AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0}", docHeader.AcAccountDepartmentID);
                        // The attempted value here is the department ID, whereas the Post methods'
                        // failures carry the order number.
                        var failure = new ValidationFailure(PN, M, docHeader.AcAccountDepartmentID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }

            // Each row is checked on its own, so several unknown departments give several failures
            // in one response.
            foreach (AcCusSalesOrderDSimple detailRow in docDetails)
            {
                // itemNo and detailAcAccountDepartmentID are locals of the loop body, so each
                // added rule keeps its own row's values when Validate runs it later. For a row
                // with ItemNo 3 and unknown department D9, the message ends with D9 ItemNo: 3.
                var itemNo = detailRow.ItemNo;
                var detailAcAccountDepartmentID = detailRow.AcAccountDepartmentID;

                // The blank test comes first and && short-circuits, so blank rows never reach the
                // database.
                if (!string.IsNullOrWhiteSpace(detailAcAccountDepartmentID) && DatabaseIsExist_AcAccountDepartmentID(detailAcAccountDepartmentID) == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string PN = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string M = string.Format("Detail's AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0} ItemNo: {1}", detailAcAccountDepartmentID, itemNo.ToString());
                        var failure = new ValidationFailure(PN, M, detailAcAccountDepartmentID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }
        }

        /// <summary>
        /// Adds a failing rule for every detail account that is not in the chart of accounts of the
        /// location's company. Rows with no account of their own are skipped.
        /// </summary>
        void CheckDetailAccountNoItemIsExist(CustomerSalesOrderSimple salesOrderSimple, ref CustomerSalesOrderSimpleValidator validator)
        {
            List<AcCusSalesOrderDSimple> docDetails = salesOrderSimple.DocumentDetails;

            var paramAcLocationID = Db.CreateParam("AcLocationID", salesOrderSimple.DocumentHeader.AcLocationID, dbType: System.Data.DbType.String);
            // The company is looked up from the location here because the Post methods read it
            // only after validation; an unknown location already has its own failure on the
            // validator.
            var companyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { paramAcLocationID });

            foreach (AcCusSalesOrderDSimple detailRow in docDetails)
            {
                var itemNo = detailRow.ItemNo;
                var detailAccountNoItem = detailRow.AccountNoItem;
                var AcCompanyID = companyID;

                // Accounts are checked only within the location's company, so an account number
                // that exists only under another company still fails.
                if (!string.IsNullOrWhiteSpace(detailAccountNoItem) && DatabaseIsExist_DetailAccountNoItem(detailAccountNoItem, AcCompanyID) == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string PN = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string M = string.Format("Detail's AccountNoItem not exists. AccountNoItem ID: {0} ItemNo: {1}", detailAccountNoItem, itemNo.ToString());
                        var failure = new ValidationFailure(PN, M, detailAccountNoItem, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }
        }

        /// <summary>
        /// Returns the ExecuteScalar result of a SELECT 1 probe: non-null when a department row
        /// with this ID exists, null otherwise. Callers only compare it with null.
        /// </summary>
        object DatabaseIsExist_AcAccountDepartmentID(string deparmentID)
        {
            var command = Db.CreateCommand();
            command.CommandText = "SELECT 1 As Record FROM AcAccountDepartment WHERE AcAccountDepartmentID = @AcAccountDepartmentID";
            command.CommandType = System.Data.CommandType.Text;
            var param1 = Db.CreateParam("AcAccountDepartmentID", deparmentID, typeof(string));
            command.Parameters.Add(param1);
            return command.ExecuteScalar();
        }

        /// <summary>
        /// Same probe for a chart account, matched on both account number and company; null means
        /// no such account for that company.
        /// </summary>
        object DatabaseIsExist_DetailAccountNoItem(string AccountNoItem, string AcCompanyID)
        {
            var command = Db.CreateCommand();
            command.CommandText = "SELECT 1 As Record FROM AcAccountChart WHERE AccountNo = @AccountNo AND AcCompanyID = @AcCompanyID";
            command.CommandType = System.Data.CommandType.Text;
            var param1 = Db.CreateParam("AccountNo", AccountNoItem, typeof(string));
            var param2 = Db.CreateParam("AcCompanyID", AcCompanyID, typeof(string));
            command.Parameters.Add(param1);
            command.Parameters.Add(param2);
            return command.ExecuteScalar();
        }
    }
}
