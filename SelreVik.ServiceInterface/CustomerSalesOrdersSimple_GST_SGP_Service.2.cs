/*
 * Creates and re-creates customer sales orders for country SGP from a simplified request with one
 * header and many lines. They are stored as AcCusSalesOrderM and AcCusSalesOrderD rows and then
 * posted through a stored procedure. Each Post handler checks required fields first. Every failed
 * database check becomes a failing rule on one shared validator, so a single Validate call reports
 * all failures together. The handler then fills defaults from the location's company settings and
 * the customer master, builds each line with stock, tax and account lookups, saves in one
 * transaction, posts, and returns the stored order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack;
using ServiceStack.Auth;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Validators;
using ServiceStack.FluentValidation.Results;
using ServiceStack.OrmLite;
using System.Linq.Expressions;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every action needs an authenticated session. Each Post also carries RequiredPermission, so
    /// create needs the ADD right and re-create the UPDATE right before the method body runs.
    /// </summary>
    [Authenticate]
    public class CustomerSalesOrdersSimple_GST_SGP_Service : Service
    {
        private const int PageCount = 20;

        // Add
        [RequiredPermission("CustomerSalesOrder-Transaction.ADD")]
        public object Post(CreateCustomerSalesOrderSimple_GST_SGP request)
        {
            // Handles a new order. Sets the command timeout on this connection to 600 seconds,
            // which covers every command this handler runs on Db, including the saves and the
            // posting procedure.
            ServiceStack.OrmLite.OrmLiteConfig.SetCommandTimeout(Db, 600);

            // ConvertTo copies matching request properties into new header and line objects. The
            // handler's own checks and entity building read these copies, while the helper checks
            // and both validators read request.CustomerSalesOrder itself.
            var docHeader = request.CustomerSalesOrder.DocumentHeader.ConvertTo<AcCusSalesOrderMSimple_GST_SGP>();
            var docDetails = request.CustomerSalesOrder.DocumentDetails.ConvertTo<List<AcCusSalesOrderDSimple_GST_SGP>>();

            // The entity rows that will be saved: one header and one line per request row. A line
            // is added to the list only after its own checks pass.
            var AcCusSalesOrderMItem = new AcCusSalesOrderM();
            var AcCusSalesOrderDItemList = new List<AcCusSalesOrderD>();

            // REQUIRED FIELDS VALIDATION
            var Validator = new CustomerSalesOrderSimple_GST_SGP_Add_Validator();
            var validResult = new ValidationResult();

            // First stage: the add validator's rules run on the request before any database query.
            // Any failure stops the handler here.
            validResult = Validator.Validate(request.CustomerSalesOrder);
            // ToException turns the collected failures into a ServiceStack validation exception,
            // which reaches the client as an error response listing each failure.
            if (!validResult.IsValid) { throw validResult.ToException(); }

            // DATABASE (BUSINESS RULES) VALIDATION
            var validatorDatabase = new CustomerSalesOrderSimple_GST_SGP_Validator();
            // Database checks do not throw on their own. Each failed check registers a Custom rule
            // on validatorDatabase that always adds its failure. The Validate call after all
            // header checks runs them together, so the caller gets every header problem in one
            // exception.
            IDbCommand dbCmd_DocNo = Db.CreateCommand();
            dbCmd_DocNo.CommandText = "SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
            dbCmd_DocNo.CommandType = CommandType.Text;
            IDbDataParameter pAcCusSalesOrderMID = Db.CreateParam("AcCusSalesOrderMID", docHeader.AcCusSalesOrderMID);
            dbCmd_DocNo.Parameters.Add(pAcCusSalesOrderMID);

            // ExecuteScalar returns null when the SELECT yields no row. A non-null result means
            // the order number is already taken, which is an error when creating.
            if (dbCmd_DocNo.ExecuteScalar() != null)
            {
                // The rule ignores r and always adds its failure when Validate runs. Its closure
                // captures docHeader, so the message and attempted value come from the converted
                // header.
                validatorDatabase.RuleFor(r => r).Custom((r, context) =>
                {
                    // Existence failures in this class use IsExists as property name and the
                    // ErrorCode RecordExists or RecordNotExists, so clients can tell which check
                    // failed from the code and message.
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = String.Format("Record already exists. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    var error = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    error.ErrorCode = "RecordExists";
                    context.AddFailure(error);
                });
            }

            // The location must exist because it is the only source of AcCompanyID below.
            // AcCompanyID scopes the company settings, stock view, barcode and account-chart
            // lookups.
            IDbCommand dbCmd_LocationID = Db.CreateCommand();
            dbCmd_LocationID.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmd_LocationID.CommandType = CommandType.Text;
            IDbDataParameter pAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            dbCmd_LocationID.Parameters.Add(pAcLocationID);

            if (dbCmd_LocationID.ExecuteScalar() == null)
            {
                validatorDatabase.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = String.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var error = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    error.ErrorCode = "RecordNotExists";
                    context.AddFailure(error);
                });
            }

            // The customer must exist. Its master row later supplies currency, term and the
            // default salesman.
            IDbCommand dbCmd_CustomerID = Db.CreateCommand();
            dbCmd_CustomerID.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            dbCmd_CustomerID.CommandType = CommandType.Text;
            IDbDataParameter pAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID);
            dbCmd_CustomerID.Parameters.Add(pAcCustomerID);

            if (dbCmd_CustomerID.ExecuteScalar() == null)
            {
                validatorDatabase.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = String.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    var error = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    error.ErrorCode = "RecordNotExists";
                    context.AddFailure(error);
                });
            }

            // AcSalesmanID
            bool SalesmanIDProvided = false;
            // Only null means no salesman. An empty or blank string counts as provided: it is
            // looked up in AcSalesman and, if the lookup finds it, copied to the header as given.
            if (docHeader.AcSalesmanID == null)
            {
                SalesmanIDProvided = false;
            }
            else
            {
                SalesmanIDProvided = true;
                // The salesman lookup command is built only when an ID was sent, so an omitted
                // salesman costs no query.
                IDbCommand dbCmd_SalesmanID = Db.CreateCommand();
                dbCmd_SalesmanID.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                dbCmd_SalesmanID.CommandType = CommandType.Text;
                IDbDataParameter pAcSalesmanID = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID);
                dbCmd_SalesmanID.Parameters.Add(pAcSalesmanID);

                if (dbCmd_SalesmanID.ExecuteScalar() == null)
                {
                    validatorDatabase.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = String.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        var error = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                        error.ErrorCode = "RecordNotExists";
                        context.AddFailure(error);
                    });
                }
            }

            // AccountDepartmentIDProvided
            bool hasProvidedAcAccountDepartmentID = !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID);
            // A non-blank department on the header or on any detail row triggers the department
            // lookup. Blank departments are not looked up.
            if (hasProvidedAcAccountDepartmentID || docDetails.Any(d => !string.IsNullOrWhiteSpace(d.AcAccountDepartmentID)))
            {
                // Runs when the header or any line names a department. The helper then checks each
                // non-blank value on its own, so a valid header department does not cover a bad
                // line department.
                CheckDepartmentIDIsExist(request.CustomerSalesOrder, ref validatorDatabase);
            }

            // AcAccountJobIDProvided
            bool hasProvidedAcAccountJobID = !string.IsNullOrWhiteSpace(docHeader.AcAccountJobID);
            if (hasProvidedAcAccountJobID || docDetails.Any(d => !string.IsNullOrWhiteSpace(d.AcAccountJobID)))
            {
                // Same pattern for jobs. Any non-blank job on the header or a line triggers
                // per-value existence checks against AcAccountJob.
                CheckJobIDIsExist(request.CustomerSalesOrder, ref validatorDatabase);
            }

            // DetailAccountNoItemProvided
            bool hasProvidedDetailAccountNoItem = false;
            // One non-blank AccountNoItem on any row is enough to look up every non-blank row
            // account against the chart of the order's company.
            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    hasProvidedDetailAccountNoItem = true;
                    break;
                }
            }
            if (hasProvidedDetailAccountNoItem)
            {
                // The same flag later decides, inside the line loop, whether a row's own
                // AccountNoItem may replace the account chosen from stock or company settings.
                CheckDetailAccountNoItemIsExist(request.CustomerSalesOrder, ref validatorDatabase);
            }

            // DetailAcAccountDepartmentIDProvided
            bool hasProvidedDetailAcAccountDepartmentID = false;
            // This flag and the job flag below only gate the per-line department and job overrides
            // further down. Their existence checks already ran through the helpers above.
            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                {
                    hasProvidedDetailAcAccountDepartmentID = true;
                    break;
                }
            }

            // DetailAcAccountJobIDProvided
            bool hasProvidedDetailAcAccountJobID = false;
            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AcAccountJobID))
                {
                    hasProvidedDetailAcAccountJobID = true;
                    break;
                }
            }

            // DetailBarcodeProvided
            bool hasProvidedDetailStockBarcode = false;
            // One non-blank barcode on any row switches every row to barcode lookup. Example: rows
            // with barcodes "" and "123" are both resolved in barcode mode, and the first gets the
            // blank placeholder record. With no barcode on any row, every row is resolved by
            // AcStockID and AcStockUOMID.
            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.StockBarcode))
                {
                    hasProvidedDetailStockBarcode = true;
                    break;
                }
            }

            // IsEnableGST
            if ((docHeader.IsEnableGST != "Y" && docHeader.IsEnableGST != "N"))
            {
                // The comparison is exact and case-sensitive, so "y", " Y" and null all register
                // the Invalid_YN failure.
                validatorDatabase.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsEnableGST");
                    var message = String.Format("IsEnableGST value provided must be Y/N. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    var error = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    error.ErrorCode = "Invalid_YN";
                    context.AddFailure(error);
                });
            }

            // Runs every rule added so far. Any failed header check throws here with all collected
            // failures, before the company and customer rows are read and indexed.
            validResult = validatorDatabase.Validate(request.CustomerSalesOrder);
            if (!validResult.IsValid) { throw validResult.ToException(); }

            // A new parameter object is built rather than reusing pAcLocationID, which is already
            // in dbCmd_LocationID's parameter collection. The same pattern repeats for the
            // customer parameter below.
            var pAcLocationID2 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: System.Data.DbType.String);

            // AcCompanyID
            string AcCompanyID = ServiceStack.OrmLite.OrmLiteReadApi.Scalar<string>(Db, "SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { pAcLocationID2 });
            // Fixed user name written to CreateBy and EditBy on the header and on every line.
            string strLoginUser = "WEB API";
            List<AcCompanySystemSetting> tempAcCompanySystemSetting = null;
            var pAcCompanyID = Db.CreateParam("AcCompanyID", AcCompanyID, dbType: System.Data.DbType.String);
            // Loads the company's default accounts, department and job. Only element [0] is read
            // below, so an empty result makes the first index throw before anything is saved.
            tempAcCompanySystemSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { pAcCompanyID });

            // Customer
            List<AcCustomer> tempAcCustomerMaster = null;
            var pAcCustomerID2 = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, dbType: System.Data.DbType.String);
            // The customer row is known to exist from the earlier check. It supplies currency and
            // term, and the salesman used when the request gives none.
            tempAcCustomerMaster = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new[] { pAcCustomerID2 });

            // Start DocumentHeader
            AcCusSalesOrderMItem.AcAccountDepartmentID = tempAcCompanySystemSetting[0].AcAccountDepartmentID;
            // The header department and job start from the company settings. Further down, only a
            // non-blank header value replaces them.
            AcCusSalesOrderMItem.AcAccountJobID = tempAcCompanySystemSetting[0].AcAccountJobID;
            AcCusSalesOrderMItem.AcCompanyID = AcCompanyID;
            AcCusSalesOrderMItem.AccountNoDiscount = tempAcCompanySystemSetting[0].AccountNoSalesDiscount;
            AcCusSalesOrderMItem.AccountNoTax = tempAcCompanySystemSetting[0].AccountNoSalesTax;
            AcCusSalesOrderMItem.AccountNoTrade = tempAcCompanySystemSetting[0].AccountNoTradeDebtorControl;
            AcCusSalesOrderMItem.AcCountryID = "";
            // Currency comes from the customer while CurrencyRate is fixed at 1. For that reason
            // every Local amount below is a plain copy of its document amount.
            AcCusSalesOrderMItem.AcCurrencyID = tempAcCustomerMaster[0].AcCurrencyID;
            AcCusSalesOrderMItem.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
            AcCusSalesOrderMItem.AcCustomerID = docHeader.AcCustomerID;
            AcCusSalesOrderMItem.AcLocationID = docHeader.AcLocationID;
            if (SalesmanIDProvided)
            {
                AcCusSalesOrderMItem.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                AcCusSalesOrderMItem.AcSalesmanID = tempAcCustomerMaster[0].AcSalesmanID;
            }
            AcCusSalesOrderMItem.AcTermID = tempAcCustomerMaster[0].AcTermID;
            AcCusSalesOrderMItem.CreateBy = strLoginUser;
            AcCusSalesOrderMItem.CreateDate = DateTime.Now;
            AcCusSalesOrderMItem.CurrencyRate = 1;
            // Header totals are sums of the line amounts as sent. The handler does not derive line
            // amounts from price, quantity or GST percent.
            AcCusSalesOrderMItem.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            AcCusSalesOrderMItem.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            AcCusSalesOrderMItem.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            // Net is total price plus the GST sum, and final adds the cent balance. Example: line
            // prices 100 and 50 with GST 7 and 3.5 give net 160.5, and a DocumentCentBalance of
            // -0.5 makes DocumentFinalAmount 160.
            AcCusSalesOrderMItem.DocumentNetAmount = AcCusSalesOrderMItem.DocumentItemTotalPrice + docDetails.Sum(item => item.ItemGSTAmount);
            AcCusSalesOrderMItem.DocumentCentBalance = docHeader.DocumentCentBalance;
            AcCusSalesOrderMItem.DocumentFinalAmount = AcCusSalesOrderMItem.DocumentNetAmount + AcCusSalesOrderMItem.DocumentCentBalance;
            // .Date drops the time of day. The tax lookup later reads this header DocumentDate, so
            // tax ranges are compared at midnight of the document day.
            AcCusSalesOrderMItem.DocumentDate = docHeader.DocumentDate.Date;
            AcCusSalesOrderMItem.DeliveryDate = docHeader.DeliveryDate.Date;
            AcCusSalesOrderMItem.DocumentDiscountAmount = 0;
            AcCusSalesOrderMItem.DocumentDiscountType = "";
            AcCusSalesOrderMItem.DocumentItemDiscountAmountWithGST = docDetails.Sum(item => item.ItemDiscountAmountWithGST);
            AcCusSalesOrderMItem.DocumentItemDiscountAmountWithoutGST = docDetails.Sum(item => item.ItemDiscountAmountWithoutGST);
            AcCusSalesOrderMItem.DocumentItemGrossTotalWithGST = docDetails.Sum(item => item.ItemGrossTotalWithGST);
            AcCusSalesOrderMItem.DocumentItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemGrossTotalWithoutGST);
            AcCusSalesOrderMItem.DocumentItemGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
            // With rate 1 the local GST total equals the document GST total, so both are the same
            // sum.
            AcCusSalesOrderMItem.DocumentItemLocalGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
            AcCusSalesOrderMItem.DocumentItemTotalPriceWithGST = docDetails.Sum(item => item.ItemTotalPriceWithGST);
            AcCusSalesOrderMItem.DocumentItemTotalPriceWithoutGST = docDetails.Sum(item => item.ItemTotalPriceWithoutGST);
            AcCusSalesOrderMItem.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            AcCusSalesOrderMItem.DocumentLocalDiscountAmount = 0;
            AcCusSalesOrderMItem.DocumentLocalFinalAmount = AcCusSalesOrderMItem.DocumentFinalAmount;
            AcCusSalesOrderMItem.DocumentLocalItemDiscountTotalWithGST = AcCusSalesOrderMItem.DocumentItemDiscountAmountWithGST;
            AcCusSalesOrderMItem.DocumentLocalItemDiscountTotalWithoutGST = AcCusSalesOrderMItem.DocumentItemDiscountAmountWithoutGST;
            AcCusSalesOrderMItem.DocumentLocalItemGrossTotal = AcCusSalesOrderMItem.DocumentItemGrossTotal;
            AcCusSalesOrderMItem.DocumentLocalItemGrossTotalWithGST = AcCusSalesOrderMItem.DocumentItemGrossTotalWithGST;
            AcCusSalesOrderMItem.DocumentLocalItemGrossTotalWithoutGST = AcCusSalesOrderMItem.DocumentItemGrossTotalWithoutGST;
            AcCusSalesOrderMItem.DocumentLocalItemTotalPrice = AcCusSalesOrderMItem.DocumentItemTotalPrice;
            AcCusSalesOrderMItem.DocumentLocalNetAmount = AcCusSalesOrderMItem.DocumentNetAmount;
            AcCusSalesOrderMItem.DocumentNote = "";
            AcCusSalesOrderMItem.DocumentRemark = docHeader.DocumentRemark;
            AcCusSalesOrderMItem.DocumentYourReference = docHeader.DocumentYourReference;
            AcCusSalesOrderMItem.EditBy = strLoginUser;
            AcCusSalesOrderMItem.EditDate = DateTime.Now;
            AcCusSalesOrderMItem.ExportDeclarationNumber = "";
            AcCusSalesOrderMItem.ExtraRemark1 = docHeader.ExtraRemark1;
            AcCusSalesOrderMItem.ExtraRemark2 = docHeader.ExtraRemark2;
            AcCusSalesOrderMItem.ExtraRemark3 = docHeader.ExtraRemark3;
            AcCusSalesOrderMItem.ExtraRemark4 = docHeader.ExtraRemark4;
            // Fixed flags for this simplified entry: not cancelled, cent rounding on, and SLT, SVT
            // and deposit off. Only IsEnableGST comes from the request, already checked to be Y or
            // N.
            AcCusSalesOrderMItem.IsCancel = "N";
            AcCusSalesOrderMItem.IsEnableGST = docHeader.IsEnableGST;
            AcCusSalesOrderMItem.IsEnableSLT = "N";
            AcCusSalesOrderMItem.IsEnableSVT = "N";
            AcCusSalesOrderMItem.IsRoundCent = "Y";
            AcCusSalesOrderMItem.RefDocumentNo = docHeader.RefDocumentNo;
            AcCusSalesOrderMItem.ShipToAddress1 = docHeader.ShipToAddress1;
            AcCusSalesOrderMItem.ShipToAddress2 = docHeader.ShipToAddress2;
            AcCusSalesOrderMItem.ShipToAddress3 = docHeader.ShipToAddress3;
            AcCusSalesOrderMItem.ShipToAddress4 = docHeader.ShipToAddress4;
            AcCusSalesOrderMItem.ShipToAttention = docHeader.ShipToAttention;
            AcCusSalesOrderMItem.ShipToContact1 = docHeader.ShipToContact1;
            AcCusSalesOrderMItem.ShipToContact2 = docHeader.ShipToContact2;
            AcCusSalesOrderMItem.ShipToFax = docHeader.ShipToFax;
            AcCusSalesOrderMItem.ShipToPhone1 = docHeader.ShipToPhone1;
            AcCusSalesOrderMItem.ShipToPhone2 = docHeader.ShipToPhone2;
            AcCusSalesOrderMItem.ShipToRemark = docHeader.ShipToRemark;
            AcCusSalesOrderMItem.ShipToShipVia = docHeader.ShipToShipVia;
            AcCusSalesOrderMItem.SSTExemptionCertNumber = "";
            AcCusSalesOrderMItem.Stamp = 0;
            AcCusSalesOrderMItem.IsDepositTransaction = "N";
            // Replaces the company default only when the header value is non-blank. A blank header
            // value keeps the setting copied at the top of the header block.
            if (hasProvidedAcAccountDepartmentID)
            {
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
                {
                    AcCusSalesOrderMItem.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
                }
            }
            if (hasProvidedAcAccountJobID)
            {
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountJobID))
                {
                    AcCusSalesOrderMItem.AcAccountJobID = docHeader.AcAccountJobID;
                }
            }

            // Start DocumentDetails
            List<Acvw_AcStockCompany> tempAcStockMaster = null;

            // Builds one detail entity per request row, in request order. Each row is checked and
            // converted before the next is read, so an error in row 3 throws after rows 1 and 2
            // were built but before anything is written.
            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in docDetails)
            {
                // Reset per row, so a previous row's lookup result is never used for this row.
                tempAcStockMaster = new List<Acvw_AcStockCompany>();

                if (!hasProvidedDetailStockBarcode)
                {
                    // When both IDs are exactly empty, a blank placeholder record is used instead
                    // of a query. The not-found check then passes and tempAcStockMaster[0] can be
                    // read. Its unset barcode and account fields lead to the company accounts
                    // below. One empty ID with the other filled still goes to the query.
                    if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                    {
                        Acvw_AcStockCompany tempStockMasterRecord = new Acvw_AcStockCompany();
                        tempStockMasterRecord.AcStockID = "";
                        tempStockMasterRecord.AcStockUOMID = "";
                        if (tempAcStockMaster == null)
                        {
                            tempAcStockMaster = new List<Acvw_AcStockCompany>();
                        }
                        tempAcStockMaster.Add(tempStockMasterRecord);
                    }
                    else
                    {
                        var pAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: System.Data.DbType.String);
                        var pAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: System.Data.DbType.String);
                        // Looks up the stock and UOM in the company view, filtered by the
                        // location's company. A stock known only to another company therefore
                        // counts as missing.
                        tempAcStockMaster = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { pAcCompanyID, pAcStockID, pAcStockUOMID });
                    }
                }
                else
                {
                    // In barcode mode only an exactly empty barcode takes the placeholder. A null
                    // barcode on a row is passed to the query instead.
                    if (detRow.StockBarcode == "")
                    {
                        Acvw_AcStockCompany tempStockMasterRecord = new Acvw_AcStockCompany();
                        tempStockMasterRecord.AcStockID = "";
                        tempStockMasterRecord.AcStockUOMID = "";
                        if (tempAcStockMaster == null)
                        {
                            tempAcStockMaster = new List<Acvw_AcStockCompany>();
                        }
                        tempAcStockMaster.Add(tempStockMasterRecord);
                    }
                    else
                    {
                        var pStockBarcode1 = Db.CreateParam("StockBarcode", detRow.StockBarcode, dbType: System.Data.DbType.String);
                        // Matches the view's main barcode, or any extra barcode in AcStockBarcode
                        // for the same company, stock and UOM. Several rows can match. Only the
                        // first returned row is used below.
                        tempAcStockMaster = Db.SqlList<Acvw_AcStockCompany>("SELECT a.AcStockID, a.AcStockUOMID, a.StockBarcode, a.AccountNoSales, a.AccountNoSalesReturn FROM Acvw_AcStockCompany a WHERE a.AcCompanyID = @AcCompanyID AND (a.StockBarcode = @StockBarcode OR EXISTS(SELECT 1 FROM AcStockBarcode x WHERE x.AcCompanyID = a.AcCompanyID AND x.AcStockID = a.AcStockID AND x.AcStockUOMID = a.AcStockUOMID AND x.Barcode = @StockBarcode)) ", new[] { pAcCompanyID, pStockBarcode1 });

                    }
                }

                // No match in either mode registers a missing-stock failure. The message shows the
                // row's AcStockID and AcStockUOMID as sent, whichever mode was used.
                if (tempAcStockMaster.Count == 0)
                {
                    validatorDatabase.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = String.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var error = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                        error.ErrorCode = "RecordNotExists";
                        context.AddFailure(error);
                    });
                }

                // Tax Code Exists
                if (!string.IsNullOrEmpty(detRow.AcTaxID))
                {
                    // A tax code is checked only when it is non-empty. An empty code skips the
                    // check and is stored as sent.
                    var pAcTaxID = Db.CreateParam("AcTaxID", detRow.AcTaxID, dbType: System.Data.DbType.String);
                    var pDocDate = Db.CreateParam("DocumentDate", AcCusSalesOrderMItem.DocumentDate, dbType: System.Data.DbType.DateTime);
                    var pDocCountry = Db.CreateParam("AcCountryID", "SGP", dbType: System.Data.DbType.String);

                    // The code needs an AcTaxEffectiveAs range covering the document date,
                    // inclusive at both ends. Through AcTax and AcSystemTax it must also belong to
                    // country SGP. Example: a range ending the day before the document date finds
                    // no row and adds a failure.
                    var taxCodeDetails = Db.SqlList<AcTaxEffectiveAs>("SELECT a.AcTaxID, a.TaxPercent FROM AcTaxEffectiveAs a JOIN AcTax t ON t.AcTaxID = a.AcTaxID JOIN AcSystemTax s ON s.AcSystemTaxID = t.AcSystemTaxID WHERE a.AcTaxID = @AcTaxID AND a.EffectiveFrom <= @DocumentDate AND a.EffectiveTo >= @DocumentDate AND s.AcCountryID = @AcCountryID ", new[] { pAcTaxID, pDocDate, pDocCountry });

                    if (taxCodeDetails.Count == 0)
                    {
                        validatorDatabase.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var message = String.Format("Tax Code not exists as at document date {0}. Tax Code: {1}", docHeader.DocumentDate.ToString("yyyy/MM/dd"), detRow.AcTaxID);
                            var error = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                            error.ErrorCode = "RecordNotExists";
                            context.AddFailure(error);
                        });
                    }
                }

                // IsGSTInclusive
                if ((detRow.ItemIsGSTInclusive != "Y" && detRow.ItemIsGSTInclusive != "N"))
                {
                    // The same exact Y/N rule as IsEnableGST, applied to every row.
                    validatorDatabase.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("ItemIsGSTInclusive");
                        var message = String.Format("ItemIsGSTInclusive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var error = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                        error.ErrorCode = "Invalid_YN";
                        context.AddFailure(error);
                    });
                }

                // Database validation
                validResult = validatorDatabase.Validate(request.CustomerSalesOrder);
                // Validates again after each row. Each rule added in this method fails whenever it
                // runs, so this passes only while no failure has been added. The first bad row
                // stops the loop with every failure found for it.
                if (!validResult.IsValid) { throw validResult.ToException(); }

                // Start Populate Details To AcCusSalesOrderD
                var setOrderD = new AcCusSalesOrderD();

                // Each line gets a new GUID key, so the later Db.Save of a line finds no existing
                // row and inserts.
                setOrderD.AcCusSalesOrderDID = Guid.NewGuid().ToString();
                setOrderD.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
                // The request ItemNo is used as both line number and display sequence. It is not
                // checked here for gaps or duplicates.
                setOrderD.ItemNo = detRow.ItemNo;
                setOrderD.ItemDisplaySeq = detRow.ItemNo;
                setOrderD.AcCompanyID = AcCompanyID;
                // In ID mode the row's IDs are kept and the barcode comes from the stock record.
                // In barcode mode the IDs come from the matched stock record and the row's barcode
                // is kept.
                if (!hasProvidedDetailStockBarcode)
                {
                    setOrderD.AcStockID = detRow.AcStockID;
                    setOrderD.AcStockUOMID = detRow.AcStockUOMID;
                    setOrderD.StockBarcode = tempAcStockMaster[0].StockBarcode;
                }
                else
                {
                    setOrderD.AcStockID = tempAcStockMaster[0].AcStockID;
                    setOrderD.AcStockUOMID = tempAcStockMaster[0].AcStockUOMID;
                    setOrderD.StockBarcode = detRow.StockBarcode;
                }
                setOrderD.ItemUnitPrice = detRow.ItemUnitPrice;
                setOrderD.ItemQuantity = detRow.ItemQuantity;
                setOrderD.ItemGrossTotal = detRow.ItemGrossTotal;
                setOrderD.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                setOrderD.ItemDiscountAmount = detRow.ItemDiscountAmount;
                setOrderD.ItemTotalPrice = detRow.ItemTotalPrice;
                // The rate is again fixed at 1, so each local line amount below copies its
                // document amount.
                setOrderD.ItemCurrencyRate = 1;
                setOrderD.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                setOrderD.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                setOrderD.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                setOrderD.ItemRemark1 = detRow.ItemRemark1;
                setOrderD.ItemRemark2 = "";
                // New lines start unmatched: MatchIsActive is N, the match type and document are
                // empty, and MatchItemNo is 0.
                setOrderD.MatchIsActive = "N";
                setOrderD.MatchType = "";
                setOrderD.MatchDocumentNo = "";
                setOrderD.MatchItemNo = 0;
                setOrderD.CreateBy = strLoginUser;
                setOrderD.CreateDate = DateTime.Now;
                setOrderD.EditBy = strLoginUser;
                setOrderD.EditDate = DateTime.Now;
                setOrderD.Stamp = 0;

                setOrderD.AcTaxID = detRow.AcTaxID;
                setOrderD.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;
                setOrderD.ItemIsCapitalGoods = "N";
                // The GST percent and the with-GST and without-GST prices, discounts and totals
                // are stored as sent in the request row.
                setOrderD.ItemGSTPercent = detRow.ItemGSTPercent;
                setOrderD.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
                setOrderD.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
                setOrderD.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
                setOrderD.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                setOrderD.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                setOrderD.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                setOrderD.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                setOrderD.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                setOrderD.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                setOrderD.ItemGSTAmount = detRow.ItemGSTAmount;
                setOrderD.ItemLocalGSTAmount = detRow.ItemGSTAmount;
                setOrderD.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                setOrderD.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                setOrderD.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                setOrderD.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                setOrderD.ItemLocalTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                setOrderD.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                // A negative quantity uses the sales-return account, and zero or positive uses the
                // sales account. The stock's own account is preferred, with the company setting as
                // fallback. Example: quantity -2 with an empty stock AccountNoSalesReturn takes
                // the company's AccountNoSalesReturn.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(tempAcStockMaster[0].AccountNoSalesReturn))
                    {
                        setOrderD.AccountNoItem = tempAcStockMaster[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        setOrderD.AccountNoItem = tempAcCompanySystemSetting[0].AccountNoSalesReturn;

                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(tempAcStockMaster[0].AccountNoSales))
                    {
                        setOrderD.AccountNoItem = tempAcStockMaster[0].AccountNoSales;
                    }
                    else
                    {
                        setOrderD.AccountNoItem = tempAcCompanySystemSetting[0].AccountNoSales;
                    }
                }
                // A non-blank AccountNoItem on the row replaces the account chosen above. It was
                // checked against the company's account chart before the loop.
                if (hasProvidedDetailAccountNoItem)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                    {
                        setOrderD.AccountNoItem = detRow.AccountNoItem;
                    }
                }
                // Line department and job default to the company settings, not to the header
                // values. Only a non-blank row value replaces them.
                setOrderD.AcAccountDepartmentID = tempAcCompanySystemSetting[0].AcAccountDepartmentID;
                setOrderD.AcAccountJobID = tempAcCompanySystemSetting[0].AcAccountJobID;
                if (hasProvidedDetailAcAccountDepartmentID)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                    {
                        setOrderD.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                    }
                }
                if (hasProvidedDetailAcAccountJobID)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountJobID))
                    {
                        setOrderD.AcAccountJobID = detRow.AcAccountJobID;
                    }
                }
                // Every line takes the company's AccountNoGSTOutputControl as its GST account.
                setOrderD.AccountNoGST = tempAcCompanySystemSetting[0].AccountNoGSTOutputControl;
                setOrderD.AcTariffID = "";
                setOrderD.ItemRemark3 = "";

                AcCusSalesOrderDItemList.Add(setOrderD);
            }

            // Header and lines are written in one transaction, so a failing Save leaves none of
            // the new rows behind.
            System.Data.IDbTransaction AcDocTran = Db.OpenTransaction();
            try
            {
                // OrmLite Save inserts when the primary key is not found and updates otherwise.
                // For create the order number was checked as unused, so the header is inserted.
                Db.Save(AcCusSalesOrderMItem);

                foreach (AcCusSalesOrderD itemRow in AcCusSalesOrderDItemList)
                {
                    Db.Save(itemRow);
                }

                AcDocTran.Commit();
            }
            catch (Exception ex)
            {
                // Rolls back first. The error is then reported as a DocumentSaving failure that
                // includes the database message.
                AcDocTran.Rollback();

                validatorDatabase.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var message = String.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    var error = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    error.ErrorCode = "DocumentSaving";
                    context.AddFailure(error);
                });

                // The rule just added always fails, so this Validate always throws and the method
                // never continues past a failed save.
                validResult = validatorDatabase.Validate(request.CustomerSalesOrder);
                if (!validResult.IsValid) { throw validResult.ToException(); }
            }


            // strPostingSteps names the stage for the error text. It holds "Posting Document" by
            // the time the procedure runs.
            string strPostingSteps = "";
            try
            {
                strPostingSteps = "Posting Document";

                IDbCommand dbCmd = Db.CreateCommand();
                // Posting runs after the commit and outside any transaction, by calling
                // pfPostCusSalesOrder with the order number.
                dbCmd.CommandText = "EXEC dbo.pfPostCusSalesOrder @DocumentNumber";
                dbCmd.CommandType = CommandType.Text;
                dbCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID));
                dbCmd.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // A posting failure is reported as DocumentPosting and thrown, but the header and
                // lines stay saved because they were committed above.
                validatorDatabase.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var message = String.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    var error = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    error.ErrorCode = "DocumentPosting";
                    context.AddFailure(error);
                });

                validResult = validatorDatabase.Validate(request.CustomerSalesOrder);
                if (!validResult.IsValid) { throw validResult.ToException(); }
            }

            // Output to response
            var rsp_saveHeader = new CustomerSalesOrderSimple_GST_SGP();
            // The response is read back from the database through the simple header and line
            // types, so it shows the stored values. Lines are sorted by ItemNo.
            rsp_saveHeader.DocumentHeader = Db.Single<AcCusSalesOrderMSimple_GST_SGP>(x => x.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID);
            rsp_saveHeader.DocumentDetails = Db.Select<AcCusSalesOrderDSimple_GST_SGP>(o => o.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID).OrderBy(p => p.ItemNo).ToList();

            var response = new CreateCustomerSalesOrderSimple_GST_SGP_Response()
            {
                CustomerSalesOrder = rsp_saveHeader
            };
            return response;
        }

        // ReCreate
        [RequiredPermission("CustomerSalesOrder-Transaction.UPDATE")]
        public object Post(ReCreateCustomerSalesOrderSimple_GST_SGP request)
        {
            // Replaces an existing order under the same number. Checks and entity building match
            // the create handler, except that the order must already exist and must not be
            // matched. The old order is then removed by an unpost-and-delete batch, and the new
            // rows are saved in the same transaction.
            ServiceStack.OrmLite.OrmLiteConfig.SetCommandTimeout(Db, 600);

            var docHeader = request.CustomerSalesOrder.DocumentHeader.ConvertTo<AcCusSalesOrderMSimple_GST_SGP>();
            var docDetails = request.CustomerSalesOrder.DocumentDetails.ConvertTo<List<AcCusSalesOrderDSimple_GST_SGP>>();

            var AcCusSalesOrderMItem = new AcCusSalesOrderM();
            var AcCusSalesOrderDItemList = new List<AcCusSalesOrderD>();

            // REQUIRED FIELDS VALIDATION
            var Validator = new CustomerSalesOrderSimple_GST_SGP_Add_Validator();
            var validResult = new ValidationResult();

            validResult = Validator.Validate(request.CustomerSalesOrder);
            if (!validResult.IsValid) { throw validResult.ToException(); }

            // DATABASE (BUSINESS RULES) VALIDATION
            var validatorDatabase = new CustomerSalesOrderSimple_GST_SGP_Validator();
            IDbCommand dbCmd_DocNo = Db.CreateCommand();
            dbCmd_DocNo.CommandText = "SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
            dbCmd_DocNo.CommandType = CommandType.Text;
            IDbDataParameter pAcCusSalesOrderMID = Db.CreateParam("AcCusSalesOrderMID", docHeader.AcCusSalesOrderMID);
            dbCmd_DocNo.Parameters.Add(pAcCusSalesOrderMID);

            // For re-create the order must exist. A null result from ExecuteScalar means there is
            // no header row, which registers the failure.
            if (dbCmd_DocNo.ExecuteScalar() == null)
            {
                validatorDatabase.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = String.Format("Record not exists. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    var error = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    error.ErrorCode = "RecordExists";
                    context.AddFailure(error);
                });
            }

            // CheckIsMatched
            IDbCommand dbCmd_DocNo2 = Db.CreateCommand();
            // An order counts as matched when AcCusSalesOrderMatchH holds a row for this number
            // with DocumentType "Sales Order" and a positive TotalMatchQuantity. Such an order
            // cannot be re-created.
            dbCmd_DocNo2.CommandText = "SELECT TOP 1 DocumentNo FROM AcCusSalesOrderMatchH WHERE TotalMatchQuantity > 0 AND DocumentType = @DocumentType AND DocumentNo = @DocumentNo";
            dbCmd_DocNo2.CommandType = CommandType.Text;
            // New parameter objects are made for this command, because pAcCusSalesOrderMID is
            // already in dbCmd_DocNo's collection.
            IDbDataParameter pAcCusSalesOrderMID2 = Db.CreateParam("DocumentNo", docHeader.AcCusSalesOrderMID);
            IDbDataParameter pDocType2 = Db.CreateParam("DocumentType", "Sales Order");
            dbCmd_DocNo2.Parameters.Add(pAcCusSalesOrderMID2);
            dbCmd_DocNo2.Parameters.Add(pDocType2);

            if (dbCmd_DocNo2.ExecuteScalar() != null)
            {
                validatorDatabase.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    var message = String.Format("Record being matched. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    var error = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    error.ErrorCode = "RecordMatched";
                    context.AddFailure(error);
                });
            }

            // The location, customer, salesman, department, job, account and Y/N checks below
            // repeat the create handler's rules in the same order. They add failures to the same
            // validatorDatabase.
            IDbCommand dbCmd_LocationID = Db.CreateCommand();
            dbCmd_LocationID.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmd_LocationID.CommandType = CommandType.Text;
            IDbDataParameter pAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            dbCmd_LocationID.Parameters.Add(pAcLocationID);

            if (dbCmd_LocationID.ExecuteScalar() == null)
            {
                validatorDatabase.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = String.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var error = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    error.ErrorCode = "RecordNotExists";
                    context.AddFailure(error);
                });
            }

            IDbCommand dbCmd_CustomerID = Db.CreateCommand();
            dbCmd_CustomerID.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            dbCmd_CustomerID.CommandType = CommandType.Text;
            IDbDataParameter pAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID);
            dbCmd_CustomerID.Parameters.Add(pAcCustomerID);

            if (dbCmd_CustomerID.ExecuteScalar() == null)
            {
                validatorDatabase.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = String.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    var error = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    error.ErrorCode = "RecordNotExists";
                    context.AddFailure(error);
                });
            }

            // AcSalesmanID
            bool SalesmanIDProvided = false;
            // As in create, only a null salesman counts as absent. Any other value is looked up.
            if (docHeader.AcSalesmanID == null)
            {
                SalesmanIDProvided = false;
            }
            else
            {
                SalesmanIDProvided = true;
                IDbCommand dbCmd_SalesmanID = Db.CreateCommand();
                dbCmd_SalesmanID.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                dbCmd_SalesmanID.CommandType = CommandType.Text;
                IDbDataParameter pAcSalesmanID = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID);
                dbCmd_SalesmanID.Parameters.Add(pAcSalesmanID);

                if (dbCmd_SalesmanID.ExecuteScalar() == null)
                {
                    validatorDatabase.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = String.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        var error = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                        error.ErrorCode = "RecordNotExists";
                        context.AddFailure(error);
                    });
                }
            }

            // AccountDepartmentIDProvided
            bool hasProvidedAcAccountDepartmentID = !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID);
            if (hasProvidedAcAccountDepartmentID || docDetails.Any(d => !string.IsNullOrWhiteSpace(d.AcAccountDepartmentID)))
            {
                CheckDepartmentIDIsExist(request.CustomerSalesOrder, ref validatorDatabase);
            }

            // AcAccountJobIDProvided
            bool hasProvidedAcAccountJobID = !string.IsNullOrWhiteSpace(docHeader.AcAccountJobID);
            // Line jobs alone can trigger the job helper even when the header job is blank.
            if (hasProvidedAcAccountJobID || docDetails.Any(d => !string.IsNullOrWhiteSpace(d.AcAccountJobID)))
            {
                CheckJobIDIsExist(request.CustomerSalesOrder, ref validatorDatabase);
            }

            // DetailAccountNoItemProvided
            bool hasProvidedDetailAccountNoItem = false;
            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    hasProvidedDetailAccountNoItem = true;
                    break;
                }
            }
            if (hasProvidedDetailAccountNoItem)
            {
                // Account numbers sent on lines are checked against the chart of the location's
                // company before any line is built.
                CheckDetailAccountNoItemIsExist(request.CustomerSalesOrder, ref validatorDatabase);
            }

            // DetailAcAccountDepartmentIDProvided
            bool hasProvidedDetailAcAccountDepartmentID = false;
            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                {
                    hasProvidedDetailAcAccountDepartmentID = true;
                    break;
                }
            }

            // DetailAcAccountJobIDProvided
            bool hasProvidedDetailAcAccountJobID = false;
            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AcAccountJobID))
                {
                    hasProvidedDetailAcAccountJobID = true;
                    break;
                }
            }

            // DetailBarcodeProvided
            bool hasProvidedDetailStockBarcode = false;
            // As in create, the barcode flag fixes the lookup mode for every line of the
            // re-created order.
            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.StockBarcode))
                {
                    hasProvidedDetailStockBarcode = true;
                    break;
                }
            }

            // IsEnableGST
            if ((docHeader.IsEnableGST != "Y" && docHeader.IsEnableGST != "N"))
            {
                validatorDatabase.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsEnableGST");
                    var message = String.Format("IsEnableGST value provided must be Y/N. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    var error = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    error.ErrorCode = "Invalid_YN";
                    context.AddFailure(error);
                });
            }

            // All header failures, including the existence and matched checks, are reported
            // together here. Nothing has been deleted yet.
            validResult = validatorDatabase.Validate(request.CustomerSalesOrder);
            if (!validResult.IsValid) { throw validResult.ToException(); }

            var pAcLocationID2 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: System.Data.DbType.String);

            // AcCompanyID
            string AcCompanyID = ServiceStack.OrmLite.OrmLiteReadApi.Scalar<string>(Db, "SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { pAcLocationID2 });
            string strLoginUser = "WEB API";
            List<AcCompanySystemSetting> tempAcCompanySystemSetting = null;
            var pAcCompanyID = Db.CreateParam("AcCompanyID", AcCompanyID, dbType: System.Data.DbType.String);
            // Company settings are read again, so the re-created order takes the current defaults.
            // Nothing from the old order's stored values is reused.
            tempAcCompanySystemSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { pAcCompanyID });

            // Customer
            List<AcCustomer> tempAcCustomerMaster = null;
            var pAcCustomerID2 = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, dbType: System.Data.DbType.String);
            tempAcCustomerMaster = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new[] { pAcCustomerID2 });

            // Start DocumentHeader
            AcCusSalesOrderMItem.AcAccountDepartmentID = tempAcCompanySystemSetting[0].AcAccountDepartmentID;
            AcCusSalesOrderMItem.AcAccountJobID = tempAcCompanySystemSetting[0].AcAccountJobID;
            AcCusSalesOrderMItem.AcCompanyID = AcCompanyID;
            AcCusSalesOrderMItem.AccountNoDiscount = tempAcCompanySystemSetting[0].AccountNoSalesDiscount;
            AcCusSalesOrderMItem.AccountNoTax = tempAcCompanySystemSetting[0].AccountNoSalesTax;
            AcCusSalesOrderMItem.AccountNoTrade = tempAcCompanySystemSetting[0].AccountNoTradeDebtorControl;
            AcCusSalesOrderMItem.AcCountryID = "";
            AcCusSalesOrderMItem.AcCurrencyID = tempAcCustomerMaster[0].AcCurrencyID;
            AcCusSalesOrderMItem.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
            AcCusSalesOrderMItem.AcCustomerID = docHeader.AcCustomerID;
            AcCusSalesOrderMItem.AcLocationID = docHeader.AcLocationID;
            if (SalesmanIDProvided)
            {
                AcCusSalesOrderMItem.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                AcCusSalesOrderMItem.AcSalesmanID = tempAcCustomerMaster[0].AcSalesmanID;
            }
            AcCusSalesOrderMItem.AcTermID = tempAcCustomerMaster[0].AcTermID;
            AcCusSalesOrderMItem.CreateBy = strLoginUser;
            // CreateDate and CreateBy are set again because the old header row is deleted and a
            // new one inserted.
            AcCusSalesOrderMItem.CreateDate = DateTime.Now;
            AcCusSalesOrderMItem.CurrencyRate = 1;
            AcCusSalesOrderMItem.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            AcCusSalesOrderMItem.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            AcCusSalesOrderMItem.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            AcCusSalesOrderMItem.DocumentNetAmount = AcCusSalesOrderMItem.DocumentItemTotalPrice + docDetails.Sum(item => item.ItemGSTAmount);
            AcCusSalesOrderMItem.DocumentCentBalance = docHeader.DocumentCentBalance;
            AcCusSalesOrderMItem.DocumentFinalAmount = AcCusSalesOrderMItem.DocumentNetAmount + AcCusSalesOrderMItem.DocumentCentBalance;
            AcCusSalesOrderMItem.DocumentDate = docHeader.DocumentDate.Date;
            AcCusSalesOrderMItem.DeliveryDate = docHeader.DeliveryDate.Date;
            AcCusSalesOrderMItem.DocumentDiscountAmount = 0;
            AcCusSalesOrderMItem.DocumentDiscountType = "";
            AcCusSalesOrderMItem.DocumentItemDiscountAmountWithGST = docDetails.Sum(item => item.ItemDiscountAmountWithGST);
            AcCusSalesOrderMItem.DocumentItemDiscountAmountWithoutGST = docDetails.Sum(item => item.ItemDiscountAmountWithoutGST);
            AcCusSalesOrderMItem.DocumentItemGrossTotalWithGST = docDetails.Sum(item => item.ItemGrossTotalWithGST);
            AcCusSalesOrderMItem.DocumentItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemGrossTotalWithoutGST);
            AcCusSalesOrderMItem.DocumentItemGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
            AcCusSalesOrderMItem.DocumentItemLocalGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
            AcCusSalesOrderMItem.DocumentItemTotalPriceWithGST = docDetails.Sum(item => item.ItemTotalPriceWithGST);
            AcCusSalesOrderMItem.DocumentItemTotalPriceWithoutGST = docDetails.Sum(item => item.ItemTotalPriceWithoutGST);
            AcCusSalesOrderMItem.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            AcCusSalesOrderMItem.DocumentLocalDiscountAmount = 0;
            AcCusSalesOrderMItem.DocumentLocalFinalAmount = AcCusSalesOrderMItem.DocumentFinalAmount;
            AcCusSalesOrderMItem.DocumentLocalItemDiscountTotalWithGST = AcCusSalesOrderMItem.DocumentItemDiscountAmountWithGST;
            AcCusSalesOrderMItem.DocumentLocalItemDiscountTotalWithoutGST = AcCusSalesOrderMItem.DocumentItemDiscountAmountWithoutGST;
            AcCusSalesOrderMItem.DocumentLocalItemGrossTotal = AcCusSalesOrderMItem.DocumentItemGrossTotal;
            AcCusSalesOrderMItem.DocumentLocalItemGrossTotalWithGST = AcCusSalesOrderMItem.DocumentItemGrossTotalWithGST;
            AcCusSalesOrderMItem.DocumentLocalItemGrossTotalWithoutGST = AcCusSalesOrderMItem.DocumentItemGrossTotalWithoutGST;
            AcCusSalesOrderMItem.DocumentLocalItemTotalPrice = AcCusSalesOrderMItem.DocumentItemTotalPrice;
            AcCusSalesOrderMItem.DocumentLocalNetAmount = AcCusSalesOrderMItem.DocumentNetAmount;
            AcCusSalesOrderMItem.DocumentNote = "";
            AcCusSalesOrderMItem.DocumentRemark = docHeader.DocumentRemark;
            AcCusSalesOrderMItem.DocumentYourReference = docHeader.DocumentYourReference;
            AcCusSalesOrderMItem.EditBy = strLoginUser;
            AcCusSalesOrderMItem.EditDate = DateTime.Now;
            AcCusSalesOrderMItem.ExportDeclarationNumber = "";
            AcCusSalesOrderMItem.ExtraRemark1 = docHeader.ExtraRemark1;
            AcCusSalesOrderMItem.ExtraRemark2 = docHeader.ExtraRemark2;
            AcCusSalesOrderMItem.ExtraRemark3 = docHeader.ExtraRemark3;
            AcCusSalesOrderMItem.ExtraRemark4 = docHeader.ExtraRemark4;
            AcCusSalesOrderMItem.IsCancel = "N";
            AcCusSalesOrderMItem.IsEnableGST = docHeader.IsEnableGST;
            AcCusSalesOrderMItem.IsEnableSLT = "N";
            AcCusSalesOrderMItem.IsEnableSVT = "N";
            AcCusSalesOrderMItem.IsRoundCent = "Y";
            AcCusSalesOrderMItem.RefDocumentNo = docHeader.RefDocumentNo;
            AcCusSalesOrderMItem.ShipToAddress1 = docHeader.ShipToAddress1;
            AcCusSalesOrderMItem.ShipToAddress2 = docHeader.ShipToAddress2;
            AcCusSalesOrderMItem.ShipToAddress3 = docHeader.ShipToAddress3;
            AcCusSalesOrderMItem.ShipToAddress4 = docHeader.ShipToAddress4;
            AcCusSalesOrderMItem.ShipToAttention = docHeader.ShipToAttention;
            AcCusSalesOrderMItem.ShipToContact1 = docHeader.ShipToContact1;
            AcCusSalesOrderMItem.ShipToContact2 = docHeader.ShipToContact2;
            AcCusSalesOrderMItem.ShipToFax = docHeader.ShipToFax;
            AcCusSalesOrderMItem.ShipToPhone1 = docHeader.ShipToPhone1;
            AcCusSalesOrderMItem.ShipToPhone2 = docHeader.ShipToPhone2;
            AcCusSalesOrderMItem.ShipToRemark = docHeader.ShipToRemark;
            AcCusSalesOrderMItem.ShipToShipVia = docHeader.ShipToShipVia;
            AcCusSalesOrderMItem.SSTExemptionCertNumber = "";
            AcCusSalesOrderMItem.Stamp = 0;
            AcCusSalesOrderMItem.IsDepositTransaction = "N";
            if (hasProvidedAcAccountDepartmentID)
            {
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
                {
                    AcCusSalesOrderMItem.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
                }
            }
            if (hasProvidedAcAccountJobID)
            {
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountJobID))
                {
                    AcCusSalesOrderMItem.AcAccountJobID = docHeader.AcAccountJobID;
                }
            }

            // Start DocumentDetails
            List<Acvw_AcStockCompany> tempAcStockMaster = null;

            // Lines are rebuilt entirely from the request. No old line is kept, and each new line
            // gets a new GUID.
            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in docDetails)
            {
                tempAcStockMaster = new List<Acvw_AcStockCompany>();

                // The same two lookup modes as in create: by stock and UOM IDs, or by barcode
                // against the company's stock view.
                if (!hasProvidedDetailStockBarcode)
                {
                    if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                    {
                        Acvw_AcStockCompany tempStockMasterRecord = new Acvw_AcStockCompany();
                        tempStockMasterRecord.AcStockID = "";
                        tempStockMasterRecord.AcStockUOMID = "";
                        if (tempAcStockMaster == null)
                        {
                            tempAcStockMaster = new List<Acvw_AcStockCompany>();
                        }
                        tempAcStockMaster.Add(tempStockMasterRecord);
                    }
                    else
                    {
                        var pAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: System.Data.DbType.String);
                        var pAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: System.Data.DbType.String);
                        tempAcStockMaster = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { pAcCompanyID, pAcStockID, pAcStockUOMID });
                    }
                }
                else
                {
                    if (detRow.StockBarcode == "")
                    {
                        Acvw_AcStockCompany tempStockMasterRecord = new Acvw_AcStockCompany();
                        tempStockMasterRecord.AcStockID = "";
                        tempStockMasterRecord.AcStockUOMID = "";
                        if (tempAcStockMaster == null)
                        {
                            tempAcStockMaster = new List<Acvw_AcStockCompany>();
                        }
                        tempAcStockMaster.Add(tempStockMasterRecord);
                    }
                    else
                    {
                        var pStockBarcode1 = Db.CreateParam("StockBarcode", detRow.StockBarcode, dbType: System.Data.DbType.String);
                        // The barcode lookup also accepts extra barcodes from AcStockBarcode, and
                        // the first returned match is used.
                        tempAcStockMaster = Db.SqlList<Acvw_AcStockCompany>("SELECT a.AcStockID, a.AcStockUOMID, a.StockBarcode, a.AccountNoSales, a.AccountNoSalesReturn FROM Acvw_AcStockCompany a WHERE a.AcCompanyID = @AcCompanyID AND (a.StockBarcode = @StockBarcode OR EXISTS(SELECT 1 FROM AcStockBarcode x WHERE x.AcCompanyID = a.AcCompanyID AND x.AcStockID = a.AcStockID AND x.AcStockUOMID = a.AcStockUOMID AND x.Barcode = @StockBarcode)) ", new[] { pAcCompanyID, pStockBarcode1 });
                    }
                }

                if (tempAcStockMaster.Count == 0)
                {
                    validatorDatabase.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = String.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var error = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                        error.ErrorCode = "RecordNotExists";
                        context.AddFailure(error);
                    });
                }

                // Tax Code Exists
                if (!string.IsNullOrEmpty(detRow.AcTaxID))
                {
                    var pAcTaxID = Db.CreateParam("AcTaxID", detRow.AcTaxID, dbType: System.Data.DbType.String);
                    var pDocDate = Db.CreateParam("DocumentDate", AcCusSalesOrderMItem.DocumentDate, dbType: System.Data.DbType.DateTime);
                    var pDocCountry = Db.CreateParam("AcCountryID", "SGP", dbType: System.Data.DbType.String);

                    // The tax code must be in effect on the re-created order's document date for
                    // country SGP, as in create.
                    var taxCodeDetails = Db.SqlList<AcTaxEffectiveAs>("SELECT a.AcTaxID, a.TaxPercent FROM AcTaxEffectiveAs a JOIN AcTax t ON t.AcTaxID = a.AcTaxID JOIN AcSystemTax s ON s.AcSystemTaxID = t.AcSystemTaxID WHERE a.AcTaxID = @AcTaxID AND a.EffectiveFrom <= @DocumentDate AND a.EffectiveTo >= @DocumentDate AND s.AcCountryID = @AcCountryID ", new[] { pAcTaxID, pDocDate, pDocCountry });

                    if (taxCodeDetails.Count == 0)
                    {
                        validatorDatabase.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var message = String.Format("Tax Code not exists as at document date {0}. Tax Code: {1}", docHeader.DocumentDate.ToString("yyyy/MM/dd"), detRow.AcTaxID);
                            var error = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                            error.ErrorCode = "RecordNotExists";
                            context.AddFailure(error);
                        });
                    }
                }

                // IsGSTInclusive
                if ((detRow.ItemIsGSTInclusive != "Y" && detRow.ItemIsGSTInclusive != "N"))
                {
                    validatorDatabase.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("ItemIsGSTInclusive");
                        var message = String.Format("ItemIsGSTInclusive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var error = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                        error.ErrorCode = "Invalid_YN";
                        context.AddFailure(error);
                    });
                }

                // Database validation
                validResult = validatorDatabase.Validate(request.CustomerSalesOrder);
                // Every row passes its checks before the delete batch is built, so a bad row
                // leaves the old order untouched.
                if (!validResult.IsValid) { throw validResult.ToException(); }

                // Start Populate Details To AcCusSalesOrderD
                var setOrderD = new AcCusSalesOrderD();

                setOrderD.AcCusSalesOrderDID = Guid.NewGuid().ToString();
                setOrderD.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
                setOrderD.ItemNo = detRow.ItemNo;
                setOrderD.ItemDisplaySeq = detRow.ItemNo;
                setOrderD.AcCompanyID = AcCompanyID;
                // The stock IDs and barcode come from the row or the lookup, depending on the
                // mode, exactly as in create.
                if (!hasProvidedDetailStockBarcode)
                {
                    setOrderD.AcStockID = detRow.AcStockID;
                    setOrderD.AcStockUOMID = detRow.AcStockUOMID;
                    setOrderD.StockBarcode = tempAcStockMaster[0].StockBarcode;
                }
                else
                {
                    setOrderD.AcStockID = tempAcStockMaster[0].AcStockID;
                    setOrderD.AcStockUOMID = tempAcStockMaster[0].AcStockUOMID;
                    setOrderD.StockBarcode = detRow.StockBarcode;
                }
                setOrderD.ItemUnitPrice = detRow.ItemUnitPrice;
                setOrderD.ItemQuantity = detRow.ItemQuantity;
                setOrderD.ItemGrossTotal = detRow.ItemGrossTotal;
                setOrderD.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                setOrderD.ItemDiscountAmount = detRow.ItemDiscountAmount;
                setOrderD.ItemTotalPrice = detRow.ItemTotalPrice;
                setOrderD.ItemCurrencyRate = 1;
                setOrderD.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                setOrderD.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                setOrderD.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                setOrderD.ItemRemark1 = detRow.ItemRemark1;
                setOrderD.ItemRemark2 = "";
                setOrderD.MatchIsActive = "N";
                setOrderD.MatchType = "";
                setOrderD.MatchDocumentNo = "";
                setOrderD.MatchItemNo = 0;
                setOrderD.CreateBy = strLoginUser;
                setOrderD.CreateDate = DateTime.Now;
                setOrderD.EditBy = strLoginUser;
                setOrderD.EditDate = DateTime.Now;
                setOrderD.Stamp = 0;

                setOrderD.AcTaxID = detRow.AcTaxID;
                setOrderD.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;
                setOrderD.ItemIsCapitalGoods = "N";
                setOrderD.ItemGSTPercent = detRow.ItemGSTPercent;
                setOrderD.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
                setOrderD.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
                setOrderD.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
                setOrderD.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                setOrderD.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                setOrderD.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                setOrderD.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                setOrderD.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                setOrderD.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                setOrderD.ItemGSTAmount = detRow.ItemGSTAmount;
                setOrderD.ItemLocalGSTAmount = detRow.ItemGSTAmount;
                setOrderD.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                setOrderD.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                setOrderD.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                setOrderD.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                setOrderD.ItemLocalTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                setOrderD.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                // Revenue account choice is the same: the quantity sign picks return or sales,
                // stock first, then company settings, then a row override.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(tempAcStockMaster[0].AccountNoSalesReturn))
                    {
                        setOrderD.AccountNoItem = tempAcStockMaster[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        setOrderD.AccountNoItem = tempAcCompanySystemSetting[0].AccountNoSalesReturn;

                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(tempAcStockMaster[0].AccountNoSales))
                    {
                        setOrderD.AccountNoItem = tempAcStockMaster[0].AccountNoSales;
                    }
                    else
                    {
                        setOrderD.AccountNoItem = tempAcCompanySystemSetting[0].AccountNoSales;
                    }
                }
                if (hasProvidedDetailAccountNoItem)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                    {
                        setOrderD.AccountNoItem = detRow.AccountNoItem;
                    }
                }
                // Line department and job again start from company settings, not from the header.
                setOrderD.AcAccountDepartmentID = tempAcCompanySystemSetting[0].AcAccountDepartmentID;
                setOrderD.AcAccountJobID = tempAcCompanySystemSetting[0].AcAccountJobID;
                if (hasProvidedDetailAcAccountDepartmentID)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                    {
                        setOrderD.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                    }
                }
                if (hasProvidedDetailAcAccountJobID)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountJobID))
                    {
                        setOrderD.AcAccountJobID = detRow.AcAccountJobID;
                    }
                }
                setOrderD.AccountNoGST = tempAcCompanySystemSetting[0].AccountNoGSTOutputControl;
                setOrderD.AcTariffID = "";
                setOrderD.ItemRemark3 = "";

                AcCusSalesOrderDItemList.Add(setOrderD);
            }

            // One batch removes the old order. It runs the unpost procedure first, then deletes
            // files, lines and finally the header. The batch carries its own BEGIN TRAN and COMMIT
            // TRAN text.
            StringBuilder strSqlUnPost = new StringBuilder();
            strSqlUnPost.AppendLine("BEGIN TRAN");
            strSqlUnPost.AppendLine("EXEC dbo.pfPostCusSalesOrderDelete @DocumentNumber ");
            strSqlUnPost.AppendLine("DELETE AcCusSalesOrderFile WHERE AcCusSalesOrderMID = @DocumentNumber ");
            strSqlUnPost.AppendLine("DELETE AcCusSalesOrderD WHERE AcCusSalesOrderMID = @DocumentNumber ");
            strSqlUnPost.AppendLine("DELETE AcCusSalesOrderM WHERE AcCusSalesOrderMID = @DocumentNumber ");
            strSqlUnPost.AppendLine("COMMIT TRAN");

            // The transaction is opened before the batch runs, so the delete and the saves that
            // follow share it.
            System.Data.IDbTransaction AcDocTran = Db.OpenTransaction();
            try
            {
                IDbCommand dbCmd = Db.CreateCommand();
                dbCmd.CommandText = strSqlUnPost.ToString();
                dbCmd.CommandType = CommandType.Text;
                // Every statement in the batch uses the single @DocumentNumber parameter.
                IDbDataParameter pDocumentNumber = Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID);
                dbCmd.Parameters.Add(pDocumentNumber);
                dbCmd.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // A failure in the delete batch rolls back and is reported as DocumentPosting with
                // the database message. It throws before any save.
                AcDocTran.Rollback();
                validatorDatabase.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var message = String.Format("Document failed to post. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    var error = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    error.ErrorCode = "DocumentPosting";
                    context.AddFailure(error);
                });

                validResult = validatorDatabase.Validate(request.CustomerSalesOrder);
                if (!validResult.IsValid) { throw validResult.ToException(); }
            }

            // The delete batch ran in this transaction, so a failed save restores the old order.
            // The new header and lines are then written as in create, under the same order number.
            try
            {
                // Save inserts the new header because the batch in this transaction already
                // deleted the old header row.
                Db.Save(AcCusSalesOrderMItem);

                foreach (AcCusSalesOrderD itemRow in AcCusSalesOrderDItemList)
                {
                    Db.Save(itemRow);
                }

                // The commit makes the delete and the re-insert visible together.
                AcDocTran.Commit();
            }
            catch (Exception ex)
            {
                // Rolls back, then reports a DocumentSaving failure and throws, as in create.
                AcDocTran.Rollback();

                validatorDatabase.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var message = String.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    var error = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    error.ErrorCode = "DocumentSaving";
                    context.AddFailure(error);
                });

                validResult = validatorDatabase.Validate(request.CustomerSalesOrder);
                if (!validResult.IsValid) { throw validResult.ToException(); }
            }


            // Posting of the re-created order runs after the commit, as in create. A failure here
            // leaves the new order saved but reports a DocumentPosting error.
            string strPostingSteps = "";
            try
            {
                strPostingSteps = "Posting Document";

                IDbCommand dbCmd = Db.CreateCommand();
                dbCmd.CommandText = "EXEC dbo.pfPostCusSalesOrder @DocumentNumber";
                dbCmd.CommandType = CommandType.Text;
                dbCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID));
                dbCmd.ExecNonQuery();

            }
            catch (Exception ex)
            {
                validatorDatabase.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var message = String.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    var error = new ValidationFailure(propertyName, message, docHeader.AcCusSalesOrderMID);
                    error.ErrorCode = "DocumentPosting";
                    context.AddFailure(error);
                });

                validResult = validatorDatabase.Validate(request.CustomerSalesOrder);
                if (!validResult.IsValid) { throw validResult.ToException(); }
            }

            // Output to response
            var rsp_saveHeader = new CustomerSalesOrderSimple_GST_SGP();
            // Returns the stored state of the re-created order, with lines sorted by ItemNo.
            rsp_saveHeader.DocumentHeader = Db.Single<AcCusSalesOrderMSimple_GST_SGP>(x => x.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID);
            rsp_saveHeader.DocumentDetails = Db.Select<AcCusSalesOrderDSimple_GST_SGP>(o => o.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID).OrderBy(p => p.ItemNo).ToList();

            var response = new ReCreateCustomerSalesOrderSimple_GST_SGP_Response()
            {
                CustomerSalesOrder = rsp_saveHeader
            };
            return response;
        }

        // SubFunctions ==================================================================================================
        private void CheckDepartmentIDIsExist(CustomerSalesOrderSimple_GST_SGP salesOrderSimple, ref CustomerSalesOrderSimple_GST_SGP_Validator validator)
        {
            // Adds a failing rule to the caller's validator for the header department and for each
            // non-blank line department not found in AcAccountDepartment. It runs queries but
            // never throws itself. It reads the request's own header and lines, not the handler's
            // converted copies.
            var docHeader = salesOrderSimple.DocumentHeader;
            var docDetails = salesOrderSimple.DocumentDetails;

            // Check Document Header's AccountDepartmentID
            string headerAccountDepartmentID = docHeader.AcAccountDepartmentID;
            if (!string.IsNullOrWhiteSpace(headerAccountDepartmentID))
            {
                // A null scalar from the lookup means no AcAccountDepartment row has this ID.
                if (DatabaseIsExist_AcAccountDepartmentID(headerAccountDepartmentID) == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = String.Format("AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0}", docHeader.AcAccountDepartmentID);
                        var error = new ValidationFailure(propertyName, message, docHeader.AcAccountDepartmentID);
                        error.ErrorCode = "RecordNotExists";
                        context.AddFailure(error);
                    });
                }
            }

            // Check Document Detail AcAccountDepartmentID
            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in docDetails)
            {
                // Copied into locals on each pass, so each rule reports its own row's ItemNo and
                // value when Validate runs later.
                int detItemNo = detRow.ItemNo;
                string detailAccountNoItem = detRow.AcAccountDepartmentID;
                // Each non-blank detail row's department is looked up as given. A failure names the
                // row's ItemNo and carries the header department as the attempted value.
                if (!string.IsNullOrWhiteSpace(detailAccountNoItem) && DatabaseIsExist_AcAccountDepartmentID(detailAccountNoItem) == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = String.Format("Detail's AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0} ItemNo: {1}", detailAccountNoItem, detItemNo.ToString());
                        var error = new ValidationFailure(propertyName, message, docHeader.AcAccountDepartmentID);
                        error.ErrorCode = "RecordNotExists";
                        context.AddFailure(error);
                    });
                }
            }
        }

        /// <summary>
        /// Works like the department check, against AcAccountJob. The header job and each non-blank
        /// line job are looked up, and each missing one adds its own failing rule to the validator
        /// passed in.
        /// </summary>
        private void CheckJobIDIsExist(CustomerSalesOrderSimple_GST_SGP salesOrderSimple, ref CustomerSalesOrderSimple_GST_SGP_Validator validator)
        {
            var docHeader = salesOrderSimple.DocumentHeader;
            var docDetails = salesOrderSimple.DocumentDetails;

            // Check Document Header's AcAccountJobID
            string headerAccountJobID = docHeader.AcAccountJobID;
            // A blank header job skips its lookup, but the line checks below still run.
            if (!string.IsNullOrWhiteSpace(headerAccountJobID))
            {
                if (DatabaseIsExist_AcAccountJobID(headerAccountJobID) == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = String.Format("AcAccountJobID not exists. AcAccountJobID ID: {0}", docHeader.AcAccountJobID);
                        var error = new ValidationFailure(propertyName, message, docHeader.AcAccountJobID);
                        error.ErrorCode = "RecordNotExists";
                        context.AddFailure(error);
                    });
                }
            }

            // Check Document Detail AcAccountJobID
            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in docDetails)
            {
                // Locals copied on each pass tie each rule's message to this row. The attempted
                // value recorded is the header job.
                int detItemNo = detRow.ItemNo;
                string detailAccountNoItem = detRow.AcAccountJobID;
                if (!string.IsNullOrWhiteSpace(detailAccountNoItem) && DatabaseIsExist_AcAccountJobID(detailAccountNoItem) == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = String.Format("Detail's AcAccountJobID not exists. AcAccountJobID ID: {0} ItemNo: {1}", detailAccountNoItem, detItemNo.ToString());
                        var error = new ValidationFailure(propertyName, message, docHeader.AcAccountJobID);
                        error.ErrorCode = "RecordNotExists";
                        context.AddFailure(error);
                    });
                }
            }
        }

        /// <summary>
        /// Checks every non-blank AccountNoItem against AcAccountChart for the company of the order's
        /// location. The company is read here on its own, because this runs before the main company
        /// lookup.
        /// </summary>
        private void CheckDetailAccountNoItemIsExist(CustomerSalesOrderSimple_GST_SGP salesOrderSimple, ref CustomerSalesOrderSimple_GST_SGP_Validator validator)
        {
            var docDetails = salesOrderSimple.DocumentDetails;

            // Scalar reads AcCompanyID for the request's location. A failure for a missing
            // location was already queued by the caller and is reported together with these.
            var pAcLocationID = Db.CreateParam("AcLocationID", salesOrderSimple.DocumentHeader.AcLocationID, dbType: System.Data.DbType.String);
            string AcCompanyID = ServiceStack.OrmLite.OrmLiteReadApi.Scalar<string>(Db, "SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { pAcLocationID });

            foreach (AcCusSalesOrderDSimple_GST_SGP detRow in docDetails)
            {
                int detItemNo = detRow.ItemNo;
                string detailAccountNoItem = detRow.AccountNoItem;
                string companyID = AcCompanyID;
                // Each non-blank account must exist in AcAccountChart for this company. The
                // failure records the account number itself as the attempted value.
                if (!string.IsNullOrWhiteSpace(detailAccountNoItem) && DatabaseIsExist_DetailAccountNoItem(detailAccountNoItem, companyID) == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = String.Format("Detail's AccountNoItem not exists. AccountNoItem ID: {0} ItemNo: {1}", detailAccountNoItem, detItemNo.ToString());
                        var error = new ValidationFailure(propertyName, message, detailAccountNoItem);
                        error.ErrorCode = "RecordNotExists";
                        context.AddFailure(error);
                    });
                }
            }
        }

        /// <summary>
        /// Returns the raw ExecuteScalar result: 1 when a department with this ID exists, null
        /// otherwise. The lookup is not limited to a company.
        /// </summary>
        private object DatabaseIsExist_AcAccountDepartmentID(string deparmentID)
        {
            IDbCommand dbCmd2 = Db.CreateCommand();
            dbCmd2.CommandText = "SELECT 1 As Record FROM AcAccountDepartment WHERE AcAccountDepartmentID = @AcAccountDepartmentID";
            dbCmd2.CommandType = CommandType.Text;
            IDbDataParameter pAcAccountDepartmentID2 = Db.CreateParam("AcAccountDepartmentID", deparmentID);
            dbCmd2.Parameters.Add(pAcAccountDepartmentID2);

            return dbCmd2.ExecuteScalar();
        }

        /// <summary>
        /// Same existence probe against AcAccountJob: 1 when the job ID exists, null otherwise, not
        /// limited to a company.
        /// </summary>
        private object DatabaseIsExist_AcAccountJobID(string deparmentID)
        {
            IDbCommand dbCmd2 = Db.CreateCommand();
            dbCmd2.CommandText = "SELECT 1 As Record FROM AcAccountJob WHERE AcAccountJobID = @AcAccountJobID";
            dbCmd2.CommandType = CommandType.Text;
            IDbDataParameter pAcAccountDepartmentID2 = Db.CreateParam("AcAccountJobID", deparmentID);
            dbCmd2.Parameters.Add(pAcAccountDepartmentID2);

            return dbCmd2.ExecuteScalar();
        }

        /// <summary>
        /// Probe limited to one company. An account number that exists only in another company's
        /// chart returns null here.
        /// </summary>
        private object DatabaseIsExist_DetailAccountNoItem(string AccountNoItem, string AcCompanyID)
        {
            IDbCommand dbCmd = Db.CreateCommand();
            // Both the account number and the company must match one chart row for a non-null
            // result.
            dbCmd.CommandText = "SELECT 1 As Record FROM AcAccountChart WHERE AccountNo = @AccountNo AND AcCompanyID = @AcCompanyID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter pAccountNoItem = Db.CreateParam("AccountNo", AccountNoItem);
            IDbDataParameter pAcCompanyID = Db.CreateParam("AcCompanyID", AcCompanyID);
            dbCmd.Parameters.Add(pAccountNoItem);
            dbCmd.Parameters.Add(pAcCompanyID);

            return dbCmd.ExecuteScalar();
        }
    }
}
