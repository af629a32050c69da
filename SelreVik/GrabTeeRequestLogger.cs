using System;
using System.Collections.Generic;
using ServiceStack;
using ServiceStack.Web;

namespace SelreVik
{
    /// <summary>
    /// Tees every request-log entry into up to three loggers: the primary
    /// plus one per brand path prefix (/velrinix, /jallafen).
    ///
    /// Fan-out failures are swallowed: a failing brand logger must
    /// never break primary logging. The primary logger is always logged
    /// first.
    /// </summary>
    public class GrabTeeRequestLogger : IRequestLogger
    {
        readonly IRequestLogger _primary;
        readonly IRequestLogger _velriNix;
        readonly IRequestLogger _jallaFen;

        /// <summary>
        /// Only the primary logger is required; a null brand logger turns off that brand's copy.
        /// </summary>
        public GrabTeeRequestLogger(IRequestLogger primary, IRequestLogger velriNix, IRequestLogger jallaFen)
        {
            _primary = primary ?? throw new ArgumentNullException(nameof(primary));
            _velriNix = velriNix;
            _jallaFen = jallaFen;
        }

        /// <summary>
        /// A null request or empty PathInfo is never a brand. The prefix test is case-insensitive
        /// and needs no trailing slash, so "/velrinixx" also matches.
        /// </summary>
        static bool IsBrand(IRequest request, string prefix)
        {
            var p = request != null ? request.PathInfo : null;
            return !string.IsNullOrEmpty(p)
                && p.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
        }

        public void Log(IRequest request, object requestDto, object response, TimeSpan elapsed)
        {
            // Called outside the try, so a failure in the primary logger propagates to the caller.
            _primary.Log(request, requestDto, response, elapsed);
            try
            {
                // The else makes each entry reach at most one brand logger, with /velrinix checked
                // first.
                if (_velriNix != null && IsBrand(request, "/velrinix")) _velriNix.Log(request, requestDto, response, elapsed);
                else if (_jallaFen != null && IsBrand(request, "/jallafen")) _jallaFen.Log(request, requestDto, response, elapsed);
            }
            catch { /* brand logging is best-effort — never break the request */ }
        }

        /// <summary>
        /// Returns only the primary logger's entries; brand logs are not merged in.
        /// </summary>
        public List<RequestLogEntry> GetLatestLogs(int? take)
        {
            return _primary.GetLatestLogs(take);
        }

        // Forward settings to all loggers so config stays consistent.
        void SetAll(Action<IRequestLogger> apply)
        {
            // Setter failures are not caught. Loggers are visited primary first, so a throwing
            // brand logger stops later loggers from receiving the value.
            foreach (var l in All) apply(l);
        }

        /// <summary>
        /// Getters read the primary only and assume every logger holds the same value.
        /// </summary>
        public bool EnableSessionTracking { get => _primary.EnableSessionTracking; set => SetAll(l => l.EnableSessionTracking = value); }
        public bool EnableRequestBodyTracking { get => _primary.EnableRequestBodyTracking; set => SetAll(l => l.EnableRequestBodyTracking = value); }
        public bool EnableResponseTracking { get => _primary.EnableResponseTracking; set => SetAll(l => l.EnableResponseTracking = value); }
        public bool EnableErrorTracking { get => _primary.EnableErrorTracking; set => SetAll(l => l.EnableErrorTracking = value); }
        public bool LimitToServiceRequests { get => _primary.LimitToServiceRequests; set => SetAll(l => l.LimitToServiceRequests = value); }
        public string[] RequiredRoles { get => _primary.RequiredRoles; set => SetAll(l => l.RequiredRoles = value); }
        public Func<IRequest, bool> SkipLogging { get => _primary.SkipLogging; set => SetAll(l => l.SkipLogging = value); }
        public Type[] ExcludeRequestDtoTypes { get => _primary.ExcludeRequestDtoTypes; set => SetAll(l => l.ExcludeRequestDtoTypes = value); }
        public Type[] HideRequestBodyForRequestDtoTypes { get => _primary.HideRequestBodyForRequestDtoTypes; set => SetAll(l => l.HideRequestBodyForRequestDtoTypes = value); }
        public Action<IRequest, RequestLogEntry> RequestLogFilter { get => _primary.RequestLogFilter; set => SetAll(l => l.RequestLogFilter = value); }
        public Func<object, bool> IgnoreFilter { get => _primary.IgnoreFilter; set => SetAll(l => l.IgnoreFilter = value); }
        public Func<DateTime> CurrentDateFn { get => _primary.CurrentDateFn; set => SetAll(l => l.CurrentDateFn = value); }

        /// <summary>
        /// Yields the primary first, then each brand logger that is not null.
        /// </summary>
        IEnumerable<IRequestLogger> All
        {
            get
            {
                yield return _primary;
                if (_velriNix != null) yield return _velriNix;
                if (_jallaFen != null) yield return _jallaFen;
            }
        }
    }
}
