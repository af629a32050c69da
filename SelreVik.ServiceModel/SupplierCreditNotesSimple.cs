/*
 * Holds the contracts for querying and creating simplified supplier credit notes. The GET request
 * binds a page, a document number or an edit-date range from its path. It also exposes company,
 * location, supplier, posting-date and status filters that no route template names, so those
 * arrive only through the query string. Results come back as a list of credit notes with a status.
 * The POST carries one credit note, and its response returns a record and a status.
 */
using System;
using System.Collections.Generic;
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Supplier Credit Note API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierCreditNotes/simple", "GET")]
    [Route("/SupplierCreditNotes/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = ("Each page consists of 20 records"))]
    [Route("/SupplierCreditNotes/simple/CreditNote/{AcSupCreditNoteMID}", "GET", Summary = "Get a record by given a Document Number", Notes = ("Header and Detail record would be return if found."))]
    [Route("/SupplierCreditNotes/simple/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get a record by given a Edit Date", Notes = ("Date format yyyy-MM-dd "))]
    public class SupplierCreditNotesSimple : IReturn<SupplierCreditNotesSimpleResponse>
    {
        public int? Page { get; set; }
        public string AcSupCreditNoteMID { get; set; }
        /// <summary>
        /// The edit-date route fills these string bounds as yyyy-MM-dd text, which the route notes
        /// describe.
        /// </summary>
        public string fromEditDate { get; set; }
        public string toEditDate { get; set; }
        public string AcCompanyID { get; set; }
        public string AcLocationID { get; set; }
        public string AcSupplierID { get; set; }
        /// <summary>
        /// Nullable, so an omitted bound stays null instead of taking DateTime.MinValue.
        /// </summary>
        public DateTime? FromEditDate { get; set; }
        public DateTime? FromPostingDate { get; set; }
        /// <summary>
        /// These flags are strings, not booleans, so any text value is accepted when the request is
        /// bound.
        /// </summary>
        public string IsCancel { get; set; }
        public string IsPosted { get; set; }
        public DateTime? ToEditDate { get; set; }
        public DateTime? ToPostingDate { get; set; }
    }

    public class SupplierCreditNotesSimpleResponse : IHasResponseStatus
    {
        /// <summary>
        /// The list starts empty, so a result with no credit notes serializes as an empty array.
        /// </summary>
        public SupplierCreditNotesSimpleResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.CreditNotes = new List<SupplierCreditNoteSimple>();
        }
        public List<SupplierCreditNoteSimple> CreditNotes { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }
    [Api("Supplier Credit Note API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierCreditNotes/simple", Verbs = "POST", Summary = ("Create a record for Supplier Credit Note"), Notes = ("AcSupCreditNoteMID is a primary key"))]
    public class CreateSupplierCreditNoteSimple
    {
        public SupplierCreditNoteSimple SupplierCreditNote { get; set; }
    }

    public class CreateSupplierCreditNoteSimpleResponse
    {
        public CreateSupplierCreditNoteSimpleResponse()
        {
            this.SupplierCreditNote = new SupplierCreditNoteSimple();
            this.ResponseStatus = new ResponseStatus();
        }
        [DataMember]
        public SupplierCreditNoteSimple SupplierCreditNote { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
