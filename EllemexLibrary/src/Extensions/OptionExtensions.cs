using System;
using System.Collections.Generic;

namespace Ellemex.Library.Extensions
{
    /// <summary>
    /// A value that may be missing, as a sequence of at most one element.
    /// </summary>
    public static class OptionExtensions
    {
        /// <summary>
        /// The value when it meets the condition, otherwise nothing.
        /// </summary>
        public static IEnumerable<T> OptionIf<T>(this T value, Func<T, bool> predicate)
        {
            if (predicate(value))
            {
                yield return value;
            }
        }

        /// <summary>
        /// Runs the action on each value there is.
        /// </summary>
        public static void Iter<T>(this IEnumerable<T> values, Action<T> action)
        {
            foreach (var value in values)
            {
                action(value);
            }
        }
    }
}
