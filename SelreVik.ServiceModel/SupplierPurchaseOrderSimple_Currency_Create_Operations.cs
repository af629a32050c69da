/*
 * Defines a POST request that creates one currency-aware supplier purchase order from the body,
 * and its response. The response constructor creates an empty purchase order and a ResponseStatus,
 * so neither member is null unless it is reassigned.
 */
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
	[Api("Supplier Purchase Order API")]
	[Tag("Supplier Module - Transaction")]
	[Route("/SupplierPurchaseOrders/Currency/simple", Verbs = "POST", Summary = "Create a record for Supplier Purchase Order", Notes = "AcSupPurchaseOrderMID is a primary key")]
	public class CreateSupplierPurchaseOrderSimple_Currency
	{
		/// <summary>
		/// The route Notes name AcSupPurchaseOrderMID on this order as its primary key.
		/// </summary>
		public SupplierPurchaseOrderSimple_Currency SupplierPurchaseOrder { get; set; }
	}

	public class CreateSupplierPurchaseOrderSimple_Currency_Response
	{
		public CreateSupplierPurchaseOrderSimple_Currency_Response()
		{
			this.SupplierPurchaseOrder = new SupplierPurchaseOrderSimple_Currency();
			this.ResponseStatus = new ResponseStatus();
		}

		[DataMember]
		public SupplierPurchaseOrderSimple_Currency SupplierPurchaseOrder { get; set; }

		[DataMember]
		public ResponseStatus ResponseStatus { get; set; }
	}
}
