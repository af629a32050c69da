// Stand-in for ServiceStack.FluentValidation validators: IValidator, AbstractValidator<T> and InlineValidator<T>.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using ServiceStack.FluentValidation.Internal;
using ServiceStack.FluentValidation.Results;

namespace ServiceStack.FluentValidation
{
    /// <summary>A validator of any object; the host calls this form for request DTOs.</summary>
    public interface IValidator
    {
        ValidationResult Validate(object instance);
        bool CanValidateInstancesOfType(Type type);
    }

    public interface IValidator<in T> : IValidator
    {
        ValidationResult Validate(T instance);
    }

    internal interface IValidationRule<in T>
    {
        void Validate(T instance, PropertyChain chain, IList<ValidationFailure> failures);
    }

    /// <summary>Base of the request validators: rules are declared with RuleFor/RuleForEach
    /// (inside When blocks if need be) and all run, in order, on each Validate.</summary>
    public abstract class AbstractValidator<T> : IValidator<T>
    {
        readonly List<IValidationRule<T>> rules = new List<IValidationRule<T>>();
        readonly List<Func<T, bool>> whenScopes = new List<Func<T, bool>>();

        public RuleBuilder<T, TProperty> RuleFor<TProperty>(Expression<Func<T, TProperty>> expression)
        {
            if (expression == null) throw new ArgumentNullException(nameof(expression));
            var rule = new RuleBuilder<T, TProperty>(Names.MemberPath(expression), expression.Compile(), null, whenScopes.ToArray());
            rules.Add(rule);
            return rule;
        }

        public RuleBuilder<T, TElement> RuleForEach<TElement>(Expression<Func<T, IEnumerable<TElement>>> expression)
        {
            if (expression == null) throw new ArgumentNullException(nameof(expression));
            var rule = new RuleBuilder<T, TElement>(Names.MemberPath(expression), null, expression.Compile(), whenScopes.ToArray());
            rules.Add(rule);
            return rule;
        }

        /// <summary>Rules declared inside <paramref name="action"/> run only when <paramref name="predicate"/> holds.</summary>
        public void When(Func<T, bool> predicate, Action action)
        {
            if (predicate == null) throw new ArgumentNullException(nameof(predicate));
            whenScopes.Add(predicate);
            try { action(); }
            finally { whenScopes.RemoveAt(whenScopes.Count - 1); }
        }

        public ValidationResult Validate(T instance)
        {
            var result = new ValidationResult();
            Validate(instance, new PropertyChain(), result.Errors);
            return result;
        }

        internal void Validate(T instance, PropertyChain chain, IList<ValidationFailure> failures)
        {
            if (instance == null) throw new ArgumentNullException(nameof(instance), "Cannot pass a null model to Validate.");
            foreach (var rule in rules.ToArray())
                rule.Validate(instance, chain, failures);
        }

        /// <summary>
        /// A wrong type here fails with an InvalidCastException from the cast. FluentValidation
        /// first checks CanValidateInstancesOfType and throws an InvalidOperationException that
        /// names both types.
        /// </summary>
        ValidationResult IValidator.Validate(object instance) => Validate((T)instance);

        bool IValidator.CanValidateInstancesOfType(Type type) => typeof(T).IsAssignableFrom(type);
    }

    /// <summary>A validator whose rules are added from outside (ChildRules, ad-hoc checks in services).</summary>
    public class InlineValidator<T> : AbstractValidator<T>
    {
    }

    internal static class Names
    {
        /// <summary>"DocumentHeader.AcCustomerID" for x => x.DocumentHeader.AcCustomerID; "" for x => x or a computed value.</summary>
        public static string MemberPath(LambdaExpression expression)
        {
            var names = new List<string>();
            var e = Unwrap(expression.Body);
            while (true)
            {
                if (e is MemberExpression m) { names.Insert(0, m.Member.Name); e = Unwrap(m.Expression); }
                else if (e != null && e.NodeType == ExpressionType.ArrayLength) { names.Insert(0, "Length"); e = Unwrap(((UnaryExpression)e).Operand); }
                else break;
            }
            return e == expression.Parameters[0] ? string.Join(".", names) : "";
        }

        static Expression Unwrap(Expression e)
        {
            while (e != null && (e.NodeType == ExpressionType.Convert || e.NodeType == ExpressionType.ConvertChecked))
                e = ((UnaryExpression)e).Operand;
            return e;
        }

        /// <summary>"Document Header Ac Customer ID" for "DocumentHeader.AcCustomerID".</summary>
        public static string Display(string path)
        {
            if (string.IsNullOrEmpty(path)) return "Value";
            var sb = new StringBuilder();
            foreach (var part in path.Split('.'))
            {
                if (sb.Length > 0) sb.Append(' ');
                for (int i = 0; i < part.Length; i++)
                {
                    char c = part[i];
                    if (i > 0 && char.IsUpper(c) && (char.IsLower(part[i - 1]) || char.IsDigit(part[i - 1])
                        || (char.IsUpper(part[i - 1]) && i + 1 < part.Length && char.IsLower(part[i + 1]))))
                        sb.Append(' ');
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}
