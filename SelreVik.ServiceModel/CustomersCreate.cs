/*
 * Defines the POST request that creates a full customer record from the body, and the response
 * that returns a customer with a status.
 */
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{

    #region TIME: 2020-08-10

    [Api("Customers API")]
    [Tag("Customer Module")]
    [Route("/Customers/create", Verbs = "POST", Summary = "Create a customer record", Notes = "AcCustomerID is primary key")]
    public class CreateCustomer
    {
        public Customer Customer { get; set; }
    }


    public class CreateCustomerResponse
    {
        /// <summary>
        /// Empty defaults keep both members non-null when serialized unless the service replaces
        /// them.
        /// </summary>
        public CreateCustomerResponse()
        {
            Customer = new Customer();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public Customer Customer { get; set; }
        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    #endregion

}
