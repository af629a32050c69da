/*
 * Pairs a CustomerSimple wrapper, which carries one AcCustomerSimple record as a data contract
 * member, with a FluentValidation validator requiring that record's ID and name to be non-empty.
 */
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using SelreVik.ServiceInterface;
using ServiceStack.FluentValidation;


namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public class CustomerSimple
    {
        [DataMember()]
        public AcCustomerSimple CustomerRecord { get; set; }
    }

    public class CustomerSimpleValidator : AbstractValidator<CustomerSimple>
    {
        public CustomerSimpleValidator()
        {
            RuleFor(f => f.CustomerRecord.AcCustomerID).NotEmpty();
            RuleFor(f => f.CustomerRecord.AcCustomerName).NotEmpty();
        }
    }
}
