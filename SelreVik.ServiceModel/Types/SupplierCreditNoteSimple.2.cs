/*
 * Carries a supplier credit note as a header, its item lines and its knock-off lines against
 * outstanding documents. ApiMember supplies ServiceStack metadata, and DataMember marks each part
 * for data-contract serialization.
 */
using System.Collections.Generic;

using ServiceStack.DataAnnotations;
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types.SupplierCreditNote;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierCreditNoteSimple
    {
        public SupplierCreditNoteSimple()
        {
            // Only the detail list starts out empty, so lines can be added at once.
            // DocumentKnockOffDetails stays null until it is assigned.
            DocumentDetails = new List<AcSupCreditNoteDSimple>();
        }

        [ApiMember(Description = "Supplier Credit Note Header - Primary Key: AcSupCreditNoteMID", DataType = "DocumentHeader", IsRequired = true), DataMember]
        public AcSupCreditNoteMSimple DocumentHeader { get; set; }

        [ApiMember(Description = "Supplier Credit Note Details - Primary Key: AcSupCreditNoteMID, ItemNo", DataType = "DocumentDetails", IsRequired = true), DataMember]
        public List<AcSupCreditNoteDSimple> DocumentDetails { get; set; }

        [ApiMember(Description = "Supplier Credit Note Knock-Off Details - Primary Key: AcSupCreditNoteMID, MatchType, MatchDocumentNo. Note: You may get the outstanding list from SupplierOutstandingDocumentListing service.", DataType = "DocumentKnockOffDetails", IsRequired = true), DataMember]
        public List<AcSupCreditNoteAsSimple> DocumentKnockOffDetails { get; set; }
    }
}
