/*
 * Maps a reduced set of AcSupPaymentPay columns for OrmLite: payment number, item number, payment
 * method, reference, remark and amount. The ApiMember attributes only feed ServiceStack's API
 * metadata, so their DataType and IsRequired values neither change the C# types nor enforce
 * anything at runtime.
 */
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Reads and writes the AcSupPaymentPay table with fewer columns; AcSupPaymentMID and ItemNo
    /// are both marked PrimaryKey, so OrmLite keys each row on the pair.
    /// </summary>
    [Alias("AcSupPaymentPay")]
    public class AcSupOtherPaymentPaySimple
    {
        [ApiMember(Description = "Payment Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public string AcSupPaymentMID { get; set; }

        /// <summary>
        /// Because of the composite key, ItemNo only has to be unique within one AcSupPaymentMID:
        /// payment P1 can have items 1 and 2 while P2 also has an item 1.
        /// </summary>
        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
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
