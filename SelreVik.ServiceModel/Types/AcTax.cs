/*
 * Holds one tax code definition: its rate, classification text and audit fields. DataContract
 * limits serialization to DataMember properties, and all of them have one. AcTaxEffectiveAs rows
 * point back to AcTaxID and carry their own TaxPercent and AcSystemTaxID for a date range.
 */
using System.Runtime.Serialization;
using ServiceStack;
using System;
using ServiceStack.DataAnnotations;
using System.ComponentModel.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public class AcTax
    {
        /// <summary>
        /// The Key attribute comes from System.ComponentModel.DataAnnotations rather than
        /// ServiceStack's PrimaryKey. It is the value that AcTaxEffectiveAs.AcTaxID refers to.
        /// </summary>
        [Key]
        [ApiMember(Description = "AcTaxID", IsRequired = true)]
        [DataMember]
        public string AcTaxID { get; set; }

        [ApiMember(Description = "AcTaxDesc", IsRequired = true)]
        [DataMember]
        public string AcTaxDesc { get; set; }

        [ApiMember(Description = "TaxOption", IsRequired = true)]
        [DataMember]
        public string TaxOption { get; set; }

        /// <summary>
        /// This is a single undated rate. AcTaxEffectiveAs rows also carry a TaxPercent per date
        /// range, and nothing in this class chooses between the two.
        /// </summary>
        [ApiMember(Description = "TaxPercent", IsRequired = true)]
        [DataMember]
        public decimal TaxPercent { get; set; }

        [ApiMember(Description = "TaxRemark")]
        [DataMember]
        public string TaxRemark { get; set; }

        [ApiMember(Description = "CreateBy")]
        [DataMember]
        public string CreateBy { get; set; }

        [ApiMember(Description = "CreateDate")]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(Description = "EditBy")]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(Description = "EditDate")]
        [DataMember]
        public DateTime EditDate { get; set; }

        [ApiMember(Description = "Stamp", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }

        [ApiMember(Description = "AcSystemTaxID", IsRequired = true)]
        [DataMember]
        public string AcSystemTaxID { get; set; }

        /// <summary>
        /// IsActive is a string rather than a bool, so callers compare its text; the type places no
        /// limit on its values.
        /// </summary>
        [ApiMember(Description = "IsActive", IsRequired = true)]
        [DataMember]
        public string IsActive { get; set; }

        [ApiMember(Description = "TaxType", IsRequired = true)]
        [DataMember]
        public string TaxType { get; set; }
    }
}
