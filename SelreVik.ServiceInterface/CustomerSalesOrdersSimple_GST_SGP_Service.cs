/*
 * Creates or replaces a Singapore GST customer sales order and posts it. Each of the two endpoints
 * converts the request into header and line rows and checks referenced records with single-row
 * SELECT 1 probes. Each problem found is registered as an always-failing rule on one shared
 * validator, and all problems collected so far are thrown on the next Validate call. Once checks
 * pass, header defaults come from the company and customer and header totals are summed from the
 * lines. The rows are saved in a transaction, the posting stored procedure is called, and the
 * stored order is read back for the response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Data;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using System.Text;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Both Post handlers require an authenticated caller, and each also requires its own
    /// permission string. The create path needs ADD and the replace path needs UPDATE. Private
    /// helpers below are shared by both handlers and write into the validator they receive.
    /// </summary>
    [Authenticate]
    public class CustomerSalesOrdersSimple_GST_SGP_Service : Service
    {
        private const Int32 PageCount = 20;
        /// <summary>
        /// Inserts a new order. The steps run in a fixed order: request-shape validation, then
        /// header existence checks, then defaults from company and customer, then per-line stock
        /// and tax checks, then a transactional save, then posting. A failure before the save
        /// throws without writing anything. The response is reread from the database, so it shows
        /// what was stored rather than echoing the request.
        /// </summary>
        [RequiredPermission("CustomerSalesOrder-Transaction.ADD")]
        public object Post(CreateCustomerSalesOrderSimple_GST_SGP request)
        {
            // Sets a 600-second timeout for every later command on this connection, including the
            // posting procedure call near the end.
            Db.SetCommandTimeout(600);
            // Perform data checking
            AcCusSalesOrderMSimple_GST_SGP docHeader = request.CustomerSalesOrder.DocumentHeader.ConvertTo<AcCusSalesOrderMSimple_GST_SGP>();
            // ConvertTo maps the request DTOs onto the Simple row types by property name.
            // reqDetails then drives every later flag scan, total and per-line lookup.
            List<AcCusSalesOrderDSimple_GST_SGP> reqDetails = request.CustomerSalesOrder.DocumentDetails.ConvertTo<List<AcCusSalesOrderDSimple_GST_SGP>>();
            // sqlHeader and sqlDetails are the rows actually saved. They are filled from the
            // request plus database defaults rather than copied wholesale from it.
            AcCusSalesOrderM sqlHeader = new AcCusSalesOrderM();
            List<AcCusSalesOrderD> sqlDetails = new List<AcCusSalesOrderD>();

            // Transaction Input validation ------------------------
            CustomerSalesOrderSimple_GST_SGP_Add_Validator validatorRequest = new CustomerSalesOrderSimple_GST_SGP_Add_Validator();
            ValidationResult resultRequest = new ValidationResult();
            // This first pass checks only the shape of the request. It throws before any database
            // query, so a malformed body never reaches the lookups below.
            resultRequest = validatorRequest.Validate(request.CustomerSalesOrder);
            if (!resultRequest.IsValid)
            {
                throw resultRequest.ToException();
            }

            // Value validation ----------------------------
            CustomerSalesOrderSimple_GST_SGP_Validator validator = new CustomerSalesOrderSimple_GST_SGP_Validator();
            // Header validation
            // Header's mandatory field checking and record not exists checking
            #region Header's mandatory field checking and record exists not checking

            #region Database is exists checking
            // AcCusSalesOrderMID
            IDbCommand cmd00CusSalesOrderM = Db.CreateCommand();
            // Existence probe: ExecuteScalar returns 1 when a row matches and null when none does.
            // For a new order, a hit means the document number is already taken, which is an
            // error.
            cmd00CusSalesOrderM.CommandText = @"SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
            cmd00CusSalesOrderM.CommandType = CommandType.Text;
            IDbDataParameter param0AcCusSalesOrderMID = Db.CreateParam(name: "AcCusSalesOrderMID", value: docHeader.AcCusSalesOrderMID);
            cmd00CusSalesOrderM.Parameters.Add(param0AcCusSalesOrderMID);
            Object exist0CusSalesOrderM = cmd00CusSalesOrderM.ExecuteScalar();
            if (exist0CusSalesOrderM != null)
            {
                // A rule added through RuleFor(r => r).Custom adds its failure every time the
                // validator runs, so registering one is how an error is recorded here. Nothing is
                // thrown until Validate is called after the header checks, which lets several
                // header problems be reported together.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    String propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    String message = String.Format("Record already exists. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    ValidationFailure err = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    err.ErrorCode = "RecordExists";
                    context.AddFailure(err);
                });
            }

            // Location ID 
            IDbCommand cmd02AcLocation = Db.CreateCommand();
            // The location must exist because its AcCompanyID later scopes the settings, stock,
            // tax-line and account chart lookups.
            cmd02AcLocation.CommandText = @"SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmd02AcLocation.CommandType = CommandType.Text;
            IDbDataParameter param0AcLocationID = Db.CreateParam(name: "AcLocationID", value: docHeader.AcLocationID);
            cmd02AcLocation.Parameters.Add(param0AcLocationID);
            Object exist0AcLocationID = cmd02AcLocation.ExecuteScalar();
            if (exist0AcLocationID == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    String propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    String message = String.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    ValidationFailure err = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    err.ErrorCode = "RecordNotExists";
                    context.AddFailure(err);
                });
            }
            // AcCustomerID
            IDbCommand cmd00AcCustomerID = Db.CreateCommand();
            // The customer must exist because its row later supplies currency, terms and the
            // fallback salesman, all read from element 0.
            cmd00AcCustomerID.CommandText = @"SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            cmd00AcCustomerID.CommandType = CommandType.Text;
            IDbDataParameter param00AcCustomerID = Db.CreateParam(name: "AcCustomerID", value: docHeader.AcCustomerID);
            cmd00AcCustomerID.Parameters.Add(param00AcCustomerID);
            Object exist00AcCustomerID = cmd00AcCustomerID.ExecuteScalar();
            if (exist00AcCustomerID == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    String propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    String message = String.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    ValidationFailure err = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    err.ErrorCode = "RecordNotExists";
                    context.AddFailure(err);
                });
            }
            // AcSalesmanID
            Boolean isSalemanException = false;
            // Only null means use the customer's default salesman. Any other value, including an
            // empty string, counts as an explicit choice and must exist in AcSalesman.
            if (docHeader.AcSalesmanID == null)
            {
                isSalemanException = false;
            }
            else
            {
                // This flag tells header population further down to take the request's salesman
                // instead of the customer's.
                isSalemanException = true;
                IDbCommand cmd00Salesman = Db.CreateCommand();
                cmd00Salesman.CommandText = @"SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                cmd00Salesman.CommandType = CommandType.Text;
                IDbDataParameter param00Salesman = Db.CreateParam(name: "AcSalesmanID", value: docHeader.AcSalesmanID);
                cmd00Salesman.Parameters.Add(param00Salesman);
                Object exist00Salesman = cmd00Salesman.ExecuteScalar();
                if (exist00Salesman == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        String propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        String message = String.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        ValidationFailure err = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                        err.ErrorCode = "RecordNotExists";
                        context.AddFailure(err);
                    });
                }
            }

            // AcAccountDepartmentID
            String deparmentID = docHeader.AcAccountDepartmentID;
            // Department and job checks run for a non-blank header or line value. A blank value
            // means the company default is used.
            if (!String.IsNullOrWhiteSpace(deparmentID) || reqDetails.Any(d => !String.IsNullOrWhiteSpace(d.AcAccountDepartmentID)))
            {
                // The helper checks the header department and every non-blank line department,
                // adding its failures to this same validator instance.
                CheckDepartmentIDIsExist(request.CustomerSalesOrder, ref validator);
            }
            // AcAccountJOBID
            String jobID = docHeader.AcAccountJobID;
            if (!String.IsNullOrWhiteSpace(jobID) || reqDetails.Any(d => !String.IsNullOrWhiteSpace(d.AcAccountJobID)))
            {
                // Same as departments but against AcAccountJob. With no job on the header or any
                // line, no job lookup runs at all.
                CheckJobIDIsExist(request.CustomerSalesOrder, ref validator);
            }
            // Check detail accountNO
            Boolean isUsingDetailAccountNoItem = false;
            // One non-blank AccountNoItem on any line switches on the account chart check and,
            // further down, the per-line account override.
            foreach (AcCusSalesOrderDSimple_GST_SGP detailRow in reqDetails)
            {
                if (!String.IsNullOrWhiteSpace(detailRow.AccountNoItem))
                {
                    isUsingDetailAccountNoItem = true;
                    break;
                }
            }
            // The chart check runs only now, before the header Validate, so a bad line account is
            // reported together with any header errors.
            if (isUsingDetailAccountNoItem)
            {
                CheckDetailAccountNoItemIsExist(request.CustomerSalesOrder, ref validator);
            }


            /// AcAccountDepartmentID for Details
            Boolean isAcAccountDepartmentIDIsExcept = false;
            // This flag and the job flag below only gate the per-line overrides when building
            // rows. A line with a blank value still takes the company default even when a flag is
            // set.
            foreach (AcCusSalesOrderDSimple_GST_SGP detailRow in reqDetails)
            {
                if (!String.IsNullOrWhiteSpace(detailRow.AcAccountDepartmentID))
                {
                    isAcAccountDepartmentIDIsExcept = true;
                    break;
                }
            }

            /// AcAccountJobID for Details
            Boolean isAcAccoutJOBIDIsExcept = false;
            foreach (AcCusSalesOrderDSimple_GST_SGP detailRow in reqDetails)
            {
                if (!String.IsNullOrWhiteSpace(detailRow.AcAccountJobID))
                {
                    isAcAccoutJOBIDIsExcept = true;
                    break;
                }
            }


            // Using Simplified Method
            Boolean isUsingBarcode = false;
            // Barcode mode applies to the whole order. If any line carries a barcode, every line
            // is resolved by barcode. In that mode, a line whose barcode is exactly empty gets a
            // blank placeholder instead of a StockID/UOM lookup.
            foreach (AcCusSalesOrderDSimple_GST_SGP detailRow in reqDetails)
            {
                if (!String.IsNullOrWhiteSpace(detailRow.StockBarcode))
                {
                    isUsingBarcode = true;
                    break;
                }
            }

            // ---------- 
            // IsEnableGST
            if (!(docHeader.IsEnableGST == "Y" || docHeader.IsEnableGST == "N"))
            {
                // Reached for anything other than exactly "Y" or "N". The comparison is
                // case-sensitive, so "y", a blank string and null all land here.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    String propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsEnableGST");
                    String message = String.Format("IsEnableGST value provided must be Y/N. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    ValidationFailure err = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    err.ErrorCode = "Invalid_YN";
                    context.AddFailure(err);
                });
            }

            // Final checking for Header
            ValidationResult result = validator.Validate(request.CustomerSalesOrder);
            // Throws every header failure collected so far. Past this point the order number is
            // free and the location, customer and any given salesman exist.
            if (!result.IsValid)
            {
                throw result.ToException();
            }

            #endregion
            #endregion
            // From Customer/Location, Company retrieve get Defaults using AccountNo, Tariff ID
            IDbDataParameter paramAcLocationID = Db.CreateParam(name: "AcLocationID", value: docHeader.AcLocationID, dbType: DbType.String);
            // The company comes from the location, not from the request. compid is the same value
            // the account chart helper derives, so all lookups agree on one company.
            String compid = Db.Scalar<String>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", paramAcLocationID);
            // A fixed audit user name, written to CreateBy and EditBy on the header and on every
            // line.
            String userName = "WEB API";


            // Company
            List<AcCompanySystemSetting> AcCompanySystemSettings = null;
            IDbDataParameter param0AcCompanyID = Db.CreateParam(name: "AcCompanyID", value: compid, dbType: DbType.String);
            // Company defaults cover the control accounts, the fallback sales and return accounts,
            // the GST output account, and the default department and job. Only element 0 is read,
            // so the company needs at least one settings row; with none, the indexing below
            // throws.
            AcCompanySystemSettings = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", param0AcCompanyID);

            // Customer
            List<AcCustomer> AcCustomers = null;
            IDbDataParameter param0CustomerID = Db.CreateParam(name: "AcCustomerID", value: docHeader.AcCustomerID, dbType: DbType.String);
            // The customer row supplies currency, terms and the fallback salesman. Its existence
            // was confirmed above, so element 0 is present.
            AcCustomers = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", param0CustomerID);


            // Populate Header General fields (Å can do here or in Client sides also can)
            sqlHeader.AcAccountDepartmentID = AcCompanySystemSettings[0].AcAccountDepartmentID;
            sqlHeader.AcAccountJobID = AcCompanySystemSettings[0].AcAccountJobID;
            sqlHeader.AcCompanyID = compid;
            sqlHeader.AccountNoDiscount = AcCompanySystemSettings[0].AccountNoSalesDiscount;
            sqlHeader.AccountNoTax = AcCompanySystemSettings[0].AccountNoSalesTax;
            sqlHeader.AccountNoTrade = AcCompanySystemSettings[0].AccountNoTradeDebtorControl;
            sqlHeader.AcCountryID = "";
            // Currency follows the customer while CurrencyRate is fixed at 1. That is why each
            // Local* field below is set equal to its document-currency counterpart.
            sqlHeader.AcCurrencyID = AcCustomers[0].AcCurrencyID;
            sqlHeader.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;// New Document ID (_AS_AutoAllocation)
            sqlHeader.AcCustomerID = docHeader.AcCustomerID;
            sqlHeader.AcLocationID = docHeader.AcLocationID;
            // A null salesman on the request falls back to the customer's salesman, which may
            // itself be empty.
            if (isSalemanException)
            {
                sqlHeader.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                sqlHeader.AcSalesmanID = AcCustomers[0].AcSalesmanID;
            }
            sqlHeader.AcTermID = AcCustomers[0].AcTermID;// From existing data
            sqlHeader.CreateBy = userName;
            sqlHeader.CreateDate = DateTime.Now;
            sqlHeader.CurrencyRate = 1;
            // Header totals are recomputed from the line values rather than trusted from the
            // request header.
            sqlHeader.DocumentItemGrossTotal = reqDetails.Sum(item => item.ItemGrossTotal);// Details sum
            sqlHeader.DocumentItemDiscountTotal = reqDetails.Sum(item => item.ItemDiscountAmount);// Details sum
            sqlHeader.DocumentItemTotalPrice = reqDetails.Sum(item => item.ItemTotalPrice);// Details sum
            sqlHeader.DocumentNetAmount = sqlHeader.DocumentItemTotalPrice + reqDetails.Sum(item => item.ItemGSTAmount);// Sum(itemTotalPrice) + GST Total
            sqlHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
            // Worked example: line prices 100 and 50 with GST 7 and 3.5 give
            // DocumentItemTotalPrice 150 and DocumentNetAmount 160.5. A cent balance of -0.5 then
            // gives DocumentFinalAmount 160.
            sqlHeader.DocumentFinalAmount = sqlHeader.DocumentNetAmount + sqlHeader.DocumentCentBalance;// NetAmount + Cent
            // The time of day is dropped. This date-only value is also what the tax effectivity
            // query compares against.
            sqlHeader.DocumentDate = docHeader.DocumentDate.Date;
            sqlHeader.DeliveryDate = docHeader.DeliveryDate.Date;//  Workable in future
            sqlHeader.DocumentDiscountAmount = 0;// Workable in future
            sqlHeader.DocumentDiscountType = "";
            sqlHeader.DocumentItemDiscountAmountWithGST = reqDetails.Sum(item => item.ItemDiscountAmountWithGST);
            sqlHeader.DocumentItemDiscountAmountWithoutGST = reqDetails.Sum(item => item.ItemDiscountAmountWithoutGST);
            sqlHeader.DocumentItemGrossTotalWithGST = reqDetails.Sum(item => item.ItemGrossTotalWithGST);
            sqlHeader.DocumentItemGrossTotalWithoutGST = reqDetails.Sum(item => item.ItemGrossTotalWithoutGST);
            sqlHeader.DocumentItemGSTAmount = reqDetails.Sum(item => item.ItemGSTAmount);
            // Local GST equals GST because the currency rate is fixed at 1.
            sqlHeader.DocumentItemLocalGSTAmount = reqDetails.Sum(item => item.ItemGSTAmount);
            sqlHeader.DocumentItemTotalPriceWithGST = reqDetails.Sum(item => item.ItemTotalPriceWithGST);
            sqlHeader.DocumentItemTotalPriceWithoutGST = reqDetails.Sum(item => item.ItemTotalPriceWithoutGST);
            sqlHeader.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            sqlHeader.DocumentLocalDiscountAmount = 0;// Workable in future
            sqlHeader.DocumentLocalFinalAmount = sqlHeader.DocumentFinalAmount;
            sqlHeader.DocumentLocalItemDiscountTotalWithGST = sqlHeader.DocumentItemDiscountAmountWithGST;
            sqlHeader.DocumentLocalItemDiscountTotalWithoutGST = sqlHeader.DocumentItemDiscountAmountWithoutGST;
            sqlHeader.DocumentLocalItemGrossTotal = sqlHeader.DocumentItemGrossTotal;
            sqlHeader.DocumentLocalItemGrossTotalWithGST = sqlHeader.DocumentItemGrossTotalWithGST;
            sqlHeader.DocumentLocalItemGrossTotalWithoutGST = sqlHeader.DocumentItemGrossTotalWithoutGST;
            sqlHeader.DocumentLocalItemTotalPrice = sqlHeader.DocumentItemTotalPrice;
            sqlHeader.DocumentLocalNetAmount = sqlHeader.DocumentNetAmount;
            sqlHeader.DocumentNote = "";
            sqlHeader.DocumentRemark = docHeader.DocumentRemark;
            sqlHeader.DocumentYourReference = docHeader.DocumentYourReference;
            sqlHeader.EditBy = userName;
            sqlHeader.EditDate = DateTime.Now;
            sqlHeader.ExportDeclarationNumber = "";
            sqlHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            sqlHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            sqlHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            sqlHeader.ExtraRemark4 = docHeader.ExtraRemark4;
            // These flags are fixed for this endpoint; of the Is* flags, only IsEnableGST comes
            // from the request.
            sqlHeader.IsCancel = "N";
            sqlHeader.IsEnableGST = docHeader.IsEnableGST;
            sqlHeader.IsEnableSLT = "N";
            sqlHeader.IsEnableSVT = "N" ;
            sqlHeader.IsRoundCent = "Y";
            sqlHeader.RefDocumentNo = docHeader.RefDocumentNo ;
            sqlHeader.ShipToAddress1 = docHeader.ShipToAddress1;
            sqlHeader.ShipToAddress2 = docHeader.ShipToAddress2;
            sqlHeader.ShipToAddress3 = docHeader.ShipToAddress3;
            sqlHeader.ShipToAddress4 = docHeader.ShipToAddress4;
            sqlHeader.ShipToAttention = docHeader.ShipToAttention;
            sqlHeader.ShipToContact1 = docHeader.ShipToContact1;
            sqlHeader.ShipToContact2 = docHeader.ShipToContact2;
            sqlHeader.ShipToFax = docHeader.ShipToFax;
            sqlHeader.ShipToPhone1 = docHeader.ShipToPhone1;
            sqlHeader.ShipToPhone2 = docHeader.ShipToPhone2;
            sqlHeader.ShipToRemark = docHeader.ShipToRemark;
            sqlHeader.ShipToShipVia = docHeader.ShipToShipVia;
            sqlHeader.SSTExemptionCertNumber = "";
            sqlHeader.Stamp = 0;
            sqlHeader.IsDepositTransaction = "N";

            // A non-blank header department replaces the company default set above. A blank value
            // keeps the default.
            if (!String.IsNullOrWhiteSpace(deparmentID))
            {
                if (!String.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
                {
                    sqlHeader.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
                }
            }

            // A non-blank header job replaces the company default in the same way.
            if (!String.IsNullOrWhiteSpace(jobID))
            {
                if (!String.IsNullOrWhiteSpace(docHeader.AcAccountJobID))
                {
                    sqlHeader.AcAccountJobID = docHeader.AcAccountJobID;
                }
            }

            // Details validation
            CustomerSalesOrderSimple_GST_SGP_Validator validatorDetail = new CustomerSalesOrderSimple_GST_SGP_Validator();
            // Each line goes through the same steps: resolve its stock row, check its tax code and
            // GST-inclusive flag, validate, then build the row to save. Failures go to the shared
            // validator, so the Validate inside the loop throws at the first line that has a
            // problem.
            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in reqDetails)
            {
                // At least one element must be in StockUOM before the row is built, because the
                // barcode, stock IDs and accounts are read from element 0.
                List<Acvw_AcStockCompany> StockUOM = new List<Acvw_AcStockCompany>();
                if (!isUsingBarcode)
                {
                    // Use StockID, UOMID
                    if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                    {
                        // Both IDs exactly empty means a line without stock. The blank placeholder
                        // passes the count check, and its empty account fields make the sales
                        // account fall back to the company default.
                        Acvw_AcStockCompany blankStockRow = new Acvw_AcStockCompany();
                        blankStockRow.AcStockID = "";
                        blankStockRow.AcStockUOMID = "";
                        if (StockUOM == null)
                        {
                            StockUOM = new List<Acvw_AcStockCompany>();
                        }
                        StockUOM.Add(blankStockRow);
                    }
                    else
                    {
                        IDbDataParameter param0StockID = Db.CreateParam(name: "AcStockID", value: detRow.AcStockID, dbType: DbType.String);
                        IDbDataParameter param0StockUOMID = Db.CreateParam(name: "AcStockUOMID", value: detRow.AcStockUOMID, dbType: DbType.String);
                        // Looks up by company, stock and UOM. Zero rows means the pair is not
                        // stocked in this company, and that is reported below.
                        StockUOM = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", param0AcCompanyID, param0StockID, param0StockUOMID);
                    }

                }
                else
                {
                    // Only the exact empty string takes the placeholder path. Every other barcode
                    // value goes to the query.
                    if (detRow.StockBarcode == "")
                    {
                        Acvw_AcStockCompany blankStockRow = new Acvw_AcStockCompany();
                        blankStockRow.AcStockID = "";
                        blankStockRow.AcStockUOMID = "";
                        if (StockUOM == null)
                        {
                            StockUOM = new List<Acvw_AcStockCompany>();
                        }
                        StockUOM.Add(blankStockRow);
                    }
                    else
                    {
                        IDbDataParameter param0StockBarcode = Db.CreateParam(name: "StockBarcode", value: detRow.StockBarcode, dbType: DbType.String);
                        // A barcode matches either the view's own StockBarcode or an alternate
                        // barcode in AcStockBarcode for the same company, stock and UOM. If
                        // several rows match, element 0 supplies the stock, UOM and accounts.
                        StockUOM = Db.SqlList<Acvw_AcStockCompany>("SELECT a.AcStockID, a.AcStockUOMID, a.StockBarcode, a.AccountNoSales, a.AccountNoSalesReturn FROM Acvw_AcStockCompany a WHERE a.AcCompanyID = @AcCompanyID AND (a.StockBarcode = @StockBarcode OR EXISTS(SELECT 1 FROM AcStockBarcode x WHERE x.AcCompanyID = a.AcCompanyID AND x.AcStockID = a.AcStockID AND x.AcStockUOMID = a.AcStockUOMID AND x.Barcode = @StockBarcode)) ", param0AcCompanyID, param0StockBarcode);
                    }
                }
                // StockUOM foreach item (Checking)
                if (StockUOM.Count == 0)
                {
                    // In barcode mode the message still shows the request's StockID and UOM, which
                    // may be blank there.
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        String propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        String message = String.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        ValidationFailure err = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                        err.ErrorCode = "RecordNotExists";
                        context.AddFailure(err);
                    });
                }
                // AcTaxID (Checking and Saving, Normal Not Checking)
                List<AcTaxEffectiveAs> AcTaxes = null;
                if (!String.IsNullOrEmpty(detRow.AcTaxID))// Null or empty is permitted
                {
                    IDbDataParameter param0StockID = Db.CreateParam(name: "AcTaxID", value: detRow.AcTaxID, dbType: DbType.String);
                    // The tax code must be effective on the document date, with both EffectiveFrom
                    // and EffectiveTo inclusive. It must also belong to a system tax whose country
                    // is SGP.
                    IDbDataParameter param1StockID = Db.CreateParam(name: "DocumentDate", value: sqlHeader.DocumentDate, dbType: DbType.DateTime);
                    IDbDataParameter param2StockID = Db.CreateParam(name: "AcCountryID", value: "SGP", dbType: DbType.String);
                    AcTaxes = Db.SqlList<AcTaxEffectiveAs>(@"SELECT a.AcTaxID, a.TaxPercent FROM AcTaxEffectiveAs a JOIN AcTax t ON t.AcTaxID = a.AcTaxID JOIN AcSystemTax s ON s.AcSystemTaxID = t.AcSystemTaxID WHERE a.AcTaxID = @AcTaxID AND a.EffectiveFrom <= @DocumentDate AND a.EffectiveTo >= @DocumentDate AND s.AcCountryID = @AcCountryID ", param0StockID, param1StockID, param2StockID);
                    // The query serves only as an existence test. The saved GST percent is the
                    // request line's ItemGSTPercent, not the returned TaxPercent.
                    if (AcTaxes.Count == 0)
                    {
                        validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            String propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            String message = String.Format("Tax Code not exists as at document date {0}. Tax Code: {1}", docHeader.DocumentDate.ToString("yyyy/MM/dd"), detRow.AcTaxID);
                            ValidationFailure err = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                            err.ErrorCode = "RecordNotExists";
                            context.AddFailure(err);
                        });
                    }
                }
                // ItemIsGSTInclusive (Value certain format checking)
                if (!(detRow.ItemIsGSTInclusive == "Y" || detRow.ItemIsGSTInclusive == "N"))
                {
                    // Same exact, case-sensitive Y/N test as IsEnableGST, applied to each line.
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        String propertyName = context.ParentContext.PropertyChain.BuildPropertyName("ItemIsGSTInclusive");
                        String message = String.Format("ItemIsGSTInclusive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        ValidationFailure err = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                        err.ErrorCode = "Invalid_YN";
                        context.AddFailure(err);
                    });
                }
                // Final checking for each Detail
                result = validator.Validate(request.CustomerSalesOrder);
                // Rules already added for earlier lines would fail again here, so reaching this
                // point means every line so far passed. It also guarantees StockUOM is non-empty
                // before element 0 is read.
                if (!result.IsValid)
                {
                    throw result.ToException();
                }
                // Output Detail            
                AcCusSalesOrderD paySetDetail = new AcCusSalesOrderD();
                // Each line gets a fresh GUID; line identity never comes from the request.
                paySetDetail.AcCusSalesOrderDID = Guid.NewGuid().ToString();
                paySetDetail.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID; // Automatic update when header inserted
                paySetDetail.ItemNo = detRow.ItemNo;
                // The display sequence copies ItemNo, which is also the sort key when the saved
                // lines are read back.
                paySetDetail.ItemDisplaySeq = detRow.ItemNo;
                paySetDetail.AcCompanyID = compid;
                // Without barcodes, the request IDs are kept and the barcode comes from the stock
                // view. In barcode mode, the IDs come from the resolved row and the request's
                // barcode is kept.
                if (!isUsingBarcode)
                {
                    paySetDetail.AcStockID = detRow.AcStockID;
                    paySetDetail.AcStockUOMID = detRow.AcStockUOMID;
                    paySetDetail.StockBarcode = StockUOM[0].StockBarcode;
                }
                else
                {
                    paySetDetail.AcStockID = StockUOM[0].AcStockID;
                    paySetDetail.AcStockUOMID = StockUOM[0].AcStockUOMID;
                    paySetDetail.StockBarcode = detRow.StockBarcode;
                }
                paySetDetail.ItemUnitPrice = detRow.ItemUnitPrice;
                paySetDetail.ItemQuantity = detRow.ItemQuantity;
                paySetDetail.ItemGrossTotal = detRow.ItemGrossTotal;
                paySetDetail.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                paySetDetail.ItemDiscountAmount = detRow.ItemDiscountAmount;
                paySetDetail.ItemTotalPrice = detRow.ItemTotalPrice;
                paySetDetail.ItemCurrencyRate = 1;
                // Local line amounts copy the document amounts because ItemCurrencyRate is 1.
                paySetDetail.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                paySetDetail.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                paySetDetail.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                paySetDetail.ItemRemark1 = detRow.ItemRemark1;
                paySetDetail.ItemRemark2 = "";
                paySetDetail.MatchIsActive = "N";
                paySetDetail.MatchType = "";
                paySetDetail.MatchDocumentNo = "";
                paySetDetail.MatchItemNo = 0;
                paySetDetail.CreateBy = userName;
                paySetDetail.CreateDate = DateTime.Now;
                paySetDetail.EditBy = userName;
                paySetDetail.EditDate = DateTime.Now;
                paySetDetail.Stamp = 0;
                paySetDetail.AcTaxID = detRow.AcTaxID; // Extra (Actually can be retrieved)
                paySetDetail.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;// Will be Modified based on Tax Happening, Extra (Actually can be extracted)
                paySetDetail.ItemIsCapitalGoods = "N";
                paySetDetail.ItemGSTPercent = detRow.ItemGSTPercent;
                paySetDetail.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
                paySetDetail.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
                paySetDetail.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
                paySetDetail.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                paySetDetail.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                paySetDetail.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                paySetDetail.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                paySetDetail.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                paySetDetail.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                paySetDetail.ItemGSTAmount = detRow.ItemGSTAmount;
                paySetDetail.ItemLocalGSTAmount = detRow.ItemGSTAmount;
                paySetDetail.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                paySetDetail.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                paySetDetail.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                paySetDetail.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                paySetDetail.ItemLocalTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                paySetDetail.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                // Account choice: a negative quantity uses return accounts, while zero or positive
                // uses sales accounts. A non-empty stock account wins over the company default.
                // Example: quantity -2 with an empty AccountNoSalesReturn on the stock row takes
                // the company's AccountNoSalesReturn.
                if (detRow.ItemQuantity < 0)
                {
                    if (!String.IsNullOrEmpty(StockUOM[0].AccountNoSalesReturn))
                    {
                        paySetDetail.AccountNoItem = StockUOM[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        paySetDetail.AccountNoItem = AcCompanySystemSettings[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(StockUOM[0].AccountNoSales))
                    {
                        paySetDetail.AccountNoItem = StockUOM[0].AccountNoSales;
                    }
                    else
                    {
                        paySetDetail.AccountNoItem = AcCompanySystemSettings[0].AccountNoSales;
                    }
                }
                // A non-blank line AccountNoItem overrides both sources. By now the chart check
                // has confirmed it exists for this company.
                if (isUsingDetailAccountNoItem && !String.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    paySetDetail.AccountNoItem = detRow.AccountNoItem;
                }
                // Department and job follow the same pattern: the company default first, then a
                // non-blank line value.
                paySetDetail.AcAccountDepartmentID = AcCompanySystemSettings[0].AcAccountDepartmentID;
                paySetDetail.AcAccountJobID = AcCompanySystemSettings[0].AcAccountJobID;
                if (isAcAccountDepartmentIDIsExcept && !String.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                {
                    paySetDetail.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                }
                if (isAcAccoutJOBIDIsExcept && !String.IsNullOrWhiteSpace(detRow.AcAccountJobID))
                {
                    paySetDetail.AcAccountJobID = detRow.AcAccountJobID;
                }
                // The GST account always comes from company settings, whatever the line or stock
                // says.
                paySetDetail.AccountNoGST = AcCompanySystemSettings[0].AccountNoGSTOutputControl;
                paySetDetail.AcTariffID = "";
                paySetDetail.ItemRemark3 = "";
                // Nothing is written yet. Rows accumulate until every line has passed.
                sqlDetails.Add(paySetDetail);
            }

            // Saving Section
            IDbTransaction dbTrans = Db.OpenTransaction();
            // The header and all lines are saved in one transaction, so a failure on any line
            // rolls the header back too. With the number checked as free above, Save inserts here.
            try
            {
                Db.Save<AcCusSalesOrderM>(sqlHeader);
                foreach (AcCusSalesOrderD detRow in sqlDetails)
                {
                    Db.Save<AcCusSalesOrderD>(detRow);
                }
                dbTrans.Commit();
            }
            catch (Exception ex)
            {
                // After the rollback, the exception text becomes a DocumentSaving failure. Because
                // the new rule always fails, Validate throws and execution never continues past a
                // save error.
                dbTrans.Rollback();
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    String propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    String message = String.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure err = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    err.ErrorCode = "DocumentSaving";
                    context.AddFailure(err);
                });
                result = validator.Validate(request.CustomerSalesOrder);
                if (!result.IsValid)
                {
                    throw result.ToException();
                }
            }

            // Posting Section
            String strPostingSteps = "";
            // Posting runs after the commit, outside the transaction. If it throws, the saved
            // order stays in the database and the caller receives a DocumentPosting error naming
            // the stage.
            try
            {
                // The stage label is set before the call so the error message can say where
                // posting stopped.
                strPostingSteps = "Posting Document";
                IDbCommand cmdPost = Db.CreateCommand();
                // The procedure receives only the document number.
                cmdPost.CommandText = "EXEC dbo.pfPostCusSalesOrder @DocumentNumber";
                cmdPost.CommandType = CommandType.Text;
                cmdPost.Parameters.Add(Db.CreateParam(name: "DocumentNumber", value: docHeader.AcCusSalesOrderMID));
                cmdPost.ExecNonQuery();
            }
            catch (Exception ex)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    String propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    String message = String.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure err = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    err.ErrorCode = "DocumentPosting";
                    context.AddFailure(err);
                });
                result = validator.Validate(request.CustomerSalesOrder);
                if (!result.IsValid)
                {
                    throw result.ToException();
                }
            }

            // Return data to populate UI directly
            CustomerSalesOrderSimple_GST_SGP returnData = new CustomerSalesOrderSimple_GST_SGP();
            // The header and lines are read back through the Simple row types, with lines ordered
            // by ItemNo.
            returnData.DocumentHeader = Db.Single<AcCusSalesOrderMSimple_GST_SGP>(x => x.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID);
            returnData.DocumentDetails =
                    Db.Select<AcCusSalesOrderDSimple_GST_SGP>(o => o.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID)
                     .OrderBy(p => p.ItemNo)
                     .ToList();
            return new CreateCustomerSalesOrderSimple_GST_SGP_Response { CustomerSalesOrder = returnData };
        }

        /// <summary>
        /// Replaces an existing order under the same document number. The checks and row building
        /// match the create path, except that the order must already exist and must have no matched
        /// quantity. Once validation passes, the old order is unposted and deleted, the rebuilt
        /// rows are saved, and the new version is posted. The header is rebuilt from scratch, so
        /// CreateBy and CreateDate are reset, and every line gets a new GUID.
        /// </summary>
        [RequiredPermission("CustomerSalesOrder-Transaction.UPDATE")]
        public object Post(ReCreateCustomerSalesOrderSimple_GST_SGP request)
        {
            // Same 600-second timeout, covering the unpost batch and both posting calls.
            Db.SetCommandTimeout(600);
            // Perform data checking
            AcCusSalesOrderMSimple_GST_SGP docHeader = request.CustomerSalesOrder.DocumentHeader.ConvertTo<AcCusSalesOrderMSimple_GST_SGP>();
            List<AcCusSalesOrderDSimple_GST_SGP> reqDetails = request.CustomerSalesOrder.DocumentDetails.ConvertTo<List<AcCusSalesOrderDSimple_GST_SGP>>();
            AcCusSalesOrderM sqlHeader = new AcCusSalesOrderM();
            List<AcCusSalesOrderD> sqlDetails = new List<AcCusSalesOrderD>();

            // Transaction Input validation ------------------------
            CustomerSalesOrderSimple_GST_SGP_Add_Validator validatorRequest = new CustomerSalesOrderSimple_GST_SGP_Add_Validator();
            ValidationResult resultRequest = new ValidationResult();
            // Request-shape validation reuses the add validator before any lookup.
            resultRequest = validatorRequest.Validate(request.CustomerSalesOrder);
            if (!resultRequest.IsValid)
            {
                throw resultRequest.ToException();
            }

            // Value validation ----------------------------
            CustomerSalesOrderSimple_GST_SGP_Validator validator = new CustomerSalesOrderSimple_GST_SGP_Validator();
            // Header validation
            // Header's mandatory field checking and record not exists checking
            #region Header's mandatory field checking and record exists not checking

            #region Database is exists checking
            // AcCusSalesOrderMID
            IDbCommand cmd00CusSalesOrderM = Db.CreateCommand();
            cmd00CusSalesOrderM.CommandText = @"SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
            cmd00CusSalesOrderM.CommandType = CommandType.Text;
            IDbDataParameter param0AcCusSalesOrderMID = Db.CreateParam(name: "AcCusSalesOrderMID", value: docHeader.AcCusSalesOrderMID);
            cmd00CusSalesOrderM.Parameters.Add(param0AcCusSalesOrderMID);
            Object exist0CusSalesOrderM = cmd00CusSalesOrderM.ExecuteScalar();
            // This is the reverse of the create path: here a missing order is the error.
            if (exist0CusSalesOrderM == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    String propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    String message = String.Format("Record not exists. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    ValidationFailure err = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    err.ErrorCode = "RecordExists";
                    context.AddFailure(err);
                });
            }

            // Record need to be Not matched validation
            IDbCommand cmd00CusSalesOrderMM = Db.CreateCommand();
            // An order with any match-history row for document type "Sales Order" and
            // TotalMatchQuantity above zero cannot be replaced. TOP 1 is enough because only
            // presence matters.
            cmd00CusSalesOrderMM.CommandText = @"SELECT TOP 1 DocumentNo FROM AcCusSalesOrderMatchH WHERE TotalMatchQuantity > 0 AND DocumentType = @DocumentType AND DocumentNo = @DocumentNo";
            cmd00CusSalesOrderMM.CommandType = CommandType.Text;
            IDbDataParameter param0AcCusSalesOrderMIDD = Db.CreateParam(name: "DocumentNo", value: docHeader.AcCusSalesOrderMID);
            IDbDataParameter param1AcCusSalesOrderMIDD = Db.CreateParam(name: "DocumentType", value: "Sales Order");
            cmd00CusSalesOrderMM.Parameters.Add(param0AcCusSalesOrderMIDD);
            cmd00CusSalesOrderMM.Parameters.Add(param1AcCusSalesOrderMIDD);
            Object exist0CusSalesOrderMM = cmd00CusSalesOrderMM.ExecuteScalar();
            // A non-null result means at least one matched row exists.
            if (exist0CusSalesOrderMM != null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    String propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    String message = String.Format("Record being matched. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    ValidationFailure err = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    err.ErrorCode = "RecordMatched";
                    context.AddFailure(err);
                });
            }

            // Location ID 
            IDbCommand cmd02AcLocation = Db.CreateCommand();
            cmd02AcLocation.CommandText = @"SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmd02AcLocation.CommandType = CommandType.Text;
            IDbDataParameter param0AcLocationID = Db.CreateParam(name: "AcLocationID", value: docHeader.AcLocationID);
            cmd02AcLocation.Parameters.Add(param0AcLocationID);
            Object exist0AcLocationID = cmd02AcLocation.ExecuteScalar();
            // The location must exist because it supplies the company for every scoped lookup
            // below.
            if (exist0AcLocationID == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    String propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    String message = String.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    ValidationFailure err = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    err.ErrorCode = "RecordNotExists";
                    context.AddFailure(err);
                });
            }
            // AcCustomerID
            IDbCommand cmd00AcCustomerID = Db.CreateCommand();
            cmd00AcCustomerID.CommandText = @"SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            cmd00AcCustomerID.CommandType = CommandType.Text;
            IDbDataParameter param00AcCustomerID = Db.CreateParam(name: "AcCustomerID", value: docHeader.AcCustomerID);
            cmd00AcCustomerID.Parameters.Add(param00AcCustomerID);
            Object exist00AcCustomerID = cmd00AcCustomerID.ExecuteScalar();
            // A missing customer is reported here. If that check were removed, the element 0 reads
            // of AcCustomers further down would throw instead.
            if (exist00AcCustomerID == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    String propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    String message = String.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    ValidationFailure err = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    err.ErrorCode = "RecordNotExists";
                    context.AddFailure(err);
                });
            }
            // AcSalesmanID
            Boolean isSalemanException = false;
            // As in the create path, only null falls back to the customer's salesman, and any
            // other value is looked up.
            if (docHeader.AcSalesmanID == null)
            {
                isSalemanException = false;
            }
            else
            {
                isSalemanException = true;
                IDbCommand cmd00Salesman = Db.CreateCommand();
                cmd00Salesman.CommandText = @"SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                cmd00Salesman.CommandType = CommandType.Text;
                IDbDataParameter param00Salesman = Db.CreateParam(name: "AcSalesmanID", value: docHeader.AcSalesmanID);
                cmd00Salesman.Parameters.Add(param00Salesman);
                Object exist00Salesman = cmd00Salesman.ExecuteScalar();
                if (exist00Salesman == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        String propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        String message = String.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        ValidationFailure err = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                        err.ErrorCode = "RecordNotExists";
                        context.AddFailure(err);
                    });
                }
            }

            // AcAccountDepartmentID
            String deparmentID = docHeader.AcAccountDepartmentID;
            // The department check runs when the header or any line names a department.
            if (!String.IsNullOrWhiteSpace(deparmentID) || reqDetails.Any(d => !String.IsNullOrWhiteSpace(d.AcAccountDepartmentID)))
            {
                CheckDepartmentIDIsExist(request.CustomerSalesOrder, ref validator);
            }
            // AcAccountJOBID
            String jobID = docHeader.AcAccountJobID;
            if (!String.IsNullOrWhiteSpace(jobID) || reqDetails.Any(d => !String.IsNullOrWhiteSpace(d.AcAccountJobID)))
            {
                CheckJobIDIsExist(request.CustomerSalesOrder, ref validator);
            }
            // Check detail accountNO
            Boolean isUsingDetailAccountNoItem = false;
            foreach (AcCusSalesOrderDSimple_GST_SGP detailRow in reqDetails)
            {
                if (!String.IsNullOrWhiteSpace(detailRow.AccountNoItem))
                {
                    isUsingDetailAccountNoItem = true;
                    break;
                }
            }
            // A line account is checked against the chart of the location's company.
            if (isUsingDetailAccountNoItem)
            {
                CheckDetailAccountNoItemIsExist(request.CustomerSalesOrder, ref validator);
            }


            /// AcAccountDepartmentID for Details
            Boolean isAcAccountDepartmentIDIsExcept = false;
            foreach (AcCusSalesOrderDSimple_GST_SGP detailRow in reqDetails)
            {
                if (!String.IsNullOrWhiteSpace(detailRow.AcAccountDepartmentID))
                {
                    isAcAccountDepartmentIDIsExcept = true;
                    break;
                }
            }

            /// AcAccountJobID for Details
            Boolean isAcAccoutJOBIDIsExcept = false;
            foreach (AcCusSalesOrderDSimple_GST_SGP detailRow in reqDetails)
            {
                if (!String.IsNullOrWhiteSpace(detailRow.AcAccountJobID))
                {
                    isAcAccoutJOBIDIsExcept = true;
                    break;
                }
            }


            // Using Simplified Method
            Boolean isUsingBarcode = false;
            // Barcode mode is decided for the whole order, exactly as in the create path.
            foreach (AcCusSalesOrderDSimple_GST_SGP detailRow in reqDetails)
            {
                if (!String.IsNullOrWhiteSpace(detailRow.StockBarcode))
                {
                    isUsingBarcode = true;
                    break;
                }
            }

            // ---------- 
            // IsEnableGST
            if (!(docHeader.IsEnableGST == "Y" || docHeader.IsEnableGST == "N"))
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    String propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsEnableGST");
                    String message = String.Format("IsEnableGST value provided must be Y/N. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    ValidationFailure err = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    err.ErrorCode = "Invalid_YN";
                    context.AddFailure(err);
                });
            }

            // Final checking for Header
            ValidationResult result = validator.Validate(request.CustomerSalesOrder);
            // Throws all header failures together, including not-exists and matched errors.
            if (!result.IsValid)
            {
                throw result.ToException();
            }

            #endregion
            #endregion
            // From Customer/Location, Company retrieve get Defaults using AccountNo, Tariff ID
            IDbDataParameter paramAcLocationID = Db.CreateParam(name: "AcLocationID", value: docHeader.AcLocationID, dbType: DbType.String);
            // The company is taken from the location, as in the create path.
            String compid = Db.Scalar<String>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", paramAcLocationID);
            String userName = "WEB API";


            // Company
            List<AcCompanySystemSetting> AcCompanySystemSettings = null;
            IDbDataParameter param0AcCompanyID = Db.CreateParam(name: "AcCompanyID", value: compid, dbType: DbType.String);
            // Element 0 of the company settings supplies every default below.
            AcCompanySystemSettings = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", param0AcCompanyID);

            // Customer
            List<AcCustomer> AcCustomers = null;
            IDbDataParameter param0CustomerID = Db.CreateParam(name: "AcCustomerID", value: docHeader.AcCustomerID, dbType: DbType.String);
            AcCustomers = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", param0CustomerID);


            // Populate Header General fields (Å can do here or in Client sides also can)
            sqlHeader.AcAccountDepartmentID = AcCompanySystemSettings[0].AcAccountDepartmentID;
            sqlHeader.AcAccountJobID = AcCompanySystemSettings[0].AcAccountJobID;
            sqlHeader.AcCompanyID = compid;
            sqlHeader.AccountNoDiscount = AcCompanySystemSettings[0].AccountNoSalesDiscount;
            sqlHeader.AccountNoTax = AcCompanySystemSettings[0].AccountNoSalesTax;
            sqlHeader.AccountNoTrade = AcCompanySystemSettings[0].AccountNoTradeDebtorControl;
            sqlHeader.AcCountryID = "";
            sqlHeader.AcCurrencyID = AcCustomers[0].AcCurrencyID;
            sqlHeader.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;// New Document ID (_AS_AutoAllocation)
            sqlHeader.AcCustomerID = docHeader.AcCustomerID;
            sqlHeader.AcLocationID = docHeader.AcLocationID;
            if (isSalemanException)
            {
                sqlHeader.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                sqlHeader.AcSalesmanID = AcCustomers[0].AcSalesmanID;
            }
            sqlHeader.AcTermID = AcCustomers[0].AcTermID;// From existing data
            sqlHeader.CreateBy = userName;
            // The header is rebuilt, not loaded, so the original creation stamp is replaced by now
            // and the fixed user name.
            sqlHeader.CreateDate = DateTime.Now;
            sqlHeader.CurrencyRate = 1;
            sqlHeader.DocumentItemGrossTotal = reqDetails.Sum(item => item.ItemGrossTotal);// Details sum
            sqlHeader.DocumentItemDiscountTotal = reqDetails.Sum(item => item.ItemDiscountAmount);// Details sum
            sqlHeader.DocumentItemTotalPrice = reqDetails.Sum(item => item.ItemTotalPrice);// Details sum
            // Same derivation as the create path. Example: prices 200 and 0 with GST 14 and 0 give
            // net 214, and a cent balance of 0 keeps the final amount at 214.
            sqlHeader.DocumentNetAmount = sqlHeader.DocumentItemTotalPrice + reqDetails.Sum(item => item.ItemGSTAmount);// Sum(itemTotalPrice) + GST Total
            sqlHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
            sqlHeader.DocumentFinalAmount = sqlHeader.DocumentNetAmount + sqlHeader.DocumentCentBalance;// NetAmount + Cent
            sqlHeader.DocumentDate = docHeader.DocumentDate.Date;
            sqlHeader.DeliveryDate = docHeader.DeliveryDate.Date;//  Workable in future
            sqlHeader.DocumentDiscountAmount = 0;// Workable in future
            sqlHeader.DocumentDiscountType = "";
            sqlHeader.DocumentItemDiscountAmountWithGST = reqDetails.Sum(item => item.ItemDiscountAmountWithGST);
            sqlHeader.DocumentItemDiscountAmountWithoutGST = reqDetails.Sum(item => item.ItemDiscountAmountWithoutGST);
            sqlHeader.DocumentItemGrossTotalWithGST = reqDetails.Sum(item => item.ItemGrossTotalWithGST);
            sqlHeader.DocumentItemGrossTotalWithoutGST = reqDetails.Sum(item => item.ItemGrossTotalWithoutGST);
            sqlHeader.DocumentItemGSTAmount = reqDetails.Sum(item => item.ItemGSTAmount);
            sqlHeader.DocumentItemLocalGSTAmount = reqDetails.Sum(item => item.ItemGSTAmount);
            sqlHeader.DocumentItemTotalPriceWithGST = reqDetails.Sum(item => item.ItemTotalPriceWithGST);
            sqlHeader.DocumentItemTotalPriceWithoutGST = reqDetails.Sum(item => item.ItemTotalPriceWithoutGST);
            sqlHeader.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            sqlHeader.DocumentLocalDiscountAmount = 0;// Workable in future
            sqlHeader.DocumentLocalFinalAmount = sqlHeader.DocumentFinalAmount;
            sqlHeader.DocumentLocalItemDiscountTotalWithGST = sqlHeader.DocumentItemDiscountAmountWithGST;
            sqlHeader.DocumentLocalItemDiscountTotalWithoutGST = sqlHeader.DocumentItemDiscountAmountWithoutGST;
            sqlHeader.DocumentLocalItemGrossTotal = sqlHeader.DocumentItemGrossTotal;
            sqlHeader.DocumentLocalItemGrossTotalWithGST = sqlHeader.DocumentItemGrossTotalWithGST;
            sqlHeader.DocumentLocalItemGrossTotalWithoutGST = sqlHeader.DocumentItemGrossTotalWithoutGST;
            sqlHeader.DocumentLocalItemTotalPrice = sqlHeader.DocumentItemTotalPrice;
            sqlHeader.DocumentLocalNetAmount = sqlHeader.DocumentNetAmount;
            sqlHeader.DocumentNote = "";
            sqlHeader.DocumentRemark = docHeader.DocumentRemark;
            sqlHeader.DocumentYourReference = docHeader.DocumentYourReference;
            sqlHeader.EditBy = userName;
            sqlHeader.EditDate = DateTime.Now;
            sqlHeader.ExportDeclarationNumber = "";
            sqlHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            sqlHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            sqlHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            sqlHeader.ExtraRemark4 = docHeader.ExtraRemark4;
            sqlHeader.IsCancel = "N";
            sqlHeader.IsEnableGST = docHeader.IsEnableGST;
            sqlHeader.IsEnableSLT = "N";
            sqlHeader.IsEnableSVT = "N";
            sqlHeader.IsRoundCent = "Y";
            sqlHeader.RefDocumentNo = docHeader.RefDocumentNo;
            sqlHeader.ShipToAddress1 = docHeader.ShipToAddress1;
            sqlHeader.ShipToAddress2 = docHeader.ShipToAddress2;
            sqlHeader.ShipToAddress3 = docHeader.ShipToAddress3;
            sqlHeader.ShipToAddress4 = docHeader.ShipToAddress4;
            sqlHeader.ShipToAttention = docHeader.ShipToAttention;
            sqlHeader.ShipToContact1 = docHeader.ShipToContact1;
            sqlHeader.ShipToContact2 = docHeader.ShipToContact2;
            sqlHeader.ShipToFax = docHeader.ShipToFax;
            sqlHeader.ShipToPhone1 = docHeader.ShipToPhone1;
            sqlHeader.ShipToPhone2 = docHeader.ShipToPhone2;
            sqlHeader.ShipToRemark = docHeader.ShipToRemark;
            sqlHeader.ShipToShipVia = docHeader.ShipToShipVia;
            sqlHeader.SSTExemptionCertNumber = "";
            sqlHeader.Stamp = 0;
            sqlHeader.IsDepositTransaction = "N";

            // A non-blank header department wins over the company default here too.
            if (!String.IsNullOrWhiteSpace(deparmentID))
            {
                if (!String.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
                {
                    sqlHeader.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
                }
            }

            if (!String.IsNullOrWhiteSpace(jobID))
            {
                if (!String.IsNullOrWhiteSpace(docHeader.AcAccountJobID))
                {
                    sqlHeader.AcAccountJobID = docHeader.AcAccountJobID;
                }
            }

            // Details validation
            CustomerSalesOrderSimple_GST_SGP_Validator validatorDetail = new CustomerSalesOrderSimple_GST_SGP_Validator();
            // The per-line pass has the same structure as the create path and throws at the first
            // failing line before anything is deleted.
            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in reqDetails)
            {
                List<Acvw_AcStockCompany> StockUOM = new List<Acvw_AcStockCompany>();
                if (!isUsingBarcode)
                {
                    // Use StockID, UOMID
                    if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                    {
                        Acvw_AcStockCompany blankStockRow = new Acvw_AcStockCompany();
                        blankStockRow.AcStockID = "";
                        blankStockRow.AcStockUOMID = "";
                        if (StockUOM == null)
                        {
                            StockUOM = new List<Acvw_AcStockCompany>();
                        }
                        StockUOM.Add(blankStockRow);
                    }
                    else
                    {
                        IDbDataParameter param0StockID = Db.CreateParam(name: "AcStockID", value: detRow.AcStockID, dbType: DbType.String);
                        IDbDataParameter param0StockUOMID = Db.CreateParam(name: "AcStockUOMID", value: detRow.AcStockUOMID, dbType: DbType.String);
                        // A zero-row result fails the stock check below.
                        StockUOM = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", param0AcCompanyID, param0StockID, param0StockUOMID);
                    }

                }
                else
                {
                    if (detRow.StockBarcode == "")
                    {
                        Acvw_AcStockCompany blankStockRow = new Acvw_AcStockCompany();
                        blankStockRow.AcStockID = "";
                        blankStockRow.AcStockUOMID = "";
                        if (StockUOM == null)
                        {
                            StockUOM = new List<Acvw_AcStockCompany>();
                        }
                        StockUOM.Add(blankStockRow);
                    }
                    else
                    {
                        IDbDataParameter param0StockBarcode = Db.CreateParam(name: "StockBarcode", value: detRow.StockBarcode, dbType: DbType.String);
                        // Matches primary or alternate barcodes within the company, and element 0
                        // is used when several match.
                        StockUOM = Db.SqlList<Acvw_AcStockCompany>("SELECT a.AcStockID, a.AcStockUOMID, a.StockBarcode, a.AccountNoSales, a.AccountNoSalesReturn FROM Acvw_AcStockCompany a WHERE a.AcCompanyID = @AcCompanyID AND (a.StockBarcode = @StockBarcode OR EXISTS(SELECT 1 FROM AcStockBarcode x WHERE x.AcCompanyID = a.AcCompanyID AND x.AcStockID = a.AcStockID AND x.AcStockUOMID = a.AcStockUOMID AND x.Barcode = @StockBarcode)) ", param0AcCompanyID, param0StockBarcode);
                    }
                }
                // StockUOM foreach item (Checking)
                if (StockUOM.Count == 0)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        String propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        String message = String.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        ValidationFailure err = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                        err.ErrorCode = "RecordNotExists";
                        context.AddFailure(err);
                    });
                }
                // AcTaxID (Checking and Saving, Normal Not Checking)
                List<AcTaxEffectiveAs> AcTaxes = null;
                if (!String.IsNullOrEmpty(detRow.AcTaxID))// Null or empty is permitted
                {
                    IDbDataParameter param0StockID = Db.CreateParam(name: "AcTaxID", value: detRow.AcTaxID, dbType: DbType.String);
                    // The date-only document date is compared against the effectivity range, which
                    // includes both ends.
                    IDbDataParameter param1StockID = Db.CreateParam(name: "DocumentDate", value: sqlHeader.DocumentDate, dbType: DbType.DateTime);
                    IDbDataParameter param2StockID = Db.CreateParam(name: "AcCountryID", value: "SGP", dbType: DbType.String);
                    AcTaxes = Db.SqlList<AcTaxEffectiveAs>(@"SELECT a.AcTaxID, a.TaxPercent FROM AcTaxEffectiveAs a JOIN AcTax t ON t.AcTaxID = a.AcTaxID JOIN AcSystemTax s ON s.AcSystemTaxID = t.AcSystemTaxID WHERE a.AcTaxID = @AcTaxID AND a.EffectiveFrom <= @DocumentDate AND a.EffectiveTo >= @DocumentDate AND s.AcCountryID = @AcCountryID ", param0StockID, param1StockID, param2StockID);
                    if (AcTaxes.Count == 0)
                    {
                        validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            String propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            String message = String.Format("Tax Code not exists as at document date {0}. Tax Code: {1}", docHeader.DocumentDate.ToString("yyyy/MM/dd"), detRow.AcTaxID);
                            ValidationFailure err = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                            err.ErrorCode = "RecordNotExists";
                            context.AddFailure(err);
                        });
                    }
                }
                // ItemIsGSTInclusive (Value certain format checking)
                if (!(detRow.ItemIsGSTInclusive == "Y" || detRow.ItemIsGSTInclusive == "N"))
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        String propertyName = context.ParentContext.PropertyChain.BuildPropertyName("ItemIsGSTInclusive");
                        String message = String.Format("ItemIsGSTInclusive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        ValidationFailure err = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                        err.ErrorCode = "Invalid_YN";
                        context.AddFailure(err);
                    });
                }
                // Final checking for each Detail
                result = validator.Validate(request.CustomerSalesOrder);
                // Passing here means every line is valid, which is the precondition for deleting
                // the old order below.
                if (!result.IsValid)
                {
                    throw result.ToException();
                }
                // Output Detail            
                AcCusSalesOrderD paySetDetail = new AcCusSalesOrderD();
                // Old line IDs are not reused; the deleted lines are replaced by rows with new
                // GUIDs.
                paySetDetail.AcCusSalesOrderDID = Guid.NewGuid().ToString();
                paySetDetail.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID; // Automatic update when header inserted
                paySetDetail.ItemNo = detRow.ItemNo;
                paySetDetail.ItemDisplaySeq = detRow.ItemNo;
                paySetDetail.AcCompanyID = compid;
                if (!isUsingBarcode)
                {
                    paySetDetail.AcStockID = detRow.AcStockID;
                    paySetDetail.AcStockUOMID = detRow.AcStockUOMID;
                    paySetDetail.StockBarcode = StockUOM[0].StockBarcode;
                }
                else
                {
                    paySetDetail.AcStockID = StockUOM[0].AcStockID;
                    paySetDetail.AcStockUOMID = StockUOM[0].AcStockUOMID;
                    paySetDetail.StockBarcode = detRow.StockBarcode;
                }
                paySetDetail.ItemUnitPrice = detRow.ItemUnitPrice;
                paySetDetail.ItemQuantity = detRow.ItemQuantity;
                paySetDetail.ItemGrossTotal = detRow.ItemGrossTotal;
                paySetDetail.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                paySetDetail.ItemDiscountAmount = detRow.ItemDiscountAmount;
                paySetDetail.ItemTotalPrice = detRow.ItemTotalPrice;
                paySetDetail.ItemCurrencyRate = 1;
                paySetDetail.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                paySetDetail.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                paySetDetail.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                paySetDetail.ItemRemark1 = detRow.ItemRemark1;
                paySetDetail.ItemRemark2 = "";
                paySetDetail.MatchIsActive = "N";
                paySetDetail.MatchType = "";
                paySetDetail.MatchDocumentNo = "";
                paySetDetail.MatchItemNo = 0;
                paySetDetail.CreateBy = userName;
                paySetDetail.CreateDate = DateTime.Now;
                paySetDetail.EditBy = userName;
                paySetDetail.EditDate = DateTime.Now;
                paySetDetail.Stamp = 0;
                paySetDetail.AcTaxID = detRow.AcTaxID; // Extra (Actually can be retrieved)
                paySetDetail.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;// Will be Modified based on Tax Happening, Extra (Actually can be extracted)
                paySetDetail.ItemIsCapitalGoods = "N";
                paySetDetail.ItemGSTPercent = detRow.ItemGSTPercent;
                paySetDetail.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
                paySetDetail.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
                paySetDetail.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
                paySetDetail.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                paySetDetail.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                paySetDetail.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                paySetDetail.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                paySetDetail.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                paySetDetail.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                paySetDetail.ItemGSTAmount = detRow.ItemGSTAmount;
                paySetDetail.ItemLocalGSTAmount = detRow.ItemGSTAmount;
                paySetDetail.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                paySetDetail.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                paySetDetail.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                paySetDetail.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                paySetDetail.ItemLocalTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                paySetDetail.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                // A negative quantity selects return accounts, with stock before company, just as
                // in the create path.
                if (detRow.ItemQuantity < 0)
                {
                    if (!String.IsNullOrEmpty(StockUOM[0].AccountNoSalesReturn))
                    {
                        paySetDetail.AccountNoItem = StockUOM[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        paySetDetail.AccountNoItem = AcCompanySystemSettings[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(StockUOM[0].AccountNoSales))
                    {
                        paySetDetail.AccountNoItem = StockUOM[0].AccountNoSales;
                    }
                    else
                    {
                        paySetDetail.AccountNoItem = AcCompanySystemSettings[0].AccountNoSales;
                    }
                }
                if (isUsingDetailAccountNoItem && !String.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    paySetDetail.AccountNoItem = detRow.AccountNoItem;
                }
                paySetDetail.AcAccountDepartmentID = AcCompanySystemSettings[0].AcAccountDepartmentID;
                paySetDetail.AcAccountJobID = AcCompanySystemSettings[0].AcAccountJobID;
                if (isAcAccountDepartmentIDIsExcept && !String.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                {
                    paySetDetail.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                }
                if (isAcAccoutJOBIDIsExcept && !String.IsNullOrWhiteSpace(detRow.AcAccountJobID))
                {
                    paySetDetail.AcAccountJobID = detRow.AcAccountJobID;
                }
                paySetDetail.AccountNoGST = AcCompanySystemSettings[0].AccountNoGSTOutputControl;
                paySetDetail.AcTariffID = "";
                paySetDetail.ItemRemark3 = "";
                sqlDetails.Add(paySetDetail);
            }
            // Unposting first before Amendment data (SP)
            StringBuilder sb = new StringBuilder();
            // The batch undoes posting first through the delete procedure, then removes attached
            // files, lines and finally the header. Lines and files go before the header that their
            // AcCusSalesOrderMID values point to.
            sb.AppendLine("BEGIN TRAN");
            sb.AppendLine("EXEC dbo.pfPostCusSalesOrderDelete @DocumentNumber ");
            sb.AppendLine("DELETE AcCusSalesOrderFile WHERE AcCusSalesOrderMID = @DocumentNumber ");
            sb.AppendLine("DELETE AcCusSalesOrderD WHERE AcCusSalesOrderMID = @DocumentNumber ");
            sb.AppendLine("DELETE AcCusSalesOrderM WHERE AcCusSalesOrderMID = @DocumentNumber ");
            sb.AppendLine("COMMIT TRAN");
            // The transaction opened here is committed only after the new rows are saved below.
            IDbTransaction dbTrans = Db.OpenTransaction();
            try
            {
                IDbCommand cmdPostDelete = Db.CreateCommand();
                cmdPostDelete.CommandText = sb.ToString();
                cmdPostDelete.CommandType = CommandType.Text;
                // One parameter serves every statement in the batch.
                cmdPostDelete.Parameters.Add(Db.CreateParam(name: "DocumentNumber", value: docHeader.AcCusSalesOrderMID));
                cmdPostDelete.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // A failed unpost or delete rolls back and throws a DocumentPosting error, so
                // nothing is saved or reposted.
                dbTrans.Rollback();
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    String propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    String message = String.Format("Document failed to post. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure err = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    err.ErrorCode = "DocumentPosting";
                    context.AddFailure(err);
                });
                result = validator.Validate(request.CustomerSalesOrder);
                if (!result.IsValid)
                {
                    throw result.ToException();
                }

            }


            // Saving Section
            // The old order was deleted in this same transaction, so a failure here rolls back the
            // delete as well and leaves the old order in place.
            try
            {
                // The rebuilt header keeps the same document number, so the new rows take the
                // place of the deleted ones.
                Db.Save<AcCusSalesOrderM>(sqlHeader);
                foreach (AcCusSalesOrderD detRow in sqlDetails)
                {
                    Db.Save<AcCusSalesOrderD>(detRow);
                }
                // This single commit completes both the deletion and the insertion.
                dbTrans.Commit();
            }
            catch (Exception ex)
            {
                // A failed save rolls back and throws a DocumentSaving failure carrying the
                // exception message.
                dbTrans.Rollback();
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    String propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    String message = String.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure err = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    err.ErrorCode = "DocumentSaving";
                    context.AddFailure(err);
                });
                result = validator.Validate(request.CustomerSalesOrder);
                if (!result.IsValid)
                {
                    throw result.ToException();
                }
            }

            // Posting Section
            String strPostingSteps = "";
            // Reposting happens after the commit. A failure leaves the replaced order saved but
            // reported as a DocumentPosting error.
            try
            {
                strPostingSteps = "Posting Document";
                IDbCommand cmdPost = Db.CreateCommand();
                cmdPost.CommandText = "EXEC dbo.pfPostCusSalesOrder @DocumentNumber";
                cmdPost.CommandType = CommandType.Text;
                cmdPost.Parameters.Add(Db.CreateParam(name: "DocumentNumber", value: docHeader.AcCusSalesOrderMID));
                cmdPost.ExecNonQuery();
            }
            catch (Exception ex)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    String propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    String message = String.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    ValidationFailure err = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    err.ErrorCode = "DocumentPosting";
                    context.AddFailure(err);
                });
                result = validator.Validate(request.CustomerSalesOrder);
                if (!result.IsValid)
                {
                    throw result.ToException();
                }
            }

            // Return data to populate UI directly
            CustomerSalesOrderSimple_GST_SGP returnData = new CustomerSalesOrderSimple_GST_SGP();
            // The response shows the replacement as stored, with lines ordered by ItemNo.
            returnData.DocumentHeader = Db.Single<AcCusSalesOrderMSimple_GST_SGP>(x => x.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID);
            returnData.DocumentDetails =
                    Db.Select<AcCusSalesOrderDSimple_GST_SGP>(o => o.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID)
                     .OrderBy(p => p.ItemNo)
                     .ToList();
            return new ReCreateCustomerSalesOrderSimple_GST_SGP_Response { CustomerSalesOrder = returnData };
        }

        /// <summary>
        /// Checks the header department when it is non-blank, then each line's non-blank
        /// department, against AcAccountDepartment, adding one failure per missing value. It reads
        /// the request object itself rather than the converted rows. Line failures carry the header
        /// department as the attempted value and name the ItemNo in the message.
        /// </summary>
        private void CheckDepartmentIDIsExist(CustomerSalesOrderSimple_GST_SGP salesOrderSimple, ref CustomerSalesOrderSimple_GST_SGP_Validator validator)
        {
            AcCusSalesOrderMSimple_GST_SGP docHeader = salesOrderSimple.DocumentHeader;
            List<AcCusSalesOrderDSimple_GST_SGP> reqDetails = salesOrderSimple.DocumentDetails;
            String deparmentID = docHeader.AcAccountDepartmentID;
            if (!String.IsNullOrWhiteSpace(deparmentID))
            {
                // A null result means no department row has that ID.
                Object exist00Salesman = DatabaseIsExist_AcAccountDepartmentID(deparmentID);
                if (exist00Salesman == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        String propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        String message = String.Format("AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0}", docHeader.AcAccountDepartmentID);
                        ValidationFailure err = new ValidationFailure(propertyName, message, docHeader.AcAccountDepartmentID);
                        err.ErrorCode = "RecordNotExists";
                        context.AddFailure(err);
                    });
                }
            }

            // Every row with a non-blank department is looked up.
            foreach (AcCusSalesOrderDSimple_GST_SGP detailRow in reqDetails)
            {
                // These locals are fresh on every iteration, so each rule's lambda reports its own
                // line's values when Validate runs later.
                int intItemNo = detailRow.ItemNo;
                String AcAccountDepartmentID = detailRow.AcAccountDepartmentID;
                if (String.IsNullOrWhiteSpace(AcAccountDepartmentID))
                {
                    continue;
                }
                // Each line queries separately. A missing department repeated on three lines
                // produces three failures.
                Object exist0Salesman = DatabaseIsExist_AcAccountDepartmentID(AcAccountDepartmentID);
                if (exist0Salesman == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        String propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        String message = String.Format("Detail's AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0} ItemNo: {1}", AcAccountDepartmentID, intItemNo.ToString());
                        ValidationFailure err = new ValidationFailure(propertyName, message, docHeader.AcAccountDepartmentID);
                        err.ErrorCode = "RecordNotExists";
                        context.AddFailure(err);
                    });
                }
            }
        }

        /// <summary>
        /// Mirrors the department check against AcAccountJob: the header value first, then every
        /// non-blank line value, one failure per missing ID.
        /// </summary>
        private void CheckJobIDIsExist(CustomerSalesOrderSimple_GST_SGP salesOrderSimple, ref CustomerSalesOrderSimple_GST_SGP_Validator validator)
        {
            AcCusSalesOrderMSimple_GST_SGP docHeader = salesOrderSimple.DocumentHeader;
            List<AcCusSalesOrderDSimple_GST_SGP> reqDetails = salesOrderSimple.DocumentDetails;
            String jobID = docHeader.AcAccountJobID;
            if (!String.IsNullOrWhiteSpace(jobID))
            {
                // A null result means no job row has that ID.
                Object exist00Salesman = DatabaseIsExist_AcAccountJobID(jobID);
                if (exist00Salesman == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        String propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        String message = String.Format("AcAccountJobID not exists. AcAccountJobID ID: {0}", docHeader.AcAccountJobID);
                        ValidationFailure err = new ValidationFailure(propertyName, message, docHeader.AcAccountJobID);
                        err.ErrorCode = "RecordNotExists";
                        context.AddFailure(err);
                    });
                }
            }

            // Every row with a non-blank job is looked up.
            foreach (AcCusSalesOrderDSimple_GST_SGP detailRow in reqDetails)
            {
                // Per-iteration locals keep each failure message tied to its own line.
                int intItemNo = detailRow.ItemNo;
                String AcAccountJobID = detailRow.AcAccountJobID;
                if (String.IsNullOrWhiteSpace(AcAccountJobID))
                {
                    continue;
                }
                Object exist0Salesman = DatabaseIsExist_AcAccountJobID(AcAccountJobID);
                if (exist0Salesman == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        String propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        String message = String.Format("Detail's AcAccountJobID not exists. AcAccountJobID ID: {0} ItemNo: {1}", AcAccountJobID, intItemNo.ToString());
                        ValidationFailure err = new ValidationFailure(propertyName, message, docHeader.AcAccountJobID);
                        err.ErrorCode = "RecordNotExists";
                        context.AddFailure(err);
                    });
                }
            }
        }

        /// <summary>
        /// Resolves the company from the header location, then checks each non-blank line
        /// AccountNoItem in that company's account chart. A blank value is skipped and takes its
        /// default later.
        /// </summary>
        private void CheckDetailAccountNoItemIsExist(CustomerSalesOrderSimple_GST_SGP salesOrderSimple, ref CustomerSalesOrderSimple_GST_SGP_Validator validator)
        {

            List<AcCusSalesOrderDSimple_GST_SGP> reqDetails = salesOrderSimple.DocumentDetails;
            IDbDataParameter param0AcCompanyID = Db.CreateParam(name: "AcLocationID", value: salesOrderSimple.DocumentHeader.AcLocationID, dbType: DbType.String);
            // The company is derived the same way as in the Post methods, so the chart check
            // matches the company used for the saved lines.
            String compid = Db.Scalar<String>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", param0AcCompanyID);

            // Once any row has an AccountNoItem, every row where it is non-blank is looked up.
            foreach (AcCusSalesOrderDSimple_GST_SGP detailRow in reqDetails)
            {
                int intItemNo = detailRow.ItemNo;
                String detailAccountNoItem = detailRow.AccountNoItem;
                if (String.IsNullOrWhiteSpace(detailAccountNoItem))
                {
                    continue;
                }
                String strCompanyID = compid;
                // An account number that exists only under another company does not pass.
                Object exist0Salesman = DatabaseIsExist_DetailAccountNoItem(detailAccountNoItem, strCompanyID);
                if (exist0Salesman == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        String propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        String message = String.Format("Detail's AccountNoItem not exists. AccountNoItem ID: {0} ItemNo: {1}", detailAccountNoItem, intItemNo.ToString());
                        // Here the attempted value is the line's own account, unlike the
                        // department and job checks.
                        ValidationFailure err = new ValidationFailure(propertyName, message, detailAccountNoItem);
                        err.ErrorCode = "RecordNotExists";
                        context.AddFailure(err);
                    });
                }
            }
        }

        /// <summary>
        /// Returns the boxed 1 when the department exists and null otherwise. Callers test only for
        /// null.
        /// </summary>
        private Object DatabaseIsExist_AcAccountDepartmentID(String deparmentID)
        {
            IDbCommand cmd00Department = Db.CreateCommand();
            cmd00Department.CommandText = @"SELECT 1 As Record FROM AcAccountDepartment WHERE AcAccountDepartmentID = @AcAccountDepartmentID";
            cmd00Department.CommandType = CommandType.Text;
            IDbDataParameter param00Department = Db.CreateParam(name: "AcAccountDepartmentID", value: deparmentID);
            cmd00Department.Parameters.Add(param00Department);
            Object exist00Department = cmd00Department.ExecuteScalar();
            return exist00Department;
        }
        /// <summary>
        /// Returns the boxed 1 when the job exists and null otherwise.
        /// </summary>
        private Object DatabaseIsExist_AcAccountJobID(String deparmentID)
        {
            IDbCommand cmd00Department = Db.CreateCommand();
            cmd00Department.CommandText = @"SELECT 1 As Record FROM AcAccountJob WHERE AcAccountJobID = @AcAccountJobID";
            cmd00Department.CommandType = CommandType.Text;
            IDbDataParameter param00Department = Db.CreateParam(name: "AcAccountJobID", value: deparmentID);
            cmd00Department.Parameters.Add(param00Department);
            Object exist00Department = cmd00Department.ExecuteScalar();
            return exist00Department;
        }
        /// <summary>
        /// Returns the boxed 1 only when the account number exists for the given company, otherwise
        /// null.
        /// </summary>
        private Object DatabaseIsExist_DetailAccountNoItem(String AccountNoItem, String AcCompanyID)
        {
            IDbCommand cmd00Chart = Db.CreateCommand();
            cmd00Chart.CommandText = @"SELECT 1 As Record FROM AcAccountChart WHERE AccountNo = @AccountNo AND AcCompanyID = @AcCompanyID";
            cmd00Chart.CommandType = CommandType.Text;
            IDbDataParameter param00Chart = Db.CreateParam(name: "AccountNo", value: AccountNoItem);
            IDbDataParameter param01Chart = Db.CreateParam(name: "AcCompanyID", value: AcCompanyID);
            cmd00Chart.Parameters.Add(param00Chart);
            cmd00Chart.Parameters.Add(param01Chart);
            Object exist00Department = cmd00Chart.ExecuteScalar();
            return exist00Department;
        }
    }
}
