/*
 * Answers authenticated requests for customer delivery orders, reading them from the database
 * through OrmLite. One handler returns either a single document with its header and detail lines,
 * or a page of headers filtered by document-date or edit-date ranges. The other handler returns
 * serial numbers for a document, or for one line of it. Both handlers read the header table first
 * and use the result to scope the detail or serial queries, and neither writes data.
 */
namespace SelreVik.ServiceInterface
{
    using SelreVik.ServiceModel.Types.CustomerDeliveryOrder;
    using AcCusDeliveryOrderD = SelreVik.ServiceModel.Types.CustomerDeliveryOrder.AcCusDeliveryOrderD;
    using AcCusDeliveryOrderDSerialSimple = SelreVik.ServiceModel.Types.CustomerDeliveryOrder.AcCusDeliveryOrderDSerialSimple;
    using System;
    using System.Linq;
    using System.Data;
    using System.Collections.Generic;

    using ServiceStack;
    using ServiceStack.OrmLite;

    using SelreVik.ServiceModel;
    using SelreVik.ServiceModel.Types;


    /// <summary>
    /// ServiceStack rejects a request without an authenticated session before either handler runs.
    /// </summary>
    [Authenticate]
    public class CustomerDeliveryOrdersService : Service
    {
        /// <summary>
        /// Headers per page in the paged query, used both as the page size and as the step between
        /// pages.
        /// </summary>
        private const int PageCount = 20;

        public CustomerDeliveryOrdersService()
        {
        }

        public object Any(CustomerDeliveryOrders request)
        {
            // A document number takes precedence and ignores all date and paging fields.
            if (!string.IsNullOrEmpty(request.AcCusDeliveryOrderMID))
            {
                var cusDelOrdMQuery = Db.From<AcCusDeliveryOrderM>()
                   .Where(m => m.AcCusDeliveryOrderMID == request.AcCusDeliveryOrderMID)
                   .OrderBy(m => m.AcCusDeliveryOrderMID);

                var cusDelOrders = Db.Select(cusDelOrdMQuery);

                // Details for all the headers just read are fetched in one query, with their IDs
                // passed into the filter as a list. Ordering by document number, then item number,
                // keeps each document's lines in item order.
                var cusDelOrderDetails = Db.Select(Db.From<AcCusDeliveryOrderD>()
                    .Where(m => m.AcCusDeliveryOrderMID != null && cusDelOrders.Select(o => o.AcCusDeliveryOrderMID).Contains(m.AcCusDeliveryOrderMID))
                    .OrderBy(o => o.AcCusDeliveryOrderMID).ThenBy(o => o.ItemNo));

                // A lookup gives an empty sequence for a key it lacks, so a header with no lines
                // gets an empty list rather than null.
                var orderDetailsLookup = cusDelOrderDetails.ToLookup(o => o.AcCusDeliveryOrderMID);

                var documents = new List<CustomerDeliveryOrder>();

                foreach (var cusDelOrder in cusDelOrders)
                {
                    var document = new CustomerDeliveryOrder
                    {
                        DocumentHeader = cusDelOrder,
                        DocumentDetails = orderDetailsLookup[cusDelOrder.AcCusDeliveryOrderMID].ToList()
                    };

                    documents.Add(document);
                }

                return new CustomerDeliveryOrdersResponse
                {
                    DeliveryOrders = documents
                };
            }
            else if (request.Page != null || request.fromDocumentDate != null || request.fromEditDate != null)
            {
                // Paging below counts along this document-number ordering.
                var cusDelOrdMQuery = Db.From<AcCusDeliveryOrderM>()
                      .OrderBy(m => m.AcCusDeliveryOrderMID);

                // The date routes give yyyy-MM-dd; each range applies on its own, and a range whose
                // start is after its end is left out rather than rejected.
                DateTime fromDocumentDate = Convert.ToDateTime(request.fromDocumentDate), toDocumentDate = Convert.ToDateTime(request.toDocumentDate);
                // Convert.ToDateTime turns a null value into DateTime.MinValue. So a start given
                // without an end makes the end MinValue, the start then exceeds it, and that range
                // is left out by the checks below.
                DateTime fromEditDate = Convert.ToDateTime(request.fromEditDate), toEditDate = Convert.ToDateTime(request.toEditDate);

                if (request.fromDocumentDate != null && fromDocumentDate <= toDocumentDate)
                    cusDelOrdMQuery.And(m => m.DocumentDate >= fromDocumentDate && m.DocumentDate <= toDocumentDate);

                if (request.fromEditDate != null && fromEditDate <= toEditDate)
                    cusDelOrdMQuery.And(m => m.EditDate >= fromEditDate && m.EditDate <= toEditDate);

                // With a date range but no page, GetValueOrDefault gives page 1, so the index is 0
                // and the first 20 headers come back.
                var pageIndex = request.Page.GetValueOrDefault(1) - 1;

                // Limit takes rows to skip, then rows to take; pages count from 1 (the date routes
                // give the first). For example, page 3 skips 40 headers and returns headers 41
                // to 60 in document number order.
                cusDelOrdMQuery.Limit(pageIndex * PageCount, PageCount);

                var cusDelOrders = Db.Select(cusDelOrdMQuery);

                // On this path only headers are returned, and DocumentDetails stays null rather
                // than empty.
                var documents = cusDelOrders.Select(o => new CustomerDeliveryOrder
                    {DocumentHeader = o,DocumentDetails = null});

                return new CustomerDeliveryOrdersResponse
                {
                    DeliveryOrders = documents.ToList()
                };
            }

            // Neither a document number nor a page or date range was given.
            return new HttpResult() {StatusCode = System.Net.HttpStatusCode.BadRequest};
        }

        /// <summary>
        /// Returns serial numbers for a delivery order, narrowed to one line when ItemNo is given.
        /// Every miss yields an empty response rather than an error.
        /// </summary>
        public object Any(CustomerDeliveryOrderSerialNos request)
        {
            if (!string.IsNullOrEmpty(request.AcCusDeliveryOrderMID))
            {
                // The header is read first, so an unknown document number ends here with an empty
                // response before any serial query runs.
                var docHeader = Db.First<AcCusDeliveryOrderM>(
                    m => m.AcCusDeliveryOrderMID == request.AcCusDeliveryOrderMID);

                if (docHeader == null)
                    return new CustomerDeliveryOrderSerialNosResponse();

                if (request.ItemNo != null)
                {
                    // The requested line must exist on that document, and its keys then select the
                    // serials.
                    var docDetail = Db.First<AcCusDeliveryOrderD>(
                        m => m.AcCusDeliveryOrderMID == docHeader.AcCusDeliveryOrderMID && m.ItemNo == request.ItemNo);

                    if (docDetail == null)
                        return new CustomerDeliveryOrderSerialNosResponse();

                    var serials = Db.Select(Db.From<AcCusDeliveryOrderDSerialSimple>()
                        .Where(s => s.AcCusDeliveryOrderMID == docDetail.AcCusDeliveryOrderMID 
                        && s.ItemNo == docDetail.ItemNo));

                    return new CustomerDeliveryOrderSerialNosResponse()
                    {
                        SerialNos = serials
                    };
                }
                else
                {
                    // Without an item number, the serials of every line on the document are
                    // returned together.
                    var serials = Db.Select(Db.From<AcCusDeliveryOrderDSerialSimple>()
                        .Where(s => s.AcCusDeliveryOrderMID == docHeader.AcCusDeliveryOrderMID));

                    return new CustomerDeliveryOrderSerialNosResponse()
                    {
                        SerialNos = serials
                    };
                }
            }
            else
            {
                // Unlike the order handler, a missing document number gives an empty response
                // rather than BadRequest.
                return new CustomerDeliveryOrderSerialNosResponse();
            }
        }
    }
}
