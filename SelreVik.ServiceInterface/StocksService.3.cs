/*
 * Returns stock rows in one of three modes, checked in order. The first gives rows edited on or
 * after EditDate, paged by 20 in description order. The second gives all rows for one AcStockID
 * ordered by AcStockUOMID, without paging. The last gives a 20-row page of everything.
 */
using ServiceStack;
using System.Collections.Generic;
using System.Linq;
using SelreVik.ServiceInterface;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;

namespace SelreVik.ServiceInterface
{
  public class StocksService : Service
    {
      const int PageCount = 20;
      public StocksResponse Get(Stocks request)
      {
        List<ServiceModel.Types.Acvw_AcStockCompany> rList = null;

        if (request.EditDate != null)
        {
          // EditDate takes precedence, so an AcStockID sent with it is ignored.
          rList = Db.Select<Acvw_AcStockCompany>().Where(q => q.EditDate >= request.EditDate).OrderBy(p => p.StockDescription1).Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount).ToList();
        }
        else if (request.AcStockID != null)
        {
          rList = Db.Select<Acvw_AcStockCompany>().Where(q => q.AcStockID == request.AcStockID).OrderBy(p => p.AcStockUOMID).ToList();
        }
        else
        {
          rList = Db.Select<Acvw_AcStockCompany>().OrderBy(p => p.StockDescription1).Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount).ToList();
        }

        // An empty list returns a response with Stocks left unset.
        if (rList.Count == 0)
        {
          return new StocksResponse();
        }

        return new StocksResponse
        {
          Stocks = rList
        };
      }

    }
}
