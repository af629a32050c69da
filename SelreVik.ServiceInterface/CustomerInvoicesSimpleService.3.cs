/*
 * Creates a simple customer invoice from a web request. It validates the fields, checks the
 * database for a duplicate invoice number, an unknown location, an unknown customer and unknown
 * stock, and fills the header's accounts and identifiers from the company's system settings and
 * the customer. It then saves the header and detail rows in one transaction and posts the invoice
 * through a stored procedure. Finally it reads the stored records back and returns them. All
 * database checks add custom rules to one validator instance, so every later Validate call re-runs
 * every rule added so far, and any failure is thrown as a validation exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using SelreVik.ServiceModel;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel.Types;
using ServiceStack.FluentValidation.Results;
using ServiceStack.FluentValidation;
using System.Data;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack service; `Db` is the request's database connection, and every query, save and
    /// transaction below goes through it.
    /// </summary>
    public class CustomerInvoicesSimpleService : Service
    {
        const int PageCount = 20;

        /// <summary>
        /// Runs field validation, then database validation, then builds the records, saves and
        /// posts them, and reads them back. Control leaves by exception whenever validation, saving
        /// or posting fails, so the response is built only after a successful post.
        /// </summary>
        public object Post(CreateCustomerInvoiceSimple request)
        {
            // ConvertTo copies matching properties from the request DTOs into the simple entity
            // shapes used for lookups, totals and per-row data.
            var docHeader = request.CustomerInvoice.DocumentHeader.ConvertTo<AcCusInvoiceMSimple>();
            var docDetails = request.CustomerInvoice.DocumentDetails.ConvertTo<List<AcCusInvoiceDSimple>>();

            // Entities that are actually saved: one header and one detail row per request line,
            // filled field by field below.
            AcCusInvoiceM Create_AcCusInvoiceM = new AcCusInvoiceM();
            List<AcCusInvoiceD> Create_AcCusInvoiceD = new List<AcCusInvoiceD>();

            // Document header data validation: Field check only
            //============================
            CustomerInvoiceSimple_Add_Validator headerRuleValidator = new CustomerInvoiceSimple_Add_Validator();
            // Reassigned by each Validate call below and checked right after each one.
            ValidationResult headerValidator = new ValidationResult();

            // The first pass checks fields only and throws before any database query runs.
            headerValidator = headerRuleValidator.Validate(request.CustomerInvoice);

            if (!headerValidator.IsValid)
            {
                throw headerValidator.ToException();
            }

            // Document header data validation: Field and database checks
            //===========================
            // Field check
            var docHeaderRuleValidator = new CustomerInvoiceSimpleValidator();

            // Database check
            IDbCommand dbCmd = Db.CreateCommand();
            // Returns 1 when the invoice number is already stored and null otherwise, so
            // ExecuteScalar's null result means the number is free.
            dbCmd.CommandText = "SELECT 1 As Record FROM AcCusInvoiceM WHERE AcCusInvoiceMID = @AcCusInvoiceMID";
            dbCmd.CommandType = CommandType.Text;

            IDbDataParameter param = Db.CreateParam("AcCusInvoiceMID", docHeader.AcCusInvoiceMID, typeof(string));
            dbCmd.Parameters.Add(param);

            if (dbCmd.ExecuteScalar() != null)
            {
                // The rule is only registered here; it reports its failure when Validate runs
                // later. Each rule added this way is unconditional, so once registered it makes
                // every later validation fail.
                docHeaderRuleValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    // The attempted value is the invoice number in every custom failure, including
                    // the location, customer and stock ones.
                    var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"),
                                                        string.Format("Record already exists. Invoice Number: {0}", docHeader.AcCusInvoiceMID),
                                                        docHeader.AcCusInvoiceMID,
                                                        "RecordExists");
                    context.AddFailure(failure);
                });
            }

            // Prepare for the validation of the following fields for null exception, empty string or value is invalid
            //=========================================================================================================
            // AcLocationID
            dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmd.CommandType = CommandType.Text;

            param = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string));
            dbCmd.Parameters.Add(param);

            // Unlike the duplicate check, a missing row (null) is the failure case here.
            if (dbCmd.ExecuteScalar() == null)
            {
                docHeaderRuleValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"),
                                                        string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID),
                                                        docHeader.AcCusInvoiceMID,
                                                        "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            // AcCustomerID
            dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            dbCmd.CommandType = CommandType.Text;

            param = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, typeof(string));
            dbCmd.Parameters.Add(param);

            if (dbCmd.ExecuteScalar() == null)
            {
                docHeaderRuleValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"),
                                                        string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID),
                                                        docHeader.AcCusInvoiceMID,
                                                        "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            // Perform for the validation of the whole fields in the document header
            //===================================================================
            headerValidator = docHeaderRuleValidator.Validate(request.CustomerInvoice);

            if (!headerValidator.IsValid)
            {
                throw headerValidator.ToException();
            }

            // Assign system setting data into the document header variables
            //===========================================================================================================================
            // Define parameters
            param = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
            var parmsCompanyID = new[] { param };
            // The company comes from the location, which the validation above has already
            // confirmed exists.
            var outputAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", parmsCompanyID);

            // Define variable with value
            var inputUpdateUserID = "WEB API";

            // AcCompanySystemSetting
            List<AcCompanySystemSetting> acCompanySystemSetting = null;

            // paramCompanyID is kept because each stock lookup in the detail loop reuses it.
            var paramCompanyID = Db.CreateParam("AcCompanyID", outputAcCompanyID, null, DbType.String);
            var parms = new[] { paramCompanyID };
            // The code uses only the first row. It supplies the header's department, job and
            // control accounts, and the fallback sales and sales-return accounts for each detail
            // row.
            acCompanySystemSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", parms);

            // AcCustomer
            List<AcCustomer> acCustomer = null;

            param = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, null, DbType.String);
            parms = new[] { param };
            // At least one row is matched, because the customer existence check has already
            // passed. Term, salesman and currency are taken from the customer, not from the
            // request.
            acCustomer = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", parms);

            // Assign document header data
            //============================
            Create_AcCusInvoiceM.AcAccountDepartmentID = acCompanySystemSetting[0].AcAccountDepartmentID;
            Create_AcCusInvoiceM.AcAccountJobID = acCompanySystemSetting[0].AcAccountJobID;

            Create_AcCusInvoiceM.AcCompanyID = outputAcCompanyID;
            Create_AcCusInvoiceM.AccountNoDiscount = acCompanySystemSetting[0].AccountNoSalesDiscount;
            Create_AcCusInvoiceM.AccountNoTax = acCompanySystemSetting[0].AccountNoSalesTax;
            Create_AcCusInvoiceM.AccountNoTrade = acCompanySystemSetting[0].AccountNoTradeDebtorControl;
            Create_AcCusInvoiceM.AcCountryID = "";
            // The currency comes from the customer, yet CurrencyRate is fixed at 1, so every local
            // amount below equals its document amount.
            Create_AcCusInvoiceM.AcCurrencyID = acCustomer[0].AcCurrencyID;
            Create_AcCusInvoiceM.AcCusInvoiceMID = docHeader.AcCusInvoiceMID;
            Create_AcCusInvoiceM.AcCustomerID = docHeader.AcCustomerID;
            Create_AcCusInvoiceM.AcLocationID = docHeader.AcLocationID;
            Create_AcCusInvoiceM.AcSalesmanID = acCustomer[0].AcSalesmanID;
            Create_AcCusInvoiceM.AcTermID = acCustomer[0].AcTermID;
            Create_AcCusInvoiceM.CreateBy = inputUpdateUserID;
            Create_AcCusInvoiceM.CreateDate = DateTime.Now;
            Create_AcCusInvoiceM.CurrencyRate = 1;
            Create_AcCusInvoiceM.DocumentCentBalance = docHeader.DocumentCentBalance;
            Create_AcCusInvoiceM.DocumentDate = docHeader.DocumentDate;
            Create_AcCusInvoiceM.DocumentDiscountAmount = 0;
            Create_AcCusInvoiceM.DocumentDiscountType = "";
            Create_AcCusInvoiceM.DocumentFinalAmount = docHeader.DocumentFinalAmount;
            // Header totals are sums over the request lines. For example, lines with
            // ItemGrossTotal 100 and 50 give DocumentItemGrossTotal 150. GST is disabled and its
            // amounts are 0, so the WithGST, WithoutGST and Local variants all copy the same
            // total.
            Create_AcCusInvoiceM.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            Create_AcCusInvoiceM.DocumentItemDiscountAmountWithGST = Create_AcCusInvoiceM.DocumentItemDiscountTotal;
            Create_AcCusInvoiceM.DocumentItemDiscountAmountWithoutGST = Create_AcCusInvoiceM.DocumentItemDiscountTotal;

            Create_AcCusInvoiceM.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            Create_AcCusInvoiceM.DocumentItemGrossTotalWithGST = Create_AcCusInvoiceM.DocumentItemGrossTotal;
            Create_AcCusInvoiceM.DocumentItemGrossTotalWithoutGST = Create_AcCusInvoiceM.DocumentItemGrossTotal;

            Create_AcCusInvoiceM.DocumentItemGSTAmount = 0;
            Create_AcCusInvoiceM.DocumentItemLocalGSTAmount = 0;
            
            Create_AcCusInvoiceM.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            Create_AcCusInvoiceM.DocumentItemTotalPriceWithGST = Create_AcCusInvoiceM.DocumentItemTotalPrice;
            Create_AcCusInvoiceM.DocumentItemTotalPriceWithoutGST = Create_AcCusInvoiceM.DocumentItemTotalPrice;

            // With rate 1, the local cent balance, final amount and net amount are copied straight
            // from the request header.
            Create_AcCusInvoiceM.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            Create_AcCusInvoiceM.DocumentLocalDiscountAmount = 0;
            Create_AcCusInvoiceM.DocumentLocalFinalAmount = docHeader.DocumentFinalAmount;

            Create_AcCusInvoiceM.DocumentLocalItemDiscountTotalWithGST = Create_AcCusInvoiceM.DocumentItemDiscountTotal;
            Create_AcCusInvoiceM.DocumentLocalItemDiscountTotalWithoutGST = Create_AcCusInvoiceM.DocumentItemDiscountTotal;

            Create_AcCusInvoiceM.DocumentLocalItemGrossTotal = Create_AcCusInvoiceM.DocumentItemGrossTotal;
            Create_AcCusInvoiceM.DocumentLocalItemGrossTotalWithGST = Create_AcCusInvoiceM.DocumentItemGrossTotal;
            Create_AcCusInvoiceM.DocumentLocalItemGrossTotalWithoutGST = Create_AcCusInvoiceM.DocumentItemGrossTotal;

            Create_AcCusInvoiceM.DocumentLocalItemTotalPrice = Create_AcCusInvoiceM.DocumentItemTotalPrice;

            Create_AcCusInvoiceM.DocumentLocalNetAmount = docHeader.DocumentNetAmount;

            Create_AcCusInvoiceM.DocumentNetAmount = docHeader.DocumentNetAmount;
            Create_AcCusInvoiceM.DocumentNote = "";
            Create_AcCusInvoiceM.DocumentRemark = docHeader.DocumentRemark;
            Create_AcCusInvoiceM.DocumentYourReference = docHeader.DocumentYourReference;
            Create_AcCusInvoiceM.EditBy = inputUpdateUserID;
            Create_AcCusInvoiceM.EditDate = DateTime.Now;
            Create_AcCusInvoiceM.ExportDeclarationNumber = "";
            Create_AcCusInvoiceM.ExtraRemark1 = docHeader.ExtraRemark1;
            Create_AcCusInvoiceM.ExtraRemark2 = docHeader.ExtraRemark2;
            Create_AcCusInvoiceM.ExtraRemark3 = docHeader.ExtraRemark3;
            Create_AcCusInvoiceM.ExtraRemark4 = docHeader.ExtraRemark4;
            // Y/N strings as flags: the invoice is not cancelled, GST, SLT and SVT are off, and
            // cents are rounded.
            Create_AcCusInvoiceM.IsCancel = "N";
            Create_AcCusInvoiceM.IsEnableGST = "N";
            Create_AcCusInvoiceM.IsEnableSLT = "N";
            Create_AcCusInvoiceM.IsEnableSVT = "N";
            Create_AcCusInvoiceM.IsRoundCent = "Y";

            Create_AcCusInvoiceM.RefDocumentNo = docHeader.RefDocumentNo;
            Create_AcCusInvoiceM.ShipToAddress1 = docHeader.ShipToAddress1;
            Create_AcCusInvoiceM.ShipToAddress2 = docHeader.ShipToAddress2;
            Create_AcCusInvoiceM.ShipToAddress3 = docHeader.ShipToAddress3;
            Create_AcCusInvoiceM.ShipToAddress4 = docHeader.ShipToAddress4;
            Create_AcCusInvoiceM.ShipToAttention = docHeader.ShipToAttention;
            Create_AcCusInvoiceM.ShipToContact1 = docHeader.ShipToContact1;
            Create_AcCusInvoiceM.ShipToContact2 = docHeader.ShipToContact2;
            Create_AcCusInvoiceM.ShipToFax = docHeader.ShipToFax;
            Create_AcCusInvoiceM.ShipToPhone1 = docHeader.ShipToPhone1;
            Create_AcCusInvoiceM.ShipToPhone2 = docHeader.ShipToPhone2;
            Create_AcCusInvoiceM.ShipToRemark = docHeader.ShipToRemark;
            Create_AcCusInvoiceM.ShipToShipVia = docHeader.ShipToShipVia;
            Create_AcCusInvoiceM.SSTExemptionCertNumber = "";
            Create_AcCusInvoiceM.Stamp = 0;
            Create_AcCusInvoiceM.SubCompanyActionBy = "";
            Create_AcCusInvoiceM.SubCompanyIsImport = "N";
            // DateTime.Today is midnight of the current local date, while the create and edit
            // stamps use DateTime.Now with the time of day.
            Create_AcCusInvoiceM.SubCompanyActionDate = DateTime.Today;
            Create_AcCusInvoiceM.IsDepositTransaction = "";
            Create_AcCusInvoiceM.AcCusSalesOrderMID = "";

            // Each request line is validated and mapped in turn, and validation stops at the first
            // line that fails. No database write happens until every line has passed.
            foreach (var detRow in docDetails)
            {
                // Prepare for the validation of the following fields for null exception, empty string or value is invalid
                //=========================================================================================================
                // AcStockID, AcStockUOMID
                List<Acvw_AcStockCompany> acvw_AcStockCompany = null;

                // A line with both stock ID and UOM empty skips the lookup. A line where only one
                // of the two is empty still goes through the query.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    // Disable the IF validation for AcStockIO and AcStockUOM by adding a empty record for the bypassing the runIotem Invocation.
                    var firstStock = new Acvw_AcStockCompany();
                    acvw_AcStockCompany = new List<Acvw_AcStockCompany>();
                    acvw_AcStockCompany.Add(firstStock);
                }
                else
                {
                    var param1 = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                    var param2 = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);
                    var parms1 = new[] { paramCompanyID, param1, param2 };
                    // The stock must exist for this company with this exact UOM. A stock ID paired
                    // with another UOM returns no rows.
                    acvw_AcStockCompany = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", parms1);
                }

                // The closure captures this iteration's detRow, so the message names the stock and
                // UOM of the failing line.
                if (acvw_AcStockCompany.Count == 0)
                {
                    docHeaderRuleValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("IsExists"),
                                                            string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID),
                                                            docHeader.AcCusInvoiceMID,
                                                            "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                // Perform for the validation of the whole fields in the document detail
                //===================================================================
                headerValidator = docHeaderRuleValidator.Validate(request.CustomerInvoice);

                if (!headerValidator.IsValid)
                {
                    throw headerValidator.ToException();
                }

                // Assign stock data for inserting into AcCusInvoiceD table
                //=========================================================
                var detailRow = new AcCusInvoiceD();
                // Each detail row gets a fresh GUID key and points to the header through the
                // invoice number.
                detailRow.AcCusInvoiceDID = Guid.NewGuid().ToString();
                detailRow.AcCusInvoiceMID = docHeader.AcCusInvoiceMID;
                detailRow.ItemNo = detRow.ItemNo;
                // The display order is the item number as given in the request.
                detailRow.ItemDisplaySeq = detRow.ItemNo;
                detailRow.AcCompanyID = outputAcCompanyID;
                detailRow.AcStockID = detRow.AcStockID;
                detailRow.AcStockUOMID = detRow.AcStockUOMID;
                detailRow.ItemUnitPrice = detRow.ItemUnitPrice;
                detailRow.ItemQuantity = detRow.ItemQuantity;
                detailRow.ItemGrossTotal = detRow.ItemGrossTotal;
                // Stores the text form of the discount amount in the type field; for example, an
                // amount of 5 becomes "5".
                detailRow.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                detailRow.ItemDiscountAmount = detRow.ItemDiscountAmount;
                detailRow.ItemTotalPrice = detRow.ItemTotalPrice;
                detailRow.ItemCurrencyRate = 1;
                detailRow.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                detailRow.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                detailRow.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                detailRow.ItemRemark1 = detRow.ItemRemark1;
                detailRow.ItemRemark2 = "";
                detailRow.MatchIsActive = "N";
                detailRow.MatchType = "";
                detailRow.MatchDocumentNo = "";
                detailRow.MatchItemNo = 0;
                detailRow.CreateBy = inputUpdateUserID;
                detailRow.CreateDate = DateTime.Now;
                detailRow.EditBy = inputUpdateUserID;
                detailRow.EditDate = DateTime.Now;
                detailRow.Stamp = 0;
                detailRow.AcTaxID = "";
                // GST is disabled and at 0 percent, so every with-GST and without-GST price and
                // total below equals the request value.
                detailRow.ItemIsGSTInclusive = "Y";
                detailRow.ItemIsCapitalGoods = "N";
                detailRow.ItemGSTPercent = 0;
                detailRow.ItemUnitPriceInput = detRow.ItemUnitPrice;
                detailRow.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                detailRow.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                detailRow.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                detailRow.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                detailRow.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                detailRow.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                detailRow.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                detailRow.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                detailRow.ItemGSTAmount = 0;
                detailRow.ItemLocalGSTAmount = 0;
                detailRow.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                detailRow.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                detailRow.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                detailRow.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                detailRow.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                detailRow.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                // The quantity's sign chooses the revenue account. A negative quantity is a return
                // and uses AccountNoSalesReturn; zero or more uses AccountNoSales. The stock's own
                // account wins when it is not null or empty, otherwise the company's is used. For
                // example, quantity -2 with an empty stock return account takes the company's
                // AccountNoSalesReturn.
                if (detRow.ItemQuantity < 0)
                {
                    if (!string.IsNullOrEmpty(acvw_AcStockCompany[0].AccountNoSalesReturn))
                    {
                        detailRow.AccountNoItem = acvw_AcStockCompany[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        detailRow.AccountNoItem = acCompanySystemSetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(acvw_AcStockCompany[0].AccountNoSales))
                    {
                        detailRow.AccountNoItem = acvw_AcStockCompany[0].AccountNoSales;
                    }
                    else
                    {
                        detailRow.AccountNoItem = acCompanySystemSetting[0].AccountNoSales;
                    }
                }

                // GST account, department and job always come from the company setting, whatever
                // the stock.
                detailRow.AccountNoGST = acCompanySystemSetting[0].AccountNoGSTOutputControl;
                detailRow.AcAccountDepartmentID = acCompanySystemSetting[0].AcAccountDepartmentID;
                detailRow.AcAccountJobID = acCompanySystemSetting[0].AcAccountJobID;
                detailRow.AcTariffID = "";
                detailRow.StockBarcode = acvw_AcStockCompany[0].StockBarcode;

                detailRow.ItemRemark3 = "";

                Create_AcCusInvoiceD.Add(detailRow);
            }

            // Update database
            //================
            var trans = Db.OpenTransaction();
            var committed = false;

            try
            {
                // The header is saved before its details, and all of them are inside the
                // transaction, so a failing save rolls back every row written so far.
                Db.Save(Create_AcCusInvoiceM);

                foreach (var detailRow in Create_AcCusInvoiceD)
                {
                    Db.Save(detailRow);
                }

                trans.Commit();
                // This flag lets the catch block tell a failed save, which must be rolled back,
                // from a failed post after the commit, where the saved rows stay.
                committed = true;

                // Post
                dbCmd = Db.CreateCommand();
                dbCmd.CommandText = "pfPostCusInvoice";
                dbCmd.CommandType = CommandType.StoredProcedure;

                // The procedure receives the invoice number as DocumentNumber.
                param = Db.CreateParam("DocumentNumber", Create_AcCusInvoiceM.AcCusInvoiceMID);
                dbCmd.Parameters.Add(param);

                dbCmd.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // Posting fail
                if (!committed) trans.Rollback();

                // The posting rule always adds a failure, so this Validate always fails and the
                // method always throws here, with the exception message under the document number.
                docHeaderRuleValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var failure = new ValidationFailure(context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting"),
                                                        string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", Create_AcCusInvoiceM.AcCusInvoiceMID, Environment.NewLine, ex.Message),
                                                        docHeader.AcCusInvoiceMID,
                                                        "DocumentPosting");
                    context.AddFailure(failure);
                });

                // Still require data validation checking when posting is failed
                headerValidator = docHeaderRuleValidator.Validate(request.CustomerInvoice);

                if (!headerValidator.IsValid)
                {
                    throw headerValidator.ToException();
                }
            }

            // Return the created record
            //================================
            var customerInvoice = new CustomerInvoiceSimple();

            // Reads the stored header back by invoice number, so the response shows the saved
            // values, including those filled from settings and the customer.
            customerInvoice.DocumentHeader = Db.Single<AcCusInvoiceMSimple>(x => x.AcCusInvoiceMID == Create_AcCusInvoiceM.AcCusInvoiceMID);
            // Select loads every AcCusInvoiceDSimple row; LINQ then filters this invoice's lines
            // in memory and orders them by ItemNo.
            customerInvoice.DocumentDetails = Db.Select<AcCusInvoiceDSimple>().Where(o => o.AcCusInvoiceMID == Create_AcCusInvoiceM.AcCusInvoiceMID).OrderBy(p => p.ItemNo).ToList();
            
            return new CreateCustomerInvoiceSimpleResponse { CustomerInvoice = customerInvoice };
        }
    }
}
