/*
 * Lists a customer's outstanding sales orders within a date range, one page at a time. A stored
 * procedure returns flat rows with one row per order line. The code groups these rows by order ID
 * into a header with its details, then pages over the orders and not over the rows. The total is
 * the number of distinct orders, so a client can work out how many pages there are.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;
using System.Linq;
using System.Security.Cryptography;
using ServiceStack.IO;
using ServiceStack.Auth;
using ServiceStack.Logging;
using ServiceStack.Web;
using ServiceStack.Host;
using SelreVik.Helpers;
using ServiceStack.Host.Handlers;
using ServiceStack.Messaging.Redis;
using System.Linq.Expressions;
namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class CustomerSalesOrderOutstandingListingService : Service
    {
        /// <summary>
        /// Default page size. It is overwritten on each request that supplies RecordsPerPage.
        /// </summary>
        private int PageCount = 20;

        [RequiredPermission("CustomerSalesOrderOutstandingListing-Enquiry.GET")]
        public CustomerSalesOrderOutstandingListingResponse Get(CustomerSalesOrderOutstandingListing request)
        {

            PageCount = request.RecordsPerPage ?? PageCount;

            int totalRecords = 0;
            int totalRecordsInPage = 0;

            // With no dates supplied, the range runs from 1899 to 3000, so the procedure filters
            // by customer only.
            DateTime DateFrom = new DateTime(1899, 01, 01);
            if (request.DateFrom != null) DateFrom = request.DateFrom.Value;

            DateTime DateTo = new DateTime(3000, 01, 01);
            if (request.DateTo != null) DateTo = request.DateTo.Value;

            List<CustomerSalesOrderListingDetail> lsResult = Db.SqlList<CustomerSalesOrderListingDetail>("EXEC pfapi71660GetCustomerSalesOrderOutstandingListing @AcCustomerID, @DateFrom, @DateTo"
                , new
                {
                    AcCustomerID = request.AcCustomerID,
                    DateFrom = DateFrom,
                    DateTo = DateTo,
                  
                });

            // With no rows, the response carries no list and leaves its totals at their defaults.
            if (!lsResult.Any()) return new CustomerSalesOrderOutstandingListingResponse();

         
            // Counts orders, not rows. For example, 45 line rows spread over 12 order IDs give a
            // total of 12.
            totalRecords = lsResult.GroupBy(o => o.AcCusSalesOrderMID).Count();           

            int currentPage = request.Page ?? 1;
            int recordsPerPage = request.RecordsPerPage ?? PageCount;


            // Header fields come from the first row of each group, so they are assumed to be the
            // same on every line of an order. Paging then works on whole orders. For example, page
            // 3 at 20 per page skips 40 orders and takes up to 20. A page of 0 or below gives a
            // negative skip, which LINQ treats as no skip.
            List<pfapi71660GetCustomerSalesOrderOutstandingListing> lsResult2 = lsResult
                   .GroupBy(o => o.AcCusSalesOrderMID)
                   .Select(g => new pfapi71660GetCustomerSalesOrderOutstandingListing()
                   {
                       DocumentHeader = new CustomerSalesOrderListingM
                       {
                           AcCusSalesOrderMID = g.Key,
                           AcCustomerID = g.First().AcCustomerID,                          
                           DocumentDate = g.First().DocumentDate,
                           AcLocationID = g.First().AcLocationID,
                         
                       },

                       DocumentDetails = g.Select(d => new CustomerSalesOrderListingD
                       {
                           AcCusSalesOrderDID = d.AcCusSalesOrderDID,
                           AcCusSalesOrderMID = d.AcCusSalesOrderMID,
                           ItemNo = d.ItemNo,
                           AcStockID = d.AcStockID,
                           AcStockUOMID = d.AcStockUOMID,
                           ItemQuantity =d.ItemQuantity,
                           TotalMatchQuantity = d.TotalMatchQuantity,
                           ItemBalanceQuantity = d.ItemBalanceQuantity,
                        
                       }).ToList()
                   })
                   .Skip((currentPage - 1) * PageCount)
                   .Take(PageCount)          // take that many items
                   .ToList();

            // Can be less than the page size on the last page, and is 0 past the end.
            totalRecordsInPage = lsResult2.Count();

        
            return new CustomerSalesOrderOutstandingListingResponse
            {
                CustomerSalesOrderOutstandingListing = lsResult2,
                TotalRecords = totalRecords,
                TotalRecordsInPage = totalRecordsInPage,
            };


        }
    }
}
