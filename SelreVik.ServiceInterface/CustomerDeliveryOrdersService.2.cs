/*
 * Builds the list of customer delivery orders, each header paired with its detail lines, and adds
 * the matching customer view rows when the request asks for them.
 */
using System;
using System.Linq;
using ServiceStack;
using SelreVik.ServiceModel;
using ServiceStack.OrmLite;
using Types = SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    public class CustomerDeliveryOrdersService : Service
    {
        private const int PageCount = 20;

        public object Get(CustomerDeliveryOrders request) {
            
            var orders = this.Db.Select<Types.AcCusDeliveryOrderM>();
            // All detail rows are loaded in one query and grouped by header ID, so a header with
            // no details gets an empty list.
            var orderDetailsLookup = this.Db.Select<Types.AcCusDeliveryOrderD>().ToLookup(o => o.AcCusDeliveryOrderMID);

            var response = new CustomerDeliveryOrdersResponse
            {
                Orders = orders.Map(o => new Types.CustomerDeliveryOrder
                {
                    DocumentHeader = o,
                    DocumentDetails = orderDetailsLookup[o.AcCusDeliveryOrderMID].ToList()
                })
            };

            if (request.IncludeCustomerNames)
            {
                // Repeated customer IDs do no harm, since the filter only tests membership.
                var custIds = orders.Select(o => o.AcCustomerID).ToList();
                response.Customers = this.Db.Select<Types.View_AcCustomer>(o => custIds.Contains(o.AcCustomerID));
            }

            return response;
        }
    }
}
