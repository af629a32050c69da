/*
 * Handles an authenticated stock-availability request and, when the confirm flag is "R", reserves
 * stock by writing an ERP stock issue document plus a mirrored Quavilor copy. Post first runs
 * validateQuavilorRequest and returns any rejection unchanged. It then resolves the single OMS
 * storage location to an ERP location and company, and checks every requested model's balance and
 * stock setup. All item errors are collected and returned together as one rejection. With "R" and
 * no errors, it saves the ERP master and details in one transaction, then a fulfillment record,
 * then the Quavilor copies in a second transaction, and finally posts the document by its reserved
 * number.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceInterface.lib;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack's Authenticate attribute makes the framework refuse unauthenticated callers
    /// before Post runs.
    /// </summary>
    [Authenticate]
    public class QuavilorOMSReqAvaiStockV2Service : Service
    {
        /// <summary>
        /// Post replaces this builder with a fresh one before each Build call on the save paths, so
        /// nothing from an earlier request carries into the response.
        /// </summary>
        private QuavilorOMSReqAvaiStockV2Response_Builder _responseBuilder = new QuavilorOMSReqAvaiStockV2Response_Builder();

        // Rejection code
        private const String REJECT_RESULTCODE = "99";

        /// <summary>
        /// Every rejection path returns result code "99" with a message. The reserve path returns
        /// the reserved document number through SetReserveSuccessCode, and the non-"R" path returns
        /// an empty one.
        /// </summary>
        public object Post(QuavilorOMSReqAvaiStockV2 requestHead)
        {
            // Validation runs the same store, location and document-number lookups that follow, so
            // the Rows[0] and [0] indexing below depends on it having rejected empty results
            // first.
            QuavilorOMSReqAvaiStockV2Response validateResponse = validateQuavilorRequest(requestHead);
            if (validateResponse.available_res.available_res_header.result_code.Equals(REJECT_RESULTCODE))
            {
                return validateResponse;
            }

            // Request Start Here
            var request = requestHead.available_req;

            // The purchase order number is stored later in ExtraRemark1 of both master records.
            String purchaseOrderNo = request.available_req_header.po_no;
            String quavilorConfirm = request.available_req_header.confirm_flag;
            var availableRes = new QuavilorOMSReqAvaiStockV2Response.Available_Res_Items();
            // ServiceStack's ConvertTo copies the request items into response items by matching
            // property names, so the response echoes the requested lines whether the call succeeds
            // or is rejected.
            var resItems = request.available_req_items.available_req_item.ConvertTo<QuavilorOMSReqAvaiStockV2Response.Available_Res_Item[]>();
            availableRes.available_res_item = resItems.ToArray();

            // Validation has already rejected zero or several distinct locations, so this list
            // holds exactly one entry and index 0 is the only location.
            List<String> StorageLocation = GetUniqueStorageLocationFromRequest(request);

            // Get Company ID & Location ID
            DataTable dtStore = FuncLib.OpenSQL("SELECT Top 1 * FROM AcQuavilorOMSStore WHERE IsActive = 'Y'");

            // The store row's user ID is passed to pfGetSystemDocument together with the company.
            String AcUserID = dtStore.Rows[0]["AcUserID"].ToString();
            var param1 = Db.CreateParam("AcQuavilorOMSStoreID", dtStore.Rows[0]["AcQuavilorOMSStoreID"].ToString(), dbType: DbType.String);
            var param2 = Db.CreateParam("OMSLocation", StorageLocation[0].ToString(), dbType: DbType.String);

            // The AcQuavilorOMSLocationAs table maps the pair of store ID and OMS location name to
            // an ERP AcLocationID. This ID scopes every balance lookup below.
            var AcLocationID = Db.Scalar<String>("SELECT AcLocationID FROM AcQuavilorOMSLocationAs WHERE AcQuavilorOMSStoreID = @AcQuavilorOMSStoreID and OMSLocation = @OMSLocation", param1, param2);

            List<AcLocation> _AcLocation = Db.Select<AcLocation>()
                .Where(o => o.AcLocationId == AcLocationID)
                .ToList();

            // The company comes from the ERP location, not from the store row, and it is stamped
            // on every detail line.
            String AcCompanyID = _AcLocation[0].AcCompanyID;

            string DocumentNumber = string.Empty;
            String ReserveDocumentNumber = string.Empty;

            String AcQuavilorOMSV2FulfillmentID = string.Empty;

            // The number increment below joins this RepeatableRead transaction, so it is committed
            // or rolled back together with the ERP master and details.
            IDbTransaction dbTransactionScope = Db.OpenTransaction(IsolationLevel.RepeatableRead);
            DbTransaction dbTransaction = dbTransactionScope.ToDbTransaction();

            // For a reservation, pfGetSystemDocument is called with the 1100 code. Its
            // AcDocumentAsID feeds the increment, and its NextPossibleNumber becomes the primary
            // key of the ERP master and the foreign key on every detail, the fulfillment record
            // and both Quavilor tables.
            if (request.available_req_header.confirm_flag.Equals("R"))
            {
                // Get data from AcDocument
                DataTable dt = FuncLib.OpenSQL(String.Format("Exec pfGetSystemDocument '{0}','{1}','{2}'", 1100, AcCompanyID, AcUserID));

                // Get the Document Number
                DocumentNumber = dt.Rows[0]["AcDocumentAsID"].ToString();

                // Get the NextPossibleNumber
                ReserveDocumentNumber = dt.Rows[0]["NextPossibleNumber"].ToString();

                // This single GUID links the fulfillment record, the Quavilor master and every
                // Quavilor detail row.
                Guid guid = Guid.NewGuid();
                // The GUID is stored as a string because the fulfillment and Quavilor entities key
                // on string IDs.
                AcQuavilorOMSV2FulfillmentID = guid.ToString();

                // Increment the document number
                UpdateAcStockIssueNextDocumentNo(_AcLocation, DocumentNumber, dbTransaction);
            }

            // The ERP detail list and the Quavilor detail list are built in parallel from the same
            // stock row and item counter, so their ItemNo values match line for line.
            List<AcStockIssueD> DetailTable = new List<AcStockIssueD>();

            // This list is saved only in the second transaction, after the ERP document has
            // committed.
            List<AcQuavilorOMSV2_AcStockIssueD> DetailTableV2 = new List<AcQuavilorOMSV2_AcStockIssueD>();

            // These running totals are added up only from lines that pass every check, and they
            // become DocumentTotalCost and DocumentTotalPrice on both masters.
            Decimal TotalCostPrice = 0;
            Decimal TotalItemPrice = 0;

            // Errors accumulate instead of returning at the first one, so a single rejection lists
            // every failing model.
            StringBuilder Error_Message_Str = new StringBuilder();
            // Starts at 1 and increases only when a line is actually built. For example, three
            // valid items get ItemNo 1, 2 and 3.
            int intItemCounter = 1;

            //Looping Request Item Check stock balance
            foreach (var ReqItem in request.available_req_items.available_req_item)
            {
                // Get Stock Balance
                var StockBalance_ =
                    Db.Select<AcStockBalanceLocation>()
                    .Where(o => o.AcStockID == ReqItem.model_code && o.AcLocationID == AcLocationID)
                    .ToList();

                // Exactly one balance row must exist for the model at the resolved location. Zero
                // or several rows each record their own error and skip the remaining checks for
                // that item.
                if (StockBalance_.Count == 0)
                {
                    Error_Message_Str.AppendLine("Model " + ReqItem.model_code + " not found. ");
                    continue;
                }
                else if (StockBalance_.Count > 1)
                {
                    Error_Message_Str.AppendLine("Multiple Stock Found for " + ReqItem.model_code + ". ");
                    continue;
                }

                // Check stock Balance and Request Quantity
                if (Convert.ToDecimal(StockBalance_[0].BalanceQuantity) < Convert.ToDecimal(ReqItem.request_quantity))
                {
                    // Reached only when the balance is strictly below the request. Balance 5 with
                    // request 5 passes, while request 6 lands here.
                    Error_Message_Str.AppendLine("Model " + ReqItem.model_code + "has insufficient Balance. ");
                    continue;
                }

                // Check Stock setup
                DataTable dtStockInfo = FuncLib.OpenSQL(String.Format("Select * from AcStockCompany where AcStockID = '{0}' and AcStockUDGroup2ID = '{1}'", (ReqItem.model_code ?? string.Empty).Replace("'", "''"), dtStore.Rows[0]["AcStockUDGroup2ID"].ToString().Replace("'", "''")));

                // The stock setup lookup just above doubles any single quote in the model code and
                // in the store's AcStockUDGroup2ID, so each value stays inside its quoted literal.
                // The model must exist in AcStockCompany under that group. Its row supplies the
                // cost, price, unit, barcode and descriptions.
                if (dtStockInfo.Rows.Count == 0)
                {
                    Error_Message_Str.AppendLine("Model " + ReqItem.model_code + " Not Found. ");
                    continue;
                }

                // Without "R", items are only checked and nothing is built, so the request acts as
                // an availability check.
                if (quavilorConfirm == "R")
                {
                    decimal requestQuantity = Convert.ToDecimal(ReqItem.request_quantity);
                    DataRow drStockInfo = dtStockInfo.Rows[0];

                    // Both constructors get the same counter, quantity and stock row, so the ERP
                    // and Quavilor lines agree on ItemNo and amounts.
                    AcStockIssueD objAcStockIssueD = Construct_AcStockIssue_DetailInfo(AcCompanyID, ReserveDocumentNumber, DetailTable, intItemCounter, requestQuantity, drStockInfo);

                    AcQuavilorOMSV2_AcStockIssueD objAcQuavilorOMSV2_AcStockIssueD = Construct_AcQuavilorOMSV2_AcStockIssue_DetailInfo(AcCompanyID, ReserveDocumentNumber, DetailTable, intItemCounter, requestQuantity, drStockInfo, AcQuavilorOMSV2FulfillmentID);

                    // The totals take the already multiplied line values. For example, lines of 4
                    // × 2.50 and 2 × 1.25 give a TotalCostPrice of 12.50.
                    TotalCostPrice += objAcStockIssueD.ItemTotalCost;

                    TotalItemPrice += objAcStockIssueD.ItemTotalPrice;

                    // Construct Detail
                    DetailTable.Add(objAcStockIssueD);

                    // Construct Quavilor Detail
                    DetailTableV2.Add(objAcQuavilorOMSV2_AcStockIssueD);

                    intItemCounter++;
                }
            }

            // Any error rejects the whole request, including a reservation, before anything is
            // saved. The message lists one line per failing item.
            if (Error_Message_Str.Length > 0)
            {
                return new QuavilorOMSReqAvaiStockV2Response_Builder()
                    .SetErrorResultCodeMessage(REJECT_RESULTCODE, Error_Message_Str.ToString(), availableRes)
                    .Build();
            }

            // Construct Stock Issue Master
            AcStockIssueM objAcStockIssue_M = new AcStockIssueM();
            AcQuavilorOMSV2_AcStockIssueM objAcQuavilorOMSV2_AcStockIssue_M = new AcQuavilorOMSV2_AcStockIssueM();

            if (quavilorConfirm == "R")
            {
                // The stock issue type comes from the active store row and is shared by both
                // master records.
                String quavilorOMS_acStockIssueTypeID = dtStore.Rows[0]["AcStockIssueTypeID"].ToString();
                string request_message_id = request.common_header.message_id;

                objAcStockIssue_M =
                    Construct_AcStockIssue_MasterRecord(purchaseOrderNo, AcLocationID, ReserveDocumentNumber, TotalCostPrice, TotalItemPrice, quavilorOMS_acStockIssueTypeID, request_message_id);

                try
                {
                    // The references: false argument tells OrmLite to save only this row and not
                    // its referenced children, which is why the details are saved one by one
                    // afterwards.
                    Db.Save(objAcStockIssue_M, references: false);

                    foreach (AcStockIssueD objAcStockIssueD in DetailTable)
                    {
                        Db.Save(objAcStockIssueD, references: false);
                    }

                    // This commit makes the number increment, the master and all details permanent
                    // together.
                    dbTransactionScope.Commit();
                }
                catch (System.Exception dbEex)
                {
                    // A rollback also undoes the document number increment, and the client
                    // receives the reserved number and the database error text.
                    dbTransactionScope.Rollback();
                    String err = String.Format("Document failed to save. Document Number: {0}{1}{1}{2}", objAcStockIssue_M.AcStockIssueMID, Environment.NewLine, dbEex.Message);

                    _responseBuilder = new QuavilorOMSReqAvaiStockV2Response_Builder()
                        .SetErrorResultCodeMessage(REJECT_RESULTCODE, err, availableRes);

                    return _responseBuilder.Build();
                }

                // Construct Quavilor Fulfillment Database Record
                AcQuavilorOMSV2Fulfillment objAcQuavilorOMSV2Fulfillment = new AcQuavilorOMSV2Fulfillment();
                // The fulfillment record starts as "NEW" and is saved with no open transaction,
                // between the two transactions.
                objAcQuavilorOMSV2Fulfillment = Construct_AcQuavilorOMSV2Fulfillment(AcQuavilorOMSV2FulfillmentID, ReserveDocumentNumber);

                Db.Save(objAcQuavilorOMSV2Fulfillment, references: false);

                // The Quavilor master copies the ERP master's values and adds the fulfillment ID
                // that ties it to the detail copies.
                objAcQuavilorOMSV2_AcStockIssue_M =
                    Construct_AcQuavilorOMSV2_AcStockIssue_MasterRecord(purchaseOrderNo, AcLocationID, ReserveDocumentNumber, TotalCostPrice, TotalItemPrice, quavilorOMS_acStockIssueTypeID, request_message_id, AcQuavilorOMSV2FulfillmentID);

                // A second, separate transaction holds the Quavilor copies. Rolling it back does
                // not undo the ERP document or the fulfillment record.
                dbTransactionScope = Db.OpenTransaction();

                try
                {
                    Db.Save(objAcQuavilorOMSV2_AcStockIssue_M, references: false);

                    foreach (AcQuavilorOMSV2_AcStockIssueD objAcQuavilorOMSV2_AcStockIssueD in DetailTableV2)
                    {
                        Db.Save(objAcQuavilorOMSV2_AcStockIssueD, references: false);
                    }

                    dbTransactionScope.Commit();
                }
                catch (System.Exception dbEex2)
                {
                    // By this point the ERP document and the fulfillment record are already
                    // committed, and only the Quavilor copies are discarded.
                    dbTransactionScope.Rollback();
                    // The Quavilor master carries the same document number, so the ERP master's ID
                    // identifies this document too.
                    String err = String.Format("Document failed to save. Document Number: {0}{1}{1}{2}", objAcStockIssue_M.AcStockIssueMID, Environment.NewLine, dbEex2.Message);

                    _responseBuilder = new QuavilorOMSReqAvaiStockV2Response_Builder()
                        .SetErrorResultCodeMessage(REJECT_RESULTCODE, err, availableRes);

                    return _responseBuilder.Build();
                }

                // pfPostStockIssue runs only after both transactions have committed, and it
                // identifies the document by the reserved number alone.
                DoDocumentPosting(ReserveDocumentNumber);

                _responseBuilder = new QuavilorOMSReqAvaiStockV2Response_Builder()
                    .SetReserveSuccessCode(ReserveDocumentNumber, availableRes);

                return _responseBuilder.Build();
            }
            else
            {
                // With no reservation, success carries an empty document number together with the
                // echoed items.
                string accel = string.Empty;

                _responseBuilder = new QuavilorOMSReqAvaiStockV2Response_Builder()
                    .SetReserveSuccessCode(accel, availableRes);

                return _responseBuilder.Build();
            }
        }

        /// <summary>
        /// Builds, but does not save, the ERP master keyed by the reserved number, dated today. It
        /// stores the request's message_id in DocumentRemark and the purchase order number in
        /// ExtraRemark1, and its totals are the sums from Post.
        /// </summary>
        private AcStockIssueM Construct_AcStockIssue_MasterRecord(
            string PurchaseOrderNo, string acLocationID, string ReserveDocumentNumber, decimal TotalCostPrice, decimal TotalItemPrice, string quavilorOMS_acStockIssueTypeID, string request_message_id)
        {
            AcStockIssueM objAcStockIssue_M = new AcStockIssueM()
            {
                AcStockIssueMID = ReserveDocumentNumber,
                AcLocationID = acLocationID,
                DocumentDate = DateTime.Today.Date,
                AcStockIssueTypeID = quavilorOMS_acStockIssueTypeID,
                DocumentTotalCost = TotalCostPrice,
                DocumentTotalPrice = TotalItemPrice,
                RefDocumentNo = "",
                DocumentRemark = request_message_id,
                ExtraRemark1 = PurchaseOrderNo,
                ExtraRemark2 = "",
                ExtraRemark3 = "",
                ExtraRemark4 = "",
                DocumentNote = "",
                IsCancel = "N",
                CreateBy = "OMS API V2",
                CreateDate = DateTime.Now,
                EditBy = "OMS API V2",
                EditDate = DateTime.Now,
                Stamp = 0,
            };

            return objAcStockIssue_M;
        }

        /// <summary>
        /// Builds one ERP detail line under the reserved master, with a new GUID as its own key and
        /// the item counter as both ItemNo and ItemDisplaySeq.
        /// </summary>
        private AcStockIssueD Construct_AcStockIssue_DetailInfo(string acCompanyID, string ReserveDocumentNumber, List<AcStockIssueD> DetailTable, int ItemCounter, decimal requestQuantity, DataRow drStockInfo)
        {
            DataRow stockModelRow = drStockInfo;

            AcStockIssueD objAcStockIssueD = new AcStockIssueD()
            {
                AcStockIssueDID = Guid.NewGuid().ToString(),
                AcStockIssueMID = ReserveDocumentNumber,
                AcStockID = stockModelRow["AcStockID"].ToString(),
                AcStockUOMID = stockModelRow["AcStockUOMID"].ToString(),
                ItemNo = ItemCounter,
                ItemDisplaySeq = ItemCounter,
                AcCompanyID = acCompanyID
            };

            // The stock row values are read as text and converted to decimal. The line total is
            // unit value times quantity, so StockCost 2.50 with quantity 4 gives ItemTotalCost
            // 10.00, and StockPrice1 is used the same way for ItemTotalPrice.
            decimal ItemUnitCost = Convert.ToDecimal(stockModelRow["StockCost"].ToString());
            objAcStockIssueD.ItemUnitCost = ItemUnitCost;
            decimal ItemUnitPrice = Convert.ToDecimal(stockModelRow["StockPrice1"].ToString());
            objAcStockIssueD.ItemUnitPrice = ItemUnitPrice;
            decimal ItemQuantity = Convert.ToDecimal(requestQuantity);
            objAcStockIssueD.ItemQuantity = ItemQuantity;
            objAcStockIssueD.ItemTotalCost = ItemUnitCost * ItemQuantity;
            objAcStockIssueD.ItemTotalPrice = ItemUnitPrice * ItemQuantity;

            // The two stock descriptions are copied into the line remarks so the document keeps
            // them as they were when it was issued.
            objAcStockIssueD.ItemRemark1 = stockModelRow["StockDescription1"].ToString();
            objAcStockIssueD.ItemRemark2 = stockModelRow["StockDescription2"].ToString();
            objAcStockIssueD.CreateBy = "OMS API V2";
            objAcStockIssueD.CreateDate = DateTime.Now;
            objAcStockIssueD.EditBy = "OMS API V2";
            objAcStockIssueD.EditDate = DateTime.Now;
            objAcStockIssueD.Stamp = 0;
            objAcStockIssueD.StockBarcode = stockModelRow["StockBarcode"].ToString();
            objAcStockIssueD.ItemRemark3 = "";

            return objAcStockIssueD;
        }

        /// <summary>
        /// Builds the fulfillment record that links the shared GUID to the reserved document
        /// number, with status "NEW".
        /// </summary>
        private AcQuavilorOMSV2Fulfillment Construct_AcQuavilorOMSV2Fulfillment(string AcQuavilorOMSV2FulfillmentID, string ReserveDocumentNumber)
        {
            AcQuavilorOMSV2Fulfillment objAcQuavilorOMSV2Fulfillment = new AcQuavilorOMSV2Fulfillment()
            {
                AcQuavilorOMSV2FulfillmentID = AcQuavilorOMSV2FulfillmentID,
                AcStockIssueMID = ReserveDocumentNumber,
                FulfillmentStatus = "NEW",
                CreateBy = "OMS API V2",
                CreateDate = DateTime.Now,
                EditBy = "OMS API V2",
                EditDate = DateTime.Now,
                Stamp = 0,
            };

            return objAcQuavilorOMSV2Fulfillment;
        }

        /// <summary>
        /// Holds the same field values as Construct_AcStockIssue_MasterRecord plus the fulfillment
        /// ID, so the Quavilor master can be matched to the ERP master by AcStockIssueMID.
        /// </summary>
        private AcQuavilorOMSV2_AcStockIssueM Construct_AcQuavilorOMSV2_AcStockIssue_MasterRecord(
            string PurchaseOrderNo, string acLocationID, string ReserveDocumentNumber, decimal TotalCostPrice, decimal TotalItemPrice, string quavilorOMS_acStockIssueTypeID, string request_message_id, string AcQuavilorOMSV2FulfillmentID)
        {
            AcQuavilorOMSV2_AcStockIssueM objAcQuavilorOMSV2_AcStockIssue_M = new AcQuavilorOMSV2_AcStockIssueM()
            {
                AcQuavilorOMSV2FulfillmentID = AcQuavilorOMSV2FulfillmentID,
                AcStockIssueMID = ReserveDocumentNumber,
                AcLocationID = acLocationID,
                DocumentDate = DateTime.Today.Date,
                AcStockIssueTypeID = quavilorOMS_acStockIssueTypeID,
                DocumentTotalCost = TotalCostPrice,
                DocumentTotalPrice = TotalItemPrice,
                RefDocumentNo = "",
                DocumentRemark = request_message_id,
                ExtraRemark1 = PurchaseOrderNo,
                ExtraRemark2 = "",
                ExtraRemark3 = "",
                ExtraRemark4 = "",
                DocumentNote = "",
                IsCancel = "N",
                CreateBy = "OMS API V2",
                CreateDate = DateTime.Now,
                EditBy = "OMS API V2",
                EditDate = DateTime.Now,
            };

            return objAcQuavilorOMSV2_AcStockIssue_M;
        }

        /// <summary>
        /// Mirrors Construct_AcStockIssue_DetailInfo and adds the fulfillment ID. It generates its
        /// own GUID, so the two copies of a line share ItemNo and amounts but not AcStockIssueDID.
        /// </summary>
        private AcQuavilorOMSV2_AcStockIssueD Construct_AcQuavilorOMSV2_AcStockIssue_DetailInfo(string acCompanyID, string ReserveDocumentNumber, List<AcStockIssueD> DetailTable, int ItemCounter, decimal requestQuantity, DataRow drStockInfo, string AcQuavilorOMSV2FulfillmentID)
        {
            DataRow stockModelRow = drStockInfo;

            AcQuavilorOMSV2_AcStockIssueD objAcQuavilorOMSV2_AcStockIssueD = new AcQuavilorOMSV2_AcStockIssueD()
            {
                AcStockIssueDID = Guid.NewGuid().ToString(),
                AcQuavilorOMSV2FulfillmentID = AcQuavilorOMSV2FulfillmentID,
                AcStockIssueMID = ReserveDocumentNumber,
                AcStockID = stockModelRow["AcStockID"].ToString(),
                AcStockUOMID = stockModelRow["AcStockUOMID"].ToString(),
                ItemNo = ItemCounter,
                ItemDisplaySeq = ItemCounter,
                AcCompanyID = acCompanyID
            };

            // The cost and price arithmetic is the same as in the ERP detail, so the two copies of
            // a line always carry equal totals.
            decimal ItemUnitCost = Convert.ToDecimal(stockModelRow["StockCost"].ToString());
            objAcQuavilorOMSV2_AcStockIssueD.ItemUnitCost = ItemUnitCost;
            decimal ItemUnitPrice = Convert.ToDecimal(stockModelRow["StockPrice1"].ToString());
            objAcQuavilorOMSV2_AcStockIssueD.ItemUnitPrice = ItemUnitPrice;
            decimal ItemQuantity = Convert.ToDecimal(requestQuantity);
            objAcQuavilorOMSV2_AcStockIssueD.ItemQuantity = ItemQuantity;
            objAcQuavilorOMSV2_AcStockIssueD.ItemTotalCost = ItemUnitCost * ItemQuantity;
            objAcQuavilorOMSV2_AcStockIssueD.ItemTotalPrice = ItemUnitPrice * ItemQuantity;

            objAcQuavilorOMSV2_AcStockIssueD.ItemRemark1 = stockModelRow["StockDescription1"].ToString();
            objAcQuavilorOMSV2_AcStockIssueD.ItemRemark2 = stockModelRow["StockDescription2"].ToString();
            objAcQuavilorOMSV2_AcStockIssueD.CreateBy = "OMS API V2";
            objAcQuavilorOMSV2_AcStockIssueD.CreateDate = DateTime.Now;
            objAcQuavilorOMSV2_AcStockIssueD.EditBy = "OMS API V2";
            objAcQuavilorOMSV2_AcStockIssueD.EditDate = DateTime.Now;
            objAcQuavilorOMSV2_AcStockIssueD.Stamp = 0;
            objAcQuavilorOMSV2_AcStockIssueD.StockBarcode = stockModelRow["StockBarcode"].ToString();
            objAcQuavilorOMSV2_AcStockIssueD.ItemRemark3 = "";

            return objAcQuavilorOMSV2_AcStockIssueD;
        }

        /// <summary>
        /// Returns the distinct storage_location values in first-seen order, so items at "S1",
        /// "S2", "S1" yield ["S1", "S2"].
        /// </summary>
        private static List<string> GetUniqueStorageLocationFromRequest(QuavilorOMSReqAvaiStockV2.Available_Req request)
        {
            List<string> storageLocation = new List<string>();

            foreach (var ReqItem in request.available_req_items.available_req_item)
            {
                if (storageLocation == null)
                {
                    storageLocation.Add(ReqItem.storage_location);
                }
                else if (!storageLocation.Contains(ReqItem.storage_location))
                {
                    storageLocation.Add(ReqItem.storage_location);
                }
            }

            return storageLocation;
        }

        /// <summary>
        /// Returns a "99" rejection at the first failed check. When every check passes, it returns
        /// a new response object that Post compares against the reject code.
        /// </summary>
        public QuavilorOMSReqAvaiStockV2Response validateQuavilorRequest(QuavilorOMSReqAvaiStockV2 request)
        {
            QuavilorOMSReqAvaiStockV2Response_Builder validatorResult = new QuavilorOMSReqAvaiStockV2Response_Builder();

            var resReq = request.available_req;

            String messageID = resReq.common_header.message_id;

            // A message_id is required, since it is later stored as DocumentRemark on both
            // masters.
            if (messageID == null || messageID == string.Empty)
            {
                // Reject Request
                return validatorResult.SetErrorResultCodeMessage(REJECT_RESULTCODE, "Request's message_id not Detected, invalid Request.", null).Build();
            }

            // Get All Store Location
            List<string> StorageLocation = new List<string>();

            // This loop builds the same distinct location list as
            // GetUniqueStorageLocationFromRequest.
            foreach (var ReqItem in resReq.available_req_items.available_req_item)
            {
                if (StorageLocation == null)
                {
                    StorageLocation.Add(ReqItem.storage_location);
                }
                if (StorageLocation != null && !StorageLocation.Contains(ReqItem.storage_location))
                {
                    StorageLocation.Add(ReqItem.storage_location);
                }
            }

            // A count of zero means the request had no items.
            if (StorageLocation.Count == 0)
            {
                // Reject Request
                return validatorResult.SetErrorResultCodeMessage(REJECT_RESULTCODE, "Store Location Not Detected, Request Cancelled.", null).Build();
            }

            // One request may reserve stock from only one location, because Post resolves a single
            // AcLocationID for all items.
            if (StorageLocation.Count > 1)
            {
                // Reject Request
                return validatorResult.SetErrorResultCodeMessage(REJECT_RESULTCODE, "Multi Store Location Detected, Request Cancelled.", null).Build();
            }

            // Get Company ID & Location ID
            DataTable dtStore = FuncLib.OpenSQL("SELECT Top 1 * FROM AcQuavilorOMSStore WHERE IsActive = 'Y'");

            // Post indexes Rows[0] of this same query without checking, so this check is what
            // guards it.
            if (dtStore.Rows.Count == 0)
            {
                return validatorResult.SetErrorResultCodeMessage(REJECT_RESULTCODE, "Store Not setup in Galsaro.", null).Build();
            }

            var param1 = Db.CreateParam("AcQuavilorOMSStoreID", dtStore.Rows[0]["AcQuavilorOMSStoreID"].ToString(), dbType: DbType.String);
            var param2 = Db.CreateParam("OMSLocation", StorageLocation[0].ToString(), dbType: DbType.String);

            // This is the same store and OMS-location mapping lookup that Post repeats.
            var strAcLocationID = Db.Scalar<String>("SELECT AcLocationID FROM AcQuavilorOMSLocationAs WHERE AcQuavilorOMSStoreID = @AcQuavilorOMSStoreID and OMSLocation = @OMSLocation", param1, param2);

            var acLocation =
                Db.Select<AcLocation>()
                .Where(o => o.AcLocationId == strAcLocationID)
                .ToList();

            // No matching ERP location means there is no company to issue under, so the request is
            // rejected.
            if (acLocation.Count == 0)
            {
                return validatorResult.SetErrorResultCodeMessage(REJECT_RESULTCODE, "Stock Location Not Found.", null).Build();
            }

            // For a reservation, this checks that pfGetSystemDocument returns a row for this
            // company and user. Post calls the procedure again and reads that row's number.
            if (resReq.available_req_header.confirm_flag.Equals("R"))
            {
                // Get data from AcDocument
                DataTable dt = FuncLib.OpenSQL(String.Format("Exec pfGetSystemDocument '{0}','{1}','{2}'", 1100, acLocation[0].AcCompanyID, dtStore.Rows[0]["AcUserID"].ToString()));

                // Get the Document Number
                if (dt.Rows.Count == 0)
                {
                    return validatorResult.SetErrorResultCodeMessage(REJECT_RESULTCODE, "Fail to Get Reservation Number.", null).Build();
                }
            }

            // Success returns a plain response, and Post moves past its reject check when the
            // result code differs from "99".
            return new QuavilorOMSReqAvaiStockV2Response();
        }

        // Posting Document
        private void DoDocumentPosting(String ReserveDocumentNumber)
        {
            // No transaction is attached to this command, so the posting procedure runs on its own
            // after both saves.
            IDbCommand dbCmd = Db.CreateCommand();
            dbCmd.CommandText = "EXEC dbo.pfPostStockIssue @DocumentNumber";
            dbCmd.CommandType = System.Data.CommandType.Text;

            dbCmd.Parameters.Add(Db.CreateParam("DocumentNumber", ReserveDocumentNumber));

            dbCmd.ExecNonQuery();
        }

        // Update AcStockIssue Next Document No
        private void UpdateAcStockIssueNextDocumentNo(List<AcLocation> dtLocation, String ReserveDocumentNumberDID, IDbTransaction dbTransaction)
        {
            // The command is attached to Post's first transaction, so the increment is committed
            // or rolled back together with the ERP document. It is sent the same 1100 code, the
            // AcDocumentAsID from pfGetSystemDocument and the company of the first location.
            IDbCommand dbCmd = Db.CreateCommand();
            dbCmd.Transaction = dbTransaction;
            dbCmd.CommandText = "EXEC dbo.pfSetSystemDocumentNextNumber @AcDocumentDID,@AcDocumentAsID,  @AcCompanyID,@DocumentDate ";
            dbCmd.CommandType = System.Data.CommandType.Text;

            dbCmd.Parameters.Add(Db.CreateParam("AcDocumentDID", "1100"));
            dbCmd.Parameters.Add(Db.CreateParam("AcDocumentAsID", ReserveDocumentNumberDID));
            dbCmd.Parameters.Add(Db.CreateParam("AcCompanyID", dtLocation[0].AcCompanyID));
            dbCmd.Parameters.Add(Db.CreateParam("DocumentDate", "1900-01-01"));

            dbCmd.ExecNonQuery();
        }
    }
}
