/*
 * Returns debit notes as a list with a status. The constructor starts the list empty, and unlike
 * the paged replies this one carries no record counts.
 */
using System.Collections.Generic;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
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
}
