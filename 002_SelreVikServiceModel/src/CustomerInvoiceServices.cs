using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// Three GET routes share this request type; only the fields from the matched path segments get
    /// values.
    /// </summary>
    [Api("Customer Invoice API")]
    [Tag("Customer Module")]
    [Route("/CustomerInvoices", "GET")]
    [Route("/CustomerInvoices/page/{Page}", "GET", 
        Notes = "Each page consists of 20 records", Summary = "Get records by given a page number")]
    [Route("/CustomerInvoices/Invoice/{AcCusInvoiceMID}", "GET",
        Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]

    public class CustomerInvoices : IReturn<CustomerInvoicesResponse>
    {
        /// <summary>
        /// Null on the bare /CustomerInvoices route; page size is 20 by the route notes.
        /// </summary>
        public int? Page { get; set; }
        /// <summary>
        /// Invoice document number; when set, the route notes say header and details come back
        /// together.
        /// </summary>
        public string AcCusInvoiceMID { get; set; }
    }

    public class CustomerInvoicesResponse : IHasResponseStatus
    {
        /// <summary>
        /// The list starts empty, so a missing invoice or an out-of-range page yields an empty
        /// list.
        /// </summary>
        public CustomerInvoicesResponse()
        {
            ResponseStatus = new ResponseStatus();
            Invoices = new List<CustomerInvoice>();
        }
        public List<CustomerInvoice> Invoices { get; set; }

        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// This path is lowercase while the GET routes use /CustomerInvoices; changing either spelling
    /// changes what clients must call.
    /// </summary>
    [Api("Customer Invoice API")]
    [Tag("Customer Module")]
    [Route("/customerinvoices", Verbs = "POST", Notes = "AcCusInvoiceMID is a primary key", Summary = "Create a record for Customer Invoice")]
    public class CreateCustomerInvoice
    {
        public CustomerInvoice CustomerInvoice { get; set; }
    }

    public class CreateCustomerInvoiceResponse
    {
        /// <summary>
        /// Defaults to an empty invoice and status, so callers never get null members on failure.
        /// </summary>
        public CreateCustomerInvoiceResponse()
        {
            CustomerInvoice = new CustomerInvoice();
            ResponseStatus = new ResponseStatus();
        }
        [DataMember]
        public CustomerInvoice CustomerInvoice { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    //Others
    [Route("/query/CustomerInvoiceHeaders")]
    public class QueryCustomerInvoiceHeaders : QueryDb<AcCusInvoiceM>
    {

    }

    /// <summary>
    /// Detail lines are queried apart from headers and must be matched to them by document number.
    /// </summary>
    [Route("/query/CustomerInvoiceDetails")]
    public class QueryCustomerInvoiceDetails : QueryDb<AcCusInvoiceD>
    {

    }

    /// <summary>
    /// Mirror of CustomerInvoices under /simple, returning CustomerInvoiceSimple.
    /// </summary>
    [Api("Customer Invoice API")]
    [Tag("Customer Module")]
    [Route("/CustomerInvoices/simple", "GET")]
    [Route("/CustomerInvoices/simple/page/{Page}", "GET", 
        Notes = "Each page consists of 20 records", Summary = "Get records by given a page number")]
    [Route("/CustomerInvoices/simple/Invoice/{AcCusInvoiceMID}", "GET", 
        Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]

    public class CustomerInvoicesSimple : IReturn<CustomerInvoicesSimpleResponse>
    {
        /// <summary>
        /// Null unless the page route matched.
        /// </summary>
        public int? Page { get; set; }
        public string AcCusInvoiceMID { get; set; }
    }

    public class CustomerInvoicesSimpleResponse : IHasResponseStatus
    {
        public CustomerInvoicesSimpleResponse()
        {
            // Empty list by default for no matches.
            ResponseStatus = new ResponseStatus();
            Invoices = new List<CustomerInvoiceSimple>();
        }
        public List<CustomerInvoiceSimple> Invoices { get; set; }

        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// The POST shares /CustomerInvoices/simple with the GET; ServiceStack routes by verb.
    /// </summary>
    [Api("Customer Invoice API")]
    [Tag("Customer Module")]
    [Route("/CustomerInvoices/simple", Verbs = "POST", Notes = "AcCusInvoiceMID is a primary key", Summary = "Create a record for Customer Invoice")]
    public class CreateCustomerInvoiceSimple
    {
        public CustomerInvoiceSimple CustomerInvoice { get; set; }
    }

    public class CreateCustomerInvoiceSimpleResponse
    {
        /// <summary>
        /// Non-null defaults mirror the full invoice create response.
        /// </summary>
        public CreateCustomerInvoiceSimpleResponse()
        {
            CustomerInvoice = new CustomerInvoiceSimple();
            ResponseStatus = new ResponseStatus();
        }
        [DataMember]
        public CustomerInvoiceSimple CustomerInvoice { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    //Others
    [Route("/query/CustomerInvoiceSimpleHeaders")]
    public class QueryCustomerInvoiceSimpleHeaders : QueryDb<AcCusInvoiceMSimple>
    {

    }

    /// <summary>
    /// AutoQuery over the simple invoice detail rows.
    /// </summary>
    [Route("/query/CustomerInvoiceSimpleDetails")]
    public class QueryCustomerInvoiceSimpleDetails : QueryDb<AcCusInvoiceDSimple>
    {

    }
}
