/*
 * Defines ServiceStack request and response DTOs for querying and creating simple supplier
 * invoices. A GET on a SupplierInvoicesSimple route binds path segments to that DTO's properties,
 * and IReturn names SupplierInvoicesSimpleResponse as its reply. A POST wraps one
 * SupplierInvoiceSimple in CreateSupplierInvoiceSimple. Filtering, paging and saving are left to
 * the service that handles these types.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using SelreVik.ServiceModel.Types;
using System.Runtime.Serialization;
using ServiceStack;

namespace SelreVik.ServiceModel
{
    #region SC-Invoice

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
        /// <summary>
        /// The dates are kept as raw strings, so the yyyy-MM-dd format is enforced only if the
        /// handler parses them. /Invoice/{AcSupInvoiceMID} and /Invoice/{fromDate}/{toDate} share a
        /// prefix, and the number of segments after Invoice decides which properties bind: one
        /// segment fills the document number, two fill this date pair.
        /// </summary>
        public string fromDate { get; set; }
        public string toDate { get; set; }
        public string fromEditDate { get; set; }
        public string toEditDate { get; set; }

    }

    public class SupplierInvoicesSimpleResponse : IHasResponseStatus
    {
        /// <summary>
        /// Creating the list and status up front lets a handler append results without null checks.
        /// A query that matches nothing then returns an empty Invoices list rather than null,
        /// unless the handler replaces the list.
        /// </summary>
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

    #endregion
}
