/*
 * Creates a supplier goods return note from a simplified request and returns it as stored. The
 * request is first checked for shape, then against the database for a duplicate note number, an
 * unknown location and an unknown supplier. The company, its system settings and the supplier's
 * term and currency are then looked up to fill the header, and each detail line is built after its
 * stock and UOM pair is checked. Header and lines are saved in one transaction, then a posting
 * stored procedure runs for the note number. One validator instance collects custom rules along
 * the way, so each later Validate call also runs every rule added before it.
 */
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.VisualBasic;
using System.Windows.Forms;
using ServiceStack.OrmLite;
using System.IO;
using SmartAccLibrary;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Requires an authenticated session; the single Post handler does the whole create, save and
    /// post sequence in one request.
    /// </summary>
    [Authenticate]
    public class SupplierGoodsReturnNotesSimpleService : Service
    {
        const int PageCount = 20;
        
        /// <summary>
        /// Callers also need the ADD permission on goods return note transactions. The steps must
        /// run in order: validation before any write, save before posting, and the response is read
        /// back only after posting.
        /// </summary>
        [RequiredPermission("SupplierGoodsReturnNote-Transaction.ADD")]
        public object Post(CreateSupplierGoodsReturnNoteSimple request)
        {
            // Sets a 600-second timeout on commands from this connection, which also covers the
            // posting procedure run later.
            Db.SetCommandTimeout(600);

            // ConvertTo maps properties with matching names into the simple entity types;
            // docHeader and docDetails feed every field set below.
            var docHeader = request.SupplierGoodsReturnNote.DocumentHeader.ConvertTo<AcSupGoodsReturnNoteMSimple>();
            var docDetails = request.SupplierGoodsReturnNote.DocumentDetails.ConvertTo<List<AcSupGoodsReturnNoteDSimple>>();

            AcSupGoodsReturnNoteM m = new AcSupGoodsReturnNoteM();
            List<AcSupGoodsReturnNoteD> ds = new List<AcSupGoodsReturnNoteD>();

            #region validation

            var newRecord = new SupplierGoodsReturnNoteSimple_Add_Validator();
            var validationResult = new ValidationResult();
            // Checks the request's shape before any database lookup, so a malformed request fails
            // without touching the tables.
            validationResult = newRecord.Validate(request.SupplierGoodsReturnNote);

            if (!validationResult.IsValid)
            {
                throw validationResult.ToException();
            }

            // Rules are added to this validator only when a lookup fails, and each rule adds its
            // failure every time it is evaluated. The same instance is reused in the detail loop
            // and both catch blocks.
            var validator = new SupplierGoodsReturnNoteSimpleValidator();

            var cmdExists = Db.CreateCommand();
            cmdExists.CommandText = @"SELECT 1 As Record FROM AcSupGoodsReturnNoteM WHERE AcSupGoodsReturnNoteMID = @AcSupGoodsReturnNoteMID";
            cmdExists.CommandType = CommandType.Text;
            IDataParameter p1 = Db.CreateParam("AcSupGoodsReturnNoteMID", docHeader.AcSupGoodsReturnNoteMID);
            cmdExists.Parameters.Add(p1);
            // ExecuteScalar returns null when no row matches, so a non-null result means the note
            // number is already taken.
            if (cmdExists.ExecuteScalar() != null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Record already exists. Goods Return Note Number: {0}", docHeader.AcSupGoodsReturnNoteMID);
                    var vf = new ValidationFailure(propertyName, message, docHeader.AcSupGoodsReturnNoteMID, "RecordExists");
                    context.AddFailure(vf);
                });
            }

            var cmdLocationExists = Db.CreateCommand();
            cmdLocationExists.CommandText = @"SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmdLocationExists.CommandType = CommandType.Text;
            IDataParameter p11 = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            cmdLocationExists.Parameters.Add(p11);
            // A null result here means the location ID is unknown; the failure still carries the
            // note number as its attempted value.
            if (cmdLocationExists.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var vf = new ValidationFailure(propertyName, message, docHeader.AcSupGoodsReturnNoteMID, "RecordNotExists");
                    context.AddFailure(vf);
                });
            }

            var cmdSupplierExists = Db.CreateCommand();
            cmdSupplierExists.CommandText = @"SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            cmdSupplierExists.CommandType = CommandType.Text;
            IDataParameter p12 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID);
            cmdSupplierExists.Parameters.Add(p12);
            // Same existence check for the supplier. All three checks are registered before
            // validating, so one exception can report several problems together.
            if (cmdSupplierExists.ExecuteScalar() == null)
            {
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var message = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                    var vf = new ValidationFailure(propertyName, message, docHeader.AcSupGoodsReturnNoteMID, "RecordNotExists");
                    context.AddFailure(vf);
                });
            }

            validationResult = validator.Validate(request.SupplierGoodsReturnNote);
            if (!validationResult.IsValid)
            {
                throw validationResult.ToException();
            }

            IDbDataParameter p2 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, DbType.String);
            // The company is taken from the location's row, not from the request, and is used for
            // the settings lookup and for every detail line.
            string strAcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { p2 });

            string strOrigin = "WEB API";

            var hs = new List<AcCompanySystemSetting>();
            IDbDataParameter p3 = Db.CreateParam("AcCompanyID", strAcCompanyID, DbType.String);
            // Later code reads hs[0], so the company must have a settings row; with none, the
            // indexing throws.
            hs = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { p3 });


            var acSupplier = new List<AcSupplier>();
            IDbDataParameter p4 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, DbType.String);
            // The supplier's existence was checked above, so acSupplier[0] supplies the term and
            // currency for the header.
            acSupplier = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new[] { p4 });

            //Header Fields
            m.AcAccountDepartmentID = hs[0].AcAccountDepartmentID;
            m.AcAccountJobID = hs[0].AcAccountJobID;
            m.AcCompanyID = strAcCompanyID;
            m.AccountNoDiscount = hs[0].AccountNoSalesDiscount;
            m.AccountNoTax = hs[0].AccountNoSalesTax;
            m.AccountNoTrade = hs[0].AccountNoTradeDebtorControl;
            m.AcCurrencyID = acSupplier[0].AcCurrencyID;
            m.AcSupGoodsReturnNoteMID = docHeader.AcSupGoodsReturnNoteMID;
            m.AcSupplierID = docHeader.AcSupplierID;
            m.AcLocationID = docHeader.AcLocationID;
            m.AcTermID = acSupplier[0].AcTermID;
            m.SupplierDONumber = "";
            m.IsConsignmentINStockOnly = "N";
            m.CreateBy = strOrigin;
            m.CreateDate = DateTime.Now;
            m.CurrencyRate = 1;
            // Header totals are sums over the detail lines. Example: gross 100 and 50, discounts
            // 10 and 0, total prices 90 and 50 give gross 150, discount 10 and total 140.
            m.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            m.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            m.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            m.DocumentNetAmount = m.DocumentItemTotalPrice;
            m.DocumentCentBalance = docHeader.DocumentCentBalance;
            // Net equals the summed total price, and the final amount adds the request's cent
            // balance: 140 + 0.02 gives 140.02.
            m.DocumentFinalAmount = m.DocumentNetAmount + m.DocumentCentBalance;
            m.DocumentDate = docHeader.DocumentDate.Date; //set time to 12am
            m.DocumentDiscountAmount = 0;
            m.DocumentDiscountType = "";
            // GST is disabled and the currency rate is 1, so the with-GST, without-GST and local
            // amounts all copy the plain totals.
            m.DocumentItemDiscountAmountWithGST = m.DocumentItemDiscountTotal;
            m.DocumentItemDiscountAmountWithoutGST = m.DocumentItemDiscountTotal;
            m.DocumentItemGrossTotalWithGST = m.DocumentItemGrossTotal;
            m.DocumentItemGrossTotalWithoutGST = m.DocumentItemGrossTotal;
            m.DocumentItemGSTAmount = 0;
            m.DocumentItemLocalGSTAmount = 0;
            m.DocumentItemTotalPriceWithGST = m.DocumentItemTotalPrice;
            m.DocumentItemTotalPriceWithoutGST = m.DocumentItemTotalPrice;
            m.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            m.DocumentLocalDiscountAmount = 0;
            m.DocumentLocalFinalAmount = m.DocumentFinalAmount;
            m.DocumentLocalItemDiscountTotalWithGST = m.DocumentItemDiscountTotal;
            m.DocumentLocalItemDiscountTotalWithoutGST = m.DocumentItemDiscountTotal;
            m.DocumentLocalItemGrossTotal = m.DocumentItemGrossTotal;
            m.DocumentLocalItemGrossTotalWithGST = m.DocumentItemGrossTotal;
            m.DocumentLocalItemGrossTotalWithoutGST = m.DocumentItemGrossTotal;
            m.DocumentLocalItemTotalPrice = m.DocumentItemTotalPrice;
            m.DocumentLocalNetAmount = m.DocumentItemTotalPrice;
            m.DocumentNote = "";
            m.DocumentRemark = docHeader.DocumentRemark;
            m.EditBy = strOrigin;
            m.EditDate = DateTime.Now;
            m.ExtraRemark1 = docHeader.ExtraRemark1;
            m.ExtraRemark2 = docHeader.ExtraRemark2;
            m.ExtraRemark3 = docHeader.ExtraRemark3;
            m.ExtraRemark4 = docHeader.ExtraRemark4;
            m.IsCancel = "N";
            m.IsEnableGST = "N";
            m.AcPurchaseGroupMID = "SYSTEM";
            m.IsEnableSLT = "N";
            m.IsEnableSVT = "N";
            m.RefDocumentNo = docHeader.RefDocumentNo;
            m.SSTExemptionCertNumber = "";
            m.Stamp = 0;

            #endregion
            #region loop detail rows

            // Each request line is checked against stock data and turned into a detail entity.
            // Nothing is written until the loop has finished.
            foreach (var detRow in docDetails)
            {

                var VWAcStockCompany = new List<Acvw_AcStockCompany>();
                // When both stock ID and UOM are empty strings, no lookup runs and a new, empty
                // view row is used instead, so the line passes the stock check. A null ID is not
                // caught here and goes to the query.
                if ((detRow.AcStockID == "") && (detRow.AcStockUOMID == ""))
                {
                    Acvw_AcStockCompany blankVwAcStockCompany = new Acvw_AcStockCompany();
                    {
                        VWAcStockCompany.Add(blankVwAcStockCompany);
                    }
                }
                else
                {
                    IDbDataParameter prop0 = Db.CreateParam("AcStockID", detRow.AcStockID, DbType.String);
                    IDbDataParameter prop1 = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, DbType.String);
                    // Reuses the company parameter p3 from the settings lookup, so the stock, UOM
                    // and barcode must belong to the location's company.
                    VWAcStockCompany = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { p3, prop0, prop1 });
                }

                // With no matching view row, a failure rule naming this line's stock and UOM is
                // registered.
                if (VWAcStockCompany.Count == 0)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var vf = new ValidationFailure(propertyName, message, docHeader.AcSupGoodsReturnNoteMID, "RecordNotExists");
                        context.AddFailure(vf);
                    });
                }

                // Re-runs every rule on the validator, including those added for earlier lines.
                // Those earlier rules passed, so the first line with unknown stock throws here
                // before anything is saved.
                validationResult = validator.Validate(request.SupplierGoodsReturnNote);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }

                var mD = new AcSupGoodsReturnNoteD();

                //Detail Fields
                mD.AcSupGoodsReturnNoteDID = Guid.NewGuid().ToString();
                mD.AcSupGoodsReturnNoteMID = docHeader.AcSupGoodsReturnNoteMID;
                mD.ItemNo = detRow.ItemNo;
                // Display sequence copies ItemNo, which also orders the detail rows in the
                // response.
                mD.ItemDisplaySeq = detRow.ItemNo;
                mD.AcCompanyID = strAcCompanyID;
                mD.AcStockID = detRow.AcStockID;
                mD.AcStockUOMID = detRow.AcStockUOMID;
                mD.ItemUnitPrice = detRow.ItemUnitPrice;
                mD.ItemQuantity = detRow.ItemQuantity;
                mD.ItemGrossTotal = detRow.ItemGrossTotal;
                mD.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                mD.ItemDiscountAmount = detRow.ItemDiscountAmount; //dc value
                mD.ItemTotalPrice = detRow.ItemTotalPrice;
                mD.ItemCurrencyRate = 1;
                mD.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                mD.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                mD.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                mD.ItemRemark1 = detRow.ItemRemark1;
                mD.ItemRemark2 = "";
                mD.MatchIsActive = "N";
                mD.MatchType = "";
                mD.MatchDocumentNo = "";
                mD.MatchItemNo = 0;
                mD.CreateBy = strOrigin;
                mD.CreateDate = DateTime.Now;
                mD.EditBy = strOrigin;
                mD.EditDate = DateTime.Now;
                mD.Stamp = 0;
                mD.AcLocationID = docHeader.AcLocationID;
                mD.AcTaxID = "";
                // Marked GST-inclusive with a 0 percent rate, so every with-GST and without-GST
                // price below equals the request value.
                mD.ItemIsGSTInclusive = "Y";
                mD.ItemIsCapitalGoods = "N";
                mD.ItemGSTPercent = 0;
                mD.ItemUnitPriceInput = detRow.ItemUnitPrice;
                mD.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                mD.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                mD.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                mD.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                mD.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                mD.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                mD.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                mD.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                mD.ItemGSTAmount = 0;
                mD.ItemLocalGSTAmount = 0;
                mD.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                mD.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                mD.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                mD.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                mD.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                mD.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                // The stock's own sales return account wins when set. An empty one, including on
                // the empty view row, falls back to the company setting.
                if (!string.IsNullOrEmpty(VWAcStockCompany[0].AccountNoSalesReturn))
                {
                    mD.AccountNoItem = VWAcStockCompany[0].AccountNoSalesReturn;
                }
                else
                {
                    mD.AccountNoItem = hs[0].AccountNoSalesReturn;
                }

                mD.AccountNoGST = hs[0].AccountNoGSTOutputControl;
                mD.AcAccountDepartmentID = hs[0].AcAccountDepartmentID;
                mD.AcAccountJobID = hs[0].AcAccountJobID;
                mD.AcTariffID = "";
                // For the empty view row this copies that object's default barcode value.
                mD.StockBarcode = VWAcStockCompany[0].StockBarcode;
                mD.ItemRemark3 = "";

                ds.Add(mD);
            }

            #endregion
            #region save with transaction
            // The transaction covers the header and all detail saves, so a failure on any line
            // rolls back the header too.
            var dbTrans = Db.OpenTransaction();

            try
            {
                // OrmLite's Save inserts or updates by primary key; the duplicate check earlier
                // means this should be an insert.
                Db.Save(m);

                foreach (var mD in ds)
                {
                    Db.Save(mD);
                }


                dbTrans.Commit();

            }
            catch (Exception ex)
            {
                // After the rollback the error becomes a validation failure with the exception
                // message after two newlines. The rule always fails, so the method throws and
                // posting is never reached.
                dbTrans.Rollback();

                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var message = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupGoodsReturnNoteMID, Environment.NewLine, ex.Message);
                    var vf = new ValidationFailure(propertyName, message, docHeader.AcSupGoodsReturnNoteMID, "DocumentSaving");
                    context.AddFailure(vf);
                });
                validationResult = validator.Validate(request.SupplierGoodsReturnNote);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }
            }
            #endregion
            // Holds the stage name reported in the posting error message; it is set inside the try
            // before the procedure runs.
            string strPostingSteps = "";

            #region POST _ SUP _ GOODS RETURN NOTE


            // Posting runs after the commit and outside the transaction, so if it fails the saved
            // note and lines remain stored while the caller still gets an error.
            try
            {
                strPostingSteps = "Posting State";
                IDbCommand cmd;

                cmd = Db.CreateCommand();
                // The stored procedure receives only the note number and works on the rows just
                // committed.
                cmd.CommandText = "EXEC dbo.pfPostSupGoodsReturnNote @DocumentNumber";
                cmd.CommandType = System.Data.CommandType.Text;
                IDbDataParameter prop2 = Db.CreateParam("DocumentNumber", docHeader.AcSupGoodsReturnNoteMID);
                cmd.Parameters.Add(prop2);
                cmd.ExecNonQuery();
            }

            catch (Exception ex)
            {
                // Builds a failure naming the stage reached and the exception message; like the
                // save failure, it always fails validation and ends the request with an exception.
                validator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var message = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupGoodsReturnNoteMID, Environment.NewLine, ex.Message);
                    var vf = new ValidationFailure(propertyName, message, docHeader.AcSupGoodsReturnNoteMID, "DocumentPosting");
                    context.AddFailure(vf);
                });
                validationResult = validator.Validate(request.SupplierGoodsReturnNote);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }
            }
            #endregion

            //Response results
            var mResponse = new SupplierGoodsReturnNoteSimple();
            // The response is read back from the database, not echoed from the request, so it
            // shows what is stored after posting. Detail rows are ordered by ItemNo.
            mResponse.DocumentHeader = Db.Single<AcSupGoodsReturnNoteMSimple>(x => x.AcSupGoodsReturnNoteMID == docHeader.AcSupGoodsReturnNoteMID);
            mResponse.DocumentDetails = Db.Select<AcSupGoodsReturnNoteDSimple>(o => o.AcSupGoodsReturnNoteMID == docHeader.AcSupGoodsReturnNoteMID).OrderBy(p => p.ItemNo).ToList();

            return new CreateSupplierGoodsReturnNoteSimpleResponse() { SupplierGoodsReturnNote = mResponse };
        }
    }
}
