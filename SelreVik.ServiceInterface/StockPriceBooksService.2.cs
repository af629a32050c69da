/*
 * Serves an authenticated GET that returns one page of stock price books, each with its stock
 * lines, customer assignments and location assignments. One stored procedure returns every
 * matching header. The headers are sorted by ID and a single page is cut out in memory. Then, for
 * each header on that page, three more procedures load its child rows, which are copied into new
 * objects and attached to the book. The response pairs the page with the unpaged total and the
 * count on the page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;
using System.Text;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class StockPriceBooksService : Service
    {
        /// <summary>
        /// Default page size of 20, overwritten at the start of each request.
        /// </summary>
        int PageCount = 20;
        [RequiredPermission("StockPriceBookList-Enquiry.GET")]
        public StockPriceBooksResponse Get(StockPriceBooks request)
        {
            // A null RecordsPerPage keeps the current value; for example, 50 gives pages of 50. A
            // value of 0 makes Take return nothing, so the page is empty while TotalRecords still
            // counts every header.
            this.PageCount = request.RecordsPerPage.GetValueOrDefault(this.PageCount);

            var i_iTotalRecordCount = 0;
            var i_iTotalRecordCountInPage = 0;
            
            // A null header ID is passed to the procedure as an empty string, never as null.
            var RequestAcStockPriceBookMID = "";
            if (request.AcStockPriceBookMID != null) { RequestAcStockPriceBookMID = request.AcStockPriceBookMID; }

            // The stock ID filter is only used by the stock line query inside the loop, not by the
            // header query.
            var RequestAcStockID = "";
            if (request.AcStockID != null) { RequestAcStockID = request.AcStockID; }

            // When the request has no EditDate, this fixed year-3000 date is sent as the edit date
            // parameter instead.
            DateTime RequestEditDate = new DateTime(3000, 01, 01);
            if (request.EditDate.HasValue) { RequestEditDate = request.EditDate.Value; }

            var ret = new List<AcStockPriceBookM>();
            var retPage = new List<AcStockPriceBookM>();
            // Allows up to 120 seconds for the commands on this connection.
            Db.SetCommandTimeout(120);

            var qry = new StringBuilder();
            qry.AppendLine(@"EXEC pfapi70090GetStockPriceBook @strRequestAcStockPriceBookMID, @dRequestEditDate");
            // Every matching header is fetched and sorted by ID before any paging, so each call
            // reads the full set however small the page.
            retPage = Db.SqlList<AcStockPriceBookM>(qry.ToString(), new { strRequestAcStockPriceBookMID = RequestAcStockPriceBookMID, dRequestEditDate = RequestEditDate }).OrderBy(o => o.AcStockPriceBookMID).ToList();
            // The page is 1-based and defaults to 1. For Page 3 with 20 per page, Skip(40) returns
            // rows 41 to 60. A Page of 0 or less gives a negative skip, which Skip treats as none,
            // so the first page comes back.
            ret.AddRange(retPage.Skip(((request.Page.GetValueOrDefault(1)) - 1) * this.PageCount).Take(this.PageCount).ToList());

            // TotalRecords counts every header before paging; TotalRecordsInPage counts only the
            // slice.
            i_iTotalRecordCount = retPage.Count;
            i_iTotalRecordCountInPage = ret.Count;

            var R_Ret = new List<StockPriceBook>();
            // Each header on the page triggers three more procedure calls, so a page of 20 makes
            // 60 extra round trips.
            foreach(var o in ret)
            {
                var item = new StockPriceBook();
                var lstPBStockD = new List<AcStockPriceBookD>();
                var lstPBCustomerAs = new List<AcStockPriceBookCustomerAs>();
                var lstPBLocationAs = new List<AcStockPriceBookLocationAs>();

                // The header is copied field by field into a new object instead of reusing the
                // queried row.
                var PBM = new AcStockPriceBookM();
                PBM.AcStockPriceBookMID = o.AcStockPriceBookMID;
                PBM.AcStockPriceBookMDesc = o.AcStockPriceBookMDesc;
                PBM.AcCompanyID = o.AcCompanyID;
                PBM.IsApplyToAllCustomer = o.IsApplyToAllCustomer;
                PBM.IsApplyToAllLocation = o.IsApplyToAllLocation;
                PBM.IsActive = o.IsActive;
                PBM.IsPriceExclusive = o.IsPriceExclusive;
                PBM.ExtraRemark1 = o.ExtraRemark1;
                PBM.ExtraRemark2 = o.ExtraRemark2;
                PBM.ExtraRemark3 = o.ExtraRemark3;
                PBM.ExtraRemark4 = o.ExtraRemark4;
                PBM.CreateBy = o.CreateBy;
                PBM.CreateDate = o.CreateDate;
                PBM.EditBy = o.EditBy;
                PBM.EditDate = o.EditDate;
                PBM.Stamp = o.Stamp;

                // The header's ID keys all three child queries below.
                string RequestAcStockPriceBookMID2 = o.AcStockPriceBookMID;

                //get PB StockD
                var qry2 = new StringBuilder();
                // Stock lines are limited by both the header ID and the request's stock ID, then
                // ordered by ItemDisplaySeq.
                qry2.AppendLine(@"EXEC pfapi70090GetStockPriceBookStockList @strAcStockPriceBookMID, @strRequestAcStockID ");
                foreach(var pbstockd in Db.SqlList<AcStockPriceBookD>(qry2.ToString(), new { strAcStockPriceBookMID = RequestAcStockPriceBookMID2, strRequestAcStockID = RequestAcStockID }).OrderBy(o2 => o2.ItemDisplaySeq).ToList())
                {
                    var row = new AcStockPriceBookD();
                    row.AcStockPriceBookDID = pbstockd.AcStockPriceBookDID;
                    row.AcStockPriceBookMID = pbstockd.AcStockPriceBookMID;
                    row.ItemNo = pbstockd.ItemNo;
                    row.ItemDisplaySeq = pbstockd.ItemDisplaySeq;
                    row.AcCompanyID = pbstockd.AcCompanyID;
                    row.AcStockID = pbstockd.AcStockID;
                    row.AcStockUOMID = pbstockd.AcStockUOMID;
                    row.ItemRemark1 = pbstockd.ItemRemark1;
                    row.PriceBookPrice = pbstockd.PriceBookPrice;
                    row.PriceBookIsTaxInclusive = pbstockd.PriceBookIsTaxInclusive;
                    row.CreateBy = pbstockd.CreateBy;
                    row.CreateDate = pbstockd.CreateDate;
                    row.EditBy = pbstockd.EditBy;
                    row.EditDate = pbstockd.EditDate;
                    row.Stamp = pbstockd.Stamp;

                    lstPBStockD.Add(row);
                }
                //get PBCustomerAs
                var qry3 = new StringBuilder();
                qry3.AppendLine(@"EXEC pfapi70090GetStockPriceBookCustomerList @strAcStockPriceBookMID ");
                // Customer assignments for this header, ordered by AcCustomerID.
                foreach (var pbCustomerAs in Db.SqlList<AcStockPriceBookCustomerAs>(qry3.ToString(), new { strAcStockPriceBookMID = RequestAcStockPriceBookMID2 }).OrderBy(o2 => o2.AcCustomerID).ToList())
                {
                    var row = new AcStockPriceBookCustomerAs();
                    row.AcStockPriceBookCustomerAsID = pbCustomerAs.AcStockPriceBookCustomerAsID;
                    row.AcStockPriceBookMID = pbCustomerAs.AcStockPriceBookMID;
                    row.AcCustomerID = pbCustomerAs.AcCustomerID;
                    row.IsActive = pbCustomerAs.IsActive;
                    row.CreateBy = pbCustomerAs.CreateBy;
                    row.CreateDate = pbCustomerAs.CreateDate;
                    row.EditBy = pbCustomerAs.EditBy;
                    row.EditDate = pbCustomerAs.EditDate;
                    row.Stamp = pbCustomerAs.Stamp;

                    lstPBCustomerAs.Add(row);
                }
                //get PBLocationAs
                var qry4 = new StringBuilder();
                qry4.AppendLine(@"EXEC pfapi70090GetStockPriceBookLocationList @strAcStockPriceBookMID ");
                // Location assignments for this header, ordered by AcLocationID.
                foreach (var pbLocationAs in Db.SqlList<AcStockPriceBookLocationAs>(qry4.ToString(), new { strAcStockPriceBookMID = RequestAcStockPriceBookMID2 }).OrderBy(o2 => o2.AcLocationID).ToList())
                {
                    var row = new AcStockPriceBookLocationAs();
                    row.AcStockPriceBookLocationAsID = pbLocationAs.AcStockPriceBookLocationAsID;
                    row.AcStockPriceBookMID = pbLocationAs.AcStockPriceBookMID;
                    row.AcLocationID = pbLocationAs.AcLocationID;
                    row.IsActive = pbLocationAs.IsActive;
                    row.CreateBy = pbLocationAs.CreateBy;
                    row.CreateDate = pbLocationAs.CreateDate;
                    row.EditBy = pbLocationAs.EditBy;
                    row.EditDate = pbLocationAs.EditDate;
                    row.Stamp = pbLocationAs.Stamp;

                    lstPBLocationAs.Add(row);
                }

                // A header with no child rows still gets empty lists, not null.
                item.PriceBook = PBM;
                item.PriceBookStockList = lstPBStockD;
                item.PriceBookCustomerList = lstPBCustomerAs;
                item.PriceBookLocationList = lstPBLocationAs;
                R_Ret.Add(item);
            }

            return new StockPriceBooksResponse { StockPriceBooks = R_Ret, TotalRecords = i_iTotalRecordCount, TotalRecordsInPage = i_iTotalRecordCountInPage };
        }
    }
}
