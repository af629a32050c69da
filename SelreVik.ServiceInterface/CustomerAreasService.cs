/*
 * Returns every customer area row ordered by ID, with no filter or paging, to an authenticated
 * caller who holds the permission.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Linq;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public partial class CustomerAreasService : Service
    {
        [RequiredPermission("CustomerArea-Setup.GET")]
        public object Get(CustomerAreas request)
        {
            // The whole table is loaded first and then sorted in memory.
            return new CustomerAreasResponse
            {
                CustomerAreas = Db.Select<AcArea>().OrderBy(o => (o.AcAreaID) ).ToList<AcArea>()
            };
        }
    }
}
