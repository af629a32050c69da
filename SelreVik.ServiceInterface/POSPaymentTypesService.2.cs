/*
 * Lists payment types: the ones whose code matches the request or, when no code is given, one
 * 20-row page ordered by code. Both paths load every AcPayment row and filter or page in memory.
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
    public class POSPaymentTypesService : Service
    {
        private const int PageCount = 20;

        [RequiredPermission("POSPaymentType-Setup.GET")]
        public POSPaymentTypesResponse Get(POSPaymentTypes request)
        {
            var result = new List<AcPayment>();


            if(request.AcPaymentCode != null)
            {
                result = Db.Select<AcPayment>()
                            .Where(o => o.AcPaymentCode == request.AcPaymentCode)
                            .ToList();
            }
            else
            {
                // Page defaults to 1, so page 2 skips the first 20 codes and takes the next 20.
                result = Db.Select<AcPayment>()
                                    .OrderBy(p => p.AcPaymentCode)
                                    .Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount)
                                    .Take(PageCount)
                                    .ToList();

            }

            // When nothing matches, the response is returned with POSPaymentTypes left unset
            // rather than as an empty list.
            if (result.Count == 0)
            {
                return new POSPaymentTypesResponse();

            }

            var response = new POSPaymentTypesResponse()
           {
                POSPaymentTypes = result
            };

            return response;

        }

        
    }
}
