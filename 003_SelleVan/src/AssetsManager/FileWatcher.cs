/*
 * Process-wide singleton that watches single files and raises FileChanged when one is changed,
 * renamed or deleted. Each watched path has its own FileSystemWatcher with a use count: Register
 * adds one or raises the count, and UnRegister lowers it and disposes the watcher at zero, so
 * calls should come in pairs with the same path string. Watchers are found by rebuilding
 * "directory\filter" and comparing it with the given path by exact string equality. Handlers are
 * stored in a WeakEvent, and events come from the FileSystemWatcher's own callback thread.
 */
using System.Collections.Generic;
using System.IO;

using SelleVan.Common;

namespace SelleVan.AssetsManager
{
    public class FileWatcher
    {
        // Properties
        private static FileWatcher _fileWatcher;
        /// <summary>
        /// Maps each live watcher to the number of Register calls for its file that are not yet
        /// matched by UnRegister.
        /// </summary>
        Dictionary<FileSystemWatcher, int> workingWatchers;

        //AssetManager will register the watcher with standard way
        private WeakEvent<FileChangedHandler> _event = new WeakEvent<FileChangedHandler>();

        /// <summary>
        /// Occurs when file change.
        /// </summary>
        public event FileChangedHandler FileChanged
        {
            add
            {
                // Subscriptions go into the WeakEvent rather than a plain delegate field.
                _event.Add(value);
            }
            remove
            {
                _event.Remove(value);
            }
        }

        /// <summary>
        /// Raises the file changed event.
        /// </summary>
        /// <param name="args">The <see cref="FileChangedEventArgs"/> instance containing the event data.</param>
        public void RaiseEvent(FileChangedEventArgs args)
        {
            _event.Raise(this, args);
        }

        // Methods
        private FileWatcher()
        {
            workingWatchers = new Dictionary<FileSystemWatcher, int>();
        }

        /// <summary>
        /// Gets core instance of FileWatcher.
        /// </summary>
        /// <value>The instance.</value>
        public static FileWatcher Instance
        {
            get
            {
                // Created on first access and reused afterwards.
                if (_fileWatcher == null)
                {
                    _fileWatcher = new FileWatcher();
                }
                return _fileWatcher;
            }
        }

        /// <summary>
        /// Registers the specified file path.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        public void Register(string filePath)
        {
            // Paths that do not exist at registration are ignored, so a later UnRegister for them
            // finds nothing.
            if (!File.Exists(filePath))
            {
                return;
            }

            //Check to see if the given file path can be monitored
            FileSystemWatcher theWatcher = null;
            // A second Register for the same path reuses the watcher and raises its count instead
            // of creating another.
            if (IsWatcherExisted(filePath, out theWatcher))
            {
                workingWatchers[theWatcher]++;
                return;
            }

            //Otherwise, register a new watcher
            FileSystemWatcher newWatcher = CreateNewWatcher(filePath);
            Add(newWatcher);
        }

        /// <summary>
        /// Unregisters the specified file path.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        public void UnRegister(string filePath)
        {
            FileSystemWatcher theWatcher = null;
            if (IsWatcherExisted(filePath, out theWatcher))
            {
                workingWatchers[theWatcher]--;
                // At zero the watcher is removed and disposed; an UnRegister for an unknown path
                // does nothing.
                if (workingWatchers[theWatcher] <= 0)
                {
                    Remove(theWatcher);
                }
            }
        }

        #region Watcher Processing
        private bool IsWatcherExisted(string filePath, out FileSystemWatcher theWatcher)
        {
            theWatcher = null;

            //Check to see if the given file path can be monitored
            foreach (FileSystemWatcher watcher in workingWatchers.Keys)
            {
                // The path is compared case-sensitively after rebuilding: a watcher on "C:\a" with
                // filter "b.txt" matches only the exact string "C:\a\b.txt".
                if (filePath == FileWatcher.GenerateFullPath(watcher.Path, watcher.Filter))
                {
                    theWatcher = watcher;
                    return true;
                }
            }
            return false;
        }

        private static FileSystemWatcher CreateNewWatcher(string filePath)
        {
            string directory = null;
            string fileName = null;
            SeparateFullPath(filePath, out directory, out fileName);

            FileSystemWatcher newWatcher = new FileSystemWatcher();
            newWatcher.Path = directory;
            // The filter is the exact file name, so this watcher reports only that one file in its
            // directory.
            newWatcher.Filter = fileName;

            newWatcher.NotifyFilter = (NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.LastAccess);
            return newWatcher;
        }

        /// <summary>
        /// Handlers are attached and the count set to 1 before EnableRaisingEvents, so no event
        /// arrives before the watcher is recorded.
        /// </summary>
        private void Add(FileSystemWatcher newWatcher)
        {
            newWatcher.Changed += OnChanged;
            newWatcher.Renamed += OnChanged;
            newWatcher.Deleted += OnChanged;
            workingWatchers.Add(newWatcher, 1);
            newWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Unhooks, disables, disposes and forgets the watcher.
        /// </summary>
        private void Remove(FileSystemWatcher watcher)
        {
            // Events are switched off before handlers are detached and the watcher disposed, so no
            // callback runs on a watcher that is being torn down.
            watcher.EnableRaisingEvents = false;
            watcher.Changed -= OnChanged;
            watcher.Renamed -= OnChanged;
            watcher.Deleted -= OnChanged;
            workingWatchers.Remove(watcher);
            watcher.Dispose();
        }

        private void OnChanged(object sender, FileSystemEventArgs e)
        {
            if (e.ChangeType != WatcherChangeTypes.Renamed)
            {
                // For changes and deletes both paths carry the same full path.
                RaiseEvent(new FileChangedEventArgs(e.ChangeType, e.FullPath, e.FullPath));
            }
            else
            {
                // For renames the old path is taken from RenamedEventArgs, so subscribers can
                // match the file they registered.
                RaiseEvent(new FileChangedEventArgs(e.ChangeType, ((RenamedEventArgs)e).OldFullPath, ((RenamedEventArgs)e).FullPath));
            }
        }

        #region path convert
        private static string GenerateFullPath(string directory, string fileName)
        {
            return directory + "\\" + fileName;
        }

        private static void SeparateFullPath(string filePath, out string directory, out string fileName)
        {
            string directoryPart = Path.GetDirectoryName(filePath);
            if (directoryPart == null)
            {
                // GetDirectoryName returns null for a root path, so the root itself becomes the
                // watched directory.
                directoryPart = Path.GetPathRoot(filePath);
            }

            directory = directoryPart;
            fileName = Path.GetFileName(filePath);
        }
        #endregion
        #endregion
    }
}
