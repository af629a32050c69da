/*
 * Holds an optional start and end as TimeSpan values, and either one stays null when not set.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System;
using System.ComponentModel.DataAnnotations;
using SelreVik.ServiceModel.Types.SubsidiaryCompany;

namespace SelreVik.ServiceModel
{
    public class VelriNixTimeRange
    {
        public TimeSpan? Start { get; set; }

        public TimeSpan? End { get; set; }
    }
}
