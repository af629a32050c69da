/*
 * Defines the simple customer credit note endpoints. GET requests page through
 * CustomerCreditNoteSimple records or fetch one by AcCusCreditNoteMID, and a POST creates one.
 * Unlike the cash sale and invoice variants, there are no date-range routes, so the GET request
 * holds only Page and AcCusCreditNoteMID.
 */
using System.Collections.Generic;

using ServiceStack;
using SelreVik.ServiceModel.Types;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    #region Customer Credit Note (Simple)
    //Get record(s)
    [Api("Customer Credit Note API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerCreditNotes/simple", "GET")]
    [Route("/CustomerCreditNotes/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerCreditNotes/simple/CreditNote/{AcCusCreditNoteMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    public class CustomerCreditNotesSimple : IReturn<CustomerCreditNotesSimpleResponse>
    {
        public int? Page { get; set; }

        /// <summary>
        /// Bound from the /CreditNote/{AcCusCreditNoteMID} segment. A plain call to
        /// /CustomerCreditNotes/simple leaves both this and Page null.
        /// </summary>
        public string AcCusCreditNoteMID { get; set; }
    }

    public class CustomerCreditNotesSimpleResponse : IHasResponseStatus
    {
        public CustomerCreditNotesSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            // The list starts empty, so a query that finds nothing returns [] instead of null.
            CreditNotes = new List<CustomerCreditNoteSimple>();
        }

        public List<CustomerCreditNoteSimple> CreditNotes { get; set; }


        public ResponseStatus ResponseStatus { get; set; }
    }

    //Insert Record

    [Api("Customer Credit Note API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerCreditNotes/simple", Verbs = "POST", Summary = "Create a record for Customer Credit Note", Notes = "AcCusCreditNoteMID is a primary key")]
    public class CreateCustomerCreditNoteSimple
    {
        public CustomerCreditNoteSimple CustomerCreditNote { get; set; }
    }

    public class CreateCustomerCreditNoteSimpleResponse
    {
        /// <summary>
        /// Creating the record and the status up front means a caller can read both without a null
        /// check.
        /// </summary>
        public CreateCustomerCreditNoteSimpleResponse()
        {
            CustomerCreditNote = new CustomerCreditNoteSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerCreditNoteSimple CustomerCreditNote { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion
}
