/*
 * Bundles one header and its detail lines into one document, matching the plain GST invoice
 * document but using the _Currency header and detail types.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types.CustomerInvoice;
using ServiceStack;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// CustomerInvoiceSimple_GST_SGP_Currency
    /// </summary>
    public class CustomerInvoiceSimple_GST_SGP_Currency
    {
        public CustomerInvoiceSimple_GST_SGP_Currency()
        {
            // Empty by default, but the public setter can still replace it, including with null.
            DocumentDetails = new List<AcCusInvoiceDSimple_GST_SGP_Currency>();
        }

        [DataMember]
        public AcCusInvoiceMSimple_GST_SGP_Currency DocumentHeader { get; set; }

        [DataMember]
        public List<AcCusInvoiceDSimple_GST_SGP_Currency> DocumentDetails { get; set; }
    }
}
