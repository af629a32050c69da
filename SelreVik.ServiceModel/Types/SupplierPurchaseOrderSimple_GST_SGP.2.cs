/*
 * Carries a purchase order as one DocumentHeader object plus a list of DocumentDetails lines, both
 * marked DataMember for serialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierPurchaseOrderSimple_GST_SGP
    {
        public SupplierPurchaseOrderSimple_GST_SGP()
        {
            // The detail list starts empty so lines can be added at once, but the header stays
            // null until assigned.
            this.DocumentDetails = new List<AcSupPurchaseOrderDSimple_GST_SGP>();
        }

        [DataMember]
        public AcSupPurchaseOrderMSimple_GST_SGP DocumentHeader { get; set; }

        [DataMember]
        public List<AcSupPurchaseOrderDSimple_GST_SGP> DocumentDetails { get; set; }
    }
}
