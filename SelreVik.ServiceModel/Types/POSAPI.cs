/*
 * POS menu containers and a payment-types service contract. A POSMenu holds one AcPOSMenu with
 * category details, and each category holds its menu items. Item details separately carry ten
 * fixed modifier-group lists. Constructors create the lists empty, so callers can Add items
 * straight away without a null check. POSPaymentTypes is a ServiceStack GET request whose typed
 * response returns AcPayment records with a ResponseStatus.
 */
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel.Types
{
	#region Get POS Menu Massive

	/// <summary>
	/// The category list starts empty while Menu stays null until assigned.
	/// </summary>
	public class POSMenu
	{
		public AcPOSMenu Menu { get; set; }
		public List<POSMenuCategoryDetail> MenuCategoryDetail { get; set; }

		public POSMenu()
		{
			MenuCategoryDetail = new List<POSMenuCategoryDetail>();
		}
	}

	public class POSMenuCategoryDetail
	{
		public AcPOSMenuCategoryAs MenuCategoryAs { get; set; }
		public List<AcPOSMenuCategoryItemAs> MenuCategoryItemAs { get; set; }

		public POSMenuCategoryDetail()
		{
			MenuCategoryItemAs = new List<AcPOSMenuCategoryItemAs>();
		}
	}

	/// <summary>
	/// Modifier groups sit in ten numbered slots rather than a single collection. A group beyond
	/// the tenth has nowhere to go, and each slot starts as an empty list.
	/// </summary>
	public class POSMenuCategoryItemDetail
	{
		public AcPOSMenuCategoryItemAs MenuCategoryItemAs { get; set; }
		public List<AcPOSModifierGroupCompanyItem> ModifierGroup01ItemAs { get; set; }
		public List<AcPOSModifierGroupCompanyItem> ModifierGroup02ItemAs { get; set; }
		public List<AcPOSModifierGroupCompanyItem> ModifierGroup03ItemAs { get; set; }
		public List<AcPOSModifierGroupCompanyItem> ModifierGroup04ItemAs { get; set; }
		public List<AcPOSModifierGroupCompanyItem> ModifierGroup05ItemAs { get; set; }
		public List<AcPOSModifierGroupCompanyItem> ModifierGroup06ItemAs { get; set; }
		public List<AcPOSModifierGroupCompanyItem> ModifierGroup07ItemAs { get; set; }
		public List<AcPOSModifierGroupCompanyItem> ModifierGroup08ItemAs { get; set; }
		public List<AcPOSModifierGroupCompanyItem> ModifierGroup09ItemAs { get; set; }
		public List<AcPOSModifierGroupCompanyItem> ModifierGroup10ItemAs { get; set; }

		public POSMenuCategoryItemDetail()
		{
			ModifierGroup01ItemAs = new List<AcPOSModifierGroupCompanyItem>();
			ModifierGroup02ItemAs = new List<AcPOSModifierGroupCompanyItem>();
			ModifierGroup03ItemAs = new List<AcPOSModifierGroupCompanyItem>();
			ModifierGroup04ItemAs = new List<AcPOSModifierGroupCompanyItem>();
			ModifierGroup05ItemAs = new List<AcPOSModifierGroupCompanyItem>();
			ModifierGroup06ItemAs = new List<AcPOSModifierGroupCompanyItem>();
			ModifierGroup07ItemAs = new List<AcPOSModifierGroupCompanyItem>();
			ModifierGroup08ItemAs = new List<AcPOSModifierGroupCompanyItem>();
			ModifierGroup09ItemAs = new List<AcPOSModifierGroupCompanyItem>();
			ModifierGroup10ItemAs = new List<AcPOSModifierGroupCompanyItem>();
		}
	}

	class POSMenuCategoryItemModifierDetail
	{
	}

	/// <summary>
	/// Pairs one modifier group record with its items, and the item list starts empty.
	/// </summary>
	public class POSModifierGroup
	{
		public AcPOSModifierGroupCompany ModifierGroup { get; set; }
		public List<AcPOSModifierGroupCompanyItem> ModifierGroupItem { get; set; }

		public POSModifierGroup()
		{
			ModifierGroupItem = new List<AcPOSModifierGroupCompanyItem>();
		}
	}

	#endregion

	#region API: Others

	/// <summary>
	/// Three GET routes bind to the same request. A plain /POSPaymentTypes leaves Page null and
	/// AcPaymentCode null. The page route fills Page, which its notes tie to 20 records per page.
	/// The AcPaymentCode route fills the code.
	/// </summary>
	[Api("POS Payment Types API")]
	[Tag("POS Management Module")]
	[Route("/POSPaymentTypes", "GET")]
	[Route("/POSPaymentTypes/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
	[Route("/POSPaymentTypes/AcPaymentCode/{AcPaymentCode}", "GET", Summary = "Get records for given ID", Notes = "")]
	public class POSPaymentTypes : IReturn<POSPaymentTypesResponse>
	{
		/// <summary>
		/// Page is nullable so the unpaged route can be told apart from page 0.
		/// </summary>
		public int? Page { get; set; }
		public string AcPaymentCode { get; set; }
	}

	[DataContract]
	public class POSPaymentTypesResponse : IHasResponseStatus
	{
		/// <summary>
		/// ResponseStatus and the list start non-null, so an empty result serializes as an empty
		/// list. IHasResponseStatus lets ServiceStack write error details into ResponseStatus.
		/// </summary>
		public POSPaymentTypesResponse()
		{
			this.ResponseStatus = new ResponseStatus();
			this.POSPaymentTypes = new List<AcPayment>();
		}

		/// <summary>
		/// With DataContract on the class, DataContract-based serialization includes only the
		/// members marked DataMember, and both properties here are marked.
		/// </summary>
		[DataMember]
		public List<AcPayment> POSPaymentTypes { get; set; }
		[DataMember]
		public ResponseStatus ResponseStatus { get; set; }
	}

	#endregion
}
