/*
 * Describes one payment line of a customer other-receipt, giving the payment method, reference and
 * amount, and OrmLite maps it onto the AcCusReceiptPay table. Rows attach to their receipt header
 * through AcCusReceiptMID and are numbered by ItemNo.
 */
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
	/// <summary>
	/// No property carries [PrimaryKey], so OrmLite falls back to its naming convention: an Id
	/// property, otherwise the first property, here AcCusReceiptMID.
	/// </summary>
	[Alias("AcCusReceiptPay")]
	public class AcCusOtherReceiptPaySimple
	{
		[ApiMember(Description="Receipt Number", DataType="NVARCHAR(20)", IsRequired=true)]
		[DataMember]
		public string AcCusReceiptMID { get; set; }

		[ApiMember(Description="Item Number", DataType="INT", IsRequired=true)]
		[DataMember]
		public int ItemNo { get; set; }

        [ApiMember(Description = "Bill Payment Method ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcBillPaymentMethodID { get; set; }

        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ItemReferenceNumber { get; set; }

        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        [ApiMember(Description = "Item Currency Payment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyPaymentAmount { get; set; }
	}
}
