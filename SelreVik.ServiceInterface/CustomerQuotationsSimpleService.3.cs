/*
 * Handles three authenticated customer quotation requests: create, cancel and recreate. Create and
 * recreate share one path. A format validator checks the request. SQL lookups then check each
 * referenced record: quotation number, location, customer, an optional salesman, and each line's
 * stock and UOM. Failed lookups are queued as custom validation rules and thrown together. Header
 * and detail entities are built from company and customer defaults, saved in a transaction and
 * passed to a posting stored procedure, and the saved rows are read back. Cancel refuses matched
 * quotations, then voids and restamps the editor; recreate deletes the stored quotation before
 * saving the rebuilt one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using FluentValidation = ServiceStack.FluentValidation;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every operation needs an authenticated session, and each one also demands its own permission
    /// string through the attribute on the method.
    /// </summary>
    [Authenticate]
    public class CustomerQuotationsSimpleService : Service
    {
        private const int PageCount = 20;

        /// <summary>
        /// Creates and posts a new quotation in a fixed order: format check, existence checks,
        /// default lookups, building the rows, one transaction for the save, then posting. A
        /// failing stage throws a validation exception, so no later stage runs.
        /// </summary>
        [RequiredPermission("CustomerQuotation-Transaction.ADD")]
        public object Post(CreateCustomerQuotationSimple request)
        {

            // The request's header and lines are mapped by property name onto the simple shapes.
            // All later lookups, totals and row building read these copies, not the request
            // objects.
            var docHeader = request.CustomerQuotation.DocumentHeader.ConvertTo<AcCusQuotationMSimple>();
            var docDetails = request.CustomerQuotation.DocumentDetails.ConvertTo<List<AcCusQuotationDSimple>>();


            // docSales and detailList are the full entities that get saved. They are filled field
            // by field below from the simple copies plus looked-up defaults, and nothing is
            // written until the whole list is built.
            var docSales = new AcCusQuotationM();
            var detailList = new List<AcCusQuotationD>();

            //Document Header validation
            var accInvValidator = new CustomerQuotationSimple_Add_Validator();
            var result = new FluentValidation.Results.ValidationResult();

            // The format validator runs before any database query, so a malformed request is
            // rejected without touching the tables.
            result = accInvValidator.Validate(request.CustomerQuotation);
            if (!result.IsValid)
                throw result.ToException();

            // Each failed lookup below appends a Custom rule to this instance that adds one
            // failure whenever validation runs. A single Validate call after all lookups then
            // reports every missing record at once instead of stopping at the first.
            var caseValidator1 = new CustomerQuotationSimpleValidator();

            //Validate Document does not exists in the system.  
            IDbCommand cmdCheckMasterExists = Db.CreateCommand();
            // The quotation number must be new. ExecuteScalar returns the selected 1 when a row
            // matches and null when none does, so a non-null result means a duplicate.
            cmdCheckMasterExists.CommandText = "SELECT 1 As Record FROM AcCusQuotationM WHERE AcCusQuotationMID = @AcCusQuotationMID";
            cmdCheckMasterExists.CommandType = CommandType.Text;
            IDbDataParameter pAcCusQuotationMID = Db.CreateParam("AcCusQuotationMID", (string)docHeader.AcCusQuotationMID, typeof(string));
            cmdCheckMasterExists.Parameters.Add(pAcCusQuotationMID);
            if (cmdCheckMasterExists.ExecuteScalar() != null)
            {
                // The lambda captures docHeader, so its message and attempted value are read when
                // Validate runs, not when the rule is registered.
                caseValidator1.RuleFor(r => r).Custom((r, context) =>
                {
                    // The failure is reported under the name IsExists, built onto whatever
                    // property chain the validation context carries. Clients can group existence
                    // failures by that name.
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMsg = string.Format("Record already exists. Quotation Number: {0}", docHeader.AcCusQuotationMID);
                    // The quotation number goes in as the attempted value. ErrorCode RecordExists
                    // lets a client tell a duplicate apart from the RecordNotExists failures
                    // raised by the lookups below.
                    var failure = new FluentValidation.Results.ValidationFailure(propertyName, errorMsg, docHeader.AcCusQuotationMID)
                    {
                        ErrorCode = "RecordExists"
                    };
                    context.AddFailure(failure);
                });
            }


            //Validate Location 
            IDbCommand cmdCheckMasterExistsLocation = Db.CreateCommand();
            // The location must exist because the company ID is read from it later. A null scalar
            // means no such location row.
            cmdCheckMasterExistsLocation.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmdCheckMasterExistsLocation.CommandType = CommandType.Text;
            IDbDataParameter pAcLocationID = Db.CreateParam("AcLocationID", (string)docHeader.AcLocationID, typeof(string));
            cmdCheckMasterExistsLocation.Parameters.Add(pAcLocationID);
            if (cmdCheckMasterExistsLocation.ExecuteScalar() == null)
            {
                caseValidator1.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMsg = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    // As in every lookup failure here, the attempted value is the quotation number
                    // rather than the missing ID; the missing ID appears only in the message text.
                    var failure = new FluentValidation.Results.ValidationFailure(propertyName, errorMsg, docHeader.AcCusQuotationMID)
                    {
                        ErrorCode = "RecordNotExists"
                    };
                    context.AddFailure(failure);
                });
            }

            //Validate Customer
            IDbCommand cmdCheckMasterExistsCustomer = Db.CreateCommand();
            // The customer must exist. Its row later supplies currency, term and the fallback
            // salesman, and this check is what gives customerList a row to index.
            cmdCheckMasterExistsCustomer.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            cmdCheckMasterExistsCustomer.CommandType = CommandType.Text;
            IDbDataParameter pAcCustomerID = Db.CreateParam("AcCustomerID", (string)docHeader.AcCustomerID, typeof(string));
            cmdCheckMasterExistsCustomer.Parameters.Add(pAcCustomerID);
            if (cmdCheckMasterExistsCustomer.ExecuteScalar() == null)
            {
                caseValidator1.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMsg = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    var failure = new FluentValidation.Results.ValidationFailure(propertyName, errorMsg, docHeader.AcCusQuotationMID)
                    {
                        ErrorCode = "RecordNotExists"
                    };
                    context.AddFailure(failure);
                });
            }

            //Validate Salesman
            bool isSalesmanExists = false;

            // The salesman is optional. Only null skips the lookup and later falls back to the
            // customer's salesman. An empty string counts as supplied and is looked up like any
            // other ID.
            if (docHeader.AcSalesmanID == null)
            {
                isSalesmanExists = false;
            }
            else
            {
                // The flag records only that an ID was supplied, not that it was found. A supplied
                // but unknown salesman still fails the Validate call below before the flag is
                // read.
                isSalesmanExists = true;

                IDbCommand cmdCheckMasterExistsSalesmanID = Db.CreateCommand();
                cmdCheckMasterExistsSalesmanID.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                cmdCheckMasterExistsSalesmanID.CommandType = CommandType.Text;
                IDbDataParameter pSalesmanID = Db.CreateParam("AcSalesmanID", (string)docHeader.AcSalesmanID, typeof(string));
                cmdCheckMasterExistsSalesmanID.Parameters.Add(pSalesmanID);
                if (cmdCheckMasterExistsSalesmanID.ExecuteScalar() == null)
                {
                    caseValidator1.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMsg = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        var failure = new FluentValidation.Results.ValidationFailure(propertyName, errorMsg, docHeader.AcCusQuotationMID)
                        {
                            ErrorCode = "RecordNotExists"
                        };
                        context.AddFailure(failure);
                    });
                }
            }

            // All header-level failures queued above are raised here together. Nothing has been
            // written yet, so a throw here leaves the database untouched.
            result = caseValidator1.Validate(request.CustomerQuotation);
            if (!result.IsValid)
                throw result.ToException();




            //AccountNo
            IDbDataParameter pAcLocationID1 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);
            // The company comes from the location, not from the request. It selects the company
            // settings row and scopes the stock lookup for every line.
            var companyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { pAcLocationID1 });

            // This fixed text is written as both creator and editor on the header and on every
            // detail row.
            var loginID = "WEB API";

            List<AcCompanySystemSetting> sysSettingList = null;
            IDbDataParameter pAcCompanyID = Db.CreateParam("AcCompanyID", companyID, dbType: DbType.String);
            // Company settings supply the default ledger accounts, department and job. Only the
            // first row is used, and the [0] indexing below needs at least one settings row for
            // the company.
            sysSettingList = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { pAcCompanyID });

            //Query Customer Default
            List<AcCustomer> customerList = null;
            IDbDataParameter pAcCusomterID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, dbType: DbType.String);
            // Only the named columns are selected, so other properties on these AcCustomer objects
            // keep their defaults. Only currency, term and salesman are read from them.
            customerList = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new[] { pAcCusomterID });

            //Populate AcCusQuotationM
            docSales.AcAccountDepartmentID = sysSettingList[0].AcAccountDepartmentID;
            // Header accounts come straight from company settings. The discount account takes the
            // sales discount setting, the tax account the sales tax setting, and the trade account
            // the trade debtor control setting.
            docSales.AcAccountJobID = sysSettingList[0].AcAccountJobID;
            docSales.AcCompanyID = companyID;
            docSales.AccountNoDiscount = sysSettingList[0].AccountNoSalesDiscount;
            docSales.AccountNoTax = sysSettingList[0].AccountNoSalesTax;
            docSales.AccountNoTrade = sysSettingList[0].AccountNoTradeDebtorControl;
            docSales.AcCountryID = "";
            // Currency and term follow the customer's stored defaults; the request has no field
            // that changes them.
            docSales.AcCurrencyID = customerList[0].AcCurrencyID;
            docSales.AcCusQuotationMID = docHeader.AcCusQuotationMID;
            docSales.AcCustomerID = docHeader.AcCustomerID;
            docSales.AcLocationID = docHeader.AcLocationID;
            // Example: a supplied salesman that passed the lookup is kept as given. A null
            // salesman in the request takes whatever salesman the customer row holds, which may
            // itself be null.
            if (isSalesmanExists)
            {
                docSales.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                docSales.AcSalesmanID = customerList[0].AcSalesmanID;
            }
            docSales.AcTermID = customerList[0].AcTermID;
            docSales.CreateBy = loginID;
            docSales.CreateDate = DateTime.Now;
            // A rate of 1 is why every local amount below is a plain copy of its document amount.
            docSales.CurrencyRate = 1;
            // Header totals are sums over the request lines. Two lines with gross 100 and 50,
            // discounts 10 and 0, and total prices 90 and 50 give gross 150, discount 10 and total
            // price 140. An empty detail list gives 0 for all three.
            docSales.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            docSales.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            docSales.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            // Net equals the summed line total price because the header discount is fixed at 0
            // below. The final amount then adds the request's cent balance, so 140 with a cent
            // balance of 0.02 becomes 140.02.
            docSales.DocumentNetAmount = docSales.DocumentItemTotalPrice;
            docSales.DocumentCentBalance = docHeader.DocumentCentBalance;
            docSales.DocumentFinalAmount = docSales.DocumentNetAmount + docSales.DocumentCentBalance;
            // .Date drops the time of day, so a document date at 14:35 is stored as midnight of
            // the same day; the delivery date is cut the same way.
            docSales.DocumentDate = docHeader.DocumentDate.Date;
            docSales.DeliveryDate = docHeader.DeliveryDate.Date;
            docSales.DocumentDiscountAmount = 0;
            docSales.DocumentDiscountType = "";
            // GST is switched off for these quotations. Each with-GST and without-GST pair carries
            // the same value, and every GST amount is 0.
            docSales.DocumentItemDiscountAmountWithGST = docSales.DocumentItemDiscountTotal;
            docSales.DocumentItemDiscountAmountWithoutGST = docSales.DocumentItemDiscountTotal;
            docSales.DocumentItemGrossTotalWithGST = docSales.DocumentItemGrossTotal;
            docSales.DocumentItemGrossTotalWithoutGST = docSales.DocumentItemGrossTotal;
            docSales.DocumentItemGSTAmount = 0;
            docSales.DocumentItemLocalGSTAmount = 0;
            docSales.DocumentItemTotalPriceWithGST = docSales.DocumentItemTotalPrice;
            docSales.DocumentItemTotalPriceWithoutGST = docSales.DocumentItemTotalPrice;
            // Local amounts mirror document amounts because the currency rate is 1.
            docSales.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            docSales.DocumentLocalDiscountAmount = 0;
            docSales.DocumentLocalFinalAmount = docSales.DocumentFinalAmount;
            docSales.DocumentLocalItemDiscountTotalWithGST = docSales.DocumentItemDiscountTotal;
            docSales.DocumentLocalItemDiscountTotalWithoutGST = docSales.DocumentItemDiscountTotal;
            docSales.DocumentLocalItemGrossTotal = docSales.DocumentItemGrossTotal;
            docSales.DocumentLocalItemGrossTotalWithGST = docSales.DocumentItemGrossTotal;
            docSales.DocumentLocalItemGrossTotalWithoutGST = docSales.DocumentItemGrossTotal;
            docSales.DocumentLocalItemTotalPrice = docSales.DocumentItemTotalPrice;
            // Local net amount is copied from the request header, while DocumentNetAmount was
            // recomputed from the lines, so the two can differ if the request's figure does not
            // match its lines.
            docSales.DocumentLocalNetAmount = docHeader.DocumentNetAmount;

            docSales.DocumentNote = "";
            docSales.DocumentRemark = docHeader.DocumentRemark;
            docSales.DocumentValidityTerm = docHeader.DocumentValidityTerm;
            docSales.DocumentDeliveryTerm = docHeader.DocumentDeliveryTerm;
            docSales.DocumentYourReference = docHeader.DocumentYourReference;
            docSales.DocumentCC = docHeader.DocumentCC;
            docSales.DocumentPaymentTerm = docHeader.DocumentPaymentTerm;
            docSales.EditBy = loginID;
            docSales.EditDate = DateTime.Now;
            docSales.ExportDeclarationNumber = "";
            docSales.ExtraRemark1 = docHeader.ExtraRemark1;  
            docSales.ExtraRemark2 = docHeader.ExtraRemark2;  
            docSales.ExtraRemark3 = docHeader.ExtraRemark3;  
            docSales.ExtraRemark4 = docHeader.ExtraRemark4;  
            // The flags are single-letter Y/N strings. The quotation starts uncancelled, with GST,
            // SLT and SVT off and cent rounding on.
            docSales.IsCancel = "N";
            docSales.IsEnableGST = "N";
            docSales.IsEnableSLT = "N";
            docSales.IsEnableSVT = "N";
            docSales.IsRoundCent = "Y";
            docSales.RefDocumentNo = docHeader.RefDocumentNo;          
            docSales.ShipToAddress1 = docHeader.ShipToAddress1;   
            docSales.ShipToAddress2 = docHeader.ShipToAddress2;   
            docSales.ShipToAddress3 = docHeader.ShipToAddress3;   
            docSales.ShipToAddress4 = docHeader.ShipToAddress4;   
            docSales.ShipToAttention = docHeader.ShipToAttention;  
            docSales.ShipToContact1 = docHeader.ShipToContact1;   
            docSales.ShipToContact2 = docHeader.ShipToContact2;   
            docSales.ShipToFax = docHeader.ShipToFax;        
            docSales.ShipToPhone1 = docHeader.ShipToPhone1;    
            docSales.ShipToPhone2 = docHeader.ShipToPhone2;    
            docSales.ShipToRemark = docHeader.ShipToRemark;   
            docSales.ShipToShipVia = docHeader.ShipToShipVia;  
            docSales.SSTExemptionCertNumber = "";
            docSales.Stamp = 0;

            // A second validator instance holds the per-line stock failures and the save and post
            // failures, kept apart from the header checks already raised.
            var caseValidator = new CustomerQuotationSimpleValidator();





            //Populate AcCusQuotationD
            foreach (var detRow in docDetails)
            {
                // Each line starts with a fresh list, so one line's stock row can never be reused
                // by the next line.
                List<Acvw_AcStockCompany> stockCompanyList = new List<Acvw_AcStockCompany>();

                // A line whose stock ID and UOM ID are both empty skips the lookup and gets a new
                // empty stock row. Its null account fields send the line to the company accounts,
                // and its barcode is left empty. If only one of the two IDs is empty, the lookup
                // still runs.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    var stockCompany = new Acvw_AcStockCompany();
                    stockCompanyList.Add(stockCompany);
                }
                else
                {
                    IDbDataParameter pAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                    IDbDataParameter pAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);

                    // The stock and UOM pair must exist for the location's company. The company
                    // parameter object built for the settings query is reused in this query on
                    // every iteration.
                    stockCompanyList = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { pAcCompanyID, pAcStockID, pAcStockUOMID });
                }

                // No matching row queues a failure naming both IDs, reported under IsExists with
                // code RecordNotExists.
                if (stockCompanyList.Count == 0)
                {
                    caseValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMsg = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new FluentValidation.Results.ValidationFailure(propertyName, errorMsg, docHeader.AcCusQuotationMID)
                        {
                            ErrorCode = "RecordNotExists"
                        };
                        context.AddFailure(failure);
                    });
                }

                // Validation runs once per line, so the first line with unknown stock throws
                // before its row is built. Each line either adds a rule and throws here, or adds
                // none, so a later line never trips over an earlier line's rule.
                result = caseValidator.Validate(request.CustomerQuotation);
                if (!result.IsValid)
                    throw result.ToException();

                var det = new AcCusQuotationD();
                // Each detail row gets a new GUID string as its own key; the quotation number
                // links it to the header.
                det.AcCusQuotationDID = Guid.NewGuid().ToString();
                det.AcCusQuotationMID = docHeader.AcCusQuotationMID;
                det.ItemNo = detRow.ItemNo;
                // Display order copies the item number, which is also the sort key when the saved
                // lines are read back for the response.
                det.ItemDisplaySeq = detRow.ItemNo;
                det.AcCompanyID = companyID;
                det.AcStockID = detRow.AcStockID;
                det.AcStockUOMID = detRow.AcStockUOMID;
                det.ItemUnitPrice = detRow.ItemUnitPrice;
                det.ItemQuantity = detRow.ItemQuantity;
                det.ItemGrossTotal = detRow.ItemGrossTotal;
                det.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                det.ItemDiscountAmount = detRow.ItemDiscountAmount;
                det.ItemTotalPrice = detRow.ItemTotalPrice;
                det.ItemCurrencyRate = 1;
                det.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                det.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                det.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                det.ItemRemark1 = detRow.ItemRemark1;
                det.ItemRemark2 = "";

                det.CreateBy = loginID;
                det.CreateDate = DateTime.Now;
                det.EditBy = loginID;
                det.EditDate = DateTime.Now;
                det.Stamp = 0;


                det.AcTaxID = "";
                // Lines carry no tax code and 0 GST percent, so every with-GST and without-GST
                // figure below equals the plain request value.
                det.ItemIsGSTInclusive = "Y";
                det.ItemIsCapitalGoods = "N";
                det.ItemGSTPercent = 0;

                det.ItemUnitPriceInput = detRow.ItemUnitPrice;
                det.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                det.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                det.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                det.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                det.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                det.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                det.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                det.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                det.ItemGSTAmount = 0;
                det.ItemLocalGSTAmount = 0;
                det.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                det.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                det.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                det.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                det.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                det.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                //AccountNo
                if (detRow.ItemQuantity < 0)
                {
                    // A negative quantity is booked to a sales return account, and the stock's own
                    // account wins when it is non-empty. Example: quantity -2 with an empty stock
                    // return account uses the company's sales return account.
                    if (!string.IsNullOrEmpty(stockCompanyList[0].AccountNoSalesReturn))
                    {
                        det.AccountNoItem = stockCompanyList[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        det.AccountNoItem = sysSettingList[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    // A quantity of zero or more uses the sales account, again preferring the
                    // stock's own account and falling back to the company setting when it is null
                    // or empty.
                    if (!string.IsNullOrEmpty(stockCompanyList[0].AccountNoSales))
                    {
                        det.AccountNoItem = stockCompanyList[0].AccountNoSales;
                    }
                    else
                    {
                        det.AccountNoItem = sysSettingList[0].AccountNoSales;
                    }
                }

                //Gst Account
                det.AccountNoGST = sysSettingList[0].AccountNoGSTOutputControl;
                // The GST account, department and job always come from company settings, even
                // though GST is off for the line.
                det.AcAccountDepartmentID = sysSettingList[0].AcAccountDepartmentID;
                det.AcAccountJobID = sysSettingList[0].AcAccountJobID;
                det.AcTariffID = "";
                // The barcode comes from the matched stock row; a line without stock gets the
                // empty row's barcode.
                det.StockBarcode = stockCompanyList[0].StockBarcode;
                det.ItemRemark3 = "";

                // Rows are only collected here; nothing is written until every line has passed its
                // stock check.
                detailList.Add(det);
            }

            //Save Document header.            
            Db.SetCommandTimeout(600);


            // The header and all lines are saved in one transaction, so a failure part-way leaves
            // none of them. The 600-second command timeout set just before applies to these saves.
            var transaction = Db.OpenTransaction();
            try
            {
                // Save writes the header before the lines. The duplicate-number check earlier
                // means no header with this number existed when validation ran.
                Db.Save(docSales);
                foreach (var item in detailList)
                {
                    Db.Save(item);
                }

                // Commit happens before posting, so the saved quotation stays even if posting
                // later fails.
                transaction.Commit();
            }
            catch (Exception ex)
            {
                // The rollback comes first, then the report. The Custom rule added next always
                // adds a failure, so the Validate that follows always throws and posting is never
                // reached.
                transaction.Rollback();

                caseValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    // The database error text is appended after a blank line: the message reads
                    // "Document failed to save. Document Number: " plus the number, then two line
                    // breaks, then the exception message.
                    string errorMsg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusQuotationMID, Environment.NewLine, ex.Message);
                    var failure = new FluentValidation.Results.ValidationFailure(propertyName, errorMsg, docHeader.AcCusQuotationMID)
                    {
                        ErrorCode = "DocumentSaving"
                    };
                    context.AddFailure(failure);
                });

                result = caseValidator.Validate(request.CustomerQuotation);
                if (!result.IsValid)
                    throw result.ToException();
            }


            //Post Document
            var strPostingSteps = "";
            try
            {
                // strPostingSteps names the step in progress so the failure message can say where
                // posting stopped. With this single step it reads Posting Document whenever the
                // catch runs.
                strPostingSteps = "Posting Document";

                IDbCommand cmdCusOut = Db.CreateCommand();
                // The posting procedure gets only the quotation number. It runs after the commit
                // and outside any transaction opened by this method.
                cmdCusOut.CommandText = "EXEC dbo.pfPostCusQuotation @DocumentNumber";
                cmdCusOut.CommandType = CommandType.Text;
                cmdCusOut.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusQuotationMID));
                cmdCusOut.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // A posting failure is reported under DocumentPosting with the step name in
                // brackets. The rows saved above are not removed.
                caseValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string errorMsg = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusQuotationMID, Environment.NewLine, ex.Message);
                    var failure = new FluentValidation.Results.ValidationFailure(propertyName, errorMsg, docHeader.AcCusQuotationMID)
                    {
                        ErrorCode = "DocumentPosting"
                    };
                    context.AddFailure(failure);
                });

                result = caseValidator.Validate(request.CustomerQuotation);
                if (!result.IsValid)
                    throw result.ToException();
            }

            var response = new CustomerQuotationSimple();
            // The response is re-read from the database rather than echoed from the request, so it
            // shows what saving and posting left behind. Select() with no filter loads every
            // detail row, and the Where and OrderBy then run in memory.
            response.DocumentHeader = Db.Single<AcCusQuotationMSimple>(x => x.AcCusQuotationMID == docHeader.AcCusQuotationMID);
            response.DocumentDetails = Db.Select<AcCusQuotationDSimple>()
                .Where(o => o.AcCusQuotationMID == docHeader.AcCusQuotationMID).OrderBy(p => p.ItemNo).ToList();

            //Return Quotation
            return new CreateCustomerQuotationSimpleResponse
            {
                CustomerQuotation = response,
            };

        }


        /// <summary>
        /// Cancels a quotation that exists and has no matched quantity. Both checks are queued
        /// first and raised together once the document is loaded. A void procedure then runs and
        /// the editor stamp is updated. The response carries the document as it was loaded before
        /// the cancel.
        /// </summary>
        [RequiredPermission("CustomerQuotation-Transaction.UPDATE")]
        public object Post(CancelCustomerQuotationSimple request)
        {
            //Get Values
            var strAcCusQuotationMID = request.AcCusQuotationMID;

            //Login Info
            var loginID = "WEB API";

            //Validator
            var result = new FluentValidation.Results.ValidationResult();
            // This validator collects the existence and matching failures, and later any failure
            // from the cancel step itself.
            var caseValidator = new CustomerQuotationSimpleValidator();

            //Validate Record Exists
            IDbCommand cmdCheckMasterExists = Db.CreateCommand();
            // A null scalar means the quotation number is unknown, which queues RecordNotExists.
            cmdCheckMasterExists.CommandText = "SELECT 1 As Record FROM AcCusQuotationM WHERE AcCusQuotationMID = @AcCusQuotationMID";
            cmdCheckMasterExists.CommandType = CommandType.Text;
            IDbDataParameter pAcCusQuotationMID = Db.CreateParam("AcCusQuotationMID", strAcCusQuotationMID, typeof(string));
            cmdCheckMasterExists.Parameters.Add(pAcCusQuotationMID);
            if (cmdCheckMasterExists.ExecuteScalar() == null)
            {
                //Validate Record
                caseValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMsg = string.Format("Record not exists. Quotation Number: {0}", strAcCusQuotationMID);
                    var failure = new FluentValidation.Results.ValidationFailure(propertyName, errorMsg, strAcCusQuotationMID)
                    {
                        ErrorCode = "RecordNotExists"
                    };
                    context.AddFailure(failure);
                });
            }

            //Validate Record Matched
            IDbCommand cmdCheckMasterMatched = Db.CreateCommand();
            // Any match header row of type Quotation with TotalMatchQuantity above 0 blocks the
            // cancel. A row whose matched quantity is 0 does not.
            cmdCheckMasterMatched.CommandText = "SELECT 1 As Record FROM AcCusQuotationMatchH WHERE DocumentNo = @AcCusQuotationMID AND DocumentType = 'Quotation' AND TotalMatchQuantity > 0";
            cmdCheckMasterMatched.CommandType = CommandType.Text;
            IDbDataParameter pDocAcCusQuotationMID = Db.CreateParam("AcCusQuotationMID", strAcCusQuotationMID, typeof(string));
            cmdCheckMasterMatched.Parameters.Add(pDocAcCusQuotationMID);
            if (cmdCheckMasterMatched.ExecuteScalar() != null)
            {
                caseValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    string errorMsg = string.Format("Not allowed to cancel since record already been matched. Quotation Number: {0}", strAcCusQuotationMID);
                    var failure = new FluentValidation.Results.ValidationFailure(propertyName, errorMsg, strAcCusQuotationMID)
                    {
                        ErrorCode = "RecordMatched"
                    };
                    context.AddFailure(failure);
                });
            }

            // The document is loaded before validating so the validator has an object to run
            // against. Single returns null when the header row is missing, and the lines are
            // filtered in SQL and then sorted by item number.
            var docCustomerQuotation = new CustomerQuotationSimple();

            docCustomerQuotation.DocumentHeader = Db.Single<AcCusQuotationMSimple>(x => x.AcCusQuotationMID == strAcCusQuotationMID);
            docCustomerQuotation.DocumentDetails = Db.Select<AcCusQuotationDSimple>(x => x.AcCusQuotationMID == strAcCusQuotationMID)
                                            .OrderBy(p => p.ItemNo).ToList();

            // Both queued checks are raised here, before anything is changed in the database.
            result = caseValidator.Validate(docCustomerQuotation);
            if (!result.IsValid)
                throw result.ToException();

            //Cancel Document
            try
            {
                //SP execution

                IDbCommand cmd2 = Db.CreateCommand();
                // The void procedure is called by name with named parameters: the document number,
                // the fixed type Quotation, and the fixed user text.
                cmd2.CommandText = "pfAcDocumentMatchHVoidDocument";
                cmd2.CommandType = CommandType.StoredProcedure;
                IDbDataParameter pDocNoMatched = Db.CreateParam("DocumentNo", strAcCusQuotationMID);
                IDbDataParameter pDocTypeMatched = Db.CreateParam("DocumentType", "Quotation");
                IDbDataParameter pUserIdMatched = Db.CreateParam("AcUserID", loginID);

                cmd2.Parameters.Add(pDocNoMatched);
                cmd2.Parameters.Add(pDocTypeMatched);
                cmd2.Parameters.Add(pUserIdMatched);
                cmd2.ExecNonQuery();

                //Update editor on AcCusQuotationM and AcCusQuotationD

                var updateUserIDSql = new StringBuilder();
                // Two UPDATE statements share one command and its two parameters. EditDate uses
                // GETDATE, so it takes the database server's clock, not the web server's.
                updateUserIDSql.AppendLine("UPDATE AcCusQuotationM SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcCusQuotationMID = @AcCusQuotationMID");
                updateUserIDSql.AppendLine("UPDATE AcCusQuotationD SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcCusQuotationMID = @AcCusQuotationMID");

                IDbCommand cmd = Db.CreateCommand();
                cmd.CommandText = updateUserIDSql.ToString();
                cmd.CommandType = CommandType.Text;
                IDbDataParameter pAcCusQuotationME = Db.CreateParam("AcCusQuotationMID", strAcCusQuotationMID);
                IDbDataParameter pLoginID = Db.CreateParam("EditBy", loginID);

                cmd.Parameters.Add(pAcCusQuotationME);
                cmd.Parameters.Add(pLoginID);
                // This runs only after the void procedure returns. If the procedure throws, the
                // editor stamp is not updated.
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // This method opens no transaction, so a failing UPDATE leaves the void
                // procedure's effect in place. The failure is reported under DocumentPosting with
                // the database message appended.
                caseValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string errorMsg = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", strAcCusQuotationMID, Environment.NewLine, ex.Message);
                    var failure = new FluentValidation.Results.ValidationFailure(propertyName, errorMsg, strAcCusQuotationMID)
                    {
                        ErrorCode = "DocumentPosting"
                    };
                    context.AddFailure(failure);
                });

                result = caseValidator.Validate(docCustomerQuotation);
                if (!result.IsValid)
                    throw result.ToException();
            }

            //Return Request
            return new CancelCustomerQuotationSimpleResponse
            {
                CustomerQuotation = docCustomerQuotation
            };
        }


        /// <summary>
        /// Replaces a stored quotation with the request's content under the same number. Validation
        /// and row building follow the create path, but the quotation must already exist and be
        /// unmatched. The old quotation is deleted through a delete procedure and plain DELETEs,
        /// then the rebuilt rows are saved and posted, and the result comes back in the create
        /// response type.
        /// </summary>
        [RequiredPermission("CustomerQuotation-Transaction.UPDATE")]
        public object Post(ReCreateCustomerQuotationSimple request)
	    {

            // The quotation number in the request header selects which stored quotation is
            // replaced.
            var docHeader = request.CustomerQuotation.DocumentHeader.ConvertTo<AcCusQuotationMSimple>();
            var docDetails = request.CustomerQuotation.DocumentDetails.ConvertTo<List<AcCusQuotationDSimple>>();


            var docSales = new AcCusQuotationM();
            var detailList = new List<AcCusQuotationD>();

            //Document Header validation
            var accInvValidator = new CustomerQuotationSimple_Add_Validator();            
            var result = new FluentValidation.Results.ValidationResult();            
            // Format rules run before any lookup or delete, so a malformed request changes
            // nothing.
            result = accInvValidator.Validate(request.CustomerQuotation);
            if (!result.IsValid)
                throw result.ToException();

            var caseValidator1 = new CustomerQuotationSimpleValidator();


            //Check if the Document To Be Recreate Exist
            IDbCommand cmdCheckMasterExists = Db.CreateCommand();
            // Unlike create, the quotation must already exist; a null scalar here queues a
            // failure.
            cmdCheckMasterExists.CommandText = "SELECT 1 As Record FROM AcCusQuotationM WHERE AcCusQuotationMID = @AcCusQuotationMID";
            cmdCheckMasterExists.CommandType = CommandType.Text;
            IDbDataParameter pAcCusQuotationMID = Db.CreateParam("AcCusQuotationMID", (string)docHeader.AcCusQuotationMID, typeof(string));
            cmdCheckMasterExists.Parameters.Add(pAcCusQuotationMID);
            if (cmdCheckMasterExists.ExecuteScalar() == null)
            {
                caseValidator1.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMsg = string.Format("Record not exists. Quotation Number: {0}", docHeader.AcCusQuotationMID);
                    var failure = new FluentValidation.Results.ValidationFailure(propertyName, errorMsg, docHeader.AcCusQuotationMID)
                    {
                        ErrorCode = "RecordExists"
                    };
                    context.AddFailure(failure);
                });
            }

            //Validate Record Matched
            IDbCommand cmdCheckMasterMatched = Db.CreateCommand();
            // The query returns the document number of one match row with positive matched
            // quantity, or null. Any such row blocks recreation, just as it blocks cancelling.
            cmdCheckMasterMatched.CommandText = "SELECT TOP 1 DocumentNo FROM AcCusQuotationMatchH WHERE TotalMatchQuantity > 0 AND DocumentType = @DocumentType AND DocumentNo = @DocumentNo";
            cmdCheckMasterMatched.CommandType = CommandType.Text;
            IDbDataParameter pDocumentNo = Db.CreateParam("DocumentNo", docHeader.AcCusQuotationMID, typeof(string));
            IDbDataParameter pDocumentType = Db.CreateParam("DocumentType", "Quotation", typeof(string));
            cmdCheckMasterMatched.Parameters.Add(pDocumentNo);
            cmdCheckMasterMatched.Parameters.Add(pDocumentType);
            if (cmdCheckMasterMatched.ExecuteScalar() != null)
            {
                caseValidator1.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    string errorMsg = string.Format("Record being matched. Quotation Number: {0}", docHeader.AcCusQuotationMID);
                    var failure = new FluentValidation.Results.ValidationFailure(propertyName, errorMsg, docHeader.AcCusQuotationMID)
                    {
                        ErrorCode = "RecordMatched"
                    };
                    context.AddFailure(failure);
                });
            }

            //Validate Location 
            IDbCommand cmdCheckMasterExistsLocation = Db.CreateCommand();
            // The request's location may differ from the stored quotation's, so it is checked
            // again and later drives the company lookup.
            cmdCheckMasterExistsLocation.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmdCheckMasterExistsLocation.CommandType = CommandType.Text;
            IDbDataParameter pAcLocationID = Db.CreateParam("AcLocationID", (string)docHeader.AcLocationID, typeof(string));
            cmdCheckMasterExistsLocation.Parameters.Add(pAcLocationID);
            if (cmdCheckMasterExistsLocation.ExecuteScalar() == null)
            {
                caseValidator1.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMsg = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var failure = new FluentValidation.Results.ValidationFailure(propertyName, errorMsg, docHeader.AcCusQuotationMID)
                    {
                        ErrorCode = "RecordNotExists"
                    };
                    context.AddFailure(failure);
                });
            }

            //Validate Customer
            IDbCommand cmdCheckMasterExistsCustomer = Db.CreateCommand();
            cmdCheckMasterExistsCustomer.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            cmdCheckMasterExistsCustomer.CommandType = CommandType.Text;
            IDbDataParameter pAcCustomerID = Db.CreateParam("AcCustomerID", (string)docHeader.AcCustomerID, typeof(string));
            cmdCheckMasterExistsCustomer.Parameters.Add(pAcCustomerID);
            if (cmdCheckMasterExistsCustomer.ExecuteScalar() == null)
            {
                caseValidator1.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMsg = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    var failure = new FluentValidation.Results.ValidationFailure(propertyName, errorMsg, docHeader.AcCusQuotationMID)
                    {
                        ErrorCode = "RecordNotExists"
                    };
                    context.AddFailure(failure);
                });
            }

            //Validate Salesman
            bool isSalesmanExists = false;

             // Salesman handling matches create: null falls back to the customer's salesman, and
             // any other value must exist.
             if (docHeader.AcSalesmanID == null)
            {
                isSalesmanExists = false;
            }
            else
            {
                isSalesmanExists = true;

                IDbCommand cmdCheckMasterExistsSalesmanID = Db.CreateCommand();
                cmdCheckMasterExistsSalesmanID.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                cmdCheckMasterExistsSalesmanID.CommandType = CommandType.Text;
                IDbDataParameter pSalesmanID = Db.CreateParam("AcSalesmanID", (string)docHeader.AcSalesmanID, typeof(string));
                cmdCheckMasterExistsSalesmanID.Parameters.Add(pSalesmanID);
                if (cmdCheckMasterExistsSalesmanID.ExecuteScalar() == null)
                {
                    caseValidator1.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMsg = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        var failure = new FluentValidation.Results.ValidationFailure(propertyName, errorMsg, docHeader.AcCusQuotationMID)
                        {
                            ErrorCode = "RecordNotExists"
                        };
                        context.AddFailure(failure);
                    });

                }
             }

             // Header failures are raised before any delete, so a rejected request leaves the
             // stored quotation untouched.
             result = caseValidator1.Validate(request.CustomerQuotation);
             if (!result.IsValid)
                 throw result.ToException();




             //AccountNo
             IDbDataParameter pAcLocationID1 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);
             // The company is resolved again from the request's location and used for settings,
             // stock lookups and every new row.
             var companyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { pAcLocationID1 });

             var loginID = "WEB API";

             List<AcCompanySystemSetting> sysSettingList = null;
             IDbDataParameter pAcCompanyID = Db.CreateParam("AcCompanyID", companyID, dbType: DbType.String);
             sysSettingList = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { pAcCompanyID });

             //Query Customer Default
             List<AcCustomer> customerList = null;
             IDbDataParameter pAcCusomterID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, dbType: DbType.String);
             customerList = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new[] { pAcCusomterID });

             //Populate AcCusQuotationM
             docSales.AcAccountDepartmentID = sysSettingList[0].AcAccountDepartmentID;
             docSales.AcAccountJobID = sysSettingList[0].AcAccountJobID;
             docSales.AcCompanyID = companyID;
             docSales.AccountNoDiscount = sysSettingList[0].AccountNoSalesDiscount;
             docSales.AccountNoTax = sysSettingList[0].AccountNoSalesTax;
             docSales.AccountNoTrade = sysSettingList[0].AccountNoTradeDebtorControl;
             docSales.AcCountryID = "";
             docSales.AcCurrencyID = customerList[0].AcCurrencyID;
             docSales.AcCusQuotationMID = docHeader.AcCusQuotationMID;
             docSales.AcCustomerID = docHeader.AcCustomerID;
             docSales.AcLocationID = docHeader.AcLocationID;
             if (isSalesmanExists)
             {
                 docSales.AcSalesmanID = docHeader.AcSalesmanID;
             }
             else
             {
                 docSales.AcSalesmanID = customerList[0].AcSalesmanID;
             }
             docSales.AcTermID = customerList[0].AcTermID;
             docSales.CreateBy = loginID;
             docSales.CreateDate = DateTime.Now;
             docSales.CurrencyRate = 1;
             docSales.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
             docSales.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
             docSales.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
             docSales.DocumentNetAmount = docSales.DocumentItemTotalPrice;
             docSales.DocumentCentBalance = docHeader.DocumentCentBalance;
             // The final amount is net plus the request's cent balance, computed as in create.
             docSales.DocumentFinalAmount = docSales.DocumentNetAmount + docSales.DocumentCentBalance;
             docSales.DocumentDate = docHeader.DocumentDate.Date;
             docSales.DeliveryDate = docHeader.DeliveryDate.Date;
             docSales.DocumentDiscountAmount = 0;
             docSales.DocumentDiscountType = "";
             docSales.DocumentItemDiscountAmountWithGST = docSales.DocumentItemDiscountTotal;
             docSales.DocumentItemDiscountAmountWithoutGST = docSales.DocumentItemDiscountTotal;
             docSales.DocumentItemGrossTotalWithGST = docSales.DocumentItemGrossTotal;
             docSales.DocumentItemGrossTotalWithoutGST = docSales.DocumentItemGrossTotal;
             docSales.DocumentItemGSTAmount = 0;
             docSales.DocumentItemLocalGSTAmount = 0;
             docSales.DocumentItemTotalPriceWithGST = docSales.DocumentItemTotalPrice;
             docSales.DocumentItemTotalPriceWithoutGST = docSales.DocumentItemTotalPrice;
             docSales.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
             docSales.DocumentLocalDiscountAmount = 0;
             // Local final amount is copied from the request header here, while create copies the
             // computed final amount.
             docSales.DocumentLocalFinalAmount = docHeader.DocumentFinalAmount;
             docSales.DocumentLocalItemDiscountTotalWithGST = docSales.DocumentItemDiscountTotal;
             docSales.DocumentLocalItemDiscountTotalWithoutGST = docSales.DocumentItemDiscountTotal;
             docSales.DocumentLocalItemGrossTotal = docSales.DocumentItemGrossTotal;
             docSales.DocumentLocalItemGrossTotalWithGST = docSales.DocumentItemGrossTotal;
             docSales.DocumentLocalItemGrossTotalWithoutGST = docSales.DocumentItemGrossTotal;
             docSales.DocumentLocalItemTotalPrice = docSales.DocumentItemTotalPrice;
             docSales.DocumentLocalNetAmount = docHeader.DocumentNetAmount;

             docSales.DocumentNote = "";
             docSales.DocumentRemark = docHeader.DocumentRemark;
             docSales.DocumentValidityTerm = docHeader.DocumentValidityTerm;
             docSales.DocumentDeliveryTerm = docHeader.DocumentDeliveryTerm;
             docSales.DocumentYourReference = docHeader.DocumentYourReference;
             docSales.DocumentCC = docHeader.DocumentCC;
             docSales.DocumentPaymentTerm = docHeader.DocumentPaymentTerm;
             docSales.EditBy = loginID;
             docSales.EditDate = DateTime.Now;
             docSales.ExportDeclarationNumber = "";
             docSales.ExtraRemark1 = docHeader.ExtraRemark1;  
             docSales.ExtraRemark2 = docHeader.ExtraRemark2;  
             docSales.ExtraRemark3 = docHeader.ExtraRemark3;  
             docSales.ExtraRemark4 = docHeader.ExtraRemark4;  
             docSales.IsCancel = "N";
             docSales.IsEnableGST = "N";
             docSales.IsEnableSLT = "N";
             docSales.IsEnableSVT = "N";
             docSales.IsRoundCent = "Y";
             docSales.RefDocumentNo = docHeader.RefDocumentNo;          
             docSales.ShipToAddress1 = docHeader.ShipToAddress1;   
             docSales.ShipToAddress2 = docHeader.ShipToAddress2;   
             docSales.ShipToAddress3 = docHeader.ShipToAddress3;   
             docSales.ShipToAddress4 = docHeader.ShipToAddress4;   
             docSales.ShipToAttention = docHeader.ShipToAttention;  
             docSales.ShipToContact1 = docHeader.ShipToContact1;   
             docSales.ShipToContact2 = docHeader.ShipToContact2;   
             docSales.ShipToFax = docHeader.ShipToFax;        
             docSales.ShipToPhone1 = docHeader.ShipToPhone1;    
             docSales.ShipToPhone2 = docHeader.ShipToPhone2;    
             docSales.ShipToRemark = docHeader.ShipToRemark;   
             docSales.ShipToShipVia = docHeader.ShipToShipVia;  
             docSales.SSTExemptionCertNumber = "";
             docSales.Stamp = 0;

             // This validator holds the per-line stock failures and the delete, save and post
             // failures.
             var caseValidator = new CustomerQuotationSimpleValidator();



            //Populate AcCusQuotationD
            foreach (var detRow in docDetails)
            {
                List<Acvw_AcStockCompany> stockCompanyList = new List<Acvw_AcStockCompany>();

                // A line with both stock and UOM empty skips the lookup here too, getting an empty
                // row and the company account fallbacks.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    var stockCompany = new Acvw_AcStockCompany();
                    stockCompanyList.Add(stockCompany);
                }
                else
                {
                    IDbDataParameter pAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                    IDbDataParameter pAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);

                    stockCompanyList = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { pAcCompanyID, pAcStockID, pAcStockUOMID });
                }

                if (stockCompanyList.Count == 0)
                {
                    caseValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMsg = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new FluentValidation.Results.ValidationFailure(propertyName, errorMsg, docHeader.AcCusQuotationMID)
                        {
                            ErrorCode = "RecordNotExists"
                        };
                        context.AddFailure(failure);
                    });
                }

                // Every line is checked before the delete runs, so a bad line throws while the old
                // quotation is still intact.
                result = caseValidator.Validate(request.CustomerQuotation);
                if (!result.IsValid)
                    throw result.ToException();

                var det = new AcCusQuotationD();
                // New GUID keys mean the rebuilt lines never reuse the keys of the lines being
                // deleted.
                det.AcCusQuotationDID = Guid.NewGuid().ToString();
                det.AcCusQuotationMID = docHeader.AcCusQuotationMID;
                det.ItemNo = detRow.ItemNo;
                det.ItemDisplaySeq = detRow.ItemNo;
                det.AcCompanyID = companyID;
                det.AcStockID = detRow.AcStockID;
                det.AcStockUOMID = detRow.AcStockUOMID;
                det.ItemUnitPrice = detRow.ItemUnitPrice;
                det.ItemQuantity = detRow.ItemQuantity;
                det.ItemGrossTotal = detRow.ItemGrossTotal;
                det.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                det.ItemDiscountAmount = detRow.ItemDiscountAmount;
                det.ItemTotalPrice = detRow.ItemTotalPrice;
                det.ItemCurrencyRate = 1;
                det.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                det.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                det.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                det.ItemRemark1 = detRow.ItemRemark1;
                det.ItemRemark2 = "";

                det.CreateBy = loginID;
                det.CreateDate = DateTime.Now;
                det.EditBy = loginID;
                det.EditDate = DateTime.Now;
                det.Stamp = 0;


                det.AcTaxID = "";
                det.ItemIsGSTInclusive = "Y";
                det.ItemIsCapitalGoods = "N";
                det.ItemGSTPercent = 0;

                det.ItemUnitPriceInput = detRow.ItemUnitPrice;
                det.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                det.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                det.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                det.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                det.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                det.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                det.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                det.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                det.ItemGSTAmount = 0;
                det.ItemLocalGSTAmount = 0;
                det.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                det.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                det.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                det.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                det.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                det.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                //AccountNo
                if (detRow.ItemQuantity < 0)
                {
                    // Negative quantities use the return account and others the sales account,
                    // preferring the stock's account over the company default, as in create.
                    if (!string.IsNullOrEmpty(stockCompanyList[0].AccountNoSalesReturn))
                    {
                        det.AccountNoItem = stockCompanyList[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        det.AccountNoItem = sysSettingList[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(stockCompanyList[0].AccountNoSales))
                    {
                        det.AccountNoItem = stockCompanyList[0].AccountNoSales;
                    }
                    else
                    {
                        det.AccountNoItem = sysSettingList[0].AccountNoSales;
                    }
                }

                //Gst Account
                det.AccountNoGST = sysSettingList[0].AccountNoGSTOutputControl;
                det.AcAccountDepartmentID = sysSettingList[0].AcAccountDepartmentID;
                det.AcAccountJobID = sysSettingList[0].AcAccountJobID;
                det.AcTariffID = "";
                det.StockBarcode = stockCompanyList[0].StockBarcode;
                det.ItemRemark3 = "";

                detailList.Add(det);
            }

            // One transaction is opened before the delete, and it is committed only after the
            // rebuilt rows are saved.
            var transaction = Db.OpenTransaction();
            //Delete existing document
            try
            {
                var deleteSqlTransaction = new StringBuilder();
                deleteSqlTransaction.AppendLine("BEGIN TRAN");
                // The delete procedure runs first, with the same document number. Attached files
                // and lines are then deleted before the header row.
                deleteSqlTransaction.AppendLine("EXEC dbo.pfPostCusQuotationDelete @DocumentNumber ");
                deleteSqlTransaction.AppendLine("DELETE AcCusQuotationFile WHERE AcCusQuotationMID = @DocumentNumber ");
                deleteSqlTransaction.AppendLine("DELETE AcCusQuotationD WHERE AcCusQuotationMID = @DocumentNumber ");
                deleteSqlTransaction.AppendLine("DELETE AcCusQuotationM WHERE AcCusQuotationMID = @DocumentNumber ");
                // The delete batch runs inside the save transaction, so if the later save fails
                // the rollback restores the old quotation.
                deleteSqlTransaction.AppendLine("COMMIT TRAN");

                IDbCommand cmd = Db.CreateCommand();
                cmd.CommandText = deleteSqlTransaction.ToString();
                cmd.CommandType = CommandType.Text;
                IDbDataParameter pDocumentID = Db.CreateParam("DocumentNumber", docHeader.AcCusQuotationMID);
                cmd.Parameters.Add(pDocumentID);
                cmd.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // A failed delete rolls back and throws, so no save or posting follows.
                transaction.Rollback();

                //Popuplate error
                caseValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string errorMsg = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", docHeader.AcCusQuotationMID, Environment.NewLine, ex.Message);
                    var failure = new FluentValidation.Results.ValidationFailure(propertyName, errorMsg, docHeader.AcCusQuotationMID)
                    {
                        ErrorCode = "DocumentPosting"
                    };
                    context.AddFailure(failure);
                });

                result = caseValidator.Validate(request.CustomerQuotation);
                if (!result.IsValid)
                    throw result.ToException();
            }

            //Save Document header.            
            Db.SetCommandTimeout(600);


            try
            {
                // With the old rows deleted, the rebuilt header and lines are written under the
                // same quotation number, using the 600-second timeout set just before.
                Db.Save(docSales);
                foreach (var item in detailList)
                {
                    Db.Save(item);
                }

                // This commit closes the transaction that was opened before the delete.
                transaction.Commit();
            }
            catch (Exception ex)
            {
                // The save failure is rolled back and reported under DocumentSaving. The
                // always-failing rule guarantees the Validate below throws before posting.
                transaction.Rollback();

                caseValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    string errorMsg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusQuotationMID, Environment.NewLine, ex.Message);
                    var failure = new FluentValidation.Results.ValidationFailure(propertyName, errorMsg, docHeader.AcCusQuotationMID)
                    {
                        ErrorCode = "DocumentSaving"
                    };
                    context.AddFailure(failure);
                });

                result = caseValidator.Validate(request.CustomerQuotation);
                if (!result.IsValid)
                    throw result.ToException();
            }

            //Post Document
            var strPostingSteps = "";
            try
            {
                strPostingSteps = "Posting Document";

                IDbCommand cmdCusOut = Db.CreateCommand();
                // Posting runs only after a successful commit and gets just the quotation number.
                cmdCusOut.CommandText = "EXEC dbo.pfPostCusQuotation @DocumentNumber";
                cmdCusOut.CommandType = CommandType.Text;
                cmdCusOut.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusQuotationMID));
                cmdCusOut.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // A posting failure leaves the rebuilt rows saved and is reported with the step
                // name in brackets.
                caseValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string errorMsg = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusQuotationMID, Environment.NewLine, ex.Message);
                    var failure = new FluentValidation.Results.ValidationFailure(propertyName, errorMsg, docHeader.AcCusQuotationMID)
                    {
                        ErrorCode = "DocumentPosting"
                    };
                    context.AddFailure(failure);
                });

                result = caseValidator.Validate(request.CustomerQuotation);
                if (!result.IsValid)
                    throw result.ToException();
            }

            var response = new CustomerQuotationSimple();
            // The response is read back from the database after posting. The detail rows are
            // filtered and sorted by item number in memory.
            response.DocumentHeader = Db.Single<AcCusQuotationMSimple>(x => x.AcCusQuotationMID == docHeader.AcCusQuotationMID);
            response.DocumentDetails = Db.Select<AcCusQuotationDSimple>()
                .Where(o => o.AcCusQuotationMID == docHeader.AcCusQuotationMID).OrderBy(p => p.ItemNo).ToList();

            //Return Quotation
            return new CreateCustomerQuotationSimpleResponse
            {
                CustomerQuotation = response,
            };        
            
        }


        /// <summary>
        /// Returns the scalar of an existence query: 1 when the department ID has a row, null when
        /// it has none, so a null result means not found.
        /// </summary>
        private object DatabaseIsExist_AcAccountDepartmentID(string deparmentID)
        {
            IDbCommand cmdCheckExists = Db.CreateCommand();
            cmdCheckExists.CommandText = "SELECT 1 As Record FROM AcAccountDepartment WHERE AcAccountDepartmentID = @AcAccountDepartmentID";
            cmdCheckExists.CommandType = CommandType.Text;
            IDbDataParameter paramAcAccountDepartmentID = Db.CreateParam("AcAccountDepartmentID", (string)deparmentID, typeof(string));
            cmdCheckExists.Parameters.Add(paramAcAccountDepartmentID);
            return cmdCheckExists.ExecuteScalar();
        }
        /// <summary>
        /// Same existence pattern for a chart-of-accounts entry, matched on both account number and
        /// company, so the same account number under another company does not count.
        /// </summary>
        private object DatabaseIsExist_DetailAccountNoItem(string AccountNoItem, string AcCompanyID)
        {
            IDbCommand cmdCheckExists = Db.CreateCommand();
            cmdCheckExists.CommandText = "SELECT 1 As Record FROM AcAccountChart WHERE AccountNo = @AccountNo AND AcCompanyID = @AcCompanyID";
            cmdCheckExists.CommandType = CommandType.Text;
            IDbDataParameter pAccountNo = Db.CreateParam("AccountNo", (string)AccountNoItem, typeof(string));
            IDbDataParameter pAcCompanyID = Db.CreateParam("AcCompanyID", (string)AcCompanyID, typeof(string));
            cmdCheckExists.Parameters.Add(pAccountNo);
            cmdCheckExists.Parameters.Add(pAcCompanyID);
            return cmdCheckExists.ExecuteScalar();
        }




    }
}
