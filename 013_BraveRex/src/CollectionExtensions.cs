using System;
using System.Collections.Generic;

namespace BraveRex
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Index of the first item that matches, or -1; List.FindIndex for any list.
        /// </summary>
        public static int FindIndex<T>(this IList<T> list, Predicate<T> match)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (match(list[i]))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
