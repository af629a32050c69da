/*
 * Holds one invoice header together with its list of detail lines. The constructor starts that
 * list empty.
 */
using SelreVik.ServiceModel.Types.SupplierInvoice;
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierInvoiceSimple_Currency
    {
        public SupplierInvoiceSimple_Currency()
        {
            // Starting the list empty lets callers add detail lines to a new instance without a
            // null check.
            this.DocumentDetails = new List<AcSupInvoiceDSimple_Currency>();
        }

        [DataMember]
        public AcSupInvoiceMSimple_Currency DocumentHeader { get; set; }

        [DataMember]
        public List<AcSupInvoiceDSimple_Currency> DocumentDetails { get; set; }
    }
}
