/*
 * Builds a customer's sales orders together with their detail lines. A stored procedure returns
 * the order headers filtered by customer, department, currency and start date, and the result is
 * optionally cut to one page in memory. A second query then loads every detail row whose order ID
 * is among those headers. The details are grouped by order ID and attached to their header, so the
 * order and count of results follow the procedure's rows.
 */
using SelreVik.ServiceModel;
using ServiceStack.OrmLite;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using ServiceStack.Configuration;
using SelreVik.ServiceModel.Types;
using ServiceStack;

namespace SelreVik.ServiceInterface
{
	public class CustomerSalesOrdersService : Service
	{
		/// <summary>
		/// Page size, applied only when the request names a page.
		/// </summary>
		const int PageCount = 20;
		public CustomerSalesOrdersService()
		{

		}


        //Fetches customer SalesOrders Purchase History including DocumentHeaders with a matching DocumentDetail
        public CustomerSalesOrdersResponse Get(CustomerSalesOrders request)
        {

            // Fallback start date when the request has none; unset string filters are likewise
            // passed as empty strings, not nulls.
            DateTime fromDate = new DateTime(1899, 1, 2);
            string acCustomerID = "";
            string departmentID = "";
            string accCurrencyID = "";

            if (request.AcCustomerID != null)
            {
                acCustomerID = request.AcCustomerID;
            }
            if (request.DepartmentID != null)
            {
                departmentID = request.DepartmentID;
            }
            if (request.AccCurrencyID != null) {
                accCurrencyID = request.AccCurrencyID;
            }
            // An unset DateTime formats as 00010101, so the default value keeps the fallback date.
            if (request.FromDate != null && !request.FromDate.ToString("yyyyMMdd").Equals("00010101"))
            {
                fromDate = request.FromDate;
            }

            List<AcCusSalesOrderM> orders;


            IDbDataParameter acCustomerIDParam = Db.CreateParam("AcCustomerID", acCustomerID, null, DbType.String);
            IDbDataParameter departmentIDParam = Db.CreateParam("DepartmentID", departmentID, null, DbType.String);
            IDbDataParameter accCurrencyIDParam = Db.CreateParam("AccCurrencyID", accCurrencyID, null, DbType.String);
            IDbDataParameter fromDateParam = Db.CreateParam("FromDate", fromDate, null, DbType.DateTime);


            // When Page is set, only that page of PageCount orders is returned.
            if (request.Page != null)
            {
                // Paging happens after the full result comes back from the procedure. For example,
                // Page 3 skips 40 rows and takes 20, while Page 1 or lower yields the first 20,
                // since a zero or negative Skip skips nothing.
                orders = Db.SqlList<AcCusSalesOrderM>("EXEC dbo.pfapi80060CustomerSODeliveryHistory @AcCustomerID, @DepartmentID, @AccCurrencyID, @FromDate", new IDbDataParameter[] { acCustomerIDParam, departmentIDParam, accCurrencyIDParam, fromDateParam })
                    .Skip(((int)request.Page - 1) * PageCount).Take(PageCount).ToList();
            }
            else
            {
                orders = Db.SqlList<AcCusSalesOrderM>("EXEC dbo.pfapi80060CustomerSODeliveryHistory @AcCustomerID, @DepartmentID, @AccCurrencyID, @FromDate", new IDbDataParameter[] { acCustomerIDParam, departmentIDParam, accCurrencyIDParam, fromDateParam });
            }

            //extract all order id's
            var ordersIDs = from t in orders select t.AcCusSalesOrderMID;

            List<AcCusSalesOrderD> orderDetails;
            //fetch DocDetails that matches by Order Ids.
            if (request.Page != null)
            {
                // Only details for the headers kept above are read, so a paged request loads just
                // that page's details.
                orderDetails = Db.Select<AcCusSalesOrderD>(Db.From<AcCusSalesOrderD>().Where(s => Sql.In(s.AcCusSalesOrderMID, ordersIDs)));
            }
            else
            {
                orderDetails = Db.Select<AcCusSalesOrderD>(Db.From<AcCusSalesOrderD>().Where(s => Sql.In(s.AcCusSalesOrderMID, ordersIDs)));
            }
            // Orders with no detail rows get an empty list, because a lookup returns an empty
            // sequence for a missing key.
            var orderDetailsLookup = orderDetails.ToLookup(t => t.AcCusSalesOrderMID);
            var customerSalesOrders = orders.Select(o => new CustomerSalesOrder
            {
                DocumentHeader = o,
                DocumentDetails = orderDetailsLookup[o.AcCusSalesOrderMID].ToList()
            }).ToList();
            return new CustomerSalesOrdersResponse { CustomerSalesOrder = customerSalesOrders };
        }
    }

}
