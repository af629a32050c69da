using System;
using System.Text;

namespace SelreVik.ServiceInterface.Helpers
{
    /// <summary>
    /// Example: " +60 (12) 345-6789 " becomes "+60123456789".
    /// </summary>
    public static class ContactNumberSanitizerHelper
    {
        /// <summary>
        /// Sanitizes a phone string to at most 20 characters.
        /// Returns defaultValue if the result is empty after stripping invalid chars.
        /// </summary>
        public static string SanitizePhone20(string input, string defaultValue = "0000000000")
        {
            if (string.IsNullOrWhiteSpace(input))
                return defaultValue;

            string s = input.Trim();

            // Keep digits, and allow leading + only (we'll strip extra +)
            var sb = new StringBuilder(s.Length);

            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];

                if (char.IsDigit(c))
                    sb.Append(c);
                else if (c == '+' && sb.Length == 0)
                    sb.Append(c);
                // everything else drops
            }

            string cleaned = sb.ToString();

            // Input made only of separators returns defaultValue, but a lone "+" returns "+".
            if (cleaned.Length == 0)
                return defaultValue;

            // Enforce 20 chars max
            if (cleaned.Length > 20)
                cleaned = cleaned.Substring(0, 20);

            return cleaned;
        }
    }
}
