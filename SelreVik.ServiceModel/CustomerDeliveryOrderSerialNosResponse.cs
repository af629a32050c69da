/*
 * Carries serial number rows for a customer delivery order back to the caller, along with
 * ServiceStack's ResponseStatus for error details.
 */
using System.Collections.Generic;
using ServiceStack;
using SelreVik.ServiceModel.Types.CustomerDeliveryOrder;

namespace SelreVik.ServiceModel
{
    public class CustomerDeliveryOrderSerialNosResponse : IHasResponseStatus
    {
        public CustomerDeliveryOrderSerialNosResponse()
        {
            // The list starts empty rather than null, so rows can be added without a null check.
            SerialNos = new List<AcCusDeliveryOrderDSerialSimple>();
        }

        public List<AcCusDeliveryOrderDSerialSimple> SerialNos { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }
}
