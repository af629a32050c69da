/*
 * Mirrors the supplier credit note contracts for the currency variant of the record type, under
 * paths with a Currency segment. A GET binds a page, a document number or an edit-date range, and
 * a POST sends one currency credit note. Each response constructor creates its list or record and
 * its status up front, so a freshly built response carries empty values instead of nulls.
 */
using System.Collections.Generic;
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Supplier Credit Note API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierCreditNotes/Currency/simple", "GET")]
    [Route("/SupplierCreditNotes/Currency/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = ("Each page consists of 20 records"))]
    [Route("/SupplierCreditNotes/Currency/simple/CreditNote/{AcSupCreditNoteMID}", "GET", Summary = "Get a record by given a Document Number", Notes = ("Header and Detail record would be return if found."))]
    [Route("/SupplierCreditNotes/Currency/simple/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get a record by given a Edit Date", Notes = ("Date format yyyy-MM-dd "))]
    public class SupplierCreditNotesSimple_Currency : IReturn<SupplierCreditNotesSimple_Currency_Response>
    {
        public int? Page { get; set; }
        public string AcSupCreditNoteMID { get; set; }
        /// <summary>
        /// These are kept as raw strings from the edit-date route. This type does no parsing, so
        /// the yyyy-MM-dd format in the route notes is not enforced here.
        /// </summary>
        public string fromEditDate { get; set; }
        public string toEditDate { get; set; }
    }

    public class SupplierCreditNotesSimple_Currency_Response : IHasResponseStatus
    {
        /// <summary>
        /// The status and the list start non-null, so an empty result is an empty list, not null.
        /// </summary>
        public SupplierCreditNotesSimple_Currency_Response()
        {
            this.ResponseStatus = new ResponseStatus();
            this.CreditNotes = new List<SupplierCreditNoteSimple_Currency>();
        }
        public List<SupplierCreditNoteSimple_Currency> CreditNotes { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }
    [Api("Supplier Credit Note API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierCreditNotes//Currency/simple", Verbs = "POST", Summary = ("Create a record for Supplier Credit Note"), Notes = ("AcSupCreditNoteMID is a primary key"))]
    public class CreateSupplierCreditNoteSimple_Currency
    {
        public SupplierCreditNoteSimple_Currency SupplierCreditNote { get; set; }
    }

    public class CreateSupplierCreditNotesSimple_Currency_Response
    {
        public CreateSupplierCreditNotesSimple_Currency_Response()
        {
            // The record is created empty, so the service has an instance to populate before
            // returning it.
            this.SupplierCreditNote = new SupplierCreditNoteSimple_Currency();
            this.ResponseStatus = new ResponseStatus();
        }
        [DataMember]
        public SupplierCreditNoteSimple_Currency SupplierCreditNote { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
