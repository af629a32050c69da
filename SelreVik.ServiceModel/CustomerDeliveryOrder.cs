/*
 * Carries one delivery order as a header record plus its detail lines for data-contract
 * serialization; the constructor starts the details as an empty list rather than null.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types.CustomerDeliveryOrder;

namespace SelreVik.ServiceModel
{
    [DataContract]
    public class CustomerDeliveryOrder
    {
	  public CustomerDeliveryOrder()
	  {
		DocumentDetails = new List<AcCusDeliveryOrderD>();
	  }
	  [DataMember]
	  public AcCusDeliveryOrderM DocumentHeader { get; set; }

	  [DataMember]
	  public List<AcCusDeliveryOrderD> DocumentDetails { get; set; }
    }
}
