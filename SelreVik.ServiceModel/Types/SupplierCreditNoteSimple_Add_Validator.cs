/*
 * Validates an add request for a supplier credit note that has one header and a list of detail
 * lines. The header must be present, and all its rules run only when it is. Its key fields must be
 * non-empty, and its optional text fields are capped in length. Each detail line is checked on its
 * own by child rules that need its credit note key and limit its identifier lengths.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Data.SqlTypes;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Types.SupplierCreditNote;

namespace SelreVik.ServiceModel.Types
{
  public class SupplierCreditNoteSimple_Add_Validator : AbstractValidator<SupplierCreditNoteSimple>
  {
    public SupplierCreditNoteSimple_Add_Validator()
    {
      RuleFor(f => f.DocumentHeader).NotNull();
      // Guards every header rule so that a missing header reports only the NotNull failure above,
      // instead of throwing when the rules read properties of a null header.
      When(x => x.DocumentHeader != null, () =>
      {
      RuleFor(f => f.DocumentHeader.AcSupCreditNoteMID).NotEmpty();

      RuleFor(f => f.DocumentHeader.AcSupplierID).NotEmpty();

      RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();

      RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();

      RuleFor(f => f.DocumentHeader.SupplierCreditNoteNumber).NotEmpty();

      // Each length rule reads .Length on the string, so its When guard skips null values, which
      // would otherwise throw. Null values for the required keys are caught by the NotEmpty rules
      // instead.
      RuleFor(f => f.DocumentHeader.AcSupCreditNoteMID.Length).LessThanOrEqualTo(20).When((x) => x.DocumentHeader.AcSupCreditNoteMID != null);

      RuleFor(f => f.DocumentHeader.AcSupplierID.Length).LessThanOrEqualTo(20).When((x) => x.DocumentHeader.AcSupplierID != null);

      RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When((x) => x.DocumentHeader.AcLocationID != null);

      RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When((x) => x.DocumentHeader.RefDocumentNo != null);

      RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When((x) => x.DocumentHeader.DocumentRemark != null);

      RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When((x) => x.DocumentHeader.ExtraRemark1 != null);

      RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When((x) => x.DocumentHeader.ExtraRemark2 != null);

      RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When((x) => x.DocumentHeader.ExtraRemark3 != null);

      RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When((x) => x.DocumentHeader.ExtraRemark4 != null);
      });

      // The child rules run once per detail line and report failures against that line's position
      // in the list.
      RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
      {
        DocumentDetails.RuleFor(x => x.AcSupCreditNoteMID).NotEmpty();

        DocumentDetails.RuleFor(x => x.AcSupCreditNoteMID.Length).LessThanOrEqualTo(20).When((x) => x.AcSupCreditNoteMID != null);

        // AcStockID and AcStockUOMID have no NotEmpty rule, so a null or empty value passes. Only
        // their length is limited, with 40 for stock and 20 for the unit.
        DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When((x) => x.AcStockID != null);

        DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When((x) => x.AcStockUOMID != null);
      });
    }
  }
}
