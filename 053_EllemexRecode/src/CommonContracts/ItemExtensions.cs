using System;
using System.Collections.Generic;

namespace Ellemex.Recode.CommonContracts
{
    /// <summary>
    /// Walks the tree of a media source.
    /// </summary>
    public static class ItemExtensions
    {
        /// <summary>
        /// The number of the item's audio streams that are selected (enabled) for the output.
        /// </summary>
        public static int SelectedAudioTracks(this IItem item)
        {
            int count = 0;
            foreach (IItem descendant in item.Descendants())
            {
                if (descendant is IAudioStream && descendant.Enabled)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// The item's children, first to last (none for no item: a job's source before its import).
        /// </summary>
        public static IEnumerable<IItem> ImmediateChildren(this IItem item)
        {
            for (IItem child = item == null ? null : item.FirstChild; child != null; child = child.Next)
            {
                yield return child;
            }
        }

        /// <summary>
        /// Every item below this one, each before its own children.
        /// </summary>
        public static IEnumerable<IItem> Descendants(this IItem item)
        {
            foreach (IItem child in item.ImmediateChildren())
            {
                yield return child;
                foreach (IItem descendant in child.Descendants())
                {
                    yield return descendant;
                }
            }
        }
    }
}
