/*
 * Defines the ServiceStack request and response types for reading stock adjustment types. One GET
 * request type serves three routes: all records, one page, or one AcStockAdjustmentTypeID. The
 * path segments bind to the properties of the same names. The response constructor sets every
 * member, so an early reply still carries an empty list, zero counts and a non-null
 * ResponseStatus.
 */
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
	[Api("Stock Adjustment Types API")]
	[Tag("Stock Module")]
	[Route("/StockAdjustmentTypes", "GET")]
	[Route("/StockAdjustmentTypes/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
	[Route("/StockAdjustmentTypes/AcStockAdjustmentTypeID/{AcStockAdjustmentTypeID}", "GET", Summary = "Get records for given ID", Notes = "")]
	public class StockAdjustmentTypes : IReturn<StockAdjustmentTypesResponse>
	{
		/// <summary>
		/// This is nullable, so an omitted page stays null. The default of 1 is only described
		/// here, not applied.
		/// </summary>
		[ApiMember(Description = "Page Number. Default 1.")]
		public int? Page { get; set; }

		[ApiMember(Description = "Records Per Page. Default 20 Records.")]
		public int? RecordsPerPage { get; set; }

		/// <summary>
		/// This is set only on the ID route, from its path segment.
		/// </summary>
		public string AcStockAdjustmentTypeID { get; set; }
	}

	public class StockAdjustmentTypesResponse : IHasResponseStatus
	{
		public StockAdjustmentTypesResponse() {
			this.ResponseStatus = new ResponseStatus();
			this.StockAdjustmentTypes = new List<AcStockAdjustmentType>();
			this.TotalRecords = 0;
			this.TotalRecordsInPage = 0;
		}

		[DataMember]
		public List<AcStockAdjustmentType> StockAdjustmentTypes { get; set; }

		[DataMember]
		public ResponseStatus ResponseStatus { get; set; }

		/// <summary>
		/// For example, 45 matching records at 20 per page give TotalRecords 45 on every page, but
		/// TotalRecordsInPage 5 on page 3.
		/// </summary>
		[ApiMember(Description = "Total records in all pages.")]
		public int TotalRecords { get; set; }

		[ApiMember(Description = "Total records in current page.")]
		public int TotalRecordsInPage { get; set; }
	}
}
