/*
 * Lists payment types for authenticated callers holding the setup permission. A supplied
 * AcPaymentCode returns every row with that code, unpaged. Otherwise rows are ordered by code and
 * returned 20 per 1-based page.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using ServiceStack.DataAnnotations;
using ServiceStack.Logging;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Data;

namespace SelreVik.ServiceInterface
{
    //Service decorated with Authenticate attribute
    [Authenticate]
    public class POSPaymentTypesService : Service
    {
        private const int PageCount = 20;
        [RequiredPermission("POSPaymentType-Setup.GET")]
        //Service for return list of POSPaymentTypes
        public POSPaymentTypesResponse Get(POSPaymentTypes request)
        {
            List<AcPayment> result = null;
            if (request.AcPaymentCode != null)
            {
                result = Db.Select<AcPayment>().Where(o => o.AcPaymentCode == request.AcPaymentCode).ToList();
            }
            else
            {
                // The whole table is read and then paged in memory. For example, Page 2 skips 20
                // rows and takes the next 20.
                result = Db.Select<AcPayment>().OrderBy(p => p.AcPaymentCode).Skip(((request.Page ?? 1) - 1) * PageCount).Take(PageCount).ToList();
            }
            // No matches yields a response whose POSPaymentTypes is left unset rather than empty.
            if (result.Count == 0)
                // No content
                return new POSPaymentTypesResponse();
            return new POSPaymentTypesResponse { POSPaymentTypes = result };
        }
    }
}
