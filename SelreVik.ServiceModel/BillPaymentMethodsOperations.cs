/*
 * Defines the ServiceStack request and response types for reading bill payment methods. One GET
 * request type serves three routes: all records, one page, or one ID. The {Page} and
 * {AcBillPaymentMethodID} path segments bind to the request properties of the same names. The
 * response constructor sets every member, so a response that is returned before any work is done
 * still serializes an empty list, zero counts and a non-null ResponseStatus.
 */
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;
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
        /// <summary>
        /// This is nullable, so an omitted page stays null rather than becoming 0. Nothing in this
        /// type applies the default of 1 named in the description.
        /// </summary>
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }

        /// <summary>
        /// This is filled only on the third route. On the other two routes it stays null.
        /// </summary>
        public string AcBillPaymentMethodID { get; set; }
    }

    public class BillPaymentMethodsResponse : IHasResponseStatus
    {
        public BillPaymentMethodsResponse() {
            this.ResponseStatus = new ResponseStatus();
            this.BillPaymentMethods = new List<AcBillPaymentMethod>();
            this.TotalRecords = 0;
            this.TotalRecordsInPage = 0;
        }

         [DataMember]
        public List<AcBillPaymentMethod> BillPaymentMethods { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }

        /// <summary>
        /// TotalRecords counts across all pages, while TotalRecordsInPage counts only the current
        /// list. For example, 45 records at 20 per page give 45 and 20 on page 1, and 45 and 5 on
        /// page 3.
        /// </summary>
        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }
}
