/*
 * Defines the request shape for a customer other receipt: one header plus two child lists, the
 * knock-off detail lines and the payment lines. Each part is serialized as a data member and
 * documented for the API. The attribute descriptions name the key fields that identify each part.
 */
using System.Collections.Generic;
using ServiceStack;
using System.Runtime.Serialization;
using System.Linq;
using SelreVik.ServiceInterface;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerOtherReceiptSimple
    {
        /// <summary>
        /// Both lists are created empty, so a new instance never exposes null collections before
        /// items are added.
        /// </summary>
        public CustomerOtherReceiptSimple()
        {
            DocumentDetails = new List<AcCusOtherReceiptDSimple>();
            DocumentPaymentDetails = new List<AcCusOtherReceiptPaySimple>();
        }

        [ApiMember(Description = "Customer Receipt Header - Primary Key: AcCusReceiptMID", DataType = "DocumentHeader", IsRequired = true)]
        [DataMember]
        public AcCusOtherReceiptMSimple DocumentHeader { get; set; }

        [ApiMember(Description = "Customer Receipt Knock-Off Details - Primary Key: AcCusReceiptMID, ItemNo, MatchType, MatchDocumentNo. Note: You may get the outstanding list from CustomerOutstandingDocumentListing service.", DataType = "DocumentDetails", IsRequired = true)]
        [DataMember]
        public List<AcCusOtherReceiptDSimple> DocumentDetails { get; set; }

        [ApiMember(Description = "Customer Receipt Payment Details - Primary Key: AcCusReceiptMID, ItemNo, AcBillPaymentMethodID.", DataType = "DocumentKnockOffDetails", IsRequired = true)]
        [DataMember]
        public List<AcCusOtherReceiptPaySimple> DocumentPaymentDetails { get; set; }
    }
}
