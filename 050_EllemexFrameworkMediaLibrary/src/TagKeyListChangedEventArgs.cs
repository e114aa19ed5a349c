/*
 * Event data holding one sorted list that maps int keys to int arrays; only this assembly can
 * construct it.
 */
namespace Ellemex.Framework.MediaLibrary
{
    using System;
    using System.Collections.Generic;

    public class TagKeyListChangedEventArgs : EventArgs
    {
        internal TagKeyListChangedEventArgs(SortedList<int, int[]> changedEntry)
        {
            this.ChangedEntry = changedEntry;
        }

        public SortedList<int, int[]> ChangedEntry { get; private set; }
    }
}
