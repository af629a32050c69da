/*
 * Covers simplified supplier goods return notes: a GET request selected by page or document
 * number, a list response, a POST request with one record, and its create response. The GET
 * request has no date-range properties, so only paging and single-document lookup can be
 * expressed. The response constructors set their list or record and their status, so these start
 * non-null.
 */
using System.Collections.Generic;
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Supplier Goods Return Note API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierGoodsReturnNotes/simple", "GET")]
    [Route("/SupplierGoodsReturnNotes/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = ("Each page consists of 20 records"))]
    [Route("/SupplierGoodsReturnNotes/simple/GoodsReturnNote/{AcSupGoodsReturnNoteMID}", "GET", Summary = "Get a record by given a Document Number", Notes = ("Header and Detail record would be return if found."))]
    public class SupplierGoodsReturnNotesSimple : IReturn<SupplierGoodsReturnNotesSimpleResponse>
    {
        public int? Page { get; set; }
        /// <summary>
        /// Bound from the GoodsReturnNote route; the POST route notes name it the primary key.
        /// </summary>
        public string AcSupGoodsReturnNoteMID { get; set; }
    }

    public class SupplierGoodsReturnNotesSimpleResponse : IHasResponseStatus
    {
        public SupplierGoodsReturnNotesSimpleResponse()
        {
            // The preset status and the empty list let a caller read both on a fresh response
            // without a null check.
            this.ResponseStatus = new ResponseStatus();
            this.GoodsReturnNotes = new List<SupplierGoodsReturnNoteSimple>();
        }
        public List<SupplierGoodsReturnNoteSimple> GoodsReturnNotes { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }
    [Api("Supplier Goods Return Note API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierGoodsReturnNotes/simple", Verbs = "POST", Summary = ("Create a record for Supplier Goods Return Note"), Notes = ("AcSupGoodsReturnNoteMID is a primary key"))]
    public class CreateSupplierGoodsReturnNoteSimple
    {
        public SupplierGoodsReturnNoteSimple SupplierGoodsReturnNote { get; set; }
    }

    public class CreateSupplierGoodsReturnNoteSimpleResponse
    {
        public CreateSupplierGoodsReturnNoteSimpleResponse()
        {
            this.SupplierGoodsReturnNote = new SupplierGoodsReturnNoteSimple();
            this.ResponseStatus = new ResponseStatus();
        }
        [DataMember]
        public SupplierGoodsReturnNoteSimple SupplierGoodsReturnNote { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
