/*
 * Contract for a GET that returns currency rates as at a date, with paging and totals in the
 * response. It covers one AcCurrencyID, or all currencies when IsFilterByCurrencyID is N. The
 * validator requires the currency ID unless that filter is switched off.
 */
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region Currencies with as at date rate request

    [Api("Currencies with as at date rate (Bank Buy and Bank Sell) API")]
    [Tag("Common Module - Enquiry")]
    [Route("/CurrenciesAsAtDateRate/CurrencyID/{AcCurrencyID}", "GET", Summary = "Get currency as at date rate.", Notes = "All currencies would be return with as at date rate if IsFilterByCurrencyID = N. Pass in AsAtDate to get the as at date currency rate.")]

    public class CurrenciesAsAtDateRate : IReturn<CurrenciesAsAtDateRateResponse>
    {
        [ApiMember(Description = "Currency ID")]
        [ApiMember]
        public string AcCurrencyID { get; set; }

        [ApiMember(Description = "Is Filter by Currency ID (Y/N). Default to Y. If N, system will return all currencies ID as at date rate. If Y, system will return given currency ID as at date rate.")]
        [ApiMember]
        public string IsFilterByCurrencyID { get; set; }

        /// <summary>
        /// A non-nullable DateTime, so when the caller leaves it out it arrives as
        /// DateTime.MinValue, not null; the today's-date fallback in the description has to test
        /// for that value.
        /// </summary>
        [ApiMember(Description = "As At Date. YYYY-MM-DD. System will use today's date if without provide value.")]
        public DateTime AsAtDate { get; set; }

        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        [ApiMember(Description = "Records Per Page. Default 20 Records.")] 
        public int? RecordsPerPage { get; set; } 
    }
    #endregion

    #region Response
    /// <summary>
    /// The constructor fills every member, so a response with no matching currencies still
    /// serialises an empty Currencies list and zero totals.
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
    #endregion

    public class CurrenciesAsAtDateRateValidator : AbstractValidator<CurrenciesAsAtDateRate>
    {
        public CurrenciesAsAtDateRateValidator()
        {
            // The rule fires only when IsFilterByCurrencyID is null or exactly Y. N, a lowercase y
            // or any other value skips it, so an empty AcCurrencyID then passes. Example:
            // IsFilterByCurrencyID=N with no AcCurrencyID is accepted.
            RuleFor(x => x.AcCurrencyID).NotEmpty()
                .WithErrorCode("MissingRequiredParameter")
                .WithMessage("AcCurrencyID is required when IsFilterByCurrencyID is Y (the default). Pass IsFilterByCurrencyID=N to list all currencies.")
                .When(x => x.IsFilterByCurrencyID == null || x.IsFilterByCurrencyID == "Y");
        }
    }
}
