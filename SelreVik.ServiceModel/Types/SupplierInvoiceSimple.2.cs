/*
 * Pairs a simplified supplier invoice header with its detail lines, and declares a
 * FluentValidation validator type for that pair.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierInvoiceSimple
    {
        [DataMember]
        public AcSupInvoiceMSimple DocumentHeader { get; set; }
        [DataMember]
        public List<AcSupInvoiceDSimple> DocumentDetails { get; set; }

        public SupplierInvoiceSimple()
        {
            // Details start as an empty list so callers can add lines without a null check.
            this.DocumentDetails = new List<AcSupInvoiceDSimple>();
        }
    }

    public class SupplierInvoiceSimpleValidator : AbstractValidator<SupplierInvoiceSimple>
    {
        public SupplierInvoiceSimpleValidator()
        {
        }
    }
}
