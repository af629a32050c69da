/*
 * Wraps a single supplier record as a data contract and validates that its ID and name are
 * present.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Validators;
using SelreVik.ServiceModel.Base.Auth;

namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public class SupplierSimple
    {
        [DataMember]
        public AcSupplierSimple SupplierRecord { get; set; }
    }

    public class SupplierSimpleValidator : AbstractValidator<SupplierSimple>
    {

        public SupplierSimpleValidator()
        {
            // Both values are read through SupplierRecord, and NotEmpty fails on null, blank or
            // default values.
            RuleFor(f => f.SupplierRecord.AcSupplierID).NotEmpty();
            RuleFor(f => f.SupplierRecord.AcSupplierName).NotEmpty();
            
        }
    }
}
