using System;
using System.Data.SqlTypes;
using System.Linq;
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// 国内納入先受注サービス
    /// </summary>
    [Authenticate]
    public class CustomerSalesOrdersService : Service
    {
        /// <summary>
        /// 最大返却件数
        /// </summary>
        private const int PageCount = 20;

        /// <summary>
        /// 国内納入先受注取得リクエスト
        /// </summary>
        /// <param name="request">リクエストオブジェクト</param>
        /// <returns>レスポンス</returns>
        public object Get(CustomerSalesOrders request)
        {
            // A missing bound becomes the smallest or largest date a SQL Server datetime holds,
            // leaving that side open. Both ends are inclusive.
            var fromDocumentDate = request.fromDocumentDate != null ? Convert.ToDateTime(request.fromDocumentDate) : SqlDateTime.MinValue.Value;
            var toDocumentDate = request.toDocumentDate != null ? Convert.ToDateTime(request.toDocumentDate) : SqlDateTime.MaxValue.Value;
            var fromEditDate = request.fromEditDate != null ? Convert.ToDateTime(request.fromEditDate) : SqlDateTime.MinValue.Value;
            var toEditDate = request.toEditDate != null ? Convert.ToDateTime(request.toEditDate) : SqlDateTime.MaxValue.Value;
            // An empty Key accepts any order with a non-empty SortKey. Otherwise only SortKeys
            // strictly greater than Key are returned. Either way at most PageCount come back, lowest
            // SortKey first.
            var orders = Db.Select(Db.From<AcCusSalesOrderM>().Where(o =>
                                                    (string.IsNullOrEmpty(request.Key)
                                                        ? o.SortKey.Length > 0
                                                        : request.Key.CompareTo(o.SortKey) < 0) &&
                                                    o.DocumentDate >= fromDocumentDate &&
                                                    o.DocumentDate <= toDocumentDate &&
                                                    o.EditDate >= fromEditDate &&
                                                    o.EditDate <= toEditDate).OrderBy(o => o.SortKey).Take(PageCount));
            // ToLookup yields an empty sequence for a header with no detail rows, so the indexer
            // below never throws.
            var orderDetailsLookup = Db.Select<AcCusSalesOrderD>(q => q.Where(o => orders.Select(p => p.AcCusSalesOrderMID).Contains(o.AcCusSalesOrderMID))).ToLookup(o => o.AcCusSalesOrderMID);

            // Key is the highest SortKey returned, so sending it back continues after this batch.
            // It is null when nothing matched. Days truncates: the 1st to the 31st gives 30.
            return new CustomerSalesOrdersResponse
            {
                Key = orders.OrderByDescending(o => o.SortKey).Select(o => o.SortKey).FirstOrDefault(),
                Days = (int)(toDocumentDate - fromDocumentDate).TotalDays,
                RecordCounts = orders.Count,
                SalesOrders = orders.Select(o => new CustomerSalesOrder
                {
                    DocumentHeader = o,
                    DocumentDetails = orderDetailsLookup[o.AcCusSalesOrderMID].ToList(),
                }).ToList()
            };
        }
    }
}
