/*
 * Creates and replaces customer sales orders with Singapore GST fields, each identified by a
 * caller-supplied order number. Each handler copies the request into header and line shapes and
 * runs the basic validator. It then queries the database for every referenced record and, for each
 * problem found, adds a rule that always fails to one shared validator, which is validated and
 * thrown as an exception. Passing orders are built from the request plus defaults from company
 * settings (found through the location), the customer and the stock records, then saved in a
 * transaction and posted through a stored procedure. The replace handler also requires an
 * existing, unmatched order, which it reverses and deletes before saving the new rows. The private
 * helpers add department, job and line-account rules to the same validator, using single-row
 * existence queries that return null when nothing matches.
 */
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ServiceStack;
using ServiceStack.OrmLite;
using System.Data;
using ServiceStack.FluentValidation.Results;


namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every operation on this service needs an authenticated session, and each handler below also
    /// demands its own permission through RequiredPermission, ADD for creating and UPDATE for
    /// replacing.
    /// </summary>
    [Authenticate]
    public class CustomerSalesOrdersSimple_GST_SGP_Service : Service
    {
        private const int PageCount = 20;

        /// <summary>
        /// Creates an order whose number must not exist yet. Checks run in stages: basic rules
        /// first, then header lookups, then each line, and only an order passing every stage is
        /// saved, posted and returned. The response is read back from the database rather than
        /// echoed from the request, so it shows the stored values, including the generated line ids
        /// and the defaults filled in here.
        /// </summary>
        [RequiredPermission("CustomerSalesOrder-Transaction.ADD")]
        public object Post(CreateCustomerSalesOrderSimple_GST_SGP request)
        {
            OrmLiteConfig.SetCommandTimeout(Db, 600);    //600 = 10 minute, 1800 = 30 minute

            // ConvertTo copies properties with matching names into the _SGP header and line types.
            // The rest of this method reads these copies, while the validators and the helper
            // checks are given request.CustomerSalesOrder itself.
            AcCusSalesOrderMSimple_GST_SGP docHeader
                = request.CustomerSalesOrder.DocumentHeader.ConvertTo<AcCusSalesOrderMSimple_GST_SGP>();
            List<AcCusSalesOrderDSimple_GST_SGP> arrDocDetail
                = request.CustomerSalesOrder.DocumentDetails.ConvertTo<List<AcCusSalesOrderDSimple_GST_SGP>>();

            //Variable for new records insertion
            AcCusSalesOrderM newDocHeader = new AcCusSalesOrderM();
            // Filled one stored line per request line inside the details loop; nothing is written
            // to the database until every line has passed its checks.
            List<AcCusSalesOrderD> arrNewDocDetail = new List<AcCusSalesOrderD>();

            //Validation for Header
            CustomerSalesOrderSimple_GST_SGP_Add_Validator headerBasicValidator = new CustomerSalesOrderSimple_GST_SGP_Add_Validator();
            ValidationResult vResult = new ServiceStack.FluentValidation.Results.ValidationResult();
            // The basic rules run before any database query, so a request that fails them costs no
            // lookup and never reaches the shared validator below.
            vResult = headerBasicValidator.Validate(request.CustomerSalesOrder);
            if (!vResult.IsValid)
            {
                throw vResult.ToException(); //To disply the error message (Validator file)
            }

            // Collects the database-backed rules. Each problem found below adds a Custom rule
            // whose body adds its failure unconditionally, so any such rule makes the next
            // Validate call invalid. Rules stay on this instance, so each later Validate re-runs
            // every rule added so far; the helper methods receive this same instance and add to
            // it.
            var validator = new CustomerSalesOrderSimple_GST_SGP_Validator();

            #region "Advance Validation for Header"

            //Check if already exist, return to page error
            {
                // ExecuteScalar returns null when the query yields no row and 1 otherwise, so a
                // non-null result here means the order number is already taken and creation must
                // fail.
                IDbCommand cmdCheckExist = Db.CreateCommand();
                cmdCheckExist.CommandText = "SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
                cmdCheckExist.CommandType = CommandType.Text;
                IDbDataParameter paramAcCusSalesOrderMID = Db.CreateParam("AcCusSalesOrderMID", docHeader.AcCusSalesOrderMID);
                cmdCheckExist.Parameters.Add(paramAcCusSalesOrderMID);

                var result = cmdCheckExist.ExecuteScalar();

                if (result != null)
                {
                    // The lambda is stored, not run: it fires only when Validate is called further
                    // down. RuleFor(r => r) targets the whole order object, and BuildPropertyName
                    // gives the failure the property name IsExists under the current property
                    // chain.
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            string errorMessage = string.Format("Record already exists. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                            ValidationFailure vf = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusSalesOrderMID, "RecordExists");
                            context.AddFailure(vf);
                        });
                }
            }

            //Check if Location not exist
            {
                IDbCommand cmdCheckExist = Db.CreateCommand();
                cmdCheckExist.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
                cmdCheckExist.CommandType = CommandType.Text;
                IDbDataParameter paramAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
                cmdCheckExist.Parameters.Add(paramAcLocationID);

                var result = cmdCheckExist.ExecuteScalar();

                // Beyond this check, the location matters because its AcCompanyID selects the
                // company settings, stock rows and account chart used later; a missing location is
                // reported here before those lookups run.
                if (result == null)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            string errorMessage = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                            ValidationFailure vf = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                            context.AddFailure(vf);
                        });
                }
            }

            //Check if Customer not exist
            {
                IDbCommand cmdCheckExist = Db.CreateCommand();
                cmdCheckExist.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
                cmdCheckExist.CommandType = CommandType.Text;
                IDbDataParameter paramAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID);
                cmdCheckExist.Parameters.Add(paramAcCustomerID);

                var result = cmdCheckExist.ExecuteScalar();

                // The customer row also supplies the currency, payment term and, when the request
                // names no salesman, the salesman written to the header.
                if (result == null)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            string errorMessage = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                            ValidationFailure vf = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                            context.AddFailure(vf);
                        });
                }
            }

            //Check if Salesman not exist
            bool notUsingCustomerSalesman = false;
            // Only null means fall back to the customer's own salesman. Any other value, an empty
            // string included, is looked up in AcSalesman and must exist, and that value is then
            // stored as given.
            if (docHeader.AcSalesmanID == null)
            {
                notUsingCustomerSalesman = false;
            }
            else
            {
                notUsingCustomerSalesman = true;

                IDbCommand cmdCheckExist = Db.CreateCommand();
                cmdCheckExist.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                cmdCheckExist.CommandType = CommandType.Text;
                IDbDataParameter paramAcSalesmanID = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID);
                cmdCheckExist.Parameters.Add(paramAcSalesmanID);

                var result = cmdCheckExist.ExecuteScalar();

                if (result == null)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            string errorMessage = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                            ValidationFailure vf = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                            context.AddFailure(vf);
                        });
                }
            }

            //AdvanceValidation_Header: AcAccountDepartmentID
            bool isAcAccountDepartmentIDDefined = !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID);
            // The helper is called when the header or at least one line has a non-blank
            // department. It skips blank values itself, so only ids actually given are looked up,
            // and a missing one adds one failure each.
            if (isAcAccountDepartmentIDDefined || arrDocDetail.Any(d => !string.IsNullOrWhiteSpace(d.AcAccountDepartmentID))) { CheckDepartmentIDIsExist(request.CustomerSalesOrder, ref validator); }

            //AdvanceValidation_Header: AcAccountJobID
            bool isAcAccountJobIDDefined = !string.IsNullOrWhiteSpace(docHeader.AcAccountJobID);
            // Same rule for jobs: any non-blank job on the header or a line triggers the helper,
            // which adds one failure per job id that is not found.
            if (isAcAccountJobIDDefined || arrDocDetail.Any(d => !string.IsNullOrWhiteSpace(d.AcAccountJobID))) { CheckJobIDIsExist(request.CustomerSalesOrder, ref validator); }

            //AdvanceValidation_Header: Detail.AccountNoItem
            bool isDetailAccountNoItemDefined = false;
            // One line with a non-blank account number is enough to call the account-chart check,
            // which then tests every line that has one against the location's company.
            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in arrDocDetail)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    isDetailAccountNoItemDefined = true;
                    break;
                }
            }
            // These account failures are added now but only reported at the Validate call after
            // the header checks, together with any other header failures.
            if (isDetailAccountNoItemDefined) { CheckDetailAccountNoItemIsExist(request.CustomerSalesOrder, ref validator); }

            //AdvanceValidation_Header: Detail.AcAccountDepartmentID
            bool isDetailLevelAcAccountDepartmentIDDefined = false;
            // This flag and the job flag below only gate the per-line overrides in the details
            // loop, which also test each line's own value, so a line without a department keeps
            // the company default.
            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in arrDocDetail)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                {
                    isDetailLevelAcAccountDepartmentIDDefined = true;
                    break;
                }
            }

            //AdvanceValidation_Header: Detail.AcAccountJobID
            bool isDetailLevelAcAccountJobIDDefined = false;
            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in arrDocDetail)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AcAccountJobID))
                {
                    isDetailLevelAcAccountJobIDDefined = true;
                    break;
                }
            }

            //AdvanceValidation_Header: Detail.StockBarcode
            bool stockCodeUsingBarcode = false;
            // One line with a barcode switches every line to barcode lookup. For example, with
            // three lines where only the second has a barcode, lines one and three are also
            // resolved by barcode: an empty-string barcode gives a blank stock stub, and any other
            // value, null included, is searched for.
            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in arrDocDetail)
            {
                if (!string.IsNullOrWhiteSpace(detRow.StockBarcode))
                {
                    stockCodeUsingBarcode = true;
                    break;
                }
            }

            //Check for IsEnableGST
            if (docHeader.IsEnableGST != "Y" && docHeader.IsEnableGST != "N")
            {
                // The comparison is exact and case-sensitive: only "Y" or "N" passes, so null, "y"
                // or "Yes" add the Invalid_YN failure.
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsEnableGST");
                        string errorMessage = string.Format("IsEnableGST value provided must be Y/N. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                        ValidationFailure vf = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusSalesOrderMID, "Invalid_YN");
                        context.AddFailure(vf);
                    });
            }

            // Reports every header and helper failure gathered so far in one exception. Passing
            // here means the location and customer exist, which the company lookup and the
            // resCust[0] reads below depend on.
            vResult = validator.Validate(request.CustomerSalesOrder);
            if (!vResult.IsValid)
            {
                throw vResult.ToException(); //To disply the error message (Validator file)
            }

            #endregion

            #region "Header Validation"

            //Header
            IDbDataParameter paramLoc = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
            // The company is taken from the location, not from the request; it keys the settings
            // query, every stock lookup and the account defaults for this order.
            string AcCompanyID = Db.Scalar<String>(@"SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { paramLoc });

            // Written as both creator and editor on the header and on every line.
            string docCreatorEditor = "WEB API";

            //Get: AcAccountDepartmentID & AccountNoDiscount & AccountNoTax & AccountNoTrade & AcAccountJobID from AcCompanySystemSetting
            List<AcCompanySystemSetting> resCompSetting = null;
            IDbDataParameter paramAcCompanyID = Db.CreateParam("AcCompanyID", AcCompanyID, null, System.Data.DbType.String);

            // Only the settings columns named here are filled; the sales and return accounts feed
            // the per-line account choice, and the GST output account goes onto every line.
            resCompSetting = Db.SqlList<AcCompanySystemSetting>
                        (@"SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax
                                , AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID
                            FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new IDbDataParameter[] { paramAcCompanyID });

            //Get: AcCurrencyID & AcSalesmanID & AcTermID (from AcCustomer)
            List<AcCustomer> resCust = null;
            {
                IDbDataParameter paramAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, null, System.Data.DbType.String);

                // Customer currency, term and salesman are read here; the existence check above
                // means at least one row comes back.
                resCust = Db.SqlList<AcCustomer>
                            (@"SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new IDbDataParameter[] { paramAcCustomerID });
            }

            // At least one settings row must exist for the company, because [0] is read with no
            // count check; with none, indexing throws instead of a validation failure. The company
            // department and job are defaults that a non-blank header value replaces after this
            // mapping.
            newDocHeader.AcAccountDepartmentID = resCompSetting[0].AcAccountDepartmentID;
            newDocHeader.AcAccountJobID = resCompSetting[0].AcAccountJobID;
            newDocHeader.AcCompanyID = AcCompanyID;
            newDocHeader.AccountNoDiscount = resCompSetting[0].AccountNoSalesDiscount;
            newDocHeader.AccountNoTax = resCompSetting[0].AccountNoSalesTax;
            newDocHeader.AccountNoTrade = resCompSetting[0].AccountNoTradeDebtorControl;
            newDocHeader.AcCountryID = "";
            // Currency comes from the customer but CurrencyRate is fixed at 1, so every Local
            // amount below equals its document-currency counterpart.
            newDocHeader.AcCurrencyID = resCust[0].AcCurrencyID;
            newDocHeader.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
            newDocHeader.AcCustomerID = docHeader.AcCustomerID;
            newDocHeader.AcLocationID = docHeader.AcLocationID;
            // Uses the flag set by the salesman check: a request value wins, otherwise the
            // customer's salesman is copied.
            if (notUsingCustomerSalesman)
                newDocHeader.AcSalesmanID = docHeader.AcSalesmanID;
            else
                newDocHeader.AcSalesmanID = resCust[0].AcSalesmanID;
            newDocHeader.AcTermID = resCust[0].AcTermID;
            newDocHeader.CreateBy = docCreatorEditor;
            newDocHeader.CreateDate = DateTime.Now;
            newDocHeader.CurrencyRate = 1;
            // Header totals are sums of the line amounts sent by the caller; no line arithmetic is
            // recomputed, so inconsistent line amounts pass through unchanged.
            newDocHeader.DocumentItemGrossTotal = arrDocDetail.Sum(item => item.ItemGrossTotal);
            newDocHeader.DocumentItemDiscountTotal = arrDocDetail.Sum(item => item.ItemDiscountAmount);
            newDocHeader.DocumentItemTotalPrice = arrDocDetail.Sum(item => item.ItemTotalPrice);
            // Net adds the lines' GST to their total prices. Example: lines priced 100.00 and
            // 50.00 with GST 9.00 and 4.50 give a net of 163.50; with a cent balance of -0.50 the
            // final amount becomes 163.00.
            newDocHeader.DocumentNetAmount = newDocHeader.DocumentItemTotalPrice + arrDocDetail.Sum(item => item.ItemGSTAmount);
            newDocHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
            newDocHeader.DocumentFinalAmount = newDocHeader.DocumentNetAmount + newDocHeader.DocumentCentBalance;
            // Date drops the time of day, so the stored date is midnight; the tax check below
            // compares this value with the effective range.
            newDocHeader.DocumentDate = docHeader.DocumentDate.Date;
            newDocHeader.DeliveryDate = docHeader.DeliveryDate.Date;
            newDocHeader.DocumentDiscountAmount = 0;
            newDocHeader.DocumentDiscountType = "";
            newDocHeader.DocumentItemDiscountAmountWithGST = arrDocDetail.Sum(item => item.ItemDiscountAmountWithGST);
            newDocHeader.DocumentItemDiscountAmountWithoutGST = arrDocDetail.Sum(item => item.ItemDiscountAmountWithoutGST);
            newDocHeader.DocumentItemGrossTotalWithGST = arrDocDetail.Sum(item => item.ItemGrossTotalWithGST);
            newDocHeader.DocumentItemGrossTotalWithoutGST = arrDocDetail.Sum(item => item.ItemGrossTotalWithoutGST);
            newDocHeader.DocumentItemGSTAmount = arrDocDetail.Sum(item => item.ItemGSTAmount);
            // The local GST total is the same sum, matching the fixed currency rate of 1.
            newDocHeader.DocumentItemLocalGSTAmount = arrDocDetail.Sum(item => item.ItemGSTAmount);
            newDocHeader.DocumentItemTotalPriceWithGST = arrDocDetail.Sum(item => item.ItemTotalPriceWithGST);
            newDocHeader.DocumentItemTotalPriceWithoutGST = arrDocDetail.Sum(item => item.ItemTotalPriceWithoutGST);
            // The cent balance is taken from the request as given, for both the document and local
            // amounts.
            newDocHeader.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            newDocHeader.DocumentLocalDiscountAmount = 0;
            newDocHeader.DocumentLocalFinalAmount = newDocHeader.DocumentFinalAmount;
            newDocHeader.DocumentLocalItemDiscountTotalWithGST = newDocHeader.DocumentItemDiscountAmountWithGST;
            newDocHeader.DocumentLocalItemDiscountTotalWithoutGST = newDocHeader.DocumentItemDiscountAmountWithoutGST;
            newDocHeader.DocumentLocalItemGrossTotal = newDocHeader.DocumentItemGrossTotal;
            newDocHeader.DocumentLocalItemGrossTotalWithGST = newDocHeader.DocumentItemGrossTotalWithGST;
            newDocHeader.DocumentLocalItemGrossTotalWithoutGST = newDocHeader.DocumentItemGrossTotalWithoutGST;
            newDocHeader.DocumentLocalItemTotalPrice = newDocHeader.DocumentItemTotalPrice;
            newDocHeader.DocumentLocalNetAmount = newDocHeader.DocumentNetAmount;
            newDocHeader.DocumentNote = "";
            newDocHeader.DocumentRemark = docHeader.DocumentRemark;
            newDocHeader.DocumentYourReference = docHeader.DocumentYourReference;
            newDocHeader.EditBy = docCreatorEditor;
            newDocHeader.EditDate = DateTime.Now;
            newDocHeader.ExportDeclarationNumber = "";
            newDocHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            newDocHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            newDocHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            newDocHeader.ExtraRemark4 = docHeader.ExtraRemark4;
            // New orders are never cancelled and never carry SLT or SVT; only the GST flag comes
            // from the request.
            newDocHeader.IsCancel = "N";
            newDocHeader.IsEnableGST = docHeader.IsEnableGST;
            newDocHeader.IsEnableSLT = "N";
            newDocHeader.IsEnableSVT = "N";
            newDocHeader.IsRoundCent = "Y";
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
            newDocHeader.ShipToRemark = docHeader.ShipToRemark;
            newDocHeader.ShipToShipVia = docHeader.ShipToShipVia;
            newDocHeader.SSTExemptionCertNumber = "";
            newDocHeader.Stamp = 0;
            newDocHeader.IsDepositTransaction = "N";
            #endregion

            #region "AdvanceValidation_Header"

            //AdvanceValidation_Header: AcAccountDepartmentID
            if (isAcAccountDepartmentIDDefined && docHeader.AcAccountDepartmentID != null) { newDocHeader.AcAccountDepartmentID = docHeader.AcAccountDepartmentID; }

            //AdvanceValidation_Header: AcAccountJobID
            if (isAcAccountJobIDDefined && docHeader.AcAccountJobID != null) { newDocHeader.AcAccountJobID = docHeader.AcAccountJobID; }

            #endregion

            #region "Details Validation"

            // Each line is resolved and checked, then Validate runs for that line before its
            // stored row is built, so the first failing line ends the request and no row is saved.
            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in arrDocDetail)
            {
                // Starts empty; it ends up holding query results or one blank stub, and an empty
                // list is what the stock failure tests for.
                List<Acvw_AcStockCompany> rsStock = new List<Acvw_AcStockCompany>();

                if (!stockCodeUsingBarcode)
                {
                    // Only when stock id and UOM are both exactly empty strings is a blank stub
                    // used; it has no account numbers, so the company's sales accounts are chosen
                    // below. A null in either field still goes to the query.
                    if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                    {
                        Acvw_AcStockCompany blankStock = new Acvw_AcStockCompany();
                        blankStock.AcStockID = "";
                        blankStock.AcStockUOMID = "";
                        if (rsStock == null) { rsStock = new List<Acvw_AcStockCompany>(); }
                        rsStock.Add(blankStock);
                    }
                    else
                    {
                        // Stock must exist for this company with this exact stock id and UOM pair;
                        // the same company parameter object is reused in every lookup of the loop.
                        IDbDataParameter paramStockCode = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                        IDbDataParameter paramStockUOM = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);

                        //Get Stock + AccountNoSales + AccountNoSalesReturn from View
                        rsStock = Db.SqlList<Acvw_AcStockCompany>
                            (@"SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn
                                FROM Acvw_AcStockCompany
                                WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new IDbDataParameter[] { paramAcCompanyID, paramStockCode, paramStockUOM });
                    }
                }
                else
                {
                    // An exactly empty barcode gives the blank stub; any other value must match
                    // the view's own barcode or an extra barcode in AcStockBarcode for the same
                    // company, stock and UOM.
                    if (detRow.StockBarcode == "")
                    {
                        Acvw_AcStockCompany blankStock = new Acvw_AcStockCompany();
                        blankStock.AcStockID = "";
                        blankStock.AcStockUOMID = "";
                        if (rsStock == null) { rsStock = new List<Acvw_AcStockCompany>(); }
                        rsStock.Add(blankStock);
                    }
                    else
                    {
                        // Several stock rows can match one barcode, and only the first row
                        // returned is used below for stock id, UOM and accounts.
                        IDbDataParameter paramBarCode = Db.CreateParam("StockBarcode", detRow.StockBarcode, null, DbType.String);

                        //Get Stock + AccountNoSales + AccountNoSalesReturn from View
                        rsStock = Db.SqlList<Acvw_AcStockCompany>
                            (@"SELECT a.AcStockID, a.AcStockUOMID, a.StockBarcode, a.AccountNoSales, a.AccountNoSalesReturn
                                FROM Acvw_AcStockCompany a
                                WHERE a.AcCompanyID = @AcCompanyID AND (a.StockBarcode = @StockBarcode OR EXISTS(SELECT 1 FROM AcStockBarcode x WHERE x.AcCompanyID = a.AcCompanyID AND x.AcStockID = a.AcStockID AND x.AcStockUOMID = a.AcStockUOMID AND x.Barcode = @StockBarcode)) ", new IDbDataParameter[] { paramAcCompanyID, paramBarCode });
                    }
                }

                // No match adds a failure; the Validate call below throws before rsStock[0] is
                // read, so the indexing further down never sees an empty list.
                if (rsStock.Count == 0)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            // In barcode mode the stock id and UOM in this message come from the
                            // request line, so they may be blank.
                            string errorMessage = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            ValidationFailure vf = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                            context.AddFailure(vf);
                        });
                }

                //detail: advance validation of tax code. depend on document date effectivefrom and effectiveto.
                if ((!string.IsNullOrEmpty(detRow.AcTaxID)))
                {
                    //get tax details from tax & tax effectiveas date
                    IDbDataParameter paramAcTaxID = Db.CreateParam("AcTaxID", detRow.AcTaxID, null, DbType.String);
                    // Uses the header's date-only value, so an effective range ending on the
                    // order's own day still covers it; the From and To tests are both inclusive.
                    IDbDataParameter paramDocumentDate = Db.CreateParam("DocumentDate", newDocHeader.DocumentDate, null, DbType.DateTime);
                    // The country is fixed, so a tax code belonging to another country's system
                    // tax fails here even if it has a covering range.
                    IDbDataParameter paramCountryID = Db.CreateParam("AcCountryID", "SGP", null, DbType.String);

                    List<AcTaxEffectiveAs> rsAcTaxEffectiveAs = Db.SqlList<AcTaxEffectiveAs>
                        (@"SELECT a.AcTaxID, a.TaxPercent
                            FROM AcTaxEffectiveAs a
                            JOIN AcTax t ON t.AcTaxID = a.AcTaxID
                            JOIN AcSystemTax s ON s.AcSystemTaxID = t.AcSystemTaxID
                            WHERE a.AcTaxID = @AcTaxID
                            and a.EffectiveFrom <= @DocumentDate
                            AND a.EffectiveTo >= @DocumentDate
                            AND s.AcCountryID = @AcCountryID
                            ", new IDbDataParameter[] { paramAcTaxID, paramDocumentDate, paramCountryID });
                    // Reached only for a non-empty tax id; a line without one skips the tax check
                    // and stores its tax id as given.
                    if (rsAcTaxEffectiveAs.Count == 0)
                    {
                        validator.RuleFor(r => r)
                            .Custom((r, context) =>
                            {
                                string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                string errorMessage = string.Format("Tax Code not exists as at document date {0}. Tax Code: {1}", docHeader.DocumentDate.ToString("yyyy/MM/dd"), detRow.AcTaxID);
                                ValidationFailure vf = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                                context.AddFailure(vf);
                            });
                    }
                }

                //Check for ItemIsGSTInclusive
                if (detRow.ItemIsGSTInclusive != "Y" && detRow.ItemIsGSTInclusive != "N")
                {
                    // Per-line flag, exact and case-sensitive like the header GST flag.
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("ItemIsGSTInclusive");
                            string errorMessage = string.Format("ItemIsGSTInclusive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            ValidationFailure vf = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusSalesOrderMID, "Invalid_YN");
                            context.AddFailure(vf);
                        });
                }
                // Runs once per line. Because rules accumulate and each added rule always fails,
                // the first line with any problem throws, and later lines are not checked.
                vResult = validator.Validate(request.CustomerSalesOrder);
                if (!vResult.IsValid)
                {
                    throw vResult.ToException(); //To disply the error message (Validator file)
                }


                AcCusSalesOrderD tblDtl = new AcCusSalesOrderD();
                // A new GUID per line, so line ids are never taken from the request.
                tblDtl.AcCusSalesOrderDID = Guid.NewGuid().ToString();
                tblDtl.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
                tblDtl.ItemNo = detRow.ItemNo;
                // Display order follows ItemNo, which is also the order used when the lines are
                // read back.
                tblDtl.ItemDisplaySeq = detRow.ItemNo;
                tblDtl.AcCompanyID = AcCompanyID;
                // In code mode the stock id and UOM come from the request and only the barcode is
                // taken from the stock row; in barcode mode it is the reverse.
                if (!stockCodeUsingBarcode)
                {
                    tblDtl.AcStockID = detRow.AcStockID;
                    tblDtl.AcStockUOMID = detRow.AcStockUOMID;
                    tblDtl.StockBarcode = rsStock[0].StockBarcode;
                }
                else
                {
                    tblDtl.AcStockID = rsStock[0].AcStockID;
                    tblDtl.AcStockUOMID = rsStock[0].AcStockUOMID;
                    tblDtl.StockBarcode = detRow.StockBarcode;
                }
                tblDtl.ItemUnitPrice = detRow.ItemUnitPrice;
                tblDtl.ItemQuantity = detRow.ItemQuantity;
                tblDtl.ItemGrossTotal = detRow.ItemGrossTotal;
                tblDtl.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                tblDtl.ItemDiscountAmount = detRow.ItemDiscountAmount;
                tblDtl.ItemTotalPrice = detRow.ItemTotalPrice;
                // Line amounts are copied as sent; with the rate fixed at 1, each Local amount is
                // the same number.
                tblDtl.ItemCurrencyRate = 1;
                tblDtl.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                tblDtl.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                tblDtl.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                tblDtl.ItemRemark1 = detRow.ItemRemark1;

                tblDtl.ItemRemark2 = "";
                // New lines start unmatched, with no match document or item.
                tblDtl.MatchIsActive = "N";
                tblDtl.MatchType = "";
                tblDtl.MatchDocumentNo = "";
                tblDtl.MatchItemNo = 0;

                tblDtl.CreateBy = docCreatorEditor;
                tblDtl.CreateDate = DateTime.Now;
                tblDtl.EditBy = docCreatorEditor;
                tblDtl.EditDate = DateTime.Now;
                tblDtl.Stamp = 0;

                tblDtl.AcTaxID = detRow.AcTaxID;
                tblDtl.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;
                tblDtl.ItemIsCapitalGoods = "N";
                tblDtl.ItemGSTPercent = detRow.ItemGSTPercent;
                tblDtl.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
                tblDtl.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
                tblDtl.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
                tblDtl.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                tblDtl.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                tblDtl.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                tblDtl.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                tblDtl.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                tblDtl.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                tblDtl.ItemGSTAmount = detRow.ItemGSTAmount;
                tblDtl.ItemLocalGSTAmount = detRow.ItemGSTAmount;
                tblDtl.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                tblDtl.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                tblDtl.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                tblDtl.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                tblDtl.ItemLocalTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                tblDtl.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                // A negative quantity selects the return account, zero or positive the sales
                // account; each prefers the stock row's account and falls back to the company
                // setting when that is null or empty. Example: quantity -2 on stock with no return
                // account gets the company AccountNoSalesReturn. A non-blank AccountNoItem on the
                // line then replaces whichever was chosen.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(rsStock[0].AccountNoSalesReturn))
                    {
                        tblDtl.AccountNoItem = rsStock[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        tblDtl.AccountNoItem = resCompSetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(rsStock[0].AccountNoSales))
                    {
                        tblDtl.AccountNoItem = rsStock[0].AccountNoSales;
                    }
                    else
                    {
                        tblDtl.AccountNoItem = resCompSetting[0].AccountNoSales;
                    }
                }

                //AdvanceValidation_Header:Detail.AccountNoItem
                if (isDetailAccountNoItemDefined && !string.IsNullOrWhiteSpace(detRow.AccountNoItem)) { tblDtl.AccountNoItem = detRow.AccountNoItem; }

                // Line department and job start from the company defaults, not from the header
                // value set earlier; only a non-blank value on the line itself replaces them just
                // below.
                tblDtl.AcAccountDepartmentID = resCompSetting[0].AcAccountDepartmentID;
                tblDtl.AcAccountJobID = resCompSetting[0].AcAccountJobID;

                //AdvanceValidation_Header: Detail.AcAccountDepartmentID
                if (isDetailLevelAcAccountDepartmentIDDefined && !string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID)) { tblDtl.AcAccountDepartmentID = detRow.AcAccountDepartmentID; }

                //AdvanceValidation_Header: Detail.AcAccountJobID
                if (isDetailLevelAcAccountJobIDDefined && !string.IsNullOrWhiteSpace(detRow.AcAccountJobID)) { tblDtl.AcAccountJobID = detRow.AcAccountJobID; }

                // The GST output account always comes from the company settings.
                tblDtl.AccountNoGST = resCompSetting[0].AccountNoGSTOutputControl;
                tblDtl.AcTariffID = "";
                tblDtl.ItemRemark3 = "";

                arrNewDocDetail.Add(tblDtl);
            }
            #endregion

            #region "Save & Post & Return"

            // Header and lines are written in one transaction, header first; Save inserts a row or
            // updates the row with the same key.
            var trans = Db.OpenTransaction();
            try
            {
                //Header Save
                Db.Save(newDocHeader);
                //Detail All Save
                foreach (AcCusSalesOrderD child in arrNewDocDetail)
                {
                    Db.Save(child);
                }
                //Completed: Commit
                trans.Commit();
            }
            catch (Exception ex)
            {
                // After the rollback a failure carrying the database message is added; since this
                // rule always fails, the Validate call below always throws and posting is never
                // reached.
                trans.Rollback();
                validator.RuleFor(r => r)
                .Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    string errorMessage = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure vf = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusSalesOrderMID, "DocumentSaving");
                    context.AddFailure(vf);
                });

                vResult = validator.Validate(request.CustomerSalesOrder);
                if (!vResult.IsValid)
                {
                    throw vResult.ToException(); //To disply the error message (Validator file)
                }
            }

            // Names the stage shown in a posting error message.
            string strPostingSteps = "";
            try
            {
                strPostingSteps = "Posting Document";
                IDbCommand cmdPost = Db.CreateCommand();
                // Runs after the commit and outside the transaction, so a posting failure is
                // reported while the saved order stays in the database.
                cmdPost.CommandText = "EXEC dbo.pfPostCusSalesOrder @DocumentNumber";
                cmdPost.CommandType = CommandType.Text;
                cmdPost.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID));
                cmdPost.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // As for saving, this rule always fails, so the Validate below always throws with
                // the procedure's message.
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                        string errorMessage = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                        ValidationFailure vf = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusSalesOrderMID, "DocumentPosting");
                        context.AddFailure(vf);
                    });

                vResult = validator.Validate(request.CustomerSalesOrder);
                if (!vResult.IsValid)
                {
                    throw vResult.ToException(); //To disply the error message (Validator file)
                }
            }

            //Return: SELECT from Header
            CustomerSalesOrderSimple_GST_SGP response = new CustomerSalesOrderSimple_GST_SGP();
            {
                // Reads back through the _SGP shapes; lines come back sorted by ItemNo whatever
                // the request order was.
                response.DocumentHeader = Db.Single<AcCusSalesOrderMSimple_GST_SGP>(x => x.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID);
                //Return: SELECT from Details
                response.DocumentDetails = Db.Select<AcCusSalesOrderDSimple_GST_SGP>(o => o.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID).OrderBy(p => p.ItemNo).ToList();
            }
            return new CreateCustomerSalesOrderSimple_GST_SGP_Response
            {
                CustomerSalesOrder = response
            };

            #endregion

        }

        /// <summary>
        /// Replaces an existing order under the same number. The number must exist and must not
        /// have a match row with a positive total quantity. After the same checks and row building
        /// as the create handler, it reverses the posting, deletes the old attachments, lines and
        /// header, saves the new rows, posts, and returns the stored order. Attachment rows are
        /// deleted and not recreated.
        /// </summary>
        [RequiredPermission("CustomerSalesOrder-Transaction.UPDATE")]
        public object Post(ReCreateCustomerSalesOrderSimple_GST_SGP request)
        {
            OrmLiteConfig.SetCommandTimeout(Db, 600);    //600 = 10 minute, 1800 = 30 minute

            // Same mapping as in the create handler; everything up to the delete batch mirrors
            // creation apart from the two order checks.
            AcCusSalesOrderMSimple_GST_SGP docHeader
                = request.CustomerSalesOrder.DocumentHeader.ConvertTo<AcCusSalesOrderMSimple_GST_SGP>();
            List<AcCusSalesOrderDSimple_GST_SGP> arrDocDetail
                = request.CustomerSalesOrder.DocumentDetails.ConvertTo<List<AcCusSalesOrderDSimple_GST_SGP>>();

            //Variable for new records insertion
            AcCusSalesOrderM newDocHeader = new AcCusSalesOrderM();
            List<AcCusSalesOrderD> arrNewDocDetail = new List<AcCusSalesOrderD>();

            //Validation for Header
            CustomerSalesOrderSimple_GST_SGP_Add_Validator headerBasicValidator = new CustomerSalesOrderSimple_GST_SGP_Add_Validator();
            ValidationResult vResult = new ServiceStack.FluentValidation.Results.ValidationResult();
            vResult = headerBasicValidator.Validate(request.CustomerSalesOrder);
            if (!vResult.IsValid)
            {
                throw vResult.ToException(); //To disply the error message (Validator file)
            }

            var validator = new CustomerSalesOrderSimple_GST_SGP_Validator();

            #region "Advance Validation for Header"

            //Check if doesn't exist, return to page error
            {
                // The opposite of the create check: here a missing order number is the failure.
                IDbCommand cmdCheckExist = Db.CreateCommand();
                cmdCheckExist.CommandText = "SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
                cmdCheckExist.CommandType = CommandType.Text;
                IDbDataParameter paramAcCusSalesOrderMID = Db.CreateParam("AcCusSalesOrderMID", docHeader.AcCusSalesOrderMID);
                cmdCheckExist.Parameters.Add(paramAcCusSalesOrderMID);

                var result = cmdCheckExist.ExecuteScalar();

                if (result == null)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            string errorMessage = string.Format("Record not exists. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                            ValidationFailure vf = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusSalesOrderMID, "RecordExists");
                            context.AddFailure(vf);
                        });
                }
            }

            //Check if document has been used to match
            {
                IDbCommand cmdCheckMatched = Db.CreateCommand();
                // A match header for this order with TotalMatchQuantity above zero blocks the
                // replace; rows at zero do not. DocumentType must equal the literal "Sales Order".
                cmdCheckMatched.CommandText = @"SELECT TOP 1 DocumentNo FROM AcCusSalesOrderMatchH WHERE TotalMatchQuantity > 0 AND DocumentType = @DocumentType AND DocumentNo = @DocumentNo";
                cmdCheckMatched.CommandType = CommandType.Text;
                IDbDataParameter paramAcCusSalesOrderMID = Db.CreateParam("DocumentNo", docHeader.AcCusSalesOrderMID);
                IDbDataParameter paramDocumentType = Db.CreateParam("DocumentType", "Sales Order");
                cmdCheckMatched.Parameters.Add(paramAcCusSalesOrderMID);
                cmdCheckMatched.Parameters.Add(paramDocumentType);

                var result = cmdCheckMatched.ExecuteScalar();

                if (result != null)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                            string errorMessage = string.Format("Record being matched. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                            ValidationFailure vf = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusSalesOrderMID, "RecordMatched");
                            context.AddFailure(vf);
                        });
                }
            }

            //Check if Location not exist
            {
                // Location, customer and salesman checks repeat the create handler, since the
                // replacement may name different records.
                IDbCommand cmdCheckExist = Db.CreateCommand();
                cmdCheckExist.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
                cmdCheckExist.CommandType = CommandType.Text;
                IDbDataParameter paramAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
                cmdCheckExist.Parameters.Add(paramAcLocationID);

                var result = cmdCheckExist.ExecuteScalar();

                if (result == null)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            string errorMessage = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                            ValidationFailure vf = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                            context.AddFailure(vf);
                        });
                }
            }

            //Check if Customer not exist
            {
                IDbCommand cmdCheckExist = Db.CreateCommand();
                cmdCheckExist.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
                cmdCheckExist.CommandType = CommandType.Text;
                IDbDataParameter paramAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID);
                cmdCheckExist.Parameters.Add(paramAcCustomerID);

                var result = cmdCheckExist.ExecuteScalar();

                if (result == null)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            string errorMessage = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                            ValidationFailure vf = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                            context.AddFailure(vf);
                        });
                }
            }

            //Check if Salesman not exist
            bool notUsingCustomerSalesman = false;
            // As in creation, null falls back to the customer's salesman and any other value must
            // exist.
            if (docHeader.AcSalesmanID == null)
            {
                notUsingCustomerSalesman = false;
            }
            else
            {
                notUsingCustomerSalesman = true;

                IDbCommand cmdCheckExist = Db.CreateCommand();
                cmdCheckExist.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                cmdCheckExist.CommandType = CommandType.Text;
                IDbDataParameter paramAcSalesmanID = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID);
                cmdCheckExist.Parameters.Add(paramAcSalesmanID);

                var result = cmdCheckExist.ExecuteScalar();

                if (result == null)
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            string errorMessage = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                            ValidationFailure vf = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                            context.AddFailure(vf);
                        });
                }
            }

            //AdvanceValidation_Header: AcAccountDepartmentID
            bool isAcAccountDepartmentIDDefined = !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID);
            // Department, job and line-account checks share the create handler's helpers and
            // rules.
            if (isAcAccountDepartmentIDDefined || arrDocDetail.Any(d => !string.IsNullOrWhiteSpace(d.AcAccountDepartmentID))) { CheckDepartmentIDIsExist(request.CustomerSalesOrder, ref validator); }

            //AdvanceValidation_Header: AcAccountJobID
            bool isAcAccountJobIDDefined = !string.IsNullOrWhiteSpace(docHeader.AcAccountJobID);
            if (isAcAccountJobIDDefined || arrDocDetail.Any(d => !string.IsNullOrWhiteSpace(d.AcAccountJobID))) { CheckJobIDIsExist(request.CustomerSalesOrder, ref validator); }

            //AdvanceValidation_Header: Detail.AccountNoItem
            bool isDetailAccountNoItemDefined = false;
            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in arrDocDetail)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    isDetailAccountNoItemDefined = true;
                    break;
                }
            }
            if (isDetailAccountNoItemDefined) { CheckDetailAccountNoItemIsExist(request.CustomerSalesOrder, ref validator); }

            //AdvanceValidation_Header: Detail.AcAccountDepartmentID
            bool isDetailLevelAcAccountDepartmentIDDefined = false;
            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in arrDocDetail)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                {
                    isDetailLevelAcAccountDepartmentIDDefined = true;
                    break;
                }
            }

            //AdvanceValidation_Header: Detail.AcAccountJobID
            bool isDetailLevelAcAccountJobIDDefined = false;
            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in arrDocDetail)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AcAccountJobID))
                {
                    isDetailLevelAcAccountJobIDDefined = true;
                    break;
                }
            }

            //AdvanceValidation_Header: Detail.StockBarcode
            bool stockCodeUsingBarcode = false;
            // Barcode mode is again chosen for the whole document by any single line with a
            // barcode.
            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in arrDocDetail)
            {
                if (!string.IsNullOrWhiteSpace(detRow.StockBarcode))
                {
                    stockCodeUsingBarcode = true;
                    break;
                }
            }

            //Check for IsEnableGST
            if (docHeader.IsEnableGST != "Y" && docHeader.IsEnableGST != "N")
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsEnableGST");
                        string errorMessage = string.Format("IsEnableGST value provided must be Y/N. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                        ValidationFailure vf = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusSalesOrderMID, "Invalid_YN");
                        context.AddFailure(vf);
                    });
            }

            // All header failures, including the match check, are thrown together here, before
            // anything is deleted.
            vResult = validator.Validate(request.CustomerSalesOrder);
            if (!vResult.IsValid)
            {
                throw vResult.ToException(); //To disply the error message (Validator file)
            }

            #endregion

            #region "Header Validation"

            //Header
            IDbDataParameter paramLoc = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
            // The company is derived from the new location, which may differ from the old order's.
            string AcCompanyID = Db.Scalar<String>(@"SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { paramLoc });

            string docCreatorEditor = "WEB API";

            //Get: AcAccountDepartmentID & AccountNoDiscount & AccountNoTax & AccountNoTrade & AcAccountJobID from AcCompanySystemSetting
            List<AcCompanySystemSetting> resCompSetting = null;
            IDbDataParameter paramAcCompanyID = Db.CreateParam("AcCompanyID", AcCompanyID, null, System.Data.DbType.String);

            resCompSetting = Db.SqlList<AcCompanySystemSetting>
                        (@"SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax
                                , AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID
                            FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new IDbDataParameter[] { paramAcCompanyID });

            //Get: AcCurrencyID & AcSalesmanID & AcTermID (from AcCustomer)
            List<AcCustomer> resCust = null;
            {
                IDbDataParameter paramAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, null, System.Data.DbType.String);

                resCust = Db.SqlList<AcCustomer>
                            (@"SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new IDbDataParameter[] { paramAcCustomerID });
            }

            // The company defaults fill the new header; the old header's values are not carried
            // over.
            newDocHeader.AcAccountDepartmentID = resCompSetting[0].AcAccountDepartmentID;
            newDocHeader.AcAccountJobID = resCompSetting[0].AcAccountJobID;
            newDocHeader.AcCompanyID = AcCompanyID;
            newDocHeader.AccountNoDiscount = resCompSetting[0].AccountNoSalesDiscount;
            newDocHeader.AccountNoTax = resCompSetting[0].AccountNoSalesTax;
            newDocHeader.AccountNoTrade = resCompSetting[0].AccountNoTradeDebtorControl;
            newDocHeader.AcCountryID = "";
            newDocHeader.AcCurrencyID = resCust[0].AcCurrencyID;
            newDocHeader.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
            newDocHeader.AcCustomerID = docHeader.AcCustomerID;
            newDocHeader.AcLocationID = docHeader.AcLocationID;
            if (notUsingCustomerSalesman)
                newDocHeader.AcSalesmanID = docHeader.AcSalesmanID;
            else
                newDocHeader.AcSalesmanID = resCust[0].AcSalesmanID;
            newDocHeader.AcTermID = resCust[0].AcTermID;
            newDocHeader.CreateBy = docCreatorEditor;
            newDocHeader.CreateDate = DateTime.Now;
            newDocHeader.CurrencyRate = 1;
            newDocHeader.DocumentItemGrossTotal = arrDocDetail.Sum(item => item.ItemGrossTotal);
            newDocHeader.DocumentItemDiscountTotal = arrDocDetail.Sum(item => item.ItemDiscountAmount);
            newDocHeader.DocumentItemTotalPrice = arrDocDetail.Sum(item => item.ItemTotalPrice);
            // Same totals rule as creation: net is the lines' total prices plus their GST, final
            // adds the cent balance.
            newDocHeader.DocumentNetAmount = newDocHeader.DocumentItemTotalPrice + arrDocDetail.Sum(item => item.ItemGSTAmount);
            newDocHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
            newDocHeader.DocumentFinalAmount = newDocHeader.DocumentNetAmount + newDocHeader.DocumentCentBalance;
            newDocHeader.DocumentDate = docHeader.DocumentDate.Date;
            newDocHeader.DeliveryDate = docHeader.DeliveryDate.Date;
            newDocHeader.DocumentDiscountAmount = 0;
            newDocHeader.DocumentDiscountType = "";
            newDocHeader.DocumentItemDiscountAmountWithGST = arrDocDetail.Sum(item => item.ItemDiscountAmountWithGST);
            newDocHeader.DocumentItemDiscountAmountWithoutGST = arrDocDetail.Sum(item => item.ItemDiscountAmountWithoutGST);
            newDocHeader.DocumentItemGrossTotalWithGST = arrDocDetail.Sum(item => item.ItemGrossTotalWithGST);
            newDocHeader.DocumentItemGrossTotalWithoutGST = arrDocDetail.Sum(item => item.ItemGrossTotalWithoutGST);
            newDocHeader.DocumentItemGSTAmount = arrDocDetail.Sum(item => item.ItemGSTAmount);
            newDocHeader.DocumentItemLocalGSTAmount = arrDocDetail.Sum(item => item.ItemGSTAmount);
            newDocHeader.DocumentItemTotalPriceWithGST = arrDocDetail.Sum(item => item.ItemTotalPriceWithGST);
            newDocHeader.DocumentItemTotalPriceWithoutGST = arrDocDetail.Sum(item => item.ItemTotalPriceWithoutGST);
            newDocHeader.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            newDocHeader.DocumentLocalDiscountAmount = 0;
            newDocHeader.DocumentLocalFinalAmount = newDocHeader.DocumentFinalAmount;
            newDocHeader.DocumentLocalItemDiscountTotalWithGST = newDocHeader.DocumentItemDiscountAmountWithGST;
            newDocHeader.DocumentLocalItemDiscountTotalWithoutGST = newDocHeader.DocumentItemDiscountAmountWithoutGST;
            newDocHeader.DocumentLocalItemGrossTotal = newDocHeader.DocumentItemGrossTotal;
            newDocHeader.DocumentLocalItemGrossTotalWithGST = newDocHeader.DocumentItemGrossTotalWithGST;
            newDocHeader.DocumentLocalItemGrossTotalWithoutGST = newDocHeader.DocumentItemGrossTotalWithoutGST;
            newDocHeader.DocumentLocalItemTotalPrice = newDocHeader.DocumentItemTotalPrice;
            newDocHeader.DocumentLocalNetAmount = newDocHeader.DocumentNetAmount;
            newDocHeader.DocumentNote = "";
            newDocHeader.DocumentRemark = docHeader.DocumentRemark;
            newDocHeader.DocumentYourReference = docHeader.DocumentYourReference;
            newDocHeader.EditBy = docCreatorEditor;
            newDocHeader.EditDate = DateTime.Now;
            newDocHeader.ExportDeclarationNumber = "";
            newDocHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            newDocHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            newDocHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            newDocHeader.ExtraRemark4 = docHeader.ExtraRemark4;
            newDocHeader.IsCancel = "N";
            newDocHeader.IsEnableGST = docHeader.IsEnableGST;
            newDocHeader.IsEnableSLT = "N";
            newDocHeader.IsEnableSVT = "N";
            newDocHeader.IsRoundCent = "Y";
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
            newDocHeader.ShipToRemark = docHeader.ShipToRemark;
            newDocHeader.ShipToShipVia = docHeader.ShipToShipVia;
            newDocHeader.SSTExemptionCertNumber = "";
            newDocHeader.Stamp = 0;
            newDocHeader.IsDepositTransaction = "N";
            #endregion

            #region "AdvanceValidation_Header"

            //AdvanceValidation_Header: AcAccountDepartmentID
            if (isAcAccountDepartmentIDDefined && docHeader.AcAccountDepartmentID != null) { newDocHeader.AcAccountDepartmentID = docHeader.AcAccountDepartmentID; }

            //AdvanceValidation_Header: AcAccountJobID
            if (isAcAccountJobIDDefined && docHeader.AcAccountJobID != null) { newDocHeader.AcAccountJobID = docHeader.AcAccountJobID; }

            #endregion

            #region "Details Validation"

            // Every line is checked before the old order is touched, so a failing line leaves the
            // existing order unchanged.
            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in arrDocDetail)
            {
                List<Acvw_AcStockCompany> rsStock = new List<Acvw_AcStockCompany>();
                if (!stockCodeUsingBarcode)
                {
                    // Same stub rule as creation: both fields exactly empty skip the stock query.
                    if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                    {
                        Acvw_AcStockCompany blankStock = new Acvw_AcStockCompany();
                        blankStock.AcStockID = "";
                        blankStock.AcStockUOMID = "";
                        if (rsStock == null) { rsStock = new List<Acvw_AcStockCompany>(); }
                        rsStock.Add(blankStock);
                    }
                    else
                    {
                        IDbDataParameter paramStockCode = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                        IDbDataParameter paramStockUOM = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);

                        //Get Stock + AccountNoSales + AccountNoSalesReturn from View
                        rsStock = Db.SqlList<Acvw_AcStockCompany>
                            (@"SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn
                                FROM Acvw_AcStockCompany
                                WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new IDbDataParameter[] { paramAcCompanyID, paramStockCode, paramStockUOM });
                    }
                }
                else
                {
                    // Same barcode rule: only an exactly empty barcode uses the stub.
                    if (detRow.StockBarcode == "")
                    {
                        Acvw_AcStockCompany blankStock = new Acvw_AcStockCompany();
                        blankStock.AcStockID = "";
                        blankStock.AcStockUOMID = "";
                        if (rsStock == null) { rsStock = new List<Acvw_AcStockCompany>(); }
                        rsStock.Add(blankStock);
                    }
                    else
                    {
                        IDbDataParameter paramBarCode = Db.CreateParam("StockBarcode", detRow.StockBarcode, null, DbType.String);

                        //Get Stock + AccountNoSales + AccountNoSalesReturn from View
                        rsStock = Db.SqlList<Acvw_AcStockCompany>
                            (@"SELECT a.AcStockID, a.AcStockUOMID, a.StockBarcode, a.AccountNoSales, a.AccountNoSalesReturn
                                FROM Acvw_AcStockCompany a
                                WHERE a.AcCompanyID = @AcCompanyID AND (a.StockBarcode = @StockBarcode OR EXISTS(SELECT 1 FROM AcStockBarcode x WHERE x.AcCompanyID = a.AcCompanyID AND x.AcStockID = a.AcStockID AND x.AcStockUOMID = a.AcStockUOMID AND x.Barcode = @StockBarcode)) ", new IDbDataParameter[] { paramAcCompanyID, paramBarCode });
                    }
                }

                // The Validate below throws before rsStock[0] is read when no stock matched.
                if (rsStock.Count == 0)
                {
                    validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMessage = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        ValidationFailure vf = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(vf);
                    });
                }

                //detail: advance validation of tax code. depend on document date effectivefrom and effectiveto.
                if ((!string.IsNullOrEmpty(detRow.AcTaxID)))
                {
                    //get tax details from tax & tax effectiveas date
                    IDbDataParameter paramAcTaxID = Db.CreateParam("AcTaxID", detRow.AcTaxID, null, DbType.String);
                    // The date-only header date is compared with the tax code's effective range.
                    IDbDataParameter paramDocumentDate = Db.CreateParam("DocumentDate", newDocHeader.DocumentDate, null, DbType.DateTime);
                    IDbDataParameter paramCountryID = Db.CreateParam("AcCountryID", "SGP", null, DbType.String);

                    List<AcTaxEffectiveAs> rsAcTaxEffectiveAs = Db.SqlList<AcTaxEffectiveAs>
                        (@"SELECT a.AcTaxID, a.TaxPercent
                            FROM AcTaxEffectiveAs a
                            JOIN AcTax t ON t.AcTaxID = a.AcTaxID
                            JOIN AcSystemTax s ON s.AcSystemTaxID = t.AcSystemTaxID
                            WHERE a.AcTaxID = @AcTaxID
                            and a.EffectiveFrom <= @DocumentDate
                            AND a.EffectiveTo >= @DocumentDate
                            AND s.AcCountryID = @AcCountryID
                            ", new IDbDataParameter[] { paramAcTaxID, paramDocumentDate, paramCountryID });
                    if (rsAcTaxEffectiveAs.Count == 0)
                    {
                        validator.RuleFor(r => r)
                            .Custom((r, context) =>
                            {
                                string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                                string errorMessage = string.Format("Tax Code not exists as at document date {0}. Tax Code: {1}", docHeader.DocumentDate.ToString("yyyy/MM/dd"), detRow.AcTaxID);
                                ValidationFailure vf = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                                context.AddFailure(vf);
                            });
                    }
                }

                //Check for ItemIsGSTInclusive
                if (detRow.ItemIsGSTInclusive != "Y" && detRow.ItemIsGSTInclusive != "N")
                {
                    validator.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("ItemIsGSTInclusive");
                            string errorMessage = string.Format("ItemIsGSTInclusive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            ValidationFailure vf = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusSalesOrderMID, "Invalid_YN");
                            context.AddFailure(vf);
                        });
                }
                // First failing line throws, as in creation.
                vResult = validator.Validate(request.CustomerSalesOrder);
                if (!vResult.IsValid)
                {
                    throw vResult.ToException(); //To disply the error message (Validator file)
                }

                AcCusSalesOrderD tblDtl = new AcCusSalesOrderD();
                // New GUIDs on each replace, so line ids differ from the old order's line ids.
                tblDtl.AcCusSalesOrderDID = Guid.NewGuid().ToString();
                tblDtl.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
                tblDtl.ItemNo = detRow.ItemNo;
                tblDtl.ItemDisplaySeq = detRow.ItemNo;
                tblDtl.AcCompanyID = AcCompanyID;
                if (!stockCodeUsingBarcode)
                {
                    tblDtl.AcStockID = detRow.AcStockID;
                    tblDtl.AcStockUOMID = detRow.AcStockUOMID;
                    tblDtl.StockBarcode = rsStock[0].StockBarcode;
                }
                else
                {
                    tblDtl.AcStockID = rsStock[0].AcStockID;
                    tblDtl.AcStockUOMID = rsStock[0].AcStockUOMID;
                    tblDtl.StockBarcode = detRow.StockBarcode;
                }
                tblDtl.ItemUnitPrice = detRow.ItemUnitPrice;
                tblDtl.ItemQuantity = detRow.ItemQuantity;
                tblDtl.ItemGrossTotal = detRow.ItemGrossTotal;
                tblDtl.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                tblDtl.ItemDiscountAmount = detRow.ItemDiscountAmount;
                tblDtl.ItemTotalPrice = detRow.ItemTotalPrice;
                tblDtl.ItemCurrencyRate = 1;
                tblDtl.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                tblDtl.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                tblDtl.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                tblDtl.ItemRemark1 = detRow.ItemRemark1;

                tblDtl.ItemRemark2 = "";
                tblDtl.MatchIsActive = "N";
                tblDtl.MatchType = "";
                tblDtl.MatchDocumentNo = "";
                tblDtl.MatchItemNo = 0;

                tblDtl.CreateBy = docCreatorEditor;
                tblDtl.CreateDate = DateTime.Now;
                tblDtl.EditBy = docCreatorEditor;
                tblDtl.EditDate = DateTime.Now;
                tblDtl.Stamp = 0;

                tblDtl.AcTaxID = detRow.AcTaxID;
                tblDtl.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;
                tblDtl.ItemIsCapitalGoods = "N";
                tblDtl.ItemGSTPercent = detRow.ItemGSTPercent;
                tblDtl.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
                tblDtl.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
                tblDtl.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
                tblDtl.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                tblDtl.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                tblDtl.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                tblDtl.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                tblDtl.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                tblDtl.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                tblDtl.ItemGSTAmount = detRow.ItemGSTAmount;
                tblDtl.ItemLocalGSTAmount = detRow.ItemGSTAmount;
                tblDtl.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                tblDtl.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                tblDtl.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                tblDtl.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                tblDtl.ItemLocalTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                tblDtl.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                // Same account choice as creation: quantity sign picks return or sales, stock
                // account first, company default second, then the line's own non-blank account.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(rsStock[0].AccountNoSalesReturn))
                    {
                        tblDtl.AccountNoItem = rsStock[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        tblDtl.AccountNoItem = resCompSetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(rsStock[0].AccountNoSales))
                    {
                        tblDtl.AccountNoItem = rsStock[0].AccountNoSales;
                    }
                    else
                    {
                        tblDtl.AccountNoItem = resCompSetting[0].AccountNoSales;
                    }
                }

                //AdvanceValidation_Header: Detail.AccountNoItem
                if (isDetailAccountNoItemDefined && !string.IsNullOrWhiteSpace(detRow.AccountNoItem)) { tblDtl.AccountNoItem = detRow.AccountNoItem; }

                // Company defaults first, replaced by non-blank line values just below.
                tblDtl.AcAccountDepartmentID = resCompSetting[0].AcAccountDepartmentID;
                tblDtl.AcAccountJobID = resCompSetting[0].AcAccountJobID;

                //AdvanceValidation_Header: Detail.AcAccountDepartmentID
                if (isDetailLevelAcAccountDepartmentIDDefined && !string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID)) { tblDtl.AcAccountDepartmentID = detRow.AcAccountDepartmentID; }

                //AdvanceValidation_Header: Detail.AcAccountJobID
                if (isDetailLevelAcAccountJobIDDefined && !string.IsNullOrWhiteSpace(detRow.AcAccountJobID)) { tblDtl.AcAccountJobID = detRow.AcAccountJobID; }

                tblDtl.AccountNoGST = resCompSetting[0].AccountNoGSTOutputControl;
                tblDtl.AcTariffID = "";
                tblDtl.ItemRemark3 = "";

                arrNewDocDetail.Add(tblDtl);
            }
            #endregion

            #region "Save & Post & Return"

            #region "Deleting"

            // The delete runs as its own batch: first the reversal of the posting, then
            // attachments, lines and header, inside the batch's own transaction, nested in the
            // transaction that also saves the new copy.
            var trans = Db.OpenTransaction();
            // The old lines must be deleted, not just overwritten: new lines get new GUIDs, so
            // Save would add them beside the old rows. The header is deleted too, so the Save
            // below inserts it anew.
            try
            {
                StringBuilder sbSQLd = new StringBuilder();
                // The batch runs as a single command text whose four statements share one
                // parameter, @DocumentNumber.
                sbSQLd.AppendLine("BEGIN TRAN");
                sbSQLd.AppendLine("EXEC dbo.pfPostCusSalesOrderDelete @DocumentNumber ");
                sbSQLd.AppendLine("DELETE AcCusSalesOrderFile WHERE AcCusSalesOrderMID = @DocumentNumber ");
                sbSQLd.AppendLine("DELETE AcCusSalesOrderD WHERE AcCusSalesOrderMID = @DocumentNumber ");
                sbSQLd.AppendLine("DELETE AcCusSalesOrderM WHERE AcCusSalesOrderMID = @DocumentNumber ");
                sbSQLd.AppendLine("COMMIT TRAN");

                IDbCommand cmdPost = Db.CreateCommand();
                cmdPost.CommandText = sbSQLd.ToString();
                cmdPost.CommandType = CommandType.Text;
                {
                    IDbDataParameter paramAcCusSalesOrderMID = Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID);
                    cmdPost.Parameters.Add(paramAcCusSalesOrderMID);
                }
                // Runs on the connection holding the transaction opened above; the new rows are
                // saved afterwards in the same transaction.
                cmdPost.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // A failure here rolls back and always throws, so no new rows are saved and
                // posting is not attempted.
                trans.Rollback();
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                        string errorMessage = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                        ValidationFailure vf = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusSalesOrderMID, "DocumentPosting");
                        context.AddFailure(vf);
                    });

                vResult = validator.Validate(request.CustomerSalesOrder);
                if (!vResult.IsValid)
                {
                    throw vResult.ToException(); //To disply the error message (Validator file)
                }
            }
            #endregion

            // This save runs in the transaction of the delete above. If the save fails, the old
            // order is restored.
            try
            {
                //Header Save
                Db.Save(newDocHeader);
                //Detail All Save
                foreach (AcCusSalesOrderD child in arrNewDocDetail)
                {
                    // One Save per new line, after the new header, inside the still-open
                    // transaction.
                    Db.Save(child);
                }
                //Completed: Commit
                trans.Commit();
            }
            catch (Exception ex)
            {
                // As with the delete failure, the added rule always fails, so the Validate below
                // always throws and posting is skipped.
                trans.Rollback();
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        string errorMessage = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                        ValidationFailure vf = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusSalesOrderMID, "DocumentSaving");
                        context.AddFailure(vf);
                    });

                vResult = validator.Validate(request.CustomerSalesOrder);
                if (!vResult.IsValid)
                {
                    throw vResult.ToException(); //To disply the error message (Validator file)
                }
            }

            string strPostingSteps = "";
            try
            {
                strPostingSteps = "Posting Document";
                IDbCommand cmdPost = Db.CreateCommand();
                // Posting runs only after the commit, as in creation, so a posting failure leaves
                // the replaced order saved but reported as an error.
                cmdPost.CommandText = "EXEC dbo.pfPostCusSalesOrder @DocumentNumber";
                cmdPost.CommandType = CommandType.Text;
                cmdPost.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID));
                cmdPost.ExecNonQuery();
            }
            catch (Exception ex)
            {
                validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                        string errorMessage = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                        ValidationFailure vf = new ValidationFailure(propertyName, errorMessage, docHeader.AcCusSalesOrderMID, "DocumentPosting");
                        context.AddFailure(vf);
                    });

                vResult = validator.Validate(request.CustomerSalesOrder);
                if (!vResult.IsValid)
                {
                    throw vResult.ToException(); //To disply the error message (Validator file)
                }
            }

            //Return: SELECT from Header
            CustomerSalesOrderSimple_GST_SGP response = new CustomerSalesOrderSimple_GST_SGP();
            {
                // The response is re-read from the database, with lines ordered by ItemNo.
                response.DocumentHeader = Db.Single<AcCusSalesOrderMSimple_GST_SGP>(x => x.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID);
                //Return: SELECT from Details
                response.DocumentDetails = Db.Select<AcCusSalesOrderDSimple_GST_SGP>(o => o.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID).OrderBy(p => p.ItemNo).ToList();
            }
            // Returns the replace response type, which wraps the same order shape as the create
            // response.
            return new ReCreateCustomerSalesOrderSimple_GST_SGP_Response()
            {
                CustomerSalesOrder = response
            };

            #endregion
        }

        /// <summary>
        /// Adds a failure when the header department is not in AcAccountDepartment. It also looks
        /// up every non-blank line's department value, adding one failure per line whose lookup
        /// returns no row.
        /// </summary>
        private void CheckDepartmentIDIsExist(CustomerSalesOrderSimple_GST_SGP salesOrderSimple, ref CustomerSalesOrderSimple_GST_SGP_Validator validator)
        {
            // Reads the raw request DTO, not the converted copies used by the handlers.
            var docHeader = salesOrderSimple.DocumentHeader;
            var arrDocDetail = salesOrderSimple.DocumentDetails;
            string isUsingAcAccountDepartmentID = docHeader.AcAccountDepartmentID;

            // A blank header value is skipped; otherwise a null lookup result means no such
            // department and adds one failure.
            if (!string.IsNullOrWhiteSpace(isUsingAcAccountDepartmentID) && DatabaseIsExist_AcAccountDepartmentID(isUsingAcAccountDepartmentID) == null)
            {
                validator.RuleFor(r => r)
               .Custom((r, context) =>
               {
                   string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                   string errorMessage = string.Format("AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0}", docHeader.AcAccountDepartmentID);
                   ValidationFailure vf = new ValidationFailure(propertyName, errorMessage, docHeader.AcAccountDepartmentID, "RecordNotExists");
                   context.AddFailure(vf);
               });
            }

            // Every line is scanned, including those with blank values, which the check below
            // skips.
            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in arrDocDetail)
            {
                int isUsingItemNo = detRow.ItemNo;
                string isUsingDtAcAccountDepartmentID = detRow.AcAccountDepartmentID;

                // As in the header check, blank line values are skipped.
                if (!string.IsNullOrWhiteSpace(isUsingDtAcAccountDepartmentID) && DatabaseIsExist_AcAccountDepartmentID(isUsingDtAcAccountDepartmentID) == null)
                {
                    // One rule per failing line; they are all added before the caller's next
                    // Validate, so several bad lines are reported together.
                    validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMessage = string.Format("Detail's AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0} ItemNo: {1}", docHeader.AcAccountDepartmentID, isUsingItemNo.ToString());
                        ValidationFailure vf = new ValidationFailure(propertyName, errorMessage, docHeader.AcAccountDepartmentID, "RecordNotExists");
                        context.AddFailure(vf);
                    });
                }
            }
        }

        /// <summary>
        /// Adds a failure when the header job is not in AcAccountJob. It also looks up every
        /// non-blank line's job value, adding one failure per line whose lookup returns no row.
        /// </summary>
        private void CheckJobIDIsExist(CustomerSalesOrderSimple_GST_SGP salesOrderSimple, ref CustomerSalesOrderSimple_GST_SGP_Validator validator)
        {
            // Same structure as the department check, against AcAccountJob.
            var docHeader = salesOrderSimple.DocumentHeader;
            var arrDocDetail = salesOrderSimple.DocumentDetails;
            string isUsingAcAccountJobID = docHeader.AcAccountJobID;

            // A blank header job is skipped; only a given id that is not found adds a failure.
            if (!string.IsNullOrWhiteSpace(isUsingAcAccountJobID) && DatabaseIsExist_AcAccountJobID(isUsingAcAccountJobID) == null)
            {
                validator.RuleFor(r => r)
               .Custom((r, context) =>
               {
                   string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                   string errorMessage = string.Format("AcAccountJobID not exists. AcAccountJobID ID: {0}", docHeader.AcAccountJobID);
                   ValidationFailure vf = new ValidationFailure(propertyName, errorMessage, docHeader.AcAccountJobID, "RecordNotExists");
                   context.AddFailure(vf);
               });
            }

            // Each non-blank line job is looked up, with one failure per missing id.
            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in arrDocDetail)
            {
                int isUsingItemNo = detRow.ItemNo;
                string isUsingDtAcAccountJobID = detRow.AcAccountJobID;

                if (!string.IsNullOrWhiteSpace(isUsingDtAcAccountJobID) && DatabaseIsExist_AcAccountJobID(isUsingDtAcAccountJobID) == null)
                {
                    validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMessage = string.Format("Detail's AcAccountJobID not exists. AcAccountJobID ID: {0} ItemNo: {1}", docHeader.AcAccountJobID, isUsingItemNo.ToString());
                        ValidationFailure vf = new ValidationFailure(propertyName, errorMessage, docHeader.AcAccountJobID, "RecordNotExists");
                        context.AddFailure(vf);
                    });
                }
            }
        }


        /// <summary>
        /// Checks each line's non-blank AccountNoItem against the account chart of the company
        /// found through the header's location; each missing account adds one failure, and all of
        /// them are reported at the caller's next Validate.
        /// </summary>
        private void CheckDetailAccountNoItemIsExist(CustomerSalesOrderSimple_GST_SGP salesOrderSimple, ref CustomerSalesOrderSimple_GST_SGP_Validator validator)
        {
            var arrDocDetail = salesOrderSimple.DocumentDetails;

            IDbDataParameter paramLoc = Db.CreateParam("AcLocationID", salesOrderSimple.DocumentHeader.AcLocationID, null, DbType.String);
            // The location check's failure is not thrown yet at this point, so this company lookup
            // also runs when the location does not exist.
            string AcCompanyID = Db.Scalar<String>(@"SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { paramLoc });

            // The account number and item number are captured per line, so each failure message
            // names its own line.
            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in arrDocDetail)
            {
                int isUsingItemNo = detRow.ItemNo;
                string isDetailLevelAccountNoItemDefined = detRow.AccountNoItem;
                string isAcCompanyID = AcCompanyID;

                // Blank account numbers are skipped; a given account must exist under this
                // company, not merely anywhere in the chart.
                if (!string.IsNullOrWhiteSpace(isDetailLevelAccountNoItemDefined) && DatabaseIsExist_DetailAccountNoItem(isDetailLevelAccountNoItemDefined, isAcCompanyID) == null)
                {
                    validator.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMessage = string.Format("Detail's AccountNoItem not exists. AccountNoItem ID: {0} ItemNo: {1}", isDetailLevelAccountNoItemDefined, isUsingItemNo.ToString());
                        ValidationFailure vf = new ValidationFailure(propertyName, errorMessage, isDetailLevelAccountNoItemDefined, "RecordNotExists");
                        context.AddFailure(vf);
                    });
                }
            }
        }

        /// <summary>
        /// Returns the scalar 1 when a department with this id exists, otherwise null; callers test
        /// only for null.
        /// </summary>
        private object DatabaseIsExist_AcAccountDepartmentID(string deparmentID)
        {
            IDbCommand cmdCheckExist = Db.CreateCommand();
            cmdCheckExist.CommandText = "SELECT 1 As Record FROM AcAccountDepartment WHERE AcAccountDepartmentID = @AcAccountDepartmentID";
            cmdCheckExist.CommandType = CommandType.Text;
            IDbDataParameter paramAcCusSalesOrderMID = Db.CreateParam("AcAccountDepartmentID", deparmentID);
            cmdCheckExist.Parameters.Add(paramAcCusSalesOrderMID);
            return cmdCheckExist.ExecuteScalar();
        }

        /// <summary>
        /// Returns 1 when a job with the given id exists, otherwise null.
        /// </summary>
        private object DatabaseIsExist_AcAccountJobID(string deparmentID)
        {
            IDbCommand cmdCheckExist = Db.CreateCommand();
            cmdCheckExist.CommandText = "SELECT 1 As Record FROM AcAccountJob WHERE AcAccountJobID = @AcAccountJobID";
            cmdCheckExist.CommandType = CommandType.Text;
            IDbDataParameter paramAcCusSalesOrderMID = Db.CreateParam("AcAccountJobID", deparmentID);
            cmdCheckExist.Parameters.Add(paramAcCusSalesOrderMID);
            return cmdCheckExist.ExecuteScalar();
        }

        /// <summary>
        /// An account counts only when the chart has a row with this number under the given
        /// company; returns 1 or null like the other existence checks.
        /// </summary>
        private object DatabaseIsExist_DetailAccountNoItem(string AccountNoItem, string AcCompanyID)
        {
            IDbCommand cmdCheckExist = Db.CreateCommand();
            cmdCheckExist.CommandText = "SELECT 1 As Record FROM AcAccountChart WHERE AccountNo = @AccountNo AND AcCompanyID = @AcCompanyID";
            cmdCheckExist.CommandType = CommandType.Text;
            IDbDataParameter paramAcCusSalesOrderMID = Db.CreateParam("AccountNo", AccountNoItem);
            IDbDataParameter paramAccCompanyID = Db.CreateParam("AcCompanyID", AcCompanyID);
            cmdCheckExist.Parameters.Add(paramAcCusSalesOrderMID);
            cmdCheckExist.Parameters.Add(paramAccCompanyID);
            return cmdCheckExist.ExecuteScalar();
        }
    }
}
