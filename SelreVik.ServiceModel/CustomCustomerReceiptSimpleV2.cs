/*
 * Declares the ServiceStack request and response types for listing, paging, fetching and creating
 * customer "other" receipts. A GET request is bound from one of three paths, and the route segment
 * that is present decides which of its properties arrive filled. A POST request carries one
 * receipt in its body, and its response returns a receipt together with a ResponseStatus.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel {
    #region Get

    /// <summary>
    /// On the bare route, Page and AcCusReceiptMID both stay null. The page route fills only Page,
    /// and the Receipt route fills only AcCusReceiptMID.
    /// </summary>
    [Api("Customer Receipt API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerOtherReceipts/simple", "GET")]
    [Route("/CustomerOtherReceipts/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerOtherReceipts/simple/Receipt/{AcCusReceiptMID}", "GET",
        Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    public class CustomerOtherReceiptsSimple : IReturn<CustomerOtherReceiptsSimpleResponse> {
        /// <summary>
        /// Nullable, so a request without a page segment leaves this null instead of reading as
        /// page 0.
        /// </summary>
        public int? Page {
            get;
            set;
        }

        public string AcCusReceiptMID {
            get;
            set;
        }
    }

    public class CustomerOtherReceiptsSimpleResponse : IHasResponseStatus {
        /// <summary>
        /// Both members are set here, so a response the service never fills still serializes with
        /// an empty list and a status object rather than nulls.
        /// </summary>
        public CustomerOtherReceiptsSimpleResponse() {
            ResponseStatus = new ResponseStatus();
            Receipts = new List<CustomerOtherReceiptSimple>();
        }
        public List<CustomerOtherReceiptSimple> Receipts {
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

    [Api("Customer Receipt API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerOtherReceipts/simple", Verbs = "POST", Summary = "Create a record for Customer Receipt",
        Notes = "AcCusReceiptMID is a primary key")]
    public class CreateCustomerOtherReceiptSimple {
        public CustomerOtherReceiptSimple CustomerOtherReceipt {
            get;
            set;
        }
    }

    public class CreateCustomerOtherReceiptSimpleResponse {
        public CreateCustomerOtherReceiptSimpleResponse() {
            // The created receipt is returned under CustomerReceipt, which is a different name
            // from the request's CustomerOtherReceipt property, so clients must read this name.
            CustomerReceipt = new CustomerOtherReceiptSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerOtherReceiptSimple CustomerReceipt {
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
