/*
 * Contracts for reading customer debit notes by GET, as a page, by document number or by edit-date
 * range, and for creating one by POST. The create request wraps a single CustomerDebitNoteSimple.
 * The create response returns one alongside a status.
 */
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region Request Objects

    #region GET

    [Api("Customer Debit Note API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerDebitNotes/simple", "GET")]
    [Route("/CustomerDebitNotes/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerDebitNotes/simple/DebitNote/{AcCusDebitNoteMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    [Route("/CustomerDebitNotes/simple/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get records by given Edit Date range", Notes = "Date format yyyy-MM-dd ")]
    public class CustomerDebitNotesSimple : IReturn<CustomerDebitNotesSimpleResponse>
    {
        public int? Page { get; set; }
        public string AcCusDebitNoteMID { get; set; }
        /// <summary>
        /// Both dates are filled from the EditDate route path in yyyy-MM-dd form. They are
        /// nullable, so on the other routes they stay null unless sent in the query string.
        /// </summary>
        public DateTime? fromEditDate { get; set; }
        public DateTime? toEditDate { get; set; }
    }

    #endregion

    #region POST
    [Api("Customer Debit Note API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerDebitNotes/simple", Verbs = "POST" , Summary = "Create a record for Customer Debit Note", Notes = "AcCusDebitNoteMID is a primary key")]
    public class CreateCustomerDebitNoteSimple 
    {
        /// <summary>
        /// The record sits under a CustomerDebitNote property, so the POST body is shaped as
        /// {"CustomerDebitNote": {...}}. The DTO declares no IReturn&lt;&gt;, so typed clients must
        /// name the response type themselves.
        /// </summary>
        public CustomerDebitNoteSimple CustomerDebitNote { get; set; }
    }
    #endregion

    #endregion

    #region Response Objects

    #region GET

    public class CustomerDebitNotesSimpleResponse : IHasResponseStatus
    {
        public CustomerDebitNotesSimpleResponse() 
        {
            ResponseStatus = new ResponseStatus(); 
            DebitNotes = new List<CustomerDebitNoteSimple>();
        }

        public List<CustomerDebitNoteSimple> DebitNotes { get; set; }


        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion

    #region POST
    public class CreateCustomerDebitNoteSimpleResponse
    {
        public CreateCustomerDebitNoteSimpleResponse()
        {
            // Created up front, so the response never carries a null CustomerDebitNote, even when
            // the service fills nothing in.
            CustomerDebitNote = new CustomerDebitNoteSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerDebitNoteSimple CustomerDebitNote { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion
    #endregion
}
