/*
 * Declares a ServiceStack AutoQuery request whose database query returns
 * Acvw_api70010LocationStockBalance rows.
 */
namespace SelreVik.ServiceModel {
	using ServiceStack;
	using ServiceStack.DataAnnotations;
	using SelreVik.ServiceModel.Types;

	/// <summary>
	/// With no properties of its own, filtering and paging rely on AutoQuery's query-string
	/// conventions.
	/// </summary>
	[Route("/query/stockswithlocationbalance")]
	public class QueryStocksWithLocationBalance : QueryDb<Acvw_api70010LocationStockBalance> { }

}
