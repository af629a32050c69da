/*
 * Declares two generations of customer invoice endpoints. The deprecated set on /CustomerInvoices
 * works with CustomerInvoice and supports page, document-number, document-date and edit-date
 * lookups plus a POST create. The set under /CustomerInvoices/simple uses CustomerInvoiceSimple,
 * has no document-date lookup and has its own POST. Each GET request class names its response
 * through IReturn, and each response exposes its result list or record beside a ResponseStatus.
 */
using System.Collections.Generic;

using ServiceStack;
using SelreVik.ServiceModel.Types;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace SelreVik.ServiceModel
{
    #region Customer Invoices
    [Api("Customer Invoice API")]
    [Tag("Customer Module - Transaction")]
    [Tag("Deprecated Services")]
    [Route("/CustomerInvoices", "GET", Notes = "Deprecated")]
    [Route("/CustomerInvoices/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Deprecated. Each page consists of 20 records")]
    [Route("/CustomerInvoices/Invoice/{AcCusInvoiceMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Deprecated. Header and Detail record would be return if found.")]
    [Route("/CustomerInvoices/DocumentDate/{fromDocumentDate}/{toDocumentDate}", "GET", Summary = "Get a record by given a Document Date", Notes = "Date format yyyy-MM-dd ")]
    [Route("/CustomerInvoices/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get a record by given a Edit Date", Notes = "Date format yyyy-MM-dd ")]
    public class CustomerInvoices : IReturn<CustomerInvoicesResponse>
    {
        /// <summary>
        /// Null unless /page/{Page} or a query value supplies it.
        /// </summary>
        public int? Page { get; set; }

        public string AcCusInvoiceMID { get; set; }

        /// <summary>
        /// The from and to values share one template, so both must be present for the route to
        /// match. They remain unparsed strings in yyyy-MM-dd form.
        /// </summary>
        public string fromDocumentDate { get; set; }

        public string toDocumentDate { get; set; }

        public string fromEditDate { get; set; }

        public string toEditDate { get; set; }
    }

    public class CustomerInvoicesResponse : IHasResponseStatus
    {
        public CustomerInvoicesResponse()
        {
            ResponseStatus = new ResponseStatus();
            Invoices = new List<CustomerInvoice>();
        }

        /// <summary>
        /// Neither this property nor the class carries a DataContract attribute, so both public
        /// properties are serialized by default.
        /// </summary>
        public List<CustomerInvoice> Invoices { get; set; }


        public ResponseStatus ResponseStatus { get; set; }
    }
    //Insert Record
    [Api("Customer Invoice API")]
    [Tag("Customer Module - Transaction")]
    [Tag("Deprecated Services")]
    [Route("/customerinvoices", Verbs = "POST", Summary = "Create a record for Customer Invoice", Notes = "Deprecated. AcCusInvoiceMID is a primary key")]
    public class CreateCustomerInvoice
    {
        /// <summary>
        /// The lowercase POST path on this class still lines up with GET /CustomerInvoices, because
        /// ServiceStack matches routes without regard to case. The verb separates the two.
        /// </summary>
        public CustomerInvoice CustomerInvoice { get; set; }
    }

    public class CreateCustomerInvoiceResponse
    {
        /// <summary>
        /// Creating both members up front means the response never holds a null record or status
        /// unless the handler replaces them.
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

    //Get record(s)
    [Api("Customer Invoice API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerInvoices/simple", "GET")]
    [Route("/CustomerInvoices/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerInvoices/simple/Invoice/{AcCusInvoiceMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    [Route("/CustomerInvoices/simple/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get records by given Edit Date range", Notes = "Date format yyyy-MM-dd ")]
    public class CustomerInvoicesSimple : IReturn<CustomerInvoicesSimpleResponse>
    {
        /// <summary>
        /// The simple GET has no document-date properties, only page, document number and edit-date
        /// range.
        /// </summary>
        public int? Page { get; set; }

        public string AcCusInvoiceMID { get; set; }

        /// <summary>
        /// These two are bound together from /EditDate/{fromEditDate}/{toEditDate}. For example,
        /// /CustomerInvoices/simple/EditDate/x/y sets both and leaves Page and AcCusInvoiceMID
        /// null.
        /// </summary>
        public string fromEditDate { get; set; }

        public string toEditDate { get; set; }
    }

    public class CustomerInvoicesSimpleResponse : IHasResponseStatus
    {
        public CustomerInvoicesSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            // An empty list rather than null, so a lookup with no results serializes as [].
            Invoices = new List<CustomerInvoiceSimple>();
        }

        public List<CustomerInvoiceSimple> Invoices { get; set; }


        public ResponseStatus ResponseStatus { get; set; }
    }
    //Insert Record

    [Api("Customer Invoice API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerInvoices/simple", Verbs = "POST", Summary = "Create a record for Customer Invoice", Notes = "AcCusInvoiceMID is a primary key")]
    public class CreateCustomerInvoiceSimple
    {
        public CustomerInvoiceSimple CustomerInvoice { get; set; }
    }

    /// <summary>
    /// Basic
    /// </summary>
    public class CreateCustomerInvoiceSimpleResponse
    {
        /// <summary>
        /// Both members start non-null, so callers need no null checks before reading them.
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
    #endregion
}
