/*
 * Pairs one supplier invoice header with its detail lines for data contract serialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public class SupplierInvoice
    {
        [DataMember]
        public AcSupInvoiceM DocumentHeader { get; set; }

        [DataMember]
        public List<AcSupInvoiceD> DocumentDetails { get; set; }

        public SupplierInvoice()
        {
            // The list starts empty rather than null, so lines can be added directly.
            this.DocumentDetails = new List<AcSupInvoiceD>();
        }
    }
}
