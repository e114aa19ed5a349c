using System;
using Ellemex.Recode.CommonContracts;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// The result of a path scan: the media found, of which type, and how the caller asked to
    /// add them.
    /// </summary>
    public class PathScanFinishedArgs : EventArgs
    {
        public PathScannerResult ScanResult { get; set; }

        /// <summary>The files, or the disc folders, found; never null.</summary>
        public string[] FoundPaths { get; set; }

        public MediaSourceType MediaType { get; set; }

        public AddingStrategy AddingStrategy { get; set; }

        public bool DeleteSourceWhenNotNeeded { get; set; }
    }
}
