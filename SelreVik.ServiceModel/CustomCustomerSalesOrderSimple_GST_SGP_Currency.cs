/*
 * Declares the ServiceStack request and response types for customer sales orders on the GST/SGP
 * currency paths. The GET request type is bound from a bare, a paged or a document-number route
 * and returns a list of sales orders with a ResponseStatus. A POST creates an order from the body.
 * A second POST route re-creates an existing order: it takes the document number from the path and
 * the replacement order from the body. Every response type initializes its members in its
 * constructor, so an unfilled response serializes with empty objects rather than nulls.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using SelreVik.ServiceModel.Types;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel {
    #region Get

    /// <summary>
    /// Routing leaves Page and AcCusSalesOrderMID null unless their path segment is present, so at
    /// most one of them is set per request.
    /// </summary>
    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction (GST/SGP)")]
    [Route("/CustomerSalesOrders/GST/SGP/Currency/simple", "GET")]
    [Route("/CustomerSalesOrders/GST/SGP/Currency/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerSalesOrders/GST/SGP/Currency/simple/SalesOrder/{AcCusSalesOrderMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    public class CustomerSalesOrdersSimple_GST_SGP_Currency : IReturn<CustomerSalesOrdersSimple_GST_SGP_Currency_Response> {
        /// <summary>
        /// Nullable so that the absence of a page segment is visible as null rather than as 0; the
        /// route notes give 20 records per page.
        /// </summary>
        public int? Page {
            get;
            set;
        }

        public string AcCusSalesOrderMID {
            get;
            set;
        }
    }

    public class CustomerSalesOrdersSimple_GST_SGP_Currency_Response : IHasResponseStatus {
        public CustomerSalesOrdersSimple_GST_SGP_Currency_Response() {
            ResponseStatus = new ResponseStatus();
            SalesOrders = new List<CustomerSalesOrderSimple_GST_SGP_Currency>();
        }
        public List<CustomerSalesOrderSimple_GST_SGP_Currency> SalesOrders {
            get;
            set;
        }

        //supports all versions of ServiceStack Clients
        public ResponseStatus ResponseStatus {
            get;
            set;
        }
    }
    #endregion

    #region Post
    /// <summary>
    /// The create route has no path variables, so everything, including AcCusSalesOrderMID, which
    /// the route notes call the primary key, comes from the order object in the body.
    /// </summary>
    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction (GST/SGP)")]
    [Route("/CustomerSalesOrders/GST/SGP/Currency/simple", Verbs = "POST", Summary = "Create a record for Customer SalesOrder (GST/SGP)", Notes = "AcCusSalesOrderMID is a primary key")]
    public class CreateCustomerSalesOrderSimple_GST_SGP_Currency {
        public CustomerSalesOrderSimple_GST_SGP_Currency CustomerSalesOrder {
            get;
            set;
        }
    }

    public class CreateCustomerSalesOrderSimple_GST_SGP_Currency_Response {
        public CreateCustomerSalesOrderSimple_GST_SGP_Currency_Response() {
            CustomerSalesOrder = new CustomerSalesOrderSimple_GST_SGP_Currency();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerSalesOrderSimple_GST_SGP_Currency CustomerSalesOrder {
            get;
            set;
        }

        [DataMember]
        public ResponseStatus ResponseStatus {
            get;
            set;
        }
    }

    #endregion

    #region Re-Create
    /// <summary>
    /// The route notes say a re-create is rejected when the order has already been matched.
    /// AcCusSalesOrderMID in the path names the order to replace.
    /// </summary>
    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction (GST/SGP)")]
    [Route("/CustomerSalesOrders/GST/SGP/Currency/simple/recreate/{AcCusSalesOrderMID}", Verbs = "POST", Summary = "Re-Create Customer Sales Order (GST/SGP).", Notes = "AcCusSalesOrderMID is a document number. Request would be rejected if the sales order being processed (matched).")]
    public class ReCreateCustomerSalesOrderSimple_GST_SGP_Currency {
        /// <summary>
        /// Filled from the recreate path segment, separately from any document number inside the
        /// body's order.
        /// </summary>
        public string AcCusSalesOrderMID {
            get;
            set;
        }
        /// <summary>
        /// The replacement order is read from the request body; only AcCusSalesOrderMID is taken
        /// from the path.
        /// </summary>
        public CustomerSalesOrderSimple_GST_SGP_Currency CustomerSalesOrder {
            get;
            set;
        }
    }

    public class ReCreateCustomerSalesOrderSimple_GST_SGP_Currency_Response {
        /// <summary>
        /// Starts with an empty order and status, so a rejected re-create can still return a
        /// response with both members present.
        /// </summary>
        public ReCreateCustomerSalesOrderSimple_GST_SGP_Currency_Response() {
            CustomerSalesOrder = new CustomerSalesOrderSimple_GST_SGP_Currency();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerSalesOrderSimple_GST_SGP_Currency CustomerSalesOrder {
            get;
            set;
        }

        [DataMember]
        public ResponseStatus ResponseStatus {
            get;
            set;
        }
    }
    #endregion
}
