/*
 * Declares four AutoQuery request types over customer invoice data: AcCusInvoiceM, AcCusInvoiceD
 * and their Simple variants. Each has its own /query route. The classes add no members, so
 * filtering and paging come entirely from QueryDb.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    using SelreVik.ServiceModel.Types.CustomerInvoice;

    //Others
    [Route("/query/CustomerInvoiceHeaders")]
    public class QueryCustomerInvoiceHeaders : QueryDb<AcCusInvoiceM>
    {

    }

    [Route("/query/CustomerInvoiceDetails")]
    public class QueryCustomerInvoiceDetails : QueryDb<AcCusInvoiceD>
    {

    }

    //Others
    [Route("/query/CustomerInvoiceSimpleHeaders")]
    public class QueryCustomerInvoiceSimpleHeaders : QueryDb<AcCusInvoiceMSimple>
    {

    }

    [Route("/query/CustomerInvoiceSimpleDetails")]
    public class QueryCustomerInvoiceSimpleDetails : QueryDb<AcCusInvoiceDSimple>
    {

    }
}
