/*
 * Declares the ServiceStack messages for listing, fetching and creating customer other receipts.
 * One GET request type serves three routes. ServiceStack fills Page or AcCusReceiptMID only from
 * the path segment that the matched route carries, so the service can tell the three queries apart
 * by which property is set. The POST request wraps a single receipt. Both response types build
 * their members in the constructor, so a reply is never serialized with a null list or status.
 */
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack.DataAnnotations;
using System.ComponentModel.DataAnnotations;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customer Receipt API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerOtherReceipts/simple", "GET")]
    [Route("/CustomerOtherReceipts/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerOtherReceipts/simple/Receipt/{AcCusReceiptMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    public class CustomerOtherReceiptsSimple : IReturn<CustomerOtherReceiptsSimpleResponse>
    {
        public int? Page { get; set; }
        /// <summary>
        /// Set only through the document-number route; it stays null on the listing and page
        /// routes.
        /// </summary>
        public string AcCusReceiptMID { get; set; }
    }

    public class CustomerOtherReceiptsSimpleResponse : IHasResponseStatus
    {
        public CustomerOtherReceiptsSimpleResponse()
        {
            ResponseStatus = new ServiceStack.ResponseStatus();
            Receipts = new List<CustomerOtherReceiptSimple>();
        }

        public List<CustomerOtherReceiptSimple> Receipts { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Customer Receipt API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerOtherReceipts/simple", "POST", Summary = "Create a record for Customer Receipt", Notes = "AcCusReceiptMID is a primary key")]
    public class CreateCustomerOtherReceiptSimple
    {
        public CustomerOtherReceiptSimple CustomerOtherReceipt { get; set; }
    }

    public class CreateCustomerOtherReceiptSimpleResponse
    {
        /// <summary>
        /// The reply names its receipt CustomerReceipt while the request names it
        /// CustomerOtherReceipt, so clients must read each side under its own name.
        /// </summary>
        public CreateCustomerOtherReceiptSimpleResponse()
        {
            CustomerReceipt = new CustomerOtherReceiptSimple();
            ResponseStatus = new ServiceStack.ResponseStatus();
        }

        [DataMember]
        public CustomerOtherReceiptSimple CustomerReceipt { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
