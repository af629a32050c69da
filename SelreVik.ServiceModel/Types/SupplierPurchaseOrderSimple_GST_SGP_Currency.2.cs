/*
 * Models a purchase order as one header record plus a list of detail lines, both marked for
 * data-contract serialization, and adds a FluentValidation validator for that shape.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;
using ServiceStack.Model;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel;
using SelreVik;
using SelreVik.ServiceModel.Operations;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierPurchaseOrderSimple_GST_SGP_Currency
    {
        public SupplierPurchaseOrderSimple_GST_SGP_Currency()
        {
            // Starting empty lets callers add lines without a null check, though the public setter
            // can still assign null.
            DocumentDetails = new List<AcSupPurchaseOrderDSimple_GST_SGP_Currency>();
        }

        [DataMember]
        public AcSupPurchaseOrderMSimple_GST_SGP_Currency DocumentHeader { get; set; }

        [DataMember]
        public List<AcSupPurchaseOrderDSimple_GST_SGP_Currency> DocumentDetails { get; set; }
    }

    public class SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator : AbstractValidator<SupplierPurchaseOrderSimple_GST_SGP_Currency>
    {
        /// <summary>
        /// No rules are registered here, so this validator adds no checks.
        /// </summary>
        public SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator()
        {

        }
    }
}
