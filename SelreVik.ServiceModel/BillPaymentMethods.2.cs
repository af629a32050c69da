/*
 * Describes the GET endpoints that list bill payment methods, either all of them, one page at a
 * time, or filtered by one method ID, and the response that carries them. ServiceStack routes each
 * URL to the BillPaymentMethods request, filling Page or AcBillPaymentMethodID from the path.
 * IReturn ties the request to BillPaymentMethodsResponse for typed clients.
 */
using ServiceStack;
using System.Runtime.Serialization;
using System.Collections.Generic;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{

    [Api("Bill Payment Method API")]
    [Route("/BillPaymentMethods", "GET")]
    [Route("/BillPaymentMethods/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/BillPaymentMethods/AcBillPaymentMethodID/{AcBillPaymentMethodID}", "GET", Summary = "Get records for given ID", Notes = "")]
    
    [Tag("Accounting Module")]

    public class BillPaymentMethods : IReturn<BillPaymentMethodsResponse>
    {
        /// <summary>
        /// Nullable, so an omitted page arrives as null; the stated default of 1 is not applied
        /// anywhere in this class.
        /// </summary>
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }
        
        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }
        /// <summary>
        /// Filled only by the third route's path segment and left null on the other two routes.
        /// </summary>
        public string AcBillPaymentMethodID { get; set; }

    }

    public class BillPaymentMethodsResponse : IHasResponseStatus
    {
        public BillPaymentMethodsResponse()
        {
            ResponseStatus = new ResponseStatus();
            this.BillPaymentMethods = new List<AcBillPaymentMethod>();
            TotalRecords = 0;
            TotalRecordsInPage = 0;
        }

        [DataMember]
        public List<AcBillPaymentMethod> BillPaymentMethods { get; set; }
        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
        
        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }
        
        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }
}
