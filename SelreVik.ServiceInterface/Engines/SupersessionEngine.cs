using System;
using System.Data;
using System.Linq;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel.Types.MeterReading;

namespace SelreVik.ServiceInterface.Engines
{
    /// <summary>
    /// Keeps one active reading per contract, machine and billing period: a new reading in the same
    /// period supersedes the active one.
    /// </summary>
    public class SupersessionEngine
    {
        /// <summary>
        /// The latest active reading of the machine (of the contract when one is given), or null.
        /// </summary>
        public AcMeterReading LatestActive(IDbConnection db, string contractNo, string tmsbNumber)
        {
            return db.Select<AcMeterReading>(x => x.TMSBNumber == tmsbNumber && x.IsActive == "Y")
                .Where(x => string.IsNullOrEmpty(contractNo) || x.ContractNo == contractNo)
                .OrderByDescending(x => x.ReadingDate).ThenByDescending(x => x.CreatedAt)
                .FirstOrDefault();
        }

        /// <summary>
        /// Marks the active reading of the same period as superseded by the new reading and returns
        /// it as it was before; null when the period has no active reading.
        /// </summary>
        public AcMeterReading SupersedeIfExists(IDbConnection db, string contractNo, string tmsbNumber,
            DateTime periodFrom, DateTime periodTo, string newReadingId, DateTime now)
        {
            var from = periodFrom.Date;
            var to = periodTo.Date.AddDays(1);
            var active = db.Select<AcMeterReading>(x => x.TMSBNumber == tmsbNumber && x.IsActive == "Y"
                    && x.ReadingDate >= from && x.ReadingDate < to)
                .Where(x => string.IsNullOrEmpty(contractNo) || x.ContractNo == contractNo)
                .OrderByDescending(x => x.ReadingDate).ThenByDescending(x => x.CreatedAt)
                .FirstOrDefault();
            if (active == null) return null;

            db.UpdateOnly(() => new AcMeterReading { IsActive = "N", SupersededAt = now, SupersededBy = newReadingId },
                x => x.AcReadingID == active.AcReadingID);
            return active;
        }
    }
}
