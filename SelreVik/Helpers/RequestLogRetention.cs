using System;
using System.Collections.Generic;
using System.IO;

namespace SelreVik.Helpers
{
    /// <summary>
    /// Self-healing purge of each per-brand request-log folder (VelriNix / JallaFen).
    /// Every logger writes into <c>requestlogs/&lt;BRAND&gt;/YYYY-MM/</c>, and
    /// without retention each webhook request grows the tree forever. Runs on the
    /// logger's first write of a day and deletes <c>*.log</c> / <c>*.csv</c> files that
    /// fall outside the last <see cref="RetentionDays"/> calendar days, then removes now-empty
    /// month folders.
    /// </summary>
    internal static class RequestLogRetention
    {
        internal const int RetentionDays = 15;

        private static readonly object _sync = new object();
        /// <summary>
        /// Keyed by folder path, case-insensitive. It lives in memory only, so a process restart
        /// allows one more purge that day.
        /// </summary>
        private static readonly Dictionary<string, DateTime> _lastPurgeDate = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);

        internal static void PurgeBrandFolder(string brandDirectory)
        {
            try
            {
                if (string.IsNullOrEmpty(brandDirectory)) return;
                var today = DateTime.Now.Date;
                lock (_sync)
                {
                    // Cheap gate: one real purge per brand folder per calendar day.
                    if (_lastPurgeDate.TryGetValue(brandDirectory, out var last) && last == today)
                        return;
                    // The date is recorded before purging, so a purge that fails is not tried
                    // again until the next day.
                    _lastPurgeDate[brandDirectory] = today;
                }

                if (!Directory.Exists(brandDirectory)) return;
                // Keeps the last RetentionDays calendar days, today included.
                var cutoff = today.AddDays(-14);

                // Every subfolder is treated as a month folder. Age is judged by each file's
                // last-write time, not by any name.
                foreach (var monthDir in Directory.GetDirectories(brandDirectory))
                {
                    try
                    {
                        PurgePattern(monthDir, "*.log", cutoff);
                        PurgePattern(monthDir, "*.csv", cutoff);
                        // Removed only when nothing is left in it, subfolders included.
                        if (Directory.GetFileSystemEntries(monthDir).Length == 0)
                        {
                            Directory.Delete(monthDir);
                        }
                    }
                    catch { /* retention is opportunistic - never block a log write */ }
                }
            }
            catch { /* never let retention break the business flow */ }
        }

        private static void PurgePattern(string folder, string pattern, DateTime cutoff)
        {
            foreach (var file in Directory.GetFiles(folder, pattern))
            {
                try
                {
                    // Example: on day 20 the cutoff is day 6 at 00:00. A file last written on day
                    // 5 is deleted and one from day 6 is kept, which keeps days 6 to 20, i.e. 15
                    // days.
                    if (File.GetLastWriteTime(file) < cutoff) File.Delete(file);
                }
                catch { }
            }
        }
    }
}
