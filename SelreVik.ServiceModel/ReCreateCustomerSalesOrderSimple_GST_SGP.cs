/*
 * Request and response DTOs for a ServiceStack POST that recreates a GST/SGP customer sales order.
 * The document number in the path selects the order, and the body carries the new order. The
 * response constructor creates the order and a ResponseStatus, so a response the handler never
 * fills still serializes both as empty objects.
 */
using ServiceStack;
using SelreVik.ServiceModel.Types;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction (GST/SGP)")]
    [Route("/CustomerSalesOrders/GST/SGP/simple/recreate/{AcCusSalesOrderMID}",
            Verbs = "POST",
            Summary = "Re-Create Customer Sales Order (GST/SGP).",
            Notes = "AcCusSalesOrderMID is a document number. Request would be rejected if the sales order being processed (matched)."
        )]
    public class ReCreateCustomerSalesOrderSimple_GST_SGP
    {
        /// <summary>
        /// Bound from the {AcCusSalesOrderMID} route segment. The route notes say a matched order
        /// causes rejection.
        /// </summary>
        public string AcCusSalesOrderMID { get; set; }
        /// <summary>
        /// Read from the POST body. No constructor sets it, so an omitted order stays null.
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
        public CustomerSalesOrderSimple_GST_SGP CustomerSalesOrder { set; get; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
