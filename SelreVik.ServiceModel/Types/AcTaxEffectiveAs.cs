/*
 * Records a tax rate that applies to one AcTax code between EffectiveFrom and EffectiveTo, along
 * with audit fields. Two read-only properties render those dates as text, and they are marked
 * Ignore so OrmLite does not map them to columns. Unlike AcTax, this class has no DataContract,
 * and its Stamp is a string while AcTax uses an int.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{             	
    public class AcTaxEffectiveAs 
    {
		[ApiMember(Description="",IsRequired=true)]
		[DataMember]
		public string AcTaxEffectiveAsID { get; set; }

		/// <summary>
		/// References tells OrmLite this column points at AcTax, so the table OrmLite creates gets
		/// a foreign key to the AcTax key.
		/// </summary>
		[References(typeof(AcTax))]
		[ApiMember(Description="AcTaxID",IsRequired=true)]
		[DataMember]
		public string AcTaxID { get; set; }

		[ApiMember(Description="Effective Date From",IsRequired=true)]
		[DataMember]
		public DateTime EffectiveFrom { get; set; }

        [ApiMember(Description = "Effective Date From (Formatted)", IsRequired = true)]
        [Ignore]
        public string EffectiveFromFormatted
        {
            get
            {
                // The custom format gives year-month-day with a 24-hour clock and seconds, with no
                // fractions or time zone. The colon stands for the current culture's time
                // separator, so the output can vary by culture; EffectiveToFormatted works the
                // same way.
                return EffectiveFrom.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }

		[ApiMember(Description="Effective Date To",IsRequired=true)]
		[DataMember]
		public DateTime EffectiveTo { get; set; }

        [ApiMember(Description = "Effective Date To (Formatted)", IsRequired = true)]
        [Ignore]
        public string EffectiveToFormatted
        {
            get
            {
                return EffectiveTo.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }

		[ApiMember(Description="Tax Percent",IsRequired=true)]
		[DataMember]
		public decimal TaxPercent { get; set; }

		[ApiMember(Description="AcSystemTaxID",IsRequired=true)]
		[DataMember]
		public string AcSystemTaxID { get; set; }

		[ApiMember(Description="CreateBy")]
		[DataMember]
		public string CreateBy { get; set; }

		[ApiMember(Description="CreateDate")]
		[DataMember]
		public DateTime CreateDate { get; set; }

		[ApiMember(Description="EditBy")]
		[DataMember]
		public string EditBy { get; set; }

		[ApiMember(Description="EditDate")]
		[DataMember]
		public DateTime EditDate { get; set; }

		[ApiMember(Description="Stamp",IsRequired=true)]
		[DataMember]
		public string Stamp { get; set; }

    }
}
