using System.Collections;
using System.Collections.Generic;

namespace Ellemex.Library.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// True when the sequence is null or holds no element.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            if (source == null)
            {
                return true;
            }
            var collection = source as ICollection<T>;
            if (collection != null)
            {
                return collection.Count == 0;
            }
            using (var enumerator = source.GetEnumerator())
            {
                return !enumerator.MoveNext();
            }
        }

        public static bool IsNullOrEmpty(this IEnumerable source)
        {
            if (source == null)
            {
                return true;
            }
            var collection = source as ICollection;
            if (collection != null)
            {
                return collection.Count == 0;
            }
            return !source.GetEnumerator().MoveNext();
        }
    }
}
