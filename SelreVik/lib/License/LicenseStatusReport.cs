/*
 * Builds a snapshot that pairs a new SmartLicenseManager's reading of the licence with the mode of
 * the manager the running service holds. Read fills the fields once and turns each licence flag
 * into a named pass/fail check through Add. ToClipboardText then prints those fields and checks in
 * that same order.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SelreVik.lib.License
{
    /// <summary>
    /// A fresh read of the licence file set beside the mode the running service enforces.
    /// </summary>
    public class LicenseStatusReport
    {
        /// <summary>
        /// Set to Evaluation when the manager cannot be constructed, so Read always leaves a value
        /// here.
        /// </summary>
        public SmartLicenseMode CurrentMode { get; set; }
        public bool ProductActivated { get; set; }
        public string RegisteredTo { get; set; }
        /// <summary>
        /// Null when Read got no running manager; ToClipboardText then prints the service as not
        /// running.
        /// </summary>
        public SmartLicenseMode? EnforcedMode { get; set; }
        public bool RestartRequired { get; set; }
        /// <summary>
        /// Message of the exception thrown while constructing the manager; stays null when
        /// construction succeeds.
        /// </summary>
        public string ReadError { get; set; }
        public List<LicenseCheckResult> Checks { get; } = new List<LicenseCheckResult>();

        /// <summary>
        /// enforced is the manager the running service resolved at start, or null when the service is not running.
        /// </summary>
        public static LicenseStatusReport Read(ISmartLicenseManager enforced)
        {
            var report = new LicenseStatusReport();
            ISmartLicenseManager current;
            // A failing constructor is caught and recorded rather than thrown, so the report is
            // still built, in Evaluation mode and with no checks.
            try
            {
                current = new SmartLicenseManager();
            }
            catch (Exception ex)
            {
                report.ReadError = ex.Message;
                current = null;
            }

            if (current != null)
            {
                report.CurrentMode = current.LicenseMode;
                report.ProductActivated = current.IsLicensed;
                report.Add("GalsaRo license", current.IsLicensed, "The license file holds an activated GalsaRo license.", "The license file does not have a GalsaRo license.");
                report.Add("Cover subscription", current.HasCoverSubscribe, "The license includes a cover subscription.", "Invalid cover.");
                report.Add("Cover active", current.IsCoverIsActive, "The cover has not expired.", "The cover is expired.");
                report.Add("GalsaRo Web API subscription", current.HasGalsaRoWebAPISubscribe, "GalsaRo Web API is subscribed.", "GalsaRo Web API is not subscribed.");
                report.Add("GalsaRo Web API active", current.IsGalsaRoWebAPIIsActive, "GalsaRo Web API has not expired.", "GalsaRo Web API is expired.");
            }
            else
            {
                report.CurrentMode = SmartLicenseMode.Evaluation;
            }

            if (enforced != null)
            {
                report.EnforcedMode = enforced.LicenseMode;
                // Compares against CurrentMode, which is Evaluation after a read error, so a
                // service running in any other mode then reports a restart.
                report.RestartRequired = enforced.LicenseMode != report.CurrentMode;
            }

            return report;
        }

        private void Add(string name, bool passed, string passDetail, string failDetail)
        {
            Checks.Add(new LicenseCheckResult { Name = name, Passed = passed, Detail = passed ? passDetail : failDetail });
        }

        public string ToClipboardText()
        {
            var text = new StringBuilder();
            text.AppendLine("GalsaRo Web API license status");
            text.AppendLine("Mode: " + CurrentMode);
            if (!string.IsNullOrEmpty(RegisteredTo))
                text.AppendLine("Registered to: " + RegisteredTo);
            // Checks are numbered from 1 in the order Read added them, e.g. "1. GalsaRo license:
            // pass - The license file holds an activated GalsaRo license."
            for (int i = 0; i < Checks.Count; i++)
                text.AppendLine(string.Format("{0}. {1}: {2} - {3}", i + 1, Checks[i].Name, Checks[i].Passed ? "pass" : "fail", Checks[i].Detail));
            text.AppendLine("Service: " + (EnforcedMode.HasValue ? EnforcedMode.Value + " mode" : "not running") + (RestartRequired ? " (restart required)" : ""));
            if (!string.IsNullOrEmpty(ReadError))
                text.AppendLine("Read error: " + ReadError);
            return text.ToString();
        }
    }
}
