/*
 * Returns every salesman to authenticated callers. The whole table is loaded and then sorted by
 * name in memory, and ties keep the order the database returned.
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
    public class SalesmansService : Service
    {
        public object Get(Salesmans request)
        {
            return new SalesmansResponse
            {
                Salesmans = Db.Select<AcSalesman>().OrderBy(o => o.AcSalesmanName).ToList()
            };
        }
    }
}
