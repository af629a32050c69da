/*
 * Declares the full customer contract. One GET request finds customers by page, edit date,
 * customer ID or mobile number. Separate POST requests create and update a customer, and
 * /query/customers adds AutoQuery. Reads return AcCustomer records, while create and update
 * exchange the Customer type.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// Each GET route binds at most one of the four properties from its path. The others stay null
    /// unless sent as query parameters, so a handler can pick its filter by checking which one is
    /// set.
    /// </summary>
    [Api("Customers API")]
    [Tag("Customer Module")]
    [Route("/Customers", "GET")]
    [Route("/Customers/page/{Page}", "GET", Notes = "Each page consists of 20 records", Summary = "Get records by given a page number")]
    [Route("/Customers/EditDate/{EditDate}", "GET")]
    [Route("/Customers/CustomerID/{AcCustomerID}", "GET")]
    [Route("/Customers/MobileNo/{MobileNo}", "GET")]
    public class Customers : IReturn<CustomersResponse>
    {
        /// <summary>
        /// The nullable type lets "no page requested" (plain /Customers) be told apart from an
        /// explicit page number.
        /// </summary>
        public int? Page { get; set; }

        /// <summary>
        /// Bound from the path segment, so the date text must be parseable as a DateTime.
        /// </summary>
        public DateTime? EditDate { get; set; }

        public string AcCustomerID { get; set; }

        public string MobileNo { get; set; }
    }

    [DataContract]
    public class CustomersResponse : IHasResponseStatus
    {
        public CustomersResponse()
        {
            ResponseStatus = new ResponseStatus();
            Customers = new List<AcCustomer>();
        }
        [DataMember]
        public List<AcCustomer> Customers { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Customers API")]
    [Tag("Customer Module")]
    [Route("/Customers/create", Verbs = "POST", Notes = "AcCustomerID is primary key", Summary = "Create a customer record")]
    public class CreateCustomer
    {
        public Customer Customer { get; set; }
    }

    /// <summary>
    /// The constructor fills in an empty Customer rather than null, so a response returned after a
    /// failure still carries a non-null, blank customer object.
    /// </summary>
    public class CreateCustomerResponse
    {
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

    [Api("Customers API")]
    [Tag("Customer Module")]
    [Route("/Customers/update", Verbs = "POST", Notes = "AcCustomerID is primary key", Summary = "Update a customer record")]
    public class UpdateCustomer
    {
        /// <summary>
        /// The request has the same shape as CreateCustomer. Only the route decides whether a
        /// record is inserted or updated, keyed on AcCustomerID.
        /// </summary>
        public Customer Customer { get; set; }
    }

    public class UpdateCustomerResponse
    {
        /// <summary>
        /// As with creation, both members are non-null from the start.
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

    //Others
    [Route("/query/customers")]
    public class QueryCustomers : QueryDb<AcCustomer>
    {

    }
}
