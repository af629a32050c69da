/*
 * Describes one item line of a supplier other-payment, which OrmLite maps onto the AcSupPaymentD
 * table. Each line joins its payment header through AcSupPaymentMID, which holds the header's key
 * value, and ItemNo numbers the lines within that payment. The ApiMember attributes only describe
 * the properties in the API metadata; nothing in the class checks lengths or required flags.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
	[Alias("AcSupPaymentD")]
	public class AcSupOtherPaymentDSimple
	{
        /// <summary>
        /// The key is a string that the caller supplies and this class does not generate, so two
        /// lines given the same ID clash on the primary key.
        /// </summary>
        [ApiMember(Description = "Record ID. Recommend use GUID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
		public string AcSupPaymentDID { get; set; }

        [ApiMember(Description = "Payment Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcSupPaymentMID { get; set; }

        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }

        [ApiMember(Description = "Item Account Number", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public string AccountNoItem { get; set; }

        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        [ApiMember(Description = "Item Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemAmount { get; set; }

        [ApiMember(Description = "E-Invoice Item Classification Code (Read-Only)", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceItemClassificationID { get; set; }

        [ApiMember(Description = "E-Invoice Item Tax Type Code (Read-Only)", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceItemTaxTypeID { get; set; }
    }
}
