using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace SelreVik.lib.License
{
    /// <summary>
    /// Keeps the licence agent processes that this program owns (child processes started while the licence is
    /// read) so that they end with the program instead of outliving it.
    /// </summary>
    internal static class LicenseAgentGuard
    {
        private static readonly List<Process> FOwned = new List<Process>();
        private static bool FInitialized;

        public static void Initialize()
        {
            lock (FOwned)
            {
                if (FInitialized) return;
                FInitialized = true;
                AppDomain.CurrentDomain.ProcessExit += delegate { TerminateOwned(); };
            }
        }

        /// <summary>
        /// Takes ownership of the running child processes of this program.
        /// </summary>
        public static void Adopt()
        {
            int self = Process.GetCurrentProcess().Id;
            foreach (Process process in Process.GetProcesses())
            {
                if (process.Id != self && ParentId(process.Id) == self)
                    lock (FOwned) FOwned.Add(process);
            }
        }

        public static void TerminateOwned()
        {
            lock (FOwned)
            {
                foreach (Process process in FOwned)
                {
                    try
                    {
                        if (!process.HasExited) process.Kill();
                    }
                    catch
                    {
                    }
                }
                FOwned.Clear();
            }
        }

        private static int ParentId(int pid)
        {
            // /proc/<pid>/stat: "pid (name) state ppid ..."; where there is no /proc no parent is known.
            try
            {
                string stat = File.ReadAllText("/proc/" + pid + "/stat");
                string[] fields = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
                return int.Parse(fields[1]);
            }
            catch
            {
                return -1;
            }
        }
    }
}
