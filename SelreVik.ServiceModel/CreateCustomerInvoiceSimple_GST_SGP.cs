/*
 * Defines the POST contract that creates a customer invoice through the GST/SGP route from a
 * CustomerInvoiceSimple_GST_SGP body. The response returns the invoice and a status.
 */
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customer Invoice API")]
    [Tag("Customer Module - Transaction (GST/SGP)")]
    [Route("/CustomerInvoices/GST/SGP/simple", Verbs = "POST", Summary = "Create a record for Customer Invoice (GST/SGP)", Notes = "AcCusInvoiceMID is a primary key")]
    public class CreateCustomerInvoiceSimple_GST_SGP
    {
        public CustomerInvoiceSimple_GST_SGP CustomerInvoice { get; set; }
    }

    public class CreateCustomerInvoiceSimple_GST_SGP_Response
    {
        /// <summary>
        /// Starts the invoice and status as new, non-null objects, so a handler fills them in place
        /// and an untouched reply still holds both.
        /// </summary>
        public CreateCustomerInvoiceSimple_GST_SGP_Response()
        {
            CustomerInvoice = new CustomerInvoiceSimple_GST_SGP();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerInvoiceSimple_GST_SGP CustomerInvoice { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
