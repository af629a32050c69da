/*
 * Returns stock categories to authenticated callers: either the rows with one category id, or a
 * page of 20 ordered by description. An empty result leaves StockCategories unset.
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
  public class StockCategoriesService : Service
    {
      const int PageCount = 20;
      public StockCategoriesResponse Get(StockCategories request)
      {
        List<ServiceModel.Types.AcStockCategory> rList = null;

        if (request.AcStockCategoryID != null)
        {
          // The whole table is read and then filtered in memory.
          rList = Db.Select<AcStockCategory>().Where(q => q.AcStockCategoryID == request.AcStockCategoryID).ToList();
        }
        else
        {
          // With no Page, page 1 is used. Page 2 skips 20 rows and takes the next 20.
          rList = Db.Select<AcStockCategory>().OrderBy(p => p.AcStockCategoryDesc).Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount).ToList();
        }

        if (rList.Count == 0)
        {
          return new StockCategoriesResponse();
        }

        return new StockCategoriesResponse
        {
          StockCategories = rList
        };
      }

    }
}
