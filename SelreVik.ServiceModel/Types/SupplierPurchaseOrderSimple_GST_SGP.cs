/*
 * Holds a GST_SGP purchase order as a serialized header plus detail lines; the constructor starts
 * the list empty, so callers can add lines without a null check.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierPurchaseOrderSimple_GST_SGP
    {
		public SupplierPurchaseOrderSimple_GST_SGP()
        {
            DocumentDetails = new List<AcSupPurchaseOrderDSimple_GST_SGP>();
        }

		[DataMemberAttribute]
        public AcSupPurchaseOrderMSimple_GST_SGP DocumentHeader { get; set; }
		
		[DataMemberAttribute]
        public List<AcSupPurchaseOrderDSimple_GST_SGP> DocumentDetails { get; set; }
    }
}
