/*
 * Returns stock groups to callers with the StockGroup-Setup.GET permission: the rows for one group
 * id, or else a 20-row page ordered by description.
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
  [RequiredPermission("StockGroup-Setup.GET")]
  public class StockGroupsService : Service
    {
      const int PageCount = 20;
      public StockGroupsResponse Get(StockGroups request)
      {
        List<ServiceModel.Types.AcStockGroup> rList = null;

        if (request.AcStockGroupID != null)
        {
          // Select reads all groups, so the id filter is applied in memory.
          rList = Db.Select<AcStockGroup>().Where(q => q.AcStockGroupID == request.AcStockGroupID).ToList();
        }
        else
        {
          rList = Db.Select<AcStockGroup>().OrderBy(p => p.AcStockGroupDesc).Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount).ToList();
        }

        // No rows yields a response whose StockGroups is not set.
        if (rList.Count == 0)
        {
          return new StockGroupsResponse();
        }

        return new StockGroupsResponse
        {
          StockGroups = rList
        };
      }

    }
}
