/*
 * Returns customer records through one of four lookups, chosen by the first request field that is
 * set: edit date, customer ID, mobile number, or else a page of all customers ordered by name.
 * Every branch reads all AcCustomer rows and then filters, sorts and pages that list in memory.
 * When nothing matches, the response leaves Customers unset.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class CustomersService : Service
    {
        const int PageCount = 20;

        public CustomersResponse Get(Customers request)
        {
            List<AcCustomer> result = null;

            // Only the first field that is set is used, so EditDate takes priority over
            // AcCustomerID and MobileNo.
            if (request.EditDate != null)
            {
                result = Db.Select<AcCustomer>()
                    .Where(o => o.EditDate >= request.EditDate)
                    .OrderBy(p => p.AcCustomerName)
                    .ToList();
            }
            else if (request.AcCustomerID != null)
            {
                result = Db.Select<AcCustomer>()
                    .Where(o => o.AcCustomerID == request.AcCustomerID)
                    .OrderBy(p => p.AcCustomerID)
                    .ToList();
            }
            else if (request.MobileNo != null)
            {
                result = Db.Select<AcCustomer>()
                    .Where(o => o.MobileNo == request.MobileNo)
                    .OrderBy(p => p.MobileNo)
                    .ToList();
            }
            else
            {
                // Page defaults to 1. Example: Page 3 skips 40 customers and takes the next 20.
                result = (Db.Select<AcCustomer>()
                    .OrderBy(p => p.AcCustomerName)
                    .Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount)
                    .Take(PageCount)).ToList();
            }

            if (result.Count == 0)
            {
                return new CustomersResponse()
                {
                };
            }

            return new CustomersResponse()
            {
                Customers = result,
            };
        }
    }
}
