/*
 * Carries the simple form of a customer delivery order, one header plus detail lines, together
 * with a validator that has no rules.
 */
using System.Collections.Generic;
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Validators;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerDeliveryOrderSimple
    {
        public CustomerDeliveryOrderSimple()
        {
            // The detail list starts empty so lines can be added directly, and the header stays
            // null until it is set.
            DocumentDetails = new List<AcCusDeliveryOrderDSimple>();
        }

        [DataMember]
        public AcCusDeliveryOrderMSimple DocumentHeader { get; set; }

        [DataMember]
        public List<AcCusDeliveryOrderDSimple> DocumentDetails { get; set; }        
    }

    public class CustomerDeliveryOrderSimpleValidator : AbstractValidator<CustomerDeliveryOrderSimple>
    {
        /// <summary>
        /// With no rules registered, every instance passes validation, including one with a null
        /// header.
        /// </summary>
        public CustomerDeliveryOrderSimpleValidator()
        {
        }
    }
}
