/*
 * Describes one batch of media files to add. FilesToAdd maps each file path or file URI to its
 * AddAVInfo, so a path appears at most once, and the adder handles the files in the dictionary's
 * enumeration order. RequestCompleted is set by the adder once the batch has been handled, or by a
 * cancel while the batch is still queued. The adder raises the events through the internal
 * OnNotify methods.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace SelleVan.AssetsManager
{
    public sealed class MediaFilesAddingUnit
    {
        public IDictionary<string, AddAVInfo>  FilesToAdd { get; set; }

        public MediaCategory RequestSource { get; set; }

        /// <summary>
        /// the asset whether can be undone
        /// </summary>
        public bool CanUndo { get; set; }

        /// <summary>
        /// to indicate  whether the add operation is finished.
        /// </summary>
        public bool RequestCompleted { get; set;}

        public Guid ID { get; set; }

        #region events

        public event ProgressChangedEventHandler OnProgressChanged;

        public event RunWorkerCompletedEventHandler OnAddCompleted;

        /// <summary>
        /// Detaches every handler of both events, one invocation-list entry at a time.
        /// </summary>
        void ClearEvents()
        {
            if (OnProgressChanged != null)
            {
                Delegate[] events = OnProgressChanged.GetInvocationList();
                if (events != null)
                {
                    foreach (Delegate e in events)
                        OnProgressChanged -= (ProgressChangedEventHandler)e;
                }
            }
            if (OnAddCompleted != null)
            {
                Delegate[] events = OnAddCompleted.GetInvocationList();
                if (events != null)
                {
                    foreach (Delegate e in events)
                        OnAddCompleted -= (RunWorkerCompletedEventHandler)e;
                }
            }
        }

        internal void OnNotifyProgressChanged(int percentProgress, AssetAdderProgressChangedArgs e)
        {
            if (OnProgressChanged != null)
                OnProgressChanged(this, new ProgressChangedEventArgs(percentProgress, e));
        }

        /// <summary>
        /// Passes the completed args as the Result. When IsCancelled is true, reading Result on
        /// these event args throws InvalidOperationException, so handlers should check Cancelled
        /// first.
        /// </summary>
        internal void OnNotifyAllFilesHandled(int percentProgress, AssetAdderCompletedArgs e)
        {
            if (OnAddCompleted != null)
                OnAddCompleted(this, new RunWorkerCompletedEventArgs(e, null, e.IsCancelled));
        }
        #endregion
    }
}
