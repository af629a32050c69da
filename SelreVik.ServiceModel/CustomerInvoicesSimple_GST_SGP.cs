/*
 * Defines the GET contract for customer invoices on the GST/SGP routes. The routes list all
 * invoices, return one page, or fetch one invoice by AcCusInvoiceMID with its header and detail.
 * The response holds the invoices and a status.
 */
using ServiceStack;
using System.Collections.Generic;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customer Invoice API")]
    [Tag("Customer Module - Transaction (GST/SGP)")]
    [Route("/CustomerInvoices/GST/SGP/simple", "GET")]
    [Route("/CustomerInvoices/GST/SGP/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerInvoices/GST/SGP/simple/Invoice/{AcCusInvoiceMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    public class CustomerInvoicesSimple_GST_SGP : IReturn<CustomerInvoicesSimple_GST_SGP_Response>
    {
        /// <summary>
        /// Only the /page/{Page} route sets this; on other routes it stays null.
        /// </summary>
        public int? Page { get; set; }
        public string AcCusInvoiceMID { get; set; }
    }

    public class CustomerInvoicesSimple_GST_SGP_Response : IHasResponseStatus
    {
        /// <summary>
        /// The list begins empty, so a reply with no matches carries an empty list rather than
        /// null.
        /// </summary>
        public CustomerInvoicesSimple_GST_SGP_Response()
        {
            ResponseStatus = new ResponseStatus();
            Invoices = new List<CustomerInvoiceSimple_GST_SGP>();
        }

        public List<CustomerInvoiceSimple_GST_SGP> Invoices { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }
}
