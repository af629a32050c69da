/*
 * Declares the ServiceStack messages for querying and creating customer refund notes. The GET
 * request can be reached by page, by document number or by an edit-date range. Each route fills
 * only its own properties, so the service can pick a query by which ones are non-null. The POST
 * request wraps a single refund note, and both response constructors build their payload and
 * status up front.
 */
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack.DataAnnotations;
using System.ComponentModel.DataAnnotations;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customer Refund Note API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerRefundNotes/simple", "GET")]
    [Route("/CustomerRefundNotes/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerRefundNotes/simple/RefundNote/{AcCusRefundNoteMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    [Route("/CustomerRefundNotes/simple/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get records by given Edit Date range", Notes = "Date format yyyy-MM-dd ")]
    public class CustomerRefundNotesSimple : IReturn<CustomerRefundNotesSimpleResponse>
    {
        public int? Page { get; set; }
        public string AcCusRefundNoteMID { get; set; }
        /// <summary>
        /// The edit-date route binds both path segments together, so through that route both bounds
        /// are set, while on the other three routes both stay null.
        /// </summary>
        public DateTime? fromEditDate { get; set; }
        public DateTime? toEditDate { get; set; }
    }

    public class CustomerRefundNotesSimpleResponse : IHasResponseStatus
    {
        public CustomerRefundNotesSimpleResponse()
        {
            // The list starts empty, so a query with no matches still serializes RefundNotes as an
            // empty array rather than null.
            ResponseStatus = new ServiceStack.ResponseStatus();
            RefundNotes = new List<CustomerRefundNoteSimple>();
        }

        public List<CustomerRefundNoteSimple> RefundNotes { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Customer Refund Note API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerRefundNotes/simple", "POST", Summary = "Create a record for Customer Refund Note", Notes = "AcCusRefundNoteMID is a primary key")]
    public class CreateCustomerRefundNoteSimple
    {
        public CustomerRefundNoteSimple CustomerRefundNote { get; set; }
    }

    public class CreateCustomerRefundNoteSimpleResponse
    {
        public CreateCustomerRefundNoteSimpleResponse()
        {
            CustomerRefundNote = new CustomerRefundNoteSimple();
            ResponseStatus = new ServiceStack.ResponseStatus();
        }

        [DataMember]
        public CustomerRefundNoteSimple CustomerRefundNote { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
