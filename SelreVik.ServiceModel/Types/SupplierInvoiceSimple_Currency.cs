/*
 * Carries one supplier invoice as a single header object and a list of detail lines.
 */
#region

using System.Collections.Generic;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types.SupplierInvoice;
#endregion

namespace SelreVik.ServiceModel.Types
{
	public class SupplierInvoiceSimple_Currency
	{
	    public SupplierInvoiceSimple_Currency()
	    {
			// Starts the list empty rather than null, so detail lines can be added straight away.
			DocumentDetails = new List<AcSupInvoiceDSimple_Currency>();
	    }

	    [DataMember]
	    public AcSupInvoiceMSimple_Currency DocumentHeader { get; set; }

	    [DataMember]
	    public List<AcSupInvoiceDSimple_Currency> DocumentDetails { get; set; }
	}
}
