using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Text;

namespace SelreVik.ServiceInterface
{
	[Authenticate]
    public class SupplierPurchaseOrdersSimple_GST_SGP_Currency_Service : Service
	{
        private const int PageCount = 20;
        /// <summary>
        /// Note: common format
        /// </summary>
        [RequiredPermission("SupplierPurchaseOrder-Transaction.ADD")]
        public object Post(CreateSupplierPurchaseOrderSimple_GST_SGP_Currency request)
        {
            var docHeader = request.SupplierPurchaseOrder.DocumentHeader.ConvertTo<AcSupPurchaseOrderMSimple_GST_SGP_Currency>();
            var docDetails = request.SupplierPurchaseOrder.DocumentDetails.ConvertTo<List<AcSupPurchaseOrderDSimple_GST_SGP_Currency>>();

            var documentToSave = new AcSupPurchaseOrderM();
            var documentDetailsToSave = new List<AcSupPurchaseOrderD>();

            // Basic Validation
            SupplierPurchaseOrderSimple_GST_SGP_Currency_Add_Validator validator = new SupplierPurchaseOrderSimple_GST_SGP_Currency_Add_Validator();
            ValidationResult results = new ValidationResult();
            
            results = validator.Validate(request.SupplierPurchaseOrder);
            if (!results.IsValid)
            {
                throw results.ToException();
            }
            // END: Basic Validation

            SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator fullValidator = new SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator();

            // Primary ID
            IDbCommand cmdCheckPrimaryIDIsExist = Db.CreateCommand();
            cmdCheckPrimaryIDIsExist.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";  // query checking command
            cmdCheckPrimaryIDIsExist.CommandType = CommandType.Text;
            var cmdParamsAcSupPurchaseOrderMID1 = Db.CreateParam("AcSupPurchaseOrderMID", docHeader.AcSupPurchaseOrderMID, Type: typeof(string));
            cmdCheckPrimaryIDIsExist.Parameters.Add(cmdParamsAcSupPurchaseOrderMID1);
            if (cmdCheckPrimaryIDIsExist.ExecuteScalar() != null)
            {
                fullValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var msg = string.Format("Record already exists. SalesOrder Number: {0}", docHeader.AcSupPurchaseOrderMID);
                    var failure = new ValidationFailure(key, msg, docHeader.AcSupPurchaseOrderMID)
                    {
                        ErrorCode = "RecordExists"
                    };
                    context.AddFailure(failure);
                });
            }
            // END: Primary ID

            // Location ID
            IDbCommand cmdCheckLocationIDIsExist = Db.CreateCommand();
            cmdCheckLocationIDIsExist.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";  // query checking command
            cmdCheckLocationIDIsExist.CommandType = CommandType.Text;
            var cmdParamsAcLocationID1 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, Type: typeof(string));
            cmdCheckLocationIDIsExist.Parameters.Add(cmdParamsAcLocationID1);
            if (cmdCheckLocationIDIsExist.ExecuteScalar() == null)
            {
                fullValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var msg = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var failure = new ValidationFailure(key, msg, docHeader.AcSupPurchaseOrderMID)
                    {
                        ErrorCode = "RecordNotExists"
                    };
                    context.AddFailure(failure);
                });
            }
            // END: Location ID

            // Supplier
            IDbCommand cmdCheckSupplierIsExist = Db.CreateCommand();
            cmdCheckSupplierIsExist.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";  // query checking command
            cmdCheckSupplierIsExist.CommandType = CommandType.Text;
            var cmdParamsAcSupplierID1 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, Type: typeof(string));
            cmdCheckSupplierIsExist.Parameters.Add(cmdParamsAcSupplierID1);
            if (cmdCheckSupplierIsExist.ExecuteScalar() == null)
            {
                fullValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var msg = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                    var failure = new ValidationFailure(key, msg, docHeader.AcSupPurchaseOrderMID)
                    {
                        ErrorCode = "RecordNotExists"
                    };
                    context.AddFailure(failure);
                });
            }
            // END: Supplier

            // Department ID ----
            var isDetailsDepartmentIDNotEmpty = !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID);
            
            if (isDetailsDepartmentIDNotEmpty)
            {
                CheckDepartmentIDIsExist(request.SupplierPurchaseOrder, ref fullValidator);
            }
            // END ---- Department ID

            // Accounting Check

            // Account No: Item
            bool isDetailAccountNoItemNotEmpty = false;
            
            foreach (var detRow in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    isDetailAccountNoItemNotEmpty = true;
                    break;
                }
            }
            if (isDetailAccountNoItemNotEmpty)
            {   
                CheckDetailAccountNoItemIsExist(request.SupplierPurchaseOrder, ref fullValidator); // custom validation checking
            }
            // END: Account No: Item

            results = fullValidator.Validate(request.SupplierPurchaseOrder);  // begin validation with full validator
            if (!results.IsValid)
            {
                throw results.ToException();
            }

            // Mapping details
            var paramAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, DbType.String);
            string acCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", paramAcLocationID);
            string createUpdateUserID = "WEB API";
            
            // company related account class
            var paramAcCompanyID = Db.CreateParam("AcCompanyID", acCompanyID, DbType.String);
            var listOfAcCompanySystemSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeCreditorControl, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTInputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", paramAcCompanyID);
            
            // supplier related account class
            var paramAcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, DbType.String);
            var listOfAcSupplier = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", paramAcSupplierID);

            documentToSave.AcAccountDepartmentID  = listOfAcCompanySystemSetting[0].AcAccountDepartmentID;
            documentToSave.AcAccountJobID         = listOfAcCompanySystemSetting[0].AcAccountJobID;
            documentToSave.AcCompanyID            = acCompanyID;
            documentToSave.AccountNoDiscount      = listOfAcCompanySystemSetting[0].AccountNoPurchaseDiscount;
            documentToSave.AccountNoTax           = listOfAcCompanySystemSetting[0].AccountNoPurchaseTax; 
            documentToSave.AccountNoTrade         = listOfAcCompanySystemSetting[0].AccountNoTradeCreditorControl;
            documentToSave.AcCurrencyID           = listOfAcSupplier[0].AcCurrencyID;
            documentToSave.AcSupPurchaseOrderMID  = docHeader.AcSupPurchaseOrderMID;
            documentToSave.AcLocationID           = docHeader.AcLocationID;
            documentToSave.AcSupplierID           = docHeader.AcSupplierID;
            documentToSave.AcTermID               = listOfAcSupplier[0].AcTermID;
            documentToSave.CreateBy               = createUpdateUserID;
            documentToSave.CreateDate             = DateTime.Now;
            documentToSave.CurrencyRate           = docHeader.CurrencyRate;
            documentToSave.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            documentToSave.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            documentToSave.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            documentToSave.DocumentNetAmount      = documentToSave.DocumentItemTotalPrice + docDetails.Sum(item => item.ItemGSTAmount);
            documentToSave.DocumentCentBalance    = docHeader.DocumentCentBalance;
            documentToSave.DocumentFinalAmount = documentToSave.DocumentNetAmount + documentToSave.DocumentCentBalance;
            documentToSave.DocumentDate           = docHeader.DocumentDate.Date; // clear time
            documentToSave.DeliveryDate           = docHeader.DeliveryDate.Date; // clear time
            documentToSave.DocumentDiscountAmount = decimal.Zero;
            documentToSave.DocumentDiscountType   = "";
            documentToSave.DocumentItemDiscountAmountWithGST = docDetails.Sum(item => item.ItemDiscountAmountWithGST);
            documentToSave.DocumentItemDiscountAmountWithoutGST = docDetails.Sum(item => item.ItemDiscountAmountWithoutGST);
            documentToSave.DocumentItemGrossTotalWithGST = docDetails.Sum(item => item.ItemGrossTotalWithGST);
            documentToSave.DocumentItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemGrossTotalWithoutGST);
            documentToSave.DocumentItemGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
            documentToSave.DocumentItemLocalGSTAmount = docDetails.Sum(item => item.ItemLocalGSTAmount);            
            documentToSave.DocumentItemTotalPriceWithGST = docDetails.Sum(item => item.ItemTotalPriceWithGST);
            documentToSave.DocumentItemTotalPriceWithoutGST = docDetails.Sum(item => item.ItemTotalPriceWithoutGST);
            documentToSave.DocumentLocalItemDiscountTotalWithGST = docDetails.Sum(item => item.ItemLocalDiscountAmountWithGST);
            documentToSave.DocumentLocalItemDiscountTotalWithoutGST = docDetails.Sum(item => item.ItemLocalDiscountAmountWithoutGST);
            documentToSave.DocumentLocalItemGrossTotal = docDetails.Sum(item => item.ItemLocalGrossTotal);
            documentToSave.DocumentLocalItemGrossTotalWithGST = docDetails.Sum(item => item.ItemLocalGrossTotalWithGST);
            documentToSave.DocumentLocalItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemLocalGrossTotalWithoutGST);
            documentToSave.DocumentLocalItemTotalPrice = docDetails.Sum(item => item.ItemLocalTotalPrice);
            documentToSave.DocumentLocalNetAmount = documentToSave.DocumentLocalItemTotalPrice + docDetails.Sum(item => item.ItemLocalGSTAmount);
            documentToSave.DocumentLocalCentBalance = Math.Round((docHeader.DocumentCentBalance * docHeader.CurrencyRate), 2, MidpointRounding.AwayFromZero);
            documentToSave.DocumentLocalDiscountAmount = decimal.Zero;
            documentToSave.DocumentLocalFinalAmount = documentToSave.DocumentLocalNetAmount + documentToSave.DocumentLocalCentBalance;
            documentToSave.DocumentNote           = "";
            documentToSave.DocumentRemark         = docHeader.DocumentRemark;
            documentToSave.EditBy                 = createUpdateUserID;
            documentToSave.EditDate               = DateTime.Now;
            documentToSave.ExtraRemark1           = docHeader.ExtraRemark1;
            documentToSave.ExtraRemark2           = docHeader.ExtraRemark2;
            documentToSave.ExtraRemark3           = docHeader.ExtraRemark2;
            documentToSave.ExtraRemark4           = docHeader.ExtraRemark3;
            documentToSave.IsCancel               = "N";
            documentToSave.IsEnableGST            = docHeader.IsEnableGST;
            documentToSave.IsEnableSLT            = "N";
            documentToSave.IsEnableSVT            = "N";
            documentToSave.RefDocumentNo          = docHeader.RefDocumentNo;
            documentToSave.ShipToAddress1         = docHeader.ShipToAddress1;
            documentToSave.ShipToAddress2         = docHeader.ShipToAddress2;
            documentToSave.ShipToAddress3         = docHeader.ShipToAddress3;
            documentToSave.ShipToAddress4         = docHeader.ShipToAddress4;
            documentToSave.ShipToAttention        = docHeader.ShipToAttention;
            documentToSave.ShipToContact1         = docHeader.ShipToContact1;
            documentToSave.ShipToContact2         = docHeader.ShipToContact2;
            documentToSave.ShipToFax              = docHeader.ShipToFax;
            documentToSave.ShipToPhone1           = docHeader.ShipToPhone1;
            documentToSave.ShipToPhone2           = docHeader.ShipToPhone2;
            documentToSave.ShipToShipVia          = docHeader.ShipToShipVia;
            documentToSave.SSTExemptionCertNumber = "";
            documentToSave.Stamp                  = 0;
            documentToSave.AcPurchaseGroupMID     = "SYSTEM";

            if (isDetailsDepartmentIDNotEmpty && !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
            {
                documentToSave.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
            }

            // Detail [RowIndex] class
            SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator wsValidator = new SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator();
            
            foreach (var detRow in docDetails)
            {
                var acStockCompany = new List<Acvw_AcStockCompany>();
                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    var data = new Acvw_AcStockCompany();
                    acStockCompany.Add(data);
                }
                else
                {
                    var paramStockID = Db.CreateParam("AcStockID", detRow.AcStockID, DbType.String);
                    var paramUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, DbType.String);
                    acStockCompany = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", paramAcCompanyID, paramStockID, paramUOMID);
                }
                if (acStockCompany.Count == 0)
                {
                    fullValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ValidationFailure(key, msg, docHeader.AcSupPurchaseOrderMID)
                        {
                            ErrorCode = "RecordNotExists"
                        };
                        context.AddFailure(failure);
                    });
                }

                // BasicValidation
                results = fullValidator.Validate(request.SupplierPurchaseOrder);  // begin validation with full validator
                if (!results.IsValid)
                {
                    throw results.ToException();
                }

                var detailToSave = new AcSupPurchaseOrderD
                {
                    AcSupPurchaseOrderDID             = Guid.NewGuid().ToString(),
                    AcSupPurchaseOrderMID             = docHeader.AcSupPurchaseOrderMID,
                    ItemNo                            = detRow.ItemNo,
                    ItemDisplaySeq                    = (decimal)detRow.ItemNo,
                    AcCompanyID                       = acCompanyID,
                    AcStockID                         = detRow.AcStockID,
                    AcStockUOMID                      = detRow.AcStockUOMID,
                    ItemUnitPrice                     = detRow.ItemUnitPrice,
                    ItemQuantity                      = detRow.ItemQuantity,
                    ItemGrossTotal                    = detRow.ItemGrossTotal,
                    ItemDiscountType                  = detRow.ItemDiscountAmount.ToString(),
                    ItemDiscountAmount                = detRow.ItemDiscountAmount,
                    ItemTotalPrice                    = detRow.ItemTotalPrice,
                    AcLocationID                      = docHeader.AcLocationID,
                    ItemCurrencyRate                  = docHeader.CurrencyRate,
                    ItemLocalGrossTotal               = detRow.ItemLocalGrossTotal,
                    ItemLocalDiscountAmount           = detRow.ItemLocalDiscountAmount,
                    ItemLocalTotalPrice               = detRow.ItemLocalTotalPrice,
                    ItemRemark1                       = detRow.ItemRemark1,
                    ItemRemark2                       = "",
                    MatchIsActive                     = "N",
                    MatchType                         = "",
                    MatchDocumentNo                   = "",
                    MatchItemNo                       = 0,
                    CreateBy                          = createUpdateUserID,
                    CreateDate                        = DateTime.Now,
                    EditBy                            = createUpdateUserID,
                    EditDate                          = DateTime.Now,
                    Stamp                             = 0,
                    AcTaxID                           = detRow.AcTaxID,
                    ItemIsGSTInclusive                = detRow.ItemIsGSTInclusive,
                    ItemIsCapitalGoods                = "N",
                    ItemGSTPercent                    = detRow.ItemGSTPercent,
                    ItemUnitPriceInput                = detRow.ItemUnitPriceInput,
                    ItemUnitPriceWithGST              = detRow.ItemUnitPriceWithGST,
                    ItemUnitPriceWithoutGST           = detRow.ItemUnitPriceWithoutGST,
                    ItemGrossTotalWithGST             = detRow.ItemGrossTotalWithGST,
                    ItemGrossTotalWithoutGST          = detRow.ItemGrossTotalWithoutGST,
                    ItemDiscountAmountWithGST         = detRow.ItemDiscountAmountWithGST,
                    ItemDiscountAmountWithoutGST      = detRow.ItemDiscountAmountWithoutGST,
                    ItemTotalPriceWithGST             = detRow.ItemTotalPriceWithGST,
                    ItemTotalPriceWithoutGST          = detRow.ItemTotalPriceWithoutGST,
                    ItemGSTAmount                     = detRow.ItemGSTAmount,
                    ItemLocalGSTAmount                = detRow.ItemLocalGSTAmount,
                    ItemLocalGrossTotalWithGST        = detRow.ItemLocalGrossTotalWithGST,
                    ItemLocalGrossTotalWithoutGST     = detRow.ItemLocalGrossTotalWithoutGST,
                    ItemLocalDiscountAmountWithGST    = detRow.ItemLocalDiscountAmountWithGST,
                    ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmountWithoutGST,
                    ItemLocalTotalPriceWithGST        = detRow.ItemLocalTotalPriceWithGST,
                    ItemLocalTotalPriceWithoutGST     = detRow.ItemLocalTotalPriceWithoutGST
                };

                // Account No: Item
                if (detRow.ItemQuantity < decimal.Zero)
                {
                    if (!string.IsNullOrEmpty(acStockCompany[0].AccountNoPurchaseReturn))
                    {
                        detailToSave.AccountNoItem = acStockCompany[0].AccountNoPurchaseReturn;
                    }
                    else
                    {
                        detailToSave.AccountNoItem = listOfAcCompanySystemSetting[0].AccountNoPurchaseReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(acStockCompany[0].AccountNoPurchase))
                    {
                        detailToSave.AccountNoItem = acStockCompany[0].AccountNoPurchase;
                    }
                    else
                    {
                        detailToSave.AccountNoItem = listOfAcCompanySystemSetting[0].AccountNoPurchase;
                    }
                }
                // account no: item overriding check
                if (isDetailAccountNoItemNotEmpty && !string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                    {   
                        detailToSave.AccountNoItem = detRow.AccountNoItem;
                    }
                // END: Account No: Item

                // set details account no
                detailToSave.AccountNoGST                = listOfAcCompanySystemSetting[0].AccountNoGSTInputControl;
                detailToSave.AcAccountDepartmentID      = listOfAcCompanySystemSetting[0].AcAccountDepartmentID; 

                // Department ID
                if (isDetailsDepartmentIDNotEmpty && !string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                {
                    detailToSave.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                }
                // END: Department ID

                detailToSave.AcAccountJobID          = listOfAcCompanySystemSetting[0].AcAccountJobID;
                detailToSave.AcTariffID              = "";
                detailToSave.StockBarcode            = acStockCompany[0].StockBarcode;
                detailToSave.ItemRemark3             = "";

                documentDetailsToSave.Add(detailToSave);
            }
            // END: Detail [RowIndex] class
            // END: Accounting Check
            
            Db.SetCommandTimeout (600);

            // Data saving
            // Unit of work
            var tran = Db.OpenTransaction();
            try
            {   
                Db.Save(documentToSave);
                foreach(var detRow in documentDetailsToSave)
                {
                    Db.Save(detRow);
                }
            
                tran.Commit();
            }
            catch (Exception ex)
            {
                tran.Rollback();
                fullValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var key = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var msg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(key, msg, docHeader.AcSupPurchaseOrderMID)
                    {
                        ErrorCode = "DocumentSaving"
                    };
                    context.AddFailure(failure);
                });
                results = fullValidator.Validate(request.SupplierPurchaseOrder);  // begin validation with full validator
                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }
            // END: Data saving

            // Posting [Step One][RowIndex]
            string strPostingSteps = "";
            try
            {
                strPostingSteps = "Posting Document";
                IDbCommand cmdPostDoc = Db.CreateCommand();
                cmdPostDoc.CommandText = "EXEC dbo.pfPostSupPurchaseOrderMatching @DocumentNumber";
                cmdPostDoc.CommandType = CommandType.Text;
                cmdPostDoc.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID));
                cmdPostDoc.ExecNonQuery();
            }
            catch(Exception ex)
            {
                fullValidator.RuleFor(r => r).Custom((r, context) =>
                {
                   var key = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                   var msg = string.Format("Document failed to post at [{2}]. Document Number: {0}{1}{1}{3}", docHeader.AcSupPurchaseOrderMID, Environment.NewLine, strPostingSteps, ex.Message);
                   var failure = new ValidationFailure(key, msg, docHeader.AcSupPurchaseOrderMID)
                   {
                       ErrorCode = "DocumentPosting"
                   };
                   context.AddFailure(failure);
               });
               results = fullValidator.Validate(request.SupplierPurchaseOrder);  // begin validation with full validator
               if (!results.IsValid)
               {
                   throw results.ToException();
               }
            }
            //END: Posting [Step One][RowIndex]

            SupplierPurchaseOrderSimple_GST_SGP_Currency returnDocument = new SupplierPurchaseOrderSimple_GST_SGP_Currency();
            returnDocument.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple_GST_SGP_Currency>(x => x.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID);
            returnDocument.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple_GST_SGP_Currency>
                (o => o.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID)
                .OrderBy(p => p.ItemNo).ToList();

            return new CreateSupplierPurchaseOrderSimple_GST_SGP_Currency_Response { SupplierPurchaseOrder = returnDocument };
        }

        /// <summary>
        /// Note: common format
        /// </summary>
        [RequiredPermission("SupplierPurchaseOrder-Transaction.UPDATE")]
        public object Post(CancelSupplierPurchaseOrderSimple_GST_SGP_Currency request)
        {
            var strAcSupPurchaseOrderMID = request.AcSupPurchaseOrderMID;
            // GetUserID
            string createUpdateUserID = "WEB API";
            
            // Basic Validation
            ValidationResult results = new ValidationResult();
            SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator basicValidator = new SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator();
            
            // checking
            IDbCommand cmdSalesOrderIsExist = Db.CreateCommand();
            cmdSalesOrderIsExist.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";  // query checking command
            cmdSalesOrderIsExist.CommandType = CommandType.Text;
            var cmdParamsSalesOrderMID1 = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID, Type: typeof(string));
            cmdSalesOrderIsExist.Parameters.Add(cmdParamsSalesOrderMID1);
            if (cmdSalesOrderIsExist.ExecuteScalar() == null)
            {
                basicValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var msg = string.Format("Record not exists. SalesOrder Number: {0}", strAcSupPurchaseOrderMID);
                    var failure = new ValidationFailure(key, msg, strAcSupPurchaseOrderMID)
                    {
                        ErrorCode = "RecordNotExists"
                    };
                    context.AddFailure(failure);
                });
            }

            // checking
            IDbCommand cmdSearchPO = Db.CreateCommand();
            cmdSearchPO.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderMatchH WHERE DocumentNo = @AcSupPurchaseOrderMID AND DocumentType = 'Purchase Order' AND TotalMatchQuantity > 0";  // query checking command
            cmdSearchPO.CommandType = CommandType.Text;
            var cmdParamsPurchaseOrderMID1 = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID, Type: typeof(string));
            cmdSearchPO.Parameters.Add(cmdParamsPurchaseOrderMID1);
            if (cmdSearchPO.ExecuteScalar() != null)
            {
                basicValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var key = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    var msg = string.Format("Not allowed to cancel since record already been matched. SalesOrder Number: {0}", strAcSupPurchaseOrderMID);
                    var failure = new ValidationFailure(key, msg, strAcSupPurchaseOrderMID)
                    {
                        ErrorCode = "RecordMatched"
                    };
                    context.AddFailure(failure);
                });
            }

            SupplierPurchaseOrderSimple_GST_SGP_Currency documentFromSource = new SupplierPurchaseOrderSimple_GST_SGP_Currency();
            documentFromSource.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple_GST_SGP_Currency>(x => x.AcSupPurchaseOrderMID == strAcSupPurchaseOrderMID);
            documentFromSource.DocumentDetails = Db.Select<AcSupPurchaseOrderDSimple_GST_SGP_Currency>
                (x => x.AcSupPurchaseOrderMID == strAcSupPurchaseOrderMID)
                .OrderBy(p => p.ItemNo).ToList();

            results = basicValidator.Validate(documentFromSource);  // begin validation with full validator
            if (!results.IsValid)
            {
                throw results.ToException();
            }
            // END: Basic Validation

            // Service db layer
            try
            {
                // cancel
                //---------- voiding
                // new開發要按照Step, 避免漏掉步驟出bug
                // Master Table
                IDbCommand cmdPOMP = Db.CreateCommand();
                cmdPOMP.CommandText = "pfAcDocumentMatchHVoidDocument";
                cmdPOMP.CommandType = CommandType.StoredProcedure;
                // input
                var cmdDocNo = Db.CreateParam("DocumentNo", strAcSupPurchaseOrderMID);
                var cmdDocType = Db.CreateParam("DocumentType", "Purchase Order");
                var cmdDocUserID = Db.CreateParam("AcUserID", createUpdateUserID);
                cmdPOMP.Parameters.Add(cmdDocNo);
                cmdPOMP.Parameters.Add(cmdDocType);
                cmdPOMP.Parameters.Add(cmdDocUserID);
                cmdPOMP.ExecNonQuery();

                // WMSBCSCancelVoid
                IDbCommand cmdWMSBCSCancelVoidDocument = Db.CreateCommand();
                cmdWMSBCSCancelVoidDocument.CommandText = "pfAcWMSBCSCancelVoidDocument";
                cmdWMSBCSCancelVoidDocument.CommandType = CommandType.StoredProcedure;
                // input
                var cmdFinalDocNo = Db.CreateParam("DocumentNo", strAcSupPurchaseOrderMID);
                var cmdFinalDocType = Db.CreateParam("DocumentType", "Purchase Order");
                cmdWMSBCSCancelVoidDocument.Parameters.Add(cmdFinalDocNo);
                cmdWMSBCSCancelVoidDocument.Parameters.Add(cmdFinalDocType);
                cmdWMSBCSCancelVoidDocument.ExecNonQuery();
                //------------ finish voiding


                //------ record updaing for edit tracking
                // update master, details document edit record tracking [editby, editdate]
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("UPDATE AcSupPurchaseOrderM SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID");
                sb.AppendLine("UPDATE AcSupPurchaseOrderD SET EditBy = @EditBy, EditDate = GETDATE() WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID");
                // input
                IDbCommand cmdMetaData = Db.CreateCommand();
                cmdMetaData.CommandText = sb.ToString();
                cmdMetaData.CommandType = CommandType.Text;
                var cmdDocID = Db.CreateParam("AcSupPurchaseOrderMID", strAcSupPurchaseOrderMID);
                var cmdUserID = Db.CreateParam("EditBy", createUpdateUserID);
                cmdMetaData.Parameters.Add(cmdDocID);
                cmdMetaData.Parameters.Add(cmdUserID);
                cmdMetaData.ExecuteNonQuery();
            }
            catch(Exception ex)
            { 
                   basicValidator.RuleFor(r => r).Custom((r, context) =>
                   {
                       var key = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                       var msg = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", strAcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                       var failure = new ValidationFailure(key, msg, strAcSupPurchaseOrderMID)
                       {
                           ErrorCode = "DocumentPosting"
                       };
                       context.AddFailure(failure);
                   });
                   results = basicValidator.Validate(documentFromSource);  // begin validation with full validator
                    if (!results.IsValid)
                    {
                        throw results.ToException();
                    } 
            }

            return new CancelSupplierPurchaseOrderSimple_GST_SGP_Currency_Response { SupplierPurchaseOrder = documentFromSource };
        }

        /// <summary>
        /// Note: common format
        /// </summary>
        [RequiredPermission("SupplierPurchaseOrder-Transaction.UPDATE")]
        public object Post(ReCreateSupplierPurchaseOrderSimple_GST_SGP_Currency request)
        {
            var docHeader = request.SupplierPurchaseOrder.DocumentHeader.ConvertTo<AcSupPurchaseOrderMSimple_GST_SGP_Currency>();
            var docDetails = request.SupplierPurchaseOrder.DocumentDetails.ConvertTo<List<AcSupPurchaseOrderDSimple_GST_SGP_Currency>>();

            var documentToSave = new AcSupPurchaseOrderM();
            var documentDetailsToSave = new List<AcSupPurchaseOrderD>();


            // Basic Validation
            SupplierPurchaseOrderSimple_GST_SGP_Currency_Add_Validator basicValidator = new SupplierPurchaseOrderSimple_GST_SGP_Currency_Add_Validator();
            ValidationResult results = new ValidationResult();
            
            results = basicValidator.Validate(request.SupplierPurchaseOrder);
            if (!results.IsValid)
            {
                throw results.ToException();
            }
            // END: Basic Validation

            // Full Validation [checking against database]
            SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator fullValidator = new SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator();

            // Primary ID
            IDbCommand cmdCheckPrimaryIDIsExist = Db.CreateCommand();
            cmdCheckPrimaryIDIsExist.CommandText = "SELECT 1 As Record FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @AcSupPurchaseOrderMID";  // query checking command
            cmdCheckPrimaryIDIsExist.CommandType = CommandType.Text;
            var cmdParamsAcSupPurchaseOrderMID1 = Db.CreateParam("AcSupPurchaseOrderMID", docHeader.AcSupPurchaseOrderMID, Type: typeof(string));
            cmdCheckPrimaryIDIsExist.Parameters.Add(cmdParamsAcSupPurchaseOrderMID1);
            if (cmdCheckPrimaryIDIsExist.ExecuteScalar() == null)
            {
                fullValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var msg = string.Format("Record not exists. SalesOrder Number: {0}", docHeader.AcSupPurchaseOrderMID);
                    var failure = new ValidationFailure(key, msg, docHeader.AcSupPurchaseOrderMID)
                    {
                        ErrorCode = "RecordExists"
                    };
                    context.AddFailure(failure);
                });
            }
            // END: Primary ID

            // check Database Matching Status
            IDbCommand cmdCheckMatching = Db.CreateCommand();
            cmdCheckMatching.CommandText = "SELECT TOP 1 DocumentNo FROM AcSupPurchaseOrderMatchH WHERE TotalMatchQuantity > 0 AND DocumentType = @DocumentType AND DocumentNo = @DocumentNo";  // query checking command
            cmdCheckMatching.CommandType = CommandType.Text;
            var cmdParamDocNo = Db.CreateParam("DocumentNo", docHeader.AcSupPurchaseOrderMID, Type: typeof(string));
            var cmdParamDocType = Db.CreateParam("DocumentType", "Purchase Order", Type: typeof(string));
            cmdCheckMatching.Parameters.Add(cmdParamDocNo);
            cmdCheckMatching.Parameters.Add(cmdParamDocType);
            if (cmdCheckMatching.ExecuteScalar() != null)
            {
                fullValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var key = context.ParentContext.PropertyChain.BuildPropertyName("IsMatched");
                    var msg = string.Format("Record being matched. SalesOrder Number: {0}", docHeader.AcSupPurchaseOrderMID);
                    var failure = new ValidationFailure(key, msg, docHeader.AcSupPurchaseOrderMID)
                    {
                        ErrorCode = "RecordMatched"
                    };
                    context.AddFailure(failure);
                });
            }
            // END checking database Matching Status---------

            // Location ID
            IDbCommand cmdCheckLocationIDIsExist = Db.CreateCommand();
            cmdCheckLocationIDIsExist.CommandText = "SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";  // query checking command
            cmdCheckLocationIDIsExist.CommandType = CommandType.Text;
            var cmdParamsAcLocationID1 = Db.CreateParam("AcLocationID", docHeader.AcLocationID, Type: typeof(string));
            cmdCheckLocationIDIsExist.Parameters.Add(cmdParamsAcLocationID1);
            if (cmdCheckLocationIDIsExist.ExecuteScalar() == null)
            {
                fullValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var msg = string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID);
                    var failure = new ValidationFailure(key, msg, docHeader.AcSupPurchaseOrderMID)
                    {
                        ErrorCode = "RecordNotExists"
                    };
                    context.AddFailure(failure);
                });
            }
            // END: Location ID

            // Supplier
            IDbCommand cmdCheckSupplierIsExist = Db.CreateCommand();
            cmdCheckSupplierIsExist.CommandText = "SELECT 1 As Record FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";  // query checking command
            cmdCheckSupplierIsExist.CommandType = CommandType.Text;
            var cmdParamsAcSupplierID1 = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, Type: typeof(string));
            cmdCheckSupplierIsExist.Parameters.Add(cmdParamsAcSupplierID1);
            if (cmdCheckSupplierIsExist.ExecuteScalar() == null)
            {
                fullValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    var msg = string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID);
                    var failure = new ValidationFailure(key, msg, docHeader.AcSupPurchaseOrderMID)
                    {
                        ErrorCode = "RecordNotExists"
                    };
                    context.AddFailure(failure);
                });
            }
            // END: Supplier

            // Department ID ---- [Begin]
            var isDetailsDepartmentIDNotEmpty = !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID);
            
            if (isDetailsDepartmentIDNotEmpty)
            {
                CheckDepartmentIDIsExist(request.SupplierPurchaseOrder, ref fullValidator);
            }
            // END ---- Department ID

            // Account No:Item
            var isDetailAccountNoItemNotEmpty = false;
            
            foreach (var detRow in docDetails)
            {
                if (!string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {
                    isDetailAccountNoItemNotEmpty = true;
                    break;
                }
            }
            if (isDetailAccountNoItemNotEmpty)
            {   
                CheckDetailAccountNoItemIsExist(request.SupplierPurchaseOrder, ref fullValidator);  // data checking
            }
            // END: Account No:Item

            results = fullValidator.Validate(request.SupplierPurchaseOrder);  // begin validation with full validator
            if (!results.IsValid)
            {
                throw results.ToException();
            }

            // Fully Validation
            // Mapping details
            var paramAcLocationID = Db.CreateParam("AcLocationID", docHeader.AcLocationID, DbType.String);
            string acCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", paramAcLocationID);
            string createUpdateUserID = "WEB API";
            
            // company related account class
            var paramAcCompanyID = Db.CreateParam("AcCompanyID", acCompanyID, DbType.String);
            var listOfAcCompanySystemSetting = Db.SqlList<AcCompanySystemSetting>("SELECT AcCompanyID, AccountNoTradeCreditorControl, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoGSTInputControl, AcAccountDepartmentID, AcAccountJobID FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID", paramAcCompanyID);
            
            // supplier related account class
            var paramAcSupplierID = Db.CreateParam("AcSupplierID", docHeader.AcSupplierID, DbType.String);
            var listOfAcSupplier = Db.SqlList<AcSupplier>("SELECT AcSupplierID, AcTermID, AcCurrencyID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", paramAcSupplierID);

            documentToSave.AcAccountDepartmentID  = listOfAcCompanySystemSetting[0].AcAccountDepartmentID;
            documentToSave.AcAccountJobID         = listOfAcCompanySystemSetting[0].AcAccountJobID;
            documentToSave.AcCompanyID            = acCompanyID;
            documentToSave.AccountNoDiscount      = listOfAcCompanySystemSetting[0].AccountNoPurchaseDiscount;
            documentToSave.AccountNoTax           = listOfAcCompanySystemSetting[0].AccountNoPurchaseTax; 
            documentToSave.AccountNoTrade         = listOfAcCompanySystemSetting[0].AccountNoTradeCreditorControl;
            documentToSave.AcCurrencyID           = listOfAcSupplier[0].AcCurrencyID;
            documentToSave.AcSupPurchaseOrderMID  = docHeader.AcSupPurchaseOrderMID;
            documentToSave.AcLocationID           = docHeader.AcLocationID;
            documentToSave.AcPurchaseGroupMID     = "SYSTEM";
            documentToSave.AcSupplierID           = docHeader.AcSupplierID;
            documentToSave.AcTermID               = listOfAcSupplier[0].AcTermID;
            documentToSave.CreateBy               = createUpdateUserID;
            documentToSave.CreateDate             = DateTime.Now;
            documentToSave.CurrencyRate           = docHeader.CurrencyRate;
            documentToSave.DocumentItemGrossTotal = docDetails.Sum(item => item.ItemGrossTotal);
            documentToSave.DocumentItemDiscountTotal = docDetails.Sum(item => item.ItemDiscountAmount);
            documentToSave.DocumentItemTotalPrice = docDetails.Sum(item => item.ItemTotalPrice);
            documentToSave.DocumentNetAmount      = documentToSave.DocumentItemTotalPrice + docDetails.Sum(item => item.ItemGSTAmount);
            documentToSave.DocumentCentBalance    = docHeader.DocumentCentBalance;
            documentToSave.DocumentFinalAmount = documentToSave.DocumentNetAmount + documentToSave.DocumentCentBalance;
            documentToSave.DocumentDate           = docHeader.DocumentDate.Date; // clear time
            documentToSave.DeliveryDate           = docHeader.DeliveryDate.Date; // clear time
            documentToSave.DocumentDiscountAmount = decimal.Zero;
            documentToSave.DocumentDiscountType   = "";
            documentToSave.DocumentItemDiscountAmountWithGST = docDetails.Sum(item => item.ItemDiscountAmountWithGST);
            documentToSave.DocumentItemDiscountAmountWithoutGST = docDetails.Sum(item => item.ItemDiscountAmountWithoutGST);
            documentToSave.DocumentItemGrossTotalWithGST = docDetails.Sum(item => item.ItemGrossTotalWithGST);
            documentToSave.DocumentItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemGrossTotalWithoutGST);
            documentToSave.DocumentItemGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);
            documentToSave.DocumentItemLocalGSTAmount = docDetails.Sum(item => item.ItemGSTAmount);            
            documentToSave.DocumentItemTotalPriceWithGST = docDetails.Sum(item => item.ItemTotalPriceWithGST);
            documentToSave.DocumentItemTotalPriceWithoutGST = docDetails.Sum(item => item.ItemTotalPriceWithoutGST);
            documentToSave.DocumentLocalItemDiscountTotalWithGST = docDetails.Sum(item => item.ItemLocalDiscountAmountWithGST);
            documentToSave.DocumentLocalItemDiscountTotalWithoutGST = docDetails.Sum(item => item.ItemLocalDiscountAmountWithoutGST);
            documentToSave.DocumentLocalItemGrossTotal = docDetails.Sum(item => item.ItemLocalGrossTotal);
            documentToSave.DocumentLocalItemGrossTotalWithGST = docDetails.Sum(item => item.ItemLocalGrossTotalWithGST);
            documentToSave.DocumentLocalItemGrossTotalWithoutGST = docDetails.Sum(item => item.ItemLocalGrossTotalWithoutGST);
            documentToSave.DocumentLocalItemTotalPrice = docDetails.Sum(item => item.ItemLocalTotalPrice);
            documentToSave.DocumentLocalNetAmount = documentToSave.DocumentLocalItemTotalPrice + docDetails.Sum(item => item.ItemLocalGSTAmount);
            documentToSave.DocumentLocalCentBalance = Math.Round((docHeader.DocumentCentBalance * docHeader.CurrencyRate), 2, MidpointRounding.AwayFromZero);
            documentToSave.DocumentLocalDiscountAmount = decimal.Zero;
            documentToSave.DocumentLocalFinalAmount = documentToSave.DocumentLocalNetAmount + documentToSave.DocumentLocalCentBalance;
            documentToSave.DocumentNote           = "";
            documentToSave.DocumentRemark         = docHeader.DocumentRemark;
            documentToSave.EditBy                 = createUpdateUserID;
            documentToSave.EditDate               = DateTime.Now;
            documentToSave.ExtraRemark1           = docHeader.ExtraRemark1;
            documentToSave.ExtraRemark2           = docHeader.ExtraRemark2;
            documentToSave.ExtraRemark3           = docHeader.ExtraRemark2;
            documentToSave.ExtraRemark4           = docHeader.ExtraRemark3;
            documentToSave.IsCancel               = "N";
            documentToSave.IsEnableGST            = "N";
            documentToSave.IsEnableSLT            = "N";
            documentToSave.IsEnableSVT            = "N";
            documentToSave.RefDocumentNo          = docHeader.RefDocumentNo;
            documentToSave.ShipToAddress1         = docHeader.ShipToAddress1;
            documentToSave.ShipToAddress2         = docHeader.ShipToAddress2;
            documentToSave.ShipToAddress3         = docHeader.ShipToAddress3;
            documentToSave.ShipToAddress4         = docHeader.ShipToAddress4;
            documentToSave.ShipToAttention        = docHeader.ShipToAttention;
            documentToSave.ShipToContact1         = docHeader.ShipToContact1;
            documentToSave.ShipToContact2         = docHeader.ShipToContact2;
            documentToSave.ShipToFax              = docHeader.ShipToFax;
            documentToSave.ShipToPhone1           = docHeader.ShipToPhone1;
            documentToSave.ShipToPhone2           = docHeader.ShipToPhone2;
            documentToSave.ShipToShipVia          = docHeader.ShipToShipVia;
            documentToSave.SSTExemptionCertNumber = "";
            documentToSave.Stamp                  = 0;

            if (isDetailsDepartmentIDNotEmpty && !string.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
            {
                documentToSave.AcAccountDepartmentID = docHeader.AcAccountDepartmentID;
            }

            // Detail [RowIndex] class
            SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator wsValidator = new SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator();
            
            foreach (var detRow in docDetails)
            {
                var acStockCompany = new List<Acvw_AcStockCompany>();

                if (detRow.AcStockID == "" && detRow.AcStockUOMID == "")
                {
                    var data = new Acvw_AcStockCompany();
                    acStockCompany.Add(data);
                }
                else
                {
                    var paramStockID = Db.CreateParam("AcStockID", detRow.AcStockID, DbType.String);
                    var paramUOMID = Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID, DbType.String);

                    acStockCompany = Db.SqlList<Acvw_AcStockCompany>("SELECT AcStockID, AcStockUOMID, StockBarcode, AccountNoPurchase, AccountNoPurchaseReturn FROM Acvw_AcStockCompany WHERE AcCompanyID = @AcCompanyID AND AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID", paramAcCompanyID, paramStockID, paramUOMID);
                }

                if (acStockCompany.Count == 0)
                {
                    fullValidator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                        var failure = new ValidationFailure(key, msg, docHeader.AcSupPurchaseOrderMID)
                        {
                            ErrorCode = "RecordNotExists"
                        };
                        context.AddFailure(failure);
                    });
                }

                // BasicValidation
                results = fullValidator.Validate(request.SupplierPurchaseOrder);  // begin validation with full validator
                if (!results.IsValid)
                {
                    throw results.ToException();
                }

                var detailToSave = new AcSupPurchaseOrderD
                {
                    AcSupPurchaseOrderDID             = Guid.NewGuid().ToString(),
                    AcSupPurchaseOrderMID             = docHeader.AcSupPurchaseOrderMID,
                    ItemNo                            = detRow.ItemNo,
                    ItemDisplaySeq                    = (decimal)detRow.ItemNo,
                    AcCompanyID                       = acCompanyID,
                    AcStockID                         = detRow.AcStockID,
                    AcStockUOMID                      = detRow.AcStockUOMID,
                    ItemUnitPrice                     = detRow.ItemUnitPrice,
                    ItemQuantity                      = detRow.ItemQuantity,
                    ItemGrossTotal                    = detRow.ItemGrossTotal,
                    ItemDiscountType                  = detRow.ItemDiscountAmount.ToString(),
                    ItemDiscountAmount                = detRow.ItemDiscountAmount,
                    ItemTotalPrice                    = detRow.ItemTotalPrice,
                    ItemCurrencyRate                  = decimal.One,
                    ItemLocalGrossTotal               = detRow.ItemGrossTotal,
                    ItemLocalDiscountAmount           = detRow.ItemDiscountAmount,
                    ItemLocalTotalPrice               = detRow.ItemTotalPrice,
                    ItemRemark1                       = detRow.ItemRemark1,
                    ItemRemark2                       = "",
                    MatchIsActive                     = "N",
                    MatchType                         = "",
                    MatchDocumentNo                   = "",
                    MatchItemNo                       = 0,
                    CreateBy                          = createUpdateUserID,
                    CreateDate                        = DateTime.Now,
                    EditBy                            = createUpdateUserID,
                    EditDate                          = DateTime.Now,
                    Stamp                             = 0,
                    AcTaxID                           = detRow.AcTaxID,
                    ItemIsGSTInclusive                = detRow.ItemIsGSTInclusive,
                    ItemIsCapitalGoods                = "N",
                    ItemGSTPercent                    = detRow.ItemGSTPercent,
                    ItemUnitPriceInput                = detRow.ItemUnitPriceInput,
                    ItemUnitPriceWithGST              = detRow.ItemUnitPriceWithGST,
                    ItemUnitPriceWithoutGST           = detRow.ItemUnitPriceWithoutGST,
                    ItemGrossTotalWithGST             = detRow.ItemGrossTotalWithGST,
                    ItemGrossTotalWithoutGST          = detRow.ItemGrossTotalWithoutGST,
                    ItemDiscountAmountWithGST         = detRow.ItemDiscountAmountWithGST,
                    ItemDiscountAmountWithoutGST      = detRow.ItemDiscountAmountWithoutGST,
                    ItemTotalPriceWithGST             = detRow.ItemTotalPriceWithGST,
                    ItemTotalPriceWithoutGST          = detRow.ItemTotalPriceWithoutGST,
                    ItemGSTAmount                     = detRow.ItemGSTAmount,
                    ItemLocalGSTAmount                = detRow.ItemLocalGSTAmount,
                    ItemLocalGrossTotalWithGST        = detRow.ItemLocalGrossTotalWithGST,
                    ItemLocalGrossTotalWithoutGST     = detRow.ItemLocalGrossTotalWithoutGST,
                    ItemLocalDiscountAmountWithGST    = detRow.ItemLocalDiscountAmountWithGST,
                    ItemLocalDiscountAmountWithoutGST = detRow.ItemLocalDiscountAmountWithoutGST,
                    ItemLocalTotalPriceWithGST        = detRow.ItemLocalTotalPriceWithGST,
                    ItemLocalTotalPriceWithoutGST     = detRow.ItemLocalTotalPriceWithoutGST,
                };

                // Account No:Item
                if (detRow.ItemQuantity < decimal.Zero)
                {
                    if (!string.IsNullOrEmpty(acStockCompany[0].AccountNoPurchaseReturn))
                    {
                        detailToSave.AccountNoItem = acStockCompany[0].AccountNoPurchaseReturn;
                    }
                    else
                    {
                        detailToSave.AccountNoItem = listOfAcCompanySystemSetting[0].AccountNoPurchaseReturn;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(acStockCompany[0].AccountNoPurchase))
                    {
                        detailToSave.AccountNoItem = acStockCompany[0].AccountNoPurchase;
                    }
                    else
                    {
                        detailToSave.AccountNoItem = listOfAcCompanySystemSetting[0].AccountNoPurchase;
                    }
                }

                // account no: item overriding check
                if (isDetailAccountNoItemNotEmpty && !string.IsNullOrWhiteSpace(detRow.AccountNoItem))
                {   
                    detailToSave.AccountNoItem = detRow.AccountNoItem;
                }
                // END Account No:Item

                // details account no
                detailToSave.AccountNoGST                = listOfAcCompanySystemSetting[0].AccountNoGSTInputControl;
                detailToSave.AcAccountDepartmentID      = listOfAcCompanySystemSetting[0].AcAccountDepartmentID; 

                // Department ID
                if (isDetailsDepartmentIDNotEmpty && !string.IsNullOrWhiteSpace(detRow.AcAccountDepartmentID))
                {
                    detailToSave.AcAccountDepartmentID = detRow.AcAccountDepartmentID;
                }
                // END: Department ID

                detailToSave.AcAccountJobID          = listOfAcCompanySystemSetting[0].AcAccountJobID;
                detailToSave.AcTariffID              = "";
                detailToSave.StockBarcode            = acStockCompany[0].StockBarcode;
                detailToSave.ItemRemark3             = "";

                documentDetailsToSave.Add(detailToSave);
            }
            // END: Detail [RowIndex] class
            // END:--FullValidation

            // Data saving
            // Unit of work

            // resetDocument
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("BEGIN TRAN");
                sb.AppendLine("EXEC dbo.pfPostSupPurchaseOrderMatchingDelete @DocumentNumber ");
                sb.AppendLine("DELETE AcSupPurchaseOrderFile WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                sb.AppendLine("DELETE AcSupPurchaseOrderD WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                sb.AppendLine("DELETE AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @DocumentNumber ");
                sb.AppendLine("COMMIT TRAN");
                IDbCommand cmdHH = Db.CreateCommand();
                cmdHH.CommandText = sb.ToString();
                cmdHH.CommandType = CommandType.Text;
                var cmdDocID = Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID);
                cmdHH.Parameters.Add(cmdDocID);
                cmdHH.ExecNonQuery();
            }
            catch (Exception ex)
            {
                fullValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var key = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    var msg = string.Format("Document failed to post. Document Number: {0}{1}{1}{2}", docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(key, msg, docHeader.AcSupPurchaseOrderMID)
                    {
                        ErrorCode = "DocumentPosting"
                    };
                    context.AddFailure(failure);
                });
                results = fullValidator.Validate(request.SupplierPurchaseOrder);  // begin validation with full validator
                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }

            // now save
            Db.SetCommandTimeout(600); //Sets is seconds -1 to use DB default

            //----- Data saving

            var tran = Db.OpenTransaction();
            try
            {   
                Db.Save(documentToSave);
                foreach(var detRow in documentDetailsToSave)
                {
                    Db.Save(detRow);
                }

                tran.Commit();
            }
            catch (Exception ex)
            {
                tran.Rollback();
                fullValidator.RuleFor(r => r).Custom((r, context) =>
                {
                    var key = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    var msg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupPurchaseOrderMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(key, msg, docHeader.AcSupPurchaseOrderMID)
                    {
                        ErrorCode = "DocumentSaving"
                    };
                    context.AddFailure(failure);
                });
                results = fullValidator.Validate(request.SupplierPurchaseOrder);  // begin validation with full validator
                if (!results.IsValid)
                {
                    throw results.ToException();
                }
            }
            // END: Data saving

            // Posting [Step One][RowIndex]
            string strPostingSteps = "";
            try
            {
                strPostingSteps = "Posting Document";
                IDbCommand cmdPostDoc = Db.CreateCommand();
                cmdPostDoc.CommandText = "EXEC dbo.pfPostSupPurchaseOrderMatching @DocumentNumber";
                cmdPostDoc.CommandType = CommandType.Text;
                cmdPostDoc.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcSupPurchaseOrderMID));
                cmdPostDoc.ExecNonQuery();

                // Posting WMS [RowIndex]
                strPostingSteps = "Posting WMS Export";
                IDbCommand cmdPostWMSExp = Db.CreateCommand();
                cmdPostWMSExp.CommandText = "EXEC dbo.pfAcWMSBCSExportRemove @DocumentType, @DocumentNo";
                cmdPostWMSExp.CommandType = CommandType.Text;
                cmdPostWMSExp.Parameters.Add(Db.CreateParam("DocumentType", "Purchase Order"));
                cmdPostWMSExp.Parameters.Add(Db.CreateParam("DocumentNo", docHeader.AcSupPurchaseOrderMID));
                cmdPostWMSExp.ExecNonQuery();
                // END: Posting WMS 
            }
            catch(Exception ex)
            {
                fullValidator.RuleFor(r => r).Custom((r, context) =>
                {
                   var key = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                   var msg = string.Format("Document failed to post at [{2}]. Document Number: {0}{1}{1}{3}", docHeader.AcSupPurchaseOrderMID, Environment.NewLine, strPostingSteps, ex.Message);
                   var failure = new ValidationFailure(key, msg, docHeader.AcSupPurchaseOrderMID)
                   {
                       ErrorCode = "DocumentPosting"
                   };
                   context.AddFailure(failure);
               });
               results = fullValidator.Validate(request.SupplierPurchaseOrder);  // begin validation with full validator
               if (!results.IsValid)
               {
                   throw results.ToException();
               }
            }
            //END: Posting [Step One][RowIndex]

            SupplierPurchaseOrderSimple_GST_SGP_Currency returnDocument = new SupplierPurchaseOrderSimple_GST_SGP_Currency();
            returnDocument.DocumentHeader = Db.Single<AcSupPurchaseOrderMSimple_GST_SGP_Currency>(x => x.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID);
            returnDocument.DocumentDetails =
                    Db.Select<AcSupPurchaseOrderDSimple_GST_SGP_Currency>(o => o.AcSupPurchaseOrderMID == docHeader.AcSupPurchaseOrderMID)
                        .OrderBy(p => p.ItemNo).ToList();

            return new CreateSupplierPurchaseOrderSimple_GST_SGP_Currency_Response { SupplierPurchaseOrder = returnDocument };
        }

        /// <summary>
        /// Note: common
        /// </summary>
        public object Get(SupplierPurchaseOrdersSimple_GST_SGP_Currency request)
        {
            DateTime fromDate = new DateTime();
            DateTime toDate = new DateTime();
            DateTime fromEditDate = new DateTime();
            DateTime toEditDate = new DateTime();
            
            var obj = Db.From<AcSupPurchaseOrderMSimple_GST_SGP_Currency>();
            if (!string.IsNullOrEmpty(request.DocumentNumberFrom) && !string.IsNullOrEmpty(request.DocumentNumberTo))
            {
                obj.Where(x => x.AcSupPurchaseOrderMID == request.DocumentNumberFrom || x.AcSupPurchaseOrderMID == request.DocumentNumberTo || x.AcSupPurchaseOrderMID.CompareTo(request.DocumentNumberFrom) == 1 && x.AcSupPurchaseOrderMID.CompareTo(request.DocumentNumberTo) == -1);
            }
            else if (string.IsNullOrEmpty(request.DocumentNumberFrom) && !string.IsNullOrEmpty(request.DocumentNumberTo))
            {
                obj.Where(x => x.AcSupPurchaseOrderMID == request.DocumentNumberTo || x.AcSupPurchaseOrderMID.CompareTo(request.DocumentNumberTo) == -1);
            }
            else if (!string.IsNullOrEmpty(request.DocumentNumberFrom) && string.IsNullOrEmpty(request.DocumentNumberTo))
            {
                obj.Where(x => x.AcSupPurchaseOrderMID == request.DocumentNumberFrom || x.AcSupPurchaseOrderMID.CompareTo(request.DocumentNumberFrom) == 1);
            }
            if (!string.IsNullOrEmpty(request.DocumentDateFrom) && !string.IsNullOrEmpty(request.DocumentDateTo))
            {
                obj.Where(a => a.DocumentDate >= DateTime.Parse(request.DocumentDateFrom) && a.DocumentDate <= DateTime.Parse(request.DocumentDateTo));
                fromDate = DateTime.Parse(request.DocumentDateFrom);
                toDate = DateTime.Parse(request.DocumentDateTo);
            }
            else if (string.IsNullOrEmpty(request.DocumentDateFrom) && !string.IsNullOrEmpty(request.DocumentDateTo))
            {
                obj.Where(x => x.DocumentDate <= DateTime.Parse(request.DocumentDateTo));
                toDate = DateTime.Parse(request.DocumentDateTo);
            }
            else if (!string.IsNullOrEmpty(request.DocumentDateFrom) && string.IsNullOrEmpty(request.DocumentDateTo))
            {
                obj.Where(x => x.DocumentDate >= DateTime.Parse(request.DocumentDateFrom));
                fromDate = DateTime.Parse(request.DocumentDateFrom);
                toDate = DateTime.Now.Date;
            }
            else
            {
                fromDate = new DateTime(1900, 1, 1);
                toDate = DateTime.Now.Date;
            }
            
            if (!string.IsNullOrEmpty(request.EditDateFrom) && !string.IsNullOrEmpty(request.EditDateTo))
            {
                obj.Where(a => a.EditDate >= DateTime.Parse(request.EditDateFrom) && a.EditDate <= DateTime.Parse(request.EditDateTo));
                fromEditDate = DateTime.Parse(request.EditDateFrom);
                toEditDate = DateTime.Parse(request.EditDateTo);
            }
            else if (string.IsNullOrEmpty(request.EditDateFrom) && !string.IsNullOrEmpty(request.EditDateTo))
            {
                obj.Where(x => x.EditDate <= DateTime.Parse(request.EditDateTo));
                toEditDate = DateTime.Parse(request.EditDateTo);
            }
            else if (!string.IsNullOrEmpty(request.EditDateFrom) && string.IsNullOrEmpty(request.EditDateTo))
            {
                obj.Where(x => x.EditDate >= DateTime.Parse(request.EditDateFrom));
                fromEditDate = DateTime.Parse(request.EditDateFrom);
                // if not supply default to current date
                toEditDate = DateTime.Now.Date;
            }
            else
            {
                fromEditDate = new DateTime(1900, 1, 1);
                toEditDate = DateTime.Now.Date;
            }

            if (!string.IsNullOrEmpty(request.AcSupplierID))
            {
                obj.Where(x => x.AcSupplierID == request.AcSupplierID);
            }
            if (!string.IsNullOrEmpty(request.DocumentAmountFrom) && !string.IsNullOrEmpty(request.DocumentAmountTo))
            {
                obj.Where(x => x.DocumentFinalAmount >= Convert.ToDecimal(request.DocumentAmountFrom) && x.DocumentFinalAmount <= Convert.ToDecimal(request.DocumentAmountTo));
            }
            else if (string.IsNullOrEmpty(request.DocumentAmountFrom) && !string.IsNullOrEmpty(request.DocumentAmountTo))
            {
                obj.Where(x => x.DocumentFinalAmount <= Convert.ToDecimal(request.DocumentAmountTo));
            }
            else if (!string.IsNullOrEmpty(request.DocumentAmountFrom) && string.IsNullOrEmpty(request.DocumentAmountTo))
            {
                obj.Where(x => x.DocumentFinalAmount >= Convert.ToDecimal(request.DocumentAmountFrom));
            }
            if (!string.IsNullOrEmpty(request.MatchingStatus))
            {
                    obj.Where(x => x.DocumentBalance == decimal.Zero);
            }
            else
            {
                obj.Where(x => x.DocumentBalance > decimal.Zero);
            } 

            if (!string.IsNullOrEmpty(request.ExtraRemark1))
            {
                obj.Where(x => x.ExtraRemark1.Contains(request.ExtraRemark1));
            }

            if (!string.IsNullOrEmpty(request.ExtraRemark2))
            {
                obj.Where(x => x.ExtraRemark1.Contains(request.ExtraRemark2));
            }

            if (!string.IsNullOrEmpty(request.ExtraRemark3))
            {
                    obj.Where(x => x.ExtraRemark1.Contains(request.ExtraRemark3));
            }

            if (!string.IsNullOrEmpty(request.ExtraRemark4))
            {
                    obj.Where(x => x.ExtraRemark1.Contains(request.ExtraRemark4));
            }

            obj.Limit(500);

            List<AcSupPurchaseOrderMSimple_GST_SGP_Currency> orders = Db.Select<AcSupPurchaseOrderMSimple_GST_SGP_Currency>(obj.OrderByDescending(x => x.AcSupPurchaseOrderMID));

            var orderDetailsLookup = Db.Select<AcSupPurchaseOrderDSimple_GST_SGP_Currency>().ToLookup(x => x.AcSupPurchaseOrderMID);
      
            return new GetSupplierPurchaseOrdersSimple_GST_SGP_Currency_Response
            {
                SupplierPurchaseOrder = orders.Select(o => new SupplierPurchaseOrderSimple_GST_SGP_Currency
                {
                    DocumentHeader = o,
                    DocumentDetails = orderDetailsLookup[o.AcSupPurchaseOrderMID].ToList()
                }).ToList()
            };
        }

#region "Checking Functions"

        // Department ID
        private void CheckDepartmentIDIsExist(SupplierPurchaseOrderSimple_GST_SGP_Currency purchaseOrderSimple, ref SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator validator)
        {
            var docHeader = purchaseOrderSimple.DocumentHeader;
            var docDetails = purchaseOrderSimple.DocumentDetails;
            
            if (!String.IsNullOrWhiteSpace(docHeader.AcAccountDepartmentID))
            {
                string checkDepartmentID = docHeader.AcAccountDepartmentID;
                if (DatabaseIsExist_AcAccountDepartmentID(checkDepartmentID) == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = string.Format("AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0}", docHeader.AcAccountDepartmentID);
                        var failure = new ValidationFailure(key, msg, docHeader.AcAccountDepartmentID)
                        {
                            ErrorCode = "RecordNotExists"
                        };
                        context.AddFailure(failure);
                    });
                }
            }

            foreach (var detRow in docDetails)
            {
                int itemNo = detRow.ItemNo;
                string checkDepartmentID = detRow.AcAccountDepartmentID;
                if (!string.IsNullOrWhiteSpace(checkDepartmentID) && DatabaseIsExist_AcAccountDepartmentID(checkDepartmentID) == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = string.Format("Detail's AcAccountDepartmentID not exists. AcAccountDepartmentID ID: {0} ItemNo: {1}", checkDepartmentID, itemNo.ToString());
                        var failure = new ValidationFailure(key, msg, checkDepartmentID)
                        {
                            ErrorCode = "RecordNotExists"
                        };
                        context.AddFailure(failure);
                    });
                }
            }
        }

        // Account No: Item
        private void CheckDetailAccountNoItemIsExist(SupplierPurchaseOrderSimple_GST_SGP_Currency purchaseOrderSimple, ref SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator validator)
        {
            var docDetails = purchaseOrderSimple.DocumentDetails;
            
            var paramAcLocationID = Db.CreateParam("AcLocationID", purchaseOrderSimple.DocumentHeader.AcLocationID, DbType.String);
            string acCompanyID = Db.Scalar<string>("SELECT AcCompanyID FROM AcLocation WHERE AcLocationID = @AcLocationID", paramAcLocationID);
            foreach (var detRow in docDetails)
            {
                int itemNo = detRow.ItemNo;
                string detailAccountNoItem = detRow.AccountNoItem;
                if (!string.IsNullOrWhiteSpace(detailAccountNoItem) && DatabaseIsExist_DetailAccountNoItem(detailAccountNoItem, acCompanyID) == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var key = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var msg = string.Format("Detail's AccountNoItem not exists. AccountNoItem ID: {0} ItemNo: {1}", detailAccountNoItem, itemNo.ToString());
                        var failure = new ValidationFailure(key, msg, detailAccountNoItem)
                        {
                            ErrorCode = "RecordNotExists"
                        };
                        context.AddFailure(failure);
                    });
                }
            }
        }
        
        // database checking
        private object DatabaseIsExist_AcAccountDepartmentID(string departmentID)
        {
            IDbCommand cmdExist = Db.CreateCommand();
            cmdExist.CommandText = "SELECT 1 As Record FROM AcAccountDepartment WHERE AcAccountDepartmentID = @AcAccountDepartmentID";
            cmdExist.CommandType = CommandType.Text;
            var cmdParamsAcAccountDepartmentID = Db.CreateParam("AcAccountDepartmentID", departmentID, Type: typeof(string));
            cmdExist.Parameters.Add(cmdParamsAcAccountDepartmentID);
            return cmdExist.ExecuteScalar();
        }

        private object DatabaseIsExist_DetailAccountNoItem(string AccountNoItem, string AcCompanyID)
        {
            IDbCommand cmdExist = Db.CreateCommand();
            cmdExist.CommandText = "SELECT 1 As Record FROM AcAccountChart WHERE AccountNo = @AccountNo AND AcCompanyID = @AcCompanyID";
            cmdExist.CommandType = CommandType.Text;
            var cmdParamsAcAccountDepartmentID = Db.CreateParam("AccountNo", AccountNoItem, Type: typeof(string));
            var cmdParamsAcCompanyID = Db.CreateParam("AcCompanyID", AcCompanyID, Type: typeof(string));
            cmdExist.Parameters.Add(cmdParamsAcAccountDepartmentID);
            cmdExist.Parameters.Add(cmdParamsAcCompanyID);
            return cmdExist.ExecuteScalar();
        }
#endregion
    }
}
