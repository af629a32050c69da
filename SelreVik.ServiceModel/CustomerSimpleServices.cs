/*
 * Mirrors the customer contract under /Customers/simple, using the reduced types AcCustomerSimple
 * for reads and CustomerSimple for create and update. The GET routes offer the same four optional
 * filters, and create and update are separate POST paths. This file declares no AutoQuery type.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customers API")]
    [Tag("Customer Module")]
    [Route("/Customers/simple", "GET")]
    [Route("/Customers/simple/page/{Page}", "GET", Notes = "Each page consists of 20 records", Summary = "Get records by given a page number")]
    [Route("/Customers/simple/EditDate/{EditDate}", "GET")]
    [Route("/Customers/simple/CustomerID/{AcCustomerID}", "GET")]
    [Route("/Customers/simple/MobileNo/{MobileNo}", "GET")]
    public class CustomersSimple : IReturn<CustomersSimpleResponse>
    {
        /// <summary>
        /// The four properties work as in Customers: each GET route binds at most one from its
        /// path, and the rest remain null unless passed as query parameters.
        /// </summary>
        public int? Page { get; set; }

        public DateTime? EditDate { get; set; }

        public string AcCustomerID { get; set; }

        public string MobileNo { get; set; }
    }

    [DataContract]
    public class CustomersSimpleResponse : IHasResponseStatus
    {
        /// <summary>
        /// Customers begins as an empty list, so "no match" is returned as an empty array rather
        /// than null.
        /// </summary>
        public CustomersSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            Customers = new List<AcCustomerSimple>();
        }
        [DataMember]
        public List<AcCustomerSimple> Customers { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Customers API")]
    [Tag("Customer Module")]
    [Route("/Customers/simple/create", Verbs = "POST", Notes = "AcCustomerID is primary key", Summary = "Create a customer record")]
    public class CreateCustomerSimple
    {
        public CustomerSimple Customer { get; set; }
    }

    public class CreateCustomerSimpleResponse
    {
        /// <summary>
        /// A blank CustomerSimple is created up front, so the Customer member is never null even
        /// when a handler returns without setting it.
        /// </summary>
        public CreateCustomerSimpleResponse()
        {
            Customer = new CustomerSimple();
            ResponseStatus = new ResponseStatus();
        }
        [DataMember]
        public CustomerSimple Customer { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// Like CreateCustomerSimple, this request declares no IReturn&lt;&gt;. It carries the same
    /// CustomerSimple shape, and AcCustomerID selects the record to update.
    /// </summary>
    [Api("Customers API")]
    [Tag("Customer Module")]
    [Route("/Customers/simple/update", Verbs = "POST", Notes = "AcCustomerID is primary key", Summary = "Update a customer record")]
    public class UpdateCustomerSimple
    {
        public CustomerSimple Customer { get; set; }
    }
}
