/*
 * Pairs one supplier invoice header with its detail lines as a serializable request body, and
 * starts the detail list empty so callers can add lines without a null check.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;

namespace SelreVik.ServiceModel.Types
{
        public class SupplierInvoiceSimple
        {
            public SupplierInvoiceSimple()
            {
                DocumentDetails = new List<SupplierInvoice.AcSupInvoiceDSimple>();
            }

            [DataMember]
            public SupplierInvoice.AcSupInvoiceMSimple DocumentHeader { get; set; }

            [DataMember]
            public List<SupplierInvoice.AcSupInvoiceDSimple> DocumentDetails { get; set; }

        }
}
