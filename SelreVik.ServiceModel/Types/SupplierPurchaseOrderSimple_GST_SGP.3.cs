/*
 * Groups one purchase-order header with its list of detail lines as a single object whose two
 * members are marked for data-contract serialization.
 */
using ServiceStack;
using System.Collections.Generic;
using System.Data.SqlClient;
using ServiceStack.DataAnnotations;
using ServiceStack.Reflection;
using System.Security;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Entity = ServiceStack.Auth.UserAuth;
using System.ComponentModel.DataAnnotations;
using ServiceStack.FluentValidation;
using Service = ServiceStack.Service;

namespace SelreVik.ServiceModel.Types
{
	#region Auto Generation
	/// <summary>
	///Supplier Purchase Order Simple_GST_SGP,
	///</summary>
	public class SupplierPurchaseOrderSimple_GST_SGP
	{
		public SupplierPurchaseOrderSimple_GST_SGP()
		{
			// Starts with an empty detail list so lines can be added without a null check, though
			// the public setter still lets it be replaced, even with null.
			this.DocumentDetails = new List<AcSupPurchaseOrderDSimple_GST_SGP>();
		}

		[DataMember]
		public AcSupPurchaseOrderMSimple_GST_SGP DocumentHeader { get; set; }

		[DataMember]
		public List<AcSupPurchaseOrderDSimple_GST_SGP> DocumentDetails { get; set; }
	}
	#endregion
}
