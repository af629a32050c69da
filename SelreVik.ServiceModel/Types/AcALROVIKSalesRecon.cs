/*
 * Describes one sales reconciliation record for a location and document date. It carries three
 * sets of transaction count, total quantity and total amount under the C1, C2 and C3 prefixes,
 * plus request, response and audit fields. The class holds data only: DataContract and DataMember
 * mark every property for serialization, ApiMember feeds ServiceStack's API metadata, and
 * PrimaryKey tells OrmLite which column identifies a row. No member is computed from another, so
 * the counts and totals hold exactly what the caller assigns.
 */
using System;
using ServiceStack;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public class AcALROVIKSalesRecon
    {
        /// <summary>
        /// Objects made with new start with HasResponse set to "Y" and Stamp set to 0, so a caller
        /// that wants another response state must overwrite HasResponse after construction.
        /// </summary>
        public AcALROVIKSalesRecon()
        {
            HasResponse = "Y";
            Stamp = 0;
        }

        /// <summary>
        /// The string ID is the OrmLite primary key, so two records with the same ID address the
        /// same row; nothing here generates it, so the caller must supply it before saving.
        /// </summary>
        [ApiMember(Description = "ALROVIK Sales Recon ID", IsRequired = true), PrimaryKey]
        [DataMember]
        public string AcALROVIKSalesReconID { get; set; }

        [ApiMember(Description = "Location ID", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }

         /// <summary>
         /// DataType DATE in the metadata is descriptive text only; the property is a full
         /// DateTime, so any time part a caller sets travels with it.
         /// </summary>
         [ApiMember(Description = "Document Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        [ApiMember(Description = "ALROVIK Sales Capture", IsRequired = true)]
        [DataMember]
        public string ALROVIK_SalesCapture { get; set; }

        /// <summary>
        /// Each of the C1, C2 and C3 groups pairs an int count with decimal quantity and amount
        /// totals; the count tops out at int.MaxValue (2,147,483,647), while the decimal totals
        /// keep fractional values such as 12.5.
        /// </summary>
        [ApiMember(Description = "C1 Transaction Count", IsRequired = true)]
        [DataMember]
        public int ALROVIK_C1TransCnt { get; set; }

        [ApiMember(Description = "C1 Total Quantity", IsRequired = true)]
        [DataMember]
        public Decimal ALROVIK_C1TotalQty { get; set; }

        [ApiMember(Description = "C1 Total Amount", IsRequired = true)]
        [DataMember]
        public Decimal ALROVIK_C1TotalAmt { get; set; }

        [ApiMember(Description = "C2 Transaction Count", IsRequired = true)]
        [DataMember]
        public int ALROVIK_C2TransCnt { get; set; }

        [ApiMember(Description = "C2 Total Quantity", IsRequired = true)]
        [DataMember]
        public Decimal ALROVIK_C2TotalQty { get; set; }

        [ApiMember(Description = "C2 Total Amount", IsRequired = true)]
        [DataMember]
        public Decimal ALROVIK_C2TotalAmt { get; set; }

        [ApiMember(Description = "C3 Transaction Count", IsRequired = true)]
        [DataMember]
        public int ALROVIK_C3TransCnt { get; set; }

        [ApiMember(Description = "C3 Total Quantity", IsRequired = true)]
        [DataMember]
        public Decimal ALROVIK_C3TotalQty { get; set; }

        [ApiMember(Description = "C3 Total Amount", IsRequired = true)]
        [DataMember]
        public Decimal ALROVIK_C3TotalAmt { get; set; }

        [ApiMember(Description = "Request By")]
        [DataMember]
        public string RequestBy { get; set; }

        /// <summary>
        /// The request and response timestamps are nullable, so they stay null until set, unlike
        /// CreateDate and EditDate, which fall back to DateTime.MinValue when left unassigned.
        /// </summary>
        [ApiMember(Description = "Request Date", DataType = "DATETIME")]
        [DataMember]
        public DateTime? RequestDate { get; set; }

        [ApiMember(Description = "Request Date Time", DataType = "DATETIME")]
        [DataMember]
        public DateTime? RequestDateTime { get; set; }

        [ApiMember(Description = "Has Response", IsRequired = true)]
        [DataMember]
        public string HasResponse { get; set; }

        [ApiMember(Description = "Response Date", DataType = "DATETIME")]
        [DataMember]
        public DateTime? ResponseDate { get; set; }

        [ApiMember(Description = "Response Date Time", DataType = "DATETIME")]
        [DataMember]
        public DateTime? ResponseDateTime { get; set; }

        /// <summary>
        /// IsRequired on ApiMember documents the contract only; no code in this class checks it, so
        /// an empty CreateBy or an unset EditDate passes through unchanged.
        /// </summary>
        [ApiMember(Description = "Create By", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }

        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(Description = "Edit By", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(Description = "Edit Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        [ApiMember(Description = "Stamp", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }

    }
}
