/*
 * Defines the deprecated ServiceStack request and response contracts for listing, fetching and
 * creating supplier invoices. A GET request binds either Page or AcCusInvoiceMID from the route
 * path. Through IReturn, it tells typed clients to expect SupplierInvoicesResponse. A POST carries
 * one SupplierInvoice and is answered with CreateSupplierInvoiceResponse. Both response classes
 * build their members in constructors, so readers of either reply find objects rather than nulls.
 */
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Supplier Invoice API")]
    [Tag("Supplier Module - Transaction")]
    [Tag("Deprecated Services")]
    [Route("/SupplierInvoices", "GET", Notes = "Deprecated")]
    [Route("/SupplierInvoices/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Deprecated. Each page consists of 20 records")]
    [Route("/SupplierInvoices/Invoice/{AcCusInvoiceMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Deprecated. Header and Detail record would be return if found.")]
    public class SupplierInvoices : IReturn<SupplierInvoicesResponse>
    {
        /// <summary>
        /// Nullable, so the bare /SupplierInvoices route leaves it null, while GET
        /// /SupplierInvoices/page/3 binds 3 here.
        /// </summary>
        public int? Page { get; set; }
        public string AcCusInvoiceMID { get; set; }
    }

    /// <summary>
    /// Get supplier invoice response
    /// </summary>
    public class SupplierInvoicesResponse : IHasResponseStatus
    {
        public SupplierInvoicesResponse()
        {
            // IHasResponseStatus lets ServiceStack fill this with error details when a handler
            // throws; creating it up front also gives success replies a non-null status.
            ResponseStatus = new ResponseStatus();
            Invoices = new List<SupplierInvoice>();
        }

        public List<SupplierInvoice> Invoices { get; set; }

        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Supplier Invoice API")]
    [Tag("Supplier Module - Transaction")]
    [Tag("Deprecated Services")]
    [Route("/Supplierinvoices", Verbs = "POST", Summary = "Create a record for Supplier Invoice", Notes = "Deprecated. AcCusInvoiceMID is a primary key")]
    public class CreateSupplierInvoice
    {
        public SupplierInvoice SupplierInvoice { get; set; }
    }

    /// <summary>
    /// Create supplier invoice response
    /// </summary>
    public class CreateSupplierInvoiceResponse
    {
        public CreateSupplierInvoiceResponse()
        {
            // Pre-built objects let a handler set fields directly without first creating the
            // invoice or the status.
            SupplierInvoice = new SupplierInvoice();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public SupplierInvoice SupplierInvoice { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
