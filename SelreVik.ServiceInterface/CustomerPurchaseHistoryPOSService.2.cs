/*
 * Returns a customer's POS purchase history from the database. The single Get handler runs a
 * stored procedure with the customer id from the request and wraps the rows it returns in a
 * response object, without any paging or grouping.
 */
using System.Data;
using System.Net.Http;
using ServiceStack;
using ServiceStack.OrmLite;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Windows.Forms;
using ServiceStack.Text;
using SelreVik;
using SelreVik.ServiceInterface;
using SelreVik.ServiceModel;
using Microsoft.VisualBasic;
using System.Xml.XPath;

using Microsoft.VisualBasic.FileIO;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using SelreVik.ServiceModel.Types;


namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class CustomerPurchaseHistoryPOSService : Service
    {
        // GET -> Read  | pfapi70011POSGetCustomerPurchaseHistory
        [RequiredPermission("CustomerPurchaseHistoryPOS-Enquiry.GET")]
        public CustomerPurchasesHistoryPOSResponse Get(CustomerPurchasesHistoryPOS request)
        {
            List<CustomerPurchaseHistoryPOS> purchaseHistory = null;

            // Use the request's customer id
            string customerId = "";
            // A missing customer id becomes an empty string, so the stored procedure always gets a
            // non-null string parameter.
            if (request.AcCustomerID != null)
            {
                customerId = request.AcCustomerID;
            }

            var sqlParams = new IDbDataParameter[]
            {

                Db.CreateParam("AcCustomerID", customerId, dbType: DbType.String)
            };
            // Raises the command timeout to 300 seconds for this call only, so a slow history
            // query is not cut short by the default timeout.
            Db.SetCommandTimeout(300);
            purchaseHistory = Db.SqlList<CustomerPurchaseHistoryPOS>(
                "EXEC dbo.pfapi70011POSGetCustomerPurchaseHistory @AcCustomerID",
                sqlParams
            );

            // The list is passed through exactly as the procedure returned it, in its row order.
            return new CustomerPurchasesHistoryPOSResponse
            {
                CustomerPurchaseHistoryPOS = purchaseHistory
            };
        }
    }




}
