/*
 * Holds one share file change notification as three sequences (added, modified and deleted). An
 * internal constructor sets them once, and handlers can only read them.
 */
using System;
using System.Collections.Generic;

namespace Ellemex.Framework.MediaLibrary
{
    public class ShareFileChangedEventArgs : EventArgs
    {
        internal ShareFileChangedEventArgs(
            IEnumerable<ShareFile> addedShareFiles,
            IEnumerable<EntityWithModifications<ShareFile>> modifiedShareFiles,
            IEnumerable<ShareFile> deletedShareFiles)
        {
            this.Added = addedShareFiles;
            // Unlike Added and Deleted, modified entries come wrapped in EntityWithModifications
            // rather than as bare ShareFile objects.
            this.Modified = modifiedShareFiles;
            this.Deleted = deletedShareFiles;
        }
        public IEnumerable<ShareFile> Added { get; private set; }
        public IEnumerable<EntityWithModifications<ShareFile>> Modified { get; private set; }
        public IEnumerable<ShareFile> Deleted { get; private set; }
    }
}
