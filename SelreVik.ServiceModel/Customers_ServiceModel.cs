/*
 * Declares the ServiceStack request and response messages for the customer endpoints. There are
 * three requests: a POST that updates a customer's parent company and salesman, a GET that can be
 * reached by five routes, and a POST that creates or updates an INCard customer. Route attributes
 * bind URL path segments to request properties with the same name. The record payloads come from
 * the Types namespace, wrapped one record per request. Response classes build their members in the
 * constructor, so a new response starts with no null list, record or status.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;

namespace SelreVik.ServiceModel
{
    #region API_Cust_ParentCompany
    /// <summary>
    /// Update Customer Parent Company & Salesman ID
    /// </summary>
    [Api("Customers API")]
    [Tag("Customer Module")]
    [Route("/Customers/simple/parentcompany/update", "POST", Summary = "Update a customer record for parent company and salesman", Notes = "AcCustomerID is primary key")]
    public class UpdateCustomerSimpleParentCompany
    {
        /// <summary>
        /// Customer Object
        /// </summary>
        public Types.CustomerSimpleParentCompany Customer { get; set; }
    }
    #endregion API_Cust_ParentCompany

    #region API_INCardCustomersSimple
    /// <summary>
    /// INCard Customers - Simple
    /// </summary>
    [Api("Customers API")]
    [Tag("Customer Module")]
    [Route("/INCardCustomers/simple", "GET")]
    [Route("/INCardCustomers/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/INCardCustomers/simple/LastUpdated/{LastUpdated}", "GET")]
    [Route("/INCardCustomers/simple/CardNumber/{CardNumber}", "GET")]
    [Route("/INCardCustomers/simple/MobileNo/{MobileNo}", "GET")]
    public class INCardCustomersSimple : IReturn<INCardCustomersSimpleResponse>
    {
        /// <summary>
        /// Each parameterised route fills at most one of these four properties from its path
        /// segment, and the bare /INCardCustomers/simple route leaves all of them null. Page and
        /// LastUpdated are nullable so an omitted value stays distinct from zero or
        /// DateTime.MinValue.
        /// </summary>
        public int? Page { get; set; }
        public DateTime? LastUpdated { get; set; }
        public string CardNumber { get; set; }
        public string MobileNo { get; set; }
    }

    /// <summary>
    /// INCard Customers Simple Response
    /// </summary>
    [DataContract]
    public class INCardCustomersSimpleResponse : IHasResponseStatus
    {
        /// <summary>
        /// Implementing IHasResponseStatus gives ServiceStack a ResponseStatus to fill with error
        /// details. Creating it and an empty Customers list here means a response with no matching
        /// rows serializes an empty list rather than null.
        /// </summary>
        public INCardCustomersSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            this.Customers = new List<Types.AcINCardCustomerSimple>();
        }

        /// <summary>
        /// The class is marked [DataContract], so data-contract serializers include only members
        /// carrying [DataMember], which here are these two properties.
        /// </summary>
        [DataMember]
        public List<Types.AcINCardCustomerSimple> Customers { get; set; }
        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Customers API")]
    [Tag("Customer Module")]
    [Route("/INCardCustomers/simple/create", "POST", Summary = "Create an INCard customer record. If given CardNumber exists, it will update accordingly", Notes = "CardNumber is primary key")]
    public class CreateINCardCustomerSimple
    {
        /// <summary>
        /// Carries one nested card-holder record, and its CardNumber is the primary key named in
        /// the route notes.
        /// </summary>
        public Types.INCardCustomerSimple Customer { get; set; }
    }

    public class CreateINCardCustomerSimpleResponse
    {
        /// <summary>
        /// The record and status are created up front so a handler can set fields on Customer
        /// without first checking it for null.
        /// </summary>
        public CreateINCardCustomerSimpleResponse()
        {
            Customer = new Types.INCardCustomerSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public Types.INCardCustomerSimple Customer { get; set; }
        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion API_INCardCustomersSimple
}
