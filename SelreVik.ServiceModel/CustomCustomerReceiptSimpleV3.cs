/*
 * Declares the ServiceStack request and response types for customer receipts under the
 * /CustomerReceipts/simple paths. The GET request type takes its values from whichever of three
 * routes matched and returns a list of receipts wrapped with a ResponseStatus. The POST request
 * carries one receipt in its body and gets a receipt back in the create response.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region Get

    /// <summary>
    /// Only one of Page and AcCusReceiptMID can come from a path segment, so at most one of them is
    /// filled by routing. On the bare route both stay null.
    /// </summary>
    [Api("Customer Receipt API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerReceipts/simple", "GET")]
    [Route("/CustomerReceipts/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerReceipts/simple/Receipt/{AcCusReceiptMID}", "GET",
        Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    public class CustomerReceiptsSimple : IReturn<CustomerReceiptsSimpleResponse>
    {
        /// <summary>
        /// Null when the page segment is absent; the route notes state 20 records per page.
        /// </summary>
        public int? Page
        {
            get;
            set;
        }

        public string AcCusReceiptMID
        {
            get;
            set;
        }
    }

    public class CustomerReceiptsSimpleResponse : IHasResponseStatus
    {
        /// <summary>
        /// Starting with an empty list and a fresh status means that serializing an unfilled
        /// response yields empty members instead of nulls.
        /// </summary>
        public CustomerReceiptsSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            Receipts = new List<CustomerReceiptSimple>();
        }
        public List<CustomerReceiptSimple> Receipts
        {
            get;
            set;
        }

        //supports all versions of ServiceStack Clients
        public ResponseStatus ResponseStatus
        {
            get;
            set;
        }
    }
    #endregion

    #region Post

    [Api("Customer Receipt API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerReceipts/simple", Verbs = "POST", Summary = "Create a record for Customer Receipt",
        Notes = "AcCusReceiptMID is a primary key")]
    public class CreateCustomerReceiptSimple
    {
        /// <summary>
        /// The request and the response both use the name CustomerReceipt for the record, so a
        /// client can reuse the same property name in both directions.
        /// </summary>
        public CustomerReceiptSimple CustomerReceipt
        {
            get;
            set;
        }
    }

    public class CreateCustomerReceiptSimpleResponse
    {
        public CreateCustomerReceiptSimpleResponse()
        {
            CustomerReceipt = new CustomerReceiptSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerReceiptSimple CustomerReceipt
        {
            get;
            set;
        }

        [DataMember]
        public ResponseStatus ResponseStatus
        {
            get;
            set;
        }
    }

    #endregion
}
