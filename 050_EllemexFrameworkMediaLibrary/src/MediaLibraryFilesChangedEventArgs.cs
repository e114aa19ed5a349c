using System;
using System.Collections.Generic;
using Ellemex.Framework.MediaLibrary;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// event arguments for files changed in MediaLibrary
    /// </summary>
    public class MediaLibraryFilesChangedEventArgs : EventArgs
    {
        /// <summary>
        /// default constuctor
        /// </summary>
        /// <param name="newFiles">new files</param>
        /// <param name="modifiedFiles">modified files</param>
        /// <param name="deletedFiles">deleted files</param>
        /// <param name="timestamp">timestamp of the event</param>
        internal MediaLibraryFilesChangedEventArgs(IEnumerable<File> newFiles,
                                                 IEnumerable<File> modifiedFiles,
                                                 IEnumerable<File> deletedFiles,
                                                 DateTime timestamp)
        {
            // The sequences are kept by reference and not enumerated here, so a lazy query runs
            // again on each read. The timestamp is taken as given, of any DateTimeKind.
            Added = newFiles;
            Modified = modifiedFiles;
            Deleted = deletedFiles;
            Timestamp = timestamp;
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="mods">modifications</param>
        internal MediaLibraryFilesChangedEventArgs(Modifications<File> mods)
        {
            // mods must not be null. The timestamp is the current UTC time when the args are
            // built, not when the modifications happened.
            this.Added = mods.Added;
            this.Modified = mods.Modified;
            this.Deleted = mods.Deleted;
            this.Timestamp = DateTime.UtcNow;
        }

        public IEnumerable<File> Added { get; private set; }

        public IEnumerable<File> Modified { get; private set; }

        public IEnumerable<File> Deleted { get; private set; }

        public DateTime Timestamp { get; private set; }
    }
}
