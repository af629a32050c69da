/*
 * Handles an authenticated stock availability and reservation request for one online store,
 * checking every requested model against stock held at a single mapped location. Post validates
 * the header, resolves the storage location through the active store setup, then checks each
 * item's balance and stock record while building issue lines. When confirm_flag is "R" it takes a
 * document number, saves a stock issue header and lines in one transaction, advances the number
 * and posts the issue, all under a lock shared by every instance. Other flag values only run the
 * checks and answer without a reservation number. OpenParamSQL runs parameterised SQL into
 * DataTables for the lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using SelreVik.ServiceInterface.lib;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;
using System.Data;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack rejects callers without an authenticated session before Post runs.
    /// </summary>
    [Authenticate]
    public class QuavilorOMSReqAvaiStockService : Service
    {
        /// <summary>
        /// Static, so one lock is shared by every instance of this service within the process; it
        /// does not coordinate separate processes.
        /// </summary>
        private static readonly object oDocumentNumberLock = new object();

        /// <summary>
        /// Returns result_code "00" with IsSuccess true on success, or "99" with a message on any
        /// failed check. Failed responses carry only the header, because items are attached only on
        /// the success paths.
        /// </summary>
        public object Post(QuavilorOMSReqAvaiStock requestHead)
        {

            #region Validation

            var QuavilorOMS = requestHead.available_req;


            string strMessageID = QuavilorOMS.common_header.message_id;
            string strOnlineStoreID = QuavilorOMS.available_req_header.online_store_id;
            string strInCompany = QuavilorOMS.common_header.in_company;
            string strPONo = QuavilorOMS.available_req_header.po_no;
            string strConfirmFlag = QuavilorOMS.available_req_header.confirm_flag;

            #endregion

            AcStockIssueM acStockIssueM = new AcStockIssueM();
            List<AcStockIssueD> acStockIssueD = new List<AcStockIssueD>();
            // Running sums of line totals, copied into the issue header when the document is
            // saved.
            decimal decDocumentTotalCost = 0;
            decimal decDocumentTotalPrice = 0;

            // strDocNumber becomes both the header id and each line's AcStockIssueMID;
            // strAdjDocNumber is passed back when the number is advanced.
            string strDocNumber = string.Empty;
            string strAdjDocNumber = string.Empty;

            var objResponse = new QuavilorOMSReqAvaiStockResponse.Available_Res();
            var objResponseHeader = new QuavilorOMSReqAvaiStockResponse.Available_Res_Header();
            var objResponseItems = new QuavilorOMSReqAvaiStockResponse.Available_Res_Items();

            // Echoes the requested items into the response shape up front, so a success response
            // lists the same items that were sent.
            objResponseItems.available_res_item = QuavilorOMS.available_req_items.available_req_item.ConvertTo<QuavilorOMSReqAvaiStockResponse.Available_Res_Item[]>();

            objResponse.available_res_header = objResponseHeader;

            // A null or empty message ID is rejected before any database access.
            if (strMessageID == null || strMessageID == string.Empty)
            {

                objResponseHeader.result_message = "Request ID not Detected, False Request.";
                objResponseHeader.result_code = "99";
                return new QuavilorOMSReqAvaiStockResponse() { available_res = objResponse };
            }
            else
            {
                //Check total storage available
                List<string> lstOMSStoreLocation = new List<string>();
                // Collects distinct storage_location values; for example "A","A" gives one entry
                // and "A","B" gives two.
                foreach (QuavilorOMSReqAvaiStock.Available_Req_Item arReq in QuavilorOMS.available_req_items.available_req_item)
                {
                    if (lstOMSStoreLocation != null)
                    {
                        if (!lstOMSStoreLocation.Contains(arReq.storage_location))
                        {
                            lstOMSStoreLocation.Add(arReq.storage_location);
                        }
                    }
                }

                // Exactly one location is accepted, so a request with no items, or with items in
                // different locations, is refused here.
                if (lstOMSStoreLocation.Count == 0) //No Storage Detected
                {
                    objResponseHeader.result_message = "Store Location Not Detected, Request Cancelled.";
                    objResponseHeader.result_code = "99";
                    return new QuavilorOMSReqAvaiStockResponse() { available_res = objResponse };
                }

                if (lstOMSStoreLocation.Count > 1) // Multi Store
                {
                    objResponseHeader.result_message = "Multi Store Location Detected, Request Cancelled.";
                    objResponseHeader.result_code = "99";
                    return new QuavilorOMSReqAvaiStockResponse() { available_res = objResponse };
                }

                // The first active store row supplies the store ID, the user for numbering, the
                // stock issue type and the stock group filter used later.
                var dtOMSStore = FuncLib.OpenSQL("SELECT Top 1 * FROM AcQuavilorOMSStore WHERE IsActive = 'Y'");

                if(dtOMSStore.Rows.Count == 0)
                {
                    // Without an active store row there is nothing to map the location to, so the
                    // request stops.
                    objResponseHeader.result_message = "Store Not setup in Galsaro.";
                    objResponseHeader.result_code = "99";
                    return new QuavilorOMSReqAvaiStockResponse() { available_res = objResponse };

                }
                // Both values are passed as string parameters for the mapping lookup below.
                var prmAcQuavilorOMSStoreId = Db.CreateParam("AcQuavilorOMSStoreID",dtOMSStore.Rows[0]["AcQuavilorOMSStoreID"].ToString(),
                                                            dbType: System.Data.DbType.String);

                var prmOMSLocation = Db.CreateParam("OMSLocation", lstOMSStoreLocation[0].ToString(),
                                                    dbType: System.Data.DbType.String);

               // Maps the single OMS storage location to the internal AcLocationID for this store;
               // a missing mapping yields no ID, and the location check below then fails.
               string strAcLocationID = Db.Scalar<string>(@"SELECT AcLocationID FROM AcQuavilorOMSLocationAs WHERE AcQuavilorOMSStoreID = @AcQuavilorOMSStoreID and OMSLocation = @OMSLocation", new [] { prmAcQuavilorOMSStoreId, prmOMSLocation });

                //Select From Database
               List<AcLocation> acLocations = Db.Select<AcLocation>().Where(o => o.AcLocationId == strAcLocationID).ToList();

                //Location Not Found;
                if(acLocations.Count == 0)
                {
                    // Reached when no AcLocation row matches the mapped ID; the rows were loaded
                    // and then filtered in memory.
                    objResponseHeader.result_message = "Stock Location Not Found.";
                    objResponseHeader.result_code = "99";
                    return new QuavilorOMSReqAvaiStockResponse() { available_res = objResponse };
                }

                // A number is read, saved and advanced by one request at a time.
                lock (oDocumentNumberLock)
                {
                // Only a reservation request takes a document number; the lock is held from here
                // through saving and advancing it.
                if(strConfirmFlag == "R")
                {

                    // Reads the next number for this document type, scoped to the location's
                    // company and the store's user.
                    var dtGetDoc = OpenParamSQL("Exec pfGetSystemDocument @DocumentDID,@CompanyID,@UserID",
                                                Db.CreateParam("DocumentDID", "1100"),
                                                Db.CreateParam("CompanyID", acLocations[0].AcCompanyID),
                                                Db.CreateParam("UserID", dtOMSStore.Rows[0]["AcUserID"].ToString()));

                    // No row means no number can be issued, so nothing is saved.
                    if(dtGetDoc.Rows.Count== 0)
                    {
                        objResponseHeader.result_message = "Fail to Get Reservation Number.";
                        objResponseHeader.result_code = "99";
                        return new QuavilorOMSReqAvaiStockResponse() { available_res = objResponse };
                    }

                    // AcDocumentAsID is kept to advance the same numbering series after the save.
                    strAdjDocNumber = dtGetDoc.Rows[0]["AcDocumentAsID"].ToString();

                    strDocNumber = dtGetDoc.Rows[0]["NextPossibleNumber"].ToString();
                }
                


                #region Reservation

                // Errors from all items are collected so one response reports every failing model,
                // one per line.
                string strErrorMessage = string.Empty;
                int intCounter = 1;
                // intCounter numbers the issue lines in request order starting at 1.
                foreach (QuavilorOMSReqAvaiStock.Available_Req_Item ReqItem in QuavilorOMS.available_req_items.available_req_item)
                {

                    // Balance rows for this model at the mapped location, loaded and filtered in
                    // memory; exactly one row is expected.
                    List<AcStockBalanceLocation> acStockBalance = Db.Select<AcStockBalanceLocation>().Where(o => o.AcStockID == ReqItem.model_code && o.AcLocationID == strAcLocationID).ToList();


                    if(acStockBalance.Count == 0)
                    {
                        strErrorMessage = strErrorMessage + "Model " + ReqItem.model_code+" not found. "+Environment.NewLine;
                        continue;
                    }

                    if (acStockBalance.Count > 1) 
                    {
                        strErrorMessage = strErrorMessage + "Multiple Stock Found for " + ReqItem.model_code+ ". " + Environment.NewLine;
                        continue;
                    }

                    // Equal quantities pass; for example balance 5 with request 7 fails, while
                    // request 5 succeeds.
                    if (Convert.ToDecimal( acStockBalance[0].BalanceQuantity) < Convert.ToDecimal( ReqItem.request_quantity))
                    {
                        strErrorMessage = strErrorMessage + "Model " + ReqItem.model_code + "has insufficient Balance. "+ Environment.NewLine;
                        continue;
                    }

                    // The model must also have a company stock record in the store's stock group;
                    // cost, price, UOM, descriptions and barcode come from it.
                    DataTable dtStock = OpenParamSQL("Select * from AcStockCompany where AcStockID = @AcStockID and AcStockUDGroup2ID = @AcStockUDGroup2ID",
                                                     Db.CreateParam("AcStockID", ReqItem.model_code),
                                                     Db.CreateParam("AcStockUDGroup2ID", dtOMSStore.Rows[0]["AcStockUDGroup2ID"].ToString()));

                    if (dtStock.Rows.Count == 0)
                    {
                        strErrorMessage = strErrorMessage + "Model " + ReqItem.model_code + " Not Found. "+ Environment.NewLine;
                        continue;
                    }

                    // With any other flag the item is only checked and no line is built.
                    if (strConfirmFlag == "R")
                    {
                        // Line totals are unit value times quantity; for example StockCost 12.50
                        // and quantity 3 give ItemTotalCost 37.50, and StockPrice1 20 gives
                        // ItemTotalPrice 60.
                        AcStockIssueD AcStockIssueD = new AcStockIssueD
                        {
                            AcStockIssueDID = Guid.NewGuid().ToString(),
                            AcStockIssueMID = strDocNumber,
                            AcStockID = dtStock.Rows[0]["AcStockID"].ToString(),
                            AcStockUOMID = dtStock.Rows[0]["AcStockUOMID"].ToString(),
                            ItemNo = intCounter,
                            ItemDisplaySeq = intCounter,
                            AcCompanyID = acLocations[0].AcCompanyID,
                            ItemUnitCost = Convert.ToDecimal( dtStock.Rows[0]["StockCost"].ToString()),
                            ItemUnitPrice = Convert.ToDecimal(dtStock.Rows[0]["StockPrice1"].ToString()),
                            ItemQuantity = Convert.ToDecimal(ReqItem.request_quantity),
                            ItemTotalCost = Convert.ToDecimal(dtStock.Rows[0]["StockCost"].ToString()) * Convert.ToDecimal(ReqItem.request_quantity),
                            ItemTotalPrice = Convert.ToDecimal(dtStock.Rows[0]["StockPrice1"].ToString()) * Convert.ToDecimal(ReqItem.request_quantity),
                            ItemRemark1 = dtStock.Rows[0]["StockDescription1"].ToString(),
                            ItemRemark2 = dtStock.Rows[0]["StockDescription2"].ToString(),
                            CreateBy = "OMS API",
                            CreateDate = DateTime.Now,
                            EditBy = "OMS API",
                            EditDate = DateTime.Now,
                            Stamp = 0,
                            StockBarcode = dtStock.Rows[0]["StockBarcode"].ToString(),
                            ItemRemark3 = ""
                        };

                        // Totals accumulate over the lines built so far; with lines of 37.50 and
                        // 10.00 the header cost becomes 47.50.
                        decDocumentTotalCost = decDocumentTotalCost + AcStockIssueD.ItemTotalCost;
                        decDocumentTotalPrice = decDocumentTotalPrice + AcStockIssueD.ItemTotalPrice;

                        acStockIssueD.Add(AcStockIssueD);
                        // Lines are only added while no item has failed to matter, since any error
                        // rejects the whole request below, so numbering follows request order.
                        intCounter = intCounter + 1; //Increment ItemNo
                    }
                    
                }
                // A single failing item rejects the whole request and nothing is saved.
                if(strErrorMessage != string.Empty)
                {
                    objResponseHeader.result_message = strErrorMessage;
                    objResponseHeader.result_code = "99";
                    return new QuavilorOMSReqAvaiStockResponse() { available_res = objResponse };
                }
                #endregion

                #region ProcessData

                if (strConfirmFlag == "R")
                {
                    // The header uses the same document number as the lines and records the
                    // message ID and PO number as remarks.
                    acStockIssueM.AcStockIssueMID = strDocNumber;
                    acStockIssueM.AcLocationID = strAcLocationID;
                    acStockIssueM.DocumentDate = DateTime.Today.Date;
                    acStockIssueM.AcStockIssueTypeID = dtOMSStore.Rows[0]["AcStockIssueTypeID"].ToString();
                    acStockIssueM.DocumentTotalCost = decDocumentTotalCost;
                    acStockIssueM.DocumentTotalPrice = decDocumentTotalPrice;
                    acStockIssueM.RefDocumentNo = "";
                    acStockIssueM.DocumentRemark = strMessageID;
                    acStockIssueM.ExtraRemark1 = strPONo;
                    acStockIssueM.ExtraRemark2 = "";
                    acStockIssueM.ExtraRemark3 = "";
                    acStockIssueM.ExtraRemark4 = "";
                    acStockIssueM.DocumentNote = "";
                    acStockIssueM.IsCancel = "N";
                    acStockIssueM.CreateBy = "OMS API";
                    acStockIssueM.CreateDate = DateTime.Now;
                    acStockIssueM.EditBy = "OMS API";
                    acStockIssueM.EditDate = DateTime.Now;
                    acStockIssueM.Stamp = 0;

                    // Header and lines are saved together; the header is saved first, then each
                    // line.
                    var transaction = Db.OpenTransaction();
                    try
                    {

                        Db.Save(acStockIssueM);

                        foreach (AcStockIssueD d in acStockIssueD)
                        {
                            Db.Save(d);
                        }

                        transaction.Commit();

                    }
                    catch (Exception ex)
                    {

                        // On failure nothing is kept and the response names the number that was
                        // attempted; the advance and post steps below are not reached.
                        transaction.Rollback();

                        string strMessage = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", acStockIssueM.AcStockIssueMID, Environment.NewLine, ex.Message);

                        objResponseHeader.result_message = strMessage;
                        objResponseHeader.result_code = "99";
                        return new QuavilorOMSReqAvaiStockResponse() { available_res = objResponse };

                    }

                    // Runs after the commit and outside the transaction, moving the numbering
                    // series on from the number just used.
                    var cmdPostDoc = Db.CreateCommand();

                    cmdPostDoc.CommandText = "EXEC dbo.pfSetSystemDocumentNextNumber @AcDocumentDID,@AcDocumentAsID,  @AcCompanyID,@DocumentDate ";

                    cmdPostDoc.CommandType = CommandType.Text;

                    cmdPostDoc.Parameters.Add(Db.CreateParam("AcDocumentDID","1100"));

                    cmdPostDoc.Parameters.Add(Db.CreateParam("AcDocumentAsID", strAdjDocNumber));

                    cmdPostDoc.Parameters.Add(Db.CreateParam("AcCompanyID", acLocations[0].AcCompanyID));

                    // The date is passed as this fixed literal.
                    cmdPostDoc.Parameters.Add(Db.CreateParam("DocumentDate", "1900-01-01"));

                    cmdPostDoc.ExecNonQuery();

                    // Runs the posting procedure for the saved document by its number.
                    var cmdPostReceive = Db.CreateCommand();

                    cmdPostReceive.CommandText = "EXEC dbo.pfPostStockIssue @DocumentNumber";

                    cmdPostReceive.CommandType = CommandType.Text;

                    cmdPostReceive.Parameters.Add(Db.CreateParam("DocumentNumber", strDocNumber));

                    cmdPostReceive.ExecNonQuery();


                    // The reservation number returned to the caller is the saved document number.
                    objResponseHeader.result_message = "Reservation OK";
                    objResponseHeader.result_code = "00";
                    objResponseHeader.reservation_no = strDocNumber;

                    objResponse.available_res_header = objResponseHeader;
                    objResponse.available_res_items = objResponseItems;

                    return new QuavilorOMSReqAvaiStockResponse() { available_res = objResponse,IsSuccess = true };

                }
                }

                // Reached only when the flag is not "R": every item passed its checks, nothing was
                // written, and the reservation number is empty.
                objResponseHeader.result_message = "Reservation OK";
                objResponseHeader.result_code = "00";
                objResponseHeader.reservation_no = "";


                objResponse.available_res_header = objResponseHeader;
                objResponse.available_res_items = objResponseItems;

                return new QuavilorOMSReqAvaiStockResponse() { available_res = objResponse, IsSuccess = true };

                #endregion
            }

        }

        /// <summary>
        /// Builds a text command on the service's connection, attaches the given parameters and
        /// loads the reader into a new DataTable. A query with no rows returns an empty table,
        /// which the callers test through Rows.Count.
        /// </summary>
        private DataTable OpenParamSQL(string strSQL, params IDbDataParameter[] prms)
        {
            DataTable dt = new DataTable();
            using (var cmd = Db.CreateCommand())
            {
                cmd.CommandText = strSQL;
                cmd.CommandType = CommandType.Text;
                foreach (var prm in prms)
                {
                    cmd.Parameters.Add(prm);
                }
                using (var reader = cmd.ExecuteReader())
                {
                    dt.Load(reader);
                }
            }
            return dt;
        }
    }
}
