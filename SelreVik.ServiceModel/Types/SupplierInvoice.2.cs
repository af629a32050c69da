/*
 * Describes a supplier invoice for storage and for the service API. The flat class maps onto the
 * AcSupInvoiceM table, and each field carries ApiMember metadata giving its description, SQL type
 * and whether it is required. The SupplierInvoice wrapper is a data contract that pairs one header
 * with its list of detail lines, so both are serialized together as a single document.
 */
using System;
using ServiceStack.DataAnnotations;
using System.Collections.Generic;
using System.Dynamic;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.Common;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Alias makes OrmLite read and write this class against the AcSupInvoiceM table instead of a
    /// table named after the class, so it shares rows with any other type mapped to that name.
    /// </summary>
    [Alias("AcSupInvoiceM")]
    public class AcSupInvoiceMSimple
    {
        [ApiMember(Description = "Invoice Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcSupInvoiceMID { get; set; }

        [ApiMember(Description = "Supplier ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcSupplierID { get; set; }

        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }

        /// <summary>
        /// This is the second property marked PrimaryKey in the class, alongside AcSupInvoiceMID.
        /// </summary>
        [ApiMember(Description = "Supplier Invoice Number", DataType = "NVARCHAR(40)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string SupplierInvoiceNumber { get; set; }

        /// <summary>
        /// DocumentDate and EditDate are non-nullable DateTime, so an unset value reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        [ApiMember(Description = "Invoice Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        /// <summary>
        /// Per the descriptions, the final amount is the net amount after the cent adjustment held
        /// in DocumentCentBalance; this class only stores the three values and neither computes nor
        /// checks that relation.
        /// </summary>
        [ApiMember(Description = "Net Amount. Before Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentNetAmount { get; set; }

        [ApiMember(Description = "Round Cent Adjustment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentCentBalance { get; set; }

        [ApiMember(Description = "Final Amount. After Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentFinalAmount { get; set; }

        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string RefDocumentNo { get; set; }

        [ApiMember(Description = "Document Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string DocumentRemark { get; set; }

        [ApiMember(Description = "Extra Remark 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark1 { get; set; }

        [ApiMember(Description = "Extra Remark 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark2 { get; set; }

        [ApiMember(Description = "Extra Remark 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark3 { get; set; }

        [ApiMember(Description = "Extra Remark 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark4 { get; set; }

        [ApiMember(Description = "Edit Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }
    }
}

namespace SelreVik.ServiceModel
{
    using SelreVik.ServiceModel.Types.SupplierInvoice;

    [DataContract]
    public class SupplierInvoice
    {
        /// <summary>
        /// A new invoice starts with an empty detail list, so callers can add lines without a null
        /// check, while DocumentHeader stays null until it is assigned.
        /// </summary>
        public SupplierInvoice()
        {
            DocumentDetails = new List<AcSupInvoiceD>();
        }

        [DataMember]
        public AcSupInvoiceM DocumentHeader { get; set; }

        [DataMember]
        public List<AcSupInvoiceD> DocumentDetails { get; set; }
    }
}
