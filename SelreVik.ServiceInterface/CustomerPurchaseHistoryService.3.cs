/*
 * Returns a customer's purchase history by running a stored procedure with the customer ID and a
 * start date. When the request leaves either value unset, it passes an empty ID or a fixed early
 * date instead.
 */
using SelreVik.ServiceModel;
using ServiceStack.OrmLite;
using System;
using System.Collections.Generic;
using System.Data;
using ServiceStack.Configuration;
using SelreVik.ServiceModel.Types;
using ServiceStack;

namespace SelreVik.ServiceInterface
{
    public class CustomerPurchaseHistoryService : Service
    {

        public CustomerPurchasesHistoryResponse Get(CustomerPurchasesHistory request)
        {
            List<SelreVik.ServiceModel.Types.CustomerPurchaseHistory> customerSalesHistory = null;
            // Used when the request carries no usable date, so the procedure always receives a
            // concrete lower bound.
            DateTime fromDate = new DateTime(1899, 1, 1);
            string accCustomerID = "";
            if (request.AcCustomerID != null)
            {
                accCustomerID = request.AcCustomerID;
            }
            // An unset DateTime formats as 00010101, so this test treats the default value as
            // absent and keeps the fallback date.
            if (request.FromDate != null && !request.FromDate.ToString("yyyyMMdd").Equals("00010101"))
            {
                fromDate = request.FromDate;
            }
            // Values are passed as typed parameters rather than being joined into the SQL text.
            IDbDataParameter acCustomerIDParam = Db.CreateParam("AcCustomerID", accCustomerID, null, DbType.String);
            IDbDataParameter fromDateParam = Db.CreateParam("FromDate", fromDate, null, DbType.DateTime);
            customerSalesHistory = Db.SqlList<SelreVik.ServiceModel.Types.CustomerPurchaseHistory>("EXEC dbo.pfapi70010CustomerPurchaseHistory @AcCustomerID, @FromDate", new IDbDataParameter[] { acCustomerIDParam, fromDateParam });
            return new CustomerPurchasesHistoryResponse { CustomerPurchaseHistory = customerSalesHistory };
        }
    }

}
