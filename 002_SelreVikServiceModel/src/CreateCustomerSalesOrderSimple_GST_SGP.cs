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
        /// <summary>
        /// Carries header and details together; the GST/SGP type differs from the currency variant,
        /// so the two create routes cannot share a body.
        /// </summary>
        public CustomerSalesOrderSimple_GST_SGP CustomerSalesOrder { get; set; }

    }

    public class CreateCustomerSalesOrderSimple_GST_SGP_Response
    {
        /// <summary>
        /// Members start non-null so an error response still carries an empty order and a status to
        /// fill in.
        /// </summary>
        public CreateCustomerSalesOrderSimple_GST_SGP_Response()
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
