/*
 * Request DTO for a POST that creates a GST/SGP customer sales order from an order sent in the
 * body. It implements no IReturn, so typed ServiceStack clients get no response type from it.
 */
using ServiceStack;
using SelreVik.ServiceModel.Types;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction (GST/SGP)")]
    [Route("/CustomerSalesOrders/GST/SGP/simple",
            Verbs = "POST",
            Summary = "Create a record for Customer SalesOrder (GST/SGP)",
            Notes = "AcCusSalesOrderMID is a primary key"
        )]
    public class CreateCustomerSalesOrderSimple_GST_SGP
    {
        public CustomerSalesOrderSimple_GST_SGP CustomerSalesOrder { get; set; }

    }
}
