/*
 * Declares a license-manager contract with settable license and subscription flags, a mode, a read
 * call and an error-report builder, plus the three-state mode enum.
 */
namespace SelreVik.lib.License
{
    public interface ISmartLicenseManager
    {
        bool IsLicensed { get; set; }
        bool HasCoverSubscribe { get; set; }
        bool IsCoverIsActive { get; set; }
        bool HasGalsaRoWebAPISubscribe { get; set; }
        bool IsGalsaRoWebAPIIsActive { get; set; }
        SmartLicenseMode LicenseMode { get; set; }
        void ReadLicense();
        /// <summary>
        /// Returns a StringBuilder, which callers can append to or turn into text.
        /// </summary>
        System.Text.StringBuilder PrintLicenseInfoError();
    }

    public enum SmartLicenseMode
    {
        None,
        Licensed,
        Evaluation
    }
}
