/*
 * Answers license questions by loading a license reader for each name in the product list and
 * stopping at the first name that gives a positive answer. Each check builds its own reader and
 * looks the product up by name before querying it. Checks therefore share no state and can be
 * called in any order. With the single listed name, each check is simply that product's answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelreVik.lib
{
	public class SmartLicenseWebAPIReader
	{
		/// <summary>
		/// Names are tried in order, and an empty list makes every check return false.
		/// </summary>
		List<string> _productList = new List<string>{
			"GalsaRo"
		};

		/**
		 * Check galsaro web api product is shown license ok.
		 */
		public bool IsLicenseActive()
		{
			bool hasActivate = false;

			//Loop all GalsaRoWebAPI products for license check.
			foreach(string productName in _productList)
			{
				//First run, read the license from the license file.
				var galsaRoWebApiReader = new SLR.SmartLicenseReader();
				ReadLicenseFile(galsaRoWebApiReader, productName);

				//Check if the license file have any product shown active.
				if(galsaRoWebApiReader.ProductIsActivate())
				{
					hasActivate = true;
				}

				if(hasActivate)
					break;
			}

			return hasActivate;
		}

		public bool CheckCoverIsSubscribe()
		{
			bool isSubscribed = false;

			//Loop all GalsaRoWebAPI products for license check.
			foreach(string productName in _productList)
			{
				//First run, read the license from the license file.
				var galsaRoWebApiReader = new SLR.SmartLicenseReader();
				ReadLicenseFile(galsaRoWebApiReader, productName);

				// Breaking on true keeps the first positive answer; otherwise the last product's
				// false answer stands.
				isSubscribed = galsaRoWebApiReader.CoverIsSubscribe();

				if(isSubscribed)
					break;
			}

			return isSubscribed;
		}

		public bool CheckCoverIsActive()
		{
			bool isActive = false;

			//Loop all GalsaRoWebAPI products for license check.
			foreach(string productName in _productList)
			{
				//First run, read the license from the license file.
				var galsaRoWebApiReader = new SLR.SmartLicenseReader();
				ReadLicenseFile(galsaRoWebApiReader, productName);

				// Any positive number of days left counts as active, so 1 is active and 0 is
				// expired.
				isActive = galsaRoWebApiReader.CoverDaysToExpire()> 0;

				if(isActive)
					break;
			}

			return isActive;
		}

		public bool CheckGalsaRoWebAPIIsSubscribed()
		{
			bool isSubscribed = false;

			//Loop all GalsaRoWebAPI products for license check.
			foreach(string productName in _productList)
			{
				//First run, read the license from the license file.
				var galsaRoWebApiReader = new SLR.SmartLicenseReader();
				ReadLicenseFile(galsaRoWebApiReader, productName);

				// Any value above zero counts as subscribed.
				isSubscribed = galsaRoWebApiReader.GalsaRo_Web_API() > 0;

				if(isSubscribed)
					break;
			}

			return isSubscribed;
		}

		public bool CheckGalsaRoWebAPIIsActive()
		{
			bool isActive = false;

			//Loop all GalsaRoWebAPI products for license check.
			foreach(string productName in _productList)
			{
				//First run, read the license from the license file.
				var galsaRoWebApiReader = new SLR.SmartLicenseReader();
				ReadLicenseFile(galsaRoWebApiReader, productName);

				// The expiry day itself still counts, because the comparison is against today at
				// midnight and an expiry anywhere on today passes.
				if (galsaRoWebApiReader.GalsaRo_Web_API_ExpiryDate() >= DateTime.Today)
				{
					isActive = true;
				}

				if(isActive)
					break;
			}

			return isActive;
		}

		private void ReadLicenseFile(SLR.SmartLicenseReader smartLicenseReader, string productName)
		{
			smartLicenseReader.FindLicenseByName(productName);
		}
	}
}
