/*
 * Lists RFID stock records for authenticated callers holding the matching permission. Without a
 * serial number, rows are read newest first by AcRFIDCyrivelStockCompanyID and paged 20 at a time
 * inside the SQL query. With a serial number, every matching row is returned unpaged. Each row is
 * wrapped as the DocumentHeader of an RFIDCyrivelStock.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Collections.Generic;
using System.Linq;

namespace SelreVik.ServiceInterface
{
    //Service decorated with Authenticate attribute
    [Authenticate]
    public class RFIDCyrivelStocksService : Service
    {
        private const int PageCount = 20;
        [RequiredPermission("RFIDCyrivelStock.GET")]
        //Service for return list of RFIDCyrivelStock
        public RFIDCyrivelStocksResponse Get(RFIDCyrivelStocks request)
        {
            var results = request.RFIDSerialNumber.IsNullOrEmpty() ?
                Db.Select(Db.From<AcRFIDCyrivelStockCompany>()
                .OrderByDescending(o => o.AcRFIDCyrivelStockCompanyID)
                .Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount))
                : Db.Select<AcRFIDCyrivelStockCompany>(x => x.RFIDSerialNumber == request.RFIDSerialNumber);

            // No rows yields a response whose list is left unset.
            if (results.Count == 0)
                // No content
                return new RFIDCyrivelStocksResponse();

            List<RFIDCyrivelStock> adaptedResult = results.ConvertAll(o => new RFIDCyrivelStock { DocumentHeader = o });

            return new RFIDCyrivelStocksResponse { RFIDCyrivelStock = adaptedResult };
        }
    }
}
