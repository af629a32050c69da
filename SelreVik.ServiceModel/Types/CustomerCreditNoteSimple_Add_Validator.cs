/*
 * Validates a new credit note before it is added, using ServiceStack's FluentValidation. The
 * header must exist, and its required keys and date must be set. Every string field is capped at a
 * maximum length. Each detail line needs its own credit note ID, and its stock and unit-of-measure
 * IDs are also length-capped. All rules are declared once in the constructor, and every failure is
 * reported together.
 */
using ServiceStack;
using ServiceModel = SelreVik.ServiceModel.Types;
using ServiceStack.DataAnnotations;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Validators;
using ServiceStack.Model;
using ServiceStack.Web;
using AcCusCreditNoteDSimple = SelreVik.ServiceModel.Types.CustomerCreditNote.AcCusCreditNoteDSimple;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerCreditNoteSimple_Add_Validator : AbstractValidator<CustomerCreditNoteSimple>
    {
        public CustomerCreditNoteSimple_Add_Validator()
        {
            // A missing header fails here with a single error, because the block below is then
            // skipped entirely.
            RuleFor(f => f.DocumentHeader).NotNull();
            // This guard is needed because every rule inside reads through DocumentHeader, and a
            // null header would otherwise throw instead of producing a validation failure.
            When(x => x.DocumentHeader != null, () =>
            {
            // NotEmpty rejects null, empty or whitespace-only strings, and default values, so
            // these four fields are mandatory.
            RuleFor(f => f.DocumentHeader.AcCusCreditNoteMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            // Each length rule is guarded by a null check, because reading Length on a null string
            // would throw. An absent optional field therefore passes, while a 21-character ID
            // fails the limit of 20.
            RuleFor(f => f.DocumentHeader.AcCusCreditNoteMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusCreditNoteMID != null);
            RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCustomerID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.ShipToShipVia != null);
            RuleFor(f => f.DocumentHeader.ShipToRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToRemark != null);
            // The first address line allows up to 4086 characters, while the other address, phone,
            // fax and contact fields stay at 100.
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

            //DOCUMENT DETAILS
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                // Each detail row is checked on its own. Its credit note ID is required but is not
                // compared with the header's ID.
                DocumentDetails.RuleFor(x => x.AcCusCreditNoteMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcCusCreditNoteMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusCreditNoteMID != null);
                // The stock ID allows up to 40 characters, twice the 20 allowed for the credit
                // note and unit-of-measure IDs.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }

    }
}
