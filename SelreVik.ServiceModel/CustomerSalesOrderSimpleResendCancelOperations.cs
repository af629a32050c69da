/*
 * Defines two POST operations on an existing customer sales order, both addressed by document
 * number in the path. Cancel sends only the number. Re-create also sends a full sales order body.
 * Each response constructor creates an empty sales order and a ResponseStatus, so neither member
 * is null unless reassigned. The route Notes say both requests are rejected once the order has
 * been matched; this type does not enforce that.
 */
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerSalesOrders/simple/cancel/{AcCusSalesOrderMID}", Verbs = "POST", Summary = "Cancel Customer Sales Order by void all item quantity.", Notes = "AcCusSalesOrderMID is a document number. Request would be rejected if the sales order being processed (matched).")]  
    public class CancelCustomerSalesOrderSimple
    {
        /// <summary>
        /// The number comes from the path. A cancel request has no body fields.
        /// </summary>
        public string AcCusSalesOrderMID { get; set; }
    }

    public class CancelCustomerSalesOrderSimpleResponse
    {
        public CancelCustomerSalesOrderSimpleResponse()
        {
            CustomerSalesOrder = new CustomerSalesOrderSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerSalesOrderSimple CustomerSalesOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }


    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerSalesOrders/simple/recreate/{AcCusSalesOrderMID}", Verbs = "POST", Summary = "Re-Create Customer Sales Order.", Notes = "AcCusSalesOrderMID is a document number. Request would be rejected if the sales order being processed (matched).")]
    public class ReCreateCustomerSalesOrderSimple
    {
        /// <summary>
        /// This number comes from the path, while the replacement order comes from the body.
        /// Nothing here requires the two to refer to the same document.
        /// </summary>
        public string AcCusSalesOrderMID { get; set; }
        public CustomerSalesOrderSimple CustomerSalesOrder { get; set; }
    }

    public class ReCreateCustomerSalesOrderSimpleResponse
    {
        public ReCreateCustomerSalesOrderSimpleResponse()
        {
            CustomerSalesOrder = new CustomerSalesOrderSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerSalesOrderSimple CustomerSalesOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
