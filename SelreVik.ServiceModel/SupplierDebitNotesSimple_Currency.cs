/*
 * Declares the ServiceStack messages for supplier debit notes in currency form: a GET query plus
 * create, cancel and re-create commands, each with its own response type. Five routes match the
 * GET request. Which of Page, the document number or a date pair gets filled depends on the route,
 * so the service can choose the query by the non-null properties. Cancel takes only the document
 * number from the path, while re-create takes the number from the path and a full note from the
 * body. Every response constructor builds its note and status, so none is serialized as null.
 */
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack.DataAnnotations;
using System.ComponentModel.DataAnnotations;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Supplier Debit Note API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierDebitNotes/Currency/simple", "GET")]
    [Route("/SupplierDebitNotes/Currency/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/SupplierDebitNotes/Currency/simple/DebitNote/{AcSupDebitNoteMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    [Route("/SupplierDebitNotes/Currency/simple/DebitNote/{fromDate}/{toDate}", "GET", Summary = "Get a record by given a Document Date", Notes = "Date format yyyy-MM-dd ")]
    [Route("/SupplierDebitNotes/Currency/simple/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get a record by given a Edit Date", Notes = "Date format yyyy-MM-dd ")]
    public class SupplierDebitNotesSimple_Currency : IReturn<SupplierDebitNotesSimple_Currency_Response>
    {
        public int? Page { get; set; }
        /// <summary>
        /// The document-number route and the document-date route share the /DebitNote/ prefix and
        /// differ only in segment count: one segment binds here, and two bind fromDate and toDate.
        /// </summary>
        public string AcSupDebitNoteMID { get; set; }
        /// <summary>
        /// The dates are plain strings, so ServiceStack does no date conversion while binding;
        /// checking the yyyy-MM-dd format given in the route notes is left to the service.
        /// </summary>
        public string fromDate { get; set; }
        public string toDate { get; set; }
        public string fromEditDate { get; set; }
        public string toEditDate { get; set; }
    }

    public class SupplierDebitNotesSimple_Currency_Response : IHasResponseStatus
    {
        public SupplierDebitNotesSimple_Currency_Response()
        {
            ResponseStatus = new ServiceStack.ResponseStatus();
            // Starting with an empty list means a query that matches nothing still returns
            // DebitNotes as an empty array.
            DebitNotes = new List<SupplierDebitNoteSimple_Currency>();
        }

        public List<SupplierDebitNoteSimple_Currency> DebitNotes { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierDebitNotes/Currency/simple", "POST", Summary = "Create a record for Supplier Purchase Order", Notes = "AcSupDebitNoteMID is a primary key")]
    public class CreateSupplierDebitNoteSimple_Currency
    {
        public SupplierDebitNoteSimple_Currency SupplierDebitNote { get; set; }
    }

    public class CreateSupplierDebitNoteSimple_Currency_Response
    {
        public CreateSupplierDebitNoteSimple_Currency_Response()
        {
            SupplierDebitNote = new SupplierDebitNoteSimple_Currency();
            ResponseStatus = new ServiceStack.ResponseStatus();
        }

        [DataMember]
        public SupplierDebitNoteSimple_Currency SupplierDebitNote { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierDebitNotes/Currency/simple/cancel/{AcSupDebitNoteMID}", "POST", Summary = "Cancel Supplier Purchase Order by void all item quantity.", Notes = "AcSupDebitNoteMID is a document number. Request would be rejected if the Purchase Order being processed (matched).")]
    public class CancelSupplierDebitNoteSimple_Currency
    {
        /// <summary>
        /// Bound from the cancel path and the only member of this request, so the document number
        /// is all the service receives.
        /// </summary>
        public string AcSupDebitNoteMID { get; set; }
    }

    public class CancelSupplierDebitNoteSimple_Currency_Response
    {
        public CancelSupplierDebitNoteSimple_Currency_Response()
        {
            SupplierDebitNote = new SupplierDebitNoteSimple_Currency();
            ResponseStatus = new ServiceStack.ResponseStatus();
        }

        [DataMember]
        public SupplierDebitNoteSimple_Currency SupplierDebitNote { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierDebitNotes/Currency/simple/recreate/{AcSupDebitNoteMID}", "POST", Summary = "Re-Create Supplier Purchase Order.", Notes = "AcSupDebitNoteMID is a document number. Request would be rejected if the Purchase Order being processed (matched).")]
    public class ReCreateSupplierDebitNoteSimple_Currency
    {
        public string AcSupDebitNoteMID { get; set; }
        /// <summary>
        /// Sent in the body together with the document number taken from the path.
        /// </summary>
        public SupplierDebitNoteSimple_Currency SupplierDebitNote { get; set; }
    }

    public class ReCreateSupplierDebitNoteSimple_Currency_Response
    {
        public ReCreateSupplierDebitNoteSimple_Currency_Response()
        {
            SupplierDebitNote = new SupplierDebitNoteSimple_Currency();
            ResponseStatus = new ServiceStack.ResponseStatus();
        }

        [DataMember]
        public SupplierDebitNoteSimple_Currency SupplierDebitNote { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
