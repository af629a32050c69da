/*
 * Validates a customer invoice with GST and currency before it is added, checking a required
 * header and then each detail line. All rules are registered in the constructor and only run when
 * FluentValidation validates an instance, so failures are collected together rather than stopping
 * at the first one. Header rules are nested under a null guard, and every length check carries its
 * own guard, so a missing value yields a validation error instead of an exception.
 */
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerInvoiceSimple_GST_SGP_Currency_Add_Validator : AbstractValidator<CustomerInvoiceSimple_GST_SGP_Currency>
    {
        public CustomerInvoiceSimple_GST_SGP_Currency_Add_Validator()
        {
            // A null header fails here, and the guarded block below is skipped, so it produces
            // only this one error.
            RuleFor(f => f.DocumentHeader).NotNull();
            // Without this guard, each header expression would dereference a null DocumentHeader
            // while the rules are evaluated.
            When(x => x.DocumentHeader != null, () =>
            {
            // For strings, NotEmpty fails on null, empty or whitespace-only values, so these five
            // fields must carry real content.
            RuleFor(f => f.DocumentHeader.AcCusInvoiceMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCurrencyID).NotEmpty();

            // Each Length rule needs its own null guard, because reading Length on a null string
            // throws, and optional fields may be null. A null required field therefore reports
            // only its NotEmpty failure.
            RuleFor(f => f.DocumentHeader.AcCusInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusInvoiceMID != null);
            RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCustomerID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            // For example, a six-character currency ID has Length 6, which is greater than 5, so
            // it fails.
            RuleFor(f => f.DocumentHeader.AcCurrencyID.Length).LessThanOrEqualTo(5).When(x => x.DocumentHeader.AcCurrencyID != null);
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.ShipToShipVia != null);
            RuleFor(f => f.DocumentHeader.ShipToRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToRemark != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress1.Length).LessThanOrEqualTo(4086).When(x => x.DocumentHeader.ShipToAddress1 != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress2 != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress3 != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress4 != null);
            RuleFor(f => f.DocumentHeader.ShipToPhone1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToPhone1 != null);
            RuleFor(f => f.DocumentHeader.ShipToPhone2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToPhone2 != null);
            RuleFor(f => f.DocumentHeader.ShipToFax.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToFax != null);
            RuleFor(f => f.DocumentHeader.ShipToContact1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToContact1 != null);
            RuleFor(f => f.DocumentHeader.ShipToContact2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToContact2 != null);
            });

            // Each element of DocumentDetails is validated on its own, and errors are reported
            // against that element.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                // The line's AcCusInvoiceMID is only required to be present and at most 20
                // characters; it is not compared with the header's value.
                DocumentDetails.RuleFor(x => x.AcCusInvoiceMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcCusInvoiceMID.Length).LessThanOrEqualTo(20)
                                                                       .When(x => x.AcCusInvoiceMID != null);
                // AcStockID and AcStockUOMID are optional, so they are only capped in length, and
                // null passes.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40)
                                                                       .When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20)
                                                                       .When(x => x.AcStockUOMID != null);
            });
        }
    }
}
