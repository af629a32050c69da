/*
 * Defines the POST contract that creates one customer credit note from a CustomerCreditNoteSimple
 * body. The response returns that record together with a status.
 */
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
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
        /// Pre-creates the credit note and status objects, so a handler writes into them directly
        /// and the reply never starts with either member null.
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
}
