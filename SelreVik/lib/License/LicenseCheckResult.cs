namespace SelreVik.lib.License
{
    /// <summary>
    /// One of the five licence conditions, as one row of the licence status dialog.
    /// </summary>
    public class LicenseCheckResult
    {
        public string Name { get; set; }
        public bool Passed { get; set; }
        public string Detail { get; set; }
    }
}
