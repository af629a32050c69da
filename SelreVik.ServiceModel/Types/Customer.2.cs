/*
 * Wraps a single AcCustomer record in a data contract, with CustomerRecord as its one serialized
 * member.
 */
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public class Customer
    {
        public Customer() {}

        [DataMember]
        public AcCustomer CustomerRecord { get; set; }
    }
}
