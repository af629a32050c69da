/*
 * Serves an authenticated, permission-checked GET that returns one page of stock price books, each
 * bundled with its stock lines, customer assignments and location assignments. A stored procedure
 * first fetches every matching price-book header. The headers are sorted by ID in memory and the
 * requested page is sliced from them. For each header on that page, three more stored procedures
 * load its items, customers and locations, and their rows are copied into fresh objects grouped in
 * a StockPriceBook. The response carries the page plus the overall and in-page counts so callers
 * can work out further pages.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;



namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class StockPriceBooksService : Service
    {
        /// <summary>
        /// Get overwrites this field, so a request without RecordsPerPage uses whatever value the
        /// field holds at that moment, which is 20 on a fresh instance.
        /// </summary>
        private int PageCount = 20;

        [RequiredPermission("StockPriceBookList-Enquiry.GET")]
        public StockPriceBooksResponse Get(StockPriceBooks request)
        {
            // With RecordsPerPage null, PageCount stays 20; with RecordsPerPage 50, this and later
            // pages on the same instance use 50.
            PageCount = (request.RecordsPerPage ?? PageCount);

            var totalRows = 0;
            var totalRowsInPage = 0;
            // Filters left null in the request are swapped for non-null defaults, so the procedure
            // always receives a value for each parameter.
            var strRequestAcStockPriceBookMID = "";
            if (request.AcStockPriceBookMID != null)
                strRequestAcStockPriceBookMID = request.AcStockPriceBookMID;
            var strRequestAcStockID = "";
            if (request.AcStockID != null)
                strRequestAcStockID = request.AcStockID;
            // A missing EditDate is passed as 1 January 3000 rather than as null.
            var dRequestEditDate = new DateTime(3000, 1, 1);
            if (request.EditDate != null)
                dRequestEditDate = request.EditDate.Value;

            var lstStockPriceBook = new List<AcStockPriceBookM>() { };
            var AllStockPriceBook = new List<AcStockPriceBookM>() { };

            // The 120-second timeout is set on the connection before any query runs, so it covers
            // the header query and every per-book query in the loop below.
            Db.SetCommandTimeout(120);
            var sb = new StringBuilder();
            sb.AppendLine("EXEC pfapi70090GetStockPriceBook @strRequestAcStockPriceBookMID, @dRequestEditDate");

            // The anonymous object's property names must match the @ names in the EXEC text.
            // Sorting by AcStockPriceBookMID here keeps paging stable whatever order the procedure
            // returns rows in.
            AllStockPriceBook = Db.SqlList<AcStockPriceBookM>(sb.ToString()
               , new
               {
                   strRequestAcStockPriceBookMID,
                   dRequestEditDate,

               })
               .OrderBy(o => o.AcStockPriceBookMID)
               .ToList();

            // Page defaults to 1. For Page 3 with PageCount 20, Skip(40).Take(20) yields rows 41
            // to 60. A Page past the end gives an empty list. Page 0 gives Skip(-20), which LINQ
            // treats as Skip(0), so the first page comes back.
            lstStockPriceBook.AddRange(AllStockPriceBook.Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount).ToList());

            // totalRows counts every matching header before paging, while totalRowsInPage counts
            // only the slice.
            totalRows = AllStockPriceBook.Count();
            totalRowsInPage = lstStockPriceBook.Count();

            var lstPriceBook = new List<StockPriceBook>() { };

            // Each book on the page costs three more procedure calls, so a full page of 20 means
            // 61 calls in total, counting the header query.
            foreach (var data in lstStockPriceBook)
            {

                var stockPriceBook = new StockPriceBook();
                var lDBStockPriceBook = new List<AcStockPriceBookD>() { };
                var lCustomerStockPriceBook = new List<AcStockPriceBookCustomerAs>() { };
                var lLocationStockPriceBook = new List<AcStockPriceBookLocationAs>() { };



                // Only the fields listed here reach the response; any other property of the header
                // keeps its default value.
                var StockPriceBookResult = new AcStockPriceBookM()
                {
                    AcStockPriceBookMID = data.AcStockPriceBookMID,
                    AcStockPriceBookMDesc = data.AcStockPriceBookMDesc,
                    AcCompanyID = data.AcCompanyID,
                    IsApplyToAllCustomer = data.IsApplyToAllCustomer,
                    IsApplyToAllLocation = data.IsApplyToAllLocation,
                    IsActive = data.IsActive,
                    IsPriceExclusive = data.IsPriceExclusive,
                    ExtraRemark1 = data.ExtraRemark1,
                    ExtraRemark2 = data.ExtraRemark2,
                    ExtraRemark3 = data.ExtraRemark3,
                    ExtraRemark4 = data.ExtraRemark4,
                    CreateBy = data.CreateBy,
                    CreateDate = data.CreateDate,
                    EditBy = data.EditBy,
                    EditDate = data.EditDate,
                    Stamp = data.Stamp,
                };


                var AcStockPriceBookMID = data.AcStockPriceBookMID;


                var sbItemList = new StringBuilder();
                // Every book's item list is filtered by the same request-level AcStockID.
                sbItemList.AppendLine("EXEC pfapi70090GetStockPriceBookStockList @strAcStockPriceBookMID, @strRequestAcStockID ");

                // The local ID is renamed to strAcStockPriceBookMID to match the parameter name in
                // the EXEC text. Items come back ordered by ItemDisplaySeq.
                var lstItemList = Db.SqlList<AcStockPriceBookD>(sbItemList.ToString()
                    , new
                    {
                        strAcStockPriceBookMID = AcStockPriceBookMID,
                        strRequestAcStockID,

                    })
                    .OrderBy(o => o.ItemDisplaySeq)
                    .ToList();

                foreach (var Item in lstItemList)
                {
                    // Each row is copied field by field into a new object, so fields not assigned
                    // below stay at their defaults.
                    var Stock = new AcStockPriceBookD();

                    Stock.AcStockPriceBookDID = Item.AcStockPriceBookDID;
                    Stock.AcStockPriceBookMID = Item.AcStockPriceBookMID;
                    Stock.ItemNo = Item.ItemNo;
                    Stock.ItemDisplaySeq = Item.ItemDisplaySeq;
                    Stock.AcCompanyID = Item.AcCompanyID;
                    Stock.AcStockID = Item.AcStockID;
                    Stock.AcStockUOMID = Item.AcStockUOMID;
                    Stock.ItemRemark1 = Item.ItemRemark1;
                    Stock.PriceBookPrice = Item.PriceBookPrice;
                    Stock.PriceBookIsTaxInclusive = Item.PriceBookIsTaxInclusive;
                    Stock.CreateBy = Item.CreateBy;
                    Stock.CreateDate = Item.CreateDate;
                    Stock.EditBy = Item.EditBy;
                    Stock.EditDate = Item.EditDate;
                    Stock.Stamp = Item.Stamp;

                    lDBStockPriceBook.Add(Stock);
                }

                var sbCustomerList = new StringBuilder();
                sbCustomerList.AppendLine("EXEC pfapi70090GetStockPriceBookCustomerList @strAcStockPriceBookMID ");

                // Customer assignments take no stock filter and are ordered by AcCustomerID.
                var lstCustomerStockPrice = Db.SqlList<AcStockPriceBookCustomerAs>(sbCustomerList.ToString()
                    , new
                    {
                        strAcStockPriceBookMID = AcStockPriceBookMID

                    })
                    .OrderBy(o => o.AcCustomerID)
                    .ToList();

                foreach (var Customer in lstCustomerStockPrice)
                {
                    var CustomerPriceAs = new AcStockPriceBookCustomerAs();

                    CustomerPriceAs.AcStockPriceBookCustomerAsID = Customer.AcStockPriceBookCustomerAsID;
                    CustomerPriceAs.AcStockPriceBookMID = Customer.AcStockPriceBookMID;
                    CustomerPriceAs.AcCustomerID = Customer.AcCustomerID;

                    CustomerPriceAs.IsActive = Customer.IsActive;
                    CustomerPriceAs.CreateBy = Customer.CreateBy;
                    CustomerPriceAs.CreateDate = Customer.CreateDate;
                    CustomerPriceAs.EditBy = Customer.EditBy;
                    CustomerPriceAs.EditDate = Customer.EditDate;
                    CustomerPriceAs.Stamp = Customer.Stamp;

                    lCustomerStockPriceBook.Add(CustomerPriceAs);
                }

                var sbLocationtList = new StringBuilder();
                sbLocationtList.AppendLine("EXEC pfapi70090GetStockPriceBookLocationList @strAcStockPriceBookMID ");

                // Location assignments follow the same pattern as customers, ordered by
                // AcLocationID.
                var lstLocationtStockPriceBook = Db.SqlList<AcStockPriceBookLocationAs>(sbLocationtList.ToString()
                    , new
                    {
                        strAcStockPriceBookMID = AcStockPriceBookMID

                    })
                    .OrderBy(o => o.AcLocationID)
                    .ToList();

                foreach (var Location in lstLocationtStockPriceBook)
                {
                    var LocationPriceAs = new AcStockPriceBookLocationAs();

                    LocationPriceAs.AcStockPriceBookLocationAsID = Location.AcStockPriceBookLocationAsID;
                    LocationPriceAs.AcStockPriceBookMID = Location.AcStockPriceBookMID;
                    LocationPriceAs.AcLocationID = Location.AcLocationID;

                    LocationPriceAs.IsActive = Location.IsActive;
                    LocationPriceAs.CreateBy = Location.CreateBy;
                    LocationPriceAs.CreateDate = Location.CreateDate;
                    LocationPriceAs.EditBy = Location.EditBy;
                    LocationPriceAs.EditDate = Location.EditDate;
                    LocationPriceAs.Stamp = Location.Stamp;

                    lLocationStockPriceBook.Add(LocationPriceAs);
                }

                // The header and its three lists are attached here, after all three queries for
                // this book have finished.
                stockPriceBook.PriceBook = StockPriceBookResult;
                stockPriceBook.PriceBookStockList = lDBStockPriceBook;
                stockPriceBook.PriceBookCustomerList = lCustomerStockPriceBook;
                stockPriceBook.PriceBookLocationList = lLocationStockPriceBook;


                lstPriceBook.Add(stockPriceBook);


            }

            // On the last page TotalRecordsInPage can be smaller than PageCount; on a page past
            // the end it is 0 while TotalRecords still gives the full count.
            return new StockPriceBooksResponse
            {
                StockPriceBooks = lstPriceBook,
                TotalRecords = totalRows,
                TotalRecordsInPage = totalRowsInPage,
            };
        }
    }
}
