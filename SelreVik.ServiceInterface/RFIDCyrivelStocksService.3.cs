/*
 * Lists RFID stock records for authenticated GET requests, either all records with one serial
 * number or a page of 20 with the newest IDs first, each wrapped as the header of a response
 * entry.
 */
namespace SelreVik.ServiceInterface
{
    using global::ServiceStack;
    using global::ServiceStack.OrmLite;
    using System.Collections.Generic;
    using System.Linq;
    using SelreVik.ServiceModel.Types;
    using SelreVik.ServiceModel;

    [global::ServiceStack.Authenticate]
    public class RFIDCyrivelStocksService : Service
    {

        private const int PageCount = 20;

        [global::ServiceStack.RequiredPermission("RFIDCyrivelStock.GET")]
        public RFIDCyrivelStocksResponse Get(RFIDCyrivelStocks request)
        {
            // Without a serial number the database sorts by ID descending, but paging happens in
            // memory after all rows are read; page 2 skips 20. A serial number returns every match
            // unpaged.
            List<AcRFIDCyrivelStockCompany> resultList =
                                             string.IsNullOrEmpty(request.RFIDSerialNumber)
                                             ? Db.Select(Db.From<AcRFIDCyrivelStockCompany>().OrderByDescending(o => o.AcRFIDCyrivelStockCompanyID)).Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount).ToList<AcRFIDCyrivelStockCompany>()
                                             : Db.Select<AcRFIDCyrivelStockCompany>(x => x.RFIDSerialNumber == request.RFIDSerialNumber).ToList<AcRFIDCyrivelStockCompany>();

            if (resultList.Count == 0)
            {
                // No rows leave the response's list unset.
                return new RFIDCyrivelStocksResponse();
            }

            List<RFIDCyrivelStock> RFIDCyrivelStockRecord = resultList.ConvertAll(o => new RFIDCyrivelStock { DocumentHeader = o });
            return new RFIDCyrivelStocksResponse()
            {
                RFIDCyrivelStock = RFIDCyrivelStockRecord
            };
        }


    }
}
