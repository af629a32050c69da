/*
 * Returns every location row, ordered by AcLocationId, to signed-in callers with the
 * Location-Setup GET permission.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Linq;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class LocationsService : Service
    {
        /// <summary>
        /// Both attributes must pass before Get runs; otherwise ServiceStack rejects the request.
        /// </summary>
        [RequiredPermission("Location-Setup.GET")]
        public object Get(Locations request)
        {
            return new LocationsResponse
            {
                Locations = Db.Select<AcLocation>().OrderBy(o => o.AcLocationId).ToList()
            };
        }
    }
}
