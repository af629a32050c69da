// Stand-in for ServiceStack.FluentValidation rule builders: the checks chained after RuleFor/RuleForEach.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using ServiceStack.FluentValidation.Internal;
using ServiceStack.FluentValidation.Results;
using ServiceStack.FluentValidation.Validators;

namespace ServiceStack.FluentValidation
{
    /// <summary>Which checks of a rule a When/Unless condition guards.</summary>
    public enum ApplyConditionTo
    {
        AllValidators,
        CurrentValidator
    }

    /// <summary>
    /// One rule: a property (or each element of a collection) and its checks, run in order.
    /// The checks are instance methods, so callers reach them whatever namespaces they import.
    /// Conditions are tested before the property is read, so a guarded x.Text.Length never
    /// touches a null Text. A When given before any check guards the whole rule.
    /// </summary>
    public sealed class RuleBuilder<T, TProperty> : IValidationRule<T>
    {
        sealed class Check
        {
            public Func<T, TProperty, string> Test;   // null when valid, else the default message
            public string ErrorCode;
            public string Message;
            public Func<T, string> MessageFn;
            public Action<TProperty, string, PropertyChain, IList<ValidationFailure>> Run;  // Custom, ChildRules
            public readonly List<Func<T, bool>> Conditions = new List<Func<T, bool>>();
        }

        readonly string propertyName;
        readonly string displayName;
        readonly Func<T, TProperty> single;
        readonly Func<T, IEnumerable<TProperty>> many;
        readonly Func<T, bool>[] scopeConditions;
        readonly List<Func<T, bool>> ruleConditions = new List<Func<T, bool>>();
        readonly List<Check> checks = new List<Check>();

        internal RuleBuilder(string propertyName, Func<T, TProperty> single, Func<T, IEnumerable<TProperty>> many, Func<T, bool>[] scopeConditions)
        {
            this.propertyName = propertyName;
            displayName = Names.Display(propertyName);
            this.single = single;
            this.many = many;
            this.scopeConditions = scopeConditions;
        }

        void IValidationRule<T>.Validate(T instance, PropertyChain chain, IList<ValidationFailure> failures)
        {
            if (!scopeConditions.All(c => c(instance)) || !ruleConditions.All(c => c(instance))) return;
            var active = checks.Where(c => c.Conditions.All(p => p(instance))).ToList();
            if (active.Count == 0) return;
            if (many == null)
            {
                Run(active, instance, single(instance), chain.BuildPropertyName(propertyName), chain, failures);
                return;
            }
            var items = many(instance);
            if (items == null) return;
            int i = 0;
            foreach (var item in items)
                Run(active, instance, item, chain.BuildPropertyName(propertyName + "[" + i++ + "]"), chain, failures);
        }

        void Run(List<Check> active, T instance, TProperty value, string path, PropertyChain chain, IList<ValidationFailure> failures)
        {
            foreach (var c in active)
            {
                if (c.Run != null) { c.Run(value, path, chain, failures); continue; }
                var message = c.Test(instance, value);
                if (message == null) continue;
                message = c.MessageFn != null ? c.MessageFn(instance) : c.Message ?? message;
                // Only {PropertyName} is filled in this stub. FluentValidation also fills
                // placeholders such as {PropertyValue}, {ComparisonValue} and {TotalLength}, which
                // stay as literal text here.
                failures.Add(new ValidationFailure(path, message?.Replace("{PropertyName}", displayName), value, c.ErrorCode));
            }
        }

        RuleBuilder<T, TProperty> Add(string errorCode, Func<T, TProperty, string> test)
        {
            checks.Add(new Check { ErrorCode = errorCode, Test = test });
            return this;
        }

        static string Fail(bool valid, string message) => valid ? null : message;

        static bool IsEmpty(TProperty value)
        {
            if (value == null) return true;
            if (value is string s) return string.IsNullOrWhiteSpace(s);
            if (value is IEnumerable e) return !e.Cast<object>().Any();
            return EqualityComparer<TProperty>.Default.Equals(value, default(TProperty));
        }

        static int Compare(TProperty value, TProperty limit) => Comparer<TProperty>.Default.Compare(value, limit);

        // ---- checks ----

        public RuleBuilder<T, TProperty> NotNull() =>
            Add("NotNull", (x, v) => Fail(v != null, "'{PropertyName}' must not be empty."));

        public RuleBuilder<T, TProperty> NotEmpty() =>
            Add("NotEmpty", (x, v) => Fail(!IsEmpty(v), "'{PropertyName}' must not be empty."));

        public RuleBuilder<T, TProperty> Length(int min, int max) =>
            Add("Length", (x, v) =>
            {
                if (!(v is string s) || (s.Length >= min && s.Length <= max)) return null;
                return min == max
                    ? $"'{{PropertyName}}' must be {max} characters in length. You entered {s.Length} characters."
                    : $"'{{PropertyName}}' must be between {min} and {max} characters. You entered {s.Length} characters.";
            });

        public RuleBuilder<T, TProperty> Length(int exactLength) => Length(exactLength, exactLength);

        public RuleBuilder<T, TProperty> MaximumLength(int maximumLength) =>
            Add("Length", (x, v) => v is string s && s.Length > maximumLength
                ? $"The length of '{{PropertyName}}' must be {maximumLength} characters or fewer. You entered {s.Length} characters."
                : null);

        public RuleBuilder<T, TProperty> LessThanOrEqualTo(TProperty valueToCompare) =>
            Add("LessThanOrEqual", (x, v) => Fail(v == null || Compare(v, valueToCompare) <= 0,
                $"'{{PropertyName}}' must be less than or equal to '{valueToCompare}'."));

        public RuleBuilder<T, TProperty> GreaterThanOrEqualTo(TProperty valueToCompare) =>
            Add("GreaterThanOrEqual", (x, v) => Fail(v == null || Compare(v, valueToCompare) >= 0,
                $"'{{PropertyName}}' must be greater than or equal to '{valueToCompare}'."));

        public RuleBuilder<T, TProperty> Equal(TProperty toCompare) =>
            Add("Equal", (x, v) => Fail(Equals(v, toCompare), $"'{{PropertyName}}' must be equal to '{toCompare}'."));

        public RuleBuilder<T, TProperty> Equal(Expression<Func<T, TProperty>> expression)
        {
            var other = expression.Compile();
            var otherName = Names.MemberPath(expression);
            return Add("Equal", (x, v) =>
            {
                var o = other(x);
                return Fail(Equals(v, o), $"'{{PropertyName}}' must be equal to '{(otherName.Length > 0 ? Names.Display(otherName) : (object)o)}'.");
            });
        }

        public RuleBuilder<T, TProperty> NotEqual(Expression<Func<T, TProperty>> expression)
        {
            var other = expression.Compile();
            var otherName = Names.MemberPath(expression);
            return Add("NotEqual", (x, v) =>
            {
                var o = other(x);
                return Fail(!Equals(v, o), $"'{{PropertyName}}' must not be equal to '{(otherName.Length > 0 ? Names.Display(otherName) : (object)o)}'.");
            });
        }

        public RuleBuilder<T, TProperty> Must(Func<TProperty, bool> predicate) =>
            Add("Predicate", (x, v) => Fail(predicate(v), "The specified condition was not met for '{PropertyName}'."));

        public RuleBuilder<T, TProperty> Must(Func<T, TProperty, bool> predicate) =>
            Add("Predicate", (x, v) => Fail(predicate(x, v), "The specified condition was not met for '{PropertyName}'."));

        public RuleBuilder<T, TProperty> Matches(string expression)
        {
            var regex = new Regex(expression);
            return Add("RegularExpression", (x, v) => Fail(!(v is string s) || regex.IsMatch(s), "'{PropertyName}' is not in the correct format."));
        }

        /// <summary>Runs <paramref name="action"/>, which adds its own failures through the context.</summary>
        public RuleBuilder<T, TProperty> Custom(Action<TProperty, CustomContext> action)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            checks.Add(new Check { Run = (v, path, chain, failures) => action(v, new CustomContext(new ValidationContext(chain), path, failures)) });
            return this;
        }

        /// <summary>Validates the value (each element for RuleForEach) with rules declared on an inline validator;
        /// failures are named from this property, e.g. "DocumentDetails[0].AcStockID". Null values are skipped.</summary>
        public RuleBuilder<T, TProperty> ChildRules(Action<InlineValidator<TProperty>> action)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            var child = new InlineValidator<TProperty>();
            action(child);
            checks.Add(new Check { Run = (v, path, chain, failures) => { if (v != null) child.Validate(v, new PropertyChain(path), failures); } });
            return this;
        }

        // ---- options on the last check ----

        public RuleBuilder<T, TProperty> WithMessage(string errorMessage)
        {
            if (checks.Count > 0) { checks[checks.Count - 1].Message = errorMessage; checks[checks.Count - 1].MessageFn = null; }
            return this;
        }

        public RuleBuilder<T, TProperty> WithMessage(Func<T, string> messageProvider)
        {
            if (checks.Count > 0) checks[checks.Count - 1].MessageFn = messageProvider;
            return this;
        }

        public RuleBuilder<T, TProperty> WithErrorCode(string errorCode)
        {
            if (checks.Count > 0) checks[checks.Count - 1].ErrorCode = errorCode;
            return this;
        }

        /// <summary>Guards the checks declared so far (or only the last one); given right after
        /// RuleFor/RuleForEach it guards the whole rule.</summary>
        public RuleBuilder<T, TProperty> When(Func<T, bool> predicate, ApplyConditionTo applyConditionTo = ApplyConditionTo.AllValidators)
        {
            if (predicate == null) throw new ArgumentNullException(nameof(predicate));
            if (checks.Count == 0) ruleConditions.Add(predicate);
            else if (applyConditionTo == ApplyConditionTo.CurrentValidator) checks[checks.Count - 1].Conditions.Add(predicate);
            else foreach (var c in checks) c.Conditions.Add(predicate);
            return this;
        }

        public RuleBuilder<T, TProperty> Unless(Func<T, bool> predicate, ApplyConditionTo applyConditionTo = ApplyConditionTo.AllValidators)
        {
            if (predicate == null) throw new ArgumentNullException(nameof(predicate));
            return When(x => !predicate(x), applyConditionTo);
        }
    }
}
