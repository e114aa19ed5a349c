using System;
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
    }
}
