/*
 * Carries a supplier credit note add request as a header, line items and knock-off entries. Its
 * attributes describe each part for the service API and mark it for data-contract serialization.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types.SupplierCreditNote;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierCreditNoteSimple_Currency
    {
        /// <summary>
        /// Only the detail list is created here, so a new instance starts with an empty
        /// DocumentDetails. DocumentHeader and DocumentKnockOffDetails stay null until they are
        /// set.
        /// </summary>
        public SupplierCreditNoteSimple_Currency()
        {
            DocumentDetails = new List<AcSupCreditNoteDSimple_Currency>();
        }

        [ApiMember(Description = "Supplier Credit Note Header - Primary Key: AcSupCreditNoteMID", DataType = "DocumentHeader", IsRequired = true)]
        [DataMember]
        public AcSupCreditNoteMSimple_Currency DocumentHeader { get; set; }

        [ApiMember(Description = "Supplier Credit Note Details - Primary Key: AcSupCreditNoteMID, ItemNo", DataType = "DocumentDetails", IsRequired = true)]
        [DataMember]
        public List<AcSupCreditNoteDSimple_Currency> DocumentDetails { get; set; }

        [ApiMember(Description = "Supplier Credit Note Knock-Off Details - Primary Key: AcSupCreditNoteMID, MatchType, MatchDocumentNo. Note: You may get the outstanding list from SupplierOutstandingDocumentListing service.", DataType = "DocumentKnockOffDetails", IsRequired = true)]
        [DataMember]
        public List<AcSupCreditNoteAsSimple_Currency> DocumentKnockOffDetails { get; set; }
    }
}
