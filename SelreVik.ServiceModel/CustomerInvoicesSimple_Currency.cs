/*
 * Defines the GET contract for customer invoices in a currency. The routes list all invoices,
 * return one page, or fetch one invoice by AcCusInvoiceMID with its header and detail. The
 * response holds the invoices and a status.
 */
using ServiceStack;
using System.Collections.Generic;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customer Invoice API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerInvoices/Currency/simple", "GET")]
    [Route("/CustomerInvoices/Currency/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerInvoices/Currency/simple/Invoice/{AcCusInvoiceMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    public class CustomerInvoicesSimple_Currency : IReturn<CustomerInvoicesSimple_Currency_Response>
    {
        /// <summary>
        /// Null unless the /page/{Page} route bound it.
        /// </summary>
        public int? Page { get; set; }
        public string AcCusInvoiceMID { get; set; }
    }

    public class CustomerInvoicesSimple_Currency_Response : IHasResponseStatus
    {
        /// <summary>
        /// Starting with an empty list means a lookup with no match still returns a list, never
        /// null from construction.
        /// </summary>
        public CustomerInvoicesSimple_Currency_Response()
        {
            ResponseStatus = new ResponseStatus();
            Invoices = new List<CustomerInvoiceSimple_Currency>();
        }

        public List<CustomerInvoiceSimple_Currency> Invoices { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }
}
