/*
 * Exposes AcStockBrand rows through an AutoQuery search service at /query/StockBrands.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{

    [Route("/query/StockBrands")]
    public class QueryStockBrands : QueryDb<AcStockBrand>
    {
    }
}
