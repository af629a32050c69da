// Stand-in for ServiceStack.FluentValidation contexts: IValidationContext, PropertyChain and the CustomContext of Custom((value, context) => ...).
using System;
using System.Collections.Generic;
using ServiceStack.FluentValidation.Internal;
using ServiceStack.FluentValidation.Results;

namespace ServiceStack.FluentValidation
{
    /// <summary>The validation run of one object: where it sits in the validated graph.</summary>
    public interface IValidationContext
    {
        PropertyChain PropertyChain { get; }
    }

    internal sealed class ValidationContext : IValidationContext
    {
        public ValidationContext(PropertyChain propertyChain) => PropertyChain = propertyChain;
        public PropertyChain PropertyChain { get; }
    }
}

namespace ServiceStack.FluentValidation.Internal
{
    /// <summary>The path from the root object to the object being validated, e.g. "DocumentDetails[2]".</summary>
    public class PropertyChain
    {
        readonly string prefix;

        public PropertyChain() : this(null) { }

        internal PropertyChain(string prefix) => this.prefix = prefix ?? "";

        /// <summary>The full name of a property of the object being validated.</summary>
        public string BuildPropertyName(string propName)
        {
            if (prefix.Length == 0) return propName ?? "";
            return string.IsNullOrEmpty(propName) ? prefix : prefix + "." + propName;
        }

        public override string ToString() => prefix;
    }
}

namespace ServiceStack.FluentValidation.Validators
{
    /// <summary>Passed to Custom rules: they add their own failures.</summary>
    public class CustomContext
    {
        readonly IList<ValidationFailure> failures;
        readonly string propertyName;

        internal CustomContext(IValidationContext parentContext, string propertyName, IList<ValidationFailure> failures)
        {
            ParentContext = parentContext;
            this.propertyName = propertyName;
            this.failures = failures;
        }

        public IValidationContext ParentContext { get; }

        public void AddFailure(ValidationFailure failure)
        {
            if (failure == null) throw new ArgumentNullException(nameof(failure));
            failures.Add(failure);
        }

        public void AddFailure(string propertyName, string errorMessage) =>
            AddFailure(new ValidationFailure(ParentContext.PropertyChain.BuildPropertyName(propertyName), errorMessage));

        public void AddFailure(string errorMessage) => AddFailure(new ValidationFailure(propertyName, errorMessage));
    }
}

namespace ServiceStack.FluentValidation.Attributes
{
    /// <summary>Names the validator of a class (the namespace is imported by the callers).</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false)]
    public class ValidatorAttribute : Attribute
    {
        public ValidatorAttribute(Type validatorType) => ValidatorType = validatorType;
        public Type ValidatorType { get; }
    }
}
