/*
 * Declares the ServiceStack lookup contract for suppliers. Four GET routes feed one request class,
 * and the matching response returns a list of simple supplier records together with a status.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// EditDate is a DateTime?, so ServiceStack converts the route segment to a date while binding,
    /// whereas the order routes keep their dates as strings. Each route sets at most one of the
    /// four properties.
    /// </summary>
    [Api("Suppliers API")]
    [Tag("Supplier Module")]
    [Route("/Suppliers/simple", "GET")]
    [Route("/Suppliers/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/Suppliers/simple/EditDate/{EditDate}", "GET")]
    [Route("/Suppliers/simple/SupplierID/{AcSupplierID}", "GET")]
    [Route("/Suppliers/simple/MobileNo/{MobileNo}", "GET")]
    public class SuppliersSimple : IReturn<SuppliersSimpleResponse>
    {
        public int? Page { get; set; }
        public DateTime? EditDate { get; set; }

        public string AcSupplierID { get; set; }

        public string MobileNo { get; set; }
    }

    /// <summary>
    /// With [DataContract] on the class, data-contract serialisers write only members marked
    /// [DataMember]. Both members are marked, and both start non-null.
    /// </summary>
    [DataContract]
    public class SuppliersSimpleResponse : IHasResponseStatus
    {
        public SuppliersSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            Suppliers = new List<AcSupplierSimple>();
        }
        [DataMember]
        public List<AcSupplierSimple> Suppliers { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
