using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ellemex.Library.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// True when both sequences hold equal elements in the same order (two nulls are equal).
        /// </summary>
        public static bool EqualAll<T>(this IEnumerable<T> source, IEnumerable<T> other)
        {
            if (source == null || other == null)
            {
                return source == null && other == null;
            }

            return source.SequenceEqual(other);
        }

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

        /// <summary>
        /// Runs the action on each element of the sequence, in order.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, System.Action<T> action)
        {
            if (source == null) throw new System.ArgumentNullException("source");
            if (action == null) throw new System.ArgumentNullException("action");
            foreach (var item in source)
            {
                action(item);
            }
        }

        /// <summary>
        /// A new collection view over the items (sorting and filtering it leaves the items as they are).
        /// </summary>
        public static System.ComponentModel.ICollectionView CreateView(this IEnumerable source)
        {
            if (source == null) throw new System.ArgumentNullException("source");
            var list = source as IList;
            return list != null ? new System.Windows.Data.ListCollectionView(list) : new System.Windows.Data.CollectionView(source);
        }

        /// <summary>
        /// The position of the first element equal to the item; -1 when there is none.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> source, T item)
        {
            var comparer = EqualityComparer<T>.Default;
            return FindIndex(source, element => comparer.Equals(element, item));
        }

        /// <summary>
        /// The position of the first element that matches; -1 when none does.
        /// </summary>
        public static int FindIndex<T>(this IEnumerable<T> source, System.Predicate<T> match)
        {
            if (source == null) throw new System.ArgumentNullException("source");
            if (match == null) throw new System.ArgumentNullException("match");
            int index = 0;
            foreach (var element in source)
            {
                if (match(element))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }
    }
}
