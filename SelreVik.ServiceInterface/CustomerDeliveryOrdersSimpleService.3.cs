/*
 * Creates a customer delivery order from a simplified request made of a header and item lines. It
 * first validates the request, then checks the database for a duplicate document number, the
 * location, the customer and each line's stock. It fills the header and lines with defaults taken
 * from the location's company settings, the customer record and fixed values. It saves the header
 * and all lines in one transaction, calls a stored procedure to post the committed document, and
 * returns the saved rows read back from the database. Every failure reaches the caller as a
 * validation exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack;
using ServiceStack.DataAnnotations;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.OrmLite;

using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    //CustomerDeliveryOrdersSimple
    public class CustomerDeliveryOrdersSimpleService : ServiceStack.Service
    {
        private const Int32 PageCount = 20;

        //Automapping
        public object Post(CreateCustomerDeliveryOrderSimple request)
        {
            //Get header model
            AcCusDeliveryOrderMSimple docHeader = request.CustomerDeliveryOrder.DocumentHeader.ConvertTo<AcCusDeliveryOrderMSimple>();
            //Get the detail model
            List<AcCusDeliveryOrderDSimple> docDetails = request.CustomerDeliveryOrder.DocumentDetails.ConvertTo<List<AcCusDeliveryOrderDSimple>>();

            //Autofill any missing info
            AcCusDeliveryOrderM acCusDeliveryOrderM = new AcCusDeliveryOrderM();
            // Collects the fully built detail rows during the line loop, so that nothing is
            // written until every line has passed its stock check.
            List<AcCusDeliveryOrderD> acCusDeliveryOrderD = new List<AcCusDeliveryOrderD>();

            //Validation = Check if record already exists
            CustomerDeliveryOrderSimple_Add_Validator UserViaCustomerDeliveryOrderSimple_Add_Validator = new CustomerDeliveryOrderSimple_Add_Validator();
            ServiceStack.FluentValidation.Results.ValidationResult vaildationResult = new ServiceStack.FluentValidation.Results.ValidationResult();
            // The first pass runs the request-level add validator before any database query.
            // ToException turns the failures into an exception, so an invalid request stops here
            // without touching the database.
            vaildationResult = UserViaCustomerDeliveryOrderSimple_Add_Validator.Validate(request.CustomerDeliveryOrder);
            if (!vaildationResult.IsValid) { throw vaildationResult.ToException(); }

            // One validator instance is shared by every later check. A check that finds a problem
            // adds a custom rule that always reports a failure, and the rules build up on this
            // instance, so each later Validate call runs all of them again.
            CustomerDeliveryOrderSimpleValidator customerDeliveryOrderSimpleValidator = new CustomerDeliveryOrderSimpleValidator();

            using (IDbCommand cmd = Db.CreateCommand())
            {
                // Existence probe: ExecuteScalar returns null when no row matches, and 1 when one
                // does. For the document number, a non-null result means the number is already
                // taken.
                cmd.CommandText = "SELECT 1 As Record FROM AcCusDeliveryOrderM WHERE AcCusDeliveryOrderMID = @AcCusDeliveryOrderMID";
                cmd.CommandType = CommandType.Text;
                IDbDataParameter param = Db.CreateParam("AcCusDeliveryOrderMID", docHeader.AcCusDeliveryOrderMID);
                cmd.Parameters.Add(param);

                if (cmd.ExecuteScalar() != null)
                {
                    // The rule closes over docHeader and reports the document number as the
                    // attempted value, with the error code RecordExists under the IsExists
                    // property name.
                    customerDeliveryOrderSimpleValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string propertyStatusResult = string.Format("Record already exists. DeliveryOrder Number: {0}", docHeader.AcCusDeliveryOrderMID);
                        ValidationFailure failure = new ValidationFailure(propertyName, propertyStatusResult, docHeader.AcCusDeliveryOrderMID, "RecordExists");
                        context.AddFailure(failure);
                    });
                }
            }

            using (IDbCommand cmd = Db.CreateCommand())
            {
                // The location must already exist, because the company and its default accounts
                // are resolved from it further down.
                cmd.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
                cmd.CommandType = CommandType.Text;
                IDbDataParameter param = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
                cmd.Parameters.Add(param);

                // Here a null result is the failing case, the opposite of the duplicate check
                // above.
                if (cmd.ExecuteScalar() == null)
                {
                    customerDeliveryOrderSimpleValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string propertyStatusResult = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                        ValidationFailure failure = new ValidationFailure(propertyName, propertyStatusResult, docHeader.AcCusDeliveryOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }
            using (IDbCommand cmd = Db.CreateCommand())
            {
                // The customer must exist, because its terms, salesman and currency fill the
                // header below.
                cmd.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
                cmd.CommandType = CommandType.Text;
                IDbDataParameter param = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID);
                cmd.Parameters.Add(param);

                if (cmd.ExecuteScalar() == null)
                {
                    customerDeliveryOrderSimpleValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string propertyStatusResult = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                        ValidationFailure failure = new ValidationFailure(propertyName, propertyStatusResult, docHeader.AcCusDeliveryOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }
            // The duplicate, location and customer checks are reported together. For example, an
            // unknown location together with an unknown customer gives one exception that carries
            // two failures.
            vaildationResult = customerDeliveryOrderSimpleValidator.Validate(request.CustomerDeliveryOrder);
            if (!vaildationResult.IsValid) { throw vaildationResult.ToException(); }


            //Find Defaults for the header
            var param1 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: System.Data.DbType.String);
            // The company is taken from the location, not from the request. The location was just
            // confirmed to exist, so a row is found here.
            string AcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { param1 });
            // The same fixed label fills the create and edit audit fields of the header and of
            // every line.
            string CreateBy = "WEB API";

            var param2 = Db.CreateParam("AcCompanyID", AcCompanyID, dbType: System.Data.DbType.String);
            // The header and every line read acCompany[0], so they rely on this query returning a
            // settings row for the location's company.
            var acCompany = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { param2 });

            var param3 = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, dbType: System.Data.DbType.String);
            // The customer was confirmed to exist above, so acCustomer[0] refers to its row.
            var acCustomer = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new[] { param3 });

            // The header fields mix three sources: company settings for the GL accounts,
            // department and job; customer settings for terms, salesman and currency; and the
            // request for the document number, dates, amounts, remarks and ship-to details. The
            // remaining fields get fixed values.
            acCusDeliveryOrderM.AcAccountDepartmentID = acCompany[0].AcAccountDepartmentID;
            acCusDeliveryOrderM.AcAccountJobID = acCompany[0].AcAccountJobID;
            acCusDeliveryOrderM.AcCompanyID = AcCompanyID;
            acCusDeliveryOrderM.AccountNoDiscount = acCompany[0].AccountNoSalesDiscount;
            acCusDeliveryOrderM.AccountNoTax = acCompany[0].AccountNoSalesTax;
            acCusDeliveryOrderM.AccountNoTrade = acCompany[0].AccountNoTradeDebtorControl;
            acCusDeliveryOrderM.AcCountryID = "";
            acCusDeliveryOrderM.AcCurrencyID = acCustomer[0].AcCurrencyID;
            acCusDeliveryOrderM.AcCusDeliveryOrderMID = docHeader.AcCusDeliveryOrderMID;
            acCusDeliveryOrderM.AcCustomerID = docHeader.AcCustomerID;
            acCusDeliveryOrderM.AcLocationID = docHeader.AcLocationID;
            acCusDeliveryOrderM.AcSalesmanID = acCustomer[0].AcSalesmanID;
            acCusDeliveryOrderM.AcTermID = acCustomer[0].AcTermID;
            acCusDeliveryOrderM.CreateBy = CreateBy;
            acCusDeliveryOrderM.CreateDate = DateTime.Now;
            // The rate is fixed at 1, so every local amount below is a straight copy of the
            // matching document amount.
            acCusDeliveryOrderM.CurrencyRate = 1;
            acCusDeliveryOrderM.DocumentCentBalance = docHeader.DocumentCentBalance;
            acCusDeliveryOrderM.DocumentDate = docHeader.DocumentDate;
            acCusDeliveryOrderM.DeliveryDate = docHeader.DeliveryDate;
            acCusDeliveryOrderM.DocumentDiscountAmount = 0;
            acCusDeliveryOrderM.DocumentDiscountType = "";
            acCusDeliveryOrderM.DocumentFinalAmount = docHeader.DocumentFinalAmount;
            // Item totals are the sums over the request lines, not values supplied by the caller.
            // For example, lines with discounts 5 and 3 give 8. The with-GST and without-GST
            // copies are equal, which matches the zero GST amounts and the GST flag set to N
            // below.
            acCusDeliveryOrderM.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            acCusDeliveryOrderM.DocumentItemDiscountAmountWithGST = acCusDeliveryOrderM.DocumentItemDiscountTotal;
            acCusDeliveryOrderM.DocumentItemDiscountAmountWithoutGST = acCusDeliveryOrderM.DocumentItemDiscountTotal;
            acCusDeliveryOrderM.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            acCusDeliveryOrderM.DocumentItemGrossTotalWithGST = acCusDeliveryOrderM.DocumentItemGrossTotal;
            acCusDeliveryOrderM.DocumentItemGrossTotalWithoutGST = acCusDeliveryOrderM.DocumentItemGrossTotal;
            acCusDeliveryOrderM.DocumentItemGSTAmount = 0;
            acCusDeliveryOrderM.DocumentItemLocalGSTAmount = 0;
            acCusDeliveryOrderM.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            acCusDeliveryOrderM.DocumentItemTotalPriceWithGST = acCusDeliveryOrderM.DocumentItemTotalPrice;
            acCusDeliveryOrderM.DocumentItemTotalPriceWithoutGST = acCusDeliveryOrderM.DocumentItemTotalPrice;
            acCusDeliveryOrderM.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            acCusDeliveryOrderM.DocumentLocalDiscountAmount = 0;
            acCusDeliveryOrderM.DocumentLocalFinalAmount = docHeader.DocumentFinalAmount;
            acCusDeliveryOrderM.DocumentLocalItemDiscountTotalWithGST = acCusDeliveryOrderM.DocumentItemDiscountTotal;
            acCusDeliveryOrderM.DocumentLocalItemDiscountTotalWithoutGST = acCusDeliveryOrderM.DocumentItemDiscountTotal;
            acCusDeliveryOrderM.DocumentLocalItemGrossTotal = acCusDeliveryOrderM.DocumentItemGrossTotal;
            acCusDeliveryOrderM.DocumentLocalItemGrossTotalWithGST = acCusDeliveryOrderM.DocumentItemGrossTotal;
            acCusDeliveryOrderM.DocumentLocalItemGrossTotalWithoutGST = acCusDeliveryOrderM.DocumentItemGrossTotal;
            acCusDeliveryOrderM.DocumentLocalItemTotalPrice = acCusDeliveryOrderM.DocumentItemTotalPrice;
            acCusDeliveryOrderM.DocumentLocalNetAmount = docHeader.DocumentNetAmount;
            acCusDeliveryOrderM.DocumentNetAmount = docHeader.DocumentNetAmount;
            acCusDeliveryOrderM.DocumentNote = "";
            acCusDeliveryOrderM.DocumentRemark = docHeader.DocumentRemark;
            acCusDeliveryOrderM.DocumentYourReference = docHeader.DocumentYourReference;
            acCusDeliveryOrderM.EditBy = CreateBy;
            acCusDeliveryOrderM.EditDate = DateTime.Now;
            acCusDeliveryOrderM.ExportDeclarationNumber = "";
            acCusDeliveryOrderM.ExtraRemark1 = docHeader.ExtraRemark1;
            acCusDeliveryOrderM.ExtraRemark2 = docHeader.ExtraRemark2;
            acCusDeliveryOrderM.ExtraRemark3 = docHeader.ExtraRemark3;
            acCusDeliveryOrderM.ExtraRemark4 = docHeader.ExtraRemark4;
            // Flags are stored as the strings Y or N.
            acCusDeliveryOrderM.IsCancel = "N";
            acCusDeliveryOrderM.IsEnableGST = "N";
            acCusDeliveryOrderM.IsEnableSLT = "N";
            acCusDeliveryOrderM.IsEnableSVT = "N";
            acCusDeliveryOrderM.IsRoundCent = "Y";
            acCusDeliveryOrderM.RefDocumentNo = docHeader.RefDocumentNo;
            acCusDeliveryOrderM.ShipToAddress1 = docHeader.ShipToAddress1;
            acCusDeliveryOrderM.ShipToAddress2 = docHeader.ShipToAddress2;
            acCusDeliveryOrderM.ShipToAddress3 = docHeader.ShipToAddress3;
            acCusDeliveryOrderM.ShipToAddress4 = docHeader.ShipToAddress4;
            acCusDeliveryOrderM.ShipToAttention = docHeader.ShipToAttention;
            acCusDeliveryOrderM.ShipToContact1 = docHeader.ShipToContact1;
            acCusDeliveryOrderM.ShipToContact2 = docHeader.ShipToContact2;
            acCusDeliveryOrderM.ShipToFax = docHeader.ShipToFax;
            acCusDeliveryOrderM.ShipToPhone1 = docHeader.ShipToPhone1;
            acCusDeliveryOrderM.ShipToPhone2 = docHeader.ShipToPhone2;
            acCusDeliveryOrderM.ShipToRemark = docHeader.ShipToRemark;
            acCusDeliveryOrderM.ShipToShipVia = docHeader.ShipToShipVia;
            acCusDeliveryOrderM.SSTExemptionCertNumber = "";
            acCusDeliveryOrderM.Stamp = 0;
            acCusDeliveryOrderM.IsConsignmentINStockOnly = "N";
            acCusDeliveryOrderM.SubCompanyActionBy = "";
            acCusDeliveryOrderM.SubCompanyIsImport = "N";
            // Convert.ToDateTime of a DateTime returns it unchanged, so this is today's date at
            // midnight.
            acCusDeliveryOrderM.SubCompanyActionDate = Convert.ToDateTime(DateTime.Today);


            //Detail
            foreach (var detRow in docDetails)
            {
                // Holds the stock row for this line. Each branch below leaves it with one row or
                // none, and only the no-row case is rejected.
                List<Acvw_AcStockCompany> acStock = new List<Acvw_AcStockCompany>();
                // When both stock and UOM are empty strings, the line has no stock item. A
                // default-constructed row is used instead, so the acStock[0] reads below still
                // work, and the account choice falls back to the company accounts when its account
                // fields are empty. Null IDs do not match the empty string and take the query
                // branch.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany acStockR = new Acvw_AcStockCompany(); //blank stock
                    acStock.Add(acStockR);
                }
                else
                {
                    var param4 = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: System.Data.DbType.String);
                    var param5 = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: System.Data.DbType.String);

                    // Reuses the company parameter from the header lookup, so the stock must
                    // belong to the location's company under the given UOM.
                    acStock = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { param2, param4, param5 });
                }
                // An unmatched stock and UOM pair adds a failure naming both IDs.
                if (acStock.Count == 0)
                {
                    customerDeliveryOrderSimpleValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string propertyStatusResult = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        ValidationFailure failure = new ValidationFailure(propertyName, propertyStatusResult, docHeader.AcCusDeliveryOrderMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                // Validates once per line. An unknown stock stops processing at that line, and
                // nothing has been saved yet at this point.
                vaildationResult = customerDeliveryOrderSimpleValidator.Validate(request.CustomerDeliveryOrder);
                if (!vaildationResult.IsValid) { throw vaildationResult.ToException(); }

                //Add Detail into List
                AcCusDeliveryOrderD itemLineD = new AcCusDeliveryOrderD();
                // Each detail row gets a new GUID as its own key, and links to the header through
                // the document number.
                itemLineD.AcCusDeliveryOrderDID = Guid.NewGuid().ToString();
                itemLineD.AcCusDeliveryOrderMID = docHeader.AcCusDeliveryOrderMID;
                itemLineD.ItemNo = detRow.ItemNo;
                // The display order follows the caller's item numbers.
                itemLineD.ItemDisplaySeq = detRow.ItemNo;
                itemLineD.AcCompanyID = AcCompanyID;
                itemLineD.AcStockID = detRow.AcStockID;
                itemLineD.AcStockUOMID = detRow.AcStockUOMID;
                itemLineD.ItemUnitPrice = detRow.ItemUnitPrice;
                itemLineD.ItemQuantity = detRow.ItemQuantity;
                itemLineD.ItemGrossTotal = detRow.ItemGrossTotal;
                itemLineD.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                itemLineD.ItemDiscountAmount = detRow.ItemDiscountAmount;
                itemLineD.ItemTotalPrice = detRow.ItemTotalPrice;
                // As on the header, the rate of 1 makes each local value a copy of the document
                // value.
                itemLineD.ItemCurrencyRate = 1;
                itemLineD.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                itemLineD.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                itemLineD.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                itemLineD.ItemRemark1 = detRow.ItemRemark1;
                itemLineD.ItemRemark2 = "";
                itemLineD.MatchIsActive = "N";
                itemLineD.MatchType = "";
                itemLineD.MatchDocumentNo = "";
                itemLineD.MatchItemNo = 0;
                itemLineD.CreateBy = CreateBy;
                itemLineD.CreateDate = DateTime.Now;
                itemLineD.EditBy = CreateBy;
                itemLineD.EditDate = DateTime.Now;
                itemLineD.Stamp = 0;
                itemLineD.AcTaxID = "";
                // The GST percent and amounts are zero, so the unit price, gross, discount and
                // total copies with and without GST all equal the request values.
                itemLineD.ItemIsGSTInclusive = "Y";
                itemLineD.ItemIsCapitalGoods = "N";
                itemLineD.ItemGSTPercent = 0;
                itemLineD.ItemUnitPriceInput = detRow.ItemUnitPrice;
                itemLineD.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                itemLineD.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                itemLineD.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                itemLineD.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                itemLineD.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                itemLineD.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                itemLineD.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                itemLineD.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                itemLineD.ItemGSTAmount = 0;
                itemLineD.ItemLocalGSTAmount = 0;
                itemLineD.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                itemLineD.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                itemLineD.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                itemLineD.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                itemLineD.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                itemLineD.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                //Fetch GL codes
                if (detRow.ItemQuantity < 0)
                {
                    // A negative quantity is treated as a return and booked to a sales return
                    // account. The stock's own account is preferred, and the company account is
                    // used when the stock's is null or empty. For example, quantity -2 on a stock
                    // with no return account gets the company AccountNoSalesReturn.
                    if (!string.IsNullOrEmpty(acStock[0].AccountNoSalesReturn))
                    {
                        itemLineD.AccountNoItem = acStock[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        itemLineD.AccountNoItem = acCompany[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    // Zero and positive quantities use the sales account, with the same preference
                    // for the stock's account over the company's.
                    if (!string.IsNullOrEmpty(acStock[0].AccountNoSales))
                    {
                        itemLineD.AccountNoItem = acStock[0].AccountNoSales;
                    }
                    else
                    {
                        itemLineD.AccountNoItem = acCompany[0].AccountNoSales;
                    }
                }

                // The GST account, department and job always come from the company settings,
                // whatever the stock.
                itemLineD.AccountNoGST = acCompany[0].AccountNoGSTOutputControl;
                itemLineD.AcAccountDepartmentID = acCompany[0].AcAccountDepartmentID;
                itemLineD.AcAccountJobID = acCompany[0].AcAccountJobID;
                itemLineD.AcTariffID = "";
                // The barcode comes from the matched stock row, or from the placeholder row for
                // lines without stock.
                itemLineD.StockBarcode = acStock[0].StockBarcode;
                itemLineD.ItemRemark3 = "";

                // The line is added only after its stock check passed, so the list holds only
                // lines that can be saved.
                acCusDeliveryOrderD.Add(itemLineD);
            }

            //Save into database and perform posting
            //Save with Transaction Scope
            using (System.Data.IDbTransaction dbTran = Db.OpenTransaction())
            {
                // Tells apart a failure while saving, which must roll back, from a failure while
                // posting after the commit. In the second case the saved header and lines stay in
                // the database.
                bool isCommitted = false;
                try
                {
                    // OrmLite Save inserts the row or updates it by primary key. With references
                    // set to false, only this row is written and its related references are not.
                    // The header is written first, then its lines.
                    Db.Save<AcCusDeliveryOrderM>(acCusDeliveryOrderM, references: false);
                    foreach (var itemLineD in acCusDeliveryOrderD)
                    {
                        Db.Save<AcCusDeliveryOrderD>(itemLineD, references: false);
                    }

                    //Since all OK and valid, commit all the changes
                    dbTran.Commit();
                    // Set straight after the commit, so the catch block does not call Rollback on
                    // a transaction that has already been committed.
                    isCommitted = true;

                    //Post the delivery order
                    using (IDbCommand cmd = Db.CreateCommand())
                    {
                        // The posting procedure runs after the commit and receives the document
                        // number. The rows it works on are already stored, and a failure inside it
                        // does not remove them.
                        cmd.CommandText = "pfPostCusDeliveryOrder";
                        cmd.CommandType = CommandType.StoredProcedure;
                        var param = Db.CreateParam("DocumentNumber", docHeader.AcCusDeliveryOrderMID);
                        cmd.Parameters.Add(param);
                        cmd.ExecNonQuery();
                    }
                }
                catch (Exception ex)
                {
                    // Rollback only happens when the failure came before the commit.
                    if (!isCommitted)
                    {
                        dbTran.Rollback();
                    }

                    // The message puts the exception text after a blank line, because {1} inserts
                    // the newline twice. The reader sees the document number, an empty line, then
                    // the error.
                    customerDeliveryOrderSimpleValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                        string propertyStatusResult = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", docHeader.AcCusDeliveryOrderMID, System.Environment.NewLine, ex.Message);
                        ValidationFailure failure = new ValidationFailure(propertyName, propertyStatusResult, docHeader.AcCusDeliveryOrderMID, "DocumentPosting");
                        context.AddFailure(failure);
                    });
                    // The posting rule always fails, so this Validate call throws and the response
                    // below is not built. The caller receives only the message of the original
                    // exception, not the exception itself.
                    vaildationResult = customerDeliveryOrderSimpleValidator.Validate(request.CustomerDeliveryOrder);
                    if (!vaildationResult.IsValid) { throw vaildationResult.ToException(); }
                }
            }

            //Start of DTO transpose
            CustomerDeliveryOrderSimple customerDeliveryOrderSimple = new CustomerDeliveryOrderSimple();
            // Reads the saved header back through the simple model, so the response shows what was
            // stored and posted rather than what was sent.
            customerDeliveryOrderSimple.DocumentHeader = Db.Single<AcCusDeliveryOrderMSimple>(x => x.AcCusDeliveryOrderMID == docHeader.AcCusDeliveryOrderMID);
            // Select with no filter loads every detail row. Filtering by document number and
            // ordering by ItemNo then happen in memory.
            customerDeliveryOrderSimple.DocumentDetails = Db.Select<AcCusDeliveryOrderDSimple>().Where(o => o.AcCusDeliveryOrderMID == docHeader.AcCusDeliveryOrderMID).OrderBy(p => p.ItemNo).ToList();

            // The response wraps the header and lines read back from the database.
            var response = new CreateCustomerDeliveryOrderSimpleResponse() { CustomerDeliveryOrder = customerDeliveryOrderSimple };
            return response;
        }
    }
}
