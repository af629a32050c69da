using System;
using System.Linq.Expressions;
using ServiceStack.OrmLite;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Query helpers for OrmLite expressions used by the search handlers.
    /// </summary>
    public static class SqlExpressionExtensions
    {
        /// <summary>
        /// Adds the predicate to the query only when the condition holds, so an unset filter adds nothing.
        /// </summary>
        public static SqlExpression<T> WhereIf<T>(this SqlExpression<T> query, Expression<Func<T, bool>> predicate, bool condition)
        {
            return condition ? query.Where(predicate) : query;
        }
    }
}
