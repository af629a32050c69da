/*
 * Returns a customer's purchase history from a stored procedure, filtered by customer and start
 * date. A missing customer is sent as an empty string. An unset date is sent as 1899-01-01.
 */
using Microsoft.VisualBasic;
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Data;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class CustomerPurchaseHistoryService : Service
    {

        [RequiredPermission("CustomerPurchaseHistory-Enquiry.GET")]
        public CustomerPurchasesHistoryResponse Get(CustomerPurchasesHistory request)
        {
            List<CustomerPurchaseHistory> result = null;

            // Fallback lower bound, used when the request carries no FromDate.
            DateTime LeaseUseFromDate = new DateTime(1899, 1, 1);

            string AcCustomerID = "";

            if (request.AcCustomerID != null)
            {
                AcCustomerID = request.AcCustomerID;
            }

            // An unset DateTime is 0001-01-01, which formats as "00010101". Any other date
            // replaces the fallback.
            if (request.FromDate.ToString("yyyyMMdd") != "00010101")
            {
                LeaseUseFromDate = request.FromDate;
            }

            var param_AcCustomerID = Db.CreateParam("AcCustomerID", AcCustomerID, null, DbType.String);
            var param_FromDate = Db.CreateParam("FromDate", LeaseUseFromDate, null, DbType.DateTime);

            // The procedure's rows are returned unchanged, with no paging or counts.
            result = Db.SqlList<CustomerPurchaseHistory>("EXEC dbo.pfapi70010CustomerPurchaseHistory @AcCustomerID, @FromDate",
                new[] { param_AcCustomerID, param_FromDate });

            return new CustomerPurchasesHistoryResponse
            {
                CustomerPurchaseHistory = result
            };
        }
    }
}
