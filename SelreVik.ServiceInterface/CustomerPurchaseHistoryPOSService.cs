/*
 * Fetches one customer's point-of-sale purchase history by running a stored procedure and
 * returning its rows unchanged. The authenticated caller needs the enquiry permission, and the
 * customer ID is passed as an explicitly typed string parameter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;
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
    public class CustomerPurchaseHistoryPOSService : Service
    {

        [RequiredPermission("CustomerPurchaseHistoryPOS-Enquiry.GET")]
        public CustomerPurchasesHistoryPOSResponse Get(CustomerPurchasesHistoryPOS request)
        {

        
            List<CustomerPurchaseHistoryPOS> lsCustomerPurchaseHistoryPOS = new List<CustomerPurchaseHistoryPOS>();
            // A missing customer ID becomes an empty string, so the procedure always receives a
            // non-null string argument.
            string tempAcCustomerID = "";

            if (request.AcCustomerID != null)
            {
                tempAcCustomerID = request.AcCustomerID;
            }


            var dbCustomer = Db.CreateParam("AcCustomerID", tempAcCustomerID, null, DbType.String);
  
            // The 300-second timeout covers this procedure only.
            Db.SetCommandTimeout(300);
            lsCustomerPurchaseHistoryPOS = Db.SqlList<CustomerPurchaseHistoryPOS>($"EXEC dbo.pfapi70011POSGetCustomerPurchaseHistory @AcCustomerID", dbCustomer); // require to explicit set dbtype = DbType.String, because the length of argument member will exceed the limit

            return new CustomerPurchasesHistoryPOSResponse
            {
             
                CustomerPurchaseHistoryPOS = lsCustomerPurchaseHistoryPOS

            };

        }
    }
}
