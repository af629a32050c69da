/*
 * Declares ServiceStack DTOs for supplier refund notes in two forms: a plain one under
 * /SupplierRefundNotes/simple and a Currency one under /SupplierRefundNotes/Currency/simple. Query
 * DTOs bind path segments to their properties and name their list responses through IReturn.
 * Create DTOs wrap one refund note model for a POST.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using SelreVik.ServiceModel.Types;
using System.Runtime.Serialization;
using ServiceStack;


namespace SelreVik.ServiceModel
{
    [Api("Supplier Refund Note API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierRefundNotes/simple", "GET")]
    [Route("/SupplierRefundNotes/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/SupplierRefundNotes/simple/RefundNote/{AcSupRefundNoteMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    [Route("/SupplierRefundNotes/simple/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get records by given Edit Date range", Notes = "Date format yyyy-MM-dd ")]

    public class SupplierRefundNotesSimple : IReturn<SupplierRefundNotesSimpleResponse>
    {
        /// <summary>
        /// This stays null on routes without a {Page} segment.
        /// </summary>
        public int? Page { get; set; }
        /// <summary>
        /// This plain query has no document-date route, so only the document number, page or
        /// edit-date range can narrow it.
        /// </summary>
        public string AcSupRefundNoteMID { get; set; }
        /// <summary>
        /// Unlike the other query DTOs here, these edit dates are DateTime?, so ServiceStack
        /// converts the path text during binding and the handler receives parsed values. They stay
        /// null on routes without the EditDate segments.
        /// </summary>
        public DateTime? fromEditDate { get; set; }
        public DateTime? toEditDate { get; set; }
    }

    public class SupplierRefundNotesSimpleResponse : IHasResponseStatus
    {
        public SupplierRefundNotesSimpleResponse()
        {
            // The empty RefundNotes list means a no-match query returns an empty list unless the
            // handler replaces it.
            ResponseStatus = new ResponseStatus();
            RefundNotes = new List<SupplierRefundNoteSimple>();
        }

        public List<SupplierRefundNoteSimple> RefundNotes { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Supplier Refund Note API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierRefundNotes/simple", "POST", Summary = "Create a record for Supplier Refund Note", Notes = "AcSupRefundNoteMID is a primary key")]
    public class CreateSupplierRefundNoteSimple
    {
        public SupplierRefundNoteSimple SupplierRefundNote { get; set; }
    }


    public class CreateSupplierRefundNoteSimpleResponse
    {
        public CreateSupplierRefundNoteSimpleResponse()
        {
            SupplierRefundNote = new SupplierRefundNoteSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public SupplierRefundNoteSimple SupplierRefundNote { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// The Currency query adds a /RefundNote/{fromDate}/{toDate} route beside
    /// /RefundNote/{AcSupRefundNoteMID}. The segment count after RefundNote decides whether the
    /// document number or the date pair binds.
    /// </summary>
    [Api("Supplier Refund Note API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierRefundNotes/Currency/simple", "GET")]
    [Route("/SupplierRefundNotes/Currency/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/SupplierRefundNotes/Currency/simple/RefundNote/{AcSupRefundNoteMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    [Route("/SupplierRefundNotes/Currency/simple/RefundNote/{fromDate}/{toDate}", "GET", Summary = "Get a record by given a Document Date", Notes = "Date format yyyy-MM-dd ")]
    [Route("/SupplierRefundNotes/Currency/simple/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get a record by given a Edit Date", Notes = "Date format yyyy-MM-dd ")]

    public class SupplierRefundNotesSimple_Currency : IReturn<SupplierRefundNotesSimple_Currency_Response>
    {
        public int? Page { get; set; }
        public string AcSupRefundNoteMID { get; set; }
        /// <summary>
        /// These are kept as strings, so unlike the plain query's DateTime? edit dates, nothing is
        /// converted before the handler sees them.
        /// </summary>
        public string fromDate { get; set; }
        public string toDate { get; set; }
        public string fromEditDate { get; set; }
        public string toEditDate { get; set; }
    }

    public class SupplierRefundNotesSimple_Currency_Response : IHasResponseStatus
    {
        public SupplierRefundNotesSimple_Currency_Response()
        {
            ResponseStatus = new ResponseStatus();
            RefundNotes = new List<SupplierRefundNoteSimple_Currency>();
        }

        public List<SupplierRefundNoteSimple_Currency> RefundNotes { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// This posts one SupplierRefundNoteSimple_Currency. No IReturn is declared, so a typed client
    /// must name the reply type when sending it.
    /// </summary>
    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierRefundNotes/Currency/simple", "POST", Summary = "Create a record for Supplier Purchase Order", Notes = "AcSupRefundNoteMID is a primary key")]
    public class CreateSupplierRefundNoteSimple_Currency
    {
        public SupplierRefundNoteSimple_Currency SupplierRefundNote { get; set; }
    }
}
