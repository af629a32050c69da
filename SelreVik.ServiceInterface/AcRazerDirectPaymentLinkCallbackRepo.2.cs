/*
 * Saves and reads direct payment link callback records through an OrmLite connection supplied by
 * the caller, who keeps ownership of it; the repository never opens or closes it.
 */
using System.Linq;
using System.Data;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{  
    // Ground Module on Direct Payment Link Result Callback

    public class AcRazerDirectPaymentLinkCallbackRepo
    {
        private IDbConnection _db;

        public AcRazerDirectPaymentLinkCallbackRepo(IDbConnection db)
        {
            this._db = db;
        }

        public bool InsertRecord(AcRazerDirectPaymentLinkCallback callbackResult)
        {
            var status = _db.Save<AcRazerDirectPaymentLinkCallback>(callbackResult);
            return status;
        }

        public AcRazerDirectPaymentLinkCallback GetRecordByTranId(string tranID)
        {
            // Fetches all rows for the tranID, then orders them in memory by CreateDate
            // descending, so repeated callbacks resolve to the newest; null when none match.
            AcRazerDirectPaymentLinkCallback result = _db.Select<AcRazerDirectPaymentLinkCallback>(r => r.tranID == tranID)
                                                          .OrderByDescending( r => r.CreateDate)
                                                          .FirstOrDefault();
            return result;
        }



    }
}
