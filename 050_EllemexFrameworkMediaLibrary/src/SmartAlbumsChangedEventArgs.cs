/*
 * Holds one smart album change notification as added, modified and deleted sequences. Only code in
 * the same assembly can create it, and handlers can only read the lists.
 */
using System;
using System.Collections.Generic;

namespace Ellemex.Framework.MediaLibrary
{
    public class SmartAlbumsChangedEventArgs : EventArgs
    {
        internal SmartAlbumsChangedEventArgs(
            IEnumerable<SmartAlbum> addedSmartAlbums,
            IEnumerable<SmartAlbum> modifiedSmartAlbums,
            IEnumerable<SmartAlbum> deletedSmartAlbums)
        {
            this.Added = addedSmartAlbums;
            // Modified holds plain SmartAlbum entities, not wrapped ones.
            this.Modified = modifiedSmartAlbums;
            this.Deleted = deletedSmartAlbums;
        }
        public IEnumerable<SmartAlbum> Added { get; private set; }
        public IEnumerable<SmartAlbum> Modified { get; private set; }
        public IEnumerable<SmartAlbum> Deleted { get; private set; }
    }
}
