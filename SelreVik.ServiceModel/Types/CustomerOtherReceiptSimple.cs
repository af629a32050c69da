/*
 * Describes a customer other-receipt as one header object plus two line lists, knock-off detail
 * lines and payment lines. Each property is marked for data-contract serialization and documented
 * through ServiceStack's ApiMember metadata, and a paired validator class sits beside the type.
 */
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    #region Simple Object OtherReceipt
    public class CustomerOtherReceiptSimple
    {
        public CustomerOtherReceiptSimple()
        {
            // Both lists start empty so lines can be added straight away; the header is not
            // created here and stays null until assigned.
            this.DocumentDetails = new List<AcCusOtherReceiptDSimple>();
            this.DocumentPaymentDetails = new List<AcCusOtherReceiptPaySimple>();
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
    /// <summary>
    /// The constructor adds no rules, so any instance passes this validator.
    /// </summary>
    public class CustomerOtherReceiptSimpleValidator : AbstractValidator<CustomerOtherReceiptSimple>
    {
        public CustomerOtherReceiptSimpleValidator()
        {
        }
    }

    #endregion
}
