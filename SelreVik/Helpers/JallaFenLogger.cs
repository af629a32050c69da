using System;
using System.IO;

namespace SelreVik.Helpers
{
    /// <summary>
    /// Dedicated request/response file logger for JallaFen webhook traffic.
    /// Writes to <c>requestlogs/JallaFen/yyyy-MM/yyyy-MM-dd-jallafen.log</c>.
    /// </summary>
    public static class JallaFenLogger
    {
        private static readonly object _sync = new object();

        /// <summary>
        /// Same layout and retention as the VelriNix logger. Only the brand folder and file suffix
        /// differ.
        /// </summary>
        private static string BrandDirectory => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "requestlogs", "JallaFen");
        private static string LogDirectory => Path.Combine(BrandDirectory, DateTime.Now.ToString("yyyy-MM"));

        private static void PurgeOldLogs()
        {
            RequestLogRetention.PurgeBrandFolder(BrandDirectory);
        }

        public static string NewCorrelationId()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        public static void Log(string correlationId, string message)
        {
            try
            {
                string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{correlationId ?? "-"}] {message}{Environment.NewLine}";
                // One lock guards purge and append, so concurrent webhook lines stay whole. The
                // purge does real work at most once a day.
                lock (_sync)
                {
                    PurgeOldLogs();
                    Directory.CreateDirectory(LogDirectory);
                    // The file name is taken from the clock again, so a write just after midnight
                    // starts the next day's file.
                    string file = Path.Combine(LogDirectory, $"{DateTime.Now:yyyy-MM-dd}-jallafen.log");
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
