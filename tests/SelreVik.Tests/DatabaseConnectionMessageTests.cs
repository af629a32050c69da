/*
 * Checks which plain-language summary DatabaseConnectionMessage.Summarize picks for raw connection
 * error texts: a network failure, a refused login, a timeout, a database that cannot be opened,
 * and null details, which get the generic wording.
 */
using Xunit;

namespace SelreVik.Tests
{
    public class DatabaseConnectionMessageTests
    {
        [Theory]
        [InlineData("A network-related error occurred (provider: SQL Network Interfaces, error: 26)", "could not be found")]
        [InlineData("Login failed for user 'sa'.", "rejected the login")]
        [InlineData("Connection Timeout Expired. The timeout period elapsed", "timed out")]
        [InlineData("Cannot open database \"Acc\" requested by the login.", "could not be opened")]
        [InlineData(null, "could not be completed")]
        public void Summarize_picks_the_message_for_each_failure(string details, string expected)
        {
            Assert.Contains(expected, DatabaseConnectionMessage.Summarize(details));
        }

        [Fact]
        public void Summarize_prefers_login_over_timeout()
        {
            // The text holds both "login failed" and "timeout", so the result shows that the login
            // check wins over the timeout check.
            Assert.Contains("rejected the login", DatabaseConnectionMessage.Summarize("login failed after timeout"));
        }
    }
}
