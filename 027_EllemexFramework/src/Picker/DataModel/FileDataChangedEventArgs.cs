/*
 * Immutable event data for a change to one child of a folder: the reason, the key the child had,
 * and the replacement item where there is one.
 */
using System;

namespace Ellemex.Framework.Picker.DataModel
{
    internal class FileDataChangedEventArgs : EventArgs
    {
        public FileDataChangedReason Reason
        {
            get;
            private set;
        }

        /// <summary>
        /// Compared with the keys of existing children; for a rename this is the key the child had
        /// before the change.
        /// </summary>
        public string Key
        {
            get;
            private set;
        }

        public IFile NewObject
        {
            get;
            private set;
        }

        public FileDataChangedEventArgs(FileDataChangedReason reason, string key, IFile newObject)
        {
            this.Reason = reason;
            this.Key = key;
            this.NewObject = newObject;
        }
    }
}
