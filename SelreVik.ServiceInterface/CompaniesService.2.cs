/*
 * Returns all company rows, ordered by ID in memory after the whole table is read, and only to
 * authenticated callers.
 */
using ServiceStack;
using System.Linq;
using SelreVik.ServiceModel;
using ServiceStack.OrmLite;
using Types = SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class CompaniesService : Service
    {
        public object Get(Companies request) =>
            new CompaniesResponse{
            	Companies = Db.Select<Types.AcCompany>().OrderBy(o => o.AcCompanyID).ToList(),
            };
    }
}
