/*
 * Immutable event data naming a media file by path, with an index and a video flag; the
 * constructor stores all three as given, without checks, and private setters keep them fixed
 * afterwards.
 */
using System;
using Ellemex.Library.Diagnostics;

namespace MediaController.PlayTo
{
    public class DLNACheckLicenseEventArgs : EventArgs
    {
        #region Constructors and destructor

        public DLNACheckLicenseEventArgs(string filePath, int index, bool isVideo)
        {
            FilePath = filePath;
            Index = index;
            IsVideo = isVideo;
        }

        #endregion

        #region Public properties

        public string FilePath
        {
            get;
            private set;
        }

        public int Index
        {
            get;
            private set;
        }

        public bool IsVideo
        {
            get;
            private set;
        }

        #endregion
    }
}
