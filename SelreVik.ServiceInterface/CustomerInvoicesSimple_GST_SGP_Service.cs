/*
 * Creates one customer invoice with Singapore GST from a web request, then stores and posts it.
 * Rules are checked in stages. The request shape is checked first, then the header references
 * against the database, then each detail line in turn. Any failure throws before anything is
 * saved. Next, the header and one row per line are built: ledger accounts come from the company
 * settings and the stock records, and totals are summed from the lines. These rows are saved in
 * one transaction, and a fixed chain of stored procedures posts the document. The response is the
 * stored invoice, read back from the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ServiceStack;
using ServiceStack.FluentValidation.Results;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.Types.CustomerInvoice;


namespace SelreVik.ServiceInterface
{
    using SelreVik.ServiceModel.Types.CustomerInvoice;
    /// <summary>
    /// Callers must be signed in, and the single Post method also requires the add permission on
    /// customer invoice transactions.
    /// </summary>
    [Authenticate]
    public class CustomerInvoicesSimple_GST_SGP_Service : Service
    {
		private const int PageCount = 20;

		/// <summary>
		/// Handles the create request and runs its stages strictly in order. Validation, building
		/// the rows, finding deposit links, saving, posting and reading back all depend on state
		/// set by the stage before. A throw at any stage before the save leaves no rows written.
		/// </summary>
		[RequiredPermission("CustomerInvoice-Transaction.ADD")]
		public object Post(CreateCustomerInvoiceSimple_GST_SGP request)
		{
			// Gives commands on this connection a 600-second timeout. This covers the lookups, the
			// saves and the posting procedures that run later in this method.
			OrmLiteConfig.SetCommandTimeout(Db, 600);
			// Maps the request's header and detail types into the simple GST shapes. These two
			// objects are the input read for the rest of the method.
			var docHeader = request.CustomerInvoice.DocumentHeader.ConvertTo<AcCusInvoiceMSimple_GST_SGP>();
            var docDetails = request.CustomerInvoice.DocumentDetails.ConvertTo<List<AcCusInvoiceDSimple_GST_SGP>>();

			// These are the storage rows that get filled field by field and later saved. The
			// header is one object, and the details list gets one entry per request line.
			AcCusInvoiceM dbDocHeader = new AcCusInvoiceM();
			List<AcCusInvoiceD> dbDocDetailsList = new List<AcCusInvoiceD>();

            // The add validator checks the request object itself, with no database access, so a
            // badly formed request fails here before any query runs.
            CustomerInvoiceSimple_GST_SGP_Add_Validator baseValidator = new CustomerInvoiceSimple_GST_SGP_Add_Validator();
            ValidationResult result = new ValidationResult();
            result = baseValidator.Validate(request.CustomerInvoice);

            if (!result.IsValid)
            {
                throw result.ToException();
            }

            // Rules are added to this validator only when a check has already failed, and each
            // rule adds exactly one failure when Validate runs. Rules stay registered for every
            // later Validate call. So whenever Validate is called after a rule was added, the
            // result is invalid and the method throws.
            CustomerInvoiceSimple_GST_SGP_Validator customValidator = new CustomerInvoiceSimple_GST_SGP_Validator();
			
			#region Check for Duplicate record

			// ExecuteScalar returns the first column of the first row, or null when no row
			// matches. Because the query selects the constant 1, a non-null value means an invoice
			// with this ID is already stored.
			IDbCommand dbCmdDuplicateX = Db.CreateCommand();
			dbCmdDuplicateX.CommandText = "SELECT 1 As Record FROM AcCusInvoiceM WHERE AcCusInvoiceMID = @AcCusInvoiceMID";
			dbCmdDuplicateX.CommandType = CommandType.Text;
            IDbDataParameter dbParamDuplicateX = Db.CreateParam("AcCusInvoiceMID", docHeader.AcCusInvoiceMID);
			dbCmdDuplicateX.Parameters.Add(dbParamDuplicateX);
			object oDuplicatedRecordX = dbCmdDuplicateX.ExecuteScalar();

			if (oDuplicatedRecordX != null)
			{
                // The failure is only recorded when Validate runs later. It carries the invoice
                // number as the attempted value and "RecordExists" as the error code.
                customValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var msg = String.Format("Record already exists. Invoice Number: {0}", docHeader.AcCusInvoiceMID);
                    var validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcCusInvoiceMID, "RecordExists");
                    context.AddFailure(validationFailure);
                });
			}

			#endregion

			#region Validation - Check if fields exists

			// The location must exist. Later, the company ID is read from this same location row.
			IDbCommand dbCmdExists = Db.CreateCommand();
			dbCmdExists.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
			dbCmdExists.CommandType = CommandType.Text;
            IDbDataParameter dbParamAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
			dbCmdExists.Parameters.Add(dbParamAcLocationID);
			object oExists = dbCmdExists.ExecuteScalar();

			if (oExists == null)
			{
                customValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var msg = String.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcCusInvoiceMID, "RecordNotExists");
                    context.AddFailure(validationFailure);
                });
			}

			// The customer must exist. The later reads of the customer's currency, term and
			// default salesman take the first row without checking the count, and this check is
			// what guarantees that row is there.
			IDbCommand dbCmdExists2 = Db.CreateCommand();
			dbCmdExists2.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
			dbCmdExists2.CommandType = CommandType.Text;
            IDbDataParameter dbParamAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID);
			dbCmdExists2.Parameters.Add(dbParamAcCustomerID);
			object oExists2 = dbCmdExists2.ExecuteScalar();

			if (oExists2 == null)
			{
                customValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var msg = String.Format("Customer not exists. Customer ID: {0}", docHeader.AcCustomerID);
                    var validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcCusInvoiceMID, "RecordNotExists");
                    context.AddFailure(validationFailure);
                });
			}

			// Set to true only when the request supplies a salesman. Then that ID is checked and
			// used. When the request has null, the customer's default salesman is used instead. An
			// empty string is not null, so it goes through the existence check.
			bool useSalesmanFromDBFlag = false;

			if (docHeader.AcSalesmanID == null)
			{
				useSalesmanFromDBFlag = false;
			}
			else
			{
				useSalesmanFromDBFlag = true;

				IDbCommand dbCmdExists3 = Db.CreateCommand();
				dbCmdExists3.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
				dbCmdExists3.CommandType = CommandType.Text;
                IDbDataParameter dbParamAcSalesmanID = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID);
				dbCmdExists3.Parameters.Add(dbParamAcSalesmanID);
				object oExists3 = dbCmdExists3.ExecuteScalar();

				if (oExists3 == null)
				{
                    customValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = String.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        var validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcCusInvoiceMID, "RecordNotExists");
                        context.AddFailure(validationFailure);
                    });
				}
			}

            #endregion

            #region Validation - Others

            // Only the exact uppercase strings "Y" and "N" pass. Lowercase, empty and null values
            // all add a failure.
            if (docHeader.IsEnableGST != "Y" && docHeader.IsEnableGST != "N")
            {
                customValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsEnableGST");
                    var msg = String.Format("IsEnableGST value provided must be Y/N. Invoice Number: {0}", docHeader.AcCusInvoiceMID);
                    var validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcCusInvoiceMID, "Invalid_YN");
                    context.AddFailure(validationFailure);
                });
            }

            // All header rules are evaluated in this one call. A caller therefore gets every
            // header failure together, such as a duplicate invoice plus a missing customer, before
            // any detail line is examined.
            result = customValidator.Validate(request.CustomerInvoice);

            if (!result.IsValid)
            {
                throw result.ToException();
            }

            #endregion

			#region Build Master Posting Table

			// Takes the company from the chosen location. The company ID then selects the system
			// settings and limits the stock lookups for each line.
			IDbDataParameter dbParamGetAcCompanyID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
			string AcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", dbParamGetAcCompanyID);
			string AcProgramID = "WEB API";

			// The company settings supply the default trade debtor, sales, sales return, tax,
			// discount and GST output accounts, plus the department and job. The header and every
			// detail read the first row returned.
			List<AcCompanySystemSetting> dbAcCompanySystemSetting = null;
			IDbDataParameter dbParamAcCompanyIDX = Db.CreateParam("AcCompanyID", AcCompanyID, null, DbType.String);
            dbAcCompanySystemSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", dbParamAcCompanyIDX);

			List<AcCustomer> dbAcCustomer = null;
			IDbDataParameter dbParamAcCustomerIDX = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID, null, DbType.String);
			dbAcCustomer = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", dbParamAcCustomerIDX);

			dbDocHeader.AcAccountDepartmentID = dbAcCompanySystemSetting[0].AcAccountDepartmentID;
			dbDocHeader.AcAccountJobID = dbAcCompanySystemSetting[0].AcAccountJobID;
			dbDocHeader.AcCompanyID = AcCompanyID;
			dbDocHeader.AccountNoDiscount = dbAcCompanySystemSetting[0].AccountNoSalesDiscount;
			dbDocHeader.AccountNoTax = dbAcCompanySystemSetting[0].AccountNoSalesTax;
			dbDocHeader.AccountNoTrade = dbAcCompanySystemSetting[0].AccountNoTradeDebtorControl;
			dbDocHeader.AcCountryID = "";
			// Currency and payment term always come from the customer record, not from the
			// request.
			dbDocHeader.AcCurrencyID = dbAcCustomer[0].AcCurrencyID;
			dbDocHeader.AcCusInvoiceMID = docHeader.AcCusInvoiceMID;
			dbDocHeader.AcCustomerID = docHeader.AcCustomerID;
			dbDocHeader.AcLocationID = docHeader.AcLocationID;

			if (useSalesmanFromDBFlag)
			{
				dbDocHeader.AcSalesmanID = docHeader.AcSalesmanID;
			}
			else
			{
				dbDocHeader.AcSalesmanID = dbAcCustomer[0].AcSalesmanID;
			}

			dbDocHeader.AcTermID = dbAcCustomer[0].AcTermID;
			dbDocHeader.CreateBy = AcProgramID;
			dbDocHeader.CreateDate = DateTime.Now;
			// The rate is fixed at 1, so every local amount below is the same value as its
			// document amount.
			dbDocHeader.CurrencyRate = 1;
            // The header totals are sums over the request lines. For example, item total prices of
            // 100.00 and 50.25 with GST of 9.00 and 4.52 give a net amount of 163.77. A cent
            // balance of -0.02 then makes the final amount 163.75. With no lines, every sum is 0.
            dbDocHeader.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            dbDocHeader.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            dbDocHeader.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            dbDocHeader.DocumentNetAmount = dbDocHeader.DocumentItemTotalPrice + docDetails.Sum(item => item.ItemGSTAmount);
			dbDocHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
			dbDocHeader.DocumentFinalAmount = dbDocHeader.DocumentNetAmount + dbDocHeader.DocumentCentBalance;
			// Dropping the time part makes the date an exact day. That day is the date the
			// tax-rate lookup compares against, and it is also used for both e-invoice date
			// fields.
			dbDocHeader.DocumentDate = docHeader.DocumentDate.Date;
			dbDocHeader.EInvoiceDate = dbDocHeader.EInvoiceDateTime = dbDocHeader.DocumentDate;
			dbDocHeader.DocumentDiscountAmount = 0;
			dbDocHeader.DocumentDiscountType = "";
            dbDocHeader.DocumentItemDiscountAmountWithGST = docDetails.Sum(item => item.ItemDiscountAmountWithGST);
            dbDocHeader.DocumentItemDiscountAmountWithoutGST = docDetails.Sum(item => item.ItemDiscountAmountWithoutGST);
            dbDocHeader.DocumentItemGrossTotalWithGST = docDetails.Sum(item => item.ItemGrossTotalWithGST);
            dbDocHeader.DocumentItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemGrossTotalWithoutGST);
            dbDocHeader.DocumentItemGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
            // The local GST total repeats the document GST sum because the currency rate is 1.
            dbDocHeader.DocumentItemLocalGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
            dbDocHeader.DocumentItemTotalPriceWithGST = docDetails.Sum(item => item.ItemTotalPriceWithGST);
            dbDocHeader.DocumentItemTotalPriceWithoutGST = docDetails.Sum(item => item.ItemTotalPriceWithoutGST);
            dbDocHeader.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
			dbDocHeader.DocumentLocalDiscountAmount = 0;
			dbDocHeader.DocumentLocalFinalAmount = dbDocHeader.DocumentFinalAmount;
			dbDocHeader.DocumentLocalItemDiscountTotalWithGST = dbDocHeader.DocumentItemDiscountAmountWithGST;
			dbDocHeader.DocumentLocalItemDiscountTotalWithoutGST = dbDocHeader.DocumentItemDiscountAmountWithoutGST;
			dbDocHeader.DocumentLocalItemGrossTotal = dbDocHeader.DocumentItemGrossTotal;
			dbDocHeader.DocumentLocalItemGrossTotalWithGST = dbDocHeader.DocumentItemGrossTotalWithGST;
			dbDocHeader.DocumentLocalItemGrossTotalWithoutGST = dbDocHeader.DocumentItemGrossTotalWithoutGST;
			dbDocHeader.DocumentLocalItemTotalPrice = dbDocHeader.DocumentItemTotalPrice;
			dbDocHeader.DocumentLocalNetAmount = dbDocHeader.DocumentNetAmount;
			dbDocHeader.DocumentNote = "";
			dbDocHeader.DocumentRemark = docHeader.DocumentRemark;
			dbDocHeader.DocumentYourReference = docHeader.DocumentYourReference;
			dbDocHeader.EditBy = AcProgramID;
			dbDocHeader.EditDate = DateTime.Now;
			dbDocHeader.ExportDeclarationNumber = "";
			dbDocHeader.ExtraRemark1 = docHeader.ExtraRemark1;
			dbDocHeader.ExtraRemark2 = docHeader.ExtraRemark2;
			dbDocHeader.ExtraRemark3 = docHeader.ExtraRemark3;
			dbDocHeader.ExtraRemark4 = docHeader.ExtraRemark4;
			dbDocHeader.IsCancel = "N";
			dbDocHeader.IsEnableGST = docHeader.IsEnableGST;
			dbDocHeader.IsEnableSLT = "N";
			dbDocHeader.IsEnableSVT = "N";
			dbDocHeader.IsRoundCent = "Y";
			dbDocHeader.RefDocumentNo = docHeader.RefDocumentNo;
			dbDocHeader.ShipToAddress1 = docHeader.ShipToAddress1;
			dbDocHeader.ShipToAddress2 = docHeader.ShipToAddress2;
			dbDocHeader.ShipToAddress3 = docHeader.ShipToAddress3;
			dbDocHeader.ShipToAddress4 = docHeader.ShipToAddress4;
			dbDocHeader.ShipToAttention = docHeader.ShipToAttention;
			dbDocHeader.ShipToContact1 = docHeader.ShipToContact1;
			dbDocHeader.ShipToContact2 = docHeader.ShipToContact2;
			dbDocHeader.ShipToFax = docHeader.ShipToFax;
			dbDocHeader.ShipToPhone1 = docHeader.ShipToPhone1;
			dbDocHeader.ShipToPhone2 = docHeader.ShipToPhone2;
			dbDocHeader.ShipToRemark = docHeader.ShipToRemark;
			dbDocHeader.ShipToShipVia = docHeader.ShipToShipVia;
			dbDocHeader.SSTExemptionCertNumber = "";
			dbDocHeader.Stamp = 0;
			dbDocHeader.SubCompanyActionBy = "";
			dbDocHeader.SubCompanyIsImport = "N";
			// Unlike the create and edit stamps, this uses Today, which has no time part.
			dbDocHeader.SubCompanyActionDate = DateTime.Today;
			// These placeholders are replaced once the deposit lookup runs after all lines are
			// built.
			dbDocHeader.IsDepositTransaction = "";
			dbDocHeader.AcCusSalesOrderMID = "";

			#endregion

			#region Validation 2

            // Each line is validated and then turned into a storage row before the next line is
            // looked at. The first line with a failure ends the request, and the lines after it
            // are not checked.
            foreach (AcCusInvoiceDSimple_GST_SGP detRow in docDetails)
            {
                #region Clear null String value

                // Null match fields are set to defaults here. After this, the later empty-string
                // tests on MatchIsActive only skip the match checks when the caller sent an empty
                // string.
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

                #endregion

                #region Validation

                List<Acvw_AcStockCompany> dbAcStockCompany = new List<Acvw_AcStockCompany>();

                // A line with both stock ID and UOM ID empty gets a blank placeholder row instead
                // of a lookup. The count is then 1, so it passes the stock check and indexing the
                // first row works. Its account fields are null, so the company's default accounts
                // are used.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany dbAcStockCompanyX = new Acvw_AcStockCompany();
                    dbAcStockCompany.Add(dbAcStockCompanyX);
                }
                else
                {
                    IDbDataParameter dbParamGetAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                    IDbDataParameter dbParamGetAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);
                    // Reuses the company parameter created for the settings query to bind
                    // @AcCompanyID. The stock view row supplies the barcode and any stock-specific
                    // sales and sales return accounts.
                    dbAcStockCompany = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", dbParamAcCompanyIDX, dbParamGetAcStockID, dbParamGetAcStockUOMID);
                }


                if (dbAcStockCompany.Count == 0)
                {
                    customValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = String.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcCusInvoiceMID, "RecordNotExists");
                        context.AddFailure(validationFailure);
                    });
                }

                List<AcTaxEffectiveAs> dbAcTaxEffectiveAs = null;

                // The tax code is checked only when one is given. It must have a rate whose
                // effective range includes the document date at both ends, and the rate must
                // belong to a system tax for country "SGP". A rate whose EffectiveTo equals the
                // document date still qualifies, because the date has no time part.
                if (!String.IsNullOrEmpty(detRow.AcTaxID))
                {
                    IDbDataParameter dbParamGetAcTaxID = Db.CreateParam("AcTaxID", detRow.AcTaxID, null, DbType.String);
                    IDbDataParameter dbParamGetDocumentDate = Db.CreateParam("DocumentDate", dbDocHeader.DocumentDate, null, DbType.DateTime);
                    IDbDataParameter dbParamGetAcCountryID = Db.CreateParam("AcCountryID", "SGP", null, DbType.String);
                    dbAcTaxEffectiveAs = Db.SqlList<AcTaxEffectiveAs>("SELECT a.AcTaxID, a.TaxPercent FROM AcTaxEffectiveAs a JOIN AcTax t ON t.AcTaxID = a.AcTaxID JOIN AcSystemTax s ON s.AcSystemTaxID = t.AcSystemTaxID WHERE a.AcTaxID = @AcTaxID AND a.EffectiveFrom <= @DocumentDate AND a.EffectiveTo >= @DocumentDate AND s.AcCountryID = @AcCountryID ", dbParamGetAcTaxID, dbParamGetDocumentDate, dbParamGetAcCountryID);

                    if (dbAcTaxEffectiveAs.Count == 0)
                    {
                        customValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var msg = String.Format("Tax Code not exists as at document date {0}. Tax Code: {1}", docHeader.DocumentDate.ToString("yyyy/MM/dd"), detRow.AcTaxID);
                            var validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcCusInvoiceMID, "RecordNotExists");
                            context.AddFailure(validationFailure);
                        });
                    }
                }

                // Unlike the match flag, this field gets no default, so null fails this Y/N test.
                if (detRow.ItemIsGSTInclusive != "Y" && detRow.ItemIsGSTInclusive != "N")
                {
                    customValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("ItemIsGSTInclusive");
                        var msg = String.Format("ItemIsGSTInclusive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcCusInvoiceMID, "Invalid_YN");
                        context.AddFailure(validationFailure);
                    });
                }

                // Match checks apply only when the line asks to match. With "Y", the procedure
                // returns the matched document line, and only its first row is used.
                if (!String.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    if (detRow.MatchIsActive != "Y" && detRow.MatchIsActive != "N")
                    {
                        customValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("MatchIsActive");
                            var msg = String.Format("MatchIsActive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            var validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcCusInvoiceMID, "Invalid_YN");
                            context.AddFailure(validationFailure);
                        });
                    }
                    else
                    {
                        if (detRow.MatchIsActive == "Y")
                        {
                            List<DocumentStockMatchInfo> docStockMatchInfo = Db.SqlList<DocumentStockMatchInfo>("EXEC dbo.pfGetDocumentStockMatchInfo @MatchType, @MatchDocumentNo, @MatchItemNo"
                                                                                                                    , new { MatchType = detRow.MatchType
                                                                                                                            , MatchDocumentNo = detRow.MatchDocumentNo
                                                                                                                            , MatchItemNo = detRow.MatchItemNo });
                            if (docStockMatchInfo.Count > 0)
                            {
                                // The line may not take more than the matched line still has open.
                                // For example, a balance of 5 with a quantity of 8 adds an
                                // "overmatched" failure, while a quantity of exactly 5 passes.
                                if (docStockMatchInfo[0].ItemBalanceQuantity < detRow.ItemQuantity)
                                {
                                    customValidator.RuleFor(r => r).Custom((r, context) =>
                                    {
                                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("QuantityOvermatched");
                                        var msg = String.Format("Quantity overmatched. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}; Quantity Available for Matching: {3:n4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, docStockMatchInfo[0].ItemBalanceQuantity);
                                        var validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcCusInvoiceMID, "QuantityOvermatched");
                                        context.AddFailure(validationFailure);
                                    });
                                }
                            }
                            else
                            {
                                // The procedure returned no row for this match type, document
                                // number and item number, so the line has nothing to match
                                // against.
                                customValidator.RuleFor(r => r).Custom((r, context) =>
                                {
                                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("MatchInfoNotFound");
                                    var msg = String.Format("Match document not exists. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}. Match Document Type: {3}; Match Document Number {4}", detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, detRow.MatchType, detRow.MatchDocumentNo);
                                    var validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcCusInvoiceMID, "RecordNotExists");
                                    context.AddFailure(validationFailure);
                                });
                            }
                        }
                    }
                }

                // This checks the rules added for this line together with any added earlier. Since
                // earlier lines passed, a failure here always belongs to the current line.
                result = customValidator.Validate(request.CustomerInvoice);

                if (!result.IsValid)
                {
                    throw result.ToException();
                }

                #endregion

                #region Build Detail pair K:V

                AcCusInvoiceD dbDocDetails = new AcCusInvoiceD();
                // Each detail row gets a new GUID as its key. The display sequence copies the
                // caller's item number.
                dbDocDetails.AcCusInvoiceDID = Guid.NewGuid().ToString();
                dbDocDetails.AcCusInvoiceMID = docHeader.AcCusInvoiceMID;
                dbDocDetails.ItemNo = detRow.ItemNo;
                dbDocDetails.ItemDisplaySeq = detRow.ItemNo;
                dbDocDetails.AcCompanyID = AcCompanyID;
                dbDocDetails.AcStockID = detRow.AcStockID;
                dbDocDetails.AcStockUOMID = detRow.AcStockUOMID;
                dbDocDetails.ItemUnitPrice = detRow.ItemUnitPrice;
                dbDocDetails.ItemQuantity = detRow.ItemQuantity;
                dbDocDetails.ItemGrossTotal = detRow.ItemGrossTotal;
                // Stores the text form of the discount amount in the discount-type field.
                dbDocDetails.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                dbDocDetails.ItemDiscountAmount = detRow.ItemDiscountAmount;
                dbDocDetails.ItemTotalPrice = detRow.ItemTotalPrice;
                dbDocDetails.ItemCurrencyRate = 1;
                dbDocDetails.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                dbDocDetails.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                dbDocDetails.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                dbDocDetails.ItemRemark1 = detRow.ItemRemark1;
                dbDocDetails.ItemRemark2 = "";
                // Every line takes the salesman already chosen for the header, either the one from
                // the request or the customer's default.
                dbDocDetails.AcSalesmanID = dbDocHeader.AcSalesmanID;
                dbDocDetails.AcSalesmanID02 = "";
                dbDocDetails.MatchIsActive = "N";
                dbDocDetails.MatchType = "";
                dbDocDetails.MatchDocumentNo = "";
                dbDocDetails.MatchItemNo = 0;
                dbDocDetails.CreateBy = AcProgramID;
                dbDocDetails.CreateDate = DateTime.Now;
                dbDocDetails.EditBy = AcProgramID;
                dbDocDetails.EditDate = DateTime.Now;
                dbDocDetails.Stamp = 0;
                dbDocDetails.AcTaxID = detRow.AcTaxID;
                dbDocDetails.ItemIsGSTInclusive = detRow.ItemIsGSTInclusive;
                dbDocDetails.ItemIsCapitalGoods = "N";
                dbDocDetails.ItemGSTPercent = detRow.ItemGSTPercent;
                dbDocDetails.ItemUnitPriceInput = detRow.ItemUnitPriceInput;
                dbDocDetails.ItemUnitPriceWithGST = detRow.ItemUnitPriceWithGST;
                dbDocDetails.ItemUnitPriceWithoutGST = detRow.ItemUnitPriceWithoutGST;
                dbDocDetails.ItemGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                dbDocDetails.ItemGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                dbDocDetails.ItemDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                dbDocDetails.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                dbDocDetails.ItemTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                dbDocDetails.ItemTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;
                dbDocDetails.ItemGSTAmount = detRow.ItemGSTAmount;
                dbDocDetails.ItemLocalGSTAmount = detRow.ItemGSTAmount;
                dbDocDetails.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotalWithGST;
                dbDocDetails.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotalWithoutGST;
                dbDocDetails.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmountWithGST;
                dbDocDetails.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmountWithoutGST;
                dbDocDetails.ItemLocalTotalPriceWithGST = detRow.ItemTotalPriceWithGST;
                dbDocDetails.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPriceWithoutGST;

				// A negative quantity is treated as a return and posts to a sales return account.
				// For example, quantity -2 on a stock row whose return account is empty uses the
				// company's sales return account. Quantity 0 takes the sales branch.
				if (detRow.ItemQuantity < 0)
				{
					if (!string.IsNullOrEmpty(dbAcStockCompany[0].AccountNoSalesReturn))
					{
						dbDocDetails.AccountNoItem = dbAcStockCompany[0].AccountNoSalesReturn;
					}
					else
					{
						dbDocDetails.AccountNoItem = dbAcCompanySystemSetting[0].AccountNoSalesReturn;
					}
				}
				else
				{
					if (!string.IsNullOrEmpty(dbAcStockCompany[0].AccountNoSales))
					{
						dbDocDetails.AccountNoItem = dbAcStockCompany[0].AccountNoSales;
					}
					else
					{
						dbDocDetails.AccountNoItem = dbAcCompanySystemSetting[0].AccountNoSales;
					}
				}

				// The GST account, department and job always come from the company settings,
				// whatever stock the line has.
				dbDocDetails.AccountNoGST = dbAcCompanySystemSetting[0].AccountNoGSTOutputControl;
				dbDocDetails.AcAccountDepartmentID = dbAcCompanySystemSetting[0].AcAccountDepartmentID;
				dbDocDetails.AcAccountJobID = dbAcCompanySystemSetting[0].AcAccountJobID;
				dbDocDetails.AcTariffID = "";
				// For the blank placeholder row, the barcode is null.
				dbDocDetails.StockBarcode = dbAcStockCompany[0].StockBarcode;
				dbDocDetails.ItemRemark3 = "";

				// These replace the blank match values set a few lines above with the caller's
				// values, so matching lines keep their type, document and item number.
				if (!String.IsNullOrEmpty(detRow.MatchIsActive))
				{
					dbDocDetails.MatchIsActive = detRow.MatchIsActive;
				}
				else
				{
					dbDocDetails.MatchIsActive = "N";
				}

				if (!String.IsNullOrEmpty(detRow.MatchType))
				{
					dbDocDetails.MatchType = detRow.MatchType;
				}
				else
				{
					dbDocDetails.MatchType = "";
				}

				if (!String.IsNullOrEmpty(detRow.MatchDocumentNo))
				{
					dbDocDetails.MatchDocumentNo = detRow.MatchDocumentNo;
				}
				else
				{
					dbDocDetails.MatchDocumentNo = "";
				}

				dbDocDetails.MatchItemNo = detRow.MatchItemNo;

				dbDocDetailsList.Add(dbDocDetails);

                #endregion
			}

			#endregion

            #region Find Deposit Transactions

            // A document starts as not a deposit. It is marked as one only if one of the two
            // lookups below finds a deposit sales order.
            dbDocHeader.IsDepositTransaction = "N";
            dbDocHeader.AcCusSalesOrderMID = "";

            // Search for Customer Delivery Order
            var deliveryOrderMatch = dbDocDetailsList.FirstOrDefault(d => d.MatchIsActive == "Y" 
                                                                       && d.MatchType == "Delivery Order");

            // Only the first line matched to a delivery order is considered. Its delivery order
            // line must itself be matched to a sales order line.
            if (deliveryOrderMatch != null)
            {
                var deliveryOrderNumber = deliveryOrderMatch.MatchDocumentNo;
                var deliveryOrderItemNo = deliveryOrderMatch.MatchItemNo;

                var sbDeliveryOrderSql = new StringBuilder();

                // Walks from the delivery order line to the sales order line it matched. A row
                // comes back only when that sales order is flagged as a deposit transaction.
                sbDeliveryOrderSql.AppendLine(@"SELECT som.IsDepositTransaction
                                           ,som.AcCusSalesOrderMID
                                     FROM AcCusDeliveryOrderM dom
                                        JOIN AcCusDeliveryOrderD dod
                                            ON dod.AcCusDeliveryOrderMID = dom.AcCusDeliveryOrderMID
                                        JOIN AcCusSalesOrderM som
                                            ON som.AcCusSalesOrderMID = dod.MatchDocumentNo
                                        JOIN AcCusSalesOrderD sod
                                            ON sod.AcCusSalesOrderMID = som.AcCusSalesOrderMID
                                                AND sod.AcCusSalesOrderMID = dod.MatchDocumentNo
                                                AND sod.ItemNo = dod.MatchItemNo
                                     WHERE dom.AcCusDeliveryOrderMID = @AcCusDeliveryOrderMID
                                        AND dod.MatchIsActive = 'Y'
                                        AND dod.MatchType = 'Sales Order'
                                        AND dod.ItemNo = @DeliveryOrderItemNo
                                        AND som.IsDepositTransaction = 'Y' ");

                // The anonymous object's property names bind the @AcCusDeliveryOrderMID and
                // @DeliveryOrderItemNo parameters.
                List<AcCusSalesOrderM> dbAcCusSalesOrderM = Db.SqlList<AcCusSalesOrderM>(sbDeliveryOrderSql.ToString(), new
                {
                    AcCusDeliveryOrderMID = deliveryOrderNumber
                    ,
                    DeliveryOrderItemNo = deliveryOrderItemNo
                });

                if (dbAcCusSalesOrderM.Count > 0)
                {
                    dbDocHeader.IsDepositTransaction = dbAcCusSalesOrderM[0].IsDepositTransaction;
                    dbDocHeader.AcCusSalesOrderMID = dbAcCusSalesOrderM[0].AcCusSalesOrderMID;
                }

            }


            // Only the first line matched directly to a sales order is considered. This lookup
            // runs after the delivery order one, so when both find a deposit order, this result
            // overwrites the earlier one.
            AcCusInvoiceD salesOrderMatch = dbDocDetailsList.FirstOrDefault(d => d.MatchIsActive == "Y" && d.MatchType == "Sales Order");

            if (salesOrderMatch != null)
            {
                var salesOrderNumber = salesOrderMatch.MatchDocumentNo;
                var salesOrderItemNo = salesOrderMatch.MatchItemNo;

                var sbSalesOrderSql = new StringBuilder();

                // Returns a row only when the sales order is a deposit transaction and has a line
                // with the matched item number.
                sbSalesOrderSql.AppendLine(@"SELECT som.IsDepositTransaction
                                           ,som.AcCusSalesOrderMID
                                     FROM AcCusSalesOrderM som
                                        JOIN AcCusSalesOrderD sod
                                            ON sod.AcCusSalesOrderMID = som.AcCusSalesOrderMID
                                     WHERE som.AcCusSalesOrderMID = @AcCusSalesOrderMID
                                        AND som.IsDepositTransaction = 'Y' 
                                        AND sod.ItemNo = @SalesOrderItemNo ");

                List<AcCusSalesOrderM> dbAcCusSalesOrderM = Db.SqlList<AcCusSalesOrderM>(sbSalesOrderSql.ToString(), new
                {
                    AcCusSalesOrderMID = salesOrderNumber
                    ,
                    SalesOrderItemNo = salesOrderItemNo
                });

                if (dbAcCusSalesOrderM.Count > 0)
                {
                    dbDocHeader.IsDepositTransaction = dbAcCusSalesOrderM[0].IsDepositTransaction;
                    dbDocHeader.AcCusSalesOrderMID = dbAcCusSalesOrderM[0].AcCusSalesOrderMID;
                }
            }

            #endregion

			#region Save Document Record

			// The header and all detail rows are written in one transaction, so a failed save
			// leaves none of them stored.
			IDbTransaction dbTran = Db.OpenTransaction();

			try
			{
				// OrmLite's Save inserts the row, or updates it when its primary key already
				// exists.
				Db.Save<AcCusInvoiceM>(dbDocHeader);

				foreach (AcCusInvoiceD dbDocDetail in dbDocDetailsList)
				{
					Db.Save<AcCusInvoiceD>(dbDocDetail);
				}

				dbTran.Commit();
			}
			catch (Exception ex)
			{
				// After the rollback, the only rule added so far is this saving failure, because
				// every earlier check passed. Validate therefore always fails and the method
				// throws with the database error text, and nothing is posted.
				dbTran.Rollback();

                customValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var msg = String.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcCusInvoiceMID, Environment.NewLine, ex.Message);
                    var validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcCusInvoiceMID, "DocumentSaving");
                    context.AddFailure(validationFailure);
                });
                result = customValidator.Validate(request.CustomerInvoice);

                if (!result.IsValid)
                {
                    throw result.ToException();
                }
			}

			#endregion

			#region Post Document

			// Holds the name of the step about to run, so a failure message can say which step
			// failed.
			string strPostingSteps = "";

			try
			{
				// The first procedure is passed 'RESET' for the posting state. After it, the
				// procedures run in a fixed order, each taking only the document number.
				strPostingSteps = "Posting State";
				// These commands run after the commit and outside any transaction opened here. A
				// failure at a later step leaves the saved invoice and the effects of the earlier
				// steps in place.
				IDbCommand dbCmdPS = Db.CreateCommand();
				dbCmdPS.CommandText = "EXEC dbo.pfPostCusInvoicePostingState @DocumentNumber, 'RESET'";
				dbCmdPS.CommandType = CommandType.Text;
				dbCmdPS.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
				dbCmdPS.ExecNonQuery();

                strPostingSteps = "Posting Matching";
                IDbCommand dbCmdM = Db.CreateCommand();
                dbCmdM.CommandText = "EXEC dbo.pfPostCusInvoiceMatching @DocumentNumber";
                dbCmdM.CommandType = CommandType.Text;
                dbCmdM.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                dbCmdM.ExecNonQuery();

                strPostingSteps = "Posting Statement";
				IDbCommand dbCmdST = Db.CreateCommand();
				dbCmdST.CommandText = "EXEC dbo.pfPostCusInvoiceToStatement @DocumentNumber";
				dbCmdST.CommandType = CommandType.Text;
				dbCmdST.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
				dbCmdST.ExecNonQuery();

				strPostingSteps = "Posting GST";
				IDbCommand dbCmdGST = Db.CreateCommand();
				dbCmdGST.CommandText = "EXEC dbo.pfPostCusInvoiceGST @DocumentNumber";
				dbCmdGST.CommandType = CommandType.Text;
				dbCmdGST.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
				dbCmdGST.ExecNonQuery();

				strPostingSteps = "Posting Account";
				IDbCommand dbCmdAT = Db.CreateCommand();
				dbCmdAT.CommandText = "EXEC dbo.pfPostCusInvoiceAccount @DocumentNumber";
				dbCmdAT.CommandType = CommandType.Text;
				dbCmdAT.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
				dbCmdAT.ExecNonQuery();

                strPostingSteps = "Posting Member Point";
                IDbCommand dbCmdMP = Db.CreateCommand();
                dbCmdMP.CommandText = "EXEC dbo.pfPostCusInvoiceMemberPoint @DocumentNumber";
                dbCmdMP.CommandType = CommandType.Text;
                dbCmdMP.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                dbCmdMP.ExecNonQuery();

                strPostingSteps = "Posting Stock";
				IDbCommand dbCmdSK = Db.CreateCommand();
				dbCmdSK.CommandText = "EXEC dbo.pfPostCusInvoiceStock @DocumentNumber";
				dbCmdSK.CommandType = CommandType.Text;
				dbCmdSK.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
				dbCmdSK.ExecNonQuery();

                strPostingSteps = "Posting Stock AUTO BOM";
                IDbCommand dbCmdSKB = Db.CreateCommand();
                dbCmdSKB.CommandText = "EXEC dbo.pfPostCusInvoiceStockAutoBOM @DocumentNumber";
                dbCmdSKB.CommandType = CommandType.Text;
                dbCmdSKB.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                dbCmdSKB.ExecNonQuery();

                // Deletes any rows for this document number from the upload table. When no rows
                // match, the command simply affects nothing.
                strPostingSteps = "Posting SQL Accounting Sync";
                IDbCommand dbCmdSYNC = Db.CreateCommand();
                dbCmdSYNC.CommandText = "DELETE AcSQLAccUploadCusInvoice WHERE DocumentNo = @DocumentNumber";
                dbCmdSYNC.CommandType = CommandType.Text;
                dbCmdSYNC.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
                dbCmdSYNC.ExecNonQuery();
			}
			catch (Exception ex)
			{
                // The message includes the step name and the exception text. The saved invoice
                // rows stay committed, because this catch does not remove them.
                customValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var msg = String.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcCusInvoiceMID, Environment.NewLine, ex.Message);
                    var validationFailure = new ValidationFailure(propertyName, msg, docHeader.AcCusInvoiceMID, "DocumentPosting");
                    context.AddFailure(validationFailure);
                });
                result = customValidator.Validate(request.CustomerInvoice);

                if (!result.IsValid)
                {
                    throw result.ToException();
                }
			}

			#endregion

			#region Return data back

			CustomerInvoiceSimple_GST_SGP response = new CustomerInvoiceSimple_GST_SGP();
			// The response is read back from the stored rows rather than copied from the request.
			// It reflects what was saved under this invoice number.
			response.DocumentHeader = Db.Single<AcCusInvoiceMSimple_GST_SGP>(x => x.AcCusInvoiceMID == docHeader.AcCusInvoiceMID);

			// Detail rows are returned in ItemNo order, whatever order they were saved in.
			response.DocumentDetails = Db
									   .Select<AcCusInvoiceDSimple_GST_SGP>(o => o.AcCusInvoiceMID == docHeader.AcCusInvoiceMID)
									   .OrderBy(p => p.ItemNo)
									   .ToList();

			// Wraps the stored invoice in the create response type expected by callers.
			var res = new CreateCustomerInvoiceSimple_GST_SGP_Response
			{
				CustomerInvoice = response
			};

			return res;
			#endregion
		}

    }
}
