/*
 * Response for updating a customer. The constructor fills both properties, so a fresh instance has
 * neither Customer nor ResponseStatus null.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    public class UpdateCustomerSimpleResponse
    {
        public UpdateCustomerSimpleResponse()
        {
            this.Customer = new CustomerSimple();
            this.ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerSimple Customer { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
