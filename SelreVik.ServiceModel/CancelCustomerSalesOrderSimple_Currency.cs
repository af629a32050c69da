/*
 * Request and response DTOs for a ServiceStack POST that cancels a currency customer sales order,
 * named by the document number taken from the route path. The response constructor creates an
 * empty order and a ResponseStatus, so both properties start non-null even when the handler fills
 * neither.
 */
using ServiceStack;
using SelreVik.ServiceModel.Types;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerSalesOrders/Currency/simple/cancel/{AcCusSalesOrderMID}",
            Verbs = "POST",
            Summary = "Cancel Customer Sales Order by void all item quantity.",
            Notes = "AcCusSalesOrderMID is a document number. Request would be rejected if the sales order being processed (matched)."
        )]
    public class CancelCustomerSalesOrderSimple_Currency
    {
        /// <summary>
        /// Bound from the {AcCusSalesOrderMID} path segment. It is the only input, because the
        /// route carries no body fields for this request.
        /// </summary>
        public string AcCusSalesOrderMID { get; set; }
    }

    public class CancelCustomerSalesOrderSimple_Currency_Response
    {
        public CancelCustomerSalesOrderSimple_Currency_Response()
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
