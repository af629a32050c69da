/*
 * Serves a GET enquiry that returns a customer's purchase history from a given date, by running
 * pfapi70010CustomerPurchaseHistory with two typed parameters. A missing customer ID is sent as an
 * empty string and an unset date as 1 January 1899, so the procedure always receives both values.
 */
using System;
using System.Collections.Generic;
using ServiceStack;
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
            var CustomerPurchasesHistory = new List<CustomerPurchaseHistory>();
            var fromDate = new DateTime(1899, 1, 1);
            string acCustomerID = "";

            if (request.AcCustomerID != null)
            {
                acCustomerID = request.AcCustomerID;
            }

            // An unset DateTime is DateTime.MinValue, which formats as 00010101; only a real date
            // replaces the 1899 floor.
            if (!request.FromDate.ToString("yyyyMMdd").Equals("00010101"))
            {
                fromDate = request.FromDate;
            }

            var param_AcCustomerID = Db.CreateParam("AcCustomerID", acCustomerID, System.Data.DbType.String);
            var param_FromDate = Db.CreateParam("FromDate", fromDate, System.Data.DbType.DateTime);

            CustomerPurchasesHistory = Db.SqlList<CustomerPurchaseHistory>(
                    "EXEC dbo.pfapi70010CustomerPurchaseHistory @AcCustomerID, @FromDate",
                    param_AcCustomerID,
                    param_FromDate
                );

            return new CustomerPurchasesHistoryResponse
            {
                CustomerPurchaseHistory = CustomerPurchasesHistory
            };
        }
    }
}
