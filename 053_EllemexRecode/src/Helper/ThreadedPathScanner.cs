/*
 * Scans import paths for media on a new background thread and reports the outcome through
 * OnFinish. The report is posted to a given dispatcher, or raised on the worker thread when no
 * dispatcher is given. Scan returns at once, and each call starts its own thread, so results of
 * overlapping scans can arrive in any order. The event arguments carry the media type, which is
 * refined for Blu-ray and AVCHD sources, the paths found, a result code, and the caller's adding
 * strategy and delete flag passed through unchanged.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using Ellemex.Recode.CommonContracts;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// Runs an import path scan on a worker thread and reports the result through OnFinish on the
    /// dispatcher given (on the worker thread when none is given).
    /// </summary>
    public class ThreadedPathScanner
    {
        /// <summary>
        /// Subscribers are read when a scan finishes, not when it starts.
        /// </summary>
        public event EventHandler<PathScanFinishedArgs> OnFinish;

        public void Scan(MediaSourceType mediaType, string[] paths, Dispatcher dispatcher, AddingStrategy addingStrategy, bool deleteSourceWhenNotNeeded = false)
        {
            var thread = new Thread(() =>
            {
                // FoundPaths starts as an empty array, so a handler never sees null even when the
                // scan fails.
                var args = new PathScanFinishedArgs
                {
                    MediaType = mediaType,
                    AddingStrategy = addingStrategy,
                    DeleteSourceWhenNotNeeded = deleteSourceWhenNotNeeded,
                    FoundPaths = new string[0]
                };
                try
                {
                    // A null path list is scanned as an empty one.
                    args.FoundPaths = ImportPathScanner.Scan(mediaType, paths ?? new string[0]);
                    args.ScanResult = PathScannerResult.Ok;
                    // The Blu-ray and AVCHD types are not trusted as given. The first found path
                    // decides which of the two it really is, so a caller asking for a Blu-ray may
                    // get AVCHD back.
                    if (args.FoundPaths.Length > 0 && (mediaType == MediaSourceType.BDDisc || mediaType == MediaSourceType.AVCHD))
                    {
                        args.MediaType = MediaSourceTypeHelper.CheckIsAVCHDOrBD(args.FoundPaths[0]);
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    args.ScanResult = PathScannerResult.XPUdfAccessFailure;
                }
                catch (System.IO.IOException)
                {
                    args.ScanResult = PathScannerResult.XPUdfAccessFailure;
                }
                // The handler is copied once, so an unsubscribe on another thread cannot cause a
                // null call between the check and the call. With no subscriber, the result is
                // dropped.
                var handler = OnFinish;
                if (handler == null)
                {
                    return;
                }
                if (dispatcher != null)
                {
                    // BeginInvoke only queues the call, so the worker thread ends without waiting
                    // for the handler to run on the dispatcher's thread.
                    dispatcher.BeginInvoke(new Action(() => handler(this, args)));
                }
                else
                {
                    handler(this, args);
                }
            });
            // A background thread does not keep the process alive, so an unfinished scan is
            // abandoned when the application exits.
            thread.IsBackground = true;
            thread.Name = "ThreadedPathScanner";
            thread.Start();
        }
    }
}
