/*
 * Defines a purchase order made of a currency-aware header and detail lines, plus a
 * FluentValidation validator for that order. The validator first requires a header and then, only
 * when one is present, checks that key header fields are not empty and that string fields fit
 * their maximum lengths. Each length rule sits behind its own null check, so a missing optional
 * string is skipped rather than measured. Every detail line is then checked on its own for its
 * order id and code lengths.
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
	/// <summary>
	///Supplier Purchase Order Simple_Currency
	///</summary>
	public class SupplierPurchaseOrderSimple_Currency_Add_Validator : AbstractValidator<SupplierPurchaseOrderSimple_Currency> 
	{
		public SupplierPurchaseOrderSimple_Currency_Add_Validator()
		{
			RuleFor(f => f.DocumentHeader).NotNull();
			// Wrapping the header rules in this condition keeps them from running on a null
			// header, so a missing header is reported only by the NotNull rule above.
			When(x => x.DocumentHeader != null, () =>
			{
			// NotEmpty rejects null, empty and whitespace-only strings; for a value-typed field
			// such as a date it also rejects that type's default value.
			RuleFor(f => f.DocumentHeader.AcSupPurchaseOrderMID).NotEmpty();
			RuleFor(f => f.DocumentHeader.AcSupplierID).NotEmpty();
			RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
			RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
			RuleFor(f => f.DocumentHeader.DeliveryDate).NotEmpty();
			RuleFor(f => f.DocumentHeader.AcCurrencyID).NotEmpty();
			// Limits count characters and are inclusive: a 20-character id passes and a
			// 21-character one fails. Because of the null guard, a null id fails only the NotEmpty
			// rule above and not this one.
			When(f => f.DocumentHeader.AcSupPurchaseOrderMID != null, () => RuleFor(f => f.DocumentHeader.AcSupPurchaseOrderMID.Length).LessThanOrEqualTo(20));
            When(f => f.DocumentHeader.AcSupplierID != null, () => RuleFor(f => f.DocumentHeader.AcSupplierID.Length).LessThanOrEqualTo(20));
            When(f => f.DocumentHeader.AcLocationID != null, () => RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20));
            When(f => f.DocumentHeader.AcCurrencyID != null, () => RuleFor(f => f.DocumentHeader.AcCurrencyID.Length).LessThanOrEqualTo(5));

			When(f => f.DocumentHeader.RefDocumentNo != null, () => RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50));
			When(f => f.DocumentHeader.DocumentRemark != null, () => RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100));
			When(f => f.DocumentHeader.ExtraRemark1 != null, () => RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100));
			When(f => f.DocumentHeader.ExtraRemark2 != null, () => RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100));
			When(f => f.DocumentHeader.ExtraRemark3 != null, () => RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100));
			When(f => f.DocumentHeader.ExtraRemark4 != null, () => RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100));
			When(f => f.DocumentHeader.ShipToShipVia != null, () => RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20));
			// This address line allows up to 4086 characters, while the other address lines stop
			// at 100.
			When(f => f.DocumentHeader.ShipToAddress1 != null, () => RuleFor(f => f.DocumentHeader.ShipToAddress1.Length).LessThanOrEqualTo(4086));
			When(f => f.DocumentHeader.ShipToAddress2 != null, () => RuleFor(f => f.DocumentHeader.ShipToAddress2.Length).LessThanOrEqualTo(100));
			When(f => f.DocumentHeader.ShipToAddress3 != null, () => RuleFor(f => f.DocumentHeader.ShipToAddress3.Length).LessThanOrEqualTo(100));
			When(f => f.DocumentHeader.ShipToAddress4 != null, () => RuleFor(f => f.DocumentHeader.ShipToAddress4.Length).LessThanOrEqualTo(100));
			When(f => f.DocumentHeader.ShipToPhone1 != null, () => RuleFor(f => f.DocumentHeader.ShipToPhone1.Length).LessThanOrEqualTo(100));
			When(f => f.DocumentHeader.ShipToPhone2 != null, () => RuleFor(f => f.DocumentHeader.ShipToPhone2.Length).LessThanOrEqualTo(100));
			When(f => f.DocumentHeader.ShipToFax != null, () => RuleFor(f => f.DocumentHeader.ShipToFax.Length).LessThanOrEqualTo(100));
			When(f => f.DocumentHeader.ShipToContact1 != null, () => RuleFor(f => f.DocumentHeader.ShipToContact1.Length).LessThanOrEqualTo(100));
			When(f => f.DocumentHeader.ShipToContact2 != null, () => RuleFor(f => f.DocumentHeader.ShipToContact2.Length).LessThanOrEqualTo(100));
			});
			
			// Each detail line is checked by its own child rules; nothing here compares a line's
			// order id with the header's, so a line carrying a different id can still pass.
			RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails => 
			{
				DocumentDetails.RuleFor(x => x.AcSupPurchaseOrderMID).NotEmpty();
				// Stock and unit codes are not required, unlike the order id; they are
				// length-checked only when supplied, so a 41-character stock code fails while a
				// null one passes.
				DocumentDetails.When(x => x.AcSupPurchaseOrderMID != null, () => DocumentDetails.RuleFor(x => x.AcSupPurchaseOrderMID.Length).LessThanOrEqualTo(20));
				DocumentDetails.When(x => x.AcStockID != null, () => DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40));
				DocumentDetails.When(x => x.AcStockUOMID != null, () => DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20));
			});
        }
	}
	#region Auto Generation
	/// <summary>
	///Supplier Purchase Order Simple_Currency,
	///</summary>
	[DataContract]
	public class SupplierPurchaseOrderSimple_Currency
	{
		public SupplierPurchaseOrderSimple_Currency()
		{
			// The list starts empty, so a new order has zero lines rather than null, and the
			// per-line rules have nothing to check until lines are added.
			this.DocumentDetails = new List<AcSupPurchaseOrderDSimple_Currency>();
		}

		/// <summary>
		/// The header starts null, so a freshly constructed order fails the validator's NotNull
		/// rule until a header is assigned.
		/// </summary>
		[DataMember]
		public AcSupPurchaseOrderMSimple_Currency DocumentHeader { get; set; }

		[DataMember]
		public List<AcSupPurchaseOrderDSimple_Currency> DocumentDetails { get; set; }
	}
	#endregion
}
