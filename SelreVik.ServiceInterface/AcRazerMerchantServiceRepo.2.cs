/*
 * Returns the first merchant service row read through a caller-owned connection, or null when the
 * table is empty; no ordering is applied, so the database decides which row comes first.
 */
using System.Linq;
using System.Data;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    public class AcRazerMerchantServiceRepo
    {
        private IDbConnection _db;

        public AcRazerMerchantServiceRepo(IDbConnection db)
        {
            this._db = db;
        }

        public AcRazerMerchantService GetFirstRecord()
        {
            var resultList = _db.Select<AcRazerMerchantService>().FirstOrDefault();
            return resultList;
        }

    }
}
