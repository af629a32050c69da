/*
 * Serializable data contract that wraps one AcCustomerSimple record under CustomerRecord.
 */
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public class CustomerSimple
    {
        public CustomerSimple() { }
        [DataMember]
        public AcCustomerSimple CustomerRecord { get; set; }
    }
}
