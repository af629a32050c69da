using System.Configuration;
using System.Data;
using ServiceStack.OrmLite;

namespace SelreVik.ServiceInterface.Engines
{
    /// <summary>
    /// The GalsaRo user (AcUser) that raises documents for the /api services: the one named by the
    /// appSetting MeterReadingApi.GalsaRoUserID, else 'WEB API'; null when that user is not in AcUser.
    /// </summary>
    public static class GalsaRoUserResolver
    {
        public const string DefaultUserID = "WEB API";

        public static string Resolve(IDbConnection db)
        {
            var configured = ConfigurationManager.AppSettings["MeterReadingApi.GalsaRoUserID"];
            var userId = string.IsNullOrWhiteSpace(configured) ? DefaultUserID : configured.Trim();
            return db.Scalar<string>("SELECT AcUserID FROM AcUser WHERE AcUserID = @id", new { id = userId });
        }
    }
}
