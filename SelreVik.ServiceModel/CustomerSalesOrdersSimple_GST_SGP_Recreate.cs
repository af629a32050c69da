/*
 * Defines the POST request that re-creates a GST/SGP simplified sales order, and its response. The
 * document number is taken from the route path, and the nested order record with the new contents
 * comes from the body.
 */
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region TIME: 2020-11-03 

    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction (GST/SGP)")]
    [Route("/CustomerSalesOrders/GST/SGP/simple/recreate/{AcCusSalesOrderMID}", Verbs = "POST", Summary = "Re-Create Customer Sales Order (GST/SGP).", Notes = ("AcCusSalesOrderMID is a document number. Request would be rejected if the sales order being processed (matched)."))]
    public class ReCreateCustomerSalesOrderSimple_GST_SGP
    {
        public string AcCusSalesOrderMID { get; set; }
        /// <summary>
        /// Path binding fills only the top-level AcCusSalesOrderMID. Fields inside this record come
        /// from the body alone.
        /// </summary>
        public CustomerSalesOrderSimple_GST_SGP CustomerSalesOrder { get; set; }
    }


    public class ReCreateCustomerSalesOrderSimple_GST_SGP_Response
    {
        public ReCreateCustomerSalesOrderSimple_GST_SGP_Response()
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
