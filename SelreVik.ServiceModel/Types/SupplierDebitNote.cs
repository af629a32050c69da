/*
 * Wraps a supplier debit note in foreign currency as one header plus a list of line items, both
 * typed through SupplierDebitNote. A FluentValidation validator class is paired with the whole
 * document.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack.FluentValidation;

using ServiceStack.DataAnnotations;


namespace SelreVik.ServiceModel.Types
{
    #region Supplier Debit Note
    public class SupplierDebitNoteSimple_Currency
    {
        /// <summary>
        /// The detail list starts empty rather than null, so a note with no lines serializes
        /// cleanly. The header remains null until assigned.
        /// </summary>
        public SupplierDebitNoteSimple_Currency()
        {
            DocumentDetails = new List<SupplierDebitNote.AcSupDebitNoteDSimple_Currency>();
        }

        [DataMember]
        public SupplierDebitNote.AcSupDebitNoteMSimple_Currency DocumentHeader { get; set; }

        [DataMember]
        public List<SupplierDebitNote.AcSupDebitNoteDSimple_Currency> DocumentDetails { get; set; }
    }

    public class SupplierDebitNoteSimple_Currency_Validator : AbstractValidator<SupplierDebitNoteSimple_Currency>
    {
        public SupplierDebitNoteSimple_Currency_Validator()
        {
        }
    }
    #endregion
}
