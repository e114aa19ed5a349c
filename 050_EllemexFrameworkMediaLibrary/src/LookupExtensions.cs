/*
 * Reads one group of an ILookup, and yields an empty sequence instead when the lookup is null or
 * lacks the key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ellemex.Framework.MediaLibrary
{
    internal static class LookupExtensions
    {
        public static IEnumerable<TElement> TryGetValues<TKey, TElement>(this ILookup<TKey, TElement> lookup, TKey key)
        {
            if (lookup == null || !lookup.Contains(key))
                return Enumerable.Empty<TElement>();

            return lookup[key];
        }
    }
}
