using System.Collections.Generic;
using System.Linq;

namespace PlaybackLibrary
{
    internal static class CollectionExtensions
    {
        /// <summary>
        /// True when both sequences hold equal elements in the same order (both null counts as equal).
        /// </summary>
        public static bool EqualAll<T>(this IEnumerable<T> source, IEnumerable<T> other)
        {
            if (source == null || other == null)
            {
                return source == null && other == null;
            }
            return source.SequenceEqual(other);
        }
    }
}
