/*
 * Reads merchant service settings through a caller-supplied connection. GetFirstRecord applies no
 * ordering, so it returns whichever row comes first, or null on an empty table.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel.Types;
using System.Data;
using System.Linq;

namespace SelreVik.ServiceInterface
{
    public class AcRazerMerchantServiceRepo
    {
        IDbConnection _db;

        public AcRazerMerchantServiceRepo(IDbConnection db)
        {
            this._db = db;
        }

        public AcRazerMerchantService GetFirstRecord()
        {
            var result = _db.Select<AcRazerMerchantService>().FirstOrDefault();
            return result;
        }
    }
}
