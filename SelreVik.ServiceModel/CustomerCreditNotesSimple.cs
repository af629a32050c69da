/*
 * Defines the GET contract for customer credit notes. The routes list all notes, return one page,
 * or fetch one document by AcCusCreditNoteMID with its header and detail. The response holds a
 * list and a status.
 */
using ServiceStack;
using System.Collections.Generic;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customer Credit Note API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerCreditNotes/simple", "GET")]
    [Route("/CustomerCreditNotes/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerCreditNotes/simple/CreditNote/{AcCusCreditNoteMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    public class CustomerCreditNotesSimple : IReturn<CustomerCreditNotesSimpleResponse>
    {
        /// <summary>
        /// Null unless the /page/{Page} route was used.
        /// </summary>
        public int? Page { get; set; }
        public string AcCusCreditNoteMID { get; set; }
    }

    public class CustomerCreditNotesSimpleResponse : IHasResponseStatus
    {
        /// <summary>
        /// The list starts empty, so a lookup that finds nothing returns an empty list rather than
        /// null.
        /// </summary>
        public CustomerCreditNotesSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            CreditNotes = new List<CustomerCreditNoteSimple>();
        }

        public List<CustomerCreditNoteSimple> CreditNotes { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

}
