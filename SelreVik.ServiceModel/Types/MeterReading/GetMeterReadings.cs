/*
 * Declares the paginated GET query over meter reading history and its response, which returns
 * stored AcMeterReading records as they are. Every filter is an optional string and both paging
 * inputs are nullable, so the defaults of page 1 and size 50 and the cap of 200 given in the route
 * notes are not applied by these types. The response echoes the paging values with totals so a
 * client can step through the pages.
 */
using System.Collections.Generic;
using ServiceStack;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types.MeterReading
{
    // ─────────────────────────────────────────────────────────────────────
    // GET /api/meter-readings
    // Paginated read of meter reading history with optional filters.

    [Route("/api/meter-readings", "GET", Summary = @"Paginated meter reading history", Notes = "Filters: contractNo, tmsbNumber, fromDate, toDate (yyyy-MM-dd). Pagination default 50, max 200.")]
    public class GetMeterReadings : IReturn<ApiResponse<GetMeterReadingsResponse>>
    {
        [DataMember]
        [ApiMember(Description = "Filter by contract number", IsRequired = false)]
        public string contractNo { get; set; }

        [DataMember]
        [ApiMember(Description = "Filter by machine TMSB number", IsRequired = false)]
        public string tmsbNumber { get; set; }

        /// <summary>
        /// Date filters are yyyy-MM-dd text, like readingDate on create, not DateTime.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "From reading date (yyyy-MM-dd)", IsRequired = false)]
        public string fromDate { get; set; }

        [DataMember]
        [ApiMember(Description = "To reading date (yyyy-MM-dd)", IsRequired = false)]
        public string toDate { get; set; }

        /// <summary>
        /// Nullable, so an absent value can be told apart from an explicit one before defaults
        /// apply.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Page number (1-based; default 1)", IsRequired = false)]
        public int? page { get; set; }

        [DataMember]
        [ApiMember(Description = "Page size (default 50, max 200)", IsRequired = false)]
        public int? pageSize { get; set; }
    }

    [DataContract]
    public class GetMeterReadingsResponse
    {
        /// <summary>
        /// The list is created up front, so an empty result serializes as an empty list rather than
        /// null.
        /// </summary>
        public GetMeterReadingsResponse()
        {
            readings = new List<AcMeterReading>();
        }

        [DataMember]
        public List<AcMeterReading> readings { get; set; }

        [DataMember]
        public int totalRecords { get; set; }

        [DataMember]
        public int totalPages { get; set; }

        /// <summary>
        /// Non-nullable here, unlike the request, so the response always carries a concrete page
        /// number and size.
        /// </summary>
        [DataMember]
        public int page { get; set; }

        [DataMember]
        public int pageSize { get; set; }

        /// <summary>
        /// Nullable, unlike page, so it can be left empty when no next page is given.
        /// </summary>
        [DataMember]
        public int? nextPage { get; set; }
    }
}
