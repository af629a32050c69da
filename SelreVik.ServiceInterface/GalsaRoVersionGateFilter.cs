using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Reflection;
using ServiceStack;
using ServiceStack.Web;
using SelreVik.Helpers;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// GALSARO BASELINE GATE:
    /// JallaFen / VelriNix work needs a GalsaRo database of at least the required version.
    /// When the connected database is older, every /jallafen/* and /velrinix/* route is blocked
    /// with one clear message.
    ///
    /// The gate reads AcSystem.SystemVersion live through one bounded-time query, caches the
    /// result briefly so the request path stays cheap, and FAILS OPEN: if that one read itself
    /// cannot be made, the request is allowed through unchanged and the condition is logged once.
    ///
    /// It is a global request filter, registered once through Register(appHost).
    /// </summary>
    public class GalsaRoVersionGateFilter
    {
        /// <summary>Route prefixes this gate protects (case-insensitive, both marketplaces).</summary>
        private static readonly string[] GatedPathPrefixes = { "/jallafen", "/velrinix" };

        /// <summary>
        /// Request-DTO type prefixes this gate protects. Belt and braces: the DTO type
        /// belongs to its service no matter which verb or body shape it arrives with.
        /// </summary>
        private static readonly string[] GatedDtoPrefixes = { "JallaFen", "VelriNix" };

        /// <summary>HTTP status returned when the gate blocks a request (service unavailable for compatibility).</summary>
        public const int BlockedHttpStatus = 503;

        /// <summary>ErrorCode carried in the clean error DTO.</summary>
        public const string ErrorCode = "GalsaRoVersionNotCompatible";

        private readonly string _connectionString;
        private readonly GalsaRoVersion _requiredVersion;
        private readonly TimeSpan _cacheDuration;
        private readonly object _sync = new object();

        private DatabaseVersion _cached;
        private DateTime _cachedAtUtc = DateTime.MinValue;
        private string _lastLoggedState;

        /// <summary>
        /// This reads the "GalsaRo" connection string from configuration and throws
        /// InvalidOperationException when it is absent or blank. Results are cached for 60 seconds.
        /// </summary>
        public GalsaRoVersionGateFilter(string requiredVersion)
            : this(ProductionConnectionString(), requiredVersion, TimeSpan.FromSeconds(60))
        {
        }

        public GalsaRoVersionGateFilter(string connectionString, string requiredVersion, TimeSpan cacheDuration)
        {
            if (string.IsNullOrWhiteSpace(connectionString))
                throw new ArgumentException("A GalsaRo connection string is required.", "connectionString");

            _connectionString = connectionString;
            _requiredVersion = GalsaRoVersion.Parse(requiredVersion);
            // A negative duration is clamped to zero, which means no caching at all.
            _cacheDuration = cacheDuration < TimeSpan.Zero ? TimeSpan.Zero : cacheDuration;
        }

        public GalsaRoVersion RequiredVersion
        {
            get { return _requiredVersion; }
        }

        /// <summary>Adds this gate to the app host's global request filters.</summary>
        public void Register(IAppHost appHost)
        {
            // Every request through the host passes this filter. Requests that are not gated
            // return at once.
            appHost.GlobalRequestFilters.Add(Filter);
        }

        /// <summary>
        /// True when this request targets JallaFen / VelriNix, judged from the HTTP route
        /// (/jallafen/... , /velrinix/..., either case) and, independently, the request-DTO
        /// type name (JallaFen*, VelriNix*). Requests that match neither are never touched.
        /// </summary>
        public static bool IsGatedRequest(IRequest req, object requestDto)
        {
            // A null request is allowed. The DTO check below still decides.
            string path = req == null ? null : req.PathInfo;
            if (!string.IsNullOrEmpty(path))
            {
                foreach (string prefix in GatedPathPrefixes)
                {
                    if (path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
            }

            if (requestDto != null)
            {
                string typeName = requestDto.GetType().Name;
                foreach (string prefix in GatedDtoPrefixes)
                {
                    // DTO names match case-sensitively, while paths match in any case. Name is the
                    // bare type name without its namespace.
                    if (typeName.StartsWith(prefix, StringComparison.Ordinal))
                        return true;
                }
            }

            return false;
        }

        public void Filter(IRequest req, IResponse res, object requestDto)
        {
            if (!IsGatedRequest(req, requestDto))
                return;

            // The request is passed through only so log lines go to the matching marketplace log.
            DatabaseVersion database = GetDatabaseVersion(req);

            // Fail open: unknown version is logged once by ReadDatabaseVersion and the
            // request proceeds untouched.
            if (database == null || database.Version == null)
                return;

            // An equal version passes and only an older one blocks. With 5.26 required, a database
            // at 5.26 passes.
            if (database.Version.CompareTo(_requiredVersion) >= 0)
                return;

            string message = string.Format(
                CultureInfo.InvariantCulture,
                "GalsaRo {0} or later is required for JallaFen / VelriNix. " +
                "The connected GalsaRo database is version {1}. " +
                "Please upgrade GalsaRo, then try again.",
                _requiredVersion,
                database.Display);

            LogGate(req, string.Format(
                CultureInfo.InvariantCulture,
                "GalsaRo version gate BLOCKED {0} {1} | database {2} | required {3} or later",
                req.Verb,
                req.PathInfo,
                database.Display,
                _requiredVersion));

            res.StatusCode = BlockedHttpStatus;
            res.StatusDescription = "GalsaRo " + _requiredVersion + " or later is required";

            // ONE clean message, never SQL or stack trace.
            // ErrorResponse is used as the envelope when the DTO type cannot be built.
            res.WriteToResponse(req, CreateErrorDto(
                requestDto,
                new ResponseStatus(ErrorCode, message)));
            // Ending the request stops the pipeline, so the blocked service never runs.
            res.EndRequest();
        }

        /// <summary>
        /// The clean error DTO: the request's own response DTO type carrying the given
        /// ResponseStatus. Falls back to a bare ErrorResponse when the DTO offers no
        /// way to carry a ResponseStatus.
        /// </summary>
        public static object CreateErrorDto(object requestDto, ResponseStatus status)
        {
            if (requestDto != null)
            {
                object dto = null;
                try
                {
                    // CreateResponseDto may throw for a DTO type whose response type cannot be
                    // built.
                    dto = DtoUtils.CreateResponseDto(requestDto, status);
                }
                catch
                {
                    // A request DTO type with no derivable response: fall through to the envelope.
                }

                if (dto != null && CarriesStatus(dto, status))
                    return dto;
            }

            return new ErrorResponse { ResponseStatus = status };
        }

        /// <summary>
        /// ReferenceEquals proves that CreateResponseDto actually placed this status on the DTO. A
        /// DTO that exposes no ResponseStatus, or left it unset, falls back to ErrorResponse.
        /// </summary>
        private static bool CarriesStatus(object dto, ResponseStatus status)
        {
            IHasResponseStatus hasStatus = dto as IHasResponseStatus;
            if (hasStatus != null)
                return ReferenceEquals(hasStatus.ResponseStatus, status);

            PropertyInfo prop = dto.GetType().GetProperty("ResponseStatus");
            return prop != null && ReferenceEquals(prop.GetValue(dto, null), status);
        }

        /// <summary>
        /// The live version string of the connected GalsaRo database as shown to an operator,
        /// from the same cached read this gate uses. "unknown" when no version is available.
        /// </summary>
        public string GetDatabaseVersionDisplay()
        {
            // This may trigger a live read when the cache has expired. Its log lines go to the
            // JallaFen log.
            DatabaseVersion database = GetDatabaseVersion(null);
            return database == null ? "unknown" : database.Display;
        }

        private static string ProductionConnectionString()
        {
            ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings["GalsaRo"];
            if (setting == null || string.IsNullOrWhiteSpace(setting.ConnectionString))
                throw new InvalidOperationException("Connection string 'GalsaRo' is missing from the configuration file.");

            return setting.ConnectionString;
        }

        private DatabaseVersion GetDatabaseVersion(IRequest req)
        {
            lock (_sync)
            {
                // The cache is valid only while it holds an answer and is younger than
                // _cacheDuration. With a zero duration, every call reads the database.
                if (_cached != null && (DateTime.UtcNow - _cachedAtUtc) < _cacheDuration)
                    return _cached;
            }

            // Read outside the lock: a slow DB must not serialise every concurrent request.
            DatabaseVersion fresh = ReadDatabaseVersion(req);

            // Several requests that miss the cache together may each run the query. The last one
            // to finish publishes its answer.
            lock (_sync)
            {
                // Always publish the fresh answer; keep the old one only when the read
                // failed (fail open needs something to answer with).
                if (fresh.Version != null || _cached == null)
                    _cached = fresh;

                // The timestamp moves even after a failed read, so the next read attempt waits a
                // full cache window. Until then the previous good version, if any, keeps deciding.
                _cachedAtUtc = DateTime.UtcNow;
                return _cached;
            }
        }

        private DatabaseVersion ReadDatabaseVersion(IRequest req)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(_connectionString))
                using (SqlCommand command = new SqlCommand(
                    "SELECT TOP 1 SystemVersion, SystemBuildNumber FROM dbo.AcSystem",
                    connection))
                {
                    // This bounds the query at 5 seconds. Opening the connection is bounded
                    // separately by the connection string's connect timeout.
                    command.CommandTimeout = 5;
                    connection.Open();

                    // Only the first row is read. The TOP 1 already limits the result.
                    using (SqlDataReader reader = command.ExecuteReader(CommandBehavior.SingleRow))
                    {
                        if (!reader.Read())
                        {
                            LogStateOnce(req, "GalsaRo version gate | AcSystem has no row; gate inactive until it has one");
                            return DatabaseVersion.Unknown("no AcSystem row");
                        }

                        // Invariant conversion keeps numeric or date columns formatted the same on
                        // every server culture, so the text parsed and displayed is stable.
                        string versionText = reader.IsDBNull(0) ? null : Convert.ToString(reader.GetValue(0), CultureInfo.InvariantCulture);
                        string buildText = reader.IsDBNull(1) ? null : Convert.ToString(reader.GetValue(1), CultureInfo.InvariantCulture);

                        GalsaRoVersion parsed;
                        if (!GalsaRoVersion.TryParse(versionText, out parsed))
                        {
                            // Unparseable text is never an error on its own and never blocks traffic.
                            LogStateOnce(req, "GalsaRo version gate | AcSystem.SystemVersion '" + versionText + "' is not major.minor; gate inactive");
                            return DatabaseVersion.Unknown("SystemVersion '" + versionText + "'");
                        }

                        DatabaseVersion database = new DatabaseVersion(parsed, versionText, buildText);
                        LogStateOnce(req, string.Format(
                            CultureInfo.InvariantCulture,
                            "GalsaRo version gate | database {0} | required {1} or later | {2}",
                            database.Display,
                            _requiredVersion,
                            parsed.CompareTo(_requiredVersion) >= 0 ? "compatible" : "NOT compatible, JallaFen / VelriNix routes blocked"));
                        return database;
                    }
                }
            }
            catch (Exception ex)
            {
                // The one read the gate depends on failed. Never fatal: logged, fail open.
                LogException(req, "GalsaRo version gate | could not read AcSystem.SystemVersion; gate inactive until the next successful read", ex);
                // Only the exception type goes into Display. The full exception goes to the log
                // above.
                return DatabaseVersion.Unknown(ex.GetType().Name);
            }
        }

        /// <summary>Writes a state line only when the state actually changed (no per-request log spam).</summary>
        private void LogStateOnce(IRequest req, string line)
        {
            lock (_sync)
            {
                // Whole lines are compared, and each line embeds the version, build and verdict. A
                // change in any of them logs again, while a repeated identical state is
                // suppressed.
                if (line == _lastLoggedState)
                    return;

                _lastLoggedState = line;
            }

            // Logging happens outside the lock so a slow logger never holds up cache lookups.
            LogGate(req, line);
        }

        private static void LogGate(IRequest req, string line)
        {
            try
            {
                // A null request, as from GetDatabaseVersionDisplay, or any non-velrinix path,
                // logs to the JallaFen log.
                if (IsVelriNixRequest(req))
                    VelriNixLogger.Log(VelriNixLogger.NewCorrelationId(), line);
                else
                    JallaFenLogger.Log(JallaFenLogger.NewCorrelationId(), line);
            }
            catch
            {
                // Logging must never stop a gate decision or an availability check.
            }
        }

        private static void LogException(IRequest req, string line, Exception ex)
        {
            try
            {
                if (IsVelriNixRequest(req))
                    VelriNixLogger.LogException(VelriNixLogger.NewCorrelationId(), line, ex);
                else
                    JallaFenLogger.LogException(JallaFenLogger.NewCorrelationId(), line, ex);
            }
            catch
            {
                // Same rule as LogGate above.
            }
        }

        private static bool IsVelriNixRequest(IRequest req)
        {
            string path = req == null ? null : req.PathInfo;
            return !string.IsNullOrEmpty(path) && path.StartsWith("/velrinix", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The live GalsaRo database version, shown to operators exactly as it was read.</summary>
        private sealed class DatabaseVersion
        {
            public readonly GalsaRoVersion Version;   // null when unreadable/unparseable
            public readonly string Display;           // "5.26" or "unknown (reason)"

            public DatabaseVersion(GalsaRoVersion version, string versionText, string buildText)
            {
                Version = version;

                string v = (versionText ?? string.Empty).Trim();
                string b = (buildText ?? string.Empty).Trim();
                // Both parts are trimmed. For example, " 5.26 " with build "1234" gives "5.26
                // Build 1234", and with no build it gives "5.26".
                Display = b.Length == 0 ? v : v + " Build " + b;
            }

            private DatabaseVersion(string display)
            {
                Version = null;
                Display = display;
            }

            public static DatabaseVersion Unknown(string reason)
            {
                return new DatabaseVersion("unknown (" + reason + ")");
            }
        }
    }
}
