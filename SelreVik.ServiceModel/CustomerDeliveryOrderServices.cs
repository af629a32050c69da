/*
 * Declares four AutoQuery request types over customer delivery order data, each on its own /query
 * route. They cover AcCusDeliveryOrderM and AcCusDeliveryOrderD, plus their Simple variants
 * AcCusDeliveryOrderMSimple and AcCusDeliveryOrderDSimple. Filtering and paging come from QueryDb,
 * since the classes add no members.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    using SelreVik.ServiceModel.Types.CustomerDeliveryOrder;

    //Others
    [Route("/query/CustomerDeliveryOrderHeaders")]
    public class QueryCustomerDeliveryOrderHeaders : QueryDb<AcCusDeliveryOrderM>
    {

    }

    [Route("/query/CustomerDeliveryOrderDetails")]
    public class QueryCustomerDeliveryOrderDetails : QueryDb<AcCusDeliveryOrderD>
    {

    }

    //Others
    [Route("/query/CustomerDeliveryOrderSimpleHeaders")]
    public class QueryCustomerDeliveryOrderSimpleHeaders : QueryDb<AcCusDeliveryOrderMSimple>
    {

    }

    [Route("/query/CustomerDeliveryOrderSimpleDetails")]
    public class QueryCustomerDeliveryOrderSimpleDetails : QueryDb<AcCusDeliveryOrderDSimple>
    {

    }
}
