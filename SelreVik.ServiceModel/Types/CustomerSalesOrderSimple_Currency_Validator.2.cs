/*
 * Declares a validator for the currency sales order whose constructor registers no rules, so any
 * instance passes validation.
 */
using System.ComponentModel.DataAnnotations;
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Validators;
using ServiceStack.DataAnnotations;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerSalesOrderSimple_Currency_Validator : AbstractValidator<CustomerSalesOrderSimple_Currency>
    {
        public CustomerSalesOrderSimple_Currency_Validator()
        {

        }
    }
}
