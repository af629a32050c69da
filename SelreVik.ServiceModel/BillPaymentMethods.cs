/*
 * Declares the GET request for bill payment methods, which returns the full list, one page by
 * number, or one record by ID. IReturn tells typed clients which response type to expect.
 */
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Bill Payment Method API")]
    [Tag("Accounting Module")]
    [Route("/BillPaymentMethods", "GET")]
    [Route("/BillPaymentMethods/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/BillPaymentMethods/AcBillPaymentMethodID/{AcBillPaymentMethodID}", "GET", Summary = "Get records for given ID", Notes = "")]
    public class BillPaymentMethods : IReturn<BillPaymentMethodsResponse>
    {
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }

        /// <summary>
        /// The ID route fills this from the path. On the other two routes it stays null unless the
        /// query string sends it.
        /// </summary>
        public string AcBillPaymentMethodID { get; set; }

    }
}
