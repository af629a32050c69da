/*
 * Resolves invoice store settings through a caller-supplied connection. GetRecordByMerchantID
 * tries an exact MerchantID match first, and only when that finds nothing does it fall back to the
 * domain-mapping stored procedure.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel.Types;
using System.Data;
using System.Linq;

namespace SelreVik.ServiceInterface
{
    public class AcRazerInvoiceStoreRepo
    {
        IDbConnection _db;

        public AcRazerInvoiceStoreRepo(IDbConnection db)
        {
            this._db = db;
        }

        public AcRazerInvoiceStore GetFirstRecord()
        {
            var result = _db.Select<AcRazerInvoiceStore>().FirstOrDefault();
            return result;
        }

        public AcRazerInvoiceStore GetRecordByMerchantID(string merchantID)
        {
            var result = _db.Select<AcRazerInvoiceStore>().Where(inv => inv.MerchantID == merchantID).FirstOrDefault();
            if (result != null) return result;
            // The same merchantID value is passed as @Domain. Null results when neither lookup
            // finds a row.
            var result2 = _db.SqlList<AcRazerInvoiceStore>("EXEC dbo.pfGetRazerInvoiceStoreByDomainMapping @Domain", new { @Domain = merchantID }).FirstOrDefault();
            return result2;
        }
    }
}
