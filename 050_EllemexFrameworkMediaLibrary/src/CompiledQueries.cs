using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity.Core.Objects;
using System.Linq.Expressions;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Builds the compiled-query adapters with the argument types taken from the expression.
    /// </summary>
    internal static class CompiledQueries
    {
        public static QueryAdapter1<TContext, TArg, TResult> CreateQueryAdapter1<TContext, TArg, TResult>(
            Expression<Func<TContext, TArg, TResult>> expression) where TContext : ObjectContext
        {
            return new QueryAdapter1<TContext, TArg, TResult>(expression);
        }

        /// <summary>
        /// A query that yields rows: the adapter returns them as a sequence.
        /// </summary>
        public static QueryAdapter1<TContext, TArg, IEnumerable<TElement>> CreateQueryAdapter1<TContext, TArg, TElement>(
            Expression<Func<TContext, TArg, IQueryable<TElement>>> expression) where TContext : ObjectContext
        {
            return new QueryAdapter1<TContext, TArg, IEnumerable<TElement>>(
                Expression.Lambda<Func<TContext, TArg, IEnumerable<TElement>>>(expression.Body, expression.Parameters));
        }
    }
}
