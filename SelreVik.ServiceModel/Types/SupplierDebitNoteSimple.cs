/*
 * Pairs one supplier debit note header with its list of detail lines for transfer, plus a
 * validator that registers no rules.
 */
using ServiceStack;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Types.SupplierDebitNote;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierDebitNoteSimple
    {
        public SupplierDebitNoteSimple()
        {
            // The list starts empty, so details can be added without a null check.
            DocumentDetails = new List<AcSupDebitNoteDSimple>();
        }

        [DataMember]
        public AcSupDebitNoteMSimple DocumentHeader { get; set; }
        [DataMember]
        public List<AcSupDebitNoteDSimple> DocumentDetails { get; set; }
    }

    public class SupplierDebitNoteSimpleValidator : AbstractValidator<SupplierDebitNoteSimple>
    {
        public SupplierDebitNoteSimpleValidator() : base()
        {

        }
    }
}
