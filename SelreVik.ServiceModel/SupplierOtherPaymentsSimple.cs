using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack.DataAnnotations;
using System.ComponentModel.DataAnnotations;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// Declares the ServiceStack messages for listing, fetching and creating supplier other
    /// payments. Three routes match the GET request. Page or AcSupPaymentMID is filled only when
    /// the matched route carries that segment. The POST request wraps one payment, and its response
    /// returns that payment as SupplierPayment rather than under the request's SupplierOtherPayment
    /// name.
    /// </summary>
    [Api("Supplier Payment API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierOtherPayments/simple", "GET")]
    [Route("/SupplierOtherPayments/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/SupplierOtherPayments/simple/Payment/{AcSupPaymentMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    public class SupplierOtherPaymentsSimple : IReturn<SupplierOtherPaymentsSimpleResponse>
    {
        /// <summary>
        /// Bound only by the page route; a null value means the request came through the plain or
        /// document-number route.
        /// </summary>
        public int? Page { get; set; }
        public string AcSupPaymentMID { get; set; }
    }

    public class SupplierOtherPaymentsSimpleResponse : IHasResponseStatus
    {
        /// <summary>
        /// Both members are created up front, so a reply with no matches still sends an empty
        /// Payments list and a status object.
        /// </summary>
        public SupplierOtherPaymentsSimpleResponse()
        {
            ResponseStatus = new ServiceStack.ResponseStatus();
            Payments = new List<SupplierOtherPaymentSimple>();
        }

        public List<SupplierOtherPaymentSimple> Payments { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Supplier Payment API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierOtherPayments/simple", "POST", Summary = "Create a record for Supplier Payment", Notes = "AcSupPaymentMID is a primary key")]
    public class CreateSupplierOtherPaymentSimple
    {
        public SupplierOtherPaymentSimple SupplierOtherPayment { get; set; }
    }

    public class CreateSupplierOtherPaymentSimpleResponse
    {
        public CreateSupplierOtherPaymentSimpleResponse()
        {
            SupplierPayment = new SupplierOtherPaymentSimple();
            ResponseStatus = new ServiceStack.ResponseStatus();
        }

        [DataMember]
        public SupplierOtherPaymentSimple SupplierPayment { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
