/*
 * Publishes Acvw_AcStockCompany rows through an AutoQuery endpoint.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{

    /// <summary>
    /// There are no declared members, so filtering relies on AutoQuery's implicit query-string
    /// conventions.
    /// </summary>
    [Route("/query/Stocks")]
    public class QueryStocks : QueryDb<Acvw_AcStockCompany>
    {
    }
}
