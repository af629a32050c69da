/*
 * Declares the ServiceStack messages for listing, fetching and creating customer receipts. Three
 * routes match the GET request type. Only the path segment of the matched route fills Page or
 * AcCusReceiptMID, and the other is left null. The POST request carries one receipt, which comes
 * back in CreateCustomerReceiptSimpleResponse.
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
    [Route("/CustomerReceipts/simple", "GET")]
    [Route("/CustomerReceipts/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerReceipts/simple/Receipt/{AcCusReceiptMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    public class CustomerReceiptsSimple : IReturn<CustomerReceiptsSimpleResponse>
    {
        /// <summary>
        /// Nullable, so a request through the plain route arrives with no page at all instead of
        /// page zero.
        /// </summary>
        public int? Page { get; set; }
        public string AcCusReceiptMID { get; set; }
    }

    public class CustomerReceiptsSimpleResponse : IHasResponseStatus
    {
        /// <summary>
        /// The constructor creates the list before the service fills anything, so an empty Receipts
        /// list, not null, goes back when nothing is found.
        /// </summary>
        public CustomerReceiptsSimpleResponse()
        {
            ResponseStatus = new ServiceStack.ResponseStatus();
            Receipts = new List<CustomerReceiptSimple>();
        }

        public List<CustomerReceiptSimple> Receipts { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Customer Receipt API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerReceipts/simple", "POST", Summary = "Create a record for Customer Receipt", Notes = "AcCusReceiptMID is a primary key")]
    public class CreateCustomerReceiptSimple
    {
        public CustomerReceiptSimple CustomerReceipt { get; set; }
    }

    public class CreateCustomerReceiptSimpleResponse
    {
        public CreateCustomerReceiptSimpleResponse()
        {
            CustomerReceipt = new CustomerReceiptSimple();
            ResponseStatus = new ServiceStack.ResponseStatus();
        }

        [DataMember]
        public CustomerReceiptSimple CustomerReceipt { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
