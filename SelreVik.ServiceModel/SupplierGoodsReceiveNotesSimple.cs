/*
 * Defines the request and response shapes for supplier goods receive notes in their simplified
 * form. A GET selects by page, by document number or by an edit-date range, and each route
 * template binds into the property with the same name. A POST creates one goods receive note. Each
 * response carries either a list or a single record together with a ResponseStatus, all created in
 * its constructor.
 */
using System.Collections.Generic;
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Supplier Goods Receive Note API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierGoodsReceiveNotes/simple", "GET")]
    [Route("/SupplierGoodsReceiveNotes/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = ("Each page consists of 20 records"))]
    [Route("/SupplierGoodsReceiveNotes/simple/GoodsReceiveNote/{AcSupGoodsReceiveNoteMID}", "GET", Summary = "Get a record by given a Document Number", Notes = ("Header and Detail record would be Receive if found."))]
    [Route("/SupplierGoodsReceiveNotes/simple/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get a record by given a Edit Date", Notes = ("Date format yyyy-MM-dd "))]
    public class SupplierGoodsReceiveNotesSimple : IReturn<SupplierGoodsReceiveNotesSimpleResponse>
    {
        public int? Page { get; set; }
        /// <summary>
        /// Document number of a single goods receive note; the POST route notes name it the primary
        /// key.
        /// </summary>
        public string AcSupGoodsReceiveNoteMID { get; set; }
        /// <summary>
        /// Both bounds come from one route, so a caller supplies them together as yyyy-MM-dd text;
        /// this type does not validate them.
        /// </summary>
        public string fromEditDate { get; set; }
        public string toEditDate { get; set; }
    }

    public class SupplierGoodsReceiveNotesSimpleResponse : IHasResponseStatus
    {
        public SupplierGoodsReceiveNotesSimpleResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.GoodsReceiveNotes = new List<SupplierGoodsReceiveNoteSimple>();
        }
        public List<SupplierGoodsReceiveNoteSimple> GoodsReceiveNotes { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }
    [Api("Supplier Goods Receive Note API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierGoodsReceiveNotes/simple", Verbs = "POST", Summary = ("Create a record for Supplier Goods Receive Note"), Notes = ("AcSupGoodsReceiveNoteMID is a primary key"))]
    public class CreateSupplierGoodsReceiveNoteSimple
    {
        public SupplierGoodsReceiveNoteSimple SupplierGoodsReceiveNote { get; set; }
    }

    public class CreateSupplierGoodsReceiveNoteSimpleResponse
    {
        public CreateSupplierGoodsReceiveNoteSimpleResponse()
        {
            // Allocating the record here gives the create response a non-null payload even before
            // a result is copied in.
            this.SupplierGoodsReceiveNote = new SupplierGoodsReceiveNoteSimple();
            this.ResponseStatus = new ResponseStatus();
        }
        [DataMember]
        public SupplierGoodsReceiveNoteSimple SupplierGoodsReceiveNote { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
