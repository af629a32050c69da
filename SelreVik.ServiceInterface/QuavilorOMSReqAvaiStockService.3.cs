/*
 * Handles an authenticated stock-availability and reservation request for one storage location.
 * The request is checked for a message ID and a single storage location, and that location is
 * mapped through the active OMS store setup to a local stock location. Every requested item is
 * then checked against its location balance and the stock master. When the confirm flag is "R",
 * all of this runs under a process-wide lock: a stock issue document is numbered, built and saved
 * in one transaction, then the number counter is advanced and the issue is posted. Any other flag
 * only validates and reports success without saving anything.
 */
using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using ServiceStack.OrmLite;
using System.Linq;
using System.Collections.Generic;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack rejects calls to this service that come without an authenticated session.
    /// </summary>
    [Authenticate]
    public class QuavilorOMSReqAvaiStockService : Service
    {
        /// <summary>
        /// Static, so one lock is shared by every instance in this process; it keeps concurrent
        /// reservations from reading the same next document number before either has advanced it.
        /// </summary>
        private static readonly object oDocumentNumberLock = new object();

        public QuavilorOMSReqAvaiStockService()
        {
        }

        /// <summary>
        /// Handles the POST and always returns a response object, using result code "99" for every
        /// rejection and "00" for success. On rejected requests only the header is filled and the
        /// items collection stays unset.
        /// </summary>
        public Object Post(QuavilorOMSReqAvaiStock requestHead)
        {
            String strReturnMessage = string.Empty;
            String strReturnCode = string.Empty;

            QuavilorOMSReqAvaiStock.Available_Req request = requestHead.available_req;

            //Common Header
            String CommonHeader_MessageID = request.common_header.message_id;
            String CommonHeader_OnlineStoreID = request.available_req_header.online_store_id;
            String CommonHeader_InCompany = request.common_header.in_company;

            //Request Header
            String ReqHeader_PONo = request.available_req_header.po_no;
            String ReqHeader_ConfirmFlag = request.available_req_header.confirm_flag;


            //Request Datas
            AcStockIssueM oDoc = new AcStockIssueM();
            List<AcStockIssueD> oDocD = new List<AcStockIssueD>();
            
            // Running totals over the built lines; they become the master's document cost and
            // price.
            decimal Doc_DocumentTotalCost = 0;
            decimal Doc_DocumentTotalPrice = 0;

            // PONumber holds the number series ID used later to advance the counter, and strNumber
            // holds the document number itself. Both stay empty unless the flag is "R".
            string PONumber = string.Empty;
            string strNumber = string.Empty;
            


            //Response Preparing.
            QuavilorOMSReqAvaiStockResponse.Available_Res available_res = new QuavilorOMSReqAvaiStockResponse.Available_Res();

            //Response Header
            QuavilorOMSReqAvaiStockResponse.Available_Res_Header Response_available_res_header = new QuavilorOMSReqAvaiStockResponse.Available_Res_Header();

            //Response Items
            QuavilorOMSReqAvaiStockResponse.Available_Res_Items Response_available_res_items = new QuavilorOMSReqAvaiStockResponse.Available_Res_Items();
            // ServiceStack's ConvertTo copies the request items into response items by matching
            // property names, so the success response echoes what was requested.
            Response_available_res_items.available_res_item = request.available_req_items.available_req_item.ConvertTo<QuavilorOMSReqAvaiStockResponse.Available_Res_Item[]>();

            available_res.available_res_header = Response_available_res_header;
            // Without a message ID the request is refused before any database work. The ID is
            // later stored as the document remark.
            if (CommonHeader_MessageID == null || CommonHeader_MessageID == string.Empty)
            {
                Response_available_res_header.result_message = "Request ID not Detected, False Request.";
                Response_available_res_header.result_code = "99";

                return new QuavilorOMSReqAvaiStockResponse
                {
                    available_res = available_res
                };
            }


            //Initiate Datas
            List<string> oMultiStoreLocation = new List<string>();
            // Collects the distinct storage locations across all items. Exactly one is allowed, so
            // items at "A", "A", "B" give a count of 2 and are rejected below, and an empty item
            // list gives 0.
            foreach (QuavilorOMSReqAvaiStock.Available_Req_Item singleItem in request.available_req_items.available_req_item)
            {
                if (oMultiStoreLocation == null)
                {
                    oMultiStoreLocation.Add(singleItem.storage_location);
                }

                if (oMultiStoreLocation != null)
                {
                    if (oMultiStoreLocation.Contains(singleItem.storage_location) == false)
                    {
                        oMultiStoreLocation.Add(singleItem.storage_location);
                    }
                }
            }
            if (oMultiStoreLocation.Count == 0)
            {
                Response_available_res_header.result_message = "Store Location Not Detected, Request Cancelled.";
                Response_available_res_header.result_code = "99";

                return new QuavilorOMSReqAvaiStockResponse
                {
                    available_res = available_res
                };
            }
            if (oMultiStoreLocation.Count > 1)
            {
                Response_available_res_header.result_message = "Multi Store Location Detected, Request Cancelled.";
                Response_available_res_header.result_code = "99";

                return new QuavilorOMSReqAvaiStockResponse
                {
                    available_res = available_res
                };
            }

            // Only the first active store row is used; its user, stock group and issue type
            // settings drive the rest of the request.
            DataTable OMSStore = lib.FuncLib.OpenSQL("SELECT Top 1 * FROM AcQuavilorOMSStore WHERE IsActive = 'Y'");
            if (OMSStore.Rows.Count == 0)
            {
                Response_available_res_header.result_message = "Store Not setup in Galsaro.";
                Response_available_res_header.result_code = "99";

                return new QuavilorOMSReqAvaiStockResponse
                {
                    available_res = available_res
                };
            }
            IDbDataParameter oAcQuavilorOMSStoreID = Db.CreateParam("AcQuavilorOMSStoreID", OMSStore.Rows[0]["AcQuavilorOMSStoreID"].ToString(), dbType: DbType.String);
            IDbDataParameter oOMSLocation = Db.CreateParam("OMSLocation", oMultiStoreLocation[0].ToString(), dbType: DbType.String);
            // Translates the OMS location code into a local location ID via the store's mapping
            // table. If no mapping row exists, oLoc holds no ID and the location lookup below
            // finds nothing.
            var oLoc = Db.Scalar<string>("SELECT AcLocationID FROM AcQuavilorOMSLocationAs WHERE AcQuavilorOMSStoreID = @AcQuavilorOMSStoreID and OMSLocation = @OMSLocation", new[] { oAcQuavilorOMSStoreID, oOMSLocation });
            // Loads all AcLocation rows and filters them in memory; the matched row supplies the
            // company ID used for numbering and lines.
            var oLoc1 = Db.Select<AcLocation>().Where<AcLocation>(o => o.AcLocationId == oLoc).ToList();

            if (oLoc1.Count == 0)
            {
                Response_available_res_header.result_message = "Stock Location Not Found.";
                Response_available_res_header.result_code = "99";

                return new QuavilorOMSReqAvaiStockResponse
                {
                    available_res = available_res
                };
            }

            // Everything from fetching the document number to posting the issue runs inside this
            // lock, so the number read here stays unused by other requests in this process until
            // it is advanced.
            lock (oDocumentNumberLock)
            {
            // Only a reservation ("R") needs a document number. Other flag values skip numbering
            // and line building.
            if (ReqHeader_ConfirmFlag == "R")
            {
                IDbCommand iDbCmdPON = Db.CreateCommand();
                iDbCmdPON.CommandText = "Exec pfGetSystemDocument @AcDocumentDID,@AcCompanyID,@AcUserID";
                iDbCmdPON.CommandType = CommandType.Text;
                // The same document definition ID is passed again when the counter is advanced, so
                // both calls address the same number series.
                iDbCmdPON.Parameters.Add(Db.CreateParam("AcDocumentDID", "1100", dbType: DbType.String));
                iDbCmdPON.Parameters.Add(Db.CreateParam("AcCompanyID", oLoc1[0].AcCompanyID, dbType: DbType.String));
                iDbCmdPON.Parameters.Add(Db.CreateParam("AcUserID", OMSStore.Rows[0]["AcUserID"].ToString(), dbType: DbType.String));
                DataTable objPON = new DataTable();
                using (IDataReader oReaderPON = iDbCmdPON.ExecuteReader())
                {
                    objPON.Load(oReaderPON);
                }
                // No row means no number could be issued, and the request stops before any item is
                // checked.
                if (objPON.Rows.Count == 0)
                {
                    Response_available_res_header.result_message = "Fail to Get Reservation Number.";
                    Response_available_res_header.result_code = "99";

                    return new QuavilorOMSReqAvaiStockResponse {available_res = available_res };
                }
                // AcDocumentAsID identifies the series to advance later, and NextPossibleNumber
                // becomes the master ID, each line's parent ID and the returned reservation
                // number.
                PONumber = objPON.Rows[0]["AcDocumentAsID"].ToString();
                strNumber = objPON.Rows[0]["NextPossibleNumber"].ToString();
            }
            string strStockError = string.Empty;
            // Advanced only when a line is actually built, so saved lines are numbered 1, 2, 3 and
            // so on without gaps.
            int OMSlineNo = 1;
            foreach (QuavilorOMSReqAvaiStock.Available_Req_Item ReqItem in request.available_req_items.available_req_item)
            {
                // Loads the whole balance table and filters it in memory to this model at the
                // mapped location. Exactly one match is required.
                var oModel = Db.Select<AcStockBalanceLocation>().Where<AcStockBalanceLocation>(o => o.AcStockID == ReqItem.model_code && o.AcLocationID == oLoc).ToList();
                if (oModel.Count == 0)
                {
                    // Errors are appended rather than returned at once, so one response lists
                    // every failing item.
                    strStockError = strStockError + "Model " + ReqItem.model_code + " not found. " + Environment.NewLine;
                }
                else if (oModel.Count > 1)
                {
                    strStockError = strStockError + "Multiple Stock Found for " + ReqItem.model_code + ". " + Environment.NewLine;
                }
                else
                {
                    // A request equal to the balance passes; a balance of 5 against a request of 7
                    // is recorded as insufficient.
                    if ((Convert.ToDecimal(oModel[0].BalanceQuantity) < Convert.ToDecimal(ReqItem.request_quantity)))
                    {
                        strStockError = strStockError + "Model " + ReqItem.model_code + "has insufficient Balance. " + Environment.NewLine;
                    }
                    else
                    {
                        IDbCommand iDbCmdMaster = Db.CreateCommand();
                        // The stock master is looked up within the store's configured
                        // AcStockUDGroup2ID, so a model outside that group counts as not found
                        // even when it has a balance.
                        iDbCmdMaster.CommandText = "Select * from AcStockCompany where AcStockID = @AcStockID and AcStockUDGroup2ID = @AcStockUDGroup2ID";
                        iDbCmdMaster.CommandType = CommandType.Text;
                        iDbCmdMaster.Parameters.Add(Db.CreateParam("AcStockID", ReqItem.model_code, dbType: DbType.String));
                        iDbCmdMaster.Parameters.Add(Db.CreateParam("AcStockUDGroup2ID", OMSStore.Rows[0]["AcStockUDGroup2ID"].ToString(), dbType: DbType.String));
                        DataTable GetMaster = new DataTable();
                        using (IDataReader oReaderMaster = iDbCmdMaster.ExecuteReader())
                        {
                            GetMaster.Load(oReaderMaster);
                        }
                        if (GetMaster.Rows.Count == 0)
                        {
                            strStockError = strStockError + "Model " + ReqItem.model_code + " Not Found. " + Environment.NewLine;
                        }
                        else if (ReqHeader_ConfirmFlag == "R")
                        {
                            AcStockIssueD oLine = new AcStockIssueD();
                            oLine.AcStockIssueDID = Guid.NewGuid().ToString();
                            oLine.AcStockIssueMID = strNumber;
                            oLine.AcStockID = GetMaster.Rows[0]["AcStockID"].ToString();
                            oLine.AcStockUOMID = GetMaster.Rows[0]["AcStockUOMID"].ToString();
                            oLine.ItemNo = OMSlineNo;
                            oLine.ItemDisplaySeq = OMSlineNo;
                            oLine.AcCompanyID = oLoc1[0].AcCompanyID;
                            oLine.ItemUnitCost = Convert.ToDecimal(GetMaster.Rows[0]["StockCost"].ToString());
                            oLine.ItemUnitPrice = Convert.ToDecimal(GetMaster.Rows[0]["StockPrice1"].ToString());
                            oLine.ItemQuantity = Convert.ToDecimal(ReqItem.request_quantity);
                            // Totals are unit value times requested quantity; for example, a cost
                            // of 12.50 with a quantity of 4 gives 50.00.
                            oLine.ItemTotalCost = Convert.ToDecimal(GetMaster.Rows[0]["StockCost"].ToString()) * Convert.ToDecimal(ReqItem.request_quantity);
                            oLine.ItemTotalPrice = Convert.ToDecimal(GetMaster.Rows[0]["StockPrice1"].ToString()) * Convert.ToDecimal(ReqItem.request_quantity);
                            oLine.ItemRemark1 = GetMaster.Rows[0]["StockDescription1"].ToString();
                            oLine.ItemRemark2 = GetMaster.Rows[0]["StockDescription2"].ToString();
                            oLine.CreateBy = "OMS API";
                            oLine.CreateDate = System.DateTime.Now;
                            oLine.EditBy = "OMS API";
                            oLine.EditDate = System.DateTime.Now;
                            oLine.Stamp = 0;
                            oLine.StockBarcode = GetMaster.Rows[0]["StockBarcode"].ToString();
                            oLine.ItemRemark3 = "";
                            Doc_DocumentTotalCost += oLine.ItemTotalCost;
                            Doc_DocumentTotalPrice += oLine.ItemTotalPrice;
                            oDocD.Add(oLine);

                            OMSlineNo = OMSlineNo + 1;
                        }
                    }
                }
            }

            // A single item error rejects the whole request: no document is saved, and the
            // counter-advancing procedure is never called for the fetched number.
            if (strStockError != string.Empty)
            {
                Response_available_res_header.result_message = strStockError;
                Response_available_res_header.result_code = "99";

                return new QuavilorOMSReqAvaiStockResponse { available_res = available_res };
            }
            else
            {
                if (ReqHeader_ConfirmFlag == "R")
                {
                    // The master shares strNumber with its lines through AcStockIssueMID, which is
                    // what links them when they are saved.
                    oDoc.AcStockIssueMID = strNumber;
                    oDoc.AcLocationID = oLoc;
                    oDoc.DocumentDate = System.DateTime.Today.Date;
                    oDoc.AcStockIssueTypeID = OMSStore.Rows[0]["AcStockIssueTypeID"].ToString();
                    oDoc.DocumentTotalCost = Doc_DocumentTotalCost;
                    oDoc.DocumentTotalPrice = Doc_DocumentTotalPrice;
                    oDoc.RefDocumentNo = "";
                    // The OMS message ID and PO number are kept on the document so the reservation
                    // can be traced back to the request.
                    oDoc.DocumentRemark = CommonHeader_MessageID;
                    oDoc.ExtraRemark1 = ReqHeader_PONo;
                    oDoc.ExtraRemark2 = "";
                    oDoc.ExtraRemark3 = "";
                    oDoc.ExtraRemark4 = "";
                    oDoc.DocumentNote = "";
                    oDoc.IsCancel = "N";
                    oDoc.CreateBy = "OMS API";
                    oDoc.CreateDate = System.DateTime.Now;
                    oDoc.EditBy = "OMS API";
                    oDoc.EditDate = System.DateTime.Now;
                    oDoc.Stamp = 0;
                    // Master and lines are saved in one transaction, so a failure on any line
                    // leaves neither the master nor the other lines behind.
                    using (var trans = Db.OpenTransaction())
                    {
                        try
                        {
                            Db.Save(oDoc, false);
                            foreach (AcStockIssueD oLine in oDocD)
                            {
                                Db.Save(oLine, false);
                            }
                            trans.Commit();
                        }
                        //catch Insert fail
                        catch (Exception ex)
                        {
                            trans.Rollback();
                            // The rollback is followed by an error naming the document number that
                            // failed to save, together with the exception text.
                            string strErr = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", oDoc.AcStockIssueMID, Environment.NewLine, ex.Message);
                            Response_available_res_header.result_message = strErr;
                            Response_available_res_header.result_code = "99";

                            return new QuavilorOMSReqAvaiStockResponse { available_res = available_res };
                        }
                    }
                    // Advancing the counter comes only after a successful commit, so a failed save
                    // leaves the same number available for the next reservation.
                    IDbCommand iDbCmd1 = Db.CreateCommand();
                    iDbCmd1.CommandText = "EXEC dbo.pfSetSystemDocumentNextNumber @AcDocumentDID,@AcDocumentAsID,  @AcCompanyID,@DocumentDate ";
                    iDbCmd1.CommandType = CommandType.Text;
                    iDbCmd1.Parameters.Add(Db.CreateParam("AcDocumentDID", "1100"));
                    iDbCmd1.Parameters.Add(Db.CreateParam("AcDocumentAsID", PONumber));
                    iDbCmd1.Parameters.Add(Db.CreateParam("AcCompanyID", oLoc1[0].AcCompanyID));
                    iDbCmd1.Parameters.Add(Db.CreateParam("DocumentDate", "1900-01-01"));
                    iDbCmd1.ExecNonQuery();

                    // Posting runs after the document and its lines are committed, so the
                    // procedure receives a number whose records already exist.
                    IDbCommand iDbCmd2 = Db.CreateCommand();
                    iDbCmd2.CommandText = "EXEC dbo.pfPostStockIssue @DocumentNumber";
                    iDbCmd2.CommandType = CommandType.Text;
                    iDbCmd2.Parameters.Add(Db.CreateParam("DocumentNumber", strNumber));
                    iDbCmd2.ExecNonQuery();

                    // On success the response carries the reservation number and the echoed items.
                    Response_available_res_header.result_message = "Reservation OK";
                    Response_available_res_header.result_code = "00";
                    Response_available_res_header.reservation_no = strNumber;
                    available_res.available_res_header = Response_available_res_header;
                    available_res.available_res_items = Response_available_res_items;
                    return new QuavilorOMSReqAvaiStockResponse {available_res = available_res};
                }
                else
                {
                    // A validation-only request succeeds with an empty reservation number and
                    // writes nothing to the database.
                    Response_available_res_header.result_message = "Reservation OK";
                    Response_available_res_header.result_code = "00";
                    Response_available_res_header.reservation_no = "";
                    available_res.available_res_header = Response_available_res_header;
                    available_res.available_res_items = Response_available_res_items;
                    return new QuavilorOMSReqAvaiStockResponse { available_res = available_res };
                }
            }
            }
        }

    }
}
