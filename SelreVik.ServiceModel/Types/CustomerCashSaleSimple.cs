/*
 * Groups one cash sale into a header, its detail lines and its payment lines; the descriptions
 * name DocumentNo as the header key and DocumentNo with ItemNo as the key of each line.
 */
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerCashSaleSimple
    {
        /// <summary>
        /// Both lists start out empty rather than null, so code that builds a sale can add lines
        /// right away.
        /// </summary>
        public CustomerCashSaleSimple()
        {
            DocumentDetails = new List<AcCSDSimple>();
            DocumentPaymentDetails = new List<AcCSMPaymentSimple>();
        }

        [ApiMember(DataType = "DocumentHeader", IsRequired = true, Description = "Cash Sales Header - Primary Key: DocumentNo")]
        [DataMember]
        public AcCSMSimple DocumentHeader { get; set; }
        [ApiMember(DataType = "DocumentDetails", IsRequired = true, Description = "Cash Sales Details - Primary Key: DocumentNo, ItemNo")]
        [DataMember]
        public List<AcCSDSimple> DocumentDetails { get; set; }
        [ApiMember(DataType = "DocumentPaymentDetails", IsRequired = true, Description = "Cash Sales Payment Details - Primary Key: DocumentNo, ItemNo")]
        [DataMember]
        public List<AcCSMPaymentSimple> DocumentPaymentDetails { get; set; }        
    }
}
