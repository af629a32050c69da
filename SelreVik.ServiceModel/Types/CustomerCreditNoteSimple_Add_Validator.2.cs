/*
 * Checks a CustomerCreditNoteSimple request before it is added, using FluentValidation rules built
 * once in the constructor. The header must exist, its identifier fields and date must be
 * non-empty, and its text fields are limited in length. Each detail line is checked separately
 * through child rules: its own identifier is required and its codes are length-limited. Null
 * optional text passes, because every length rule runs only when its string is non-null.
 */
using ServiceStack;
using Srv.Lib.Dapper;
using Srv.Lib.ApiSource;
using System.ComponentModel.DataAnnotations;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using SelreVik.ServiceModel.Types.CustomerCreditNote;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerCreditNoteSimple_Add_Validator : AbstractValidator<CustomerCreditNoteSimple>
    {
        public CustomerCreditNoteSimple_Add_Validator()
        {
            
            // Reports a missing header. The When block below keeps every header rule from
            // dereferencing null, so a null header gives this one failure instead of an exception.
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcCusCreditNoteMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            // Reading Length on a null string would throw, so each length rule is guarded. A null
            // ID still fails through the NotEmpty rules above. For example, a 21-character
            // AcCusCreditNoteMID fails and a 20-character one passes.
            RuleFor(f => f.DocumentHeader.AcCusCreditNoteMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusCreditNoteMID != null);
            RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCustomerID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            // From here on the fields are optional. Null is accepted, and only a non-null value
            // over its limit fails, such as a 51-character RefDocumentNo.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.ShipToShipVia != null);
            RuleFor(f => f.DocumentHeader.ShipToRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToRemark != null);
            // ShipToAddress1 allows up to 4086 characters, while the other address lines allow
            // 100.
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
            // Each element of DocumentDetails is validated with these child rules. Nothing here
            // requires a detail's AcCusCreditNoteMID to equal the header's.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcCusCreditNoteMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcCusCreditNoteMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusCreditNoteMID != null);
                // AcStockID and AcStockUOMID have no NotEmpty rule, so a detail without them
                // passes. Only values over the length limit fail.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
}
