/*
 * Declares two ServiceStack AutoQuery request types, each exposed on its own route, that query
 * simple header and detail rows of customer sales orders.
 */
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel
{	
	#region CustomerSalesOrderSimple

	#endregion

    [Route("/query/CustomerSalesOrderSimpleHeaders")]
    public class QueryCustomerSalesOrderSimpleHeaders : QueryDb<Types.AcCusSalesOrderMSimple>
    {
    }

    [Route("/query/CustomerSalesOrderSimpleDetails")]
    public class QueryCustomerSalesOrderSimpleDetails : QueryDb<Types.AcCusSalesOrderDSimple>
    {
    }
}
