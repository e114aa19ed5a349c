namespace Ellemex.Framework.MediaLibrary.Extensions
{
    using System.Collections.Generic;

    /// <summary>
    /// Reads an enumerator in portions: each enumeration of a portion continues where the
    /// enumerator stands. Internal: the callers outside this assembly import Ellemex.Library.Extensions
    /// or Ellemex.Framework.SmmBasics.Extensions beside this namespace, whose Take returns a list.
    /// </summary>
    internal static class EnumeratorExtensions
    {
        /// <summary>
        /// The next at most <paramref name="count"/> elements of <paramref name="enumerator"/>,
        /// read only when the result is enumerated.
        /// </summary>
        public static IEnumerable<T> Take<T>(this IEnumerator<T> enumerator, int count)
        {
            for (int i = 0; i < count && enumerator.MoveNext(); i++)
            {
                yield return enumerator.Current;
            }
        }
    }
}
