/*
 * Defines the POST request that creates a currency-aware simplified sales order from a record in
 * the body, and the response that returns an order with a status.
 */
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region TIME: 2021-10-12 

    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerSalesOrders/Currency/simple", Verbs = "POST", Summary = "Create a record for Customer Sales Order", Notes = ("AcCusSalesOrderMID is a primary key"))]
    public class CreateCustomerSalesOrderSimple_Currency
    {
        public CustomerSalesOrderSimple_Currency CustomerSalesOrder { get; set; }
    }


    public class CreateCustomerSalesOrderSimple_Currency_Response
    {
        /// <summary>
        /// Both members start as new objects, so the response serializes an empty order rather than
        /// null when the service leaves it untouched.
        /// </summary>
        public CreateCustomerSalesOrderSimple_Currency_Response()
        {
            CustomerSalesOrder = new CustomerSalesOrderSimple_Currency();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerSalesOrderSimple_Currency CustomerSalesOrder { get; set; }
        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    #endregion
}
