/*
 * Reports the smart album tags added and deleted in one change. It has no modified list, and its
 * constructor is public.
 */
using System;
using System.Collections.Generic;

namespace Ellemex.Framework.MediaLibrary
{
    public class SmartAlbumTagsChangedEventArgs : EventArgs
    {
        public SmartAlbumTagsChangedEventArgs(IEnumerable<SmartAlbumTag> addedItems, IEnumerable<SmartAlbumTag> deletedItems)
        {
            // The parameter order is added first, then deleted.
            Deleted = deletedItems;
            Added = addedItems;
        }

        public IEnumerable<SmartAlbumTag> Added { get; private set; }

        public IEnumerable<SmartAlbumTag> Deleted { get; private set; }
    }
}
