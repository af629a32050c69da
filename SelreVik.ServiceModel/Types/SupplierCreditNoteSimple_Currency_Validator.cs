/*
 * Declares a FluentValidation validator for SupplierCreditNoteSimple_Currency.
 */
using ServiceStack.FluentValidation;
using ServiceStack.DataAnnotations;
using System.ComponentModel.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierCreditNoteSimple_Currency_Validator : AbstractValidator<SupplierCreditNoteSimple_Currency>
    {
        /// <summary>
        /// Adds no rules, so every instance validates.
        /// </summary>
        public SupplierCreditNoteSimple_Currency_Validator()
        {
        }
    }


}
