/*
 * Lists every location row by ascending ID for signed-in users with the location setup permission.
 */
using System.Linq;
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface {
    [Authenticate]
    public class LocationsService : Service {

        [RequiredPermission("Location-Setup.GET")]
        public object Get(Locations request) {
            return new LocationsResponse {
                Locations = Db.Select<AcLocation>().OrderBy(o=> o.AcLocationId).ToList()
            };
        }
    }
}
