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
    [Route("/CustomerDeliveryOrders/SerialNos/{DocumentNo}", "GET", Summary = "Get the serial numbers of a delivery order", Notes = "Pass ItemNo to get the serial numbers of one line only.")]
    public class CustomerDeliveryOrderSerialNos : IReturn<CustomerDeliveryOrderSerialNosResponse>
    {
        public string DocumentNo { get; set; }
        public int? ItemNo { get; set; }
    }
}
