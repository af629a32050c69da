/*
 * Defines two POST operations on an existing currency-aware supplier purchase order, both keyed by
 * the document number in the path. Cancel needs only that number. Re-create also takes a full
 * purchase order in the body. Each response constructor creates an empty purchase order and a
 * ResponseStatus. The route Notes say matched orders are rejected, but that rule is not checked in
 * these types.
 */
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
	[Api("Supplier Purchase Order API")]
	[Tag("Supplier Module - Transaction")]
	[Route("/SupplierPurchaseOrders/Currency/simple/cancel/{AcSupPurchaseOrderMID}", Verbs = "POST", Summary = "Cancel Supplier Purchase Order by void all item quantity.", Notes = "AcSupPurchaseOrderMID is a document number. Request would be rejected if the Purchase Order being processed (matched).")]
	public class CancelSupplierPurchaseOrderSimple_Currency
	{
		/// <summary>
		/// This is bound from the path. The cancel request carries nothing else.
		/// </summary>
		public string AcSupPurchaseOrderMID { get; set; }
	}

	public class CancelSupplierPurchaseOrderSimple_Currency_Response
	{
		public CancelSupplierPurchaseOrderSimple_Currency_Response()
		{
			this.SupplierPurchaseOrder = new SupplierPurchaseOrderSimple_Currency();
			this.ResponseStatus = new ResponseStatus();
		}

		[DataMember]
		public SupplierPurchaseOrderSimple_Currency SupplierPurchaseOrder { get; set; }

		[DataMember]
		public ResponseStatus ResponseStatus { get; set; }
	}


	[Api("Supplier Purchase Order API")]
	[Tag("Supplier Module - Transaction")]
	[Route("/SupplierPurchaseOrders/Currency/simple/recreate/{AcSupPurchaseOrderMID}", Verbs = "POST", Summary = "Re-Create Supplier Purchase Order.", Notes = "AcSupPurchaseOrderMID is a document number. Request would be rejected if the Purchase Order being processed (matched).")]
	public class ReCreateSupplierPurchaseOrderSimple_Currency
	{
		/// <summary>
		/// The path supplies this number and the body supplies the order. Nothing here ties the two
		/// together or compares them.
		/// </summary>
		public string AcSupPurchaseOrderMID { get; set; }
		public SupplierPurchaseOrderSimple_Currency SupplierPurchaseOrder { get; set; }
	}

	public class ReCreateSupplierPurchaseOrderSimple_Currency_Response
	{
		public ReCreateSupplierPurchaseOrderSimple_Currency_Response()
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
