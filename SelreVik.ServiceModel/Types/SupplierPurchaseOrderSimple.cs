/*
 * Request data holding a purchase order header and its detail lines, both marked for data-contract
 * serialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierPurchaseOrderSimple
    {
        public SupplierPurchaseOrderSimple()
        {
            // Starting with an empty list lets callers add lines without a null check.
            DocumentDetails = new List<AcSupPurchaseOrderDSimple>(); //Make sure details always excist
        }

        [DataMember]
        public AcSupPurchaseOrderMSimple DocumentHeader { get; set; }

        [DataMember]
        public List<AcSupPurchaseOrderDSimple> DocumentDetails { get; set; }
    }
}
