/*
 * Holds a GST_SGP currency purchase order as a serialized header and detail-line list; the
 * constructor creates the list empty, so it is non-null unless reassigned.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierPurchaseOrderSimple_GST_SGP_Currency
    {
		public SupplierPurchaseOrderSimple_GST_SGP_Currency()
        {
            DocumentDetails = new List<AcSupPurchaseOrderDSimple_GST_SGP_Currency>();
        }

		[DataMemberAttribute]
        public AcSupPurchaseOrderMSimple_GST_SGP_Currency DocumentHeader { get; set; }
		
		[DataMemberAttribute]
        public List<AcSupPurchaseOrderDSimple_GST_SGP_Currency> DocumentDetails { get; set; }
    }
}
