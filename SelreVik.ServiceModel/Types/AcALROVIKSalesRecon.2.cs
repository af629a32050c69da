/*
 * Holds one sales reconciliation record for a location and document date. It carries a transaction
 * count, total quantity and total amount for each of the three groups C1, C2 and C3, plus request,
 * response and audit fields. [DataContract] limits serialization to members marked [DataMember],
 * and every property here is marked, so all of them are serialized. The constructor presets
 * HasResponse and Stamp, so a record built in code starts with those values before any caller sets
 * them.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack.DataAnnotations;
using ServiceStack;

namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public class AcALROVIKSalesRecon
    {
        /// <summary>
        /// [PrimaryKey] marks this string as the table key for ServiceStack's OrmLite; IsRequired
        /// in ApiMember only documents the field and does not validate it.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "ALROVIK Sales Recon ID", IsRequired = true)]
        [PrimaryKey]
        public string AcALROVIKSalesReconID { get; set; }

        [DataMember]
        [ApiMember(Description = "Location ID", IsRequired = true)]
        public string AcLocationID { get; set; }

        /// <summary>
        /// Non-nullable, so an unset value is DateTime.MinValue rather than null.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Document Date", DataType = "DATE", IsRequired = true)]
        public DateTime DocumentDate { get; set; }

        [DataMember]
        [ApiMember(Description = "ALROVIK Sales Capture", IsRequired = true)]
        public string ALROVIK_SalesCapture { get; set; }

        /// <summary>
        /// Each of the three groups repeats the same three figures: a whole-number count, and a
        /// quantity and an amount as decimals.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "C1 Transaction Count", IsRequired = true)]
        public int ALROVIK_C1TransCnt { get; set; }

        [DataMember]
        [ApiMember(Description = "C1 Total Quantity", IsRequired = true)]
        public decimal ALROVIK_C1TotalQty { get; set; }

        [DataMember]
        [ApiMember(Description = "C1 Total Amount", IsRequired = true)]
        public decimal ALROVIK_C1TotalAmt { get; set; }

        [DataMember]
        [ApiMember(Description = "C2 Transaction Count", IsRequired = true)]
        public int ALROVIK_C2TransCnt { get; set; }

        [DataMember]
        [ApiMember(Description = "C2 Total Quantity", IsRequired = true)]
        public decimal ALROVIK_C2TotalQty { get; set; }

        [DataMember]
        [ApiMember(Description = "C2 Total Amount", IsRequired = true)]
        public decimal ALROVIK_C2TotalAmt { get; set; }

        [DataMember]
        [ApiMember(Description = "C3 Transaction Count", IsRequired = true)]
        public int ALROVIK_C3TransCnt { get; set; }

        [DataMember]
        [ApiMember(Description = "C3 Total Quantity", IsRequired = true)]
        public decimal ALROVIK_C3TotalQty { get; set; }

        [DataMember]
        [ApiMember(Description = "C3 Total Amount", IsRequired = true)]
        public decimal ALROVIK_C3TotalAmt { get; set; }

        [DataMember]
        [ApiMember(Description = "Request By")]
        public string RequestBy { get; set; }

        /// <summary>
        /// The request and response timestamps are nullable and can be absent, unlike CreateDate
        /// and EditDate, which always hold a value.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Request Date", DataType = "DATETIME")]
        public DateTime? RequestDate { get; set; }

        [DataMember]
        [ApiMember(Description = "Request Date Time", DataType = "DATETIME")]
        public DateTime? RequestDateTime { get; set; }

        /// <summary>
        /// A string flag rather than a bool; the constructor sets it to "Y".
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Has Response", IsRequired = true)]
        public string HasResponse { get; set; }

        [DataMember]
        [ApiMember(Description = "Response Date", DataType = "DATETIME")]
        public DateTime? ResponseDate { get; set; }

        [DataMember]
        [ApiMember(Description = "Response Date Time", DataType = "DATETIME")]
        public DateTime? ResponseDateTime { get; set; }

        [DataMember]
        [ApiMember(Description = "Create By", IsRequired = true)]
        public string CreateBy { get; set; }

        [DataMember]
        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        public DateTime CreateDate { get; set; }

        [DataMember]
        [ApiMember(Description = "Edit By", IsRequired = true)]
        public string EditBy { get; set; }

        [DataMember]
        [ApiMember(Description = "Edit Date", DataType = "DATETIME", IsRequired = true)]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// Set to 0 by the constructor, which matches an int's default value.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Stamp", IsRequired = true)]
        public int Stamp { get; set; }

        public AcALROVIKSalesRecon()
        {
            HasResponse = "Y";
            Stamp = 0;
        }
    }
}
