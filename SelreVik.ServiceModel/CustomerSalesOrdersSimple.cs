/*
 * Defines two POST operations on an existing customer sales order identified by its document
 * number: cancelling it, and re-creating it from a full order sent in the body. Both take
 * AcCusSalesOrderMID from the URL path, and both responses return a CustomerSalesOrderSimple with
 * a ResponseStatus. According to the route notes, either request is rejected once the order is
 * being processed (matched).
 */
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customer Sales Order API")]
    [Route("/CustomerSalesOrders/simple/cancel/{AcCusSalesOrderMID}", Verbs = "POST", Summary = "Cancel Customer Sales Order by void all item quantity.", Notes = "AcCusSalesOrderMID is a document number. Request would be rejected if the sales order being processed (matched).")]
    
    [Tag("Customer Module - Transaction")]

    public class CancelCustomerSalesOrderSimple
    {
        /// <summary>
        /// The only input; the cancel route carries no order body.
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
    [Route("/CustomerSalesOrders/simple/recreate/{AcCusSalesOrderMID}", Verbs = "POST", Summary = "Re-Create Customer Sales Order.", Notes = "AcCusSalesOrderMID is a document number. Request would be rejected if the sales order being processed (matched).")]
    
    [Tag("Customer Module - Transaction")]

    public class ReCreateCustomerSalesOrderSimple
    {
        public string AcCusSalesOrderMID { get; set; }
        /// <summary>
        /// Sent in the request body, while AcCusSalesOrderMID comes from the path segment; this
        /// class does not check the two against each other.
        /// </summary>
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
