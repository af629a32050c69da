/*
 * Defines the POST request that re-creates a currency-aware simplified sales order, and its
 * response. The route binds the document number to the top-level property, and the replacement
 * order arrives as a nested record in the body.
 */
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region TIME: 2021-10-10 

    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerSalesOrders/Currency/simple/recreate/{AcCusSalesOrderMID}", Verbs = "POST", Summary = "Re-Create Customer Sales Order.", Notes = ("AcCusSalesOrderMID is a document number. Request would be rejected if the sales order being processed (matched)."))]
    public class ReCreateCustomerSalesOrderSimple_Currency
    {
        public string AcCusSalesOrderMID { get; set; }
        public CustomerSalesOrderSimple_Currency CustomerSalesOrder { get; set; }
    }


    public class ReCreateCustomerSalesOrderSimple_Currency_Response
    {
        /// <summary>
        /// Starting with empty objects keeps both response members non-null unless the service
        /// assigns new ones.
        /// </summary>
        public ReCreateCustomerSalesOrderSimple_Currency_Response()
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
