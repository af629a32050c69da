/*
 * Returns salesmen: the one matching AcSalesmanID or, when no ID is given, one 20-row page ordered
 * by name. Both paths select the whole AcSalesman table and filter or page in memory.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Data;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class SalesmansService : Service
    {
        private const int PageCount = 20;

        [RequiredPermission("Salesman-Setup.GET")]
        public SalesmansResponse Get(Salesmans request)
        {
            var result = new List<AcSalesman>();

            if(request.AcSalesmanID != null)
            {
                result = Db.Select<AcSalesman>()
                            .Where(o => o.AcSalesmanID == request.AcSalesmanID)
                            .ToList();
            }
            else
            {
                // Page defaults to 1, so page 3 skips the first 40 names and takes the next 20.
                result = Db.Select<AcSalesman>()
                                    .OrderBy(p => p.AcSalesmanName)
                                    .Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount)
                                    .Take(PageCount)
                                    .ToList();

            }

            // If nothing matches, the response is returned with Salesmans left unset.
            if (result.Count == 0)
            {
                return new SalesmansResponse();

            }

            var response = new SalesmansResponse()
            {
                Salesmans = result
            };

            return response;

        }
    }
}
