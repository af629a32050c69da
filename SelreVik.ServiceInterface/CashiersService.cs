/*
 * Returns cashier rows from the personnel table, either those with a given code or a page of 20
 * sorted by name, with no total counts.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Collections.Generic;
using System.Linq;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class CashiersService : Service
    {
        private const int PageCount = 20;

        [RequiredPermission("Cashier-Setup.GET")]
        public CashiersResponse Get(Cashiers request)
        {
            List<AcPersonal> RecHeaderCode = null;

            if (request.Code != null)
            {
                // Every row is loaded and then filtered by code in memory, with no paging.
                RecHeaderCode = Db.Select<AcPersonal>().Where(o => o.Code == request.Code).ToList();
            }
            else
            {
                // The table is read in full and then sorted and paged in memory; Page defaults to
                // 1, so page 2 covers rows 21 to 40.
                RecHeaderCode = Db.Select<AcPersonal>().OrderBy(p => p.Name).Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount).ToList();
            }           

            if (RecHeaderCode.Count == 0)
                return new CashiersResponse();
            else
                return new CashiersResponse
                {
                    Cashiers = RecHeaderCode,
                };
        }
    }
}
