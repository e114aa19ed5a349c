/*
 * Carries one change to a folder's contents: the reason, the Key of the affected item, and the new
 * item, which may be null, as FolderItemDataModel checks.
 */
using System;

namespace Ellemex.Framework.Picker.DataModel
{
    internal class FileDataChangedEventArgs : EventArgs
    {
        public FileDataChangedEventArgs(FileDataChangedReason reason, string key, IFile newObject)
        {
            Reason = reason;
            Key = key;
            NewObject = newObject;
        }

        public FileDataChangedReason Reason { get; private set; }
        public string Key { get; private set; }
        public IFile NewObject { get; private set; }
    }
}
