/*
 * Turns raw connection error text into one plain-language hint for the user. Summarize checks the
 * text against four groups of fragments in a fixed order and returns the message of the first
 * group that matches, or a generic message if none does. ContainsAny does the matching for each
 * group.
 */
using System;

namespace SelreVik
{
    internal static class DatabaseConnectionMessage
    {
        public static string Summarize(string technicalDetails)
        {
            // Null input becomes empty text, which matches no fragment and so yields the generic
            // message.
            var details = technicalDetails ?? string.Empty;

            // The first matching group wins, so text containing both "server was not found" and
            // "timeout" gets the not-found message.
            if (ContainsAny(details,
                "error: 26",
                "server was not found",
                "server/instance specified"))
            {
                return "SQL Server could not be found or reached. Check the server/instance name, network connection, and SQL Server remote-access settings.";
            }

            if (ContainsAny(details,
                "login failed",
                "error: 18456"))
            {
                return "SQL Server rejected the login. Check the username and password, or verify the Windows Authentication setting.";
            }

            if (ContainsAny(details,
                "timeout",
                "timed out",
                "error: -2"))
            {
                return "The connection timed out. Check that SQL Server is running and reachable from this computer.";
            }

            if (ContainsAny(details,
                "cannot open database",
                "error: 4060"))
            {
                return "SQL Server was reached, but the selected database could not be opened. Check the database name and account access.";
            }

            return "The database connection could not be completed. Check the server, database, network, and login settings.";
        }

        private static bool ContainsAny(string value, params string[] terms)
        {
            foreach (var term in terms)
            {
                // The ordinal ignore-case search makes "Login Failed" match "login failed", and
                // the fragment may appear anywhere in the text.
                if (value.IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
