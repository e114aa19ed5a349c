/*
 * Orders tags by TagName with an ordinal comparison, puts null tags first, and is used through one
 * shared instance.
 */
using System;
using System.Collections.Generic;

namespace Ellemex.Framework.MediaLibrary
{
    internal class TagComparer : IComparer<Tag>
    {
        private static TagComparer instance = new TagComparer();

        public int Compare(Tag x, Tag y)
        {
            if (x == null && y == null)
            {
                return 0;
            }
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }

            // Ordinal compares character codes, so "Zoo" sorts before "apple", and a null name
            // sorts before any non-null name.
            return String.Compare(x.TagName, y.TagName, StringComparison.Ordinal);
        }

        public static TagComparer Instance => instance;
    }
}
