/*
 * Creates a supplier goods receive note from a simplified request, saves it and posts it, then
 * returns the stored document read back from the database. The header and detail DTOs are
 * converted to their simple types, checked by a fixed validator, and then checked against the
 * database for a duplicate document number, an unknown location, an unknown supplier and unknown
 * stock. One validator instance collects these database checks as custom rules added along the
 * way, so each later Validate call reruns every rule added so far. Header totals come from the
 * detail rows, and account numbers come from the company settings and the stock records. Header,
 * detail and serial rows are saved in one transaction, and the posting stored procedure then runs
 * on its own after the commit.
 */
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class SupplierGoodsReceiveNotesSimpleService : Service
    {
        const int PageCount = 20;

        [RequiredPermission("SupplierGoodsReceiveNote-Transaction.ADD")]
        public object Post(CreateSupplierGoodsReceiveNoteSimple request)
        {
            // Sets a 600-second command timeout on this connection. It applies to every lookup,
            // save and the posting call made below.
            OrmLiteConfig.SetCommandTimeout(Db, 600);

            #region [ To AcDO ]
            // The header and detail DTOs are converted into the simple types, and all later code
            // reads from these copies, not from the request. The request object is still what gets
            // passed to the validators.
            var docHeader = request.SupplierGoodsReceiveNote.DocumentHeader.ConvertTo<AcSupGoodsReceiveNoteMSimple>();
            var docDetails = request.SupplierGoodsReceiveNote.DocumentDetails.ConvertTo<List<AcSupGoodsReceiveNoteDSimple>>();

            var acSupGoodsReceiveNoteM = new AcSupGoodsReceiveNoteM();
            var acSupGoodsReceiveNoteDList = new List<AcSupGoodsReceiveNoteD>();
            var acSupGoodsReceiveNoteDSerialList = new List<AcSupGoodsReceiveNoteDSerial>();
            #endregion [ To AcDO ]

            // The add validator runs first and only on the request shape, before any database
            // query. An invalid request throws here with none of the lookups run.
            ValidationResult validationResult = new ValidationResult();
            SupplierGoodsReceiveNoteSimple_Add_Validator addValidator = new SupplierGoodsReceiveNoteSimple_Add_Validator();
            validationResult = addValidator.Validate(request.SupplierGoodsReceiveNote);
            if (!validationResult.IsValid)
            { throw validationResult.ToException(); }

            // This validator starts with no database rules. Rules are added only when a lookup
            // finds a problem, and they stay on the instance for the rest of the request.
            SupplierGoodsReceiveNoteSimpleValidator supplierGoodsReceiveNoteSimpleValidator = new SupplierGoodsReceiveNoteSimpleValidator();
            IDbCommand dbStatementHeader = Db.CreateCommand();
            dbStatementHeader.CommandText = "SELECT 1 As Record FROM AcSupGoodsReceiveNoteM WHERE AcSupGoodsReceiveNoteMID = @AcSupGoodsReceiveNoteMID";
            dbStatementHeader.CommandType = CommandType.Text;
            IDbDataParameter dbDataParameterDocNo = Db.CreateParam("AcSupGoodsReceiveNoteMID", docHeader.AcSupGoodsReceiveNoteMID);
            dbStatementHeader.Parameters.Add(dbDataParameterDocNo);
            object existingRecord = dbStatementHeader.ExecuteScalar();
            // A header row with this document number already exists, so a rule is added that
            // always fails. Nothing throws yet: the location and supplier checks still run so that
            // all three problems can be reported in one exception at the validation below.
            if (existingRecord != null) { supplierGoodsReceiveNoteSimpleValidator.RuleFor(r => r).Custom((r, context) => { string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists"); string message = string.Format("Record already exists. Goods return Note Number: {0}", docHeader.AcSupGoodsReceiveNoteMID); var failure = new ValidationFailure(propertyName, message); failure.ErrorCode = "RecordExists"; failure.AttemptedValue = docHeader.AcSupGoodsReceiveNoteMID; context.AddFailure(failure); }); }

            IDbCommand dbStatementBranch = Db.CreateCommand();
            dbStatementBranch.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbStatementBranch.CommandType = CommandType.Text;
            IDbDataParameter dbDataParameterAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            dbStatementBranch.Parameters.Add(dbDataParameterAcLocationID);
            object existingRecord2 = dbStatementBranch.ExecuteScalar();
            // No location row matched, so a failing rule is added. The AttemptedValue carries the
            // document number, not the location ID, as it does in the other failures.
            if (existingRecord2 == null) { supplierGoodsReceiveNoteSimpleValidator.RuleFor(r => r).Custom((r, context) => { string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists"); string message = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID); var failure = new ValidationFailure(propertyName, message); failure.ErrorCode = "RecordNotExists"; failure.AttemptedValue = docHeader.AcSupGoodsReceiveNoteMID; context.AddFailure(failure); }); }

            IDbCommand dbStatementAcSupplier = Db.CreateCommand();
            dbStatementAcSupplier.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            dbStatementAcSupplier.CommandType = CommandType.Text;
            IDbDataParameter dbDataParameterAcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID);
            dbStatementAcSupplier.Parameters.Add(dbDataParameterAcSupplierID);
            object existingRecord3 = dbStatementAcSupplier.ExecuteScalar();
            // Same pattern for the supplier. The ID goes into the message, and the error code
            // RecordNotExists is shared with the location check, so the message is the only way to
            // tell them apart.
            if (existingRecord3 == null) { supplierGoodsReceiveNoteSimpleValidator.RuleFor(r => r).Custom((r, context) => { string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists"); string message = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID); var failure = new ValidationFailure(propertyName, message); failure.ErrorCode = "RecordNotExists"; failure.AttemptedValue = docHeader.AcSupGoodsReceiveNoteMID; context.AddFailure(failure); }); }

            // Runs every existence rule added above at once. From this point on the location and
            // supplier are known to exist, which the lookups below rely on.
            validationResult = supplierGoodsReceiveNoteSimpleValidator.Validate(request.SupplierGoodsReceiveNote);
            if (!validationResult.IsValid)
            { throw validationResult.ToException(); }

            IDbDataParameter dbDataParameterAcLocationID2 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, null, DbType.String);
            // The company comes from the location, not from the request. Every header, detail and
            // serial row is stamped with this company ID, and the company settings and stock
            // lookups are filtered by it.
            string acCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", new[] { dbDataParameterAcLocationID2 });

            string createBy = "WEB API";

            List<AcCompanySystemSetting> acCompanySystemSetting = null;
            IDbDataParameter dbDataParameterAcCompanyID = Db.CreateParam("AcCompanyID", acCompanyID, null, DbType.String);
            // Loads the company's default accounts, department and job. The code below reads
            // element [0] with no count check, so at least one settings row must exist for the
            // company or the index access throws.
            acCompanySystemSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeCreditorControl,AccountNoPurchaseTax,AccountNoPurchaseDiscount\r\n" +
                ", AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", new[] { dbDataParameterAcCompanyID });

            List<AcSupplier> acSupplier = null;
            IDbDataParameter dbDataParameterAcSupplierID2 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, null, DbType.String);
            // Takes the supplier's term and currency, since the request does not carry them. The
            // supplier exists by this point, so element [0] is present.
            acSupplier = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new[] { dbDataParameterAcSupplierID2 });

            acSupGoodsReceiveNoteM.AcAccountDepartmentID = acCompanySystemSetting[0].AcAccountDepartmentID;
            acSupGoodsReceiveNoteM.AcAccountJobID = acCompanySystemSetting[0].AcAccountJobID;
            acSupGoodsReceiveNoteM.AcCompanyID = acCompanyID;
            acSupGoodsReceiveNoteM.AccountNoDiscount = acCompanySystemSetting[0].AccountNoPurchaseDiscount;
            acSupGoodsReceiveNoteM.AccountNoTax = acCompanySystemSetting[0].AccountNoPurchaseTax;
            acSupGoodsReceiveNoteM.AccountNoTrade = acCompanySystemSetting[0].AccountNoTradeCreditorControl;
            acSupGoodsReceiveNoteM.AcCurrencyID = acSupplier[0].AcCurrencyID;
            acSupGoodsReceiveNoteM.AcSupGoodsReceiveNoteMID = docHeader.AcSupGoodsReceiveNoteMID;
            acSupGoodsReceiveNoteM.AcSupplierID = docHeader.AcSupplierID;
            acSupGoodsReceiveNoteM.AcLocationID = docHeader.AcLocationID;
            acSupGoodsReceiveNoteM.AcTermID = acSupplier[0].AcTermID;
            acSupGoodsReceiveNoteM.SupplierDONumber = docHeader.SupplierDONumber;
            acSupGoodsReceiveNoteM.IsConsignmentINStockOnly = "N";
            acSupGoodsReceiveNoteM.CreateBy = createBy;
            acSupGoodsReceiveNoteM.CreateDate = DateTime.Now;
            // The currency rate is fixed at 1, so every "Local" amount below is simply a copy of
            // the matching document amount.
            acSupGoodsReceiveNoteM.CurrencyRate = 1.0000000000M;
            // Header totals are sums over the detail rows as sent. For example, rows with
            // ItemTotalPrice 100 and 50 give a DocumentItemTotalPrice of 150, and an empty detail
            // list gives totals of zero.
            acSupGoodsReceiveNoteM.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            acSupGoodsReceiveNoteM.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            acSupGoodsReceiveNoteM.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            // The document-level discount is fixed at zero, so the net amount equals the item
            // total price.
            acSupGoodsReceiveNoteM.DocumentNetAmount = acSupGoodsReceiveNoteM.DocumentItemTotalPrice;
            acSupGoodsReceiveNoteM.DocumentCentBalance = docHeader.DocumentCentBalance;
            // Adds the caller's rounding adjustment to the net amount. For example, a net amount
            // of 150 and a cent balance of -0.02 give a final amount of 149.98.
            acSupGoodsReceiveNoteM.DocumentFinalAmount = acSupGoodsReceiveNoteM.DocumentNetAmount + acSupGoodsReceiveNoteM.DocumentCentBalance;
            // Only the date part of the supplied document date is kept, so any time of day is
            // dropped.
            acSupGoodsReceiveNoteM.DocumentDate = docHeader.DocumentDate.Date;
            acSupGoodsReceiveNoteM.DocumentDiscountAmount = 0.00M;
            acSupGoodsReceiveNoteM.DocumentDiscountType = "";
            // GST is switched off for the document, so the with-GST and without-GST figures are
            // the same totals and all GST amounts are zero.
            acSupGoodsReceiveNoteM.DocumentItemDiscountAmountWithGST = acSupGoodsReceiveNoteM.DocumentItemDiscountTotal;
            acSupGoodsReceiveNoteM.DocumentItemDiscountAmountWithoutGST = acSupGoodsReceiveNoteM.DocumentItemDiscountTotal;
            acSupGoodsReceiveNoteM.DocumentItemGrossTotalWithGST = acSupGoodsReceiveNoteM.DocumentItemGrossTotal;
            acSupGoodsReceiveNoteM.DocumentItemGrossTotalWithoutGST = acSupGoodsReceiveNoteM.DocumentItemGrossTotal;
            acSupGoodsReceiveNoteM.DocumentItemGSTAmount = 0.00M;
            acSupGoodsReceiveNoteM.DocumentItemLocalGSTAmount = 0.00M;
            acSupGoodsReceiveNoteM.DocumentItemTotalPriceWithGST = acSupGoodsReceiveNoteM.DocumentItemTotalPrice;
            acSupGoodsReceiveNoteM.DocumentItemTotalPriceWithoutGST = acSupGoodsReceiveNoteM.DocumentItemTotalPrice;
            acSupGoodsReceiveNoteM.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            acSupGoodsReceiveNoteM.DocumentLocalDiscountAmount = 0.00M;
            acSupGoodsReceiveNoteM.DocumentLocalFinalAmount = acSupGoodsReceiveNoteM.DocumentFinalAmount;
            acSupGoodsReceiveNoteM.DocumentLocalItemDiscountTotalWithGST = acSupGoodsReceiveNoteM.DocumentItemDiscountTotal;
            acSupGoodsReceiveNoteM.DocumentLocalItemDiscountTotalWithoutGST = acSupGoodsReceiveNoteM.DocumentItemDiscountTotal;
            acSupGoodsReceiveNoteM.DocumentLocalItemGrossTotal = acSupGoodsReceiveNoteM.DocumentItemGrossTotal;
            acSupGoodsReceiveNoteM.DocumentLocalItemGrossTotalWithGST = acSupGoodsReceiveNoteM.DocumentItemGrossTotal;
            acSupGoodsReceiveNoteM.DocumentLocalItemGrossTotalWithoutGST = acSupGoodsReceiveNoteM.DocumentItemGrossTotal;
            acSupGoodsReceiveNoteM.DocumentLocalItemTotalPrice = acSupGoodsReceiveNoteM.DocumentItemTotalPrice;
            acSupGoodsReceiveNoteM.DocumentLocalNetAmount = acSupGoodsReceiveNoteM.DocumentItemTotalPrice;
            acSupGoodsReceiveNoteM.DocumentNote = "";
            acSupGoodsReceiveNoteM.DocumentRemark = docHeader.DocumentRemark;
            acSupGoodsReceiveNoteM.EditBy = createBy;
            acSupGoodsReceiveNoteM.EditDate = DateTime.Now;
            acSupGoodsReceiveNoteM.ExtraRemark1 = docHeader.ExtraRemark1;
            acSupGoodsReceiveNoteM.ExtraRemark2 = docHeader.ExtraRemark2;
            acSupGoodsReceiveNoteM.ExtraRemark3 = docHeader.ExtraRemark3;
            acSupGoodsReceiveNoteM.ExtraRemark4 = docHeader.ExtraRemark4;
            acSupGoodsReceiveNoteM.IsCancel = "N";
            acSupGoodsReceiveNoteM.IsEnableGST = "N";
            acSupGoodsReceiveNoteM.AcPurchaseGroupMID = "SYSTEM";
            acSupGoodsReceiveNoteM.IsEnableSLT = "N";
            acSupGoodsReceiveNoteM.IsEnableSVT = "N";
            acSupGoodsReceiveNoteM.RefDocumentNo = docHeader.RefDocumentNo;
            acSupGoodsReceiveNoteM.SSTExemptionCertNumber = "";
            // Stamp starts at 0 for a new header. The detail and serial rows below are given the
            // same value.
            acSupGoodsReceiveNoteM.Stamp = 0;

            #region [ Show Validation ]
            // Each detail row is checked and then turned into a stored row before the next one is
            // read. A failure on row n throws after rows 1 to n-1 have been built but before
            // anything is saved.
            foreach (AcSupGoodsReceiveNoteDSimple detRow in docDetails)
            {
                List<Acvw_AcStockCompany> acStockCompany = new List<Acvw_AcStockCompany>();
                // When both the stock ID and the UOM ID are empty strings, no lookup runs. A blank
                // placeholder record stands in for the stock, so the "Stock not exists" rule is
                // not added and later reads of [0] return the placeholder's default field values.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany acStockCompanyRow = new Acvw_AcStockCompany();
                    acStockCompany.Add(acStockCompanyRow);
                }
                else
                {
                    IDbDataParameter dbDataParameterAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, null, DbType.String);
                    IDbDataParameter dbDataParameterAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, null, DbType.String);
                    // Looks up the stock and UOM pair within this company. It reuses the company
                    // parameter object created for the settings query.
                    acStockCompany = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, StockIsSerialNumber, AccountNoPurchase, AccountNoPurchaseReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", new[] { dbDataParameterAcCompanyID, dbDataParameterAcStockID, dbDataParameterAcStockUOMID });
                }

                // No stock row matched, so a failing rule is added. The message uses detRow, which
                // is captured by the lambda, so the rule reports this row's IDs even when it is
                // rerun on later passes.
                if (acStockCompany.Count == 0) { supplierGoodsReceiveNoteSimpleValidator.RuleFor(r => r).Custom((r, context) => { string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists"); string message = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID); var failure = new ValidationFailure(propertyName, message); failure.ErrorCode = "RecordNotExists"; failure.AttemptedValue = docHeader.AcSupGoodsReceiveNoteMID; context.AddFailure(failure); }); }

                // Serial-numbered stock needs exactly one serial entry per unit. For example,
                // ItemQuantity 3 with 2 serials fails with "The count of serial numbers (2) must
                // be equal to the ItemQuantity (3)", and a null serial list fails with the "Please
                // add" message.
                if (acStockCompany.Count > 0 && acStockCompany[0].StockIsSerialNumber == "Y")
                {
                    supplierGoodsReceiveNoteSimpleValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        if ((detRow.AcSupGoodsReceiveNoteDSerial == null || detRow.AcSupGoodsReceiveNoteDSerial.Count != detRow.ItemQuantity))
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("SerialStock");
                            string message = detRow.AcSupGoodsReceiveNoteDSerial == null
                                ? "Is Serial Number Stock. Stock ID: " + detRow.AcStockID + "; UOM ID: " + detRow.AcStockUOMID + " is a Serial Number Stock. Please add AcSupGoodsReceiveNoteDSerial."
                                : string.Format("The count of serial numbers ({0}) must be equal to the ItemQuantity ({1}). Stock ID: {2}; UOM ID: {3}.",
                                detRow.AcSupGoodsReceiveNoteDSerial.Count, detRow.ItemQuantity, detRow.AcStockID, detRow.AcStockUOMID);

                            var failure = new ValidationFailure(propertyName, message);
                            failure.ErrorCode = "SerialNumberMismatch";
                            failure.AttemptedValue = docHeader.AcSupGoodsReceiveNoteMID;
                            context.AddFailure(failure);
                        }
                    });
                }

                // Stock that is not serial-numbered must not carry any serial entries. A null or
                // empty serial list passes this check.
                if (acStockCompany.Count > 0 && acStockCompany[0].StockIsSerialNumber == "N" && detRow.AcSupGoodsReceiveNoteDSerial != null && detRow.AcSupGoodsReceiveNoteDSerial.Any()) { supplierGoodsReceiveNoteSimpleValidator.RuleFor(r => r).Custom((r, context) => { string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("SerialStock"); string message = string.Format("Stock ID: {0}; UOM ID {1} is not a Serial Number Stock", detRow.AcStockID, detRow.AcStockUOMID); var failure = new ValidationFailure(propertyName, message); failure.ErrorCode = "Unnecessary AcSupGoodsReceiveNoteDSerial"; failure.AttemptedValue = docHeader.AcSupGoodsReceiveNoteMID; context.AddFailure(failure); }); }

                // This validates the whole request again with every rule added so far, including
                // those added for earlier rows. An earlier row that had failed would already have
                // thrown, so in practice only this row's new rules can fail here.
                validationResult = supplierGoodsReceiveNoteSimpleValidator.Validate(request.SupplierGoodsReceiveNote);
                if (!validationResult.IsValid)
                { throw validationResult.ToException(); }

                #endregion [ Show Validation]

                #region [ To AcSGRNM ]
                var acSupGoodsReceiveNoteDRow = new AcSupGoodsReceiveNoteD();
                // Each detail row gets a new GUID string as its key. ItemNo from the request is
                // used as both the item number and the display sequence, and the serial rows and
                // the final response are joined on it.
                acSupGoodsReceiveNoteDRow.AcSupGoodsReceiveNoteDID = Guid.NewGuid().ToString();
                acSupGoodsReceiveNoteDRow.AcSupGoodsReceiveNoteMID = docHeader.AcSupGoodsReceiveNoteMID;
                acSupGoodsReceiveNoteDRow.ItemNo = detRow.ItemNo;
                acSupGoodsReceiveNoteDRow.ItemDisplaySeq = detRow.ItemNo;
                acSupGoodsReceiveNoteDRow.AcCompanyID = acCompanyID;
                acSupGoodsReceiveNoteDRow.AcStockID = detRow.AcStockID;
                acSupGoodsReceiveNoteDRow.AcStockUOMID = detRow.AcStockUOMID;
                acSupGoodsReceiveNoteDRow.ItemUnitPrice = detRow.ItemUnitPrice;
                acSupGoodsReceiveNoteDRow.ItemQuantity = detRow.ItemQuantity;
                acSupGoodsReceiveNoteDRow.ItemGrossTotal = detRow.ItemGrossTotal;
                // ItemDiscountType is filled with the discount amount written out as text.
                acSupGoodsReceiveNoteDRow.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                acSupGoodsReceiveNoteDRow.ItemDiscountAmount = detRow.ItemDiscountAmount;
                acSupGoodsReceiveNoteDRow.ItemTotalPrice = detRow.ItemTotalPrice;
                // The item currency rate is fixed at 1, so each local amount below copies the
                // matching document amount.
                acSupGoodsReceiveNoteDRow.ItemCurrencyRate = 1.0000000000M;
                acSupGoodsReceiveNoteDRow.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                acSupGoodsReceiveNoteDRow.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                acSupGoodsReceiveNoteDRow.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                acSupGoodsReceiveNoteDRow.ItemRemark1 = detRow.ItemRemark1;
                acSupGoodsReceiveNoteDRow.ItemRemark2 = "";
                acSupGoodsReceiveNoteDRow.MatchIsActive = "N";
                acSupGoodsReceiveNoteDRow.MatchType = "";
                acSupGoodsReceiveNoteDRow.MatchDocumentNo = "";
                acSupGoodsReceiveNoteDRow.MatchItemNo = 0;
                acSupGoodsReceiveNoteDRow.CreateBy = createBy;
                acSupGoodsReceiveNoteDRow.CreateDate = DateTime.Now;
                acSupGoodsReceiveNoteDRow.EditBy = createBy;
                acSupGoodsReceiveNoteDRow.EditDate = DateTime.Now;
                acSupGoodsReceiveNoteDRow.Stamp = 0;
                acSupGoodsReceiveNoteDRow.AcLocationID = docHeader.AcLocationID;
                acSupGoodsReceiveNoteDRow.AcTaxID = "";
                // The row is marked GST-inclusive, with a GST percent and GST amounts of zero, so
                // the with-GST and without-GST prices and totals are all the same figure.
                acSupGoodsReceiveNoteDRow.ItemIsGSTInclusive = "Y";
                acSupGoodsReceiveNoteDRow.ItemIsCapitalGoods = "N";
                acSupGoodsReceiveNoteDRow.ItemGSTPercent = 0.0000000000M;
                acSupGoodsReceiveNoteDRow.ItemUnitPriceInput = detRow.ItemUnitPrice;
                acSupGoodsReceiveNoteDRow.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                acSupGoodsReceiveNoteDRow.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                acSupGoodsReceiveNoteDRow.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                acSupGoodsReceiveNoteDRow.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                acSupGoodsReceiveNoteDRow.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                acSupGoodsReceiveNoteDRow.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                acSupGoodsReceiveNoteDRow.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                acSupGoodsReceiveNoteDRow.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                acSupGoodsReceiveNoteDRow.ItemGSTAmount = 0.0000000000M;
                acSupGoodsReceiveNoteDRow.ItemLocalGSTAmount = 0.0000000000M;
                acSupGoodsReceiveNoteDRow.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                acSupGoodsReceiveNoteDRow.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                acSupGoodsReceiveNoteDRow.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                acSupGoodsReceiveNoteDRow.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                acSupGoodsReceiveNoteDRow.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                acSupGoodsReceiveNoteDRow.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;
                // A null tax input is stored as an empty string, and surrounding whitespace is
                // trimmed.
                acSupGoodsReceiveNoteDRow.ItemTaxInput = (detRow.ItemTaxInput ?? "").Trim();
                // The item account prefers the stock's own purchase return account. If that is
                // null or empty, the company default from the settings row is used instead.
                if (!string.IsNullOrEmpty(acStockCompany[0].AccountNoPurchaseReturn)) { acSupGoodsReceiveNoteDRow.AccountNoItem = acStockCompany[0].AccountNoPurchaseReturn; } else { acSupGoodsReceiveNoteDRow.AccountNoItem = acCompanySystemSetting[0].AccountNoPurchaseReturn; }
                acSupGoodsReceiveNoteDRow.AccountNoGST = acCompanySystemSetting[0].AccountNoGSTOutputControl;
                acSupGoodsReceiveNoteDRow.AcAccountDepartmentID = acCompanySystemSetting[0].AcAccountDepartmentID;
                acSupGoodsReceiveNoteDRow.AcAccountJobID = acCompanySystemSetting[0].AcAccountJobID;
                acSupGoodsReceiveNoteDRow.AcTariffID = "";
                // The barcode comes from the stock lookup. For a row with both IDs empty it is
                // whatever the blank placeholder record holds.
                acSupGoodsReceiveNoteDRow.StockBarcode = acStockCompany[0].StockBarcode;
                acSupGoodsReceiveNoteDRow.ItemRemark3 = "";
                acSupGoodsReceiveNoteDList.Add(acSupGoodsReceiveNoteDRow);

                // Each serial entry becomes its own row with a quantity of 1 and a new GUID key,
                // joined to the detail by the document number and ItemNo.
                if (detRow.AcSupGoodsReceiveNoteDSerial != null)
                {
                    foreach (AcSupGoodsReceiveNoteDSerialSimple itemSerial in detRow.AcSupGoodsReceiveNoteDSerial)
                    {
                        // Reruns the same accumulated rules once for each serial entry, before the
                        // serial row is built.
                        validationResult = supplierGoodsReceiveNoteSimpleValidator.Validate(request.SupplierGoodsReceiveNote);
                        if (!validationResult.IsValid)
                        { throw validationResult.ToException(); }

                        var acSupGoodsReceiveNoteDSerial = new AcSupGoodsReceiveNoteDSerial()
                        {
                            AcSupGoodsReceiveNoteDSerialID = Guid.NewGuid().ToString(),
                            AcSupGoodsReceiveNoteMID = docHeader.AcSupGoodsReceiveNoteMID,
                            ItemNo = detRow.ItemNo,
                            ItemDisplaySeq = detRow.ItemNo,
                            AcCompanyID = acCompanyID,
                            AcStockID = detRow.AcStockID,
                            AcStockUOMID = detRow.AcStockUOMID,
                            StockSerialNumber = itemSerial.StockSerialNumber,
                            ItemQuantity = 1.0000000000M,
                            ItemRemark1 = detRow.ItemRemark1,
                            ItemRemark2 = "",
                            CreateBy = createBy,
                            CreateDate = DateTime.Now,
                            EditBy = createBy,
                            EditDate = DateTime.Now,
                            Stamp = 0,
                            MatchIsActive = "N",
                            MatchItemNo = 0
                        };
                        acSupGoodsReceiveNoteDSerialList.Add(acSupGoodsReceiveNoteDSerial);
                    }
                }

                #endregion [ To AcSGRNM ]
            }

            #region [ New ADO.NET Code Style ]

            // The header, every detail row and every serial row are saved in one transaction, so a
            // failure on any of them leaves none of them saved. The header is written first, then
            // the details, then the serials.
            var dbTrans = Db.OpenTransaction();
            try
            {
                // With references set to false, only this row is written. The detail and serial
                // rows are saved explicitly below.
                Db.Save(acSupGoodsReceiveNoteM, references: false);

                foreach (var acSupGoodsReceiveNoteD in acSupGoodsReceiveNoteDList)
                {
                    Db.Save(acSupGoodsReceiveNoteD, references: false);
                }

                foreach (var acSupGoodsReceiveNoteDSerial in acSupGoodsReceiveNoteDSerialList)
                {
                    Db.Save(acSupGoodsReceiveNoteDSerial, references: false);
                }
                dbTrans.Commit();
            }
            catch (Exception ex)
            {
                // After a rollback, the database error is wrapped in a failing validation rule so
                // the caller gets the same error shape as other failures. The message holds the
                // document number, a blank line, and the exception text.
                dbTrans.Rollback();
                supplierGoodsReceiveNoteSimpleValidator.RuleFor(r => r).Custom((r, context) => { string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving"); string message = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupGoodsReceiveNoteMID, Environment.NewLine, ex.Message); var failure = new ValidationFailure(propertyName, message); failure.ErrorCode = "DocumentSaving"; failure.AttemptedValue = docHeader.AcSupGoodsReceiveNoteMID; context.AddFailure(failure); });
                validationResult = supplierGoodsReceiveNoteSimpleValidator.Validate(request.SupplierGoodsReceiveNote);
                if (!validationResult.IsValid)
                { throw validationResult.ToException(); }
            }

            // Holds the label of the current posting step so the error message can say where
            // posting stopped.
            string strPostingSteps = "";
            try
            {
                strPostingSteps = "Posting State";
                var dbStatement = Db.CreateCommand();
                // Runs the posting procedure for the document number only after the save has been
                // committed. This call is outside the transaction, so if it fails the saved
                // header, details and serials stay in the database.
                dbStatement.CommandText = "EXEC dbo.pfPostSupGoodsReceiveNote @DocumentNumber";
                dbStatement.CommandType = CommandType.Text;
                dbStatement.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupGoodsReceiveNoteMID));
                dbStatement.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // The posting error is reported as a validation failure that names the step, then
                // the document number, a blank line and the exception text.
                supplierGoodsReceiveNoteSimpleValidator.RuleFor(r => r).Custom((r, context) => { string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting"); string message = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupGoodsReceiveNoteMID, Environment.NewLine, ex.Message); var failure = new ValidationFailure(propertyName, message); failure.ErrorCode = "DocumentPosting"; failure.AttemptedValue = docHeader.AcSupGoodsReceiveNoteMID; context.AddFailure(failure); });
                validationResult = supplierGoodsReceiveNoteSimpleValidator.Validate(request.SupplierGoodsReceiveNote);
                if (!validationResult.IsValid)
                { throw validationResult.ToException(); }
            }

            // The response is read back from the database, not built from the request, so it
            // reflects whatever the save and the posting procedure left stored.
            var finalResponseDto = new SupplierGoodsReceiveNoteSimple();
            finalResponseDto.DocumentHeader = Db.Single<AcSupGoodsReceiveNoteMSimple>(x => x.AcSupGoodsReceiveNoteMID == docHeader.AcSupGoodsReceiveNoteMID);
            // Details are sorted by ItemNo in memory after they are loaded.
            finalResponseDto.DocumentDetails = Db.Select<AcSupGoodsReceiveNoteDSimple>(o => o.AcSupGoodsReceiveNoteMID == docHeader.AcSupGoodsReceiveNoteMID).OrderBy(p => p.ItemNo).ToList();
            var acSupGoodsReceiveNoteDSerialSimple = Db.Select<AcSupGoodsReceiveNoteDSerialSimple>(serial => serial.AcSupGoodsReceiveNoteMID == docHeader.AcSupGoodsReceiveNoteMID).OrderBy(p => p.ItemNo).ToList();
            // Serials are grouped under each detail by matching the document number and ItemNo. A
            // detail with no serials gets an empty list, not null.
            foreach (var detail in finalResponseDto.DocumentDetails)
            { detail.AcSupGoodsReceiveNoteDSerial = acSupGoodsReceiveNoteDSerialSimple.Where(x => x.AcSupGoodsReceiveNoteMID == detail.AcSupGoodsReceiveNoteMID && x.ItemNo == detail.ItemNo).ToList(); }

            return new CreateSupplierGoodsReceiveNoteSimpleResponse { SupplierGoodsReceiveNote = finalResponseDto };

            #endregion [New ADO.NET Code Style]
        }
    }
}
