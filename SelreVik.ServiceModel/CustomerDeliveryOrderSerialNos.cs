using System.Collections.Generic;
using ServiceStack;
using SelreVik.ServiceModel.Types.CustomerDeliveryOrder;

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// Serial numbers of a delivery order, of one line when ItemNo is given, else of every line.
    /// </summary>
    [Api("Customer Delivery Orders API")]
    [Tag("Customer Module - Transaction")]
    public class CustomerDeliveryOrderSerialNos : IReturn<CustomerDeliveryOrderSerialNosResponse>
    {
        public string AcCusDeliveryOrderMID { get; set; }
        public int? ItemNo { get; set; }
    }
}
