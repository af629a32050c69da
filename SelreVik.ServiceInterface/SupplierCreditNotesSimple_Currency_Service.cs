/*
 * Creates one foreign-currency supplier credit note from a web request and then posts it. The
 * single Post handler first runs a request validator. It then runs database existence checks on
 * the note, supplier, location and stock, adding each failure as a custom rule on a shared
 * validator and throwing as soon as a validation pass finds one. It then builds the header, detail
 * rows and knock-off rows and fills the e-invoice fields from the supplier record, the company
 * record and the request. All rows are saved in one transaction, a fixed chain of posting
 * procedures runs, and the stored header and details are read back as the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.Text;
using System.Security.Claims;
using System.Security.Cryptography;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SupplierCreditNote = SelreVik.ServiceModel.Types.SupplierCreditNote;
using SelreVik.ServiceInterface.lib;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using SelreVik.ServiceInterface.Helpers;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every call needs an authenticated session, and Post also demands the add permission named on
    /// it. Apart from the constant, the class declares no fields of its own. Each call works only
    /// through the Db connection provided by the ServiceStack base Service, so all working data
    /// lives in locals of Post.
    /// </summary>
    [Authenticate]
    public class SupplierCreditNotesSimple_Currency_Service : Service
    {
        private const int PageCount = 20;

        #region Supplier Credit Notes (Simple) - Currency

        /// <summary>
        /// Handles the create request end to end and returns the stored note. Every kind of failure
        /// leaves as an exception built from a FluentValidation result: bad input, missing master
        /// data, save errors and posting errors. The caller therefore always receives errors in the
        /// same validation shape. Nothing is written until the header, every detail row and every
        /// knock-off row have passed their checks. Rows are checked in request order, and the first
        /// failing row stops the request.
        /// </summary>
        [RequiredPermission("SupplierCreditNote-Transaction.ADD")]
        public object Post(SelreVik.ServiceModel.CreateSupplierCreditNoteSimple_Currency request)
        {
            // Raises the command timeout of this connection to 600 seconds. It applies to the
            // lookups, the save and the posting procedures this method issues on Db afterwards.
            OrmLiteConfig.SetCommandTimeout(Db, 600);

            // Maps the request's header, detail list and knock-off list onto the currency model
            // types by matching property names. These models only feed values into the storage
            // rows built below; they are not themselves saved.
            var docHeader = request.SupplierCreditNote.DocumentHeader.ConvertTo<SupplierCreditNote.AcSupCreditNoteMSimple_Currency>();
            var docDetails = request.SupplierCreditNote.DocumentDetails.ConvertTo<List<SupplierCreditNote.AcSupCreditNoteDSimple_Currency>>();
            var docKnockOffDetails = request.SupplierCreditNote.DocumentKnockOffDetails.ConvertTo<List<SupplierCreditNote.AcSupCreditNoteAsSimple_Currency>>();

            // prepare doc details record
            var docHeaderNew = new SupplierCreditNote.AcSupCreditNoteM();
            // Detail and knock-off storage rows collect in these lists and reach the database only
            // after every posted row has passed its checks.
            var docDetailsNew = new List<SupplierCreditNote.AcSupCreditNoteD>();
            var docKnockOffDetailsNew = new List<SupplierCreditNote.AcSupCreditNoteAs>();

            // First pass covers rules that need only the posted data. A failure here throws before
            // any database lookup runs.
            var validator = new SupplierCreditNoteSimple_Add_Validator_Currency();
            var result = new ValidationResult();
            // Validation runs on the posted credit note object as sent, not on the converted
            // models, and the same object is passed to every later pass.
            result = validator.Validate(request.SupplierCreditNote);
            if (!result.IsValid)
            {
                throw result.ToException();
            }

            // Shared validator that collects failures from the database checks. A rule is added
            // only after a check has already failed, and each such rule always adds its failure.
            // The next Validate call is therefore certain to report it and throw, while a check
            // that passes adds nothing.
            var commonValidator = new SupplierCreditNoteSimple_Currency_Validator();

            // ExecuteScalar returns null when the query finds no row. A non-null result means a
            // note with this ID is already stored, and the create is refused.
            var dbCmdExists = Db.CreateCommand();
            dbCmdExists.CommandText = @" 
                SELECT 1 As Record FROM AcSupCreditNoteM WHERE AcSupCreditNoteMID = @AcSupCreditNoteMID";
            dbCmdExists.CommandType = System.Data.CommandType.Text;
            dbCmdExists.Parameters.Add(Db.CreateParam("AcSupCreditNoteMID", docHeader.AcSupCreditNoteMID, typeof(string)));
            var recordExists = dbCmdExists.ExecuteScalar();

            if (recordExists != null)
            {
                // The rule ignores the object it validates. Its only job is to add a failure whose
                // attempted value is the note ID and whose error code clients can match on. Every
                // existence failure uses the IsExists property name and tells the cases apart by
                // code and message.
                commonValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var description = string.Format("Record already exists. Credit Note Number: {0}", docHeader.AcSupCreditNoteMID);
                    var validationFailure = new ValidationFailure(propertyName, description, docHeader.AcSupCreditNoteMID, "RecordExists");
                    context.AddFailure(validationFailure);
                });
            }

            // Second duplicate check: one supplier may not hold two notes with the same supplier
            // credit note number, even when the note IDs differ.
            var dbCmdExists2 = Db.CreateCommand();
            dbCmdExists2.CommandText = @" 
                SELECT 1 As Record FROM AcSupCreditNoteM WHERE AcSupplierID = @AcSupplierID AND SupplierCreditNoteNumber = @SupplierCreditNoteNumber";
            dbCmdExists2.CommandType = System.Data.CommandType.Text;
            dbCmdExists2.Parameters.Add(Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string)));
            dbCmdExists2.Parameters.Add(Db.CreateParam("SupplierCreditNoteNumber", docHeader.SupplierCreditNoteNumber, typeof(string)));
            var recordExists2 = dbCmdExists2.ExecuteScalar();

            if (recordExists2 != null)
            {
                commonValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var description = string.Format("Record already exists. Supplier ID: {0}; Supplier Credit Note Number: {1}", docHeader.AcSupplierID, docHeader.SupplierCreditNoteNumber);
                    var validationFailure = new ValidationFailure(propertyName, description, docHeader.AcSupCreditNoteMID, "RecordExists");
                    context.AddFailure(validationFailure);
                });
            }

            var dbCmdExists3 = Db.CreateCommand();
            dbCmdExists3.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            dbCmdExists3.CommandType = System.Data.CommandType.Text;
            dbCmdExists3.Parameters.Add(Db.CreateParam("AcLocationID", docHeader.AcLocationID, typeof(string)));
            var recordExists3 = dbCmdExists3.ExecuteScalar();

            // The location must exist, the reverse test of the duplicate checks. It is also the
            // source of the company ID read below, so this check guards that lookup.
            if (recordExists3 == null)
            {
                commonValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var description = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var validationFailure = new ValidationFailure(propertyName, description, docHeader.AcSupCreditNoteMID, "RecordNotExists");
                    context.AddFailure(validationFailure);
                });
            }

            var dbCmdExists4 = Db.CreateCommand();
            dbCmdExists4.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            dbCmdExists4.CommandType = System.Data.CommandType.Text;
            dbCmdExists4.Parameters.Add(Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, typeof(string)));
            var recordExists4 = dbCmdExists4.ExecuteScalar();

            // The supplier must exist, because its term and currency are read further down.
            if (recordExists4 == null)
            {
                commonValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var description = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                    var validationFailure = new ValidationFailure(propertyName, description, docHeader.AcSupCreditNoteMID, "RecordNotExists");
                    context.AddFailure(validationFailure);
                });
            }

            // All four header checks are reported together in this one pass. A request with both a
            // duplicate number and an unknown supplier gets both messages at once.
            result = commonValidator.Validate(request.SupplierCreditNote);
            if (!result.IsValid)
            {
                throw result.ToException();
            }

            // The note's company is taken from its location, not from the request. Every company
            // setting and stock lookup below is scoped by this company ID.
            var dbCmd = Db.CreateParam("AcLocationID", docHeader.AcLocationID, System.Data.DbType.String);
            var strAcCompanyID = Db.Scalar<string>(
                @"SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID",
                new[] {
                    dbCmd
                });

            // Fixed user name written into every create and edit audit field of the header, detail
            // and knock-off rows.
            var strUserName = "WEB API";

            // [AcCompanySystemSetting]
            List<AcCompanySystemSetting> sqlListAcCompanySystemSetting = null;

            // This company parameter is reused as the company filter of the stock query inside the
            // detail loop.
            var dbCmdAcCompanySystemSetting =
                Db.CreateParam("AcCompanyID", strAcCompanyID, type: DbType.String);
            // Loads default ledger accounts, department, job and the consolidation day count for
            // the company. Later code reads only the first row and expects one to exist; an empty
            // result throws at the first [0] index.
            sqlListAcCompanySystemSetting =
                Db.SqlList<AcCompanySystemSetting>(
                    @"SELECT AcCompanyID, AccountNoTradeCreditorControl, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoTradeCreditorBadDebtControl, AccountNoGSTInputControl, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID, EInvoiceMYSConsolidateByDaysAfterMonth FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID",
                    new[] {
                        dbCmdAcCompanySystemSetting
                    });

            // [AcSupplier]
            List<AcSupplier> sqlListSupplier = null;

            // Supplier row read for its payment term. The existence check above means a row is
            // there, and only the first is used.
            var dbCmdSupplier =
                Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, type: DbType.String);
            sqlListSupplier =
                Db.SqlList<AcSupplier>(
                    @"SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID",
                    new[] {
                        dbCmdSupplier
                    });

            //-------------------------------
            // SupplierCreditNote.AcSupCreditNoteM

            docHeaderNew.AcAccountDepartmentID = sqlListAcCompanySystemSetting[0].AcAccountDepartmentID;
            // Department, job and the discount, tax, trade and bad-debt accounts of the header all
            // come from company settings. The request supplies only identity, location, currency,
            // dates, remarks and the cent balance.
            docHeaderNew.AcAccountJobID = sqlListAcCompanySystemSetting[0].AcAccountJobID;
            docHeaderNew.AcCompanyID = strAcCompanyID;
            docHeaderNew.AccountNoDiscount = sqlListAcCompanySystemSetting[0].AccountNoPurchaseDiscount;
            docHeaderNew.AccountNoTax = sqlListAcCompanySystemSetting[0].AccountNoPurchaseTax;
            docHeaderNew.AccountNoTrade = sqlListAcCompanySystemSetting[0].AccountNoTradeCreditorControl;
            docHeaderNew.AcSupCreditNoteMID = docHeader.AcSupCreditNoteMID;
            docHeaderNew.AcSupplierID = docHeader.AcSupplierID;
            docHeaderNew.AcLocationID = docHeader.AcLocationID;
            docHeaderNew.AccountNoGSTForDiscount = sqlListAcCompanySystemSetting[0].AccountNoGSTInputControl;
            docHeaderNew.AccountNoTradeBadDebt = sqlListAcCompanySystemSetting[0].AccountNoTradeCreditorBadDebtControl;
            // The payment term comes from the supplier record, never from the request.
            docHeaderNew.AcTermID = sqlListSupplier[0].AcTermID;
            docHeaderNew.CreateBy = strUserName;
            docHeaderNew.CreateDate = DateTime.Now;
            // Document totals in the note's currency are sums of the posted line amounts; no line
            // is recomputed from price and quantity. For lines with ItemTotalPrice 100 and 50, the
            // item total price and the net amount are both 150.
            docHeaderNew.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            docHeaderNew.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            docHeaderNew.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            docHeaderNew.DocumentNetAmount = docHeaderNew.DocumentItemTotalPrice;
            docHeaderNew.DocumentCentBalance = docHeader.DocumentCentBalance;
            // The final amount adds the cent balance to the net, so a net of 150 with a cent
            // balance of 0.02 gives 150.02. A negative cent balance lowers the final amount.
            docHeaderNew.DocumentFinalAmount = docHeaderNew.DocumentNetAmount + docHeaderNew.DocumentCentBalance;
            // Only the calendar day of the posted date is kept, both here and for DocumentDate, so
            // a time part in the request never reaches the stored header.
            docHeaderNew.GSTDocumentDate = docHeader.DocumentDate.Date;
            docHeaderNew.AcPurchaseGroupMID = "SYSTEM";
            docHeaderNew.AcCurrencyID = docHeader.AcCurrencyID;
            docHeaderNew.CurrencyRate = docHeader.CurrencyRate;
            docHeaderNew.DocumentDate = docHeader.DocumentDate.Date;
            // There is no document-level discount and GST is disabled. Each with-GST and
            // without-GST total therefore equals its plain total, and every GST amount is zero.
            docHeaderNew.DocumentDiscountAmount = 0.0000000000m;
            docHeaderNew.DocumentDiscountType = "";
            docHeaderNew.DocumentItemDiscountAmountWithGST = docHeaderNew.DocumentItemDiscountTotal;
            docHeaderNew.DocumentItemDiscountAmountWithoutGST = docHeaderNew.DocumentItemDiscountTotal;
            docHeaderNew.DocumentItemGrossTotalWithGST = docHeaderNew.DocumentItemGrossTotal;
            docHeaderNew.DocumentItemGrossTotalWithoutGST = docHeaderNew.DocumentItemGrossTotal;
            docHeaderNew.DocumentItemTotalPriceWithoutGST = docHeaderNew.DocumentItemTotalPrice;
            docHeaderNew.DocumentItemGSTAmount = 0.0000000000m;
            docHeaderNew.DocumentItemLocalGSTAmount = 0.0000000000m;
            // Local-currency totals are summed from the posted local line amounts, not derived
            // from CurrencyRate, so the header always equals the sum of its lines in local
            // currency.
            docHeaderNew.DocumentLocalItemDiscountTotalWithGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            docHeaderNew.DocumentLocalItemDiscountTotalWithoutGST = docDetails.Sum(item => item.ItemLocalDiscountAmount);
            docHeaderNew.DocumentLocalItemGrossTotal = docDetails.Sum(item => item.ItemLocalGrossTotal);
            docHeaderNew.DocumentLocalItemGrossTotalWithGST = docHeaderNew.DocumentLocalItemGrossTotal;
            docHeaderNew.DocumentLocalItemGrossTotalWithoutGST = docHeaderNew.DocumentLocalItemGrossTotal;
            docHeaderNew.DocumentLocalItemTotalPrice = docDetails.Sum(item => item.ItemLocalTotalPrice);
            docHeaderNew.DocumentLocalNetAmount = docDetails.Sum(item => item.ItemLocalTotalPrice);
            // The cent balance is the only value converted here: it is multiplied by CurrencyRate
            // and rounded to 2 places with midpoints away from zero. A cent balance of 0.02 at
            // rate 4.7 gives 0.094, stored as 0.09. A cent balance of 0.025 at rate 5 gives 0.125,
            // stored as 0.13.
            docHeaderNew.DocumentLocalCentBalance = Math.Round(docHeader.DocumentCentBalance * docHeader.CurrencyRate, 2, MidpointRounding.AwayFromZero);
            docHeaderNew.DocumentLocalDiscountAmount = 0.0000000000m;
            // The local final amount is the local net plus the converted cent balance. For
            // example, a local net of 705 plus 0.09 gives 705.09.
            docHeaderNew.DocumentLocalFinalAmount = docHeaderNew.DocumentLocalNetAmount + docHeaderNew.DocumentLocalCentBalance;
            docHeaderNew.DocumentNote = "";
            docHeaderNew.DocumentRemark = docHeader.DocumentRemark;
            docHeaderNew.EditBy = strUserName;
            docHeaderNew.EditDate = DateTime.Now;
            docHeaderNew.ExtraRemark1 = docHeader.ExtraRemark1;
            docHeaderNew.ExtraRemark2 = docHeader.ExtraRemark2;
            docHeaderNew.ExtraRemark3 = docHeader.ExtraRemark3;
            docHeaderNew.ExtraRemark4 = docHeader.ExtraRemark4;
            // Flags are Y/N strings. A new note is never cancelled, and GST, SLT and SVT are all
            // marked disabled.
            docHeaderNew.IsCancel = "N";
            docHeaderNew.IsEnableGST = "N";
            docHeaderNew.IsEnableSLT = "N";
            docHeaderNew.IsEnableSVT = "N";
            docHeaderNew.RefDocumentNo = docHeader.RefDocumentNo;
            docHeaderNew.SupplierCreditNoteNumber = docHeader.SupplierCreditNoteNumber;
            docHeaderNew.SSTExemptionCertNumber = "";
            docHeaderNew.Stamp = 0;

            //-------------------------------
            // AcSupplierCreditNoteD
            //-------------------------------

            List<Acvw_AcStockCompany> sqlListAcStockCompany;

            // Each posted line is checked and then converted, in order. The first failing line
            // throws, so later lines are not checked and nothing has been saved.
            foreach (var detRow in docDetails)
            {
                // Missing match fields are set first so the Y/N check and the match lookup below
                // never see null. An empty string is left as it is and is stored as N further
                // down.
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

                // The stock list is rebuilt for every line. Later code reads its first entry for
                // the item account, the barcode and the e-invoice defaults.
                sqlListAcStockCompany = new List<Acvw_AcStockCompany>();

                // A line with both stock ID and UOM ID empty skips the query, and a blank entry is
                // added instead so the first-entry reads below still work. Its empty
                // purchase-return account makes the line take the company's account.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany AcStockCompany = new Acvw_AcStockCompany();
                    sqlListAcStockCompany.Add(AcStockCompany);
                }
                else
                {
                    // [AcStockCompany]
                    var dbCmdAcStockID = Db.CreateParam("AcStockID", detRow.AcStockID, type: DbType.String);
                    var dbCmdAcStockUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, type: DbType.String);
                    sqlListAcStockCompany =
                        Db.SqlList<Acvw_AcStockCompany>(
                            @" 
                        SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoPurchase, 
                               AccountNoPurchaseReturn, AcEInvoiceItemTaxTypeID, AcEInvoiceItemClassificationID
                        FROM Acvw_AcStockCompany 
                        WHERE AcCompanyID = @AcCompanyID 
                        AND AcStockID = @AcStockID
                        AND AcStockUOMID = @AcStockUOMID
                        ",
                            new[] {
                                dbCmdAcCompanySystemSetting, dbCmdAcStockID, dbCmdAcStockUOMID
                            });
                }

                // An empty stock result fails the line with RecordNotExists. The failure is thrown
                // by the validation pass after the match checks, before any first-entry read of
                // the empty list.
                if (sqlListAcStockCompany.Count == 0)
                {
                    commonValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var description = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var validationFailure = new ValidationFailure(propertyName, description, docHeader.AcSupCreditNoteMID, "RecordNotExists");
                        context.AddFailure(validationFailure);
                    });
                }

                // MatchIsActive accepts only Y or N. An empty value skips this check.
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    switch (detRow.MatchIsActive)
                    {
                        case "Y":
                        case "N":
                            break;
                        default:
                            commonValidator.RuleFor(r => r).Custom((r, context) =>
                            {
                                var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("MatchIsActive");
                                var description = string.Format("MatchIsActive value provided must be Y/N. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                                var validationFailure = new ValidationFailure(propertyName, description, docHeader.AcSupCreditNoteMID, "Invalid_YN");
                                context.AddFailure(validationFailure);
                            });
                            break;
                    }
                }

                // For a matched line, the stored procedure returns the source line's remaining
                // quantity, and only its first row is used. The posted quantity may equal that
                // balance but not exceed it. With a balance of 5, a quantity of 5 passes and 6
                // fails as QuantityOvermatched.
                if (detRow.MatchIsActive == "Y")
                {
                    var docStockMatchInfo = Db.SqlList<DocumentStockMatchInfo>("EXEC dbo.pfGetDocumentStockMatchInfo @MatchType, @MatchDocumentNo, @MatchItemNo",
                    new
                    {
                        MatchType = detRow.MatchType,
                        MatchDocumentNo = detRow.MatchDocumentNo,
                        MatchItemNo = detRow.MatchItemNo
                    });

                    if (docStockMatchInfo.Count > 0)
                    {
                        if (docStockMatchInfo[0].ItemBalanceQuantity < detRow.ItemQuantity)
                        {
                            commonValidator.RuleFor(r => r).Custom((r, context) =>
                            {
                                var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("QuantityOvermatched");
                                var description = string.Format("Quantity overmatched. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}; Quantity Available for Matching: {3:n4}",
                                    detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, docStockMatchInfo[0].ItemBalanceQuantity);
                                var validationFailure = new ValidationFailure(propertyName, description, docHeader.AcSupCreditNoteMID, "QuantityOvermatched");
                                context.AddFailure(validationFailure);
                            });
                        }
                    }
                    else
                    {
                        // No row back from the procedure means the referenced document line was
                        // not found, and the line fails with RecordNotExists.
                        commonValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("MatchInfoNotFound");
                            var description = string.Format("Match document not exists. Stock ID: {0}; UOM ID {1}. Quantity: {2:n4}. Match Document Type: {3}; Match Document Number {4}",
                                detRow.AcStockID, detRow.AcStockUOMID, detRow.ItemQuantity, detRow.MatchType, detRow.MatchDocumentNo);
                            var validationFailure = new ValidationFailure(propertyName, description, docHeader.AcSupCreditNoteMID, "RecordNotExists");
                            context.AddFailure(validationFailure);
                        });
                    }
                }

                // Validate reruns every rule added so far. Earlier lines left no failing rules,
                // because any failure would already have thrown, so only this line's problems are
                // reported here.
                result = commonValidator.Validate(request.SupplierCreditNote);
                if (!result.IsValid)
                {
                    throw result.ToException();
                }

                //-------------------------------
                var docDetailsNewRow = new SupplierCreditNote.AcSupCreditNoteD();
                // Each detail row gets a fresh GUID string as its key and is tied to the header by
                // the note ID. The display order is the posted ItemNo.
                docDetailsNewRow.AcSupCreditNoteDID = Guid.NewGuid().ToString();
                docDetailsNewRow.AcSupCreditNoteMID = docHeader.AcSupCreditNoteMID;
                docDetailsNewRow.ItemNo = detRow.ItemNo;
                docDetailsNewRow.ItemDisplaySeq = detRow.ItemNo;
                docDetailsNewRow.AcCompanyID = strAcCompanyID;
                docDetailsNewRow.AcStockID = detRow.AcStockID;
                docDetailsNewRow.AcStockUOMID = detRow.AcStockUOMID;
                docDetailsNewRow.ItemUnitPrice = detRow.ItemUnitPrice;
                docDetailsNewRow.ItemQuantity = detRow.ItemQuantity;
                docDetailsNewRow.ItemGrossTotal = detRow.ItemGrossTotal;
                docDetailsNewRow.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                docDetailsNewRow.ItemDiscountAmount = detRow.ItemDiscountAmount;
                docDetailsNewRow.ItemTotalPrice = detRow.ItemTotalPrice;
                // The line currency rate is stored as 1 on every row; only the header carries the
                // document's actual rate.
                docDetailsNewRow.ItemCurrencyRate = 1.0000000000M;
                docDetailsNewRow.ItemLocalGrossTotal = detRow.ItemLocalGrossTotal;
                docDetailsNewRow.ItemLocalDiscountAmount = detRow.ItemLocalDiscountAmount;
                docDetailsNewRow.ItemLocalTotalPrice = detRow.ItemLocalTotalPrice;
                docDetailsNewRow.ItemRemark1 = detRow.ItemRemark1;
                docDetailsNewRow.ItemRemark2 = "";
                // Match fields get defaults here and are overwritten further down from the request
                // values, so the stored row keeps the posted match.
                docDetailsNewRow.MatchIsActive = "N";
                docDetailsNewRow.MatchType = "";
                docDetailsNewRow.MatchDocumentNo = "";
                docDetailsNewRow.MatchItemNo = 0;
                docDetailsNewRow.CreateBy = strUserName;
                docDetailsNewRow.CreateDate = DateTime.Now;
                docDetailsNewRow.EditBy = strUserName;
                docDetailsNewRow.EditDate = DateTime.Now;
                docDetailsNewRow.Stamp = 0;
                // Lines carry no tax code, count as GST inclusive and not capital goods, and have
                // a GST percent of 0. With GST at zero, the inclusive and exclusive amounts below
                // are the same values.
                docDetailsNewRow.AcTaxID = "";
                docDetailsNewRow.ItemIsGSTInclusive = "Y";
                docDetailsNewRow.ItemIsCapitalGoods = "N";
                docDetailsNewRow.ItemGSTPercent = 0.000000000000000M;
                docDetailsNewRow.ItemUnitPriceInput = detRow.ItemUnitPrice;
                docDetailsNewRow.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                // without GST support, it should be equals to sales/purchase amount, not sales/purchase excluded GST
                docDetailsNewRow.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                docDetailsNewRow.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                docDetailsNewRow.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                docDetailsNewRow.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                docDetailsNewRow.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                docDetailsNewRow.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                docDetailsNewRow.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                docDetailsNewRow.ItemGSTAmount = 0.0000000000M;
                docDetailsNewRow.ItemLocalGSTAmount = 0.0000000000M;
                docDetailsNewRow.ItemLocalGrossTotalWithGST = detRow.ItemLocalGrossTotal;
                docDetailsNewRow.ItemLocalGrossTotalWithoutGST = detRow.ItemLocalGrossTotal;
                docDetailsNewRow.ItemLocalDiscountAmountWithGST = detRow.ItemLocalDiscountAmount;
                docDetailsNewRow.ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmount;
                docDetailsNewRow.ItemLocalTotalPriceWithGST = detRow.ItemLocalTotalPrice;
                docDetailsNewRow.ItemLocalTotalPriceWithoutGST = detRow.ItemLocalTotalPrice;
                docDetailsNewRow.AcLocationID = docHeader.AcLocationID;
                // The tax input is trimmed, and a null value becomes an empty string.
                docDetailsNewRow.ItemTaxInput = (detRow.ItemTaxInput ?? "").Trim();

                // The item ledger account is the stock's purchase-return account when one is set,
                // otherwise the company's default purchase-return account. Blank non-stock lines
                // always end up with the company account.
                if (!string.IsNullOrEmpty(sqlListAcStockCompany[0].AccountNoPurchaseReturn))
                {
                    docDetailsNewRow.AccountNoItem = sqlListAcStockCompany[0].AccountNoPurchaseReturn;
                }
                else
                {
                    docDetailsNewRow.AccountNoItem = sqlListAcCompanySystemSetting[0].AccountNoPurchaseReturn;
                }

                // The GST account is the company's output control account, the same one the
                // knock-off rows use.
                docDetailsNewRow.AccountNoGST = sqlListAcCompanySystemSetting[0].AccountNoGSTOutputControl;
                docDetailsNewRow.AcAccountDepartmentID = sqlListAcCompanySystemSetting[0].AcAccountDepartmentID;
                docDetailsNewRow.AcAccountJobID = sqlListAcCompanySystemSetting[0].AcAccountJobID;
                docDetailsNewRow.AcTariffID = "";
                // The barcode comes from the stock lookup, or from the blank entry for non-stock
                // lines.
                docDetailsNewRow.StockBarcode = sqlListAcStockCompany[0].StockBarcode;
                docDetailsNewRow.ItemRemark3 = "";

                // Missing values were already filled at the top of the loop, so these branches
                // mainly turn an empty posted value into N or an empty string.
                if (!string.IsNullOrEmpty(detRow.MatchIsActive))
                {
                    docDetailsNewRow.MatchIsActive = detRow.MatchIsActive;
                }
                else
                {
                    docDetailsNewRow.MatchIsActive = "N";
                }

                if (!string.IsNullOrEmpty(detRow.MatchType))
                {
                    docDetailsNewRow.MatchType = detRow.MatchType;
                }
                else
                {
                    docDetailsNewRow.MatchType = "";
                }

                if (!string.IsNullOrEmpty(detRow.MatchDocumentNo))
                {
                    docDetailsNewRow.MatchDocumentNo = detRow.MatchDocumentNo;
                }
                else
                {
                    docDetailsNewRow.MatchDocumentNo = "";
                }

                // MatchItemNo is copied unchanged, even when matching is off.
                docDetailsNewRow.MatchItemNo = detRow.MatchItemNo;

                // E-Invoice line specific
                docDetailsNewRow.EInvoiceItemDescription = (detRow.ItemRemark1.Length <= 300) ? detRow.ItemRemark1 : detRow.ItemRemark1.Substring(0, 300);
                // E-invoice line amounts reuse the without-GST values, with tax rate and tax
                // amount set to 0.
                docDetailsNewRow.EInvoiceItemUnitPrice = docDetailsNewRow.ItemUnitPriceWithoutGST;
                docDetailsNewRow.EInvoiceItemTaxRate = 0M;
                docDetailsNewRow.EInvoiceItemTaxAmount = 0M;
                docDetailsNewRow.EInvoiceItemSubTotal = docDetailsNewRow.ItemGrossTotalWithoutGST;
                docDetailsNewRow.EInvoiceItemTotalExcludingTax = docDetailsNewRow.ItemTotalPriceWithoutGST;
                docDetailsNewRow.EInvoiceItemQuantity = detRow.ItemQuantity;
                // The e-invoice measurement keeps at most 5 characters of the UOM ID, so a UOM of
                // PIECES is sent as PIECE.
                docDetailsNewRow.EInvoiceItemMeasurement = (detRow.AcStockUOMID.Length <= 5) ? detRow.AcStockUOMID : detRow.AcStockUOMID.Substring(0, 5);
                docDetailsNewRow.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;

                // (Start) Resolve AcEInvoiceItemClassificationID & AcEInvoiceItemTaxTypeID on dtl level
                string postedClassId = (detRow.AcEInvoiceItemClassificationID ?? "").Trim();
                string postedTaxTypeId = (detRow.AcEInvoiceItemTaxTypeID ?? "").Trim();

                // 1) Validate against master data ONLY if posted a non-empty value
                if (!string.IsNullOrWhiteSpace(postedClassId))
                {
                    // A posted classification must exist in its master table, and COUNT(1) returns
                    // 0 when it does not. A code that was not posted is not checked, because the
                    // stock default or the fixed fallback is used instead.
                    var dbCmdClassDet = Db.CreateParam("Id", postedClassId, type: DbType.String);
                    var classCountDet = Db.Scalar<int>(
                        "SELECT COUNT(1) FROM AcEInvoiceItemClassification WHERE AcEInvoiceItemClassificationID = @Id",
                        new[] { dbCmdClassDet });

                    if (classCountDet == 0)
                    {
                        commonValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("AcEInvoiceItemClassificationID");
                            var description = string.Format("E-Invoice Item Classification not exists. Code: {0} (ItemNo: {1})", postedClassId, detRow.ItemNo);
                            context.AddFailure(new ValidationFailure(propertyName, description, postedClassId, "RecordNotExists"));
                        });
                    }
                }

                if (!string.IsNullOrWhiteSpace(postedTaxTypeId))
                {
                    // A posted tax type code gets the same master-table check against its own
                    // table.
                    var dbCmdTaxDet = Db.CreateParam("Id", postedTaxTypeId, type: DbType.String);
                    var taxCountDet = Db.Scalar<int>(
                        "SELECT COUNT(1) FROM AcEInvoiceItemTaxType WHERE AcEInvoiceItemTaxTypeID = @Id",
                        new[] { dbCmdTaxDet });

                    if (taxCountDet == 0)
                    {
                        commonValidator.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("AcEInvoiceItemTaxTypeID");
                            var description = string.Format("E-Invoice Item Tax Type not exists. Code: {0} (ItemNo: {1})", postedTaxTypeId, detRow.ItemNo);
                            context.AddFailure(new ValidationFailure(propertyName, description, postedTaxTypeId, "RecordNotExists"));
                        });
                    }
                }

                // stop if any validations added now
                result = commonValidator.Validate(request.SupplierCreditNote);
                if (!result.IsValid) throw result.ToException();

                // 2) Resolve winner
                string itemDefaultTaxId = (sqlListAcStockCompany?.FirstOrDefault()?.AcEInvoiceItemTaxTypeID ?? "").Trim();
                string itemDefaultClsId = (sqlListAcStockCompany?.FirstOrDefault()?.AcEInvoiceItemClassificationID ?? "").Trim();

                docDetailsNewRow.AcEInvoiceItemTaxTypeID = !string.IsNullOrWhiteSpace(postedTaxTypeId)
                    ? postedTaxTypeId
                    : (!string.IsNullOrWhiteSpace(itemDefaultTaxId) ? itemDefaultTaxId : "06");

                docDetailsNewRow.AcEInvoiceItemClassificationID = !string.IsNullOrWhiteSpace(postedClassId)
                    ? postedClassId
                    : (!string.IsNullOrWhiteSpace(itemDefaultClsId) ? itemDefaultClsId : "022");
                // (End) Resolve AcEInvoiceItemClassificationID & AcEInvoiceItemTaxTypeID on dtl level

                // (Resume) adding the prepared record
                docDetailsNew.Add(docDetailsNewRow);
            }
            //---------------------

            var commonValidatorAs = new SupplierCreditNoteSimple_Currency_Validator();
            // Loads the outstanding documents for this supplier in the note's currency and
            // company. It is read once, before the loop, and every knock-off row must refer to one
            // of its rows.
            var sqlListOutstanding = Db.SqlList<pfapi70110GetSupplierOutstandingDocumentListing>("EXEC dbo.pfapi70110GetSupplierOutstandingDocumentListing @AcSupplierID, @AcCurrencyID, @strAcCompanyID",
            new
            {
                AcSupplierID = docHeaderNew.AcSupplierID,
                AcCurrencyID = docHeaderNew.AcCurrencyID,
                strAcCompanyID = strAcCompanyID
            });

            var intNoOfRowAs = 0;

            foreach (var detRow in docKnockOffDetails)
            {
                // A knock-off row is matched by both document number and match type; if several
                // listing rows match, the first one is taken.
                var matchDoc = sqlListOutstanding.Where(x => x.MatchDocumentNo == detRow.MatchDocumentNo && x.MatchType == detRow.MatchType).FirstOrDefault();

                if (matchDoc == null)
                {
                    commonValidatorAs.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("MatchDocumentNo");
                        var description = string.Format("Outstanding document number not exists. Match Type: {0}; Match Doucment Number: {1}",
                            detRow.MatchType, detRow.MatchDocumentNo);
                        var validationFailure = new ValidationFailure(propertyName, description, docHeader.AcSupCreditNoteMID, "MatchDocumentNotExists");
                        context.AddFailure(validationFailure);
                    });
                }
                else
                {
                    // The applied amount may equal but not exceed the outstanding row's
                    // ItemCurrencyBalanceAmount.
                    if (detRow.ItemCurrencyAppliedAmount > matchDoc.ItemCurrencyBalanceAmount)
                    {
                        commonValidatorAs.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("ItemCurrencyAppliedAmount");
                            var description = string.Format("Applied amount shouldn't greater than outstanding amount. Match Type: {0}; Match Doucment Number: {1}; Balance Amount: {2:n2}",
                                detRow.MatchType, detRow.MatchDocumentNo, matchDoc.ItemCurrencyBalanceAmount);
                            var validationFailure = new ValidationFailure(propertyName, description, docHeader.AcSupCreditNoteMID, "AppliedAmountViolation");
                            context.AddFailure(validationFailure);
                        });
                    }

                    // The posted document amount must equal the listing's current amount exactly.
                    // Any difference fails the row as OutdatedData.
                    if (detRow.ItemCurrencyAmount != matchDoc.ItemCurrencyAmount)
                    {
                        commonValidatorAs.RuleFor(r => r).Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("ItemCurrencyAmount");
                            var description = string.Format("Outdated data for ItemCurrencyAmount. Please refresh and submit again. Match Type: {0}; Match Doucment Number: {1}; Item Amount: {2:n2}; Updated Item Amount: {3:n2}",
                                detRow.MatchType, detRow.MatchDocumentNo, detRow.ItemCurrencyAmount, matchDoc.ItemCurrencyAmount);
                            var validationFailure = new ValidationFailure(propertyName, description, docHeader.AcSupCreditNoteMID, "OutdatedData");
                            context.AddFailure(validationFailure);
                        });
                    }
                }

                // Each knock-off row is checked before it is built, so matchDoc is non-null below.
                // The first row with a problem stops the request.
                result = commonValidatorAs.Validate(request.SupplierCreditNote);
                if (!result.IsValid)
                {
                    throw result.ToException();
                }

                // Set Prepare Create AcSupplierCreditNoteAs
                // --------------------

                var docKnockOffDetailsNewRow = new SupplierCreditNote.AcSupCreditNoteAs();
                // Knock-off rows get their own GUID keys. Date, reference, term, currency rate and
                // location are taken from the outstanding document, not from the request.
                docKnockOffDetailsNewRow.AcSupCreditNoteAsID = Guid.NewGuid().ToString();
                docKnockOffDetailsNewRow.AcSupCreditNoteMID = docHeader.AcSupCreditNoteMID;
                docKnockOffDetailsNewRow.ItemNo = detRow.ItemNo;
                // Accounts come from company settings: the default purchase-return account and the
                // output GST account.
                docKnockOffDetailsNewRow.AccountNoItem = sqlListAcCompanySystemSetting[0].AccountNoPurchaseReturn;
                docKnockOffDetailsNewRow.AccountNoGST = sqlListAcCompanySystemSetting[0].AccountNoGSTOutputControl;
                docKnockOffDetailsNewRow.ItemDisplaySeq = detRow.ItemNo;
                docKnockOffDetailsNewRow.MatchType = detRow.MatchType;
                docKnockOffDetailsNewRow.MatchDocumentNo = detRow.MatchDocumentNo;
                docKnockOffDetailsNewRow.MatchDocumentDate = matchDoc.MatchDocumentDate;
                docKnockOffDetailsNewRow.MatchReferenceNumber = matchDoc.MatchReferenceNumber;
                docKnockOffDetailsNewRow.AcTermID = matchDoc.AcTermID;
                docKnockOffDetailsNewRow.ItemRemark1 = detRow.ItemRemark1;
                docKnockOffDetailsNewRow.ItemRemark2 = "";
                docKnockOffDetailsNewRow.CreateBy = strUserName;
                docKnockOffDetailsNewRow.CreateDate = DateTime.Now;
                docKnockOffDetailsNewRow.EditBy = strUserName;
                docKnockOffDetailsNewRow.EditDate = DateTime.Now;
                docKnockOffDetailsNewRow.Stamp = 0;
                docKnockOffDetailsNewRow.ItemCurrencyRate = 1.0000000000M;
                docKnockOffDetailsNewRow.ItemCurrencyAmount = matchDoc.ItemCurrencyAmount;
                docKnockOffDetailsNewRow.ItemCurrencyAppliedAmount = detRow.ItemCurrencyAppliedAmount;
                // The balance is the listing's document amount minus the amount applied now. An
                // amount of 1000 with 300 applied gives 700.
                docKnockOffDetailsNewRow.ItemCurrencyBalanceAmount = matchDoc.ItemCurrencyAmount - detRow.ItemCurrencyAppliedAmount;
                // All exchange gain and loss fields are 0 and the row rate is 1, so no exchange
                // difference is recorded on knock-off rows.
                docKnockOffDetailsNewRow.ItemExchangeGainAmount = 0M;
                docKnockOffDetailsNewRow.ItemExchangeLossAmount = 0M;
                docKnockOffDetailsNewRow.ItemExchangeGainLossAmount = 0M;
                docKnockOffDetailsNewRow.AcTaxIDRealizedGainLoss = "";
                docKnockOffDetailsNewRow.MatchDocumentCurrencyRate = matchDoc.MatchDocumentCurrencyRate;
                docKnockOffDetailsNewRow.MatchDocumentAcLocationID = matchDoc.MatchDocumentAcLocationID;
                // The amount and applied amount take the posted request values; the check above
                // makes the amount equal to the listing's. The balance is the one computed above.
                docKnockOffDetailsNewRow.ItemAmount = detRow.ItemCurrencyAmount;
                docKnockOffDetailsNewRow.ItemAppliedAmount = detRow.ItemCurrencyAppliedAmount;
                docKnockOffDetailsNewRow.ItemBalanceAmount = docKnockOffDetailsNewRow.ItemCurrencyBalanceAmount;

                docKnockOffDetailsNew.Add(docKnockOffDetailsNewRow);

                intNoOfRowAs++;
            }

            // The applied amount starts at 0, so a note without knock-off rows is fully unapplied.
            docHeaderNew.DocumentItemCurrencyAppliedAmount = 0.0000000000m;

            if (docKnockOffDetailsNew.Count > 0)
            {
                // Sums the applied amounts over the built knock-off rows, so rows applying 60 and
                // 40 give 100.
                docHeaderNew.DocumentItemCurrencyAppliedAmount = docKnockOffDetailsNew.Sum(item => item.ItemCurrencyAppliedAmount);
            }

            // The unapplied amount is the final amount minus the applied amount, so a final amount
            // of 150.02 with 100 applied leaves 50.02. The non-currency applied and unapplied
            // fields copy the currency ones.
            docHeaderNew.DocumentUnappliedCurrencyAmount = docHeaderNew.DocumentFinalAmount - docHeaderNew.DocumentItemCurrencyAppliedAmount;
            docHeaderNew.DocumentItemAppliedAmount = docHeaderNew.DocumentItemCurrencyAppliedAmount;
            docHeaderNew.DocumentUnappliedAmount = docHeaderNew.DocumentUnappliedCurrencyAmount;

            //------------------

            // Generate E-Invoice fields
            var eInvoiceHelper = new EInvoiceMYSHelper(Db);

            // The helper reads e-invoice settings through the same connection. Whether e-invoicing
            // is enabled depends on the document's day and the company.
            bool isEInvoiceMYSEnabled = eInvoiceHelper.IsEnableEInvoiceMYS(docHeader.DocumentDate.Date, strAcCompanyID);
            var customerComp = eInvoiceHelper.GetCompanySystemSetting(strAcCompanyID);
            var companyEInvoiceData = eInvoiceHelper.GetAcCompany(strAcCompanyID);
            var supplier = eInvoiceHelper.GetAcSupplier(docHeader.AcSupplierID);
            // When this request flag is set, non-null supplier e-invoice fields posted in the
            // header take precedence over the supplier record.
            bool useTransactionElement = docHeader.IsUseTransactionSupplierElement;

            // A note is never consolidated at creation, so the consolidated document number stays
            // empty.
            docHeaderNew.IsEnableEInvoiceMYS = eInvoiceHelper.BooleanToStringYN(isEInvoiceMYSEnabled);
            docHeaderNew.IsConsolidatedEInvoice = "N";
            docHeaderNew.EInvoiceDocumentNumber_Consolidated = string.Empty;

            // Document Flow Status depends on IsSelfBilled
            if (docHeader.AcEInvoiceDocumentFlowID == "Open")
            {
                // A posted flow of Open or Ready to Submit is kept with document type 12 and
                // document tax type 06. Not Applicable is kept with type NA and no tax type. Any
                // other value, including null, is decided by the supplier's self-billed flag in
                // the last branch.
                docHeaderNew.AcEInvoiceDocumentFlowID = "Open";
                docHeaderNew.AcEInvoiceDocumentTypeID = "12";
                docHeaderNew.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Ready to Submit")
            {
                docHeaderNew.AcEInvoiceDocumentFlowID = "Ready to Submit";
                docHeaderNew.AcEInvoiceDocumentTypeID = "12";
                docHeaderNew.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (docHeader.AcEInvoiceDocumentFlowID == "Not Applicable")
            {
                docHeaderNew.AcEInvoiceDocumentFlowID = "Not Applicable";
                docHeaderNew.AcEInvoiceDocumentTypeID = "NA";
                docHeaderNew.AcEInvoiceItemTaxTypeID_Document = string.Empty;
            }
            else
            {
                // Only a supplier flagged exactly Y counts as self-billed. Any other value,
                // including null, makes e-invoicing not applicable for this note.
                if (supplier.EInvoiceIsSelfBilledSupplier != "Y")
                {
                    // Self Billed not applicable
                    docHeaderNew.AcEInvoiceDocumentFlowID = "Not Applicable";
                    docHeaderNew.AcEInvoiceDocumentTypeID = "NA";
                    docHeaderNew.AcEInvoiceItemTaxTypeID_Document = string.Empty;
                }
                else
                {
                    // Self Billed applicable
                    docHeaderNew.AcEInvoiceDocumentFlowID = "Ready to Submit";
                    docHeaderNew.AcEInvoiceDocumentTypeID = "12";
                    docHeaderNew.AcEInvoiceItemTaxTypeID_Document = "06";
                }
            }

            // Consolidated E-Invoice Specification
            if (isEInvoiceMYSEnabled)
            {
                // The consolidation window is computed only when e-invoicing is enabled. It opens
                // on the document's day and closes on the 7th of the following month. AddMonths
                // carries the year, so a document in the last month of a year rolls into the first
                // month of the next.
                var fromDate = docHeader.DocumentDate.Date;
                var beginDate = new DateTime(fromDate.AddMonths(1).Year, fromDate.AddMonths(1).Month, 1);
                var fromDateTo = new DateTime(beginDate.Year, beginDate.Month, 7);
                // The scheduled submit date is the first of the following month plus the company's
                // day count minus one. A count of 7 schedules the 7th, a count of 1 the 1st, and a
                // count of 0 the last day of the document's own month.
                var submitDate = beginDate.AddDays((double)(sqlListAcCompanySystemSetting[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1));

                docHeaderNew.ConsolidatedEInvoiceEligibleSubmitDateFrom = fromDate;
                docHeaderNew.ConsolidatedEInvoiceEligibleSubmitDateTo = fromDateTo;
                docHeaderNew.ConsolidatedEInvoiceScheduledSubmitDate = submitDate;
            }

            // Without the override flag, supplier e-invoice data comes only from the supplier
            // record. Fixed defaults fill an empty TIN, SST number, tourism tax number, email,
            // business activity code and description, postal zone, city, state and country.
            if (!useTransactionElement)
            {
                // Supplier Info
                docHeaderNew.EInvoiceRegName_Supplier = supplier.EInvoiceRegName;
                docHeaderNew.EInvoiceRegTIN_Supplier = supplier.EInvoiceRegTIN;
                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceRegTIN_Supplier)) { docHeaderNew.EInvoiceRegTIN_Supplier = "EI00000000010"; } // default to T2

                docHeaderNew.EInvoiceRegNumber_Supplier = supplier.EInvoiceRegNumber;
                docHeaderNew.EInvoiceSupplierIsMalaysian = supplier.EInvoiceIsMalaysian;

                docHeaderNew.EInvoiceSupplierRegType = supplier.EInvoiceRegType;

                // Only the registration-number field that matches the registration type is filled.
                // It takes the type-specific number and falls back to the general registration
                // number, and an unrecognised type fills none of them.
                if (docHeaderNew.EInvoiceSupplierRegType == "NRIC") { docHeaderNew.EInvoiceSupplierRegNumber_NRIC = supplier.EInvoiceRegNumber_NRIC; if (string.IsNullOrEmpty(docHeaderNew.EInvoiceSupplierRegNumber_NRIC)) { docHeaderNew.EInvoiceSupplierRegNumber_NRIC = docHeaderNew.EInvoiceRegNumber_Supplier; } }
                else if (docHeaderNew.EInvoiceSupplierRegType == "BRN") { docHeaderNew.EInvoiceSupplierRegNumber_BRN = supplier.EInvoiceRegNumber_BRN; if (string.IsNullOrEmpty(docHeaderNew.EInvoiceSupplierRegNumber_BRN)) { docHeaderNew.EInvoiceSupplierRegNumber_BRN = docHeaderNew.EInvoiceRegNumber_Supplier; } }
                else if (docHeaderNew.EInvoiceSupplierRegType == "PASSPORT") { docHeaderNew.EInvoiceSupplierRegNumber_PASSPORT = supplier.EInvoiceRegNumber_PASSPORT; if (string.IsNullOrEmpty(docHeaderNew.EInvoiceSupplierRegNumber_PASSPORT)) { docHeaderNew.EInvoiceSupplierRegNumber_PASSPORT = docHeaderNew.EInvoiceRegNumber_Supplier; } }
                else if (docHeaderNew.EInvoiceSupplierRegType == "ARMY") { docHeaderNew.EInvoiceSupplierRegNumber_ARMY = supplier.EInvoiceRegNumber_ARMY; if (string.IsNullOrEmpty(docHeaderNew.EInvoiceSupplierRegNumber_ARMY)) { docHeaderNew.EInvoiceSupplierRegNumber_ARMY = docHeaderNew.EInvoiceRegNumber_Supplier; } }

                docHeaderNew.EInvoiceRegSSTNumber_Supplier = supplier.EInvoiceRegSSTNumber;
                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceRegSSTNumber_Supplier)) { docHeaderNew.EInvoiceRegSSTNumber_Supplier = "NA"; }

                docHeaderNew.EInvoiceRegTourismTaxRegNumber_Supplier = supplier.EInvoiceRegTourismTaxRegNumber;
                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceRegTourismTaxRegNumber_Supplier)) { docHeaderNew.EInvoiceRegTourismTaxRegNumber_Supplier = "NA"; }

                docHeaderNew.EInvoiceRegEmail_Supplier = supplier.EInvoiceRegEmail;
                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceRegEmail_Supplier)) { docHeaderNew.EInvoiceRegEmail_Supplier = "NA"; }

                docHeaderNew.AcEInvoiceSupplierMSICID_Supplier = supplier.AcEInvoiceSupplierMSICID;
                if (string.IsNullOrEmpty(docHeaderNew.AcEInvoiceSupplierMSICID_Supplier)) { docHeaderNew.AcEInvoiceSupplierMSICID_Supplier = "00000"; }

                docHeaderNew.EInvoiceRegBusinessActivityDescription_Supplier = supplier.EInvoiceRegBusinessActivityDescription;
                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceRegBusinessActivityDescription_Supplier)) { docHeaderNew.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable"; }

                docHeaderNew.EInvoiceAddressLine0_Supplier = supplier.EInvoiceAddressLine0;
                docHeaderNew.EInvoiceAddressLine1_Supplier = supplier.EInvoiceAddressLine1;
                docHeaderNew.EInvoiceAddressLine2_Supplier = supplier.EInvoiceAddressLine2;
                docHeaderNew.EInvoiceAddressPostalZone_Supplier = supplier.EInvoiceAddressPostalZone;
                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceAddressPostalZone_Supplier)) { docHeaderNew.EInvoiceAddressPostalZone_Supplier = "NA"; }

                docHeaderNew.EInvoiceAddressCityName_Supplier = supplier.EInvoiceAddressCityName;
                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceAddressCityName_Supplier)) { docHeaderNew.EInvoiceAddressCityName_Supplier = "NA"; }

                docHeaderNew.AcEInvoiceAddressStateID_Supplier = supplier.AcEInvoiceAddressStateID;
                if (string.IsNullOrEmpty(docHeaderNew.AcEInvoiceAddressStateID_Supplier)) { docHeaderNew.AcEInvoiceAddressStateID_Supplier = "17"; }
                docHeaderNew.AcEInvoiceAddressCountryID_Supplier = supplier.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(docHeaderNew.AcEInvoiceAddressCountryID_Supplier)) { docHeaderNew.AcEInvoiceAddressCountryID_Supplier = "MYS"; }

                // The contact number goes through the sanitizer helper with a zero-filled number
                // as its default.
                docHeaderNew.EInvoiceRegContactNumber_Supplier = ContactNumberSanitizerHelper.SanitizePhone20(supplier.EInvoiceRegContactNumber, "0000000000");
            }
            else
            {
                // Override Supplier settings using header
                // Supplier Info

                docHeaderNew.EInvoiceRegName_Supplier = docHeader.EInvoiceRegName_Supplier != null ? docHeader.EInvoiceRegName_Supplier : supplier.EInvoiceRegName;
                docHeaderNew.EInvoiceRegTIN_Supplier = docHeader.EInvoiceRegTIN_Supplier != null ? docHeader.EInvoiceRegTIN_Supplier : supplier.EInvoiceRegTIN;
                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceRegTIN_Supplier)) { docHeaderNew.EInvoiceRegTIN_Supplier = "EI00000000010"; } // default to T2

                docHeaderNew.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier != null ? docHeader.EInvoiceRegNumber_Supplier : supplier.EInvoiceRegTIN;
                docHeaderNew.EInvoiceSupplierIsMalaysian = docHeader.EInvoiceSupplierIsMalaysian != null ? docHeader.EInvoiceSupplierIsMalaysian : supplier.EInvoiceIsMalaysian;

                // Unlike the record-only branch, an empty IsMalaysian flag becomes Y here and an
                // empty registration type becomes NRIC.
                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceSupplierIsMalaysian)) { docHeaderNew.EInvoiceSupplierIsMalaysian = "Y"; }

                docHeaderNew.EInvoiceSupplierRegType = docHeader.EInvoiceSupplierRegType != null ? docHeader.EInvoiceSupplierRegType : supplier.EInvoiceRegType;
                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceSupplierRegType)) { docHeaderNew.EInvoiceSupplierRegType = "NRIC"; }

                docHeaderNew.EInvoiceRegNumber_Supplier = docHeader.EInvoiceRegNumber_Supplier != null ? docHeader.EInvoiceRegNumber_Supplier : supplier.EInvoiceRegNumber;

                // Here the matching type-specific field always takes the general registration
                // number resolved just above, never the supplier's type-specific number.
                if (docHeaderNew.EInvoiceSupplierRegType == "NRIC") { docHeaderNew.EInvoiceSupplierRegNumber_NRIC = docHeaderNew.EInvoiceRegNumber_Supplier; }
                else if (docHeaderNew.EInvoiceSupplierRegType == "BRN") { docHeaderNew.EInvoiceSupplierRegNumber_BRN = docHeaderNew.EInvoiceRegNumber_Supplier; }
                else if (docHeaderNew.EInvoiceSupplierRegType == "PASSPORT") { docHeaderNew.EInvoiceSupplierRegNumber_PASSPORT = docHeaderNew.EInvoiceRegNumber_Supplier; }
                else if (docHeaderNew.EInvoiceSupplierRegType == "ARMY") { docHeaderNew.EInvoiceSupplierRegNumber_ARMY = docHeaderNew.EInvoiceRegNumber_Supplier; }
                docHeaderNew.EInvoiceRegSSTNumber_Supplier = docHeader.EInvoiceRegSSTNumber_Supplier != null ? docHeader.EInvoiceRegSSTNumber_Supplier : supplier.EInvoiceRegSSTNumber;
                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceRegSSTNumber_Supplier)) { docHeaderNew.EInvoiceRegSSTNumber_Supplier = "NA"; }

                docHeaderNew.EInvoiceRegTourismTaxRegNumber_Supplier = docHeader.EInvoiceRegTourismTaxRegNumber_Supplier != null ? docHeader.EInvoiceRegTourismTaxRegNumber_Supplier : supplier.EInvoiceRegTourismTaxRegNumber;
                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceRegTourismTaxRegNumber_Supplier)) { docHeaderNew.EInvoiceRegTourismTaxRegNumber_Supplier = "NA"; }

                docHeaderNew.EInvoiceRegEmail_Supplier = docHeader.EInvoiceRegEmail_Supplier != null ? docHeader.EInvoiceRegEmail_Supplier : supplier.EInvoiceRegEmail;
                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceRegEmail_Supplier)) { docHeaderNew.EInvoiceRegEmail_Supplier = "NA"; }

                docHeaderNew.AcEInvoiceSupplierMSICID_Supplier = docHeader.AcEInvoiceSupplierMSICID_Supplier != null ? docHeader.AcEInvoiceSupplierMSICID_Supplier : supplier.AcEInvoiceSupplierMSICID;
                if (string.IsNullOrEmpty(docHeaderNew.AcEInvoiceSupplierMSICID_Supplier)) { docHeaderNew.AcEInvoiceSupplierMSICID_Supplier = "00000"; }

                docHeaderNew.EInvoiceRegBusinessActivityDescription_Supplier = docHeader.EInvoiceRegBusinessActivityDescription_Supplier != null ? docHeader.EInvoiceRegBusinessActivityDescription_Supplier : supplier.EInvoiceRegBusinessActivityDescription;
                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceRegBusinessActivityDescription_Supplier)) { docHeaderNew.EInvoiceRegBusinessActivityDescription_Supplier = "Not Applicable"; }

                // Address lines move as a group. A non-null posted first line brings all three
                // posted lines, even if the second and third are null; otherwise all three come
                // from the supplier.
                if (docHeader.EInvoiceAddressLine0_Supplier != null)
                {
                    docHeaderNew.EInvoiceAddressLine0_Supplier = docHeader.EInvoiceAddressLine0_Supplier;
                    docHeaderNew.EInvoiceAddressLine1_Supplier = docHeader.EInvoiceAddressLine1_Supplier;
                    docHeaderNew.EInvoiceAddressLine2_Supplier = docHeader.EInvoiceAddressLine2_Supplier;
                }
                else
                {
                    docHeaderNew.EInvoiceAddressLine0_Supplier = supplier.EInvoiceAddressLine0;
                    docHeaderNew.EInvoiceAddressLine1_Supplier = supplier.EInvoiceAddressLine1;
                    docHeaderNew.EInvoiceAddressLine2_Supplier = supplier.EInvoiceAddressLine2;
                }

                docHeaderNew.EInvoiceAddressPostalZone_Supplier = docHeader.EInvoiceAddressPostalZone_Supplier != null ? docHeader.EInvoiceAddressPostalZone_Supplier : supplier.EInvoiceAddressPostalZone;
                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceAddressPostalZone_Supplier)) { docHeaderNew.EInvoiceAddressPostalZone_Supplier = "NA"; }

                docHeaderNew.EInvoiceAddressCityName_Supplier = docHeader.EInvoiceAddressCityName_Supplier != null ? docHeader.EInvoiceAddressCityName_Supplier : supplier.EInvoiceAddressCityName;
                if (string.IsNullOrEmpty(docHeaderNew.EInvoiceAddressCityName_Supplier)) { docHeaderNew.EInvoiceAddressCityName_Supplier = "NA"; }

                docHeaderNew.AcEInvoiceAddressStateID_Supplier = docHeader.AcEInvoiceAddressStateID_Supplier != null ? docHeader.AcEInvoiceAddressStateID_Supplier : supplier.AcEInvoiceAddressStateID;
                if (string.IsNullOrEmpty(docHeaderNew.AcEInvoiceAddressStateID_Supplier)) { docHeaderNew.AcEInvoiceAddressStateID_Supplier = "17"; }

                docHeaderNew.AcEInvoiceAddressCountryID_Supplier = docHeader.AcEInvoiceAddressCountryID_Supplier != null ? docHeader.AcEInvoiceAddressCountryID_Supplier : supplier.AcEInvoiceAddressCountryID;
                if (string.IsNullOrEmpty(docHeaderNew.AcEInvoiceAddressCountryID_Supplier)) { docHeaderNew.AcEInvoiceAddressCountryID_Supplier = "MYS"; }

                // The contact number falls back to the supplier's for blank or whitespace values,
                // not only for null as the other fields do.
                var supplierContactNumber = string.IsNullOrWhiteSpace(docHeader.EInvoiceRegContactNumber_Supplier) ? supplier.EInvoiceRegContactNumber : docHeader.EInvoiceRegContactNumber_Supplier;
                docHeaderNew.EInvoiceRegContactNumber_Supplier = ContactNumberSanitizerHelper.SanitizePhone20(supplierContactNumber, "0000000000");
            }

            // Customer Info
            docHeaderNew.EInvoiceRegName_Buyer = companyEInvoiceData.EInvoiceRegName;
            // Buyer data is the company's own e-invoice record, copied field by field with no
            // defaults.
            docHeaderNew.EInvoiceRegTIN_Buyer = companyEInvoiceData.EInvoiceRegTIN;
            docHeaderNew.EInvoiceRegNumber_Buyer = companyEInvoiceData.EInvoiceRegNumber;
            docHeaderNew.EInvoiceBuyerIsMalaysian = companyEInvoiceData.EInvoiceIsMalaysian;

            docHeaderNew.EInvoiceBuyerRegType = companyEInvoiceData.EInvoiceRegType;
            docHeaderNew.EInvoiceBuyerRegNumber_NRIC = companyEInvoiceData.EInvoiceRegNumber_NRIC;
            docHeaderNew.EInvoiceBuyerRegNumber_PASSPORT = companyEInvoiceData.EInvoiceRegNumber_PASSPORT;
            docHeaderNew.EInvoiceBuyerRegNumber_BRN = companyEInvoiceData.EInvoiceRegNumber_BRN;
            docHeaderNew.EInvoiceBuyerRegNumber_ARMY = companyEInvoiceData.EInvoiceRegNumber_ARMY;

            docHeaderNew.EInvoiceRegSSTNumber_Buyer = companyEInvoiceData.EInvoiceRegSSTNumber;
            docHeaderNew.EInvoiceRegEmail_Buyer = companyEInvoiceData.EInvoiceRegEmail;

            docHeaderNew.EInvoiceAddressLine0_Buyer = companyEInvoiceData.EInvoiceAddressLine0;
            docHeaderNew.EInvoiceAddressLine1_Buyer = companyEInvoiceData.EInvoiceAddressLine1;
            docHeaderNew.EInvoiceAddressLine2_Buyer = companyEInvoiceData.EInvoiceAddressLine2;
            docHeaderNew.EInvoiceAddressPostalZone_Buyer = companyEInvoiceData.EInvoiceAddressPostalZone;
            docHeaderNew.EInvoiceAddressCityName_Buyer = companyEInvoiceData.EInvoiceAddressCityName;

            docHeaderNew.AcEInvoiceAddressStateID_Buyer = companyEInvoiceData.AcEInvoiceAddressStateID;
            docHeaderNew.AcEInvoiceAddressCountryID_Buyer = companyEInvoiceData.AcEInvoiceAddressCountryID;
            docHeaderNew.EInvoiceRegContactNumber_Buyer = companyEInvoiceData.EInvoiceRegContactNumber;

            // The e-invoice version comes from the company's e-invoice settings, or 1.0 when none
            // are returned.
            var sqlListSystemSetting2 = eInvoiceHelper.InitEInvoiceData(strAcCompanyID);
            if (sqlListSystemSetting2 != null) { docHeaderNew.EInvoiceVersion = sqlListSystemSetting2.EInvoiceVersion; } else { docHeaderNew.EInvoiceVersion = "1.0"; }

            // The e-invoice number is the note ID itself. The cancel reason, the signature and the
            // original UUID start empty, and the UUID may be filled below for document type 12.
            docHeaderNew.EInvoiceDocumentNumber = docHeaderNew.AcSupCreditNoteMID;
            docHeaderNew.EInvoiceValidationUUID_Original = string.Empty;
            docHeaderNew.EInvoiceCancelReason = string.Empty;
            docHeaderNew.EInvoiceDate = docHeader.DocumentDate.Date;
            // The e-invoice date and time join the document's day with the current time of day at
            // creation.
            docHeaderNew.EInvoiceDateTime = docHeader.DocumentDate.Date.Add(DateTime.Now.TimeOfDay);
            docHeaderNew.EInvoiceIssuerDigitalSignature = string.Empty;

            // The e-invoice currency is the supplier's currency, with its rate fixed at 1
            // regardless of the note's own CurrencyRate.
            docHeaderNew.AcEInvoiceCurrencyID = supplier.AcCurrencyID;
            docHeaderNew.EInvoiceCurrencyRate = 1.0000000000M;

            // Billing frequency and billing period are left null, and tax-exemption amounts are 0.
            docHeaderNew.AcEInvoiceBillingFrequencyID = null;
            docHeaderNew.EInvoiceBillingPeriodStartDate = null;
            docHeaderNew.EInvoiceBillingPeriodEndDate = null;
            
            docHeaderNew.EInvoiceDocumentTaxAmountPerTaxType = 0.0000000000M;
            docHeaderNew.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0.0000000000M;
            docHeaderNew.EInvoiceDocumentTaxExemptionDetails = null;
            docHeaderNew.EInvoiceDocumentAmountExemptedFromTax = 0.0000000000M;

            docHeaderNew.EInvoiceTotalFeeChargeAmount = 0.0000000000M;
            // Rounding uses the cent balance, in the note's currency like the payable total below.
            docHeaderNew.EInvoiceRoundingAmount = docHeaderNew.DocumentCentBalance;
            docHeaderNew.EInvoiceTotalTaxAmount = docHeaderNew.DocumentItemGSTAmount;
            // With GST at 0 and no document discount, the totals excluding and including tax both
            // equal the item total price. An item total of 150 gives 150 for each, while the
            // payable amount is the final 150.02.
            docHeaderNew.EInvoiceTotalNetAmount = docHeaderNew.DocumentItemTotalPriceWithoutGST;
            docHeaderNew.EInvoiceTotalExcludingTax = docHeaderNew.DocumentItemTotalPriceWithoutGST - docHeaderNew.DocumentDiscountAmount;
            docHeaderNew.EInvoiceTotalIncludingTax = docHeaderNew.EInvoiceTotalExcludingTax + docHeaderNew.DocumentItemGSTAmount;
            docHeaderNew.EInvoiceTotalPayableAmount = docHeaderNew.DocumentFinalAmount;

            // Payment, prepayment and bill reference fields are left null, with a prepayment
            // amount of 0.
            docHeaderNew.AcEInvoicePaymentModeID = null;
            docHeaderNew.EInvoiceSupplierBankAccountNumber = null;
            docHeaderNew.EInvoicePaymentTerms = null;
            docHeaderNew.EInvoicePrePaymentAmount = 0.0000000000M;
            docHeaderNew.EInvoicePrePaymentDate = null;
            docHeaderNew.EInvoicePrePaymentDateTime = null;
            docHeaderNew.EInvoicePrePaymentReferenceNumber = null;
            docHeaderNew.EInvoiceBillReferenceNumber = null;

            // Shipping is marked not applicable and billing the same as shipping. The recipient
            // flags get fixed values, and every identifying recipient field is null.
            docHeaderNew.EInvoiceIsShippingRecipientApplicable = "N";
            docHeaderNew.EInvoiceIsBillingSameAsShipping = "Y";
            docHeaderNew.EInvoiceShippingRecipientName = null;
            docHeaderNew.EInvoiceShippingRecipientAddressLine0 = null;
            docHeaderNew.EInvoiceShippingRecipientAddressLine1 = null;
            docHeaderNew.EInvoiceShippingRecipientAddressLine2 = null;
            docHeaderNew.EInvoiceShippingRecipientAddressPostalZone = null;
            docHeaderNew.EInvoiceShippingRecipientAddressCityName = null;
            docHeaderNew.AcEInvoiceAddressStateID_ShippingRecipient = null;
            docHeaderNew.AcEInvoiceAddressCountryID_ShippingRecipient = null;

            docHeaderNew.EInvoiceShippingRecipientTIN = null;
            docHeaderNew.EInvoiceShippingRecipientRegNumber = null;
            docHeaderNew.EInvoiceShippingRecipientIsMalaysian = "Y";
            docHeaderNew.EInvoiceShippingRecipientRegType = "BRN";
            docHeaderNew.EInvoiceShippingRecipientRegNumber_NRIC = null;
            docHeaderNew.EInvoiceShippingRecipientRegNumber_PASSPORT = null;
            docHeaderNew.EInvoiceShippingRecipientRegNumber_BRN = null;
            docHeaderNew.EInvoiceShippingRecipientRegNumber_ARMY = null;

            // Customs, trade-agreement and exporter fields are null, and every additional
            // discount, fee and other-charge amount is 0 with other charges disabled.
            docHeaderNew.EInvoiceCustomsFormReferenceNumber = null;
            docHeaderNew.EInvoiceIncoterms = null;
            docHeaderNew.EInvoiceFreeTradeAgreement = null;
            docHeaderNew.EInvoiceAuthorisationNumberForCertifiedExporter = null;
            docHeaderNew.EInvoiceCustomsFormNo2ReferenceNumber = null;
            docHeaderNew.EInvoiceAdditionalDiscountAmount = 0.0000000000M;
            docHeaderNew.EInvoiceAdditionalFeeAmount = 0.0000000000M;
            docHeaderNew.EInvoiceOtherChargesIsEnabled = "N";
            docHeaderNew.EInvoiceOtherChargesAmount = 0.0000000000M;
            docHeaderNew.EInvoiceOtherChargesReason = null;

            // Special rules for Refund Note (Credit Note) - limited to 1 matched document only
            if (docHeaderNew.AcEInvoiceDocumentTypeID == "12")
            {
                // For document type 12, at most one knock-off row may apply a positive amount;
                // rows applying 0 are left out of the count. Rows applying 50 and 30 fail, while a
                // row applying 50 next to one applying 0 passes.
                var lsRefundMatchDoc = docKnockOffDetails.Where(d => d.ItemCurrencyAppliedAmount > 0M).ToList();
                if (lsRefundMatchDoc.Count > 1)
                {
                    // The rule goes on commonValidator, whose earlier rules all passed, so this
                    // pass reports only this failure.
                    commonValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("MatchDocumentNo");
                        var description = "E-Invoice Credit Note document only allowed 1 matching document";
                        var validationFailure = new ValidationFailure(propertyName, description, docHeader.AcSupCreditNoteMID, "RecordNotExists");
                        context.AddFailure(validationFailure);
                    });
                    result = commonValidator.Validate(request.SupplierCreditNote);
                    if (!result.IsValid)
                    {
                        throw result.ToException();
                    }
                }

                // The e-invoice match fields come from the first posted knock-off row, whether or
                // not it applies an amount, and the original e-invoice UUID is looked up for that
                // document. Without knock-off rows these fields stay as set before.
                if (docKnockOffDetails.Count > 0)
                {
                    docHeaderNew.EInvoiceMatchType = docKnockOffDetails[0].MatchType;
                    docHeaderNew.EInvoiceMatchDocumentNo = docKnockOffDetails[0].MatchDocumentNo;
                    docHeaderNew.EInvoiceMatchReferenceNumber = docKnockOffDetails[0].MatchDocumentNo;
                    docHeaderNew.EInvoiceValidationUUID_Original = eInvoiceHelper.GetEInvoiceValidationUUID_ByDocumentNumber(docKnockOffDetails[0].MatchType, docKnockOffDetails[0].MatchDocumentNo);
                }
            }

            // Save document
            var tran = Db.OpenTransaction();
            // The header, then the details, then the knock-off rows are written with OrmLite's
            // Save inside one transaction. Either every row of the note is committed, or the
            // rollback in the handler undoes the whole save.
            try
            {
                Db.Save(docHeaderNew);

                foreach (SupplierCreditNote.AcSupCreditNoteD item in docDetailsNew)
                {
                    Db.Save(item);
                }

                foreach (SupplierCreditNote.AcSupCreditNoteAs item in docKnockOffDetailsNew)
                {
                    Db.Save(item);
                }

                // Commit
                tran.Commit();
            }
            catch (Exception ex)
            {
                // Rollback
                tran.Rollback();

                // A save error becomes a DocumentSaving validation failure carrying the database
                // message and is thrown, so the posting steps below never run.
                commonValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var description = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupCreditNoteMID, Environment.NewLine, ex.Message);
                    var validationFailure = new ValidationFailure(propertyName, description, docHeader.AcSupCreditNoteMID, "DocumentSaving");
                    context.AddFailure(validationFailure);
                });
                result = commonValidator.Validate(request.SupplierCreditNote);
                if (!result.IsValid)
                {
                    throw result.ToException();
                }
            }

            // Holds the name of the posting step in progress, so a failure message can say where
            // posting stopped.
            string strPostingSteps = "";

            // Call Posting SP - Start
            try
            {
                // The posting procedures run after the commit, outside any transaction opened
                // here, in this fixed order, and each takes the note ID. A failure stops the chain
                // and is reported with the step name. The saved note stays in place, as does any
                // work already done by earlier steps.
                strPostingSteps = "Posting State";
                var dbPostCmd0 = Db.CreateCommand();
                dbPostCmd0.CommandText = @"EXEC dbo.pfPostSupCreditNotePostingState @DocumentNumber, 'RESET'";
                dbPostCmd0.CommandType = System.Data.CommandType.Text;
                dbPostCmd0.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                dbPostCmd0.ExecNonQuery();

                // Matching runs before the e-invoice, statement, GST, account and stock steps.
                strPostingSteps = "Posting Matching";
                var dbPostCmd1 = Db.CreateCommand();
                dbPostCmd1.CommandText = @"EXEC dbo.pfPostSupCreditNoteMatching @DocumentNumber";
                dbPostCmd1.CommandType = System.Data.CommandType.Text;
                dbPostCmd1.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                dbPostCmd1.ExecNonQuery();

                strPostingSteps = "Posting EInvoice";
                var dbPostEInvCmd = Db.CreateCommand();
                dbPostEInvCmd.CommandText = @"EXEC dbo.pfPostSupCreditNoteEInvoice @DocumentNumber";
                dbPostEInvCmd.CommandType = System.Data.CommandType.Text;
                dbPostEInvCmd.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                dbPostEInvCmd.ExecuteNonQuery();

                strPostingSteps = "Posting Statement";
                var dbPostCmd2 = Db.CreateCommand();
                dbPostCmd2.CommandText = @"EXEC dbo.pfPostSupCreditNoteToStatement @DocumentNumber";
                dbPostCmd2.CommandType = System.Data.CommandType.Text;
                dbPostCmd2.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                dbPostCmd2.ExecNonQuery();

                strPostingSteps = "Posting GST";
                var dbPostCmd3 = Db.CreateCommand();
                dbPostCmd3.CommandText = @"EXEC dbo.pfPostSupCreditNoteGST @DocumentNumber";
                dbPostCmd3.CommandType = System.Data.CommandType.Text;
                dbPostCmd3.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                dbPostCmd3.ExecNonQuery();

                strPostingSteps = "Posting Account";
                var dbPostCmd4 = Db.CreateCommand();
                dbPostCmd4.CommandText = @"EXEC dbo.pfPostSupCreditNoteAccount @DocumentNumber";
                dbPostCmd4.CommandType = System.Data.CommandType.Text;
                dbPostCmd4.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                dbPostCmd4.ExecNonQuery();

                strPostingSteps = "Posting Member Point";
                var dbPostCmd6 = Db.CreateCommand();
                dbPostCmd6.CommandText = @"EXEC dbo.pfPostCusCreditNoteMemberPoint @DocumentNumber";
                dbPostCmd6.CommandType = System.Data.CommandType.Text;
                dbPostCmd6.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                dbPostCmd6.ExecNonQuery();

                strPostingSteps = "Posting Stock";
                var dbPostCmd7 = Db.CreateCommand();
                dbPostCmd7.CommandText = @"EXEC dbo.pfPostSupCreditNoteStock @DocumentNumber";
                dbPostCmd7.CommandType = System.Data.CommandType.Text;
                dbPostCmd7.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                dbPostCmd7.ExecNonQuery();

                strPostingSteps = "Posting Stock AUTO BOM";
                var dbPostCmd8 = Db.CreateCommand();
                dbPostCmd8.CommandText = @"EXEC dbo.pfPostCusCreditNoteStockAutoBOM @DocumentNumber";
                dbPostCmd8.CommandType = System.Data.CommandType.Text;
                dbPostCmd8.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupCreditNoteMID));
                dbPostCmd8.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // Like a save failure, a posting error becomes a DocumentPosting failure that
                // names the step and carries the database message.
                commonValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var description = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupCreditNoteMID, Environment.NewLine, ex.Message);
                    var validationFailure = new ValidationFailure(propertyName, description, docHeader.AcSupCreditNoteMID, "DocumentPosting");
                    context.AddFailure(validationFailure);
                });
                result = commonValidator.Validate(request.SupplierCreditNote);
                if (!result.IsValid)
                {
                    throw result.ToException();
                }
            }
            // Call Posting SP - End

            //------------------

            var rsDocument = Db.Single<SupplierCreditNote.AcSupCreditNoteMSimple_Currency>(x => x.AcSupCreditNoteMID == docHeader.AcSupCreditNoteMID);
            // The response is read back from storage after posting, so it reflects the rows as
            // they stand after the posting steps. Details are ordered by ItemNo, and knock-off
            // rows are not part of the response.
            SupplierCreditNoteSimple_Currency rsDocumentFull = new SupplierCreditNoteSimple_Currency();
            rsDocumentFull.DocumentHeader = rsDocument;
            rsDocumentFull.DocumentDetails = Db.Select<SupplierCreditNote.AcSupCreditNoteDSimple_Currency>(o => o.AcSupCreditNoteMID == docHeader.AcSupCreditNoteMID).OrderBy(p => p.ItemNo).ToList();

            // Wraps the header and details in the create response type returned to the caller.
            object obj = new CreateSupplierCreditNotesSimple_Currency_Response { SupplierCreditNote = rsDocumentFull };
            return obj;
        }
        #endregion
    }
}
