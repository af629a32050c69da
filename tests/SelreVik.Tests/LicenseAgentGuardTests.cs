/*
 * Checks that a child process started between LicenseAgentGuard.Initialize and Adopt is ended by
 * TerminateOwned within ten seconds.
 */
using System.Diagnostics;
using SelreVik.lib.License;
using Xunit;

namespace SelreVik.Tests
{
    public class LicenseAgentGuardTests
    {
        [Fact]
        public void TerminateOwned_ends_the_adopted_child_processes()
        {
            LicenseAgentGuard.Initialize();
            var agent = Process.Start(new ProcessStartInfo("sleep", "60") { UseShellExecute = false });
            LicenseAgentGuard.Adopt();
            LicenseAgentGuard.TerminateOwned();
            Assert.True(agent.WaitForExit(10000));
        }
    }
}
