/*
 * Returns every location to authenticated callers. The whole table is loaded and then sorted by
 * location ID in memory.
 */
using ServiceStack;
using System.Linq;
using SelreVik.ServiceInterface;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class LocationsService : Service
    {
        public object Get(Locations request)
        {
            return new LocationsResponse
            {
                Locations = Db.Select<AcLocation>().OrderBy(o => o.AcLocationId).ToList()
            };
        }
    }
}
