/*
 * Declares the ServiceStack DTOs for simple GST sales orders in SGP currency: a create response,
 * and a re-create request with its response. The re-create request is posted to a route whose last
 * path segment fills AcCusSalesOrderMID, and the order body travels in CustomerSalesOrder. Both
 * responses build their nested objects in the constructor.
 */
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region Simple Customer Sales Order with GST SGP Currency for Local Transaction

    public class CreateCustomerSalesOrderSimple_GST_SGP_Currency_Response
    {
        /// <summary>
        /// Both members are created here, so a handler can set fields on CustomerSalesOrder and
        /// ResponseStatus directly, and the serialized response carries objects rather than nulls
        /// unless a handler replaces them.
        /// </summary>
        public CreateCustomerSalesOrderSimple_GST_SGP_Currency_Response()
        {
            CustomerSalesOrder = new CustomerSalesOrderSimple_GST_SGP_Currency();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerSalesOrderSimple_GST_SGP_Currency CustomerSalesOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion

    #region Re-create Simple Customer Sales Order with GST SGP (only Local) 
    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction (GST/SGP)")]
    [Route("/CustomerSalesOrders/GST/SGP/Currency/simple/recreate/{AcCusSalesOrderMID}", "POST", Summary = "Re-Create Customer Sales Order (GST/SGP).", Notes = "AcCusSalesOrderMID is a document number. Request would be rejected if the sales order being processed (matched).")]
    public class ReCreateCustomerSalesOrderSimple_GST_SGP_Currency
    {        
        /// <summary>
        /// Bound from the {AcCusSalesOrderMID} segment of the POST route; it names the order being
        /// re-created.
        /// </summary>
        public string AcCusSalesOrderMID { get; set; }
        public CustomerSalesOrderSimple_GST_SGP_Currency CustomerSalesOrder { get; set; }
    }

    public class ReCreateCustomerSalesOrderSimple_GST_SGP_Currency_Response
    {
        public ReCreateCustomerSalesOrderSimple_GST_SGP_Currency_Response()
        {
            // Same pre-filling as the create response, so a handler can write into
            // CustomerSalesOrder without a null check.
            CustomerSalesOrder = new CustomerSalesOrderSimple_GST_SGP_Currency();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerSalesOrderSimple_GST_SGP_Currency CustomerSalesOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion


}
