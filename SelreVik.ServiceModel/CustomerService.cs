/*
 * Defines ServiceStack request and response types for three customer transaction documents: other
 * receipts, receipts and refund notes. Each document has a GET request with paging, by-document
 * and, for refund notes, edit-date routes, and it returns a list response. Each also has a POST
 * create request whose response carries a single record. Route templates bind path segments to the
 * request properties of the same name. Every response constructor pre-fills its payload and
 * ResponseStatus, so these serialize as empty objects or lists rather than null.
 */
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    #region Customer Receipt
    /// <summary>
    /// The bare route leaves Page null and AcCusReceiptMID unset.
    /// </summary>
    [Api("Customer Receipt API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerOtherReceipts/simple", "GET")]
    [Route("/CustomerOtherReceipts/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerOtherReceipts/simple/Receipt/{AcCusReceiptMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    public class CustomerOtherReceiptsSimple : IReturn<CustomerOtherReceiptsSimpleResponse>
    {
        /// <summary>
        /// Nullable so the routes without a page segment leave it null; /page/3 binds 3 here.
        /// </summary>
        public int? Page { get; set; }
        /// <summary>
        /// Taken as a string from the {AcCusReceiptMID} path segment, so the document number is
        /// passed through without numeric parsing.
        /// </summary>
        public string AcCusReceiptMID { get; set; }
    }

    /// <summary>
    /// The list starts empty, so no match gives an empty array.
    /// </summary>
    public class CustomerOtherReceiptsSimpleResponse : IHasResponseStatus
    {
        /// <summary>
        /// Both members are created up front so a handler can add to Receipts and set status fields
        /// without null checks.
        /// </summary>
        public CustomerOtherReceiptsSimpleResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.Receipts = new List<Types.CustomerOtherReceiptSimple>();
        }
        public List<Types.CustomerOtherReceiptSimple> Receipts { get; set; }

        /// <summary>
        /// Implementing IHasResponseStatus lets ServiceStack place error details here when the
        /// request fails.
        /// </summary>
        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// Unlike the GET request, this carries no IReturn marker, so a typed client must name the
    /// response type itself.
    /// </summary>
    [Api("Customer Receipt API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerOtherReceipts/simple", Verbs = "POST", Summary = "Create a record for Customer Receipt", Notes = "AcCusReceiptMID is a primary key")]
    public class CreateCustomerOtherReceiptSimple
    {
        /// <summary>
        /// The posted record arrives here under CustomerOtherReceipt, while the response returns it
        /// under the name CustomerReceipt.
        /// </summary>
        public Types.CustomerOtherReceiptSimple CustomerOtherReceipt { get; set; }
    }

    /// <summary>
    /// Does not implement IHasResponseStatus, unlike the list responses, although it has the same
    /// ResponseStatus member.
    /// </summary>
    public class CreateCustomerOtherReceiptSimpleResponse
    {
        public CreateCustomerOtherReceiptSimpleResponse()
        {
            // Pre-filled, so the response carries an empty receipt rather than null when nothing
            // is set.
            this.CustomerReceipt = new Types.CustomerOtherReceiptSimple();
            this.ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public Types.CustomerOtherReceiptSimple CustomerReceipt { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion

    #region Customer Receipt
    /// <summary>
    /// Kept separate from CustomerOtherReceiptsSimple, with its own routes and result type, though
    /// both use AcCusReceiptMID.
    /// </summary>
    [Api("Customer Receipt API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerReceipts/simple", "GET")]
    [Route("/CustomerReceipts/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerReceipts/simple/Receipt/{AcCusReceiptMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    public class CustomerReceiptsSimple : IReturn<CustomerReceiptsSimpleResponse>
    {
        /// <summary>
        /// Bound the same way as CustomerOtherReceiptsSimple.Page, but it pages through
        /// CustomerReceiptSimple records.
        /// </summary>
        public int? Page { get; set; }
        public string AcCusReceiptMID { get; set; }
    }

    public class CustomerReceiptsSimpleResponse : IHasResponseStatus
    {
        public CustomerReceiptsSimpleResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            // Starts empty, so a query with no matches serializes as an empty array.
            this.Receipts = new List<Types.CustomerReceiptSimple>();
        }
        public List<Types.CustomerReceiptSimple> Receipts { get; set; }

        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Customer Receipt API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerReceipts/simple", Verbs = "POST", Summary = "Create a record for Customer Receipt", Notes = "AcCusReceiptMID is a primary key")]
    public class CreateCustomerReceiptSimple
    {
        /// <summary>
        /// Here the request property name matches the response's CustomerReceipt property.
        /// </summary>
        public Types.CustomerReceiptSimple CustomerReceipt { get; set; }
    }

    public class CreateCustomerReceiptSimpleResponse
    {
        public CreateCustomerReceiptSimpleResponse()
        {
            // Pre-filled so the response holds an empty record rather than null when nothing is
            // assigned.
            this.CustomerReceipt = new Types.CustomerReceiptSimple();
            this.ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public Types.CustomerReceiptSimple CustomerReceipt { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion

    #region Customer Refund Note
    /// <summary>
    /// Unlike the supplier debit note date filters, the edit dates here are DateTime? and are
    /// parsed while the route is bound.
    /// </summary>
    [Api("Customer Refund Note API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerRefundNotes/simple", "GET")]
    [Route("/CustomerRefundNotes/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerRefundNotes/simple/RefundNote/{AcCusRefundNoteMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    [Route("/CustomerRefundNotes/simple/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get records by given Edit Date range", Notes = "Date format yyyy-MM-dd ")]
    public class CustomerRefundNotesSimple : IReturn<CustomerRefundNotesSimpleResponse>
    {
        /// <summary>
        /// Null on the bare, RefundNote and EditDate routes; only the page route sets it.
        /// </summary>
        public int? Page { get; set; }
        /// <summary>
        /// Set only by the RefundNote route, from its path segment.
        /// </summary>
        public string AcCusRefundNoteMID { get; set; }
        /// <summary>
        /// Null when a route without dates is used. Both are set together by the EditDate route.
        /// </summary>
        public DateTime? fromEditDate { get; set; }
        /// <summary>
        /// The end of the range, taken from the second EditDate segment. A segment that is not a
        /// valid date fails while the request is bound, before any handler runs.
        /// </summary>
        public DateTime? toEditDate { get; set; }
    }

    /// <summary>
    /// The list starts empty, so no match gives an empty array.
    /// </summary>
    public class CustomerRefundNotesSimpleResponse : IHasResponseStatus
    {
        public CustomerRefundNotesSimpleResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.RefundNotes = new List<Types.CustomerRefundNoteSimple>();
        }
        /// <summary>
        /// Named RefundNotes rather than Receipts, so clients read a different property for this
        /// document type.
        /// </summary>
        public List<Types.CustomerRefundNoteSimple> RefundNotes { get; set; }

        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Customer Refund Note API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerRefundNotes/simple", Verbs = "POST", Summary = "Create a record for Customer Refund Note", Notes = "AcCusRefundNoteMID is a primary key")]
    public class CreateCustomerRefundNoteSimple
    {
        /// <summary>
        /// The posted refund note record. Its key field, per the route notes, is
        /// AcCusRefundNoteMID.
        /// </summary>
        public Types.CustomerRefundNoteSimple CustomerRefundNote { get; set; }
    }

    public class CreateCustomerRefundNoteSimpleResponse
    {
        public CreateCustomerRefundNoteSimpleResponse()
        {
            // Pre-filled like the receipt create responses, so an empty refund note is returned
            // when nothing is set.
            this.CustomerRefundNote = new Types.CustomerRefundNoteSimple();
            this.ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public Types.CustomerRefundNoteSimple CustomerRefundNote { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion
    #region Customer Sales Order (GST/SGP) (Currency)
    #endregion
}
