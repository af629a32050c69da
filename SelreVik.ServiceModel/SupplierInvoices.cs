/*
 * Declares the ServiceStack request and response contracts for supplier invoices: a deprecated
 * create that takes a full invoice, plus a "simple" read endpoint and a "simple" create.
 * ServiceStack fills each request class from the URL route, the query string or the body and
 * passes it to a handler, which returns the paired response class. Every response constructor
 * creates its payload and ResponseStatus up front, so a newly built response never holds null
 * there.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// Response for full invoices. The list starts empty, so a handler can add to it without
    /// creating it first. Because it implements IHasResponseStatus, ServiceStack can write error
    /// details into ResponseStatus when a request fails.
    /// </summary>
    public class SupplierInvoicesResponse : IHasResponseStatus
    {
        public SupplierInvoicesResponse()
        {
            ResponseStatus = new ResponseStatus();
            Invoices = new List<SupplierInvoice>();
        }
        public List<SupplierInvoice> Invoices { get; set; }

        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// Deprecated create that reads one full SupplierInvoice from the body. It declares no
    /// IReturn&lt;T&gt;, so a typed client has to name CreateSupplierInvoiceResponse itself when
    /// calling it.
    /// </summary>
    [Api("Supplier Invoice API")]
    [Tag("Supplier Module - Transaction")]
    [Tag("Deprecated Services")]
    [Route("/Supplierinvoices", "POST", Summary = "Create a record for Supplier Invoice", Notes = "Deprecated. AcCusInvoiceMID is a primary key")]
    public class CreateSupplierInvoice
    {
        public SupplierInvoice SupplierInvoice { get; set; }
    }


    public class CreateSupplierInvoiceResponse
    {
        public CreateSupplierInvoiceResponse()
        {
            SupplierInvoice = new SupplierInvoice();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public SupplierInvoice SupplierInvoice { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// ServiceStack tells these routes apart by path shape. One segment after Invoice binds
    /// AcSupInvoiceMID, and two segments bind fromDate and toDate, so ".../Invoice/A/B" gives
    /// fromDate "A" and toDate "B". The dates are plain strings, so nothing in this class checks
    /// their format. Page stays null unless the page route or the query string supplies it.
    /// </summary>
    [Api("Supplier Invoice API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierInvoices/simple", "GET")]
    [Route("/SupplierInvoices/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/SupplierInvoices/simple/Invoice/{AcSupInvoiceMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    [Route("/SupplierInvoices/simple/Invoice/{fromDate}/{toDate}", "GET", Summary = "Get a record by given a Document Date", Notes = "Date format yyyy-MM-dd ")]
    [Route("/SupplierInvoices/simple/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get a record by given a Edit Date", Notes = "Date format yyyy-MM-dd ")]
    public class SupplierInvoicesSimple : IReturn<SupplierInvoicesSimpleResponse>
    {
        public int? Page { get; set; }
        public string AcSupInvoiceMID { get; set; }
        public string fromDate { get; set; }
        public string toDate { get; set; }
        public string fromEditDate { get; set; }
        public string toEditDate { get; set; }

    }

    public class SupplierInvoicesSimpleResponse : IHasResponseStatus
    {
        public SupplierInvoicesSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            Invoices = new List<SupplierInvoiceSimple>();
        }
        public List<SupplierInvoiceSimple> Invoices { get; set; }

        public ResponseStatus ResponseStatus { get; set; }
    }


    [Api("Supplier Invoice API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierInvoices/simple", "POST", Summary = "Create a record for Supplier Invoice", Notes = "AcSupInvoiceMID is a primary key")]
    public class CreateSupplierInvoiceSimple
    {
        public SupplierInvoiceSimple SupplierInvoice { get; set; }
    }


    /// <summary>
    /// Returned by the simple create. Its invoice and status start as new objects, and a handler's
    /// assignments replace them.
    /// </summary>
    public class CreateSupplierInvoiceSimpleResponse
    {
        public CreateSupplierInvoiceSimpleResponse()
        {
            SupplierInvoice = new SupplierInvoiceSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public SupplierInvoiceSimple SupplierInvoice { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
