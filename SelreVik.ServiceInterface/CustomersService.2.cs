/*
 * Returns customer records to authenticated callers holding the Customer-Setup.GET permission,
 * filtered by at most one request field or paged 20 at a time, sorted mostly by name.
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
    public class CustomersService : Service
    {
        const int PageCount = 20;

        [RequiredPermission("Customer-Setup.GET")]
        public CustomersResponse Get(Customers request)
        {
            List<AcCustomer> acCuStomers = null;
            // Only the first non-null of EditDate, AcCustomerID, MobileNo and Page is applied, and
            // later fields are ignored.
            if (request.EditDate != null)
            {
            // Db.Select loads every customer row, so the filter and sort run in memory on that
            // list.
            acCuStomers = Db.Select<AcCustomer>().Where(o => o.EditDate >= request.EditDate).OrderBy(p => p.AcCustomerName).ToList();
            }
            else if (request.AcCustomerID != null)
            {
            acCuStomers = Db.Select<AcCustomer>().Where(o => o.AcCustomerID == request.AcCustomerID).OrderBy(p => p.AcCustomerID).ToList();
            }
            else if (request.MobileNo != null)
            {
                acCuStomers = Db.Select<AcCustomer>().Where(o => o.MobileNo == request.MobileNo).OrderBy(p => p.MobileNo).ToList();
            }
            else if (request.Page != null)
            {
                // Page 3 skips 40 rows and takes 20. Page 0 or below gives a negative skip, which
                // LINQ treats as zero, so the first page is returned.
                acCuStomers = Db.Select<AcCustomer>().OrderBy(p => p.AcCustomerName).Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount).ToList();
            }
            else{

            acCuStomers = Db.Select<AcCustomer>().OrderBy(p => p.AcCustomerName).ToList();
            }
            // When nothing matches, Customers is left unset rather than set to an empty list.
            return (acCuStomers.Count == 0) ? new CustomersResponse() : new CustomersResponse { Customers = acCuStomers };
        }
    }
}
