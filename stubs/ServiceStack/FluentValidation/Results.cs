// Stand-in for ServiceStack.FluentValidation results: ValidationResult, ValidationFailure and ValidationException.
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStack.FluentValidation.Results;

namespace ServiceStack.FluentValidation.Results
{
    /// <summary>The outcome of a validation: valid when no failure was recorded.</summary>
    public class ValidationResult
    {
        public ValidationResult()
        {
            Errors = new List<ValidationFailure>();
        }

        public IList<ValidationFailure> Errors { get; }

        public bool IsValid => Errors.Count == 0;

        /// <summary>An instance method (not an extension) so that files importing only
        /// <c>ServiceStack</c> or only <c>ServiceStack.FluentValidation</c> both reach it.</summary>
        public ValidationException ToException() => new ValidationException(Errors);

        public override string ToString() => string.Join(Environment.NewLine, Errors.Select(e => e.ErrorMessage));
    }

    /// <summary>One failed check: which property, what went wrong, the value seen and a code.</summary>
    public class ValidationFailure
    {
        public ValidationFailure(string propertyName, string errorMessage, object attemptedValue = null, string errorCode = null)
        {
            PropertyName = propertyName;
            ErrorMessage = errorMessage;
            AttemptedValue = attemptedValue;
            ErrorCode = errorCode;
        }

        public string PropertyName { get; set; }
        public string ErrorMessage { get; set; }
        public object AttemptedValue { get; set; }
        public string ErrorCode { get; set; }

        public override string ToString() => ErrorMessage;
    }
}

namespace ServiceStack.FluentValidation
{
    /// <summary>Thrown by <c>ValidationResult.ToException()</c>; carries every failure.</summary>
    public class ValidationException : ArgumentException
    {
        public ValidationException(IEnumerable<ValidationFailure> errors)
            : base(BuildMessage(errors))
        {
            Errors = errors.ToList();
        }

        public IEnumerable<ValidationFailure> Errors { get; }

        static string BuildMessage(IEnumerable<ValidationFailure> errors) =>
            "Validation failed: " + string.Concat(errors.Select(e => Environment.NewLine + " -- " + e.PropertyName + ": " + e.ErrorMessage));
    }
}
