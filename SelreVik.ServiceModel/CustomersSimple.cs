/*
 * Defines the GET request for simplified customer records and its response. It follows the full
 * customer listing but uses the simple paths and returns AcCustomerSimple rows. Each route binds
 * at most one of page, edit date, customer ID or mobile number from the path, and the rest stay
 * null unless sent as query values.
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
    [Route("/Customers/simple", "GET")]
    [Route("/Customers/simple/page/{Page}", "GET", Summary = ("Get records by given a page number"), Notes = ("Each page consists of 20 records"))]
    [Route("/Customers/simple/EditDate/{EditDate}", "GET")]

    [Route("/Customers/simple/CustomerID/{AcCustomerID}", "GET")]
    [Route("/Customers/simple/MobileNo/{MobileNo}", "GET")]
    public class CustomersSimple : IReturn<CustomersSimpleResponse>
    {
        public int? Page { get; set; }
        /// <summary>
        /// Nullable, so routes without {EditDate} leave it null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? EditDate { get; set; }

        public string AcCustomerID { get; set; }
        public string MobileNo { get; set; }
    }

    /// <summary>
    /// Only DataMember properties serialize under DataContract, so new response members need the
    /// attribute.
    /// </summary>
    [DataContract]
    public class CustomersSimpleResponse : IHasResponseStatus
    {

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

    #endregion
}
