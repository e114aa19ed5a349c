using System;
using System.Collections.Generic;
using System.Linq;

namespace Ellemex.Duplicate.Helper
{
    /// <summary>
    /// Sequence helpers of the result views: run an action on each element, test for no elements.
    /// </summary>
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source.ToList())
            {
                action(item);
            }
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }
    }
}
