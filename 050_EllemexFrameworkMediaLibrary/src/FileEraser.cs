/*
 * Starts background deletion of files and folders and returns a task id for each. Every request
 * schedules a ResetFileStateTask, which flags the files with IsFileDeleting, and then a
 * DeleteFilesTask, whose folder query only picks up files carrying that flag. Folder requests can
 * also add the folder id to a comma-separated Configuration row, which EraseAll reads to start
 * those deletions again. A delete task that completes without being aborted removes its folder id
 * from that row, and ErasingCompleted then reports its id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Carries the id that Erase returned for the finished delete task.
    /// </summary>
    public class ErasingCompletedEventArgs : EventArgs
    {
        public ErasingCompletedEventArgs(int taskId)
        {
            TaskId = taskId;
        }

        public int TaskId { get; set; }
    }

    public class FileEraser
    {
        public event EventHandler<ErasingCompletedEventArgs> ErasingCompleted;

        /// <summary>
        /// Configuration key whose value holds the pending folder ids, for example "12,40".
        /// </summary>
        private const string deletingFolderIdListTag = "MediaLibrary.DeletingFolderIdList";
        private LibraryAdapter libraryAdapter;
        /// <summary>
        /// Incremented with Interlocked before each use, so the first task id is 1 and concurrent
        /// calls get distinct ids.
        /// </summary>
        private int startId = 0;
        private readonly char[] delimiter = new char[] {','};

        public FileEraser(LibraryAdapter adapter)
        {
            libraryAdapter = adapter;
        }

        public int DeleteFiles(IEnumerable<File> files)
        {
            // Null or empty input schedules nothing and returns 0, which no task gets since ids
            // start at 1.
            if (files != null && files.Any())
            {
                var resetTask = new ResetFileStateTask(files, libraryAdapter);
                libraryAdapter.TaskScheduler.Add(resetTask);
                return Erase(files);
            }
            else
            {
                return 0;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public int DeleteFolder(Folder folder, bool isMarkInDatabase = true)
        {
            if (folder != null)
            {
                var resetTask = new ResetFileStateTask(folder, libraryAdapter);
                libraryAdapter.TaskScheduler.Add(resetTask);
                return Erase(folder, isMarkInDatabase);
            }
            else
            {
                return 0;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public IEnumerable<int> EraseAll(MediaLibrary mediaLibrary)
        {
            var result = new List<int>();
            // Null when nothing is recorded, giving an empty result; otherwise each listed id that
            // matches an existing folder gets a new reset and delete task, and the id stays listed
            // until that task completes.
            var folderIds = GetDeletingFolderIdList(mediaLibrary);
            if (folderIds != null)
            {
                var query = mediaLibrary.Entities.Folder.Where(folder => folderIds.Contains(folder.PKFolder));
                foreach (var folder in query)
                {
                    result.Add(DeleteFolder(folder, false));
                }
            }

            return result;
        }

        /// <summary>
        /// Erases the files last marked deleted (FileStates.IsFileDeleted) on the drive named
        /// driveName (every drive when it is empty): after skipping skipCount of them, at most
        /// maxCount (0: all), in key order. With byFolder each folder gets its own task. Returns
        /// the task ids, none when no file is marked.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public IList<int> EraseLastDeleted(MediaLibrary mediaLibrary, int skipCount, int maxCount, string driveName, bool byFolder)
        {
            var query = mediaLibrary.Entities.File.Where(file => (file.StateInternal & (int)FileStates.IsFileDeleted) != 0);
            if (!string.IsNullOrEmpty(driveName))
            {
                var entities = mediaLibrary.Entities;
                query = from file in query
                        join folder in entities.Folder on file.FKFolder equals folder.PKFolder
                        join drive in entities.Drive on folder.FKDrive equals drive.PKDrive
                        where drive.DriveName == driveName
                        select file;
            }
            // A negative skipCount counts as 0; ordering by PKFile fixes which files Skip and Take
            // select.
            query = query.OrderBy(file => file.PKFile).Skip(Math.Max(skipCount, 0));
            if (maxCount > 0)
            {
                query = query.Take(maxCount);
            }

            var files = query.ToList();
            // Example: files in folders 3, 3 and 8 with byFolder give two lists, one of two files
            // and one of one, and so two task ids.
            var groups = byFolder ? files.GroupBy(file => file.FKFolder).Select(group => group.ToList()) : new[] { files };
            // Empty groups are dropped, so no match yields no ids rather than a 0; each
            // DeleteFiles call also schedules its own reset task.
            return groups.Where(group => group.Any()).Select(group => DeleteFiles(group)).ToList();
        }

        internal int Erase(Folder folder, bool isMarkInDatabase)
        {
            int taskId = Interlocked.Increment(ref startId);
            var task = new DeleteFilesTask(libraryAdapter, folder, taskId);
            task.Completed += OnTaskCompelete;
            libraryAdapter.TaskScheduler.Add(task);
            // The folder id is written through libraryAdapter.Invoke after the delete task is
            // already scheduled.
            if (isMarkInDatabase)
            {
                libraryAdapter.Invoke(mediaLibrary =>
                {
                    AddDeletingFolderIdList(mediaLibrary, folder.PKFolder);
                });
            }
            return taskId;
        }

        internal int Erase(IEnumerable<File> files)
        {
            int taskId = Interlocked.Increment(ref startId);
            var task = new DeleteFilesTask(libraryAdapter, files, taskId);
            task.Completed += OnTaskCompelete;
            libraryAdapter.TaskScheduler.Add(task);

            return taskId;
        }

        private void OnTaskCompelete(object sender, SmmBasics.TaskCompletedEventArgs args)
        {
            // Completions of other task types are ignored.
            var task = args.Task as DeleteFilesTask;
            if (task != null)
            {
                // Only a task that was not aborted clears its folder id, so an aborted folder
                // deletion stays listed for EraseAll.
                if (!task.IsAborted)
                {
                    libraryAdapter.Invoke(mediaLibrary =>
                    {
                        RemoveDeletingFolderIdList(mediaLibrary, task.DeletingFolderId);
                    });
                }
            }
            // Detaches itself and raises ErasingCompleted only when that event has subscribers;
            // otherwise the handler stays attached to the task.
            if (ErasingCompleted != null)
            {
                if (task != null)
                {
                    task.Completed -= OnTaskCompelete;
                    ErasingCompleted(this, new ErasingCompletedEventArgs(task.TaskIdentity));
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public List<long> GetDeletingFolderIdList(MediaLibrary mediaLibrary)
        {
            // Returns null rather than an empty list when the row is missing or its value empty;
            // EraseAll checks for null.
            var deleteConfig = mediaLibrary.Entities.Configuration.FirstOrDefault(config => config.Key == deletingFolderIdListTag);
            if (deleteConfig == null || string.IsNullOrEmpty(deleteConfig.Value))
            {
                return null;
            }

            return ConvertIdsFromText(deleteConfig.Value);
        }

        private void RemoveDeletingFolderIdList(MediaLibrary mediaLibrary, long id)
        {
            var deleteConfig = mediaLibrary.Entities.Configuration.FirstOrDefault(config => config.Key == deletingFolderIdListTag);
            if (deleteConfig != null)
            {
                var ids = ConvertIdsFromText(deleteConfig.Value);
                // Removes only the first occurrence. Example: "12,40" minus 12 leaves "40", and
                // then minus 40 deletes the whole row.
                int index = ids.IndexOf(id);
                if (index != -1)
                {
                    ids.RemoveAt(index);
                    if (ids.Any())
                    {
                        deleteConfig.Value = ConvertTextFromIds(ids);
                    }
                    else
                    {
                        mediaLibrary.Entities.Configuration.DeleteObject(deleteConfig);
                    }
                    // Saves only when the id was found.
                    mediaLibrary.Save(true);
                }
            }
        }

        private void AddDeletingFolderIdList(MediaLibrary mediaLibrary, long id)
        {
            bool isChanged = false;
            // Creates the row with a single id when missing, otherwise appends the id unless
            // already present; saves only when something changed.
            var deleteConfig = mediaLibrary.Entities.Configuration.FirstOrDefault(config => config.Key == deletingFolderIdListTag);
            if (deleteConfig == null)
            {
                deleteConfig = Configuration.CreateConfiguration(deletingFolderIdListTag);
                deleteConfig.Value = ConvertTextFromIds(new[] { id });
                mediaLibrary.Entities.Configuration.AddObject(deleteConfig);
                isChanged = true;
            }
            else
            {
                var ids = ConvertIdsFromText(deleteConfig.Value);
                if (!ids.Any(fId => fId == id))
                {
                    ids.Add(id);
                    deleteConfig.Value = ConvertTextFromIds(ids);
                    isChanged = true;
                }
            }

            if (isChanged)
                mediaLibrary.Save(true);
        }

        private List<long> ConvertIdsFromText(string idTextList)
        {
            if (string.IsNullOrEmpty(idTextList))
            {
                return new List<long>();
            }

            // Empty tokens and tokens that don't parse as long are skipped, so "5,,x,7" gives 5
            // and 7.
            var idTexts = idTextList.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
            var ids = new List<long>(idTexts.Count());
            foreach (var idText in idTexts)
            {
                long result;
                if (long.TryParse(idText, out result))
                {
                    ids.Add(result);
                }
            }

            return ids;
        }

        private string ConvertTextFromIds(IEnumerable<long> ids)
        {
            // Joins with the same comma, so 5 and 7 become "5,7", which ConvertIdsFromText parses
            // back unchanged.
            return string.Join(new string(delimiter), ids);
        }
    }
}
