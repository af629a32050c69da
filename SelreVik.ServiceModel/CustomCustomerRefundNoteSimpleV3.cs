/*
 * Declares the ServiceStack request and response types for customer refund notes. The GET request
 * type serves four routes: all records, one page, one document number, or an edit-date range. Each
 * route fills only the properties named in its path and leaves the rest null. The POST request
 * sends one refund note, and its response returns a refund note with a ResponseStatus.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{

    #region Get

    /// <summary>
    /// The EditDate route needs two path segments and binds them into fromEditDate and toEditDate.
    /// The route notes expect the yyyy-MM-dd format.
    /// </summary>
    [Api("Customer Refund Note API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerRefundNotes/simple", "GET")]
    [Route("/CustomerRefundNotes/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerRefundNotes/simple/RefundNote/{AcCusRefundNoteMID}", "GET",
        Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    [Route("/CustomerRefundNotes/simple/EditDate/{fromEditDate}/{toEditDate}", "GET",
        Summary = "Get records by given Edit Date range", Notes = "Date format yyyy-MM-dd ")]
    public class CustomerRefundNotesSimple : IReturn<CustomerRefundNotesSimpleResponse>
    {
        /// <summary>
        /// Stays null on every route except the page route.
        /// </summary>
        public int? Page
        {
            get;
            set;
        }

        public string AcCusRefundNoteMID
        {
            get;
            set;
        }

        /// <summary>
        /// Declared as DateTime?, so ServiceStack converts the path text to a date during binding.
        /// The service receives a typed value, or null when the request came through another route.
        /// </summary>
        public DateTime? fromEditDate
        {
            get;
            set;
        }

        /// <summary>
        /// Upper bound of the edit-date range; it is filled together with fromEditDate because both
        /// come from the same route.
        /// </summary>
        public DateTime? toEditDate
        {
            get;
            set;
        }
    }

    public class CustomerRefundNotesSimpleResponse : IHasResponseStatus
    {
        /// <summary>
        /// Pre-filling the list and the status keeps both members non-null even when a response is
        /// returned without being populated.
        /// </summary>
        public CustomerRefundNotesSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            RefundNotes = new List<CustomerRefundNoteSimple>();
        }
        public List<CustomerRefundNoteSimple> RefundNotes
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

    [Api("Customer Refund Note API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerRefundNotes/simple", Verbs = "POST", Summary = "Create a record for Customer Refund Note",
        Notes = "AcCusRefundNoteMID is a primary key")]
    public class CreateCustomerRefundNoteSimple
    {
        /// <summary>
        /// The body's refund note travels under CustomerRefundNote, and the create response reuses
        /// that name for the record it returns.
        /// </summary>
        public CustomerRefundNoteSimple CustomerRefundNote
        {
            get;
            set;
        }
    }

    public class CreateCustomerRefundNoteSimpleResponse
    {
        public CreateCustomerRefundNoteSimpleResponse()
        {
            CustomerRefundNote = new CustomerRefundNoteSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerRefundNoteSimple CustomerRefundNote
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
