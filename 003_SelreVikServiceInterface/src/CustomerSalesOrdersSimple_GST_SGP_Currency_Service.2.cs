using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;

using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

using ServiceStack.OrmLite;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using System.Data;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every operation needs an authenticated session. Create and recreate also need their own
    /// permissions, and the search needs none beyond sign-in.
    /// </summary>
    [Authenticate]
    public class CustomerSalesOrdersSimple_GST_SGP_Currency_Service : ServiceStack.Service
    {
        /// <summary>
        /// Page size for the search: page 1 skips 0 rows, page 3 skips 40 and returns the next 20.
        /// </summary>
        private const int PageCount = 20;

        /// <summary>
        /// CustomerSalesOrder Post
        /// </summary>
        [RequiredPermission("CustomerSalesOrder-Transaction.ADD")]
        public object Post(CreateCustomerSalesOrderSimple_GST_SGP_Currency request)
        {
            // Create flow in order: validate the request shape, check that the order number is
            // free, check referenced master data, build header and rows, save in one transaction,
            // post, then read the stored order back. The command timeout on this connection is
            // raised to 600 seconds for the whole flow.
            OrmLiteConfig.SetCommandTimeout(Db, 600);

            var docHeader = request.CustomerSalesOrder.DocumentHeader.ConvertTo<AcCusSalesOrderMSimple_GST_SGP_Currency>();
            var docDetails = request.CustomerSalesOrder.DocumentDetails.ConvertTo<List<AcCusSalesOrderDSimple_GST_SGP_Currency>>();

            AcCusSalesOrderM docHeaderTable = new AcCusSalesOrderM();
            var docDetailsTable = new List<AcCusSalesOrderD>();

            var detailsValidator = new CustomerSalesOrderSimple_GST_SGP_Currency_Add_Validator();
            var result = new ValidationResult();

            //Validate Header
            result = detailsValidator.Validate(request.CustomerSalesOrder);
            // The add validator checks the request itself before any database query runs. Failing
            // it throws at once, so none of the checks below run.
            if (!result.IsValid)
            {
                throw result.ToException();
            }

            //Detail Validator
            var validator = new CustomerSalesOrderSimple_GST_SGP_Currency_Validator();

            // Check is Exist
            var dbCmd = Db.CreateCommand();
            // Create requires that this order number is not yet used. A null from ExecuteScalar
            // means no row was found.
            dbCmd.CommandText = "SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter dbParam = Db.CreateParam("AcCusSalesOrderMID", docHeader.AcCusSalesOrderMID, typeof(String));
            dbCmd.Parameters.Add(dbParam);
            if (dbCmd.ExecuteScalar() != null)
            {
                // Each check adds a Custom rule only when the check has already failed, and the
                // rule always adds a failure. Because of this, every later validator.Validate
                // throws as soon as any such rule exists. The lambda captures the values it needs
                // and only runs inside Validate.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errorMessage = string.Format("Record already exists. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    var failure = new ValidationFailure(property, errorMessage, docHeader.AcCusSalesOrderMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }

            ////Check Location exist    
            dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmd.CommandType = CommandType.Text;
            dbParam = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(String));
            dbCmd.Parameters.Add(dbParam);
            if (dbCmd.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errorMessage = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var failure = new ValidationFailure(property, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            //Check Currency Exist
            dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcCurrency WHERE AcCurrencyID = @AcCurrencyID";
            dbCmd.CommandType = CommandType.Text;
            dbParam = Db.CreateParam("AcCurrencyID", docHeader.AcCurrencyID, typeof(String));
            dbCmd.Parameters.Add(dbParam);
            if (dbCmd.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errorMessage = string.Format("Currency not exists. Currency ID: {0}", docHeader.AcCurrencyID);
                    var failure = new ValidationFailure(property, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            //check Customer
            dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            dbCmd.CommandType = CommandType.Text;
            dbParam = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, typeof(String));
            dbCmd.Parameters.Add(dbParam);
            if (dbCmd.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errorMessage = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    var failure = new ValidationFailure(property, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            // Optional For DocHeader Paras
            bool hasSalemanID = false;

            // Only null counts as "no salesman", and then the customer's default salesman is used.
            // An empty string is not treated as absent: it is looked up in AcSalesman and fails
            // unless such an ID exists.
            if (docHeader.AcSalesmanID == null)
                hasSalemanID = false;
            else
            {
                hasSalemanID = true;
                //Check Salesman
                dbCmd = Db.CreateCommand();
                dbCmd.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                dbCmd.CommandType = CommandType.Text;
                dbParam = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID, typeof(String));
                dbCmd.Parameters.Add(dbParam);
                if (dbCmd.ExecuteScalar() == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMessage = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        var failure = new ValidationFailure(property, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }

            //Check DepartmentID exist
            bool hasDepartmentID = !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID);
            // A blank header department means the company default is used, and the header-level
            // existence check is skipped.
            if (hasDepartmentID)
            {
                CheckDepartmentIDIsExist(request.CustomerSalesOrder, ref validator);
            }

            //Check JobID exist
            bool hasJobID = !string.IsNullOrWhiteSpace(docHeader.AcAccountJobID);
            // A blank header job likewise falls back to the company default.
            if (hasJobID)
            {
                CheckJobIDIsExist(request.CustomerSalesOrder, ref validator);
            }

            // One non-blank AccountNoItem on any row turns on the account check for every detail
            // row against the company's chart.
            bool detailHasAccountNoItem = false;
            foreach (AcCusSalesOrderDSimple_GST_SGP_Currency d in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(d.AccountNoItem))
                {
                    detailHasAccountNoItem = true;
                    break;
                }
            }

            //Check AccountNoItem exist
            if (detailHasAccountNoItem)
            {
                CheckDetailAccountNoItemIsExist(request.CustomerSalesOrder, ref validator);
            }

            bool detailHasAcAccountDepartmentID = false;
            foreach (AcCusSalesOrderDSimple_GST_SGP_Currency d in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(d.AcAccountDepartmentID))
                {
                    detailHasAcAccountDepartmentID = true;
                    break;
                }
            }

            bool detailHasAcAccountJobID = false;
            foreach (AcCusSalesOrderDSimple_GST_SGP_Currency d in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(d.AcAccountJobID))
                {
                    detailHasAcAccountJobID = true;
                    break;
                }
            }

            // One non-blank barcode on any row switches the whole document to barcode lookup.
            // Every row is then resolved by barcode, and its AcStockID and UOM come from the
            // lookup, not from the request.
            bool detailHasStockBarcode = false;
            foreach (AcCusSalesOrderDSimple_GST_SGP_Currency d in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(d.StockBarcode))
                {
                    detailHasStockBarcode = true;
                    break;
                }
            }




            //Check Enable GST "Y"/"N"
            if (!(docHeader.IsEnableGST == "Y" || docHeader.IsEnableGST == "N"))
            {
                // The comparison is exact and case-sensitive: "y", null or "" all fail with
                // Invalid_YN.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsEnableGST");
                    var errorMessage = string.Format("IsEnableGST value provided must be Y/N. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    var failure = new ValidationFailure(property, errorMessage, docHeader.AcCusSalesOrderMID, "Invalid_YN");
                    context.AddFailure(failure);
                });
            }

            //Validate Header
            result = validator.Validate(request.CustomerSalesOrder);
            // All header-level failures collected above are reported together here, before any
            // company or customer data is read.
            if (!result.IsValid)
            {
                throw result.ToException();
            }

            // Parameters
            var pAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
            // The location was confirmed to exist above, so this finds the company that scopes
            // stock, accounts and settings for the whole document.
            var AcCompanyID = Db.Scalar<String>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { pAcLocationID });
            // Every row written by this service is stamped with this fixed user name for both
            // create and edit.
            var UpdateBy = "WEB API";

            List<AcCompanySystemSetting> AcCompanySystemSetting = null;
            var pAcCompanyID = Db.CreateParam("AcCompanyID", AcCompanyID, null, DbType.String);
            // [0] is read without a count check, so every company reached here must have an
            // AcCompanySystemSetting row.
            AcCompanySystemSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new IDbDataParameter[] { pAcCompanyID });

            List<AcCustomer> Customer = null;
            var pAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, null, DbType.String);
            // The customer was confirmed to exist above, so Customer[0] is present. It supplies
            // the term and the fallback salesman.
            Customer = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new IDbDataParameter[] { pAcCustomerID });
            //Table Parameter Prepare
            docHeaderTable.AcAccountDepartmentID = AcCompanySystemSetting[0].AcAccountDepartmentID;
            docHeaderTable.AcAccountJobID = AcCompanySystemSetting[0].AcAccountJobID;
            docHeaderTable.AcCompanyID = AcCompanyID;
            docHeaderTable.AccountNoDiscount = AcCompanySystemSetting[0].AccountNoSalesDiscount;
            docHeaderTable.AccountNoTax = AcCompanySystemSetting[0].AccountNoSalesTax;
            docHeaderTable.AccountNoTrade = AcCompanySystemSetting[0].AccountNoTradeDebtorControl;
            docHeaderTable.AcCountryID = "";
            docHeaderTable.AcCurrencyID = docHeader.AcCurrencyID;
            docHeaderTable.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
            docHeaderTable.AcCustomerID = docHeader.AcCustomerID;
            docHeaderTable.AcLocationID = docHeader.AcLocationID;
            if (hasSalemanID)
            {
                docHeaderTable.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                docHeaderTable.AcSalesmanID = Customer[0].AcSalesmanID;
            }
            // The payment term always comes from the customer; the request cannot set it.
            docHeaderTable.AcTermID = Customer[0].AcTermID;
            docHeaderTable.CreateBy = UpdateBy;
            // In the recreate path the old row is gone, so the creation stamp also becomes the
            // time of recreation.
            docHeaderTable.CreateDate = DateTime.Now;
            docHeaderTable.CurrencyRate = docHeader.CurrencyRate;
            // Header totals are sums of the amounts sent on the detail rows; price times quantity
            // is not recalculated here. With no detail rows, every sum is zero.
            docHeaderTable.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            docHeaderTable.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            docHeaderTable.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            // Net is the item total price plus the item GST. Final adds the cent balance. Example:
            // items totalling 100.00 with 9.00 GST and a cent balance of -0.01 give net 109.00 and
            // final 108.99.
            docHeaderTable.DocumentNetAmount = docHeaderTable.DocumentItemTotalPrice + docDetails.Sum(item => item.ItemGSTAmount);  // GST system need to Add ItemGst
            docHeaderTable.DocumentCentBalance = docHeader.DocumentCentBalance;
            docHeaderTable.DocumentFinalAmount = docHeaderTable.DocumentNetAmount + docHeaderTable.DocumentCentBalance;
            // Only the date part is kept. The tax lookup in the detail loop depends on this value.
            docHeaderTable.DocumentDate = docHeader.DocumentDate.Date;
            docHeaderTable.DeliveryDate = docHeader.DeliveryDate.Date;
            // There is no document-level discount; discounts come only from the item rows.
            docHeaderTable.DocumentDiscountAmount = 0;
            docHeaderTable.DocumentDiscountType = "";
            docHeaderTable.DocumentItemDiscountAmountWithGST = docDetails.Sum(item => item.ItemDiscountAmountWithGST);
            docHeaderTable.DocumentItemDiscountAmountWithoutGST = docDetails.Sum(item => item.ItemDiscountAmountWithoutGST);
            docHeaderTable.DocumentItemGrossTotalWithGST = docDetails.Sum(item => item.ItemGrossTotalWithGST);
            docHeaderTable.DocumentItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemGrossTotalWithoutGST);
            docHeaderTable.DocumentItemGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
            docHeaderTable.DocumentItemLocalGSTAmount = docDetails.Sum(item => item.ItemLocalGSTAmount);
            docHeaderTable.DocumentItemTotalPriceWithGST = docDetails.Sum(item => item.ItemTotalPriceWithGST);
            docHeaderTable.DocumentItemTotalPriceWithoutGST = docDetails.Sum(item => item.ItemTotalPriceWithoutGST);
            docHeaderTable.DocumentLocalItemDiscountTotalWithGST = docDetails.Sum(item => item.ItemLocalDiscountAmountWithGST);
            docHeaderTable.DocumentLocalItemDiscountTotalWithoutGST = docDetails.Sum(item => item.ItemLocalDiscountAmountWithoutGST);
            docHeaderTable.DocumentLocalItemGrossTotal = docDetails.Sum(item => item.ItemLocalGrossTotal);
            docHeaderTable.DocumentLocalItemGrossTotalWithGST = docDetails.Sum(item => item.ItemLocalGrossTotalWithGST);
            docHeaderTable.DocumentLocalItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemLocalGrossTotalWithoutGST);
            docHeaderTable.DocumentLocalItemTotalPrice = docDetails.Sum(item => item.ItemLocalTotalPrice);
            // Local figures are summed from the rows' own local amounts, not converted from the
            // header totals at CurrencyRate. Header local and foreign totals match only as far as
            // the rows sent agree.
            docHeaderTable.DocumentLocalNetAmount = docDetails.Sum(item => item.ItemLocalTotalPrice) + docDetails.Sum(item => item.ItemLocalGSTAmount);  // GST system need to Add ItemLocalGst
            // The local cent balance is converted and rounded to two places, with halves going
            // away from zero. Example: a cent balance of 0.05 at rate 0.5 gives 0.025, stored as
            // 0.03; -0.025 becomes -0.03.
            docHeaderTable.DocumentLocalCentBalance = Math.Round(docHeader.DocumentCentBalance * docHeader.CurrencyRate, 2, MidpointRounding.AwayFromZero);
            docHeaderTable.DocumentLocalDiscountAmount = 0;
            docHeaderTable.DocumentLocalFinalAmount = docHeaderTable.DocumentLocalNetAmount + docHeaderTable.DocumentLocalCentBalance;
            docHeaderTable.DocumentNote = "";
            docHeaderTable.DocumentRemark = docHeader.DocumentRemark;
            docHeaderTable.DocumentYourReference = docHeader.DocumentYourReference;
            docHeaderTable.EditBy = UpdateBy;
            docHeaderTable.EditDate = DateTime.Now;
            docHeaderTable.ExportDeclarationNumber = "";
            docHeaderTable.ExtraRemark1 = docHeader.ExtraRemark1;
            docHeaderTable.ExtraRemark2 = docHeader.ExtraRemark2;
            docHeaderTable.ExtraRemark3 = docHeader.ExtraRemark2;
            docHeaderTable.ExtraRemark4 = docHeader.ExtraRemark3;
            // Orders are always saved as not cancelled with cent rounding on. SLT and SVT are
            // always off.
            docHeaderTable.IsCancel = "N";
            docHeaderTable.IsEnableGST = docHeader.IsEnableGST;
            docHeaderTable.IsEnableSLT = "N";
            docHeaderTable.IsEnableSVT = "N";
            docHeaderTable.IsRoundCent = "Y";
            docHeaderTable.RefDocumentNo = docHeader.RefDocumentNo;
            docHeaderTable.ShipToAddress1 = docHeader.ShipToAddress1;
            docHeaderTable.ShipToAddress2 = docHeader.ShipToAddress2;
            docHeaderTable.ShipToAddress3 = docHeader.ShipToAddress3;
            docHeaderTable.ShipToAddress4 = docHeader.ShipToAddress4;
            docHeaderTable.ShipToAttention = docHeader.ShipToAttention;
            docHeaderTable.ShipToContact1 = docHeader.ShipToContact1;
            docHeaderTable.ShipToContact2 = docHeader.ShipToContact2;
            docHeaderTable.ShipToFax = docHeader.ShipToFax;
            docHeaderTable.ShipToPhone1 = docHeader.ShipToPhone1;
            docHeaderTable.ShipToPhone2 = docHeader.ShipToPhone2;
            docHeaderTable.ShipToRemark = docHeader.ShipToRemark;
            docHeaderTable.ShipToShipVia = docHeader.ShipToShipVia;
            docHeaderTable.SSTExemptionCertNumber = "";
            docHeaderTable.Stamp = 0;
            docHeaderTable.IsDepositTransaction = "N";

            // Optional For DocHeader Paras
            if (hasDepartmentID)
            {
                // A non-blank header department, already checked to exist, replaces the company
                // default set above.
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
                {
                    docHeaderTable.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
                }
            }

            if (hasJobID)
            {
                // A non-blank header job, already checked to exist, replaces the company default.
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountJobID))
                {
                    docHeaderTable.AcAccountJobID = docHeader.AcAccountJobID;
                }
            }

            // Each detail row is checked and built in this loop. Rows are only collected here and
            // are written in the save step.
            foreach (AcCusSalesOrderDSimple_GST_SGP_Currency detRow in docDetails)
            {
                // A fresh list for each row, so a lookup from an earlier row never carries over.
                var AcStockCompany_Parameters = new List<Acvw_AcStockCompany>();

                if (detailHasStockBarcode == false)  // Under Check Stock ID and Stock UomID
                {
                    // A row with both stock ID and UOM exactly empty is kept as a non-stock line.
                    // It gets a placeholder with no sales accounts, so its AccountNoItem falls
                    // back to the company setting. A null ID, unlike "", goes to the query.
                    if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                    {
                        var AcStockCompany = new Acvw_AcStockCompany();
                        AcStockCompany.AcStockID = "";
                        AcStockCompany.AcStockUOMID = "";
                        AcStockCompany_Parameters.Add(AcStockCompany);
                    }
                    else
                    {
                        var pAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                        var pAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);
                        // The stock lookup is limited to the company found through the location.
                        // The same stock code under another company is not found here.
                        AcStockCompany_Parameters = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new IDbDataParameter[] { pAcCompanyID, pAcStockID, pAcStockUOMID });
                    }
                }
                else  // Under Check StockBarcode
                {
                    // Only an exactly empty barcode takes the empty placeholder. A null barcode
                    // goes to the query, matches nothing, and is reported as missing stock.
                    if (detRow.StockBarcode == "")
                    {
                        var AcStockCompany = new Acvw_AcStockCompany();
                        AcStockCompany.AcStockID = "";
                        AcStockCompany.AcStockUOMID = "";
                        AcStockCompany_Parameters.Add(AcStockCompany);
                    }
                    else
                    {
                        var pStockBarcode = Db.CreateParam("StockBarcode", detRow.StockBarcode, null, DbType.String);
                        // A barcode matches either the stock's own StockBarcode or any extra
                        // barcode in AcStockBarcode for the same company, stock and UOM. When
                        // several stock entries match, the first row returned is used.
                        AcStockCompany_Parameters = Db.SqlList<Acvw_AcStockCompany>(
                            "SELECT a.AcStockID, a.AcStockUOMID, a.StockBarcode, a.AccountNoSales, a.AccountNoSalesReturn FROM Acvw_AcStockCompany a WHERE a.AcCompanyID = @AcCompanyID AND (a.StockBarcode = @StockBarcode OR EXISTS(SELECT 1 FROM AcStockBarcode x WHERE x.AcCompanyID = a.AcCompanyID AND x.AcStockID = a.AcStockID AND x.AcStockUOMID = a.AcStockUOMID AND x.Barcode = @StockBarcode)) "
                            , new IDbDataParameter[] { pAcCompanyID, pStockBarcode });
                    }
                }


                // An empty result is recorded as a failure, and the Validate call below throws
                // before any [0] read further down. Every row that reaches dDoc therefore has at
                // least one stock entry.
                if (AcStockCompany_Parameters.Count == 0)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMessage = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ValidationFailure(property, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                if (!string.IsNullOrEmpty(detRow.AcTaxID))
                {
                    var pTaxID = Db.CreateParam("AcTaxID", detRow.AcTaxID, null, DbType.String);
                    // The tax lookup reads the header's DocumentDate, which is set above, before
                    // this loop, with the time part dropped. Moving the header preparation after
                    // the loop would pass an unset date here and reject every tax code.
                    var pDocumentDate = Db.CreateParam("DocumentDate", docHeaderTable.DocumentDate, null, DbType.DateTime);
                    var pAcCountryID = Db.CreateParam("AcCountryID", "SGP", null, DbType.String);

                    List<AcTaxEffectiveAs> tax = null;
                    // A tax code counts as valid only when one of its rates covers the document
                    // date, with both ends inclusive, and its system tax belongs to country "SGP".
                    // The header's own AcCountryID is stored as an empty string and plays no part
                    // here.
                    tax = Db.SqlList<AcTaxEffectiveAs>(
                        "SELECT a.AcTaxID, a.TaxPercent FROM AcTaxEffectiveAs a JOIN AcTax t ON t.AcTaxID = a.AcTaxID JOIN AcSystemTax s ON s.AcSystemTaxID = t.AcSystemTaxID WHERE a.AcTaxID = @AcTaxID AND a.EffectiveFrom <= @DocumentDate AND a.EffectiveTo >= @DocumentDate AND s.AcCountryID = @AcCountryID ",
                        new IDbDataParameter[] { pTaxID, pDocumentDate, pAcCountryID });
                    if (tax.Count == 0)
                    {
                        validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var errorMessage = string.Format("Tax Code not exists as at document date {0}. Tax Code: {1}", docHeader.DocumentDate.ToString("yyyy/MM/dd"), detRow.AcTaxID);
                            var failure = new ValidationFailure(property, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                    }
                }

                //Validate ItemIsGSTInclusive = "Y"/"N"
                if (!(detRow.ItemIsGSTInclusive == "Y" || detRow.ItemIsGSTInclusive == "N"))
                {
                    // Each row's ItemIsGSTInclusive must be exactly "Y" or "N". A failure names
                    // the row by stock ID and UOM.
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("ItemIsGSTInclusive");
                        var errorMessage = string.Format("ItemIsGSTInclusive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ValidationFailure(property, errorMessage, docHeader.AcCusSalesOrderMID, "Invalid_YN");
                        context.AddFailure(failure);
                    });
                }

                //Validate Details
                result = validator.Validate(request.CustomerSalesOrder);
                // Validate runs again for each row and re-runs every rule added so far. The first
                // row with a missing stock or tax code or a bad Y/N flag throws here. Rows built
                // earlier are still only in memory, so nothing is written.
                if (!result.IsValid)
                {
                    throw result.ToException();
                }

                var dDoc = new AcCusSalesOrderD();
                // Detail keys are new GUIDs on every call, so detail IDs never stay the same
                // across a recreate.
                dDoc.AcCusSalesOrderDID = Guid.NewGuid().ToString();
                dDoc.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
                dDoc.ItemNo = detRow.ItemNo;
                // The display order follows ItemNo.
                dDoc.ItemDisplaySeq = (decimal)detRow.ItemNo;
                dDoc.AcCompanyID = AcCompanyID;
                if (detailHasStockBarcode == false)
                {
                    dDoc.AcStockID = detRow.AcStockID;
                    dDoc.AcStockUOMID = detRow.AcStockUOMID;
                    // In stock-ID mode the row keeps its own IDs and takes the stock's barcode.
                    // For a non-stock placeholder this barcode is null.
                    dDoc.StockBarcode = AcStockCompany_Parameters[0].StockBarcode;
                }
                else
                {
                    // In barcode mode the stock and UOM come from the first barcode match, and the
                    // row keeps the barcode that was sent.
                    dDoc.AcStockID = AcStockCompany_Parameters[0].AcStockID;
                    dDoc.AcStockUOMID = AcStockCompany_Parameters[0].AcStockUOMID;
                    dDoc.StockBarcode = detRow.StockBarcode;
                }
                dDoc.ItemUnitPrice = detRow.ItemUnitPrice;
                dDoc.ItemQuantity = detRow.ItemQuantity;
                dDoc.ItemGrossTotal = detRow.ItemGrossTotal;
                dDoc.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                dDoc.ItemDiscountAmount = detRow.ItemDiscountAmount;
                dDoc.ItemTotalPrice = detRow.ItemTotalPrice;
                // One rate per document: each row takes the header's CurrencyRate.
                dDoc.ItemCurrencyRate = docHeader.CurrencyRate;
                dDoc.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                dDoc.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                dDoc.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                dDoc.ItemRemark1 = detRow.ItemRemark1;
                dDoc.ItemRemark2 = "";
                dDoc.MatchIsActive = "N";
                dDoc.MatchType = "";
                dDoc.MatchDocumentNo = "";
                dDoc.MatchItemNo = 0;
                dDoc.CreateBy = UpdateBy;
                dDoc.CreateDate = DateTime.Now;
                dDoc.EditBy = UpdateBy;
                dDoc.EditDate = DateTime.Now;
                dDoc.Stamp = 0;
                dDoc.AcTaxID = detRow.AcTaxID;
                // GST system
                dDoc.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;
                dDoc.ItemIsCapitalGoods = "N";
                dDoc.ItemGSTPercent = detRow.ItemGSTPercent;
                dDoc.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
                dDoc.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
                dDoc.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
                dDoc.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                dDoc.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                dDoc.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                dDoc.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                dDoc.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                dDoc.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                dDoc.ItemGSTAmount = detRow.ItemGSTAmount;
                dDoc.ItemLocalGSTAmount = detRow.ItemLocalGSTAmount;
                dDoc.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotalWithGST;
                dDoc.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotalWithoutGST;
                dDoc.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmountWithGST;
                dDoc.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmountWithoutGST;
                dDoc.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPriceWithGST;
                dDoc.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPriceWithoutGST;

                // A negative quantity marks a return line and takes the sales return account; zero
                // and positive quantities take the sales account. The stock's own account wins,
                // and the company setting is used only when the stock has none.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(AcStockCompany_Parameters[0].AccountNoSalesReturn))
                    {
                        dDoc.AccountNoItem = AcStockCompany_Parameters[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        dDoc.AccountNoItem = AcCompanySystemSetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(AcStockCompany_Parameters[0].AccountNoSales))
                    {
                        dDoc.AccountNoItem = AcStockCompany_Parameters[0].AccountNoSales;
                    }
                    else
                    {
                        dDoc.AccountNoItem = AcCompanySystemSetting[0].AccountNoSales;
                    }
                }

                // An AccountNoItem given on the row overrides the account chosen above. Rows left
                // blank keep the stock or company account. Given accounts were checked against the
                // company's chart before this loop.
                if (detailHasAccountNoItem)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                    {
                        dDoc.AccountNoItem = detRow.AccountNoItem;
                    }
                }

                // Detail rows start from the company default department and job, not from the
                // header's values. Only a non-blank ID on the row itself replaces the default.
                dDoc.AcAccountDepartmentID = AcCompanySystemSetting[0].AcAccountDepartmentID;
                dDoc.AcAccountJobID = AcCompanySystemSetting[0].AcAccountJobID;

                if (detailHasAcAccountDepartmentID)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                    {
                        dDoc.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                    }
                }

                if (detailHasAcAccountJobID)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountJobID))
                    {
                        dDoc.AcAccountJobID = detRow.AcAccountJobID;
                    }
                }

                // The GST account is always the company's output control account; rows cannot
                // override it.
                dDoc.AccountNoGST = AcCompanySystemSetting[0].AccountNoGSTOutputControl;

                dDoc.AcTariffID = "";
                dDoc.ItemRemark3 = "";
                docDetailsTable.Add(dDoc);
            }

            //******************************************Save Document**************************************
            using (var trans = Db.OpenTransaction())
            {
                try
                {
                    // references: false writes only this row and no child collections; detail rows
                    // are saved one by one in the loop. Save inserts or updates by primary key.
                    Db.Save(docHeaderTable, references: false);
                    foreach (AcCusSalesOrderD det in docDetailsTable)
                    {
                        Db.Save(det, references: false);
                    }

                    // Commit only after the header and all rows have been written. A failure on
                    // any row reaches the catch with nothing committed.
                    trans.Commit();
                }
                catch (Exception ex)
                {
                    // Rollback comes before the failure is reported, so no header is left without
                    // its detail rows. The following Validate always throws, and the posting step
                    // is never reached.
                    trans.Rollback();

                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        var errorMessage = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}",
                            docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                        var failure = new ValidationFailure(property, errorMessage, docHeader.AcCusSalesOrderMID, "DocumentSaving");
                        context.AddFailure(failure);
                    });
                    //Validate Saving
                    result = validator.Validate(request.CustomerSalesOrder);
                    if (!result.IsValid)
                    {
                        throw result.ToException();
                    }
                }

            }

            //******************************************Post Document**************************************
            var strPostingSteps = "";

            try
            {
                // The step name is set just before each call, so the failure message below names
                // the step that was running.
                strPostingSteps = "Posting Document";
                dbCmd = Db.CreateCommand();
                // Posting runs after the save transaction has committed and outside it. If posting
                // fails, the saved order stays in the tables, and the request still ends with an
                // error.
                dbCmd.CommandText = "EXEC dbo.pfPostCusSalesOrder @DocumentNumber";
                dbCmd.CommandType = CommandType.Text;
                dbCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID));
                dbCmd.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // The added rule always fails, so the Validate below always throws and turns the
                // posting error into a validation response.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var errorMessage = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}",
                        strPostingSteps, docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(property, errorMessage, docHeader.AcCusSalesOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                });
                //Validate Posting
                result = validator.Validate(request.CustomerSalesOrder);
                if (!result.IsValid)
                {
                    throw result.ToException();
                }
            }

            // The response is read back from the tables after posting, so it shows the rows as
            // stored, not the request.
            var res = new CustomerSalesOrderSimple_GST_SGP_Currency();

            res.DocumentHeader = Db.Single<AcCusSalesOrderMSimple_GST_SGP_Currency>(x => x.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID);

            // Details are returned in ItemNo order.
            res.DocumentDetails = Db.Select<AcCusSalesOrderDSimple_GST_SGP_Currency>(o => o.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID).OrderBy(p => p.ItemNo).ToList();

            return new CreateCustomerSalesOrderSimple_GST_SGP_Currency_Response { CustomerSalesOrder = res };
        }

        /// <summary>
        /// CustomerSalesOrder ReCreate
        /// </summary>
        [RequiredPermission("CustomerSalesOrder-Transaction.UPDATE")]
        public object Post(ReCreateCustomerSalesOrderSimple_GST_SGP_Currency request)
        {
            // Recreate flow: the order must already exist and must not be matched. It then goes
            // through the same checks and building as create, clears the old document, saves the
            // new rows and posts them.
            OrmLiteConfig.SetCommandTimeout(Db, 600);

            var docHeader = request.CustomerSalesOrder.DocumentHeader.ConvertTo<AcCusSalesOrderMSimple_GST_SGP_Currency>();
            var docDetails = request.CustomerSalesOrder.DocumentDetails.ConvertTo<List<AcCusSalesOrderDSimple_GST_SGP_Currency>>();

            AcCusSalesOrderM docHeaderTable = new AcCusSalesOrderM();
            var docDetailsTable = new List<AcCusSalesOrderD>();

            var detailsValidator = new CustomerSalesOrderSimple_GST_SGP_Currency_Add_Validator();
            var result = new ValidationResult();

            //Validate Header
            result = detailsValidator.Validate(request.CustomerSalesOrder);
            if (!result.IsValid)
            {
                throw result.ToException();
            }

            //Detail Validator
            var validator = new CustomerSalesOrderSimple_GST_SGP_Currency_Validator();

            // Check is Exist
            var dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @AcCusSalesOrderMID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter dbParam = Db.CreateParam("AcCusSalesOrderMID", docHeader.AcCusSalesOrderMID, typeof(String));
            dbCmd.Parameters.Add(dbParam);
            // Recreate requires the order to exist already; the reverse of the create check.
            if (dbCmd.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errorMessage = string.Format("Record not exists. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    var failure = new ValidationFailure(property, errorMessage, docHeader.AcCusSalesOrderMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }

            // Check is not Matched
            dbCmd = Db.CreateCommand();
            // A sales order with any match header showing a positive TotalMatchQuantity cannot be
            // recreated. Matches with zero quantity do not block it.
            dbCmd.CommandText = "SELECT TOP 1 DocumentNo FROM AcCusSalesOrderMatchH WHERE TotalMatchQuantity > 0 AND DocumentType = @DocumentType AND DocumentNo = @DocumentNo";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter pDocumentNo = Db.CreateParam("DocumentNo", docHeader.AcCusSalesOrderMID, typeof(String));
            IDbDataParameter pDocumentType = Db.CreateParam("DocumentType", "Sales Order", typeof(String));
            dbCmd.Parameters.Add(pDocumentNo);
            dbCmd.Parameters.Add(pDocumentType);
            if (dbCmd.ExecuteScalar() != null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    var errorMessage = string.Format("Record being matched. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    var failure = new ValidationFailure(property, errorMessage, docHeader.AcCusSalesOrderMID, "RecordMatched");
                    context.AddFailure(failure);
                });
            }

            ////Check Location exist    
            dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmd.CommandType = CommandType.Text;
            dbParam = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(String));
            dbCmd.Parameters.Add(dbParam);
            if (dbCmd.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errorMessage = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var failure = new ValidationFailure(property, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            //Check Currency Exist
            dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcCurrency WHERE AcCurrencyID = @AcCurrencyID";
            dbCmd.CommandType = CommandType.Text;
            dbParam = Db.CreateParam("AcCurrencyID", docHeader.AcCurrencyID, typeof(String));
            dbCmd.Parameters.Add(dbParam);
            if (dbCmd.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errorMessage = string.Format("Currency not exists. Currency ID: {0}", docHeader.AcCurrencyID);
                    var failure = new ValidationFailure(property, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            //check Customer
            dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            dbCmd.CommandType = CommandType.Text;
            dbParam = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, typeof(String));
            dbCmd.Parameters.Add(dbParam);
            if (dbCmd.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var errorMessage = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    var failure = new ValidationFailure(property, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            // Optional For DocHeader Paras
            bool hasSalemanID = false;

            // Same null-only rule as create: a null salesman takes the customer default, anything
            // else must exist.
            if (docHeader.AcSalesmanID == null)
                hasSalemanID = false;
            else
            {
                hasSalemanID = true;
                //Check Salesman
                dbCmd = Db.CreateCommand();
                dbCmd.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                dbCmd.CommandType = CommandType.Text;
                dbParam = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID, typeof(String));
                dbCmd.Parameters.Add(dbParam);
                if (dbCmd.ExecuteScalar() == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMessage = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        var failure = new ValidationFailure(property, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }

            //Check DepartmentID exist
            bool hasDepartmentID = !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID);
            if (hasDepartmentID)
            {
                CheckDepartmentIDIsExist(request.CustomerSalesOrder, ref validator);
            }

            //Check JobID exist
            bool hasJobID = !string.IsNullOrWhiteSpace(docHeader.AcAccountJobID);
            if (hasJobID)
            {
                CheckJobIDIsExist(request.CustomerSalesOrder, ref validator);
            }

            bool detailHasAccountNoItem = false;
            foreach (AcCusSalesOrderDSimple_GST_SGP_Currency d in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(d.AccountNoItem))
                {
                    detailHasAccountNoItem = true;
                    break;
                }
            }

            //Check AccountNoItem exist
            if (detailHasAccountNoItem)
            {
                CheckDetailAccountNoItemIsExist(request.CustomerSalesOrder, ref validator);
            }

            bool detailHasAcAccountDepartmentID = false;
            foreach (AcCusSalesOrderDSimple_GST_SGP_Currency d in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(d.AcAccountDepartmentID))
                {
                    detailHasAcAccountDepartmentID = true;
                    break;
                }
            }

            bool detailHasAcAccountJobID = false;
            foreach (AcCusSalesOrderDSimple_GST_SGP_Currency d in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(d.AcAccountJobID))
                {
                    detailHasAcAccountJobID = true;
                    break;
                }
            }

            bool detailHasStockBarcode = false;
            foreach (AcCusSalesOrderDSimple_GST_SGP_Currency d in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(d.StockBarcode))
                {
                    detailHasStockBarcode = true;
                    break;
                }
            }


            //Check Enable GST "Y"/"N"
            if (!(docHeader.IsEnableGST == "Y" || docHeader.IsEnableGST == "N"))
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("IsEnableGST");
                    var errorMessage = string.Format("IsEnableGST value provided must be Y/N. SalesOrder Number: {0}", docHeader.AcCusSalesOrderMID);
                    var failure = new ValidationFailure(property, errorMessage, docHeader.AcCusSalesOrderMID, "Invalid_YN");
                    context.AddFailure(failure);
                });
            }

            //Validate Header
            result = validator.Validate(request.CustomerSalesOrder);
            if (!result.IsValid)
            {
                throw result.ToException();
            }

            // Parameters
            var pAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
            var AcCompanyID = Db.Scalar<String>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { pAcLocationID });
            var UpdateBy = "WEB API";

            List<AcCompanySystemSetting> AcCompanySystemSetting = null;
            var pAcCompanyID = Db.CreateParam("AcCompanyID", AcCompanyID, null, DbType.String);
            AcCompanySystemSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new IDbDataParameter[] { pAcCompanyID });

            List<AcCustomer> Customer = null;
            var pAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, null, DbType.String);
            Customer = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new IDbDataParameter[] { pAcCustomerID });
            //Table Parameter Prepare
            docHeaderTable.AcAccountDepartmentID = AcCompanySystemSetting[0].AcAccountDepartmentID;
            docHeaderTable.AcAccountJobID = AcCompanySystemSetting[0].AcAccountJobID;
            docHeaderTable.AcCompanyID = AcCompanyID;
            docHeaderTable.AccountNoDiscount = AcCompanySystemSetting[0].AccountNoSalesDiscount;
            docHeaderTable.AccountNoTax = AcCompanySystemSetting[0].AccountNoSalesTax;
            docHeaderTable.AccountNoTrade = AcCompanySystemSetting[0].AccountNoTradeDebtorControl;
            docHeaderTable.AcCountryID = "";
            docHeaderTable.AcCurrencyID = docHeader.AcCurrencyID;
            docHeaderTable.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
            docHeaderTable.AcCustomerID = docHeader.AcCustomerID;
            docHeaderTable.AcLocationID = docHeader.AcLocationID;
            if (hasSalemanID)
            {
                docHeaderTable.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                docHeaderTable.AcSalesmanID = Customer[0].AcSalesmanID;
            }
            docHeaderTable.AcTermID = Customer[0].AcTermID;
            docHeaderTable.CreateBy = UpdateBy;
            docHeaderTable.CreateDate = DateTime.Now;
            docHeaderTable.CurrencyRate = docHeader.CurrencyRate;
            docHeaderTable.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            docHeaderTable.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            docHeaderTable.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            docHeaderTable.DocumentNetAmount = docHeaderTable.DocumentItemTotalPrice + docDetails.Sum(item => item.ItemGSTAmount);  // GST system need to Add ItemGst
            docHeaderTable.DocumentCentBalance = docHeader.DocumentCentBalance;
            docHeaderTable.DocumentFinalAmount = docHeaderTable.DocumentNetAmount + docHeaderTable.DocumentCentBalance;
            docHeaderTable.DocumentDate = docHeader.DocumentDate.Date;
            docHeaderTable.DeliveryDate = docHeader.DeliveryDate.Date;
            docHeaderTable.DocumentDiscountAmount = 0;
            docHeaderTable.DocumentDiscountType = "";
            docHeaderTable.DocumentItemDiscountAmountWithGST = docDetails.Sum(item => item.ItemDiscountAmountWithGST);
            docHeaderTable.DocumentItemDiscountAmountWithoutGST = docDetails.Sum(item => item.ItemDiscountAmountWithoutGST);
            docHeaderTable.DocumentItemGrossTotalWithGST = docDetails.Sum(item => item.ItemGrossTotalWithGST);
            docHeaderTable.DocumentItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemGrossTotalWithoutGST);
            docHeaderTable.DocumentItemGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
            docHeaderTable.DocumentItemLocalGSTAmount = docDetails.Sum(item => item.ItemLocalGSTAmount);
            docHeaderTable.DocumentItemTotalPriceWithGST = docDetails.Sum(item => item.ItemTotalPriceWithGST);
            docHeaderTable.DocumentItemTotalPriceWithoutGST = docDetails.Sum(item => item.ItemTotalPriceWithoutGST);
            docHeaderTable.DocumentLocalItemDiscountTotalWithGST = docDetails.Sum(item => item.ItemLocalDiscountAmountWithGST);
            docHeaderTable.DocumentLocalItemDiscountTotalWithoutGST = docDetails.Sum(item => item.ItemLocalDiscountAmountWithoutGST);
            docHeaderTable.DocumentLocalItemGrossTotal = docDetails.Sum(item => item.ItemLocalGrossTotal);
            docHeaderTable.DocumentLocalItemGrossTotalWithGST = docDetails.Sum(item => item.ItemLocalGrossTotalWithGST);
            docHeaderTable.DocumentLocalItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemLocalGrossTotalWithoutGST);
            docHeaderTable.DocumentLocalItemTotalPrice = docDetails.Sum(item => item.ItemLocalTotalPrice);
            docHeaderTable.DocumentLocalNetAmount = docDetails.Sum(item => item.ItemLocalTotalPrice) + docDetails.Sum(item => item.ItemLocalGSTAmount);  // GST system need to Add ItemLocalGst
            docHeaderTable.DocumentLocalCentBalance = Math.Round(docHeader.DocumentCentBalance * docHeader.CurrencyRate, 2, MidpointRounding.AwayFromZero);
            docHeaderTable.DocumentLocalDiscountAmount = 0;
            docHeaderTable.DocumentLocalFinalAmount = docHeaderTable.DocumentLocalNetAmount + docHeaderTable.DocumentLocalCentBalance;
            docHeaderTable.DocumentNote = "";
            docHeaderTable.DocumentRemark = docHeader.DocumentRemark;
            docHeaderTable.DocumentYourReference = docHeader.DocumentYourReference;
            docHeaderTable.EditBy = UpdateBy;
            docHeaderTable.EditDate = DateTime.Now;
            docHeaderTable.ExportDeclarationNumber = "";
            docHeaderTable.ExtraRemark1 = docHeader.ExtraRemark1;
            docHeaderTable.ExtraRemark2 = docHeader.ExtraRemark2;
            docHeaderTable.ExtraRemark3 = docHeader.ExtraRemark2;
            docHeaderTable.ExtraRemark4 = docHeader.ExtraRemark3;
            docHeaderTable.IsCancel = "N";
            docHeaderTable.IsEnableGST = docHeader.IsEnableGST;
            docHeaderTable.IsEnableSLT = "N";
            docHeaderTable.IsEnableSVT = "N";
            docHeaderTable.IsRoundCent = "Y";
            docHeaderTable.RefDocumentNo = docHeader.RefDocumentNo;
            docHeaderTable.ShipToAddress1 = docHeader.ShipToAddress1;
            docHeaderTable.ShipToAddress2 = docHeader.ShipToAddress2;
            docHeaderTable.ShipToAddress3 = docHeader.ShipToAddress3;
            docHeaderTable.ShipToAddress4 = docHeader.ShipToAddress4;
            docHeaderTable.ShipToAttention = docHeader.ShipToAttention;
            docHeaderTable.ShipToContact1 = docHeader.ShipToContact1;
            docHeaderTable.ShipToContact2 = docHeader.ShipToContact2;
            docHeaderTable.ShipToFax = docHeader.ShipToFax;
            docHeaderTable.ShipToPhone1 = docHeader.ShipToPhone1;
            docHeaderTable.ShipToPhone2 = docHeader.ShipToPhone2;
            docHeaderTable.ShipToRemark = docHeader.ShipToRemark;
            docHeaderTable.ShipToShipVia = docHeader.ShipToShipVia;
            docHeaderTable.SSTExemptionCertNumber = "";
            docHeaderTable.Stamp = 0;
            docHeaderTable.IsDepositTransaction = "N";

            // Optional For DocHeader Paras //
            if (hasDepartmentID)
            {
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
                {
                    docHeaderTable.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
                }
            }

            if (hasJobID)
            {
                if (!string.IsNullOrWhiteSpace(docHeader.AcAccountJobID))
                {
                    docHeaderTable.AcAccountJobID = docHeader.AcAccountJobID;
                }
            }

            foreach (AcCusSalesOrderDSimple_GST_SGP_Currency detRow in docDetails)
            {
                var AcStockCompany_Parameters = new List<Acvw_AcStockCompany>();

                if (detailHasStockBarcode == false)  // Under Check Stock ID and Stock UomID
                {
                    if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                    {
                        var AcStockCompany = new Acvw_AcStockCompany();
                        AcStockCompany.AcStockID = "";
                        AcStockCompany.AcStockUOMID = "";
                        AcStockCompany_Parameters.Add(AcStockCompany);
                    }
                    else
                    {
                        var pAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                        var pAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);
                        AcStockCompany_Parameters = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new IDbDataParameter[] { pAcCompanyID, pAcStockID, pAcStockUOMID });
                    }
                }
                else  // Under Check StockBarcode
                {
                    if (detRow.StockBarcode == "")
                    {
                        var AcStockCompany = new Acvw_AcStockCompany();
                        AcStockCompany.AcStockID = "";
                        AcStockCompany.AcStockUOMID = "";
                        AcStockCompany_Parameters.Add(AcStockCompany);
                    }
                    else
                    {
                        var pStockBarcode = Db.CreateParam("StockBarcode", detRow.StockBarcode, null, DbType.String);
                        AcStockCompany_Parameters = Db.SqlList<Acvw_AcStockCompany>(
                            "SELECT a.AcStockID, a.AcStockUOMID, a.StockBarcode, a.AccountNoSales, a.AccountNoSalesReturn FROM Acvw_AcStockCompany a WHERE a.AcCompanyID = @AcCompanyID AND (a.StockBarcode = @StockBarcode OR EXISTS(SELECT 1 FROM AcStockBarcode x WHERE x.AcCompanyID = a.AcCompanyID AND x.AcStockID = a.AcStockID AND x.AcStockUOMID = a.AcStockUOMID AND x.Barcode = @StockBarcode)) "
                            , new IDbDataParameter[] { pAcCompanyID, pStockBarcode });
                    }
                }


                if (AcStockCompany_Parameters.Count == 0)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMessage = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ValidationFailure(property, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                if (!string.IsNullOrEmpty(detRow.AcTaxID))
                {
                    var pTaxID = Db.CreateParam("AcTaxID", detRow.AcTaxID, null, DbType.String);
                    // As in the create path, this reads the header date set earlier, so the header
                    // preparation has to stay ahead of the detail loop.
                    var pDocumentDate = Db.CreateParam("DocumentDate", docHeaderTable.DocumentDate, null, DbType.DateTime);
                    var pAcCountryID = Db.CreateParam("AcCountryID", "SGP", null, DbType.String);

                    List<AcTaxEffectiveAs> tax = null;
                    tax = Db.SqlList<AcTaxEffectiveAs>(
                        "SELECT a.AcTaxID, a.TaxPercent FROM AcTaxEffectiveAs a JOIN AcTax t ON t.AcTaxID = a.AcTaxID JOIN AcSystemTax s ON s.AcSystemTaxID = t.AcSystemTaxID WHERE a.AcTaxID = @AcTaxID AND a.EffectiveFrom <= @DocumentDate AND a.EffectiveTo >= @DocumentDate AND s.AcCountryID = @AcCountryID ",
                        new IDbDataParameter[] { pTaxID, pDocumentDate, pAcCountryID });
                    if (tax.Count == 0)
                    {
                        validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var errorMessage = string.Format("Tax Code not exists as at document date {0}. Tax Code: {1}", docHeader.DocumentDate.ToString("yyyy/MM/dd"), detRow.AcTaxID);
                            var failure = new ValidationFailure(property, errorMessage, docHeader.AcCusSalesOrderMID, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                    }
                }

                //Validate ItemIsGSTInclusive = "Y"/"N"
                if (!(detRow.ItemIsGSTInclusive == "Y" || detRow.ItemIsGSTInclusive == "N"))
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("ItemIsGSTInclusive");
                        var errorMessage = string.Format("ItemIsGSTInclusive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ValidationFailure(property, errorMessage, docHeader.AcCusSalesOrderMID, "Invalid_YN");
                        context.AddFailure(failure);
                    });
                }

                //Validate Details
                result = validator.Validate(request.CustomerSalesOrder);
                if (!result.IsValid)
                {
                    throw result.ToException();
                }

                var dDoc = new AcCusSalesOrderD();
                dDoc.AcCusSalesOrderDID = Guid.NewGuid().ToString();
                dDoc.AcCusSalesOrderMID = docHeader.AcCusSalesOrderMID;
                dDoc.ItemNo = detRow.ItemNo;
                dDoc.ItemDisplaySeq = (decimal)detRow.ItemNo;
                dDoc.AcCompanyID = AcCompanyID;
                if (detailHasStockBarcode == false)
                {
                    dDoc.AcStockID = detRow.AcStockID;
                    dDoc.AcStockUOMID = detRow.AcStockUOMID;
                    dDoc.StockBarcode = AcStockCompany_Parameters[0].StockBarcode;
                }
                else
                {
                    dDoc.AcStockID = AcStockCompany_Parameters[0].AcStockID;
                    dDoc.AcStockUOMID = AcStockCompany_Parameters[0].AcStockUOMID;
                    dDoc.StockBarcode = detRow.StockBarcode;
                }
                dDoc.ItemUnitPrice = detRow.ItemUnitPrice;
                dDoc.ItemQuantity = detRow.ItemQuantity;
                dDoc.ItemGrossTotal = detRow.ItemGrossTotal;
                dDoc.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                dDoc.ItemDiscountAmount = detRow.ItemDiscountAmount;
                dDoc.ItemTotalPrice = detRow.ItemTotalPrice;
                dDoc.ItemCurrencyRate = docHeader.CurrencyRate;
                dDoc.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                dDoc.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                dDoc.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                dDoc.ItemRemark1 = detRow.ItemRemark1;
                dDoc.ItemRemark2 = "";
                dDoc.MatchIsActive = "N";
                dDoc.MatchType = "";
                dDoc.MatchDocumentNo = "";
                dDoc.MatchItemNo = 0;
                dDoc.CreateBy = UpdateBy;
                dDoc.CreateDate = DateTime.Now;
                dDoc.EditBy = UpdateBy;
                dDoc.EditDate = DateTime.Now;
                dDoc.Stamp = 0;
                dDoc.AcTaxID = detRow.AcTaxID;
                // GST system
                dDoc.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;
                dDoc.ItemIsCapitalGoods = "N";
                dDoc.ItemGSTPercent = detRow.ItemGSTPercent;
                dDoc.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
                dDoc.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
                dDoc.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
                dDoc.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                dDoc.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                dDoc.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                dDoc.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                dDoc.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                dDoc.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                dDoc.ItemGSTAmount = detRow.ItemGSTAmount;
                dDoc.ItemLocalGSTAmount = detRow.ItemLocalGSTAmount;
                dDoc.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotalWithGST;
                dDoc.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotalWithoutGST;
                dDoc.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmountWithGST;
                dDoc.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmountWithoutGST;
                dDoc.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPriceWithGST;
                dDoc.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPriceWithoutGST;

                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(AcStockCompany_Parameters[0].AccountNoSalesReturn))
                    {
                        dDoc.AccountNoItem = AcStockCompany_Parameters[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        dDoc.AccountNoItem = AcCompanySystemSetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(AcStockCompany_Parameters[0].AccountNoSales))
                    {
                        dDoc.AccountNoItem = AcStockCompany_Parameters[0].AccountNoSales;
                    }
                    else
                    {
                        dDoc.AccountNoItem = AcCompanySystemSetting[0].AccountNoSales;
                    }
                }

                if (detailHasAccountNoItem)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                    {
                        dDoc.AccountNoItem = detRow.AccountNoItem;
                    }
                }

                dDoc.AcAccountDepartmentID = AcCompanySystemSetting[0].AcAccountDepartmentID;
                dDoc.AcAccountJobID = AcCompanySystemSetting[0].AcAccountJobID;

                if (detailHasAcAccountDepartmentID)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                    {
                        dDoc.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                    }
                }

                if (detailHasAcAccountJobID)
                {
                    if (!string.IsNullOrWhiteSpace(detRow.AcAccountJobID))
                    {
                        dDoc.AcAccountJobID = detRow.AcAccountJobID;
                    }
                }

                dDoc.AccountNoGST = AcCompanySystemSetting[0].AccountNoGSTOutputControl;

                dDoc.AcTariffID = "";
                dDoc.ItemRemark3 = "";
                docDetailsTable.Add(dDoc);
            }

            //******************************************Clear Document**************************************
            try
            {
                // Clearing runs only after every check and every detail row has passed, so a
                // rejected request leaves the existing order untouched. The batch opens and
                // commits its own transaction before the save transaction below is opened. From
                // here on, a failure in the save rolls back only the new rows and does not bring
                // back the rows deleted here.
                var sbCommand = new StringBuilder();
                sbCommand.AppendLine("BEGIN TRAN");
                // The unposting procedure runs first, while the header, detail and file rows for
                // this number still exist. The deletes then go child tables first (files, details)
                // and the header last.
                sbCommand.AppendLine("EXEC dbo.pfPostCusSalesOrderDelete @DocumentNumber ");
                sbCommand.AppendLine("DELETE AcCusSalesOrderFile WHERE AcCusSalesOrderMID = @DocumentNumber ");
                sbCommand.AppendLine("DELETE AcCusSalesOrderD WHERE AcCusSalesOrderMID = @DocumentNumber ");
                sbCommand.AppendLine("DELETE AcCusSalesOrderM WHERE AcCusSalesOrderMID = @DocumentNumber ");
                sbCommand.AppendLine("COMMIT TRAN");
                dbCmd = Db.CreateCommand();
                dbCmd.CommandText = sbCommand.ToString();
                dbCmd.CommandType = CommandType.Text;
                // One parameter serves every statement in the batch, so all of them act on the
                // same document number as the rows saved afterwards.
                dbParam = Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID);
                dbCmd.Parameters.Add(dbParam);
                dbCmd.ExecNonQuery();
            }
            catch (Exception ex)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var errorMessage = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}"
                        , docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(property, errorMessage, docHeader.AcCusSalesOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                });
                //Validate Posting
                result = validator.Validate(request.CustomerSalesOrder);
                if (!result.IsValid)
                {
                    throw result.ToException();
                }
            }

            //******************************************Save Document**************************************
            using (var trans = Db.OpenTransaction())
            {
                // In the recreate path the old rows were deleted just before, so these saves write
                // new rows under the same AcCusSalesOrderMID. Each detail gets a new GUID, and the
                // create and edit stamps are both set to now.
                try
                {
                    Db.Save(docHeaderTable, references: false);
                    foreach (AcCusSalesOrderD det in docDetailsTable)
                    {
                        Db.Save(det, references: false);
                    }

                    trans.Commit();
                }
                catch (Exception ex)
                {
                    // Rollback removes only the new rows. The old document was already deleted and
                    // committed in the clear step.
                    trans.Rollback();

                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        var errorMessage = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}",
                            docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                        var failure = new ValidationFailure(property, errorMessage, docHeader.AcCusSalesOrderMID, "DocumentSaving");
                        context.AddFailure(failure);
                    });
                    //Validate Saving
                    result = validator.Validate(request.CustomerSalesOrder);
                    if (!result.IsValid)
                    {
                        throw result.ToException();
                    }
                }

            }

            //******************************************Post Document**************************************
            var strPostingSteps = "";

            try
            {
                // Same posting call as create. It runs on the rows just saved, after the old
                // posting was undone in the clear step.
                strPostingSteps = "Posting Document";
                dbCmd = Db.CreateCommand();
                dbCmd.CommandText = "EXEC dbo.pfPostCusSalesOrder @DocumentNumber";
                dbCmd.CommandType = CommandType.Text;
                dbCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusSalesOrderMID));
                dbCmd.ExecNonQuery();
            }
            catch (Exception ex)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var property = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var errorMessage = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}",
                        strPostingSteps, docHeader.AcCusSalesOrderMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(property, errorMessage, docHeader.AcCusSalesOrderMID, "DocumentPosting");
                    context.AddFailure(failure);
                });
                //Validate Posting
                result = validator.Validate(request.CustomerSalesOrder);
                if (!result.IsValid)
                {
                    throw result.ToException();
                }
            }

            var res = new CustomerSalesOrderSimple_GST_SGP_Currency();

            // Read back after posting, as in create.
            res.DocumentHeader = Db.Single<AcCusSalesOrderMSimple_GST_SGP_Currency>(x => x.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID);

            res.DocumentDetails = Db.Select<AcCusSalesOrderDSimple_GST_SGP_Currency>(o => o.AcCusSalesOrderMID == docHeader.AcCusSalesOrderMID).OrderBy(p => p.ItemNo).ToList();

            return new ReCreateCustomerSalesOrderSimple_GST_SGP_Currency_Response { CustomerSalesOrder = res };
        }

        /// <summary>
        /// Check Department ID
        /// </summary>
        private void CheckDepartmentIDIsExist(CustomerSalesOrderSimple_GST_SGP_Currency salesOrderSimple, ref CustomerSalesOrderSimple_GST_SGP_Currency_Validator validator)
        {
            // Adds failure rules to the validator and does not throw; the caller's next Validate
            // reports them. The header ID is checked only when it is non-blank.
            var salesOrderMaster = salesOrderSimple.DocumentHeader;
            var salesOrderDetail = salesOrderSimple.DocumentDetails;

            //header AcAccountDepartmentID Database IsExist Validator...
            var headerAcAccountDepartmentID = salesOrderMaster.AcAccountDepartmentID;
            if (!string.IsNullOrWhiteSpace(headerAcAccountDepartmentID))
            {
                var headerAcAccountDepartmentIDDbCmd = DatabaseIsExist_AcAccountDepartmentID(headerAcAccountDepartmentID);
                if (headerAcAccountDepartmentIDDbCmd == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMessage = string.Format("AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0}", salesOrderMaster.AcAccountDepartmentID);
                        var failure = new ValidationFailure(property, errorMessage, salesOrderMaster.AcAccountDepartmentID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }

            //detail AcAccountDepartmentID Database IsExist Validator...
            foreach (var detail in salesOrderDetail)
            {
                // Every detail row is looked up, and a missing ID adds one failure with that row's
                // ItemNo.
                var detailItemNo = detail.ItemNo;
                var detailAcAccountDepartmentID = detail.AcAccountDepartmentID;

                var detailAcAccountDepartmentIDDbCmd = DatabaseIsExist_AcAccountDepartmentID(detailAcAccountDepartmentID);
                if (detailAcAccountDepartmentIDDbCmd == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMessage = string.Format("Detail's AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0} ItemNo: {1}", salesOrderMaster.AcAccountDepartmentID, detailItemNo.ToString());
                        var failure = new ValidationFailure(property, errorMessage, salesOrderMaster.AcAccountDepartmentID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }
        }

        /// <summary>
        /// Same pattern as the department check, against AcAccountJob: it adds rules and the
        /// caller's Validate throws.
        /// </summary>
        private void CheckJobIDIsExist(CustomerSalesOrderSimple_GST_SGP_Currency salesOrderSimple, ref CustomerSalesOrderSimple_GST_SGP_Currency_Validator validator)
        {
            var salesOrderMaster = salesOrderSimple.DocumentHeader;
            var salesOrderDetail = salesOrderSimple.DocumentDetails;

            //header AcAccountJobID Database IsExist Validator...
            var headerAcAccountJobID = salesOrderMaster.AcAccountJobID;
            if (!string.IsNullOrWhiteSpace(headerAcAccountJobID))
            {
                var headerAcAccountJobIDDbCmd = DatabaseIsExist_AcAccountJobID(headerAcAccountJobID);
                if (headerAcAccountJobIDDbCmd == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMessage = string.Format("AcAccountJobID not exists. AcAccountJobID ID: {0}", salesOrderMaster.AcAccountJobID);
                        var failure = new ValidationFailure(property, errorMessage, salesOrderMaster.AcAccountJobID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }

            //detail AcAccountJobID Database IsExist Validator...
            foreach (var detail in salesOrderDetail)
            {
                var detailItemNo = detail.ItemNo;
                var detailAcAccountJobID = detail.AcAccountJobID;

                var detailAcAccountJobIDDbCmd = DatabaseIsExist_AcAccountJobID(detailAcAccountJobID);
                if (detailAcAccountJobIDDbCmd == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMessage = string.Format("Detail's AcAccountJobID not exists. AcAccountJobID ID: {0} ItemNo: {1}", salesOrderMaster.AcAccountJobID, detailItemNo.ToString());
                        var failure = new ValidationFailure(property, errorMessage, salesOrderMaster.AcAccountJobID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }
        }

        /// <summary>
        /// The company is resolved again from the header location, because account numbers only
        /// count within that company's chart.
        /// </summary>
        private void CheckDetailAccountNoItemIsExist(CustomerSalesOrderSimple_GST_SGP_Currency salesOrderSimple, ref CustomerSalesOrderSimple_GST_SGP_Currency_Validator validator)
        {
            var salesOrderDetail = salesOrderSimple.DocumentDetails;

            var pAcLocationID = Db.CreateParam("AcLocationID", salesOrderSimple.DocumentHeader.AcLocationID, null, DbType.String);
            var AcCompanyID = Db.Scalar<String>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { pAcLocationID });

            foreach (var detail in salesOrderDetail)
            {
                var detailItemNo = detail.ItemNo;
                var detailAccountNoItem = detail.AccountNoItem;

                // Each row's account is looked up under the company, and a miss adds a failure
                // naming the account and ItemNo.
                var detailAccountNoItemDbCmd = DatabaseIsExist_DetailAccountNoItem(detailAccountNoItem, AcCompanyID);
                if (detailAccountNoItemDbCmd == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var property = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMessage = string.Format("Detail's AccountNoItem not exists. AccountNoItem ID: {0} ItemNo: {1}", detailAccountNoItem, detailItemNo.ToString());
                        var failure = new ValidationFailure(property, errorMessage, detailAccountNoItem, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }
        }

        /// <summary>
        /// Returns the scalar from the lookup: null when no department row matches, otherwise a
        /// non-null value.
        /// </summary>
        private object DatabaseIsExist_AcAccountDepartmentID(string deparmentID)
        {
            var dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcAccountDepartment WHERE AcAccountDepartmentID = @AcAccountDepartmentID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter dbParam = Db.CreateParam("AcAccountDepartmentID", deparmentID, typeof(String));
            dbCmd.Parameters.Add(dbParam);

            return dbCmd.ExecuteScalar();
        }

        /// <summary>
        /// Same null-means-missing contract, against AcAccountJob.
        /// </summary>
        private object DatabaseIsExist_AcAccountJobID(string deparmentID)
        {
            var dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcAccountJob WHERE AcAccountJobID = @AcAccountJobID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter dbParam = Db.CreateParam("AcAccountJobID", deparmentID, typeof(String));
            dbCmd.Parameters.Add(dbParam);

            return dbCmd.ExecuteScalar();
        }

        /// <summary>
        /// Null means the account number does not exist in this company's chart; the same number
        /// under another company does not count.
        /// </summary>
        private object DatabaseIsExist_DetailAccountNoItem(string AccountNoItem, string AcCompanyID)
        {
            var dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcAccountChart WHERE AccountNo = @AccountNo AND AcCompanyID = @AcCompanyID";
            dbCmd.CommandType = CommandType.Text;
            IDbDataParameter dbParam = Db.CreateParam("AccountNo", AccountNoItem, typeof(String));
            IDbDataParameter dbParam2 = Db.CreateParam("AcCompanyID", AcCompanyID, typeof(String));
            dbCmd.Parameters.Add(dbParam);
            dbCmd.Parameters.Add(dbParam2);

            return dbCmd.ExecuteScalar();
        }


        /// <summary>
        /// CustomerSalesOrder Get
        /// </summary>
        public object Get(CustomerSalesOrdersSimple_GST_SGP_Currency request)
        {
            // Search: each filter applies only when its request field is non-null, and all filters
            // are combined with AND.
            OrmLiteConfig.SetCommandTimeout(Db, 600);

            var res = new List<CustomerSalesOrderSimple_GST_SGP_Currency>();

            // The query is built on the Simple GST currency header view and runs once at the end,
            // paged or not.
            var ac_c = Db.From<AcCusSalesOrderMSimple_GST_SGP_Currency>();

            ac_c.WhereIf(r => r.IsCancel == request.IsCancel, request.IsCancel != null);
            ac_c.WhereIf(r => r.AcCompanyID == request.AcCompanyID, request.AcCompanyID != null);
            ac_c.WhereIf(r => r.AcCurrencyID == request.AcCurrencyID, request.AcCurrencyID != null);
            ac_c.WhereIf(r => r.AcCustomerID == request.AcCustomerID, request.AcCustomerID != null);
            ac_c.WhereIf(r => r.AcCusSalesOrderMID == request.AcCusSalesOrderMID, request.AcCusSalesOrderMID != null);
            ac_c.WhereIf(r => r.AcCountryID == request.CountryID, request.CountryID != null);
            ac_c.WhereIf(r => r.AcLocationID == request.AcLocationID, request.AcLocationID != null);
            ac_c.WhereIf(r => r.AcSalesmanID == request.AcSalesmanID, request.AcSalesmanID != null);
            ac_c.WhereIf(r => r.AcTermID == request.AcTermID, request.AcTermID != null);
            ac_c.WhereIf(r => r.RefDocumentNo == request.RefDocumentNo, request.RefDocumentNo != null);

            // A range filter needs both ends. With only From or only To the outer test passes, but
            // WhereIf adds nothing, so that range is ignored.
            if (request.DocumentDateFrom.HasValue || request.DocumentDateTo.HasValue)
                ac_c.WhereIf(r => r.DocumentDate >= request.DocumentDateFrom && r.DocumentDate <= request.DocumentDateTo, request.DocumentDateFrom.HasValue && request.DocumentDateTo.HasValue);
            if (request.FromDocumentDateFrom.HasValue || request.FromDocumentDateTo.HasValue)
                ac_c.WhereIf(r => r.DocumentDate >= request.FromDocumentDateFrom && r.DocumentDate <= request.FromDocumentDateTo, request.FromDocumentDateFrom.HasValue && request.FromDocumentDateTo.HasValue);

            // These two ranges use plain Where behind a test on both ends, with the same result:
            // one end alone adds no filter.
            if (request.TotalMatchAmountFrom.HasValue && request.TotalMatchAmountTo.HasValue)
                ac_c.Where(r => r.TotalMatchAmount >= request.TotalMatchAmountFrom && r.TotalMatchAmount <= request.TotalMatchAmountTo);
            if (request.TotalMatchQuantityFrom.HasValue && request.TotalMatchQuantityTo.HasValue)
                ac_c.Where(r => r.TotalMatchQuantity >= request.TotalMatchQuantityFrom && r.TotalMatchQuantity <= request.TotalMatchQuantityTo);

            // Amount ranges are inclusive at both ends. Example: From 100 and To 200 keep orders
            // with a final amount of exactly 100 or 200.
            if (request.DocumentFinalAmountFrom.HasValue || request.DocumentFinalAmountTo.HasValue)
                ac_c.WhereIf(r => r.DocumentFinalAmount >= request.DocumentFinalAmountFrom && r.DocumentFinalAmount <= request.DocumentFinalAmountTo, request.DocumentFinalAmountFrom.HasValue && request.DocumentFinalAmountTo.HasValue);
            if (request.DocumentLocalFinalAmountFrom.HasValue || request.DocumentLocalFinalAmountTo.HasValue)
                ac_c.WhereIf(r => r.DocumentLocalFinalAmount >= request.DocumentLocalFinalAmountFrom && r.DocumentLocalFinalAmount <= request.DocumentLocalFinalAmountTo, request.DocumentLocalFinalAmountFrom.HasValue && request.DocumentLocalFinalAmountTo.HasValue);
            if (request.DocumentNetAmountFrom.HasValue || request.DocumentNetAmountTo.HasValue)
                ac_c.WhereIf(r => r.DocumentNetAmount >= request.DocumentNetAmountFrom && r.DocumentNetAmount <= request.DocumentNetAmountTo, request.DocumentNetAmountFrom.HasValue && request.DocumentNetAmountTo.HasValue);
            if (request.DocumentItemGrossTotalFrom.HasValue || request.DocumentItemGrossTotalTo.HasValue)
                ac_c.WhereIf(r => r.DocumentItemGrossTotal >= request.DocumentItemGrossTotalFrom && r.DocumentItemGrossTotal <= request.DocumentItemGrossTotalTo, request.DocumentItemGrossTotalFrom.HasValue && request.DocumentItemGrossTotalTo.HasValue);
            if (request.DocumentItemDiscountTotalFrom.HasValue || request.DocumentItemDiscountTotalTo.HasValue)
                ac_c.WhereIf(r => r.DocumentItemDiscountTotal >= request.DocumentItemDiscountTotalFrom && r.DocumentItemDiscountTotal <= request.DocumentItemDiscountTotalTo, request.DocumentItemDiscountTotalFrom.HasValue && request.DocumentItemDiscountTotalTo.HasValue);
            if (request.DocumentItemTotalPriceFrom.HasValue || request.DocumentItemTotalPriceTo.HasValue)
                ac_c.WhereIf(r => r.DocumentItemTotalPrice >= request.DocumentItemTotalPriceFrom && r.DocumentItemTotalPrice <= request.DocumentItemTotalPriceTo, request.DocumentItemTotalPriceFrom.HasValue && request.DocumentItemTotalPriceTo.HasValue);
            if (request.DocumentLocalNetAmountFrom.HasValue || request.DocumentLocalNetAmountTo.HasValue)
                ac_c.WhereIf(r => r.DocumentLocalNetAmount >= request.DocumentLocalNetAmountFrom && r.DocumentLocalNetAmount <= request.DocumentLocalNetAmountTo, request.DocumentLocalNetAmountFrom.HasValue && request.DocumentLocalNetAmountTo.HasValue);
            if (request.DocumentLocalItemGrossTotalFrom.HasValue || request.DocumentLocalItemGrossTotalTo.HasValue)
                ac_c.WhereIf(r => r.DocumentLocalItemGrossTotal >= request.DocumentLocalItemGrossTotalFrom && r.DocumentLocalItemGrossTotal <= request.DocumentLocalItemGrossTotalTo, request.DocumentLocalItemGrossTotalFrom.HasValue && request.DocumentLocalItemGrossTotalTo.HasValue);
            if (request.DocumentLocalItemDiscountTotalFrom.HasValue || request.DocumentLocalItemDiscountTotalTo.HasValue)
                ac_c.WhereIf(r => r.DocumentLocalItemDiscountTotal >= request.DocumentLocalItemDiscountTotalFrom && r.DocumentLocalItemDiscountTotal <= request.DocumentLocalItemDiscountTotalTo, request.DocumentLocalItemDiscountTotalFrom.HasValue && request.DocumentLocalItemDiscountTotalTo.HasValue);
            if (request.DocumentLocalItemTotalPriceFrom.HasValue || request.DocumentLocalItemTotalPriceTo.HasValue)
                ac_c.WhereIf(r => r.DocumentLocalItemTotalPrice >= request.DocumentLocalItemTotalPriceFrom && r.DocumentLocalItemTotalPrice <= request.DocumentLocalItemTotalPriceTo, request.DocumentLocalItemTotalPriceFrom.HasValue && request.DocumentLocalItemTotalPriceTo.HasValue);

            //******************************GST SG system*****************************************************

            if (request.DocumentItemGSTAmountFrom.HasValue || request.DocumentItemGSTAmountTo.HasValue)
                ac_c.WhereIf(r => r.DocumentItemGSTAmount >= request.DocumentItemGSTAmountFrom && r.DocumentItemGSTAmount <= request.DocumentItemGSTAmountTo, request.DocumentItemGSTAmountFrom.HasValue && request.DocumentItemGSTAmountTo.HasValue);
            if (request.ItemGrossTotalWithoutGSTFrom.HasValue || request.ItemGrossTotalWithoutGSTTo.HasValue)
                ac_c.WhereIf(r => r.DocumentItemGrossTotalWithoutGST >= request.DocumentItemGrossTotalWithoutGSTFrom && r.DocumentItemGrossTotalWithoutGST <= request.DocumentItemGrossTotalWithoutGSTTo, request.DocumentItemGrossTotalWithoutGSTFrom.HasValue && request.DocumentItemGrossTotalWithoutGSTTo.HasValue);
            if (request.DocumentItemDiscountAmountWithoutGSTFrom.HasValue || request.DocumentItemDiscountAmountWithoutGSTTo.HasValue)
                ac_c.WhereIf(r => r.DocumentItemDiscountAmountWithoutGST >= request.DocumentItemDiscountAmountWithoutGSTFrom && r.DocumentItemDiscountAmountWithoutGST <= request.DocumentItemDiscountAmountWithoutGSTTo, request.DocumentItemDiscountAmountWithoutGSTFrom.HasValue && request.DocumentItemDiscountAmountWithoutGSTTo.HasValue);
            if (request.DocumentItemTotalPriceWithoutGSTFrom.HasValue || request.DocumentItemTotalPriceWithoutGSTTo.HasValue)
                ac_c.WhereIf(r => r.DocumentItemTotalPriceWithoutGST >= request.DocumentItemTotalPriceWithoutGSTFrom && r.DocumentItemTotalPriceWithoutGST <= request.DocumentItemTotalPriceWithoutGSTTo, request.DocumentItemTotalPriceWithoutGSTFrom.HasValue && request.DocumentItemTotalPriceWithoutGSTTo.HasValue);

            if (request.ItemLocalGSTAmountFrom.HasValue || request.ItemLocalGSTAmountTo.HasValue)
                ac_c.WhereIf(r => r.DocumentItemGSTAmount >= request.ItemLocalGSTAmountFrom && r.DocumentItemLocalGSTAmount <= request.ItemLocalGSTAmountTo, request.ItemLocalGSTAmountFrom.HasValue && request.ItemLocalGSTAmountTo.HasValue);
            if (request.DocumentLocalItemGrossTotalWithoutGSTFrom.HasValue || request.DocumentLocalItemGrossTotalWithoutGSTTo.HasValue)
                ac_c.WhereIf(r => r.DocumentLocalItemGrossTotalWithoutGST >= request.DocumentLocalItemGrossTotalWithoutGSTFrom && r.DocumentLocalItemGrossTotalWithoutGST <= request.DocumentLocalItemGrossTotalWithoutGSTTo, request.DocumentLocalItemGrossTotalWithoutGSTFrom.HasValue && request.DocumentLocalItemGrossTotalWithoutGSTTo.HasValue);
            if (request.DocumentLocalItemDiscountTotalWithoutGSTFrom.HasValue || request.DocumentLocalItemDiscountTotalWithoutGSTTo.HasValue)
                ac_c.WhereIf(r => r.DocumentLocalItemDiscountTotalWithoutGST >= request.DocumentLocalItemDiscountTotalWithoutGSTFrom && r.DocumentLocalItemDiscountTotalWithoutGST <= request.DocumentLocalItemDiscountTotalWithoutGSTTo, request.DocumentLocalItemDiscountTotalWithoutGSTFrom.HasValue && request.DocumentLocalItemDiscountTotalWithoutGSTTo.HasValue);
            if (request.DocumentLocalItemTotalPriceWithoutGSTFrom.HasValue || request.DocumentLocalItemTotalPriceWithoutGSTTo.HasValue)
                ac_c.WhereIf(r => r.DocumentLocalItemTotalPriceWithoutGST >= request.DocumentLocalItemTotalPriceWithoutGSTFrom && r.DocumentLocalItemTotalPriceWithoutGST <= request.DocumentLocalItemTotalPriceWithoutGSTTo, request.DocumentLocalItemTotalPriceWithoutGSTFrom.HasValue && request.DocumentLocalItemTotalPriceWithoutGSTTo.HasValue);

            //******************************GST SG system*****************************************************

            ac_c.WhereIf(r => r.AccountNoDiscount == request.AccountNoDiscount, request.AccountNoDiscount != null);
            ac_c.WhereIf(r => r.AccountNoGST == request.AccountNoGST, request.AccountNoGST != null);
            ac_c.WhereIf(r => r.AccountNoTax == request.AccountNoTax, request.AccountNoTax != null);
            ac_c.WhereIf(r => r.AccountNoTrade == request.AccountNoTrade, request.AccountNoTrade != null);
            ac_c.WhereIf(r => r.AcAccountDepartmentID == request.AcAccountDepartmentID, request.AcAccountDepartmentID != null);
            ac_c.WhereIf(r => r.AcAccountJobID == request.AcAccountJobID, request.AcAccountJobID != null);
            ac_c.WhereIf(r => r.ClosedByUser == request.ClosedByUser, request.ClosedByUser != null);

            if (request.ClosedDateFrom.HasValue || request.ClosedDateTo.HasValue)
                ac_c.WhereIf(r => r.ClosedDate >= request.ClosedDateFrom && r.ClosedDate <= request.ClosedDateTo, request.ClosedDateFrom.HasValue && request.ClosedDateTo.HasValue);

            if (request.ClosedIsActive != null)
            {
                // Asking for "N" also returns rows whose ClosedIsActive is null, so unclosed
                // orders with no flag stored are included.
                if (request.ClosedIsActive == "N")
                {
                    ac_c.Where(r => r.ClosedIsActive == null || r.ClosedIsActive == "N");
                }
                else
                {
                    // Any other value is matched exactly, and null rows are not returned.
                    ac_c.WhereIf(r => r.ClosedIsActive == request.ClosedIsActive, request.ClosedIsActive != null);
                }
            }


            ac_c.WhereIf(r => r.CreateBy == request.CreateBy, request.CreateBy != null);

            if (request.CreateDateFrom.HasValue || request.CreateDateTo.HasValue)
                ac_c.WhereIf(r => r.CreateDate >= request.CreateDateFrom && r.CreateDate <= request.CreateDateTo, request.CreateDateFrom.HasValue && request.CreateDateTo.HasValue);

            // Exact match on the stored rate; no tolerance is applied.
            ac_c.WhereIf(r => r.CurrencyRate == request.CurrencyRate, request.CurrencyRate != null);

            ac_c.WhereIf(r => r.DeliveryDate == request.DeliveryDate, request.DeliveryDate != null);

            ac_c.WhereIf(r => r.DocumentCentBalance == request.DocumentCentBalance, request.DocumentCentBalance != null);

            ac_c.WhereIf(r => r.DocumentDiscountAmount == request.DocumentDiscountAmount, request.DocumentDiscountAmount != null);
            ac_c.WhereIf(r => r.DocumentDiscountType == request.DocumentDiscountType, request.DocumentDiscountType != null);

            ac_c.WhereIf(r => r.DocumentItemDiscountAmountWithGST == request.DocumentItemDiscountAmountWithGST, request.DocumentItemDiscountAmountWithGST != null);
            ac_c.WhereIf(r => r.DocumentItemDiscountAmountWithoutGST == request.DocumentItemDiscountAmountWithoutGST, request.DocumentItemDiscountAmountWithoutGST != null);
            ac_c.WhereIf(r => r.DocumentItemGrossTotalWithGST == request.DocumentItemGrossTotalWithGST, request.DocumentItemGrossTotalWithGST != null);
            ac_c.WhereIf(r => r.DocumentItemGrossTotalWithoutGST == request.DocumentItemGrossTotalWithoutGST, request.DocumentItemGrossTotalWithoutGST != null);
            ac_c.WhereIf(r => r.DocumentItemGSTAmount == request.DocumentItemGSTAmount, request.DocumentItemGSTAmount != null);
            ac_c.WhereIf(r => r.DocumentItemLocalGSTAmount == request.DocumentItemLocalGSTAmount, request.DocumentItemLocalGSTAmount != null);
            ac_c.WhereIf(r => r.DocumentItemTotalPriceWithGST == request.DocumentItemTotalPriceWithGST, request.DocumentItemTotalPriceWithGST != null);
            ac_c.WhereIf(r => r.DocumentItemTotalPriceWithoutGST == request.DocumentItemTotalPriceWithoutGST, request.DocumentItemTotalPriceWithoutGST != null);
            ac_c.WhereIf(r => r.DocumentLocalItemDiscountTotalWithGST == request.DocumentLocalItemDiscountTotalWithGST, request.DocumentLocalItemDiscountTotalWithGST != null);
            ac_c.WhereIf(r => r.DocumentLocalItemDiscountTotalWithoutGST == request.DocumentLocalItemDiscountTotalWithoutGST, request.DocumentLocalItemDiscountTotalWithoutGST != null);
            ac_c.WhereIf(r => r.DocumentLocalItemGrossTotalWithGST == request.DocumentLocalItemGrossTotalWithGST, request.DocumentLocalItemGrossTotalWithGST != null);
            ac_c.WhereIf(r => r.DocumentLocalItemGrossTotalWithoutGST == request.DocumentLocalItemGrossTotalWithoutGST, request.DocumentLocalItemGrossTotalWithoutGST != null);

            ac_c.WhereIf(r => r.DocumentLocalCentBalance == request.DocumentLocalCentBalance, request.DocumentLocalCentBalance != null);
            ac_c.WhereIf(r => r.DocumentLocalDiscountAmount == request.DocumentLocalDiscountAmount, request.DocumentLocalDiscountAmount != null);
            ac_c.WhereIf(r => r.DocumentNote == request.DocumentNote, request.DocumentNote != null);


            ac_c.WhereIf(r => r.DocumentYourReference == request.DocumentYourReference, request.DocumentYourReference != null);
            ac_c.WhereIf(r => r.EditBy == request.EditBy, request.EditBy != null);
            if (request.EditDateFrom.HasValue || request.EditDateTo.HasValue)
                ac_c.WhereIf(r => r.EditDate >= request.EditDateFrom && r.EditDate <= request.EditDateTo, request.EditDateFrom.HasValue && request.EditDateTo.HasValue);

            ac_c.WhereIf(r => r.ExportDeclarationNumber == request.ExportDeclarationNumber, request.ExportDeclarationNumber != null);

            ac_c.WhereIf(r => r.ExtraRemark1 == request.ExtraRemark1, request.ExtraRemark1 != null);
            ac_c.WhereIf(r => r.ExtraRemark2 == request.ExtraRemark2, request.ExtraRemark2 != null);
            ac_c.WhereIf(r => r.ExtraRemark3 == request.ExtraRemark3, request.ExtraRemark3 != null);
            ac_c.WhereIf(r => r.ExtraRemark4 == request.ExtraRemark4, request.ExtraRemark4 != null);

            ac_c.WhereIf(r => r.IsEnableGST == request.IsEnableGST, request.IsEnableGST != null);
            ac_c.WhereIf(r => r.IsEnableSLT == request.IsEnableSLT, request.IsEnableSLT != null);
            ac_c.WhereIf(r => r.IsEnableSVT == request.IsEnableSVT, request.IsEnableSVT != null);
            ac_c.WhereIf(r => r.IsRoundCent == request.IsRoundCent, request.IsRoundCent != null);
            ac_c.WhereIf(r => r.IsDepositTransaction == request.IsDepositTransaction, request.IsDepositTransaction != null);

            if (request.LSTExemptionDateFrom.HasValue || request.LSTExemptionDateTo.HasValue)
                ac_c.WhereIf(r => r.LSTExemptionDate >= request.LSTExemptionDateFrom && r.LSTExemptionDate <= request.LSTExemptionDateTo, request.LSTExemptionDateFrom.HasValue && request.LSTExemptionDateTo.HasValue);

            ac_c.WhereIf(r => r.ReCalculate == request.ReCalculate, request.ReCalculate != null);
            ac_c.WhereIf(r => r.ReCalculateIncludeDate == request.ReCalculateIncludeDate, request.ReCalculateIncludeDate != null);

            ac_c.WhereIf(r => r.RefDocumentNo == request.RefDocumentNo, request.RefDocumentNo != null);

            ac_c.WhereIf(r => r.ShipToAddress1 == request.ShipToAddress1, request.ShipToAddress1 != null);
            ac_c.WhereIf(r => r.ShipToAddress2 == request.ShipToAddress2, request.ShipToAddress2 != null);
            ac_c.WhereIf(r => r.ShipToAddress3 == request.ShipToAddress3, request.ShipToAddress3 != null);
            ac_c.WhereIf(r => r.ShipToAddress4 == request.ShipToAddress4, request.ShipToAddress4 != null);
            ac_c.WhereIf(r => r.ShipToAttention == request.ShipToAttention, request.ShipToAttention != null);
            ac_c.WhereIf(r => r.ShipToContact1 == request.ShipToContact1, request.ShipToContact1 != null);
            ac_c.WhereIf(r => r.ShipToContact2 == request.ShipToContact2, request.ShipToContact2 != null);

            ac_c.WhereIf(r => r.ShipToFax == request.ShipToFax, request.ShipToFax != null);
            ac_c.WhereIf(r => r.ShipToPhone1 == request.ShipToPhone1, request.ShipToPhone1 != null);
            ac_c.WhereIf(r => r.ShipToPhone2 == request.ShipToPhone2, request.ShipToPhone2 != null);
            ac_c.WhereIf(r => r.ShipToRemark == request.ShipToRemark, request.ShipToRemark != null);
            ac_c.WhereIf(r => r.ShipToShipVia == request.ShipToShipVia, request.ShipToShipVia != null);

            ac_c.WhereIf(r => r.ShowCusItemCode == request.ShowCusItemCode, request.ShowCusItemCode != null);
            ac_c.WhereIf(r => r.ShowCusItemDescription == request.ShowCusItemDescription, request.ShowCusItemDescription != null);

            ac_c.WhereIf(r => r.StatusFlag == request.StatusFlag, request.StatusFlag != null);

            ac_c.WhereIf(r => r.SSTExemptionCertNumber == request.SSTExemptionCertNumber, request.SSTExemptionCertNumber != null);

            ac_c.WhereIf(r => r.Stamp == request.Stamp, request.Stamp != null);

            // With a page number only one page of headers is read, and each header's details are
            // fetched in a separate query ordered by ItemNo.
            if (request.Page.HasValue)
            {
                // Example: Page 2 gives offset 20 and a limit of 20.
                var pageResults = Db.Select(ac_c.Limit(PageCount * (request.Page.GetValueOrDefault(1) - 1), PageCount));
                pageResults.ForEach(x =>
                {
                    res.Add(new CustomerSalesOrderSimple_GST_SGP_Currency
                    {
                        DocumentHeader = x,
                        DocumentDetails = Db.Select<AcCusSalesOrderDSimple_GST_SGP_Currency>(o => o.AcCusSalesOrderMID == x.AcCusSalesOrderMID).OrderBy(p => p.ItemNo).ToList()
                    });
                });
            }
            else
            {
                // Without a page number every matching header is returned, and the details for all
                // of them come from one query filtered on the header IDs.
                List<AcCusSalesOrderMSimple_GST_SGP_Currency> orders = Db.Select<AcCusSalesOrderMSimple_GST_SGP_Currency>(ac_c);

                var orderDetails = Db.Select(Db.From<AcCusSalesOrderDSimple_GST_SGP_Currency>()
                      .Where(d => orders.Select(o => o.AcCusSalesOrderMID).Contains(d.AcCusSalesOrderMID)));

                // Grouped by header ID. A header with no detail rows gets an empty list from the
                // lookup, not null.
                var orderDetailsLookup = orderDetails.ToLookup(o => o.AcCusSalesOrderMID);

                res = orders.ConvertAll(o =>
                {
                    return new CustomerSalesOrderSimple_GST_SGP_Currency
                    {
                        DocumentHeader = o,
                        DocumentDetails = orderDetailsLookup[o.AcCusSalesOrderMID].ToList(),
                    };
                });
            }
            return new CustomerSalesOrdersSimple_GST_SGP_Currency_Response { CustomerSalesOrders = res };

        }

    }
}
