/*
 * Defines the POST contract that creates one supplier from a SupplierSimple body. The response
 * returns the supplier together with a status.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    [Api("Suppliers API")]
    [Tag("Supplier Module")]
    [Route("/Suppliers/simple/create", Verbs = "POST", Summary = "Create a Supplier record", Notes = "AcSupplierID is primary key")]
    public class CreateSupplierSimple
    {
        public SupplierSimple Supplier { get; set; }
    }

    public class CreateSupplierSimpleResponse
    {
        /// <summary>
        /// Pre-creates both members, so a handler that only sets the status still returns an empty
        /// supplier object rather than null.
        /// </summary>
        public CreateSupplierSimpleResponse()
        {
            Supplier = new SupplierSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public SupplierSimple Supplier { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
