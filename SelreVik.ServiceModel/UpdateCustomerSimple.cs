/*
 * POST body wrapping the one CustomerSimple to update. There are no separate key fields, so the
 * record key and shipping addresses travel inside Customer.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack;
using System.Linq;

namespace SelreVik.ServiceModel
{
    [ServiceStack.ApiAttribute(Description = "Customers API")]
    [ServiceStack.TagAttribute(Name = "Customer Module")]
    [ServiceStack.RouteAttribute("/Customers/simple/update", "POST", Summary = "Update a customer record", Notes = "AcCustomerID is primary key. " +
        "Shipping details are recreated from CustomerRecord.ShipToAddresses, omit it to leave the existing shipping details untouched")]
    public class UpdateCustomerSimple
    {
        public CustomerSimple Customer { get; set; }
    }
}
