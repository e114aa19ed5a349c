/*
 * Two sequence helpers: Take cuts a window of items around a visible range with a margin on each
 * side, and ConcatStrings joins the non-empty strings with Separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ellemex.Library.Extensions;

namespace Elnolin.Sdk.Helper
{
    static class ListViewDisplayHelperExtensions
    {
        /// <summary>
        /// Использовать в качестве разделителя
        /// </summary>
        public const string Separator = "; ";

        /// <summary>
        /// Returns the items from startIndex - delta to startIndex + visibleItemCount + delta,
        /// clamped to the source; Count() enumerates the source one more time. With start 30, 10
        /// visible, delta 100 and 50 items: skip 0, last index min(140, 49) = 49, take 50.
        /// </summary>
        public static IEnumerable<TSource> Take<TSource>(this IEnumerable<TSource> allItems, int startIndex, int visibleItemCount, int delta)
        {
            if( allItems == null )
            {
                throw new ArgumentNullException("allItems");
            }

            int skipCount = Math.Max(startIndex - delta, 0);
            int lastItemIndex = Math.Min(startIndex + visibleItemCount + delta, allItems.Count() - 1);
            int takeCount = lastItemIndex - skipCount + 1;
            return allItems.Skip(skipCount).Take(takeCount);
        }

        /// <summary>
        /// Объединить строки с помощью разделителя <see cref="Separator"/>
        /// </summary>
        public static string ConcatStrings(this IEnumerable<string> strings)
        {
            if( strings.IsNullOrEmpty() )
            {
                return String.Empty;
            }

            // Each non-empty string is preceded by the separator, and the leading one is cut off
            // below, so ["a", "", "b"] becomes "; a; b" and then "a; b".
            string agregatedString = strings.Aggregate(new StringBuilder(), (sb, name) =>
            {
                if( !String.IsNullOrEmpty(name) )
                {
                    sb.Append(Separator);
                    sb.Append(name);
                }
                return sb;
            }).ToString();

            // When every string is empty the builder stays empty and so does the result.
            if( String.IsNullOrEmpty(agregatedString) || agregatedString.Length <= 1 )
            {
                return String.Empty;
            }
            return agregatedString.Substring(Separator.Length);
        }
    }
}
