/*
 * Creates a supplier goods return note from a simplified request and then posts it. A shape
 * validator checks the request first. Database checks on the note number, location and supplier
 * follow, and each failed check becomes a custom rule on a second validator, which is raised as a
 * validation exception. Company settings (found through the location) and supplier defaults fill
 * in a full header, and each detail row is checked against the company's stock view and expanded
 * into a full detail record. The header and details are saved in one transaction, a stored
 * procedure posts the note, and the saved rows are read back as the response.
 */
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.FluentValidation.Validators;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Types = SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{	
	/// <summary>
	/// Callers must be authenticated; the Post method also demands the add permission for this
	/// transaction type.
	/// </summary>
	[Authenticate]
	public class SupplierGoodsReturnNotesSimpleService : Service
	{
		const int PageCount = 20;
        [RequiredPermission("SupplierGoodsReturnNote-Transaction.ADD")]
		public object Post(CreateSupplierGoodsReturnNoteSimple request)
		{
			// Sets a 600-second command timeout on this connection, giving the lookups, saves and
			// the posting procedure room on large documents.
			OrmLiteConfig.SetCommandTimeout(Db, 600);
            SupplierGoodsReturnNoteSimple resultSupplierGoodsReturnNoteSimple = new SupplierGoodsReturnNoteSimple();
			// The simple header and detail shapes are converted into the lighter table types used
			// for lookups and totals, while the full AcSupGoodsReturnNoteM/D records to be saved
			// are built separately below.
			Types.AcSupGoodsReturnNoteMSimple docHeader = request.SupplierGoodsReturnNote.DocumentHeader.ConvertTo<Types.AcSupGoodsReturnNoteMSimple>();
			List<Types.AcSupGoodsReturnNoteDSimple> docDetails = request.SupplierGoodsReturnNote.DocumentDetails.ConvertTo<List<Types.AcSupGoodsReturnNoteDSimple>>();
			Types.AcSupGoodsReturnNoteM resultDocHeader = new Types.AcSupGoodsReturnNoteM();
			List<Types.AcSupGoodsReturnNoteD> resultDocDetails = new List<Types.AcSupGoodsReturnNoteD>();

            Types.SupplierGoodsReturnNoteSimple_Add_Validator validatorCollector = new Types.SupplierGoodsReturnNoteSimple_Add_Validator();
            ValidationResult validationResult = new ValidationResult();
            
            // Shape validation runs before any database access, so a malformed request throws here
            // without touching the database.
            validationResult = validatorCollector.Validate(request.SupplierGoodsReturnNote);
            if (!validationResult.IsValid)
            {
                throw validationResult.ToException();
            }

            // This validator gathers the database-driven failures. Every custom rule attached to
            // it below adds a failure unconditionally, so attaching any rule guarantees that the
            // next Validate call throws.
            Types.SupplierGoodsReturnNoteSimpleValidator validator = new Types.SupplierGoodsReturnNoteSimpleValidator();

            
            IDbCommand dbCmdRecord = Db.CreateCommand();

            dbCmdRecord.CommandText = "SELECT 1 As Record FROM AcSupGoodsReturnNoteM WHERE AcSupGoodsReturnNoteMID = @AcSupGoodsReturnNoteMID";
            dbCmdRecord.CommandType = CommandType.Text;
            var ipAcSupGoodsReturnNoteMID = Db.CreateParam("AcSupGoodsReturnNoteMID", docHeader.AcSupGoodsReturnNoteMID);
            dbCmdRecord.Parameters.Add(ipAcSupGoodsReturnNoteMID);

            // ExecuteScalar returns null when the query yields no row, so a non-null result means
            // a note with this number is already stored and the create must be refused.
            object result = dbCmdRecord.ExecuteScalar();

            if (result != null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    // The failure is keyed to an "IsExists" property name under the current
                    // property chain. The note number is passed as the attempted value, and the
                    // error code distinguishes RecordExists from RecordNotExists.
                    string memberName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMessage = string.Format("Record already exists. Goods Return Note Number: {0}", docHeader.AcSupGoodsReturnNoteMID);
                    var failure = new ValidationFailure(memberName, errorMessage, docHeader.AcSupGoodsReturnNoteMID, "RecordExists");
                    context.AddFailure(failure);
                });
            }

            IDbCommand dbCmdLocation = Db.CreateCommand();

            dbCmdLocation.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmdLocation.CommandType = CommandType.Text;
            var ipAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            dbCmdLocation.Parameters.Add(ipAcLocationID);

            // The same null test is inverted here: a null result means the location row is
            // missing.
            result = dbCmdLocation.ExecuteScalar();

            if (result == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string memberName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMessage = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var failure = new ValidationFailure(memberName, errorMessage, docHeader.AcSupGoodsReturnNoteMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            IDbCommand dbCmdSupp = Db.CreateCommand();

            dbCmdSupp.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            dbCmdSupp.CommandType = CommandType.Text;
            var ipAcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID);
            dbCmdSupp.Parameters.Add(ipAcSupplierID);

            result = dbCmdSupp.ExecuteScalar();

            if (result == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string memberName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMessage = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                    var failure = new ValidationFailure(memberName, errorMessage, docHeader.AcSupGoodsReturnNoteMID, "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            // All three existence checks are reported together, so a request with both a bad
            // location and a bad supplier gets both messages in one exception.
            validationResult = validator.Validate(request.SupplierGoodsReturnNote);
            if (!validationResult.IsValid)
            {
                throw validationResult.ToException();
            }

            IDbDataParameter ipDbAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, dbType: DbType.String);
            // The company is taken from the location. That location's existence was confirmed
            // above, so this lookup returns a value for the settings query that follows.
            var accompanyid = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", ipDbAcLocationID);
            var createby = "WEB API";

            // Load Company Setting
            List<Types.AcCompanySystemSetting> acCSS = new List<Types.AcCompanySystemSetting>();
            IDbDataParameter ipDbAcCompanyID = Db.CreateParam("AcCompanyID", accompanyid, dbType: DbType.String);
            // The header and details read only the first settings row, so the company must have at
            // least one AcCompanySystemSetting row.
            acCSS = Db.SqlList<Types.AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", ipDbAcCompanyID);

            List<Types.AcSupplier> acSupp = new List<Types.AcSupplier>();
            IDbDataParameter ipDbAcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, dbType: DbType.String);
            // The supplier supplies the term and currency; only the first matching row is used.
            acSupp = Db.SqlList<Types.AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", ipDbAcSupplierID);

            resultDocHeader.AcAccountDepartmentID = acCSS[0].AcAccountDepartmentID;
            resultDocHeader.AcAccountJobID = acCSS[0].AcAccountJobID;
            resultDocHeader.AcCompanyID = accompanyid;
            resultDocHeader.AccountNoDiscount = acCSS[0].AccountNoPurchaseDiscount;
            resultDocHeader.AccountNoTax = acCSS[0].AccountNoPurchaseTax;
            resultDocHeader.AccountNoTrade = acCSS[0].AccountNoTradeDebtorControl;
            resultDocHeader.AcCurrencyID = acSupp[0].AcCurrencyID;
            resultDocHeader.AcSupGoodsReturnNoteMID = docHeader.AcSupGoodsReturnNoteMID;
            resultDocHeader.AcSupplierID = docHeader.AcSupplierID;
            resultDocHeader.AcLocationID = docHeader.AcLocationID;
            resultDocHeader.AcTermID = acSupp[0].AcTermID;
            resultDocHeader.SupplierDONumber = "";
            resultDocHeader.IsConsignmentINStockOnly = "N";
            resultDocHeader.CreateBy = createby;
            // CreateDate and EditDate each call DateTime.Now, so the two can differ by a few
            // ticks.
            resultDocHeader.CreateDate = DateTime.Now;
            // The currency rate is fixed at 1, so every Local amount below copies its document
            // amount unchanged.
            resultDocHeader.CurrencyRate = 1;
            resultDocHeader.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            resultDocHeader.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            // Header totals are sums over the request rows. For example, item total prices of 30
            // and 70 give a DocumentItemTotalPrice of 100, which also becomes the net amount.
            resultDocHeader.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            resultDocHeader.DocumentNetAmount = resultDocHeader.DocumentItemTotalPrice;
            resultDocHeader.DocumentCentBalance = docHeader.DocumentCentBalance;
            // The final amount adds the request's cent balance to the net amount; a net of 100
            // with a cent balance of 0.02 gives 100.02.
            resultDocHeader.DocumentFinalAmount = resultDocHeader.DocumentNetAmount + resultDocHeader.DocumentCentBalance;
            // Only the date part is kept, so a document dated 15:30 on a given day is stored at
            // midnight of that day.
            resultDocHeader.DocumentDate = docHeader.DocumentDate.Date;
            resultDocHeader.DocumentDiscountAmount = 0;
            resultDocHeader.DocumentDiscountType = "";
            // GST is disabled for this document (IsEnableGST is "N"), so each with-GST and
            // without-GST pair gets the same value and the GST amounts are zero.
            resultDocHeader.DocumentItemDiscountAmountWithGST = resultDocHeader.DocumentItemDiscountTotal;
            resultDocHeader.DocumentItemDiscountAmountWithoutGST = resultDocHeader.DocumentItemDiscountTotal;
            resultDocHeader.DocumentItemGrossTotalWithGST = resultDocHeader.DocumentItemGrossTotal;
            resultDocHeader.DocumentItemGrossTotalWithoutGST = resultDocHeader.DocumentItemGrossTotal;
            resultDocHeader.DocumentItemGSTAmount = 0;
            resultDocHeader.DocumentItemLocalGSTAmount = 0;
            resultDocHeader.DocumentItemTotalPriceWithGST = resultDocHeader.DocumentItemTotalPrice;
            resultDocHeader.DocumentItemTotalPriceWithoutGST = resultDocHeader.DocumentItemTotalPrice;
            resultDocHeader.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            resultDocHeader.DocumentLocalDiscountAmount = 0;
            resultDocHeader.DocumentLocalFinalAmount = resultDocHeader.DocumentFinalAmount;
            resultDocHeader.DocumentLocalItemDiscountTotalWithGST = resultDocHeader.DocumentItemDiscountTotal;
            resultDocHeader.DocumentLocalItemDiscountTotalWithoutGST = resultDocHeader.DocumentItemDiscountTotal;
            resultDocHeader.DocumentLocalItemGrossTotal = resultDocHeader.DocumentItemGrossTotal;
            resultDocHeader.DocumentLocalItemGrossTotalWithGST = resultDocHeader.DocumentItemGrossTotal;
            resultDocHeader.DocumentLocalItemGrossTotalWithoutGST = resultDocHeader.DocumentItemGrossTotal;
            resultDocHeader.DocumentLocalItemTotalPrice = resultDocHeader.DocumentItemTotalPrice;
            resultDocHeader.DocumentLocalNetAmount = resultDocHeader.DocumentItemTotalPrice;
            resultDocHeader.DocumentNote = "";
            resultDocHeader.DocumentRemark = docHeader.DocumentRemark;
            resultDocHeader.EditBy = createby;
            resultDocHeader.EditDate = DateTime.Now;
            resultDocHeader.ExtraRemark1 = docHeader.ExtraRemark1;
            resultDocHeader.ExtraRemark2 = docHeader.ExtraRemark2;
            resultDocHeader.ExtraRemark3 = docHeader.ExtraRemark3;
            resultDocHeader.ExtraRemark4 = docHeader.ExtraRemark4;
            resultDocHeader.IsCancel = "N";
            resultDocHeader.IsEnableGST = "N";
            // Every note created through this endpoint is placed in the "SYSTEM" purchase group.
            resultDocHeader.AcPurchaseGroupMID = "SYSTEM";
            resultDocHeader.IsEnableSLT = "N";
            resultDocHeader.IsEnableSVT = "N";
            resultDocHeader.RefDocumentNo = docHeader.RefDocumentNo;
            resultDocHeader.SSTExemptionCertNumber = "";
            resultDocHeader.Stamp = 0;

            // Each request row is checked and expanded in request order. The validator still holds
            // any rules from earlier rows, but those rows would already have thrown.
            foreach (Types.AcSupGoodsReturnNoteDSimple detRow in docDetails)
            {
                List<Types.Acvw_AcStockCompany> acStock = new List<Types.Acvw_AcStockCompany>();

                // When both the stock ID and the UOM ID are empty, no lookup is made. A new,
                // unpopulated stock record lets the row pass the existence check, and its barcode
                // and return account are then taken from that empty record.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Types.Acvw_AcStockCompany gainAcStock = new Types.Acvw_AcStockCompany();
                    acStock.Add(gainAcStock);
                }
                else
                {
                    IDbDataParameter ipDbAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, dbType: DbType.String);
                    IDbDataParameter ipDbAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, dbType: DbType.String);
                    // The stock must exist for this company with this exact UOM; the company
                    // parameter built for the settings query is reused here.
                    acStock = Db.SqlList<Types.Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", ipDbAcCompanyID, ipDbAcStockID, ipDbAcStockUOMID);
                }

                // An empty result, meaning the stock and UOM pair is unknown for the company, adds
                // a failure naming both IDs. The Validate call just below then throws.
                if (acStock.Count == 0)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string memberName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMessage = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ValidationFailure(memberName, errorMessage, docHeader.AcSupGoodsReturnNoteMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                validationResult = validator.Validate(request.SupplierGoodsReturnNote);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }

                Types.AcSupGoodsReturnNoteD resultDocItem = new Types.AcSupGoodsReturnNoteD();
                // Each detail row gets a new GUID as its key, so repeated ItemNo values still
                // produce distinct detail records.
                resultDocItem.AcSupGoodsReturnNoteDID = System.Guid.NewGuid().ToString();
                resultDocItem.AcSupGoodsReturnNoteMID = docHeader.AcSupGoodsReturnNoteMID;
                resultDocItem.ItemNo = detRow.ItemNo;
                // The display sequence follows the request's ItemNo, and that same ItemNo orders
                // the details when they are read back.
                resultDocItem.ItemDisplaySeq = detRow.ItemNo;
                resultDocItem.AcCompanyID = accompanyid;
                resultDocItem.AcStockID = detRow.AcStockID;
                resultDocItem.AcStockUOMID = detRow.AcStockUOMID;
                resultDocItem.ItemUnitPrice = detRow.ItemUnitPrice;
                resultDocItem.ItemQuantity = detRow.ItemQuantity;
                resultDocItem.ItemGrossTotal = detRow.ItemGrossTotal;
                resultDocItem.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                resultDocItem.ItemDiscountAmount = detRow.ItemDiscountAmount;
                resultDocItem.ItemTotalPrice = detRow.ItemTotalPrice;
                resultDocItem.ItemCurrencyRate = 1;
                resultDocItem.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                resultDocItem.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                resultDocItem.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                resultDocItem.ItemRemark1 = detRow.ItemRemark1;
                resultDocItem.ItemRemark2 = "";
                resultDocItem.MatchIsActive = "N";
                resultDocItem.MatchType = "";
                resultDocItem.MatchDocumentNo = "";
                resultDocItem.MatchItemNo = 0;
                resultDocItem.CreateBy = createby;
                resultDocItem.CreateDate = DateTime.Now;
                resultDocItem.EditBy = createby;
                resultDocItem.EditDate = DateTime.Now;
                resultDocItem.Stamp = 0;
                resultDocItem.AcLocationID = docHeader.AcLocationID;
                resultDocItem.AcTaxID = "";
                // Items are marked GST-inclusive with a zero percent, so the with-GST and
                // without-GST prices and totals below all equal the request values.
                resultDocItem.ItemIsGSTInclusive = "Y";
                resultDocItem.ItemIsCapitalGoods = "N";
                resultDocItem.ItemGSTPercent = 0;
                resultDocItem.ItemUnitPriceInput = detRow.ItemUnitPrice;
                resultDocItem.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                resultDocItem.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                resultDocItem.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                resultDocItem.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                resultDocItem.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                resultDocItem.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                resultDocItem.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                resultDocItem.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                resultDocItem.ItemGSTAmount = 0;
                resultDocItem.ItemLocalGSTAmount = 0;
                resultDocItem.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                resultDocItem.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                resultDocItem.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                resultDocItem.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                resultDocItem.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                resultDocItem.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;
                // A null tax input becomes an empty string and surrounding spaces are trimmed, so
                // " SR " is stored as "SR".
                resultDocItem.ItemTaxInput = (detRow.ItemTaxInput ?? "").Trim();

                // The stock's own purchase-return account takes precedence. When it is null or
                // empty, as it is for the unpopulated record used with blank stock IDs, the
                // company default purchase-return account is used.
                if (String.IsNullOrEmpty(acStock[0].AccountNoPurchaseReturn))
                {
                    resultDocItem.AccountNoItem = acCSS[0].AccountNoPurchaseReturn;
                }
                else
                {
                    resultDocItem.AccountNoItem = acStock[0].AccountNoPurchaseReturn;
                }
                
                // The GST account, department and job always come from the company settings, not
                // from the stock.
                resultDocItem.AccountNoGST = acCSS[0].AccountNoGSTOutputControl;
                resultDocItem.AcAccountDepartmentID = acCSS[0].AcAccountDepartmentID;
                resultDocItem.AcAccountJobID = acCSS[0].AcAccountJobID;
                resultDocItem.AcTariffID = "";
                resultDocItem.StockBarcode = acStock[0].StockBarcode;
                resultDocItem.ItemRemark3 = "";

                resultDocDetails.Add(resultDocItem);
            }


            // The header and all details are saved in a single transaction, so either every row is
            // written or, after a rollback, none are.
            var trans = Db.OpenTransaction();
            try
            {
                Db.Save(resultDocHeader);
                foreach (var resultDocItem in resultDocDetails)
                {
                    Db.Save(resultDocItem);
                }
                trans.Commit();
            }
            catch (Exception ex)
            {
                // After the rollback, a DocumentSaving failure carrying the database error text is
                // raised as a validation exception, so a failed save never reaches the posting
                // step.
                trans.Rollback();

                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string memberName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    // The message places two line breaks between the note number and the exception
                    // text, since {1} appears twice; a note "GRN1" gives "…Document Number: GRN1",
                    // a blank line, then the error.
                    string errorMessage = String.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupGoodsReturnNoteMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(memberName, errorMessage, docHeader.AcSupGoodsReturnNoteMID, "DocumentSaving");
                    context.AddFailure(failure);
                });

                validationResult = validator.Validate(request.SupplierGoodsReturnNote);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }
            }

            // This label is set before each posting stage, so the error message can name the stage
            // that was running when an exception was caught.
            string strPostingSteps = "";

            try
            {
                strPostingSteps = "Posting State";

                IDbCommand dbCmdPostRC = Db.CreateCommand();

                // Posting runs after the commit and outside the transaction. If posting fails, the
                // saved header and details stay in the database and only the posting error is
                // reported.
                dbCmdPostRC.CommandText = "EXEC dbo.pfPostSupGoodsReturnNote @DocumentNumber";
                dbCmdPostRC.CommandType = CommandType.Text;
                var ipDocumentNumber = Db.CreateParam("DocumentNumber", docHeader.AcSupGoodsReturnNoteMID);
                dbCmdPostRC.Parameters.Add(ipDocumentNumber);

                dbCmdPostRC.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // The posting failure includes the stage label, the note number and the exception
                // text, formatted in the same two-line-break style as the save failure.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    string memberName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string errorMessage = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupGoodsReturnNoteMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(memberName, errorMessage, docHeader.AcSupGoodsReturnNoteMID, "DocumentPosting");
                    context.AddFailure(failure);
                });

                validationResult = validator.Validate(request.SupplierGoodsReturnNote);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }
            }

            // The response is built from rows read back from the database, not from the in-memory
            // objects, so it shows what is stored after saving and posting.
            resultSupplierGoodsReturnNoteSimple.DocumentHeader = Db.Single<Types.AcSupGoodsReturnNoteMSimple>(x => x.AcSupGoodsReturnNoteMID == docHeader.AcSupGoodsReturnNoteMID);
            // The details are read back for this note and sorted by ItemNo in memory before they
            // are returned.
            resultSupplierGoodsReturnNoteSimple.DocumentDetails = Db.Select<Types.AcSupGoodsReturnNoteDSimple>(o => o.AcSupGoodsReturnNoteMID == docHeader.AcSupGoodsReturnNoteMID).OrderBy(p => p.ItemNo).ToList();

            return new CreateSupplierGoodsReturnNoteSimpleResponse
            {
                SupplierGoodsReturnNote = resultSupplierGoodsReturnNoteSimple
            };
		}
	}
}
