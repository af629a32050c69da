/*
 * Checks the licence manager with no licence present: it must fall back to evaluation mode,
 * explain why in five "- " lines, and LicenseStatusReport must show the same five checks as
 * failed.
 */
using System.Linq;
using SelreVik.lib.License;
using Xunit;

namespace SelreVik.Tests
{
    public class LicenseTests
    {
        [Fact]
        public void Without_a_licence_the_manager_runs_in_evaluation_mode_with_five_reasons()
        {
            var manager = new SmartLicenseManager();
            Assert.Equal(SmartLicenseMode.Evaluation, manager.LicenseMode);
            string info = manager.PrintLicenseInfoError().ToString();
            // Only lines that begin with "- " count as reasons, so headings or other lines in the
            // text do not change the count.
            Assert.Equal(5, info.Split('\n').Count(l => l.StartsWith("- ")));
            Assert.Contains("evaluation mode", info);
        }

        [Fact]
        public void Status_report_lists_the_five_failed_checks_and_the_enforced_mode()
        {
            var report = LicenseStatusReport.Read(new SmartLicenseManager());
            Assert.Equal(5, report.Checks.Count);
            Assert.All(report.Checks, c => Assert.False(c.Passed));
            Assert.False(report.ProductActivated);
            Assert.Equal(SmartLicenseMode.Evaluation, report.EnforcedMode);
            Assert.False(report.RestartRequired);
            // With no manager at all the report has no enforced mode rather than a default one.
            Assert.Null(LicenseStatusReport.Read(null).EnforcedMode);
        }
    }
}
