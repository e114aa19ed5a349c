using System;
using System.Windows.Input;
using Ellemex.Library;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// A way to publish the items of a publish view model (export to a file, to a folder, upload...): its caption and
    /// icons, and the commands that start and cancel it.
    /// </summary>
    public abstract class PublishOperation : ViewModelBase, IDisposable
    {
        protected PublishOperation(PublishViewModel owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException(nameof(owner));
            }

            Owner = owner;
        }

        /// <summary>
        /// The publish view model whose items the operation publishes.
        /// </summary>
        public PublishViewModel Owner { get; private set; }

        public abstract string DisplayName { get; }

        public abstract Uri IconUri { get; }

        public abstract Uri IconDisabledUri { get; }

        public abstract Uri IconHoverUri { get; }

        /// <summary>
        /// Starts publishing (the operation checks <see cref="CanPublish"/> itself).
        /// </summary>
        public ICommand PublishCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter => CanPublish(),
                    ExecuteCallback = parameter => Publish()
                };
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter => CanCancel(),
                    ExecuteCallback = parameter => Cancel()
                };
            }
        }

        public abstract bool CanPublish();

        protected abstract void Publish();

        /// <summary>
        /// Called when the owner's items are about to be replaced.
        /// </summary>
        public virtual void ClearContentScope()
        {
        }

        public abstract bool CanCancel();

        public abstract void Cancel();

        /// <summary>
        /// Works out again how large the published result will be.
        /// </summary>
        public abstract void UpdateEstimatedSize();

        /// <summary>
        /// Reads again the target drive's state (free space...).
        /// </summary>
        public abstract void UpdateDriveInfo();

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
        }
    }
}
