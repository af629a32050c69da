/*
 * Defines the POST request that creates a GST/SGP simplified sales order from a record in the
 * body, and the response that returns an order with a status. It posts to the same path as the
 * GST/SGP listing route, and ServiceStack tells the two apart by HTTP verb.
 */
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region TIME: 2020-11-03 

    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction (GST/SGP)")]
    [Route("/CustomerSalesOrders/GST/SGP/simple", Verbs = "POST", Summary = "Create a record for Customer SalesOrder (GST/SGP)", Notes = ("AcCusSalesOrderMID is a primary key"))]
    public class CreateCustomerSalesOrderSimple_GST_SGP
    {
        public CustomerSalesOrderSimple_GST_SGP CustomerSalesOrder { get; set; }
    }


    public class CreateCustomerSalesOrderSimple_GST_SGP_Response
    {
        /// <summary>
        /// Empty defaults keep both members non-null unless the service replaces them.
        /// </summary>
        public CreateCustomerSalesOrderSimple_GST_SGP_Response()
        {
            CustomerSalesOrder = new CustomerSalesOrderSimple_GST_SGP();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerSalesOrderSimple_GST_SGP CustomerSalesOrder { get; set; }
        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    #endregion

}
