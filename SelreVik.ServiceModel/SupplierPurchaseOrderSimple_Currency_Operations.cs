/*
 * Defines a GET request for currency-aware supplier purchase orders with five routes: all, by
 * page, by document number, by document-date range, or by edit-date range. The by-number and
 * by-date routes share the /PurchaseOrder prefix and are told apart only by segment count: one
 * segment binds AcSupPurchaseOrderMID, and two bind fromDate and toDate. Unbound properties stay
 * null. The response starts with an empty list and a ResponseStatus.
 */
using ServiceStack;
using System.Collections.Generic;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
	[Api("Supplier Purchase Order API")]
	[Tag("Supplier Module - Transaction")]
	[Route("/SupplierPurchaseOrders/Currency/simple", "GET")]
	[Route("/SupplierPurchaseOrders/Currency/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
	[Route("/SupplierPurchaseOrders/Currency/simple/PurchaseOrder/{AcSupPurchaseOrderMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
	[Route("/SupplierPurchaseOrders/Currency/simple/PurchaseOrder/{fromDate}/{toDate}", "GET", Summary = "Get a record by given a Document Date", Notes = "Date format yyyy-MM-dd ")]
	[Route("/SupplierPurchaseOrders/Currency/simple/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get a record by given a Edit Date", Notes = "Date format yyyy-MM-dd ")]
	public class SupplierPurchaseOrdersSimple_Currency : IReturn<SupplierPurchaseOrdersSimple_Currency_Response>
	{
		public int? Page { get; set; }
		public string AcSupPurchaseOrderMID { get; set; }
		/// <summary>
		/// The dates stay strings, with the yyyy-MM-dd format stated only in the Notes. For
		/// example, /PurchaseOrder/2021-03-01/2021-03-31 sets fromDate and toDate and leaves
		/// AcSupPurchaseOrderMID null.
		/// </summary>
		public string fromDate { get; set; }
		public string toDate { get; set; }
		/// <summary>
		/// These are bound only by the /EditDate route and are kept separate from the document-date
		/// pair.
		/// </summary>
		public string fromEditDate { get; set; }
		public string toEditDate { get; set; }
	}

	public class SupplierPurchaseOrdersSimple_Currency_Response : IHasResponseStatus
	{
		public SupplierPurchaseOrdersSimple_Currency_Response()
		{
			this.ResponseStatus = new ResponseStatus();
			this.PurchaseOrders = new List<SupplierPurchaseOrderSimple_Currency>();
		}
		public List<SupplierPurchaseOrderSimple_Currency> PurchaseOrders { get; set; }

		public ResponseStatus ResponseStatus { get; set; }
	}
}
