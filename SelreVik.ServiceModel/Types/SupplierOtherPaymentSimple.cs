/*
 * Describes a supplier other-payment as one header plus a list of detail lines and a list of
 * payment lines, in the same shape as the customer receipt type.
 * SupplierOtherPaymentSimple_Add_Validator is the validator that checks this type.
 */
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    #region Simple Object OtherPayment
    public class SupplierOtherPaymentSimple
    {
        public SupplierOtherPaymentSimple()
        {
            // The lists default to empty rather than null, and the validator's total check depends
            // on that because it sums both lists directly; the header still starts null.
            this.DocumentDetails = new List<AcSupOtherPaymentDSimple>();
            this.DocumentPaymentDetails = new List<AcSupOtherPaymentPaySimple>();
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
    #endregion
}
