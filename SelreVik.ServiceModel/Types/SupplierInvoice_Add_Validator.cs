/*
 * Defines a purchase-order request with one header and a list of detail lines, plus a validator
 * that registers no rules, so any instance validates without failures.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierPurchaseOrderSimple
    {
        public SupplierPurchaseOrderSimple()
        {
            // Starting with an empty list lets callers add details without a null check.
            DocumentDetails = new List<AcSupPurchaseOrderDSimple>();
        }

        [DataMember]
        public AcSupPurchaseOrderMSimple DocumentHeader { get; set; }

        [DataMember]
        public List<AcSupPurchaseOrderDSimple> DocumentDetails { get; set; }
    }

    public class SupplierPurchaseOrderSimpleValidator : AbstractValidator<SupplierPurchaseOrderSimple>
    {
        public SupplierPurchaseOrderSimpleValidator()
        {
        }
    }
}
