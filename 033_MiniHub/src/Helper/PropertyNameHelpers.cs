using System;
using System.Linq.Expressions;

namespace MiniHub.Helper
{
    /// <summary>
    /// The name of a property named by a lambda (() => Property), for change notifications.
    /// </summary>
    public static class PropertyNameHelpers
    {
        public static string GetPropertyName<T>(Expression<Func<T>> property)
        {
            if (property == null)
                throw new ArgumentNullException("property");

            var body = property.Body as MemberExpression;
            if (body == null)
                throw new ArgumentException("The expression does not name a property.", "property");

            return body.Member.Name;
        }
    }
}
