/*
 * Records one audit entry per call on the connection the caller passes in. The writer keeps no
 * state, so a single instance can serve any number of calls.
 */
using System;
using System.Data;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel.Types.MeterReading;

namespace SelreVik.ServiceInterface.Engines
{
    /// <summary>
    /// Writes one AcMeterReadingAuditLog row per action on a meter reading.
    /// </summary>
    public class AuditLogWriter
    {
        /// <summary>
        /// Nothing is checked here: null or empty ids, action and reason are stored as given, and
        /// null previous readings store no prior value.
        /// </summary>
        public void Write(IDbConnection db, string readingId, string action, string actionBy, DateTime actionAt,
            decimal? previousMono, decimal? previousColour, string reason)
        {
            // Each call gets a fresh GUID string as its key, so repeated actions on the same
            // reading add rows instead of replacing one.
            db.Insert(new AcMeterReadingAuditLog
            {
                AcAuditID = Guid.NewGuid().ToString(),
                AcReadingID = readingId,
                Action = action,
                PreviousMonoReading = previousMono,
                PreviousColourReading = previousColour,
                AmendmentReason = reason,
                ActionAt = actionAt,
                ActionBy = actionBy
            });
        }
    }
}
