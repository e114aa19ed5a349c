using System;
using System.Collections.Generic;
using System.IO;

namespace Ellemex.MediaLibrary.FileSystemWatcher
{
    /// <summary>
    /// The file-system changes collected by an <see cref="AggregatingFileSystemWatcher"/> in one
    /// quiet period, in the order they happened.
    /// </summary>
    public class AggregatedFileSystemEventArgs : EventArgs
    {
        public AggregatedFileSystemEventArgs(IList<FileSystemEventArgs> fileSystemEventArgs)
        {
            FileSystemEventArgs = fileSystemEventArgs;
        }

        public IList<FileSystemEventArgs> FileSystemEventArgs { get; private set; }
    }
}
