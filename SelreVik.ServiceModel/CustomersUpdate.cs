/*
 * Defines the POST request that updates a full customer record sent in the body, and the response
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
    [Route("/Customers/update", Verbs = "POST", Summary = "Update a customer record", Notes = "AcCustomerID is primary key")]
    public class UpdateCustomer
    {
        public Customer Customer { get; set; }
    }


    public class UpdateCustomerResponse
    {
        /// <summary>
        /// Starting with empty objects keeps both members non-null unless the service assigns them.
        /// </summary>
        public UpdateCustomerResponse()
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
