/*
 * Response DTO that holds a list of currency sales orders. Through IHasResponseStatus,
 * ServiceStack writes error details into ResponseStatus, and the constructor starts the list empty
 * so a search with no matches serializes as an empty array.
 */
using System.Collections.Generic;
using System.Web;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    //response

    public class CustomerSalesOrdersSimple_Currency_Response : IHasResponseStatus
    {
        public CustomerSalesOrdersSimple_Currency_Response()
        {
            ResponseStatus = new ResponseStatus();
            SalesOrders = new List<CustomerSalesOrderSimple_Currency>();
        }

        public List<CustomerSalesOrderSimple_Currency> SalesOrders { set; get; }
        public ResponseStatus ResponseStatus { get; set; }
    }

}
