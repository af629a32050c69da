/*
 * Returns stock brands to callers holding the StockBrand-Setup.GET permission: either the rows
 * matching one brand id, or one page of 20 ordered by description.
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
    [Authenticate]
    [RequiredPermission("StockBrand-Setup.GET")]
    public class StockBrandsService : Service
    {
      const int PageCount = 20;
      public StockBrandsResponse Get(StockBrands request)
      {
        List<ServiceModel.Types.AcStockBrand> rList = null;

        if (request.AcStockBrandID != null)
        {
          // Select loads every brand, and the id filter then runs in memory.
          rList = Db.Select<AcStockBrand>().Where(q => q.AcStockBrandID == request.AcStockBrandID).ToList();
        }
        else
        {
          // Page defaults to 1, so page 3 skips 40 rows and takes 20.
          rList = Db.Select<AcStockBrand>().OrderBy(p => p.AcStockBrandDesc).Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount).ToList();
        }

        if (rList.Count == 0)
        {
          return new StockBrandsResponse();
        }

        return new StockBrandsResponse
        {
          StockBrands = rList
        };
      }

    }
}
