/*
 * Creates one customer invoice from a web request and returns the stored result. The request
 * header and lines are checked in two stages: a fixed validator first, then one validator that
 * gains a custom rule for each failed lookup. Header totals are summed from the lines, and each
 * line is checked against stock, tax and matching data. The header and lines are saved in one
 * transaction. A chain of stored procedures then posts the invoice, and the saved rows are read
 * back by invoice number.
 */
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStack.OrmLite;
using System.Data;
using SelreVik.ServiceModel;
using ServiceStack.Text;
using SmartAccLibrary;
using SelreVik.ServiceModel.Types;
using ServiceStack.FluentValidation.Results;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Only authenticated callers reach this service. It exposes a single POST handler that
    /// validates, saves, posts and reads back one invoice per call.
    /// </summary>
    [Authenticate]
    public class CustomerInvoicesSimple_GST_SGP_Service : Service
    {
        private const int PageCount = 20;

        /// <summary>
        /// Callers also need the add permission. The method runs its steps in a fixed order, and
        /// any failing step ends it with a validation exception. Validation comes first, then
        /// building the header and the lines, saving in a transaction, posting, and reading back.
        /// Company, customer and stock rows are looked up inside the method. The response is
        /// reloaded from the database, so it holds the values as stored, including any changes made
        /// by the posting procedures.
        /// </summary>
        [RequiredPermission("CustomerInvoice-Transaction.ADD")]
        public object Post(CreateCustomerInvoiceSimple_GST_SGP request)
        {
            // The timeout is set on this connection, so it applies to every query and stored
            // procedure call made below.
            OrmLiteConfig.SetCommandTimeout(Db, 600); // Set 10 minutes command timeout

            CreateCustomerInvoiceSimple_GST_SGP_Response resp = new CreateCustomerInvoiceSimple_GST_SGP_Response();
            // The request header and lines are converted into the simple GST types. Sums, line
            // checks and the read-back query all use these converted objects.
            AcCusInvoiceMSimple_GST_SGP docHeader = request.CustomerInvoice.DocumentHeader.ConvertTo<AcCusInvoiceMSimple_GST_SGP>();
            List<AcCusInvoiceDSimple_GST_SGP> docDetail = request.CustomerInvoice.DocumentDetails.ConvertTo<List<AcCusInvoiceDSimple_GST_SGP>>();

            // These are the full invoice records that get persisted. Every column is filled below,
            // partly from the request and partly from lookups or fixed values.
            AcCusInvoiceM header = new AcCusInvoiceM();
            List<AcCusInvoiceD> detailList = new List<AcCusInvoiceD>();

            // BEGIN Validation
            CustomerInvoiceSimple_GST_SGP_Add_Validator validatorHeader = new CustomerInvoiceSimple_GST_SGP_Add_Validator();
            ValidationResult vrHeader = new ValidationResult();
            // The first stage checks the request shape before any database lookup. If it is
            // invalid, the method throws here and no query runs.
            vrHeader = validatorHeader.Validate(request.CustomerInvoice);

            if (!vrHeader.IsValid)
            {
                throw vrHeader.ToException();
            }

            // Custom rules are added to this validator only when a check below fails. Each rule
            // unconditionally adds its failure, so a single Validate call reports every failed
            // check at once.
            CustomerInvoiceSimple_GST_SGP_Validator validator = new CustomerInvoiceSimple_GST_SGP_Validator();

            // This is an existence check. SELECT 1 gives a row when the key is present, and
            // ExecuteScalar returns null when no row matches.
            IDbCommand cmdExistsCheck1 = Db.CreateCommand();
            cmdExistsCheck1.CommandText = "SELECT 1 As Record FROM AcCusInvoiceM WHERE AcCusInvoiceMID = @AcCusInvoiceMID";
            cmdExistsCheck1.CommandType = CommandType.Text;
            IDataParameter parAcCusInvoiceMID = Db.CreateParam("AcCusInvoiceMID", docHeader.AcCusInvoiceMID);
            cmdExistsCheck1.Parameters.Add(parAcCusInvoiceMID);

            // A non-null result means the invoice number is already stored, so a RecordExists
            // failure is queued to reject the duplicate.
            if (cmdExistsCheck1.ExecuteScalar() != null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string error = string.Format("Record already exists. Invoice Number: {0}", docHeader.AcCusInvoiceMID);
                    ValidationFailure failure = new ValidationFailure(propertyName, error, docHeader.AcCusInvoiceMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }

            IDbCommand cmdExistsCheck2 = Db.CreateCommand();
            cmdExistsCheck2.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmdExistsCheck2.CommandType = CommandType.Text;
            IDataParameter parAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            cmdExistsCheck2.Parameters.Add(parAcLocationID);

            // A null result here means the location is unknown. The location must exist because
            // the company is derived from it further down.
            if (cmdExistsCheck2.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string error = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    ValidationFailure failure = new ValidationFailure(propertyName, error, docHeader.AcCusInvoiceMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            IDbCommand cmdExistsCheck3 = Db.CreateCommand();
            cmdExistsCheck3.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            cmdExistsCheck3.CommandType = CommandType.Text;
            IDataParameter parAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID);
            cmdExistsCheck3.Parameters.Add(parAcCustomerID);

            // The customer must exist because its term, currency and default salesman are copied
            // into the header.
            if (cmdExistsCheck3.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string error = string.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    ValidationFailure failure = new ValidationFailure(propertyName, error, docHeader.AcCusInvoiceMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            // This flag records whether the request named a salesman. A null ID skips the
            // existence check, and the customer's default salesman is used later. An empty string
            // is not null, so it is still checked against AcSalesman.
            bool HeaderAcSalesmanID = false;
            if (docHeader.AcSalesmanID == null)
            {
                HeaderAcSalesmanID = false;
            }
            else
            {
                HeaderAcSalesmanID = true;

                IDbCommand cmdExistsCheck4 = Db.CreateCommand();
                cmdExistsCheck4.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                cmdExistsCheck4.CommandType = CommandType.Text;
                IDataParameter parAcSalesmanID = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID);
                cmdExistsCheck4.Parameters.Add(parAcSalesmanID);

                if (cmdExistsCheck4.ExecuteScalar() == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string error = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        ValidationFailure failure = new ValidationFailure(propertyName, error, docHeader.AcCusInvoiceMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            }
            // The comparison is exact, so only "Y" or "N" pass. Null, lowercase and blank values
            // all queue an Invalid_YN failure.
            if (!(docHeader.IsEnableGST == "Y" || docHeader.IsEnableGST == "N"))
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsEnableGST");
                    string error = string.Format("IsEnableGST value provided must be Y/N. Invoice Number: {0}", docHeader.AcCusInvoiceMID);
                    ValidationFailure failure = new ValidationFailure(propertyName, error, docHeader.AcCusInvoiceMID, "Invalid_YN");
                    context.AddFailure(failure);
                });
            }
            // The second stage evaluates every rule queued above in one call and throws if any of
            // them failed.
            ValidationResult vr = validator.Validate(request.CustomerInvoice);

            if (!vr.IsValid)
            {
                throw vr.ToException();
            }

            // END Validation

            // BEGIN Header
            IDbDataParameter spmParAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, DbType.String);
            // The company is read from the validated location. It drives the settings lookup and
            // the stock lookup for each line.
            string spmAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new IDbDataParameter[] { spmParAcLocationID });

            string spmDocumentCreator = "WEB API";

            List<AcCompanySystemSetting> spmCompanySetting = null;
            IDbDataParameter spmParAcCompanyID = Db.CreateParam("AcCompanyID", spmAcCompanyID, DbType.String);
            // Default ledger accounts, department and job come from this row. The code reads index
            // 0, so it relies on the company having a settings row.
            spmCompanySetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new IDbDataParameter[] { spmParAcCompanyID });

            List<AcCustomer> spmCustomer_AcTermID = null;
            IDbDataParameter spmParAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, DbType.String);
            // The customer's term, salesman and currency are read from this row. The customer was
            // already validated as existing.
            spmCustomer_AcTermID = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new IDbDataParameter[] { spmParAcCustomerID });

            // Account, department and job defaults are copied from the first settings row onto the
            // header.
            header.AcAccountDepartmentID = spmCompanySetting[0].AcAccountDepartmentID;
            header.AcAccountJobID = spmCompanySetting[0].AcAccountJobID;
            header.AcCompanyID = spmAcCompanyID;
            header.AccountNoDiscount = spmCompanySetting[0].AccountNoSalesDiscount;
            header.AccountNoTax = spmCompanySetting[0].AccountNoSalesTax;
            header.AccountNoTrade = spmCompanySetting[0].AccountNoTradeDebtorControl;
            header.AcCountryID = "";
            // The currency comes from the customer. The rate is fixed at 1, so every Local amount
            // below equals its document amount.
            header.AcCurrencyID = spmCustomer_AcTermID[0].AcCurrencyID;
            header.AcCusInvoiceMID = docHeader.AcCusInvoiceMID;
            header.AcCustomerID = docHeader.AcCustomerID;
            header.AcLocationID = docHeader.AcLocationID;
            // A salesman given in the request takes priority. Otherwise the customer's salesman is
            // used, and each line later copies whichever one the header ends up with.
            if (HeaderAcSalesmanID)
            {
                header.AcSalesmanID = docHeader.AcSalesmanID;
            }
            else
            {
                header.AcSalesmanID = spmCustomer_AcTermID[0].AcSalesmanID;
            }
            header.AcTermID = spmCustomer_AcTermID[0].AcTermID;
            header.CreateBy = spmDocumentCreator;
            header.CreateDate = DateTime.Now;
            header.CurrencyRate = 1;
            // Header totals are line sums. For example, two lines with ItemTotalPrice 100 and 50
            // and ItemGSTAmount 9 and 4.5 give DocumentItemTotalPrice 150 and DocumentNetAmount
            // 163.5. A cent balance of 0.02 then makes DocumentFinalAmount 163.52.
            header.DocumentItemGrossTotal = docDetail.Sum(item => item.ItemGrossTotal);
            header.DocumentItemDiscountTotal = docDetail.Sum(item => item.ItemDiscountAmount);
            header.DocumentItemTotalPrice = docDetail.Sum(item => item.ItemTotalPrice);
            header.DocumentNetAmount = (header.DocumentItemTotalPrice + docDetail.Sum(item => item.ItemGSTAmount));
            header.DocumentCentBalance = docHeader.DocumentCentBalance;
            header.DocumentFinalAmount = (header.DocumentNetAmount + header.DocumentCentBalance);
            // Only the date part is kept. The tax effective-date lookup for each line uses this
            // value.
            header.DocumentDate = docHeader.DocumentDate.Date;
            header.DocumentDiscountAmount = 0;
            header.DocumentDiscountType = "";
            header.DocumentItemDiscountAmountWithGST = docDetail.Sum(item => item.ItemDiscountAmountWithGST);
            header.DocumentItemDiscountAmountWithoutGST = docDetail.Sum(item => item.ItemDiscountAmountWithoutGST);
            header.DocumentItemGrossTotalWithGST = docDetail.Sum(item => item.ItemGrossTotalWithGST);
            header.DocumentItemGrossTotalWithoutGST = docDetail.Sum(item => item.ItemGrossTotalWithoutGST);
            header.DocumentItemGSTAmount = docDetail.Sum(item => item.ItemGSTAmount);
            // The local GST total reuses the document GST sum because the currency rate is 1.
            header.DocumentItemLocalGSTAmount = docDetail.Sum(item => item.ItemGSTAmount);
            header.DocumentItemTotalPriceWithGST = docDetail.Sum(item => item.ItemTotalPriceWithGST);
            header.DocumentItemTotalPriceWithoutGST = docDetail.Sum(item => item.ItemTotalPriceWithoutGST);
            header.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            header.DocumentLocalDiscountAmount = 0;
            // The Local fields copy the document figures already computed above, again because the
            // rate is 1.
            header.DocumentLocalFinalAmount = header.DocumentFinalAmount;
            header.DocumentLocalItemDiscountTotalWithGST = header.DocumentItemDiscountAmountWithGST;
            header.DocumentLocalItemDiscountTotalWithoutGST = header.DocumentItemDiscountAmountWithoutGST;
            header.DocumentLocalItemGrossTotal = header.DocumentItemGrossTotal;
            header.DocumentLocalItemGrossTotalWithGST = header.DocumentItemGrossTotalWithGST;
            header.DocumentLocalItemGrossTotalWithoutGST = header.DocumentItemGrossTotalWithoutGST;
            header.DocumentLocalItemTotalPrice = header.DocumentItemTotalPrice;
            header.DocumentLocalNetAmount = header.DocumentNetAmount;
            header.DocumentNote = "";
            header.DocumentRemark = docHeader.DocumentRemark;
            header.DocumentYourReference = docHeader.DocumentYourReference;
            header.EditBy = spmDocumentCreator;
            header.EditDate = DateTime.Now;
            header.ExportDeclarationNumber = "";
            header.ExtraRemark1 = docHeader.ExtraRemark1;
            header.ExtraRemark2 = docHeader.ExtraRemark2;
            header.ExtraRemark3 = docHeader.ExtraRemark3;
            header.ExtraRemark4 = docHeader.ExtraRemark4;
            // These are fixed defaults for API-created invoices: not cancelled, SLT and SVT off,
            // cent rounding on.
            header.IsCancel = "N";
            header.IsEnableGST = docHeader.IsEnableGST;
            header.IsEnableSLT = "N";
            header.IsEnableSVT = "N";
            header.IsRoundCent = "Y";
            header.RefDocumentNo = docHeader.RefDocumentNo;
            header.ShipToAddress1 = docHeader.ShipToAddress1;
            header.ShipToAddress2 = docHeader.ShipToAddress2;
            header.ShipToAddress3 = docHeader.ShipToAddress3;
            header.ShipToAddress4 = docHeader.ShipToAddress4;
            header.ShipToAttention = docHeader.ShipToAttention;
            header.ShipToContact1 = docHeader.ShipToContact1;
            header.ShipToContact2 = docHeader.ShipToContact2;
            header.ShipToFax = docHeader.ShipToFax;
            header.ShipToPhone1 = docHeader.ShipToPhone1;
            header.ShipToPhone2 = docHeader.ShipToPhone2;
            header.ShipToRemark = docHeader.ShipToRemark;
            header.ShipToShipVia = docHeader.ShipToShipVia;
            header.SSTExemptionCertNumber = "";
            header.Stamp = 0;
            header.SubCompanyActionBy = "";
            header.SubCompanyIsImport = "N";
            header.SubCompanyActionDate = DateTime.Today;
            header.IsDepositTransaction = "";
            header.AcCusSalesOrderMID = "";
            // END Header

            // BEGIN Detail
            List<Acvw_AcStockCompany> spdCompanyStock = new List<Acvw_AcStockCompany>();

            // Each line is checked, and its own validation pass runs before its detail record is
            // built. A failing line throws before anything is saved, because saving only happens
            // after the loop.
            foreach (AcCusInvoiceDSimple_GST_SGP detRow in docDetail)
            {
                // Null match fields are replaced with defaults. After this, the later checks and
                // copies only see strings, with "" standing for "not given".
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

                // The stock result is reset for each line so a previous line's lookup never
                // carries over.
                spdCompanyStock = new List<Acvw_AcStockCompany>();

                // A line whose stock and UOM IDs are both exactly "" gets a blank stock row
                // instead of a lookup. This lets it pass the stock check, and its accounts then
                // fall back to company settings unless the blank row carries values. Null IDs do
                // not take this branch and are looked up.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany spdCompanyStockRow = new Acvw_AcStockCompany();
                    spdCompanyStock.Add(spdCompanyStockRow);
                }
                else
                {
                    IDbDataParameter spdParAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, DbType.String);
                    IDbDataParameter spdParAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, DbType.String);
                    // The lookup matches the company, stock and UOM together. A stock that exists
                    // under another UOM or company returns no rows.
                    spdCompanyStock = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new IDbDataParameter[] { spmParAcCompanyID, spdParAcStockID, spdParAcStockUOMID });
                }

                // An empty result queues a stock failure for this line, naming the stock and UOM
                // IDs.
                if (spdCompanyStock.Count == 0)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string error = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        ValidationFailure failure = new ValidationFailure(propertyName, error, docHeader.AcCusInvoiceMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
                // A tax code is optional. When given, it must have a rate whose range covers the
                // document date and whose system tax belongs to country SGP.
                if (!String.IsNullOrEmpty(detRow.AcTaxID))
                {
                    IDbDataParameter spdParAcTaxID = Db.CreateParam("AcTaxID", detRow.AcTaxID, DbType.String);
                    IDbDataParameter spdParDocumentDate = Db.CreateParam("DocumentDate", header.DocumentDate, DbType.DateTime);
                    IDbDataParameter spdParAcCountryID = Db.CreateParam("AcCountryID", "SGP", DbType.String);

                    // The range is inclusive at both ends. A rate running from the 1st to the 31st
                    // matches a document dated on either of those days.
                    List<AcTaxEffectiveAs> spdSystemTax = Db.SqlList<AcTaxEffectiveAs>("SELECT a.AcTaxID, a.TaxPercent FROM AcTaxEffectiveAs a JOIN AcTax t ON t.AcTaxID = a.AcTaxID JOIN AcSystemTax s ON s.AcSystemTaxID = t.AcSystemTaxID WHERE a.AcTaxID = @AcTaxID AND a.EffectiveFrom <= @DocumentDate AND a.EffectiveTo >= @DocumentDate AND s.AcCountryID = @AcCountryID ", new IDbDataParameter[] { spdParAcTaxID, spdParDocumentDate, spdParAcCountryID });

                    if (spdSystemTax.Count == 0)
                    {
                        validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            // The message shows the date as yyyy/MM/dd. The query itself uses the
                            // time-stripped header date.
                            string error = string.Format("Tax Code not exists as at document date {0}. Tax Code: {1}", docHeader.DocumentDate.ToString("yyyy/MM/dd"), detRow.AcTaxID);
                            ValidationFailure failure = new ValidationFailure(propertyName, error, docHeader.AcCusInvoiceMID, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                    }
                }
                // The GST-inclusive flag must be exactly "Y" or "N", with the same rule as the
                // header's IsEnableGST.
                if (!(detRow.ItemIsGSTInclusive == "Y" || detRow.ItemIsGSTInclusive == "N"))
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("ItemIsGSTInclusive");
                        string error = string.Format("ItemIsGSTInclusive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        ValidationFailure failure = new ValidationFailure(propertyName, error, docHeader.AcCusInvoiceMID, "Invalid_YN");
                        context.AddFailure(failure);
                    });
                }
                // BEGIN Matching
                if (!String.IsNullOrEmpty(detRow.MatchIsActive))
                {
                	if (!(detRow.MatchIsActive == "Y" || detRow.MatchIsActive == "N"))
                    {
                        validator.RuleFor(r => r).Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("MatchIsActive");
                            string error = string.Format("MatchIsActive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            ValidationFailure failure = new ValidationFailure(propertyName, error, docHeader.AcCusInvoiceMID, "Invalid_YN");
                            context.AddFailure(failure);
                        });
                    }
                    else if (detRow.MatchIsActive == "Y")
                    {
                    	// The stored procedure gives the remaining matchable quantity for the
                    	// referenced document line. The line is identified by match type, document
                    	// number and item number.
                    	List<DocumentStockMatchInfo> docStockMatchInfo = Db.SqlList<DocumentStockMatchInfo>("EXEC dbo.pfGetDocumentStockMatchInfo @MatchType, @MatchDocumentNo, @MatchItemNo", new { MatchType = detRow.MatchType, MatchDocumentNo = detRow.MatchDocumentNo, MatchItemNo = detRow.MatchItemNo });

                        if (docStockMatchInfo.Count > 0)
                        {
							// Only the first returned row is compared. For example, a balance of 5
							// with a line quantity of 7 queues a QuantityOvermatched failure,
							// while a quantity of 5 passes.
							if (docStockMatchInfo[0].ItemBalanceQuantity < detRow.ItemQuantity)
                            {
                                validator.RuleFor(r => r).Custom((r, context) =>
                                {
                                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("QuantityOvermatched");
                                    string error = string.Format("Quantity overmatched. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}; Quantity Available for Matching: {3:n4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, docStockMatchInfo[0].ItemBalanceQuantity);
                                    ValidationFailure failure = new ValidationFailure(propertyName, error, docHeader.AcCusInvoiceMID, "QuantityOvermatched");
                                    context.AddFailure(failure);
                                });
                            }
                        }
                        else
                        {
                        	// No rows means the match reference was not found, so a
                        	// RecordNotExists failure names the match type and document number.
                        	validator.RuleFor(r => r).Custom((r, context) =>
                            {
                                string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("MatchInfoNotFound");
                                string error = string.Format("Match document not exists. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}. Match Document Type: {3}; Match Document Number {4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, detRow.MatchType, detRow.MatchDocumentNo);
                                ValidationFailure failure = new ValidationFailure(propertyName, error, docHeader.AcCusInvoiceMID, "RecordNotExists");
                                context.AddFailure(failure);
                            });
                        }
                    }
                }
                // END Matching
                vr = validator.Validate(request.CustomerInvoice);

                // Rules stay on the shared validator, so each pass re-runs the rules queued for
                // the header and for earlier lines. Those earlier rules passed already, otherwise
                // the method would have thrown, so in practice it is the current line's new rules
                // that stop processing here.
                if (!vr.IsValid)
                {
                    throw vr.ToException();
                }

                AcCusInvoiceD detail = new AcCusInvoiceD();
                // Each line gets a new GUID as its key. The item number given by the caller is
                // used for both ItemNo and the display order.
                detail.AcCusInvoiceDID = Guid.NewGuid().ToString();
                detail.AcCusInvoiceMID = docHeader.AcCusInvoiceMID;
                detail.ItemNo = detRow.ItemNo;
                detail.ItemDisplaySeq = detRow.ItemNo;
                detail.AcCompanyID = spmAcCompanyID;
                detail.AcStockID = detRow.AcStockID;
                detail.AcStockUOMID = detRow.AcStockUOMID;
                detail.ItemUnitPrice = detRow.ItemUnitPrice;
                detail.ItemQuantity = detRow.ItemQuantity;
                detail.ItemGrossTotal = detRow.ItemGrossTotal;
                detail.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                detail.ItemDiscountAmount = detRow.ItemDiscountAmount;
                detail.ItemTotalPrice = detRow.ItemTotalPrice;
                // As on the header, the rate is 1, so each Local line amount copies its document
                // amount.
                detail.ItemCurrencyRate = 1;
                detail.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                detail.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                detail.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                detail.ItemRemark1 = detRow.ItemRemark1;
                detail.ItemRemark2 = "";
                detail.AcSalesmanID = header.AcSalesmanID;
                detail.AcSalesmanID02 = "";
                // These match fields start from defaults and are overwritten from the request row
                // further down.
                detail.MatchIsActive = "N";
                detail.MatchType = "";
                detail.MatchDocumentNo = "";
                detail.MatchItemNo = 0;
                detail.CreateBy = spmDocumentCreator;
                detail.CreateDate = DateTime.Now;
                detail.EditBy = spmDocumentCreator;
                detail.EditDate = DateTime.Now;
                detail.Stamp = 0;
                detail.AcTaxID = detRow.AcTaxID;
                detail.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;
                detail.ItemIsCapitalGoods = "N";
                detail.ItemGSTPercent = detRow.ItemGSTPercent;
                detail.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
                detail.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
                detail.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
                detail.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                detail.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                detail.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                detail.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                detail.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                detail.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                detail.ItemGSTAmount = detRow.ItemGSTAmount;
                detail.ItemLocalGSTAmount = detRow.ItemGSTAmount;
                detail.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                detail.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                detail.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                detail.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                detail.ItemLocalTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                detail.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;

                // A negative quantity posts to a sales return account, and zero or more posts to a
                // sales account. The stock-level account is preferred and the company default is
                // the fallback. For example, a quantity of -2 with an empty stock return account
                // takes the company's AccountNoSalesReturn.
                if (detRow.ItemQuantity < 0)
                {
                    if (!String.IsNullOrEmpty(spdCompanyStock[0].AccountNoSalesReturn))
                    {
                        detail.AccountNoItem = spdCompanyStock[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        detail.AccountNoItem = spmCompanySetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(spdCompanyStock[0].AccountNoSales))
                    {
                        detail.AccountNoItem = spdCompanyStock[0].AccountNoSales;
                    }
                    else
                    {
                        detail.AccountNoItem = spmCompanySetting[0].AccountNoSales;
                    }
                }
                // The GST output account, department and job always come from the company
                // settings, not from the stock row.
                detail.AccountNoGST = spmCompanySetting[0].AccountNoGSTOutputControl;
                detail.AcAccountDepartmentID = spmCompanySetting[0].AcAccountDepartmentID;
                detail.AcAccountJobID = spmCompanySetting[0].AcAccountJobID;
                detail.AcTariffID = "";
                // The barcode comes from the stock lookup. For lines with blank stock and UOM IDs
                // it is whatever the blank row holds.
                detail.StockBarcode = spdCompanyStock[0].StockBarcode;
                detail.ItemRemark3 = "";

                // These checks replace the earlier defaults with the request's match values. A ""
                // from the request falls back to "N" or "".
                if (!String.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    detail.MatchIsActive = detRow.MatchIsActive;
                }
                else
                {
                    detail.MatchIsActive = "N";
                }
                if (!String.IsNullOrEmpty(detRow.MatchType))
                {
                    detail.MatchType = detRow.MatchType;
                }
                else
                {
                    detail.MatchType = "";
                }
                if (!String.IsNullOrEmpty(detRow.MatchDocumentNo))
                {
                    detail.MatchDocumentNo = detRow.MatchDocumentNo;
                }
                else
                {
                    detail.MatchDocumentNo = "";
                }
                // The match item number is copied as given, whether or not matching is active.
                detail.MatchItemNo = detRow.MatchItemNo;

                detailList.Add(detail);
            }
            // END Detail

            using (System.Data.IDbTransaction dbTrans = Db.OpenTransaction())
            {
                try
                {
                    // The header is saved before its lines, and all of them share the transaction.
                    // Either the whole invoice is stored or, on an error, none of it is.
                    Db.Save(header);

                    foreach (AcCusInvoiceD detail in detailList)
                    {
                        Db.Save(detail);
                    }
                    dbTrans.Commit();
                }
                catch (Exception ex)
                {
                    // After rollback, the database error message is placed inside a DocumentSaving
                    // failure and thrown as a validation error. The message shows the invoice
                    // number, two line breaks, then the exception text.
                    dbTrans.Rollback();
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                        string error = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusInvoiceMID, Environment.NewLine, ex.Message);
                        ValidationFailure failure = new ValidationFailure(propertyName, error, docHeader.AcCusInvoiceMID, "DocumentSaving");
                        context.AddFailure(failure);
                    });
                    vr = validator.Validate(request.CustomerInvoice);

                    if (!vr.IsValid)
                    {
                        throw vr.ToException();
                    }
                }
            }

            // The current step name is stored before each procedure runs. If one throws, the
            // failure message names the step that failed.
            string strPostingSteps = "";
            // Posting runs after the save transaction has committed, so a failure in any step
            // leaves the saved invoice in place and skips the steps after it.
            try
            {
                strPostingSteps = "Posting State";

                IDbCommand commandPostingState = Db.CreateCommand();
                // The posting state is reset first, before the matching, statement, GST, account,
                // member point and stock steps run in this order for the same invoice number.
                commandPostingState.CommandText = "EXEC dbo.pfPostCusInvoicePostingState @DocumentNumber, 'RESET'";
                commandPostingState.CommandType = CommandType.Text;
                commandPostingState.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                commandPostingState.ExecNonQuery();

                strPostingSteps = "Posting Matching";

                IDbCommand commandMatching = Db.CreateCommand();
                commandMatching.CommandText = "EXEC dbo.pfPostCusInvoiceMatching @DocumentNumber";
                commandMatching.CommandType = CommandType.Text;
                commandMatching.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                commandMatching.ExecNonQuery();

                strPostingSteps = "Posting Statement";

                IDbCommand commandStatement = Db.CreateCommand();
                commandStatement.CommandText = "EXEC dbo.pfPostCusInvoiceToStatement @DocumentNumber";
                commandStatement.CommandType = CommandType.Text;
                commandStatement.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                commandStatement.ExecNonQuery();

                strPostingSteps = "Posting GST";

                IDbCommand commandGST = Db.CreateCommand();
                commandGST.CommandText = "EXEC dbo.pfPostCusInvoiceGST @DocumentNumber";
                commandGST.CommandType = CommandType.Text;
                commandGST.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                commandGST.ExecNonQuery();

                strPostingSteps = "Posting Account";

                IDbCommand commandAccount = Db.CreateCommand();
                commandAccount.CommandText = "EXEC dbo.pfPostCusInvoiceAccount @DocumentNumber";
                commandAccount.CommandType = CommandType.Text;
                commandAccount.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                commandAccount.ExecNonQuery();

                strPostingSteps = "Posting Member Point";
                
                IDbCommand commandMemberPoint = Db.CreateCommand();
                commandMemberPoint.CommandText = "EXEC dbo.pfPostCusInvoiceMemberPoint @DocumentNumber";
                commandMemberPoint.CommandType = CommandType.Text;
                commandMemberPoint.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                commandMemberPoint.ExecNonQuery();

                strPostingSteps = "Posting Stock";

                IDbCommand commandStock = Db.CreateCommand();
                commandStock.CommandText = "EXEC dbo.pfPostCusInvoiceStock @DocumentNumber";
                commandStock.CommandType = CommandType.Text;
                commandStock.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                commandStock.ExecNonQuery();

                // The auto BOM stock step runs after the regular stock posting.
                strPostingSteps = "Posting Stock AUTO BOM";

                IDbCommand commandStockAutoBOM = Db.CreateCommand();
                commandStockAutoBOM.CommandText = "EXEC dbo.pfPostCusInvoiceStockAutoBOM @DocumentNumber";
                commandStockAutoBOM.CommandType = CommandType.Text;
                commandStockAutoBOM.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                commandStockAutoBOM.ExecNonQuery();

                #region Reinsert SQL Sync
                strPostingSteps = "Posting SQL Accounting Sync";

                IDbCommand commandSQLAccSync = Db.CreateCommand();
                // Any queued sync upload row for this invoice number is deleted as the last
                // posting step.
                commandSQLAccSync.CommandText = "DELETE AcSQLAccUploadCusInvoice WHERE DocumentNo = @DocumentNumber";
                commandSQLAccSync.CommandType = CommandType.Text;
                commandSQLAccSync.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                commandSQLAccSync.ExecNonQuery();
                #endregion
            }
            catch (Exception ex)
            {
                // A posting failure becomes a DocumentPosting validation error that names the
                // failed step, the invoice number and the exception text.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string error = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusInvoiceMID, Environment.NewLine, ex.Message);
                    ValidationFailure failure = new ValidationFailure(propertyName, error, docHeader.AcCusInvoiceMID, "DocumentPosting");
                    context.AddFailure(failure);
                });
                vr = validator.Validate(request.CustomerInvoice);

                if (!vr.IsValid)
                {
                    throw vr.ToException();
                }
            }

            resp.CustomerInvoice = new CustomerInvoiceSimple_GST_SGP();
            // The header is read back as the simple GST type by invoice number. The lines are
            // selected the same way and ordered by ItemNo, so the response reflects the stored and
            // posted data rather than the request.
            resp.CustomerInvoice.DocumentHeader = Db.Single<AcCusInvoiceMSimple_GST_SGP>(x => x.AcCusInvoiceMID == docHeader.AcCusInvoiceMID);
            resp.CustomerInvoice.DocumentDetails = Db.Select<AcCusInvoiceDSimple_GST_SGP>(o => o.AcCusInvoiceMID == docHeader.AcCusInvoiceMID).OrderBy(p => p.ItemNo).ToList();
            
            return resp;
        }
    }
}
