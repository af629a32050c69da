/*
 * Lists all customer UD group rows, sorted by ID, for authenticated callers who hold the
 * CustomerUDGroup-Setup GET permission.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Linq;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public partial class CustomerUDGroupsService : Service
    {
        [RequiredPermission("CustomerUDGroup-Setup.GET")]
        public object Get(CustomerUDGroups request)
        {
            // Select loads every row before OrderBy sorts them in memory, so an empty table gives
            // an empty list.
            return new CustomerUDGroupsResponse
            {
                CustomerUDGroups = Db.Select<AcCusUDGroup>().OrderBy(o => o.AcCusUDGroupID).ToList()
            };
        }
    }
}
