/*
 * Reads invoice store rows through a caller-owned connection, returning either the first row or
 * the first row for a given merchant ID.
 */
using System.Linq;
using System.Data;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    public class AcRazerInvoiceStoreRepo
    {
        private IDbConnection _db;

        public AcRazerInvoiceStoreRepo(IDbConnection db)
        {
            this._db = db;
        }

        public AcRazerInvoiceStore GetFirstRecord()
        {
            var resultList = _db.Select<AcRazerInvoiceStore>().FirstOrDefault();
            return resultList;
        }

        public AcRazerInvoiceStore GetRecordByMerchantID(string merchantID)
        {
            // Loads the whole table and filters in memory; null when no row matches.
            var resultList = _db.Select<AcRazerInvoiceStore>()
                                .Where(inv => inv.MerchantID == merchantID).FirstOrDefault();
            return resultList;
        }
    }
}
