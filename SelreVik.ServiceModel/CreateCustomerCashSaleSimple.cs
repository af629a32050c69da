/*
 * Defines the POST contract that creates one customer cash sale from a CustomerCashSaleSimple
 * body. The response returns the record with a status.
 */
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customer Cash Sales API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerCashSales/simple", Verbs = "POST", Summary = "Create a record for Customer Cash Sales", Notes = "DocumentNo is a primary key")]
    public class CreateCustomerCashSaleSimple
    {
        public CustomerCashSaleSimple CustomerCashSale { get; set; }
    }

    public class CreateCustomerCashSaleSimpleResponse
    {
        /// <summary>
        /// Both members start as fresh, non-null instances, so a handler can fill them in place,
        /// and a reply that only sets the status still holds an empty record.
        /// </summary>
        public CreateCustomerCashSaleSimpleResponse()
        {
            CustomerCashSale = new CustomerCashSaleSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerCashSaleSimple CustomerCashSale { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
