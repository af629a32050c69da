using System;

namespace SelreVik.ServiceInterface.Engines
{
    /// <summary>
    /// Derives the billing period a reading date falls in from the machine's billing day: the
    /// period starts on that day of a month and ends the day before it recurs. A day past the end
    /// of a short month falls on its last day; a day below 1 means calendar months.
    /// </summary>
    public class BillingPeriodEngine
    {
        public BillingPeriod Derive(DateTime readingDate, int billingDay)
        {
            var date = readingDate.Date;
            if (billingDay < 1) billingDay = 1;
            var start = StartIn(date.Year, date.Month, billingDay);
            if (date < start)
            {
                var prev = date.AddMonths(-1);
                start = StartIn(prev.Year, prev.Month, billingDay);
            }
            var next = start.AddMonths(1);
            return new BillingPeriod { From = start, To = StartIn(next.Year, next.Month, billingDay).AddDays(-1) };
        }

        private static DateTime StartIn(int year, int month, int billingDay)
        {
            return new DateTime(year, month, Math.Min(billingDay, DateTime.DaysInMonth(year, month)));
        }
    }
}
