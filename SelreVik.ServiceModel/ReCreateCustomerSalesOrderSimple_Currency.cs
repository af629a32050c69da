/*
 * Request and response DTOs for a ServiceStack POST that recreates a currency customer sales
 * order. The order to replace is named in the route path, and the new order content comes in the
 * body. The response starts with an empty order and a ResponseStatus, so neither is null before
 * the handler fills them.
 */
using ServiceStack;
using SelreVik.ServiceModel.Types;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerSalesOrders/Currency/simple/recreate/{AcCusSalesOrderMID}",
            Verbs = "POST",
            Summary = "Re-Create Customer Sales Order.",
            Notes = "AcCusSalesOrderMID is a document number. Request would be rejected if the sales order being processed (matched)."
        )]
    public class ReCreateCustomerSalesOrderSimple_Currency
    {
        /// <summary>
        /// Bound from the {AcCusSalesOrderMID} path segment. It names the order to recreate,
        /// separately from the order object below.
        /// </summary>
        public string AcCusSalesOrderMID { get; set; }
        /// <summary>
        /// The replacement content, read from the POST body. It is null if the body omits it.
        /// </summary>
        public CustomerSalesOrderSimple_Currency CustomerSalesOrder { get; set; }
    }

    public class ReCreateCustomerSalesOrderSimple_Currency_Response
    {
        public ReCreateCustomerSalesOrderSimple_Currency_Response()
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
