/*
 * Keeps a folder id list and one flag in memory, mirrored by a text file of Key=Value lines. Every
 * mutator changes the memory state under the lock and then rewrites the whole file through Save,
 * while Retrieve replaces the memory state from the file. Save stores a number above both this
 * object's version and the stored one. The watcher compares the stored number with this object's
 * version to tell its own writes from those of other processes. The watcher only signals a change
 * and never reloads the state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// The indexed folders (by the media object ids of the folders) and the Windows-library choice
    /// that the programs on this machine share. They are kept in a text file in the shared data
    /// folder; every change writes the file with a higher version, and a change that another
    /// process writes raises DataChanged.
    /// </summary>
    [Export(typeof(ISharedIndexedFolderSettings))]
    public class SharedIndexedFolderSettings : ISharedIndexedFolderSettings, ISharedDataStoreObject, IDisposable
    {
        private const string FileName = "SharedIndexedFolderSettings.txt";
        /// <summary>
        /// Version 0 stands for data never saved. The watcher never reports it, and a missing file
        /// or an unreadable Version line yields it.
        /// </summary>
        private const int freshDataVersion = 0;

        private readonly object sync = new object();
        private readonly string filePath;
        private readonly FileSystemWatcher watcher;
        /// <summary>
        /// AddFolders keeps this list in insertion order and free of duplicates, and Save writes it
        /// in that order.
        /// </summary>
        private readonly List<MediaObjectId> folderIds = new List<MediaObjectId>();
        private bool includeWindowsLibrary;
        private int dataVersion = freshDataVersion;

        public SharedIndexedFolderSettings()
            : this(Path.Combine(DefaultSettings.BaseDirectoryForSharedData, FileName))
        {
        }

        public SharedIndexedFolderSettings(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("filePath");
            }
            this.filePath = Path.GetFullPath(filePath);
            string folder = Path.GetDirectoryName(this.filePath);
            Directory.CreateDirectory(folder);
            // Loading before the watcher exists means the first read raises no DataChanged.
            this.Retrieve();

            this.watcher = new FileSystemWatcher(folder, Path.GetFileName(this.filePath));
            this.watcher.Changed += this.OnFileChanged;
            // Save puts the file in place by deleting it and moving the temporary file onto its
            // name, which the watcher reports as a rename or creation rather than a change. The
            // name filter keeps the ".tmp" writes themselves unseen.
            this.watcher.Created += this.OnFileChanged;
            this.watcher.Renamed += this.OnFileChanged;
            this.watcher.EnableRaisingEvents = true;
        }

        public event EventHandler DataChanged;

        public int DataVersion
        {
            get { lock (sync) { return dataVersion; } }
        }

        public int FreshDataVersion
        {
            get { return freshDataVersion; }
        }

        public bool IncludeWindowsLibrary
        {
            get { lock (sync) { return includeWindowsLibrary; } }
            set
            {
                lock (sync)
                {
                    includeWindowsLibrary = value;
                    // Saves even when the value is unchanged, which still raises the version and
                    // shows other processes a change.
                    this.Save();
                }
            }
        }

        public IEnumerable<IMediaObjectId> FolderIds
        {
            // Returns a copy, so callers can enumerate it while other threads add or remove
            // folders.
            get { lock (sync) { return folderIds.Cast<IMediaObjectId>().ToList(); } }
        }

        public void AddFolder(MediaObjectId folderId)
        {
            this.AddFolders(new[] { folderId });
        }

        public void AddFolders(IEnumerable<MediaObjectId> folderIds)
        {
            if (folderIds == null)
            {
                throw new ArgumentNullException("folderIds");
            }
            lock (sync)
            {
                // The filter runs lazily during the loop, so besides nulls and stored ids it also
                // skips a repeat within the same input: {a, a} adds a once. Save runs even when
                // nothing was added.
                foreach (var folderId in folderIds.Where(id => id != null && !this.folderIds.Contains(id)))
                {
                    this.folderIds.Add(folderId);
                }
                this.Save();
            }
        }

        public void RemoveFolder(MediaObjectId folderId)
        {
            lock (sync)
            {
                // Removing an id that is not in the list still saves and raises the version.
                this.folderIds.Remove(folderId);
                this.Save();
            }
        }

        /// <summary>
        /// Reads the shared state; nothing stored yet leaves the fresh state.
        /// </summary>
        public void Retrieve()
        {
            lock (sync)
            {
                string[] lines = ReadLines();
                // A missing file keeps the current memory state instead of resetting it.
                if (lines == null)
                {
                    return;
                }
                // Everything is reset first, so keys missing from the file fall back to fresh
                // values: no Version line gives 0, and no flag line gives false.
                folderIds.Clear();
                includeWindowsLibrary = false;
                dataVersion = freshDataVersion;
                foreach (var line in lines)
                {
                    int equals = line.IndexOf('=');
                    // Lines with no '=' or starting with '=' are skipped, and unknown keys fall
                    // through the switch. A value that int.Parse or bool.Parse rejects throws out
                    // of Retrieve.
                    if (equals <= 0)
                    {
                        continue;
                    }
                    // Only the first '=' splits the line, so a value may itself contain '='.
                    string value = line.Substring(equals + 1);
                    switch (line.Substring(0, equals))
                    {
                        case "Version":
                            dataVersion = int.Parse(value, CultureInfo.InvariantCulture);
                            break;
                        case "IncludeWindowsLibrary":
                            includeWindowsLibrary = bool.Parse(value);
                            break;
                        case "Folder":
                            folderIds.Add(new MediaObjectId(value));
                            break;
                    }
                }
            }
        }

        public void Dispose()
        {
            // Only the watcher needs releasing, because each read or write opens and closes the
            // file itself.
            watcher.Dispose();
        }

        private string[] ReadLines()
        {
            if (!File.Exists(filePath))
            {
                return null;
            }
            // Sharing read, write and delete lets this read go on while another process writes or
            // replaces the file.
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                // Splitting on both '\r' and '\n' with empty entries removed handles either line
                // ending and drops blank lines.
                return reader.ReadToEnd().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        /// <summary>
        /// Callers hold the lock. The version is raised before writing: an own version of 3 with a
        /// stored 5 gives 6, and a first save with no file gives 1.
        /// </summary>
        private void Save()
        {
            // The new version is above the stored one too, so a writer that missed another's
            // change still tells the others that the data changed.
            dataVersion = Math.Max(dataVersion, StoredVersion(ReadLines())) + 1;
            // Writes the format Retrieve parses: the Version line, the flag line, then one Folder
            // line per id.
            var text = new StringBuilder();
            text.Append("Version=").Append(dataVersion.ToString(CultureInfo.InvariantCulture)).AppendLine();
            text.Append("IncludeWindowsLibrary=").Append(includeWindowsLibrary.ToString(CultureInfo.InvariantCulture)).AppendLine();
            foreach (var folderId in folderIds)
            {
                text.Append("Folder=").Append(folderId.ToString()).AppendLine();
            }
            // Written beside and then put in place, so a reader never sees half a file.
            string temporary = filePath + ".tmp";
            File.WriteAllText(temporary, text.ToString(), Encoding.UTF8);
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            File.Move(temporary, filePath);
        }

        private static int StoredVersion(string[] lines)
        {
            // The first line starting exactly with "Version=" counts. A missing file, a missing
            // line or an unparsable number all give the fresh version 0.
            string versionLine = lines == null ? null : lines.FirstOrDefault(line => line.StartsWith("Version=", StringComparison.Ordinal));
            int version;
            return versionLine != null && int.TryParse(versionLine.Substring("Version=".Length), NumberStyles.Integer, CultureInfo.InvariantCulture, out version) ? version : freshDataVersion;
        }

        private void OnFileChanged(object sender, FileSystemEventArgs e)
        {
            // Only a version that this object did not write itself is a change of another process.
            string[] lines;
            try
            {
                // The event arrives on a watcher thread, possibly while the file is still being
                // replaced; an IOException then ends the check without raising anything.
                lines = ReadLines();
            }
            catch (IOException)
            {
                return;
            }
            int version = StoredVersion(lines);
            // Save sets dataVersion before writing, so the event for this object's own write of
            // version 6 reads 6 and stops here. When another process then writes 7, DataChanged is
            // raised.
            if (version == freshDataVersion || version == this.DataVersion)
            {
                return;
            }
            // Copying the handler first means a listener that unsubscribes on another thread
            // cannot leave a null delegate between the check and the call.
            var handler = DataChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
