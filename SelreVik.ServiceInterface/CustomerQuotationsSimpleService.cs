/*
 * Exposes ServiceStack endpoints that create, cancel, re-create and page through customer
 * quotations, each stored as a header row in AcCusQuotationM with detail rows in AcCusQuotationD.
 * Create and re-create follow the same path: a shape validator runs first, then lookups of
 * location, customer, salesman and stock are queued as custom rules on one validator, header and
 * detail entities are filled from the request plus company settings and customer defaults, both
 * are saved in one transaction, and a posting stored procedure runs afterwards. Every failure,
 * whether from a lookup, the save or the posting, is reported by adding a rule to that validator
 * and throwing its result. Cancel voids the document through a stored procedure and stamps its
 * edit fields, while the list endpoint returns headers twenty at a time with their details.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Data;

using ServiceStack;
using ServiceStack.Auth;
using ServiceStack.Validation;
using ServiceStack.Logging;
using ServiceStack.IO;
using ServiceStack.Text;

using ServiceStack.OrmLite;

using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;

using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

using SmartAccLibrary;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every endpoint here needs an authenticated session, and each handler also demands its own
    /// permission string through RequiredPermission.
    /// </summary>
    [Authenticate]
    public class CustomerQuotationsSimpleService : Service
    {
        // Implementation for creating Customer Quotation
        [RequiredPermission("CustomerQuotation-Transaction.ADD")]
        public object Post(CreateCustomerQuotationSimple request)
        {
            // Map document header and details into new instances
            AcCusQuotationMSimple docHeader = request.CustomerQuotation.DocumentHeader.ConvertTo<AcCusQuotationMSimple>();
            // Header totals are later summed from this list, and each element becomes one
            // AcCusQuotationD row, so a list that reaches this point empty gives a header with
            // zero totals and no details.
            List<AcCusQuotationDSimple> docDetails = request.CustomerQuotation.DocumentDetails.ConvertTo<List<AcCusQuotationDSimple>>();

            // These two are the entities that are actually saved; the Simple types above only
            // carry the caller's values into them.
            AcCusQuotationM acCusQuotationM = new AcCusQuotationM();
            List<AcCusQuotationD> acCusQuotationDList = new List<AcCusQuotationD>();

            // To validate empty values and incorrect datatype
            CustomerQuotationSimple_Add_Validator preValidator = new CustomerQuotationSimple_Add_Validator();
            // The empty result created here is replaced straight away by the Validate call on the
            // next line.
            ValidationResult preResults = new ValidationResult();
            preResults = preValidator.Validate(request.CustomerQuotation);

            // Shape errors end the request before any database lookup runs.
            if (!preResults.IsValid)
            {
                // ToException bundles every collected failure into one exception, so the caller
                // sees all shape problems at once.
                throw preResults.ToException();
            }

            // To validate against database values and business rules
            CustomerQuotationSimpleValidator validator = new CustomerQuotationSimpleValidator();

            #region Document header database validation

            // Validate on existing record
            IDbCommand dbCmd = Db.CreateCommand();

            // SELECT 1 yields one cell when the quotation number is already taken and no row
            // otherwise, so ExecuteScalar returns null only for an unused number.
            dbCmd.CommandText = "SELECT 1 As Record FROM AcCusQuotationM WHERE AcCusQuotationMID = @AcCusQuotationMID";
            dbCmd.CommandType = CommandType.Text;
            var param1 = dbCmd.CreateParam("AcCusQuotationMID", docHeader.AcCusQuotationMID);
            dbCmd.Parameters.Add(param1);

            // The value itself is never read; only whether it is null matters.
            var checkExists = dbCmd.ExecuteScalar();

            // A duplicate number is not thrown at once: it becomes a custom rule on validator, so
            // it is reported together with any location, customer or salesman failure queued below
            // when validator finally runs.
            if (checkExists != null)
            {
                // The rule targets the whole object and always adds its failure when it runs,
                // because the condition was already decided outside it; the message and attempted
                // value are captured from docHeader.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var name = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Record already exists. Quotation Number: {0}", docHeader.AcCusQuotationMID);

                    // The failure carries the quotation number as attempted value and is tagged
                    // RecordExists.
                    ValidationFailure failure = new ValidationFailure(name, message, docHeader.AcCusQuotationMID, "RecordExists");

                    context.AddFailure(failure);
                });
            }

            // Validate on existing record
            IDbCommand dbCmd1 = Db.CreateCommand();

            // The location must exist, because its company later decides which settings, stock
            // rows and tax data apply to the whole document.
            dbCmd1.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmd1.CommandType = CommandType.Text;
            var param2 = dbCmd1.CreateParam("AcLocationID", docHeader.AcLocationID);
            dbCmd1.Parameters.Add(param2);

            var checkExists1 = dbCmd1.ExecuteScalar();

            // Here the failure fires on null, the opposite of the duplicate check above, because
            // the location is expected to exist.
            if (checkExists1 == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var name = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);

                    // Missing reference rows use the RecordNotExists tag, while the attempted
                    // value is still the quotation number rather than the missing location ID.
                    ValidationFailure failure = new ValidationFailure(name, message, docHeader.AcCusQuotationMID, "RecordNotExists");

                    context.AddFailure(failure);
                });
            }

            // Validate on existing record
            IDbCommand dbCmd2 = Db.CreateCommand();

            // This check also guarantees that custList, read later with the same ID, has a row at
            // index 0.
            dbCmd2.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            dbCmd2.CommandType = CommandType.Text;
            var param3 = dbCmd2.CreateParam("AcCustomerID", docHeader.AcCustomerID);
            dbCmd2.Parameters.Add(param3);

            var checkExists2 = dbCmd2.ExecuteScalar();

            if (checkExists2 == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var name = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);

                    ValidationFailure failure = new ValidationFailure(name, message, docHeader.AcCusQuotationMID, "RecordNotExists");

                    context.AddFailure(failure);
                });
            }

            // isSalesmanExist only records whether the caller sent a salesman ID; below it decides
            // whether the header takes that ID or the customer's default salesman.
            bool isSalesmanExist = false;

            // Only null skips the lookup; an empty string counts as a supplied ID and is queried
            // like any other value.
            if (docHeader.AcSalesmanID == null)
            {
                isSalesmanExist = false;
            }
            else
            {
                isSalesmanExist = true;

                // Validate on existing record
                IDbCommand dbCmd3 = Db.CreateCommand();

                // The salesman table is consulted only when an ID was supplied.
                dbCmd3.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                dbCmd3.CommandType = CommandType.Text;
                var param4 = dbCmd3.CreateParam("AcSalesmanID", docHeader.AcSalesmanID);
                dbCmd3.Parameters.Add(param4);

                var checkExists3 = dbCmd3.ExecuteScalar();

                if (checkExists3 == null)
                {
                    // A supplied salesman that does not exist is queued as a failure instead of
                    // being silently replaced by the customer's default.
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var name = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);

                        ValidationFailure failure = new ValidationFailure(name, message, docHeader.AcCusQuotationMID, "RecordNotExists");

                        context.AddFailure(failure);
                    });
                }
            }

            // This one Validate call runs every rule queued above, so a request with, say, an
            // unknown location and an unknown customer receives both failures in a single
            // exception.
            var results = validator.Validate(request.CustomerQuotation);

            if (!results.IsValid)
            {
                throw results.ToException();
            }

            #endregion

            #region Document header manual insert value

            IDbDataParameter dbParam1 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: System.Data.DbType.String);
            // The company is never sent by the caller; it is read from the location, and the same
            // value is stamped on the header, on every detail and on the stock and tax lookups.
            string AcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { dbParam1 });

            // Audit columns on header and detail rows record this fixed name, not the session
            // user.
            string userID = "WEB API";

            List<AcCompanySystemSetting> comSetting = null;

            IDbDataParameter dbParam2 = Db.CreateParam("AcCompanyID", AcCompanyID, dbType: System.Data.DbType.String);
            // Supplies default ledger accounts, department and job; the code reads comSetting[0]
            // throughout, so the company needs at least one settings row or that indexing throws.
            comSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { dbParam2 });

            List<AcCustomer> custList = null;

            IDbDataParameter dbParam3 = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, dbType: System.Data.DbType.String);
            // Supplies the customer's term, default salesman and currency; existence was checked
            // above, so index 0 is present for this ID.
            custList = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new[] { dbParam3 });

            // Header account fields come from the company settings, not from the request.
            acCusQuotationM.AcAccountDepartmentID = comSetting[0].AcAccountDepartmentID;
            acCusQuotationM.AcAccountJobID = comSetting[0].AcAccountJobID;
            acCusQuotationM.AcCompanyID = AcCompanyID;
            acCusQuotationM.AccountNoDiscount = comSetting[0].AccountNoSalesDiscount;
            acCusQuotationM.AccountNoTax = comSetting[0].AccountNoSalesTax;
            acCusQuotationM.AccountNoTrade = comSetting[0].AccountNoTradeDebtorControl;
            acCusQuotationM.AcCountryID = string.Empty;
            // The currency follows the customer while CurrencyRate is fixed at 1 below, so every
            // document amount and its Local twin end up equal.
            acCusQuotationM.AcCurrencyID = custList[0].AcCurrencyID;
            acCusQuotationM.AcCusQuotationMID = docHeader.AcCusQuotationMID;
            acCusQuotationM.AcCustomerID = docHeader.AcCustomerID;
            acCusQuotationM.AcLocationID = docHeader.AcLocationID;

            // The flag set during validation picks the salesman source here.
            if (isSalesmanExist)
            {
                acCusQuotationM.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                // With no salesman in the request, the customer's default salesman is written
                // instead.
                acCusQuotationM.AcSalesmanID = custList[0].AcSalesmanID;
            }

            acCusQuotationM.AcTermID = custList[0].AcTermID;
            acCusQuotationM.CreateBy = userID;
            // Create and edit stamps use server local time, whereas DocumentDate and DeliveryDate
            // below keep only their date part through .Date.
            acCusQuotationM.CreateDate = DateTime.Now;
            acCusQuotationM.CurrencyRate = 1;
            // Totals are summed from the request lines, not recomputed from price and quantity:
            // lines with gross 100 and 50, discounts 10 and 0, and totals 90 and 50 give gross
            // 150, discount 10 and total price 140.
            acCusQuotationM.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            acCusQuotationM.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            acCusQuotationM.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            // No document-level discount is applied (DocumentDiscountAmount is set to 0 below), so
            // net equals the summed item total.
            acCusQuotationM.DocumentNetAmount = acCusQuotationM.DocumentItemTotalPrice;
            acCusQuotationM.DocumentCentBalance = docHeader.DocumentCentBalance;
            // Continuing the example, a request cent balance of 0.02 gives a final amount of 140 +
            // 0.02 = 140.02.
            acCusQuotationM.DocumentFinalAmount = acCusQuotationM.DocumentNetAmount + acCusQuotationM.DocumentCentBalance;
            // .Date drops any time of day the caller sent, so 15:30 on a given day is stored as
            // midnight of that day.
            acCusQuotationM.DocumentDate = docHeader.DocumentDate.Date;
            acCusQuotationM.DeliveryDate = docHeader.DeliveryDate.Date;
            acCusQuotationM.DocumentDiscountAmount = 0;
            acCusQuotationM.DocumentDiscountType = "";
            // With GST disabled on the header, every WithGST and WithoutGST pair repeats the same
            // base total and every GST amount is zero.
            acCusQuotationM.DocumentItemDiscountAmountWithGST = acCusQuotationM.DocumentItemDiscountTotal;
            acCusQuotationM.DocumentItemDiscountAmountWithoutGST = acCusQuotationM.DocumentItemDiscountTotal;
            acCusQuotationM.DocumentItemGrossTotalWithGST = acCusQuotationM.DocumentItemGrossTotal;
            acCusQuotationM.DocumentItemGrossTotalWithoutGST = acCusQuotationM.DocumentItemGrossTotal;
            acCusQuotationM.DocumentItemGSTAmount = 0;
            acCusQuotationM.DocumentItemLocalGSTAmount = 0;
            acCusQuotationM.DocumentItemTotalPriceWithGST = acCusQuotationM.DocumentItemTotalPrice;
            acCusQuotationM.DocumentItemTotalPriceWithoutGST = acCusQuotationM.DocumentItemTotalPrice;
            // Local amounts mirror document amounts because the currency rate is 1.
            acCusQuotationM.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            acCusQuotationM.DocumentLocalDiscountAmount = 0;
            acCusQuotationM.DocumentLocalFinalAmount = acCusQuotationM.DocumentFinalAmount;
            acCusQuotationM.DocumentLocalItemDiscountTotalWithGST = acCusQuotationM.DocumentItemDiscountTotal;
            acCusQuotationM.DocumentLocalItemDiscountTotalWithoutGST = acCusQuotationM.DocumentItemDiscountTotal;
            acCusQuotationM.DocumentLocalItemGrossTotal = acCusQuotationM.DocumentItemGrossTotal;
            acCusQuotationM.DocumentLocalItemGrossTotalWithGST = acCusQuotationM.DocumentItemGrossTotal;
            acCusQuotationM.DocumentLocalItemGrossTotalWithoutGST = acCusQuotationM.DocumentItemGrossTotal;
            acCusQuotationM.DocumentLocalItemTotalPrice = acCusQuotationM.DocumentItemTotalPrice;
            acCusQuotationM.DocumentLocalNetAmount = acCusQuotationM.DocumentNetAmount;
            // Fields the request does not carry are filled with empty strings rather than left
            // null.
            acCusQuotationM.DocumentNote = "";
            acCusQuotationM.DocumentRemark = docHeader.DocumentRemark;
            acCusQuotationM.DocumentValidityTerm = docHeader.DocumentValidityTerm;
            acCusQuotationM.DocumentDeliveryTerm = docHeader.DocumentDeliveryTerm;
            acCusQuotationM.DocumentYourReference = docHeader.DocumentYourReference;
            acCusQuotationM.DocumentCC = docHeader.DocumentCC;
            acCusQuotationM.DocumentPaymentTerm = docHeader.DocumentPaymentTerm;
            // Edit fields are set to the same fixed user as the create fields, at insert time.
            acCusQuotationM.EditBy = userID;
            acCusQuotationM.EditDate = DateTime.Now;
            acCusQuotationM.ExportDeclarationNumber = "";
            acCusQuotationM.ExtraRemark1 = docHeader.ExtraRemark1;
            acCusQuotationM.ExtraRemark2 = docHeader.ExtraRemark2;
            acCusQuotationM.ExtraRemark3 = docHeader.ExtraRemark3;
            acCusQuotationM.ExtraRemark4 = docHeader.ExtraRemark4;
            // Flags are Y/N strings: the new quotation starts uncancelled, with GST, SLT and SVT
            // off and cent rounding on.
            acCusQuotationM.IsCancel = "N";
            acCusQuotationM.IsEnableGST = "N";
            acCusQuotationM.IsEnableSLT = "N";
            acCusQuotationM.IsEnableSVT = "N";
            acCusQuotationM.IsRoundCent = "Y";
            acCusQuotationM.RefDocumentNo = docHeader.RefDocumentNo;
            acCusQuotationM.ShipToAddress1 = docHeader.ShipToAddress1;
            acCusQuotationM.ShipToAddress2 = docHeader.ShipToAddress2;
            acCusQuotationM.ShipToAddress3 = docHeader.ShipToAddress3;
            acCusQuotationM.ShipToAddress4 = docHeader.ShipToAddress4;
            acCusQuotationM.ShipToAttention = docHeader.ShipToAttention;
            acCusQuotationM.ShipToContact1 = docHeader.ShipToContact1;
            acCusQuotationM.ShipToContact2 = docHeader.ShipToContact2;
            acCusQuotationM.ShipToFax = docHeader.ShipToFax;
            acCusQuotationM.ShipToPhone1 = docHeader.ShipToPhone1;
            acCusQuotationM.ShipToPhone2 = docHeader.ShipToPhone2;
            acCusQuotationM.ShipToRemark = docHeader.ShipToRemark;
            acCusQuotationM.ShipToShipVia = docHeader.ShipToShipVia;
            acCusQuotationM.SSTExemptionCertNumber = "";
            acCusQuotationM.Stamp = 0;

            #endregion

            #region Document detail database validation and manual insert value

            var detailValidator = new CustomerQuotationSimpleValidator();

            // Each request line is checked and converted in order; rules for missing stock go on
            // the same validator used for the header, so the first failing line stops the whole
            // request before anything is saved.
            foreach (var detRow in docDetails)
            {
                // checkExistsStock supplies both the existence test and, at index 0, the stock's
                // own accounts and barcode for the conversion below.
                List<Acvw_AcStockCompany> checkExistsStock = new List<Acvw_AcStockCompany>();

                // A line with both stock and UOM blank skips the lookup and gets an empty
                // placeholder row, so it passes the existence check with null accounts and
                // barcode, and the account fallback below then uses the company settings.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany obj = new Acvw_AcStockCompany();
                    checkExistsStock.Add(obj);
                }
                else // To validate existing stock and UOM
                {
                    // A line with only one of the two fields filled is still looked up, and it
                    // matches only if a view row has exactly that stock and UOM pair.
                    IDbDataParameter dbParamAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: System.Data.DbType.String);
                    IDbDataParameter dbParamAcStockIUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: System.Data.DbType.String);
                    // dbParam2 carries the location's company, so stock that exists only under
                    // another company is reported as missing.
                    checkExistsStock = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { dbParam2, dbParamAcStockID, dbParamAcStockIUOMID });
                }

                // An empty result means this stock and UOM pair is not available for the company.
                if (checkExistsStock.Count == 0)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var name = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);

                        // The message names the stock and UOM, while the attempted value stays the
                        // quotation number.
                        ValidationFailure failure = new ValidationFailure(name, message, docHeader.AcCusQuotationMID, "RecordNotExists");

                        context.AddFailure(failure);
                    });
                }

                // Validating again reruns every rule on validator, including the earlier header
                // rules, but those already passed, so only the rule just added for this line can
                // fail; the exception therefore names the first missing stock line.
                var detResults = validator.Validate(request.CustomerQuotation);

                if (!detResults.IsValid)
                {
                    throw detResults.ToException();
                }

                // All values below are filled before the row is added to the list; nothing is
                // saved until every line has passed.
                AcCusQuotationD acCusQuotationD = new AcCusQuotationD();

                // Each detail gets a fresh GUID string as its key, so saving never matches an
                // existing detail row by key.
                acCusQuotationD.AcCusQuotationDID = Guid.NewGuid().ToString();
                // Ties the detail to its header; the header number is the only link between them.
                acCusQuotationD.AcCusQuotationMID = docHeader.AcCusQuotationMID;
                acCusQuotationD.ItemNo = detRow.ItemNo;
                // Display order follows ItemNo.
                acCusQuotationD.ItemDisplaySeq = detRow.ItemNo;
                acCusQuotationD.AcCompanyID = AcCompanyID;
                acCusQuotationD.AcStockID = detRow.AcStockID;
                acCusQuotationD.AcStockUOMID = detRow.AcStockUOMID;
                acCusQuotationD.ItemUnitPrice = detRow.ItemUnitPrice;
                acCusQuotationD.ItemQuantity = detRow.ItemQuantity;
                acCusQuotationD.ItemGrossTotal = detRow.ItemGrossTotal;
                // ItemDiscountType receives the discount amount rendered as text, so an amount of
                // 10.5 is stored as the string form of 10.5 in the server's current culture.
                acCusQuotationD.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                acCusQuotationD.ItemDiscountAmount = detRow.ItemDiscountAmount;
                acCusQuotationD.ItemTotalPrice = detRow.ItemTotalPrice;
                // A currency rate of 1 makes every Local item amount below a copy of its document
                // amount.
                acCusQuotationD.ItemCurrencyRate = 1;
                acCusQuotationD.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                acCusQuotationD.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                acCusQuotationD.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                acCusQuotationD.ItemRemark1 = detRow.ItemRemark1;
                acCusQuotationD.ItemRemark2 = "";
                acCusQuotationD.CreateBy = userID;
                acCusQuotationD.CreateDate = DateTime.Now;
                acCusQuotationD.EditBy = userID;
                acCusQuotationD.EditDate = DateTime.Now;
                acCusQuotationD.Stamp = 0;

                // The tax stored procedure may return several rows; only the first is used, and an
                // empty result leaves taxInfo null.
                var taxInfo = Db.SqlList<StockTaxInfo>("EXEC dbo.pfapi70120GetStockTaxInfo @AcCompanyID, @AcStockID, @AcStockUOMID", new { AcCompanyID, detRow.AcStockID, detRow.AcStockUOMID }).FirstOrDefault();

                if (taxInfo != null)
                {
                    // Tax ID, GST percent and tariff are set only when the procedure supplies a
                    // non-blank value; otherwise the entity keeps its constructed default.
                    if (!string.IsNullOrWhiteSpace(taxInfo.AcTaxID))
                        acCusQuotationD.AcTaxID = taxInfo.AcTaxID;

                    // A blank inclusive flag falls back to Y, the same default used when no tax
                    // row comes back.
                    if (!string.IsNullOrWhiteSpace(taxInfo.StockIsGSTInclusive))
                        acCusQuotationD.ItemIsGSTInclusive = taxInfo.StockIsGSTInclusive;
                    else
                        acCusQuotationD.ItemIsGSTInclusive = "Y";

                    // Capital goods is always N, whether or not tax data was found.
                    acCusQuotationD.ItemIsCapitalGoods = "N";

                    if (taxInfo.TaxPercent.HasValue)
                        acCusQuotationD.ItemGSTPercent = taxInfo.TaxPercent.Value;

                    if (!string.IsNullOrWhiteSpace(taxInfo.AcTariffID))
                        acCusQuotationD.AcTariffID = taxInfo.AcTariffID;
                }
                else
                {
                    // Without tax data the line gets the same Y and N flags and no tax ID, percent
                    // or tariff.
                    acCusQuotationD.ItemIsGSTInclusive = "Y";
                    acCusQuotationD.ItemIsCapitalGoods = "N";
                }

                // Even when a tax percent is set above, GST amounts stay 0 and the with-GST and
                // without-GST figures both equal the request's values, so no tax is computed here.
                acCusQuotationD.ItemUnitPriceInput = detRow.ItemUnitPrice;
                acCusQuotationD.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                acCusQuotationD.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                acCusQuotationD.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                acCusQuotationD.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                acCusQuotationD.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                acCusQuotationD.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                acCusQuotationD.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                acCusQuotationD.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                acCusQuotationD.ItemGSTAmount = 0;
                acCusQuotationD.ItemLocalGSTAmount = 0;
                acCusQuotationD.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                acCusQuotationD.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                acCusQuotationD.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                acCusQuotationD.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                acCusQuotationD.ItemLocalTotalPriceWithGST = acCusQuotationD.ItemTotalPrice;
                acCusQuotationD.ItemLocalTotalPriceWithoutGST = acCusQuotationD.ItemTotalPrice;

                // Quantity chooses the revenue account: below zero uses the sales return account,
                // zero and above uses the sales account; in each case the stock's own account
                // wins, and the company default is used when the stock's is null or empty. A line
                // of quantity -2 whose stock has no return account takes
                // comSetting[0].AccountNoSalesReturn.
                if (detRow.ItemQuantity < 0)
                {
                    // IsNullOrEmpty() == false reads as "the stock has its own return account".
                    if (checkExistsStock[0].AccountNoSalesReturn.IsNullOrEmpty() == false)
                    {
                        acCusQuotationD.AccountNoItem = checkExistsStock[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        acCusQuotationD.AccountNoItem = comSetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    // Blank-stock lines always land in the else branch, because their placeholder
                    // row has no sales account.
                    if (checkExistsStock[0].AccountNoSales.IsNullOrEmpty() == false)
                    {
                        acCusQuotationD.AccountNoItem = checkExistsStock[0].AccountNoSales;
                    }
                    else
                    {
                        acCusQuotationD.AccountNoItem = comSetting[0].AccountNoSales;
                    }
                }

                // GST account, department and job always come from the company settings, never
                // from the stock.
                acCusQuotationD.AccountNoGST = comSetting[0].AccountNoGSTOutputControl;
                acCusQuotationD.AcAccountDepartmentID = comSetting[0].AcAccountDepartmentID;
                acCusQuotationD.AcAccountJobID = comSetting[0].AcAccountJobID;
                // The barcode is null for blank-stock lines, since their placeholder row carries
                // none.
                acCusQuotationD.StockBarcode = checkExistsStock[0].StockBarcode;
                acCusQuotationD.ItemRemark3 = "";

                // Lines are collected in request order, which is also the order they are saved in.
                acCusQuotationDList.Add(acCusQuotationD);
            }

            #endregion

            // OrmLite command timeout of 600 seconds, applying to the commands that follow.
            Db.SetCommandTimeout(600);

            // Open transaction
            var trans = Db.OpenTransaction();

            try
            {
                // Mandatory to save master first before detail
                Db.Save(acCusQuotationM, references: false);

                foreach (var item in acCusQuotationDList)
                {
                    // With references off, Save writes only the row itself; details are written
                    // one by one in list order.
                    Db.Save(item, references: false);
                }

                // Commit happens only after every detail row has been saved.
                trans.Commit();
            }
            catch (Exception ex)
            {
                // After the rollback the exception becomes a DocumentSaving failure; the custom
                // rule always adds its failure, so Validate is invalid and the throw below always
                // happens, carrying the database message.
                trans.Rollback();

                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var name = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    // The message holds the document number, a blank line, then the exception
                    // text.
                    var message = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusQuotationMID, Environment.NewLine, ex.Message);

                    ValidationFailure failure = new ValidationFailure(name, message, docHeader.AcCusQuotationMID, "DocumentSaving");

                    context.AddFailure(failure);
                });

                var resultsTry = validator.Validate(request.CustomerQuotation);

                if (!resultsTry.IsValid)
                {
                    throw resultsTry.ToException();
                }
            }

            #region Post transaction

            // strPostingSteps names the stage reached and is placed in the failure message if the
            // posting call throws.
            string strPostingSteps = "";

            try
            {
                strPostingSteps = "Posting Document";
                // Posting runs after the commit, outside the transaction, so a posting failure
                // leaves the saved quotation in place while still returning an error to the
                // caller.
                IDbCommand dbCmdPost = Db.CreateCommand();
                dbCmdPost.CommandText = "EXEC dbo.pfPostCusQuotation @DocumentNumber";
                dbCmdPost.CommandType = CommandType.Text;
                // The procedure receives only the quotation number and reads everything else from
                // the rows just saved.
                dbCmdPost.Parameters.Add(dbCmdPost.CreateParam("DocumentNumber", docHeader.AcCusQuotationMID));
                dbCmdPost.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // As with saving, the queued rule always fails, so any posting exception is
                // rethrown as a DocumentPosting validation error naming the step.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var name = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var message = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusQuotationMID, Environment.NewLine, ex.Message);

                    ValidationFailure failure = new ValidationFailure(name, message, docHeader.AcCusQuotationMID, "DocumentPosting");

                    context.AddFailure(failure);
                });

                var resultsTry = validator.Validate(request.CustomerQuotation);

                if (!resultsTry.IsValid)
                {
                    throw resultsTry.ToException();
                }
            }

            #endregion

            CustomerQuotationSimple newresult = new CustomerQuotationSimple();
            // The response is read back from the database rather than echoed from the request, so
            // it shows stored values, including any changes the posting procedure made.
            newresult.DocumentHeader = Db.Single<AcCusQuotationMSimple>(x => x.AcCusQuotationMID == docHeader.AcCusQuotationMID);
            // This overload loads every detail row, then filters and orders by ItemNo in memory.
            newresult.DocumentDetails = Db.Select<AcCusQuotationDSimple>().Where(o => o.AcCusQuotationMID == docHeader.AcCusQuotationMID).OrderBy(p => p.ItemNo).ToList();

            return new CreateCustomerQuotationSimpleResponse()
            {
                CustomerQuotation = newresult
            };
        }

        // Implementation for cancel Customer Quotation
        [RequiredPermission("CustomerQuotation-Transaction.UPDATE")]
        public object Post(CancelCustomerQuotationSimple request)
        {
            // Cancel receives only the quotation number; userID is the fixed name passed to the
            // void procedure and written to EditBy.
            string strAcCusQuotationMID = request.AcCusQuotationMID;
            string userID = "WEB API";

            // Both checks below are queued on validator and run together against the document
            // loaded from the database.
            ValidationResult results = new ValidationResult();

            CustomerQuotationSimpleValidator validator = new CustomerQuotationSimpleValidator();

            // Validate on existing record
            IDbCommand dbCmd = Db.CreateCommand();

            // Same existence probe as in create, but here a missing row is the failure.
            dbCmd.CommandText = "SELECT 1 As Record FROM AcCusQuotationM WHERE AcCusQuotationMID = @AcCusQuotationMID";
            dbCmd.CommandType = CommandType.Text;
            var param1 = dbCmd.CreateParam("AcCusQuotationMID", strAcCusQuotationMID);
            dbCmd.Parameters.Add(param1);

            var checkExists = dbCmd.ExecuteScalar();

            if (checkExists == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var name = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Record not exists. Quotation Number: {0}", strAcCusQuotationMID);

                    ValidationFailure failure = new ValidationFailure(name, message, strAcCusQuotationMID, "RecordNotExists");

                    context.AddFailure(failure);
                });
            }

            IDbCommand dbCmd1 = Db.CreateCommand();
            // Any match history row for this quotation with a positive matched quantity blocks
            // cancelling.
            dbCmd1.CommandText = "SELECT 1 As Record FROM AcCusQuotationMatchH WHERE DocumentNo = @AcCusQuotationMID AND DocumentType = 'Quotation' AND TotalMatchQuantity > 0";
            dbCmd1.CommandType = CommandType.Text;
            var param2 = dbCmd1.CreateParam("AcCusQuotationMID", strAcCusQuotationMID);
            dbCmd1.Parameters.Add(param2);

            var checkExists1 = dbCmd1.ExecuteScalar();

            // A non-null scalar means at least one such match row exists.
            if (checkExists1 != null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var name = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    var message = string.Format("Not allowed to cancel since record already been matched. Quotation Number: {0}", strAcCusQuotationMID);

                    ValidationFailure failure = new ValidationFailure(name, message, strAcCusQuotationMID, "RecordMatched");

                    context.AddFailure(failure);
                });
            }

            CustomerQuotationSimple cancelList = new CustomerQuotationSimple();
            // Read before any change: if the quotation is missing, the header is null and the
            // details empty, and the queued failure throws at the Validate below; otherwise the
            // returned document reflects the rows as read here, before the void.
            cancelList.DocumentHeader = Db.Single<AcCusQuotationMSimple>(x => x.AcCusQuotationMID == strAcCusQuotationMID);
            // Unlike the create response, this filter runs in the database query before ordering
            // by ItemNo.
            cancelList.DocumentDetails = Db.Select<AcCusQuotationDSimple>(x => x.AcCusQuotationMID == strAcCusQuotationMID).OrderBy(p => p.ItemNo).ToList();

            // Validation targets the loaded document rather than the request, since cancel
            // receives only a number.
            results = validator.Validate(cancelList);

            if (!results.IsValid)
            {
                throw results.ToException();
            }

            // The void and the edit stamp run as two commands without a transaction opened in this
            // method.
            try
            {
                IDbCommand dbCmd2 = Db.CreateCommand();

                // The void is done by this stored procedure with document type Quotation and the
                // fixed user; this method does not set IsCancel itself.
                dbCmd2.CommandText = "pfAcDocumentMatchHVoidDocument";
                dbCmd2.CommandType = CommandType.StoredProcedure;

                var param4 = dbCmd2.CreateParam("DocumentNo", strAcCusQuotationMID);
                var param5 = dbCmd2.CreateParam("DocumentType", "Quotation");
                var param6 = dbCmd2.CreateParam("AcUserID", userID);

                dbCmd2.Parameters.Add(param4);
                dbCmd2.Parameters.Add(param5);
                dbCmd2.Parameters.Add(param6);

                dbCmd2.ExecNonQuery();

                StringBuilder sql = new StringBuilder();
                // Both UPDATE statements travel in one batch sharing the same two parameters,
                // stamping EditBy and the database server's time on the header and all its
                // details.
                sql.AppendLine("UPDATE AcCusQuotationM SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcCusQuotationMID = @AcCusQuotationMID");
                sql.AppendLine("UPDATE AcCusQuotationD SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcCusQuotationMID = @AcCusQuotationMID");

                IDbCommand dbCmd3 = Db.CreateCommand();
                dbCmd3.CommandText = sql.ToString();
                dbCmd3.CommandType = CommandType.Text;

                var param7 = dbCmd3.CreateParam("AcCusQuotationMID", strAcCusQuotationMID);
                var param8 = dbCmd3.CreateParam("EditBy", userID);
                dbCmd3.Parameters.Add(param7);
                dbCmd3.Parameters.Add(param8);
                dbCmd3.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Any exception from the void or the stamp becomes a DocumentPosting failure; the
                // rule always fails, so the throw below always happens.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var name = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var message = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", strAcCusQuotationMID, Environment.NewLine, ex.Message);

                    ValidationFailure failure = new ValidationFailure(name, message, strAcCusQuotationMID, "DocumentPosting");

                    context.AddFailure(failure);
                });

                results = validator.Validate(cancelList);

                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }

            // The response carries the document as it was read before the void.
            return new CancelCustomerQuotationSimpleResponse()
            {
                CustomerQuotation = cancelList
            };
        }

        // Implementation for re-create Customer Quotation
        [RequiredPermission("CustomerQuotation-Transaction.UPDATE")]
        public object Post(ReCreateCustomerQuotationSimple request)
        {
            // Map document header and details into new instances
            AcCusQuotationMSimple docHeader = request.CustomerQuotation.DocumentHeader.ConvertTo<AcCusQuotationMSimple>();
            // Re-create replaces an existing quotation with the request's contents under the same
            // number, reusing the create steps with different existence rules.
            List<AcCusQuotationDSimple> docDetails = request.CustomerQuotation.DocumentDetails.ConvertTo<List<AcCusQuotationDSimple>>();

            AcCusQuotationM acCusQuotationM = new AcCusQuotationM();
            List<AcCusQuotationD> acCusQuotationDList = new List<AcCusQuotationD>();

            // To validate empty values and incorrect datatype
            CustomerQuotationSimple_Add_Validator preValidator = new CustomerQuotationSimple_Add_Validator();
            ValidationResult preResults = new ValidationResult();
            // The same shape validator as create is applied to the full request.
            preResults = preValidator.Validate(request.CustomerQuotation);

            if (!preResults.IsValid)
            {
                throw preResults.ToException();
            }

            // To validate against database values and business rules
            CustomerQuotationSimpleValidator validator = new CustomerQuotationSimpleValidator();

            #region Document header database validation

            // Validate on existing record
            IDbCommand dbCmd = Db.CreateCommand();

            dbCmd.CommandText = "SELECT 1 As Record FROM AcCusQuotationM WHERE AcCusQuotationMID = @AcCusQuotationMID";
            dbCmd.CommandType = CommandType.Text;
            var param1 = dbCmd.CreateParam("AcCusQuotationMID", docHeader.AcCusQuotationMID);
            dbCmd.Parameters.Add(param1);

            var checkExists = dbCmd.ExecuteScalar();

            // Unlike create, the number must already exist.
            if (checkExists == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var name = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Record not exists. Quotation Number: {0}", docHeader.AcCusQuotationMID);

                    ValidationFailure failure = new ValidationFailure(name, message, docHeader.AcCusQuotationMID, "RecordExists");

                    context.AddFailure(failure);
                });
            }

            IDbCommand dbCmd1 = Db.CreateCommand();
            // A quotation with a positive matched quantity cannot be re-created; TOP 1 returns its
            // number, which only serves as a non-null marker.
            dbCmd1.CommandText = "SELECT TOP 1 DocumentNo FROM AcCusQuotationMatchH WHERE TotalMatchQuantity > 0 AND DocumentType = @DocumentType AND DocumentNo = @DocumentNo";
            dbCmd1.CommandType = CommandType.Text;
            var param2 = dbCmd1.CreateParam("DocumentNo", docHeader.AcCusQuotationMID);
            var param3 = dbCmd1.CreateParam("DocumentType", "Quotation");
            dbCmd1.Parameters.Add(param2);
            dbCmd1.Parameters.Add(param3);

            var checkExists1 = dbCmd1.ExecuteScalar();

            if (checkExists1 != null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var name = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    var message = string.Format("Record being matched. Quotation Number: {0}", docHeader.AcCusQuotationMID);

                    ValidationFailure failure = new ValidationFailure(name, message, docHeader.AcCusQuotationMID, "RecordMatched");

                    context.AddFailure(failure);
                });
            }

            // Validate on existing record
            IDbCommand dbCmd2 = Db.CreateCommand();

            // Location, customer and salesman checks match create exactly.
            dbCmd2.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmd2.CommandType = CommandType.Text;
            var param4 = dbCmd2.CreateParam("AcLocationID", docHeader.AcLocationID);
            dbCmd2.Parameters.Add(param4);

            var checkExists2 = dbCmd2.ExecuteScalar();

            if (checkExists2 == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var name = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);

                    ValidationFailure failure = new ValidationFailure(name, message, docHeader.AcCusQuotationMID, "RecordNotExists");

                    context.AddFailure(failure);
                });
            }

            IDbCommand dbCmd3 = Db.CreateCommand();

            dbCmd3.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            dbCmd3.CommandType = CommandType.Text;
            var param5 = dbCmd3.CreateParam("AcCustomerID", docHeader.AcCustomerID);
            dbCmd3.Parameters.Add(param5);

            var checkExists3 = dbCmd3.ExecuteScalar();

            if (checkExists3 == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var name = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);

                    ValidationFailure failure = new ValidationFailure(name, message, docHeader.AcCusQuotationMID, "RecordNotExists");

                    context.AddFailure(failure);
                });
            }

            bool isSalesmanExist = false;

            // As in create, only a null salesman ID falls back to the customer's default.
            if (docHeader.AcSalesmanID == null)
            {
                isSalesmanExist = false;
            }
            else
            {
                isSalesmanExist = true;

                // Validate on existing record
                IDbCommand dbCmd4 = Db.CreateCommand();

                dbCmd4.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                dbCmd4.CommandType = CommandType.Text;
                var param6 = dbCmd4.CreateParam("AcSalesmanID", docHeader.AcSalesmanID);
                dbCmd4.Parameters.Add(param6);

                var checkExists4 = dbCmd4.ExecuteScalar();

                if (checkExists4 == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var name = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);

                        ValidationFailure failure = new ValidationFailure(name, message, docHeader.AcCusQuotationMID, "RecordNotExists");

                        context.AddFailure(failure);
                    });
                }
            }

            // All header failures, including the matched check, are thrown together here, before
            // the old document is touched.
            var results = validator.Validate(request.CustomerQuotation);

            if (!results.IsValid)
            {
                throw results.ToException();
            }

            #endregion

            #region Document header manual insert value

            IDbDataParameter dbParam1 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: System.Data.DbType.String);
            // From here the header is built as in create, with one difference at
            // DocumentLocalFinalAmount below.
            string AcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { dbParam1 });

            string userID = "WEB API";

            List<AcCompanySystemSetting> comSetting = null;

            IDbDataParameter dbParam2 = Db.CreateParam("AcCompanyID", AcCompanyID, dbType: System.Data.DbType.String);
            comSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { dbParam2 });

            List<AcCustomer> custList = null;

            IDbDataParameter dbParam3 = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, dbType: System.Data.DbType.String);
            custList = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new[] { dbParam3 });

            acCusQuotationM.AcAccountDepartmentID = comSetting[0].AcAccountDepartmentID;
            acCusQuotationM.AcAccountJobID = comSetting[0].AcAccountJobID;
            acCusQuotationM.AcCompanyID = AcCompanyID;
            acCusQuotationM.AccountNoDiscount = comSetting[0].AccountNoSalesDiscount;
            acCusQuotationM.AccountNoTax = comSetting[0].AccountNoSalesTax;
            acCusQuotationM.AccountNoTrade = comSetting[0].AccountNoTradeDebtorControl;
            acCusQuotationM.AcCountryID = string.Empty;
            acCusQuotationM.AcCurrencyID = custList[0].AcCurrencyID;
            acCusQuotationM.AcCusQuotationMID = docHeader.AcCusQuotationMID;
            acCusQuotationM.AcCustomerID = docHeader.AcCustomerID;
            acCusQuotationM.AcLocationID = docHeader.AcLocationID;

            if (isSalesmanExist)
            {
                acCusQuotationM.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                acCusQuotationM.AcSalesmanID = custList[0].AcSalesmanID;
            }

            acCusQuotationM.AcTermID = custList[0].AcTermID;
            acCusQuotationM.CreateBy = userID;
            acCusQuotationM.CreateDate = DateTime.Now;
            acCusQuotationM.CurrencyRate = 1;
            acCusQuotationM.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            acCusQuotationM.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            acCusQuotationM.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            acCusQuotationM.DocumentNetAmount = acCusQuotationM.DocumentItemTotalPrice;

            acCusQuotationM.DocumentCentBalance = docHeader.DocumentCentBalance;
            // Final amount is again net plus cent balance, for example 140 + 0.02 = 140.02.
            acCusQuotationM.DocumentFinalAmount = acCusQuotationM.DocumentNetAmount + acCusQuotationM.DocumentCentBalance;

            acCusQuotationM.DocumentDate = docHeader.DocumentDate.Date;
            acCusQuotationM.DeliveryDate = docHeader.DeliveryDate.Date;
            acCusQuotationM.DocumentDiscountAmount = 0;
            acCusQuotationM.DocumentDiscountType = "";
            acCusQuotationM.DocumentItemDiscountAmountWithGST = acCusQuotationM.DocumentItemDiscountTotal;
            acCusQuotationM.DocumentItemDiscountAmountWithoutGST = acCusQuotationM.DocumentItemDiscountTotal;
            acCusQuotationM.DocumentItemGrossTotalWithGST = acCusQuotationM.DocumentItemGrossTotal;
            acCusQuotationM.DocumentItemGrossTotalWithoutGST = acCusQuotationM.DocumentItemGrossTotal;
            acCusQuotationM.DocumentItemGSTAmount = 0;
            acCusQuotationM.DocumentItemLocalGSTAmount = 0;
            acCusQuotationM.DocumentItemTotalPriceWithGST = acCusQuotationM.DocumentItemTotalPrice;
            acCusQuotationM.DocumentItemTotalPriceWithoutGST = acCusQuotationM.DocumentItemTotalPrice;
            acCusQuotationM.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            acCusQuotationM.DocumentLocalDiscountAmount = 0;
            // Unlike create, this takes the request's DocumentFinalAmount directly instead of the
            // computed final amount above.
            acCusQuotationM.DocumentLocalFinalAmount = docHeader.DocumentFinalAmount;
            acCusQuotationM.DocumentLocalItemDiscountTotalWithGST = acCusQuotationM.DocumentItemDiscountTotal;
            acCusQuotationM.DocumentLocalItemDiscountTotalWithoutGST = acCusQuotationM.DocumentItemDiscountTotal;
            acCusQuotationM.DocumentLocalItemGrossTotal = acCusQuotationM.DocumentItemGrossTotal;
            acCusQuotationM.DocumentLocalItemGrossTotalWithGST = acCusQuotationM.DocumentItemGrossTotal;
            acCusQuotationM.DocumentLocalItemGrossTotalWithoutGST = acCusQuotationM.DocumentItemGrossTotal;
            acCusQuotationM.DocumentLocalItemTotalPrice = acCusQuotationM.DocumentItemTotalPrice;
            acCusQuotationM.DocumentLocalNetAmount = acCusQuotationM.DocumentNetAmount;
            acCusQuotationM.DocumentNote = "";
            acCusQuotationM.DocumentRemark = docHeader.DocumentRemark;
            acCusQuotationM.DocumentValidityTerm = docHeader.DocumentValidityTerm;
            acCusQuotationM.DocumentDeliveryTerm = docHeader.DocumentDeliveryTerm;
            acCusQuotationM.DocumentYourReference = docHeader.DocumentYourReference;
            acCusQuotationM.DocumentCC = docHeader.DocumentCC;
            acCusQuotationM.DocumentPaymentTerm = docHeader.DocumentPaymentTerm;
            acCusQuotationM.EditBy = userID;
            acCusQuotationM.EditDate = DateTime.Now;
            acCusQuotationM.ExportDeclarationNumber = "";
            acCusQuotationM.ExtraRemark1 = docHeader.ExtraRemark1;
            acCusQuotationM.ExtraRemark2 = docHeader.ExtraRemark2;
            acCusQuotationM.ExtraRemark3 = docHeader.ExtraRemark3;
            acCusQuotationM.ExtraRemark4 = docHeader.ExtraRemark4;
            acCusQuotationM.IsCancel = "N";
            acCusQuotationM.IsEnableGST = "N";
            acCusQuotationM.IsEnableSLT = "N";
            acCusQuotationM.IsEnableSVT = "N";
            acCusQuotationM.IsRoundCent = "Y";
            acCusQuotationM.RefDocumentNo = docHeader.RefDocumentNo;
            acCusQuotationM.ShipToAddress1 = docHeader.ShipToAddress1;
            acCusQuotationM.ShipToAddress2 = docHeader.ShipToAddress2;
            acCusQuotationM.ShipToAddress3 = docHeader.ShipToAddress3;
            acCusQuotationM.ShipToAddress4 = docHeader.ShipToAddress4;
            acCusQuotationM.ShipToAttention = docHeader.ShipToAttention;
            acCusQuotationM.ShipToContact1 = docHeader.ShipToContact1;
            acCusQuotationM.ShipToContact2 = docHeader.ShipToContact2;
            acCusQuotationM.ShipToFax = docHeader.ShipToFax;
            acCusQuotationM.ShipToPhone1 = docHeader.ShipToPhone1;
            acCusQuotationM.ShipToPhone2 = docHeader.ShipToPhone2;
            acCusQuotationM.ShipToRemark = docHeader.ShipToRemark;
            acCusQuotationM.ShipToShipVia = docHeader.ShipToShipVia;
            acCusQuotationM.SSTExemptionCertNumber = "";
            acCusQuotationM.Stamp = 0;

            #endregion

            #region Document detail database validation and manual insert value

            var detailValidator = new CustomerQuotationSimpleValidator();

            // Stock lines are checked and converted exactly as in create; the first missing stock
            // throws before the old quotation is deleted.
            foreach (var detRow in docDetails)
            {
                List<Acvw_AcStockCompany> checkExistsStock = new List<Acvw_AcStockCompany>();

                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany obj = new Acvw_AcStockCompany();
                    checkExistsStock.Add(obj);
                }
                else // To validate existing stock and UOM
                {
                    IDbDataParameter dbParamAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: System.Data.DbType.String);
                    IDbDataParameter dbParamAcStockIUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: System.Data.DbType.String);
                    checkExistsStock = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { dbParam2, dbParamAcStockID, dbParamAcStockIUOMID });
                }

                if (checkExistsStock.Count == 0)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var name = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);

                        ValidationFailure failure = new ValidationFailure(name, message, docHeader.AcCusQuotationMID, "RecordNotExists");

                        context.AddFailure(failure);
                    });
                }

                // Rerunning the shared validator can fail only on the stock rule just added,
                // because the header rules already passed.
                var detResults = validator.Validate(request.CustomerQuotation);

                if (!detResults.IsValid)
                {
                    throw detResults.ToException();
                }

                AcCusQuotationD acCusQuotationD = new AcCusQuotationD();

                // New GUIDs mean the re-created details never reuse the deleted rows' keys.
                acCusQuotationD.AcCusQuotationDID = Guid.NewGuid().ToString();
                acCusQuotationD.AcCusQuotationMID = docHeader.AcCusQuotationMID;
                acCusQuotationD.ItemNo = detRow.ItemNo;
                acCusQuotationD.ItemDisplaySeq = detRow.ItemNo;
                acCusQuotationD.AcCompanyID = AcCompanyID;
                acCusQuotationD.AcStockID = detRow.AcStockID;
                acCusQuotationD.AcStockUOMID = detRow.AcStockUOMID;
                acCusQuotationD.ItemUnitPrice = detRow.ItemUnitPrice;
                acCusQuotationD.ItemQuantity = detRow.ItemQuantity;
                acCusQuotationD.ItemGrossTotal = detRow.ItemGrossTotal;
                acCusQuotationD.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                acCusQuotationD.ItemDiscountAmount = detRow.ItemDiscountAmount;
                acCusQuotationD.ItemTotalPrice = detRow.ItemTotalPrice;
                acCusQuotationD.ItemCurrencyRate = 1;
                acCusQuotationD.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                acCusQuotationD.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                acCusQuotationD.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                acCusQuotationD.ItemRemark1 = detRow.ItemRemark1;
                acCusQuotationD.ItemRemark2 = "";
                acCusQuotationD.CreateBy = userID;
                acCusQuotationD.CreateDate = DateTime.Now;
                acCusQuotationD.EditBy = userID;
                acCusQuotationD.EditDate = DateTime.Now;
                acCusQuotationD.Stamp = 0;

                // Tax data is fetched per line as in create, with the same defaults when none
                // comes back.
                var taxInfo = Db.SqlList<StockTaxInfo>("EXEC dbo.pfapi70120GetStockTaxInfo @AcCompanyID, @AcStockID, @AcStockUOMID", new { AcCompanyID, detRow.AcStockID, detRow.AcStockUOMID }).FirstOrDefault();

                if (taxInfo != null)
                {
                    if (!string.IsNullOrWhiteSpace(taxInfo.AcTaxID))
                        acCusQuotationD.AcTaxID = taxInfo.AcTaxID;

                    if (!string.IsNullOrWhiteSpace(taxInfo.StockIsGSTInclusive))
                        acCusQuotationD.ItemIsGSTInclusive = taxInfo.StockIsGSTInclusive;
                    else
                        acCusQuotationD.ItemIsGSTInclusive = "Y";

                    acCusQuotationD.ItemIsCapitalGoods = "N";

                    if (taxInfo.TaxPercent.HasValue)
                        acCusQuotationD.ItemGSTPercent = taxInfo.TaxPercent.Value;

                    if (!string.IsNullOrWhiteSpace(taxInfo.AcTariffID))
                        acCusQuotationD.AcTariffID = taxInfo.AcTariffID;
                }
                else
                {
                    acCusQuotationD.ItemIsGSTInclusive = "Y";
                    acCusQuotationD.ItemIsCapitalGoods = "N";
                }

                acCusQuotationD.ItemUnitPriceInput = detRow.ItemUnitPrice;
                acCusQuotationD.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                acCusQuotationD.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                acCusQuotationD.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                acCusQuotationD.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                acCusQuotationD.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                acCusQuotationD.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                acCusQuotationD.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                acCusQuotationD.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                acCusQuotationD.ItemGSTAmount = 0;
                acCusQuotationD.ItemLocalGSTAmount = 0;
                acCusQuotationD.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                acCusQuotationD.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                acCusQuotationD.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                acCusQuotationD.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                acCusQuotationD.ItemLocalTotalPriceWithGST = acCusQuotationD.ItemTotalPrice;
                acCusQuotationD.ItemLocalTotalPriceWithoutGST = acCusQuotationD.ItemTotalPrice;

                // Account selection by quantity sign is the same as in create.
                if (detRow.ItemQuantity < 0)
                {
                    if (checkExistsStock[0].AccountNoSalesReturn.IsNullOrEmpty() == false)
                    {
                        acCusQuotationD.AccountNoItem = checkExistsStock[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        acCusQuotationD.AccountNoItem = comSetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (checkExistsStock[0].AccountNoSales.IsNullOrEmpty() == false)
                    {
                        acCusQuotationD.AccountNoItem = checkExistsStock[0].AccountNoSales;
                    }
                    else
                    {
                        acCusQuotationD.AccountNoItem = comSetting[0].AccountNoSales;
                    }
                }

                acCusQuotationD.AccountNoGST = comSetting[0].AccountNoGSTOutputControl;
                acCusQuotationD.AcAccountDepartmentID = comSetting[0].AcAccountDepartmentID;
                acCusQuotationD.AcAccountJobID = comSetting[0].AcAccountJobID;
                acCusQuotationD.StockBarcode = checkExistsStock[0].StockBarcode;
                acCusQuotationD.ItemRemark3 = "";

                acCusQuotationDList.Add(acCusQuotationD);
            }

            #endregion

            #region Post transaction

            // The old quotation is deleted inside the same transaction as the save below, so a
            // failed save rolls the deletion back as well.
            Db.SetCommandTimeout(600);

            // Open transaction
            var trans = Db.OpenTransaction();

            // The batch first runs the unposting procedure, then deletes the quotation's files,
            // details and finally its header, all by the same number.
            try
            {
                StringBuilder sql = new StringBuilder();
                sql.AppendLine("BEGIN TRAN");
                sql.AppendLine("EXEC dbo.pfPostCusQuotationDelete @DocumentNumber ");
                sql.AppendLine("DELETE AcCusQuotationFile WHERE AcCusQuotationMID = @DocumentNumber ");
                sql.AppendLine("DELETE AcCusQuotationD WHERE AcCusQuotationMID = @DocumentNumber ");
                // The header row goes last, after the AcCusQuotationFile and AcCusQuotationD rows
                // that carry its number.
                sql.AppendLine("DELETE AcCusQuotationM WHERE AcCusQuotationMID = @DocumentNumber ");
                sql.AppendLine("COMMIT TRAN");
                IDbCommand dbCmdPost = Db.CreateCommand();
                dbCmdPost.CommandText = sql.ToString();
                dbCmdPost.CommandType = CommandType.Text;
                // One parameter serves every statement in the batch.
                dbCmdPost.Parameters.Add(dbCmdPost.CreateParam("DocumentNumber", docHeader.AcCusQuotationMID));
                dbCmdPost.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // A failed delete rolls back and is reported as DocumentPosting; since the rule
                // always fails, the throw stops the method and the save below never runs.
                trans.Rollback();

                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var name = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var message = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", docHeader.AcCusQuotationMID, Environment.NewLine, ex.Message);

                    ValidationFailure failure = new ValidationFailure(name, message, docHeader.AcCusQuotationMID, "DocumentPosting");

                    context.AddFailure(failure);
                });

                var resultsTry = validator.Validate(request.CustomerQuotation);

                if (!resultsTry.IsValid)
                {
                    throw resultsTry.ToException();
                }
            }

            // The new header keeps the old number and the details get fresh GUIDs, so these saves
            // write new rows in place of the deleted ones.
            try
            {
                // Mandatory to save master first before detail
                Db.Save(acCusQuotationM, references: false);

                foreach (var item in acCusQuotationDList)
                {
                    Db.Save(item, references: false);
                }

                // This single commit covers both the delete batch and the saves.
                trans.Commit();
            }
            catch (Exception ex)
            {
                // A failed save is reported as DocumentSaving with the database message.
                trans.Rollback();

                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var name = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var message = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusQuotationMID, Environment.NewLine, ex.Message);

                    ValidationFailure failure = new ValidationFailure(name, message, docHeader.AcCusQuotationMID, "DocumentSaving");

                    context.AddFailure(failure);
                });

                var resultsTry = validator.Validate(request.CustomerQuotation);

                if (!resultsTry.IsValid)
                {
                    throw resultsTry.ToException();
                }
            }

            #region Post transaction

            string strPostingSteps = "";

            try
            {
                // Posting then runs after the commit, exactly as in create.
                strPostingSteps = "Posting Document";
                IDbCommand dbCmdPost = Db.CreateCommand();
                dbCmdPost.CommandText = "EXEC dbo.pfPostCusQuotation @DocumentNumber";
                dbCmdPost.CommandType = CommandType.Text;
                dbCmdPost.Parameters.Add(dbCmdPost.CreateParam("DocumentNumber", docHeader.AcCusQuotationMID));
                dbCmdPost.ExecNonQuery();
            }
            catch (Exception ex)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var name = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var message = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusQuotationMID, Environment.NewLine, ex.Message);

                    ValidationFailure failure = new ValidationFailure(name, message, docHeader.AcCusQuotationMID, "DocumentPosting");

                    context.AddFailure(failure);
                });

                // A posting failure is thrown as DocumentPosting, while the re-created rows stay
                // committed.
                var resultsTry = validator.Validate(request.CustomerQuotation);

                if (!resultsTry.IsValid)
                {
                    throw resultsTry.ToException();
                }
            }

            #endregion

            #endregion

            CustomerQuotationSimple reCreateResult = new CustomerQuotationSimple();
            reCreateResult.DocumentHeader = Db.Single<AcCusQuotationMSimple>(x => x.AcCusQuotationMID == docHeader.AcCusQuotationMID);
            // As in the create response, details are filtered in memory after every row is loaded.
            reCreateResult.DocumentDetails = Db.Select<AcCusQuotationDSimple>().Where(o => o.AcCusQuotationMID == docHeader.AcCusQuotationMID).OrderBy(p => p.ItemNo).ToList();

            // Re-create answers with the create response type.
            return new CreateCustomerQuotationSimpleResponse()
            {
                CustomerQuotation = reCreateResult
            };
        }

        /// <summary>
        /// Page size for the list endpoint.
        /// </summary>
        private const int PageCount = 20;

        // View List Header
        [RequiredPermission("CustomerQuotation.VIEW")]
        public object Get(CustomerQuotationsSimple request)
        {
            // Page numbers start at 1 and a missing page means the first; page 3 skips (3 - 1) *
            // 20 = 40 headers and takes the next 20.
            int page = request.Page ?? 1;

            // No ordering is specified, so each page follows the database's default row order.
            var orders = Db.Select<AcCusQuotationMSimple>(
                p => p.Skip((page - 1) * PageCount).Limit(PageCount)
                ).ToList();

            // Details for the whole page are fetched in one SelectByIds call using the headers'
            // numbers, then grouped by AcCusQuotationMID.
            var orderDetailsLookup = Db.SelectByIds<AcCusQuotationDSimple>(orders.ConvertAll(o => o.AcCusQuotationMID))
                .ToLookup(o => o.AcCusQuotationMID);

            // A lookup key with no rows yields an empty sequence, so a header without details gets
            // an empty list, not null.
            var withDetailResults = orders.ConvertAll(o =>
                new CustomerQuotationSimple
                {
                    DocumentHeader = o,
                    DocumentDetails = orderDetailsLookup[o.AcCusQuotationMID].ToList(),
                });

            // Total counts every header, not just this page, so callers can derive the page count:
            // 45 headers give 3 pages of 20.
            return new CustomerQuotationsSimpleResponse
            {
                Results = withDetailResults,
                Total = Db.Count<AcCusQuotationMSimple>(),
            };
        }

        /// <summary>
        /// The result is the scalar from SELECT 1, non-null only when the department exists.
        /// </summary>
        private object DatabaseIsExist_AcAccountDepartmentID(string deparmentID)
        {
            IDbCommand dbCmd = Db.CreateCommand();

            dbCmd.CommandText = "SELECT 1 As Record FROM AcAccountDepartment WHERE AcAccountDepartmentID = @AcAccountDepartmentID";
            dbCmd.CommandType = CommandType.Text;
            var param1 = dbCmd.CreateParam("AcAccountDepartmentID", deparmentID);
            dbCmd.Parameters.Add(param1);

            var checkExists = dbCmd.ExecuteScalar();

            return checkExists;
        }

        private object DatabaseIsExist_DetailAccountNoItem(string AccountNoItem, string AcCompanyID)
        {
            IDbCommand dbCmd = Db.CreateCommand();

            // The account must exist in the chart of accounts of the given company; a non-null
            // result means it was found.
            dbCmd.CommandText = "SELECT 1 As Record FROM AcAccountChart WHERE AccountNo = @AccountNo AND AcCompanyID = @AcCompanyID";
            dbCmd.CommandType = CommandType.Text;
            var param1 = dbCmd.CreateParam("AccountNo", AccountNoItem);
            var param2 = dbCmd.CreateParam("AcCompanyID", AcCompanyID);
            dbCmd.Parameters.Add(param1);
            dbCmd.Parameters.Add(param2);

            var checkExists = dbCmd.ExecuteScalar();

            return checkExists;
        }
    }
}
