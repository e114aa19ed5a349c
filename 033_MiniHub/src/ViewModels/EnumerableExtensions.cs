using System;
using System.Collections;
using System.Collections.Generic;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// Sequence helpers of the browser's view models (the main view model reads selections, task
    /// lists and command-line values through them).
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// True for null and for a sequence (or text) without items.
        /// </summary>
        public static bool IsNullOrEmpty(this IEnumerable items)
        {
            if (items == null)
            {
                return true;
            }

            var enumerator = items.GetEnumerator();
            try
            {
                return !enumerator.MoveNext();
            }
            finally
            {
                var disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs the action on each item, in order.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            if (items == null)
                throw new ArgumentNullException("items");
            if (action == null)
                throw new ArgumentNullException("action");

            foreach (var item in items)
            {
                action(item);
            }
        }
    }
}
