using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel
{	
	#region CustomerSalesOrderSimple


	[Api("Customer Sales Order API")]
	[Route("/CustomerSalesOrders/simple", "POST", Summary="Create a record for Customer Sales Order", Notes="AcCusSalesOrderMID is a primary key")]
	[Tag("Customer Module")]
	public class CreateCustomerSalesOrderSimple
	{
	    /// <summary>
	    /// Null when the client posts no order body; the shape gives no guard against that.
	    /// </summary>
	    public Types.CustomerSalesOrderSimple CustomerSalesOrder { get; set; }
	}

	public class CreateCustomerSalesOrderSimpleResponse
	{
	    public CreateCustomerSalesOrderSimpleResponse()
	    {
            // Both members start non-null, so a serializer writing this response before the
            // service fills it never meets a null order or status.
            CustomerSalesOrder = new SelreVik.ServiceModel.Types.CustomerSalesOrderSimple();
            ResponseStatus = new ResponseStatus();
        }

	    /// <summary>
	    /// The class carries no [DataContract], so these [DataMember] marks do not limit which
	    /// properties the DataContract serializer writes.
	    /// </summary>
	    [DataMember]
	    public Types.CustomerSalesOrderSimple CustomerSalesOrder { get; set; }

	    [DataMember]
	    public ResponseStatus ResponseStatus { get; set; }
	}

	#endregion

    /// <summary>
    /// AutoQuery service: clients filter the simple header rows with query-string fields, and
    /// ServiceStack builds the SQL from the target type.
    /// </summary>
    [Route("/query/CustomerSalesOrderSimpleHeaders")]
    public class QueryCustomerSalesOrderSimpleHeaders : QueryDb<Types.AcCusSalesOrderMSimple>
    {
    }

    /// <summary>
    /// Detail rows come through the same AutoQuery mechanism, read through the simple detail type.
    /// </summary>
    [Route("/query/CustomerSalesOrderSimpleDetails")]
    public class QueryCustomerSalesOrderSimpleDetails : QueryDb<Types.AcCusSalesOrderDSimple>
    {
    }
}
