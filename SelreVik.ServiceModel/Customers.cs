/*
 * Defines the GET request for full customer records and its response. Five routes fill at most one
 * filter from the path: none, a page, an edit date, a customer ID or a mobile number. The other
 * filters stay null unless sent as query values.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region TIME: 2020-08-10

    [Api("Customers API")]
    [Tag("Customer Module")]
    [Route("/Customers", "GET")]
    [Route("/Customers/page/{Page}", "GET", Summary = ("Get records by given a page number"), Notes = ("Each page consists of 20 records"))]
    [Route("/Customers/EditDate/{EditDate}", "GET")]
 
    [Route("/Customers/CustomerID/{AcCustomerID}", "GET")]
    [Route("/Customers/MobileNo/{MobileNo}", "GET")]
    public class Customers : IReturn<CustomersResponse>
    {
        public int? Page { get; set; }
        public DateTime? EditDate { get; set; }
      
        public string AcCustomerID { get; set; }
        public string MobileNo { get; set; }
    }

    /// <summary>
    /// Under DataContract only DataMember properties are serialized, so any new response property
    /// needs DataMember to reach clients.
    /// </summary>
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

    #endregion
}
