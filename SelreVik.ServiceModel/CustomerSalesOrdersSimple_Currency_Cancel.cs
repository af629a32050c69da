/*
 * Defines the POST request that cancels a currency-aware simplified sales order by its document
 * number, and the response holding the affected order and a status. Only the path value is needed,
 * since the request has no other member.
 */
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region TIME: 2021-10-14

    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerSalesOrders/Currency/simple/cancel/{AcCusSalesOrderMID}", Verbs = "POST", Summary = "Cancel Customer Sales Order by void all item quantity.", Notes = ("AcCusSalesOrderMID is a document number. Request would be rejected if the sales order being processed (matched)."))]
    public class CancelCustomerSalesOrderSimple_Currency
    {
        public string AcCusSalesOrderMID { get; set; }
    }


    public class CancelCustomerSalesOrderSimple_Currency_Response
    {
        /// <summary>
        /// Pre-creates an empty order and status, so neither is null unless the service replaces
        /// it.
        /// </summary>
        public CancelCustomerSalesOrderSimple_Currency_Response()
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
