/*
 * Declares a customer update response that starts with non-null members, plus an AutoQuery request
 * that exposes AcCustomerSimple rows at /query/CustomersSimple.
 */
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    public class UpdateCustomerSimpleResponse
    {
        /// <summary>
        /// Both members are created here, so a handler can fill them without null checks.
        /// </summary>
        public UpdateCustomerSimpleResponse() {
            this.Customer = new CustomerSimple();
            this.ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerSimple Customer { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Route("/query/CustomersSimple")]
    public class QueryCustomersSimple : QueryDb<AcCustomerSimple>
    {
    }

}
