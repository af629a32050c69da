/*
 * Defines the POST that creates a customer debit note from one wrapped CustomerDebitNoteSimple,
 * and a reply holding one note and a status; the reply constructor fills both members, so neither
 * serializes as null.
 */
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customer Debit Note API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerDebitNotes/simple", Verbs = "POST",
        Summary = "Create a record for Customer Debit Note",
        Notes = "AcCusDebitNoteMID is a primary key")]
    public class CreateCustomerDebitNoteSimple
    {
        /// <summary>
        /// The whole note is sent under this single property; the route notes name
        /// AcCusDebitNoteMID as its key.
        /// </summary>
        public CustomerDebitNoteSimple CustomerDebitNote { get; set; }
    }

    public class CreateCustomerDebitNoteSimpleResponse
    {
        public CreateCustomerDebitNoteSimpleResponse()
        {
            CustomerDebitNote = new CustomerDebitNoteSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerDebitNoteSimple CustomerDebitNote { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
