/*
 * Handles an authenticated request that creates a supplier goods receive note from a simplified
 * header and its detail lines, then posts it and returns the stored result. It first runs a shape
 * validator. It then checks the database for a duplicate document number, an existing location and
 * an existing supplier. Each failed lookup becomes a custom rule on a single validator, so every
 * error reaches the caller as the same validation exception. Company settings and supplier
 * defaults fill a full header entity, and each detail line is checked against the stock view
 * before it becomes a line entity plus one row per serial number. Header, lines and serials are
 * saved in one transaction, and a stored procedure then posts the document. The saved rows are
 * read back as the response.
 */
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Linq;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Data.SqlClient;
using ServiceStack.OrmLite;
using ServiceStack.FluentValidation;
using System.Data;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Only authenticated callers reach this service; unauthenticated requests are rejected before
    /// Post runs.
    /// </summary>
    [Authenticate]
    public class SupplierGoodsReceiveNotesSimpleService : Service
    {
        const int PageCount = 20;

        /// <summary>
        /// The caller must also hold this permission, in addition to being authenticated.
        /// </summary>
        [RequiredPermission("SupplierGoodsReceiveNote-Transaction.ADD")]
        public object Post(CreateSupplierGoodsReceiveNoteSimple request)
        {
            // Lookups, saves and the posting procedure below all run on this connection, so each
            // command gets a 600-second timeout.
            Db.SetCommandTimeout(600);

            // ConvertTo copies matching properties from the request DTOs into the simple header
            // and detail types used from here on.
            AcSupGoodsReceiveNoteMSimple docHeader = request.SupplierGoodsReceiveNote.DocumentHeader.ConvertTo<AcSupGoodsReceiveNoteMSimple>();
            List<AcSupGoodsReceiveNoteDSimple> docDetail_list = request.SupplierGoodsReceiveNote.DocumentDetails.ConvertTo<List<AcSupGoodsReceiveNoteDSimple>>();

            // These full entities are what actually get saved. They are built completely in memory
            // before any write happens.
            AcSupGoodsReceiveNoteM oDoc = new AcSupGoodsReceiveNoteM();
            List<AcSupGoodsReceiveNoteD> oItem_list = new List<AcSupGoodsReceiveNoteD>();
            List<AcSupGoodsReceiveNoteDSerial> oSerial_list = new List<AcSupGoodsReceiveNoteDSerial>();

            // The shape validator runs first, so a malformed request is rejected before any
            // database lookup.
            var req_vad = new SupplierGoodsReceiveNoteSimple_Add_Validator();
            var validationResult_req_vad = new ServiceStack.FluentValidation.Results.ValidationResult();
            validationResult_req_vad = req_vad.Validate(request.SupplierGoodsReceiveNote);
            if (!validationResult_req_vad.IsValid)
            {
                throw validationResult_req_vad.ToException();
            }

            // This validator starts with no rules from this method. Each database check below
            // appends a rule only when its check fails, so validating it reports exactly the
            // problems found.
            var val = new SupplierGoodsReceiveNoteSimpleValidator();

            {
                // ExecuteScalar returns null when no row matches, so a non-null result means the
                // document number is already taken.
                var dbcmd = Db.CreateCommand();
                dbcmd.CommandText = "SELECT 1 As Record FROM AcSupGoodsReceiveNoteM WHERE AcSupGoodsReceiveNoteMID = @AcSupGoodsReceiveNoteMID";
                dbcmd.CommandType = CommandType.Text;
                var dbparam_AcSupGoodsReceiveNoteMID = Db.CreateParam("AcSupGoodsReceiveNoteMID", docHeader.AcSupGoodsReceiveNoteMID, typeof(String));
                dbcmd.Parameters.Add(dbparam_AcSupGoodsReceiveNoteMID);

                if (dbcmd.ExecuteScalar() != null)
                {
                    // The rule ignores its input and always adds a failure. Registering it is what
                    // marks the request as invalid once val is validated.
                    val.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMessage = string.Format("Record already exists. Goods return Note Number: {0}", docHeader.AcSupGoodsReceiveNoteMID);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, errorMessage, docHeader.AcSupGoodsReceiveNoteMID, "RecordExists");
                        context.AddFailure(failure);
                    });
                    
                }
            }

            {
                // Unlike the duplicate check, this fails when the lookup returns null, meaning the
                // location ID has no row.
                var dbcmd = Db.CreateCommand();
                dbcmd.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
                dbcmd.CommandType = CommandType.Text;
                var dbparam_AcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(String));
                dbcmd.Parameters.Add(dbparam_AcLocationID);

                if (dbcmd.ExecuteScalar() == null)
                {
                    val.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMessage = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, errorMessage, docHeader.AcSupGoodsReceiveNoteMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                    
                }
            }

            {
                // Same not-found pattern for the supplier. A passing check also lets supplier[0]
                // be read safely further down.
                var dbcmd = Db.CreateCommand();
                dbcmd.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
                dbcmd.CommandType = CommandType.Text;
                var dbparam_AcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(String));
                dbcmd.Parameters.Add(dbparam_AcSupplierID);

                if (dbcmd.ExecuteScalar() == null)
                {
                    val.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMessage = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, errorMessage, docHeader.AcSupGoodsReceiveNoteMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                    
                }
            }
            // All header rules run together here, so a request with a duplicate number and an
            // unknown supplier reports both failures in one exception.
            var validationResult = val.Validate(request.SupplierGoodsReceiveNote);
            if (!validationResult.IsValid)
            {
                throw validationResult.ToException();
            }
            // The company is taken from the location row rather than from the request. Every later
            // lookup and entity is keyed by this company.
            var dbparam_010 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
            string AcCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { dbparam_010 });
            string identity = "WEB API";
            // Several header and line fields are read from setting[0], so the company must have a
            // settings row. With none, indexing throws instead of producing a validation error.
            // dbparam_1 is reused later in the stock lookup.
            List<AcCompanySystemSetting> setting = null; var dbparam_1 = Db.CreateParam("AcCompanyID", AcCompanyID, null, DbType.String); setting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeCreditorControl,AccountNoPurchaseTax,AccountNoPurchaseDiscount\r\n, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { dbparam_1 });
            // Only the term and currency are taken from the supplier. The supplier's existence was
            // confirmed above, so this list has at least one row.
            List<AcSupplier> supplier = null; var dbparam_2 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, null, DbType.String); supplier = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new[] { dbparam_2 });
            oDoc.AcAccountDepartmentID = setting[0].AcAccountDepartmentID;
            oDoc.AcAccountJobID = setting[0].AcAccountJobID;
            oDoc.AcCompanyID = AcCompanyID;
            oDoc.AccountNoDiscount = setting[0].AccountNoPurchaseDiscount;
            oDoc.AccountNoTax = setting[0].AccountNoPurchaseTax;
            oDoc.AccountNoTrade = setting[0].AccountNoTradeCreditorControl;
            oDoc.AcCurrencyID = supplier[0].AcCurrencyID;
            oDoc.AcSupGoodsReceiveNoteMID = docHeader.AcSupGoodsReceiveNoteMID;
            oDoc.AcSupplierID = docHeader.AcSupplierID;
            oDoc.AcLocationID = docHeader.AcLocationID;
            oDoc.AcTermID = supplier[0].AcTermID;
            oDoc.SupplierDONumber = docHeader.SupplierDONumber;
            // From here the header gets fixed values: not cancelled, GST, SLT and SVT disabled,
            // and currency rate 1. Because the rate is 1, every local amount below is copied
            // straight from its document amount.
            oDoc.IsConsignmentINStockOnly = "N";
            oDoc.CreateBy = identity;
            oDoc.CreateDate = DateTime.Now;
            oDoc.CurrencyRate = 1;
            // The totals are summed from the request lines as sent, not recalculated from price
            // times quantity. For example, lines with gross 100 and 60, discounts 0 and 10, and
            // totals 100 and 50 give 160, 10 and 150.
            oDoc.DocumentItemGrossTotal = docDetail_list.Sum(item => item.ItemGrossTotal);
            oDoc.DocumentItemDiscountTotal = docDetail_list.Sum(item => item.ItemDiscountAmount);
            oDoc.DocumentItemTotalPrice = docDetail_list.Sum(item => item.ItemTotalPrice);
            oDoc.DocumentNetAmount = oDoc.DocumentItemTotalPrice;
            oDoc.DocumentCentBalance = docHeader.DocumentCentBalance;
            // The final amount adds the caller's cent-rounding balance to the net. With net 150
            // and a cent balance of -0.02, the final amount is 149.98.
            oDoc.DocumentFinalAmount = oDoc.DocumentNetAmount + oDoc.DocumentCentBalance;
            // Only the date part is stored, so any time of day in the request is dropped.
            oDoc.DocumentDate = docHeader.DocumentDate.Date;
            oDoc.DocumentDiscountAmount = 0;
            oDoc.DocumentDiscountType = "";
            // With GST disabled and no GST amount, each with-GST and without-GST pair holds the
            // same figure.
            oDoc.DocumentItemDiscountAmountWithGST = oDoc.DocumentItemDiscountTotal;
            oDoc.DocumentItemDiscountAmountWithoutGST = oDoc.DocumentItemDiscountTotal;
            oDoc.DocumentItemGrossTotalWithGST = oDoc.DocumentItemGrossTotal;
            oDoc.DocumentItemGrossTotalWithoutGST = oDoc.DocumentItemGrossTotal;
            oDoc.DocumentItemGSTAmount = 0;
            oDoc.DocumentItemLocalGSTAmount = 0;
            oDoc.DocumentItemTotalPriceWithGST = oDoc.DocumentItemTotalPrice;
            oDoc.DocumentItemTotalPriceWithoutGST = oDoc.DocumentItemTotalPrice;
            oDoc.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            oDoc.DocumentLocalDiscountAmount = 0;
            oDoc.DocumentLocalFinalAmount = oDoc.DocumentFinalAmount;
            oDoc.DocumentLocalItemDiscountTotalWithGST = oDoc.DocumentItemDiscountTotal;
            oDoc.DocumentLocalItemDiscountTotalWithoutGST = oDoc.DocumentItemDiscountTotal;
            oDoc.DocumentLocalItemGrossTotal = oDoc.DocumentItemGrossTotal;
            oDoc.DocumentLocalItemGrossTotalWithGST = oDoc.DocumentItemGrossTotal;
            oDoc.DocumentLocalItemGrossTotalWithoutGST = oDoc.DocumentItemGrossTotal;
            oDoc.DocumentLocalItemTotalPrice = oDoc.DocumentItemTotalPrice;
            oDoc.DocumentLocalNetAmount = oDoc.DocumentItemTotalPrice;
            oDoc.DocumentNote = "";
            oDoc.DocumentRemark = docHeader.DocumentRemark;
            oDoc.EditBy = identity;
            oDoc.EditDate = DateTime.Now;
            oDoc.ExtraRemark1 = docHeader.ExtraRemark1;
            oDoc.ExtraRemark2 = docHeader.ExtraRemark2;
            oDoc.ExtraRemark3 = docHeader.ExtraRemark3;
            oDoc.ExtraRemark4 = docHeader.ExtraRemark4;
            oDoc.IsCancel = "N";
            oDoc.IsEnableGST = "N";
            oDoc.AcPurchaseGroupMID = "SYSTEM";
            oDoc.IsEnableSLT = "N";
            oDoc.IsEnableSVT = "N";
            oDoc.RefDocumentNo = docHeader.RefDocumentNo;
            oDoc.SSTExemptionCertNumber = "";
            oDoc.Stamp = 0;

            // Each line is looked up, given its rules, validated, and then turned into a line
            // entity and serial rows. The first invalid line stops the whole request before
            // anything is saved.
            foreach (var detRow in docDetail_list)
            {
                List<Acvw_AcStockCompany> stock = new List<Acvw_AcStockCompany>();
                // A line with both stock ID and UOM ID empty skips the lookup and uses a blank
                // placeholder. The list is therefore never empty for it, and stock[0] reads below
                // come from that blank object.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    stock.Add(new Acvw_AcStockCompany());
                }
                else
                {
                    var dbparam_3 = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                    var dbparam_4 = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);
                    // The stock view is filtered by company, stock and UOM together. The same
                    // stock ID under another company or UOM does not match.
                    stock = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, StockIsSerialNumber, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { dbparam_1, dbparam_3, dbparam_4 });
                }

                // An empty result adds a not-found rule. stock[0] is still read further down, so
                // this rule must fail validation before that point.
                if (stock.Count == 0)
                {
                    val.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMessage = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, errorMessage, docHeader.AcSupGoodsReceiveNoteMID, "RecordNotExists");
                        context.AddFailure(failure);
                    });
                    
                }

                //serial number stock needs one serial number per quantity
                if (stock.Count > 0 && stock[0].StockIsSerialNumber == "Y")
                {
                    // The rule registered for a serial-numbered line checks when validation runs
                    // that one serial is supplied per unit. For example, ItemQuantity 3 with 2
                    // serials fails with the count message, and a missing list fails with the
                    // add-serials message.
                    val.RuleFor(r => r).Custom((r, context) =>
                    {
                        var incorrectSerialCheck = (detRow.AcSupGoodsReceiveNoteDSerial == null || detRow.AcSupGoodsReceiveNoteDSerial.Count != detRow.ItemQuantity);
                        if (incorrectSerialCheck)
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("SerialStock");
                            var errorMessage = "";

                            if (detRow.AcSupGoodsReceiveNoteDSerial == null)
                            {
                                errorMessage = "Is Serial Number Stock. Stock ID: " + detRow.AcStockID + "; UOM ID: " + detRow.AcStockUOMID + " is a Serial Number Stock. Please add AcSupGoodsReceiveNoteDSerial.";
                            }
                            else
                            {
                                errorMessage = string.Format("The count of serial numbers ({0}) must be equal to the ItemQuantity ({1}). Stock ID: {2}; UOM ID: {3}.", detRow.AcSupGoodsReceiveNoteDSerial.Count, detRow.ItemQuantity, detRow.AcStockID, detRow.AcStockUOMID);
                            }
                            var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, errorMessage, docHeader.AcSupGoodsReceiveNoteMID, "SerialNumberMismatch");
                            context.AddFailure(failure);
                        }
                    });
                    
                }

                //if serial number exists when not required
                if (stock.Count > 0 && stock[0].StockIsSerialNumber == "N" && detRow.AcSupGoodsReceiveNoteDSerial != null && detRow.AcSupGoodsReceiveNoteDSerial.Any())
                {
                    val.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("SerialStock");
                        var errorMessage = string.Format("Stock ID: {0}; UOM ID {1} is not a Serial Number Stock", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, errorMessage, docHeader.AcSupGoodsReceiveNoteMID, "Unnecessary AcSupGoodsReceiveNoteDSerial");
                        context.AddFailure(failure);
                    });
                    
                }

                // val now holds the header rules plus the rules registered for this line and every
                // earlier line. Lines that already passed still pass, so this throws on the
                // current line's problems.
                var validationResult2 = val.Validate(request.SupplierGoodsReceiveNote);
                if (!validationResult2.IsValid)
                {
                    throw validationResult2.ToException();
                }

                AcSupGoodsReceiveNoteD oItem = new AcSupGoodsReceiveNoteD();
                // Each line and serial row gets a fresh GUID as its key. The document number links
                // them to the header.
                oItem.AcSupGoodsReceiveNoteDID = Guid.NewGuid().ToString();
                oItem.AcSupGoodsReceiveNoteMID = docHeader.AcSupGoodsReceiveNoteMID;
                oItem.ItemNo = detRow.ItemNo;
                // The display sequence is set equal to the request's ItemNo, so lines display in
                // the order of their numbers.
                oItem.ItemDisplaySeq = detRow.ItemNo;
                oItem.AcCompanyID = AcCompanyID;
                oItem.AcStockID = detRow.AcStockID;
                oItem.AcStockUOMID = detRow.AcStockUOMID;
                oItem.ItemUnitPrice = detRow.ItemUnitPrice;
                oItem.ItemQuantity = detRow.ItemQuantity;
                oItem.ItemGrossTotal = detRow.ItemGrossTotal;
                oItem.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                oItem.ItemDiscountAmount = detRow.ItemDiscountAmount;
                oItem.ItemTotalPrice = detRow.ItemTotalPrice;
                oItem.ItemCurrencyRate = 1;
                oItem.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                oItem.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                oItem.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                oItem.ItemRemark1 = detRow.ItemRemark1;
                oItem.ItemRemark2 = "";
                oItem.MatchIsActive = "N";
                oItem.MatchType = "";
                oItem.MatchDocumentNo = "";
                oItem.MatchItemNo = 0;
                oItem.CreateBy = identity;
                oItem.CreateDate = DateTime.Now;
                oItem.EditBy = identity;
                oItem.EditDate = DateTime.Now;
                oItem.Stamp = 0;
                oItem.AcLocationID = docHeader.AcLocationID;
                oItem.AcTaxID = "";
                oItem.ItemIsGSTInclusive = "Y";
                oItem.ItemIsCapitalGoods = "N";
                oItem.ItemGSTPercent = 0;
                oItem.ItemUnitPriceInput = detRow.ItemUnitPrice;
                oItem.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                oItem.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                oItem.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                oItem.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                oItem.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                oItem.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                oItem.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                oItem.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                oItem.ItemGSTAmount = 0;
                oItem.ItemLocalGSTAmount = 0;
                oItem.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                oItem.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                oItem.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                oItem.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                oItem.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                oItem.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;
                // The item account comes from the stock row when it has a non-empty account
                // number, and otherwise falls back to the company setting.
                if (!string.IsNullOrEmpty(stock[0].AccountNoSalesReturn))
                {
                    oItem.AccountNoItem = stock[0].AccountNoSalesReturn;
                }
                else
                {
                    oItem.AccountNoItem = setting[0].AccountNoSalesReturn;
                }
                // The GST account, department and job always come from the company settings, never
                // from the stock row.
                oItem.AccountNoGST = setting[0].AccountNoGSTOutputControl;
                oItem.AcAccountDepartmentID = setting[0].AcAccountDepartmentID;
                oItem.AcAccountJobID = setting[0].AcAccountJobID;
                oItem.AcTariffID = "";
                oItem.StockBarcode = stock[0].StockBarcode;
                oItem.ItemRemark3 = "";

                oItem_list.Add(oItem);

                //check serial first then add
                if (detRow.AcSupGoodsReceiveNoteDSerial != null)
                {
                    foreach (var serialRow in detRow.AcSupGoodsReceiveNoteDSerial)
                    {
                        validationResult2 = val.Validate(request.SupplierGoodsReceiveNote);
                        if (!validationResult2.IsValid)
                        {
                            throw validationResult2.ToException();
                        }

                        // Each serial becomes its own row with quantity 1, sharing the line's
                        // ItemNo and stock keys so it can be matched to its line.
                        AcSupGoodsReceiveNoteDSerial oSerial = new AcSupGoodsReceiveNoteDSerial();
                        oSerial.AcSupGoodsReceiveNoteDSerialID = Guid.NewGuid().ToString();
                        oSerial.AcSupGoodsReceiveNoteMID = docHeader.AcSupGoodsReceiveNoteMID;
                        oSerial.ItemNo = detRow.ItemNo;
                        oSerial.ItemDisplaySeq = detRow.ItemNo;
                        oSerial.AcCompanyID = AcCompanyID;
                        oSerial.AcStockID = detRow.AcStockID;
                        oSerial.AcStockUOMID = detRow.AcStockUOMID;
                        oSerial.StockSerialNumber = serialRow.StockSerialNumber;
                        oSerial.ItemQuantity = 1;
                        oSerial.ItemRemark1 = detRow.ItemRemark1;
                        oSerial.ItemRemark2 = "";
                        oSerial.CreateBy = identity;
                        oSerial.CreateDate = DateTime.Now;
                        oSerial.EditBy = identity;
                        oSerial.EditDate = DateTime.Now;
                        oSerial.Stamp = 0;
                        oSerial.MatchIsActive = "N";
                        oSerial.MatchItemNo = 0;

                        oSerial_list.Add(oSerial);
                    }
                }
            }

            //save
            var trans = Db.OpenTransaction();
            try
            {
                // OrmLite Save inserts the row when its primary key is not present and updates it
                // otherwise.
                Db.Save(oDoc);
                foreach (var oItem in oItem_list)
                {
                    Db.Save(oItem);
                }
                foreach (var oSerial in oSerial_list)
                {
                    Db.Save(oSerial);
                }

                trans.Commit();
            }
            catch (Exception ex)
            {
                // After rollback, the save error becomes a failing rule. Validating val then
                // always throws, with the database message appended after two line breaks.
                trans.Rollback();

                val.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var errorMessage = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupGoodsReceiveNoteMID, Environment.NewLine, ex.Message);
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, errorMessage, docHeader.AcSupGoodsReceiveNoteMID, "DocumentSaving");
                    context.AddFailure(failure);
                });
                
                validationResult = val.Validate(request.SupplierGoodsReceiveNote);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }
            }

            // This label is put into the error message so a posting failure says which stage it
            // reached.
            string strPostingSteps = "";
            try
            {
                //posting
                strPostingSteps = "Posting State";
                var dbcmd = Db.CreateCommand();
                // The stored procedure posts the document by its number. It runs after the commit
                // and outside the transaction, so a posting failure leaves the saved document in
                // place and reports the error as a validation exception.
                dbcmd.CommandText = "EXEC dbo.pfPostSupGoodsReceiveNote @DocumentNumber";
                dbcmd.CommandType = System.Data.CommandType.Text;
                dbcmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupGoodsReceiveNoteMID));
                dbcmd.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // As with the save failure, the rule always fails, so the validate call below
                // always throws once posting has raised an exception.
                val.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var errorMessage = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupGoodsReceiveNoteMID, Environment.NewLine, ex.Message);
                    var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, errorMessage, docHeader.AcSupGoodsReceiveNoteMID, "DocumentPosting");
                    context.AddFailure(failure);
                });
                
                validationResult = val.Validate(request.SupplierGoodsReceiveNote);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }
            }

            // The response is read back from the database rather than echoing the request, so it
            // reflects what was stored and any changes made by posting.
            var doc_return = new SupplierGoodsReceiveNoteSimple();
            doc_return.DocumentHeader = Db.Single<AcSupGoodsReceiveNoteMSimple>(x => x.AcSupGoodsReceiveNoteMID == docHeader.AcSupGoodsReceiveNoteMID);
            // Detail lines are returned sorted by ItemNo, whatever order the database returns them
            // in.
            doc_return.DocumentDetails = Db.Select<AcSupGoodsReceiveNoteDSimple>(o => o.AcSupGoodsReceiveNoteMID == docHeader.AcSupGoodsReceiveNoteMID).OrderBy(p => p.ItemNo).ToList();

            return new CreateSupplierGoodsReceiveNoteSimpleResponse
            {
                SupplierGoodsReceiveNote = doc_return
            };
        }
    }
}
