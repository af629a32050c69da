/*
 * Validates a CustomerInvoiceSimple_Currency before it is added. The header must exist, its key
 * fields must be filled, its text fields have maximum lengths, and each detail line is checked on
 * its own. All rules are registered once in the constructor, and FluentValidation runs them
 * together, collecting every failure instead of stopping at the first. The header rules sit in a
 * block that runs only when the header is present, so a missing header gives one NotNull failure
 * instead of a crash on the nested property paths.
 */
namespace SelreVik.ServiceModel.Types
{
    using ServiceStack.FluentValidation;

    public class CustomerInvoiceSimple_Currency__Add_Validator : AbstractValidator<CustomerInvoiceSimple_Currency>
    {
        

        #region ' Constructors '
        public CustomerInvoiceSimple_Currency__Add_Validator()
        {

            RuleFor(f => f.DocumentHeader).NotNull();
            // Without this guard, each nested rule would dereference a null DocumentHeader while
            // reading its value. With it, a null header reports only the failure from the line
            // above.
            When(x => x.DocumentHeader != null, () =>
            {
            // NotEmpty fails on null, on an empty string or on whitespace-only text, so these five
            // fields are mandatory. For a non-string field such as DocumentDate, it fails on the
            // type's default value.
            RuleFor(f => f.DocumentHeader.AcCusInvoiceMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCurrencyID).NotEmpty();

            // Each Length rule has its own null check because reading Length on a null string
            // would throw. A null optional field passes, and a null mandatory one is already
            // reported by NotEmpty above. Example: AcCurrencyID "ABCDEF" has length 6, which is
            // above 5, so it fails.
            RuleFor(f => f.DocumentHeader.AcCusInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusInvoiceMID != null);
            RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCustomerID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            RuleFor(f => f.DocumentHeader.AcCurrencyID.Length).LessThanOrEqualTo(5).When(x => x.DocumentHeader.AcCurrencyID != null);

            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);

            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);

            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);

            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);

            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);

            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);

            RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.ShipToShipVia != null);

            RuleFor(f => f.DocumentHeader.ShipToRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToRemark != null);

            // ShipToAddress1 allows up to 4086 characters, while the other address, phone, fax and
            // contact fields stop at 100.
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


            // Each element of DocumentDetails is validated with the inline rules below, and a
            // failure is reported against that element's index in the list.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcCusInvoiceMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcCusInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusInvoiceMID != null);
                // AcStockID and AcStockUOMID have no NotEmpty rule, so a detail line may leave
                // them null or empty; only their length is limited.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);

            });
        }
        #endregion
    }
}
