using System;
using System.Collections.Generic;

namespace Utilities.Extensions
{
    /// <summary>
    /// Extension methods over sequences.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>Runs the action on each item of the sequence, in order.</summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
                action(item);
        }
    }
}
