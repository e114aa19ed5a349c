using System;
using System.Linq;
using Ellemex.Framework.MediaLibrary;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Changes to the library's files that the Wi-Fi device sync makes on the library's own thread.
    /// </summary>
    public static class MediaBuilder
    {
        /// <summary>
        /// Marks the drive of the file with the unique id as gone, in the library open on this
        /// thread, as WebdavDevice.Disconnect does for the device's drives; the caller saves. The only
        /// caller passes false for <paramref name="option"/>; no file says what true would change.
        /// </summary>
        public static void DisconnectFileWithoutSave(Guid fileId, bool option)
        {
            var entities = Ellemex.Framework.MediaLibrary.MediaLibrary.ActiveContext;
            if (entities == null)
            {
                throw new InvalidOperationException("No media library is open on this thread.");
            }

            var file = entities.File.AsEnumerable().FirstOrDefault(item => item.SMAFileId == fileId);
            if (file != null && file.Drive != null)
            {
                file.Drive.IsConnected = false;
            }
        }
    }
}
