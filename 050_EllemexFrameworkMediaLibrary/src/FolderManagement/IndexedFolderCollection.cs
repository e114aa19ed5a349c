/*
 * Keeps the watched folders as an observable list and records every insertion and removal in two
 * pending lists until SaveChanges commits them. InsertItem and RemoveItem, which every public Add
 * and Remove call reaches, keep those lists in step and drop duplicates. SaveChanges must run on
 * the library's thread. It first takes out folders that a visible parent folder supersedes, writes
 * every folder through the library's context in one save, and then raises its own event before the
 * library's.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.MediaLibrary.FolderManagement
{
    /// <summary>
    /// The watched (indexed) folders of a media library. Additions and removals are kept until
    /// <see cref="SaveChanges()"/>, which drops the folders that a watched parent folder supersedes,
    /// writes the folder configurations and reports the result.
    /// </summary>
    public class IndexedFolderCollection : ObservableCollection<IndexedFolder>
    {
        /// <summary>
        /// The library whose thread check, context and change reports SaveChanges relies on.
        /// </summary>
        private readonly MediaLibrary mediaLibrary;
        /// <summary>
        /// Folders inserted since the last save. A folder removed again before saving leaves this
        /// list instead of entering removed.
        /// </summary>
        private readonly List<IndexedFolder> added = new List<IndexedFolder>();
        /// <summary>
        /// Folders removed since the last save that were there before it; each one gets its Remove
        /// call during SaveChanges.
        /// </summary>
        private readonly List<IndexedFolder> removed = new List<IndexedFolder>();

        internal IndexedFolderCollection(MediaLibrary mediaLibrary, IEnumerable<IndexedFolder> folders)
            : base(folders)
        {
            this.mediaLibrary = mediaLibrary;
        }

        public event EventHandler<IndexedFoldersChangedEventArgs> IndexedFoldersChanged;

        /// <summary>
        /// Adds the folder that a media object id stands for, with a new folder configuration.
        /// </summary>
        public void Add(IMediaObjectId mediaObjectId)
        {
            var mediaPath = MediaLibrary.ObjectIdPathMapper.GetPathToObject(mediaObjectId as MediaObjectId);
            // This goes through the base Add and so reaches InsertItem: the folder is skipped when
            // an equal one is already present, and otherwise it becomes a pending addition.
            Add(new IndexedFolder(mediaPath, null));
        }

        /// <summary>
        /// Removes the watched folder of the drive at the local path; false when there is none.
        /// </summary>
        public bool Remove(Drive drive, string localPath)
        {
            if (drive == null) throw new ArgumentNullException("drive");
            if (string.IsNullOrEmpty(localPath)) return false;
            // Trailing separators are dropped on both sides and case is ignored, so "D:\Photos\"
            // matches a folder on the same drive whose local or folder path is "d:\photos".
            var path = localPath.TrimEnd('\\', '/');
            var folder = this.FirstOrDefault(item => item.EqualsDrive(drive) &&
                (string.Equals(item.LocalPath.TrimEnd('\\', '/'), path, StringComparison.OrdinalIgnoreCase) ||
                 string.Equals(item.FolderPath.TrimEnd('\\', '/'), path, StringComparison.OrdinalIgnoreCase)));
            return folder != null && Remove(folder);
        }

        protected override void InsertItem(int index, IndexedFolder item)
        {
            if (item == null) throw new ArgumentNullException("item");
            // Equality here means CompareTo returns zero, not the same reference. A second folder
            // that compares equal is dropped with no error and no change event.
            if (this.Any(folder => folder.CompareTo(item) == 0))
            {
                return;
            }
            base.InsertItem(index, item);
            // Inserting a folder that was removed since the last save cancels that removal, and
            // the folder then counts as added.
            removed.Remove(item);
            added.Add(item);
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            // A folder that was added and then removed before any save cancels out: it leaves
            // added and never enters removed, so SaveChanges neither writes nor reports it.
            if (!added.Remove(item))
            {
                removed.Add(item);
            }
        }

        public void ReportCollectionReset()
        {
            // SaveChanges takes superseded folders straight out of Items, which raises no
            // notification. This Reset tells bound views to read the whole list again.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public SupersedeDetectionResult SaveChanges()
        {
            return SaveChanges(null);
        }

        /// <summary>
        /// Saves the pending changes; <paramref name="changed"/> names folders whose settings
        /// changed beside the additions and removals.
        /// </summary>
        public SupersedeDetectionResult SaveChanges(ICollection<IndexedFolder> changed)
        {
            // Throws before anything changes when the library is disposed or the caller is on
            // another thread.
            mediaLibrary.VerifyAccess();

            var superseded = new List<IndexedFolder>();
            // The loop runs over a copy because superseded folders leave the list during the loop.
            // The parent search reads the live list, so a folder that is already superseded can't
            // serve as a parent.
            foreach (var folder in this.ToList())
            {
                var parent = this.FirstOrDefault(other => !ReferenceEquals(other, folder) && !other.IsHidden && folder.IsSubfolderOf(other));
                if (parent != null && parent.Supersede(folder))
                {
                    superseded.Add(folder);
                    // Items.Remove bypasses RemoveItem, so a superseded folder is never put in
                    // removed and gets no Remove call. Taking it out of added keeps a new folder
                    // that was superseded out of the reported additions.
                    Items.Remove(folder);
                    added.Remove(folder);
                }
            }
            // Removed folders are marked and written first, then the superseded ones, then the
            // remaining ones. The single Save(true) after them persists all of these and reports
            // them together.
            foreach (var folder in removed)
            {
                folder.Remove();
                folder.SaveChanges(mediaLibrary);
            }
            foreach (var folder in superseded)
            {
                folder.SaveChanges(mediaLibrary);
            }
            foreach (var folder in this)
            {
                folder.SaveChanges(mediaLibrary);
            }
            mediaLibrary.Save(true);

            // A null set gives no changed folders, and only folders still in the collection are
            // counted as changed.
            var changedFolders = changed != null ? changed.Except(added).Where(Contains) : Enumerable.Empty<IndexedFolder>();
            var result = new SupersedeDetectionResult(removed, added, superseded, changedFolders, Enumerable.Empty<IndexedFolder>());
            added.Clear();
            removed.Clear();
            if (superseded.Count > 0)
            {
                ReportCollectionReset();
            }
            if (result.HasChanges)
            {
                var args = new IndexedFoldersChangedEventArgs(result, mediaLibrary);
                var handler = IndexedFoldersChanged;
                if (handler != null)
                {
                    // Listeners of this collection are told first; the library then raises its own
                    // event and updates the shared folder list.
                    handler(this, args);
                }
                mediaLibrary.ReportIndexedFoldersChanged(args);
            }
            return result;
        }
    }
}
