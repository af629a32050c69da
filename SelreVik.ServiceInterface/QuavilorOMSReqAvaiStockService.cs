/*
 * Handles an authenticated stock-availability request that either only checks stock or, when the
 * confirm flag is "R", also reserves it as a posted stock issue document. The request must carry a
 * message ID and exactly one distinct storage location, which is resolved through the first active
 * OMS store row and its location mapping to a local AcLocation. Every item is then checked against
 * that location's balance and the store's stock company data, and all errors are collected into
 * one reply with code "99". With "R", a document number is fetched, master and detail rows are
 * saved in one transaction, the number is advanced and the document posted, all under one static
 * lock. OpenParamSQL runs the parameterised queries and stored procedures whose rows are needed.
 */
using System;
using ServiceStack;
using SelreVik.ServiceModel;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceInterface.lib;
using System.Linq;
using System.Collections.Generic;
using System.Data;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack rejects unauthenticated callers before Post runs; Post answers the request DTO
    /// sent by POST.
    /// </summary>
    [Authenticate]
    public class QuavilorOMSReqAvaiStockService : Service
    {
        /// <summary>
        /// Static, so one lock object is shared by every service instance in this process.
        /// </summary>
        internal static readonly object oDocumentNumberLock = new object();

        public object Post(QuavilorOMSReqAvaiStock requestHead)
        {
            var request = requestHead.available_req;
            var RequestID = request.common_header.message_id;
            var po_no = request.available_req_header.po_no;
            var IsConfirm = request.available_req_header.confirm_flag;
            var MStock = new AcStockIssueM();
            var DStock = new List<AcStockIssueD>();
            decimal TCost = 0;
            decimal TPrice = 0;
            string NewAcDocumentAsID = string.Empty;
            string NewDocNo = string.Empty;
            string strAcLocationID;

            var response = new QuavilorOMSReqAvaiStockResponse.Available_Res();
            var ResHeader = new QuavilorOMSReqAvaiStockResponse.Available_Res_Header();
            var ResItems = new QuavilorOMSReqAvaiStockResponse.Available_Res_Items();

            // The response items are mapped from the request items, so a successful reply echoes
            // the requested lines back.
            var ResHItem = AutoMappingUtils.ConvertTo<QuavilorOMSReqAvaiStockResponse.Available_Res_Item[]>(request.available_req_items.available_req_item);
            ResItems.available_res_item = ResHItem;
            response.available_res_header = ResHeader;

            // Rejected before any database access; early replies like this attach only the header,
            // not ResItems.
            if ((RequestID == null || RequestID == string.Empty))
            {
                ResHeader.result_message = "Request ID not Detected, False Request.";
                ResHeader.result_code = "99";
                return new QuavilorOMSReqAvaiStockResponse { available_res = response };
            }

            //Step1 check validity of Store
            var LocList = new List<string>();

            // Collects distinct storage locations: items at "A" and "A" give one entry, items at
            // "A" and "B" give two and are refused below.
            foreach (var item in request.available_req_items.available_req_item)
            {
                if (LocList != null )
                {
                    if (!LocList.Contains(item.storage_location))
                        LocList.Add(item.storage_location);
                }
            }

            // An empty item list also ends here, since no location was collected.
            if (LocList.Count == 0)
            {
                ResHeader.result_message = "Store Location Not Detected, Request Cancelled.";
                ResHeader.result_code = "99";
                return new QuavilorOMSReqAvaiStockResponse { available_res = response };
            }

            if (LocList.Count > 1)
            {
                ResHeader.result_message = "Multi Store Location Detected, Request Cancelled.";
                ResHeader.result_code = "99";
                return new QuavilorOMSReqAvaiStockResponse { available_res = response };
            }

            //Get 1st Record Only

            var ds = FuncLib.OpenSQL("SELECT Top 1 * FROM AcQuavilorOMSStore WHERE IsActive = 'Y'");

            // Only the first active store row is used; its AcUserID, AcStockUDGroup2ID and
            // AcStockIssueTypeID columns feed the numbering, stock lookup and document header
            // later on.
            if (ds.Rows.Count == 0)
            {
                ResHeader.result_message = "Store Not setup in Galsaro.";
                ResHeader.result_code = "99";
                return new QuavilorOMSReqAvaiStockResponse { available_res = response };
            }

            // The store ID and the single OMS location together select the local location ID from
            // the mapping table.
            var param1 = Db.CreateParam("AcQuavilorOMSStoreID", ds.Rows[0]["AcQuavilorOMSStoreID"].ToString(), dbType: DbType.String);
            var param2 = Db.CreateParam("OMSLocation", LocList[0].ToString(), dbType: DbType.String);

            strAcLocationID = Db.Scalar<string>("SELECT AcLocationID FROM AcQuavilorOMSLocationAs WHERE AcQuavilorOMSStoreID = @AcQuavilorOMSStoreID and OMSLocation = @OMSLocation", new IDbDataParameter[] { param1, param2 });

            // The matched location's AcCompanyID is reused for the document number, every detail
            // line and the number advance.
            var acLocations = Db.Select<AcLocation>().Where(o => o.AcLocationId == strAcLocationID).ToList();

            if (acLocations.Count == 0)
            {
                ResHeader.result_message = "Stock Location Not Found.";
                ResHeader.result_code = "99";
                return new QuavilorOMSReqAvaiStockResponse { available_res = response };
            }

            //Entered here mean all good already.
            // A number is read, saved and advanced by one request at a time.
            lock (oDocumentNumberLock)
            {
            // Only "R" reserves; any other value, null included, runs the checks and returns
            // success with an empty reservation number.
            if (IsConfirm == "R")
            {
                // Document ID "1100" must match the AcDocumentDID passed when the number is
                // advanced, so both calls work on the same series.
                var dsR = OpenParamSQL("Exec pfGetSystemDocument @DocumentID,@CompanyID,@UserID",
                    Db.CreateParam("DocumentID", "1100"),
                    Db.CreateParam("CompanyID", acLocations[0].AcCompanyID),
                    Db.CreateParam("UserID", ds.Rows[0]["AcUserID"].ToString()));

                if (dsR.Rows.Count == 0)
                {
                    ResHeader.result_message = "Fail to Get Reservation Number.";
                    ResHeader.result_code = "99";
                    return new QuavilorOMSReqAvaiStockResponse { available_res = response };
                }

                // AcDocumentAsID is needed again to advance the series, and NextPossibleNumber
                // becomes the master ID and every detail line's AcStockIssueMID.
                NewAcDocumentAsID = dsR.Rows[0]["AcDocumentAsID"].ToString();
                NewDocNo = dsR.Rows[0]["NextPossibleNumber"].ToString();
            }

            //CHeck valid Products
            string strErrorMessage = string.Empty;
            // Line numbers start at 1 and advance only when a detail line is built.
            int intItemCount = 1;

            foreach (var ReqItem in request.available_req_items.available_req_item)
            {
                // Exactly one balance row must exist for the model at the resolved location; zero
                // or several rows are reported as errors.
                var getStock = Db.Select<AcStockBalanceLocation>().Where(
                    o => o.AcStockID == ReqItem.model_code
                    && o.AcLocationID == strAcLocationID
                    ).ToList();

                if (getStock.Count == 0)
                {
                    strErrorMessage += "Model " + ReqItem.model_code + " not found. " + Environment.NewLine;
                }
                else if (getStock.Count > 1)
                {
                    strErrorMessage += "Multiple Stock Found for " + ReqItem.model_code + ". " + Environment.NewLine;
                }
                else
                {
                    // For example, a balance of 3 against a request for 5 adds an
                    // insufficient-balance message, while a balance of 5 passes.
                    if (Convert.ToDecimal(getStock[0].BalanceQuantity) < Convert.ToDecimal(ReqItem.request_quantity))
                    {
                        strErrorMessage += "Model " + ReqItem.model_code + "has insufficient Balance. " + Environment.NewLine;
                    }
                    else
                    {
                        // The stock company row is filtered by the store's AcStockUDGroup2ID and
                        // supplies the UOM, cost, first price, descriptions and barcode for the
                        // line.
                        var ds4 = OpenParamSQL(
                            "Select * from AcStockCompany where " +
                            "AcStockID = @AcStockID and " +
                            "AcStockUDGroup2ID = @AcStockUDGroup2ID",
                            Db.CreateParam("AcStockID", ReqItem.model_code),
                            Db.CreateParam("AcStockUDGroup2ID", ds.Rows[0]["AcStockUDGroup2ID"].ToString()));

                        if (ds4.Rows.Count == 0)
                        {
                            strErrorMessage += "Model " + ReqItem.model_code + " Not Found. " + Environment.NewLine;
                        }
                        else
                        {
                            // On the checks-only path no lines are built; validation alone decides
                            // the reply.
                            if (IsConfirm == "R")
                            {
                                var DStockI = new AcStockIssueD();

                                DStockI.AcStockIssueDID = Guid.NewGuid().ToString();
                                DStockI.AcStockIssueMID = NewDocNo;
                                DStockI.AcStockID = ds4.Rows[0]["AcStockID"].ToString();
                                DStockI.AcStockUOMID = ds4.Rows[0]["AcStockUOMID"].ToString();
                                DStockI.ItemNo = intItemCount;
                                DStockI.ItemDisplaySeq = intItemCount;
                                DStockI.AcCompanyID = acLocations[0].AcCompanyID;
                                DStockI.ItemUnitCost = Convert.ToDecimal(ds4.Rows[0]["StockCost"].ToString());
                                DStockI.ItemUnitPrice = Convert.ToDecimal(ds4.Rows[0]["StockPrice1"].ToString());
                                DStockI.ItemQuantity = Convert.ToDecimal(ReqItem.request_quantity);
                                // Line totals are unit value times quantity: a StockCost of 2.50
                                // with request_quantity 4 gives 10.00.
                                DStockI.ItemTotalCost = Convert.ToDecimal(ds4.Rows[0]["StockCost"].ToString()) * Convert.ToDecimal(ReqItem.request_quantity);
                                DStockI.ItemTotalPrice = Convert.ToDecimal(ds4.Rows[0]["StockPrice1"].ToString()) * Convert.ToDecimal(ReqItem.request_quantity);
                                DStockI.ItemRemark1 = ds4.Rows[0]["StockDescription1"].ToString();
                                DStockI.ItemRemark2 = ds4.Rows[0]["StockDescription2"].ToString();

                                DStockI.CreateBy = "OMS API";
                                DStockI.CreateDate = DateTime.Now;
                                DStockI.EditBy = "OMS API";
                                DStockI.EditDate = DateTime.Now;
                                DStockI.Stamp = 0;

                                DStockI.StockBarcode = ds4.Rows[0]["StockBarcode"].ToString();
                                DStockI.ItemRemark3 = "";
                                // The running totals become the master's DocumentTotalCost and
                                // DocumentTotalPrice.
                                TCost += DStockI.ItemTotalCost;
                                TPrice += DStockI.ItemTotalPrice;

                                DStock.Add(DStockI);
                                ++intItemCount;
                            }
                        }
                    }
                }
            }

            // Every item is checked before rejecting, so the reply lists each failing model on its
            // own line and nothing is saved.
            if (strErrorMessage != string.Empty)
            {
                ResHeader.result_message = strErrorMessage;
                ResHeader.result_code = "99";
                return new QuavilorOMSReqAvaiStockResponse { available_res = response };
            }
            //Post Stock Issue Resevation

            if (IsConfirm == "R")
            {
                // The master takes the same number as its details, which links the two tables.
                MStock.AcStockIssueMID = NewDocNo;
                MStock.AcLocationID = strAcLocationID;
                MStock.DocumentDate = System.DateTime.Today.Date;
                MStock.AcStockIssueTypeID = ds.Rows[0]["AcStockIssueTypeID"].ToString();
                MStock.DocumentTotalCost = TCost;
                MStock.DocumentTotalPrice = TPrice;
                MStock.RefDocumentNo = "";
                // The caller's message ID and PO number are kept on the document for tracing back
                // to the request.
                MStock.DocumentRemark = RequestID;
                MStock.ExtraRemark1 = po_no;
                MStock.ExtraRemark2 = "";
                MStock.ExtraRemark3 = "";
                MStock.ExtraRemark4 = "";
                MStock.DocumentNote = "";
                MStock.IsCancel = "N";
                MStock.CreateBy = "OMS API";
                MStock.CreateDate = DateTime.Now;

                MStock.EditBy = "OMS API";
                MStock.EditDate = DateTime.Now;
                MStock.Stamp = 0;

                // The transaction covers only the master and detail saves; the number advance and
                // posting run after the commit.
                var trans = Db.OpenTransaction();
                try
                {
                    Db.Save(MStock, references: false);

                    foreach (var DItem in DStock)
                    {
                        Db.Save(DItem, references: false);
                    }

                    trans.Commit();
                }
                catch (Exception ex)
                {
                    // Returning here skips the number advance, so the same number is offered to
                    // the next reservation.
                    trans.Rollback();

                    var ExceptionM = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", MStock.AcStockIssueMID, Environment.NewLine, ex.Message);
                    ResHeader.result_message = ExceptionM;
                    ResHeader.result_code = "99";
                    return new QuavilorOMSReqAvaiStockResponse { available_res = response };
                }

                // Runs only after a successful commit and uses the document ID, AcDocumentAsID and
                // company from the fetch, so the next request under the lock gets a new number.
                var cmdDocN = Db.CreateCommand();
                cmdDocN.CommandText = "EXEC dbo.pfSetSystemDocumentNextNumber @AcDocumentDID,@AcDocumentAsID,  @AcCompanyID,@DocumentDate ";
                cmdDocN.CommandType = CommandType.Text;

                cmdDocN.Parameters.Add(Db.CreateParam("AcDocumentDID", "1100"));
                cmdDocN.Parameters.Add(Db.CreateParam("AcDocumentAsID", NewAcDocumentAsID));
                cmdDocN.Parameters.Add(Db.CreateParam("AcCompanyID", acLocations[0].AcCompanyID));
                cmdDocN.Parameters.Add(Db.CreateParam("DocumentDate", "1900-01-01"));

                cmdDocN.ExecNonQuery();

                //Post Doc
                var cmdPost = Db.CreateCommand();
                // Posting needs the saved document, so it comes after the commit; an exception
                // here leaves Post, and the lock is released as the lock block exits.
                cmdPost.CommandText = "EXEC dbo.pfPostStockIssue @DocumentNumber";
                cmdPost.CommandType = CommandType.Text;

                cmdPost.Parameters.Add(Db.CreateParam("DocumentNumber", NewDocNo));
                cmdPost.ExecNonQuery();

                // Only the reserving path returns a reservation number, together with the echoed
                // items.
                ResHeader.result_message = "Reservation OK";
                ResHeader.result_code = "00";
                ResHeader.reservation_no = NewDocNo;

                response.available_res_header = ResHeader;
                response.available_res_items = ResItems;

                return new QuavilorOMSReqAvaiStockResponse { available_res = response };
            }

            // Reached only when the flag is not "R" and every item passed its checks.
            ResHeader.result_message = "Reservation OK";
            ResHeader.result_code = "00";
            ResHeader.reservation_no = "";

            response.available_res_header = ResHeader;
            response.available_res_items = ResItems;

            return new QuavilorOMSReqAvaiStockResponse { available_res = response };
            }
        }

        /// <summary>
        /// Adds the given parameters to a new command, runs it and loads every returned row into a
        /// DataTable; a query with no rows yields an empty table, which callers test through
        /// Rows.Count.
        /// </summary>
        private DataTable OpenParamSQL(string sql, params IDbDataParameter[] parameters)
        {
            using (var cmd = Db.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.CommandType = CommandType.Text;
                foreach (var param in parameters)
                    cmd.Parameters.Add(param);

                var table = new DataTable();
                using (var reader = cmd.ExecuteReader())
                {
                    table.Load(reader);
                }
                return table;
            }
        }
    }
}
