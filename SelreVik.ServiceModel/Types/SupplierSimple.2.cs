/*
 * Wraps a single supplier record in a serializable data contract, with validators that check the
 * wrapped record.
 */
using System.Runtime.Serialization;
using ServiceStack.FluentValidation;


namespace SelreVik.ServiceModel.Types
{
    [DataContractAttribute]
    public class SupplierSimple
    {
        public SupplierSimple()
        {
        }

        /// <summary>
        /// As a data member, the record is included in serialization.
        /// </summary>
        [DataMemberAttribute()]
        public AcSupplierSimple SupplierRecord { get; set; }
    }

    public class SupplierSimpleValidator : AbstractValidator<SupplierSimple>
    {
        public SupplierSimpleValidator()
        {
           // Both rules read through SupplierRecord and require the supplier ID and name to be
           // non-empty.
           RuleFor(f => f.SupplierRecord.AcSupplierID).NotEmpty();
           RuleFor(f => f.SupplierRecord.AcSupplierName).NotEmpty();
        }
    }

    public class SupplierSimple_Add_Validator : AbstractValidator<SupplierSimple>
    {
        public SupplierSimple_Add_Validator()
        {
        }
    }
}
