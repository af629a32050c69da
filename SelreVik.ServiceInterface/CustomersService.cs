/*
 * Serves authenticated customer lookups. Get applies one filter from the request, chosen in a
 * fixed precedence, and loads the matching AcCustomer rows. It then calls AttachShipToAddresses,
 * which fills each customer's ship-to addresses using batched queries, before the response is
 * built.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public partial class CustomersService : Service
    {
        /// <summary>
        /// Page size used by the Page branch of Get.
        /// </summary>
        private const int PageCount = 20;
        /// <summary>
        /// Caps the number of IDs per IN list. For example, 1,200 customer IDs give three queries
        /// of 500, 500 and 200.
        /// </summary>
        private const int ShipToAddressInListLimit = 500;

        /// <summary>
        /// Fills ShipToAddresses of each listed customer, ordered by ItemDisplaySeq, querying at most
        /// ShipToAddressInListLimit customer IDs per IN list.
        /// </summary>
        private void AttachShipToAddresses(List<AcCustomer> customers)
        {
            // Drops blank IDs and merges IDs that differ only in case, so no ID is queried twice.
            var ids = customers.Select(c => c.AcCustomerID).Where(id => !string.IsNullOrEmpty(id)).Distinct(System.StringComparer.OrdinalIgnoreCase).ToList();
            var rows = new List<AcCusShipToAddressSimple>();
            for (int i = 0; i < ids.Count; i += ShipToAddressInListLimit)
            {
                var chunk = ids.Skip(i).Take(ShipToAddressInListLimit).ToList();
                rows.AddRange(Db.Select<AcCusShipToAddressSimple>(x => Sql.In(x.AcCustomerID, chunk)));
            }
            // Uses the same case-insensitive comparer, so a customer "abc" gets rows stored under
            // "ABC". A null ID is looked up as "" and gets an empty list, since blank IDs were
            // never queried.
            var byCustomer = rows.ToLookup(x => x.AcCustomerID, System.StringComparer.OrdinalIgnoreCase);
            foreach (var customer in customers)
                customer.ShipToAddresses = byCustomer[customer.AcCustomerID ?? ""].OrderBy(x => x.ItemDisplaySeq).ToList();
        }

        [RequiredPermission("Customer-Setup.GET")]  //Customer-Setup.GET
        public CustomersResponse Get(Customers request)
        {
            List<AcCustomer> result = null;
            // Only the first filter present applies: EditDate, then AcCustomerID, then MobileNo,
            // then Page.
            if (request.EditDate.HasValue)
            {
                var dtPara = request.EditDate.Value;
                result = Db.Select(Db.From<AcCustomer>().Where(o => o.EditDate >= dtPara).OrderBy(p => p.AcCustomerName));
            }
            else if (request.AcCustomerID != null)
            {
                result = Db.Select(Db.From<AcCustomer>().Where(o => o.AcCustomerID == request.AcCustomerID).OrderBy(p => p.AcCustomerID));
            }
            else if (request.MobileNo != null)
            {
                result = Db.Select(Db.From<AcCustomer>().Where(o => o.MobileNo == request.MobileNo).OrderBy(p => p.MobileNo));
            }
            else if (request.Page.HasValue)
            {
                // Page 3 skips (3 - 1) * 20 = 40 rows and takes the next 20.
                result = Db.Select(Db.From<AcCustomer>().OrderBy(p => p.AcCustomerName).Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount));
            }
            else
            {
                result = Db.Select(Db.From<AcCustomer>().OrderBy(p => p.AcCustomerName));
            }

            // With no matches, the response is returned without setting Customers, and the address
            // queries are skipped.
            if (result.Count == 0)
                return new CustomersResponse();

            AttachShipToAddresses(result);

            return new CustomersResponse { Customers = result };
        }
    }
}
