/*
 * Request and response DTOs for a ServiceStack POST that creates a currency customer sales order.
 * The route has no path variables, so the whole order, key included, travels in the request body.
 * The response starts with an empty order and a ResponseStatus, so serializing it never meets a
 * null for either.
 */
using System.Runtime.Serialization;
using System.Web;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerSalesOrders/Currency/simple",
            Verbs = "POST",
            Summary = "Create a record for Customer Sales Order",
            Notes = "AcCusSalesOrderMID is a primary key"
        )]
    public class CreateCustomerSalesOrderSimple_Currency
    {
        /// <summary>
        /// The full order to create. If the body omits it, this stays null, because no constructor
        /// initialises it.
        /// </summary>
        public CustomerSalesOrderSimple_Currency CustomerSalesOrder { get; set; }

    }

    public class CreateCustomerSalesOrderSimple_Currency_Response
    {
        public CreateCustomerSalesOrderSimple_Currency_Response()
        {
            CustomerSalesOrder = new CustomerSalesOrderSimple_Currency();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerSalesOrderSimple_Currency CustomerSalesOrder { set; get; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
