/*
 * Handles an authenticated stock availability request from the OMS. It validates the request, maps
 * its single storage location to a stock location and company, and checks each requested model's
 * balance and company stock entry. When confirm_flag is "R", it takes the next document number
 * under a shared lock. Inside one repeatable-read transaction it then writes a stock issue master
 * and details, a fulfillment record and a parallel V2 master/detail set, commits, and posts the
 * issue by its number. Any failing item rejects the whole request with REJECT_RESULTCODE.
 * Otherwise the request items are echoed back with the reserved number, which is empty when the
 * request is only a check.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using ServiceStack;
using ServiceStack.Text;
using ServiceStack.OrmLite;
using ServiceStack.Configuration;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceInterface.lib;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack rejects the call before Post runs unless the caller has an authenticated
    /// session.
    /// </summary>
    [Authenticate]
    public class QuavilorOMSReqAvaiStockV2Service : Service
    {
        /// <summary>
        /// Every rejection carries this result code, and Post compares the validation result's
        /// header code against it to decide whether to stop early.
        /// </summary>
        private const string REJECT_RESULTCODE = ("99");

        /// <summary>
        /// Order matters here: validation first, then the location and company lookup, then the
        /// per-item checks, and only then saving and posting on the reserve path.
        /// </summary>
        public object Post(QuavilorOMSReqAvaiStockV2 requestHead)
        {
            // Validation runs the same store, location and reservation-number lookups that Post
            // repeats below, and confirms those rows exist at that moment. The Rows[0] and [0]
            // indexing further down relies on that.
            var validationResult = validateQuavilorRequest(requestHead);
            if (validationResult.available_res.available_res_header.result_code.Equals(REJECT_RESULTCODE))
            {
                return validationResult;
            }

            //变数声明
            var request = requestHead.available_req;

            // po_no ends up in ExtraRemark1 of both masters. confirm_flag "R" selects the reserve
            // path, and any other value only checks availability.
            var PurchaseOrderNo = request.available_req_header.po_no;
            var ConfirmFlag = request.available_req_header.confirm_flag;

            // ConvertTo copies the request items into response items by matching property names.
            // This list is returned in both the success and the error responses.
            var response = new QuavilorOMSReqAvaiStockV2Response.Available_Res_Items();
            response.available_res_item = request.available_req_items.available_req_item.ConvertTo<QuavilorOMSReqAvaiStockV2Response.Available_Res_Item[]>();

            // Validation rejects anything but exactly one distinct storage location, so index 0 is
            // the only entry.
            var UniqueStorageLocation = GetUniqueStorageLocationFromRequest(request);
            // The active store row supplies the user ID, the store ID for the location mapping,
            // the UD group 2 filter and the stock issue type used below.
            var dtQuavilorStore = FuncLib.OpenSQL("SELECT Top 1 * FROM AcQuavilorOMSStore WHERE IsActive = 'Y'");
            var UserCode = dtQuavilorStore.Rows[0]["AcUserID"].ToString();

            string acLocationID;
            var param1 = Db.CreateParam("AcQuavilorOMSStoreID", dtQuavilorStore.Rows[0]["AcQuavilorOMSStoreID"].ToString(), dbType: DbType.String);
            var param2 = Db.CreateParam("OMSLocation", UniqueStorageLocation[0].ToString(), dbType: DbType.String);
            // Maps the OMS storage location to an internal AcLocationID through the store's
            // mapping table, using bound parameters rather than string formatting.
            acLocationID = Db.Scalar<string>("SELECT AcLocationID FROM AcQuavilorOMSLocationAs WHERE AcQuavilorOMSStoreID = @AcQuavilorOMSStoreID and OMSLocation = @OMSLocation", new IDbDataParameter[] { param1, param2 });

            // Db.Select<AcLocation>() with no filter loads every location row, and the LINQ where
            // then picks the matching ID in memory.
            List<AcLocation> LocationInfo = (from o in Db.Select<AcLocation>()
                                             where o.AcLocationId == acLocationID
                                             select o).ToList<AcLocation>();
            var acCompanyID = LocationInfo[0].AcCompanyID;//use this to create the stock transfer out

            // These three stay empty on the check path and are filled only when reserving.
            var ReserveDocumentAsID = string.Empty;
            var ReserveDocumentNumber = string.Empty;
            var AcQuavilorOMSV2FulfillmentID = string.Empty;

            // The transaction is opened, and the number read, saved and advanced, under the lock
            // V1 holds for series 1100.
            lock (QuavilorOMSReqAvaiStockService.oDocumentNumberLock)
            {
            // The transaction is opened inside the lock, so the number read and its advance cannot
            // interleave with another request holding the same lock. ToDbTransaction yields the
            // IDbTransaction that the next-number command is bound to.
            var dbTransaction = Db.OpenTransaction(IsolationLevel.RepeatableRead);
            var dbtransaction = dbTransaction.ToDbTransaction();

            if (request.available_req_header.confirm_flag.Equals("R"))
            {
                // pfGetSystemDocument returns the document as-ID and NextPossibleNumber for this
                // company and user. The number becomes the AcStockIssueMID of every row written
                // below, and each value is quote-escaped before being embedded.
                DataTable dtSystemDocument = FuncLib.OpenSQL(string.Format("Exec pfGetSystemDocument '{0}','{1}','{2}'", "1100", EscapeSqlLiteral(acCompanyID), EscapeSqlLiteral(UserCode)));
                ReserveDocumentAsID = dtSystemDocument.Rows[0]["AcDocumentAsID"].ToString();
                ReserveDocumentNumber = dtSystemDocument.Rows[0]["NextPossibleNumber"].ToString();
                // One GUID links the fulfillment row, the V2 master and every V2 detail.
                AcQuavilorOMSV2FulfillmentID = Guid.NewGuid().ToString();

                // The stored next number is advanced inside the open transaction, so a rollback
                // also undoes the advance.
                UpdateAcStockIssueNextDocumentNo(LocationInfo, ReserveDocumentAsID, dbtransaction);
            }
            
            // The detail lists and totals accumulate only on the reserve path; on the check path
            // they stay empty and zero.
            var DetailTable = new List<AcStockIssueD>();
            var DetailTable2 = new List<AcQuavilorOMSV2_AcStockIssueD>();
            decimal TotalCostPrice = 0;
            decimal TotalItemPrice = 0;

            // Collects one line per failing item. Checking continues over all items so that every
            // problem is reported together.
            StringBuilder ResponseBuilder = new StringBuilder();
            // Starts at 1 and rises only for accepted items on the reserve path, so ItemNo runs 1,
            // 2, 3 over the saved details.
            var ItemCounter = 1;//keep track the no of item
            foreach (QuavilorOMSReqAvaiStockV2.Available_Req_Item ReqItem in request.available_req_items.available_req_item)
            {
                #region Check if StockExist
                // All balance rows are loaded and filtered in memory to this model at the mapped
                // location.
                List<AcStockBalanceLocation> StockBalance = (from o in Db.Select<AcStockBalanceLocation>()
                                                             where o.AcStockID == ReqItem.model_code &&
                                                             o.AcLocationID == acLocationID
                                                             select o).ToList<AcStockBalanceLocation>();
                // Zero matching rows means the model is unknown at this location, and more than
                // one is ambiguous. Either way the remaining checks for this item are skipped.
                if (StockBalance.Count == 0)
                {
                    ResponseBuilder.AppendLine("Model " + ReqItem.model_code + " not found. ");
                    continue;
                }
                else if (StockBalance.Count > 1)//Duplicate Stock is not Allowed.
                {
                    ResponseBuilder.AppendLine("Multiple Stock Found for " + ReqItem.model_code + ". ");
                    continue;
                }

                // The test is strictly less-than: with a balance of 5, a request of 5 passes and a
                // request of 7 is rejected.
                if (Convert.ToDecimal(StockBalance[0].BalanceQuantity) < Convert.ToDecimal(ReqItem.request_quantity))
                {
                    ResponseBuilder.AppendLine("Model " + ReqItem.model_code + "has insufficient Balance. ");
                    continue;
                }
                #endregion

                #region Check Stock via AcStockCompany
                // The company stock row must also belong to the store's UD group 2. Quotes are
                // doubled before embedding, so a model code a'b is sent as a''b.
                var dtStock = FuncLib.OpenSQL(string.Format("Select * from AcStockCompany where AcStockID = '{0}' and AcStockUDGroup2ID = '{1}'",
                                                            EscapeSqlLiteral(ReqItem.model_code),
                                                            EscapeSqlLiteral(dtQuavilorStore.Rows[0]["AcStockUDGroup2ID"].ToString())));
                if (dtStock.Rows.Count == 0)
                {
                    ResponseBuilder.AppendLine("Model " + ReqItem.model_code + " Not Found. ");
                    continue;
                }
                #endregion

                // On the check path an item that passes all checks produces no records.
                if (ConfirmFlag == "R")
                {
                    var requestQuantity = Convert.ToDecimal(ReqItem.request_quantity);
                    var drStock = dtStock.Rows[0];
                    // Both detail records are built from the same AcStockCompany row and quantity,
                    // so their cost and price figures match. The totals are taken from the first
                    // record.
                    var Detail = Construct_AcStockIssue_DetailInfo(acCompanyID,
                                                                   ReserveDocumentNumber,
                                                                   DetailTable,
                                                                   ItemCounter,
                                                                   requestQuantity,
                                                                   drStock);
                    var Detail2 = Construct_AcQuavilorOMSV2_AcStockIssue_DetailInfo(acCompanyID,
                                                                   ReserveDocumentNumber,
                                                                   DetailTable,
                                                                   ItemCounter,
                                                                   requestQuantity,
                                                                   drStock,
                                                                   AcQuavilorOMSV2FulfillmentID);

                    // For example, a StockCost of 2.50 with a quantity of 4 adds 10.00 to
                    // TotalCostPrice.
                    TotalCostPrice += Detail.ItemTotalCost;
                    TotalItemPrice += Detail.ItemTotalPrice;
                    DetailTable.Add(Detail);
                    DetailTable2.Add(Detail2);
                    ItemCounter += 1;
                }
            }

            // One failing item rejects the whole request with all collected lines, before any
            // master, detail or fulfillment row is saved, so there is never a partial reservation.
            if (ResponseBuilder.Length > 0) //有问题就 return
            {
                return new QuavilorOMSReqAvaiStockV2Response_Builder().SetErrorResultCodeMessage(REJECT_RESULTCODE, ResponseBuilder.ToString(), response).Build();
            }

            // create master record
            var MasterRecord = new AcStockIssueM();
            var MasterRecord2 = new AcQuavilorOMSV2_AcStockIssueM();
            if (ConfirmFlag == "R")
            {
                // The issue type comes from the active store row. The message_id, which validation
                // has already required to be non-empty, is stored as DocumentRemark.
                var stockIssueTypeID = dtQuavilorStore.Rows[0]["AcStockIssueTypeID"].ToString();
                var msgid = request.common_header.message_id;

                // The master's ID is the reserved number, matching the AcStockIssueMID already set
                // on each detail.
                MasterRecord = Construct_AcStockIssue_MasterRecord(PurchaseOrderNo, acLocationID, ReserveDocumentNumber, TotalCostPrice, TotalItemPrice, stockIssueTypeID, msgid);

                #region Insert AcStockIssue
                // The next number update, the master and details commit together with the V2 rows below.
                try
                {
                    // Master is saved before its details, all under the transaction opened above.
                    Db.Save(MasterRecord);
                    foreach (AcStockIssueD obj in DetailTable)
                        Db.Save(obj);
                }
                catch (Exception ex)
                {
                    // Rollback discards the number advance and any rows saved so far. The message
                    // reads: document number, two line breaks, then the exception text.
                    dbTransaction.Rollback();
                    string returnValue = String.Format("Document failed to save. Document Number: {0}{1}{1}{2}", MasterRecord.AcStockIssueMID, Environment.NewLine, ex.Message);
                    _responseBuilder = new QuavilorOMSReqAvaiStockV2Response_Builder().SetErrorResultCodeMessage(REJECT_RESULTCODE, returnValue, response);
                    return _responseBuilder.Build();
                }
                #endregion

                #region Insert AcQuavilorOMSV2_AcStockIssue
                // Saved before the V2 master and details, which carry its ID, in the same transaction.
                var AcQuavilorOMSV2Fulfillment = new AcQuavilorOMSV2Fulfillment();
                // The fulfillment row starts in status "NEW" and points at the reserved document
                // number.
                AcQuavilorOMSV2Fulfillment = Construct_AcQuavilorOMSV2Fulfillment(AcQuavilorOMSV2FulfillmentID, ReserveDocumentNumber);
                Db.Save(AcQuavilorOMSV2Fulfillment);

                MasterRecord2 = Construct_AcQuavilorOMSV2_AcStockIssue_MasterRecord(PurchaseOrderNo, acLocationID, ReserveDocumentNumber, TotalCostPrice, TotalItemPrice, stockIssueTypeID, msgid, AcQuavilorOMSV2FulfillmentID);
                try
                {
                    // The V2 rows repeat the stock issue data under the fulfillment ID and become
                    // durable only with the single Commit below.
                    Db.Save(MasterRecord2);
                    foreach (AcQuavilorOMSV2_AcStockIssueD obj in DetailTable2)
                        Db.Save(obj);
                    // This one commit makes the number advance, both masters, both detail sets and
                    // the fulfillment row durable together.
                    dbTransaction.Commit();
                }
                catch (Exception ex)
                {
                    dbTransaction.Rollback();
                    // This message quotes the first master's number, which is the same reserved
                    // number the V2 master carries.
                    string returnValue = String.Format("Document failed to save. Document Number: {0}{1}{1}{2}", MasterRecord.AcStockIssueMID, Environment.NewLine, ex.Message);
                    _responseBuilder = new QuavilorOMSReqAvaiStockV2Response_Builder().SetErrorResultCodeMessage(REJECT_RESULTCODE, returnValue, response);
                    return _responseBuilder.Build();
                }
                #endregion

                // Posting runs only after the transaction has committed, outside any transaction, and
                // finds the document by its number.
                DoDocumentPosting(ReserveDocumentNumber);

                // The success response carries the reserved number and the echoed items.
                _responseBuilder = new QuavilorOMSReqAvaiStockV2Response_Builder().SetReserveSuccessCode(ReserveDocumentNumber, response);
            }
            else
            {
                //This is checking | Do not Reserve
                var UniqueDocNo = string.Empty;
                // The check-only path writes no rows and reports success with an empty document
                // number.
                _responseBuilder = new QuavilorOMSReqAvaiStockV2Response_Builder().SetReserveSuccessCode(UniqueDocNo, response);
            }
            // Reached only after one of the two assignments above, so _responseBuilder always
            // holds this request's builder here.
            return _responseBuilder.Build();
            }
        }

        /// <summary>
        /// Each path that returns through this field assigns a fresh builder first, so its initial
        /// value is always replaced before Build.
        /// </summary>
        QuavilorOMSReqAvaiStockV2Response_Builder _responseBuilder = new QuavilorOMSReqAvaiStockV2Response_Builder();

        /// <summary>
        /// Builds the stock issue header. DocumentDate is today at midnight, while the create and
        /// edit stamps carry the current time. IsCancel is "N", Stamp starts at 0, and both creator
        /// fields are the fixed "OMS API V2".
        /// </summary>
        private AcStockIssueM Construct_AcStockIssue_MasterRecord(string PurchaseOrderNo,
                                                          string acLocationID,
                                                          string ReserveDocumentNumber,
                                                          decimal TotalCostPrice,
                                                          decimal TotalItemPrice,
                                                          string quavilorOMS_acStockIssueTypeID,
                                                          string request_message_id)
        {
            AcStockIssueM MasterRecord = new AcStockIssueM();
            MasterRecord.AcStockIssueMID = ReserveDocumentNumber;
            MasterRecord.AcLocationID = acLocationID;
            MasterRecord.DocumentDate = DateTime.Today.Date;
            MasterRecord.AcStockIssueTypeID = quavilorOMS_acStockIssueTypeID;
            MasterRecord.DocumentTotalCost = TotalCostPrice;
            MasterRecord.DocumentTotalPrice = TotalItemPrice;
            MasterRecord.RefDocumentNo = "";
            MasterRecord.DocumentRemark = request_message_id;
            MasterRecord.ExtraRemark1 = PurchaseOrderNo;
            MasterRecord.ExtraRemark2 = "";
            MasterRecord.ExtraRemark3 = "";
            MasterRecord.ExtraRemark4 = "";
            MasterRecord.DocumentNote = "";
            MasterRecord.IsCancel = "N";
            MasterRecord.CreateBy = "OMS API V2";
            MasterRecord.CreateDate = DateTime.Now;
            MasterRecord.EditBy = "OMS API V2";
            MasterRecord.EditDate = DateTime.Now;
            MasterRecord.Stamp = 0;
            return MasterRecord;
        }

        /// <summary>
        /// Builds one stock issue line from an AcStockCompany row. Unit cost comes from StockCost
        /// and unit price from StockPrice1, both parsed from their string form. Totals are unit
        /// value times quantity, so StockPrice1 12.00 with a quantity of 3 gives ItemTotalPrice
        /// 36.00. A null cost or price column becomes an empty string, which Convert.ToDecimal
        /// rejects with a FormatException.
        /// </summary>
        private AcStockIssueD Construct_AcStockIssue_DetailInfo(string acCompanyID,
                                                                string ReserveDocumentNumber,
                                                                List<AcStockIssueD> DetailTable,
                                                                int ItemCounter,
                                                                decimal requestQuantity,
                                                                System.Data.DataRow drStockInfo)
        {
            DataRow dr = drStockInfo;
            var objDetail = new AcStockIssueD();
            // Each line gets its own new GUID, so the two detail records built for one item have
            // different IDs.
            objDetail.AcStockIssueDID = Guid.NewGuid().ToString();
            objDetail.AcStockIssueMID = ReserveDocumentNumber;
            objDetail.AcStockID = dr["AcStockID"].ToString();
            objDetail.AcStockUOMID = dr["AcStockUOMID"].ToString();
            // ItemNo and ItemDisplaySeq share the counter, so display order equals the order in
            // which items were accepted.
            objDetail.ItemNo = ItemCounter;
            objDetail.ItemDisplaySeq = ItemCounter;
            objDetail.AcCompanyID = acCompanyID;

            var StockCost = Convert.ToDecimal(dr["StockCost"].ToString());
            objDetail.ItemUnitCost = StockCost;
            var StockPrice = Convert.ToDecimal(dr["StockPrice1"].ToString());
            objDetail.ItemUnitPrice = StockPrice;
            var itemQuantity = Convert.ToDecimal(requestQuantity);
            objDetail.ItemQuantity = itemQuantity;
            objDetail.ItemTotalCost = StockCost * itemQuantity;
            objDetail.ItemTotalPrice = StockPrice * itemQuantity;

            objDetail.ItemRemark1 = dr["StockDescription1"].ToString();
            objDetail.ItemRemark2 = dr["StockDescription2"].ToString();
            objDetail.CreateBy = "OMS API V2";
            objDetail.CreateDate = DateTime.Now;
            objDetail.EditBy = "OMS API V2";
            objDetail.EditDate = DateTime.Now;
            objDetail.Stamp = 0;
            objDetail.StockBarcode = dr["StockBarcode"].ToString();
            objDetail.ItemRemark3 = "";
            return objDetail;
        }

        /// <summary>
        /// Creates the fulfillment header that ties the V2 rows to the reserved document, starting
        /// in status "NEW".
        /// </summary>
        private AcQuavilorOMSV2Fulfillment Construct_AcQuavilorOMSV2Fulfillment(string AcQuavilorOMSV2FulfillmentID, string ReserveDocumentNumber)
        {
            var objMaster = new AcQuavilorOMSV2Fulfillment();
            objMaster.AcQuavilorOMSV2FulfillmentID = AcQuavilorOMSV2FulfillmentID;
            objMaster.AcStockIssueMID = ReserveDocumentNumber;
            objMaster.FulfillmentStatus = "NEW";
            objMaster.CreateBy = "OMS API V2";
            objMaster.CreateDate = DateTime.Now;
            objMaster.EditBy = "OMS API V2";
            objMaster.EditDate = DateTime.Now;
            objMaster.Stamp = 0;
            return objMaster;
        }

        /// <summary>
        /// Mirrors the stock issue header, adding the fulfillment ID, and is filled from the same
        /// totals, number, issue type and message ID.
        /// </summary>
        private AcQuavilorOMSV2_AcStockIssueM Construct_AcQuavilorOMSV2_AcStockIssue_MasterRecord(
                                                          string PurchaseOrderNo,
                                                          string acLocationID,
                                                          string ReserveDocumentNumber,
                                                          decimal TotalCostPrice,
                                                          decimal TotalItemPrice,
                                                          string quavilorOMS_acStockIssueTypeID,
                                                          string request_message_id,
                                                          string AcQuavilorOMSV2FulfillmentID
                                                          )
        {
            AcQuavilorOMSV2_AcStockIssueM MasterRecord = new AcQuavilorOMSV2_AcStockIssueM();
            MasterRecord.AcQuavilorOMSV2FulfillmentID = AcQuavilorOMSV2FulfillmentID;
            MasterRecord.AcStockIssueMID = ReserveDocumentNumber;
            MasterRecord.AcLocationID = acLocationID;
            MasterRecord.DocumentDate = DateTime.Today.Date;
            MasterRecord.AcStockIssueTypeID = quavilorOMS_acStockIssueTypeID;
            MasterRecord.DocumentTotalCost = TotalCostPrice;
            MasterRecord.DocumentTotalPrice = TotalItemPrice;
            MasterRecord.RefDocumentNo = "";
            MasterRecord.DocumentRemark = request_message_id;
            MasterRecord.ExtraRemark1 = PurchaseOrderNo;
            MasterRecord.ExtraRemark2 = "";
            MasterRecord.ExtraRemark3 = "";
            MasterRecord.ExtraRemark4 = "";
            MasterRecord.DocumentNote = "";
            MasterRecord.IsCancel = "N";
            MasterRecord.CreateBy = "OMS API V2";
            MasterRecord.CreateDate = DateTime.Now;
            MasterRecord.EditBy = "OMS API V2";
            MasterRecord.EditDate = DateTime.Now;
            return MasterRecord;
        }

        /// <summary>
        /// Mirrors the stock issue line, adding the fulfillment ID. It repeats the same cost and
        /// price arithmetic, so its totals equal the first record's.
        /// </summary>
        private AcQuavilorOMSV2_AcStockIssueD Construct_AcQuavilorOMSV2_AcStockIssue_DetailInfo(string acCompanyID,
                                                                string ReserveDocumentNumber,
                                                                List<AcStockIssueD> DetailTable,
                                                                int ItemCounter,
                                                                decimal requestQuantity,
                                                                System.Data.DataRow drStockInfo,
                                                                string AcQuavilorOMSV2FulfillmentID)
        {
            DataRow dr = drStockInfo;
            var objDetail = new AcQuavilorOMSV2_AcStockIssueD();
            objDetail.AcStockIssueDID = Guid.NewGuid().ToString();
            objDetail.AcQuavilorOMSV2FulfillmentID = AcQuavilorOMSV2FulfillmentID;
            objDetail.AcStockIssueMID = ReserveDocumentNumber;
            objDetail.AcStockID = dr["AcStockID"].ToString();
            objDetail.AcStockUOMID = dr["AcStockUOMID"].ToString();
            objDetail.ItemNo = ItemCounter;
            objDetail.ItemDisplaySeq = ItemCounter;
            objDetail.AcCompanyID = acCompanyID;

            var StockCost = Convert.ToDecimal(dr["StockCost"].ToString());
            objDetail.ItemUnitCost = StockCost;
            var StockPrice = Convert.ToDecimal(dr["StockPrice1"].ToString());
            objDetail.ItemUnitPrice = StockPrice;
            var itemQuantity = Convert.ToDecimal(requestQuantity);
            objDetail.ItemQuantity = itemQuantity;
            objDetail.ItemTotalCost = StockCost * itemQuantity;
            objDetail.ItemTotalPrice = StockPrice * itemQuantity;

            objDetail.ItemRemark1 = dr["StockDescription1"].ToString();
            objDetail.ItemRemark2 = dr["StockDescription2"].ToString();
            objDetail.CreateBy = "OMS API V2";
            objDetail.CreateDate = DateTime.Now;
            objDetail.EditBy = "OMS API V2";
            objDetail.EditDate = DateTime.Now;
            objDetail.Stamp = 0;
            objDetail.StockBarcode = dr["StockBarcode"].ToString();
            objDetail.ItemRemark3 = "";
            return objDetail;
        }

        /// <summary>
        /// Returns the distinct storage_location values in first-seen order; for example, A, B, A
        /// gives [A, B]. An empty item list yields an empty list.
        /// </summary>
        private static List<String> GetUniqueStorageLocationFromRequest(QuavilorOMSReqAvaiStockV2.Available_Req request)
        {
            List<String> UniqueStoreLocation = new List<String>();
            foreach (QuavilorOMSReqAvaiStockV2.Available_Req_Item item in request.available_req_items.available_req_item)
            {
                if (UniqueStoreLocation == null)
                {
                    UniqueStoreLocation.Add(item.storage_location);
                }
                if (UniqueStoreLocation != null)
                {
                    if (!UniqueStoreLocation.Contains(item.storage_location))
                    {
                        UniqueStoreLocation.Add(item.storage_location);
                    }
                }
            }
            return UniqueStoreLocation;
        }

        /// <summary>
        /// Validate the Request originated from Quavilor OMS V2
        /// </summary>
        /// <param name="request">Incoming Request</param>
        /// <returns>Valid / Cancel with Response </returns>
        public QuavilorOMSReqAvaiStockV2Response validateQuavilorRequest(QuavilorOMSReqAvaiStockV2 request)
        {
            // Checks run in a fixed order, and the first failure returns a rejection with no
            // items. Passing every check returns a new, otherwise empty response.
            var responseBuilder = new QuavilorOMSReqAvaiStockV2Response_Builder();
            var req = request.available_req;

            //message_id Checking
            var message_id = req.common_header.message_id;
            // Only null or empty is rejected, so a message_id of spaces passes.
            if (message_id == null || message_id == string.Empty)
            {
                var errorResponse =
                    responseBuilder.SetErrorResultCodeMessage(REJECT_RESULTCODE, "Request's message_id not Detected, invalid Request.", null).Build();
                return errorResponse;
            }

            //StoreLocation Availability
            List<String> UniqueStoreLocation = new List<String>();
            // Same distinct-location collection as GetUniqueStorageLocationFromRequest, so Post
            // sees the same single location that passes here.
            foreach (QuavilorOMSReqAvaiStockV2.Available_Req_Item item in req.available_req_items.available_req_item)
            {
                if (UniqueStoreLocation == null)
                {
                    UniqueStoreLocation.Add(item.storage_location);
                }
                if (UniqueStoreLocation != null)
                {
                    if (!UniqueStoreLocation.Contains(item.storage_location))
                        UniqueStoreLocation.Add(item.storage_location);
                }
            }

            // Exactly one distinct location is required: items at A and A pass, while A and B are
            // rejected here.
            if (UniqueStoreLocation.Count == 0)
            {
                var errorResponse =
                    responseBuilder.SetErrorResultCodeMessage(REJECT_RESULTCODE, "Store Location Not Detected, Request Cancelled.", null).Build();
                return errorResponse;
            }

            if (UniqueStoreLocation.Count > 1)
            {
                var errorResponse =
                    responseBuilder.SetErrorResultCodeMessage(REJECT_RESULTCODE, "Multi Store Location Detected, Request Cancelled.", null).Build();
                return errorResponse;
            }

            //getting our setup
            var dtQuavilorStore = FuncLib.OpenSQL("SELECT Top 1 * FROM AcQuavilorOMSStore WHERE IsActive = 'Y'");
            // Without an active store row there is no user, store ID or UD group to work with, so
            // the request is rejected.
            if (dtQuavilorStore.Rows.Count == 0)
            {
                var errorResponse =
                    responseBuilder.SetErrorResultCodeMessage(REJECT_RESULTCODE, "Store Not setup in Galsaro.", null).Build();
                return errorResponse;
            }

            //Select consigment location based on the quavilor's location 
            string strAcLocationID;
            var param1 = Db.CreateParam("AcQuavilorOMSStoreID", dtQuavilorStore.Rows[0]["AcQuavilorOMSStoreID"].ToString(), dbType: DbType.String);
            var param2 = Db.CreateParam("OMSLocation", UniqueStoreLocation[0].ToString(), dbType: DbType.String);
            // With no mapping row the result is null, which matches no location with a non-null
            // ID, so it ends in the not-found rejection below.
            strAcLocationID = Db.Scalar<string>("SELECT AcLocationID FROM AcQuavilorOMSLocationAs WHERE AcQuavilorOMSStoreID = @AcQuavilorOMSStoreID and OMSLocation = @OMSLocation", new IDbDataParameter[] { param1, param2 });

            List<AcLocation> LocationInfo = (from o in Db.Select<AcLocation>()
                                             where o.AcLocationId == strAcLocationID
                                             select o).ToList<AcLocation>();
            if (LocationInfo.Count == 0)
            {
                var errorResponse =
                    responseBuilder.SetErrorResultCodeMessage(REJECT_RESULTCODE, "Stock Location Not Found.", null).Build();
                return errorResponse;
            }

            //Able to Reserve?
            var ConfirmFlag = req.available_req_header.confirm_flag;
            // Only a reserve request probes for a document number. This call reads the number
            // without advancing it, and Post fetches it again under the lock before using it.
            if (ConfirmFlag.Equals("R"))
            {
                DataTable dtSystemDocument = FuncLib.OpenSQL(string.Format("Exec pfGetSystemDocument '{0}','{1}','{2}'", "1100", EscapeSqlLiteral(LocationInfo[0].AcCompanyID), EscapeSqlLiteral(dtQuavilorStore.Rows[0]["AcUserID"].ToString())));
                if (dtSystemDocument.Rows.Count == 0)
                {
                    var errorResponse =
                        responseBuilder.SetErrorResultCodeMessage(REJECT_RESULTCODE, "Fail to Get Reservation Number.", null).Build();
                    return errorResponse;
                }       
            }
            // Post treats any result code other than REJECT_RESULTCODE as a pass.
            return new QuavilorOMSReqAvaiStockV2Response();
        }

        /// <summary>
        /// Runs pfPostStockIssue for the given document number as a bound parameter. The command is
        /// not tied to any transaction, so it sees only rows already committed.
        /// </summary>
        private void DoDocumentPosting(string ReserveDocumentNumber)
        {
            //Do Posting
            var dbCommand = Db.CreateCommand();
            dbCommand.CommandText = "EXEC dbo.pfPostStockIssue @DocumentNumber";
            dbCommand.CommandType = CommandType.Text;
            dbCommand.Parameters.Add(Db.CreateParam("DocumentNumber", ReserveDocumentNumber));
            dbCommand.ExecNonQuery();
        }

        /// <summary>
        /// Advances the next number for document 1100 by calling pfSetSystemDocumentNextNumber. The
        /// second argument receives the as-ID returned by pfGetSystemDocument, and the company
        /// comes from the first location row. The DocumentDate argument is the fixed string
        /// "1900-01-01".
        /// </summary>
        private void UpdateAcStockIssueNextDocumentNo(List<AcLocation> dtLocation, string ReserveDocumentNumberDID, IDbTransaction dbTransaction)
        {
            var dbCommand = Db.CreateCommand();
            // Binding the command to the caller's transaction lets Rollback undo the advance and
            // Commit keep it.
            dbCommand.Transaction = dbTransaction;
            dbCommand.CommandText = @"EXEC dbo.pfSetSystemDocumentNextNumber @AcDocumentDID,@AcDocumentAsID,  @AcCompanyID,@DocumentDate ";
            dbCommand.CommandType = CommandType.Text;
            dbCommand.Parameters.Add(Db.CreateParam("AcDocumentDID", "1100"));
            dbCommand.Parameters.Add(Db.CreateParam("AcDocumentAsID", ReserveDocumentNumberDID));
            dbCommand.Parameters.Add(Db.CreateParam("AcCompanyID", dtLocation[0].AcCompanyID));
            dbCommand.Parameters.Add(Db.CreateParam("DocumentDate", "1900-01-01"));
            dbCommand.ExecNonQuery();
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a single-quoted SQL literal: a'b
        /// becomes a''b. A null value becomes an empty literal.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }
    }
}
