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


    [Authenticate]
    public class CustomerDeliveryOrdersService : Service
    {
        private const int PageCount = 20;

        public CustomerDeliveryOrdersService()
        {
        }

        public object Any(CustomerDeliveryOrders request)
        {
            // A document number takes precedence over a customer code and ignores all date and
            // paging fields.
            if (!string.IsNullOrEmpty(request.DocumentNo))
            {
                var cusDelOrdMQuery = Db.From<AcCusDeliveryOrderM>()
                   .Where(m => m.DocumentNo == request.DocumentNo)
                   .OrderBy(m => m.DocumentNo);

                var cusDelOrders = Db.Select(cusDelOrdMQuery);

                var cusDelOrderDetails = Db.Select(Db.From<AcCusDeliveryOrderD>()
                    .Where(m => m.AcCusDeliveryOrderMID != null && cusDelOrders.Select(o => o.AcCusDeliveryOrderMID).Contains(m.AcCusDeliveryOrderMID))
                    .OrderBy(o => o.AcCusDeliveryOrderMID).ThenBy(o => o.ItemNo));

                // A lookup gives an empty sequence for a missing key, so a header with no lines
                // gets an empty list, not null.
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
                    CustomerDeliveryOrders = documents
                };
            }
            else if (!string.IsNullOrEmpty(request.CustomerCode))
            {
                var cusDelOrdMQuery = Db.From<AcCusDeliveryOrderM>()
                      .Where(m => m.AcCustomerCode == request.CustomerCode)
                      .OrderBy(m => m.DocumentNo);

                if (request.DocumentDateSpecified || request.EditDateSpecified)
                {
                    // Each range applies on its own, and a range whose start is after its end is
                    // left out rather than rejected.
                    if (request.DocumentDateSpecified && request.FromDocumentDate <= request.ToDocumentDate)
                        cusDelOrdMQuery.And(m => m.DocumentDate >= request.FromDocumentDate && m.DocumentDate <= request.ToDocumentDate);

                    if (request.EditDateSpecified && request.FromEditDate <= request.ToEditDate)
                        cusDelOrdMQuery.And(m => m.EditDate >= request.FromEditDate && m.EditDate <= request.ToEditDate);
                }
                else
                {
                    // LastDays is used only when neither range flag is set. It filters on edit
                    // date, counting from local midnight, so 7 means edits since midnight seven
                    // days ago.
                    if (request.LastDays > 0)
                    {
                        var fromDocumentDate = DateTime.Today.AddDays(request.LastDays * -1);
                        cusDelOrdMQuery.And(m => m.EditDate >= fromDocumentDate);
                    }
                }

                var pageIndex = request.PageIndex;

                // A page size below 1 falls back to the default of 20.
                var pageCount = request.PageCount < 1 ? PageCount : request.PageCount;

                // Limit takes rows to skip, then rows to take, so PageIndex counts from zero. For
                // example, PageIndex 2 with page size 20 skips 40 headers and returns headers 41
                // to 60 in document number order.
                cusDelOrdMQuery.Limit(pageIndex * pageCount, pageCount);

                var cusDelOrders = Db.Select(cusDelOrdMQuery);

                // List results carry headers only; DocumentDetails stays null.
                var documents = cusDelOrders.Select(o => new CustomerDeliveryOrder
                    {DocumentHeader = o,DocumentDetails = null});

                return new CustomerDeliveryOrdersResponse
                {
                    CustomerDeliveryOrders = documents.ToList()
                };
            }

            // Neither a document number nor a customer code was given.
            return new HttpResult() {StatusCode = System.Net.HttpStatusCode.BadRequest};
        }

        public object Any(CustomerDeliveryOrderSerialNos request)
        {
            if (!string.IsNullOrEmpty(request.DocumentNo))
            {
                var docHeader = Db.First<AcCusDeliveryOrderM>(
                    m => m.DocumentNo == request.DocumentNo);

                // An unknown document number yields an empty response, not an error.
                if (docHeader == null)
                    return new CustomerDeliveryOrderSerialNosResponse();

                if (request.ItemNo != null)
                {
                    var docDetail = Db.First<AcCusDeliveryOrderD>(
                        m => m.AcCusDeliveryOrderMID == docHeader.AcCusDeliveryOrderMID && m.ItemNo == request.ItemNo);

                    var serials = Db.Select(Db.From<AcCusDeliveryOrderDSerialSimple>()
                        .Where(s => s.AcCusDeliveryOrderMID == docDetail.AcCusDeliveryOrderMID 
                        && s.AcCusDeliveryOrderDID == docDetail.AcCusDeliveryOrderDID));

                    return new CustomerDeliveryOrderSerialNosResponse()
                    {
                        SerialNos = serials
                    };
                }
                else
                {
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
                return new CustomerDeliveryOrderSerialNosResponse();
            }
        }
    }
}
