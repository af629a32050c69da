/*
 * Defines the request shape for a supplier credit note: one header, a list of detail lines and a
 * list of knock-off entries, each exposed as a data member with API metadata. A matching validator
 * type is declared alongside.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types {
    public class SupplierCreditNoteSimple {
        /// <summary>
        /// DocumentDetails starts as an empty list so callers can add lines without a null check;
        /// DocumentKnockOffDetails is not set here and stays null until assigned.
        /// </summary>
        public SupplierCreditNoteSimple() {
            DocumentDetails = new List<AcSupCreditNoteDSimple>();
        }

        [ApiMember(Description = "Supplier Credit Note Header - Primary Key: AcSupCreditNoteMID", DataType = "DocumentHeader", IsRequired = true)]
        [DataMember]
        public AcSupCreditNoteMSimple DocumentHeader { get; set; }

        [ApiMember(Description = "Supplier Credit Note Details - Primary Key: AcSupCreditNoteMID, ItemNo", DataType = "DocumentDetails", IsRequired = true)]
        [DataMember]
        public List<AcSupCreditNoteDSimple> DocumentDetails { get; set; }

        [ApiMember(Description = "Supplier Credit Note Knock-Off Details - Primary Key: AcSupCreditNoteMID, MatchType, MatchDocumentNo. Note: You may get the outstanding list from SupplierOutstandingDocumentListing service.", DataType = "DocumentKnockOffDetails", IsRequired = true)]
        [DataMember]
        public List<AcSupCreditNoteAsSimple> DocumentKnockOffDetails { get; set; }
    }

    public class SupplierCreditNoteSimpleValidator : AbstractValidator<SupplierCreditNoteSimple> {
        public SupplierCreditNoteSimpleValidator() {
        }


    }
}
