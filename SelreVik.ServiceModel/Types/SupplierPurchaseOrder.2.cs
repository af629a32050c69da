/*
 * Wraps a supplier purchase order as one data contract, with a header and its detail lines
 * serialized together.
 */
using ServiceStack.DataAnnotations;
using System.Collections.Generic;
using System.Dynamic;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.Common;

namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public class SupplierPurchaseOrder
    {
        public SupplierPurchaseOrder()
        {
            // Starting with an empty list lets callers add lines at once; the header stays null
            // until set.
            DocumentDetails = new List<AcSupPurchaseOrderD>();
        }

        [DataMember]
        public AcSupPurchaseOrderM DocumentHeader { get; set; }

        [DataMember]
        public List<AcSupPurchaseOrderD> DocumentDetails { get; set; }
    }
}
