/*
 * Declares AutoQuery request types over customer sales order header and detail records,
 * AcCusSalesOrderM and AcCusSalesOrderD, on lowercase /query routes.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{

    //Others
    [Route("/query/customersalesorderheaders")]
    public class QueryCustomerSalesOrderHeaders : QueryDb<AcCusSalesOrderM>
    {

    }

    [Route("/query/customersalesorderdetails")]
    public class QueryCustomerSalesOrderDetails : QueryDb<AcCusSalesOrderD>
    {

    }
}
