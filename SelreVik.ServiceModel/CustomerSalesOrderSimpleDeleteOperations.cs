/*
 * Defines a DELETE request addressed by the sales order document number in the path. Its response
 * carries only a ResponseStatus, which the constructor creates so it is never null by default.
 */
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerSalesOrders/simple/{AcCusSalesOrderMID}", Verbs = "DELETE")]
    public class DeleteCustomerSalesOrderSimple : IReturn<DeleteCustomerSalesOrderSimpleResponse>
    {
        /// <summary>
        /// This is bound from the {AcCusSalesOrderMID} path segment of the DELETE route.
        /// </summary>
        public string AcCusSalesOrderMID { get; set; }
    }

    public class DeleteCustomerSalesOrderSimpleResponse
    {
        public DeleteCustomerSalesOrderSimpleResponse() {
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
