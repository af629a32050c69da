using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack.DataAnnotations;
using System.ComponentModel.DataAnnotations;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// Lookup is either by page of 20 records or by document number. The GST/SGP/Currency path
    /// keeps these routes apart from other sales order variants.
    /// </summary>
    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction (GST/SGP)")]
    [Route("/CustomerSalesOrders/GST/SGP/Currency/simple", "GET")]
    [Route("/CustomerSalesOrders/GST/SGP/Currency/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerSalesOrders/GST/SGP/Currency/simple/SalesOrder/{AcCusSalesOrderMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    public class CustomerSalesOrdersSimple_GST_SGP_Currency : IReturn<CustomerSalesOrdersSimple_GST_SGP_Currency_Response>
    {
        /// <summary>
        /// Nullable so the unpaged routes leave it unset instead of reading as page 0.
        /// </summary>
        public int? Page { get; set; }
        public string AcCusSalesOrderMID { get; set; }
    }

    public class CustomerSalesOrdersSimple_GST_SGP_Currency_Response : IHasResponseStatus
    {
        /// <summary>
        /// SalesOrders starts empty, so a lookup with no matches yields an empty list, not null.
        /// </summary>
        public CustomerSalesOrdersSimple_GST_SGP_Currency_Response()
        {
            ResponseStatus = new ServiceStack.ResponseStatus();
            SalesOrders = new List<CustomerSalesOrderSimple_GST_SGP_Currency>();
        }

        public List<CustomerSalesOrderSimple_GST_SGP_Currency> SalesOrders { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// POST on the same path as the list GET, separated only by verb. Without IReturn, typed
    /// clients must state the response type.
    /// </summary>
    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction (GST/SGP)")]
    [Route("/CustomerSalesOrders/GST/SGP/Currency/simple", "POST", Summary = "Create a record for Customer SalesOrder (GST/SGP)", Notes = "AcCusSalesOrderMID is a primary key")]
    public class CreateCustomerSalesOrderSimple_GST_SGP_Currency
    {
        public CustomerSalesOrderSimple_GST_SGP_Currency CustomerSalesOrder { get; set; }
    }

    public class CreateCustomerSalesOrderSimple_GST_SGP_Currency_Response
    {
        /// <summary>
        /// Both members exist from construction, so an error response still has an order object and
        /// a status.
        /// </summary>
        public CreateCustomerSalesOrderSimple_GST_SGP_Currency_Response()
        {
            CustomerSalesOrder = new CustomerSalesOrderSimple_GST_SGP_Currency();
            ResponseStatus = new ServiceStack.ResponseStatus();
        }

        [DataMember]
        public CustomerSalesOrderSimple_GST_SGP_Currency CustomerSalesOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// Re-create takes the order to replace from the path, so the document number does not have to
    /// be repeated inside the body.
    /// </summary>
    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction (GST/SGP)")]
    [Route("/CustomerSalesOrders/GST/SGP/Currency/simple/recreate/{AcCusSalesOrderMID}", "POST", Summary = "Re-Create Customer Sales Order (GST/SGP).", Notes = "AcCusSalesOrderMID is a document number. Request would be rejected if the sales order being processed (matched).")]
    public class ReCreateCustomerSalesOrderSimple_GST_SGP_Currency
    {
        public string AcCusSalesOrderMID { get; set; }
        /// <summary>
        /// The replacement order content is read from the request body.
        /// </summary>
        public CustomerSalesOrderSimple_GST_SGP_Currency CustomerSalesOrder { get; set; }
    }

    public class ReCreateCustomerSalesOrderSimple_GST_SGP_Currency_Response
    {
        /// <summary>
        /// Both members exist from construction, so a rejected re-create still returns an order
        /// object alongside the status.
        /// </summary>
        public ReCreateCustomerSalesOrderSimple_GST_SGP_Currency_Response()
        {
            CustomerSalesOrder = new CustomerSalesOrderSimple_GST_SGP_Currency();
            ResponseStatus = new ServiceStack.ResponseStatus();
        }

        [DataMember]
        public CustomerSalesOrderSimple_GST_SGP_Currency CustomerSalesOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
