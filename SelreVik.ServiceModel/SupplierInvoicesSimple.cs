/*
 * Declares the currency-variant contracts for simplified supplier invoices, all under paths with a
 * Currency segment. Depending on the route, the GET request binds a page, a document number, a
 * document-date range or an edit-date range, and its response returns a list of invoices with a
 * status. The POST request sends one invoice, and its response returns an invoice and a status,
 * both created in the constructor.
 */
using System.Collections.Generic;
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Supplier Invoice API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierInvoices/Currency/simple", "GET")]
    [Route("/SupplierInvoices/Currency/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = ("Each page consists of 20 records"))]
    [Route("/SupplierInvoices/Currency/simple/Invoice/{AcSupInvoiceMID}", "GET", Summary = "Get a record by given a Document Number", Notes = ("Header and Detail record would be return if found."))]
    [Route("/SupplierInvoices/Currency/simple/Invoice/{fromDate}/{toDate}", "GET", Summary = "Get a record by given a Document Date", Notes = ("Date format yyyy-MM-dd "))]
    [Route("/SupplierInvoices/Currency/simple/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get a record by given a Edit Date", Notes = ("Date format yyyy-MM-dd "))]
    public class SupplierInvoicesSimple_Currency : IReturn<SupplierInvoicesSimple_CurrencyResponse>
    {
        public int? Page { get; set; }
        public string AcSupInvoiceMID { get; set; }
        /// <summary>
        /// The document-date route shares its Invoice prefix with the document-number route, so the
        /// number of segments decides which properties are filled. A path with one segment after
        /// Invoice fills AcSupInvoiceMID, and one with two segments fills fromDate and toDate.
        /// </summary>
        public string fromDate { get; set; }
        public string toDate { get; set; }
        /// <summary>
        /// The edit-date bounds are separate from the document-date bounds above, so a request may
        /// carry either pair. Both pairs are held as unparsed yyyy-MM-dd text.
        /// </summary>
        public string fromEditDate { get; set; }
        public string toEditDate { get; set; }
    }

    public class SupplierInvoicesSimple_CurrencyResponse : IHasResponseStatus
    {
        public SupplierInvoicesSimple_CurrencyResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.Invoices = new List<SupplierInvoiceSimple_Currency>();
        }
        public List<SupplierInvoiceSimple_Currency> Invoices { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }
    [Api("Supplier Invoice API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierInvoices/Currency/simple", Verbs = "POST", Summary = ("Create a record for Supplier Invoice"), Notes = ("AcSupInvoiceMID is a primary key"))]
    public class CreateSupplierInvoiceSimple_Currency
    {
        public SupplierInvoiceSimple_Currency SupplierInvoice { get; set; }
    }

    public class CreateSupplierInvoiceSimple_Currency_Response
    {
        public CreateSupplierInvoiceSimple_Currency_Response()
        {
            // The invoice record starts as an empty instance, which gives the create response a
            // payload to fill.
            this.SupplierInvoice = new SupplierInvoiceSimple_Currency();
            this.ResponseStatus = new ResponseStatus();
        }
        [DataMember]
        public SupplierInvoiceSimple_Currency SupplierInvoice { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
