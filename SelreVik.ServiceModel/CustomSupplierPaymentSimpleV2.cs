/*
 * Declares the ServiceStack request and response types for supplier "other" payments on the simple
 * paths. GET requests are bound from a bare, a paged or a payment-number route and return a list
 * of payments with a ResponseStatus. POST requests carry one payment in the body, and their
 * response returns a payment with a ResponseStatus.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel {
    #region Get

    /// <summary>
    /// The bare route leaves Page and AcSupPaymentMID null; each of the other two routes fills
    /// exactly one of them.
    /// </summary>
    [Api("Supplier Payment API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierOtherPayments/simple", "GET")]
    [Route("/SupplierOtherPayments/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/SupplierOtherPayments/simple/Payment/{AcSupPaymentMID}", "GET",
        Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    public class SupplierOtherPaymentsSimple : IReturn<SupplierOtherPaymentsSimpleResponse> {
        /// <summary>
        /// Nullable so an absent page segment is seen as null, not page 0.
        /// </summary>
        public int? Page {
            get;
            set;
        }

        public string AcSupPaymentMID {
            get;
            set;
        }
    }

    public class SupplierOtherPaymentsSimpleResponse : IHasResponseStatus {
        /// <summary>
        /// Starting members as an empty list and a status object avoids null members in an unfilled
        /// response.
        /// </summary>
        public SupplierOtherPaymentsSimpleResponse() {
            ResponseStatus = new ResponseStatus();
            Payments = new List<SupplierOtherPaymentSimple>();
        }
        public List<SupplierOtherPaymentSimple> Payments {
            get;
            set;
        }

        //supports all versions of ServiceStack Clients
        public ResponseStatus ResponseStatus {
            get;
            set;
        }
    }
    #endregion

    #region Post
    [Api("Supplier Payment API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierOtherPayments/simple", Verbs = "POST", Summary = "Create a record for Supplier Payment", Notes = "AcSupPaymentMID is a primary key")]
    public class CreateSupplierOtherPaymentSimple {
        /// <summary>
        /// The request sends the record as SupplierOtherPayment, while the response below returns
        /// it as SupplierPayment, so clients must use a different property name in each direction.
        /// </summary>
        public SupplierOtherPaymentSimple SupplierOtherPayment {
            get;
            set;
        }
    }

    public class CreateSupplierOtherPaymentSimpleResponse {
        public CreateSupplierOtherPaymentSimpleResponse() {
            SupplierPayment = new SupplierOtherPaymentSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public SupplierOtherPaymentSimple SupplierPayment {
            get;
            set;
        }

        [DataMember]
        public ResponseStatus ResponseStatus {
            get;
            set;
        }
    }
    #endregion
}
