using System;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Drive is fixed at construction, but UpdateThumbnail has a public setter, so any handler can
    /// change it for later readers.
    /// </summary>
    public class MediaLibraryDeviceChangedEventArgs : EventArgs
    {
        public MediaLibraryDeviceChangedEventArgs(Drive drive, bool updateThumbnail)
        {
            this.Drive = drive;
            this.UpdateThumbnail = updateThumbnail;
        }
        public Drive Drive { get; private set; }
        public bool UpdateThumbnail { get; set; }

        /// <summary>
        /// The drive's root folder (null when the library holds none). It is looked up on the
        /// library's thread, where the handlers that read it run their queries.
        /// </summary>
        public Folder Entity
        {
            get { return Drive == null ? null : Drive.GetFolder(System.IO.Path.DirectorySeparatorChar.ToString()); }
        }
    }
}
