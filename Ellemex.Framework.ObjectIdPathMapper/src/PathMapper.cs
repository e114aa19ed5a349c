/*
 * Gives media objects ids that survive folder moves by storing one SQLite row per volume
 * descriptor and one row per mapped folder, which holds the volume and a path ending in '/'.
 * GetObjectId splits a path into its folder and base name, finds or adds the volume and folder
 * rows, and pairs the folder's row id with the name. GetPathToObject joins those rows back into a
 * path. MoveFolder and DeleteVolume rewrite or remove every folder row under a prefix inside one
 * transaction. When MoveFolder replaces a folder id, it records the change in IdChange, which
 * LastChangeIndex and GetChangesBetweenIndexes read back. All database work runs on the single
 * connection under one lock, and the private helpers expect the caller to hold it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Common;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.ObjectIdPathMapper
{
    /// <summary>
    /// Maps the paths of media objects to their ids and back. Each folder gets a number, kept in the
    /// SQLite database with its volume and its path on the volume; a file's id is the number of
    /// its folder and its escaped name, a folder's id its own number and an empty name. Moving a
    /// folder keeps the numbers, so the ids of the files in it stay the same; where a moved folder
    /// replaces a folder already mapped at the target, the change of id is recorded.
    /// </summary>
    [Export(typeof(IObjectIdPathMapper))]
    public class PathMapper : IObjectIdPathMapper, IDisposable
    {
        /// <summary>
        /// The database's name in the shared data folder.
        /// </summary>
        public const string DatabaseFileName = "PathMapper.db";

        /// <summary>
        /// Guards the one connection: every public member that touches the database takes this
        /// lock, and FindVolume, FoldersBelow, Command, Execute and Scalar are only called from
        /// code that holds it or from the constructor.
        /// </summary>
        private readonly object sync = new object();
        /// <summary>
        /// Dispose sets this to null, and from then on Command throws ObjectDisposedException for
        /// every further call.
        /// </summary>
        private SQLiteConnection connection;

        /// <summary>
        /// Uses the database in the shared data folder and passes no messenger.
        /// </summary>
        public PathMapper()
            : this(Path.Combine(DefaultSettings.BaseDirectoryForSharedData, DatabaseFileName), null)
        {
        }

        /// <param name="databasePath">the database file; created with its folder when missing</param>
        /// <param name="messenger">the processes' message channel (the mapper sends nothing: the database itself is shared)</param>
        public PathMapper(string databasePath, ISimpleIpc messenger)
        {
            if (string.IsNullOrEmpty(databasePath))
            {
                throw new ArgumentException("You need to specify a path for the database", "databasePath");
            }
            // The full path makes GetDirectoryName return a real folder even for a bare file name
            // such as "PathMapper.db", so CreateDirectory gets a usable argument.
            databasePath = Path.GetFullPath(databasePath);
            Directory.CreateDirectory(Path.GetDirectoryName(databasePath));
            connection = new SQLiteConnection(string.Format(CultureInfo.InvariantCulture, "Data Source={0}", databasePath));
            try
            {
                connection.Open();
                // The embedded table script runs on every construction, including against a
                // database file that already exists.
                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ellemex.Framework.ObjectIdPathMapper.script.createtables.sql"))
                using (var reader = new StreamReader(stream))
                {
                    Execute(reader.ReadToEnd());
                }
            }
            catch
            {
                // A failed open or a failed script leaves no open connection behind, and the
                // exception still reaches the caller.
                connection.Dispose();
                throw;
            }
        }

        /// <summary>
        /// The index of the newest recorded id change (0 when none was recorded).
        /// </summary>
        public long LastChangeIndex
        {
            get
            {
                lock (sync)
                {
                    // IFNULL turns the NULL that MAX gives on an empty IdChange table into 0, the
                    // index before any recorded change.
                    return Convert.ToInt64(Scalar("SELECT IFNULL(MAX(ChangeIndex), 0) FROM IdChange"), CultureInfo.InvariantCulture);
                }
            }
        }

        public MediaObjectId GetObjectId(IMediaPath path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            string pathOnVolume = path.PathOnVolume;
            string folderPath;
            string baseName;
            if (path.IsDirectory)
            {
                // A folder's id uses the folder itself with a trailing '/' added when missing, so
                // "/photos" becomes "/photos/" with an empty base name.
                folderPath = AsFolderPath(pathOnVolume);
                baseName = string.Empty;
            }
            else
            {
                // For a file, the folder part keeps its trailing '/': "/photos/a.jpg" splits into
                // "/photos/" and "a.jpg". A path with no '/' gives -1 here and an empty folder
                // part.
                int separator = pathOnVolume.LastIndexOf('/');
                folderPath = pathOnVolume.Substring(0, separator + 1);
                baseName = pathOnVolume.Substring(separator + 1);
            }
            // Only a file path without any '/' fails here, because AsFolderPath turns even an
            // empty directory path into "/".
            if (folderPath.Length == 0)
            {
                throw new PathMapperException("Not a path on a volume: " + pathOnVolume);
            }
            lock (sync)
            {
                // With create set, FindVolume always returns a value, adding a volume row when no
                // stored descriptor matches.
                long volumeId = FindVolume(path.Volume, true).Value;
                // The lookup matches the folder path exactly, case included. The first lookup
                // inserts the row, so later calls for any file in that folder get the same folder
                // id.
                object folderId = Scalar("SELECT FolderId FROM Folder WHERE VolumeId = @volume AND Path = @path", volumeId, folderPath);
                if (folderId == null)
                {
                    Execute("INSERT INTO Folder (VolumeId, Path) VALUES (@volume, @path)", volumeId, folderPath);
                    // LastInsertRowId is per connection and is read while the lock is still held,
                    // so it is the row this call just inserted.
                    folderId = connection.LastInsertRowId;
                }
                return new MediaObjectId(Convert.ToInt64(folderId, CultureInfo.InvariantCulture), baseName);
            }
        }

        public MediaObjectId GetObjectIdFromBaseName(long folderId, string baseName, bool isNewWifiDevice)
        {
            // Builds the id from its parts without touching the database, so the folder id is not
            // checked to exist.
            return new MediaObjectId(folderId, baseName, isNewWifiDevice);
        }

        public MediaObjectId GetObjectIdFromWindowsBaseName(long folderId, string windowsBaseName)
        {
            if (windowsBaseName == null)
            {
                throw new ArgumentNullException("windowsBaseName");
            }
            // The Windows name is escaped with MediaPath.EscapePath first, which gives the escaped
            // form of name that the ids carry.
            return GetObjectIdFromBaseName(folderId, MediaPath.EscapePath(windowsBaseName), false);
        }

        public IEnumerable<MediaObjectId> GetObjectIds(IEnumerable<IMediaPath> paths)
        {
            if (paths == null)
            {
                throw new ArgumentNullException("paths");
            }
            // ToList maps every path at once, so the folder rows exist when this returns rather
            // than when the result is enumerated. A path that fails stops the whole call.
            return paths.Select(this.GetObjectId).ToList();
        }

        /// <summary>
        /// The path of the object, or null when its folder is not mapped.
        /// </summary>
        public IMediaPath GetPathToObject(MediaObjectId objectId)
        {
            if (objectId == null)
            {
                throw new ArgumentNullException("objectId");
            }
            lock (sync)
            {
                using (var command = Command("SELECT v.Descriptor, f.Path FROM Folder f JOIN Volume v ON v.VolumeId = f.VolumeId WHERE f.FolderId = @id", objectId.FolderId))
                using (var reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                    {
                        return null;
                    }
                    // Folder paths end in '/', so appending the base name gives the file's path. A
                    // folder id's empty base name gives the folder path with its trailing '/'.
                    return new MediaPath(VolumeDescriptor.Deserialize(reader.GetString(0)), reader.GetString(1) + objectId.BaseName);
                }
            }
        }

        /// <summary>
        /// Maps the folder and the folders below it to the new path; their ids stay.
        /// </summary>
        public void MoveFolder(IMediaPath oldPath, IMediaPath newPath)
        {
            if (oldPath == null)
            {
                throw new ArgumentNullException("oldPath");
            }
            if (newPath == null)
            {
                throw new ArgumentNullException("newPath");
            }
            // Both prefixes end in '/', so moving "/a" touches "/a/" and "/a/x/" but not "/ab/".
            string oldPrefix = AsFolderPath(oldPath.PathOnVolume);
            string newPrefix = AsFolderPath(newPath.PathOnVolume);
            lock (sync)
            {
                // If the old volume is unknown, nothing is mapped and nothing is moved. The new
                // volume is only created once there is something to move.
                long? oldVolumeId = FindVolume(oldPath.Volume, false);
                if (oldVolumeId == null)
                {
                    return;
                }
                long newVolumeId = FindVolume(newPath.Volume, true).Value;
                // One transaction makes the updates, deletes and change records for all folders
                // under the prefix land together or not at all.
                using (var transaction = connection.BeginTransaction())
                {
                    // FoldersBelow includes the moved folder itself, whose path equals the prefix.
                    // Its prefix match ignores case, while the target lookup below does not.
                    foreach (var folder in FoldersBelow(oldVolumeId.Value, oldPrefix))
                    {
                        // Keeps the part below the old prefix: with oldPrefix "/a/", newPrefix
                        // "/b/" and folder "/a/x/", the moved path is "/b/x/".
                        string movedPath = newPrefix + folder.Value.Substring(oldPrefix.Length);
                        object staleId = Scalar("SELECT FolderId FROM Folder WHERE VolumeId = @volume AND Path = @path", newVolumeId, movedPath);
                        // A different folder already mapped at the target loses its row, and the
                        // change from its id to the moved folder's id is recorded, both as folder
                        // ids with empty base names. When a folder is moved onto its own place,
                        // the row found is the folder itself, and nothing is recorded.
                        if (staleId != null && Convert.ToInt64(staleId, CultureInfo.InvariantCulture) != folder.Key)
                        {
                            long stale = Convert.ToInt64(staleId, CultureInfo.InvariantCulture);
                            Execute("DELETE FROM Folder WHERE FolderId = @id", stale);
                            Execute("INSERT INTO IdChange (OldValue, NewValue, Timestamp) VALUES (@old, @new, @time)",
                                new MediaObjectId(stale, string.Empty).ToString(), new MediaObjectId(folder.Key, string.Empty).ToString(), DateTime.UtcNow.ToBinary());
                        }
                        // The folder keeps its FolderId, so every file id built on it still
                        // resolves, now to the new path.
                        Execute("UPDATE Folder SET VolumeId = @volume, Path = @path WHERE FolderId = @id", newVolumeId, movedPath, folder.Key);
                    }
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Forgets the folders at and below the path; at the root, the whole volume.
        /// </summary>
        public void DeleteVolume(IMediaPath volumePath)
        {
            if (volumePath == null)
            {
                throw new ArgumentNullException("volumePath");
            }
            // For the path "/" the prefix is "/", which every folder path on the volume starts
            // with.
            string prefix = AsFolderPath(volumePath.PathOnVolume);
            lock (sync)
            {
                long? volumeId = FindVolume(volumePath.Volume, false);
                if (volumeId == null)
                {
                    return;
                }
                using (var transaction = connection.BeginTransaction())
                {
                    foreach (var folder in FoldersBelow(volumeId.Value, prefix))
                    {
                        Execute("DELETE FROM Folder WHERE FolderId = @id", folder.Key);
                    }
                    // Only a delete at the volume's root also forgets the volume row; a delete
                    // below the root leaves the row for the other folders.
                    if (prefix == "/")
                    {
                        Execute("DELETE FROM Volume WHERE VolumeId = @id", volumeId.Value);
                    }
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// The id changes recorded after index start, up to and including index end, oldest first.
        /// </summary>
        public IEnumerable<IMediaObjectIdChange> GetChangesBetweenIndexes(long start, long end)
        {
            var changes = new List<IMediaObjectIdChange>();
            lock (sync)
            {
                // Passing a LastChangeIndex read earlier as start and the current one as end
                // returns just the changes recorded in between; for example, start 3 and end 5
                // return changes 4 and 5.
                using (var command = Command("SELECT OldValue, NewValue, Timestamp FROM IdChange WHERE ChangeIndex > @start AND ChangeIndex <= @end ORDER BY ChangeIndex", start, end))
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        changes.Add(new MediaObjectIdChange
                        {
                            OldValue = new MediaObjectId(reader.GetString(0)),
                            NewValue = new MediaObjectId(reader.GetString(1)),
                            Timestamp = DateTime.FromBinary(reader.GetInt64(2))
                        });
                    }
                }
            }
            return changes;
        }

        public void Dispose()
        {
            lock (sync)
            {
                // A second Dispose finds the connection null and does nothing.
                if (connection != null)
                {
                    connection.Dispose();
                    connection = null;
                }
            }
        }

        private static string AsFolderPath(string pathOnVolume)
        {
            // Produces the form every stored folder path has: "/a" and "/a/" both become "/a/",
            // and an empty path becomes "/".
            return pathOnVolume.EndsWith("/", StringComparison.Ordinal) ? pathOnVolume : pathOnVolume + "/";
        }

        /// <summary>
        /// The mapped volume that the descriptor matches best; a new one when none matches and create is set.
        /// </summary>
        private long? FindVolume(IVolumeDescriptor volume, bool create)
        {
            if (volume == null)
            {
                throw new PathMapperException("The path has no volume.");
            }
            // Because bestScore starts at 0, a stored descriptor must compare above 0 to match. On
            // equal scores, the row read first wins.
            long? best = null;
            int bestScore = 0;
            using (var command = Command("SELECT VolumeId, Descriptor FROM Volume"))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    int score = volume.CompareTo(VolumeDescriptor.Deserialize(reader.GetString(1)));
                    if (score > bestScore)
                    {
                        best = reader.GetInt64(0);
                        bestScore = score;
                    }
                }
            }
            if (best == null && create)
            {
                // Stores the serialized descriptor that GetPathToObject and later FindVolume calls
                // deserialize.
                Execute("INSERT INTO Volume (Descriptor) VALUES (@descriptor)", volume.Serialize());
                best = connection.LastInsertRowId;
            }
            return best;
        }

        /// <summary>
        /// Returns the id and path of each folder on the volume whose path starts with the prefix,
        /// ignoring case. The rows are all read into a list first, so the reader is closed before
        /// callers run their writes.
        /// </summary>
        private List<KeyValuePair<long, string>> FoldersBelow(long volumeId, string prefix)
        {
            var folders = new List<KeyValuePair<long, string>>();
            using (var command = Command("SELECT FolderId, Path FROM Folder WHERE VolumeId = @volume", volumeId))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    string path = reader.GetString(1);
                    if (path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    {
                        folders.Add(new KeyValuePair<long, string>(reader.GetInt64(0), path));
                    }
                }
            }
            return folders;
        }

        /// <summary>
        /// A command whose @ parameters take the values in the order they appear in the text.
        /// </summary>
        private DbCommand Command(string text, params object[] values)
        {
            if (connection == null)
            {
                throw new ObjectDisposedException("PathMapper");
            }
            var command = connection.CreateCommand();
            command.CommandText = text;
            // Names are taken in order of first appearance with duplicates dropped, and each is
            // bound to the value at the same position. For example, "VolumeId = @volume AND Path =
            // @path" with (5, "/a/") binds @volume to 5 and @path to "/a/". A name used twice
            // takes one value, and values needs one entry per distinct name.
            var names = System.Text.RegularExpressions.Regex.Matches(text, @"@\w+").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Value).Distinct().ToList();
            for (int i = 0; i < names.Count; i++)
            {
                command.Parameters.Add(new SQLiteParameter(names[i], values[i]));
            }
            return command;
        }

        private void Execute(string text, params object[] values)
        {
            using (var command = Command(text, values))
            {
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns the first column of the first row, or null when the query yields no row, which
        /// GetObjectId and MoveFolder test for.
        /// </summary>
        private object Scalar(string text, params object[] values)
        {
            using (var command = Command(text, values))
            {
                return command.ExecuteScalar();
            }
        }
    }
}
