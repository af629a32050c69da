/*
 * Shapes a supplier credit note request as a header, detail lines and knock-off lines matched
 * against outstanding documents. The constructor pre-creates only the detail list, so the
 * knock-off list stays null unless the caller sets it. The paired validator registers no rules, so
 * any instance passes validation.
 */
using System.Collections.Generic;

using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.FluentValidation;
using System.ComponentModel.DataAnnotations;
using SelreVik.ServiceModel.Types.SupplierCreditNote;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierCreditNoteSimple
    {
        /// <summary>
        /// Only DocumentDetails starts as an empty list, and DocumentHeader and
        /// DocumentKnockOffDetails start null.
        /// </summary>
        public SupplierCreditNoteSimple()
        {
            DocumentDetails = new List<SupplierCreditNote.AcSupCreditNoteDSimple>();
        }

        [ApiMember(DataType = "DocumentHeader", Description = "Supplier Credit Note Header - Primary Key: AcSupCreditNoteMID", IsRequired = true)]
        [DataMember]
        public AcSupCreditNoteMSimple DocumentHeader { get; set; }

        [ApiMember(DataType = "DocumentDetails", Description = "Supplier Credit Note Details - Primary Key: AcSupCreditNoteMID, ItemNo", IsRequired = true)]
        [DataMember]
        public List<AcSupCreditNoteDSimple> DocumentDetails { get; set; }

        /// <summary>
        /// IsRequired here is API metadata, and no rule in the validator below checks it.
        /// </summary>
        [ApiMember(DataType = "DocumentKnockOffDetails", Description = "Supplier Credit Note Knock-Off Details - Primary Key: AcSupCreditNoteMID, MatchType, MatchDocumentNo. Note: You may get the outstanding list from SupplierOutstandingDocumentListing service.", IsRequired = true)]
        [DataMember]
        public List<AcSupCreditNoteAsSimple> DocumentKnockOffDetails { get; set; }
    }

    public class SupplierCreditNoteSimpleValidator : AbstractValidator<SupplierCreditNoteSimple>
    {
        /// <summary>
        /// The constructor body is empty, so validating returns no failures even for a null header.
        /// </summary>
        public SupplierCreditNoteSimpleValidator()
        {
        }
    }
}
