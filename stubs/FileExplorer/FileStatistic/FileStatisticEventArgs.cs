// Stand-in for FileExplorer's statistics event: the running count of files, folders and bytes checked, and whether
// the count is complete.
using System;

namespace FileExplorer.FileStatistic
{
    public class FileStatisticEventArgs : EventArgs
    {
        public FileStatisticEventArgs(long fileCount, long folderCount, long size, bool isCompleted)
        {
            FileCount = fileCount;
            FolderCount = folderCount;
            Size = size;
            IsCompleted = isCompleted;
        }

        public long FileCount { get; private set; }

        public long FolderCount { get; private set; }

        public long Size { get; private set; }

        public bool IsCompleted { get; private set; }
    }
}
