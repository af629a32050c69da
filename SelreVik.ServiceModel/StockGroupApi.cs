/*
 * Exposes AcStockGroup rows through an AutoQuery search service at /query/StockGroups.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{

    [Route("/query/StockGroups")]
    public class QueryStockGroups : QueryDb<AcStockGroup>
    {
    }
}
