/*
 * Appends timestamped, correlation-tagged lines to a daily log file inside a monthly folder under
 * the application base directory, running the shared retention purge before each write.
 */
using System;
using System.IO;

namespace SelreVik.Helpers
{
    /// <summary>
    /// Dedicated request/response file logger for VelriNix webhook traffic and POS push attempts.
    /// Writes to <c>requestlogs/VelriNix/yyyy-MM/yyyy-MM-dd-velrinix.log</c>.
    /// </summary>
    public static class VelriNixLogger
    {
        /// <summary>
        /// Serializes purge, folder creation and append across threads in this process.
        /// </summary>
        private static readonly object _sync = new object();

        private static string BrandDirectory => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "requestlogs", "VelriNix");
        private static string LogDirectory => Path.Combine(BrandDirectory, DateTime.Now.ToString("yyyy-MM"));

        /// <summary>Applies the retention purge to this brand's log folder.</summary>
        private static void PurgeOldLogs()
        {
            RequestLogRetention.PurgeBrandFolder(BrandDirectory);
        }

        public static string NewCorrelationId()
        {
            // The N format gives 32 hex digits without hyphens; the first 12 are kept as a short
            // id.
            return Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        public static void Log(string correlationId, string message)
        {
            try
            {
                // Example line: 'yyyy-MM-dd HH:mm:ss.fff [id] message'. A null id is written as
                // '-'.
                string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{correlationId ?? "-"}] {message}{Environment.NewLine}";
                lock (_sync)
                {
                    PurgeOldLogs();
                    // The folder is created after the purge, which may delete an empty month
                    // folder, so the append has a target.
                    Directory.CreateDirectory(LogDirectory);
                    string file = Path.Combine(LogDirectory, $"{DateTime.Now:yyyy-MM-dd}-velrinix.log");
                    File.AppendAllText(file, line);
                }
            }
            catch
            {
                // logging must never break the business flow
            }
        }

        public static void LogException(string correlationId, string message, Exception ex)
        {
            Log(correlationId, $"{message} | EXCEPTION: {ex?.Message ?? "(null)"}{Environment.NewLine}{ex?.ToString()}");
        }
    }
}
