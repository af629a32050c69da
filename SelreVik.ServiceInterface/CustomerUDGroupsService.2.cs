/*
 * Serves all customer user-defined group rows, sorted by ID, to authenticated callers holding the
 * matching GET permission.
 */
using System.Linq;
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface {
    [Authenticate]
    public class CustomerUDGroupsService : Service {

        [RequiredPermission("CustomerUDGroup-Setup.GET")]
        public object Get(CustomerUDGroups request) {
            return new CustomerUDGroupsResponse {
                CustomerUDGroups = Db.Select<AcCusUDGroup>().OrderBy(o => o.AcCusUDGroupID).ToList()
            };
        }
    }
}
