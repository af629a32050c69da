/*
 * Creates a supplier goods receive note from a simplified request. The code checks the incoming
 * document, looks up company, supplier and stock settings, builds header, detail and serial-number
 * rows, saves them in one transaction, runs a posting stored procedure and then reads the stored
 * note back as the response. Every failure becomes a FluentValidation failure: each check adds a
 * custom rule to one shared validator, and each Validate call re-runs all rules added so far and
 * throws if any fails. Header totals are summed from the detail rows. GST fields copy their
 * non-GST values, and GST amounts are set to zero.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack.FluentValidation.Results;
using SelreVik.ServiceInterface;
using ServiceStack.FluentValidation;


namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every call needs an authenticated session. The Post method also needs the add permission for
    /// this transaction.
    /// </summary>
    [Authenticate]
    public class SupplierGoodsReceiveNotesSimpleService : Service
    {
		const int PageCount = 20;

		#region Post
		[RequiredPermission("SupplierGoodsReceiveNote-Transaction.ADD")] //Validate for authenticated access
		public object Post(CreateSupplierGoodsReceiveNoteSimple request)
		{
            // Allows up to 600 seconds per command on this connection, which covers the lookups,
            // the saves and the posting procedure below.
            OrmLiteConfig.SetCommandTimeout(Db, 600);

            // The header and the detail rows are converted to the simple DTO types. All values
            // used later are read from these copies.
            var docHeader = request.SupplierGoodsReceiveNote.DocumentHeader.ConvertTo<AcSupGoodsReceiveNoteMSimple>();
            var OrmLiteRow = request.SupplierGoodsReceiveNote.DocumentDetails.ConvertTo<List<AcSupGoodsReceiveNoteDSimple>>();

            var header = new AcSupGoodsReceiveNoteM();
            var details = new List<AcSupGoodsReceiveNoteD>();
            var serialdetails = new List<AcSupGoodsReceiveNoteDSerial>();

            // First stage: structural validation of the raw request, run before any database
            // lookup.
            var valSimple_Add = new SupplierGoodsReceiveNoteSimple_Add_Validator();
            ValidationResult results = new ValidationResult();

            results = valSimple_Add.Validate(request.SupplierGoodsReceiveNote);

            if (!results.IsValid)
            {
                throw results.ToException();
            }

            // Business validation rules
            var valSimple = new SupplierGoodsReceiveNoteSimpleValidator();

            // Duplicate check. ExecuteScalar returns null when no row matches, so a non-null
            // result means the note number is already stored.
            var docCmd = Db.CreateCommand();
            docCmd.CommandText = @"SELECT 1 As Record FROM AcSupGoodsReceiveNoteM WHERE AcSupGoodsReceiveNoteMID = @AcSupGoodsReceiveNoteMID";
            docCmd.CommandType = CommandType.Text;

            var paramNoteNumber = Db.CreateParam("AcSupGoodsReceiveNoteMID", docHeader.AcSupGoodsReceiveNoteMID, typeof(System.String));
            docCmd.Parameters.Add(paramNoteNumber);

            if (docCmd.ExecuteScalar() != null)
            {
                // The rule is added only when the record exists. It always adds a failure, so the
                // Validate call after the supplier check throws with this message.
                valSimple.RuleFor(r => r).Custom(delegate(SupplierGoodsReceiveNoteSimple r, ServiceStack.FluentValidation.Validators.CustomContext context)
                {
                    string i_key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string i_message = string.Format("Record already exists. Goods return Note Number: {0}", docHeader.AcSupGoodsReceiveNoteMID);

                    ValidationFailure vFailure = new ValidationFailure(i_key, i_message, docHeader.AcSupGoodsReceiveNoteMID, "RecordExists");
                    context.AddFailure(vFailure);
                }); 
            }

            // Location check, done the same way but inverted: a missing row adds a failure.
            var locationCmd = Db.CreateCommand();
            locationCmd.CommandText = @"SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            locationCmd.CommandType = CommandType.Text;

            var paramLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(System.String));
            locationCmd.Parameters.Add(paramLocationID);

            if (locationCmd.ExecuteScalar() == null)
            {
                valSimple.RuleFor(r => r).Custom(delegate(SupplierGoodsReceiveNoteSimple r, ServiceStack.FluentValidation.Validators.CustomContext context)
                {
                    string l_key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string l_message = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);

                    ValidationFailure vFailure = new ValidationFailure(l_key, l_message, docHeader.AcSupGoodsReceiveNoteMID, "RecordNotExists");
                    context.AddFailure(vFailure);
                }); 
            }

            // Supplier check. Because a missing supplier throws at the next Validate call, the
            // supplier query further down can read its first row.
            var supplierCmd = Db.CreateCommand();
            supplierCmd.CommandText = @"SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            supplierCmd.CommandType = CommandType.Text;

            var paramSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(System.String));
            supplierCmd.Parameters.Add(paramSupplierID);

            if (supplierCmd.ExecuteScalar() == null)
            {
                valSimple.RuleFor(r => r).Custom(delegate(SupplierGoodsReceiveNoteSimple r, ServiceStack.FluentValidation.Validators.CustomContext context)
                {
                    string s_key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string s_message = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);

                    ValidationFailure vFailure = new ValidationFailure(s_key, s_message, docHeader.AcSupGoodsReceiveNoteMID, "RecordNotExists");
                    context.AddFailure(vFailure);
                }); 
            }

            // Evaluates every existence rule added so far in one pass. All failures collected by
            // then are reported together in a single exception.
            results = valSimple.Validate(request.SupplierGoodsReceiveNote);
            if (!results.IsValid)
            {
                throw results.ToException();
            }

            // The location's company is read separately. That company drives the system-setting
            // lookup and each row's stock lookup, and it is stamped on every saved row.
            var paramLocationID_CP = Db.CreateParam("AcLocationID", docHeader.AcLocationID, DbType.String);

            var consignmentLocationParams = new[] { paramLocationID_CP };
            var consignmentLocation = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", consignmentLocationParams);

            // This fixed text is written as CreateBy and EditBy on the header, detail and serial
            // rows.
            var docCompanyID = "WEB API";

            // This parameter object is reused in every stock lookup inside the detail loop.
            var paramCompanyID = Db.CreateParam("AcCompanyID", consignmentLocation, DbType.String);

            var sysSettingParams = new[] { paramCompanyID };
            // The header and detail account and department/job fields are read from the first row
            // of this result.
            var sysSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeCreditorControl,AccountNoPurchaseTax,AccountNoPurchaseDiscount\r\n, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", sysSettingParams);



            var paramSupplierID_SP = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, DbType.String);

            var supplParams = new[] { paramSupplierID_SP };
            // Term and currency for the header come from the supplier record, not from the
            // request.
            var supl = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", supplParams);


            header.AcAccountDepartmentID = sysSetting[0].AcAccountDepartmentID;
            header.AcAccountJobID = sysSetting[0].AcAccountJobID;
            header.AcCompanyID = consignmentLocation;
            header.AccountNoDiscount = sysSetting[0].AccountNoPurchaseDiscount;
            header.AccountNoTax = sysSetting[0].AccountNoPurchaseTax;
            header.AccountNoTrade = sysSetting[0].AccountNoTradeCreditorControl;
            header.AcCurrencyID = supl[0].AcCurrencyID;
            header.AcSupGoodsReceiveNoteMID = docHeader.AcSupGoodsReceiveNoteMID;
            header.AcSupplierID = docHeader.AcSupplierID;
            header.AcLocationID = docHeader.AcLocationID;
            header.AcTermID = supl[0].AcTermID;
            header.SupplierDONumber = docHeader.SupplierDONumber;
            header.IsConsignmentINStockOnly = "N";
            header.CreateBy = docCompanyID;
            header.CreateDate = DateTime.Now;
            // Currency rate 1 makes each local amount equal its document amount, which is why the
            // Local fields below copy the plain totals.
            header.CurrencyRate = 1;
            // Example: rows with gross 100 and 50, discounts 10 and 0, and totals 90 and 50 give a
            // gross of 150, a discount of 10 and a total price of 140.
            header.DocumentItemGrossTotal = OrmLiteRow.Sum(item => item.ItemGrossTotal);
            header.DocumentItemDiscountTotal = OrmLiteRow.Sum(item => item.ItemDiscountAmount);
            header.DocumentItemTotalPrice = OrmLiteRow.Sum(item => item.ItemTotalPrice);
            header.DocumentNetAmount = header.DocumentItemTotalPrice;
            header.DocumentCentBalance = docHeader.DocumentCentBalance;
            // Continuing the example, a cent balance of 0.02 gives a final amount of 140.02. Net
            // amount equals the item total because the document-level discount is fixed at 0.
            header.DocumentFinalAmount = header.DocumentNetAmount + header.DocumentCentBalance;
            header.DocumentDate = docHeader.DocumentDate.Date;
            header.DocumentDiscountAmount = 0;
            header.DocumentDiscountType = "";
            // With GST disabled on the header, every WithGST and WithoutGST variant carries the
            // same value, and the GST amounts are zero.
            header.DocumentItemDiscountAmountWithGST = header.DocumentItemDiscountTotal;
            header.DocumentItemDiscountAmountWithoutGST = header.DocumentItemDiscountTotal;
            header.DocumentItemGrossTotalWithGST = header.DocumentItemGrossTotal;
            header.DocumentItemGrossTotalWithoutGST = header.DocumentItemGrossTotal;
            header.DocumentItemGSTAmount = 0;
            header.DocumentItemLocalGSTAmount = 0;
            header.DocumentItemTotalPriceWithGST = header.DocumentItemTotalPrice;
            header.DocumentItemTotalPriceWithoutGST = header.DocumentItemTotalPrice;
            header.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            header.DocumentLocalDiscountAmount = 0;
            header.DocumentLocalFinalAmount = header.DocumentFinalAmount;
            header.DocumentLocalItemDiscountTotalWithGST = header.DocumentItemDiscountTotal;
            header.DocumentLocalItemDiscountTotalWithoutGST = header.DocumentItemDiscountTotal;
            header.DocumentLocalItemGrossTotal = header.DocumentItemGrossTotal;
            header.DocumentLocalItemGrossTotalWithGST = header.DocumentItemGrossTotal;
            header.DocumentLocalItemGrossTotalWithoutGST = header.DocumentItemGrossTotal;
            header.DocumentLocalItemTotalPrice = header.DocumentItemTotalPrice;
            header.DocumentLocalNetAmount = header.DocumentItemTotalPrice;
            header.DocumentNote = "";
            header.DocumentRemark = docHeader.DocumentRemark; ;
            header.EditBy = docCompanyID;
            header.EditDate = DateTime.Now;
            header.ExtraRemark1 = docHeader.ExtraRemark1;
            header.ExtraRemark2 = docHeader.ExtraRemark2;
            header.ExtraRemark3 = docHeader.ExtraRemark3;
            header.ExtraRemark4 = docHeader.ExtraRemark4;
            header.IsCancel = "N";
            header.IsEnableGST = "N";
            header.AcPurchaseGroupMID = "SYSTEM";
            header.IsEnableSLT = "N";
            header.IsEnableSVT = "N";
            header.RefDocumentNo = docHeader.RefDocumentNo;            
            header.SSTExemptionCertNumber = "";
            header.Stamp = 0;

            // Each request row is checked against stock settings for the location's company before
            // its detail and serial rows are built. Rules added here stay on the shared validator,
            // so later Validate calls re-run the earlier rows' rules as well.
            foreach (var detRow in OrmLiteRow)
            {
                // Check the combination of AcStockID and AcStockUOMID is exists in the Acvw_AcStockCompany; Obtain the corresponding AccountNoSalesReturn
                List<Acvw_AcStockCompany> stockSett = new List<Acvw_AcStockCompany>();

                // When both stock ID and UOM ID are empty strings, no lookup runs. A blank
                // settings entry is used instead, so the count is 1 and the stock-not-found rule
                // is skipped.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    var aStock = new Acvw_AcStockCompany();
                    stockSett.Add(aStock);
                }
                else
                {
                    var paramStockID = Db.CreateParam("AcStockID", detRow.AcStockID, DbType.String);
                    var paramStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, DbType.String);

                    var stockSettParams = new[] { paramCompanyID, paramStockID, paramStockUOMID };
                    stockSett = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, StockIsSerialNumber, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", stockSettParams);
                }

                // An empty lookup adds a failing rule. The Validate call at the end of this
                // iteration then throws, so the code after it can index the first settings row.
                if (stockSett.Count == 0)
                {
                    valSimple.RuleFor(r => r).Custom(delegate(SupplierGoodsReceiveNoteSimple r, ServiceStack.FluentValidation.Validators.CustomContext context)
                    {
                        string t_key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string t_message = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);

                        ValidationFailure vFailure = new ValidationFailure(t_key, t_message, docHeader.AcSupGoodsReceiveNoteMID, "RecordNotExists");
                        context.AddFailure(vFailure);
                    });
                }

                // For serial-tracked stock, the number of serial entries must equal ItemQuantity.
                // Example: quantity 3 with 2 serials fails with "(2) ... (3)". A missing list gets
                // its own message.
                if (stockSett.Count > 0 && stockSett[0].StockIsSerialNumber == "Y")
                {
                    valSimple.RuleFor(r => r).Custom(delegate(SupplierGoodsReceiveNoteSimple r, ServiceStack.FluentValidation.Validators.CustomContext context)
                    {
                        if (detRow.AcSupGoodsReceiveNoteDSerial == null || detRow.AcSupGoodsReceiveNoteDSerial.Count != detRow.ItemQuantity)
                        {
                            string s_key = context.ParentContext.PropertyChain.BuildPropertyName("SerialStock");
                            string s_message;
                            if (detRow.AcSupGoodsReceiveNoteDSerial == null)
                            {
                                s_message = "Is Serial Number Stock. Stock ID: " + detRow.AcStockID + "; UOM ID: " + detRow.AcStockUOMID + " is a Serial Number Stock. Please add AcSupGoodsReceiveNoteDSerial."; 
                            }
                            else {
                                s_message = string.Format("The count of serial numbers ({0}) must be equal to the ItemQuantity ({1}). Stock ID: {2}; UOM ID: {3}.", detRow.AcSupGoodsReceiveNoteDSerial.Count, detRow.ItemQuantity, detRow.AcStockID, detRow.AcStockUOMID);
                                
                            }

                            ValidationFailure vFailure = new ValidationFailure(s_key, s_message, docHeader.AcSupGoodsReceiveNoteMID, "SerialNumberMismatch");
                            context.AddFailure(vFailure);
                        }
                    });
                }

                // Non-serial stock must not carry serial entries. This applies only when the
                // serial list is non-null and non-empty.
                if (stockSett.Count > 0 && stockSett[0].StockIsSerialNumber == "N" && detRow.AcSupGoodsReceiveNoteDSerial != null && detRow.AcSupGoodsReceiveNoteDSerial.Any())
                {
                    valSimple.RuleFor(r => r).Custom(delegate(SupplierGoodsReceiveNoteSimple r, ServiceStack.FluentValidation.Validators.CustomContext context)
                    {
                        string s_key = context.ParentContext.PropertyChain.BuildPropertyName("SerialStock");
                        string s_message = string.Format("Stock ID: {0}; UOM ID {1} is not a Serial Number Stock", detRow.AcStockID, detRow.AcStockUOMID);

                        ValidationFailure vFailure = new ValidationFailure(s_key, s_message, docHeader.AcSupGoodsReceiveNoteMID, "Unnecessary AcSupGoodsReceiveNoteDSerial");
                        context.AddFailure(vFailure);
                    });
                }

                // Throws on the first row whose rules fail. Rows already processed add nothing to
                // the batch, and nothing has been saved yet.
                results = valSimple.Validate(request.SupplierGoodsReceiveNote);

                if (!results.IsValid)
                {
                    throw results.ToException();
                }

                // Each detail row gets a new GUID key and is linked to the header by the note
                // number. ItemNo is used both as the item number and as the display sequence.
                var header_detail = new AcSupGoodsReceiveNoteD
                {
                    AcSupGoodsReceiveNoteDID = System.Guid.NewGuid().ToString(),
                    AcSupGoodsReceiveNoteMID = docHeader.AcSupGoodsReceiveNoteMID,
                    ItemNo = detRow.ItemNo,
                    ItemDisplaySeq = detRow.ItemNo,                    
                    AcCompanyID = consignmentLocation,
                    AcStockID = detRow.AcStockID,
                    AcStockUOMID = detRow.AcStockUOMID,
                    ItemUnitPrice = detRow.ItemUnitPrice,
                    ItemQuantity = detRow.ItemQuantity,
                    ItemGrossTotal = detRow.ItemGrossTotal,
                    ItemDiscountType = detRow.ItemDiscountAmount.ToString(),
                    ItemDiscountAmount = detRow.ItemDiscountAmount,
                    ItemTotalPrice = detRow.ItemTotalPrice,
                    ItemCurrencyRate = 1,
                    ItemLocalGrossTotal = detRow.ItemGrossTotal,
                    ItemLocalDiscountAmount = detRow.ItemDiscountAmount,
                    ItemLocalTotalPrice = detRow.ItemTotalPrice,
                    ItemRemark1 = detRow.ItemRemark1,
                    ItemRemark2 = "",
                    MatchIsActive = "N",
                    MatchType = "",
                    MatchDocumentNo = "",
                    MatchItemNo = 0,
                    CreateBy = docCompanyID,
                    CreateDate = DateTime.Now,
                    EditBy = docCompanyID,
                    EditDate = DateTime.Now,
                    Stamp = 0,
                    AcLocationID = docHeader.AcLocationID,
                    AcTaxID = "",
                    ItemIsGSTInclusive = "Y",
                    ItemIsCapitalGoods = "N",
                    ItemGSTPercent = 0,
                    ItemUnitPriceInput = detRow.ItemUnitPrice,
                    ItemUnitPriceWithGST = detRow.ItemUnitPrice,
                    ItemUnitPriceWithoutGST = detRow.ItemUnitPrice,
                    ItemGrossTotalWithGST = detRow.ItemGrossTotal,
                    ItemGrossTotalWithoutGST = detRow.ItemGrossTotal,
                    ItemDiscountAmountWithGST = detRow.ItemDiscountAmount,
                    ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount,
                    ItemTotalPriceWithGST = detRow.ItemTotalPrice,
                    ItemTotalPriceWithoutGST = detRow.ItemTotalPrice,
                    ItemGSTAmount = 0,
                    ItemLocalGSTAmount = 0,
                    ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal,
                    ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal,
                    ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount,
                    ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount,
                    ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice,
                    ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice
                };

                // The item account comes from the stock setting when it is non-empty. Otherwise it
                // falls back to the company's system-setting value.
                if (!string.IsNullOrEmpty(stockSett[0].AccountNoSalesReturn))
                {
                    header_detail.AccountNoItem = stockSett[0].AccountNoSalesReturn;
                }
                else
                {
                    header_detail.AccountNoItem = sysSetting[0].AccountNoSalesReturn;

                }

                header_detail.AccountNoGST = sysSetting[0].AccountNoGSTOutputControl;
                header_detail.AcAccountDepartmentID = sysSetting[0].AcAccountDepartmentID;
                header_detail.AcAccountJobID = sysSetting[0].AcAccountJobID;
                header_detail.AcTariffID = "";
                // For the blank entry used with empty stock IDs, the barcode is whatever that
                // default object holds.
                header_detail.StockBarcode = stockSett[0].StockBarcode;
                header_detail.ItemRemark3 = "";
                details.Add(header_detail);

                // Each serial entry becomes its own row with quantity 1, linked to the detail by
                // note number and ItemNo.
                if (detRow.AcSupGoodsReceiveNoteDSerial != null)
                {
                    foreach (var detSerail in detRow.AcSupGoodsReceiveNoteDSerial)
                    {
                        // Re-runs the validator's current rules once per serial entry. No rules
                        // are added inside this loop.
                        results = valSimple.Validate(request.SupplierGoodsReceiveNote);

                        if (!results.IsValid)
                        {
                            throw results.ToException();
                        }

                        var header_Serial_Detail = new AcSupGoodsReceiveNoteDSerial
                        {
                            AcSupGoodsReceiveNoteDSerialID = System.Guid.NewGuid().ToString(),
                            AcSupGoodsReceiveNoteMID = docHeader.AcSupGoodsReceiveNoteMID,
                            ItemNo = detRow.ItemNo,
                            ItemDisplaySeq = detRow.ItemNo,
                            AcCompanyID = consignmentLocation,
                            AcStockID = detRow.AcStockID,
                            AcStockUOMID = detRow.AcStockUOMID,
                            StockSerialNumber = detSerail.StockSerialNumber,
                            ItemQuantity = 1,
                            ItemRemark1 = detRow.ItemRemark1,
                            ItemRemark2 = "",
                            CreateBy = docCompanyID,
                            CreateDate = DateTime.Now,
                            EditBy = docCompanyID,
                            EditDate = DateTime.Now,
                            Stamp = 0,
                            MatchIsActive = "N",
                            MatchItemNo = 0

                        };
                        serialdetails.Add(header_Serial_Detail);
                    }
                }
            }

            //  Transaction Insertion - Begin
            var transDb = Db.OpenTransaction();
            // The header, the details and the serial rows are written in that order and committed
            // together. Any failure rolls back all of them.
            try
            {
                // The second argument is false, so only this object is saved and none of its
                // references.
                Db.Save(header, false);

                foreach (var detail in details)
                {
                    Db.Save(detail, false);
                }

                foreach (var serialdetail in serialdetails)
                {
                    Db.Save(serialdetail, false);
                }

                transDb.Commit();
            }
            catch (Exception ex)
            {
                // After rollback, the exception text becomes a DocumentSaving failure. The rule
                // always fails, so the Validate call below throws and posting is never reached.
                transDb.Rollback();
                valSimple.RuleFor(r => r).Custom(delegate(SupplierGoodsReceiveNoteSimple r, ServiceStack.FluentValidation.Validators.CustomContext context)
                {
                    string validatorKey = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    string validatorMessage = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupGoodsReceiveNoteMID, Environment.NewLine, ex.Message);

                    ValidationFailure vFailure = new ValidationFailure(validatorKey, validatorMessage, docHeader.AcSupGoodsReceiveNoteMID, "DocumentSaving");
                    context.AddFailure(vFailure);
                });
                results = valSimple.Validate(request.SupplierGoodsReceiveNote);

                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }

            // Posting Section
            string strPostingSteps = "";
            // Posting runs only after a successful commit, outside the transaction. If it fails,
            // the saved rows stay in the database and the error is still returned to the caller.
            try
            {
                // Records the current stage so that the failure message can name where posting
                // stopped.
                strPostingSteps = "Posting State";

                var postCommand = Db.CreateCommand();
                postCommand.CommandText = @"EXEC dbo.pfPostSupGoodsReceiveNote @DocumentNumber";
                postCommand.CommandType = CommandType.Text;

                // The stored procedure receives only the note number and works from the rows
                // committed above.
                postCommand.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupGoodsReceiveNoteMID));
                postCommand.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // The message includes the note number, the exception text and the stage recorded
                // in strPostingSteps.
                valSimple.RuleFor(r => r).Custom(delegate(SupplierGoodsReceiveNoteSimple r, ServiceStack.FluentValidation.Validators.CustomContext context)
                {
                    string validatorKey = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string validatorMessage = string.Format("Document failed to post at [{3}]. Document Number: {0}{1}{1}{2}", docHeader.AcSupGoodsReceiveNoteMID, Environment.NewLine, ex.Message, strPostingSteps);

                    ValidationFailure vFailure = new ValidationFailure(validatorKey, validatorMessage, docHeader.AcSupGoodsReceiveNoteMID, "DocumentPosting");
                    context.AddFailure(vFailure);
                });
                results = valSimple.Validate(request.SupplierGoodsReceiveNote);

                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }
            // Posting Section

            var result = new SupplierGoodsReceiveNoteSimple();
            // The response is read back from the database rather than built from the request, so
            // it reflects any values set by the posting procedure.
            result.DocumentHeader = Db.Single<AcSupGoodsReceiveNoteMSimple>(x => x.AcSupGoodsReceiveNoteMID == docHeader.AcSupGoodsReceiveNoteMID);

            // Details are ordered by ItemNo.
            result.DocumentDetails = Db.Select<AcSupGoodsReceiveNoteDSimple>(o => o.AcSupGoodsReceiveNoteMID == docHeader.AcSupGoodsReceiveNoteMID).OrderBy(p => p.ItemNo).ToList();

            // All serial rows for the note are loaded in one query and then grouped onto their
            // details in memory.
            var SerialDetails = Db.Select<AcSupGoodsReceiveNoteDSerialSimple>(serial => serial.AcSupGoodsReceiveNoteMID == docHeader.AcSupGoodsReceiveNoteMID).OrderBy(p => p.ItemNo).ToList();
            foreach (var detail in result.DocumentDetails)
            {
                // A serial row belongs to a detail when both note number and ItemNo match. A
                // detail with no serials gets an empty list, not null.
                detail.AcSupGoodsReceiveNoteDSerial = SerialDetails.Where(x => x.AcSupGoodsReceiveNoteMID == detail.AcSupGoodsReceiveNoteMID && x.ItemNo == detail.ItemNo).ToList();
            }

            return new CreateSupplierGoodsReceiveNoteSimpleResponse { SupplierGoodsReceiveNote = result };
		}
		#endregion
	}
}
