/*
 * Declares the ServiceStack request and response types for supplier debit notes on the currency
 * paths. One GET request type serves five routes: all, page, one document, a document-date range,
 * and an edit-date range. It returns a list of debit notes wrapped with a ResponseStatus. Three
 * POST request types create a note from the body, cancel a note identified only by its path
 * number, and re-create a note from a path number plus a body. Each of these echoes a debit note
 * back with a ResponseStatus.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using SelreVik.ServiceModel.Types;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel {
    #region Get

    /// <summary>
    /// Two routes begin with DebitNote/. One path segment binds to AcSupDebitNoteMID, and two
    /// segments bind to fromDate and toDate, so the segment count alone picks the document or the
    /// date-range lookup.
    /// </summary>
    [Api("Supplier Debit Note API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierDebitNotes/Currency/simple", "GET")]
    [Route("/SupplierDebitNotes/Currency/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/SupplierDebitNotes/Currency/simple/DebitNote/{AcSupDebitNoteMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    [Route("/SupplierDebitNotes/Currency/simple/DebitNote/{fromDate}/{toDate}", "GET", Summary = "Get a record by given a Document Date", Notes = "Date format yyyy-MM-dd ")]
    [Route("/SupplierDebitNotes/Currency/simple/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get a record by given a Edit Date", Notes = "Date format yyyy-MM-dd ")]
    public class SupplierDebitNotesSimple_Currency : IReturn<SupplierDebitNotesSimple_Currency_Response> {
        /// <summary>
        /// Null unless the page route matched; the route notes give 20 records per page.
        /// </summary>
        public int? Page { get; set; }

        public string AcSupDebitNoteMID { get; set; }

        /// <summary>
        /// The dates here are kept as strings, unlike typed DateTime properties. The path text
        /// reaches the service unparsed, and the route notes expect yyyy-MM-dd.
        /// </summary>
        public string fromDate { get; set; }

        public string toDate { get; set; }

        /// <summary>
        /// The edit-date pair comes from its own EditDate route and is likewise left as raw path
        /// text.
        /// </summary>
        public string fromEditDate { get; set; }
        public string toEditDate { get; set; }
    }

    public class SupplierDebitNotesSimple_Currency_Response : IHasResponseStatus {
        /// <summary>
        /// Pre-filling keeps DebitNotes and ResponseStatus non-null even for a response nothing
        /// populated.
        /// </summary>
        public SupplierDebitNotesSimple_Currency_Response() {
            ResponseStatus = new ResponseStatus();
            DebitNotes = new List<SupplierDebitNoteSimple_Currency>();
        }
        public List<SupplierDebitNoteSimple_Currency> DebitNotes { get; set; }

        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion

    #region Post

    /// <summary>
    /// The create route has no path variables, so the whole record, including AcSupDebitNoteMID,
    /// comes from the SupplierDebitNote body property.
    /// </summary>
    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierDebitNotes/Currency/simple", Verbs = "POST", Summary = "Create a record for Supplier Purchase Order", Notes = "AcSupDebitNoteMID is a primary key")]
    public class CreateSupplierDebitNoteSimple_Currency {
        public SupplierDebitNoteSimple_Currency SupplierDebitNote { get; set; }
    }

    public class CreateSupplierDebitNoteSimple_Currency_Response {
        public CreateSupplierDebitNoteSimple_Currency_Response() {
            SupplierDebitNote = new SupplierDebitNoteSimple_Currency();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public SupplierDebitNoteSimple_Currency SupplierDebitNote { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    #endregion

    #region Cancel

    /// <summary>
    /// The cancel route notes describe cancelling by voiding all item quantity and state that a
    /// request is rejected if the note has been matched. The request carries nothing but the
    /// document number.
    /// </summary>
    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierDebitNotes/Currency/simple/cancel/{AcSupDebitNoteMID}", Verbs = "POST", Summary = "Cancel Supplier Purchase Order by void all item quantity.", Notes = "AcSupDebitNoteMID is a document number. Request would be rejected if the Purchase Order being processed (matched).")]
    public class CancelSupplierDebitNoteSimple_Currency {
        /// <summary>
        /// Bound from the cancel path segment; no body record is needed.
        /// </summary>
        public string AcSupDebitNoteMID { get; set; }
    }

    /// <summary>
    /// Even a cancel returns a full debit note object, which the constructor pre-fills so that the
    /// member is present when nothing is assigned.
    /// </summary>
    public class CancelSupplierDebitNoteSimple_Currency_Response {
        public CancelSupplierDebitNoteSimple_Currency_Response() {
            SupplierDebitNote = new SupplierDebitNoteSimple_Currency();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public SupplierDebitNoteSimple_Currency SupplierDebitNote { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion

    #region Re-Create
    /// <summary>
    /// The recreate route combines a document number from the path with a replacement note in the
    /// body. The notes say it is rejected if the note has been matched.
    /// </summary>
    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierDebitNotes/Currency/simple/recreate/{AcSupDebitNoteMID}", Verbs = "POST", Summary = "Re-Create Supplier Purchase Order.", Notes = "AcSupDebitNoteMID is a document number. Request would be rejected if the Purchase Order being processed (matched).")]
    public class ReCreateSupplierDebitNoteSimple_Currency {
        /// <summary>
        /// The path value is bound separately from any document number inside the body's
        /// SupplierDebitNote, so the two can differ.
        /// </summary>
        public string AcSupDebitNoteMID { get; set; }
        public SupplierDebitNoteSimple_Currency SupplierDebitNote { get; set; }
    }

    public class ReCreateSupplierDebitNoteSimple_Currency_Response {
        /// <summary>
        /// Initialized like the other responses so that a rejected re-create still serializes both
        /// members.
        /// </summary>
        public ReCreateSupplierDebitNoteSimple_Currency_Response() {
            SupplierDebitNote = new SupplierDebitNoteSimple_Currency();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public SupplierDebitNoteSimple_Currency SupplierDebitNote { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion
}
