/*
 * Defines the request and response shapes for reading and creating simplified GST/SGP customer
 * invoices that carry currency. GET requests bind to CustomerInvoicesSimple_GST_SGP_Currency, with
 * Page or AcCusInvoiceMID taken from whichever route matched, and are answered with a list of
 * invoices. A POST to the base path sends one invoice inside
 * CreateCustomerInvoiceSimple_GST_SGP_Currency and gets an invoice back beside a ResponseStatus.
 */
using ServiceStack;
using System.Runtime.Serialization;
using System.Collections.Generic;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customer Invoice API")]
    [Route("/CustomerInvoices/GST/SGP/Currency/simple", "GET")]
    [Route("/CustomerInvoices/GST/SGP/Currency/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerInvoices/GST/SGP/Currency/simple/Invoice/{AcCusInvoiceMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    
    [Tag("Customer Module - Transaction (GST/SGP)")]

    public class CustomerInvoicesSimple_GST_SGP_Currency : IReturn<CustomerInvoicesSimple_GST_SGP_Currency_Response>
    {
        public int? Page { get; set; }
        /// <summary>
        /// Filled only by the Invoice route; the plain and paged routes leave it null.
        /// </summary>
        public string AcCusInvoiceMID { get; set; }
    }

    public class CustomerInvoicesSimple_GST_SGP_Currency_Response : IHasResponseStatus
    {
        public CustomerInvoicesSimple_GST_SGP_Currency_Response()
        {
            ResponseStatus = new ResponseStatus();
            // Starts empty rather than null, so a lookup with no match still serializes an empty
            // Invoices list.
            Invoices = new List<CustomerInvoiceSimple_GST_SGP_Currency>();
        }

        public List<CustomerInvoiceSimple_GST_SGP_Currency> Invoices { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Customer Invoice API")]
    [Route("/CustomerInvoices/GST/SGP/Currency/simple", Verbs = "POST", Summary = "Create a record for Customer Invoice (GST/SGP)", Notes = "AcCusInvoiceMID is a primary key")]
    
    [Tag("Customer Module - Transaction (GST/SGP)")]
    public class CreateCustomerInvoiceSimple_GST_SGP_Currency
    {
        public CustomerInvoiceSimple_GST_SGP_Currency CustomerInvoice { get; set; }
    }

    public class CreateCustomerInvoiceSimple_GST_SGP_Currency_Response
    {
        public CreateCustomerInvoiceSimple_GST_SGP_Currency_Response()
        {
            // Pre-built so CustomerInvoice is never null unless a caller replaces it.
            CustomerInvoice = new CustomerInvoiceSimple_GST_SGP_Currency();
            ResponseStatus = new ResponseStatus();
        }
        [DataMember]
        public CustomerInvoiceSimple_GST_SGP_Currency CustomerInvoice { get; set; }
        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
