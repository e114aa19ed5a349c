/*
 * Event data that pairs a SupersedeDetectionResult with the MediaLibrary it belongs to; both
 * values are set once in the constructor and cannot be changed from outside the class.
 */
using System;

namespace Ellemex.Framework.MediaLibrary.FolderManagement
{
    public class IndexedFoldersChangedEventArgs : EventArgs
    {
        public IndexedFoldersChangedEventArgs(SupersedeDetectionResult result, MediaLibrary mediaLibrary)
        {
            this.Result = result;
            this.MediaLibrary = mediaLibrary;
        }

        public SupersedeDetectionResult Result { get; private set; }

        public MediaLibrary MediaLibrary { get; private set; }
    }
}
