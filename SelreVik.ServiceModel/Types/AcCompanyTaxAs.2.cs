/*
 * A logic-free record holding an AcCompanyID, AcTaxID, AccountNo and MSICCode as strings with
 * create and edit stamps; only the two DateTime fields can never be null.
 */
using ServiceStack.DataAnnotations;
using System;


namespace SelreVik.ServiceModel.Types
{
	public class AcCompanyTaxAs
	{

		public string AcCompanyTaxAsID { get; set; }
		public string AcCompanyID { get; set; }
		public string AcTaxID { get; set; }
		public string AccountNo { get; set; }
		public string CreateBy { get; set; }
		public DateTime CreateDate { get; set; }
		public string EditBy { get; set; }
		public DateTime EditDate { get; set; }
		public string Stamp { get; set; }
		public string MSICCode { get; set; }

	}
}
