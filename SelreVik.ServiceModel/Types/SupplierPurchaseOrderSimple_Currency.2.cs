/*
 * Holds a purchase order as one header plus a list of detail lines, both marked for serialization.
 * The constructor starts the list empty, so lines can be added without a null check.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel;

namespace SelreVik.ServiceModel.Types
{
    // Model
    public class SupplierPurchaseOrderSimple_Currency
    {
        public SupplierPurchaseOrderSimple_Currency()
        {
           DocumentDetails = new List<AcSupPurchaseOrderDSimple_Currency>();
        }

        [DataMember]
        public AcSupPurchaseOrderMSimple_Currency DocumentHeader { get; set; }
        [DataMember]
        public List<AcSupPurchaseOrderDSimple_Currency> DocumentDetails { get; set; }
    }
}
