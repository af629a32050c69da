/*
 * Wraps a single AcCustomer record as a named data member so it serializes inside a contract.
 */
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public class Customer
    {
        public Customer() { }
        [DataMember]
        public AcCustomer CustomerRecord { get; set; }
    }
}
