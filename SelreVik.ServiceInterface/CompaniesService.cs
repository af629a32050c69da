/*
 * Returns every company row ordered by ID, with no filter or paging, once the caller holds the
 * permission.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Linq;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class CompaniesService : Service
    {
        [RequiredPermission("Company-Setup.GET")]
        public object Get(Companies request)
        {
            return new CompaniesResponse
            {
                Companies = Db.Select<AcCompany>().OrderBy(o => (o.AcCompanyID) ).ToList<AcCompany>()
            };
        }
    }
}
