/*
 * Returns authenticated, permission-checked AcPersonal records, either those whose Code matches
 * the request or one page of 20 ordered by name.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class CashiersService : Service
    {
        private const int PageCount = 20;

        [RequiredPermission("Cashier-Setup.GET")]
        public CashiersResponse Get(Cashiers request)
        {
            List<AcPersonal> cashiers = null;
            if (request.Code != null)
            {
                cashiers = Db.Select<AcPersonal>().Where(o => o.Code == request.Code).ToList();
            }
            else
            {
               // A missing Page counts as page 1, so nothing is skipped; page 3 skips 40 rows and
               // takes the next 20.
               cashiers = Db.Select<AcPersonal>().OrderBy(p => p.Name).Skip(((request.Page ?? 1) - 1) * PageCount).Take(PageCount).ToList();
            }

            // On no matches, Cashiers is left unset rather than set to an empty list.
            if (cashiers.Count == 0)
            {
                return new CashiersResponse();
            }

            return new CashiersResponse
            {
                Cashiers = cashiers
            };
        }
    }
}
