using System;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library.Extensions;

namespace Ellemex.FileScannerLib.MovieAndTVShow
{
    /// <summary>
    /// Notify Media Storage Info Scan Notify State and Count
    /// </summary>
    public class GetOnlineMovieAndTVShowInfoEventArgs : EventArgs
    {
        /// <summary>
        /// Progress counters for the online info scan.
        /// </summary>
        public int TotalCount { get; set; }
        public int RestCount { get; set; }
        public int ProcessCount { get; set; }
    }
}
