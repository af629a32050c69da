/*
 * Shapes supplier purchase order requests as a header plus a list of detail lines. Each comes in a
 * full form and a Simple form built from lighter types, and there is a validator for the Simple
 * form.
 */
using ServiceStack;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel.Types
{
	[DataContract]
	public class SupplierPurchaseOrder
	{
		public SupplierPurchaseOrder()
		{
			// Starts with an empty list so details can be added without a null check.
			this.DocumentDetails = new List<AcSupPurchaseOrderD>();
		}


		[DataMember]
		public AcSupPurchaseOrderM DocumentHeader { get; set; }

		[DataMember]
		public List<AcSupPurchaseOrderD> DocumentDetails { get; set; }

	}

	public class SupplierPurchaseOrderSimple
	{
		public SupplierPurchaseOrderSimple()
		{
			this.DocumentDetails = new List<AcSupPurchaseOrderDSimple>();
		}


		[DataMember]
		public AcSupPurchaseOrderMSimple DocumentHeader { get; set; }

		[DataMember]
		public List<AcSupPurchaseOrderDSimple> DocumentDetails { get; set; }

	}

	public class SupplierPurchaseOrderSimpleValidator : AbstractValidator<SupplierPurchaseOrderSimple>
	{
		/// <summary>
		/// Declares no rules, so every instance passes validation.
		/// </summary>
		public SupplierPurchaseOrderSimpleValidator()
		{

		}
	}
}
