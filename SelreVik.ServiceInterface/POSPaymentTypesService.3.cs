/*
 * Returns payment types for authenticated GET requests, either every row with a given payment code
 * or one page of 20 sorted by code.
 */
namespace SelreVik.ServiceInterface
{
    using SelreVik.ServiceModel.Types;
    using global::ServiceStack;
    using System.Collections.Generic;
    using System.Linq;
    using SelreVik.ServiceModel;

    [global::ServiceStack.Authenticate]
    public class POSPaymentTypesService : Service
    {

        private const int PageCount = 20;

        [global::ServiceStack.RequiredPermission("POSPaymentType-Setup.GET")]
        public POSPaymentTypesResponse Get(POSPaymentTypes request)
        {
            List<AcPayment> resultList = null;

            if (request.AcPaymentCode != null)
            {
                resultList = Db.Select<AcPayment>().Where(o => o.AcPaymentCode == request.AcPaymentCode).ToList();
            }
            else
            {
                // The whole table is loaded and then sorted and paged in memory; page 2 skips 20
                // rows, and a missing Page means 1.
                resultList = Db.Select<AcPayment>().OrderBy(p => p.AcPaymentCode).Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount).ToList();
            }
            if (resultList.Count == 0)
            {
                // No matches yields a response whose list is left unset.
                return new POSPaymentTypesResponse();
            }
            return new POSPaymentTypesResponse()
            {
                POSPaymentTypes = resultList
            };
        }


    }
}
