/*
 * Handles an authenticated available-stock request from an OMS. It validates the request, maps the
 * single OMS storage location to an internal stock location, and checks each requested model
 * against that location's balance and the store's pricing row. When confirm_flag is "R", it
 * reserves a document number and builds stock issue master and detail rows. It saves them, plus
 * copies in the AcQuavilorOMSV2 tables and a fulfillment record, in one RepeatableRead
 * transaction, commits, then runs the posting procedure. Any other flag only runs the checks and
 * returns success with an empty reference. Post relies on validateQuavilorRequest having confirmed
 * the store, location and numbering rows it later indexes at row zero.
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
    /// ServiceStack rejects unauthenticated callers before Post runs.
    /// </summary>
    [Authenticate]
    public class QuavilorOMSReqAvaiStockV2Service : Service
    {
        /// <summary>
        /// Every response path that uses this field first replaces it with a fresh builder, so the
        /// initial instance is never built into a response.
        /// </summary>
        QuavilorOMSReqAvaiStockV2Response_Builder _responseBuilder = new QuavilorOMSReqAvaiStockV2Response_Builder();
        /// <summary>
        /// Result code marking a rejected request. Post stops as soon as validation returns it, and
        /// every failure path here builds its response with it.
        /// </summary>
        private const string REJECT_RESULTCODE = "99";

        public object Post(QuavilorOMSReqAvaiStockV2 requestHead)
        {
            QuavilorOMSReqAvaiStockV2Response validateRes = validateQuavilorRequest(requestHead);

            // Validation returns an unpopulated response on success, so only a "99" here stops the
            // request. A passing request then repeats the store, location and numbering lookups
            // below.
            if (validateRes.available_res.available_res_header.result_code.Equals(REJECT_RESULTCODE)) return validateRes;

            QuavilorOMSReqAvaiStockV2.Available_Req request = requestHead.available_req;

            string purchaseOrderNo = request.available_req_header.po_no;
            string ConfirmFlag = request.available_req_header.confirm_flag;

            QuavilorOMSReqAvaiStockV2Response.Available_Res_Items availableItems = new QuavilorOMSReqAvaiStockV2Response.Available_Res_Items();
            // ServiceStack's ConvertTo maps the requested items onto the response item type. They
            // are echoed back unchanged in the later success and reject responses.
            QuavilorOMSReqAvaiStockV2Response.Available_Res_Item[] reqItemArr = request.available_req_items.available_req_item.ConvertTo<QuavilorOMSReqAvaiStockV2Response.Available_Res_Item[]>();
            availableItems.available_res_item = reqItemArr;

            // Validation has already rejected requests with zero or several distinct locations, so
            // index 0 below is the only location.
            List<string> OMSStoreLocationList = GetUniqueStorageLocationFromRequest(request);


            // Only the first active store row is used. It supplies the user for document
            // numbering, the mapping key, the pricing group and the issue type.
            DataTable dtStore = FuncLib.OpenSQL(@"SELECT Top 1 * FROM AcQuavilorOMSStore WHERE IsActive = 'Y'");
            string strUserID = dtStore.Rows[0]["AcUserID"].ToString();


            IDbDataParameter paramAcQuavilorOMSStoreID = Db.CreateParam("AcQuavilorOMSStoreID", dtStore.Rows[0]["AcQuavilorOMSStoreID"].ToString(), dbType: DbType.String);
            IDbDataParameter paramOMSLocation = Db.CreateParam("OMSLocation", OMSStoreLocationList[0].ToString(), dbType: DbType.String);

            // Translates the OMS location code into the internal AcLocationID through the store's
            // mapping table. The location's company then scopes document numbering and the detail
            // rows.
            string acLocationID = Db.Scalar<string>("SELECT AcLocationID FROM AcQuavilorOMSLocationAs WHERE AcQuavilorOMSStoreID = @AcQuavilorOMSStoreID " +
                "and OMSLocation = @OMSLocation", paramAcQuavilorOMSStoreID, paramOMSLocation);
            List<AcLocation> dtLocation = Db.Select<AcLocation>().Where(o => o.AcLocationId == acLocationID).ToList();
            string acCompanyID = dtLocation[0].AcCompanyID;

            string ReserveDocumentNumber = string.Empty;
            string ReserveDocumentNumberDID = string.Empty;
            string quavilorOMS_ExtraRemark2 = string.Empty;
            // RepeatableRead holds locks on rows read inside the transaction until commit or
            // rollback. The number update and all saves in the reservation branch run in it.
            IDbTransaction _dbTransaction = Db.OpenTransaction(IsolationLevel.RepeatableRead);
            DbTransaction dbTransaction = _dbTransaction.ToDbTransaction();

            if (request.available_req_header.confirm_flag.Equals("R"))
            {
                // Document type "1100" is passed with the company and store user. The returned
                // AcDocumentAsID identifies the numbering series, and NextPossibleNumber becomes
                // the issue document's ID. Validation ran the same procedure and confirmed it
                // returns a row.
                DataTable drSystemDocNumber = FuncLib.OpenSQL(string.Format(@"Exec pfGetSystemDocument '{0}','{1}','{2}'", "1100", acCompanyID, strUserID));

                ReserveDocumentNumber = drSystemDocNumber.Rows[0]["AcDocumentAsID"].ToString();
                ReserveDocumentNumberDID = drSystemDocNumber.Rows[0]["NextPossibleNumber"].ToString();

                // One GUID ties together the fulfillment record and the OMS copies of the master
                // and detail rows.
                quavilorOMS_ExtraRemark2 = Guid.NewGuid().ToString();
                // The series is advanced inside the transaction, so a rollback after a failed save
                // also undoes the number change.
                UpdateAcStockIssueNextDocumentNo(dtLocation, ReserveDocumentNumber, dbTransaction);
            }

            List<AcStockIssueD> AcStockIssueDtTemp = new List<AcStockIssueD>();
            List<AcQuavilorOMSV2_AcStockIssueD> AcQuavilorOMSV2_AcStockIssueDtTemp = new List<AcQuavilorOMSV2_AcStockIssueD>();
            decimal TotalCostPrice = 0;
            decimal TotalItemPrice = 0;
            StringBuilder SBerrorMessage = new StringBuilder();
            // Line numbers start at 1 and advance only for lines accepted in reservation mode, so
            // three accepted items get ItemNo 1, 2 and 3.
            int ItemCounter = 1;

            foreach (QuavilorOMSReqAvaiStockV2.Available_Req_Item ReqItem in request.available_req_items.available_req_item)
            {
                // Exactly one balance row must exist for the model at the mapped location. Zero or
                // several rows add an error instead of a line.
                List<AcStockBalanceLocation> dr = Db.Select<AcStockBalanceLocation>().Where(o => o.AcStockID == ReqItem.model_code && o.AcLocationID == acLocationID).ToList();

                // Errors are collected for every item rather than stopping at the first. For
                // example, a balance of 3 against a request of 5 adds an insufficient-balance
                // line, and the loop moves on to the next item.
                if (dr.Count == 0) SBerrorMessage.AppendLine("Model " + ReqItem.model_code + " not found. ");
                else if (dr.Count > 1) SBerrorMessage.AppendLine("Multiple Stock Found for " + ReqItem.model_code + ". ");
                else if ((Convert.ToDecimal(dr[0].BalanceQuantity) < Convert.ToDecimal(ReqItem.request_quantity))) SBerrorMessage.AppendLine("Model " + ReqItem.model_code + "has insufficient Balance. ");
                else
                {
                    // The pricing row is looked up by model and the store's AcStockUDGroup2ID.
                    // Single quotes are doubled so each value stays inside its SQL literal, and a
                    // null model code is treated as empty.
                    DataTable dtStock = FuncLib.OpenSQL(String.Format("Select * from AcStockCompany where AcStockID = '{0}' and AcStockUDGroup2ID = '{1}'", (ReqItem.model_code ?? string.Empty).Replace("'", "''"), dtStore.Rows[0]["AcStockUDGroup2ID"].ToString().Replace("'", "''")));//get sales price

                    // Outside reservation mode, an item that passes these checks adds nothing, so
                    // the loop only validates.
                    if (dtStock.Rows.Count == 0) SBerrorMessage.AppendLine("Model " + ReqItem.model_code + " Not Found. ");

                    else if (ConfirmFlag == "R")
                    {
                        decimal requestQuantity = Convert.ToDecimal(ReqItem.request_quantity);
                        DataRow drStockInfo = dtStock.Rows[0];
                        // Both detail builders read the same pricing row and quantity, so the
                        // standard and OMS lines carry identical figures.
                        AcStockIssueD _AcStockIssue_DetailInfo = Construct_AcStockIssue_DetailInfo(acCompanyID, ReserveDocumentNumberDID, AcStockIssueDtTemp, ItemCounter, requestQuantity, drStockInfo);

                        AcQuavilorOMSV2_AcStockIssueD _AcQuavilorOMSV2_AcStockIssue_DetailInfo = Construct_AcQuavilorOMSV2_AcStockIssue_DetailInfo(acCompanyID, ReserveDocumentNumberDID, AcStockIssueDtTemp, ItemCounter, requestQuantity, drStockInfo, quavilorOMS_ExtraRemark2);

                        // Running totals feed both master records. For example, lines with total
                        // costs of 50.00 and 30.00 give a DocumentTotalCost of 80.00.
                        TotalCostPrice = TotalCostPrice + _AcStockIssue_DetailInfo.ItemTotalCost;
                        TotalItemPrice += _AcStockIssue_DetailInfo.ItemTotalPrice;
                        AcStockIssueDtTemp.Add(_AcStockIssue_DetailInfo);
                        AcQuavilorOMSV2_AcStockIssueDtTemp.Add(_AcQuavilorOMSV2_AcStockIssue_DetailInfo);
                        ItemCounter++;
                    }
                }
            }
            // Any item error rejects the whole request with all messages joined, before anything
            // is saved.
            if (SBerrorMessage.Length > 0)
            {
                return new QuavilorOMSReqAvaiStockV2Response_Builder().SetErrorResultCodeMessage(REJECT_RESULTCODE, 
                    SBerrorMessage.ToString(), availableItems)
                    .Build();
            }

            #region Insert AcStockIssueM AcStockIssueD 
            AcStockIssueM _AcStockIssueMaster = new AcStockIssueM();
            AcQuavilorOMSV2_AcStockIssueM _AcQuavilorOMSV2_AcStockIssueM = new AcQuavilorOMSV2_AcStockIssueM();

            if (ConfirmFlag == "R")
            {
                // The issue type comes from the store row, and the request's message_id is stored
                // as the document remark on both master records.
                string quavilorOMS_acStockIssueTypeID = dtStore.Rows[0]["AcStockIssueTypeID"].ToString();
                string request_message_id = request.common_header.message_id;

                _AcStockIssueMaster = Construct_AcStockIssue_MasterRecord(
                    purchaseOrderNo,
                    acLocationID,
                    ReserveDocumentNumberDID,
                    TotalCostPrice,
                    TotalItemPrice,
                    quavilorOMS_acStockIssueTypeID,
                    request_message_id);

                try
                {
                    // The master is saved before its details, which point to it through the same
                    // AcStockIssueMID.
                    Db.Save<AcStockIssueM>(_AcStockIssueMaster);
                    foreach (AcStockIssueD _AcStockIssueD in AcStockIssueDtTemp)
                    {
                        Db.Save<AcStockIssueD>(_AcStockIssueD);
                    }
                }
                catch (Exception ex)
                {
                    _dbTransaction.Rollback();
                    // The message names the document ID, then two line breaks, then the exception
                    // text.
                    string errormsg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", _AcStockIssueMaster.AcStockIssueMID, Environment.NewLine, ex.Message);
                    _responseBuilder = new QuavilorOMSReqAvaiStockV2Response_Builder().SetErrorResultCodeMessage(REJECT_RESULTCODE, errormsg, availableItems);
                    return _responseBuilder.Build();
                }


                #region Quavilor OMS Request
                // The stock issue is not committed yet. The fulfilment and the copied rows below
                // join its transaction, so a failure below undoes the issue as well.
                AcQuavilorOMSV2Fulfillment _AcQuavilorOMSV2Fulfillment = new AcQuavilorOMSV2Fulfillment();
                // The fulfillment is keyed by the GUID made at numbering time, points at the new
                // document number and starts with status "NEW".
                _AcQuavilorOMSV2Fulfillment = Construct_AcQuavilorOMSV2Fulfillment(quavilorOMS_ExtraRemark2, ReserveDocumentNumberDID);
                Db.Save<AcQuavilorOMSV2Fulfillment>(_AcQuavilorOMSV2Fulfillment);


                // The OMS master mirrors the standard master and adds the fulfillment GUID.
                _AcQuavilorOMSV2_AcStockIssueM = Construct_AcQuavilorOMSV2_AcStockIssue_MasterRecord(
                    purchaseOrderNo,
                    acLocationID,
                    ReserveDocumentNumberDID,
                    TotalCostPrice,
                    TotalItemPrice,
                    quavilorOMS_acStockIssueTypeID,
                    request_message_id,
                    quavilorOMS_ExtraRemark2);

                try
                {
                    Db.Save<AcQuavilorOMSV2_AcStockIssueM>(_AcQuavilorOMSV2_AcStockIssueM);
                    foreach (AcQuavilorOMSV2_AcStockIssueD _AcStockIssueD in AcQuavilorOMSV2_AcStockIssueDtTemp)
                    {
                        Db.Save<AcQuavilorOMSV2_AcStockIssueD>(_AcStockIssueD);
                    }
                    // Commit happens only after the OMS master and all OMS detail copies have
                    // saved without an exception.
                    _dbTransaction.Commit();
                }
                catch (Exception ex)
                {
                    // Reports the standard master's ID, which the OMS copy shares as its
                    // AcStockIssueMID.
                    _dbTransaction.Rollback();
                    string errormsg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", _AcStockIssueMaster.AcStockIssueMID, Environment.NewLine, ex.Message);
                    _responseBuilder = new QuavilorOMSReqAvaiStockV2Response_Builder().SetErrorResultCodeMessage(REJECT_RESULTCODE, errormsg, availableItems);
                    return _responseBuilder.Build();
                }
                #endregion

                // Posting runs only after the transaction committed, so the posting procedure sees
                // the saved document lines.
                DoDocumentPosting(ReserveDocumentNumberDID);

                // Success returns the issued document number with the echoed items.
                _responseBuilder = new QuavilorOMSReqAvaiStockV2Response_Builder().SetReserveSuccessCode(ReserveDocumentNumberDID, availableItems);
                return _responseBuilder.Build();
            }
            else
            {
                // Any flag other than "R" reserves nothing, so success carries an empty reference.
                string ExtraRemark1 = string.Empty;
                _responseBuilder = new QuavilorOMSReqAvaiStockV2Response_Builder().SetReserveSuccessCode(ExtraRemark1, availableItems);
                return _responseBuilder.Build();
            }
            #endregion
        }

        /// <summary>
        /// Builds the standard issue header in memory only. The document number becomes
        /// AcStockIssueMID, the purchase order goes to ExtraRemark1, the message_id goes to
        /// DocumentRemark, and today's date part is the document date. Unused text fields are empty
        /// strings and IsCancel is "N".
        /// </summary>
        private AcStockIssueM Construct_AcStockIssue_MasterRecord(string PurchaseOrderNo, string acLocationID, string ReserveDocumentNumber, decimal TotalCostPrice, decimal TotalItemPrice,
            string quavilorOMS_acStockIssueTypeID, string request_message_id)
        {
            AcStockIssueM _AcStockIssueMaster;

            _AcStockIssueMaster = new AcStockIssueM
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
                Stamp = 0
            };
            return _AcStockIssueMaster;
        }

        /// <summary>
        /// Builds one issue line from the pricing row: unit cost from StockCost, unit price from
        /// StockPrice1, and each total as unit times quantity (for example, cost 12.50 × 4 =
        /// 50.00). Each line gets a new GUID as its ID. Convert.ToDecimal throws FormatException
        /// for non-numeric text, including the empty string a DBNull value gives.
        /// </summary>
        private AcStockIssueD Construct_AcStockIssue_DetailInfo(string acCompanyID, string ReserveDocumentNumber, List<AcStockIssueD> DetailTable, int ItemCounter, decimal requestQuantity, DataRow drStockInfo)
        {
            DataRow drStock = drStockInfo;

            AcStockIssueD _AcStockIssue_DetailInfo = new AcStockIssueD
            {
                AcStockIssueDID = Guid.NewGuid().ToString(),
                AcStockIssueMID = ReserveDocumentNumber,
                AcStockID = drStock["AcStockID"].ToString(),
                AcStockUOMID = drStock["AcStockUOMID"].ToString(),
                ItemNo = ItemCounter,
                ItemDisplaySeq = ItemCounter,
                AcCompanyID = acCompanyID,
            };
            decimal itemUnitCost = Convert.ToDecimal(drStock["StockCost"].ToString());
            _AcStockIssue_DetailInfo.ItemUnitCost = itemUnitCost;

            decimal itemUnitPrice = Convert.ToDecimal(drStock["StockPrice1"].ToString());
            _AcStockIssue_DetailInfo.ItemUnitPrice = itemUnitPrice;

            decimal itemQuantity = Convert.ToDecimal(requestQuantity);
            _AcStockIssue_DetailInfo.ItemQuantity = itemQuantity;

            _AcStockIssue_DetailInfo.ItemTotalCost = itemUnitCost * itemQuantity;
            _AcStockIssue_DetailInfo.ItemTotalPrice = itemUnitPrice * itemQuantity;
            _AcStockIssue_DetailInfo.ItemRemark1 = drStock["StockDescription1"].ToString();
            _AcStockIssue_DetailInfo.ItemRemark2 = drStock["StockDescription2"].ToString();
            _AcStockIssue_DetailInfo.CreateBy = "OMS API V2";
            _AcStockIssue_DetailInfo.CreateDate = DateTime.Now;
            _AcStockIssue_DetailInfo.EditBy = "OMS API V2";
            _AcStockIssue_DetailInfo.EditDate = DateTime.Now;
            _AcStockIssue_DetailInfo.Stamp = 0;
            _AcStockIssue_DetailInfo.StockBarcode = drStock["StockBarcode"].ToString();
            _AcStockIssue_DetailInfo.ItemRemark3 = "";

            return _AcStockIssue_DetailInfo;
        }

        /// <summary>
        /// Builds the fulfillment row, keyed by the request's GUID and linked to the issue
        /// document, with status "NEW".
        /// </summary>
        private AcQuavilorOMSV2Fulfillment Construct_AcQuavilorOMSV2Fulfillment(string AcQuavilorOMSV2FulfillmentID, string ReserveDocumentNumber)
        {
            AcQuavilorOMSV2Fulfillment _Fulfillment = new AcQuavilorOMSV2Fulfillment
            {
                AcQuavilorOMSV2FulfillmentID = AcQuavilorOMSV2FulfillmentID,
                AcStockIssueMID = ReserveDocumentNumber,
                FulfillmentStatus = "NEW",
                CreateBy = "OMS API V2",
                CreateDate = DateTime.Now,
                EditBy = "OMS API V2",
                EditDate = DateTime.Now,
                Stamp = 0
            };
            return _Fulfillment;
        }

        /// <summary>
        /// Builds the same header as Construct_AcStockIssue_MasterRecord plus the fulfillment GUID,
        /// so the OMS copy can be found from the fulfillment.
        /// </summary>
        private AcQuavilorOMSV2_AcStockIssueM Construct_AcQuavilorOMSV2_AcStockIssue_MasterRecord(string PurchaseOrderNo, string acLocationID, string ReserveDocumentNumber, decimal TotalCostPrice, decimal TotalItemPrice,
            string quavilorOMS_acStockIssueTypeID, string request_message_id, string AcQuavilorOMSV2FulfillmentID)
        {
            AcQuavilorOMSV2_AcStockIssueM _AcQuavilorOMSV2_AcStockIssueMaster;

            _AcQuavilorOMSV2_AcStockIssueMaster = new AcQuavilorOMSV2_AcStockIssueM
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
            return _AcQuavilorOMSV2_AcStockIssueMaster;
        }

        /// <summary>
        /// Builds the same line as Construct_AcStockIssue_DetailInfo with the fulfillment GUID
        /// added. It draws its own GUID for AcStockIssueDID, so the copy does not share the
        /// standard line's ID.
        /// </summary>
        private AcQuavilorOMSV2_AcStockIssueD Construct_AcQuavilorOMSV2_AcStockIssue_DetailInfo(string acCompanyID, string ReserveDocumentNumber, List<AcStockIssueD> DetailTable, int ItemCounter, decimal requestQuantity, DataRow drStockInfo, string AcQuavilorOMSV2FulfillmentID)
        {
            DataRow drStock = drStockInfo;

            AcQuavilorOMSV2_AcStockIssueD _AcQuavilorOMSV2_AcStockIssue_DetailInfo = new AcQuavilorOMSV2_AcStockIssueD
            {
                AcStockIssueDID = Guid.NewGuid().ToString(),
                AcQuavilorOMSV2FulfillmentID = AcQuavilorOMSV2FulfillmentID,
                AcStockIssueMID = ReserveDocumentNumber,
                AcStockID = drStock["AcStockID"].ToString(),
                AcStockUOMID = drStock["AcStockUOMID"].ToString(),
                ItemNo = ItemCounter,
                ItemDisplaySeq = ItemCounter,
                AcCompanyID = acCompanyID,
            };
            decimal itemUnitCost = Convert.ToDecimal(drStock["StockCost"].ToString());
            _AcQuavilorOMSV2_AcStockIssue_DetailInfo.ItemUnitCost = itemUnitCost;

            decimal itemUnitPrice = Convert.ToDecimal(drStock["StockPrice1"].ToString());
            _AcQuavilorOMSV2_AcStockIssue_DetailInfo.ItemUnitPrice = itemUnitPrice;

            decimal itemQuantity = Convert.ToDecimal(requestQuantity);
            _AcQuavilorOMSV2_AcStockIssue_DetailInfo.ItemQuantity = itemQuantity;

            _AcQuavilorOMSV2_AcStockIssue_DetailInfo.ItemTotalCost = itemUnitCost * itemQuantity;
            _AcQuavilorOMSV2_AcStockIssue_DetailInfo.ItemTotalPrice = itemUnitPrice * itemQuantity;
            _AcQuavilorOMSV2_AcStockIssue_DetailInfo.ItemRemark1 = drStock["StockDescription1"].ToString();
            _AcQuavilorOMSV2_AcStockIssue_DetailInfo.ItemRemark2 = drStock["StockDescription2"].ToString();
            _AcQuavilorOMSV2_AcStockIssue_DetailInfo.CreateBy = "OMS API V2";
            _AcQuavilorOMSV2_AcStockIssue_DetailInfo.CreateDate = DateTime.Now;
            _AcQuavilorOMSV2_AcStockIssue_DetailInfo.EditBy = "OMS API V2";
            _AcQuavilorOMSV2_AcStockIssue_DetailInfo.EditDate = DateTime.Now;
            _AcQuavilorOMSV2_AcStockIssue_DetailInfo.Stamp = 0;
            _AcQuavilorOMSV2_AcStockIssue_DetailInfo.StockBarcode = drStock["StockBarcode"].ToString();
            _AcQuavilorOMSV2_AcStockIssue_DetailInfo.ItemRemark3 = "";

            return _AcQuavilorOMSV2_AcStockIssue_DetailInfo;
        }

        /// <summary>
        /// Collects distinct storage_location values in request order; for example, L1, L2, L1
        /// gives [L1, L2]. Post uses only the first.
        /// </summary>
        private static List<string> GetUniqueStorageLocationFromRequest(QuavilorOMSReqAvaiStockV2.Available_Req request)
        {
            List<string> locationList = new List<string>();
            foreach (QuavilorOMSReqAvaiStockV2.Available_Req_Item ReqItem in request.available_req_items.available_req_item)
            {
                if (locationList == null) locationList.Add(ReqItem.storage_location);

                else if (!locationList.Contains(ReqItem.storage_location)) locationList.Add(ReqItem.storage_location);
            }

            return locationList;
        }

        /// <summary>
        /// Returns a "99" response with no items for the first failed check, otherwise an empty
        /// response. The checks run in this order: message_id present, exactly one storage
        /// location, an active store, a mapped location, and in reservation mode a numbering row.
        /// </summary>
        public QuavilorOMSReqAvaiStockV2Response validateQuavilorRequest(QuavilorOMSReqAvaiStockV2 request)
        {
            QuavilorOMSReqAvaiStockV2Response_Builder _failResponseBuilder = new QuavilorOMSReqAvaiStockV2Response_Builder();

            QuavilorOMSReqAvaiStockV2.Available_Req requestHead = request.available_req;
            string message_id = requestHead.common_header.message_id;

            // A null or empty message_id is rejected first, since it later becomes the document
            // remark.
            if (message_id == null || message_id == string.Empty) return _failResponseBuilder.SetErrorResultCodeMessage(REJECT_RESULTCODE, "Request's message_id not Detected, invalid Request.", null).Build();

            #region Confirm Flag Checking
            List<string> LocationList = new List<string>();
            foreach (QuavilorOMSReqAvaiStockV2.Available_Req_Item ReqItem in requestHead.available_req_items.available_req_item)
            {
                if (LocationList == null) LocationList.Add(ReqItem.storage_location);

                if (LocationList != null && !LocationList.Contains(ReqItem.storage_location)) LocationList.Add(ReqItem.storage_location);
            }

            // A request with no items yields zero locations, and items spanning L1 and L2 yield
            // two; both cases are rejected.
            if (LocationList.Count == 0) return _failResponseBuilder.SetErrorResultCodeMessage(REJECT_RESULTCODE, "Store Location Not Detected, Request Cancelled.", null).Build();
            if (LocationList.Count > 1) return _failResponseBuilder.SetErrorResultCodeMessage(REJECT_RESULTCODE, "Multi Store Location Detected, Request Cancelled.", null).Build();

            DataTable dtStore = FuncLib.OpenSQL(@"SELECT Top 1 * FROM AcQuavilorOMSStore WHERE IsActive = 'Y'");
            if (dtStore.Rows.Count == 0) return _failResponseBuilder.SetErrorResultCodeMessage(REJECT_RESULTCODE, "Store Not setup in Galsaro.", null).Build();

            IDbDataParameter paramAcQuavilorOMSStoreID = Db.CreateParam("AcQuavilorOMSStoreID", dtStore.Rows[0]["AcQuavilorOMSStoreID"].ToString(), dbType: DbType.String);
            IDbDataParameter paramOMSLocation = Db.CreateParam("OMSLocation", LocationList[0].ToString(), dbType: DbType.String);

            string strAcLocationID = Db.Scalar<string>("SELECT AcLocationID FROM AcQuavilorOMSLocationAs WHERE AcQuavilorOMSStoreID = @AcQuavilorOMSStoreID " +
               "and OMSLocation = @OMSLocation", paramAcQuavilorOMSStoreID, paramOMSLocation);

            // An OMS location with no mapping leaves no matching AcLocation row and is rejected
            // here.
            List<AcLocation> dtLocation = Db.Select<AcLocation>().Where(o => o.AcLocationId == strAcLocationID).ToList();
            if (dtLocation.Count == 0) return _failResponseBuilder.SetErrorResultCodeMessage(REJECT_RESULTCODE, "Stock Location Not Found.", null).Build();


            if (requestHead.available_req_header.confirm_flag.Equals("R"))
            {
                // Only checks that the numbering procedure returns a row. The number it returns is
                // discarded, and Post asks again.
                DataTable drSystemDocNumber = FuncLib.OpenSQL(string.Format(@"Exec pfGetSystemDocument '{0}','{1}','{2}'", "1100", dtLocation[0].AcCompanyID, dtStore.Rows[0]["AcUserID"].ToString()));
                if (drSystemDocNumber.Rows.Count == 0) return _failResponseBuilder.SetErrorResultCodeMessage(REJECT_RESULTCODE, "Fail to Get Reservation Number.", null).Build();
            }
            #endregion

            return new QuavilorOMSReqAvaiStockV2Response(); ;
        }

        /// <summary>
        /// Runs pfPostStockIssue with the document number as a parameter, outside the request's
        /// transaction, and reads no result.
        /// </summary>
        private void DoDocumentPosting(string ReserveDocumentNumber)
        {
            IDbCommand cmd = Db.CreateCommand();
            cmd.CommandText = "EXEC dbo.pfPostStockIssue @DocumentNumber";
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.Add(Db.CreateParam("DocumentNumber", ReserveDocumentNumber));

            cmd.ExecNonQuery();
        }

        /// <summary>
        /// Runs pfSetSystemDocumentNextNumber on the same transaction as the saves, for document
        /// type "1100", the series ID and the location's company. The fixed date string is passed
        /// as given.
        /// </summary>
        private void UpdateAcStockIssueNextDocumentNo(List<AcLocation> dtLocation, string ReserveDocumentNumberDID, IDbTransaction dbTransaction)
        {
            IDbCommand cmd = Db.CreateCommand();
            cmd.Transaction = dbTransaction;
            cmd.CommandText = "EXEC dbo.pfSetSystemDocumentNextNumber @AcDocumentDID,@AcDocumentAsID,  @AcCompanyID,@DocumentDate ";
            cmd.CommandType = CommandType.Text;

            cmd.Parameters.Add(Db.CreateParam("AcDocumentDID", "1100"));
            cmd.Parameters.Add(Db.CreateParam("AcDocumentAsID", ReserveDocumentNumberDID));
            cmd.Parameters.Add(Db.CreateParam("AcCompanyID", dtLocation[0].AcCompanyID));
            cmd.Parameters.Add(Db.CreateParam("DocumentDate", "1900-01-01"));
            cmd.ExecNonQuery();
        }

    }
}
