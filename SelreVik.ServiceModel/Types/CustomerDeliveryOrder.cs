/*
 * Carries one delivery order header together with its detail rows as a single serializable object,
 * and declares a FluentValidation validator for that object type.
 */
using ServiceStack;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerDeliveryOrderSimple
    {
        public CustomerDeliveryOrderSimple()
        {
            // Starting with an empty list lets callers add detail rows right away without a null
            // check, unless the setter later assigns null.
            DocumentDetails = new List<CustomerDeliveryOrder.AcCusDeliveryOrderDSimple>();
        }

        [DataMember]
        public CustomerDeliveryOrder.AcCusDeliveryOrderMSimple DocumentHeader { get; set; }

        [DataMember]
        public List<CustomerDeliveryOrder.AcCusDeliveryOrderDSimple> DocumentDetails { get; set; }
    }

    public class CustomerDeliveryOrderSimpleValidator : AbstractValidator<CustomerDeliveryOrderSimple>
    {
        public CustomerDeliveryOrderSimpleValidator()
        {
        }
    }
}
