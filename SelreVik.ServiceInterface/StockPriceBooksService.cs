/*
 * Serves an authenticated GET that returns stock price books, each with its stock lines, customer
 * assignments and location assignments. One stored procedure fetches the price book headers
 * filtered by the requested ID and edit date, and the code sorts them by ID and pages them in
 * memory. For each header on the requested page, three more procedures fetch its stock lines,
 * customers and locations, and the rows are copied field by field into new objects. The response
 * carries the page of assembled price books, the total header count and the count on this page.
 */
using ServiceStack;
using ServiceStack.Data;
using ServiceStack.Logging;
using ServiceStack.Messaging;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every operation in this class requires an authenticated session before the permission check
    /// on the method runs.
    /// </summary>
    [Authenticate]
    public class StockPriceBooksService : Service
    {
        /// <summary>
        /// Page size used when the request gives no RecordsPerPage. It is an instance field, so an
        /// explicit RecordsPerPage overwrites it for the rest of this service instance's use.
        /// </summary>
        int PageCount = 20;

        /// <summary>
        /// Callers need this named permission on top of being authenticated.
        /// </summary>
        [RequiredPermission("StockPriceBookList-Enquiry.GET")]
        public StockPriceBooksResponse Get(StockPriceBooks request)
        {
            if (request.RecordsPerPage != null)
            {
                // The nullable value is cast directly, so a RecordsPerPage of 0 makes Take(0)
                // below return an empty page while TotalRecords still counts every header.
                PageCount = (int)request.RecordsPerPage;
            }            

            int iTotalRecords = 0;
            int iTotalRecordsInPage = 0;

            // When no ID is given, an empty string is passed to the procedure as it stands.
            string strRequestAcStockPriceBookMID = "";
            if (request.AcStockPriceBookMID != null)
            {
                strRequestAcStockPriceBookMID = request.AcStockPriceBookMID.ToString();
            }

            string strRequestAcStockID = "";
            if (request.AcStockID != null)
            {
                strRequestAcStockID = request.AcStockID.ToString();
            }

            // This fallback date is sent to the header procedure whenever the request has no
            // EditDate.
            DateTime dRequestEditDate = new DateTime(3000, 01, 01);
            if (request.EditDate != null)
            {
                dRequestEditDate = (DateTime)request.EditDate;
            }
                                

            List<AcStockPriceBookM> AcStockPriceBookMBAList = new List<AcStockPriceBookM>();
            List<AcStockPriceBookM> AcStockPriceBookMAListByPage = new List<AcStockPriceBookM>();

            // The timeout is 120 seconds and is set before any of the procedure calls below.
            Db.SetCommandTimeout(120);

            StringBuilder strBQueryPriceBook = new StringBuilder();
            strBQueryPriceBook.AppendLine("EXEC pfapi70090GetStockPriceBook @strRequestAcStockPriceBookMID, @dRequestEditDate");
            // The procedure's whole result is loaded and then sorted ascending by
            // AcStockPriceBookMID, so paging happens in memory over a fixed order rather than in
            // SQL.
            AcStockPriceBookMAListByPage = Db.SqlList<AcStockPriceBookM>(strBQueryPriceBook.ToString(), new 
            { 
                strRequestAcStockPriceBookMID = strRequestAcStockPriceBookMID, 
                dRequestEditDate = dRequestEditDate 
            }).OrderBy(o => o.AcStockPriceBookMID).ToList();

            // Skip is (page - 1) * PageCount. Page 3 with 20 per page skips 40 and takes 20. A
            // missing Page counts as 1 and skips 0. Page 0 gives a negative count, which Skip
            // treats as zero, so it also returns the first page. A page past the end yields an
            // empty list.
            AcStockPriceBookMBAList.AddRange(AcStockPriceBookMAListByPage.Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount).ToList());

            // TotalRecords is the full header count before paging, so a client can work out the
            // pages: 45 headers at 20 per page means 3 pages, and the last one holds 5.
            iTotalRecords = AcStockPriceBookMAListByPage.Count;
            iTotalRecordsInPage = AcStockPriceBookMBAList.Count;

            List<StockPriceBook> StockPriceBookBAList = new List<StockPriceBook>();

            // Each header on the page costs three more procedure calls, so a page of n headers
            // runs 1 + 3n queries in total.
            foreach (AcStockPriceBookM AcStockPriceBookMAObj in AcStockPriceBookMBAList)
            {
                StockPriceBook StockPriceBookAObj = new StockPriceBook();

                List<AcStockPriceBookD> AcStockPriceBookDList = new List<AcStockPriceBookD>();
                List<AcStockPriceBookCustomerAs> AcStockPriceBookCustomerAsList = new List<AcStockPriceBookCustomerAs>();
                List<AcStockPriceBookLocationAs> AcStockPriceBookLocationAsList = new List<AcStockPriceBookLocationAs>();

                // The header row is copied into a fresh object one property at a time. Any
                // property not assigned here is left at its default, so a newly added column has
                // to be copied here as well.
                AcStockPriceBookM AcStockPriceBookMObj = new AcStockPriceBookM();
                AcStockPriceBookMObj.AcStockPriceBookMID = AcStockPriceBookMAObj.AcStockPriceBookMID;
                AcStockPriceBookMObj.AcStockPriceBookMDesc = AcStockPriceBookMAObj.AcStockPriceBookMDesc;
                AcStockPriceBookMObj.AcCompanyID = AcStockPriceBookMAObj.AcCompanyID;
                AcStockPriceBookMObj.IsApplyToAllCustomer = AcStockPriceBookMAObj.IsApplyToAllCustomer;
                AcStockPriceBookMObj.IsApplyToAllLocation = AcStockPriceBookMAObj.IsApplyToAllLocation;
                AcStockPriceBookMObj.IsActive = AcStockPriceBookMAObj.IsActive;
                AcStockPriceBookMObj.IsPriceExclusive = AcStockPriceBookMAObj.IsPriceExclusive;
                AcStockPriceBookMObj.ExtraRemark1 = AcStockPriceBookMAObj.ExtraRemark1;
                AcStockPriceBookMObj.ExtraRemark2 = AcStockPriceBookMAObj.ExtraRemark2;
                AcStockPriceBookMObj.ExtraRemark3 = AcStockPriceBookMAObj.ExtraRemark3;
                AcStockPriceBookMObj.ExtraRemark4 = AcStockPriceBookMAObj.ExtraRemark4;
                AcStockPriceBookMObj.CreateBy = AcStockPriceBookMAObj.CreateBy;
                AcStockPriceBookMObj.CreateDate = AcStockPriceBookMAObj.CreateDate;
                AcStockPriceBookMObj.EditBy = AcStockPriceBookMAObj.EditBy;
                AcStockPriceBookMObj.EditDate = AcStockPriceBookMAObj.EditDate;
                AcStockPriceBookMObj.Stamp = AcStockPriceBookMAObj.Stamp;

                // This header ID keys all three child queries for the current price book.
                string strAcStockPriceBookMID = AcStockPriceBookMAObj.AcStockPriceBookMID;

                StringBuilder strBQueryStockList = new StringBuilder();
                // Stock lines are the only child query that also receives the requested stock ID
                // (an empty string when none was given). They are ordered by ItemDisplaySeq.
                strBQueryStockList.AppendLine("EXEC pfapi70090GetStockPriceBookStockList @strAcStockPriceBookMID, @strRequestAcStockID ");
                foreach (AcStockPriceBookD AcStockPriceBookDAObj in Db.SqlList<AcStockPriceBookD>(strBQueryStockList.ToString(), new
                { 
                    strAcStockPriceBookMID = strAcStockPriceBookMID,
                    strRequestAcStockID = strRequestAcStockID  
                }).OrderBy(o => o.ItemDisplaySeq).ToList())
                {
                    // The same explicit copy as the header applies here: only the listed
                    // properties reach the response.
                    AcStockPriceBookD AcStockPriceBookDObj = new AcStockPriceBookD();
                    AcStockPriceBookDObj.AcStockPriceBookDID = AcStockPriceBookDAObj.AcStockPriceBookDID;
                    AcStockPriceBookDObj.AcStockPriceBookMID = AcStockPriceBookDAObj.AcStockPriceBookMID;
                    AcStockPriceBookDObj.ItemNo = AcStockPriceBookDAObj.ItemNo;
                    AcStockPriceBookDObj.ItemDisplaySeq = AcStockPriceBookDAObj.ItemDisplaySeq;
                    AcStockPriceBookDObj.AcCompanyID = AcStockPriceBookDAObj.AcCompanyID;
                    AcStockPriceBookDObj.AcStockID = AcStockPriceBookDAObj.AcStockID;
                    AcStockPriceBookDObj.AcStockUOMID = AcStockPriceBookDAObj.AcStockUOMID;
                    AcStockPriceBookDObj.ItemRemark1 = AcStockPriceBookDAObj.ItemRemark1;
                    AcStockPriceBookDObj.PriceBookPrice = AcStockPriceBookDAObj.PriceBookPrice;
                    AcStockPriceBookDObj.PriceBookIsTaxInclusive = AcStockPriceBookDAObj.PriceBookIsTaxInclusive;                    
                    AcStockPriceBookDObj.CreateBy = AcStockPriceBookDAObj.CreateBy;
                    AcStockPriceBookDObj.CreateDate = AcStockPriceBookDAObj.CreateDate;
                    AcStockPriceBookDObj.EditBy = AcStockPriceBookDAObj.EditBy;
                    AcStockPriceBookDObj.EditDate = AcStockPriceBookDAObj.EditDate;
                    AcStockPriceBookDObj.Stamp = AcStockPriceBookDAObj.Stamp;
                    AcStockPriceBookDList.Add(AcStockPriceBookDObj);
                }

                StringBuilder strBQueryCustomerList = new StringBuilder();
                // Customer assignments are filtered by the header ID only and are sorted by
                // AcCustomerID.
                strBQueryCustomerList.AppendLine("EXEC pfapi70090GetStockPriceBookCustomerList @strAcStockPriceBookMID ");
                foreach (AcStockPriceBookCustomerAs AcStockPriceBookCustomerAsAObj in Db.SqlList<AcStockPriceBookCustomerAs>(strBQueryCustomerList.ToString(), new
                {
                    strAcStockPriceBookMID = strAcStockPriceBookMID
                }).OrderBy(o => o.AcCustomerID).ToList())
                {
                    // The copy lists each property by hand, so any property left out here stays at
                    // its default in the response.
                    AcStockPriceBookCustomerAs AcStockPriceBookCustomerAsObj = new AcStockPriceBookCustomerAs();
                    AcStockPriceBookCustomerAsObj.AcStockPriceBookCustomerAsID = AcStockPriceBookCustomerAsAObj.AcStockPriceBookCustomerAsID;
                    AcStockPriceBookCustomerAsObj.AcStockPriceBookMID = AcStockPriceBookCustomerAsAObj.AcStockPriceBookMID;
                    AcStockPriceBookCustomerAsObj.AcCustomerID = AcStockPriceBookCustomerAsAObj.AcCustomerID;
                    AcStockPriceBookCustomerAsObj.IsActive = AcStockPriceBookCustomerAsAObj.IsActive;                    
                    AcStockPriceBookCustomerAsObj.CreateBy = AcStockPriceBookCustomerAsAObj.CreateBy;
                    AcStockPriceBookCustomerAsObj.CreateDate = AcStockPriceBookCustomerAsAObj.CreateDate;
                    AcStockPriceBookCustomerAsObj.EditBy = AcStockPriceBookCustomerAsAObj.EditBy;
                    AcStockPriceBookCustomerAsObj.EditDate = AcStockPriceBookCustomerAsAObj.EditDate;
                    AcStockPriceBookCustomerAsObj.Stamp = AcStockPriceBookCustomerAsAObj.Stamp;
                    AcStockPriceBookCustomerAsList.Add(AcStockPriceBookCustomerAsObj);
                }

                StringBuilder strBQueryLocationList = new StringBuilder();
                // Location assignments are filtered by the header ID only and are sorted by
                // AcLocationID.
                strBQueryLocationList.AppendLine("EXEC pfapi70090GetStockPriceBookLocationList @strAcStockPriceBookMID ");
                foreach (AcStockPriceBookLocationAs AcStockPriceBookLocationAsAObj in Db.SqlList<AcStockPriceBookLocationAs>(strBQueryLocationList.ToString(), new
                {
                    strAcStockPriceBookMID = strAcStockPriceBookMID
                }).OrderBy(o => o.AcLocationID).ToList())
                {
                    // As with customers, only the properties assigned below are carried into the
                    // response.
                    AcStockPriceBookLocationAs AcStockPriceBookLocationAsObj = new AcStockPriceBookLocationAs();
                    AcStockPriceBookLocationAsObj.AcStockPriceBookLocationAsID = AcStockPriceBookLocationAsAObj.AcStockPriceBookLocationAsID;
                    AcStockPriceBookLocationAsObj.AcStockPriceBookMID = AcStockPriceBookLocationAsAObj.AcStockPriceBookMID;
                    AcStockPriceBookLocationAsObj.AcLocationID = AcStockPriceBookLocationAsAObj.AcLocationID;
                    AcStockPriceBookLocationAsObj.IsActive = AcStockPriceBookLocationAsAObj.IsActive;
                    AcStockPriceBookLocationAsObj.CreateBy = AcStockPriceBookLocationAsAObj.CreateBy;
                    AcStockPriceBookLocationAsObj.CreateDate = AcStockPriceBookLocationAsAObj.CreateDate;
                    AcStockPriceBookLocationAsObj.EditBy = AcStockPriceBookLocationAsAObj.EditBy;
                    AcStockPriceBookLocationAsObj.EditDate = AcStockPriceBookLocationAsAObj.EditDate;
                    AcStockPriceBookLocationAsObj.Stamp = AcStockPriceBookLocationAsAObj.Stamp;
                    AcStockPriceBookLocationAsList.Add(AcStockPriceBookLocationAsObj);
                }

                // Each list starts empty, so a price book whose procedures return no rows gets an
                // empty list rather than null.
                StockPriceBookAObj.PriceBook = AcStockPriceBookMObj;
                StockPriceBookAObj.PriceBookStockList = AcStockPriceBookDList;
                StockPriceBookAObj.PriceBookCustomerList = AcStockPriceBookCustomerAsList;
                StockPriceBookAObj.PriceBookLocationList = AcStockPriceBookLocationAsList;

                StockPriceBookBAList.Add(StockPriceBookAObj);
            }

            // TotalRecords covers all matching headers, while TotalRecordsInPage is the number
            // actually in StockPriceBooks, which can be fewer than the page size on the last page.
            StockPriceBooksResponse StockPriceBooksResponseObj = new StockPriceBooksResponse
            {
                StockPriceBooks = StockPriceBookBAList,
                TotalRecords = iTotalRecords,
                TotalRecordsInPage = iTotalRecordsInPage
            };

            return StockPriceBooksResponseObj;
        }
    }
}
