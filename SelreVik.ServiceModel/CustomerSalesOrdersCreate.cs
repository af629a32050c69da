/*
 * Defines the deprecated POST request that creates a sales order from a record in the body, and
 * its response.
 */
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{

    #region TIME: 2020-08-10

    [Api("Customer Sales Orders API")]
    [Tag("Customer Module - Transaction")]
    [Tag("Deprecated Services")]
    [Route("/CustomerSalesOrders", Verbs = "POST", Summary = "Create a record for Sales Order", Notes = ("Deprecated. AcCusSalesOrderMID is a primary key"))]
    public class CreateCustomerSalesOrder
    {
        public CustomerSalesOrder CustomerSalesOrder { get; set; }
    }

    /// <summary>
    /// Unlike the other create responses here, this one has no constructor, so both members stay
    /// null until the service assigns them.
    /// </summary>
    public class CreateCustomerSalesOrderResponse
    {
        [DataMember]
        public CustomerSalesOrder CustomerSalesOrder { get; set; }
        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    #endregion

}
