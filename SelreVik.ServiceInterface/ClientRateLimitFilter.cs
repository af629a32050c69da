using System;
using System.Collections.Concurrent;
using ServiceStack;
using ServiceStack.Auth;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Per-client write throttle. Keys on the token session's UserAuthName,
    /// which is the caller's client ID (see AuthTokenService), so one chatty
    /// caller can't starve everything else sharing the instance.
    ///
    /// The counters are in-memory and per-instance.
    /// </summary>
    public class ClientRateLimitFilter
    {
        /// <summary>
        /// Counts per client in a fixed 60-second window, not a sliding one. The 101st request in a
        /// window is refused.
        /// </summary>
        private const int LimitPerMinute = 100;

        private class Window
        {
            public DateTime Start;
            public int Count;
        }

        /// <summary>
        /// Static, so one set of counters is shared by every filter instance in the process.
        /// Entries are never removed.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Window> _windows =
            new ConcurrentDictionary<string, Window>();

        public void Filter(IRequest req, IResponse res, object requestDto)
        {
            string clientKey = null;
            // Any failure reading the session leaves the request unthrottled.
            try
            {
                var session = req.GetSession() as AuthUserSession;
                // Only sessions built from a token are counted.
                if (session != null && session.IsAuthenticated && session.FromToken)
                    clientKey = session.UserAuthName;   // client ID (see AuthTokenService)
            }
            catch { }

            if (string.IsNullOrEmpty(clientKey))
                return;   // unauthenticated/unkeyed -> RequiredPermission still enforces role elsewhere

            var now = DateTime.UtcNow;
            // Under a race GetOrAdd may build two windows, but only one is stored and returned.
            // The lock then makes each client's reset and increment atomic.
            var window = _windows.GetOrAdd(clientKey, _ => new Window { Start = now, Count = 0 });

            lock (window)
            {
                // A new window starts at the first request after expiry, not on a clock boundary.
                if ((now - window.Start).TotalSeconds >= 60.0)
                {
                    window.Start = now;
                    window.Count = 0;
                }

                // Refused requests still count toward the window.
                window.Count++;
                if (window.Count > LimitPerMinute)
                {
                    // For example, a window started 45.3 s ago gives ceil(14.7) = 15. The floor of
                    // 1 keeps the header from ever saying 0.
                    int retryAfter = (int)Math.Ceiling(60.0 - (now - window.Start).TotalSeconds);
                    if (retryAfter < 1) retryAfter = 1;

                    res.AddHeader("Retry-After", retryAfter.ToString());
                    res.StatusCode = 429;
                    res.StatusDescription = "Too Many Requests";
                    // Ends the response here, so the service is not run for a throttled request.
                    res.EndRequest(skipHeaders: false);
                }
            }
        }
    }
}
