/*
 * Holds two generations of delivery order endpoints. The older set on /CustomerDeliveryOrders is
 * tagged deprecated and works with full CustomerDeliveryOrder records, with page, document-number,
 * document-date and edit-date lookups. The newer set on /CustomerDeliveryOrders/simple uses
 * CustomerDeliveryOrderSimple and has no document-date route. Each set pairs a GET request class
 * and its IReturn response with a POST create class and its response. The GET and POST of a set
 * share one path and are told apart by verb.
 */
using System.Collections.Generic;

using ServiceStack;
using SelreVik.ServiceModel.Types;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace SelreVik.ServiceModel
{
    #region Customer Delivery Orders
    //Get record(s)

    [Api("Customer Delivery Orders API")]
    [Tag("Customer Module - Transaction")]
    [Tag("Deprecated Services")]
    [Route("/CustomerDeliveryOrders", "GET", Notes = "Deprecated")]
    [Route("/CustomerDeliveryOrders/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Deprecated. Each page consists of 20 records")]
    [Route("/CustomerDeliveryOrders/DeliveryOrder/{AcCusDeliveryOrderMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Deprecated. Header and Detail record would be return if found.")]
    [Route("/CustomerDeliveryOrders/DocumentDate/{fromDocumentDate}/{toDocumentDate}", "GET", Summary = "Get a record by given a Document Date", Notes = "Date format yyyy-MM-dd ")]
    [Route("/CustomerDeliveryOrders/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get a record by given a Edit Date", Notes = "Date format yyyy-MM-dd ")]
    public class CustomerDeliveryOrders : IReturn<CustomerDeliveryOrdersResponse>
    {
        /// <summary>
        /// Null unless /page/{Page} or a query value sets it.
        /// </summary>
        public int? Page { get; set; }

        public string AcCusDeliveryOrderMID { get; set; }

        /// <summary>
        /// Both bounds come from one template, so GET /CustomerDeliveryOrders/DocumentDate/a/b
        /// fills only the document pair and leaves the edit pair null. The strings are not parsed
        /// here.
        /// </summary>
        public string fromDocumentDate { get; set; }

        public string toDocumentDate { get; set; }

        public string fromEditDate { get; set; }

        public string toEditDate { get; set; }
    }

    public class CustomerDeliveryOrdersResponse : IHasResponseStatus
    {
        public CustomerDeliveryOrdersResponse()
        {
            ResponseStatus = new ResponseStatus();
            DeliveryOrders = new List<CustomerDeliveryOrder>();
        }

        public List<CustomerDeliveryOrder> DeliveryOrders { get; set; }
        

        public ResponseStatus ResponseStatus { get; set; }
    }

    //Insert Record

    [Api("Customer Delivery Orders API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerDeliveryOrders", Verbs = "POST", Summary = "Create a record for Delivery Order", Notes = "AcCusDeliveryOrderMID is a primary key")]
    public class CreateCustomerDeliveryOrder
    {
        /// <summary>
        /// Only the record travels in the body, since the POST route has no placeholders to bind.
        /// </summary>
        public CustomerDeliveryOrder CustomerDeliveryOrder { get; set; }
    }

    /// <summary>
    /// Unlike the simple variant's response, this class has no constructor, so both properties are
    /// null until assigned.
    /// </summary>
    public class CreateCustomerDeliveryOrderResponse
    {

        [DataMember]
        public CustomerDeliveryOrder CustomerDeliveryOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    //Get record(s)
    [Api("Customer Delivery Order API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerDeliveryOrders/simple", "GET")]
    [Route("/CustomerDeliveryOrders/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerDeliveryOrders/simple/DeliveryOrder/{AcCusDeliveryOrderMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    [Route("/CustomerDeliveryOrders/simple/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get records by given Edit Date range", Notes = "Date format yyyy-MM-dd ")]
    public class CustomerDeliveryOrdersSimple : IReturn<CustomerDeliveryOrdersSimpleResponse>
    {
        /// <summary>
        /// The simple GET offers only page, document-number and edit-date-range lookups. There are
        /// no document-date properties, so a document-date filter cannot be bound.
        /// </summary>
        public int? Page { get; set; }

        public string AcCusDeliveryOrderMID { get; set; }

        /// <summary>
        /// Filled together from /EditDate/{fromEditDate}/{toEditDate}. The values are strings in
        /// the yyyy-MM-dd form given in the route Notes and are not checked here.
        /// </summary>
        public string fromEditDate { get; set; }

        public string toEditDate { get; set; }
    }

    public class CustomerDeliveryOrdersSimpleResponse : IHasResponseStatus
    {
        public CustomerDeliveryOrdersSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            // Starts empty, so a lookup that finds nothing serializes as [] rather than null.
            DeliveryOrders = new List<CustomerDeliveryOrderSimple>();
        }

        public List<CustomerDeliveryOrderSimple> DeliveryOrders { get; set; }


        public ResponseStatus ResponseStatus { get; set; }
    }

    //Insert Record

    [Api("Customer Delivery Order API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerDeliveryOrders/simple", Verbs = "POST", Summary = "Create a record for Customer Delivery Order", Notes = "AcCusDeliveryOrderMID is a primary key")]
    public class CreateCustomerDeliveryOrderSimple
    {
        public CustomerDeliveryOrderSimple CustomerDeliveryOrder { get; set; }
    }

    public class CreateCustomerDeliveryOrderSimpleResponse
    {
        public CreateCustomerDeliveryOrderSimpleResponse()
        {
            // Both members start non-null, so the response can be read without null checks.
            CustomerDeliveryOrder = new CustomerDeliveryOrderSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerDeliveryOrderSimple CustomerDeliveryOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion
}
