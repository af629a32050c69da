/*
 * Defines the POST request body that sends one simplified customer record to the customer-creation
 * endpoint.
 */
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region TIME: 2020-08-10

    [Api("Customers API")]
    [Tag("Customer Module")]
    [Route("/Customers/simple/create", Verbs = "POST", Summary = "Create a customer record", Notes = ("AcCustomerID is primary key. Shipping details can be supplied in CustomerRecord.ShipToAddresses"))]
    public class CreateCustomerSimple
    {
        /// <summary>
        /// The whole record travels in the request body, because the route template has no path
        /// placeholders.
        /// </summary>
        public CustomerSimple Customer { get; set; }
    }


    #endregion

}
