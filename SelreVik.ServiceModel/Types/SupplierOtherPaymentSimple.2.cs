/*
 * Defines the request shape for a supplier other payment: one header plus lists of detail lines
 * and payment lines. SupplierOtherPaymentSimple_Add_Validator checks it. That validator requires
 * the summed ItemAmount of the detail lines to equal the summed ItemCurrencyPaymentAmount of the
 * payment lines.
 */
using System.Collections.Generic;
using ServiceStack;
using System.Runtime.Serialization;
using System.Linq;
using SelreVik.ServiceInterface;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierOtherPaymentSimple
    {
        /// <summary>
        /// The lists start empty. With both lists empty, the validator's two totals are zero, so
        /// its balance check passes.
        /// </summary>
        public SupplierOtherPaymentSimple()
        {
            DocumentDetails = new List<AcSupOtherPaymentDSimple>();
            DocumentPaymentDetails = new List<AcSupOtherPaymentPaySimple>();
        }

        [ApiMember(Description = "Customer Payment Header - Primary Key: AcCusPaymentMID", DataType = "DocumentHeader", IsRequired = true)]
        [DataMember]
        public AcSupOtherPaymentMSimple DocumentHeader { get; set; }

        [ApiMember(Description = "Customer Payment Knock-Off Details - Primary Key: AcCusPaymentMID, ItemNo, MatchType, MatchDocumentNo. Note: You may get the outstanding list from CustomerOutstandingDocumentListing service.", DataType = "DocumentDetails", IsRequired = true)]
        [DataMember]
        public List<AcSupOtherPaymentDSimple> DocumentDetails { get; set; }

        [ApiMember(Description = "Customer Payment Payment Details - Primary Key: AcCusPaymentMID, ItemNo, AcBillPaymentMethodID.", DataType = "DocumentKnockOffDetails", IsRequired = true)]
        [DataMember]
        public List<AcSupOtherPaymentPaySimple> DocumentPaymentDetails { get; set; }
    }
}
