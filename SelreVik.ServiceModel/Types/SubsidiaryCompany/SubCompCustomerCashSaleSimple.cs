using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types.SubsidiaryCompany
{
    /// <summary>
    /// One cash sale of a subsidiary company's POS: header, item lines and payment lines.
    /// </summary>
    public class SubCompCustomerCashSaleSimple
    {
        public SubCompCustomerCashSaleSimple()
        {
            DocumentDetails = new List<AcCSDSimple>();
            DocumentPaymentDetails = new List<AcCSMPaymentSimple>();
        }

        [DataMember]
        public AcCSMSimple DocumentHeader { get; set; }

        [DataMember]
        public List<AcCSDSimple> DocumentDetails { get; set; }

        [DataMember]
        public List<AcCSMPaymentSimple> DocumentPaymentDetails { get; set; }
    }
}
