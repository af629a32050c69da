/*
 * Declares FluentValidation rules for Customer requests and a yes/no checker that other validators
 * call through IYesNoValidator. CustomerValidator rejects a Customer whose record has a null,
 * empty or whitespace-only ID or name, and YNValidator accepts exactly "Y" or "N".
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.ComponentModel.DataAnnotations;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerValidator : AbstractValidator<Customer>
    {
        public CustomerValidator()
        {
            RuleFor(f => f.CustomerRecord.AcCustomerID)
                .NotEmpty();
            RuleFor(f => f.CustomerRecord.AcCustomerName)
                .NotEmpty();

        }
    }

    public class Customer_Add_Validator : AbstractValidator<Customer>
    {
        public Customer_Add_Validator()
        {
        }
    }

    public class YNValidator : IYesNoValidator
    {
        // For the value Must be Y OR N, normality
        public bool ValidYesOrNo(string strYN)
        {
            bool blnValid = false;
            if (strYN == null)
            {
                blnValid = false;
            }
            else if (strYN == "Y" || strYN == "N")
            {
                blnValid = true;
            }
            else
            {
                blnValid = false;
            }
            return blnValid;
        }
    }

}
