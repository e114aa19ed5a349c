/*
 * Collects per-request add-file results and turns them into AddMediaAssetEvent notices: each
 * progress call records a failure under its request id and sends a ProgressChanged notice, and the
 * completion call takes that request's failures out and sends them with a Completed notice. Until
 * NotifyContentLoaded runs (or ContentLoaded is set), Notify queues notices instead of publishing
 * them. NotifyContentLoaded then replays the queue in arrival order. One lock guards the error
 * table, the queue and the flag, and events are always published outside it.
 */
using System;
using System.Collections.Generic;
using SelleVan.Assets.Interface;
using SelleVan.Editing;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// Tells the program how adding files to a library goes, through AddMediaAssetEvent: one
    /// progress per file, then the end with the files that failed. Until the categories have
    /// loaded, the notices wait and go out in order afterwards.
    /// </summary>
    public class AddMediaTaskNotifier
    {
        /// <summary>
        /// Request id to (file name to error code); an entry lives from the first progress call of
        /// a request until its completion call removes it.
        /// </summary>
        private readonly Dictionary<Guid, Dictionary<string, AssetAddErrCode>> _errors = new Dictionary<Guid, Dictionary<string, AssetAddErrCode>>();
        private readonly List<AddMediaAssetEventArgs> _pending = new List<AddMediaAssetEventArgs>();
        private readonly object _locker = new object();

        public bool ContentLoaded { get; set; }

        public void NofityProgressChanged(string fileName, AssetAddErrCode errCode, AssetId assetId, LibraryId libraryId, Guid requestId)
        {
            lock (_locker)
            {
                Dictionary<string, AssetAddErrCode> errors;
                // The entry is created even for a successful file, so a request with no failures
                // still has a table until it completes.
                if (!_errors.TryGetValue(requestId, out errors))
                {
                    _errors[requestId] = errors = new Dictionary<string, AssetAddErrCode>();
                }
                // Only failures with a file name are kept; a second failure for the same name
                // overwrites the first code.
                if (errCode != AssetAddErrCode.NoError && fileName != null)
                {
                    errors[fileName] = errCode;
                }
            }
            // Progress notices carry no error table; only the Completed notice has one.
            Notify(new AddMediaAssetEventArgs(requestId, AddMediaAssetStatus.ProgressChanged, null));
        }

        public void NofityCompleted(LibraryId libraryId, Guid requestId)
        {
            Dictionary<string, AssetAddErrCode> errors;
            lock (_locker)
            {
                // Taking the entry out here means a second completion for the same request finds
                // nothing and sends an empty table.
                if (_errors.TryGetValue(requestId, out errors))
                {
                    _errors.Remove(requestId);
                }
            }
            // A request that never reported progress gets an empty table rather than null.
            Notify(new AddMediaAssetEventArgs(requestId, AddMediaAssetStatus.Completed, errors ?? new Dictionary<string, AssetAddErrCode>()));
        }

        public void NotifyContentLoaded()
        {
            List<AddMediaAssetEventArgs> pending;
            lock (_locker)
            {
                ContentLoaded = true;
                // The queue is copied and cleared under the lock, then published after it is
                // released, so handlers never run while the lock is held.
                pending = new List<AddMediaAssetEventArgs>(_pending);
                _pending.Clear();
            }
            foreach (AddMediaAssetEventArgs args in pending)
            {
                EditingSolution.GetEvent<AddMediaAssetEvent>().Publish(args);
            }
        }

        private void Notify(AddMediaAssetEventArgs args)
        {
            lock (_locker)
            {
                // Checked under the lock so a notice is either queued before the flush copies the
                // queue or published directly after the flag is set.
                if (!ContentLoaded)
                {
                    _pending.Add(args);
                    return;
                }
            }
            EditingSolution.GetEvent<AddMediaAssetEvent>().Publish(args);
        }
    }
}
