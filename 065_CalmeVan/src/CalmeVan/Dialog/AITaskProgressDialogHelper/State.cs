/*
 * Base class for each step of the AI task progress dialog. HandleAsync always runs the same
 * sequence: update the UI before, await ExecuteAsync, update the UI after, then write the
 * resulting status to context.UIStatus, which drives the move to the next state. Message and
 * IsCancelEnabled raise PropertyChanged so a bound UI can follow them. Subclasses override
 * RunNextAsync and RunCancelAsync to choose the status that follows a user action; by default both
 * return the current status. Disposal follows the standard pattern, with _alreadyDisposed making
 * repeat calls no-ops.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace CalmeVan.Dialog.AITaskProgressDialogHelper
{
    public abstract class State : INotifyPropertyChanged, IDisposable
    {
        private string _message = string.Empty;
        private bool _isCancelEnabled = true;
        private bool _alreadyDisposed = false;

        public abstract Status Status
        {
            get;
        }

        protected abstract void UpdateUIBeforeHandle(AITaskProgressDialog context);
        protected abstract void UpdateUIAfterHandle(AITaskProgressDialog context);

        public string Message
        {
            get { return _message; }
            protected set
            {
                _message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        public bool IsCancelEnabled
        {
            get { return _isCancelEnabled; }
            protected set
            {
                _isCancelEnabled = value;
                OnPropertyChanged(nameof(IsCancelEnabled));
            }
        }

        /// <summary>
        /// Next state
        /// </summary>
        public Status NextStatus { get; protected set; }
        ~State()
        {
            Dispose(false);
        }

        public virtual async Task HandleAsync(AITaskProgressDialog context)
        {
            UpdateUIBeforeHandle(context);
            // NextStatus is stored before UpdateUIAfterHandle, so that hook can read the status
            // this step produced.
            this.NextStatus = await ExecuteAsync(context);
            UpdateUIAfterHandle(context);
            // This assignment comes last, so the after-handle UI update is finished before the
            // dialog reacts to the new status.
            context.UIStatus = this.NextStatus;
        }

        protected virtual async Task<Status> ExecuteAsync(AITaskProgressDialog context)
        {
            // The default execution performs no work and returns NotStart.
            return await Task.FromResult(Status.NotStart);
        }

        public virtual async Task<Status> RunNextAsync(AITaskProgressDialog context)
        {
            return await Task.FromResult(this.Status);
        }

        public virtual async Task<Status> RunCancelAsync(AITaskProgressDialog context)
        {
            // Disables cancel on the first request, so a bound cancel button cannot trigger it
            // twice; the status is returned unchanged.
            this.IsCancelEnabled = false;
            return await Task.FromResult(this.Status);
        }

        #region Trigger UI Property Changed Event
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(params string[] properties)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                foreach (string property in properties)
                {
                    handler(this, new PropertyChangedEventArgs(property));
                }
            }
        }
        #endregion

        #region Dispose pattern
        /// <summary>
        /// To release managed and unmanaged resource
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// isDispose is true from Dispose() and false from the finalizer. Managed resources are
        /// released only in the first case, while unmanaged release runs in both.
        /// </summary>
        protected virtual void Dispose(bool isDispose)
        {
            if (_alreadyDisposed)
                return;

            if (isDispose)
            {
                ReleaseManagedResources();
            }

            ReleaseUnmanagedResources();

            _alreadyDisposed = true;
        }

        /// <summary>
        /// To release managed resource
        /// </summary>
        protected virtual void ReleaseManagedResources()
        {

        }

        /// <summary>
        /// To release unmanaged resource
        /// </summary>
        protected virtual void ReleaseUnmanagedResources()
        {

        }
        #endregion
    }
}
