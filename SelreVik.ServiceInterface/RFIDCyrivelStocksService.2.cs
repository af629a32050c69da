/*
 * Returns RFID stock records. If a serial number is given, it returns every row matching it;
 * otherwise it returns one 20-row page with the highest AcRFIDCyrivelStockCompanyID first. Each
 * row is wrapped as the document header of its own RFIDCyrivelStock.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Data;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class RFIDCyrivelStocksService : Service
    {
        private const int PageCount = 20;

        [RequiredPermission("RFIDCyrivelStock.GET")]
        public RFIDCyrivelStocksResponse Get(RFIDCyrivelStocks request)
        {
            var result = new List<AcRFIDCyrivelStockCompany>();

            // An empty serial number is treated the same as a missing one and selects the paged
            // listing.
            if(request.RFIDSerialNumber.IsNullOrEmpty())
            {
                // The ordering runs in SQL, but Skip and Take apply in memory to the full ordered
                // result; Page defaults to 1.
                result = Db.Select(Db.From<AcRFIDCyrivelStockCompany>()
                            .OrderByDescending(o => o.AcRFIDCyrivelStockCompanyID))
                            .Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount)
                            .Take(PageCount)
                            .ToList();
            }
            else
            {
                // The serial-number filter becomes the SQL WHERE clause, and no paging applies.
                result = Db.Select<AcRFIDCyrivelStockCompany>(x =>
                             x.RFIDSerialNumber == request.RFIDSerialNumber);
            }

            // If no rows match, the response is returned with RFIDCyrivelStock left unset.
            if (result.Count == 0)
            {
                return new RFIDCyrivelStocksResponse();

            }

            // Each row becomes the DocumentHeader of its own RFIDCyrivelStock.
            var RFIDCyrivelStocks = result.ConvertAll(o =>
            {
                var RFIDCyrivelStock = new RFIDCyrivelStock();

                RFIDCyrivelStock.DocumentHeader = o;

                return RFIDCyrivelStock;
            });

            var response = new RFIDCyrivelStocksResponse()
            {
                RFIDCyrivelStock = RFIDCyrivelStocks
            };

            return response;

        }
    }
}
