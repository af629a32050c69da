/*
 * Describes a GET for currency rates as at a date, its paged reply, and a validator that requires
 * a currency ID only in single-currency mode. AcCurrencyID comes from the path of the only route,
 * while the filter flag, date and paging values come from the query string.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Currencies with as at date rate (Bank Buy and Bank Sell) API")]
    [Tag("Common Module - Enquiry")]
    [Route("/CurrenciesAsAtDateRate/CurrencyID/{AcCurrencyID}", "GET",
        Summary = "Get currency as at date rate.",
        Notes = "All currencies would be return with as at date rate if IsFilterByCurrencyID = N. Pass in AsAtDate to get the as at date currency rate.")]
    public class CurrenciesAsAtDateRate : IReturn<CurrenciesAsAtDateRateResponse>
    {
        /// <summary>
        /// Filled from the path segment of the only route; the validator decides whether an empty
        /// value is accepted.
        /// </summary>
        [ApiMember(Description = "Currency ID")]
        [ApiMember()]
        public string AcCurrencyID { get; set; }

        /// <summary>
        /// The validator compares this against null and the exact string "Y", so only those two
        /// values enforce the currency ID; "N", lowercase "y" or any other text turn that rule off.
        /// </summary>
        [ApiMember(Description = "Is Filter by Currency ID (Y/N). Default to Y. If N, system will return all currencies ID as at date rate. If Y, system will return given currency ID as at date rate.")]
        [ApiMember()]
        public string IsFilterByCurrencyID { get; set; }

        /// <summary>
        /// This is a non-nullable DateTime, so an omitted date arrives as DateTime.MinValue rather
        /// than null, and that value is how a missing date can be told apart.
        /// </summary>
        [ApiMember(Description = "As At Date. YYYY-MM-DD. System will use today's date if without provide value.")]
        public DateTime AsAtDate { get; set; }

        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }
    }

    /// <summary>
    /// Paged reply whose constructor sets an empty list, a new status and zero counts.
    /// </summary>
    public class CurrenciesAsAtDateRateResponse : IHasResponseStatus
    {
        public CurrenciesAsAtDateRateResponse()
        {
            ResponseStatus = new ResponseStatus();
            Currencies = new List<pfapi70100GetCurrencyAsAtDateRate>();
            TotalRecords = 0;
            TotalRecordsInPage = 0;
        }

        [DataMember]
        public List<pfapi70100GetCurrencyAsAtDateRate> Currencies { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }

        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }

    /// <summary>
    /// Holds a single rule. For example, IsFilterByCurrencyID null with AcCurrencyID empty fails
    /// with MissingRequiredParameter, while IsFilterByCurrencyID "N" with no ID passes.
    /// </summary>
    public class CurrenciesAsAtDateRateValidator : AbstractValidator<CurrenciesAsAtDateRate>
    {
        public CurrenciesAsAtDateRateValidator()
        {
            // AcCurrencyID is only required when filtering BY currency id.
            // With IsFilterByCurrencyID = N the service returns all currencies, so it is ignored.
            RuleFor(x => x.AcCurrencyID)
                .NotEmpty()
                .When(x => x.IsFilterByCurrencyID == null || x.IsFilterByCurrencyID == "Y")
                .WithErrorCode("MissingRequiredParameter")
                .WithMessage("AcCurrencyID is required when IsFilterByCurrencyID is Y (the default). Pass IsFilterByCurrencyID=N to list all currencies.");
        }
    }
}
