using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.FolderManagement;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// The watched folders of a library as the options dialog edits them: added and removed folders
    /// and changed media kinds stay pending in the library's folder collection until SaveChanges,
    /// and RevertChanges undoes the additions and removals. Every change of the library's
    /// collection runs on the library thread.
    /// </summary>
    public class IndexedFolderCollectionViewModel : ObservableCollection<IndexedFolderViewModel>
    {
        private readonly LibraryAdapter libraryAdapter;
        private readonly List<IndexedFolderViewModel> added = new List<IndexedFolderViewModel>();
        private readonly List<IndexedFolderViewModel> removed = new List<IndexedFolderViewModel>();
        private bool isAnyKindChanged;

        public IndexedFolderCollectionViewModel(LibraryAdapter libraryAdapter)
        {
            if (libraryAdapter == null)
            {
                throw new ArgumentNullException("libraryAdapter");
            }

            this.libraryAdapter = libraryAdapter;
            foreach (var folder in libraryAdapter.Invoke(mediaLibrary => mediaLibrary.IndexedFolders.ToList()))
            {
                Items.Add(new IndexedFolderViewModel(folder));
            }
        }

        /// <summary>
        /// True once the media kinds of a folder were changed; false clears the marks of all folders.
        /// </summary>
        public bool IsAnyKindChanged
        {
            get { return isAnyKindChanged || this.Any(folder => folder.IsKindChanged); }
            set
            {
                isAnyKindChanged = value;
                if (!value)
                {
                    foreach (var folder in this)
                    {
                        folder.IsKindChanged = false;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the folder at the path; false when it is watched already.
        /// </summary>
        public bool TryAdd(string folderPath)
        {
            if (string.IsNullOrEmpty(folderPath))
            {
                return false;
            }

            return TryAdd(new IndexedFolder(folderPath));
        }

        /// <summary>
        /// Adds the folder the data describes ("path" and its media kinds); false when it is
        /// watched already.
        /// </summary>
        public bool TryAdd(Dictionary<string, string> folderData)
        {
            if (folderData == null)
            {
                return false;
            }

            return TryAdd(new IndexedFolder(folderData));
        }

        /// <summary>
        /// The statistics of the watched folders on the drive of the file.
        /// </summary>
        public IEnumerable<IReadOnlyFolderStatistics> GetDriveStatistics(File entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            return libraryAdapter.Invoke(mediaLibrary =>
            {
                var drive = DriveOf(entity);
                return this.Where(folder => drive != null && folder.IndexedFolder.EqualsDrive(drive))
                           .Select(folder => folder.IndexedFolder.GetFolderStatistics(mediaLibrary))
                           .ToList();
            });
        }

        /// <summary>
        /// Removes every watched folder on the drive of the file.
        /// </summary>
        public void RemoveDrive(File entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            var drive = libraryAdapter.Invoke(mediaLibrary => DriveOf(entity));
            if (drive == null)
            {
                return;
            }

            foreach (var folder in this.Where(item => item.IndexedFolder.EqualsDrive(drive)).ToList())
            {
                Remove(folder);
            }
        }

        /// <summary>
        /// Writes the pending additions, removals and media kinds to the library.
        /// </summary>
        public void SaveChanges()
        {
            var changed = this.Where(folder => folder.IsKindChanged).Select(folder => folder.IndexedFolder).ToList();
            libraryAdapter.Invoke(mediaLibrary =>
            {
                mediaLibrary.IndexedFolders.SaveChanges(changed);
            });
            added.Clear();
            removed.Clear();
        }

        /// <summary>
        /// Takes back the additions and removals made since the last save.
        /// </summary>
        public void RevertChanges()
        {
            var toRemove = added.ToList();
            var toRestore = removed.ToList();
            libraryAdapter.Invoke(mediaLibrary =>
            {
                foreach (var folder in toRemove)
                {
                    mediaLibrary.IndexedFolders.Remove(folder.IndexedFolder);
                }

                foreach (var folder in toRestore)
                {
                    folder.IndexedFolder.Reset();
                    mediaLibrary.IndexedFolders.Add(folder.IndexedFolder);
                }
            });

            foreach (var folder in toRemove)
            {
                base.RemoveItem(IndexOf(folder));
            }

            foreach (var folder in toRestore)
            {
                base.InsertItem(Count, folder);
            }

            added.Clear();
            removed.Clear();
        }

        protected override void RemoveItem(int index)
        {
            var folder = this[index];
            libraryAdapter.Invoke(mediaLibrary =>
            {
                mediaLibrary.IndexedFolders.Remove(folder.IndexedFolder);
            });
            if (!added.Remove(folder))
            {
                removed.Add(folder);
            }

            base.RemoveItem(index);
        }

        private static Drive DriveOf(File entity)
        {
            var folder = entity.Folder;
            return folder == null ? null : folder.Drive;
        }

        private bool TryAdd(IndexedFolder indexedFolder)
        {
            if (this.Any(folder => folder.IndexedFolder.CompareTo(indexedFolder) == 0))
            {
                return false;
            }

            libraryAdapter.Invoke(mediaLibrary =>
            {
                mediaLibrary.IndexedFolders.Add(indexedFolder);
            });
            var viewModel = new IndexedFolderViewModel(indexedFolder);
            added.Add(viewModel);
            base.InsertItem(Count, viewModel);
            return true;
        }
    }
}
