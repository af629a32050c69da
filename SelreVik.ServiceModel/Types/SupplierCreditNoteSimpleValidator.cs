/*
 * Defines no rules for SupplierCreditNoteSimple, so every instance passes, even one without a
 * header.
 */
using SelreVik.ServiceModel.Types.SupplierCreditNote;

using ServiceStack.FluentValidation;
using ServiceStack.Data;
using ServiceStack.DataAnnotations;


namespace SelreVik.ServiceModel.Types
{
    public class SupplierCreditNoteSimpleValidator : AbstractValidator<SupplierCreditNoteSimple>
    {
        public SupplierCreditNoteSimpleValidator()
        {
        }
    }
}
