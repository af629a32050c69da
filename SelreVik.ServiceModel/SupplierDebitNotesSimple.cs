/*
 * Declares the contracts for reading and creating simplified supplier debit notes. Each GET route
 * fills one selector on the request: a page, a document number, or an edit-date pair. The others
 * stay null unless they are given in the query string. The list response and the create response
 * both start with empty content and a status object, and the POST request wraps a single debit
 * note record.
 */
using System.Collections.Generic;
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Supplier Debit Note API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierDebitNotes/simple", "GET")]
    [Route("/SupplierDebitNotes/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = ("Each page consists of 20 records"))]
    [Route("/SupplierDebitNotes/simple/DebitNote/{AcSupDebitNoteMID}", "GET", Summary = "Get a record by given a Document Number", Notes = ("Header and Detail record would be return if found."))]
    [Route("/SupplierDebitNotes/simple/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get a record by given a Edit Date", Notes = ("Date format yyyy-MM-dd "))]
    public class SupplierDebitNotesSimple : IReturn<SupplierDebitNotesSimpleResponse>
    {
        /// <summary>
        /// Null when absent; the page route notes give 20 records per page, and the name must match
        /// the {Page} placeholder for the route to bind it.
        /// </summary>
        public int? Page { get; set; }
        public string AcSupDebitNoteMID { get; set; }
        public string fromEditDate { get; set; }
        public string toEditDate { get; set; }
    }

    public class SupplierDebitNotesSimpleResponse : IHasResponseStatus
    {
        /// <summary>
        /// Starting with an empty list keeps the serialized output an empty array when no debit
        /// notes match.
        /// </summary>
        public SupplierDebitNotesSimpleResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.DebitNotes = new List<SupplierDebitNoteSimple>();
        }
        public List<SupplierDebitNoteSimple> DebitNotes { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }
    [Api("Supplier Debit Note API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierDebitNotes/simple", Verbs = "POST", Summary = ("Create a record for Supplier Debit Note"), Notes = ("AcSupDebitNoteMID is a primary key"))]
    public class CreateSupplierDebitNoteSimple
    {
        public SupplierDebitNoteSimple SupplierDebitNote { get; set; }
    }

    public class CreateSupplierDebitNoteSimpleResponse
    {
        public CreateSupplierDebitNoteSimpleResponse()
        {
            this.SupplierDebitNote = new SupplierDebitNoteSimple();
            this.ResponseStatus = new ResponseStatus();
        }
        [DataMember]
        public SupplierDebitNoteSimple SupplierDebitNote { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
