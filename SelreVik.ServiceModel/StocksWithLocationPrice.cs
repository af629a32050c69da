/*
 * Defines a GET enquiry for stock with location POS prices, plus its response and validator. The
 * constructor sets PageNumber to 1 and RecordsPerPage to 100 before deserialization, so values
 * sent by the client replace them and omitted ones keep them. The validator rejects the request
 * when AcLocationID is missing or blank. The response starts with an empty list and a
 * ResponseStatus.
 */
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;
using System.ComponentModel.DataAnnotations;

using ServiceStack.FluentValidation;


namespace SelreVik.ServiceModel
{
    [Api("Stocks API")]
    [Tag("Stock Module - Enquiry")]
    [Route("/StocksWithLocationPrice/", Summary = "Get records that since last changed for a given date.", Verbs = "GET")]
    public  class StocksWithLocationPrice: IReturn<StocksWithLocationPriceResponse>
    {
        public StocksWithLocationPrice() {
            PageNumber = 1;
            RecordsPerPage = 100; 
        }

     

        /// <summary>
        /// IsRequired only documents the parameter. The enforcement comes from
        /// StocksWithLocationPriceValidator.
        /// </summary>
        [ApiMember(Description = "Provide Location ID to get it's Stock POS Price", IsRequired = true)]
        public string AcLocationID{ get; set; }

        /// <summary>
        /// This is nullable, and nothing here applies the described 1899-01-01 default. A null
        /// value therefore reaches whatever reads the request.
        /// </summary>
        [ApiMember(Description = "Record last modified date. Default: 1899-01-01", IsRequired = false)]
        public DateTime? EditDate { get; set; }


        [ApiMember(Description = "Stock ID.", IsRequired = false)]
        public string AcStockID { get; set; }


        /// <summary>
        /// These are non-nullable ints, so a value of 0 or less passes through unchecked. Only an
        /// omitted value falls back to the constructor default.
        /// </summary>
        [ApiMember(Description = "Page Number. Default 1", IsRequired = true)]
        public int PageNumber { get; set; }

        [ApiMember(Description = "Records Per Page. Default 100", IsRequired = true)]
        public int RecordsPerPage { get; set; }

    }

    public class StocksWithLocationPriceResponse : IHasResponseStatus
    {
        public StocksWithLocationPriceResponse() {
            this.ResponseStatus = new ResponseStatus();
            this.StocksWithLocationPrice = new List<AcStockLocation>();
        }

         [DataMember]
        public List<AcStockLocation> StocksWithLocationPrice { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    public class StocksWithLocationPriceValidator : AbstractValidator<StocksWithLocationPrice>
    {
        public StocksWithLocationPriceValidator()
        {
            // NotEmpty fails for null, "" and whitespace-only IDs, and reports the code
            // MissingRequiredParameter.
            RuleFor(x => x.AcLocationID).NotEmpty()
                .WithMessage("AcLocationID is required to get the location's Stock POS Price.")
                .WithErrorCode("MissingRequiredParameter");
        }
    }
}
