/*
 * Holds a start and an end as TimeSpan values, either of which may be null.
 */
using ServiceStack;
using System;

namespace SelreVik.ServiceModel
{
    public class TimeRange
    {
        public TimeRange() {}
        
        public TimeSpan? Start { get; set; }
        public TimeSpan? End { get; set; }
    }
}
