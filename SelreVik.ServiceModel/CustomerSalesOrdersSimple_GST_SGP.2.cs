/*
 * GET request DTO for GST/SGP customer sales orders, with three routes: all, one page, or one
 * order by document number. Its paired response returns matches as a list that starts empty, plus
 * a ResponseStatus for errors. Which of Page and AcCusSalesOrderMID is set depends on the route
 * that matched.
 */
using System.Collections.Generic;
using System.Web;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    // request class

    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction (GST/SGP)")]
    [Route("/CustomerSalesOrders/GST/SGP/simple", Verbs = "GET")]
    [Route("/CustomerSalesOrders/GST/SGP/simple/page/{Page}",
            Verbs = "GET",
            Summary = "Get records by given a page number",
            Notes = "Each page consists of 20 records"
        )]
    [Route("/CustomerSalesOrders/GST/SGP/simple/SalesOrder/{AcCusSalesOrderMID}",
            Verbs = "GET",
            Summary = "Get a record by given a Document Number",
            Notes = "Header and Detail record would be return if found."
        )]

    public class CustomerSalesOrdersSimple_GST_SGP : IReturn<CustomerSalesOrdersSimple_GST_SGP_Response>
    {
        /// <summary>
        /// Nullable, so the plain route and the document-number route leave it null. The request
        /// offers no page-size field, and the 20-per-page note describes the server.
        /// </summary>
        public int? Page { set; get; }
        /// <summary>
        /// Filled only by the /SalesOrder/{AcCusSalesOrderMID} route. For that lookup, the route
        /// notes promise header and detail in one record.
        /// </summary>
        public string AcCusSalesOrderMID { get; set; }
    }

    //response

    public class CustomerSalesOrdersSimple_GST_SGP_Response : IHasResponseStatus
    {
        public CustomerSalesOrdersSimple_GST_SGP_Response()
        {
            ResponseStatus = new ResponseStatus();
            SalesOrders = new List<CustomerSalesOrderSimple_GST_SGP>();
        }

        public List<CustomerSalesOrderSimple_GST_SGP> SalesOrders { set; get; }
        public ResponseStatus ResponseStatus { get; set; }
    }

}
