using System;
using System.Linq.Expressions;
using Ellemex.Framework.MediaLibrary;

namespace MiniHub.Configuration
{
    /// <summary>
    /// Which files of a playlist the album list counts: the visible, not removed ones, and with
    /// HideOfflineFiles only those whose file is on this computer.
    /// </summary>
    public class PlaylistMode
    {
        private const int RemovedState = (int)FileStates.IsRemoved;
        private const int OfflineAttribute = (int)System.IO.FileAttributes.Offline;

        public PlaylistMode(bool hideOfflineFiles)
        {
            HideOfflineFiles = hideOfflineFiles;
        }

        public bool HideOfflineFiles { get; private set; }

        /// <summary>
        /// The condition a playlist's file must meet to count (a filter the library's store runs).
        /// </summary>
        public Expression<Func<File, bool>> GenerateIncludeOption(MediaLibrary mediaLibrary)
        {
            if (mediaLibrary == null)
                throw new ArgumentNullException("mediaLibrary");

            if (HideOfflineFiles)
            {
                return file => file.IsHidden != true && ((file.StateInternal ?? 0) & RemovedState) == 0 && (file.FileAttributes & OfflineAttribute) == 0;
            }

            return file => file.IsHidden != true && ((file.StateInternal ?? 0) & RemovedState) == 0;
        }
    }
}
