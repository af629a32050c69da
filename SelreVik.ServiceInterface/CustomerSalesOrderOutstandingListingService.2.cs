/*
 * Lists a customer's outstanding sales orders, optionally filtered by date, one page at a time.
 * The stored procedure returns flat detail rows. The handler groups these by sales order master id
 * into a header with its detail lines, then applies paging to the groups rather than to the rows.
 * The response carries the total number of distinct orders and the number of orders on the
 * returned page.
 */
using System;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;
using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.Text;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class CustomerSalesOrderOutstandingListingService : Service
    {
        /// <summary>
        /// Default page size, used when the request gives no RecordsPerPage; the handler overwrites
        /// it on each call.
        /// </summary>
        private int PageCount = 20;
        // GET -> Read | Outstanding SO Listing By Customer 
        [RequiredPermission("CustomerSalesOrderOutstandingListing-Enquiry.GET")]
        public CustomerSalesOrderOutstandingListingResponse Get(CustomerSalesOrderOutstandingListing request)
        {
            PageCount = request.RecordsPerPage ?? PageCount;
            int totalRecords = 0;
            int totalPage = 0;
            // When the caller gives no DateFrom, 1899-01-01 is sent to the procedure.
            DateTime dateFrom = new DateTime(1899, 1, 1);
            if (request.DateFrom != null)
            {
                dateFrom = request.DateFrom.Value;
            }
            // When the caller gives no DateTo, 3000-01-01 is sent to the procedure.
            DateTime dateTo = new DateTime(3000, 1, 1);
            if (request.DateTo != null)
            {
                dateTo = request.DateTo.Value;
            }

            var result = Db.SqlList<CustomerSalesOrderListingDetail>(
                "EXEC pfapi71660GetCustomerSalesOrderOutstandingListing @AcCustomerID, @DateFrom, @DateTo",
                new
                {
                    AcCustomerID = request.AcCustomerID,
                      DateFrom = dateFrom,
                       DateTo = dateTo
                });

            if (result.Any())
            {
                // Counts distinct orders, not rows: three detail rows under two master ids give a
                // total of 2.
                totalRecords = result
                    .GroupBy(o => o.AcCusSalesOrderMID)
                    .Count();
            }
            else
            {
                // When no rows come back, the response keeps its default values, with no list and
                // zero totals.
                return new CustomerSalesOrderOutstandingListingResponse();  // return empty if no record found
            }
            var responsePage = request.Page ?? 1;
            // Page size is RecordsPerPage when given, otherwise 20.
            var pageSize = request.RecordsPerPage ?? PageCount;


            // GroupBy keeps groups in the order their keys first appear, so the page order follows
            // the procedure's row order. Header fields are taken from the first row of each group.
            var GroupResult = result
                .GroupBy(o => o.AcCusSalesOrderMID)
                .Select(g => new pfapi71660GetCustomerSalesOrderOutstandingListing
                {
                    DocumentHeader = new CustomerSalesOrderListingM
                    {
                        AcCusSalesOrderMID = g.Key,
                        AcCustomerID = g.First().AcCustomerID,
                        DocumentDate = g.First().DocumentDate,
                        AcLocationID    = g.First().AcLocationID
                    },
                    DocumentDetails = g.Select(d => new CustomerSalesOrderListingD
                    {
                        AcCusSalesOrderDID = d.AcCusSalesOrderDID,
                        AcCusSalesOrderMID = d.AcCusSalesOrderMID,
                        ItemNo = d.ItemNo,
                        AcStockID = d.AcStockID,
                        AcStockUOMID = d.AcStockUOMID,
                        ItemQuantity = d.ItemQuantity,
                        TotalMatchQuantity = d.TotalMatchQuantity,
                        ItemBalanceQuantity = d.ItemBalanceQuantity
                    }).ToList()
                })
                // Pagination applied here on custom grouped list
                .Skip(pageSize * (responsePage - 1))
                .Take(pageSize)
                .ToList();

            //  Count pagination results
            totalPage = GroupResult.Count();


            // Return response with pagination info
            return new CustomerSalesOrderOutstandingListingResponse
            {
                CustomerSalesOrderOutstandingListing = GroupResult,
                TotalRecords = totalRecords,
                TotalRecordsInPage = totalPage
            };
        }
    }
}
