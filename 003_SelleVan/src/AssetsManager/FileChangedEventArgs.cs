/*
 * Event data for a watched file: the kind of change plus old and new paths. For changes other than
 * renames FileWatcher puts the same path in both.
 */
using System;
using System.IO;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// Event data of a changed file.
    /// </summary>
    public class FileChangedEventArgs : EventArgs
    {
        public FileChangedEventArgs(WatcherChangeTypes changeType, string oldFilePath, string newFilePath)
        {
            ChangeType = changeType;
            OldFilePath = oldFilePath;
            NewFilePath = newFilePath;
        }

        public WatcherChangeTypes ChangeType { get; private set; }

        public string OldFilePath { get; private set; }

        public string NewFilePath { get; private set; }
    }
}
