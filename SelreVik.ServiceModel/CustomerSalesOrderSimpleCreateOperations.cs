/*
 * Defines a POST request that creates one simple customer sales order from the body, and its
 * response. The response constructor creates an empty sales order and a ResponseStatus, so both
 * members serialize as objects even if they are never assigned.
 */
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerSalesOrders/simple", Verbs = "POST", Summary = "Create a record for Customer Sales Order", Notes = "AcCusSalesOrderMID is a primary key")]
    public class CreateCustomerSalesOrderSimple
    {
        /// <summary>
        /// The order's AcCusSalesOrderMID is the primary key, according to the route Notes.
        /// </summary>
        public CustomerSalesOrderSimple CustomerSalesOrder { get; set; }
    }

    public class CreateCustomerSalesOrderSimpleResponse
    {
        public CreateCustomerSalesOrderSimpleResponse() {
            CustomerSalesOrder = new CustomerSalesOrderSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerSalesOrderSimple CustomerSalesOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
