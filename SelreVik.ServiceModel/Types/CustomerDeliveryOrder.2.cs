/*
 * Carries a customer delivery order as one header plus a list of detail lines, with no validator
 * defined here.
 */
using System.Collections.Generic;
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Validators;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerDeliveryOrder
    {
        public CustomerDeliveryOrder()
        {
            // Details start as an empty list; the header stays null until set.
            DocumentDetails = new List<AcCusDeliveryOrderD>();
        }

        [DataMember]
        public AcCusDeliveryOrderM DocumentHeader { get; set; }

        [DataMember]
        public List<AcCusDeliveryOrderD> DocumentDetails { get; set; }        
    }
}
