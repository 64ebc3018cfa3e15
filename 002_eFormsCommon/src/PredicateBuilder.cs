/*
 * Builds boolean expression trees over T that can be chained with And and Or. Each join invokes
 * the second lambda with the first lambda's parameters, so the result keeps a single parameter and
 * short-circuits through AndAlso or OrElse.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace eForms.Common
{
    public static class PredicateBuilder
    {
        /// <summary>
        /// These are neutral seeds: start an Or chain from False and an And chain from True. For
        /// example, False().Or(p) tests the same as p.
        /// </summary>
        public static Expression<Func<T, bool>> True<T>() { return f => true; }
        public static Expression<Func<T, bool>> False<T>() { return f => false; }

        public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> expr1, Expression<Func<T, bool>> expr2)
        {
            var invokedExpr = Expression.Invoke(expr2, expr1.Parameters.Cast<Expression>());
            return Expression.Lambda<Func<T, bool>>(Expression.OrElse(expr1.Body, invokedExpr), expr1.Parameters);
        }

        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> expr1, Expression<Func<T, bool>> expr2)
        {
            var invokedExpr = Expression.Invoke(expr2, expr1.Parameters.Cast<Expression>());
            return Expression.Lambda<Func<T, bool>>(Expression.AndAlso(expr1.Body, invokedExpr), expr1.Parameters);
        }
    }
}
