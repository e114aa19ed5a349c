using System;

namespace NetworkFileTransferLibrary
{
    /// <summary>
    /// It's a structure to describe the downloading information.
    /// </summary>
    public class ProgressInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressInfo"/> class.
        /// </summary>
        public ProgressInfo()
        {
        }

        /// <summary>
        /// Gets the total data size in byte that would be downloaded.
        /// </summary>
        public long TotalSize { get; set; }

        /// <summary>
        /// Gets the downloaded data size in byte.
        /// </summary>
        public long DownloadedSize { get; set; }

        /// <summary>
        /// Gets the speed in KB to describe how fast it is for downloading data.
        /// </summary>
        public int Speed { get; set; }

        /// <summary>
        /// Gets the time has been used for downloading data.
        /// </summary>
        public TimeSpan ErasedTime { get; set; }

        /// <summary>
        /// Gets the data position which is being downloaded.
        /// </summary>
        public long DownloadingPosition { get; set; }

        /// <summary>
        /// Gets the data length which is being downloaded.
        /// </summary>
        public int DownloadingLength { get; set; }
    }
}
