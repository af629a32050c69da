/*
 * Exposes AcStockCategory rows through an AutoQuery search service at /query/StockCategories, with
 * no custom filters.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{

    [Route("/query/StockCategories")]
    public class QueryStockCategories : QueryDb<AcStockCategory>
    {
    }
}
