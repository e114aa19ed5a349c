using System.Collections.Generic;

namespace Ellemex.Framework.SmmBasics.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// True when the collection is null or holds no element.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this ICollection<T> source)
        {
            return source == null || source.Count == 0;
        }

        /// <summary>
        /// Reads the next at most <paramref name="count"/> elements of the enumerator into a list;
        /// the enumerator stands after the last one read.
        /// </summary>
        public static IList<T> Take<T>(this IEnumerator<T> enumerator, int count)
        {
            var result = new List<T>();
            while (result.Count < count && enumerator.MoveNext())
            {
                result.Add(enumerator.Current);
            }
            return result;
        }
    }
}
