/*
 * Carries one customer credit note as a serializable data contract: a header, a list of detail
 * lines, and a list of knock-off lines, all described for API metadata through ApiMember
 * attributes. A FluentValidation validator is declared for the type, and its constructor adds no
 * rules.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using SelreVik.ServiceModel.Types.CustomerCreditNote;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerCreditNoteSimple
    {
        public CustomerCreditNoteSimple()
        {
            // Only the details list starts empty, so callers can add lines to it at once; the
            // header and knock-off list remain null until assigned.
            DocumentDetails = new List<AcCusCreditNoteDSimple>();
        }

        [ApiMember(Description = "Customer Credit Note Header - Primary Key: AcCusCreditNoteMID", DataType = "DocumentHeader", IsRequired = true)]
        [DataMember]
        public AcCusCreditNoteMSimple DocumentHeader { get; set; }

        [ApiMember(Description = "Customer Credit Note Details - Primary Key: AcCusCreditNoteMID, ItemNo", DataType = "DocumentDetails", IsRequired = true)]
        [DataMember]
        public List<AcCusCreditNoteDSimple> DocumentDetails { get; set; }

        /// <summary>
        /// Per its description, each knock-off entry is keyed by the note's ID together with a
        /// match type and matched document number.
        /// </summary>
        [ApiMember(Description = "Customer Credit Note Knock-Off Details - Primary Key: AcCusCreditNoteMID, MatchType, MatchDocumentNo. Note: You may get the outstanding list from CustomerOutstandingDocumentListing service.", 
            DataType = "DocumentKnockOffDetails", IsRequired = true)]
        [DataMember]
        public List<AcCusCreditNoteAsSimple> DocumentKnockOffDetails { get; set; }
    }

    public class CustomerCreditNoteSimpleValidator : AbstractValidator<CustomerCreditNoteSimple>
    {
        public CustomerCreditNoteSimpleValidator()
        {
        }
    }
}
