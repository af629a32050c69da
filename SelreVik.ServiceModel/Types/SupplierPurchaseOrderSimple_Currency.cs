/*
 * Groups one purchase-order header with a list of its detail rows into one serializable object,
 * plus a FluentValidation validator for it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlClient;
using System.Dynamic;
using System.Xml.Serialization;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierPurchaseOrderSimple_Currency
    {
        public SupplierPurchaseOrderSimple_Currency()
        {
            // An empty list lets callers add details to a new object without a null check.
            DocumentDetails = new List<AcSupPurchaseOrderDSimple_Currency>();
        }

        [DataMember]
        public AcSupPurchaseOrderMSimple_Currency DocumentHeader { get; set; }

        [DataMember]
        public List<AcSupPurchaseOrderDSimple_Currency> DocumentDetails { get; set; }
    }

    public class SupplierPurchaseOrderSimple_Currency_Validator : AbstractValidator<SupplierPurchaseOrderSimple_Currency>
    {
        /// <summary>
        /// No rules are registered, so every instance passes validation.
        /// </summary>
        public SupplierPurchaseOrderSimple_Currency_Validator()
        {
        }
    }
}
