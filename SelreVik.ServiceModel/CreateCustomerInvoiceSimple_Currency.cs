/*
 * Defines the POST contract that creates a customer invoice in a currency from a
 * CustomerInvoiceSimple_Currency body. The response returns the created invoice and a status.
 */
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customer Invoice API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerInvoices/Currency/simple", Verbs = "POST", Summary = "Create a record for Customer Invoice", Notes = "AcCusInvoiceMID is a primary key")]
    public class CreateCustomerInvoiceSimple_Currency
    {
        public CustomerInvoiceSimple_Currency CustomerInvoice { get; set; }
    }

    public class CreateCustomerInvoiceSimple_Currency_Response
    {
        /// <summary>
        /// Both members begin as new instances, so a handler may set fields on them without first
        /// checking for null.
        /// </summary>
        public CreateCustomerInvoiceSimple_Currency_Response()
        {
            CustomerInvoice = new CustomerInvoiceSimple_Currency();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerInvoiceSimple_Currency CustomerInvoice { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
