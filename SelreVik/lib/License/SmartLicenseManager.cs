/*
 * Holds the license state, which is read once at construction. Five flags come from the license
 * reader, and the mode is Licensed only when all five are true, otherwise Evaluation. Calling
 * ReadLicense again refreshes the flags and the mode together. The error report adds one line per
 * false flag and an evaluation notice when any flag is false, so for a fully licensed install it
 * holds only its header.
 */
using System.Text;

namespace SelreVik.lib.License
{
	public class SmartLicenseManager : ISmartLicenseManager
	{
		public bool IsLicensed { get; set; }
		public bool HasCoverSubscribe { get; set; }
		public bool IsCoverIsActive { get; set; }
		public bool HasGalsaRoWebAPISubscribe { get; set; }
		public bool IsGalsaRoWebAPIIsActive { get; set; }
		public SmartLicenseMode LicenseMode { get; set; }

		public SmartLicenseManager()
		{
			ReadLicense();
		}

		//Main Method

		public void ReadLicense()
		{
			ReadLicenseWebAPIReader();
			// The mode is derived from the flags, so it must be set after they are read; the other
			// order would compute it from stale flags.
			SetLicenseMode();
		}

		/*Summary: Check GalsaRo Web API licensing status
		 * 
		 * Param:	none
		 * Return:	StringBuilder object with appended condition (empty if no error)
		 */
		public StringBuilder PrintLicenseInfoError()
		{
			StringBuilder errorMessageBuilder = new StringBuilder();

			errorMessageBuilder.AppendLine("GalsaRo Web API license info:");
			errorMessageBuilder.AppendLine();

			if (!IsLicensed)
			{
				errorMessageBuilder.AppendLine("- License file do not have GalsaRo license.");
			}
			if (!HasCoverSubscribe)
			{
				errorMessageBuilder.AppendLine("- Invalid Cover.");
			}
			if (!IsCoverIsActive)
			{
				errorMessageBuilder.AppendLine("- Cover is expired.");
			}
			if (!HasGalsaRoWebAPISubscribe)
			{
				errorMessageBuilder.AppendLine("- GalsaRo Web API not subscribed.");
			}
			if (!IsGalsaRoWebAPIIsActive)
			{
				errorMessageBuilder.AppendLine("- GalsaRo Web API expired.");
			}
			// This is the same condition as the evaluation branch of SetLicenseMode, so the notice
			// matches the mode set by the last read unless the flags were changed since.
			if (
				!IsLicensed
				|| !HasCoverSubscribe
				|| !IsCoverIsActive
				|| !HasGalsaRoWebAPISubscribe
				|| !IsGalsaRoWebAPIIsActive)        //Print Notice of evaluation mode
			{
				errorMessageBuilder.AppendLine();
				errorMessageBuilder.AppendLine("API Program will now run in evaluation mode. A limited amount of transactions will be processed by the API.");
			}

			return errorMessageBuilder;
		}

		//Internal actions
		private void ReadLicenseWebAPIReader()
		{
			// A fresh reader is created on each read, and each flag comes from its own check on
			// that reader.
			var licenseReader = new SmartLicenseWebAPIReader();
			IsLicensed = licenseReader.IsLicenseActive();
			HasCoverSubscribe = licenseReader.CheckCoverIsSubscribe();
			IsCoverIsActive = licenseReader.CheckCoverIsActive();
			HasGalsaRoWebAPISubscribe = licenseReader.CheckGalsaRoWebAPIIsSubscribed();
			IsGalsaRoWebAPIIsActive = licenseReader.CheckGalsaRoWebAPIIsActive();
		}

		private void SetLicenseMode()
		{
			if (
				IsLicensed
				&& HasCoverSubscribe
				&& IsCoverIsActive
				&& HasGalsaRoWebAPISubscribe
				&& IsGalsaRoWebAPIIsActive
				)        //all are OK.
			{
				LicenseMode = SmartLicenseMode.Licensed;
			}
			else
			{
				LicenseMode = SmartLicenseMode.Evaluation;
			}
		}
	}
}
