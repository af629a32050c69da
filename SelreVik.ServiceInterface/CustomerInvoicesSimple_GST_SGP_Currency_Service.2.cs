/*
 * Creates one customer invoice from an API request: it validates the header and each detail line
 * against the database, builds the header and detail rows, saves them, runs a fixed chain of
 * posting procedures, and returns the stored invoice. Checks are collected as failure rules on one
 * shared validator; each Validate call after such a rule is added throws, so later steps run only
 * when every earlier check passed. The header totals are sums of the client-supplied line amounts.
 * The header and details are saved in one transaction, and the posting steps run after it commits.
 * The response is read back from the database.
 */
namespace SelreVik.ServiceInterface
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using ServiceStack;
    using ServiceStack.FluentValidation;
    using ServiceStack.FluentValidation.Results;
    using ServiceStack.OrmLite;
    using SelreVik.ServiceModel;
    using SelreVik.ServiceModel.Types;
    using SelreVik.ServiceModel.Types.CustomerInvoice;

    /// <summary>
    /// ServiceStack rejects unauthenticated callers before any method runs; Post also requires the
    /// ADD permission declared on it.
    /// </summary>
    [Authenticate]
    public class CustomerInvoicesSimple_GST_SGP_Currency_Service : Service
    {

        const int PageCount = 20;

        [RequiredPermission("CustomerInvoice-Transaction.ADD")]
        public Object Post(CreateCustomerInvoiceSimple_GST_SGP_Currency request)
        {
            // Sets a 600-second timeout for commands on this connection, which covers the lookups,
            // the saves and the posting procedure calls below.
            Db.SetCommandTimeout(600);

            // ConvertTo copies matching properties by name, so the header and detail types only
            // need the same property names as the request DTOs.
            AcCusInvoiceMSimple_GST_SGP_Currency docHeader = request.CustomerInvoice.DocumentHeader.ConvertTo<AcCusInvoiceMSimple_GST_SGP_Currency>();
            List<AcCusInvoiceDSimple_GST_SGP_Currency> docDetails = request.CustomerInvoice.DocumentDetails.ConvertTo<List<AcCusInvoiceDSimple_GST_SGP_Currency>>();

            AcCusInvoiceM newAcCusInvoiceM = new AcCusInvoiceM();
            List<AcCusInvoiceD> newAcCusInvoiceD = new List<AcCusInvoiceD>();

            //Validation Add
            CustomerInvoiceSimple_GST_SGP_Currency_Add_Validator customerInvoiceAddValidator = new CustomerInvoiceSimple_GST_SGP_Currency_Add_Validator();
            ValidationResult validationResult = new ValidationResult();
            // This first check runs before any database lookup, and its failures are thrown as a
            // ServiceStack validation exception that reports them to the caller.
            validationResult = customerInvoiceAddValidator.Validate(request.CustomerInvoice);
            if (!validationResult.IsValid)
            {
                throw validationResult.ToException();
            }

            // Only this validator is reused from here on. Below, a rule is added to it only when a
            // check has already failed, and the rule's Custom body always adds that failure, so
            // any later Validate call throws.
            CustomerInvoiceSimple_GST_SGP_Currency_Validator customerInvoiceValidator = new CustomerInvoiceSimple_GST_SGP_Currency_Validator();
            IDbCommand dbcmd = Db.CreateCommand();
            dbcmd.CommandText = "SELECT 1 As Record FROM AcCusInvoiceM WHERE AcCusInvoiceMID = @AcCusInvoiceMID";
            dbcmd.CommandType = CommandType.Text;
            IDbDataParameter dbparam_AcCusInvoiceMID = Db.CreateParam("AcCusInvoiceMID", docHeader.AcCusInvoiceMID);
            dbcmd.Parameters.Add(dbparam_AcCusInvoiceMID);
            // SELECT 1 returns a row only when the key exists, so ExecuteScalar gives null for a
            // missing record. Here a non-null result means the invoice number is already taken,
            // and the request is rejected as a duplicate.
            if (dbcmd.ExecuteScalar() != null)
            {
                // The failure carries the invoice number as its attempted value and a fixed error
                // code. Later failures reuse this shape with their own message and code.
                customerInvoiceValidator.RuleFor(r => r).Custom((r, context) => context.AddFailure(new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"), $"Record already exists. Invoice Number: {docHeader.AcCusInvoiceMID}", docHeader.AcCusInvoiceMID, "RecordExists")));
            }
            dbcmd = Db.CreateCommand();
            dbcmd.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbcmd.CommandType = CommandType.Text;
            IDbDataParameter dbparam_AcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            dbcmd.Parameters.Add(dbparam_AcLocationID);
            // The location must exist, because the company, its settings and its stock lookups are
            // all resolved through it.
            if (dbcmd.ExecuteScalar() == null)
            {
                customerInvoiceValidator.RuleFor(r => r).Custom((r, context) => context.AddFailure(new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"), $"Location not exists. Location ID: {docHeader.AcLocationID}", docHeader.AcCusInvoiceMID, "RecordNotExists")));
            }
            dbcmd = Db.CreateCommand();
            dbcmd.CommandText = "SELECT 1 As Record FROM AcCurrency WHERE AcCurrencyID = @AcCurrencyID";
            dbcmd.CommandType = CommandType.Text;
            IDbDataParameter dbparam_AcCurrencyID = Db.CreateParam("AcCurrencyID", docHeader.AcCurrencyID);
            dbcmd.Parameters.Add(dbparam_AcCurrencyID);
            if (dbcmd.ExecuteScalar() == null)
            {
                customerInvoiceValidator.RuleFor(r => r).Custom((r, context) => context.AddFailure(new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"), $"Currency not exists. Currency ID: {docHeader.AcCurrencyID}", docHeader.AcCusInvoiceMID, "RecordNotExists")));
            }
            dbcmd = Db.CreateCommand();
            dbcmd.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            dbcmd.CommandType = CommandType.Text;
            IDbDataParameter dbparam_AcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID);
            dbcmd.Parameters.Add(dbparam_AcCustomerID);
            if (dbcmd.ExecuteScalar() == null)
            {
                customerInvoiceValidator.RuleFor(r => r).Custom((r, context) => context.AddFailure(new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"), $"Customer not exists. Customer ID: {docHeader.AcCustomerID}", docHeader.AcCusInvoiceMID, "RecordNotExists")));
            }
            // The flag records whether the caller chose a salesman. Only null means not chosen: an
            // empty string is still looked up and fails unless a row with that ID exists.
            Boolean newSalesman = false;
            if (docHeader.AcSalesmanID == null)
            {
                newSalesman = false;
            }
            else
            {
                newSalesman = true;
                dbcmd = Db.CreateCommand();
                dbcmd.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                dbcmd.CommandType = CommandType.Text;
                IDbDataParameter dbparam_AcSalesmanID = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID);
                dbcmd.Parameters.Add(dbparam_AcSalesmanID);
                if (dbcmd.ExecuteScalar() == null)
                {
                    customerInvoiceValidator.RuleFor(r => r).Custom((r, context) => context.AddFailure(new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"), $"Salesman not exists. Salesman ID: {docHeader.AcSalesmanID}", docHeader.AcCusInvoiceMID, "RecordNotExists")));
                }
            }
            // The comparison is exact and case-sensitive, so "y", null or an empty value all fail.
            if (docHeader.IsEnableGST != "Y"
                && docHeader.IsEnableGST != "N")
            {
                customerInvoiceValidator.RuleFor(r => r).Custom((r, context) => context.AddFailure(new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsEnableGST"), $"IsEnableGST value provided must be Y/N. Invoice Number: {docHeader.AcCusInvoiceMID}", docHeader.AcCusInvoiceMID, "Invalid_YN")));
            }
            // All header failures found so far are reported together in one exception. When this
            // passes, the code has added no rules, so the per-line checks start from a clean
            // validator.
            validationResult = customerInvoiceValidator.Validate(request.CustomerInvoice);
            if (!validationResult.IsValid)
            {
                throw validationResult.ToException();
            }

            IDbDataParameter dbparam_Location = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);
            // The company is found through the location, whose existence was checked above. This
            // ID scopes the settings and stock queries that follow.
            String acCompanyID = Db.Scalar<String>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { dbparam_Location });

            // This fixed label is written to every CreateBy and EditBy field on the header and the
            // details.
            String user = "WEB API";

            List<AcCompanySystemSetting> acCompanySystemSetting = null;
            IDbDataParameter dbparam_CompanyID = Db.CreateParam("AcCompanyID", acCompanyID, dbType: DbType.String);
            // The company's default ledger accounts, department and job. The code reads row [0]
            // and expects at least one settings row for the company.
            acCompanySystemSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { dbparam_CompanyID });

            List<AcCustomer> acCustomerList = null;
            IDbDataParameter dbparam_CustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, dbType: DbType.String);
            // The customer row exists because of the check above. It supplies the term and, when
            // none was given, the default salesman.
            acCustomerList = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new[] { dbparam_CustomerID });

            newAcCusInvoiceM.AcAccountDepartmentID = acCompanySystemSetting[0].AcAccountDepartmentID;
            newAcCusInvoiceM.AcAccountJobID = acCompanySystemSetting[0].AcAccountJobID;
            newAcCusInvoiceM.AcCompanyID = acCompanyID;
            newAcCusInvoiceM.AccountNoDiscount = acCompanySystemSetting[0].AccountNoSalesDiscount;
            newAcCusInvoiceM.AccountNoTax = acCompanySystemSetting[0].AccountNoSalesTax;
            newAcCusInvoiceM.AccountNoTrade = acCompanySystemSetting[0].AccountNoTradeDebtorControl;
            // Fields the request does not carry get fixed defaults here and in the assignments
            // below: empty strings, zero, "N", or the current date.
            newAcCusInvoiceM.AcCountryID = "";
            newAcCusInvoiceM.AcCurrencyID = docHeader.AcCurrencyID;
            newAcCusInvoiceM.AcCusInvoiceMID = docHeader.AcCusInvoiceMID;
            newAcCusInvoiceM.AcCustomerID = docHeader.AcCustomerID;
            newAcCusInvoiceM.AcLocationID = docHeader.AcLocationID;
            if (newSalesman == true)
            {
                newAcCusInvoiceM.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                // When no salesman was supplied, the customer's own default salesman is used. This
                // value is also copied to every detail line.
                newAcCusInvoiceM.AcSalesmanID = acCustomerList[0].AcSalesmanID;
            }
            newAcCusInvoiceM.AcTermID = acCustomerList[0].AcTermID;
            newAcCusInvoiceM.CreateBy = user;
            newAcCusInvoiceM.CreateDate = DateTime.Now;
            newAcCusInvoiceM.CurrencyRate = docHeader.CurrencyRate;
            // Header totals are sums of the client-supplied line amounts. They are not
            // recalculated from price and quantity, so they are only as consistent as the request.
            // An empty detail list gives totals of zero.
            newAcCusInvoiceM.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            newAcCusInvoiceM.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            newAcCusInvoiceM.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            // Net is the line total plus the line GST. For example, lines of 100 and 50 with GST
            // of 9 and 4.5 give 163.5. A cent balance of 0.02 then makes the final amount 163.52.
            newAcCusInvoiceM.DocumentNetAmount = newAcCusInvoiceM.DocumentItemTotalPrice + docDetails.Sum(item => item.ItemGSTAmount);
            newAcCusInvoiceM.DocumentCentBalance = docHeader.DocumentCentBalance;
            newAcCusInvoiceM.DocumentFinalAmount = newAcCusInvoiceM.DocumentNetAmount + newAcCusInvoiceM.DocumentCentBalance;
            // The time part is removed here. The tax lookup below compares against this stripped
            // date, so a tax whose EffectiveTo is stored as midnight on the document day still
            // matches.
            newAcCusInvoiceM.DocumentDate = docHeader.DocumentDate.Date;
            newAcCusInvoiceM.DocumentDiscountAmount = 0;
            newAcCusInvoiceM.DocumentDiscountType = "";
            newAcCusInvoiceM.DocumentItemDiscountAmountWithGST = docDetails.Sum(item => item.ItemDiscountAmountWithGST);
            newAcCusInvoiceM.DocumentItemDiscountAmountWithoutGST = docDetails.Sum(item => item.ItemDiscountAmountWithoutGST);
            newAcCusInvoiceM.DocumentItemGrossTotalWithGST = docDetails.Sum(item => item.ItemGrossTotalWithGST);
            newAcCusInvoiceM.DocumentItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemGrossTotalWithoutGST);
            newAcCusInvoiceM.DocumentItemGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
            newAcCusInvoiceM.DocumentItemLocalGSTAmount = docDetails.Sum(item => item.ItemLocalGSTAmount);
            newAcCusInvoiceM.DocumentItemTotalPriceWithGST = docDetails.Sum(item => item.ItemTotalPriceWithGST);
            newAcCusInvoiceM.DocumentItemTotalPriceWithoutGST = docDetails.Sum(item => item.ItemTotalPriceWithoutGST);
            newAcCusInvoiceM.DocumentLocalItemDiscountTotalWithGST = docDetails.Sum(item => item.ItemLocalDiscountAmountWithGST);
            newAcCusInvoiceM.DocumentLocalItemDiscountTotalWithoutGST = docDetails.Sum(item => item.ItemLocalDiscountAmountWithoutGST);
            newAcCusInvoiceM.DocumentLocalItemGrossTotal = docDetails.Sum(item => item.ItemLocalGrossTotal);
            newAcCusInvoiceM.DocumentLocalItemGrossTotalWithGST = docDetails.Sum(item => item.ItemLocalGrossTotalWithGST);
            newAcCusInvoiceM.DocumentLocalItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemLocalGrossTotalWithoutGST);
            newAcCusInvoiceM.DocumentLocalItemTotalPrice = docDetails.Sum(item => item.ItemLocalTotalPrice);
            // Local net uses the local line totals and local GST, in the same way as the
            // document-currency net above.
            newAcCusInvoiceM.DocumentLocalNetAmount = docDetails.Sum(item => item.ItemLocalTotalPrice) + docDetails.Sum(item => item.ItemLocalGSTAmount);
            // The cent balance is converted to local currency and rounded to 2 places with
            // midpoints away from zero. For example, 0.05 × 0.5 = 0.025 becomes 0.03, where
            // banker's rounding would give 0.02.
            newAcCusInvoiceM.DocumentLocalCentBalance = Math.Round(docHeader.DocumentCentBalance * docHeader.CurrencyRate, 2, MidpointRounding.AwayFromZero);
            newAcCusInvoiceM.DocumentLocalDiscountAmount = 0;
            // The local final amount is the local net plus the rounded local cent balance. It is
            // not the document final amount multiplied by the rate.
            newAcCusInvoiceM.DocumentLocalFinalAmount = newAcCusInvoiceM.DocumentLocalNetAmount + newAcCusInvoiceM.DocumentLocalCentBalance;
            newAcCusInvoiceM.DocumentNote = "";
            newAcCusInvoiceM.DocumentRemark = docHeader.DocumentRemark;
            newAcCusInvoiceM.DocumentYourReference = docHeader.DocumentYourReference;
            newAcCusInvoiceM.EditBy = user;
            newAcCusInvoiceM.EditDate = DateTime.Now;
            newAcCusInvoiceM.ExportDeclarationNumber = "";
            newAcCusInvoiceM.ExtraRemark1 = docHeader.ExtraRemark1;
            newAcCusInvoiceM.ExtraRemark2 = docHeader.ExtraRemark2;
            newAcCusInvoiceM.ExtraRemark3 = docHeader.ExtraRemark3;
            newAcCusInvoiceM.ExtraRemark4 = docHeader.ExtraRemark4;
            // The SLT and SVT flags are always "N" and cent rounding is always "Y". Only
            // IsEnableGST comes from the request.
            newAcCusInvoiceM.IsCancel = "N";
            newAcCusInvoiceM.IsEnableGST = docHeader.IsEnableGST;
            newAcCusInvoiceM.IsEnableSLT = "N";
            newAcCusInvoiceM.IsEnableSVT = "N";
            newAcCusInvoiceM.IsRoundCent = "Y";
            newAcCusInvoiceM.RefDocumentNo = docHeader.RefDocumentNo;
            newAcCusInvoiceM.ShipToAddress1 = docHeader.ShipToAddress1;
            newAcCusInvoiceM.ShipToAddress2 = docHeader.ShipToAddress2;
            newAcCusInvoiceM.ShipToAddress3 = docHeader.ShipToAddress3;
            newAcCusInvoiceM.ShipToAddress4 = docHeader.ShipToAddress4;
            newAcCusInvoiceM.ShipToAttention = docHeader.ShipToAttention;
            newAcCusInvoiceM.ShipToContact1 = docHeader.ShipToContact1;
            newAcCusInvoiceM.ShipToContact2 = docHeader.ShipToContact2;
            newAcCusInvoiceM.ShipToFax = docHeader.ShipToFax;
            newAcCusInvoiceM.ShipToPhone1 = docHeader.ShipToPhone1;
            newAcCusInvoiceM.ShipToPhone2 = docHeader.ShipToPhone2;
            newAcCusInvoiceM.ShipToRemark = docHeader.ShipToRemark;
            newAcCusInvoiceM.ShipToShipVia = docHeader.ShipToShipVia;
            newAcCusInvoiceM.SSTExemptionCertNumber = "";
            newAcCusInvoiceM.Stamp = 0;
            newAcCusInvoiceM.SubCompanyActionBy = "";
            newAcCusInvoiceM.SubCompanyIsImport = "N";
            // DateTime.Today carries no time part, unlike the CreateDate and EditDate timestamps
            // set from DateTime.Now.
            newAcCusInvoiceM.SubCompanyActionDate = DateTime.Today;
            newAcCusInvoiceM.IsDepositTransaction = "";
            newAcCusInvoiceM.AcCusSalesOrderMID = "";

            // This list is replaced for each line, so stocks[0] further down always refers to the
            // current line's stock record.
            List<Acvw_AcStockCompany> stocks;
            foreach (AcCusInvoiceDSimple_GST_SGP_Currency detRow in docDetails)
            {
                // Missing match fields are defaulted before validation. A null MatchIsActive
                // therefore counts as "N", and the match check below is skipped only when the
                // client sent an empty string.
                if (detRow.MatchIsActive == null)
                {
                    detRow.MatchIsActive = "N";
                }
                if (detRow.MatchType == null)
                {
                    detRow.MatchType = "";
                }
                if (detRow.MatchDocumentNo == null)
                {
                    detRow.MatchDocumentNo = "";
                }

                IDbDataParameter dbparam_Stock;
                IDbDataParameter dbparam_StockUOM;
                stocks = new List<Acvw_AcStockCompany>();
                // A line with both IDs empty is treated as a non-stock line. It gets a blank
                // placeholder record, so its accounts fall back to company defaults and its
                // barcode stays null. If only one ID is empty, the lookup still runs with that
                // empty value.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany acStockCompany = new Acvw_AcStockCompany();
                    stocks.Add(acStockCompany);
                }
                else
                {
                    dbparam_Stock = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                    dbparam_StockUOM = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);
                    // The company parameter created earlier is reused here, so stock is matched
                    // within the location's company. All three values must match one row.
                    stocks = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { dbparam_CompanyID, dbparam_Stock, dbparam_StockUOM });
                }

                // An empty result means the stock and UOM pair does not exist for this company.
                // Because this fails validation before stocks[0] is read, later lines can index
                // the list safely.
                if (stocks.Count == 0)
                {
                    customerInvoiceValidator.RuleFor(r => r).Custom((r, context) => context.AddFailure(new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"), $"Stock not exists. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}", docHeader.AcCusInvoiceMID, "RecordNotExists")));
                }

                // The tax code is optional. When given, it must have a rate in effect on the
                // document date, with both ends of the range inclusive, under a system tax for
                // country "SGP".
                if (!String.IsNullOrEmpty(detRow.AcTaxID))
                {
                    IDbDataParameter dbparam_AcTaxID = Db.CreateParam("AcTaxID", detRow.AcTaxID, dbType: DbType.String);
                    IDbDataParameter dbparam_DocumentDate = Db.CreateParam("DocumentDate", newAcCusInvoiceM.DocumentDate, dbType: DbType.DateTime);
                    IDbDataParameter dbparam_CountryID = Db.CreateParam("AcCountryID", "SGP", dbType: DbType.String);
                    List<AcTaxEffectiveAs> taxes = Db.SqlList<AcTaxEffectiveAs>("SELECT a.AcTaxID, a.TaxPercent FROM AcTaxEffectiveAs a JOIN AcTax t ON t.AcTaxID = a.AcTaxID JOIN AcSystemTax s ON s.AcSystemTaxID = t.AcSystemTaxID WHERE a.AcTaxID = @AcTaxID AND a.EffectiveFrom <= @DocumentDate AND a.EffectiveTo >= @DocumentDate AND s.AcCountryID = @AcCountryID ", new[] { dbparam_AcTaxID, dbparam_DocumentDate, dbparam_CountryID });
                    if (taxes.Count == 0)
                    {
                        customerInvoiceValidator.RuleFor(r => r).Custom((r, context) => context.AddFailure(new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"), $"Tax Code not exists as at document date {docHeader.DocumentDate.ToString("yyyy/MM/dd")}. Tax Code: {detRow.AcTaxID}", docHeader.AcCusInvoiceMID, "RecordNotExists")));
                    }
                }
                // Unlike MatchIsActive, this field gets no default. A null or lowercase value
                // fails.
                if (detRow.ItemIsGSTInclusive != "Y"
                    && detRow.ItemIsGSTInclusive != "N")
                {
                    customerInvoiceValidator.RuleFor(r => r).Custom((r, context) => context.AddFailure(new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("ItemIsGSTInclusive"), $"ItemIsGSTInclusive value provided must be Y/N. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}", docHeader.AcCusInvoiceMID, "Invalid_YN")));
                }
                if (!String.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    if (detRow.MatchIsActive != "Y"
                        && detRow.MatchIsActive != "N")
                    {
                        customerInvoiceValidator.RuleFor(r => r).Custom((r, context) => context.AddFailure(new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("MatchIsActive"), $"MatchIsActive value provided must be Y/N. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}", docHeader.AcCusInvoiceMID, "Invalid_YN")));
                    }
                    else if (detRow.MatchIsActive == "Y")
                    {
                        // The procedure reports how much quantity of the referenced document line
                        // is still open for matching. Its parameters are bound from the anonymous
                        // object's property names.
                        List<DocumentStockMatchInfo> docStockMatchInfo = Db.SqlList<DocumentStockMatchInfo>("EXEC dbo.pfGetDocumentStockMatchInfo @MatchType, @MatchDocumentNo, @MatchItemNo", new { MatchType = detRow.MatchType, MatchDocumentNo = detRow.MatchDocumentNo, MatchItemNo = detRow.MatchItemNo });
                        if (docStockMatchInfo.Count > 0)
                        {
                            // Matching is allowed up to the open balance. For example, with a
                            // balance of 5, a quantity of 5 passes and 8 fails. Only the first row
                            // returned is compared.
                            if (docStockMatchInfo[0].ItemBalanceQuantity < detRow.ItemQuantity)
                            {
                                customerInvoiceValidator.RuleFor(r => r).Custom((r, context) => context.AddFailure(new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("QuantityOvermatched"), $"Quantity overmatched. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}. Quantity: {detRow.ItemQuantity:n4}; Quantity Available for Matching: {docStockMatchInfo[0].ItemBalanceQuantity:n4}", docHeader.AcCusInvoiceMID, "QuantityOvermatched")));
                            }
                        }
                        else
                        {
                            customerInvoiceValidator.RuleFor(r => r).Custom((r, context) => context.AddFailure(new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("MatchInfoNotFound"), $"Match document not exists. Stock ID: {detRow.AcStockID}; UOM ID {detRow.AcStockUOMID}. Quantity: {detRow.ItemQuantity:n4}. Match Document Type: {detRow.MatchType}; Match Document Number {detRow.MatchDocumentNo}", docHeader.AcCusInvoiceMID, "RecordNotExists")));
                        }
                    }
                }

                // Validation runs after each line, so processing stops at the first failing line
                // and later lines are not checked. Nothing has been saved at this point.
                validationResult = customerInvoiceValidator.Validate(request.CustomerInvoice);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }

                AcCusInvoiceD newAcCusInvoiceDRow = new AcCusInvoiceD();
                // Each detail row gets a new GUID key. The display sequence copies the client's
                // ItemNo, and the response is later ordered by ItemNo.
                newAcCusInvoiceDRow.AcCusInvoiceDID = Guid.NewGuid().ToString();
                newAcCusInvoiceDRow.AcCusInvoiceMID = docHeader.AcCusInvoiceMID;
                newAcCusInvoiceDRow.ItemNo = detRow.ItemNo;
                newAcCusInvoiceDRow.ItemDisplaySeq = detRow.ItemNo;
                newAcCusInvoiceDRow.AcCompanyID = acCompanyID;
                newAcCusInvoiceDRow.AcStockID = detRow.AcStockID;
                newAcCusInvoiceDRow.AcStockUOMID = detRow.AcStockUOMID;
                newAcCusInvoiceDRow.ItemUnitPrice = detRow.ItemUnitPrice;
                newAcCusInvoiceDRow.ItemQuantity = detRow.ItemQuantity;
                newAcCusInvoiceDRow.ItemGrossTotal = detRow.ItemGrossTotal;
                newAcCusInvoiceDRow.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                newAcCusInvoiceDRow.ItemDiscountAmount = detRow.ItemDiscountAmount;
                newAcCusInvoiceDRow.ItemTotalPrice = detRow.ItemTotalPrice;
                // Every line takes the header's currency rate. The local amounts themselves come
                // from the request unchanged.
                newAcCusInvoiceDRow.ItemCurrencyRate = docHeader.CurrencyRate;
                newAcCusInvoiceDRow.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                newAcCusInvoiceDRow.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                newAcCusInvoiceDRow.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                newAcCusInvoiceDRow.ItemRemark1 = detRow.ItemRemark1;
                newAcCusInvoiceDRow.ItemRemark2 = "";
                newAcCusInvoiceDRow.AcSalesmanID = newAcCusInvoiceM.AcSalesmanID;
                newAcCusInvoiceDRow.AcSalesmanID02 = "";
                // These match values are defaults only. The match fields are set again from the
                // request further down.
                newAcCusInvoiceDRow.MatchIsActive = "N";
                newAcCusInvoiceDRow.MatchType = "";
                newAcCusInvoiceDRow.MatchDocumentNo = "";
                newAcCusInvoiceDRow.MatchItemNo = 0;
                newAcCusInvoiceDRow.CreateBy = user;
                newAcCusInvoiceDRow.CreateDate = DateTime.Now;
                newAcCusInvoiceDRow.EditBy = user;
                newAcCusInvoiceDRow.EditDate = DateTime.Now;
                newAcCusInvoiceDRow.Stamp = 0;
                newAcCusInvoiceDRow.AcTaxID = detRow.AcTaxID;
                newAcCusInvoiceDRow.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;
                newAcCusInvoiceDRow.ItemIsCapitalGoods = "N";
                newAcCusInvoiceDRow.ItemGSTPercent = detRow.ItemGSTPercent;
                newAcCusInvoiceDRow.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
                newAcCusInvoiceDRow.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
                newAcCusInvoiceDRow.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
                newAcCusInvoiceDRow.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                newAcCusInvoiceDRow.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                newAcCusInvoiceDRow.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                newAcCusInvoiceDRow.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                newAcCusInvoiceDRow.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                newAcCusInvoiceDRow.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                newAcCusInvoiceDRow.ItemGSTAmount = detRow.ItemGSTAmount;
                newAcCusInvoiceDRow.ItemLocalGSTAmount = detRow.ItemLocalGSTAmount;
                newAcCusInvoiceDRow.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotalWithGST;
                newAcCusInvoiceDRow.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotalWithoutGST;
                newAcCusInvoiceDRow.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmountWithGST;
                newAcCusInvoiceDRow.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmountWithoutGST;
                newAcCusInvoiceDRow.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPriceWithGST;
                newAcCusInvoiceDRow.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPriceWithoutGST;
                // A negative quantity marks a return line and posts to the sales return account;
                // zero or more posts to sales. The stock's own account takes priority, otherwise
                // the company default is used. For example, quantity -2 with an empty stock return
                // account uses the company's AccountNoSalesReturn.
                if (detRow.ItemQuantity < 0)
                {
                    if (!String.IsNullOrEmpty(stocks[0].AccountNoSalesReturn))
                    {
                        newAcCusInvoiceDRow.AccountNoItem = stocks[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        newAcCusInvoiceDRow.AccountNoItem = acCompanySystemSetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(stocks[0].AccountNoSales))
                    {
                        newAcCusInvoiceDRow.AccountNoItem = stocks[0].AccountNoSales;
                    }
                    else
                    {
                        newAcCusInvoiceDRow.AccountNoItem = acCompanySystemSetting[0].AccountNoSales;
                    }
                }
                // The GST account, department and job always come from company settings, never
                // from the stock record.
                newAcCusInvoiceDRow.AccountNoGST = acCompanySystemSetting[0].AccountNoGSTOutputControl;
                newAcCusInvoiceDRow.AcAccountDepartmentID = acCompanySystemSetting[0].AcAccountDepartmentID;
                newAcCusInvoiceDRow.AcAccountJobID = acCompanySystemSetting[0].AcAccountJobID;
                newAcCusInvoiceDRow.AcTariffID = "";
                newAcCusInvoiceDRow.StockBarcode = stocks[0].StockBarcode;
                newAcCusInvoiceDRow.ItemRemark3 = "";
                // The match fields are written from the request here, with empty values replaced
                // by "N" or an empty string.
                if (!String.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    newAcCusInvoiceDRow.MatchIsActive = detRow.MatchIsActive;
                }
                else
                {
                    newAcCusInvoiceDRow.MatchIsActive = "N";
                }
                if (!String.IsNullOrEmpty(detRow.MatchType))
                {
                    newAcCusInvoiceDRow.MatchType = detRow.MatchType;
                }
                else
                {
                    newAcCusInvoiceDRow.MatchType = "";
                }
                if (!String.IsNullOrEmpty(detRow.MatchDocumentNo))
                {
                    newAcCusInvoiceDRow.MatchDocumentNo = detRow.MatchDocumentNo;
                }
                else
                {
                    newAcCusInvoiceDRow.MatchDocumentNo = "";
                }
                newAcCusInvoiceDRow.MatchItemNo = detRow.MatchItemNo;
                newAcCusInvoiceD.Add(newAcCusInvoiceDRow);
            }

            // The header and all detail rows are saved in one transaction, so a failure on any row
            // leaves none of them stored. OrmLite Save inserts or updates by primary key, and the
            // duplicate check above means this is normally an insert.
            using (IDbTransaction dbTrans = OrmLiteReadExpressionsApi.OpenTransaction(Db))
            {
                try
                {
                    Db.Save(newAcCusInvoiceM);
                    foreach (AcCusInvoiceD newAcCusInvoiceDRow in newAcCusInvoiceD)
                    {
                        Db.Save(newAcCusInvoiceDRow);
                    }
                    dbTrans.Commit();
                }
                catch (Exception ex)
                {
                    // After rolling back, the database error message is added as a failure and the
                    // validator is run again. This throws, so posting never runs for an invoice
                    // that failed to save.
                    dbTrans.Rollback();
                    customerInvoiceValidator.RuleFor(r => r).Custom((r, context) => context.AddFailure(new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving"), $"Document failed to save. Document Number: {docHeader.AcCusInvoiceMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}", docHeader.AcCusInvoiceMID, "DocumentSaving")));
                    validationResult = customerInvoiceValidator.Validate(request.CustomerInvoice);
                    if (!validationResult.IsValid)
                    {
                        throw validationResult.ToException();
                    }
                }
            }

            // This holds the label of the step in progress, so a failure message can name the step
            // where posting stopped.
            String strPostingSteps = "";
            try
            {
                strPostingSteps = "Posting State";
                // The procedures run in this fixed order, each as its own command after the save
                // has committed. The first call passes 'RESET'. If a step fails, the saved invoice
                // and any steps already completed are not undone here.
                ExecutePostingCommand("EXEC dbo.pfPostCusInvoicePostingState @DocumentNumber, 'RESET'", docHeader.AcCusInvoiceMID);

                strPostingSteps = "Posting Matching";
                ExecutePostingCommand("EXEC dbo.pfPostCusInvoiceMatching @DocumentNumber", docHeader.AcCusInvoiceMID);

                strPostingSteps = "Posting Statement";
                ExecutePostingCommand("EXEC dbo.pfPostCusInvoiceToStatement @DocumentNumber", docHeader.AcCusInvoiceMID);

                strPostingSteps = "Posting GST";
                ExecutePostingCommand("EXEC dbo.pfPostCusInvoiceGST @DocumentNumber", docHeader.AcCusInvoiceMID);

                strPostingSteps = "Posting Account";
                ExecutePostingCommand("EXEC dbo.pfPostCusInvoiceAccount @DocumentNumber", docHeader.AcCusInvoiceMID);

                strPostingSteps = "Posting Member Point";
                ExecutePostingCommand("EXEC dbo.pfPostCusInvoiceMemberPoint @DocumentNumber", docHeader.AcCusInvoiceMID);

                strPostingSteps = "Posting Stock";
                ExecutePostingCommand("EXEC dbo.pfPostCusInvoiceStock @DocumentNumber", docHeader.AcCusInvoiceMID);

                strPostingSteps = "Posting Stock AUTO BOM";
                ExecutePostingCommand("EXEC dbo.pfPostCusInvoiceStockAutoBOM @DocumentNumber", docHeader.AcCusInvoiceMID);

                strPostingSteps = "Posting SQL Accounting Sync";
                // The last step deletes this document's rows from the SQL accounting upload table,
                // keyed by the same document number.
                ExecutePostingCommand("DELETE AcSQLAccUploadCusInvoice WHERE DocumentNo = @DocumentNumber", docHeader.AcCusInvoiceMID);
            }
            catch (Exception ex)
            {
                // A posting failure is reported as a validation exception that includes the step
                // label and the database message.
                customerInvoiceValidator.RuleFor(r => r).Custom((r, context) => context.AddFailure(new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting"), $"Document failed to post at [{strPostingSteps}]. Document Number: {docHeader.AcCusInvoiceMID}{Environment.NewLine}{Environment.NewLine}{ex.Message}", docHeader.AcCusInvoiceMID, "DocumentPosting")));
                validationResult = customerInvoiceValidator.Validate(request.CustomerInvoice);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }
            }

            // The response is read back from the database rather than built from the request. It
            // therefore reflects the saved rows after posting, with details ordered by ItemNo.
            CreateCustomerInvoiceSimple_GST_SGP_Currency_Response response = new CreateCustomerInvoiceSimple_GST_SGP_Currency_Response();
            response.CustomerInvoice = new CustomerInvoiceSimple_GST_SGP_Currency();
            response.CustomerInvoice.DocumentHeader = Db.Single<AcCusInvoiceMSimple_GST_SGP_Currency>(x => x.AcCusInvoiceMID == docHeader.AcCusInvoiceMID);
            response.CustomerInvoice.DocumentDetails = Db.Select<AcCusInvoiceDSimple_GST_SGP_Currency>(o => o.AcCusInvoiceMID == docHeader.AcCusInvoiceMID).OrderBy(p => p.ItemNo).ToList();

            return response;
        }

        private void ExecutePostingCommand(String commandText, String documentNumber)
        {
            IDbCommand postingCmd = Db.CreateCommand();
            postingCmd.CommandText = commandText;
            postingCmd.CommandType = CommandType.Text;
            postingCmd.Parameters.Add(Db.CreateParam("DocumentNumber", documentNumber));
            postingCmd.ExecNonQuery();
        }
    }
}
