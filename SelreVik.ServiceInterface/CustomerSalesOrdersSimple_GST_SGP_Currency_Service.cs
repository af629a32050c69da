/*
 * Creates and fully replaces customer sales orders through an authenticated ServiceStack service,
 * with a separate permission for each operation. Each Post copies the request's header and lines
 * into typed working rows. It then checks the location, currency, customer, salesman, departments,
 * jobs, line accounts, stock and tax codes against the database, and throws a validation exception
 * before anything is written. Next it fills an AcCusSalesOrderM header from line totals plus
 * company and customer defaults, builds one AcCusSalesOrderD per line, saves them in a transaction
 * and runs the posting procedure for the document number. The replace path first unposts and
 * deletes the stored document under that number. Both paths end by reading the saved rows back and
 * returning them.
 */
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Validators;
using ServiceStack.FluentValidation.Results;
using ServiceStack.OrmLite;
using ServiceStack.Data;


namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public partial class CustomerSalesOrdersSimple_GST_SGP_Currency_Service : Service
    {

        const int PageCount = 20;


        /// <summary>
        /// Create handler. Validation runs in stages, and each stage throws on failure: the add
        /// validator, then the header lookups, then each line in turn. Rows are saved only after
        /// every stage passes, and posting runs after the save. A failed check is recorded by
        /// registering a custom rule whose body always adds exactly one failure. A rule therefore
        /// exists only for a check that already failed, and the next Validate call turns every
        /// registered rule into an error.
        /// </summary>
        [RequiredPermission("CustomerSalesOrder-Transaction.ADD")]
        public object Post(CreateCustomerSalesOrderSimple_GST_SGP_Currency request)
        {
            OrmLiteConfig.SetCommandTimeout(Db, 600); // 10 Minutes
            // ConvertTo copies properties by name from the request DTO into the working header
            // type. The rest of this method reads these copies, while the department, job and
            // account helpers read request.CustomerSalesOrder directly.
            AcCusSalesOrderMSimple_GST_SGP_Currency docHeader = request.CustomerSalesOrder.DocumentHeader.ConvertTo<AcCusSalesOrderMSimple_GST_SGP_Currency>();
            List<AcCusSalesOrderDSimple_GST_SGP_Currency> DocDetails = request.CustomerSalesOrder.DocumentDetails.ConvertTo<List<AcCusSalesOrderDSimple_GST_SGP_Currency>>();

            //Posting Header and Detail For ORM Lit
            AcCusSalesOrderM resHeader = new AcCusSalesOrderM();
            // resHeader and resDetails are the rows OrmLite will save. resHeader is filled only
            // after header validation passes, and resDetails gains one row for each line that
            // passes its own checks in the detail loop.
            List<AcCusSalesOrderD> resDetails = new List<AcCusSalesOrderD>();
            

            //API validation on Existence of Record
            CustomerSalesOrderSimple_GST_SGP_Currency_Add_Validator customerSalesOrderSimple_GST_SGP_Currency_Add_Validator = new CustomerSalesOrderSimple_GST_SGP_Currency_Add_Validator();
            ValidationResult results = new ValidationResult();

            // The add validator's rules run before any database lookup, so the queries below only
            // ever see a request that passed them. Its failures are thrown at once, and the
            // existence checks never run.
            results = customerSalesOrderSimple_GST_SGP_Currency_Add_Validator.Validate(request.CustomerSalesOrder);
            if (!results.IsValid)
            {
                throw results.ToException();
            }

            //API validation
            CustomerSalesOrderSimple_GST_SGP_Currency_Validator justOneValidator = new CustomerSalesOrderSimple_GST_SGP_Currency_Validator();

            //Check DocHeader IsExist
            IDbCommand cmd1 = Db.CreateCommand();
            // A row for this number means the order is already stored. Create refuses it, which is
            // the opposite of the replace path, where the row must exist.
            cmd1.CommandText = "SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
            cmd1.CommandType = System.Data.CommandType.Text;
            var param0 = Db.CreateParam("AcCusSalesOrderMID", docHeader.AcCusSalesOrderMID);
            cmd1.Parameters.Add(param0);

            // ExecuteScalar returns null when the query yields no row. Every lookup in this file
            // reads null as absent and any other value as present.
            object c1 = cmd1.ExecuteScalar();
            if (c1 != null)
            {
                // The closure captures docHeader, so the message carries the submitted order
                // number. The rule is only registered inside this branch, so when it runs it
                // always produces a failure.
                justOneValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"), String.Format("Record already exists. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID), docHeader.AcCusSalesOrderMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }

            //Check DocHeader Location
            IDbCommand cmd2 = Db.CreateCommand();
            // The location must exist because it is also the source of the company ID used by
            // every company-scoped query further down.
            cmd2.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmd2.CommandType = System.Data.CommandType.Text;
            var param1 = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            cmd2.Parameters.Add(param1);

            object c2 = cmd2.ExecuteScalar();
            if (c2 == null)
            {
                justOneValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"), String.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID), docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            //Check DocHeader Currency
            IDbCommand cmd3 = Db.CreateCommand();
            // The currency ID is only checked for existence here. It is later copied to the header
            // unchanged, and the rate comes from the request rather than from this table.
            cmd3.CommandText = "SELECT 1 As Record FROM AcCurrency WHERE AcCurrencyID = @AcCurrencyID";
            cmd3.CommandType = System.Data.CommandType.Text;
            var param2 = Db.CreateParam("AcCurrencyID", docHeader.AcCurrencyID);
            cmd3.Parameters.Add(param2);

            object c3 = cmd3.ExecuteScalar();
            if (c3 == null)
            {
                justOneValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"), String.Format("Currency not exists. Currency ID: {0}", docHeader.AcCurrencyID), docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            //Check DocHeader Customer
            IDbCommand cmd4 = Db.CreateCommand();
            // The customer check ensures that the later AcCustomer list query returns a row, so
            // indexing its first element for term and salesman is safe once validation passes.
            cmd4.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            cmd4.CommandType = System.Data.CommandType.Text;
            var param3 = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID);
            cmd4.Parameters.Add(param3);


            object c4 = cmd4.ExecuteScalar();
            if (c4 == null)
            {
                justOneValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"), String.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID), docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            //Check Salesman If Provided Is Exist
            Boolean salesManEntered = false;
            // Only null counts as not given. An empty string is treated as a salesman, looked up,
            // and kept over the customer's default, because salesManEntered becomes true.
            if(docHeader.AcSalesmanID != null)
            {
                salesManEntered = true;
                IDbCommand salesmanCMD = Db.CreateCommand();
                salesmanCMD.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                salesmanCMD.CommandType = System.Data.CommandType.Text;
                var paramSalesman = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID);
                salesmanCMD.Parameters.Add(paramSalesman);

                object salesmanEntered = salesmanCMD.ExecuteScalar();
                if (salesmanEntered == null)
                {
                    justOneValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"), String.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID), docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }

            //Check Department If Provided Is Exist
            var headerDepartment = docHeader.AcAccountDepartmentID;
            // When the header or a line names a department, the helper checks the header
            // department and the department on each line.
            var isHeaderDepartment = !string.IsNullOrWhiteSpace(headerDepartment);
            // The helper runs when the header or at least one line names a department. Blank and
            // whitespace-only IDs never trigger the check and are never looked up.
            if (isHeaderDepartment || DocDetails.Any(d => !string.IsNullOrWhiteSpace(d.AcAccountDepartmentID)))
            {
                CheckDepartmentIDIsExist(request.CustomerSalesOrder, ref justOneValidator);
            }

            //Check Job If Provided Is Exist
            var HeaderJob = docHeader.AcAccountJobID;
            // When the header or a line names a job, the helper checks the header job and the job
            // on each line.
            var isHeaderJob = !string.IsNullOrWhiteSpace(HeaderJob);
            // Same trigger as for departments. A single line with a job is enough to make the
            // helper check the header job too, if one is given.
            if (isHeaderJob || DocDetails.Any(d => !string.IsNullOrWhiteSpace(d.AcAccountJobID)))
            {
                CheckJobIDIsExist(request.CustomerSalesOrder, ref justOneValidator);
            }

            //Check Detail Account If Provided Is Exist
            bool isDetailAccountNoItem = false;
            // The scan stops at the first line with a non-blank AccountNoItem. The resulting flag
            // controls both the existence check and whether line accounts may override the derived
            // account in the detail loop.
            foreach (var detRow in DocDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    isDetailAccountNoItem = true;
                    break;
                }
            }
            if (isDetailAccountNoItem)
            {
                // Line accounts are checked against the chart of the company behind the header
                // location, so an account that exists only under another company fails here.
                CheckDetailAccountNoItemIsExist(request.CustomerSalesOrder, ref justOneValidator);
            }

            // Get Department from Detail Level To Check
            bool isDetailAcAccountDepartmentID = false;
            // This flag and the job flag below are computed once for the whole document. In the
            // detail loop they decide whether a line's own department or job replaces the company
            // default.
            foreach (var detRow in DocDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                {
                    isDetailAcAccountDepartmentID = true;
                    break;
                }
            }

            // Get Job from Detail Level To Check
            bool isDetailAcAccountJobID = false;
            foreach (var detRow in DocDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AcAccountJobID))
                {
                    isDetailAcAccountJobID = true;
                    break;
                }
            }

            // Check Stock Barcode
            bool isStockBarcode = false;
            // The stock resolution mode is chosen for the whole document. If any line carries a
            // barcode, every line is resolved by barcode, including lines whose own barcode is
            // empty. Otherwise every line is resolved by stock ID and UOM.
            foreach (var detRow in DocDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.StockBarcode))
                {
                    isStockBarcode = true;
                    break;
                }
            }

            //Check IsGSTEnable Value
            if (!(docHeader.IsEnableGST == "Y" || docHeader.IsEnableGST == "N"))
            {
                // Only the exact strings "Y" and "N" pass. Null, lowercase "y", "Yes" or
                // surrounding spaces all register a failure.
                justOneValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsEnableGST"), String.Format("IsEnableGST value provided must be Y/N. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID), docHeader.AcCusSalesOrderMID, "Invalid_YN");
                    context.AddFailure(failure);
                });
            }

            //Post API EXCEPTIONS
            results = justOneValidator.Validate(request.CustomerSalesOrder);
            // All header rules registered above run in one call, so a single response lists every
            // header problem together. For example, an unknown location and an unknown currency
            // give two failures, not one.
            if (!results.IsValid)
            {
                throw results.ToException();
            }



            // AcCusSalesOrderM var HEADER      
            IDbDataParameter HparamAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
            // The company is not part of the request. It is read from the location row that was
            // just proven to exist.
            string AcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { HparamAcLocationID });
            // This fixed name is stamped into CreateBy and EditBy on the header and on every line.
            string CreatedBy = "WEB API";

            //AcCompanySystemSetting
            List<AcCompanySystemSetting> AcCompanySystemSetting = null;
            IDbDataParameter HparamAcCompanyID = Db.CreateParam("AcCompanyID", AcCompanyID, null, DbType.String);
            // The company settings supply the default GL accounts, department and job. Only the
            // first row is read, through index zero, so the company needs a settings row here or
            // that indexing throws.
            AcCompanySystemSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new IDbDataParameter[] { HparamAcCompanyID });

            //AcCustomer
            List<AcCustomer> AcCustomer = null;
            IDbDataParameter HparamAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, null, DbType.String);
            // The customer row supplies the payment term and the fallback salesman. Validation has
            // already proven that it exists.
            AcCustomer = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new IDbDataParameter[] { HparamAcCustomerID });
            // The company defaults are written first. When the header names its own department or
            // job, it overwrites them after the rest of the header is filled.
            resHeader.AcAccountDepartmentID = AcCompanySystemSetting[0].AcAccountDepartmentID;
            resHeader.AcAccountJobID = AcCompanySystemSetting[0].AcAccountJobID;
            resHeader.AcCompanyID = AcCompanyID;
            resHeader.AccountNoDiscount = AcCompanySystemSetting[0].AccountNoSalesDiscount;
            resHeader.AccountNoTax = AcCompanySystemSetting[0].AccountNoSalesTax;
            resHeader.AccountNoTrade = AcCompanySystemSetting[0].AccountNoTradeDebtorControl;
            // The header country is stored empty. The tax lookup in the detail loop uses the fixed
            // country "SGP" rather than this field.
            resHeader.AcCountryID = "";
            resHeader.AcCurrencyID = docHeader.AcCurrencyID;
            resHeader.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
            resHeader.AcCustomerID = docHeader.AcCustomerID;
            resHeader.AcLocationID = docHeader.AcLocationID;
            // When the request gives a salesman, that value is kept. Otherwise the customer's
            // default salesman is used, which may itself be null.
            if (salesManEntered)
            {
                resHeader.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                resHeader.AcSalesmanID = AcCustomer[0].AcSalesmanID;
            }
            resHeader.AcTermID = AcCustomer[0].AcTermID;
            resHeader.CreateBy = CreatedBy;
            resHeader.CreateDate = DateTime.Now;
            resHeader.CurrencyRate = docHeader.CurrencyRate;
            // Header totals are plain sums over the submitted line values. Nothing is recalculated
            // from price times quantity, so the header stays consistent with whatever figures the
            // lines carry.
            resHeader.DocumentItemGrossTotal = DocDetails.Sum(item => item.ItemGrossTotal);
            resHeader.DocumentItemDiscountTotal = DocDetails.Sum(item => item.ItemDiscountAmount);
            resHeader.DocumentItemTotalPrice = DocDetails.Sum(item => item.ItemTotalPrice);
            resHeader.DocumentNetAmount = resHeader.DocumentItemTotalPrice + DocDetails.Sum(item => item.ItemGSTAmount);
            resHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
            // Worked example: two lines with ItemTotalPrice 100.00 and 50.00 and GST 7.00 and 3.50
            // give a net amount of 160.50. A cent balance of 0.05 then makes the final amount
            // 160.55.
            resHeader.DocumentFinalAmount = resHeader.DocumentNetAmount + resHeader.DocumentCentBalance;
            // .Date drops the time of day. The stored date, and the date the tax lookup compares
            // against, is therefore midnight of that day.
            resHeader.DocumentDate = docHeader.DocumentDate.Date;
            resHeader.DeliveryDate = docHeader.DeliveryDate.Date;
            // The document-level discount is fixed at zero with an empty type. All discounting
            // comes only from the line amounts summed above.
            resHeader.DocumentDiscountAmount = 0.000000000000000000M;
            resHeader.DocumentDiscountType = "";
            resHeader.DocumentItemDiscountAmountWithGST = DocDetails.Sum(item => item.ItemDiscountAmountWithGST);
            resHeader.DocumentItemDiscountAmountWithoutGST = DocDetails.Sum(item => item.ItemDiscountAmountWithoutGST);
            resHeader.DocumentItemGrossTotalWithGST = DocDetails.Sum(item => item.ItemGrossTotalWithGST);
            resHeader.DocumentItemGrossTotalWithoutGST = DocDetails.Sum(item => item.ItemGrossTotalWithoutGST);
            resHeader.DocumentItemGSTAmount = DocDetails.Sum(item => item.ItemGSTAmount);
            resHeader.DocumentItemLocalGSTAmount = DocDetails.Sum(item => item.ItemLocalGSTAmount);
            resHeader.DocumentItemTotalPriceWithGST = DocDetails.Sum(item => item.ItemTotalPriceWithGST);
            resHeader.DocumentItemTotalPriceWithoutGST = DocDetails.Sum(item => item.ItemTotalPriceWithoutGST);
            resHeader.DocumentLocalItemDiscountTotalWithGST = DocDetails.Sum(item => item.ItemLocalDiscountAmountWithGST);
            resHeader.DocumentLocalItemDiscountTotalWithoutGST = DocDetails.Sum(item => item.ItemLocalDiscountAmountWithoutGST);
            resHeader.DocumentLocalItemGrossTotal = DocDetails.Sum(item => item.ItemLocalGrossTotal);
            resHeader.DocumentLocalItemGrossTotalWithGST = DocDetails.Sum(item => item.ItemLocalGrossTotalWithGST);
            resHeader.DocumentLocalItemGrossTotalWithoutGST = DocDetails.Sum(item => item.ItemLocalGrossTotalWithoutGST);
            resHeader.DocumentLocalItemTotalPrice = DocDetails.Sum(item => item.ItemLocalTotalPrice);
            // The local net amount is summed from each line's own local total and local GST. It is
            // not the foreign net multiplied by CurrencyRate, so it matches the lines' rounding
            // exactly.
            resHeader.DocumentLocalNetAmount = DocDetails.Sum(item => item.ItemLocalTotalPrice) + DocDetails.Sum(item => item.ItemLocalGSTAmount);
            // The cent balance is the only header figure converted here. For example, 0.02 × 1.25
            // = 0.025 rounds away from zero to 0.03, where banker's rounding would give 0.02.
            resHeader.DocumentLocalCentBalance = Math.Round((docHeader.DocumentCentBalance * docHeader.CurrencyRate), 2, MidpointRounding.AwayFromZero);
            resHeader.DocumentLocalDiscountAmount = 0.000000000000000000M;
            // The local final amount follows the same pattern as the foreign one: the summed local
            // net plus the converted cent balance.
            resHeader.DocumentLocalFinalAmount = resHeader.DocumentLocalNetAmount + resHeader.DocumentLocalCentBalance;
            resHeader.DocumentNote = "";
            resHeader.DocumentRemark = docHeader.DocumentRemark;
            resHeader.DocumentYourReference = docHeader.DocumentYourReference;
            resHeader.EditBy = CreatedBy;
            resHeader.EditDate = DateTime.Now;
            resHeader.ExportDeclarationNumber = "";
            resHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            resHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            resHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            resHeader.ExtraRemark4 = docHeader.ExtraRemark4;
            // These flags are fixed for API orders: not cancelled, SLT and SVT off, cent rounding
            // on, and not a deposit. Only IsEnableGST comes from the request.
            resHeader.IsCancel = "N";
            resHeader.IsEnableGST = docHeader.IsEnableGST;
            resHeader.IsEnableSLT = "N";
            resHeader.IsEnableSVT = "N";
            resHeader.IsRoundCent = "Y";
            resHeader.RefDocumentNo = docHeader.RefDocumentNo;
            resHeader.ShipToAddress1 = docHeader.ShipToAddress1;
            resHeader.ShipToAddress2 = docHeader.ShipToAddress2;
            resHeader.ShipToAddress3 = docHeader.ShipToAddress3;
            resHeader.ShipToAddress4 = docHeader.ShipToAddress4;
            resHeader.ShipToAttention = docHeader.ShipToAttention;
            resHeader.ShipToContact1 = docHeader.ShipToContact1;
            resHeader.ShipToContact2 = docHeader.ShipToContact2;
            resHeader.ShipToFax = docHeader.ShipToFax;
            resHeader.ShipToPhone1 = docHeader.ShipToPhone1;
            resHeader.ShipToPhone2 = docHeader.ShipToPhone2;
            resHeader.ShipToRemark = docHeader.ShipToRemark;
            resHeader.ShipToShipVia = docHeader.ShipToShipVia;
            resHeader.SSTExemptionCertNumber = "";
            // A new row starts at Stamp 0. The replace path also writes 0, because the old row is
            // deleted before the save.
            resHeader.Stamp = 0;
            resHeader.IsDepositTransaction = "N";

            // The header department replaces the company default only when it is non-blank. It was
            // validated in the department helper.
            if (isHeaderDepartment)
            {
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
                {
                    resHeader.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
                }
            }

            // Same rule for the job: a non-blank header job, already validated, overrides the
            // company setting.
            if (isHeaderJob)
            {
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountJobID))
                {
                    resHeader.AcAccountJobID = docHeader.AcAccountJobID;
                }
            }

            //Detail Level API
            CustomerSalesOrderSimple_GST_SGP_Currency_Validator justOneDetValidator = new CustomerSalesOrderSimple_GST_SGP_Currency_Validator();

            //Check Detail is Exist 
            foreach (AcCusSalesOrderDSimple_GST_SGP_Currency detRow in DocDetails)
            {
                //Check AcStock Exist
                List<Acvw_AcStockCompany> CheckBarcode = new List<Acvw_AcStockCompany>();
                // In stock-ID mode each line is resolved through the company stock view by stock
                // ID and UOM. In barcode mode it is resolved by barcode.
                if (!isStockBarcode)
                {
                    // When both IDs are exactly empty strings, no query is made. A placeholder row
                    // with empty IDs is used instead, so the line passes the existence check. Its
                    // account fields are not set here, which sends the account choice to the
                    // company default unless the line gives its own.
                    if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                    {
                        Acvw_AcStockCompany rowHeader = new Acvw_AcStockCompany();
                        rowHeader.AcStockID = "";
                        rowHeader.AcStockUOMID = "";
                        if (CheckBarcode == null)
                            CheckBarcode = new List<Acvw_AcStockCompany>();
                        CheckBarcode.Add(rowHeader);
                    }
                    else
                    {
                        // CheckBarcode
                        IDbDataParameter paramAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                        IDbDataParameter paramAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);
                        // The lookup is scoped to the location's company. Zero rows means the
                        // stock or UOM does not exist for that company and registers a failure
                        // below.
                        CheckBarcode = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new IDbDataParameter[] { HparamAcCompanyID, paramAcStockID, paramAcStockUOMID });
                    }
                }
                else
                {
                    // The test is an exact comparison with the empty string, so a line with an
                    // empty barcode in barcode mode gets the placeholder row rather than a query.
                    if (detRow.StockBarcode == "")
                    {
                        Acvw_AcStockCompany rowHeader = new Acvw_AcStockCompany();
                        rowHeader.AcStockID = "";
                        rowHeader.AcStockUOMID = "";
                        if (CheckBarcode == null)
                            CheckBarcode = new List<Acvw_AcStockCompany>();
                        CheckBarcode.Add(rowHeader);
                    }
                    else
                    {
                        // CheckBarcode
                        IDbDataParameter paramStockBarcode = Db.CreateParam("StockBarcode", detRow.StockBarcode, null, DbType.String);
                        // A barcode matches either the view's own StockBarcode or an alternate
                        // barcode in AcStockBarcode for the same company, stock and UOM. The first
                        // matching row supplies the stock ID and UOM that are saved on the line.
                        CheckBarcode = Db.SqlList<Acvw_AcStockCompany>("SELECT a.AcStockID, a.AcStockUOMID, a.StockBarcode, a.AccountNoSales, a.AccountNoSalesReturn "
                                                                       + "FROM Acvw_AcStockCompany a "
                                                                       + "WHERE a.AcCompanyID = @AcCompanyID AND (a.StockBarcode = @StockBarcode OR EXISTS(SELECT 1 FROM AcStockBarcode x WHERE x.AcCompanyID = a.AcCompanyID AND x.AcStockID = a.AcStockID AND x.AcStockUOMID = a.AcStockUOMID AND x.Barcode = @StockBarcode)) "
                                                                        , new IDbDataParameter[] { HparamAcCompanyID, paramStockBarcode });
                    }

                }

                // No matching row registers a failure. In barcode mode the message shows the
                // submitted stock and UOM fields, which may be empty, because the barcode itself
                // is not included.
                if (CheckBarcode.Count == 0)
                {
                    justOneDetValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"), string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID), docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                List<AcTaxEffectiveAs> AcTaxEffectiveAs = null;
                // Tax is only checked when the line names a tax code. Null or empty skips the
                // check, but a whitespace-only code is still looked up and fails.
                if (!string.IsNullOrEmpty(detRow.AcTaxID))
                {
                    IDbDataParameter paramAcTaxID = Db.CreateParam("AcTaxID", detRow.AcTaxID, null, DbType.String);
                    // The document date comes from the header row being built, so it is already
                    // date-only. This must run after the header fields are filled.
                    IDbDataParameter paramDocumentDate = Db.CreateParam("DocumentDate", resHeader.DocumentDate, null, DbType.DateTime);
                    IDbDataParameter paramAcCountryID = Db.CreateParam("AcCountryID", "SGP", null, DbType.String);
                    // The rate must be effective on the document date, with both ends inclusive,
                    // and its system tax must belong to country "SGP". The rows are only counted
                    // here, and the line keeps its submitted ItemGSTPercent.
                    AcTaxEffectiveAs = Db.SqlList<AcTaxEffectiveAs>(
                        "SELECT a.AcTaxID, a.TaxPercent "
                        + "FROM AcTaxEffectiveAs a "
                        + "JOIN AcTax t ON t.AcTaxID = a.AcTaxID "
                        + "JOIN AcSystemTax s ON s.AcSystemTaxID = t.AcSystemTaxID "
                        + "WHERE a.AcTaxID = @AcTaxID "
                        + "AND a.EffectiveFrom <= @DocumentDate "
                        + "AND a.EffectiveTo >= @DocumentDate "
                        + "AND s.AcCountryID = @AcCountryID "

                       , new IDbDataParameter[] { paramAcTaxID, paramDocumentDate, paramAcCountryID });

                    if (AcTaxEffectiveAs.Count == 0)
                    {
                        justOneDetValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"), string.Format("Tax Code not exists as at document date {0}. Tax Code: {1}", docHeader.DocumentDate.ToString("yyyy/MM/dd"),  detRow.AcTaxID), docHeader.AcCusSalesOrderMID, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                    }
                }

                //Check IsGSTEnable Value Detail Level
                if (!(detRow.ItemIsGSTInclusive == "Y" || detRow.ItemIsGSTInclusive == "N"))
                {
                    // Each line's GST-inclusive flag must be exactly "Y" or "N", just like the
                    // header flag.
                    justOneDetValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("ItemIsGSTInclusive"), String.Format("ItemIsGSTInclusive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID), docHeader.AcCusSalesOrderMID, "Invalid_YN");


                        context.AddFailure(failure);
                    });
                }

                //API EXCEPTIONS
                results = justOneDetValidator.Validate(request.CustomerSalesOrder);
                if (!results.IsValid)
                {
                    throw results.ToException();
                }

                // A line row is built only after this line has passed its checks. CheckBarcode is
                // known to have at least one row at this point.
                AcCusSalesOrderD resDet = new AcCusSalesOrderD();
                // Each line gets a fresh GUID, so line IDs are new every time the document is
                // written, including when it is replaced.
                resDet.AcCusSalesOrderDID = Guid.NewGuid().ToString();
                resDet.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
                resDet.ItemNo = detRow.ItemNo;
                // Display order is taken from ItemNo, which is also the order used when the lines
                // are read back at the end.
                resDet.ItemDisplaySeq = detRow.ItemNo;
                resDet.AcCompanyID = AcCompanyID;
                // In stock-ID mode the saved barcode is the one from the view row. In barcode mode
                // the stock ID and UOM come from the matched view row, and the submitted barcode
                // is kept as given.
                if (!isStockBarcode)
                {
                    resDet.AcStockID = detRow.AcStockID;
                    resDet.AcStockUOMID = detRow.AcStockUOMID;
                    resDet.StockBarcode = CheckBarcode[0].StockBarcode;
                }
                else
                {
                    resDet.AcStockID = CheckBarcode[0].AcStockID;
                    resDet.AcStockUOMID = CheckBarcode[0].AcStockUOMID;
                    resDet.StockBarcode = detRow.StockBarcode;
                }
                resDet.ItemUnitPrice = detRow.ItemUnitPrice;
                resDet.ItemQuantity = detRow.ItemQuantity;
                resDet.ItemGrossTotal = detRow.ItemGrossTotal;
                resDet.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                resDet.ItemDiscountAmount = detRow.ItemDiscountAmount;
                resDet.ItemTotalPrice = detRow.ItemTotalPrice;
                // Every line takes the header's CurrencyRate. Any per-line rate in the request is
                // not used.
                resDet.ItemCurrencyRate = docHeader.CurrencyRate;
                resDet.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                resDet.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                resDet.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                resDet.ItemRemark1 = detRow.ItemRemark1;
                resDet.ItemRemark2 = "";
                // Matching starts cleared: inactive, no type, no document and item 0. The replace
                // path later refuses orders that have match history.
                resDet.MatchIsActive = "N";
                resDet.MatchType = "";
                resDet.MatchDocumentNo = "";
                resDet.MatchItemNo = 0;
                resDet.CreateBy = CreatedBy;
                resDet.CreateDate = DateTime.Now;
                resDet.EditBy = CreatedBy;
                resDet.EditDate = DateTime.Now;
                resDet.Stamp = 0;
                resDet.AcTaxID = detRow.AcTaxID;
                resDet.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;
                resDet.ItemIsCapitalGoods = "N";
                resDet.ItemGSTPercent = detRow.ItemGSTPercent;
                resDet.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
                resDet.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
                resDet.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
                resDet.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                resDet.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                resDet.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                resDet.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                resDet.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                resDet.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                resDet.ItemGSTAmount = detRow.ItemGSTAmount;
                resDet.ItemLocalGSTAmount = detRow.ItemLocalGSTAmount;
                resDet.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotalWithGST;
                resDet.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotalWithoutGST;
                resDet.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmountWithGST;
                resDet.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmountWithoutGST;
                resDet.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPriceWithGST;
                resDet.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPriceWithoutGST;
                // Negative quantity selects the sales-return account, and zero or positive selects
                // the sales account. For each, the stock-level account wins when it is non-empty,
                // and otherwise the company setting is used. Example: quantity -2 with a blank
                // stock return account takes the company's AccountNoSalesReturn.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(CheckBarcode[0].AccountNoSalesReturn))
                    {
                        resDet.AccountNoItem = CheckBarcode[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        resDet.AccountNoItem = AcCompanySystemSetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(CheckBarcode[0].AccountNoSales))
                    {
                        resDet.AccountNoItem = CheckBarcode[0].AccountNoSales;
                    }
                    else
                    {
                        resDet.AccountNoItem = AcCompanySystemSetting[0].AccountNoSales;
                    }
                }

                // A non-blank line account, already validated against the company chart, replaces
                // whichever account was derived above. Lines without one keep the derived account.
                if (isDetailAccountNoItem)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                    {
                        resDet.AccountNoItem = detRow.AccountNoItem;
                    }
                }

                // Lines start from the company's department and job, not from the header's. A
                // header department alone never reaches the lines, and only a line's own non-blank
                // value replaces the default.
                resDet.AcAccountDepartmentID = AcCompanySystemSetting[0].AcAccountDepartmentID;
                resDet.AcAccountJobID = AcCompanySystemSetting[0].AcAccountJobID;
                if (isDetailAcAccountDepartmentID)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                    {
                        resDet.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                    }
                }
                if (isDetailAcAccountJobID)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountJobID))
                    {
                        resDet.AcAccountJobID = detRow.AcAccountJobID;
                    }
                }
                // The GST output account always comes from the company settings. No line-level
                // override exists for it.
                resDet.AccountNoGST = AcCompanySystemSetting[0].AccountNoGSTOutputControl;
                resDet.AcTariffID = "";
                resDet.ItemRemark3 = "";

                // Rows are only collected here. Nothing is written until every line has passed.
                resDetails.Add(resDet);
            }


            // The header is saved before its lines inside one transaction. OrmLite Save inserts or
            // updates by primary key, and the number was checked to be absent. Commit happens only
            // after every line is saved.
            using (var trans = Db.OpenTransaction())
            {

                try
                {
                    //Posting AcCusSalesOrderM Header    
                    Db.Save(resHeader);
                    // Posting AcCusSalesOrderD Item
                    foreach (var resDetRow in resDetails)
                    {
                        Db.Save(resDetRow);
                    }
                    trans.Commit();
                }
                catch (Exception ex)
                {
                    // Rollback removes the header and any lines already saved. The failure message
                    // holds the order number, two line breaks and the database exception text.
                    trans.Rollback();
                    justOneValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var failureError = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving"), String.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message), docHeader.AcCusSalesOrderMID, "DocumentSaving");
                        context.AddFailure(failureError);
                    });

                    //API EXCEPTIONS
                    results = justOneValidator.Validate(request.CustomerSalesOrder);
                    // The rule registered just above always adds a failure, so this always throws.
                    // Code after the try block therefore runs only when the save committed.
                    if (!results.IsValid)
                    {
                        throw results.ToException();
                    }
                }
            }

            // Post Command for Journal
            string strPostingSteps = "";

            // Posting runs after the commit and outside the transaction. If the procedure fails,
            // the saved order stays in its tables and the caller receives a DocumentPosting error
            // instead of the order.
            try
            {
                // strPostingSteps names the step that was running, so the error message can show
                // it in brackets. There is a single step.
                strPostingSteps = "Posting Document";
                IDbCommand postCommand = Db.CreateCommand();
                // The posting procedure receives only the document number and reads the rows
                // committed above.
                postCommand.CommandText = "EXEC dbo.pfPostCusSalesOrder @DocumentNumber";
                postCommand.CommandType = System.Data.CommandType.Text;
                postCommand.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID));
                postCommand.ExecNonQuery();

            }
            catch (Exception ex)
            {
                justOneValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var failureError = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting"), String.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message), docHeader.AcCusSalesOrderMID, "DocumentPosting");
                    context.AddFailure(failureError);
                });

                //API EXCEPTIONS
                results = justOneValidator.Validate(request.CustomerSalesOrder);
                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }

            //To Return To Website With OrderID
            CustomerSalesOrderSimple_GST_SGP_Currency customerSalesOrderSimple_GST_SGP_Currency = new CustomerSalesOrderSimple_GST_SGP_Currency();
            // The response is read back from the database rather than echoing the request. It
            // includes the filled-in defaults, the derived accounts and the new line IDs, with
            // lines ordered by ItemNo.
            customerSalesOrderSimple_GST_SGP_Currency.DocumentHeader = Db.Single<AcCusSalesOrderMSimple_GST_SGP_Currency>(x => x.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID);
            customerSalesOrderSimple_GST_SGP_Currency.DocumentDetails = Db.Select<AcCusSalesOrderDSimple_GST_SGP_Currency>(o => o.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID).OrderBy(p => p.ItemNo).ToList();

            // Returns the stored header and lines wrapped in the create response type.
            return new CreateCustomerSalesOrderSimple_GST_SGP_Currency_Response { CustomerSalesOrder = customerSalesOrderSimple_GST_SGP_Currency };
        }





        /// <summary>
        /// Replace handler. It runs the same header checks, line checks and row building as create,
        /// but the order must already exist and must have no matched quantity. Then, in one
        /// transaction, it unposts and deletes the stored document, saves the new rows under the
        /// same number, commits, and posts again.
        /// </summary>
        [RequiredPermission("CustomerSalesOrder-Transaction.UPDATE")]
        public object Post(ReCreateCustomerSalesOrderSimple_GST_SGP_Currency request)
        {
            OrmLiteConfig.SetCommandTimeout(Db, 600); // 10 Minutes
            AcCusSalesOrderMSimple_GST_SGP_Currency docHeader = request.CustomerSalesOrder.DocumentHeader.ConvertTo<AcCusSalesOrderMSimple_GST_SGP_Currency>();
            List<AcCusSalesOrderDSimple_GST_SGP_Currency> DocDetails = request.CustomerSalesOrder.DocumentDetails.ConvertTo<List<AcCusSalesOrderDSimple_GST_SGP_Currency>>();

            //Posting Header and Detail For ORM Lit
            AcCusSalesOrderM resHeader = new AcCusSalesOrderM();
            List<AcCusSalesOrderD> resDetails = new List<AcCusSalesOrderD>();


            //API validation on Existence of Record
            CustomerSalesOrderSimple_GST_SGP_Currency_Add_Validator customerSalesOrderSimple_GST_SGP_Currency_Add_Validator = new CustomerSalesOrderSimple_GST_SGP_Currency_Add_Validator();
            ValidationResult results = new ValidationResult();

            // As in create, the add validator's rules run first, and failures end the request
            // before any lookup.
            results = customerSalesOrderSimple_GST_SGP_Currency_Add_Validator.Validate(request.CustomerSalesOrder);
            if (!results.IsValid)
            {
                throw results.ToException();
            }

            //API validation
            CustomerSalesOrderSimple_GST_SGP_Currency_Validator justOneValidator = new CustomerSalesOrderSimple_GST_SGP_Currency_Validator();

            //Check DocHeader IsExist
            IDbCommand cmd1 = Db.CreateCommand();
            cmd1.CommandText = "SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
            cmd1.CommandType = System.Data.CommandType.Text;
            var param0 = Db.CreateParam("AcCusSalesOrderMID", docHeader.AcCusSalesOrderMID);
            cmd1.Parameters.Add(param0);

            object c1 = cmd1.ExecuteScalar();
            // The reverse of the create check: a missing order registers a failure here, because
            // there is nothing to replace.
            if (c1 == null)
            {
                justOneValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"), String.Format("Record not exists. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID), docHeader.AcCusSalesOrderMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }

            // Check Existence In AcSalesOrderMatchH TABLE
            IDbCommand validateTable = Db.CreateCommand();
            // A match-history row for this sales order with TotalMatchQuantity above zero blocks
            // replacement. Only presence matters, so TOP 1 is enough and the returned number is
            // never read.
            validateTable.CommandText = "SELECT TOP 1 DocumentNo FROM AcCusSalesOrderMatchH WHERE TotalMatchQuantity > 0 AND DocumentType = @DocumentType AND DocumentNo = @DocumentNo";
            validateTable.CommandType = System.Data.CommandType.Text;
            var param1 = Db.CreateParam("DocumentNo", docHeader.AcCusSalesOrderMID);
            var param2 = Db.CreateParam("DocumentType", "Sales Order");
            validateTable.Parameters.Add(param1);
            validateTable.Parameters.Add(param2);

            object validateTableSalesOrderMatch = validateTable.ExecuteScalar();

            // A non-null result means at least one positive match exists. The failure is reported
            // with code RecordMatched.
            if (validateTableSalesOrderMatch != null)
            {
                justOneValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsMatched"), String.Format("Record being matched. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID), docHeader.AcCusSalesOrderMID, "RecordMatched");
                    context.AddFailure(failure);
                });
            }

            //Check DocHeader Location
            IDbCommand cmd2 = Db.CreateCommand();
            cmd2.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmd2.CommandType = System.Data.CommandType.Text;
            var param3 = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            cmd2.Parameters.Add(param3);

            object c2 = cmd2.ExecuteScalar();
            // The location is checked again because the replacement may name a different location,
            // and with it a different company for all later lookups.
            if (c2 == null)
            {
                justOneValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"), String.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID), docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            //Check DocHeader Currency
            IDbCommand cmd3 = Db.CreateCommand();
            cmd3.CommandText = "SELECT 1 As Record FROM AcCurrency WHERE AcCurrencyID = @AcCurrencyID";
            cmd3.CommandType = System.Data.CommandType.Text;
            var param4 = Db.CreateParam("AcCurrencyID", docHeader.AcCurrencyID);
            cmd3.Parameters.Add(param4);


            object c3 = cmd3.ExecuteScalar();
            if (c3 == null)
            {
                justOneValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"), String.Format("Currency not exists. Currency ID: {0}", docHeader.AcCurrencyID), docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            //Check DocHeader Customer
            IDbCommand cmd4 = Db.CreateCommand();
            cmd4.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            cmd4.CommandType = System.Data.CommandType.Text;
            var param5 = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID);
            cmd4.Parameters.Add(param5);


            object c4 = cmd4.ExecuteScalar();
            // The customer may also change on replace. Its term and default salesman are read
            // again rather than taken from the stored order.
            if (c4 == null)
            {
                justOneValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"), String.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID), docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            //Check Salesman If Provided Is Exist
            Boolean salesManEntered = false;
            // The salesman rule is the same as on create: only null counts as not given.
            if (docHeader.AcSalesmanID != null)
            {
                salesManEntered = true;
                IDbCommand salesmanCMD = Db.CreateCommand();
                salesmanCMD.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                salesmanCMD.CommandType = System.Data.CommandType.Text;
                var param6 = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID);
                salesmanCMD.Parameters.Add(param6);

                object salesmanEntered = salesmanCMD.ExecuteScalar();
                if (salesmanEntered == null)
                {
                    justOneValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"), String.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID), docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }

            //Check Department If Provided Is Exist
            var headerDepartment = docHeader.AcAccountDepartmentID;
            // A header or line department triggers the check of header and line departments.
            var isHeaderDepartment = !string.IsNullOrWhiteSpace(headerDepartment);
            // The department helper is shared with create and adds its failures to this method's
            // validator.
            if (isHeaderDepartment || DocDetails.Any(d => !string.IsNullOrWhiteSpace(d.AcAccountDepartmentID)))
            {
                CheckDepartmentIDIsExist(request.CustomerSalesOrder, ref justOneValidator);
            }

            //Check Job If Provided Is Exist
            var HeaderJob = docHeader.AcAccountJobID;
            var isHeaderJob = !string.IsNullOrWhiteSpace(HeaderJob);
            // The job helper is triggered by a non-blank job on the header or on any line.
            if (isHeaderJob || DocDetails.Any(d => !string.IsNullOrWhiteSpace(d.AcAccountJobID)))
            {
                CheckJobIDIsExist(request.CustomerSalesOrder, ref justOneValidator);
            }

            //Check Detail Account If Provided Is Exist
            bool isDetailAccountNoItem = false;
            foreach (var detRow in DocDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    isDetailAccountNoItem = true;
                    break;
                }
            }
            // Line accounts are checked only when at least one line supplies one.
            if (isDetailAccountNoItem)
            {
                CheckDetailAccountNoItemIsExist(request.CustomerSalesOrder, ref justOneValidator);
            }

            // Get Department from Detail Level To Check
            bool isDetailAcAccountDepartmentID = false;
            foreach (var detRow in DocDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                {
                    isDetailAcAccountDepartmentID = true;
                    break;
                }
            }

            // Get Job from Detail Level To Check
            bool isDetailAcAccountJobID = false;
            foreach (var detRow in DocDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AcAccountJobID))
                {
                    isDetailAcAccountJobID = true;
                    break;
                }
            }

            // Check Stock Barcode
            bool isStockBarcode = false;
            // The barcode mode is chosen again from the new lines. A replaced order may therefore
            // switch between barcode and stock-ID resolution.
            foreach (var detRow in DocDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.StockBarcode))
                {
                    isStockBarcode = true;
                    break;
                }
            }

            //Check IsGSTEnable Value
            if (!(docHeader.IsEnableGST == "Y" || docHeader.IsEnableGST == "N"))
            {
                // The header GST flag must be exactly "Y" or "N".
                justOneValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsEnableGST"), String.Format("IsEnableGST value provided must be Y/N. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID), docHeader.AcCusSalesOrderMID, "Invalid_YN");
                    context.AddFailure(failure);
                });
            }

            //Post API EXCEPTIONS
            results = justOneValidator.Validate(request.CustomerSalesOrder);
            // Any header failure, including the existence and match checks, is thrown here, before
            // the old document is touched.
            if (!results.IsValid)
            {
                throw results.ToException();
            }



            // AcCusSalesOrderM var HEADER      
            IDbDataParameter HparamAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
            // The company comes from the new location. The company settings, stock and tax lookups
            // all use it.
            string AcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { HparamAcLocationID });
            string CreatedBy = "WEB API";

            //AcCompanySystemSetting
            List<AcCompanySystemSetting> AcCompanySystemSetting = null;
            IDbDataParameter HparamAcCompanyID = Db.CreateParam("AcCompanyID", AcCompanyID, null, DbType.String);
            // Defaults are read again from the company settings, so a replaced order picks up the
            // current default accounts, department and job.
            AcCompanySystemSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new IDbDataParameter[] { HparamAcCompanyID });

            //AcCustomer
            List<AcCustomer> AcCustomer = null;
            IDbDataParameter HparamAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, null, DbType.String);
            AcCustomer = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new IDbDataParameter[] { HparamAcCustomerID });
            resHeader.AcAccountDepartmentID = AcCompanySystemSetting[0].AcAccountDepartmentID;
            resHeader.AcAccountJobID = AcCompanySystemSetting[0].AcAccountJobID;
            resHeader.AcCompanyID = AcCompanyID;
            resHeader.AccountNoDiscount = AcCompanySystemSetting[0].AccountNoSalesDiscount;
            resHeader.AccountNoTax = AcCompanySystemSetting[0].AccountNoSalesTax;
            resHeader.AccountNoTrade = AcCompanySystemSetting[0].AccountNoTradeDebtorControl;
            resHeader.AcCountryID = "";
            resHeader.AcCurrencyID = docHeader.AcCurrencyID;
            resHeader.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
            resHeader.AcCustomerID = docHeader.AcCustomerID;
            resHeader.AcLocationID = docHeader.AcLocationID;
            // The salesman is chosen by the same rule as on create: the request's value if given,
            // otherwise the customer's default.
            if (salesManEntered)
            {
                resHeader.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                resHeader.AcSalesmanID = AcCustomer[0].AcSalesmanID;
            }
            resHeader.AcTermID = AcCustomer[0].AcTermID;
            resHeader.CreateBy = CreatedBy;
            // CreateDate and CreateBy are set to now and the fixed API user, because the old
            // header row is deleted rather than updated.
            resHeader.CreateDate = DateTime.Now;
            resHeader.CurrencyRate = docHeader.CurrencyRate;
            resHeader.DocumentItemGrossTotal = DocDetails.Sum(item => item.ItemGrossTotal);
            resHeader.DocumentItemDiscountTotal = DocDetails.Sum(item => item.ItemDiscountAmount);
            resHeader.DocumentItemTotalPrice = DocDetails.Sum(item => item.ItemTotalPrice);
            // The totals are summed from the new lines exactly as on create. Nothing from the
            // stored order is carried over.
            resHeader.DocumentNetAmount = resHeader.DocumentItemTotalPrice + DocDetails.Sum(item => item.ItemGSTAmount);
            resHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
            resHeader.DocumentFinalAmount = resHeader.DocumentNetAmount + resHeader.DocumentCentBalance;
            resHeader.DocumentDate = docHeader.DocumentDate.Date;
            resHeader.DeliveryDate = docHeader.DeliveryDate.Date;
            resHeader.DocumentDiscountAmount = 0.000000000000000000M;
            resHeader.DocumentDiscountType = "";
            resHeader.DocumentItemDiscountAmountWithGST = DocDetails.Sum(item => item.ItemDiscountAmountWithGST);
            resHeader.DocumentItemDiscountAmountWithoutGST = DocDetails.Sum(item => item.ItemDiscountAmountWithoutGST);
            resHeader.DocumentItemGrossTotalWithGST = DocDetails.Sum(item => item.ItemGrossTotalWithGST);
            resHeader.DocumentItemGrossTotalWithoutGST = DocDetails.Sum(item => item.ItemGrossTotalWithoutGST);
            resHeader.DocumentItemGSTAmount = DocDetails.Sum(item => item.ItemGSTAmount);
            resHeader.DocumentItemLocalGSTAmount = DocDetails.Sum(item => item.ItemLocalGSTAmount);
            resHeader.DocumentItemTotalPriceWithGST = DocDetails.Sum(item => item.ItemTotalPriceWithGST);
            resHeader.DocumentItemTotalPriceWithoutGST = DocDetails.Sum(item => item.ItemTotalPriceWithoutGST);
            resHeader.DocumentLocalItemDiscountTotalWithGST = DocDetails.Sum(item => item.ItemLocalDiscountAmountWithGST);
            resHeader.DocumentLocalItemDiscountTotalWithoutGST = DocDetails.Sum(item => item.ItemLocalDiscountAmountWithoutGST);
            resHeader.DocumentLocalItemGrossTotal = DocDetails.Sum(item => item.ItemLocalGrossTotal);
            resHeader.DocumentLocalItemGrossTotalWithGST = DocDetails.Sum(item => item.ItemLocalGrossTotalWithGST);
            resHeader.DocumentLocalItemGrossTotalWithoutGST = DocDetails.Sum(item => item.ItemLocalGrossTotalWithoutGST);
            resHeader.DocumentLocalItemTotalPrice = DocDetails.Sum(item => item.ItemLocalTotalPrice);
            resHeader.DocumentLocalNetAmount = DocDetails.Sum(item => item.ItemLocalTotalPrice) + DocDetails.Sum(item => item.ItemLocalGSTAmount);
            // Same rounding as create: the cent balance times the rate, rounded to two places away
            // from zero.
            resHeader.DocumentLocalCentBalance = Math.Round((docHeader.DocumentCentBalance * docHeader.CurrencyRate), 2, MidpointRounding.AwayFromZero);
            resHeader.DocumentLocalDiscountAmount = 0.000000000000000000M;
            resHeader.DocumentLocalFinalAmount = resHeader.DocumentLocalNetAmount + resHeader.DocumentLocalCentBalance;
            resHeader.DocumentNote = "";
            resHeader.DocumentRemark = docHeader.DocumentRemark;
            resHeader.DocumentYourReference = docHeader.DocumentYourReference;
            resHeader.EditBy = CreatedBy;
            resHeader.EditDate = DateTime.Now;
            resHeader.ExportDeclarationNumber = "";
            resHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            resHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            resHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            resHeader.ExtraRemark4 = docHeader.ExtraRemark4;
            resHeader.IsCancel = "N";
            resHeader.IsEnableGST = docHeader.IsEnableGST;
            resHeader.IsEnableSLT = "N";
            resHeader.IsEnableSVT = "N";
            resHeader.IsRoundCent = "Y";
            resHeader.RefDocumentNo = docHeader.RefDocumentNo;
            resHeader.ShipToAddress1 = docHeader.ShipToAddress1;
            resHeader.ShipToAddress2 = docHeader.ShipToAddress2;
            resHeader.ShipToAddress3 = docHeader.ShipToAddress3;
            resHeader.ShipToAddress4 = docHeader.ShipToAddress4;
            resHeader.ShipToAttention = docHeader.ShipToAttention;
            resHeader.ShipToContact1 = docHeader.ShipToContact1;
            resHeader.ShipToContact2 = docHeader.ShipToContact2;
            resHeader.ShipToFax = docHeader.ShipToFax;
            resHeader.ShipToPhone1 = docHeader.ShipToPhone1;
            resHeader.ShipToPhone2 = docHeader.ShipToPhone2;
            resHeader.ShipToRemark = docHeader.ShipToRemark;
            resHeader.ShipToShipVia = docHeader.ShipToShipVia;
            resHeader.SSTExemptionCertNumber = "";
            resHeader.Stamp = 0;
            resHeader.IsDepositTransaction = "N";

            // The header department and job overrides apply only when non-blank, as on create.
            if (isHeaderDepartment)
            {
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
                {
                    resHeader.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
                }
            }

            if (isHeaderJob)
            {
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountJobID))
                {
                    resHeader.AcAccountJobID = docHeader.AcAccountJobID;
                }
            }

            //Detail Level API
            CustomerSalesOrderSimple_GST_SGP_Currency_Validator justOneDetValidator = new CustomerSalesOrderSimple_GST_SGP_Currency_Validator();

            //Check Detail is Exist 
            foreach (AcCusSalesOrderDSimple_GST_SGP_Currency detRow in DocDetails)
            {
                //Check AcStock Exist
                List<Acvw_AcStockCompany> CheckBarcode = new List<Acvw_AcStockCompany>();
                // Stock is resolved by ID and UOM or by barcode, using the mode chosen from the
                // new lines.
                if (!isStockBarcode)
                {
                    if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                    {
                        Acvw_AcStockCompany rowHeader = new Acvw_AcStockCompany();
                        rowHeader.AcStockID = "";
                        rowHeader.AcStockUOMID = "";
                        if (CheckBarcode == null)
                            CheckBarcode = new List<Acvw_AcStockCompany>();
                        CheckBarcode.Add(rowHeader);
                    }
                    else
                    {
                        // CheckBarcode
                        IDbDataParameter paramAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                        IDbDataParameter paramAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);
                        // The company-scoped stock lookup is the same query as on create.
                        CheckBarcode = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new IDbDataParameter[] { HparamAcCompanyID, paramAcStockID, paramAcStockUOMID });
                    }
                }
                else
                {
                    if (detRow.StockBarcode == "")
                    {
                        Acvw_AcStockCompany rowHeader = new Acvw_AcStockCompany();
                        rowHeader.AcStockID = "";
                        rowHeader.AcStockUOMID = "";
                        if (CheckBarcode == null)
                            CheckBarcode = new List<Acvw_AcStockCompany>();
                        CheckBarcode.Add(rowHeader);
                    }
                    else
                    {
                        // CheckBarcode
                        IDbDataParameter paramStockBarcode = Db.CreateParam("StockBarcode", detRow.StockBarcode, null, DbType.String);
                        // Barcode matching covers both the primary barcode and alternate barcodes.
                        CheckBarcode = Db.SqlList<Acvw_AcStockCompany>("SELECT a.AcStockID, a.AcStockUOMID, a.StockBarcode, a.AccountNoSales, a.AccountNoSalesReturn "
                                                                       + "FROM Acvw_AcStockCompany a "
                                                                       + "WHERE a.AcCompanyID = @AcCompanyID AND (a.StockBarcode = @StockBarcode OR EXISTS(SELECT 1 FROM AcStockBarcode x WHERE x.AcCompanyID = a.AcCompanyID AND x.AcStockID = a.AcStockID AND x.AcStockUOMID = a.AcStockUOMID AND x.Barcode = @StockBarcode)) "
                                                                        , new IDbDataParameter[] { HparamAcCompanyID, paramStockBarcode });
                    }

                }

                // An unresolved stock registers a failure for this line.
                if (CheckBarcode.Count == 0)
                {
                    justOneDetValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"), string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID), docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                List<AcTaxEffectiveAs> AcTaxEffectiveAs = null;
                if (!string.IsNullOrEmpty(detRow.AcTaxID))
                {
                    IDbDataParameter paramAcTaxID = Db.CreateParam("AcTaxID", detRow.AcTaxID, null, DbType.String);
                    IDbDataParameter paramDocumentDate = Db.CreateParam("DocumentDate", resHeader.DocumentDate, null, DbType.DateTime);
                    IDbDataParameter paramAcCountryID = Db.CreateParam("AcCountryID", "SGP", null, DbType.String);
                    // The tax code must be effective on the new document date for country "SGP".
                    AcTaxEffectiveAs = Db.SqlList<AcTaxEffectiveAs>(
                        "SELECT a.AcTaxID, a.TaxPercent "
                        + "FROM AcTaxEffectiveAs a "
                        + "JOIN AcTax t ON t.AcTaxID = a.AcTaxID "
                        + "JOIN AcSystemTax s ON s.AcSystemTaxID = t.AcSystemTaxID "
                        + "WHERE a.AcTaxID = @AcTaxID "
                        + "AND a.EffectiveFrom <= @DocumentDate "
                        + "AND a.EffectiveTo >= @DocumentDate "
                        + "AND s.AcCountryID = @AcCountryID "

                       , new IDbDataParameter[] { paramAcTaxID, paramDocumentDate, paramAcCountryID });

                    if (AcTaxEffectiveAs.Count == 0)
                    {
                        justOneDetValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"), string.Format("Tax Code not exists as at document date {0}. Tax Code: {1}", docHeader.DocumentDate.ToString("yyyy/MM/dd"), detRow.AcTaxID), docHeader.AcCusSalesOrderMID, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                    }
                }

                //Check IsGSTEnable Value Detail Level
                if (!(detRow.ItemIsGSTInclusive == "Y" || detRow.ItemIsGSTInclusive == "N"))
                {
                    justOneDetValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("ItemIsGSTInclusive"), String.Format("ItemIsGSTInclusive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID), docHeader.AcCusSalesOrderMID, "Invalid_YN");


                        context.AddFailure(failure);
                    });
                }

                //API EXCEPTIONS
                results = justOneDetValidator.Validate(request.CustomerSalesOrder);
                // The first failing line throws, still before any delete, so the stored order
                // stays intact.
                if (!results.IsValid)
                {
                    throw results.ToException();
                }

                AcCusSalesOrderD resDet = new AcCusSalesOrderD();
                // New line IDs replace the old ones, because the old lines are deleted.
                resDet.AcCusSalesOrderDID = Guid.NewGuid().ToString();
                resDet.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
                resDet.ItemNo = detRow.ItemNo;
                resDet.ItemDisplaySeq = detRow.ItemNo;
                resDet.AcCompanyID = AcCompanyID;
                if (!isStockBarcode)
                {
                    resDet.AcStockID = detRow.AcStockID;
                    resDet.AcStockUOMID = detRow.AcStockUOMID;
                    resDet.StockBarcode = CheckBarcode[0].StockBarcode;
                }
                else
                {
                    resDet.AcStockID = CheckBarcode[0].AcStockID;
                    resDet.AcStockUOMID = CheckBarcode[0].AcStockUOMID;
                    resDet.StockBarcode = detRow.StockBarcode;
                }
                resDet.ItemUnitPrice = detRow.ItemUnitPrice;
                resDet.ItemQuantity = detRow.ItemQuantity;
                resDet.ItemGrossTotal = detRow.ItemGrossTotal;
                resDet.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                resDet.ItemDiscountAmount = detRow.ItemDiscountAmount;
                resDet.ItemTotalPrice = detRow.ItemTotalPrice;
                resDet.ItemCurrencyRate = docHeader.CurrencyRate;
                resDet.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                resDet.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                resDet.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                resDet.ItemRemark1 = detRow.ItemRemark1;
                resDet.ItemRemark2 = "";
                resDet.MatchIsActive = "N";
                resDet.MatchType = "";
                resDet.MatchDocumentNo = "";
                resDet.MatchItemNo = 0;
                resDet.CreateBy = CreatedBy;
                resDet.CreateDate = DateTime.Now;
                resDet.EditBy = CreatedBy;
                resDet.EditDate = DateTime.Now;
                resDet.Stamp = 0;
                resDet.AcTaxID = detRow.AcTaxID;
                resDet.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;
                resDet.ItemIsCapitalGoods = "N";
                resDet.ItemGSTPercent = detRow.ItemGSTPercent;
                resDet.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
                resDet.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
                resDet.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
                resDet.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                resDet.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                resDet.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                resDet.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                resDet.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                resDet.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                resDet.ItemGSTAmount = detRow.ItemGSTAmount;
                resDet.ItemLocalGSTAmount = detRow.ItemLocalGSTAmount;
                resDet.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotalWithGST;
                resDet.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotalWithoutGST;
                resDet.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmountWithGST;
                resDet.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmountWithoutGST;
                resDet.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPriceWithGST;
                resDet.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPriceWithoutGST;
                // The account choice is the same as on create: return or sales account by the sign
                // of the quantity, from the stock first and then the company.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(CheckBarcode[0].AccountNoSalesReturn))
                    {
                        resDet.AccountNoItem = CheckBarcode[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        resDet.AccountNoItem = AcCompanySystemSetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(CheckBarcode[0].AccountNoSales))
                    {
                        resDet.AccountNoItem = CheckBarcode[0].AccountNoSales;
                    }
                    else
                    {
                        resDet.AccountNoItem = AcCompanySystemSetting[0].AccountNoSales;
                    }
                }

                if (isDetailAccountNoItem)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                    {
                        resDet.AccountNoItem = detRow.AccountNoItem;
                    }
                }

                // Line department and job start from the company settings, and a line's own
                // non-blank value overrides them.
                resDet.AcAccountDepartmentID = AcCompanySystemSetting[0].AcAccountDepartmentID;
                resDet.AcAccountJobID = AcCompanySystemSetting[0].AcAccountJobID;
                if (isDetailAcAccountDepartmentID)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                    {
                        resDet.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                    }
                }
                if (isDetailAcAccountJobID)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountJobID))
                    {
                        resDet.AcAccountJobID = detRow.AcAccountJobID;
                    }
                }
                resDet.AccountNoGST = AcCompanySystemSetting[0].AccountNoGSTOutputControl;
                resDet.AcTariffID = "";
                resDet.ItemRemark3 = "";

                // Rows are collected until every line has passed. Deletion starts only after the
                // loop completes.
                resDetails.Add(resDet);
            }

            // Undoing the posting comes first, inside the same batch transaction as the deletes.
            // Files and lines are removed before the header they refer to by AcCusSalesOrderMID.
            // This batch runs in the transaction that also saves the new rows below.
            var trans = Db.OpenTransaction();
            // If this batch throws, the catch rolls back and always throws, so the save below
            // never runs after a failed delete.
            try
            {
                // Unpost and delete the existing document before saving it again
                StringBuilder strSQL = new StringBuilder();
                // On SQL Server an inner BEGIN TRAN inside an open transaction only raises the
                // nesting count, and the inner COMMIT only lowers it. The real commit therefore
                // waits for trans.Commit after the new rows are saved.
                strSQL.AppendLine("BEGIN TRAN");
                // The unpost procedure receives the number while the header and lines still exist,
                // before the deletes remove them.
                strSQL.AppendLine("EXEC dbo.pfPostCusSalesOrderDelete @DocumentNumber ");
                // Attached files and lines reference the header by AcCusSalesOrderMID, so they go
                // before the header row.
                strSQL.AppendLine("DELETE AcCusSalesOrderFile WHERE AcCusSalesOrderMID = @DocumentNumber ");
                strSQL.AppendLine("DELETE AcCusSalesOrderD WHERE AcCusSalesOrderMID = @DocumentNumber ");
                strSQL.AppendLine("DELETE AcCusSalesOrderM WHERE AcCusSalesOrderMID = @DocumentNumber ");
                strSQL.AppendLine("COMMIT TRAN");
                IDbCommand updateGroupAccountD = Db.CreateCommand();
                updateGroupAccountD.CommandText = strSQL.ToString();
                updateGroupAccountD.CommandType = System.Data.CommandType.Text;
                var paramDocNumber = Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID);
                updateGroupAccountD.Parameters.Add(paramDocNumber);
                // The batch takes its one parameter, the document number, which is shared by the
                // procedure call and all three deletes.
                updateGroupAccountD.ExecNonQuery();

            }
            catch (Exception ex)
            {
                // Rolling back here restores the deleted rows and the posting. The rule added next
                // always fails, so the request ends with a DocumentPosting error.
                trans.Rollback();
                justOneValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var failureError = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting"), String.Format("Document failed to post. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message), docHeader.AcCusSalesOrderMID, "DocumentPosting");
                    context.AddFailure(failureError);
                });

                //API EXCEPTIONS
                results = justOneValidator.Validate(request.CustomerSalesOrder);
                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }


            // The header is saved again under the same document number, so the posting procedure
            // below finds it by that number. A failure rolls back header, lines and the delete
            // together.
            using (trans)
            {

                // The new header and lines are saved into the transaction that already holds the
                // delete. Because the number is unchanged, the rows take the place of the deleted
                // ones.
                try
                {
                    //Posting AcCusSalesOrderM Header    
                    Db.Save(resHeader);
                    foreach (var resDetRow in resDetails)
                    {
                        Db.Save(resDetRow);
                    }
                    // This single commit makes the unpost, the delete and the new rows permanent
                    // together.
                    trans.Commit();
                }
                catch (Exception ex)
                {
                    // Rollback undoes the new rows and also the delete and unpost, which leaves
                    // the previous document as it was stored.
                    trans.Rollback();
                    justOneValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var failureError = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving"), String.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message), docHeader.AcCusSalesOrderMID, "DocumentSaving");
                        context.AddFailure(failureError);
                    });

                    //API EXCEPTIONS
                    results = justOneValidator.Validate(request.CustomerSalesOrder);
                    // As on create, this always throws, because the rule was just added.
                    if (!results.IsValid)
                    {
                        throw results.ToException();
                    }
                }
            }

            // Post Command for Journal
            string strPostingSteps = "";

            // Posting runs after the commit. If it fails, the replaced order stays saved but is
            // not posted, and the caller gets a DocumentPosting error.
            try
            {
                strPostingSteps = "Posting Document";
                IDbCommand postCommand = Db.CreateCommand();
                postCommand.CommandText = "EXEC dbo.pfPostCusSalesOrder @DocumentNumber";
                postCommand.CommandType = System.Data.CommandType.Text;
                postCommand.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID));
                postCommand.ExecNonQuery();

            }
            catch (Exception ex)
            {
                justOneValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var failureError = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting"), String.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message), docHeader.AcCusSalesOrderMID, "DocumentPosting");
                    context.AddFailure(failureError);
                });

                //API EXCEPTIONS
                results = justOneValidator.Validate(request.CustomerSalesOrder);
                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }

            //To Return To Website With OrderID
            CustomerSalesOrderSimple_GST_SGP_Currency customerSalesOrderSimple_GST_SGP_Currency = new CustomerSalesOrderSimple_GST_SGP_Currency();
            // The replaced order is read back by number, with the new line IDs, ordered by ItemNo.
            customerSalesOrderSimple_GST_SGP_Currency.DocumentHeader = Db.Single<AcCusSalesOrderMSimple_GST_SGP_Currency>(x => x.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID);
            customerSalesOrderSimple_GST_SGP_Currency.DocumentDetails = Db.Select<AcCusSalesOrderDSimple_GST_SGP_Currency>(o => o.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID).OrderBy(p => p.ItemNo).ToList();

            // Returns the stored rows in the replace response type.
            return new ReCreateCustomerSalesOrderSimple_GST_SGP_Currency_Response { CustomerSalesOrder = customerSalesOrderSimple_GST_SGP_Currency };
        }




        /// <summary>
        /// Checks the header department, if it is non-blank, and then each line's department
        /// against AcAccountDepartment, with no company filter. Failures are added as rules to the
        /// validator passed in, and are reported when that validator next runs. It reads the
        /// request object rather than the converted copies.
        /// </summary>
        private void CheckDepartmentIDIsExist(CustomerSalesOrderSimple_GST_SGP_Currency salesOrderSimple, ref CustomerSalesOrderSimple_GST_SGP_Currency_Validator validator)
        {
            var docHeader = salesOrderSimple.DocumentHeader;
            var DocDetails = salesOrderSimple.DocumentDetails;

            var deparmentID = docHeader.AcAccountDepartmentID;
            if (!string.IsNullOrWhiteSpace(deparmentID))
            {
                // A null result means no matching department row, so a failure is registered
                // showing the header value.
                object c4 = DatabaseIsExist_AcAccountDepartmentID(deparmentID);
                if (c4 == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"), String.Format("AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0}", docHeader.AcAccountDepartmentID), docHeader.AcAccountDepartmentID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }

            foreach (var detRow in DocDetails)
            {
                var itemNo = detRow.ItemNo;
                var detailDepartmentID = detRow.AcAccountDepartmentID;
                // Blank or whitespace-only line departments are skipped, so only the lines that
                // name one are looked up.
                if (string.IsNullOrWhiteSpace(detailDepartmentID))
                    continue;
                object c5 = DatabaseIsExist_AcAccountDepartmentID(detailDepartmentID);
                if (c5 == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        // The message includes the line's department and ItemNo. The attempted
                        // value recorded on the failure is still the header's department, which
                        // may be null.
                        var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"), String.Format("Detail's AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0} ItemNo: {1}", detailDepartmentID, itemNo.ToString()), docHeader.AcAccountDepartmentID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }
        }

        /// <summary>
        /// Same pattern as the department check, against AcAccountJob: the header job first, then
        /// each line's job, with failures added as rules to the validator passed in.
        /// </summary>
        private void CheckJobIDIsExist(CustomerSalesOrderSimple_GST_SGP_Currency salesOrderSimple, ref CustomerSalesOrderSimple_GST_SGP_Currency_Validator validator)
        {
            var docHeader = salesOrderSimple.DocumentHeader;
            var DocDetails = salesOrderSimple.DocumentDetails;

            var deparmentID = docHeader.AcAccountJobID;
            if (!string.IsNullOrWhiteSpace(deparmentID))
            {
                // Only a null result registers a failure. The variable named deparmentID holds the
                // header job ID here.
                object c4 = DatabaseIsExist_AcAccountJobID(deparmentID);

                if (c4 == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"), String.Format("AcAccountJobID not exists. AcAccountJobID ID: {0}", docHeader.AcAccountJobID), docHeader.AcAccountJobID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }

            foreach (var detRow in DocDetails)
            {
                var itemNo = detRow.ItemNo;
                var detailDepartmentID = detRow.AcAccountJobID;
                // Lines without a job are skipped. The variable named detailDepartmentID holds the
                // line's job ID.
                if (string.IsNullOrWhiteSpace(detailDepartmentID))
                    continue;
                object c5 = DatabaseIsExist_AcAccountJobID(detailDepartmentID);
                if (c5 == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"), String.Format("Detail's AcAccountJobID not exists. AcAccountJobID ID: {0} ItemNo: {1}", detailDepartmentID, itemNo.ToString()), docHeader.AcAccountJobID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }
        }

        /// <summary>
        /// Checks each non-blank line account against the chart of accounts of the company behind
        /// the header location. The company is looked up again from the location instead of being
        /// passed in.
        /// </summary>
        private void CheckDetailAccountNoItemIsExist(CustomerSalesOrderSimple_GST_SGP_Currency salesOrderSimple, ref CustomerSalesOrderSimple_GST_SGP_Currency_Validator validator)
        {
            var DocDetails = salesOrderSimple.DocumentDetails;
            IDbDataParameter HparamAcLocationID = Db.CreateParam("AcLocationID", salesOrderSimple.DocumentHeader.AcLocationID, null, DbType.String);
            string AcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { HparamAcLocationID });

            foreach (var detRow in DocDetails)
            {
                var itemNo = detRow.ItemNo;
                var detailAccountNoItem = detRow.AccountNoItem;
                var id = AcCompanyID;
                // Blank accounts are skipped. Every other line is queried separately, so the
                // number of queries grows with the number of lines that give an account.
                if (string.IsNullOrWhiteSpace(detailAccountNoItem))
                    continue;
                object c5 = DatabaseIsExist_DetailAccountNoItem(detailAccountNoItem, id);
                if (c5 == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        // The failure names the account and the ItemNo, and records the account as
                        // the attempted value.
                        var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"), String.Format("Detail's AccountNoItem not exists. AccountNoItem ID: {0} ItemNo: {1}", detailAccountNoItem, itemNo.ToString()), detailAccountNoItem, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }
        }

        /// <summary>
        /// Returns the raw scalar: 1 when the department exists, null when it does not. Callers
        /// only compare the result with null.
        /// </summary>
        private object DatabaseIsExist_AcAccountDepartmentID(string deparmentID)
        {
            IDbCommand cmd = Db.CreateCommand();
            cmd.CommandText = "SELECT 1 As Record FROM AcAccountDepartment WHERE AcAccountDepartmentID = @AcAccountDepartmentID";
            cmd.CommandType = System.Data.CommandType.Text;
            var param1 = Db.CreateParam("AcAccountDepartmentID", deparmentID);
            cmd.Parameters.Add(param1);

            object c = cmd.ExecuteScalar();
            return c;
        }

        /// <summary>
        /// The same existence probe against AcAccountJob, returning null when no job row matches.
        /// </summary>
        private object DatabaseIsExist_AcAccountJobID(string deparmentID)
        {
            IDbCommand cmd = Db.CreateCommand();
            cmd.CommandText = "SELECT 1 As Record FROM AcAccountJob WHERE AcAccountJobID = @AcAccountJobID";
            cmd.CommandType = System.Data.CommandType.Text;
            var param1 = Db.CreateParam("AcAccountJobID", deparmentID);
            cmd.Parameters.Add(param1);

            object c = cmd.ExecuteScalar();
            return c;
        }

        private object DatabaseIsExist_DetailAccountNoItem(string AccountNoItem, string AcCompanyID)
        {
            IDbCommand cmd = Db.CreateCommand();
            // An account exists only in combination with a company, so the same AccountNo under
            // another company does not match.
            cmd.CommandText = "SELECT 1 As Record FROM AcAccountChart WHERE AccountNo = @AccountNo AND AcCompanyID = @AcCompanyID";
            cmd.CommandType = System.Data.CommandType.Text;
            var param1 = Db.CreateParam("AccountNo", AccountNoItem);
            var param2 = Db.CreateParam("AcCompanyID", AcCompanyID);
            cmd.Parameters.Add(param1);
            cmd.Parameters.Add(param2);

            object c = cmd.ExecuteScalar();
            return c;
        }
    }
}
