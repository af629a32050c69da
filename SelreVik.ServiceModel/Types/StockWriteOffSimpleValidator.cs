/*
 * Validator for StockWriteOffSimple whose constructor registers no rules, so validation reports no
 * failures for any instance.
 */
using SelreVik.ServiceModel.Services;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Validators;
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.ComponentModel.DataAnnotations;
namespace SelreVik.ServiceModel.Types
{
public class StockWriteOffSimpleValidator : AbstractValidator<StockWriteOffSimple>
{
    public StockWriteOffSimpleValidator()
    {
    }
}
}
