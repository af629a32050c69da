/*
 * A plain data holder with no logic: string fields plus two DateTime stamps. It carries the
 * ServiceStack DataAnnotations namespace but applies no attributes, so any mapping uses the class
 * and property names as they stand.
 */
using ServiceStack.DataAnnotations;
using System;


namespace SelreVik.ServiceModel.Types
{
	public class AcAccountChart
	{

		public string AcAccountChartID { get; set; }
	    public string AcCompanyID { get; set; }
		public string AccountNo { get; set; }
		public string AccountDesc { get; set; }
		public string ParentAccountNo { get; set; }
		public string AcAccountTypeID { get; set; }
		public string AcAccountSpecialTypeID { get; set; }
		public string NodeOrderNo { get; set; }
		public string CreateBy { get; set; }
		/// <summary>
		/// CreateDate and EditDate are non-nullable, so an unset value reads as DateTime.MinValue
		/// rather than null.
		/// </summary>
		public DateTime CreateDate { get; set; }
		public string EditBy { get; set; }
		public DateTime EditDate { get; set; }
		public string Stamp { get; set; }
		public string AcTaxID { get; set; }
		public string AcCurrencyID { get; set; }
		public string AcTaxIDSST { get; set; }
		public string AcEInvoiceItemTaxTypeID { get; set; }
		public string AcEInvoiceItemClassificationID { get; set; }


	}
}
