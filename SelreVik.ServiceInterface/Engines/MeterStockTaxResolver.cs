using System.Data;
using ServiceStack.OrmLite;

namespace SelreVik.ServiceInterface.Engines
{
    /// <summary>
    /// Tax settings of a meter stock in AcStockCompany: its SST supply tax code and its e-invoice
    /// item tax type. Empty text when the stock has none.
    /// </summary>
    public static class MeterStockTaxResolver
    {
        public static string ResolveSstSupplyTaxCode(IDbConnection db, string companyId, string stockId, string uomId)
        {
            return Read(db, "AcTaxIDSupplySST", companyId, stockId, uomId);
        }

        public static string ResolveItemTaxTypeId(IDbConnection db, string companyId, string stockId, string uomId)
        {
            return Read(db, "AcEInvoiceItemTaxTypeID", companyId, stockId, uomId);
        }

        private static string Read(IDbConnection db, string column, string companyId, string stockId, string uomId)
        {
            var value = db.Scalar<string>("SELECT TOP 1 " + column + " FROM AcStockCompany WHERE AcCompanyID = @co AND AcStockID = @stock AND AcStockUOMID = @uom",
                new { co = companyId, stock = stockId, uom = uomId });
            return (value ?? "").Trim();
        }
    }
}
