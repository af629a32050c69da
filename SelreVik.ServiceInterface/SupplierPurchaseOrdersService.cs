/*
 * Answers an authenticated request for supplier purchase orders. Optional filters become exact key
 * matches or raw SQL conditions, a sort order and a 20-row page are set, AccFn fetches the
 * matching headers, and each header gets its detail rows from a lookup over the detail table.
 */
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack;
using SmartAccDBACC;
using System.Collections.Generic;
using System.Linq;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class SupplierPurchaseOrdersService : Service
    {
        /// <summary>
        /// Page size, used both as the row count and as the step of the offset.
        /// </summary>
        private const int PageCount = 20;

        public object Get(ServiceModel.SupplierPurchaseOrders request)
        {
            // KeyList holds exact column matches and StringList holds raw SQL condition text; both
            // start empty, so a filter that is not given adds nothing.
            var restrictions = new restrictions { KeyList = new List<KeyValue>(), StringList = new List<string>() };

            if (!string.IsNullOrEmpty(request.BranchCode))
            {
                restrictions.KeyList.Add(new KeyValue { ColumnName = "BranchCode", KeyValue = request.BranchCode });
            }

            if (!string.IsNullOrEmpty(request.DocumentDateFrom))
            {
                // Single quotes are doubled so the value stays one SQL string literal. Style 104
                // reads the date as dd.mm.yyyy, and the bound is inclusive.
                restrictions.StringList.Add(@"DocumentDate >= CONVERT(date,'" + request.DocumentDateFrom.Replace("'", "''") + @"', 104)");
            }

            if (!string.IsNullOrEmpty(request.DocumentDateTo))
            {
                restrictions.StringList.Add(@"DocumentDate <= CONVERT(date,'" + request.DocumentDateTo.Replace("'", "''") + @"', 104)");
            }

            if (!string.IsNullOrEmpty(request.SupplierCode))
            {
                restrictions.KeyList.Add(new KeyValue { ColumnName = "SupplierCode", KeyValue = request.SupplierCode });
            }

            if (!string.IsNullOrEmpty(request.DocumentNo))
            {
                // Matches any document number that contains the given text.
                restrictions.StringList.Add(@"DocumentNo LIKE '%" + request.DocumentNo.Replace("'", "''") + @"%'");
            }

            if (!string.IsNullOrEmpty(request.Sort))
            {
                // Lower-casing makes "Date" pick date order; any other non-empty value sorts by
                // number only.
                switch (request.Sort.ToLower())
                {
                    case "date":
                        restrictions.SortList = new List<string> { @"DocumentDate", @"DocumentNo" };
                        break;
                    default:
                        restrictions.SortList = new List<string> { @"DocumentNo" };
                        break;
                }
            }
            else
            {
                restrictions.SortList = new List<string> { @"DocumentDate", @"DocumentNo" };
            }

            if (request.Page == null)
            {
                request.Page = 1;
            }
            // Pages are 1-based, so page 3 gives offset (3-1)*20 = 40.
            restrictions.Offset = (int)((request.Page - 1) * PageCount);
            restrictions.Rows = PageCount;

            var service = new AccFn();
            var orders = service.GetAcSupPurchaseOrderMList(restrictions);

            // A lookup yields an empty sequence for a missing ID, so a header with no detail rows
            // gets an empty list.
            var orderDetailsLookup = service.Db.Select<AcSupPurchaseOrderD>().ToLookup(o => o.AcSupPurchaseOrderMID);

            return new SupplierPurchaseOrdersResponse
            {
                Result = new ServiceModel.Types.SupplierPurchaseOrders
                {
                    SupplierPurchaseOrders = orders.Select(o => new SupplierPurchaseOrder
                    {
                        DocumentHeader = o,
                        DocumentDetails = orderDetailsLookup[o.AcSupPurchaseOrderMID].ToList()
                    }).ToList()
                }
            };
        }
    }
}
