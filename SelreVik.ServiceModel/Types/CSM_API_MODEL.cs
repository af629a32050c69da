/*
 * Bundles a cash sale header with its item lines and payment lines, so a whole cash sale moves as
 * one object. The constructor starts both lists empty so new instances can take Add calls at once,
 * while DocumentHeader stays null until it is set. CustomerCashSaleSimpleValidator ties a
 * FluentValidation validator to this type.
 */
using System.Runtime.Serialization;
using ServiceStack;
using System.Collections.Generic;
using ServiceStack.DataAnnotations;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerCashSaleSimple
    {         
        /// <summary>
        /// Assigning either list property replaces this empty list, and nothing stops the new value
        /// from being null.
        /// </summary>
        public CustomerCashSaleSimple()
        {
            DocumentDetails = new List<AcCSDSimple>();
            DocumentPaymentDetails = new List<AcCSMPaymentSimple>();
        }

        [ApiMember(Description = "Cash Sales Header - Primary Key: DocumentNo", DataType = "DocumentHeader", IsRequired = true)]
        [DataMember]
        public AcCSMSimple DocumentHeader { get; set; }

        [ApiMember(Description = "Cash Sales Details - Primary Key: DocumentNo, ItemNo", DataType = "DocumentDetails", IsRequired = true)]
        [DataMember]
        public List<AcCSDSimple> DocumentDetails { get; set; }

        [ApiMember(Description = "Cash Sales Payment Details - Primary Key: DocumentNo, ItemNo", DataType = "DocumentPaymentDetails", IsRequired = true)]
        [DataMember]
        public List<AcCSMPaymentSimple> DocumentPaymentDetails { get; set; }
    }

    public class CustomerCashSaleSimpleValidator : AbstractValidator<CustomerCashSaleSimple>
    {
        public CustomerCashSaleSimpleValidator()
        {

        }
    }
}
