/*
 * Lays out values the caller has already computed as fixed-format remark lines. Nothing is
 * calculated here.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SelreVik.ServiceInterface.Engines
{
    /// <summary>
    /// Builds the Remark 1 text of a meter-reading invoice line: what was billed, for which period,
    /// and how the charged copies were counted.
    /// </summary>
    public static class MeterRemarkFormatter
    {
        public static string BuildMeterLineRemark(string stockDescription, string meterTypeId, string stockNotes,
            DateTime periodFrom, DateTime periodTo, int newMeter, int lastMeter, int printed,
            decimal spoilPercent, int spoile, int balanceAfterSpoil, int minCopies, int totalCharge, int calculationMethod)
        {
            // Invariant culture keeps the output the same on every server, so 2.5 prints as "2.5"
            // and never as "2,5".
            var inv = CultureInfo.InvariantCulture;
            // Dates print day first. The spoil percent drops trailing zeros: 3.00 prints "3", 2.50
            // prints "2.5", and 1.234 rounds to "1.23".
            var lines = new List<string>
            {
                string.Format(inv, "{0} ({1})", stockDescription, meterTypeId),
                string.Format(inv, "Billing period: {0:dd/MM/yyyy} - {1:dd/MM/yyyy}", periodFrom, periodTo),
                string.Format(inv, "Current meter: {0}  Previous meter: {1}  Printed: {2}", newMeter, lastMeter, printed),
                string.Format(inv, "Spoilage {0:0.##}%: {1}  Balance: {2}", spoilPercent, spoile, balanceAfterSpoil),
                string.Format(inv, "Minimum copies: {0}  Charged copies: {1}  (method {2})", minCopies, totalCharge, calculationMethod)
            };
            // Notes that are null, empty or only whitespace add no line. Other notes are trimmed
            // and come last.
            if (!string.IsNullOrWhiteSpace(stockNotes)) lines.Add(stockNotes.Trim());
            // Lines are joined with the server's own newline sequence.
            return string.Join(Environment.NewLine, lines);
        }
    }
}
