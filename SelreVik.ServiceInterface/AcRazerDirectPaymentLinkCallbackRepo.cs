/*
 * Records and retrieves direct payment link callbacks through an OrmLite connection that the
 * caller supplies and this class never opens or disposes. InsertRecord persists one callback, and
 * GetRecordByTranId returns the newest stored callback for a transaction.
 */
using System.Linq;
using ServiceStack.DataAnnotations;
using System.Data;
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    public class AcRazerDirectPaymentLinkCallbackRepo
    {
        IDbConnection _db;

        public AcRazerDirectPaymentLinkCallbackRepo(IDbConnection db)
        {
            this._db = db;
        }

        /// <summary>
        /// Insert Callback Result Record
        /// </summary>
        /// <param name="callbackResult"></param>
        /// <returns></returns>
        public bool InsertRecord(AcRazerDirectPaymentLinkCallback callbackResult)
        {
            // OrmLite Save inserts or updates by primary key, and its flag is passed straight back
            // to the caller.
            bool result = _db.Save(callbackResult);
            return result;
        }

        /// <summary>
        /// Get Existing Result Record By TranID
        /// </summary>
        /// <param name="tranID"></param>
        /// <returns></returns>
        public AcRazerDirectPaymentLinkCallback GetRecordByTranId(string tranID)
        {
            // Several callbacks may share a tranID, so ordering by CreateDate descending picks the
            // latest. Null is returned when none match.
            var result = _db.Select<AcRazerDirectPaymentLinkCallback>(r => r.tranID == tranID).OrderByDescending(r => r.CreateDate).FirstOrDefault();
            return result;
        }
    }
}
