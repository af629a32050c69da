/*
 * Declares the request and response message types for a ServiceStack web API over stock and
 * supplier data: paged lookups of master lists such as receive types, sizes, write-off types and
 * supplier groups, plus list-and-create endpoints for stock and supplier transaction documents.
 * The [Route] attributes map each URL template and HTTP verb to a request type, and placeholders
 * such as {Page} or {AcStockSizeID} fill the property of the same name. IReturn<T> ties each GET
 * request to its response type so typed clients can deserialize the reply. Each response
 * constructor creates its list and ResponseStatus up front, so a handler can append records
 * without checking for null. No handling logic lives here; these types only carry data between
 * client and service.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using System.Linq.Expressions;
using System.Reflection;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
#region Stock Receive Type

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// All three GET routes bind to this one request type, so the handler sees whichever of Page or
    /// AcStockReceiveTypeID the chosen route filled. On the bare route both stay null unless they
    /// are sent in the query string, which can also set both at once.
    /// </summary>
    [Api("Stock Receive Types API")]
    [Tag("Stock Module")]
    [Route("/StockReceiveTypes", "GET")]
    [Route("/StockReceiveTypes/page/{Page}", "GET", Summary = "Get records by given a page number",
        Notes = "Each page consists of 20 records")]
    [Route("/StockReceiveTypes/AcStockReceiveTypeID/{AcStockReceiveTypeID}", "GET", Summary = "Get records for given ID",
        Notes = "")]

    public class StockReceiveTypes : IReturn<StockReceiveTypesResponse>
    {
        /// <summary>
        /// Nullable, so an omitted page is null rather than 0. The "Default 1" in the description
        /// is documentation only and nothing here applies it. On the /page/{Page} route the path
        /// segment is converted to int.
        /// </summary>
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }
        /// <summary>
        /// No route template names this, so it can only come from the query string or body. The
        /// 20-record default is stated in the description, not enforced here.
        /// </summary>
        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }
        /// <summary>
        /// Filled from the last segment of the AcStockReceiveTypeID route. It is a string, so any
        /// text is accepted as given.
        /// </summary>
        public string AcStockReceiveTypeID { get; set; }
    }

    /// <summary>
    /// Paged reply for the receive-type lookup. IHasResponseStatus gives ServiceStack a standard
    /// place to report error details through ResponseStatus.
    /// </summary>
    public class StockReceiveTypesResponse : IHasResponseStatus
    {
        /// <summary>
        /// Sets both counters to 0 and the list to empty, so a reply the handler never fills still
        /// serializes as an empty page with zero totals rather than nulls.
        /// </summary>
        public StockReceiveTypesResponse()
        {

            ResponseStatus = new ResponseStatus(); ;
            StockReceiveTypes = new List<AcStockReceiveType>();
            TotalRecords = 0;
            TotalRecordsInPage = 0;
        }
        [DataMember]
        public List<AcStockReceiveType> StockReceiveTypes { get; set; }
        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
        /// <summary>
        /// The two counters differ on the last page. For example, 45 matching records split 20 per
        /// page gives a third page with TotalRecordsInPage 5, while TotalRecords stays 45.
        /// </summary>
        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }
        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }
}
#endregion
#region Stock Size

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// Same paging and lookup-by-ID pattern as the receive types, keyed by AcStockSizeID.
    /// </summary>
    [Api("Stock Sizes API")]
    [Tag("Stock Module")]
    [Route("/StockSizes", "GET")]
    [Route("/StockSizes/page/{Page}", "GET", Summary = "Get records by given a page number",
        Notes = "Each page consists of 20 records")]
    [Route("/StockSizes/AcStockSizeID/{AcStockSizeID}", "GET", Summary = "Get records for given ID",
        Notes = "")]

    public class StockSizes : IReturn<StockSizesResponse>
    {
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }
        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }
        public string AcStockSizeID { get; set; }
    }

    /// <summary>
    /// Mirrors the receive-type reply: the list, ResponseStatus and both counters start empty or
    /// zero in the constructor.
    /// </summary>
    public class StockSizesResponse : IHasResponseStatus
    {
        public StockSizesResponse()
        {

            ResponseStatus = new ResponseStatus(); ;
            StockSizes = new List<AcStockSize>();
            TotalRecords = 0;
            TotalRecordsInPage = 0;
        }
        [DataMember]
        public List<AcStockSize> StockSizes { get; set; }
        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }
        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }
}
#endregion
#region Stock Take

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// GET request for stock take documents. Unlike the master-list requests, it has no
    /// RecordsPerPage, so the page size is left to the handler. The route notes say a lookup by
    /// AcStockTakeMID returns the header and its detail lines.
    /// </summary>
    [Api("Stock Take API")]
    [Tag("Stock Module - Transaction")]
    [Route("/StockTakes/simple", "GET")]
    [Route("/StockTakes/simple/page/{Page}", "GET", Summary = "Get records by given a page number",
        Notes = "Each page consists of 20 records")]
    [Route("/StockTakes/simple/StockTake/{AcStockTakeMID}", "GET",
        Summary = "Get a record by given a Document Number",
        Notes = "Header and Detail record would be return if found.")]
    public class StockTakesSimple : IReturn<StockTakesSimpleResponse>
    {
        /// <summary>
        /// Bound from /page/{Page}; null on the other two routes unless it is supplied in the query
        /// string.
        /// </summary>
        public int? Page { get; set; }
        public string AcStockTakeMID { get; set; }
    }
    /// <summary>
    /// Carries no TotalRecords counters, so callers cannot learn the overall record count from this
    /// reply.
    /// </summary>
    public class StockTakesSimpleResponse : IHasResponseStatus
    {
        public StockTakesSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            StockAdustments = new List<StockTakeSimple>();
        }
        /// <summary>
        /// The JSON key clients must read is exactly this property name as written.
        /// </summary>
        public List<StockTakeSimple> StockAdustments { get; set; }

        public ResponseStatus ResponseStatus { get; set; }
    }
    /// <summary>
    /// Shares its path with the GET routes of StockTakesSimple; the POST verb selects this type
    /// instead. It does not implement IReturn&lt;T&gt;, so typed clients must name
    /// CreateStockTakeSimpleResponse explicitly when sending it.
    /// </summary>
    [Api("Stock Take API")]
    [Tag("Stock Module - Transaction")]
    [Route("/StockTakes/simple", Verbs = "POST",
                   Summary = "Create a record for Stock Take",
                   Notes = "AcStockTakeMID is a primary key")]
    public class CreateStockTakeSimple
    {
        /// <summary>
        /// The whole document to create travels in the request body under this property. The route
        /// notes make AcStockTakeMID its primary key.
        /// </summary>
        public StockTakeSimple StockTake { get; set; }
    }
    /// <summary>
    /// Reply to a create. It has a ResponseStatus property but does not declare IHasResponseStatus.
    /// </summary>
    public class CreateStockTakeSimpleResponse
    {
        /// <summary>
        /// Starts with an empty StockTakeSimple rather than null, so an unfilled reply still
        /// carries an object.
        /// </summary>
        public CreateStockTakeSimpleResponse()
        {
            StockTake =new StockTakeSimple();
            ResponseStatus = new ResponseStatus();
        }
        [DataMember]
        public StockTakeSimple StockTake { get; set; }
        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}

#endregion

#region Stock Transfer

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// GET request for stock transfer documents, selected by page, document number, a document-date
    /// range or an edit-date range. Each date route needs both bounds in the path, for example
    /// /DocumentDate/2020-01-01/2020-01-31.
    /// </summary>
    [Api("Stock Transfer API")]
    [Tag("Stock Module - Transaction")]
    [Route("/StockTransfers/simple", "GET")]
    [Route("/StockTransfers/simple/page/{Page}", "GET", Summary = "Get records by given a page number",
        Notes = "Each page consists of 20 records")]
    [Route("/StockTransfers/simple/StockTransfer/{AcStockTransferMID}", "GET",
        Summary = "Get a record by given a Document Number",
        Notes = "Header and Detail record would be return if found.")]
    [Route("/StockTransfers/simple/DocumentDate/{fromDocumentDate}/{toDocumentDate}", "GET",
        Summary = "Get a record by given a Document Date",
        Notes = "Date format yyyy-MM-dd ")]
    [Route("/StockTransfers/simple/EditDate/{fromEditDate}/{toEditDate}", "GET",
        Summary = "Get a record by given a Edit Date",
        Notes = "Date format yyyy-MM-dd ")]
    public class StockTransfersSimple : IReturn<StockTransfersSimpleResponse>
    {
        /// <summary>
        /// Bound only by the /page/{Page} route or by the query string.
        /// </summary>
        public int? Page { get; set; }
        public string AcStockTransferMID { get; set; }
        /// <summary>
        /// The four lower-case date fields are filled by the two date-range routes. They stay raw
        /// strings, and nothing here checks the yyyy-MM-dd form named in the route notes.
        /// </summary>
        public string fromDocumentDate { get; set; }
        public string toDocumentDate { get; set; }
        public string fromEditDate { get; set; }
        public string toEditDate { get; set; }

        /// <summary>
        /// No route template names these filters, so they can only be bound from the query string
        /// or body. The shown code does not link them to the route-bound fields above, such as
        /// DocumentDateFrom to fromDocumentDate.
        /// </summary>
        public string DocumentDateFrom { get; set; }
        public string DocumentDateTo { get; set; }
        public string DocumentNumber { get; set; }
        public string DocumentRemark { get; set; }
        public string DriverID { get; set; }
        public string EditDateFrom { get; set; }
        public string EditDateTo { get; set; }
        public string IsCancel { get; set; }
        public string LocationIDFrom { get; set; }
        public string LocationIDTo { get; set; }
        /// <summary>
        /// A second pair of paging values beside Page. How the handler chooses between PageNumber
        /// and Page is not decided here.
        /// </summary>
        public int? PageNumber { get; set; }
        public int? RecordCount { get; set; }
        public string RefDocumentNo { get; set; }
        public string VehicleID { get; set; }
    }
    /// <summary>
    /// Holds the matching transfers. Like the other transaction replies, it has no total counts.
    /// </summary>
    public class StockTransfersSimpleResponse : IHasResponseStatus
    {
        public StockTransfersSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            StockTransfers = new List<StockTransferSimple>();
        }
        public List<StockTransferSimple> StockTransfers { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }
    /// <summary>
    /// POST on the same path as the transfer GET routes, with the verb telling them apart. It has
    /// no IReturn&lt;T&gt;, so the response type must be given explicitly on typed clients.
    /// </summary>
    [Api("Stock Transfer API")]
    [Tag("Stock Module - Transaction")]
    [Route("/StockTransfers/simple", Verbs = "POST",
                   Summary = "Create a record for Stock Transfer",
                   Notes = "AcStockTransferMID is a primary key")]
    public class CreateStockTransferSimple
    {
        public StockTransferSimple StockTransfer { get; set; }
    }
    /// <summary>
    /// The constructor makes an empty StockTransferSimple, so the StockTransfer property is
    /// non-null even if the handler never assigns it.
    /// </summary>
    public class CreateStockTransferSimpleResponse
    {
        public CreateStockTransferSimpleResponse()
        {
            StockTransfer = new StockTransferSimple();
            ResponseStatus = new ResponseStatus();
        }
        [DataMember]
        public StockTransferSimple StockTransfer { get; set; }
        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}

#endregion

#region Stock Transit

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// GET request for stock transit documents. The routes add an IsOutstanding filter to the page,
    /// document-number and date-range selectors. The route notes say all documents are returned
    /// when no outstanding filter is given.
    /// </summary>
    [Api("Stock Transit API")]
    [Tag("Stock Module - Transaction")]
    [Route("/StockTransits/simple", "GET")]
    [Route("/StockTransits/simple/page/{Page}", "GET", Summary = "Get records by given a page number",
        Notes = "Each page consists of 20 records")]
    [Route("/StockTransits/simple/IsOutstanding/{IsOutstanding}", "GET", Summary = "Get records by given a outstanding filter",
        Notes = "Default will return all document")]
    [Route("/StockTransits/simple/StockTransit/{AcStockTransitMID}", "GET",
        Summary = "Get a record by given a Document Number",
        Notes = "Header and Detail record would be return if found.")]
    [Route("/StockTransits/simple/DocumentDate/{fromDocumentDate}/{toDocumentDate}", "GET",
        Summary = "Get a record by given a Document Date",
        Notes = "Date format yyyy-MM-dd ")]
    [Route("/StockTransits/simple/EditDate/{fromEditDate}/{toEditDate}", "GET",
        Summary = "Get a record by given a Edit Date",
        Notes = "Date format yyyy-MM-dd ")]
    public class StockTransitsSimple : IReturn<StockTransitsSimpleResponse>
    {
        public int? Page { get; set; }
        public string AcStockTransitMID { get; set; }
        /// <summary>
        /// Kept as a string, not a bool, so any path text is accepted as given; its interpretation
        /// is left to the handler.
        /// </summary>
        public string IsOutstanding { get; set; }
        /// <summary>
        /// Date-range bounds from the two range routes, kept as unparsed strings; both parts of a
        /// pair arrive together when those routes are used.
        /// </summary>
        public string fromDocumentDate { get; set; }
        public string toDocumentDate { get; set; }
        public string fromEditDate { get; set; }
        public string toEditDate { get; set; }

    }
    /// <summary>
    /// The records appear under the singular key StockTransit even though it holds a list.
    /// </summary>
    public class StockTransitsSimpleResponse : IHasResponseStatus
    {
        public StockTransitsSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            StockTransit = new List<StockTransitSimple>();
        }
        public List<StockTransitSimple> StockTransit { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }
    /// <summary>
    /// POST counterpart on the transit path. Per the route notes, AcStockTransitMID in the body is
    /// the primary key.
    /// </summary>
    [Api("Stock Transit API")]
    [Tag("Stock Module - Transaction")]
    [Route("/StockTransits/simple", Verbs = "POST",
                   Summary = "Create a record for Stock Transit",
                   Notes = "AcStockTransitMID is a primary key")]
    public class CreateStockTransitSimple
    {
        public StockTransitSimple StockTransit { get; set; }
    }
    /// <summary>
    /// Both properties are created in the constructor, so neither is null when serialized.
    /// </summary>
    public class CreateStockTransitSimpleResponse
    {
        public CreateStockTransitSimpleResponse()
        {
            StockTransit = new StockTransitSimple();
            ResponseStatus = new ResponseStatus();
        }
        [DataMember]
        public StockTransitSimple StockTransit { get; set; }
        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
#endregion

#region Stock WriteOff

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// GET request for write-off documents, selected by page or by the document number
    /// AcStockWriteOffMID; it has no date-range routes.
    /// </summary>
    [Api("Stock Write-Off API")]
    [Tag("Stock Module - Transaction")]
    [Route("/StockWriteOffs/simple", "GET")]
    [Route("/StockWriteOffs/simple/page/{Page}", "GET", Summary = "Get records by given a page number",
        Notes = "Each page consists of 20 records")]
    [Route("/StockWriteOffs/simple/StockWriteOff/{AcStockWriteOffMID}", "GET",
        Summary = "Get a record by given a Document Number",
        Notes = "Header and Detail record would be return if found.")]
    public class StockWriteOffsSimple : IReturn<StockWriteOffsSimpleResponse>
    {
        public int? Page { get; set; }
        public string AcStockWriteOffMID { get; set; }
    }
    /// <summary>
    /// The write-off list starts empty and ResponseStatus is non-null from construction.
    /// </summary>
    public class StockWriteOffsSimpleResponse : IHasResponseStatus
    {
        public StockWriteOffsSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            StockWriteOffs = new List<StockWriteOffSimple>();
        }
        public List<StockWriteOffSimple> StockWriteOffs { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }
    /// <summary>
    /// POST on the write-off path, carrying one StockWriteOffSimple document in the body.
    /// </summary>
    [Api("Stock WriteOff API")]
    [Tag("Stock Module - Transaction")]
    [Route("/StockWriteOffs/simple", Verbs = "POST",
                   Summary = "Create a record for Stock WriteOff",
                   Notes = "AcStockWriteOffMID is a primary key")]
    public class CreateStockWriteOffSimple
    {
        public StockWriteOffSimple StockWriteOff { get; set; }
    }
    /// <summary>
    /// The reply's StockWriteOff starts as an empty object rather than null.
    /// </summary>
    public class CreateStockWriteOffSimpleResponse
    {
        public CreateStockWriteOffSimpleResponse()
        {
            StockWriteOff = new StockWriteOffSimple();
            ResponseStatus = new ResponseStatus();
        }
        [DataMember]
        public StockWriteOffSimple StockWriteOff { get; set; }
        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}

#endregion

#region Stock Write-Off Types

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// Paged master list of write-off types, with the same routes, optional paging fields and
    /// lookup by ID as the other type lists.
    /// </summary>
    [Api("Stock Write-Off Types API")]
    [Tag("Stock Module")]
    [Route("/StockWriteOffTypes", "GET")]
    [Route("/StockWriteOffTypes/page/{Page}", "GET", Summary = "Get records by given a page number",
        Notes = "Each page consists of 20 records")]
    [Route("/StockWriteOffTypes/AcStockWriteOffTypeID/{AcStockWriteOffTypeID}", "GET", Summary = "Get records for given ID",
        Notes = "")]

    public class StockWriteOffTypes : IReturn<StockWriteOffTypesResponse>
    {
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }
        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }
        public string AcStockWriteOffTypeID { get; set; }
    }

    /// <summary>
    /// Same reply shape as the other master lists: one record list, ResponseStatus, and two
    /// counters starting at 0.
    /// </summary>
    public class StockWriteOffTypesResponse : IHasResponseStatus
    {
        public StockWriteOffTypesResponse()
        {

            ResponseStatus = new ResponseStatus(); ;
            StockWriteOffTypes = new List<AcStockWriteOffType>();
            TotalRecords = 0;
            TotalRecordsInPage = 0;
        }
        [DataMember]
        public List<AcStockWriteOffType> StockWriteOffTypes { get; set; }
        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }
        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }
}
#endregion

#region Supplier Credit Note

namespace SelreVik.ServiceModel
{
}

#endregion

#region Supplier Goods Receive Note

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// GET request for supplier goods receive notes. It offers page, document-number and
    /// edit-date-range routes, but no document-date route.
    /// </summary>
    [Api("Supplier Goods Receive Note API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierGoodsReceiveNotes/simple", "GET")]
    [Route("/SupplierGoodsReceiveNotes/simple/page/{Page}", "GET", Summary = "Get records by given a page number",
        Notes = "Each page consists of 20 records")]
    [Route("/SupplierGoodsReceiveNotes/simple/GoodsReceiveNote/{AcSupGoodsReceiveNoteMID}", "GET",
        Summary = "Get a record by given a Document Number",
        Notes = "Header and Detail record would be Receive if found.")]
    [Route("/SupplierGoodsReceiveNotes/simple/EditDate/{fromEditDate}/{toEditDate}", "GET",
        Summary = "Get a record by given a Edit Date",
        Notes = "Date format yyyy-MM-dd ")]
    public class SupplierGoodsReceiveNotesSimple : IReturn<SupplierGoodsReceiveNotesSimpleResponse>
    {
        public int? Page { get; set; }
        public string AcSupGoodsReceiveNoteMID { get; set; }
        /// <summary>
        /// Both edit-date bounds come from the EditDate route as raw strings with no format check
        /// here.
        /// </summary>
        public string fromEditDate { get; set; }
        public string toEditDate { get; set; }

    }
    /// <summary>
    /// Replies with the notes under GoodsReceiveNotes and no total counts.
    /// </summary>
    public class SupplierGoodsReceiveNotesSimpleResponse : IHasResponseStatus
    {
        public SupplierGoodsReceiveNotesSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            GoodsReceiveNotes = new List<SupplierGoodsReceiveNoteSimple>();
        }
        public List<SupplierGoodsReceiveNoteSimple> GoodsReceiveNotes { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }
    /// <summary>
    /// POST on the goods-receive-note path; the verb separates it from the GET routes above.
    /// </summary>
    [Api("Supplier Goods Receive Note API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierGoodsReceiveNotes/simple", Verbs = "POST",
                   Summary = "Create a record for Supplier Goods Receive Note",
                   Notes = "AcSupGoodsReceiveNoteMID is a primary key")]
    public class CreateSupplierGoodsReceiveNoteSimple
    {
        public SupplierGoodsReceiveNoteSimple SupplierGoodsReceiveNote { get; set; }
    }
    /// <summary>
    /// The constructor fills SupplierGoodsReceiveNote with an empty object, so the property is
    /// never null in a fresh reply.
    /// </summary>
    public class CreateSupplierGoodsReceiveNoteSimpleResponse
    {
        public CreateSupplierGoodsReceiveNoteSimpleResponse()
        {
            SupplierGoodsReceiveNote = new SupplierGoodsReceiveNoteSimple();
            ResponseStatus = new ResponseStatus();
        }
        [DataMember]
        public SupplierGoodsReceiveNoteSimple SupplierGoodsReceiveNote { get; set; }
        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}

#endregion

#region Supplier Goods Return Note

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// GET request for supplier goods return notes, selected only by page or by
    /// AcSupGoodsReturnNoteMID.
    /// </summary>
    [Api("Supplier Goods Return Note API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierGoodsReturnNotes/simple", "GET")]
    [Route("/SupplierGoodsReturnNotes/simple/page/{Page}", "GET", Summary = "Get records by given a page number",
        Notes = "Each page consists of 20 records")]
    [Route("/SupplierGoodsReturnNotes/simple/GoodsReturnNote/{AcSupGoodsReturnNoteMID}", "GET",
        Summary = "Get a record by given a Document Number",
        Notes = "Header and Detail record would be return if found.")]
    public class SupplierGoodsReturnNotesSimple : IReturn<SupplierGoodsReturnNotesSimpleResponse>
    {
        public int? Page { get; set; }
        public string AcSupGoodsReturnNoteMID { get; set; }
    }
    /// <summary>
    /// The list of return notes starts empty, so a search with no matches still serializes an empty
    /// array.
    /// </summary>
    public class SupplierGoodsReturnNotesSimpleResponse : IHasResponseStatus
    {
        public SupplierGoodsReturnNotesSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            GoodsReturnNotes = new List<SupplierGoodsReturnNoteSimple>();
        }
        public List<SupplierGoodsReturnNoteSimple> GoodsReturnNotes { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }
    /// <summary>
    /// POST on the return-note path, creating one document sent under SupplierGoodsReturnNote.
    /// </summary>
    [Api("Supplier Goods Return Note API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierGoodsReturnNotes/simple", Verbs = "POST",
                   Summary = "Create a record for Supplier Goods Return Note",
                   Notes = "AcSupGoodsReturnNoteMID is a primary key")]
    public class CreateSupplierGoodsReturnNoteSimple
    {
        public SupplierGoodsReturnNoteSimple SupplierGoodsReturnNote { get; set; }
    }
    /// <summary>
    /// Both properties are initialized so the reply is never sent with nulls in them.
    /// </summary>
    public class CreateSupplierGoodsReturnNoteSimpleResponse
    {
        public CreateSupplierGoodsReturnNoteSimpleResponse()
        {
            SupplierGoodsReturnNote = new SupplierGoodsReturnNoteSimple();
            ResponseStatus = new ResponseStatus();
        }
        [DataMember]
        public SupplierGoodsReturnNoteSimple SupplierGoodsReturnNote { get; set; }
        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}

#endregion

#region Supplier Group

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// Paged master list of supplier groups, keyed by AcSupGroupID, following the same pattern as
    /// the stock type lists.
    /// </summary>
    [Api("Supplier Groups API")]
    [Tag("Supplier Module")]
    [Route("/SupplierGroups", "GET")]
    [Route("/SupplierGroups/page/{Page}", "GET", Summary = "Get records by given a page number",
        Notes = "Each page consists of 20 records")]
    [Route("/SupplierGroups/AcSupGroupID/{AcSupGroupID}", "GET", Summary = "Get records for given ID",
        Notes = "")]

    public class SupplierGroups : IReturn<SupplierGroupsResponse>
    {
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }
        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }
        public string AcSupGroupID { get; set; }
    }

    /// <summary>
    /// The group list, ResponseStatus and both counters are all set in the constructor before any
    /// handler runs.
    /// </summary>
    public class SupplierGroupsResponse : IHasResponseStatus
    {
        public SupplierGroupsResponse()
        {

            ResponseStatus = new ResponseStatus(); ;
            SupplierGroups = new List<AcSupGroup>();
            TotalRecords = 0;
            TotalRecordsInPage = 0;
        }
        [DataMember]
        public List<AcSupGroup> SupplierGroups { get; set; }
        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }
        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }
}
#endregion
#region Supplier Invoice

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// Every route and the "Deprecated Services" tag mark this endpoint as deprecated in the
    /// generated API metadata; the routes still bind requests. It is selected by page or by
    /// document number.
    /// </summary>
    [Api("Supplier Invoice API")]
    [Tag("Supplier Module - Transaction")]
    [Tag("Deprecated Services")]
    [Route("/SupplierInvoices", "GET",Notes="Deprecated")]
    [Route("/SupplierInvoices/page/{Page}", "GET", Summary = "Get records by given a page number",
        Notes = "Deprecated. Each page consists of 20 records")]
    [Route("/SupplierInvoices/Invoice/{AcCusInvoiceMID}", "GET",
        Summary = "Get a record by given a Document Number",
        Notes = "Deprecated. Header and Detail record would be return if found.")]

    public class SupplierInvoices : IReturn<SupplierInvoicesResponse>
    {
        /// <summary>
        /// Bound from the /page/{Page} route; null otherwise unless sent in the query string.
        /// </summary>
        public int? Page { get; set; }
        /// <summary>
        /// Filled from the /Invoice/{AcCusInvoiceMID} route segment, so the document number keeps
        /// the name used in that template.
        /// </summary>
        public string AcCusInvoiceMID { get; set; }
    }
}
#endregion
