/*
 * Creates a supplier goods return note from a simplified request, posts it, and returns the stored
 * document. The single Post handler first checks the request shape, then looks up the note number,
 * location, supplier and each detail's stock and UOM in the database. Each failed lookup becomes a
 * custom rule on one shared validator, and validating that validator throws the combined errors.
 * When every check passes, it builds the full header and detail entities from company settings,
 * supplier defaults and request values. It saves them in one transaction, runs the posting stored
 * procedure, then reads back the saved header and details as the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;
using ServiceStack.FluentValidation;

using System.Data.SqlTypes;
using System.Net.Http;
using ServiceStack.FluentValidation.Results;
using ServiceStack.Text;
using System.IO;
using MyLocalServiceModel = SelreVik.ServiceModel;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every request must come from an authenticated session before any method here runs.
    /// </summary>
    [Authenticate]
    public class SupplierGoodsReturnNotesSimpleService : Service
    {
        const int PageCount = 20;

        /// <summary>
        /// The caller also needs this permission to create a note.
        /// </summary>
        [RequiredPermission("SupplierGoodsReturnNote-Transaction.ADD")]
        public object Post(MyLocalServiceModel.CreateSupplierGoodsReturnNoteSimple request)
        {
            // Allows database commands on this connection up to 600 seconds.
            this.Db.SetCommandTimeout(600);

            // ConvertTo maps the request header and detail lists onto the simplified entity types
            // by matching property names, so later lookups read IDs from these copies.
            AcSupGoodsReturnNoteMSimple docHeader = request.SupplierGoodsReturnNote.DocumentHeader.ConvertTo<AcSupGoodsReturnNoteMSimple>();
            List<AcSupGoodsReturnNoteDSimple> docDetails = request.SupplierGoodsReturnNote.DocumentDetails.ConvertTo<List<AcSupGoodsReturnNoteDSimple>>();

            //Initialize variables
            string lCompanyID;
            AcSupGoodsReturnNoteM mProperty = new AcSupGoodsReturnNoteM();
            List<AcSupGoodsReturnNoteD> mDetails = new List<AcSupGoodsReturnNoteD>();

            //Data validation	
            SupplierGoodsReturnNoteSimple_Add_Validator headerValidator = new SupplierGoodsReturnNoteSimple_Add_Validator();
            // The first validator checks only the shape of the request; the database existence
            // checks come later on a second validator.
            ValidationResult validateResult = new ValidationResult();
            validateResult = headerValidator.Validate(request.SupplierGoodsReturnNote);

            if (!validateResult.IsValid)
            {
                // Shape errors stop the request here, before any database query runs.
                throw validateResult.ToException();
            }

            //Validate document header
            SupplierGoodsReturnNoteSimpleValidator docHeaderValidator = new SupplierGoodsReturnNoteSimpleValidator();

            //Check if record exists

            IDbCommand cmd = Db.CreateCommand();
            // The query returns 1 when a header with this note number exists and no row otherwise,
            // so ExecuteScalar gives null only for a new number.
            cmd.CommandText = "SELECT 1 As Record FROM AcSupGoodsReturnNoteM WHERE AcSupGoodsReturnNoteMID = @AcSupGoodsReturnNoteMID";
            cmd.CommandType = CommandType.Text;
            // The note number is passed as a parameter, not concatenated into the SQL text.
            IDbDataParameter paramAcSupGoodsReturnNoteMID = Db.CreateParam("AcSupGoodsReturnNoteMID", docHeader.AcSupGoodsReturnNoteMID);
            cmd.Parameters.Add(paramAcSupGoodsReturnNoteMID);

            if (cmd.ExecuteScalar() != null)
            {
                // The rule is registered only when the duplicate was found, and it always fails
                // when run. The closure captures the note number for the message, and nothing is
                // reported until the validator is run.
                docHeaderValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyExpression = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string propertyErrorMsg = string.Format("Record already exists. Goods Return Note Number: {0}", docHeader.AcSupGoodsReturnNoteMID);
                    ValidationFailure validationFailure = new ValidationFailure(propertyExpression, propertyErrorMsg, docHeader.AcSupGoodsReturnNoteMID, "RecordExists"); //caller object must be added,otherwise the error message not captured
                    context.AddFailure(validationFailure);

                    return;
                });
            }

            //Check if AcLocationID exists

            IDbCommand cmdLocation = Db.CreateCommand();
            cmdLocation.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            cmdLocation.CommandType = CommandType.Text;
            IDbDataParameter paramAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID);
            cmdLocation.Parameters.Add(paramAcLocationID);

            // A null result means no location has this ID, so a failing rule is registered. An
            // existing location adds nothing.
            if (cmdLocation.ExecuteScalar() == null)
            {
                docHeaderValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyExpression = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string propertyErrorMsg = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    // The note number, not the location ID, is passed as the attempted value, the
                    // same as in the other failures.
                    ValidationFailure validationFailure = new ValidationFailure(propertyExpression, propertyErrorMsg, docHeader.AcSupGoodsReturnNoteMID, "RecordNotExists"); //caller object must be added,otherwise the error message not captured
                    context.AddFailure(validationFailure);
                    return;
                });
            }


            //Check if AcSupplierID exists

            IDbCommand cmdSupplier = Db.CreateCommand();
            cmdSupplier.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            cmdSupplier.CommandType = CommandType.Text;
            IDbDataParameter paramAcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID);
            cmdSupplier.Parameters.Add(paramAcSupplierID);

            // Same pattern for the supplier: a missing supplier adds one failing rule to the
            // shared validator.
            if (cmdSupplier.ExecuteScalar() == null)
            {
                docHeaderValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyExpression = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string propertyErrorMsg = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                    ValidationFailure validationFailure = new ValidationFailure(propertyExpression, propertyErrorMsg, docHeader.AcSupGoodsReturnNoteMID, "RecordNotExists"); //caller object must be added,otherwise the error message not captured
                    context.AddFailure(validationFailure);
                    return;
                });
            }

            // One Validate call runs every rule registered so far. A duplicate number, a missing
            // location and a missing supplier are therefore reported together in one exception,
            // not one at a time.
            validateResult = docHeaderValidator.Validate(request.SupplierGoodsReturnNote);

            if (!validateResult.IsValid)
            {
                throw validateResult.ToException();
            }

            //Default Value
            var paramAcLocationIDSqlString = Db.CreateParam("AcLocationID", docHeader.AcLocationID, DbType.String);
            // The company is taken from the location, so the location's company decides the
            // settings and stock lookups below.
            lCompanyID =Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", paramAcLocationIDSqlString);

            // Every create and edit audit field on the header and details gets this fixed text,
            // not the session user.
            String createOrModifyBy = "WEB API";

            var acCompanySystemSetting = new List<AcCompanySystemSetting>();
            var paramAcCompanyIDSqlString = Db.CreateParam("AcCompanyID", lCompanyID, DbType.String);
            // Loads the company's posting accounts and default department and job. The code reads
            // only the first row.
            acCompanySystemSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", paramAcCompanyIDSqlString);

            var acSupplier = new List<AcSupplier>();
            var paramAcSupplierIDString = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, DbType.String);
            // Supplies the supplier's default term and currency for the header.
            acSupplier = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID",paramAcSupplierIDString);

            //AcSupGoodsReturnNoteM property
            mProperty.AcAccountDepartmentID = acCompanySystemSetting[0].AcAccountDepartmentID;
            mProperty.AcAccountJobID = acCompanySystemSetting[0].AcAccountJobID;
            // The company comes from the location lookup, not from the request.
            mProperty.AcCompanyID = lCompanyID;
            mProperty.AccountNoDiscount = acCompanySystemSetting[0].AccountNoSalesDiscount;
            mProperty.AccountNoTax = acCompanySystemSetting[0].AccountNoSalesTax;
            // The trade account is the company's trade debtor control account. The discount and
            // tax accounts come from the sales discount and sales tax settings.
            mProperty.AccountNoTrade = acCompanySystemSetting[0].AccountNoTradeDebtorControl;
            // Currency and term come from the supplier record; the request cannot override them.
            mProperty.AcCurrencyID = acSupplier[0].AcCurrencyID;
            mProperty.AcSupGoodsReturnNoteMID = docHeader.AcSupGoodsReturnNoteMID;
            mProperty.AcSupplierID = docHeader.AcSupplierID;
            mProperty.AcLocationID = docHeader.AcLocationID; //Set the request location id
            mProperty.AcTermID = acSupplier[0].AcTermID;
            mProperty.SupplierDONumber = "";
            mProperty.IsConsignmentINStockOnly = "N";
            mProperty.CreateBy = createOrModifyBy;
            mProperty.CreateDate = DateTime.Now;
            // A rate of 1 makes every local amount below equal to its document amount.
            mProperty.CurrencyRate = 1;
            // Header totals are sums of the request's detail lines, not values sent in the header.
            mProperty.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            mProperty.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            mProperty.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            mProperty.DocumentNetAmount = mProperty.DocumentItemTotalPrice;
            mProperty.DocumentCentBalance = docHeader.DocumentCentBalance;
            // Worked example: detail totals 40 and 60 give a net amount of 100, and a cent balance
            // of 0.02 gives a final amount of 100.02.
            mProperty.DocumentFinalAmount = mProperty.DocumentNetAmount + mProperty.DocumentCentBalance;
            mProperty.DocumentDate = docHeader.DocumentDate.Date;
            mProperty.DocumentDiscountAmount = 0;  
            mProperty.DocumentDiscountType = "";
            mProperty.DocumentItemDiscountAmountWithGST = mProperty.DocumentItemDiscountTotal;
            mProperty.DocumentItemDiscountAmountWithoutGST = mProperty.DocumentItemDiscountTotal;
            // GST is disabled on this header, so each WithGST and WithoutGST pair holds the same
            // figure and every GST amount is zero.
            mProperty.DocumentItemGrossTotalWithGST = mProperty.DocumentItemGrossTotal;
            mProperty.DocumentItemGrossTotalWithoutGST = mProperty.DocumentItemGrossTotal;
            mProperty.DocumentItemGSTAmount = 0;
            mProperty.DocumentItemLocalGSTAmount = 0;
            mProperty.DocumentItemTotalPriceWithGST = mProperty.DocumentItemTotalPrice;
            mProperty.DocumentItemTotalPriceWithoutGST = mProperty.DocumentItemTotalPrice;
            // Local amounts copy the document amounts because the currency rate is fixed at 1.
            mProperty.DocumentLocalCentBalance = docHeader.DocumentCentBalance;
            mProperty.DocumentLocalDiscountAmount = 0;
            mProperty.DocumentLocalFinalAmount = mProperty.DocumentFinalAmount;
            mProperty.DocumentLocalItemDiscountTotalWithGST = mProperty.DocumentItemDiscountTotal;
            mProperty.DocumentLocalItemDiscountTotalWithoutGST = mProperty.DocumentItemDiscountTotal;
            mProperty.DocumentLocalItemGrossTotal = mProperty.DocumentItemGrossTotal;
            mProperty.DocumentLocalItemGrossTotalWithGST = mProperty.DocumentItemGrossTotal;
            mProperty.DocumentLocalItemGrossTotalWithoutGST = mProperty.DocumentItemGrossTotal;
            mProperty.DocumentLocalItemTotalPrice = mProperty.DocumentItemTotalPrice;
            mProperty.DocumentLocalNetAmount = mProperty.DocumentItemTotalPrice;
            mProperty.DocumentNote = "";
            mProperty.DocumentRemark = docHeader.DocumentRemark;
            mProperty.EditBy = createOrModifyBy;
            mProperty.EditDate = DateTime.Now;
            mProperty.ExtraRemark1 = docHeader.ExtraRemark1;
            mProperty.ExtraRemark2 = docHeader.ExtraRemark2;
            mProperty.ExtraRemark3 = docHeader.ExtraRemark3;
            mProperty.ExtraRemark4 = docHeader.ExtraRemark4;
            mProperty.IsCancel = "N";
            mProperty.IsEnableGST = "N";
            // Every note created here goes into the fixed purchase group "SYSTEM".
            mProperty.AcPurchaseGroupMID = "SYSTEM";
            mProperty.IsEnableSLT = "N";
            mProperty.IsEnableSVT = "N";
            mProperty.RefDocumentNo = docHeader.RefDocumentNo;
            mProperty.SSTExemptionCertNumber = "";
            mProperty.Stamp = 0;


            //AcSupGoodsReturnNoteD
            foreach (AcSupGoodsReturnNoteDSimple detRow in docDetails)
            {
                // Each detail row resolves its stock record within the header's company before its
                // entity is built.
                List<Acvw_AcStockCompany> acstock = new List<Acvw_AcStockCompany>();

                // A line whose stock and UOM IDs are both empty skips the lookup and gets one
                // blank stock record. The count check then passes, and the account falls back to
                // the company setting.
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    Acvw_AcStockCompany acstockEmpty = new Acvw_AcStockCompany();
                    acstock.Add(acstockEmpty);
                }
                else
                {
                    var paramAcStockIDSqlString = Db.CreateParam("AcStockID", detRow.AcStockID, DbType.String);
                    var paramAcStockUOMIDSqlString = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, DbType.String);
                    // Reuses the company parameter from the settings query. Stock, UOM and company
                    // must all match one row in the stock view.
                    acstock = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoSales, AccountNoSalesReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", paramAcCompanyIDSqlString, paramAcStockIDSqlString, paramAcStockUOMIDSqlString);
                }

                // No matching row means this stock and UOM pair is unknown for the company, so a
                // failing rule naming both IDs is added.
                if (acstock.Count == 0)
                {
                    docHeaderValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyExpression = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string propertyErrorMsg = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        ValidationFailure validationFailure = new ValidationFailure(propertyExpression, propertyErrorMsg, docHeader.AcSupGoodsReturnNoteMID, "RecordNotExists"); //caller object must be added,otherwise the error message not captured
                        context.AddFailure(validationFailure);
                        return;
                    });
                }


                // Validation runs inside the loop, so the first unknown stock line throws before
                // any later line is checked. Rules registered earlier run again each time, but
                // those already passed.
                validateResult = docHeaderValidator.Validate(request.SupplierGoodsReturnNote);

                if (!validateResult.IsValid)
                {
                    throw validateResult.ToException();
                }

                AcSupGoodsReturnNoteD aItem = new AcSupGoodsReturnNoteD();

                // Each detail gets a new GUID as its own key and links to the header through the
                // note number.
                aItem.AcSupGoodsReturnNoteDID = System.Guid.NewGuid().ToString();
                aItem.AcSupGoodsReturnNoteMID = docHeader.AcSupGoodsReturnNoteMID;
                aItem.ItemNo = detRow.ItemNo;
                // The display sequence is the line's item number cast to decimal, so lines display
                // in item-number order.
                aItem.ItemDisplaySeq = (decimal)detRow.ItemNo;
                aItem.AcCompanyID = lCompanyID;
                aItem.AcStockID = detRow.AcStockID;
                aItem.AcStockUOMID = detRow.AcStockUOMID;
                aItem.ItemUnitPrice = detRow.ItemUnitPrice;
                aItem.ItemQuantity = detRow.ItemQuantity;
                aItem.ItemGrossTotal = detRow.ItemGrossTotal;
                aItem.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                aItem.ItemDiscountAmount = detRow.ItemDiscountAmount;
                aItem.ItemTotalPrice = detRow.ItemTotalPrice;

                // Line local amounts equal the request amounts because the header rate is 1.
                aItem.ItemCurrencyRate = mProperty.CurrencyRate;
                aItem.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                aItem.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                aItem.ItemLocalTotalPrice = detRow.ItemTotalPrice;

                aItem.ItemRemark1 = detRow.ItemRemark1;
                aItem.ItemRemark2 = "";

                aItem.MatchIsActive = "N";
                aItem.MatchType = "";
                aItem.MatchDocumentNo = "";
                aItem.MatchItemNo = 0;

                aItem.CreateBy = createOrModifyBy;
                aItem.CreateDate = DateTime.Now;
                aItem.EditBy = createOrModifyBy;
                aItem.EditDate = DateTime.Now;
                aItem.Stamp = 0;
                aItem.AcLocationID = docHeader.AcLocationID;
                aItem.AcTaxID = "";
                // With GST off and a rate of zero, every WithGST and WithoutGST line figure below
                // repeats the plain request figure.
                aItem.ItemIsGSTInclusive = "Y";
                aItem.ItemIsCapitalGoods = "N";
                aItem.ItemGSTPercent = 0;
                aItem.ItemUnitPriceInput = detRow.ItemUnitPrice;
                aItem.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                aItem.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                aItem.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                aItem.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                aItem.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                aItem.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                aItem.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                aItem.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                aItem.ItemGSTAmount = 0;
                aItem.ItemLocalGSTAmount = 0;
                aItem.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                aItem.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                aItem.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                aItem.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                aItem.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                aItem.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                //Use detail sales account if there is; otherwise, use header sales account
                if (!string.IsNullOrEmpty(acstock[0].AccountNoSalesReturn))
                    aItem.AccountNoItem = acstock[0].AccountNoSalesReturn;
                else
                    aItem.AccountNoItem = acCompanySystemSetting[0].AccountNoSalesReturn;

                // GST, department and job accounts always come from the company settings, whatever
                // the stock record holds.
                aItem.AccountNoGST = acCompanySystemSetting[0].AccountNoGSTOutputControl;
                aItem.AcAccountDepartmentID = acCompanySystemSetting[0].AcAccountDepartmentID;
                aItem.AcAccountJobID = acCompanySystemSetting[0].AcAccountJobID;
                aItem.AcTariffID = "";
                // For a line with empty stock IDs this takes the barcode of the blank placeholder
                // record.
                aItem.StockBarcode = acstock[0].StockBarcode;
                aItem.ItemRemark3 = "";

                // Details are kept in memory until every line has passed its checks, so no rows
                // are written for a rejected request.
                mDetails.Add(aItem);

            }

            // The header and all details are written under one transaction, with the header first,
            // so a failure keeps none of them.
            System.Data.IDbTransaction dbTrans = Db.OpenTransaction();
            try
            {
                //Save Master
                this.Db.Save(mProperty);

                //Save Details	
                foreach (AcSupGoodsReturnNoteD det in mDetails)
                {
                    // Each line is saved separately within the same transaction.
                    this.Db.Save(det);
                }


                dbTrans.Commit();
            }

            catch (Exception ex)
            {
                // The rollback runs before the error is raised, so neither the header nor any
                // detail row remains.
                dbTrans.Rollback();

                // The save error is turned into a validation failure so the caller gets the same
                // error shape as the lookup failures.
                docHeaderValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyExpression = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    // The message puts the note number, then a blank line from the doubled
                    // newline, then the database exception text.
                    string propertyErrorMsg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupGoodsReturnNoteMID, Environment.NewLine, ex.Message);
                    ValidationFailure validationFailure = new ValidationFailure(propertyExpression, propertyErrorMsg, docHeader.AcSupGoodsReturnNoteMID, "DocumentSaving"); //caller object must be added,otherwise the error message not captured
                    context.AddFailure(validationFailure);
                    return;
                });

                validateResult = docHeaderValidator.Validate(request.SupplierGoodsReturnNote);

                if (!validateResult.IsValid)
                {
                    // The failure added just above always fails, so this throws and the method
                    // ends.
                    throw validateResult.ToException();
                }

            }


            // Holds the step name shown in any posting error message; it is set before the
            // procedure runs.
            string strPostingSteps = "";
            try
            {

                strPostingSteps = "Posting State";

                IDbCommand cmdPosting = Db.CreateCommand();
                // Posting runs after the commit and outside the transaction. If it fails, the
                // saved header and details stay in the database and the caller gets a
                // DocumentPosting error.
                cmdPosting.CommandText = "EXEC dbo.pfPostSupGoodsReturnNote @DocumentNumber";
                cmdPosting.CommandType = CommandType.Text;
                cmdPosting.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupGoodsReturnNoteMID));
                cmdPosting.ExecNonQuery();
            }
            catch (Exception ex)
            {
                docHeaderValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyExpression = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string propertyErrorMsg = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupGoodsReturnNoteMID, Environment.NewLine, ex.Message);
                    ValidationFailure validationFailure = new ValidationFailure(propertyExpression, propertyErrorMsg, docHeader.AcSupGoodsReturnNoteMID, "DocumentPosting"); //caller object must be added,otherwise the error message not captured
                    context.AddFailure(validationFailure);
                    return;
                });

                // Validating again also re-runs every earlier rule; those passed before, so only
                // the posting failure is reported.
                validateResult = docHeaderValidator.Validate(request.SupplierGoodsReturnNote);

                if (!validateResult.IsValid)
                {
                    throw validateResult.ToException();
                }

            }

            // The response reads the header and its details back from the database, with details
            // sorted by item number, rather than echoing the request.
            MyLocalServiceModel.Types.SupplierGoodsReturnNoteSimple orderResponse = new MyLocalServiceModel.Types.SupplierGoodsReturnNoteSimple();

            //Header
            orderResponse.DocumentHeader = Db.Single<AcSupGoodsReturnNoteMSimple>(x => x.AcSupGoodsReturnNoteMID == docHeader.AcSupGoodsReturnNoteMID);

            //Detail
            orderResponse.DocumentDetails = Db
                                .Select<AcSupGoodsReturnNoteDSimple>(o => o.AcSupGoodsReturnNoteMID == docHeader.AcSupGoodsReturnNoteMID)
                                .OrderBy(p => p.ItemNo)
                                .ToList();

            // The response wraps the document as read back after saving and posting.
            return new CreateSupplierGoodsReturnNoteSimpleResponse
            {
                SupplierGoodsReturnNote = orderResponse
            };
        }

    }
}
